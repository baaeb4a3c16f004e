using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using PowerSnap.Controls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
#if ANDROID
using PowerSnap.Platforms.Renderer;
#endif
using Microsoft.Extensions.Configuration;
#if ANDROID
using Microsoft.Maui.Controls.Compatibility.Hosting;
#endif
using Microsoft.Maui.Platform;

namespace PowerSnap
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .ConfigureFonts(fonts =>
                {
                    fonts.AddFont("FontAwesome5Brands.otf", "FontAwesome5Brands");
                    fonts.AddFont("FontAwesome5Regular.otf", "FontAwesome5Regular");
                    fonts.AddFont("FontAwesome5Solid.otf", "FontAwesome5Solid");
                })
                .ConfigureMauiHandlers(handlers =>
                {
#if ANDROID
                    handlers.AddCompatibilityRenderer(typeof(CustomPicker), typeof(CustomPickerHandler));
                    handlers.AddCompatibilityRenderer(typeof(Renvetor.ElneLia.Mobile.Shared.Renderers.BorderlessEntry), typeof(BorderlessEntryRenderer));
                    handlers.AddHandler(typeof(CompanyAreaFrame), typeof(CompanyAreaFrameRenderer));
                    handlers.AddHandler(typeof(Renvetor.ElneLia.Mobile.Shared.Controls.CustomShadowFrame), typeof(CustomShadowFrameRenderer));
                    handlers.AddHandler(typeof(Renvetor.ElneLia.Mobile.Shared.Controls.BorderLessCustomEntry), typeof(BorderLessCustomEntryRenderer));
                    handlers.AddHandler(typeof(PowerSnap.Controls.ShadowFrame), typeof(ShadowFrameRenderer));
                    handlers.AddHandler(typeof(Renvetor.ElneLia.Mobile.Shared.Controls.CustomFrame), typeof(PowerSnap.Platforms.CustomFrameRenderer));
#endif
                });

#if ANDROID
            Microsoft.Maui.Handlers.DatePickerHandler.Mapper.AppendToMapping("CustomDatePicker", (handler, view) =>
            {
                var datepicker = view as PowerSnap.Controls.CustomDatePicker;
                datepicker.DateSelected += (sender, arg) =>
                {
                    datepicker.DateSelectedCommand.Execute(datepicker.Date.ToShortDateString());
                };
            });

            Microsoft.Maui.Handlers.EditorHandler.Mapper.AppendToMapping("NoUnderline", (handler, view) =>
            {
                handler.PlatformView.SetBackgroundColor(Microsoft.Maui.Graphics.Colors.Transparent.ToPlatform());
            });

            Microsoft.Maui.Handlers.SearchBarHandler.Mapper.AppendToMapping("SearchBarMaxWidth", (handler, control) =>
            {
                handler.PlatformView.MaxWidth = int.MaxValue;
            });

            Microsoft.Maui.Handlers.EditorHandler.Mapper.AppendToMapping("TransparentTint", (handler, control) =>
            {
                handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Microsoft.Maui.Controls.Compatibility.Platform.Android.ColorExtensions.ToAndroid(Microsoft.Maui.Graphics.Colors.Transparent));
            });
#endif

            builder.ConfigureEffects(effects =>
            {
#if ANDROID
                effects.Add<PowerSnap.Controls.CommonTouchEffect, PowerSnap.Platforms.TouchEffect> ();
#endif
            });

            builder.ConfigureMauiHandlers(handlers =>
            {
#if ANDROID
                handlers.AddCompatibilityRenderer(typeof(Renvetor.ElneLia.Mobile.Shared.Controls.PdfView), typeof(PowerSnap.Platforms.PdfViewRenderer));
#endif
            });

            return builder.Build();
        }
    }
}
