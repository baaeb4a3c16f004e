/*
 * Drives the page where a user picks the company to work under, then registers that choice with
 * the server and opens the dashboard. Each shell navigation into the page checks location
 * permission, can reload the company list, and builds grouped views of the companies: by first
 * letter, by state, and, when location is granted, a separate group for companies listing the
 * state the device is in. The two tab commands only swap which prebuilt groups are bound to Groups
 * and NearByGroups. Tapping a company keeps a single selection, and the Next command creates or
 * updates the user profile for that company, stores device and company data in the app cache and
 * navigates to the dashboard root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using MoreLinq;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using PowerSnap.Helpers;
using PowerSnap.Platforms;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Services;

namespace PowerSnap.ViewModels
{
    /// <summary>
    /// Shell navigation fills CompanyList and UserDetails from query parameters with the same
    /// names, so a caller can hand over a ready list instead of the page fetching one.
    /// </summary>
    [QueryProperty(nameof(CompanyList), nameof(CompanyList))]
    [QueryProperty(nameof(UserDetails), nameof(UserDetails))]
    public class CompanyListPageViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Source list for every grouping below; NavigateCompanyList replaces it on a company
        /// change, and GetCompanyByLocation reassigns it sorted and de-duplicated.
        /// </summary>
        public List<Company>? CompanyList
        {
            get { return _companylist; }
            set { if (Equals(_companylist, value)) return; _companylist = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The user whose company is chosen; the login and profile pages pass it.
        /// </summary>
        public User UserDetails { get; set; }

        /// <summary>
        /// Set by GetSelectedCompany when a tapped company ends up selected, and replaced by the
        /// full server record in DashboardNavigation before navigating on.
        /// </summary>
        public Company? SelectedCompany
        {
            get => _selectedCompany;
            set
            {
                if (Equals(_selectedCompany, value))
                {
                    return;
                }

                _selectedCompany = value;
                RaisePropertyChanged();
            }
        }        

        /// <summary>
        /// Companies grouped by the first character of their name, built by GetLetterGroup;
        /// GetCompanyByLocation later strips nearby companies out of these groups and drops any
        /// group left empty.
        /// </summary>
        public List<GroupCompany> GroupLetters
        {
            get => _groupLetters;
            set
            {
                if (Equals(_groupLetters, value))
                {
                    return;
                }

                _groupLetters = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// One group per distinct state name, each holding every company that lists that state, so
        /// a company with several states appears in several groups.
        /// </summary>
        public List<GroupCompany> GroupState
        {
            get => _groupState;
            set
            {
                if (Equals(_groupState, value))
                {
                    return;
                }

                _groupState = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The nearby companies split into first-letter groups; this is what the company tab shows
        /// as its separate section.
        /// </summary>
        public List<GroupCompany> NearByLocationGroupLetters
        {
            get => _nearByLocationGroupLetters;
            set
            {
                if (Equals(_nearByLocationGroupLetters, value))
                {
                    return;
                }

                _nearByLocationGroupLetters = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Holds the single nearby group titled with the device's state; the state tab binds it and
        /// DisplayByState uses its title to hide the matching regular state group.
        /// </summary>
        public List<GroupCompany> NearByLocationGroupState
        {
            get => _nearByLocationGroupState;
            set
            {
                if (Equals(_nearByLocationGroupState, value))
                {
                    return;
                }

                _nearByLocationGroupState = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The separate section actually bound to the view, switched between the two nearby lists
        /// by DisplayByCompany and DisplayByState.
        /// </summary>
        public List<GroupCompany> NearByGroups
        {
            get => _nearByGroups;
            set
            {
                if (Equals(_nearByGroups, value))
                {
                    return;
                }

                _nearByGroups = value;
                RaisePropertyChanged();
            }

        }

        /// <summary>
        /// Property to share Is Next Visible
        /// </summary>
        public bool IsNextVisible
        {
            get
            {
                return this.isNextVisible;
            }

            set
            {
                if (this.isNextVisible == value)
                {
                    return;
                }

                this.isNextVisible = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Check mark colours for the two tabs; DisplayByCompany and DisplayByState always set them
        /// as a pair, one selected and one unselected.
        /// </summary>
        public Color StateCheckMarkColor
        {
            get
            {
                return this.stateCheckMarkColor;
            }

            set
            {
                if (Equals(this.stateCheckMarkColor, value))
                {
                    return;
                }

                this.stateCheckMarkColor = value;
                this.RaisePropertyChanged();
            }
        }

        public Color CompanyCheckMarkColor
        {
            get
            {
                return this.companyCheckMarkColor;
            }

            set
            {
                if (Equals(this.companyCheckMarkColor, value))
                {
                    return;
                }

                this.companyCheckMarkColor = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Company tab starts selected (see constructor) and the two tab flags are always flipped
        /// together so exactly one is true after a tab command.
        /// </summary>
        public bool IsCompanyTabSelected
        {
            get
            {
                return this.isCompanyTabSelected;
            }

            set
            {
                if (this.isCompanyTabSelected == value)
                {
                    return;
                }

                this.isCompanyTabSelected = value;
                this.RaisePropertyChanged();
            }
        }

        public bool IsStateTabSelected
        {
            get
            {
                return this.isStateTabSelected;
            }

            set
            {
                if (this.isStateTabSelected == value)
                {
                    return;
                }

                this.isStateTabSelected = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Besides being shown, the title is compared in NextClicked: "Change Company" marks the
        /// company-change flow on iOS.
        /// </summary>
        public string CompanyListpageTitle
        {
            get
            {
                return this.companyListpageTitle;
            }

            set
            {
                if (string.Equals(this.companyListpageTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.companyListpageTitle = value;
                this.RaisePropertyChanged();
            }
        }

        public CustomDelegateTimerCommand ViewCompanySelectCommand
        {
            get { return this.viewCompanySelectCommand; }
            set
            {
                if (Equals(this.viewCompanySelectCommand, value))
                {
                    return;
                }

                this.viewCompanySelectCommand = value;
                this.RaisePropertyChanged();
            }
        }

        public CustomDelegateTimerCommand ViewStateSelectCommand
        {
            get { return this.viewStateSelectCommand; }
            set
            {
                if (Equals(this.viewStateSelectCommand, value))
                {
                    return;
                }

                this.viewStateSelectCommand = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Runs NextClicked; its timer is reset in NextClicked's finally block once that call ends.
        /// </summary>
        public CustomDelegateTimerCommand CompanySelectCommand { get; }

        /// <summary>
        /// Receives the tapped company and passes it to GetSelectedCompany.
        /// </summary>
        public CustomDelegateTimerCommand<Company> SelectedCompanyCommand
        {
            get { return this.selectedCompanyCommand; }
            private set
            {
                if (Equals(this.selectedCompanyCommand, value))
                {
                    return;
                }

                this.selectedCompanyCommand = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// When true, OnShellNavigatingIn fetches a fresh company list and preselects the user's
        /// current company instead of relying on the passed-in list.
        /// </summary>
        public bool IsCompanyChange
        {
            get => isCompanyChange;
            set
            {
                if (isCompanyChange == value) return;
                isCompanyChange = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the value of the Groups property.
        /// </summary>
        /// <remarks>
        /// This property is of type List<GroupCompany> and can store a list of GroupCompany objects.
        /// </remarks>
        public List<GroupCompany> Groups
        {
            get => groups;
            set
            {
                if (Equals(groups, value))
                {
                    return;
                }

                groups = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show a separate group..
        /// </summary>
        /// <value>
        /// <c>true</c> if an IsSeparateLocationCompany separate group is shown; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// This property represents whether a separate group should be shown.
        /// Set this property to <c>true</c> to show a separate group; otherwise, set it to <c>false</c>.
        /// </remarks>
        public bool ShowSeparateGroup
        {
            // Set by CreateCompanyGroup (false without location) and by GetCompanyByLocation, and
            // read by DisplayByState to decide whether the nearby state is hidden from the regular
            // state groups.
            get => showSeparateGroup;
            set
            {
                if (showSeparateGroup == value)
                {
                    return;
                }

                showSeparateGroup = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Every command gets a can-execute that always returns true, so enabling Next is handled
        /// through IsNextVisible rather than through command state.
        /// </summary>
        public CompanyListPageViewModel(
            IPowerSnapApiServices services,
            IAppSettings appSettings)
            : base(services, appSettings)
        {
            IsCompanyTabSelected = true;
            IsStateTabSelected = false;
            this.CompanySelectCommand = new CustomDelegateTimerCommand(this.NextClicked, () => true);
            this.ViewCompanySelectCommand = new CustomDelegateTimerCommand(this.DisplayByCompany, () => true);
            this.ViewStateSelectCommand = new CustomDelegateTimerCommand(this.DisplayByState, () => true);
            this.SelectedCompanyCommand = new CustomDelegateTimerCommand<Company>(this.GetSelectedCompany, item => true);
            CompanyListpageTitle = "Welcome to PowerSnap!";
        }
        #endregion

        #region public methods
        /// <summary>
        /// Runs on every shell navigation into the page. Location permission is only queried when
        /// GPS is available and the cached permission is not the string form of Denied; otherwise
        /// locationPermission keeps its default value, which is not Granted, so the page builds its
        /// groups without the nearby section. All work sits in one try, so any failure, including
        /// one thrown while grouping, ends in HandleUIError with the Exit action.
        /// </summary>
        protected override async Task OnShellNavigatingIn(string sender, ShellNavigatingEventArgs args)
        {
            await base.OnShellNavigatingIn(sender, args);
            var locationPermissionValue = "";

            try
            {
                PermissionStatus locationPermission = default;
                // The freshly read status is written back to storage so a later denial is
                // remembered and the check above skips asking again.
                if (PowerSnap.Platforms.LocationPermission.IsGpsAvailable())
                {
                    if (_services.AppCache.State.LocationPermission != PermissionStatus.Denied.ToString())
                    {
                        locationPermission = await PermissionHelper.GetLocationPermissionStatus();
                        locationPermissionValue = locationPermission.ToString();
                        await AppStorageHelper.SaveLocationPermission(_services, locationPermissionValue);
                    }
                }
                AppSpinner.ShowLoading(false);

                if (IsCompanyChange)
                {
                    CompanyListpageTitle = "Change Company";
                    // Must finish before CreateCompanyGroup below, because the grouping reads
                    // CompanyList as set by this call.
                    await NavigateCompanyList();
                }
                else
                {
                    CompanyListpageTitle = "Welcome to PowerSnap!";
                }
              
                // Clears the company logo resource so no previous company's image shows while no
                // company is chosen; DashboardNavigation sets it again after a choice.
                Microsoft.Maui.Controls.Application.Current.Resources["CompanyImage"] = "";
               
                AppLogger.SetScreenAndClassName("Company List Screen", CompanyListpageTitle);
                // Grouping and selection run on the main thread because they assign bound
                // properties the view redraws from.
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await this.CreateCompanyGroup(locationPermission);
                    if (IsCompanyChange || !string.IsNullOrEmpty(_services.AppCache.State.UserInfo.CompanyCode))
                    {
                        //Added to change the company in the list page when upgrading the app version
                        await Task.Delay(TimeSpan.FromMilliseconds(100));
                        // Preselects the cached user's current company by GUID; the Guid.Empty
                        // guard stops a company without a GUID matching a user who has none. If no
                        // company matches, nothing is selected and Next stays hidden.
                        SelectedCompany = CompanyList?.Find(x => x.CompanyGUID != Guid.Empty && x.CompanyGUID == _services.AppCache.State.UserInfo?.CompanyGUID);
                        if (SelectedCompany !=null)
                        {
                            SelectedCompany.IsCompanySelected = true;
                            IsNextVisible = true;
                        }
                    }
                    else if (DeviceInfo.Platform == DevicePlatform.iOS )
                    {
                        //this extra line of code was added to fix the first time unresponsive issue on the iPhone devices.
                        IsNextVisible = true;
                        IsNextVisible = false;
                    }

                    // Only overwrites the marker when one is already set, so an empty value stays
                    // empty.
                    if (!string.IsNullOrEmpty(_services.AppCache.State.IsNavigatedFrom))
                    {
                        _services.AppCache.State.IsNavigatedFrom = "CompanyListPage";
                        await _services.AppCache.Save();
                    }
                });
                AppSpinner.HideLoading();
            }
            catch (Exception exception)
            {
                HandleUIError(exception, true, ViewModelError.ErrorAction.Exit);
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Fetches the company list and takes one of three paths. An error message containing
        /// "AppVersionError" together with a true second tuple item shows the version mismatch
        /// alert and leaves CompanyList unchanged. A status of Ok stores the commission and email
        /// template data first, then assigns CompanyList. Any other result queues the message as an
        /// AppExit error and processes the error queue.
        /// </summary>
        private async Task NavigateCompanyList()
        {
            var compList = await _services.CompanyService.GetCompanyList();

            if (!string.IsNullOrEmpty(compList.ErrorMessage) && compList.ErrorMessage.Contains("AppVersionError") && compList.Data.Item2)
            {
                AppSpinner.HideLoading();
                await ShowAppVersionMismatchAlert();
            }
            else if (compList.Status == ServiceStatus.Ok)
            {
                List<Commision> commisions = compList.Data.Item1.AppInfo.Commision;
                List<EmailTemplate> emailTemplate = compList.Data.Item1.AppInfo.EmailTemplate;

                await AppStorageHelper.SaveCommissionsEmailTemplateData(_services, commisions, emailTemplate);
                CompanyList = compList.Data.Item1.CompanyList;
            }
            else
            {
                AppErrorService.AddError(compList.ErrorMessage, ViewModelError.ErrorAction.None, ViewModelError.ErrorSeverity.AppExit);
                await AppErrorService.ProcessErrors();
            }

        }

        /// <summary>
        /// Keeps at most one company marked selected. The currently marked one is found, or a fresh
        /// Company stands in so no null check is needed. Tapping X with nothing marked toggles X on
        /// and sets SelectedCompany to X. Tapping X while Y is marked turns X on and Y off. Tapping
        /// the already marked company leaves everything unchanged, so a tap never clears the
        /// selection. Next is shown whenever any company remains marked; errors are only logged.
        /// </summary>
        private Task GetSelectedCompany(Company company)
        {
            try
            {
                var selectedCompanies = CompanyList.Find(x => x.IsCompanySelected);
                if (selectedCompanies == null)
                {
                    selectedCompanies = new Company();
                }

                if (selectedCompanies.CompanyGUID != company.CompanyGUID)
                {
                    company.IsCompanySelected = !company.IsCompanySelected;
                    selectedCompanies.IsCompanySelected = false;
                }

                if (company.IsCompanySelected)
                {
                    this.SelectedCompany = company;
                }

                // Recomputed from the list rather than from the tapped company, so the button
                // follows whatever is marked after the toggles above.
                IsNextVisible = CompanyList.Exists(x => x.IsCompanySelected);
            }
            catch (Exception ex)
            {
                AppLogger.LogException(ex);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Second step of first-time registration, called by NextClicked after the profile was
        /// created. It fetches the full user for the selected company using the new UserId and
        /// UserCode, keeps the UserId from the create response, marks the profile as uploaded and
        /// saves it, then opens the dashboard. A version error shows the mismatch alert; a failed
        /// fetch, a missing UserCode or a failed save reports through HandleUIError and returns
        /// without navigating.
        /// </summary>
        private async Task HandleResponse(ServiceResponse<UserReqBody> responseProfile)
        {
            AppLogger.SetUserId(responseProfile.Data?.UserInfo?.UserId);
            var responseGet = await _services.UserService.GetUserAsync(App.DeviceDensity, App.DeviceType, SelectedCompany.CompanyGUID, SelectedCompany.CompanyCode, responseProfile.Data.UserInfo.UserId, responseProfile.Data.UserInfo.UserCode);
            if (!string.IsNullOrEmpty(responseGet.ErrorMessage) && responseGet.ErrorMessage.Contains("AppVersionError") && responseGet.Data.Item2)
            {
                await ShowAppVersionMismatchAlert();
                return;
            }
            if (responseGet.IsOK() is false || responseGet.Data.Item1?.UserInfo?.UserCode == null)
            {
                HandleUIError(new Exception("Problem in getting user information"), true, ViewModelError.ErrorAction.Exit);
                return;
            }

            responseGet.Data.Item1.UserInfo.UserId = responseProfile.Data.UserInfo.UserId;
            // Setting this flag is what sends later visits to NextClicked down its update branch
            // instead of creating the profile again.
            responseGet.Data.Item1.UserInfo.IsProfileDataUploaded = true;
            var saved = await AppStorageHelper.SetUserInfo(_services, responseGet.Data.Item1.UserInfo);
            if (!saved)
            {
                HandleUIError(new Exception("Problem in saving user information"), true, ViewModelError.ErrorAction.Exit);
                return;
            }
            await DashboardNavigation();
        }

        /// <summary>
        /// Handles Next for the selected company. Without an uploaded profile it creates the user,
        /// registers the device under the returned UserId and hands over to HandleResponse.
        /// Otherwise it works from the cached user: device registration first, then a profile
        /// update for the new company, then the cache is pointed at that company and the dashboard
        /// opens. Each failed service call queues an AppExit error or calls HandleUIError and
        /// returns early; the finally block always resets the command timer.
        /// </summary>
        private async Task NextClicked()
        {
            try
            {
                AppSpinner.ShowLoading(false);
                ServiceStatus status;
                // check whether the profile data is already uploaded
                if (!_services.AppCache.State.UserInfo.IsProfileDataUploaded)
                {
                    UserDetails.CompanyCode = this.SelectedCompany.CompanyCode;
                    UserDetails.CompanyGUID = this.SelectedCompany.CompanyGUID;
                    var responseProfile = await _services.UserService.CreateUserAsync(App.DeviceDensity, App.DeviceType, UserDetails);

                    // A successful status alone is not enough; without a UserId there is nothing
                    // to register the device against or to fetch later.
                    if (!responseProfile.IsOK() || responseProfile.Data?.UserInfo?.UserId == null)
                    {
                        HandleUIError(new Exception("Some error occurred during save/create profile"), true, ViewModelError.ErrorAction.Exit);
                        return;
                    }

                    var responseDevice = await _services.UserService.SaveDeviceId(App.DeviceType, App.DeviceDensity, GetDeviceId(), responseProfile.Data?.UserInfo?.UserId);
                    status = responseDevice.Status;
                    if (!status.Equals(ServiceStatus.Ok))
                    {
                        AppErrorService.AddError(responseDevice.ErrorMessage, ViewModelError.ErrorAction.None, ViewModelError.ErrorSeverity.AppExit);
                        await AppErrorService.ProcessErrors();
                        return;
                    }
                    // HandleResponse returns normally even after reporting its own error, so the
                    // logging and spinner hiding below still run in that case.
                    await this.HandleResponse(responseProfile);
                }
                else
                {
                    UserDetails = _services.AppCache.State.UserInfo;
                    UserDetails.CompanyCode = this.SelectedCompany.CompanyCode;
                    UserDetails.CompanyGUID = this.SelectedCompany.CompanyGUID;
                    // The request goes out on a shallow copy so the picture and commission edits
                    // below do not touch UserDetails or the cached user object.
                    User userObj = UserDetails.ShallowCopy();
                    //To avoid image deletion on company change, Pic Urls are set to null.
                    userObj.ProfilePicUrl = null;
                    userObj.IsPictureDeleted = "N";
                    userObj.CompanyLogoPicUrl = null;
                    userObj.IsCompanyLogoDeleted = "N";

                    var responseDevice = await _services.UserService.SaveDeviceId(App.DeviceType, App.DeviceDensity, GetDeviceId(), UserDetails.UserId);
                    status = responseDevice.Status;

                    if (!status.Equals(ServiceStatus.Ok))
                    {
                        AppErrorService.AddError(responseDevice.ErrorMessage, ViewModelError.ErrorAction.None, ViewModelError.ErrorSeverity.AppExit);
                        await AppErrorService.ProcessErrors();
                        return;
                    }
                    // The commission values pass through RemoveSymbol before the update request,
                    // each with the same false argument.
                    userObj.BuyerCommissionValue = Renvetor.ElneLia.Mobile.Core.Helpers.CalculatorDataParser.RemoveSymbol(userObj.BuyerCommissionValue, false);
                    userObj.SellersCommissionValue = Renvetor.ElneLia.Mobile.Core.Helpers.CalculatorDataParser.RemoveSymbol(userObj.SellersCommissionValue, false);
                    userObj.OtherCommissionValue = Renvetor.ElneLia.Mobile.Core.Helpers.CalculatorDataParser.RemoveSymbol(userObj.OtherCommissionValue, false);
                    userObj.TotalCommisionValue = Renvetor.ElneLia.Mobile.Core.Helpers.CalculatorDataParser.RemoveSymbol(userObj.TotalCommisionValue, false);
                    var responseProfile = await _services.UserService.CreateUserAsync(App.DeviceDensity, App.DeviceType, userObj);
                    
                    if (responseProfile.Status == ServiceStatus.Error)
                    {
                        AppErrorService.AddError(responseProfile.ErrorMessage, ViewModelError.ErrorAction.None, ViewModelError.ErrorSeverity.AppExit);
                        await AppErrorService.ProcessErrors();
                        return;
                    }
                    // The cache is updated only after the server accepted the change, so a failed
                    // update leaves the cached company as it was.
                    _services.AppCache.State.UserInfo.CompanyCode = this.SelectedCompany.CompanyCode;
                    _services.AppCache.State.UserInfo.CompanyGUID = this.SelectedCompany.CompanyGUID;

                    await DashboardNavigation();

                    // Only the company-change flow on iOS sends this message, with the fixed
                    // payload "60" and the token "SetiOSButtonPosition".
                    if (DeviceInfo.Platform == DevicePlatform.iOS && CompanyListpageTitle == "Change Company")
                    {
                        WeakReferenceMessenger.Default.Send("60", "SetiOSButtonPosition");
                    }
                }
                AppLogger.SetScreenAndClassName("Company Changed ", SelectedCompany.CompanyName);
                AppSpinner.HideLoading();
                await AppErrorService.ProcessErrors();
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ViewModelError.ErrorAction.Exit);
            }
            finally
            {
                CompanySelectCommand.ResetTimer();
            }

        }

        /// <summary>
        /// Loads the selected company's details and opens the dashboard. If the cache lacks a
        /// UserId or company code, the user is fetched first and its id, company code and GUID are
        /// written to the cache and saved, because the details request below reads them from the
        /// cache. On an Ok response the company record replaces SelectedCompany and its logo,
        /// colour scheme, states, calculators, documents, feature value and session expiry are
        /// stored before navigating; any other status queues an AppExit error.
        /// </summary>
        private async Task DashboardNavigation()
        {
            var userId = _services.AppCache.State.UserInfo.UserId;
            var userCode = _services.AppCache.State.UserInfo.UserCode;
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(_services.AppCache.State.UserInfo.CompanyCode))
            {
                // save info in cache
                var responseGet = await _services.UserService.GetUserAsync(App.DeviceDensity, App.DeviceType, _services.AppCache.State.UserInfo.CompanyGUID, _services.AppCache.State.UserInfo.CompanyCode, _services.AppCache.State.UserInfo.UserId, _services.AppCache.State.UserInfo.UserCode);
                if (responseGet.IsOK() is false || responseGet.Data.Item1?.UserInfo == null)
                {
                    AppErrorService.AddError(responseGet.ErrorMessage ?? "Problem in getting user information", ViewModelError.ErrorAction.None, ViewModelError.ErrorSeverity.AppExit);
                    await AppErrorService.ProcessErrors();
                    return;
                }
                _services.AppCache.State.UserInfo.UserId = responseGet.Data.Item1.UserInfo.UserId;
                _services.AppCache.State.UserInfo.CompanyCode = responseGet.Data.Item1.UserInfo.CompanyCode;
                _services.AppCache.State.UserInfo.CompanyGUID = responseGet.Data.Item1.UserInfo.CompanyGUID;

                await _services.AppCache.Save();
            }
            // Re-read after the block above, which may have just filled these values.
            userId = _services.AppCache.State.UserInfo.UserId;
            userCode = _services.AppCache.State.UserInfo.UserCode;
            var response = await _services.CompanyService.GetCompanyDetails(SelectedCompany.CompanyGUID, SelectedCompany.CompanyCode, App.DeviceType, App.DeviceDensity, userCode, userId, "Y");

            if (response.Status == ServiceStatus.Ok)
            {
                SelectedCompany = response.Data;
                ThreadingHelpers.InvokeOnMainThread(()=>
                {
                    Microsoft.Maui.Controls.Application.Current.Resources["CompanyImage"] = SelectedCompany.CompanyLogoUrlWhite;
                    // Falls back to the "Blue" scheme when the company has none.
                    AppColorSchemeHelper.SetColorScheme(SelectedCompany.ColorScheme??"Blue");
                });
                await AppStorageHelper.SaveCompanyDetails(_services, response.Data.States);

                await AppStorageHelper.SaveCompanyInfo(_services, response.Data?.Calculators, response.Data?.DocList);
                // Re-saves the filter values already in the cache; a null shared-with-me flag is
                // stored as false.
                await AppStorageHelper.SaveSelectedFiltervalue(_services,
                    _services.AppCache.State.SelectedFilesValue,
                    _services.AppCache.State.SelectedDatesValue,
                    _services.AppCache.State.IsSharedWithMeSelected??false);
                AppStorageHelper.SaveCompanyFeature(_services, response.Data.CompanyFeature??0);
                App.UserAuthenticatedExpiryInMinutes = response.Data.UserAuthenticatedExpiryInMinutes;

                // SelectedCompany already holds the server record here, so the company code passed
                // on comes from the details response.
                var navigationParameter = new Dictionary<string, object>
                {
                    { "CompanyCode", SelectedCompany.CompanyCode },
                    { "CompanyGUID", CompanyGuid },
                    { "CompanyDetails", response.Data },
                    { "DashBoardViewIsVisible", false },
                    { "ResetTabs",true},
                    { "IsFirstSplash",true}
                };
                //This is required to navigate from the root page [to fix the duplicate pages being shown on iPhone.]
                await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
                {
                    await AppNavigationService.NavigateToAsync("//roottab/dashboard/dashboardpage", navigationParameter, true);
                });

            }
            else
            {
                AppErrorService.AddError(response.ErrorMessage, ViewModelError.ErrorAction.None, ViewModelError.ErrorSeverity.AppExit);
                await AppErrorService.ProcessErrors();
            }
        }

        /// <summary>
        /// Shows the company tab: sets the check marks and tab flags, binds the nearby letter
        /// groups as the separate section and the letter groups as the main list. The short delay
        /// after showing the spinner gives it time to appear before the list is rebound.
        /// </summary>
        private async Task DisplayByCompany()
        {
            try
            {
                AppSpinner.ShowLoading(false);
                await Task.Delay(200);

                CompanyCheckMarkColor = AppColorSchemeHelper.CheckMarkSelectedColor;
                StateCheckMarkColor = AppColorSchemeHelper.CheckMarkUnSelectedColor;
                IsCompanyTabSelected = true;
                IsStateTabSelected = false;
                NearByGroups = NearByLocationGroupLetters;
                // Assigning a new empty list first makes the next assignment a real change, so
                // PropertyChanged still fires and the view rebinds even when Groups already holds
                // GroupLetters.
                Groups = new List<GroupCompany>();
                Groups = GroupLetters;
                if (Groups != null && Groups.Count != 0)
                {
                    int itemcount = 0;
                    // AutomationId is renumbered from 0 on every tab switch, overwriting whatever
                    // the state tab assigned to any shared group.
                    foreach (var company in Groups)
                    {
                        company.AutomationId = itemcount.ToString();
                        itemcount += 1;
                    }
                }
                AppSpinner.HideLoading();
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ViewModelError.ErrorAction.Exit);
            }
        }

        /// <summary>
        /// Shows the state tab. When a separate nearby group is shown and not empty, the regular
        /// state group with the same title is left out so that state is not listed twice. For
        /// example, state groups titled A, B and C with a nearby group titled B give Groups of A
        /// and C, numbered 0 and 1.
        /// </summary>
        private async Task DisplayByState()
        {
            try
            {
                AppSpinner.ShowLoading(false);
                await Task.Delay(200);

                CompanyCheckMarkColor = AppColorSchemeHelper.CheckMarkUnSelectedColor;
                StateCheckMarkColor = AppColorSchemeHelper.CheckMarkSelectedColor;
                IsCompanyTabSelected = false;
                IsStateTabSelected = true;
                NearByGroups = NearByLocationGroupState;
                Groups = new List<GroupCompany>();
                Groups = ShowSeparateGroup && NearByGroups != null && NearByGroups.Count > 0 ?
                    GroupState.Where(x => !NearByLocationGroupState.Exists(y => y.Title == x.Title)).ToList() : GroupState;
                if (Groups != null && Groups.Count != 0)
                {
                    int itemcount = 0;
                    foreach (var company in Groups)
                    {
                        company.AutomationId = itemcount.ToString();
                        itemcount += 1;
                    }
                }
                AppSpinner.HideLoading();
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ViewModelError.ErrorAction.Exit);
            }
        }

        /// <summary>
        /// Builds GroupLetters from the first character of each company name: sorted, then
        /// de-duplicated, one group per character with its companies sorted by name. For Beta,
        /// Alpha and Bravo the result is A with Alpha, and B with Beta and Bravo. Every CompanyName
        /// must be non-empty, since Substring(0, 1) throws on an empty string. An empty or null
        /// list leaves GroupLetters unchanged.
        /// </summary>
        private void GetLetterGroup()
        {
            if (CompanyList != null && CompanyList.Count > 0)
            {
                var distinctFirstLetters = CompanyList.Select(x => x.CompanyName.Substring(0, 1)).OrderBy(x => x).Distinct();
                var grp = new List<GroupCompany>();
                foreach (var letter in distinctFirstLetters)
                {
                    grp.Add(new GroupCompany(letter, letter, CompanyList.Where(x => x.CompanyName.StartsWith(letter, StringComparison.InvariantCulture)).OrderBy(x => x.CompanyName).ToList()));
                }

                GroupLetters = grp;
            }
        }

        /// <summary>
        /// Builds GroupState with one group per distinct state name, sorted, titled with the name
        /// and keyed by its first character, each holding the companies that list that state,
        /// sorted by name. For X with states A and B and Y with state B, the groups are A with X,
        /// and B with X and Y. Groups are then numbered 0, 1 and so on through AutomationId.
        /// </summary>
        private void GetStateGroup()
        {
            if (CompanyList == null || CompanyList.Count <= 0)
            {
                return;
            }

            var distinctState = new List<string>();
            // Every company's States must be non-null, since ForEach is called on it directly.
            CompanyList.ForEach(company =>
            {
                company.States.ForEach(state =>
                {
                    distinctState.Add(state.StateName);
                });
            });
            distinctState = distinctState.Distinct().OrderBy(x => x).ToList();
            var grp = new List<GroupCompany>();
            distinctState.ForEach(state =>
            {
                grp.Add(new GroupCompany(state, state.Substring(0, 1),
                CompanyList.Where(x =>
                {
                    foreach (var stateobj in x.States)
                    {
                        if (stateobj.StateName == state)
                        {
                            return true;
                        }
                    }
                    return false;
                }).OrderBy(x => x.CompanyName).ToList()));
            });
            GroupState = grp;
            if (GroupState.Count > 0)
            {
                var count = 0;
                GroupState.ForEach(item =>
                {
                    item.AutomationId = count.ToString();
                    count += 1;
                });
            }
        }

        /// <summary>
        /// Both groupings are built before the location step because GetCompanyByLocation strips
        /// nearby companies from GroupLetters and DisplayByState filters GroupState. Without
        /// granted permission there is no separate section and the company tab is shown directly.
        /// </summary>
        private async Task CreateCompanyGroup(PermissionStatus locationPermission)
        {
            this.GetLetterGroup();
            this.GetStateGroup();

            if (locationPermission == PermissionStatus.Granted)
            {
                await GetCompanyByLocation();
            }
            else
            {
                ShowSeparateGroup = false;

                await this.DisplayByCompany();
            }
        }
        // Added to get the company by Location
        private async Task GetCompanyByLocation()
        {
            try
            {
                Location location = await PermissionHelper.GetLocation();
                var placemark = await PermissionHelper.GetLocationDetails(location.Latitude, location.Longitude);
                var realplacemark = placemark;

                if (CompanyList != null && CompanyList.Count > 0)
                {
                    // Reassigning CompanyList raises PropertyChanged and replaces the list that
                    // GetLetterGroup and GetStateGroup read, though both groupings were already
                    // built from the earlier list.
                    CompanyList = CompanyList.OrderBy(x => x.CompanyName).Distinct().ToList();
                    var nearbyCompanyList = new List<Company>();
                    CompanyList.ForEach(stateObj =>
                    {
                        var nearbyCompany = stateObj;
                        stateObj.States.ForEach(state =>
                        {
                            if (state.StateName == placemark || state.StateCode == placemark)
                            {
                                realplacemark = state.StateName;
                                nearbyCompanyList.Add(nearbyCompany);
                            }
                        });
                    });

                    var nearbygrps = new List<GroupCompany>
                    {
                        // Add Your location title
                        new GroupCompany(realplacemark,realplacemark, nearbyCompanyList)
                    };

                    // Same letter split as GetLetterGroup, applied to the companies inside the
                    // single nearby group.
                    NearByLocationGroupLetters = nearbygrps
                        .Select(nearByGroup => new
                        {
                            nearByGroup,
                            distinctLetters = nearByGroup.Companies
                                .Select(x => x.CompanyName.Substring(0, 1))
                                .OrderBy(x => x)
                                .Distinct()
                        })
                        .SelectMany(a => a.distinctLetters, (a, letter)
                            => new GroupCompany(letter, letter, a.nearByGroup.Companies
                            .Where(x => x.CompanyName.StartsWith(letter, StringComparison.InvariantCulture))
                            .OrderBy(x => x.CompanyName).ToList()))
                        .ToList();

                    // Removes each nearby company from any letter group containing it. For a
                    // letter group A holding Alpha and Acme, with Acme nearby, A keeps only Alpha.
                    // GroupState is not stripped this way; DisplayByState hides the whole matching
                    // state group instead.
                    NearByLocationGroupLetters.ForEach(x => x.Companies.ForEach(company =>
                    {
                        GroupLetters.ForEach(y =>
                        {
                            if (y.Companies.Contains(company))
                            {
                                var nearbyCompanies = y.Companies.Intersect(x.Companies).ToList();
                                y.Companies = y.Companies.Except(nearbyCompanies).ToList();
                            }
                        });
                    }));

                    NearByGroups = NearByLocationGroupLetters.OrderBy(g => g.Title).ToList();

                    NearByLocationGroupState = new List<GroupCompany> { };
                    NearByLocationGroupState = nearbygrps;

                    // Letter groups whose only members were nearby companies are dropped so no
                    // empty headers show.
                    GroupLetters.RemoveAll(x => x.Companies.Count == 0);

                    await this.DisplayByCompany();
                    // NearByLocationGroupState always holds exactly one group here, so this is
                    // true exactly when at least one nearby company was found. It is set after
                    // DisplayByCompany, which does not read it; DisplayByState does.
                    ShowSeparateGroup = NearByLocationGroupLetters.Count > 0 && NearByLocationGroupState.Count > 0 ? true : false;
                }
            }
            catch (Exception ex)
            {
                HandleUIError(ex, true, ViewModelError.ErrorAction.Exit);
            }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Backing fields for the properties above; each setter raises PropertyChanged only when
        /// the value changes (reference equality for the lists and commands).
        /// </summary>
        private Company? _selectedCompany;
        private List<Company>? _companylist;
        private List<GroupCompany>? _groupLetters;
        private List<GroupCompany>? _groupState;
        private List<GroupCompany>? _nearByLocationGroupLetters;
        private List<GroupCompany>? _nearByLocationGroupState;
        private List<GroupCompany>? _nearByGroups;
        private bool isNextVisible;
        private Color stateCheckMarkColor;
        private Color companyCheckMarkColor;
        private bool isCompanyTabSelected;
        private bool isStateTabSelected;
        private string companyListpageTitle;
        private CustomDelegateTimerCommand viewCompanySelectCommand;
        private CustomDelegateTimerCommand viewStateSelectCommand;
        private CustomDelegateTimerCommand<Company> selectedCompanyCommand;
        private bool isCompanyChange;
        /// <summary>
        /// Main list bound to the view; DisplayByCompany and DisplayByState replace it on each tab
        /// switch.
        /// </summary>
        private List<GroupCompany> groups;
        /// <summary>
        /// Stays false until GetCompanyByLocation finds nearby companies.
        /// </summary>
        private bool showSeparateGroup;

        #endregion
    }
}
