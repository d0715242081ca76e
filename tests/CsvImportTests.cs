using LanviTia.RecordBoardGenerator.Enums;
using LanviTia.RecordBoardGenerator.Services;

namespace LanviTia.RecordBoardGenerator.Tests
{
    public class CsvImportTests
    {
        private static string WriteCsv(string text)
        {
            string fileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            File.WriteAllText(fileName, text);
            return fileName;
        }

        [Fact]
        public void ImportCsv_ReadsTitlesAndKeepsFileOrder()
        {
            string fileName = WriteCsv("""
                Event Title,Year,Time,Holder,Holder2,Holder3,Holder4
                200 Medley Relay,2024,1:45.00,Ames,Bell,Cole,Dunn
                100 Freestyle,2020,52.10,Smith,,,
                1m Diving (6 Dives),2019,455.60,Jones,,,
                """);

            var records = RecordDataImporter.ImportCsv(fileName).ToList();

            Assert.Equal(3, records.Count);
            Assert.True(records[0].IsRelay);
            Assert.Equal((200, Stroke.Medley, 0), (records[0].Distance, records[0].Stroke, records[0].FileSortOrder));
            Assert.Equal("Dunn", records[0].HolderName4);
            Assert.False(records[1].IsRelay);
            Assert.Equal((100, Stroke.Freestyle, 1), (records[1].Distance, records[1].Stroke, records[1].FileSortOrder));
            Assert.Equal((6006, Stroke.Diving1m, 2), (records[2].Distance, records[2].Stroke, records[2].FileSortOrder));
        }

        [Fact]
        public void ImportCsv_MissingColumnGivesNoRecords()
        {
            string fileName = WriteCsv("""
                Event Title,Year,Time,Holder,Holder2,Holder3
                100 Freestyle,2020,52.10,Smith,,
                """);

            Assert.Empty(RecordDataImporter.ImportCsv(fileName));
        }
    }
}
