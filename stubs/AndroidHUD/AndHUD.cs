// Stands in for AndroidHUD (AndHUD, the progress overlay).
using System;
using Android.App;
using Android.Content;

namespace AndroidHUD
{
    public enum MaskType
    {
        None = 1,
        Clear,
        Black
    }

    /// <summary>A status overlay: a dialog with the status as its title, over the given screen.</summary>
    public class AndHUD
    {
        private readonly object _lock = new object();
        private Dialog _dialog;

        public static AndHUD Shared { get; } = new AndHUD();

        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null)
        {
            lock (_lock)
            {
                _dialog?.Dismiss();
                _dialog = new Dialog(context);
                _dialog.SetTitle(status);
                _dialog.Show();
            }
        }

        public void Dismiss(Context context = null)
        {
            lock (_lock)
            {
                _dialog?.Dismiss();
                _dialog = null;
            }
        }
    }
}
