/*
 * Partial code-behind for the production slip screen that handles grid key input, product-search
 * setup, office and warehouse combo boxes, and saving and deleting slip rows. btnDel_Click checks
 * permissions, selection, confirmation and the closing date, then calls RecDelete for each
 * selected row. RecSave either updates or inserts a master row in makelist_m, chosen by whether
 * its midx already exists. An update can then rebuild the row's detail lines or recalculate raw
 * quantities. Both save and delete consult GVar.ConfigDB flags to decide whether serial-number and
 * MES-link handling also run.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;

using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class MakeSlipManageUC : MdiChildCommon
    {
        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Enter key is handled; every other key passes through to the grid's normal
            // behaviour.
            if (e.Key != Key.Return)
            {
                return;
            }

            // Enter is only acted on in the four name columns; any other focused column is left
            // alone.
            if (!new string[]
            {
                 "pname"
                ,"oname"
                ,"sname"
                ,"ord_cname"
            }.
                        Contains(dataGrid1.CurrentColumn.FieldName))
            {
                return;
            }

            string str = string.Empty;
            string editValue = string.Empty;
            if (dataGrid1.GetFocusedValue() != null)
            {
                str = dataGrid1.GetFocusedValue().ToString();
            }
            if ((dataGrid1.View.ActiveEditor != null) && (dataGrid1.View.ActiveEditor.EditValue != null))
            {
                editValue = dataGrid1.View.ActiveEditor.EditValue.ToString();
            }
            // When the focused cell and the active editor are both empty, the editor is given a
            // non-empty value and then an empty one, so the final assignment differs from the
            // value it held before.
            if (((str == string.Empty) && (editValue == string.Empty)) && (dataGrid1.View.ActiveEditor != null))
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Any new product search clears the grid's rows, whether or not the search succeeded.
            dataGrid1.ItemsSource = null;
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // The PC config flag decides which search window's Params the find box uses: false
            // means the full ProductFindWindow, true means ProductInformalFindWindow. bool.Parse
            // throws if the stored value is not True or False.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // Params.ToString() gives the nested type's full name with a plus sign, so this
                // tests which Params type is currently set and swaps it only on a mismatch. Box
                // and set data are hidden in both cases.
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                {
                    ProductFindWindow.Params params2 = new ProductFindWindow.Params("") {
                        IsShowBoxData = false,
                        IsShowSetData = false
                    };
                    fbProduct.Parms = params2;
                }
            }
            else if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
            {
                ProductInformalFindWindow.Params params3 = new ProductInformalFindWindow.Params("") {
                    IsShowBoxData = false,
                    IsShowSetData = false
                };
                fbProduct.Parms = params3;
            }
        }

        #region 거래처 검색
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection, not a change by the user, so the
            // warehouse list is not refilled then.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Reloads the warehouse combo with only the warehouses of the selected office, plus an
            // "all" entry at the top; SelectedValue must parse as an int.
            FillComboBoxUtil.Fill(
                  cmbStoreHouses
                , StoreHousesTable.GetFillComboBoxData(int.Parse(this.cmbOffice.SelectedValue.ToString()), string.Empty)
                , FillComboBoxUtil.TopItemType.ALL);
        }
        #endregion

        #region 창고 검색
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }
        #endregion

        #region 품목군 이동
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }
        #endregion

        #region 삭제
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            int del_count = 0;
            
            #region 체크

            // Stops silently unless the user holds delete rights on this form.
            if (GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.DEL, false, true, true) == false)
            {
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT, GMod.GetApplicationProductName());
                return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.Str04967, Properties.Resources.Str04968) == MessageBoxResult.No)
            {
                dataGrid1.Focus();
                return;
            }

            ProgressDialog progress_dialog = null;
            // The progress dialog is only shown for multi-row deletes. Every exit path below
            // closes it if it was created.
            if (dataGrid1.SelectedItems.Count > 1)
            {
                progress_dialog = new ProgressDialog();
                progress_dialog.Show(this.Owner, Properties.Resources.Str04026, dataGrid1.SelectedItems.Count);
            }

            foreach (DataRowView currentItem in dataGrid1.SelectedItems)
            {
                // A row dated on or before the last closing date stops the whole run. Rows deleted
                // earlier in the loop stay deleted, and the grid is not refreshed on this path.
                if (DateTime.Compare((DateTime)currentItem["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                    if (progress_dialog != null)
                    {
                        progress_dialog.Close();
                    }
                    return;
                }

                if (RecDelete(currentItem) == true)
                {
                    del_count++;
                }

                if (progress_dialog != null)
                {
                    progress_dialog.Increase();
                }
            }

            if (progress_dialog != null)
            {
                progress_dialog.Close();
            }

            if (del_count > 0)
            {
                // Reports deleted rows against the selection size, e.g. 5 selected with 3 deleted
                // gives "총 5건 중 3건 삭제성공". The grid is only reloaded when at least one row went.
                FloatMsg.Show("총 " + dataGrid1.SelectedItems.Count.ToString() + "건 중 " + del_count.ToString() + "건 삭제성공");
                RefreshSheet(true); 
            }
            else
            {
                FloatMsg.Show(Properties.Resources.Str08336);
            }

            dataGrid1.Focus();
            #endregion
        }
        #endregion
		
        /// <summary>
        /// _sField names the edited column and chooses the follow-up work. The serial arguments are
        /// only used when the serial addon is on, _bSerialUpdateYn is true and _iReturnType is
        /// above zero. Once validation passes, the method returns true whatever the update or
        /// insert returned.
        /// </summary>
        private bool RecSave(DataRow _CurrentRow, string _sField, bool _bSerialUpdateYn = false, int _iReturnType = 0, string _sDelKeys = "", double dPlusReturnQty = 0)
        {
            DateTime iDealDate = (System.DateTime)_CurrentRow["dealdate"];
            // Formats the DateTime and parses it back through IsDate, which succeeds for any valid
            // DateTime value.
            if (IsDate(iDealDate.ToString("yyyy-MM-dd")) == false)
            {
                MessageBox.Show(Properties.Resources.Str04719, GMod.GetApplicationProductName());
                return false;
            }

            if (_CurrentRow["pcode"].ToString() == string.Empty)
            {
                return false;
            }

            // A zero scode rejects the row; a non-numeric value makes int.Parse throw instead.
            if (int.Parse(_CurrentRow["scode"].ToString()) == 0)
            {
                return false;
            }

            string sMidx = string.Empty;
            // A blank midx becomes "0", so the lookup runs "midx = 0" and a new row normally takes
            // the insert path below.
            if (_CurrentRow["midx"] == null || _CurrentRow["midx"].ToString() == string.Empty)
            {
                sMidx = "0";
            }
            else
            {
                sMidx = _CurrentRow["midx"].ToString();
            }

            string sWhere = string.Format("midx = {0}", sMidx);

            if (GVar.Db.GetRowCount("makelist_m", sWhere) > 0)
            {
                _CurrentRow["data_updater"] = GVar.LoginUser.UserCode;

                if (m_dbMst.UpdateRow(_CurrentRow) == true)
                {
                    // Any quantity edit recalculates raw material from the row's current qty,
                    // badqty and recyleqty together.
                    if (_sField == "qty_box"
                        || _sField == "qty_ea"
                        || _sField == "qty"
                        || _sField == "qty_bowl"
                        || _sField == "badqty"
                        || _sField == "recyleqty"
                        )
                    {
                        ChangeRawQty(GMod.ConvertToDouble(_CurrentRow["qty"]), GMod.ConvertToDouble(_CurrentRow["badqty"]), GMod.ConvertToDouble(_CurrentRow["recyleqty"]));
                    }
                    else if (_sField == "pname")
                    {
                        // Changing the product rebuilds the details: the local detail table and
                        // the stored detail rows are cleared first, then InsertMakeDetail
                        // recreates them from m_dtRowMst, so m_dtRowMst must be set before that
                        // call.
                        if (m_dtTableDet != null)
                        {
                            m_dtTableDet.Clear();
                        }

                        m_dbMst.DeleteDetail(_CurrentRow);

                        m_dtRowMst = _CurrentRow;
                        InsertMakeDetail(true);
                        RefreshSheet_Det(false);
                    }

                    if (GVar.ConfigDB.AddonSerialManager)
                    {
                        if (_bSerialUpdateYn == true && _iReturnType > 0)
                        {
                            ModSerial.UpdateSerial(SerialType.MAKEIN, _iReturnType, _sDelKeys, dPlusReturnQty, int.Parse(sMidx));
                        }
                    }

                }
            }
            else
            {
                // A new master row gets its detail lines created straight away. AddEmptyRow then
                // runs even if the insert failed, so the grid keeps a blank row for entry.
                if (m_dbMst.InsertRow(_CurrentRow) == true)
                {
                    //자동원재료 투입
                    m_dtRowMst = _CurrentRow;
                    InsertMakeDetail(true);

                }

                AddEmptyRow();
            }


            return true;
        }

        private bool RecDelete(DataRowView _rowView)
        {
            string sLot = string.Empty;

            // Rows with no midx have never been saved, so there is nothing in the database to
            // delete.
            if (_rowView["midx"] == null || _rowView["midx"].ToString() == string.Empty)
            {
                return false;
            }

            DataRow currentRow = _rowView.Row;

            // The cast assumes midx holds a boxed int; another numeric type would throw here.
            int iTotalCnt = (int)currentRow["midx"];

            if (iTotalCnt == 0)
            {
                dataGrid1.Focus();
                return false;
            }

            #region 시리얼 체크
            // With the serial addon on, the serial check can block the delete before anything is
            // removed.
            if (GVar.ConfigDB.AddonSerialManager)
            {
                //입고
                if (ModSerial.ChkDel_Validation(SerialType.MAKEIN, iTotalCnt, 0) == false)
                {
                    dataGrid1.Focus();
                    return false;
                }
            }
            #endregion

            #region 입고/출고/생산 간트 연동시 해당 작업지시확정삭제 

            if (GVar.ConfigDB.AddonMesLink)
            {
                // The linked lot id is read before the master row is deleted and is used only if
                // the delete succeeds.
                sLot = GVar.Db.ExecuteScalar("SELECT a.lidx FROM mes_make_link AS a WHERE a.midx = " + iTotalCnt.ToString(), true);
            }

            #endregion


            if (m_dbMst.DeleteRow_New(currentRow) == true)
            {
                #region MES주문서 상태변경 - lot('')
                long lLot;
                // TryParse makes sure only a number is put into the SQL text. The lot's
                // mj_sync_flag is set to 1 on the MES database, and ExecuteNonQuerySilent is used
                // so a failure there does not cancel the delete, which is already done.
                if (GVar.ConfigDB.AddonMesLink && sLot != string.Empty && long.TryParse(sLot, out lLot))
                {
                    string sSql = string.Empty;

                    sSql = "UPDATE make_lot_m AS a";
                    sSql += " SET";
                    sSql += " a.mj_sync_flag = 1";
                    sSql += " WHERE";
                    sSql += " a.lidx = " + lLot.ToString();

                    GVar.Db_Mes.ExecuteNonQuerySilent(sSql);

                }
                #endregion

                return true;
            }
            return false;
        }


        private bool IsDate(string date)
        {
            DateTime temp;
            // Any string DateTime.TryParse accepts under the current culture counts as a date.
            if (DateTime.TryParse(date, out temp))
                return true;
            return false;
        }

       
    }
}
