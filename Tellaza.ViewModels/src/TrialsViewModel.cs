/*
 * Loads the trial list through ITrialRepository and starts navigation to a trial's settings
 * screen. Before navigating, it passes the trial's description and date to the shared
 * SettingsViewModel.
 */
using System;
using System.Collections.Generic;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using Ixneno.Common;
using CommonServiceLocator;
using Acr.UserDialogs;

namespace Tellaza.ViewModels
{
    public class TrialsViewModel : ViewModelBase
    {
        INavigationService _navigationService;
        IUserDialogs _userDialogs;
        ITrialRepository _trialRepository;

        public TrialsViewModel(INavigationService navigationService, IUserDialogs userDialogs, ITrialRepository trialRepository)
        {
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            _trialRepository = trialRepository;
           
        }

        public IList<ITrialModel> GetAllTrials()
        {
            try
            {
                // The repository result is returned directly as an IList. Despite its name, this
                // call is not awaited.
                return _trialRepository.GetTrialsAsync();
            }
            catch (Exception ex)
            {
                // Any exception shows an Italian error alert and is then rethrown, so callers
                // still see the failure.
                _userDialogs.Alert("si è verificato un errore durante il cfaricamento dei dati ", "Error", "OK");
                throw ex;
            }
        }

        public void NavigateTo(string Descrizione, DateTime trialDate)
        {
            // Stores the destination before navigating, by the same rule as
            // MapsViewModel.NavigateTo. A description with no settings screen navigates with "".
            ServiceLocator.Current.GetInstance<SettingsViewModel>().SetTrialNameControllerDestination(Descrizione, trialDate);
            _navigationService.NavigateTo(Navigation.GetSettingsController(Descrizione));
        }

    }
}
