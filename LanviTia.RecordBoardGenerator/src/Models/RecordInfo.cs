/*
 * Holds one record for display as a bindable model, with every stored property set through Prism's
 * SetProperty, which raises a change notification only when the new value differs. A record
 * carries its event details (distance, stroke, relay flag, pool unit, gender, optional age
 * bounds), the time or score and year as text, and up to four holder names. AgeGroupString is
 * computed from the two age bounds and has no backing field, so changing LowerAge or UpperAge
 * raises no notification for it.
 */
using LanviTia.CommonData.Enums;
using LanviTia.RecordBoardGenerator.Enums;
using Prism.Mvvm;

namespace LanviTia.RecordBoardGenerator.Models
{
    /// <summary>
    /// This class holds an individual record's info for display
    /// </summary>
    public class RecordInfo : BindableBase
    {
        #region Fields

        private int _distance;
        private string _eventTitle;
        private int _fileSortOrder;
        private Gender _gender;
        private string _holderName;
        private string _holderName2;
        private string _holderName3;
        private string _holderName4;
        private bool _isRelay;
        private int? _lowerAge;
        private PoolUnit _poolUnit;
        private Stroke _stroke;
        private string _timeOrScore;
        /// <summary>
        /// A null bound on either side means the age group is open on that side.
        /// </summary>
        private int? _upperAge;
        private string _year;

        #endregion Fields

        #region Properties

        public int Distance
        {
            get => _distance;
            set => SetProperty(ref _distance, value);
        }

        public string EventTitle
        {
            get => _eventTitle;
            set => SetProperty(ref _eventTitle, value);
        }

        public int FileSortOrder
        {
            get => _fileSortOrder;
            set => SetProperty(ref _fileSortOrder, value);
        }

        public Gender Gender
        {
            get => _gender;
            set => SetProperty(ref _gender, value);
        }

        public string HolderName
        {
            get => _holderName;
            set => SetProperty(ref _holderName, value);
        }

        public string HolderName2
        {
            get => _holderName2;
            set => SetProperty(ref _holderName2, value);
        }

        public string HolderName3
        {
            get => _holderName3;
            set => SetProperty(ref _holderName3, value);
        }

        public string HolderName4
        {
            get => _holderName4;
            set => SetProperty(ref _holderName4, value);
        }

        public bool IsRelay
        {
            get => _isRelay;
            set => SetProperty(ref _isRelay, value);
        }

        public int? LowerAge
        {
            get => _lowerAge;
            set => SetProperty(ref _lowerAge, value);
        }

        public PoolUnit PoolUnit
        {
            get => _poolUnit;
            set => SetProperty(ref _poolUnit, value);
        }

        public Stroke Stroke
        {
            get => _stroke;
            set => SetProperty(ref _stroke, value);
        }

        public string TimeOrScore
        {
            get => _timeOrScore;
            set => SetProperty(ref _timeOrScore, value);
        }

        public int? UpperAge
        {
            get => _upperAge;
            set => SetProperty(ref _upperAge, value);
        }

        public string Year
        {
            get => _year;
            set => SetProperty(ref _year, value);
        }

        public string AgeGroupString
        {
            get
            {
                // The null cases are checked first, so two nulls give an empty string and never
                // reach the equality test. For example, null and 12 give "12 and Under", 15 and
                // null give "15 and Over", 10 and 10 give "10's", and 11 and 12 give "11 - 12".
                // The bounds are printed as given, without reordering, so 14 and 12 give "14 -
                // 12".
                if ((LowerAge == null) && (UpperAge == null))
                    return string.Empty;
                else if (LowerAge == null)
                    return $"{UpperAge} and Under";
                else if (UpperAge == null)
                    return $"{LowerAge} and Over";
                else if (UpperAge == LowerAge)
                    return $"{LowerAge}'s";
                else
                    return $"{LowerAge} - {UpperAge}";
            }
        }

        #endregion Properties
    }
}
