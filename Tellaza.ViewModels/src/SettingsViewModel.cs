/*
 * Holds the editable settings of one trial configuration as bindable string properties, fills them
 * from a Configuration record and writes them back through the database repository. A caller first
 * picks a trial with one of the two SetTrialNameControllerDestination overloads: either a new
 * trial from a description and date, or an existing record. The form then edits the properties,
 * optionally taking coordinates from GPS or a calibration date from a picker. Save turns the text
 * back into numbers, writes it unless the configuration is closed, and navigates. The cached
 * configuration id, Close, Date and TrialDescription are the shared state that decides which
 * record is written and where navigation goes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using Tellaza.Data.Models;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Tellaza.ViewModels
{
    /// <summary>
    /// Derives from the MVVM Light ViewModelBase, whose Set stores a new value and raises
    /// PropertyChanged only when the value actually differs, so the bound form refreshes per field.
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Source of existing configuration ids for assigning new ones, and the store that Save and
        /// GetStatus use.
        /// </summary>
        private Ixneno.Common.IDatabaseRepository _databaseRepository;
        readonly INavigationService _navigationService;
        private readonly IUserDialogs _userDialogs;
        /// <summary>
        /// Zero means "no id assigned yet"; the ConfigurationID getter replaces it lazily, and both
        /// SetTrialNameControllerDestination overloads overwrite it.
        /// </summary>
        private int _configurationID;
        private string _operator;
        private string _company;
        private string _assistant;
        private string _trialName;
        private string _buyer;
        private string _regulation;
        private string _equipmentType;
        private string _equipmentBrand;
        private string _lenghtUnit;
        private string _intervallUnit;
        private string _diameterUnit;
        private string _massUnit;
        private string _trialType;
        private string _depthStratumUnit;
        private string _note;
        private string _malletMassUnit;
        private string _malletProfondityUnit;
        private string _altitudeUnit;
        private string _temperatureUnit;
        private string _weather;
        private string _tipType;
        /// <summary>
        /// Kept as text; the date picker writes it in the current culture's short date pattern and
        /// Save parses it back with Convert.ToDateTime.
        /// </summary>
        private string _calibrationDate;
        /// <summary>
        /// Numeric settings are held as strings so entry fields can bind to them directly; Save
        /// converts each one with Ixneno.Utility.StringToDouble.
        /// </summary>
        private string _latitude;
        private string _longitude;
        private string _tipAngle;
        private string _lenght;
        private string _intervall;
        private string _diameter;
        private string _mass;
        private string _malletMass;
        private string _malletProfondity;
        private string _altitude;
        private string _temperature;
        private string _depthStratum;
        private string _maxThrust;
        private string _maxThrustUnit;
        private string _extraction;
        private string _extractionUnit;
        private string _tipArea;
        private string _tipAreaUnit;
        private string _sideArea;
        private string _sideAreaUnit;
        private string _externalMass;
        private string _externalMassUnit;
        private string _internalMass;
        private string _internalMassUnit;
        private DateTime _date;
        /// <summary>
        /// When true, Save writes nothing and NavigateToNextPage goes to the closed view instead of
        /// the trial's controller.
        /// </summary>
        private bool _close;

        /// <summary>
        /// Passed to Navigation.GetController by NavigateToNextPage to choose the destination page.
        /// </summary>
        public string TrialDescription { get; private set; }

        /// <summary>
        /// Assigns an id on the first read after a reset and caches it. Example: stored ids 1, 4
        /// and 7 give 7 + 1 = 8; no stored configurations give 1. A nonzero id, such as one loaded
        /// from a record, is returned unchanged, so Save overwrites that record.
        /// </summary>
        public int ConfigurationID
        {
            get
            {
                // Caching keeps Save and GetStatus on the same id and queries the repository only
                // once per reset.
                if (_configurationID == 0)
                {
                    var configurationModelsList = _databaseRepository.GetAllTrailsConfiguration();
                    // The Any check is required because LINQ Max over an empty int sequence throws
                    // InvalidOperationException.
                    if (configurationModelsList.Any())
                        _configurationID = configurationModelsList.Max(x => x.Id) + 1;
                    else
                        _configurationID = 1;
                }
                return _configurationID;
            }
        }

        public string Operator
        {
            get { return _operator; }
            set { Set(ref _operator, value); }
        }

        public string Company
        {
            get { return _company; }
            set { Set(ref _company, value); }
        }

        public string Assistant
        {
            get { return _assistant; }
            set { Set(ref _assistant, value); }
        }

        public string TrialName
        {
            get { return _trialName; }
            set { Set(ref _trialName, value); }
        }

        public string Buyer
        {
            get { return _buyer; }
            set { Set(ref _buyer, value); }
        }

        public string Latitude
        {
            get { return _latitude; }
            set { Set(ref _latitude, value); }
        }

        public string Longitude
        {
            get { return _longitude; }
            set { Set(ref _longitude, value); }
        }

        public string Regulation
        {
            get { return _regulation; }
            set { Set(ref _regulation, value); }
        }

        public string EquipmentType
        {
            get { return _equipmentType; }
            set { Set(ref _equipmentType, value); }
        }

        public string EquipmentBrand
        {
            get { return _equipmentBrand; }
            set { Set(ref _equipmentBrand, value); }
        }

        public string CalibrationDate
        {
            get { return _calibrationDate; }
            set { Set(ref _calibrationDate, value); }
        }

        public string TipType
        {
            get { return _tipType; }
            set { Set(ref _tipType, value); }
        }

        public string TipAngle
        {
            get { return _tipAngle; }
            set { Set(ref _tipAngle, value); }
        }

        public string Lenght
        {
            get { return _lenght; }
            set { Set(ref _lenght, value); }
        }

        public string LenghtUnit
        {
            get { return _lenghtUnit; }
            set { Set(ref _lenghtUnit, value); }
        }

        public string Intervall
        {
            get { return _intervall; }
            set { Set(ref _intervall, value); }
        }

        public string IntervallUnit
        {
            get { return _intervallUnit; }
            set { Set(ref _intervallUnit, value); }
        }

        public string Diameter
        {
            get { return _diameter; }
            set { Set(ref _diameter, value); }
        }

        public string DiameterUnit
        {
            get { return _diameterUnit; }
            set { Set(ref _diameterUnit, value); }
        }

        public string Mass
        {
            get { return _mass; }
            set { Set(ref _mass, value); }
        }

        public string MassUnit
        {
            get { return _massUnit; }
            set { Set(ref _massUnit, value); }
        }

        public string MalletMass
        {
            get { return _malletMass; }
            set { Set(ref _malletMass, value); }
        }

        public string MalletMassUnit
        {
            get { return _malletMassUnit; }
            set { Set(ref _malletMassUnit, value); }
        }

        public string MalletProfondity
        {
            get { return _malletProfondity; }
            set { Set(ref _malletProfondity, value); }
        }

        public string MalletProfondityUnit
        {
            get { return _malletProfondityUnit; }
            set { Set(ref _malletProfondityUnit, value); }
        }

        public string Altitude
        {
            get { return _altitude; }
            set { Set(ref _altitude, value); }
        }

        public string AltitudeUnit
        {
            get { return _altitudeUnit; }
            set { Set(ref _altitudeUnit, value); }
        }

        public string Temperature
        {
            get { return _temperature; }
            set { Set(ref _temperature, value); }
        }

        public string TemperatureUnit
        {
            get { return _temperatureUnit; }
            set { Set(ref _temperatureUnit, value); }
        }

        public string Weather
        {
            get { return _weather; }
            set { Set(ref _weather, value); }
        }

        public string DepthStratum
        {
            get { return _depthStratum; }
            set { Set(ref _depthStratum, value); }
        }

        public string DepthStratumUnit
        {
            get { return _depthStratumUnit; }
            set { Set(ref _depthStratumUnit, value); }
        }

        public string Note
        {
            get { return _note; }
            set { Set(ref _note, value); }
        }

        public string TrialType
        {
            get { return _trialType; }
            set { Set(ref _trialType, value); }
        }

        /// <summary>
        /// NavigateToNextPage compares this with DateTime.Today by exact equality, so a value
        /// carrying a time of day other than midnight does not count as today.
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set { Set(ref _date, value); }
        }
        public bool Close
        {
            get { return _close; }
            set { Set(ref _close, value); }
        }

        public string MaxThrust
        {
            get { return _maxThrust; }
            set { Set(ref _maxThrust, value); }
        }
        public string MaxThrustUnit
        {
            get { return _maxThrustUnit; }
            set { Set(ref _maxThrustUnit, value); }
        }

        public string Extraction
        {
            get { return _extraction; }
            set { Set(ref _extraction, value); }
        }
        public string ExtractionUnit
        {
            get { return _extractionUnit; }
            set { Set(ref _extractionUnit, value); }
        }

        public string TipArea
        {
            get { return _tipArea; }
            set { Set(ref _tipArea, value); }
        }
        public string TipAreaUnit
        {
            get { return _tipAreaUnit; }
            set { Set(ref _tipAreaUnit, value); }
        }

        public string SideArea
        {
            get { return _sideArea; }
            set { Set(ref _sideArea, value); }
        }
        public string SideAreaUnit
        {
            get { return _sideAreaUnit; }
            set { Set(ref _sideAreaUnit, value); }
        }

        public string ExternalMass
        {
            get { return _externalMass; }
            set { Set(ref _externalMass, value); }
        }
        public string ExternalMassUnit
        {
            get { return _externalMassUnit; }
            set { Set(ref _externalMassUnit, value); }
        }

        public string InternalMass
        {
            get { return _internalMass; }
            set { Set(ref _internalMass, value); }
        }
        public string InternalMassUnit
        {
            get { return _internalMassUnit; }
            set { Set(ref _internalMassUnit, value); }
        }

        /// <summary>
        /// Only stores the services; every setting stays at its default until one of the
        /// SetTrialNameControllerDestination overloads fills it.
        /// </summary>
        public SettingsViewModel(INavigationService navigationService, IUserDialogs userDialogs, Ixneno.Common.IDatabaseRepository databaseRepository)
        {
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            _databaseRepository = databaseRepository;
        }

        /// <summary>
        /// Starts a new trial: the description becomes both the trial type and the trial name, and
        /// the other fields take the defaults of a fresh Configuration.
        /// </summary>
        public void SetTrialNameControllerDestination(string descrizione, DateTime trialDate)
        {
            TrialDescription = descrizione;

            // Must happen before the initializer below reads _configurationID, so the record
            // carries Id 0 and the next ConfigurationID read assigns a fresh id.
            _configurationID = 0;
            SetTrialNameControllerDestination(new Configuration
            {
                Id = _configurationID,
                TrialType = descrizione,
                Date = trialDate,
                TrialName = descrizione
            });
        }

        /// <summary>
        /// Copies a stored record into the view model, converting numeric values to text with
        /// ToString, which uses the current culture's format. Save parses that text back. Every
        /// assignment goes through a property setter, so the bound form is notified of each change.
        /// </summary>
        internal void SetTrialNameControllerDestination(Configuration configuration)
        {
            // Set directly rather than through the lazy getter, so a loaded record keeps its own
            // id; an Id of 0 leaves the id to be assigned later.
            _configurationID = configuration.Id;
            TrialDescription = configuration.TrialType;
            Operator = configuration.Operator;
            Altitude = configuration.Altitude.ToString();
            AltitudeUnit = configuration.AltitudeUnit;
            Assistant = configuration.Assistant;
            Buyer = configuration.Buyer;
            Company = configuration.Company;
            Date = configuration.Date;
            DepthStratum = configuration.DepthStratum.ToString();
            DepthStratumUnit = configuration.DepthStratumUnit;
            Diameter = configuration.Diameter.ToString();
            DiameterUnit = configuration.DiameterUnit;
            EquipmentBrand = configuration.EquipmentBrand;
            EquipmentType = configuration.EquipmentType;
            // The text produced here must be readable by Convert.ToDateTime in Save under the same
            // culture.
            CalibrationDate = configuration.CalibrationDate.ToString();
            Intervall = configuration.Intervall.ToString();
            IntervallUnit = configuration.IntervallUnit;
            Latitude = configuration.Latitude.ToString();
            Longitude = configuration.Longitude.ToString();
            Lenght = configuration.Lenght.ToString();
            LenghtUnit = configuration.LenghtUnit;
            MalletMass = configuration.MalletMass.ToString();
            MalletMassUnit = configuration.MalletMassUnit;
            MalletProfondity = configuration.MalletProfondity.ToString();
            MalletProfondityUnit = configuration.MalletProfondityUnit;
            Mass = configuration.Mass.ToString();
            MassUnit = configuration.MassUnit;
            Note = configuration.Note;
            Regulation = configuration.Regulation;
            Temperature = configuration.Temperature.ToString();
            TemperatureUnit = configuration.TemperatureUnit;
            TipAngle = configuration.TipAngle.ToString();
            TipType = configuration.TipType;
            TrialName = configuration.TrialName;
            TrialType = configuration.TrialType;
            Weather = configuration.Weather;
            MaxThrust = configuration.MaxThrust.ToString();
            MaxThrustUnit = configuration.MaxThrustUnit;
            Extraction = configuration.Extraction.ToString();
            ExtractionUnit = configuration.ExtractionUnit;
            TipArea = configuration.TipArea.ToString();
            TipAreaUnit = configuration.TipAreaUnit;
            SideArea = configuration.SideArea.ToString();
            SideAreaUnit = configuration.SideAreaUnit;
            ExternalMass = configuration.ExternalMass.ToString();
            ExternalMassUnit = configuration.ExternalMassUnit;
            InternalMass = configuration.InternalMass.ToString();
            InternalMassUnit = configuration.InternalMassUnit;
            // Close decides whether Save writes at all, so it must reflect the stored record.
            Close = configuration.Close;
        }

        /// <summary>
        /// Chooses among three destinations. A closed configuration goes to the closed view. An
        /// open trial dated today goes to the controller chosen by TrialDescription. Any other date
        /// steps back. Example: an open trial dated yesterday fails the date check and calls
        /// GoBack.
        /// </summary>
        public void NavigateToNextPage()
        {
            if (Close)
                _navigationService.NavigateTo(NameDefinitionViewController.ClosedViewController);
            else
                if (Date == DateTime.Today)
                _navigationService.NavigateTo(Navigation.GetController(TrialDescription));
            else
                _navigationService.GoBack();

        }

        /// <summary>
        /// Builds a new Configuration from the current values under ConfigurationID, which assigns
        /// a fresh id on first use. An empty CalibrationDate becomes the current time, and
        /// non-empty text that Convert.ToDateTime cannot parse throws FormatException before
        /// anything is saved.
        /// </summary>
        public void Save()
        {
            // A closed configuration is never overwritten. Save skips the write and only
            // navigates. An emptied number field is stored as 0.
            if (!Close)
                _databaseRepository.SaveConfiguration(new Configuration
                {
                    Id = ConfigurationID,
                    Operator = Operator,
                    Altitude = Ixneno.Utility.StringToDouble(Altitude),
                    AltitudeUnit = AltitudeUnit,
                    Assistant = Assistant,
                    Buyer = Buyer,
                    Company = Company,
                    Date = Date,
                    DepthStratum = Ixneno.Utility.StringToDouble(DepthStratum),
                    DepthStratumUnit = DepthStratumUnit,
                    Diameter = Ixneno.Utility.StringToDouble(Diameter),
                    DiameterUnit = DiameterUnit,
                    EquipmentBrand = EquipmentBrand,
                    EquipmentType = EquipmentType,
                    CalibrationDate = string.IsNullOrEmpty(CalibrationDate) ? DateTime.Now : Convert.ToDateTime(CalibrationDate),
                    Intervall = Ixneno.Utility.StringToDouble(Intervall),
                    IntervallUnit = IntervallUnit,
                    Latitude = Ixneno.Utility.StringToDouble(Latitude),
                    Longitude = Ixneno.Utility.StringToDouble(Longitude),
                    Lenght = Ixneno.Utility.StringToDouble(Lenght),
                    LenghtUnit = LenghtUnit,
                    MalletMass = Ixneno.Utility.StringToDouble(MalletMass),
                    MalletMassUnit = MalletMassUnit,
                    MalletProfondity = Ixneno.Utility.StringToDouble(MalletProfondity),
                    MalletProfondityUnit = MalletProfondityUnit,
                    Mass = Ixneno.Utility.StringToDouble(Mass),
                    MassUnit = MassUnit,
                    Note = Note,
                    Regulation = Regulation,
                    Temperature = Ixneno.Utility.StringToDouble(Temperature),
                    TemperatureUnit = TemperatureUnit,
                    TipAngle = Ixneno.Utility.StringToDouble(TipAngle),
                    TipType = TipType,
                    TrialName = TrialName,
                    TrialType = TrialType,
                    Weather = Weather,
                    MaxThrust = Ixneno.Utility.StringToDouble(MaxThrust),
                    MaxThrustUnit = MaxThrustUnit,
                    Extraction = Ixneno.Utility.StringToDouble(Extraction),
                    ExtractionUnit = ExtractionUnit,
                    TipArea = Ixneno.Utility.StringToDouble(TipArea),
                    TipAreaUnit = TipAreaUnit,
                    SideArea = Ixneno.Utility.StringToDouble(SideArea),
                    SideAreaUnit = SideAreaUnit,
                    ExternalMass = Ixneno.Utility.StringToDouble(ExternalMass),
                    ExternalMassUnit = ExternalMassUnit,
                    InternalMass = Ixneno.Utility.StringToDouble(InternalMass),
                    InternalMassUnit = InternalMassUnit,
                });
            // Runs whether or not the write happened, so a closed configuration still leaves the
            // page.
            NavigateToNextPage();
        }
        /// <summary>
        /// Reads ConfigurationID, which may assign a new id and then look up a record that does not
        /// exist yet; if the repository returns null, the result is false rather than an exception.
        /// </summary>
        public bool GetStatus()
        {
            var config = _databaseRepository.GetConfigurationById(ConfigurationID);
            return config?.Close ?? false;
        }

        /// <summary>
        /// Offers dates from ten years before today up to today. The selection is handled
        /// asynchronously by TheOnAction, not returned from this method.
        /// </summary>
        public void GetDataPicker()
        {
            var datePromptConfig = new DatePromptConfig
            {
                OkText = "Ok",
                CancelText = "Cancel",
                IsCancellable = true,
                MinimumDate = DateTime.Today.AddYears(-10),
                MaximumDate = DateTime.Today,
                Title = "DatePrompt Dialog",
                OnAction = TheOnAction
            };
            _userDialogs.DatePrompt(datePromptConfig);
        }

        /// <summary>
        /// The "d" pattern gives the current culture's short date, the same format
        /// Convert.ToDateTime reads back in Save.
        /// </summary>
        private void TheOnAction(DatePromptResult obj) => CalibrationDate = obj.SelectedDate.ToString("d");

        /// <summary>
        /// Shows a fixed alert and performs no check itself.
        /// </summary>
        public void ShowMessage()
        {
            _userDialogs.Alert("l'intervallo non è corretto");
        }

        /// <summary>
        /// Ensures location permission, then fills Latitude, Longitude and Altitude from one GPS
        /// fix. Any exception along the way, from the permission plugin or the geolocator, ends in
        /// a single generic alert instead of propagating to the caller.
        /// </summary>
        public async Task GetPositionAsync()
        {
            try
            {

                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                if (status != PermissionStatus.Granted)
                {
                    // On platforms that report a rationale is needed, the explanation alert is
                    // awaited so it is dismissed before the system prompt appears.
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
                    {
                        await _userDialogs.AlertAsync("Gunna need that location", "Need location", "OK");
                    }

                    // If the result lacks the Location key, status keeps its earlier, non-granted
                    // value and falls through to the denial branch below.
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                    //Best practice to always check that the key exists
                    if (results.ContainsKey(Permission.Location))
                        status = results[Permission.Location];
                }

                if (status == PermissionStatus.Granted)
                {
                    Position position = await CrossGeolocator.Current.GetPositionAsync();

                    // "##.00" always keeps two decimals but makes the integer digits optional, so
                    // 45.4642 gives "45.46" and 0.5 gives ".50"; the decimal separator follows the
                    // current culture.
                    Latitude = position.Latitude.ToString("##.00");
                    Longitude = position.Longitude.ToString("##.00");
                    // "F1" rounds to one decimal, so 122.37 becomes "122.4".
                    Altitude = position.Altitude.ToString("F1");

                }
                else if (status != PermissionStatus.Unknown)
                {
                  // Shown for explicit refusals such as Denied or Restricted; an Unknown status
                  // ends the method silently.
                  await _userDialogs.AlertAsync("Anable your location and try again.", "Location Denied", "OK");
                }
            }
            catch (Exception)
            {
                await _userDialogs.AlertAsync("Can not continue, try again.", "Location Denied", "OK");
            }
        }

        /// <summary>
        /// Sets the three position fields from text exactly as given, with none of the rounding or
        /// formatting GetPositionAsync applies.
        /// </summary>
        public void SetLocation(string latitude, string longitude, string altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }
    }
}
