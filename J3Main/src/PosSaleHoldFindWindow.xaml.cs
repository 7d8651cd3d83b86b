/*
 * Shows held POS sales in a modal window and returns the hold number the user picks. The list
 * comes from the salehold table joined with customers and products, filtered by date range,
 * customer, total amount, creator and office. Once content renders, RefreshSheet loads the grid,
 * and the query button, F5, radio buttons, customer lookup and Enter in the amount box all re-run
 * it. Double-click, Enter in the grid or the select button sets m_HoldNo and closes the dialog. On
 * closing, the date range is written to a static per-config record, so the next window with the
 * same config starts from the last start date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjWpfForms;
using MjLib;
using MjWpfControls;
using MjLib.DB;

using J3Main.Properties;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.UserControls;

using DevExpress.Xpf.Grid;
using DevExpress.Data;
using System.Data;

namespace J3Main {
    /// <summary>
    /// PosSaleHoldFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosSaleHoldFindWindow : Window {
        /// <summary>
        /// Set only by DataSelect; null when the focused row handle is negative.
        /// </summary>
        public string m_HoldNo { get; private set; }

        SaleHoldTable m_dbObject;
        /// <summary>
        /// Result of the last RefreshSheet, bound to the grid and disposed before each reload.
        /// </summary>
        DataTable m_dtTable;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        // 현재 창의 직전 쿼리조건
        class LastCondition {
            public DateTime date1;
            public DateTime date2;

            public LastCondition() {
                this.date1 = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance for the life of the process, keyed by the form
        /// config ID.
        /// </summary>
        static Dictionary<string, LastCondition> m_lastConditions = new Dictionary<string, LastCondition>();
        LastCondition m_lastCondition;

        public PosSaleHoldFindWindow() {
            InitializeComponent();

            m_dbObject = new SaleHoldTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The record is added only once per config ID, so later windows reuse the same object
            // that Window_Closing updates.
            if (!m_lastConditions.ContainsKey(m_cfgForm.GetID())) {
                m_lastConditions.Add(m_cfgForm.GetID(), new LastCondition());
            }

            m_lastCondition = m_lastConditions[m_cfgForm.GetID()];
        }

        // 폼이 呼出되면
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // If either common setup or control setup fails, the window closes before any query
            // runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                Close();
                return;
            }

            if (!InitControls()) {
                Close();
                return;
            }
        }

        private bool InitControls() {
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(termDealdate, "Default");
            // date1 still at DateTime.MinValue formats as 0001-01-01, which means no window with
            // this config has closed yet, so the start date defaults to today.
            termDealdate.SelectedDate1 = (m_lastCondition.date1.ToString("yyyy-MM-dd") == "0001-01-01" ? DateTime.Now : m_lastCondition.date1);

            InitSpread();

            return true;
        }

        private void InitSpread() {
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(fbCustomer, "Default");

            dataGrid1.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.VIEW,
                MjDataGrid.CustomSummaryType.None);
            // Decimal places come from the global config; the group sums apply per holdno group
            // once RefreshSheet groups the grid.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, true, false);
            dataGrid1.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum, false, SummaryItemType.Sum);
            dataGrid1.AddGroupSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, SummaryItemType.Sum);

            // 콤보박스에 사원자료 연결
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        // 콘텐츠가 나타나면 (노트 : Loaded 이벤트와 다름)
        private void Window_ContentRendered(object sender, EventArgs e) {
            termDealdate.Focus();
            RefreshSheet();
        }

        // 창 닫을 때
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();

            // 현재 창의 직전 쿼리조건으로 반영
            m_lastCondition.date1 = termDealdate.SelectedDate1;
            m_lastCondition.date2 = termDealdate.SelectedDate2;
        }

        // 창에서 키 누를 때
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Only a bare F5 runs the query; Ctrl+F5 and other modified presses pass through.
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        // 행 더블클릭
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) {
                return;
            }

            ControlsUtil.PerformClick(btnSelect);
        }

        // 그리드에서 key 누를 때
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Marking Return handled stops the grid's own Enter handling, and the focused row is
            // selected instead.
            if (e.Key == Key.Return) {
                e.Handled = true;

                ControlsUtil.PerformClick(btnSelect);
            }
        }

        // 검색버튼 클릭
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            RefreshSheet();
        }

        // 라디오버튼 클릭
        private void RadioButton_Click(object sender, RoutedEventArgs e) {
            ControlsUtil.PerformClick(btnQuery);
        }

        // 선택버튼 클릭
        private void btnSelect_Click(object sender, RoutedEventArgs e) {
            DataSelect();
        }

        // 닫기버튼 클릭
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        // 거래처코드 찾기 후
        private void fbCustomer_AfterFind(object sender, bool succ) {
            if (!succ) { return; }

            ControlsUtil.PerformClick(btnQuery);
        }

        private string GetSqlSelect() {
            string sql = string.Empty;

            // pname2 is the name stored on the hold line itself; RefreshSheet can copy it over
            // pname.
            sql += " select a.holddatetime, a.holdno, b.comp_alias as cname,";
            sql += " c.code AS pcode, ";
            sql += " c.name as pname, a.qty, a.tot_amt, ";
            sql += " a.data_created, a.data_creator, a.data_updated, a.data_updater";
            sql += ", a.pname as pname2";
            sql += ", b.telno";
            sql += ", a.sale_remarks";
            sql += " from salehold as a";
            sql += " inner join customers as b on a.ccode = b.code ";
            sql += " inner join product_m as c on a.pcode = c.code ";

            // 금액으로 찾기인 경우
            if (txtTotAmt.Text != string.Empty) { 
                // The derived table a1 sums tot_amt per holdno, so the amount search matches a
                // hold's total and not a single line; for example, lines of 3000 and 2000 give
                // sumtot 5000, which matches an entry of 5000.
                sql += " INNER JOIN (SELECT a.holdno, SUM(a.tot_amt) AS sumtot FROM salehold AS a GROUP BY a.holdno) AS a1 ON a.holdno = a1.holdno ";
            }

            return sql;
        }

        private void RefreshSheet() {
            string sql = GetSqlSelect();

            // 제한 / 제한없음
            string sql2 = string.Empty;
            // sql2 fetches only hold numbers with the same joins and conditions, and is used to
            // pick the latest holds in limit mode.
            sql2 = "SELECT a.holdno FROM salehold AS a";

            // 금액으로 찾기인 경우
            if (txtTotAmt.Text != string.Empty) { 
                sql2 += " INNER JOIN (SELECT a.holdno, SUM(a.tot_amt) AS sumtot FROM salehold AS a GROUP BY a.holdno) AS a1 ON a.holdno = a1.holdno ";
            }

            DataTable dt;

            // 거래일자
            string whr = string.Empty;
            // Every condition starts with " AND" so the first one can later be cut off; the range
            // covers whole days from the start of Text1 to the last second of Text2.
            whr += string.Format(" AND a.holddatetime BETWEEN '{0}' AND '{1}'",
                                 termDealdate.Text1 + " 00:00:00", termDealdate.Text2 + " 23:59:59");

            // #0001948
            // 보류건조회 옵션
            var cfgForm = GMod.GetUserConfig("PosSetUpWindow", 1);
            var dic_cv_01 = "POS_다른pos보류건조회";
            // The option defaults to true; only an explicit False limits the list to holds created
            // by the logged-in user.
            if (cfgForm.GetValue(dic_cv_01, true.ToString()) == false.ToString()) {
                whr += string.Format(" AND a.data_creator = {0} ", GVar.LoginUser.UserCode);
            }

            // 거래처 조건 select
            if (fbCustomer.Code != string.Empty) {
                // The customer code is passed through AddSlashes before it is put in quotes.
                whr += " AND a.ccode = '" + GVar.Db.AddSlashes(fbCustomer.Code) + "'";
            }

            // 금액으로 찾기인 경우
            if (txtTotAmt.Text != string.Empty) {
                whr += " AND a1.sumtot = '" + GVar.Db.AddSlashes(txtTotAmt.Text) + "' ";
            }
            
            // With shared customers, holds are matched by the storehouses linked to the user's
            // office; otherwise they are matched by office code directly.
            if (GVar.ConfigDB.AddonCustShare) {
                // 거래처 공유시 영업소의 창고조건
                whr +=  string.Format(" AND a.scode in (SELECT scode FROM office_x_storehouse WHERE ocode = {0})", GVar.LoginUser.OfficeCode);
            } else {
                // 영업소조건
                whr += string.Format(" AND a.ocode = {0} ", GVar.LoginUser.OfficeCode);
            }
             
            // The date condition is always added, so whr is never empty here; Substring(4) removes
            // the leading " AND", which gives " WHERE a.holddatetime ...".
            if (whr != string.Empty) {
                sql += " WHERE" + whr.Substring(4);
                sql2 += " WHERE" + whr.Substring(4); // 전체 처리
            }

            // 제한 선택시 (최근 10건)
            if (rdoLimit0.IsChecked == true) {
                // Grouping counts each hold once and orders holds by their latest line time, so
                // the limit of 10 selects ten holds, not ten lines.
                sql2 += " GROUP BY a.holdno";
                sql2 += " ORDER BY MAX(a.holddatetime) DESC, a.holdno";
                sql2 = GVar.Db.MakeSqlLimit(sql2, 10);
                dt = GVar.Db.GetDataTable(sql2, true, false);

                string holdno = string.Empty;
                if (dt != null && dt.Rows.Count > 0) {
                    foreach (DataRow dr in dt.Rows) {
                        holdno += "'" + GVar.Db.AddSlashes(dr["holdno"]?.ToString() ?? string.Empty) + "',";
                    }
                }

                // The trailing comma is trimmed; if sql2 found no holds, no IN clause is added and
                // the main query runs with the shared conditions alone.
                if (holdno != string.Empty) {
                    holdno = holdno.Substring(0, holdno.Length - 1);
                    sql += " AND a.holdno IN (" + holdno + ")";
                }

                // seq keeps each hold's lines in entry order under the same timestamp.
                sql += " order by a.holddatetime DESC, a.holdno, a.seq";

            } else { // 제한없음 (쿼리 출력 범위 많을 수 있음.)
                sql += " order by a.holddatetime DESC, a.holdno, a.seq";
            }

            // 쿼리날림
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            // 기타상품일때 획득한 보류건명 대치 (#0002214)
            if (m_dtTable != null) {
                // For rows with pcode '1', pname is replaced by pname2 only when pname2 is
                // non-empty.
                DataRow[] dr = m_dtTable.Select("pcode = '1'");
                if (dr.Length > 0) {
                    for (int i = 0; i < dr.Length;i++) {
                        dr[i]["pname"] = dr[i]["pname2"].ToString() == "" ? dr[i]["pname"].ToString() : dr[i]["pname2"].ToString();
                    }
                }
            }

            // 그리드에 표시
            dataGrid1.ItemsSource = m_dtTable;

            // On no rows, a floating message shows for 1000 and the method returns before grouping
            // is applied.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0) {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
                return;
            }

            // Grouping by holdno shows one group per hold with the qty and tot_amt sums from
            // InitSpread, and expanding shows every line.
            dataGrid1.Columns["holdno"].GroupIndex = 0;
            dataGrid1.ExpandAllGroups();

            dataGrid1.View.Focus();
        }

        private string GetRowKey(int _rowHandle) {
            // A negative handle gives null, so m_HoldNo can be null after DataSelect.
            if (_rowHandle < 0) return null;

            return ((dataGrid1.GetRow(_rowHandle) as DataRowView).Row["holdno"].ToString());
        }

        private void DataSelect() {
            string newCode = GetRowKey(dataGrid1.View.FocusedRowHandle);
            m_HoldNo = newCode;
            // Setting DialogResult closes a window opened with ShowDialog and reports true to the
            // caller.
            DialogResult = true;
        }

        // 인쇄버튼
        private void btnPrint_Click(object sender, RoutedEventArgs e) {
            int rh = dataview.FocusedRowHandle;
            // Checking the handle first avoids calling GetRow for a negative handle.
            if (rh < 0) {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView selectRow = dataGrid1.GetRow(rh) as DataRowView;
            if (selectRow == null) {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The copy count is read from the POS setup config with "1" as the default, parsed as
            // an integer, and printing is for the focused row's hold number with this window's
            // owner as parent.
            PosReceiptPrint.PrintSaleHold(selectRow["holdno"].ToString(), this.Owner, int.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_간이영수증매수", "1")));
        }

        // 금액상자 엔터 키
        private void txtTotAmt_KeyDown(object sender, KeyEventArgs e) {
            // Enter in the amount box runs the query, so the new amount filter is applied at once.
            if (e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
    }
}
