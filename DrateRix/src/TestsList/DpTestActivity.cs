namespace DrateRix.Activities.TestsList
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.Locations;
	using Android.OS;
	using Android.Preferences;
	using Android.Provider;
	using Android.Support.Design.Widget;
	using Android.Support.V4.Content;
	using Android.Support.V7.App;
	using Android.Views;
	using Android.Widget;

	using Tellaza.Data.Models;

	using DrateRix.Activities.Interface;

	using AlertDialog = Android.App.AlertDialog;
	using MainActivity = global::DrateRix.MainActivity;
	using Toolbar = Android.Support.V7.Widget.Toolbar;

	/// <summary>
	/// Records dynamic probing tests of one configuration: one blow count per step of depth. The
	/// read-only counterpart is DpTestViewActivity.
	/// </summary>
	[Activity(
		Label = "",
		Theme = "@style/AppTheme",
		ScreenOrientation = ScreenOrientation.Portrait,
		WindowSoftInputMode = SoftInput.AdjustNothing)]
	public class DpTestActivity : AppCompatActivity, ILocationCoordinates
	{
		private ImageButton _addToListView;
		private ListView _listViewDp;
		private EditText _etM, _etColpi;
		private TextView _headerNumberValue;
		private LocationManager _locMgr;
		private LocationListener _locationListener;

		/// <summary>
		/// Never assigned, so it stays 0, which keeps camera results apart from _pickImageCode (1).
		/// </summary>
		private readonly int _takePhotoCode;
		private readonly int _pickImageCode = 1;
		private List<string> _intervalList, _numberList;
		private List<bool> _visible;

		private readonly GetOutputMedia _getOutputMedia = new GetOutputMedia();
		private readonly ButtonVisibility _buttonVisibility = new ButtonVisibility();

		/// <summary>
		/// _intervallo is the depth step, _interval the depth of the next reading, _lunghezzaAsta
		/// the rod length.
		/// </summary>
		private double _intervallo, _lunghezzaAsta, _interval, _lat, _longt;
		private int _configId, _dpId;
		private Java.IO.File _imageFile;
		private IMenu _menu;
		public GeneralFunctions GeneralFunctions { get; } = new GeneralFunctions();

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.dp_test_layout);

			// Updates start at creation so a fix can arrive before the note dialog is opened.
			InizializeLocation();

			var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			toolbar.FindViewById<ImageView>(Resource.Id.toolbar_weldetor_logo).Click += (sender, e) => GeneralFunctions.OpenWebPage(this);

			_headerNumberValue = FindViewById<TextView>(Resource.Id.header_number_value);
			_etM = FindViewById<EditText>(Resource.Id.et_m);
			_etColpi = FindViewById<EditText>(Resource.Id.et_colpi);
			_addToListView = FindViewById<ImageButton>(Resource.Id.add_to_list_view);
			_listViewDp = FindViewById<ListView>(Resource.Id.lv_dp);
			GeneralFunctions.OverrideFont(this, FindViewById<LinearLayout>(Resource.Id.dpLinearLayout));

			FindViewById<ImageButton>(Resource.Id.take_picture).Click += TakePictureOnClick;
			_addToListView.Click += AddToListViewOnClick;
			FindViewById<ImageButton>(Resource.Id.finish_test).Click += FinishTestOnClick;
			// A reading needs only its blow count.
			_etColpi.TextChanged += (sender, e) => _buttonVisibility.CptAddToListViewButton(_etColpi.Text, _etColpi.Text, _etColpi.Text, _addToListView);

			_lunghezzaAsta = GeneralFunctions.StringToDouble(Intent.GetStringExtra("lunghezzaAsta"));
			_intervallo = GeneralFunctions.StringToDouble(Intent.GetStringExtra("intervallo"));
			_configId = GeneralFunctions.StringToInt(Intent.GetStringExtra("configId"));
			// A new configuration comes without an id: it is the one just saved.
			if (_configId == 0)
			{
				_configId = MainActivity.DaUtil.GetLastConfiguration().Id;
			}
			NewTest();
		}

		/// <summary>
		/// Saves a new DP row under this configuration and starts it from the first step.
		/// </summary>
		private void NewTest()
		{
			var dp = new DP { ConfigurationId = _configId };
			MainActivity.DaUtil.SaveDP(dp);
			// Insert writes the new row's id back into the object.
			_dpId = dp.Id;

			// The count includes the row just saved, so a third test shows "3/3".
			var dpCount = MainActivity.DaUtil.GetDPByConfigurationId(_configId).Count;
			_headerNumberValue.Text = dpCount + "/" + dpCount;

			// The first reading is one step deep, not at 0: with a step of 0.2 the depths are 0.2,
			// 0.4, 0.6.
			_interval = _intervallo;
			_etM.Text = _interval.ToString(CultureInfo.InvariantCulture);
			_etColpi.Text = "";
			// Clears the rows of the previous test from the screen.
			_listViewDp.Adapter = null;
			_intervalList = new List<string>();
			_numberList = new List<string>();
			_visible = new List<bool>();
		}

		private void InizializeLocation()
		{
			_locMgr = GetSystemService(LocationService) as LocationManager;
			_locationListener = new LocationListener(this);
			if (_locMgr == null)
				return;
			// With enabledOnly true, only an enabled provider is returned; none gives an empty
			// result and the toast below.
			var bestProvider = _locMgr.GetBestProvider(new Criteria { Accuracy = Accuracy.Fine, PowerRequirement = Power.Medium }, true);
			if (!string.IsNullOrEmpty(bestProvider))
			{
				// At most one update every 2000 ms, and only after a move of at least 1 metre.
				_locMgr.RequestLocationUpdates(bestProvider, 2000, 1f, _locationListener);
				return;
			}
			Toast.MakeText(this, "Turn on GPS!", ToastLength.Long).Show();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// Kept so the dialogs can switch the icon of item 0: gray for a new test, pink once a
			// position is saved.
			_menu = menu;
			MenuInflater.Inflate(Resource.Menu.setting_menu, menu);
			return true;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId != Resource.Id.action_note)
			{
				return base.OnOptionsItemSelected(item);
			}
			ShowCustomAlertDialog();
			return true;
		}

		private void AddToListViewOnClick(object sender, EventArgs eventArgs)
		{
			// The lists stay index-aligned for the adapter; the newest reading goes on top.
			_intervalList.Insert(0, _interval.ToString(CultureInfo.InvariantCulture));
			_numberList.Insert(0, _etColpi.Text);
			// The separator marks the end of a rod. Decimal keeps multiples such as 0.6 % 0.2 exact.
			_visible.Insert(0, _lunghezzaAsta != 0 && Convert.ToDecimal(_interval) % Convert.ToDecimal(_lunghezzaAsta) == 0);

			// Each reading is saved at once, so rows stay stored even if the test is never
			// finished.
			MainActivity.DaUtil.SaveDPElement(new DPElement { DPId = _dpId, Lenght = _interval, Number = GeneralFunctions.StringToInt(_etColpi.Text) });

			_listViewDp.Adapter = new ListViewAdapterDp(this, _intervalList, _numberList, _visible, "test");
			_listViewDp.SmoothScrollToPosition(0);

			// One step deeper; rounding to one decimal stops double drift.
			_interval = Math.Round(_interval + _intervallo, 1);
			_etColpi.Text = "";
			_etColpi.RequestFocus();
			_etM.Text = _interval.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Either a new test of the same configuration, or home: the configuration is closed and
		/// the finished tests are shown.
		/// </summary>
		private void FinishTestOnClick(object sender, EventArgs eventArgs)
		{
			var bottomSheetDialog = new BottomSheetDialog(this);
			var sheetView = LayoutInflater.Inflate(Resource.Layout.layout_custom_bottom_sheet_fc, null);
			bottomSheetDialog.SetContentView(sheetView);
			GeneralFunctions.OverrideFont(this, sheetView);

			sheetView.FindViewById<LinearLayout>(Resource.Id.bhscLL1).Click += (a, b) => {
				// Another DP row is saved, and the depth restarts from the first step.
				NewTest();
				_menu.GetItem(0).SetIcon(ContextCompat.GetDrawable(this, Resource.Drawable.note_gray));
				bottomSheetDialog.Dismiss();
			};
			sheetView.FindViewById<LinearLayout>(Resource.Id.bhscLL2).Click += (a, b) => {
				var configuration = MainActivity.DaUtil.GetConfigurationById(_configId);
				configuration.Close = true;
				MainActivity.DaUtil.UpdateConfiguration(configuration);
				PreferenceManager.GetDefaultSharedPreferences(this).Edit().PutString("startPage", "1").Apply();
				var intent = new Intent(this, typeof(MainActivity));
				// ClearTop closes the activities above an existing MainActivity, this screen
				// included.
				intent.AddFlags(ActivityFlags.ClearTop);
				StartActivity(intent);
				bottomSheetDialog.Dismiss();
			};
			bottomSheetDialog.Show();
		}

		#region Camera
		private void TakePictureOnClick(object sender, EventArgs eventArgs)
		{
			var bottomSheetDialog = new BottomSheetDialog(this);
			var sheetView = LayoutInflater.Inflate(Resource.Layout.layout_custom_bottom_sheet_fc_copy, null);
			bottomSheetDialog.SetContentView(sheetView);
			GeneralFunctions.OverrideFont(this, sheetView);

			sheetView.FindViewById<LinearLayout>(Resource.Id.bhscLL1).Click += (a, b) => {
				// The camera writes straight into this file, which the result handler then scans.
				_imageFile = _getOutputMedia.GetOutputMediaFile();
				var intent = new Intent(MediaStore.ActionImageCapture);
				// The authority has to match the FileProvider declared as the package name plus
				// ".provider".
				intent.PutExtra(MediaStore.ExtraOutput, FileProvider.GetUriForFile(ApplicationContext, ApplicationContext.PackageName + ".provider", _imageFile));
				StartActivityForResult(intent, _takePhotoCode);
				bottomSheetDialog.Dismiss();
			};
			sheetView.FindViewById<LinearLayout>(Resource.Id.bhscLL2).Click += (a, b) => {
				var intent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
				intent.SetType("image/*");
				StartActivityForResult(intent, _pickImageCode);
				bottomSheetDialog.Dismiss();
			};
			bottomSheetDialog.Show();
		}

		/// <summary>
		/// A picked image is copied into a new file, so the test has its own copy; the new
		/// picture is then scanned into the gallery.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			if (resultCode != Result.Ok)
				return;

			// For a camera result, this is the file created before the capture was started.
			var picture = _imageFile;
			if (requestCode == _pickImageCode)
			{
				picture = _getOutputMedia.GetOutputMediaFile();
				try {
					picture.CreateNewFile();
					_getOutputMedia.MoveFile(new Java.IO.File(_getOutputMedia.GetRealPathFromUri(data.Data, this)), picture, data.Data);
				}
				catch (Java.IO.IOException) {
					Android.Util.Log.Debug("Error", "Error moving picture");
					// The new file is removed so that a failed copy leaves no empty picture
					// behind.
					picture.Delete();
					return;
				}
			}
			SendBroadcast(new Intent(Intent.ActionMediaScannerScanFile, Android.Net.Uri.FromFile(picture)));
		}
		#endregion

		/// <summary>
		/// The position of this test, saved with it; the fields start at the last fix.
		/// </summary>
		private void ShowCustomAlertDialog()
		{
			var view = LayoutInflater.Inflate(Resource.Layout.testnote_menu, null);
			var dialog = new AlertDialog.Builder(this).Create();
			dialog.SetView(view);
			dialog.SetCanceledOnTouchOutside(false);
			GeneralFunctions.OverrideFont(this, view);

			var txtLat = view.FindViewById<EditText>(Resource.Id.txtLat);
			var txtLong = view.FindViewById<EditText>(Resource.Id.txtLong);
			// Both are 0 until the first fix arrives.
			txtLat.Text = _lat.ToString(CultureInfo.InvariantCulture);
			txtLong.Text = _longt.ToString(CultureInfo.InvariantCulture);

			view.FindViewById<Button>(Resource.Id.positiveButton).Click += (a, b) => {
				dialog.Dismiss();
				_menu.GetItem(0).SetIcon(ContextCompat.GetDrawable(this, Resource.Drawable.note_pink));
				// The row is written from a new object that holds only the id, the configuration
				// and the two coordinates.
				MainActivity.DaUtil.UpdateDp(new DP { Id = _dpId, ConfigurationId = _configId, Latitude = GeneralFunctions.StringToDouble(txtLat.Text), Longitude = GeneralFunctions.StringToDouble(txtLong.Text) });
			};
			view.FindViewById<Button>(Resource.Id.negativeButton).Click += (a, b) => dialog.Dismiss();
			dialog.Show();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Location updates run for the whole life of this screen and are removed only here.
			_locMgr.RemoveUpdates(_locationListener);
		}

		/// <summary>
		/// Called by the LocationListener created with this activity; altitude is ignored.
		/// </summary>
		public void GetLocationCoordinates(double latitude, double longitude, double altitude)
		{
			_lat = latitude;
			_longt = longitude;
		}
	}
}
