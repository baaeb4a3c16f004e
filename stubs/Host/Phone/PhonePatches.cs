// Phone stand-in host: the few platform methods that MAUI can't complete without a platform, answered by the phone:
// permission checks and requests come back granted, alerts and action sheets go to the line loop, and a picked file
// opens from the phone's folder; a picked photo is scaled down by SkiaSharp, the phone's image backend; a view is
// measured as the platform measures its native view, and what waits for a view to leave the screen runs at once (the
// stand-in has no native views to wait for).
using System.Reflection;
using HarmonyLib;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Layouts;
using SkiaSharp;

namespace PowerSnap.Host
{
    public static class PhonePatches
    {
        public static void Apply()
        {
            var harmony = new Harmony("PowerSnap.Host.Phone");
            var permission = typeof(Permissions.BasePlatformPermission);
            Patch(harmony, permission.GetMethod(nameof(Permissions.BasePlatformPermission.CheckStatusAsync)), nameof(CheckStatus));
            Patch(harmony, permission.GetMethod(nameof(Permissions.BasePlatformPermission.RequestAsync)), nameof(Request));
            Patch(harmony, typeof(Page).GetMethod(nameof(Page.DisplayAlertAsync),
                new[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(FlowDirection) }), nameof(Alert));
            Patch(harmony, typeof(Page).GetMethod(nameof(Page.DisplayActionSheetAsync),
                new[] { typeof(string), typeof(string), typeof(string), typeof(FlowDirection), typeof(string[]) }), nameof(ActionSheet));
            Patch(harmony, typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic), nameof(OpenRead));
            Patch(harmony, typeof(PlatformImage).GetMethod(nameof(PlatformImage.Downsize), new[] { typeof(float), typeof(bool) }), nameof(Downsize));
            Patch(harmony, typeof(IView).Assembly.GetType("Microsoft.Maui.Layouts.LayoutExtensions").GetMethod("ComputeDesiredSize"), nameof(Measure));
            Patch(harmony, typeof(IView).Assembly.GetType("Microsoft.Maui.Platform.ViewExtensions").GetMethod("OnUnloaded", BindingFlags.Static | BindingFlags.NonPublic), nameof(OnUnloaded));
        }

        private static void Patch(Harmony harmony, MethodInfo original, string prefix)
        {
            harmony.Patch(original, prefix: new HarmonyMethod(typeof(PhonePatches).GetMethod(prefix, BindingFlags.Static | BindingFlags.NonPublic)));
        }

        private static bool CheckStatus(ref Task<PermissionStatus> __result)
        {
            __result = Task.FromResult(PermissionStatus.Granted);
            return false;
        }

        private static bool Request(object __instance, ref Task<PermissionStatus> __result)
        {
            Phone.Print($"permission: {__instance.GetType().Name} granted");
            __result = Task.FromResult(PermissionStatus.Granted);
            return false;
        }

        private static bool Alert(string title, string message, string accept, string cancel, ref Task<bool> __result)
        {
            var buttons = accept == null ? $"[{cancel}]" : $"[{accept}] [{cancel}]";
            __result = Phone.Ask($"alert: {title}\n  {message}\n  {buttons}")
                .ContinueWith(answer => accept != null && string.Equals(answer.Result, accept, StringComparison.OrdinalIgnoreCase),
                    TaskScheduler.Default);
            return false;
        }

        private static bool ActionSheet(string title, string cancel, string destruction, string[] buttons, ref Task<string> __result)
        {
            var choices = new[] { destruction }.Concat(buttons ?? new string[0]).Append(cancel).Where(b => b != null).ToArray();
            __result = Phone.Ask($"action sheet: {title}\n  {string.Join(" ", choices.Select(c => $"[{c}]"))}")
                .ContinueWith(answer => choices.FirstOrDefault(c => string.Equals(c, answer.Result, StringComparison.OrdinalIgnoreCase)) ?? cancel,
                    TaskScheduler.Default);
            return false;
        }

        private static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
        {
            __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
            return false;
        }

        /// <summary>The image scaled down, keeping its shape, so that neither side is longer than maxWidthOrHeight, as PNG.</summary>
        private static bool Downsize(PlatformImage __instance, float maxWidthOrHeight, ref Microsoft.Maui.Graphics.IImage __result)
        {
            using var bitmap = SKBitmap.Decode(__instance.Bytes);
            var scale = Math.Min(1f, maxWidthOrHeight / Math.Max(bitmap.Width, bitmap.Height));
            var size = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)));
            using var scaled = bitmap.Resize(size, new SKSamplingOptions(SKFilterMode.Linear));
            using var image = SKImage.FromBitmap(scaled);
            using var png = image.Encode(SKEncodedImageFormat.Png, 100);
            __result = new PlatformImage(png.ToArray(), Microsoft.Maui.Graphics.ImageFormat.Png);
            return false;
        }

        /// <summary>
        /// What runs once a view is off the screen (a popup that a shell navigation leaves lets its handlers go): at once,
        /// no native view being there to wait for; nothing is left to cancel.
        /// </summary>
        private static bool OnUnloaded(Action action, ref IDisposable __result)
        {
            action();
            __result = Stream.Null;
            return false;
        }

        /// <summary>
        /// The size a view without a native one wants, as the platform measures it: its margins and requested, least and
        /// most sizes, a layout by its layout manager, a text by its letters (about half the font size wide, 1.2 times it
        /// high, wrapped at the width it has).
        /// </summary>
        private static bool Measure(IView view, double widthConstraint, double heightConstraint, ref Size __result)
        {
            if (view.Handler != null)
                return true;
            var margin = view.Margin;
            var width = widthConstraint - margin.HorizontalThickness;
            var height = heightConstraint - margin.VerticalThickness;
            var size = Size.Zero;
            if (view is ICrossPlatformLayout layout)
            {
                size = layout.CrossPlatformMeasure(LayoutManager.ResolveConstraints(width, view.Width, width, view.MinimumWidth, view.MaximumWidth),
                    LayoutManager.ResolveConstraints(height, view.Height, height, view.MinimumHeight, view.MaximumHeight));
            }
            else if (view is IText text && !string.IsNullOrEmpty(text.Text))
            {
                var font = text.Font.Size > 0 ? text.Font.Size : 14;
                var padding = view is IPadding { Padding.IsNaN: false } padded ? padded.Padding : Thickness.Zero;
                var line = text.Text.Length * font / 2;
                var room = Math.Max(font, width - padding.HorizontalThickness);
                size = new Size(Math.Min(line, room) + padding.HorizontalThickness,
                    Math.Max(1, Math.Ceiling(line / room)) * font * 1.2 + padding.VerticalThickness);
            }
            __result = new Size(LayoutManager.ResolveConstraints(width, view.Width, size.Width, view.MinimumWidth, view.MaximumWidth) + margin.HorizontalThickness,
                LayoutManager.ResolveConstraints(height, view.Height, size.Height, view.MinimumHeight, view.MaximumHeight) + margin.VerticalThickness);
            return false;
        }
    }
}
