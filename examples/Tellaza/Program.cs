using System;
using System.IO;
using Tellaza.Data;

namespace Tellaza.Example
{
    /// <summary>
    /// Plays the phone app's absent views on the console: one command a line from standard input
    /// (see Shell), the shown view model's state printed after each.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The user web service's address comes from the environment, not from the code.
            var baseUrl = Environment.GetEnvironmentVariable("TELLAZA_BASE_URL");
            if (!string.IsNullOrEmpty(baseUrl))
                DefaultSettings.BaseUrl = baseUrl;

            // The phone's documents folder, where Tellaza.db lives: on Linux MyDocuments is
            // $HOME/Documents, and only once that folder exists.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents"));

            var shell = Shell.Start(Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                shell.Execute(line);
            }
        }
    }
}
