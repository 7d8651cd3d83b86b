/*
 * Drives the combined purchase and sales report screen: toolbar buttons, finder boxes and combo
 * boxes react according to which page of myTabCtrl is selected, and the first page's ledger is
 * built from SQL assembled here. RefreshSheet1 builds a shared customer WHERE clause and passes it
 * to Refresh_Sheet1_1 for ledger rows. Unless receipts-only is checked, it also loads opening
 * balances, either through Refresh_Sheet1_2 or its own grouped query. It then binds m_dtTable1_1
 * to dataGrid1 and adds subtotal, balance and grand total rows. Selection handlers persist choices
 * in m_cfgForm and re-run the refresh for the active page.
 */
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using System;
using System.Data;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using System.Drawing.Drawing2D;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.DocumentViewer;

namespace J3Main
{
    #region Class : BuySaleCombineReportUC
    public partial class BuySaleCombineReportUC : MdiChildCommon
    {
        #region Declare
        // Local Variables
        private const int TAB_BUY_SALE = 0;         // 경영대장
        /// <summary>
        /// The tab constants must follow the page order of myTabCtrl, because every handler here
        /// compares SelectedIndex against them.
        /// </summary>
        private const int TAB_CUSTOMER = 1;         // 거래처별
        private const int TAB_USER = 2;             // 업체집계
        private const int TAB_USER2 = 3;             // 담당자별 업체집계
        private const int TAB_FIFO = 4;             // 거래처별 선입선출
        private const int TAB_FIFO_EMP = 5;         // 담당자별 선입선출
        #endregion Declare

        #region Event Definition & member function

        private void btnExcel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Exports only the grid of the visible page; an index outside the six known pages
            // exports nothing.
            switch (this.myTabCtrl.SelectedIndex)
            {
                case TAB_BUY_SALE:
                    GMod.ExportToExcel(this.dataGrid1, false);
                    break;
                case TAB_CUSTOMER:
                    GMod.ExportToExcel(this.dataGrid2, false);
                    break;
                case TAB_USER:
                    GMod.ExportToExcel(this.dataGrid3, false);
                    break;
                case TAB_USER2:
                    GMod.ExportToExcel(this.dataGrid4, false);
                    break;
                case TAB_FIFO:
                    GMod.ExportToExcel(this.dataGridTab5, false);
                    break;
                case TAB_FIFO_EMP:
                    GMod.ExportToExcel(this.dataGridTab6, false);
                    break;
            }
        }
        
        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (myTabCtrl.SelectedIndex)
            {
                case TAB_USER:  // tab page 2 : TAB_USER
                    // RemovedItems is empty when nothing was deselected, as on a first selection,
                    // so nothing is saved or refreshed in that case.
                    if (e.RemovedItems.Count == 0)
                        return;
                    // Both employee-summary pages store the choice under the same config key, so
                    // changing it on one page also sets it for the other.
                    m_cfgForm.SetValue("업체집계_담당구분", CmbUserType.SelectedIndex.ToString());
                    // A refresh only runs once an employee is chosen, because the user type only
                    // matters for filtering by that employee.
                    if (fbEmployees.Code != string.Empty)
                        RefreshSheet3();
                    break;
                case TAB_USER2:  // tab page 3 : TAB_USER2
                    if (e.RemovedItems.Count == 0)
                        return;
                    m_cfgForm.SetValue("업체집계_담당구분", CmbUserType.SelectedIndex.ToString());
                    if (fbEmployees.Code != string.Empty)
                        RefreshSheet4();
                    break;
            }
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // With project management enabled, any previously chosen project is cleared and the
            // project finder is scoped to the first selected customer code, so a project from
            // another customer cannot remain selected.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                this.fbProject.ClearTextAndCode();
                m_parm_project.CCode = this.fbCustomersBuy.GetCodeToInt(0);
                this.fbProject.Parms = m_parm_project;
            }
            if (myTabCtrl.SelectedIndex == TAB_CUSTOMER)    //거래처별
            {
                if (succ == true)
                {
                    ControlsUtil.PerformClick(this.btnQuery);
                }
                else
                {
                    // A failed lookup on the customer page clears the cached customer code, name
                    // and date range, so that page no longer holds state for a customer that was
                    // not found.
                    m_custCode2 = string.Empty;
                    m_compName2 = string.Empty;
                    m_dealDate2_1 = string.Empty;
                    m_dealDate2_2 = string.Empty;
                }
            }
            else
            {
                // tab0, 2, 3, 4, 5
                if (!string.IsNullOrEmpty(this.fbCustomersBuy.Code))
                {
                    // Other pages query only when a customer code is present, so clearing the box
                    // does not start a query.
                    ControlsUtil.PerformClick(this.btnQuery);
                }
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            switch (myTabCtrl.SelectedIndex)
            {
                case TAB_BUY_SALE:  // tab page 1 : TAB_BUY_SALE
                    // The stale grid is emptied because it no longer matches the newly chosen
                    // product.
                    this.dataGrid1.ItemsSource = null;
                    // checkbox1_3 is usable only while a product is chosen; Refresh_Sheet1_1 reads
                    // it to decide whether receipt and payment rows are still unioned in under a
                    // product filter.
                    if (fbProduct.Code == string.Empty)
                        this.checkbox1_3.IsEnabled = false;
                    else
                        this.checkbox1_3.IsEnabled = true;
                    break;
                case TAB_USER2:  // tab page 4 : TAB_USER2
                    this.dataGrid4.ItemsSource = null;
                    break;
                case TAB_FIFO: // tab page 5 : TAB_FIFO -> 2017-01-24 상품검색창 이벤트 추가
                    this.dataGridTab5.ItemsSource = null;
                    break;
            }
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Picks one of three product finder windows from PC settings, with the first setting
            // taking priority. The current Parms is recognised by comparing its ToString text with
            // full type names, where a nested type is written with '+'. It is replaced only when
            // it is one of the other two known types, so an existing Parms of the wanted type
            // keeps its settings and any unrecognised type is left alone.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    // Each replacement Parms allows multi-select, hides per-item quantities and is
                    // limited to the logged-in user's office.
                    ProductDalvazoFindWindow.Params _parm = new ProductDalvazoFindWindow.Params("");
                    _parm.IsAllowMultiSelect = true;
                    _parm.IsMultiQtyView = false;
                    _parm.Ocode = GVar.LoginUser.OfficeCode;
                    this.fbProduct.Parms = _parm;
                }
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params _parm = new ProductFindWindow.Params("");
                    _parm.IsAllowMultiSelect = true;
                    _parm.IsMultiQtyView = false;
                    _parm.Ocode = GVar.LoginUser.OfficeCode;
                    this.fbProduct.Parms = _parm;
                }
            }
            else
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params _parm = new ProductInformalFindWindow.Params("");
                    _parm.IsAllowMultiSelect = true;
                    _parm.IsMultiQtyView = false;
                    _parm.Ocode = GVar.LoginUser.OfficeCode;
                    this.fbProduct.Parms = _parm;
                }
            }
        }


        private void setStatusBar(DataTable dt, MjDataGrid mdg, CurrentItemChangedEventArgs e, TableView  dv,TextBlock _compname, TextBlock _faxno, TextBlock _ceoName, TextBlock _add)
        {
            // Returns without changes on an empty table, a null new item, or when the focused row
            // handle equals the table's last index. In that last case the status bar keeps showing
            // the previous customer.
            if (dt == null || dt.Rows.Count < 1) return;
            if (e.NewItem == null) return;
            if (mdg.View.FocusedRowHandle == dt.Rows.Count - 1) return;

            _compname.Text = mdg.GetCellValue(dv.FocusedRowHandle, "comp_name").ToString();
            string _tel_no = "T: ";
            string _hp_no = "H: ";
            string _fax_no = "F: ";
            _tel_no = _tel_no + mdg.GetCellValue(dv.FocusedRowHandle, "telno").ToString();
            _hp_no = _hp_no + mdg.GetCellValue(dv.FocusedRowHandle, "hpno").ToString();
            _fax_no = _fax_no + mdg.GetCellValue(dv.FocusedRowHandle, "faxno").ToString();
            // Joins the three numbers into one line, e.g. telno 111, hpno 222, faxno 333 gives "T:
            // 111, H: 222, F: 333".
            _faxno.Text = _tel_no + ", " + _hp_no + ", " + _fax_no;
            _ceoName.Text = mdg.GetCellValue(dv.FocusedRowHandle, "ceo_name").ToString();
            _add.Text = mdg.GetCellValue(dv.FocusedRowHandle, "address").ToString();
        }

        private void dataGrid_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            switch (myTabCtrl.SelectedIndex)
            {
                // The first three pages fill their own status-bar text blocks from the focused
                // row; the employee-summary and FIFO pages instead empty their grids, and the last
                // page does nothing.
                case TAB_BUY_SALE:   // TAB_BUY_SALE
                    setStatusBar(m_dtTable1_1, dataGrid1, e, dataview1, txtCompName1, txtTelFax1, txtCeoName1, txtAddress1);
                    break;
                case TAB_CUSTOMER:   // TAB_CUSTOMER
                    setStatusBar(m_dtTable2_1, dataGrid2, e, dataview2, txtCompName2, txtTelFax2, txtCeoName2, txtAddress2);
                    break;
                case TAB_USER:   // TAB_USER
                    setStatusBar(m_dtTable3_1, dataGrid3, e, dataview3, txtCompName3, txtTelFax3, txtCeoName3, txtAddress3);
                    break;
                case TAB_USER2:   // TAB_USER2
                    this.dataGrid4.ItemsSource = null;
                    break;
                case TAB_FIFO:   // TAB_FIFO
                    this.dataGridTab5.ItemsSource = null;
                    break;
            }
        }


        private void cmbOrderBY_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips a first selection with no previous item, so only a real change in sort order
            // triggers a query.
            if (e.RemovedItems.Count == 0)
                return;

            int nTabIndex = myTabCtrl.SelectedIndex;
            switch (nTabIndex)
            {
                case TAB_BUY_SALE:
                    RefreshSheet1();
                    break;
                case TAB_CUSTOMER:
                    RefreshSheet2();
                    break;
                case TAB_USER:
                    RefreshSheet3();
                    break;
                case TAB_USER2:
                    RefreshSheet4();
                    break;
                case TAB_FIFO:
                    RefreshSheet5();
                    break;
                case TAB_FIFO_EMP:
                    RefreshSheet6();
                    break;
            }
            // The sort index is saved after the refresh, and under one key for all pages.
            m_cfgForm.SetValue("매입매출집계현황_정렬구분", cmbOrderBY.SelectedIndex.ToString());
        }
        #endregion Event Defition & member function
        
        #region Member Function Definition
        private void RefreshSheet1(bool isSkipMsgBox = false)
        {
            // Clears the grid, cached tables and running totals first, so if a query fails or
            // returns nothing the screen does not show a previous result.
            this.dataGrid1.ItemsSource = null;

            m_dtTable1_1 = null;
            m_dtTable1_2 = null;
            m_TotalPreValance1 = 0d;
            m_TotalRemainAmount1 = 0d;

            this.Cursor = Cursors.Wait;

            string sWHERE = string.Empty;
            string sWHERE2 = string.Empty;
            string dtpFr = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1);
            string LastMonth = string.Empty;

            // GetLastBeginMonth returns "yyyy-MM", or "0000-00" when there is none. In that case
            // LastMonth becomes "0000-01-01" and the month key used below becomes "000000".
            if (dtpFr != "0000-00")
                LastMonth = dtpFr + "-01";
            else LastMonth = "0000-01-01";

            // sDateFrom is the day before the chosen start date, passed to Refresh_Sheet1_2 as the
            // end of the opening-balance period.
            string sDateFrom = GMod.AddDay(this.dtpDate.SelectedDate1, -1, "yyyy-MM-dd");

            // The customer filter always starts with a single " WHERE", since later steps append
            // only " AND ..." terms. A multi-select result takes priority, then a single code, and
            // otherwise the office filter below.
            if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != string.Empty)
                    sWHERE = " WHERE c.code = " + int.Parse(this.fbCustomersBuy.Code);
            }
            else
            {
                sWHERE += string.Format(" WHERE c.code {0}", fbCustomersBuy.ResultMutiCode);
            }

            if (this.fbCustomersBuy.Code == string.Empty)
            {
                if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null)
                {
                    // The office filter can also take in customers marked as shared by other
                    // offices when the form option is on.
                    if (m_cfgForm.GetValue("매입매출집계_공유거래처타사업장내역보기", false.ToString()) == true.ToString())
                    {
                        sWHERE += " WHERE (c.ocode = " + GVar.LoginUser.OfficeCode + " OR c.custshare = true)";
                    }
                    else
                    {
                        sWHERE += " WHERE c.ocode = " + GVar.LoginUser.OfficeCode;
                    }
                    if (this.checkbox1.IsChecked == true)
                        sWHERE += " AND c.biztype = " + (int)BizMode.BOTH;
                    // A category filter is added only when a real category is chosen; index 0 is
                    // taken to mean no filter.
                    if (this.cmbCustomerCategory.SelectedIndex > 0)
                        sWHERE = sWHERE + " AND c.cust_cate_code = " + this.cmbCustomerCategory.SelectedValue?.ToString();

                    if (this.cmbCustomerCategory2.SelectedIndex > 0)
                        sWHERE = sWHERE + " AND c.cust_cate2_code = " + this.cmbCustomerCategory2.SelectedValue?.ToString();

                    if (this.cmbCustomerCategory3.SelectedIndex > 0)
                        sWHERE = sWHERE + " AND c.cust_cate3_code = " + this.cmbCustomerCategory3.SelectedValue?.ToString();

                    if (Boolean.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")))
                        sWHERE = sWHERE + $" AND c.hidden = 0";
                }
            }
            // Restricts rows to the user's own customers when the user lacks the relevant right:
            // with the addon by charge_code only, otherwise by charge_code or charge_code2
            // together, in parentheses so the OR does not escape the earlier AND terms.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    sWHERE += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            else
            {
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS",
                    DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
                {
                    sWHERE += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sWHERE += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            //업체별 판매 데이터 갖고 오기
            Refresh_Sheet1_1(sWHERE, LastMonth, dtpFr);

            //미수 미지급만 보기 미체크시 업체별 미수, 미지급 데이터 갖고 오기
            if (chkReceiveOnly.IsChecked == false)
            {
                // When filtering by the second employee type, opening balances come from this
                // query instead of Refresh_Sheet1_2. It sums receivable minus payable per customer
                // for the base month, e.g. begin_recvbl 500 and begin_arrear 200 give sumtot 300.
                if (this.CmbUserType.SelectedIndex == 1 && this.fbEmployees.Code != "")
                {
                    string _sql = "";
                    _sql = " SELECT a.code, SUM(a.sumtot) as sumtot, a.comp_name, a.comp_alias  FROM (";
                    _sql = _sql + " SELECT c.code, b.begin_recvbl - b.begin_arrear as sumtot, c.comp_name, c.comp_alias";
                    _sql = _sql + " FROM customers as c";
                    _sql = _sql + " INNER JOIN customer_begin_balance as b on (c.code = b.ccode)";
                    _sql = _sql + sWHERE + " AND b.yyyymm = " + dtpFr.Replace("-", "") + ") as a ";
                    _sql = _sql + " GROUP BY a.code, a.comp_name, a.comp_alias";
                    try
                    {
                        m_dtTable1_2 = GVar.Db.GetDataTable(_sql);
                    }
                    catch (Exception ex)
                    {
                        GMod.ExceptionCommon(ex);
                        // On failure the method returns before the cursor is set back and before
                        // the grid is bound.
                        return;
                    }
                }
                else
                {
                    Refresh_Sheet1_2(sWHERE, sDateFrom, LastMonth, dtpFr);
                }
            }

            this.Cursor = Cursors.Arrow;
            // With receipts-only checked, ledger rows alone are enough; otherwise both ledger and
            // opening-balance tables must have rows, or the grid stays empty and a no-data message
            // is shown.
            if (chkReceiveOnly.IsChecked == true)
            {
                if (m_dtTable1_1 == null || m_dtTable1_1.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
                    return;
                }
            }
            else
            {
                if (m_dtTable1_1 == null || m_dtTable1_2 == null
                    || m_dtTable1_1.Rows.Count == 0 || m_dtTable1_2.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
                    return;
                }
            }
            // The grid is bound before the subtotal rows are inserted into the same table, so the
            // inserted rows appear in the bound data.
            this.dataGrid1.ItemsSource = m_dtTable1_1;

            if (m_dtTable1_1.Rows.Count > 0)
            {
                string[] groupParms = { "code", "dealdate" };
                string[] sumParmsCustomerSort = { "qty", "buy_amt", "sale_amt", "buy_vat", "sale_vat", "dc", "buy_tot", "sale_tot", "amount", "receive", "payment" };
                string[] groupParams = { "code", "dealnum" };

                if (chkByDealNum.IsChecked == true)
                {
                    // Subtotal rows are added from the finest grouping to the broadest: by deal
                    // number, by day, by month, then by customer. Each config key defaults to
                    // showing its subtotal, except the monthly one, which defaults to being
                    // skipped.
                    if (m_cfgForm.GetValue("매입매출집계_거래번호계생략", false.ToString()) == false.ToString())
                        dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable1_1, groupParams, sumParmsCustomerSort, Properties.Resources.Str05539);
                }

                if (m_cfgForm.GetValue("매입매출집계_일계생략", false.ToString()) == false.ToString())
                    dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable1_1, groupParms, sumParmsCustomerSort, Properties.Resources.Str05455);

                if (m_cfgForm.GetValue("매입매출집계_월계생략", true.ToString()) == false.ToString())
                {
                    // The monthly grouping uses the dealdate_month column, which Refresh_Sheet1_1
                    // selects only under the same config check, so the two conditions must stay in
                    // step.
                    groupParms = new string[] { "code", "dealdate_month" };
                    dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable1_1, groupParms, sumParmsCustomerSort, Properties.Resources.Str05540);
                }

                if (m_cfgForm.GetValue("매입매출집계_업체계생략", false.ToString()) == false.ToString())
                {
                    dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable1_1, "code", sumParmsCustomerSort, Properties.Resources.Str05456);
                }

                // Opening-balance rows are added only when balances were loaded, that is when
                // receipts-only is unchecked.
                if (chkReceiveOnly.IsChecked == false)
                    AddPreBalanceRow1(m_dtTable1_1);

                string[] sumParms1_1 = { "buy_tot", "payment", "sale_tot", "receive", "buy_amt", "buy_vat", "sale_amt", "sale_vat" };
                dataGrid1.AddGrandTotalSummaryRow(m_dtTable1_1, "", sumParms1_1, Properties.Resources.Str05453);

                // Balances are calculated last, after all subtotal, opening-balance and grand
                // total rows exist in the table.
                CalculateBalance1(m_dtTable1_1);
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false);
            }
        }



        private void Refresh_Sheet1_1(string _sWHERE, string _sDateFrom, string LastMonth)
        {
            string sql = string.Empty;
            // The query wraps an inner row set as alias a, so the extra computed columns, the
            // zero-row filter, the employee filter and the ordering all apply to the combined
            // rows.
            sql = " SELECT a.* ";

            //미수 미지급만 보기 필드추가
            if (chkReceiveOnly.IsChecked == true)
            {
                // In receipts-only mode a result column describes each entry by dealtype: 0 shows
                // submemo, 1 card name and number, 2 bank alias and account name, and any other
                // value bill name, alias and due date.
                sql = sql + ", CASE a.dealtype WHEN 0 THEN a.submemo WHEN 1 THEN CONCAT('카드명 : ',a.card_name,'(',a.cardnumber,')') WHEN 2 THEN CONCAT('은행사 : ',a.bankalias,', 계좌명 : ',a.bank_name) ELSE CONCAT(a.bi_name,', ', a.comp_alias,', 만기일자 : ',a.expiredate) END AS result ";
            }
            if (m_cfgForm.GetValue("매입매출집계_월계생략", true.ToString()) == false.ToString())
            {
                sql += ", DATE_FORMAT(a.dealdate, '%Y-%m') AS dealdate_month";
            }
            sql += " FROM (";

            // This branch yields one row per customer detail line with its opening balance, adding
            // placeholder columns such as amount, receive and payment. UNION ALL needs the same
            // number of columns on both sides, so these placeholders and the conditional columns
            // below must line up with what Refresh_Sheet1_4 returns.
            if (chkReceiveOnly.IsChecked == false)    //미수 미지급만 보기 체크를 하면 이 부분은 실행시키지 않는다.
            {
                sql += " SELECT c.code, c.code1, b.begin_arrear as balance_buy, b.begin_recvbl as balance_sale";
                // '0' + 0.0 yields a numeric zero, so remainAmount comes back as a number rather
                // than text.
                sql += ", c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, CONCAT(c.zipcode , ' ', c.addr_m , ' ', c.addr_d) as address, '0' + 0.0 as remainAmount ";
                sql += ", j1.dealdate";

                if (chkByDealNum.IsChecked == true)
                    sql += ", '' AS dealdate_recv";

                sql += ", j1.dealnum, j1.remarks, j1.pname, j1.pnorm, j1.price, j1.box_qty, j1.bowl_qty, j1.pce_qty, j1.qty, j1.packqty, j1.unit, j1.dc, j1.midx, j1.seq, j1.taxno";
                sql += ", j1.buy_amt, j1.buy_vat, j1.buy_tot, j1.sale_amt, j1.sale_vat, j1.sale_tot";
                sql += ", 0 as amount, 0 as receive, 0 as payment, '' as usepoint, '' as submemo, '' as dealidx, '' as nidx, j1.type, c.charge_code";
                sql = sql + ", c.code2";

                if (GVar.ConfigDB.AddonProjectManage) sql += ", j1.const_name";

                sql += ", j1.data_type";
                sql += ", '' AS dealtype, '' AS card_name, '' AS cardnumber, '' AS bankalias, '' AS bank_name, '' AS bi_name, '' AS expiredate";

                sql += $", c.comp_sn ";

                if (GVar.ConfigDB.AddonBoxPrice) sql += ", j1.box_price";

                sql += " FROM ((customers as c";
                sql += " INNER JOIN customer_begin_balance as b on (c.code = b.ccode))";

                // A product filter, or the second employee type with an employee chosen, makes the
                // join INNER, so customers without matching detail rows drop out. Otherwise a LEFT
                // JOIN keeps every customer that has an opening-balance row.
                if (this.fbProduct.Code != string.Empty || (this.CmbUserType.SelectedIndex == 1 && this.fbEmployees.Code != string.Empty))
                {
                    sql = sql + " INNER JOIN (";
                }
                else
                {
                    sql = sql + " LEFT JOIN (";
                }

                sql += Refresh_Sheet1_3(_sWHERE);
                sql = sql + ") as j1 on (c.code = j1.ccode))";
                sql += _sWHERE;

                // The month key drops the hyphens of the third argument, e.g. "0000-00" becomes
                // "000000".
                sql = sql + " AND b.yyyymm = " + LastMonth.Replace("-", "");
            }

            if (chkReceiveOnly.IsChecked == true)
            {
                sql = sql + Refresh_Sheet1_4(_sWHERE);
            }
            else
            {
                // Under a product filter the receipt and payment rows from Refresh_Sheet1_4 are
                // left out, unless checkbox1_3 is enabled and checked. In that case the inner set
                // only gets its own ORDER BY.
                if (this.fbProduct.Code != string.Empty && (checkbox1_3.IsEnabled == false || checkbox1_3.IsChecked != true))
                {
                    if (this.cmbOrderBY.SelectedIndex == 0)
                    {
                        sql += " ORDER BY code, dealdate";
                    }
                    else
                    {
                        sql += " ORDER BY comp_name, comp_alias, dealdate";
                    }

                }
                else
                {
                    sql += " UNION ALL";
                    sql = sql + Refresh_Sheet1_4(_sWHERE);
                }
            }
            sql = sql + " ) as a";
            // WHERE 1+1 is always true, so every following filter can be appended with AND.
            sql = sql + " WHERE 1+1";

            if (checkbox1_1.IsChecked == true)
            {
                // Drops rows where every amount is zero. A customer kept only by the LEFT JOIN has
                // NULL amounts, and NULL <> 0 is not true, so such rows are dropped as well.
                sql = sql + " AND (a.buy_tot <> 0 OR a.sale_tot <> 0 OR a.receive <> 0 OR a.payment <> 0 OR a.qty <> 0)";
            }

            // 담당자 검색 및 합계계산
            if (this.fbEmployees.Code != string.Empty && this.CmbUserType.SelectedIndex == 0)
            {
                // The first employee type filters on the customer's charge_code here, while the
                // second type acts through the INNER JOIN chosen above.
                sql = sql + " AND a.charge_code = " + int.Parse(this.fbEmployees.Code);
            }

            // Rows are ordered by customer code or by name, then date and optional deal number,
            // with data_type, midx, seq and nidx as tie-breakers. The subtotal rows added later
            // depend on rows of one group being next to each other; a sort index other than 0 or 1
            // adds no ORDER BY.
            if (this.cmbOrderBY.SelectedIndex == 0)
            {
                sql += " ORDER BY a.code, a.dealdate";
                if (chkByDealNum.IsChecked == true)
                    sql += ", a.dealnum";
                sql += ", a.data_type, a.midx, a.seq, a.nidx";
            }
            else if (this.cmbOrderBY.SelectedIndex == 1)
            {
                sql += " ORDER BY a.comp_name, a.comp_alias, a.code, a.dealdate";
                if (chkByDealNum.IsChecked == true)
                    sql += ", a.dealnum";
                sql += ", a.data_type, a.midx, a.seq, a.nidx";
            }

            try
            {
                // If the query throws, the error is reported and m_dtTable1_1 keeps the null set
                // by RefreshSheet1, which then shows the no-data message.
                m_dtTable1_1 = GVar.Db.GetDataTable(sql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
            }
        }
        #endregion Member Function
    }
    #endregion Class
}
