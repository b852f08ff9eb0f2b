/*
 * One DP table row, linked to its parent Configuration by ConfigurationId, with a latitude and
 * longitude.
 */
using Ixneno.Common;
using SQLite;

namespace Tellaza.Data.Models
{
    public class DP: IDP
    {
        [SQLite.PrimaryKeyAttribute, SQLite.AutoIncrementAttribute]
        public int Id { get; set; }

        public int ConfigurationId { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
