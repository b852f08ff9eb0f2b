/*
 * Loads the trenches saved for the configuration id passed in the intent, keeps a 1-based cursor
 * over them, and redraws the header and the readings list for the trench under the cursor whenever
 * it moves. OnCreate wires the views, loads the list once and shows the first trench. The back and
 * next handlers only move the cursor within 1..Count and then hand the new position to
 * ButtonVisibility for both buttons. The toolbar's share button exports the configuration as CSV
 * with a comma separator, and the home arrow closes the screen.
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
using AToolbar = Android.Support.V7.Widget.Toolbar;
using Android.Views;

namespace DrateRix.Activities.TestsList
{
	/// <summary>
	/// Read-only viewer for the trenches of one closed configuration, paged by 1-based position
	/// like the CPT and DP viewers. A trench has no rods, so no depth is divided by a rod length.
	/// </summary>
	[Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait,
	Theme = "@style/AppTheme")]
	public class TrinceaTestViewActivity : AppCompatActivity
	{
		private AToolbar _toolbar;
		public GeneralFunctions GeneralFunctions { get; } = new GeneralFunctions();
		private TextView _headerNumberValueTextView;
		private TextView _headerPosition;
		private ImageButton _backButton;
		private ImageButton _nextButton;
		private ListView _listViewTrincea;
		private readonly ButtonVisibility _buttonVisibility = new ButtonVisibility();
		/// <summary>
		/// Starts as an empty list, so Count is 0 and the button updates at the end of OnCreate
		/// still run when no id or no trench arrives.
		/// </summary>
		private IList<ITrincea> _trincee = new List<ITrincea>();
		/// <summary>
		/// Holds 0 while nothing is shown; once a trench is loaded it stays between 1 and
		/// _trincee.Count.
		/// </summary>
		private int _elementPosition;
		/// <summary>
		/// Stays 0 when the intent carries no id; the export and every redraw read it again to
		/// fetch the configuration.
		/// </summary>
		private int _configId;
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.TrinceaTestViewActivityLayout);
			_toolbar = FindViewById<AToolbar>(Resource.Id.toolbar);
			SetSupportActionBar(_toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetHomeButtonEnabled(true);
			// The share button sits inside the toolbar layout, so it is looked up on the toolbar
			// rather than on the activity.
			_toolbar.FindViewById<ImageView>(Resource.Id.share_button_toolbar).Click += OnClick;
			_headerNumberValueTextView = FindViewById<TextView>(Resource.Id.header_number_value);
			_headerPosition = FindViewById<TextView>(Resource.Id.header_position);
			GeneralFunctions.OverrideFont(this, FindViewById<LinearLayout>(Resource.Id.TrinceaTestViewLayout));
			_backButton = FindViewById<ImageButton>(Resource.Id.previous_list_test_btn);
			_nextButton = FindViewById<ImageButton>(Resource.Id.next_list_test_btn);
			_listViewTrincea = FindViewById<ListView>(Resource.Id.listViewTrincea);

			// Without a configuration id, or with no trench saved, nothing is shown and the
			// position stays 0.
			var configId = Intent.GetStringExtra("configId");
			if (!string.IsNullOrEmpty(configId))
			{
				_configId = GeneralFunctions.StringToInt(configId);
				_trincee = DrateRix.MainActivity.DaUtil.GetTrinceaByConfigurationId(_configId);
				if (_trincee.Count > 0)
				{
					_elementPosition = 1;
					PopolateTrinceaView();
				}
			}

			// The handlers and button states are set even when nothing was loaded, in which case
			// ButtonVisibility receives position 0 and count 0.
			_backButton.Click += BackButtonOnClick;
			_nextButton.Click += NextButtonOnClick;
			_buttonVisibility.ButtonBackVisibility(_elementPosition, _backButton);
			_buttonVisibility.ButtonNextVisibility(_elementPosition, _trincee.Count, _nextButton);
		}
		private async void OnClick(object sender, System.EventArgs eventArgs)
		{
			// The export is given the configuration fetched by _configId, not the trench on
			// screen.
			await new ExportCsvFile().ExportTrialAsync(DrateRix.MainActivity.DaUtil.GetConfigurationById(_configId), this, ",");
		}
		private void NextButtonOnClick(object sender, System.EventArgs eventArgs)
		{
			// At the last trench the cursor does not move and nothing is redrawn; with 3 trenches
			// at 3/3 a tap leaves it at 3. The buttons are refreshed either way.
			if (_elementPosition < _trincee.Count)
			{
				_elementPosition++;
				PopolateTrinceaView();
			}
			_buttonVisibility.ButtonNextVisibility(_elementPosition, _trincee.Count, _nextButton);
			_buttonVisibility.ButtonBackVisibility(_elementPosition, _backButton);
		}
		private void BackButtonOnClick(object sender, System.EventArgs eventArgs)
		{
			// The mirror guard at position 1 keeps the cursor from reaching 0 once a trench is
			// shown.
			if (_elementPosition > 1)
			{
				_elementPosition--;
				PopolateTrinceaView();
			}
			_buttonVisibility.ButtonBackVisibility(_elementPosition, _backButton);
			_buttonVisibility.ButtonNextVisibility(_elementPosition, _trincee.Count, _nextButton);
		}
		/// <summary>
		/// Shows the trench at the 1-based position with its readings, shallowest first.
		/// </summary>
		private void PopolateTrinceaView()
		{
			// The configuration is fetched on every redraw because its coordinates are the
			// fallback for a trench stored at 0,0.
			var configuration = DrateRix.MainActivity.DaUtil.GetConfigurationById(_configId);
			// Position 1 maps to index 0; at position 2 of 3 this reads _trincee[1] and the header
			// shows "2/3".
			var trincea = _trincee[_elementPosition - 1];
			_headerNumberValueTextView.Text = $"{_elementPosition}/{_trincee.Count}";
			// A trench stored at 0,0 has no position of its own, so the configuration's is shown.
			var ownPosition = !(trincea.Latitude.Equals(0.0) && trincea.Longitude.Equals(0.0));
			_headerPosition.Text = "LAT: " + (ownPosition ? trincea.Latitude : configuration.Latitude) + "   " + "LONG: " + (ownPosition ? trincea.Longitude : configuration.Longitude);

			// Readings are sorted by Lenght ascending, and the numbers are formatted with the
			// invariant culture, so decimals always use a point. The seven lists passed below stay
			// in that order, so index i of each one describes the same reading; the last list
			// holds true for every row.
			var elements = DrateRix.MainActivity.DaUtil.GetAllTrinceaElement(trincea.Id).OrderBy(t => t.Lenght).ToList();
			_listViewTrincea.Adapter = new ListAdapterTrincea(this,
				elements.Select(t => t.Lenght.ToString(CultureInfo.InvariantCulture)).ToList(),
				elements.Select(t => t.VaneShear.ToString(CultureInfo.InvariantCulture)).ToList(),
				elements.Select(t => t.Pression.ToString(CultureInfo.InvariantCulture)).ToList(),
				elements.Select(t => t.Stratum).ToList(),
				elements.Select(t => t.SampeComment).ToList(),
				elements.Select(t => t.Note).ToList(),
				elements.Select(t => true).ToList());
			// The same ListView is reused for every trench, so it is scrolled back to the top
			// after each new adapter.
			_listViewTrincea.SmoothScrollToPosition(0);
		}
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The up arrow enabled in OnCreate arrives as Android.Resource.Id.Home and simply
			// finishes this activity.
			if (item.ItemId == Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
