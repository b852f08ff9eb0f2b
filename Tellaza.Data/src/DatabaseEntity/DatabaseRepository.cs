/*
 * Stores trial configurations and their measurement records in one SQLite database, reached
 * through a connection obtained from the service locator. Configuration rows are the parents: CPT,
 * DP and Trincea rows point to one through ConfigurationId, and each element row points to its
 * CPT, DP or Trincea through CPTId, DPId or TrinceaId. The constructor must run before any query,
 * since it creates every table the methods read. Several getters return a new empty object or list
 * when the table has no rows, instead of querying it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellaza.Data.Models;
using Ixneno.Common;
using CommonServiceLocator;
using System.Xml.Serialization;
using SQLite;
using Ixneno;

namespace Tellaza.Data.DatabaseEntity
{
    public class DatabaseRepository : IDatabaseRepository
    {
        /// <summary>
        /// Single connection shared by every method; it is opened once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly SQLiteConnection _dbConn;
        
        public DatabaseRepository()
        {
            // An IDatabaseConnection must be registered with the service locator before this
            // repository is constructed.
            _dbConn = ServiceLocator.Current.GetInstance<IDatabaseConnection>().DbConnection("Tellaza.db", "group.com.ixneno.Tellaza");
            // sqlite-net's CreateTable creates a missing table and adds columns for new properties
            // without dropping rows, so running it on every construction keeps stored data.
            _dbConn.CreateTable<Configuration>();
            _dbConn.CreateTable<DP>();
            _dbConn.CreateTable<CPT>();
            _dbConn.CreateTable<Trincea>();
            _dbConn.CreateTable<CPTElement>();
            _dbConn.CreateTable<DPElement>();
            _dbConn.CreateTable<TrinceaElement>();
        }
        public IList<ICPT> GetCPTByConfigurationId(int id)
        {
            if (!_dbConn.Table<CPT>().Any())
            return new List<ICPT>();

            return _dbConn.Table<CPT>().Where(x => x.ConfigurationId == id).ToList<ICPT>();
        }

        public IList<IDP> GetDPByConfigurationId(int id)
        {
            if (!_dbConn.Table<DP>().Any())
                return new List<IDP>();

            return _dbConn.Table<DP>().Where(x => x.ConfigurationId == id).ToList<IDP>();
        }

        /// <summary>
        /// The two empty cases differ: an empty table yields a new Configuration with Id 0, while a
        /// table without the requested Id yields null from FirstOrDefault.
        /// </summary>
        public IConfiguration GetConfigurationById(int id)
        {
            if (!_dbConn.Table<Configuration>().Any())
                return new Configuration();

            return _dbConn.Table<Configuration>().Where(x => x.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Unlike the CPT and DP versions, this has no Any() check; an empty table still yields an
        /// empty list from Where.
        /// </summary>
        public IList<ITrincea> GetTrinceaByConfigurationId(int id)
        {
            return _dbConn.Table<Trincea>().Where(x => x.ConfigurationId == id).ToList<ITrincea>();
        }

        public IList<IConfiguration> GetAllTrailsConfiguration()
        {
            if (!_dbConn.Table<Configuration>().Any())
            {
                return new List<IConfiguration>();
            }
            else
            {
                return _dbConn.Table<Configuration>().ToList<IConfiguration>();
            }
        }


        /// <summary>
        /// Tests searchString against the upper-cased TrialName, TrialType and Buyer columns and
        /// against Date, and keeps every configuration for which any of the four tests passes.
        /// </summary>
        public IList<IConfiguration> FindTrailsConfiguration(string searchString)
        {
            return _dbConn.Table<Configuration>().Where(
                x => x.TrialName.ToUpper().Contains(searchString) 
                || x.TrialType.ToUpper().Contains(searchString)
                || x.Buyer.ToUpper().Contains(searchString)
                || x.Date.Equals(searchString)).ToList<IConfiguration>();
        }

        /// <summary>
        /// LastOrDefault enumerates the table query and returns the final row it yields; no
        /// ordering is applied here. An empty table gives a new CPT with Id 0 rather than null.
        /// GetLastDP, GetLastConfiguration and GetLastTrincea follow the same pattern.
        /// </summary>
        public ICPT GetLastCPT()
        {
            if (!_dbConn.Table<CPT>().Any())
                return new CPT();

            return _dbConn.Table<CPT>().LastOrDefault();
        }

        public IList<IDPElement> GetAllDPElement(int id)
        {
            return _dbConn.Table<DPElement>().Where(x => x.DPId == id).ToList<IDPElement>();
        }

        public IList<ICPTElement> GetAllCPTElement(int id)
        {
            return _dbConn.Table<CPTElement>().Where(x => x.CPTId == id).ToList<ICPTElement>();
        }

        public IDP GetLastDP()
        {
            if (!_dbConn.Table<DP>().Any())
                return new DP();

            return _dbConn.Table<DP>().LastOrDefault();
        }

        public IConfiguration GetLastConfiguration()
        {
            if (!_dbConn.Table<Configuration>().Any())
                return new Configuration();

            return _dbConn.Table<Configuration>().LastOrDefault();
        }

        /// <summary>
        /// With no configurations, GetLastConfiguration returns a new one with Id 0, so this
        /// returns the DP rows whose ConfigurationId is 0.
        /// </summary>
        public IList<IDP> GetDPByLastConfigurationId()
        {
            var id = GetLastConfiguration().Id;
            return GetDPByConfigurationId(id);
        }

        public IList<ICPT> GetCPTByLastConfigurationId()
        {
            var id = GetLastConfiguration().Id;
            return GetCPTByConfigurationId(id);
        }

        public ITrincea GetLastTrincea()
        {
            if (!_dbConn.Table<Trincea>().Any())
                return new Trincea();

            return _dbConn.Table<Trincea>().LastOrDefault();
        }

        public IList<ITrinceaElement> GetAllTrinceaElement(int id)
        {
            return _dbConn.Table<TrinceaElement>().Where(x => x.TrinceaId == id).ToList<ITrinceaElement>();
        }

        /// <summary>
        /// Counts every element in the table, not only those belonging to one DP.
        /// </summary>
        public int GetDPElementCount()
        {
            return _dbConn.Table<DPElement>().Count();
        }

        public int GetCPTElementCount()
        {
            return _dbConn.Table<CPTElement>().Count();
        }

        public int GetTrinceaElementCount()
        {
            return _dbConn.Table<TrinceaElement>().Count();
        }

        /// <summary>
        /// InsertOrReplace writes the Id too, so Id 0 creates or replaces the row with Id 0; an
        /// existing Id replaces that whole row. The result is true when at least one row was affected.
        /// </summary>
        public bool SaveConfiguration(IConfiguration config)
        {
            return _dbConn.InsertOrReplace(config) > 0;
        }

        /// <summary>
        /// Follows the same InsertOrReplace rule as SaveConfiguration. sqlite-net maps the object
        /// by its runtime type, so the ICPT passed in reaches the CPT table only when it is a CPT.
        /// </summary>
        public bool SaveCPT(ICPT cpt)
        {
            return _dbConn.InsertOrReplace(cpt) > 0;
        }

        public bool SaveDP(IDP dp)
        {
            return _dbConn.InsertOrReplace(dp) > 0;
        }

        public bool SaveDPElement(IDPElement DPElement)
        {
            return _dbConn.InsertOrReplace(DPElement) > 0;
        }

        public bool SaveCPTElement(ICPTElement CPTElement)
        {
            return _dbConn.InsertOrReplace(CPTElement) > 0;
        }

        public bool SaveTrincea(ITrincea trincea)
        {
            return _dbConn.InsertOrReplace(trincea) > 0;
        }

        public bool SaveTrinceaElement(ITrinceaElement trinceaElement)
        {
            return _dbConn.InsertOrReplace(trinceaElement) > 0;
        }

        /// <summary>
        /// Update matches the row by its primary key. If no row has that Id, nothing changes and
        /// the result is false.
        /// </summary>
        public bool UpdateConfiguration(IConfiguration configuration)
        {
            return _dbConn.Update(configuration) > 0;
        }

        /// <summary>
        /// Delete also removes by primary key and returns false when no row had that Id.
        /// </summary>
        public bool DeleteConfiguration(IConfiguration configuration)
        {
            return _dbConn.Delete(configuration) > 0;
        }
    }
}
