/*
 * Builds KIS serial frames from a payload. Example: payload {0x41} gives body 41 03, whose XOR is
 * 0x42, so the LRC is 0x62 and the frame is 02 41 03 62. STX is left out of the LRC.
 */
using System.Linq;

namespace J3Main.BaseClasses.KIS.KISDevice
{
    /// <summary>
    /// KIS Serial 프레임:
    /// [STX][DATA...][ETX][LRC]
    /// LRC = 0x20 | (XOR of (DATA + ETX))
    /// </summary>
    public static class KisFrame
    {
        public const byte STX = 0x02;
        public const byte ETX = 0x03;
        public const byte FS = 0x1C;   // Field Separator (0x1C)
        public const byte ACK = 0x05;

        public static byte CalcLrc(byte[] bodyWithEtx)
        {
            byte x = 0;
            for (int i = 0; i < bodyWithEtx.Length; i++)
                x ^= bodyWithEtx[i];

            return (byte)(0x20 | x);
        }

        public static byte[] BuildFrame(byte[] payload)
        {
            var body = payload.Concat(new[] { ETX }).ToArray();
            var lrc = CalcLrc(body);
            return new[] { STX }.Concat(body).Concat(new[] { lrc }).ToArray();
        }
    }
}
