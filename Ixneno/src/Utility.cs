using System;

namespace Ixneno
{
	public static class Utility
	{
		/// <summary>
		/// Null or empty text yields 0; other text goes to Convert.ToInt32, so "abc" throws and
		/// "3.5" is rejected.
		/// </summary>
		public static int StringToInt(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return 0;
			}

			return Convert.ToInt32(value);
		}

		/// <summary>
		/// Null or empty text yields 0; other text is parsed with the current culture.
		/// </summary>
		public static double StringToDouble(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return 0;
			}

			return Convert.ToDouble(value);
		}

		/// <summary>
		/// Text for one CSV cell: a value holding the separator, a quote or a line break is put in
		/// quotes with its quotes doubled, so it stays one cell; any other value is kept as it is.
		/// </summary>
		public static string CsvCell(string value, string separator)
		{
			if (value == null || (!value.Contains(separator) && value.IndexOfAny(new[] { '"', '\r', '\n' }) < 0))
			{
				return value;
			}

			return "\"" + value.Replace("\"", "\"\"") + "\"";
		}

	}
}
