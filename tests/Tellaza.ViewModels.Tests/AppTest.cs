using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Ixneno.Common;
using Microsoft.AspNetCore.Builder;
using Tellaza.Data;
using Tellaza.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tellaza.ViewModels.Tests
{
    /// <summary>
    /// The user service on loopback, shared by the tests; DefaultSettings.BaseUrl points at it.
    /// </summary>
    public class UserServiceFixture : IAsyncLifetime
    {
        private WebApplication _app;

        public async Task InitializeAsync()
        {
            _app = UserService.UserServiceApp.Create(new[] { "--urls", "http://127.0.0.1:0" });
            await _app.StartAsync();
            DefaultSettings.BaseUrl = _app.Urls.First();
        }

        public Task DisposeAsync() => _app.StopAsync();
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<UserServiceFixture>
    {
    }

    /// <summary>
    /// Each test starts the app afresh through the example's host, with a new SQLite file under
    /// a temporary HOME.
    /// </summary>
    [Collection("app")]
    public abstract class AppTest
    {
        protected readonly StringWriter Output = new StringWriter();
        private readonly string _home = Path.Combine(Path.GetTempPath(), "tellaza-" + Guid.NewGuid().ToString("N"));
        protected Shell Shell;

        protected AppTest()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Start();
        }

        protected void Start()
        {
            Environment.SetEnvironmentVariable("HOME", _home);
            Directory.CreateDirectory(Path.Combine(_home, "Documents"));
            Shell = Shell.Start(Output);
        }

        protected ViewModelLocator Vm => Shell.Locator;
        protected IDatabaseRepository Db => SimpleIoc.Default.GetInstance<IDatabaseRepository>();
        protected string Page => Shell.Navigation.CurrentPageKey;

        protected void Run(params string[] lines)
        {
            foreach (var line in lines)
                Shell.Execute(line);
        }

        /// <summary>
        /// A new series of the kind on the date, step 0.2 over 1 m, saved from its settings page.
        /// </summary>
        protected void Plan(string kind, DateTime date)
        {
            Vm.Trials.NavigateTo(kind, date);
            Vm.Settings.Intervall = "0.2";
            Vm.Settings.Lenght = "1";
            Vm.Settings.Save();
        }
    }
}
