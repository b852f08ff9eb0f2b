/*
 * Holds one equipment-and-model entry as ten string properties, with numeric values kept as text
 * that must be parsed before use.
 */
namespace DrateRix.Activities.Model
{
    public class MacchineDp
    {
        public string Macchina { get; set; }
        public string Modello { get; set; }
        public string MassaMaglio { get; set; }
        public string VolataMaglio { get; set; }
        public string LunghezzaAsta { get; set; }
        public string IntervalloAsta { get; set; }
        public string DiametroAsta { get; set; }
        public string MassaAsta { get; set; }
        public string AreaPunta { get; set; }
        public string Angolo { get; set; }
    }
}
