/*
 * One CPT table row, tied to its parent Configuration through ConfigurationId, with a latitude and
 * longitude.
 */
using Ixneno.Common;
using SQLite;

namespace Tellaza.Data.Models
{
    public class CPT: ICPT
    {
        [SQLite.PrimaryKeyAttribute, SQLite.AutoIncrementAttribute]
        public int Id { get; set; }

        public int ConfigurationId { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
