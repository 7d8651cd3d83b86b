/*
 * A WPF window that builds a per-supplier report of one day's receipts, sales, stock and returns
 * for each product, and sends it as long text messages through PhpBridgeDialog. On load it reads
 * the sending account's ID, password and sender number from the options table into fields and
 * shows the remaining message points. The query button runs a SQL report for the date in
 * dtpToDealAfterDate and binds it to a grid grouped by company name. The send button walks the
 * selected rows in order, packs runs of consecutive rows with the same company into one message,
 * and posts each to that company's phone number. The shared fields tie these steps together: the
 * send path reads rows from m_dtTable and the credentials filled in by getInfo.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using MjWpfControls;
using System.Windows.Input;
using System.IO;
using MjWpfForms;
using MjWpfForms.PhpBridge;
using MjLib;
using J3Main.Modules;

namespace J3Main
{
    public partial class SmsSendWindow_talbenix : Window
    {
        /// <summary>
        /// Result of the last DataQuery; the send handler maps grid row handles to list indexes and
        /// reads this table's rows directly, so it must be the grid's current source.
        /// </summary>
        DataTable m_dtTable;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// The three credential fields are filled by getInfo and passed to every PhpBridgeDialog
        /// call; the password is stored AES-encrypted in the options table and kept here decrypted.
        /// </summary>
        String sUserID;
        String sUserPWD;
        String sUserHPNO;
        /// <summary>
        /// Remaining point balance, written as an out value by both GetSmsPoint and LmsSend and
        /// mirrored into remainSMSPoint, whose text the send handler parses back as an int.
        /// </summary>
        long lCurSmsPoint;

        /// <summary>
        /// Sequential layout so the fields are marshalled in declaration order; it appears here
        /// only as a parameter type of the SHGetFileInfo import.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SHELLEXECUTEINFO
        {
            public int cbSize = 60;
            public int fMask;
            public int hwnd;
            public string lpVerb;
            public string lpFile;
            public string lpParameters;
            public string lpDirectory;
            public int nShow;
            public int hInstApp;
            public int lpIDList;
            public string lpClass;
            public int hkeyClass;
            public int dwHotKey;
            public int hIcon;
            public int hProcess;
        };

        [DllImport("Shell32.dll", EntryPoint = "SHGetFileInfo")]
        private static extern int SHGetFileInfo(string pszPath, uint dwFileAttributes, out SHELLEXECUTEINFO psfi, uint cbFileInfo, SHELLEXECUTEINFO uFlags);

        /// <summary>
        /// Win32 ShellExecute import, used by btnCheckSMS_Click to launch the external viewer
        /// program.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int ShellExecute(int hwnd, String lpOperation, String lpFile, String lpParameters, String lpDirectory, int nShowcmd);

        #region 생성자 SmsSendWindow_talbenix()

        public SmsSendWindow_talbenix()
        {
            InitializeComponent();

            // The form configuration is keyed by the runtime type name, and its ID then keys the
            // grid layout configuration, so the form config must exist before the grid one is
            // fetched.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #endregion

        #region 이벤트 핸들러

        /// <summary>
        /// Static flag shared across instances; btnOption_Click reloads the credentials only when
        /// it is true after the options dialog closes with true, and both that handler and
        /// Window_Loaded reset it to false.
        /// </summary>
        public static bool bSaveSetting = false;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Close is requested if common setup fails, but the method still goes on to load the
            // credentials and points afterwards.
            if (!InitControls())
                Close();

            // getInfo must run before isVaild, since isVaild queries the point balance with the
            // credential fields that getInfo sets.
            getInfo();
            isVaild();

            bSaveSetting = false;
        }

        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
                return false;

            // The grid is grouped by comp_name, which matches the ORDER BY in DataQuery so each
            // company's products appear together and selected rows come back in company runs.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            dataGrid1.GroupBy("comp_name");

            return true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {                      
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Saves the grid's column layout after the common window settings are written.
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // Only unmodified F5 and Escape are captured; marking them Handled keeps child
                    // controls from also acting on the key, and the buttons are clicked so the
                    // same handlers run as for a mouse click.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        e.Handled = true;
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        e.Handled = true;
                        ControlsUtil.PerformClick(btnClose);
                    }
                    break;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        #endregion

        #region SQL Select문 리턴 - GetSqlSelect()
        private void getInfo()
        {
            // Each option value is read separately by its option name; the password value is
            // decrypted with the application-wide key before use.
            string sql = "SELECT optvalue FROM options WHERE optname = '주문개발_SMS전송ID'";
            sUserID = GVar.Db.ExecuteScalar(sql);

            string sql2 = "SELECT optvalue FROM options WHERE optname = '주문개발_SMS전송PW'";
            sUserPWD = Crypto.DecryptAES128(GVar.Db.ExecuteScalar(sql2), GVar.CRYPT_KEY);

            string sql3 = "SELECT optvalue FROM options WHERE optname = '주문개발_SMS전송HPNO'";
            sUserHPNO = GVar.Db.ExecuteScalar(sql3);

            // Asks the remote service for the current point balance; the return value is not
            // checked here, so on failure the display shows whatever lCurSmsPoint holds.
            PhpBridgeDialog.GetSmsPoint(this.Owner, sUserID, sUserPWD, out lCurSmsPoint);
            remainSMSPoint.Text = lCurSmsPoint.ToString();
        }

        private string GetSqlSelect()
        {
            // Convert.ToDateTime throws FormatException if the date text cannot be parsed, so
            // nothing is queried in that case.
            DateTime dealdate1 = Convert.ToDateTime(dtpToDealAfterDate.DateText);

            // Builds the report without WHERE, GROUP BY or ORDER BY, which DataQuery appends, so
            // the text must end right after the last join. Base set t lists each product with the
            // supplier customer linked through product_d and that customer's phone. Left joins add
            // the chosen day's sales totals, purchase totals split into positive buy_qty and
            // negative back_qty, the stock before that day (opening stock, edits, purchases and
            // set components in, sales and set components out, slip_type 11 excluded, all up to
            // the previous day), and that day's in and out quantities. Missing joins become 0, so
            // stock_qty = pre_qty + in_qty - out_qty, e.g. 10 + 5 - 3 = 8.
            string sSql = string.Concat("SELECT t.pcode, t.pcode1, t.comp_name, t.hpno, t.pname, t.pnorm" ///-- 상품마스타기본적인정보
                                              , ", IF(t_buy.buy_qty IS NULL, 0, t_buy.buy_qty) AS buy_qty" ///-- 당일 입고 수량
                                              , ", IF(t_sale.sale_qty IS NULL, 0, t_sale.sale_qty) AS sale_qty" ///-- 당일 출고 수량(판매)
                                              , ", IF(t_sale.sale_amt IS NULL, 0, t_sale.sale_amt) AS sale_amt" ///-- 당일 출고 금액(판매)
                                              , ", (IF(t_preStock.pre_qty IS NULL, 0, t_preStock.pre_qty) + IF(t_stock.in_qty IS NULL, 0, t_stock.in_qty) - IF(t_stock.out_qty IS NULL, 0, t_stock.out_qty)) AS stock_qty"///-- 당일 선택일자 기준 재고
                                              , ", IF(t_buy.back_qty IS NULL, 0, t_buy.back_qty) AS back_qty" ///-- 당일 반품 수량
                                        , " FROM ("
                                        , " SELECT pm.code AS pcode, pm.code1 AS pcode1, c.code AS ccode, c.comp_name, c.hpno, pm.name AS pname, pm.norm AS pnorm" ///--최종사용매입처
                                        , " FROM product_m AS pm"
                                        , " INNER JOIN product_d AS pd ON (pm.code = pd.pcode)"
                                        , " INNER JOIN customers AS c ON (pd.cust_buy_code_d = c.code)"
                                        , " GROUP BY pm.code, c.comp_name, c.hpno, pm.name, pm.norm) AS t"
                                        , " LEFT JOIN("
                                        , " SELECT sd.pcode, SUM(sd.qty) AS sale_qty, SUM(sd.tot_amt) AS sale_amt"
                                        , " FROM sale_m AS sm"
                                        , " INNER JOIN sale_d AS sd ON (sm.midx = sd.midx)"
                                        , " WHERE sm.dealdate = '", dealdate1.ToString("yyyy-MM-dd"), "'" ///일자체크
                                        , " GROUP BY sd.pcode) AS t_sale ON (t.pcode = t_sale.pcode)"
                                        , " LEFT JOIN("
                                        , " SELECT bd.pcode, SUM(IF(bd.qty > 0, bd.qty, 0)) AS buy_qty, SUM(IF(bd.qty < 0, bd.qty, 0)) AS back_qty" ///-- 반품을 음수로 체크했을 때는 이와 같이....
                                        , " FROM buy_m AS bm"
                                        , " INNER JOIN buy_d AS bd ON (bm.midx = bd.midx)"
                                        , " WHERE bm.dealdate = '", dealdate1.ToString("yyyy-MM-dd"), "'" ///일자체크
                                        , " GROUP BY bd.pcode) AS t_buy ON (t.pcode = t_buy.pcode)"
                                        , " LEFT JOIN("
                                        , " SELECT a.pcode, a.scode, ROUND(SUM(a.pre_qty),6) AS pre_qty" ///--전일 재고를 가지고 옴!!.
                                        , " FROM ("
                                        , " SELECT 1 AS iType, s.pcode, s.scode, SUM(s.qty) AS pre_qty"
                                        , " FROM stock_begin AS s"
                                        , " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)"
                                        , " WHERE s.yyyymm = 000000 AND s.ocode = 1"
                                        , " GROUP BY s.pcode UNION ALL"  ///기초 재고 조정
                                        , " SELECT 2 AS iType, s.pcode, s.scode, SUM(s.qty) AS pre_qty"
                                        , " FROM stock_edit AS s"
                                        , " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)"
                                        , " WHERE s.dealdate BETWEEN '0000-01-01' AND '", dealdate1.AddDays(-1).ToString("yyyy-MM-dd"),"' AND s.ocode = 1"
                                        , " GROUP BY s.pcode UNION ALL"  ///입고
                                        , " SELECT 3 AS iType, s.pcode, s.scode, SUM(s.qty) AS pre_qty"
                                        , " FROM buy_m AS m"
                                        , " INNER JOIN buy_d AS s ON (m.midx = s.midx)"
                                        , " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)"
                                        , " WHERE m.dealdate BETWEEN '0000-01-01' AND '", dealdate1.AddDays(-1).ToString("yyyy-MM-dd"),"' AND m.ocode = 1"
                                        , " GROUP BY s.pcode UNION ALL" ///세트입고처리
                                        , " SELECT 8 AS iType, ds.pcode, s.scode, SUM(ds.qty) AS pre_qty"  ///세트 구성품 개별 分 등록함.
                                        , " FROM ((((buy_m AS m"
                                        , " INNER JOIN buy_d AS s ON (m.midx = s.midx))"
                                        , " INNER JOIN buy_d_set AS ds ON (s.midx = ds.midx AND s.seq = ds.seq))"
                                        , " INNER JOIN product_m AS p ON (s.pcode = p.code))"
                                        , " INNER JOIN customers AS c ON (m.ccode = c.code))"
                                        , " WHERE m.dealdate BETWEEN '0000-01-01' AND '", dealdate1.AddDays(-1).ToString("yyyy-MM-dd"),"' AND m.ocode = 1"
                                        , " GROUP BY ds.pcode UNION ALL" ///출고
                                        , " SELECT 5 AS iType, s.pcode, s.scode, SUM(s.qty)*-1 AS pre_qty"
                                        , " FROM sale_m AS m"
                                        , " INNER JOIN sale_d AS s ON (m.midx = s.midx)"
                                        , " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)"
                                        , " WHERE m.dealdate BETWEEN '0000-01-01' AND '", dealdate1.AddDays(-1).ToString("yyyy-MM-dd"),"' AND s.slip_type <> 11 AND m.ocode = 1"
                                        , " GROUP BY s.pcode UNION ALL" ///세트출고처리
                                        , " SELECT 7 AS iType, dset.pcode, s.scode AS scode, SUM(dset.qty)*-1 AS pre_qty" ///세트 구성품 개별 分 등록함.
                                        , " FROM ((sale_m AS m"
                                        , " INNER JOIN sale_d AS s ON (m.midx = s.midx))"
                                        , " INNER JOIN sale_d_set AS dset ON (s.midx = dset.midx AND s.seq = dset.seq))"
                                        , " INNER JOIN product_m AS p ON (p.code = dset.pcode)"
                                        , " WHERE m.dealdate BETWEEN '0000-01-01' AND '", dealdate1.AddDays(-1).ToString("yyyy-MM-dd"),"' AND s.slip_type <> 11 AND m.ocode = 1"
                                        , " GROUP BY dset.pcode) AS a"
                                        , " GROUP BY a.pcode) AS t_preStock ON (t.pcode = t_preStock.pcode)"
                                        , " LEFT JOIN("
                                        , " SELECT b.pcode, b.scode, ROUND(SUM(b.in_qty),6) AS in_qty, ROUND(SUM(b.out_qty),6) AS out_qty"
                                        , " FROM ("
                                        , " SELECT s.pcode, s.scode, SUM(s.qty) AS in_qty, 0.0 AS out_qty"
                                        , " FROM buy_m AS m"
                                        , " INNER JOIN buy_d AS s ON (m.midx = s.midx)"
                                        , " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)"
                                        , " WHERE m.dealdate = '", dealdate1.ToString("yyyy-MM-dd"), "' AND m.ocode = 1" ///일자체크
                                        , " GROUP BY s.pcode UNION ALL" ///세트입고처리
                                        , " SELECT ds.pcode, s.scode, SUM(ds.qty) AS in_qty, 0.0 AS out_qty"  ///세트 구성품 개별 分 등록함.
                                        , " FROM ((((buy_m AS m"
                                        , " INNER JOIN buy_d AS s ON (m.midx = s.midx))"
                                        , " INNER JOIN buy_d_set AS ds ON (s.midx = ds.midx AND s.seq = ds.seq))"
                                        , " INNER JOIN product_m AS p ON (s.pcode = p.code))"
                                        , " INNER JOIN customers AS c ON (m.ccode = c.code))"
                                        , " WHERE m.dealdate = '", dealdate1.ToString("yyyy-MM-dd"), "' AND m.ocode = 1" ///일자체크
                                        , " GROUP BY ds.pcode UNION ALL"
                                        , " SELECT s.pcode, s.scode, SUM(s.qty) AS in_qty, 0.0 AS out_qty"
                                        , " FROM stock_edit AS s"
                                        , " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)"
                                        , " WHERE s.dealdate = '", dealdate1.ToString("yyyy-MM-dd"), "' AND s.qty > 0 AND s.ocode = 1" ///일자체크
                                        , " GROUP BY s.pcode UNION ALL"
                                        , " SELECT s.pcode, s.scode, 0 AS in_qty, SUM(s.qty) AS out_qty"
                                        , " FROM sale_m AS m"
                                        , " INNER JOIN sale_d AS s ON (m.midx = s.midx)"
                                        , " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)"
                                        , " WHERE m.dealdate = '", dealdate1.ToString("yyyy-MM-dd"), "' AND m.ocode = 1 AND s.slip_type <> 11" ///일자체크
                                        , " GROUP BY s.pcode UNION ALL"
                                        , " SELECT s.pcode, s.scode, 0.0 AS in_qty, SUM(s.qty)*-1 AS out_qty"
                                        , " FROM stock_edit AS s"
                                        , " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)"
                                        , " WHERE s.dealdate = '", dealdate1.ToString("yyyy-MM-dd"), "' AND s.qty < 0 AND s.ocode = 1" ///일자체크
                                        , " GROUP BY s.pcode UNION ALL"
                                        , " SELECT t.pcode, d.scode AS scode, 0 AS in_qty, SUM(t.qty) AS out_qty"  ///최종 매장의 창고에서 출고 처리한다.      
                                        , " FROM (((sale_m AS m"
                                        , " INNER JOIN sale_d AS d ON (m.midx = d.midx))"
                                        , " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq))"
                                        , " INNER JOIN product_m AS p ON (d.pcode = p.code))"
                                        , " WHERE m.dealdate = '", dealdate1.ToString("yyyy-MM-dd"), "' AND m.ocode = 1 AND d.slip_type <> 11"
                                        , " GROUP BY t.pcode) AS b"
                                        , " GROUP BY b.pcode) AS t_stock ON (t.pcode = t_stock.pcode)"

                                        ).ToString();

            return sSql;
        }
        #endregion

        #region 조회 버튼

        /// <summary>
        /// Runs the report for the chosen date, binds it to the grid and updates the row counters.
        /// </summary>
        private void DataQuery()
        {
            string sSql = GetSqlSelect();

            string SQL_WHERE;
            // When checked, only products with a nonzero receipt or sale quantity on that day are
            // kept.
            if (chkNullSaleCustomers.IsChecked == true)
            {
                SQL_WHERE = " WHERE buy_qty <> 0 OR sale_qty <> 0";
                sSql = sSql + SQL_WHERE;
            }

            sSql = sSql + " GROUP BY t.pcode, t.comp_name, t.hpno, t.pname, t.pnorm";
            sSql = sSql + " ORDER BY t.comp_name, t.pname";

            // The previous table is disposed before the new query; if the new query returns null
            // the method stops without rebinding.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);
            if (m_dtTable == null)
                return;

            txtDataCntAll.Text = m_dtTable.Rows.Count.ToString();

            // The amount column is formatted with the configured decimal places only when there
            // are rows.
            if (m_dtTable.Rows.Count > 0)
                dataGrid1.SetColumnTypeNumber("sale_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            dataGrid1.ItemsSource = m_dtTable;
            // The selected-row counter is reset to zero; dataGrid1_SelectionChanged updates it as
            // the user selects.
            txtDataCntActive.Text = "0";
            // Groups are expanded so every product row is visible and selectable for sending.
            dataGrid1.ExpandAllGroups();

            if (m_dtTable.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
        }

        #region 옵션 버튼
        /// <summary>
        /// Opens the options dialog owned by this window's owner; credentials and points are
        /// reloaded only if the dialog returns true and bSaveSetting was set meanwhile.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            SmsSendOptionWindow_talbenix smsOpt = new SmsSendOptionWindow_talbenix(m_cfgForm);
            smsOpt.Owner = this.Owner;
            if (smsOpt.ShowDialog() != true)
                return;

            if (bSaveSetting)
            {
                getInfo();
            }
            bSaveSetting = false;
        }
        #endregion

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DataQuery();
        }

        /// <summary>
        /// Re-reads the three option values raw and returns false if any equals string.Empty or the
        /// point query fails; otherwise it refreshes the point display. The balance query uses the
        /// fields from getInfo, not the values read here.
        /// </summary>
        private bool isVaild()
        {
            string sql = "SELECT optvalue FROM options WHERE optname = '주문개발_SMS전송ID'";
            string sql2 = "SELECT optvalue FROM options WHERE optname = '주문개발_SMS전송PW'";
            string sql3 = "SELECT optvalue FROM options WHERE optname = '주문개발_SMS전송HPNO'";

            string sVal = GVar.Db.ExecuteScalar(sql);
            string sVal2 = GVar.Db.ExecuteScalar(sql2);
            string sVal3 = GVar.Db.ExecuteScalar(sql3);

            if (sVal == string.Empty)
                return false;
            if (sVal2 == string.Empty)
                return false;
            if (sVal3 == string.Empty)
                return false;
            
            if (PhpBridgeDialog.GetSmsPoint(this.Owner, sUserID, sUserPWD, out lCurSmsPoint) == false)
                return false;

            remainSMSPoint.Text = lCurSmsPoint.ToString();
            return true;
        }

        /// <summary>
        /// Clearing the source empties the grid and its selection, so sending is blocked until the
        /// report is run again; m_dtTable itself is kept.
        /// </summary>
        private void rbtn_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.ItemsSource = null;
        }

        private void dataGrid1_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            txtDataCntActive.Text = dataGrid1.SelectedItems.Count.ToString();
        }

        /// <summary>
        /// Sends one message per run of consecutive selected rows that share a company name, to
        /// that company's phone number.
        /// </summary>
        private void btnSMS_Click(object sender, RoutedEventArgs e)
        {
            int iCustomers = 0;
            // isVaild runs before getInfo here, so its balance check uses the credentials loaded
            // earlier; getInfo then refreshes both.
            isVaild();
            getInfo();

            // Sending stops when the parsed balance is zero or less, or when no rows are selected.
            if (int.Parse(remainSMSPoint.Text) <= 0)
            {
                MessageBox.Show("포인트가 부족합니다.\n현재 포인트 : " + remainSMSPoint.Text);
                return;
            }

            if (dataGrid1.SelectedItems.Count <= 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
                return;
            }

            string SMSstrMsg = "";
            string sCompName = "";
            string strCompName = "";
            string sHungphoneNO = "";
            int SMSCount = 0;
            bool chk = true;
            int idxA;

            // Handles are used in the order the grid returns them; negative handles are skipped
            // throughout.
            int[] _selectItems = dataGrid1.GetSelectedRowHandles();
            
            // Counts how many times the company name changes between consecutive valid selected
            // rows. For rows A, A, B, A the count is 3, since the same company in a separate run
            // gets a separate message.
            for (int i1 = 0; i1 < _selectItems.Length; i1++)
            {
                int tindex = _selectItems[i1];

                if (tindex >= 0)
                {
                    idxA = dataGrid1.GetListIndexByRowHandle(tindex);
                    strCompName = m_dtTable.Rows[idxA]["comp_name"].ToString();

                    if (sCompName != strCompName)
                        iCustomers = iCustomers + 1;

                    sCompName = strCompName;
                }
            }

            // Requires at least three points per counted company run; with 3 runs the balance must
            // be at least 9.
            if (int.Parse(remainSMSPoint.Text) < iCustomers * 3)
            {
                MessageBox.Show("문자를 보낼 수 있는 포인트가 부족합니다. 포인트를 충전해주시기 바랍니다.");
                return;
            }

            for (int i = 0; i < _selectItems.Length; i++)
            {
                int index = _selectItems[i];

                if (index >= 0)
                {
                    int rowIndex = dataGrid1.GetListIndexByRowHandle(index);

                    strCompName = m_dtTable.Rows[rowIndex]["comp_name"].ToString();
                    // Dashes are removed from the phone number before it is passed as the
                    // recipient.
                    sHungphoneNO = m_dtTable.Rows[rowIndex]["hpno"].ToString().Replace("-", "");

                    System.Text.StringBuilder _strBuf = new System.Text.StringBuilder();

                    // Each message starts with the report date text and the company name, one per
                    // line.
                    _strBuf.AppendFormat("{0}\n", dtpToDealAfterDate.DateText);
                    _strBuf.AppendFormat("{0}\n", strCompName);

                    // Appends one line per selected row and moves i ahead while the next selected
                    // row has the same company. Trace for A, A, B: at i=0 the row is appended, i
                    // becomes 1 and the next name is A, so the loop repeats; row 1 is appended, i
                    // becomes 2 and the next name is B, so the loop ends.
                    do
                    {
                        index = _selectItems[i];

                        if (index >= 0)
                        {
                            rowIndex = dataGrid1.GetListIndexByRowHandle(index);
                            _strBuf.AppendFormat("{0}, ", m_dtTable.Rows[rowIndex]["pname"].ToString());
                            _strBuf.AppendFormat("입고:{0}, ", m_dtTable.Rows[rowIndex]["buy_qty"].ToString());
                            _strBuf.AppendFormat("판매:{0}, ", m_dtTable.Rows[rowIndex]["sale_qty"].ToString());
                            _strBuf.AppendFormat("재고:{0}, ", m_dtTable.Rows[rowIndex]["stock_qty"].ToString());
                            // The amount is cast to double and formatted with grouping and no
                            // decimals, so 1234567.8 becomes 1,234,568.
                            _strBuf.AppendFormat("금액:{0}, ", ((double)m_dtTable.Rows[rowIndex]["sale_amt"]).ToString("#,##0"));
                            _strBuf.AppendFormat("반품:{0}\n", m_dtTable.Rows[rowIndex]["back_qty"].ToString());

                            // On the last selected handle the loop stops without looking ahead.
                            if (i + 1 >= _selectItems.Length)
                                break;

                            int index1 = _selectItems[i++ + 1];
                            // A negative next handle ends the run; i already points at it, so the
                            // for loop's increment moves past it.
                            if (index1 < 0)
                            {
                                sCompName = "";
                                break;
                            }
                            sCompName = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(index1)]["comp_name"].ToString();
                        }
                        else
                            i++;
                    }
                    while (sCompName == strCompName);

                    // When the run ended on a different company, i was advanced onto that
                    // company's first row, so it is stepped back and the for loop's increment
                    // lands on it again; with A, A, B, i goes from 2 back to 1, then to 2.
                    if (sCompName != "" && sCompName != strCompName)
                        i--;

                    // 사장님 요청 사항
                    _strBuf.AppendLine("\n가나다상점");

                    // A fixed closing line is added before the buffer is taken as the message
                    // text.
                    SMSstrMsg = _strBuf.ToString();

                    // Sends the message; on success the out value holds the new balance shown in
                    // remainSMSPoint. On failure the number already sent is reported and the loop
                    // stops, so the later runs are not sent.
                    if (PhpBridgeDialog.LmsSend(this.Owner, sUserID, sUserPWD, "", SMSstrMsg, sUserHPNO, sHungphoneNO, AppKinds.CS.ToString(), out lCurSmsPoint, true) == false)
                    {
                        MessageBox.Show("메시지 전송에 실패하였습니다.\n전송건수 : " + SMSCount.ToString() + "건");
                        chk = false;
                        break;
                    }

                    SMSCount = SMSCount + 1;
                    remainSMSPoint.Text = lCurSmsPoint.ToString();
                }
            }

            // The completion message appears only when every run was sent without failure.
            if (chk == true)
            {
                MessageBox.Show("선택하신 메시지가 모두 전송되었습니다.\n전송건수 : " + SMSCount.ToString() + "건");
            }
        }

        private void btnCheckSMS_Click(object sender, RoutedEventArgs e)
        {
            // The viewer program is looked up next to the running executable; if it is missing, an
            // information box is shown instead.
            string prgSMSVIEW = System.Windows.Forms.Application.StartupPath + "\\mjsms2.exe";

            if (File.Exists(prgSMSVIEW) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str03668, Properties.Resources.Str03709);
                return;
            }

            // Launched with the "Open" verb and the startup folder as working directory; 1 is the
            // standard show-normal window flag.
            ShellExecute(0, "Open", prgSMSVIEW, "", System.Windows.Forms.Application.StartupPath, 1);            
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
