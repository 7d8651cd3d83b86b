/*
 * Lists a branch's unpaid shop orders so that one can be matched to a bank deposit. The caller
 * sets ReceiveMoney and m_code, then shows the window. On load the office and filter combos are
 * filled. When the window is first rendered, the total row count is taken and btnQuery runs.
 * btnQuery joins GetSelectSql_Ord with WHERE, GROUP BY and ORDER BY clauses and binds the result,
 * keyed by midx, to the grid. Picking a row through DataSelect marks that order as deposited,
 * links the bank_log row to it, and ends the dialog with a true result.
 */
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// BankBookSetChangeShopReceiveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BankBookSetChangeShopReceiveWindow : Window
    {
        /// <summary>
        /// Table wrapper used for three things: the total row count through TableName, the key
        /// column in GetRowKey, and writing the changed row back in DataSelect.
        /// </summary>
        private SaleOrderShopTable m_dbObject;
        /// <summary>
        /// Current result set bound to the grid. It is disposed and replaced on each query and
        /// keyed on midx, so that DataSelect can find rows with Select.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Copied into DialogResult while the window closes. It is set to true only after an order
        /// row is saved.
        /// </summary>
        private bool m_isDataModified = false;
        /// <summary>
        /// Holds the searchable columns. Its GetSQL turns txtFind_Ord text into the extra WHERE
        /// condition.
        /// </summary>
        private MjWpfForms.FindSetupWindow m_FindSetupWindow_Ord;
        /// <summary>
        /// Stays -1 until Window_ContentRendered counts the table's rows.
        /// </summary>
        private int m_countAll = -1;

        /// <summary>
        /// Deposited amount supplied by the caller. It is compared with the row's pay_price and
        /// written into deposit_price.
        /// </summary>
        public int ReceiveMoney = 0;
        public int ResultMasterIdx { get; private set; }
        /// <summary>
        /// Code of the bank_log row to link. updateBankLog parses it as a long and changes nothing
        /// when it is not numeric.
        /// </summary>
        public string m_code;

        public BankBookSetChangeShopReceiveWindow()
        {
            InitializeComponent();
            this.ResultMasterIdx = -1;
            m_dbObject = new SaleOrderShopTable(GVar.Db);
            // The form settings are keyed by the class name. The grid settings and the find
            // settings are keyed by the form config's ID, and the find settings add the
            // "_FindSetupOrd" suffix, so each set persists separately.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FindSetupWindow_Ord = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetupOrd", 1));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails, the window closes before any combo is filled or any
            // query runs.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            // The office combo must be filled here because the first query, started from
            // ContentRendered, reads cmbOffice.SelectedValue.
            InitSpread();
            InitControls_Ord();
        }

        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Only the shop-order-management branch adds an ALL item at index 0, which btnQuery
            // treats as no office filter. In the other two branches every index is a real office.
            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // Non-admin users stay fixed on the office preselected from their login office code.
            if (GVar.LoginUser.IsAdmin != true)
            {
                cmbOffice.IsEnabled = false;
            }

        }

        private void InitControls_Ord()
        {
            // 주문상태와 결제구분은 각각 저장된 값이 있으면 불러와서 조회 한다
            int tmpSelIdx = 0;
            // A saved value that is not a number falls back to index 0.
            if (!int.TryParse(m_cfgForm.GetValue("쇼핑몰관리_주문상태", "0"), out tmpSelIdx))
            {
                tmpSelIdx = 0;
            };
            this.cmbOrdState.SelectedIndex = tmpSelIdx;

            tmpSelIdx = 0;
            if (!int.TryParse(m_cfgForm.GetValue("쇼핑몰관리_결제구분", "0"), out tmpSelIdx))
            {
                tmpSelIdx = 0;
            };
            this.cmbPayType.SelectedIndex = tmpSelIdx;

            // Unlike the two settings above, this uses Int32.Parse, so a stored value that is not
            // a number throws here.
            this.cmbDateType_Ord.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("쇼핑몰주문조회_날짜검색Type", "0"));
            // Moves the start date to the first of its month. For example, day 15 gives AddDays(1
            // - 15) = AddDays(-14), which lands on day 1.
            this.dtpOrdDate.SelectedDate1 = this.dtpOrdDate.SelectedDate1.AddDays(1 - this.dtpOrdDate.SelectedDate1.Day);
            // Moves the end date to the last day of its month. For example, 31 Jan plus one month
            // gives 28 Feb, and AddDays(-28) returns 31 Jan.
            this.dtpOrdDate.SelectedDate2 = this.dtpOrdDate.SelectedDate2.AddMonths(1).AddDays(-this.dtpOrdDate.SelectedDate2.AddMonths(1).Day);

            // 찾기
            m_FindSetupWindow_Ord.AddA("s.s_name", Properties.Resources.Str03294, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            // The s. and c. prefixes are the aliases of sale_ord_s and customers in
            // GetSelectSql_Ord, so the generated condition fits that query.
            m_FindSetupWindow_Ord.AddA("s.od_id", Properties.Resources.Str00486, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow_Ord.AddA("c.login_id", Properties.Resources.Str03293, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow_Ord.AddA("s.s_hpno", "주문자휴대전화", MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);

            // Runs after the columns are registered so that saved selections can apply to them.
            m_FindSetupWindow_Ord.LoadRecentSetting();
            m_FindSetupWindow_Ord.Owner = this.Owner;

            var orderstatelist = new List<KeyValuePair<int, string>>();
            orderstatelist.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            orderstatelist.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            orderstatelist.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04983));
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);
            // Raising the Click event runs the first query once the window is visible.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The find window is a separate window, so it is closed here along with this one.
            m_FindSetupWindow_Ord.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid1.MjSaveLayout();

            // The result stays false unless DataSelect saved a deposit.
            this.DialogResult = m_isDataModified;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Esc closes the window and F5 re-queries, but only with no modifier keys
                    // held. Handled stops the key from reaching other controls.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                default:
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string sql = GetSelectSql_Ord();
            string sqlWhere = string.Empty;

            // This fixed condition always comes first, so every later condition can begin with
            // AND.
            sqlWhere += string.Format(" WHERE m.input_type  = {0} ", 98);

            // With the shop-order-management option, index 0 (ALL) skips the office filter.
            // Otherwise the selected office is always applied.
            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                //통합관제 연동으로 오픈하는경우.
                //주문 > 쇼핑몰주문 에서 여는 것이고, 해당 계정이 아무지사가 아닌 상태
                if (cmbOffice.SelectedIndex > 0)
                {
                    sqlWhere += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
                }
            }
            else
            {
                sqlWhere += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            }
            // Together these three conditions keep only orders that are not cancelled, not yet
            // deposited and in order state 0.
            sqlWhere += " and s.ord_cancel = 0";
            sqlWhere += " and s.deposit = 0 ";

            sqlWhere += " and m.ordstate = 0";

            // Index 0 filters on the order date. Any other index filters on the deposit time, cut
            // to its yyyy-mm-dd part, between the same two dates.
            if (cmbDateType_Ord.SelectedIndex == 0)
            {
                sqlWhere += string.Format(" AND m.orddate between '{0}' and '{1}'", dtpOrdDate.Text1, dtpOrdDate.Text2);
            }
            else
            {
                sqlWhere += string.Format(" AND DATE_FORMAT(s.deposit_time,'%Y-%m-%d') between '{0}' and '{1}'", dtpOrdDate.Text1, dtpOrdDate.Text2);
            }

            //결제구분 0 전체, 1 무통장, 2 카드, 3 계좌이체, 4 실시간이체
            if (cmbPayType.SelectedIndex == 1)
            {
                sqlWhere += string.Format(" AND s.pay_type = '{0}'", Properties.Resources.Str03282);
            }
            else if (cmbPayType.SelectedIndex == 2)
            {
                sqlWhere += string.Format(" AND s.pay_type = '{0}'", Properties.Resources.Str00894);
            }
            else if (cmbPayType.SelectedIndex == 3)
            {
                sqlWhere += string.Format(" AND s.pay_type = '{0}'", Properties.Resources.Str03283);
            }
            else if (cmbPayType.SelectedIndex == 4)
            {
                sqlWhere += string.Format(" AND s.pay_type = '{0}'", Properties.Resources.Str03284);
            }
            // The search applies only when there is text and at least one column is selected in
            // the find window.
            if (txtFind_Ord.Text != string.Empty && m_FindSetupWindow_Ord.SelCount() > 0)
            {
                sqlWhere += string.Format(" AND ({0})", m_FindSetupWindow_Ord.GetSQL(txtFind_Ord.Text, false));
            }
            // Card payments are excluded whatever pay type is chosen. cmbPayType_SelectionChanged
            // also refuses index 2.
            sqlWhere += " AND s.pay_type != '카드'";

            sql += sqlWhere;

            // The join with sale_ord_d gives one row per detail line. Grouping on the selected
            // columns folds these back to one row per order, and COUNT(*) becomes p_cnt. This list
            // must follow GetSelectSql_Ord.
            sql += " GROUP BY";
            sql += " m.midx, m.ccode, s.od_id, c.login_id, s.s_name, s.s_telno, s.s_hpno, s.s_zipcode, s.s_addr_m,";
            sql += " s.s_addr_d, s.cart_price, s.deli_price, s.deposit_price, s.dc_price, s.use_point, s.pay_type,";
            sql += " CASE s.ord_cancel";
            sql += " WHEN 1 THEN '취소' ELSE CASE s.deposit";
            sql += " WHEN 0 THEN '미입금' ELSE";
            sql += " CASE m.ordstate WHEN 0 THEN '입금' WHEN 1 THEN '배송준비중'WHEN 2 THEN '배송중' WHEN 3 THEN '배송완료'";
            sql += " END END END,";
            sql += " s.deposit, m.ordstate, s.deli_company, m.tracking_number,";
            sql += " m.shopexport_code,";
            sql += " s.s_app_info, m.ocode, s.deposit_time, s.s_app_no";
            sql += " , s.use_point, c.pt_index, c.pt_cash, c.pt_card ";
            sql += " , m.data_created";
            sql += " , e.name, e.scode, c.charge_code";
            // Must match the same condition in GetSelectSql_Ord, or the selected c.prepayment
            // column would be missing from the GROUP BY.
            if (GVar.ConfigDB.AddonShopOrderManageYn) { sql += ", c.prepayment"; }
            sql += " , c.vattype";
            sql += " , e1.name, e2.name";
            sql += " , s.income_name";
            sql += " , s.deli_price2";
            sql += " , s.s_email, s.save_point, s.ord_cancel, s.ord_cancel_time, s.deli_time, s.s_order_his, s.visit_take";

            sql += " ORDER BY s.od_id DESC";

            // Releases the previous result before it is replaced.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sql);

            // The midx key lets DataSelect locate the row with Select("midx = ...").
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx" });

            this.dataGrid1.ItemsSource = m_dtTable;

            RefreshDataCount();

            // Focus moves to the grid only when there is a row to act on.
            if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();

        }

        /// <summary>
        /// Builds only the column list and the joins. btnQuery appends the WHERE, GROUP BY and
        /// ORDER BY.
        /// </summary>
        private string GetSelectSql_Ord()
        {
            string rtnStr = String.Empty;

            rtnStr = "";
            rtnStr += "SELECT";
            rtnStr += " m.midx, m.ccode, s.od_id, c.login_id,";
            rtnStr += " s.s_name, s.s_telno, s.s_hpno,"; // 주문자 
            rtnStr += " s.s_zipcode, s.s_addr_m, s.s_addr_d, s.cart_price, s.deli_price, ";
            rtnStr += " s.deli_price2,";
            // Amount owed, which DataSelect compares with ReceiveMoney. Example: 30000 + 3000 + 0
            // - 2000 - 1000 = 30000.
            rtnStr += " (s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point) AS pay_price, ";
            rtnStr += " s.deposit_price, ";
            rtnStr += " s.pay_type, ";
            rtnStr += " s.deposit, ";
            rtnStr += " s.s_email, ";
            rtnStr += " s.dc_price, ";
            rtnStr += " s.save_point, ";
            rtnStr += " s.dc_price, ";
            rtnStr += " s.ord_cancel, ";
            rtnStr += " s.ord_cancel_time, ";
            rtnStr += " s.deli_time, ";
            rtnStr += " s.s_order_his, ";
            rtnStr += " m.consignee_name, ";
            rtnStr += " m.tracking_number, ";
            rtnStr += " m.consignee_telno, ";
            rtnStr += " m.consignee_hpno, ";
            rtnStr += " m.consignee_zipcode, ";
            rtnStr += " m.consignee_addr_m, ";
            rtnStr += " m.consignee_addr_d, ";
            rtnStr += " m.transport_msg, ";
            rtnStr += " m.remarks, ";
            rtnStr += " m.ordstate, ";
            // The nested CASE checks cancellation first, then the deposit flag, and only then
            // ordstate to produce the state text.
            rtnStr += " CASE s.ord_cancel";
            rtnStr += " WHEN 1 THEN '취소'";
            rtnStr += " ELSE";
            rtnStr += " CASE s.deposit ";
            rtnStr += " WHEN 0 THEN '미입금' ";
            rtnStr += " ELSE ";
            rtnStr += " CASE m.ordstate ";
            rtnStr += " WHEN 0 THEN '입금'";
            rtnStr += " WHEN 1 THEN '배송준비중'";
            rtnStr += " WHEN 2 THEN '배송중'";
            rtnStr += " WHEN 3 THEN '배송완료' ";
            rtnStr += " END ";
            rtnStr += " END ";
            rtnStr += " END ";
            rtnStr += " AS state,";
            rtnStr += " s.deli_company, ";
            rtnStr += " m.tracking_number, ";
            // Counts the joined detail rows, which means lines whose pcode is not 1.
            rtnStr += " COUNT(*) AS p_cnt, ";
            // Constant columns with the same values on every row.
            rtnStr += " '" + "미납" + "' AS salestate, -1 AS salemidx,";
            rtnStr += " m.shopexport_code,";
            rtnStr += " s.s_app_info, m.ocode, s.deposit_time, s.s_app_no ";
            rtnStr += " , s.use_point, c.pt_index, c.pt_cash, c.pt_card ";
            rtnStr += " , m.data_created AS od_time";
            // Gives '0' when no points were used and '1' otherwise.
            rtnStr += " , CASE s.use_point WHEN 0 THEN '0' ELSE '1' END AS point_state";
            rtnStr += " , e.name as charge_name, e.scode, c.charge_code";
            if (GVar.ConfigDB.AddonShopOrderManageYn) { rtnStr += " , c.prepayment"; }
            rtnStr += " , c.vattype";
            rtnStr += " , e1.name as charge_name2, e2.name as charge_name_ord";
            rtnStr += " , s.income_name";

            // This option adds delivery codes 3 and 4. Any unlisted code, or NULL, yields an empty
            // string.
            if (GVar.ConfigDB.AddonZalletra563Yn)
                rtnStr += " , case ifnull(s.visit_take, '') when 0 then '택배' when 1 then '방문' when 2 then '직배송' when 3 then '퀵' when 4 then '배달' ELSE '' end as visit_take ";
            else
                rtnStr += " , case ifnull(s.visit_take, '') when 0 then '택배' when 1 then '방문' when 2 then '직배송' ELSE '' end as visit_take ";

            // Selected so that DataSelect can set data_updater on the row before saving it.
            rtnStr += " ,  m.data_updater ";

            rtnStr += " FROM sale_ord_m AS m ";
            // These are all inner joins. An order is listed only if it has a detail line with
            // pcode other than 1, a sale_ord_s row, a customer, and matches in all three employee
            // joins.
            rtnStr += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx and d.pcode <> 1";
            rtnStr += " INNER JOIN sale_ord_s AS s ON m.midx = s.midx ";
            rtnStr += " INNER JOIN customers c ON m.ccode = c.code ";
            rtnStr += " INNER JOIN employees e ON c.charge_code = e.code ";
            rtnStr += " INNER JOIN employees e1 ON c.charge_code2 = e1.code";
            rtnStr += " INNER JOIN employees e2 ON m.charge_code = e2.code";

            return rtnStr;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RefreshDataCount()
        {
            // Shows -1 until ContentRendered has counted the rows.
            txtDataCntAll.Text = m_countAll.ToString("#,##0");

            if (m_dtTable != null)
            {
                txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
            }
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter inside the grid is swallowed. A row is chosen only through btnSelect.
            if (e.Key == Key.Return)
            {
                // 그리드에서 엔터키로 열었을 경우
                e.Handled = true;
            }
        }

        private void cmbOrdState_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // No removed items means the first selection set in InitControls_Ord. Returning here
            // keeps loading from saving the value or starting a query.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("쇼핑몰관리_주문상태", this.cmbOrdState.SelectedIndex.ToString());
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void cmbDateType_Ord_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Only saves the choice. The next query picks it up.
            m_cfgForm.SetValue("쇼핑몰주문조회_날짜검색Type", this.cmbDateType_Ord.SelectedIndex.ToString());

        }

        private void cmbPayType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Card is refused, and the saved index is restored. Restoring fires this handler
            // again, which saves that index and re-queries.
            if (this.cmbPayType.SelectedIndex == 2)
            {
                MsgBox.ShowInformation("해당 화면에서는 카드 결제 내역이 조회되지 않습니다.\n다른 결제구분을 선택해주시기 바랍니다.");
                this.cmbPayType.SelectedIndex = Convert.ToInt32(m_cfgForm.GetValue("쇼핑몰관리_결제구분", "0"));
                return;
            }

            m_cfgForm.SetValue("쇼핑몰관리_결제구분", this.cmbPayType.SelectedIndex.ToString());
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void btnFindSetup_Ord_Click(object sender, RoutedEventArgs e)
        {
            // Opens the find settings anchored below the button.
            m_FindSetupWindow_Ord.ShowDialog(this.btnFindSetup_Ord, System.Windows.HorizontalAlignment.Center);
        }

        private void txtFind_Ord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the search box runs the query.
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            }
        }

        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            ControlsUtil.PerformClick(this.btnQuery);
        }
        
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        /// <summary>
        /// Returns null when the handle is negative, meaning no focused row. Otherwise it returns
        /// the key field of the underlying DataRow as text.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }
            return ((System.Data.DataRowView)dataGrid1.GetRow(_rowHandle)).Row[m_dbObject.KeyField].ToString();
        }

        private void DataSelect()
        {
            //여기는 row에 값을 넣어서 주는 방법임.. row를 새로 만들어서 주는게 아니라..
            string ss = GetRowKey(this.dataGrid1.View.FocusedRowHandle);
            // The value read from dataview is replaced at once by the grid view's focused handle,
            // and only that second value is used.
            int nrh = dataview.FocusedRowHandle;
            nrh = this.dataGrid1.View.FocusedRowHandle;
            

            // A negative handle means no row is focused. The check comes before ss is used in
            // Select, where a null key would break the filter.
            if (nrh < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            int midx = 0;
            int nDeposit = 1;
            int nOrderState = 0;

            string tmpHistory = string.Empty;

            // Takes the first match. The midx primary key allows only one match.
            DataRow dr = m_dtTable.Select("midx = " + ss)[0];

            //DataGrid에서 하나의 Row는 RowView로 받아서 사용할 수 있다. 이는 DataRow와 달리 Rows[index], DefaultView등으로 참조되서 내용이 변경 DataGrid에 반영됨.
            DataRowView selectedRow = dataGrid1.GetRow(nrh) as DataRowView;

            if (selectedRow == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The amounts are compared as text. On a mismatch the user must confirm, and choosing
            // No cancels without any change.
            if (selectedRow["pay_price"].ToString() != ReceiveMoney.ToString())
            {
                if (MsgBox.ShowYesNo(" 입금액(" + ReceiveMoney.ToString() + ")과 결제금액(" + selectedRow["pay_price"].ToString() + ")이 다릅니다. \n입금확인을 진행하시겠습니까?","입금 확인") == MessageBoxResult.No)
                {
                    return;
                }
            }

            tmpHistory = selectedRow["s_order_his"].ToString();
            // Appends a yyyyMMdd HHmmss timestamp, the status-change note and a newline to the
            // existing history.
            tmpHistory += DateTime.Now.ToString("yyyyMMdd HHmmss") + " 주문상태변경 -> 입금" + "\n";

            midx = Int32.Parse(selectedRow["midx"].ToString());

            // The values are assigned to the DataRow found by key, so the bound grid shows them.
            // UpdateRow then writes them to the database.
            TableBase.ChangedAssign(dr, "deposit", nDeposit);
            TableBase.ChangedAssign(dr, "ordstate", nOrderState);
            TableBase.ChangedAssign(dr, "deposit_price", ReceiveMoney);
            TableBase.ChangedAssign(dr, "s_order_his", tmpHistory);
            TableBase.ChangedAssign(dr, "deposit_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            TableBase.ChangedAssign(dr, "data_updater", GVar.LoginUser.UserCode);

            // The bank_log link is written only after the order row saves. Its return value is not
            // checked.
            bool result = m_dbObject.UpdateRow(dr);
            //구 은행거래내역서 매칭DB에 저장
            if (result == true)
            {
                updateBankLog(midx.ToString());
            }

            // On failure a message is shown and the dialog stays open.
            if (!result)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            m_isDataModified = true;
            // Setting DialogResult closes the dialog. Window_Closing then sets it again from
            // m_isDataModified, which is now true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Links the bank_log row named by m_code to the order, with linktype 4 and the current
        /// user as updater. It returns true only when at least one row was changed.
        /// </summary>
        public bool updateBankLog(String _midx)
        {
            string sql = string.Empty;

            long bankLogCode;
            // Only a value that parses as a long is placed into the WHERE clause.
            if (!long.TryParse(m_code, out bankLogCode))
            {
                return false;
            }

            sql = " UPDATE bank_log SET linkcode =  " + _midx + ",  linktype = 4 ";

            sql += " , data_updater = " + GVar.LoginUser.UserCode.ToString();

            sql += " WHERE code = " + bankLogCode.ToString();

            int rtnVal = GVar.Db.ExecuteNonQuery(sql);

            if (rtnVal > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


    }
}
