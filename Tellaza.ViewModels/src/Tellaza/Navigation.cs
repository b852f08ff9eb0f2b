/*
 * Maps trial-type strings to the screen keys passed to the navigation service.
 * NameDefinitionViewController holds the keys as static strings. Navigation uses two switches, one
 * selecting a trial's settings screen and one selecting its data-entry screen. Both match exact,
 * case-sensitive type names and return "" for types that have no screen or are unknown.
 */
namespace Tellaza
{
    public class NameDefinitionViewController
    {
        public NameDefinitionViewController()
        {
        }

        /// <summary>
        /// These are public static fields, not constants or readonly fields. Assigning one anywhere
        /// changes the key for every later lookup.
        /// </summary>
        public static string MainViewController = "MainViewController";
        public static string LoginViewController = "LoginViewController";
        public static string CptViewController = "CptViewController";
        public static string DPViewController = "DPViewController";
        public static string CPTSettingsViewController = "CPTSettingsViewController";
        public static string DPSettingsViewController = "DPSettingsViewController";
        public static string MapsViewController = "MapsViewController";
        public static string TrinceaEsplorativaViewController = "TrinceaEsplorativaViewController";
        public static string TabBarViewController = "TabBarViewController";
        public static string TrinceaSettingsViewController = "TrinceaSettingsViewController";
        public static string PrivacyViewController = "PrivacyViewController";
        public static string ClosedViewController = "ClosedViewController";
    }
    public static class Navigation
    {

        /// <summary>
        /// MapsViewModel and TrialsViewModel call this with a configuration's TrialType. A null or
        /// differently cased value, such as "cpt", falls through to default and returns "".
        /// </summary>
        public static string GetSettingsController(string descrizione)
        {
            switch (descrizione)
            {
                case "CPT":
                    return NameDefinitionViewController.CPTSettingsViewController;
                case "DP":
                    return NameDefinitionViewController.DPSettingsViewController;
                // These four types have no settings screen yet, so they return the same "" as
                // default.
                case "SPT":
                    return "";
                case "DMT":
                    return "";
                case "PRESSIOMETRO":
                    return "";
                case "CAMPIONAMENTO":
                    return "";
                case "TRINCEA ESPLORATIVA":
                    return NameDefinitionViewController.TrinceaSettingsViewController;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Covers the same type names as GetSettingsController but returns the data-entry screen
        /// rather than the settings screen. Its visibility is internal.
        /// </summary>
        internal static string GetController(string description)
        {
            switch (description)
            {
                case "CPT":
                    return NameDefinitionViewController.CptViewController;
                case "DP":
                    return NameDefinitionViewController.DPViewController;
                case "SPT":
                    return "";
                case "DMT":
                    return "";
                case "PRESSIOMETRO":
                    return "";
                case "CAMPIONAMENTO":
                    return "";
                case "TRINCEA ESPLORATIVA":
                    return NameDefinitionViewController.TrinceaEsplorativaViewController;
                default:
                    return "";
            }
        }
    }
}
