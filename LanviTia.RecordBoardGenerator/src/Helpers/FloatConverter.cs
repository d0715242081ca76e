namespace LanviTia.RecordBoardGenerator.Helpers
{
    /// <summary>
    /// This class/extenions will allow floats to be converted into and out of HyTek's weird format
    /// </summary>
    public static class FloatConverter
    {
        /// <summary>
        /// Convert a float to HyTek's format.
        /// </summary>
        /// <param name="f">The float to convert.</param>
        /// <returns>A byte array of the new format (4 bytes).</returns>
        public static byte[] ToHyTekFormat(this float f)
        {
            // This will give us a regular byte array
            var floatBytes = BitConverter.GetBytes(f);

            // We need to get the bits out of the third bite, and put them in the fourth
            byte exponent = (byte)(((((floatBytes[3] << 8) | floatBytes[2]) & (0b111111110000000)) >> 7) + 2);

            // Now we mutate those bytes
            return new byte[] { floatBytes[0], floatBytes[1], (byte)(floatBytes[2] & 0b01111111), exponent };
        }

        /// <summary>
        /// Converts from a HyTek format to a floating point value
        /// </summary>
        /// <param name="b">The HyTek formatted byte array.</param>
        /// <returns>A floating point value.</returns>
        public static float FromHyTekFormat(this byte[] b)
        {
            // Needs at least four bytes. The stored exponent's low bit goes back into byte 2's top
            // bit and the rest, less 2, into byte 3; e.g. 00 00 00 81 gives 00 00 80 3F, which is
            // 1.0.
            var floatBytes = new byte[]
            {
                b[0],
                b[1],
                (byte)(b[2] | ((b[3] & 0b00000001) << 7)),
                (byte)((b[3] - 2) >> 1),
            };

            // The sign bit always comes back 0, so the result is never negative.
            return BitConverter.ToSingle(floatBytes);
        }
    }
}
