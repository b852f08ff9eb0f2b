/*
 * Runs DatabaseRepository against a real database file. Each test gets a fresh temporary HOME
 * holding a Documents folder, the repository's Tellaza.db ends up there, and Dispose removes the
 * whole folder. The static constructor registers the Database class for IDatabaseConnection in
 * SimpleIoc.Default and makes that container the ServiceLocator provider, once for the type and
 * before any test instance exists. HOME is a process-wide environment variable, so test
 * parallelization is turned off for the assembly. The tests cover saving, updating and deleting
 * configurations, the runs and readings of the three trial kinds, empty tables, the highest-id
 * lookups and text search.
 */
using System;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using Ixneno;
using Tellaza.Data.DatabaseEntity;
using Tellaza.Data.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tellaza.Data.Tests
{
    public class DatabaseRepositoryTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own unique directory.
        /// </summary>
        private readonly string _home = Directory.CreateTempSubdirectory().FullName;
        private readonly DatabaseRepository _repository;

        static DatabaseRepositoryTests()
        {
            // SimpleIoc.Default is a single static container, so this registration is done once in
            // the static constructor rather than once per test.
            SimpleIoc.Default.Register<IDatabaseConnection, DrateRix.Activities.Database.Database>();
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
        }

        public DatabaseRepositoryTests()
        {
            // MyDocuments is $HOME/Documents, and only when that folder exists.
            Directory.CreateDirectory(Path.Combine(_home, "Documents"));
            // HOME is set before the repository is built, and the first test's file check shows
            // Tellaza.db landing under this folder.
            Environment.SetEnvironmentVariable("HOME", _home);
            _repository = new DatabaseRepository();
        }

        /// <summary>
        /// The delete is recursive, so the database file goes with the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(_home, true);

        [Fact]
        public void ConfigurationIsSavedUpdatedAndDeleted()
        {
            Assert.True(_repository.SaveConfiguration(new Configuration { Id = 1, TrialName = "T1", TrialType = "CPT" }));
            Assert.True(_repository.SaveConfiguration(new Configuration { Id = 2, TrialName = "T2", TrialType = "DP" }));
            Assert.True(File.Exists(Path.Combine(_home, "Documents", "Tellaza.db")));

            var config = _repository.GetConfigurationById(1);
            config.Close = true;
            Assert.True(_repository.UpdateConfiguration(config));
            Assert.True(_repository.GetConfigurationById(1).Close);
            // A configuration that was never saved has no row to update, so the update reports
            // false.
            Assert.False(_repository.UpdateConfiguration(new Configuration { TrialName = "unsaved" }));

            Assert.True(_repository.DeleteConfiguration(config));
            // The row is already gone, so a second delete reports false.
            Assert.False(_repository.DeleteConfiguration(config));
            Assert.Null(_repository.GetConfigurationById(1));
            Assert.Equal(new[] { "T2" }, _repository.GetAllTrailsConfiguration().Select(c => c.TrialName));
        }

        [Fact]
        public void SavingWithIdZeroReplacesTheRowWithIdZero()
        {
            // Neither configuration sets Id, so both use 0 and the second save replaces the first
            // instead of getting a new id.
            _repository.SaveConfiguration(new Configuration { TrialName = "first" });
            _repository.SaveConfiguration(new Configuration { TrialName = "second" });

            var config = Assert.Single(_repository.GetAllTrailsConfiguration());
            Assert.Equal((0, "second"), (config.Id, config.TrialName));
        }

        [Fact]
        public void RunsAndElementsComeBackByConfigurationAndByRun()
        {
            Assert.True(_repository.SaveCPT(new CPT { Id = 1, ConfigurationId = 1, Latitude = 45.5 }));
            _repository.SaveCPT(new CPT { Id = 2, ConfigurationId = 2 });
            Assert.True(_repository.SaveCPTElement(new CPTElement { Id = 1, CPTId = 1, Lenght = 0.2, Rp = 10, RpRi = 20, Rt = 30 }));
            _repository.SaveCPTElement(new CPTElement { Id = 2, CPTId = 2, Lenght = 0.2 });
            _repository.SaveCPTElement(new CPTElement { Id = 3, CPTId = 1, Lenght = 0.4 });
            Assert.True(_repository.SaveDP(new DP { Id = 1, ConfigurationId = 2 }));
            Assert.True(_repository.SaveDPElement(new DPElement { Id = 1, DPId = 1, Lenght = 0.1, Number = 7 }));
            Assert.True(_repository.SaveTrincea(new Trincea { Id = 1, ConfigurationId = 3, Longitude = 9.2 }));
            Assert.True(_repository.SaveTrinceaElement(new TrinceaElement { Id = 1, TrinceaId = 1, Pression = 1.5, Stratum = "CL" }));

            Assert.Equal(45.5, Assert.Single(_repository.GetCPTByConfigurationId(1)).Latitude);
            // Element 2 belongs to run 2 and is left out. Run 1's readings come back in the order
            // they were saved: 0.2, then 0.4.
            Assert.Equal(new[] { 0.2, 0.4 }, _repository.GetAllCPTElement(1).Select(e => e.Lenght));
            Assert.Equal(30, _repository.GetAllCPTElement(1)[0].Rt);
            Assert.Equal(1, Assert.Single(_repository.GetDPByConfigurationId(2)).Id);
            // The only DP run belongs to configuration 2, so configuration 1 has none.
            Assert.Empty(_repository.GetDPByConfigurationId(1));
            Assert.Equal(7, Assert.Single(_repository.GetAllDPElement(1)).Number);
            Assert.Equal(9.2, Assert.Single(_repository.GetTrinceaByConfigurationId(3)).Longitude);
            Assert.Equal("CL", Assert.Single(_repository.GetAllTrinceaElement(1)).Stratum);
            // The counts span every run, so count + 1 is a fresh element id.
            Assert.Equal((3, 1, 1), (_repository.GetCPTElementCount(), _repository.GetDPElementCount(), _repository.GetTrinceaElementCount()));
        }

        [Fact]
        public void EmptyTablesGiveEmptyListsAndNewObjects()
        {
            Assert.Empty(_repository.GetAllTrailsConfiguration());
            Assert.Empty(_repository.GetCPTByConfigurationId(0));
            Assert.Empty(_repository.GetDPByConfigurationId(0));
            Assert.Empty(_repository.GetTrinceaByConfigurationId(0));
            // On an empty table a missing id gives a new Configuration with Id 0. In the
            // save/delete test, a deleted id gives null while another row remains.
            Assert.Equal(0, _repository.GetConfigurationById(5).Id);
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { _repository.GetLastConfiguration().Id,
                _repository.GetLastCPT().Id, _repository.GetLastDP().Id, _repository.GetLastTrincea().Id });
        }

        [Fact]
        public void LastGivesTheHighestId()
        {
            // Id 2 is saved before id 1, so "last" must mean the highest id, not the most recently
            // saved row.
            foreach (var id in new[] { 2, 1 })
            {
                _repository.SaveConfiguration(new Configuration { Id = id });
                _repository.SaveCPT(new CPT { Id = id });
                _repository.SaveDP(new DP { Id = id });
                _repository.SaveTrincea(new Trincea { Id = id });
            }
            Assert.Equal(new[] { 2, 2, 2, 2 }, new[] { _repository.GetLastConfiguration().Id,
                _repository.GetLastCPT().Id, _repository.GetLastDP().Id, _repository.GetLastTrincea().Id });
        }

        /// <summary>
        /// The stored name, kind and buyer are matched in upper case, but the search text is not
        /// changed. So "ROSSI" finds buyer "Rossi" and "T1" finds "Prova t1", while "t1" finds
        /// nothing.
        /// </summary>
        [Theory]
        [InlineData("T1", 1)]
        [InlineData("ESPLORATIVA", 2)]
        [InlineData("ROSSI", 1)]
        [InlineData("t1", 0)]
        public void FindMatchesUpperCaseTextInNameKindOrBuyer(string text, int id)
        {
            _repository.SaveConfiguration(new Configuration { Id = 1, TrialName = "Prova t1", TrialType = "CPT", Buyer = "Rossi" });
            _repository.SaveConfiguration(new Configuration { Id = 2, TrialName = "Scavo", TrialType = "TRINCEA ESPLORATIVA" });

            // An expected id of 0 stands for no match and is compared as an empty list.
            Assert.Equal(id == 0 ? new int[0] : new[] { id }, _repository.FindTrailsConfiguration(text).Select(c => c.Id));
        }
    }
}
