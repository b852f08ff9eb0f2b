// Stands in for the Android framework's Android.Views and Android.Views.InputMethods types.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;

namespace Android.Views
{
    /// <summary>
    /// Views are plain state holders with a parent link and a child list. A lookup by id checks the
    /// view itself, then searches its children depth-first; layouts and menus are built by
    /// Host.Device.Current. Taps come through PerformClick, which runs the click listener if one is
    /// set, else the Click handlers. A multi-choice list's action bar is an ActionMode whose clicks
    /// and Finish go back to its list.
    /// </summary>
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000)
    }

    [Flags]
    public enum SoftInput
    {
        StateAlwaysHidden = 0x3,
        AdjustNothing = 0x30
    }

    /// <summary>A view holds its state; the device shows it and plays the user's gestures on it.</summary>
    public class View : Java.Lang.Object
    {
        private IOnClickListener _clickListener;

        public View(Context context) { Context = context; }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public Context Context { get; }

        public int Id { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Focusable { get; set; } = true;

        public bool Clickable { get; set; } = true;

        internal ViewGroup Parent { get; set; }

        public Android.OS.IBinder WindowToken { get; } = new Android.OS.Binder();

        internal Android.Graphics.Color? Background { get; private set; }

        public event EventHandler Click;

        public void SetOnClickListener(IOnClickListener l)
        {
            _clickListener = l;
        }

        public void SetBackgroundColor(Android.Graphics.Color color)
        {
            Background = color;
        }

        public bool RequestFocus()
        {
            // Android grants focus only to a focusable, visible view and returns false otherwise.
            // Here focus is always taken and true returned, whatever Focusable says.
            if (Context is App.Activity activity)
                activity.CurrentFocus = this;
            return true;
        }

        /// <summary>What a tap does: the click listener, or the Click handlers.</summary>
        internal bool PerformClick()
        {
            if (_clickListener != null)
                _clickListener.OnClick(this);
            else
                Click?.Invoke(this, EventArgs.Empty);
            return _clickListener != null || Click != null;
        }

        public T FindViewById<T>(int id) where T : View => (T)FindView(id);

        internal virtual View FindView(int id) => Id == id ? this : null;

        internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();

        /// <summary>The view's own state as the device prints it after its id and type.</summary>
        protected internal virtual string State() => null;

        /// <summary>The device's `date` answer when this view shows dates; false if it does not.</summary>
        protected internal virtual bool OnDeviceDate(DateTime date) => false;
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        internal void AddView(View child)
        {
            child.Parent = this;
            _children.Add(child);
        }

        internal void RemoveAllViews()
        {
            _children.ForEach(c => c.Parent = null);
            _children.Clear();
        }

        internal override IEnumerable<View> Children => _children;

        internal override View FindView(int id) => base.FindView(id) ?? _children.Select(c => c.FindView(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context _context;

        internal LayoutInflater(Context context) { _context = context; }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Builds a new view tree from the layout file; attached to root when asked.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Device.Current.Inflate(resource, _context);
            // Android attaches only when root is not null, so a null root with attachToRoot true
            // still returns the new view. Here that case reaches root.AddView.
            if (!attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        internal MenuInflater() { }

        public void Inflate(int menuRes, IMenu menu)
        {
            Device.Current.InflateMenu(menuRes, (Menu)menu);
        }
    }

    public interface IMenu
    {
        IMenuItem GetItem(int index);
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        bool IsChecked { get; }

        IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon);
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem GetItem(int index) => Items[index];

        internal MenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);

        internal int Size() => Items.Count;

        public override string ToString() => string.Join(" | ", Items.Select(i => i.ToString()));
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal MenuItem(int id, string title, string icon)
        {
            ItemId = id;
            Title = title;
            Icon = icon;
        }

        public int ItemId { get; }

        internal string Title { get; }

        internal string Icon { get; private set; }

        public bool IsChecked { get; private set; }

        public IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon)
        {
            Icon = icon.Name;
            return this;
        }

        internal void SetChecked(bool @checked)
        {
            IsChecked = @checked;
        }

        public override string ToString() =>
            Device.Current.IdName(ItemId) + " \"" + Title + "\"" + (Icon != null ? " (" + Icon + ")" : "");
    }

    /// <summary>The contextual action bar of a multi-choice list.</summary>
    public class ActionMode : Java.Lang.Object
    {
        private readonly Android.Widget.AbsListView _list;

        internal ActionMode(Android.Widget.AbsListView list) { _list = list; }

        internal Menu Menu { get; } = new Menu();

        public MenuInflater MenuInflater { get; } = new MenuInflater();

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public void Finish()
        {
            _list.FinishActionMode();
        }

        internal bool Click(IMenuItem item) => _list.ActionItemClicked(this, item);

        public override string ToString() => "\"" + Title + "\"" + (Subtitle != null ? " \"" + Subtitle + "\"" : "") + ": " + Menu;
    }

    public class MotionEvent : Java.Lang.Object
    {
    }

    /// <summary>Window flags only change how a phone draws the screen, so they have no effect here.</summary>
    public class Window : Java.Lang.Object
    {
        internal Window() { }

        public void AddFlags(WindowManagerFlags flags)
        {
        }

        public void SetSoftInputMode(SoftInput mode)
        {
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0
    }

    /// <summary>The console has no soft keyboard to hide.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}
