/*
 * Implements navigation, dialogs, location, permissions and image loading over text for a console
 * host. Every visible effect is written as a line to a TextWriter. An open dialog or a pending
 * location request waits until a later command answers it through Choose, AnswerDate, Cancel or
 * SetFix. ConsolePermissions builds on ConsoleUserDialogs, so a permission request appears as a
 * sheet and completes only when an option is chosen. State lives in the instances: the back stack,
 * the one open sheet and date prompt, the last fix and the remembered permission statuses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Views;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;
using Splat;

namespace Tellaza.Example
{
    /// <summary>
    /// The current page and the pages behind it.
    /// </summary>
    public class ConsoleNavigationService : INavigationService
    {
        /// <summary>
        /// Holds earlier page keys with the most recent on top; the current page is never on it.
        /// </summary>
        private readonly Stack<string> _backStack = new Stack<string>();
        private readonly TextWriter _output;

        public ConsoleNavigationService(TextWriter output)
        {
            _output = output;
        }

        public string CurrentPageKey { get; private set; }
        public event Action Navigated;

        public void GoBack()
        {
            // An empty stack keeps the current page: after NavigateTo(A), NavigateTo(B), GoBack
            // returns to A and a second GoBack stays on A, still printing and raising Navigated.
            CurrentPageKey = _backStack.Count > 0 ? _backStack.Pop() : CurrentPageKey;
            _output.WriteLine($"BACK to {CurrentPageKey}");
            Navigated?.Invoke();
        }

        public void NavigateTo(string pageKey)
        {
            // The first navigation has no page to remember, so null is never pushed.
            if (CurrentPageKey != null)
                _backStack.Push(CurrentPageKey);
            CurrentPageKey = pageKey;
            _output.WriteLine($"NAVIGATE to {pageKey}");
            Navigated?.Invoke();
        }

        /// <summary>
        /// The parameter is dropped; only the page key is recorded.
        /// </summary>
        public void NavigateTo(string pageKey, object parameter)
        {
            NavigateTo(pageKey);
        }
    }

    /// <summary>
    /// Alerts are printed; an action sheet or a date prompt stays open until the next
    /// "choose N", "date YYYY-MM-DD" or "cancel".
    /// </summary>
    public class ConsoleUserDialogs : IUserDialogs
    {
        private readonly TextWriter _output;
        /// <summary>
        /// Holds at most one sheet; a second ActionSheet call replaces the first without running
        /// either option.
        /// </summary>
        public ActionSheetConfig OpenSheet { get; private set; }
        public DatePromptConfig OpenDatePrompt { get; private set; }

        public ConsoleUserDialogs(TextWriter output)
        {
            _output = output;
        }

        public void Alert(string message, string title = null, string okText = null)
        {
            _output.WriteLine($"ALERT [{title}] {message}");
        }

        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        public void ActionSheet(ActionSheetConfig config)
        {
            OpenSheet = config;
            _output.WriteLine($"SHEET {config.Title}");
            // Options are printed from 1 so the numbers match Choose; 0 is printed only when the
            // sheet has a cancel entry.
            for (var i = 0; i < config.Options.Count; i++)
                _output.WriteLine($"  {i + 1} {config.Options[i].Text}{(config.Options[i].ItemIcon != null ? " (icon)" : "")}");
            if (config.Cancel != null)
                _output.WriteLine($"  0 {config.Cancel.Text}");
        }

        public void DatePrompt(DatePromptConfig config)
        {
            OpenDatePrompt = config;
            _output.WriteLine($"DATE {config.Title} ({config.MinimumDate:yyyy-MM-dd} .. {config.MaximumDate:yyyy-MM-dd})");
        }

        public void ShowLoading()
        {
            _output.WriteLine("LOADING shown");
        }

        public void HideLoading()
        {
            _output.WriteLine("LOADING hidden");
        }

        /// <summary>
        /// Runs the chosen option of the open sheet; 0 is its cancel entry.
        /// </summary>
        public void Choose(int number)
        {
            var sheet = OpenSheet;
            // No open sheet gives null, 0 gives the cancel entry, 1..Count gives Options[number -
            // 1], and a larger number gives null. Any null throws and leaves the sheet open, so
            // with two options, choosing 3 keeps the sheet waiting.
            var option = sheet == null ? null : number == 0 ? sheet.Cancel : number <= sheet.Options.Count ? sheet.Options[number - 1] : null;
            if (option == null)
                throw new InvalidOperationException("no such option open");
            // The sheet is cleared before the action runs, so an action that opens a new sheet
            // keeps it open instead of having it wiped afterwards.
            OpenSheet = null;
            option.Action?.Invoke();
        }

        public void AnswerDate(DateTime date)
        {
            var prompt = OpenDatePrompt ?? throw new InvalidOperationException("no date prompt open");
            // Cleared before the callback for the same reason; the result is always marked as
            // accepted with the given date.
            OpenDatePrompt = null;
            prompt.OnAction?.Invoke(new DatePromptResult(true, date));
        }

        /// <summary>
        /// Closes the open date prompt unanswered, or the open sheet through its cancel entry.
        /// </summary>
        public void Cancel()
        {
            // An open date prompt takes precedence and is closed without calling its OnAction;
            // otherwise Choose(0) runs the sheet's cancel entry, and it throws when there is no
            // sheet or no cancel entry.
            if (OpenDatePrompt != null)
                OpenDatePrompt = null;
            else
                Choose(0);
        }
    }

    /// <summary>
    /// The device's position: the last fix given with "gps"; a request made before any fix
    /// waits for the next one.
    /// </summary>
    public class ConsoleGeolocator : IGeolocator
    {
        /// <summary>
        /// Null until the first SetFix; afterwards every request returns the latest fix at once.
        /// </summary>
        private Position _fix;
        private TaskCompletionSource<Position> _waiting;

        /// <summary>
        /// True only between a request made with no fix and the next SetFix.
        /// </summary>
        public bool Waiting => _waiting != null;

        public Task<Position> GetPositionAsync()
        {
            if (_fix != null)
                return Task.FromResult(_fix);
            // Repeated requests before the first fix share one TaskCompletionSource, so all of
            // them complete with that same fix.
            _waiting = _waiting ?? new TaskCompletionSource<Position>();
            return _waiting.Task;
        }

        public void SetFix(double latitude, double longitude, double altitude)
        {
            _fix = new Position { Latitude = latitude, Longitude = longitude, Altitude = altitude };
            // The waiting source is detached before it is completed, so it completes exactly once,
            // and later requests read _fix directly.
            var waiting = _waiting;
            _waiting = null;
            waiting?.SetResult(_fix);
        }
    }

    /// <summary>
    /// A permission is asked with a sheet (choose 1 allows, 2 denies) and remembered; after a
    /// denial the app is told to explain why it asks.
    /// </summary>
    public class ConsolePermissions : IPermissions
    {
        private readonly ConsoleUserDialogs _dialogs;
        private readonly Dictionary<Permission, PermissionStatus> _statuses = new Dictionary<Permission, PermissionStatus>();

        public ConsolePermissions(ConsoleUserDialogs dialogs)
        {
            _dialogs = dialogs;
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            // A permission that was never asked reports Unknown.
            return Task.FromResult(_statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            // True only after a recorded denial; a granted or never-asked permission gives false.
            return Task.FromResult(_statuses.TryGetValue(permission, out var status) && status == PermissionStatus.Denied);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var answer = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
            // Stores the same status for every requested permission and completes with a map of
            // each to it; asking for two permissions and choosing 2 records Denied for both.
            void Answer(PermissionStatus status)
            {
                foreach (var permission in permissions)
                    _statuses[permission] = status;
                answer.SetResult(permissions.ToDictionary(permission => permission, permission => status));
            }
            // Allow and Deny become options 1 and 2 in the order they are added, and the returned
            // task stays pending until one of them is chosen.
            _dialogs.ActionSheet(new ActionSheetConfig()
                .Add("Allow", () => Answer(PermissionStatus.Granted))
                .Add("Deny", () => Answer(PermissionStatus.Denied))
                .SetTitle($"Allow access to {string.Join(", ", permissions)}?"));
            return answer.Task;
        }
    }

    /// <summary>
    /// Loads images shipped beside the program (note.png, a blank placeholder).
    /// </summary>
    public class FileBitmapLoader : IBitmapLoader
    {
        public Task<IBitmap> LoadFromResource(string source, float? desiredWidth = null, float? desiredHeight = null)
        {
            // The source name is resolved against the program's base directory and the file is
            // read whole on every call; the desired width and height are ignored.
            return Task.FromResult<IBitmap>(new FileBitmap(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, source))));
        }
    }

    public class FileBitmap : IBitmap
    {
        public FileBitmap(byte[] data)
        {
            Data = data;
        }

        /// <summary>
        /// Holds the file's raw bytes exactly as read.
        /// </summary>
        public byte[] Data { get; }
    }
}
