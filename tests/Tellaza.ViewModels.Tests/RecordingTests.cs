/*
 * Records readings on the CPT, DP and trench test pages after Plan has set a 0.2 step over 1 m.
 * The tests check what is stored, how the depth moves on and what the save sheet does: its first
 * option starts a new run of the same series, and its second closes the series and returns to the
 * tab bar. Later tests follow two series through the host's text commands and show that the closed
 * page uses each run's own position or falls back to the configuration's. The last ones check the
 * comma-separated export from the maps page and the maps page's list, search and delete.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tellaza.ViewModels.Tests
{
    public class RecordingTests : AppTest
    {
        [Fact]
        public void CptReadingIsStoredOnlyWithAllThreeValuesAndDepthAdvances()
        {
            Plan("CPT", DateTime.Today);
            var cpt = Vm.CPT;
            cpt.SaveLocation("45.5", "9.3");
            cpt.RP = "10";
            cpt.RpRi = "20";
            // Rt is still missing, so nothing is stored.
            cpt.SaveCPTElement();
            Assert.Empty(cpt.GetAllCptElement());
            cpt.Rt = "30";
            cpt.SaveCPTElement();
            var element = Assert.Single(cpt.GetAllCptElement());
            // The first reading is at depth 0, and the page's depth then moves on by the 0.2 step.
            Assert.Equal((0.0, 10, 20, 30, 0.2), (element.Lenght, element.Rp, element.RpRi, element.Rt, cpt.Lenght));
            Assert.Equal((45.5, 9.3), (cpt.GetCpt[0].Latitude, cpt.GetCpt[0].Longitude));
            // Step 0.2 and length 1.0 come from Plan; false means the series is not closed.
            Assert.Equal((0.2, 1.0, false), (cpt.GetStep, cpt.GetStepLenght, cpt.GetStatus));
            cpt.ShowMessage();
            Assert.Contains("ALERT [] inserisci la posizione", Output.ToString());
        }

        [Fact]
        public async Task CptSheetStartsANewRunKeepingTheLastOnesReadingsOrClosesTheSeries()
        {
            Plan("CPT", DateTime.Today);
            var cpt = Vm.CPT;
            cpt.SaveLocation("45", "9");
            cpt.RP = cpt.RpRi = cpt.Rt = "1";
            cpt.SaveCPTElement();
            var changed = false;
            // The flag from ChangedValue ends up true once the new run has started.
            cpt.ChangedValue += (sender, e) => changed = e.ChangedValue;
            await cpt.SaveCPT();
            Run("choose 1");
            // "2/2" is run 2 of 2; the depth stays at 0.2 instead of going back to 0.
            Assert.Equal(("2/2", 2, 0.2, true), (cpt.NumerOfTest, cpt.CPTId, cpt.Lenght, changed));
            cpt.RP = cpt.RpRi = cpt.Rt = "2";
            cpt.SaveCPTElement();
            // Each run keeps its own readings: run 1 has Rp 1 and run 2 has Rp 2.
            Assert.Equal(new[] { 1, 2 }, Db.GetAllCPTElement(1).Concat(Db.GetAllCPTElement(2)).Select(e => e.Rp));
            await cpt.SaveCPT();
            Run("choose 2");
            // Closing returns to the tab bar and marks the series closed.
            Assert.Equal((NameDefinitionViewController.TabBarViewController, true), (Page, cpt.GetStatus));
            await cpt.AddPhotoAsync();
        }

        [Fact]
        public async Task DpReadingNeedsTheBlowCountAndTheSheetStartsANewRun()
        {
            Plan("DP", DateTime.Today);
            var dp = Vm.DP;
            dp.SaveLocation("44.2", "8.3");
            // There is no blow count yet, so nothing is stored.
            dp.SaveDPElement();
            Assert.Empty(dp.GetAllDpElement());
            dp.Number = "5";
            dp.SaveDPElement();
            Assert.Equal((0.0, 5, 0.2), (Assert.Single(dp.GetAllDpElement()).Lenght, dp.GetAllDpElement()[0].Number, dp.Lenght));
            Assert.Equal((44.2, 8.3, 0.2, 1.0), (dp.GetDP[0].Latitude, dp.GetDP[0].Longitude, dp.GetStep, dp.GetStepLenght));
            await dp.AddPhotoAsync();
            // The photo sheet offers camera and camera roll; "cancel" dismisses it without a
            // choice.
            Assert.Equal(new[] { "camera", "rullino" }, Shell.Dialogs.OpenSheet.Options.Select(o => o.Text));
            Run("cancel");
            await dp.SaveDP();
            Run("choose 1");
            dp.Number = "9";
            dp.SaveDPElement();
            // Run 2's reading of 9 goes under DP 2, while run 1 keeps its 5.
            Assert.Equal(("2/2", 5, 9), (dp.NumerOfTest, Db.GetAllDPElement(1).Single().Number, Db.GetAllDPElement(2).Single().Number));
            await dp.SaveDP();
            Run("choose 2");
            Assert.Equal((NameDefinitionViewController.TabBarViewController, true), (Page, dp.GetStatus));
        }

        [Fact]
        public async Task TrenchReadingNeedsPercentageAndPressureAndKeepsTheComment()
        {
            Plan("TRINCEA ESPLORATIVA", DateTime.Today);
            var trincea = Vm.Trincea;
            trincea.SaveLocation("43.1", "7.2");
            trincea.Percentage = "12";
            // A percentage alone is not enough; the depth and pressure are also needed.
            trincea.SaveTrinceaElement();
            Assert.Empty(trincea.GetAllTrinceaElement());
            trincea.Lenght = "0.5";
            trincea.Pression = "1.5";
            trincea.Stratum = "sabbia";
            trincea.Comment = "umido";
            trincea.SaveTrinceaElement();
            var element = Assert.Single(trincea.GetAllTrinceaElement());
            // Trench depth is typed rather than stepped. The percentage is stored as VaneShear and
            // the comment as Note.
            Assert.Equal((0.5, 12.0, 1.5, "sabbia", "umido"), (element.Lenght, element.VaneShear, element.Pression, element.Stratum, element.Note));
            Assert.Equal((43.1, 1.0), (Assert.Single(trincea.GetTrincea).Latitude, trincea.GetStepLenght));
            await trincea.SaveTrincea();
            Run("choose 1");
            trincea.Percentage = trincea.Pression = "3";
            // The depth typed earlier is still set, so a percentage and pressure are enough for
            // run 2.
            trincea.SaveTrinceaElement();
            Assert.Equal(("2/2", 12.0, 3.0), (trincea.NumerOfTest, Db.GetAllTrinceaElement(1).Single().VaneShear, Db.GetAllTrinceaElement(2).Single().VaneShear));
            await trincea.SaveTrincea();
            Run("choose 2");
            Assert.Equal((NameDefinitionViewController.TabBarViewController, true), (Page, trincea.GetStatus));
        }

        [Fact]
        public async Task EachSeriesRecordsItsOwnRunsAndTheClosedPageShowsEachRunsPositionOrTheConfigurations()
        {
            // A first series, played through the host: recording pages reopen as new.
            Run("vm Trials", $"call NavigateTo CPT {DateTime.Today:yyyy-MM-dd}", "call Save", "call SaveLocation 44.5 11.3",
                "set RP 7", "set RpRi 7", "set Rt 7", "call SaveCPTElement", "call SaveCPT", "choose 2");
            // Configuration 2 is set up directly on the view models, with a position typed on its
            // settings page.
            Vm.Trials.NavigateTo("CPT", DateTime.Today);
            Vm.Settings.SetLocation("45.46", "9.19", "0");
            Vm.Settings.Save();
            var cpt = Vm.CPT;
            cpt.SaveLocation("45.5", "9.3");
            cpt.RP = cpt.RpRi = cpt.Rt = "1";
            cpt.SaveCPTElement();
            // Series 1's run has latitude 44.5 and Rp 7, while series 2's first reading starts
            // again at depth 0 under run 2.
            Assert.Equal((44.5, 7, 0.0, 1), (Db.GetCPTByConfigurationId(1).Single().Latitude, Db.GetAllCPTElement(1).Single().Rp, Db.GetAllCPTElement(2).Single().Lenght, Db.GetAllCPTElement(2).Single().Rp));
            await cpt.SaveCPT();
            // "choose 1" adds run 3 with no readings and no position; the next sheet closes the
            // series.
            Run("choose 1");
            await cpt.SaveCPT();
            Run("choose 2");
            // Series 2 is closed, so saving its settings opens the closed page.
            Vm.Maps.NavigateTo(Vm.Maps.GetAllTrails()[1]);
            Vm.Settings.Save();
            var closed = Vm.Closed;
            Assert.Equal((2, 0, 0), (closed.GetCpt.Count, closed.GetDP.Count, closed.GetTrincea.Count));
            closed.CPTId = 2;
            // Run 2 has its own saved position, and choosing it also sets the CPT page's run id.
            Assert.Equal(("45.5", "9.3", 2), (closed.GetCPTLatitude(), closed.GetCPTLongitude(), cpt.CPTId));
            closed.CPTId = 3;
            // Run 3 saved no position, so the coordinates typed on the settings page are shown.
            Assert.Equal(("45.46", "9.19", 3), (closed.GetCPTLatitude(), closed.GetCPTLongitude(), cpt.CPTId));
            closed.DPId = 3;
            closed.TrinceaId = 4;
            // Setting the DP and trench ids on the closed page also passes them on to those pages.
            Assert.Equal((3, 4), (Vm.DP.DPId, Vm.Trincea.TrinceaId));
        }

        [Theory]
        [InlineData("CPT", "Meter,Rp,RpRi,Rt", "0,1,2,3")]
        [InlineData("DP", "Meter,N°", "0,4")]
        [InlineData("TRINCEA ESPLORATIVA", "Meter,%,Pression,Stratum,Comment", "0.5,12,1.5,sabbia,\"umido, \"\"fine\"\"\"")]
        public void MapsCreateFileWritesTheConfigurationThenEachRun(string kind, string columns, string reading)
        {
            Plan(kind, DateTime.Today);
            if (kind == "CPT")
            {
                Vm.CPT.SaveLocation("45", "9");
                (Vm.CPT.RP, Vm.CPT.RpRi, Vm.CPT.Rt) = ("1", "2", "3");
                Vm.CPT.SaveCPTElement();
            }
            else if (kind == "DP")
            {
                Vm.DP.SaveLocation("45", "9");
                Vm.DP.Number = "4";
                Vm.DP.SaveDPElement();
            }
            else
            {
                Vm.Trincea.SaveLocation("45", "9");
                (Vm.Trincea.Lenght, Vm.Trincea.Percentage, Vm.Trincea.Pression, Vm.Trincea.Stratum, Vm.Trincea.Comment) = ("0.5", "12", "1.5", "sabbia", "umido, \"fine\"");
                Vm.Trincea.SaveTrinceaElement();
            }
            // The text ends with a line break, so splitting leaves an empty last entry.
            var lines = Vm.Maps.CreateFile(Vm.Maps.GetAllTrails()[0]).Split(Environment.NewLine);
            Assert.StartsWith("Operator,Altitude,AltitudeUnit,", lines[0]);
            // The configuration line holds the step 0.2 and the length 1, and ends with the kind
            // and a trailing comma.
            Assert.EndsWith($",0.2,,0,0,1,,0,,0,,0,,,,0,,0,,{kind},", lines[1]);
            // Each run gets a title with its number out of the total and its position, then the
            // column names and its readings. The trench comment holds a comma and quotes, so it is
            // wrapped in quotes with its own quotes doubled.
            Assert.Equal(new[] { $" {kind}, 1 / 1,lat: 45,lon: 9", columns, reading, "" }, lines.Skip(2));
            Assert.Contains("LOADING shown", Output.ToString());
        }

        [Fact]
        public void MapsListsFindsShowsOpensAndDeletesConfigurations()
        {
            Plan("DP", new DateTime(2030, 1, 2));
            Plan("CPT", new DateTime(2030, 1, 3));
            var maps = Vm.Maps;
            // Configurations are listed in id order.
            Assert.Equal(new[] { 1, 2 }, maps.GetAllTrails().Select(c => c.Id));
            Assert.Equal(1, Assert.Single(maps.FindTrials("DP")).Id);
            maps.ShowAlert(maps.GetAllTrails()[0]);
            // The alert title is the kind, and the message starts with the date in month/day/year
            // form.
            Assert.Contains("ALERT [DP] 01/02/2030 - ", Output.ToString());
            maps.NavigateTo(maps.GetAllTrails()[1]);
            Assert.Equal((NameDefinitionViewController.CPTSettingsViewController, 2), (Page, Vm.Settings.ConfigurationID));
            var changed = false;
            maps.ChangedValue += (sender, e) => changed = e.ChangedValue;
            // CompelteSave raises ChangedValue with true.
            maps.CompelteSave();
            Assert.True(changed);
            maps.DeleteConfiguration(maps.GetAllTrails()[0]);
            // Deleting the first configuration leaves configuration 2 alone.
            Assert.Equal(2, Assert.Single(maps.GetAllTrails()).Id);
            maps.HideLoading();
            Assert.Contains("LOADING hidden", Output.ToString());
        }
    }
}
