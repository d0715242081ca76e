/*
 * Names the ways a record list can be ordered, each with a display label; per its label, None
 * keeps import file order.
 */
using LanviTia.CommonData.Attributes;

namespace LanviTia.RecordBoardGenerator.Enums
{
    public enum SwimRecordSortOrder
    {
        [DisplayString("No Sorting (Import File Order)")]
        None,

        [DisplayString("Stroke then Distance")]
        StrokeThenDistance,

        [DisplayString("Distance then Stroke")]
        DistanceThenStroke,

        [DisplayString("NFHS High School Order")]
        HighSchool,
    }
}
