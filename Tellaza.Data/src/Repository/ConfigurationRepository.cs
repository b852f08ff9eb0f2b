using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixneno.Common;
using Tellaza.Data.Models;

namespace Tellaza.Data.Repository
{
    /// <summary>
    /// Web repository over User (BaseRepository). As ILoginRepository it signs in by finding the
    /// user by email and password (null when none matches) and signs up by posting the user.
    /// </summary>
    public class ConfigurationRepository:BaseRepository<User>,IConfigurationRepository,ILoginRepository
    {
        public async Task<IUserModel> GetUserAsync(string email, string password)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("Email", email);
            parameters.Add("Password", password);
            var users = await FindAsync(parameters);
            return users.FirstOrDefault();
        }

        public async Task<bool> SetUserAsyc(IUserModel user)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("Name", user.Name);
            parameters.Add("SurName", user.SurName);
            parameters.Add("Email", user.Email);
            parameters.Add("Password", user.Password);
            return await PostAsync(parameters);
        }
    }
}
