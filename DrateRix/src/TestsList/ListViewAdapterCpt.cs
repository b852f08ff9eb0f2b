/*
 * Binds table rows from four parallel string lists and one bool list, all read at the row's
 * position, with the row count taken from the first list. GetView reuses a recycled row whose Tag
 * holds a ViewHolderCpt, or inflates list_table and stores a new holder on the Tag. Each call
 * fills four text views with a font loaded from assets. It then uses the row's flag to show or
 * hide one of two divider views, chosen by whether the activity name passed in is exactly "view".
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace DrateRix.Activities.TestsList
{
	public class ListViewAdapterCpt : BaseAdapter<string>
	{
		private readonly List<string> _count;
		private readonly List<string> _rp;
		private readonly List<string> _rppi;
		private readonly List<string> _rt;

		private readonly Android.App.Activity _activity;
		private List<bool> _visible;
		/// <summary>
		/// Compared case-sensitively with "view"; any other value sends the row flag to Line
		/// instead of LineView.
		/// </summary>
		private readonly string _activityName;

		public ListViewAdapterCpt(Android.App.Activity activity, List<string> count, List<string> rp, List<string> rppi,
			List<string> rt, List<bool> visible, string activityName)
		{
			_activity = activity;
			_count = count;
			_rp = rp;
			_rppi = rppi;
			_rt = rt;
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
			// ReSharper disable once RedundantAssignment
			ViewHolderCpt holder = null;
			var view = convertView;

			// re-use and update its contents rather than create a new one.
			if (view != null)
			{
				holder = view.Tag as ViewHolderCpt;
			}
			
			// Loaded from assets on every call, for new and recycled rows alike.
			var typeface = Typeface.CreateFromAsset(_activity.Assets, "BebasKai-Regular.otf");

			// If there is no view to re-use, create a new one by inflating the XML layout 
			// and initializing the ViewHolder. Then cache the newly created view hierarchy's 
			// ViewHolder in the view's tag.
			if (view == null)
			{
				holder = new ViewHolderCpt();
				view = _activity.LayoutInflater.Inflate(Resource.Layout.list_table, null);
				holder.TextViewInterval = view.FindViewById<TextView>(Resource.Id.tv_count);
				holder.TextViewRp = view.FindViewById<TextView>(Resource.Id.tv_rp);
				holder.TextViewRppi = view.FindViewById<TextView>(Resource.Id.tv_rpPi);
				holder.TextViewRt = view.FindViewById<TextView>(Resource.Id.tv_rt);
				holder.Line = view.FindViewById<View>(Resource.Id.line);
				holder.LineView = view.FindViewById<View>(Resource.Id.line_view);
				view.Tag = holder;
			}
			// A recycled view without a ViewHolderCpt on its Tag is returned as it is, keeping its
			// old text.
			if (holder == null) return view;
			holder.TextViewInterval.Text = _count[position];
			holder.TextViewInterval.Typeface = typeface;

			holder.TextViewRp.Text = _rp[position];
			holder.TextViewRp.Typeface = typeface;
			holder.TextViewRppi.Text = _rppi[position];
			holder.TextViewRppi.Typeface = typeface;
			holder.TextViewRt.Text = _rt[position];
			holder.TextViewRt.Typeface = typeface;
			// Only the chosen divider is updated; the other keeps whatever visibility the layout
			// or an earlier binding left on it.
			if (_activityName.Equals("view"))
			{
				// Invisible keeps the divider's space, so the row height does not change with the
				// flag.
				holder.LineView.Visibility = _visible[position] ? ViewStates.Visible : ViewStates.Invisible;
			}
			else
			{
				holder.Line.Visibility = _visible[position] ? ViewStates.Visible : ViewStates.Invisible;
			}

			return view;
		}
	}
}
