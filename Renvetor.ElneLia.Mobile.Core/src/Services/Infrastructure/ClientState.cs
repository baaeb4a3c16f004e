/*
 * One mutable object holding the mobile client's session and UI state: user and company data,
 * calculator results and errors, saved quotes, filter selections, tooltip and visit flags with
 * their dates, device tokens and chat messages. Services reach it through
 * IAppCacheService<ClientState> (see ServiceBase), so a change made by one service can be seen by
 * any other reading the same cache. Only StartOrderSubmittedDatetime and Member have initial
 * values; every other reference and collection starts null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.Encodings.Web;
using System.Text.Json.Serialization;
using Renvetor.ELLETEC.Core.Common.Json;
using Renvetor.ELLETEC.Core.Interface;
using Renvetor.ELLETEC.Core.Model;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Infrastructure
{
    public class ClientState : IClientState
    {
        /// <summary>
        /// Computed rather than stored, so it returns false on every read and cannot be set,
        /// whatever AuthInfo or UserAuthenticatedDate hold.
        /// </summary>
        public bool IsAuthenticated => false;
        public bool IsSystemPopUpNotDisplayed { get; set; }


        public List<Commision> CompanyCommision { get; set; }

        public List<EmailTemplate> CompanyEmailTemplate { get; set; }
        public List<Calculator> CompanyCalculators { get; set; }
        public List<DocInfo> CompanyDocList { get; set; }
        public CalculatorOutput CalculatorOutputResponse { get; set; }
        /// <summary>
        /// Nothing in this class clears this error when CalculatorOutputResponse is set, or the
        /// reverse, so both can be set at once.
        /// </summary>
        public ResponseInfo<Error> CalculatorOutputErrorResponse { get; set; }

        public User UserInfo { get; set; }

        public bool IsAppCMigrationCompleted { get; set; }
        public List<Quotes> QuoteList { get; set; }

        public CompanyFeature CompanyFeature { get; set; }

        public List<string> SelectedStatusValues { get; set; }
        public string SelectedFilesValue { get; set; }
        public string SelectedDatesValue { get; set; }

        public string SelectedTeamMateFilesValue { get; set; }
        public string SelectedTeamMateDatesValue { get; set; }

        public bool IsEmailChanged { get; set; }
        public bool IsPhoneChanged { get; set; }

        public bool IsEmailAuthenticated { get; set; }
        public bool IsPhoneAuthenticated { get; set; }

        public AuthInfo AuthInfo { get; set; }

        public bool BiometricSkipped { get; set; }

        public TenantDetails CurrentTenantDetails { get; set; }

        public bool ProfilePageBiometricViewEnabled { get; set; }
        public string AndroidNotificationRegId { get; set; }
        public string IosDeviceToken { get; set; }
        public string OldPhoneNo { get; set; }
        public bool MoreTooltipGotItClicked { get; set; }

        public bool IsNotificationSettingVisited { get; set; }
        public bool IsFilesTabVisited { get; set; }
        /// <summary>
        /// Like the other DateTime members here, this is a value type, so until assigned it reads
        /// as DateTime.MinValue and never as null.
        /// </summary>
        public DateTime NotificationSettingVisitedDate { get; set; }

        public DateTime FileTabVisitedDate { get; set; }
        public string LocationPermission { get; set; }

        public ToolTipModel FileToolTipModel { get; set; }

        public ToolTipModel StartOrderToolTipModel { get; set; }
        public ToolTipModel MoreMenuToolTipModel { get; set; }

        public bool IsStartOrderVisited { get; set; }
        public DateTime StartOrderVisitedDate { get; set; }
        /// <summary>
        /// Unlike the other lists here, this one starts empty, so entries can be added without a
        /// null check.
        /// </summary>
        public List<DateTime> StartOrderSubmittedDatetime { get; set; } = new List<DateTime>();

        /// <summary>
        /// ObservableCollection raises CollectionChanged on add and remove, but replacing the whole
        /// instance through this setter raises no such event.
        /// </summary>
        public ObservableCollection<BotMessageModel> BotMessages { get; set; }


        public string SelectedCompanyName { get; set; }

        public AppRatingModel AppRatingModel { get; set; }

        public AppRatingConfigDetails AppRatingConfigDetails { get; set; }

        public bool IsAppRatingClicked { get; set; }

        public DateTime AppRatingSaveDateTime { get; set; }

        public string MelissaToken { get; set; }

        public DateTime MelissaTokenRequestDateTime { get; set; }

        public List<State> StatesList { get; set; }

        public bool MessageNotificationDefaultSettingsSaved { get; set; }

        /// <summary>
        /// Nullable, so an unset value (null) stays distinct from an explicit false.
        /// </summary>
        public bool? IsSharedWithMeSelected { get; set; }
        public bool IsPhoneNumberAuthorized { get; set; }
        public string IsNavigatedFrom { get; set; }

        /// <summary>
        /// The file page a notification asked to open, while it waits for the dashboard.
        /// </summary>
        public string FilePageIndicator { get; set; }
        public string LoginPhoneNumber  { get; set; }
        public string LoginEmail { get; set; }

        public DateTime UserAuthenticatedDate { get; set; }

        public string FloatingButtonPosition { get; set; }

        /// <summary>
        /// Starts null, so it must be created before entries go in; Add with an existing key
        /// throws, while the indexer overwrites.
        /// </summary>
        public Dictionary<int, DateTime> DynamicPopupDateTime { get; set; }

        /// <summary>
        /// System.Text.Json cannot build an interface-typed property by itself, so
        /// ConcreteConverter&lt;User&gt; handles this one; it starts as a new User instead of null.
        /// </summary>
        [JsonConverter(typeof(ConcreteConverter<User>))]
        public IMember Member { get; set; } = new User();
    }
}
