/*
 * Drives the profile screen: it binds name, email, phone, three commission fields, profile and
 * company images, a CC-email flag and a biometric toggle, and saves them to the server or to local
 * storage. Arriving on the page runs OnShellNavigatingIn, which resets NewUser and calls
 * InitializeProfile, which calls GetUser to load the server copy into the bindable properties.
 * Saving runs SaveUpdateUser: ValidateEntry checks the entries, they are copied into NewUser, and
 * the work goes to CreateProfile when the cached user has no UserId and to UpdateProfile
 * otherwise. Leaving the page goes through OnShellNavigatingOut, which cancels the move and asks
 * through CheckModification whenever the entries differ from the cached UserInfo.
 * _shouldNavigationTurnOn lets one move pass without that check. Picked images come back from
 * ProfilePhotoEditPage through ApplyQueryAttributes, and PhotoAction decides whether they are for
 * the profile picture or the company logo.
 */
using System;
using Renvetor.ElneLia.Mobile.Core;
using System.Windows.Input;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using System.Threading.Tasks;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Models.Models;
using PowerSnap.Helpers;
using System.Text.RegularExpressions;
using Microsoft.Maui.Graphics;
using Renvetor.ElneLia.Mobile.Models;
using Microsoft.Maui.ApplicationModel;
using PowerSnap.Platforms;
using System.Linq;
using Microsoft.Maui.Storage;
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using System.IO;
using Microsoft.Maui.Graphics.Platform;
using CommunityToolkit.Maui.Core.Platform;
using System.Globalization;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.Core.Common.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using CommunityToolkit.Mvvm.Messaging;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
namespace PowerSnap.ViewModels
{
    /// <summary>
    /// Implements IQueryAttributable so that Shell passes the results of ProfilePhotoEditPage, and
    /// of other pages it navigates back from, to ApplyQueryAttributes.
    /// </summary>
    public class ProfilePageViewModel : ViewModelBase, IQueryAttributable
    {
        #region Fields
        /// <summary>
        /// When true, OnShellNavigatingOut lets a navigation through without cancelling it or
        /// asking about unsaved changes. It is set after a confirmed leave, by FetchMoreChoice
        /// before it navigates, and by InitializeProfile for a user with no UserId. It is cleared
        /// when heading to the More tab, when the More popup is closed, when location settings are
        /// opened, and by InitializeProfile for an existing user.
        /// </summary>
        private bool _shouldNavigationTurnOn;
        private bool _isSaveEnabled;
        private bool _isVerifyEnabled;
        /// <summary>
        /// Set by VerifyEmailClicked for the length of its SaveUpdateUser call. While it is set,
        /// CreateProfile returns before GetCompanyList, UpdateProfile returns before
        /// CreateUserAsync, and SaveUpdateUser skips NavigateCompanyList. SaveUpdateUser clears it
        /// at the end of a save that passed validation, and VerifyEmailClicked clears it when the
        /// save returns false.
        /// </summary>
        private bool _isVerifyClicked;
        /// <summary>
        /// Commission texts as bound to the entries. The focused handlers pass them through
        /// RemoveSymbol for editing. The unfocused handlers pass them through ParseNumericValue
        /// with "%" for buyer and seller and "$" for other. The total is built from buyer and
        /// seller only.
        /// </summary>
        private string _buyersCommission;
        private string _sellersCommission;
        private string _otherCommission;
        private string _totalCommission;
        private bool _isEditIconVisible;
        private ImageSource _image;
        private ImageSource _companyImage;
        private bool _imageVisibility;
        private bool _isChangeImageTapped;
        /// <summary>
        /// Base64 text of a picked profile picture, received through ApplyQueryAttributes.
        /// SaveUpdateUser sends it as ProfilePicUrl, and a confirmed leave clears it.
        /// </summary>
        private string _base64ImageString;
        private bool _companyImageVisibility;
        /// <summary>
        /// Both URL strings start as the endpoint values from app settings. GetUser sets them to
        /// null while it loads and then takes the server's picture URLs. DeleteImageTappedAsync
        /// puts the settings endpoint back.
        /// </summary>
        private string _imageUrlString;
        private string _companyImageUrlString;
        private string _base64CompanyImageString;
        /// <summary>
        /// Supplied by the page. OnShellNavigatingIn calls it with true on each arrival from a
        /// different route.
        /// </summary>
        private Action<bool> _onScrollToTop;
        /// <summary>
        /// True when the cached user has no UserId. It makes SaveUpdateUser use CreateProfile
        /// instead of UpdateProfile, and it stops GetUser before any server call.
        /// </summary>
        private bool _isProfileNotCreated;
        private User _user;
        private bool _isVerifyButtonVisible;
        private string _firstName;
        private string _email;
        private string _lastName;
        private string _phoneNumber;
        private LayoutOptions _detailsFillOutAlignment;
        private string _detailsFillOutText;
        private bool _isTextUnderlineVisible;
        private bool _isCommissionVisible;
        /// <summary>
        /// The deleted flags become "Y"/"N" on NewUser in SaveUpdateUser and stop a new image from
        /// being sent. They are cleared after a successful create or update and after a confirmed
        /// leave.
        /// </summary>
        private bool _isProfileLogoDeleted;
        private bool _emailVerificationFlag;
        private bool _isCompanyLogoDeleted;
        /// <summary>
        /// The available flags are true when the loaded picture URL contains the user's id, and
        /// false after a delete.
        /// </summary>
        private bool _isProfileLogoAvailable;
        private bool _isCompanyLogoAvailable;
        /// <summary>
        /// Backing value of IsCcEmail. Its setter refuses true while the cached email is
        /// unverified.
        /// </summary>
        private bool _isCcEmail;
        private Color _saveButtonBgColor;
        private Color _verifyButtonBgColor;
        /// <summary>
        /// Only ever set to true in this class, by GetUser when the cached
        /// ProfilePageBiometricViewEnabled setting is on.
        /// </summary>
        private bool _biometricView;
        /// <summary>
        /// Records which image a pick is for. ApplyQueryAttributes treats "ProfileSelect" as the
        /// profile picture and any other value as the company logo. The gallery and camera methods
        /// set it, and it is also passed to ProfilePhotoEditPage.
        /// </summary>
        private string _profileAction;
        private CustomDelegateTimerCommand<string> _biometricToggleCommand;
        #endregion
        #region properties
        /// <summary>
        /// Each setter in this class returns early on an equal value (ordinal for strings), so no
        /// change notification is raised for a value that did not change.
        /// </summary>
        public string BuyersCommissionValue
        {
            get => _buyersCommission;
            set
            {
                if (string.Equals(_buyersCommission, value, StringComparison.Ordinal))
                {
                    return;
                }

                _buyersCommission = value;
                RaisePropertyChanged(nameof(BuyersCommissionValue));
            }
        }
        public string SellersCommissionValue
        {
            get => _sellersCommission;
            set
            {
                if (string.Equals(_sellersCommission, value, StringComparison.Ordinal))
                {
                    return;
                }

                _sellersCommission = value;
                RaisePropertyChanged(nameof(SellersCommissionValue));
            }
        }
        public string OthersCommissionValue
        {

            get => _otherCommission;
            set
            {
                if (string.Equals(_otherCommission, value, StringComparison.Ordinal))
                {
                    return;
                }

                _otherCommission = value;
                RaisePropertyChanged(nameof(OthersCommissionValue));
            }
        }
        public string TotalCommissionValue
        {
            get => _totalCommission;
            set
            {
                if (string.Equals(_totalCommission, value, StringComparison.Ordinal))
                {
                    return;
                }

                _totalCommission = value;
                RaisePropertyChanged(nameof(TotalCommissionValue));
            }
        }
        public bool IsEditIconVisible
        {
            get => _isEditIconVisible;

            set
            {
                if (_isEditIconVisible == value)
                {
                    return;
                }

                _isEditIconVisible = value;
                RaisePropertyChanged(nameof(IsEditIconVisible));
            }
        }
        /// <summary>
        /// Image and CompanyImage are only assigned from the edit page's results in
        /// ApplyQueryAttributes.
        /// </summary>
        public ImageSource Image
        {
            get => _image;
            set
            {
                if (Equals(_image, value))
                {
                    return;
                }

                _image = value;
                RaisePropertyChanged(nameof(Image));
            }
        }

        public ImageSource CompanyImage
        {
            get => _companyImage;
            set
            {
                if (Equals(_companyImage, value))
                {
                    return;
                }

                _companyImage = value;
                RaisePropertyChanged(nameof(CompanyImage));
            }
        }

        public bool ImageVisibility
        {
            get => _imageVisibility;
            set
            {
                if (_imageVisibility == value)
                {
                    return;
                }

                _imageVisibility = value;
                RaisePropertyChanged(nameof(ImageVisibility));
            }
        }
        public bool IsChangeImageTapped
        {
            get => _isChangeImageTapped;
            set
            {
                if (_isChangeImageTapped == value)
                {
                    return;
                }

                _isChangeImageTapped = value;
                RaisePropertyChanged(nameof(IsChangeImageTapped));
            }
        }
        public string Base64ImageString
        {
            get => _base64ImageString;
            set
            {
                if (string.Equals(_base64ImageString, value, StringComparison.Ordinal))
                {
                    return;
                }

                _base64ImageString = value;
                RaisePropertyChanged(nameof(Base64ImageString));
            }
        }
        public bool CompanyImageVisibility
        {
            get => _companyImageVisibility;
            set
            {
                if (_companyImageVisibility == value)
                {
                    return;
                }

                _companyImageVisibility = value;
                RaisePropertyChanged(nameof(CompanyImageVisibility));
            }
        }
        public string ImageUrlString
        {
            get => _imageUrlString;
            set
            {
                if (string.Equals(_imageUrlString, value, StringComparison.Ordinal))
                {
                    return;
                }

                _imageUrlString = value;
                RaisePropertyChanged(nameof(ImageUrlString));
            }
        }
        public string CompanyImageUrlString
        {
            get => _companyImageUrlString;
            set
            {
                if (string.Equals(_companyImageUrlString, value, StringComparison.Ordinal))
                {
                    return;
                }

                _companyImageUrlString = value;
                RaisePropertyChanged(nameof(CompanyImageUrlString));
            }
        }
        public string Base64CompanyImageString
        {
            get => _base64CompanyImageString;
            set
            {
                if (string.Equals(_base64CompanyImageString, value, StringComparison.Ordinal))
                {
                    return;
                }

                _base64CompanyImageString = value;
                RaisePropertyChanged(nameof(Base64CompanyImageString));
            }
        }
        public Action<bool> OnScrollToTop
        {
            get => _onScrollToTop;
            set
            {
                if (Equals(_onScrollToTop, value))
                {
                    return;
                }

                _onScrollToTop = value;
                RaisePropertyChanged(nameof(OnScrollToTop));
            }
        }
        /// <summary>
        /// The focus and unfocus commands for the commission entries reformat the text. The unfocus
        /// commands for first name, last name, email and phone all re-run EnableDisableSaveButton.
        /// </summary>
        public ICommand SellersCommissionFocusedCommand { get; }
        public ICommand SellersCommissionUnfocusedCommand { get; }
        public ICommand BuyersCommissionFocusedCommand { get; }
        public ICommand BuyersCommissionUnfocusedCommand { get; }
        public ICommand OthersCommissionFocusedCommand { get; }
        public ICommand OthersCommissionUnfocusedCommand { get; }
        public ICommand EmailUnfocusedCommand { get; }
        public ICommand ContactNumberUnfocusedCommand { get; }
        public ICommand LastNameUnfocusedCommand { get; }
        public ICommand FirstNameUnfocusedCommand { get; }
        /// <summary>
        /// OnShellNavigatingOut calls ProfilePageMoreTappedCommand.Execute directly to show the
        /// More popup in place of the More tab.
        /// </summary>
        public CustomDelegateTimerCommand SaveUpdateUserCommand { get; }
        public CustomDelegateTimerCommand ProfilePageMoreTappedCommand { get; }
        public bool IsProfileNotCreated
        {
            get => _isProfileNotCreated;
            set
            {
                if (_isProfileNotCreated == value)
                {
                    return;
                }

                _isProfileNotCreated = value;
                RaisePropertyChanged(nameof(IsProfileNotCreated));
            }
        }
        /// <summary>
        /// The object that is sent or stored on save. OnShellNavigatingIn replaces it with an empty
        /// User, and GetUser replaces it with the server copy. SaveUpdateUser, CreateProfile and
        /// UpdateProfile write the edited fields into it.
        /// </summary>
        public User NewUser
        {
            get => _user;
            set
            {
                if (Equals(_user, value))
                {
                    return;
                }

                _user = value;
                RaisePropertyChanged(nameof(NewUser));
            }
        }
        /// <summary>
        /// Shown while the cached email is not validated. InitializeProfile sets it, and so does a
        /// successful update outside the IsNavigatedFrom flow.
        /// </summary>
        public bool IsVerifyButtonVisible
        {
            get => _isVerifyButtonVisible;
            set
            {
                if (_isVerifyButtonVisible == value)
                {
                    return;
                }

                _isVerifyButtonVisible = value;
                RaisePropertyChanged(nameof(IsVerifyButtonVisible));
            }
        }

        public string FirstName
        {
            get => _firstName;
            set
            {
                if (string.Equals(_firstName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _firstName = value;
                RaisePropertyChanged(nameof(FirstName));
            }
        }
        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                {
                    return;
                }

                _email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }
        public string LastName
        {
            get => _lastName;
            set
            {
                if (string.Equals(_lastName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _lastName = value;
                RaisePropertyChanged(nameof(LastName));
            }
        }
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                if (string.Equals(_phoneNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                _phoneNumber = value;
                RaisePropertyChanged(nameof(PhoneNumber));
            }
        }
        /// <summary>
        /// InitializeProfile sets this and DetailsFillOutText together. A new user gets a centred
        /// prompt and an existing user a heading aligned to the start.
        /// </summary>
        public LayoutOptions DetailsFillOutAlignment
        {
            get => _detailsFillOutAlignment;
            set
            {
                if (_detailsFillOutAlignment == value)
                {
                    return;
                }

                _detailsFillOutAlignment = value;
                RaisePropertyChanged(nameof(DetailsFillOutAlignment));
            }
        }
        public string DetailsFillOutText
        {
            get => _detailsFillOutText;
            set
            {
                if (string.Equals(_detailsFillOutText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _detailsFillOutText = value;
                RaisePropertyChanged(nameof(DetailsFillOutText));
            }
        }
        /// <summary>
        /// InitializeProfile shows this for an existing user only when IsNavigatedFrom is empty.
        /// </summary>
        public bool TextUnderlineVisibility
        {
            get => _isTextUnderlineVisible;
            set
            {
                if (_isTextUnderlineVisible == value)
                {
                    return;
                }

                _isTextUnderlineVisible = value;
                RaisePropertyChanged(nameof(TextUnderlineVisibility));
            }
        }
        /// <summary>
        /// Starts true in the constructor. GetUser and FetchCompanyDetails hide it for the Path
        /// company feature. GetUser also hides it for new profiles and for the listed
        /// IsNavigatedFrom values.
        /// </summary>
        public bool IsCommissionVisible
        {
            get => _isCommissionVisible;
            set
            {
                if (_isCommissionVisible == value)
                {
                    return;
                }

                _isCommissionVisible = value;
                RaisePropertyChanged(nameof(IsCommissionVisible));
            }
        }
        public bool IsProfileLogoDeleted
        {
            get => _isProfileLogoDeleted;
            set
            {
                if (_isProfileLogoDeleted == value)
                {
                    return;
                }

                _isProfileLogoDeleted = value;
                RaisePropertyChanged(nameof(IsProfileLogoDeleted));
            }
        }
        /// <summary>
        /// Written only from the optional EmailVerificationFlag key in ApplyQueryAttributes.
        /// </summary>
        public bool EmailVerificationFlag
        {
            get => _emailVerificationFlag;
            set
            {
                if (_emailVerificationFlag == value)
                {
                    return;
                }

                _emailVerificationFlag = value;
                RaisePropertyChanged(nameof(EmailVerificationFlag));
            }
        }
        public bool IsCompanyLogoDeleted
        {
            get => _isCompanyLogoDeleted;
            set
            {
                if (_isCompanyLogoDeleted == value)
                {
                    return;
                }

                _isCompanyLogoDeleted = value;
                RaisePropertyChanged(nameof(IsCompanyLogoDeleted));
            }
        }
        public bool IsProfileLogoAvailable
        {
            get => _isProfileLogoAvailable;
            set
            {
                if (_isProfileLogoAvailable == value)
                {
                    return;
                }

                _isProfileLogoAvailable = value;
                RaisePropertyChanged(nameof(IsProfileLogoAvailable));
            }
        }
        public bool IsCompanyLogoAvailable
        {
            get => _isCompanyLogoAvailable;
            set
            {
                if (_isCompanyLogoAvailable == value)
                {
                    return;
                }

                _isCompanyLogoAvailable = value;
                RaisePropertyChanged(nameof(IsCompanyLogoAvailable));
            }
        }
        public bool IsCcEmail
        {
            get => _isCcEmail;
            set
            {
                if (_isCcEmail == value)
                {
                    return;
                }

                // Turning CC on needs a validated email in the cache. Otherwise an alert is shown
                // and the field keeps its old value. The change notification below fires in both
                // branches, so a bound switch that was flipped on reads the old value back.
                if (value && !_services.AppCache.State.UserInfo.EmailValidated)
                {
                    AppPopupInputService.ShowMessageOkAlertPopup("Alert", "Please verify your E-mail Address", "OK", isAnimationEnabled: true);
                }
                else
                {
                    _isCcEmail = value;
                }
                RaisePropertyChanged(nameof(IsCcEmail));
            }
        }
        /// <summary>
        /// IsSaveEnabled, IsVerifyEnabled and the two button colours are set together by
        /// EnableDisableSaveButton.
        /// </summary>
        public bool IsSaveEnabled
        {
            get => _isSaveEnabled;
            set
            {
                if (_isSaveEnabled == value)
                {
                    return;
                }

                _isSaveEnabled = value;
                RaisePropertyChanged(nameof(IsSaveEnabled));
            }
        }
        public bool IsVerifyEnabled
        {
            get => _isVerifyEnabled;
            set
            {
                if (_isVerifyEnabled == value)
                {
                    return;
                }

                _isVerifyEnabled = value;
                RaisePropertyChanged(nameof(IsVerifyEnabled));
            }
        }
        public Color SaveButtonBgColor
        {
            get { return _saveButtonBgColor; }
            set
            {
                if (Equals(_saveButtonBgColor, value))
                {
                    return;
                }

                _saveButtonBgColor = value;
                RaisePropertyChanged(nameof(SaveButtonBgColor));
            }
        }
        public Color VerifyButtonBgColor
        {
            get { return _verifyButtonBgColor; }
            set
            {
                if (Equals(_verifyButtonBgColor, value))
                {
                    return;
                }

                _verifyButtonBgColor = value;
                RaisePropertyChanged(nameof(VerifyButtonBgColor));
            }
        }
        public bool BiometricView
        {
            get => _biometricView;
            set
            {
                if (_biometricView == value)
                {
                    return;
                }

                _biometricView = value;
                RaisePropertyChanged(nameof(BiometricView));
            }
        }
        public string PhotoAction
        {
            get => _profileAction;
            set
            {
                if (string.Equals(_profileAction, value, StringComparison.Ordinal))
                {
                    return;
                }

                _profileAction = value;
                RaisePropertyChanged(nameof(PhotoAction));
            }
        }
        public CustomDelegateTimerCommand<string> BiometricToggleCommand
        {
            get => _biometricToggleCommand;
            set
            {
                if (Equals(_biometricToggleCommand, value))
                {
                    return;
                }

                _biometricToggleCommand = value;
                RaisePropertyChanged(nameof(BiometricToggleCommand));
            }
        }
        /// <summary>
        /// Bound to the verify control and runs VerifyEmailClicked.
        /// </summary>
        public CustomDelegateTimerCommand VerifyEmailTapped { get; }
        #endregion
        #region Base-Methods
        /// <summary>
        /// Wires each command to its handler and starts both image URLs at the endpoint values from
        /// settings. Any exception is only logged, so any command assigned after the failing line
        /// stays null.
        /// </summary>
        public ProfilePageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
        {
            try
            {
                IsCommissionVisible = true;
                SellersCommissionFocusedCommand = new Command(SellersCommissionFocused, () => true);
                SellersCommissionUnfocusedCommand = new Command(SellersCommissionUnFocused, () => true);
                BuyersCommissionFocusedCommand = new Command(BuyersCommissionFocused);
                BuyersCommissionUnfocusedCommand = new Command(BuyersCommissionUnFocused);
                OthersCommissionFocusedCommand = new Command(OthersCommissionFocused);
                OthersCommissionUnfocusedCommand = new Command(OthersCommissionUnFocused);
                FirstNameUnfocusedCommand = new Command(EnableDisableSaveButton, () => true);
                LastNameUnfocusedCommand = new Command(EnableDisableSaveButton, () => true);
                EmailUnfocusedCommand = new Command(EnableDisableSaveButton, () => true);
                ContactNumberUnfocusedCommand = new Command(EnableDisableSaveButton, () => true);
                VerifyEmailTapped = new CustomDelegateTimerCommand(VerifyEmailClicked, () => true);
                BiometricToggleCommand = new CustomDelegateTimerCommand<string>(ProfilePageToggleSwitch, (eventId) => true);
                SaveUpdateUserCommand = new CustomDelegateTimerCommand(SaveUpdateUser, () => true);
                ProfilePageMoreTappedCommand = new CustomDelegateTimerCommand(ShowMorePopup, () => true);
                ImageUrlString = appSettings.ApiEndpointUser;
                CompanyImageUrlString = appSettings.ApiEndpointUserCompanyLogo;
            }
            catch (Exception ex)
            {
                AppLogger.LogException(ex);
            }
        }
        protected override async Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
        {
            // A route name is the last segment of the URI path; for example
            // "//roottab/profilepage" gives "profilepage". A move from this route to itself
            // returns before anything is reset or reloaded.
            var routeOut = args.Current.Location.OriginalString.Split('/').LastOrDefault();
            var routeIn = args.Target.Location.OriginalString.Split('/').LastOrDefault();
            if (routeOut == "profilepage" && routeIn == "profilepage")
                return;

            // The page is scrolled up and the base handler runs first. Then the login flag is
            // cleared, a fresh empty NewUser is made, and "TapToClose" is broadcast with an empty
            // payload before loading.
            OnScrollToTop?.Invoke(true);
            await base.OnShellNavigatingIn(sender, args);
            IsLoginNewUserPage = false;
            NewUser = new User();
            WeakReferenceMessenger.Default.Send<string, string>("", "TapToClose");
            // Coming back while App.IsVerifyFromProfileScreen is set skips InitializeProfile, so
            // GetUser does not run and the entries keep their values; only the spinner is hidden.
            if (!App.IsVerifyFromProfileScreen)
            {
                await InitializeProfile(routeOut);
            }
            else
            {
                AppSpinner.HideLoading();
            }
        }
        protected override async Task OnShellNavigatingOut(string sender, ShellNavigatingEventArgs args)
        {
            // Route names are taken as in OnShellNavigatingIn. The full target string is also kept
            // for the "//roottab/more" checks and as the destination when navigation is resumed.
            var routeOut = args.Current.Location.OriginalString.Split('/').LastOrDefault();
            var routeIn = args.Target.Location.OriginalString.Split('/').LastOrDefault();
            var targetUriStr = args.Target.Location.OriginalString;
            // With no UserId in the cache, any move to a route whose name contains "auth" is
            // cancelled, and the base handler is not called.
            if (_services.AppCache.State.UserInfo?.UserId == null)
            {
                if(routeIn != null && routeIn.Contains("auth"))
                {
                    await Task.FromResult(args.Cancel());
                    return;
                }                
            }
            if (routeOut == "profilepage" && routeIn == "profilepage")
                return;

            // Going to the More tab drops a pending pass-through. The block below then catches
            // that move and, once it is confirmed, shows the More popup in place of the tab.
            if (!string.IsNullOrEmpty(targetUriStr) && targetUriStr.Contains("//roottab/more") && _shouldNavigationTurnOn)
                _shouldNavigationTurnOn = false;

            // Only some moves are intercepted: the user must be existing, the target known and
            // neither ProfilePhotoEditPage nor VerifyOtpPage, and IsNavigatedFrom empty. The move
            // is cancelled first, and CheckModification then decides whether it is replayed;
            // answering No leaves the user on this page.
            if (!_shouldNavigationTurnOn
                && _services.AppCache.State.UserInfo?.UserId != null
                && !string.IsNullOrEmpty(routeIn) && routeIn != "ProfilePhotoEditPage" && routeIn != "VerifyOtpPage"
                && string.IsNullOrEmpty(_services.AppCache.State.IsNavigatedFrom))
            {
                await Task.FromResult(args.Cancel());

                // After confirmation, the authentication-date, verify and image flags are reset
                // before the move is replayed.
                if (await CheckModification())
                {
                    App.SetAuthenticatedDate = false;
                    App.IsVerifyFromProfileScreen = false;
                    IsChangeImageTapped = false;
                    IsProfileLogoDeleted = false;
                    IsCompanyLogoDeleted = false;
                    if (!string.IsNullOrEmpty(targetUriStr) && targetUriStr.Contains("//roottab/more"))
                    {
                        ProfilePageMoreTappedCommand.Execute();
                    }
                    else
                    {
                        // The dashboard initializer hands over the company loaded by
                        // FetchCompanyDetails only when CompanyChangeViaProfile is set and
                        // CompanyDetails is not null. It then clears the flag, so the company is
                        // handed over once.
                        AppInitialiserService.SetInitialiser<DashBoardPageViewModel>(vm =>
                        {
                            if (App.CompanyChangeViaProfile)
                            {
                                if (CompanyDetails != null)
                                {
                                    vm.CompanyCode = CompanyCode;
                                    vm.CompanyDetails = CompanyDetails;
                                    vm.CompanyGuid = CompanyGuid;
                                    App.CompanyChangeViaProfile = false;
                                }
                            }
                        });
                        // Asked once: the move made here leaves the page without asking again.
                        _shouldNavigationTurnOn = true;
                        await AppNavigationService.GoToShellRootAsync(isPop: true, targetUri: targetUriStr);
                    }
                    // Picked image data is dropped after any confirmed leave, saved or not.
                    Base64ImageString = null;
                    Base64CompanyImageString = null;
                    // When the entered phone equals the cached one, the phone is stored as
                    // authenticated.
                    if (!string.IsNullOrEmpty(PhoneNumber) && PhoneNumber.Equals(_services.AppCache.State.UserInfo.Phone))
                        AppStorageHelper.SavePhoneAuthenticatedStatus(_services, true);
                }
            }

            // Reached on every path except the same-route and unauthenticated "auth" returns,
            // including after a cancel.
            await base.OnShellNavigatingOut(sender, args);
        }

        private async Task<bool> CheckModification()
        {

            // Returns false only when changes exist and the user answers "No". On "Yes", GetUser
            // reloads the server values over the edits before true is returned. Any other answer
            // returns true without reloading.
            var isModified = CheckFieldChanged();
            if (isModified)
            {
                var action = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Alert", "You have made changes to your profile, do you wish to navigate away?", "Yes", "No");

                if (action == "No")
                {
                    return false;
                }
                else if (action == "Yes")
                {
                    await GetUser();
                }
            }
            return true;
        }

        /// <summary>
        /// Compares the entries with the cached UserInfo and returns true at the first difference.
        /// An empty entry never counts as a change. Names and email are trimmed first; company and
        /// phone are compared as they are. Any exception is logged and reported as no change, so
        /// navigation goes on without asking.
        /// </summary>
        private bool CheckFieldChanged()
        {
            try
            {
                if (!string.IsNullOrEmpty(FirstName) && !FirstName.Trim().Equals(_services.AppCache.State.UserInfo.FirstName))
                    return true;

                if (!string.IsNullOrEmpty(LastName) && !LastName.Trim().Equals(_services.AppCache.State.UserInfo.LastName))
                    return true;

                if (!string.IsNullOrEmpty(NewUser.Company) && !NewUser.Company.Equals(_services.AppCache.State.UserInfo.Company))
                    return true;

                if (!string.IsNullOrEmpty(PhoneNumber) && !PhoneNumber.Equals(_services.AppCache.State.UserInfo.Phone))
                    return true;

                if (!string.IsNullOrEmpty(Email) && !Email.Trim().Equals(_services.AppCache.State.UserInfo.Email))
                    return true;

                if (IsChangeImageTapped)
                    return true;

                // BiometricToggled is compared with the cached setting. The CC flag is compared
                // with what NewUser held: on only if the email is validated and IsCCEmail is "Y".
                if (BiometricToggled != _services.AppCache.State.UserInfo.BiometricEnabled)
                    return true;

                if (IsCcEmail != (NewUser.EmailValidated && NewUser.IsCCEmail == "Y"))
                    return true;

                return CheckFieldChangedSubMethod();
            }
            catch (Exception ex)
            {
                AppLogger.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Each commission is compared as a decimal after RemoveSymbol on both sides, so text that
        /// differs only in form, such as 2.5 against 2.50, is not a change. A field is skipped when
        /// its cached value is empty. Text that Convert.ToDecimal cannot parse throws into the
        /// catch of CheckFieldChanged.
        /// </summary>
        private bool CheckFieldChangedSubMethod()
        {

            if (!string.IsNullOrEmpty(_services.AppCache.State.UserInfo.BuyerCommissionValue) &&
            Convert.ToDecimal(CalculatorDataParser.RemoveSymbol(BuyersCommissionValue, false)) !=
             Convert.ToDecimal(CalculatorDataParser.RemoveSymbol(_services.AppCache.State.UserInfo.BuyerCommissionValue, false)))
                return true;

            if (!string.IsNullOrEmpty(_services.AppCache.State.UserInfo.SellersCommissionValue) &&
            Convert.ToDecimal(CalculatorDataParser.RemoveSymbol(SellersCommissionValue, false)) !=
             Convert.ToDecimal(CalculatorDataParser.RemoveSymbol(_services.AppCache.State.UserInfo.SellersCommissionValue, false)))
                return true;

            if (!string.IsNullOrEmpty(_services.AppCache.State.UserInfo.OtherCommissionValue) &&
            Convert.ToDecimal(CalculatorDataParser.RemoveSymbol(OthersCommissionValue, false)) !=
             Convert.ToDecimal(CalculatorDataParser.RemoveSymbol(_services.AppCache.State.UserInfo.OtherCommissionValue, false)))
                return true;

            return false;
        }

        /// <summary>
        /// Returns the chosen value as object. UpdateProfile calls ToString on it with the
        /// null-conditional operator, so a null choice gives null.
        /// </summary>
        private static object CustomTernaryOperator(bool condition, object trueValue, object falseValue)
        {
            return condition ? trueValue : falseValue;
        }

        /// <summary>
        /// Focus removes formatting for editing, and unfocus formats the text again. Unfocusing
        /// buyer or seller also recomputes TotalCommissionValue from those two values; the other
        /// commission never enters the total.
        /// </summary>
        private void SellersCommissionFocused() => SellersCommissionValue = CalculatorDataParser.RemoveSymbol(SellersCommissionValue, true);

        private void SellersCommissionUnFocused()
        {
            SellersCommissionValue = CalculatorDataParser.ParseNumericValue(SellersCommissionValue, "%");
            TotalCommissionValue = CalculatorDataParser.UpdateTotalCommission(BuyersCommissionValue, SellersCommissionValue);
        }
        private void OthersCommissionFocused() => OthersCommissionValue = CalculatorDataParser.RemoveSymbol(OthersCommissionValue, true);
        private void OthersCommissionUnFocused() => OthersCommissionValue = CalculatorDataParser.ParseNumericValue(OthersCommissionValue, "$");
        private void BuyersCommissionFocused() => BuyersCommissionValue = CalculatorDataParser.RemoveSymbol(BuyersCommissionValue, true);
        private void BuyersCommissionUnFocused()
        {
            BuyersCommissionValue = CalculatorDataParser.ParseNumericValue(BuyersCommissionValue, "%");
            TotalCommissionValue = CalculatorDataParser.UpdateTotalCommission(BuyersCommissionValue, SellersCommissionValue);
        }
        /// <summary>
        /// The user confirms, and the profile is saved with _isVerifyClicked set, so NewUser is
        /// filled from the entries without CreateUserAsync or GetCompanyList. The email OTP is then
        /// sent for NewUser, and VerifyOtpPage opens. A save that returns false stops the flow
        /// before any OTP is sent.
        /// </summary>
        private async Task VerifyEmailClicked()
        {
            var action = await AppPopupInputService.ShowMessageOkCancelAlertPopup("Confirm", "We will be sending you an email with a One Time Password to verify your email address", "Ok", "Cancel");
            if (action.Equals("Ok"))
            {
                _isVerifyClicked = true;
                if (!await SaveUpdateUser())
                {
                    _isVerifyClicked = false;
                    return;
                }
                await SendEmailOtp(NewUser);

                // Unlike the phone-change parameters in UpdateProfile, these carry the cached
                // UserId, EmailVerificationFlag true and the NewUser object.
                Dictionary<string, object> navigationParameter = new Dictionary<string, object>
                {
                    ["MobileNumber"] = PhoneNumber,
                    ["NavigatedFrom"] = "ProfilePage",
                    ["ParentContentView"] = "Authorization",
                    ["HeaderTitle"] = "Authorization",
                    ["IsAuthPage"] = true,
                    ["IsUserDataFound"] = false,
                    ["UserId"] = _services.AppCache.State.UserInfo?.UserId,
                    ["UserCode"] = string.Empty,
                    ["EmailVerificationFlag"] = true,
                    ["NewUser"] = NewUser
                };
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.NavigateToAsync("VerifyOtpPage", navigationParameter);
                });
            }
        }

        /// <summary>
        /// Runs ToggleSwitch on the main thread, with the command parameter as its event id.
        /// </summary>
        private async Task ProfilePageToggleSwitch(string eventid)
        {
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                await ToggleSwitch(eventid);
            });
        }

        #endregion

        #region Methods
        /// <summary>
        /// Called on arrival. The image previews show only while base64 data is held. Coming back
        /// from ProfilePhotoEditPage skips GetUser, so the picked image and any unsaved entries
        /// stay.
        /// </summary>
        private async Task InitializeProfile(string routeOut = "")
        {
            TextUnderlineVisibility = true;
            ImageVisibility = !string.IsNullOrEmpty(Base64ImageString);
            CompanyImageVisibility = !string.IsNullOrEmpty(Base64CompanyImageString);
            // The logger's class name is the company name, or "First Time Log In" when no company
            // details are loaded.
            AppLogger.SetScreenAndClassName("Profile Screen", string.IsNullOrEmpty(CompanyDetails?.CompanyName) ? "First Time Log In" : CompanyDetails?.CompanyName);
            if (routeOut != "ProfilePhotoEditPage")
            {
                await GetUser();
            }

            AppSpinner.HideLoading();
            EnableDisableSaveButton();
            // Reads the cached EmailValidated, which GetUser has just refreshed from the server
            // for an existing user.
            IsVerifyButtonVisible = !_services.AppCache.State.UserInfo.EmailValidated;
            if (!string.IsNullOrEmpty(_services.AppCache.State.UserInfo?.UserId))
            {
                DetailsFillOutText = "Personal Details";
                // For an existing user, the phone goes from the entry into an empty cache;
                // otherwise it goes from the cache into the entry, so the cached number wins when
                // both are set.
                if (string.IsNullOrEmpty(_services.AppCache.State.UserInfo.Phone))
                    _services.AppCache.State.UserInfo.Phone = PhoneNumber;
                else
                    PhoneNumber = _services.AppCache.State.UserInfo.Phone;
                DetailsFillOutAlignment = LayoutOptions.Start;
                if (string.IsNullOrEmpty(_services.AppCache.State.IsNavigatedFrom))
                {
                    TextUnderlineVisibility = true;
                }
                else
                {
                    TextUnderlineVisibility = false;
                }
                _shouldNavigationTurnOn = false;
            }
            else
            {
                // For a new user: a centred prompt, the phone from the cache, and moves away from
                // the page are never intercepted.
                DetailsFillOutText = "Fill out your profile information";
                PhoneNumber = _services.AppCache.State.UserInfo.Phone;
                DetailsFillOutAlignment = LayoutOptions.Center;
                TextUnderlineVisibility = false;
                _shouldNavigationTurnOn = true;
            }
            // Any non-empty IsNavigatedFrom is replaced by "ProfilePage" and saved. GetUser treats
            // that value as a reason to hide commissions.
            if (!string.IsNullOrEmpty(_services.AppCache.State.IsNavigatedFrom))
            {
                _services.AppCache.State.IsNavigatedFrom = "ProfilePage";

                await _services.AppCache.Save();
            }
        }
        /// <summary>
        /// Verify needs a well-formed trimmed email. Save needs first name, last name, phone and
        /// email all non-empty, but not in a valid format; ValidateEntry checks the format on save.
        /// Disabled buttons get the fixed grey, and enabled ones the colour string held in the
        /// "backgroundColorString" application resource. The work is posted to the main thread.
        /// </summary>
        private void EnableDisableSaveButton()
        {
            ThreadingHelpers.InvokeOnMainThread(async () =>
            {
                if (string.IsNullOrEmpty(Email) || !ValidationHelpers.IsValidEmail(Email.Trim()))
                {
                    IsVerifyEnabled = false;
                    VerifyButtonBgColor = Color.FromArgb("#E8E8E8");
                }
                else
                {
                    VerifyButtonBgColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
                    IsVerifyEnabled = true;
                }
                if (string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName) || string.IsNullOrEmpty(PhoneNumber) ||
                    string.IsNullOrEmpty(Email))
                {
                    IsSaveEnabled = false;
                    SaveButtonBgColor = Color.FromArgb("#E8E8E8");
                }
                else
                {
                    SaveButtonBgColor = Color.FromArgb(Application.Current.Resources["backgroundColorString"].ToString());
                    IsSaveEnabled = true;
                }
            });
        }
        /// <summary>
        /// Loads the profile. First it decides whether commissions are shown: hidden for the Path
        /// company feature, hidden when IsNavigatedFrom is ProfilePage, LoginPage or
        /// WelcomeLaunchPage, and otherwise shown only for an existing profile.
        /// </summary>
        private async Task GetUser()
        {
            try
            {
                IsProfileNotCreated = string.IsNullOrEmpty(_services.AppCache.State.UserInfo?.UserId);
                if(_services.AppCache.State.CompanyFeature == CompanyFeature.Path)
                {
                    IsCommissionVisible = false;
                }
                else if("ProfilePage".Equals(_services.AppCache.State.IsNavigatedFrom) || "LoginPage".Equals(_services.AppCache.State.IsNavigatedFrom) || "WelcomeLaunchPage".Equals(_services.AppCache.State.IsNavigatedFrom))
                {
                    IsCommissionVisible = false;
                }
                else
                {
                    IsCommissionVisible = !IsProfileNotCreated;
                }
                // A user with no UserId has nothing to load. The CC flag follows the cached email
                // validation through the IsCcEmail setter, and NewUser gets the matching "Y" or
                // "N".
                if (IsProfileNotCreated)
                {
                    IsCcEmail = _services.AppCache.State.UserInfo.EmailValidated;
                    NewUser.IsCCEmail = _services.AppCache.State.UserInfo.EmailValidated ? "Y" : "N";
                    return;
                }
                // Both URLs are set to null for the length of the request and set again from the
                // response.
                ImageUrlString = null;
                CompanyImageUrlString = null;

                AppSpinner.ShowLoading(false);
                var response = await _services.UserService.GetUserAsync(App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo.CompanyGUID, _services.AppCache.State.UserInfo.CompanyCode, _services.AppCache.State.UserInfo.UserId, _services.AppCache.State.UserInfo.UserCode);
                AppSpinner.HideLoading();
                // There are three outcomes. An AppVersionError whose data flag is set shows the
                // version alert. A failed response, or one without a UserCode, is reported through
                // AppErrorService. Otherwise the profile is applied.
                if (!string.IsNullOrEmpty(response.ErrorMessage) && response.ErrorMessage.Contains("AppVersionError") && response.Data.Item2)
                {
                    await ShowAppVersionMismatchAlert();
                }
                else if (!response.IsOK() || response.Data.savedUser?.UserInfo?.UserCode == null)
                {
                    AppErrorService.AddError(response.ErrorMessage);
                    await AppErrorService.ProcessErrors();
                }
                else
                {
                    if (response.IsOK())
                    {
                        if (response.Data.savedUser?.UserInfo != null)
                        {
                            NewUser = response.Data.savedUser.UserInfo;
                            // The cached phone overrides the phone from the server.
                            if (_services.AppCache.State.UserInfo?.Phone != NewUser.Phone)
                            {
                                NewUser.Phone = _services.AppCache.State.UserInfo.Phone;
                            }
                            // After arriving from the dashboard, the company is reloaded when the
                            // server's company code differs from the cached one, and the flag is
                            // cleared so this happens once.
                            if (App.IsFromDashboard)
                            {
                                NewUser.IsProfileDataUploaded = true;
                                await FetchCompanyDetails();
                                App.IsFromDashboard = false;
                            }
                            ImageUrlString = NewUser.ProfilePicUrl;
                            CompanyImageUrlString = NewUser.CompanyLogoPicUrl;
                            // Whether each picture is available is judged by whether its URL
                            // contains the user's id.
                            IsProfileLogoAvailable = ImageUrlString.Contains(NewUser.UserId);
                            IsCompanyLogoAvailable = CompanyImageUrlString.Contains(NewUser.UserId);
                            ImageVisibility = false;
                            CompanyImageVisibility = false;
                            FirstName = NewUser.FirstName;
                            LastName = NewUser.LastName;
                            Email = NewUser.Email;
                            PhoneNumber = NewUser.Phone;
                            (string buyersCommValue, string sellersCommValue, string totalCommValue, string otherCommValue) = await FetchCommissionValue();
                            // Cached email validation and email are refreshed from the server and
                            // saved. CC stays on only when the email is validated and the server
                            // holds "Y".
                            _services.AppCache.State.UserInfo.EmailValidated = response.Data.savedUser.UserInfo.EmailValidated;
                            IsCcEmail = _services.AppCache.State.UserInfo.EmailValidated && NewUser.IsCCEmail.Equals("Y");
                            _services.AppCache.State.UserInfo.Email = response.Data.savedUser.UserInfo.Email;
                            AppStorageHelper.SaveEmailValidatedInfo(_services, response.Data.savedUser.UserInfo.EmailValidatedDateTime, response.Data.savedUser.UserInfo.EmailValidated);
                            BuyersCommissionValue = buyersCommValue ?? response.Data.savedUser.UserInfo.BuyerCommissionValue;
                            SellersCommissionValue = sellersCommValue ?? response.Data.savedUser.UserInfo.SellersCommissionValue;
                            TotalCommissionValue = totalCommValue ?? CalculatorDataParser.UpdateTotalCommission(BuyersCommissionValue, SellersCommissionValue);
                            OthersCommissionValue = otherCommValue ?? response.Data.savedUser.UserInfo.OtherCommissionValue;
                            NewUser.BuyerCommissionValue = BuyersCommissionValue;
                            NewUser.SellersCommissionValue = SellersCommissionValue;
                            NewUser.TotalCommisionValue = TotalCommissionValue;
                            NewUser.OtherCommissionValue = OthersCommissionValue;
                            ImageVisibility = false;
                            CompanyImageVisibility = false;
                            CompanyImageUrlString = NewUser.CompanyLogoPicUrl;
                            ImageUrlString = NewUser.ProfilePicUrl;
                            // BiometricView is only turned on here, never off. If the user has
                            // biometrics enabled but BiometricHelper reports no access on this
                            // device, ToggleSwitch("profile") is called.
                            if(_services.AppCache.State.ProfilePageBiometricViewEnabled)
                            {
                                BiometricView = true;
                            }
                            BiometricToggled = NewUser.BiometricEnabled;
                            bool isBioMetricAvailable = await BiometricHelper.CheckBiometricAccess();
                            if(BiometricToggled && !isBioMetricAvailable)
                            {
                                await ToggleSwitch("profile");
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                AppLogger.LogException(ex);
            }
        }
        /// <summary>
        /// Runs a company reload only when the server's company code for the user differs from the
        /// cached one; otherwise it just stores NewUser. On an Error status it reports the error
        /// and returns without storing the user.
        /// </summary>
        private async Task FetchCompanyDetails()
        {
            if (_services.AppCache.State.UserInfo.CompanyCode != NewUser.CompanyCode)
            {
                var companyDetailResponse = await _services.CompanyService.GetCompanyDetails(NewUser.CompanyGUID, NewUser.CompanyCode, App.DeviceType, App.DeviceDensity, _services.AppCache.State.UserInfo.UserCode, _services.AppCache.State.UserInfo.UserId, "Y");
                if (companyDetailResponse.Status == ServiceStatus.Error)
                {
                    AppErrorService.AddError(companyDetailResponse.ErrorMessage);
                    await AppErrorService.ProcessErrors();
                    return;
                }
                // On success the company is adopted: its code and GUID, commission visibility by
                // feature, and the logo resource and colour scheme, which defaults to "Blue" when
                // none is given, set on the main thread.
                CompanyDetails = companyDetailResponse.Data;
                CompanyCode = CompanyDetails.CompanyCode;
                CompanyGuid = CompanyDetails.CompanyGUID;
                if(CompanyDetails.CompanyFeature == CompanyFeature.Path)
                {
                    IsCommissionVisible = false;
                }
                else
                {
                    IsCommissionVisible = true;
                }
                ThreadingHelpers.InvokeOnMainThread(() =>
                {
                    Application.Current.Resources["CompanyImage"] = CompanyDetails.CompanyLogoUrlWhite;
                    AppColorSchemeHelper.SetColorScheme(CompanyDetails.ColorScheme ?? "Blue");
                });
                await AppStorageHelper.SaveCompanyDetails(_services, CompanyDetails.States);
                await AppStorageHelper.SaveCompanyInfo(_services, CompanyDetails.Calculators, CompanyDetails.DocList);
                AppStorageHelper.SaveCompanyFeature(_services, CompanyDetails.CompanyFeature.GetValueOrDefault());
                // The status bar colour is set only for the Blue and Green schemes; any other
                // scheme leaves it as it was.
                if (CompanyDetails.ColorScheme == "Blue")
                {
                    StatusBar.SetColor(Color.FromArgb("#005595"));
                }
                else if (CompanyDetails.ColorScheme == "Green")
                {
                    StatusBar.SetColor(Color.FromArgb("#003300"));
                }
                await AppStorageHelper.SetUserInfo(_services, NewUser);
                // Tells OnShellNavigatingOut to hand this company to the dashboard when the page
                // is left.
                App.CompanyChangeViaProfile = true;
            }
            else
            {
                await AppStorageHelper.SetUserInfo(_services, NewUser);
            }
        }

        /// <summary>
        /// Returns false when validation fails, after an alert, or when an exception is caught.
        /// Otherwise it returns true, even if the server call failed, since such errors are queued
        /// and shown by ProcessErrors at the end. On iOS the focused entry is unfocused first.
        /// </summary>
        private async Task<bool> SaveUpdateUser()
        {
            try
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    ThreadingHelpers.InvokeOnMainThread(() =>
                    {
                        App.CurrentEntry?.Unfocus();
                    });
                }
                string message;
                message = ValidateEntry();
                if (message != null)
                {
                    await AppPopupInputService.ShowMessageOkAlertPopup("Alert", message, "OK");
                    return false;
                }
                NewUser.FirstName = FirstName;
                NewUser.LastName = LastName;
                NewUser.IsPictureDeleted = IsProfileLogoDeleted ? "Y" : "N";
                NewUser.IsCompanyLogoDeleted = IsCompanyLogoDeleted ? "Y" : "N";
                AppSpinner.ShowLoading(false);

                // Both image fields start null, so nothing is sent unless an image was changed and
                // not deleted. The base64 text is sent with CR, LF and CRLF removed and each space
                // turned into '+'; for example "ab c\r\nd" becomes "ab+cd". A regex timeout of 100
                // ms throws into the catch.
                NewUser.ProfilePicUrl = null;
                if (IsChangeImageTapped && !IsProfileLogoDeleted)
                {
                    if (!string.IsNullOrEmpty(Base64ImageString))
                        NewUser.ProfilePicUrl = Regex.Replace(Base64ImageString, @"\r\n?|\n", string.Empty, RegexOptions.None, TimeSpan.FromMilliseconds(100)).Replace(" ", "+");
                }

                NewUser.CompanyLogoPicUrl = null;
                // IsChangeImageTapped covers both images, so a change to the profile picture alone
                // also resends the company logo if its base64 text is held.
                if (IsChangeImageTapped && !IsCompanyLogoDeleted)
                {
                    if (!string.IsNullOrEmpty(Base64CompanyImageString))
                        NewUser.CompanyLogoPicUrl = Regex.Replace(Base64CompanyImageString, @"\r\n?|\n", string.Empty, RegexOptions.None, TimeSpan.FromMilliseconds(100)).Replace(" ", "+");
                }
                // New users go through CreateProfile and existing users through UpdateProfile. In
                // the IsNavigatedFrom flow, and not during email verification, UpdateProfile is
                // followed by the company list.
                if (IsProfileNotCreated)
                {
                    await CreateProfile();
                }
                else
                {
                    await UpdateProfile();
                    if (!string.IsNullOrEmpty(_services.AppCache.State.IsNavigatedFrom) && !_isVerifyClicked)
                    {
                        await NavigateCompanyList();
                    }
                }
                // Also reached after the verify run, so the flag is cleared here on every path
                // that passed validation.
                _isVerifyClicked = false;
                AppSpinner.HideLoading();
                await AppErrorService.ProcessErrors();
                return true;
            }
            catch (Exception ex)
            {
                AppSpinner.HideLoading();
                AppLogger.LogException(ex);
                return false;
            }
        }
        /// <summary>
        /// Fetches the company list and stores the app's commission and email template. It then
        /// opens "///companylistpage", an absolute Shell route, with the list and the cached user.
        /// A version error shows the version alert; other failures are reported.
        /// </summary>
        private async Task NavigateCompanyList()
        {
            AppLogger.LogInfo("LoginViewModel", "Info", "GetCompany called from NavigateCompanyList");
            var response = await _services.CompanyService.GetCompanyList();
            if (!string.IsNullOrEmpty(response.ErrorMessage) && response.ErrorMessage.Contains("AppVersionError") && response.Data.Item2)
            {
                await ShowAppVersionMismatchAlert();
            }
            else if (response.Status == ServiceStatus.OK)
            {
                var commission = response.Data.Item1.AppInfo.Commision;
                var emailTemplate = response.Data.Item1.AppInfo.EmailTemplate;
                await AppStorageHelper.SaveCommissionsEmailTemplateData(_services, commission, emailTemplate);
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.GoToAsync<CompanyListPageViewModel>
                    (
                        "///companylistpage", vm =>
                        {
                            vm.CompanyList = response.Data.Item1.CompanyList;
                            vm.UserDetails = _services.AppCache.State.UserInfo;
                        }
                    );
                });
            }
            else
            {
                AppErrorService.AddError(response.ErrorMessage);
                await AppErrorService.ProcessErrors();
            }
        }
        private async Task CreateProfile()
        {
            // A new profile never carries commission values. With email verification pending,
            // CreateProfile stops here, after email and phone are copied.
            NewUser.BuyerCommissionValue = null;
            NewUser.SellersCommissionValue = null;
            NewUser.OtherCommissionValue = null;
            NewUser.TotalCommisionValue = null;
            NewUser.Email = Email;
            NewUser.Phone = PhoneNumber;
            if (_isVerifyClicked)
            {
                return;
            }

            // No user is sent to the server here. On success, the commission and template data and
            // the user are stored locally with IsProfileDataUploaded false, and the company list
            // opens with NewUser.
            var response = await _services.CompanyService.GetCompanyList();
            if (!string.IsNullOrEmpty(response.ErrorMessage) && response.ErrorMessage.Contains("AppVersionError") && response.Data.Item2)
            {
                await ShowAppVersionMismatchAlert();
            }
            else if (response.Status == ServiceStatus.OK)
            {
                var commission = response.Data.Item1.AppInfo.Commision;
                var emailTemplate = response.Data.Item1.AppInfo.EmailTemplate;
                await AppStorageHelper.SaveCommissionsEmailTemplateData(_services, commission, emailTemplate);

                NewUser.IsProfileDataUploaded = false;
                // The email counts as validated only if the cache says so and the email is
                // unchanged; the CC choice is recorded only then.
                NewUser.EmailValidated = _services.AppCache.State.UserInfo.EmailValidated && Email == _services.AppCache.State.UserInfo.Email;
                if (NewUser.EmailValidated == true)
                {
                    NewUser.IsCCEmail = IsCcEmail ? "Y" : "N";
                }
                await AppStorageHelper.SetUserInfo(_services, NewUser);
                await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, true, true);
                IsChangeImageTapped = false;
                IsProfileLogoDeleted = false;
                IsCompanyLogoDeleted = false;
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.GoToAsync<CompanyListPageViewModel>
                    (
                        "///companylistpage", vm =>
                        {
                            vm.CompanyList = response.Data.Item1.CompanyList;
                            vm.UserDetails = NewUser;
                        }
                    );
                });
            }
            else
            {
                AppErrorService.AddError(response.ErrorMessage);
                await AppErrorService.ProcessErrors();
            }
        }
        /// <summary>
        /// Blank commission entries fall back to FetchCommissionValue, and the total is always
        /// recomputed from buyer and seller. NewUser receives the RemoveSymbol forms of the
        /// commissions and takes its identity and phone-validation fields from the cache.
        /// </summary>
        private async Task UpdateProfile()
        {
            var (buyersCommValue, sellersCommValue, totalCommValue, otherCommValue) = await FetchCommissionValue();

            if (string.IsNullOrWhiteSpace(BuyersCommissionValue))
            {
                BuyersCommissionValue = buyersCommValue;
            }
            if (string.IsNullOrWhiteSpace(SellersCommissionValue))
            {
                SellersCommissionValue = sellersCommValue;
            }
            TotalCommissionValue = CalculatorDataParser.UpdateTotalCommission(BuyersCommissionValue, SellersCommissionValue);
            if (string.IsNullOrWhiteSpace(OthersCommissionValue))
            {
                OthersCommissionValue = otherCommValue;
            }

            NewUser.BuyerCommissionValue = CalculatorDataParser.RemoveSymbol(BuyersCommissionValue, false);
            NewUser.SellersCommissionValue = CalculatorDataParser.RemoveSymbol(SellersCommissionValue, false);
            NewUser.OtherCommissionValue = CalculatorDataParser.RemoveSymbol(OthersCommissionValue, false);
            NewUser.TotalCommisionValue = CalculatorDataParser.RemoveSymbol(TotalCommissionValue, false);
            NewUser.UserId = _services.AppCache.State.UserInfo.UserId;
            NewUser.UserCode = _services.AppCache.State.UserInfo.UserCode;
            NewUser.TenantType = _services.AppCache.State.UserInfo.TenantType;
            NewUser.PhoneValidated = _services.AppCache.State.UserInfo.PhoneValidated;
            // The email timestamp reads NewUser.EmailValidated as it stands before it is
            // recomputed a few lines below. The biometric timestamp is now only when the cache has
            // biometrics off and the toggle is on; cached false with toggle true gives now, and
            // every other pair gives null.
            NewUser.EmailValidatedDateTime = NewUser.EmailValidated ? DateTime.Now.ToString(CultureInfo.InvariantCulture) : null;
            NewUser.PhoneValidatedDateTime = null;
            NewUser.BiometricEnabledDateTime = CustomTernaryOperator(!_services.AppCache.State.UserInfo.BiometricEnabled && BiometricToggled, DateTime.Now.ToString(CultureInfo.InvariantCulture), null)?.ToString();
            NewUser.BiometricEnabled = BiometricToggled;
            NewUser.EmailValidated = _services.AppCache.State.UserInfo.EmailValidated && Email == _services.AppCache.State.UserInfo.Email;
            // A changed phone, unless the user is coming back from the verification screen, needs
            // an OTP. The number is first checked against other accounts for this device id. This
            // path never calls CreateUserAsync.
            if (PhoneNumber != _services.AppCache.State.UserInfo.Phone && !App.IsVerifyFromProfileScreen)
            {
                var responseValue = await _services.UserService.GetDeviceUserId(App.DeviceDensity, App.DeviceType, GetDeviceId() , PhoneNumber);
                // "Duplicate" puts the cached phone back into the entry, marks the phone
                // authorized, sends DisablePhoneEntry with "False" and shows the edit icon, then
                // stops.
                if (responseValue.Data.UserCode == "Duplicate")
                {
                    await AppPopupInputService.ShowMessageOkAlertPopup("Alert", "This mobile number is already associated with an account. Please enter in a valid phone number to continue.", "OK");
                    PhoneNumber = _services.AppCache.State.UserInfo.Phone;
                    _services.AppCache.State.IsPhoneNumberAuthorized = true;
                    WeakReferenceMessenger.Default.Send<string, string>(false.ToString(), "DisablePhoneEntry");
                    IsEditIconVisible = true;
                    return;
                }
                // Otherwise the old number is saved, phone authentication is reset, and
                // VerifyOtpPage opens with the new number and an empty UserId.
                await AppStorageHelper.SaveOldPhoneNo(_services, _services.AppCache.State.UserInfo.Phone);
                AppStorageHelper.SavePhoneAuthenticatedStatus(_services, false);
                NewUser.PhoneValidated = false;
                Dictionary<string, object> navigationParameter = new Dictionary<string, object>
                {
                    ["MobileNumber"] = PhoneNumber,
                    ["NavigatedFrom"] = "ProfilePage",
                    ["ParentContentView"] = "Authorization",
                    ["HeaderTitle"] = "Authorization",
                    ["IsAuthPage"] = true,
                    ["IsUserDataFound"] = false,
                    ["UserId"] = string.Empty,
                    ["EmailVerificationFlag"] = false,
                    ["UserCode"] = string.Empty
                };
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.NavigateToAsync("VerifyOtpPage", navigationParameter);
                });
            }
            else
            {
                NewUser.Phone = PhoneNumber;
                NewUser.Email = Email;
                // Running the unfocus handlers formats the entry texts and the total again;
                // NewUser already holds the RemoveSymbol values.
                BuyersCommissionUnFocused();
                SellersCommissionUnFocused();
                OthersCommissionUnFocused();
                if (_isVerifyClicked)
                {
                    return;
                }

                // The CC choice is recorded only for a validated email.
                if (NewUser.EmailValidated == true)
                {
                    NewUser.IsCCEmail = IsCcEmail ? "Y" : "N";
                }

                var response = await _services.UserService.CreateUserAsync(App.DeviceDensity, App.DeviceType, NewUser);
                // Success needs a Message other than "Error:0000", an OK status and returned
                // UserInfo. The server's picture URLs then replace the base64 text that was sent.
                // The cache is saved, the flags are reset, and the user, login and biometric
                // state, commissions and phone status are stored.
                if (!response.Message.Equals("Error:0000") && response.IsOK() && response.Data?.UserInfo != null)
                {
                    if (App.SetAuthenticatedDate)
                    {
                        AppStorageHelper.SaveAuthenticationDate(_services, DateTime.Now);
                        App.SetAuthenticatedDate = false;
                    }
                    App.IsVerifyFromProfileScreen = false;
                    NewUser.IsProfileDataUploaded = true;
                    NewUser.ProfilePicUrl = response.Data.UserInfo.ProfilePicUrl1;
                    NewUser.CompanyLogoPicUrl = response.Data.UserInfo.CompanyLogoPicUrl1;
                    await _services.AppCache.Save();
                    IsChangeImageTapped = false;
                    IsProfileLogoDeleted = false;
                    IsCompanyLogoDeleted = false;
                    IsCcEmail = NewUser.EmailValidated && NewUser.IsCCEmail.Equals("Y");
                    await AppStorageHelper.SetUserInfo(_services, NewUser.ShallowCopy());
                    await AppStorageHelper.SaveLoginandBiometricInfo(_services, null, !NewUser.EmailValidated, !NewUser.PhoneValidated, NewUser.EmailValidated && NewUser.PhoneValidated, NewUser.EmailValidated && NewUser.PhoneValidated);
                    await AppStorageHelper.SaveProfileCommissionData(_services, NewUser.BuyerCommissionValue, NewUser.SellersCommissionValue, NewUser.OtherCommissionValue);
                    AppSpinner.HideLoading();
                    AppStorageHelper.SavePhoneAuthenticatedStatus(_services, true);
                    // The success popup, the verify button update and DisablePhoneEntry happen
                    // only outside the IsNavigatedFrom flow.
                    if (string.IsNullOrEmpty(_services.AppCache.State.IsNavigatedFrom))
                    {
                        await AppPopupInputService.ShowMessageOkAlertPopup("Success", "Profile updated successfully", "OK");
                        IsVerifyButtonVisible = !_services.AppCache.State.UserInfo.EmailValidated;
                        WeakReferenceMessenger.Default.Send<string, string>(false.ToString(), "DisablePhoneEntry");
                        IsEditIconVisible = true;
                    }
                }
                else
                {
                    // The failure is only queued here; SaveUpdateUser shows it through
                    // ProcessErrors.
                    AppErrorService.AddError(response.ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Trims the names and email back into the bound properties, then returns the first error
        /// message or null. The checks run in this order: phone, email, then buyer, seller and
        /// other commission.
        /// </summary>
        private string ValidateEntry()
        {
            FirstName = FirstName?.Trim();
            LastName = LastName?.Trim();
            Email = Email?.Trim();
            // The phone is checked only when it is entered, after all whitespace is removed. The
            // pattern takes an optional leading 1 and dashes, an area code whose digits run 2-9,
            // 0-8, then any digit (parentheses allowed), and an exchange starting 2-9, then four
            // digits. "(212) 555-1234" passes as "(212)555-1234"; "212-155-1234" fails on the
            // exchange.
            if (!string.IsNullOrEmpty(PhoneNumber))
            {
                string mobileNumber = PhoneNumber?.Trim();
                var regex = new Regex(@"^(1-?)?(\([2-9][0-8]\d{1}\)|[2-9][0-8]\d{1})-?[2-9]\d{2}-?\d{4}$", RegexOptions.None, TimeSpan.FromMilliseconds(100));
                mobileNumber = Regex.Replace(mobileNumber, @"\s", "", RegexOptions.None, TimeSpan.FromMilliseconds(100));
                if (!regex.IsMatch(mobileNumber))
                    return "Enter valid Contact Number";
            }
            if (!ValidationHelpers.IsValidEmail(Email?.Trim()))
                return "Enter valid EmailID";

            var buyersCommissionResult = ValidateCommissionField("Buyer's", BuyersCommissionValue);
            if (!string.IsNullOrWhiteSpace(buyersCommissionResult))
            {
                return buyersCommissionResult;
            }

            var sellersCommissionResult = ValidateCommissionField("Seller's", SellersCommissionValue);
            if (!string.IsNullOrWhiteSpace(sellersCommissionResult))
            {
                return sellersCommissionResult;
            }

            var otherCommissionResult = ValidateCommissionField("Other", OthersCommissionValue);

            if (!string.IsNullOrWhiteSpace(otherCommissionResult))
            {
                return otherCommissionResult;
            }

            return null;
        }

        /// <summary>This function validates the content of a commission field</summary>
        /// <param name="fieldName">Name of the field</param>
        /// <param name="fieldValue">Value of the field to be validated</param>
        /// <returns>An error message string indicating any validation error, or null if the value is valid</returns>
        private static string ValidateCommissionField(string fieldName, string fieldValue)
        {
            if (!string.IsNullOrWhiteSpace(fieldValue))
            {
                // remove symbols from value
                var fieldStrippedSymbols = CalculatorDataParser.RemoveSymbol(fieldValue, false);

                // if duplicate '.', return an error message
                if (InputValidationHelper.CountStringOccurrences(fieldStrippedSymbols, ".") > 1)
                {
                    return "Enter valid " + fieldName + " Commission Value";
                }

                // if fraction length exceeds 2 digits, return error
                else if (fieldStrippedSymbols.Contains('.'))
                {
                    // The fraction is counted after the single dot: "12.345" has the dot at index
                    // 2, leaving "345" of length 3, which is rejected; "12.34" passes.
                    var fractionLength = fieldStrippedSymbols.Substring(
                        fieldStrippedSymbols.IndexOf(".") + 1,
                        fieldStrippedSymbols.Length - (fieldStrippedSymbols.IndexOf(".") + 1)).Length;

                    if (fractionLength > 2)
                    {
                        return "Enter valid " + fieldName + " Commission Value";
                    }
                }
                // Convert.ToDecimal uses the current culture. Text it cannot parse throws out of
                // ValidateEntry into the catch of SaveUpdateUser, which returns false without an
                // alert.
                if (Convert.ToDecimal(fieldStrippedSymbols) < 0)
                {
                    return "Enter valid  " + fieldName + "  Commission Value";
                }
            }

            // no error was found in the input value
            return null;
        }
        /// <summary>
        /// Before the More menu opens, default settings are inserted when the menu contains
        /// settings and the notification token check passes. Closing or dismissing the popup clears
        /// the pass-through flag and stays on the page; otherwise the chosen item's text goes to
        /// FetchMoreChoice.
        /// </summary>
        private async Task ShowMorePopup()
        {
            var menuList = PopUpHelper.GetMoreMenuOptionList(_services);
            if (IsContainSettings(menuList) && CheckNotificationRegisterToken())
            {
                AppSpinner.ShowLoading(false);
                await CheckAndInsertDefaultSettings();
                AppSpinner.HideLoading();
            }
            var popupResponse = await AppPopupInputService.ShowInputSelectionPopup("More menu", menuList);
            if (popupResponse == null || (popupResponse is string && (popupResponse as string).Equals("Close")))
            {
                _shouldNavigationTurnOn = false;
                return;
            }
            var selectedItem = (popupResponse as Item);
            await FetchMoreChoice(selectedItem.Text);
        }
        /// <summary>
        /// Opens the company list in change-company mode on the main thread.
        /// </summary>
        private async Task NavigateToChangeCompanyIOS()
        {
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                await AppNavigationService.GoToAsync<CompanyListPageViewModel>
                (
                    "//changeCompany/companylistpage", vm =>
                    {
                        vm.IsCompanyChange = true;
                    }
                );
            });
        }

        /// <summary>
        /// With location permission granted but GPS off, the user is offered the location settings.
        /// Yes opens them and stays on the page, No opens the company list, and any other answer
        /// stays. In every other case the company list opens directly.
        /// </summary>
        private async Task NavigateToChangeCompanyAndroid(PermissionStatus status)
        {
            if (!LocationPermission.IsGpsAvailable() && status == PermissionStatus.Granted)
            {
                var popupResponse1 = await AppPopupInputService.ShowMessageOkCancelAlertPopup
                ("Location Service Disabled", "Would you like to enable the location services in settings to get location based suggestions?", "Yes", "No");
                if (popupResponse1 == "Yes")
                {
                    _shouldNavigationTurnOn = false;
                    var settingsInterface = new AppSettingsInterface();
                    settingsInterface.OpenLocationSettings();
                    return;
                }

                if (popupResponse1 == "No")
                {
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await AppNavigationService.GoToAsync<CompanyListPageViewModel>
                        (
                            "//changeCompany/companylistpage", vm =>
                            {
                                vm.IsCompanyChange = true;
                            }
                        );
                    });
                    return;
                }
                return;
            }

            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                await AppNavigationService.GoToAsync<CompanyListPageViewModel>
                (
                    "//changeCompany/companylistpage", vm =>
                    {
                        vm.IsCompanyChange = true;
                    }
                );
            });
        }
        /// <summary>
        /// Sets the pass-through flag before dispatching, so the navigation it starts is not
        /// stopped by the unsaved-changes check. The flag stays set for names that match no case.
        /// Exceptions go to HandleUIError.
        /// </summary>
        private async Task FetchMoreChoice(string moreChoiceName)
        {
            try
            {
                _shouldNavigationTurnOn = true;
                switch (moreChoiceName)
                {
                    case "Teams":
                        // Teams opens with two header tabs, Full Access selected. The navigation
                        // is posted to the main thread and not awaited.
                        var navigationParameters = new Dictionary<string, object>
                        {
                            ["CustomHeaderList"] = new List<ScrollableHeaderItemModel>(2)
                            {
                                new ScrollableHeaderItemModel() { Header = "Full Access".ToUpper(), IsSelected = true, Index=0 },
                                new ScrollableHeaderItemModel() { Header = "File Level".ToUpper(), IsSelected = false, Index=1 }
                            },
                            ["SelectedTab"] = "Full Access".ToUpper()
                        };
                        ThreadingHelpers.InvokeOnMainThread(async () =>
                        {
                            await AppNavigationService.NavigateToAsync("TeamsScreen", navigationParameters);
                        });
                        break;
                    case "Additional Documents":
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppNavigationService.NavigateToAsync("AdditionalDocsPage");
                        });
                        break;
                    case "About":
                        var optionList = PopUpHelper.GetAboutOptionList();
                        var menuListAbout = optionList.Cast<Item>().ToList();
                        // AutomationIds are numbered "0", "1" and so on, in list order.
                        if (menuListAbout.Count > 0)
                        {
                            int count = 0;
                            menuListAbout.ForEach(item =>
                            {
                                item.AutomationId = count.ToString();
                                count++;
                            });
                        }
                        var navParameter = new Dictionary<string, object>
                        {
                            ["VersionNumber"] = AppInfo.VersionString,
                            ["MenuItemList"] = menuListAbout,
                            ["BuildEnvironment"] = _appSettings.BuildEnvironment
                        };
                        await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                        {
                            await AppNavigationService.NavigateToAsync("AboutPage", navParameter);
                        });
                        break;
                    case "Change Company":
                        // The location permission status is saved only when GPS is available. iOS
                        // and Android then each take their own path, and other platforms do
                        // nothing.
                        var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                        if (LocationPermission.IsGpsAvailable())
                        {
                            await AppStorageHelper.SaveLocationPermission(_services, status.ToString());
                        }
                        if (DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            await NavigateToChangeCompanyIOS();
                            break;

                        }
                        if (DeviceInfo.Platform == DevicePlatform.Android)
                        {
                            await NavigateToChangeCompanyAndroid(status);
                            break;
                        }
                        break;
                    case "Notification Settings":
                        await NavigateToNotificationSettingsPage();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                HandleUIError(ex);
            }
        }

        /// <summary>
        /// Records which image is being picked. With Granted or Limited media permission, it picks
        /// a photo, shrinks it and passes the bytes to ProfilePhotoEditPage. A cancelled pick
        /// returns quietly, and denied permission shows an alert.
        /// </summary>
        public async Task OpenGalleryTappedAsync(string action = "ProfileSelect")
        {
            try
            {
                PhotoAction = action;
                var status = await PermissionHelper.GetMediaPermissionStatus();
                if (status == PermissionStatus.Granted || status == PermissionStatus.Limited)
                {
                    var photo = await MediaPicker.Default.PickPhotoAsync();
                    if (photo == null)
                        return;
                    // The picker stream is disposed when the method ends; the edit page gets its
                    // own MemoryStream built from the shrunk bytes.
                    await using var stream = await photo.OpenReadAsync();
                    var originalImage = PlatformImage.FromStream(stream);
                    // Shrinks the image to at most 800 on its longer side; the true argument lets
                    // Downsize dispose the original.
                    var downsizedImage = originalImage.Downsize(800, true);
                    var imageBytes = await downsizedImage.AsBytesAsync();
                    var streamImage = new MemoryStream(imageBytes);
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await AppNavigationService.NavigateToAsync("ProfilePhotoEditPage", new Dictionary<string, object> { ["ImageFile"] = streamImage, ["PhotoAction"] = PhotoAction });
                    });
                }
                else
                {
                    await AppPopupInputService.ShowMessageOkAlertPopup("Access Denied", "Permission not granted to photos. Please navigate to app settings and enable it", "OK");
                }
            }
            catch (Exception e)
            {
                AppLogger.LogException(e);
            }
        }

        /// <summary>
        /// Camera path: the captured stream goes to the edit page as it is, without shrinking,
        /// through the lower-cased route. Without permission nothing is shown.
        /// </summary>
        public async Task OpenCameraTappedAsync(string action = "ProfileSelect")
        {
            try
            {
                PhotoAction = action;
                var status = await PermissionHelper.GetCameraPermissionStatus();
                if (status == PermissionStatus.Granted || status == PermissionStatus.Limited)
                {
                    var photo = await MediaPicker.Default.CapturePhotoAsync();

                    if (photo == null)
                        return;

                    var stream = await photo.OpenReadAsync();
                    await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                    {
                        await AppNavigationService.NavigateToAsync("ProfilePhotoEditPage".ToLower(), new Dictionary<string, object> { ["ImageFile"] = stream, ["PhotoAction"] = PhotoAction });
                    });
                }
            }
            catch (Exception e)
            {
                AppLogger.LogException(e);

            }
        }
        /// <summary>
        /// Puts the chosen image back to its settings endpoint and marks it deleted and changed, so
        /// SaveUpdateUser sends the delete flag. Any action other than "ProfileSelect" or
        /// "CompanySelect" changes nothing.
        /// </summary>
        public void DeleteImageTappedAsync(string action = "ProfileSelect")
        {
            try
            {
                if (action.Equals("ProfileSelect"))
                {
                    ImageUrlString = _appSettings.ApiEndpointUser;
                    ImageVisibility = false;
                    IsChangeImageTapped = true;
                    IsProfileLogoDeleted = true;
                    IsProfileLogoAvailable = false;
                }
                if (action.Equals("CompanySelect"))
                {
                    CompanyImageUrlString = _appSettings.ApiEndpointUserCompanyLogo;
                    CompanyImageVisibility = false;
                    IsChangeImageTapped = true;
                    IsCompanyLogoDeleted = true;
                    IsCompanyLogoAvailable = false;
                }
            }
            catch (Exception e)
            {
                AppLogger.LogException(e);
            }
        }
        /// <summary>
        /// The edit icon is shown only when IsNavigatedFrom is empty.
        /// </summary>
        public void ShowEditIcon()
        {
            if (string.IsNullOrEmpty(_services.AppCache.State.IsNavigatedFrom))
            {
                IsEditIconVisible = true;
            }
        }
        #endregion

        #region Events-Handlers
        /// <summary>
        /// Receives results from ProfilePhotoEditPage. It runs only when the query has entries and
        /// a PhotoAction is recorded; "ProfileSelect" reads the profile keys, and anything else
        /// reads the company keys. Every key except EmailVerificationFlag is required: a missing
        /// one throws, is logged, and leaves the rest unapplied. The dictionary is cleared at the
        /// end so the same results are not applied again.
        /// </summary>
        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            try
            {
                await Task.Delay(0);
                if (query?.Count > 0 && PhotoAction != null)
                {
                    if (PhotoAction.Equals("ProfileSelect"))
                    {
                        Image = (ImageSource)query["Image"];
                        ImageVisibility = (bool)query["ImageVisibility"];
                        Base64ImageString = (string)query["Base64ImageString"];
                        IsProfileLogoDeleted = (bool)query["IsProfileLogoDeleted"];
                        IsProfileLogoAvailable = (bool)query["IsProfileLogoAvailable"];
                    }
                    else
                    {
                        CompanyImage = (ImageSource)query["CompanyImage"];
                        Base64CompanyImageString = (string)query["Base64CompanyImageString"];
                        CompanyImageVisibility = (bool)query["CompanyImageVisibility"];
                        IsCompanyLogoDeleted = (bool)query["IsCompanyLogoDeleted"];
                        IsCompanyLogoAvailable = (bool)query["IsCompanyLogoAvailable"];
                    }
                    IsChangeImageTapped = (bool)query["IsChangeImageTapped"];
                    if (query.ContainsKey("EmailVerificationFlag"))
                    {
                        EmailVerificationFlag = (bool)query["EmailVerificationFlag"];
                    }
                    query.Clear();
                }
            }
            catch (Exception ex)
            {
                AppLogger.LogException(ex);
            }
        }

        #endregion
    }

}
