using System;
using System.IO;
using Android.Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrateRix.Tests
{
    /// <summary>
    /// Each test starts the app on a new device, with no preferences; all share one data folder,
    /// because the app keeps one static database connection (MainActivity.DaUtil) for the whole
    /// process.
    /// </summary>
    public abstract class DeviceTest
    {
        protected static readonly string Home = Directory.CreateTempSubdirectory("draterix").FullName;
        protected readonly Device Device;

        static DeviceTest()
        {
            Environment.SetEnvironmentVariable("HOME", Home);
        }

        protected DeviceTest()
        {
            foreach (var preferences in Directory.GetFiles(Home, "*_preferences.txt", SearchOption.AllDirectories))
                File.Delete(preferences);
            Device = new Device(typeof(DrateRix.Resource).Assembly, TextWriter.Null);
            Device.Start();
        }

        /// <summary>Plays the gestures and gives what they printed.</summary>
        protected string Play(params string[] gestures)
        {
            int start = Device.Output.Length;
            foreach (var gesture in gestures)
            {
                Device.Execute(gesture);
            }
            return Device.Output.Substring(start);
        }
    }
}
