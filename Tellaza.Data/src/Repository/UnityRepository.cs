/*
 * Serves fixed lookup data: uppercase unit labels for length, pressure, temperature, weight,
 * N-based and area units, soil classification labels, EquipmentCPT and EquipmentDP preset records,
 * and a check on whether one number divides another. Every getter builds and returns a new list on
 * each call, so a caller may sort, filter or edit its copy without touching what other callers
 * get. Lists keep insertion order. Both equipment getters end with an "Altro" record whose fields
 * are empty strings, and every numeric equipment figure is stored as a string with a dot as
 * decimal separator.
 */
using Tellaza.Data.Models;
using System;
using System.Collections.Generic;

namespace Tellaza.Data.Repository
{
    /// <summary>
    /// The class has no fields, so calls share no state and may run in any order.
    /// </summary>
    public static class UnityRepository
    {
        /// <summary>
        /// Metric labels come first, from largest to smallest (DAM to MM), then non-metric ones
        /// from smallest to largest (INCH to YARD). GetAllAreaUnit mirrors this order index for
        /// index.
        /// </summary>
        public static List<string> GetAllLenghtDimensionUnit()
        {
            var result = new List<string>();
            result.Add("DAM");
            result.Add("M");
            result.Add("DM");
            result.Add("CM");
            result.Add("MM");
            result.Add("INCH");
            result.Add("HAND");
            result.Add("SPAN");
            result.Add("FOOT");
            result.Add("CUBIT");
            result.Add("YARD");
            return result;
        }

        /// <summary>
        /// Seven labels. "TORR (MMHG)" carries a space and parentheses, so matching a stored label
        /// must compare the whole string, not just its first word.
        /// </summary>
        public static List<string> GetAllPressionUnit()
        {
            var result = new List<string>();
            result.Add("PA");
            result.Add("BAR");
            result.Add("MPA");
            result.Add("KGF/MQ");
            result.Add("AT");
            result.Add("ATM");
            result.Add("TORR (MMHG)");
            return result;
        }

        /// <summary>
        /// Each label begins with the degree sign, so a match against a plain "C", "K" or "F"
        /// fails.
        /// </summary>
        public static List<string> GetAllTemperatureUnit()
        {
            var result = new List<string>();
            // \u00B0 is the degree sign, so the file itself holds only ASCII characters.
            result.Add("\u00B0C");
            result.Add("\u00B0K");
            result.Add("\u00B0F");
            return result;
        }

        /// <summary>
        /// Eight labels, none repeated, returned in the order added.
        /// </summary>
        public static List<string> GetAllWheightUnit()
        {
            var result = new List<string>();
            result.Add("T");
            result.Add("Q");
            result.Add("MG");
            result.Add("KG");
            result.Add("HG");
            result.Add("DAG");
            result.Add("G");
            result.Add("DG");
            return result;
        }

        /// <summary>
        /// Each of the seventeen entries is a group code, " - ", then a description. OL and OH each
        /// appear twice with different descriptions, so the code alone does not identify an entry
        /// and the full string has to serve as the key.
        /// </summary>
        public static List<string> GetSoilClassifications()
        {
            var result = new List<string>();
            result.Add("GW - Well-graded gravel");
            result.Add("GP - Poorly graded gravel");
            result.Add("GM - Silty Gravel");
            result.Add("GC - Clayey gravel");
            result.Add("SW - Well-graded sand");
            result.Add("SP - Poorly graded sand");
            result.Add("SM - Silty sand");
            result.Add("SC - Clayey sand");
            result.Add("CL - Lean clay");
            result.Add("ML - Silt");
            result.Add("OL - Organic clay");
            result.Add("OL - Organic silt");
            result.Add("CH - Fat clay");
            result.Add("MH - Elastic silt");
            result.Add("OH - Organic clay");
            result.Add("OH - Organic silt");
            result.Add("PT - Peat");

            return result;
        }

        /// <summary>
        /// Labels for the newton and its prefixed multiples and fractions.
        /// </summary>
        public static List<string> GetAllPowerUnit()
        {
            var result = new List<string>();
            result.Add("GN");
            result.Add("MN");
            result.Add("KN");
            result.Add("HN");
            result.Add("DAN");
            result.Add("N");
            result.Add("DN");
            result.Add("MN");
            return result;
        }

        /// <summary>
        /// Each label is the matching length label with Q appended, in the same order, so index i
        /// here pairs with index i in GetAllLenghtDimensionUnit.
        /// </summary>
        public static List<string> GetAllAreaUnit()
        {
            var result = new List<string>();
            result.Add("DAMQ");
            result.Add("MQ");
            result.Add("DMQ");
            result.Add("CMQ");
            result.Add("MMQ");
            result.Add("INCHQ");
            result.Add("HANDQ");
            result.Add("SPANQ");
            result.Add("FOOTQ");
            result.Add("CUBITQ");
            result.Add("YARDQ");
            return result;
        }

        /// <summary>
        /// Divides a by b, turns the quotient into text and reports whether that text parses as an
        /// Int32, so it tests the printed quotient rather than a remainder. For example, 6/3 prints
        /// "2" and returns true, 7/2 prints "3.5" and returns false, and -6/3 prints "-2" and
        /// returns true. A zero b gives an infinite or NaN quotient whose text is not an integer,
        /// so the result is false. A quotient beyond Int32 range, such as 1e10, also fails to parse
        /// and returns false.
        /// </summary>
        public static bool IsDivisible(double a, double b)
        {
            int p = 0;
            if (Int32.TryParse(Convert.ToString(a / b), out p))
            {
                return true;
            }
            return false;
        }


        #region EquipmentCPT
        /// <summary>
        /// Returns eight presets in a fixed order with "Altro" last. EquipmentBrand is unique
        /// across this list, so it can serve as the selection key.
        /// </summary>
        public static List<EquipmentCPT> GetAllEquipmentCpt()
        {
            var result = new List<EquipmentCPT>();
            // Only EquipmentBrand, MaxThrust and Extraction differ between presets. Tip and side
            // area, length, interval, diameter and both masses are the same in every entry except
            // Altro. Extraction exceeds MaxThrust in each entry, for example 120 against 100 here.
            result.Add(new EquipmentCPT()
            {
                EquipmentBrand = "TG 63-100 STAT. DYN.",
                MaxThrust = "100",
                Extraction = "120",
                TipArea = "10",
                SideArea = "150",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "36",
                ExternalMass = "6.5",
                InternalMass = "1.5"
            });
            result.Add(new EquipmentCPT()
            {
                EquipmentBrand = "TG 63-200 STAT.",
                MaxThrust = "200",
                Extraction = "205",
                TipArea = "10",
                SideArea = "150",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "36",
                ExternalMass = "6.5",
                InternalMass = "1.5"
            });
            // Each "STAT." preset and its "STAT. DYN." twin (63-200, 63-150, 73-200) carry
            // identical figures, so only the brand text tells them apart.
            result.Add(new EquipmentCPT()
            {
                EquipmentBrand = "TG 63-200 STAT. DYN.",
                MaxThrust = "200",
                Extraction = "205",
                TipArea = "10",
                SideArea = "150",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "36",
                ExternalMass = "6.5",
                InternalMass = "1.5"
            });

            result.Add(new EquipmentCPT()
            {
                EquipmentBrand = "TG 63-150 STAT.",
                MaxThrust = "150",
                Extraction = "160",
                TipArea = "10",
                SideArea = "150",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "36",
                ExternalMass = "6.5",
                InternalMass = "1.5"
            });

            result.Add(new EquipmentCPT()
            {
                EquipmentBrand = "TG 63-150 STAT. DYN.",
                MaxThrust = "150",
                Extraction = "160",
                TipArea = "10",
                SideArea = "150",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "36",
                ExternalMass = "6.5",
                InternalMass = "1.5"
            });

            result.Add(new EquipmentCPT()
            {
                EquipmentBrand = "TG 73-200 STAT.",
                MaxThrust = "200",
                Extraction = "250",
                TipArea = "10",
                SideArea = "150",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "36",
                ExternalMass = "6.5",
                InternalMass = "1.5"
            });
            result.Add(new EquipmentCPT()
            {
                EquipmentBrand = "TG 73-200 STAT. DYN.",
                MaxThrust = "200",
                Extraction = "250",
                TipArea = "10",
                SideArea = "150",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "36",
                ExternalMass = "6.5",
                InternalMass = "1.5"
            });
            // Every field is an empty string rather than null, so code reading these figures as
            // numbers must handle "" before parsing.
            result.Add(new EquipmentCPT()
            {
                EquipmentBrand = "Altro",
                MaxThrust = "",
                Extraction = "",
                TipArea = "",
                SideArea = "",
                Lenght = "",
                Intervall = "",
                Diameter = "",
                ExternalMass = "",
                InternalMass = ""
            }

                );
            return result;
        }
        #endregion

        #region EquipmentDP
        /// <summary>
        /// Returns fourteen presets ending with Altro. EquipmentBrand repeats here: TG 30-20 and TG
        /// 73-200 STAT. DYN. appear twice, and three other brands appear three times. A selection
        /// must therefore key on brand together with EquipmentType, a pair that is unique across
        /// the list.
        /// </summary>
        public static List<EquipmentDP> GetAllEquipmentDp()
        {
            var result = new List<EquipmentDP>();


                // This is the only DPM-A preset and the only one with the smaller figures:
                // interval 0.1, diameter 22, mass 3, tip area 10 and mallet regulation 20.
                result.Add(new EquipmentDP
                {
                    EquipmentBrand = "TG 30-20",
                    EquipmentType = "DPM-A",
                    MalletMass = "30",
                   MalletRegulation = "20",
                    Lenght = "1",
                    Intervall = "0.1",
                    Diameter = "22",
                    Mass = "3",
                    TipArea = "10",
                    TipAngle = "90"
                });

            


            // From here on the figures depend on EquipmentType alone. DPM is mallet 30, regulation
            // 50 and tip area 15; DPH is 50, 50 and 15; DPSH is 63.5, 75 and 20. Length 1,
            // interval 0.2, diameter 32, mass 6.2 and tip angle 90 are shared by all of them.
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 30-20",
                EquipmentType = "DPM",
                MalletMass = "30",
                MalletRegulation = "50",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "15",
                TipAngle = "90"
            });
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 63-100 DYN.",
                EquipmentType = "DPM",
                MalletMass = "30",
                MalletRegulation = "50",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "15",
                TipAngle = "90"
            });
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 63-100 DYN.",
                EquipmentType = "DPH",
                MalletMass = "50",
                MalletRegulation = "50",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "15",
                TipAngle = "90"
            });
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 63-100 DYN.",
                EquipmentType = "DPSH",
                MalletMass = "63.5",
                MalletRegulation = "75",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "20",
                TipAngle = "90"
            });
            // TG 63-100, 63-200 and 73-200 STAT. DYN. also appear in the CPT list, so one brand
            // string can name presets in both lists.
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 63-100 STAT. DYN.",
                EquipmentType = "DPM",
                MalletMass = "30",
                MalletRegulation = "50",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "15",
                TipAngle = "90"
            });
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 63-100 STAT. DYN.",
                EquipmentType = "DPH",
                MalletMass = "50",
                MalletRegulation = "50",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "15",
                TipAngle = "90"
            });
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 63-100 STAT. DYN.",
                EquipmentType = "DPSH",
                MalletMass = "63.5",
                MalletRegulation = "75",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "20",
                TipAngle = "90"
            });
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 63-200 STAT. DYN.",
                EquipmentType = "DPM",
                MalletMass = "30",
                MalletRegulation = "50",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "15",
                TipAngle = "90"
            });
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 63-200 STAT. DYN.",
                EquipmentType = "DPH",
                MalletMass = "50",
                MalletRegulation = "50",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "15",
                TipAngle = "90"
            });
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 63-200 STAT. DYN.",
                EquipmentType = "DPSH",
                MalletMass = "63.5",
                MalletRegulation = "75",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "20",
                TipAngle = "90"
            });
            // TG 73-200 STAT. DYN. has only DPH and DPSH presets here and no DPM.
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 73-200 STAT. DYN.",
                EquipmentType = "DPH",
                MalletMass = "50",
                MalletRegulation = "50",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "15",
                TipAngle = "90"
            });
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "TG 73-200 STAT. DYN.",
                EquipmentType = "DPSH",
                MalletMass = "63.5",
                MalletRegulation = "75",
                Lenght = "1",
                Intervall = "0.2",
                Diameter = "32",
                Mass = "6.2",
                TipArea = "20",
                TipAngle = "90"
            });
            // Both EquipmentBrand and EquipmentType are "Altro", and every figure is an empty
            // string rather than null.
            result.Add(new EquipmentDP()
            {
                EquipmentBrand = "Altro",
                EquipmentType = "Altro",
                MalletMass = "",
                MalletRegulation = "",
                Lenght = "",
                Intervall = "",
                Diameter = "",
                Mass = "",
                TipArea = "",
                TipAngle = ""
            });
            // Insertion order groups entries by brand, with DPM before DPH before DPSH within each
            // brand.
            return result;
        }
        #endregion
    }
}
