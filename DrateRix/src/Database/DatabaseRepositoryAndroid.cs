/*
 * Stores and reads the app's configuration records and their CPT, DP and Trincea entries, each
 * with its own element rows, through one SQLite connection handed to the constructor. The
 * constructor creates all seven tables before keeping the connection, so every later query and
 * write can assume its table exists. Reads filter child rows by their parent's id
 * (ConfigurationId, CPTId, DPId or TrinceaId). Writes pass the interface-typed object straight to
 * the connection and turn the affected-row count into a success flag.
 */
using Ixneno;
using Ixneno.Common;
using Tellaza.Data.Models;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace DrateRix.Activities.Database
{
    public class DatabaseRepositoryAndroid : IDatabaseRepository
    {
        /// <summary>
        /// Set only after the tables exist; every method below runs its query or write on this one
        /// connection.
        /// </summary>
        private SQLiteConnection _db;

        /// <summary>
        /// CreateTable creates a missing table and leaves an existing one and its rows in place, so
        /// building the repository again over the same file keeps the stored data.
        /// </summary>
        public DatabaseRepositoryAndroid(SQLite.SQLiteConnection connection)
        {
            connection.CreateTable<Configuration>();
            connection.CreateTable<CPT>();
            connection.CreateTable<CPTElement>();
            connection.CreateTable<DP>();
            connection.CreateTable<DPElement>();
            connection.CreateTable<Trincea>();
            connection.CreateTable<TrinceaElement>();
            _db = connection;

        }

        public IConfiguration GetConfigurationById(int id)
        {
            // Returns null when no configuration has this id, rather than throwing.
            return _db.Table<Configuration>().FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// The explicit interface members forward to the public List-returning methods below, so
        /// the interface gets its IList result and class callers keep the concrete list type.
        /// </summary>
        IList<ICPT> IDatabaseRepository.GetCPTByConfigurationId(int id)
        {
            return GetCPTByConfigurationId(id);
        }
        IList<IDP> IDatabaseRepository.GetDPByConfigurationId(int id)
        {
            return GetDPByConfigurationId(id);
        }
        public IList<IConfiguration> GetAllTrailsConfiguration()
        {
            throw new System.NotImplementedException();
        }

        public IList<IConfiguration> FindTrailsConfiguration(string searchString)
        {
            throw new System.NotImplementedException();
        }

        public List<ICPT> GetCPTByConfigurationId(int id)
        {

            // The query yields CPT rows, and copying them into a List<ICPT> relies on IEnumerable
            // covariance; a configuration with no CPTs gives an empty list, not null.
            return new List<ICPT>(_db.Table<CPT>().Where(x => x.ConfigurationId == id).ToList());
        }

        public List<IDP> GetDPByConfigurationId(int id)
        {
            return new List<IDP>(_db.Table<DP>().Where(x => x.ConfigurationId == id).ToList());

        }

        public List<IConfiguration> GetGetAllTrailsConfiguration()
        {
            return new List<IConfiguration>(_db.Table<Configuration>().ToList());
        }

        public ICPT GetLastCPT()
        {
            // Last walks the table's rows and returns the final one, and on an empty table it
            // throws instead of returning null.
            return _db.Table<CPT>().Last();
        }

        public IList<IDPElement> GetAllDPElement(int id)
        {
            // Selects elements by their DPId, so id 3 returns every DP element saved under DP 3,
            // or an empty list.
            return new List<IDPElement>(_db.Table<DPElement>().Where(x => x.DPId == id).ToList());

        }

        public IList<ICPTElement> GetAllCPTElement(int id)
        {
            return new List<ICPTElement>(_db.Table<CPTElement>().Where(x => x.CPTId == id).ToList());
        }

        public List<IDPElement> getAllDPElement(int id)
        {
            return new List<IDPElement>(_db.Table<DPElement>().Where(x => x.DPId == id).ToList());

        }

        public List<ICPTElement> getAllCPTElement(int id)
        {
            return new List<ICPTElement>(_db.Table<CPTElement>().Where(x => x.CPTId == id).ToList());
        }

        public int GetDPElementCount()
        {
            // Counts the whole table, not the elements of one parent.
            return _db.Table<DPElement>().Count();
        }

        public int GetCPTElementCount()
        {
            return _db.Table<CPTElement>().Count();
        }

        public int GetTrinceaElementCount()
        {
            return _db.Table<TrinceaElement>().Count();
        }

        public IDP GetLastDP()
        {
            return _db.Table<DP>().Last();
        }

        public IConfiguration GetLastConfiguration()
        {
            return _db.Table<Configuration>().Last();
        }

        IList<IDP> IDatabaseRepository.GetDPByLastConfigurationId()
        {
            return GetDPByLastConfigurationId();
        }
        IList<ICPT> IDatabaseRepository.GetCPTByLastConfigurationId()
        {
            return GetCPTByLastConfigurationId();
        }
        public List<IDP> GetDPByLastConfigurationId()
        {
            throw new System.NotImplementedException();
        }

        public List<ICPT> GetCPTByLastConfigurationId()
        {
            throw new System.NotImplementedException();
        }

        public bool SaveConfiguration(IConfiguration config)
        {
            // Insert picks the table from the object's runtime type, so a Configuration passed as
            // IConfiguration lands in the Configuration table; one inserted row gives true.
            return _db.Insert(config) > 0;
        }

        public bool SaveCPT(ICPT cpt)
        {
            return _db.Insert(cpt) > 0;
        }
        public bool UpdateCpt(ICPT cpt)
        {
            // Update finds the row by primary key; when no row has that key, zero rows change and
            // the result is false.
            return _db.Update(cpt) > 0;
        }
        public bool SaveDP(IDP dp)
        {
            return _db.Insert(dp) > 0;
        }
        public bool UpdateDp(IDP dp)
        {
            return _db.Update(dp) > 0;
        }
        public bool SaveDPElement(IDPElement DPElement)
        {
            return _db.Insert(DPElement) > 0;
        }

        public bool SaveCPTElement(ICPTElement CPTElement)
        {
            return _db.Insert(CPTElement) > 0;
        }

        public bool UpdateConfiguration(IConfiguration configuration)
        {
            return _db.Update(configuration) > 0;
        }

        public bool SaveTrincea(ITrincea trincea)
        {
            return _db.Insert(trincea) > 0;
        }
        public bool UpdateTrincea(ITrincea trincea)
        {
            return _db.Update(trincea) > 0;
        }

        public ITrincea GetLastTrincea()
        {
            return _db.Table<Trincea>().Last();
        }

        public bool SaveTrinceaElement(ITrinceaElement trinceaElement)
        {
            return _db.Insert(trinceaElement) > 0;
        }

        public IList<ITrinceaElement> GetAllTrinceaElement(int id)
        {
            return new List<ITrinceaElement>(_db.Table<TrinceaElement>().Where(x => x.TrinceaId == id).ToList());

        }

        public IList<ITrincea> GetTrinceaByConfigurationId(int id)
        {
            // Same filter pattern as CPT and DP: every Trincea whose ConfigurationId equals id.
            return new List<ITrincea>(_db.Table<Trincea>().Where(x => x.ConfigurationId == id).ToList());

        }

        public bool DeleteConfiguration(IConfiguration configuration)
        {
            // Removes only the configuration row, matched by primary key; its CPT, DP and Trincea
            // rows are not touched here.
            return _db.Delete(configuration) > 0;
        }
    }
}
