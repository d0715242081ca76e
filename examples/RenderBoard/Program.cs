// Renders a record board from an options file and a records file, or writes the Excel template:
//   RenderBoard OPTIONS.json RECORDS OUT.png
//   RenderBoard template OUT.xlsx ROWS
using LanviTia.RecordBoardGenerator.Models;
using LanviTia.RecordBoardGenerator.Services;
using SkiaSharp;

if (args.Length != 3)
{
    Console.Error.WriteLine("usage: RenderBoard OPTIONS.json RECORDS OUT.png | RenderBoard template OUT.xlsx ROWS");
    return 2;
}

if (args[0] == "template")
{
    RecordDataImporter.ExportExcelTemplate(args[1], int.Parse(args[2]));
    Console.WriteLine(args[1]);
    return 0;
}

var options = RecordBoardOptions.LoadFromFile(args[0]);
if (options == null)
{
    Console.Error.WriteLine($"options file not found: {args[0]}");
    return 1;
}

var records = Path.GetExtension(args[1]).ToLowerInvariant() switch
{
    ".csv" => RecordDataImporter.ImportCsv(args[1]),
    ".xlsx" => RecordDataImporter.ImportExcel(args[1]),
    ".rec" => RecordDataImporter.ImportHyTekRec(args[1]),
    _ => null,
};
if (records == null)
{
    Console.Error.WriteLine($"not a .csv, .xlsx or .rec records file: {args[1]}");
    return 1;
}

var recordList = records.ToList();
if (recordList.Count == 0)
{
    Console.Error.WriteLine($"no records read from {args[1]}");
    return 1;
}

// One image a page when the options set RecordsPerPage, else one image with no paging.
int? perPage = options.RecordsPerPage;
int pages = perPage is int count ? (recordList.Count + count - 1) / count : 1;
for (int page = 0; page < pages; page++)
{
    string outFile = perPage == null
        ? args[2]
        : Path.Combine(Path.GetDirectoryName(args[2]) ?? "", $"{Path.GetFileNameWithoutExtension(args[2])}-{page + 1}{Path.GetExtension(args[2])}");

    // This program has no licence check, so the board is rendered unlicensed and carries the watermark.
    using var image = RecordBoardService.Render(options, recordList, false, perPage, perPage * page);
    using var png = image.Encode(SKEncodedImageFormat.Png, 100);
    File.WriteAllBytes(outFile, png.ToArray());
    Console.WriteLine(outFile);
}

return 0;
