/*
 * Shows the forgot-password screen, whose toolbar Up button closes the screen and returns to the
 * previous activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Ixneno.Common;

namespace DrateRix.Activities.LogIn
{
    [Activity(Label = "Forgot Password", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme")]
    public class ForgotPassword : AppCompatActivity
    {
        private Android.Support.V7.Widget.Toolbar _toolbar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // On API 21 and above the window is allowed to draw the system bar backgrounds, so the
            // theme can colour the status bar.
            if ((int) Build.VERSION.SdkInt >= 21)
            {
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            }

            SetContentView(Resource.Layout.ForgotPassword);
            _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar_main_activity);
            // The toolbar becomes the support action bar here, so the two calls below act on it
            // and show the Up arrow.
            SetSupportActionBar(_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The Up arrow reports the platform Home id. Finishing returns to whichever activity
            // opened this one, and returning true marks the tap as handled.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
