/*
 * One CPTElement table row. CPTId holds the parent CPT's Id that GetAllCPTElement filters on, next
 * to a length and three integer readings.
 */
using Ixneno.Common;
using SQLite;

namespace Tellaza.Data.Models
{
    public class CPTElement: ICPTElement
    {
        [SQLite.PrimaryKeyAttribute, SQLite.AutoIncrementAttribute]
        public int Id { get; set; }

        public int CPTId { get; set; }

        public double Lenght { get; set; }

        public int Rp { get; set; }

        public int RpRi { get; set; }

        public int Rt { get; set; }
    }
}
