// Stands in for the user web service at DefaultSettings.BaseUrl, which cannot be had here.
// Start: dotnet run --project stubs/UserService -- --urls http://127.0.0.1:5080
namespace UserService
{
    public class Program
    {
        public static void Main(string[] args)
        {
            UserServiceApp.Create(args).Run();
        }
    }
}
