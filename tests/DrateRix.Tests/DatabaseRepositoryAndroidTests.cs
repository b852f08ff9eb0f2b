/*
 * Exercises the repository directly, with no screens involved. Each test saves fresh
 * configurations under random names, then saves, updates and reads back the rows that hang off
 * them: CPT, DP and trench records and their readings. Those rows are looked up by configuration
 * id or by parent id. All tests share one database file for the whole process, so the checks look
 * only at the ids the test itself just created, never at total row counts.
 */
using System;
using System.Linq;
using DrateRix.Activities.Database;
using Tellaza.Data.Models;
using Xunit;
using static DrateRix.MainActivity;

namespace DrateRix.Tests
{
    /// <summary>The app's repository (MainActivity.DaUtil) over the Tellaza.db file in $HOME/Documents.</summary>
    public class DatabaseRepositoryAndroidTests : DeviceTest
    {
        /// <summary>
        /// A GUID name keeps each configuration apart in the shared file. The assertion fails the
        /// test at once if the insert reports failure. Callers rely on the save filling config.Id,
        /// as the comparison with the last configuration shows.
        /// </summary>
        private static Configuration Saved()
        {
            var config = new Configuration { TrialName = Guid.NewGuid().ToString(), TrialType = "DP", Date = new DateTime(2020, 5, 6, 7, 8, 9) };
            Assert.True(DaUtil.SaveConfiguration(config));
            return config;
        }

        [Fact]
        public void ConfigurationsAreSavedUpdatedAndDeletedInTheFile()
        {
            var config = Saved();
            Assert.Equal(config.Id, DaUtil.GetLastConfiguration().Id);
            // Closing is changed on the same object, so the update goes by the Id the save
            // assigned.
            config.Close = true;
            Assert.True(DaUtil.UpdateConfiguration(config));
            // A second repository over the same file creates no tables over the rows already there.
            var reopened = new DatabaseRepositoryAndroid(new Database().DbConnection()).GetConfigurationById(config.Id);
            // One tuple comparison checks that name, type, date and the new close flag all
            // survived the round trip through the file.
            Assert.Equal((config.TrialName, "DP", config.Date, true), (reopened.TrialName, reopened.TrialType, reopened.Date, reopened.Close));
            Assert.Contains(DaUtil.GetGetAllTrailsConfiguration(), c => c.Id == config.Id && c.Close);
            // The delete is given the reloaded object, not the original, so the delete is keyed on
            // the Id alone.
            Assert.True(DaUtil.DeleteConfiguration(reopened));
            Assert.Null(DaUtil.GetConfigurationById(config.Id));
            // Updating a row that no longer exists reports false, just as an update of a
            // never-saved CPT does below.
            Assert.False(DaUtil.UpdateConfiguration(config));
            Assert.DoesNotContain(DaUtil.GetGetAllTrailsConfiguration(), c => c.Id == config.Id);
        }

        [Fact]
        public void CptTestsAndReadingsBelongToTheirConfiguration()
        {
            var config = Saved();
            var other = Saved();
            // This CPT was never saved, so its Id is the default and no row matches; the update
            // must report false.
            Assert.False(DaUtil.UpdateCpt(new CPT { ConfigurationId = config.Id }));
            var cpt = new CPT { ConfigurationId = config.Id };
            Assert.True(DaUtil.SaveCPT(cpt));
            // The other configuration's CPT must not leak into config's list, which Single
            // enforces further down.
            DaUtil.SaveCPT(new CPT { ConfigurationId = other.Id });
            // Two saves in a row give consecutive ids, so the last CPT is the other
            // configuration's, one past cpt.Id.
            Assert.Equal(cpt.Id + 1, DaUtil.GetLastCPT().Id);
            // A new object carrying only Id and ConfigurationId is enough to update the row; the
            // latitude is read back below.
            Assert.True(DaUtil.UpdateCpt(new CPT { Id = cpt.Id, ConfigurationId = config.Id, Latitude = 45.5 }));
            Assert.True(DaUtil.SaveCPTElement(new CPTElement { CPTId = cpt.Id, Lenght = 0.2, Rp = 10, RpRi = 12, Rt = 14 }));
            Assert.Equal(45.5, DaUtil.GetCPTByConfigurationId(config.Id).Single().Latitude);
            // Both spellings of the reading getter are checked to return the same single row.
            var reading = DaUtil.getAllCPTElement(cpt.Id).Single();
            Assert.Equal((0.2, 10, 12, 14), (reading.Lenght, reading.Rp, reading.RpRi, reading.Rt));
            Assert.Equal(reading.Id, DaUtil.GetAllCPTElement(cpt.Id).Single().Id);
        }

        [Fact]
        public void DpTestsAndBlowCountsBelongToTheirConfiguration()
        {
            var config = Saved();
            var dp = new DP { ConfigurationId = config.Id };
            Assert.True(DaUtil.SaveDP(dp));
            // A second DP under another fresh configuration checks that the lookup by
            // configuration id filters it out.
            DaUtil.SaveDP(new DP { ConfigurationId = Saved().Id });
            Assert.True(DaUtil.UpdateDp(new DP { Id = dp.Id, ConfigurationId = config.Id, Longitude = 9.2 }));
            Assert.True(DaUtil.SaveDPElement(new DPElement { DPId = dp.Id, Lenght = 0.1, Number = 7 }));
            Assert.Equal(9.2, DaUtil.GetDPByConfigurationId(config.Id).Single().Longitude);
            Assert.Equal(7, DaUtil.getAllDPElement(dp.Id).Single().Number);
            Assert.Equal(0.1, DaUtil.GetAllDPElement(dp.Id).Single().Lenght);
        }

        [Fact]
        public void TrenchesAndTheirLayersBelongToTheirConfiguration()
        {
            var config = Saved();
            var trincea = new Trincea { ConfigurationId = config.Id };
            Assert.True(DaUtil.SaveTrincea(trincea));
            // The extra trench belongs to another configuration, so Single below proves the lookup
            // filters by configuration.
            DaUtil.SaveTrincea(new Trincea { ConfigurationId = Saved().Id });
            Assert.True(DaUtil.UpdateTrincea(new Trincea { Id = trincea.Id, ConfigurationId = config.Id, Latitude = 44.1 }));
            Assert.True(DaUtil.SaveTrinceaElement(new TrinceaElement { TrinceaId = trincea.Id, Lenght = 1.5, Stratum = "Argilla", Note = "umido" }));
            Assert.Equal(44.1, DaUtil.GetTrinceaByConfigurationId(config.Id).Single().Latitude);
            var layer = DaUtil.GetAllTrinceaElement(trincea.Id).Single();
            Assert.Equal((1.5, "Argilla", "umido"), (layer.Lenght, layer.Stratum, layer.Note));
        }
    }
}
