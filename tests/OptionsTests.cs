/*
 * Checks that the board options survive a save and a load, and how the JSON converters read
 * colours and sizes. Colours are written as #RRGGBBAA text: (10, 20, 30, 255) becomes #0A141EFF.
 * Sizes are written as WIDTHxHEIGHT and enums by name.
 */
using LanviTia.RecordBoardGenerator.Enums;
using LanviTia.RecordBoardGenerator.Models;
using SkiaSharp;

namespace LanviTia.RecordBoardGenerator.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void SaveToFileThenLoadFromFile_GivesEveryOptionBack()
        {
            // Every option gets a value other than its default, so a property dropped on the way
            // would change the JSON.
            var options = new RecordBoardOptions
            {
                BackgroundColor = new SKColor(10, 20, 30, 255),
                BackgroundImageBrightness = 70,
                BackgroundImageFileName = "pool.png",
                BoardSize = new SKSizeI(640, 480),
                BoardSubTitle = "Since 1980",
                BoardTitle = "Pool Records",
                BoardTitleBold = true,
                BoardTitleColor = SKColors.Yellow,
                BoardTitleFont = "DejaVu Sans",
                EventTitleBold = true,
                EventTitleColor = SKColors.Red,
                EventTitleFont = "DejaVu Serif",
                HolderNameColor = SKColors.Lime,
                LayoutStyle = LayoutStyle.StackedGrid,
                OutlineText = true,
                RecordsPerPage = 8,
                RecordTextBold = true,
                RecordTextFont = "DejaVu Sans Mono",
                SwimRecordSortOrder = SwimRecordSortOrder.HighSchool,
            };
            string fileName = TestFiles.TempPath(".json");

            options.SaveToFile(fileName);
            string json = File.ReadAllText(fileName);

            Assert.Contains("\"#0A141EFF\"", json);
            Assert.Contains("\"640x480\"", json);
            Assert.Contains("\"HighSchool\"", json);
            // Loading and writing the JSON again must give the saved text exactly, which checks
            // every property at once.
            Assert.Equal(json, RecordBoardOptions.LoadFromFile(fileName).GetJson());
        }

        [Fact]
        public void LoadFromFile_MissingFileGivesNull()
        {
            // A missing file gives null rather than throwing, and RenderBoard checks for that.
            Assert.Null(RecordBoardOptions.LoadFromFile(TestFiles.TempPath(".json")));
        }

        [Fact]
        public void LoadFromString_AppliesTheConvertersRules()
        {
            // An unreadable colour name becomes SKColor.Empty, while a JSON null stays null. Text
            // before the '#' is passed over, so x#00ff0080 reads as green at alpha 128. A negative
            // width is taken as its absolute value, so -5 gives 5.
            var options = RecordBoardOptions.LoadFromString(
                """{ "BackgroundColor": "red", "BoardTitleColor": null, "HolderNameColor": "x#00ff0080", "BoardSize": "-5x3" }""");

            Assert.Equal(SKColor.Empty, options.BackgroundColor);
            Assert.Null(options.BoardTitleColor);
            Assert.Equal(new SKColor(0, 255, 0, 128), options.HolderNameColor);
            Assert.Equal(new SKSizeI(5, 3), options.BoardSize);
        }
    }
}
