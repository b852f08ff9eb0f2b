// Stands in for Square.TimesSquare (the android-times-square calendar view binding).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Square.TimesSquare
{
    public interface ICalendarCellDecorator
    {
        void Decorate(CalendarCellView cellView, DateTime date);
    }

    public abstract class CalendarCellDecorator : Java.Lang.Object, ICalendarCellDecorator
    {
        public abstract void Decorate(CalendarCellView cellView, DateTime date);
    }

    /// <summary>One day of the calendar; decorators mark it.</summary>
    public class CalendarCellView : FrameLayout
    {
        public CalendarCellView(Context context) : base(context) { }

        public bool Highlighted { get; set; }
    }

    /// <summary>A month calendar between a first and a last date; a tap on a day selects it.</summary>
    public class CalendarPickerView : View
    {
        private DateTime _minDate, _maxDate;

        public CalendarPickerView(Context context) : base(context) { }

        public enum SelectionMode
        {
            Single,
            Multiple,
            Range
        }

        public IList<ICalendarCellDecorator> Decorators { get; set; } = new List<ICalendarCellDecorator>();

        private DateTime? SelectedDate { get; set; }

        public event EventHandler<CellClickInterceptorEventArgs> CellClicking;

        /// <summary>Shows the days from minDate up to, not including, maxDate, with nothing selected.</summary>
        public FluentInitializer Init(DateTime minDate, DateTime maxDate)
        {
            _minDate = minDate.Date;
            _maxDate = maxDate.Date;
            SelectedDate = null;
            return new FluentInitializer(this);
        }

        /// <summary>The user taps a day: the interceptor sees it first, then it is selected. Days out of the range are not shown, so a tap there does nothing.</summary>
        protected override bool OnDeviceDate(DateTime date)
        {
            if (date < _minDate || date >= _maxDate)
                return true;
            CellClicking?.Invoke(this, new CellClickInterceptorEventArgs(date.Date));
            SelectedDate = date.Date;
            return true;
        }

        /// <summary>The selected day and the days a decorator marks.</summary>
        protected override string State()
        {
            var marked = new List<string>();
            for (var day = _minDate; day < _maxDate; day = day.AddDays(1))
            {
                var cell = new CalendarCellView(Context);
                foreach (var decorator in Decorators ?? Enumerable.Empty<ICalendarCellDecorator>())
                    decorator.Decorate(cell, day);
                if (cell.Highlighted)
                    marked.Add(day.ToString("yyyy-MM-dd"));
            }
            return "selected=" + (SelectedDate?.ToString("yyyy-MM-dd") ?? "none") + " marked=[" + string.Join(",", marked) + "]";
        }

        public class FluentInitializer : Java.Lang.Object
        {
            private readonly CalendarPickerView _view;

            internal FluentInitializer(CalendarPickerView view) { _view = view; }

            public FluentInitializer InMode(SelectionMode mode) => this;

            public FluentInitializer WithSelectedDate(DateTime date)
            {
                _view.SelectedDate = date.Date;
                return this;
            }
        }

        public class CellClickInterceptorEventArgs : EventArgs
        {
            public CellClickInterceptorEventArgs(DateTime date) { Date = date; }

            public DateTime Date { get; }
        }
    }
}
