/*
 * Exports one stored field-test configuration to a CSV file and then passes the file on through
 * FileManager. ExportTrialAsync chooses the test kind from the configuration. It reads each
 * recorded test and its measurement rows through MainActivity.DaUtil and turns them into rows of
 * cells, while a matching header builder turns the configuration into label/value pairs. CreateCsv
 * then places the header block and the measurement block side by side, line by line, passing every
 * cell through Cell. ExportTrialAsync must store the separator in the static field before
 * CreateCsv or Cell run, and every instance shares that field.
 */
using Android.Content;
using AndroidHUD;
using Ixneno.Common;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace DrateRix.Activities.TestsList
{
    using MainActivity = global::DrateRix.MainActivity;
    public class ExportCsvFile
    {
        /// <summary>
        /// Set at the start of each ExportTrialAsync call and read by CreateCsv and Cell; being
        /// static, the value written by the latest call is the one every instance sees.
        /// </summary>
        private static string _separator;
        /// <summary>
        /// One FileManager per exporter instance, so the object that writes the CSV is the same one
        /// asked to send it afterwards.
        /// </summary>
        public FileManager FileManager { get; } = new FileManager();

        /// <summary>
        /// Shows a busy overlay, builds the rows for the configuration's TrialType and waits one
        /// second. It then writes the CSV into FileManager's storage directory, named after
        /// TrialName with a csv extension, hides the overlay and sends the file. Only the three
        /// TrialType strings in the switch are handled; for any other value nothing is built or
        /// written.
        /// </summary>
        public async Task ExportTrialAsync(IConfiguration config, Context context, string separator)
        {
            // The overlay stays up through the wait and the file write, and each case branch
            // dismisses it before the send call.
            AndHUD.Shared.Show(context, "Loading...", -1, MaskType.Clear);
            _separator = separator;
            // Running position of the current test among all tests of the configuration; it is
            // incremented before use, so three tests get title cells " 1 / 3", " 2 / 3" and " 3 /
            // 3".
            int index = 0;

            switch (config.TrialType)
            {
                case "CPT":
                    var allCptLine = new List<string[]>();
                    // Each CPT test adds one title row (kind, position, latitude, longitude), one
                    // column-name row and one row per stored element, so a test with 5 elements
                    // adds 7 rows, and a test with none still adds its two rows.
                    var cPTs = MainActivity.DaUtil.GetCPTByConfigurationId(config.Id);
                    foreach (var cPT in cPTs)
                    {
                        index++;
                        // The invariant culture keeps the decimal mark a point whatever the device
                        // locale, so a latitude prints as 45.12 rather than 45,12.
                        allCptLine.Add(new string[] { "CPT", $" {index} / {cPTs.Count}", $"Lat: {cPT.Latitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")}", $"Lon: {cPT.Longitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")}" });

                        var allCPTElements = MainActivity.DaUtil.GetAllCPTElement(cPT.Id);
                        allCptLine.Add(new string[] { "Depth", "Rp", "Rp+Rl", "Rt" });
                        foreach (var cptElement in allCPTElements)
                        {
                            // Depth is formatted like the coordinates, while Rp, RpRi and Rt use
                            // their default interpolation with a leading space.
                            allCptLine.Add(new string[] { cptElement.Lenght.ToString(CultureInfo.InvariantCulture).Replace(",", "."), $" {cptElement.Rp}", $" {cptElement.RpRi}", $" {cptElement.Rt}" });
                        }
                    }

                    await Task.Delay(1000);
                    // The whole CSV text is built in memory before CreateFile writes it, with the
                    // header pairs on the left of each line and the test rows to their right.
                    await FileManager.CreateFile(FileManager.StorageDirectory(), config.TrialName, "csv", CreateCsv(CreateCptHeader(config, context), allCptLine).ToString());
                    AndHUD.Shared.Dismiss(context);
                    // Sending comes only after the awaited write has finished and the overlay has
                    // been dismissed.
                    FileManager.SentFileAsAttachment(context);
                    break;

                case "DP":
                    var alldptLine = new List<string[]>();
                    // DP rows follow the CPT pattern, but the title row starts with the
                    // configuration's Regulation and each data row has two cells, depth and
                    // Number.
                    var dPS = MainActivity.DaUtil.GetDPByConfigurationId(config.Id);
                    foreach (var dp in dPS)
                    {
                        index++;
                        alldptLine.Add(new string[] { $" " + config.Regulation, $" {index} / {dPS.Count}", $"Lat: {dp.Latitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")}", $"Lon: {dp.Longitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")}" });
                        var allDPElements = MainActivity.DaUtil.GetAllDPElement(dp.Id);
                        alldptLine.Add(new string[] { "Depth", "No" });
                        foreach (var dpelement in allDPElements)
                        {
                            alldptLine.Add(new string[] { dpelement.Lenght.ToString(CultureInfo.InvariantCulture).Replace(",", "."), $" {dpelement.Number}" });
                        }
                    }
                    await Task.Delay(1000);
                    await FileManager.CreateFile(FileManager.StorageDirectory(), config.TrialName, "csv", CreateCsv(CreateDpHeader(config, context), alldptLine).ToString());
                    AndHUD.Shared.Dismiss(context);
                    FileManager.SentFileAsAttachment(context);
                    break;

                case "TRINCEA ESPLORATIVA":
                    var allTeLine = new List<string[]>();
                    // Trench tests use a six-column layout: depth and two more numeric values
                    // formatted like depth, then the three text fields.
                    var trincea = MainActivity.DaUtil.GetTrinceaByConfigurationId(config.Id);
                    foreach (var trinceatrial in trincea)
                    {
                        index++;
                        allTeLine.Add(new string[] { "TRINCEA ESPLORATIVA", $" {index} / {trincea.Count}", $"Lat: {trinceatrial.Latitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")}", $"Lon: {trinceatrial.Longitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")}" });
                        var allTeDataPoints = MainActivity.DaUtil.GetAllTrinceaElement(trinceatrial.Id);
                        allTeLine.Add(new string[] { "Depht (M)", "VST (kPa)", "Pocket Penetrometer (kPa)", "Soil Classiﬁcation", "Type of Sampling", "Note" });
                        foreach (var trinceaElement in allTeDataPoints)
                        {
                            // Stratum, SampeComment and Note go out as stored; CreateCsv quotes a
                            // cell that holds the separator, so the later cells keep their column.
                            allTeLine.Add(new string[] { trinceaElement.Lenght.ToString(CultureInfo.InvariantCulture).Replace(",", "."), trinceaElement.VaneShear.ToString(CultureInfo.InvariantCulture).Replace(",", "."), trinceaElement.Pression.ToString(CultureInfo.InvariantCulture).Replace(",", "."), trinceaElement.Stratum, trinceaElement.SampeComment, trinceaElement.Note });
                        }
                    }
                    await Task.Delay(1000);
                    await FileManager.CreateFile(FileManager.StorageDirectory(), config.TrialName, "csv", CreateCsv(CreateTrenchHeader(config), allTeLine).ToString());
                    AndHUD.Shared.Dismiss(context);
                    FileManager.SentFileAsAttachment(context);
                    break;
            }

        }
        /// <summary>
        /// Merges two row lists into one CSV text: row i of allLines (the two-cell header block) is
        /// followed on the same line by a separator and row i of allTrialLine. The loop runs over
        /// whichever list is longer, so neither block is cut short.
        /// </summary>
        private static StringBuilder CreateCsv(List<string[]> allLines, List<string[]> allTrialLine)
        {
            StringBuilder csvDoc = new StringBuilder();
            // With separator ";", a CPT header has 25 rows; if the tests produce only 10 rows, the
            // last 15 lines hold just the header pair followed by a trailing ";".
            if (allLines.Count > allTrialLine.Count)
            {
                for (int i = 0; i < allLines.Count; i++)
                {
                    csvDoc.Append(string.Join(_separator, allLines[i].Select(Cell)));
                    csvDoc.Append(_separator);
                    if (allTrialLine.Count > i)
                        csvDoc.Append(string.Join(_separator, allTrialLine[i].Select(Cell)));
                    csvDoc.AppendLine();
                }
            }
            else
            {
                // Here the test rows are as many or more; a trench header of 13 rows with 40 test
                // rows gives 27 lines that start with empty header cells.
                for (int i = 0; i < allTrialLine.Count; i++)
                {
                    if (allLines.Count > i)
                        csvDoc.Append(string.Join(_separator, allLines[i].Select(Cell)));
                    else
                        csvDoc.Append(string.Join(_separator, new string[] { "", "" }));

                    csvDoc.Append(_separator);
                    csvDoc.AppendLine(string.Join(_separator, allTrialLine[i].Select(Cell)));
                }
            }
            return csvDoc;
        }

        /// <summary>
        /// Every cell goes through Ixneno.Utility.CsvCell with the current static separator, which
        /// is why _separator has to be set before CreateCsv runs.
        /// </summary>
        private static string Cell(string value) => Ixneno.Utility.CsvCell(value, _separator);

        /// <summary>
        /// Builds the 25 label/value pairs of the CPT header from the configuration. Numeric values
        /// use the invariant culture, followed by a space and their unit. Dates use the "d" short
        /// date format of the current culture, so the date text differs with the device locale.
        /// </summary>
        static List<string[]> CreateCptHeader(IConfiguration configuration, Context context)
        {
            // Brand names other than the manual one get a "Tellaza " prefix; the manual brand
            // gets a single space instead.
            string etype = configuration.EquipmentBrand == context.Resources.GetString(Resource.String.TellazaManual) ? " " : "Tellaza ";
            var Data = new List<string[]>();
            Data.Add(new string[] { "Date", $"{ configuration.Date.ToString("d")}" });
            Data.Add(new string[] { "Operator", $"{ configuration.Operator}" });
            Data.Add(new string[] { "Assistant ", $"{ configuration.Assistant}" });
            Data.Add(new string[] { "Company", $"{ configuration.Company}" });
            Data.Add(new string[] { "Type of Test", $"{ configuration.TrialName}" });
            Data.Add(new string[] { "Customer", $"{ configuration.Buyer}" });
            Data.Add(new string[] { "Latitude", $"{ configuration.Latitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".") }" });
            Data.Add(new string[] { "Longitude", $"{ configuration.Longitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".") }" });
            Data.Add(new string[] { "Equipment Type", $"{ etype + configuration.EquipmentBrand}" });
            Data.Add(new string[] { "Max Thrust Capacity", $"{ configuration.MaxThrust.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.MaxThrustUnit}" });
            Data.Add(new string[] { "Max Extraction Capacity", $"{ configuration.Extraction.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.ExtractionUnit}" });
            Data.Add(new string[] { "Calibration Date", $"{ configuration.CalibrationDate.ToString("d")}" });
            Data.Add(new string[] { "Cone Area", $"{ configuration.TipArea.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.TipAreaUnit}" });
            Data.Add(new string[] { "Friction Sleeve Area", $"{ configuration.SideArea.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.SideAreaUnit}" });
            Data.Add(new string[] { "Rod Length", $"{ configuration.Lenght.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.LenghtUnit}" });
            Data.Add(new string[] { "Rod Interval of Reading", $"{ configuration.Intervall.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.IntervallUnit}" });
            Data.Add(new string[] { "Rod Diameter", $"{ configuration.Diameter.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.DiameterUnit}" });
            Data.Add(new string[] { "Weight of External Rod", $"{ configuration.ExternalMass.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.ExternalMassUnit}" });
            Data.Add(new string[] { "Weight of Internal Rod", $"{ configuration.InternalMass.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.InternalMassUnit}" });
            Data.Add(new string[] { "Rod Weight", $"{ configuration.Mass.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.MassUnit}" });
            Data.Add(new string[] { "Altitude", $"{ configuration.Altitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.AltitudeUnit}" });
            Data.Add(new string[] { "Temperature", $"{ configuration.Temperature.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.TemperatureUnit}" });
            Data.Add(new string[] { "Weather", $"{ configuration.Weather}" });
            Data.Add(new string[] { "water Table Depht", $"{ configuration.DepthStratum.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.DepthStratumUnit}" });
            Data.Add(new string[] { "Note", $"{ configuration.Note}" });
            return Data;
        }

        /// <summary>
        /// Builds the 23 DP header pairs. Unlike the CPT header it adds the DP type, the cone angle
        /// (with no unit) and the hammer values, and leaves out thrust, extraction, calibration
        /// date and the external and internal rod weights.
        /// </summary>
        static List<string[]> CreateDpHeader(IConfiguration configuration, Context context)
        {
            string etype = configuration.EquipmentBrand == context.Resources.GetString(Resource.String.TellazaManual) ? " " : "Tellaza ";
            var Data = new List<string[]>();
            Data.Add(new string[] { "Date", $"{ configuration.Date.ToString("d")}" });
            Data.Add(new string[] { "Operator", $"{ configuration.Operator}" });
            Data.Add(new string[] { "Assistant ", $"{ configuration.Assistant}" });
            Data.Add(new string[] { "Company", $"{ configuration.Company}" });
            Data.Add(new string[] { "Type of Test", $"{ configuration.TrialName}" });
            Data.Add(new string[] { "Customer", $"{ configuration.Buyer}" });
            Data.Add(new string[] { "Latitude", $"{ configuration.Latitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")}" });
            Data.Add(new string[] { "Longitude", $"{ configuration.Longitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")}" });
            // An extra space is added after etype here, so a non-manual brand B gets two spaces
            // between the prefix and B, and the manual brand is preceded by two spaces.
            Data.Add(new string[] { "Equipment Type", $"{ etype + " " + configuration.EquipmentBrand}" });
            Data.Add(new string[] { "Type of DP", $"{ configuration.Regulation}" });
            Data.Add(new string[] { "Cone Area", $"{ configuration.TipArea.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.TipAreaUnit}" });
            Data.Add(new string[] { "Cone Angle", $"{ configuration.TipAngle.ToString(CultureInfo.InvariantCulture).Replace(",", ".")}" });
            Data.Add(new string[] { "Rod Length", $"{ configuration.Lenght.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.LenghtUnit}" });
            Data.Add(new string[] { "Rod Interval of Reading", $"{ configuration.Intervall.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.IntervallUnit}" });
            Data.Add(new string[] { "Rod Diameter", $"{ configuration.Diameter.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.DiameterUnit}" });
            Data.Add(new string[] { "Rod Weight", $"{ configuration.Mass.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.MassUnit}" });
            Data.Add(new string[] { "Hammer Weight", $"{ configuration.MalletMass.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.MalletMassUnit}" });
            Data.Add(new string[] { "Hammer Fall Height", $"{ configuration.MalletProfondity.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.MalletProfondityUnit}" });
            Data.Add(new string[] { "Altitude", $"{ configuration.Altitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.AltitudeUnit}" });
            Data.Add(new string[] { "Temperature", $"{ configuration.Temperature.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.TemperatureUnit}" });
            Data.Add(new string[] { "Weather", $"{ configuration.Weather}" });
            Data.Add(new string[] { "water Table Depht", $"{ configuration.DepthStratum.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.DepthStratumUnit}" });
            Data.Add(new string[] { "Note", $"{ configuration.Note}" });
            return Data;
        }

        /// <summary>
        /// Builds the 13 trench header pairs. It takes no context because it has no equipment row,
        /// and latitude and longitude end with a degree sign instead of a unit field.
        /// </summary>
        internal static List<string[]> CreateTrenchHeader(IConfiguration configuration)
        {
            var Data = new List<string[]>();
            Data.Add(new string[] { "Date", $"{ configuration.Date.ToString("d")}" });
            Data.Add(new string[] { "Operator", $"{ configuration.Operator}" });
            Data.Add(new string[] { "Assistant", $"{ configuration.Assistant}" });
            Data.Add(new string[] { "Company", $"{ configuration.Company}" });
            Data.Add(new string[] { "Trench Pit", $"{ configuration.TrialName}" });
            Data.Add(new string[] { "Customers", $"{ configuration.Buyer}" });
            Data.Add(new string[] { "Latitude", $"{ configuration.Latitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} °" });
            Data.Add(new string[] { "Longitude", $"{ configuration.Longitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} °" });
            Data.Add(new string[] { "Altitude", $"{ configuration.Altitude.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} {configuration.AltitudeUnit}" });
            Data.Add(new string[] { "Weather", $"{ configuration.Weather}" });
            Data.Add(new string[] { "Temperature", $"{ configuration.Temperature.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} { configuration.TemperatureUnit}" });
            Data.Add(new string[] { "watertable Depht", $"{ configuration.DepthStratum.ToString(CultureInfo.InvariantCulture).Replace(",", ".")} { configuration.DepthStratumUnit}" });
            Data.Add(new string[] { "Note", $"{ configuration.Note}" });
            return Data;
        }
    }
}
