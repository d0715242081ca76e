/*
 * Pool course unit; EnumToString shows each member by its DisplayString, so Unknown shows as empty
 * text.
 */
using LanviTia.CommonData.Attributes;

namespace LanviTia.CommonData.Enums
{
    public enum PoolUnit
    {
        [DisplayString("")]
        Unknown,

        [DisplayString("Yard")]
        Yards,

        [DisplayString("Meter")]
        Meters,
    }
}
