// Stands in for the Android framework's Java runtime classes (Java.Lang, Java.Lang.Reflect, Java.IO, Java.Util).
using System.Reflection;

namespace Java.Lang
{
    /// <summary>
    /// Java runtime types shaped like Xamarin's bindings but backed by .NET: reflection goes
    /// through System.Reflection, files through System.IO and the calendar through DateTime.
    /// Dispose here releases nothing, unlike Xamarin, where it frees the Java peer object.
    /// </summary>
    public class Object : System.IDisposable
    {
        public Class Class => new Class(GetType());

        public void Dispose()
        {
        }
    }

    /// <summary>A value handed out where Java gives back an object, e.g. an adapter's item.</summary>
    internal sealed class Boxed : Object
    {
        internal readonly object Value;

        internal Boxed(object value) { Value = value; }

        public override string ToString() => Value?.ToString();
    }

    public class Class : Object
    {
        private readonly System.Type _type;

        internal Class(System.Type type) { _type = type; }

        public Reflect.Field GetDeclaredField(string name)
        {
            // Java's getDeclaredField also finds static fields and returns only fields the class
            // itself declares. Here only instance fields are searched, and public fields inherited
            // from base types are included.
            var field = _type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field == null)
                throw new NoSuchFieldException(name);
            return new Reflect.Field(field);
        }
    }

    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string message) : base(message) { }
    }

    public class IllegalAccessException : Exception
    {
        public IllegalAccessException(string message) : base(message) { }
    }
}

namespace Java.Lang.Reflect
{
    public class Field : Object
    {
        private readonly FieldInfo _field;

        internal Field(FieldInfo field) { _field = field; }

        public bool Accessible { get; set; }

        public void SetBoolean(Object obj, bool z)
        {
            if (!_field.IsPublic && !Accessible)
                throw new IllegalAccessException(_field.Name);
            _field.SetValue(obj, z);
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        public File(string pathname) { AbsolutePath = System.IO.Path.GetFullPath(pathname); }

        public string AbsolutePath { get; }

        public string Path => AbsolutePath;

        public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);

        public bool CreateNewFile()
        {
            if (Exists())
                return false;
            try
            {
                System.IO.File.Create(AbsolutePath).Dispose();
            }
            catch (System.IO.IOException e)
            {
                throw new IOException(e.Message);
            }
            return true;
        }

        public bool Delete()
        {
            // Java's delete also removes an empty directory and returns false on failure. Here the
            // path always goes to File.Delete, which does not remove directories.
            System.IO.File.Delete(AbsolutePath);
            return !Exists();
        }

        public override string ToString() => AbsolutePath;
    }
}

namespace Java.Util
{
    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        DayOfMonth = 5
    }

    public class Calendar : Java.Lang.Object
    {
        private readonly System.DateTime _time;

        private Calendar(System.DateTime time) { _time = time; }

        public static Calendar Instance => new Calendar(System.DateTime.Now);

        /// <summary>Month is 0-based, as in Java.</summary>
        public int Get(CalendarField field)
        {
            switch (field)
            {
                case CalendarField.Year: return _time.Year;
                case CalendarField.Month: return _time.Month - 1;
                case CalendarField.DayOfMonth: return _time.Day;
                default: throw new Java.Lang.IllegalArgumentException(field.ToString());
            }
        }
    }
}
