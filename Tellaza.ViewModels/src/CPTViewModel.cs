/*
 * Records one CPT test for a configuration: the current length, the three text readings RP, Rt and
 * RpRi, and the test's coordinates. ConfigurationID comes lazily from SettingsViewModel and CPTId
 * from the repository's last CPT. Both are cached once nonzero, so every save uses the same ids
 * until SaveThisCPT clears the CPT id. SaveCPTElement stores the readings at the current length
 * and then advances it one step. SaveCPT lets the user either start a new test, which raises
 * ChangedValue, or close the configuration and leave the page.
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
    public class CPTViewModel : ViewModelBase
    {
        private INavigationService _navigationService;
        private IUserDialogs _userDialogs;

        private readonly IDatabaseRepository _databaseRepository; 
       
        
        /// <summary>
        /// Length at which the next element is recorded. SaveThisCPT resets it to one step, and it
        /// grows by one step per saved element.
        /// </summary>
        private double _lenght;
        /// <summary>
        /// Readings are kept as entered text and become integers only when an element is saved;
        /// empty means not yet entered.
        /// </summary>
        string _Rp;
        string _RpRi;
        string _Rt;
        private int _CPTId;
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

        public string RP
        {
            get { return _Rp; }
            set { Set(ref _Rp, value); }
        }

        public string RpRi
        {
            get { return _RpRi; }
            set { Set(ref _RpRi, value); }
        }

        public string Rt
        {
            get { return _Rt; }
            set { Set(ref _Rt, value); }
        }

        public double Longitude
        {
            get { return _longitude; }
            set { Set(ref _longitude, value); }
        }

        public double Latitude
        {
            get { return _latitude; }
            set { Set(ref _latitude, value);}
        }

        public string NumerOfTest
        {
            get { return _NumerOfTest; }
            set { Set(ref _NumerOfTest, value); }
        }


        /// <summary>
        /// These getters re-read the configuration or CPT list from the repository on every access;
        /// nothing is cached.
        /// </summary>
        public double GetStep => _databaseRepository.GetConfigurationById(ConfigurationID).Intervall;


        public double GetStepLenght => _databaseRepository.GetConfigurationById(ConfigurationID).Lenght;

        public bool GetStatus => _databaseRepository.GetConfigurationById(ConfigurationID).Close;
        public List<Data.Models.CPT> GetCpt => _databaseRepository.GetCPTByConfigurationId(ConfigurationID).Cast<Data.Models.CPT>().ToList();


        
        /// <summary>
        /// Zero means unset. The first read copies the id from SettingsViewModel through the
        /// service locator and keeps it, so later changes there are not picked up while this is
        /// nonzero.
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
        /// With nothing cached it starts from the last stored CPT: if that CPT already has elements
        /// the next id is used, otherwise the last id is reused. For example, last id 5 with
        /// elements gives 6, and without elements gives 5. A result of 0 is turned into 1 and
        /// stored.
        /// </summary>
        public int CPTId
        {
            get
            {
                if (_CPTId == 0)
                {
                    _CPTId = _databaseRepository.GetLastCPT().Id; 
                    if (_databaseRepository.GetAllCPTElement(_CPTId).Any()) _CPTId++;
                }
                return (_CPTId == 0) ? _CPTId += 1 : _CPTId;
            }
            set { Set(ref _CPTId, value); }
        }

        public void SetLocation(double latitude,double longitude)
        {
            Latitude = latitude; 
            Longitude = longitude; 
        }
        public CPTViewModel(INavigationService navigationService, IUserDialogs userDialogs,
            Ixneno.Common.IDatabaseRepository databaseRepository)
        {
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            _databaseRepository = databaseRepository;
            
        }
        public List<Data.Models.CPTElement>  GetAllCptElement() => _databaseRepository.GetAllCPTElement(CPTId).Cast<Data.Models.CPTElement>().ToList();

       public void SaveThisCPT()
       {
                // Clearing the field directly, with no change notification, forces CPTId to
                // recompute, so the new CPT gets the next id when the current one has elements.
                _CPTId = 0;
                _databaseRepository.SaveCPT(new Data.Models.CPT() { ConfigurationId = ConfigurationID, Id = CPTId,Longitude = Longitude,Latitude = Latitude});
                // The first element of the new test sits one step in: a step of 0.5 starts at 0.5.
                Lenght = GetStep; 
                RP = string.Empty;
                Rt = string.Empty;
                RpRi = string.Empty; 
                // Both sides of the label use the same stored CPT count for this configuration, so
                // three saved CPTs give 3/3.
                NumerOfTest = $"{_databaseRepository.GetCPTByConfigurationId(ConfigurationID).Count}/{_databaseRepository.GetCPTByConfigurationId(ConfigurationID).Count}";
       }

        /// <summary>
        /// Stores the parsed text coordinates under the current CPT id; the Latitude and Longitude
        /// properties are not changed.
        /// </summary>
        public void SaveLocation(string Latitudine,string Longitudine)
        {
            _databaseRepository.SaveCPT(new Data.Models.CPT
            {
                ConfigurationId = ConfigurationID,
                Id = CPTId,
                Longitude = Ixneno.Utility.StringToDouble(Longitudine),
                Latitude = Ixneno.Utility.StringToDouble(Latitudine)
            });
        }

        public void SaveCPTElement()
        {
            // Saves only when all three readings are non-empty; otherwise nothing happens and the
            // inputs keep their text.
            if (!string.IsNullOrEmpty(RP) && !string.IsNullOrEmpty(Rt) && !string.IsNullOrEmpty(RpRi))
            {
                // Element ids are the table's key: count of all stored elements plus one, e.g. three
                // stored elements give id 4.
                _databaseRepository.SaveCPTElement(new Data.Models.CPTElement()
                {
                    Id = _databaseRepository.GetCPTElementCount() + 1,
                    CPTId = CPTId,
                    Lenght = Lenght,
                    Rp = Ixneno.Utility.StringToInt(RP),
                    Rt = Ixneno.Utility.StringToInt(Rt),
                    RpRi = Ixneno.Utility.StringToInt(RpRi)
                });
                // The element keeps the old length: with step 0.5, a save at 1.0 moves on to 1.5.
                // The cleared inputs must be filled again before the next save.
                Lenght += GetStep;
                RP = string.Empty;
                Rt = string.Empty;
                RpRi = string.Empty;
            }
        }

        public void ShowMessage()
        {
            _userDialogs.Alert("inserisci la posizione");
        }
        public async Task AddPhotoAsync()
        {
            await BitmapLoader.Current.LoadFromResource("note.png");
        }

        /// <summary>
        /// The bitmap is awaited first so both entries share one loaded image. The chosen action
        /// runs later, when the user taps an entry.
        /// </summary>
        public async Task SaveCPT()
        {
            var image = await BitmapLoader.Current.LoadFromResource("note.png");
            var actionsheet = new ActionSheetConfig()
                .Add("Nuova Prova", ()=> {
                    SaveThisCPT();
                    ChangedValue?.Invoke(this,new DataChangedEventArgs(){ChangedValue = true});
                }, image)
                .Add("Chiudi Prove", ()=> {
                    // Marks the configuration closed, which makes
                    // CalendarViewModel.GetAllConfiguration leave it out of the open list.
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
