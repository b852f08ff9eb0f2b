using Android.Locations;
using Android.OS;
using Android.Runtime;
using DrateRix.Activities.Interface;

namespace DrateRix.Activities.TestsList
{
	/// <summary>
	/// Passes every fix of the location manager on to the screen that asked for it.
	/// </summary>
	public class LocationListener : Java.Lang.Object, ILocationListener
	{
		private readonly ILocationCoordinates _receiver;

		public LocationListener(ILocationCoordinates receiver)
		{
			_receiver = receiver;
		}

		// Written in full: in this namespace Location is the app's own class.
		public void OnLocationChanged(Android.Locations.Location location)
		{
			_receiver.GetLocationCoordinates(location.Latitude, location.Longitude, location.Altitude);
		}

		public void OnProviderDisabled(string provider)
		{
		}

		public void OnProviderEnabled(string provider)
		{
		}

		public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
		{
		}
	}
}
