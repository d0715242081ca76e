/*
 * Gender of a record's event; an imported mixed relay comes out as Mixed.
 */
namespace LanviTia.CommonData.Enums
{
    public enum Gender
    {
        Unspecified,
        Male,
        Female,
        Mixed,
    }
}
