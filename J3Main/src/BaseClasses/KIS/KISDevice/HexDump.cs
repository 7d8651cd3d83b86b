/*
 * Formats bytes as uppercase two-digit hex pairs separated by single spaces, e.g. {0x0A, 0xFF}
 * becomes "0A FF"; null gives an empty string.
 */
using System.Text;

namespace J3Main.BaseClasses.KIS.KISDevice
{
    public static class HexDump
    {
        public static string ToHex(byte[] data)
        {
            if (data == null) return "";
            var sb = new StringBuilder(data.Length * 3);
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i].ToString("X2"));
                if (i != data.Length - 1) sb.Append(" ");
            }
            return sb.ToString();
        }
    }
}
