/*
 * Loads a chosen customer into the order entry screen and keeps the order header row in step with
 * its controls. Selecting a customer runs CustomerAfter, which calls RefreshCustomerInfo. That
 * method first calls ClearCustomerInfo, then queries the customer, fills the fields, reloads the
 * saved totals through RefreshSumGridAll and finally takes the customer lock. The methods share
 * m_dtRowCust (the loaded customer row), m_dtRowMst (the order header row), the m_total and
 * m_boxqty arrays shown by DisplayTotal, and MasterIndex, which is -1 until InsertMaster has saved
 * the header. The finder event handlers write a single header column with ChangedAssign and save
 * it at once with UpdateMaster, but only for a saved header; for a new order, AssignMasterData
 * copies every control value when InsertMaster runs.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Printing;
using MjWpfForms;
using System.Windows.Input;

namespace J3Main {
    /// <summary>
    /// SaleOrderSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon {
        #region --------------------- CUSTOMER INFO. ---------------------

        /// <summary>
        /// Runs after a customer is picked. It reloads the customer, fills in the consignee for a
        /// new Weblink sale, and leaves the detail grid with exactly one placeholder row that has
        /// focus.
        /// </summary>
        private void CustomerAfter() {
            this.RefreshCustomerInfo(this.fbCustomer.GetCodeToInt());

            // ▶ Weblink옵션사용의 경우 : 수취인 공통부 처리
            if (GVar.ConfigDB.AddonWeblink && m_bizMode == BizMode.SALE && this.MasterIndex == -1) {
                this.fbCustomer2.SetTextCode(this.fbCustomer.Code, this.fbCustomer.Text);
                this.txtConsigneeTelno.Text = this.txtTelNo1.Text;
                this.txtConsigneeHpno.Text = this.txtHpNo.Text;
                this.txtConsigneeZipcode.Text = this.m_dtRowCust["zipcode"].ToString();
                this.txtConsigneeAddrM.Text = this.m_dtRowCust["addr_m"].ToString();
                this.txtConsigneeAddrD.Text = this.m_dtRowCust["addr_d"].ToString();
            }

            // A new order with only its one placeholder row is emptied so the next step can
            // rebuild it. With two or more rows, or on a saved order, the rows are kept.
            if (this.MasterIndex == -1 && this.m_dtTableDet.Rows.Count == 1)
                this.m_dtTableDet.Clear(); // 데이터변경처리를 위해 DataRowState.Deleted로 Clear하지 않음

            // Adds the blank row, moves to it, puts the current column on the first tab-stop
            // column and selects the focused row, so typing starts in the first editable cell.
            if (this.m_dtTableDet.Rows.Count == 0) {
                this.AddNewRow(-1);
                this.tableView1.MoveLastRow();
                this.dataGrid1.CurrentColumn = this.dataGrid1.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(this.IsTabStopColumn));
                this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
            }
        }

        /// <summary>
        /// Always clears first; a code of 0 or below, or a null table, leaves the screen cleared
        /// with the employee finder disabled and no customer lock taken. The column list depends on
        /// the business mode and the addon flags, and every later read of a flag-dependent column
        /// sits under the same flag that added it.
        /// </summary>
        private void RefreshCustomerInfo(int _customerCode) {
            this.ClearCustomerInfo();
            if (_customerCode <= 0)
                return;

            var query = new StringBuilder();
            // Only the first character of memo is fetched; it is used only to test whether any
            // memo exists when setting the memo indicator below.
            query.Append("select c.code, c.comp_alias, c.comp_name, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.email, c.tradestop_yn, c.vattype, c.limit_amt, c.limit_amt_off_yn, LEFT(c.memo, 1) AS `memo`");
            query.Append(", c.addr_m, c.addr_d, c.zipcode");
            // Buy and sale columns are aliased to the same names (price_no, dcrate, cur_baln), so
            // the code below reads one set of names in either mode.
            if (this.m_bizMode == BizMode.BUY)
                query.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln");
            else
                query.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
            query.Append(", e1.name AS charge_name");
            // empl_no is read further down only under the same AddonWeblink check.
            if (GVar.ConfigDB.AddonWeblink)
                query.Append(", e1.empl_no");

            query.Append(", c.email_add");
            query.Append(", c.ocode, c.custshare");
            if (GVar.ConfigDB.AddonHanForYu)
                query.Append(", c.han_deposit_amt");
            // code2 here and remarks below are both added under AddonGoldentr, which also guards
            // where they are read into m_sCust_Code2 and m_sCust_Remarks.
            if (GVar.ConfigDB.AddonGoldentr) {
                query.Append(", c.code2");
            }
            if (GVar.ConfigDB.AddonModuSign)
            {
                // IFNULL turns missing values into an empty string, so these columns never hold
                // DBNull.
                query.Append(", IFNULL(c.ms_doc_id, '') AS ms_doc_id");
                query.Append(", IFNULL(c.ms_doc_status, '') AS ms_doc_status");
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn) {
                query.Append(", c.brinelix_temp_allow");
            }

            if (GVar.ConfigDB.AddonGoldentr) {
                query.Append(", c.remarks");
            }

            query.Append(" from customers c");
            query.Append(" left join employees e1 on c.charge_code = e1.code");
            // The customer code is the primary filter, so one row is expected.
            query.AppendFormat(" where c.code = {0}", _customerCode);

            var sql = query.ToString();
            var dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
                return;
            // This row becomes the shared customer record used by CustomerAfter and the lines
            // below.
            this.m_dtRowCust = dt.Rows[0];

            this.txtCeoName.Text = this.m_dtRowCust["ceo_name"].ToString();
            this.txtTelNo1.Text = this.m_dtRowCust["telno"].ToString();
            this.txtHpNo.Text = this.m_dtRowCust["hpno"].ToString();
            this.txtFaxNo.Text = this.m_dtRowCust["faxno"].ToString();
            this.txtDcRate.Text = this.m_dtRowCust["dcrate"].ToString();
            this.txtEmail.Text = this.m_dtRowCust["email"].ToString();
            // Main and detail address are kept as one string joined by a space, e.g. "addr1" and
            // "addr2" give "addr1 addr2".
            this.m_sAddrD = this.m_dtRowCust["addr_m"].ToString() + " " + this.m_dtRowCust["addr_d"].ToString();
            if (GVar.ConfigDB.AddonGoldentr) {
                this.m_sCust_Code2 = this.m_dtRowCust["code2"].ToString();
                this.m_sCust_Remarks = this.m_dtRowCust["remarks"].ToString();
            }
            // While a saved header is being reloaded (m_isRefreshMaster), the customer's default
            // employee is not applied, so the header's own charge_code stays on screen.
            if (!this.m_isRefreshMaster) {
                this.fbEmployee.SetTextCode(this.m_dtRowCust["charge_code"], this.m_dtRowCust["charge_name"]);
                // The load-place storehouse comes from the logged-in user's employee record, not
                // from the customer's charge employee.
                if (GVar.ConfigDB.OptLoadplaceByStore && this.fbEmployee.Code != string.Empty)
                    this.m_iLoadPlaceScode = (int)GVar.Db.ExecuteScalarObject(string.Format("SELECT scode FROM employees WHERE code = {0}", GVar.LoginUser.UserCode));
                if (GVar.ConfigDB.AddonWeblink) {
                    // The delivery employee is reset to code 0 with placeholder text, and the
                    // tracking number is prefilled with the charge employee's empl_no.
                    this.fbEmployee_Delivery.SetTextCode(0, "(미지정)");
                    this.txtTrackingNumber.Text = this.m_dtRowCust["empl_no"].ToString();
                }
            }

            // The same StringBuilder is cleared and reused. The rows link the customer's
            // storehouse to its product load places, limited to the customer's office code.
            if (this.m_bUseStoreHousePlace) {
                query.Clear();
                query.Append("SELECT c.code, c.comp_name, s.name AS sname, pl.loadplace, c.scode, pl.pcode");
                query.Append(" FROM customers AS c");
                query.Append(" INNER JOIN storehouses AS s ON c.scode = s.code");
                query.Append(" INNER JOIN product_loadplace AS pl ON c.scode = pl.scode");
                query.Append(" WHERE");
                query.AppendFormat(" c.code = {0}", _customerCode);
                query.Append(" AND c.ocode = pl.ocode");
                sql = query.ToString();
                this.m_dtCustomerLoadPlace = GVar.Db.GetDataTable(sql);
            }

            // The employee finder is enabled only once a customer row has loaded.
            this.EnabledCustomerInfo(true);

            // With OptRealBalanceYn the balance comes from RepairListTable.LastValue; otherwise it
            // is the stored cur_baln column. The format gives 1234567.5 as "1,234,567.5" and 0 as
            // "0".
            var balance = GVar.ConfigDB.OptRealBalanceYn ?
                RepairListTable.LastValue(_customerCode, m_bizMode) :
                (double)this.m_dtRowCust["cur_baln"];
            this.txtBalance.Content = string.Format("{0:#,##0.#####}", balance);
            // Reloads the totals of the saved header for this customer; for a new order this only
            // zeroes m_total.
            this.RefreshSumGridAll(_customerCode);

            // The memo indicator lights when the first memo character is not empty.
            this.SetIndicateCustMemo((this.m_dtRowCust["memo"].ToString() != string.Empty));
            this.RefreshCustomerMemoWindow(false, _customerCode, this.m_dtRowCust["comp_alias"].ToString());
            if (this.ucSaleCustomerInfoPanel != null)
                this.ucSaleCustomerInfoPanel.ChangeCustomer(_customerCode.ToString(), this.m_dtRowCust["comp_alias"].ToString());

            // A shared customer (custshare) takes the user's office unless AddonUniqueSilver is
            // on; otherwise it takes the customer's own office. E.g. custshare true, user office
            // 3, customer ocode 1 gives a header ocode of 3.
            if (this.m_dtRowCust != null) {
                if ((bool)this.m_dtRowCust["custshare"] && !GVar.ConfigDB.AddonUniqueSilver)
                    this.m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
                else
                    this.m_dtRowMst["ocode"] = (int)this.m_dtRowCust["ocode"];
            }

            // The lock is taken last, after a successful load, and ClearCustomerInfo releases it
            // first. So a lock is held only for the customer currently shown.
            this.CustLockAcqurie();
        }

        /// <summary>
        /// Releases the previous customer's lock before dropping m_dtRowCust. It resets the text
        /// fields and zeroes both total arrays, then redisplays them so the labels show 0.
        /// </summary>
        private void ClearCustomerInfo() {
            this.CustReleaseLock();
            this.EnabledCustomerInfo(false);
            this.m_dtRowCust = null;
            this.txtCeoName.Text = string.Empty;
            this.txtTelNo1.Text = string.Empty;
            this.txtHpNo.Text = string.Empty;
            this.txtFaxNo.Text = string.Empty;
            this.SetIndicateCustMemo(false);
            this.fbEmployee.Text = string.Empty;
            this.txtDcRate.Text = "0";
            this.txtBalance.Content = "0";
            this.txtEmail.Text = string.Empty;
            this.m_sAddrD = string.Empty;
            this.m_sCust_Code2 = string.Empty;
            this.m_sCust_Remarks = string.Empty;
            this.fbCreator.Text = string.Empty;
            Array.Clear(this.m_total, 0, this.m_total.Length);
            Array.Clear(this.m_boxqty, 0, this.m_boxqty.Length);
            this.DisplayTotal();
        }

        /// <summary>
        /// m_total holds supply, VAT, discount, total amount, quantity and weight at indexes 0 to
        /// 5; m_boxqty holds box, bowl and piece at 0 to 2. In box-only mode, boxes 2, pieces 5 and
        /// quantity 29 show as "2/5/29"; in bowl mode the bowl count is inserted second.
        /// </summary>
        private void DisplayTotal() {
            this.txtTotSupl.Content = string.Format("{0:#,##0.#####}", this.m_total[0]);
            this.txtTotVat.Content = string.Format("{0:#,##0.#####}", this.m_total[1]);
            this.txtTotDc.Content = string.Format("{0:#,##0.#####}", this.m_total[2]);
            this.txtTotAmt.Content = string.Format("{0:#,##0.#####}", this.m_total[3]);
            if (GVar.IsBoxUse || GVar.IsBowlUse) {
                if (GVar.IsBowlUse)
                    this.txtTotQty.Content = string.Format("{0:#,##0}/{1:#,##0}/{2:#,##0}/{3:#,##0.#####}", this.m_boxqty[0], this.m_boxqty[1], this.m_boxqty[2], this.m_total[4]);
                else
                    this.txtTotQty.Content = string.Format("{0:#,##0}/{1:#,##0}/{2:#,##0.#####}", this.m_boxqty[0], this.m_boxqty[2], this.m_total[4]);
            }
            else
                this.txtTotQty.Content = string.Format("{0:#,##0.#####}", this.m_total[4]);
            // The weight label is set under the same condition that adds the weight sum in
            // RefreshSumGridAll, shown with up to two decimals.
            if (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b" || GVar.Db.DbUser == "dbuser_c" || GVar.ConfigDB.AddonGoldentr)
                this.txtTotWt.Content = string.Format("{0:#,##0.##}", this.m_total[5]);
        }

        #endregion

        #region --------------------- CONNTECT USER ---------------------

        /// <summary>
        /// Only the employee finder follows the customer state.
        /// </summary>
        private void EnabledCustomerInfo(bool _isEnabled) {
            this.fbEmployee.IsEnabled = _isEnabled;
        }

        #endregion

        #region --------------------- EVENT ---------------------

        /// <summary>
        /// Focus always returns to the grid. The charge employee is saved at once only for a saved
        /// header that is not being reloaded, and nothing is saved when ChangedAssign returns
        /// false. For a new order, AssignMasterData picks the value up at insert.
        /// </summary>
        private void fbEmployee_AfterFind(object sender, bool succ) {
            this.dataGrid1.Focus();
            if (!succ || this.fbCustomer.Code == string.Empty) return;

            if (this.MasterIndex != -1 && !this.m_isRefreshMaster) {
                if (!this.m_dtRowMst.ChangedAssign("charge_code", this.fbEmployee.GetCodeToInt()))
                    return;
                this.UpdateMaster("charge_code");
            }
        }

        /// <summary>
        /// After the delivery employee is saved, Weblink mode also copies it to the linked sale
        /// documents and sets the tracking number. Other screens are notified only when the
        /// tracking number itself changed, because the early return comes before the messages.
        /// </summary>
        private void fbEmployee_Delivery_AfterFind(object sender, bool succ) {
            if (!succ || fbEmployee_Delivery.Code == string.Empty) return;

            if (this.MasterIndex != -1 && !this.m_isRefreshMaster) {
                if (!this.m_dtRowMst.ChangedAssign("charge_code_delivery", this.fbEmployee_Delivery.GetCodeToInt()))
                    return;

                if (UpdateMaster("charge_code_delivery")) {
                    if (GVar.ConfigDB.AddonWeblink) {
                        // For each detail row of this header, the sub table is looked up by midx
                        // and seq to find the linked sale document row.
                        var dtRows = GVar.Db.GetDataTable(string.Format("SELECT midx, seq FROM {0} WHERE midx = {1}", DET_TABLE_NAME, this.MasterIndex));
                        foreach (DataRow dr in dtRows.Rows) {
                            var drDestDet = GVar.Db.GetDataRow(string.Format("SELECT dest_midx, dest_seq FROM {0} WHERE midx = {1} ANd seq = {2}", SUB_TABLE_NAME, dr["midx"], dr["seq"]));
                            if (drDestDet != null
                                && !drDestDet["dest_midx"].ToString().Equals("")) //순번 중복에 의해 dest_seq는 체크하지 않음(완전한 상관 관계는 아님)
                            {
                                //매출전표의 담당자를 배송 담당자로 업데이트
                                GVar.Db.ExecuteNonQuery(string.Format("UPDATE {0} SET charge_code = {1} WHERE midx = {2} AND seq = {3}",
                                    DET_SALE_TABLE_NAME, this.fbEmployee_Delivery.GetCodeToInt(), drDestDet["dest_midx"], drDestDet["dest_seq"]));
                            }
                        }

                        // The tracking number becomes the delivery employee's empl_no.
                        this.txtTrackingNumber.Text = GVar.Db.ExecuteScalar(string.Format("SELECT empl_no FROM employees WHERE code = {0}", this.fbEmployee_Delivery.GetCodeToInt()));
                        if (!this.m_dtRowMst.ChangedAssign("tracking_number", this.txtTrackingNumber.Text)) return;
                        UpdateMaster("tracking_number");

                        // 송장번호 변경 시, 메세지 보내기
                        if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") {
                            SaleSaveUC.SendDataChangedMsg(m_bizMode, 2);
                            SaleManageUC.SendDataChangedMsg(m_bizMode, 1);
                        }
                        else {
                            SaleSaveUC2.SendDataChangedMsg(m_bizMode, 2); // 판매입력2 로 보내기
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the consignee boxes from the row found by fbCustomer2. For a saved header, it
        /// assigns the six consignee columns and saves them in one UpdateMaster call tagged
        /// "[FBCUST2]". A new order gets these values from AssignMasterData at insert.
        /// </summary>
        private void fbCustomer2_AfterFind(object sender, bool succ) {
            if (!succ)
                return;

            var targetRow = this.fbCustomer2.ResultDataRow;
            this.txtConsigneeTelno.Text = targetRow["telno"].ToString();
            this.txtConsigneeHpno.Text = targetRow["hpno"].ToString();
            this.txtConsigneeZipcode.Text = targetRow["zipcode"].ToString();
            this.txtConsigneeAddrM.Text = targetRow["addr_m"].ToString();
            this.txtConsigneeAddrD.Text = targetRow["addr_d"].ToString();

            if (this.MasterIndex != -1) {
                this.m_dtRowMst.ChangedAssign("consignee_name", this.fbCustomer2.Text);
                this.m_dtRowMst.ChangedAssign("consignee_telno", this.txtConsigneeTelno.Text);
                this.m_dtRowMst.ChangedAssign("consignee_hpno", this.txtConsigneeHpno.Text);
                this.m_dtRowMst.ChangedAssign("consignee_zipcode", this.txtConsigneeZipcode.Text);
                this.m_dtRowMst.ChangedAssign("consignee_addr_m", this.txtConsigneeAddrM.Text);
                this.m_dtRowMst.ChangedAssign("consignee_addr_d", this.txtConsigneeAddrD.Text);
                // If the save fails, the boxes are refilled from the Original version of the found
                // row, not from the header row.
                if (!UpdateMaster("[FBCUST2]")) {
                    this.txtConsigneeTelno.Text = targetRow["telno", DataRowVersion.Original].ToString();
                    this.txtConsigneeHpno.Text = targetRow["hpno", DataRowVersion.Original].ToString();
                    this.txtConsigneeZipcode.Text = targetRow["zipcode", DataRowVersion.Original].ToString();
                    this.txtConsigneeAddrM.Text = targetRow["addr_m", DataRowVersion.Original].ToString();
                    this.txtConsigneeAddrD.Text = targetRow["addr_d", DataRowVersion.Original].ToString();
                }
                else {
                    // After a successful save the IsModified flags are cleared, so these boxes no
                    // longer count as pending edits.
                    this.txtConsigneeTelno.IsModified = this.txtConsigneeHpno.IsModified =
                    this.txtConsigneeZipcode.IsModified = this.txtConsigneeAddrM.IsModified = this.txtConsigneeAddrD.IsModified = false;
                }
            }
        }

        /// <summary>
        /// Saves a consignee name typed by hand when focus leaves the finder. It is skipped while a
        /// search is running so that fbCustomer2_AfterFind handles that case; on a failed save the
        /// header's original name is put back.
        /// </summary>
        private void fbCustomer2_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            if (this.MasterIndex == -1 || this.m_isRefreshMaster)
                return;
            if (this.fbCustomer2.IsFinding)
                return;

            if (!this.m_dtRowMst.ChangedAssign("consignee_name", this.fbCustomer2.Text))
                return;
            if (!UpdateMaster("consignee_name")) {
                this.fbCustomer2.Text = this.m_dtRowMst["consignee_name", DataRowVersion.Original].ToString();
            }
        }

        #endregion

        #region --------------------- SUM GRID ---------------------

        /// <summary>
        /// Recomputes the totals from the in-memory detail table, with all sums zero when only the
        /// placeholder row exists. m_total is updated per changed entry, and if nothing changed the
        /// method returns without touching box counts or the display. E.g. m_total[3] = 1000 and a
        /// new sum of 1200 give a diff of 200, so the entry is updated and redrawn.
        /// </summary>
        private void AddSumGridSale() {
            double[] d = new double[6];
            if (this.m_dtTableDet.Rows.Count > 1) // 첫번째 행은 empty이기 때문에 rows.Count > 1 처리함.
            {
                d[0] = (double)m_dtTableDet.Compute("SUM(sup_amt)", string.Empty);
                d[1] = (double)m_dtTableDet.Compute("SUM(vat)", string.Empty);
                d[2] = (double)m_dtTableDet.Compute("SUM(dc)", string.Empty);
                d[3] = (double)m_dtTableDet.Compute("SUM(tot_amt)", string.Empty);
                d[4] = (double)m_dtTableDet.Compute("SUM(qty)", string.Empty);
                d[5] = (double)m_dtTableDet.Compute("SUM(sum_wt)", string.Empty);
            }

            var diff = new double[d.Length];
            var isChangedEach = false;
            for (int i = 0; i < d.Length; i++) {
                diff[i] = d[i] - this.m_total[i];
                if (diff[i] != 0) {
                    isChangedEach = true;
                    this.m_total[i] = d[i];
                }
            }
            if (!isChangedEach)
                return;

            if (GVar.IsBoxUse || GVar.IsBowlUse) {
                var dn = new double[this.m_boxqty.Length];
                if (this.m_dtTableDet.Rows.Count > 1) // 첫번째 행은 empty이기 때문에 rows.Count > 1 처리함.
                {
                    dn[0] = (double)m_dtTableDet.Compute("SUM(box_qty)", string.Empty);
                    dn[1] = (double)m_dtTableDet.Compute("SUM(bowl_qty)", string.Empty);
                    dn[2] = (double)m_dtTableDet.Compute("SUM(pce_qty)", string.Empty);
                }

                // Copies each box, bowl and piece sum that differs from the stored value, which
                // leaves m_boxqty equal to dn.
                for (int i = 0; i < this.m_boxqty.Length; i++) {
                    if ((dn[i] - this.m_boxqty[i]) != 0)
                        this.m_boxqty[i] = dn[i];
                }
            }

            this.DisplayTotal();
        }

        /// <summary>
        /// For a new order it only zeroes m_total and returns, leaving m_boxqty and the display
        /// alone. For a saved header, one aggregate row over that header's details (matched by
        /// customer and midx) fills m_total. Errors go to GMod.ExceptionCommon.
        /// </summary>
        private void RefreshSumGridAll(int _customerCode) {
            if (_customerCode <= 0)
                return;

            try {
                if (MasterIndex == -1) {
                    Array.Clear(this.m_total, 0, this.m_total.Length);
                    return;
                }


                var query = new StringBuilder();
                string[] metaValue;
                DataRow dr;
                string colName;
                // The order of these names matches the m_total indexes 0 to 5 that DisplayTotal
                // reads.
                metaValue = new string[] { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty", "sum_tot_wt" };

                query.Clear();
                query.Append("SELECT SUM(d.qty) AS sum_qty, SUM(d.sup_amt) AS sum_sup, SUM(d.vat) AS sum_vat, SUM(d.dc) AS sum_dc, SUM(d.tot_amt) AS sum_tot");
                if (GVar.IsBoxUse || GVar.IsBowlUse)
                    query.Append(", SUM(d.box_qty) AS sum_box, SUM(d.bowl_qty) AS sum_bowl, SUM(d.pce_qty) AS sum_pce");
                // Weight is prod_wt times qty from product_m; the join below is added under the
                // same condition, so alias p exists whenever this column refers to it. Otherwise
                // the column is null and becomes 0.
                if (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b" || GVar.Db.DbUser == "dbuser_c" || GVar.ConfigDB.AddonGoldentr)
                    query.Append(", SUM(p.prod_wt * d.qty) AS sum_tot_wt");
                else
                    query.Append(", null AS sum_tot_wt");
                query.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
                query.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", DET_TABLE_NAME);
                if (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b" || GVar.Db.DbUser == "dbuser_c" || GVar.ConfigDB.AddonGoldentr)
                    query.Append(" INNER JOIN product_m AS p ON d.pcode = p.code ");
                query.AppendFormat(" WHERE m.ccode = {0}", _customerCode);
                query.AppendFormat(" AND m.midx = {0}", this.MasterIndex);
                dr = GVar.Db.GetDataRow(query.ToString());

                for (int i = 0; i < metaValue.Length; i++) {
                    colName = metaValue[i];
                    // SUM over no matching detail rows yields DBNull, which is stored as 0.
                    if (dr[colName] == DBNull.Value)
                        this.m_total[i] = 0;
                    else
                        this.m_total[i] = (double)dr[colName];
                }

                string[] box_bowl_metaValue;
                box_bowl_metaValue = new string[] { "sum_box", "sum_bowl", "sum_pce" };
                if (GVar.IsBoxUse || GVar.IsBowlUse) {
                    for (int i = 0; i < box_bowl_metaValue.Length; i++) {
                        colName = box_bowl_metaValue[i];
                        // Box sums are added onto m_boxqty rather than assigned. Through
                        // RefreshCustomerInfo the array was just zeroed by ClearCustomerInfo, so a
                        // box sum of 4 gives 0 + 4 = 4.
                        if (dr[colName] != DBNull.Value)
                            this.m_boxqty[i] += (double)dr[colName];
                    }
                }

                this.DisplayTotal();
            }
            catch (Exception ex) { GMod.ExceptionCommon(ex); }
        }

        #endregion

        #region --------------------- MASTER ---------------------

        /// <summary>
        /// Returns false, with a message, for read-only access or closed data. Otherwise it copies
        /// the controls into the header, validates for ADDNEW (showing the validator's own message
        /// or a generic one), and inserts. Only after a successful insert are MasterIndex, the
        /// header reload and the placeholder row's midx set.
        /// </summary>
        private bool InsertMaster() {
            if (this.m_isReadOnlyAuth) {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }
            if (this.m_isClosedData) {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            if (!this.AssignMasterData())
                return false;
            if (!this.m_dbMst.IsValidInput(SaveMode.ADDNEW, this.m_dtRowMst)) {
                if (this.m_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(this.m_dbMst.LastInvalidErrMessage);
                else
                    MessageBox.Show(Properties.Resources.Str03985);
                return false;
            }
            if (!this.m_dbMst.InsertRow(this.m_dtRowMst, true))
                return false;
            // The attachment name is backed up and its change flag zeroed, then AcceptChanges
            // keeps these two writes from counting as pending changes.
            if (this.m_bAllalorOptionYn) {
                this.m_dtRowMst["attachment_moto_back"] = this.m_dtRowMst["attachment_moto"];
                this.m_dtRowMst["attachment_moto_change"] = 0;
                this.m_dtRowMst.AcceptChanges();
            }
            // midx is read from the header row after InsertRow, which becomes the new MasterIndex.
            this.MasterIndex = (int)this.m_dtRowMst["midx"];
            this.RefreshMaster(true);
            // Row 0 is the placeholder row of the new order; giving it midx links it to the saved
            // header.
            this.m_dtTableDet.Rows[0]["midx"] = this.MasterIndex;

            // 세로운 매출전표를 새로 입력하는 창에서는, 일단 데이타가 없는 상태이므로 반품 수정 불가. midx 저장 후에 반품 수정 가능하도록 설정
            if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE) {
                dck_Return.IsEnabled = false; // midx 저장 후에 반품 수정 가능하도록 설정
            }

            return true;
        }

        

        /// <summary>
        /// Copies header controls into m_dtRowMst through ChangedAssign, with addon columns only
        /// under their flags. It clears the IsModified flags of copied text boxes so they are not
        /// saved again as edits. It has a single return of true, so the check in InsertMaster never
        /// stops there.
        /// </summary>
        private bool AssignMasterData() {
            this.m_dtRowMst.ChangedAssign("orddate", this.dtpOrdDate.DateTime);
            this.m_dtRowMst.ChangedAssign("deliverydate", this.dtpDlivDate.DateTime);
            this.m_dtRowMst.ChangedAssign("ccode", this.fbCustomer.GetCodeToInt());
            this.m_dtRowMst.ChangedAssign("gcode", this.fbProject.GetCodeToInt());
            this.m_dtRowMst.ChangedAssign("charge_code", this.fbEmployee.GetCodeToInt());
            // Stores the checked radio index minus one, e.g. index 2 is stored as 1.
            this.m_dtRowMst.ChangedAssign("ordstate", ControlsUtil.GetRadioButtonCheckedIndex(this.m_rdoOrdStates) - 1);
            this.m_dtRowMst.ChangedAssign("remarks", this.txtRemarks.Text);
            if (GVar.ConfigDB.AddonBelnenor && this.m_iBelnenorType == 1) {
                this.m_dtRowMst.ChangedAssign("belnenor_memo", this.txtBelnenor_Memo.Text); // 관리번호
                this.m_dtRowMst.ChangedAssign("belnenor_docno", this.txtBelnenor_DocNo.Text); // 도면번호
                this.m_dtRowMst.ChangedAssign("belnenor_custnm", this.txtBelnenor_CustNm.Text); // 고객명
                this.m_dtRowMst.ChangedAssign("belnenor_addr", this.txtBelnenor_Addr.Text); // 설치주소
                this.m_dtRowMst.ChangedAssign("belnenor_doortype", this.cmbDoorType.SelectedIndex); // 문종류
            }
            if (GVar.ConfigDB.AddonWeblink) {
                this.m_dtRowMst.ChangedAssign("charge_code_delivery", this.fbEmployee_Delivery.GetCodeToInt());
                if (this.m_bizMode == BizMode.SALE)
                    this.m_dtRowMst.ChangedAssign("vehicle_code", this.fbVehicle.GetCodeToInt());
            }

            if (GVar.ConfigDB.AddonToolSmart) {
                if (m_bizMode == BizMode.SALE) // 구매(임대차)는 제외하기로 요청 받음
                {
                    m_dtRowMst.ChangedAssign("tools_returned", this.chkReturnd.IsChecked);
                    m_dtRowMst.ChangedAssign("tools_return_user", this.lblReturnUser.Tag);
                }
            }

            if (GVar.ConfigDB.AddonAllalor) {
                this.m_dtRowMst.ChangedAssign("invoiceno_moto", this.txtInvoiceno_moto.Text); // 인보이스 발행번호
                this.m_dtRowMst.ChangedAssign("attachment_moto", this.txtAttachment_moto.Text); // 첨부파일 파일명
                // The attachment box's modified flag is cleared as soon as its text is copied.
                this.txtAttachment_moto.IsModified = false;
                this.m_dtRowMst.ChangedAssign("addfield1_moto", this.txtAddfield1_moto.Content.ToString());
                this.m_dtRowMst.ChangedAssign("addfield2_moto", this.txtAddfield2_moto.Content.ToString());
                this.m_dtRowMst.ChangedAssign("purchasetype_allalor", this.cmbPurchasetype_allalor.SelectedIndex);
                this.m_dtRowMst.ChangedAssign("returnyn_allalor", this.cmbReturnyn_allalor.SelectedIndex);
            }
            if (GVar.ConfigDB.AddonBelnenor)
                this.m_dtRowMst.ChangedAssign("belnenor_type", this.m_iBelnenorType); // 리포트 타입
            this.m_dtRowMst.ChangedAssign("consignee_name", this.fbCustomer2.Text);
            this.m_dtRowMst.ChangedAssign("tracking_number", this.txtTrackingNumber.Text);
            this.m_dtRowMst.ChangedAssign("consignee_telno", this.txtConsigneeTelno.Text);
            this.m_dtRowMst.ChangedAssign("consignee_hpno", this.txtConsigneeHpno.Text);
            this.m_dtRowMst.ChangedAssign("consignee_zipcode", this.txtConsigneeZipcode.Text);
            this.m_dtRowMst.ChangedAssign("consignee_addr_m", this.txtConsigneeAddrM.Text);
            this.m_dtRowMst.ChangedAssign("consignee_addr_d", this.txtConsigneeAddrD.Text);
            this.m_dtRowMst.ChangedAssign("transport_msg", this.txtTransportMsg.Text);

            if (GVar.ConfigDB.AddonCp2201Yn) { // 배송 & 출고관리
                // The deal time comes from GetDealTime.
                this.m_dtRowMst.ChangedAssign("dealtime", this.GetDealTime());
                this.m_dtRowMst.ChangedAssign("cp_del_status", this.cmbCp_del_status.SelectedIndex);
                this.m_dtRowMst.ChangedAssign("cp_combobigo", this.cmbCp_combobigo.SelectedIndex);
            }

            // These flags are cleared whatever the addon settings, since the consignee, tracking,
            // remarks and transport fields above are always copied.
            this.txtRemarks.IsModified = this.txtTrackingNumber.IsModified =
                this.txtConsigneeTelno.IsModified = this.txtConsigneeHpno.IsModified =
                this.txtConsigneeZipcode.IsModified = this.txtConsigneeAddrM.IsModified = this.txtConsigneeAddrD.IsModified = this.txtTransportMsg.IsModified = false;

            // 추가필드
            if (GVar.ConfigDB.AddonAskjay && this.m_bizMode == BizMode.SALE) {
                // The Askjay columns are copied only on the sale side, and their boxes' modified
                // flags are cleared right after.
                this.m_dtRowMst.ChangedAssign("ask_delivery_type", this.cmbAck_del_type.SelectedIndex);
                this.m_dtRowMst.ChangedAssign("ask_shipping_type", this.cmbAck_ship_type.SelectedIndex);
                this.m_dtRowMst.ChangedAssign("ask_packing", this.txtAsk_packing.Text);
                this.m_dtRowMst.ChangedAssign("ask_memo", this.txtAsk_memo.Text);
                this.m_dtRowMst.ChangedAssign("ask_price", this.txtAsk_price.Value);
                this.m_dtRowMst.ChangedAssign("ask_ship_charge", this.txtAsk_ship_charge.Value);
                this.m_dtRowMst.ChangedAssign("ask_special_charge", this.txtAsk_special_charge.Value);
                this.m_dtRowMst.ChangedAssign("ask_etc_charge", this.txtAsk_etc_charge.Value);
                this.txtAsk_packing.IsModified = this.txtAsk_memo.IsModified =
                this.txtAsk_price.IsModified = this.txtAsk_ship_charge.IsModified = this.txtAsk_special_charge.IsModified = this.txtAsk_etc_charge.IsModified = false;
            }

            // Belnenor text boxes are cleared even when the belnenor columns above were not copied
            // because m_iBelnenorType is not 1.
            if (GVar.ConfigDB.AddonBelnenor) {
                this.txtBelnenor_Memo.IsModified = this.txtBelnenor_DocNo.IsModified =
                this.txtBelnenor_CustNm.IsModified = this.txtBelnenor_Addr.IsModified = false;
            }

            return true;
        }
        #endregion
    }
}
