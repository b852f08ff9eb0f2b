/*
 * One DPElement table row. DPId holds the parent DP's Id used by GetAllDPElement, plus a length
 * and an integer Number.
 */
using Ixneno.Common;
using SQLite;

namespace Tellaza.Data.Models
{
    public class DPElement: IDPElement
    {
        [SQLite.PrimaryKeyAttribute, SQLite.AutoIncrementAttribute]
        public int Id { get; set; }

        public int DPId { get; set; }

        public double Lenght { get; set; }

        public int Number { get; set; }
    }
}
