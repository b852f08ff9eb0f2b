/*
 * Declares storage for configurations and their runs. Runs are fetched by configuration id and
 * readings by the run's id, saves and updates report success as a bool, and ViewModelLocator binds
 * this interface to DatabaseRepository.
 */
using System.Collections.Generic;

namespace Ixneno.Common
{
    /// <summary>
    /// Storage of configurations and their CPT, DP and trench runs with their readings.
    /// </summary>
    public interface IDatabaseRepository
    {
        IList<ICPT> GetCPTByConfigurationId(int id);
        IList<IDP> GetDPByConfigurationId(int id);
        IConfiguration GetConfigurationById(int id);
        /// <summary>
        /// The trench viewer indexes this list by position and reads Count on it.
        /// </summary>
        IList<ITrincea> GetTrinceaByConfigurationId(int id);
        IList<IConfiguration> GetAllTrailsConfiguration();
        IList<IConfiguration> FindTrailsConfiguration(string searchString);
        ICPT GetLastCPT();
        IList<IDPElement> GetAllDPElement(int id);
        IList<ICPTElement> GetAllCPTElement(int id);
        IDP GetLastDP();
        IConfiguration GetLastConfiguration();
        IList<IDP> GetDPByLastConfigurationId();
        IList<ICPT> GetCPTByLastConfigurationId();
        ITrincea GetLastTrincea();
        /// <summary>
        /// The trench viewer passes a trench's Id here, not a configuration id, and sorts the
        /// result itself.
        /// </summary>
        IList<ITrinceaElement> GetAllTrinceaElement(int id);
        int GetDPElementCount();
        int GetCPTElementCount();
        int GetTrinceaElementCount();
        bool SaveConfiguration(IConfiguration config);
        bool SaveCPT(ICPT cpt);
        bool SaveDP(IDP dp);
        bool SaveDPElement(IDPElement DPElement);
        bool SaveCPTElement(ICPTElement CPTElement);
        bool SaveTrincea(ITrincea trincea);
        bool SaveTrinceaElement(ITrinceaElement trinceaElement);
        bool UpdateConfiguration(IConfiguration configuration);
        bool DeleteConfiguration(IConfiguration configuration);
    }
}
