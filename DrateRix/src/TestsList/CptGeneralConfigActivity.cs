/*
 * Runs the general settings form for a CPT trial and saves it as a configuration record through
 * MainActivity.DaUtil. OnCreate binds the views in Inizialize, fills the suggestion lists and
 * default units, attaches the handlers and, when a ConfigId extra is present, loads that stored
 * record through SetValues. The next button checks eight mandatory fields and then inserts a new
 * record, or, for a loaded record, updates it or opens a read-only view depending on its closed
 * flag and date. Fields such as _config, _getTextType, _isClosed, _calibrationDate and _dateTime
 * carry state from loading to saving. Location updates requested at creation are removed in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Ixneno.Common;
using Tellaza.Data.Models;
using Tellaza.Data.Repository;
using DrateRix.Activities.Interface;
using DrateRix.Activities.Model;
using DrateRix.Activities.Repositories;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace DrateRix.Activities.TestsList
{
    using MainActivity = global::DrateRix.MainActivity;
    /// <summary>
    /// Locked to portrait, so turning the device does not recreate the activity and rebuild the
    /// form from the intent extras while the user is typing.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class CptGeneralConfigActivity : AppCompatActivity,ILocationCoordinates, View.IOnClickListener
    {
        Toolbar _toolbar;

        /// <summary>
        /// The arrow button whose click runs btnNext_Click, the single place where the form is
        /// validated and saved.
        /// </summary>
        private ImageButton _btnNext;
        private TextView _dateTextView;
        /// <summary>
        /// Calibration date text in dd/MM/yyyy form. It is written by OnDateSet, by the fallback
        /// spinner dialog and by SetValues, and it counts as one of the mandatory fields.
        /// </summary>
        private TextView _etDataTaratura;
        /// <summary>
        /// Both the manager and the listener are kept in fields so that OnDestroy can remove the
        /// same listener instance that InizializeLocation registered.
        /// </summary>
        private LocationManager _locMgr;
        private LocationListener _locationListener;

        /// <summary>
        /// Value of the selectedTestName extra. InsertValuesToDb stores it as TrialType;
        /// UpdateValuesToDb never touches TrialType.
        /// </summary>
        private string _selectedTestName;
        /// <summary>
        /// Set from the testDate extra each time IsEditableTest runs. UpdateValuesToDb uses it as
        /// the second choice for the saved date, so IsEditableTest has to run before the update.
        /// </summary>
        private string testDate;
        private string _getDateTime;
        /// <summary>
        /// The dateTime extra. When it is present it is parsed and takes precedence as the record's
        /// Date, both on insert and on update.
        /// </summary>
        private string _getEventDateTime;
        /// <summary>
        /// Holds default(DateTime) until the date picker, the spinner dialog or SetValues assigns
        /// it. It is saved unchanged as CalibrationDate.
        /// </summary>
        private DateTime _calibrationDate;

        /// <summary>
        /// TrialType of the record loaded by SetValues. When it is non-empty, btnNext_Click goes
        /// through IsEditableTest. There, "CPT" is the single type that leads to another screen
        /// when the record is closed or dated today.
        /// </summary>
        private string _getTextType;
        /// <summary>
        /// Raw ConfigId extra. It is converted with StringToInt to load or update the record, and
        /// it is passed on unchanged as the configId extra.
        /// </summary>
        string _config;
        /// <summary>
        /// Request code that OnActivityResult compares against incoming results.
        /// </summary>
        private const int _requestCheckSettings = 991;

        /// <summary>
        /// Unit pickers. Inizialize makes them non-focusable, so a tap opens a drop-down instead of
        /// the keyboard. OnCreate gives them adapters and default text, and OnClick assigns the
        /// adapters again before each drop-down.
        /// </summary>
        AutoCompleteTextView _spLunghezzaUnit, _spIntervalloUnit, _spDiametroUnit, _spMassaEsternaUnit, _spMassaInternaUnit,
            _spAltitudineUnit, _spTempUnit, _spProfonditaUnit,  _spCapacitaSpinta, _spCapacitaEstrazione, _spAreaDellaPunta, _spAreaLaterale;

        /// <summary>
        /// Operator, company and machine suggest values already saved in earlier configurations.
        /// Brand behaves like a picker whose list is the machine names from the static CPT data.
        /// </summary>
        AutoCompleteTextView _operatoreAutoCompleteTextView,_marcaAutoCompleteTextView, _aziendAutoCompleteTextView, _macchinAutoCompleteTextView;

        EditText _assistentEditText;
        EditText _nomeProvaEditText, _aziendaCommEditText, _latitudeEditText,
            _longitudeEditText, _tipoNormaEditText, _capacitaSpintaEditText, _capacitaEstrazioneEditText,
            _tipoPuntaEditText, _areaDellaPuntaEditText, _areaLateraleEditText, _lunghezzaAstaEditText,
            _intervalloAstaEditText, _diametroAstaEditText, _massaAstaEsternaEditText, _massaAstaInternaEditText, _massaAstaTotaleEditText, _altitudineEditText,
            _temperaturaEditText, _meteoEditText, _profonditaEditText, _noteEditText;

        /// <summary>
        /// Date written as the record's Date. It is recomputed right before every insert or update,
        /// so no earlier value is ever reused.
        /// </summary>
        DateTime _dateTime;
        /// <summary>
        /// Date part of testDate, compared with today's date to decide whether a stored record may
        /// be continued.
        /// </summary>
        DateTime _calendarDate;
        /// <summary>
        /// _isClosed comes from the stored record's Close flag. _isEditableEvent is true only when
        /// testDate falls on the current day.
        /// </summary>
        bool _isClosed, _isEditableEvent;

        /// <summary>
        /// Marks the empty mandatory fields when validation fails.
        /// </summary>
        private readonly ButtonVisibility _buttonVisibility = new ButtonVisibility();

        public GeneralFunctions GeneralFunctions { get; } = new GeneralFunctions();

        /// <summary>
        /// The position extra. The two insert branches of btnNext_Click run only when it is
        /// non-empty.
        /// </summary>
        private string _position;

        /// <summary>
        /// Created in OnCreate and used by TurnOnLocation, which is called at the end of OnCreate.
        /// </summary>
        private Location _location;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Base creation must run before the window, content view and action bar are touched.
            base.OnCreate(savedInstanceState);
            // DrawsSystemBarBackgrounds exists from Lollipop on, so the flag is added only on
            // those versions.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            }

            // The layout must be inflated before any FindViewById call, including those in
            // Inizialize.
            SetContentView(Resource.Layout.PT_Details);

            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

            // With the toolbar as action bar, the home/up button arrives in OnOptionsItemSelected,
            // which finishes the activity.
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            // The logo click goes to the OnClick(object, EventArgs) overload, which opens a web
            // page. It does not go to the view dispatcher OnClick(View).
            ImageView appLogo = _toolbar.FindViewById<ImageView>(Resource.Id.app_logo);
            appLogo.Click += OnClick;

            // Keeps the soft keyboard closed when the form first appears, even if a field would
            // get focus.
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);

            // Registers for location updates first. Inizialize must come before every later step
            // in OnCreate, because each of them reads the view fields it binds.
            InizializeLocation();
            _location = new Location();
            Inizialize();


            _position = Intent.GetStringExtra("position");

            _selectedTestName = Intent.GetStringExtra("selectedTestName");
            _getEventDateTime = Intent.GetStringExtra("dateTime");


            // Each of the three suggestion lists reads the full configuration list again and keeps
            // distinct values. With Threshold 1, suggestions appear after one typed character.
            List<string> operators = MainActivity.DaUtil.GetGetAllTrailsConfiguration()
                .Select(l => l.Operator)
                .Distinct()
                .ToList();

            ArrayAdapter operatorAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, operators);
            _operatoreAutoCompleteTextView.Threshold = 1;
            _operatoreAutoCompleteTextView.Adapter = operatorAdapter;

            List<string> companies = MainActivity.DaUtil.GetGetAllTrailsConfiguration()
                .Select(l => l.Company)
                .Distinct()
                .ToList();

            // The same local variable is reused for the company and machine adapters. Each field
            // keeps its own adapter instance.
            operatorAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, companies);
            _aziendAutoCompleteTextView.Threshold = 1;
            _aziendAutoCompleteTextView.Adapter = operatorAdapter;

            List<string> macchine = MainActivity.DaUtil.GetGetAllTrailsConfiguration()
                .Select(l => l.EquipmentType)
                .Distinct()
                .ToList();

            operatorAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, macchine);
            _macchinAutoCompleteTextView.Threshold = 1;
            _macchinAutoCompleteTextView.Adapter = operatorAdapter;

            // The generic ArrayAdapter<string> is used so that GetItem returns strings for the
            // default texts below. Each adapter instance is shared by every picker of the same
            // kind.
            var unitMeasurements = new ArrayAdapter<string>(this, Resource.Layout.spinner_item_white, UnityRepository.GetAllLenghtDimensionUnit());
            unitMeasurements.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var massUnit = new ArrayAdapter<string>(this, Resource.Layout.spinner_item_white, UnityRepository.GetAllWheightUnit());
            massUnit.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var temperatureUnit = new ArrayAdapter<string>(this, Resource.Layout.spinner_item_white, UnityRepository.GetAllTemperatureUnit());
            temperatureUnit.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var powerUnit = new ArrayAdapter<string>(this, Resource.Layout.spinner_item_white, UnityRepository.GetAllPowerUnit());
            powerUnit.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var areaUnit = new ArrayAdapter<string>(this, Resource.Layout.spinner_item_white, UnityRepository.GetAllAreaUnit());
            areaUnit.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);

            _spLunghezzaUnit.Adapter = unitMeasurements;
            _spIntervalloUnit.Adapter = unitMeasurements;
            _spDiametroUnit.Adapter = unitMeasurements;
            _spAltitudineUnit.Adapter = unitMeasurements;
            _spProfonditaUnit.Adapter = unitMeasurements;
            _spMassaInternaUnit.Adapter = massUnit;
            _spMassaEsternaUnit.Adapter = massUnit;
            _spTempUnit.Adapter = temperatureUnit;
            _spCapacitaSpinta.Adapter = powerUnit;
            _spCapacitaEstrazione.Adapter = powerUnit;
            _spAreaLaterale.Adapter = areaUnit;
            _spAreaDellaPunta.Adapter = areaUnit;


            // Default units are picked by position in the repository lists, so reordering those
            // lists changes the defaults, and each list needs more entries than the highest index
            // used. SetValues later overwrites these defaults for a loaded record.
            _spLunghezzaUnit.Text = unitMeasurements.GetItem(1);
            _spIntervalloUnit.Text = unitMeasurements.GetItem(1);
            _spDiametroUnit.Text = unitMeasurements.GetItem(4);
            _spAltitudineUnit.Text = unitMeasurements.GetItem(1);
            _spProfonditaUnit.Text = unitMeasurements.GetItem(1);
            _spMassaInternaUnit.Text = massUnit.GetItem(3);
            _spMassaEsternaUnit.Text = massUnit.GetItem(3);
            _spTempUnit.Text = temperatureUnit.GetItem(0);
            _spCapacitaSpinta.Text = powerUnit.GetItem(2);
            _spCapacitaEstrazione.Text = powerUnit.GetItem(2);
            _spAreaLaterale.Text = areaUnit.GetItem(3);
            _spAreaDellaPunta.Text = areaUnit.GetItem(3);

            // Length and interval units are linked, so picking one copies it to the other. Picking
            // a brand fills the equipment fields from the static CPT data.
            _spLunghezzaUnit.ItemClick += _spLunghezzaUnit_ItemClick;
            _spIntervalloUnit.ItemClick += _spIntervalloUnit_ItemClick;
            _marcaAutoCompleteTextView.ItemClick += MarcaAutoCompleteTextViewOnItemClick;


            MandatoryTextHint();
            _btnNext.Click += btnNext_Click;


            // Length and interval share one handler, so editing either runs the same check on both
            // values.
            _lunghezzaAstaEditText.AfterTextChanged += IntervalloAstaEditTextOnAfterTextChanged;
            _intervalloAstaEditText.AfterTextChanged += IntervalloAstaEditTextOnAfterTextChanged;
            // Editing either mass recomputes the total from both fields.
            _massaAstaEsternaEditText.AfterTextChanged += MassaAstaEsternaEditTextOnAfterTextChanged;
            _massaAstaInternaEditText.AfterTextChanged += MassaAstaInternaEditTextOnAfterTextChanged;

            // The record is loaded after the defaults and text handlers are attached. Its values
            // therefore replace the defaults, and setting the mass and length texts fires the
            // handlers above.
            _config = Intent.GetStringExtra("ConfigId");

            if (!string.IsNullOrEmpty(_config))
            {
                SetValues(GeneralFunctions.StringToInt(_config));
            }

            // Runs last, once the form and any stored values are in place.
            TurnOnLocation();

        }

        /// <summary>
        /// The sender's text already holds the picked machine name. The first static CPT entry with
        /// the same Macchina fills the equipment fields. If none matches, the form is left as it
        /// was.
        /// </summary>
        private void MarcaAutoCompleteTextViewOnItemClick(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            var marca = (AutoCompleteTextView) sender;
            string macchinaSelezionata = marca.Text;

            var macchine = ProveRepository.GetAllCptStaticData(this).FirstOrDefault(x => x.Macchina == macchinaSelezionata);
            if (macchine != null)
            {
                _capacitaSpintaEditText.Text = macchine.CapacitaSpinta;
                _capacitaEstrazioneEditText.Text = macchine.CapacitaEstrazione;
                _areaDellaPuntaEditText.Text = macchine.AreaPunta;
                _areaLateraleEditText.Text = macchine.AreaLaterale;
                _lunghezzaAstaEditText.Text = macchine.LunghezzaAsta;
                _intervalloAstaEditText.Text = macchine.IntervalloAsta;
                _diametroAstaEditText.Text = macchine.DiametroAsta;
                _massaAstaEsternaEditText.Text = macchine.MassaEsterna;
                _massaAstaInternaEditText.Text = macchine.MassaInterna;


                // The total is written here as well, although setting the two mass texts has
                // already fired their handlers. For example, masses that parse to 2.5 and 1.5 give
                // the total text "4".
                double massaAstaTotale = GeneralFunctions.StringToDouble(macchine.MassaEsterna) + GeneralFunctions.StringToDouble(macchine.MassaInterna);
                _massaAstaTotaleEditText.Text = massaAstaTotale.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Sum two values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="afterTextChangedEventArgs"></param>
        private void MassaAstaInternaEditTextOnAfterTextChanged(object sender, AfterTextChangedEventArgs afterTextChangedEventArgs)
        {
            _massaAstaTotaleEditText.Text = GeneralFunctions.Sum(GeneralFunctions.StringToDouble(_massaAstaEsternaEditText.Text), GeneralFunctions.StringToDouble(_massaAstaInternaEditText.Text)).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same sum as the internal-mass handler. The two handlers stay identical, so the total
        /// never depends on which field was edited last.
        /// </summary>
        private void MassaAstaEsternaEditTextOnAfterTextChanged(object sender, AfterTextChangedEventArgs afterTextChangedEventArgs)
        {
            _massaAstaTotaleEditText.Text = GeneralFunctions.Sum(GeneralFunctions.StringToDouble(_massaAstaEsternaEditText.Text), GeneralFunctions.StringToDouble(_massaAstaInternaEditText.Text)).ToString(CultureInfo.InvariantCulture);
        }

        void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The picked date is kept for saving, and the displayed text uses the dd/MM/yyyy
            // pattern that SetValues also writes.
            _calibrationDate = GeneralFunctions.getDateTime(e.Date);
            _getDateTime = e.Date.ToString("dd/MM/yyyy");
            _etDataTaratura.Text = _getDateTime;
        }

        /// <summary>
        /// Adds " *" to the hints of the eight fields that btnNext_Click requires and
        /// MandatoryFields marks. The three lists of fields must stay in step.
        /// </summary>
        public void MandatoryTextHint()
        {
            _operatoreAutoCompleteTextView.Hint = this.Resources.GetString(Resource.String.DETTAGLIO_OPERATOREHINT) + " *";
            _aziendAutoCompleteTextView.Hint = this.Resources.GetString(Resource.String.DETTAGLIO_AZIENDAHINT) + " *";
            _lunghezzaAstaEditText.Hint = this.Resources.GetString(Resource.String.DETTAGLIO_LUNGHEZZAHINT) + " *";
            _intervalloAstaEditText.Hint = this.Resources.GetString(Resource.String.DETTAGLIO_INTERVALLO) + " *";
            _diametroAstaEditText.Hint = this.Resources.GetString(Resource.String.DETTAGLIO_DIAMETRO) + " *";
            _etDataTaratura.Hint = this.Resources.GetString(Resource.String.DETTAGLIO_DATA) +" *";
            _nomeProvaEditText.Hint = this.Resources.GetString(Resource.String.DETTAGLIO_NOMEPROVAHINT) + " *";
            _marcaAutoCompleteTextView.Hint = this.Resources.GetString(Resource.String.DETTAGLIO_MARCA_ATTREZZATURA) + " *";
        }



        /// <summary>
        /// Select test actvtiy
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnNext_Click(object sender, EventArgs e)
        {
            // The fromCalendar extra picks where a new record leads: without it to
            // CptTestActivity, with it back to MainActivity.
            var callFrom = Intent.GetStringExtra("fromCalendar");

            // Insert path with position set and no fromCalendar extra. A field holding only spaces
            // still counts as filled, because the check is IsNullOrEmpty.
            if (!string.IsNullOrEmpty(_position) && string.IsNullOrEmpty(callFrom))
            {
                if (!string.IsNullOrEmpty(_nomeProvaEditText.Text)
                    && !string.IsNullOrEmpty(_operatoreAutoCompleteTextView.Text)
                    && !string.IsNullOrEmpty(_aziendAutoCompleteTextView.Text)
                    && !string.IsNullOrEmpty(_lunghezzaAstaEditText.Text)
                    && !string.IsNullOrEmpty(_intervalloAstaEditText.Text)
                    && !string.IsNullOrEmpty(_diametroAstaEditText.Text)
                    && !string.IsNullOrEmpty(_etDataTaratura.Text)
                    && !string.IsNullOrEmpty(_marcaAutoCompleteTextView.Text)
                    )
                {

                    InsertValuesToDb();

                    // The test screen receives the raw interval and length texts along with
                    // _config. _config is the incoming ConfigId, not the id of the row just
                    // inserted.
                    var intent = new Intent(Application.Context, typeof(CptTestActivity));
                    intent.PutExtra("intervallo", _intervalloAstaEditText.Text);
                    intent.PutExtra("lunghezzaAsta", _lunghezzaAstaEditText.Text);
                    intent.PutExtra("configId", _config);
                    StartActivity(intent);
                }
                else
                {
                    // Nothing is saved. The empty mandatory fields are flagged instead.
                    MandatoryFields();
                }
            }

            // Insert path started from the calendar. After saving, startPage is set to "2" and
            // MainActivity is opened.
            if (!string.IsNullOrEmpty(_position) && !string.IsNullOrEmpty(callFrom))
            {

                if (!string.IsNullOrEmpty(_nomeProvaEditText.Text)
                    && !string.IsNullOrEmpty(_operatoreAutoCompleteTextView.Text)
                    && !string.IsNullOrEmpty(_aziendAutoCompleteTextView.Text)
                    && !string.IsNullOrEmpty(_lunghezzaAstaEditText.Text)
                    && !string.IsNullOrEmpty(_intervalloAstaEditText.Text)
                    && !string.IsNullOrEmpty(_diametroAstaEditText.Text)
                    && !string.IsNullOrEmpty(_etDataTaratura.Text)
                    && !string.IsNullOrEmpty(_marcaAutoCompleteTextView.Text)
                    )
                {

                    InsertValuesToDb();

                    Preferences("2");

                    var intent = new Intent(Application.Context, typeof(MainActivity));
                    StartActivity(intent);
                }
                else
                {
                    MandatoryFields();
                }
            }

            // This check is separate from the two above. A loaded record goes through
            // IsEditableTest, which saves without checking the mandatory fields. If position is
            // also set, the record is both inserted and updated.
            if (!string.IsNullOrEmpty(_getTextType))
            {
                IsEditableTest();
            }
        }

        /// <summary>
        /// Checks the same eight fields as btnNext_Click. The six edit fields go through
        /// EditTextError; the date and brand go through TextViewtError.
        /// </summary>
        public void MandatoryFields()
        {
            _buttonVisibility.EditTextError(_nomeProvaEditText.Text, _nomeProvaEditText, this);
            _buttonVisibility.EditTextError(_operatoreAutoCompleteTextView.Text, _operatoreAutoCompleteTextView, this);
            _buttonVisibility.EditTextError(_aziendAutoCompleteTextView.Text, _aziendAutoCompleteTextView, this);
            _buttonVisibility.EditTextError(_lunghezzaAstaEditText.Text, _lunghezzaAstaEditText, this);
            _buttonVisibility.EditTextError(_intervalloAstaEditText.Text, _intervalloAstaEditText, this);
            _buttonVisibility.EditTextError(_diametroAstaEditText.Text, _diametroAstaEditText, this);
            _buttonVisibility.TextViewtError(_etDataTaratura.Text, _etDataTaratura, this);
            _buttonVisibility.TextViewtError(_marcaAutoCompleteTextView.Text, _marcaAutoCompleteTextView, this);
        }


        private void IsEditableTest()
        {
            // The flag is reset on each click, so an earlier result never carries over. A missing
            // testDate leaves the record not editable.
            testDate = Intent.GetStringExtra("testDate");
            _isEditableEvent = false;

            if (!string.IsNullOrEmpty(testDate))
            {
                // DateTime.Parse uses the current culture and throws on text it cannot read. Only
                // the date part is compared.
                _calendarDate = DateTime.Parse(testDate).Date;
                if (_calendarDate == DateTime.Now.Date)
                {
                    _isEditableEvent = true;
                }
            }

            // For an open record, a date other than today saves and returns to MainActivity. A
            // record dated today saves and, for "CPT", reopens the test screen. For example, a
            // testDate from yesterday leads to UpdateValuesToDb followed by MainActivity.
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
                    switch (_getTextType)
                    {
                        case "CPT":
                            UpdateValuesToDb();
                        Intent intent = new Intent(Application.Context, typeof(CptTestActivity));
                            intent.PutExtra("intervallo", _intervalloAstaEditText.Text);
                            intent.PutExtra("lunghezzaAsta", _lunghezzaAstaEditText.Text);
                            intent.PutExtra("configId", _config);
                            StartActivity(intent);
                            break; 
                    }
                }
            }
            else
            {
                // A closed record is never saved again. A "CPT" record opens the view screen;
                // other types do nothing.
                switch (_getTextType)
                {
                    case "CPT":
                        var intent = new Intent(Application.Context, typeof(CptTestViewActivity));
                        intent.PutExtra("configId", _config);
                        StartActivity(intent);
                        break; 
                }
            }
        }

        private void UpdateValuesToDb()
        {
            // Date precedence: the dateTime extra, then testDate set by IsEditableTest, then the
            // current time.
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

            // The stored record is loaded by id and every form value is copied onto it. TrialType
            // and Close are not assigned, so they keep their stored values.
            var config = MainActivity.DaUtil.GetConfigurationById(GeneralFunctions.StringToInt(_config));
            config.Operator = _operatoreAutoCompleteTextView.Text;
            config.Assistant = _assistentEditText.Text;
            config.Company = _aziendAutoCompleteTextView.Text;
            config.TrialName = _nomeProvaEditText.Text;
            config.Buyer = _aziendaCommEditText.Text;
            // Commas become dots before conversion, so a coordinate typed with a comma decimal is
            // handed over in the same dot form that SetValues displays.
            config.Latitude = GeneralFunctions.StringToDouble(_latitudeEditText.Text.Replace(",", "."));
            config.Longitude = GeneralFunctions.StringToDouble(_longitudeEditText.Text.Replace(",", "."));
            config.Regulation = _tipoNormaEditText.Text;
            config.EquipmentType = _macchinAutoCompleteTextView.Text;
            config.EquipmentBrand = _marcaAutoCompleteTextView.Text;
            config.TipType = _tipoPuntaEditText.Text;
            config.MaxThrust = GeneralFunctions.StringToDouble(_capacitaSpintaEditText.Text);
            config.MaxThrustUnit = _spCapacitaSpinta.Text;
            config.Extraction = GeneralFunctions.StringToDouble(_capacitaEstrazioneEditText.Text);
            config.ExtractionUnit = _spCapacitaEstrazione.Text;
            config.TipArea = GeneralFunctions.StringToDouble(_areaDellaPuntaEditText.Text);
            config.TipAreaUnit = _spAreaDellaPunta.Text;
            config.SideArea = GeneralFunctions.StringToDouble(_areaLateraleEditText.Text);
            config.SideAreaUnit = _spAreaLaterale.Text;
            config.Lenght = GeneralFunctions.StringToDouble(_lunghezzaAstaEditText.Text);
            config.LenghtUnit = _spLunghezzaUnit.Text;
            config.Intervall = GeneralFunctions.StringToDouble(_intervalloAstaEditText.Text);
            config.IntervallUnit = _spIntervalloUnit.Text;
            config.Diameter = GeneralFunctions.StringToDouble(_diametroAstaEditText.Text);
            config.DiameterUnit = _spDiametroUnit.Text;
            config.ExternalMass = GeneralFunctions.StringToDouble(_massaAstaEsternaEditText.Text);
            config.ExternalMassUnit = _spMassaEsternaUnit.Text;
            config.InternalMass = GeneralFunctions.StringToDouble(_massaAstaInternaEditText.Text);
            config.InternalMassUnit = _spMassaInternaUnit.Text;
            // The saved total comes from the total field as displayed. It is not recomputed from
            // the two masses here.
            config.Mass = GeneralFunctions.StringToDouble(_massaAstaTotaleEditText.Text);
            config.Altitude = GeneralFunctions.StringToDouble(_altitudineEditText.Text);
            config.AltitudeUnit = _spAltitudineUnit.Text;
            config.Temperature = GeneralFunctions.StringToDouble(_temperaturaEditText.Text);
            config.TemperatureUnit = _spTempUnit.Text;
            config.Weather = _meteoEditText.Text;
            config.DepthStratum = GeneralFunctions.StringToDouble(_profonditaEditText.Text);
            config.DepthStratumUnit = _spProfonditaUnit.Text;
            config.Note = _noteEditText.Text;
            // The calibration date saved is the stored one, or the one chosen since in the system
            // date picker.
            config.CalibrationDate = _calibrationDate;
            config.Date = _dateTime;

            MainActivity.DaUtil.UpdateConfiguration(config);

        }


        /// <summary>
        /// Insert new values
        /// </summary>
        private void InsertValuesToDb()
        {

            //Insert Get Event Date time
            if (!string.IsNullOrEmpty(_getEventDateTime))
            {
                // Unlike the update, an insert never falls back to testDate. Without the dateTime
                // extra it uses the current time.
                _dateTime = DateTime.Parse(_getEventDateTime);
            }
            else
            {
                _dateTime = DateTime.Now;
            }

            // A new object is saved on every call. The resulting id is not read back, so _config
            // stays as it came from the intent.
            MainActivity.DaUtil.SaveConfiguration(new Configuration()
            {
                Operator = _operatoreAutoCompleteTextView.Text,
                Assistant = _assistentEditText.Text,
                Company = _aziendAutoCompleteTextView.Text,
                TrialName = _nomeProvaEditText.Text,
                Buyer = _aziendaCommEditText.Text,
                Latitude = GeneralFunctions.StringToDouble(_latitudeEditText.Text.Replace(",", ".")),
                Longitude = GeneralFunctions.StringToDouble(_longitudeEditText.Text.Replace(",", ".")),
                Regulation = _tipoNormaEditText.Text,
                EquipmentType = _macchinAutoCompleteTextView.Text,
                EquipmentBrand = _marcaAutoCompleteTextView.Text,
                TipType = _tipoPuntaEditText.Text,
                MaxThrust = GeneralFunctions.StringToDouble(_capacitaSpintaEditText.Text),
                MaxThrustUnit = _spCapacitaSpinta.Text,
                Extraction = GeneralFunctions.StringToDouble(_capacitaEstrazioneEditText.Text),
                ExtractionUnit = _spCapacitaEstrazione.Text,
                TipArea = GeneralFunctions.StringToDouble(_areaDellaPuntaEditText.Text),
                TipAreaUnit = _spAreaDellaPunta.Text,
                SideArea = GeneralFunctions.StringToDouble(_areaLateraleEditText.Text),
                SideAreaUnit = _spAreaLaterale.Text,
                Lenght = GeneralFunctions.StringToDouble(_lunghezzaAstaEditText.Text),
                LenghtUnit = _spLunghezzaUnit.Text,
                Intervall = GeneralFunctions.StringToDouble(_intervalloAstaEditText.Text),
                IntervallUnit = _spIntervalloUnit.Text,
                Diameter = GeneralFunctions.StringToDouble(_diametroAstaEditText.Text),
                DiameterUnit = _spDiametroUnit.Text,
                ExternalMass = GeneralFunctions.StringToDouble(_massaAstaEsternaEditText.Text),
                ExternalMassUnit = _spMassaEsternaUnit.Text,
                InternalMass = GeneralFunctions.StringToDouble(_massaAstaInternaEditText.Text),
                InternalMassUnit = _spMassaInternaUnit.Text,
                Mass = GeneralFunctions.StringToDouble(_massaAstaTotaleEditText.Text),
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
                Date = _dateTime
            });
        }

        /// <summary>
        /// Set to all textview value of trail
        /// </summary>
        /// <param name="id"></param>
        private void SetValues(int id)
        {
            // The id must match a stored record, because trail is read without a null check. Type
            // and closed flag are kept for btnNext_Click.
            var trail = MainActivity.DaUtil.GetConfigurationById(id);
            _getTextType = trail.TrialType;
            _isClosed = trail.Close;

            _operatoreAutoCompleteTextView.DismissDropDown();

            // Units are set before values. Setting Text directly raises no ItemClick, so the
            // length and interval units are not copied onto each other here.
            _spCapacitaSpinta.Text = trail.MaxThrustUnit;
            _spCapacitaEstrazione.Text = trail.ExtractionUnit;
            _spAreaDellaPunta.Text = trail.TipAreaUnit;
            _spAreaLaterale.Text = trail.SideAreaUnit;
            _spLunghezzaUnit.Text = trail.LenghtUnit;
            _spIntervalloUnit.Text = trail.IntervallUnit;
            _spDiametroUnit.Text = trail.DiameterUnit;
            _spMassaEsternaUnit.Text = trail.ExternalMassUnit;
            _spMassaInternaUnit.Text = trail.InternalMassUnit;
            _spAltitudineUnit.Text = trail.AltitudeUnit;
            _spTempUnit.Text = trail.TemperatureUnit;
            _spProfonditaUnit.Text = trail.DepthStratumUnit;

            _operatoreAutoCompleteTextView.Text = trail.Operator;
            _aziendAutoCompleteTextView.Text = trail.Company;
            _macchinAutoCompleteTextView.Text = trail.EquipmentType;
            _assistentEditText.Text = trail.Assistant;
            _nomeProvaEditText.Text = trail.TrialName;
            _aziendaCommEditText.Text = trail.Buyer;
            // Written in invariant culture, so the text already has a dot, and the comma
            // replacement in UpdateValuesToDb leaves it unchanged.
            _latitudeEditText.Text = trail.Latitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".");
            _longitudeEditText.Text = trail.Longitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".");
            _tipoNormaEditText.Text = trail.Regulation;
            _marcaAutoCompleteTextView.Text = trail.EquipmentBrand;
            _capacitaSpintaEditText.Text = trail.MaxThrust.ToString(CultureInfo.InvariantCulture);
            _capacitaEstrazioneEditText.Text = trail.Extraction.ToString(CultureInfo.InvariantCulture);
            _tipoPuntaEditText.Text = trail.TipType;
            _areaDellaPuntaEditText.Text = trail.TipArea.ToString(CultureInfo.InvariantCulture);
            _areaLateraleEditText.Text = trail.SideArea.ToString(CultureInfo.InvariantCulture);
            // Setting the length and then the interval fires the shared length/interval handler.
            // Its check runs only once the interval text is non-empty.
            _lunghezzaAstaEditText.Text = trail.Lenght.ToString(CultureInfo.InvariantCulture);
            _intervalloAstaEditText.Text = trail.Intervall.ToString(CultureInfo.InvariantCulture);
            _diametroAstaEditText.Text = trail.Diameter.ToString(CultureInfo.InvariantCulture);
            // Setting the two masses fires their handlers, which overwrite the total with the sum.
            // The stored Mass is assigned last, so the stored total is what stays on screen.
            _massaAstaEsternaEditText.Text = trail.ExternalMass.ToString(CultureInfo.InvariantCulture);
            _massaAstaInternaEditText.Text = trail.InternalMass.ToString(CultureInfo.InvariantCulture);
            _massaAstaTotaleEditText.Text = trail.Mass.ToString(CultureInfo.InvariantCulture);
            _altitudineEditText.Text = trail.Altitude.ToString(CultureInfo.InvariantCulture);
            _temperaturaEditText.Text = trail.Temperature.ToString(CultureInfo.InvariantCulture);
            _meteoEditText.Text = trail.Weather;
            _profonditaEditText.Text = trail.DepthStratum.ToString(CultureInfo.InvariantCulture);
            _noteEditText.Text = trail.Note;
            // Shown in the same dd/MM/yyyy form that the date picker writes, and kept for the next
            // save.
            _calibrationDate = trail.CalibrationDate;
            _etDataTaratura.Text = trail.CalibrationDate.ToString("dd/MM/yyyy");

            // The fields are disabled only after they are filled, so a closed record still shows
            // its values.
            if (_isClosed) { DisableAllElements(); }

        }

        /// <summary>
        /// Avoid the user to change some filed
        /// </summary>
        private void DisableAllElements()
        {
            // Every unit picker, input field and the date field is disabled. The next button stays
            // active, so a closed record can still be routed to the view screen.
            _spCapacitaSpinta.Enabled = false;
            _spCapacitaEstrazione.Enabled = false;
            _spAreaDellaPunta.Enabled = false;
            _spAreaLaterale.Enabled = false;
            _spLunghezzaUnit.Enabled = false;
            _spIntervalloUnit.Enabled = false;
            _spDiametroUnit.Enabled = false;
            _spMassaEsternaUnit.Enabled = false;
            _spMassaInternaUnit.Enabled = false;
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
            _tipoNormaEditText.Enabled = false;
            _marcaAutoCompleteTextView.Enabled = false;
            _capacitaSpintaEditText.Enabled = false;
            _capacitaEstrazioneEditText.Enabled = false;
            _tipoPuntaEditText.Enabled = false;
            _areaDellaPuntaEditText.Enabled = false;
            _areaLateraleEditText.Enabled = false;
            _lunghezzaAstaEditText.Enabled = false;
            _intervalloAstaEditText.Enabled = false;
            _diametroAstaEditText.Enabled = false;
            _massaAstaEsternaEditText.Enabled = false;
            _massaAstaInternaEditText.Enabled = false;
            _massaAstaTotaleEditText.Enabled = false;
            _altitudineEditText.Enabled = false;
            _temperaturaEditText.Enabled = false;
            _meteoEditText.Enabled = false;
            _profonditaEditText.Enabled = false;
            _noteEditText.Enabled = false;
            _etDataTaratura.Enabled = false;
        }

        private void IntervalloAstaEditTextOnAfterTextChanged(object sender, AfterTextChangedEventArgs afterTextChangedEventArgs)
        {
            // Runs for edits to both length and interval. It skips the check while the interval is
            // empty, then passes both views and both texts to IsInt32.
            if (!string.IsNullOrEmpty(_intervalloAstaEditText.Text))
            {
                GeneralFunctions.IsInt32(this, _lunghezzaAstaEditText, _intervalloAstaEditText, _lunghezzaAstaEditText.Text, _intervalloAstaEditText.Text);
            }
        }

        private void _spIntervalloUnit_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Mirrors the picked interval unit into the length unit, so both always show the same
            // unit after a pick.
            string value = _spIntervalloUnit.Text;
            _spLunghezzaUnit.Text = value;
        }

        private void _spLunghezzaUnit_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            string value = _spLunghezzaUnit.Text;
            _spIntervalloUnit.Text = value;
        }

        private void OnClick(object sender, EventArgs eventArgs)
        {
            // Handler for the toolbar logo only. View clicks go to OnClick(View).
            GeneralFunctions.OpenWebPage(this);
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Up/home finishes this activity without saving, returning to whatever screen started
            // it.
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }

        private void InizializeLocation()
        {
            // If the system returns no LocationManager, no updates are requested, and no message
            // is shown either.
            _locMgr = GetSystemService(Context.LocationService) as LocationManager;
            _locationListener = new LocationListener(this);

            var criteriaForGpsService = new Criteria
            {
                Accuracy = Accuracy.Fine,
                PowerRequirement = Power.Medium
            };

            if (_locMgr != null)
            {
                // Only enabled providers are considered, with fine accuracy at medium power.
                // Updates arrive at most every 2000 ms and after at least 1 m of movement. With no
                // enabled provider, a toast asks to turn on GPS.
                string bestProvider = _locMgr.GetBestProvider(criteriaForGpsService, true);

                if (!string.IsNullOrEmpty(bestProvider))
                    _locMgr.RequestLocationUpdates(bestProvider, 2000, 1, _locationListener);
                else
                    Toast.MakeText(this, "Turn on GPS!", ToastLength.Long).Show();
            }
        }

        public async Task TurnOnLocation()
        {
            // Passes the activity twice, as context and as the coordinates receiver.
            await _location.TurnOnLocation(this, this);
        }

        /// <summary>
        /// Stops location updates when the screen is destroyed; OnCreate alone requests them, so
        /// they go on while another screen is on top and after this one resumes.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _locMgr.RemoveUpdates(_locationListener);
        }

        private void Inizialize()
        {
            // This row is used only as the root passed to OverrideFont.
            var areaUnitTableRow = FindViewById<LinearLayout>(Resource.Id.arealaterale_tr);

            _spLunghezzaUnit = FindViewById<AutoCompleteTextView>(Resource.Id.lunghezzaunit_sp);
            _spIntervalloUnit = FindViewById<AutoCompleteTextView>(Resource.Id.intervalloaunita_sp);
            _spDiametroUnit = FindViewById<AutoCompleteTextView>(Resource.Id.diametrounit_sp);
            _spMassaEsternaUnit = FindViewById<AutoCompleteTextView>(Resource.Id.massaesternaunit_sp);
            _spMassaInternaUnit = FindViewById<AutoCompleteTextView>(Resource.Id.massainternaunit_sp);
            _spCapacitaEstrazione = FindViewById<AutoCompleteTextView>(Resource.Id.capaciaestrazioneunit_sp);
            _spCapacitaSpinta = FindViewById<AutoCompleteTextView>(Resource.Id.capaciaspintaunit_sp);
            _spAreaDellaPunta = FindViewById<AutoCompleteTextView>(Resource.Id.arealateralepunta_sp);
            _spAreaLaterale = FindViewById<AutoCompleteTextView>(Resource.Id.arealaterale_sp);
            _spAltitudineUnit = FindViewById<AutoCompleteTextView>(Resource.Id.altitudineunit_sp);
            _spTempUnit = FindViewById<AutoCompleteTextView>(Resource.Id.temperaturaunit_sp);
            _spProfonditaUnit = FindViewById<AutoCompleteTextView>(Resource.Id.profonditaunit_sp);
            _operatoreAutoCompleteTextView = FindViewById<AutoCompleteTextView>(Resource.Id.operatoreHint_act);
            _aziendAutoCompleteTextView = FindViewById<AutoCompleteTextView>(Resource.Id.nomeaziendaofficeHint_act);
            _macchinAutoCompleteTextView = FindViewById<AutoCompleteTextView>(Resource.Id.macchina_act);
            _assistentEditText = FindViewById<EditText>(Resource.Id.assistenteHint_act);
            _nomeProvaEditText = FindViewById<EditText>(Resource.Id.nomeprovaHint_ac);
            _aziendaCommEditText = FindViewById<EditText>(Resource.Id.antenato_ac);
            _latitudeEditText = FindViewById<EditText>(Resource.Id.latitude_ac);
            _longitudeEditText = FindViewById<EditText>(Resource.Id.longitude_act);
            _tipoNormaEditText = FindViewById<EditText>(Resource.Id.tiponorma_at);
            _marcaAutoCompleteTextView = FindViewById<AutoCompleteTextView>(Resource.Id.marca_act);
            _capacitaSpintaEditText = FindViewById<EditText>(Resource.Id.spinta_at);
            _capacitaEstrazioneEditText = FindViewById<EditText>(Resource.Id.estrazione_at);
            _tipoPuntaEditText = FindViewById<EditText>(Resource.Id.tipopuntaHint_act);
            _areaDellaPuntaEditText = FindViewById<EditText>(Resource.Id.superficieconicaHint_act);
            _areaLateraleEditText = FindViewById<EditText>(Resource.Id.superficielateraleHint_act);
            _lunghezzaAstaEditText = FindViewById<EditText>(Resource.Id.lunghezzaHint_act);
            _intervalloAstaEditText = FindViewById<EditText>(Resource.Id.intervalloHint_act);
            _diametroAstaEditText = FindViewById<EditText>(Resource.Id.diametro_act);
            _massaAstaEsternaEditText = FindViewById<EditText>(Resource.Id.massaesterna_act);
            _massaAstaInternaEditText = FindViewById<EditText>(Resource.Id.massainterna_act);
            _massaAstaTotaleEditText = FindViewById<EditText>(Resource.Id.massatotaleHint_act);
            _altitudineEditText = FindViewById<EditText>(Resource.Id.Altitude_act);
            _temperaturaEditText = FindViewById<EditText>(Resource.Id.temperaturaHint_act);
            _meteoEditText = FindViewById<EditText>(Resource.Id.meteoHint_act);
            _profonditaEditText = FindViewById<EditText>(Resource.Id.profonditaHint_act);
            _noteEditText = FindViewById<EditText>(Resource.Id.noteHint_act);
            _etDataTaratura = FindViewById<TextView>(Resource.Id.taraturaHint_act);

            GeneralFunctions.OverrideFont(this, areaUnitTableRow);

            _btnNext = FindViewById<ImageButton>(Resource.Id.calendar_next_ibtn);
            // Each picker, the brand field and the date field report to OnClick(View), which tells
            // them apart by view id.
            _spCapacitaSpinta.SetOnClickListener(this);
            _spCapacitaEstrazione.SetOnClickListener(this);
            _spAreaDellaPunta.SetOnClickListener(this);
            _spAreaLaterale.SetOnClickListener(this);
            _spLunghezzaUnit.SetOnClickListener(this);
            _spIntervalloUnit.SetOnClickListener(this);
            _spDiametroUnit.SetOnClickListener(this);
            _spMassaEsternaUnit.SetOnClickListener(this);
            _spMassaInternaUnit.SetOnClickListener(this);
            _spAltitudineUnit.SetOnClickListener(this);
            _spTempUnit.SetOnClickListener(this);
            _spProfonditaUnit.SetOnClickListener(this);
            _marcaAutoCompleteTextView.SetOnClickListener(this);


            _etDataTaratura.SetOnClickListener(this);

            // Non-focusable but clickable: a tap is delivered as a click and opens the list, and
            // the keyboard never opens for free typing.
            DisableEditText(_spCapacitaSpinta);
            DisableEditText(_spCapacitaEstrazione);
            DisableEditText(_spAreaDellaPunta);
            DisableEditText(_spAreaLaterale);
            DisableEditText(_spLunghezzaUnit);
            DisableEditText(_spIntervalloUnit);
            DisableEditText(_spDiametroUnit);
            DisableEditText(_spMassaEsternaUnit);
            DisableEditText(_spMassaInternaUnit);
            DisableEditText(_spAltitudineUnit);
            DisableEditText(_spTempUnit);
            DisableEditText(_spProfonditaUnit);
            DisableEditText(_marcaAutoCompleteTextView);


            // Same treatment for the date field, so a tap opens the date picker instead of the
            // keyboard.
            _etDataTaratura.Focusable = false;
            _etDataTaratura.Clickable = true;
            _etDataTaratura.SetCursorVisible(false);

        }

        public void OnClick(View v)
        {
            // New adapters are built on every click, so each drop-down reads the repository lists
            // again. Ids without a case below do nothing.
            var unitMeasurements = new ArrayAdapter(this, Resource.Layout.spinner_item_white, UnityRepository.GetAllLenghtDimensionUnit());
            unitMeasurements.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var massUnit = new ArrayAdapter(this, Resource.Layout.spinner_item_white, UnityRepository.GetAllWheightUnit());
            massUnit.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var temperatureUnit = new ArrayAdapter(this, Resource.Layout.spinner_item_white, UnityRepository.GetAllTemperatureUnit());
            temperatureUnit.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var powerUnit = new ArrayAdapter(this, Resource.Layout.spinner_item_white, UnityRepository.GetAllPowerUnit());
            powerUnit.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            var areaUnit = new ArrayAdapter(this, Resource.Layout.spinner_item_white, UnityRepository.GetAllAreaUnit());
            areaUnit.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);

            // The brand list shows machine names. A pick fires
            // MarcaAutoCompleteTextViewOnItemClick, which looks the static entry up by that same
            // name.
            var macchine = new ArrayAdapter(this, Resource.Layout.spinner_item_white, ProveRepository
                .GetAllCptStaticData(this)
                .Select(x => x.Macchina)
                .ToList());
            macchine.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);

            switch (v.Id)
            {
               
                    case Resource.Id.marca_act:
                        _marcaAutoCompleteTextView.Adapter = macchine;
                        _marcaAutoCompleteTextView.ShowDropDown();
                    break;

                case Resource.Id.taraturaHint_act:
                    try
                    {
                        DateTime startDate = DateTime.Today;

                        // Opens on today's date. Android's picker counts months from 0, hence
                        // Month - 1.
                        DatePickerDialog datePickerDialog = new DatePickerDialog(this, OnDateSet, startDate.Year, startDate.Month - 1, startDate.Day)
                        {
                            DatePicker = { MinDate = startDate.Millisecond }
                        };
                        datePickerDialog.Show();
                    }
                    catch (Exception)
                    {
                        // Any exception while building or showing the system picker falls back to
                        // the spinner dialog.
                        ShowCustomAlertDialog();
                    }
                    break;

                case Resource.Id.lunghezzaunit_sp:
                    // Each length-type picker gets the length list; masses, temperature,
                    // thrust/extraction and areas each get their own list below.
                    _spLunghezzaUnit.Adapter = unitMeasurements;
                    _spLunghezzaUnit.ShowDropDown();
                    break;

                case Resource.Id.intervalloaunita_sp:
                    _spIntervalloUnit.Adapter = unitMeasurements;
                    _spIntervalloUnit.ShowDropDown();
                    break;

                case Resource.Id.diametrounit_sp:
                    _spDiametroUnit.Adapter = unitMeasurements;
                    _spDiametroUnit.ShowDropDown();
                    break;

                case Resource.Id.massaesternaunit_sp:
                    _spMassaEsternaUnit.Adapter = massUnit;
                    _spMassaEsternaUnit.ShowDropDown();
                    break;

                case Resource.Id.massainternaunit_sp:
                    _spMassaInternaUnit.Adapter = massUnit;
                    _spMassaInternaUnit.ShowDropDown();
                    break;

                case Resource.Id.altitudineunit_sp:
                    _spAltitudineUnit.Adapter = unitMeasurements;
                    _spAltitudineUnit.ShowDropDown();
                    break;

                case Resource.Id.temperaturaunit_sp:
                    _spTempUnit.Adapter = temperatureUnit;
                    _spTempUnit.ShowDropDown();
                    break;

                case Resource.Id.profonditaunit_sp:
                    _spProfonditaUnit.Adapter = unitMeasurements;
                    _spProfonditaUnit.ShowDropDown();
                    break;

                //Cone Surface

                case Resource.Id.arealateralepunta_sp:
                    _spAreaDellaPunta.Adapter = areaUnit;
                    _spAreaDellaPunta.ShowDropDown();
                    break;

                case Resource.Id.capaciaspintaunit_sp:
                    _spCapacitaSpinta.Adapter = powerUnit;
                    _spCapacitaSpinta.ShowDropDown();
                    break;

                case Resource.Id.capaciaestrazioneunit_sp:
                    _spCapacitaEstrazione.Adapter = powerUnit;
                    _spCapacitaEstrazione.ShowDropDown();
                    break;

                case Resource.Id.arealaterale_sp:
                    _spAreaLaterale.Adapter = areaUnit;
                    _spAreaLaterale.ShowDropDown();
                    break;
            }
        }

        /// <summary>
        /// Keeps the field clickable but never focused, so it works as a list selector. The same
        /// settings are applied to the date field in Inizialize.
        /// </summary>
        private void DisableEditText(AutoCompleteTextView autoCompleteTextView)
        {
            autoCompleteTextView.Focusable = false;
            autoCompleteTextView.Clickable = true;
            autoCompleteTextView.SetCursorVisible(false);
        }

        public void Preferences(string value)
        {
            // Stores startPage in the default shared preferences. Apply writes in the background
            // without blocking the click.
            var editor = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this).Edit();
            editor.PutString("startPage", value);
            editor.Apply();
        }

        private void ShowCustomAlertDialog()
        {
            //Set prop and font
            var typeface = Android.Graphics.Typeface.CreateFromAsset(Assets, "BebasKai-Regular.otf");

            //Inflate a view
            View customView = LayoutInflater.Inflate(Resource.Layout.DatePicker, null);
            var dialog = new Android.App.AlertDialog.Builder(this).Create();

            dialog.SetView(customView);
            dialog.SetCanceledOnTouchOutside(true);

            var selStdTv = customView.FindViewById<TextView>(Resource.Id.selstd_tv);
            selStdTv.Text = Resources.GetString(Resource.String.TESTOINS_SELECTDAY);
            selStdTv.Typeface = typeface;

            var daySpinner = customView.FindViewById<Spinner>(Resource.Id.testins_day_spin);
            var monthSpinner = customView.FindViewById<Spinner>(Resource.Id.testins_month_spin);
            var yearSpinner = customView.FindViewById<Spinner>(Resource.Id.testins_year_spin);
            selStdTv.Typeface = typeface;

            List<string> dayArray = new List<string>();
            List<string> monthArray = new List<string>();
            List<string> yearArray = new List<string>();

            var calendar = Java.Util.Calendar.Instance;
            var intCurrYear = 0;

            //Get calendar value
            int year = calendar.Get(Java.Util.CalendarField.Year);
            // Java Calendar months start at 0, which matches monthArray, where index 0 holds "01".
            int month = calendar.Get(Java.Util.CalendarField.Month);
            // Days are shifted by one because dayArray index 0 holds "01". For example, day 15
            // selects index 14, "15".
            int day = calendar.Get(Java.Util.CalendarField.DayOfMonth) - 1;

            //Set initial val yearArray
            var n = 0;

            // Lists the years from 2010 to two years past the current one. n counts the items
            // added, so the current year ends up at index year minus 2010.
            for (int i = 2010; i <= (year + 2); i++)
            {
                n++;

                yearArray.Add(i.ToString());
                if (i == year)
                {
                    intCurrYear = n - 1;
                }
            }

            var yearAdapter = new ArrayAdapter(this, Resource.Layout.spinner_item_white, yearArray);
            yearSpinner.Adapter = yearAdapter;

            // All 31 days are offered for every month and zero-padded to two digits to fit the dd
            // part.
            for (int i = 1; i <= 31; i++)
            {
                var tmpDay = i.ToString();
                if (tmpDay.Length == 1)
                {
                    tmpDay = "0" + tmpDay;
                }
                dayArray.Add(tmpDay);
            }

            var dayAdapter = new ArrayAdapter(this, Resource.Layout.spinner_item_white, dayArray);
            daySpinner.Adapter = dayAdapter;

            for (int i = 1; i <= 12; i++)
            {
                var tmpMonth = i.ToString();
                if (tmpMonth.Length == 1)
                {
                    tmpMonth = "0" + tmpMonth;
                }
                monthArray.Add(tmpMonth);

            }

            var monthAdapter = new ArrayAdapter(this, Resource.Layout.spinner_item_white, monthArray);
            monthSpinner.Adapter = monthAdapter;

            daySpinner.SetSelection(day);
            monthSpinner.SetSelection(month);
            yearSpinner.SetSelection(intCurrYear);

            var sendBtn = customView.FindViewById<Button>(Resource.Id.send_button);

            var cancelBtn = customView.FindViewById<Button>(Resource.Id.cancel_button);
            // Cancel closes the dialog and leaves the date text and _calibrationDate unchanged.
            cancelBtn.Click += delegate { dialog.Dismiss(); };
            sendBtn.Click += delegate
            {
                dialog.Dismiss();
                // The text is joined in dd/MM/yyyy order, the same format as OnDateSet, and a date
                // that exists (not 31/02) is also kept as the one to save.
                _etDataTaratura.Text = daySpinner.SelectedItem + "/" + monthSpinner.SelectedItem + "/" + yearSpinner.SelectedItem;
                if (DateTime.TryParseExact(_etDataTaratura.Text, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var picked))
                    _calibrationDate = picked;
            };

            dialog.Show();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A result is acted on only for this request code when it is not Ok.
            if (requestCode == _requestCheckSettings && resultCode != Result.Ok)
            {
                //If the user didn't turn on location services then end
            }
        }

        /// <summary>
        /// Each GPS fix overwrites latitude, longitude and altitude, including values loaded from a
        /// stored configuration that is still open; a closed one keeps its stored values. They are
        /// written in invariant culture with a dot decimal.
        /// </summary>
        public void GetLocationCoordinates(double latitude, double longitude, double altitude)
        {
            if (_isClosed) return;
            _latitudeEditText.Text = Convert.ToString(latitude, CultureInfo.InvariantCulture);
            _longitudeEditText.Text = Convert.ToString(longitude, CultureInfo.InvariantCulture);
            _altitudineEditText.Text = Convert.ToString(altitude, CultureInfo.InvariantCulture);
        }
    }
}
