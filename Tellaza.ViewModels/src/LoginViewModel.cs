/*
 * Collects registration fields bound from a view and, in SetUser, checks that the two password
 * entries match before passing a new User built from those fields to the login repository. The
 * repository's boolean result is returned unchanged. A password mismatch or any exception shows an
 * alert dialog and yields false instead. Each property setter goes through the base Set so bound
 * views are told about changes.
 */
using Acr.UserDialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using Ixneno.Common;
using Tellaza.Data.Models;
using System;
using System.Threading.Tasks;

namespace Tellaza.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        private INavigationService _navigationService;
        private ILoginRepository _loginRepository;
        private string _name;
        private string _surName;
        private string _email;
        private string _password;
        private string _confirmPassword;
        private IUserDialogs _userDialogs;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                Set(ref _name, value);
            }
        }
        public string SurName
        {
            get
            {
                return _surName;
            }
            set
            {
                Set(ref _surName, value);
            }
        }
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
        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                Set(ref _confirmPassword, value);
            }
        }
        public LoginViewModel(INavigationService navigationService, ILoginRepository loginRepository, IUserDialogs userDialogs)
        {
            _navigationService = navigationService;
            _loginRepository = loginRepository;
            _userDialogs = userDialogs;
        }
        /// <summary>
        /// Uses string equality, so two null passwords count as matching and the save still runs.
        /// The result is false whenever an alert is shown.
        /// </summary>
        public async Task<bool> SetUser()
        {
            if(Password == ConfirmPassword)
            {
                try
                {
                    // A fresh User is built on every call from whatever the bound properties hold
                    // at that moment, with no further checks on the fields.
                    var result = await _loginRepository.SetUserAsyc(new User()
                    {
                        Email = Email,
                        Name = Name,
                        SurName = SurName,
                        Password = Password
                    });
                    return result;
                }
                catch
                {
                    // The catch takes any exception from the repository and reports it only
                    // through this dialog. The caller sees just the false result.
                    _userDialogs.Alert("si è verificato un errore durante il salvataggio dei dati ", "Error", "OK");
                    return false;
                }
            }
            // Reached only on a mismatch, since both branches above return.
            _userDialogs.Alert("le password non sono uguali ", "Error", "OK");
            return false;
        }
    }
}
