/*
 * Covers the main screen's finished-tests and calendar tabs: listing, search, opening and deleting
 * rows. Seed writes configurations straight through the repository, bypassing the forms. Rows
 * keeps the bracketed lines of the printed screen, and Row turns a name into its row index. Each
 * test picks its own day offset or year, so that rows from other tests in the shared database stay
 * off its lists.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Preferences;
using Tellaza.Data.Models;
using Xunit;
using static DrateRix.MainActivity;

namespace DrateRix.Tests
{
    public class MainScreenTests : DeviceTest
    {
        /// <summary>
        /// Buyer defaults to empty. Callers read the returned Id later to check the intent extras.
        /// </summary>
        private static Configuration Seed(string name, DateTime date, bool close, string type = "DP", string buyer = "")
        {
            var config = new Configuration { TrialName = name, Date = date, Close = close, TrialType = type, Buyer = buyer, Company = "Geo" };
            DaUtil.SaveConfiguration(config);
            return config;
        }

        private static string Unique() => "T" + Guid.NewGuid().ToString("N").Substring(0, 10);

        private static string Day(DateTime date) => date.ToString("yyyy-MM-dd");

        /// <summary>The row lines the screen shows now, e.g. "[0] 20/12/2026 | Comune | Scavo7".</summary>
        private string[] Rows() => Play("show").Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[")).ToArray();

        /// <summary>
        /// Matches a row ending in "| name", or "name [checked]" in selection mode. Single fails on
        /// zero or several matches. "[2] … | Tab12" gives 2.
        /// </summary>
        private int Row(string name) => int.Parse(Regex.Match(Rows().Single(l => l.EndsWith("| " + name) || l.EndsWith(name + " [checked]")), @"\[(\d+)\]").Groups[1].Value);

        [Fact]
        public void TabsShowTheFinishedTestsAndTheCalendar()
        {
            Play("tap loginButtonLog");
            Assert.NotNull(Device.FindView("explore_list"));
            Play("tap nav_calendar");
            Assert.NotNull(Device.FindView("calendar_view"));
            Assert.Null(Device.FindView("explore_list"));
            Play("tap nav_tests");
            Assert.NotNull(Device.FindView("explore_list"));
        }

        [Theory]
        [InlineData("1", "explore_list")]
        [InlineData("2", "calendar_view")]
        public void StartPageChoosesTheTab(string startPage, string view)
        {
            // Written before login, on the login activity's context, so MainActivity reads it on
            // start. The constructor deleted every preference file, so nothing carries over
            // between tests.
            PreferenceManager.GetDefaultSharedPreferences(Device.Top).Edit().PutString("startPage", startPage).Apply();
            Play("tap loginButtonLog");
            Assert.NotNull(Device.FindView(view));
        }

        [Theory]
        [InlineData(false, 0, "CptGeneralConfigActivity", "CPT")]
        [InlineData(false, 1, "GeneralConfigActivity", "DP")]
        [InlineData(false, 2, "GeneralConfigActivity", "TRINCEA ESPLORATIVA")]
        [InlineData(true, 0, "CptGeneralConfigActivity", "CPT")]
        [InlineData(true, 1, "GeneralConfigActivity", "DP")]
        [InlineData(true, 2, "GeneralConfigActivity", "TRINCEA ESPLORATIVA")]
        public void NewTestListsTheKindsAndOpensTheChosenConfiguration(bool fromCalendar, int position, string screen, string kind)
        {
            // The extra holds this day in the current culture's short date form.
            var day = DateTime.Today.AddDays(-310);
            Play("tap loginButtonLog");
            var shown = fromCalendar ? Play("tap nav_calendar", "date " + Day(day), "menu action_add_test") : Play("menu action_new_test");
            Assert.Contains("[0] CPT", shown);
            Assert.Contains("[1] DP", shown);
            Assert.Contains("[2] TRINCEA ESPLORATIVA", shown);
            Play("pick bottom_sheet_test_listview " + position);
            var intent = Device.Top.Intent;
            Assert.Equal(screen, Device.Top.GetType().Name);
            Assert.Equal(position.ToString(), intent.GetStringExtra("position"));
            Assert.Equal(kind, intent.GetStringExtra("selectedTestName"));
            Assert.Equal(kind, intent.GetStringExtra("TestId"));
            // The fromCalendar and dateTime extras are set only when the sheet was opened from the
            // calendar.
            Assert.Equal(fromCalendar ? "Y" : null, intent.GetStringExtra("fromCalendar"));
            Assert.Equal(fromCalendar ? day.ToString("d") : null, intent.GetStringExtra("dateTime"));
        }

        [Fact]
        public void CalendarPlansATestOnTheChosenDayAndListsIt()
        {
            var day = DateTime.Today.AddDays(-301);
            var name = Unique();
            Play("tap loginButtonLog", "tap nav_calendar", "date " + Day(day), "menu action_add_test", "pick bottom_sheet_test_listview 2",
                "type operatoreAutoCompleteTextView Mario", "type aziendAutoCompleteTextView Geo", "type aziendaCommEditText Comune",
                "type nomeProvaEditText " + name);
            var shown = Play("tap btnNext");
            Assert.Equal("MainActivity", Device.Top.GetType().Name);
            Assert.NotNull(Device.FindView("calendar_view"));
            // The printed calendar lists the planned day among its marked dates.
            Assert.Matches("marked=\\[[^]]*" + Day(day), shown);
            Play("date " + Day(DateTime.Today));
            Assert.DoesNotContain(Rows(), l => l.Contains(name));
            Play("date " + Day(day));
            // A calendar row reads date | commissioning company | name.
            Assert.Contains(Rows(), l => l.EndsWith(day.ToString("dd/MM/yyyy") + " | Comune | " + name));
        }

        [Fact]
        public void CalendarRefreshListsNewTestsOfTheChosenDay()
        {
            var day = DateTime.Today.AddDays(-302);
            Play("tap loginButtonLog", "tap nav_calendar", "date " + Day(day));
            // The configuration is seeded after the calendar is showing, so it reaches the list
            // only through the refresh.
            var config = Seed(Unique(), day, false);
            Assert.Matches("marked=\\[[^]]*" + Day(day), Play("refresh calendar_refresh_layout"));
            // Row fails if the name is missing, which asserts that the refresh listed it.
            Row(config.TrialName);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TappingARowOpensItsConfiguration(bool calendar)
        {
            var day = DateTime.Today.AddDays(-303);
            // The finished tab lists closed configurations and the calendar lists open ones, hence
            // !calendar.
            var cpt = Seed(Unique(), day, !calendar, "CPT");
            var dp = Seed(Unique(), day, !calendar, "DP");
            Play("tap loginButtonLog");
            if (calendar)
                Play("tap nav_calendar", "date " + Day(day));
            foreach (var (config, screen) in new[] { (cpt, "CptGeneralConfigActivity"), (dp, "GeneralConfigActivity") })
            {
                Play((calendar ? "pick calendar_events_list " : "pick explore_list ") + Row(config.TrialName));
                Assert.Equal(screen, Device.Top.GetType().Name);
                Assert.Equal(config.Id.ToString(), Device.Top.Intent.GetStringExtra("ConfigId"));
                // The testDate extra is set only from the calendar, in the date's default ToString
                // form.
                Assert.Equal(calendar ? day.ToString() : null, Device.Top.Intent.GetStringExtra("testDate"));
                // Back returns to the list before the next row is picked.
                Play("back");
            }
        }

        [Fact]
        public void CalendarDeleteRemovesTheCheckedRowsAndTheirMarkers()
        {
            var day = DateTime.Today.AddDays(-304);
            var configs = new[] { Seed(Unique(), day, false), Seed(Unique(), day, false), Seed(Unique(), day, false) };
            // Holding row 0 starts selection and checks it; row 2 is checked too, then remove
            // deletes both, leaving the middle one.
            Play("tap loginButtonLog", "tap nav_calendar", "date " + Day(day), "hold calendar_events_list 0", "check calendar_events_list 2", "menu remove_menu");
            Assert.Equal(new[] { configs[1].TrialName }, Rows().Select(l => l.Split(" | ").Last()));
            Assert.Null(DaUtil.GetConfigurationById(configs[0].Id));
            Assert.Null(DaUtil.GetConfigurationById(configs[2].Id));
            // The day stays marked while one test remains on it, and loses its marker once the
            // last one is deleted.
            Assert.Matches("marked=\\[[^]]*" + Day(day), Play("show"));
            Play("hold calendar_events_list 0", "menu remove_menu");
            Assert.DoesNotMatch("marked=\\[[^]]*" + Day(day), Play("show"));
        }

        [Fact]
        public void FinishedTestsAreTheClosedOnesNewestFirst()
        {
            var names = new[] { Unique(), Unique(), Unique() };
            Seed(names[0], new DateTime(2001, 1, 1), true);
            Seed(names[2], new DateTime(2001, 1, 3), true);
            Seed(names[1], new DateTime(2001, 1, 2), true);
            var open = Seed(Unique(), new DateTime(2001, 1, 4), false);
            Play("tap loginButtonLog");
            // The seeding order is shuffled, yet the list is sorted newest date first. Where drops
            // rows left by other tests.
            Assert.Equal(new[] { names[2], names[1], names[0] }, Rows().Select(l => l.Split(" | ").Last()).Where(names.Contains));
            // An open configuration never appears among the finished ones.
            Assert.DoesNotContain(Rows(), l => l.Contains(open.TrialName));
        }

        [Theory]
        [InlineData("buyer", 1)]
        [InlineData("name", 2)]
        [InlineData("date", 3)]
        public void SearchFiltersByBuyerNameOrDate(string by, int day)
        {
            var name = Unique();
            var buyer = Unique();
            var date = new DateTime(1999, 6, day);
            Seed(name, date, true, buyer: buyer);
            // The second row differs in year and buyer, so every query matches only the first.
            Seed(Unique(), new DateTime(1998, 6, day), true, buyer: Unique());
            // Buyer and name are lowercased to check that the search ignores case. The date is
            // searched in dd/MM/yyyy form.
            var query = by == "buyer" ? buyer.ToLower() : by == "name" ? name.ToLower() : date.ToString("dd/MM/yyyy");
            Play("tap loginButtonLog", "type search_et " + query);
            Assert.Equal(new[] { "[0] " + date.ToString("dd/MM/yyyy") + " | " + buyer + " | " + name }, Rows());
        }

        [Theory]
        [InlineData("refresh swipeRefreshLayout")]
        [InlineData("type search_et ")]
        public void FinishedDeleteRemovesTheCheckedRowsAfterARefreshOrASearch(string before)
        {
            var configs = new[] { Seed(Unique(), new DateTime(2002, 1, 1), true), Seed(Unique(), new DateTime(2002, 1, 1), true) };
            Play("tap loginButtonLog", before + (before.StartsWith("type") ? configs[1].TrialName : ""));
            // After a refresh or a search, the row index must still pick the right configuration:
            // only configs[1] goes and configs[0] stays.
            Play("hold explore_list " + Row(configs[1].TrialName), "menu remove_menu");
            Assert.DoesNotContain(Rows(), l => l.Contains(configs[1].TrialName));
            Assert.Null(DaUtil.GetConfigurationById(configs[1].Id));
            Assert.NotNull(DaUtil.GetConfigurationById(configs[0].Id));
        }
    }
}
