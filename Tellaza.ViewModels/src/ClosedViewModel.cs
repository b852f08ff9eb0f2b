/*
 * Exposes one configuration's settings and its saved CPT, DP and Trincea records to a view, and
 * works out which coordinates to show for the selected record of each kind. Every getter queries
 * the repository again on each read, keyed by ConfigurationID, which is taken from the
 * SettingsViewModel in the service locator while the field is still zero. The three id properties
 * default to one past the last stored record. Setting one of them also pushes the value into the
 * matching CPT, DP or Trincea view model, so that view model works on the same record.
 */
using Acr.UserDialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using CommonServiceLocator;
using Ixneno.Common;
using Plugin.Geolocator;
using System.Collections.Generic;
using System.Linq;
using Tellaza.Data.Models;

namespace Tellaza.ViewModels
{
    public class ClosedViewModel : ViewModelBase
    {
        private INavigationService _navigationService;
        private IUserDialogs _userDialogs;
        private readonly IDatabaseRepository _databaseRepository;
        int _configurationID;
        int _CPTId;
        int _DPId;
        int _TrinceaId;


        /// <summary>
        /// Each read fetches the configuration again; nothing is cached, so a changed configuration
        /// shows up on the next read.
        /// </summary>
        public double GetStep
        {
            get
            {
                return _databaseRepository.GetConfigurationById(ConfigurationID).Intervall;
            }
        }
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
        /// A fresh list is built on every read, so two reads return two separate lists.
        /// </summary>
        public List<CPT> GetCpt
        {
            get
            {
                return _databaseRepository.GetCPTByConfigurationId(this.ConfigurationID).Cast<CPT>().ToList();
            }
        }

        public List<DP> GetDP
        {
            get
            {
                return _databaseRepository.GetDPByConfigurationId(this.ConfigurationID).Cast<DP>().ToList();
            }
        }
        public List<Trincea> GetTrincea
        {
            get
            {
                return _databaseRepository.GetTrinceaByConfigurationId(this.ConfigurationID).Cast<Trincea>().ToList();
            }
        }

        /// <summary>
        /// Zero means unset. If the settings also report zero, the lookup is repeated on every read
        /// until a nonzero id is obtained.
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
            // Assigning zero makes the next read consult the settings again.
            set { Set(ref _configurationID, value); }
        }
        public int CPTId
        {
            get
            {
                // When unset, the id becomes the last stored CPT's Id plus one. For example, a
                // last Id of 7 gives 8. The result is cached until the setter changes it.
                if (_CPTId == 0) { _CPTId = _databaseRepository.GetLastCPT().Id + 1; }
                return _CPTId;
            }
            set
            {
                Set(ref _CPTId, value);
                // Keeps CPTViewModel pointed at the same record as this view model.
                ServiceLocator.Current.GetInstance<CPTViewModel>().CPTId = value;
            }
        }
        public int DPId
        {
            get
            {
                // Same defaulting as CPTId: a last DP Id of 3 gives 4.
                if (_DPId == 0) { _DPId = _databaseRepository.GetLastDP().Id + 1; }
                return _DPId;
            }
            set
            {
                Set(ref _DPId, value);
                ServiceLocator.Current.GetInstance<DPViewModel>().DPId = value;
            }
        }
        public int TrinceaId
        {
            get
            {
                // This adds one to the last Trincea Id. TrinceaViewModel's own default also checks
                // for stored elements, so the two can differ until this setter syncs them.
                if (_TrinceaId == 0) { _TrinceaId = _databaseRepository.GetLastTrincea().Id + 1; }
                return _TrinceaId;
            }
            set
            {
                Set(ref _TrinceaId, value);
                ServiceLocator.Current.GetInstance<TrinceaViewModel>().TrinceaId = value;
            }
        }
       

        public ClosedViewModel(INavigationService navigationService, IUserDialogs userDialogs, IDatabaseRepository databaseRepository)
        {
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            _databaseRepository = databaseRepository;


        }


        /// <summary>
        /// Requires a Trincea with the current TrinceaId in this configuration, because First
        /// throws when nothing matches. A latitude whose text is exactly "0" is replaced by the
        /// configuration's latitude, so 0 shows the configuration value and 45.1 shows "45.1". Text
        /// is produced with the current culture's number format.
        /// </summary>
        public string GetTrinceaLatitude()
        {
            return GetTrincea.First(x => x.Id == TrinceaId).Latitude.ToString() == "0" ? _databaseRepository.GetConfigurationById(ConfigurationID).Latitude.ToString() : GetTrincea.First(x => x.Id == TrinceaId).Latitude.ToString();
        }
        public string GetTrinceaLongitude()
        {
            return GetTrincea.First(x => x.Id == TrinceaId).Longitude.ToString() == "0" ? _databaseRepository.GetConfigurationById(ConfigurationID).Longitude.ToString() : GetTrincea.First(x => x.Id == TrinceaId).Longitude.ToString();
        }
        /// <summary>
        /// Same zero-to-configuration fallback as the Trincea version, applied to the CPT record
        /// with CPTId, which must exist.
        /// </summary>
        public string GetCPTLatitude()
        {
            return GetCpt.First(x => x.Id == CPTId).Latitude.ToString() == "0" ? _databaseRepository.GetConfigurationById(ConfigurationID).Latitude.ToString() : GetCpt.First(x => x.Id == CPTId).Latitude.ToString();
        }
        public string GetCPTLongitude()
        {
            return GetCpt.First(x => x.Id == CPTId).Longitude.ToString() == "0" ? _databaseRepository.GetConfigurationById(ConfigurationID).Longitude.ToString() : GetCpt.First(x => x.Id == CPTId).Longitude.ToString();
        }
        /// <summary>
        /// Same fallback for the DP record with DPId. The longitude variants below compare and fall
        /// back separately, so one coordinate can come from the record and the other from the
        /// configuration.
        /// </summary>
        public string GetDPLatitude()
        {
            return GetDP.First(x => x.Id == DPId).Latitude.ToString() == "0" ? _databaseRepository.GetConfigurationById(ConfigurationID).Latitude.ToString() : GetDP.First(x => x.Id == DPId).Latitude.ToString();
        }
        public string GetDPLongitude()
        {
            return GetDP.First(x => x.Id == DPId).Longitude.ToString() == "0" ? _databaseRepository.GetConfigurationById(ConfigurationID).Longitude.ToString() : GetDP.First(x => x.Id == DPId).Longitude.ToString();
        }

    }
}
