/*
 * Loads the chosen customer from the customers table into the slip form's header fields, balance
 * label and product-finder parameters. It also handles edits made from the header that write
 * straight back to the customer: VAT type, price tier and main employee. RefreshCustomerInfo
 * always calls ClearCustomerInfo first, so the customer lock is released before a new load and
 * acquired again only after a load succeeds. The loaded row is kept in m_dtRowCust and its net
 * balance in m_cur_bal, and RefreshBalance reuses both. The last part moves slip lines between
 * masters when their gcode changes, keeping line and master rows in step with the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;using J3Main.Properties;

namespace J3Main {
    public partial class SaleSaveUC2 : MdiChildCommon {
        /// <summary>
        /// A code of zero or less clears the form and shows only the balance, which RefreshBalance
        /// may sum across the whole office. The form is cleared before querying, so a failed or
        /// empty lookup leaves blank, disabled fields.
        /// </summary>
        private void RefreshCustomerInfo(int _customerCode, bool _isClearDetail = false, bool _isShowWin = false) {
            ClearCustomerInfo(_isClearDetail);
            if (_customerCode <= 0) { RefreshBalance(); return; }
            StringBuilder sb = new StringBuilder();
            // Columns that depend on mode are given fixed aliases (price_no, dcrate, cur_baln).
            // That lets the code below read the same names for purchases and sales.
            sb.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, c.limit_amt_off_yn, LEFT(c.memo, 1) AS `memo`");

            if (m_bizMode == BizMode.BUY) sb.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln"); else sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
            // cur_bal is the net of the two ledgers. For example, in SALE mode a receivable of 500
            // and an arrear of 200 give 300. Any other mode gives arrear minus receivable.
            if (m_bizMode == BizMode.SALE) sb.Append(", c.cur_recvbl - c.cur_arrear AS cur_bal "); else sb.Append(", c.cur_arrear - c.cur_recvbl AS cur_bal ");
            sb.Append(", c.biztype ");

            // Optional columns are added only when their addon flag is on. Any later read of such
            // a column must check the same flag, or the column will not exist in the row.
            if (GVar.ConfigDB.AddonCp2201Yn) sb.Append(", c.memo as memo_real");
            sb.Append(", c.addr_m, c.addr_d, c.biz_status, c.biz_item, c.comp_name");
            sb.Append(", e1.name AS charge_name");
            if (GVar.ConfigDB.AddonRenlevik) sb.Append(", c.bcnccode, c.bcnccobdetailname, c.bcnccobflagcodenm, c.suplytypecode");
            sb.Append(", c.ocode, c.custshare");
            if (GVar.ConfigDB.AddonAnimalTrace) sb.Append(", c.animal_type");
            // When m_bNongga2020 is set, only user_define1 is added and the AddonJugaram2014
            // columns are skipped.
            if (m_bNongga2020) sb.Append(", c.user_define1");
            else if (GVar.ConfigDB.AddonJugaram2014) sb.Append(", c.settlement_day, c.user_define1, c.user_define2");
            if (GVar.ConfigDB.AddonHanForYu) sb.Append(", c.han_deposit_amt");
            if (GVar.ConfigDB.AddonSionsa8904) sb.Append(", cc1.name AS cust_cate_name");
         if (GVar.ConfigDB.AddonModuSign) {
            sb.Append(", IFNULL(c.ms_doc_id, '') AS ms_doc_id");
            sb.Append(", IFNULL(c.ms_doc_status, '') AS ms_doc_status");
         }
         if (GVar.ConfigDB.AddonBrinelix1937Yn) sb.Append(", c.brinelix_temp_allow");
            sb.Append(" from customers c");
            // These are inner joins, so a customer whose charge_code matches no employee (or whose
            // category is missing under AddonSionsa8904) returns no row. The method then returns
            // with the form cleared.
            sb.Append(" inner join employees e1 on c.charge_code = e1.code");
            if (GVar.ConfigDB.AddonSionsa8904) sb.Append(" inner join customer_category cc1 on c.cust_cate_code = cc1.code");
            sb.AppendFormat(" where c.code = {0}", _customerCode);

            DataTable tableInfo = GVar.Db.GetDataTable(sb.ToString(), true, false);
            // Returning here skips CustLockAcqurie at the end, so no lock is held for a customer
            // that failed to load.
            if (tableInfo == null || tableInfo.Rows.Count == 0) return;
            m_dtRowCust = tableInfo.Rows[0];
            // The office combo follows the customer's office. m_DoNewSlipNo is true only while the
            // selection is assigned, and SetOfficeSel then runs with it false again.
            if (GVar.ConfigDB.AddonMarsaYn) {
                m_DoNewSlipNo = true;
                cmbOffice.SelectedValue = (int)m_dtRowCust["ocode"];
                m_DoNewSlipNo = false;
                SetOfficeSel();
            }
            else if (m_bUniqueYn) {
                m_iOcode = (int)m_dtRowCust["ocode"];
            }

            txtCeoName.Text = m_dtRowCust["ceo_name"].ToString();
            txtTelNo1.Text = m_dtRowCust["telno"].ToString();
            txtHpNo.Text = m_dtRowCust["hpno"].ToString();
            txtFaxNo.Text = m_dtRowCust["faxno"].ToString();
            // The combo index is the stored vattype number itself; cmbVattype_SelectionChanged
            // writes SelectedIndex back to the same column.
            cmbVattype.SelectedIndex = Convert.ToInt32(m_dtRowCust["vattype"]);
            fbEmployee.SetTextCode(m_dtRowCust["charge_code"], m_dtRowCust["charge_name"]);
            // cmbMultiPrice uses the same rule: its index is the price tier that
            // cmbMultiPrice_SelectionChanged writes back.
            cmbMultiPrice.SelectedIndex = (int)m_dtRowCust["price_no"];
            txtDcRate.Text = m_dtRowCust["dcrate"].ToString();
            txtBusinessNo.Visibility = Visibility.Visible;
            txtBusinessNo.Content = string.Format(Properties.Resources.Str09282, m_dtRowCust["comp_sn"].ToString());
            txtCustAddr.Visibility = Visibility.Visible;
            txtCustAddr.Content = string.Format(Properties.Resources.Str10186, m_dtRowCust["addr_m"].ToString() + " " + m_dtRowCust["addr_d"].ToString());

            if (m_bNongga2020)
            {
                txtCustUser1.Content = m_dtRowCust["user_define1"].ToString();
            }
            if (GVar.ConfigDB.AddonSionsa8904) {
                txtCustCategory1.Visibility = Visibility.Visible;
                txtCustCategory1.Content = string.Format("분류1 : {0}", m_dtRowCust["cust_cate_name"]);
            }

            if (GVar.ConfigDB.AddonJugaram2014)
            {
                txtSettlementDay.Text = m_dtRowCust["settlement_day"].ToString();
                txtUserDefine1.Text = m_dtRowCust["user_define1"].ToString();
                txtUserDefine2.Text = m_dtRowCust["user_define2"].ToString();
            }

            EnabledCustomerInfo(true);

            // A biztype of "2" together with the form setting switches the caption to the combined
            // form. The balance below then shows two figures.
            if (m_dtRowCust["biztype"].ToString() == "2" && m_cfgForm.GetValue("현상계잔액보기", "False") == "True")
            {
                if (m_bizMode == BizMode.BUY)
                {
                    lblBalanceCaption.Content = Properties.Resources.Str04208 + "(" + Properties.Resources.Str01714 + ")";
                }
                else
                {
                    lblBalanceCaption.Content = Properties.Resources.Str01049 + "(" + Properties.Resources.Str01714 + "):";
                }
            }
            else
            {
                if (m_bizMode == BizMode.BUY)
                {
                    lblBalanceCaption.Content = Properties.Resources.Str04208;
                }
                else
                {
                    lblBalanceCaption.Content = Properties.Resources.Str00098;
                }
            }

            // Index 1 of cmbHideSumType hides the totals, so the balance is neither computed nor
            // shown.
            if (cmbHideSumType.SelectedIndex != 1) {
                // With OptRealBalanceYn the balance is read from RepairListTable.LastValue;
                // otherwise the stored column is used. Either way it is rounded to OptAmtDecNum
                // places, so 1234.5678 with 2 places becomes 1234.57.
                double dCpBala = GVar.ConfigDB.OptRealBalanceYn ? RepairListTable.LastValue(_customerCode, m_bizMode, -1) : (double)m_dtRowCust["cur_baln"];
                dCpBala = Math.Round(dCpBala, GVar.ConfigDB.OptAmtDecNum);
                // Kept in a field so RefreshBalance can show the second figure without querying
                // again.
                m_cur_bal = (double)m_dtRowCust["cur_bal"];
                if (m_dtRowCust["biztype"].ToString() == "2" && m_cfgForm.GetValue("현상계잔액보기", "False") == "True")
                {
                    // For example, a balance of 1500 and a net of 300 display as "1,500(300)".
                    txtBalance.Content = string.Format("{0:#,##0.#####}({1:#,##0.#####})", dCpBala, m_cur_bal);
                }
                else
                {
                    txtBalance.Content = string.Format("{0:#,##0.#####}", dCpBala);
                }
            }

            // The query loads only the first character of memo, which is enough to tell whether a
            // memo exists.
            SetIndicateCustMemo(m_dtRowCust["memo"].ToString() != string.Empty);
            RefreshCustomerMemoWindow(_isShowWin, _customerCode, m_dtRowCust["comp_alias"].ToString());
            // The copy-to-office button turns on only when there is more than one office and
            // GetLinkOCode finds a linked office. ClearCustomerInfo turns it off again.
            if (OfficesTable.GetCountAll(GVar.Db, false) > 1) {
                int fromOcode, toOcode;
                string toOname;
                if (GVar.ConfigDB.AddonMarsaYn) {
                    if (SaleOfficeCopy2Dialog.GetLinkOCode(GVar.Db, m_bizMode, (int)cmbOffice.SelectedValue, _customerCode, out fromOcode, out toOcode, out toOname)) btnCopyToOffie.IsEnabled = true;
                } else {
                    if (SaleOfficeCopy2Dialog.GetLinkOCode(GVar.Db, m_bizMode, GVar.LoginUser.OfficeCode, _customerCode, out fromOcode, out toOcode, out toOname)) btnCopyToOffie.IsEnabled = true;
                }
            }
            fbProduct.IsEnabled = true;
            fbProduct.ClearTextAndCode();
            // PC settings pick one of three product finders. The cast of fbProduct.Parms has to
            // match the finder type fbProduct is set up with. Each variant receives the customer
            // code and the office code, taken from the combo under AddonMarsaYn or otherwise from
            // the customer's row.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {//코파스는 약식으로 인풋값이 다르다.
                ProductDalvazoFindWindow.Params po = (ProductDalvazoFindWindow.Params) fbProduct.Parms;   //코파스상품창용   
                po.Ccode = fbCustomer.GetCodeToInt(0);
                if (GVar.ConfigDB.AddonMarsaYn) po.Ocode = (int)cmbOffice.SelectedValue;
                else if (m_dtRowCust == null) po.Ocode = GVar.LoginUser.OfficeCode;
                else po.Ocode = (int)m_dtRowCust["ocode"];
            } else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                ProductFindWindow.Params po = (ProductFindWindow.Params)fbProduct.Parms;
                po.Ccode = fbCustomer.GetCodeToInt(0);
                if (GVar.ConfigDB.AddonMarsaYn) po.Ocode = (int)cmbOffice.SelectedValue;
                else if (m_dtRowCust == null) po.Ocode = GVar.LoginUser.OfficeCode;
                else po.Ocode = (int)m_dtRowCust["ocode"];
            } else {
                ProductInformalFindWindow.Params po = (ProductInformalFindWindow.Params) fbProduct.Parms;
                po.Ccode = fbCustomer.GetCodeToInt(0);
                if (GVar.ConfigDB.AddonMarsaYn) po.Ocode = (int)cmbOffice.SelectedValue;
                else if (m_dtRowCust == null) po.Ocode = GVar.LoginUser.OfficeCode;
                else po.Ocode = (int)m_dtRowCust["ocode"];
            }
            // The info panel is optional and is updated only when it exists.
            if (ucSaleCustomerInfoPanel != null) ucSaleCustomerInfoPanel.ChangeCustomer(_customerCode.ToString(), m_dtRowCust["comp_alias"].ToString());
            if (GVar.ConfigDB.AddonCp2201Yn) txtMemo_Cp2201.Text = m_dtRowCust["memo_real"].ToString();

            // On sales under AddonRenlevik, lines whose supply type is still "-1" take the
            // customer's supply type. AcceptChanges keeps these fills from counting as pending
            // edits.
            if (GVar.ConfigDB.AddonRenlevik && m_bizMode == BizMode.SALE && m_dtTableDet != null) {
                for (int i = 0; i < m_dtTableDet.Rows.Count; i++) {
                    if (m_dtTableDet.Rows[i]["suplyTypeCode"].ToString() == "-1") {
                        m_dtTableDet.Rows[i]["suplyTypeCode"] = m_dtRowCust["suplyTypeCode"];
                    }
                }
                m_dtTableDet.AcceptChanges();
            }
            CustLockAcqurie();
        }

        /// <summary>
        /// Refreshes only the balance label. With no customer chosen it shows the total for the
        /// current office, unless the form setting (default "True") skips that total.
        /// </summary>
        public void RefreshBalance() {
            if (cmbHideSumType.SelectedIndex == 1) return;
            if (fbCustomer.Code == string.Empty && m_cfgForm.GetValue("전체거래처집계생략", "True") == "True") return;
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT");
            if (m_bizMode == BizMode.BUY) sb.Append(" SUM(c.cur_arrear) AS cur_baln"); else sb.Append(" SUM(c.cur_recvbl) AS cur_baln");
            sb.Append(" FROM customers c");
            // The filter is picked in this order: the chosen customer; otherwise the office in the
            // combo under AddonMarsaYn; otherwise m_iOcode when m_bUniqueYn is set; otherwise the
            // login user's office.
            if (fbCustomer.Code != string.Empty) sb.AppendFormat(" WHERE c.code = {0}", fbCustomer.GetCodeToInt()); else if (GVar.ConfigDB.AddonMarsaYn) sb.AppendFormat(" WHERE c.ocode = {0}", (int)cmbOffice.SelectedValue); else if (m_bUniqueYn) sb.AppendFormat(" WHERE c.ocode = {0}", m_iOcode); else sb.AppendFormat(" WHERE c.ocode = {0}", GVar.LoginUser.OfficeCode);

            object balance = GVar.Db.ExecuteScalarObject(sb.ToString());
            // A SUM over no rows gives DBNull, and in that case the label keeps its current text.
            if (balance == null || balance == DBNull.Value) return;
            double dCpBala = 0;
            if (fbCustomer.Code != string.Empty) {
                // For one customer the real balance can replace the summed value. The rounded
                // result is written back into m_dtRowCust so the cached row matches the label.
                dCpBala = GVar.ConfigDB.OptRealBalanceYn ? RepairListTable.LastValue(fbCustomer.GetCodeToInt(0), m_bizMode, -1) : (double)balance;
                dCpBala = Math.Round(dCpBala, GVar.ConfigDB.OptAmtDecNum);
                if (m_dtRowCust != null && m_dtRowCust["biztype"].ToString() == "2" && m_cfgForm.GetValue("현상계잔액보기", "False") == "True") {
                    txtBalance.Content = string.Format("{0:#,##0.#####}({1:#,##0.#####})", dCpBala, m_cur_bal);
                } else {
                    txtBalance.Content = string.Format("{0:#,##0.#####}", dCpBala);
                }
                if (m_dtRowCust != null) m_dtRowCust["cur_baln"] = dCpBala;
            } else {
                // The office total is always the plain sum from customers and never uses the
                // real-balance source.
                dCpBala = Math.Round((double)balance, GVar.ConfigDB.OptAmtDecNum);
                txtBalance.Content = string.Format("{0:#,##0.#####}", dCpBala);
            }
        }

        /// <summary>
        /// Shows the customer's balance as of the day before the deal date, so entries on the deal
        /// date itself are left out.
        /// </summary>
        private void DisplayPreBalance(DateTime _dealdate) {
            DateTime preDealdate = _dealdate.AddDays(-1);//이전 장부가격을 얻기 위해 하루전 값으로 계산한다.
            double balance = CustomersTable.GetCurnBalance(GVar.Db, fbCustomer.GetCodeToInt(), m_bizMode, preDealdate, false);
            balance = Math.Round(balance, GVar.ConfigDB.OptAmtDecNum);
            txtPreBala.Content = string.Format("{0:#,##0.#####}", balance);
        }

        /// <summary>
        /// Releases the customer lock and drops m_dtRowCust before blanking the fields. m_cur_bal
        /// is not reset here. Slip lines are removed only when _isClearDetail is true.
        /// </summary>
        private void ClearCustomerInfo(bool _isClearDetail) {
            CustReleaseLock();
            EnabledCustomerInfo(false);
            m_dtRowCust = null;
            txtCeoName.Text = string.Empty;
            txtTelNo1.Text = string.Empty;
            txtHpNo.Text = string.Empty;
            txtFaxNo.Text = string.Empty;
            SetIndicateCustMemo(false);
            cmbVattype.SelectedIndex = -1;
            fbEmployee.Text = string.Empty;
            cmbMultiPrice.SelectedIndex = -1;
            txtDcRate.Text = "0";
            txtBalance.Content = string.Empty;
            txtPreBala.Content = string.Empty;
            if (GVar.ConfigDB.AddonCp2201Yn) txtMemo_Cp2201.Text = string.Empty;
            if (GVar.ConfigDB.AddonJugaram2014) {
                txtSettlementDay.Text = string.Empty;
                txtUserDefine1.Text = string.Empty;
                txtUserDefine2.Text = string.Empty;
            }
            ClearSumGridAll();
            ClearTotProfit();
            if (_isClearDetail && m_dtTableDet != null) m_dtTableDet.Clear();
            btnCopyToOffie.IsEnabled = false;
            txtBusinessNo.Visibility = Visibility.Hidden;
            txtCustAddr.Visibility = Visibility.Hidden;
            txtRemarks.Text = string.Empty;

            if (m_bNongga2020)
            {
                txtCustUser1.Content = "";
            }
            if (GVar.ConfigDB.AddonSionsa8904) {
                txtCustCategory1.Visibility = Visibility.Hidden;
            }
        }

        private void DisplayPayment() {
        }

        /// <summary>
        /// The VAT combo stays disabled, whatever _isEnabled says, when the user lacks input
        /// authority on CustomersManageUC or the database setting fixes the VAT type to "1". The
        /// employee and price-tier controls simply follow _isEnabled.
        /// </summary>
        private void EnabledCustomerInfo(bool _isEnabled) {
            if (!GVar.Auth.GetValue("CustomersManageUC", AuthorityType.INPUT, false, true)) { cmbVattype.IsEnabled = false; } else if (GVar.ConfigDB.GetValue("부가세구분고정", "0").ToString() == "1") { cmbVattype.IsEnabled = false; } else cmbVattype.IsEnabled = _isEnabled;
            fbEmployee.IsEnabled = _isEnabled;
            cmbMultiPrice.IsEnabled = _isEnabled;
        }

        /// <summary>
        /// Selections that add or remove nothing (initial binding or clearing) are ignored, as are
        /// changes made with no customer chosen. This keeps only user changes writing to the
        /// database.
        /// </summary>
        private void cmbMultiPrice_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) return;
            if (fbCustomer.Code == string.Empty) return;

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04337, ((KeyValuePair<int, string>)e.AddedItems[0]).Value), Properties.Resources.Str04334, false) == MessageBoxResult.No) {
                // The handler is detached while the old item is restored, so the revert does not
                // raise the confirmation again.
                cmbMultiPrice.SelectionChanged -= cmbMultiPrice_SelectionChanged;
                cmbMultiPrice.SelectedItem = e.RemovedItems[0];
                cmbMultiPrice.SelectionChanged += cmbMultiPrice_SelectionChanged;
                return;
            }
            string columnName;
            if (m_bizMode == BizMode.BUY) columnName = "buy_price_no"; else columnName = "sale_price_no";
            // The new index is stored in buy_price_no or sale_price_no, depending on mode, and the
            // old and new items are logged.
            GVar.Db.ExecuteNonQuery("UPDATE customers SET {0} = {1} WHERE code = {2}", columnName, cmbMultiPrice.SelectedIndex, fbCustomer.GetCodeToInt(0));
            if (m_bizMode == BizMode.BUY) CustomersTable.WriteUpdatedLogRow("매입다중단가", e.RemovedItems[0].ToString(), cmbMultiPrice.SelectedItem.ToString(), fbCustomer.Code, "전표등록_콤보박스수정");
            else CustomersTable.WriteUpdatedLogRow("매출다중단가", e.RemovedItems[0].ToString(), cmbMultiPrice.SelectedItem.ToString(), fbCustomer.Code, "전표등록_콤보박스수정");
        }

        private void cmbVattype_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cmb = sender as ComboBox;
            // The flag records whether this change was made with the drop-down closed (for example
            // by keyboard). cmbVattype_DropDownClosed reads it to avoid a second recalculation.
            m_bHandleCmbVattype = !cmb.IsDropDownOpen;
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) return;
            if (fbCustomer.Code == string.Empty) return;

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04332, ((ComboBoxItem)e.AddedItems[0]).Content.ToString()), Properties.Resources.Str04067, false) == MessageBoxResult.No) {
                cmbVattype.SelectionChanged -= cmbVattype_SelectionChanged;
                cmbVattype.SelectedItem = e.RemovedItems[0];
                cmbVattype.SelectionChanged += cmbVattype_SelectionChanged;
                return;
            }
            // The update is saved before the log entry. If the log fails (for example, an item
            // text without a ':' to split on), only a notice is shown and the new VAT type stays.
            GVar.Db.ExecuteNonQuery("UPDATE customers SET vattype = {0} WHERE code = {1}", cmbVattype.SelectedIndex, fbCustomer.GetCodeToInt(0));
            try { CustomersTable.WriteUpdatedLogRow("부가세구분", e.RemovedItems[0].ToString().Split(':')[1].Trim(), cmbVattype.SelectedItem.ToString().Split(':')[1].Trim(), fbCustomer.Code, "전표등록_콤보박스수정"); } catch (Exception) { MsgBox.ShowInformation("거래처 수정로그 작성에 실패하였습니다.", ""); }
            // Selected lines are recalculated right away, without the second question that the
            // drop-down path asks.
            reCalcVat(false);
        }

        /// <summary>
        /// After a change picked from the open list, the flag is false: it is reset and nothing
        /// more happens, since the selection handler already recalculated. Closing the list without
        /// a change leaves the flag true, which offers to re-apply the current VAT type to the
        /// selected lines.
        /// </summary>
        private void cmbVattype_DropDownClosed(object sender, EventArgs e) {
            if (!m_bHandleCmbVattype) {
                m_bHandleCmbVattype = true;
                return;
            }
            if (fbCustomer.Code == string.Empty) return;
            reCalcVat(true);
        }

        /// <summary>
        /// Re-applies the customer's VAT type to the selected slip lines. At least two rows are
        /// needed because the last row is the blank input row, which is unselected along with other
        /// empty rows before anything is done.
        /// </summary>
        private void reCalcVat(bool _isAsk) {
            if (m_dtTableDet == null) return;
            if (m_dtTableDet.Rows.Count <= 1) return;

            int mLast_row_hd = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);//빈칸 선택 막기
            dataGrid1.UnselectItem(mLast_row_hd);
            m_dbDet.UnSelectEmptyRows(m_dtTableDet, dataGrid1);

            if (dataGrid1.SelectedItems.Count == 0) return;

            if (_isAsk && MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04335, ((ComboBoxItem)cmbVattype.SelectedItem).Content.ToString()), Properties.Resources.Str04333, false) == MessageBoxResult.No) return;

            if (!CheckEditableSelectedRows()) return;

            foreach (DataRowView drv in dataGrid1.SelectedItems) {
                int rowIndex = m_dtTableDet.Rows.IndexOf(drv.Row);
                // The loop stops at the first line that fails and rolls back only that line. Lines
                // before it keep their saved update.
                if (!UpdateDetail(drv.Row, "c.vattype", rowIndex)) {
                    m_dtTableDet.Rows[rowIndex].RejectChanges();
                    return;
                }
            }

            // Afterwards the master is stamped, the selection shrinks to the focused row, and a
            // completion message is shown.
            UpdateMasterSelectedRows("data_updated", null);
            dataGrid1.UnselectAll();
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
            System.Windows.MessageBox.Show(Properties.Resources.Str04069);
            dataGrid1.View.Focus();
        }

        /// <summary>
        /// Runs only after a successful employee search with a customer chosen and the change
        /// confirmed. The previous employee's name is read before the update so the log holds old
        /// and new names.
        /// </summary>
        private void fbEmployee_AfterFind(object sender, bool succ) {
            if (!succ || fbCustomer.Code == string.Empty) return;
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04336, fbCustomer.Text, fbEmployee.Text), Properties.Resources.Str02552, true) == MessageBoxResult.No) return;

            string prevEmployeeName = GVar.Db.ExecuteScalar("SELECT e.name FROM customers AS c INNER JOIN employees AS e ON c.charge_code = e.code WHERE c.code = " + fbCustomer.GetCodeToInt(0));
            GVar.Db.ExecuteNonQuery("UPDATE customers SET charge_code = {0} WHERE code = {1}", fbEmployee.GetCodeToInt(), fbCustomer.GetCodeToInt(0));
            try { CustomersTable.WriteUpdatedLogRow("주담당자", prevEmployeeName, fbEmployee.Text, fbCustomer.Code, "전표등록_주담당자수정"); } catch (Exception) { MsgBox.ShowInformation("거래처 수정로그 작성에 실패하였습니다.", ""); }
            // The last row is the input row, so lines entered next carry the new employee.
            DataRow dr = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1];
            dr["charge_code"] = fbEmployee.GetCodeToInt();
            dr["charge_name"] = fbEmployee.Text;
            FloatMsg.Show(Properties.Resources.Str04338, false, 1000);
        }

        /// <summary>
        /// Copies gcode and const_name from the given line to every other line of the same master
        /// that differs, and saves all of them with UpdateAllRows.
        /// </summary>
        private bool UpdateMasterGCodeAll(DataRow _dtRow) {
            if (m_dtTableDet == null) return true;
            if (m_dtTableDet.Rows.Count <= 1) return true;

            int gcode = (int)_dtRow["gcode"];
            string gCName = _dtRow["const_name"].ToString();
            int midx = (int)_dtRow["midx"];
            int seq = (int)_dtRow["seq"];
            // Rows.Find looks up by the master table's primary key, which is midx here.
            DataRow dr_mst = m_dtTableMst.Rows.Find(midx);
            DataRow[] drFind = m_dtTableDet.Select(string.Format("midx = {0}", midx));
            foreach (DataRow dr in drFind) {
                if ((int)dr["gcode"] != (int)_dtRow["gcode"]) {
                    dr["gcode"] = gcode;
                    dr["const_name"] = gCName;
                    dr["data_updater"] = GVar.LoginUser.UserCode;
                }
            }
            // On failure, modified saved lines (seq above 0) other than the source line are rolled
            // back, and false is returned.
            if (m_dbDet.UpdateAllRows(midx, "gcode", _dtRow) == false) {
                foreach (DataRow dr in drFind) {
                    if ((int)dr["seq"] > 0 && (int)dr["seq"] != seq && dr.RowState == DataRowState.Modified) {
                        dr.RejectChanges();
                    }
                }
                return false;
            }

            // On success, changed lines are stamped and accepted. The master is touched only if it
            // already exists in the database.
            foreach (DataRow dr in drFind) {
                if (dr.RowState == DataRowState.Modified) {
                    dr["data_updated"] = DateTime.Now;
                    dr.AcceptChanges();
                }
            }
            if (IsNewMaster(dr_mst) == false) {
                UpdateMaster("data_updated", dr_mst);
            }
            return true;
        }

        /// <summary>
        /// Saves the line first. Outside cut-slip mode the count is fixed at 1, so the method
        /// returns right after saving. In cut-slip mode, a master with more than one line has this
        /// line moved to a master matching its gcode.
        /// </summary>
        private bool UpdateMasterGCodeRow(DataRow _dtRowDet, DataRow _dtRowMstFrom, bool _isCutSlip) {
            if (m_dtTableDet == null) return true;
            if (m_dtTableDet.Rows.Count <= 1) return true;

            int currMidx = (int)_dtRowDet["midx"];
            if (m_dbDet.UpdateRow(_dtRowDet, _dtRowMstFrom, true, DataInputPath.BASIC) == false) return false;
            int iCnt = 0;
            if (!_isCutSlip) iCnt = 1; else iCnt = GetSeqCount(currMidx);
            if (iCnt <= 1) return true;

            DataRow dr_mst = null;
            int prevMidx;
            int newMstMode = -1;
            // Looks for another master on the same deal date and office whose lines share the
            // gcode. For example, date D, office 1, current master 10 and gcode 3 pick the highest
            // other midx among lines with gcode 3.
            string query = string.Format("dealdate = '{0}' AND ocode = {1} AND midx <> {2} AND gcode = {3}", _dtRowDet["dealdate"], _dtRowDet["ocode"], currMidx, _dtRowDet["gcode"]);
            object oPrevMidx = m_dtTableDet.Compute("MAX(midx)", query);
            // With no match, FindEmptyMidx is tried. If it also yields nothing, prevMidx becomes 0
            // and a new master is inserted from this line.
            if (oPrevMidx == DBNull.Value) oPrevMidx = FindEmptyMidx((DateTime)_dtRowDet["dealdate"], (int)_dtRowDet["ocode"], currMidx);
            prevMidx = oPrevMidx == DBNull.Value ? 0 : (int)oPrevMidx;

            if (prevMidx == 0) {
                dr_mst = InsertMaster(_dtRowDet);
                if (dr_mst == null) return false;
                prevMidx = (int)dr_mst["midx"];
                // A newMstMode of 1 tells UpdateMidx that the target master was just created.
                newMstMode = 1;
            } else dr_mst = m_dtTableMst.Rows.Find(prevMidx);
            // A seq below every other line's (unsaved lines hold 0 and below) asks UpdateMidx for the next one.
            _dtRowDet["seq"] = DbObject.TableBase.GetKeyBelowAll(m_dtTableDet, "seq");
            _dtRowDet["midx"] = prevMidx;
            // The log write is skipped when the master being left is itself new.
            m_dbDet.IsSkipLog = IsNewMaster(currMidx);
            if (m_dbDet.UpdateMidx(null, _dtRowDet, ref newMstMode, DataInputPath.NONE) == false) return false;
            // The master's columns are copied into the line and its changes accepted, so the grid
            // row matches the saved state.
            RefreshMastColumnsInDetRow(_dtRowDet, prevMidx, true);
            _dtRowDet.AcceptChanges();
            return true;
        }
    }
}
