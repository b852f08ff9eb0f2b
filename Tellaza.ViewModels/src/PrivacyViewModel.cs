/*
 * Backs a privacy screen. It can show and hide a loading indicator, show an alert warning that the
 * app cannot be used without acceptance, and navigate to the tab bar screen.
 */
using Acr.UserDialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using System;
using System.Threading.Tasks;

namespace Tellaza.ViewModels
{
    public class PrivacyViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IUserDialogs _userDialogs;

        public PrivacyViewModel(INavigationService navigationService, IUserDialogs userDialogs)
        {
            _navigationService = navigationService;
            _userDialogs = userDialogs;
        }

        public void GoToTabBar()
        {
            _navigationService.NavigateTo(NameDefinitionViewController.TabBarViewController);
        }

        public void Loading()
        {
            _userDialogs.ShowLoading();
        }
        public void HideLoading()
        {
            _userDialogs.HideLoading();
        }

        /// <summary>
        /// Completes only when the user dismisses the alert, so awaiting callers resume after that.
        /// </summary>
        public async Task ShowMessageAsync()
        {
            await _userDialogs.AlertAsync("se non accetti l'applicazione non potrà essere utilizzata");
        }
    }
}
