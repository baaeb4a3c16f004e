/*
 * Code-behind for a profile screen that lets the user pick or delete profile and company images,
 * and locks the phone number entry once the cached state marks the number as authorized.
 * Construction records phone authentication status, hides the tab bar when a navigation origin is
 * cached, and hooks the view model's scroll-to-top callback. OnAppearing registers a
 * "DisablePhoneEntry" message handler and OnDisappearing unregisters it, so the handler exists
 * only while the page is shown. Image choices from an action sheet are forwarded to the view model
 * with the button's CommandParameter.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using PowerSnap.ViewModels;
using PowerSnap.Infrastructure;
using PowerSnap.Helpers;
using System;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using CommunityToolkit.Mvvm.Messaging;

namespace PowerSnap.Views;

/// <summary>
/// profile page
/// </summary>
public partial class ProfilePage : BaseContentPage
    {
        private readonly ProfilePageViewModel _vm;
        private  bool selected;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfilePage"/> class.
        /// </summary>
        public ProfilePage()
        {
            InitializeComponent();
            // The cast gives null when the binding context is not a ProfilePageViewModel, and the
            // next lines dereference _vm, so the page requires that type.
            _vm = BindingContext as ProfilePageViewModel;
            AppStorageHelper.SavePhoneAuthenticatedStatus(_vm._services, true);
            // The tab bar shows only when IsNavigatedFrom is null or empty; any non-empty value
            // hides it.
            Shell.SetTabBarIsVisible(this, (string.IsNullOrEmpty(_vm._services.AppCache.State.IsNavigatedFrom) ? true : false));

            // Passing true scrolls to (0,0) without animation; false does nothing.
            _vm.OnScrollToTop =  (bool obj) =>
                 ThreadingHelpers.InvokeOnMainThread(async () =>
                 {
                    if (obj == true)
                    {
                        await scrollVw.ScrollToAsync(0, 0, false); // Scroll to top
                    }
                      
                 });
        }

        /// <summary>
        /// Serves as a guard so a second tap cannot open another action sheet; setting the same
        /// value raises no change notification.
        /// </summary>
        public bool Selected
        {
            get { return selected; }

            set
            {
                if (selected == value)
                {
                    return;
                }

                selected = value;
                OnPropertyChanged();
            }
        }

        private async void SelectProfileImageAsync(object sender, EventArgs e)
        {
            if(DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ThreadingHelpers.InvokeOnMainThread(() => 
                { 
                    App.CurrentEntry?.Unfocus();
                });
            }
         
            // "ProfileSelect" targets the profile image and, when checked below, the profile logo;
            // any other value gets the company title, e.g. "CompanySelect" gives "Select Company
            // Logo Image".
            var action = (sender as Microsoft.Maui.Controls.Button).CommandParameter.ToString();
            if (Selected)
            { return; }

            Selected = true;
            var title = action == "ProfileSelect" ? "Select Profile Image" : "Select Company Logo Image";
            string actionSheetActionTitle;
            // Delete is offered only when the targeted image already exists; otherwise the sheet
            // lists Gallery alone.
            if ((action == "ProfileSelect" && _vm.IsProfileLogoAvailable) || (action == "CompanySelect" && _vm.IsCompanyLogoAvailable))
            {
                actionSheetActionTitle = await DisplayActionSheet(title, "Cancel", null, "Gallery", "Delete");
            }
            else
            {
                actionSheetActionTitle = await DisplayActionSheet(title, "Cancel", null, "Gallery");
            }

            // The guard is released once the sheet closes and before the chosen action runs, so
            // the buttons respond again during the gallery or delete work.
            Selected = false;
            // Cancel or dismissal matches no case and leaves the images unchanged.
            switch (actionSheetActionTitle)
            {
                case "Gallery":
                    //OpenGallery  
                    await _vm.OpenGalleryTappedAsync(action);
                    break;
                case "Camera":
                    //OpenCamera  
                    await _vm.OpenCameraTappedAsync(action);
                    break;
                case "Delete":
                    //Delete
                    _vm.DeleteImageTappedAsync(action);
                    break;
            }
        }

        private void ScrollVw_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // On iOS any property change on the scroll view triggers a fresh measure.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ((IView)scrollVw)?.InvalidateMeasure();
            }
        }

        protected override void OnAppearing()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                PhoneNoTxtFld.CursorPosition = 0;
            }

            // The string argument goes through Convert.ToBoolean, so "true" or "false" in any case
            // works and any other text throws FormatException.
            WeakReferenceMessenger.Default.Register<string, string>( this, "DisablePhoneEntry", (sender, arg) =>
            {
                DisablePhoneNumberField(Convert.ToBoolean(arg));
            } );

            _vm.ShowEditIcon();
            // Re-evaluated on each appearance because the cached navigation origin can change
            // between visits.
            Shell.SetTabBarIsVisible(this, (string.IsNullOrEmpty(_vm._services.AppCache.State.IsNavigatedFrom) ? true : false));
            DisablePhoneNumberField(false);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // WeakReferenceMessenger throws if the same recipient and token are registered twice,
            // so this pairing lets OnAppearing register again on the next visit.
            WeakReferenceMessenger.Default.Unregister<string, string>(this, "DisablePhoneEntry");
            WeakReferenceMessenger.Default.Unregister<string, string>(this, "UnFocusEntry");
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so this page stays on screen.
            return true;
        }

        /// <summary>
        /// Only ever disables the entry; re-enabling happens in EditPhoneNumber. The edit icon is
        /// hidden only when HideEditIcon is true.
        /// </summary>
        private void DisablePhoneNumberField(bool HideEditIcon) 
        {
            if(_vm._services.AppCache.State.IsPhoneNumberAuthorized)
            {
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    MainThread.InvokeOnMainThreadAsync(() =>
                    {
                       PhoneNoTxtFld.IsEnabled = false;
                    });
                }
                else {
                    ThreadingHelpers.InvokeOnMainThread(() =>
                    {
                        PhoneNoTxtFld.IsEnabled = false;
                    });
                }
            }
           
            if (HideEditIcon)
            {
                _vm.IsEditIconVisible = false;
            }
        }

        /// <summary>
        /// Enables and focuses the entry with the caret at the end of the text; off Android the
        /// same steps run through the main-thread helper, starting from position 0.
        /// </summary>
        private void EditPhoneNumber(object sender, TappedEventArgs e)
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                PhoneNoTxtFld.IsEnabled = true;
                PhoneNoTxtFld.Focus();
                PhoneNoTxtFld.CursorPosition = PhoneNoTxtFld.Text.Length;
              

            }
            else
            {
                ThreadingHelpers.InvokeOnMainThread(() =>
                {
                    PhoneNoTxtFld.CursorPosition = 0;
                    PhoneNoTxtFld.IsEnabled = true;
                    PhoneNoTxtFld.Focus();
                    PhoneNoTxtFld.CursorPosition = PhoneNoTxtFld.Text.Length;
                   
                });
            }
        }
    }
