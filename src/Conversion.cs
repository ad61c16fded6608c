using System;

namespace gUSB_Programmer
{
    /// <summary>
    /// The text WinPicPr2 writes into the views: fixed-width hex numbers and the printable form of
    /// bytes, with '.' for what cannot be printed.
    /// </summary>
    static class Conversion
    {
        public static char[] UIntToHex_chars(uint value, int nBytes)
        {
            return UIntToHex(value, nBytes).ToCharArray();
        }

        /// <summary>
        /// Always 2 * nBytes upper-case digits: higher bytes of the value are left out.
        /// </summary>
        public static string UIntToHex(uint value, int nBytes)
        {
            if (nBytes < 4)
            {
                value &= (1u << (8 * nBytes)) - 1;
            }
            return value.ToString("X" + (2 * nBytes));
        }

        /// <summary>
        /// The low byte comes first, as it stands first in memory.
        /// </summary>
        public static char[] WordToPrint_chars(UInt16 w)
        {
            return new char[] { ToPrint((byte)w), ToPrint((byte)(w >> 8)) };
        }

        public static char[] ByteToPrint_chars(byte b)
        {
            return new char[] { ToPrint(b) };
        }

        private static char ToPrint(byte b)
        {
            return (b >= 0x20 && b < 0x7F) ? (char)b : '.';
        }
    }
}
