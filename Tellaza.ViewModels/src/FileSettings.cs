using System;
using System.IO;
using Ixneno.Common;

namespace Tellaza.ViewModels
{
    /// <summary>
    /// Remembers the signed-in user's id in a file beside the database, so it outlives the app's
    /// start; an absent or empty file means nobody is signed in.
    /// </summary>
    public class FileSettings : ISettings
    {
        private string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Tellaza.user");

        public bool IsLoggedIn()
        {
            return File.Exists(FilePath) && File.ReadAllText(FilePath) != "";
        }

        public void Save(string userId)
        {
            File.WriteAllText(FilePath, userId);
        }
    }
}
