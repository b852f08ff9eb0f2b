using Android.Views;
using Android.Widget;

namespace DrateRix.Activities.TestsList
{
	/// <summary>
	/// The views of one list_table row, kept in the row's Tag. The DP rows fill only the interval
	/// and Rp columns.
	/// </summary>
	public class ViewHolderCpt : Java.Lang.Object
	{
		public TextView TextViewInterval { get; set; }
		public TextView TextViewRp { get; set; }
		public TextView TextViewRppi { get; set; }
		public TextView TextViewRt { get; set; }
		public View Line { get; set; }
		public View LineView { get; set; }
	}
}
