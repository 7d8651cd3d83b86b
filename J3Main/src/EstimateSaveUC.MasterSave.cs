/*
 * Handles the header (master) record of an estimate: loading the chosen customer, writing header
 * edits back to the database, keeping the totals of the detail grid, and deleting detail rows.
 * Most UI handlers follow one path: check that a master exists (MasterIndex != -1) and that
 * m_isRefreshMaster is off, put the new value into m_dtRowMst with TableBase.ChangedAssign, then
 * call UpdateMasterField, which validates through IsValidUpdateMaster before m_dbMst writes the
 * field. The members share m_dtRowMst, the detail table m_dtTableDet, the five-slot m_total array
 * (supply, VAT, total, quantity, weight) and the VAT print flags m_isPrintVat and m_isPrintSetVat.
 */
namespace J3Main {
  using System;
  using System.Data;
  using System.Linq;
  using System.Text;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using DevExpress.Xpf.Grid;
  using MjLib;
  using MjWpfForms;
  using MjWpfControls;
  using DevExpress.Xpf.Printing;
  using IConfigManager = MjLib.IConfigManager;
  using J3Main.DbObject;

  public partial class EstimateSaveUC : MdiChildCommon {

    /// <summary>
    /// Loads one customer row into m_dtRowCust and returns whether a row is now there. Codes of
    /// zero or below fail at once. If the same code is already loaded, it returns true without
    /// querying again, so the VAT print flags below keep their earlier values.
    /// </summary>
    private bool LoadCustomer(int _customerCode) {
      if (_customerCode <= 0) {
        return false;
      }
      // The cached row is compared by its "code" column; a different code falls through to a fresh
      // query that replaces m_dtRowCust.
      if (m_dtRowCust != null && _customerCode == (int)m_dtRowCust["code"]) {
        return true;
      }
      StringBuilder str = new StringBuilder();
      str.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.email, c.tradestop_yn, c.vattype, c.limit_amt");
      str.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
      str.Append(", e1.name AS charge_name");
      str.Append(", c.comp_name");
      str.Append(", c.email_add");
      str.Append(", c.addr_m, c.addr_d");
      // Optional columns are added only when the matching addon is on, so code that reads them
      // must check the same config flags.
      if(GVar.ConfigDB.AddonHanForYu) {
        str.Append(", c.han_deposit_amt"); // 예치금
      }
      if (GVar.ConfigDB.AddonModuSign) {// 전자계약 사용
        str.Append(", IFNULL(c.ms_doc_id, '') AS ms_doc_id");
        str.Append(", IFNULL(c.ms_doc_status, '') AS ms_doc_status");
      }
      if (GVar.ConfigDB.AddonBrinelix1937Yn) {
        str.Append(", c.brinelix_temp_allow"); //임시승인여부
      }
      str.Append(", c.currency_unit");
      str.Append(" from customers c");
      // Because of the inner join, a customer whose charge_code has no matching employees row
      // yields no rows, and the method returns false.
      str.Append(" inner join employees e1 on c.charge_code = e1.code");
      str.AppendFormat(" where c.code = {0}", _customerCode);
      string sql = str.ToString();

      // A null table or a table with no rows is treated as failure.
      DataTable dt = GVar.Db.GetDataTable(sql, true, false);
      if (dt == null || dt.Rows.Count == 0) {
        return false;
      }

      m_dtRowCust = dt.Rows[0];

      // The flags are taken from the customer only when the print VAT setting is the per-customer
      // value. vattype 1 prints VAT (set 1), 2 gives set 2, 3 gives set 4, and any other value,
      // including 0, gives set 3.
      if(m_cfgForm.GetValue("견적서인쇄_부가세설정", "부가세포함") == "거래처별") {
        if(GMod.ConvertToInt(m_dtRowCust["vattype"]) == 1) {
          m_isPrintVat = true;
          m_isPrintSetVat = 1;
        } else if(GMod.ConvertToInt(m_dtRowCust["vattype"]) == 2) {
          m_isPrintVat = false;
          m_isPrintSetVat = 2;
        } else if (GMod.ConvertToInt(m_dtRowCust["vattype"]) == 3) {
          m_isPrintVat = false;
          m_isPrintSetVat = 4;
        } else {
          m_isPrintVat = false;
          m_isPrintSetVat = 3;
        }
      }
      return true;
    }

    /// <summary>
    /// Reloads the customer through LoadCustomer and copies its fields into the header controls.
    /// Nothing changes on screen if the code is invalid or the load fails.
    /// </summary>
    private void RefreshCustomerInfo(int _customerCode) {
      if (_customerCode <= 0) {
        return;
      }
      if (!LoadCustomer(_customerCode)) {
        return;
      }

      // 고객 정보를 갱신하는 동안 m_isRefreshCustomer을 true로 한다.
      this.m_isRefreshCustomer = true;
      // The finally block clears m_isRefreshCustomer even when a cast throws, for example the
      // (int) cast on price_no, so the flag never stays set.
      try {
        fbEmployee.SetTextCode(m_dtRowCust["charge_code"], m_dtRowCust["charge_name"]);
        // vattype is used directly as the combo index, so the order of the combo items must match
        // the vattype codes.
        this.cmbVattype.SelectedIndex = Convert.ToInt32(m_dtRowCust["vattype"]);
        this.cmbMultiPrice.SelectedIndex = (int)m_dtRowCust["price_no"];
        this.lblMultiPrice.Content = this.cmbMultiPrice.Text;
        this.txtEstiTelNo.Text = m_dtRowCust["telno"].ToString();
        this.txtEstiFaxNo.Text = m_dtRowCust["faxno"].ToString();
        this.txtEstiHpno.Text = m_dtRowCust["hpno"].ToString();
        this.txtEstiEmail.address = m_dtRowCust["email"].ToString();
        this.txtCeoName.Text = m_dtRowCust["ceo_name"].ToString();
        this.txtBusinessNo.Visibility = Visibility.Visible;
        this.txtBusinessNo.Content = string.Format(Properties.Resources.Str09282, m_dtRowCust["comp_sn"].ToString());
        this.txtCustAddr.Visibility = Visibility.Visible;
        this.txtCustAddr.Content = string.Format(Properties.Resources.Str10186, m_dtRowCust["addr_m"].ToString() + " " + m_dtRowCust["addr_d"].ToString());
      } catch (Exception) {
        throw;
      } finally {
        this.m_isRefreshCustomer = false;
      }
    }

    /// <summary>
    /// Writes m_total to the total labels. The format shows up to five decimals with thousands
    /// separators, e.g. 1234.5 becomes "1,234.5".
    /// </summary>
    private void DisplayTotal() {
      this.txtTotSupl.Content = string.Format("{0:#,##0.#####}", m_total[0]);
      this.txtTotVat.Content = string.Format("{0:#,##0.#####}", m_total[1]);
      // The manual-total box is checked only for a saved master (midx > 0) whose stored amount is
      // non-zero and differs from the computed total m_total[2]. Example: stored 100000 against
      // computed 99000 checks it.
      this.chkTotAmt_Self.IsChecked = m_dtRowMst == null ? false : (GMod.ConvertToInt(m_dtRowMst["midx"]) > 0 && GMod.ConvertToDouble(m_dtRowMst["amount"]) != 0 && GMod.ConvertToDouble(m_dtRowMst["amount"]) != m_total[2]);
      if (m_dtRowMst != null) {
        // When checked, the stored amount is shown and can be edited. Otherwise the computed total
        // is shown read-only, which is also the case when there is no master row.
        if (this.chkTotAmt_Self.IsChecked.Value && GMod.ConvertToDouble(m_dtRowMst["amount"]) != 0) {
          this.txtTotAmt.Text = string.Format("{0:#,##0.#####}", GMod.ConvertToDouble(m_dtRowMst["amount"]));
          this.txtTotAmt.IsReadOnly = false;
        } else {
          this.txtTotAmt.Text = string.Format("{0:#,##0.#####}", m_total[2]);
          this.txtTotAmt.IsReadOnly = true;
        }
      } else {
        this.txtTotAmt.Text = string.Format("{0:#,##0.#####}", m_total[2]);
        this.txtTotAmt.IsReadOnly = true;
      }
      this.txtTotQty.Content = string.Format("{0:#,##0.#####}", m_total[3]);
      this.txtTotProdWt.Content = string.Format("{0:#,##0.#####}", m_total[4]);
    }

    /// <summary>
    /// Runs after the employee finder resolves a code. On a saved, non-refreshing master it saves
    /// charge_code, then sets the name and phone on the master table row. Those two columns are not
    /// written to the database by this handler.
    /// </summary>
    private void fbEmployee_AfterFind(object sender, bool succ) {
      if (!succ) {
        return;
      }

      if (MasterIndex != -1 && !m_isRefreshMaster) {
        // GetCodeToInt(0) yields 0 when no code is set. A false result from ChangedAssign ends the
        // handler before anything is saved.
        if (!TableBase.ChangedAssign(this.m_dtRowMst, "charge_code", fbEmployee.GetCodeToInt(0))) {
          return;
        }
        UpdateMasterField("charge_code");
        m_dtTableMst.Rows[0]["charge_name"] = fbEmployee.Text;
        string hp_no = GVar.Db.ExecuteScalar("SELECT hpno FROM employees WHERE code = "+ fbEmployee.GetCodeToInt(0));
        m_dtTableMst.Rows[0]["charge_hp_no"] = hp_no;
      }
    }

    /// <summary>
    /// An event with nothing removed or nothing added (such as the first selection) is ignored. The
    /// VAT type is recomputed only for a saved master that has detail rows; a count of one or less
    /// counts as no details.
    /// </summary>
    private void cmbVattype_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) {
        return;
      }

      if (MasterIndex != -1 && !m_isRefreshMaster) {
        if (m_dtTableDet.Rows.Count <= 1) {
          return;
        }
        if( MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04068
                +"\n\n"+ Properties.Resources.Str04070
                , (( ComboBoxItem )e.AddedItems[0]).Content.ToString()	) //0- 거래처의 부가세 구분을 '{0}(으)로 변경하시겠습니까?'
                , Properties.Resources.Str04067 //0- 부가세 구분 변경
                , false
                ) == MessageBoxResult.No) {
          // The handler is detached while the previous item is put back, so restoring the
          // selection does not run this handler again and ask a second time.
          this.cmbVattype.SelectionChanged -= new SelectionChangedEventHandler(cmbVattype_SelectionChanged);
          this.cmbVattype.SelectedItem = e.RemovedItems[0];
          this.cmbVattype.SelectionChanged += new SelectionChangedEventHandler(cmbVattype_SelectionChanged);
          return;
        }
        // Empty rows are removed first. Each remaining row except the last is then recalculated
        // with the new VAT type.
        this.m_dbDet.DeleteAllEmptyRows(this.m_dtTableDet);
        for (int i = 0; i < m_dtTableDet.Rows.Count - 1; i++) {
          if (!UpdateDetail(m_dtTableDet.Rows[i], "c.vattype", i)) {
            // On the first failure that row's changes are rejected and the method stops. Rows
            // before it keep their update, and the master vattype is not saved.
            m_dtTableDet.Rows[i].RejectChanges();
            return;
          }
        }
        if (!TableBase.ChangedAssign(this.m_dtRowMst, "vattype", this.cmbVattype.SelectedIndex)) {
          return;
        }
        UpdateMasterField("vattype");

        this.AddSumGridSale();
        // Under the per-slip print setting, the flags follow the new combo index, using the same
        // mapping as LoadCustomer.
        if (m_cfgForm.GetValue("견적서인쇄_부가세설정", "부가세포함") == "전표별") {
          if (cmbVattype.SelectedIndex == 1) {
            m_isPrintVat = true;
            m_isPrintSetVat = 1;
          } else if (cmbVattype.SelectedIndex == 2) {
            m_isPrintVat = false;
            m_isPrintSetVat = 2;
          } else if (cmbVattype.SelectedIndex == 3) {
            m_isPrintVat = false;
            m_isPrintSetVat = 4;
          } else {
            m_isPrintVat = false;
            m_isPrintSetVat = 3;
          }
        }
        MessageBox.Show(Properties.Resources.Str04069 ); //0- 부가세 구분이 변경되었습니다
      }
    }

    /// <summary>
    /// Recomputes the five totals from m_dtTableDet, in the same order as m_total. With one row or
    /// fewer they are all zero. DisplayTotal is called only if some total changed. Example:
    /// m_total[0] 1000 and a supply sum of 1500 give diff 500, so m_total[0] becomes 1500 and the
    /// labels refresh.
    /// </summary>
    private void AddSumGridSale() {
      double[] colsum = new double[5];
      if (m_dtTableDet.Rows.Count > 1) {
        colsum[0] = (double)m_dtTableDet.Compute("SUM(sup_amt)", string.Empty);
        colsum[1] = (double)m_dtTableDet.Compute("SUM(vat)", string.Empty);
        colsum[2] = (double)m_dtTableDet.Compute("SUM(tot_amt)", string.Empty);
        colsum[3] = (double)m_dtTableDet.Compute("SUM(qty)", string.Empty);
        colsum[4] = (double)m_dtTableDet.Compute("SUM(tot_prod_wt)", string.Empty);
      }

      double[] diff = new double[colsum.Length];
      bool changed = false;
      for (int i = 0; i < colsum.Length; i++) {
        diff[i] = colsum[i] - m_total[i];
        if (diff[i] != 0) {
          changed = true;
          m_total[i] = colsum[i];
        }
      }
      if (!changed) {
        return;
      }
      DisplayTotal();
    }

    /// <summary>
    /// Reloads the totals from the database for the given master. Passing -1 zeroes m_total. Any
    /// exception is handed to GMod.ExceptionCommon instead of propagating.
    /// </summary>
    private void RefreshSumGridAll(int _mastIndex) {
      try {
        if (_mastIndex == -1) {
          Array.Clear(m_total, 0, m_total.Length);
        } else { // RDB에서 다시 읽는다.
          StringBuilder str = new StringBuilder();
          str.Clear();
          // Weight is summed as product weight times line quantity, so detail lines whose pcode
          // has no product_m row are left out of every sum.
          str.Append("SELECT SUM(d.qty) AS sum_qty, SUM(d.sup_amt) AS sum_sup, SUM(d.vat) AS sum_vat, SUM(d.tot_amt) AS sum_tot, SUM(p.prod_wt * d.qty) AS sum_prod_wt");
          str.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
          str.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", DET_TABLE_NAME);
          str.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");
          str.AppendFormat(" WHERE m.midx = {0}", _mastIndex);

          DataRow dr = GVar.Db.GetDataRow(str.ToString());
          // The order of fieldNames must match the slots of m_total (supply, VAT, total, quantity,
          // weight). A null sum, as when the master has no details, becomes 0.
          string[] fieldNames = { "sum_sup"
                                , "sum_vat"
                                , "sum_tot"
                                , "sum_qty"
                                , "sum_prod_wt"
                                };
          string fieldName;
          for (int i = 0; i < fieldNames.Length; i++) {
            fieldName = fieldNames[i];
            m_total[i] = dr[fieldName] == DBNull.Value ? 0d : (double)dr[fieldName];
          }
        }
        DisplayTotal();
      } catch (Exception ex) {
        GMod.ExceptionCommon(ex, true, ""); //0- procedure RefreshSumGridAll
      }
    }

    /// <summary>
    /// Creates the master record in order: edit check, copy from controls, ADDNEW validation, then
    /// insert. Any failing step returns false and leaves MasterIndex unchanged.
    /// </summary>
    private bool InsertMaster() {
      if (!CheckEditable(false)) {
        return false;
      }
      if (!AssignMasterData()) {
        return false;
      }
      if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst )) {
        if (m_dbMst.LastInvalidErrMessage != string.Empty) {
          MessageBox.Show(m_dbMst.LastInvalidErrMessage);
        } else {
          MessageBox.Show(Properties.Resources.Str03985);
        }
        return false;
      }

      if (!m_dbMst.InsertRow(m_dtRowMst, true)) {
        return false;
      }

      // midx is read back from the row after the insert. It becomes MasterIndex and is stamped on
      // the first detail row so later detail saves reference the new master.
      MasterIndex = (int)m_dtRowMst["midx"];
      RefreshMaster(true);

      m_dtTableDet.Rows[0]["midx"] = MasterIndex;
      return true;
    }

    /// <summary>
    /// Copies every header control into m_dtRowMst through ChangedAssign and always returns true.
    /// It does not save anything itself; InsertMaster and UpdateMasterAll do.
    /// </summary>
    private bool AssignMasterData() {
      TableBase.ChangedAssign(this.m_dtRowMst, "estidate", this.dtpEstiDate.DateTime);
      TableBase.ChangedAssign(this.m_dtRowMst, "deliverydate", this.dtpDlivDate.DateTime);
      // A customer code of 0 (none chosen) is stored as DBNull rather than 0.
      if (fbCustomer.GetCodeToInt(0) == 0) {
        TableBase.ChangedAssign(this.m_dtRowMst, "ccode", DBNull.Value);
      } else {
        TableBase.ChangedAssign(this.m_dtRowMst, "ccode", fbCustomer.GetCodeToInt(0));
      }
      TableBase.ChangedAssign(this.m_dtRowMst, "gcode", fbProject.GetCodeToInt(0));
      TableBase.ChangedAssign(this.m_dtRowMst, "comp_name", this.fbCustomer.Text);
      TableBase.ChangedAssign(this.m_dtRowMst, "telno", this.txtEstiTelNo.Text);
      TableBase.ChangedAssign(this.m_dtRowMst, "faxno", this.txtEstiFaxNo.Text);
      TableBase.ChangedAssign(this.m_dtRowMst, "email", this.txtEstiEmail.address);
      TableBase.ChangedAssign(this.m_dtRowMst, "charge_code", fbEmployee.GetCodeToInt(0));
      TableBase.ChangedAssign(this.m_dtRowMst, "charge_name", this.fbEmployee.Text);

      var hp_no = "";
      // The charge person's phone is looked up only when a customer code is set; otherwise
      // charge_hp_no is assigned an empty string.
      if(!String.IsNullOrEmpty(fbCustomer.Code)){
        hp_no = GVar.Db.ExecuteScalar("SELECT hpno FROM employees WHERE code = "+ fbEmployee.GetCodeToInt(0));
      }
      TableBase.ChangedAssign(this.m_dtRowMst, "charge_hp_no", hp_no);

      TableBase.ChangedAssign(this.m_dtRowMst, "vattype", this.cmbVattype.SelectedIndex);
      TableBase.ChangedAssign(this.m_dtRowMst, "refer", this.txtRefer.Text);
      TableBase.ChangedAssign(this.m_dtRowMst, "validate", this.cmbValidate.Text);
      TableBase.ChangedAssign(this.m_dtRowMst, "title", this.txtTitle.Text);
      TableBase.ChangedAssign(this.m_dtRowMst, "paytype", this.cmbPaytype.Text);
      TableBase.ChangedAssign(this.m_dtRowMst, "remarks", this.txtRemarks.Text);
      TableBase.ChangedAssign(this.m_dtRowMst, "extra1", this.txtExtra1.Text);
      TableBase.ChangedAssign(this.m_dtRowMst, "extra2", this.txtExtra2.Text);

      // The modified flags are cleared because these values are now in the row. Otherwise a later
      // lost-focus event would save them again through UpdateMasterCommonTextBox.
      this.txtRefer.IsModified = false;
      this.txtTitle.IsModified = false;
      this.txtRemarks.IsModified = false;
      this.txtExtra1.IsModified = false;
      this.txtExtra2.IsModified = false;
      this.txtEstiTelNo.IsModified = false;
      this.txtEstiFaxNo.IsModified = false;
      return true;
    }

    /// <summary>
    /// Saves one column of m_dtRowMst and then calls RefreshMaster_DataUpdated. For "data_updated"
    /// the current time is assigned first, and if the assignment reports no change it returns true
    /// without saving.
    /// </summary>
    private bool UpdateMasterField(string _fieldName) {
      if (_fieldName == "data_updated") {
        if (!TableBase.ChangedAssign(this.m_dtRowMst, "data_updated", DateTime.Now)) {
          return true;
        }
      }
      if (!this.IsValidUpdateMaster()) {
        return false;
      }
      if (!m_dbMst.UpdateField(m_dtRowMst, _fieldName, true)) {
        return false;
      }
      RefreshMaster_DataUpdated();
      return true;
    }

    /// <summary>
    /// Copies all controls, validates, and writes the whole row with UpdateRow. Unlike
    /// UpdateMasterField it does not check ChangedAssign results.
    /// </summary>
    private bool UpdateMasterAll() {
      AssignMasterData();
      if (!this.IsValidUpdateMaster()) {
        return false;
      }
      if (!m_dbMst.UpdateRow(m_dtRowMst, true)) {
        return false;
      }
      RefreshMaster_DataUpdated();
      return true;
    }

    /// <summary>
    /// Runs the edit check, stamps the current user as updater, then validates in EDIT mode.
    /// Because the stamp comes before saving, every field save also carries the updater columns. On
    /// failure it shows the validator's message, or a generic one if that is empty.
    /// </summary>
    private bool IsValidUpdateMaster() {
      if (!CheckEditable(false)) {
        return false;
      }
      TableBase.ChangedAssign(this.m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
      TableBase.ChangedAssign(this.m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
      if (!m_dbMst.IsValidInput(SaveMode.EDIT, this.m_dtRowMst)) {
        if (m_dbMst.LastInvalidErrMessage != string.Empty) {
          MessageBox.Show(m_dbMst.LastInvalidErrMessage);
        } else {
          MessageBox.Show(Properties.Resources.Str03985);
        }
        return false;
      }
      return true;
    }

    /// <summary>
    /// Saves a text box to its column when the master exists, the box is modified and no refresh is
    /// running. If the save fails, the box and the row are reset to the row's original value and
    /// false is returned. If the value is unchanged, it returns true.
    /// </summary>
    private bool UpdateMasterCommonTextBox(MjTextBox _txtBox, string _field) {
      if (MasterIndex != -1 && _txtBox.IsModified && !m_isRefreshMaster) {
        if (!TableBase.ChangedAssign(this.m_dtRowMst, _field, _txtBox.Text)) {
          return true;
        }
        if (!this.UpdateMasterField(_field)) {
          _txtBox.Text = this.m_dtRowMst[_field, DataRowVersion.Original].ToString();
          this.m_dtRowMst.RejectChanges();
          return false;
        }
        // The flag is cleared only after a successful save, so a failed value would be tried again
        // on the next focus loss.
        _txtBox.IsModified = false;
      }
      return true;
    }

    /// <summary>
    /// The email control has no modified flag, so every focus loss compares values through
    /// ChangedAssign. On failure only the control text is restored; the row's changes are not
    /// rejected here.
    /// </summary>
    private bool UpdateMasterCommonTextBox(UserControls.EmailControl _txtEmail, string _field) {
      if (MasterIndex != -1 && !m_isRefreshMaster) {
        if (!TableBase.ChangedAssign(this.m_dtRowMst, _field, _txtEmail.address)) {
          return true;
        }
        if (!this.UpdateMasterField(_field)) {
          _txtEmail.address = this.m_dtRowMst[_field, DataRowVersion.Original].ToString();
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Saves the estimate date. Dates on or before the last closing date are refused and the editor
    /// is set back to its old value.
    /// </summary>
    private void dtpEstiDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) {
      if( m_isRefreshMaster) {
        return;
      }

      if (DateTime.Compare(dtpEstiDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0) {// 월마감일 경우 처리
        MsgBox.ShowInformation(string.Format(Properties.Resources.Str04071, GVar.ConfigDB.LastClosingDate));
        // The handler is detached while the old value is set back, so the revert does not run the
        // closing check and message again.
        dtpEstiDate.EditValueChanged -= (this.dtpEstiDate_EditValueChanged);
        dtpEstiDate.DateTime =  (DateTime)e.OldValue;
        dtpEstiDate.EditValueChanged += (this.dtpEstiDate_EditValueChanged);
        return;
      }

      if (MasterIndex != -1) {
         if (!TableBase.ChangedAssign(this.m_dtRowMst, "estidate", this.dtpEstiDate.DateTime)) {
          return;
        }
        // If the save fails, both the editor and the row go back to their previous values.
        if (!this.UpdateMasterField("estidate")) {
          dtpEstiDate.EditValue = e.OldValue;
          this.m_dtRowMst.RejectChanges();
          return;
        }
      }
    }

    /// <summary>
    /// Saves the delivery date like the estimate date, but without the closing-date check.
    /// </summary>
    private void dtpDlivDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) {
      if (m_isRefreshMaster) {
        return;
      }
      if (MasterIndex != -1) {
        if (!TableBase.ChangedAssign(this.m_dtRowMst, "deliverydate", this.dtpDlivDate.DateTime)) {
          return;
        }
        if (!this.UpdateMasterField("deliverydate")) {
          dtpDlivDate.EditValue = e.OldValue;
          this.m_dtRowMst.RejectChanges();
          return;
        }
      }
    }

    private void txtRefer_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
      this.UpdateMasterCommonTextBox(txtRefer, "refer");
    }

    /// <summary>
    /// The combo has no modified flag, so its text is compared with the stored value to avoid
    /// saving when nothing changed. A failed save is not rolled back here.
    /// </summary>
    private void cmbValidate_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
      string field = "validate";
      if (MasterIndex != -1 && !m_isRefreshMaster && this.cmbValidate.Text != this.m_dtRowMst[field].ToString()) {
        if (!TableBase.ChangedAssign(this.m_dtRowMst, field, this.cmbValidate.Text)) {
          return;
        }
        UpdateMasterField(field);
      }
    }

    private void txtTitle_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
      this.UpdateMasterCommonTextBox(txtTitle, "title");
    }

    /// <summary>
    /// Saves the pay type the same way as the validity combo, including the lack of rollback on
    /// failure.
    /// </summary>
    private void cmbPaytype_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
      string field = "paytype";
      if (MasterIndex != -1 && !m_isRefreshMaster && this.cmbPaytype.Text != this.m_dtRowMst[field].ToString()) {
        if (!TableBase.ChangedAssign(this.m_dtRowMst, field, this.cmbPaytype.Text)) {
          return;
        }
        UpdateMasterField(field);
      }
    }

    private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
      this.UpdateMasterCommonTextBox(txtRemarks, "remarks");
    }

    private void txtExtra1_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
      this.UpdateMasterCommonTextBox(txtExtra1, "extra1");
    }

    private void txtExtra2_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
      this.UpdateMasterCommonTextBox(txtExtra2, "extra2");
    }

    private void txtEstiTelNo_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
      this.UpdateMasterCommonTextBox(txtEstiTelNo, "telno");
    }

    private void txtEstiFaxNo_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
      this.UpdateMasterCommonTextBox(txtEstiFaxNo, "faxno");
    }

    private void txtEstiEmail_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
      UpdateMasterCommonTextBox(txtEstiEmail, "email");
    }

    /// <summary>
    /// Deletes the selected detail rows, or all of them, and returns how many were deleted. It
    /// returns 0 for an unsaved master, a table of one row or fewer, no selection, a failed edit
    /// check, or a refusal in the dialog.
    /// </summary>
    private int DeleteDetail(bool _isAllDelete) {
      if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1) {
        return 0;
      }
      bool restoreSelect;
      if (!TableBase.SelectRowsToDelete(dataGrid1, m_dtTableDet, out restoreSelect, _isAllDelete, m_dbDet.KeyField2)) {
        return 0;
      }
      if (!CheckEditable(true)) {
        return 0;
      }
      string caption, msg;
      if (!_isAllDelete) {
        caption = Properties.Resources.Str02600; //0- 기타자료 삭제확인
        msg = string.Format(Properties.Resources.Str04025 //0- 선택하신 {1}건의 자료를 {0}
                            , Properties.Resources.MSG_DEL_YN //0- 삭제하시겠습니까?
                            , this.dataGrid1.SelectedItems.Count
                            );
      } else {
        caption = Properties.Resources.Str00003; //0- 전체 삭제
        msg = string.Format( "{0}"
          , Properties.Resources.MSG_DEL_ALL_YN //0- 진행중인 내용이 모두 사라집니다. 작업을 계속하시겠습니까?
          );
      }
      if (MsgBox.ShowYesNo(msg, caption, false) == MessageBoxResult.No) {
        // restoreSelect is set by SelectRowsToDelete. When set, the selection it made is cleared
        // again after a refusal.
        if (restoreSelect) {
          this.dataGrid1.UnselectAll();
        }
        return 0;
      }
      // 삭제전 모든 EMPTY 로우는 자동 삭제한다.
      m_dbDet.DeleteSelectedEmptyRows(m_dtTableDet, this.dataGrid1);

      // Keys are read after empty rows are removed, so only rows still selected in the grid are
      // deleted.
      string[] keys = new string[this.dataGrid1.SelectedItems.Count];
      int cnt = 0;
      foreach (DataRowView drv in this.dataGrid1.SelectedItems) {
        keys[cnt++] = drv[m_dbDet.KeyField2].ToString();
      }
      ProgressDialog progDlg = null;
      // The progress dialog is shown only when more than one row is deleted.
      if (keys.Length > 1) {
        progDlg = new ProgressDialog();
        progDlg.Show(this.Owner, Properties.Resources.Str04026, keys.Length);
      }
      int deleteCnt = 0;
      bool error = false;
      // Each key is validated, deleted in the database, then removed from m_dtTableDet. The first
      // failure stops the loop, and the partial count is returned without recomputing the totals.
      for (int i = 0; i < keys.Length; i++) {
        if (!m_dbDet.IsValidDelete(MasterIndex.ToString(), keys[i])) {
          if (m_dbDet.LastInvalidErrMessage != string.Empty) {
            MessageBox.Show(m_dbDet.LastInvalidErrMessage);
          } else {
            MessageBox.Show(Properties.Resources.Str03985);
          }
          error = true;
          break;
        }


        if (!m_dbDet.DeleteRow(MasterIndex.ToString(), keys[i], true)) {
          error = true;
          break;
        }

        ++deleteCnt;
        GVar.Db.DataRowDelete(m_dtTableDet, keys[i]);
        if (progDlg != null) {
          progDlg.Increase();
        }
      }
      if (progDlg != null) {
        progDlg.Close();
      }
      if (error) {
        return deleteCnt;
      }
      // When two rows are left and the first has a negative key, that row is also removed from the
      // table.
      if (m_dtTableDet.Rows.Count == 2) {
        int key = (int)m_dtTableDet.Rows[0][m_dbDet.KeyField2];
        if (key < 0) {
          GVar.Db.DataRowDelete(m_dtTableDet, key);
        }
      }
      if (deleteCnt > 0) {
        this.AddSumGridSale();
      }
      return deleteCnt;
    }

    /// <summary>
    /// Creates a detail row at _insertPos (-1 by default, passed through to GetNewRow). It stamps
    /// the master, input path and user, and sets the numeric columns to DBNull so they appear
    /// empty. Optional columns are touched only when their addon is on, since they exist only then.
    /// </summary>
    private DataRow AddNewRow(int _insertPos = -1) {
      DataRow newRow = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);
      newRow["midx"] = MasterIndex;
      newRow["input_type"] = DataInputPath.BASIC;
      newRow["data_creator"] = GVar.LoginUser.UserCode;
      newRow["data_updater"] = GVar.LoginUser.UserCode;
      newRow["packqty"] = DBNull.Value;
      newRow["bowlpackqty"] = DBNull.Value;
      newRow["qty"] = DBNull.Value;
      newRow["price"] = DBNull.Value;
      if (GVar.ConfigDB.AddonBoxPrice) { //박스당단가 옵션사용시
        newRow["box_price"] = DBNull.Value; //박스당단가
      }
      newRow["sup_amt"] = DBNull.Value;
      newRow["vat"] = DBNull.Value;
      newRow["tot_amt"] = DBNull.Value;
      newRow["box_qty"] = DBNull.Value; //박스수량
      newRow["bowl_qty"] = DBNull.Value; //컵거래처 처리
      newRow["pce_qty"] = DBNull.Value; //수량(PCS)
      newRow["buyprice"] = DBNull.Value; //매입단가
      newRow["jqty"] = DBNull.Value; // 잔량
      if (GVar.ConfigDB.AddonAllalor) {
        newRow["keepqty"] = DBNull.Value;
      }
      if (GVar.ConfigDB.AddonCp2201Yn) {
        newRow["blqty"] = DBNull.Value;
      }
      newRow["dc"] = DBNull.Value;
      return newRow;
    }


    /// <summary>
    /// Acts only on Enter with an open editor in the pname, sname or charge_name column. When both
    /// the stored value and the edited value are empty, the editor value is set to 1 and back to
    /// empty, so the editor sees a change even though the cell stays blank.
    /// </summary>
    private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e) {
      if (e.Key != Key.Return) {
        return;
      }
      if (this.dataGrid1.View.ActiveEditor == null) {
        return;
      }
      if (!(new string[] { "pname" , "sname" , "charge_name" }).Contains(this.dataGrid1.CurrentColumn.FieldName)) {
        return;
      }
      string oldValue = string.Empty;
      string curValue = string.Empty;
      if (this.dataGrid1.GetFocusedValue() != null) {
        oldValue = this.dataGrid1.GetFocusedValue().ToString();
      }

      if (this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null) {
        curValue = this.dataGrid1.View.ActiveEditor.EditValue.ToString();
      }

      if (oldValue == string.Empty && curValue == string.Empty) {
        this.dataGrid1.View.ActiveEditor.EditValue = 1;
        this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
      }
    }

  }
}
