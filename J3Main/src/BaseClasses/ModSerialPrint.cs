/*
 * Drives up to three serial receipt printers and a cash drawer by writing control characters and
 * text, encoded with code page 51949, to SerialPort objects held in static fields. A job opens a
 * port, then sends PrintInit, lines and barcodes through PrintDrawText and PrintBarCode, then
 * PrintEnd, and closes the port. Multi-port mode is on when POS_OpenMultiPort and
 * AddonZalletra563Yn are both true. In that mode, first-copy output is also buffered in
 * m_sTextStack so the …2 and …3 routines can replay it to ports 2 and 3, and
 * PosReceiptPrint.m_iPrintPort picks which ports are written. Closing a port may mark sale_m as
 * printed.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Windows;

using MjLib.DB;

namespace J3Main.BaseClasses
{
    public static class ModSerialPrint
    {
        /// <summary>
        /// Current ports for printers 1, 2 and 3. Every print method writes to one of them, so the
        /// matching Open method must have succeeded first.
        /// </summary>
        public static SerialPort m_SerialPort;
        public static SerialPort m_SerialPort2;
        public static SerialPort m_SerialPort3;
        /// <summary>
        /// Previous port objects, kept when a new port replaces the current one so the earlier one
        /// can be closed before the new one opens.
        /// </summary>
        static SerialPort m_oldSerialPort;
        public static SerialPort m_oldSerialPort2;
        public static SerialPort m_oldSerialPort3;

        /// <summary>
        /// Print result flags read by ClosePortSerial, ClosePortSerial2 and ClosePortSerial3.
        /// Within the class they are only ever set to false: at start and, for ports 2 and 3, when
        /// a write throws.
        /// </summary>
        public static bool m_bPrintSucc1 = false;
        public static bool m_bPrintSucc2 = false;
        public static bool m_bPrintSucc3 = false;

        /// <summary>
        /// sale_m midx that the close methods mark as printed; the class reads it but never assigns
        /// it.
        /// </summary>
        public static int m_iPrintCheckMidx = 0;
        /// <summary>
        /// Buffered first-copy lines, with iTextCnt counting the filled entries. Only
        /// OpenPortSerial resets that count to 0.
        /// </summary>
        public static string[] m_sTextStack = new string[200]; // 전체 라인 수
        static int iTextCnt = 0;

        /// <summary>
        /// Builds a new port from settings. With bPosNO, print type 1 takes the customer memo port
        /// and any other type the receipt port. Otherwise POS_Van 1 or 3 takes POS_ReceiptPort, and
        /// other values take POS_KcpPort when POS_PrintYn is true, else POS_ReceiptPort. Rate
        /// strings are parsed before the try, so a non-numeric rate throws out instead of returning
        /// false.
        /// </summary>
        public static bool OpenPortSerial(bool bPosNO = false, int _iPrintType = 0)
        {
            if (m_SerialPort != null)
            {
                m_oldSerialPort = m_SerialPort;
            }
            m_SerialPort = null;

            //POS서버가 아닌 프린트 모듈에서 사용하는 프린트포트
            m_SerialPort = new SerialPort();

            // 창고매출용 POS번호중 10 - 19 에 자납프린터 연결
            if (bPosNO) {
              if (_iPrintType == 1) {
                m_SerialPort.PortName = Properties.Settings.Default.CustomerMemo_ComPort;
                m_SerialPort.BaudRate = int.Parse(Properties.Settings.Default.CustomerMemo_Rate);
              } else {
                m_SerialPort.PortName = Properties.Settings.Default.Receipt_ComPort;
                m_SerialPort.BaudRate = int.Parse(Properties.Settings.Default.Receipt_Rate);
              }
            }
            else
            {
                switch (Properties.Settings.Default.POS_Van)
                {
                    case 1: //KSNET
                    case 3: //KSNETOK
                        m_SerialPort.PortName = Properties.Settings.Default.POS_ReceiptPort;
                        m_SerialPort.BaudRate = int.Parse(Properties.Settings.Default.POS_ReceiptRate);
                        break;
                    default:
                        // KCP 포트가 있으면 사용하고 아니면 영수증 포트 사용
                        if (!Properties.Settings.Default.POS_PrintYn)
                        {
                            m_SerialPort.PortName = Properties.Settings.Default.POS_ReceiptPort;
                            m_SerialPort.BaudRate = int.Parse(Properties.Settings.Default.POS_ReceiptRate);
                        }
                        else {
                            m_SerialPort.PortName = Properties.Settings.Default.POS_KcpPort;
                            m_SerialPort.BaudRate = int.Parse(Properties.Settings.Default.POS_KcpRate);
                        }
                        break;
                }
            }
            
            try
            {
                // The previous port is closed before the new one opens. On an open failure a
                // message box is shown and false returned, leaving the unopened port in
                // m_SerialPort.
                if (m_oldSerialPort != null && m_oldSerialPort.IsOpen) // old에 값이 있고
                {
                    m_oldSerialPort.Close();
                }
                m_SerialPort.Open();

                // The replay buffer is emptied only after a successful open.
                iTextCnt = 0;
            }
            catch (Exception e) //port가 이미 사용중입니다.
            {
                MessageBox.Show   (e.Message ,"SerialPort Open Error!");
                return false;
            }

            return true;
        }

        // KCP용 시리얼포트를 열기
        public static bool OpenKsNetPortSerial()
        {
            // Unlike OpenPortSerial, this neither keeps the replaced port in m_oldSerialPort nor
            // resets the replay count.
            m_SerialPort = null;

            //POS서버가 아닌 프린트 모듈에서 사용하는 프린트포트
            m_SerialPort = new SerialPort();
            m_SerialPort.PortName = Properties.Settings.Default.POS_KcpPort;
            m_SerialPort.BaudRate = int.Parse(Properties.Settings.Default.POS_KcpRate);

            try
            {
                m_SerialPort.Open();
            }
            catch (Exception e) //port가 이미 사용중입니다.
            {
                MessageBox.Show(e.Message, "SerialPort Open Error!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// After closing, serialport_print1 is set to 1 for m_iPrintCheckMidx only when
        /// AddonZalletra563Yn is on, m_bPrintSucc1 is true and m_iPrintPort is 0 or 1. When it
        /// returns, it returns true.
        /// </summary>
        public static bool ClosePortSerial()
        {
            m_SerialPort.Close();

            if (GVar.ConfigDB.AddonZalletra563Yn && m_bPrintSucc1)
            {
                if (PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 1)
                    GVar.Db.ExecuteNonQuery("UPDATE sale_m SET serialport_print1 = 1 WHERE midx = " + m_iPrintCheckMidx.ToString());
            }

            return true;
        }

        /// <summary>
        /// Sends 1B 40. In multi-port mode it reaches port 1 only when m_iPrintPort is 0 or 1;
        /// otherwise it is always written.
        /// </summary>
        public static void PrintInit()
        {
            string strHex;
            byte[] byteWriteData = null;

            strHex = GetHexString("1B") + GetHexString("40");
            byteWriteData = Encoding.GetEncoding(51949).GetBytes(strHex);

            if(Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
            {
                if(PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 1)
                    m_SerialPort.Write(byteWriteData, 0, byteWriteData.Length);
            }
            else
            {
                m_SerialPort.Write(byteWriteData, 0, byteWriteData.Length);
            }
            
        }
        /// <summary>
        /// Sends one line: a size prefix, the text and a newline. POS_Van 0 with POS_PrintYn uses a
        /// 1B 21 prefix; otherwise bBigFont uses 1D 21. Each adds 11, 0 or 10 by the flags, and
        /// height only adds 10 with the first prefix and 1 with the second. With bBigFont false,
        /// the text sits between 1B 21 01 sequences, and each requested size sequence is appended
        /// in turn.
        /// </summary>
        public static void PrintDrawText(string sTxt, bool bWidth = false, bool bHeight = false, bool bBigFont = true)
        {
          string strHex;
          byte[] byteWriteData = null;
          int iVan = Properties.Settings.Default.POS_Van;

          strHex = "";
          if (iVan == 0 && Properties.Settings.Default.POS_PrintYn)
          {
            if (bWidth && bHeight) strHex = strHex + GetHexString("1B") + GetHexString("21") + GetHexString("11");
            else if (!bWidth && !bHeight) strHex = strHex + GetHexString("1B") + GetHexString("21") + GetHexString("0");
            else if (bWidth) strHex = strHex + GetHexString("1B") + GetHexString("21") + GetHexString("10");
            else if (bHeight) strHex = strHex + GetHexString("1B") + GetHexString("21") + GetHexString("10");
            strHex = strHex + sTxt;
          }
          else if (bBigFont) {
            if (bWidth && bHeight) strHex = strHex + GetHexString("1D") + GetHexString("21") + GetHexString("11");
            else if (!bWidth && !bHeight) strHex = strHex + GetHexString("1D") + GetHexString("21") + GetHexString("0");
            else if (bWidth) strHex = strHex + GetHexString("1D") + GetHexString("21") + GetHexString("10");
            else if (bHeight) strHex = strHex + GetHexString("1D") + GetHexString("21") + GetHexString("1");
            strHex = strHex + sTxt;            
          }
          else {
            strHex = GetHexString("1B") + GetHexString("21") + GetHexString("1");

            if (bWidth) strHex = strHex + GetHexString("1B") + GetHexString("21") + GetHexString("21");
            if (bHeight) strHex = strHex + GetHexString("1B") + GetHexString("21") + GetHexString("11");
            if(bWidth && bHeight) strHex = strHex + GetHexString("1B") + GetHexString("21") + GetHexString("31");
            strHex = strHex + sTxt;
            strHex = strHex + GetHexString("1B") + GetHexString("21") + GetHexString("1");
          }

          strHex += "\n";

            // 2개출력 체크라면 저장후 엔터를 치라
            if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn && PosReceiptPrint.m_iCopyCheck == 0)
            {
                // Lines are buffered only for the first copy (copy check 0) so PrintDrawText2/3
                // can replay them; the array starts with 200 entries and grows when it is full.
                if (iTextCnt >= m_sTextStack.Length) Array.Resize(ref m_sTextStack, m_sTextStack.Length * 2);
                m_sTextStack[iTextCnt++] = strHex;
            }

            // Buffering happens before this write and whatever m_iPrintPort says, so the replay
            // routines get every first-copy line even when port 1 is skipped.
            byteWriteData = Encoding.GetEncoding(51949).GetBytes(strHex);

            if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
            {
                if (PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 1)
                    m_SerialPort.Write(byteWriteData, 0, byteWriteData.Length);
            }
            else
            {
                m_SerialPort.Write(byteWriteData, 0, byteWriteData.Length);
            }
        }
        /// <summary>
        /// Returns at once for empty text. iLen -1 means the text length, which is sent as one
        /// character; a 13-character code sends code 13. Hsize, Wsize and iNum are turned into
        /// decimal text and then parsed as hex, so the default Hsize 60 sends code 96, while Wsize
        /// 2 and iNum 3 send 2 and 3.
        /// </summary>
        public static void PrintBarCode(string sTxt, int iLen = -1, int Wsize = 2, int Hsize = 60, int iNum = 3)
        {
          int iLength;
          int iVan = Properties.Settings.Default.POS_Van;

          if (sTxt == "") return;
          if (iLen == -1) iLength = int.Parse(sTxt.Length.ToString());
          else iLength = iLen;

          string strHex;
          byte[] byteWriteData = null;

          strHex = "";
          strHex = strHex + GetHexString("1B") + GetHexString("21") + GetHexString("1");

          // POS_Van 1, 3 and 5, and other values when POS_PrintYn is false, build the same
          // sequence: height, width and iNum, then 1D 6B with a type byte, the length character
          // and the text. The type byte is 46 for texts of up to 12 characters. Longer texts get
          // 46 when AddonTaxRefund is on and 49 otherwise.
          switch(iVan)
          {
            case 1:
            case 3:
            case 5:
              strHex = strHex + GetHexString("1D") + GetHexString("68") + GetHexString(Hsize.ToString());
              strHex = strHex + GetHexString("1D") + GetHexString("77") + GetHexString(Wsize.ToString());
              strHex = strHex + GetHexString("1D") + GetHexString("48") + GetHexString(iNum.ToString());

              // 출입국 관광객 면세 환급 
              if (sTxt.Length > 12) {
                if(GVar.ConfigDB.AddonTaxRefund)
                  strHex = strHex + GetHexString("1D") + GetHexString("6B") + GetHexString("46") + Char.ConvertFromUtf32(iLength);
                else
                  strHex = strHex + GetHexString("1D") + GetHexString("6B") + GetHexString("49") + Char.ConvertFromUtf32(iLength);
              }
              else {
                strHex = strHex + GetHexString("1D") + GetHexString("6B") + GetHexString("46") + Char.ConvertFromUtf32(iLength);
              }
              strHex = strHex + sTxt + "\n";
              break;
            default:
                if (!Properties.Settings.Default.POS_PrintYn)
                {
                    strHex = strHex + GetHexString("1D") + GetHexString("68") + GetHexString(Hsize.ToString());
                    strHex = strHex + GetHexString("1D") + GetHexString("77") + GetHexString(Wsize.ToString());
                    strHex = strHex + GetHexString("1D") + GetHexString("48") + GetHexString(iNum.ToString());

                    // 출입국 관광객 면세 환급 
                    if (sTxt.Length > 12) {
                        if (GVar.ConfigDB.AddonTaxRefund)
                            strHex = strHex + GetHexString("1D") + GetHexString("6B") + GetHexString("46") + Char.ConvertFromUtf32(iLength);
                        else
                            strHex = strHex + GetHexString("1D") + GetHexString("6B") + GetHexString("49") + Char.ConvertFromUtf32(iLength);
                    }
                    else {
                        strHex = strHex + GetHexString("1D") + GetHexString("6B") + GetHexString("46") + Char.ConvertFromUtf32(iLength);
                    }
                    strHex = strHex + sTxt + "\n";
                }
                else {
                    // With POS_PrintYn on, the barcode is framed by 1B 61 1 and 1B 61 0 and uses
                    // type 4 with no length character. The text is followed by two zero
                    // characters.
                    strHex = strHex + GetHexString("1B") + GetHexString("61") + GetHexString("1");
                    strHex = strHex + GetHexString("1D") + GetHexString("48") + GetHexString(iNum.ToString());
                    strHex = strHex + GetHexString("1D") + GetHexString("68") + GetHexString(Hsize.ToString());
                    strHex = strHex + GetHexString("1D") + GetHexString("77") + GetHexString(Wsize.ToString());

                    strHex = strHex + GetHexString("1D") + GetHexString("6B") + GetHexString("4");
                    strHex = strHex + sTxt;
                    strHex = strHex + GetHexString("0") + GetHexString("0");
                    strHex = strHex + "\n";
                    strHex = strHex + GetHexString("1B") + GetHexString("61") + GetHexString("0");
                }
              
              break;
          }

            // 2개출력 체크라면 저장후 엔터를 치라
            if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn && PosReceiptPrint.m_iCopyCheck == 0)
            {
                // Same first-copy buffering rule as PrintDrawText.
                if (iTextCnt >= m_sTextStack.Length) Array.Resize(ref m_sTextStack, m_sTextStack.Length * 2);
                m_sTextStack[iTextCnt++] = strHex;
            }

            byteWriteData = Encoding.GetEncoding(51949).GetBytes(strHex);

            if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
            {
                if (PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 1)
                    m_SerialPort.Write(byteWriteData, 0, byteWriteData.Length);
            }
            else
            {
                m_SerialPort.Write(byteWriteData, 0, byteWriteData.Length);
            }

        }
        /// <summary>
        /// Sends 1B 69 and a newline under the same multi-port rule as PrintInit; the port stays
        /// open.
        /// </summary>
        public static void PrintEnd()
        {
            string strHex;
            byte[] byteWriteData = null;

            strHex = GetHexString("1B") + GetHexString("69") + "\n";
  
            byteWriteData = Encoding.GetEncoding(51949).GetBytes(strHex);

            if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
            {
                if (PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 1)
                    m_SerialPort.Write(byteWriteData, 0, byteWriteData.Length);
            }
            else
            {
                m_SerialPort.Write(byteWriteData, 0, byteWriteData.Length);
            }
        }
        /// <summary>
        /// Parses the text as hex and returns the character with that code, e.g. "1B" gives 27 and
        /// "5A" gives 90. Non-hex text throws FormatException.
        /// </summary>
        static string GetHexString(string _sHex)
        {
          return Char.ConvertFromUtf32(Convert.ToInt32(_sHex, 16));
        }

        /// <summary>
        /// Uses the same POS_Van choice as OpenPortSerial, with the box port settings in place of
        /// the receipt port. It neither closes the replaced port nor resets the replay count.
        /// </summary>
        public static bool OpenPortCashSerial()
        {
            m_SerialPort = null;

            //POS서버가 아닌 프린트 모듈에서 사용하는 프린트포트
            m_SerialPort = new SerialPort();

            //시재금관리기 포트를 열기
            switch (Properties.Settings.Default.POS_Van)
            {
                case 1: //KSNET
                case 3: //KSNETOK
                    m_SerialPort.PortName = Properties.Settings.Default.POS_BoxPort;
                    m_SerialPort.BaudRate = int.Parse(Properties.Settings.Default.POS_BoxRate);
                    break;
                default:
                    // KCP 포트가 있으면 사용하고 아니면 영수증 포트 사용
                    if (!Properties.Settings.Default.POS_PrintYn)
                    {
                        m_SerialPort.PortName = Properties.Settings.Default.POS_BoxPort;
                        m_SerialPort.BaudRate = int.Parse(Properties.Settings.Default.POS_BoxRate);
                    }
                    else
                    {
                        m_SerialPort.PortName = Properties.Settings.Default.POS_KcpPort;
                        m_SerialPort.BaudRate = int.Parse(Properties.Settings.Default.POS_KcpRate);
                    }
                    break;
            }

            try
            {
                m_SerialPort.Open();
            }
            catch (Exception e) //port가 이미 사용중입니다.
            {
                MessageBox.Show(e.Message, "SerialPort Open Error!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs m_SerialPort open, as after OpenPortCashSerial. The bytes go to port 1 whatever
        /// the multi-port settings, and the port is closed afterwards, so another Open is needed
        /// before the next write.
        /// </summary>
        public static void OpenCashDrawer()
        {
            string strHex;
            byte[] byteWriteData = null;
            string strlWidth = "5A";
            string strlHeight = "5A";

            // 1B 70 30 5A(옵션값1) 5A(옵션값2) 시리얼 포트 open cash drawer
            strHex = GetHexString("1B") + GetHexString("40") +GetHexString("1B") + GetHexString("70") + GetHexString("30") + GetHexString(strlWidth) + GetHexString(strlHeight);

            strHex = strHex + GetHexString("1B") + GetHexString("1B") + GetHexString("21") + GetHexString("01");

            byteWriteData = Encoding.GetEncoding(51949).GetBytes(strHex);
            m_SerialPort.Write(byteWriteData, 0, byteWriteData.Length);

            m_SerialPort.Close();
        }

        /// <summary>
        /// Opens the Receipt_ComPort port directly, with no POS_Van check, no closing of the
        /// replaced port and no buffer reset.
        /// </summary>
        public static bool OpenPortRecipt()
        {
            m_SerialPort = null;
            //POS서버가 아닌 프린트 모듈에서 사용하는 프린트포트
            m_SerialPort = new SerialPort();
            m_SerialPort.PortName = Properties.Settings.Default.Receipt_ComPort;
            m_SerialPort.BaudRate = int.Parse(Properties.Settings.Default.Receipt_Rate);

            try
            {
                m_SerialPort.Open();
            }
            catch (Exception e) //port가 이미 사용중입니다.
            {
                MessageBox.Show(e.Message, "SerialPort Open Error!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// When POS_ReceiptPort2 equals the literal compared below, m_SerialPort2 stays null and
        /// false is returned without closing m_oldSerialPort2. Later PrintInit2, PrintDrawText2 and
        /// PrintEnd2 writes then throw, are caught and clear m_bPrintSucc2.
        /// </summary>
        public static bool OpenPortSerial2(bool bPosNO = false)
        {
            if (m_SerialPort2 != null)
            {
                m_oldSerialPort2 = m_SerialPort2;
            }
            m_SerialPort2 = null;

            //POS서버가 아닌 프린트 모듈에서 사용하는 프린트포트
            if (Convert.ToString(Properties.Settings.Default.POS_ReceiptPort2) != "사용안함")
            {
                m_SerialPort2 = new SerialPort();
            }

            if (m_SerialPort2 == null)
            {
                return false;
            }

            m_SerialPort2.PortName = Properties.Settings.Default.POS_ReceiptPort2;
            m_SerialPort2.BaudRate = int.Parse(Properties.Settings.Default.POS_ReceiptRate2);

            try
            {
                if (m_oldSerialPort2 != null && m_oldSerialPort2.IsOpen) // old에 값이 있고
                {
                    m_oldSerialPort2.Close();
                }
                m_SerialPort2.Open();
            }
            catch (Exception e) //port가 이미 사용중입니다.
            {
                MessageBox.Show(e.Message, "SerialPort2 Open Error!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same steps as OpenPortSerial2, using POS_ReceiptPort3 and POS_ReceiptRate3.
        /// </summary>
        public static bool OpenPortSerial3(bool bPosNO = false)
        {
            if (m_SerialPort3 != null)
            {
                m_oldSerialPort3 = m_SerialPort3;
            }
            m_SerialPort3 = null;
                                    

            //POS서버가 아닌 프린트 모듈에서 사용하는 프린트포트
            if (Convert.ToString(Properties.Settings.Default.POS_ReceiptPort3) != "사용안함")
            {
                m_SerialPort3 = new SerialPort();
            }

            if (m_SerialPort3 == null)
            {
                return false;
            }

            m_SerialPort3.PortName = Properties.Settings.Default.POS_ReceiptPort3;
            m_SerialPort3.BaudRate = int.Parse(Properties.Settings.Default.POS_ReceiptRate3);

            try
            {
                if (m_oldSerialPort3 != null && m_oldSerialPort3.IsOpen) // old에 값이 있고
                {
                    m_oldSerialPort3.Close();
                }
                m_SerialPort3.Open();
            }
            catch (Exception e) //port가 이미 사용중입니다.
            {
                MessageBox.Show(e.Message, "SerialPort3 Open Error!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes to port 2 only when m_iPrintPort is 0 or 2, whatever the multi-port setting. A
        /// failed write, including one on a null port, is caught and only clears m_bPrintSucc2.
        /// </summary>
        public static void PrintInit2()
        {
            string strHex;
            byte[] byteWriteData = null;

            strHex = GetHexString("1B") + GetHexString("40");
            byteWriteData = Encoding.GetEncoding(51949).GetBytes(strHex);
            try
            {
                if(PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 2)
                    m_SerialPort2.Write(byteWriteData, 0, byteWriteData.Length);
            }
            catch
            {
                m_bPrintSucc2 = false;
            }
            
        }
        /// <summary>
        /// Port 3 counterpart of PrintInit2, checking m_iPrintPort for 0 or 3 and clearing
        /// m_bPrintSucc3.
        /// </summary>
        public static void PrintInit3()
        {
            string strHex;
            byte[] byteWriteData = null;

            strHex = GetHexString("1B") + GetHexString("40");
            byteWriteData = Encoding.GetEncoding(51949).GetBytes(strHex);
            try
            {
                if(PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 3)
                    m_SerialPort3.Write(byteWriteData, 0, byteWriteData.Length);
            }
            catch
            {
                m_bPrintSucc3 = false;
            }
        }

        /// <summary>
        /// Replays the iTextCnt buffered lines to port 2 in order, so it must follow the port 1
        /// pass that filled m_sTextStack. The first failing write stops the replay and clears
        /// m_bPrintSucc2.
        /// </summary>
        public static void PrintDrawText2()
        {
            byte[] byteWriteData = null;

            try
            {
                for (int i = 0; i < iTextCnt; i++)
                {
                    byteWriteData = Encoding.GetEncoding(51949).GetBytes(m_sTextStack[i]);
                    if(PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 2)
                        m_SerialPort2.Write(byteWriteData, 0, byteWriteData.Length);
                }
            }
            catch
            {
                m_bPrintSucc2 = false;
            }
            
        }

        /// <summary>
        /// Port 3 counterpart, checking m_iPrintPort for 0 or 3.
        /// </summary>
        public static void PrintDrawText3()
        {
            byte[] byteWriteData = null;

            try
            {
                for (int i = 0; i < iTextCnt; i++)
                {
                    byteWriteData = Encoding.GetEncoding(51949).GetBytes(m_sTextStack[i]);
                    if(PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 3)
                        m_SerialPort3.Write(byteWriteData, 0, byteWriteData.Length);
                }
            }
            catch
            {
                m_bPrintSucc3 = false;
            }
        }

        /// <summary>
        /// Sends PrintEnd's sequence to port 2 when m_iPrintPort is 0 or 2, clearing m_bPrintSucc2
        /// if the write throws.
        /// </summary>
        public static void PrintEnd2()
        {
            string strHex;
            byte[] byteWriteData = null;

            strHex = GetHexString("1B") + GetHexString("69") + "\n";

            byteWriteData = Encoding.GetEncoding(51949).GetBytes(strHex);

            try
            {
                if(PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 2)
                    m_SerialPort2.Write(byteWriteData, 0, byteWriteData.Length);
            }
            catch
            {
                m_bPrintSucc2 = false;
            }

        }
        /// <summary>
        /// Port 3 counterpart, clearing m_bPrintSucc3.
        /// </summary>
        public static void PrintEnd3()
        {
            string strHex;
            byte[] byteWriteData = null;

            strHex = GetHexString("1B") + GetHexString("69") + "\n";

            byteWriteData = Encoding.GetEncoding(51949).GetBytes(strHex);

            try
            {
                if(PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 3)
                    m_SerialPort3.Write(byteWriteData, 0, byteWriteData.Length);
            }
            catch
            {
                m_bPrintSucc3 = false;
            }

        }

        /// <summary>
        /// Closes port 2, then sets serialport_print2 when AddonZalletra563Yn is on, m_bPrintSucc2
        /// is true and m_iPrintPort is 0 or 2.
        /// </summary>
        public static bool ClosePortSerial2()
        {
            m_SerialPort2.Close();

            if (GVar.ConfigDB.AddonZalletra563Yn && m_bPrintSucc2)
            {
                if (PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 2)
                    GVar.Db.ExecuteNonQuery("UPDATE sale_m SET serialport_print2 = 1 WHERE midx = " + m_iPrintCheckMidx.ToString());
            }

            return true;
        }

        /// <summary>
        /// Port 3 counterpart, using m_bPrintSucc3 and m_iPrintPort 0 or 3.
        /// </summary>
        public static bool ClosePortSerial3()
        {
            m_SerialPort3.Close();

            if (GVar.ConfigDB.AddonZalletra563Yn && m_bPrintSucc3)
            {
                if (PosReceiptPrint.m_iPrintPort == 0 || PosReceiptPrint.m_iPrintPort == 3)
                    GVar.Db.ExecuteNonQuery("UPDATE sale_m SET serialport_print3 = 1 WHERE midx = " + m_iPrintCheckMidx.ToString());
            }

            return true;
        }
    }
}
