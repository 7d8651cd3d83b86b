/*
 * Rebuilds the customer ledger grid from the screen's filters. RefreshSheet checks the customer
 * selection and turns the combo boxes, pickers and permission checks into SQL condition fragments.
 * It passes them to the Refresh_Sheet_* loaders, which leave their results in the shared fields
 * m_dtTable, m_dt_RsSale and m_dt_RsRecv. It then widens m_dtTable's schema, places each
 * customer's sale and receipt rows right after that customer's base row, sorts the result, and can
 * merge converted transaction data from m_dtTable_Trans. Last it adds opening-balance, subtotal,
 * tax-type and grand-total rows, works out balances and binds the table, with the isChecked flags
 * deciding which extra rows appear.
 */
#region ### 사용하는 네임스페이스 ###

using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Collections.Generic;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using MjLib.Email;
using Attachment = System.Net.Mail.Attachment;

#endregion

namespace J3Main
{
	/// <summary>
	/// 고객원장조회
	/// </summary>
    public partial class CustomerLedgerReportUC : MdiChildCommon
	{
        #region ### RefreshSheet ( ) 데이터 로드 ###
        /// <summary>
        /// Loads the ledger into _datagrid. A nonzero _ccode limits the query to that one customer
        /// code and overrides the customer picker. isSkipWaitAndSuccMsg suppresses the wait dialog
        /// and every completion or no-data message. Each m_WaitWin.Close below is guarded by the
        /// same flag, because the dialog is only created when the flag is false.
        /// </summary>
        public void RefreshSheet(MjDataGrid _datagrid, bool isSkipMsgBox = false, int _ccode = 0, bool isSkipWaitAndSuccMsg = false)
        {
            // With type index 0 a customer must be picked, either as a single code or as a
            // multi-selection. The method returns before any state is cleared, so the grid keeps
            // its current contents.
            if (cmbType.SelectedIndex == 0)
            {
                if (fbCustomersBuy.Code == "" && fbCustomersBuy.ResultMutiCode == "")
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05520, J3Main.Properties.Resources.Str01055);
                    return;
                }
                else if (fbCustomersBuy.ResultDataTable != null && fbCustomersBuy.ResultDataTable.Rows.Count > 50)
                {
                    // For this type, a picker result table with more than 50 rows is refused with
                    // a message, again before anything is cleared.
                    MessageBox.Show(J3Main.Properties.Resources.Str05519, J3Main.Properties.Resources.Str01055);
                    return;
                }
            }
            // Saves the visibility and position of columns that exist only in certain group-by
            // modes into b_colVisible and i_colSeq before the grid is rebuilt. Slots: 0 packqty, 1
            // bowlpackqty, 2 tax_type_name, 3 the expiration date, 4 loadplace. Group-by 0 fills
            // all five slots, group-by 1 fills slots 0, 1 and 4, and other modes keep the earlier
            // values.
            if (cmbGroupBy.SelectedIndex == 0)
            {
                b_colVisible[2] = col_tax_type_name.Visible;
                i_colSeq[2] = col_tax_type_name.VisibleIndex;
            }

            if (cmbGroupBy.SelectedIndex == 0 || cmbGroupBy.SelectedIndex == 1)
            {
                b_colVisible[0] = col_packqty.Visible;
                b_colVisible[1] = col_bowlpackqty.Visible;

                i_colSeq[0] = col_packqty.VisibleIndex;
                i_colSeq[1] = col_bowlpackqty.VisibleIndex;

                b_colVisible[4] = col_loadplace.Visible;
                i_colSeq[4] = col_loadplace.VisibleIndex;
            }

            if (cmbGroupBy.SelectedIndex == 0)
            {
                b_colVisible[3] = col_expriation_date.Visible;
                i_colSeq[3] = col_expriation_date.VisibleIndex;
            }

            // Detaches the grid and drops the previous result tables and totals, so nothing from
            // the last run carries into this one. The loaders below refill these fields.
            _datagrid.ItemsSource = null;

            m_dtTable = null;
            m_dtTable2 = null;

            m_dt_RsSale = null;
            m_dt_RsRecv = null;

            if (m_CustTotalValue != null)
            {
                m_CustTotalValue.Initialize();
            }

            if (m_TotalSummaryValue != null)
            {
                TotalSummaryValueClear();
            }

            Cursor = Cursors.Wait;

            SetStatusBar();

            // The wait dialog is created only when messages are not skipped, and every later Close
            // checks the same flag.
            if (!isSkipWaitAndSuccMsg)
                this.m_WaitWin = new WaitDialog(Owner, Properties.Resources.Str04546);

            // The grid filter is saved and cleared while rows are rebuilt, and it is restored
            // after the subtotal and balance rows are in place. When _datagrid is dataGrid1, this
            // means the subtotal step sees an empty filter.
            string OldFilterString = dataGrid1.FilterString;
            dataGrid1.FilterString = "";

            // Converted transaction data is loaded first, and only when the transfer view is on
            // and the exclude checkbox is clear. The same two conditions later decide whether
            // m_dtTable_Trans is merged in and which opening-balance routine runs.
            if (m_bTransDataViewYn)
            {
                if (chkTransExcept.IsChecked == false)
                {
                    RefreshSheetTrans();
                }
            }

            string Wstr = String.Empty;

            // BeginDate is the first day of the month that GetLastBeginMonth returns for the
            // selected start date. EndDate is the day before that start date, in yyyy-MM-dd form,
            // and is used only by the warehouse stock query.
            string BeginDate = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1) + "-01";
            string EndDate = GMod.AddDay(dtpDate.SelectedDate1, -1, "yyyy-MM-dd");

            // When project management is shown, BeginDate becomes a string that sorts before any
            // real yyyy-MM-dd date. The base query is then not bounded by the carry-forward month.
            if (GVar.ConfigDB.AddonProjectManage && chkShowProject.IsChecked == true)
                BeginDate = "0000-00-01";

            // Customer conditions follow this order: an explicit _ccode, then a single picked
            // code, then the picker's multi-code fragment. The office, business-type and hidden
            // filters are added only when none of these applies.
            if (_ccode != 0)
            {
                Wstr += string.Format(" AND c.code = {0}", _ccode);
            }
            else if ((fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null))
            {
                if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                {
                    Wstr += string.Format(" AND c.code = {0}", int.Parse(fbCustomersBuy.Code));
                }
                else
                {
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        // Under the Marsa addon the office comes from m_iOcode instead of the
                        // login user's office. Shared customers are included in both cases.
                        Wstr += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", m_iOcode);
                    }
                    else
                    {
                        Wstr += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", GVar.LoginUser.OfficeCode);
                    }

                    // 거래처 또는 매출처를 보여준다
                    Wstr += " AND (c.biztype = " + (int)BizMode.BOTH +
                            " OR c.biztype = " + ((int)m_BizMode) + ")";

                    // 숨김처리 여부 표시
                    if (!isChecked[11])
                        Wstr += " AND c.hidden = 0";
                }
            }
            else
            {
                // ResultMutiCode is appended straight after the column name, so it must carry its
                // own operator and value list. The same holds for the category combo strings and
                // the product multi-code below.
                Wstr += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }

            // With the weblink addon and the email checkbox set, customers whose email column is
            // empty are left out.
            if (GVar.ConfigDB.AddonWeblink && chkCustEmail.IsChecked == true)
            {
                Wstr += " AND c.email <> ''";
            }

            // cmbCharge picks which charge column the employee filter applies to: index 0 uses
            // charge_code, 1 uses charge_code2, and 2 adds no employee filter. An empty employee
            // code adds nothing in any case.
            switch (cmbCharge.SelectedIndex)
            {
                case 0:
                    if (fbEmployees.Code != string.Empty)
                    {
                        Wstr = Wstr + " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                    }
                    break;
                case 1:
                    if (fbEmployees.Code != string.Empty)
                    {
                        Wstr = Wstr + " AND c.charge_code2 = " + int.Parse(fbEmployees.Code);
                    }
                    break;
                case 2:
                    break;
            }

            // Without the matching permission, a user sees only customers they are in charge of.
            // Under Marsa that means charge_code only; otherwise it means charge_code or
            // charge_code2, and the two appended parts form one parenthesized OR.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    Wstr += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
                {
                    Wstr += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    Wstr += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            // 거래처 분류
            if (cmbCustomerCategory.SelectedItems.Count > 0)
            {
                // Each category combo adds a condition only when it has at least one selected
                // item.
                Wstr += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory));
            }

            // 거래처 분류2
            if (cmbCustomerCategory2.SelectedItems.Count > 0)
            {
                Wstr += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2));
            }

            // 거래처 분류3
            if (cmbCustomerCategory3.SelectedItems.Count > 0)
            {
                Wstr += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3));
            }

            // For a few specific database accounts, users with the CustCateLedgerView permission
            // are also limited to the second customer category stored on their employee record. An
            // empty result adds no condition.
            if (GVar.Db.DbUser == "shop0936" || GVar.Db.DbUser == "orange79" || GVar.Db.DbUser == "vizz33")
            {
                if (GVar.Auth.GetValue("CustCateLedgerView", AuthorityType.VIEW_OR_USE, false, false))
                {
                    string cust_cate2_code = GVar.Db.ExecuteScalar(string.Format("SELECT e.cust_category2 FROM employees AS e WHERE e.code = {0}", GVar.LoginUser.UserCode));

                    if (!string.IsNullOrEmpty(cust_cate2_code))
                    {
                        Wstr += string.Format(" AND c.cust_cate2_code = {0}", cust_cate2_code);
                    }
                }
            }

            // ws holds the product conditions and is kept apart from Wstr, because the base and
            // sale loaders take them and the receipt loader does not. A positive product code
            // comes first. Otherwise the typed text is matched with LIKE after single quotes are
            // doubled, and a multi-selection uses its own fragment.
            string ws = string.Empty;
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && (int.Parse(fbProduct.Code)) > 0)
                {
                    ws = " AND b.pcode = " + int.Parse(fbProduct.Code);
                }
                else if (fbProduct.Text != string.Empty)
                {
                    ws = " AND b.pname LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
                }
            }
            else
            {
                ws = string.Format(" AND b.pcode  {0}", fbProduct.ResultMutiCode);
            }

            // VAT combo index 0 means no filter, and each higher index maps to tax_type index
            // minus one. For example, index 2 selects tax_type 1.
            if (cmbProdVat.SelectedIndex > 0)
            {
                ws = ws + " AND b.tax_type = " + (cmbProdVat.SelectedIndex - 1);
            }

            // m_dtTable is used below without a null check, so the base loader must leave it set.
            // The sale loader gets both the customer and the product conditions.
            Refresh_Sheet_1_RsBase(Wstr, BeginDate, ws);
            Refresh_Sheet_3_RsSale(Wstr + ws);


            // Receipts are loaded only when ws is empty, meaning no product or VAT condition is
            // set. An empty ws also adds data_type and balance to the sort key later.
            if (ws == string.Empty)
            {
                Refresh_Sheet_4_RsRecv(Wstr);
            }

            DataColumn t_Column = null;

            // 데이터 테이블 컬럼 초기화
            #region 컬럼 초기화

            t_Column = null;

            // Extra columns are added to the base table before it is cloned, so the merged table
            // has them and sale values are converted to these types. Some columns exist only under
            // an addon, a group-by mode or a database account. Later writes to officename,
            // refund_type and taxRefund1/2 use the same conditions, so they never touch a missing
            // column.
            t_Column = new DataColumn("price", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                t_Column = new DataColumn("box_price", typeof(double));
                m_dtTable.Columns.Add(t_Column);
            }

            t_Column = new DataColumn("pricetype", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("qty", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("sup_amt", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("vat", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("dc", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("tot_amt", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("box_qty", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("bowl_qty", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("pce_qty", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("dc_1", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("amount", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("sumval", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("usepoint", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("data_created", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("data_updated", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("data_creator", typeof(int));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("data_updater", typeof(int));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("remainAmount", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("cust_cate_name", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("cust_cate2_name", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("cust_cate3_name", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            // 현장번호 출력
            if (GVar.ConfigDB.AddonProjectManage && chkShowProject.IsChecked == true)
            {
                t_Column = new DataColumn("address_project", typeof(string));
                m_dtTable.Columns.Add(t_Column);
            }

            t_Column = new DataColumn("prod_define1", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("prod_define2", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("prod_define3", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("prod_define4", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("prod_define5", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("prod_define6", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("prod_define7", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("prod_define8", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("prod_define9", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("prod_define10", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("slip_type", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("email_send_date", typeof(DateTime));
            m_dtTable.Columns.Add(t_Column);

            // 품목별
            if (cmbGroupBy.SelectedIndex == 0 || cmbGroupBy.SelectedIndex == 1)
            {
                t_Column = new DataColumn("packqty", typeof(double));
                m_dtTable.Columns.Add(t_Column);

                t_Column = new DataColumn("bowlqty", typeof(double));
                m_dtTable.Columns.Add(t_Column);
            }

            t_Column = new DataColumn("taxfreeprodAmount", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("taxprodAmount", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("tax0prodAmount", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("taxfreeprodtax", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("taxprodtax", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("tax0prodtax", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("taxfreeprodtotal", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("taxprodtotal", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            t_Column = new DataColumn("tax0prodtotal", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                t_Column = new DataColumn("consignee_name", typeof(string));
                m_dtTable.Columns.Add(t_Column);

                t_Column = new DataColumn("consignee_zipcode", typeof(string));
                m_dtTable.Columns.Add(t_Column);

                t_Column = new DataColumn("consignee_addr_m", typeof(string));
                m_dtTable.Columns.Add(t_Column);

                t_Column = new DataColumn("consignee_addr_d", typeof(string));
                m_dtTable.Columns.Add(t_Column);

                t_Column = new DataColumn("consignee_telno", typeof(string));
                m_dtTable.Columns.Add(t_Column);

                t_Column = new DataColumn("consignee_hpno", typeof(string));
                m_dtTable.Columns.Add(t_Column);

                t_Column = new DataColumn("transport_msg", typeof(string));
                m_dtTable.Columns.Add(t_Column);

                t_Column = new DataColumn("tracking_number", typeof(string));
                m_dtTable.Columns.Add(t_Column);

                if (GVar.Db.DbUser == "pgshop" || GVar.Db.DbUser == "vizz44" || GVar.Db.DbUser == "shop0936")
                {
                    t_Column = new DataColumn("orderno", typeof(string));
                    m_dtTable.Columns.Add(t_Column);
                }
            }

            t_Column = new DataColumn("vattype", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            if (cmbGroupBy.SelectedIndex <= 1)
            {
                t_Column = new DataColumn("loadplace", typeof(string));
                m_dtTable.Columns.Add(t_Column);
            }

            t_Column = new DataColumn("buyprice", typeof(double));
            m_dtTable.Columns.Add(t_Column);

            // 매출처원장 정산여부 표시
            if (cmbGroupBy.SelectedIndex == 0)
            {
                t_Column = new DataColumn("acnt_stat", typeof(string));
                m_dtTable.Columns.Add(t_Column);
            }

            if (cmbGroupBy.SelectedIndex == 0 || cmbGroupBy.SelectedIndex == 1)
            {
                t_Column = new DataColumn("tax_yn", typeof(int));
                m_dtTable.Columns.Add(t_Column);
            }

            if (cmbGroupBy.SelectedIndex == 0)
            {
                t_Column = new DataColumn("tax_type_name", typeof(string));
                m_dtTable.Columns.Add(t_Column);
            }

            if (cmbGroupBy.SelectedIndex == 0 || cmbGroupBy.SelectedIndex == 1)
            {
                t_Column = new DataColumn("premarks", typeof(string));
                m_dtTable.Columns.Add(t_Column);
            }

            if (GVar.ConfigDB.AddonCustomerProductBigo && cmbGroupBy.SelectedIndex == 0)
            {
                t_Column = new DataColumn("cust_product_bigo", typeof(string));
                m_dtTable.Columns.Add(t_Column);
            }


            if(GVar.Db.DbUser == "hallmark")
            {
                t_Column = new DataColumn("saleprice", typeof(double));
                m_dtTable.Columns.Add(t_Column);

                t_Column = new DataColumn("dcbst", typeof(string));
                m_dtTable.Columns.Add(t_Column);
            }

            // 거래처원장 수금담당자 표시
            t_Column = new DataColumn("charge_name_d", typeof(string));
            m_dtTable.Columns.Add(t_Column);

            if (m_bUniqueYn && cmbGroupBy.SelectedIndex == 0)
            {
                t_Column = new DataColumn("officename", typeof(string));
                m_dtTable.Columns.Add(t_Column);
            }

            if (GVar.ConfigDB.AddonExpriation)
            {
                t_Column = new DataColumn("expriation_date", typeof(string));
                m_dtTable.Columns.Add(t_Column);
            }

            t_Column = new DataColumn("SortCheck", typeof(DateTime));
            m_dtTable.Columns.Add(t_Column);

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                // taxRefund1 and taxRefund2 default to 0, so base and sale rows get 0 instead of
                // DBNull. refund_type has no default.
                t_Column = new DataColumn("taxRefund1", typeof(double));
                t_Column.DefaultValue = 0;
                m_dtTable.Columns.Add(t_Column);

                t_Column = new DataColumn("taxRefund2", typeof(double));
                t_Column.DefaultValue = 0;
                m_dtTable.Columns.Add(t_Column);

                t_Column = new DataColumn("refund_type", typeof(int));

                m_dtTable.Columns.Add(t_Column);
            }

            #endregion 컬럼 초기화

            // Sale and receipt rows are indexed by customer code, so each base row finds its own
            // rows without a scan. Rows under one key keep their table order, because each new row
            // is added to a copy of the existing array.
            Dictionary<int, DataRow[]> dicSale = null;
            Dictionary<int, DataRow[]> dicRecv = null;

            if (m_dt_RsSale != null)
            {
                dicSale = new Dictionary<int, DataRow[]>();

                foreach (DataRow rowSale in m_dt_RsSale.Rows)
                {
                    int key = Convert.ToInt32(rowSale["code"]);

                    if (!dicSale.ContainsKey(key))
                    {
                        dicSale[key] = new DataRow[] { rowSale };
                    }
                    else
                    {
                        List<DataRow> list = new List<DataRow>(dicSale[key]);
                        list.Add(rowSale);
                        dicSale[key] = list.ToArray();
                    }
                }
            }

            if (m_dt_RsRecv != null)
            {
                dicRecv = new Dictionary<int, DataRow[]>();

                foreach (DataRow rowSale in m_dt_RsRecv.Rows)
                {
                    int key = Convert.ToInt32(rowSale["code"]);

                    if (!dicRecv.ContainsKey(key))
                    {
                        dicRecv[key] = new DataRow[] { rowSale };
                    }
                    else
                    {
                        List<DataRow> list = new List<DataRow>(dicRecv[key]);
                        list.Add(rowSale);
                        dicRecv[key] = list.ToArray();
                    }
                }
            }

            // Clone copies the schema without rows. tmp is filled in output order: a customer's
            // base row, then its sale rows, then its receipt rows.
            DataTable tmp = m_dtTable.Clone();

            foreach (DataRow row in m_dtTable.Rows)
            {
                int code = Convert.ToInt32(row["code"]);
                DataRow[] ss_rows = null;
                DataRow[] rs_rows = null;

                if (dicSale != null) dicSale.TryGetValue(code, out ss_rows);
                if (dicRecv != null) dicRecv.TryGetValue(code, out rs_rows);

                // 거래 없는 거래처 제외
                if (isChecked[10])
                {
                    // With isChecked[10], a customer with neither sale nor receipt rows is
                    // skipped, unless isChecked[21] is also set.
                    bool isNullSs_rows = (ss_rows == null || ss_rows.Length == 0);
                    bool isNullRs_rows = (rs_rows == null || rs_rows.Length == 0);
                    if (isNullSs_rows && isNullRs_rows && !isChecked[21]) continue;
                }

                tmp.ImportRow(row);

                if (ss_rows != null)
                {
                    for (int i = 0; i < ss_rows.Length; i++)
                    {
                        DataRow rowSale = ss_rows[i];
                        DataRow newRow = tmp.NewRow();

                        // Sale rows come from a table with a different schema, so values are
                        // copied by column name. Columns missing from the sale table and null
                        // values become DBNull, and byte arrays are copied as they are. Everything
                        // else goes through Convert.ChangeType to the target column's type, which
                        // throws if the value cannot be converted.
                        foreach (DataColumn c in tmp.Columns)
                        {
                            if (!rowSale.Table.Columns.Contains(c.ColumnName))
                            {
                                newRow[c.ColumnName] = DBNull.Value;
                            }
                            else
                            {
                                object value = rowSale[c.ColumnName];

                                if (value == null || value == DBNull.Value)
                                {
                                    newRow[c.ColumnName] = DBNull.Value;
                                }
                                else if (c.DataType == typeof(double) && value.ToString().Trim() == "")
                                {
                                    // this 부분은 타입을 더블로 만들고 난 후 빈 문자열 넣어서 발생하는 에러 방지를 위해 예외처리
                                    newRow[c.ColumnName] = DBNull.Value;
                                }
                                else if (c.DataType == typeof(byte[]))
                                {
                                    newRow[c.ColumnName] = value;
                                }
                                else
                                {
                                    newRow[c.ColumnName] = Convert.ChangeType(value, c.DataType);
                                }
                            }
                        }

                        tmp.Rows.Add(newRow);
                    }
                }

                if (rs_rows != null)
                {
                    for (int i = 0; i < rs_rows.Length; i++)
                    {
                        // When the form option for excluding zero receipts is "True", a receipt
                        // whose amount, dc_1 and usepoint all print as "0" is dropped, and every
                        // other receipt is added. The option value must parse as a bool, or
                        // bool.Parse throws.
                        DataRow rowRecv = rs_rows[i];

                        // 미수금 입금분 음수 표현 방법(0제외)
                        if (!(bool.Parse(m_cfgForm.GetValue("매입_매출처원장_입금액0제외", "False")) == true &&
                             rowRecv["amount"].ToString() == "0" &&
                             rowRecv["dc_1"].ToString() == "0" &&
                             rowRecv["usepoint"].ToString() == "0"))
                        {
                            DataRow newRow = tmp.NewRow();

                            // ItemArray assigns values by position, so the receipt query's columns
                            // must line up with the leading columns of tmp. The named assignments
                            // that follow then overwrite specific fields.
                            newRow.ItemArray = rowRecv.ItemArray;
                            newRow["prod_define1"] = DBNull.Value;
                            newRow["comp_sn"] = rowRecv["comp_sn"];

                            if (m_bUniqueYn && cmbGroupBy.SelectedIndex == 0)
                            {
                                newRow["officename"] = rowRecv["officename"];
                            }
                            // The single taxRefund value goes into taxRefund1 when refund_type is
                            // "0" and into taxRefund2 otherwise, and the other column is set to 0,
                            // so the two kinds are totalled separately.
                            if (GVar.ConfigDB.AddonTaxRefund)
                            {
                                newRow["refund_type"] = rowRecv["refund_type"];
                                if (rowRecv["refund_type"].ToString() == "0")
                                {
                                    newRow["taxRefund1"] = rowRecv["taxRefund"];
                                    newRow["taxRefund2"] = 0;
                                }
                                else
                                {
                                    newRow["taxRefund1"] = 0;
                                    newRow["taxRefund2"] = rowRecv["taxRefund"];
                                }
                            }

                            tmp.Rows.Add(newRow);
                        }
                    }
                }
            }

            m_dtTable = tmp;

            // Builds the DataView sort key. Example: order 0, both sort options off, no project,
            // group-by 0, cmbOrderBY2 at 0 and ws empty gives "code, comp_name, comp_alias,
            // transnum, dealdate, data_type, midx, seq, data_created, balance".
            string strOrderBY = string.Empty;
            string str_slip_type = string.Empty;
            // 거래처 코드 순, 거래처 이름 순
            if (cmbOrderBY.SelectedIndex == 0)
            {
                if (bool.Parse(m_cfgForm.GetValue("매입_매출처원장_전표구분별정렬", "False")) == true)
                {
                    str_slip_type = ", dealdate, slip_type";
                }
                // With the slip-type sort option on, dealdate and slip_type are inserted right
                // after the customer keys. In order mode 2 they go before data_created instead.
                strOrderBY = strOrderBY + " code, comp_name, comp_alias " + str_slip_type;
            }
            else if (cmbOrderBY.SelectedIndex == 1)
            {
                if (bool.Parse(m_cfgForm.GetValue("매입_매출처원장_전표구분별정렬", "False")) == true)
                {
                    str_slip_type = ", dealdate, slip_type";
                }
                strOrderBY = strOrderBY + " comp_name, comp_alias, code " + str_slip_type;
            }
            else
            {
                if (bool.Parse(m_cfgForm.GetValue("매입_매출처원장_전표구분별정렬", "False")) == true)
                {
                    str_slip_type = "dealdate, slip_type, ";
                }
                strOrderBY = strOrderBY + "code, comp_name, comp_alias, " + str_slip_type + " data_created";
            }

            strOrderBY = strOrderBY + ", transnum ";
            if (GVar.ConfigDB.AddonProjectManage && chkShowProject.IsChecked == true)
                strOrderBY = strOrderBY + ", const_code ";

            strOrderBY = strOrderBY + ", dealdate";

            // The optional second sort key (pname, data_created, code1 or code2, chosen by
            // cmbOrderBY2) is used only outside order mode 2, which already ranks by creation
            // time.
            if (bool.Parse(m_cfgForm.GetValue("매입_매출처원장_2차정렬조건추가", "False")))
            {
                if (cmbOrderBY.SelectedIndex != 2)
                {
                    if (cmbOrderBY2.SelectedIndex == 0)
                    {
                        strOrderBY += " , pname";
                    }
                    else if (cmbOrderBY2.SelectedIndex == 1)
                    {
                        strOrderBY += " , data_created";
                    }
                    else if (cmbOrderBY2.SelectedIndex == 2)
                    {
                        strOrderBY += " , code1";
                    }
                    else if (cmbOrderBY2.SelectedIndex == 3)
                    {
                        strOrderBY += " , code2";
                    }
                }
            }

            // Sorting by dealnum keeps each deal's rows together for the deal-number subtotals
            // added under the same conditions.
            if (cmbGroupBy.SelectedIndex == 0 && isChecked[5] == true)
            {
                strOrderBY = strOrderBY + ", dealnum";
            }

            if (ws == string.Empty)
            {
                strOrderBY = strOrderBY + ", data_type";
            }

            if (cmbGroupBy.SelectedIndex == 0)
            {
                strOrderBY = strOrderBY + ", midx, seq";
            }

            // data_created is added as a late tie-breaker, except when it is already a key (order
            // mode 2 or second sort index 1) and in group-by 1.
            if (cmbOrderBY.SelectedIndex != 2 && cmbGroupBy.SelectedIndex != 1 && cmbOrderBY2.SelectedIndex != 1)
            {
                strOrderBY = strOrderBY + ", data_created";
            }

            if (ws == string.Empty)
            {
                strOrderBY = strOrderBY + ", balance";
            }

            #region 여기부터 데이터 전환으로 인한 거래내역 결합
            if (m_bTransDataViewYn)
            {
                if (chkTransExcept.IsChecked == false)
                {
                    if (m_dtTable_Trans != null && m_dtTable_Trans.Rows.Count > 0)
                    {
                        // 이전 데이터와 신규데이터 합쳐진 데이터테이블(m_dtTable)에 이전데이터테이블(m_dtTable_Trans)을 Upsert 옵션으로 불러오기
                        m_dtTable_Trans.AsEnumerable().CopyToDataTable(m_dtTable, LoadOption.Upsert);
                    }
                }
            }
            #endregion

            // Sort out the rows
            DataView view = m_dtTable.DefaultView;
            // Setting Sort and then calling ToTable gives a new table physically in that order,
            // which the positional loop and the subtotal helpers below rely on.
            view.Sort = strOrderBY;

            // Create a table from the newly sorted data
            m_dtTable = view.ToTable();

            // 거래일시 기준 정렬
            if (cmbOrderBY.SelectedIndex == 2)
            {
                // Order mode 2 gives every row a SortCheck taken from the data_created of the row
                // right after the most recent row whose seq is "0". Rows before any such row use
                // row 0, and the index is pulled back when it runs past the end. Example with four
                // rows and seq 0,1,2,0: rows 0 to 2 take row 1's time, and row 3 takes its own.
                // Re-sorting with SortCheck first keeps each such block together.
                int NoData = 0;

                for (int j = 0; j < m_dtTable.Rows.Count; j++)
                {
                    if (m_dtTable.Rows[j]["seq"].ToString() == "0")
                    {
                        NoData = j + 1;
                    }

                    if (NoData == m_dtTable.Rows.Count)
                        NoData--;

                    m_dtTable.Rows[j]["SortCheck"] = m_dtTable.Rows[NoData]["data_created"];
                }

                strOrderBY = " SortCheck," + strOrderBY;

                // Sort out the rows
                view = m_dtTable.DefaultView;
                view.Sort = strOrderBY;

                // Create a table from the newly sorted data
                m_dtTable = view.ToTable();
            }

            // With the skip-empty option, an empty result ends the refresh here, and the cursor is
            // reset before returning.
            if (m_dtTable.Rows.Count == 0 && isChecked[10])
            {
                if (!isSkipWaitAndSuccMsg)
                {
                    m_WaitWin.Close();
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                }
                Cursor = Cursors.Arrow;
                return;
            }

            // 창고별 재고 정보
            if(cmbStoreHouses.SelectedIndex == 0)
            {
                // When warehouse index 0 is chosen, stock data is loaded for the customers in the
                // result. Their distinct codes go into a HashSet, BuildInClauseSplit turns them
                // into an IN condition in chunks of 500, and that condition is passed to
                // Refresh_Sheet2 with Wstr and both dates.
                if (m_dtTable.Rows.Count > 0)
                {
                    string codeFilter = string.Empty;
                    HashSet<int> filterCustomer = new HashSet<int>();
                    foreach (DataRow row in m_dtTable.Rows)
                    {
                        if (row["code"] != DBNull.Value)
                        {
                            filterCustomer.Add(Convert.ToInt32(row["code"]));
                        }
                    }

                    if (filterCustomer != null && filterCustomer.Count > 0)
                    {
                        // BuildInClauseSplit (대용량 큰  500건 기준) , BuildInClause(소용량 2000건 이하)
                        codeFilter = BuildInClauseSplit(filterCustomer, "c.code",500);
                    }
                    Refresh_Sheet2(Wstr, EndDate, BeginDate, codeFilter);
                }
            }

            // 이 부분을 바로 타고 들어가면 Columns of ... 오류 발생
            if (m_dtTable.Rows.Count == 0)
            {
                // This empty-result exit applies whatever the skip-empty option is, so no later
                // step runs on a table without rows.
                if (!isSkipWaitAndSuccMsg)
                {
                    m_WaitWin.Close();
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                }
                Cursor = Cursors.Arrow;
                return;
            }

            Cursor = Cursors.Arrow;

            // The table is bound before the extra rows are added. Later additions are wrapped in
            // BeginDataUpdate/EndDataUpdate so the grid refreshes once per batch.
            _datagrid.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                // The opening-balance rows come from AddPreBalanceRow_Trans only when converted
                // data was actually merged in, and from AddPreBalanceRow_New otherwise.
                bool isTrans = false;

                if (m_bTransDataViewYn)
                {
                    if (chkTransExcept.IsChecked == false)
                    {
                        if (m_dtTable_Trans != null && m_dtTable_Trans.Rows.Count > 0)
                        {
                            isTrans = true;
                        }
                    }
                }

                if (!isTrans)
                {
                    AddPreBalanceRow_New(m_dtTable);
                }
                else
                {
                    AddPreBalanceRow_Trans(m_dtTable);
                }

                // 여기까지 왔을 때 다시 null인지 검사하는 예외처리
                if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                {
                    if (!isSkipWaitAndSuccMsg)
                    {
                        m_WaitWin.Close();
                        FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                    }
                    return;
                }

                string[] _ColumnArray;

                // These are the columns totalled in subtotal and grand-total rows. For one
                // database account, price is totalled as well.
                if (GVar.Db.DbUser == "prinelor")
                {
                    _ColumnArray = new[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc",
                        "tot_amt", "amount", "dc_1", "sumval", "usepoint", "price" };
                }
                else
                {
                    _ColumnArray = new[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc",
                        "tot_amt", "amount", "dc_1", "sumval", "usepoint" };
                }

                string[] avg_ColumnArray = null;
                if (GVar.Db.DbUser != "prinelor" && m_bIsPriceShowAvg)
                {
                    avg_ColumnArray = new string[] { "price" };
                }

                string checkYn = "isPreBalance";
                object isSubtotalYn = DBNull.Value;

                // 세율별합계 > 합계 먼저 > 세율데이터 순서로 되는 경우 Cells of row 오류 발생으로 수정
                List<DataRow> taxTypedataRow = new List<DataRow>();
                // isSumRow is true when all three tax-type rows are hidden. In that case no
                // tax-type rows are built, and the grand total comes from AddGrandTotalSummaryRow.
                // Otherwise AddTaxTypeTotalSummaryRow runs before any subtotal rows exist, and its
                // list is read by position: 0 to 2 are the tax-type rows and 3 is the grand total.
                bool isSumRow = isChecked[23] && isChecked[24] && isChecked[25];

                if (!isSumRow)
                    taxTypedataRow = AddTaxTypeTotalSummaryRow();

                // Subtotal rows are added only when the grid filter has no "=".
                if (_datagrid.FilterString.Contains("=") == false)
                {
                    // 코드별
                    if (cmbGroupBy.SelectedIndex == 0 && isChecked[5] == false)
                    {
                        ((dataGrid1.Columns.GetColumnByFieldName("remarks_m"))).ShowInColumnChooser = true;
                    }
                    else
                        dataGrid1.SetColumnHidden("remarks_m", true);

                    // isChecked[5] adds deal-number subtotals when it is true, while isChecked[0],
                    // [1] and [2] suppress the daily, monthly and per-customer subtotals when they
                    // are true. Every key list starts with transnum and code, so no subtotal spans
                    // two customers. With project display, const_name is added to the key.
                    if (isChecked[5] == true && cmbGroupBy.SelectedIndex == 0)
                    {
                        _datagrid.AddSubTotalRowMutliIndicate(m_dtTable,
                            (GVar.ConfigDB.AddonProjectManage && chkShowProject.IsChecked == true) ?
                            new[] { "transnum", "code", "const_name", "dealnum" } :
                            new[] { "transnum", "code", "dealnum" },
                            _ColumnArray,
                            Properties.Resources.Str05539, "pname");
                    }

                    if (isChecked[0] == false && cmbGroupBy.SelectedIndex != 3)
                    {
                        _datagrid.AddSubTotalRowMutliIndicate(m_dtTable,
                            (GVar.ConfigDB.AddonProjectManage && chkShowProject.IsChecked == true) ?
                            new[] { "transnum", "code", "const_name", "dealdate" } :
                            new[] { "transnum", "code", "dealdate" },
                            _ColumnArray,
                            Properties.Resources.Str05455, "pname");
                    }

                    if (isChecked[1] == false)
                    {
                        _datagrid.AddSubTotalRowMutliIndicate(m_dtTable,
                            (GVar.ConfigDB.AddonProjectManage && chkShowProject.IsChecked == true) ?
                            new[] { "transnum", "code", "const_name", "dealdate_month" } :
                            new[] { "transnum", "code", "dealdate_month" },
                            _ColumnArray,
                            Properties.Resources.Str05540, "pname");
                    }

                    if (isChecked[2] == false)
                    {
                        string GroupByFieldName = "code";
                        _datagrid.AddSubTotalRowSingleIndicate(m_dtTable, GroupByFieldName, _ColumnArray, Properties.Resources.Str05456, "pname", false);
                    }
                }

                // 세율별합계 > 합계 먼저 > 세율데이터 순서로 되는 경우 Cells of row 오류 발생으로 수정
                if (!isSumRow)
                {
                    _datagrid.BeginDataUpdate();
                    // The tax-type rows are appended after the subtotals, each one unless its own
                    // flag is set.
                    if (!isChecked[23]) m_dtTable.Rows.Add(taxTypedataRow.ElementAt(0));
                    if (!isChecked[24]) m_dtTable.Rows.Add(taxTypedataRow.ElementAt(1));
                    if (!isChecked[25]) m_dtTable.Rows.Add(taxTypedataRow.ElementAt(2));
                    _datagrid.EndDataUpdate();
                }

                // The grand total is added unless isChecked[16] is set. It uses the prebuilt
                // element 3 when the tax-type rows were built, and AddGrandTotalSummaryRow
                // otherwise.
                if (!isChecked[16])
                {
                    if (!isSumRow)
                    {
                        _datagrid.BeginDataUpdate();
                        m_dtTable.Rows.Add(taxTypedataRow.ElementAt(3));
                        _datagrid.EndDataUpdate();
                    }
                    else
                    {
                        _datagrid.AddGrandTotalSummaryRow(m_dtTable, "", _ColumnArray, Properties.Resources.Str05453, "pname");
                    }
                }

                // Balances are worked out only after every opening, subtotal and total row is in
                // place, so they cover the final row order.
                CalculateBalance(m_dtTable);

                // 조건 미수금이면 출력하지 않음
                if (isChecked[4])
                {
                    // With isChecked[4], remainAmount is blanked on ordinary detail rows (not
                    // pre-balance, isSubTotal 0), so only opening-balance and subtotal rows show
                    // it.
                    foreach (DataRow row in m_dtTable.Select("isPreBalance is null AND isSubTotal = 0"))
                    {
                        row["remainAmount"] = DBNull.Value;
                    }
                }

                if (GVar.ConfigDB.AddonProjectManage && chkShowProject.IsChecked == true)
                {
                    // Project columns merge equal adjacent cells only while project display is on,
                    // and merging is switched off otherwise.
                    _datagrid.Columns["const_name"].AllowCellMerge = true;
                    _datagrid.Columns["cust_charge_name"].AllowCellMerge = true;
                    _datagrid.Columns["constrt_hpno"].AllowCellMerge = true;
                }
                else
                {
                    _datagrid.Columns["const_name"].AllowCellMerge = false;
                    _datagrid.Columns["cust_charge_name"].AllowCellMerge = false;
                    _datagrid.Columns["constrt_hpno"].AllowCellMerge = false;
                }

                if (isChecked[6] == true && cmbGroupBy.SelectedIndex != 3)
                {
                    // Empty spacer rows are inserted using the same label as the daily subtotal
                    // rows, and the grid is then rebound so it shows the added rows. The next
                    // block does the same with the per-customer subtotal label.
                    EmptyRowAdd(m_dtTable, Properties.Resources.Str05455, "pname");
                    _datagrid.BeginDataUpdate();
                    _datagrid.ItemsSource = m_dtTable;
                    _datagrid.EndDataUpdate();
                }

                if (isChecked[7] == true)
                {
                    EmptyRowAdd(m_dtTable, Properties.Resources.Str05456, "pname");
                    _datagrid.BeginDataUpdate();
                    _datagrid.ItemsSource = m_dtTable;
                    _datagrid.EndDataUpdate();
                }

                // The filter saved at the start is restored after all rows are built.
                dataGrid1.FilterString = OldFilterString;

                if (!isSkipWaitAndSuccMsg)
                {
                    m_WaitWin.Close();
                    FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, this, false, 1000);
                }

                // With isChecked[18] and type index 0, the view scrolls to the last row.
                if (isChecked[18] && cmbType.SelectedIndex == 0)
                    dataGrid1.View.MoveLastRow();
            }
            else
            {
                if (!isSkipWaitAndSuccMsg)
                {
                    m_WaitWin.Close();
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                }
            }
        }


        #endregion
    }
}
