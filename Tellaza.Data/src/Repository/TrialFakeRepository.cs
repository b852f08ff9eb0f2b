/*
 * Builds a hard-coded, in-memory list of trial types and returns only those whose visible flag is
 * true. Each call creates new TrialModel objects, so changes a caller makes never reach later
 * calls.
 */
using System.Collections.Generic;
using System.Linq;
using Ixneno.Common;
using Tellaza.Data.Models;

namespace Tellaza.Data.Repository
{
    public class TrialFakeRepository : ITrialRepository
    {
        /// <summary>
        /// Created on the first read of Parameters; every later read returns that same instance, so
        /// the property never yields null.
        /// </summary>
        private Dictionary<string, string> _parameters;
        public Dictionary<string, string> Parameters
        {
            get
            {
                if (_parameters == null)
                {
                    _parameters = new Dictionary<string, string>();
                }
                return _parameters;
            }
        }
        public IList<ITrialModel> GetTrialsAsync()
        {
            List<ITrialModel> type = new List<ITrialModel>();
            type.Add(new TrialModel()
            {
                Descrizione = "CPT",
                visible = true
            });
            type.Add(new TrialModel()
            {
                Descrizione = "DP",
                visible = true
            });
            type.Add(new TrialModel()
            {
                Descrizione = "SPT",
            });
            type.Add(new TrialModel()
            {
                Descrizione = "DMT",
            });
            type.Add(new TrialModel()
            {
                Descrizione = "PRESSIOMETRO",
            });
            type.Add(new TrialModel()
            {
                Descrizione = "CAMPIONAMENTO",
            });
            type.Add(new TrialModel()
            {
                Descrizione = "TRINCEA ESPLORATIVA",
                visible = true
            });
            // The filter keeps the original order. CPT, DP and TRINCEA ESPLORATIVA set visible
            // explicitly, while the other entries rely on TrialModel's default.
            return type.Where(t => t.visible).ToList();
        }
    }
}
