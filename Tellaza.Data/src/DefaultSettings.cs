/*
 * Holds one static base URL that any code can reassign; instances carry no state.
 */
namespace Tellaza.Data
{
    public class DefaultSettings
    {
        public DefaultSettings()
        {
        }
        public static string BaseUrl = "http://api-test.example/";
    }
}
