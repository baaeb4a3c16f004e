/*
 * Turns Shell navigation events into messages on the default weak-reference messenger, keyed by
 * the last route segment (with "auth" sent as "loginpage") plus a suffix for leaving, entering or
 * arriving. Routes are registered before the XAML loads, and the hardware back button is consumed
 * while popups are open.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Renvetor.ELLETEC.Mobile.Core.Services;
using PowerSnap.ViewModels.Infrastructure;
using PowerSnap.Services;
using PowerSnap.Views;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Extensions.Logging;
using System.Security.Claims;
using Renvetor.ElneLia.Mobile.Core.Services;

namespace PowerSnap
{
	public partial class AppShell : Shell
	{
        /// <summary>
        /// Static, so every shell instance shares it; it holds the full location being left.
        /// </summary>
        private static string PreviousRoute { get; set; }
        public AppShell()
		{
            ViewModelLocator.RegisterRoutes();
            InitializeComponent();
		}
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }
        public void OnShellNavigating(object sender, ShellNavigatingEventArgs e)
        {
            // For "//main/settings" the key becomes "settingsOnShellNavigatingOut"; a null
            // location gives just "OnShellNavigatingOut".
            var currentroute = e?.Current?.Location?.OriginalString?.Split('/').LastOrDefault();

            PreviousRoute = e?.Current?.Location?.OriginalString;
            currentroute = currentroute == "auth" ? "loginpage" : currentroute;
            WeakReferenceMessenger.Default.Send(e, $"{currentroute?.ToLower()}OnShellNavigatingOut");
            // The outgoing message is sent even for a null event, but the incoming one needs a
            // target.
            if (e == null || e.Target == null)
            {
                return;
            }
            var targetroute = e.Target.Location?.OriginalString?.Split('/').LastOrDefault();
            targetroute = targetroute == "auth" ? "loginpage" : targetroute;
            WeakReferenceMessenger.Default.Send(e, $"{targetroute?.ToLower()}OnShellNavigatingIn");
        }

        public void OnShellNavigated(object sender, ShellNavigatedEventArgs e)
        {
            var currentroute = e?.Current?.Location?.OriginalString?.Split('/').LastOrDefault();
            currentroute = currentroute == "auth" ? "loginpage" : currentroute;
            WeakReferenceMessenger.Default.Send(e, $"{currentroute?.ToLower()}OnShellNavigated");
        }
        protected override bool OnBackButtonPressed()
        {

            // Returning true swallows the press, so the page underneath an open popup stays put.
            if (MopupService.Instance.CountPopupStack() > 0)
            {
                return true;
            }

            return base.OnBackButtonPressed();
        }
	}
}
