/*
 * Manages a set of receipt or payment rows that share one complex number and are listed in
 * dataGrid1, which is backed by m_dtTable_Complex. The row being edited lives in m_dtTable. Saving
 * that row inserts or updates it, stamps the shared number on it through ComplexNumCreate, and
 * pulls the stored row back into the grid through RefreshSheetRow. Deleting a grid row first
 * undoes its effect on customer balances and points, then removes it from the database and from
 * the grid; when the grid becomes empty, the number is cleared from the database and from memory.
 * Grid clicks set Nidx and switch the form into edit mode for that row, while ComplexNew resets it
 * to a blank row prefilled from the previous customer or sale. The shared state these methods hand
 * to one another is m_saveMode, Nidx, m_sComplexNum, m_dtTable and m_dtTable_Complex.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Microsoft.Win32;

using MjLib;
using MjWpfForms;
using DevExpress.Xpf;

using J3Main.DbObject;

namespace J3Main
{
    #region 미수금/외상매출금 집계
    public partial class RecvPaySaveWindow : Window
    {
        /// <summary>
        /// Removes the grid row at _rowHandle in a fixed order: confirm with the user, undo the
        /// row's balance effects, delete the stored row, release any bill note, undo point effects,
        /// then drop the in-memory row. Returns false as soon as a step fails, and the later steps
        /// are then not run.
        /// </summary>
        private bool DataDelete(int _rowHandle)
        {
            int _iBillPrice = 0;
            bool _bIsPromissory = false;
            string _key=GetRowKey(_rowHandle);
            double _dSavePointDif = 0;
            string _title = string.Empty;

            // A null key means no usable row sits under the handle, so the method stops before
            // anything is read or changed.
            if (_key == null)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // Row handles are the grid's own positions, so GetListIndexByRowHandle is needed to
            // reach the matching DataTable row.
            DataRow _writedRow = this.m_dtTable_Complex.Rows[this.dataGrid1.GetListIndexByRowHandle(_rowHandle)];

            // A row that carries a tax number is refused with a message, and nothing is changed.
            if (_writedRow["taxno"].ToString() != "")
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str06168);
                return false;
            }

            // These values are read now because the row is removed from m_dtTable_Complex later,
            // after the database work. Each value must parse, or an exception is thrown.
            int _iCcode = int.Parse(_writedRow["ccode"].ToString());
            double _dTotal = double.Parse(_writedRow["total"].ToString());
            int _iDealType = int.Parse(_writedRow["dealtype"].ToString());
            string _sBillNote_Code = _writedRow["billnote_code"].ToString();

            // savepoint and usepoint feed the point adjustment that runs after the stored row is
            // deleted.
            double _dSavePoint = double.Parse(_writedRow["savepoint"].ToString());
            double _dUsePoint = double.Parse(_writedRow["usepoint"].ToString());

            // _iOcode stays -1 unless the per-office balance add-on is on, and it is only used
            // under that same setting.
            int _iOcode = -1;
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                _iOcode = GMod.ConvertToInt(_writedRow["ocode"]);
            }

            // The dialog title depends on BizMode: BUY and SALE each get their own text, and every
            // other mode keeps the default.
            _title = J3Main.Properties.Resources.Str06162;
            if (this.m_BizMode == BizMode.BUY)
                _title = J3Main.Properties.Resources.Str06154;
            else if (this.m_BizMode == BizMode.SALE)
                _title = J3Main.Properties.Resources.Str06158;

            // The confirmation comes before any database write, so answering No leaves everything
            // untouched.
            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, _title, false) == MessageBoxResult.No)
            {
                return false;
            }

            // 데이터 구분이 [어음]인경우
            if (_iDealType == 3 && !RecvPayTable.Before_BillNote_Update(this.m_BizMode, _sBillNote_Code, _key, out _iBillPrice, out _bIsPromissory))
            {
                // Reached for deal type 3 when the bill-note pre-check fails. On success, that
                // call outputs the bill price and promissory flag that are used after the delete.
                return false;
            }

            // 입금/출금 row 수정 이력 쌓기
            if (!this.m_bDealTypeChangeYn)
            {
                // The history log is skipped when btnComplexSave_Click set m_bDealTypeChangeYn
                // before deleting the old row for a deal-type change.
                this.m_dbObject.WriteLog(null, this.m_BizMode, 2, int.Parse(_key), 0, DataInputPath.BASIC);
            }

            // Adds the row's total back onto the customer's running balance. A false result here
            // means no customer row was updated, and the stored row is left in place.
            if (!Before_Customers_Update_Complex(_iCcode, _dTotal))
            {
                return false;
            }

            // Mirrors the same total in the per-office customer balance: "arrear" for BUY and
            // "recvbl" for SALE. Other modes skip this step.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                switch (this.m_BizMode)
                {
                    case BizMode.BUY:
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _iCcode, _iOcode, "arrear", _dTotal);
                        break;
                    case BizMode.SALE:
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _iCcode, _iOcode, "recvbl", _dTotal);
                        break;
                }
            }

            // The stored row is deleted only after the balances were adjusted. A failure here
            // returns false, while the balance updates above stay applied.
            if (!this.m_dbObject.DeleteRow_Biz(_key, false, this.m_BizMode, true, 0, false))
            {
                return false;
            }

            // _iBillPrice stays 0 unless the deal-type-3 pre-check filled it, so the bill note is
            // only released for such rows.
            if (_iDealType == 3 && _iBillPrice > 0)
            {
                RecvPayTable.DelBillNote(_sBillNote_Code, _iBillPrice, _bIsPromissory);
            }

            // The customer's point balance gains usepoint and loses savepoint. For example,
            // usepoint 500 and savepoint 200 add 300 to cur_pt, while savepoint 200 alone
            // subtracts 200. A difference of zero makes no point update.
            _dSavePointDif = _dUsePoint - _dSavePoint;
            if (_dSavePointDif != 0)
            {
                if (!Before_Customers_CurnPoint(_iCcode, _dSavePointDif))
                {
                    return false;
                }

                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && _dSavePointDif != 0)
                {
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _iCcode, _iOcode, "pt", _dSavePointDif);
                }
            }

            FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);

            // The in-memory row is removed by key only after the database steps succeed, so a
            // failure above leaves the grid showing the row.
            GVar.Db.DataRowDelete(this.m_dtTable_Complex, _key);

            this.dataGrid1.View.Focus();

            // DeleteHandler receives the deleted key together with the current save mode.
            if (DeleteHandler != null)
            {
                DeleteHandler(_key, this.m_saveMode);
            }

            // Once the last row is gone, the shared number is cleared in the database and in
            // memory, and the table is set to null. The next RefreshSheetRow then builds a fresh
            // empty table through ComplexVirtual.
            if (this.m_dtTable_Complex.Rows.Count == 0)
            {
                this.DeleteComplexNum();

                this.m_sComplexNum = "";
                this.m_dtTable_Complex = null;
            }

            // Marks that the grid's content has changed.
            this.m_bComplexChangeYn = true;

            return true;
        }

        /// <summary>
        /// Adds _total to cur_arrear for BUY or to cur_recvbl for SALE on customer _ccode;
        /// data_updated is assigned its own value in the same statement. Other modes build no SQL
        /// and return true without touching the database. Returns false when the update reports
        /// zero or fewer affected rows, for instance when no customer has that code.
        /// </summary>
        private bool Before_Customers_Update_Complex(int _ccode, double _total)
        {
            string _sql = string.Empty;

            if (this.m_BizMode == BizMode.BUY)
            {
                _sql = "UPDATE customers SET  cur_arrear = cur_arrear + " + _total.ToString() + " , data_updated = data_updated where code = " + _ccode.ToString();
            }
            else if (this.m_BizMode == BizMode.SALE)
            {
                _sql = "UPDATE customers SET  cur_recvbl = cur_recvbl + " + _total.ToString() + " , data_updated = data_updated where code = " + _ccode.ToString();
            }

            if (_sql != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(_sql) <= 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds _dAddpt, which may be negative, to the customer's cur_pt. Returns false when no
        /// customer row was updated. When the shop add-on is on, SetShopCurPoint is then called for
        /// the same customer.
        /// </summary>
        private bool Before_Customers_CurnPoint(int _ccode, double _dAddpt)
        {
            string _sql = string.Empty;

            _sql = "UPDATE customers SET   cur_pt  = cur_pt  + " + _dAddpt.ToString() + " , data_updated = data_updated where code = " + _ccode.ToString();

            if (_sql != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(_sql) <= 0)
                {
                    return false;
                }

                if (GVar.ConfigDB.AddonShopManage)
                {
                    CustomerShopTable.SetShopCurPoint(GVar.Db, _ccode.ToString());
                }
            }

            return true;
        }

        /// <summary>
        /// dealnum_recv -> 복합번호기록 삭제
        /// </summary>
        private void DeleteComplexNum()
        {
            // Clears complexnum on every receive row (SALE) or payment row (any other mode) that
            // holds m_sComplexNum, limited to one office. The affected-row count is not checked.
            string _queryString = string.Empty;

            _queryString = "";
            if (this.m_BizMode == BizMode.SALE)
            {
                _queryString += " update receive set";
            }
            else
            {
                _queryString += " update payment set";
            }
            _queryString += " complexnum = '' ";
            _queryString += " where ";
            // Single quotes in the number are doubled so that they stay inside the SQL string
            // literal. A null number is treated as empty.
            _queryString += " complexnum = '" + (this.m_sComplexNum ?? "").Replace("'", "''") + "'";
            // With the Marsa or customer-share add-on, the office comes from m_iOcode, which
            // FindCust can set from the customer. Otherwise the logged-in user's office is used.
            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                _queryString += " and ocode = " + this.m_iOcode.ToString();
            }
            else
            {
                _queryString += " and ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            GVar.Db.ExecuteNonQuery(_queryString);
        }

        // 복합결제 저장 화면 전환
        private void btnSaveView_Click(object sender, RoutedEventArgs e)
        {
            // In edit mode, the current row first gets a complex number (a new one if it has none)
            // and is placed in the grid. The complex layout therefore opens with the edited row
            // already listed.
            if (this.m_saveMode == SaveMode.EDIT)
            {
                this.ComplexNumCreate();
                this.RefreshSheetRow();
            }

            // SetTotalDisPlay runs after the layout switch so the totals reflect the grid now
            // shown.
            this.ComplexView(true);
            this.SetTotalDisPlay();
        }

        /// <summary>
        /// Switches between the complex layout (true) and the single-entry layout (false) by
        /// resizing the window and the two grid columns and toggling the grid panel and the switch
        /// button.
        /// </summary>
        private void ComplexView(bool _ComplexYN)
        {
            if (_ComplexYN)
            {
                GridLengthConverter converter = new GridLengthConverter();

                // In the complex layout the window is 1035 wide and the main and sub columns share
                // the width in a 2 to 1.5 ratio.
                this.Width = 1035;
                this.Cdf_Main.Width = (GridLength)converter.ConvertFromString("2*");
                this.Cdf_Sub.Width = (GridLength)converter.ConvertFromString("1.5*");
                this.dcp_MoveMain.Visibility = Visibility.Visible;
                this.btnSaveView.Visibility = Visibility.Hidden;
                // chkKeepDate is restored from the form config. Only the exact text "False", which
                // is also the default when nothing is stored, leaves it unchecked; any other
                // stored text checks it.
                if (this.m_cfgForm.GetValue("chkKeepDate", false.ToString()) == false.ToString())
                {
                    this.chkKeepDate.IsChecked = false;
                }
                else
                {
                    this.chkKeepDate.IsChecked = true;
                }
            }
            else
            {
                // In the single-entry layout the window is 580 wide and the sub column collapses
                // to zero width, which hides the grid.
                GridLengthConverter converter = new GridLengthConverter();

                this.Width = 580;
                this.Cdf_Main.Width = (GridLength)converter.ConvertFromString("1*");
                this.Cdf_Sub.Width = (GridLength)converter.ConvertFromString("0");
                this.dcp_MoveMain.Visibility = Visibility.Hidden;
                this.btnSaveView.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// RecvPay.basic -> nidx를 통해 존재유무, complexnum check
        /// </summary>
        /// <param name="_Nidx"></param>
        private bool CheckComplex(string _Nidx)
        {
            // Reads complexnum for row _Nidx from MainTable into m_sComplexNum. Returns false only
            // when the row exists and its number is empty. A null result or no row returns true
            // and leaves m_sComplexNum unchanged.
            string _query = string.Empty;
            DataTable _table = null;

            _query = "select a.complexnum from " + this.MainTable + " as a where a.nidx = " + _Nidx;

            _table = GVar.Db.GetDataTable(_query);

            if (_table == null)
                return true;

            if (_table.Rows.Count == 0)
                return true;

            this.m_sComplexNum = _table.Rows[0]["complexnum"].ToString();

            if (this.m_sComplexNum == "")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 복합결제 목록 Load
        /// </summary>
        private void LoadDataComplexTable()
        {
            // With no complex number, nothing is loaded and the grid keeps its current source.
            string _query = string.Empty;
         
            if (this.m_sComplexNum == "")
            {
                return;
            }

            _query = "";
            // Selects the same column list as RefreshSheetRow and ComplexVirtual, so rows imported
            // or overwritten later line up with this table.
            _query += " select a.nidx, a.total, b.name as dealname, a.ccode, a.amount, a.dc, a.dealtype, a.billnote_code, a.savepoint, a.usepoint, a.taxno, a.ocode from  " + this.MainTable + "  as a ";
            // The inner join to code_dictionary category 6 supplies dealname. A row whose dealtype
            // has no entry in that category is left out of the result.
            _query += " inner JOIN " + GMod.GetTransTable("code_dictionary") + " b ON (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + ") ";
            _query += " where ";
            _query += " a.complexnum = '" + (this.m_sComplexNum ?? "").Replace("'", "''") + "'";
            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
            {
                _query += " and a.ocode = " + this.m_iOcode.ToString();
            }
            else
            {
                _query += " and a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            _query += " order by a.nidx, a.dealdate, a.dealtype ";
           
            // The previous table is disposed before it is replaced.
            if (this.m_dtTable_Complex != null)
            {
                this.m_dtTable_Complex.Dispose();
            }

            this.m_dtTable_Complex = GVar.Db.GetDataTable(_query);

            // The table is keyed on nidx before it is bound to the grid.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Complex, "nidx");
            this.dataGrid1.ItemsSource = this.m_dtTable_Complex;
        }

        private void btnComplexSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving is refused with a message when the tax type is ISSUED.
            if (this.m_ReceiveTaxType == ReceiveTaxType.ISSUED)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str06172);
                return;
            }

            // AssignData copies the form into m_dtTable and IsValid checks it. If either returns
            // false, nothing has been written.
            if (!AssignData())
            {
                return;
            }

            if (!IsValid())
            {
                return;
            }

            // In edit mode, the log entry for the row is written before any change is saved.
            if (this.m_saveMode == SaveMode.EDIT)
            {
                this.m_dbObject.WriteLog(this.m_dtTable, this.m_BizMode, 0, -1, 0, DataInputPath.BASIC);

                // Comparing the Original and Current dealtype of the single row detects a
                // deal-type change. In that case the flag is set, so DataDelete skips its own log,
                // and the old row goes through DeleteRow.
                if (this.m_dtTable.Rows[0]["dealtype", DataRowVersion.Original].ToString() != this.m_dtTable.Rows[0]["dealtype", DataRowVersion.Current].ToString())
                {
                    // 기존 row는 수정입력으로 남기도록 deatype값을 미리 기록하지 않는다.
                    this.m_bDealTypeChangeYn = true;
                    DeleteRow();
                }
            }

            bool _bReturn = false;

            switch (this.m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // 새로입력인경우
                    _bReturn = this.DbInsert();
                    break;
                case SaveMode.EDIT:
                    // The Original version is only discarded by AcceptChanges at the end of this
                    // method, so this repeat test gives the same answer as the one above. The
                    // edited row is inserted as a new record, and UpdateDeatype is then called
                    // with the same row.
                    if (this.m_dtTable.Rows[0]["dealtype", DataRowVersion.Original].ToString() != this.m_dtTable.Rows[0]["dealtype", DataRowVersion.Current].ToString())
                    {
                        _bReturn = this.DbInsert();

                        // 기존데이터의 dealtype 변경 flag
                        this.m_dbObject.UpdateDeatype(this.m_dtTable.Rows[0], this.m_BizMode);

                        if (this.m_dtTable_Complex != null)
                        {
                            // The selected grid row takes the nidx of the new record so that it
                            // points at the inserted row. At least one grid row must be selected
                            // here.
                            this.m_dtTable_Complex.Rows[this.dataGrid1.GetListIndexByRowHandle(this.dataGrid1.GetSelectedRowHandles()[0])]["nidx"] = this.m_dtTable.Rows[0]["nidx"];
                        }
                    }
                    else
                    {
                        _bReturn = this.DbUpdate();
                    }
                    break;
            }

            // On failure, a message is shown and the method returns before the complex number, the
            // grid or any caller is touched.
            if (!_bReturn)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // After a successful save, Save_After runs, the row joins or seeds the complex number,
            // and CallerHandler is told about the new Nidx. RefreshSheetRow then reloads the
            // stored row into the grid.
            this.m_bComplexChangeYn = true;

            // INSERT이후 후처리만으로도 수정과 동일하다.
            Save_After();

            // 복합결합
            this.ComplexNumCreate();

            if (CallerHandler != null)
            {
                CallerHandler(this.Nidx, this.m_saveMode);
            }

            RefreshSheetRow();

            // AcceptChanges makes the saved dealtype the Original value, so the next save compares
            // against what is now stored.
            this.m_dtTable.Rows[0].AcceptChanges();

            this.SetTotalDisPlay();

            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this);
        }

        /// <summary>
        /// When m_sComplexNum is empty, GetDealNum supplies a number for the current row.
        /// UpdateDealNum then writes that number onto the row, so the first saved row seeds the
        /// group and each later save joins it.
        /// </summary>
        private void ComplexNumCreate()
        {
            // 한개일때 dealnum 셋팅
            if (this.m_sComplexNum == "")
            {
                this.m_sComplexNum = this.m_dbObject.GetDealNum(GVar.Db, this.m_dtTable.Rows[0], this.m_BizMode);
            }

            // 업데이트
            this.m_dbObject.UpdateDealNum(GVar.Db, this.m_dtTable.Rows[0], this.m_BizMode, this.m_sComplexNum);
        }

        private void btnComplexNew_Click(object sender, RoutedEventArgs e)
        {
            ComplexNew();
        }

        private void ComplexNew()
        {
            // Already in add mode, so there is nothing to reset.
            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                return;
            }

            // The customer code and dealidx are captured before the row is cleared, because they
            // seed the new entry at the end. ccode must parse as an integer.
            int _icCode = int.Parse(this.m_dtTable.Rows[0]["ccode"].ToString());
            int _iDealIdx = -1;

            // An empty dealidx leaves -1, which later selects prefilling from the customer instead
            // of from a sale.
            if (this.m_dtTable.Rows[0]["dealidx"].ToString() != "")
            {
                _iDealIdx = int.Parse(this.m_dtTable.Rows[0]["dealidx"].ToString());
            }

            ChangeNewMode();

            // An Nidx of "-1" and a master index of -1 mark that no stored row backs the form.
            this.Nidx = "-1";
            this.m_iMasterIndex = -1;
            this.m_dtTable.Rows.Clear();
            this.m_dbObject.GetNewRow(this.m_dtTable);

            // The point snapshots are reset because the blank row has no earlier point values.
            this.dBfUsePoint = 0;
            this.dBFSavePoint = 0;

            // The deal-type fix checkbox comes from the form config. When it is fixed, the saved
            // deal type is restored if chkDealTypeUse is "True"; otherwise the deal type becomes
            // 0.
            if (this.m_cfgForm.GetValue("chkDealTypeFix", false.ToString()) == false.ToString())
            {
                this.chkDealTypeFix.IsChecked = false;
            }
            else
            {
                this.chkDealTypeFix.IsChecked = true;

                if (this.m_cfgForm.GetValue("chkDealTypeUse", true.ToString()) == true.ToString())
                {
                    this.cmbDealType.SelectedValue = this.m_cfgForm.GetValue("cmbDealType", "0");
                }
                else
                {
                    this.cmbDealType.SelectedValue = 0;
                }
            }

            // With chkKeepDate checked, the date in the picker carries over to the new row;
            // otherwise today's date is used.
            if (this.chkKeepDate.IsChecked == true)
            {
                this.m_dtTable.Rows[0]["dealdate"] = dtpDealdate.DateTime;
            }
            else
            {
                this.m_dtTable.Rows[0]["dealdate"] = DateTime.Today;
            }
            this.m_dtTable.Rows[0]["dealtype"] = this.cmbDealType.SelectedValue;
            this.m_dtTable.Rows[0]["input_type"] = DataInputPath.BASIC;

            // The customer is cleared here and filled again near the end from the captured code or
            // sale.
            this.m_dtTable.Rows[0]["ccode"] = DBNull.Value;
            this.txtOffset.Text = "";
            this.btnOffset.IsEnabled = false;

            // Charge and const codes reset to 0, each with the same resource text as its name.
            this.m_dtTable.Rows[0]["charge_code"] = 0;
            this.m_dtTable.Rows[0]["charge_name"] = J3Main.Properties.Resources.Str00396;
            this.m_dtTable.Rows[0]["gcode"] = 0;
            this.m_dtTable.Rows[0]["const_name"] = J3Main.Properties.Resources.Str00396;

            this.txtBNote_Amount.Text = "";
            this.txtBNote_expiredate.Text = "";
            this.txtBNote_Publisher.Text = "";
            this.txtBNote_Remarks.Text = "";

            // If RefreshData fails, the window is closed.
            if (!RefreshData())
            {
                base.Close();
                return;
            }

            Setting_DealTypeFix();

            this.AutoBankcode();
            this.AutoCardcode();

            // Without a linked sale, the previous customer is reloaded. With one, the sale data is
            // reloaded while m_bComplexAmountYn is true, and the flag is cleared right after.
            if (_iDealIdx == -1)
            {
                this.FindCust(_icCode);
            }
            else
            {
                this.m_bComplexAmountYn = true;
                this.ReFreshSaleData(_iDealIdx);
                this.m_bComplexAmountYn = false;
            }

            SetTotalDisPlay();

            // The prefilled values become the row's Original version.
            this.m_dtTable.Rows[0].AcceptChanges();
        }

        private void SetComPlexAmount()
        {
            double _dValue = 0;
            double _dComplexLastTotal = 0;
            // The deal price text must parse as a double, or an exception is thrown.
            double _dPdalteLiotal = double.Parse(this.txtDealPrice.Text.ToString());

            // The grid's totals are summed only when it has rows, so an empty or missing table
            // counts as 0.
            if (this.m_dtTable_Complex != null && this.m_dtTable_Complex.Rows.Count > 0)
            {
                _dComplexLastTotal = double.Parse(this.m_dtTable_Complex.Compute("Sum(total)", "").ToString());
            }

            // The suggested amount is what remains of the deal price, never below zero. For
            // example, a price of 100000 with grid totals of 30000 and 50000 gives 20000, and
            // totals of 120000 give "0".
            _dValue = _dPdalteLiotal - _dComplexLastTotal;

            if (_dValue > 0)
            {
                this.txtAmount.Text = _dValue.ToString();
            }
            else
            {
                this.txtAmount.Text = "0";
            }
        }

        private void MoveComplexSelectRow()
        {
            // Focuses the first grid row whose nidx equals Nidx, using the loop index as the row
            // handle. With no match, the focus is unchanged.
            for (int i = 0; i < m_dtTable_Complex.Rows.Count; i++)
            {
                if (m_dtTable_Complex.Rows[i]["nidx"].ToString() == Nidx)
                {
                    this.dataGrid1.View.FocusedRowHandle = i;
                    break;
                }
            }
        }

        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null) //  사용자의 Click 이벤트 이후로만 발생하도록한다.
            {
                return;
            }

            // Grid selection is ignored unless m_bComplexSelectYn is set.
            if (!this.m_bComplexSelectYn)
            {
                return;
            }


            string _iKey;
            DataRowView _selectedRow = e.NewItem as DataRowView;

            // A null item or an empty nidx yields an empty key, and the event is ignored.
            if (_selectedRow != null && _selectedRow.Row["nidx"].ToString() != "")
            {
                _iKey = _selectedRow.Row["nidx"].ToString();
            }
            else
            {
                _iKey = "";
            }

            if (_iKey == "")
            {
                return;
            }

            this.Nidx = _iKey;

            // From add mode, ChangeUpdateMode switches to edit and loads the row. In edit mode,
            // ComplexEdit reloads the row without changing the title or panels.
            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                ChangeUpdateMode();
                return;
            }
            else
            {
                ComplexEdit();
            }
        }

        private void ComplexEdit()
        {
            // m_dtTable is set to null before LoadDataTable loads the row for Nidx.
            this.m_dtTable = null;

            // Failure to load or refresh the row closes the window.
            if (!LoadDataTable(Nidx))
            {
                base.Close();
                return;
            }

            if (!RefreshData())
            {
                base.Close();
                return;
            }

            // Customer amounts are reloaded for the customer that RefreshData put into
            // fbCustomers.
            GetRecvPayPrice(fbCustomers.Code);

            // Editing an existing row always starts with the deal type fixed.
            chkDealTypeFix.IsChecked = true;

            Setting_DealTypeFix();
        }

        private void RefreshSheetRow()
        {
            string _queryString = string.Empty;

            _queryString = "";
            // Reads the stored row Nidx with the grid's column list plus dealnum_recv.
            _queryString = " select a.nidx, a.total, b.name as dealname, a.ccode, a.amount, a.dc, a.dealtype, a.billnote_code, a.savepoint, a.usepoint, a.taxno, a.ocode ";
            _queryString += " , dealnum_recv";
            // SALE rows also carry the extra receive columns listed here.
            if (this.m_BizMode == BizMode.SALE)
            {
                _queryString += ", bf_recvbl_back, cancel_flag, pos_close_key,ret_pair_nidx ,approvaltype, changemoney";
            }
            _queryString += " from " + this.MainTable + " as a ";
            _queryString += " inner JOIN " + GMod.GetTransTable("code_dictionary") + " b ON (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + ") ";
            _queryString += " where ";
            _queryString += " a.nidx = " + Nidx;

            _queryString += " order by a.nidx, a.dealdate, a.dealtype ";

            // When no stored row is found, the grid is left unchanged.
            DataRow _selectRow = GVar.Db.GetDataRow(_queryString);

            if (_selectRow == null)
            {
                return;
            }

            // In add mode, the row is always appended, creating an empty keyed table first if
            // needed, and the last list index is selected.
            switch (this.m_saveMode)
            {
                case SaveMode.ADDNEW:
                    {
                        if (this.m_dtTable_Complex == null)
                        {
                            this.ComplexVirtual();
                        }

                        m_dtTable_Complex.ImportRow(_selectRow);

                        this.dataGrid1.SelectedItem = this.dataGrid1.GetRowByListIndex(this.m_dtTable_Complex.Rows.Count - 1);
                        break;
                    }
                // In edit mode, the row is appended only when no table exists yet; otherwise
                // DataRowOverwrite writes it over the grid's existing copy.
                case SaveMode.EDIT:
                    if (this.m_dtTable_Complex == null)
                    {
                        this.ComplexVirtual();
                        m_dtTable_Complex.ImportRow(_selectRow);

                        this.dataGrid1.SelectedItem = this.dataGrid1.GetRowByListIndex(this.m_dtTable_Complex.Rows.Count - 1);
                    }
                    else
                    {
                        GVar.Db.DataRowOverwrite(_selectRow, this.m_dtTable_Complex);
                    }
                    break;
            }
        }

        /// <summary>
        /// 가상화
        /// </summary>
        private void ComplexVirtual()
        {
            string _queryString = string.Empty;

            _queryString = "";
            // Uses the grid's column list and join with a filter on nidx = -1, to get the same
            // column layout as LoadDataComplexTable.
            _queryString = " select a.nidx, a.total, b.name as dealname, a.ccode, a.amount, a.dc, a.dealtype, a.billnote_code, a.savepoint, a.usepoint, a.taxno, a.ocode from  " + this.MainTable + "  as a ";
            _queryString += " inner JOIN " + GMod.GetTransTable("code_dictionary") + " b ON (a.dealtype = b.code AND b.cate_code = 6" + GMod.GetTransWhr("b") + ") ";
            _queryString += " where ";
            _queryString += " a.nidx = -1";
            _queryString += " order by a.nidx, a.dealdate, a.dealtype ";

            // Any previous table is disposed before the new one is bound and keyed on nidx.
            if (this.m_dtTable_Complex != null)
            {
                this.m_dtTable_Complex.Dispose();
            }

            this.m_dtTable_Complex = GVar.Db.GetDataTable(_queryString);

            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Complex, "nidx");
            this.dataGrid1.ItemsSource = this.m_dtTable_Complex;
        }

        private void SetResult(int m_key, bool m_SaleYN)
        {
            // m_SaleYN true means m_key is a dealidx from the sale or buy list. False means it is
            // a customer code, which goes through FindCust.
            if (m_BizMode == BizMode.SALE)
            {
                if (m_SaleYN)
                {
                    //판매리스트에서 넘어온경우
                    if (!this.CheckResult(m_key))
                    {
                        // Reached when no stored row is linked to the sale yet. The form then
                        // stays a new entry, prefilled from that sale.
                        this.txtSaleNum.Text = m_key.ToString();
                        this.ReFreshSaleData(m_key);

                        // The project finder is limited to the chosen customer. A pending
                        // m_ProjectCode is applied once and then reset to -1.
                        if (m_bProjectUseYn == true)
                        {
                            this.m_parm_Project.CCode = int.Parse(fbCustomers.Code);
                            this.fbProject.Parms = m_parm_Project;

                            this.fbProject.ClearTextAndCode();
                            if (this.m_ProjectCode != -1)
                            {
                                this.fbProject.FindNameByCode(this.m_ProjectCode.ToString(), GVar.Db);
                                this.m_ProjectCode = -1;
                            }
                        }

                        SetBaseBankCode();
                    }
                    else
                    {
                        // CheckResult found stored rows for the sale and already switched to edit
                        // mode, so nothing else is prefilled.
                        return;
                    }
                }
                else
                {
                    // 거래명세서/청구서에서 넘어온경우
                    this.ComplexView(false);

                    // A default DateTime (0001-01-01) means no date was passed. A given date is
                    // applied to the picker once and then reset.
                    if (this.m_bDealdateParam.ToString("yyyy-MM-dd") != "0001-01-01")
                    {
                        this.dtpDealdate.EditValue = this.m_bDealdateParam;
                        this.m_bDealdateParam = new DateTime();
                    }
                    this.FindCust(m_key);
                    SetBaseBankCode();
                }
            }
            else if (this.m_BizMode == BizMode.BUY)
            {
                // The BUY branch follows SALE without the project step.
                if (m_SaleYN)
                {
                    //구매리스트에서 넘어온경우
                    if (!CheckResult(m_key))
                    {
                        this.txtSaleNum.Text = m_key.ToString();
                        ReFreshSaleData(m_key);
                        SetBaseBankCode();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    //거래명세서에서 넘어온경우
                    ComplexView(false);
                    // Same one-time date hand-off as in the SALE branch.
                    if (this.m_bDealdateParam.ToString("yyyy-MM-dd") != "0001-01-01")
                    {
                        this.dtpDealdate.EditValue = this.m_bDealdateParam;
                        this.m_bDealdateParam = new DateTime();
                    }
                    FindCust(m_key);
                    SetBaseBankCode();
                }
            }
        }

        /// <summary>
        /// key = dealidx로 판매목록으로부터 받는다.
        /// </summary>
        /// <param name="_iKey"></param>
        /// <returns></returns>
        private bool CheckResult(int _iKey)
        {
            // Looks up stored rows linked to dealidx _iKey. With none, the number is cleared, the
            // single layout is shown and false is returned.
            DataTable _table = CheckDataTable(_iKey).Copy();

            if (_table == null)
            {
                this.m_sComplexNum = "";
                this.ComplexView(false);

                return false;
            }
            if (_table.Rows.Count == 0)
            {
                this.m_sComplexNum = "";
                this.ComplexView(false);

                return false;
            }
            else if (_table.Rows.Count > 1)
            {
                // With more than one linked row, the first row and its complexnum are used with
                // the complex layout. For example, a sale with three receipt rows opens on the
                // first of them.
                this.Nidx = _table.Rows[0]["nidx"].ToString();
                this.m_sComplexNum = _table.Rows[0]["complexnum"].ToString();
                this.ComplexView(true);
            }
            else
            {
                // With exactly one linked row, it is edited on its own with no complex number.
                this.Nidx = _table.Rows[0]["nidx"].ToString();
                this.m_sComplexNum = "";
                this.ComplexView(false);
            }

            // Both matched cases switch to edit mode for Nidx and return true.
            this.ChangeUpdateMode();
            return true;
        }

        /// <summary>
        /// 기존판매내역테이블과 연결되므로 1개일때 nidx & complexnum row 1개 반환
        /// </summary>
        /// <param name="_iKey"></param>
        /// <returns></returns>
        private DataTable CheckDataTable(int _iKey)
        {
            // Returns the nidx and complexnum of each row whose dealidx equals _iKey.
            string _queryString = string.Empty;

            _queryString = "";
            _queryString = "select a.nidx, a.complexnum from ";

            // SALE reads receive and BUY reads payment.
            if (this.m_BizMode == BizMode.SALE)
            {
                _queryString += " receive as a";
            }
            else if (this.m_BizMode == BizMode.BUY)
            {
                _queryString += " payment as a";
            }

            _queryString += " where";
            _queryString += " a.dealidx  = " + _iKey.ToString();

            return GVar.Db.GetDataTable(_queryString);
        }

        private void ChangeUpdateMode()
        {
            // The mode is set to EDIT before LoadDataTable runs. Failure to load or refresh closes
            // the window.
            this.m_dtTable = null;
            this.m_saveMode = SaveMode.EDIT;
            if (!LoadDataTable(Nidx))
            {
                base.Close();
                return;
            }
            // The title swaps Str06198 for Str06197, the reverse of the swap in ChangeNewMode.
            this.Title = this.Title.Replace(J3Main.Properties.Resources.Str06198, J3Main.Properties.Resources.Str06197);

            // The add-only checkboxes and start-location panel are hidden and the tax-bill panel
            // is shown.
            this.chkContinueSave.Visibility = Visibility.Hidden;
            this.chkKeepData.Visibility = Visibility.Hidden;
            this.dcp_Taxbill.Visibility = Visibility.Visible;
            dcp_StartLocation.Visibility = Visibility.Hidden;
            if (!RefreshData())
            {
                base.Close();
                return;
            }
            // Customer amounts are loaded for the customer that RefreshData set, and the deal type
            // is fixed.
            GetRecvPayPrice(fbCustomers.Code);

            chkDealTypeFix.IsChecked = true;

            Setting_DealTypeFix();
        }

        private void ChangeNewMode()
        {
            // Already in add mode, so the title is not swapped a second time.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                return;
            }

            this.m_saveMode = SaveMode.ADDNEW;
            this.Title = this.Title.Replace(J3Main.Properties.Resources.Str06197, J3Main.Properties.Resources.Str06198);

            // The bill-note finder stays disabled until FindCust enables it for a chosen customer,
            // and the deal type becomes editable.
            this.fbBNote.IsEnabled = false;
            this.cmbDealType.IsEnabled = true;
            this.chkDealTypeFix.IsEnabled = true;
        }

        #region 거래처 선택시 Save 데이터에 옮겨주기 - Old
        private void FindCust(int _ikey)
        {
            // Loads the customer with code _ikey. When there is no such customer, a message is
            // shown and the form is left as it is.
            string _queryString = "  SELECT code, comp_name, comp_alias, biztype FROM customers ";
            _queryString += " WHERE code = " + _ikey;

            DataTable fTable = GVar.Db.GetDataTable(_queryString);

            if (fTable.Rows.Count > 0)
            {
                DataRow row = fTable.Rows[0];

                string code = row["code"].ToString();
                string name = row["comp_name"].ToString();
                int bizType = int.Parse(row["biztype"].ToString());

                this.fbCustomers.SetTextCode(code, name);

                if (m_bProjectUseYn == true)
                {
                    this.m_parm_Project.CCode = int.Parse(fbCustomers.Code);
                    this.fbProject.Parms = m_parm_Project;

                    this.fbProject.ClearTextAndCode();
                    if (this.m_ProjectCode != -1)
                    {
                        this.fbProject.FindNameByCode(this.m_ProjectCode.ToString(), GVar.Db);
                        this.m_ProjectCode = -1;
                    }
                }

                // With m_bUniqueYn set, m_iOcode takes the customer's office, which the add-on
                // office filters in this class then use.
                if (this.m_bUniqueYn)
                {
                    this.m_iOcode = CustomersTable.GetOcode(GVar.Db, GMod.ConvertToInt(code));
                }

                // After the customer is set, point setup, balances, totals and bill-note
                // parameters are refreshed in this order, and the bill-note finder is enabled.
                SetPointIndex();

                GetRecvPayPrice(code);

                DispTotal();

                this.m_parm_bill.M_Ccode = int.Parse(code);
                this.m_parm_bill.M_Ccode_name = fbCustomers.Text;

                this.fbBNote.IsEnabled = true;

                SetSavePoint();
            }
            else
            {
                MessageBox.Show(J3Main.Properties.Resources.Str06199, J3Main.Properties.Resources.Str01055);
            }
        }
        #endregion

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click acts.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }

            // The key comes from the focused row handle; a null or empty key is ignored.
            string _sKey = GetRowKey(this.dataGrid1.View.FocusedRowHandle);

            if (_sKey == null)
            {
                return;
            }

            if (_sKey == "")
            {
                return;
            }

            this.Nidx = _sKey;

            // Same dispatch as a grid selection change, but without the m_bComplexSelectYn check.
            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                ChangeUpdateMode();
                return;
            }
            else
            {
                ComplexEdit();
            }
        }

        private void AutoBankcode()
        {
            string _query = string.Empty;
            int _ibankCount = 0;
            DataTable _table = null;

            // Auto-selection applies only to deal type 2 and, below, only in add mode.
            if (int.Parse(this.cmbDealType.SelectedValue.ToString()) != 2)
            {
                return;
            }

            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                // With a customer chosen, SetBaseBankCode is tried first, and a bankbook it fills
                // is kept.
                if (this.fbCustomers.Code != "")
                {
                    this.SetBaseBankCode();

                    if (this.fbBankbook.Code != "")
                    {
                        return;
                    }
                }

                // Counts the office's bankbooks that are not hidden, using the same office rule as
                // DeleteComplexNum.
                if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
                {
                    _query = "SELECT COUNT(*) AS cnt FROM bankbook WHERE ocode = " + this.m_iOcode.ToString();
                }
                else
                {
                    _query = "SELECT COUNT(*) AS cnt FROM bankbook WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
                _query += " AND hidden = 0";
                _ibankCount = GMod.ConvertToInt(GVar.Db.ExecuteScalar(_query).ToString());

                // A single visible bankbook is chosen outright. With none, nothing is selected.
                if (_ibankCount == 1)
                {
                    if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
                    {
                        _query = "SELECT nidx, name FROM bankbook WHERE ocode = " + this.m_iOcode.ToString();
                    }
                    else
                    {
                        _query = "SELECT nidx, name FROM bankbook WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    }
                    _query += " AND hidden = 0";
                    _table = GVar.Db.GetDataTable(_query);

                    if (_table != null && _table.Rows.Count == 1)
                    {
                        this.fbBankbook.SetTextCode(_table.Rows[0]["nidx"].ToString(), _table.Rows[0]["name"].ToString());
                    }
                }
                else if (_ibankCount > 1)
                {
                    //바로 계좌자동선택
                    if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
                    {
                        // With several visible bankbooks, the one marked fixyn = 1 is chosen when
                        // it is the only one marked. For example, three visible accounts with one
                        // fixed select that one, while two fixed select none.
                        _query = "SELECT nidx, name FROM bankbook WHERE ocode = " + this.m_iOcode.ToString();
                    }
                    else
                    {
                        _query = "SELECT nidx, name FROM bankbook WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    }
                    _query += " AND fixyn = 1";
                    _query += " AND hidden = 0";
                    _table = GVar.Db.GetDataTable(_query);

                    if (_table != null)
                    {
                        if (_table.Rows.Count == 1)
                        {
                            this.fbBankbook.SetTextCode(_table.Rows[0]["nidx"].ToString(), _table.Rows[0]["name"].ToString());
                        }
                        else
                        {
                            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
                            {
                                _query = "SELECT nidx, name FROM bankbook WHERE ocode = " + this.m_iOcode.ToString();
                            }
                            else
                            {
                                _query = "SELECT nidx, name FROM bankbook WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
                            }
                            _query += " AND hidden = 0";
                            _table = GVar.Db.GetDataTable(_query);

                            if (_table != null && _table.Rows.Count == 1)
                            {
                                this.fbBankbook.SetTextCode(_table.Rows[0]["nidx"].ToString(), _table.Rows[0]["name"].ToString());
                            }
                        }
                    }
                }
            }
        }

        private void chkAmountSkip_Click(object sender, RoutedEventArgs e)
        {
            // The check state is stored as its text, "True" or "False".
            this.m_cfgForm.SetValue("chkAmountSkip", this.chkAmountSkip.IsChecked.ToString());

            // When checked, Tab skips the amount box.
            if (this.chkAmountSkip.IsChecked == true)
            {
                this.txtAmount.IsTabStop = false;
            }
            else
            {
                this.txtAmount.IsTabStop = true;
            }
        }

        private void chkDcSkip_Click(object sender, RoutedEventArgs e)
        {
            // The check state is stored the same way as for the amount skip.
            this.m_cfgForm.SetValue("chkDcSkip", this.chkDcSkip.IsChecked.ToString());

            // When checked, Tab skips the discount box.
            if (this.chkDcSkip.IsChecked == true)
            {
                this.txtDc.IsTabStop = false;
                this.txtDc_rate.IsTabStop = false;
            }
            else
            {
                this.txtDc.IsTabStop = true;
                this.txtDc_rate.IsTabStop = false;
            }
        }
    }
    #endregion
}
