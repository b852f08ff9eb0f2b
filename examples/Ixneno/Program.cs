/*
 * Drives the user web service from the console against the base URL given as the first argument.
 * It creates two users, one as a form post through ConfigurationRepository and one as JSON through
 * UserRestService, then lists them, finds the second by email, reads it by id, changes its
 * surname, deletes it, lists again and signs in with the first user's credentials. Each step
 * prints its result, with records serialized to JSON.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixneno.WebService;
using Newtonsoft.Json;
using Tellaza.Data;
using Tellaza.Data.Models;
using Tellaza.Data.Repository;

namespace Ixneno.Example
{
    /// <summary>
    /// RestService over the resource "user"; {0} takes the id or the query.
    /// </summary>
    public class UserRestService : RestService<User>
    {
        private string _baseUrl;
        public UserRestService(string baseUrl)
        {
            // Trimmed the same way as BaseRepository's BaseUrl, so both clients start from the
            // same root.
            _baseUrl = baseUrl.TrimEnd('/');
        }
        public override string BaseUrl => _baseUrl;
        public override string WebServiceMethod => "user/{0}";
    }

    /// <summary>
    /// Usage: dotnet run --project examples/Ixneno -- http://127.0.0.1:5080
    /// </summary>
    public class Program
    {
        public static async Task Main(string[] args)
        {
            // BaseRepository reads DefaultSettings.BaseUrl, so it is set before any repository
            // call; running without an argument fails here on args[0].
            DefaultSettings.BaseUrl = args[0];
            var rest = new UserRestService(args[0]);
            var repository = new ConfigurationRepository();

            Console.WriteLine("post (form): " + await repository.PostAsync(new Dictionary<string, string> { { "Name", "Mario" }, { "SurName", "Rossi" }, { "Email", "mario@example.it" }, { "Password", "segreta" } }));
            Console.WriteLine("post (json): " + await rest.SaveTodoItemAsync(new User { Name = "Anna", SurName = "Verdi", Email = "anna@example.it", Password = "chiave" }, string.Empty, true));
            Console.WriteLine("list: " + JsonConvert.SerializeObject(await rest.GetAllAsync()));
            var found = await repository.FindAsync(new Dictionary<string, string> { { "Email", "anna@example.it" } });
            Console.WriteLine("find: " + JsonConvert.SerializeObject(found));
            // The lookup by id takes an int, so the string Id of the first search match is parsed;
            // an empty result makes found[0] throw.
            var user = await rest.GetByIdAsyc(int.Parse(found[0].Id));
            Console.WriteLine("get by id: " + JsonConvert.SerializeObject(user));
            user.SurName = "Bianchi";
            // The bool chooses the request kind: true with an empty id created a record above,
            // false with user.Id updates this one.
            Console.WriteLine("put: " + await rest.SaveTodoItemAsync(user, user.Id, false));
            Console.WriteLine("after put: " + JsonConvert.SerializeObject(await repository.GetByIdAsycAsync(int.Parse(user.Id))));
            Console.WriteLine("delete: " + await rest.DeleteTodoItemAsync(user.Id));
            Console.WriteLine("after delete: " + JsonConvert.SerializeObject(await repository.GetAllAsync()));
            // The delete removed only the second user, so the first one's credentials can still
            // sign in here.
            Console.WriteLine("sign in: " + JsonConvert.SerializeObject(await repository.GetUserAsync("mario@example.it", "segreta")));
        }
    }
}
