// Stands in for the Android framework (Mono.Android): the framework R class, OS, runtime, net, provider, util, text, graphics and preferences types.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;

namespace Android
{
    /// <summary>The framework's own resource ids, with Android's values.</summary>
    public sealed class Resource
    {
        /// <summary>
        /// Framework pieces the app touches, reduced to fixed values and thin wrappers: resource
        /// ids, a fixed API level, string-backed uris, logcat on the standard error stream, and a
        /// preferences file in the device's data directory. Resources are read through
        /// Host.Device.Current and assets from the asset root.
        /// </summary>
        public sealed class Id
        {
            public const int Home = 0x0102002c;
            public const int Text1 = 0x01020014;
        }

        public sealed class Layout
        {
            public const int SimpleDropDownItem1Line = 0x0109000a;
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        OMr1 = 27
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The device runs the API level the app targets.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.OMr1;
        }
    }

    public interface IBinder
    {
    }

    public interface IParcelable
    {
    }

    internal sealed class Binder : Java.Lang.Object, IBinder
    {
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string _text;

        private Uri(string text) { _text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        /// <summary>The path part, e.g. the file's path of a file: uri.</summary>
        public string Path
        {
            get
            {
                int scheme = _text.IndexOf("://", StringComparison.Ordinal);
                if (scheme < 0)
                    return _text;
                int slash = _text.IndexOf('/', scheme + 3);
                return slash < 0 ? "" : _text.Substring(slash);
            }
        }

        public override string ToString() => _text;
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
            }
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}

namespace Android.Util
{
    /// <summary>Logcat: lines go to the standard error stream.</summary>
    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        private static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine(level + "/" + tag + ": " + msg);
            // Android's Log methods return the number of bytes written; this returns the message's
            // character count, without the level and tag.
            return msg.Length;
        }
    }

    public class SparseBooleanArray : Java.Lang.Object
    {
        private readonly SortedList<int, bool> _values = new SortedList<int, bool>();

        public int Size() => _values.Count;

        public int KeyAt(int index) => _values.Keys[index];

        public bool ValueAt(int index) => _values.Values[index];

        public bool Get(int key) => _values.TryGetValue(key, out bool value) && value;

        public void Put(int key, bool value) { _values[key] = value; }

        public void Clear() { _values.Clear(); }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Xamarin's TextChangedEventArgs also carry the start, before and after counts of the
        /// change; these carry only the text.
        /// </summary>
        public TextChangedEventArgs(IEnumerable<char> text) { Text = text; }

        public IEnumerable<char> Text { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Text.Style
{
    /// <summary>Only here so that the namespace exists; the app imports it and uses nothing of it.</summary>
    internal static class Placeholder
    {
    }
}

namespace Android.Webkit
{
    /// <summary>Only here so that the namespace exists; the app imports it and uses nothing of it.</summary>
    internal static class Placeholder
    {
    }
}

namespace Android.Graphics
{
    public class Typeface : Java.Lang.Object
    {
        private Typeface() { }

        /// <summary>Throws, as Android does, when the font is not among the app's assets.</summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            if (!File.Exists(Path.Combine(mgr.Root, path)))
                throw new Java.Lang.RuntimeException("Font asset not found " + path);
            return new Typeface();
        }
    }

    public struct Color
    {
        private readonly int _argb;

        private Color(int argb) { _argb = argb; }

        public static Color Red => new Color(unchecked((int)0xFFFF0000));

        public static implicit operator int(Color color) => color._argb;
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal Drawable(string name) { Name = name; }

        internal string Name { get; }
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        internal AssetManager(string root) { Root = root; }

        internal string Root { get; }
    }

    public class Resources : Java.Lang.Object
    {
        public string GetString(int id) => Host.Device.Current.GetString(id);
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            new SharedPreferences(Path.Combine(Host.Device.Current.DataDirectory, Host.Device.Current.Package + "_preferences.txt"));
    }
}
