using System.Collections.Generic;
using Android.App;
using Ixneno.Common;

namespace DrateRix.Activities.MainActivity
{
    /// <summary>
    /// The finished tests' rows: the same date, buyer and trial name rows as the calendar's list.
    /// It keeps the caller's list, so RemoveItemAt also removes from it.
    /// </summary>
    public class TestListAdapter : CalendarListViewAdapter
    {
        public TestListAdapter(Activity context, List<IConfiguration> list) : base(context, list)
        {
        }
    }
}
