/*
 * Renders a record board image with SkiaSharp: a background (a colour, a checkerboard or a
 * picture), a centred title, the sorted records laid out in a chosen grid style, and a watermark
 * when not licensed. Render creates an off-screen surface, calls RenderToSurface, and returns a
 * snapshot. RenderToSurface paints its layers in a fixed order, so each later layer covers the
 * earlier ones. The title's measured height is passed down to the grid methods, which split the
 * remaining height into equal rows. The grid methods also write RecordFontHeight back onto the
 * options object they are given, so the caller sees that value change after a render.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanviTia.RecordBoardGenerator.Enums;
using LanviTia.RecordBoardGenerator.Models;
using SkiaSharp;
using SkiaSharp.HarfBuzz;

namespace LanviTia.RecordBoardGenerator.Services
{
    public static class RecordBoardService
    {
        #region Public Methods

        /// <summary>
        /// Returns an image the size of BoardSize. It always passes toFile as true, so the
        /// checkerboard preview is only drawn when RenderToSurface is called directly. The snapshot
        /// is taken inside the using block, before the surface is disposed.
        /// </summary>
        public static SKImage Render(RecordBoardOptions options,
            IEnumerable<RecordInfo> records,
            bool isLicensed,
            int? count,
            int? offset)
        {
            var surface = SKSurface.Create(new SKImageInfo(options.BoardSize.Width, options.BoardSize.Height));
            using (surface)
            {
                RenderToSurface(options, records, surface, isLicensed, count, offset, true);
                return surface.Snapshot();
            }
        }

        /// <summary>
        /// Draws the whole board onto the given surface. Records are sorted by the selected sort
        /// order, and when both count and offset are given only that slice is drawn. For example,
        /// offset 10 and count 5 draw the 11th to 15th sorted records. If either value is null,
        /// every record is drawn.
        /// </summary>
        public static void RenderToSurface(RecordBoardOptions options,
            IEnumerable<RecordInfo> records,
            SKSurface surface,
            bool isLicensed,
            int? count,
            int? offset,
            bool toFile)
        {
            // Size in pixels of one repeating checker tile. Half of it (4) is used below to shift
            // the pattern.
            const int checkerSize = 8;
            var canvas = surface.Canvas;

            // A fully transparent background colour is shown as a grey-on-white checkerboard for
            // on-screen preview. When writing to a file, it is cleared to that colour instead.
            if (!toFile && options.BackgroundColor is { Alpha: 0 })
            {
                // Unit squares covering the top-right and bottom-left 4 by 4 quarters of an 8 by 8
                // tile, which gives the alternating checker.
                var checkerPoints = new SKPoint[]
                {
                    new(4, 0), new(5, 0), new(6, 0), new(7, 0),
                    new(4, 1), new(5, 1), new(6, 1), new(7, 1),
                    new(4, 2), new(5, 2), new(6, 2), new(7, 2),
                    new(4, 3), new(5, 3), new(6, 3), new(7, 3),
                    new(0, 4), new(1, 4), new(2, 4), new(3, 4),
                    new(0, 5), new(1, 5), new(2, 5), new(3, 5),
                    new(0, 6), new(1, 6), new(2, 6), new(3, 6),
                    new(0, 7), new(1, 7), new(2, 7), new(3, 7)
                };
                // The board rectangle starts at the origin, so Left and Top are both 0 below.
                var boardRect = SKRect.Create(options.BoardSize);
                using var boardPath = new SKPath();
                boardPath.AddRect(boardRect, SKPathDirection.Clockwise);
                var cellPath = new SKPath();
                foreach (var point in checkerPoints)
                {
                    cellPath.AddRect(new SKRect(point.X, point.Y, point.X + 1, point.Y + 1), SKPathDirection.Clockwise);
                }

                // checkerSize / 2 is integer division, giving 4.
                float half = checkerSize / 2;
                // Traced with Left = 0: 0 % 8 = 0, which is below 4 and so is not wrapped.
                // Subtracting half then gives an offset of -4 on each axis. The wrap only applies
                // when the remainder is 4 or more, for example 6 becomes -2 and then -6.
                var offsetX = boardRect.Left % checkerSize;
                var offsetY = boardRect.Top % checkerSize;
                if (offsetX >= half)
                {
                    offsetX -= checkerSize;
                }

                if (offsetY >= half)
                {
                    offsetY -= checkerSize;
                }

                offsetX -= half;
                offsetY -= half;
                var translation = SKMatrix.CreateTranslation(offsetX, offsetY);
                cellPath.Transform(translation);

                using var checkerPaint = new SKPaint
                {
                    IsAntialias = true,
                    IsAutohinted = true,
                    Color = SKColors.LightGray
                };
                // The 2D path effect repeats cellPath on a lattice scaled by checkerSize, so one
                // DrawPath call fills the board with the pattern.
                using var pathEffect = SKPathEffect.Create2DPath(SKMatrix.CreateScale(checkerSize, checkerSize), cellPath);
                // If the effect cannot be created, the method returns here, before any clearing,
                // title or records are drawn.
                if (pathEffect == null)
                    return;

                checkerPaint.PathEffect = pathEffect;
                // White is the light square colour; the paint then adds the grey squares on top.
                canvas.Clear(SKColors.White);
                canvas.Save();
                // The clip keeps the repeated pattern inside the board rectangle. Save and Restore
                // undo the clip before any other layer is drawn.
                canvas.ClipRect(boardRect, SKClipOperation.Intersect, false);
                canvas.DrawPath(boardPath, checkerPaint);
                canvas.Restore();
            }
            else
            {
                // Used when a preview is not needed or the colour has some opacity. A null colour
                // clears to black.
                canvas.Clear(options.BackgroundColor ?? SKColors.Black);
            }

            // A missing or unset image file is skipped without error, leaving just the cleared
            // background.
            if (options.BackgroundImageFileName != null && File.Exists(options.BackgroundImageFileName))
            {
                DrawBackgroundImage(canvas, options.BoardSize, options.BackgroundImageFileName,
                    options.BackgroundImageBrightness, true);
            }

            // A blank title returns 0, so the grid then uses the full board height for its rows.
            var titleHeight = DrawBoardTitle(canvas, options.BoardTitle, options.BoardSize,
                options.BoardTitleColor ?? SKColors.Black,
                options.BoardTitleBold, options.OutlineText,
                options.BoardTitleFont);
            // Null records become null here, and the pattern check below returns after the title
            // has been drawn. In that case no watermark is drawn either.
            var recordList = records?.ToList();
            if (recordList is not { Count: > 0 })
                return;

            IEnumerable<RecordInfo> eventsToDraw;
            if (count is not null && offset is not null)
            {
                // OrderBy is a stable sort, so records with equal keys keep their input order.
                // This matters for HighSchool, where unlisted events all share key 0.
                eventsToDraw = recordList.OrderBy(ri => EventSortOrderSelector(ri, options.SwimRecordSortOrder))
                    .Skip((int)offset).Take((int)count);
            }
            else
            {
                eventsToDraw = recordList.OrderBy(ri => EventSortOrderSelector(ri, options.SwimRecordSortOrder));
            }

            switch (options.LayoutStyle)
            {
                case LayoutStyle.PureGrid:
                    DrawPureGrid(canvas, eventsToDraw, options, titleHeight, count);
                    break;
                case LayoutStyle.StackedGrid:
                    DrawStackedGrid(canvas, eventsToDraw, options, titleHeight, count);
                    break;
                // These two styles draw no records.
                case LayoutStyle.CardsHorizFirst:
                case LayoutStyle.CardsVertFirst:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The watermark is drawn last so it lies over every other layer.
            if (!isLicensed)
            {
                DrawWatermark(canvas, options.BoardSize, options.OutlineText);
            }
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Fixed ranks for the HighSchool sort order, keyed by stroke, distance and relay flag. Any
        /// combination not listed ranks as 0 in EventSortOrderSelector, so it sorts before every
        /// listed event.
        /// </summary>
        private static readonly Dictionary<(Stroke Stroke, int Distance, bool IsRelay), int> HighSchoolSortOrder = new()
        {
            { (Stroke.Medley, 200, true), 1 },
            { (Stroke.Freestyle, 200, false), 2 },
            { (Stroke.Medley, 200, false), 3 },
            { (Stroke.Freestyle, 50, false), 4 },
            { (Stroke.Diving1m, 6006, false), 5 },
            { (Stroke.Diving1m, 6011, false), 6 },
            { (Stroke.Butterfly, 100, false), 7 },
            { (Stroke.Freestyle, 100, false), 8 },
            { (Stroke.Freestyle, 500, false), 9 },
            { (Stroke.Freestyle, 200, true), 10 },
            { (Stroke.Backstroke, 100, false), 11 },
            { (Stroke.Breaststroke, 100, false), 12 },
            { (Stroke.Freestyle, 400, true), 13 },
        };

        /// <summary>
        /// Returns the sort key for one record. In StrokeThenDistance the key is stroke value times
        /// 10000 plus distance. For example, a stroke with value 2 at distance 100 gives 20100, and
        /// as a relay it gives 120100. DistanceThenStroke uses distance times 10 plus stroke, so
        /// the same event gives 1002. Both orders add 100000 for relays and put diving strokes at
        /// 1000000 plus distance, which lifts them above the other keys as long as those stay below
        /// that value. Unknown sort orders fall back to FileSortOrder.
        /// </summary>
        private static int EventSortOrderSelector(RecordInfo info, SwimRecordSortOrder sortOrder) =>
            sortOrder switch
            {
                SwimRecordSortOrder.None => info.FileSortOrder,
                SwimRecordSortOrder.StrokeThenDistance => info.Stroke is >= Stroke.Diving1m and <= Stroke.Diving3m
                    ? 1000000 + info.Distance
                    : (int)info.Stroke * 10000 + info.Distance + (info.IsRelay ? 100000 : 0),
                SwimRecordSortOrder.DistanceThenStroke => info.Stroke is >= Stroke.Diving1m and <= Stroke.Diving3m
                    ? 1000000 + info.Distance
                    : info.Distance * 10 + (int)info.Stroke + (info.IsRelay ? 100000 : 0),
                SwimRecordSortOrder.HighSchool => HighSchoolSortOrder.GetValueOrDefault((info.Stroke, info.Distance, info.IsRelay), 0),
                _ => info.FileSortOrder
            };
        
        /// <summary>
        /// Draws the picture fitted inside the board and centred, leaving empty bands on the long
        /// side. The opacity is a percentage used as alpha.
        /// </summary>
        private static void DrawBackgroundImage(SKCanvas canvas,
            SKSizeI boardSize,
            string imageFileName,
            int opacityPercent,
            bool maintainAspectRatio)
        {
            // The stream stays open only for decoding. An image that cannot be decoded returns
            // without drawing anything.
            using var bgStream = new FileStream(imageFileName, FileMode.Open, FileAccess.Read);
            using var bgImage = SKImage.FromEncodedData(bgStream);
            if (bgImage == null)
                return;

            // A zero-sized board would make dstRatio divide by zero and create an empty surface,
            // so nothing is drawn.
            if (boardSize.Width == 0 || boardSize.Height == 0)
            {
                return;
            }

            using var paint = new SKPaint
            {
                IsAntialias = true,
                FilterQuality = SKFilterQuality.High
            };

            SKImage resized;
            // The image is first drawn onto a board-sized surface. That intermediate image is then
            // blended onto the main canvas with the opacity filter.
            var imageInfo = new SKImageInfo(boardSize.Width, boardSize.Height, SKColorType.Bgra8888,
                SKAlphaType.Premul);
            if (maintainAspectRatio)
            {
                var srcRatio = bgImage.Width / (double)bgImage.Height;
                var dstRatio = boardSize.Width / (double)boardSize.Height;
                // A wider picture is scaled to the board width and centred vertically. For
                // example, a 1600x900 picture on a 1000x1000 board gives scale 0.625 and adjusted
                // height 562.5. The y offset is (1000 - 562.5) / 2 / 0.625 = 350 in picture units,
                // which is 218.75 pixels on the board.
                if (srcRatio > dstRatio)
                {
                    var adjustedHeight = boardSize.Width / srcRatio;
                    using var surface = SKSurface.Create(imageInfo);
                    var matrix = SKMatrix.CreateScale((float)boardSize.Width / bgImage.Width,
                        (float)boardSize.Width / bgImage.Width);
                    surface.Canvas.SetMatrix(matrix);
                    surface.Canvas.DrawImage(bgImage,
                        new SKPoint(0, (float)(boardSize.Height - adjustedHeight) / 2 / matrix.ScaleY), paint);
                    surface.Canvas.ResetMatrix();
                    surface.Canvas.Flush();
                    resized = surface.Snapshot();
                }
                else
                {
                    // A taller or equal-ratio picture is scaled to the board height and centred
                    // horizontally, by the same method with the axes swapped.
                    var adjustedWidth = boardSize.Height * srcRatio;
                    using var surface = SKSurface.Create(imageInfo);
                    var matrix = SKMatrix.CreateScale((float)boardSize.Height / bgImage.Height,
                        (float)boardSize.Height / bgImage.Height);
                    surface.Canvas.SetMatrix(matrix);
                    surface.Canvas.DrawImage(bgImage,
                        new SKPoint((float)(boardSize.Width - adjustedWidth) / 2 / matrix.ScaleX, 0), paint);
                    surface.Canvas.ResetMatrix();
                    surface.Canvas.Flush();
                    resized = surface.Snapshot();
                }
            }
            else
            {
                // Without aspect ratio, the picture is stretched to fill the board exactly.
                using var surface = SKSurface.Create(imageInfo);
                surface.Canvas.DrawImage(bgImage,
                    new SKRect(0, 0, boardSize.Width, boardSize.Height), paint);
                surface.Canvas.Flush();
                resized = surface.Snapshot();
            }

            // An identity colour matrix except for the alpha row, which multiplies alpha by
            // opacityPercent / 100. For example, 50 halves the opacity and 100 leaves the image
            // unchanged.
            paint.ColorFilter = SKColorFilter.CreateColorMatrix([
                1, 0, 0, 0, 0,
                0, 1, 0, 0, 0,
                0, 0, 1, 0, 0,
                0, 0, 0, opacityPercent / 100.0f, 0
            ]);
            canvas.DrawImage(resized, new SKRect(0, 0, boardSize.Width, boardSize.Height), paint);
            // resized is not in a using statement, so it is disposed here after its last use.
            resized.Dispose();
        }

        private static float DrawBoardTitle(SKCanvas canvas,
            string title,
            SKSizeI boardSize,
            SKColor titleColor,
            bool isBold,
            bool outline,
            string fontName)
        {
            // Returns 0 for a blank title, and callers treat that as no title area.
            if (string.IsNullOrWhiteSpace(title))
                return 0;

            using var paint = new SKPaint
            {
                IsAntialias = true,
                TextSize = boardSize.Height / 12.0f,
            };
            paint.Typeface = SKTypeface.FromFamilyName(fontName,
                isBold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal,
                SKFontStyleWidth.Normal,
                SKFontStyleSlant.Upright);

            var bounds = new SKRect();
            paint.MeasureText(title, ref bounds);

            var textHeight = bounds.Height;

            // Centres the measured text width on the board.
            var xPos = boardSize.Width / 2.0f - bounds.Width / 2.0f;

            canvas.Save();
            // A title wider than the board is squeezed horizontally to the board width minus 6.
            // For example, 1000 pixels of text on an 800 pixel board gives factor 0.794. xPos is
            // set in the scaled space, so the text starts near the left edge.
            if (bounds.Width > boardSize.Width)
            {
                var factor = (boardSize.Width - 6) / bounds.Width;
                xPos = 2f;
                canvas.Scale(factor, 1f);
            }

            // The black stroke is drawn first with width 3, and the fill is drawn over it, leaving
            // a black outline round the glyphs.
            if (outline)
            {
                paint.Color = SKColors.Black;
                paint.StrokeWidth = 3;
                paint.IsStroke = true;
                // The baseline sits one pixel plus the measured text height down from the top,
                // which keeps the title within the top strip.
                canvas.DrawShapedText(title, xPos, 1f + textHeight, paint);
            }
            paint.IsStroke = false;
            paint.Color = titleColor;
            canvas.DrawShapedText(title, xPos, 1f + textHeight, paint);
            canvas.Restore();
            // The caller uses this height as the title area that the record rows start below.
            return bounds.Height;
        }

        /// <summary>
        /// Draws a centred event title whose baseline is one row height below yPos. It uses the
        /// heaviest weight when bold and squeezes the text the same way as DrawBoardTitle. It
        /// returns the measured text height.
        /// </summary>
        private static float DrawEventTitle(SKCanvas canvas,
            string title,
            SKSizeI boardSize,
            float yPos,
            float height,
            SKColor titleColor,
            bool isBold,
            bool outline,
            string fontName)
        {
            using var paint = new SKPaint
                { IsAntialias = true, TextSize = height, HintingLevel = SKPaintHinting.Full };
            paint.Typeface = SKTypeface.FromFamilyName(fontName,
                isBold ? SKFontStyleWeight.ExtraBlack : SKFontStyleWeight.Normal,
                SKFontStyleWidth.Normal,
                SKFontStyleSlant.Upright);

            var bounds = new SKRect();
            paint.MeasureText(title, ref bounds);

            var xPos = boardSize.Width / 2.0f - bounds.Width / 2.0f;

            canvas.Save();
            if (bounds.Width > boardSize.Width)
            {
                var factor = (boardSize.Width - 6) / bounds.Width;
                xPos = 2f;
                canvas.Scale(factor, 1f);
            }

            if (outline)
            {
                paint.Color = SKColors.Black;
                paint.StrokeWidth = 3;
                paint.IsStroke = true;
                canvas.DrawText(title, xPos, yPos + height, paint);
            }
            paint.IsStroke = false;
            paint.Color = titleColor;
            canvas.DrawText(title, xPos, yPos + height, paint);
            canvas.Restore();
            return bounds.Height;
        }

        /// <summary>
        /// Lays each record out on a single line: event title on the left, holder names in the
        /// middle, year and time or score on the right. Relay records take two lines for their four
        /// holder names. The first pass draws titles and times and measures the widest title, time
        /// and year. The second pass uses those widths to place the year column and to limit the
        /// width of the holder names.
        /// </summary>
        private static void DrawPureGrid(SKCanvas canvas,
            IEnumerable<RecordInfo> records,
            RecordBoardOptions options,
            float titleHeight,
            int? count)
        {
            if (records == null || !records.Any())
                return;

            var recList = records.ToList();
            // Relays are counted twice because they use two rows. For example, 10 records
            // including 2 relays give 12 rows.
            var recordCount =
                recList.Count
                + recList.Count(x => x.IsRelay);

            // With a 1080 pixel board and a 90 pixel title, that gives (1080 - 90 - 3) / 12 =
            // 82.25 pixels per row.
            var eventHeight = (options.BoardSize.Height - titleHeight - 3) / recordCount;
            // This overwrites a value on the options object passed in, so the caller sees the new
            // font height after rendering.
            options.RecordFontHeight = GetFontHeight(options.RecordTextFont, eventHeight, options.RecordTextBold);
            var maxTimeOrScoreWidth = 0f;
            var recordYearWidth = 0f;
            var maxEventTitleWidth = 0f;
            var currentYPos = titleHeight > 0 ? titleHeight + 1 : 0;
            foreach (var recordInfo in recList)
            {
                var eventTitleWidth = DrawTextLeft(canvas
                    , recordInfo.EventTitle.ToUpperInvariant()
                    , options.EventTitleColor ?? SKColors.White
                    , new SKPoint(1, currentYPos)
                    , eventHeight
                    , options.EventTitleBold
                    , options.OutlineText
                    , options.EventTitleFont);
                if (eventTitleWidth > maxEventTitleWidth)
                {
                    maxEventTitleWidth = eventTitleWidth;
                }
                var timeOrScoreWidth = DrawTextRight(canvas
                    , recordInfo.TimeOrScore
                    , options.HolderNameColor ?? SKColors.White
                    , new SKPoint(options.BoardSize.Width - 2, currentYPos)
                    , eventHeight
                    , options.RecordTextBold
                    , options.OutlineText
                    , options.RecordTextFont);
                if (timeOrScoreWidth > maxTimeOrScoreWidth)
                {
                    maxTimeOrScoreWidth = timeOrScoreWidth;
                }

                // Only measured here. The year is drawn in the second pass, once the widest time
                // is known.
                var holderYearWidth =
                    GetTextWidth(recordInfo.Year, eventHeight, true, options.RecordTextFont);
                if (holderYearWidth > recordYearWidth)
                {
                    recordYearWidth = holderYearWidth;
                }

                currentYPos += eventHeight;
                if (recordInfo.IsRelay)
                {
                    currentYPos += eventHeight;
                }
            }

            currentYPos = titleHeight + 1;

            foreach (var recordInfo in recList)
            {
                // The year column sits left of the widest time, with a 20 pixel gap. Its x
                // position is the same on every row.
                var yearXPos = options.BoardSize.Width
                               - 2
                               - maxTimeOrScoreWidth
                               - recordYearWidth
                               - 20;
                DrawTextLeft(canvas
                    , recordInfo.Year.ToUpperInvariant()
                    , options.HolderNameColor ?? SKColors.White
                    , new SKPoint(yearXPos, currentYPos)
                    , eventHeight
                    , options.RecordTextBold
                    , options.OutlineText
                    , options.RecordTextFont);

                // Names fit between the title column plus 10 pixels and the year column minus 10
                // pixels. Longer names are squeezed horizontally by DrawTextLeft.
                var holderMaxWidth = yearXPos - 10;
                holderMaxWidth -= maxEventTitleWidth + 10;
                if (recordInfo.IsRelay)
                {
                    // The four relay names are split two per line. A null name leaves an empty
                    // slot but keeps its comma.
                    var holder1 = $"{recordInfo.HolderName?.ToUpperInvariant()}, {recordInfo.HolderName2?.ToUpperInvariant()}";
                    var holder2 = $"{recordInfo.HolderName3?.ToUpperInvariant()}, {recordInfo.HolderName4?.ToUpperInvariant()}";
                    DrawTextLeft(canvas
                        , holder1
                        , options.HolderNameColor ?? SKColors.White
                        , new SKPoint(maxEventTitleWidth + 10, currentYPos)
                        , eventHeight
                        , options.RecordTextBold
                        , options.OutlineText
                        , options.RecordTextFont
                        , holderMaxWidth);
                    DrawTextLeft(canvas
                        , holder2
                        , options.HolderNameColor ?? SKColors.White
                        , new SKPoint(maxEventTitleWidth + 10, currentYPos + eventHeight)
                        , eventHeight
                        , options.RecordTextBold
                        , options.OutlineText
                        , options.RecordTextFont
                        , holderMaxWidth);
                }
                else
                {
                    DrawTextLeft(canvas
                        , recordInfo.HolderName.ToUpperInvariant()
                        , options.HolderNameColor ?? SKColors.White
                        , new SKPoint(maxEventTitleWidth + 10, currentYPos)
                        , eventHeight
                        , options.RecordTextBold
                        , options.OutlineText
                        , options.RecordTextFont
                        , holderMaxWidth);
                }

                currentYPos += eventHeight;
                if (recordInfo.IsRelay)
                {
                    currentYPos += eventHeight;
                }
            }
        }

        /// <summary>
        /// Gives each record its own centred title row, with holder names, year and time or score
        /// on the row below. Relays add one more row for their second pair of names. The first pass
        /// draws titles and times and measures widths. The second pass places the years and the
        /// names.
        /// </summary>
        private static void DrawStackedGrid(SKCanvas canvas,
            IEnumerable<RecordInfo> records,
            RecordBoardOptions options,
            float titleHeight,
            int? count)
        {
            var recList = records.ToList();
            
            // When count is given, rows are sized for count records rather than the number
            // actually present. A short final page therefore keeps the same row height as a full
            // page. For example, count 5 with 3 records and no relays still gives 10 rows.
            var recordCount =
                (count ?? recList.Count) * 2
                + recList.Count(x => x.IsRelay);

            var eventHeight = (options.BoardSize.Height - 3 - titleHeight) / recordCount;
            options.RecordFontHeight = GetFontHeight(options.RecordTextFont, eventHeight, options.RecordTextBold);
            var maxTimeOrScoreWidth = 0f;
            var recordYearWidth = 0f;
            var maxTitleWidth = 0f;
            var yPos = titleHeight + 1;
            foreach (var recordInfo in recList)
            {
                var eventTitleWidth = DrawEventTitle(canvas
                    , recordInfo.EventTitle.ToUpperInvariant()
                    , options.BoardSize
                    , yPos
                    , eventHeight
                    , options.EventTitleColor ?? SKColors.White
                    , options.EventTitleBold
                    , options.OutlineText
                    , options.EventTitleFont);
                if (eventTitleWidth > maxTitleWidth)
                {
                    maxTitleWidth = eventTitleWidth;
                }

                // Moves to the second row of the record, where the time is right-aligned 3 pixels
                // from the edge.
                yPos += eventHeight;
                var timeOrScoreWidth = DrawTextRight(canvas
                    , recordInfo.TimeOrScore
                    , options.HolderNameColor ?? SKColors.White
                    , new SKPoint(options.BoardSize.Width - 3, yPos)
                    , eventHeight
                    , options.RecordTextBold
                    , options.OutlineText
                    , options.RecordTextFont);
                if (timeOrScoreWidth > maxTimeOrScoreWidth)
                {
                    maxTimeOrScoreWidth = timeOrScoreWidth;
                }

                // The year width is measured in the weight the year is drawn in.
                var holderYearWidth = GetTextWidth(recordInfo.Year, eventHeight, options.RecordTextBold, options.RecordTextFont);
                if (holderYearWidth > recordYearWidth)
                {
                    recordYearWidth = holderYearWidth;
                }

                // Skips the record's second row, plus one more row for a relay.
                yPos += eventHeight;
                if (recordInfo.IsRelay)
                {
                    yPos += eventHeight;
                }
            }

            yPos = titleHeight + 1;

            foreach (var recordInfo in recList)
            {
                // Skips the title row, so the year and names share the time's row.
                yPos += eventHeight;
                var yearXPos = options.BoardSize.Width
                               - 2
                               - maxTimeOrScoreWidth
                               - recordYearWidth
                               - 30;
                DrawTextLeft(canvas
                    , recordInfo.Year.ToUpperInvariant()
                    , options.HolderNameColor ?? SKColors.White
                    , new SKPoint(yearXPos, yPos)
                    , eventHeight
                    , options.RecordTextBold
                    , options.OutlineText
                    , options.RecordTextFont);
                // Names start at x = 2 and must end 30 pixels before the year column.
                var holderMaxWidth = yearXPos - 30;
                if (recordInfo.IsRelay)
                {
                    var holder1 = $"{recordInfo.HolderName?.ToUpperInvariant()}, {recordInfo.HolderName2?.ToUpperInvariant()}";
                    var holder2 = $"{recordInfo.HolderName3?.ToUpperInvariant()}, {recordInfo.HolderName4?.ToUpperInvariant()}";
                    
                    DrawTextLeft(canvas
                        , holder1
                        , options.HolderNameColor ?? SKColors.White
                        , new SKPoint(2, yPos)
                        , eventHeight
                        , options.RecordTextBold
                        , options.OutlineText
                        , options.RecordTextFont
                        , holderMaxWidth);
                    
                    // The second relay line is raised 3 pixels, bringing it slightly closer to the
                    // first.
                    DrawTextLeft(canvas
                        , holder2
                        , options.HolderNameColor ?? SKColors.White
                        , new SKPoint(2, yPos + eventHeight - 3)
                        , eventHeight
                        , options.RecordTextBold
                        , options.OutlineText
                        , options.RecordTextFont
                        , holderMaxWidth);
                }
                else
                {
                    DrawTextLeft(canvas
                        , recordInfo.HolderName.ToUpperInvariant()
                        , options.HolderNameColor ?? SKColors.White
                        , new SKPoint(2, yPos)
                        , eventHeight
                        , options.RecordTextBold
                        , options.OutlineText
                        , options.RecordTextFont
                        , holderMaxWidth);
                }

                yPos += eventHeight;
                if (recordInfo.IsRelay)
                {
                    yPos += eventHeight;
                }
            }
        }

        /// <summary>
        /// Returns the height of a capital E at this size, rounded down to a whole pixel. This
        /// approximates the cap height of the record font.
        /// </summary>
        private static int GetFontHeight(string fontName, float height, bool isBold)
        {
            using var paint = new SKPaint { IsAntialias = false, TextSize = height };
            paint.Typeface = SKTypeface.FromFamilyName(fontName,
                isBold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal,
                SKFontStyleWidth.Normal,
                SKFontStyleSlant.Upright);

            var bounds = new SKRect();
            paint.MeasureText("E", ref bounds);
            return (int)Math.Floor(bounds.Height);
        }

        /// <summary>
        /// Draws text with its top at p and its baseline one row height lower, and returns the
        /// unscaled measured width. If maxWidth is given and exceeded, the canvas is scaled
        /// horizontally by maxWidth over width. For example, 400 pixels of text with a 300 pixel
        /// limit gives factor 0.75.
        /// </summary>
        private static float DrawTextLeft(SKCanvas canvas,
            string text,
            SKColor textColor,
            SKPoint p,
            float height,
            bool isBold,
            bool outline,
            string fontName,
            float? maxWidth = null)
        {
            using var paint = new SKPaint { IsAntialias = true, TextSize = height };
            paint.Typeface = SKTypeface.FromFamilyName(fontName,
                isBold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal,
                SKFontStyleWidth.Normal,
                SKFontStyleSlant.Upright);

            var bounds = new SKRect();
            paint.MeasureText(text, ref bounds);

            var xPos = p.X;
            var yPos = p.Y + height;

            var factor = 1f;
            canvas.Save();
            if (maxWidth.HasValue && bounds.Width > maxWidth.Value)
            {
                factor = maxWidth.Value / bounds.Width;
                canvas.Scale(factor, 1f);
            }

            if (outline)
            {
                paint.Color = SKColors.Black;
                paint.StrokeWidth = 3;
                paint.IsStroke = true;
                // x is divided by the factor (Pow(factor, -1) is 1 / factor) so that, after the
                // canvas scale, the text still starts exactly at p.X. With factor 1 it is
                // unchanged.
                canvas.DrawShapedText(text, xPos * (float)Math.Pow(factor, -1), yPos, paint);
            }

            paint.IsStroke = false;
            paint.Color = textColor;
            canvas.DrawShapedText(text, xPos * (float)Math.Pow(factor, -1), yPos, paint);

            canvas.Restore();
            return bounds.Width;
        }

        /// <summary>
        /// With Right alignment, p.X is the right edge of the text. There is no width limit, and it
        /// returns the measured width so callers can find the widest value.
        /// </summary>
        private static float DrawTextRight(SKCanvas canvas,
            string text,
            SKColor textColor,
            SKPoint p,
            float height,
            bool isBold,
            bool outline,
            string fontName)
        {
            using var paint = new SKPaint { IsAntialias = true, TextSize = height, TextAlign = SKTextAlign.Right };
            paint.Typeface = SKTypeface.FromFamilyName(fontName,
                isBold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal,
                SKFontStyleWidth.Normal,
                SKFontStyleSlant.Upright);

            var bounds = new SKRect();
            paint.MeasureText(text, ref bounds);

            var xPos = p.X;
            var yPos = p.Y + height;

            if (outline)
            {
                paint.Color = SKColors.Black;
                paint.StrokeWidth = 3;
                paint.IsStroke = true;
                canvas.DrawShapedText(text, xPos, yPos, paint);
            }

            paint.IsStroke = false;
            paint.Color = textColor;
            canvas.DrawShapedText(text, xPos, yPos, paint);
            return bounds.Width;
        }

        /// <summary>
        /// Draws white, optionally outlined, centred text at one tenth of the board height. It is
        /// rotated -45.1 degrees around a point 20 pixels right of the board centre.
        /// </summary>
        private static void DrawWatermark(SKCanvas canvas, SKSizeI boardSize, bool outline)
        {
            using var paint = new SKPaint
                { IsAntialias = true, TextSize = boardSize.Height / 10f, TextAlign = SKTextAlign.Center };
            paint.Typeface = SKTypeface.FromFamilyName("Arial", SKFontStyleWeight.Bold, SKFontStyleWidth.Normal,
                SKFontStyleSlant.Upright);
            canvas.Save();

            var bounds1 = new SKRect();
            // The measured bounds are not used. Centring comes from the Center text alignment at
            // the translated origin.
            paint.MeasureText("UNLICENSED!!!", ref bounds1);

            canvas.Translate(boardSize.Width / 2f + 20, boardSize.Height / 2f);
            canvas.RotateDegrees(-45.1f);
            if (outline)
            {
                paint.Color = SKColors.Black;
                paint.StrokeWidth = 3;
                paint.IsStroke = true;
                canvas.DrawShapedText("UNLICENSED!!!", 0, 0, paint);
            }

            paint.Color = SKColors.White;
            paint.IsStroke = false;
            canvas.DrawShapedText("UNLICENSED!!!", 0, 0, paint);

            canvas.Restore();
        }

        /// <summary>
        /// Measures text without drawing it, using the same font setup as the drawing helpers so
        /// the widths match what gets drawn.
        /// </summary>
        private static float GetTextWidth(string text, float height, bool isBold, string fontName)
        {
            using var paint = new SKPaint { IsAntialias = true, TextSize = height };
            paint.Typeface = SKTypeface.FromFamilyName(fontName,
                isBold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal,
                SKFontStyleWidth.Normal,
                SKFontStyleSlant.Upright);

            var bounds = new SKRect();
            paint.MeasureText(text, ref bounds);
            return bounds.Width;
        }

        #endregion
    }
}
