// Stands in for the Android framework's Android.Widget types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Widgets hold their content as plain state and raise their events synchronously when the
    /// device plays a gesture. Typing filters an ArrayAdapter by prefix and opens the suggestion
    /// list. Checking list rows in MultipleModal mode drives an ActionMode through the multi-choice
    /// listener. Adapters build rows on request, and toasts print through Host.Device.Current.
    /// </summary>
    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2,
        MultipleModal = 3
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class TextView : View
    {
        private string _text = "";

        public TextView(Context context) : base(context) { }

        /// <summary>Never null; setting it raises TextChanged and AfterTextChanged at once.</summary>
        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(_text));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }

        public string Hint { get; set; }

        public string Error { get; set; }

        public Android.Graphics.Typeface Typeface { get; set; }

        internal string InputType { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public void SetCursorVisible(bool visible)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }

        public long MinDate { get; set; }
    }

    public interface IAdapter
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>The device asks the adapter for its rows each time it shows them, so there is nothing to refresh.</summary>
        public void NotifyDataSetChanged()
        {
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => new Java.Lang.Boxed(this[position]);
    }

    /// <summary>Rows are the layout's TextView showing each object's text; it filters by prefix.</summary>
    public class ArrayAdapter : BaseAdapter
    {
        private readonly Context _context;
        private readonly int _resource;
        private readonly IList _objects;
        private List<object> _filtered;

        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            _context = context;
            _resource = textViewResourceId;
            _objects = objects;
        }

        internal IEnumerable<object> Shown => _filtered ?? _objects.Cast<object>();

        public override int Count => Shown.Count();

        public override Java.Lang.Object GetItem(int position) => new Java.Lang.Boxed(Shown.ElementAt(position));

        public override long GetItemId(int position) => position;

        /// <summary>
        /// The resource is ignored, so drop-down rows use the same layout as GetView; Android
        /// inflates this layout for a spinner's or suggestion list's drop-down rows.
        /// </summary>
        public void SetDropDownViewResource(int resource)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = (TextView)(convertView ?? Device.Current.Inflate(_resource, _context));
            view.Text = Shown.ElementAt(position)?.ToString();
            return view;
        }

        /// <summary>ArrayAdapter's filter: items whose text, or one of its words, starts with the prefix.</summary>
        internal void Filter(string prefix)
        {
            _filtered = string.IsNullOrEmpty(prefix) ? null : _objects.Cast<object>()
                .Where(o => (o?.ToString() ?? "").ToLower().Split(' ').Prepend((o?.ToString() ?? "").ToLower()).Any(w => w.StartsWith(prefix.ToLower())))
                .ToList();
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
            : base(context, textViewResourceId, objects as IList ?? objects.ToList())
        {
        }

        public new T GetItem(int position) => (T)Shown.ElementAt(position);
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }

        public int Threshold { get; set; } = 2;

        public IListAdapter Adapter { get; set; }

        internal bool IsPopupShowing { get; private set; }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        public void ShowDropDown()
        {
            IsPopupShowing = Adapter != null;
        }

        public void DismissDropDown()
        {
            IsPopupShowing = false;
        }

        /// <summary>Typing filters the suggestions and shows them once Threshold characters are in.</summary>
        internal void Type(string text)
        {
            Text = text;
            (Adapter as ArrayAdapter)?.Filter(text);
            IsPopupShowing = Adapter != null && text.Length >= Threshold && Adapter.Count > 0;
        }

        /// <summary>Choosing a suggestion: its text replaces the field's, the list closes, then ItemClick.</summary>
        internal void Choose(int position)
        {
            Text = Adapter.GetItem(position)?.ToString();
            DismissDropDown();
            // Android passes the drop-down list and the tapped row as parent and view; here both
            // are null, so handlers must use the position or id.
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(null, null, position, Adapter.GetItemId(position)));
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }

        internal abstract IAdapter RawAdapter { get; }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal void RaiseItemClick(View row, int position) =>
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, RawAdapter.GetItemId(position)));

        internal void RaiseItemLongClick(View row, int position) =>
            ItemLongClick?.Invoke(this, new ItemLongClickEventArgs(this, row, position, RawAdapter.GetItemId(position)));

        internal void RaiseItemSelected(int position) =>
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, RawAdapter.GetItemId(position)));

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public class ItemSelectedEventArgs : ItemClickEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        private readonly Android.Util.SparseBooleanArray _checked = new Android.Util.SparseBooleanArray();
        private IListAdapter _adapter;
        private IMultiChoiceModeListener _listener;

        protected AbsListView(Context context) : base(context) { }

        public interface IMultiChoiceModeListener
        {
            bool OnCreateActionMode(ActionMode mode, IMenu menu);

            bool OnPrepareActionMode(ActionMode mode, IMenu menu);

            bool OnActionItemClicked(ActionMode mode, IMenuItem item);

            void OnDestroyActionMode(ActionMode mode);

            void OnItemCheckedStateChanged(ActionMode mode, int position, long id, bool @checked);
        }

        /// <summary>A new adapter replaces the rows and clears the checked ones.</summary>
        public IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                _checked.Clear();
            }
        }

        internal override IAdapter RawAdapter => _adapter;

        public ChoiceMode ChoiceMode { get; set; }

        internal ActionMode Mode { get; private set; }

        public Android.Util.SparseBooleanArray CheckedItemPositions => _checked;

        public int CheckedItemCount => Enumerable.Range(0, _checked.Size()).Count(_checked.ValueAt);

        public void SetMultiChoiceModeListener(IMultiChoiceModeListener l)
        {
            _listener = l;
        }

        public void SmoothScrollToPosition(int position)
        {
        }

        /// <summary>Checks or unchecks a row; in MultipleModal mode the first check starts the action mode and the last uncheck ends it.</summary>
        internal void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.MultipleModal && value && Mode == null)
            {
                var mode = new ActionMode(this);
                if (_listener == null || !_listener.OnCreateActionMode(mode, mode.Menu))
                    return;
                Mode = mode;
                _listener.OnPrepareActionMode(mode, mode.Menu);
            }
            _checked.Put(position, value);
            if (Mode == null)
                return;
            _listener.OnItemCheckedStateChanged(Mode, position, _adapter.GetItemId(position), value);
            if (Mode != null && CheckedItemCount == 0)
                Mode.Finish();
        }

        internal bool ActionItemClicked(ActionMode mode, IMenuItem item) => _listener.OnActionItemClicked(mode, item);

        internal void FinishActionMode()
        {
            var mode = Mode;
            if (mode == null)
                return;
            Mode = null;
            _listener.OnDestroyActionMode(mode);
            _checked.Clear();
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
    }

    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context) { }

        private ISpinnerAdapter _adapter;

        public ISpinnerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1;
            }
        }

        internal override IAdapter RawAdapter => _adapter;

        internal int SelectedItemPosition { get; private set; } = -1;

        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 ? _adapter.GetItem(SelectedItemPosition) : null;

        public void SetSelection(int position)
        {
            // Android calls the ItemSelected listener when the position changes; here the position
            // is only stored and no event is raised.
            SelectedItemPosition = position;
        }

        protected internal override string State() => "selected=\"" + SelectedItem + "\"";
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string _text;

        private Toast(string text) { _text = text; }

        /// <summary>
        /// Duration and context are ignored; the text is printed once when Show is called.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show()
        {
            Device.Current.Print("toast: " + _text);
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        public void SetColorSchemeResources(params int[] colorResIds)
        {
        }

        /// <summary>The user's pull-down: the spinner shows and Refresh is raised.</summary>
        internal void PullDown()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
