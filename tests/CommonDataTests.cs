/*
 * Checks the shared formatting helpers. Times pick their format by length, enum members turn into
 * display text, and a formatted message swaps only its enum arguments for that text.
 */
using System.Globalization;

using LanviTia.CommonData.Enums;
using LanviTia.CommonData.Helpers;
using LanviTia.RecordBoardGenerator.Enums;

namespace LanviTia.RecordBoardGenerator.Tests
{
    public class CommonDataTests
    {
        [Fact]
        public void TimeSpanToString_ShowsOnlyTheUnitsThatAreNeeded()
        {
            // 23.45 seconds is under a minute, so only seconds and hundredths appear.
            Assert.Equal("23.45", TimeSpanFormatter.TimeSpanToString(new TimeSpan(0, 0, 0, 23, 450), TimingResolution.Hundredths));
            // 83.45 seconds passes a minute and shows as 1:23.45, with the seconds padded to two
            // digits.
            Assert.Equal("1:23.45", TimeSpanFormatter.TimeSpanToString(new TimeSpan(0, 0, 0, 83, 450), TimingResolution.Hundredths));
            // 50 milliseconds gives .05, so the hundredths keep their leading zero.
            Assert.Equal("1:02:03.05", TimeSpanFormatter.TimeSpanToString(new TimeSpan(0, 1, 2, 3, 50), TimingResolution.Hundredths));
        }

        [Fact]
        public void EnumToString_UsesDisplayStringElseName()
        {
            var ets = new EnumToString();
            // Diving1m has DisplayString text, while Gender.Male has none and falls back to its
            // name. An empty DisplayString is returned as it is, not replaced by the name.
            Assert.Equal("1m Diving", ets.GetString(Stroke.Diving1m));
            Assert.Equal("Male", ets.GetString(Gender.Male));
            Assert.Equal("", ets.GetString(PoolUnit.Unknown));
        }

        [Fact]
        public void FormatWithDisplayString_ReplacesOnlyEnumArguments()
        {
            Assert.Equal("100 Yard Freestyle",
                StringWithEnumFormatter.FormatWithDisplayString(CultureInfo.InvariantCulture, "{0} {1} {2}", 100, PoolUnit.Yards, "Freestyle"));
        }
    }
}
