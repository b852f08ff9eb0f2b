/*
 * Shows the portrait login screen, applies one asset typeface to its button, both links and both
 * text fields, and routes each tap to a handler. The login button opens the main activity and
 * closes this screen. The forgotten-password and create-account links open their own activities on
 * top of it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using ListView = Android.Widget.ListView;
using Orientation = Android.Widget.Orientation;

namespace DrateRix.Activities.LogIn
{
    [Activity(
     ScreenOrientation = ScreenOrientation.Portrait,
     Theme = "@style/AppTheme")]

    public class LogIn : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The flag that lets the window draw its own system bar backgrounds exists from API
            // level 21, so older versions skip it.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            }

            SetContentView(Resource.Layout.LogIn_layout);

            // Loaded once from the app's assets and shared by all five views below.
            Typeface textFontLog = Typeface.CreateFromAsset(Assets, "BebasKai-Regular.otf");

            Button logInButton = FindViewById<Button>(Resource.Id.loginButtonLog);
            TextView createAccountText = FindViewById<TextView>(Resource.Id.createAccount);
            TextView forgetPassText = FindViewById<TextView>(Resource.Id.forgetPassword);
            EditText userName = FindViewById<EditText>(Resource.Id.userName);
            EditText password = FindViewById<EditText>(Resource.Id.passWord);

            logInButton.Typeface = textFontLog;
            createAccountText.Typeface = textFontLog;
            forgetPassText.Typeface = textFontLog;
            userName.Typeface = textFontLog;
            password.Typeface = textFontLog;

            logInButton.Click += (a, b) => { LogInButtonClick(); };
            forgetPassText.Click += (a, b) => { ForgetPasswordClick(); };
            createAccountText.Click += (a, b) => { SignUpClick(); };
        }

		public void LogInButtonClick()
        {
            // Finish removes this screen from the back stack, so pressing Back in the main
            // activity does not return to login.
            var intent = new Intent(this, typeof(DrateRix.MainActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }

        public void ForgetPasswordClick()
        {
            // This screen stays open underneath, so closing the opened screen comes back to login.
            StartActivity(new Intent(Application.Context, typeof(ForgotPassword)));
        }

        public void SignUpClick()
        {
            StartActivity(new Intent(Application.Context, typeof(Register)));
        }
    }
}
