using Ixneno.WebService;
using Tellaza.Data;

namespace Ixneno.Common
{
    /// <summary>
    /// Web repository of one resource of the user web service at DefaultSettings.BaseUrl; the
    /// resource is named after the record type.
    /// </summary>
    public class BaseRepository<T> : WebServiceBaseRepository<T>
    {
        public override string BaseUrl => DefaultSettings.BaseUrl.TrimEnd('/');
        public override string WebServiceMethod => typeof(T).Name.ToLowerInvariant();
    }
}
