using System;
using System.IO;
using Android.Content;

namespace DrateRix.Activities.TestsList
{
	/// <summary>
	/// Picture files of the test screens, kept in a Pictures folder of the app's storage (the
	/// folder the FileProvider shares with the camera).
	/// </summary>
	public class GetOutputMedia
	{
		/// <summary>
		/// A new, not yet created file named after the current time to the millisecond.
		/// </summary>
		public Java.IO.File GetOutputMediaFile()
		{
			var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Pictures");
			Directory.CreateDirectory(directory);
			return new Java.IO.File(Path.Combine(directory, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".jpg"));
		}

		/// <summary>
		/// The path part of the Uri. For a gallery content Uri it names no file, and MoveFile then
		/// reads the picture through the Uri.
		/// </summary>
		public string GetRealPathFromUri(Android.Net.Uri uri, Context context)
		{
			return uri.Path;
		}

		/// <summary>
		/// Copies the picture into destination; the user's original stays where it is.
		/// </summary>
		public void MoveFile(Java.IO.File source, Java.IO.File destination, Android.Net.Uri sourceUri)
		{
			using (var input = source.Exists() ? File.OpenRead(source.Path) : Android.App.Application.Context.ContentResolver.OpenInputStream(sourceUri))
			using (var output = File.Create(destination.Path))
			{
				input.CopyTo(output);
			}
		}
	}
}
