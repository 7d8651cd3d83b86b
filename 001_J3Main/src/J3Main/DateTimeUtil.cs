using System;
using System.Net;
using System.Net.Sockets;

namespace J3Main
{
    /// <summary>
    /// Date helpers RestoreJego3 calls: the time of a network time server (SNTP), so that a changed
    /// PC clock does not move the date checks.
    /// </summary>
    static class DateTimeUtil
    {
        /// <summary>
        /// Network time server asked by GetNetworkTimeSafe (Windows' own).
        /// </summary>
        private const string NtpServer = "time.windows.com";

        /// <summary>
        /// The network time in local time; the PC clock when the time server can't be reached.
        /// </summary>
        public static DateTime GetNetworkTimeSafe()
        {
            try
            {
                byte[] ntpData = new byte[48];
                ntpData[0] = 0x1B; // LI = 0, Version = 3, Mode = 3 (client)

                using (UdpClient udp = new UdpClient())
                {
                    udp.Client.ReceiveTimeout = 3000;
                    udp.Connect(NtpServer, 123);
                    udp.Send(ntpData, ntpData.Length);
                    IPEndPoint remote = null;
                    ntpData = udp.Receive(ref remote);
                }

                // Transmit timestamp: seconds and fraction since 1900-01-01 UTC, big-endian.
                ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | ntpData[43];
                ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | ntpData[47];
                ulong milliseconds = intPart * 1000 + fractPart * 1000 / 0x100000000L;

                return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds).ToLocalTime();
            }
            catch (Exception)
            {
                return DateTime.Now;
            }
        }
    }
}
