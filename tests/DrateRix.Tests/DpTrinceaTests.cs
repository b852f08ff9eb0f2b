/*
 * Drives the DP and trench flows through scripted gestures and checks both what the screens show
 * and what reached the database. A test logs in, opens the new-test sheet, fills the general form
 * and lands on the recording screen. Config finds the saved configuration by its random name,
 * which keeps tests apart in the shared database. On the finish sheet, bhscLL1 starts another run
 * in the same configuration and bhscLL2 closes it and returns to the main screen. The view screens
 * then page through the runs.
 */
using System;
using System.Linq;
using Android.Widget;
using Xunit;
using static DrateRix.MainActivity;

namespace DrateRix.Tests
{
    public class DpTrinceaTests : DeviceTest
    {
        /// <summary>
        /// Appends the first six hex digits of a GUID to the kind, giving for example "DP3f9a1c".
        /// </summary>
        private static string NewName(string kind) => kind + Guid.NewGuid().ToString("N").Substring(0, 6);

        private string Text(string id) => ((TextView)Device.FindView(id)).Text;
        private string Error(string id) => ((EditText)Device.FindView(id)).Error;
        /// <summary>
        /// The type name of the topmost activity, compared against activity class names.
        /// </summary>
        private string Top => Device.Top.GetType().Name;
        /// <summary>
        /// Single also asserts that exactly one configuration carries the name.
        /// </summary>
        private Ixneno.Common.IConfiguration Config(string name) => DaUtil.GetGetAllTrailsConfiguration().Single(c => c.TrialName == name);

        /// <summary>Row index of the test called name in the list on screen.</summary>
        private string Row(string list, string name)
        {
            // Takes the first printed line that contains "| name". For "[3] … | DP3f9a1c", the
            // closing bracket is at index 2, so Substring(1, 1) gives "3" and the gesture becomes
            // "pick list 3".
            var row = Play("show").Split('\n').First(l => l.Contains("| " + name)).Trim();
            return $"pick {list} {row.Substring(1, row.IndexOf(']') - 1)}";
        }

        /// <summary>Fills the DP form (first brand, its first model) and taps Next.</summary>
        private string FillDp(string name) => Play("type operatoreAutoCompleteTextView Mario", "type aziendAutoCompleteTextView Geo Srl",
            "type nomeProvaEditText " + name, "tap marcaAutoCompleteTextView", "pick marcaAutoCompleteTextView 0",
            "tap tipoNormaAutoCompleteTextView", "pick tipoNormaAutoCompleteTextView 0", "tap btnNext");

        /// <summary>
        /// A trench form needs only these three fields, as the trench configuration test shows.
        /// </summary>
        private string FillTrincea(string name) => Play("type operatoreAutoCompleteTextView Mario",
            "type aziendAutoCompleteTextView Geo Srl", "type nomeProvaEditText " + name, "tap btnNext");

        [Fact]
        public void DpConfigurationFlagsEmptyFieldsFillsTheModelAndOpensTheDpScreen()
        {
            // Next on an empty DP form stays on the form and flags the required fields instead of
            // moving on.
            Play("tap loginButtonLog", "menu action_new_test", "pick bottom_sheet_test_listview 1", "tap btnNext");
            Assert.Equal("GeneralConfigActivity", Top);
            Assert.All(new[] { "nomeProvaEditText", "marcaAutoCompleteTextView", "tipoNormaAutoCompleteTextView", "lunghezzaAstaEditText" },
                id => Assert.Equal("Campo obbligatorio", Error(id)));
            // Tip type is not required, so it carries no error.
            Assert.Null(Error("tipoPuntaEditText"));
            // Tapping the brand field prints its suggestions. Picking the first brand then fills
            // the model list.
            Assert.Contains("TG 63-200 STAT. DYN.", Play("tap marcaAutoCompleteTextView"));
            Assert.Contains("DPM-A (Ø20mm, 60°)", Play("pick marcaAutoCompleteTextView 0", "tap tipoNormaAutoCompleteTextView"));
            Play("pick tipoNormaAutoCompleteTextView 0");
            // Picking a model fills these seven fields from it, in this order.
            Assert.Equal(new[] { "10", "60", "1", "0.1", "20", "30", "20" }, new[] { "tipoPuntaEditText", "angoloEditText", "lunghezzaAstaEditText",
                "intervalloAstaEditText", "diametroAstaEditText", "massaMaglioEditText", "volataMaglioEditText" }.Select(Text));

            var name = NewName("DP");
            FillDp(name);
            Assert.Equal("DpTestActivity", Top);
            // Recording starts at the first interval depth, on run 1 of 1.
            Assert.Equal("0.1", Text("et_m"));
            Assert.Equal("1/1", Text("header_number_value"));
            var config = Config(name);
            // The saved tip area and rod length match what the model filled in.
            Assert.Equal(("DP", false, 10.0, 1.0), (config.TrialType, config.Close, config.TipArea, config.Lenght));
        }

        /// <summary>
        /// The second case passes because 1 / 0.2 = 5 whole intervals. The first is flagged because
        /// 1 / 0.3 is not whole. The third is flagged even though zero is a whole multiple.
        /// </summary>
        [Theory]
        [InlineData("1", "0.3", true)]
        [InlineData("1", "0.2", false)]
        [InlineData("0", "0.2", true)]
        public void RodLengthMustBeAWholeMultipleOfTheInterval(string length, string interval, bool flagged)
        {
            Play("tap loginButtonLog", "menu action_new_test", "pick bottom_sheet_test_listview 1",
                "type lunghezzaAstaEditText " + length, "type intervalloAstaEditText " + interval);
            Assert.Equal(flagged, Error("intervalloAstaEditText") != null);
        }

        /// <summary>
        /// A test planned for today opens the recording screen after editing, while one planned
        /// three days ahead returns to the main screen.
        /// </summary>
        [Theory]
        [InlineData(0, "DpTestActivity")]
        [InlineData(3, "MainActivity")]
        public void DpFromTheCalendarSavesThenOpensTheScreenOnlyOnItsDay(int daysAhead, string opened)
        {
            var name = NewName("DPcal");
            // The date gesture takes the yyyy-MM-dd form.
            var day = DateTime.Today.AddDays(daysAhead).ToString("yyyy-MM-dd");
            Play("tap loginButtonLog", "tap nav_calendar", "date " + day, "menu action_add_test", "pick bottom_sheet_test_listview 1",
                "tap etDataTaratura", "date 2025-03-04");
            // Saving from the calendar goes back to the main screen with the calendar tab checked,
            // not to recording.
            Assert.Contains("title=\"Calendario\" [checked]", FillDp(name));
            Assert.Equal("MainActivity", Top);
            Assert.Equal(DateTime.Today.AddDays(daysAhead), Config(name).Date.Date);

            Play("date " + day);
            Play(Row("calendar_events_list", name));
            // The calibration date picked earlier comes back in dd/MM/yyyy form.
            Assert.Equal("04/03/2025", Text("etDataTaratura"));
            Play("type noteEditText edited", "tap btnNext");
            Assert.Equal(opened, Top);
            Assert.Equal(("edited", new DateTime(2025, 3, 4)), (Config(name).Note, Config(name).CalibrationDate));
            // Editing and opening from the calendar does not close the configuration.
            Assert.False(Config(name).Close);
        }

        [Fact]
        public void TrenchConfigurationHidesRodSectionsAndNeedsOnlyThreeFields()
        {
            // Without a rod or machine, the printed layout shows the legend with no state tag and
            // these four sections as gone.
            var shown = Play("tap loginButtonLog", "menu action_new_test", "pick bottom_sheet_test_listview 2", "tap btnNext");
            Assert.Contains("legendLayout LinearLayout\n", shown);
            Assert.All(new[] { "linearLayoutMacchina", "linearLayoutTipo", "linearLayoutAsta", "linearLayout22" },
                id => Assert.Contains(id + " LinearLayout [gone]", shown));
            Assert.All(new[] { "operatoreAutoCompleteTextView", "aziendAutoCompleteTextView", "nomeProvaEditText" },
                id => Assert.Equal("Campo obbligatorio", Error(id)));

            var name = NewName("TR");
            FillTrincea(name);
            Assert.Equal("TrinceaTestActivity", Top);
            // A trench is saved with rod length 0.
            Assert.Equal(("TRINCEA ESPLORATIVA", 0.0), (Config(name).TrialType, Config(name).Lenght));
        }

        [Fact]
        public void DpRecordingStoresReadingsAndNoteAndFinishes()
        {
            var name = NewName("DP");
            Play("tap loginButtonLog", "menu action_new_test", "pick bottom_sheet_test_listview 1");
            FillDp(name);
            // Leaving the screen for the camera and coming back keeps the position coming.
            var listed = Play("tap take_picture", "tap bhscLL1", "result cancel", "gps 45.5 9.2 120", "type et_colpi 5", "tap add_to_list_view", "type et_colpi 7", "tap add_to_list_view");
            // The list shows the newest reading first, while the database returns them in
            // ascending depth, as checked further down.
            Assert.Contains("[0] 0.2 | 7", listed);
            Assert.Contains("[1] 0.1 | 5", listed);
            // Depth advances by the interval after each reading: 0.1, 0.2, then 0.3 for the next
            // one.
            Assert.Equal("0.3", Text("et_m"));
            Play("menu action_note");
            // The note dialog is prefilled from the GPS fix. Its positive button stores the
            // position on the DP row.
            Assert.Equal("45.5", Text("txtLat"));
            Play("tap positiveButton");

            var config = Config(name);
            var dp = DaUtil.GetDPByConfigurationId(config.Id).Single();
            Assert.Equal((45.5, 9.2), (dp.Latitude, dp.Longitude));
            Assert.Equal(new[] { (0.1, 5), (0.2, 7) }, DaUtil.getAllDPElement(dp.Id).Select(e => (e.Lenght, e.Number)));

            // The second run restarts at depth 0.1 with an empty list and header 2/2, and adds a
            // second DP row.
            Play("tap finish_test", "tap bhscLL1");
            Assert.Equal(("2/2", "0.1"), (Text("header_number_value"), Text("et_m")));
            Assert.DoesNotContain("[0]", Play("show"));
            // Closing returns to the main screen with the tests tab checked and sets Close.
            Assert.Contains("title=\"Prove\" [checked]", Play("tap finish_test", "tap bhscLL2"));
            Assert.Equal("MainActivity", Top);
            Assert.True(Config(name).Close);
            Assert.Equal(2, DaUtil.GetDPByConfigurationId(config.Id).Count);
        }

        [Fact]
        public void TrenchRecordingNeedsDepthAndBothReadingsAndStoresTheFullSoilClass()
        {
            var name = NewName("TR");
            Play("tap loginButtonLog", "menu action_new_test", "pick bottom_sheet_test_listview 2");
            FillTrincea(name);
            Play("type et_m 0.5", "type et_vane_shear 12.5");
            // Depth and vane shear alone leave the add button disabled; the pocket reading is
            // still missing.
            Assert.False(Device.FindView("add_to_list_view").Enabled);
            // Typing "O" and picking the second suggestion stores the full class text, not the
            // typed letter.
            Play("type et_pocket 80", "type et_stratum O", "pick et_stratum 1", "type et_sample indisturbato", "type et_note asciutto");
            Assert.Contains("[0] 0.5 | 12.5 | 80 | OL - Organic silt | indisturbato | asciutto", Play("tap add_to_list_view"));

            var trincea = DaUtil.GetTrinceaByConfigurationId(Config(name).Id).Single();
            var element = DaUtil.GetAllTrinceaElement(trincea.Id).Single();
            // The pocket reading is stored in Pression and the sample text in SampeComment.
            Assert.Equal((0.5, 12.5, 80.0, "OL - Organic silt", "indisturbato", "asciutto"),
                (element.Lenght, element.VaneShear, element.Pression, element.Stratum, element.SampeComment, element.Note));
            Play("tap finish_test", "tap bhscLL2");
            Assert.True(Config(name).Close);
        }

        [Fact]
        public void DpViewShowsEachRunOfAClosedConfigurationPageByPage()
        {
            var name = NewName("DP");
            Play("tap loginButtonLog", "menu action_new_test", "pick bottom_sheet_test_listview 1");
            FillDp(name);
            // The first run gets two readings and a position from the note; the second run gets
            // one reading; then the configuration is closed.
            Play("type et_colpi 5", "tap add_to_list_view", "type et_colpi 7", "tap add_to_list_view", "gps 46.1 9.3 0", "menu action_note", "tap positiveButton",
                "tap finish_test", "tap bhscLL1", "type et_colpi 9", "tap add_to_list_view", "tap finish_test", "tap bhscLL2");
            Play(Row("explore_list", name));
            // The configuration form still shows latitude 0, because the fix was stored only on
            // the run through the note dialog.
            Assert.Equal("0", Text("latitudeEditText"));
            Play("tap btnNext");
            Assert.Equal("DpTestViewActivity", Top);
            var first = Play("show");
            Assert.Contains("text=\"1/2\"", first);
            Assert.Contains("LAT: 46.1   LONG: 9.3", first);
            Assert.Contains("[0] 0.1 | 5\n    [1] 0.2 | 7", first);
            // The previous button is invisible on the first page and the next button on the last.
            Assert.Contains("previous_list_test_btn ImageButton [invisible]", first);
            var second = Play("tap next_list_test_btn");
            Assert.Contains("text=\"2/2\"", second);
            Assert.Contains("[0] 0.1 | 9\n", second);
            Assert.Contains("next_list_test_btn ImageButton [invisible]", second);
        }

        [Fact]
        public void TrenchViewPagesWithoutRodLengthAndFallsBackToTheConfigurationPosition()
        {
            var name = NewName("TR");
            // The fix comes before the form, so the configuration itself gets 45.5, 9.2.
            Play("tap loginButtonLog", "menu action_new_test", "pick bottom_sheet_test_listview 2", "gps 45.5 9.2 120");
            FillTrincea(name);
            // The deeper reading is entered first, and the view still lists readings in ascending
            // depth.
            Play("type et_m 1.2", "type et_vane_shear 20", "type et_pocket 30", "tap add_to_list_view", "type et_m 0.5", "type et_vane_shear 10",
                "type et_pocket 40", "tap add_to_list_view", "gps 46.1 9.3 0", "menu action_note", "tap positiveButton",
                "tap finish_test", "tap bhscLL1", "tap finish_test", "tap bhscLL2");
            var first = Play(Row("explore_list", name), "tap btnNext");
            Assert.Equal("TrinceaTestViewActivity", Top);
            Assert.Contains("text=\"1/2\"", first);
            Assert.Contains("LAT: 46.1   LONG: 9.3", first);
            Assert.Contains("[0] 0.5 | 10 | 40\n    [1] 1.2 | 20 | 30\n", first);
            var second = Play("tap next_list_test_btn");
            // The second run has no readings and no note, so its page falls back to the
            // configuration's position.
            Assert.Contains("LAT: 45.5   LONG: 9.2", second);
            Assert.DoesNotContain("[0]", second);
            Assert.Contains("text=\"1/2\"", Play("tap previous_list_test_btn"));
        }
    }
}
