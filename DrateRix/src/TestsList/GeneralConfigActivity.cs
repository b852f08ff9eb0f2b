/*
 * Collects and stores the general setup of a field trial on one Android screen: operator, company,
 * place, equipment, rod and mallet measures with their units, weather, notes and a calibration
 * date. Without a "ConfigId" extra the form starts from defaults, and the Next button saves a new
 * record through InsertValuesToDb. With one, SetValues loads the stored record, and the Next
 * button rewrites it through UpdateValuesToDb. After saving, the screen opens a DP or trench test
 * activity, a read-only view activity, or MainActivity, depending on the "position",
 * "fromCalendar" and "testDate" extras and on whether the record is closed. Inizialize must run
 * before any other view access, and SetValues runs after the default units are set so that stored
 * values replace them. GPS fixes fill latitude, longitude and altitude unless the loaded record is
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using Tellaza.Data.Models;
using Tellaza.Data.Repository;
using DrateRix.Activities.Model;
using DrateRix.Activities.Repositories;
using DrateRix.Activities.Interface;
using Application = Android.App.Application;
using Configuration = Tellaza.Data.Models.Configuration;
using Location = DrateRix.Activities.TestsList.Location;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Math = System.Math;
using System.Globalization;
using Ixneno.Common;
using System.Threading.Tasks;

namespace DrateRix.Activities.TestsList
{
    using MainActivity = global::DrateRix.MainActivity;
    /// <summary>
    /// The activity implements ILocationCoordinates so that the _location helper can pass
    /// coordinates back through GetLocationCoordinates. It implements View.IOnClickListener so that
    /// every drop-down field registered in Inizialize sends its taps to OnClick(View).
    /// </summary>
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class GeneralConfigActivity : AppCompatActivity, ILocationCoordinates, View.IOnClickListener
    {
        /// <summary>
        /// Shared helper for parsing text to int and double, converting picker dates, setting
        /// fonts, checking the rod fields and opening the info web page.
        /// </summary>
        public GeneralFunctions GeneralFunctions { get; } = new GeneralFunctions();
        /// <summary>
        /// Used only to mark empty mandatory fields through EditTextError when Next is pressed.
        /// </summary>
        private readonly ButtonVisibility _buttonVisibility = new ButtonVisibility();

        #region Constant

        private Toolbar _toolbar;
        private ImageButton _btnNext;
        private TextView _dateTextView, _etDataTaratura;
        /// <summary>
        /// Both are created in InizializeLocation. The listener is unregistered from the manager in
        /// OnDestroy.
        /// </summary>
        private LocationManager _locMgr;
        private LocationListener _locationListener;

        /// <summary>
        /// _selectedTestName is saved as TrialType on insert. testDate is read from the intent in
        /// IsEditableTest. _getDateTime is the last picked calibration date as text.
        /// _getEventDateTime, when present, takes priority as the record date in both save paths.
        /// </summary>
        private string _selectedTestName, testDate, _getDateTime, _getEventDateTime;
        /// <summary>
        /// Stays default(DateTime) until SetValues loads a stored date or the user picks one, so a
        /// new record saved without picking a date stores that default.
        /// </summary>
        private DateTime _calibrationDate;

        /// <summary>
        /// _getTextType is the TrialType of the loaded record. It is non-empty only after SetValues
        /// and decides whether Next goes through IsEditableTest. _config is the raw "ConfigId"
        /// extra, and _testName is the "TestId" extra.
        /// </summary>
        private string _getTextType, _config, _testName;
        /// <summary>
        /// These sections are hidden or shown for the trench layout, both in OnCreate and in
        /// SetValues.
        /// </summary>
        private LinearLayout _legendLayout, _linearLayoutMacchina, _linearLayoutTipo, _linearLayoutAsta, _linearLayout22;
        private ImageView _imageView27;

        private DatePicker datePicker1;
        private TextView _textviewScale, _textviewDrop, _textviewPp, _textviewSoil, _textviewShovel;

        /// <summary>
        /// These text views act as pick lists rather than free text. Inizialize makes them
        /// non-focusable, and their displayed text is exactly what gets saved, for example the unit
        /// strings.
        /// </summary>
        private AutoCompleteTextView _spLunghezzaUnit, _spIntervalloUnit, _spDiametroUnit, _spMassaaUnit,
            _spMassaMaglioUnit, _spVolataMaglioUnit, _spAltitudineUnit, _spTempUnit, _spProfonditaUnit, _spAreaPuntaUnit,
            _operatoreAutoCompleteTextView, _aziendAutoCompleteTextView, _macchinAutoCompleteTextView,
            _marcaAutoCompleteTextView, _tipoNormaAutoCompleteTextView;

        /// <summary>
        /// Free-text fields. Numeric ones are converted with StringToDouble only when a record is
        /// saved.
        /// </summary>
        private EditText _assistentEditText, _nomeProvaEditText, _aziendaCommEditText, _latitudeEditText, _longitudeEditText,
            _tipoPuntaEditText, _angoloEditText, _lunghezzaAstaEditText, _intervalloAstaEditText, _diametroAstaEditText,
            _massaAstaEditText, _massaMaglioEditText, _volataMaglioEditText, _altitudineEditText, _temperaturaEditText,
            _meteoEditText, _profonditaEditText, _noteEditText;

        Location _location;
        /// <summary>
        /// _dateTime is the record date computed just before each save. _calendarDate is the date
        /// part of the "testDate" extra.
        /// </summary>
        DateTime _dateTime, _calendarDate;
        /// <summary>
        /// _isClosed comes from the loaded record's Close flag. It makes the form read-only, stops
        /// GPS from overwriting coordinates, and sends Next to the view-only activities.
        /// _isEditableEvent is true only when "testDate" falls on today's date.
        /// </summary>
        private bool _isClosed, _isEditableEvent;
        /// <summary>
        /// The "position" extra. It is expected to be "1" (DP test) or "2" (trench test), because
        /// btnNext_Click reads it with int.Parse, which throws on non-numeric text.
        /// </summary>
        private string position;

        /// <summary>
        /// The two machine names from string resources. OnClick reuses the list whenever the
        /// machine field is tapped.
        /// </summary>
        IList<string> _macchinaList;
        /// <summary>
        /// _adapter is reassigned for each auto-complete field, because each view keeps its own
        /// reference once assigned. adapterModello stays null until a brand is chosen in the brand
        /// field.
        /// </summary>
        ArrayAdapter<string> _adapter, adapterModello;
        #endregion
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The system-bar background flag only applies from API 21 onward, so older devices
            // skip it.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            }
            // The layout must be inflated before any FindViewById call, here and in Inizialize.
            SetContentView(Resource.Layout.general_config);
            //Toolbar will now take on  toolbar activity
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            // This subscribes the event-style OnClick(object, EventArgs) overload, which opens the
            // info web page. The View overload handles the drop-down fields.
            _toolbar.FindViewById<ImageView>(Resource.Id.InfoImage).Click += OnClick;
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
            // Updates are requested before the views are looked up. Fixes arrive through the
            // listener on the main thread, which means OnCreate has already returned and the
            // fields already exist.
            InizializeLocation();
            _location = new Location();
            // Every later step reads view fields, so this lookup must come first.
            Inizialize();
            position = Intent.GetStringExtra("position");
            // The asterisk hints go on all eight fields even in the trench layout, where only
            // three of them are checked.
            MandatoryTextHint();
            // Position 2 is the trench test. It hides the mallet inputs and the machine, type and
            // rod sections and shows the legend. The same layout is applied again in SetValues
            // when an existing trench record is opened.
            if (GeneralFunctions.StringToInt(position) == 2)
            {
                HideElements();
                _legendLayout.Visibility = ViewStates.Visible;
                _linearLayoutMacchina.Visibility = ViewStates.Gone;
                _linearLayoutTipo.Visibility = ViewStates.Gone;
                _linearLayoutAsta.Visibility = ViewStates.Gone;
                _linearLayout22.Visibility = ViewStates.Gone;

            }
            _selectedTestName = Intent.GetStringExtra("selectedTestName");
            _getEventDateTime = Intent.GetStringExtra("dateTime");


            //auto complete operator
            List<string> operatorAutoCumplete = MainActivity.DaUtil.GetGetAllTrailsConfiguration().Select(l => l.Operator).Distinct().ToList();
            _adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleDropDownItem1Line, operatorAutoCumplete);
            _operatoreAutoCompleteTextView.Threshold = 1;
            _operatoreAutoCompleteTextView.Adapter = _adapter;

            //auto complete company
            List<string> companyAutoCumplete = MainActivity.DaUtil.GetGetAllTrailsConfiguration().Select(l => l.Company).Distinct().ToList();
            _adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleDropDownItem1Line, companyAutoCumplete);
            _aziendAutoCompleteTextView.Threshold = 1;
            _aziendAutoCompleteTextView.Adapter = _adapter;

            //auto complete macchina
            _macchinaList = new List<string>();
            _macchinaList.Add(Resources.GetString(Resource.String.penetrometroDinamicoHolland));
            _macchinaList.Add(Resources.GetString(Resource.String.penetrometroDinamicoSuperPesanteTG0704));
            _adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleDropDownItem1Line, _macchinaList);
            _macchinAutoCompleteTextView.Threshold = 1;
            _macchinAutoCompleteTextView.Adapter = _adapter;


            //spinner item
            var lenghtAdapter = new ArrayAdapter<string>(this, Resource.Layout.my_dialog_item, UnityRepository.GetAllLenghtDimensionUnit());
            lenghtAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var massAdapter = new ArrayAdapter<string>(this, Resource.Layout.my_dialog_item, UnityRepository.GetAllWheightUnit());
            massAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var temperatureAdapter = new ArrayAdapter<string>(this, Resource.Layout.my_dialog_item, UnityRepository.GetAllTemperatureUnit());
            temperatureAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);

            _spLunghezzaUnit.Adapter = lenghtAdapter;
            _spIntervalloUnit.Adapter = lenghtAdapter;
            _spDiametroUnit.Adapter = lenghtAdapter;
            _spVolataMaglioUnit.Adapter = lenghtAdapter;
            _spAltitudineUnit.Adapter = lenghtAdapter;
            _spProfonditaUnit.Adapter = lenghtAdapter;
            _spMassaaUnit.Adapter = massAdapter;
            _spMassaMaglioUnit.Adapter = massAdapter;
            _spTempUnit.Adapter = temperatureAdapter;

            // Defaults are picked by position in the repository lists. The length list must have
            // at least five entries, the mass list four and the temperature list one, or GetItem
            // throws. Reordering those lists changes these defaults.
            _spLunghezzaUnit.Text = lenghtAdapter.GetItem(1);
            _spIntervalloUnit.Text = lenghtAdapter.GetItem(1);
            _spDiametroUnit.Text = lenghtAdapter.GetItem(4);
            _spVolataMaglioUnit.Text = lenghtAdapter.GetItem(3);
            _spAltitudineUnit.Text = lenghtAdapter.GetItem(1);
            _spProfonditaUnit.Text = lenghtAdapter.GetItem(1);
            _spMassaaUnit.Text = massAdapter.GetItem(3);
            _spMassaMaglioUnit.Text = massAdapter.GetItem(3);
            _spTempUnit.Text = temperatureAdapter.GetItem(0);

            // Choosing a rod-length unit copies it into the interval unit, and the reverse.
            // Setting Text does not raise ItemClick, so the two handlers do not trigger each
            // other.
            _spLunghezzaUnit.ItemClick += _spLunghezzaUnit_ItemClick;
            _spIntervalloUnit.ItemClick += _spIntervalloUnit_ItemClick;

            // Choosing a brand prepares the model list, and choosing a model copies that model's
            // technical values into the form.
            _marcaAutoCompleteTextView.ItemClick += MarcaAutoCompleteTextViewOnItemClick;
            _tipoNormaAutoCompleteTextView.ItemClick += TipoNormaAutoCompleteTextViewOnItemClick;



            _etDataTaratura.Click += EtDataTaraturaOnClick;
            _btnNext.Click += btnNext_Click;
            // Editing either the rod length or the interval runs the same check. The check also
            // runs when SetValues or a model selection fills these fields from code.
            _lunghezzaAstaEditText.AfterTextChanged += IntervalloAstaEditTextOnAfterTextChanged;
            _intervalloAstaEditText.AfterTextChanged += IntervalloAstaEditTextOnAfterTextChanged;


            // A non-empty ConfigId means an existing record is being opened. Its stored values,
            // units included, replace the defaults set above.
            _config = Intent.GetStringExtra("ConfigId");
            _testName = Intent.GetStringExtra("TestId");
            if (!string.IsNullOrEmpty(_config))
            {
                SetValues(GeneralFunctions.StringToInt(_config));
            }

            // OnCreate does not wait for the returned task, so the screen finishes creating while
            // the helper starts location.
            TurnOnLocation();
        }




        /// <summary>
        /// The brand field lists machine names (see OnClick). This handler builds the model list
        /// for the chosen one by keeping the static DP records whose Macchina equals the selected
        /// text. The adapter is stored and is only attached when the model field is tapped.
        /// </summary>
        private void MarcaAutoCompleteTextViewOnItemClick(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            AutoCompleteTextView autoCompleteTextView = (AutoCompleteTextView)sender;
            var macchinaSelezionata = autoCompleteTextView.Text;
            adapterModello = new ArrayAdapter<string>(this, Resource.Layout.my_dialog_item, ProveRepository.GetAllDpStaticData(this).Where(y=>y.Macchina==macchinaSelezionata).Select(x => x.Modello).ToList());
            adapterModello.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
        }

        /// <summary>
        /// Asks for the best enabled provider that meets fine accuracy at medium power, and
        /// requests a fix every 2000 ms or every 1 m of movement. If no provider is enabled, only a
        /// toast is shown, and no updates are requested.
        /// </summary>
        private void InizializeLocation()
        {
            _locMgr = GetSystemService(LocationService) as LocationManager;
            _locationListener = new LocationListener(this);
            var criteriaForLocationService = new Criteria
            {
                Accuracy = Accuracy.Fine,
                PowerRequirement = Power.Medium
            };
            // Without a location service the method returns before requesting updates, so _locMgr
            // stays null.
            if (_locMgr == null)
                return;
            var bestProvider = _locMgr.GetBestProvider(criteriaForLocationService, true);
            if (!string.IsNullOrEmpty(bestProvider))
            {
                _locMgr.RequestLocationUpdates(bestProvider, 2000, 1, _locationListener);
            }
            else
            {
                Toast.MakeText(this, "Turn on GPS!", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Finds the first static DP record whose model equals the chosen text and copies its tip
        /// area, angle, rod length, interval, diameter, rod mass, mallet mass and drop into the
        /// form. If no record matches, the fields keep their current values. Setting the rod length
        /// and interval here also fires their text-changed check.
        /// </summary>
        private void TipoNormaAutoCompleteTextViewOnItemClick(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            AutoCompleteTextView autoCompleteTextView = (AutoCompleteTextView)sender;
            var modelloSelezionata = autoCompleteTextView.Text;
            MacchineDp tipoMacchina = ProveRepository.GetAllDpStaticData(this).FirstOrDefault(x => x.Modello == modelloSelezionata);
            if (tipoMacchina != null)
            {
             _tipoPuntaEditText.Text = tipoMacchina.AreaPunta;
             _angoloEditText.Text = tipoMacchina.Angolo;
             _lunghezzaAstaEditText.Text = tipoMacchina.LunghezzaAsta;
             _intervalloAstaEditText.Text = tipoMacchina.IntervalloAsta;
             _diametroAstaEditText.Text = tipoMacchina.DiametroAsta;
             _massaAstaEditText.Text = tipoMacchina.MassaAsta;
             _massaMaglioEditText.Text = tipoMacchina.MassaMaglio;
             _volataMaglioEditText.Text = tipoMacchina.VolataMaglio;
            }
        }


        private void IntervalloAstaEditTextOnAfterTextChanged(object sender, AfterTextChangedEventArgs afterTextChangedEventArgs)
        {
            // The check is skipped while the interval is empty. Otherwise both fields and their
            // current texts go to GeneralFunctions.IsInt32.
            if (!string.IsNullOrEmpty(_intervalloAstaEditText.Text))
            {
                GeneralFunctions.IsInt32(this, _lunghezzaAstaEditText, _intervalloAstaEditText, _lunghezzaAstaEditText.Text, _intervalloAstaEditText.Text);
            }
        }

        private void _spIntervalloUnit_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            string selectedValue = _spIntervalloUnit.Text;
            _spLunghezzaUnit.Text = selectedValue;
        }

        private void _spLunghezzaUnit_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            string selectedValue = _spLunghezzaUnit.Text;
            _spIntervalloUnit.Text = selectedValue;
        }

        /// <summary>
        /// Target of the toolbar info image subscription in OnCreate.
        /// </summary>
        private void OnClick(object sender, EventArgs eventArgs)
        {
            GeneralFunctions.OpenWebPage(this);
        }

        /// <summary>
        /// Loads the record with the given id and copies every stored value into the form. If the
        /// record is closed, every input is then disabled. It is called only from OnCreate, after
        /// the default units have been set.
        /// </summary>
        private void SetValues(int id)
        {
            // The layout choice here depends on the "TestId" extra, not on the stored TrialType.
            if (!String.IsNullOrEmpty(_testName) && _testName.Equals("TRINCEA ESPLORATIVA"))
            {
                HideElements();
                _legendLayout.Visibility = ViewStates.Visible;
                _linearLayoutMacchina.Visibility = ViewStates.Gone;
                _linearLayoutTipo.Visibility = ViewStates.Gone;
                _linearLayoutAsta.Visibility = ViewStates.Gone;
                _linearLayout22.Visibility = ViewStates.Gone;

            }
            Ixneno.Common.IConfiguration configuration;
            configuration = MainActivity.DaUtil.GetConfigurationById(id);

            // A non-empty trial type is what makes Next take the update path in IsEditableTest.
            _getTextType = configuration.TrialType;

            _isClosed = configuration.Close;

            // Stored unit strings are written as display text without checking them against the
            // adapter lists, so any saved string shows as it is.
            _spLunghezzaUnit.Text = configuration.LenghtUnit;
            _spIntervalloUnit.Text = configuration.IntervallUnit;
            _spDiametroUnit.Text = configuration.DiameterUnit;
            _spMassaaUnit.Text = configuration.MassUnit;
            _spMassaMaglioUnit.Text = configuration.MalletMassUnit;
            _spVolataMaglioUnit.Text = configuration.MalletProfondityUnit;
            _spAltitudineUnit.Text = configuration.AltitudeUnit;
            _spTempUnit.Text = configuration.TemperatureUnit;
            _spProfonditaUnit.Text = configuration.DepthStratumUnit;

            _operatoreAutoCompleteTextView.Text = configuration.Operator;
            _aziendAutoCompleteTextView.Text = configuration.Company;
            _macchinAutoCompleteTextView.Text = configuration.EquipmentType;
            _assistentEditText.Text = configuration.Assistant;
            _nomeProvaEditText.Text = configuration.TrialName;
            _aziendaCommEditText.Text = configuration.Buyer;
            _latitudeEditText.Text = configuration.Latitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".");
            _longitudeEditText.Text = configuration.Longitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".");
            _tipoNormaAutoCompleteTextView.Text = configuration.Regulation;
            _marcaAutoCompleteTextView.Text = configuration.EquipmentBrand;
            _tipoPuntaEditText.Text = configuration.TipType;
            // The tip area unit is fixed and is saved as TipAreaUnit. This overwrites
            // the "Cmq" set in Inizialize with "cmq".
            _spAreaPuntaUnit.Text = "cmq";
            // Numbers are formatted with the invariant culture, so the decimal separator is a dot
            // on every device locale.
            _angoloEditText.Text = configuration.TipAngle.ToString(CultureInfo.InvariantCulture);

            _lunghezzaAstaEditText.Text = configuration.Lenght.ToString(CultureInfo.InvariantCulture);
            _intervalloAstaEditText.Text = configuration.Intervall.ToString(CultureInfo.InvariantCulture);
            _diametroAstaEditText.Text = configuration.Diameter.ToString(CultureInfo.InvariantCulture);
            _massaAstaEditText.Text = configuration.Mass.ToString(CultureInfo.InvariantCulture);
            _massaMaglioEditText.Text = configuration.MalletMass.ToString(CultureInfo.InvariantCulture);
            _volataMaglioEditText.Text = configuration.MalletProfondity.ToString(CultureInfo.InvariantCulture);
            _altitudineEditText.Text = configuration.Altitude.ToString(CultureInfo.InvariantCulture);

            _temperaturaEditText.Text = configuration.Temperature.ToString(CultureInfo.InvariantCulture);

            _meteoEditText.Text = configuration.Weather;
            _profonditaEditText.Text = configuration.DepthStratum.ToString(CultureInfo.InvariantCulture);
            _noteEditText.Text = configuration.Note;
            // The stored calibration date is shown and kept for the next save. Picking a new date
            // changes the text and _calibrationDate.
            _calibrationDate = configuration.CalibrationDate;
            _etDataTaratura.Text = configuration.CalibrationDate.ToString("dd/MM/yyyy");

            // Closing is checked last, so the values are already filled in when the fields become
            // read-only.
            if (_isClosed)
            {
                DisableAllElements();
            }

        }

        /// <summary>
        /// Makes the form read-only for a closed record. The Next button stays enabled, so it can
        /// still open the view-only test screens.
        /// </summary>
        private void DisableAllElements()

        {
            _macchinAutoCompleteTextView.Enabled = false;
            _spLunghezzaUnit.Enabled = false;
            _spIntervalloUnit.Enabled = false;
            _spDiametroUnit.Enabled = false;
            _spMassaaUnit.Enabled = false;
            _spAreaPuntaUnit.Enabled = false;
            _spMassaMaglioUnit.Enabled = false;
            _spVolataMaglioUnit.Enabled = false;
            _spAltitudineUnit.Enabled = false;
            _spTempUnit.Enabled = false;
            _spProfonditaUnit.Enabled = false;
            _operatoreAutoCompleteTextView.Enabled = false;
            _aziendAutoCompleteTextView.Enabled = false;
            _macchinAutoCompleteTextView.Enabled = false;
            _assistentEditText.Enabled = false;
            _nomeProvaEditText.Enabled = false;
            _aziendaCommEditText.Enabled = false;
            _latitudeEditText.Enabled = false;
            _longitudeEditText.Enabled = false;
            _tipoNormaAutoCompleteTextView.Enabled = false;
            _marcaAutoCompleteTextView.Enabled = false;
            _tipoPuntaEditText.Enabled = false;
            _angoloEditText.Enabled = false;

            _lunghezzaAstaEditText.Enabled = false;
            _intervalloAstaEditText.Enabled = false;
            _diametroAstaEditText.Enabled = false;
            _massaAstaEditText.Enabled = false;
            _massaMaglioEditText.Enabled = false;
            _volataMaglioEditText.Enabled = false;
            _altitudineEditText.Enabled = false;

            _temperaturaEditText.Enabled = false;

            _meteoEditText.Enabled = false;
            _profonditaEditText.Enabled = false;
            _noteEditText.Enabled = false;
            _etDataTaratura.Enabled = false;

        }

        private void EtDataTaraturaOnClick(object sender, EventArgs eventArgs)
        {
            // The picker opens on today's date. DatePickerDialog months are zero-based, which is
            // why one is subtracted from the month.
            DateTime today = DateTime.Today;
            DatePickerDialog dialog = new DatePickerDialog(this, OnDateSet, today.Year, today.Month - 1, today.Day);
            dialog.DatePicker.MinDate = today.Millisecond;
            dialog.Show();

        }

        /// <summary>
        /// The picked date becomes the calibration date kept for the next save, and is shown as
        /// day/month/year. The slash in the pattern is the current culture's date separator.
        /// </summary>
        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            _calibrationDate = GeneralFunctions.getDateTime(e.Date);
            _getDateTime = e.Date.ToString("dd/MM/yyyy");
            _etDataTaratura.Text = _getDateTime;
        }

        /// <summary>
        /// Handles the Next button in three separate checks, not an else chain, so every check that
        /// matches runs. A position without "fromCalendar" inserts a record and opens a test. A
        /// position with "fromCalendar" inserts and returns to MainActivity. A loaded trial type
        /// then leads to IsEditableTest.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            var fromCalendar = Intent.GetStringExtra("fromCalendar");
            if (!string.IsNullOrEmpty(position) && string.IsNullOrEmpty(fromCalendar))
            {
                NewTestPositon(position);
            }

            if (!string.IsNullOrEmpty(position) && !string.IsNullOrEmpty(fromCalendar))
            {
                Intent intent = new Intent(Application.Context, typeof(MainActivity));
                // Only positions 1 and 2 have a case; any other number does nothing here.
                switch (int.Parse(position))
                {
                    case 1:
                        // The DP case requires the same eight fields that carry the asterisk
                        // hints. If one is missing, all eight are marked through MandatoryFields
                        // and nothing is saved.
                        if (!string.IsNullOrEmpty(_operatoreAutoCompleteTextView.Text)
                       && !string.IsNullOrEmpty(_aziendAutoCompleteTextView.Text)
                       && !string.IsNullOrEmpty(_lunghezzaAstaEditText.Text)
                       && !string.IsNullOrEmpty(_intervalloAstaEditText.Text)
                       && !string.IsNullOrEmpty(_diametroAstaEditText.Text)
                       && !string.IsNullOrEmpty(_tipoNormaAutoCompleteTextView.Text)
                       && !string.IsNullOrEmpty(_nomeProvaEditText.Text)
                       && !string.IsNullOrEmpty(_marcaAutoCompleteTextView.Text))
                        { 
                            InsertValuesToDb();
                            // Stores "2" under "startPage" in the default preferences before
                            // returning to MainActivity.
                            Preferences("2");
                            StartActivity(intent);
                        }
                        else
                        {
                            MandatoryFields();
                        }
                        break;
                    // The trench case requires only the trial name, operator and company, and
                    // marks only those three when one is empty.
                    case 2:
                        if (!string.IsNullOrEmpty(_operatoreAutoCompleteTextView.Text)
                        && !string.IsNullOrEmpty(_aziendAutoCompleteTextView.Text)
                        && !string.IsNullOrEmpty(_nomeProvaEditText.Text))
                        {
                            InsertValuesToDb();
                            Preferences("2");
                            StartActivity(intent);
                        }
                        else
                        {
                            _buttonVisibility.EditTextError(_nomeProvaEditText.Text, _nomeProvaEditText, this);
                            _buttonVisibility.EditTextError(_operatoreAutoCompleteTextView.Text, _operatoreAutoCompleteTextView, this);
                            _buttonVisibility.EditTextError(_aziendAutoCompleteTextView.Text, _aziendAutoCompleteTextView, this);
                        }
                        break;
                }
            }
            if (!string.IsNullOrEmpty(_getTextType))
            {
                IsEditableTest();
            }
        }

        /// <summary>
        /// Used when a new test is started outside the calendar flow. It saves a new record and
        /// then opens the DP or trench test screen with the interval, the rod length and the config
        /// id as extras.
        /// </summary>
        private void NewTestPositon(string position)
        {
            switch (int.Parse(position))
            {
                case 1:
                    if (!string.IsNullOrEmpty(_nomeProvaEditText.Text)
                       && !string.IsNullOrEmpty(_operatoreAutoCompleteTextView.Text)
                       && !string.IsNullOrEmpty(_aziendAutoCompleteTextView.Text)
                       && !string.IsNullOrEmpty(_lunghezzaAstaEditText.Text)
                       && !string.IsNullOrEmpty(_intervalloAstaEditText.Text)
                       && !string.IsNullOrEmpty(_diametroAstaEditText.Text)
                       && !string.IsNullOrEmpty(_tipoNormaAutoCompleteTextView.Text))
                    {
                        InsertValuesToDb();
                        // The "configId" extra carries _config as it came in the intent. It is not
                        // an id returned for the record just saved, because the SaveConfiguration
                        // result is not read.
                        Intent dpTestIntent = new Intent(Application.Context, typeof(DpTestActivity));
                        dpTestIntent.PutExtra("intervallo", _intervalloAstaEditText.Text);
                        dpTestIntent.PutExtra("lunghezzaAsta", _lunghezzaAstaEditText.Text);
                        dpTestIntent.PutExtra("configId", _config);
                        StartActivity(dpTestIntent);
                    }
                    else
                    {
                        MandatoryFields();
                    }
                    break;
                case 2:
                    if (!string.IsNullOrEmpty(_operatoreAutoCompleteTextView.Text)
                        && !string.IsNullOrEmpty(_aziendAutoCompleteTextView.Text)
                        && !string.IsNullOrEmpty(_nomeProvaEditText.Text))
                    {
                        InsertValuesToDb();
                        // The trench screen gets the interval and rod length texts as well, even
                        // though their section is hidden in this layout.
                        Intent trinceaTestIntent = new Intent(Application.Context, typeof(TrinceaTestActivity));
                        trinceaTestIntent.PutExtra("intervallo", _intervalloAstaEditText.Text);
                        trinceaTestIntent.PutExtra("lunghezzaAsta", _lunghezzaAstaEditText.Text);
                        trinceaTestIntent.PutExtra("configId", _config);
                        StartActivity(trinceaTestIntent);
                    }
                    else
                    {
                        _buttonVisibility.EditTextError(_nomeProvaEditText.Text, _nomeProvaEditText, this);
                        _buttonVisibility.EditTextError(_operatoreAutoCompleteTextView.Text, _operatoreAutoCompleteTextView, this);
                        _buttonVisibility.EditTextError(_aziendAutoCompleteTextView.Text, _aziendAutoCompleteTextView, this);
                    }
                    break;
            }
        }

        /// <summary>
        /// Calls EditTextError on each of the eight mandatory fields with its current text. Fields
        /// that are filled are passed too.
        /// </summary>
        public void MandatoryFields()
        {
            _buttonVisibility.EditTextError(_nomeProvaEditText.Text, _nomeProvaEditText, this);
            _buttonVisibility.EditTextError(_operatoreAutoCompleteTextView.Text, _operatoreAutoCompleteTextView, this);
            _buttonVisibility.EditTextError(_aziendAutoCompleteTextView.Text, _aziendAutoCompleteTextView, this);
            _buttonVisibility.EditTextError(_lunghezzaAstaEditText.Text, _lunghezzaAstaEditText, this);
            _buttonVisibility.EditTextError(_intervalloAstaEditText.Text, _intervalloAstaEditText, this);
            _buttonVisibility.EditTextError(_diametroAstaEditText.Text, _diametroAstaEditText, this);
            _buttonVisibility.EditTextError(_tipoNormaAutoCompleteTextView.Text, _tipoNormaAutoCompleteTextView, this);
            _buttonVisibility.EditTextError(_marcaAutoCompleteTextView.Text, _marcaAutoCompleteTextView, this);
        }

        /// <summary>
        /// Chooses what Next does for an existing record. Open and not dated today: update it and
        /// go to MainActivity. Open and dated today: update it and open the DP or trench test
        /// screen. Closed: nothing is saved, and the matching view-only screen opens.
        /// </summary>
        private void IsEditableTest()
        {
            testDate = Intent.GetStringExtra("testDate");
            _isEditableEvent = false;
            if (!string.IsNullOrEmpty(testDate))
            {
                // DateTime.Parse uses the current culture and throws on text it cannot read. Only
                // the date part is compared, so any time of day on today's date counts as
                // editable.
                _calendarDate = DateTime.Parse(testDate).Date;
                if (_calendarDate == DateTime.Now.Date)
                {
                    _isEditableEvent = true;
                }
            }
            if (!_isClosed)
            {
                if (!_isEditableEvent)
                {
                    UpdateValuesToDb();
                    Intent intent = new Intent(Application.Context, typeof(MainActivity));
                    StartActivity(intent);
                }
                else
                {
                    // For an open record dated today with a trial type other than "DP" or "TRINCEA
                    // ESPLORATIVA", no case matches and nothing is saved or opened.
                    switch (_getTextType)
                    {
                        case "DP":
                            UpdateValuesToDb();
                            Intent dpTestIntent = new Intent(Application.Context, typeof(DpTestActivity));
                            dpTestIntent.PutExtra("intervallo", _intervalloAstaEditText.Text);
                            dpTestIntent.PutExtra("lunghezzaAsta", _lunghezzaAstaEditText.Text);
                            dpTestIntent.PutExtra("configId", _config);
                            StartActivity(dpTestIntent);
                            break;
                        case "TRINCEA ESPLORATIVA":
                            UpdateValuesToDb();
                            Intent trinceaTestIntent = new Intent(Application.Context, typeof(TrinceaTestActivity));
                            trinceaTestIntent.PutExtra("intervallo", _intervalloAstaEditText.Text);
                            trinceaTestIntent.PutExtra("lunghezzaAsta", _lunghezzaAstaEditText.Text);
                            trinceaTestIntent.PutExtra("configId", _config);
                            StartActivity(trinceaTestIntent);
                            break;
                    }
                }
            }
            else
            {
                switch (_getTextType)
                {
                    case "DP":
                        Intent dpTestIntent = new Intent(Application.Context, typeof(DpTestViewActivity));
                        dpTestIntent.PutExtra("configId", _config);
                        StartActivity(dpTestIntent);
                        break;
                    case "TRINCEA ESPLORATIVA":
                        Intent trinceaTestIntent = new Intent(Application.Context, typeof(TrinceaTestViewActivity));
                        trinceaTestIntent.PutExtra("configId", _config);
                        StartActivity(trinceaTestIntent);
                        break;
                }
            }
        }

        /// <summary>
        /// Re-reads the stored record by _config, overwrites every form value on it and writes it
        /// back. The record date is taken from the "dateTime" extra first, then from "testDate",
        /// then from the current time. TrialType and Close are left as stored.
        /// </summary>
        private void UpdateValuesToDb()
        {
            if (!string.IsNullOrEmpty(_getEventDateTime))
            {
                _dateTime = DateTime.Parse(_getEventDateTime);
            }
            else if (!string.IsNullOrEmpty(testDate))
            {
                _dateTime = DateTime.Parse(testDate);
            }
            else
            {
                _dateTime = DateTime.Now;
            }
            // StringToInt turns the ConfigId text back into the numeric id used by SetValues.
            Ixneno.Common.IConfiguration configuration = MainActivity.DaUtil.GetConfigurationById(GeneralFunctions.StringToInt(_config));
            configuration.Operator = _operatoreAutoCompleteTextView.Text;
            configuration.Assistant = _assistentEditText.Text;
            configuration.Company = _aziendAutoCompleteTextView.Text;
            configuration.TrialName = _nomeProvaEditText.Text;
            configuration.Buyer = _aziendaCommEditText.Text;
            // Commas become dots before conversion, so a coordinate typed as 45,5 is passed on as
            // 45.5.
            configuration.Latitude = GeneralFunctions.StringToDouble(_latitudeEditText.Text.Replace(",", "."));
            configuration.Longitude = GeneralFunctions.StringToDouble(_longitudeEditText.Text.Replace(",", "."));
            configuration.Regulation = _tipoNormaAutoCompleteTextView.Text;
            configuration.EquipmentType = _macchinAutoCompleteTextView.Text;
            configuration.EquipmentBrand = _marcaAutoCompleteTextView.Text;
            configuration.TipType = _tipoPuntaEditText.Text;
            // The tip text is saved twice: as-is in TipType, and converted to a number in TipArea.
            configuration.TipArea = GeneralFunctions.StringToDouble(_tipoPuntaEditText.Text);
            // Saves the fixed tip-area unit text that was last set on this field.
            configuration.TipAreaUnit = _spAreaPuntaUnit.Text;
            configuration.TipAngle = GeneralFunctions.StringToDouble(_angoloEditText.Text);
            configuration.Lenght = GeneralFunctions.StringToDouble(_lunghezzaAstaEditText.Text);
            configuration.LenghtUnit = _spLunghezzaUnit.Text;
            configuration.Intervall = GeneralFunctions.StringToDouble(_intervalloAstaEditText.Text);
            configuration.IntervallUnit = _spIntervalloUnit.Text;
            configuration.Diameter = GeneralFunctions.StringToDouble(_diametroAstaEditText.Text);
            configuration.DiameterUnit = _spDiametroUnit.Text;
            configuration.Mass = GeneralFunctions.StringToDouble(_massaAstaEditText.Text);
            configuration.MassUnit = _spMassaaUnit.Text;
            configuration.MalletMass = GeneralFunctions.StringToDouble(_massaMaglioEditText.Text);
            configuration.MalletMassUnit = _spMassaMaglioUnit.Text;
            configuration.MalletProfondity = GeneralFunctions.StringToDouble(_volataMaglioEditText.Text);
            configuration.MalletProfondityUnit = _spVolataMaglioUnit.Text;
            configuration.Altitude = GeneralFunctions.StringToDouble(_altitudineEditText.Text);
            configuration.AltitudeUnit = _spAltitudineUnit.Text;
            configuration.Temperature = GeneralFunctions.StringToDouble(_temperaturaEditText.Text);
            configuration.TemperatureUnit = _spTempUnit.Text;
            configuration.Weather = _meteoEditText.Text;
            configuration.DepthStratum = GeneralFunctions.StringToDouble(_profonditaEditText.Text);
            configuration.DepthStratumUnit = _spProfonditaUnit.Text;
            configuration.Note = _noteEditText.Text;

            // _calibrationDate holds the date SetValues loaded, or the one picked since in OnDateSet.
            configuration.CalibrationDate = _calibrationDate;

            configuration.Date = _dateTime;

            MainActivity.DaUtil.UpdateConfiguration(configuration);
        }

        /// <summary>
        /// Saves a new record built from the form. Its record date is the "dateTime" extra if
        /// present, otherwise the current time; "testDate" is not consulted here. TrialType comes
        /// from the "selectedTestName" extra, and Close is not set.
        /// </summary>
        private void InsertValuesToDb()
        {
            if (!string.IsNullOrEmpty(_getEventDateTime))
            {
                _dateTime = DateTime.Parse(_getEventDateTime);
            }
            else
            {
                _dateTime = DateTime.Now;
            }
            // Field conversions match UpdateValuesToDb one for one, so a value round-trips the
            // same way whether it is inserted or updated.
            MainActivity.DaUtil.SaveConfiguration(new Configuration()
            {
                Operator = _operatoreAutoCompleteTextView.Text,
                Assistant = _assistentEditText.Text,
                Company = _aziendAutoCompleteTextView.Text,
                TrialName = _nomeProvaEditText.Text,
                Buyer = _aziendaCommEditText.Text,
                Latitude = GeneralFunctions.StringToDouble(_latitudeEditText.Text.Replace(",", ".")),
                Longitude = GeneralFunctions.StringToDouble(_longitudeEditText.Text.Replace(",", ".")),
                Regulation = _tipoNormaAutoCompleteTextView.Text,
                EquipmentType = _macchinAutoCompleteTextView.Text,
                EquipmentBrand = _marcaAutoCompleteTextView.Text,
                TipType = _tipoPuntaEditText.Text,
                TipArea = GeneralFunctions.StringToDouble(_tipoPuntaEditText.Text),
                TipAreaUnit = _spAreaPuntaUnit.Text,
                TipAngle = GeneralFunctions.StringToDouble(_angoloEditText.Text),
                Lenght = GeneralFunctions.StringToDouble(_lunghezzaAstaEditText.Text),
                LenghtUnit = _spLunghezzaUnit.Text,
                Intervall = GeneralFunctions.StringToDouble(_intervalloAstaEditText.Text),
                IntervallUnit = _spIntervalloUnit.Text,
                Diameter = GeneralFunctions.StringToDouble(_diametroAstaEditText.Text),
                DiameterUnit = _spDiametroUnit.Text,
                Mass = GeneralFunctions.StringToDouble(_massaAstaEditText.Text),
                MassUnit = _spMassaaUnit.Text,
                MalletMass = GeneralFunctions.StringToDouble(_massaMaglioEditText.Text),
                MalletMassUnit = _spMassaMaglioUnit.Text,
                MalletProfondity = GeneralFunctions.StringToDouble(_volataMaglioEditText.Text),
                MalletProfondityUnit = _spVolataMaglioUnit.Text,
                Altitude = GeneralFunctions.StringToDouble(_altitudineEditText.Text),
                AltitudeUnit = _spAltitudineUnit.Text,
                Temperature = GeneralFunctions.StringToDouble(_temperaturaEditText.Text),
                TemperatureUnit = _spTempUnit.Text,
                Weather = _meteoEditText.Text,
                DepthStratum = GeneralFunctions.StringToDouble(_profonditaEditText.Text),
                DepthStratumUnit = _spProfonditaUnit.Text,
                Note = _noteEditText.Text,
                TrialType = _selectedTestName,
                CalibrationDate = _calibrationDate,
                Date = _dateTime,

            });

        }

        /// <summary>
        /// The toolbar's up arrow just finishes this screen without saving.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        /// <summary>
        /// Passes this activity as both arguments to the location helper.
        /// </summary>
        public async Task TurnOnLocation()
        {
            await _location.TurnOnLocation(this, this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // OnCreate is the only place that requests updates, so they are removed only when the
            // screen is destroyed, and fixes go on arriving after the screen resumes.
            // _locMgr is null if the location service was not available, and that case is not
            // checked here.
            _locMgr.RemoveUpdates(_locationListener);
        }

        /// <summary>
        /// Each fix writes latitude, longitude and altitude with invariant formatting, but only
        /// while the record is open.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location)
        {
            try
            {
                if (!_isClosed)
                {
                    _latitudeEditText.Text = Convert.ToString(location.Latitude, CultureInfo.InvariantCulture);
                    _longitudeEditText.Text = Convert.ToString(location.Longitude, CultureInfo.InvariantCulture);
                    _altitudineEditText.Text = Convert.ToString(location.Altitude, CultureInfo.InvariantCulture);
                }
                IList<Address> addressList = new Geocoder(this).GetFromLocation(location.Latitude, location.Longitude, 5);
                var address = addressList.FirstOrDefault();
                if (address != null)
                {
                    var addressLine = address.GetAddressLine(0);
                    if (addressLine != null)
                    {
                        addressLine.Equals("");
                    }
                }
            }
            catch (Exception)
            {
                Log.Error("ERROR", "Status Changed: Temporarily Unavailable");
            }
        }

        /// <summary>
        /// This callback and the two that follow only log the same fixed message; none of them
        /// changes any state.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
            Log.Error("ERROR", "Status Changed: Temporarily Unavailable");

        }

        public void OnProviderEnabled(string provider)
        {
            Log.Error("ERROR", "Status Changed: Temporarily Unavailable");
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
            Log.Error("ERROR", "Status Changed: Temporarily Unavailable");
        }

        /// <summary>
        /// Looks up every view this screen uses. The picker-style fields get this activity as click
        /// listener and are made non-focusable, so a tap opens their list instead of the keyboard.
        /// The tip-area unit is made non-focusable too but gets no listener, so it stays fixed at
        /// its set text.
        /// </summary>
        private void Inizialize()
        {
            var linearLayout = FindViewById<LinearLayout>(Resource.Id.linearLayoutLuogoProva);
            _legendLayout = FindViewById<LinearLayout>(Resource.Id.legendLayout);
            _linearLayoutMacchina = FindViewById<LinearLayout>(Resource.Id.linearLayoutMacchina);
            _linearLayoutTipo = FindViewById<LinearLayout>(Resource.Id.linearLayoutTipo);
            _linearLayoutAsta = FindViewById<LinearLayout>(Resource.Id.linearLayoutAsta);
            _imageView27 = FindViewById<ImageView>(Resource.Id.imageView27);
            _linearLayout22 = FindViewById<LinearLayout>(Resource.Id.linearLayout22);
            _textviewScale = FindViewById<TextView>(Resource.Id.textviewScale);
            _textviewDrop = FindViewById<TextView>(Resource.Id.textviewDrop);
            _textviewPp = FindViewById<TextView>(Resource.Id.textviewPp);
            _textviewSoil = FindViewById<TextView>(Resource.Id.textviewSoil);
            _textviewShovel = FindViewById<TextView>(Resource.Id.textviewShovel);
            _spLunghezzaUnit = FindViewById<AutoCompleteTextView>(Resource.Id.spLunghezzaAstaUnit);
            _spIntervalloUnit = FindViewById<AutoCompleteTextView>(Resource.Id.spIntervalloStampateUnit);
            _spDiametroUnit = FindViewById<AutoCompleteTextView>(Resource.Id.spDiametroAstaUnit);
            _spMassaaUnit = FindViewById<AutoCompleteTextView>(Resource.Id.spMassaAstaUnit);
            _spMassaMaglioUnit = FindViewById<AutoCompleteTextView>(Resource.Id.spMassaMaglioUnit);
            _spVolataMaglioUnit = FindViewById<AutoCompleteTextView>(Resource.Id.spVolataMaglioUnit);
            _spAltitudineUnit = FindViewById<AutoCompleteTextView>(Resource.Id.spAltitudineUnit);
            _spTempUnit = FindViewById<AutoCompleteTextView>(Resource.Id.spTempUnit);
            _spProfonditaUnit = FindViewById<AutoCompleteTextView>(Resource.Id.spProfonditaUnit);
            _spAreaPuntaUnit = FindViewById<AutoCompleteTextView>(Resource.Id.spAreaPuntaUnit);
            _spAreaPuntaUnit.Text = "Cmq";
            _operatoreAutoCompleteTextView = FindViewById<AutoCompleteTextView>(Resource.Id.operatoreAutoCompleteTextView);
            _aziendAutoCompleteTextView = FindViewById<AutoCompleteTextView>(Resource.Id.aziendAutoCompleteTextView);
            _macchinAutoCompleteTextView = FindViewById<AutoCompleteTextView>(Resource.Id.macchinAutoCompleteTextView);
            _marcaAutoCompleteTextView = FindViewById<AutoCompleteTextView>(Resource.Id.marcaAutoCompleteTextView);
            _tipoNormaAutoCompleteTextView = FindViewById<AutoCompleteTextView>(Resource.Id.tipoNormaAutoCompleteTextView);
            _assistentEditText = FindViewById<EditText>(Resource.Id.assistentEditText);
            _nomeProvaEditText = FindViewById<EditText>(Resource.Id.nomeProvaEditText);
            _aziendaCommEditText = FindViewById<EditText>(Resource.Id.aziendaCommEditText);
            _latitudeEditText = FindViewById<EditText>(Resource.Id.latitudeEditText);
            _longitudeEditText = FindViewById<EditText>(Resource.Id.longitudeEditText);
            _tipoPuntaEditText = FindViewById<EditText>(Resource.Id.tipoPuntaEditText);
            _angoloEditText = FindViewById<EditText>(Resource.Id.angoloEditText);
            _lunghezzaAstaEditText = FindViewById<EditText>(Resource.Id.lunghezzaAstaEditText);
            _intervalloAstaEditText = FindViewById<EditText>(Resource.Id.intervalloAstaEditText);
            _diametroAstaEditText = FindViewById<EditText>(Resource.Id.diametroAstaEditText);
            _massaAstaEditText = FindViewById<EditText>(Resource.Id.massaAstaEditText);
            _massaMaglioEditText = FindViewById<EditText>(Resource.Id.massaMaglioEditText);
            _volataMaglioEditText = FindViewById<EditText>(Resource.Id.volataMaglioEditText);
            _altitudineEditText = FindViewById<EditText>(Resource.Id.altitudineEditText);
            _temperaturaEditText = FindViewById<EditText>(Resource.Id.temperaturaEditText);
            _meteoEditText = FindViewById<EditText>(Resource.Id.meteoEditText);
            _profonditaEditText = FindViewById<EditText>(Resource.Id.profonditaEditText);
            _noteEditText = FindViewById<EditText>(Resource.Id.noteEditText);
            _etDataTaratura = FindViewById<TextView>(Resource.Id.etDataTaratura);
            // Fonts are overridden starting from the place section's layout.
            GeneralFunctions.OverrideFont(this, linearLayout);
            _btnNext = FindViewById<ImageButton>(Resource.Id.btnNext);
            _macchinAutoCompleteTextView.SetOnClickListener(this);
            _spLunghezzaUnit.SetOnClickListener(this);
            _spIntervalloUnit.SetOnClickListener(this);
            _spDiametroUnit.SetOnClickListener(this);
            _spMassaaUnit.SetOnClickListener(this);
            _spMassaMaglioUnit.SetOnClickListener(this);
            _spVolataMaglioUnit.SetOnClickListener(this);
            _spAltitudineUnit.SetOnClickListener(this);
            _spTempUnit.SetOnClickListener(this);
            _spProfonditaUnit.SetOnClickListener(this);
            _marcaAutoCompleteTextView.SetOnClickListener(this);
            _tipoNormaAutoCompleteTextView.SetOnClickListener(this);
            DisableEditText(_macchinAutoCompleteTextView);
            DisableEditText(_spLunghezzaUnit);
            DisableEditText(_spIntervalloUnit);
            DisableEditText(_spDiametroUnit);
            DisableEditText(_spMassaaUnit);
            DisableEditText(_spMassaMaglioUnit);
            DisableEditText(_spVolataMaglioUnit);
            DisableEditText(_spAltitudineUnit);
            DisableEditText(_spTempUnit);
            DisableEditText(_spProfonditaUnit);
            DisableEditText(_marcaAutoCompleteTextView);
            DisableEditText(_tipoNormaAutoCompleteTextView);
            DisableEditText(_spAreaPuntaUnit);


        }

        /// <summary>
        /// Hides the mallet mass and drop inputs with their units. The image is made Invisible
        /// rather than Gone, so it still takes up its space.
        /// </summary>
        private void HideElements()
        {
            _massaMaglioEditText.Visibility = ViewStates.Gone;
            _spMassaMaglioUnit.Visibility = ViewStates.Gone;
            _volataMaglioEditText.Visibility = ViewStates.Gone;
            _imageView27.Visibility = ViewStates.Invisible;
            _spVolataMaglioUnit.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Builds fresh unit, machine and adapters on every tap, attaches the one that matches the
        /// tapped field and opens its drop-down. The machine list for the brand field comes from
        /// the static DP data with duplicates removed.
        /// </summary>
        public void OnClick(View v)
        {
            var lenghtAdapter = new ArrayAdapter<string>(this, Resource.Layout.my_dialog_item, UnityRepository.GetAllLenghtDimensionUnit());
            lenghtAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var massAdapter = new ArrayAdapter<string>(this, Resource.Layout.my_dialog_item, UnityRepository.GetAllWheightUnit());
            massAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var temperatureAdapter = new ArrayAdapter<string>(this, Resource.Layout.my_dialog_item, UnityRepository.GetAllTemperatureUnit());
            temperatureAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            ArrayAdapter<string> macchineSelected = new ArrayAdapter<string>(this, Resource.Layout.my_dialog_item, ProveRepository.GetAllDpStaticData(this).Select(x=>x.Macchina).Distinct().ToList());
            macchineSelected.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            switch (v.Id)
            {
                case Resource.Id.macchinAutoCompleteTextView:
                    _adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleDropDownItem1Line, _macchinaList);
                    _macchinAutoCompleteTextView.Threshold = 1;
                    _macchinAutoCompleteTextView.Adapter = _adapter;
                    _macchinAutoCompleteTextView.ShowDropDown();
                    break;
                case Resource.Id.spLunghezzaAstaUnit:
                    _spLunghezzaUnit.Adapter = lenghtAdapter;
                    _spLunghezzaUnit.ShowDropDown();
                    break;
                case Resource.Id.spIntervalloStampateUnit:
                    _spIntervalloUnit.Adapter = lenghtAdapter;
                    _spIntervalloUnit.ShowDropDown();
                    break;
                case Resource.Id.spDiametroAstaUnit:
                    _spDiametroUnit.Adapter = lenghtAdapter;
                    _spDiametroUnit.ShowDropDown();
                    break;
                case Resource.Id.spMassaAstaUnit:
                    _spMassaaUnit.Adapter = massAdapter;
                    _spMassaaUnit.ShowDropDown();
                    break;
                case Resource.Id.spMassaMaglioUnit:
                    _spMassaMaglioUnit.Adapter = massAdapter;
                    _spMassaMaglioUnit.ShowDropDown();
                    break;
                case Resource.Id.spVolataMaglioUnit:
                    _spVolataMaglioUnit.Adapter = lenghtAdapter;
                    _spVolataMaglioUnit.ShowDropDown();
                    break;
                case Resource.Id.spAltitudineUnit:
                    _spAltitudineUnit.Adapter = lenghtAdapter;
                    _spAltitudineUnit.ShowDropDown();
                    break;
                case Resource.Id.spTempUnit:
                    _spTempUnit.Adapter = temperatureAdapter;
                    _spTempUnit.ShowDropDown();
                    break;
                case Resource.Id.spProfonditaUnit:
                    _spProfonditaUnit.Adapter = lenghtAdapter;
                    _spProfonditaUnit.ShowDropDown();
                    break;
                case Resource.Id.marcaAutoCompleteTextView:
                    _marcaAutoCompleteTextView.Adapter = macchineSelected;
                    _marcaAutoCompleteTextView.ShowDropDown();
                    // Choosing a brand clears the model, because the model list depends on the
                    // brand chosen.
                    _tipoNormaAutoCompleteTextView.Text = "";
                    break;
                case Resource.Id.tipoNormaAutoCompleteTextView:
                    // The model field shows the list built in MarcaAutoCompleteTextViewOnItemClick
                    // for the last chosen brand.
                    _tipoNormaAutoCompleteTextView.Adapter = adapterModello;
                    _tipoNormaAutoCompleteTextView.ShowDropDown();
                    break;
            }
        }

        /// <summary>
        /// Turns a text field into a tap-to-pick field. It cannot take focus, so no keyboard or
        /// cursor appears, but it stays clickable so OnClick(View) runs. Its text can still be set
        /// from code.
        /// </summary>
        private void DisableEditText(AutoCompleteTextView autoCompleteTextView)
        {
            autoCompleteTextView.Focusable = false;
            autoCompleteTextView.Clickable = true;
            autoCompleteTextView.SetCursorVisible(false);
        }

        /// <summary>
        /// Apply writes the edit to the default shared preferences without waiting for the disk
        /// write.
        /// </summary>
        public void Preferences(string value)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(this).Edit();
            prefs.PutString("startPage", value);
            prefs.Apply();
        }

        /// <summary>
        /// The " *" suffix marks the fields that the DP case of btnNext_Click requires.
        /// </summary>
        public void MandatoryTextHint()
        {
            _operatoreAutoCompleteTextView.Hint = Resources.GetString(Resource.String.hintOperatoreProva) + " *";
            _aziendAutoCompleteTextView.Hint = Resources.GetString(Resource.String.aziendaCommittente) + " *";
            _lunghezzaAstaEditText.Hint = Resources.GetString(Resource.String.lunghezzaAsta) + " *";
            _intervalloAstaEditText.Hint = Resources.GetString(Resource.String.intervalloAsta) + " *";
            _diametroAstaEditText.Hint = Resources.GetString(Resource.String.diametroAsta) + " *";
            _tipoNormaAutoCompleteTextView.Hint = Resources.GetString(Resource.String.tipoNorma) + " *";
            _nomeProvaEditText.Hint = Resources.GetString(Resource.String.nomeProva) + " *";
            _marcaAutoCompleteTextView.Hint = Resources.GetString(Resource.String.marca) + " *";
        }

        /// <summary>
        /// This is the callback for coordinates from _location.TurnOnLocation and the location
        /// listener. Like OnLocationChanged, it leaves a closed configuration's coordinates as stored.
        /// </summary>
        public void GetLocationCoordinates(double latitude, double longitude, double altitude)
        {
            // A closed record keeps its stored coordinates.
            if (_isClosed) return;
            _latitudeEditText.Text = Convert.ToString(latitude, CultureInfo.InvariantCulture);
            _longitudeEditText.Text = Convert.ToString(longitude, CultureInfo.InvariantCulture);
            _altitudineEditText.Text = Convert.ToString(altitude, CultureInfo.InvariantCulture);
        }
    }
}
