/*
 * Checks the three record importers (CSV, Excel and HyTek REC) and the event title builder. Each
 * test writes its input into the temp folder through TestFiles, imports it and compares the
 * resulting fields. A malformed file, a file shorter than its count, or a file missing its sheet
 * or a column gives an empty sequence, not an exception.
 */
using ClosedXML.Excel;

using LanviTia.CommonData.Enums;
using LanviTia.RecordBoardGenerator.Enums;
using LanviTia.RecordBoardGenerator.Models;
using LanviTia.RecordBoardGenerator.Services;

namespace LanviTia.RecordBoardGenerator.Tests
{
    public class ImportTests
    {
        [Fact]
        public void ImportCsv_ReadsTitlesAndKeepsFileOrder()
        {
            // The event titles are parsed into distance and stroke. FileSortOrder keeps the row
            // order of the file, counting from 0.
            string fileName = TestFiles.Write(".csv", """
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
            // A dive title gives a Distance that is not a length: "(6 Dives)" comes out as 6006.
            // That is 6000 plus the dive count, and 6011 below likewise reads as 11 dives.
            Assert.Equal((6006, Stroke.Diving1m, 2), (records[2].Distance, records[2].Stroke, records[2].FileSortOrder));
        }

        [Fact]
        public void ImportCsv_MissingColumnGivesNoRecords()
        {
            // The header lacks the Holder4 column, so the whole file gives no records.
            string fileName = TestFiles.Write(".csv", """
                Event Title,Year,Time,Holder,Holder2,Holder3
                100 Freestyle,2020,52.10,Smith,,
                """);

            Assert.Empty(RecordDataImporter.ImportCsv(fileName));
        }

        [Fact]
        public void ExportedExcelTemplate_ImportsItsExampleRows()
        {
            string fileName = TestFiles.TempPath(".xlsx");
            // The row count passed to the template is the number of records read back: a relay
            // example, a 50 Freestyle at 23.45, and rows with empty titles.
            RecordDataImporter.ExportExcelTemplate(fileName, 4);

            var records = RecordDataImporter.ImportExcel(fileName).ToList();

            Assert.Equal(4, records.Count);
            Assert.True(records[0].IsRelay);
            Assert.Equal(["SMITH", "JONES", "BAKER", "MILLER"],
                [records[0].HolderName, records[0].HolderName2, records[0].HolderName3, records[0].HolderName4]);
            Assert.Equal((50, Stroke.Freestyle, "23.45"), (records[1].Distance, records[1].Stroke, records[1].TimeOrScore));
            // Rows with an empty event title are still imported, not skipped.
            Assert.All(records.Skip(2), r => Assert.Equal("", r.EventTitle));
            // The import has let go of the file, so it can be opened exclusively at once.
            using (new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }

        [Fact]
        public void ImportExcel_WithoutRecordsSheetGivesNoRecords()
        {
            // The header cell sits on a sheet called Other, so the importer, which looks for its
            // records sheet by name, reads nothing.
            string fileName = TestFiles.TempPath(".xlsx");
            using (var wb = new XLWorkbook())
            {
                wb.Worksheets.Add("Other").Cell(1, 1).Value = "Event Title";
                wb.SaveAs(fileName);
            }

            Assert.Empty(RecordDataImporter.ImportExcel(fileName));
        }

        [Fact]
        public void ImportHyTekRec_ReadsSwimsRelaysAndDives()
        {
            // Three fixed-width records follow the header. Its pool unit byte 'Y' is why the
            // titles read Yard, and the null count makes the header count the records plus one.
            string fileName = TestFiles.WriteRec('Y', null,
                TestFiles.RecRecord("2201001112 ", "SWIMMER, SUSIE", "05", 83.45f),
                TestFiles.RecRecord("0102001314R", "ADAMS, BAKER & CO, CLARK,   DAVIS", "95", 101.5f),
                TestFiles.RecRecord("1699911112 ", "DIVER, DAN", "80", 455.6f));

            var records = RecordDataImporter.ImportHyTekRec(fileName).ToList();

            Assert.Equal(3, records.Count);
            var swim = records[0];
            // 83.45 seconds is shown as the time 1:23.45. The two-digit year is widened to four
            // digits: 05 gives 2005 here, and 95 and 80 give 1995 and 1980 below.
            Assert.Equal((Gender.Female, Stroke.Backstroke, 100, 11, 12, "2005", "1:23.45"),
                (swim.Gender, swim.Stroke, swim.Distance, swim.LowerAge, swim.UpperAge, swim.Year, swim.TimeOrScore));
            Assert.Equal("SWIMMER, SUSIE", swim.HolderName);
            Assert.Equal("11 - 12 100 Yard Backstroke", swim.EventTitle);

            var relay = records[1];
            Assert.True(relay.IsRelay);
            Assert.Equal((Gender.Mixed, "1995"), (relay.Gender, relay.Year));
            // The relay names are split at commas, the ampersand is dropped and runs of spaces
            // collapse. So "BAKER & CO" stays one holder, as BAKER CO.
            Assert.Equal(["ADAMS", "BAKER CO", "CLARK", "DAVIS"],
                [relay.HolderName, relay.HolderName2, relay.HolderName3, relay.HolderName4]);

            // A dive's score keeps two decimals instead of becoming a time, and its title gains
            // the dive count.
            Assert.Equal((Stroke.Diving1m, "455.60", "1980"), (records[2].Stroke, records[2].TimeOrScore, records[2].Year));
            Assert.Equal("11 - 12 1m Diving (6 Dives)", records[2].EventTitle);
        }

        [Fact]
        public void ImportHyTekRec_PlatformDiveIsScoredAsADive()
        {
            // Platform diving must also count as a dive: 455.6 stays a score instead of turning
            // into the time 7:35.60.
            string fileName = TestFiles.WriteRec('Y', null, TestFiles.RecRecord("2699921112 ", "HIGH, HOLLY", "79", 455.6f));

            var dive = Assert.Single(RecordDataImporter.ImportHyTekRec(fileName));

            Assert.Equal("455.60", dive.TimeOrScore);
            Assert.EndsWith("Platform Diving (6 Dives)", dive.EventTitle);
        }

        [Fact]
        public void ImportHyTekRec_FileShorterThanItsCountGivesNoRecords()
        {
            // The header claims 3 entries, which is the header plus 2 records, but only one record
            // follows. The importer then gives nothing rather than a partial list.
            string fileName = TestFiles.WriteRec('Y', 3, TestFiles.RecRecord("2201001112 ", "SWIMMER, SUSIE", "05", 83.45f));

            Assert.Empty(RecordDataImporter.ImportHyTekRec(fileName));
        }

        [Fact]
        public void GetEventTitle_BuildsSwimRelayMedleyAndDiveTitles()
        {
            // Two ages give "L - U", a lone LowerAge gives "L and Over", a lone UpperAge gives "U
            // and Under", and no ages gives no prefix. A Medley that is not a relay is titled
            // Indiv. Medley, and dive titles leave out the pool unit.
            Assert.Equal("11 - 12 100 Yard Freestyle", RecordDataImporter.GetEventTitle(new RecordInfo
                { LowerAge = 11, UpperAge = 12, Distance = 100, PoolUnit = PoolUnit.Yards, Stroke = Stroke.Freestyle }));
            Assert.Equal("200 Meter Medley Relay", RecordDataImporter.GetEventTitle(new RecordInfo
                { IsRelay = true, Distance = 200, PoolUnit = PoolUnit.Meters, Stroke = Stroke.Medley }));
            Assert.Equal("15 and Over 400 Yard Indiv. Medley", RecordDataImporter.GetEventTitle(new RecordInfo
                { LowerAge = 15, Distance = 400, PoolUnit = PoolUnit.Yards, Stroke = Stroke.Medley }));
            Assert.Equal("12 and Under 3m Diving (11 Dives)", RecordDataImporter.GetEventTitle(new RecordInfo
                { UpperAge = 12, Distance = 6011, Stroke = Stroke.Diving3m }));
        }
    }
}
