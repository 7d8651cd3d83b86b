/*
 * Shows the movement history of medical-device UDI records in three tabbed grids, using raw SQL
 * over sales UDI records, UDI stock receipts and stock moves. The constructor loads per-user form
 * settings, and from the form's ID it also loads the grid and find-setup settings. Window_Loaded
 * applies these settings, fills the office and storehouse combo boxes and restores the date type,
 * and ContentRendered then fires the query button once. btnQuery_Click clears the grid and calls
 * RefreshSheet, which turns the filter controls into two WHERE clauses and passes them to the
 * Refresh_Sheet method for the selected tab. All three tabs share one DataTable field, which is
 * replaced on every query, and the third tab computes a stock difference when the user types a
 * counted quantity.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;
using MjLib;
using System.Net.Mail;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// RenlevikManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RenlevikManageUC : MdiChildCommon
    {
        private UdiStockTable m_dbObject;
        /// <summary>
        /// Result of the latest query for whichever tab was refreshed; each Refresh_Sheet method
        /// disposes the previous table and binds the new one to its own grid.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-user settings for this form; its GetID value also names the grid config and the
        /// find-setup config.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// One grid config shared by all three grids through SetMjStyle in InitSpread.
        /// </summary>
        private IConfigManager m_cfgGrid;
        private MjDataGrid m_datagrid;
        private FindSetupWindow m_FindSetupWindow = null;


        // 의료기기 UDI 관련
        public ModRenlevik m_modmdeq;


        #region 시작/종료 이벤트 처리

        public RenlevikManageUC()
        {
            this.InitializeComponent();

            m_dbObject = new UdiStockTable();
            // The form config must be loaded first, because its ID is the key for the grid config
            // and for the find-setup config built from ID plus "_FindSetup".
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            // 의료기기 UDI 관련
            m_modmdeq = ModRenlevik.Instance;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If LoadedCommon or InitControls reports failure, the tab closes at once and returns,
            // so nothing later in loading runs.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        // 콤보박스 컨트롤 채우기, 컨트롤에 이벤트 핸들러 추가시 초기화 완료 후 즉, 여기 이후에 추가하도록 한다.
        private Boolean InitControls()
        {
            List<KeyValuePair<int, String>> listSuplyflagType = new List<KeyValuePair<int, string>>();
            listSuplyflagType.Add(new KeyValuePair<int, string>(1, "출고"));
            listSuplyflagType.Add(new KeyValuePair<int, string>(2, "반품"));
            listSuplyflagType.Add(new KeyValuePair<int, string>(3, "폐기"));
            listSuplyflagType.Add(new KeyValuePair<int, string>(4, "임대"));
            listSuplyflagType.Add(new KeyValuePair<int, string>(5, "회수"));

            List<KeyValuePair<int, String>> listSuplyType = new List<KeyValuePair<int, string>>();
            listSuplyType.Add(new KeyValuePair<int, string>(1, "제조수입판매"));
            listSuplyType.Add(new KeyValuePair<int, string>(2, "의료기관"));
            listSuplyType.Add(new KeyValuePair<int, string>(3, "약국개설자또는의약품도매상"));
            listSuplyType.Add(new KeyValuePair<int, string>(4, "견본품,기부용,군납용"));

            List<KeyValuePair<int, String>> listDiffType = new List<KeyValuePair<int, string>>();
            listDiffType.Add(new KeyValuePair<int, string>(0, "같음"));
            listDiffType.Add(new KeyValuePair<int, string>(1, "다름"));

            // This runs before the automatic first query in Window_ContentRendered, so the initial
            // search uses the range that ToDay sets on the picker.
            dtpDate.ToDay();
            // 초기화

            InitSpread();
            InitFormConfig();

            // Both branches put an ALL item at the top and preselect the login user's office; the
            // AddonOfficesDirector flag only changes the second argument to GetFillComboBoxData.
            // Because of the top item, RefreshSheet treats SelectedIndex 0 as no office filter.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            // The storehouse list is built once from the login user's office code, not from the
            // office chosen in cmbOffice, and it also starts with an ALL item at index 0.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            // 마지막에 선택했던 조회 날짜 타입 UI 에 적용
            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("날짜검색Type_의료기기전체내역", "0"));
            return true;
        }


        private void InitFormConfig()
        {

        }

        private void InitSpread()
        {
            // Quantity columns take their decimal places from OptQtyDecNum and unit price and
            // amount columns from OptPriceDecNum; dataGrid2 formats only suplyqty.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypeNumber("suplyqty", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid1.SetColumnTypeNumber("suplyuntpc", GVar.ConfigDB.OptPriceDecNum, false);
            dataGrid1.SetColumnTypeNumber("suplyamt", GVar.ConfigDB.OptPriceDecNum, false);

            dataGrid2.SetMjStyle(m_cfgGrid, this);
            dataGrid2.SetColumnTypeNumber("suplyqty", GVar.ConfigDB.OptQtyDecNum, false);

            dataGrid3.SetMjStyle(m_cfgGrid, this);
            dataGrid3.SetColumnTypeNumber("suplyqty", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid3.SetColumnTypeNumber("suplyuntpc", GVar.ConfigDB.OptPriceDecNum, false);
            dataGrid3.SetColumnTypeNumber("suplyamt", GVar.ConfigDB.OptPriceDecNum, false);
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            // Only dataGrid1's layout is written back on close; ClosingCommon handles the form
            // settings.
            dataGrid1.MjSaveLayout();
        }
        #endregion

        #region Events

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
            }
        }





        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Raises a click so the grid loads with the default filters as soon as the content
            // first appears, after Window_Loaded has filled the combo boxes and the date picker.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
        }


        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {


        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {

            if (m_dtTable != null) { m_dtTable = null; }
            dataGrid1.ItemsSource = null;    // 리프레시시 컬럼형식이 변경될수 있으므로 '' null 한뒤 다시 설정.
            // Clears the selection so no row from the old result stays selected after the grid is
            // rebound.
            dataGrid1.SelectedItems.Clear();

            // The query runs synchronously on the UI thread, so the wait cursor covers the whole
            // RefreshSheet call.
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        // RefreshSheet 에서 사용하는 SELECT 쿼리문
        private string GetSqlSelect()
        {
            // Returns only the SELECT list plus FROM and JOINs over sale_d_udi; a caller must
            // append any WHERE, GROUP BY or ORDER BY. The config value must be exactly the string
            // "True" to choose the summed column list.
            string sSql = string.Empty;

            // 표준코드별집계
            if (m_cfgForm.GetValue("의료기기공급내역보고_표준코드별집계", "False").Equals("True"))
            {
                // In the summed branch, quantity and amount are SUMs and the Korean label columns
                // are left out.
                sSql = "SELECT a.udi, a.suplycontstdmt, SUM(a.suplyqty) AS suplyqty, a.suplyuntpc AS suplyuntpc, SUM(a.suplyamt) AS suplyamt, c.name AS pname, a.midx, a.seq, cus.bcnccode";
                // isdiffdvyfg becomes the text 'true' only for '1'; '0', NULL and every other
                // value give 'false'.
                sSql += ", a.dvyfgplacebcnccode AS dvyfgplacebcnccode, a.suplyqty AS qty, a.indvdlzsuplyqty AS indvdlzSuplyQty, a.suplyuntpc AS price, a.suplyamt AS tot_amt, CASE WHEN a.isdiffdvyfg = '1' THEN 'true' WHEN a.isdiffdvyfg = '0' THEN 'false' ELSE 'false' END AS isdiffdvyfg, a.suplytypecode, a.suplyflagcode";
                sSql += ", c.meddevItemSeq, c.seq AS mdeqseq, c.udiDiSeq, a.suplycontseq";
                sSql += ", b.scode, b.ocode, b.pcode";
                sSql += ", a.udi_seq";
            }
            // 거래별내역
            else
            {
                // The per-transaction list turns numeric codes into Korean labels with CASE; a
                // code outside the listed values yields a NULL label.
                sSql = "SELECT a.udi, a.suplycontstdmt, CASE a.suplyflagcode WHEN 1 THEN '출고' WHEN 2 THEN '반품' WHEN 3 THEN '폐기' WHEN 4 THEN '임대' WHEN 5 THEN '회수' END AS suplyflagcode_kor, CASE a.suplytypecode WHEN 1 THEN '제조수입판매' WHEN 2 THEN '의료기관' WHEN 3 THEN '약국개설자또는의약품도매상' WHEN 4 THEN '견본품, 기부용, 군납용' END AS suplytypecode_kor, CASE a.isdiffdvyfg WHEN 0 THEN '같음' WHEN 1 THEN '다름' END AS isdiffdvyfg_kor, a.suplydate, a.suplyqty, a.suplyuntpc, a.suplyamt, a.remark, CASE transfer_yn WHEN 0 THEN '미전송' WHEN 1 THEN '전송' WHEN 2 THEN '보고완료' END AS transfer_yn, c.name AS pname, a.midx, a.seq, cus.bcnccode";
                sSql += ", a.dvyfgplacebcnccode AS dvyfgplacebcnccode, a.suplyqty AS qty, a.indvdlzsuplyqty AS indvdlzSuplyQty, a.suplyuntpc AS price, a.suplyamt AS tot_amt, CASE WHEN a.isdiffdvyfg = '1' THEN 'true' WHEN a.isdiffdvyfg = '0' THEN 'false' ELSE 'false' END AS isdiffdvyfg, a.suplytypecode, a.suplyflagcode";
                sSql += ", c.meddevItemSeq, c.seq AS mdeqseq, c.udiDiSeq, a.suplycontseq";
                sSql += ", b.scode, b.ocode, b.pcode";
                sSql += ", a.udi_seq";
            }
            // The LEFT JOIN keeps UDI rows that have no udi_stock record, but the INNER JOINs drop
            // any row that lacks a product, sale detail, sale master or customer.
            sSql += " FROM sale_d_udi AS a";
            sSql += " LEFT JOIN udi_stock AS b ON a.udi_midx = b.midx";
            sSql += " INNER JOIN product_m AS c ON a.pcode = c.code";
            sSql += " INNER JOIN sale_d AS sd ON a.midx = sd.midx AND a.seq = sd.seq";
            sSql += " INNER JOIN sale_m AS sm ON a.midx = sm.midx";
            sSql += " INNER JOIN customers AS cus ON sm.ccode = cus.code";

            return sSql;
        }

        private void cmbInOutType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbTransfer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {

        }


        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {

        }

        private void tableView1_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {

        }

        private void tableView1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
        }

        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {

        }
        #endregion


        #region 그리드 데이타를 가져오는 부분

        private static string EscapeSqlText(string value)
        {
            // Doubles backslashes and single quotes for use inside a single-quoted SQL literal, so
            // a\b'c becomes a\\b''c; null is returned unchanged.
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void RefreshSheet()
        {
            // sWHR1 filters sale_d_udi rows through the aliases sdu, m, d and c, and sWHR2 filters
            // UDI stock rows through us and c. Each condition is appended with a leading " AND" so
            // the prefix can be cut once below.
            String sWHR1 = String.Empty;
            String sWHR2 = String.Empty;
            if (cmbDateType.SelectedIndex == 0)  // 일자
            {
                // The picker texts are strings, so the yyyyMMdd format item has no effect: the
                // sales date is compared with the text after dashes are removed, while dealdate is
                // compared with the text as typed.
                sWHR1 += String.Format(" AND sdu.suplydate BETWEEN '{0:yyyyMMdd}' AND '{1:yyyyMMdd}'", dtpDate.Text1.Replace("-", ""), dtpDate.Text2.Replace("-", ""));
                sWHR2 += String.Format(" AND us.dealdate BETWEEN '{0:yyyyMMdd}' AND '{1:yyyyMMdd}'", dtpDate.Text1, dtpDate.Text2);
            }
            else     // 등록일
            {
                // The registration range runs from the start of the first day to the last second
                // of the last day; an end day D becomes D 23:59:59 through
                // AddDays(1).AddSeconds(-1). Convert.ToDateTime throws if the picker text is not a
                // date.
                sWHR1 += String.Format(" AND sdu.data_created BETWEEN '{0:yyyyMMdd}' AND '{1:yyyyMMdd HH:mm:ss}'", Convert.ToDateTime(dtpDate.Text1), Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));
                sWHR2 += String.Format(" AND us.data_created BETWEEN '{0:yyyyMMdd}' AND '{1:yyyyMMdd HH:mm:ss}'", Convert.ToDateTime(dtpDate.Text1), Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));
            }

            // Index 0 is the ALL item, so only a real office adds a condition; the selected value
            // is inserted without quotes.
            if (cmbOffice.SelectedIndex > 0)
            {
                sWHR1 += " AND m.ocode = " + cmbOffice.SelectedValue;
                sWHR2 += " AND us.ocode = " + cmbOffice.SelectedValue;
            }

            // A multi-select result takes priority over the single code. It is appended directly
            // after "c.code", so it must already contain the comparison operator and its operands.
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
                {
                    // Parsing to int means only a numeric code reaches the SQL text; a non-numeric
                    // code makes int.Parse throw.
                    int customerCode = int.Parse(fbCustomers.Code);
                    sWHR1 += string.Format(" AND c.code = {0}", customerCode);
                    sWHR2 += string.Format(" AND c.code = {0}", customerCode);
                }
            }
            else
            {
                sWHR1 += string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
                sWHR2 += string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
            }

            if (cmbStoreHouses.SelectedIndex > 0)
            {
                // Sales rows are filtered on the sale detail's storehouse, and stock rows on the
                // UDI stock record's own storehouse.
                sWHR1 += " AND d.scode = " + cmbStoreHouses.SelectedValue;
                sWHR2 += " AND us.scode = " + cmbStoreHouses.SelectedValue;
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A positive product code takes priority over the typed name, and int.Parse throws
                // if Code is not numeric. Without a code, the escaped text is matched with LIKE
                // and no wildcards are added, so it must match the whole name unless the user
                // types % or _.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sWHR1 += " AND d.pcode = " + fbProduct.Code;
                    sWHR2 += " AND us.pcode = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    sWHR1 += " AND d.pname LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                    sWHR2 += " AND us.pname LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }
            }
            else
            {
                // As with customers, the multi-select fragment is appended after pcode and must
                // carry its own operator.
                sWHR1 += string.Format(" AND d.pcode  {0}", fbProduct.ResultMutiCode);
                sWHR2 += string.Format(" AND us.pcode  {0}", fbProduct.ResultMutiCode);
            }

            if (sWHR1 != string.Empty)
            {
                // Substring(4) removes the first " AND" but keeps the space after it, so " AND x =
                // 1 AND y = 2" becomes " WHERE x = 1 AND y = 2".
                sWHR1 = " WHERE" + sWHR1.Substring(4);
            }

            if (sWHR2 != string.Empty)
            {
                sWHR2 = " WHERE" + sWHR2.Substring(4);
            }

            // Only the grid on the selected tab is cleared and refreshed. Tab 2 gets only the
            // sales filter because its query filters sale_d_udi alone, and any other index does
            // nothing.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    if (dataGrid1.ItemsSource != null)
                    {
                        dataGrid1.ItemsSource = null;
                    }

                    Refresh_Sheet1(sWHR1, sWHR2);
                    break;
                case 1:
                    if (dataGrid2.ItemsSource != null)
                    {
                        dataGrid2.ItemsSource = null;
                    }

                    Refresh_Sheet2(sWHR1, sWHR2);
                    break;
                case 2:
                    if (dataGrid3.ItemsSource != null)
                    {
                        dataGrid3.ItemsSource = null;
                    }

                    Refresh_Sheet3(sWHR1);
                    break;
                default:
                    break;
            }
        }

        private void Refresh_Sheet1(string _sWHR1, string _sWHR2)
        {
            // Builds one UDI movement history from three parts joined by UNION ALL: sales UDI
            // records, UDI stock receipts and stock moves. The parts must keep the same column
            // count and order, so missing values are padded with '' placeholders. type '1' marks
            // outgoing rows and '0' incoming rows, and dataGrid_CustomUnboundColumnData turns
            // these into labels.
            string sSql = "SELECT '1' AS type, '매출' AS part_2, sdu.udi, sdu.suplycontstdmt, CASE sdu.suplyflagcode WHEN 1 THEN '출고' WHEN 2 THEN '반품' WHEN 3 THEN '폐기' WHEN 4 THEN '임대' WHEN 5 THEN '회수' END AS suplyflagcode_kor, CASE sdu.suplytypecode WHEN 1 THEN '제조수입판매' WHEN 2 THEN '의료기관' WHEN 3 THEN '약국개설자또는의약품도매상' WHEN 4 THEN '견본품, 기부용, 군납용' END AS suplytypecode_kor, CASE sdu.isdiffdvyfg WHEN 0 THEN '같음' WHEN 1 THEN '다름' END AS isdiffdvyfg_kor, sdu.suplydate, sdu.suplyqty, sdu.suplyuntpc, sdu.suplyamt, sdu.remark, CASE sdu.transfer_yn WHEN 0 THEN '미전송' WHEN 1 THEN '전송' WHEN 2 THEN '보고완료' END AS transfer_yn, pm.name AS pname, pm.norm AS pnorm, pm.code AS pcode, sdu.midx, sdu.seq, c.bcnccode, sdu.dvyfgplacebcnccode AS dvyfgplacebcnccode, sdu.suplyqty AS qty, sdu.indvdlzsuplyqty AS indvdlzSuplyQty, sdu.suplyuntpc AS price, sdu.suplyamt AS tot_amt, CASE WHEN sdu.isdiffdvyfg = '1' THEN 'true' WHEN sdu.isdiffdvyfg = '0' THEN 'false' ELSE 'false' END AS isdiffdvyfg, sdu.suplytypecode, sdu.suplyflagcode, pm.meddevItemSeq, pm.seq AS mdeqseq, pm.udiDiSeq, sdu.suplycontseq, sdu.udi_seq, c.comp_name, c.code AS ccode, s.name AS sname";
            sSql += " FROM sale_d_udi AS sdu";
            sSql += " INNER JOIN product_m AS pm ON sdu.pcode = pm.code";
            sSql += " LEFT JOIN sale_d AS d ON sdu.midx = d.midx AND sdu.seq = d.seq";
            sSql += " LEFT JOIN sale_m AS m ON sdu.midx = m.midx";
            sSql += " LEFT JOIN customers AS c ON m.ccode = c.code";
            sSql += " LEFT JOIN storehouses AS s ON d.scode = s.code";
            sSql += " " + _sWHR1;
            sSql += " UNION ALL";
            // Stock receipts are labelled by in_type and linked to the purchase detail and master
            // to find the supplier. Dashes are stripped from dealdate so it sorts together with
            // the yyyyMMdd sales dates.
            sSql += " SELECT '0' AS type, CASE us.in_type WHEN 0 THEN '기초재고' WHEN 1 THEN '매입' WHEN 2 THEN '재고이동' WHEN 3 THEN '재고조정' END part_2, us.udi, '' AS suplycontstdmt, '' AS suplyflagcode_kor, '' AS suplytypecode_kor, '' AS isdiffdvyfg_kor, REPLACE(us.dealdate, '-', '') AS suplydate, us.f_qty AS suplyqty, '' AS suplyuntpc, '' AS suplyamt, '' AS remark, '' AS transfer_yn, pm.name AS pname, pm.norm AS pnorm, pm.code AS pcode, d.midx, d.seq, c.bcnccode, '' AS dvyfgplacebcnccode, '' AS qty ,'' AS indvdlzSuplyQty, '' AS price, '' AS tot_amt, '' AS isdiffdvyfg, '' AS suplytypecode, '' AS suplyflagcode, pm.meddevItemSeq, pm.seq AS mdeqseq, pm.udidiseq AS udiDiSeq, '' AS suplycontseq, '' AS udi_seq, c.comp_name, c.code AS ccode, s.name AS sname";
            sSql += " FROM udi_stock AS us";
            sSql += " INNER JOIN product_m AS pm ON us.pcode = pm.code";
            sSql += " LEFT JOIN buy_d AS d ON (us.link_key_mast = d.midx AND us.link_key_det = d.seq)";
            sSql += " LEFT JOIN buy_m AS m ON (us.link_key_mast = m.midx)";
            sSql += " LEFT JOIN customers AS c ON m.ccode = c.code";
            sSql += " LEFT JOIN storehouses AS s ON us.scode = s.code";
            sSql += " " + _sWHR2;
            sSql += " UNION ALL";
            // Stock-move rows take their date and quantity from stock_move and their storehouse
            // from the move's source storehouse scode_o.
            sSql += " SELECT '1' AS type, '재고이동' AS part_2, us.udi, '' AS suplycontstdmt, '' AS suplyflagcode_kor, '' AS suplytypecode_kor, '' AS isdiffdvyfg_kor, REPLACE(d.dealdate, '-', '') AS suplydate, d.qty AS suplyqty, '' AS suplyuntpc, '' AS suplyamt, '' AS remark, '' AS transfer_yn, pm.name AS pname, pm.norm AS pnorm, pm.code AS pcode, '' AS midx, '' AS seq, '' AS bcnccode, '' AS dvyfgplacebcnccode, '' AS qty ,'' AS indvdlzSuplyQty, '' AS price, '' AS tot_amt, '' AS isdiffdvyfg, '' AS suplytypecode, '' AS suplyflagcode, pm.meddevItemSeq, pm.seq AS mdeqseq, pm.udidiseq AS udiDiSeq, '' AS suplycontseq, '' AS udi_seq, '' AS comp_name, '' AS ccode, s.name AS sname";
            sSql += " FROM stock_move_udi AS smu";
            sSql += " INNER JOIN product_m AS pm ON smu.pcode = pm.code";
            sSql += " LEFT JOIN udi_stock AS us ON (smu.midx = us.link_key_mast)";
            sSql += " LEFT JOIN stock_move AS d ON (smu.midx = d.nidx)";
            sSql += " LEFT JOIN storehouses AS s ON d.scode_o = s.code";
            // Stock moves have no customer, so customers is joined ON 1 = 0. The c columns are
            // then always NULL while the alias still exists for sWHR2, so any customer filter
            // removes every stock-move row.
            sSql += " LEFT JOIN customers AS c ON 1 = 0";
            // This is the same sWHR2 used for udi_stock, so its us conditions test the udi_stock
            // row found through the move's midx.
            sSql += " " + _sWHR2;
            // Within the same date, product and customer, receipts (type '0') sort before outgoing
            // rows (type '1').
            sSql += " ORDER BY suplydate, pcode, ccode, type";

            // Disposes the table from the previous query, whichever grid it was bound to, before
            // the new result replaces it.
            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(sSql, true);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;
            // An empty result is still bound as an empty table; the floating message tells the
            // user that nothing matched.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        private void Refresh_Sheet2(string _sWHR1, string _sWHR2)
        {
            // Gives totals per product: sales UDI rows are summed per product, UDI and sale
            // storehouse, stock receipts are summed per product and storehouse, and UNION ALL
            // stacks the two sets.
            string sSql = "SELECT '1' AS type, sdu.udi, SUM(sdu.suplyqty) AS suplyqty, SUM(sdu.suplyuntpc) AS suplyuntpc, SUM(sdu.suplyamt) AS suplyamt, pm.name AS pname, pm.norm AS pnorm, pm.code AS pcode, pm.meddevItemSeq, pm.seq AS mdeqseq, pm.udiDiSeq, s.name AS sname, s.code AS scode";
            sSql += " FROM sale_d_udi AS sdu";
            sSql += " INNER JOIN product_m AS pm ON sdu.pcode = pm.code";
            sSql += " LEFT JOIN sale_d AS d ON sdu.midx = d.midx AND sdu.seq = d.seq";
            sSql += " LEFT JOIN sale_m AS m ON sdu.midx = m.midx";
            sSql += " LEFT JOIN customers AS c ON m.ccode = c.code";
            sSql += " LEFT JOIN storehouses AS s ON d.scode = s.code";
            sSql += " " + _sWHR1;
            sSql += " GROUP BY pcode, udi, d.scode";
            sSql += " UNION ALL";
            // Stock rows carry 0 for unit price and amount so their columns line up with the
            // summed sales columns.
            sSql += " SELECT '0' AS type, us.udi, SUM(us.f_qty) AS suplyqty, 0 AS suplyuntpc, 0 AS suplyamt, pm.name AS pname, pm.norm AS pnorm, pm.code AS pcode, pm.meddevItemSeq, pm.seq AS mdeqseq, pm.udidiseq AS udiDiSeq, s.name AS sname, s.code AS scode";
            sSql += " FROM udi_stock AS us";
            sSql += " INNER JOIN product_m AS pm ON us.pcode = pm.code";
            sSql += " LEFT JOIN buy_d AS d ON (us.link_key_mast = d.midx AND us.link_key_det = d.seq)";
            sSql += " LEFT JOIN buy_m AS m ON (us.link_key_mast = m.midx)";
            sSql += " LEFT JOIN customers AS c ON m.ccode = c.code";
            sSql += " LEFT JOIN storehouses AS s ON us.scode = s.code";
            sSql += " " + _sWHR2;
            sSql += " GROUP BY pcode, scode";
            // Sorting by pcode and then type places each product's stock total before its sales
            // totals.
            sSql += " ORDER BY pcode, type";

            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(sSql, true);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid2.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
            }

        }

        private void Refresh_Sheet3(string _sWHR1)
        {
            // Compares sold UDI quantities with UDI stock per product, UDI and storehouse;
            // udi_stock_current is the summed stock quantity minus the summed sold quantity.
            // udi_stock_real and udi_stock_current_car start empty and are filled when the user
            // types a counted stock, and IFNULL turns missing lot, manufacture and expiry values
            // into empty text.
            string sSql = "SELECT '1' AS type, sdu.udi, SUM(sdu.suplyqty) AS suplyqty, SUM(us.f_qty) AS udiqty, SUM(sdu.suplyuntpc) AS suplyuntpc, SUM(sdu.suplyamt) AS suplyamt, pm.name AS pname, pm.norm AS pnorm, pm.code AS pcode, pm.meddevItemSeq, pm.seq AS mdeqseq, pm.udiDiSeq, s.name AS sname, s.code AS scode, SUM(us.f_qty) - SUM(sdu.qty) AS udi_stock_current, '' AS udi_stock_real, '' AS udi_stock_current_car, IFNULL(us.lotno, '') AS lotno, IFNULL(us.manufym, '') AS manufym, IFNULL(us.timelimit, '') AS timelimit, IFNULL(us.itemseq, '') AS itemseq";
            sSql += " FROM sale_d_udi AS sdu";
            sSql += " INNER JOIN product_m AS pm ON sdu.pcode = pm.code";
            // udi_stock 과 조인 후 시작
            sSql += " LEFT JOIN udi_stock AS us ON sdu.udi = us.udi";
            // Office and storehouse go into the ON clause instead of WHERE, so they only limit
            // which udi_stock rows join; a sale with no matching stock still appears, with NULL
            // stock values.
            if (cmbOffice.SelectedIndex > 0)
            {
                sSql += " AND us.ocode = " + cmbOffice.SelectedValue;
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSql += " AND us.scode = " + cmbStoreHouses.SelectedValue;
            }
            // udi_stock 과 조인 후 끝
            sSql += " LEFT JOIN sale_d AS d ON sdu.midx = d.midx AND sdu.seq = d.seq";
            sSql += " LEFT JOIN sale_m AS m ON sdu.midx = m.midx";
            sSql += " LEFT JOIN customers AS c ON m.ccode = c.code";
            sSql += " LEFT JOIN storehouses AS s ON d.scode = s.code";
            // The sales filter also restricts the sale rows themselves by m.ocode and d.scode, as
            // in the other tabs.
            sSql += " " + _sWHR1;
            sSql += " GROUP BY pcode, udi, scode";
            sSql += " ORDER BY pcode";

            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(sSql, true);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid3.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        #endregion

        private void btnReportComplete_Click(object sender, RoutedEventArgs e)
        {
            // Opens a separate modeless window on every click; nothing from this form is passed to
            // it.
            RenlevikReportComplete renlevikReportComplete = new RenlevikReportComplete();
            renlevikReportComplete.Show();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {

        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {

        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void dataview3_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Recomputes the difference only when the counted-stock column was edited; for
            // example, with udi_stock_current 10 and udi_stock_real 7, udi_stock_current_car
            // becomes 3.
            DataRow dr = (((e.Row as DataRowView)).Row as DataRow);
            CellValueEventArgs de = e as CellValueEventArgs;
            if (de.Column.FieldName.Equals("udi_stock_real"))
            {
                try
                {
                    dr["udi_stock_current_car"] = Convert.ToDouble(dr["udi_stock_current"]) - Convert.ToDouble(dr["udi_stock_real"]);
                }
                catch (Exception)
                {
                    // If either value cannot be converted, such as an empty entry, the difference
                    // keeps its old value and the row is not accepted.
                    return;
                }
                // AcceptChanges clears the row's modified state, so the typed count and the
                // difference are not left as pending changes in the DataTable.
                dr.AcceptChanges();
            }
        }

        private void dataGrid_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Fills the unbound col_part1 column from the row's type field: "0" shows as 입고, any
            // other value as 출고, and a DBNull type as "-". This matches the '0' and '1' values
            // that the Refresh_Sheet queries write.
            if (e.IsGetData && e.Column == col_part1)
            {
                String rtnVal = String.Empty;
                if (e.GetListSourceFieldValue("type") != DBNull.Value)
                {
                    if (e.GetListSourceFieldValue("type").ToString() == "0")
                    {
                        rtnVal = "입고";
                    }
                    else
                    {
                        rtnVal = "출고";
                    }
                }
                else
                {
                    rtnVal = "-";
                }
                e.Value = rtnVal;
            }
        }
    }
}
