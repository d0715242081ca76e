namespace LanviTia.CommonData.Attributes
{
    /// <summary>
    /// Marks an enum member that is not meant to be offered for display.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DisplayExclusionAttribute : Attribute
    {
    }
}
