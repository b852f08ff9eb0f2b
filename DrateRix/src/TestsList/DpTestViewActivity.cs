/*
 * Shows one configuration's DP runs one at a time, each as rows of Lenght and Number, with back
 * and next buttons and a toolbar CSV export. OnCreate reads the "configId" intent extra, loads run
 * 1 via PopolateDpView and then wires the buttons. Each step changes the 1-based _elementPosition,
 * reloads the runs and the chosen run's elements from DaUtil, and refreshes the "n/total" header
 * and button states. The export uses _configurationItemLista from the most recent load.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Ixneno.Common;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content.PM;
using Android.Support.V7.Widget;
using AToolbar = Android.Support.V7.Widget.Toolbar;
using Android.Views;

namespace DrateRix.Activities.TestsList
{
	[Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait,
	Theme = "@style/AppTheme")]
	public class DpTestViewActivity : AppCompatActivity
	{
		private AToolbar _toolbar;
		public GeneralFunctions GeneralFunctions { get; } = new GeneralFunctions();
		private TextView _headerTestNumberTextView;
		private TextView _headerNumberValueTextView;
		private TextView _headerPosition;
		private ImageButton _backButton;
		private ImageButton _nextButton;
		private ListView _listViewDp;
		private List<string> _intervalList;
		private List<string> _rpList;
		private List<bool> _visible;
		private readonly ButtonVisibility _buttonVisibility = new ButtonVisibility();
		private IConfiguration _configurationItemLista;
		private List<IDPElement> _dpElements;
		/// <summary>
		/// Starts empty so the button-state calls in OnCreate can read Count when no configuration
		/// id was passed.
		/// </summary>
		private List<IDP> _dps = new List<IDP>();
		/// <summary>
		/// 1-based position of the shown run, which is _dps[_elementPosition - 1]; it stays 0
		/// without a configId.
		/// </summary>
		private int _elementPosition;
		private int _configId;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// From API 21 the window draws its own system bar backgrounds, so the theme's bar
			// colours apply.
			if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
			{
				Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
			}
			SetContentView(Resource.Layout.DpTestViewActivityLayout);
			_toolbar = FindViewById<AToolbar>(Resource.Id.toolbar);
			SetSupportActionBar(_toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetHomeButtonEnabled(true);
			_toolbar.FindViewById<ImageView>(Resource.Id.share_button_toolbar).Click += OnClick;
			Initialize();

			// With no extra, nothing loads and the list stays empty.
			var configId = Intent.GetStringExtra("configId");
			if (!string.IsNullOrEmpty(configId))
			{
				_elementPosition = 1;
				_configId = GeneralFunctions.StringToInt(configId);
				PopolateDpView(_configId, _elementPosition);
			}

			_backButton.Click += BackButtonOnClick;
			_nextButton.Click += NextButtonOnClick;
			_buttonVisibility.ButtonBackVisibility(_elementPosition, _backButton);
			_buttonVisibility.ButtonNextVisibility(_elementPosition, _dps.Count, _nextButton);
		}
		private async void OnClick(object sender, System.EventArgs eventArgs)
		{
			// Exports the most recently loaded configuration with "," as the separator; async void
			// fits the event handler signature.
			await new ExportCsvFile().ExportTrialAsync(_configurationItemLista, this, ",");
		}
		private void NextButtonOnClick(object sender, System.EventArgs eventArgs)
		{
			// Past the last run the position is clamped back to _dps.Count without a reload: with
			// 4 runs, 4 becomes 5, then 4.
			_elementPosition++;
			if (_elementPosition <= _dps.Count)
			{
				PopolateDpView(_configId, _elementPosition);
			}
			else
			{
				_elementPosition = _dps.Count;
			}

			_headerNumberValueTextView.Text = _elementPosition + "/" + _dps.Count;
			_buttonVisibility.ButtonNextVisibility(_elementPosition, _dps.Count, _nextButton);
			_buttonVisibility.ButtonBackVisibility(_elementPosition, _backButton);
		}
		private void BackButtonOnClick(object sender, System.EventArgs eventArgs)
		{
			// Below the first run the position resets to 1 without a reload: 1 becomes 0, then 1.
			_elementPosition--;
			if ((_elementPosition >= 1) && (_elementPosition <= _dps.Count))
			{
				PopolateDpView(_configId, _elementPosition);
			}
			else
			{
				_elementPosition = 1;
			}

			_headerNumberValueTextView.Text = $"{_elementPosition}/{_dps.Count}";
			_buttonVisibility.ButtonBackVisibility(_elementPosition, _backButton);
			_buttonVisibility.ButtonNextVisibility(_elementPosition, _dps.Count, _nextButton);
		}
		/// <summary>
		/// Re-reads the configuration and its runs, takes run position - 1, and turns its elements
		/// into two parallel columns plus a visibility flag per row.
		/// </summary>
		private void PopolateDpView(int id, int position)
		{
			_intervalList = new List<string>();
			_rpList = new List<string>();
			_visible = new List<bool>();
			_dpElements = new List<IDPElement>();
			_dps = new List<IDP>();

			_configurationItemLista = DrateRix.MainActivity.DaUtil.GetConfigurationById(id);
			// Rows whose Lenght divides exactly by this value are flagged visible.
			var intervalToHide = _configurationItemLista.Lenght;
			_dps = DrateRix.MainActivity.DaUtil.GetDPByConfigurationId(id);
			// A configuration with no runs leaves the page empty.
			if (_dps.Count == 0) return;
			// The descending sort and the Insert(0, ...) calls below leave the lists in ascending
			// Lenght: 3, 2, 1 from the query gives 1, 2, 3.
			_dpElements = (from t in DrateRix.MainActivity.DaUtil.getAllDPElement(_dps[position - 1].Id) orderby t.Lenght descending select t).ToList();
			// Uses the field _elementPosition, not the position argument; every caller passes the
			// field.
			_headerNumberValueTextView.Text = $"{_elementPosition}/{_dps.Count}";
			// When both run coordinates are exactly 0.0, the header falls back to the
			// configuration's coordinates.
			if ((_dps[position - 1].Latitude.Equals(0.0)) && (_dps[position - 1].Longitude.Equals(0.0)))
			{
				_headerPosition.Text = "LAT: " + _configurationItemLista.Latitude + "   " + "LONG: " + _configurationItemLista.Longitude;
			}
			else
			{
				_headerPosition.Text = "LAT: " + _dps[position - 1].Latitude + "   " + "LONG: " + _dps[position - 1].Longitude;
			}
			foreach (var c in _dpElements)
			{
				// The invariant culture keeps "." as the decimal separator for Lenght; Number uses
				// the current culture.
				_intervalList.Insert(0, c.Lenght.ToString(CultureInfo.InvariantCulture));
				_rpList.Insert(0, c.Number.ToString());

				// The remainder is computed in decimal: with configuration Lenght 0.2, an element
				// at 0.6 gives 0 and is visible, one at 0.5 gives 0.1 and is hidden.
				if (System.Convert.ToDecimal(c.Lenght) % System.Convert.ToDecimal(intervalToHide) == 0)
				{
					_visible.Insert(0, true);
				}
				else
				{
					_visible.Insert(0, false);
				}
			}

			// The adapter reads the three lists index for index, so they must stay equal in length
			// and order.
			_listViewDp.Adapter = new ListViewAdapterDp(this, _intervalList, _rpList, _visible, "view");
			// Each newly shown run starts at its first row.
			_listViewDp.SmoothScrollToPosition(0);
		}
		/// <summary>
		/// Must run after SetContentView and before the first load, because PopolateDpView writes
		/// to these views.
		/// </summary>
		private void Initialize()
		{
			var dpLinearLayout = FindViewById<LinearLayout>(Resource.Id.DpTestViewLayout);
			_headerTestNumberTextView = FindViewById<TextView>(Resource.Id.header_test_number);
			_headerNumberValueTextView = FindViewById<TextView>(Resource.Id.header_number_value);
			_headerPosition = FindViewById<TextView>(Resource.Id.header_position);
			GeneralFunctions.OverrideFont(this, dpLinearLayout);
			_backButton = FindViewById<ImageButton>(Resource.Id.previous_list_test_btn);
			_nextButton = FindViewById<ImageButton>(Resource.Id.next_list_test_btn);
			_listViewDp = FindViewById<ListView>(Resource.Id.listViewDp);
		}
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The toolbar's up arrow closes this screen; other items go to the base handler.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
