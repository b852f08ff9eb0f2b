/*
 * One Trincea table row, tied to a Configuration by ConfigurationId, with a latitude and
 * longitude.
 */
using Ixneno.Common;
using SQLite;

namespace Tellaza.Data.Models
{
    public class Trincea: ITrincea
    {
        [SQLite.PrimaryKeyAttribute, SQLite.AutoIncrementAttribute]
        public int Id { get; set; }

        public int ConfigurationId { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
