/*
 * Drives the app through scripted user steps, one step per string, and checks the screen and the
 * saved data of CPT test configurations, their runs and their readings. The helpers build step
 * lists that later tests join: Form fills and submits the general config form, Start and
 * FromCalendar reach that form from the test menu or from a calendar day, and Reading adds one
 * reading. Play runs the steps; when the last step is "show" it returns the screen as text, which
 * the tests search with Contains or a regex.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Views;
using Android.Widget;
using Ixneno.Common;
using Xunit;

namespace DrateRix.Tests
{
    public class CptTests : DeviceTest
    {
        /// <summary>
        /// The extra steps in more run after the brand is picked and before the calibration date
        /// and GPS step, so callers can set lengths or units before the form is submitted.
        /// </summary>
        private static string[] Form(string name, params string[] more) =>
            new[] { "type operatoreHint_act Mario", "type nomeaziendaofficeHint_act Geo Srl", "type nomeprovaHint_ac " + name, "tap marca_act", "pick marca_act 0" }
                .Concat(more).Concat(new[] { "tap taraturaHint_act", "date 2025-03-04", "gps 45.5 9.2 120", "tap calendar_next_ibtn" }).ToArray();

        private static string[] Start(string name, params string[] more) =>
            new[] { "tap loginButtonLog", "menu action_new_test", "pick bottom_sheet_test_listview 0" }.Concat(Form(name, more)).ToArray();

        /// <summary>
        /// Selecting the day before the add action lets the new configuration take that day as its
        /// date.
        /// </summary>
        private static string[] FromCalendar(DateTime day, string name) =>
            new[] { "tap loginButtonLog", "tap nav_calendar", "date " + day.ToString("yyyy-MM-dd"), "menu action_add_test", "pick bottom_sheet_test_listview 0" }.Concat(Form(name)).ToArray();

        /// <summary>
        /// The three values follow each other; for example, Reading(20) types 20, 21 and 22 and
        /// then adds the row.
        /// </summary>
        private static string[] Reading(int rp) =>
            new[] { "type et_rp " + rp, "type et_rppi " + (rp + 1), "type et_rt " + (rp + 2), "tap add_to_list_view" };

        /// <summary>
        /// Single throws unless exactly one configuration has the name, so each test uses its own
        /// trial name.
        /// </summary>
        private static IConfiguration Config(string name) => MainActivity.DaUtil.GetGetAllTrailsConfiguration().Single(c => c.TrialName == name);

        private string Top => Device.Top.GetType().Name;

        private string Text(string id) => ((TextView)Device.FindView(id)).Text;

        [Fact]
        public void NewFromCalendarKeepsTheDayPresetUnitsCalibrationAndGpsAndReturnsToTheCalendar()
        {
            var day = DateTime.Today.AddDays(41);
            // Take(5) stops before Form, so the unit spinner steps can be passed into a new Form
            // call.
            Play(FromCalendar(day, "Calendario").Take(5).Concat(Form("Calendario", "tap lunghezzaunit_sp", "pick lunghezzaunit_sp 3")).ToArray());

            Assert.Equal("MainActivity", Top);
            Assert.NotNull(Device.FindView("calendar_view"));
            var c = Config("Calendario");
            Assert.Equal((day, new DateTime(2025, 3, 4), "CPT"), (c.Date, c.CalibrationDate, c.TrialType));
            // These are the presets the form held after the first brand was picked, since the
            // script types none of them.
            Assert.Equal(new[] { 100, 120, 10, 150, 1, 0.2, 36, 6.5, 1.5, 8 },
                new[] { c.MaxThrust, c.Extraction, c.TipArea, c.SideArea, c.Lenght, c.Intervall, c.Diameter, c.ExternalMass, c.InternalMass, c.Mass });
            Assert.Equal(("CM", "CM", 45.5, 9.2, 120.0), (c.LenghtUnit, c.IntervallUnit, c.Latitude, c.Longitude, c.Altitude));
        }

        [Theory]
        [InlineData("nav_tests", "action_new_test")]
        [InlineData("nav_calendar", "action_add_test")]
        public void EmptyMandatoryFieldsAreFlaggedAndNothingIsSaved(string page, string action)
        {
            int before = MainActivity.DaUtil.GetGetAllTrailsConfiguration().Count;
            // Only the trial name is typed, so the seven checked fields below are still empty when
            // next is tapped.
            Play("tap loginButtonLog", "tap " + page, "menu " + action, "pick bottom_sheet_test_listview 0", "type nomeprovaHint_ac Vuota", "tap calendar_next_ibtn");

            Assert.Equal("CptGeneralConfigActivity", Top);
            Assert.Equal(before, MainActivity.DaUtil.GetGetAllTrailsConfiguration().Count);
            Assert.All(new[] { "operatoreHint_act", "nomeaziendaofficeHint_act", "marca_act", "taraturaHint_act", "lunghezzaHint_act", "intervalloHint_act", "diametro_act" },
                id => Assert.NotNull(((TextView)Device.FindView(id)).Error));
            Assert.Null(((TextView)Device.FindView("nomeprovaHint_ac")).Error);
        }

        [Theory]
        [InlineData(0, "CptTestActivity")]
        [InlineData(40, "MainActivity")]
        public void ReopenedOpenConfigurationGoesOnTodayOrSavesAndReturns(int days, string screen)
        {
            var day = DateTime.Today.AddDays(days);
            string name = "Riaperta" + days;
            // Picking the day again after saving brings the calendar back to that day's event
            // list.
            Play(FromCalendar(day, name).Append("date " + day.ToString("yyyy-MM-dd")).ToArray());
            // A newer configuration, so that the reopened one is not the last saved.
            MainActivity.DaUtil.SaveConfiguration(new Tellaza.Data.Models.Configuration { TrialName = name + "Dopo", Date = day.AddYears(-30) });
            // The regex takes the row index in brackets from the line ending in the trial name;
            // "show" lists each row as "[n] ... | name".
            var row = Regex.Match(Play("show"), @"\[(\d+)\] .*\| " + name + @"\r?$", RegexOptions.Multiline).Groups[1].Value;
            Play("pick calendar_events_list " + row, "type meteoHint_act Sole", "tap calendar_next_ibtn");

            Assert.Equal(screen, Top);
            var c = Config(name);
            Assert.Equal(("Sole", new DateTime(2025, 3, 4)), (c.Weather, c.CalibrationDate));
            // Today's run is created under the reopened configuration, with its interval as depth.
            Assert.Equal(days == 0 ? 1 : 0, MainActivity.DaUtil.GetCPTByConfigurationId(c.Id).Count);
            if (days == 0)
                Assert.Equal("0.2", Text("et_m"));
        }

        [Fact]
        public void RecordingStoresReadingsAndNoteOnTheRunThenOffersANewRunAndClosesTheSeries()
        {
            // Only two of the three values are typed, so the add button must still be disabled.
            Play(Start("Registra", "type lunghezzaHint_act 0.4").Concat(new[] { "type et_rp 10", "type et_rppi 11" }).ToArray());
            Assert.Equal("CptTestActivity", Top);
            Assert.False(Device.FindView("add_to_list_view").Enabled);

            var screen = Play(new[] { "type et_rt 12", "tap add_to_list_view" }.Concat(Reading(20)).ToArray());
            // Newest reading first: depth starts at the interval, 0.2, and grows by it with each
            // reading, 0.2 then 0.4, so the next depth shown is 0.6.
            Assert.Contains("[0] 0.4 | 20 | 21 | 22\n    [1] 0.2 | 10 | 11 | 12", screen.Replace("\r", ""));
            Assert.Equal("0.6", Text("et_m"));
            var list = (ListView)Device.FindView("lv_cpt");
            // Only the top row of the list shows its line view.
            Assert.Equal(new[] { ViewStates.Visible, ViewStates.Invisible },
                new[] { 0, 1 }.Select(i => list.Adapter.GetView(i, null, list).FindViewById<View>(Resource.Id.line).Visibility));

            // The note dialog's position is stored on the current run, not on the configuration.
            Play("menu action_note", "type txtLat 44.1", "type txtLong 11.3", "tap positiveButton");
            var c = Config("Registra");
            var run = Assert.Single(MainActivity.DaUtil.GetCPTByConfigurationId(c.Id));
            Assert.Equal((44.1, 11.3), (run.Latitude, run.Longitude));
            Assert.Equal(new[] { (0.2, 10, 11, 12), (0.4, 20, 21, 22) },
                MainActivity.DaUtil.getAllCPTElement(run.Id).Select(e => (e.Lenght, e.Rp, e.RpRi, e.Rt)).OrderBy(e => e.Lenght));

            // After finish_test, bhscLL1 starts a second run: the header counts 2 of 2, the depth
            // goes back to the interval and the list is emptied.
            Play("tap finish_test", "tap bhscLL1");
            Assert.Equal(("2/2", "0.2"), (Text("header_number_value"), Text("et_m")));
            Assert.Null(list.Adapter);
            Assert.Equal(2, MainActivity.DaUtil.GetCPTByConfigurationId(c.Id).Count);

            // bhscLL2 instead ends the series, marks the configuration closed and goes back to the
            // explore list.
            Play("tap finish_test", "tap bhscLL2");
            Assert.Equal("MainActivity", Top);
            Assert.NotNull(Device.FindView("explore_list"));
            Assert.True(Config("Registra").Close);
        }

        [Theory]
        [InlineData("bhscLL1", "")]
        [InlineData("bhscLL2", "jpeg")]
        public void CameraAndGalleryGiveAPictureFile(string choice, string content)
        {
            var pictures = Path.Combine(Home, "Documents", "Pictures");
            // Files already there are noted, so that only the file made by this test is checked.
            var before = Directory.Exists(pictures) ? Directory.GetFiles(pictures) : new string[0];
            var source = Path.Combine(Home, "foto.jpg");
            File.WriteAllText(source, "jpeg");

            Play(Start("Foto" + choice).Concat(new[] { "tap take_picture", "tap " + choice, "result ok " + source }).ToArray());

            // The camera choice leaves an empty file; the gallery choice copies the content of the
            // picked file and leaves the source unchanged.
            Assert.Equal(content, File.ReadAllText(Assert.Single(Directory.GetFiles(pictures).Except(before))));
            Assert.Equal("jpeg", File.ReadAllText(source));
        }

        [Fact]
        public void ClosedConfigurationOpensTheViewerRunByRun()
        {
            // Two runs are recorded, the first with readings 1, 2, 3 and its own position, the
            // second with 7, 8, 9 and none; the series is then closed and reopened by search,
            // which opens the viewer.
            Play(Start("VistaChiusa").Concat(Reading(1))
                .Concat(new[] { "menu action_note", "type txtLat 44.1", "type txtLong 11.3", "tap positiveButton", "tap finish_test", "tap bhscLL1" })
                .Concat(Reading(7)).Concat(new[] { "tap finish_test", "tap bhscLL2", "type search_et VistaChiusa", "pick explore_list 0", "tap calendar_next_ibtn" }).ToArray());
            Assert.Equal("CptTestViewActivity", Top);

            var first = Play("show");
            // On the first run the previous button is hidden; on the last run the next button is
            // hidden.
            Assert.Contains("previous_list_test_btn ImageButton [invisible]", first);
            Assert.Contains("header_number_value TextView text=\"1/2\"", first);
            Assert.Contains("LAT: 44.1   LONG: 11.3", first);
            Assert.Contains("[0] 0.2 | 1 | 2 | 3", first);

            // The second run has no position of its own, so the configuration's is shown.
            var second = Play("tap next_list_test_btn");
            Assert.Contains("next_list_test_btn ImageButton [invisible]", second);
            Assert.Contains("header_number_value TextView text=\"2/2\"", second);
            // These are the values of the form's gps step.
            Assert.Contains("LAT: 45.5   LONG: 9.2", second);
            Assert.Contains("[0] 0.2 | 7 | 8 | 9", second);
            // Readings are shown run by run, so the first run's row must not remain.
            Assert.DoesNotContain("| 1 | 2 | 3", second);
        }
    }
}
