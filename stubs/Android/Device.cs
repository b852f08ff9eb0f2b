// Stands in for an Android phone running the app: the OS side of the Android framework (activity stack, windows, layout files, input).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    /// <summary>
    /// A console phone: it starts the app's launcher activity, prints the screen on top and plays
    /// one gesture per line (show, tap, type, pick, hold, check, menu, up, back, date, gps,
    /// refresh, result, quit).
    /// </summary>
    public sealed class Device
    {
        internal static Device Current;

        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly Assembly _app;
        private readonly TextWriter _writer;
        private readonly StringBuilder _output = new StringBuilder();
        private readonly Dictionary<int, (string Kind, string Name)> _resources = new Dictionary<int, (string, string)>();
        private readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();
        private readonly Dictionary<string, Type> _viewTypes = new Dictionary<string, Type>();
        private readonly List<object> _stack = new List<object>();
        private readonly Looper _looper = new Looper();
        private readonly string _launcher;

        /// <summary>Another app's screen on top of ours (camera, gallery, browser, share).</summary>
        private sealed class External
        {
            internal Intent Intent;
            internal Activity Requester;
            internal int RequestCode;
        }

        /// <summary>The main thread's message queue: posted work and async continuations run here, in order.</summary>
        private sealed class Looper : SynchronizationContext
        {
            internal readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
            internal int Pending;

            public override void Post(SendOrPostCallback d, object state) => Queue.Add(() => d(state));

            public override void OperationStarted() => Interlocked.Increment(ref Pending);

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref Pending);
                Queue.Add(() => { });
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        public Device(Assembly app, TextWriter output)
        {
            Current = this;
            _app = app;
            _writer = output;
            AppDirectory = Path.GetDirectoryName(app.Location);
            foreach (var reference in app.GetReferencedAssemblies())
                Assembly.Load(reference);
            var resourceClass = app.GetTypes().First(t => t.Name == "Resource" && !t.IsNested && t.GetNestedType("Id") != null);
            foreach (var kind in resourceClass.GetNestedTypes().Concat(typeof(Resource).GetNestedTypes()))
                foreach (var field in kind.GetFields().Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                {
                    _resources[(int)field.GetValue(null)] = (kind.Name, field.Name);
                    if (kind.Name == "Id")
                        _ids[kind.DeclaringType == typeof(Resource) ? "android:" + field.Name.ToLowerInvariant() : field.Name] = (int)field.GetValue(null);
                }
            foreach (var file in Directory.GetFiles(Path.Combine(AppDirectory, "Resources", "values"), "*.xml"))
                foreach (var element in XDocument.Load(file).Root.Elements("string"))
                    _strings[(string)element.Attribute("name")] = element.Value;
            var manifest = XDocument.Load(Path.Combine(AppDirectory, "Properties", "AndroidManifest.xml")).Root;
            Package = (string)manifest.Attribute("package");
            Providers = manifest.Descendants("provider").SelectMany(p => ((string)p.Attribute(AndroidNs + "authorities")).Split(';')).ToList();
            _launcher = manifest.Descendants("activity").First(a => a.Descendants("action").Any(x => (string)x.Attribute(AndroidNs + "name") == "android.intent.action.MAIN")
                && a.Descendants("category").Any(x => (string)x.Attribute(AndroidNs + "name") == "android.intent.category.LAUNCHER")).Attribute(AndroidNs + "name").Value;
            // The app's data folder exists from install on; the app's database lives there too.
            DataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
            Application = new Application();
            LocationManager = new LocationManager();
        }

        internal string AppDirectory { get; }

        internal string Package { get; }

        internal string DataDirectory { get; }

        internal List<string> Providers { get; }

        internal Application Application { get; }

        internal LocationManager LocationManager { get; }

        /// <summary>Everything printed so far.</summary>
        public string Output
        {
            get { lock (_output) return _output.ToString(); }
        }

        /// <summary>The activity on top of the app's back stack.</summary>
        public Activity Top => _stack.OfType<Activity>().LastOrDefault();

        /// <summary>Starts the launcher activity and prints the screen.</summary>
        public void Start() => Play(() => StartActivity(new Intent(Application, _app.GetType(_launcher, true)), null, -1));

        /// <summary>Plays one gesture line and prints the resulting screen.</summary>
        public void Execute(string line) => Play(() =>
        {
            try
            {
                Gesture(line.Trim());
            }
            catch (GestureError e)
            {
                Print("(" + e.Message + ")");
            }
        });

        /// <summary>A gesture the screen cannot take, e.g. on a view that is not there.</summary>
        private sealed class GestureError : Exception
        {
            internal GestureError(string message) : base(message) { }
        }

        /// <summary>Plays the lines until `quit` or the end of the input.</summary>
        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;
                Print("> " + line.Trim());
                Execute(line);
            }
        }

        /// <summary>The visible view with this id on the top screen, in the open dialog first.</summary>
        public View FindView(string idName)
        {
            var activity = Top;
            if (activity == null || !_ids.TryGetValue(idName, out int id))
                return null;
            return FindVisible(activity.Dialogs.LastOrDefault()?.Content, id) ?? FindVisible(activity.Content, id);
        }

        internal void Print(string line)
        {
            lock (_output)
            {
                _output.AppendLine(line);
                _writer.WriteLine(line);
            }
        }

        internal string IdName(int id) => _resources.TryGetValue(id, out var resource) ? resource.Name : null;

        internal string GetString(int id)
        {
            if (_resources.TryGetValue(id, out var resource) && _strings.TryGetValue(resource.Name, out string value))
                return value;
            // A missing string throws the base Java.Lang.RuntimeException. Android's
            // Resources.getString throws Resources.NotFoundException, a subclass of
            // RuntimeException, so a catch written for NotFoundException would miss this one.
            throw new Java.Lang.RuntimeException("String resource ID #0x" + id.ToString("x"));
        }

        // ---- the main thread ----

        private void Play(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_looper);
            try
            {
                Guard(action);
                Action next;
                while (_looper.Queue.TryTake(out next) || (_looper.Pending > 0 && _looper.Queue.TryTake(out next, TimeSpan.FromSeconds(30))))
                    Guard(next);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            PrintScreen();
        }

        /// <summary>An exception the app does not catch is a crash: it is shown and the device goes on.</summary>
        private void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                // The app keeps running, with its back stack unchanged, after the crash is
                // printed. On Android, an exception left uncaught on the main thread ends the
                // app's process.
                Print("crash: " + e.GetType().FullName + ": " + e.Message + " " + e.StackTrace?.Split('\n').Select(f => f.Trim()).FirstOrDefault(f => !f.StartsWith("at System.")));
            }
        }

        // ---- activities ----

        internal void StartActivity(Intent intent, Activity requester, int requestCode) =>
            _looper.Post(_ => Launch(intent, requester, requestCode), null);

        private void Launch(Intent intent, Activity requester, int requestCode)
        {
            if (intent.Component == null)
            {
                PauseTop();
                _stack.Add(new External { Intent = intent, Requester = requester, RequestCode = requestCode });
                Print("intent: " + intent + (requestCode >= 0 ? " (answer: result ok|cancel)" : " (back returns)"));
                return;
            }
            // The matching activity and everything above it are destroyed, and a fresh instance is
            // then created. Android does the same for ClearTop only under the standard launch mode
            // without SingleTop. With SingleTop, Android keeps the existing instance and calls
            // onNewIntent, but this stub ignores that flag.
            int below = intent.Flags.HasFlag(ActivityFlags.ClearTop) ? _stack.FindLastIndex(e => e.GetType() == intent.Component) : -1;
            if (below >= 0)
                foreach (var entry in _stack.Skip(below).Reverse().ToList())
                    Remove(entry);
            PauseTop();
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            _stack.Add(activity);
            activity.Create(null);
            activity.CreateOptionsMenu();
            ResumeTop();
        }

        internal void Finish(Activity activity)
        {
            if (activity.Finishing)
                return;
            activity.Finishing = true;
            _looper.Post(_ =>
            {
                Remove(activity);
                ResumeTop();
                if (_stack.Count == 0)
                    Print("(the app is closed)");
            }, null);
        }

        private void Remove(object entry)
        {
            if (entry is Activity activity && activity.Resumed)
            {
                activity.Resumed = false;
                activity.Pause();
            }
            _stack.Remove(entry);
            (entry as Activity)?.Destroy();
        }

        private void PauseTop()
        {
            if (_stack.LastOrDefault() is Activity activity && activity.Resumed)
            {
                activity.Resumed = false;
                activity.Pause();
            }
        }

        private void ResumeTop()
        {
            if (_stack.LastOrDefault() is Activity activity && !activity.Resumed)
            {
                activity.Resumed = true;
                activity.Resume();
            }
        }

        internal void ShowDialog(Dialog dialog)
        {
            var owner = dialog.Owner as Activity ?? Top;
            if (!owner.Dialogs.Contains(dialog))
                owner.Dialogs.Add(dialog);
            if (dialog.Title != null)
                Print("dialog: " + dialog.Describe());
        }

        internal void DismissDialog(Dialog dialog)
        {
            ((dialog.Owner as Activity) ?? Top)?.Dialogs.Remove(dialog);
        }

        // ---- resources ----

        internal View Inflate(int layout, Context context)
        {
            if (layout == Resource.Layout.SimpleDropDownItem1Line)
                return new TextView(context) { Id = Resource.Id.Text1 };
            return Build(LoadLayout(IdName(layout)).Root, context);
        }

        private XDocument LoadLayout(string name) => XDocument.Load(Path.Combine(AppDirectory, "Resources", "layout", name + ".xml"));

        private View Build(XElement element, Context context)
        {
            if (element.Name.LocalName == "include")
            {
                var included = Build(LoadLayout(((string)element.Attribute("layout")).Split('/')[1]).Root, context);
                if (element.Attribute(AndroidNs + "id") != null)
                    included.Id = ResolveId((string)element.Attribute(AndroidNs + "id"));
                return included;
            }
            var view = (View)Activator.CreateInstance(ViewType(element.Name.LocalName, element.HasElements), context);
            foreach (var attribute in element.Attributes())
            {
                string value = attribute.Value;
                // Only id, text, hint, inputType, enabled, visibility and menu are applied, and
                // any other attribute is dropped. Android's inflater passes every attribute to the
                // view's constructor, so layout parameters, styles and text appearance have no
                // effect here.
                switch (attribute.Name.LocalName)
                {
                    case "id": view.Id = ResolveId(value); break;
                    case "text" when view is TextView textView: textView.Text = ResolveString(value); break;
                    case "hint" when view is TextView textView: textView.Hint = ResolveString(value); break;
                    case "inputType" when view is TextView textView: textView.InputType = value; break;
                    case "enabled": view.Enabled = value != "false"; break;
                    case "visibility": view.Visibility = value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible; break;
                    case "menu" when view is Android.Support.Design.Widget.BottomNavigationView navigation:
                        navigation.InflateMenu(_resources.First(r => r.Value == ("Menu", value.Split('/')[1])).Key);
                        break;
                }
            }
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Build(child, context));
            return view;
        }

        /// <summary>The stand-in type of an element, by its simple class name; unknown ones are plain views or groups.</summary>
        private Type ViewType(string element, bool hasChildren)
        {
            string name = element.Split('.').Last();
            if (!_viewTypes.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == typeof(View).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == typeof(View).Assembly.GetName().Name))
                    .SelectMany(a => a.GetExportedTypes())
                    .FirstOrDefault(t => t.Name == name && typeof(View).IsAssignableFrom(t) && t.GetConstructor(new[] { typeof(Context) }) != null);
                _viewTypes[name] = type;
            }
            // An element whose class is not found silently becomes a plain View, or a ViewGroup
            // when it has children. Android's LayoutInflater throws an InflateException for a
            // class it cannot load.
            return type ?? (hasChildren ? typeof(ViewGroup) : typeof(View));
        }

        private int ResolveId(string value)
        {
            string name = value.Substring(value.IndexOf('/') + 1);
            return _ids.TryGetValue(value.StartsWith("@android:") ? "android:" + name.ToLowerInvariant() : name, out int id) ? id : 0;
        }

        private string ResolveString(string value) =>
            value.StartsWith("@string/") && _strings.TryGetValue(value.Substring(8), out string text) ? text : value;

        internal void InflateMenu(int menuRes, Menu menu)
        {
            var file = Path.Combine(AppDirectory, "Resources", "menu", IdName(menuRes) + ".xml");
            foreach (var item in XDocument.Load(file).Root.Descendants("item"))
            {
                string icon = (string)item.Attribute(AndroidNs + "icon");
                menu.Items.Add(new MenuItem(ResolveId((string)item.Attribute(AndroidNs + "id")), ResolveString((string)item.Attribute(AndroidNs + "title") ?? ""), icon?.Substring(icon.IndexOf('/') + 1)));
            }
        }

        // ---- gestures ----

        private void Gesture(string line)
        {
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string gesture = words[0];
            if (words.Length < (gesture == "gps" ? 3 : gesture == "show" || gesture == "up" || gesture == "back" ? 1 : 2))
                throw new GestureError(gesture + " needs more words");
            var activity = Top;
            if (activity == null && gesture != "show")
            {
                Print("(the app is closed)");
                return;
            }
            switch (gesture)
            {
                case "show":
                    break;
                case "tap":
                    if (Enabled(Need<View>(words)))
                        Need<View>(words).PerformClick();
                    break;
                case "type":
                    var field = Need<TextView>(words);
                    if (!field.Enabled || !field.Focusable)
                    {
                        Print("(" + words[1] + " does not take typing)");
                        break;
                    }
                    activity.CurrentFocus = field;
                    string text = words.Length > 2 ? words[2] : "";
                    // Typing hides the field's error, as on Android, unless a text listener sets one again.
                    field.Error = null;
                    if (field is AutoCompleteTextView autoComplete)
                        autoComplete.Type(text);
                    else
                        field.Text = text;
                    break;
                case "pick":
                    Pick(Need<View>(words), Number(words));
                    break;
                case "hold":
                case "check":
                    var list = Need<AbsListView>(words);
                    int position = Number(words);
                    if (Enabled(list) && Row(list, position))
                    {
                        if (gesture == "hold" && list.ChoiceMode != ChoiceMode.MultipleModal)
                            list.RaiseItemLongClick(list.RawAdapter.GetView(position, null, list), position);
                        else
                            list.SetItemChecked(position, !list.CheckedItemPositions.Get(position));
                    }
                    break;
                case "menu":
                    var mode = ActionMode(activity);
                    int itemId = _ids.TryGetValue(words[1], out int found) ? found : 0;
                    var item = mode != null ? mode.Menu.FindItem(itemId) : activity.OptionsMenu?.FindItem(itemId);
                    if (item == null)
                        Print("(no menu item " + words[1] + ")");
                    else if (mode != null)
                        mode.Click(item);
                    else
                        activity.OptionsItemSelected(item);
                    break;
                case "up":
                    if ((activity as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar?.HomeAsUp == true)
                        activity.OptionsItemSelected(new MenuItem(Resource.Id.Home, "up", null));
                    else
                        Print("(no up button)");
                    break;
                case "back":
                    Back(activity);
                    break;
                case "date":
                    if (!DateTime.TryParseExact(words[1], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        throw new GestureError("a date is written YYYY-MM-DD");
                    if (activity.Dialogs.LastOrDefault() is DatePickerDialog picker)
                        picker.SetDate(date);
                    else if (!Visible(activity.Content).Any(v => v.OnDeviceDate(date)))
                        Print("(no date picker shown)");
                    break;
                case "gps":
                    var fix = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1)
                        .Select(w => double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : throw new GestureError("gps takes LAT LON ALT")).ToList();
                    int listeners = LocationManager.Deliver(new Android.Locations.Location(LocationManager.GpsProvider) { Latitude = fix[0], Longitude = fix[1], Altitude = fix.Count > 2 ? fix[2] : 0 });
                    Print("gps: fix given to " + listeners + " listener(s)");
                    break;
                case "refresh":
                    Need<Android.Support.V4.Widget.SwipeRefreshLayout>(words).PullDown();
                    break;
                case "result":
                    Answer(words[1] == "ok", words.Length > 2 ? words[2] : null);
                    break;
                default:
                    Print("(unknown gesture " + gesture + ")");
                    break;
            }
        }

        private T Need<T>(string[] words) where T : View
        {
            var view = words.Length > 1 ? FindView(words[1]) : null;
            if (view == null)
                throw new GestureError("no visible view " + (words.Length > 1 ? words[1] : "(no id given)"));
            return view as T ?? throw new GestureError(words[1] + " cannot take " + words[0]);
        }

        private int Number(string[] words) =>
            words.Length > 2 && int.TryParse(words[2], out int number) ? number : throw new GestureError("a row number is needed");

        private bool Enabled(View view)
        {
            if (!view.Enabled)
                Print("(" + IdName(view.Id) + " is disabled)");
            return view.Enabled;
        }

        private bool Row(AdapterView list, int position)
        {
            bool exists = list.RawAdapter != null && position >= 0 && position < list.RawAdapter.Count;
            if (!exists)
                Print("(no row " + position + ")");
            return exists;
        }

        private void Pick(View view, int position)
        {
            if (!Enabled(view))
                return;
            switch (view)
            {
                case AutoCompleteTextView autoComplete:
                    if (!autoComplete.IsPopupShowing)
                        Print("(no suggestions shown)");
                    else if (position < 0 || position >= autoComplete.Adapter.Count)
                        Print("(no row " + position + ")");
                    else
                        autoComplete.Choose(position);
                    break;
                case Spinner spinner when Row(spinner, position):
                    spinner.SetSelection(position);
                    spinner.RaiseItemSelected(position);
                    break;
                case AbsListView list when Row(list, position):
                    if (list.Mode != null)
                        list.SetItemChecked(position, !list.CheckedItemPositions.Get(position));
                    else
                        list.RaiseItemClick(list.RawAdapter.GetView(position, null, list), position);
                    break;
                case AdapterView _:
                    break;
                default:
                    throw new GestureError(IdName(view.Id) + " cannot take pick");
            }
        }

        private void Back(Activity activity)
        {
            var mode = ActionMode(activity);
            if (_stack.Last() is External external)
            {
                Answer(false, null);
                return;
            }
            if (activity.Dialogs.Count > 0)
                activity.Dialogs.Last().Dismiss();
            else if (mode != null)
                mode.Finish();
            else
                activity.OnBackPressed();
        }

        /// <summary>The other app returns: a photo is saved to the output the camera was given; a picked image comes back as data.</summary>
        private void Answer(bool ok, string path)
        {
            if (!(_stack.Last() is External external))
            {
                Print("(no other app is waiting for an answer)");
                return;
            }
            _stack.Remove(external);
            Intent data = null;
            if (ok && external.Intent.Action == Android.Provider.MediaStore.ActionImageCapture)
            {
                var output = external.Intent.GetExtra(Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri;
                if (output != null)
                    File.WriteAllBytes(output.Path, new byte[0]);
            }
            else if (ok)
            {
                path = path ?? Path.Combine(DataDirectory, "DCIM", "gallery.jpg");
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                if (!File.Exists(path))
                    File.WriteAllBytes(path, new byte[0]);
                data = new Intent(null, Android.Net.Uri.FromFile(new Java.IO.File(path)));
            }
            if (external.RequestCode >= 0)
                external.Requester.ActivityResult(external.RequestCode, ok ? Result.Ok : Result.Canceled, data);
            ResumeTop();
        }

        private static ActionMode ActionMode(Activity activity) =>
            Visible(activity.Content).OfType<AbsListView>().Select(l => l.Mode).FirstOrDefault(m => m != null);

        // ---- the screen ----

        private static IEnumerable<View> Visible(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                yield break;
            yield return view;
            foreach (var descendant in view.Children.SelectMany(Visible))
                yield return descendant;
        }

        private static View FindVisible(View root, int id) => Visible(root).FirstOrDefault(v => v.Id == id);

        private void PrintScreen()
        {
            var top = _stack.LastOrDefault();
            if (top is External external)
            {
                Print("== another app: " + external.Intent + " ==");
                return;
            }
            if (!(top is Activity activity))
                return;
            var dialog = activity.Dialogs.LastOrDefault();
            Print("== " + activity.GetType().Name + (dialog != null ? " / " + dialog.Describe() : "") + " ==");
            PrintView(dialog != null ? dialog.Content : activity.Content, "");
            if (dialog != null)
                return;
            bool up = (activity as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar?.HomeAsUp == true;
            if (up || activity.OptionsMenu?.Size() > 0)
                Print("menu: " + string.Join(" | ", new[] { up ? "up" : null, activity.OptionsMenu?.ToString() }.Where(s => !string.IsNullOrEmpty(s))));
            var mode = ActionMode(activity);
            if (mode != null)
                Print("action mode: " + mode);
        }

        private void PrintView(View view, string indent)
        {
            if (view == null)
                return;
            string name = view.Id != 0 ? IdName(view.Id) : null;
            if (name != null)
            {
                var parts = new List<string> { indent + name, view.GetType().Name };
                if (view is TextView textView)
                {
                    if (textView.Text.Length > 0 || view is EditText)
                        parts.Add("text=\"" + textView.Text + "\"");
                    if (!string.IsNullOrEmpty(textView.Hint))
                        parts.Add("hint=\"" + textView.Hint + "\"");
                    if (textView.Error != null)
                        parts.Add("error=\"" + textView.Error + "\"");
                }
                parts.Add(view.State());
                parts.Add(view.Visibility == ViewStates.Gone ? "[gone]" : view.Visibility == ViewStates.Invisible ? "[invisible]" : null);
                parts.Add(view.Enabled ? null : "[disabled]");
                Print(string.Join(" ", parts.Where(p => p != null)));
                indent += "  ";
            }
            if (view.Visibility != ViewStates.Visible)
                return;
            if (view is AbsListView list && list.RawAdapter != null)
                for (int i = 0; i < list.RawAdapter.Count; i++)
                    Print(indent + "[" + i + "] " + RowText(list.RawAdapter.GetView(i, null, list)) + (list.CheckedItemPositions.Get(i) ? " [checked]" : ""));
            if (view is AutoCompleteTextView autoComplete && autoComplete.IsPopupShowing)
                for (int i = 0; i < autoComplete.Adapter.Count; i++)
                    Print(indent + "[" + i + "] " + autoComplete.Adapter.GetItem(i));
            foreach (var child in view.Children)
                PrintView(child, indent);
        }

        private static string RowText(View row) =>
            string.Join(" | ", Visible(row).OfType<TextView>().Select(t => t.Text).Where(t => t.Length > 0));
    }
}
