using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Tellaza.Data.Repository;

namespace DrateRix.Activities.TestsList
{
	/// <summary>
	/// Helpers shared by the configuration and test screens. Every member is static; the screens
	/// also reach them through a GeneralFunctions property of the same name.
	/// </summary>
	public class GeneralFunctions
	{
		/// <summary>
		/// The site the toolbar logo opens; the address is not kept anywhere else in the code.
		/// </summary>
		private const string WebPageUrl = "https://www.example.com";

		/// <summary>
		/// Walks the tree under root and gives every TextView (EditText, Button and
		/// AutoCompleteTextView are TextViews too) the app's font.
		/// </summary>
		public static void OverrideFont(Activity activity, View root)
		{
			SetFont(root, Typeface.CreateFromAsset(activity.Assets, "BebasKai-Regular.otf"));
		}

		private static void SetFont(View view, Typeface font)
		{
			if (view is TextView textView)
			{
				textView.Typeface = font;
			}
			else if (view is ViewGroup viewGroup)
			{
				for (var i = 0; i < viewGroup.ChildCount; i++)
				{
					SetFont(viewGroup.GetChildAt(i), font);
				}
			}
		}

		/// <summary>
		/// Null, empty or text that is not a whole number gives 0, without throwing.
		/// </summary>
		public static int StringToInt(string value)
		{
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : 0;
		}

		/// <summary>
		/// Read with a dot as the decimal sign whatever the device locale, so "0.2" and "0,2" both
		/// give 0.2. Null, empty or unreadable text gives 0.
		/// </summary>
		public static double StringToDouble(string value)
		{
			return double.TryParse(value?.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : 0;
		}

		public static double Sum(double first, double second)
		{
			return first + second;
		}

		/// <summary>
		/// The picked calibration day, without a time of day.
		/// </summary>
		public static DateTime getDateTime(DateTime date)
		{
			return date.Date;
		}

		/// <summary>
		/// The rod length must be a whole number of reading intervals, because the test screens
		/// mark a rod's end where depth % length is 0. A length of 0 fails too. On failure the
		/// interval field shows the error; on success the error is cleared.
		/// </summary>
		public static bool IsInt32(Context context, EditText lunghezza, EditText intervallo, string lunghezzaText, string intervalloText)
		{
			var lunghezzaAsta = StringToDouble(lunghezzaText);
			var isInt32 = lunghezzaAsta > 0 && UnityRepository.IsDivisible(lunghezzaAsta, StringToDouble(intervalloText));
			intervallo.Error = isInt32 ? null : "La lunghezza asta deve essere un multiplo dell'intervallo";
			return isInt32;
		}

		public static void OpenWebPage(Activity activity)
		{
			activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(WebPageUrl)));
		}
	}
}
