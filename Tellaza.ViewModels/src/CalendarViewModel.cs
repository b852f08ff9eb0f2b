/*
 * Backs the calendar page. It keeps the open trial configurations in Trials, offers an action
 * sheet of trial types for a chosen date, and opens a configuration's settings page. Navigation
 * goes through SettingsViewModel and TrialsViewModel, both fetched from the service locator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using CommonServiceLocator;
using Ixneno.Common;
using Tellaza.Data.Models;
using Tellaza.Data.Repository;

namespace Tellaza.ViewModels
{
    public class CalendarViewModel : ViewModelBase
    {
        private INavigationService _navigationService;
        private IUserDialogs _userDialogs;
        private IDatabaseRepository _databseRepository;

        /// <summary>
        /// Filled only by GetAllConfiguration; it stays null until that runs.
        /// </summary>
        public List<Configuration> Trials;
        public CalendarViewModel(INavigationService navigationService,IUserDialogs userDialogs,IDatabaseRepository databaseRepo)
        {
            _navigationService = navigationService;
            _userDialogs = userDialogs;
            _databseRepository = databaseRepo;
        }

        /// <summary>
        /// The configuration is handed to SettingsViewModel before navigating, so it is already set
        /// when the page for its TrialType opens.
        /// </summary>
        public void NavigateTo(Configuration configuration)
        {
            ServiceLocator.Current.GetInstance<SettingsViewModel>().SetTrialNameControllerDestination(configuration);
           _navigationService.NavigateTo(Navigation.GetSettingsController(configuration.TrialType ));
        }

        public void ShowAlert(string descrizione)
        {
            _userDialogs.Alert(descrizione); 
        }

        /// <summary>
        /// Adds one entry per trial, and each entry navigates with that trial's description and the
        /// given date. The 10×10 icon is loaded and awaited once per trial before its entry is
        /// added.
        /// </summary>
        public async Task AddActionAsync(DateTime date)
        {
            var trials = ServiceLocator.Current.GetInstance<TrialsViewModel>().GetAllTrials();
            var actionsheet = new ActionSheetConfig();
            foreach(var trial in trials)
            {               
                actionsheet.Add(trial.Descrizione,()=> ServiceLocator.Current.GetInstance<TrialsViewModel>().NavigateTo(trial.Descrizione,date), await Splat.BitmapLoader.Current.LoadFromResource("note.png", 10, 10));
            }
            actionsheet.SetCancel("cancel"); 
            actionsheet.SetTitle("Seleziona una prova"); 
            _userDialogs.ActionSheet(actionsheet);
        }

        /// <summary>
        /// Only configurations not marked Close are kept. An empty repository result gives an empty
        /// list, not null.
        /// </summary>
        public void GetAllConfiguration()
        {
            var trials = _databseRepository.GetAllTrailsConfiguration();
            if (trials.Any())
            {
                Trials = trials.Cast<Tellaza.Data.Models.Configuration>().ToList();
                Trials = Trials.Where(x => !x.Close).ToList();
            }
            else Trials = new List<Configuration>();
            
        }
        public void DeleteConfiguration(Configuration configuration)
        {
            _databseRepository.DeleteConfiguration(configuration); 
        }
    }

}
