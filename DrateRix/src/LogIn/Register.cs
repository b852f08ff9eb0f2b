/*
 * Shows the registration screen in portrait, using the layout's toolbar as its action bar with an
 * up arrow that closes the screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;

namespace DrateRix.Activities.LogIn
{
    [Activity(Label = "Register",
     ScreenOrientation = ScreenOrientation.Portrait,
     Theme = "@style/AppTheme")]

    public class Register : AppCompatActivity
    {
        private Toolbar _toolbar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if ((int)Build.VERSION.SdkInt >= 21)
            {
                Window.AddFlags(Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);
            }

            SetContentView(Resource.Layout.Register_Layout);

            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar_layout_popup);
            SetSupportActionBar(_toolbar);

            // Shows the up arrow and makes it clickable; a tap on it arrives in
            // OnOptionsItemSelected as the Home item.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            // Home is the up arrow; finishing returns to the activity that opened this one, and
            // any other item goes to the base handler.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
