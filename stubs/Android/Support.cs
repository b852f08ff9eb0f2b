// Stands in for the Android support libraries (Android.Support.V4, V7 AppCompat and Design).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    /// <summary>
    /// Support-library fragments, action bar, file provider and bottom navigation, run in process
    /// against the stub activity. A transaction's Replace is queued and Commit runs it at once,
    /// creating the fragment and attaching its view. Options menus gather fragment items after the
    /// activity's. The bottom navigation builds one item view per menu item and checks an item only
    /// when the NavigationItemSelected handler leaves Handled true.
    /// </summary>
    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public bool HasOptionsMenu { get; set; }

        public View View { get; internal set; }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void StartActivity(Intent intent)
        {
            Activity.StartActivity(intent);
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        public FragmentManager SupportFragmentManager { get; }

        public FragmentActivity() { SupportFragmentManager = new FragmentManager(this); }

        internal override void CreateOptionsMenu()
        {
            base.CreateOptionsMenu();
            foreach (var fragment in SupportFragmentManager.Fragments.Where(f => f.HasOptionsMenu))
                fragment.OnCreateOptionsMenu(OptionsMenu ?? (OptionsMenu = new Menu()), MenuInflater);
        }

        /// <summary>Items the activity leaves unhandled go on to the fragments.</summary>
        internal override bool OptionsItemSelected(IMenuItem item) =>
            base.OptionsItemSelected(item) || SupportFragmentManager.Fragments.Where(f => f.HasOptionsMenu).ToList().Any(f => f.OnOptionsItemSelected(item));
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity _activity;
        internal readonly List<Fragment> Fragments = new List<Fragment>();

        internal FragmentManager(FragmentActivity activity) { _activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        /// <summary>Puts the fragment in the container in place of those there: it is created, its view made and attached.</summary>
        internal void Replace(int containerViewId, Fragment fragment)
        {
            var container = _activity.FindViewById<ViewGroup>(containerViewId);
            Fragments.RemoveAll(f => f.View?.Parent == container);
            container.RemoveAllViews();
            fragment.Activity = _activity;
            Fragments.Add(fragment);
            // Only OnCreate and OnCreateView run, with no saved state. Android also calls
            // onActivityCreated, onStart and onResume, and destroys the fragments being replaced,
            // which here are only dropped from the list.
            fragment.OnCreate(null);
            fragment.View = fragment.OnCreateView(_activity.LayoutInflater, container, null);
            if (fragment.View != null)
                container.AddView(fragment.View);
            if (_activity.OptionsMenu != null || _activity.Resumed)
                _activity.CreateOptionsMenu();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private readonly List<Action> _operations = new List<Action>();

        internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            _operations.Add(() => _manager.Replace(containerViewId, fragment));
            return this;
        }

        public int Commit()
        {
            // Android schedules a commit to run later on the main thread and returns a negative
            // number when the transaction was not added to the back stack. Here the queued
            // operations run at once and 0 is returned.
            _operations.ForEach(o => o());
            return 0;
        }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        internal bool HomeAsUp;

        internal ActionBar() { }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            HomeAsUp = showHomeAsUp;
        }

        public void SetHomeButtonEnabled(bool enabled)
        {
        }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            // The toolbar argument is ignored; Android makes it the activity's action bar, showing
            // the title and menu on it.
            SupportActionBar = new ActionBar();
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) =>
            new Android.Graphics.Drawables.Drawable(Device.Current.IdName(id));
    }

    public static class FileProvider
    {
        /// <summary>A content uri for the file; the authority must be a provider the manifest declares.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            if (!Device.Current.Providers.Contains(authority))
                throw new Java.Lang.IllegalArgumentException("Couldn't find meta-data for provider with authority " + authority);
            // Android's FileProvider maps the file to a name from the provider's configured paths
            // and throws if the file lies outside them. Here the absolute path is appended to the
            // authority as it stands.
            return Android.Net.Uri.Parse("content://" + authority + file.AbsolutePath);
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class BottomSheetDialog : Dialog
    {
        public BottomSheetDialog(Context context) : base(context) { }
    }

    /// <summary>Its first child is the menu view, which holds one item view per menu item.</summary>
    public class BottomNavigationView : FrameLayout
    {
        private readonly Android.Support.Design.Internal.BottomNavigationMenuView _menuView;

        public BottomNavigationView(Context context) : base(context)
        {
            _menuView = new Android.Support.Design.Internal.BottomNavigationMenuView(context);
            AddView(_menuView);
        }

        public IMenu Menu { get; } = new Menu();

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public int SelectedItemId
        {
            get => ((Menu)Menu).Items.FirstOrDefault(i => i.IsChecked)?.ItemId ?? 0;
            set
            {
                var item = ((Menu)Menu).FindItem(value);
                if (item != null)
                    Select(item);
            }
        }

        /// <summary>Fills the menu from the layout's app:menu and makes an item view for each item.</summary>
        internal void InflateMenu(int menuRes)
        {
            Device.Current.InflateMenu(menuRes, (Menu)Menu);
            foreach (var item in ((Menu)Menu).Items)
            {
                var itemView = new Android.Support.Design.Internal.BottomNavigationItemView(Context, item) { Id = item.ItemId };
                itemView.Click += (sender, e) => Select(item);
                _menuView.AddView(itemView);
            }
            ((Menu)Menu).Items.FirstOrDefault()?.SetChecked(true);
        }

        private void Select(MenuItem item)
        {
            var args = new NavigationItemSelectedEventArgs(true, item);
            NavigationItemSelected?.Invoke(this, args);
            if (!args.Handled)
                return;
            foreach (var other in ((Menu)Menu).Items)
                other.SetChecked(other == item);
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }
    }
}

namespace Android.Support.Design.Internal
{
    public class BottomNavigationMenuView : ViewGroup
    {
        private bool mShiftingMode = true;

        public BottomNavigationMenuView(Context context) : base(context) { }

        public void UpdateMenuView()
        {
        }
    }

    public class BottomNavigationItemView : FrameLayout
    {
        private bool _shiftingMode = true;

        public BottomNavigationItemView(Context context, IMenuItem itemData) : base(context) { ItemData = itemData; }

        public IMenuItem ItemData { get; }

        public void SetShiftingMode(bool enabled)
        {
            _shiftingMode = enabled;
        }

        public void SetChecked(bool @checked)
        {
            ((MenuItem)ItemData).SetChecked(@checked);
        }

        protected internal override string State() => "title=\"" + ((MenuItem)ItemData).Title + "\"" + (ItemData.IsChecked ? " [checked]" : "");
    }
}
