namespace LanviTia.RecordBoardGenerator.Helpers
{
    public static class StringExtensions
    {
        #region Methods

        /// <summary>
        /// Null or empty gives "". Otherwise Substring still throws if startIndex is past the end.
        /// </summary>
        public static string SafeSubString(this string str, int startIndex)
       => string.IsNullOrEmpty(str) ? "" : str.Substring(startIndex);

        /// <summary>
        /// "Freestyle", 4, 3 gives "sty". "Freestyle", 6, 5 shrinks the length to 3 and gives
        /// "yle". A length over 9 returns all of "Freestyle". A negative startIndex still throws.
        /// </summary>
        public static string SafeSubString(this string str, int startIndex, int length)
        {
            // If the string is null or empty return nothing
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            // If the string is shorter than the length, or the start is past its end, hand back the whole string
            if ((str.Length < length) || (startIndex > str.Length))
                return str;

            // Otherwise the actual part of the string
            return str.Substring(startIndex, GetLength(str, startIndex, length));

            // Get the place where the string actually stops
            static int GetLength(string input, int startIndex, int length)
            {
                // Move the length down until it fits and use that
                while (input.Length < startIndex + length)
                    length--;

                // Return the now sanitized length
                return length;
            }
        }

        #endregion Methods
    }
}
