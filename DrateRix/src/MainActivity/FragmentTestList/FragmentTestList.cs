/*
 * Lists closed configurations newest first, with a search box that filters them and a multi-select
 * action mode that deletes them. It also defines the action-mode callback used by the calendar
 * fragment. Each reload (creation, pull-to-refresh, every keystroke) queries DaUtil afresh and
 * builds a new TestListAdapter and a new ModeCallBack over the same list, which keeps row
 * positions, adapter rows and the callback's list aligned. Tapping a row opens the configuration
 * screen for its trial type and clears the search, and the text-changed handler then reloads the
 * unfiltered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using Ixneno.Common;
using DrateRix.Activities.TestsList;
using static DrateRix.MainActivity;

namespace DrateRix.Activities.MainActivity.FragmentTestList
{
    public class FragmentTestList : Android.Support.V4.App.Fragment
    {
        ListView _list;
        List<string> _date;
        List<string> _title;
        List<string> _subtitle;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        private EditText _inputSearch;
        private TestListAdapter _adapter;
        /// <summary>
        /// Rows bound to the list. Clicks, searches and ModeCallBack all index into whichever list
        /// was bound last.
        /// </summary>
        private List<IConfiguration> _testList;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var rootView = inflater.Inflate(Resource.Layout.FragmentTestList, container, false);
            _list = rootView.FindViewById<ListView>(Resource.Id.explore_list);
            // Only closed configurations appear here, while the calendar shows the open ones.
            _testList = DaUtil.GetGetAllTrailsConfiguration().Where(x => x.Close).OrderByDescending(x => x.Date).ToList();
            _adapter = new TestListAdapter(Activity, _testList);
            _list.Adapter = _adapter;
            _inputSearch = rootView.FindViewById<EditText>(Resource.Id.search_et);
            _list.ItemClick += ItemlistView_ItemClick;
            _list.ItemLongClick += ListOnItemLongClick;
            _inputSearch.TextChanged += SearchEditBoxTextChanged;
            var refresher = rootView.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            refresher.SetColorSchemeResources(Resource.Color.Red, Resource.Color.Blue, Resource.Color.Yellow, Resource.Color.Green);
            // Rebuilds the list, adapter and listener together from fresh data, then stops the
            // spinner.
            refresher.Refresh += delegate
            {
                _testList = DaUtil.GetGetAllTrailsConfiguration().Where(x => x.Close)
                    .OrderByDescending(x => x.Date).ToList();
                _adapter = new TestListAdapter(Activity, _testList);
                _list.Adapter = _adapter;
                _list.SetMultiChoiceModeListener(new ModeCallBack(this, _adapter, _testList));
                refresher.Refreshing = false;
            };

            // MultipleModal makes a long press enter an action mode run by ModeCallBack.
            _list.ChoiceMode = ChoiceMode.MultipleModal;
            _list.SetMultiChoiceModeListener(new ModeCallBack(this, _adapter, _testList));
            return rootView;
        }

        private void ListOnItemLongClick(object sender, AdapterView.ItemLongClickEventArgs itemLongClickEventArgs)
        {
            // Colours the row that was pressed.
            itemLongClickEventArgs.View.SetBackgroundColor(Color.Red);
        }

        private void ItemlistView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Id and TrialType are read before the search is cleared, because clearing runs
            // SearchEditBoxTextChanged, which replaces _testList.
            var configId = _testList.ElementAt(e.Position).Id;
            var testId = _testList.ElementAt(e.Position).TrialType;
            if (testId == "CPT")
            {
                var intent = new Intent(Application.Context, typeof(CptGeneralConfigActivity));
                intent.PutExtra("ConfigId", configId.ToString());
                intent.PutExtra("TestId", testId);
                StartActivity(intent);
                // Setting the text to "" raises TextChanged, which reloads the full unfiltered
                // list.
                _inputSearch.Text = "";
            }
            else
            {
                var intent = new Intent(Application.Context, typeof(GeneralConfigActivity));
                intent.PutExtra("ConfigId", configId.ToString());
                intent.PutExtra("TestId", testId);
                StartActivity(intent);
                _inputSearch.Text = "";
            }
        }

        private void SearchEditBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            _testList = DaUtil.GetGetAllTrailsConfiguration().Where(x => x.Close).OrderByDescending(x => x.Date)
                .ToList();
            // Matches buyer or trial name case-insensitively, or the date written as dd/MM/yyyy.
            // For example, "/03/" matches configurations in March of any year. Empty text matches
            // every row, because Contains("") is true.
            _testList = _testList.Where(x => x.Buyer.ToUpper().Contains(e.Text.ToString().ToUpper())
                                             || x.TrialName.ToUpper().Contains(e.Text.ToString().ToUpper())
                                             || x.Date.ToString("dd/MM/yyyy")
                                                 .Contains(e.Text.ToString())).ToList();
            _adapter = new TestListAdapter(Activity, _testList);
            _list.Adapter = _adapter;
            _adapter.NotifyDataSetChanged();
            // The listener is replaced so that deletions index into the filtered list, not the
            // previous one.
            _list.SetMultiChoiceModeListener(new ModeCallBack(this, _adapter, _testList));
        }
    }


    /// <summary>
    /// Handles the action mode for the closed-configuration list, deleting checked rows from
    /// storage and from the adapter.
    /// </summary>
    public class ModeCallBack : Java.Lang.Object, AbsListView.IMultiChoiceModeListener
    {
        private readonly FragmentTestList _fragment;
        private readonly TestListAdapter _adapter;
        private readonly List<IConfiguration> _testList;

        public ModeCallBack(FragmentTestList fragment, TestListAdapter adapter, List<IConfiguration> testList)
        {
            _fragment = fragment;
            _adapter = adapter;
            _testList = testList;
        }

        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            mode.MenuInflater.Inflate(Resource.Menu.menu_trail_main_list, menu);
            mode.Title = "Select Items";
            return true;
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            return true;
        }

        public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
        {
            // Finds the list through the activity by the explore_list id, so it works only while
            // this fragment's view is attached. CheckedItemPositions maps each row position to its
            // checked state.
            var checkedItemPositions = _fragment.Activity.FindViewById<ListView>(Resource.Id.explore_list)
                .CheckedItemPositions;
            switch (item.ItemId)
            {
                case Resource.Id.remove_menu:
                    // Walks from the last entry to the first. Keys are ascending, so higher
                    // positions are removed first and the lower positions still to be handled keep
                    // their index.
                    for (var i = checkedItemPositions.Size() - 1; i >= 0; i--)
                        if (checkedItemPositions.ValueAt(i))
                        {
                            // The stored configuration is fetched again by Id and passed to
                            // DeleteConfiguration.
                            var currentListItem = DaUtil.GetConfigurationById(_testList.ElementAt(checkedItemPositions.KeyAt(i)).Id);
                            DaUtil.DeleteConfiguration(currentListItem);
                            _adapter.RemoveItemAt(checkedItemPositions.KeyAt(i));
                            _adapter.NotifyDataSetChanged();
                        }

                    // The action mode ends after removal even if nothing was checked. Other menu
                    // items do nothing but still return true.
                    mode.Finish();
                    break;
            }
            return true;
        }

        public void OnDestroyActionMode(ActionMode mode)
        {
            return;
        }

        /// <summary>
        /// Sets the subtitle from the checked count: 0 clears it, 1 gives "One item selected", and
        /// 3 gives "3 items selected".
        /// </summary>
        public void OnItemCheckedStateChanged(ActionMode mode, int position, long id, bool check)
        {
            var checkedCount = _fragment.Activity.FindViewById<ListView>(Resource.Id.explore_list).CheckedItemCount;
            switch (checkedCount)
            {
                case 0:
                    mode.Subtitle = null;
                    break;
                case 1:
                    mode.Subtitle = "One item selected";
                    break;
                default:
                    mode.Subtitle = "" + checkedCount + " items selected";
                    break;
            }
        }
    }

    /// <summary>
    /// Same action mode for the calendar's event list, which also refreshes the calendar's day
    /// markers after each deletion.
    /// </summary>
    public class ModeCallBackCalendar : Java.Lang.Object, AbsListView.IMultiChoiceModeListener
    {
        private readonly Activities.MainActivity.FragmentCalendar.FragmentCalendar _fragment;
        private readonly CalendarListViewAdapter _adapter;
        private readonly List<IConfiguration> _testList;
        private Square.TimesSquare.CalendarPickerView _calendar;

        public ModeCallBackCalendar(Activities.MainActivity.FragmentCalendar.FragmentCalendar fragment, CalendarListViewAdapter adapter, List<IConfiguration> testList, Square.TimesSquare.CalendarPickerView calendar)
        {
            _fragment = fragment;
            _adapter = adapter;
            _testList = testList;
            _calendar = calendar;
        }

        public bool OnCreateActionMode(ActionMode mode, IMenu menu)
        {
            mode.MenuInflater.Inflate(Resource.Menu.menu_trail_main_list, menu);
            mode.Title = "Select Items";
            return true;
        }

        public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
        {
            return true;
        }

        public bool OnActionItemClicked(ActionMode mode, IMenuItem item)
        {
            var checkedItemPositions = _fragment.Activity.FindViewById<ListView>(Resource.Id.calendar_events_list)
                .CheckedItemPositions;
            switch (item.ItemId)
            {
                case Resource.Id.remove_menu:
                    for (var i = checkedItemPositions.Size() - 1; i >= 0; i--)
                        if (checkedItemPositions.ValueAt(i))
                        {
                            // The configuration is looked up by position before the adapter row is
                            // removed, so the position still points at the item being deleted.
                            var currentListItem = DaUtil.GetConfigurationById(_testList.ElementAt(checkedItemPositions.KeyAt(i)).Id);
                            _adapter.RemoveItemAt(checkedItemPositions.KeyAt(i));
                            _adapter.NotifyDataSetChanged();
                            DaUtil.DeleteConfiguration(currentListItem);
                            // After each deletion the markers are rebuilt from all open
                            // configurations, using the same yyyy-MM-dd round trip as GetEvents. A
                            // day loses its mark once no open configuration remains on it.
                            var events = DaUtil.GetGetAllTrailsConfiguration().Where(x => !x.Close)
                                .Select(l => l.Date.Date.ToString("yyyy-MM-dd"))
                                .ToList()
                                .Select(date => DateTime.Parse(date))
                                .ToList();
                            _calendar.Decorators = new SampleDecorator[] {new SampleDecorator(events)};
                        }
                    mode.Finish();
                    break;
            }
            return true;
        }

        public void OnDestroyActionMode(ActionMode mode)
        {
            return;
        }

        public void OnItemCheckedStateChanged(ActionMode mode, int position, long id, bool check)
        {
            // Counts the checked rows of calendar_events_list, found through the activity, and
            // words the subtitle the same way as ModeCallBack.
            var checkedCount = _fragment.Activity.FindViewById<ListView>(Resource.Id.calendar_events_list)
                .CheckedItemCount;
            switch (checkedCount)
            {
                case 0:
                    mode.Subtitle = null;
                    break;
                case 1:
                    mode.Subtitle = "One item selected";
                    break;
                default:
                    mode.Subtitle = "" + checkedCount + " items selected";
                    break;
            }
        }
    }
}
