/*
 * Lists the kinds of event a record can belong to, each tagged with its display label: the four
 * strokes, medley, three diving events and a custom kind, plus an unlabelled None.
 */
using LanviTia.CommonData.Attributes;

namespace LanviTia.RecordBoardGenerator.Enums
{
    public enum Stroke
    {
        [DisplayExclusion]
        None,

        [DisplayString("Freestyle")]
        Freestyle,

        [DisplayString("Backstroke")]
        Backstroke,

        [DisplayString("Breaststroke")]
        Breaststroke,

        [DisplayString("Butterfly")]
        Butterfly,

        [DisplayString("Medley")]
        Medley,

        [DisplayString("1m Diving")]
        Diving1m,

        [DisplayString("Platform Diving")]
        DivingPlatform,

        /// <summary>
        /// Member values come from declaration order, so inserting or reordering members shifts the
        /// integers of every later one.
        /// </summary>
        [DisplayString("3m Diving")]
        Diving3m,

        [DisplayString("Custom")]
        Custom,
    }
}
