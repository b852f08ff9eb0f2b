/*
 * Builds the app's object graph once, in the constructor. The locator provider is pointed at
 * SimpleIoc.Default, four service interfaces are bound to concrete classes, and twelve view models
 * are registered by their own type. Each property asks ServiceLocator.Current for its view model,
 * so the first read creates the instance with its constructor dependencies resolved, and later
 * reads return that same instance.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using Ixneno.Common;
using Tellaza.Data.DatabaseEntity;
using Tellaza.Data.Repository;

namespace Tellaza.ViewModels
{
    /// <summary>
    /// The app's start: registers the repositories, the settings and every view model in
    /// SimpleIoc and makes it the ServiceLocator. The host registers INavigationService,
    /// IUserDialogs and IDatabaseConnection before creating it. View models are shared
    /// instances, because they hand state to each other.
    /// </summary>
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            // The provider is set before any registration, so the properties below resolve through
            // SimpleIoc.Default.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<IDatabaseRepository, DatabaseRepository>();
            SimpleIoc.Default.Register<ITrialRepository, TrialFakeRepository>();
            // Sign-in goes through ConfigurationRepository, the class the console example also
            // uses for form posts, searches and GetUserAsync.
            SimpleIoc.Default.Register<ILoginRepository, ConfigurationRepository>();
            SimpleIoc.Default.Register<ISettings, FileSettings>();

            // Registering creates nothing yet; each view model is built on the first GetInstance
            // call, which needs the host's registrations to be in place by then.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<LoginViewModel>();
            SimpleIoc.Default.Register<PrivacyViewModel>();
            SimpleIoc.Default.Register<TrialsViewModel>();
            SimpleIoc.Default.Register<CalendarViewModel>();
            SimpleIoc.Default.Register<MapsViewModel>();
            SimpleIoc.Default.Register<CatalogViewModel>();
            SimpleIoc.Default.Register<SettingsViewModel>();
            SimpleIoc.Default.Register<CPTViewModel>();
            SimpleIoc.Default.Register<DPViewModel>();
            SimpleIoc.Default.Register<TrinceaViewModel>();
            SimpleIoc.Default.Register<ClosedViewModel>();
        }

        /// <summary>
        /// Every read goes through ServiceLocator.Current, so these properties return the shared
        /// instances described above rather than new objects.
        /// </summary>
        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();
        public LoginViewModel Login => ServiceLocator.Current.GetInstance<LoginViewModel>();
        public PrivacyViewModel Privacy => ServiceLocator.Current.GetInstance<PrivacyViewModel>();
        public TrialsViewModel Trials => ServiceLocator.Current.GetInstance<TrialsViewModel>();
        public CalendarViewModel Calendar => ServiceLocator.Current.GetInstance<CalendarViewModel>();
        public MapsViewModel Maps => ServiceLocator.Current.GetInstance<MapsViewModel>();
        public CatalogViewModel Catalog => ServiceLocator.Current.GetInstance<CatalogViewModel>();
        public SettingsViewModel Settings => ServiceLocator.Current.GetInstance<SettingsViewModel>();
        public CPTViewModel CPT => ServiceLocator.Current.GetInstance<CPTViewModel>();
        public DPViewModel DP => ServiceLocator.Current.GetInstance<DPViewModel>();
        public TrinceaViewModel Trincea => ServiceLocator.Current.GetInstance<TrinceaViewModel>();
        public ClosedViewModel Closed => ServiceLocator.Current.GetInstance<ClosedViewModel>();
    }
}
