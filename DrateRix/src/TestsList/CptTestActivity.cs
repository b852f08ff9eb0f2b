/*
 * Runs an Android screen that records the readings of a CPT test. Each added reading pushes the
 * current depth and the three entered values onto the top of parallel lists, saves them as a
 * CPTElement of the latest CPT through MainActivity.DaUtil, and advances the depth by the step
 * taken from the launching Intent. OnCreate builds the views, reads the Intent values, starts
 * location updates and saves a fresh CPT row, which later saves and note updates find through
 * GetLastCPT. Bottom sheets let the user start another CPT under the same configuration, close the
 * configuration and return to MainActivity, or take or pick a photo, whose result OnActivityResult
 * handles.
 */
namespace DrateRix.Activities.TestsList
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.Graphics;
	using Android.Locations;
	using Android.Net;
	using Android.OS;
	using Android.Preferences;
	using Android.Provider;
	using Android.Support.Design.Widget;
	using Android.Support.V4.Content;
	using Android.Support.V7.App;
	using Android.Support.V7.Widget;
	using Android.Text;
	using Android.Views;
	using Android.Views.InputMethods;
	using Android.Widget;

	using Ixneno.Common;

	using Tellaza.Data.Models;

	using DrateRix.Activities.Interface;

	using AlertDialog = Android.App.AlertDialog;
	using MainActivity = global::DrateRix.MainActivity;
	using Toolbar = Android.Support.V7.Widget.Toolbar;
	using Uri = Android.Net.Uri;

	[Activity(
		Label = "",
		Theme = "@style/AppTheme",
		ScreenOrientation = ScreenOrientation.Portrait,
		WindowSoftInputMode = SoftInput.AdjustNothing)]

	public class CptTestActivity : AppCompatActivity, ILocationCoordinates
	{
		private Toolbar _toolbar;
		private ImageButton _takePicture, _addToListView, _finishTest;
		private ListView _listViewCpt;
		private EditText _etRp, _etRppi, _etRt;
		private TextView _headerM, _headerRp, _headerRppi, _headerRt, _headerNumberValue, _testno;
		private EditText _etM;
		private LocationManager _locMgr;
		private LocationListener _locationListener;

		/// <summary>
		/// Never assigned, so it keeps the default 0; this keeps it distinct from _pickImageCode
		/// (1) when OnActivityResult tells the two requests apart.
		/// </summary>
		private readonly int _takePhotoCode;
		private readonly int _pickImageCode = 1;
		/// <summary>
		/// These four lists and _visible are parallel: one index is one row of the list view, and
		/// the newest row is always at index 0.
		/// </summary>
		private List<string> _intervalList;
		private List<string> _rpList;
		private List<string> _rppiList;
		private List<string> _rtList;

		private readonly GetOutputMedia _getOutputMedia = new GetOutputMedia();
		private readonly ButtonVisibility _buttonVisibility = new ButtonVisibility();
		private LinearLayout _cptLinearLayout;
		private List<bool> _visible;


		/// <summary>
		/// _intervallo is the step from the "intervallo" extra, _lunghezzzaAsta comes from
		/// "lunghezzaAsta", and _interval is the running depth that the next added reading is saved
		/// with.
		/// </summary>
		private double _intervallo, _lunghezzzaAsta, _interval;
		/// <summary>
		/// A value of 0 means no configuration id came with the Intent, and every use then falls
		/// back to the last configuration in DaUtil.
		/// </summary>
		private int _configId;
		private Java.IO.File Imagefile;
		/// <summary>
		/// Stay 0 until GetLocationCoordinates first runs, so the note dialog can show 0 before a
		/// fix arrives.
		/// </summary>
		private double _lat, _longt;
		public GeneralFunctions GeneralFunctions { get; } = new GeneralFunctions();

		/// <summary>
		/// Captured in OnCreateOptionsMenu and used to recolor item 0 (the note icon); it is null
		/// until the menu has been created.
		/// </summary>
		private IMenu _menu;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The DrawsSystemBarBackgrounds flag exists from API 21 on, so older devices skip it.
			if ((int)Build.VERSION.SdkInt >= 21) {
				Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
			}

			SetContentView(Resource.Layout.cpt_test_layout);

			InizializeLocation();

			//TOOLBAR
			_toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(_toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetHomeButtonEnabled(true);
			_toolbar.FindViewById<ImageView>(Resource.Id.toolbar_weldetor_logo).Click += OnClick;

			//INITIALIZING VIEW
			Initialize();
			// Must follow Initialize, because it writes the starting depth into _etM.
			InitializeInterval();

			_takePicture.Click += TakePictureOnClick;
			_addToListView.Click += AddToListViewOnClick;
			_finishTest.Click += FinishTestOnClick;

			_etRp.TextChanged += EtRpOnTextChanged;
			_etRppi.TextChanged += EtRppiOnTextChanged;
			_etRt.TextChanged += EtRtOnTextChanged;

			// Sets the add button's first state while all three fields are still empty.
			_buttonVisibility.CptAddToListViewButton(_etRp.Text, _etRppi.Text, _etRt.Text, _addToListView);

			// _configId was filled by InitializeInterval just above; the CPT saved here becomes
			// the one GetLastCPT returns to AddToListViewOnClick and the note dialog.
			var configId = _configId != 0 ? _configId : MainActivity.DaUtil.GetLastConfiguration().Id;

			var cpt = new CPT { ConfigurationId = configId };
			MainActivity.DaUtil.SaveCPT(cpt);
		}

		/// <summary>
		/// Asks for the best enabled provider with fine accuracy and medium power, with updates
		/// every 2000 ms or 1 m of movement. With no enabled provider it only shows a toast, and no
		/// updates are requested.
		/// </summary>
		private void InizializeLocation()
		{
			_locMgr = GetSystemService(LocationService) as LocationManager;
			_locationListener = new LocationListener(this);
			var criteriaForLocationService = new Criteria() { Accuracy =  Accuracy.Fine, PowerRequirement = Power.Medium };

			if(_locMgr != null) {
				var bestAvailableProvider = _locMgr.GetBestProvider(criteriaForLocationService, true);
				if(!string.IsNullOrEmpty(bestAvailableProvider)) {
					_locMgr.RequestLocationUpdates(bestAvailableProvider, 2000, 1f, _locationListener);
					return;
				}
				Toast.MakeText(this, "Turn on GPS!", ToastLength.Long).Show();
			}
		}

		private void OnClick(object sender, EventArgs eventArgs)
		{
			GeneralFunctions.OpenWebPage(this);
		}

		/// <summary>
		/// All three field handlers run the same check on all three texts, so the add button
		/// follows the fields whichever one changes.
		/// </summary>
		private void EtRtOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
		{
			_buttonVisibility.CptAddToListViewButton(_etRp.Text, _etRppi.Text, _etRt.Text, _addToListView);
		}

		private void EtRppiOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
		{
			_buttonVisibility.CptAddToListViewButton(_etRp.Text, _etRppi.Text, _etRt.Text, _addToListView);
		}

		private void EtRpOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
		{
			_buttonVisibility.CptAddToListViewButton(_etRp.Text, _etRppi.Text, _etRt.Text, _addToListView);
		}

		/// <summary>
		/// Also called when a new test starts, to reset the depth. For example, an "intervallo"
		/// extra of "0.2" shows 0.2 in _etM, and the first reading is saved at depth 0.2.
		/// </summary>
		private void InitializeInterval()
		{
			_lunghezzzaAsta = GeneralFunctions.StringToDouble(Intent.GetStringExtra("lunghezzaAsta"));
			_intervallo = GeneralFunctions.StringToDouble(Intent.GetStringExtra("intervallo"));
			_configId = GeneralFunctions.StringToInt(Intent.GetStringExtra("configId"));
			_etM.Text = _intervallo.ToString(CultureInfo.InvariantCulture);
			_interval = _intervallo;
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			_menu = menu;

			MenuInflater.Inflate(Resource.Menu.setting_menu, menu);
			return true;
		}

		/// <summary>
		/// The note action opens the coordinates dialog and is reported as handled; every other
		/// item, including home/up, goes to the base class.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			var id = item.ItemId;

			if (id == Resource.Id.action_note)
			{
				ShowCustomAlertDialog();
			}
			else{   
			return base.OnOptionsItemSelected(item);
			}


			return true;
		}


		/// <summary>
		/// Shows a bottom sheet with two choices: start a new CPT under the same configuration, or
		/// close the configuration and go home.
		/// </summary>
		private void FinishTestOnClick(object sender, EventArgs eventArgs)
		{
			var font = Typeface.CreateFromAsset(Assets, "BebasKai-Regular.otf");

			BottomSheetDialog mBottomSheetDialog = new BottomSheetDialog(this); // Custom Bottom Sheet Dialog
			var sheetView = LayoutInflater.Inflate(Resource.Layout.layout_custom_bottom_sheet_fc, null);
			mBottomSheetDialog.SetContentView(sheetView);

			var newTestButton = sheetView.FindViewById<LinearLayout>(Resource.Id.bhscLL1);
			var goHomeButton = sheetView.FindViewById<LinearLayout>(Resource.Id.bhscLL2);

			var newTestText = sheetView.FindViewById<TextView>(Resource.Id.bhscTv1);
			var goHomeText = sheetView.FindViewById<TextView>(Resource.Id.bhscTv2);

			newTestText.Typeface = font;
			goHomeText.Typeface = font;


			newTestButton.Click += (a, b) =>
							{
							// Saves a new CPT so that later readings attach to it, and resets the
							// note icon to gray because the new CPT has no coordinates yet.
							var configId = _configId != 0 ? _configId : MainActivity.DaUtil.GetLastConfiguration().Id;

							var cpt1 = new CPT();
							cpt1.ConfigurationId = configId;
							MainActivity.DaUtil.SaveCPT(cpt1);

							_menu.GetItem(0).SetIcon(ContextCompat.GetDrawable(this, Resource.Drawable.note_gray));

							var lastCptId = MainActivity.DaUtil.GetLastCPT().Id;

							var cptCount = MainActivity.DaUtil.GetCPTByConfigurationId(configId).Count;

							// Shows the count of CPTs under the configuration on both sides; for
							// example, with 3 saved CPTs it reads "3/3".
							_headerNumberValue.Text = cptCount + "/" + cptCount;
							InitializeInterval();
							_etRp.Text = "";
							_etRppi.Text = "";
							_etRt.Text = "";

							// The lists are replaced rather than cleared, and the next add
							// builds a new adapter from them.
							_listViewCpt.Adapter = null;
							_intervalList = new List<string>();
							_rpList = new List<string>();
							_rppiList = new List<string>();
							_rtList = new List<string>();
							_visible = new List<bool>();
							mBottomSheetDialog.Dismiss();
							};


			// Marks the configuration as closed (the last one if no id was passed), stores "1" as
			// the start page, and returns to MainActivity with ClearTop so the activities above it
			// are removed.
			goHomeButton.Click += (a, b) => {
							if(_configId==0)
							{
								var configuration = MainActivity.DaUtil.GetLastConfiguration();
								configuration.Close = true;
								MainActivity.DaUtil.UpdateConfiguration(configuration);
							}
							else
							{
								var configuration = MainActivity.DaUtil.GetConfigurationById(_configId);
								configuration.Close = true;
								MainActivity.DaUtil.UpdateConfiguration(configuration);
							}
							var intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
							Preferences("1");
							intent.AddFlags(ActivityFlags.ClearTop);

							StartActivity(intent);
							mBottomSheetDialog.Dismiss();
						};

			mBottomSheetDialog.Show();
		}

		/// <summary>
		/// Apply writes the "startPage" value to the default shared preferences in the background,
		/// without blocking the UI thread.
		/// </summary>
		public void Preferences(string value)
		{
			ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(this).Edit();
			editor.PutString("startPage", value);
			editor.Apply();
		}

		/// <summary>
		/// A touch that no child view consumed hides the soft keyboard of the focused field before
		/// normal handling.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Activity.InputMethodService);
			if (CurrentFocus != null)
			{
				inputMethodManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
			}
			return base.OnTouchEvent(e);
		}

		private void Initialize()
		{
			_cptLinearLayout = FindViewById<LinearLayout>(Resource.Id.cptLinearLayout);
			_headerM = FindViewById<TextView>(Resource.Id.header_m);
			_headerRp = FindViewById<TextView>(Resource.Id.header_rp);
			_headerRppi = FindViewById<TextView>(Resource.Id.header_rppi);
			_headerRt = FindViewById<TextView>(Resource.Id.header_rt);
			_headerNumberValue = FindViewById<TextView>(Resource.Id.header_number_value);
			_testno = FindViewById<TextView>(Resource.Id.testno);
			_takePicture = FindViewById<ImageButton>(Resource.Id.take_picture);
			_addToListView = FindViewById<ImageButton>(Resource.Id.add_to_list_view);
			_finishTest = FindViewById<ImageButton>(Resource.Id.finish_test);
			_listViewCpt = FindViewById<ListView>(Resource.Id.lv_cpt);
			_etM = FindViewById<EditText>(Resource.Id.et_m);
			_etRp = FindViewById<EditText>(Resource.Id.et_rp);
			_etRppi = FindViewById<EditText>(Resource.Id.et_rppi);
			_etRt = FindViewById<EditText>(Resource.Id.et_rt);

			//set custom font
			Activities.TestsList.GeneralFunctions.OverrideFont(this, _cptLinearLayout);
			_intervalList = new List<string>();
			_rpList = new List<string>();
			_rppiList = new List<string>();
			_rtList = new List<string>();
			_visible = new List<bool>();
		}

		#region AddToListViewOnClick
		/// <summary>
		/// Records one reading at the current depth, saves it to the database, rebuilds the list,
		/// then advances the depth and clears the fields for the next entry.
		/// </summary>
		private void AddToListViewOnClick(object sender, EventArgs eventArgs)
		{
			_intervalList.Insert(0, _interval.ToString(CultureInfo.InvariantCulture));
			_rpList.Insert(0, _etRp.Text);
			_rppiList.Insert(0, _etRppi.Text);
			_rtList.Insert(0, _etRt.Text);

			// Flags rows whose depth is an exact multiple of _lunghezzzaAsta. Decimal is used so
			// that, for example, 0.3 % 0.1 gives 0 rather than the double remainder
			// 0.09999999999999998. A _lunghezzzaAsta of 0 makes this throw DivideByZeroException.
			if (Convert.ToDecimal(_interval) % Convert.ToDecimal(_lunghezzzaAsta) == 0)
			{
				_visible.Insert(0, true);
			}
			else
			{
				_visible.Insert(0, false);
			}
			

			// The element belongs to the most recently saved CPT, which is the one created in
			// OnCreate or by the new-test choice.
			var lastCptId = MainActivity.DaUtil.GetLastCPT().Id;

			CPTElement cptElement = new CPTElement
			{
				CPTId = lastCptId,
				Lenght = _interval,
				Rp = GeneralFunctions.StringToInt(_etRp.Text),
				RpRi = GeneralFunctions.StringToInt(_etRppi.Text),
				Rt = GeneralFunctions.StringToInt(_etRt.Text)
			};

			MainActivity.DaUtil.SaveCPTElement(cptElement);


			// A new adapter is built on every add from the same lists, so the list view always
			// shows the newest reading first.
			_listViewCpt.Adapter = new ListViewAdapterCpt(this, _intervalList, _rpList, _rppiList, _rtList, _visible, "test");
			_listViewCpt.SmoothScrollToPosition(0);

			// Rounding to one decimal removes double drift. For example, 0.4 + 0.2 gives
			// 0.6000000000000001, which becomes 0.6; steps finer than 0.1 are rounded as well.
			_interval = _intervallo + _interval;
			_interval = Math.Round(_interval, 1);

			_etRp.Text = "";
			_etRppi.Text = "";
			_etRt.Text = "";
			_etRp.RequestFocus();

			_etM.Text = _interval.ToString(CultureInfo.InvariantCulture);
		} 
		#endregion


		#region Camera
		/// <summary>
		/// Shows a bottom sheet to take a new photo with the camera or to pick an existing image.
		/// </summary>
		private void TakePictureOnClick(object sender, EventArgs eventArgs)
		{
			var font = Typeface.CreateFromAsset(Assets, "BebasKai-Regular.otf");
			BottomSheetDialog mBottomSheetDialog = new BottomSheetDialog(this); // Custom Bottom Sheet Dialog
			var sheetView = LayoutInflater.Inflate(Resource.Layout.layout_custom_bottom_sheet_fc_copy, null);

			mBottomSheetDialog.SetContentView(sheetView);

			var takeImageButton = sheetView.FindViewById<LinearLayout>(Resource.Id.bhscLL1);
			var selectImageButton = sheetView.FindViewById<LinearLayout>(Resource.Id.bhscLL2);

			var takeImageText = sheetView.FindViewById<TextView>(Resource.Id.bhscTv1);
			var selectImageText = sheetView.FindViewById<TextView>(Resource.Id.bhscTv2);

			takeImageText.Typeface = font;
			selectImageText.Typeface = font;

			takeImageButton.Click += (a, b) => {

				Intent intent = new Intent(MediaStore.ActionImageCapture);
				Imagefile = _getOutputMedia.GetOutputMediaFile();
				Uri picUri;
				if ((int)Build.VERSION.SdkInt < 24) {
					picUri = Uri.FromFile(Imagefile);
					intent.PutExtra(MediaStore.ExtraOutput, picUri);
				}
				else {
					picUri = FileProvider.GetUriForFile(ApplicationContext, ApplicationContext.PackageName + ".provider", Imagefile);
					intent.PutExtra(MediaStore.ExtraOutput, picUri);
				}

				StartActivityForResult(intent, _takePhotoCode);
				mBottomSheetDialog.Dismiss();
			};

			selectImageButton.Click += (a, b) => {

				// API 24 and above use ACTION_PICK on external images; older versions use a
				// GET_CONTENT chooser.
				if ((int)Build.VERSION.SdkInt >= 24) {
					Intent selectPictureIntent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
					selectPictureIntent.SetType("image/*");
					StartActivityForResult(selectPictureIntent, _pickImageCode);
				}
				else {
					var intent = new Intent();
					intent.SetType("image/*");
					intent.SetAction(Intent.ActionGetContent);
					StartActivityForResult(Intent.CreateChooser(intent, "Select photo"), _pickImageCode);
				}

				mBottomSheetDialog.Dismiss();
			};
			mBottomSheetDialog.Show();


		}

		/// <summary>
		/// Broadcasts a media scan for the file so that it shows up in the device gallery.
		/// </summary>
		private void UpdateGallery(Java.IO.File f)
		{
			SendBroadcast(new Intent(Intent.ActionMediaScannerScanFile, Uri.FromFile(f)));
		}

		/// <summary>
		/// For a camera result, the camera has written into Imagefile, which only needs scanning.
		/// For a picked image, the picked file goes to a new output file only if that file does not
		/// exist yet; after an IOException the partly made copy is deleted.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			if (requestCode == _takePhotoCode && resultCode == Result.Ok) {
				Android.Util.Log.Debug("CameraDemo", "Pic saved");
				UpdateGallery(Imagefile); //Update Gallery
			}

			if (requestCode == _pickImageCode && resultCode == Result.Ok) {
				Android.Util.Log.Debug("CameraDemo", "Pic saved");

				var copiedFile = _getOutputMedia.GetOutputMediaFile();
				if (!copiedFile.Exists()) {
					try {
						copiedFile.CreateNewFile();
						_getOutputMedia.MoveFile(new Java.IO.File(_getOutputMedia.GetRealPathFromUri(data.Data, this)), copiedFile, data.Data);
						UpdateGallery(copiedFile);
					}
					catch (Java.IO.IOException) {
						Android.Util.Log.Debug("Error", "Error moving picture");
						copiedFile.Delete();
					}
				}
			}
		} 
		#endregion



		#region AlertWindow


		/// <summary>
		/// Shows a note dialog prefilled with the latest location. The user may edit it, and
		/// confirming saves the parsed coordinates on the latest CPT and turns the note icon pink.
		/// </summary>
		private void ShowCustomAlertDialog()
		{
			// inflate the layout
			var font = Typeface.CreateFromAsset(Assets, "BebasKai-Regular.otf");

			View view = LayoutInflater.Inflate(Resource.Layout.testnote_menu, null);

			AlertDialog dialog = new AlertDialog.Builder(this).Create();
			dialog.SetView(view);
			dialog.SetCanceledOnTouchOutside(false);


			TextView noteTitle = view.FindViewById<TextView>(Resource.Id.customAlertTitle);
			TextView note = view.FindViewById<TextView>(Resource.Id.customAlertDesc);
			EditText txtLat = view.FindViewById<EditText>(Resource.Id.txtLat);
			EditText txtLong = view.FindViewById<EditText>(Resource.Id.txtLong);

			noteTitle.Typeface = font;
			note.Typeface = font;
			txtLat.Typeface = font;
			txtLong.Typeface = font;

			txtLat.Text = _lat.ToString(CultureInfo.InvariantCulture);
			txtLong.Text = _longt.ToString(CultureInfo.InvariantCulture);

			Button positiveButton = view.FindViewById<Button>(Resource.Id.positiveButton);
			positiveButton.Click += (a, b) => {
							dialog.Dismiss();
							double lat = GeneralFunctions.StringToDouble(txtLat.Text);
							double longt = GeneralFunctions.StringToDouble(txtLong.Text);

							_menu.GetItem(0).SetIcon(ContextCompat.GetDrawable(this, Resource.Drawable.note_pink));
							var configId = _configId != 0 ? _configId : MainActivity.DaUtil.GetLastConfiguration().Id;
							var cptId = MainActivity.DaUtil.GetLastCPT().Id;

							// The coordinates go onto the latest CPT, under this screen's configuration.
							MainActivity.DaUtil.UpdateCpt(new CPT { ConfigurationId = configId, Id = cptId, Latitude = lat, Longitude = longt });
						};

			Button negativeButton = view.FindViewById<Button>(Resource.Id.negativeButton);
			negativeButton.Click += (a, b) => {

							dialog.Dismiss();
						};

			dialog.Show();
		}

		#endregion



		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Location updates stop when the screen is destroyed; OnCreate alone requests them.
			_locMgr.RemoveUpdates(_locationListener);
		}


		#region ILocationCoordinates

		/// <summary>
		/// The ILocationCoordinates callback keeps only latitude and longitude; altitude is
		/// dropped.
		/// </summary>
		public void GetLocationCoordinates(double latitude, double longitude, double altitude)
		{
			_lat = latitude;
			_longt = longitude;
		} 

		#endregion
	}
}
