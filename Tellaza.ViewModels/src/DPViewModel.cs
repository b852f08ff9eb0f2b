/*
 * Records one DP test for a configuration: the current length, the single text reading Number, and
 * the test's coordinates. ConfigurationID comes lazily from SettingsViewModel and DPId from the
 * repository's last DP. Both are cached once nonzero, so saves reuse them until SaveThisDP clears
 * the DP id. SaveDPElement stores the reading at the current length and then advances it by the
 * configured step. SaveDP lets the user either start a new test, which raises ChangedValue, or
 * close the configuration and return to the tab bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using CommonServiceLocator;
using Ixneno.Common;
using Tellaza.Data.Repository;
using Splat;

namespace Tellaza.ViewModels
{
    public class DPViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _userDialogs;

        private readonly IDatabaseRepository _databaseRepository;
        
        /// <summary>
        /// Length for the next element. SaveThisDP resets it to one step, and it grows by one step
        /// per saved element.
        /// </summary>
        private double _lenght;
        private string _number;

        /// <summary>
        /// Reads DPId, so this may first resolve and cache the current DP id.
        /// </summary>
        public List<Data.Models.DPElement> GetAllDpElement() => _databaseRepository.GetAllDPElement(DPId).Cast<Data.Models.DPElement>().ToList();

        private int _DPId;
        private int _configurationID;
        private string _NumerOfTest;
        private double _latitude;
        private double _longitude;

        public event EventHandler<DataChangedEventArgs> ChangedValue;

        public double Lenght
        {
            get { return _lenght; }
            set { Set(ref _lenght, value); }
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

        public string Number
        {
            get { return _number; }
            set { Set(ref _number, value);}
        }

        public string NumerOfTest
        {
            get { return _NumerOfTest; }
            set { Set(ref _NumerOfTest, value); }
        }


        public double GetStep => _databaseRepository.GetConfigurationById(ConfigurationID).Intervall;


        public double GetStepLenght => _databaseRepository.GetConfigurationById(ConfigurationID).Lenght;

        public bool GetStatus => _databaseRepository.GetConfigurationById(ConfigurationID).Close;
        public List<Data.Models.DP> GetDP => _databaseRepository.GetDPByConfigurationId(ConfigurationID).Cast<Data.Models.DP>().ToList();


        
        /// <summary>
        /// Zero means unset; the first read copies the id from SettingsViewModel and keeps it.
        /// </summary>
        public int ConfigurationID
        {
            get
            {
                if (_configurationID == 0)
                {
                    _configurationID = ServiceLocator.Current.GetInstance<SettingsViewModel>().ConfigurationID; 
                }
                return _configurationID;
            }
            set { Set(ref _configurationID, value); }
        }
        /// <summary>
        /// Reuses the last stored DP id while that DP has no elements, and otherwise moves to the
        /// next one. For example, last id 7 with elements gives 8, and without elements gives 7. A
        /// result of 0 is turned into 1 and stored.
        /// </summary>
        public int DPId
        {
            get
            {
                if (_DPId == 0)
                {
                    _DPId = _databaseRepository.GetLastDP().Id; 
                    if (_databaseRepository.GetAllDPElement(_DPId).Any()) _DPId++;
                }
                return (_DPId == 0) ? _DPId += 1 : _DPId;
            }
            set { Set(ref _DPId, value); }
        }

        public void SetLocation(double latitude,double longitude)
        {
            Latitude = latitude; 
            Longitude = longitude; 
        }
        public DPViewModel(INavigationService navigationService, IUserDialogs userDialogs,
           IDatabaseRepository databaseRepository)
        {
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            _databaseRepository = databaseRepository;
            
        }
        public void SaveThisDP()
       {
                // Clearing the field directly, with no change notification, forces DPId to
                // recompute from the last stored DP before the new record is saved.
                _DPId = 0;
                _databaseRepository.SaveDP(new Data.Models.DP() { ConfigurationId = ConfigurationID, Id = DPId,Longitude = Longitude,Latitude = Latitude});
                Lenght = GetStep; 
                Number = string.Empty;
                // Both sides of the label come from the same stored DP count, so four saved DPs
                // give 4/4.
                NumerOfTest = $"{_databaseRepository.GetDPByConfigurationId(ConfigurationID).Count}/{_databaseRepository.GetDPByConfigurationId(ConfigurationID).Count}";
       }

        /// <summary>
        /// Unlike the CPT version, this also updates the Latitude and Longitude properties before
        /// storing the record under the current DP id.
        /// </summary>
        public void SaveLocation(string latitude, string longitude)
        {
            Latitude = Ixneno.Utility.StringToDouble(latitude);
            Longitude = Ixneno.Utility.StringToDouble(longitude);
            _databaseRepository.SaveDP(new Data.Models.DP
            {
                ConfigurationId = ConfigurationID,
                Id = DPId,
                Longitude = Ixneno.Utility.StringToDouble(longitude),
                Latitude = Ixneno.Utility.StringToDouble(latitude)
            });
        }
        public void SaveDPElement()
        {
            // An empty Number skips the save and leaves the length unchanged.
            if (!string.IsNullOrEmpty(Number))
            {
                // The id is the count of all stored DP elements plus one, so three stored elements
                // give 4.
                _databaseRepository.SaveDPElement(new Data.Models.DPElement()
                {
                    Id = _databaseRepository.GetDPElementCount() + 1,
                    DPId = DPId,
                    Lenght = Lenght,
                    Number = Ixneno.Utility.StringToInt(Number)
                });
                // The element keeps the old length: with step 2, a save at 4 moves on to 6.
                Lenght += GetStep;
                Number = string.Empty; 
            }
        }

       public async Task AddPhotoAsync()
        {
            var image = await BitmapLoader.Current.LoadFromResource("note.png");
            var actionsheet = new ActionSheetConfig()
                .Add("camera", () => {}, image)
                .Add("rullino", () => { }, image)
                .SetCancel()
                .SetTitle("Seleziona sorgente");
            _userDialogs.ActionSheet(actionsheet);
        }
        /// <summary>
        /// Works like CPTViewModel.SaveCPT. The new-test entry saves a new DP and raises
        /// ChangedValue with true; the close entry marks the configuration Close and navigates to
        /// the tab bar.
        /// </summary>
        public async Task SaveDP()
        {
            var image = await BitmapLoader.Current.LoadFromResource("note.png");
            var actionsheet = new ActionSheetConfig()
                .Add("Nuova Prova", ()=> {
                    SaveThisDP();
                    ChangedValue?.Invoke(this,new DataChangedEventArgs(){ChangedValue = true});
                }, image)
                .Add("Chiudi Prove", ()=> {
                    var configuration = _databaseRepository.GetConfigurationById(ConfigurationID);
                    configuration.Close = true; 
                    _databaseRepository.UpdateConfiguration(configuration);
                    _navigationService.NavigateTo(NameDefinitionViewController.TabBarViewController);
                    }, image)
                .SetCancel()
                .SetTitle("Seleziona sorgente");
            _userDialogs.ActionSheet(actionsheet);
        }  
    }
}
