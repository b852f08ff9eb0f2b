/*
 * Callback that receives one position fix as latitude, longitude and altitude.
 */
namespace DrateRix.Activities.Interface
{
    public interface ILocationCoordinates
    {
        void GetLocationCoordinates(double latitude, double longitude, double altitude);
    }
}
