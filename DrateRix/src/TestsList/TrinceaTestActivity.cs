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
	using Tellaza.Data.Repository;

	using DrateRix.Activities.Interface;

	using AlertDialog = Android.App.AlertDialog;
	using MainActivity = global::DrateRix.MainActivity;
	using Toolbar = Android.Support.V7.Widget.Toolbar;

	/// <summary>
	/// Records exploratory trenches of one configuration. A trench has no rods and no step: the
	/// depth is typed with every reading, and the rod extras (empty here) are not read.
	/// </summary>
	[Activity(
		Label = "",
		Theme = "@style/AppTheme",
		ScreenOrientation = ScreenOrientation.Portrait,
		WindowSoftInputMode = SoftInput.AdjustNothing)]
	public class TrinceaTestActivity : AppCompatActivity, ILocationCoordinates
	{
		private ImageButton _addToListView;
		private ListView _listViewTrincea;
		private EditText _etM, _etVaneShear, _etPocket, _etSample, _etNote;
		private AutoCompleteTextView _etStratum;
		private TextView _headerNumberValue;
		private LocationManager _locMgr;
		private LocationListener _locationListener;

		/// <summary>
		/// Never assigned, so it stays 0; it must differ from _pickImageCode (1), or
		/// OnActivityResult could not tell a photo from a picked image.
		/// </summary>
		private readonly int _takePhotoCode;
		private readonly int _pickImageCode = 1;
		private List<string> _intervalList, _vaneShearList, _pocketList, _stratumList, _sampleList, _noteList;
		private List<bool> _visible;

		private readonly GetOutputMedia _getOutputMedia = new GetOutputMedia();
		private readonly ButtonVisibility _buttonVisibility = new ButtonVisibility();

		/// <summary>
		/// The last fix from the listener; both stay 0 until one arrives.
		/// </summary>
		private double _lat, _longt;
		private int _configId, _trinceaId;
		private Java.IO.File _imageFile;
		private IMenu _menu;
		public GeneralFunctions GeneralFunctions { get; } = new GeneralFunctions();

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.trincea_test_layout);

			InizializeLocation();

			var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			toolbar.FindViewById<ImageView>(Resource.Id.toolbar_weldetor_logo).Click += (sender, e) => GeneralFunctions.OpenWebPage(this);

			_headerNumberValue = FindViewById<TextView>(Resource.Id.header_number_value);
			_etM = FindViewById<EditText>(Resource.Id.et_m);
			_etVaneShear = FindViewById<EditText>(Resource.Id.et_vane_shear);
			_etPocket = FindViewById<EditText>(Resource.Id.et_pocket);
			_etStratum = FindViewById<AutoCompleteTextView>(Resource.Id.et_stratum);
			_etSample = FindViewById<EditText>(Resource.Id.et_sample);
			_etNote = FindViewById<EditText>(Resource.Id.et_note);
			_addToListView = FindViewById<ImageButton>(Resource.Id.add_to_list_view);
			_listViewTrincea = FindViewById<ListView>(Resource.Id.lv_trincea);
			GeneralFunctions.OverrideFont(this, FindViewById<LinearLayout>(Resource.Id.trinceaLinearLayout));

			// The full class text is stored: some codes (OL, OH) stand for more than one class.
			_etStratum.Threshold = 1;
			_etStratum.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleDropDownItem1Line, UnityRepository.GetSoilClassifications());

			FindViewById<ImageButton>(Resource.Id.take_picture).Click += TakePictureOnClick;
			_addToListView.Click += AddToListViewOnClick;
			FindViewById<ImageButton>(Resource.Id.finish_test).Click += FinishTestOnClick;
			// A reading needs its depth and both readings; class, sampling and note may stay empty.
			_etM.TextChanged += (sender, e) => AddButtonState();
			_etVaneShear.TextChanged += (sender, e) => AddButtonState();
			_etPocket.TextChanged += (sender, e) => AddButtonState();
			// TextChanged fires only on edits, so the starting state is set once here.
			AddButtonState();

			// A missing extra gives 0 through StringToInt.
			_configId = GeneralFunctions.StringToInt(Intent.GetStringExtra("configId"));
			// A new configuration comes without an id: it is the one just saved.
			if (_configId == 0)
			{
				_configId = MainActivity.DaUtil.GetLastConfiguration().Id;
			}
			// Runs last: it needs _configId and the header view found above.
			NewTest();
		}

		private void AddButtonState()
		{
			_buttonVisibility.CptAddToListViewButton(_etM.Text, _etVaneShear.Text, _etPocket.Text, _addToListView);
		}

		/// <summary>
		/// Saves a new trench row under this configuration and empties the list.
		/// </summary>
		private void NewTest()
		{
			var trincea = new Trincea { ConfigurationId = _configId };
			MainActivity.DaUtil.SaveTrincea(trincea);
			// Insert writes the new row's id back into the object.
			_trinceaId = trincea.Id;

			var trinceaCount = MainActivity.DaUtil.GetTrinceaByConfigurationId(_configId).Count;
			// The new trench is always the last of its configuration, so the header shows count
			// over count; the third trench shows "3/3".
			_headerNumberValue.Text = trinceaCount + "/" + trinceaCount;

			// Setting Text raises TextChanged, so the add button state follows.
			_etM.Text = "";
			// No adapter means an empty list until the first reading; each reading builds a new
			// adapter.
			_listViewTrincea.Adapter = null;
			_intervalList = new List<string>();
			_vaneShearList = new List<string>();
			_pocketList = new List<string>();
			_stratumList = new List<string>();
			_sampleList = new List<string>();
			_noteList = new List<string>();
			_visible = new List<bool>();
		}

		private void InizializeLocation()
		{
			_locMgr = GetSystemService(LocationService) as LocationManager;
			_locationListener = new LocationListener(this);
			if (_locMgr == null)
				return;
			var bestProvider = _locMgr.GetBestProvider(new Criteria { Accuracy = Accuracy.Fine, PowerRequirement = Power.Medium }, true);
			if (!string.IsNullOrEmpty(bestProvider))
			{
				// Fixes arrive at most every 2000 ms and only after a move of at least 1 m.
				_locMgr.RequestLocationUpdates(bestProvider, 2000, 1f, _locationListener);
				return;
			}
			// With no enabled provider no updates are requested, so the position stays 0,0 unless
			// typed in the note dialog.
			Toast.MakeText(this, "Turn on GPS!", ToastLength.Long).Show();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// Kept so the note icon (item 0) can be recoloured later.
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
			// Parsed with the current culture, but stored in the lists as invariant text: "2,5"
			// under an Italian culture becomes 2.5 and shows as "2.5".
			var depth = GeneralFunctions.StringToDouble(_etM.Text);
			var vaneShear = GeneralFunctions.StringToDouble(_etVaneShear.Text);
			var pocket = GeneralFunctions.StringToDouble(_etPocket.Text);

			// The lists stay index-aligned for the adapter; the newest reading goes on top.
			_intervalList.Insert(0, depth.ToString(CultureInfo.InvariantCulture));
			_vaneShearList.Insert(0, vaneShear.ToString(CultureInfo.InvariantCulture));
			_pocketList.Insert(0, pocket.ToString(CultureInfo.InvariantCulture));
			_stratumList.Insert(0, _etStratum.Text);
			_sampleList.Insert(0, _etSample.Text);
			_noteList.Insert(0, _etNote.Text);
			// No rods, so every reading gets its separator.
			_visible.Insert(0, true);

			// Every reading is saved at once under the current trench, so leaving the screen loses
			// none.
			MainActivity.DaUtil.SaveTrinceaElement(new TrinceaElement
			{
				TrinceaId = _trinceaId,
				Lenght = depth,
				VaneShear = vaneShear,
				Pression = pocket,
				Stratum = _etStratum.Text,
				SampeComment = _etSample.Text,
				Note = _etNote.Text
			});

			// The lists were changed in place; the adapter is rebuilt each time rather than
			// notified.
			_listViewTrincea.Adapter = new ListAdapterTrincea(this, _intervalList, _vaneShearList, _pocketList, _stratumList, _sampleList, _noteList, _visible);
			_listViewTrincea.SmoothScrollToPosition(0);

			_etVaneShear.Text = "";
			_etPocket.Text = "";
			_etStratum.Text = "";
			_etSample.Text = "";
			_etNote.Text = "";
			_etM.Text = "";
			// Focus goes back to the depth, the first field of the next reading.
			_etM.RequestFocus();
		}

		/// <summary>
		/// Either a new trench of the same configuration, or home: the configuration is closed
		/// and the finished tests are shown.
		/// </summary>
		private void FinishTestOnClick(object sender, EventArgs eventArgs)
		{
			var bottomSheetDialog = new BottomSheetDialog(this);
			var sheetView = LayoutInflater.Inflate(Resource.Layout.layout_custom_bottom_sheet_fc, null);
			bottomSheetDialog.SetContentView(sheetView);
			GeneralFunctions.OverrideFont(this, sheetView);

			sheetView.FindViewById<LinearLayout>(Resource.Id.bhscLL1).Click += (a, b) => {
				// The new trench has no position yet, so the note icon goes back to gray.
				NewTest();
				_menu.GetItem(0).SetIcon(ContextCompat.GetDrawable(this, Resource.Drawable.note_gray));
				bottomSheetDialog.Dismiss();
			};
			sheetView.FindViewById<LinearLayout>(Resource.Id.bhscLL2).Click += (a, b) => {
				var configuration = MainActivity.DaUtil.GetConfigurationById(_configId);
				configuration.Close = true;
				MainActivity.DaUtil.UpdateConfiguration(configuration);
				// Written before MainActivity starts, so the value is already there when it opens.
				PreferenceManager.GetDefaultSharedPreferences(this).Edit().PutString("startPage", "1").Apply();
				var intent = new Intent(this, typeof(MainActivity));
				// ClearTop finishes the activities above an existing MainActivity, this one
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
				// The authority must match the one the FileProvider is declared with: package name
				// plus ".provider".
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
		/// A picked image is copied into a new file, so the trench has its own copy; the new
		/// picture is then scanned into the gallery.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			if (resultCode != Result.Ok)
				return;

			// For a photo, _imageFile was set just before the camera started.
			var picture = _imageFile;
			if (requestCode == _pickImageCode)
			{
				picture = _getOutputMedia.GetOutputMediaFile();
				try {
					// The target file exists before the copy; on failure it is deleted and nothing
					// is scanned.
					picture.CreateNewFile();
					_getOutputMedia.MoveFile(new Java.IO.File(_getOutputMedia.GetRealPathFromUri(data.Data, this)), picture, data.Data);
				}
				catch (Java.IO.IOException) {
					Android.Util.Log.Debug("Error", "Error moving picture");
					picture.Delete();
					return;
				}
			}
			// Scanning makes the new file show in the gallery.
			SendBroadcast(new Intent(Intent.ActionMediaScannerScanFile, Android.Net.Uri.FromFile(picture)));
		}
		#endregion

		/// <summary>
		/// The position of this trench, saved with it; the fields start at the last fix.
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
			txtLat.Text = _lat.ToString(CultureInfo.InvariantCulture);
			txtLong.Text = _longt.ToString(CultureInfo.InvariantCulture);

			view.FindViewById<Button>(Resource.Id.positiveButton).Click += (a, b) => {
				dialog.Dismiss();
				_menu.GetItem(0).SetIcon(ContextCompat.GetDrawable(this, Resource.Drawable.note_pink));
				// A whole Trincea is written under this id, holding only id, configuration and
				// position. The pink icon marks a saved position.
				MainActivity.DaUtil.UpdateTrincea(new Trincea { Id = _trinceaId, ConfigurationId = _configId, Latitude = GeneralFunctions.StringToDouble(txtLat.Text), Longitude = GeneralFunctions.StringToDouble(txtLong.Text) });
			};
			view.FindViewById<Button>(Resource.Id.negativeButton).Click += (a, b) => dialog.Dismiss();
			dialog.Show();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Stops the fixes, so the listener no longer calls this finished screen.
			_locMgr.RemoveUpdates(_locationListener);
		}

		/// <summary>
		/// Called by the listener on each fix; altitude is not kept.
		/// </summary>
		public void GetLocationCoordinates(double latitude, double longitude, double altitude)
		{
			_lat = latitude;
			_longt = longitude;
		}
	}
}
