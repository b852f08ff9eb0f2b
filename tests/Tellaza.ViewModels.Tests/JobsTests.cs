/*
 * Drives the app's view models through AppTest's shell. Each test starts the app afresh with its
 * own HOME and database, while the user service runs once for the shared collection. Dialogs and
 * loading indicators appear in Output as text lines such as "ALERT [title] message". Answers to
 * sheets, pickers and permission prompts are typed with Run, and the current page is read through
 * Page. SignInTests covers signing up and in, the privacy page and the catalogue; PlanningTests
 * covers choosing a trial kind, the calendar, the settings form and reading the position.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Tellaza.Example;
using Xunit;

namespace Tellaza.ViewModels.Tests
{
    public class SignInTests : AppTest
    {
        private async Task<string> SignUp()
        {
            var login = Vm.Login;
            login.Name = "Mario";
            login.SurName = "Rossi";
            // A new GUID address every time, because all tests sign up against the same running
            // service.
            login.Email = Guid.NewGuid().ToString("N") + "@example.it";
            login.Password = login.ConfirmPassword = "segreta";
            Assert.True(await login.SetUser());
            return login.Email;
        }

        [Fact]
        public async Task SignUpWithDifferentPasswordsAlertsAndPostsNothing()
        {
            var login = Vm.Login;
            login.Email = "anna@example.it";
            login.Password = "segreta";
            login.ConfirmPassword = "altra";
            // Mismatched passwords stop the sign-up, and the failed login that follows shows that
            // no user was posted.
            Assert.False(await login.SetUser());
            Assert.Contains("ALERT [Error] le password non sono uguali", Output.ToString());
            Vm.Main.Email = "anna@example.it";
            Vm.Main.Password = "segreta";
            await Vm.Main.LoginAsync();
            Assert.Contains("ALERT [Error] user name o password errata", Output.ToString());
        }

        [Fact]
        public async Task SignInSavesTheUserSoLoadNavigatesAtTheNextStart()
        {
            Vm.Main.Email = await SignUp();
            Vm.Main.Password = "segreta";
            await Vm.Main.LoginAsync();
            // A successful login leads to the privacy page.
            Assert.Equal(NameDefinitionViewController.PrivacyViewController, Page);
            // Start keeps the same HOME, so the restarted app reopens the same database. It begins
            // on the main page, and Load moves on because a user was saved.
            Start();
            Assert.Equal(NameDefinitionViewController.MainViewController, Page);
            Vm.Main.Load();
            Assert.Equal(NameDefinitionViewController.PrivacyViewController, Page);
        }

        [Theory]
        [InlineData("", "Inserire user name o password")]
        [InlineData("sbagliata", "user name o password errata")]
        public async Task SignInFailureAlertsAndNobodyIsSignedIn(string password, string alert)
        {
            Vm.Main.Email = await SignUp();
            Vm.Main.Password = password;
            await Vm.Main.LoginAsync();
            Assert.Contains($"ALERT [Error] {alert}", Output.ToString());
            // After a restart Load stays on the main page, so the failed sign-in saved no user.
            Start();
            Vm.Main.Load();
            Assert.Equal(NameDefinitionViewController.MainViewController, Page);
        }

        [Fact]
        public void RegistrationOpensTheSignUpPage()
        {
            Vm.Main.Registration();
            Assert.Equal(NameDefinitionViewController.LoginViewController, Page);
        }

        [Fact]
        public async Task PrivacyShowsLoadingAndMessageThenLeadsToTheTabBar()
        {
            Vm.Privacy.Loading();
            Vm.Privacy.HideLoading();
            await Vm.Privacy.ShowMessageAsync();
            Vm.Privacy.GoToTabBar();
            Assert.Equal(NameDefinitionViewController.TabBarViewController, Page);
            // Loading and HideLoading appear in Output as "LOADING shown" and "LOADING hidden".
            Assert.Contains("LOADING shown", Output.ToString());
            Assert.Contains("LOADING hidden", Output.ToString());
            Assert.Contains("ALERT [] se non accetti l'applicazione", Output.ToString());
        }

        [Fact]
        public void CatalogListsTheMachines()
        {
            var catalog = Vm.Catalog.GetCatalogsInformation();
            Assert.Equal(8, catalog.Count);
            // The photo link is the machine name followed by "/Image.png".
            Assert.Equal(("DPM 30", "DPM 30/Image.png"), (catalog[0].MachineName, catalog[0].PhotoLink));
        }
    }

    public class PlanningTests : AppTest
    {
        [Fact]
        public void TrialKindOpensItsSettingsWithANewConfiguration()
        {
            Assert.Equal(new[] { "CPT", "DP", "TRINCEA ESPLORATIVA" }, Vm.Trials.GetAllTrials().Select(t => t.Descrizione));
            // Plan saves configuration 1, so the next kind chosen gets ConfigurationID 2.
            Plan("CPT", DateTime.Today);
            Vm.Trials.NavigateTo("TRINCEA ESPLORATIVA", new DateTime(2030, 1, 2));
            var settings = Vm.Settings;
            Assert.Equal(NameDefinitionViewController.TrinceaSettingsViewController, Page);
            // For a new configuration, both the description and the name are the kind.
            Assert.Equal(("TRINCEA ESPLORATIVA", "TRINCEA ESPLORATIVA", new DateTime(2030, 1, 2), 2), (settings.TrialDescription, settings.TrialName, settings.Date, settings.ConfigurationID));
        }

        [Fact]
        public async Task CalendarListsOpenSeriesAndOffersEachKind()
        {
            Plan("CPT", DateTime.Today);
            await Vm.CPT.SaveCPT();
            // The sheet's second option closes the series, so configuration 1 no longer counts as
            // open.
            Run("choose 2");
            Plan("DP", new DateTime(2030, 1, 2));
            var calendar = Vm.Calendar;
            calendar.GetAllConfiguration();
            // Only configuration 2, planned for another day and still open, is listed.
            Assert.Equal(2, Assert.Single(calendar.Trials).Id);
            await calendar.AddActionAsync(new DateTime(2031, 3, 4));
            // Each kind on the sheet carries a FileBitmap icon. "choose 3" picks the third kind,
            // the trench, for the tapped date.
            Assert.All(Shell.Dialogs.OpenSheet.Options, option => Assert.IsType<FileBitmap>(option.ItemIcon));
            Run("choose 3");
            Assert.Equal((NameDefinitionViewController.TrinceaSettingsViewController, new DateTime(2031, 3, 4)), (Page, Vm.Settings.Date));
            // Opening a listed series goes to the settings page of its kind.
            calendar.NavigateTo(calendar.Trials[0]);
            Assert.Equal((NameDefinitionViewController.DPSettingsViewController, 2), (Page, Vm.Settings.ConfigurationID));
            calendar.DeleteConfiguration(calendar.Trials[0]);
            calendar.GetAllConfiguration();
            Assert.Empty(calendar.Trials);
            calendar.ShowAlert("domani");
            Assert.Contains("ALERT [] domani", Output.ToString());
        }

        [Fact]
        public void SettingsSaveStoresTheFormAndOpensTodaysTestPage()
        {
            Vm.Trials.NavigateTo("DP", DateTime.Today);
            (Vm.Settings.Intervall, Vm.Settings.Lenght, Vm.Settings.Altitude) = ("0.2", "1", "");
            // The date is today, so the DP test page opens; the empty altitude is stored as 0.
            Vm.Settings.Save();
            Assert.Equal(NameDefinitionViewController.DPViewController, Page);
            Assert.Equal((0.2, 1.0, 0.0), (Db.GetConfigurationById(1).Intervall, Db.GetConfigurationById(1).Lenght, Db.GetConfigurationById(1).Altitude));
            // False because the series has not been closed.
            Assert.False(Vm.Settings.GetStatus());
        }

        [Fact]
        public void SettingsSaveOfAnotherDayGoesBack()
        {
            // Going to the tab bar first gives the save a page to go back to when the date is not
            // today.
            Vm.Privacy.GoToTabBar();
            Plan("CPT", DateTime.Today.AddDays(1));
            Assert.Equal(NameDefinitionViewController.TabBarViewController, Page);
            // The configuration is still saved even though no test page opens.
            Assert.Single(Db.GetAllTrailsConfiguration());
        }

        [Fact]
        public async Task ClosedConfigurationOpensTheClosedPageAndIsNotOverwritten()
        {
            Plan("CPT", DateTime.Today);
            await Vm.CPT.SaveCPT();
            Run("choose 2");
            Vm.Maps.NavigateTo(Vm.Maps.GetAllTrails()[0]);
            Vm.Settings.Operator = "Luca";
            Vm.Settings.Save();
            // The series was closed by "choose 2", so saving reopens it on the closed page and the
            // new operator is not written.
            Assert.Equal(NameDefinitionViewController.ClosedViewController, Page);
            Assert.True(Vm.Settings.GetStatus());
            Assert.Null(Db.GetConfigurationById(1).Operator);
        }

        [Fact]
        public void DatePickerSetsTheCalibrationDate()
        {
            Vm.Trials.NavigateTo("CPT", DateTime.Today);
            Vm.Settings.GetDataPicker();
            Run("date 2024-05-02");
            // The date is read back in month/day/year form under the invariant culture that
            // AppTest sets: 2 May 2024 becomes "05/02/2024".
            Assert.Equal("05/02/2024", Vm.Settings.CalibrationDate);
        }

        [Fact]
        public async Task PositionIsFilledAfterThePermission()
        {
            // Not awaited yet, because the call waits for the permission answer and the fix typed
            // on the next line.
            var position = Vm.Settings.GetPositionAsync();
            Run("choose 1", "gps 45.4642 9.19 122.37");
            await position;
            // Latitude is rounded to two decimals (45.4642 becomes "45.46") and altitude to one
            // (122.37 becomes "122.4").
            Assert.Equal(("45.46", "9.19", "122.4"), (Vm.Settings.Latitude, Vm.Settings.Longitude, Vm.Settings.Altitude));
        }

        [Fact]
        public async Task DeniedPermissionAlertsAndKeepsTheTypedPosition()
        {
            Vm.Settings.SetLocation("1", "2", "3");
            var position = Vm.Settings.GetPositionAsync();
            // "choose 2" denies the permission; that raises an alert and leaves the typed values
            // in place.
            Run("choose 2");
            await position;
            Assert.Contains("ALERT [Location Denied] Anable your location", Output.ToString());
            Assert.Equal(("1", "2", "3"), (Vm.Settings.Latitude, Vm.Settings.Longitude, Vm.Settings.Altitude));
            Vm.Settings.ShowMessage();
            Assert.Contains("ALERT [] l'intervallo non è corretto", Output.ToString());
        }
    }
}
