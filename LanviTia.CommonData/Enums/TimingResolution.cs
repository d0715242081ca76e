/*
 * The precision a time is given at; only hundredths is defined.
 */
namespace LanviTia.CommonData.Enums
{
    public enum TimingResolution
    {
        Hundredths,
    }
}
