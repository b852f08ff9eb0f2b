/*
 * One TrinceaElement table row. TrinceaId holds the parent Trincea's Id used by
 * GetAllTrinceaElement, alongside numeric length, pressure and vane shear readings and free-text
 * fields.
 */
using Ixneno.Common;
using SQLite;

namespace Tellaza.Data.Models
{
    public class TrinceaElement: ITrinceaElement
    {
        [SQLite.PrimaryKeyAttribute, SQLite.AutoIncrementAttribute]
        public int Id { get; set; }

        public int TrinceaId { get; set; }

        public double Lenght { get; set; }

        public double Pression { get; set; }

        public double VaneShear { get; set; }

        public string Stratum { get; set; }
        
        public string SampeComment { get; set; }

        public string Note { get; set; }
    }
}
