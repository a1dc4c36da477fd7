namespace Galvefen
{
    /// <summary>
    /// Reads bytes written as two hex digits, as SetMacAddress stores them with {0:X02}.
    /// </summary>
    public class HexBuf
    {
        /// <summary>
        /// The byte whose hex digits are the ASCII characters at offset and offset + 1.
        /// </summary>
        public static byte ToByte(byte[] buf, int offset)
        {
            return System.Convert.ToByte(string.Format("{0}{1}", (char) buf[offset], (char) buf[offset + 1]), 16);
        }
    }
}
