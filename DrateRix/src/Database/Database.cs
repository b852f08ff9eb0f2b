using Ixneno;
using SQLite;
using System;
using System.IO;

namespace DrateRix.Activities.Database
{
    /// <summary>
    /// Opens the app's single on-device SQLite database.
    /// </summary>
    public class Database : IDatabaseConnection
    {
        public SQLiteConnection DbConnection()
        {
            return DbConnection("Tellaza.db");
        }

        public SQLiteConnection DbConnection(string DatabaseName)
        {
            // On Android, MyDocuments resolves to the app's private files directory.
            var docFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var path = Path.Combine(docFolder, DatabaseName);
            
            
            // Creating an empty file first is harmless, because SQLite treats a zero-length file
            // as a new database.
            if (!File.Exists(path))
            {
                File.Create(path).Dispose();
            }

            // The second argument, true, stores DateTime values as ticks.
            return new SQLiteConnection(path, true);
        }

        /// <summary>
        /// The app group matters only on iOS; here the named file opens in the same folder.
        /// </summary>
        public SQLiteConnection DbConnection(string DatabaseName, string AppGroup)
        {
            return DbConnection(DatabaseName);
        }
    }
}
