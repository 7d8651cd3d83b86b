/*
 * Connects the window to a telephony control (axLGUBaseOpenApi1) and fans incoming caller IDs out
 * over UDP, then adds the menu handlers that open work screens. The control raises ring,
 * channel-list, channel-out and login-result events, each carrying a '|'-separated message that is
 * parsed into a dictionary and written to the call history through CIDManager. A ring and a later
 * channel-out share the fields m_bRingCancel and m_sCallerID: the ring handler waits one second,
 * and if the channel-out event has cleared the caller ID or set the cancel flag in the meantime,
 * the caller lookup is skipped. Caller IDs can be broadcast to other PCs by UDP and received from
 * them on PORT_NUM, with the machine's own packets ignored. The menu handlers either open a screen
 * through MdiChildShow or show a modal window owned by this window, some only when an add-on flag
 * is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Windows.Threading;
using System.Net.Sockets;
using AxLGUBASEOPENAPILib;
using MjLib;
using System.Windows.Forms.Integration;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm;
using DevExpress.Xpf.DocumentViewer;
using System.IO;
using DevExpress.Xpf.Charts;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Ending a call sets m_bRingCancel and clears m_sCallerID for every database user, so a
        /// ring still inside its one-second wait is dropped. Only the database users listed below
        /// also get the history update. UNIQUEID must contain a '.'; only the part before the first
        /// dot is the history key, e.g. "1234.56" gives "1234".
        /// </summary>
        private void axLGUBaseOpenApi1_SendChannelOutEvent(object sender, AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendChannelOutEventEvent e)
        {
            WriteLog_Centrex(e.bstrChannelOut.ToString());
            m_bRingCancel = true;
            m_sCallerID = "";

            if (GVar.Db.DbUser != "siteuser2020" && GVar.Db.DbUser != "siteuser2030")
            {
                return;
            }

            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (!ParseMsg(dict, e.bstrChannelOut.ToString()))
                return;

            // false marks a hang-up update, and the other party is passed as an empty string.
            CIDManager.UpdateCallHistory(false, dict["UNIQUEID"].Substring(0, dict["UNIQUEID"].IndexOf('.')), "");
        }

        /// <summary>
        /// Writes the other party of a connected channel, CALLER2ID, into the history row keyed by
        /// UNIQUEID1 cut at its first dot. Unlike the other handlers here, it parses with
        /// ParseMsg_DCS.
        /// </summary>
        private void axLGUBaseOpenApi1_SendChannelListEvent(object sender, AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendChannelListEventEvent e)
        {
            WriteLog_Centrex(e.bstrChannelList.ToString());

            if (GVar.Db.DbUser != "siteuser2020" && GVar.Db.DbUser != "siteuser2030")
            {
                return;
            }

            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (!ParseMsg_DCS(dict, e.bstrChannelList.ToString()))
                return;

            CIDManager.UpdateCallHistory(true, dict["UNIQUEID1"].Substring(0, dict["UNIQUEID1"].IndexOf('.')), dict["CALLER2ID"]);
        }

        /// <summary>
        /// Resets the shared ring state, records every ring in the history, and then shows the
        /// caller only for incoming calls. The lookup is delayed by one second so that a
        /// channel-out event arriving in that window can cancel it. A new ring within that second
        /// resets both shared fields, so the earlier wait then reads the newer ring's values.
        /// </summary>
        private async void axLGUBaseOpenApi1_SendRingEvent(object sender, AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendRingEventEvent e)
        {
            m_bRingCancel = false;
            m_sCallerID = "";
            WriteLog_Centrex(e.bstrRingEvent.ToString());

            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (!ParseMsg(dict, e.bstrRingEvent.ToString()))
                return;

            //CenterEx(DCS 전화내역) callhistory table Insert
            CIDManager.InsertCallHistory(dict["CALLERID"].ToString(), dict["AGENT"], dict["ISDIAL"], dict["UNIQUEID"].Substring(0, dict["UNIQUEID"].IndexOf('.')));

            if (dict["ISDIAL"] != "0")   //발신=1, 수신=0 (Output Data)
                return;

            // INEXTEN is compared with the literal text "null", not with a null reference.
            if (dict["INEXTEN"] == "null")
                return;

            // A CALLERID of three characters or fewer leaves m_sCallerID empty, so the check after
            // the delay ends the handler without a lookup.
            if (dict["CALLERID"].Length > 3)
                m_sCallerID = dict["CALLERID"];

            // Awaiting lets the event return at once. The channel-out handlers can run during this
            // wait and change m_bRingCancel and m_sCallerID.
            await Task.Delay(1000);

            if (m_sCallerID.Trim() == "" || m_bRingCancel)
            {
                WriteLog_Centrex("착신거부! m_sCallerID=" + m_sCallerID + ", m_bRingCancel=" + m_bRingCancel.ToString());
                return;
            }

            CIDManager.InputSeeID(m_sCallerID, 0, false);

            if (Properties.Settings.Default.OpenSeeIDBroadcast)
            {
                SenderUDP(m_sCallerID);
            }

            // Clears the caller ID once it is handled, so a later channel-out or check does not
            // see a stale number.
            m_sCallerID = "";
        }

        /// <summary>
        /// A STATUS that converts to a number above zero means success: it saves CentrexStatus as
        /// "On Line" and keeps CALLERID as this line's own number in m_sMyTelNum. Any other value,
        /// including text that does not convert to a positive number, saves "Off Line" and shows
        /// STATUS and MSG in an error box.
        /// </summary>
        private void axLGUBaseOpenApi1_SendLoginResultEvent(object sender, AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendLoginResultEventEvent e)
        {
            WriteLog_Centrex(e.bstrLoginResult.ToString());
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (!ParseMsg(dict, e.bstrLoginResult.ToString()))
                return;

            string str_Login_State = string.Empty;
            str_Login_State = dict["STATUS"];
            if (GMod.ConvertToInt(str_Login_State) > 0)
            {
                Properties.Settings.Default.CentrexStatus = "On Line";
                Properties.Settings.Default.Save();
                m_sMyTelNum = dict["CALLERID"];
            }
            else
            {
                Properties.Settings.Default.CentrexStatus = "Off Line";
                Properties.Settings.Default.Save();
                MsgBox.ShowError(string.Format("로그인 실패!\r\n\r\n오류코드: {0}\r\n오류내용: {1}", str_Login_State, dict["MSG"]));
            }
        }

        /// <summary>
        /// Shares axLGUBaseOpenApi1 and m_UDP_RECEIVER with DCSClose, so calling either one
        /// disconnects both paths. m_UDP_RECEIVER keeps its reference after Close; a pending
        /// BeginReceive then completes, and its EndReceive throws inside Receive_DCS, which logs
        /// the error and stops listening.
        /// </summary>
        private void CentrexClose()
        {
            Properties.Settings.Default.CentrexStatus = "Off Line";
            Properties.Settings.Default.Save();
            if (axLGUBaseOpenApi1 != null && axLGUBaseOpenApi1.IsConnected())
                axLGUBaseOpenApi1.DisconnectServer();
            if (m_UDP_RECEIVER != null)
                m_UDP_RECEIVER.Close();
        }

        #region DCS UDP
        // DCS UDP

        public void DCSLogin()
        {
            // The password setting holds encrypted text, and only the decrypted copy goes to
            // LoginServer. Login is skipped if the ID, the encrypted setting or the decrypted
            // result is empty.
            string strLoginPW = Crypto.DecryptAES128(Properties.Settings.Default.LoginPW_DCS, GVar.CRYPT_KEY);
            string str_LoginPW_Crypto = Properties.Settings.Default.LoginPW_DCS;
            string str_LoginID = Properties.Settings.Default.LoginID_DCS;
            string str_DcsIP = Properties.Settings.Default.DcsIP_DCS;

            if (Properties.Settings.Default.LoginID_DCS == "" || strLoginPW == "" || str_LoginPW_Crypto == "")
                return;

            // The control and its WindowsFormsHost are created once and kept. Because of this, the
            // DCS handlers are attached only once, even if login is repeated. The control has to
            // be hosted in the WPF grid because it is a Windows Forms control.
            if (axLGUBaseOpenApi1 == null)
            {
                if (m_host == null)
                    m_host = new WindowsFormsHost();

                axLGUBaseOpenApi1 = new AxLGUBaseOpenApi();
                axLGUBaseOpenApi1.SendLoginResultEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendLoginResultEventEventHandler(axLGUBaseOpenApi1_DCS_SendLoginResultEvent);
                axLGUBaseOpenApi1.SendRingEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendRingEventEventHandler(axLGUBaseOpenApi1_DCS_SendRingEvent);
                axLGUBaseOpenApi1.SendChannelListEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendChannelListEventEventHandler(axLGUBaseOpenApi1_DCS_SendChannelListEvent);
                axLGUBaseOpenApi1.SendChannelOutEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendChannelOutEventEventHandler(axLGUBaseOpenApi1_DCS_SendChannelOutEvent);
                m_host.Child = axLGUBaseOpenApi1;
                this.gdAxLGUBASEOPENAPI.Children.Add(m_host);
            }

            // Drops any existing session before logging in again with the current settings.
            if (axLGUBaseOpenApi1.IsConnected())
                axLGUBaseOpenApi1.DisconnectServer();
            // A true result does not mark the line online; DCSStatus becomes "On Line" only when
            // axLGUBaseOpenApi1_DCS_SendLoginResultEvent reports a positive STATUS.
            if (!axLGUBaseOpenApi1.LoginServer(str_LoginID, strLoginPW, str_DcsIP))
            {
                Properties.Settings.Default.DCSStatus = "Off Line";
                Properties.Settings.Default.Save();
                MsgBox.ShowError("LG U+ 로그인 실패!\r\n\r\n아이디와 비밀번호를 확인바랍니다.", "로그인 실패(DCS)");
            }
        }

        private void SenderUDP_DCS(string sMsg)
        {
            m_UDP_SENDER = new UdpClient();

            string[] IPLIST = Properties.Settings.Default.OpenSeeIDReceiveIPList_DCS.Split(';');
            for (int i = 0; i < IPLIST.Length; i++)
            {
                try
                {
                    IPEndPoint _iep = new IPEndPoint(IPAddress.Parse(IPLIST[i].ToString()), PORT_NUM);
                    m_UDP_SENDER.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    byte[] vData = Encoding.UTF8.GetBytes(sMsg);
                    m_UDP_SENDER.Send(vData, vData.Length, _iep);
                }
                catch (Exception)
                {
                }
            }
            m_UDP_SENDER.Close();
        }

        /// <summary>
        /// Does nothing unless OpenSeeIDReceiveBroadcast_DCS is on. It records the first IPv4
        /// address of this host in m_MyIP_Local, which Receive_DCS uses to ignore its own
        /// broadcasts, and then replaces any existing receiver with a new one.
        /// </summary>
        public void ReceiverUDP_DCS()
        {
            if (!Properties.Settings.Default.OpenSeeIDReceiveBroadcast_DCS)
                return;

            #region Local IP
            // Local IP
            foreach (IPAddress IP in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (IP.AddressFamily == AddressFamily.InterNetwork)
                {
                    m_MyIP_Local = IP.ToString();
                    break;
                }
            }
            #endregion

            #region UDP RECEIVER CREATE
            // UDP RECEIVER CREATE
            if (m_UDP_RECEIVER != null)
                m_UDP_RECEIVER.Close();

            m_UDP_RECEIVER = new UdpClient();
            IPEndPoint recvIEP = new IPEndPoint(IPAddress.Any, PORT_NUM);
            // ReuseAddress has to be set before Bind so that other sockets on this machine can
            // share PORT_NUM.
            m_UDP_RECEIVER.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            m_UDP_RECEIVER.ExclusiveAddressUse = false;
            m_UDP_RECEIVER.Client.Bind(recvIEP);

            //Thread Start
            StartListening_DCS();
            #endregion
        }

        /// <summary>
        /// Only one receive is outstanding at a time. Receive_DCS starts the next one, and ar_
        /// keeps the handle of the latest.
        /// </summary>
        private void StartListening_DCS()
        {
            ar_ = m_UDP_RECEIVER.BeginReceive(Receive_DCS, new object());
        }

        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread, when a datagram arrives or the socket
        /// is closed. If EndReceive throws, the next receive is never started and listening stops
        /// until ReceiverUDP_DCS runs again.
        /// </summary>
        private void Receive_DCS(IAsyncResult ar)
        {
            try
            {
                if (m_UDP_RECEIVER != null)
                {
                    IPEndPoint recvIEP = new IPEndPoint(IPAddress.Any, PORT_NUM);
                    byte[] _data = m_UDP_RECEIVER.EndReceive(ar, ref recvIEP);
                    string sRmsg = Encoding.UTF8.GetString(_data);
                    // The next receive starts before the message is handled, so an exception from
                    // CIDManager afterwards is only logged and listening goes on.
                    StartListening_DCS();

                    string s_myip = recvIEP.ToString().Split(':')[0].ToString();
                    if (s_myip != m_MyIP_Local)
                        CIDManager.InputSeeID_DCS(sRmsg, 0, false);
                }
            }
            catch (SocketException se)
            {
                WriteLog_DCS(string.Format("SocketException : {0}", se.Message));
            }
            catch (Exception exp)
            {
                WriteLog_DCS(string.Format("Exception : {0}", exp.Message));
            }
        }

        /// <summary>
        /// Appends one timestamped line to a daily file named log_yyyy-MM-dd, with no extension,
        /// under Log\CID\DCS in the application folder. It creates the folder if needed, and any
        /// failure while writing the file is swallowed.
        /// </summary>
        private void WriteLog_DCS(string sLog)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + " " + sLog);
            string LogDir = AppDomain.CurrentDomain.BaseDirectory + "\\Log\\CID\\DCS";
            if (!Directory.Exists(LogDir))
                Directory.CreateDirectory(LogDir);

            string LogPath = LogDir + "\\log_" + string.Format("{0:yyyy-MM-dd}", DateTime.Now);
            try
            {
                File.AppendAllText(LogPath, sb.ToString());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The first '|' field becomes EVENT, and each later field is split on ':' into a key and a
        /// value. For example, "RING|CALLERID:0212345678|ISDIAL:0" gives EVENT=RING,
        /// CALLERID=0212345678 and ISDIAL=0. Text after a second ':' is dropped. A field with no
        /// ':', a repeated key or a null message throws and returns false, possibly after some
        /// entries were added. An empty message returns true with only EVENT set to "".
        /// </summary>
        private bool ParseMsg_DCS(Dictionary<string, string> list, string msg)
        {
            bool result = false;
            try
            {
                string[] a = msg.Split('|');
                list.Add("EVENT", a[0].ToString());
                for (int i = 1; i < a.Length; i++)
                {
                    string[] entry = a[i].ToString().Split(':');
                    list.Add(entry[0], entry[1].ToString());
                }

                result = true;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
            }

            return result;
        }

        /// <summary>
        /// Dashes are removed before dialing, so "010-1234-5678" becomes "01012345678". DCSLogin
        /// must have created axLGUBaseOpenApi1 before this is called.
        /// </summary>
        public void ClickToCall_DCS(string _telno)
        {
            if (_telno == string.Empty)
                return;

            _telno = _telno.Replace("-", "");

            axLGUBaseOpenApi1.Click2Call(_telno, "", "");
        }

        /// <summary>
        /// Hang-up handler for the DCS path. It cancels any pending ring wait like the handler
        /// above, but updates the history for every database user and logs to the DCS log.
        /// </summary>
        private void axLGUBaseOpenApi1_DCS_SendChannelOutEvent(object sender, AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendChannelOutEventEvent e)
        {
            WriteLog_DCS(e.bstrChannelOut.ToString());
            m_bRingCancel = true;
            m_sCallerID = "";

            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (!ParseMsg_DCS(dict, e.bstrChannelOut.ToString()))
                return;

            CIDManager.UpdateCallHistory(false, dict["UNIQUEID"].Substring(0, dict["UNIQUEID"].IndexOf('.')), "");
        }

        /// <summary>
        /// Writes the other party (CALLER2ID) into the history row keyed by UNIQUEID1 cut at its
        /// first dot, for every database user.
        /// </summary>
        private void axLGUBaseOpenApi1_DCS_SendChannelListEvent(object sender, AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendChannelListEventEvent e)
        {
            WriteLog_DCS(e.bstrChannelList.ToString());
            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (!ParseMsg_DCS(dict, e.bstrChannelList.ToString()))
                return;

            CIDManager.UpdateCallHistory(true, dict["UNIQUEID1"].Substring(0, dict["UNIQUEID1"].IndexOf('.')), dict["CALLER2ID"]);
        }

        /// <summary>
        /// Follows the same ring flow as the handler above, with its one-second cancel window and
        /// the same shared fields, but logs to the DCS log and chooses the lookup method by
        /// database user.
        /// </summary>
        private async void axLGUBaseOpenApi1_DCS_SendRingEvent(object sender, AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendRingEventEvent e)
        {
            m_bRingCancel = false;
            m_sCallerID = "";
            WriteLog_DCS(e.bstrRingEvent.ToString());
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (!ParseMsg_DCS(dict, e.bstrRingEvent.ToString()))
                return;

            //CenterEx(DCS 전화내역) callhistory table Insert
            CIDManager.InsertCallHistory(dict["CALLERID"].ToString(), dict["AGENT"], dict["ISDIAL"], dict["UNIQUEID"].Substring(0, dict["UNIQUEID"].IndexOf('.')));

            if (dict["ISDIAL"] != "0")   //발신=1, 수신=0 (Output Data)
                return;

            if (dict["INEXTEN"] == "null")
                return;

            if (dict["CALLERID"].Length > 3)
                m_sCallerID = dict["CALLERID"];

            await Task.Delay(1000);

            if (m_sCallerID.Trim() == "" || m_bRingCancel)
            {
                WriteLog_DCS("착신거부! m_sCallerID=" + m_sCallerID + ", m_bRingCancel=" + m_bRingCancel.ToString());
                return;
            }

            // The database users listed here get InputSeeID_DCS, which Receive_DCS also uses for
            // caller IDs that come from other PCs. All other users get InputSeeID.
            if (GVar.Db.DbUser == "siteuser2020" || GVar.Db.DbUser == "siteuser17" || GVar.Db.DbUser == "siteuser2030")
            {
                CIDManager.InputSeeID_DCS(m_sCallerID, 0, false);
            }
            else
            {
                CIDManager.InputSeeID(m_sCallerID, 0, false);
            }

            // Only caller IDs that passed the one-second wait are broadcast, so cancelled or short
            // IDs are never sent to other PCs.
            if (Properties.Settings.Default.OpenSeeIDBroadcast_DCS)
            {
                SenderUDP_DCS(m_sCallerID);
            }

            m_sCallerID = "";
        }

        /// <summary>
        /// Uses the same success rule as the handler above, a STATUS above zero, but saves
        /// DCSStatus instead of CentrexStatus.
        /// </summary>
        private void axLGUBaseOpenApi1_DCS_SendLoginResultEvent(object sender, AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendLoginResultEventEvent e)
        {
            WriteLog_DCS(e.bstrLoginResult.ToString());
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (!ParseMsg_DCS(dict, e.bstrLoginResult.ToString()))
                return;

            string str_Login_State = string.Empty;
            str_Login_State = dict["STATUS"];
            if (GMod.ConvertToInt(str_Login_State) > 0)
            {
                Properties.Settings.Default.DCSStatus = "On Line";
                Properties.Settings.Default.Save();
                m_sMyTelNum = dict["CALLERID"];
            }
            else
            {
                Properties.Settings.Default.DCSStatus = "Off Line";
                Properties.Settings.Default.Save();
                MsgBox.ShowError(string.Format("로그인 실패!\r\n\r\n오류코드: {0}\r\n오류내용: {1}", str_Login_State, dict["MSG"]));
            }
        }

        private void DCSClose()
        {
            Properties.Settings.Default.DCSStatus = "Off Line";
            Properties.Settings.Default.Save();
            if (axLGUBaseOpenApi1 != null && axLGUBaseOpenApi1.IsConnected())
                axLGUBaseOpenApi1.DisconnectServer();
            if (m_UDP_RECEIVER != null)
                m_UDP_RECEIVER.Close();
        }

        #endregion
        /// <summary>
        /// Like most menu handlers below, this creates a new screen on every click and hands it to
        /// MdiChildShow.
        /// </summary>
        private void mnuDistributionHistoryReport_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new DistributionHistoryReportUC();
            MdiChildShow(win);
        }

        /// <summary>
        /// Opened modally with this window as owner, so the main window stays blocked until it
        /// closes.
        /// </summary>
        private void mnuProductOCopyWindow_Click(object sender, RoutedEventArgs e)
        {
            ProductOCopyWindow win = new ProductOCopyWindow() { Owner = this };
            win.ShowDialog();
        }

        private void mnuSaleMonthlyReport_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new SaleMonthlyReportUC();
            MdiChildShow(win);
        }
        private void mnuExpirationdateManage_Click(object sender, RoutedEventArgs e)
        {
        }

        private void mnuSearchExpirationdate_Click(object sender, RoutedEventArgs e)
        {
        }

        private void mnuBundleDisCountManage_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new BundleDisCountManageUC();
            MdiChildShow(win);
        }
        /// <summary>
        /// The user must confirm, and CloseAllWindows must succeed; a false result aborts before
        /// the modal price window opens. The buying and selling items differ only in the BizMode
        /// they pass.
        /// </summary>
        private void mnuChangeSpecialPriceBuyingWindow_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo(Properties.Resources.Str06627 + "\n\n" + Properties.Resources.Str06547) == MessageBoxResult.No)
                return;

            if (!CloseAllWindows())
                return;

            ChangeSpecialPriceWindow win = new ChangeSpecialPriceWindow(BizMode.BUY) { Owner = this };
            win.ShowDialog();
        }

        private void mnuChangeSpecialPriceSellingWindow_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo(Properties.Resources.Str06627 + "\n\n" + Properties.Resources.Str06547) == MessageBoxResult.No)
                return;

            if (!CloseAllWindows())
                return;

            ChangeSpecialPriceWindow win = new ChangeSpecialPriceWindow(BizMode.SALE) { Owner = this };
            win.ShowDialog();
        }

        private void mnuVehicleManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new VehicleManageUC();
            MdiChildShow(win);
        }

        private void mnuBramezaInvoiceManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new MarsaInvoiceManageUC();
            MdiChildShow(win);
        }

        private void mnuBramezaPackQtyChangeManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new MarsaPackQtyChangeManageUC();
            MdiChildShow(win);
        }

        private void mnuPalletCodeManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new PalletCodeManageUC();
            MdiChildShow(win);
        }

        private void mnuPalletReportUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new PalletReportUC();
            MdiChildShow(win);
        }

        private void mnuBramezaSaleImport_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new BramezaSaleImportUC();
            MdiChildShow(win);
        }

        private void mnuBramezaSaleUpdateImport_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new MarsaSaleUpdateImportUC();
            MdiChildShow(win);
        }

        private void mnuBramezaSaleOrdImport_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new MarsaSaleOrdImportUC();
            MdiChildShow(win);
        }
        
        private void mnuBramezaOpenMarketReportUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new MarsaOpenMarketReportUC();
            MdiChildShow(win);
        }

        private void mnuBramezaProdReturnRateUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new BramezaProdReturnRateUC();
            MdiChildShow(win);
        }

        private void mnuBramezaLinkageCustSyncUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new MarsaLinkageCustSyncUC();
            MdiChildShow(win);
        }

        private void mnuBramezaProdSimilarUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new MarsaProdSimilarUC();
            MdiChildShow(win);
        }

        private void mnuBramezaSaleStayImportUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new BramezaSaleStayImportUC();
            MdiChildShow(win);
        }
        
        private void mnuBramezaSaleDeilCalManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new MarsaSaleDeilCalManageUC();
            MdiChildShow(win);
        }

        private void mnuBramezaSaleInvoiceOutPutManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new BramezaSaleInvoiceOutPutManageUC();
            MdiChildShow(win);
        }

        private void mnuBramezaSaleDeliveryListManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new MarsaSaleDeliveryListManageUC();
            MdiChildShow(win);
        }

        /// <summary>
        /// When AddonXoehdYn is off, the click does nothing and shows no message.
        /// </summary>
        private void mnuCashBookTotalReport_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonXoehdYn)
            {
                return;
            }

            MdiChildCommon win = new CashBookTotalReportUC();
            MdiChildShow(win);
        }
        
        /// <summary>
        /// Both livestock screens are gated by the same AddonStockraising flag.
        /// </summary>
        private void mnuStockRaisingHistory_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonStockraising)
            {
                return;
            }

            MdiChildCommon win = new Stockrasing.StockRaisingHistoryUC();
            MdiChildShow(win);
        }

        private void mnuStockRaisingManage_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonStockraising)
            {
                return;
            }

            MdiChildCommon win = new Stockrasing.StockRaisingManageUC();
            MdiChildShow(win);
        }

        /// <summary>
        /// All WMS screens below check AddonWms first and stay closed when it is off.
        /// </summary>
        private void mnuWmsRackManage_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms)
            {
                return;
            }

            MdiChildCommon win = new WmsRackManageUC();
            MdiChildShow(win);
        }

        private void mnuWmsRackCaseManage_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms)
            {
                return;
            }

            MdiChildCommon win = new WmsRackCaseManageUC();
            MdiChildShow(win);
        }

        private void mnuWmsAutoOrdListReport_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms)
            {
                return;
            }

            MdiChildCommon win = new WmsAutoOrdListReportUC();
            MdiChildShow(win);
        }

        private void mnuWmsBuyOrderCheckManage_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms)
            {
                return;
            }

            MdiChildCommon win = new WmsBuyOrderCheckManageUC();
            MdiChildShow(win);
        }

        private void mnuWmsBuyOrderLoadManage_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms)
            {
                return;
            }

            MdiChildCommon win = new WmsBuyOrderLoadManageUC();
            MdiChildShow(win);
        }

        private void mnuWmsSaleOrderOutManage_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms)
            {
                return;
            }

            MdiChildCommon win = new WmsSaleOrderOutManageUC();
            MdiChildShow(win);
        }

        private void mnuWmsSaleOrderPackingManage_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonWms)
            {
                return;
            }

            MdiChildCommon win = new WmsSaleOrderPackingManageUC();
            MdiChildShow(win);
        }

        private void mnuEquipManage_Click(object sender, RoutedEventArgs e) // 설비코드관리
        {
            MdiChildCommon form = new EquipManageUC();
            MdiChildShow(form);
        }

        private void mnuProdPlanUC_Click(object sender, RoutedEventArgs e) // 생산계획 계획수정
        {
            MdiChildCommon form = new ProdPlanUC();
            MdiChildShow(form);
        }

        private void mnuProdResultEditUC_Click(object sender, RoutedEventArgs e) // 생산계획 실적조회 수정
        {
            MdiChildCommon form = new ProdResultEditUC();
            MdiChildShow(form);
        }

        private void mnuProdPlanReportUC_Click(object sender, RoutedEventArgs e) // 생산계획실적 계획조회(일자별)
        {
            MdiChildCommon form = new ProdPlanReportUC();
            MdiChildShow(form);
        }

        private void mnuProdOrderReportUC_Click(object sender, RoutedEventArgs e) // 생산계획실적 계획조회(지시서별)
        {
            MdiChildCommon form = new ProdOrderReportUC();
            MdiChildShow(form);
        }

        private void mnuProdResultReport_Click(object sender, RoutedEventArgs e) // 생산계획실적 실적조회
        {
            MdiChildCommon form = new ProdResultReportUC();
            MdiChildShow(form);
        }

        private void mnuBomListUC_Click(object sender, RoutedEventArgs e) // 배합비등록 정배합
        {
            MdiChildCommon form = new BomListUC(BomMode.JEONG);
            MdiChildShow(form);
        }

        private void mnuProdMakeListMReport_Click(object sender, RoutedEventArgs e) // 생산제조내역 제품별조회
        {
            MdiChildCommon form = new ProdMakeListMReportUC();
            MdiChildShow(form);
        }

        private void mnuProdMakeListLotReportUC_Click(object sender, RoutedEventArgs e) // 생산제조내역 로트별조회
        {
            MdiChildCommon form = new ProdMakeListLotReportUC();
            MdiChildShow(form);
        }

        private void mnuMakePackManage_Click(object sender, RoutedEventArgs e) // 작업지시서출고
        {
            MdiChildCommon form = new MakePackManageUC();
            MdiChildShow(form);
        }

        private void mnuMakeDashboardReport_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon form = new MakeDashboardReportUC();
            MdiChildShow(form);
        }
        #region 커스텀

        /// <summary>
        /// Asks for confirmation and needs every open window closed, like the special-price items,
        /// before the modal copy window opens.
        /// </summary>
        private void mnuCopyCustomer_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("거래처 복사를 하기 전 현재 열려진 모든 창을 닫아야 합니다.\n\n" + Properties.Resources.Str06547) == MessageBoxResult.No)
                return;

            if (!CloseAllWindows())
                return;

            CopyCustomersWindow win = new CopyCustomersWindow() { Owner = this };
            win.ShowDialog();
        }

        /// <summary>
        /// Shared by the buy and sell menu items: the sender is compared with
        /// mnuBuyAnimalTraceManageUC, and any other sender opens the screen in SALE mode.
        /// </summary>
        private void mnAnimalTraceManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new AnimalTraceManageUC((sender == mnuBuyAnimalTraceManageUC) ? BizMode.BUY : BizMode.SALE) { Owner = this };
            MdiChildShow(win);
        }

        private void mnuExpirDate_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new ExpirDateManageUC();
            MdiChildShow(win);
        }
        
        private void RenlevikStdCdInfoServiceUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new RenlevikStdCdInfoServiceUC();
            MdiChildShow(win);
        }

        #endregion

        #region 예비

        private void mnuAllalorOrderPinkingManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new AllalorOrderPinkingManageUC();
            MdiChildShow(win);
        }

        private void mnuAllalorOrderPickingConFirmManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new AllalorOrderPickingConFirmManageUC(BizMode.SALE);
            MdiChildShow(win);
        }

        private void mnuRenlevikManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new RenlevikManageUC();
            MdiChildShow(win);
        }
        private void mnuRenlevikStockCheck_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new RenlevikStockCheckManageUC();
            MdiChildShow(win);
        }

        private void mnuRenlevikStockManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new CallaVel.RenlevikStockManageUC();
            MdiChildShow(win);
        }

        private void mnuExpriationStockEditManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new ExpriationStockEditManageUC();
            MdiChildShow(win);
        }

        private void mnuExpriationStockReportUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new ExpriationStockReportUC();
            MdiChildShow(win);
        }

        private void mnuPlayAutoProductManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new PlayAutoProductManageUC();
            MdiChildShow(win);
        }

        private void mnuPlayAutoOrderManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new PlayAutoOrderManageUC();
            MdiChildShow(win);
        }

        private void mnuGarmelinSalePinkingManageUC_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon win = new GarmelinSalePinkingManageUC();
            MdiChildShow(win);
        }
        
        /// <summary>
        /// isOpenMainOpen stops a second window from being shown. Every click still constructs an
        /// OpenMainWindow, but after the first one the new instance is not shown. The window
        /// actually brought forward is the first OpenMainWindow found in
        /// Application.Current.Windows.
        /// </summary>
        private void mnuMjOpenMarketManage_Click(object sender, RoutedEventArgs e)
        {
            OpenMainWindow openForm = new OpenMainWindow(this);
            if (!isOpenMainOpen)
            {
                openForm.Show();
                isOpenMainOpen = true;
            }
            OpenMainWindow window = Application.Current.Windows.OfType<OpenMainWindow>().FirstOrDefault();
            if (window != null)
                window.Activate();
        }

        #endregion

        /// <summary>
        /// Reading resultTask.Result blocks until the notification result is known. Only an
        /// Activated result opens the sale order list. Dispatcher.Invoke moves the screen creation
        /// onto the window's thread, because WPF controls must be created there.
        /// </summary>
        private void ProcessToastNotificaionClicked(Task<NotificationResult> resultTask, object parameter)
        {
            if (resultTask.Result == NotificationResult.Activated)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)delegate
                {
                    MdiChildCommon win = new OrderLIstReportUC(BizMode.SALE);
                    // The static flag is set after the screen is constructed but before
                    // MdiChildShow shows it.
                    OrderLIstReportUC.m_bOrder_Today = false;
                    MdiChildShow(win);
                });
            }
        }

        /// <summary>
        /// IsBackground lets the process exit without waiting for this thread. Each call starts a
        /// new thread and replaces the reference kept in alert_order.
        /// </summary>
        private void Alert_Order_DoThread()
        {
            alert_order = new Thread(new ThreadStart(Alert_Order_DoEvent));
            alert_order.IsBackground = true;
            alert_order.Start();
        }
    }
}
