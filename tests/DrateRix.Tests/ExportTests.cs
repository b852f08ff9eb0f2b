using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DrateRix.Tests
{
    /// <summary>The share button of the closed views writes the configuration's CSV and offers it as an attachment.</summary>
    public class ExportTests : DeviceTest
    {
        [Fact]
        public void SharingAClosedCptAttachesItsCsv()
        {
            // The CPT form uses its own field ids, and calendar_next_ibtn moves it on to
            // recording.
            Play("tap loginButtonLog", "menu action_new_test", "pick bottom_sheet_test_listview 0", "type operatoreHint_act Mario",
                "type nomeaziendaofficeHint_act Geo Srl", "type nomeprovaHint_ac ExportCpt", "tap marca_act", "pick marca_act 1",
                "tap taraturaHint_act", "date 2025-03-04", "gps 45.5 9.2 120", "tap calendar_next_ibtn",
                "type et_rp 10", "type et_rppi 12", "type et_rt 14", "tap add_to_list_view",
                "menu action_note", "type txtLat 45.51", "type txtLong 9.21", "tap positiveButton");
            var lines = Share("ExportCpt", "calendar_next_ibtn", "CptTestViewActivity");
            // The header takes the note's 45.51, 9.21, not the earlier GPS fix.
            Assert.EndsWith(",CPT, 1 / 1,Lat: 45.51,Lon: 9.21", lines[0]);
            Assert.Equal(new[] { "Operator,Mario,Depth,Rp,Rp+Rl,Rt", "Assistant ,,0.2, 10, 12, 14", "Company,Geo Srl," }, lines.Skip(1).Take(3));
            // Twenty-five lines in all for one CPT with a single reading.
            Assert.Equal(25, lines.Length);
        }

        [Fact]
        public void SharingAClosedDpAttachesItsCsv()
        {
            NewDp("ExportDp");
            Play("type et_colpi 5", "tap add_to_list_view", "type et_colpi 7", "tap add_to_list_view",
                "menu action_note", "type txtLat 45.1", "type txtLong 9.3", "tap positiveButton");
            var lines = Share("ExportDp", "btnNext", "DpTestViewActivity");
            Assert.EndsWith(", DPM-A, 1 / 1,Lat: 45.1,Lon: 9.3", lines[0]);
            // DP readings follow in ascending depth, each sharing a line with a label row.
            Assert.Equal(new[] { "Operator,Luca,Depth,No", "Assistant ,,0.1, 5", "Company,Geo Srl,0.2, 7", "Type of Test,ExportDp," }, lines.Skip(1).Take(4));
            // The model's short name appears both in the header and on the DP-type row.
            Assert.Equal("Type of DP,DPM-A,", lines[9]);
        }

        [Fact]
        public void SharingAClosedTrenchAttachesItsCsv()
        {
            // The note contains a comma, so the CSV quotes that cell.
            NewTrench("ExportTrench", "0.5 20 110 Argilla S1 umido,fine");
            Play("menu action_note", "type txtLat 44.3", "type txtLong 8.2", "tap positiveButton");
            var lines = Share("ExportTrench", "btnNext", "TrinceaTestViewActivity");
            Assert.EndsWith(",TRINCEA ESPLORATIVA, 1 / 1,Lat: 44.3,Lon: 8.2", lines[0]);
            Assert.Equal("Operator,Anna,Depht (M),VST (kPa),Pocket Penetrometer (kPa),Soil Classiﬁcation,Type of Sampling,Note", lines[1]);
            Assert.Equal(new[] { "Assistant,,0.5,20,110,Argilla,S1,\"umido,fine\"", "Company,Geo Srl,", "Trench Pit,ExportTrench," }, lines.Skip(2).Take(3));
            // The Latitude row shows the form's 44.2, while the header shows the note's 44.3.
            Assert.Equal("Latitude,44.2 °,", lines[6]);
            Assert.Equal(13, lines.Length);
        }

        [Fact]
        public void EachTrenchGetsItsBlockAndRowsPastTheHeaderStartWithTwoEmptyCells()
        {
            // Five readings fill the first trench; bhscLL1 starts a second trench that gets five
            // more.
            NewTrench("ExportTwoTrenches", Enumerable.Range(1, 5).Select(i => $"{i} 1 2 Sabbia S{i} n{i}").ToArray());
            Play("tap finish_test", "tap bhscLL1");
            foreach (var reading in Enumerable.Range(1, 5).Select(i => $"{i} 3 4 Limo T{i} m{i}"))
                AddTrenchReading(reading);
            var lines = Share("ExportTwoTrenches", "btnNext", "TrinceaTestViewActivity");
            Assert.Equal(14, lines.Length);
            Assert.EndsWith(",TRINCEA ESPLORATIVA, 1 / 2,Lat: 0,Lon: 0", lines[0]);
            Assert.EndsWith(",TRINCEA ESPLORATIVA, 2 / 2,Lat: 0,Lon: 0", lines[7]);
            // In the second block the column header shares a line with the Altitude label.
            Assert.StartsWith("Altitude,0 M,Depht (M),", lines[8]);
            // After the Note label the labels run out, so the last reading line starts with two
            // empty cells.
            Assert.Equal(new[] { "Note,,4,3,4,Limo,T4,m4", ",,5,3,4,Limo,T5,m5" }, lines.Skip(12));
        }

        [Fact]
        public void AFreeTextNameBecomesAFileNameAndAnItalianPhoneStillWritesDotDecimals()
        {
            // The culture is restored in finally, because other tests in the process share the
            // thread culture.
            var culture = CultureInfo.CurrentCulture;
            try
            {
                NewTrench("Scavo/A", "0.5 12.5 110 Argilla S1 umido");
                Play("menu action_note", "type txtLat 44.3", "type txtLong 8.2", "tap positiveButton");
                // Under Italian settings the default decimal separator is a comma, yet the file
                // must still hold 12.5 and 44.2.
                CultureInfo.CurrentCulture = new CultureInfo("it-IT");
                // The slash in the name becomes an underscore in the file name.
                var lines = Share("Scavo/A", "btnNext", "TrinceaTestViewActivity", "Scavo_A.csv");
                Assert.Equal("Assistant,,0.5,12.5,110,Argilla,S1,umido", lines[2]);
                Assert.Equal("Latitude,44.2 °,", lines[6]);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Uses the second brand's first model, then overrides rod length, interval and diameter
        /// before Next.
        /// </summary>
        private void NewDp(string name) =>
            Play("tap loginButtonLog", "menu action_new_test", "pick bottom_sheet_test_listview 1", "type operatoreAutoCompleteTextView Luca",
                "type aziendAutoCompleteTextView Geo Srl", "type nomeProvaEditText " + name, "tap marcaAutoCompleteTextView",
                "pick marcaAutoCompleteTextView 1", "tap tipoNormaAutoCompleteTextView", "pick tipoNormaAutoCompleteTextView 0",
                "type lunghezzaAstaEditText 1", "type intervalloAstaEditText 0.1", "type diametroAstaEditText 32", "tap btnNext");

        /// <summary>A trench configuration at 44.2, 8.1 with one trench holding the readings "depth vst pp stratum sample note".</summary>
        private void NewTrench(string name, params string[] readings)
        {
            // The position typed here is what the CSV's Latitude row reports.
            Play("tap loginButtonLog", "menu action_new_test", "pick bottom_sheet_test_listview 2", "type operatoreAutoCompleteTextView Anna",
                "type aziendAutoCompleteTextView Geo Srl", "type nomeProvaEditText " + name, "type latitudeEditText 44.2",
                "type longitudeEditText 8.1", "tap btnNext");
            foreach (var reading in readings)
                AddTrenchReading(reading);
        }

        private void AddTrenchReading(string reading)
        {
            // Cells are split on spaces, so no field may contain a space; a comma inside a field
            // is fine.
            var cells = reading.Split(' ');
            Play("type et_m " + cells[0], "type et_vane_shear " + cells[1], "type et_pocket " + cells[2], "type et_stratum " + cells[3],
                "type et_sample " + cells[4], "type et_note " + cells[5], "tap add_to_list_view");
        }

        /// <summary>
        /// Closes the test, opens it from the finished-tests tab, taps share and checks that the overlay shows first, then the
        /// send intent with the file in the app's storage folder, and that back finds the view with no overlay left; gives the file's lines.
        /// </summary>
        private string[] Share(string name, string openView, string view, string file = null)
        {
            // Searching for the name leaves this configuration as row 0 of the finished list.
            Play("tap finish_test", "tap bhscLL2", "type search_et " + name, "pick explore_list 0", "tap " + openView);
            string printed = Play("tap share_button_toolbar");
            // The match is anchored at the start, so the loading dialog must print before the
            // chooser. The path group takes everything after the provider authority up to the
            // closing brace.
            var match = Regex.Match(printed, @"^dialog: Dialog ""Loading...""\nintent: android\.intent\.action\.CHOOSER android\.intent\.extra\.INTENT=\{android\.intent\.action\.SEND type=text/csv android\.intent\.extra\.STREAM=content://com\.ixneno\.draterix\.provider(?<path>[^}]+)\}");
            Assert.True(match.Success, printed);
            // Back dismisses the chooser and reprints the view's header.
            Assert.StartsWith("== " + view + " ==\n", Play("back"));
            string path = match.Groups["path"].Value;
            // The URI path must equal the file's absolute path under HOME.
            Assert.Equal(Path.Combine(Home, "Documents", "Export", file ?? name + ".csv"), path);
            return File.ReadAllLines(path);
        }
    }
}
