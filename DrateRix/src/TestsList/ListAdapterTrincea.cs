/*
 * Binds each row of a list view from six parallel string lists and one bool list, all read at the
 * row's position. GetView reuses a recycled row whose Tag holds a ViewHolderTrincea; otherwise it
 * inflates list_trincea, looks up the child views once and caches them in a new holder stored on
 * the Tag. Each call then fills three fixed text views and sets the divider line from the bool
 * list. It shows the sample, note and stratum sections only when their strings are non-empty. The
 * row count comes from the first list, so every other list needs at least that many entries or
 * indexing throws.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace DrateRix.Activities.TestsList
{
	public class ListAdapterTrincea : BaseAdapter<string>
	{
		/// <summary>
		/// Row labels; its length sets Count, and each entry is also what the indexer returns for
		/// that position.
		/// </summary>
		private readonly List<string> _count;
		/// <summary>
		/// These lists are read at the same position as _count and are never resized here, so each
		/// must hold at least Count entries.
		/// </summary>
		private readonly List<string> _rp;
		private readonly List<string> _rppi;
		private readonly List<string> _rt;
		private readonly List<string> _tipoDiCampioneList;
		private readonly List<string> _tipoDiNoteList;

		private readonly Android.App.Activity _activity;
		/// <summary>
		/// One flag per row: true shows the divider line, false hides it.
		/// </summary>
		private List<bool> _visible;

		public ListAdapterTrincea(Android.App.Activity activity, List<string> count, List<string> rp, List<string> rppi,
			List<string> rt, List<string> tipoDiCampioneList, List<string> tipoDiNoteList, List<bool> visible)
		{
			_activity = activity;
			_count = count;
			_rp = rp;
			_rppi = rppi;
			_rt = rt;
			_visible = visible;
			_tipoDiCampioneList = tipoDiCampioneList;
			_tipoDiNoteList = tipoDiNoteList;
		}
		public override long GetItemId(int position)
		{
			// The id is the position itself, so it follows the row's place in the list, not its
			// content.
			return position;
		}

		public override string this[int position] => _count[position];

		public override int Count => _count.Count;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// ReSharper disable once RedundantAssignment
			ViewHolderTrincea holder = null;

			var view = convertView;

			// re-use and update its contents rather than create a new one.
			if (view != null)
			{
				holder = view.Tag as ViewHolderTrincea;
			}

			// The font asset is loaded again on every GetView call, recycled rows included, and
			// applied to each text view filled below.
			var typeface = Typeface.CreateFromAsset(_activity.Assets, "BebasKai-Regular.otf");

			// If there is no view to re-use, create a new one by inflating the XML layout 
			// and initializing the ViewHolder. Then cache the newly created view hierarchy's 
			// ViewHolder in the view's tag.
			if (view == null)
			{
				holder = new ViewHolderTrincea();
				view = _activity.LayoutInflater.Inflate(Resource.Layout.list_trincea, null);
				holder.TextViewInterval = view.FindViewById<TextView>(Resource.Id.tv_count);
				holder.TextViewPercentage = view.FindViewById<TextView>(Resource.Id.tv_percentage);
				holder.TextViewKpa = view.FindViewById<TextView>(Resource.Id.tv_kpa);
				holder.TextViewStratum = view.FindViewById<TextView>(Resource.Id.productNameTitle);
				holder.TextViewCampione = view.FindViewById<TextView>(Resource.Id.sampleTypeTitle);
				holder.TextViewNote = view.FindViewById<TextView>(Resource.Id.noteTitle);
				holder.Line = view.FindViewById<View>(Resource.Id.line);
				holder.StratumLayout = view.FindViewById<LinearLayout>(Resource.Id.layoutStratum);
				holder.CampioneLayout = view.FindViewById<LinearLayout>(Resource.Id.layoutCampione);
				holder.NoteLayout = view.FindViewById<LinearLayout>(Resource.Id.layoutNote);
				view.Tag = holder;
			}
			
			// A recycled view whose Tag is not a ViewHolderTrincea is handed back unchanged, still
			// showing its earlier content.
			if (holder == null) return view;
			holder.TextViewInterval.Text = _count[position];
			holder.TextViewInterval.Typeface = typeface;

			holder.TextViewPercentage.Text = _rp[position];
			holder.TextViewPercentage.Typeface = typeface;

			holder.TextViewKpa.Text = _rppi[position];
			holder.TextViewKpa.Typeface = typeface;

			// Invisible rather than Gone keeps the line's space, so rows stay the same height
			// whether or not the line is drawn.
			holder.Line.Visibility = _visible[position] ? ViewStates.Visible : ViewStates.Invisible;

			// A recycled view may still show the previous row's sections, so each is hidden first
			// and shown again only when this row has a value for it.
			holder.CampioneLayout.Visibility = ViewStates.Gone;
			holder.NoteLayout.Visibility = ViewStates.Gone;
			holder.StratumLayout.Visibility = ViewStates.Gone;
			// Null and empty both count as absent, so an entry of "" leaves the sample section
			// Gone.
			if (!string.IsNullOrEmpty(_tipoDiCampioneList[position]))
			{
				holder.TextViewCampione.Text = _tipoDiCampioneList[position];
				holder.CampioneLayout.Visibility = ViewStates.Visible;
				holder.TextViewCampione.Typeface = typeface;
			}

			if (!string.IsNullOrEmpty(_tipoDiNoteList[position]))
			{
				holder.TextViewNote.Text = _tipoDiNoteList[position];
				holder.NoteLayout.Visibility = ViewStates.Visible;
				holder.TextViewNote.Typeface = typeface;
			}

			// With no stratum text the row is returned here, and the stratum section stays Gone
			// from the reset above.
			if (string.IsNullOrEmpty(_rt[position])) return view;
			holder.TextViewStratum.Text = _rt[position];
			holder.StratumLayout.Visibility = ViewStates.Visible;
			holder.TextViewStratum.Typeface = typeface;

			return view;

		}
	}

	/// <summary>
	/// Extends Java.Lang.Object because View.Tag holds a Java object, which lets this managed
	/// holder be stored on the row.
	/// </summary>
	public class ViewHolderTrincea : Java.Lang.Object
	{
		public TextView TextViewInterval { get; set; }
		public TextView TextViewPercentage { get; set; }
		public TextView TextViewKpa { get; set; }
		public TextView TextViewStratum { get; set; }
		public TextView TextViewCampione { get; set; }
		public TextView TextViewNote { get; set; }
		public View Line { get; set; }
		public LinearLayout StratumLayout { get; set; }
		public LinearLayout CampioneLayout { get; set; }
		public LinearLayout NoteLayout { get; set; }
	}
}
