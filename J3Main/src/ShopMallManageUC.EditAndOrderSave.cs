/*
 * Handles editing, deleting, printing, Excel export and order-state changes for a three-tab shop
 * grid control, with tab index 0 for customers, 1 for products and 2 for orders. Each edit path
 * opens a modal save window for the focused row's key. When that window returns true, the path
 * re-queries just that row and writes it into the backing DataTable, so the grid updates without a
 * full reload. Deletes go through the selected rows one by one against the database, then remove
 * the deleted keys from the local table. Order processing turns the state combo's index into a
 * target state from 0 to 3, saves every selected order from a freshly fetched copy of its
 * master/detail row, and then moves the combo forward to the next state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// Caption:쇼핑몰관리. <br />
    /// Summary:쇼핑몰관리 컨트롤 Interaction logic for ShopMallManageUC.xaml.
    /// </summary>
    public partial class ShopMallManageUC : MdiChildCommon
    {
        #region ■■■■■ 기본 폼 관련 함수

        /// <summary>
        /// The tab index chooses the grid: 0 is customers, 1 is products and 2 is orders, the same
        /// mapping GetRowKey uses for its _type argument. Any other index does nothing.
        /// </summary>
        private void DataEditMain()
        {
            switch (this.myTabCtrl.SelectedIndex)
            {
                case 0: CustDataEdit_Main(); break;
                case 1: ProdDataEdit_Main(); break;
                case 2: OrdDataEdit_Main(); break;
            }
        }

        private void CustDataEdit_Main()
        {
            CustDataEdit_Det();
        }

        private void CustDataEdit_Det()
        {
            // GetRowKey returns null only when the focused handle is negative, that is, when no
            // data row has focus.
            String code = GetRowKey(this.dataGrid_Cust.View.FocusedRowHandle, 0);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT, Properties.Resources.Str01055);
                return;
            }

            // Only a true dialog result triggers the refresh. A false or null result, such as
            // closing the window without saving, leaves the grid row unchanged.
            var result = new CustomersSaveWindow(SaveMode.EDIT) { Code = code, Owner = this.Owner, BizType = BizMode.SALE }.ShowDialog();
            if (result == true)
            {
                RefreshSheetRow_Cust(code);
            }
        }

        private void RefreshSheetRow_Cust(String _code)
        {
            // The key is formatted into the shared customer SELECT without quotes, so the filter
            // is written as a numeric comparison on a.code.
            String sql = String.Format("{0} WHERE a.code = {1}", GetSelectSql_Cust(), _code);

            DataRow dRow = GVar.Db.GetDataRow(sql);
            // When the row is no longer found, the local row is left as it was rather than
            // removed.
            if (dRow == null) return;

            GVar.Db.DataRowOverwrite(dRow, m_dtTable_Cust);
        }

        private void ProdDataEdit_Main()
        {
            ProdDataEdit_Det();
        }

        private void ProdDataEdit_Det()
        {
            String code = GetRowKey(this.dataGrid_Prod.View.FocusedRowHandle, 1);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT, Properties.Resources.Str01055);
                return;
            }

            // The focused row handle is turned into a list index so the row can be read straight
            // from m_dtTable_Prod by position. This relies on the grid's list source order being
            // the table's row order.
            DataRow nrow = m_dtTable_Prod.Rows[this.dataGrid_Prod.GetListIndexByRowHandle(this.dataGrid_Prod.View.FocusedRowHandle)];

            // A set_yn of "1" or "2" opens the set-product window and passes that value as its
            // second argument. Any other value, including DBNull (which gives "" from ToString),
            // opens the plain product window.
            if (nrow["set_yn"].ToString() == "1")
            {
                var result = new ProductSetSaveWindow(SaveMode.EDIT, 1) { Owner = Owner, Code = code }.ShowDialog();
                // A false or null result means the window was cancelled or closed, so the refresh
                // is skipped.
                if (result == false || result == null)
                {
                    return;
                }
            }
            else if (nrow["set_yn"].ToString() == "2")
            {
                var result = new ProductSetSaveWindow(SaveMode.EDIT, 2) { Owner = Owner, Code = code }.ShowDialog();
                if (result == false || result == null)
                {
                    return;
                }
            }
            else
            {
                var result = new ProductSaveWindow(SaveMode.EDIT) { Owner = Owner, Code = code }.ShowDialog();
                if (result == false || result == null)
                {
                    return;
                }
            }
            RefreshSheetRow_Prod(code);
        }

        private void RefreshSheetRow_Prod(String _code)
        {
            string whereOffice = string.Empty;

            int ocode;
            // The office is chosen as follows. With the shop-order addon on, combo index 0 falls
            // back to the logged-in user's office code and any higher index uses the combo's
            // value. With the addon off, the combo's value is parsed at whatever index is
            // selected.
            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                if (cmbOffice.SelectedIndex > 0)
                {
                    ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                }
                else
                {
                    ocode = GVar.LoginUser.OfficeCode;
                }
            }
            else
            {
                ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            }

            // The refresh query is always limited to one office through b.ocode, so the refreshed
            // row shows that office's figures.
            whereOffice = $" AND b.ocode = {ocode}";

            String sql = String.Format("{0} WHERE a.code = {1}{2}", GetSelectSql_Prod(), _code, whereOffice);
            DataRow dRow = GVar.Db.GetDataRow(sql);
            if (dRow == null) return;

            // The fetched row and its code go to Add_StockCurrent before the overwrite, so
            // whatever that step puts into the row is part of what replaces the grid row.
            Add_StockCurrent(_code, dRow);

            GVar.Db.DataRowOverwrite(dRow, m_dtTable_Prod);
        }

        private void OrdDataEdit_Main()
        {
            OrdDataEdit_Det();
        }

        private void OrdDataEdit_Det()
        {
            String code = GetRowKey(this.dataGrid_Ord.View.FocusedRowHandle, 2);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT, Properties.Resources.Str01055);
                return;
            }

            // ExportRow is the grid's current row, looked up by primary key in m_dtTable_Ord, and
            // is null when no row has that key. ocode is parsed from the office combo's selected
            // value.
            var result = new ShopMallSaveWindow() { Owner = this.Owner, Code = code, ExportRow = m_dtTable_Ord.Rows.Find(code), ocode = int.Parse(this.cmbOffice.SelectedValue.ToString()) }.ShowDialog();
            if (result == true)
            {
                RefreshSheetRow_Ord(code);
            }
        }

        private void RefreshSheetRow_Ord(String _code)
        {
            // The query filters on m.midx and then adds a GROUP BY list built under the same addon
            // flags and database-user checks as the order columns. If the order select gains or
            // loses a column under one of those conditions, this list needs the matching change.
            String sql = String.Format("{0} WHERE m.midx = {1}", GetSelectSql_Ord(0), _code);

            sql += " GROUP BY";
            sql += " m.midx, m.ccode, s.od_id, c.login_id, s.s_name, s.s_telno, s.s_hpno, s.s_zipcode, s.s_addr_m,";
            sql += " s.s_addr_d, s.cart_price, s.deli_price, s.deposit_price, s.dc_price, s.use_point, s.pay_type,";
            // The status text is nested: a cancelled order comes first, then one not yet
            // deposited, then ordstate 0 to 3 mapped to text. An ordstate outside 0 to 3 gives
            // NULL in SQL.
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
            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                sql += ", c.prepayment";
            }
            sql += " , c.vattype";
            sql += " , e1.name, e2.name";
            sql += " , s.income_name";
            sql += " , s.deli_price2";

            // These extra columns are grouped only for the listed database users, the same users
            // for whom GetSaveDataTable subtracts use_predeposit.
            if (GVar.Db.DbUser == "shop0936" || GVar.Db.DbUser == "forforeigner" || GVar.Db.DbUser == "nsbtest")
            {
                sql += ", s.use_predeposit, m.delivery_msg, s.visit_day, s.visit_time";
            }
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                sql += " , CASE WHEN s.send_office = 0 THEN '물류센터' WHEN s.send_office = 1 THEN '서울매장' ELSE '' END";
            }

            sql += " , s.visit_take";

            sql += ", m.consignee_name";
            sql += ", m.consignee_zipcode, CONCAT(m.consignee_addr_m, ' ', m.consignee_addr_d)";

            DataRow nrow = GVar.Db.GetDataRow(sql);
            if (nrow == null) return;

            // SetPayment_nRow runs on the single fetched row before it replaces the grid row, so
            // any payment columns it sets are also refreshed.
            SetPayment_nRow(nrow);

            GVar.Db.DataRowOverwrite(nrow, m_dtTable_Ord);
        }
        #endregion

        #region ■■■■■ 기타 함수

        /// <summary>
        /// _type selects the grid and the key field of its db object: 0 for customers, 1 for
        /// products, 2 for orders. A negative handle returns null, while an unknown _type returns
        /// an empty string instead of null, so callers' null check does not catch it.
        /// </summary>
        private String GetRowKey(Int32 _rowHandle, Int32 _type)
        {
            String key = string.Empty;

            if (_rowHandle < 0) return null;

            if (_type == 0)
                key = (this.dataGrid_Cust.GetRow(_rowHandle) as DataRowView).Row[m_dbObject_Cust.KeyField].ToString();
            else if (_type == 1)
                key = (this.dataGrid_Prod.GetRow(_rowHandle) as DataRowView).Row[m_dbObject_Prod.KeyField].ToString();
            else if (_type == 2)
                key = (this.dataGrid_Ord.GetRow(_rowHandle) as DataRowView).Row[m_dbObject_Ord.KeyField].ToString();

            return key;
        }
        #endregion

        #region ■■■■■ 공통 함수

        private void DataDelMain()
        {
            switch (this.myTabCtrl.SelectedIndex)
            {
                case 0: CustDataDel_Main(); break;
                case 1: ProdDataDel_Main(); break;
                // Orders are not deleted from this control. The order tab only shows a notice.
                case 2:
                    MessageBox.Show("주문내역삭제는 쇼핑몰에서만 가능합니다.", Properties.Resources.Str01055);
                    break;
            }
        }

        private void CustDataDel_Main()
        {
            // 권한 체크
            if (!GVar.Auth.CheckAuth("CustomersManageUC", AuthorityType.DEL, false, true)) return;
            // 권한 체크

            if (this.dataGrid_Cust.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 회원을 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }
            // The wait cursor covers the whole delete. CustDataDel_Det also resets it to Arrow on
            // a failure, and it is reset here again either way.
            this.Cursor = Cursors.Wait;
            CustDataDel_Det();
            this.Cursor = Cursors.Arrow;

            this.dataGrid_Cust.View.Focus();
        }

        private Boolean CustDataDel_Det()
        {
            // Declining the confirmation returns false before any progress dialog appears or any
            // row is touched.
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "회원 삭제") == MessageBoxResult.No) return false;

            Boolean isValid = true;
            String code = string.Empty;
            String codes = string.Empty;

            // The selection count is converted to a Double through a string because the progress
            // dialog takes a Double maximum.
            Double totalCount = Double.Parse(this.dataGrid_Cust.SelectedItems.Count.ToString());

            var progress = new ProgressDialog();
            progress.Show(this.Owner, "회원삭제중...", totalCount);
            // Rows are deleted from the database in selection order. The first DeleteRow that
            // returns false closes the progress dialog and stops the loop, and rows already
            // deleted before it stay deleted.
            foreach (DataRowView row in this.dataGrid_Cust.SelectedItems)
            {
                code = row.Row["code"].ToString();
                progress.Increase();
                if (!m_dbObject_Cust.DeleteRow(code, false))
                {
                    this.Cursor = Cursors.Arrow;
                    progress.Close();
                    isValid = false;
                    break;
                }

                // Successful keys are collected with a leading comma. For example, keys 5 and 9
                // build ",5,9", and Substring(1).Split gives ["5","9"].
                codes += string.Format(",{0}", code);
            }
            progress.Close();

            // Local removal also runs after a failure, so rows deleted in the database before the
            // failure leave the grid. Rows after the failure stay in both places.
            if (codes != string.Empty)
            {
                String[] _codes = codes.Substring(1).Split(',');

                progress = new ProgressDialog();
                progress.Show(this.Owner, "회원삭제 그리드에 적용중..", Double.Parse(_codes.Length.ToString()));
                for (int i = 0; i < _codes.Length; i++)
                {
                    progress.Increase();
                    GVar.Db.DataRowDelete(m_dtTable_Cust, _codes[i]);
                }
                progress.Close();
            }

            // The success message and refocus happen only when every selected row was deleted, so
            // the method returns true only in that case.
            if (isValid)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                this.dataGrid_Cust.View.Focus();
            }
            else
            {
                return false;
            }
            return isValid;
        }

        private void ProdDataDel_Main()
        {
            // 권한 체크
            if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.DEL, false, true)) return;
            // 권한 체크

            if (this.dataGrid_Prod.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 회원을 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }
            // This follows the customer delete flow, using the product permission key,
            // m_dbObject_Prod and m_dtTable_Prod.
            this.Cursor = Cursors.Wait;
            ProdDataDel_Det();
            this.Cursor = Cursors.Arrow;

            this.dataGrid_Prod.View.Focus();
        }


        private Boolean ProdDataDel_Det()
        {
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01305) == MessageBoxResult.No) return false;

            Boolean isValid = true;
            String code = string.Empty;
            String codes = string.Empty;

            // The steps match CustDataDel_Det: confirm, delete row by row until the first failure,
            // then drop only the keys that were deleted from m_dtTable_Prod.
            Double totalCount = Double.Parse(this.dataGrid_Prod.SelectedItems.Count.ToString());

            var progress = new ProgressDialog();
            progress.Show(this.Owner, Properties.Resources.Str05914, totalCount);
            foreach (DataRowView row in this.dataGrid_Prod.SelectedItems)
            {
                code = row.Row["code"].ToString();
                progress.Increase();
                if (!m_dbObject_Prod.DeleteRow(code, false))
                {
                    this.Cursor = Cursors.Arrow;
                    progress.Close();
                    isValid = false;
                    break;
                }

                codes += string.Format(",{0}", code);
            }
            progress.Close();

            // Removal from the local table happens after the database loop, so a failure part way
            // through still clears the rows that were deleted before it.
            if (codes != string.Empty)
            {
                String[] _codes = codes.Substring(1).Split(',');

                progress = new ProgressDialog();
                progress.Show(this.Owner, Properties.Resources.Str05915, Double.Parse(_codes.Length.ToString()));
                for (int i = 0; i < _codes.Length; i++)
                {
                    progress.Increase();
                    GVar.Db.DataRowDelete(m_dtTable_Prod, _codes[i]);
                }
                progress.Close();
            }

            if (isValid)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                this.dataGrid_Prod.View.Focus();
            }
            else
            {
                return false;
            }
            return isValid;
        }

        private void PrintMain()
        {
            // Printing follows the same tab index mapping as edit and delete.
            switch (this.myTabCtrl.SelectedIndex)
            {
                case 0://쇼핑몰 회원관리.
                    PrintCust();
                    break;
                case 1://쇼핑몰 상품관리.
                    PrintProd();
                    break;
                case 2://쇼핑몰 주문관리.
                    PrintOrder();
                    break;
            }
        }

        /// <summary>
        /// All three print methods first check the same print permission and stop with a notice if
        /// it is missing.
        /// </summary>
        private void PrintCust()
        {
            // 권한 체크
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            // 권한 체크

            MjWpfControls.MjDataGridPrintContent myPrintProperty = new MjDataGridPrintContent();
            myPrintProperty.Header.Title = "쇼핑몰 회원 정보";
            // The customer header shows the office combo's display text, while the product and
            // order headers show its SelectedValue.
            myPrintProperty.Header.LeftText = Properties.Resources.Str00404 + " " + this.cmbOffice.Text.ToString();
            myPrintProperty.IsLandscape = true;



            this.dataGrid_Cust.PrintDialog(myPrintProperty, false);
        }

        private void PrintProd()
        {
            // 권한 체크
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            // 권한 체크

            MjWpfControls.MjDataGridPrintContent myPrintProperty = new MjDataGridPrintContent();
            myPrintProperty.Header.Title = "상품정보 회원 정보";

            // This office label follows the same rule as RefreshSheetRow_Prod. With the addon on
            // and index 0 selected, the logged-in user's office code is printed instead of the
            // combo value.
            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                if (this.cmbOffice.SelectedIndex > 0)
                {
                    myPrintProperty.Header.LeftText = Properties.Resources.Str00404 + " " + this.cmbOffice.SelectedValue.ToString();
                }
                else
                {
                    myPrintProperty.Header.LeftText = Properties.Resources.Str00404 + " " + GVar.LoginUser.OfficeCode;
                }
            }
            else
            {
                myPrintProperty.Header.LeftText = Properties.Resources.Str00404 + " " + this.cmbOffice.SelectedValue.ToString();
            }
            myPrintProperty.IsLandscape = true;

            this.dataGrid_Prod.PrintDialog(myPrintProperty, false);
        }

        private void PrintOrder()
        {
            // 권한 체크
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            // 권한 체크

            MjWpfControls.MjDataGridPrintContent myPrintProperty = new MjDataGridPrintContent();
            myPrintProperty.Header.Title = "주문정보 회원 정보";
            myPrintProperty.Header.LeftText = Properties.Resources.Str00404 + " " + this.cmbOffice.SelectedValue.ToString();
            myPrintProperty.IsLandscape = true;

            this.dataGrid_Ord.PrintDialog(myPrintProperty, false);
        }


        private void ExcelMain()
        {
            // Exports the grid of the active tab. Any other tab index exports nothing.
            switch (this.myTabCtrl.SelectedIndex)
            {
                case 0: GMod.ExportToExcel(this.dataGrid_Cust); break;
                case 1: GMod.ExportToExcel(this.dataGrid_Prod); break;
                case 2: GMod.ExportToExcel(this.dataGrid_Ord); break;
            }
        }
        #endregion

        #region ■■■■■ 주문 관련 메서드
        private void btnOrdFunction_Click(object sender, RoutedEventArgs e)
        {
            OrdProc_Main();
        }

        private void OrdProc_Main()
        {
            Int32 iStateType = 0;

            // Combo indexes 1 to 4 map to OrdSave_Mast types 0 to 3. Index 0, and index 5 (which
            // OrdSave_Mast sets after completion), start no processing.
            iStateType = this.cmbOrdState.SelectedIndex;
            switch (iStateType)
            {
                case 1: OrdProc_Deposit(); break;      //입금확인
                case 2: OrdProc_BfDeliver(); break;    //배송준비중
                case 3: OrdProc_AfDeliver(); break;    //배송중
                case 4: OrdProc_Complete(); break;     //배송완료  
            }
        }

        /// <summary>
        /// Processing needs a loaded order table and at least one selected order. Otherwise the
        /// user gets a message and the method returns false.
        /// </summary>
        private Boolean OrdProc_MainIsValid()
        {
            if (m_dtTable_Ord == null)
            {
                MessageBox.Show("주문내역이 조회되지 않았습니다!", Properties.Resources.Str01055);
                return false;
            }
            if (this.dataGrid_Ord.SelectedItems.Count == 0)
            {
                MessageBox.Show("처리할 주문자료가 선택되지 않았습니다!", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        //입금확인
        private void OrdProc_Deposit()
        {
            if (!OrdProc_MainIsValid()) return;
            OrdSave_Mast(0);
        }

        //배송준비중
        private void OrdProc_BfDeliver()
        {
            if (!OrdProc_MainIsValid()) return;
            OrdSave_Mast(1);
        }

        //배송중
        private void OrdProc_AfDeliver()
        {
            // These counters track, separately, how many selected orders lack a delivery company
            // and how many lack a tracking number. The combination picks one of three warnings,
            // and no prompt appears when both counts are zero.
            Int64 iDChk = 0;
            Int64 iTChk = 0;
            String sMsg = string.Empty;

            if (!OrdProc_MainIsValid()) return;
            foreach (DataRowView drowview in this.dataGrid_Ord.SelectedItems)
            {
                // A DBNull cell gives "" from ToString, so a null value counts as missing just
                // like an empty one.
                if (drowview["deli_company"].ToString() == "") iDChk++;
                if (drowview["tracking_number"].ToString() == "") iTChk++;
            }

            if (iDChk > 0 && iTChk > 0)
                sMsg = "배송업체 및 운송장번호가 등록되지 않는 자료가 있습니다.\n\n그래도 배송처리 하시겠습니까?";
            else if (iDChk > 0 && iTChk == 0)
                sMsg = "배송업체가 등록되지 않는 자료가 있습니다.\n\n그래도 배송처리 하시겠습니까?";
            else if (iDChk == 0 && iTChk > 0)
                sMsg = "운송장번호가 등록되지 않는 자료가 있습니다.\n\n그래도 배송처리 하시겠습니까?";

            // Only an explicit No cancels the run. When there is nothing to warn about, processing
            // goes ahead without asking.
            if (sMsg != "" && MsgBox.ShowYesNo(sMsg, Properties.Resources.Str01055) == MessageBoxResult.No) return;

            OrdSave_Mast(2);
        }

        //배송완료
        private void OrdProc_Complete()
        {
            if (!OrdProc_MainIsValid()) return;
            OrdSave_Mast(3);
        }

        private void OrdSave_Mast(Int32 iOrdType)
        {
            String sWStr = string.Empty;
            long saleCode = 0;
            bool doJs = false;

            // doJs is true only for the deposit step (type 0) and only for the two listed database
            // users. In that case each row is saved through OrdSave_Det_NoUpdateDeposit and
            // TransNotice is not called.
            if (GVar.Db.DbUser == "forforeigner" || GVar.Db.DbUser == "demo7342")
            {
                if (iOrdType == 0)
                    doJs = true;
            }
            else
            {
                doJs = false;
            }

            switch (iOrdType)
            {
                case 0:
                    sWStr = "입금 처리중...";
                    break;
                case 1:
                    sWStr = "배송준비 처리중...";
                    break;
                case 2:
                    sWStr = "배송 처리중...";
                    break;
                case 3:
                    sWStr = "배송완료 처리중...";
                    break;
            }
            // Each selected order is saved on its own. A failed row is skipped and the loop goes
            // on with the next one.
            if (this.dataGrid_Ord.SelectedItems.Count > 0)
            {
                Double totalRow = Double.Parse(this.dataGrid_Ord.SelectedItems.Count.ToString());
                var progress = new ProgressDialog();
                progress.Show(this.Owner, sWStr, totalRow);
                foreach (DataRowView drowview in this.dataGrid_Ord.SelectedItems)
                {
                    progress.Increase();
                    if(doJs)
                    {
                        if(OrdSave_Det_NoUpdateDeposit(drowview))
                        {
                            saleCode++;
                        }
                    }
                    else
                    {
                        if (OrdSave_Det(drowview, iOrdType))
                        {
                            // The notice is sent only after OrdSave_Det returns true, using the
                            // row's od_id and the new state type.
                            SaleOrderShopTable.TransNotice(GVar.Db, drowview["od_id"].ToString(), iOrdType);
                            saleCode++;
                        }
                    }
                }
                progress.Close();
            }

            // After processing, the state combo is moved so that the next press applies the
            // following state. For example, type 1 sets index 3, which OrdProc_Main maps to the
            // in-delivery step.
            switch (iOrdType)
            {
                case 0:
                    if (doJs)
                    {
                        #region ■■■■■ 22.03.22 (추가) : 조회 이후 행 위치 동일하게 설정 코드 추가. ■■■■■

                        // The doJs path re-runs the query, which changes row handles, so the
                        // focused order and the checked orders are first recorded by midx.
                        string currentFocusMidx = null;
                        ColumnBase currentFocusColumn = this.dataGrid_Ord.CurrentColumn;
                        List<string> checkedMidxList = new List<string>();

                        // Grid의 현재 FocusedRow를 구한다.
                        DataRowView focusRow = this.dataGrid_Ord.GetRow(this.dataGrid_Ord.View.FocusedRowHandle) as DataRowView;
                        if (focusRow != null)
                        {
                            currentFocusMidx = focusRow["midx"].ToString();
                        }

                        // Grid에 CheckBox 선택된 Rows 저장.
                        foreach (DataRowView checkedRow in this.dataGrid_Ord.SelectedItems)
                        {
                            checkedMidxList.Add(checkedRow["midx"].ToString());
                        }

                        #endregion

                        // 조회
                        ControlsUtil.PerformClick(btnQuery);

                        #region ■■■■■ 22.03.22 (추가) : 조회 이후 행 위치 동일하게 설정 코드 추가. ■■■■■

                        // FocusedRow 설정.
                        int currentRowFocusHandle = -1;

                        // Only visible row handles are scanned. Each row whose midx was checked is
                        // selected again, and the focused order's handle is remembered.
                        for (int rowHandle = 0; rowHandle < this.dataGrid_Ord.VisibleRowCount; rowHandle++)
                        {
                            DataRowView row = this.dataGrid_Ord.GetRow(rowHandle) as DataRowView;
                            if (row != null)
                            {
                                string rowMidx = row["midx"].ToString();
                                if (checkedMidxList.Contains(rowMidx))
                                {
                                    this.dataGrid_Ord.SelectItem(rowHandle);
                                }

                                if (rowMidx == currentFocusMidx)
                                {
                                    currentRowFocusHandle = rowHandle;
                                }
                            }
                        }


                        // If the focused order is no longer visible after the query, focus is left
                        // where the reload put it.
                        if (currentRowFocusHandle >= 0)
                        {
                            this.dataGrid_Ord.View.FocusedRowHandle = currentRowFocusHandle;
                            if (currentFocusColumn != null)
                            {
                                this.dataGrid_Ord.CurrentColumn = currentFocusColumn;
                            }
                        }

                        #endregion
                    }
                    else
                    {
                        // In the non-doJs path the combo moves to index 2, the
                        // delivery-preparation step.
                        this.cmbOrdState.SelectedIndex = 2; //입금으로 처리 했으면 바로 배송준비중 으로 이동 한다. 
                    }
                    break;
                case 1:
                    this.cmbOrdState.SelectedIndex = 3; //배송준비중으로 처리 했으면 바로 배송중 으로 이동 한다.                        

                    break;
                case 2:
                    this.cmbOrdState.SelectedIndex = 4; //배송중으로 처리 했으면 바로 배송완료 으로 이동 한다.
                    break;
                case 3:
                    this.cmbOrdState.SelectedIndex = 5; //배송완료으로 처리 했으면 바로 주문취소 이동 한다.
                    break;
            }
        }

        //실제 주문 내역을 처리 한다. _iOrdType (0:입금, 1:배송준비중, 2:배송중, 3:배송완료)
        private Boolean OrdSave_Det(DataRowView _dRowView, Int32 _iOrdType)
        {
            // The order row is fetched again from the database and copied. Values are applied with
            // TableBase.ChangedAssign and then AcceptChanges is called. data_updater is set
            // directly after that, and UpdateRow receives the row in that state.
            String sOrderHis = string.Empty;
            DataTable dtTemp = null;

            // 우선 가져온다.
            dtTemp = GetSaveDataTable(_dRowView["midx"].ToString())?.Copy();
            // GetSaveDataTable returns null unless exactly one master/detail row matches, so
            // Rows[0] below always exists when this point is passed.
            if (dtTemp == null) return false;

            DataRow drowTemp = dtTemp.Rows[0];
            sOrderHis = drowTemp["s_order_his"].ToString();

            switch (_iOrdType)
            {
                case 0: //입금
                    // Each state change appends a line to s_order_his made of a "yyyyMMdd HHmmss"
                    // timestamp and the new state text, so the history keeps growing.
                    sOrderHis = sOrderHis + DateTime.Now.ToString("yyyyMMdd HHmmss") + " 주문상태변경 -> 입금\n";
                    TableBase.ChangedAssign(drowTemp, "deposit", true);
                    // deposit_price is set to the calculated pay_price. For example, cart 30000 +
                    // deli 3000 + deli2 0 − dc 2000 − point 1000 gives 30000.
                    TableBase.ChangedAssign(drowTemp, "deposit_price", drowTemp["pay_price"].ToString());
                    TableBase.ChangedAssign(drowTemp, "deposit_time", DateTime.Now);
                    TableBase.ChangedAssign(drowTemp, "s_order_his", sOrderHis);
                    TableBase.ChangedAssign(drowTemp, "ordstate", 0);
                    break;

                case 1: //배송준비중
                    sOrderHis = sOrderHis + DateTime.Now.ToString("yyyyMMdd HHmmss") + " 주문상태변경 -> 배송준비중\n";
                    TableBase.ChangedAssign(drowTemp, "s_order_his", sOrderHis);
                    TableBase.ChangedAssign(drowTemp, "ordstate", 1);
                    break;

                case 2: //배송중
                    sOrderHis = sOrderHis + DateTime.Now.ToString("yyyyMMdd HHmmss") + " 주문상태변경 -> 배송중\n";
                    // The delivery company and tracking number come from the grid row, where the
                    // user may have entered them, not from the fetched database row.
                    TableBase.ChangedAssign(drowTemp, "deli_company", _dRowView["deli_company"].ToString());
                    TableBase.ChangedAssign(drowTemp, "tracking_number", _dRowView["tracking_number"].ToString());
                    TableBase.ChangedAssign(drowTemp, "deli_time", DateTime.Now);
                    TableBase.ChangedAssign(drowTemp, "s_order_his", sOrderHis);
                    TableBase.ChangedAssign(drowTemp, "ordstate", 2);
                    break;

                case 3: //배송완료
                    sOrderHis = sOrderHis + DateTime.Now.ToString("yyyyMMdd HHmmss") + " 주문상태변경 -> 배송완료\n";
                    TableBase.ChangedAssign(drowTemp, "s_order_his", sOrderHis);
                    TableBase.ChangedAssign(drowTemp, "ordstate", 3);
                    break;
            }
            drowTemp.AcceptChanges();

            dtTemp.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            return m_dbObject_SaveOrd.UpdateRow(dtTemp.Rows[0], true);
        }

        /// <summary>
        /// The query joins master and detail on midx and returns the result only when exactly one
        /// row matches. Both no match and multiple matches give null.
        /// </summary>
        private DataTable GetSaveDataTable(String _sMidx)
        {
            DataTable dtbl = null;
            String sQry = string.Empty;

            #region SQl문

            sQry = "SELECT";
            // For the listed database users, pay_price also subtracts use_predeposit, a column
            // this file reads only for those users.
            if (GVar.Db.DbUser == "shop0936" || GVar.Db.DbUser == "forforeigner" || GVar.Db.DbUser == "nsbtest")
            {
                sQry += " m.midx, s.od_id, s.pay_type, (s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point - s.use_predeposit) AS pay_price, ";
            }
            else
            {
                sQry += " m.midx, s.od_id, s.pay_type, (s.cart_price + s.deli_price + s.deli_price2 - s.dc_price - s.use_point) AS pay_price, ";
            }
            sQry += " s.deposit_price, s.deposit_time, s.dc_price, s.use_point, s.save_point, s.s_name, ";
            sQry += " s.s_telno, s.s_hpno, s.s_zipcode, s.s_addr_m, ";
            sQry += " s.s_addr_d, s.s_email, m.consignee_name, m.consignee_telno, m.consignee_hpno, ";
            sQry += " m.consignee_zipcode, m.consignee_addr_m, ";
            sQry += " m.consignee_addr_d, m.transport_msg, s.deli_company, m.tracking_number, ";
            sQry += " s.deli_time, m.remarks, s.s_order_his, ";
            sQry += " m.data_created, m.data_updated, m.data_creator, m.data_updater, ";
            sQry += " s.ord_cancel, s.ord_cancel_time, s.deposit, m.ordstate";
            sQry += " FROM sale_ord_m AS m";
            sQry += " INNER JOIN sale_ord_s AS s ON m.midx = s.midx";
            // midx is quoted, with backslashes doubled and single quotes doubled, and a null midx
            // becomes ''.
            sQry += " WHERE m.midx = '" + (_sMidx ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";

            #endregion

            dtbl = GVar.Db.GetDataTable(sQry);

            if (dtbl == null) return null;

            if (dtbl.Rows.Count != 1) return null;

            return dtbl;
        }
        #endregion

        #region ■■■■■ 수출군납청구 관련 메서드

        private void btnExportToSale_Click(object sender, RoutedEventArgs e)
        {
            // Etax_First_Init must succeed before anything else runs.
            if (!Etax_First_Init())
            {
                return;
            }

            // The no-payment flag is reset on every click and then set from configuration.
            // m_bDeliveryUpdateYn is only ever set to true here and is not reset by this method.
            m_bNoPayExportYn = false;
            if (GVar.ConfigDB.GetValue("쇼핑몰_미입금주문완납처리", "0") == "1")
            {
                m_bNoPayExportYn = true;
                if (GVar.ConfigDB.GetValue("쇼핑몰_완납시배송준비자동변경", "0") == "1")
                {
                    m_bDeliveryUpdateYn = true;
                }
            }

            if (!OrdProc_MainIsValid()) return;

            //# 유효성 체크.
            var wd = new WaitDialog(System.Windows.Application.Current.MainWindow, "완납 유효성 체크중..");
            // The validation runs while a wait dialog is shown, and that dialog is closed on both
            // the failure and the success path.
            if (!ExportToSaleValid())
            {
                wd.Close();
                this.Focus();
                return;
            }
            wd.Close();

            //# 2023-02-02. 파라미터 체크(납품완납 유효성 체크 후, 자동세금계산서 에러건 체크용 테이블 초기화.).
            if(GVar.ConfigDB.AddonZalletra563Yn)
            {
                // The error table is cleared before the batch, so the error list shown afterwards
                // holds only failures from this run.
                m_dtTable_Err.Clear();
            }

            this.Cursor = Cursors.Wait;
            ExportToSaleBatch_Mast();
            this.Cursor = Cursors.Arrow;

            //# 2023-02-02. 파라미터 체크(납품완납 정상처리가 완료 된 이후.).
            if(GVar.ConfigDB.AddonZalletra563Yn && m_dtTable_Err.Rows.Count > 0)
            {
                this.ShowErrDataTable("※ 자동세금계산서 실패건 확인바랍니다.");
            }

            // The order grid is refreshed after the batch whether or not any errors were
            // collected.
            RefreshSheet_Ord();
        }

        #endregion
    }
}
