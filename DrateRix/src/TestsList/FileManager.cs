using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Support.V4.Content;

namespace DrateRix.Activities.TestsList
{
	/// <summary>
	/// Writes the exported files into the app's storage and shares the last one written.
	/// </summary>
	public class FileManager
	{
		private string _filePath;

		/// <summary>
		/// An Export folder in the app's storage, the folder the FileProvider shares.
		/// </summary>
		public string StorageDirectory()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Export");
		}

		/// <summary>
		/// The name is free text (the trial name), so characters a file name cannot hold become
		/// "_". A file of the same name is replaced.
		/// </summary>
		public async Task CreateFile(string directory, string name, string extension, string content)
		{
			Directory.CreateDirectory(directory);
			_filePath = Path.Combine(directory, string.Join("_", name.Split(Path.GetInvalidFileNameChars())) + "." + extension);
			await File.WriteAllTextAsync(_filePath, content);
		}

		/// <summary>
		/// Offers the last file written to the apps that can send it, e-mail among them.
		/// </summary>
		public void SentFileAsAttachment(Context context)
		{
			var intent = new Intent(Intent.ActionSend);
			intent.SetType("text/csv");
			intent.PutExtra(Intent.ExtraStream, FileProvider.GetUriForFile(context, context.PackageName + ".provider", new Java.IO.File(_filePath)));
			intent.AddFlags(ActivityFlags.GrantReadUriPermission);
			context.StartActivity(Intent.CreateChooser(intent, "Invia file"));
		}
	}
}
