namespace LanviTia.CommonData.Attributes
{
    /// <summary>
    /// The text an enum member is shown by, in place of its name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DisplayStringAttribute : Attribute
    {
        public DisplayStringAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
