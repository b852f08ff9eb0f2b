/*
 * Holds one equipment entry as ten string properties; numeric values are kept as text, so code
 * that calculates with them must parse them first.
 */
namespace DrateRix.Activities.Model
{
    public class MacchineCpt
    {
        public string Macchina { get; set; }
        public string CapacitaSpinta { get; set; }
        public string CapacitaEstrazione { get; set; }
        public string AreaPunta { get; set; }
        public string AreaLaterale { get; set; }
        public string LunghezzaAsta { get; set; }
        public string IntervalloAsta { get; set; }
        public string DiametroAsta { get; set; }
        public string MassaEsterna { get; set; }
        public string MassaInterna { get; set; }
    }
}
