// Stands in for the Android framework's Android.Content and Android.Locations types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Host;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LocationService = "location";
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";

        public Res.Resources Resources { get; } = new Res.Resources();

        public Res.AssetManager Assets => new Res.AssetManager(Path.Combine(Device.Current.AppDirectory, "Assets"));

        public string PackageName => Device.Current.Package;

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Context ApplicationContext => Device.Current.Application;

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LocationService: return Device.Current.LocationManager;
                case LayoutInflaterService: return new Views.LayoutInflater(this);
                case InputMethodService: return new Views.InputMethods.InputMethodManager();
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent)
        {
            Device.Current.StartActivity(intent, this as App.Activity, -1);
        }
    }

    /// <summary>Opens what a uri names: the app's own files, or a file: uri.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal ContentResolver() { }

        /// <summary>
        /// A content: uri of a listed provider is opened by reading its path as a local file,
        /// whereas Android asks the provider to open it. Any other uri throws
        /// FileNotFoundException.
        /// </summary>
        public Stream OpenInputStream(Net.Uri uri)
        {
            bool ownFile = uri.ToString().StartsWith("file://") || Device.Current.Providers.Any(p => uri.ToString().StartsWith("content://" + p + "/"));
            if (!ownFile || !File.Exists(uri.Path))
                throw new Java.IO.FileNotFoundException(uri.ToString());
            return File.OpenRead(uri.Path);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object, OS.IParcelable
    {
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(string action, Net.Uri uri) : this(action) { Data = uri; }

        public Intent(Context packageContext, Type type) { Component = type; }

        internal string Action { get; private set; }

        public Net.Uri Data { get; private set; }

        internal string Type { get; private set; }

        internal ActivityFlags Flags { get; private set; }

        internal Type Component { get; }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, OS.IParcelable value) => Put(name, value);

        private Intent Put(string name, object value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => _extras.TryGetValue(name, out object value) ? value as string : null;

        internal object GetExtra(string name) => _extras.TryGetValue(name, out object value) ? value : null;

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        /// <summary>How the device prints the intent: action or class, type, data and extras.</summary>
        public override string ToString()
        {
            var parts = new List<string> { Component != null ? Component.FullName : Action };
            if (Type != null)
                parts.Add("type=" + Type);
            if (Data != null)
                parts.Add("data=" + Data);
            parts.AddRange(_extras.Select(e => e.Key + "=" + (e.Value is Intent ? "{" + e.Value + "}" : e.Value)));
            return string.Join(" ", parts);
        }
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();

        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        void Apply();
    }

    /// <summary>The app's preferences, one "key=value" line each, kept in a file.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        private readonly string _file;
        private readonly Dictionary<string, string> _changes = new Dictionary<string, string>();

        internal SharedPreferences(string file) { _file = file; }

        private Dictionary<string, string> Read() => File.Exists(_file)
            ? File.ReadAllLines(_file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public ISharedPreferencesEditor Edit() => new SharedPreferences(_file);

        public string GetString(string key, string defValue) => Read().TryGetValue(key, out string value) ? value : defValue;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            _changes[key] = value;
            return this;
        }

        /// <summary>
        /// The file is written at once; Android's apply updates memory at once and writes to disk
        /// in the background.
        /// </summary>
        public void Apply()
        {
            var values = Read();
            foreach (var change in _changes)
                values[change.Key] = change.Value;
            File.WriteAllLines(_file, values.Select(v => v.Key + "=" + v.Value));
            _changes.Clear();
        }
    }
}

namespace Android.Locations
{
    public enum Accuracy
    {
        Fine = 1
    }

    public enum Power
    {
        Medium = 2
    }

    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2
    }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }

        public Power PowerRequirement { get; set; }
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }

        public string Provider { get; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude { get; set; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);

        void OnProviderDisabled(string provider);

        void OnProviderEnabled(string provider);

        void OnStatusChanged(string provider, [Android.Runtime.GeneratedEnum] Availability status, Android.OS.Bundle extras);
    }

    /// <summary>The device's GPS: fixes come from the device's `gps` command.</summary>
    public class LocationManager : Java.Lang.Object
    {
        internal const string GpsProvider = "gps";

        private readonly List<ILocationListener> _listeners = new List<ILocationListener>();

        internal LocationManager() { }

        private Location _lastFix;

        /// <summary>
        /// The provider is ignored, and the last fix delivered by the device's gps command is
        /// returned, or null before the first one.
        /// </summary>
        public Location GetLastKnownLocation(string provider) => _lastFix;

        /// <summary>
        /// The criteria and enabledOnly are ignored, and the gps provider is always named.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;

        /// <summary>
        /// minTime and minDistance are ignored, so each delivered fix reaches every listener, and a
        /// listener registered twice is called once.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            if (!_listeners.Contains(listener))
                _listeners.Add(listener);
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            _listeners.Remove(listener);
        }

        internal int Deliver(Location location)
        {
            _lastFix = location;
            var listeners = _listeners.ToList();
            foreach (var listener in listeners)
                listener.OnLocationChanged(location);
            return listeners.Count;
        }
    }

    public class Address : Java.Lang.Object
    {
        private readonly List<string> _lines = new List<string>();

        public string GetAddressLine(int index) => index < _lines.Count ? _lines[index] : null;
    }

    /// <summary>The device has no geocoding service, so lookups fail as they do on such a device.</summary>
    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Android.Content.Context context) { }

        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults)
        {
            throw new Java.IO.IOException("Service not Available");
        }
    }
}
