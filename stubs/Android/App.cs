// Stands in for the Android framework's Android.App types: activities, the application and dialogs.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public string Theme { get; set; }

        public SoftInput WindowSoftInputMode { get; set; }
    }

    public class Application : Context
    {
        internal Application() { }

        public static Context Context => Device.Current.Application;
    }

    /// <summary>A screen: the device runs its lifecycle and shows its view tree.</summary>
    public class Activity : Context
    {
        internal View Content;
        internal Menu OptionsMenu;
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal bool Resumed, Finishing;

        public Intent Intent { get; set; }

        public Window Window { get; } = new Window();

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public MenuInflater MenuInflater { get; } = new MenuInflater();

        public View CurrentFocus { get; internal set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void SetContentView(int layoutResID)
        {
            Content = LayoutInflater.Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : View => Content?.FindViewById<T>(id);

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.Current.StartActivity(intent, this, requestCode);
        }

        public override void StartActivity(Intent intent)
        {
            Device.Current.StartActivity(intent, this, -1);
        }

        /// <summary>
        /// This stub only prints the intent, whereas Android delivers it to matching broadcast
        /// receivers.
        /// </summary>
        public void SendBroadcast(Intent intent)
        {
            Device.Current.Print("broadcast: " + intent);
        }

        public void Finish()
        {
            Device.Current.Finish(this);
        }

        internal void Create(Bundle state) => OnCreate(state);

        internal void Resume() => OnResume();

        internal void Pause() => OnPause();

        internal void Destroy() => OnDestroy();

        internal void ActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        /// <summary>Builds the options menu: the activity's own items, then those of its fragments.</summary>
        internal virtual void CreateOptionsMenu()
        {
            OptionsMenu = new Menu();
            if (!OnCreateOptionsMenu(OptionsMenu))
                OptionsMenu = null;
        }

        internal virtual bool OptionsItemSelected(IMenuItem item) => OnOptionsItemSelected(item);
    }

    public class Dialog : Java.Lang.Object
    {
        internal readonly Context Owner;
        internal View Content;
        internal string Title;

        public Dialog(Context context) { Owner = context; }

        public void SetContentView(View view)
        {
            Content = view;
        }

        public void SetTitle(string title)
        {
            Title = title;
        }

        /// <summary>
        /// This does nothing in the stub; in Android it makes a touch outside the dialog cancel it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        public void Show()
        {
            Device.Current.ShowDialog(this);
        }

        public void Dismiss()
        {
            Device.Current.DismissDialog(this);
        }

        internal virtual string Describe() => GetType().Name + (Title != null ? " \"" + Title + "\"" : "");
    }

    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public void SetView(View view)
        {
            SetContentView(view);
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;

            public Builder(Context context) { _context = context; }

            /// <summary>
            /// This builder has no setters for a title, message or buttons, so Create always gives
            /// a bare dialog, unlike Android's AlertDialog.Builder.
            /// </summary>
            public AlertDialog Create() => new AlertDialog(_context);
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        private readonly EventHandler<DateSetEventArgs> _callBack;
        private readonly int _year, _monthOfYear, _dayOfMonth;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            _callBack = callBack;
            _year = year;
            _monthOfYear = monthOfYear;
            _dayOfMonth = dayOfMonth;
            DatePicker = new Android.Widget.DatePicker(context);
        }

        public Android.Widget.DatePicker DatePicker { get; }

        /// <summary>The user sets a date and presses OK: the callback runs, then the dialog closes.</summary>
        internal void SetDate(DateTime date)
        {
            _callBack?.Invoke(this, new DateSetEventArgs(DatePicker, date.Year, date.Month - 1, date.Day));
            Dismiss();
        }

        internal override string Describe() => $"DatePickerDialog {_year:D4}-{_monthOfYear + 1:D2}-{_dayOfMonth:D2} (answer: date YYYY-MM-DD)";

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(Android.Widget.DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                Date = new DateTime(year, monthOfYear + 1, dayOfMonth);
            }

            public DateTime Date { get; }
        }
    }
}
