/*
 * Lists sent fax records from the bizmoashot table for one kind of document. It also lets the user
 * pull delivery states from a result file written by the fax client, and refund points for failed
 * sends. The constructor turns the gubun number and the sale/buy mode into a title and the master
 * tables that RefreshSheet joins. After the window renders, a login dialog supplies the user ID
 * and point balance; the ID filters the query and receives refunds. Query reloads the grid and
 * then runs the status refresh, which updates grid rows and writes results back to bizmoashot.
 * Double-clicking a row returns its midx to the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Threading;


using MjLib;
using MjWpfForms;
using MjWpfForms.PhpBridge;
using MjWpfControls;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for BizMoashotLOG.xaml
    /// </summary>
    public partial class BizMoashotLOG : Window
    {
        // Vars
        private IConfigManager m_cfgForm;
        /// <summary>
        /// The grid config is keyed by the form config's ID, so the column layout saved on close
        /// belongs to this window.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Current grid source. RefreshSheet disposes and replaces it, and btnRefresh_Click edits
        /// its rows in place.
        /// </summary>
        private DataTable m_dtTable;


        /// <summary>
        /// Set from the double-clicked row just before DialogResult becomes true; the caller reads
        /// it afterwards.
        /// </summary>
        public int m_iMidx = 0;
        /// <summary>
        /// Selects the record kind: 1 and 2 join two tables each, 3 to 5 join one master table, and
        /// 6 and 7 read bizmoashot directly, filtered by gubun.
        /// </summary>
        private int m_iGubun;

        private BizMode m_bizmode;

        /// <summary>
        /// Both names are pasted into the SQL text. MAST_TABLE2 is set only for gubun 1 and 2, the
        /// only cases whose query uses it.
        /// </summary>
        string MAST_TABLE;
        string MAST_TABLE2;

        /// <summary>
        /// Copied from the login dialog; m_nCurPoint is then overwritten with the balance fetched
        /// from the server.
        /// </summary>
        public long m_nCurPoint = 0;
        public bool m_bFixedPoint = false;
        public string m_sExprieDate = string.Empty;
        public string m_sPtUserID = string.Empty;
        public string m_sPtUserName = string.Empty;

        public BizMoashotLOG(int _gubun, BizMode _bizmode)
        {
            InitializeComponent();

            string activeWindowName = GetType().Name;
            m_cfgForm = GMod.GetUserConfig(activeWindowName, 1); // 최초 1회 실행
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_iGubun = _gubun;
            m_bizmode = _bizmode;

            // A value outside 1 to 7 matches no case, leaving the title as designed and both table
            // names null.
            switch (m_iGubun)
            {
                case 1:
                    Title = "팩스내역(명세서)";
                    if (m_bizmode == BizMode.SALE) { MAST_TABLE = "sale_m"; MAST_TABLE2 = "receive"; }
                    else { MAST_TABLE = "buy_m"; MAST_TABLE2 = "payment"; }
                    break;
                case 2:
                    Title = "팩스내역(명세서)";
                    if (m_bizmode == BizMode.SALE) { MAST_TABLE = "sale_m"; MAST_TABLE2 = "receive"; }
                    else { MAST_TABLE = "buy_m"; MAST_TABLE2 = "payment"; }
                    break;
                case 3:
                    Title = "팩스내역(견적서)";
                    MAST_TABLE = "estimate_m";
                    break;
                case 4:
                    Title = "팩스내역(발주서)";
                    MAST_TABLE = "buy_ord_m";
                    break;
                case 5:
                    Title = "팩스내역(출고명세서)";
                    MAST_TABLE = "stock_move";
                    break;
                case 6:
                    Title = "팩스내역(청구서)";
                    MAST_TABLE = "";
                    break;
                case 7:
                    Title = "팩스내역(원장)";
                    MAST_TABLE = "";
                    break;
            }
        }

        #region Form Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                this.Close();
            }

            // Moves the start date back to day 1 of its month. For example, day 17 gets 1 - 17 =
            // -16 days added.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the end date to the last day of its own month. Example: day 17 of a 30-day
            // month goes forward one month to day 17, then back 17 days to day 30. From day 31,
            // AddMonths clamps to the shorter month's end, and subtracting that day still lands on
            // day 31.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Gubun 6 and 7 have no master table behind them, so the midx column is hidden for
            // them.
            if ((m_iGubun == 6) || (m_iGubun == 7))
            {
                dataGrid1.SetColumnHidden("midx", true);
            }
        }

        /// <summary>
        /// Runs after the first render so the login dialog opens over a visible window. If it is
        /// cancelled, the ID and point fields keep their empty defaults.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            EmailLoginWindow ww = new EmailLoginWindow();
            ww.Owner = Owner;
            ww.m_bChkLogin = true;
            ww.Title = "웹팩스 발송 서비스 로그인";
            ww.dpNoticeCS.Visibility = Visibility.Collapsed;
            ww.lbNotice1.Content = "웹팩스 발송 서비스 도입 문의";
            ww.chkAutoLogin.Visibility = Visibility.Visible;
            ww.m_bFax = true;

            bool result = ww.ShowDialog().GetValueOrDefault(false);
            if (result)
            {
                m_nCurPoint = ww.m_nCurPoint;
                m_bFixedPoint = ww.m_bFixedPoint;
                m_sExprieDate = ww.m_sExprieDate;
                m_sPtUserID = ww.m_sPtUserID;
                m_sPtUserName = ww.m_sPtUserName;

                // Replaces the point value copied from the dialog with the total fetched for this
                // ID.
                PhpBridgeDialog.GetCurTotalPoint(Owner, m_sPtUserID, out m_nCurPoint, false);

                // Appends to the labels' existing text, keeping their designed prefix.
                // btnChangeID_Click rebuilds the whole text instead.
                lbLoginID.Content += m_sPtUserID.ToString();
                lbPoint.Content += m_nCurPoint.ToString();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Stores the grid layout under m_cfgGrid when the window closes.
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; }
                    break;
            }
        }

        // 조회
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Loads rows first so the refresh below can fill statuses for them; the refresh
            // returns at once if no rows came back.
            RefreshSheet();
            ControlsUtil.PerformClick(btnRefresh);
        }

        // 닫기
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Custom Methods

        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) return false;

            InitSpread();

            return true;
        }

        /// <summary>
        /// Doubles backslashes first, then single quotes, so the quote doubling is not itself
        /// re-escaped. For example, a\b becomes a\\b and O'Neil becomes O''Neil. Null gives an
        /// empty string.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            if (value == null) return string.Empty;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        // 조회
        void RefreshSheet()
        {
            string sqlText = string.Empty;
            string sUserID = EscapeSqlValue(m_sPtUserID);

            // Gubun 6 and 7 have no master table, so rows come from bizmoashot alone, left-joined
            // to customers and filtered by gubun.
            if ((m_iGubun == 6) || (m_iGubun == 7))
            {
                sqlText = @" SELECT bm.code, midx, bm.faxno, CASE result WHEN 0 THEN '전송중' WHEN 1 THEN '전송성공' WHEN 2 THEN '전송실패' ELSE '전송중' END AS sendresult, sendtime, bm.data_created, usepoint, c.comp_name, bm.refund_yn, IF(result = 2, IF(refund_yn = 1, '환불', '미환불'), '') AS refundresult FROM bizmoashot AS bm";
                sqlText += @" LEFT JOIN customers AS c ON bm.ccode = c.code";
                // The end date is parsed, moved one day ahead and formatted as a date. Because the
                // upper bound of BETWEEN is midnight of the following day, records created at any
                // time on the last selected day are included.
                sqlText += string.Format(@" WHERE bm.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1));
                sqlText += string.Format(" AND gubun = {0}", m_iGubun);
                // Keeps rows whose titlename starts with the login ID, plus rows with an empty
                // titlename for every user.
                sqlText += string.Format(" AND (bm.titlename Like '{0}%' OR bm.titlename = '')", sUserID); // 로그인 아이디로 로그 목록 필터
            }
            else
            {
                // Only fax records referenced by a master row's bizmoa_code are listed, and the
                // customer comes from that master row.
                sqlText = "SELECT bm.code, bm.midx, bm.faxno, c.comp_name, CASE bm.result WHEN 0 THEN '전송중' WHEN 1 THEN '전송성공' WHEN 2 THEN '전송실패' ELSE '전송중' END AS sendresult, sendtime, bm.data_created, bm.usepoint, bm.refund_yn, IF(result = 2, IF(refund_yn = 1, '환불', '미환불'), '') AS refundresult FROM (" + MAST_TABLE + " AS a INNER JOIN bizmoashot AS bm on bm.code = a.bizmoa_code) INNER JOIN customers AS c ON a.ccode = c.code";
                sqlText += string.Format(@" WHERE bm.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1));
                sqlText += string.Format(" AND (bm.titlename Like '{0}%' OR bm.titlename = '')", sUserID); // 로그인 아이디로 로그 목록 필터
                // Gubun 1 and 2 also append the records referenced by MAST_TABLE2 rows, with the
                // same columns and filters, so UNION ALL can stack them.
                if ((m_iGubun == 1) || (m_iGubun == 2))
                {
                    sqlText += " UNION ALL ";
                    sqlText += "SELECT bm.code, bm.midx, bm.faxno, c.comp_name, CASE bm.result WHEN 0 THEN '전송중' WHEN 1 THEN '전송성공' WHEN 2 THEN '전송실패' ELSE '전송중' END AS sendresult, sendtime, bm.data_created, bm.usepoint, bm.refund_yn, IF(result = 2, IF(refund_yn = 1, '환불', '미환불'), '') AS refundresult FROM (" + MAST_TABLE2 + " AS a INNER JOIN bizmoashot AS bm on bm.code = a.bizmoa_code) INNER JOIN customers AS c ON a.ccode = c.code";
                    sqlText += string.Format(@" WHERE bm.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1));
                    sqlText += string.Format(" AND (bm.titlename Like '{0}%' OR bm.titlename = '')", sUserID); // 로그인 아이디로 로그 목록 필터
                }
            }

            // The previous table is released before the grid is rebound to the new one.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sqlText);

            // An extra client-side column, empty until btnRefresh_Click fills it from the report
            // file; it is never written to the database.
            DataColumn dc = new DataColumn("sendstatus");
            dc.DataType = typeof(System.String);
            m_dtTable.Columns.Add(dc);
            dataGrid1.ItemsSource = m_dtTable;
        }

        #endregion

        #region Grid Events

        private void dataGrid1_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;

            // Uses the focused row; if it is not a DataRowView, nothing is returned and the window
            // stays open.
            DataRowView drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (drv == null) return;

            m_iMidx = GMod.ConvertToInt(drv["midx"]);
            this.DialogResult = true;
        }

        #endregion

        #region Toolbar Events

        // 상태새로고침 버튼
        private void btnRefresh_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // No rows means no record codes to match in the report, so the service call is
            // skipped.
            if ((m_dtTable == null) || (m_dtTable.Rows.Count == 0)) return;

            string sResPathFile = string.Empty;
            // The fax client is expected to leave Report.txt in this Result folder under the
            // application directory.
            sResPathFile = AppDomain.CurrentDomain.BaseDirectory + @"Result";

            int ret = -1;

            // 메시지 조회
            if (GVar.is64Bit)
            {
                // Picks the 64-bit or 32-bit entry point by process bitness. Both get the date
                // range with time of day and write the report file that is read below.
                ret = CallaVel.BaseClasses.BizMoashot.GetResult_64("ralnetia", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY)
                                                , 1
                                                , dtpDate.SelectedDate1.ToString("yyyyMMddHHmmss")
                                                , dtpDate.SelectedDate2.ToString("yyyyMMddHHmmss"));
            }
            else
            {
                ret = CallaVel.BaseClasses.BizMoashot.GetResult("ralnetia", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY)
                                                , 1
                                                , dtpDate.SelectedDate1.ToString("yyyyMMddHHmmss")
                                                , dtpDate.SelectedDate2.ToString("yyyyMMddHHmmss"));
            }

            string sqlText = string.Empty;

            // Any nonzero return, or a missing folder, ends the method silently with no grid or
            // database change.
            if (ret == 0 && Directory.Exists(sResPathFile))
            {
                // 조회된 메시지 상태 값을 파일로부터 읽어 .Net DB의 Grid로 적용 시킴

                using (var sr = new StreamReader(sResPathFile + @"\Report.txt"))
                {
                    string sLine;

                    // Only rows still shown as in progress are matched; rows with a final result
                    // are left alone.
                    var sendingRow = m_dtTable.Select("sendresult = '전송중'");

                    // Each in-progress row scans the whole file, and the stream is rewound after
                    // each pass. The work grows with rows times lines.
                    for (int i = 0; i < sendingRow.Length; ++i)
                    {
                        while ((sLine = sr.ReadLine()) != null)
                        {
                            // A report line belongs to a row when it contains the database user
                            // name, two underscores and the row's code.
                            if (sLine.Contains(GVar.Db.DbUser + "__" + sendingRow[i]["code"])) // DB계정 + '__' + 관리번호 로 조회 결과 필터
                            {
                                // Fields are tab-separated: index 4 is the send time, 9 the result
                                // code and 10 the detail status code. A line with fewer fields
                                // would fail on these indexes.
                                var strN = sLine.Split('\t');
                                sendingRow[i]["sendtime"] = strN[4];
                                var sendstatus = new Dictionary<string, string>()
                                                    { { "0", "성공"}
                                                    , { "1", "전송중"}
                                                    , { "10", "문서변환"}
                                                    , { "100", "전송완료"}
                                                    , { "11", "전송대기"}
                                                    , { "12", "전송중"}
                                                    , { "2", "전송완료"}
                                                    , { "20", "전송중"}
                                                    , { "200", "전송중"}
                                                    , { "21", "전송중"}
                                                    , { "250", "문서변환중"}
                                                    , { "3", "전송대기"}
                                                    , { "4", "대기중"}
                                                    };
                                var sendresult = new Dictionary<string, string>()
                                                    { { "0", "전송대기"}
                                                    , { "1", "성공" }
                                                    , { "3", "차단번호(블럭)" }
                                                    , { "4", "전화번호오류" }
                                                    , { "5", "전송취소" }
                                                    , { "5xx", "연결끊김" }
                                                    , { "6", "중복번호" }
                                                    , { "769", "연결끊김" }
                                                    , { "770", "응답없음" }
                                                    , { "773", "통화중" }
                                                    , { "777", "전화번호오류" }
                                                    , { "778", "전화번호오류" }
                                                    , { "83", "문서만들기 실패" }
                                                    , { "92", "중복번호" }
                                                    , { "93", "전화번호오류" }
                                                    , { "99", "전송차단" }
                                                    };
                                // An unknown detail code shows the generic error text in the
                                // sendstatus column.
                                if (sendstatus.ContainsKey(strN[10]))
                                {
                                    sendingRow[i]["sendstatus"] = sendstatus[strN[10]];
                                }
                                else
                                {
                                    sendingRow[i]["sendstatus"] = "기타 오류";
                                }

                                // Known result codes map directly. Otherwise a detail code
                                // starting with 5 uses the 5xx entry, which no field value can hit
                                // directly. For example, result 800 with detail 512 shows the
                                // disconnect text; result 800 with detail 300 falls to the generic
                                // error.
                                if (sendresult.ContainsKey(strN[9]))// "9"는 상태 코드
                                {
                                    sendingRow[i]["sendresult"] = sendresult[strN[9]];
                                }
                                else if (strN[10].StartsWith("5") && sendresult.ContainsKey("5xx")) // "10"은 세부 상태 코드
                                {
                                    sendingRow[i]["sendresult"] = sendresult["5xx"];
                                }
                                else
                                {
                                    sendingRow[i]["sendresult"] = "기타 오류";
                                }

                                // Result code 1 writes result 1 with the send time. Any other code
                                // except 0 writes result 2, so code 4 marks the record failed.
                                // Code 0 leaves the database row unchanged.
                                if (strN[9].ToString() == "1")
                                {
                                    string strSendTime = string.Empty;
                                    // The report's time text is parsed with the ko-KR culture and
                                    // rewritten in the database date-time format.
                                    if (sendingRow[i]["sendtime"] != null)
                                    {
                                        strSendTime = DateTime.Parse(sendingRow[i]["sendtime"].ToString(),
                                            new System.Globalization.CultureInfo("ko-KR")).ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    sqlText = string.Format("UPDATE bizmoashot SET result = '1', sendtime = '{0}' WHERE code = {1}", strSendTime, sendingRow[i]["code"]);
                                    GVar.Db.ExecuteNonQuerySilent(sqlText);
                                }
                                else if (strN[9].ToString() != "0")
                                {
                                    sqlText = string.Format("UPDATE bizmoashot SET result = '2' WHERE code = {0}", sendingRow[i]["code"]);
                                    GVar.Db.ExecuteNonQuerySilent(sqlText);
                                }
                            }
                        }
                        // After a full pass the reader is at the end of the file. Seeking the base
                        // stream alone would leave the reader's buffered data in place, so
                        // DiscardBufferedData is needed before the next row rescans from the first
                        // line.
                        sr.BaseStream.Seek(0, SeekOrigin.Begin);
                        sr.DiscardBufferedData();
                    }
                }

            }
        }

        #endregion

        // 자동로그인 정보의 ID로 변경
        private void btnChangeID_Click(object sender, RoutedEventArgs e)
        {
            // Same login dialog as at startup, but with auto-login unchecked so a different ID can
            // be entered.
            EmailLoginWindow ww = new EmailLoginWindow();
            ww.Owner = Owner;
            ww.m_bChkLogin = true;
            ww.Title = "웹팩스 발송 서비스 로그인";
            ww.dpNoticeCS.Visibility = Visibility.Collapsed;
            ww.lbNotice1.Content = "웹팩스 발송 서비스 도입 문의";
            ww.chkAutoLogin.IsChecked = false;
            ww.m_bFax = true;

            bool result = ww.ShowDialog().GetValueOrDefault(false);
            if (result)
            {
                m_nCurPoint = ww.m_nCurPoint;
                m_bFixedPoint = ww.m_bFixedPoint;
                m_sExprieDate = ww.m_sExprieDate;
                m_sPtUserID = ww.m_sPtUserID;
                m_sPtUserName = ww.m_sPtUserName;

                PhpBridgeDialog.GetCurTotalPoint(Owner, m_sPtUserID, out m_nCurPoint, false);

                // Replaces the whole label text instead of appending, so repeated changes do not
                // pile up old IDs.
                lbLoginID.Content = "로그인 아이디:" + m_sPtUserID.ToString();
                lbPoint.Content = Properties.Resources.Str01649 + m_nCurPoint.ToString();
            }
        }

        private void btnRefund_Click(object sender, RoutedEventArgs e) // 환불
        {
            double usepoint = 0;
            string codes = string.Empty;

            string sqlText = string.Empty;

            // Another PC holds the refund lock if lock_yn is 1 and the lock was taken within the
            // last five minutes. An older lock is ignored, so one left set by an interrupted run
            // stops blocking after five minutes.
            sqlText = "SELECT COUNT(*) FROM bizmoashot_lock AS bm WHERE bm.lock_yn = 1 AND lock_time > NOW() - INTERVAL 5 MINUTE";
            if (GVar.Db.ExecuteScalar((sqlText)) != "0")
            {
                MsgBox.ShowExclamation("다른 PC에서 환불처리를 진행중입니다.\n 해당 메시지가 반복된다면 고객센터에 문의해주시기 바랍니다.", "");
                return;
            }

            // Has no WHERE clause, so every row of bizmoashot_lock is marked locked.
            sqlText = "UPDATE bizmoashot_lock SET lock_yn = 1, lock_time = NOW()";
            GVar.Db.ExecuteNonQuery(sqlText);

            // Walks only the grid's visible rows, so rows hidden by a grid filter are not
            // refunded. Rows are picked by their displayed failed and unrefunded texts.
            for (int dvindex = 0; dvindex < dataGrid1.VisibleRowCount; ++dvindex)
            {
                DataRowView drv = dataGrid1.GetRow(dvindex) as DataRowView;

                if (drv != null
                    && drv["sendresult"].ToString() == "전송실패"
                    && drv["refundresult"].ToString() == "미환불")
                {
                    // Example: two matching rows with codes 7 and 9 and usepoint 30 and 20 give
                    // usepoint 50 and codes "7,9".
                    usepoint += GMod.ConvertDbToDouble(drv["usepoint"]);

                    if (codes != string.Empty)
                    {
                        codes += ",";
                    }
                    codes += drv["code"]?.ToString();
                }
            }

            // With nothing to refund, no points move and no message appears, but the lock is still
            // released below.
            if (usepoint > 0)
            {
                // The summed points are credited to the login ID first. The rows are marked
                // refunded only when that call reports success.
                if (PhpBridgeDialog.FillPoint(m_sPtUserID, usepoint, 1))
                {
                    string[] codesArg = codes.Split(',');

                    // 구축자에서 환불 처리
                    for (int i = 0; i < codesArg.Length; ++i)
                    {
                        // Each code is updated on its own, so a failure partway leaves the earlier
                        // rows marked and the later ones not.
                        sqlText = "UPDATE bizmoashot SET refund_yn = 1 WHERE code = " + codesArg[i];
                        GVar.Db.ExecuteNonQuery(sqlText);
                    }

                    // Reloading shows the refunded label on these rows, so they no longer match
                    // the selection on the next refund.
                    RefreshSheet();
                    MsgBox.ShowExclamation(string.Format("총 {0} 포인트가 환불처리되었습니다.", usepoint), "");
                }
            }

            // Releases the lock on every path that reached the lock step, whether or not any
            // refund happened.
            sqlText = "UPDATE bizmoashot_lock SET lock_yn = 0, lock_time = NOW()";
            GVar.Db.ExecuteNonQuery(sqlText);
        }
    }
}
