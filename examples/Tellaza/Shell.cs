/*
 * Runs the app's view models from text commands. Start puts console versions of navigation,
 * dialogs, geolocation, permissions and bitmap loading into the plugins' static hooks and into a
 * freshly reset SimpleIoc container, then builds the ViewModelLocator and maps page keys to its
 * properties. Execute splits each line into words and dispatches on the first one. It reaches the
 * shown view model (Current) through reflection and prints its state afterwards, even when the
 * command failed. Each navigation clears a tab picked with vm and resets the ids of a reopened
 * recording view model. A call returns early while a sheet or a position request waits for a later
 * line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using Ixneno.Common;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Permissions;
using Splat;
using Tellaza.Data.Models;
using Tellaza.ViewModels;

namespace Tellaza.Example
{
    /// <summary>
    /// The host's part: registers the console services, starts the app's ViewModelLocator, shows
    /// the view model of the current page and runs the commands
    ///   page | set PROP VALUE | call METHOD ARGS | choose N | date YYYY-MM-DD | cancel |
    ///   gps LAT LON ALT | vm NAME
    /// A Configuration argument is given by its id; an argument with spaces goes in double quotes.
    /// </summary>
    public class Shell
    {
        private readonly TextWriter _output;
        private Dictionary<string, Func<object>> _pages;
        /// <summary>
        /// A view model picked with vm. While it is non-null it replaces the page's view model in
        /// Current, and every navigation sets it back to null.
        /// </summary>
        private object _tab;

        public ViewModelLocator Locator { get; private set; }
        public ConsoleNavigationService Navigation { get; private set; }
        public ConsoleUserDialogs Dialogs { get; private set; }
        public ConsoleGeolocator Geolocator { get; private set; }

        /// <summary>
        /// Only Start creates a Shell, so the services are always wired before any command runs.
        /// </summary>
        private Shell(TextWriter output)
        {
            _output = output;
        }

        /// <summary>
        /// A fresh start on the sign-in page; the database and the signed-in user live in the
        /// documents folder (HOME/Documents, or the current folder when that is missing).
        /// </summary>
        public static Shell Start(TextWriter output)
        {
            var shell = new Shell(output);
            shell.Navigation = new ConsoleNavigationService(output);
            // Any navigation drops the tab picked with vm, so Current falls back to the new page's
            // view model.
            shell.Navigation.Navigated += () => shell._tab = null;
            shell.Dialogs = new ConsoleUserDialogs(output);
            shell.Geolocator = new ConsoleGeolocator();
            // The static hooks are set before the locator is created, so nothing built through the
            // locator can see a different geolocator, permission handler or bitmap loader.
            CrossGeolocator.Current = shell.Geolocator;
            CrossPermissions.Current = new ConsolePermissions(shell.Dialogs);
            BitmapLoader.Current = new FileBitmapLoader();

            // Reset clears earlier registrations, so a second Start in the same process does not
            // register the same interfaces twice.
            SimpleIoc.Default.Reset();
            SimpleIoc.Default.Register<INavigationService>(() => shell.Navigation);
            SimpleIoc.Default.Register<IUserDialogs>(() => shell.Dialogs);
            SimpleIoc.Default.Register<Ixneno.IDatabaseConnection, DrateRix.Activities.Database.Database>();
            var locator = shell.Locator = new ViewModelLocator();

            // Keys map to getters rather than to view models, so every lookup reads the locator
            // property again. The three settings pages share locator.Settings.
            shell._pages = new Dictionary<string, Func<object>>
            {
                { NameDefinitionViewController.MainViewController, () => locator.Main },
                { NameDefinitionViewController.LoginViewController, () => locator.Login },
                { NameDefinitionViewController.PrivacyViewController, () => locator.Privacy },
                { NameDefinitionViewController.TabBarViewController, () => locator.Calendar },
                { NameDefinitionViewController.MapsViewController, () => locator.Maps },
                { NameDefinitionViewController.CPTSettingsViewController, () => locator.Settings },
                { NameDefinitionViewController.DPSettingsViewController, () => locator.Settings },
                { NameDefinitionViewController.TrinceaSettingsViewController, () => locator.Settings },
                { NameDefinitionViewController.CptViewController, () => locator.CPT },
                { NameDefinitionViewController.DPViewController, () => locator.DP },
                { NameDefinitionViewController.TrinceaEsplorativaViewController, () => locator.Trincea },
                { NameDefinitionViewController.ClosedViewController, () => locator.Closed },
            };
            // A recording page or the closed page starts its shared view model as on a first
            // opening: the configuration and run ids (0 is "read again") and the depth are reset.
            var opened = new Dictionary<string, Action>
            {
                { NameDefinitionViewController.CptViewController, () => { locator.CPT.ConfigurationID = locator.CPT.CPTId = 0; locator.CPT.Lenght = 0; } },
                { NameDefinitionViewController.DPViewController, () => { locator.DP.ConfigurationID = locator.DP.DPId = 0; locator.DP.Lenght = 0; } },
                { NameDefinitionViewController.TrinceaEsplorativaViewController, () => { locator.Trincea.ConfigurationID = locator.Trincea.TrinceaId = 0; locator.Trincea.Lenght = null; } },
                { NameDefinitionViewController.ClosedViewController, () => locator.Closed.ConfigurationID = locator.Closed.CPTId = locator.Closed.DPId = locator.Closed.TrinceaId = 0 },
            };
            // This runs on every navigation. A page key with no entry, such as the sign-in page,
            // leaves its view model as it was.
            shell.Navigation.Navigated += () => { if (opened.TryGetValue(shell.Navigation.CurrentPageKey, out var open)) open(); };
            // The views refresh when a view model reports a reset or a saved file.
            EventHandler<DataChangedEventArgs> changed = (sender, e) => output.WriteLine($"CHANGED {sender.GetType().Name} {e.ChangedValue}");
            // Only these four view models are subscribed; changes reported by Main, Login,
            // Privacy, Calendar, Settings or Closed are not printed.
            locator.CPT.ChangedValue += changed;
            locator.DP.ChangedValue += changed;
            locator.Trincea.ChangedValue += changed;
            locator.Maps.ChangedValue += changed;
            shell.Navigation.NavigateTo(NameDefinitionViewController.MainViewController);
            // Prints the first page's state before any command is read.
            shell.PrintState();
            return shell;
        }

        /// <summary>
        /// The view model shown: the page's own, or the tab picked with "vm" until the next page.
        /// </summary>
        public object Current => _tab ?? (_pages.TryGetValue(Navigation.CurrentPageKey ?? "", out var page) ? page() : null);

        public void Execute(string line)
        {
            // A word is either the text between double quotes, without the quotes, or a run of
            // non-space characters. For example, set Title "Site A" gives set, Title and Site A.
            // An unclosed quote stays part of an ordinary word, and "" gives an empty word.
            var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
            // A blank line is neither echoed nor followed by a state print.
            if (words.Count == 0)
                return;
            _output.WriteLine($"> {line}");
            // Any failure, such as a missing word, an unknown property or method, or an unparsable
            // number, is printed as one line, and the state is still printed afterwards.
            try
            {
                switch (words[0])
                {
                    // page does nothing itself; it only triggers the state print that follows
                    // every command.
                    case "page":
                        break;
                    case "set":
                        // The value is every word after the property name joined by single spaces,
                        // so set Note a   b stores "a b".
                        var property = Current.GetType().GetProperty(words[1]);
                        property.SetValue(Current, Convert(string.Join(" ", words.Skip(2)), property.PropertyType));
                        break;
                    case "call":
                        Call(words[1], words.Skip(2).ToList());
                        break;
                    case "choose":
                        Dialogs.Choose(int.Parse(words[1]));
                        break;
                    case "date":
                        // The date must have the exact zero-padded yyyy-MM-dd form in the
                        // invariant culture.
                        Dialogs.AnswerDate(DateTime.ParseExact(words[1], "yyyy-MM-dd", CultureInfo.InvariantCulture));
                        break;
                    case "cancel":
                        Dialogs.Cancel();
                        break;
                    case "gps":
                        // Latitude, longitude and altitude are parsed with the invariant culture,
                        // so the decimal separator is a point whatever the machine's culture.
                        Geolocator.SetFix(double.Parse(words[1], CultureInfo.InvariantCulture), double.Parse(words[2], CultureInfo.InvariantCulture), double.Parse(words[3], CultureInfo.InvariantCulture));
                        break;
                    case "vm":
                        // The name must be a ViewModelLocator property, as in vm Maps. An unknown
                        // name makes GetProperty return null and GetValue throw, which leaves the
                        // previous tab in place.
                        _tab = typeof(ViewModelLocator).GetProperty(words[1]).GetValue(Locator);
                        break;
                    default:
                        _output.WriteLine($"unknown command {words[0]}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Reflection wraps the invoked code's exception in TargetInvocationException, so
                // the inner exception's type and message are printed instead.
                ex = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                _output.WriteLine($"! {ex.GetType().Name}: {ex.Message}");
            }
            PrintState();
        }

        private void Call(string name, List<string> arguments)
        {
            // The first public method with the given name and argument count is used; overloads
            // with the same count are not told apart by parameter type.
            var method = Current.GetType().GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments.Count)
                ?? throw new MissingMethodException($"{Current.GetType().Name} has no method {name} taking {arguments.Count} arguments");
            var parameters = method.GetParameters();
            // Each argument string is converted to its parameter's type. For example, 3 given for
            // a Configuration parameter becomes the configuration whose id is 3.
            var result = method.Invoke(Current, arguments.Select((a, i) => Convert(a, parameters[i].ParameterType)).ToArray());
            if (result is Task task)
            {
                // Web calls are waited for; a sheet or a position request waits for the next lines.
                while (!task.IsCompleted)
                {
                    // A task waiting for a choice or a GPS fix cannot finish while this loop
                    // blocks the only input thread. The method therefore returns, and a later
                    // choose, date, cancel or gps line answers the task; its result is then never
                    // printed.
                    if (Dialogs.OpenSheet != null || Geolocator.Waiting)
                    {
                        _output.WriteLine("(waiting for an answer)");
                        return;
                    }
                    System.Threading.Thread.Sleep(20);
                }
                // GetResult rethrows a faulted task's own exception rather than an
                // AggregateException, so Execute prints the real cause.
                task.GetAwaiter().GetResult();
                // Only Task<T> has a Result property; a plain Task leaves result null.
                result = task.GetType().IsGenericType ? task.GetType().GetProperty("Result").GetValue(task) : null;
            }
            // A value is printed for every method whose return type is neither void nor plain
            // Task: a string as it is, anything else as JSON, such as = true or = null.
            if (method.ReturnType != typeof(void) && method.ReturnType != typeof(Task))
                _output.WriteLine($"= {result as string ?? JsonConvert.SerializeObject(result)}");
        }

        /// <summary>
        /// A Configuration is looked up by id through the registered IDatabaseRepository. A
        /// DateTime uses the invariant culture, and everything else goes through ChangeType with
        /// the current culture, so decimal numbers follow the machine's culture, unlike gps.
        /// </summary>
        private static object Convert(string text, Type type)
        {
            if (type == typeof(Configuration))
                return SimpleIoc.Default.GetInstance<IDatabaseRepository>().GetConfigurationById(int.Parse(text));
            if (type == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The page and every property and field the view model declares, as a view would bind them.
        /// </summary>
        private void PrintState()
        {
            // Current is read once, so the page getter runs only once per print.
            var viewModel = Current;
            _output.WriteLine($"[{Navigation.CurrentPageKey}] {viewModel?.GetType().Name}");
            if (viewModel == null)
                return;
            // Members inherited from base classes are left out of the listing.
            var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            foreach (var member in viewModel.GetType().GetProperties(flags).Cast<MemberInfo>().Concat(viewModel.GetType().GetFields(flags)))
            {
                string value;
                try
                {
                    // Each value is serialized to JSON. A getter that throws, or a value JSON.NET
                    // cannot serialize, is shown as ! and the exception type instead of stopping
                    // the listing.
                    value = JsonConvert.SerializeObject(member is PropertyInfo p ? p.GetValue(viewModel) : ((FieldInfo)member).GetValue(viewModel));
                }
                catch (Exception ex)
                {
                    // A getter's exception arrives wrapped by reflection, so the inner exception's
                    // type is named when there is one.
                    value = $"! {(ex.InnerException ?? ex).GetType().Name}";
                }
                _output.WriteLine($"  {member.Name} = {value}");
            }
        }
    }
}
