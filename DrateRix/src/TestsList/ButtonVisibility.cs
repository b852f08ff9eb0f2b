using Android.Content;
using Android.Views;
using Android.Widget;

namespace DrateRix.Activities.TestsList
{
	/// <summary>
	/// Enabled and visible states of the screens' buttons, and the required-field errors.
	/// </summary>
	public class ButtonVisibility
	{
		/// <summary>
		/// A reading can be added only when all three values are filled in.
		/// </summary>
		public void CptAddToListViewButton(string rp, string rppi, string rt, ImageButton addButton)
		{
			addButton.Enabled = !string.IsNullOrEmpty(rp) && !string.IsNullOrEmpty(rppi) && !string.IsNullOrEmpty(rt);
		}

		/// <summary>
		/// Positions are 1-based; on the last test, or with none, there is no next.
		/// </summary>
		public void ButtonNextVisibility(int position, int count, ImageButton next)
		{
			next.Visibility = position >= count ? ViewStates.Invisible : ViewStates.Visible;
		}

		/// <summary>
		/// On the first test, or when nothing was loaded (position 0), there is no previous.
		/// </summary>
		public void ButtonBackVisibility(int position, ImageButton back)
		{
			back.Visibility = position <= 1 ? ViewStates.Invisible : ViewStates.Visible;
		}

		public void EditTextError(string text, EditText field, Context context)
		{
			TextViewtError(text, field, context);
		}

		/// <summary>
		/// An empty value marks the field as required; a filled one clears the mark.
		/// </summary>
		public void TextViewtError(string text, TextView field, Context context)
		{
			field.Error = string.IsNullOrEmpty(text) ? "Campo obbligatorio" : null;
		}
	}
}
