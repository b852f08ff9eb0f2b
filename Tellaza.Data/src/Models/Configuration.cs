/*
 * One Configuration table row, the parent that CPT, DP and Trincea rows reference by Id. Most
 * measured quantities are a double paired with a separate string unit column, and nothing here
 * converts or checks units. TrialName, TrialType, Buyer and Date are the columns
 * FindTrailsConfiguration searches.
 */
using System;
using Ixneno.Common;
using SQLite;

namespace Tellaza.Data.Models
{
    public class Configuration: IConfiguration
    {
        /// <summary>
        /// Table for saving trial configuration
        /// </summary>
        /// 
        [SQLite.PrimaryKeyAttribute, SQLite.AutoIncrementAttribute]
        public int Id { get; set; }
        public string Operator { get; set; }

        public string Company { get; set; }

        public string Assistant { get; set; }

        public string TrialName { get; set; }

        public string Buyer { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string Regulation { get; set; }

        public string EquipmentType { get; set; }

        public string EquipmentBrand { get; set; }

        public string TipType { get; set; }

        public double TipAngle { get; set; }

        public double Lenght { get; set; }

        public string LenghtUnit { get; set; }

        /// <summary>
        /// The number is stored as entered; its unit lives only in IntervallUnit, so the two must
        /// be read together.
        /// </summary>
        public double Intervall { get; set; }

        public string IntervallUnit { get; set; }

        public double Diameter { get; set; }

        public string DiameterUnit { get; set; }

        

        public double Mass { get; set; }

        public string MassUnit { get; set; }

        public string MalletRegulation { get; set; }

        public double MalletMass { get; set; }

        public string MalletMassUnit { get; set; }

        public double MalletProfondity { get; set; }

        public string MalletProfondityUnit { get; set; }

        public double Altitude { get; set; }

        public string AltitudeUnit { get; set; }

        public double Temperature { get; set; }

        public string TemperatureUnit { get; set; }

        public string Weather { get; set; }

        public double DepthStratum { get; set; }

        public string DepthStratumUnit{ get; set; }

        public string Note { get; set; }

        public string TrialType { get; set; }

        /// <summary>
        /// FindTrailsConfiguration compares this column against its search string.
        /// </summary>
        public DateTime Date { get; set; }

        public DateTime CalibrationDate { get; set; }

        /// <summary>
        /// Close is only stored here; nothing in the repository reads or sets it.
        /// </summary>
        public bool Close { get; set; }

        /// <summary>
        /// Thrust, extraction, the two areas and the two masses below follow the same
        /// value-plus-unit pattern.
        /// </summary>
        public double MaxThrust { get; set; }
        public string MaxThrustUnit { get; set; }

        public double Extraction { get; set; }
        public string ExtractionUnit { get; set; }

        public double TipArea { get; set; }
        public string TipAreaUnit { get; set; }

        public double SideArea { get; set; }
        public string SideAreaUnit { get; set; }

        public double ExternalMass { get; set; }
        public string ExternalMassUnit { get; set; }

        public double InternalMass { get; set; }
        public string InternalMassUnit { get; set; }
    }
}
