/*
 * Plain holder of two strings and a visibility flag; the repository stores no table for it.
 */
using Ixneno.Common;

namespace Tellaza.Data.Models
{
    public class TrialModel: ITrialModel
    {
        public string Codice { get; set; }
        public string Descrizione { get; set; }
        public bool visible { get; set; }
    }
}
