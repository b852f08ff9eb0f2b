using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Util;
using DrateRix.Activities.Interface;

namespace DrateRix.Activities.TestsList
{
	/// <summary>
	/// Makes sure location is on for the configuration screens and hands them the last known fix.
	/// </summary>
	public class Location
	{
		/// <summary>
		/// The configuration screens check this code in OnActivityResult.
		/// </summary>
		private const int RequestCheckSettings = 991;

		/// <summary>
		/// With no enabled provider the location settings open; otherwise the last known fix, if
		/// any, goes to the receiver. The callers do not await it, so errors are only logged.
		/// </summary>
		public Task TurnOnLocation(Activity activity, ILocationCoordinates receiver)
		{
			try
			{
				var locationManager = activity.GetSystemService(Context.LocationService) as LocationManager;
				var provider = locationManager.GetBestProvider(new Criteria { Accuracy = Accuracy.Fine }, true);
				if (string.IsNullOrEmpty(provider))
				{
					activity.StartActivityForResult(new Intent(Android.Provider.Settings.ActionLocationSourceSettings), RequestCheckSettings);
				}
				else
				{
					var lastLocation = locationManager.GetLastKnownLocation(provider);
					if (lastLocation != null)
					{
						receiver.GetLocationCoordinates(lastLocation.Latitude, lastLocation.Longitude, lastLocation.Altitude);
					}
				}
			}
			catch (Exception e)
			{
				Log.Error("Location", e.Message);
			}
			return Task.CompletedTask;
		}
	}
}
