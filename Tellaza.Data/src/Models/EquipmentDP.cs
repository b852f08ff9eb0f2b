namespace Tellaza.Data.Models
{
    /// <summary>
    /// A DP rig preset; values are kept as the text the form shows.
    /// </summary>
    public class EquipmentDP
    {
        public string EquipmentBrand { get; set; }
        public string EquipmentType { get; set; }
        public string MalletMass { get; set; }
        public string MalletRegulation { get; set; }
        public string Lenght { get; set; }
        public string Intervall { get; set; }
        public string Diameter { get; set; }
        public string Mass { get; set; }
        public string TipArea { get; set; }
        public string TipAngle { get; set; }
    }
}
