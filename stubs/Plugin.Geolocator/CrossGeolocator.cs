// Stand-in for Plugin.Geolocator (CrossGeolocator, IGeolocator, Position): only what the view models call.
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
    }

    /// <summary>
    /// Gives the device's current position.
    /// </summary>
    public interface IGeolocator
    {
        Task<Position> GetPositionAsync();
    }
}

namespace Plugin.Geolocator
{
    /// <summary>
    /// The platform's geolocator, set by the host at start.
    /// </summary>
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; set; }
    }
}
