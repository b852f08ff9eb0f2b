/*
 * Describes the setup a trial is run under: the people, site position, regulation, rig and tip,
 * mallet, site conditions, trial type, dates and a Close flag. Each measured quantity is a double
 * followed by a separate string member that holds its unit. Runs of every trial kind point back to
 * one of these through their ConfigurationId.
 */
using System;

namespace Ixneno.Common
{
    /// <summary>
    /// One trial setup; every member is settable because the forms assign through it.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// The key that ICPT, IDP and ITrincea store as ConfigurationId and that the repository's
        /// GetConfigurationById and the run lookups take.
        /// </summary>
        int Id { get; set; }
        string Operator { get; set; }
        string Company { get; set; }
        string Assistant { get; set; }
        string TrialName { get; set; }
        string Buyer { get; set; }
        /// <summary>
        /// The trench viewer shows this pair in place of a trench's own coordinates when the trench
        /// is stored at 0,0.
        /// </summary>
        double Latitude { get; set; }
        double Longitude { get; set; }
        string Regulation { get; set; }
        string EquipmentType { get; set; }
        string EquipmentBrand { get; set; }
        string TipType { get; set; }
        double TipAngle { get; set; }
        /// <summary>
        /// The value and its unit are independent members and nothing links them, so code that
        /// reads or converts a quantity needs both.
        /// </summary>
        double Lenght { get; set; }
        string LenghtUnit { get; set; }
        double Intervall { get; set; }
        string IntervallUnit { get; set; }
        double Diameter { get; set; }
        string DiameterUnit { get; set; }
        double Mass { get; set; }
        string MassUnit { get; set; }
        string MalletRegulation { get; set; }
        double MalletMass { get; set; }
        string MalletMassUnit { get; set; }
        double MalletProfondity { get; set; }
        string MalletProfondityUnit { get; set; }
        double Altitude { get; set; }
        string AltitudeUnit { get; set; }
        double Temperature { get; set; }
        string TemperatureUnit { get; set; }
        string Weather { get; set; }
        double DepthStratum { get; set; }
        string DepthStratumUnit { get; set; }
        string Note { get; set; }
        string TrialType { get; set; }
        DateTime Date { get; set; }
        DateTime CalibrationDate { get; set; }
        bool Close { get; set; }
        double MaxThrust { get; set; }
        string MaxThrustUnit { get; set; }
        double Extraction { get; set; }
        string ExtractionUnit { get; set; }
        double TipArea { get; set; }
        string TipAreaUnit { get; set; }
        double SideArea { get; set; }
        string SideAreaUnit { get; set; }
        double ExternalMass { get; set; }
        string ExternalMassUnit { get; set; }
        double InternalMass { get; set; }
        string InternalMassUnit { get; set; }
    }
}
