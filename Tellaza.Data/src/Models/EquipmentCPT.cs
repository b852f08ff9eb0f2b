namespace Tellaza.Data.Models
{
    /// <summary>
    /// A CPT rig preset; values are kept as the text the form shows.
    /// </summary>
    public class EquipmentCPT
    {
        public string EquipmentBrand { get; set; }
        public string MaxThrust { get; set; }
        public string Extraction { get; set; }
        public string TipArea { get; set; }
        public string SideArea { get; set; }
        public string Lenght { get; set; }
        public string Intervall { get; set; }
        public string Diameter { get; set; }
        public string ExternalMass { get; set; }
        public string InternalMass { get; set; }
    }
}
