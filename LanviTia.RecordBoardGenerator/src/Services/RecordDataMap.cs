using CsvHelper.Configuration;

using LanviTia.RecordBoardGenerator.Models;

namespace LanviTia.RecordBoardGenerator.Services
{
    /// <summary>
    /// Used to map a record data CSV file to a RecordInfo object.
    /// </summary>
    internal sealed class RecordDataMap : ClassMap<RecordInfo>
    {
        /// <summary>
        /// Constructs a new RecordDataMap instance.
        /// </summary>
        public RecordDataMap()
        {
            // Any one of the listed header names is accepted for a field, so files whose columns
            // are titled differently still load into the same properties.
            Map(m => m.EventTitle, true).Name("Event Title", "Event", "Title");
            Map(m => m.Year, true).Name("Year", "Date");
            // Time or score has only one accepted header, so a score column must still be titled
            // Time.
            Map(m => m.TimeOrScore, true).Name("Time");
            Map(m => m.HolderName, true).Name("Holder", "Name");
            Map(m => m.HolderName2, true).Name("Holder2", "Name2");
            Map(m => m.HolderName3, true).Name("Holder3", "Name3");
            Map(m => m.HolderName4, true).Name("Holder4", "Name4");
        }
    }
}
