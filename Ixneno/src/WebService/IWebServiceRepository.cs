/*
 * Describes an asynchronous repository for a web service at BaseUrl and WebServiceMethod that
 * queries and posts with string key-value parameters.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixneno.WebService
{
    public interface IWebServiceRepository<T>
    {
        Task<IList<T>> GetAllAsync();

        Task<T> GetByIdAsycAsync(int id);

        Task<IList<T>> FindAsync(Dictionary<string, string> parameters);

        Task<bool> PostAsync(Dictionary<string, string> parameters);
        string BaseUrl { get; }
        string WebServiceMethod { get; }


    }
}
