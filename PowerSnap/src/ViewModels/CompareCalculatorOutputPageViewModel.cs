/*
 * Backs a page that shows comparison results passed in through navigation query parameters.
 * ApplyQueryAttributes takes the company details and the list of comparison headers from the
 * query, then empties the query and tags the logger with the screen and company name. Tapping a
 * sub-header flips its expanded flag, and the back command returns to the previous page.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using MoreLinq.Extensions;
using PowerSnap.Services;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Models.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PowerSnap.ViewModels
{
    public class CompareCalculatorOutputPageViewModel : ViewModelBase, IQueryAttributable
    {
        #region Properties
        private ObservableCollection<CompareModel> listOfCompareHeader;
        public CustomDelegateTimerCommand GoBackCommandNavigation { get; }
        public ObservableCollection<CompareModel> ListOfCompareHeader
        {
            get { return listOfCompareHeader; }
            set
            {
                // Assigning the same collection again raises no change notification, so bindings
                // are not refreshed for nothing.
                if (Equals(listOfCompareHeader, value))
                    return;
                listOfCompareHeader = value;
                RaisePropertyChanged(nameof(ListOfCompareHeader));
            }
        }
        public ICommand SubHeaderTappedCommand { get; }
        #endregion

        #region Constructor   
        public CompareCalculatorOutputPageViewModel(IPowerSnapApiServices services, IAppSettings appSettings) : base(services, appSettings)
        {
            // The can-execute check always returns true, so the command is never disabled.
            SubHeaderTappedCommand = new Command<SubHeaderMapping>(SubHeaderTapped, (item) => true);
            GoBackCommandNavigation = new CustomDelegateTimerCommand(async () => { await GoBackAction(); }, () => { return true; });
        }
        private void SubHeaderTapped(SubHeaderMapping sender)
        {
            if (sender == null)
            {
                return;
            }
            // Only the tapped item's own flag changes; the header list itself is not replaced.
            sender.IsSubHeadingExpanded = !sender.IsSubHeadingExpanded;

        }
        internal async Task GoBackAction()
        {
            // Runs the back navigation on the main thread, where page navigation has to happen.
            await ThreadingHelpers.InvokeOnMainThreadAsync(async () =>
            {
                await AppNavigationService.GoBackAsync(true);
                return;
            });
        }
        #endregion

        #region Public Methods
        public void ApplyQueryAttributes(
            IDictionary<string, object> query)
        {
            if (query != null && query.Count > 0)
            {
                // A non-empty query must hold both keys with these types, or the indexer or cast
                // throws.
                this.CompanyDetails = (Company)query["CompanyDetails"];
                ListOfCompareHeader = (ObservableCollection<CompareModel>)query["ListOfCompareHeader"];
                // Once emptied, a later call with the same dictionary skips this block and keeps
                // the values already set.
                query.Clear();
            }
            // Also runs when the query is empty, using CompanyDetails from an earlier call.
            AppLogger.SetScreenAndClassName("Compare Calculator Screen", this.CompanyDetails.CompanyName);
        }
        #endregion
    }
}
