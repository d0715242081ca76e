/*
 * Converts nullable SkiaSharp colours to and from JSON strings of the form #RRGGBBAA, with alpha
 * written last, and JSON null standing for no colour.
 */
using Newtonsoft.Json;
using SkiaSharp;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LanviTia.RecordBoardGenerator.Helpers
{
    public class SKColorJsonConverter : JsonConverter<SKColor?>
    {
        #region Methods

        public override SKColor? ReadJson(JsonReader reader, Type objectType, SKColor? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A null token gives null, but any other token that is not a matching string gives
            // SKColor.Empty rather than an error.
            if (reader.TokenType != JsonToken.Null)
            {
                if (reader.Value is string s)
                {
                    // The pattern is not anchored, so text such as "x#11223344zz" still reads its
                    // first run of eight hex digits.
                    var match = _regex.Match(s);

                    if (match.Success)
                    {
                        // The results of TryParse are ignored because each group has exactly two
                        // hex digits, so parsing succeeds; "#FF800040" gives red 255, green 128,
                        // blue 0, alpha 64.
                        byte.TryParse(match.Groups["Red"].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte r);
                        byte.TryParse(match.Groups["Green"].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte g);
                        byte.TryParse(match.Groups["Blue"].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte b);
                        byte.TryParse(match.Groups["Alpha"].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte a);

                        return new SKColor(r, g, b, a);
                    }
                }

                return SKColor.Empty;
            }

            return null;
        }

        public override void WriteJson(JsonWriter writer, SKColor? value, JsonSerializer serializer)
        {
            // Channels are written as two uppercase hex digits in the same order the reader
            // expects, so a written colour reads back unchanged.
            if (value == null)
                writer.WriteToken(JsonToken.Null);
            else
                writer.WriteToken(JsonToken.String, $"#{value.Value.Red:X2}{value.Value.Green:X2}{value.Value.Blue:X2}{value.Value.Alpha:X2}");
        }

        #endregion Methods

        #region Fields

        private static Regex _regex = new Regex(@"#(?<Red>[0-9A-F]{2})(?<Green>[0-9A-F]{2})(?<Blue>[0-9A-F]{2})(?<Alpha>[0-9A-F]{2})", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        #endregion Fields
    }
}
