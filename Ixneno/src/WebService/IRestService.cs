using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixneno.WebService
{
    /// <summary>
    /// CRUD contract that RestService implements, typed by record.
    /// </summary>
    public interface IRestService<T>
    {
        string BaseUrl { get; }
        string WebServiceMethod { get; }
        Task<IList<T>> GetAllAsync();
        Task<T> GetByIdAsyc(int id);
        Task<IList<T>> FindAsync(string parameter);
        Task<bool> DeleteTodoItemAsync(string id);
        /// <summary>
        /// isNewItem selects POST when true and PUT when false. The result tells whether the
        /// service took it.
        /// </summary>
        Task<bool> SaveTodoItemAsync(T item, string id, bool isNewItem);
    }
}
