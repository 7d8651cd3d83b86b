// DateTimeUtil: J3Main's date helpers (the first commit has none), written from their callers.
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace J3Main.Modules
{
    static class DateTimeUtil
    {
        /// <summary>
        /// 네트워크 시간 서버 (SNTP)
        /// </summary>
        private const string NTP_SERVER = "time.windows.com";

        private static DateTime m_lastNetworkTime = DateTime.MinValue;
        private static readonly Stopwatch m_sinceLastNetworkTime = new Stopwatch();

        /// <summary>
        /// yyyy-MM-dd
        /// </summary>
        public static string GetDate(object _date)
        {
            return Convert.ToDateTime(_date).ToString("yyyy-MM-dd");
        }

        public static DateTime FirstDayOfMonth(DateTime _date)
        {
            return new DateTime(_date.Year, _date.Month, 1);
        }

        public static DateTime LastDayOfMonth(DateTime _date)
        {
            return new DateTime(_date.Year, _date.Month, DateTime.DaysInMonth(_date.Year, _date.Month));
        }

        public static string FirstDayOfMonthToString(DateTime _date)
        {
            return GetDate(FirstDayOfMonth(_date));
        }

        public static string LastDayOfMonthToString(DateTime _date)
        {
            return GetDate(LastDayOfMonth(_date));
        }

        /// <summary>
        /// 네트워크 시간(현지 시각). PC 시계를 바꿔도 날짜 검사가 움직이지 않도록 한다.
        /// 시간 서버에 닿지 않으면 PC 시각.
        /// </summary>
        /// <param name="_isUseLastTime">true: 한 번 받은 네트워크 시간에 지난 시간을 더해 쓴다(매번 묻지 않음)</param>
        public static DateTime GetNetworkTimeSafe(bool _isUseLastTime = false)
        {
            if (_isUseLastTime && m_lastNetworkTime != DateTime.MinValue)
                return m_lastNetworkTime + m_sinceLastNetworkTime.Elapsed;

            try
            {
                byte[] ntpData = new byte[48];
                ntpData[0] = 0x1B; // LI = 0, Version = 3, Mode = 3 (client)

                using (UdpClient udp = new UdpClient())
                {
                    udp.Client.ReceiveTimeout = 3000;
                    udp.Connect(NTP_SERVER, 123);
                    udp.Send(ntpData, ntpData.Length);
                    IPEndPoint remote = null;
                    ntpData = udp.Receive(ref remote);
                }

                // Transmit timestamp: seconds and fraction since 1900-01-01 UTC, big-endian.
                ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | ntpData[43];
                ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | ntpData[47];
                ulong milliseconds = intPart * 1000 + fractPart * 1000 / 0x100000000L;

                m_lastNetworkTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds).ToLocalTime();
                m_sinceLastNetworkTime.Restart();
                return m_lastNetworkTime;
            }
            catch (Exception)
            {
                return DateTime.Now;
            }
        }
    }
}
