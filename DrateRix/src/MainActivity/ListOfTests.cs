using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Tellaza.Data.Repository;

namespace DrateRix.Activities.MainActivity
{
    /// <summary>
    /// The kinds of test that can be started, by name.
    /// </summary>
    public class ListOfTests
    {
        /// <summary>
        /// The visible trial types in the repository's order: CPT, DP, TRINCEA ESPLORATIVA. The
        /// pickers map positions 0, 1 and 2 to their configuration screens by this order.
        /// </summary>
        public List<string> AvailableTets(Context context)
        {
            return new TrialFakeRepository().GetTrialsAsync().Select(x => x.Descrizione).ToList();
        }
    }
}
