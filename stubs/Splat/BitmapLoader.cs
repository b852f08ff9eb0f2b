// Stand-in for Splat's bitmap loading (BitmapLoader, IBitmapLoader, IBitmap), which the served Splat lacks.
using System.Threading.Tasks;

namespace Splat
{
    /// <summary>
    /// A loaded image; callers only hand it on as an action-sheet icon.
    /// </summary>
    public interface IBitmap
    {
    }

    /// <summary>
    /// Loads an image bundled with the app; called with the name alone or with a wished size.
    /// </summary>
    public interface IBitmapLoader
    {
        Task<IBitmap> LoadFromResource(string source, float? desiredWidth = null, float? desiredHeight = null);
    }

    /// <summary>
    /// The platform's loader, set by the host at start.
    /// </summary>
    public static class BitmapLoader
    {
        public static IBitmapLoader Current { get; set; }
    }
}
