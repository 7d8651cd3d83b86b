/*
 * Turns the rows picked in the selection grid into tax-invoice records and undoes them again.
 * PrnTaxNO writes one sale_tax_m master per run of consecutive rows that share a customer code,
 * deal month and tax_name, and one sale_tax_d line per row. Receive_Check and Sale_Check then put
 * the new master id into receive.taxno and sale_d.taxno. The VAT radio buttons and the cell
 * editors recompute sup_amt, vat and tot_amt in m_dtTable_Select from the *_back columns.
 * UnPrnTaxNO and UnTempPrnTaxNO delete invoices, the second one using the ids and table copy that
 * PrnTaxNO keeps in m_sPrnno and m_dtTable_Select_Back.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;


namespace J3Main
{
    /// <summary>
    /// ReceiveTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiveTaxManageUC : MdiChildCommon
    {

        /// <summary>
        /// Stores the grid mode in the form config first, so the query started by the simulated
        /// btnQuery click runs under the new summary or detail setting.
        /// </summary>
        private void rdoGrid_Sum_Click(object sender, RoutedEventArgs e)
        {
            SetRdoGridNum();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void rdoGrid_Detail_Click(object sender, RoutedEventArgs e)
        {

            SetRdoGridNum();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// Always writes both keys as a complementary True/False pair; if neither radio is checked,
        /// nothing is written and the stored values stay as they were.
        /// </summary>
        private void SetRdoGridNum()
        {
            if (rdoGrid_Sum.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoGrid_Sum", "True");
                m_cfgForm.SetValue("rdoGrid_Detail", "False");
            }
            else if (rdoGrid_Detail.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoGrid_Sum", "False");
                m_cfgForm.SetValue("rdoGrid_Detail", "True");
            }
        }
        /// <summary>
        /// Removes the selected rows from m_dtTable_Select by their mkey values; it never touches
        /// the database tables.
        /// </summary>
        private void Delete_Selected()
        {
            string _Selections = string.Empty;
            int _icount = 0;
            // With no selection, it returns before any key list is built, so an empty string is
            // never split and passed on as a key.
            if (dataGrid1_Select.SelectedItems.Count == 0) { return; }
            foreach (DataRowView _drowv in dataGrid1_Select.SelectedItems)
            {
                _icount++;
                if (_icount == dataGrid1_Select.SelectedItems.Count)
                {
                    _Selections += string.Format("{0}", _drowv.Row["mkey"].ToString());
                }
                else
                {
                    _Selections += string.Format("{0},", _drowv.Row["mkey"].ToString());
                }
            }
            // Every entry except the last gets a trailing comma, so splitting yields exactly one
            // mkey per selected row; three rows with keys 5, 8 and 9 give "5,8,9".
            string[] _split_Selections = _Selections.Split(',');
            for (int i = 0; i < _split_Selections.Length; i++)
            {
                // The flag is false only while each DataRowDelete runs and is set back to true at
                // once, so the rows left behind are read with the flag true again.
                m_bSelectSumViewYn = false;
                GVar.Db.DataRowDelete(m_dtTable_Select, _split_Selections[i]);
                m_bSelectSumViewYn = true;
            }
        }
        /// <summary>
        /// Returns true only if every selected row got its detail line and its receive update. An
        /// early return leaves the sale_tax_m rows already inserted in place, with their ids listed
        /// in m_sPrnno.
        /// </summary>
        private bool PrnTaxNO(bool bDelLine = true)
        {
            bool bResult = false;
            string _clcode = "";
            string _code = "";
            string _remarks = "";
            int _Code, _Code_preview;
            string vNow, _dealyear_before_yn, _dealyear_yn, _category;
            string _strQuery = string.Empty;
            string _Selections = string.Empty;
            double douQty = 0.0, douPrice = 0.0, douSupAmt = 0.0, douVat = 0.0, douAmt = 0.0;

            // Keeps a full copy of the selection table from before any row is removed, so
            // UnTempPrnTaxNO can put the grid back after deleting the invoices made here.
            m_dtTable_Select_Back = null;
            m_dtTable_Select_Back = m_dtTable_Select.Copy();

            // -1 marks that no master row exists yet; it makes the first row always open a group
            // and lets _bFirstTax tell the first group from later ones.
            _Code_preview = -1;

            vNow = "";
            _dealyear_before_yn = "";
            int iTaxSn;
            int iPrnCnt = 0;
            iTaxSn = 0;
            m_sPrnno = string.Empty;
            m_sPrnno_Succ = string.Empty;

            int iPrnStart = 0;
            int iPrnNo_End = 0;
            int iLogCnt = 0;

            // Taken once, so every invoice in this run and the single log entry share the same
            // issue timestamp.
            sIssueTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            MjWpfForms.ProgressDialog _ProgressDialog;
            _ProgressDialog = new MjWpfForms.ProgressDialog();
            _ProgressDialog.Show(this.Owner, J3Main.Properties.Resources.Str06077, double.Parse(dataGrid1_Select.SelectedItems.Count.ToString()));

            foreach (DataRowView _dtRow in dataGrid1_Select.SelectedItems)
            {
                _ProgressDialog.Increase();
                System.Threading.Thread.Sleep(1);
                _clcode = _dtRow.Row["code"].ToString();
                _Code = int.Parse(_dtRow.Row["code"].ToString());
                // Only the year and month of dealdate are kept, so rows from different days of one
                // month can share an invoice.
                _dealyear_yn = DateTime.Parse(_dtRow.Row["dealdate"].ToString()).ToString("yyyyMM");
                _remarks = _dtRow.Row["tax_name"].ToString();

                _category = _dtRow.Row["tax_yn"].ToString();

                //품목
                douQty = double.Parse(_dtRow.Row["qty"].ToString());
                douPrice = double.Parse(_dtRow.Row["price"].ToString());
                douSupAmt = double.Parse(_dtRow.Row["sup_amt"].ToString());
                douVat = double.Parse(_dtRow.Row["vat"].ToString());
                douAmt = double.Parse(_dtRow.Row["tot_amt"].ToString());

                // A new master is opened whenever the code string, the parsed code, the deal month
                // or tax_name differs from the previous row. Grouping follows grid order only, so
                // two rows of one customer with another customer between them produce two
                // invoices.
                if (_clcode != _code || _Code != _Code_preview || _dealyear_yn != vNow || _remarks != _dealyear_before_yn)
                {
                    // Captured before _Code_preview is overwritten, because after that it can no
                    // longer tell whether this is the first group.
                    bool _bFirstTax = _Code_preview == -1;
                    _code = _clcode;
                    _Code_preview = _Code;
                    vNow = _dealyear_yn;
                    _dealyear_before_yn = _remarks;
                    iPrnCnt = 0;
                    // With chkAutoSn unchecked, the first invoice takes the serial numbers exactly
                    // as typed, and SetStartSerial runs only before the second and later invoices.
                    // With it checked, SetStartSerial runs before every invoice, including the
                    // first.
                    if (chkAutoSn.IsChecked == false)
                    {
                        if (!_bFirstTax)
                        {
                            SetStartSerial();
                        }
                    }
                    else
                    {
                        SetStartSerial();
                    }

                    long _lTaxSn, _lBookNo, _lIsueNo;
                    // All three serial boxes must parse as long, or the run stops; masters already
                    // inserted in this loop stay in the database.
                    if (!long.TryParse(txtTaxSn.Text.Trim(), out _lTaxSn)
                        || !long.TryParse(txtBookNo.Text.Trim(), out _lBookNo)
                        || !long.TryParse(txtIsueNo.Text.Trim(), out _lIsueNo))
                    {
                        _ProgressDialog.Close();
                        return false;
                    }

                    // Text columns are passed through ToSqlText, while numbers and flags are
                    // appended as they are. The immd_yn and blank values and the three empty e-tax
                    // fields are fixed for every invoice written here.
                    _strQuery = "INSERT INTO sale_tax_m ( ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate, ";
                    _strQuery += "issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason, ";
                    _strQuery += "data_created, data_creator,data_updater) VALUES (";
                    _strQuery += this.m_sOcode;
                    _strQuery += ", " + _lTaxSn.ToString();
                    _strQuery += ", " + _lBookNo.ToString();
                    _strQuery += ", " + _lIsueNo.ToString();
                    _strQuery += ", " + 2.ToString();
                    _strQuery += ", " + _category;
                    _strQuery += ", " + _Code_preview.ToString();
                    // An explicit write date wins. Otherwise a deal in the current month gets
                    // today's date, and a deal in an earlier month gets the last day of that deal
                    // month through DateTimeUtil.LastDayOfMonthToString.
                    if (m_bWritedate_yn)
                    {
                        _strQuery += ", '" + m_dWritedate.ToString("yyyy-MM-dd") + "'";
                    }
                    else
                    {
                        if (System.DateTime.Today.ToString("yyyyMM") == DateTime.Parse(_dtRow.Row["dealdate"].ToString()).ToString("yyyyMM"))
                        {
                            _strQuery += ", '" + System.DateTime.Today.ToString("yyyy-MM-dd") + "'";
                        }
                        else
                        {
                            _strQuery += ", '" + DateTimeUtil.LastDayOfMonthToString(DateTime.Parse(_dtRow.Row["dealdate"].ToString())) + "'";
                        }
                    }
                    _strQuery += ", NOW()";
                    _strQuery += ", " + 0.ToString();
                    _strQuery += ", '" + ToSqlText(_dtRow.Row["remarks"].ToString()) + "'";
                    _strQuery += ", " + m_iRecveid_yn.ToString();
                    _strQuery += ", " + m_iCard_yn.ToString();
                    _strQuery += ", ''";
                    _strQuery += ", ''";
                    _strQuery += ", ''";
                    _strQuery += ", NOW()";
                    _strQuery += ", " + GVar.LoginUser.UserCode.ToString();
                    _strQuery += ", " + GVar.LoginUser.UserCode.ToString();
                    _strQuery += " )";

                    if (GVar.Db.ExecuteNonQuery(_strQuery) <= 0)
                    {
                        _ProgressDialog.Close();
                        return false;
                    }

                    // The id of the master just inserted becomes midx for the detail lines and the
                    // taxno written into receive and sale_d.
                    iTaxSn = m_dbObject.GetLastID();

                    // Each id is prefixed with a comma, so m_sPrnno always starts with a comma;
                    // UnTempPrnTaxNO skips the empty first entry this creates.
                    m_sPrnno += string.Format(",{0}", iTaxSn);
                    bResult = true;

                    #region Log
                    // Only the first and last master ids are kept for the log, so the log records
                    // a range plus a count rather than each id.
                    iLogCnt++;

                    if (iLogCnt == 1)
                    {
                        iPrnStart = iTaxSn;
                    }
                    iPrnNo_End = iTaxSn;

                    #endregion
                }
                else
                {
                    // For a row that joins the current invoice, a non-empty remarks value
                    // overwrites the master's remarks, so the last non-empty remark in a group is
                    // the one stored.
                    if (iTaxSn != 0)
                    {
                        if (_dtRow.Row["remarks"].ToString() != "")
                        {
                            _strQuery = string.Empty;
                            _strQuery = "update sale_tax_m set";
                            _strQuery += " remarks = '" + ToSqlText(_dtRow.Row["remarks"].ToString()) + "'";
                            _strQuery += " where ";
                            _strQuery += " midx = " + iTaxSn.ToString();

                            GVar.Db.ExecuteNonQuery(_strQuery);
                        }
                    }
                }

                // The counter is reset to 0 when a new master opens, so seq runs 1, 2, 3 within
                // each invoice.
                iPrnCnt++;

                _strQuery = string.Empty;
                _strQuery = "INSERT INTO sale_tax_d ( midx, seq, dealdate, pname, pnorm, unit, ";
                _strQuery += "qty, price, sup_amt, vat, remarks, ";
                _strQuery += "data_created, data_creator,data_updater) VALUES (";
                _strQuery += " " + iTaxSn.ToString();
                _strQuery += ", " + iPrnCnt.ToString();
                // The detail date follows the same precedence as the master write date, except
                // that in non-summary mode each line keeps its own deal date.
                if (m_bDealdate_yn)
                {
                    _strQuery += ", '" + m_dDealdate.ToString("yyyy-MM-dd") + "'";
                }
                else
                {
                    // In summary mode a line stands for several receive rows, so it gets the same
                    // current-day or month-end date as the master instead of one deal date.
                    if (m_bPrnSum)
                    {
                        if (System.DateTime.Today.ToString("yyyyMM") == DateTime.Parse(_dtRow.Row["dealdate"].ToString()).ToString("yyyyMM"))
                        {
                            _strQuery += ", '" + System.DateTime.Today.ToString("yyyy-MM-dd") + "'";
                        }
                        else
                        {
                            _strQuery += ", '" + DateTimeUtil.LastDayOfMonthToString(DateTime.Parse(_dtRow.Row["dealdate"].ToString())) + "'";
                        }


                    }
                    else
                    {
                        _strQuery += ", '" + DateTime.Parse(_dtRow.Row["dealdate"].ToString()).ToString("yyyy-MM-dd") + "'";
                    }

                }

                _strQuery += ", '" + ToSqlText(_dtRow.Row["pname"].ToString()) + "'";
                _strQuery += ", '" + ToSqlText(_dtRow.Row["pnorm"].ToString()) + "'";
                _strQuery += ", '" + ToSqlText(_dtRow.Row["unit"].ToString()) + "'";
                _strQuery += ", " + douQty.ToString();
                _strQuery += ", " + douPrice.ToString();
                _strQuery += ", " + douSupAmt.ToString();
                _strQuery += ", " + douVat.ToString();
                _strQuery += ", '" + ToSqlText(_dtRow.Row["remarks_det"].ToString()) + "'";
                _strQuery += ", NOW()";
                _strQuery += ", " + GVar.LoginUser.UserCode.ToString();
                _strQuery += ", " + GVar.LoginUser.UserCode.ToString();
                _strQuery += " )";

                if (GVar.Db.ExecuteNonQuery(_strQuery) <= 0)
                {
                    _ProgressDialog.Close();
                    return false;
                }

                bResult = true;

                //근거 디테일 테이블 업데이트
                if (!Receive_Check(_dtRow, iTaxSn))
                {
                    // On the first failed receive update the loop stops; this row's mkey is not
                    // added, so it and all later rows stay in the selection grid.
                    bResult = false;
                    break;
                }
                // Only rows whose detail insert and receive update both succeeded are collected
                // for removal from the grid.
                _Selections += string.Format(",{0}", _dtRow.Row["mkey"].ToString());
                bResult = true;
            }
            _ProgressDialog.Close();

            // The log is written only when at least one master was created, and only when the loop
            // ran to completion or stopped through the break.
            if (iLogCnt > 0)
            {
                m_dbObject.WriteInnerPrnLog(iLogCnt, iPrnStart, iPrnNo_End, sIssueTime);
            }

            // Passing bDelLine false keeps the processed rows in the selection grid; otherwise
            // they are dropped from m_dtTable_Select in a second progress pass.
            if (bDelLine && _Selections != string.Empty)
            {
                // Substring(1) drops the leading comma that every appended key brings with it.
                string[] _split_Selections = _Selections.Substring(1).Split(',');
                _ProgressDialog = new MjWpfForms.ProgressDialog();
                _ProgressDialog.Show(this.Owner, J3Main.Properties.Resources.Str06078, double.Parse(_split_Selections.Length.ToString()));
                for (int i = 0; i < _split_Selections.Length; i++)
                {
                    _ProgressDialog.Increase();
                    m_bSelectSumViewYn = false;
                    GVar.Db.DataRowDelete(m_dtTable_Select, _split_Selections[i]);
                    m_bSelectSumViewYn = true;
                }
                _ProgressDialog.Close();
            }
            return bResult;
        }
        /// <summary>
        /// Stamps _iNewCode into receive.taxno for the rows behind one grid row, then passes each
        /// distinct dealidx to Sale_Check. It returns false when the update touches no row, and in
        /// that case no sale is stamped.
        /// </summary>
        private bool Receive_Check(DataRowView _rowv, int _iNewCode)
        {
            bool bResult = false;
            string _strQuery = string.Empty;
            string _strQuerysel = string.Empty;
            DataTable dt = null;

            string _cond;

            // The shared filter accepts only receive rows that have no taxno yet, ret_pair_nidx 0,
            // dealtype other than 1 and approvaltype 0 or 4. They are narrowed either to the
            // single m_ReceiveUpdateNo row or to the screen's date range and office.
            _cond = "";
            _cond = " where";
            _cond += " a.taxno is null AND a.ret_pair_nidx = 0 AND a.dealtype <> 1";
            _cond += " AND a.approvaltype IN (0, 4) ";

            if (m_ReceiveUpdateNo != -1)
                _cond += " and a.nidx = " + m_ReceiveUpdateNo.ToString();
            else
            {
                _cond += string.Format(" and a.dealdate between '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);
                if (this.cmbOffice.SelectedValue != null)
                    _cond += string.Format(" AND a.ocode = {0}", this.cmbOffice.SelectedValue);
            }

            // In summary mode one grid row stands for every matching receive row of that customer
            // code, so all of them get the taxno, except the nidx values listed in
            // m_sCheckCondition.
            if (rdoGrid_Sum.IsChecked == true)
            {
                _strQuery = "";
                _strQuery = " update receive as a ";
                _strQuery += " set ";
                _strQuery += " a.taxno = " + _iNewCode.ToString();
                _strQuery += _cond;
                _strQuery += " and a.ccode = " + int.Parse(_rowv.Row["code"].ToString()).ToString();
                if (m_sCheckCondition != "")
                { _strQuery += " and a.nidx not in (" + m_sCheckCondition + ")"; }

                // The dealidx list is read with the same filter before the update, because once
                // taxno is set the "a.taxno is null" condition would no longer find those rows.
                _strQuerysel = "";
                _strQuerysel = " select a.dealidx from  receive as a";
                _strQuerysel += _cond;
                _strQuerysel += " and a.ccode = " + int.Parse(_rowv.Row["code"].ToString()).ToString();
                _strQuerysel += " and a.dealidx is not null ";
                if (m_sCheckCondition != "")
                { _strQuerysel += " and a.nidx not in (" + m_sCheckCondition + ")"; }
                _strQuerysel += " group by a.dealidx ";
            }
            // In detail mode the update hits exactly one receive row by nidx, without the shared
            // filter; only the dealidx lookup uses the filter.
            if (rdoGrid_Detail.IsChecked == true)
            {
                _strQuery = "";
                _strQuery = " update receive as a set";
                _strQuery += " a.taxno = " + _iNewCode.ToString();
                _strQuery += " where";
                _strQuery += " a.nidx = " + int.Parse(_rowv.Row["nidx"].ToString()).ToString();

                _strQuerysel = "";
                _strQuerysel = " select a.dealidx from receive as a";
                _strQuerysel += _cond;
                _strQuerysel += " and a.nidx = " + int.Parse(_rowv.Row["nidx"].ToString()).ToString();
                _strQuerysel += " and a.dealidx is not null ";
                _strQuerysel += " group by a.dealidx ";
            }

            // The select has to run before the update, as noted above, or it would return no
            // dealidx.
            dt = GVar.Db.GetDataTable(_strQuerysel, true, false);

            // Zero affected rows counts as failure, so PrnTaxNO stops at this grid row and keeps
            // it in the grid.
            if (GVar.Db.ExecuteNonQuery(_strQuery) <= 0) return false;

            bResult = true;

            // Each dealidx appears once because of the group by, so Sale_Check runs once per sale.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    Sale_Check(int.Parse(dr["dealidx"].ToString()) , _iNewCode);
                }
            }

            // Runs only on success, after receive and sale_d have both been updated.
            this.SendDataChangedMsg();

            return bResult;
        }
        /// <summary>
        /// Writes the taxno into every sale_d line of one sale, but only if none of its lines
        /// carries a taxno yet; a sale that is already partly invoiced is left unchanged.
        /// </summary>
        private void Sale_Check(int _idealidx, int _iTaxno)
        {
            string _strQuery = string.Empty;

            //1-2.계산서처리여부체크
            _strQuery = "";
            _strQuery += " select count(*) from sale_m as m ";
            _strQuery += " inner join sale_d as d on (m.midx = d.midx and d.taxno is not null) ";
            _strQuery += " where ";
            _strQuery += " m.midx = " + _idealidx.ToString();
            // A count of zero means no detail line of this sale has a taxno.
            if (int.Parse(GVar.Db.ExecuteScalar(_strQuery,false)) == 0)
            {
                //2.계산서정보 업데이트(계산서번호)
                _strQuery = "";
                _strQuery = " update sale_d set";
                _strQuery += " taxno = " + _iTaxno.ToString();
                _strQuery += " where";
                _strQuery += " midx = " + _idealidx.ToString();
                GVar.Db.ExecuteNonQuery(_strQuery);
            }


         }
        /// <summary>
        /// Saves the current type before reading the radios, so SetVatTypeBefore can undo the
        /// change when the user declines to recalculate. 1, 2 and 3 map to the Empty, In and Out
        /// radios.
        /// </summary>
        private void SetCfgForm_VatType()
        {
            m_vattype_before = m_vattype;

            if (rdoVatType_Empty.IsChecked == true)
            { m_vattype = 1; }
            else if (rdoVatType_In.IsChecked == true)
            { m_vattype = 2; }
            else if (rdoVatType_Out.IsChecked == true)
            { m_vattype = 3; }
        }

        /// <summary>
        /// Puts back both m_vattype and the checked radio, so the screen and the field agree again.
        /// </summary>
        private void SetVatTypeBefore()
        {
            m_vattype = m_vattype_before;
            if (m_vattype_before == 1)
            { rdoVatType_Empty.IsChecked = true; }
            else if (m_vattype_before == 2)
            { rdoVatType_In.IsChecked = true; }
            else if (m_vattype_before == 3)
            { rdoVatType_Out.IsChecked = true; }
        }
        /// <summary>
        /// The three VAT radio handlers share one pattern: record the new type, return quietly when
        /// there are no rows, and otherwise ask before recalculating. Answering No restores the
        /// previous type and radio.
        /// </summary>
        private void rdoVatType_Empty_Click(object sender, RoutedEventArgs e)
        {
            SetCfgForm_VatType();


            // Returning here leaves the new type in m_vattype, so it applies to rows loaded later.
            if (m_dtTable_Select == null) return;
            if (m_dtTable_Select.Rows.Count == 0) return;

            if (MessageBox.Show(J3Main.Properties.Resources.Str06079, J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                this.Cursor = Cursors.Wait;
                this.ReCalcVat();
                this.Cursor = Cursors.Arrow;
            }
            else
            {
                this.SetVatTypeBefore();
            }



        }

        private void rdoVatType_In_Click(object sender, RoutedEventArgs e)
        {
            SetCfgForm_VatType();

            if (m_dtTable_Select == null) return;
            if (m_dtTable_Select.Rows.Count == 0) return;

            if (MessageBox.Show(J3Main.Properties.Resources.Str06080, J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
              
            {
                this.Cursor = Cursors.Wait;
                ReCalcVat();
                this.Cursor = Cursors.Arrow;
            }
            else
            {
                SetVatTypeBefore();
            }
        }

        private void rdoVatType_Out_Click(object sender, RoutedEventArgs e)
        {
            SetCfgForm_VatType();

            if (m_dtTable_Select == null) return;
            if (m_dtTable_Select.Rows.Count == 0) return;

            if (MessageBox.Show(J3Main.Properties.Resources.Str06081, J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
               
            {
                this.Cursor = Cursors.Wait;
                ReCalcVat();
                this.Cursor = Cursors.Arrow;
            }
            else
            {
                SetVatTypeBefore();
            }
        }
        /// <summary>
        /// Recomputes sup_amt and vat for every row from tot_amt_back under the current m_vattype,
        /// then sets tot_amt = sup_amt + vat through CalcCell.
        /// </summary>
        private void ReCalcVat()
        {
            double _priceBefore, _vat, _sumSupply;
            int _category;
            int iTaxRoundType = 0;
            iTaxRoundType = GVar.ConfigDB.OptTaxRoundType;
           
            // OptTaxRoundType picks truncate (0), round (1) or ceiling (2) for both the supply
            // price and the VAT.
            if (m_dtTable_Select == null) return;
            int _rows = m_dtTable_Select.Rows.Count;
            if (_rows == 0) return;

            // Updates are batched between BeginDataUpdate and EndDataUpdate, so the grid redraws
            // once rather than once per changed cell.
            dataGrid1_Select.BeginDataUpdate();

            for (int i = 0; i < _rows; i++)
            {
                // i is a grid row handle, mapped to the table index, so rows are visited in grid
                // order and CalcCell(i) hits the same row.
                DataRow dr = m_dtTable_Select.Rows[dataGrid1_Select.GetListIndexByRowHandle(i)];

                _sumSupply = double.Parse(dr["tot_amt_back"].ToString());
                _category= int.Parse(dr["tax_yn"].ToString());
                _priceBefore = 0;
                _vat = 0;
                if (iTaxRoundType == 0)
                {
                    // Rounding the quotient to five decimals first keeps a value such as
                    // 9094.9999999 from truncating to 9094. For a quotient of 9095.4545, types 0
                    // and 1 give 9095 and type 2 gives 9096.
                    _priceBefore = Math.Truncate(Math.Round(_sumSupply / GVar.ConfigDB.SUPPLY_C, 5));
                    _vat = Math.Truncate(_sumSupply * GVar.ConfigDB.VAT_C);
                }
                else if (iTaxRoundType == 1)
                {
                    // Math.Round without a mode uses banker's rounding, so a quotient ending
                    // exactly in .5 goes to the even whole number.
                    _priceBefore = Math.Round(Math.Round(_sumSupply / GVar.ConfigDB.SUPPLY_C, 5));
                    _vat = Math.Round(_sumSupply * GVar.ConfigDB.VAT_C);
                }
                else if (iTaxRoundType == 2)
                {
                    _priceBefore = Math.Ceiling(Math.Round(_sumSupply / GVar.ConfigDB.SUPPLY_C, 5));
                    _vat = Math.Ceiling(_sumSupply * GVar.ConfigDB.VAT_C);
                }

                // Type 1 restores the stored sup_amt and vat and ignores the computed values.
                // Types 2 and 3 change only rows whose tax_yn is 1; other rows keep their figures,
                // but tot_amt is still recomputed.
                if (m_vattype == 1)
                {
                    dr["sup_amt"] = double.Parse(dr["sup_amt_back"].ToString());
                    dr["vat"] = double.Parse(dr["vat_back"].ToString());
                }
                else if (m_vattype == 2)
                {
                    // Type 2 treats tot_amt_back as VAT-inclusive: sup_amt is the computed price
                    // and vat is the remainder, so the total is unchanged. With a total of 10005
                    // and a price of 9095, vat is 910.
                    if (_category == 1)
                    {
                        if (_priceBefore != Math.Round(_priceBefore)) _priceBefore = FnPrice.CalcAutoRoundType(_priceBefore);
                        if (_sumSupply != Math.Round(_sumSupply)) _sumSupply = FnPrice.CalcAutoRoundType(_sumSupply);
                        dr["sup_amt"] = _priceBefore;
                        dr["vat"] = (_sumSupply - _priceBefore);
                    }
                }
                else if (m_vattype == 3)
                {
                    // Type 3 treats tot_amt_back as the supply amount and adds the computed VAT on
                    // top, so tot_amt grows by vat.
                    if (_category == 1)
                    {
                        if (_vat != Math.Round(_vat)) _vat = FnPrice.CalcAutoRoundType(_vat);
                        if (_sumSupply != Math.Round(_sumSupply)) _sumSupply = FnPrice.CalcAutoRoundType(_sumSupply);
                        dr["sup_amt"] = _sumSupply;
                        dr["vat"] = _vat;
                    }
                }
                CalcCell(i);
            }

            dataGrid1_Select.EndDataUpdate();
        }
        /// <summary>
        /// Runs the VAT-inclusive split on taxable rows when values are first set. It also writes
        /// sup_amt_back and vat_back, which are the values the Empty VAT type later restores.
        /// </summary>
        private void FirstCalcVat()
        {
            double _priceBefore, _vat, _sumSupply;
            int iTaxRoundType = 0;
            iTaxRoundType = GVar.ConfigDB.OptTaxRoundType;

            if (m_dtTable_Select == null) return;
            int _rows = m_dtTable_Select.Rows.Count;
            if (_rows == 0) return;

            dataGrid1_Select.BeginDataUpdate();

            for (int i = 0; i < _rows; i++)
            {
                DataRow dr = m_dtTable_Select.Rows[dataGrid1_Select.GetListIndexByRowHandle(i)];
                _sumSupply = double.Parse(dr["tot_amt_back"].ToString());
                int _category = int.Parse(dr["tax_yn"].ToString());
                _priceBefore = 0;
                if (iTaxRoundType == 0)
                {
                    _priceBefore = Math.Truncate(Math.Round(_sumSupply / GVar.ConfigDB.SUPPLY_C, 5));
                    _vat = Math.Truncate(Math.Round(_sumSupply * GVar.ConfigDB.VAT_C, 5));
                }
                else if (iTaxRoundType == 1)
                {
                    _priceBefore = Math.Round(Math.Round(_sumSupply / GVar.ConfigDB.SUPPLY_C, 5));
                    _vat = Math.Round(_sumSupply * GVar.ConfigDB.VAT_C);
                }
                else if (iTaxRoundType == 2)
                {
                    _priceBefore = Math.Ceiling(Math.Round(_sumSupply / GVar.ConfigDB.SUPPLY_C, 5));
                    _vat = Math.Ceiling(_sumSupply * GVar.ConfigDB.VAT_C);
                }

                // Rows whose tax_yn is not 1 keep their loaded sup_amt and vat, and CalcCell only
                // recomputes their total.
                if (_category == 1)
                {
                    dr["sup_amt"] = _priceBefore;
                    dr["vat"] = (_sumSupply - _priceBefore);
                    dr["sup_amt_back"] = _priceBefore;
                    dr["vat_back"] = (_sumSupply - _priceBefore);
                }

                CalcCell(i);
            }

            dataGrid1_Select.EndDataUpdate();
        }

        /// <summary>
        /// When the column changes because Enter was pressed and the new column is not editable,
        /// focus moves on one more cell, so Enter skips read-only columns.
        /// </summary>
        private void dataGrid1_Select_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized) return;

            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1_Select.IsEnterKeyPressed) return;
            {
                if (!this.IsTabStopColumn((e.NewColumn).FieldName)) dataview_select.MoveNextCell();
            }
        }
        /// <summary>
        /// Grid의 Columns.AllowEditing 값이 False가 아니면 true를 반환한다.
        /// </summary>
        /// <param name="_fieldName"></param>
        /// <returns></returns>
        private bool IsTabStopColumn(string _fieldName)
        {
            // A field with no column counts as not a tab stop; a column whose AllowEditing is
            // Default or True counts as one.
            bool bResult = true;
            if ((dataGrid1_Select.Columns)[_fieldName] == null) return false;

            if ((DevExpress.Utils.DefaultBoolean)((dataGrid1_Select.Columns)[_fieldName]).GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                bResult = false;
            }
            return bResult;
        }
        /// <summary>
        /// dataGrid1_Select의 건별로 값을 변경시 발생하는 이벤트(CellValueChanged)
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_fieldName"></param>
        private bool CellValueChange(DataRow _dtRow, string _fieldName, int _listindex)
        {
            // Fields other than remarks and tot_amt are ignored, and every path returns true.
            switch (_fieldName)
            {
                // AcceptChanges commits the edited remark in the row, so the row no longer shows
                // as modified.
                case "remarks":
                    _dtRow.AcceptChanges();
                    break;
                case "tot_amt":
                    CellValueChanged_Total(_dtRow);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Splits a typed total into supply and VAT according to tax_yn and commits the row.
        /// </summary>
        private bool CellValueChanged_Total(DataRow _dtRow)
        {
            int iTaxRoundType = 0;
            iTaxRoundType = GVar.ConfigDB.OptTaxRoundType;
            double douSupply;
            double douVat;
            int iCategory = 1;
            // The unboxing cast needs tot_amt to be stored as a double; any other stored type, or
            // DBNull, throws here.
            double douTotalAmt = (Double)_dtRow["tot_amt"];

            iCategory = int.Parse(_dtRow["tax_yn"].ToString());
            if (iCategory == 0) { iCategory = 0; }              //0:영세
            else if (iCategory == 1) { iCategory = 1; }              //1:과세
            else if (iCategory == 2) { iCategory = 0; }            //2:면세

            // Codes 0 and 2 both take the zero-VAT path, so supply equals the total. Code 1, and
            // any other unlisted code, goes through FnPrice.CalcVatIncluding.
            if (iCategory == 0)
            {
                douSupply = douTotalAmt;
                douVat = 0;
            }
            else
            {
                // The VAT is taken out of the total, so sup_amt + vat equals the value the user
                // typed.
                douVat = FnPrice.CalcVatIncluding(douTotalAmt);
                douSupply = douTotalAmt - douVat;
            }

            _dtRow["sup_amt"] = douSupply;
            _dtRow["vat"] = douVat;
            _dtRow.AcceptChanges();

            return true;
        }
        private void dataview_select_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Empty 나 혹은Null 값 추가된 미 수정시
            if (e.OldValue == e.Value) return;

            // The event gives a row handle; it is mapped to the table index so the edit applies to
            // the DataRow behind the visible row.
            int iListIndex = dataGrid1_Select.GetListIndexByRowHandle(e.RowHandle);
            DataRow _dtRow = m_dtTable_Select.Rows[iListIndex];

            if (!this.CellValueChange(_dtRow, e.Column.FieldName, iListIndex))
            { _dtRow.RejectChanges(); }
        }

        private void dataview_select_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            _ = (DataRowView)e.Row;
        }
        /// <summary>
        /// Takes a grid row handle, not a table index, the same way ReCalcVat and FirstCalcVat pass
        /// their loop counter.
        /// </summary>
        private void CalcCell(int _Row)
        {
            DataRow dr = m_dtTable_Select.Rows[dataGrid1_Select.GetListIndexByRowHandle(_Row)];
            Double supply = double.Parse(dr["sup_amt"].ToString());
            Double vat = double.Parse(dr["vat"].ToString());
            dr["tot_amt"] = supply + vat;
        }
        #region 계산서 삭제
        /// <summary>
        /// Needs delete permission and at least one row selected in dataGrid1 before UnPrnTaxNO
        /// runs; the wait cursor is set here and reset after it returns.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true)) return;

            // A null table returns silently, while an empty selection shows a message.
            if (m_dtTable == null) return;
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05667);
                return;
            }

            this.Cursor = Cursors.Wait;

            this.UnPrnTaxNO();

            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Returns true as soon as one selected row has a non-empty etax_srvc_no, which blocks the
        /// whole delete.
        /// </summary>
        private bool ChkTaxYn()
        {
            bool bChk = false;
            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                if (item.Row["etax_srvc_no"].ToString() != string.Empty)  //국세청발행일 경우 체크
                {
                    bChk = true;
                    break;
                }
            }
            return bChk;
        }

        /// <summary>
        /// 세금계산서 삭제
        /// </summary>
        private void UnPrnTaxNO()
        {
            bool _bResult;
            int _irow;
            string _Selections, _sPrnnoList;
            // An empty table returns before any prompt.
            int _iRows = m_dtTable.Rows.Count;
            if (_iRows == 0) return;

            if (ChkTaxYn())
            {
                MessageBox.Show(J3Main.Properties.Resources.Str06082 + "\n\n" + J3Main.Properties.Resources.Str06084, J3Main.Properties.Resources.Str01055);
                return;

            }

            if (MessageBox.Show(J3Main.Properties.Resources.Str05665, J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;

            this.Cursor = Cursors.Wait;
            _bResult = false;

            _Selections = string.Empty;
            _sPrnnoList = string.Empty;
            _irow = 0;
            // Collects prnsn from the selected rows, each followed by a comma except the last, so
            // the split below gives one value per selected row.
            foreach (DataRowView _drowv in dataGrid1.SelectedItems)
            {
                _irow++;
                if (_irow == dataGrid1.SelectedItems.Count)
                {
                    _sPrnnoList += string.Format("{0}", _drowv.Row["prnsn"].ToString());
                }
                else
                {
                    _sPrnnoList += string.Format("{0},", _drowv.Row["prnsn"].ToString());
                }
            }

            if (_sPrnnoList != string.Empty)
            {
                // Distinct keeps an invoice shared by several selected rows from being passed to
                // DeleteTax twice.
                string[] _sSplit_Prnnoes = _sPrnnoList.Split(',').Distinct().ToArray();
                for (int i = 0; i < _sSplit_Prnnoes.Length; i++)
                {
                    // The first failing DeleteTax stops the loop; invoices deleted before it stay
                    // deleted, and their rows are still removed below.
                    if (!this.DeleteTax(int.Parse(_sSplit_Prnnoes[i].ToString())))
                    {
                        _bResult = false;
                        break;
                    }
                    else
                    {
                        _bResult = true;
                        // After a successful delete, every row in m_dtTable with that prnsn is
                        // queued for removal, including rows that were not selected.
                        for (int j = 0; j < _iRows; j++)
                        {
                            DataRow _dr = m_dtTable.Rows[j];
                            if (_dr["prnsn"].ToString() == _sSplit_Prnnoes[i].ToString())
                            {
                                _Selections += string.Format(",{0}", _dr["mkey"].ToString());
                            }
                        }
                    }
                }
            }

            // The leading comma is dropped before splitting, as in PrnTaxNO.
            if (_Selections != string.Empty)
            {
                string[] _split_Selections = _Selections.Substring(1).Split(',');
                for (int i = 0; i < _split_Selections.Length; i++)
                {
                    GVar.Db.DataRowDelete(m_dtTable, _split_Selections[i]);
                }
            }

            // _bResult reflects only the last DeleteTax call, so a failure part way through shows
            // the failure message even though earlier invoices were removed.
            if (_bResult)
            {
                SaleDataRefresh(true);
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06086, this);
            }
            else
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06085, this);
            }

            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Deletes every master id that PrnTaxNO stored in m_sPrnno, then restores the selection
        /// grid from the copy PrnTaxNO took before it removed any rows.
        /// </summary>
        private void UnTempPrnTaxNO()
        {
            bool _bResult = false;
            this.Cursor = Cursors.Wait;

            if (m_sPrnno != string.Empty)
            {
                string[] _sSplit_Prnnoes = m_sPrnno.Split(',').Distinct().ToArray();
                for (int i = 0; i < _sSplit_Prnnoes.Length; i++)
                {
                    // The empty first entry, produced by the leading comma in m_sPrnno, is skipped
                    // rather than parsed.
                    if (_sSplit_Prnnoes[i].ToString() != "")
                    {
                        if (!this.DeleteTax(int.Parse(_sSplit_Prnnoes[i].ToString())))
                        {
                            _bResult = false;
                            break;
                        }
                        else
                        {
                            _bResult = true;
                        }
                    }
                }
            }
            if (_bResult)
            {
                // The backup is copied again rather than bound directly, and mkey is made the
                // primary key of the new table, because the delete helpers find rows by that key.
                if (m_dtTable_Select_Back != null)
                {
                    if (m_dtTable_Select != null) { m_dtTable_Select = null; }
                    dataGrid1_Select.ItemsSource = null;
                    dataGrid1_Select.SelectedItems.Clear();
                    m_dtTable_Select = m_dtTable_Select_Back.Copy();
                    GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, new string[] { "mkey" });
                    dataGrid1_Select.ItemsSource = m_dtTable_Select;
                    // Clearing the backup means a second call without a new PrnTaxNO run takes the
                    // re-query branch.
                    m_dtTable_Select_Back = null;
                }
                else
                {
                    // With no backup to restore, the grid is rebuilt by raising the query button's
                    // click.
                    btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
            else
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06085, this);
            }

            this.Cursor = Cursors.Arrow;
        }
        #endregion 계산서 삭제
    }
}
