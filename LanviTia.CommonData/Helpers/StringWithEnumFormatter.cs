namespace LanviTia.CommonData.Helpers
{
    public static class StringWithEnumFormatter
    {
        /// <summary>
        /// string.Format with every Enum argument shown by its EnumToString text.
        /// </summary>
        public static string FormatWithDisplayString(IFormatProvider provider, string format, params object[] args)
        {
            var enumToString = new EnumToString();
            return string.Format(provider, format, args.Select(a => a is Enum e ? enumToString.GetString(e) : a).ToArray());
        }
    }
}
