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
            var dbFilename = "Tellaza.db";
            // On Android, MyDocuments resolves to the app's private files directory.
            var docFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var path = Path.Combine(docFolder, dbFilename);
            
            
            // Creating an empty file first is harmless, because SQLite treats a zero-length file
            // as a new database.
            if (!File.Exists(path))
            {
                var thing = File.Create(path);
            }

            // The second argument, true, stores DateTime values as ticks.
            return new SQLiteConnection(path, true);
        }

        public SQLiteConnection DbConnection(string DatabaseName)
        {
            throw new System.NotImplementedException();
        }

        public SQLiteConnection DbConnection(string DatabaseName, string AppGroup)
        {
            throw new System.NotImplementedException();
        }
    }
}
