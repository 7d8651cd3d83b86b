/*
 * Sets up the POS sales window: it reads per-user and database settings to decide which labels,
 * grid columns and buttons are shown, and it prepares the card-payment terminal chosen by
 * Properties.Settings.Default.POS_Van. InitFormConfig and InitSpread configure the window and
 * grid. Window_ContentRendered then checks access and opens any pending receive records.
 * Window_PreviewKeyDown maps function keys and Alt shortcuts onto the visible button set, and
 * Window_Closing stores layout and cleans up local drafts. The terminal checks in InitFormConfig
 * may change POS_Van to 14 at run time, and every later POS_Van check then sees that value.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.BaseClasses;
using J3Main.BaseClasses.BestPos;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using static MjWpfControls.MjDataGrid;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    /// <summary>
    /// PosWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosWindow : Window
    {
        /// <summary>
        /// Reads the user config section "PosSetUpWindow" and GVar.ConfigDB and applies each option
        /// to the screen. Most options are stored as bool text, and each check compares against
        /// false.ToString() or true.ToString(). So for a "== false.ToString()" test, any stored
        /// text other than "False" takes the else branch. The second half picks one of three
        /// payment containers from POS_Van, then contacts the chosen terminal or its local service,
        /// and may show error dialogs while the window is loading.
        /// </summary>
        private void InitFormConfig()
        {
            ThemeManager.SetThemeName(fbCustomer, "Default");

            // Always reset to false here, whatever an earlier sale left behind.
            m_bSplitPrice = false; // 저장된 형식으로 사용한다

            // 재고보기
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_재고보기", false.ToString()) == false.ToString())
            {
                // Stored "False" (the default) hides the stock value and shows its back
                // placeholder in its place. Stored "True" does the reverse.
                txtStock.Visibility = Visibility.Hidden;
                txtStockBack.Visibility = Visibility.Visible;
            }
            else
            {
                txtStock.Visibility = Visibility.Visible;
                txtStockBack.Visibility = Visibility.Hidden;
            }

            // 합계보기
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_합계보기", false.ToString()) == false.ToString())
            {
                // Toggles the grid footer; InitSpread adds the summary items it displays.
                dataview.ShowTotalSummary = false;
            }
            else
            {
                dataview.ShowTotalSummary = true;
            }

            // 미수금 숨김
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_미수금숨김", false.ToString()) == false.ToString())
            {
                // Stored "False" keeps both balance fields visible. Stored "True" swaps each field
                // for its back placeholder, so the layout keeps its shape.
                txtBalance.Visibility = Visibility.Visible;
                txtBalnLast.Visibility = Visibility.Visible;
                txtBalanceBack.Visibility = Visibility.Hidden;
                txtBalnLastBack.Visibility = Visibility.Hidden;
            }
            else
            {
                txtBalance.Visibility = Visibility.Hidden;
                txtBalnLast.Visibility = Visibility.Hidden;
                txtBalanceBack.Visibility = Visibility.Visible;
                txtBalnLastBack.Visibility = Visibility.Visible;
            }

            // 적립금 숨김
            if (m_bPointUseYn == true) // 포인트애드온을 사용하지 않으면 숨긴다.
            {
                // Driven by the m_bPointUseYn field rather than a config value.
                txtPoint.Visibility = Visibility.Visible;
                txtPointBack.Visibility = Visibility.Hidden;
            }
            else
            {
                txtPoint.Visibility = Visibility.Hidden;
                txtPointBack.Visibility = Visibility.Visible;
            }

            // 환경설정 > 전표입력 > 일괄DC적용방식 '단가'일 경우 사용x
            if (GVar.ConfigDB.GetValue("일괄DC적용방식", "0").ToString() == "0")
            {
                // DC field 사용
                m_DcFieldUse = true;
                // Setting "0" (also the default) shows the dc column, lets the user pick it in the
                // column chooser, and sets m_DcFieldUse. Any other value hides the column and
                // removes it from the chooser.
                dataGrid.Columns.GetColumnByFieldName("dc").Visible = true;
                dataGrid.Columns.GetColumnByFieldName("dc").ShowInColumnChooser = true;
            }
            else
            {
                // DC field 비사용
                m_DcFieldUse = false;
                dataGrid.Columns.GetColumnByFieldName("dc").Visible = false;
                dataGrid.Columns.GetColumnByFieldName("dc").ShowInColumnChooser = false;
            }

            // int.Parse throws a FormatException if the stored value is not a whole number; a
            // missing entry yields 1.
            m_iPosCloseType = int.Parse(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_종료시처리", "1").ToString());

            // One option controls four things together: the VAT type label and combo box, and the
            // sup_amt and vat grid columns.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_세액재계산", false.ToString()) == false.ToString())
            {
                labVatType.Visibility = Visibility.Hidden;
                cmbVattype.Visibility = Visibility.Hidden;

                dataGrid.Columns.GetColumnByFieldName("sup_amt").Visible = false;
                dataGrid.Columns.GetColumnByFieldName("vat").Visible = false;
            }
            else
            {
                labVatType.Visibility = Visibility.Visible;
                cmbVattype.Visibility = Visibility.Visible;

                dataGrid.Columns.GetColumnByFieldName("sup_amt").Visible = true;
                dataGrid.Columns.GetColumnByFieldName("vat").Visible = true;
            }
            // The discount buttons are enabled only when the hide option is not "True" and
            // m_bRecved is false. For example, a received slip (m_bRecved true) disables all three
            // even with the hide option off.
            if (GVar.ConfigDB.GetValue("POS_할인기능숨김", false.ToString()) == true.ToString()) // 할인숨김 체크시
            {
                btnDCPct_M_Piece.IsEnabled = false;
                btnDCPct_P_Piece.IsEnabled = false;
                btnDCPct_P_Total.IsEnabled = false;
            }
            else
            {
                // 할인숨김 미체크시 접수만한 건에 대해서만 할인할 수 있게
                if (m_bRecved)
                {
                    btnDCPct_M_Piece.IsEnabled = false;
                    btnDCPct_P_Piece.IsEnabled = false;
                    btnDCPct_P_Total.IsEnabled = false;
                }
                else
                {
                    btnDCPct_M_Piece.IsEnabled = true;
                    btnDCPct_P_Piece.IsEnabled = true;
                    btnDCPct_P_Total.IsEnabled = true;
                }
            }

            // 5 is passed as the mode that hides the sync label, per the existing note.
            PosViewSync(5); // 동기화 라벨 숨김

            this.SetFormStyle();

            // 수량변경 - 수량 추가일시
            if(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_수량변경수량추가", false.ToString()) == true.ToString())
            {
                // The button image follows the quantity-change mode: the add-quantity picture for
                // "True", the change picture otherwise.
                imgQntCng.Source = new BitmapImage(new Uri(@"/Images/POS_수량추가.png", UriKind.Relative));
            }
            else
            {
                imgQntCng.Source = new BitmapImage(new Uri(@"/Images/POS_수량변경.png", UriKind.Relative));
            }

            // Convert.ToInt32 throws on non-numeric text, and a value past the last item is left
            // for the ComboBox to handle.
            cmbRemarks.SelectedIndex = Convert.ToInt32(GVar.ConfigPC.GetValue("POS비고형식", "0")); // 비고형식 콤보박스 초기화

            // 사용자 로고 보이기/숨기기 설정
            if (J3Main.Properties.Settings.Default.POS_UserLogo == true)
            {
                // With the user-logo setting on, the alternate background is used and
                // LoadLogoImage fills the user logo. With it off, the user logo is cleared and
                // dpLogo is disabled.
                BaseLogo.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Images/POS_MAIN_bg2.png"));
                dpLogo.IsEnabled = true;
                LoadLogoImage();
            }
            else
            {
                BaseLogo.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Images/POS_MAIN_bg.png"));
                UserLogo.ImageSource = null;
                dpLogo.IsEnabled = false;
            }

            // Only with this add-on on is the per-office balance flag read; otherwise
            // m_bIsOfficeCustomerBalanceShow keeps its existing value. bool.Parse throws on text
            // that is neither "True" nor "False".
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                // 사업장별 거래처 잔액 관리 활성화시
                m_bIsOfficeCustomerBalanceShow = bool.Parse(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_사업장별_거래처_잔액_보기", false.ToString()));
            }
            
            m_bIsFirstCursorCustomer = bool.Parse(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_첫커서_거래처_이동", false.ToString()));
            
            #region 애드온 적용에 따른 컨테이너, 이미지 적용
            // 국세청 환급 시스템 애드온 가입여부에 따른 사업장 데이터 지정
            if (GVar.ConfigDB.AddonTaxRefund && J3Main.Properties.Settings.Default.POS_Van == 3)
            {
                // Exactly one of the three containers is made visible. The tax-refund one needs
                // both the add-on and POS_Van 3.
                dp_Parent_orig.Visibility = Visibility.Hidden;
                dp_Parent_TaxRefund.Visibility = Visibility.Visible;
                dp_Parent_AddSimplePay.Visibility = Visibility.Hidden;

                // Copy() gives this window its own DataTable, separate from what GetOfficeData
                // returned.
                m_dtOfficeTaxRefund = this.GetOfficeData().Copy();
            }
            else if (J3Main.Properties.Settings.Default.POS_Van == 10 || J3Main.Properties.Settings.Default.POS_Van == 12 || J3Main.Properties.Settings.Default.POS_Van == 13)
            {
                // POS_Van 10, 12 and 13 share the simple-pay container.
                dp_Parent_orig.Visibility = Visibility.Hidden;
                dp_Parent_TaxRefund.Visibility = Visibility.Hidden;
                dp_Parent_AddSimplePay.Visibility = Visibility.Visible;
            }
            else
            {
                dp_Parent_orig.Visibility = Visibility.Visible;
                dp_Parent_TaxRefund.Visibility = Visibility.Hidden;
                dp_Parent_AddSimplePay.Visibility = Visibility.Hidden;

                // POS_Van 11 keeps the original container but swaps in a different card-payment
                // button image.
                if (J3Main.Properties.Settings.Default.POS_Van == 11)
                {
                    imgPay_C.Source = new BitmapImage(new Uri(@"/Images/POS_카드간편결제.png", UriKind.Relative));
                }
                else
                {
                    imgPay_C.Source = new BitmapImage(new Uri(@"/Images/POS_카드결제.png", UriKind.Relative));
                }
            }


            // For POS_Van 10 or 11, an authentication key is fetched into VtrMsg.m_Certify_no
            // before payments run. If the local server check fails, POS_Van falls back to 14
            // instead.
            if (J3Main.Properties.Settings.Default.POS_Van == 10 || J3Main.Properties.Settings.Default.POS_Van == 11)
            {
                if (UsedTheBestPayPosLocalServer()) //베스트 페이 로컬서버 실행 여부
                {
                    // When UsedTheBestPayPos is false, the cheaper VTR_APP_Start call is tried
                    // first. VTR_APP_Check is used only if that call returns no m_Certify_no.
                    if (!UsedTheBestPayPos())
                    {   
                        // 결제만 지원하는 버전일 경우 무결성 검사 및 포스기 승인 및 인증키 받아오기
                        JObject parameter = new JObject();
                        JObject response = new JObject();
                        JObject msg = new JObject();
                        String qryresult = "";
                        String resultCd = "";

                        msg = new JObject();
                        qryresult = "";

                        //프로그램 실행 인증키 받아오기
                        Api_Response jsonResult = VtrRestApi.Send_RestApi(new Api_Request("VTR_APP_Start", parameter.ToString()), "");
                        // resultCd is read here but only the m_Certify_no field decides success on
                        // this path.
                        resultCd = jsonResult.Result.ToString().Trim();
                        // JObject.Parse throws if Data is not JSON, and that exception is not
                        // caught inside InitFormConfig.
                        JObject payInfo = JObject.Parse(jsonResult.Data);
                        if (payInfo["m_Certify_no"] != null)
                        {
                            qryresult = payInfo["m_Certify_no"].ToString();
                        }

                        // An empty key falls through to the integrity check in the else branch
                        // below.
                        if (!string.IsNullOrEmpty(qryresult))
                        {
                            VtrMsg.m_Certify_no = qryresult;
                        }
                        else
                        {
                            //프로그램 실행 인증키 받아오기 실패시, 프로그램 무결성 검사 후 받아오기
                            parameter = new JObject();
                            // This fallback uses the same rules as the branch further down: it
                            // needs result "0" and a key that is neither null nor "-1".
                            JObject jsonData = new JObject();

                            String Certify_no = null;

                            //프로그램 무결성 체크후 인증키 받아오기.
                            jsonResult = VtrRestApi.Send_RestApi(new Api_Request("VTR_APP_Check", parameter.ToString()), "");
                            jsonData = JObject.Parse(jsonResult.Data);
                            resultCd = jsonResult.Result.ToString().Trim();

                            // A response with no Certify_no field leaves the key null. The null
                            // and "-1" checks below cover both cases.
                            Certify_no = jsonData["Certify_no"]?.ToString();

                            // Two error cases lead to the same message: a non-zero result, or
                            // result "0" with a key that is null or "-1". In both,
                            // VtrMsg.m_Certify_no is left unchanged.
                            if (resultCd.Equals("0")) //무결성 검사통과
                            {
                                if (Certify_no != null && Certify_no != "-1")
                                {
                                    VtrMsg.m_Certify_no = Certify_no;
                                }
                                else
                                {
                                    MsgBox.ShowError("무결성 검사 오류 발생", "");
                                }
                            }
                            else //무결성 검사 실패
                            {
                                MsgBox.ShowError("무결성 검사 오류 발생", "");
                            }
                        }
                    }
                    else
                    {
                        // Here UsedTheBestPayPos is true, so the start call is skipped and the
                        // integrity check runs directly.
                        JObject parameter = new JObject();
                        JObject jsonData = new JObject();

                        String Certify_no = null;

                        //프로그램 무결성 체크후 인증키 받아오기.
                        Api_Response jsonResult = VtrRestApi.Send_RestApi(new Api_Request("VTR_APP_Check", parameter.ToString()), "");
                        // The result code and the key are read from different places: the code
                        // from jsonResult.Result and the key from the parsed Data.
                        jsonData = JObject.Parse(jsonResult.Data);
                        String resultCd = jsonResult.Result.ToString().Trim();

                        Certify_no = jsonData["Certify_no"]?.ToString();

                        if (resultCd.Equals("0")) //무결성 검사통과
                        {
                            // Example: result "0" with Certify_no "-1" still shows the error and
                            // stores nothing.
                            if (Certify_no != null && Certify_no != "-1")
                            {
                                VtrMsg.m_Certify_no = Certify_no;
                            }
                            else
                            {
                                MsgBox.ShowError("베스트페이 무결성 검사 오류 발생\n베스트페이 프로그램을 확인해주세요.", "");
                            }
                        }
                        else //무결성 검사 실패
                        {
                            MsgBox.ShowError("베스트페이 무결성 검사 오류 발생\n베스트페이 프로그램을 확인해주세요.", "");
                        }
                    }
                }
                else
                {
                    //본프로그램 64비트용 대응 POS 사용으로 설정 했을경우 값 변경
                    J3Main.Properties.Settings.Default.POS_Van = 14;

                    // The new value 14 is set in memory only, since no Settings Save call is made
                    // here. It also restores the original container, undoing the simple-pay choice
                    // made above for POS_Van 10.
                    dp_Parent_orig.Visibility = Visibility.Visible;
                    dp_Parent_TaxRefund.Visibility = Visibility.Hidden;
                    dp_Parent_AddSimplePay.Visibility = Visibility.Hidden;
                }
            }

            // POS_Van 12 probes the serial terminal once. A failure only shows a notice, and the
            // simple-pay container stays visible.
            if (J3Main.Properties.Settings.Default.POS_Van == 12)
            {
                if(!IsConnectKIS())
                {
                    MsgBox.ShowInformation("KIS 단말기 연결에 실패했습니다.\n단말기 연결 상태 및 통신 설정을 확인해주세요.", GMod.GetApplicationProductName());
                }
            }

            if (J3Main.Properties.Settings.Default.POS_Van == 13)
            {
                // Its return value is ignored; it tries to launch the agent process when none is
                // running.
                UsedKISAgent();

                // 1픽셀 크기의 화면에 AxKISPOSAGENT를 Child로 추가한다
                System.Windows.Forms.Panel SmallPanel = new System.Windows.Forms.Panel();
                // The panel is 1x1 and hidden. It exists to give the agent a WinForms parent,
                // hosted through the kisHost element.
                SmallPanel.Width = 1;
                SmallPanel.Height = 1;
                SmallPanel.Visible = false;

                // The host must hold the panel before KISMain.Init receives it as the agent's
                // container.
                this.kisHost.Child = SmallPanel;

                // KisAgent 인스턴스를 생성한다
                CallaVel.BaseClasses.KISMain.Init(SmallPanel);

                // Any exception in agent setup is handled below by reverting to POS_Van 14.
                try
                {
                    // KisAgent 사용
                    // Init 후 inAgentIP, inAgentPort 세팅 할것
                    CallaVel.BaseClasses.KISMain.kisAgent.Init();

                    CallaVel.BaseClasses.KISMain.kisAgent.inAgentIP = "127.0.0.1"; // 고정
                    CallaVel.BaseClasses.KISMain.kisAgent.inAgentPort = 1515;      // 고정
                    CallaVel.BaseClasses.KISMain.kisAgent.inUnitUIMode = "1";      // 고정

                    // The "RI" code is set just before the approval call, so the request sent is
                    // the terminal-initialisation one noted beside it.
                    CallaVel.BaseClasses.KISMain.kisAgent.inTranCode = "RI"; // 단말기 초기화

                    CallaVel.BaseClasses.KISMain.kisAgent.KIS_Approval_Unit();
                }
                catch (Exception ex)
                {
                    // The full exception text is shown, and then the same fallback as the
                    // missing-local-server case is applied.
                    System.Windows.MessageBox.Show(ex.ToString());
                    //본프로그램 64비트용 대응 POS 사용으로 설정 했을경우 값 변경
                    J3Main.Properties.Settings.Default.POS_Van = 14;

                    dp_Parent_orig.Visibility = Visibility.Visible;
                    dp_Parent_TaxRefund.Visibility = Visibility.Hidden;
                    dp_Parent_AddSimplePay.Visibility = Visibility.Hidden;
                }

            }
            #endregion
        }
        /// <summary>
        /// Returns true on every path. It returns at once if a KIS-NAGT process exists. Otherwise
        /// it calls Process.Start on the fixed install path, discards any launch exception, and
        /// still reports true without waiting for the process.
        /// </summary>
        private bool UsedKISAgent()
        {
            bool result = true;
            // An empty array means no process with that name is running.
            Process[] processlist = Process.GetProcessesByName("KIS-NAGT");
            if (processlist.Length < 1)
            {
                result = false; //KIS-NAGT 프로세스가 실행중이지 않습니다.
            }

            if(!result)
            {
                string path = "C:\\Program Files (x86)\\KIS-NAGT\\KIS-NAGT.exe";

                try
                {
                    Process.Start(path);
                }
                catch (Exception)
                {
                }

                result = true;
            }
            
            return result;
        }

        /// <summary>
        /// Opens the configured serial port and counts the terminal as connected once any byte
        /// comes back. Both success paths show an "OK" dialog and return true. Any exception,
        /// including a read timeout, returns false. The port is always closed in finally.
        /// </summary>
        public bool IsConnectKIS()
        {
            // ===== 설정 =====
            string port = Properties.Settings.Default.POS_KcpPort;
            int baud;
            // A missing, non-numeric, zero or negative baud setting fails before any port is
            // touched. For example, "9600" yields 9600, while "abc" or "0" returns false.
            if (!int.TryParse(Properties.Settings.Default.POS_KcpRate, out baud) || baud <= 0)
            {
                return false;
            }

            // Fixed three-byte request written once; any reply counts as success, and its content
            // is not checked.
            byte[] PING = new byte[] { 0x02, 0x05, 0x03 };
            // ==================

            SerialPort sp = null;
            try
            {
                // Uses 8 data bits, no parity, one stop bit and no flow control. A null or unknown
                // port name throws here or at Open and ends in false.
                sp = new SerialPort(port, baud, Parity.None, 8, StopBits.One);
                sp.Handshake = Handshake.None;
                sp.ReadTimeout = 1500; // ms
                sp.WriteTimeout = 1000; // ms
                // DTR and RTS are raised even though Handshake is None.
                sp.DtrEnable = true;
                sp.RtsEnable = true;

                sp.Open();
                Console.WriteLine("[OPEN] {0} @ {1}", port, baud);

                // Stale bytes are cleared first, so earlier traffic is not mistaken for a reply.
                sp.DiscardInBuffer(); sp.DiscardOutBuffer();

                // PING 송신
                sp.Write(PING, 0, PING.Length);
                Console.WriteLine("[TX] " + BitConverter.ToString(PING));

                // 응답이 올 수 있으므로 짧게 대기 후 읽기
                Thread.Sleep(150);

                // 텍스트/HEX 바이너리 모두 수용: 바이트 배열로 읽기
                int bytes = sp.BytesToRead;
                // If the 150 ms wait already buffered bytes, up to 1024 are read and logged.
                // Otherwise ReadByte blocks for up to ReadTimeout (1500 ms) for a single byte, and
                // a timeout there returns false from the TimeoutException handler.
                if (bytes > 0)
                {
                    // The 1024 cap bounds the buffer; any bytes past it stay unread until the port
                    // is closed.
                    var buf = new byte[Math.Min(bytes, 1024)];
                    int n = sp.Read(buf, 0, buf.Length);
                    Console.WriteLine("[RX] " + BitConverter.ToString(buf, 0, n));
                    MsgBox.ShowInformation("연결 OK (응답 수신)", "");

                    return true;
                }
                else
                {
                    // 포트/바인딩 OK지만 아직 응답이 없을 수 있음
                    int any = sp.ReadByte();
                    Console.WriteLine("[RX] {0:X2}", any);
                    MsgBox.ShowInformation("연결 OK (응답 수신)", "");

                    return true;
                }
            }
            catch (TimeoutException)
            {
                // The three handlers all return false and differ only in the exception type they
                // catch.
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Close and Dispose errors are swallowed, so cleanup cannot replace the method's
                // return value.
                if (sp != null)
                {
                    try { if (sp.IsOpen) sp.Close(); sp.Dispose(); } catch { }
                }
            }
        }

        /// <summary>
        /// Grid 초기화 함수
        /// </summary>
        private void InitSpread()
        {
            #region OptDisplay
            // Sets the grid's font size, applies its saved style from m_cfgGrid, and sets up
            // number formats and footer sums. The decimal counts all come from the database
            // config.
            dataGrid.FontSize = 18;

            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.NORMAL); // 그리드 스타일 초기화

            // Quantity columns use OptQtyDecNum, price uses OptPriceDecNum, and money columns use
            // OptAmtDecNum. The same split applies to the text boxes below.
            dataGrid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true);
            dataGrid.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, true, false, true);
            dataGrid.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, true, false, true);
            dataGrid.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, true, false, true);
            dataGrid.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, true, false, true);

            // 합계 그리드,footer
            dataGrid.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
            // Sums for these columns show only when InitFormConfig sets ShowTotalSummary to true.
            dataGrid.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Sum);
            dataGrid.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Sum);
            dataGrid.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Sum);
            dataGrid.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Sum);

            // 합계 끝.....................................
            txtTot.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            // txtReturnTotal is given the same value again further down, which has no further
            // effect.
            txtReturnTotal.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtTotAmt.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtTotDc.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtPayment.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtBalance.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtBalnLast.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtReturnTotal.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtStock.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            txtTotQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;

            // 4 is passed to GMod.GetCodeDictionary to fill the tax-type column's choices.
            cmbColTaxType.ItemsSource = GMod.GetCodeDictionary(4);
            // The columns are only hidden when the add-on is off; nothing here un-hides them.
            if (GVar.ConfigDB.AddonBundleDisCount == false) // 소매 묶음할인 미사용시 : 묶음, 비고 컬럼 숨김
            {
                dataGrid.SetColumnHidden("bundle", true);
                dataGrid.SetColumnHidden("bigo", true);
            }
            #endregion
        }

        //------------------------
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view/use permission, the window closes and returns before any of the work
            // below runs.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false) == false) // 해당 메뉴에 열기 권한이 있는지 조사한다.
            {
                this.Close();
                return;
            }

            // 사용 방법 안내
            if (GVar.is64Bit)
            {
                // On 64-bit builds, a setup notice appears for any POS_Van other than 0, 1, 8, 10,
                // 11 or 14. 14 is the value the terminal fallbacks in InitFormConfig switch to.
                if (J3Main.Properties.Settings.Default.POS_Van != 0 &&
                    J3Main.Properties.Settings.Default.POS_Van != 1 &&
                    J3Main.Properties.Settings.Default.POS_Van != 8 &&
                    J3Main.Properties.Settings.Default.POS_Van != 10 &&
                    J3Main.Properties.Settings.Default.POS_Van != 11 &&
                    J3Main.Properties.Settings.Default.POS_Van != 14)
                {
                    MsgBox.ShowInformation("사용중인 밴사 카드결제 정상 사용을 위해서\n" +
                        "환경설정 > 1 - 1.시작 / 종료 >\n" +
                        "본프로그램 64비트용 대응 POS사용을 설정해주세요.", "확인");
                }
            }

            // Customer view setup runs before ProcView, which can open a modal dialog.
            InitBaseCustomer_View();
            this.ProcView();
        }

        private void ProcView()
        {
            // If pos_receive_proc holds any rows, a modal finder opens over this window.
            // ShowDialog blocks until the user closes it.
            if (GVar.Db.GetRowCount("pos_receive_proc", "", true) > 0)
            {
                PosReceiveProcFindWindow dlg = new PosReceiveProcFindWindow();
                dlg.Owner = this;
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// For input paths 10 and 11, open work is closed and an empty master record is removed.
        /// The window state is then recorded, followed by the shared closing logic, the grid layout
        /// save and the view close. Finally the main window is maximised again.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            #region 이지PC 로컬 DB에 임시저장

            // CloseTrans runs before the empty-master check, which then reads MasterIndex and
            // m_dtTableDet.
            if (m_iInputPath == 10 || m_iInputPath == 11)
            {
                this.CloseTrans();

                // -1 means no master record exists. A detail table with one or zero rows counts as
                // empty here. For example, MasterIndex 7 with one detail row deletes master 7.
                if (MasterIndex != -1 && m_dtTableDet.Rows.Count <= 1)
                {
                    m_dbMst.DeleteEmptyMaster(MasterIndex);
                }
            }

            #endregion

            // 사이즈 조정 관련
            if (this.WindowState == WindowState.Maximized)
            {
                // Only a maximised state is stored; any other state is stored as an empty string.
                m_cfgForm.SetValue("WindowState", "Maximized");
            }
            else
            {
                m_cfgForm.SetValue("WindowState", "");
            }
            // m_cfgForm is updated above before being passed to the shared closing routine.
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid.MjSaveLayout();
            // PosViewClose runs after the grid layout is saved, and the main window is maximised
            // after both.
            PosViewClose();

            ((MainWindow)(App.Current.MainWindow)).WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// PreviewKeyDown fires before the focused control sees the key, and e.Handled stops the
        /// key from going further. Shortcuts with more than one button variant press the first
        /// visible one, checking the _BestPay button, then the _TaxRefund button, then the base
        /// button.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers == 0 means Ctrl, Alt or Shift with F2 falls through without action.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == 0)
            {
                if (btnNewSale_BestPay.IsVisible)
                {
                    ControlsUtil.PerformClick(btnNewSale_BestPay);
                }
                else if(btnNewSale_TaxRefund.IsVisible)
                {
                    ControlsUtil.PerformClick(btnNewSale_TaxRefund);
                }
                else
                {
                    ControlsUtil.PerformClick(btnNewSale);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.F3 && e.KeyboardDevice.Modifiers == 0)
            {
                if (btnFindSlip_BestPay.IsVisible)
                {
                    ControlsUtil.PerformClick(btnFindSlip_BestPay);
                }
                else if (btnFindSlip_TaxRefund.IsVisible)
                {
                    ControlsUtil.PerformClick(btnFindSlip_TaxRefund);
                }
                else
                {
                    ControlsUtil.PerformClick(btnFindSlip);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == 0)
            {
                // F4 alone deletes one row and Shift+F4 deletes all. Both share F4, so the
                // modifier test tells them apart.
                ControlsUtil.PerformClick(btnDelRow);
                e.Handled = true;
            }
            else if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
            {
                ControlsUtil.PerformClick(btnDelAll);
                e.Handled = true;
            }
            else if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == 0)
            {
                if (btnPay_P_BestPay.IsVisible)
                {
                    ControlsUtil.PerformClick(btnPay_P_BestPay);
                }
                else if (btnPay_P_TaxRefund.IsVisible)
                {
                    ControlsUtil.PerformClick(btnPay_P_TaxRefund);
                }
                else
                {
                    ControlsUtil.PerformClick(btnPay_P);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.F6 && e.KeyboardDevice.Modifiers == 0)
            {
                if (btnPay_C_BestPay.IsVisible)
                {
                    ControlsUtil.PerformClick(btnPay_C_BestPay);
                }
                else if (btnPay_C_TaxRefund.IsVisible)
                {
                    ControlsUtil.PerformClick(btnPay_C_TaxRefund);
                }
                else
                {
                    ControlsUtil.PerformClick(btnPay_C);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == 0)
            {
                ControlsUtil.PerformClick(btnQntCng);
                e.Handled = true;
            }
            else if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == 0)
            {
                if (btnSaleHold_BestPay.IsVisible)
                {
                    ControlsUtil.PerformClick(btnSaleHold_BestPay);
                }
                else if (btnSaleHold_TaxRefund.IsVisible)
                {
                    ControlsUtil.PerformClick(btnSaleHold_TaxRefund);
                }
                else
                {
                    ControlsUtil.PerformClick(btnSaleHold);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.F9 && e.KeyboardDevice.Modifiers == 0)
            {
                if (btnSaleHoldSearch_BestPay.IsVisible)
                {
                    ControlsUtil.PerformClick(btnSaleHoldSearch_BestPay);
                }
                else if (btnSaleHoldSearch_TaxRefund.IsVisible)
                {
                    ControlsUtil.PerformClick(btnSaleHoldSearch_TaxRefund);
                }
                else
                {
                    ControlsUtil.PerformClick(btnSaleHoldSearch);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.F11 && e.KeyboardDevice.Modifiers == 0)
            {
                ControlsUtil.PerformClick(btnPriceCng);
                e.Handled = true;
            }
            else if (e.Key == Key.F12 && e.KeyboardDevice.Modifiers == 0)
            {
                if (btnPay_Complex_BestPay.IsVisible)
                {
                    ControlsUtil.PerformClick(btnPay_Complex_BestPay);
                }
                else if (btnPay_Complex_TaxRefund.IsVisible)
                {
                    ControlsUtil.PerformClick(btnPay_Complex_TaxRefund);
                }
                else
                {
                    ControlsUtil.PerformClick(btnPay_Complex);
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == 0)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
            else if (e.Key == Key.System)
            {
                // WPF reports Alt combinations as Key.System, with the letter in SystemKey. Alt+A
                // and Alt+P are marked handled only if the target button is enabled.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Alt)
                {
                    // Alt+A works only while the cash drawer button is enabled.
                    if (e.SystemKey == Key.A)
                    {
                        if (btnOpenCD.IsEnabled)
                        {
                            ControlsUtil.PerformClick(btnOpenCD);
                            e.Handled = true;
                        }
                    }
                    else if (e.SystemKey == Key.P)
                    {
                        if (btnPrnRcpt_BestPay.IsVisible)
                        {
                            if (btnPrnRcpt_BestPay.IsEnabled)
                            {
                                ControlsUtil.PerformClick(btnPrnRcpt_BestPay);
                                e.Handled = true;
                            }
                        }
                        else if (btnPrnRcpt_TaxRefund.IsVisible)
                        {
                            if (btnPrnRcpt_TaxRefund.IsEnabled)
                            {
                                ControlsUtil.PerformClick(btnPrnRcpt_TaxRefund);
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            if (btnPrnRcpt.IsEnabled)
                            {
                                ControlsUtil.PerformClick(btnPrnRcpt);
                                e.Handled = true;
                            }
                        }
                    }
                    else if (e.SystemKey == Key.S && fbCustomer.IsEnabled)
                    {
                        // The shortcut flag is set only for this one DoFind call. The parameters
                        // are then swapped for a non-shortcut set, so later searches started from
                        // the control itself run without it.
                        var parms = new CustomersFindWindow.Params("");
                        parms.IsAllowAddNew = true;
                        parms.IsShortCutYn = true;
                        parms.BizMode = BizMode.SALE;
                        fbCustomer.Parms = parms;
                        fbCustomer.DoFind();

                        var parms2 = new CustomersFindWindow.Params("");
                        parms2.IsAllowAddNew = true;
                        parms2.IsShortCutYn = false;
                        parms2.BizMode = BizMode.SALE;
                        fbCustomer.Parms = parms2;
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Escape also reaches this method through PerformClick. Answering No keeps the window
        /// open; otherwise Close runs Window_Closing.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            //'종료하시겠습니까?
            if (MsgBox.ShowYesNo(Properties.Resources.Str14284) == System.Windows.MessageBoxResult.No)
            {
                return;
            }
            this.Close();
        }
    }
}
