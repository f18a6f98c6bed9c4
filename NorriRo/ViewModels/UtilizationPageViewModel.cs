/*
 * Filters claims to the primary member and young dependents, then turns them into chart series and
 * a detail list for the utilization page. InitializeData stores the members and takes the first
 * one as primary. It then keeps the matching claims, sorts them newest first, and runs
 * ProcessUtilization to fill both series and their axis maxima. The detail command reads
 * UtilizationDetails, which stays null until InitializeData has run.
 */
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using NorriRo.Interfaces;
using NorriRo.Models;
using NorriRo.Models.Helpers;

namespace NorriRo.ViewModels
{
    public class UtilizationPageViewModel : BaseViewModel
    {
        private List<InformixMemberDetail> _currentMemberDetail;
        private InformixMemberDetail _currentPrimaryDetail;
        private ObservableCollection<UtilizationDetails> _utilizationDetails;
        private ObservableCollection<CategoricalData> _utilizationSummary;
        private ObservableCollection<CategoricalData> _utilizationMOOP;
        private int _maxMoopValue;
        private int _maxUtilSumValue;
        private bool _isPopUpMoopOpen;
        private bool _isPopUpUtilSummaryOpen;

        public List<InformixMemberDetail> CurrentMemberDetail
        {
            get => _currentMemberDetail;
            set => SetProperty(ref _currentMemberDetail, value);
        }
        public InformixMemberDetail CurrentPrimaryDetail
        {
            get => _currentPrimaryDetail;
            set => SetProperty(ref _currentPrimaryDetail, value);
        }
        public ObservableCollection<UtilizationDetails> UtilizationDetails
        {
            get => _utilizationDetails;
            set => SetProperty(ref _utilizationDetails, value);
        }
        public ObservableCollection<CategoricalData> UtilizationSummary
        {
            get => _utilizationSummary;
            set => SetProperty(ref _utilizationSummary, value);
        }
        public ObservableCollection<CategoricalData> UtilizationMOOP
        {
            get => _utilizationMOOP;
            set => SetProperty(ref _utilizationMOOP, value);
        }
        public int MaxMoopValue
        {
            get => _maxMoopValue;
            set => SetProperty(ref _maxMoopValue, value);
        }
        public int MaxUtilSumValue
        {
            get => _maxUtilSumValue;
            set => SetProperty(ref _maxUtilSumValue, value);
        }
        public bool IsPopUpMoopOpen
        {
            get => _isPopUpMoopOpen;
            set => SetProperty(ref _isPopUpMoopOpen, value);
        }
        public bool IsPopUpUtilSummaryOpen
        {
            get => _isPopUpUtilSummaryOpen;
            set => SetProperty(ref _isPopUpUtilSummaryOpen, value);
        }

        /// <summary>
        /// Each read of these properties builds a new Command, and the two popup commands only ever
        /// set their flag to true.
        /// </summary>
        public ICommand PopUpMoopCommand => new Command(() => { IsPopUpMoopOpen = true; });
        public ICommand PopUpUtilSummaryCommand => new Command(() => { IsPopUpUtilSummaryOpen = true; });
        public ICommand UtilizationDetailCommand => new Command(Detail);

        /// <summary>
        /// The services go to the base class, which exposes them as _navigationService and
        /// _displayAlert for Detail and ProcessUtilization.
        /// </summary>
        public UtilizationPageViewModel(INavigationService navigationService, IDisplayAlertService displayAlert) : base(navigationService, displayAlert)
        {

        }

        public void InitializeData(List<InformixMemberDetail> currentMemberDetail, List<UtilizationDetails> utilizationDetails)
        {
            CurrentMemberDetail = currentMemberDetail;
            // First() throws on an empty list, and the list's first entry is treated as the
            // primary member.
            CurrentPrimaryDetail = currentMemberDetail.First();

            // Keeps ids whose text from index 9 on is "01", plus other members with trimmed
            // codtipo "D" and age under 21; an id shorter than 9 characters throws. So
            // "12345678901" passes, and "12345678902" with codtipo "D " passes at age 20 but not
            // at 21.
            var utilizationMembers = CurrentMemberDetail.Where(x => x.memberid.Substring(9) == "01" || (x.memberid.Substring(9) != "01" && x.codtipo.Trim() == "D" && x.age < 21)).Select(y => y.memberid).ToList();

            // Matches claims by exact member_id and orders them by claim_date read as MM/dd/yyyy.
            // A date in another form throws FormatException out of InitializeData, because this
            // line is outside any try.
            UtilizationDetails = new ObservableCollection<UtilizationDetails>(utilizationDetails.Where(x => utilizationMembers.Exists(y => y == x.member_id)).OrderByDescending(z => DateTime.ParseExact(z.claim_date, "MM/dd/yyyy", CultureInfo.InvariantCulture)));
            // Not awaited, but the method has no await outside its catch, so the charts are set
            // before InitializeData returns.
            ProcessUtilization();
        }

        private async void Detail()
        {
            if (UtilizationDetails.Count() > 0)
            {
                await _navigationService.NavigateToUtilizationDetails(UtilizationDetails);
            }
            else
            {
                await _displayAlert.DisplayAlertBRARENEX("Error Utilización", "No se encontro utilización para el suscriptor principal y sus dependientes directos.", "Ok.");
            }
        }

        private async void ProcessUtilization()
        {
            // The first series keeps the primary member's claims whose yyyyMMdd period is on or
            // after the MM/dd/yyyy effectivedate, and sums patient_cost per claim_type. So claims
            // of 40.50 and 60.00 of one type give one bar of 100.5. A bad date falls through to
            // the catch.
            try
            {
                //Get data of the monthly indicator graph top right
                UtilizationMOOP = new ObservableCollection<CategoricalData>(UtilizationDetails.Where(z => DateTime.ParseExact(z.period, "yyyyMMdd", CultureInfo.InvariantCulture) >= DateTime.ParseExact(CurrentPrimaryDetail.effectivedate, "MM/dd/yyyy", CultureInfo.InvariantCulture) && z.member_id == CurrentPrimaryDetail.memberid).GroupBy(x => x.claim_type).Select(y => new CategoricalData { Category = y.Key, Value = y.Sum(z => decimal.ToDouble(z.patient_cost)) }));
                
                //Get max value of the monthly indicator graph(+100 to have more space in the top of the chart)
                if (UtilizationMOOP.Count() > 0)
                {
                    // The cast truncates before the padding is added, so a top bar of 100.5 gives
                    // 200.
                    MaxMoopValue = (int)UtilizationMOOP.Max(x => x.Value) + 100;
                }
                else
                {
                    MaxMoopValue = 100;
                }

                // These totals cover every kept claim of all kept members with no date limit. Both
                // bars exist even when there are no claims, and then each is 0.
                UtilizationSummary = new ObservableCollection<CategoricalData>()
                {
                    new CategoricalData()
                    {
                        Category = "Costo del Paciente",
                        Value = Decimal.ToDouble(UtilizationDetails.Sum(x =>x.patient_cost))
                    },
                    new CategoricalData()
                    {
                        Category = "Costo del Plan",
                        Value = Decimal.ToDouble(UtilizationDetails.Sum(x => x.plan_cost))
                    }
                };

                //Get max value of the cost summary graph(+100 to have more space in the top of the chart)
                if (UtilizationDetails.Count() > 0)
                {
                    // Tests the claims rather than the summary, since the summary always has two
                    // entries; patient 350.75 and plan 1200 give 1300.
                    MaxUtilSumValue = (int)UtilizationSummary.Max(x => x.Value) + 100;
                }
                else
                {
                    MaxUtilSumValue = 100;
                }
            }
            catch (Exception e)
            {
                // Properties assigned before the failure keep their new values, while the failing
                // one and any later ones keep their old values.
                AnalyticsHelper.GlobalTrackError("ProcessUtilization", e);
                await _displayAlert.DisplayErrorAlertBRARENEX();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
