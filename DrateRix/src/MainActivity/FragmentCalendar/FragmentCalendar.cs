/*
 * Shows a calendar that runs from one year back to one year ahead, marks the days that have open
 * (not closed) configurations, and lists the selected day's open configurations below it.
 * GetEvents reloads everything from DaUtil, sets the day markers, and rebuilds the list adapter
 * and its multi-choice listener. A pull-to-refresh runs GetEvents again, while a tap on a day
 * rebuilds only the list. _testList is the shared state: whatever last rebuilt the adapter also
 * replaced it, and item clicks index into it by row position. The toolbar's add action opens a
 * bottom sheet that starts a new configuration for the selected day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixneno.Common;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using DrateRix.Activities.MainActivity.FragmentTestList;
using DrateRix.Activities.TestsList;
using static DrateRix.MainActivity;
using Square.TimesSquare;

namespace DrateRix.Activities.MainActivity.FragmentCalendar
{
    public class FragmentCalendar : Android.Support.V4.App.Fragment
    {
        private CalendarPickerView _calendar;
        private DateTime _nextYear;
        private DateTime _lastYear;
        private ListView _eventListView;
        private ImageView _noEventsImageView;
        /// <summary>
        /// Day whose configurations are listed. It starts as today at midnight, so it compares
        /// equal to Date.Date of today's configurations.
        /// </summary>
        private DateTime _selectedDate;
        /// <summary>
        /// Rows bound to the event list. Click positions and the action mode index into it, so it
        /// is always replaced together with the adapter.
        /// </summary>
        private List<IConfiguration> _testList;
        private CalendarListViewAdapter _adapter;

        public static FragmentCalendar NewInstance() => new FragmentCalendar();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.FragmentCalendar, container, false);
            _calendar = view.FindViewById<CalendarPickerView>(Resource.Id.calendar_view);
            // Without HasOptionsMenu the fragment never receives OnCreateOptionsMenu, and the
            // add-test action would not appear.
            HasOptionsMenu = true;
            _noEventsImageView = view.FindViewById<ImageView>(Resource.Id.no_test_imageview);
            _nextYear = DateTime.Now.AddYears(1);
            _lastYear = DateTime.Now.AddYears(-1);
            _selectedDate = DateTime.Now.Date;

            _testList = new List<IConfiguration>();
            _eventListView = view.FindViewById<ListView>(Resource.Id.calendar_events_list);
            // MultipleModal lets a long press start an action mode, which is handled by the
            // ModeCallBackCalendar set in GetEvents and on each day tap.
            _eventListView.ChoiceMode = ChoiceMode.MultipleModal;

            // Single mode allows one day at a time, and today starts selected to match the initial
            // _selectedDate.
            _calendar.Init(_lastYear, _nextYear)
                .InMode(CalendarPickerView.SelectionMode.Single)
                .WithSelectedDate(DateTime.Now);
            var refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.calendar_refresh_layout);
            // Reloads the markers and the day's list, then stops the refresh spinner.
            refresher.Refresh += delegate
            {
                GetEvents();
                refresher.Refreshing = false;
            };

            // A day tap uses the same filter as the end of GetEvents but leaves the markers
            // unchanged. A new listener is made so that it holds the new adapter and list.
            _calendar.CellClicking += (sender, e) =>
            {
                _selectedDate = e.Date;
                _testList = DaUtil.GetGetAllTrailsConfiguration().Where(x => !x.Close && x.Date.Date == _selectedDate).ToList();
                _adapter = new CalendarListViewAdapter(Activity, _testList);
                _eventListView.Adapter = _adapter;
                _eventListView.SetMultiChoiceModeListener(new ModeCallBackCalendar(this, _adapter, _testList, _calendar));
            };

            _eventListView.ItemClick += ItemlistView_ItemClick;
            GetEvents();
            return view;
        }

        
        /// <summary>
        /// Routes by TrialType: "CPT" opens CptGeneralConfigActivity and any other value opens
        /// GeneralConfigActivity. Both receive the configuration Id as a string, the trial type and
        /// the date as text.
        /// </summary>
        void ItemlistView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var configId = _testList.ElementAt(e.Position).Id;
            var testId = _testList.ElementAt(e.Position).TrialType;
            if (testId == "CPT")
            {
                var intent = new Intent(Application.Context, typeof(CptGeneralConfigActivity));
                intent.PutExtra("ConfigId", configId.ToString());
                intent.PutExtra("TestId", _testList.ElementAt(e.Position).TrialType);
                intent.PutExtra("testDate", _testList.ElementAt(e.Position).Date.ToString());
                StartActivity(intent);
            }

            else
            {
                var intent = new Intent(Application.Context, typeof(GeneralConfigActivity));
                intent.PutExtra("ConfigId", configId.ToString());
                intent.PutExtra("TestId", _testList.ElementAt(e.Position).TrialType);
                intent.PutExtra("testDate", _testList.ElementAt(e.Position).Date.ToString());
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Builds a bottom sheet listing the available tests. Choosing one starts a configuration
        /// activity that gets the selected day in short date ("d") format and fromCalendar "Y",
        /// then closes the sheet.
        /// </summary>
        private void CallPopUpWindow()
        {
            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            var bottomSheetDialog = new BottomSheetDialog(Activity);
            var sheetView = inflater.Inflate(Resource.Layout.MyBottomSheetDialog, null);
            bottomSheetDialog.SetContentView(sheetView);
            var closeBtn = sheetView.FindViewById<ImageButton>(Resource.Id.close_bottom_sheet_button);
            var sheetListView = sheetView.FindViewById<ListView>(Resource.Id.bottom_sheet_test_listview);
            var items = new ListOfTests().AvailableTets(Activity);
            sheetListView.Adapter = new ListViewAdapter(Activity, items);
            sheetListView.ItemClick += (senderArgs, eventArgs) =>
            {
                var itemValue = items[eventArgs.Position];
                // Dispatch goes by row position, not by item text, so rows 0, 1 and 2 must stay
                // CPT, DP and TRINCEA ESPLORATIVA in the order AvailableTets returns them. Any
                // other position starts nothing but still dismisses the sheet.
                switch (eventArgs.Position)
                {
                    case 0:
                        var cpt = new Intent(Application.Context, typeof(CptGeneralConfigActivity));
                        cpt.PutExtra("position", eventArgs.Position.ToString());
                        cpt.PutExtra("dateTime", _selectedDate.ToString("d"));
                        cpt.PutExtra("selectedTestName", "CPT");
                        cpt.PutExtra("fromCalendar", "Y");
                        cpt.PutExtra("TestId", "CPT");
                        StartActivity(cpt);
                        break;
                    case 1:
                        var dp = new Intent(Application.Context, typeof(GeneralConfigActivity));
                        dp.PutExtra("position", eventArgs.Position.ToString());
                        dp.PutExtra("dateTime", _selectedDate.ToString("d"));
                        dp.PutExtra("selectedTestName", "DP");
                        dp.PutExtra("fromCalendar", "Y");
                        dp.PutExtra("TestId", "DP");
                        StartActivity(dp);
                        break;
                    case 2:
                        var exploringTrench = new Intent(Application.Context, typeof(GeneralConfigActivity));
                        exploringTrench.PutExtra("position", eventArgs.Position.ToString());
                        exploringTrench.PutExtra("dateTime", _selectedDate.ToString("d"));
                        exploringTrench.PutExtra("selectedTestName", "TRINCEA ESPLORATIVA");
                        exploringTrench.PutExtra("fromCalendar", "Y");
                        exploringTrench.PutExtra("TestId", "TRINCEA ESPLORATIVA");
                        StartActivity(exploringTrench);
                        break;
                }

                bottomSheetDialog.Dismiss();
            };

            bottomSheetDialog.Show();
        }

        private void GetEvents()
        {
            // The markers cover every open configuration, whatever its day.
            _testList = DaUtil.GetGetAllTrailsConfiguration().Where(x => !x.Close).ToList();
            // Formatting each date as yyyy-MM-dd and parsing it back drops the time of day, so a
            // configuration at 14:30 is marked at midnight of its day. The result has one entry
            // per configuration, including repeats for busy days.
            var eventsDate = _testList.Select(l => l.Date.Date.ToString("yyyy-MM-dd"))
                .ToList()
                .Select(date => DateTime.Parse(date))
                .ToList();
            // With no open configurations only the placeholder image is shown. The list's
            // visibility and the previous decorators are left unchanged.
            if (eventsDate.Count > 0)
            {
                _eventListView.Visibility = ViewStates.Visible;
                _noEventsImageView.Visibility = ViewStates.Gone;
                _calendar.Decorators = new SampleDecorator[]
                {
                    new SampleDecorator(eventsDate)
                };

                // After the decorators are replaced, the calendar is initialised again over the
                // same two-year window.
                _calendar.Init(_lastYear, _nextYear);
            }
            else
            {
                _noEventsImageView.Visibility = ViewStates.Visible;
            }

            // _testList is then narrowed to the selected day, so the adapter, the item-click
            // handler and the new listener all share this list.
            _testList = DaUtil.GetGetAllTrailsConfiguration().Where(x => !x.Close && x.Date.Date == _selectedDate).ToList();

            _adapter = new CalendarListViewAdapter(Activity, _testList);
            _eventListView.Adapter = _adapter;
            _eventListView.SetMultiChoiceModeListener(new ModeCallBackCalendar(this, _adapter, _testList, _calendar));
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.menu_main_calendar_test_add, menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Opening the sheet consumes the tap. Every other item is passed to the base
                // class.
                case Resource.Id.action_add_test:
                    CallPopUpWindow();
                    break;
                default:
                    return base.OnOptionsItemSelected(item);
            }

            return true;
        }
    }
}
