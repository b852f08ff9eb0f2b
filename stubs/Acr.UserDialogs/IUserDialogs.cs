// Stand-in for Acr.UserDialogs (IUserDialogs and its configs): only the members the view models call.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Splat;

namespace Acr.UserDialogs
{
    /// <summary>
    /// The platform's dialogs; the host registers its own implementation.
    /// </summary>
    public interface IUserDialogs
    {
        /// <summary>
        /// In this stub Alert, ActionSheet and DatePrompt return nothing; in Acr.UserDialogs they
        /// return an IDisposable that closes the dialog.
        /// </summary>
        void Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null);
        void ActionSheet(ActionSheetConfig config);
        void DatePrompt(DatePromptConfig config);
        void ShowLoading();
        void HideLoading();
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action, IBitmap icon)
        {
            Text = text;
            Action = action;
            ItemIcon = icon;
        }

        public string Text { get; }
        public Action Action { get; }
        public IBitmap ItemIcon { get; }
    }

    /// <summary>
    /// A sheet of choices; each method returns the config itself so calls can be chained.
    /// </summary>
    public class ActionSheetConfig
    {
        public string Title { get; private set; }
        public ActionSheetOption Cancel { get; private set; }
        public IList<ActionSheetOption> Options { get; } = new List<ActionSheetOption>();

        public ActionSheetConfig Add(string text, Action action = null, IBitmap icon = null)
        {
            Options.Add(new ActionSheetOption(text, action, icon));
            return this;
        }

        public ActionSheetConfig SetCancel(string text = null, Action action = null, IBitmap icon = null)
        {
            Cancel = new ActionSheetOption(text ?? "Cancel", action, icon);
            return this;
        }

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }
    }

    public class DatePromptConfig
    {
        /// <summary>
        /// Here the texts start null and IsCancellable starts false, whereas Acr.UserDialogs fills
        /// in default OK and Cancel texts and makes the prompt cancellable.
        /// </summary>
        public string Title { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
        public bool IsCancellable { get; set; }
        public DateTime? MinimumDate { get; set; }
        public DateTime? MaximumDate { get; set; }
        public Action<DatePromptResult> OnAction { get; set; }
    }

    public class DatePromptResult
    {
        public DatePromptResult(bool ok, DateTime selectedDate)
        {
            Ok = ok;
            SelectedDate = selectedDate;
        }

        public bool Ok { get; }
        public DateTime SelectedDate { get; }
    }
}
