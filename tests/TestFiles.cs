using System.Text;

using LanviTia.RecordBoardGenerator.Helpers;
using SkiaSharp;

namespace LanviTia.RecordBoardGenerator.Tests
{
    /// <summary>
    /// Files made inside the tests, in the temp folder, and the pixels of rendered boards.
    /// </summary>
    internal static class TestFiles
    {
        public static string TempPath(string extension)
            => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);

        public static string Write(string extension, string text)
        {
            string fileName = TempPath(extension);
            File.WriteAllText(fileName, text);
            return fileName;
        }

        /// <summary>
        /// A REC file: a 120-byte header ("REC", the count with the header, the pool unit at byte
        /// 14), then the given 120-byte records. A count may be given that the file does not hold.
        /// </summary>
        public static string WriteRec(char poolUnit, int? count, params byte[][] records)
        {
            byte[] header = Field($"REC{count ?? records.Length + 1:D4}", 120);
            header[14] = (byte)poolUnit;
            string fileName = TempPath(".rec");
            File.WriteAllBytes(fileName, header.Concat(records.SelectMany(r => r)).ToArray());
            return fileName;
        }

        /// <summary>
        /// One REC record. head holds gender, stroke code, details, lower and upper age and the
        /// relay flag (11 characters); the names start at byte 11, the two-digit year at 95 and
        /// the time or score at 97.
        /// </summary>
        public static byte[] RecRecord(string head, string names, string year, float timeOrScore)
        {
            byte[] record = Field(head + names.PadRight(84) + year, 120);
            timeOrScore.ToHyTekFormat().CopyTo(record, 97);
            return record;
        }

        public static SKColor[] Pixels(SKImage image) => SKBitmap.FromImage(image).Pixels;

        private static byte[] Field(string text, int length) => Encoding.ASCII.GetBytes(text.PadRight(length));
    }
}
