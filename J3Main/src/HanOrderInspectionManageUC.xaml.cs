/*
 * A screen for branch offices that lists the head-office orders placed for the logged-in branch,
 * meaning sale_m rows with ocode 1 and the branch's customer code, and lets the user mark them
 * inspected or undo that. Marking an order inspected copies its sale lines into a new purchase
 * voucher in BUY mode against the head-office supplier, links the order and the voucher in
 * han_decide_sync, and sets decide_state to 2. Cancelling deletes the linked voucher's lines and
 * its empty master, drops the link and resets decide_state to 0. The codes m_iCcode, m_iOcode and
 * m_iHead_Ccode are resolved in Window_ContentRendered and must be set before any query or
 * conversion runs. m_dtMast feeds the master grid, and the focused master row loads its lines into
 * the detail grid. Per-order failures collect in m_dtTable_Err, which each batch clears first and
 * shows in a dialog at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using MjLib.Email;
using DevExpress.Xpf.Printing;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// HanOrderInspectionManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class HanOrderInspectionManageUC : MdiChildCommon
    {
        private DataTable m_dtMast;      // 마스터
        private DataTable m_dtDet;        // 매입
        private DataTable m_dtTable_Err;  // 매입에러 테이블

        private IConfigManager m_cfgForm;       // 서식별 환경
        private IConfigManager m_cfgGrid1;      // 그리드별 환경
        private IConfigManager m_cfgGrid2;      // 그리드별 환경


        /// <summary>
        /// Set by GetStatusYn from the ocustlink row whose ocode_to is the logged-in office, and
        /// used as m.ccode when listing orders.
        /// </summary>
        private int     m_iCcode;       // 가맹점 코드
        /// <summary>
        /// Set to the logged-in office code once GetStatusYn succeeds. It is written to each new
        /// purchase master and passed to the inspection dialog.
        /// </summary>
        private int     m_iOcode;       // 가맹점 사업장 코드

        /// <summary>
        /// Set by GetStatusHeadeYn. It becomes the customer code of every purchase master created
        /// here and is the key GetCustInfo looks up.
        /// </summary>
        private int m_iHead_Ccode;  // 본사 코드

        /// <summary>
        /// Reloaded by GetCustInfo before each batch inspection. It is null when that lookup fails
        /// or does not return exactly one row.
        /// </summary>
        private DataRow m_nRow_Cust;  // 본사 거래처 정보

        /// <summary>
        /// Grid configs are keyed by the form config's ID plus "_1" or "_2", so the two grids keep
        /// separate saved layouts. The error table stays null until Window_Loaded builds it.
        /// </summary>
        public HanOrderInspectionManageUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");

            m_dtTable_Err = null;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadedCommon decides, using the form config, whether the screen may open. On failure
            // the window closes before any control is filled.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }
            chkIncludeDeleted.IsChecked = m_cfgForm.GetValue("chkIncludeDeleted", "False") == "True";

            // The schedule list includes deleted schedules only when the restored check box is
            // set.
            FillComboBoxUtil.Fill(cmbSCHcode, HanSchedulesOrdMstTable.GetFillComboBoxData(chkIncludeDeleted.IsChecked == true), FillComboBoxUtil.TopItemType.ALL);

            // Index 0 adds no status filter. Indexes 1 to 3 match the conditions RefreshData_Mast
            // adds and the labels produced in dataGrid1_CustomUnboundColumnData.
            List<KeyValuePair<int, string>> x = new List<KeyValuePair<int, string>>();
            x.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
            x.Add(new KeyValuePair<int, string>(1, "출고"));
            x.Add(new KeyValuePair<int, string>(2, "출고대기"));
            x.Add(new KeyValuePair<int, string>(3, "검수"));
            cmbRemainder.ItemsSource = x;
            // The saved index is parsed with int.Parse, so the stored value must be a whole
            // number. cmbRemainder_SelectionChanged is what writes it.
            cmbRemainder.SelectedIndex = int.Parse(m_cfgForm.GetValue("발주검수관리_출고상태", "0").ToString());

            termDate.ToDay();
            InitSpread();

            // Copying the empty table from ModShopLinker.GetSLErrEmptyTable gives this screen its
            // own error table with the midx and msg columns. Both batch handlers call Clear on it,
            // so it has to exist before they run.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
        }

        // 초기화
        private void InitSpread()
        {
            InitSpread1();
            InitSpread2();
            // Heights are saved in pixels by SaveColumnDefinition but restored as star weights,
            // which keeps the split ratio. Saved heights of 300 and 100 become 300* and 100*, the
            // same 3:1 split. A stored 0, which is the default when nothing was saved, keeps the
            // XAML height.
            double _iHeight_1 = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow1Height", "0"));
            double _iHeight_2 = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow2Height", "0"));
            if (_iHeight_1 != 0) gridrow1.Height = new GridLength(_iHeight_1, GridUnitType.Star);
            if (_iHeight_2 != 0) gridrow2.Height = new GridLength(_iHeight_2, GridUnitType.Star);
        }

        // dataGrid1 매입 테이블
        private void InitSpread1()
        {
            dataGrid1.SetMjStyle(m_cfgGrid1, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // The line count column shows no decimals. The sums follow the database settings for
            // quantity and amount decimal places.
            dataGrid1.SetColumnTypeNumber("cnt", 0);
            dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("sumsup", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sumvat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum);
        }

        // dataGrid2 매입 상세 테이블
        private void InitSpread2()
        {
            dataGrid2.SetMjStyle(m_cfgGrid2, this, MjWpfControls.MjDataGrid.MjDataGridStyle.DETAIL);

            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

        }

        /// <summary>
        /// Runs after the window appears. Each failed check closes the screen and returns, so later
        /// checks run only once the earlier ones have passed.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // The queries in this screen treat office code 1 as the head office (ocode = 1,
            // ocode_to = 1), so the head office itself is turned away.
            if (GVar.LoginUser.OfficeCode == 1)
            {
                MessageBox.Show("해당메뉴는 가맹점전용 메뉴입니다.", "확인");
                this.Close();
                return;
            }
            // These two lookups are what set m_iCcode, m_iOcode and m_iHead_Ccode. The window
            // closes if either one finds no link row.
            if (!GetStatusYn())
            {
                MessageBox.Show("아직 본사에서 가맹점 등록 전 입니다.\n본사에 요청하여 주십시오.", "확인");
                this.Close();
                return;
            }

            if (!GetStatusHeadeYn())
            {
                MessageBox.Show("아직 본사매입처가 설정되어 있지 않습니다.\n사업장간 거래처연결에서 확인하여 주십시오. ", "확인");
                this.Close();
                return;
            }        

        }
        // 가맹점 사업장 정보
        private bool GetStatusYn()
        {
            // Reads the ocustlink rows that point to this office and keeps the ccode of the first
            // returned row as the branch's customer code. A null result or no rows returns false
            // and leaves the fields unset.
            string strSql = string.Empty;

            DataTable dt = null;

            strSql = "SELECT a.ccode FROM ocustlink AS a";
            strSql += " WHERE";
            strSql += " a.ocode_to = " + GVar.LoginUser.OfficeCode.ToString();

            dt = GVar.Db.GetDataTable(strSql, true, false);
            if (dt == null)
            {
                return false;
            }
            if (dt.Rows.Count == 0)
            {
                return false;
            }

            m_iCcode = int.Parse(dt.Rows[0]["ccode"].ToString());
            m_iOcode = GVar.LoginUser.OfficeCode;

            return true;
        }
        // 가맹점 본사 매입처 정보
        private bool GetStatusHeadeYn()
        {
            // Reads the link from this office to office 1 and keeps its ccode as the head-office
            // supplier code. It returns false when no such link exists.
            string strSql = string.Empty;

            DataTable dt = null;

            strSql = "SELECT";
            strSql += " a.ccode";
            strSql += " FROM ocustlink AS a";
            strSql += " WHERE";
            strSql += " a.ocode_from = " + GVar.LoginUser.OfficeCode.ToString();
            strSql += " AND a.ocode_to = 1"; // 본사


            dt = GVar.Db.GetDataTable(strSql, true, false);
            if (dt == null)
            {
                return false;
            }
            if (dt.Rows.Count == 0)
            {
                return false;
            }
            m_iHead_Ccode = int.Parse(dt.Rows[0]["ccode"].ToString());

            return true;
        }
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings, then both grid layouts, then the current row heights, so
            // the next InitSpread can restore all of them.
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();

            SaveColumnDefinition();
        }

        #region 단축키지원 
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only keys pressed without modifiers act: F2 inspects, F4 cancels inspection, F5
            // queries, F7 prints, F8 exports and Esc closes. F7 and F8 do not set Handled, so the
            // key still reaches later handlers.
            switch (e.Key)
            {
                case System.Windows.Input.Key.F2:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnBatchSale);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F4:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }
                    break;

                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                    }
                    break;

                case System.Windows.Input.Key.Escape:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region 버튼, 그리드, 텍스토박스, 콤보박스 클릭 등 이벤트 처리함수(화면 이동시 블럭 지정 수정 중요)

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        //조회
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers only the query. RefreshData_Mast can return early on a short
            // deal number, and the cursor is reset in that case too.
            Cursor = System.Windows.Input.Cursors.Wait;
            RefreshData_Mast();
            Cursor = System.Windows.Input.Cursors.Arrow;
        }
        private void cmbSCHcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that replaced no previous item, such as the first one after the list is
            // filled, does not start a query. Only a change from one value to another does.
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }
        private void chkIncludeDeleted_Changed(object sender, RoutedEventArgs e)
        {
            // Ignores calls that arrive before the constructor has assigned m_cfgForm.
            if (m_cfgForm == null)
                return;

            m_cfgForm.SetValue("chkIncludeDeleted", chkIncludeDeleted.IsChecked == true ? "True" : "False");

            // Keeps the current schedule so it is selected again after the list is refilled with
            // or without deleted schedules.
            object v = cmbSCHcode.SelectedValue;
            FillComboBoxUtil.Fill(cmbSCHcode, HanSchedulesOrdMstTable.GetFillComboBoxData(chkIncludeDeleted.IsChecked == true), FillComboBoxUtil.TopItemType.ALL);
            if (v != null)
            {
                cmbSCHcode.SelectedValue = v;
            }
        }
        private void cmbRemainder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            // The index is saved before querying, so the next Window_Loaded restores the same
            // filter.
            m_cfgForm.SetValue("발주검수관리_출고상태", cmbRemainder.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);

        }

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;

            // Enter runs the query. Every other key goes to MyMoveFocus for field-to-field
            // navigation.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
                // Focus returns to the text box because a query that finds rows moves focus to the
                // master grid.
                tb.Focus();
            }
            else
                ControlsUtil.MyMoveFocus(sender, e);
        }


        private void txtDealListNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A deal number search ignores the date, schedule and status filters in
            // RefreshData_Mast, so those controls are disabled while the box has text. Comparing
            // against termDate's current state skips the update when nothing changes.
            bool _bEnabled = (txtDealListNum.Text == string.Empty);
            if (termDate.IsEnabled == _bEnabled)
                return;
            termDate.IsEnabled = _bEnabled;
            cmbSCHcode.IsEnabled = _bEnabled;
            cmbRemainder.IsEnabled = _bEnabled;
        }
        #endregion

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {

        }

        // 매입전표등록(매출전표 자동변환) - 매입 전표 등록 화면으로 넘어감.
        private void dataView1_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only left double clicks on inspected orders (decide_state 2) open anything, because
            // only those orders have a purchase voucher linked in han_decide_sync.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            System.Data.DataRowView rowv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView;
            if (rowv == null)
                return;

            if (GMod.ConvertToInt(rowv["decide_state"]) != 2)
            {
                return;
            }

            Cursor = System.Windows.Input.Cursors.Wait;

            // Reads the purchase master midx linked to this order. If no link row exists, the
            // cursor is reset and nothing opens.
            string queryStr = "SELECT midx_buy FROM han_decide_sync WHERE midx_sale = " + rowv["midx"].ToString();

            object retVal = GVar.Db.ExecuteScalar(queryStr, true);

            if (retVal == null || retVal.ToString() == string.Empty)
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            int iBuyMidx = GMod.ConvertToInt(retVal);
            MainWindow main = (MainWindow)System.Windows.Application.Current.MainWindow;

            // The PC setting chooses which voucher editor opens. In either case an open panel with
            // the matching tag is reused and reloaded with the purchase midx; otherwise a new
            // BUY-mode panel is created and shown.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                string sPanelName = "SaleSaveUC_BUY";
                SaleSaveUC uc = main.GetPanelByTagName(sPanelName) as SaleSaveUC;
                if (uc == null)
                {
                    uc = new SaleSaveUC(BizMode.BUY, iBuyMidx);
                    main.MdiChildShow(uc);
                }
                else
                {
                    uc.RefreshDataTable(iBuyMidx);
                }
            }

            else
            {
                string sPanelName = "SaleSaveUC2_BUY";
                SaleSaveUC2 uc = main.GetPanelByTagName(sPanelName) as SaleSaveUC2;
                if (uc == null)
                {
                    uc = new SaleSaveUC2(BizMode.BUY, iBuyMidx);
                    main.MdiChildShow(uc);
                }
                else
                {
                    uc.RefreshDataTable(iBuyMidx);
                }
            }
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        // 마스터 그리드 검색해서 디스플레이
        private void RefreshData_Mast()
        {
            #region 유효성
            // A deal number, if given, must be at least 12 characters with its dashes counted. A
            // 3-character entry is rejected here, before the grid is cleared.
            if (txtDealListNum.Text != string.Empty && txtDealListNum.Text.Length < 12)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04199);   // "주문번호를 12자리 전체를 입력하여 주십시오."
                txtDealListNum.Focus();
                return;
            }
            #endregion
            string queryStr = string.Empty;
            string parameter = string.Empty;

            // The grid is unbound before the new query, so a failed or empty search does not leave
            // stale rows on screen.
            dataGrid1.ItemsSource = null;
            m_dtMast = null;

            #region 조건문 생성
            // Only head-office orders (ocode 1) whose customer is this branch's code from
            // GetStatusYn are listed.
            parameter += string.Format(" WHERE m.ccode = {0}", m_iCcode);
            parameter += " AND m.ocode = 1";

            if (txtDealListNum.Text != string.Empty)
            {
                // Dashes are stripped, and backslashes and single quotes are doubled, before the
                // number goes inside the quoted literal.
                parameter += string.Format(" AND m.dealnum = '{0}'", txtDealListNum.Text.Replace("-", "").Replace("\\", "\\\\").Replace("'", "''"));
            }
            else
            {
                // Without a deal number the date range always applies. The schedule filter applies
                // only when an item after the top ALL entry is chosen.
                parameter += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);

                if (cmbSCHcode.SelectedIndex > 0)
                {
                    parameter += " AND m.s_nidx = " + cmbSCHcode.SelectedValue.ToString();
                }

                // Status filter 1 lists uninspected orders that are shipped (receipt_yn 1), 2
                // lists uninspected orders not yet shipped, and 3 lists inspected orders.
                if (cmbRemainder.SelectedIndex == 1)
                {
                    parameter += " AND m.decide_state = 0 AND m.receipt_yn = 1";
                }
                else if (cmbRemainder.SelectedIndex == 2)
                {
                    parameter += " AND m.decide_state = 0 AND m.receipt_yn = 0";
                }
                else if (cmbRemainder.SelectedIndex == 3)
                {
                    parameter += " AND m.decide_state = 2";
                }
            }
            #endregion

            queryStr = "SELECT";
            queryStr += " m.midx, m.dealdate, m.dealnum, m.ccode, m.remarks";
            queryStr += ", m.s_nidx";
            queryStr += ", m.ocode, m.dealseq, m.receipt_date";
            queryStr += ", m.receipt_yn, m.acnt_stat, m.accountbook_code";
            queryStr += ", m.data_created, m.data_creator, m.data_updated, m.data_updater";
            queryStr += ", c.comp_name, c.comp_alias, c.ceo_name, m.decide_state";
            // The inner join with sale_d means an order with no lines is not listed. cnt is its
            // line count, and each sum adds that order's line quantities or amounts.
            queryStr += ", COUNT(*) AS cnt, SUM(d.qty) AS sumqty, SUM(d.sup_amt) AS sumsup, SUM(d.vat) AS sumvat, SUM(d.tot_amt) AS sumtot";
            // The schedule name comes from a left join, so orders without a schedule still appear
            // with an empty name. ExportToBuyDetail later adds this name to the line remarks.
            queryStr += ", IFNULL(h.name, '') AS sname";

            queryStr += " FROM sale_m AS m";
            queryStr += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            queryStr += " INNER JOIN customers AS c ON m.ccode = c.code";
            queryStr += " LEFT JOIN han_schedules_ord_m AS h ON m.s_nidx = h.nidx";

            queryStr += parameter;

            queryStr += " GROUP BY";
            queryStr += " m.midx, m.dealdate, m.dealnum, m.ccode, m.remarks, m.s_nidx, m.ocode, m.dealseq, m.receipt_date,";
            queryStr += " m.data_created, m.data_creator, m.data_updated, m.data_updater, c.comp_name, c.comp_alias, c.ceo_name, m.decide_state, m.receipt_yn, IFNULL(h.name, '') ";
            queryStr += " ORDER BY m.dealdate, m.midx";

            if (m_dtMast != null)
                m_dtMast.Dispose();

            m_dtMast = GVar.Db.GetDataTable(queryStr, true);

            // The primary key on midx lets rows be found by order id. A zero-row result is still
            // bound, so the grid empties.
            GVar.Db.CreateTablePrimaryKey(m_dtMast, "midx");
            
            dataGrid1.ItemsSource = m_dtMast;

            // With no rows a short message is shown and focus stays where it was. Otherwise the
            // master grid takes focus.
            if (m_dtMast.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
                return;
            }

            dataGrid1.View.Focus();
        }

        // 디테일 그리드 검색해서 디스플레이
        private void RefreshData_Det(System.Data.DataRowView _rowv)
        {
            // Lines are cleared first, so a null row leaves an empty detail grid rather than the
            // previous order's lines.
            ClearDetailGrids();
            if (_rowv == null)
                return;

            // midx is unboxed directly as int, so the column must arrive as a 32-bit integer.
            int iMidx = (int)(_rowv["midx"]);
            RefreshData_Det_Sub(iMidx);
        }

        // 디테일 그리드 초기화
        private void ClearDetailGrids()
        {
            // Clear removes the rows but keeps the table bound to dataGrid2. Before any order has
            // been shown there is no table, and nothing happens.
            if (m_dtDet != null)
            {
                m_dtDet.Clear();
            }
        }

        // 디테일 그리드 가져오기
        private void RefreshData_Det_Sub(int _midx)
        {
            #region Query 작성

            StringBuilder strSql = new StringBuilder();

            // Loads every line of one order, in seq order, with product codes and pack sizes from
            // product_m. A line whose product code has no product_m row is dropped by the inner
            // join.
            strSql.Append("SELECT d.*");
            strSql.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit");
            strSql.AppendFormat(" FROM {0} AS d", "sale_d");
            strSql.Append(" INNER JOIN product_m p ON d.pcode = p.code");
            strSql.AppendFormat(" WHERE d.midx = {0}", _midx);
            strSql.Append(" ORDER BY d.seq");

            string queryStr = strSql.ToString();

            if (m_dtDet != null)
                m_dtDet.Dispose();

            m_dtDet = GVar.Db.GetDataTable(queryStr, true);

            dataGrid2.ItemsSource = m_dtDet;

            #endregion
        }

        private void SaveColumnDefinition()
        {
            // Actual pixel heights are stored here, and InitSpread turns them back into star
            // weights.
            m_cfgForm.SetValue("gridrow1Height", gridrow1.ActualHeight.ToString());
            m_cfgForm.SetValue("gridrow2Height", gridrow2.ActualHeight.ToString());
        }

        #region dataGrid & dataView event
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            dataGrid1.RowChangedSelection(e);   // 열 선택 색상 변경

            // 그리드에서 새로운 아이템이 없으면
            if (e.NewItem == null)
            {
                // With no current item, for example after an empty search, the detail grid is
                // emptied instead of reloaded.
                ClearDetailGrids();
                return;
            }

            // 마스터 그리드에서 데이터를 가져오기
            RefreshData_Det(e.NewItem as DataRowView);
        }

        // 특정 열 레이블 변경
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Fills the unbound status column from decide_state and receipt_yn. State 0 with
            // receipt 1 shows shipped, state 0 with receipt 0 shows awaiting shipment, and state 2
            // shows inspected. Any other state, or a null decide_state, shows an empty string.
            if (e.IsGetData && e.Column == col_decide_state_name)
            {
                string sDecId = string.Empty;
                if (e.GetListSourceFieldValue("decide_state") != System.DBNull.Value)
                {
                    int iDecId = Convert.ToInt32(e.GetListSourceFieldValue("decide_state"));
                    int iRecv = Convert.ToInt32(e.GetListSourceFieldValue("receipt_yn"));

                    if (iDecId == 0 && iRecv == 1)
                    {
                        sDecId = "출고";
                    }
                    else if (iDecId == 0 && iRecv == 0)
                    {
                        sDecId = "출고대기";
                    }
                    else if (iDecId == 2)
                    {
                        sDecId = "검수";
                    }
                }
                e.Value = sDecId;
            }
        }

        #endregion


        private void btnBatchSale_Click(object sender, RoutedEventArgs e)
        {
            // Errors from the previous batch are discarded before this one starts.
            m_dtTable_Err.Clear();
            if (!TransValidSale())
            {
                return;
            }
            if (MsgBox.ShowYesNo("정말 선택한 발주자료의 [검수완료] 처리를 하시겠습니까?\n\n이미 검수된 자료는 건너뜁니다", "검수처리") == MessageBoxResult.No)
            {
                return;
            }

            m_nRow_Cust = null;
            // Reloads the head-office customer row for this batch. The result is null unless
            // exactly one customer matches m_iHead_Ccode.
            m_nRow_Cust = GetCustInfo();

            BatchSale();

        }
        private void BatchSale()
        {

            ShopMallOrderToSaleDialog dialog = new ShopMallOrderToSaleDialog(false, true, true);  // 검수처리 체크 true
            dialog.Owner = this.Owner;
            dialog.m_iOcode = m_iOcode;

            // 검수일자 선택
            dialog.m_bInspectionYn = true;   // 검수일자(오늘날짜) 표시

            // The dialog supplies the inspection date and the storehouse code used for every
            // voucher in this batch. Cancelling ends the batch before anything is written.
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            DateTime destDate = dialog.ResultDate;
            int scode = dialog.ResultStorehouseCode;
            // --> 검수일자

            Double total = Double.Parse(dataGrid1.SelectedItems.Count.ToString());  // total count

            // The progress maximum is the whole selection, but only eligible rows advance it, so
            // the bar can stop short of full.
            int _iCount = 0;   //데이터 카운트 변수
            int _iRowCnt = 0;  // 처리된 행 갯수

            MjWpfForms.ProgressDialog dialogp = new MjWpfForms.ProgressDialog();

            dialogp.Show(this.Owner, "발주자료 검수처리중...", total);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var rowv in dataGrid1.SelectedItems)
                {
                    DataRow row = (rowv as System.Data.DataRowView).Row;

                    // Only decide_state 0 rows that are already shipped (receipt_yn true) are
                    // processed, as in the validity check.
                    if (int.Parse(row["decide_state"].ToString()) == 0 && (bool)row["receipt_yn"])
                    {
                        dialogp.Increase();
                        _iRowCnt++;

                        // Each order is converted on its own. A failure does not stop the loop,
                        // and its reasons go to m_dtTable_Err.
                        if (Trans_Main(row, destDate, scode) == true)
                        {
                            _iCount++;
                        }
                    }
                }
            }
            dialogp.Close();

            // The error list opens whenever any error row was recorded, even if some orders
            // succeeded. For example, with 5 selected, 3 shipped and uninspected, and 2 converted,
            // the summary reads 처리대상 3건 중 2건 성공 and the dialog lists the failure.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + _iRowCnt.ToString() + "건 중 " + _iCount.ToString() + "건 성공");
                }
                else
                {
                    MjWpfForms.FloatMsg.Show("※ 처리대상 " + _iRowCnt.ToString() + "건 중 " + _iCount.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + _iRowCnt.ToString() + "건 중 " + _iCount.ToString() + "건 성공", this, false, 1000);
            }
        }
        // 내부소스 ::거래명세서 발주자료를 매입 매출
        private bool Trans_Main(DataRow _nRow, DateTime _destDate, int _scode)
        {
            // Converts one order: it reads the lines, inserts a purchase master, copies each line
            // into it, then links the order to the voucher and marks the order inspected. A master
            // failure returns before anything else is written. A line or link failure calls
            // BuyDelRollBack to remove what was already written.
            int _iNidx = -1; // 매입자료 생성row

            DataTable dtSale_d = null; // 매출 디테일
            // Lines are read directly from sale_d for this order rather than from the detail grid,
            // so the conversion does not depend on which row is focused.
            dtSale_d = GVar.Db.GetDataTable("SELECT a.* FROM sale_d AS a WHERE a.midx = " + _nRow["midx"].ToString() + " ORDER BY a.seq", true, true);

            if (dtSale_d == null)
            {
                SetErrDataTable(_nRow, "거래번호: [" + _nRow["dealnum"].ToString() + "] 자료의 상세자료를 가져오지 못하였습니다.");
                return false;
            }
            if (dtSale_d.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "거래번호: [" + _nRow["dealnum"].ToString() + "] 자료의 상세자료를 가져오지 못하였습니다.");
                return false;
            }

            DataRow dtRowMst = null;
            // The master row is created on an empty table of the BUY-mode master table, so its
            // columns match what InsertRow expects.
            TableBase dbMst = new SaleMstTable(GVar.Db, BizMode.BUY);
            DataTable dtBuyMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
            dtRowMst = dbMst.GetNewRow(dtBuyMst);

            // ExportToBuyMaster records its own message when validation fails, so that case leaves
            // two error rows for the same order, the second added below.
            _iNidx = ExportToBuyMaster(dbMst, dtRowMst, _nRow, _destDate);

            if (_iNidx == -1)
            {
                SetErrDataTable(_nRow, "거래번호: [" + _nRow["dealnum"].ToString() + "] 자료 매입처리시 오류발생!");
                return false;

            }

            #region 매입 디테일 처리
            TableBase dbSale_d = null;
            DataTable dtBuyDet = null;

            dbSale_d = new SaleDetTable(GVar.Db, BizMode.BUY);
            // A single empty table holds every new line row. Each row is created with GetNewRow
            // before its fields are filled.
            dtBuyDet = GVar.Db.GetEmptyDataTable(dbSale_d.TableName);

            foreach (DataRow row in dtSale_d.Rows)
            {
                DataRow dtRowDet = dbSale_d.GetNewRow(dtBuyDet);

                // Arguments, in order: the sale line, the new purchase line, the purchase master
                // row, the line table, the order row from the grid, and the storehouse.
                if (ExportToBuyDetail(row, dtRowDet, dtRowMst, dbSale_d, _nRow, _scode) == false)
                {
                    SetErrDataTable(_nRow, "거래번호: [" + _nRow["dealnum"].ToString() + "] 자료 매입처리시 오류발생!");
                    BuyDelRollBack(_nRow, _iNidx);
                    return false;
                }
            }
            #endregion

            // 발주 검수 연결 테이블 입력
            if (!InsertSyncBuy(dtRowMst, _nRow))
            {
                SetErrDataTable(_nRow, "거래번호: [" + _nRow["dealnum"].ToString() + "] 자료 매입처리시 오류발생!");
                BuyDelRollBack(_nRow, _iNidx);
                return false;
            }

            return true;
        }
        // 매입 전표 마스터에 넣기
        private int ExportToBuyMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Buy, DateTime _destDate)
        {
            // The purchase is dated on the inspection date chosen in the dialog, not on the order
            // date.
            _dtRowMst["dealdate"] = _destDate;
            // 원장 거래처
            _dtRowMst["ccode"] = m_iHead_Ccode;
            // The customer is the head-office supplier code and ocode is the branch office, so the
            // voucher records the branch's purchase from the head office.
            _dtRowMst["ocode"] = m_iOcode;
            _dtRowMst["input_type"] = DataInputPath.SALE_AUTO_BUY;
            // The schedule index is copied only when the order has one.
            if (_nRow_Buy["s_nidx"] != DBNull.Value && _nRow_Buy["s_nidx"].ToString() != string.Empty)
            {
                _dtRowMst["s_nidx"] = _nRow_Buy["s_nidx"];
            }
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Validation uses the ADDNEW rules. A validation failure returns -1 without inserting
            // anything. An insert failure also returns -1 but adds no error row of its own.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Buy, "거래번호 : [" + _nRow_Buy["dealnum"].ToString() + "] 매입등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Buy, "거래번호 : [" + _nRow_Buy["dealnum"].ToString() + "] 매입등록시 유효성점검실패");
                }
                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst))
            {
                return -1;
            }

            // The midx read back after InsertRow is what the lines, the link row and any rollback
            // refer to.
            return (int)_dtRowMst["midx"];

        }
        // 매입 전표 디테일에 넣기
        private bool ExportToBuyDetail(DataRow _nRow, DataRow _dtRowBuyDet, DataRow _dtRowBuyMst, TableBase _dbBuyDet, DataRow _dtRowMst, int _scode)
        {
            // Each line points to the new master and copies quantity, price, amounts, tax type and
            // box, bowl and piece quantities from the sale line unchanged, so the purchase totals
            // equal the order's.
            _dtRowBuyDet["midx"] = _dtRowBuyMst["midx"];
            _dtRowBuyDet["pcode"] = _nRow["pcode"];
            _dtRowBuyDet["pname"] = _nRow["pname"];
            _dtRowBuyDet["pnorm"] = _nRow["pnorm"];
            _dtRowBuyDet["qty"] = _nRow["qty"];
            _dtRowBuyDet["price"] = _nRow["price"];
            _dtRowBuyDet["sup_amt"] = _nRow["sup_amt"];
            _dtRowBuyDet["vat"] = _nRow["vat"];
            _dtRowBuyDet["dc"] = _nRow["dc"];
            _dtRowBuyDet["tot_amt"] = _nRow["tot_amt"];
            _dtRowBuyDet["tax_type"] = _nRow["tax_type"];

            _dtRowBuyDet["box_qty"] = _nRow["box_qty"];
            _dtRowBuyDet["bowl_qty"] = _nRow["bowl_qty"];
            _dtRowBuyDet["pce_qty"] = _nRow["pce_qty"];

            // The remarks name the order's deal number and, when present, its schedule name. With
            // deal number A and schedule S the text is 발주 거래번호 [A] [S].
            string sRemarks = "발주 거래번호 [" + _dtRowMst["dealnum"].ToString() + "]";
            if (!string.IsNullOrEmpty(_dtRowMst["sname"].ToString()))
            {
                sRemarks = sRemarks + " [" + _dtRowMst["sname"].ToString() + "]";
            }

            _dtRowBuyDet["remarks"] = sRemarks;
            // Every line gets the storehouse chosen in the dialog.
            _dtRowBuyDet["scode"] = _scode;
            _dtRowBuyDet["input_type"] = DataInputPath.SALE_AUTO_BUY;
            _dtRowBuyDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowBuyDet["data_updater"] = GVar.LoginUser.UserCode;

            // The error message here uses the order's deal number; the midx comes from the sale
            // line, which equals the order's midx.
            if (!_dbBuyDet.IsValidInput(SaveMode.ADDNEW, _dtRowBuyDet))
            {
                if (_dbBuyDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "거래번호: [" + _dtRowMst["dealnum"].ToString() + "] 매입등록시 유효성점검실패[" + _dbBuyDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "거래번호: [" + _dtRowMst["dealnum"].ToString() + "] 매입등록시 유효성점검실패");
                }
                return false;
            }
            // InsertRow receives the master row along with the line.
            if (!_dbBuyDet.InsertRow(_dtRowBuyDet, _dtRowBuyMst))
            {
                return false;
            }
            return true;
        }


        // 매입처리
        private bool TransValidSale()
        {
            // Checks that a search has been run and that at least one selected order is
            // uninspected and shipped. The loop stops at the first such row; BatchSale filters
            // each row again.
            int rowCnt = 0;
            // 유효성검사
            if (m_dtMast == null)
            {
                MessageBox.Show("검색된 발주자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[검수]를 처리할 발주자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // 검수완료 안된 발주자료 있는 확인
            rowCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var rowv in dataGrid1.SelectedItems)
                {
                    DataRow row = (rowv as System.Data.DataRowView).Row;

                    if (int.Parse(row["decide_state"].ToString()) == 0 && (bool)row["receipt_yn"])
                    {
                        rowCnt++;
                        break;
                    }
                }
            }
            if (rowCnt == 0)
            {
                MessageBox.Show("[검수]를 처리할 발주자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        // 본사 거래처 정보 가져오기
        private DataRow GetCustInfo()
        {
            // Reads the head-office supplier's customer row, with sale_price_no returned as
            // price_no.
            string strSql = string.Empty;

            DataTable dt = null;
            DataRow row = null;

            strSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, a.buy_dcrate, a.sale_dcrate FROM customers AS a";
            strSql += " WHERE ";
            strSql += " a.code = " + m_iHead_Ccode.ToString();

            dt = GVar.Db.GetDataTable(strSql, true, true);
            if (dt == null)
            {
                return null;
            }
            // Only an exact single match is returned. Zero or several rows give null.
            if (dt.Rows.Count == 1)
            {
                row = dt.Rows[0];
            }

            return row;
        }


        private void BuyDelRollBack(DataRow _nRow, int _iNidx)
        {
            // Undoes a partly created purchase voucher with midx _iNidx. If it has no lines yet,
            // only an empty master and any link row are removed. Otherwise every line is deleted
            // first, then the master once buy_d has none left, then the link.
            string strSql = string.Empty;
            bool flager = false;

            DataTable dt;

            strSql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            strSql += " FROM buy_m AS a";
            strSql += " INNER JOIN buy_d AS b ON a.midx = b.midx";
            strSql += " WHERE";
            strSql += " b.midx = " + _iNidx.ToString();

            // A null result returns without deleting anything.
            dt = GVar.Db.GetDataTable(strSql, true, false);
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)  // 연결된 매입정보 없음
            {
                flager = true;
            }

            SaleMstTable dbBuyMst = new SaleMstTable(GVar.Db, BizMode.BUY);
            SaleDetTable dbBuyDet = new SaleDetTable(GVar.Db, BizMode.BUY);

            if (flager == true) // 매입자료 처리할 경우
            {
                // Master deletion depends on buy_d having no rows for this voucher, counted again
                // in the database.
                if (GVar.Db.GetRowCount("buy_d", "midx = " + _iNidx.ToString(), true) == 0)    // 전표에 다른 품목이 없으면
                {
                    dbBuyMst.DeleteEmptyMaster(_iNidx);   // 마스터도 삭제
                }
                // Rollback can run before InsertSyncBuy has written a link, and the silent delete
                // covers both cases.
                strSql = "DELETE FROM han_decide_sync";
                strSql += " WHERE";
                strSql += " midx_buy = " + _iNidx.ToString();

                GVar.Db.ExecuteNonQuerySilent(strSql);

                return;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Lines are deleted by voucher midx and line seq. The result is not checked here.
                dbBuyDet.DeleteRow(_iNidx.ToString(), dt.Rows[i]["seq"].ToString(), true);
            }

            // 등록된 품목 다 지워진 경우 마스터도 삭제
            if (GVar.Db.GetRowCount("buy_d", "midx = " + _iNidx.ToString(), true) == 0)    // 전표에 다른 품목이 없으면
            {
                dbBuyMst.DeleteEmptyMaster(_iNidx);   // 마스터도 삭제
            }

            // 발주 검수 연결 테이블 삭제
            strSql = "DELETE FROM han_decide_sync";
            strSql += " WHERE";
            strSql += " midx_buy = " + _iNidx.ToString();

            GVar.Db.ExecuteNonQuerySilent(strSql);
        }

        // 발주 검수 연결 테이블 Insert
        private bool InsertSyncBuy(DataRow _BuyRow, DataRow _SaleRow)
        {
            string strSql = string.Empty;

            // The link row pairs the order midx with the new purchase midx. The double-click
            // handler and BuyDel look it up by midx_sale.
            strSql = "INSERT INTO `han_decide_sync` (`midx_sale`, `midx_buy`) VALUES (";
            strSql += " " + _SaleRow["midx"].ToString();
            strSql += " ," + _BuyRow["midx"].ToString();
            strSql += ")";

            // If the link insert fails, this returns before decide_state is set, so the order
            // stays uninspected. Trans_Main then removes the voucher and counts the order as
            // failed.
            if (GVar.Db.ExecuteNonQuery(strSql) < 0)
            {
                return false;
            }

            // Sets the order to inspected (2). Assigning data_updated to itself keeps that
            // column's value unchanged by this update.
            strSql = "UPDATE sale_m AS a SET";
            strSql += " a.decide_state = 2";
            strSql += " , a.data_updated = a.data_updated";
            strSql += " WHERE";
            strSql += " a.midx = " + _SaleRow["midx"].ToString();

            // The grid row changes only if the database update touched a row. AcceptChanges keeps
            // the row from being marked modified. The method returns true either way.
            if (GVar.Db.ExecuteNonQuerySilent(strSql) > 0)
            {
                _SaleRow["decide_state"] = 2;
                _SaleRow.AcceptChanges();
            }


            return true;
        }





        // 검수취소 처리
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Errors from the previous cancel batch are cleared first.
            m_dtTable_Err.Clear();

            if (!TransDelValid())
            {
                return;
            }

            if (MsgBox.ShowYesNo("정말 선택한 발주자료의 [검수취소] 작업을 실행하시겠습니까?\n검수 후 생성된 매입자료도 자동 삭제됩니다", "검수취소") == MessageBoxResult.No)
            {
                return;
            }

            BatchDel();
        }

        // 검수취소 처리 배치
        private void BatchDel()
        {
            // The progress maximum is the whole selection; only inspected rows advance it.
            Double total = Double.Parse(dataGrid1.SelectedItems.Count.ToString());  // total count

            int _iCount = 0;   //데이터 카운트 변수
            int _iRowCnt = 0;  // 처리된 행 갯수

            MjWpfForms.ProgressDialog dialogp = new MjWpfForms.ProgressDialog();

            dialogp.Show(this.Owner, "검수취소처리중...", total);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var rowv in dataGrid1.SelectedItems)
                {
                    DataRow row = (rowv as System.Data.DataRowView).Row;

                    // Only inspected orders are cancelled. Other rows in the selection are skipped
                    // without an error row.
                    if (int.Parse(row["decide_state"].ToString()) == 2)
                    {
                        dialogp.Increase();
                        _iRowCnt++;

                        if (BuyDel(row) == true)
                        {
                            _iCount++;
                        }
                    }
                }
            }
            dialogp.Close();

            // Unlike BatchSale, the outcome is chosen by comparing counts. Any failed order opens
            // the error list; when all succeed, a short message shows and focus returns to the
            // grid.
            if (_iRowCnt == _iCount)
            {
                MjWpfForms.FloatMsg.Show("※ 처리대상 " + _iRowCnt.ToString() + "건 중 " + _iCount.ToString() + "건 성공", this, false, 1000);
                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + _iRowCnt.ToString() + "건 중 " + _iCount.ToString() + "건 성공");
            }

        }

        private bool BuyDel(DataRow _nRow)
        {
            // Cancels one inspection. With no link row nothing is deleted, and the order is simply
            // reset through DelSyncBuy, which counts as success.
            string strSql = string.Empty;
            DataTable dt;
            DataTable dtBuy;

            bool _isdel = false;
            string _saleid = _nRow["midx"].ToString();  // 발주자료 Primary Key 
            string _buyid = string.Empty;  // 매입자료 Primary Key

            strSql = "SELECT a.midx_buy FROM han_decide_sync AS a WHERE a.midx_sale = " + _saleid;

            dt = GVar.Db.GetDataTable(strSql, true, false);

            if (dt != null && dt.Rows.Count > 0)
            {
                _isdel = true;
                _buyid = dt.Rows[0]["midx_buy"].ToString();
            }

            if (_isdel == true)
            {
                strSql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
                strSql += " FROM buy_m AS a";
                strSql += " INNER JOIN buy_d AS b ON a.midx = b.midx";
                strSql += " WHERE";
                strSql += " b.midx = " + _buyid;

                dtBuy = GVar.Db.GetDataTable(strSql, true, false);
                if (dtBuy == null)
                {
                    // If the linked voucher cannot be read or has no lines, the order is still
                    // reset and unlinked, but the result is false and an error row is recorded.
                    DelSyncBuy(_nRow);
                    SetErrDataTable(_nRow, "연결된 매입자료가 없습니다.");
                    return false;
                }
                if (dtBuy.Rows.Count == 0)  // 연결된 매입정보 없음
                {
                    DelSyncBuy(_nRow);
                    SetErrDataTable(_nRow, "연결된 매입자료가 없습니다.");
                    return false;
                }

                // Vouchers dated on or before the last closing date are refused. One dated on the
                // closing day itself is refused; one dated the day after passes.
                if (DateTime.Compare((DateTime)dtBuy.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    SetErrDataTable(_nRow, "마감된 자료는 검수취소 불가");
                    return false;
                }

                SaleMstTable dbMst = new SaleMstTable(GVar.Db, BizMode.BUY);
                SaleDetTable dbDet = new SaleDetTable(GVar.Db, BizMode.BUY);

                // Lines are deleted one at a time. The first failure stops the loop and returns
                // false, with the earlier lines already gone and the link kept.
                for (int i = 0; i < dtBuy.Rows.Count; i++)
                {
                    if (!dbDet.DeleteRow(_buyid, dtBuy.Rows[i]["seq"].ToString(), true))
                    {
                        SetErrDataTable(_nRow, "매입자료 삭제중 오류가 발생하였습니다.");
                        return false;
                    }
                }

                // 해당 전표에 다른 품목이 없으면 해당 마스터도 삭제
                if (GVar.Db.GetRowCount("buy_d", "midx = " + _buyid, true) == 0)
                {
                    // The master is removed only when buy_d has no line left for it.
                    dbMst.DeleteEmptyMaster(int.Parse(_buyid));
                }
            }

            // 발주 검수 연결 삭제
            DelSyncBuy(_nRow);

            return true;

        }

        private void DelSyncBuy(DataRow _nRow)
        {
            // Removes every link row for the order, then resets decide_state to 0 without changing
            // data_updated, and mirrors that on the grid row. The SQL results are not checked.
            string strSql = string.Empty;
            // 발주 검수 연결 테이블 삭제
            strSql = "DELETE FROM han_decide_sync WHERE midx_sale = " + _nRow["midx"].ToString();
            GVar.Db.ExecuteNonQuerySilent(strSql);

            // 발주자료 포기 처리
            strSql = "UPDATE sale_m AS a SET";
            strSql += " a.decide_state = 0";
            strSql += " , a.data_updated = a.data_updated";
            strSql += " WHERE";
            strSql += " a.midx = " + _nRow["midx"].ToString();

            GVar.Db.ExecuteNonQuerySilent(strSql);

            _nRow["decide_state"] = 0;
            _nRow.AcceptChanges();
        }

        private bool TransDelValid()
        {
            // Same checks as TransValidSale, except that it looks for at least one selected
            // inspected (state 2) order.
            int rowCnt = 0;
            // 유효성검사
            if (m_dtMast == null)
            {
                MessageBox.Show("검색된 발주자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }


            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[검수취소]를 처리할 발주자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // 검수완료 된 발주자료 있는 확인
            rowCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var rowv in dataGrid1.SelectedItems)
                {
                    DataRow row = (rowv as System.Data.DataRowView).Row;

                    if (int.Parse(row["decide_state"].ToString()) == 2)
                    {
                        rowCnt++;
                        break;
                    }
                }
            }
            if (rowCnt == 0)
            {
                MessageBox.Show("[검수취소]를 처리할 발주자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            return true;
        }
        // 에러메세지 처리
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // midx is stored as text. Rows from sale_d carry their order's midx, so every error
            // row names an order.
            DataRow dr = m_dtTable_Err.NewRow();
            dr["midx"] = _nRow["midx"].ToString();
            dr["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(dr);
        }
        private void ShowErrDataTable(string _sMsg)
        {
            // The dialog gets the shared error table itself together with the summary line. It is
            // modal, so the batch returns only after the dialog closes.
            SLinkerErrDialog dialog = new SLinkerErrDialog(8);

            dialog.m_dtTable = m_dtTable_Err;
            dialog.m_TotalMsg = _sMsg;
            dialog.Owner = this.Owner;

            dialog.ShowDialog();
        }
    }
}
