/*
 * Collects trench test data for the current configuration. Text typed into the form fields is
 * converted and stored as one element per save under the current TrinceaId. SaveThisTrincea stores
 * the trench itself with the coordinates held in memory. TrinceaId and ConfigurationID are
 * resolved lazily whenever their fields are zero, from the repository and from SettingsViewModel
 * respectively. ClosedViewModel can also assign TrinceaId from outside. SaveTrincea shows an
 * action sheet that either starts a new test and raises ChangedValue, or closes the configuration
 * and returns to the tab bar.
 */
using Acr.UserDialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using CommonServiceLocator;
using Ixneno.Common;
using Tellaza.Data.Models;
using Tellaza.Data.Repository;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Tellaza.ViewModels
{
    public class TrinceaViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised with ChangedValue set to true after a new test is started from the SaveTrincea
        /// sheet.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> ChangedValue;
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _userDialogs;
        IDatabaseRepository _databaseRepository;
        /// <summary>
        /// Filled by SaveThisTrincea with a count text such as "3/3".
        /// </summary>
        private string _NumerOfTest;
        int _TrinceaId;
        int _configurationID;

        private string _lenght;
        private string _stratum;
        private string _pression;
        private string _percentage;
        private string _comment;
        double _latitude;
        double _longitude;

        public string Lenght
        {
            get { return _lenght; }
            set { Set(ref _lenght, value); }
        }

        public string Percentage
        {
            get { return _percentage; }
            set { Set(ref _percentage, value); }
        }

        public string Pression
        {
            get { return _pression; }
            set { Set(ref _pression, value); }
        }

        public string Stratum
        {
            get { return _stratum; }
            set { Set(ref _stratum, value); }
        }

        public string Comment
        {
            get { return _comment; }
            set { Set(ref _comment, value); }
        }

        public string NumerOfTest
        {
            get { return _NumerOfTest; }
            set { Set(ref _NumerOfTest, value); }
        }

        public double Longitude
        {
            get { return _longitude; }
            set { Set(ref _longitude, value); }
        }

        public double Latitude
        {
            get { return _latitude; }
            set { Set(ref _latitude, value); }
        }

        /// <summary>
        /// Re-read from the repository on every access, like GetStatus below.
        /// </summary>
        public double GetStepLenght
        {
            get
            {
                return _databaseRepository.GetConfigurationById(ConfigurationID).Lenght;
            }
        }

        public bool GetStatus
        {
            get
            {
                return _databaseRepository.GetConfigurationById(ConfigurationID).Close;
            }
        }

        /// <summary>
        /// Reading TrinceaId here can itself trigger the lazy id resolution.
        /// </summary>
        public List<TrinceaElement> GetAllTrinceaElement() => _databaseRepository.GetAllTrinceaElement(TrinceaId).Cast<TrinceaElement>().ToList();

        public List<Trincea> GetTrincea
        {
            get
            {
                return _databaseRepository.GetTrinceaByConfigurationId(this.ConfigurationID).Cast<Trincea>().ToList();
            }
        }
        /// <summary>
        /// Zero means unset. The id is fetched from SettingsViewModel until a nonzero value comes
        /// back.
        /// </summary>
        public int ConfigurationID
        {
            get
            {
                if (_configurationID == 0)
                {
                    var settings = ServiceLocator.Current.GetInstance<SettingsViewModel>();
                    _configurationID = settings.ConfigurationID;
                }

                return _configurationID;
            }   
            set { Set(ref _configurationID, value); }
        }
        public int TrinceaId
        {
            get {
                if (_TrinceaId == 0)
                { 
                    // Starts from the last stored trench. If that trench already has elements, the
                    // next id is used. For example, a last Id of 4 with elements gives 5; without
                    // elements it stays 4.
                    _TrinceaId = _databaseRepository.GetLastTrincea().Id; 
                    if (_databaseRepository.GetAllTrinceaElement(_TrinceaId).Any()) _TrinceaId++;
                }
                // Turns a still-zero id into 1 and stores it in the field directly, bypassing Set,
                // so no change notification is raised.
                return _TrinceaId == 0 ? _TrinceaId += 1 : _TrinceaId;
            }
            set
            {
                // Assigning zero forces the repository-based resolution on the next read.
                Set(ref _TrinceaId, value);
            }
        }

        public TrinceaViewModel(INavigationService navigationService, IUserDialogs userDialogs, IDatabaseRepository databaseRepository)
        {
            _navigationService = navigationService;
            _userDialogs = userDialogs; 
            _databaseRepository = databaseRepository;
        }

        /// <summary>
        /// Holds the coordinates in memory only; SaveThisTrincea persists them.
        /// </summary>
        public void SetLocation(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Stores the trench under the current TrinceaId, with coordinates converted from the given
        /// strings instead of the in-memory Latitude and Longitude.
        /// </summary>
        public void SaveLocation(string Latitudine, string Longitudine)
        {
            _databaseRepository.SaveTrincea(new Trincea()
            {
                ConfigurationId = ConfigurationID,
                Id = TrinceaId,
                Longitude = Ixneno.Utility.StringToDouble(Longitudine),
                Latitude = Ixneno.Utility.StringToDouble(Latitudine)
            });
        }
        public void SaveThisTrincea()
        {
            // Clearing the field makes the TrinceaId read below resolve again from the stored
            // trenches and their elements. The resolved value stays cached afterwards.
            _TrinceaId = 0;
            _databaseRepository.SaveTrincea(new Trincea()
            {
                ConfigurationId = ConfigurationID,
                Id = TrinceaId,
                Longitude = Longitude,
                Latitude = Latitude
            });

            // Empties the form for the next test.
            Lenght = string.Empty;
            Percentage = string.Empty;
            Pression = string.Empty;
            Stratum = string.Empty;
            Comment = string.Empty;
            // Both sides of the slash come from the same count query, so the text always reads
            // "n/n". For example, three trenches in the configuration give "3/3".
            NumerOfTest = $"{_databaseRepository.GetTrinceaByConfigurationId(this.ConfigurationID).Count}/{_databaseRepository.GetTrinceaByConfigurationId(this.ConfigurationID).Count}";

        }
        public void SaveTrinceaElement()
        {
            // Nothing is saved, and the fields keep their text, unless both Percentage and
            // Pression are non-empty. Lenght may be empty and is still converted.
            if (!string.IsNullOrEmpty(Percentage) && !string.IsNullOrEmpty(Pression))
            {
                _databaseRepository.SaveTrinceaElement(new TrinceaElement()
                {
                    Id = _databaseRepository.GetTrinceaElementCount()+1,
                    TrinceaId = TrinceaId,
                    Lenght = Ixneno.Utility.StringToDouble(Lenght),
                    VaneShear = Ixneno.Utility.StringToInt(Percentage),
                    Pression = Ixneno.Utility.StringToDouble(Pression),
                    Stratum = Stratum,
                    Note = Comment
                });

                // Cleared only after a successful save, so rejected input stays visible for
                // correction.
                Lenght = string.Empty;
                Percentage = string.Empty;
                Pression = string.Empty;
                Stratum = string.Empty;
                Comment = string.Empty;
            }
        }

        public async Task AddPhotoAsync()
        {
            // The icon is loaded before the sheet is built. The sheet call itself is not awaited,
            // so the task completes once the sheet is shown.
            var img = await BitmapLoader.Current.LoadFromResource("note.png", null, null);

            _userDialogs.ActionSheet(new ActionSheetConfig()
                                              .Add("camera", () =>
                                                  {
                                                      
                                                  }, img)
                                              .Add("rullino", () =>
                                              {
                                                 
                                              }, img)
                                              .SetCancel("Cancel", null, null)
                                              .SetTitle("Seleziona sorgente"));
        }

        public async Task SaveTrincea()
        {
            // Both actions run when the user taps them, after this method has already returned.
            // Cancel does nothing.
            var img = await BitmapLoader.Current.LoadFromResource("note.png", null, null);

            _userDialogs.ActionSheet(new ActionSheetConfig()
                                              .Add("Nuova Prova", () =>
                                              {
                                                  // The save and form reset happen before the event
                                                  // fires, so handlers see the cleared fields and the
                                                  // updated NumerOfTest.
                                                  SaveThisTrincea();
                                                  ChangedValue?.Invoke(this, new DataChangedEventArgs() { ChangedValue = true });
                                              }, img)
                                              .Add("Chiudi Prove", () =>
                                              {
                                                  // Fetches the configuration, marks it closed and
                                                  // writes it back whole. GetStatus here and in
                                                  // ClosedViewModel then reads true.
                                                  var configuration = _databaseRepository.GetConfigurationById(ConfigurationID);
                                                  configuration.Close = true;
                                                  _databaseRepository.UpdateConfiguration(configuration);
                                                  _navigationService.NavigateTo(NameDefinitionViewController.TabBarViewController);
                                              }, img)

                                              .SetCancel("Cancel", null, null)
                                              .SetTitle("Seleziona sorgente"));
        }

    }
}
