using System.IO;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Prism.Mvvm;

using SkiaSharp;

using LanviTia.RecordBoardGenerator.Enums;
using LanviTia.RecordBoardGenerator.Helpers;

namespace LanviTia.RecordBoardGenerator.Models
{
    /// <summary>
    /// Used to handle the options for generating a record board.
    /// </summary>
    public class RecordBoardOptions : BindableBase
    {
        #region Private fields and constructors

        /// <summary>
        /// The colours and the records-per-page count are nullable, so a setting can be left unset
        /// rather than holding a default value.
        /// </summary>
        private SKColor? _backgroundColor;
        private int _backgroundImageBrightness;
        private string _backgroundImageFileName;
        private SKSizeI _boardSize;
        private string _boardSubTitle;
        private string _boardTitle;
        private bool _boardTitleBold;
        private SKColor? _boardTitleColor;
        private string _boardTitleFont;
        private bool _eventTitleBold;
        private SKColor? _eventTitleColor;
        private string _eventTitleFont;
        private SKColor? _holderNameColor;
        private LayoutStyle _layoutStyle;
        private bool _outlineText;
        private int? _recordsPerPage;
        private bool _recordTextBold;
        private string _recordTextFont;
        private SwimRecordSortOrder _swimRecordSortOrder;
        private int _recordFontHeight;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the background color for the record board.
        /// </summary>
        public SKColor? BackgroundColor
        {
            get => _backgroundColor;
            // SetProperty stores the value and raises PropertyChanged only when it differs from
            // the current one, so bound views are not notified needlessly. Every setter below
            // follows this pattern.
            set => SetProperty(ref _backgroundColor, value);
        }

        /// <summary>
        /// Gets or sets the brightness of the background image (as a percentage from 0 to 100, with 100
        /// being full brightness).
        /// </summary>
        public int BackgroundImageBrightness
        {
            get => _backgroundImageBrightness;
            // The value is stored as given. Nothing here limits it to the 0 to 100 range, so
            // callers must keep it there.
            set => SetProperty(ref _backgroundImageBrightness, value);
        }

        /// <summary>
        /// Gets or sets the path to the background image for the record board.
        /// </summary>
        public string BackgroundImageFileName
        {
            get => _backgroundImageFileName;
            set => SetProperty(ref _backgroundImageFileName, value);
        }

        /// <summary>
        /// Gets or sets the size of the board in pixels.
        /// </summary>
        public SKSizeI BoardSize
        {
            get => _boardSize;
            set => SetProperty(ref _boardSize, value);
        }

        /// <summary>
        /// Gets or sets the sub-title of the record board
        /// </summary>
        public string BoardSubTitle
        {
            get => _boardSubTitle;
            set => SetProperty(ref _boardSubTitle, value);
        }

        /// <summary>
        /// Gets or sets the title of the record board
        /// </summary>
        public string BoardTitle
        {
            get => _boardTitle;
            set => SetProperty(ref _boardTitle, value);
        }

        /// <summary>
        /// Gets or sets the font used for the board title
        /// </summary>
        public string BoardTitleFont
        {
            get => _boardTitleFont;
            set => SetProperty(ref _boardTitleFont, value);
        }

        /// <summary>
        /// Gets or sets whether the board title should be bold font
        /// </summary>
        public bool BoardTitleBold
        {
            get => _boardTitleBold;
            set => SetProperty(ref _boardTitleBold, value);
        }

        /// <summary>
        /// Gets or sets the color of the board title
        /// </summary>
        public SKColor? BoardTitleColor
        {
            get => _boardTitleColor;
            set => SetProperty(ref _boardTitleColor, value);
        }

        /// <summary>
        /// Gets or sets the font used for all event titles (ex. "200 Backstroke", "Hurdles", etc.)
        /// </summary>
        public string EventTitleFont
        {
            get => _eventTitleFont;
            set => SetProperty(ref _eventTitleFont, value);
        }

        /// <summary>
        /// Gets or sets whether the event titles should be bold font
        /// </summary>
        public bool EventTitleBold
        {
            get => _eventTitleBold;
            set => SetProperty(ref _eventTitleBold, value);
        }

        /// <summary>
        /// Gets or sets the color of the event title text
        /// </summary>
        public SKColor? EventTitleColor
        {
            get => _eventTitleColor;
            set => SetProperty(ref _eventTitleColor, value);
        }

        /// <summary>
        /// Gets or sets the color of the holder names
        /// </summary>
        public SKColor? HolderNameColor
        {
            get => _holderNameColor;
            set => SetProperty(ref _holderNameColor, value);
        }

        /// <summary>
        /// Gets or sets the layout style option for how the record data should be organized.
        /// </summary>
        public LayoutStyle LayoutStyle
        {
            get => _layoutStyle;
            set => SetProperty(ref _layoutStyle, value);
        }

        /// <summary>
        /// Gets or sets whether the text should be outlined to make it easier to read it
        /// when the text is light and the background image is bright.
        /// </summary>
        public bool OutlineText
        {
            get => _outlineText;
            set => SetProperty(ref _outlineText, value);
        }

        /// <summary>
        /// Gets the number of records to put on a given page or column.
        /// </summary>
        public int? RecordsPerPage
        {
            // Null is a valid stored value here and is distinct from zero.
            get => _recordsPerPage;
            set => SetProperty(ref _recordsPerPage, value);
        }

        /// <summary>
        /// Gets the font used for all record text (ex. the date, holder name, and time)
        /// </summary>
        public string RecordTextFont
        {
            get => _recordTextFont;
            set => SetProperty(ref _recordTextFont, value);
        }

        /// <summary>
        /// Gets or sets whether the record field text should be bold font
        /// </summary>
        public bool RecordTextBold
        {
            get => _recordTextBold;
            set => SetProperty(ref _recordTextBold, value);
        }

        /// <summary>
        /// Gets or sets the sort order for swim records (by gender and style or style and gender)
        /// </summary>
        public SwimRecordSortOrder SwimRecordSortOrder
        {
            get => _swimRecordSortOrder;
            set => SetProperty(ref _swimRecordSortOrder, value);
        }

        /// <summary>
        /// Gets the record font height in pixels (can be used by layout algorithms)
        /// </summary>
        [JsonIgnore]
        public int RecordFontHeight
        {
            // This value is excluded from JSON, so it is neither saved nor restored. After loading
            // it stays 0 until something sets it.
            get => _recordFontHeight;
            set => SetProperty(ref _recordFontHeight, value);
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Returns the JSON representation for this record board options instance.
        /// </summary>
        /// <returns>The JSON representation for this record board options instance.</returns>
        public string GetJson()
        {
            // These three converters must match the ones in LoadFromString, or the colours, sizes
            // and enums written here will not read back. StringEnumConverter stores enum members
            // by name, so renaming a member breaks files saved earlier.
            return JsonConvert.SerializeObject(this, Formatting.Indented,
                new SKColorJsonConverter(), new SKSizeIJsonConverter(), new StringEnumConverter());
        }

        /// <summary>
        /// Deserializes a RecordBoardOptions instance from a given file.
        /// </summary>
        /// <param name="fileName">The file name of a JSON file to read.</param>
        /// <returns>A deserialized RecordBoardOptions instance.</returns>
        public static RecordBoardOptions LoadFromFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                // A missing file gives null rather than an exception, so callers must check the
                // result before using it.
                return null;
            }
            // A file that exists but holds invalid JSON still throws from the deserializer.
            return LoadFromString(File.ReadAllText(fileName));
        }

        /// <summary>
        /// Deserializes a RecordBoardOptions instance from a given JSON string.
        /// </summary>
        /// <param name="json">The JSON string to convert to a RecordBoardOptions instance.</param>
        /// <returns>A deserialized RecordBoardOptions instance.</returns>
        public static RecordBoardOptions LoadFromString(string json)
        {
            // Properties absent from the JSON keep their default values, and a JSON literal null
            // returns null.
            return JsonConvert.DeserializeObject<RecordBoardOptions>(json,
                new SKColorJsonConverter(), new SKSizeIJsonConverter(), new StringEnumConverter());
        }

        /// <summary>
        /// Serializes this instance to a JSON file using the given file name.
        /// </summary>
        /// <param name="fileName">The path to a JSON file for storing this instance's values.</param>
        public void SaveToFile(string fileName)
        {
            string json = GetJson();
            // WriteAllText replaces any existing file at this path in full.
            File.WriteAllText(fileName, json);
        }

        #endregion
    }
}
