using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace DrateRix.Activities.TestsList
{
	/// <summary>
	/// Adapter for dynamic probing rows: depth and blow count on the list_table row. The lists
	/// are read by the same position and must be as long as the count list.
	/// </summary>
	public class ListViewAdapterDp : BaseAdapter<string>
	{
		private readonly List<string> _count;
		private readonly List<string> _number;
		private readonly List<bool> _visible;
		private readonly Android.App.Activity _activity;
		private readonly string _activityName;

		public ListViewAdapterDp(Android.App.Activity activity, List<string> count, List<string> number, List<bool> visible, string activityName)
		{
			_activity = activity;
			_count = count;
			_number = number;
			_visible = visible;
			_activityName = activityName;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override string this[int position] => _count[position];

		public override int Count => _count.Count;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView;
			var holder = view?.Tag as ViewHolderCpt;
			if (view == null)
			{
				holder = new ViewHolderCpt();
				view = _activity.LayoutInflater.Inflate(Resource.Layout.list_table, null);
				holder.TextViewInterval = view.FindViewById<TextView>(Resource.Id.tv_count);
				holder.TextViewRp = view.FindViewById<TextView>(Resource.Id.tv_rp);
				holder.Line = view.FindViewById<View>(Resource.Id.line);
				holder.LineView = view.FindViewById<View>(Resource.Id.line_view);
				view.Tag = holder;
			}
			if (holder == null) return view;

			var typeface = Typeface.CreateFromAsset(_activity.Assets, "BebasKai-Regular.otf");
			holder.TextViewInterval.Text = _count[position];
			holder.TextViewInterval.Typeface = typeface;
			holder.TextViewRp.Text = _number[position];
			holder.TextViewRp.Typeface = typeface;
			// As in the CPT rows: "view" uses the line_view separator, any other name line.
			var separator = _activityName.Equals("view") ? holder.LineView : holder.Line;
			separator.Visibility = _visible[position] ? ViewStates.Visible : ViewStates.Invisible;

			return view;
		}
	}
}
