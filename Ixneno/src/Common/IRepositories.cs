using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixneno.Common
{
    /// <summary>
    /// The trial kinds offered to the user.
    /// </summary>
    public interface ITrialRepository
    {
        IList<ITrialModel> GetTrialsAsync();
    }

    /// <summary>
    /// Sign in (null when no user matches) and sign up.
    /// </summary>
    public interface ILoginRepository
    {
        Task<IUserModel> GetUserAsync(string email, string password);
        Task<bool> SetUserAsyc(IUserModel user);
    }

    /// <summary>
    /// Remembers the signed-in user.
    /// </summary>
    public interface ISettings
    {
        bool IsLoggedIn();
        void Save(string userId);
    }

    public interface IConfigurationRepository
    {
    }
}
