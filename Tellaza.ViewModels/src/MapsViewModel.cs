/*
 * Backs the screen that lists saved trial configurations. Through the database repository it
 * lists, searches and deletes them. It also shows a summary alert, navigates to the settings
 * screen for a configuration's trial type, and exports one configuration as CSV text. CreateFile
 * turns on the loading indicator and returns with it still showing; HideLoading is the member that
 * turns it off. CompelteSave raises ChangedValue to tell subscribers the save finished. NavigateTo
 * first hands the configuration to the shared SettingsViewModel from the service locator, and only
 * then navigates by the key that Navigation.GetSettingsController returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Tellaza.ViewModels
{
    using CommonServiceLocator;
    using Ixneno.Common;
    using Tellaza.Data.Models;
    using Acr.UserDialogs;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Views;
    using System.Text;

    public class MapsViewModel : ViewModelBase
    {
        // event for changed event
        public event EventHandler<DataChangedEventArgs> ChangedValue;

        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _userDialogs;
        private readonly IDatabaseRepository _databseRepository;

        // file name
        public string FilePath;

        /// <summary>
        /// Stores the three services exactly as injected. Every repository call in this class goes
        /// through _databseRepository.
        /// </summary>
        public MapsViewModel(INavigationService navigationService, IUserDialogs userDialogs, IDatabaseRepository databseRepository)
        {
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            _databseRepository = databseRepository;
        }

        /// <summary>
        /// Never returns null. An empty result becomes a new empty list.
        /// </summary>
        public List<Configuration> GetAllTrails()
        {
            var trails = _databseRepository.GetAllTrailsConfiguration();
            // If any returned element is not a Configuration, Cast throws InvalidCastException. If
            // the repository returns null, Any throws ArgumentNullException instead of producing
            // an empty list.
            return trails.Any() ? trails.Cast<Configuration>().ToList() : new List<Configuration>();
        }

        public void ShowAlert(Configuration config)
        {
            // The alert title is the trial type. The message is the date in the current culture's
            // short date pattern ("d"), followed by " - " and the buyer.
            _userDialogs.Alert(String.Format("{0} - {1}", config.Date.ToString("d"), config.Buyer), config.TrialType);
        }

        public List<Configuration> FindTrials(string text)
        {
            // Passes the search text to the repository unchanged and does not add the empty-list
            // branch that GetAllTrails has, so a null result from the repository throws here.
            return _databseRepository.FindTrailsConfiguration(text).Cast<Configuration>().ToList();
        }

        public void NavigateTo(Configuration configuration)
        {

            // The settings view model must receive the configuration before navigation starts.
            // Trial types that map to "" still reach NavigateTo, with an empty key.
            ServiceLocator.Current.GetInstance<SettingsViewModel>().SetTrialNameControllerDestination(configuration);
            _navigationService.NavigateTo(Navigation.GetSettingsController(configuration.TrialType));
        }

        public string CreateFile(Configuration config)
        {
            // Shown before any work starts and not hidden on any return path in this method,
            // including the early "" returns.
            _userDialogs.ShowLoading();
            var csv = new StringBuilder();
            // Rows are object arrays with no fixed width: each array becomes one CSV line.
            List<object[]> datas;
            //Cerate header of sheet
            var finalList = new List<object[]>()
            {
                new object [] { "Operator"
                    , "Altitude"
                    , "AltitudeUnit"
                    , "Assistant"
                    , "Buyer"
                    , "Company"
                    , "Date"
                    , "DepthStratum"
                    , "DepthStratumUnit"
                    , "Diameter"
                    , "DiameterUnit"
                    , "EquipmentBrand"
                    , "EquipmentType"
                    , "CalibrationDate"
                    , "Intervall"
                    , "IntervallUnit"
                    , "Latitude"
                    , "Longitude"
                    , "Lenght"
                    , "LenghtUnit"
                    , "MalletMass"
                    , "MalletMassUnit"
                    , "MalletProfondity"
                    , "MalletProfondityUnit"
                    , "Mass"
                    , "MassUnit"
                    , "Note"
                    , "Regulation"
                    , "Temperature"
                    , "TemperatureUnit"
                    , "TipAngle"
                    , "TipType"
                    , "TrialName"
                    , " Weather "
                }
            };
            // datas and finalList refer to the same list, so every row added below follows the
            // 34-column header row.
            datas = finalList;
            // The values follow the exact order of the header row above. A column added, removed
            // or moved in one row must be changed the same way in the other, or values end up
            // under the wrong titles.
            datas.Add(new object[] { config.Operator
                    , config.Altitude
                    , config.AltitudeUnit
                    , config.Assistant
                    , config.Buyer
                    , config.Company
                    , config.Date
                    , config.DepthStratum
                    , config.DepthStratumUnit
                    , config.Diameter
                    , config.DiameterUnit
                    , config.EquipmentBrand
                    , config.EquipmentType
                    , config.CalibrationDate
                    , config.Intervall
                    , config.IntervallUnit
                    , config.Latitude
                    , config.Longitude
                    , config.Lenght
                    , config.LenghtUnit
                    , config.MalletMass
                    , config.MalletMassUnit
                    , config.MalletProfondity
                    , config.MalletProfondityUnit
                    , config.Mass
                    , config.MassUnit
                    , config.Note
                    , config.Regulation
                    , config.Temperature
                    , config.TemperatureUnit
                    , config.TipAngle
                    , config.TipType
                    , config.TrialName
                    , config.Weather
            });
            // A 1-based section counter shared by whichever branch runs, used for the "k / total"
            // label.
            var number = 0;
            switch (config.TrialType)
            {

                // Each CPT record adds a four-cell section row, then a column-title row, then one
                // row per element. With 3 records, the second section row reads " CPT", " 2 / 3",
                // "lat: …", "lon: …".
                case "CPT":
                    // add all datas at Table
                    var cpts = _databseRepository.GetCPTByConfigurationId(config.Id);

                    foreach (var cpt in cpts)
                    {
                        number++;
                        datas.Add(new  object[]{
                            string.Format(" {0}", config.TrialType),
                            string.Format(" {0} / {1}", number, cpts.Count),
                            string.Format("lat: {0}",cpt.Latitude),
                            string.Format("lon: {0}",cpt.Longitude),
                        });

                        // Elements are fetched per CPT record, so an export makes one query for
                        // the records plus one more query for each record.
                        var cptElements = _databseRepository.GetAllCPTElement(cpt.Id);
                        datas.Add(new object[] { "Meter", "Rp", "RpRi", "Rt" });
                        foreach (var element in cptElements)
                        {
                            datas.Add(new object[] {
                                element.Lenght,
                                element.Rp,
                                element.RpRi,
                                element.Rt
                            });
                        }

                    }

                    // Completing datas
                    foreach (var el in datas)
                    {
                        // Every row, including the variable-width section rows, is joined with
                        // commas. Rows therefore have different column counts. A value holding a
                        // comma, a quote or a line break is quoted, so it stays one cell.
                        csv.AppendLine(string.Join(",", el.Select(value => Ixneno.Utility.CsvCell(Convert.ToString(value), ","))));
                    }

                    // Returns the header, the configuration row and every section. Each line ends
                    // with the environment newline from AppendLine, including the last line.
                    return csv.ToString();
                // Follows the same layout as the CPT branch, with two columns per element: length
                // and Number.
                case "DP":
                    // add all datas at Table
                    var dps = _databseRepository.GetDPByConfigurationId(config.Id);

                    foreach (var dp in dps)
                    {
                        number++;
                        datas.Add(new  object[]{
                            string.Format(" {0}", config.TrialType),
                            string.Format(" {0} / {1}", number, dps.Count),
                            string.Format("lat: {0}",dp.Latitude),
                            string.Format("lon: {0}",dp.Longitude),
                        });

                        var dpElements = _databseRepository.GetAllDPElement(dp.Id);
                        // Column titles for the element rows that follow. They must stay in the
                        // same order as the two values added below.
                        datas.Add(new object[] { "Meter", "N°" });
                        foreach (var element in dpElements)
                        {
                            datas.Add(new object[] {
                                element.Lenght,
                                element.Number
                            });
                        }

                    }

                    // Completing datas
                    foreach (var el in datas)
                    {
                        // Serializes the rows in the same way as the CPT branch above.
                        csv.AppendLine(string.Join(",", el.Select(value => Ixneno.Utility.CsvCell(Convert.ToString(value), ","))));
                    }

                    return csv.ToString();
                // SPT, DMT, PRESSIOMETRO and CAMPIONAMENTO return "" without building anything,
                // which is the same result as an unknown trial type. The two rows already built
                // are discarded.
                case "SPT":
                    return "";
                case "DMT":
                    return "";
                case "PRESSIOMETRO":
                    return "";
                case "CAMPIONAMENTO":
                    return "";
                // Exploratory-trench export. The "%" column is filled from VaneShear, and
                // "Comment" is filled from Note.
                case "TRINCEA ESPLORATIVA":

                    var trincee = _databseRepository.GetTrinceaByConfigurationId(config.Id);

                    foreach (var trincea in trincee)
                    {
                        number++;
                        datas.Add(new  object[]{
                            string.Format(" {0}", config.TrialType),
                            string.Format(" {0} / {1}", number, trincee.Count),
                            string.Format("lat: {0}",trincea.Latitude),
                            string.Format("lon: {0}",trincea.Longitude),
                        });

                        var trinceaElements = _databseRepository.GetAllTrinceaElement(trincea.Id);
                        // Five titles, matching the five values per element below in position.
                        datas.Add(new object[] { "Meter", "%", "Pression", "Stratum", "Comment" });
                        foreach (var element in trinceaElements)
                        {
                            datas.Add(new object[] {
                                element.Lenght,
                                element.VaneShear,
                                element.Pression,
                                element.Stratum,
                                element.Note
                            });
                        }

                    }

                    // Completing datas
                    foreach (var el in datas)
                    {
                        // Serializes the rows in the same way as the CPT branch above.
                        csv.AppendLine(string.Join(",", el.Select(value => Ixneno.Utility.CsvCell(Convert.ToString(value), ","))));
                    }

                    return csv.ToString();
                default:
                    return "";
                   
            }
           
        }

        /// <summary>
        /// Notify the view that file was created 
        /// </summary>
        public void CompelteSave()
        {
            // Tells subscribers the export was saved. It does not hide the loading indicator, so
            // HideLoading is a separate call.
            ChangedValue?.Invoke(this, new DataChangedEventArgs(){ChangedValue = true});
        }

        public void DeleteConfiguration(Configuration configuration)
        {
            // Passes the configuration straight to the repository; this class does no further
            // cleanup.
            _databseRepository.DeleteConfiguration(configuration);
        }

        public void HideLoading()
        {
            // Hides the indicator that CreateFile showed.
            _userDialogs.HideLoading();
        }
    }
}
