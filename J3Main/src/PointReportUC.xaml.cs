/*
 * Builds a per-customer point ledger report over a date range for one office. On load it
 * configures the customer and product search boxes, sets the date range to whole months, fills the
 * office and manager-type combos and formats the grid. A query gathers point-bearing sales lines,
 * payments, adjustments, review rewards and a carried-over opening balance into one table. It then
 * adds a subtotal row per customer, blanks zero cells, binds the grid and, when an option flag is
 * on, writes a running balance into each row. Search results and combo changes re-run the query
 * through the query button's click event, and closing saves the form settings and grid layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Printing;

using MjLib;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// 고객별 포인트 관리대장
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PointReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the latest query, bound to dataGrid1 and changed in place by AddSubTotal and
        /// CalculateBalance; the previous table is disposed before each new query replaces it.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Per-user settings for this form, keyed by the class name; it holds the saved
        /// manager-type index and the running-balance flag, and is shared with the option window.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up with the ID of m_cfgForm, so the form config must exist
        /// before this one can be read.
        /// </summary>
        IConfigManager m_cfgGrid;

        #region "Loaded"
        /// <summary>
        /// The form config is loaded first because the grid config is found through its ID.
        /// </summary>
        public PointReportUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// If the common load step fails, the form closes before any control is configured.
        /// Otherwise it sets up the search boxes, date range, combos and grid, in that order.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (LoadedCommon(m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            //고객 검색창 설정
            CustomersFindWindow.Params iParam = new CustomersFindWindow.Params("");
            // Customer search allows several customers at once, so later queries may receive a
            // multi-code condition instead of a single code.
            iParam.IsAllowMultiSelect = true;
            iParam.Ocode = GVar.LoginUser.OfficeCode;
            iParam.BizMode = BizMode.SALE;
            fbCustomers.Parms = iParam;

            //상품 검색창 설정
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                // A PC-level flag chooses one of three product search windows. Each gets the same
                // settings: multi-select on, the quantity view off and the login office.
                // fbProduct_GotFocus repeats this choice later.
                ProductDalvazoFindWindow.Params iPara = new ProductDalvazoFindWindow.Params("");
                iPara.IsAllowMultiSelect = true;
                iPara.IsMultiQtyView = false;
                iPara.Ocode = GVar.LoginUser.OfficeCode;
                fbProduct.Parms = iPara;
            }
            else
            {
                // When the first flag is off, a second PC flag picks between the full and the
                // informal product search window.
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
                {
                    ProductFindWindow.Params iPara = new ProductFindWindow.Params("");
                    iPara.IsAllowMultiSelect = true;
                    iPara.IsMultiQtyView = false;
                    iPara.Ocode = GVar.LoginUser.OfficeCode;
                    fbProduct.Parms = iPara;
                }
                else
                {
                    ProductInformalFindWindow.Params iParam2 = new ProductInformalFindWindow.Params("");
                    iParam2.IsAllowMultiSelect = true;
                    iParam2.IsMultiQtyView = false;
                    iParam2.Ocode = GVar.LoginUser.OfficeCode;
                    fbProduct.Parms = iParam2;
                }
            }

            //일자
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Snaps the range to whole months. Start day 17 becomes day 1 through AddDays(-16).
            // For the end, March 15 moves a month to April 15, and subtracting that date's day
            // number (15) gives March 31. January 31 moves to February 28 in a common year, and
            // minus 28 days gives January 31.
            dtpDate.SelectedDate2 = (dtpDate.SelectedDate2.AddMonths(1)).AddDays(-(dtpDate.SelectedDate2.AddMonths(1)).Day);

            //Combo 데이터 Set
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {   //본사가 매장 모두 보기
                Modules.FillComboBoxUtil.Fill(this.cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""), Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                Modules.FillComboBoxUtil.Fill(this.cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            //특정 DB 사용자만 담당자 조건 표시
            if (GVar.Db.DbUser == "cyridex" || GVar.Db.DbUser == "dalvalia")
            {
                // The manager filter panel is shown only for two specific database user names. For
                // everyone else it stays in its default state.
                this.dpChargeCode.Visibility = Visibility.Visible;
            }

            // The index of each item picks the customer column used for the manager filter: 0
            // filters on charge_code and 1 on charge_code2.
            var p_coll = new List<KeyValuePair<int, string>>();
            p_coll.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            p_coll.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            this.CmbUserType.ItemsSource = p_coll;
            // Restores the last chosen manager type from the form config, defaulting to 0. A
            // stored value that is not an integer makes int.Parse throw.
            this.CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", 0.ToString()).ToString());

            // The grid is styled last, after the combos and search boxes are ready.
            InitSpread();
        }

        //스프레드 초기화
        private void InitSpread()
        {
            // Applies the read-only view style and the saved grid layout. It then sets decimal
            // places: quantity and point columns use the quantity precision, and money columns use
            // the price precision from the database config.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.None, true);

            dataGrid1.SetColumnTypeNumber("boxqty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("receive_dc", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("receive_tot_amt", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("usepoint", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("savepoint", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("editpoint", GVar.ConfigDB.OptQtyDecNum, true);
            dataGrid1.SetColumnTypeNumber("basepoint", GVar.ConfigDB.OptQtyDecNum, true);
        }

        /// <summary>
        /// The view permission is checked only once the content has rendered. Without it the form
        /// closes; with it, focus goes to the date picker.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }

            this.dtpDate.Focus();
        }
        #endregion


        #region "Closing"
        /// <summary>
        /// Saves the form settings, including the manager type, and then the grid layout, so both
        /// come back the next time the form opens.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }
        #endregion


        #region "키이벤트"
        /// <summary>
        /// F5 runs the query, F7 prints, F8 exports to Excel and Escape closes. Each works only
        /// with no modifier key, and a matched key is marked handled so other controls do not react
        /// to it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion


        #region "출력"
        /// <summary>
        /// Printing needs the print permission; without it a message is shown and nothing prints.
        /// The printout is landscape, with the form title and the login office name in the header.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true) == false) {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjWpfControls.MjDataGridPrintContent iContent = new MjWpfControls.MjDataGridPrintContent();
            iContent.Header.Title = Title;
            iContent.Header.LeftText = GVar.LoginUser.OfficeName;
            iContent.IsLandscape = true;

            dataGrid1.PrintDialog(iContent, false, null);
        }
        #endregion


        #region "엑셀 내보내기"
        /// <summary>
        /// Exports the grid as it stands, including the subtotal rows and blanked zero cells.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }
        #endregion


        #region "닫기"
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion


        #region "조회"
        //조회
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor stays on until the end of the method; an exception along the way
            // leaves it unchanged.
            this.Cursor = Cursors.Wait;

            // GetSqlSelect returns a complete UNION query with no ORDER BY, so the order clause
            // can be appended here.
            string sql = GetSqlSelect();

            // Sorting by customer code, then date, then p_type and key puts each customer's
            // carryover row first: it has date 1900-01-01 and p_type 1. The rest follow by date,
            // with sales (2) before payments (3) before adjustments (4) on the same day.
            // AddSubTotal and CalculateBalance both depend on this order.
            sql = sql + "order by a.ccode, a.dealdate asc, a.p_type, a.key_type ";

            // Disposes the old table before the new one replaces it; the grid is rebound further
            // down.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            // Only the point columns are totaled into subtotal rows. The money and quantity
            // columns stay empty on those rows.
            var sumColumnName = new[] { "usepoint", "savepoint", "editpoint","basepoint" };

            // AddSubTotal reads row 0 to start its first group, so it must never run on an empty
            // table.
            if (m_dtTable.Rows.Count > 0)
            {
                // Groups by comp_name and writes the subtotal label into comp_name.
                AddSubTotal(m_dtTable, "comp_name", sumColumnName, "comp_name");

                //소계행 0 데이터를 NULL처리
                var numericColumnNames = new[] { "boxqty", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "amount", "receive_dc", "receive_tot_amt", "usepoint", "savepoint", "editpoint", "basepoint" };
                // Every row, detail or subtotal, has any cell whose text is exactly "0" in these
                // columns set to DBNull, so zeros show as blank cells. A value such as 0.5 or -3
                // is kept.
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    DataRow irow = m_dtTable.Rows[i];
                    for (int j = 0; j < numericColumnNames.Length; j++)
                    {
                        if (irow[numericColumnNames[j]].ToString() == "0")
                        {
                            irow[numericColumnNames[j]] = DBNull.Value;
                        }

                        // Commits the row so the blanked cells are not left as pending changes in
                        // the DataTable.
                        irow.AcceptChanges();
                    }
                }

            }

            //Grid Binding
            this.dataGrid1.ItemsSource = m_dtTable;

            //조회갯수
            if (m_dtTable.Rows.Count == 0) MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

            // The running balance is computed only when the form config holds exactly "True",
            // which is the text bool.ToString writes. It runs after binding, so the grid shows the
            // updated values.
            if (m_cfgForm.GetValue("내역별잔여포인트계산", false.ToString()) == "True")
            {
                //잔여포인트 계산
                CalculateBalance(m_dtTable);
            }

            // Restores the normal cursor once the query, subtotals and any balance pass are done.
            this.Cursor = Cursors.Arrow;
        }

        //조회쿼리
        private string GetSqlSelect()
        {
            // Builds one UNION ALL query from six branches that all share the column list of the
            // first branch. Each row carries a p_type: 1 is carryover, 2 is a sales line, 3 is a
            // payment, and 4 is an adjustment or review reward. key_type gives a stable order
            // within a day. Office, date range, customer, product and manager conditions are
            // repeated in each branch that uses them.
            string sql = string.Empty;

            //기본사항 매출(상품내역)
            sql = " select * , ";
            // The outer select adds a display date. The carryover branch uses 1900-01-01 as its
            // date, so those rows show a bracketed carryover label instead of a date.
            sql = sql + " CONVERT(case when dealdate = '1900-01-01' then '[전 기 이 월]' else dealdate end, char(20)) as dealdate_display from ";

            // Sales branch: one row per sale detail line. Quantity, price and amounts come from
            // the line, payment and adjustment columns are zero, and key_type is the sale master
            // index.
            sql = sql + " (select a.ccode, c.comp_name, a.dealdate, b.pname,b.pnorm,0 as boxqty,b.qty,b.price,b.sup_amt,b.vat,b.dc,b.tot_amt,0 as amount,0 as receive_dc, ";
            sql = sql + " 0 as receive_tot_amt,0 as usepoint,b.`savepoint`,0 as editpoint,0 as basepoint,2 as p_type, a.midx as key_type ";
            sql = sql + " from (((sale_m as a ";
            sql = sql + " inner join sale_d as b on a.midx = b.midx) ";
            // Joining customers with biztype <> 0 drops every customer whose biztype is 0 from the
            // report. The same join rule is used in every branch.
            sql = sql + " inner join customers as c on (a.ccode = c.code and c.biztype <> 0))";
            sql = sql + " inner join product_m as d on b.pcode = d.code) ";
            sql = sql + " where ";
            // The office condition is applied to both the document and the customer, so only
            // customers registered to the selected office appear.
            sql = sql + " a.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and c.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            // The date bounds are the picker's text values placed between quotes, and BETWEEN
            // includes both end dates.
            sql = sql + " and a.dealdate between '" + this.dtpDate.Text1 + "' and '" + this.dtpDate.Text2 + "' ";

            //고객검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                // A multi-selection, when present, wins over the single code. The multi-code
                // string is appended right after the column name, so it must already be a full
                // condition tail. A single code is compared with '='.
                if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                {
                    sql = sql + String.Format(" and a.ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                // Example: with a multi-code text of the form "in (..)", this yields "and a.ccode
                // in (..)".
                sql = sql + String.Format(" and a.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            //상품검색
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != "" && this.fbProduct.Code != null)
                {
                    sql = sql + String.Format(" and b.pcode = {0}", this.fbProduct.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and b.pcode {0}", this.fbProduct.ResultMutiCode);
            }

            //담당자
            if (this.CmbUserType.SelectedIndex == 0 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND c.charge_code = {0}", fbEmployees.Code);
            }
            else if (this.CmbUserType.SelectedIndex == 1 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
            }

            // Only sales lines that earned points are listed.
            sql = sql + " and b.`savepoint` <> 0 ";

            // UNION ALL keeps duplicate rows, so two identical entries both appear and both count
            // toward the totals.
            sql = sql + " union all ";

            //결제
            sql = sql + " select  ";
            // Payment branch: one row per receipt, with the received amount, discount, total and
            // both the used and saved points.
            sql = sql + " a.ccode, b.comp_name, a.dealdate, ";
            // The label depends on the receipt. A zero total with a discount is marked as a
            // discount deposit. When points were used, it is marked as a points-only deposit if
            // both total and discount are zero, or as the payment type name plus points otherwise.
            // All other receipts show just the payment type name.
            sql = sql + " case when a.total = 0 and a.dc <> 0 then '입금(할인)' ";
            sql = sql + " when a.usepoint <> 0 then ";
            sql = sql + " case when a.total = 0 and a.dc = 0 then '입금(포인트)' else CONCAT('입금(',c.name,')+포인트') end ";
            sql = sql + " else CONCAT('입금(',c.name,')') ";
            sql = sql + " end as pname, ";
            sql = sql + " '' as pnorm,0 as boxqty,0 as qty,0 as price,0 as sup_amt,0 as vat,0 as dc,0 as tot_amt,a.amount,a.dc as receive_dc, ";
            sql = sql + " a.total as receive_tot_amt,a.usepoint,a.`savepoint`,0 as editpoint,0 as basepoint,3 as p_type, a.nidx as key_type ";
            sql = sql + " from ((receive as a  ";
            sql = sql + " inner join customers as b on (a.ccode = b.code and b.biztype <> 0)) ";
            // The payment type name comes from the translated code dictionary, restricted to
            // category 6. GMod supplies the table name and an extra condition for the alias c.
            sql = sql + " inner JOIN " + GMod.GetTransTable("code_dictionary") + " as c on (a.dealtype = c.code and c.cate_code = 6" + GMod.GetTransWhr("c") + ")) ";
            sql = sql + " where ";
            sql = sql + " a.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and b.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and a.dealdate between '" + this.dtpDate.Text1 + "' and '" + this.dtpDate.Text2 + "' ";

            //고객검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                {
                    sql = sql + String.Format(" and a.ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and a.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            //담당자
            if (this.CmbUserType.SelectedIndex == 0 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND b.charge_code = {0}", fbEmployees.Code);
            }
            else if (this.CmbUserType.SelectedIndex == 1 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND b.charge_code2 = {0}", fbEmployees.Code);
            }

            // A receipt is listed only if it saved or used points.
            sql = sql + " and (a.`savepoint` <> 0 or a.usepoint <> 0) ";

            sql = sql + " union all ";

            //조정내역
            sql = sql + " select  ";
            // Plain adjustment branch: the adjusted amount goes into editpoint and the row is
            // labeled as a point adjustment.
            sql = sql + " a.ccode,b.comp_name,a.dealdate, '포인트조정' as pname,'' as pnorm,0 as boxqty,0 as qty,0 as price,0 as sup_amt,0 as vat,0 as dc,0 as tot_amt,0 as amount,0 as receive_dc, ";
            sql = sql + " 0 as receive_tot_amt,0 as usepoint,0 as savepoint,a.point as editpoint,0 as basepoint,4 as p_type, a.nidx as key_type ";
            // point_edit rows are split by their remarks text. Rows whose remarks mention a text
            // review or an image review are excluded here and listed by the next two branches with
            // their own labels.
            sql = sql + " from point_edit as a  ";
            sql = sql + " inner join customers as b on (a.ccode = b.code and b.biztype <> 0) ";
            sql = sql + " where ";
            sql = sql + " a.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and b.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and a.dealdate between '" + this.dtpDate.Text1 + "' and '" + this.dtpDate.Text2 + "' ";

            //고객검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                {
                    sql = sql + String.Format(" and a.ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and a.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            //담당자
            if (this.CmbUserType.SelectedIndex == 0 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND b.charge_code = {0}", fbEmployees.Code);
            }
            else if (this.CmbUserType.SelectedIndex == 1 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND b.charge_code2 = {0}", fbEmployees.Code);
            }


            //텍스트리뷰, 이미지리뷰 필터링
            sql += " AND (a.remarks NOT LIKE '%텍스트리뷰%' AND a.remarks NOT LIKE '%이미지리뷰%')";
            // The review filter above is added after the manager condition, so it applies to this
            // branch only.
            sql += " union all ";

            //texttreview
            sql = sql + " select  ";
            // Text review branch: the same point_edit columns as the plain adjustments, labeled as
            // a text review, with p_type 4.
            sql = sql + " a.ccode,b.comp_name,a.dealdate, '텍스트리뷰' as pname,'' as pnorm,0 as boxqty,0 as qty,0 as price,0 as sup_amt,0 as vat,0 as dc,0 as tot_amt,0 as amount,0 as receive_dc, ";
            sql = sql + " 0 as receive_tot_amt,0 as usepoint,0 as savepoint,a.point as editpoint,0 as basepoint,4 as p_type, a.nidx as key_type ";
            sql = sql + " from point_edit as a  ";
            sql = sql + " inner join customers as b on (a.ccode = b.code and b.biztype <> 0) ";
            sql = sql + " where ";
            sql = sql + " a.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and b.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and a.dealdate between '" + this.dtpDate.Text1 + "' and '" + this.dtpDate.Text2 + "' ";

            //고객검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                {
                    sql = sql + String.Format(" and a.ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and a.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            //담당자
            if (this.CmbUserType.SelectedIndex == 0 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND b.charge_code = {0}", fbEmployees.Code);
            }
            else if (this.CmbUserType.SelectedIndex == 1 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND b.charge_code2 = {0}", fbEmployees.Code);
            }

            // Only point_edit rows whose remarks contain the text review marker are taken here.
            sql += " AND a.remarks LIKE '%텍스트리뷰%'";

            sql = sql + " union all ";

            //imagetreview
            sql = sql + " select  ";
            // Image review branch: built the same way as the text review branch, but matching the
            // image review marker.
            sql = sql + " a.ccode,b.comp_name,a.dealdate, '이미지리뷰' as pname,'' as pnorm,0 as boxqty,0 as qty,0 as price,0 as sup_amt,0 as vat,0 as dc,0 as tot_amt,0 as amount,0 as receive_dc, ";
            sql = sql + " 0 as receive_tot_amt,0 as usepoint,0 as savepoint,a.point as editpoint,0 as basepoint,4 as p_type, a.nidx as key_type ";
            sql = sql + " from point_edit as a  ";
            sql = sql + " inner join customers as b on (a.ccode = b.code and b.biztype <> 0) ";
            sql = sql + " where ";
            sql = sql + " a.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and b.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and a.dealdate between '" + this.dtpDate.Text1 + "' and '" + this.dtpDate.Text2 + "' ";

            //고객검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                {
                    sql = sql + String.Format(" and a.ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and a.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            //담당자
            if (this.CmbUserType.SelectedIndex == 0 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND b.charge_code = {0}", fbEmployees.Code);
            }
            else if (this.CmbUserType.SelectedIndex == 1 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND b.charge_code2 = {0}", fbEmployees.Code);
            }

            // A remark that mentions both markers is listed in both review branches.
            sql += " AND a.remarks LIKE '%이미지리뷰%'";

            sql = sql + " union all ";

            //이월잔액
            sql = sql + " select  ";
            // Carryover branch: one row per customer, holding the opening point balance in the
            // basepoint position. The customer name comes from customers (bb), joined at the very
            // end.
            sql = sql + " a.ccode,bb.comp_name as comp_name, ";
            // The fixed date 1900-01-01 makes this row sort before any real entry and triggers the
            // carryover label in the outer select.
            sql = sql + " CONVERT('1900-01-01',date) as dealdate, ";
            sql = sql + " '' as pname,'' as pnorm,0 as boxqty,0 as qty,0 as price,0 as sup_amt,0 as vat,0 as dc,0 as tot_amt, ";
            // Sums the opening balance, p_type 1, key_type 0. The alias differs from basepoint,
            // but a UNION takes its column names from the first branch, so the value lands in
            // basepoint.
            sql = sql + " 0 as amount,0 as receive_dc,0 as receive_tot_amt,0 as usepoint,0 as savepoint,0 as editpoint,sum(a.base_pt) as base_pt,1 as p_type, 0 as key_type ";
            sql = sql + " from  ";
            // Inner part: opening balance = base amount A plus the sum of all point changes B
            // dated before the start date.
            sql = sql + " (select a.ccode, a.base_pt from  ";
            // ifnull turns a missing B into 0. Example: A = 100 with no earlier activity gives
            // 100; A = 100 with earlier B values of 20 and -5 gives 115.
            sql = sql + " (select a.ccode, a.base_pt_a + ifnull(sum(base_pt_b),0) as base_pt from ( ";
            //고객별이월급 A
            sql = sql + " select a.ccode, a.begin_pt as base_pt_a from customer_begin_balance as a ";
            sql = sql + " inner join customers as c on a.ccode=c.code ";
            // This part is narrowed only by the manager condition below; the customer and office
            // filters apply to the B part and the final join.
            sql = sql + " where a.yyyymm = 0 ";

            //담당자
            if (this.CmbUserType.SelectedIndex == 0 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND c.charge_code = {0}", fbEmployees.Code);
            }
            else if (this.CmbUserType.SelectedIndex == 1 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
            }

            // B is the sum of three sources before the start date: point adjustments, points saved
            // on sales lines, and saved minus used points on receipts.
            sql = sql + ") as a ";
            sql = sql + " left join  ";
            // Earlier adjustments enter B one row at a time, and the outer group by then adds them
            // to A.
            sql = sql + " (select ccode, point as base_pt_b from point_edit  ";
            sql = sql + " where  ";
            sql = sql + " ocode = " + this.cmbOffice.SelectedValue?.ToString();
            // A strict '<' keeps entries dated on the start date out of the carryover; those
            // appear as detail rows instead.
            sql = sql + " and dealdate <  '" + this.dtpDate.Text1 + "' ";

            //고객검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                {
                    sql = sql + String.Format(" and ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            sql = sql + " union all ";

            //매출
            sql = sql + " select  ";
            sql = sql + " a.ccode, ";
            // Earlier sales add their saved points per customer. The same customer and product
            // filters are applied so the carryover matches the detail rows.
            sql = sql + " sum(b.`savepoint`) as base_pt_b ";
            sql = sql + " from ((sale_m as a ";
            sql = sql + " inner join sale_d as b on a.midx = b.midx) ";
            sql = sql + " inner join customers as c on (a.ccode = c.code and c.biztype <> 0)) ";
            sql = sql + " where ";
            sql = sql + " a.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and c.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and a.dealdate <  '" + this.dtpDate.Text1 + "' ";

            //고객검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                {
                    sql = sql + String.Format(" and a.ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and a.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            //상품검색
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != "" && this.fbProduct.Code != null)
                {
                    sql = sql + String.Format(" and b.pcode = {0}", this.fbProduct.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and b.pcode {0}", this.fbProduct.ResultMutiCode);
            }

            //담당자
            if (this.CmbUserType.SelectedIndex == 0 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND c.charge_code = {0}", fbEmployees.Code);
            }
            else if (this.CmbUserType.SelectedIndex == 1 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
            }

            // Same condition as the detail sales branch: only lines that saved points.
            sql = sql + " and b.`savepoint` <> 0 ";
            sql = sql + " group by a.ccode ";
            // Next comes the earlier receipts part of B. Each customer contributes saved points
            // minus used points; for example, saved 30 and used 50 gives -20.
            sql = sql + " union all ";

            //결제
            sql = sql + " select ccode, sum(savepoint) - sum(usepoint) as base_pt_b from receive ";
            sql = sql + " where ";
            sql = sql + " ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and dealdate <  '" + this.dtpDate.Text1 + "' ";
            sql = sql + " and (savepoint <> 0 or usepoint <> 0) ";
            // B is left-joined on customer code, so a customer with a base amount but no earlier
            // activity still gets a row.
            sql = sql + " group by ccode) as b on a.ccode = b.ccode ";
            // Grouping by customer and base amount adds up all B rows of one customer onto its
            // single A value.
            sql = sql + " group by a.ccode, a.base_pt_a) a ";
            // The inner join that follows limits the carryover to customers who have an
            // adjustment, a point-bearing sale or a point receipt inside the selected period.
            sql = sql + " inner join  ";
            // Builds the list of customer codes that have activity in the period; it is grouped by
            // code, so each customer appears once.
            sql = sql + " (select ccode from  ";
            sql = sql + " (select ccode from point_edit  ";
            sql = sql + " where  ";
            sql = sql + " ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and dealdate between '" + this.dtpDate.Text1 + "' and '" + this.dtpDate.Text2 + "' ";

            //고객검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                {
                    sql = sql + String.Format(" and ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            // The second source of period activity is point-saving sales.
            sql = sql + " union all ";

            sql = sql + " select  ";
            sql = sql + " a.ccode ";
            sql = sql + " from ((sale_m as a ";
            sql = sql + " inner join sale_d as b on a.midx = b.midx) ";
            sql = sql + " inner join customers as c on (a.ccode = c.code and c.biztype <> 0)) ";
            sql = sql + " where ";
            sql = sql + " a.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and c.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and a.dealdate between '" + this.dtpDate.Text1 + "' and '" + this.dtpDate.Text2 + "' ";

            //고객검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                {
                    sql = sql + String.Format(" and a.ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and a.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            //상품검색
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != "" && this.fbProduct.Code != null)
                {
                    sql = sql + String.Format(" and b.pcode = {0}", this.fbProduct.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and b.pcode {0}", this.fbProduct.ResultMutiCode);
            }

            //담당자
            if (this.CmbUserType.SelectedIndex == 0 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND c.charge_code = {0}", fbEmployees.Code);
            }
            else if (this.CmbUserType.SelectedIndex == 1 && fbEmployees.Code != "" && fbEmployees.Code != null)
            {
                sql = sql + String.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
            }

            sql = sql + " and b.`savepoint` <> 0 ";

            sql = sql + " group by a.ccode ";
            sql = sql + " union all ";

            // The third source is point-bearing receipts in the period.
            sql = sql + " select ccode from receive ";
            sql = sql + " where ";
            sql = sql + " ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and dealdate between '" + this.dtpDate.Text1 + "' and '" + this.dtpDate.Text2 + "' ";

            //고객검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                {
                    sql = sql + String.Format(" and ccode = {0}", this.fbCustomers.Code);
                }
            }
            else
            {
                sql = sql + String.Format(" and ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            sql = sql + " and (savepoint <> 0 or usepoint <> 0) ";
            // Grouping by ccode removes duplicate codes within the receipts part.
            sql = sql + " group by ccode) as a  ";
            // The outer group removes codes that appear in more than one activity source, so the
            // join cannot multiply a carryover row.
            sql = sql + " group by ccode) as b on a.ccode = b.ccode) a  ";
            // The final join takes the display name from customers and keeps only customers of the
            // selected office with biztype <> 0.
            sql = sql + " inner join customers as bb on a.ccode = bb.code ";
            sql = sql + " where ";
            sql = sql + " bb.ocode = " + this.cmbOffice.SelectedValue?.ToString();
            sql = sql + " and bb.biztype <> 0 ";
            // The closing parenthesis ends the derived table "a" that the outer select * reads
            // from.
            sql = sql + " group by a.ccode, bb.comp_name) as a ";

            // The caller appends the ORDER BY.
            return sql;
        }

        //잔여포인트 계산
        private void CalculateBalance(DataTable _table)
        {
            // Walks the sorted table once and writes each detail row's running balance into
            // basepoint. Each customer starts from its carryover row. Subtotal rows are skipped,
            // so their basepoint keeps the value AddSubTotal computed.
            if (_table.Rows.Count == 0) return;

            // -1 as the starting code means the first row always begins a new customer.
            int ccode = -1;
            double balance = 0;
            // The table is already bound to the grid at this point, so the row edits are wrapped
            // in a data-update block on the grid.
            this.dataGrid1.BeginDataUpdate();

            for (int i = 0; i < _table.Rows.Count; i++)
            {
                DataRow row = _table.Rows[i];

                // The balance restarts at 0 whenever the customer code changes. This relies on the
                // query's customer-first ordering.
                int j_ccode = GMod.ConvertToInt(row["ccode"]);
                // A customer with no carryover row therefore starts from 0.
                if (j_ccode != ccode)
                {
                    ccode = j_ccode;
                    balance = 0;
                }

                // p_type and isSubTotal are compared as text, because p_type comes from SQL and
                // the subtotal rows set it as a string.
                string p_type = row["p_type"].ToString();
                // isSubTotal is the column AddSubTotal adds; it is 1 on subtotal rows.
                string isSubTotal = row["isSubTotal"].ToString();

                // The carryover row replaces the balance with its basepoint and is itself left
                // unchanged.
                if (p_type == "1")
                {
                    //1,이월
                    balance = GMod.ConvertToDouble(row["basepoint"]);
                }
                else if (isSubTotal != "1")
                {
                    //2,매출내역 3,결제내역 4,포인트조정
                    double usePt = GMod.ConvertToDouble(row["usepoint"]);
                    // Reads the three point columns of a sales, payment or adjustment row.
                    double savePt = GMod.ConvertToDouble(row["savepoint"]);
                    double editPt = GMod.ConvertToDouble(row["editpoint"]);
                    // Trace: carryover 100; a sale saving 10 gives 110; a payment using 30 and
                    // saving 2 gives 82; an adjustment of -5 gives 77.
                    double newBalance = balance - usePt + savePt + editPt;

                    // The running balance overwrites basepoint, so after this pass the column
                    // holds balances rather than zeros.
                    row["basepoint"] = newBalance;
                    balance = newBalance;
                }
            }

            // Ends the update block started above, and the grid shows the new values.
            this.dataGrid1.EndDataUpdate();
        }
        #endregion


        #region "각종이벤트"
        /// <summary>
        /// A successful product search re-runs the query through the query button's click event; a
        /// cancelled search does nothing.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            if (succ) this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Each time the product box gets focus, the PC flags are read again. If the current search
        /// params belong to a different window than the flags now choose, they are replaced, so a
        /// flag change takes effect without reopening the form.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                // Params classes here do not override ToString, so it returns the full type name,
                // with '+' marking a nested class. This is the text compared below.
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params iPara = new ProductDalvazoFindWindow.Params("");
                    iPara.IsAllowMultiSelect = true;
                    iPara.IsMultiQtyView = false;
                    iPara.Ocode = GVar.LoginUser.OfficeCode;
                    fbProduct.Parms = iPara;
                }
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
                {
                    // In the full search case, the params are replaced only when they currently
                    // belong to one of the other two windows.
                    if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductFindWindow.Params iPara = new ProductFindWindow.Params("");
                        iPara.IsAllowMultiSelect = true;
                        iPara.IsMultiQtyView = false;
                        iPara.Ocode = GVar.LoginUser.OfficeCode;
                        fbProduct.Parms = iPara;
                    }
                }
                else
                {
                    // In the informal search case, the same check is made against the other two
                    // windows.
                    if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductInformalFindWindow.Params iParam2 = new ProductInformalFindWindow.Params("");
                        iParam2.IsAllowMultiSelect = true;
                        iParam2.IsMultiQtyView = false;
                        iParam2.Ocode = GVar.LoginUser.OfficeCode;
                        fbProduct.Parms = iParam2;
                    }
                }
            }
        }

        /// <summary>
        /// Same as the product search: the query re-runs only when the customer search succeeded.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (succ) this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// RemovedItems is empty on the first selection, which the combo fill at load makes, so no
        /// query runs before the form is ready. Later changes re-query at once, as long as the
        /// combo has items.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbOffice.Items.Count == 0) return;

            //조회
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        /// <summary>
        /// The initial selection set at load is ignored in the same way. A real change is saved to
        /// the form config so it comes back next time.
        /// </summary>
        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            //콤보펄스하면 상태 저장
            m_cfgForm.SetValue("CmbUserType", this.CmbUserType.SelectedIndex.ToString());

            //조회
            if (fbEmployees.Code != string.Empty)
            {
                // The query re-runs only when an employee code is set, because the manager type
                // changes nothing without one.
                this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

            }

        }
        /// <summary>
        /// Unlike the other search boxes, this one re-runs the query even when the search did not
        /// succeed.
        /// </summary>
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            //조회
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        #endregion

        //소계 만들기
        private void AddSubTotal(DataTable _table
            , string _indiCatorColumnName
            , string[] _sumColumnName
            , string _printTextColumnName = "")
        {
            // Inserts a subtotal row after each run of rows sharing the same group value, plus one
            // at the end. Each subtotal holds the group's point sums and a closing balance. It
            // needs at least one row and expects a dealdate_display, pname, p_type, usepoint,
            // savepoint, editpoint and basepoint column.
            double basePt = 0;

            //---Business Logic Exception---
            if (_sumColumnName.Length == 0)
            {
                // With no columns to sum, or no group column, a message is shown and the table is
                // returned untouched.
                System.Windows.MessageBox.Show(Properties.Resources.Str05833);
                return;
            }
            // An empty group column name stops here without adding any subtotal.
            if (_indiCatorColumnName == string.Empty)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05834);
                return;
            }
            //------------------------------

            //Add : isSubTotal Column ; 1 is Subtotal Row
            if (!_table.Columns.Contains("isSubTotal"))
            {
                // The flag column is added only once, so a table that has already been through
                // this keeps its flags.
                DataColumn isSubTotal = new DataColumn("isSubTotal", typeof(Int32));
                _table.Columns.Add(isSubTotal);
            }

            // When no label column is given, the group column itself carries the subtotal label.
            if (_printTextColumnName == string.Empty) _printTextColumnName = _indiCatorColumnName;

            // rowCount grows with each inserted row, so the loop also visits the rows that are
            // pushed down.
            int rowCount = _table.Rows.Count;
            // The group value of the first row starts the first group. If that value is empty, it
            // stays empty, no subtotal is inserted between groups and only the final one is added.
            string tempValue = _table.Rows[0][_indiCatorColumnName].ToString();

            int i = 0;
            // One running sum per column in _sumColumnName, in the same order; each is reset after
            // it is written into a subtotal row.
            double[] sum = new double[_sumColumnName.Length];

            //Bulk Update
            this.dataGrid1.BeginDataUpdate();

            // When a group ends, the subtotal is inserted at i and pushes the current row to i +
            // 1. The next pass sees that row again, now with a matching group value, and adds it
            // to the new group's sums.
            for (i = 0; i < rowCount; i++)
            {
                DataRow temp;
                // Rows already flagged as subtotals are never summed or grouped again. Freshly
                // loaded rows have no flag value, so their text is empty here.
                if (_table.Rows[i]["isSubTotal"].ToString() == "1") continue;

                // A change of group value closes the previous group. Example: rows A, A, B give a
                // subtotal for A inserted just before B.
                if ((tempValue != string.Empty) && (tempValue != _table.Rows[i][_indiCatorColumnName].ToString()))
                {
                    tempValue = _table.Rows[i][_indiCatorColumnName].ToString();
                    // The new row starts empty. Only the label, the summed columns, the two
                    // display fields, basepoint and p_type are filled.
                    temp = _table.NewRow();

                    // The label uses the group value of the row just before the break, which is
                    // the last row of the closing group.
                    DataRow previndex = _table.Rows[i - 1];
                    // The label is "[" followed by the group value and a subtotal suffix from the
                    // resources.
                    temp[_printTextColumnName] = "[" + previndex[_printTextColumnName].ToString() + Properties.Resources.Str05837;  //("Sub-Total")
                    
                    //고객명 별칭표시.
                    if (_printTextColumnName == "comp_name" && _table.Columns.Contains("comp_alias"))
                    {
                        temp["comp_alias"] = "[" + previndex[_printTextColumnName].ToString() + Properties.Resources.Str05837;
                    }

                    // Copies each sum into the subtotal row and resets it. For the basepoint
                    // column, the sum is not stored; it sets the date label and the pname text
                    // instead.
                    for (int j = 0; j < sum.Length; j++)
                    {
                        // Before CalculateBalance runs, basepoint is nonzero only on carryover
                        // rows, so this sum is the group's opening balance.
                        if (_sumColumnName[j].ToString() == "basepoint")
                        {
                            basePt = 0;
                            temp["dealdate_display"] = Properties.Resources.Str05456;
                            // The pname text is a resource label, a space, and the opening balance
                            // with thousands separators and no decimals; for example, 12345 shows
                            // as "12,345".
                            temp["pname"] = Properties.Resources.Str05838 + " " + sum[j].ToString("#,##0");
                            basePt = double.Parse(sum[j].ToString());
                            sum[j] = 0;
                        }
                        else
                        {
                            temp[_sumColumnName[j]] = sum[j];
                            sum[j] = 0;
                        }
                    }
                    // Closing balance = opening - used + saved + adjusted. Example: opening 100,
                    // used 20, saved 30, adjusted 5 gives 115. It relies on usepoint, savepoint
                    // and editpoint being among the summed columns, so these cells are filled
                    // before they are parsed.
                    temp["basepoint"] = basePt - double.Parse(temp["usepoint"].ToString()) + (double.Parse(temp["savepoint"].ToString()) + double.Parse(temp["editpoint"].ToString()));
                    // p_type 5 marks the subtotal row, apart from the 1 to 4 values that come from
                    // the query.
                    temp["p_type"] = "5";

                    // Inserting at i places the subtotal between the closed group and the first
                    // row of the next one.
                    _table.Rows.InsertAt(temp, i);
                    // rowCount is raised to count the inserted row.
                    rowCount++;

                    //Update isSubTotal
                    _table.Rows[i]["isSubTotal"] = 1;
                }
                else
                {
                    // A row in the same group adds its values to the sums; cells whose text is
                    // empty are skipped.
                    for (int j = 0; j < sum.Length; j++)
                    {
                        // Cells are parsed with double.Parse, so a non-empty value that is not a
                        // number would throw here.
                        if (_table.Rows[i][_sumColumnName[j]].ToString() != string.Empty)
                        {
                            sum[j] = sum[j] + double.Parse(_table.Rows[i][_sumColumnName[j]].ToString());
                        }

                        //isSubtotal cleansing
                        _table.Rows[i]["isSubTotal"] = 0;
                    }
                }

            }

            //For Last Row Add
            if (i == rowCount)
            {
                // The loop always runs to the end, so the last group always gets its subtotal,
                // appended after the final row.
                DataRow temp;

                temp = _table.NewRow();

                // The label comes from the last data row, as in the loop.
                DataRow previndex = _table.Rows[i - 1];
                temp[_printTextColumnName] = "[" + previndex[_printTextColumnName].ToString() + Properties.Resources.Str05837;  //("Sub-Total")

                //고객명 별칭표시.
                if (_printTextColumnName == "comp_name" && _table.Columns.Contains("comp_alias"))
                {
                    temp["comp_alias"] = "[" + previndex[_printTextColumnName].ToString() + Properties.Resources.Str05837;
                }

                // Same copying as in the loop. The sums are not reset afterwards because the
                // method ends here.
                for (int j = 0; j < sum.Length; j++)
                {
                    if (_sumColumnName[j].ToString() == "basepoint")
                    {
                        basePt = 0;
                        temp["dealdate_display"] = Properties.Resources.Str05456;
                        temp["pname"] = Properties.Resources.Str05838 + " " + sum[j].ToString("#,##0");
                        basePt = double.Parse(sum[j].ToString());
                    }
                    else
                    {
                        temp[_sumColumnName[j]] = sum[j];
                    }
                }
                // The last group's closing balance uses the same formula as the in-loop subtotals.
                temp["basepoint"] = basePt - double.Parse(temp["usepoint"].ToString()) + (double.Parse(temp["savepoint"].ToString()) + double.Parse(temp["editpoint"].ToString()));
                temp["p_type"] = "5";

                // The index i equals the row count here, so the row is appended at the end.
                _table.Rows.InsertAt(temp, i);

                //Update isSubTotal
                _table.Rows[i]["isSubTotal"] = 1;
            }

            // Ends the grid update block begun before the loop.
            this.dataGrid1.EndDataUpdate();
        }

        /// <summary>
        /// Opens the option window as a modal dialog owned by this form's window. It is handed the
        /// same m_cfgForm that btnQuery_Click reads its running-balance flag from.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            var subWin = new PointReportOptionWindow(m_cfgForm);
            subWin.Owner = Window.GetWindow(this);
            subWin.ShowDialog();
        }
    }
}
