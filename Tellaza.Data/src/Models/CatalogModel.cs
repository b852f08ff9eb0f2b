/*
 * Plain data holder with string properties for a machine name, a detail name and several links. It
 * carries no SQLite attributes and is not among the tables the repository creates.
 */
using Ixneno.Common;

namespace Tellaza.Data.Models
{
    public class CatalogModel: ICatologModel
    {
        public string MachineName { get; set; }

        public string MachineDetailName { get; set; }

        public string PhotoLink { get; set; }

        public string DetailsLink { get; set; }

        public string DimensionLInk { get; set; }

        public string CertificationLink { get; set; }

        public string AccessoriesLink { get; set; }

    }
}
