using System;
using System.Collections.Generic;
using Square.TimesSquare;

namespace DrateRix.Activities.MainActivity
{
    /// <summary>
    /// Highlights the calendar days that have an open test.
    /// </summary>
    public class SampleDecorator : CalendarCellDecorator
    {
        private readonly List<DateTime> _eventDates;

        /// <summary>
        /// The dates are expected at midnight, as the calendar hands its days over.
        /// </summary>
        public SampleDecorator(List<DateTime> eventDates)
        {
            _eventDates = eventDates;
        }

        /// <summary>
        /// Cells are reused for other days, so a day without a test is reset too.
        /// </summary>
        public override void Decorate(CalendarCellView cellView, DateTime date)
        {
            cellView.Highlighted = _eventDates.Contains(date.Date);
        }
    }
}
