/*
 * Starts the user web service on a loopback port once per test class and drives it through three
 * clients: the login repository, a typed REST client and a dictionary-based repository. The
 * fixture binds to port 0, reads the address the server actually got, passes it to the REST client
 * directly and stores it in DefaultSettings.BaseUrl. The repositories are built without a URL. All
 * tests share one running service, so each one works with its own e-mail address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Ixneno.Common;
using Ixneno.WebService;
using Microsoft.AspNetCore.Builder;
using Tellaza.Data;
using Tellaza.Data.Models;
using Tellaza.Data.Repository;
using UserService;
using Xunit;

namespace Ixneno.WebService.Tests
{
    public class UserServiceFixture : IAsyncLifetime
    {
        public WebApplication App;
        public string Url;

        public async Task InitializeAsync()
        {
            // Port 0 makes the operating system pick a free port, so the real address is only
            // known from App.Urls after StartAsync has run.
            App = UserServiceApp.Create(new[] { "--urls", "http://127.0.0.1:0" });
            await App.StartAsync();
            Url = App.Urls.First();
            // This is a static setting, so every later test in the process sees this address.
            DefaultSettings.BaseUrl = Url;
        }

        public async Task DisposeAsync() => await App.DisposeAsync();
    }

    public class UserRestService : RestService<User>
    {
        private string _baseUrl;
        public UserRestService(string baseUrl) { _baseUrl = baseUrl; }
        public override string BaseUrl => _baseUrl;
        public override string WebServiceMethod => "user/{0}";
    }

    public class UserWebServiceTests : IClassFixture<UserServiceFixture>
    {
        private UserServiceFixture _service;
        public UserWebServiceTests(UserServiceFixture service) { _service = service; }

        [Fact]
        public async Task SignUpThenSignInFindsOnlyTheRightPassword()
        {
            ILoginRepository repository = new ConfigurationRepository();
            // The '+' and '&' have special meanings in URLs, so finding the user again shows they
            // arrived intact.
            Assert.True(await repository.SetUserAsyc(new User { Name = "Mario", SurName = "Rossi", Email = "mario+1@example.it", Password = "segreta&1" }));

            var user = await repository.GetUserAsync("mario+1@example.it", "segreta&1");
            Assert.Equal("Rossi", user.SurName);
            Assert.False(string.IsNullOrEmpty(user.Id));
            // A password that is only a prefix of the right one gives null, not a user.
            Assert.Null(await repository.GetUserAsync("mario+1@example.it", "segreta"));
        }

        [Fact]
        public async Task RestServicePostsFindsGetsPutsAndDeletes()
        {
            var rest = new UserRestService(_service.Url);
            // An empty id with true creates the item; the update further down passes the real id
            // with false.
            Assert.True(await rest.SaveTodoItemAsync(new User { Name = "Anna", Email = "anna@example.it" }, string.Empty, true));
            // FindAsync takes a raw query string with its leading '?'. Single fails unless exactly
            // one user matches.
            var anna = (await rest.FindAsync("?Email=anna@example.it")).Single();
            Assert.Contains(await rest.GetAllAsync(), u => u.Id == anna.Id);

            anna.SurName = "Bianchi";
            Assert.True(await rest.SaveTodoItemAsync(anna, anna.Id, false));
            // Ids come back as strings but GetByIdAsyc takes an int, so this relies on them being
            // numeric.
            Assert.Equal("Bianchi", (await rest.GetByIdAsyc(int.Parse(anna.Id))).SurName);

            Assert.True(await rest.DeleteTodoItemAsync(anna.Id));
            Assert.Empty(await rest.FindAsync("?Email=anna@example.it"));
            // A missing id gives null through this client, whereas ConfigurationRepository throws
            // for user 999 in the last test.
            Assert.Null(await rest.GetByIdAsyc(int.Parse(anna.Id)));

            // The service no longer has her, so a second put or delete is refused.
            Assert.False(await rest.SaveTodoItemAsync(anna, anna.Id, false));
            Assert.False(await rest.DeleteTodoItemAsync(anna.Id));
        }

        [Fact]
        public async Task WebServiceRepositoryPostsFindsAndGets()
        {
            var repository = new ConfigurationRepository();
            // Fields are posted as name/value pairs, and FindAsync takes its criteria the same
            // way.
            Assert.True(await repository.PostAsync(new Dictionary<string, string> { { "Name", "Luca" }, { "Email", "luca@example.it" } }));
            var luca = (await repository.FindAsync(new Dictionary<string, string> { { "Email", "luca@example.it" } })).Single();
            Assert.Equal("Luca", (await repository.GetByIdAsycAsync(int.Parse(luca.Id))).Name);
            Assert.Contains(await repository.GetAllAsync(), u => u.Id == luca.Id);
        }

        [Fact]
        public async Task WebServiceRepositoryThrowsOnFailingStatus()
        {
            // The service has no resource "equipmentcpt" and no user 999.
            await Assert.ThrowsAsync<HttpRequestException>(() => new BaseRepository<EquipmentCPT>().PostAsync(new Dictionary<string, string> { { "Name", "x" } }));
            await Assert.ThrowsAsync<HttpRequestException>(() => new ConfigurationRepository().GetByIdAsycAsync(999));
        }
    }
}
