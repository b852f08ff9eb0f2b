/*
 * Binds a list of IConfiguration records to list-view rows, showing each record's date, buyer and
 * trial name in one font loaded from assets. Rows are found by position in the list passed to the
 * constructor. The adapter holds that same list object, so RemoveItemAt shrinks the caller's list
 * too.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Ixneno.Common;

namespace DrateRix.Activities.MainActivity
{
    public class CalendarListViewAdapter : BaseAdapter<string>
    {
        private readonly Activity _context;
        private readonly List<IConfiguration> _configList;

        public CalendarListViewAdapter(Activity context, List<IConfiguration> configList)
        {
            _context= context;
            _configList = configList;
        }

        /// <summary>
        /// The id is the position, so after RemoveItemAt every later row's id drops by one.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // A recycled convertView is reused; only when none is given is the row layout
            // inflated.
            if (view == null)
                view = _context.LayoutInflater.Inflate(Resource.Layout.SelectionListLayout, null);

                 var typeface = Typeface.CreateFromAsset(_context.Assets, "BebasKai-Regular.otf");
      
                var dateTextView = view.FindViewById<TextView>(Resource.Id.selectionDateText);
                var buyerTextView = view.FindViewById<TextView>(Resource.Id.selectionBuyerText);
                var descriptionTextView = view.FindViewById<TextView>(Resource.Id.selectionDescriptionText);

                // For a date of 5 March 2021 the pattern gives 05/03/2021.
                dateTextView.Text = _configList[position].Date.ToString("dd/MM/yyyy");
                dateTextView.Typeface = typeface;
                buyerTextView.Text = _configList[position].Buyer;
                buyerTextView.Typeface = typeface;
                descriptionTextView.Text = _configList[position].TrialName;
                descriptionTextView.Typeface = typeface;

                return view;
           

        }

        public override int Count
        {
            get
            {
                return _configList.Count;
            }
        }

       

        public override string this[int position]
        {
            // The indexer returns the date as invariant-culture text, not the dd/MM/yyyy text
            // shown in the row.
            get { return _configList[position].Date.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

         public void RemoveItemAt(int position)
        {
            _configList.RemoveAt(position);
            
        }

    }
}
