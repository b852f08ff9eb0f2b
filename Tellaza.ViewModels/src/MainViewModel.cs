/*
 * Drives sign-in. LoginAsync requires both fields, asks the repository for a user matching the
 * credentials, and stores that user's Id in settings. It then reuses Load to move on. Load
 * navigates to the privacy view only when settings report a logged-in state, so it also covers a
 * start where a user is already signed in. Registration only navigates to the view registered
 * under the LoginViewController key.
 */
using Acr.UserDialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using Ixneno.Common;
using System;
using System.Runtime;
using System.Threading.Tasks;

namespace Tellaza.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        private INavigationService _navigationService;
        private ILoginRepository _loginRepository;
        private string _email;
        private string _password;
        private ISettings _settings;
        private IUserDialogs _userDialogs;
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                Set(ref _email, value);
            }
        }
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                Set(ref _password, value);
            }
        }
        public MainViewModel(INavigationService navigationService, ILoginRepository loginRepository, ISettings settings, IUserDialogs userDialogs)
        {
            _navigationService = navigationService;
            _loginRepository = loginRepository;
            _settings = settings;
            _userDialogs = userDialogs;
        }
        /// <summary>
        /// Depends only on the settings state, not on this view model's fields. If settings report
        /// no login, nothing happens.
        /// </summary>
        public void Load()
        {
            if(_settings.IsLoggedIn())
            {
                _navigationService.NavigateTo(NameDefinitionViewController.PrivacyViewController);
            }
        }
        public async Task LoginAsync()
        {
            // Catches null or empty values only; whitespace-only input still reaches the
            // repository.
            if (String.IsNullOrEmpty(Email) || String.IsNullOrEmpty(Password))
            {
                _userDialogs.Alert("Inserire user name o password", "Error", "OK");
                return;
            }
            try
            {
                var user = await _loginRepository.GetUserAsync(Email, Password);
                if (user != null)
                {
                    // Saving comes before Load, so navigation happens only if IsLoggedIn then
                    // reflects the stored Id.
                    _settings.Save(user.Id);
                    Load();
                }
                else
                {
                    // A null user means the credentials matched no account.
                    _userDialogs.Alert("user name o password errata", "Error", "OK");
                }
            }
            catch (Exception ex)
            {
                // After the alert the exception is rethrown, so callers of LoginAsync still
                // observe the failure.
                _userDialogs.Alert("Si è verificato un errore", "Error", "OK");
                throw ex;
            }
        }
        public void Registration()
        {
            _navigationService.NavigateTo(NameDefinitionViewController.LoginViewController);
        }
    }
}
