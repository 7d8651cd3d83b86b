/*
 * Runs the POS window's product entry, stock display, balance display, trade-date locking, bulk
 * warehouse and rack changes, and sale holds. When a grid row gains focus, its pcode, scode and
 * rcode are copied into the warehouse and rack combo boxes. During that copy, m_bStoreHousesSaveYn
 * and m_bRackSaveYn are cleared, so the combo handlers do not treat the change as a user request
 * to rewrite every detail row. A change made by the user asks for confirmation and rewrites each
 * row of m_dtTableDet through ChangeStoreHouses or ChangeRack. If the user refuses or the rewrite
 * fails, the old selection is restored with the handler detached. SaleHold copies the detail rows
 * into salehold under a key from GetSaleHoldKey and then calls NewSale, and the F6 search loads a
 * held sale back by that key.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Data;
using System.Data.OleDb;
using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;

using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main
{
    public partial class PosWindow : Window
    {
        #region 상품입력
        private void btnProd_Click(object sender, RoutedEventArgs e)
        {
            // A customer must be chosen first, because its code is handed to the product picker as
            // m_CCode.
            if (fbCustomer.Code == "")
            {
                MessageBox.Show(J3Main.Properties.Resources.Str06939, J3Main.Properties.Resources.Str01055);
                fbCustomer.Focus();
                return;
            }

            // With the smart add-on on, a user whose authority carries the POS limit flag cannot
            // add products from here.
            if (GVar.ConfigDB.AddonToolSmart && GVar.Auth.PosLimitFuntion)
            {
                MsgBox.ShowInformation(this, J3Main.Properties.Resources.Str03672, GMod.GetApplicationProductName());
                return;
            }

            // When a saved sale is loaded (MasterIndex other than -1) and the add-on check reports
            // it is not in a changeable state, adding is refused and focus goes back to the input
            // box.
            if (GVar.ConfigDB.AddonMelsavia && MasterIndex != -1 && !m_dbMst.IsValidChanged_SignupIng(MasterIndex))
            {
                MsgBox.ShowInformation(this, "매출처리가 진행중이여서 추가할 수 없습니다.", GMod.GetApplicationProductName());
                txtInput.Focus();
                return;
            }

            PosProductSelect w = new PosProductSelect();
            w.Owner = this;
            w.m_CCode = fbCustomer.Code;

            // ShowDialog gives null or false on cancel, so only an explicit true goes on to insert
            // the chosen w.m_Code.
            bool? result = w.ShowDialog();
            if (result == null || result == false) return;

            InputProd_Pos(w.m_Code);

            // The focus target after input comes from the PosSetUpWindow user config. The stored
            // value is compared with the string form of false, and the default of false leaves
            // focus on the product button.
            IConfigManager fcf = GMod.GetUserConfig("PosSetUpWindow", 1);

            if (fcf.GetValue("POS_상품검색후입력칸포커스", false.ToString()) == false.ToString())
            {
                this.btnProd.Focus();
            }
            else
            {
                txtInput.Focus();
            }
        }
        #endregion

        #region dataGrid_CurrentItemChanged
        private void dataGrid_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            int iPcode;
            int iScode;

            DataRowView drv = e.NewItem as DataRowView;
            // A row with an empty or zero pcode takes the else branch, which shows 0 stock and
            // sets both save flags back to true.
            if (drv != null && drv.Row["pcode"].ToString() != "" && drv.Row["pcode"].ToString() != "0")
            {
                iPcode = int.Parse(drv.Row["pcode"].ToString());
                iScode = int.Parse(drv.Row["scode"].ToString());

                this.SetStockQnt(iPcode, iScode);

                // Clearing this flag before assigning SelectedValue makes
                // cmbStoreHouses_SelectionChanged stop after refilling racks, so following the
                // focused row never starts a bulk warehouse change. The flag is set back to true
                // once both combos are set.
                m_bStoreHousesSaveYn = false;

                cmbStoreHouses.SelectedValue = iScode;

                if (GVar.ConfigDB.AddonWms)
                {
                    // The rack flag is cleared so cmbRack_SelectionChanged ignores this
                    // assignment. The rack is set after the warehouse, so when the warehouse
                    // actually changed, the rack list has already been refilled for it.
                    m_bRackSaveYn = false;

                    int iRcode = int.Parse(drv.Row["rcode"].ToString());

                    cmbRack.SelectedValue = iRcode;

                    m_bRackSaveYn = true;
                }

                m_bStoreHousesSaveYn = true;
            }
            else
            {
                txtStock.Text = "0";
                txtStockBack.Password = "0";

                m_bStoreHousesSaveYn = true;
                m_bRackSaveYn = true;
            }
        }

        /// <summary>
        /// Shows the current stock of one product in one warehouse. With stock sharing on, office
        /// code 0 is passed instead of the login office. The value goes to txtStock and to the
        /// txtStockBack password box; for example, 1234.5 is shown as "1,234.5" and 3 as "3".
        /// </summary>
        private void SetStockQnt(int _iPcode, int _iScode)
        {

            int oCode = GVar.ConfigDB.OptUseStockShare ? 0 : GVar.LoginUser.OfficeCode;
            double dStockQty = 0;

            dStockQty = StockCurrentTable.GetQty(GVar.Db, _iPcode,oCode, _iScode);
            txtStock.Text = string.Format("{0:#,##0.#####}", dStockQty);
            txtStockBack.Password = string.Format("{0:#,##0.#####}", dStockQty);
        }
        #endregion

        #region CalTotalMisu
        /// <summary>
        /// Works out the customer's previous balance (dOld) and the resulting balance (dNew). Both
        /// are written to the screen only while a sale is loaded (MasterIndex other than -1).
        /// </summary>
        private void CalTotalMisu()
        {
            string sQry = string.Empty;

            DataTable dt = null;

            double dTot = 0;
            double dOld = 0;
            double dNew = 0;

            if (fbCustomer.Code.ToString() == "")
            {
                dOld = 0;
            }
            else
            {
                // When office-level balance management is on and shown, the balance is read per
                // customer and login office. Otherwise the customer's own cur_recvbl is used.
                if ((GVar.ConfigDB.AddonOfficeCustomerBalanceManage && this.m_bIsOfficeCustomerBalanceShow))
                {
                    sQry = string.Format("SELECT cur_recvbl FROM office_x_customer_current_balance WHERE ccode = {0} AND ocode = {1}", fbCustomer.Code, GVar.LoginUser.OfficeCode);
                }
                else
                {
                    sQry = "select cur_recvbl from customers where code = " + fbCustomer.Code.ToString();
                }

                dt = GVar.Db.GetDataTable(sQry, true, false);

                // Only exactly one matching row is used; no rows or several rows leave dOld at 0.
                // The value is unboxed straight to double, so the column must come back as a
                // double.
                if (dt != null && dt.Rows.Count == 1)
                {
                    dOld = (double)dt.Rows[0]["cur_recvbl"];
                }
            }

            // txtTot must hold a number that double.Parse accepts here.
            dTot = double.Parse(txtTot.Text.ToString());

            // After the sale is received, the new balance is read from the recorded receipt
            // instead of being computed. An m_iReceiveType other than 0 passes true to the lookup.
            if (m_bRecved)
            {
                double tempMisu;

                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && this.m_bIsOfficeCustomerBalanceShow)
                {
                    if (m_iReceiveType == 0)
                    {
                        tempMisu = J3Main.DbObject.RecvPayTable.GetPosBfRecvbl_Office(MasterIndex);
                    }
                    else
                    {
                        tempMisu = J3Main.DbObject.RecvPayTable.GetPosBfRecvbl_Office(MasterIndex, true);
                    }
                }
                else
                {
                    if (m_iReceiveType == 0)
                    {
                        tempMisu = J3Main.DbObject.RecvPayTable.GetPosBfRecvbl(MasterIndex);
                    }
                    else
                    {
                        tempMisu = J3Main.DbObject.RecvPayTable.GetPosBfRecvbl(MasterIndex, true);
                    }
                }
                // A lookup result of -1 falls back to the previous balance.
                if (tempMisu == -1)
                {
                    dNew = dOld;
                }
                else
                {
                    dNew = tempMisu;
                }
            }
            else
            {
                // Before receipt the new balance is the previous balance minus this sale's total,
                // e.g. 50,000 - 12,000 = 38,000.
                dNew = dOld - dTot;
            }

            if (MasterIndex != -1)
            {
                txtBalnLast.Text = string.Format("{0:#,##0.#####}", dOld);
                txtBalnLastBack.Password = string.Format("{0:#,##0.#####}", dOld);
                txtBalance.Text = string.Format("{0:#,##0.#####}", dNew);
            }
        }
        #endregion

        #region 기간
        private void chkDate_Click(object sender, RoutedEventArgs e)
        {
            // A user without the past-day sale authority cannot tick the date box. The tick is
            // undone and a message is shown before returning.
            if (!GVar.Auth.GetValue("SaleSaveUC_PastDay_SALE", AuthorityType.VIEW_OR_USE, false, true))
            {
                if (chkDate.IsChecked == true)
                {
                    this.chkDate.IsChecked = false;
                    MsgBox.ShowInformation(this, J3Main.Properties.Resources.Str04341, "");
                    return;
                }
            }

            SetDateIsEnable();
        }
        #endregion

        #region SetDateIsEnable
        /// <summary>
        /// For the three database users named here, the date picker follows the checkbox even after
        /// receipt. For every other user, a received sale always locks the date.
        /// </summary>
        private void SetDateIsEnable()
        {
            if (GVar.Db.DbUser.Equals("sample_user_a") || GVar.Db.DbUser.Equals("sample_user_b") || GVar.Db.DbUser.Equals("sample_user_c"))
            {
                if (chkDate.IsChecked == true)
                {
                    this.dtpTradeDate.IsEnabled = true;
                }
                else
                {
                    this.dtpTradeDate.IsEnabled = false;
                }

                return;
            }

            if (m_bRecved)
            {
                this.dtpTradeDate.IsEnabled = false;
            }
            else
            {
                if (chkDate.IsChecked == true)
                {
                    this.dtpTradeDate.IsEnabled = true;
                }
                else
                {
                    this.dtpTradeDate.IsEnabled = false;
                }
            }

        }
        #endregion

        #region 창고 선택 체인지
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed item means there was no earlier warehouse to change from. The handler
            // needs RemovedItems[0] later to restore the old choice.
            if (e.RemovedItems.Count == 0) return;

            // The rack value is saved before the refill below, so it can be put back if the change
            // is refused or fails.
            object oRackValue = cmbRack.SelectedValue;

            // With WMS on, the rack list is refilled for the new warehouse even when the change is
            // programmatic. m_bRackSaveYn is cleared around the fill so the rack handler ignores
            // the selection change it causes.
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbStoreHouses.SelectedValue != null)
                {
                    int iScode = int.Parse(cmbStoreHouses.SelectedValue.ToString());

                    m_bRackSaveYn = false;

                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(iScode, ""), FillComboBoxUtil.TopItemType.NONE, 0);

                    m_bRackSaveYn = true;

                }
            }


            // Stops here when the change came from following the grid row (flag cleared by
            // dataGrid_CurrentItemChanged) or when there are no detail rows to rewrite.
            if (m_bStoreHousesSaveYn == false) return;

            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0) return;

            // On No, the previous warehouse is restored with this handler detached, so the restore
            // does not run the handler again. The rack list is then rebuilt for that warehouse and
            // the saved rack reselected.
            if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.Str07001, J3Main.Properties.Resources.Str06980)
                == MessageBoxResult.No)
            {
                cmbStoreHouses.SelectionChanged -= new SelectionChangedEventHandler(cmbStoreHouses_SelectionChanged);
                cmbStoreHouses.SelectedItem = e.RemovedItems[0];
                cmbStoreHouses.SelectionChanged += new SelectionChangedEventHandler(cmbStoreHouses_SelectionChanged);

                if (GVar.ConfigDB.AddonWms)
                {
                    cmbRack.SelectionChanged -= new SelectionChangedEventHandler(cmbRack_SelectionChanged);
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(int.Parse(cmbStoreHouses.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.NONE, 0);
                    cmbRack.SelectedValue = oRackValue;
                    cmbRack.SelectionChanged += new SelectionChangedEventHandler(cmbRack_SelectionChanged);
                }

                txtInput.Focus();
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            bool bRes = ChangeStoreHouses();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // On failure the same restore as on No runs, but the code goes on to refresh stock and
            // totals.
            if (bRes)
            {
                FloatMsg.Show(J3Main.Properties.Resources.Str06981, this);
            }
            else
            {
                cmbStoreHouses.SelectionChanged -= new SelectionChangedEventHandler(cmbStoreHouses_SelectionChanged);
                cmbStoreHouses.SelectedItem = e.RemovedItems[0];
                cmbStoreHouses.SelectionChanged += new SelectionChangedEventHandler(cmbStoreHouses_SelectionChanged);

                if (GVar.ConfigDB.AddonWms)
                {
                    cmbRack.SelectionChanged -= new SelectionChangedEventHandler(cmbRack_SelectionChanged);
                    FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(int.Parse(cmbStoreHouses.SelectedValue.ToString()), ""), FillComboBoxUtil.TopItemType.NONE, 0);
                    cmbRack.SelectedValue = oRackValue;
                    cmbRack.SelectionChanged += new SelectionChangedEventHandler(cmbRack_SelectionChanged);
                }
            }

            // The focused grid row handle is mapped to its list index to find the data row. Stock
            // is then refreshed for that row's possibly updated scode, so a focused row must
            // exist.
            DataRow dr = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

            SetStockQnt((int)dr["pcode"], (int)dr["scode"]);

            AddSumGridSale();
            txtInput.Text = "";
            txtInput.Focus();
        }
        #endregion

        #region 렉 선택 체인지
        /// <summary>
        /// Follows the same confirm, apply and restore steps as the warehouse handler, but for the
        /// rack. It does nothing without WMS, for a first selection, or while either save flag is
        /// cleared during a programmatic update.
        /// </summary>
        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GVar.ConfigDB.AddonWms == false) return;
            if (e.RemovedItems.Count == 0) return;
            if (m_bStoreHousesSaveYn == false) return;
            if (m_bRackSaveYn == false) return;
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0) return;

            // On No, only the rack selection is restored; the warehouse stays as it is.
            if (MsgBox.ShowYesNo(this, "모든 자료의 거래[랙]을 변경하시겠습니까 ?", "랙변경") == MessageBoxResult.No)
            {
                if (GVar.ConfigDB.AddonWms)
                {
                    cmbRack.SelectionChanged -= new SelectionChangedEventHandler(cmbRack_SelectionChanged);
                    cmbRack.SelectedItem = e.RemovedItems[0];
                    cmbRack.SelectionChanged += new SelectionChangedEventHandler(cmbRack_SelectionChanged);
                }

                txtInput.Focus();
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            bool bRes = ChangeRack();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            if (bRes)
            {
                FloatMsg.Show("랙이 변경되었습니다.", this);
            }
            else
            {
                cmbRack.SelectionChanged -= new SelectionChangedEventHandler(cmbRack_SelectionChanged);
                cmbRack.SelectedItem = e.RemovedItems[0];
                cmbRack.SelectionChanged += new SelectionChangedEventHandler(cmbRack_SelectionChanged);
            }

            DataRow dr = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

            SetStockQnt((int)dr["pcode"], (int)dr["scode"]);

            AddSumGridSale();
            txtInput.Text = "";
            txtInput.Focus();

        }
        #endregion

        #region ChangeRack 랙 일괄변경
        /// <summary>
        /// Rewrites every detail row whose warehouse or rack differs from the combo selections. For
        /// example, with 1/7 selected, a row with scode 1 and rcode 5 is updated, while a row with
        /// 1/7 is skipped. For a loaded sale, each change is saved through UpdateDetail. A failed
        /// save undoes that row's edits, shows an error and ends the loop, leaving earlier rows
        /// saved.
        /// </summary>
        private bool ChangeRack()
        {
            bool bRes = false;
            bool bChang = true;

            DataRow dr;
            int iScode;
            int iRcode;

            ProgressDialog dig = new ProgressDialog();
            // The progress maximum is the row count, and it moves on once per row whether or not
            // the row changes.
            dig.Show(this, "랙일괄변경중...", double.Parse(m_dtTableDet.Rows.Count.ToString()));

            for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
            {
                bRes = false;

                dr = m_dtTableDet.Rows[i];

                iScode = (int)dr["scode"];
                iRcode = (int)dr["rcode"];

                dig.Increase();

                if (iScode != int.Parse(cmbStoreHouses.SelectedValue.ToString()))
                {
                    bRes = true;
                }
                else
                {
                    if (iRcode != int.Parse(cmbRack.SelectedValue.ToString()))
                    {
                        bRes = true;
                    }
                }

                if (bRes == true)
                {
                    dr["scode"] = cmbStoreHouses.SelectedValue;
                    // The name is read from storehouses so the grid's sname column matches the new
                    // code.
                    dr["sname"] = GVar.Db.ExecuteScalar("SELECT name FROM storehouses WHERE code = " + cmbStoreHouses.SelectedValue, false);

                    if (GVar.ConfigDB.AddonWms)
                    {
                        dr["rcode"] = cmbRack.SelectedValue;
                    }

                    if (MasterIndex != -1)
                    {
                        if (UpdateDetail(dr, "") == false)
                        {
                            // RejectChanges returns scode, sname and rcode on this row to their
                            // last accepted values, matching what the database still holds.
                            dr.RejectChanges();
                            System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06983, J3Main.Properties.Resources.Str01055);
                            break;
                        }
                        else
                        {
                            dr.AcceptChanges();
                        }
                    }
                    else
                    {
                        // For an unsaved sale the edit is only accepted in memory, which makes it
                        // the baseline that a later RejectChanges will not undo.
                        dr.AcceptChanges();
                    }
                }
            }

            dig.Close();

            return bChang;
        }
        #endregion

        #region 창고일괄변경
        /// <summary>
        /// Works like ChangeRack but compares only scode. A changed row also takes the selected
        /// rack when WMS is on, while rows already in the target warehouse keep their own rack.
        /// </summary>
        private bool ChangeStoreHouses()
        {
            bool bRes = true;
            ProgressDialog dig = new ProgressDialog();
            dig.Show(this, J3Main.Properties.Resources.Str06982, double.Parse(m_dtTableDet.Rows.Count.ToString()));

            for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
            {
                DataRow dr = m_dtTableDet.Rows[i];
                int iScode = (int)dr["scode"];

                dig.Increase();

                if (iScode != int.Parse(cmbStoreHouses.SelectedValue.ToString()))
                {
                    dr["scode"] = cmbStoreHouses.SelectedValue;
                    dr["sname"] = GVar.Db.ExecuteScalar("SELECT name FROM storehouses WHERE code = " + cmbStoreHouses.SelectedValue, false);

                    if (GVar.ConfigDB.AddonWms)
                    {
                        dr["rcode"] = cmbRack.SelectedValue;
                    }

                    if (MasterIndex != -1)
                    {
                        if (UpdateDetail(dr, "") == false)
                        {
                            dr.RejectChanges();
                            System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06983, J3Main.Properties.Resources.Str01055);
                            break;
                        }
                        else
                        {
                            dr.AcceptChanges();
                        }
                    }
                    else
                    {
                        dr.AcceptChanges();
                    }
                }
            }

            dig.Close();

            return bRes;
        }
        #endregion

        #region 계산보류 F4
        private void btnSaleHold_Click(object sender, RoutedEventArgs e)
        {
            SaleHold(true);
        }

        /// <summary>
        /// Holds the current sale. iStat 0 is an unsaved sale (MasterIndex -1), 1 is a saved sale
        /// not yet received, and 2 is a received sale, which is never held. Passing false for
        /// bDisPlayYn skips the confirmation, as the F6 search does when it holds the open sale
        /// before loading another.
        /// </summary>
        private void SaleHold(bool bDisPlayYn = true)
        {
            int iStat = 0;

            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                txtInput.Focus();
                return;
            }

            if (MasterIndex == -1)
            {
                iStat = 0;
            }
            else if (!m_bRecved)
            {
                iStat = 1;
            }
            else
            {
                iStat = 2;
            }

            if (iStat > 1) return;

            if (bDisPlayYn && MsgBox.ShowYesNo(this, J3Main.Properties.Resources.Str06984, J3Main.Properties.Resources.Str06985)
                == MessageBoxResult.No)
            {
                txtInput.Focus();
                return;
            }

            // A user flagged with PosHoldLimit is refused only after confirming, and nothing is
            // written.
            if (GVar.Auth.PosHoldLimit)
            {
                MessageBox.Show("현재 로그인한 사용자[" + GVar.LoginUser.UserName + "]는 [POS계산보류권한]이 없기때문에\n\n보류처리가 되지 않습니다.", "확인");
                txtInput.Focus();
                return;
            }
            else
            {
                if (Proc_SaveSaleHold() == false)
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06986, J3Main.Properties.Resources.Str01055);
                    txtInput.Focus();
                    return;
                }

                FloatMsg.Show(J3Main.Properties.Resources.Str06987, this);
            }

            // For a saved sale, DeleteDetailTotal_New is called after the hold rows are written. A
            // positive return shows the success message.
            if (iStat == 1)
            {
                if (DeleteDetailTotal_New(false, true) > 0)
                {
                    FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);
                }
            }

            NewSale();
        }
        #endregion

        #region 계산보류처리
        /// <summary>
        /// Hold saving always goes through the MySQL variant; the MDB variant is not called from
        /// here.
        /// </summary>
        private bool Proc_SaveSaleHold()
        {
            return Proc_SaveSaleHold_MySQL();
        }

        /// <summary>
        /// Builds one salehold row per detail row, all sharing one hold key and one timestamp. Rows
        /// are inserted one at a time, and the method returns false at the first failed insert,
        /// leaving earlier rows stored. Unlike the MySQL variant, it never copies han_eventdc_name.
        /// </summary>
        private bool Proc_SaveSaleHold_MDB()
        {
            string sQry = string.Empty;
            string sKey = string.Empty;
            string sTime = string.Empty;

            DateTime PostTime;
            int ix = 0;

            SaleHoldTable dbHold = new SaleHoldTable(GVar.Db);

            // This query supplies the salehold column layout that GetNewRow builds rows from.
            sQry = "SELECT * FROM salehold WHERE holdno = '-1'";

            DataTable dt = GVar.Db.GetDataTable(sQry, true,false);

            PostTime = DateTime.Now;
            sTime = PostTime.ToString("HHmm");
            sKey = GetSaleHoldKey(sTime);

            // An empty key ends the hold before any row is built.
            if (sKey == "") return false;

            for (ix = 0; ix < m_dtTableDet.Rows.Count; ix++)
            {
                DataRow dr = m_dtTableDet.Rows[ix];

                DataRow newrow = dbHold.GetNewRow(dt);
                TableBase.ChangedAssign(newrow, "holdno", sKey);
                TableBase.ChangedAssign(newrow, "seq", dr["seq"]);
                TableBase.ChangedAssign(newrow, "holddatetime", PostTime);
                // A customer code of 0 on the master row is replaced by the code currently chosen
                // in fbCustomer.
                if (int.Parse(m_dtTableMst.Rows[0]["ccode"].ToString()) != 0)
                {
                    TableBase.ChangedAssign(newrow, "ccode", m_dtTableMst.Rows[0]["ccode"]);
                }
                else
                {
                    TableBase.ChangedAssign(newrow, "ccode", fbCustomer.Code);
                }
                TableBase.ChangedAssign(newrow, "ocode", m_dtTableMst.Rows[0]["ocode"]);
                TableBase.ChangedAssign(newrow, "pcode", dr["pcode"]);
                TableBase.ChangedAssign(newrow, "scode", dr["scode"]);
                TableBase.ChangedAssign(newrow, "qty", dr["qty"]);
                TableBase.ChangedAssign(newrow, "price", dr["price"]);
                TableBase.ChangedAssign(newrow, "sup_amt", dr["sup_amt"]);
                TableBase.ChangedAssign(newrow, "vat", dr["vat"]);
                TableBase.ChangedAssign(newrow, "dc", dr["dc"]);
                TableBase.ChangedAssign(newrow, "tot_amt", dr["tot_amt"]);
                TableBase.ChangedAssign(newrow, "tax_type", dr["tax_type"]);
                TableBase.ChangedAssign(newrow, "data_creator", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(newrow, "data_updater", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(newrow, "pname", dr["pname"]);

                TableBase.ChangedAssign(newrow, "sale_remarks", m_dtTableMst.Rows[0]["remarks"]);

                if (GVar.ConfigDB.AddonBundleDisCount)
                {
                    TableBase.ChangedAssign(newrow, "bundle", dr["bundle"]);
                    TableBase.ChangedAssign(newrow, "bigo", dr["bigo"]);
                    TableBase.ChangedAssign(newrow, "bundle_midx", dr["bundle_midx"]);
                    TableBase.ChangedAssign(newrow, "bundle_total", dr["bundle_total"]);
                    TableBase.ChangedAssign(newrow, "bundle_seq", dr["bundle_seq"]);
                }

                TableBase.ChangedAssign(newrow, "pricetype", dr["pricetype"]);                

                newrow.AcceptChanges();

                if (!dbHold.InsertRow(newrow, true))
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Maps fields the same way as the MDB variant, plus han_eventdc_name when that add-on is
        /// on. Rows are collected in dtSource and written with one InsertTable call at the end, so
        /// success or failure is reported once for the whole set.
        /// </summary>
        private bool Proc_SaveSaleHold_MySQL()
        {
            string sQry = string.Empty;
            string sKey = string.Empty;
            string sTime = string.Empty;

            DateTime PostTime;
            int ix = 0;

            SaleHoldTable dbHold = new SaleHoldTable(GVar.Db);

            sQry = "SELECT * FROM salehold WHERE holdno = '-1'";

            DataTable dtSource = GVar.Db.GetDataTable(sQry, true, false);

            PostTime = DateTime.Now;
            sTime = PostTime.ToString("HHmm");
            sKey = GetSaleHoldKey(sTime);

            if (sKey == "") return false;

            for (ix = 0; ix < m_dtTableDet.Rows.Count; ix++)
            {
                DataRow dr = m_dtTableDet.Rows[ix];

                DataRow newrow = dbHold.GetNewRow(dtSource);
                TableBase.ChangedAssign(newrow, "holdno", sKey);
                TableBase.ChangedAssign(newrow, "seq", dr["seq"]);
                TableBase.ChangedAssign(newrow, "holddatetime", PostTime);
                if (int.Parse(m_dtTableMst.Rows[0]["ccode"].ToString()) != 0)
                {
                    TableBase.ChangedAssign(newrow, "ccode", m_dtTableMst.Rows[0]["ccode"]);
                }
                else
                {
                    TableBase.ChangedAssign(newrow, "ccode", fbCustomer.Code);
                }
                TableBase.ChangedAssign(newrow, "ocode", m_dtTableMst.Rows[0]["ocode"]);
                TableBase.ChangedAssign(newrow, "pcode", dr["pcode"]);
                TableBase.ChangedAssign(newrow, "scode", dr["scode"]);
                TableBase.ChangedAssign(newrow, "qty", dr["qty"]);
                TableBase.ChangedAssign(newrow, "price", dr["price"]);
                TableBase.ChangedAssign(newrow, "sup_amt", dr["sup_amt"]);
                TableBase.ChangedAssign(newrow, "vat", dr["vat"]);
                TableBase.ChangedAssign(newrow, "dc", dr["dc"]);
                TableBase.ChangedAssign(newrow, "tot_amt", dr["tot_amt"]);
                TableBase.ChangedAssign(newrow, "tax_type", dr["tax_type"]);
                TableBase.ChangedAssign(newrow, "data_creator", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(newrow, "data_updater", GVar.LoginUser.UserCode);

                TableBase.ChangedAssign(newrow, "sale_remarks", m_dtTableMst.Rows[0]["remarks"]);
                TableBase.ChangedAssign(newrow, "pname", dr["pname"]);

                if (GVar.ConfigDB.AddonBundleDisCount)
                {
                    TableBase.ChangedAssign(newrow, "bundle", dr["bundle"]);
                    TableBase.ChangedAssign(newrow, "bigo", dr["bigo"]);
                    TableBase.ChangedAssign(newrow, "bundle_midx", dr["bundle_midx"]);
                    TableBase.ChangedAssign(newrow, "bundle_total", dr["bundle_total"]);
                    TableBase.ChangedAssign(newrow, "bundle_seq", dr["bundle_seq"]);
                }

                if (GVar.ConfigDB.AddonHanForYu)
                {
                    TableBase.ChangedAssign(newrow, "han_eventdc_name", dr["han_eventdc_name"]);
                }

                TableBase.ChangedAssign(newrow, "pricetype", dr["pricetype"]);                

                newrow.AcceptChanges();
            }
            
            // Returns false when the batch insert reports failure.
            if (!dbHold.InsertTable(dtSource, true))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region GetSaleHoldKey
        /// <summary>
        /// Builds a key from the 4-digit HHmm time, a 4-digit counter for that time, and the user
        /// code padded to 2 digits. The query takes the largest characters 5 to 8 among holdno
        /// values starting with that time and adds 1, or uses 1 when there are none. The date is
        /// not part of the filter. For example, at 14:07 with keys 1407000105 and 1407000203
        /// present, user 5 gets 1407000305.
        /// </summary>
        private string GetSaleHoldKey(string _sHoldTime)
        {
            string sRes = "";

            string sQry = string.Empty;

            sQry = "SELECT ifnull(max(mid(holdno,5,4)),0) + 1 as holdseq FROM salehold where left(holdno,4) = '" + _sHoldTime.PadLeft(4, '0') + "'";

            sRes = GVar.Db.ExecuteScalar(sQry, false);


            sRes = _sHoldTime.PadLeft(4, '0') + sRes.PadLeft(4, '0') + GVar.LoginUser.UserCode.ToString().PadLeft(2, '0');

            return sRes;
        }
        #endregion

        #region 계산보류내역 F6
        /// <summary>
        /// Opens the hold search and goes on only for a confirmed dialog with a non-empty m_HoldNo.
        /// SaleHoldFind then loads the chosen hold, and users with PosNewSaleLimit afterwards lose
        /// both new-sale buttons.
        /// </summary>
        private void btnSaleHoldSearch_Click(object sender, RoutedEventArgs e)
        {
            PosSaleHoldFindWindow w = new PosSaleHoldFindWindow();
            w.Owner = this;

            bool? result = w.ShowDialog();
            if (result != true || w.m_HoldNo == "" || w.m_HoldNo == null) return;
            if (w.m_HoldNo == null) return;

            // Only an unsaved sale with rows is offered a hold first, through SaleHold without its
            // own confirmation. A saved sale is not held before loading.
            if (MasterIndex == -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
            {
                if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.Str06988, J3Main.Properties.Resources.Str06985)
                    == MessageBoxResult.Yes)
                {
                    SaleHold(false);
                }
            }

            SaleHoldFind(w.m_HoldNo);

            if (GVar.Auth.PosNewSaleLimit)
            {
                this.btnNewSale.IsEnabled = false;
                this.btnNewSale_BestPay.IsEnabled = false;
            }
        }
        #endregion
    }
}
