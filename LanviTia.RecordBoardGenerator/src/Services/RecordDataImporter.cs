/*
 * Turns three kinds of swim-record files into RecordInfo lists: CSV files, an Excel workbook with
 * a "Records" sheet, and fixed-width Hy-Tek REC files. It can also write a blank Excel template
 * whose header names are the ones the Excel import looks up. The CSV and Excel imports take the
 * event title as typed and derive relay, distance and stroke from its words through
 * ParseEventTitle. The REC import decodes each field from byte offsets and then builds the title
 * itself with GetEventTitle. Every import catches any exception and returns an empty list, so a
 * caller cannot tell a failed read from an empty file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using ClosedXML.Excel;
using LanviTia.CommonData.Enums;
using LanviTia.CommonData.Helpers;
using LanviTia.RecordBoardGenerator.Enums;
using LanviTia.RecordBoardGenerator.Helpers;
using LanviTia.RecordBoardGenerator.Models;

namespace LanviTia.RecordBoardGenerator.Services;

/// <summary>
/// Stateless helpers. Each import gives every record a FileSortOrder so the file's own order can be
/// restored later; it counts from 0 for CSV and Excel and from 1 for REC.
/// </summary>
public static class RecordDataImporter
{
    /// <summary>
    /// Reads a CSV file with invariant culture, so numbers and dates don't depend on the machine's
    /// locale.
    /// </summary>
    public static IEnumerable<RecordInfo> ImportCsv(string fileName)
    {
        try
        {
            using (var reader = new StreamReader(fileName))
            {
                using (var csv = new CsvReader(reader, CultureInfo.InvariantCulture))
                {
                    // Registering RecordDataMap tells CsvHelper how CSV columns map to RecordInfo
                    // properties; GetRecords relies on it for the header names.
                    csv.Context.RegisterClassMap<RecordDataMap>();
                    // ToList reads the whole file while the reader is still open, since the lazy
                    // sequence from GetRecords cannot be enumerated after the using blocks dispose
                    // it.
                    List<RecordInfo> importedRecords = csv.GetRecords<RecordInfo>().ToList();

                    for (int i = 0; i < importedRecords.Count; i++)
                    {
                        RecordInfo record = importedRecords[i];

                        // A record counts as a relay when "relay" appears anywhere in its title,
                        // in any case, e.g. "200 Medley Relay".
                        record.IsRelay = record.EventTitle.Contains("relay", StringComparison.OrdinalIgnoreCase);
                        // The zero-based row index, so the first data row gets 0.
                        record.FileSortOrder = i;

                        // Distance and stroke come only from the title text; any columns with the
                        // same names in the file are overwritten here.
                        ParseEventTitle(record.EventTitle, out int distance, out Stroke stroke);
                        record.Distance = distance;
                        record.Stroke = stroke;
                    }

                    return importedRecords;
                }
            }
        }
        catch (Exception)
        {
            // Any failure, such as a missing file, a bad header or a conversion error, yields an
            // empty list instead of an exception.
            return [];
        }
    }

    /// <summary>
    /// Writes a workbook whose sheet and column names match what ImportExcel reads, so a filled-in
    /// template can be imported directly. The caller chooses eventCount as the number of data rows
    /// the table should hold.
    /// </summary>
    public static void ExportExcelTemplate(string fileName, int eventCount)
    {
        using var wb = new XLWorkbook();
        // ImportExcel looks up this exact sheet name, so the two must stay in step.
        var ws = wb.Worksheets.Add("Records");

        ws.Cell(1, 1).Value = "Event Title";
        ws.Cell(1, 2).Value = "Year";
        ws.Cell(1, 3).Value = "Time";
        ws.Cell(1, 4).Value = "Holder";
        ws.Cell(1, 5).Value = "Holder2";
        ws.Cell(1, 6).Value = "Holder3";
        ws.Cell(1, 7).Value = "Holder4";

        // The range spans the header row plus eventCount data rows, e.g. eventCount 10 covers rows
        // 1 to 11 and columns A to G.
        var range = ws.Range(1, 1, eventCount + 1, 7);

        var table = range.CreateTable("RecordTable");
        table.Theme = XLTableTheme.TableStyleLight8;

        // allow leading zeroes
        range.Style.NumberFormat.Format = "@";

        // demo rows so user knows what's expected
        // example relay with four swimmers
        ws.Cell(2, 1).Value = "Example: 200 Medley Relay";
        ws.Cell(2, 2).Value = "2024";
        ws.Cell(2, 3).Value = "1:23.45";
        ws.Cell(2, 4).Value = "SMITH";
        ws.Cell(2, 5).Value = "JONES";
        ws.Cell(2, 6).Value = "BAKER";
        ws.Cell(2, 7).Value = "MILLER";

        // example with time less than 60s
        ws.Cell(3, 1).Value = "Example: 50 Freestyle";
        ws.Cell(3, 2).Value = "2000";
        ws.Cell(3, 3).Value = "23.45";
        ws.Cell(3, 4).Value = "Susie Swimmer";

        // Widens each column to fit the header and demo text before saving.
        ws.Columns().AdjustToContents();
        wb.SaveAs(fileName);
    }

    /// <summary>
    /// Reads the first table on the "Records" sheet and fills each RecordInfo by looking up cells
    /// through the table's column headers, so column order does not matter but the header text
    /// does.
    /// </summary>
    public static IEnumerable<RecordInfo> ImportExcel(string fileName)
    {
        try
        {
            // FileShare.ReadWrite lets the file be read while another program still has it open
            // for writing.
            using var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using var workbook = new XLWorkbook(fs);
            // Only the first table on the sheet is read; any later tables are ignored.
            var table = workbook.Worksheet("Records")?.Tables.FirstOrDefault();
            if (table == null)
            {
                // Caught by the handler below, so a workbook without a table also ends as an empty
                // list.
                throw new FileFormatException("Invalid XLSX File");
            }

            // use Excel table column names to find our field values
            var importedRecords = table.DataRange.Rows().Select(r =>  new RecordInfo()
                {
                    EventTitle = r.Field("Event Title").GetString(),
                    Year = r.Field("Year").GetString(),
                    TimeOrScore = r.Field("Time").GetString(),
                    HolderName = r.Field("Holder").GetString(),
                    HolderName2 = r.Field("Holder2").GetString(),
                    HolderName3 = r.Field("Holder3").GetString(),
                    HolderName4 = r.Field("Holder4").GetString()
                })
                .ToList();

            // Same post-processing as the CSV import: relay flag, zero-based order, and distance
            // and stroke parsed from the title.
            for (int i = 0; i < importedRecords.Count; i++)
            {
                RecordInfo record = importedRecords[i];

                record.IsRelay = record.EventTitle.Contains("relay", StringComparison.OrdinalIgnoreCase);
                record.FileSortOrder = i;

                ParseEventTitle(record.EventTitle, out int distance, out Stroke stroke);
                record.Distance = distance;
                record.Stroke = stroke;
            }

            return importedRecords;
        }
        catch (Exception)
        {
            // Any exception, including a missing sheet or an unknown column header, returns an
            // empty list.
            return [];
        }
    }

    /// <summary>
    /// Decodes a Hy-Tek REC file made of 120-byte records. Record 0 is a header holding the record
    /// count and pool unit, and records 1 onward each describe one swim or dive record at fixed
    /// byte offsets within the record.
    /// </summary>
    public static IEnumerable<RecordInfo> ImportHyTekRec(string fileName)
    {
        try
        {
            List<RecordInfo> records = [];
            byte[] recFile = File.ReadAllBytes(fileName);
            // Every offset below is relative to the start of a record, found as recordNum * 120.
            const int recordLength = 120;

            if(recFile.Length < recordLength)
            {
                // empty REC file
                return records;
            }

            // first record has count of records in the file (first three bytes: REC)
            if (int.TryParse(System.Text.Encoding.ASCII.GetString(recFile, 3, 4), out int count))
            {
                // The stated count includes the header record, so the file must be at least count
                // * 120 bytes; e.g. a count of 5 needs 600 bytes.
                if (recFile.Length < (count * recordLength))
                {
                    throw new FileFormatException(new Uri(fileName), "Invalid REC file");
                }

                // The pool unit is read once from the header record and later stored on every
                // record.
                PoolUnit poolUnit = (char)recFile[14] switch
                {
                    'S' => PoolUnit.Meters,
                    'L' => PoolUnit.Meters,
                    'Y' => PoolUnit.Yards,
                    _ => PoolUnit.Unknown,
                };

                // first record is just the count, length and event update dates, we've already read it
                count -= 1;
                // Runs from 1 to the original count minus one, which skips the header and reads
                // each remaining record once; recordNum is also stored as the sort order.
                for (int recordNum = 1; recordNum <= count; recordNum++)
                {
                    RecordInfo newRecord = new RecordInfo
                    {
                        FileSortOrder = recordNum
                    };

                    // Byte 0 of a record is the gender code; anything other than '0', '1' or '2'
                    // becomes Unspecified.
                    newRecord.Gender = (char)recFile[recordNum * recordLength] switch
                    {
                        '0' => Gender.Mixed,
                        '1' => Gender.Male,
                        '2' => Gender.Female,
                        _ => Gender.Unspecified,
                    };

                    // Byte 1 is the stroke code. Codes '6' to '8' set a dive-count distance
                    // instead of a stroke, and codes outside '1' to '8' leave both untouched.
                    switch ((char)recFile[(recordNum * recordLength) + 1])
                    {
                        case '1': newRecord.Stroke = Stroke.Freestyle; break;
                        case '2': newRecord.Stroke = Stroke.Backstroke; break;
                        case '3': newRecord.Stroke = Stroke.Breaststroke; break;
                        case '4': newRecord.Stroke = Stroke.Butterfly; break;
                        case '5': newRecord.Stroke = Stroke.Medley; break;
                        case '6': newRecord.Distance = 6006; break;  // NB: not backstroke; we track 6 dive diving with a different metric
                        case '7': newRecord.Distance = 6011; break;  // 11 stroke diving, not medley
                        case '8': newRecord.Distance = 6005; break;  // 5 dive diving, not breaststroke
                    }

                    // Byte 10 holds 'R' for a relay; the flag chooses how the holder names are
                    // read below.
                    newRecord.IsRelay = recFile[(recordNum * recordLength) + 10] == 'R';

                    // Bytes 2 to 5 are four ASCII digits. Values above 9990 pick a diving board,
                    // and otherwise the value becomes the distance.
                    if (int.TryParse(System.Text.Encoding.ASCII.GetString(recFile, (recordNum * recordLength) + 2, 4), out int details))
                    {
                        if(details > 9990)
                        {
                            newRecord.Stroke = details switch
                            {
                                9991 => Stroke.Diving1m,
                                9992 => Stroke.DivingPlatform,
                                9993 => Stroke.Diving3m,
                                _ => Stroke.None,
                            };
                        }
                        else
                        {
                            newRecord.Distance = details;
                        }
                    }

                    // two-digit year: below 80 is 20xx, otherwise 19xx
                    if (int.TryParse(System.Text.Encoding.ASCII.GetString(recFile, (recordNum * recordLength) + 95, 2), out int year))
                    {
                        // E.g. "05" becomes 2005 and "95" becomes 1995.
                        year += year < 80 ? 2000 : 1900;
                        newRecord.Year = year.ToString();
                    }

                    // Lower age
                    if (int.TryParse(System.Text.Encoding.ASCII.GetString(recFile, (recordNum * recordLength) + 6, 2), out int lowerAge))
                    {
                        newRecord.LowerAge = lowerAge;
                    }

                    // Upper Age
                    if (int.TryParse(System.Text.Encoding.ASCII.GetString(recFile, (recordNum * recordLength) + 8, 2), out int upperAge))
                    {
                        newRecord.UpperAge = upperAge;
                    }

                    // Bytes 97 to 100 hold the time or score in Hy-Tek's own numeric encoding,
                    // which FloatConverter turns into a float.
                    byte[] timeOrScoreBytes = new byte[4];
                    Array.Copy(recFile, (recordNum * recordLength) + 97, timeOrScoreBytes, 0, 4);
                    float timeOrScore = FloatConverter.FromHyTekFormat(timeOrScoreBytes);
                    // Counts as diving any stroke whose enum value lies from Diving1m to Diving3m
                    // inclusive. The score is formatted with the current culture, while the time
                    // branch uses invariant culture so its split on '.' always finds the
                    // separator.
                    if(newRecord.Stroke is >= Stroke.Diving1m and <= Stroke.Diving3m)
                    {
                        // score, always 2 decimal places
                        newRecord.TimeOrScore = $"{timeOrScore:0.00}";
                    }
                    else
                    {
                        // time
                        string[] values = timeOrScore.ToString("0.00", CultureInfo.InvariantCulture).Split('.', StringSplitOptions.TrimEntries); // ss.dd
                        // The float is taken as seconds and hundredths, e.g. 83.45 gives ["83",
                        // "45"], and 45 * 10 gives 450 ms.
                        if (values.Length > 1)
                        {
                            // TimeSpan accepts seconds of 60 or more and folds them into minutes,
                            // so 83 seconds and 450 ms is a span of 1 minute 23.45 seconds.
                            TimeSpan time = new TimeSpan(0, 0, 0, int.Parse(values[0]), int.Parse(values[1]) * 10);
                            newRecord.TimeOrScore = TimeSpanFormatter.TimeSpanToString(time, TimingResolution.Hundredths);
                        }
                    }

                    // holder full name is usually [last name], [first name] (max 30 chars in hy-tek file)
                    if (newRecord.IsRelay)
                    {
                        // relay names will be [last name 1], [last name 2], [last name 3], [last name 4] (each part is truncated within a max of 80 chars in hy-tek file)
                        // last name only
                        // get the string from the REC bytes
                        string holders = System.Text.Encoding.ASCII.GetString(recFile, (recordNum * recordLength) + 11, 80).Replace("&", string.Empty);
                        // Collapses runs of spaces so the padding left by fixed-width names
                        // doesn't survive into each name; the split then trims the space around
                        // each comma.
                        holders = holders.RemoveExtraSpaces();
                        // split it into individual names and assign them
                        string[] eachHolder = holders.Split(',', StringSplitOptions.TrimEntries);
                        // Fewer than four names leaves the later holder fields unset, and any
                        // names after the fourth are dropped.
                        if (eachHolder.Length > 0)
                        {
                            newRecord.HolderName = eachHolder[0];
                        }

                        if (eachHolder.Length > 1)
                        {
                            newRecord.HolderName2 = eachHolder[1];
                        }

                        if (eachHolder.Length > 2)
                        {
                            newRecord.HolderName3 = eachHolder[2];
                        }

                        if (eachHolder.Length > 3)
                        {
                            newRecord.HolderName4 = eachHolder[3];
                        }
                    }
                    else
                    {
                        // [last name], [first name] (truncated within a max of 30 chars in hy-tek file)
                        newRecord.HolderName = System.Text.Encoding.ASCII.GetString(recFile, (recordNum * recordLength) + 11, 30).Trim();
                    }

                    // The title below uses PoolUnit, so it has to be set before GetEventTitle is
                    // called.
                    newRecord.PoolUnit = poolUnit;
                    newRecord.EventTitle = GetEventTitle(newRecord); // builds the event title based on all the properties we figured out above, NOT the string used in the file

                    records.Add(newRecord);
                }
            }

            return records;
        }
        catch (Exception)
        {
            return [];
        }
    }

    /// <summary>
    /// Replaces each run of spaces with a single space, keeping any single leading or trailing
    /// space. Only the ' ' character counts, not tabs. E.g. "A,   B  " becomes "A, B ".
    /// </summary>
    public static string RemoveExtraSpaces(this string s)
    {
        var sb = new System.Text.StringBuilder(s.Length);
        var foundSpace = false;

        foreach (var c in s)
        {
            // foundSpace is true right after a space has been written; further spaces are skipped
            // until a non-space character clears it.
            if (foundSpace)
            {
                if (c != ' ')
                {
                    foundSpace = false;
                    sb.Append(c);
                }
            }
            else
            {
                if (c == ' ')
                {
                    foundSpace = true;
                    sb.Append(' ');
                }
                else
                {
                    sb.Append(c);
                }
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Builds a display title from the record's fields instead of from any text in a file. Enum
    /// values such as PoolUnit go through FormatWithDisplayString, and the final Trim removes the
    /// leading space left by the empty first placeholder.
    /// </summary>
    public static string GetEventTitle(RecordInfo record)
    {
        EnumToString ets = new EnumToString();

        string ageGroupAndGender = string.Empty; // this is not part of our event title, but this helper is being used elsewhere
        string strokeString = ets.GetString(record.Stroke);

        // Diving is checked first, so a diving record never gets the relay or medley wording.
        if (record.Stroke is >= Stroke.Diving1m and <= Stroke.Diving3m)
        {
            // The dive-count codes are 6000 plus the number of dives, so subtracting 6000 gives
            // e.g. "(6 Dives)" for 6006.
            if (record.Distance is 6005 or 6006 or 6011)
            {
                return StringWithEnumFormatter.FormatWithDisplayString(CultureInfo.CurrentUICulture, "{0} {1} {2} ({3} Dives)", ageGroupAndGender, record.AgeGroupString, strokeString, (record.Distance - 6000)).Trim();
            }

            return StringWithEnumFormatter.FormatWithDisplayString(CultureInfo.CurrentUICulture, "{0} {1} {2}", ageGroupAndGender, record.AgeGroupString, strokeString).Trim();
        }

        // Relay comes before the medley check, so a medley relay is titled with its stroke name
        // followed by "Relay" rather than "Indiv. Medley".
        if (record.IsRelay)
        {
            return StringWithEnumFormatter.FormatWithDisplayString(CultureInfo.CurrentUICulture, "{0} {1} {2} {3} {4} {5}", ageGroupAndGender, record.AgeGroupString, record.Distance, record.PoolUnit, strokeString, "Relay").Trim();
        }

        // Individual medley puts the fixed text "Indiv. Medley" where the stroke name would go.
        if (record.Stroke is Stroke.Medley)
        {
            return StringWithEnumFormatter.FormatWithDisplayString(CultureInfo.CurrentUICulture, "{0} {1} {2} {3} {4}", ageGroupAndGender, record.AgeGroupString, record.Distance, record.PoolUnit, "Indiv. Medley")
                .Trim();
        }

        return StringWithEnumFormatter.FormatWithDisplayString(CultureInfo.CurrentUICulture, "{0} {1} {2} {3} {4}", ageGroupAndGender, record.AgeGroupString, record.Distance, record.PoolUnit, strokeString)
            .Trim();
    }

    /// <summary>
    /// Guesses distance and stroke from the words of a free-text title. When nothing matches,
    /// distance stays 0 and stroke stays None.
    /// </summary>
    private static void ParseEventTitle(string title, out int distance, out Stroke stroke)
    {
        distance = 0;
        stroke = Stroke.None;

        // Split with no arguments breaks the title on whitespace only, so "13-14" or "100m" stay
        // single tokens that don't parse as numbers.
        var tokens = title.Split();

        // Any title containing the word "diving" is given Diving1m, whatever board it names, and
        // the stroke words below are skipped.
        if (tokens.Any(w => w.Equals("diving", StringComparison.OrdinalIgnoreCase)))
        {
            stroke = Stroke.Diving1m;
            // The dive count is encoded as 6000 plus the count, matching the codes the REC import
            // produces and GetEventTitle expects.
            if (title.Contains("6 dives", StringComparison.OrdinalIgnoreCase))
            {
                distance = 6006;
            }
            else if (title.Contains("11 dives", StringComparison.OrdinalIgnoreCase))
            {
                distance = 6011;
            }
            else if (title.Contains("5 dives", StringComparison.OrdinalIgnoreCase))
            {
                distance = 6005;
            }
            else
            {
                // 6000 marks diving with no recognised dive count; GetEventTitle adds no "(n
                // Dives)" suffix for it.
                distance = 6000;
            }

            return;
        }

        // The last whole-number token of at least 25 wins, so small numbers such as a single-digit
        // age are skipped; e.g. "Girls 200 Free" gives 200.
        foreach (var token in tokens)
        {
            if (int.TryParse(token, out _) && int.Parse(token) >= 25)
            {
                distance = int.Parse(token);
            }
        }

        // The first match in this order wins. Matching is by substring, so "Butterfly" matches
        // "fly" and "Medley Relay" matches "medley".
        if (tokens.Any(w => w.Contains("free", StringComparison.OrdinalIgnoreCase)))
        {
            stroke = Stroke.Freestyle;
        }
        else if (tokens.Any(w => w.Contains("back", StringComparison.OrdinalIgnoreCase)))
        {
            stroke = Stroke.Backstroke;
        }
        else if (tokens.Any(w => w.Contains("breast", StringComparison.OrdinalIgnoreCase)))
        {
            stroke = Stroke.Breaststroke;
        }
        else if (tokens.Any(w => w.Contains("fly", StringComparison.OrdinalIgnoreCase)))
        {
            stroke = Stroke.Butterfly;
        }
        else if (tokens.Any(w => w.Contains("medley", StringComparison.OrdinalIgnoreCase)))
        {
            stroke = Stroke.Medley;
        }
    }
}
