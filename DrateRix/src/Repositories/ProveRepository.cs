/*
 * Builds fixed, in-memory lists of equipment entries, one of MacchineCpt and one of MacchineDp.
 * Each call creates new objects, so callers may change or reorder what they get without affecting
 * later calls. The Context is used only to read the localized pleaseSelectEquipment string, which
 * becomes the last entry of each list. Numbers are stored as strings with a period as decimal
 * point, such as "0.2" or "63.5", so they should be parsed with an invariant culture; cultures
 * with a comma decimal separator read the period differently.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using DrateRix.Activities.Model;

namespace DrateRix.Activities.Repositories
{
    public class ProveRepository
    {
        /// <summary>
        /// Returns eight entries: seven machines in the order below, then the placeholder. Code
        /// that wants the placeholder finds it at index 7 (Count - 1), not at index 0.
        /// </summary>
        public static List<MacchineCpt> GetAllCptStaticData(Context context)
        {
            var macchineList = new List<MacchineCpt>();

            // The only entry with a CapacitaSpinta of 100. All seven machine rows share the same
            // AreaPunta, AreaLaterale, rod and mass values and differ only in Macchina and the two
            // capacity fields.
            macchineList.Add(new MacchineCpt
            {
                Macchina = "TG 63-100 STAT. DYN.",
                CapacitaSpinta = "100",
                CapacitaEstrazione = "120",
                AreaPunta = "10",
                AreaLaterale = "150",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "36",
                MassaEsterna = "6.5",
                MassaInterna = "1.5"
            });

            // This entry and the next carry identical numbers, and only the Macchina text differs.
            // The next one writes "STAT.DYN." with no space, so lookups by name must match the
            // text exactly.
            macchineList.Add(new MacchineCpt
            {
                Macchina = "TG 63-200 STAT.",
                CapacitaSpinta = "200",
                CapacitaEstrazione = "205",
                AreaPunta = "10",
                AreaLaterale = "150",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "36",
                MassaEsterna = "6.5",
                MassaInterna = "1.5"
            });

            macchineList.Add(new MacchineCpt
            {
                Macchina = "TG 63-200 STAT.DYN.",
                CapacitaSpinta = "200",
                CapacitaEstrazione = "205",
                AreaPunta = "10",
                AreaLaterale = "150",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "36",
                MassaEsterna = "6.5",
                MassaInterna = "1.5"
            });

            // The list is not ordered by capacity. The 150 rows come after a pair of 200 rows and
            // before another pair, so index order and capacity order differ.
            macchineList.Add(new MacchineCpt
            {
                Macchina = "TG 63-150 STAT.",
                CapacitaSpinta = "150",
                CapacitaEstrazione = "160",
                AreaPunta = "10",
                AreaLaterale = "150",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "36",
                MassaEsterna = "6.5",
                MassaInterna = "1.5"
            });

            macchineList.Add(new MacchineCpt
            {
                Macchina = "TG 63-150 STAT. DYN.",
                CapacitaSpinta = "150",
                CapacitaEstrazione = "160",
                AreaPunta = "10",
                AreaLaterale = "150",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "36",
                MassaEsterna = "6.5",
                MassaInterna = "1.5"
            });

            // CapacitaEstrazione 250, here and in the next entry, is the highest in the list,
            // against 205 for the other 200-capacity rows.
            macchineList.Add(new MacchineCpt
            {
                Macchina = "TG 73-200 STAT.",
                CapacitaSpinta = "200",
                CapacitaEstrazione = "250",
                AreaPunta = "10",
                AreaLaterale = "150",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "36",
                MassaEsterna = "6.5",
                MassaInterna = "1.5"
            });

            macchineList.Add(new MacchineCpt
            {
                Macchina = "TG 73-200 STAT.DYN.",
                CapacitaSpinta = "200",
                CapacitaEstrazione = "250",
                AreaPunta = "10",
                AreaLaterale = "150",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "36",
                MassaEsterna = "6.5",
                MassaInterna = "1.5"
            });

            // The placeholder sets only Macchina, to the localized prompt, and every other field
            // to an empty string. Parsing those values as numbers throws, so callers must treat
            // this row as no selection.
            macchineList.Add(new MacchineCpt
            {
                Macchina = context.Resources.GetString(Resource.String.pleaseSelectEquipment),
                CapacitaSpinta = "",
                CapacitaEstrazione = "",
                AreaPunta = "",
                AreaLaterale = "",
                LunghezzaAsta = "",
                IntervalloAsta = "",
                DiametroAsta = "",
                MassaEsterna = "",
                MassaInterna = ""
            });

            return macchineList;
        }

        /// <summary>
        /// Returns eighteen entries: seventeen machine-and-model rows, then the placeholder at
        /// index 17. Several rows share a Macchina value, so an entry is identified by Macchina and
        /// Modello together.
        /// </summary>
        public static List<MacchineDp> GetAllDpStaticData(Context context)
        {
            var macchineList = new List<MacchineDp>();

            // DPM30 is the only row with Angolo 60, DiametroAsta 20 and MassaAsta 2.5. Like the
            // next row, it uses an IntervalloAsta of 0.1, where all later rows use 0.2.
            macchineList.Add(new MacchineDp
            {
                Macchina = "DPM30",
                Modello = "DPM-A (Ø20mm, 60°)",
                MassaMaglio = "30",
                VolataMaglio = "20",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.1",
                DiametroAsta = "20",
                MassaAsta = "2.5",
                AreaPunta = "10",
                Angolo = "60"
            });

            // Two TG 30-20 rows follow, told apart only by Modello. This DPM-A row has
            // DiametroAsta 22 and MassaAsta 3.
            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 30-20",
                Modello = "DPM-A",
                MassaMaglio = "30",
                VolataMaglio = "20",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.1",
                DiametroAsta = "22",
                MassaAsta = "3",
                AreaPunta = "10",
                Angolo = "90"
            });

            // From this row to the placeholder, Modello alone fixes the hammer and tip figures.
            // Every DPM row has MassaMaglio 30, VolataMaglio 50 and AreaPunta 15, every DPH row
            // 50, 50 and 15, and every DPSH row 63.5, 75 and 20. Rod values stay 1, 0.2, 32 and
            // 6.2, and Angolo stays 90.
            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 30-20",
                Modello = "DPM",
                MassaMaglio = "30",
                VolataMaglio = "50",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "15",
                Angolo = "90"
            });

            // Each of the four TG 63 machines gets the three rows DPM, DPH and DPSH in that order,
            // so a machine's rows sit next to each other. TG 63-100 DYN. appears only in this
            // list, not in the CPT list.
            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-100 DYN.",
                Modello = "DPM",
                MassaMaglio = "30",
                VolataMaglio = "50",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "15",
                Angolo = "90"
            });

            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-100 DYN.",
                Modello = "DPH",
                MassaMaglio = "50",
                VolataMaglio = "50",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "15",
                Angolo = "90"
            });

            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-100 DYN.",
                Modello = "DPSH",
                MassaMaglio = "63.5",
                VolataMaglio = "75",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "20",
                Angolo = "90"
            });

            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-100 STAT. DYN.",
                Modello = "DPM",
                MassaMaglio = "30",
                VolataMaglio = "50",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "15",
                Angolo = "90"
            });

            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-100 STAT. DYN.",
                Modello = "DPH",
                MassaMaglio = "50",
                VolataMaglio = "50",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "15",
                Angolo = "90"
            });

            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-100 STAT. DYN.",
                Modello = "DPSH",
                MassaMaglio = "63.5",
                VolataMaglio = "75",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "20",
                Angolo = "90"
            });

            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-150 STAT. DYN.",
                Modello = "DPM",
                MassaMaglio = "30",
                VolataMaglio = "50",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "15",
                Angolo = "90"
            });

            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-150 STAT. DYN.",
                Modello = "DPH",
                MassaMaglio = "50",
                VolataMaglio = "50",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "15",
                Angolo = "90"
            });

            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-150 STAT. DYN.",
                Modello = "DPSH",
                MassaMaglio = "63.5",
                VolataMaglio = "75",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "20",
                Angolo = "90"
            });

            // This name has a space in "STAT. DYN.", while the CPT list spells it "TG 63-200
            // STAT.DYN.". Exact string comparison between the two lists does not match these
            // names, nor the two TG 73-200 spellings.
            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-200 STAT. DYN.",
                Modello = "DPM",
                MassaMaglio = "30",
                VolataMaglio = "50",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "15",
                Angolo = "90"
            });

            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-200 STAT. DYN.",
                Modello = "DPH",
                MassaMaglio = "50",
                VolataMaglio = "50",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "15",
                Angolo = "90"
            });

            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 63-200 STAT. DYN.",
                Modello = "DPSH",
                MassaMaglio = "63.5",
                VolataMaglio = "75",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "20",
                Angolo = "90"
            });

            // TG 73-200 STAT. DYN. has only DPH and DPSH rows and no DPM, so it adds two entries
            // instead of three.
            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 73-200 STAT. DYN.",
                Modello = "DPH",
                MassaMaglio = "50",
                VolataMaglio = "50",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "15",
                Angolo = "90"
            });

            macchineList.Add(new MacchineDp
            {
                Macchina = "TG 73-200 STAT. DYN.",
                Modello = "DPSH",
                MassaMaglio = "63.5",
                VolataMaglio = "75",
                LunghezzaAsta = "1",
                IntervalloAsta = "0.2",
                DiametroAsta = "32",
                MassaAsta = "6.2",
                AreaPunta = "20",
                Angolo = "90"
            });

            // Unlike the CPT placeholder, both Macchina and Modello carry the localized prompt, so
            // a view listing either field shows it. Every numeric field is empty and will not
            // parse.
            macchineList.Add(new MacchineDp
            {
                Macchina = context.Resources.GetString(Resource.String.pleaseSelectEquipment),
                Modello = context.Resources.GetString(Resource.String.pleaseSelectEquipment),
                MassaMaglio = "",
                VolataMaglio = "",
                LunghezzaAsta = "",
                IntervalloAsta = "",
                DiametroAsta = "",
                MassaAsta = "",
                AreaPunta = "",
                Angolo = ""
            });

            return macchineList;
        }
    }
}
