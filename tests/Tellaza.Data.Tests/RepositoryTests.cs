/*
 * Checks fixed lookup data and helper functions that need neither a database nor the service: the
 * visible trial kinds, the unit and soil-class lists, the equipment presets, IsDivisible and
 * Utility's string-to-number conversions.
 */
using System;
using System.Globalization;
using System.Linq;
using Ixneno;
using Tellaza.Data.Repository;
using Xunit;

namespace Tellaza.Data.Tests
{
    public class RepositoryTests
    {
        [Fact]
        public void TrialKindsAreTheVisibleOnesInOrder()
        {
            Assert.Equal(new[] { "CPT", "DP", "TRINCEA ESPLORATIVA" },
                new TrialFakeRepository().GetTrialsAsync().Select(t => t.Descrizione));
        }

        [Fact]
        public void UnitListsAreFreshCopies()
        {
            var lenght = UnityRepository.GetAllLenghtDimensionUnit();
            Assert.Equal(new[] { "DAM", "M", "DM", "CM", "MM" }, lenght.Take(5));
            // After this list is cleared, the next call still returns 11 items, so each call hands
            // out a new list.
            lenght.Clear();
            Assert.Equal(new[] { 11, 7, 3, 8, 8, 11, 17 }, new[] { UnityRepository.GetAllLenghtDimensionUnit().Count,
                UnityRepository.GetAllPressionUnit().Count, UnityRepository.GetAllTemperatureUnit().Count,
                UnityRepository.GetAllWheightUnit().Count, UnityRepository.GetAllPowerUnit().Count,
                UnityRepository.GetAllAreaUnit().Count, UnityRepository.GetSoilClassifications().Count });
        }

        [Fact]
        public void TemperatureUnitsUseTheDegreeSign()
        {
            Assert.Equal(new[] { "\u00B0C", "\u00B0K", "\u00B0F" }, UnityRepository.GetAllTemperatureUnit());
        }

        [Fact]
        public void EquipmentPresetsEndWithAltroAndDivideTheirRods()
        {
            var cpt = UnityRepository.GetAllEquipmentCpt();
            var dp = UnityRepository.GetAllEquipmentDp();
            // The last CPT preset is "Altro" with an empty interval; the DP presets end with
            // "Altro" as both brand and type.
            Assert.Equal((8, "Altro", ""), (cpt.Count, cpt.Last().EquipmentBrand, cpt.Last().Intervall));
            Assert.Equal((14, "Altro", "Altro"), (dp.Count, dp.Last().EquipmentBrand, dp.Last().EquipmentType));
            // No two DP presets share the same brand and type.
            Assert.Equal(dp.Count, dp.Select(e => (e.EquipmentBrand, e.EquipmentType)).Distinct().Count());
            // Presets with an empty length are skipped before parsing. The rest are parsed with
            // the invariant culture, so '.' is the decimal separator, and every length must be a
            // whole multiple of its interval.
            Assert.All(cpt.Select(e => (e.Lenght, e.Intervall)).Concat(dp.Select(e => (e.Lenght, e.Intervall))).Where(e => e.Lenght != ""),
                e => Assert.True(UnityRepository.IsDivisible(double.Parse(e.Lenght, CultureInfo.InvariantCulture),
                    double.Parse(e.Intervall, CultureInfo.InvariantCulture))));
        }

        [Theory]
        [InlineData(6, 3, true)]
        [InlineData(7, 2, false)]
        [InlineData(1, 0, false)]
        public void IsDivisibleWhenTheQuotientIsWhole(double a, double b, bool expected)
        {
            Assert.Equal(expected, UnityRepository.IsDivisible(a, b));
        }

        [Fact]
        public void StringsBecomeNumbers()
        {
            // Fixes the culture so "2.5" parses the same way on any machine.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal((0, 0d, 42, 2.5), (Utility.StringToInt(""), Utility.StringToDouble(null),
                Utility.StringToInt("42"), Utility.StringToDouble("2.5")));
            // A decimal string is not rounded: StringToInt throws instead.
            Assert.Throws<FormatException>(() => Utility.StringToInt("3.5"));
        }
    }
}
