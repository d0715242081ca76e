/*
 * Converts SkiaSharp integer sizes to and from JSON strings of the form "WIDTHxHEIGHT", such as
 * "1920x1080".
 */
using Newtonsoft.Json;
using SkiaSharp;
using System.Globalization;
using System.Text.RegularExpressions;

namespace LanviTia.RecordBoardGenerator.Helpers
{
    public class SKSizeIJsonConverter : JsonConverter<SKSizeI>
    {
        #region Methods

        public override SKSizeI ReadJson(JsonReader reader, Type objectType, SKSizeI existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Any non-string token or text without a match gives a 0x0 size; existingValue is
            // never used.
            if (reader.Value is string s)
            {
                var match = _regex.Match(s);

                if (match.Success)
                {
                    // A run of digits too large for int makes TryParse fail and leave zero, so
                    // "99999999999x10" reads as 0x10.
                    int.TryParse(match.Groups["Width"].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int w);
                    int.TryParse(match.Groups["Height"].Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int h);

                    return new SKSizeI(w, h);
                }
            }

            return new SKSizeI(0, 0);
        }

        public override void WriteJson(JsonWriter writer, SKSizeI value, JsonSerializer serializer)
        {
            writer.WriteToken(JsonToken.String, $"{value.Width}x{value.Height}");
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// The pattern has no sign and no anchors, so a written "-5x3" reads back as 5x3;
        /// IgnoreCase also accepts "800X600".
        /// </summary>
        private static Regex _regex = new Regex(@"(?<Width>\d+)x(?<Height>\d+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        #endregion Fields
    }
}
