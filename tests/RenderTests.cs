/*
 * Renders small 400 by 240 boards and judges them by their pixel colours. The options helper gives
 * the background, board title, event titles and holder names distinct pure colours, so a colour's
 * presence or absence shows what was drawn. The paging and sorting tests compare whole pixel
 * arrays: equal arrays mean the same records landed on the page.
 */
using LanviTia.RecordBoardGenerator.Enums;
using LanviTia.RecordBoardGenerator.Models;
using LanviTia.RecordBoardGenerator.Services;
using SkiaSharp;

namespace LanviTia.RecordBoardGenerator.Tests
{
    public class RenderTests
    {
        /// <summary>
        /// None of these colours is white, so white pixels can only come from the watermark or the
        /// preview checkerboard.
        /// </summary>
        private static RecordBoardOptions Options(LayoutStyle layout, string title = null) => new()
        {
            BoardSize = new SKSizeI(400, 240),
            BackgroundColor = SKColors.Blue,
            LayoutStyle = layout,
            BoardTitle = title,
            BoardTitleColor = SKColors.Yellow,
            EventTitleColor = SKColors.Red,
            HolderNameColor = SKColors.Lime,
            SwimRecordSortOrder = SwimRecordSortOrder.StrokeThenDistance,
        };

        private static RecordInfo Record(string title, Stroke stroke, int distance, bool isRelay = false) => new()
        {
            EventTitle = title,
            Stroke = stroke,
            Distance = distance,
            IsRelay = isRelay,
            Year = "2020",
            TimeOrScore = "1:00.00",
            HolderName = "Swimmer",
        };

        /// <summary>
        /// Backstroke is given first, so a test can tell whether rendering sorted the records by
        /// stroke.
        /// </summary>
        private static readonly RecordInfo[] TwoSwims =
            [Record("100 Backstroke", Stroke.Backstroke, 100), Record("50 Freestyle", Stroke.Freestyle, 50)];

        /// <summary>
        /// count and offset pass straight on as the page size and the index of the page's first
        /// record.
        /// </summary>
        private static SKColor[] Render(RecordBoardOptions options, IEnumerable<RecordInfo> records,
            bool isLicensed = true, int? count = null, int? offset = null)
        {
            using var image = RecordBoardService.Render(options, records, isLicensed, count, offset);
            return TestFiles.Pixels(image);
        }

        [Theory]
        [InlineData(LayoutStyle.PureGrid)]
        [InlineData(LayoutStyle.StackedGrid)]
        public void Render_GridLayoutsDrawEventsAndRecordsOnTheBackground(LayoutStyle layout)
        {
            var pixels = Render(Options(layout), TwoSwims);

            // The last pixel, the bottom-right corner, keeps the background colour.
            Assert.Equal(SKColors.Blue, pixels[^1]);
            Assert.Contains(SKColors.Red, pixels);
            Assert.Contains(SKColors.Lime, pixels);
        }

        [Fact]
        public void Render_DrawsTheWatermarkUnlessLicensed()
        {
            Assert.Contains(SKColors.White, Render(Options(LayoutStyle.PureGrid), TwoSwims, isLicensed: false));
            Assert.DoesNotContain(SKColors.White, Render(Options(LayoutStyle.PureGrid), TwoSwims, isLicensed: true));
        }

        [Fact]
        public void Render_CardLayoutsAndNoRecordsDrawOnlyBackgroundAndTitle()
        {
            // The card layouts draw no event titles here. So a licensed card board and an
            // unlicensed board without records both show only the background and the title, and
            // their arrays match. That also shows an empty list draws no watermark.
            var cards = Render(Options(LayoutStyle.CardsHorizFirst, "Pool Records"), TwoSwims);
            var noRecords = Render(Options(LayoutStyle.PureGrid, "Pool Records"), [], isLicensed: false);

            Assert.Contains(SKColors.Yellow, cards);
            Assert.DoesNotContain(SKColors.Red, cards);
            Assert.Equal(cards, noRecords);
        }

        [Fact]
        public void Render_NoLayoutWithRecordsThrows()
        {
            // LayoutStyle.None with records is rejected with ArgumentOutOfRangeException instead
            // of drawing nothing.
            Assert.Throws<ArgumentOutOfRangeException>(() => Render(Options(LayoutStyle.None), TwoSwims));
        }

        [Fact]
        public void Render_PagesASortedList()
        {
            var options = Options(LayoutStyle.PureGrid);

            // Under StrokeThenDistance the 50 Freestyle sorts before the 100 Backstroke. Page 0
            // therefore holds the Freestyle and page 1 the Backstroke, whatever the input order.
            Assert.Equal(Render(options, [TwoSwims[1]], count: 1, offset: 0), Render(options, TwoSwims, count: 1, offset: 0));
            Assert.Equal(Render(options, [TwoSwims[0]], count: 1, offset: 0), Render(options, TwoSwims, count: 1, offset: 1));
        }

        [Fact]
        public void Render_SortsEveryDiveAfterTheRelays()
        {
            var options = Options(LayoutStyle.PureGrid);
            var dive = Record("3m Diving", Stroke.Diving3m, 6006);
            var relay = Record("200 Free Relay", Stroke.Freestyle, 200, isRelay: true);

            // With one record a page the dive comes second even though it was given first, because
            // dives sort after relays.
            Assert.Equal(Render(options, [dive], count: 1, offset: 0), Render(options, [dive, relay], count: 1, offset: 1));
        }

        [Fact]
        public void Render_DrawsTheBackgroundPictureAtItsBrightness()
        {
            // A red picture is drawn over a black background. Pixel 1000 is row 2, column 200 of
            // the 400-wide board.
            string picture = TestFiles.TempPath(".png");
            using (var bitmap = new SKBitmap(40, 24))
            {
                bitmap.Erase(SKColors.Red);
                using var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
                File.WriteAllBytes(picture, data.ToArray());
            }

            var options = Options(LayoutStyle.PureGrid);
            options.BackgroundColor = SKColors.Black;
            options.BackgroundImageFileName = picture;
            options.BackgroundImageBrightness = 100;
            // At brightness 100 the picture shows unchanged.
            Assert.Equal(SKColors.Red, Render(options, [])[1000]);

            options.BackgroundImageBrightness = 50;
            // At 50 the red channel drops to about half, 126 to 129, over the black background.
            Assert.InRange(Render(options, [])[1000].Red, 126, 129);
        }

        [Fact]
        public void RenderToSurface_ShowsACheckerboardBehindATransparentBackgroundOnlyForPreview()
        {
            var options = Options(LayoutStyle.PureGrid);
            // The background has zero alpha. The preview (toFile false) shows a light gray and
            // white checkerboard behind it, while the render for a file leaves every pixel fully
            // transparent.
            options.BackgroundColor = new SKColor(0, 0, 255, 0);

            SKColor[] RenderToSurface(bool toFile)
            {
                using var surface = SKSurface.Create(new SKImageInfo(400, 240));
                RecordBoardService.RenderToSurface(options, [], surface, false, null, null, toFile);
                using var image = surface.Snapshot();
                return TestFiles.Pixels(image);
            }

            var preview = RenderToSurface(toFile: false);
            Assert.Contains(SKColors.LightGray, preview);
            Assert.Contains(SKColors.White, preview);
            Assert.All(RenderToSurface(toFile: true), p => Assert.Equal(0, p.Alpha));
        }
    }
}
