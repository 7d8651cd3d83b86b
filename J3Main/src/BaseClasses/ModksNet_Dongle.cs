/*
 * Wraps the native ksnetcomm.dll functions behind static methods, then uses them to find, open and
 * talk to a CAT terminal over a serial port. The static constructor binds each private delegate
 * field to either the Cdecl or the StdCall import of the same entry point, chosen by GVar.is64Bit.
 * Every public wrapper simply invokes its delegate. SearchPort and CAT_ConectYn probe COM ports
 * through the blocking CATSerialPort then CATWriteRead sequence. OpenCAT and TextSend use the
 * asynchronous open/write channel, and TextWriteRead uses the blocking path. MakeTextPacket frames
 * text for both text senders, and the configured port and rate are read from Settings.Default at
 * each call rather than cached.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;
using System.IO.Ports;
using J3Main.Properties;

namespace J3Main.BaseClasses
{
    static public class ModksNet_Dongle
    {
        #region Decentation Dll Import

        /// <summary>
        /// Each delegate mirrors one native signature, so a single field can hold either the
        /// StdCall or the Cdecl import and the public wrappers need not know which one was bound.
        /// </summary>
        private delegate int CATAsyncCloseDelegate();
        private delegate int CATAsyncOpenDelegate(IntPtr window);
        private delegate int CATAsyncWriteDelegate(byte[] telegram, int telegramLength);
        private delegate int CATLogDeletionDelegate(int days);
        private delegate int CATLogPathDelegate(byte[] path, int telegramLength);
        private delegate int CATSerialPortDelegate(int portNum, int baudrate);
        private delegate int CATWriteReadDelegate(byte[] readData, byte[] writeData, int writeLength);
        private delegate int KSCATApprovalDelegate(byte[] responseTelegram, string ip, int port, string requestTelegram, int RequestLen, int option);
        private delegate void LoggingDelegate(int enable);
        private delegate int RequestDelegate1(byte[] responseTelegram, string ip, int port, int telegramType, string requestTelegram, int RequestLen, int timeout, int option);
        private delegate int RequestDelegate2(byte[] responseTelegram, string ip, int port, int telegramType, byte[] requestTelegram, int requestTelegramLen, int timeout, int option);

        /// <summary>
        /// The static constructor binds these once, and the runtime runs it before any member of
        /// the class is used, so every wrapper sees a non-null delegate and the choice holds for
        /// the rest of the process.
        /// </summary>
        static CATSerialPortDelegate CATSerialPortFunc;
        static CATWriteReadDelegate CATWriteReadFunc;
        static CATAsyncOpenDelegate CATAsyncOpenFunc;
        static CATAsyncCloseDelegate CATAsyncCloseFunc;
        static CATAsyncWriteDelegate CATAsyncWriteFunc;
        static CATLogPathDelegate CATLogPathFunc;
        static CATLogDeletionDelegate CATLogDeletionFunc;
        static KSCATApprovalDelegate KSCATApprovalFunc;
        static LoggingDelegate LoggingFunc;
        static RequestDelegate1 RequestFunc1;
        static RequestDelegate2 RequestFunc2;

        /// <summary>
        /// StdCall imports, bound when GVar.is64Bit is false.
        /// </summary>
        [DllImport("ksnetcomm.dll", EntryPoint = "CATSerialPort", CallingConvention = CallingConvention.StdCall)]
        private static extern int CATSerialPort32(int portNum, int baudrate);

        [DllImport("ksnetcomm.dll", EntryPoint = "CATWriteRead", CallingConvention = CallingConvention.StdCall)]
        private static extern int CATWriteRead32(Byte[] readData, Byte[] writeData, int writeLength);

        [DllImport("ksnetcomm.dll", EntryPoint = "CATAsyncOpen", CallingConvention = CallingConvention.StdCall)]
        private static extern int CATAsyncOpen32(IntPtr window);

        [DllImport("ksnetcomm.dll", EntryPoint = "CATAsyncClose", CallingConvention = CallingConvention.StdCall)]
        private static extern int CATAsyncClose32();

        [DllImport("ksnetcomm.dll", EntryPoint = "CATAsyncWrite", CallingConvention = CallingConvention.StdCall)]
        private static extern int CATAsyncWrite32(Byte[] telegram, int telegramLength);

        [DllImport("ksnetcomm.dll", EntryPoint = "CATLogPath", CallingConvention = CallingConvention.StdCall)]
        private static extern int CATLogPath32(Byte[] path, int telegramLength);

        [DllImport("ksnetcomm.dll", EntryPoint = "CATLogDeletion", CallingConvention = CallingConvention.StdCall)]
        private static extern int CATLogDeletion32(int days);

        [DllImport("ksnetcomm.dll", EntryPoint = "KSCATApproval", CallingConvention = CallingConvention.StdCall)]
        private static extern int KSCATApproval32(Byte[] responseTelegram, string ip, int port, string requestTelegram, int RequestLen, int option);

        [DllImport("ksnetcomm.dll", EntryPoint = "Logging", CallingConvention = CallingConvention.StdCall)]
        private static extern void Logging32(int enable);

        /// <summary>
        /// Two imports share the Request entry point: this one lets the default marshalling convert
        /// the request string to ANSI, while the next passes request bytes as given with an
        /// explicit length.
        /// </summary>
        [DllImport("ksnetcomm.dll", EntryPoint = "Request", CallingConvention = CallingConvention.StdCall)]
        private static extern int Request32_1(Byte[] responseTelegram, string ip, int port, int telegramType, string requestTelegram, int requestTelegramLen, int timeout, int option);

        [DllImport("ksnetcomm.dll", EntryPoint = "Request", CallingConvention = CallingConvention.StdCall)]
        private static extern int Request32_2(Byte[] responseTelegram, string ip, int port, int telegramType, Byte[] requestTelegram, int requestTelegramLen, int timeout, int option);


        /// <summary>
        /// Cdecl imports of the same DLL and entry points, bound when GVar.is64Bit is true; only
        /// the calling convention differs from the set above.
        /// </summary>
        [DllImport("ksnetcomm.dll", EntryPoint = "CATSerialPort", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CATSerialPort64(int portNum, int baudrate);

        [DllImport("ksnetcomm.dll", EntryPoint = "CATWriteRead", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CATWriteRead64(Byte[] readData, Byte[] writeData, int writeLength);

        [DllImport("ksnetcomm.dll", EntryPoint = "CATAsyncOpen", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CATAsyncOpen64(IntPtr window);

        [DllImport("ksnetcomm.dll", EntryPoint = "CATAsyncClose", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CATAsyncClose64();

        [DllImport("ksnetcomm.dll", EntryPoint = "CATAsyncWrite", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CATAsyncWrite64(Byte[] telegram, int telegramLength);

        [DllImport("ksnetcomm.dll", EntryPoint = "CATLogPath", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CATLogPath64(Byte[] path, int telegramLength);

        [DllImport("ksnetcomm.dll", EntryPoint = "CATLogDeletion", CallingConvention = CallingConvention.Cdecl)]
        private static extern int CATLogDeletion64(int days);

        [DllImport("ksnetcomm.dll", EntryPoint = "KSCATApproval", CallingConvention = CallingConvention.Cdecl)]
        private static extern int KSCATApproval64(Byte[] responseTelegram, string ip, int port, string requestTelegram, int RequestLen, int option);

        [DllImport("ksnetcomm.dll", EntryPoint = "Logging", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Logging64(int enable);

        [DllImport("ksnetcomm.dll", EntryPoint = "Request", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Request64_1(Byte[] responseTelegram, string ip, int port, int telegramType, string requestTelegram, int requestTelegramLen, int timeout, int option);

        [DllImport("ksnetcomm.dll", EntryPoint = "Request", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Request64_2(Byte[] responseTelegram, string ip, int port, int telegramType, Byte[] requestTelegram, int requestTelegramLen, int timeout, int option);

        static ModksNet_Dongle()
        {
            // The flag is read only here, so changing GVar.is64Bit later has no effect on which
            // imports are used.
            if (GVar.is64Bit)
            {
                CATSerialPortFunc = new CATSerialPortDelegate(CATSerialPort64);
                CATWriteReadFunc = new CATWriteReadDelegate(CATWriteRead64);
                CATAsyncOpenFunc = new CATAsyncOpenDelegate(CATAsyncOpen64);
                CATAsyncCloseFunc = new CATAsyncCloseDelegate(CATAsyncClose64);
                CATAsyncWriteFunc = new CATAsyncWriteDelegate(CATAsyncWrite64);
                CATLogPathFunc = new CATLogPathDelegate(CATLogPath64);
                CATLogDeletionFunc = new CATLogDeletionDelegate(CATLogDeletion64);
                KSCATApprovalFunc = new KSCATApprovalDelegate(KSCATApproval64);
                LoggingFunc = new LoggingDelegate(Logging64);
                RequestFunc1 = new RequestDelegate1(Request64_1);
                RequestFunc2 = new RequestDelegate2(Request64_2);
            }
            else
            {
                CATSerialPortFunc = new CATSerialPortDelegate(CATSerialPort32);
                CATWriteReadFunc = new CATWriteReadDelegate(CATWriteRead32);
                CATAsyncOpenFunc = new CATAsyncOpenDelegate(CATAsyncOpen32);
                CATAsyncCloseFunc = new CATAsyncCloseDelegate(CATAsyncClose32);
                CATAsyncWriteFunc = new CATAsyncWriteDelegate(CATAsyncWrite32);
                CATLogPathFunc = new CATLogPathDelegate(CATLogPath32);
                CATLogDeletionFunc = new CATLogDeletionDelegate(CATLogDeletion32);
                KSCATApprovalFunc = new KSCATApprovalDelegate(KSCATApproval32);
                LoggingFunc = new LoggingDelegate(Logging32);
                RequestFunc1 = new RequestDelegate1(Request32_1);
                RequestFunc2 = new RequestDelegate2(Request32_2);
            }
        }




        /// <summary>
        /// The wrappers below only forward to the bound delegate; return codes come straight from
        /// the DLL and are not checked at this level.
        /// </summary>
        public static int CATSerialPort(int portNum, int baudrate)
        {
            return CATSerialPortFunc(portNum, baudrate);
        }

        public static int CATWriteRead(Byte[] readData, Byte[] writeData, int writeLength)
        {
            return CATWriteReadFunc(readData, writeData, writeLength);
        }

        public static int CATAsyncOpen(IntPtr window)
        {
            return CATAsyncOpenFunc(window);
        }

        public static int CATAsyncClose()
        {
            return CATAsyncCloseFunc();
        }

        public static int CATAsyncWrite(Byte[] telegram, int telegramLength)
        {
            return CATAsyncWriteFunc(telegram, telegramLength);
        }

        public static int CATLogPath(Byte[] path, int telegramLength)
        {
            return CATLogPathFunc(path, telegramLength);
        }

        public static int CATLogDeletion(int days)
        {
            return CATLogDeletionFunc(days);
        }

        public static int KSCATApproval(Byte[] responseTelegram, string ip, int port, string requestTelegram, int RequestLen, int option)
        {
            return KSCATApprovalFunc(responseTelegram, ip, port, requestTelegram, RequestLen, option);
        }

        public static void Logging(int enable)
        {
            LoggingFunc(enable);
        }

        public static int Request(Byte[] responseTelegram, string ip, int port, int telegramType, string requestTelegram, int RequestLen, int timeout, int option)
        {
            return RequestFunc1(responseTelegram, ip, port, telegramType, requestTelegram, RequestLen, timeout, option);
        }

        public static int Request(Byte[] responseTelegram, string ip, int port, int telegramType, Byte[] requestTelegram, int requestTelegramLen, int timeout, int option)
        {
            return RequestFunc2(responseTelegram, ip, port, telegramType, requestTelegram, requestTelegramLen, timeout, option);
        }
        #endregion

        #region PORT 자동검색
        /// <summary>
        /// Returns the first COM port whose device answers a one-byte probe at the configured rate,
        /// such as "COM3", or the string "-1" when none does.
        /// </summary>
        public static string SearchPort()
        {
            string Port_Num = "-1";
            string[] ports = SerialPort.GetPortNames();
            // The rate setting is parsed for each probed port, so a non-numeric value throws
            // FormatException at the first COM port.
            string strCom_Rate = Settings.Default.POS_KcpRate;

            for (int i = 0; i < ports.Length; i++)
            {
                //주의) 가끔, LPT포트정보가 넘어오므로, COM포트만 파싱해야한다.
                // 최종결과로만 파싱하지 말고, 컴포트를 포트로 바꾸는 것마저
                // COM이름만 파싱해서 적용한다.

                string cur_port = ports[i].ToString();
                int cur_port_num = 0;

                // Names without "COM" are skipped. For "COM3" the prefix is stripped and 3 is
                // used, while a name with other text left over makes Convert.ToInt32 throw.
                if (cur_port.Contains("COM"))
                {
                    cur_port_num = System.Convert.ToInt32(cur_port.Replace("COM", ""));

                    // Port and rate are selected before the probe, the same order TextWriteRead
                    // uses before its own CATWriteRead; the result code is not checked.
                    int rst = CATSerialPort(cur_port_num, int.Parse(strCom_Rate));

                    Byte[] readData = new Byte[1];
                    readData[0] = 0x05;

                    Byte[] writeData = new Byte[1];
                    writeData[0] = 0x00;

                    // Here readData holds the 0x05 probe that is sent and writeData is the
                    // one-byte buffer the reply lands in, because CATWriteRead takes the reply
                    // buffer first.
                    int length = CATWriteRead(writeData, readData, readData.Length);
                    // A positive length with reply byte 0x06 counts as a match; the loop stops at
                    // the first match, so later ports are not probed.
                    if (length > 0 && writeData[0] == 0x06)
                    {
                        Port_Num = "COM" + cur_port_num.ToString();
                        break;
                    }

                    // The failure box appears only when the last listed port is a COM port that
                    // did not match; if the last name lacks "COM", no message appears and "-1" is
                    // still returned.
                    if (i == ports.Length - 1)
                    {
                        MessageBox.Show("포트 자동 검색 실패\n\n해당 장비가 없거나 통신속도가 올바르지 않을 수 있습니다."
                                        , Properties.Resources.Str01055);
                    }

                }
            }

            return Port_Num;
        }


        /// <summary>
        /// Reports whether the port found by SearchPort equals POS_KcpPort. For example, found
        /// "COM3" with setting "COM3" gives true, while found "COM5" shows a port message and gives
        /// false.
        /// </summary>
        public static bool CAT_ConectYn()
        {
            string strPortNum = SearchPort();
            // This parse runs after the search, whatever its result, so a setting not of the form
            // COMn throws even when no port was found.
            int iCompareNum = System.Convert.ToInt32(Settings.Default.POS_KcpPort.Replace("COM", ""));

            // No extra message is shown here; SearchPort has already shown its own when the last
            // listed port was a COM port.
            if (strPortNum == "-1")
            {
                return false;
            }
            else
            {
                if ((int.Parse(strPortNum.Replace("COM", ""))) != iCompareNum)
                {
                    MessageBox.Show("CAT장비 포트가 올바르지 않습니다.", Properties.Resources.Str01055);
                    return false;
                }
                else
                {
                    return true;
                }
            }

        }
        #endregion



        /// <summary>
        /// Opens the asynchronous channel on the configured port and rate, passing the window
        /// handle to CATAsyncOpen unchanged; returns true only when CATAsyncOpen returns 0.
        /// </summary>
        public static bool OpenCAT(IntPtr _win)
        {
            bool RtnVal = true;
            int portNum = System.Convert.ToInt32(Settings.Default.POS_KcpPort.Replace("COM", ""));
            int CatRate = int.Parse(Settings.Default.POS_KcpRate);
            // This is set before CATAsyncOpen, the same order as the blocking paths; its result is
            // not checked.
            int ret = CATSerialPort(portNum, CatRate);

            //--- 포트 열기 ----
            int nRst = CATAsyncOpen(_win);
            if (nRst == 0)
            {
                RtnVal = true;
            }
            else
            {
                MessageBox.Show("CAT장비 열기가 실패하였습니다.", Properties.Resources.Str01055);
                // Any nonzero open result counts as failure, and the channel is closed before
                // false is returned.
                ModksNet_Dongle.CATAsyncClose();
                RtnVal = false;
            }

            return RtnVal;
        }

        /// <summary>
        /// Sends one raw byte over the async channel with no STX/ETX framing or LRC, unlike
        /// TextSend, and returns the DLL's result code unchanged.
        /// </summary>
        public static int WriteToCAT(byte cmd)
        {
            byte[] req = new byte[1] { cmd };
            return ModksNet_Dongle.CATAsyncWrite(req, req.Length);
        }

        /// <summary>
        /// Frames the text with MakeTextPacket and writes it over the async channel that OpenCAT
        /// opens.
        /// </summary>
        public static bool TextSend(string _sText)
        {
            // 로깅 켜기
            ModksNet_Dongle.Logging(1);

            byte[] SendPacket = MakeTextPacket(_sText);

            // 전송하기
            int rst = ModksNet_Dongle.CATAsyncWrite(SendPacket, SendPacket.Length);
            // Only negative codes count as failure, so zero and positive results return true; on
            // failure the code is shown and the async channel is closed.
            if (rst < 0)
            {
                MessageBox.Show("오류[" + rst.ToString() + "]");
                ModksNet_Dongle.CATAsyncClose();		
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the framed text on the configured port and reads the terminal's reply into
        /// _recvData with the blocking CATWriteRead (reply buffer first, as SearchPort calls it).
        /// Returns the reply's byte count; 0 or less means no reply came.
        /// </summary>
        public static int TextWriteRead(string _sText, byte[] _recvData)
        {
            // Port and rate are read from settings on every call, so a changed setting applies at
            // the next send; "COM3" gives port 3.
            int portNum = System.Convert.ToInt32(Settings.Default.POS_KcpPort.Replace("COM", ""));
            CATSerialPort(portNum, int.Parse(Settings.Default.POS_KcpRate));
            ModksNet_Dongle.Logging(1);

            byte[] SendPacket = MakeTextPacket(_sText);
            // Only the send length is passed, not the size of _recvData, so the caller chooses a
            // buffer large enough for the reply.
            return CATWriteRead(_recvData, SendPacket, SendPacket.Length);
        }

        /// <summary>
        /// The CAT frame of a text: STX, LEN, DATA, ETX, LRC.
        /// </summary>
        internal static byte[] MakeTextPacket(string _sText)
        {
            // The length prefix is four digits holding the code page 949 byte count plus one. For example,
            // "ABC" becomes "0004ABC".
            string sText = "";

            // 실제로 전송할 메시지를 만든다.
            // STX LEN DATA ETX LRC
            sText = String.Format("{0:0000}", Encoding.GetEncoding(949).GetByteCount(_sText) + 1) + _sText;

            // Code page 949 can take two bytes per Korean character, so the prefix counts bytes
            // rather than characters.
            byte[] DataBuff = Encoding.GetEncoding(949).GetBytes(sText);	//  한글 인코딩

            byte[] SendPacket = new byte[DataBuff.Length + 3];	// 3= STX ~ ETX  + LRC

            // STX
            SendPacket[0] = 0x02;

            // DATA
            Array.Copy(DataBuff, 0, SendPacket, 1, DataBuff.Length);

            // ETX
            SendPacket[SendPacket.Length - 2] = 0x03;

            // LRC
            byte xor = 0x00;

            // The LRC is the XOR of every byte from LEN through ETX, skipping STX at index 0 and
            // the LRC slot itself. For "ABC", the seven data bytes fill indexes 1 to 7 of a
            // 10-byte packet, with ETX at 8 and the LRC at 9.
            for (int i = 1; i < SendPacket.Length - 1; i++)
            {
                xor ^= SendPacket[i];
            }

            SendPacket[SendPacket.Length - 1] = xor;	// xor 합이 LRC 값이 된다.

            return SendPacket;
        }
    }
}
