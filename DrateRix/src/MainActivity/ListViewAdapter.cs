using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace DrateRix.Activities.MainActivity
{
    /// <summary>
    /// One row per test kind in the pickers' bottom sheet.
    /// </summary>
    public class ListViewAdapter : BaseAdapter<string>
    {
        private readonly Activity _context;
        private readonly List<string> _items;

        public ListViewAdapter(Activity context, List<string> items)
        {
            _context = context;
            _items = items;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.list_test_item, null);
            var testNameTextView = view.FindViewById<TextView>(Resource.Id.test_name);
            testNameTextView.Text = _items[position];
            testNameTextView.Typeface = Typeface.CreateFromAsset(_context.Assets, "BebasKai-Regular.otf");
            return view;
        }

        public override int Count => _items.Count;

        public override string this[int position] => _items[position];
    }
}
