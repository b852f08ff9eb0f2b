using Ixneno.Common;
using Tellaza.Data.Models;

namespace Tellaza.Data.Repository
{
    /// <summary>
    /// All behaviour comes from BaseRepository over User; this class adds none.
    /// </summary>
    public class ConfigurationRepository:BaseRepository<User>,IConfigurationRepository
    {
    }
}
