/*
 * Checks the number and string extension helpers against known values.
 */
using LanviTia.RecordBoardGenerator.Helpers;
using LanviTia.RecordBoardGenerator.Services;

namespace LanviTia.RecordBoardGenerator.Tests
{
    public class HelperTests
    {
        [Fact]
        public void HyTekFormat_RoundTripsAndReadsKnownBytes()
        {
            // A float taken to the HyTek byte form and back comes out equal, and the second line
            // pins one known four-byte value.
            Assert.Equal(83.45f, 83.45f.ToHyTekFormat().FromHyTekFormat());
            Assert.Equal(1.0f, new byte[] { 0x00, 0x00, 0x00, 0x81 }.FromHyTekFormat());
        }

        [Fact]
        public void SafeSubString_FollowsItsExamples()
        {
            // SafeSubString clamps instead of throwing: null and empty input give empty text, and
            // a length past the end is cut at the end.
            Assert.Equal("style", "Freestyle".SafeSubString(4));
            Assert.Equal("", ((string)null).SafeSubString(4));
            Assert.Equal("sty", "Freestyle".SafeSubString(4, 3));
            Assert.Equal("yle", "Freestyle".SafeSubString(6, 5));
            Assert.Equal("Freestyle", "Freestyle".SafeSubString(0, 10));
            Assert.Equal("", "".SafeSubString(2, 3));
        }

        [Fact]
        public void RemoveExtraSpaces_CollapsesRunsOfSpaces()
        {
            // Each run of spaces becomes one space, even at both ends, so the text is not trimmed.
            Assert.Equal(" A B C ", "  A   B C  ".RemoveExtraSpaces());
        }
    }
}
