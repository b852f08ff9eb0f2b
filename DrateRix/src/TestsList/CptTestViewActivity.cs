/*
 * Shows one configuration's CPT runs one at a time, stepping between them with back and next
 * buttons and exporting the configuration as CSV from the toolbar. OnCreate reads the "configId"
 * intent extra, loads run 1 through PopolateCptView, then wires the buttons. Each button handler
 * moves the 1-based _elementPosition, reloads the runs and the chosen run's elements from DaUtil,
 * and refreshes the "n/total" header and button states. The export uses _configurationItemLista,
 * which the most recent load sets.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Ixneno.Common;
using Object = Java.Lang.Object;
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
	public class CptTestViewActivity : AppCompatActivity
	{
		#region fields
		private AToolbar _toolbar;
		private ImageButton _backButton;
		private ImageButton _nextButton;
		/// <summary>
		/// Each call to PopolateCptView replaces these lists.
		/// </summary>
		private ListView _listViewCpt;
		public GeneralFunctions GeneralFunctions { get; } = new GeneralFunctions();
		private TextView _headerTestNumberTextView;
		private TextView _headerNumberValueTextView;
		private TextView _headerPosition;
		private List<string> _intervalList;
		private List<string> _rpList;
		private List<string> _rppiList;
		private List<string> _rtList;
		private LinearLayout _cptLinearLayout;
		private List<bool> _visible;
		/// <summary>
		/// 1-based position of the shown run, which is _cpts[_elementPosition - 1]; it stays 0 when
		/// the intent carries no configId.
		/// </summary>
		private int _elementPosition;
		private int _configId;
		private List<ICPTElement> _cptElements;
		/// <summary>
		/// Starts empty so the button-state calls in OnCreate can read Count even when no
		/// configuration was loaded.
		/// </summary>
		private List<ICPT> _cpts = new List<ICPT>();
		/// <summary>
		/// Configuration read by the last PopolateCptView call; its Lenght decides row visibility
		/// and its coordinates are the header fallback.
		/// </summary>
		private IConfiguration _configurationItemLista;
		private readonly ButtonVisibility _buttonVisibility = new ButtonVisibility();
		#endregion
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// From API 21 this flag lets the window draw its own system bar backgrounds, so the
			// theme's bar colours apply.
			if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
			{
				Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
			}
			SetContentView(Resource.Layout.CptTestViewActivityLayout);
			_toolbar = FindViewById<AToolbar>(Resource.Id.toolbar);
			SetSupportActionBar(_toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetHomeButtonEnabled(true);
			_toolbar.FindViewById<ImageView>(Resource.Id.share_button_toolbar).Click += OnClick;
			Initialize();

			// The id arrives as a string and is parsed by GeneralFunctions.StringToInt; with no
			// extra, nothing loads and the list stays empty.
			var configId = Intent.GetStringExtra("configId");
			if (!string.IsNullOrEmpty(configId))
			{
				_elementPosition = 1;
				_configId = GeneralFunctions.StringToInt(configId);
				PopolateCptView(_configId, _elementPosition);
			}

			_backButton.Click += BackButtonOnClick;
			_nextButton.Click += NextButtonOnClick;
			// The button states are set only after the first load, because they need _cpts.Count.
			_buttonVisibility.ButtonNextVisibility(_elementPosition, _cpts.Count, _nextButton);
			_buttonVisibility.ButtonBackVisibility(_elementPosition, _backButton);
		}
		private async void OnClick(object sender, System.EventArgs eventArgs)
		{
			// Exports with "," as the field separator; async void fits the click handler
			// signature.
			await new ExportCsvFile().ExportTrialAsync(_configurationItemLista, this, ",");
		}
		private void NextButtonOnClick(object sender, System.EventArgs eventArgs)
		{
			// Stepping past the last run is undone without a reload: with 3 runs, position 3
			// becomes 4, then is set back to 3.
			_elementPosition++;
			if (_elementPosition <= _cpts.Count)
			{
				PopolateCptView(_configId, _elementPosition);
			}
			else
			{
				_elementPosition = _cpts.Count;
			}

			_headerNumberValueTextView.Text = $"{_elementPosition}/{_cpts.Count}";
			_buttonVisibility.ButtonNextVisibility(_elementPosition, _cpts.Count, _nextButton);
			_buttonVisibility.ButtonBackVisibility(_elementPosition, _backButton);
		}
		private void BackButtonOnClick(object sender, System.EventArgs eventArgs)
		{
			// Stepping below the first run resets to 1 without a reload: position 1 becomes 0,
			// then 1 again.
			_elementPosition--;
			if ((_elementPosition >= 1) && (_elementPosition <= _cpts.Count))
			{
				PopolateCptView(_configId, _elementPosition);
			}
			else
			{
				_elementPosition = 1;
			}

			_headerNumberValueTextView.Text = $"{_elementPosition}/{_cpts.Count}";
			_buttonVisibility.ButtonBackVisibility(_elementPosition, _backButton);
			_buttonVisibility.ButtonNextVisibility(_elementPosition, _cpts.Count, _nextButton);
		}
		/// <summary>
		/// Re-reads the configuration and all its runs from DaUtil, picks run position - 1, and
		/// turns that run's elements into adapter rows.
		/// </summary>
		private void PopolateCptView(int id, int position)
		{
			_intervalList = new List<string>();
			_rpList = new List<string>();
			_rppiList = new List<string>();
			_rtList = new List<string>();
			_visible = new List<bool>();
			_cptElements = new List<ICPTElement>();
			_cpts = new List<ICPT>();

			_configurationItemLista = DrateRix.MainActivity.DaUtil.GetConfigurationById(id);
			// Rows whose Lenght is an exact multiple of this configuration Lenght are flagged
			// visible.
			var intervalToHide = _configurationItemLista.Lenght;
			_cpts = DrateRix.MainActivity.DaUtil.GetCPTByConfigurationId(id);
			// A configuration with no runs leaves the page empty.
			if (_cpts.Count == 0) return;

			// When the run's latitude and longitude are both exactly 0.0, the header shows the
			// configuration's coordinates instead.
			if (_cpts[position - 1].Latitude.Equals(0.0) && _cpts[position - 1].Longitude.Equals(0.0))
			{
				_headerPosition.Text = "LAT: " + _configurationItemLista.Latitude + "   " + "LONG: " + _configurationItemLista.Longitude;
			}
			else
			{
				_headerPosition.Text = "LAT: " + _cpts[position - 1].Latitude + "   " + "LONG: " + _cpts[position - 1].Longitude;
			}

			// Sorted by Lenght descending; the loop inserts each element at index 0, so Lenghts
			// 1.5, 1.0, 0.5 from the query end up as 0.5, 1.0, 1.5.
			_cptElements = (from t in DrateRix.MainActivity.DaUtil.getAllCPTElement(_cpts[position - 1].Id) orderby t.Lenght descending select t).ToList();
			// Shows the field _elementPosition rather than the position argument; every caller
			// passes the field.
			_headerNumberValueTextView.Text = $"{_elementPosition}/{_cpts.Count}";
			foreach (var c in _cptElements)
			{
				// The invariant culture keeps "." as the decimal separator for Lenght, while the
				// other columns use the current culture.
				_intervalList.Insert(0, c.Lenght.ToString(CultureInfo.InvariantCulture));
				_rpList.Insert(0, c.Rp.ToString());
				_rppiList.Insert(0, c.RpRi.ToString());
				_rtList.Insert(0, c.Rt.ToString());

				// The remainder is taken in decimal: with configuration Lenght 0.5, an element at
				// 1.5 gives 0 and is visible, one at 1.2 gives 0.2 and is hidden.
				if (System.Convert.ToDecimal(c.Lenght) % System.Convert.ToDecimal(intervalToHide) == 0)
				{
					_visible.Insert(0, true);
				}
				else
				{
					_visible.Insert(0, false);
				}
			}

			// The adapter reads the five lists index for index, so they must stay equal in length
			// and order.
			_listViewCpt.Adapter = new ListViewAdapterCpt(this, _intervalList, _rpList, _rppiList, _rtList, _visible, "view");
			// Each newly loaded run starts scrolled to its first row.
			_listViewCpt.SmoothScrollToPosition(0);
		}
		/// <summary>
		/// Must run after SetContentView and before the first load, because PopolateCptView writes
		/// to these views.
		/// </summary>
		private void Initialize()
		{
			_cptLinearLayout = FindViewById<LinearLayout>(Resource.Id.CptTestViewLayout);
			_headerTestNumberTextView = FindViewById<TextView>(Resource.Id.header_test_number);
			_headerNumberValueTextView = FindViewById<TextView>(Resource.Id.header_number_value);
			_headerPosition = FindViewById<TextView>(Resource.Id.header_position);
			GeneralFunctions.OverrideFont(this, _cptLinearLayout);
			_backButton = FindViewById<ImageButton>(Resource.Id.previous_list_test_btn);
			_nextButton = FindViewById<ImageButton>(Resource.Id.next_list_test_btn);
			_listViewCpt = FindViewById<ListView>(Resource.Id.listViewCpt);
			_intervalList = new List<string>();
			_rpList = new List<string>();
			_rppiList = new List<string>();
			_rtList = new List<string>();
			_visible = new List<bool>();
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
