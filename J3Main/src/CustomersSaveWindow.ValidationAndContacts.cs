/*
 * Validates, saves and resets the customer edit window, and manages its contact list. IsValid runs
 * a chain of checks and stops at the first failure, which shows a message, often focuses the
 * offending control and returns false. DbInsert and DbUpdate then write the single row in
 * m_dtTable through m_dbObject. Contacts are held in m_dtTable2 and edited through
 * CustomerContactSaveWindow; while Code is "-1" they stay in memory and are renumbered by
 * CallHandlerNocode, otherwise changes are reread from customer_contact by RefreshSheetRow.
 * ContinueAddNew prepares a fresh row with defaults, and m_isEditContact records contact edits,
 * which IsValid uses to suppress the row-validation message.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;

using Newtonsoft.Json.Linq;

using MjLib;
using MjWpfForms;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using System.ComponentModel;

namespace J3Main
{
    /// <summary>
    /// CustomersSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersSaveWindow : Window
    {
        /// <summary>
        /// Returns the image's Tag as text, or an empty string when no Tag is set, so callers never
        /// receive null.
        /// </summary>
        private string Image_Save_Check(System.Windows.Controls.Image _img)
        {
            if (_img.Tag == null) return string.Empty;
            else return _img.Tag.ToString();
        }

		/// <summary>
		/// Stamps the logged-in user as creator and updater, inserts the row, then reads code and
		/// comp_name back from it. Only a failed primary insert returns false; the per-office
		/// copies and the web tables below do not affect the result.
		/// </summary>
		private bool DbInsert()
		{
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true))
                return false;

            Code = m_dtTable.Rows[0]["code"].ToString();
            comp_name = m_dtTable.Rows[0]["comp_name"].ToString();

            // With the multi-office add-on, the same customer is inserted once more for every
            // other office chosen in the multi-select combo.
            if(GVar.ConfigDB.AddonMarsaYn && this.cmbOfficeMutil.SelectedItems.Count > 0)
            {
                foreach (DataRowView row in this.cmbOfficeMutil.SelectedItems)
                {
                    // The office already used by the primary row is skipped so it is not inserted
                    // twice.
                    if (m_dtTable.Rows[0]["ocode"].ToString() == row[this.cmbOfficeMutil.ValueMember].ToString())
                        continue;

                    // Works on a copy so the primary row stays as saved; each copy gets its own
                    // office, no code1 and both charge codes reset to "0".
                    DataTable tmpDt = m_dtTable.Copy();
                    tmpDt.Rows[0]["ocode"] = row[this.cmbOfficeMutil.ValueMember].ToString();
                    tmpDt.Rows[0]["code1"] = DBNull.Value;
                    tmpDt.Rows[0]["charge_code"] = "0";
                    tmpDt.Rows[0]["charge_code2"] = "0";
                    tmpDt.AcceptChanges();

                    // The return value is not checked, so a copy that fails to insert does not
                    // change what DbInsert returns.
                    m_dbObject.InsertRow(tmpDt.Rows[0], true);
                }
            }

            // Web link and web limit data are written only when the m_bWebLink and m_bWebLimit
            // flags are set.
            if (GVar.ConfigDB.AddonWeblink)
            {
                if (m_bWebLink)
                {
                    DbSaveWebLink();
                }

                if (m_bWebLimit)
                {
                    DbSaveWebLimit();
                }
            }
            return true;
		}

		/// <summary>
		/// Stamps the current user as updater and returns whatever UpdateRow reports.
		/// </summary>
		private bool DbUpdate()
		{

            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);
            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

		/// <summary>
		/// Checks run in a fixed order and the first failure ends the method, so a user sees one
		/// problem at a time. The generic row check comes after the form-specific ones, and the
		/// account and CMS checks only run when it passes or the shop-only exception applies.
		/// </summary>
		private bool IsValid()
		{
            // Code1 is required only when adding a customer and the box is editable.
            if (m_saveMode == SaveMode.ADDNEW && !txtCode1.IsReadOnly && ControlsUtil.IsEmptyControl(txtCode1, Properties.Resources.Str00270, true))
                return false;
            if (!IsValidCharge()) return false;
			if (!IsValidPasswd()) return false;
			if (!IsValidQuickOrderPasswd()) return false;

            // In edit mode, once a begin month has been recorded (anything other than "000000"),
            // the three opening balances must equal the values loaded when the window opened; any
            // change blocks the save.
            if (m_saveMode == SaveMode.EDIT && CallaVel.DbObject.Options.LastBeginMonth != "000000") {
                if (m_fOldBaln_buy != GMod.ConvertToDouble(txtBeginArrear.Text) || m_fOldBaln_sale != GMod.ConvertToDouble(txtBeginRecvbl.Text) || m_fOldBaln_pt != GMod.ConvertToDouble(txtBeginPt.Text)) {
                    MessageBox.Show(Properties.Resources.Str06724 + "\n\n" + Properties.Resources.Str05227);
                    return false;
                }
            }

			// Under the bHillsAgencyYn license a channel value of 0 means none was chosen, and the
			// save is refused.
			if (GVar.License.bHillsAgencyYn && Int32.Parse(cmbHillsChannel.SelectedValue.ToString()) == 0)
			{
				MessageBox.Show("채널을 지정후 저장해 주십시요", "확인");
				cmbHillsChannel.Focus();
				return false;
			}
            // For the add-on flag or either listed database user, both order times must be exactly
            // five characters with a colon at index 2 and numeric parts on both sides. For
            // example, "9:30" fails on length and "09:30" passes.
            if(GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "dbuser_a01" || GVar.Db.DbUser == "dbuser_b02")
            {
                int tmpcheck = 0;
                string reason = string.Empty;
                reason = "주문시간 형식(00:00)을 맞춰주시기 바랍니다.";
                if(txtOrderStart.Text.Length != 5 || txtOrderEnd.Text.Length != 5)
                {
                    MessageBox.Show(reason);
                    return false;
                }
                if(txtOrderStart.Text.Substring(2,1) != ":" || txtOrderEnd.Text.Substring(2,1) != ":")
                {
                    MessageBox.Show(reason);
                    return false;
                }
                if(!int.TryParse(txtOrderStart.Text.Split(':')[0],out tmpcheck) || !int.TryParse(txtOrderStart.Text.Split(':')[1],out tmpcheck))
                {
                    MessageBox.Show(reason);
                    return false;
                }
                if (!int.TryParse(txtOrderEnd.Text.Split(':')[0], out tmpcheck) || !int.TryParse(txtOrderEnd.Text.Split(':')[1], out tmpcheck))
                {
                    MessageBox.Show(reason);
                    return false;
                }
                // Accepted ranges are hours 0 to 24 and minutes 0 to 60 inclusive, so the default
                // end "24:00" set in ContinueAddNew passes.
                if(Convert.ToInt32(txtOrderStart.Text.Split(':')[0]) > 24 || Convert.ToInt32(txtOrderStart.Text.Split(':')[1]) > 60 ||
                    Convert.ToInt32(txtOrderStart.Text.Split(':')[0]) < 0 ||Convert.ToInt32(txtOrderStart.Text.Split(':')[1]) < 0)
                {
                    MessageBox.Show(reason);
                    return false;
                }
                if (Convert.ToInt32(txtOrderEnd.Text.Split(':')[0]) > 24 || Convert.ToInt32(txtOrderEnd.Text.Split(':')[1]) > 60 ||
                    Convert.ToInt32(txtOrderEnd.Text.Split(':')[0]) < 0 || Convert.ToInt32(txtOrderEnd.Text.Split(':')[1]) < 0)
                {
                    MessageBox.Show(reason);
                    return false;
                }
            }
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                if (!IsValidOfficeXCustomerBeginBalace()) return false;
            }

            // If a document ID is entered and CheckModuSignChangeYn reports a change, the document
            // status must have been refreshed (m_bModuSignUpYn) before saving.
            if (GVar.ConfigDB.AddonModuSign && txtMs_doc_id.Text != "" && CheckModuSignChangeYn(m_dtTable.Rows[0]) && !m_bModuSignUpYn)
            {
                MessageBox.Show("문서ID가 변경되었는데 문서상태를 갱신하지 않았습니다.", "확인");
                return false;
            }

            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                // Exception to the generic check: when the only complaint is that the customer row
                // was not modified, but the shop row was modified and itself passes validation,
                // the save goes ahead, provided a login_id is present.
                if (GVar.ConfigDB.AddonShopManage && (int)this.BizType != 0 && m_dbObject.LastInvalidErrCode == TableBase.InvalidErrorType.NOT_MODIFIED && this.m_dtTable_Shop.Rows[0].RowState == DataRowState.Modified && this.m_dbObject_Shop.IsValidInput(this.m_ShopSaveMode, this.m_dtTable_Shop.Rows[0]))
                {
                    if(m_dtTable.Rows[0]["login_id"].ToString() == "")
                    {
                        MessageBox.Show(Properties.Resources.Str05224, Properties.Resources.Str01055);
                        return false;
                    }
                    return true;
                }
                else
                {
                    // The message is not shown once contacts have been edited in this window,
                    // though the method still returns false.
                    if (m_dbObject.LastInvalidErrMessage != string.Empty && !m_isEditContact)
                        MessageBox.Show(m_dbObject.LastInvalidErrMessage);

                    // Moves focus to the control bound to the field that failed, when one is found
                    // and can take focus.
                    Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                    if (ctrl != null && ctrl.Focusable)
                        ctrl.Focus();
                    return false;
                }
            }

            // 계정과목이 설정되어 있지 않으면 오입력시 통계자료가 틀어질 수 있으므로 체크
            if (GVar.License.IsAcntLicensed)
            {
                // With the accounting license, the buy and sale accounts and both discount
                // accounts must all be chosen. The tax-office purchase account is also required
                // when the HomeTax add-on is on.
                if (this.fbBuyAcntCode.Code.Equals(string.Empty))
                {
                    MessageBox.Show(Properties.Resources.Str05228);
                    this.fbBuyAcntCode.Focus();
                    return false;
                }
                if (this.fbSaleAcntCode.Code.Equals(string.Empty))
                {
                    MessageBox.Show(Properties.Resources.Str05222);
                    this.fbSaleAcntCode.Focus();
                    return false;
                }
                if (this.fbBuyAcntCode_dc.Code.Equals(string.Empty))
                {
                    MessageBox.Show("입금 할인 계정과목 코드를 입력하셔야합니다.");
                    this.fbBuyAcntCode_dc.Focus();
                    return false;
                }
                if (this.fbSaleAcntCode_dc.Code.Equals(string.Empty))
                {
                    MessageBox.Show("출금 할인 계정과목 코드를 입력하셔야합니다.");
                    this.fbSaleAcntCode_dc.Focus();
                    return false;
                }
                if (GVar.ConfigDB.AddonHomeTax)
                { 
                    if (this.fbBuyAcntEtax_Code.Code.Equals(string.Empty))
                    {
                        MessageBox.Show("국세청매입 계정과목 코드를 입력하셔야합니다.");
                        this.fbBuyAcntEtax_Code.Focus();
                        return false;
                    }
                }
            }

            // A CMS account number must be unique across customers, compared with hyphens removed
            // and single quotes doubled for the SQL literal. For example, "123-45" is matched as
            // "12345".
            if (GVar.ConfigDB.AddonCMSLink && m_dtTable.Rows[0]["cms_acntnumber"] != null && !m_dtTable.Rows[0]["cms_acntnumber"].ToString().Equals(""))
            {
                if (m_saveMode == SaveMode.ADDNEW)
                {
                    if (GVar.Db.GetRowCount("customers", string.Format("REPLACE(cms_acntnumber, '-', '') = '{0}'",
                        m_dtTable.Rows[0]["cms_acntnumber"].ToString().Replace("-","").Replace("'", "''")
                        )) > 0)
                    {
                        MessageBox.Show(string.Format("『{0}』는 이미 등록된 CMS 코드 입니다.", m_dtTable.Rows[0]["cms_acntnumber"].ToString()));
                        return false;
                    }
                }
                else
                {
                    // When editing, the customer's own row is excluded by code so that keeping an
                    // unchanged number is allowed.
                    if (GVar.Db.GetRowCount("customers", string.Format("REPLACE(cms_acntnumber, '-', '') = '{0}' AND code <> {1}",
                        m_dtTable.Rows[0]["cms_acntnumber"].ToString().Replace("-", "").Replace("'", "''"),
                        m_dtTable.Rows[0]["code"]
                        )) > 0)
                    {
                        MessageBox.Show(string.Format("『{0}』는 이미 등록된 CMS 코드 입니다.", m_dtTable.Rows[0]["cms_acntnumber"].ToString()));
                        return false;
                    }
                }
            }

            return true;
		}

		/// <summary>
		/// A code of "0" means no charge person. A second charge person without a first one is
		/// rejected; for example, fbCharge "0" with fbCharge2 "5" fails.
		/// </summary>
		private bool IsValidCharge()
		{
			if (fbCharge.Code.Equals("0") && !fbCharge2.Code.Equals("0"))
			{
				MsgBox.ShowInformation(Properties.Resources.Str05219, GMod.GetApplicationProductName());
				return false;
			}
			return true;
		}

		/// <summary>
		/// An empty login ID skips every password check. In edit mode, an unchanged ID with an
		/// empty password also passes, which keeps the stored password. Otherwise the password and
		/// its confirmation must both be filled, must match, and must pass
		/// DataVerify.IsValidPassword.
		/// </summary>
		private bool IsValidPasswd()
		{
			if (string.IsNullOrEmpty(txtLoginId.Text))
				return true;
			
			if(m_saveMode == SaveMode.EDIT && txtLoginId.Text.Equals(m_dtTable.Rows[0]["login_id", DataRowVersion.Original].ToString()) && string.IsNullOrEmpty(txtLoginPasswd.Password))
				return true;
			
			if (string.IsNullOrEmpty(txtLoginPasswd.Password))
			{
				MessageBox.Show(Properties.Resources.Str05223);
				txtLoginPasswd.Focus();
				return false;
			}
			if (string.IsNullOrEmpty(txtLoginPasswdConfirm.Password))
			{
				MessageBox.Show(Properties.Resources.Str05226);
				txtLoginPasswdConfirm.Focus();
				return false;
			}
			if (!txtLoginPasswd.Password.Equals(txtLoginPasswdConfirm.Password))
			{
				MessageBox.Show(Properties.Resources.Str05229);
				txtLoginPasswdConfirm.Focus();
				return false;
			}
            // No message is shown here, so any feedback for a rejected password has to come from
            // IsValidPassword itself.
            if (!DataVerify.IsValidPassword(txtLoginPasswdConfirm.Password, false))
            {
                txtLoginPasswd.Focus(); // 위의 버튼클릭 이벤트 바인딩에서 버튼 클릭이라서 포커스가 넘어간 상태 발생됨
                return false;
            }

            return true;
		}

        /// <summary>
        /// Applies the same rules as IsValidPassword to the quick-order login, comparing against
        /// the original quickorder_id and prefixing each message with the quick-order label.
        /// </summary>
        private bool IsValidQuickOrderPasswd()
        {
            if (string.IsNullOrEmpty(txtQuickOrderLoginId.Text))
                return true;

            if (m_saveMode == SaveMode.EDIT && txtQuickOrderLoginId.Text.Equals(m_dtTable.Rows[0]["quickorder_id", DataRowVersion.Original].ToString()) && string.IsNullOrEmpty(txtQuickOrderLoginPasswd.Password))
                return true;

            if (string.IsNullOrEmpty(txtQuickOrderLoginPasswd.Password))
            {
                MessageBox.Show("발주퀵 " + Properties.Resources.Str05223);
                txtQuickOrderLoginPasswd.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(txtQuickOrderLoginPasswdConfirm.Password))
            {
                MessageBox.Show("발주퀵 " + Properties.Resources.Str05226);
                txtQuickOrderLoginPasswdConfirm.Focus();
                return false;
            }
            if (!txtQuickOrderLoginPasswd.Password.Equals(txtQuickOrderLoginPasswdConfirm.Password))
            {
                MessageBox.Show("발주퀵 " + Properties.Resources.Str05229);
                txtQuickOrderLoginPasswdConfirm.Focus();
                return false;
            }
            if (!DataVerify.IsValidPassword(txtQuickOrderLoginPasswdConfirm.Password, false))
            {
                txtQuickOrderLoginPasswd.Focus(); // 위의 버튼클릭 이벤트 바인딩에서 버튼 클릭이라서 포커스가 넘어간 상태 발생됨
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sums each opening balance over all office rows in m_officeXCustomerBeginBalanceTable; no
        /// office total may exceed the customer's own figure. For example, a begin_arrear of 1000
        /// against offices holding 600 and 500 (1100) is rejected, while an equal sum passes.
        /// </summary>
        private bool IsValidOfficeXCustomerBeginBalace()
        {
            double sumBeginArrear = m_officeXCustomerBeginBalanceTable.Select().Sum(x => x.Field<double>("begin_arrear"));
            double sumBeginRecvbl = m_officeXCustomerBeginBalanceTable.Select().Sum(x => x.Field<double>("begin_recvbl"));
            double sumBeginPt = m_officeXCustomerBeginBalanceTable.Select().Sum(x => x.Field<double>("begin_pt"));

            if (GMod.ConvertToDouble(m_dtTable.Rows[0]["begin_arrear"]) < sumBeginArrear)
            {
                MessageBox.Show("사업장의 기초 미불금이 너무 많습니다.");
                return false;
            }

            if (GMod.ConvertToDouble(m_dtTable.Rows[0]["begin_recvbl"]) < sumBeginRecvbl)
            {
                MessageBox.Show("사업장의 기초 미수금이 너무 많습니다.");
                return false;
            }

            if (GMod.ConvertToDouble(m_dtTable.Rows[0]["begin_pt"]) < sumBeginPt)
            {
                MessageBox.Show("사업장의 기초 포인트가 너무 많습니다.");
                return false;
            }

            return true;
        }

		#region 연락처 관련 이벤트
		/// <summary>
		/// Opens the contact dialog in add mode. While the customer is unsaved (Code "-1"), the
		/// dialog is told whether this is the first contact or a later one, and the new row comes
		/// back through CallHandlerNocode; for a saved customer, NOMAL_MODE is used.
		/// </summary>
		private void DataAdd()
		{
			CustomerContactSaveWindow form = new CustomerContactSaveWindow(SaveMode.ADDNEW);
			form.Owner = this.Owner;
			form.Ccode = this.Code;
			form.CallerHandler = SaveWindowHandler;
			form.CallHandlerNocode = CallHandlerNocode;

            if (Code == "-1" && m_dtTable2.Rows.Count == 0)
                form.contactSaveMode = CustomerContactSaveWindow.SaveType.NEW_SAVEFIRSTMODE;
            else if (Code == "-1")
                form.contactSaveMode = CustomerContactSaveWindow.SaveType.NEW_SAVEMODE;
            else
                form.contactSaveMode = CustomerContactSaveWindow.SaveType.NOMAL_MODE;

            // A cancelled dialog leaves the grid and m_isEditContact unchanged.
            if (form.ShowDialog() != true)
                return;

			string seq = form.Seq;
			this.RefreshSheetRow(seq, SaveMode.ADDNEW);

            m_isEditContact = true;
		}

		/// <summary>
		/// Edits the focused contact. For an unsaved customer, the dialog receives m_dtTable2
		/// itself and edits the in-memory row; otherwise the row is reread from the database after
		/// the dialog returns true.
		/// </summary>
		private void DataEdit()
		{
			string seq = GetRowKey(dataGrid1.View.FocusedRowHandle);
			if (seq == null)
			{
				MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
				return;
			}

			CustomerContactSaveWindow form = new CustomerContactSaveWindow(SaveMode.EDIT);
			form.Owner = this.Owner;

            if (Code == "-1")
            {
                form.m_dtTable = m_dtTable2;
                form.CallHandlerNocode = CallHandlerNocode;
                form.contactSaveMode = CustomerContactSaveWindow.SaveType.NEW_UPDATEMODE;
            }
			form.Ccode = Code;
			form.Seq = seq;

			if (form.ShowDialog() == true)
			{
				this.RefreshSheetRow(seq, SaveMode.EDIT);
                m_isEditContact = true;
            }
		}

		/// <summary>
		/// Asks for confirmation, then deletes the focused contact. The database delete runs only
		/// for a saved customer, and a failed delete returns before the grid changes. The row is
		/// then removed from m_dtTable2 in both cases.
		/// </summary>
		private void DataDelete()
		{

			string seq = GetRowKey(dataGrid1.View.FocusedRowHandle);
			if (seq == null)
			{
				MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
				return;
			}


			if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05225, false) == MessageBoxResult.No)
				return;

            if (Code != "-1" && !m_dbObject2.DeleteRow(Code, seq, true))
				return;

			FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this.Owner, false, 1000);

			GVar.Db.DataRowDelete(m_dtTable2, seq);

			dataGrid1.View.Focus();
            m_isEditContact = true;
        }

		/// <summary>
		/// Reloads every contact of the current customer ordered by seq, disposes the previous
		/// table, and sets seq as the primary key before binding it to the grid.
		/// </summary>
		private void RefreshSheet()
		{
			string tsql = string.Empty;
			tsql += this.GetSelectSql();
			tsql += string.Format(" WHERE ccode = {0} ", Code);
			tsql += " ORDER BY a.seq ";

			if (m_dtTable2 != null) m_dtTable2.Dispose();

			m_dtTable2 = GVar.Db.GetDataTable(tsql);
			GVar.Db.CreateTablePrimaryKey(m_dtTable2, new string[] { "seq" });
            dataGrid1.ItemsSource = m_dtTable2;
        }

		/// <summary>
		/// A negative row handle means no row is focused and yields null, which DataEdit and
		/// DataDelete treat as no selection; otherwise the key field of m_dbObject2 is read from
		/// the row.
		/// </summary>
		private string GetRowKey(int _rowHandle)
		{
			if (_rowHandle < 0)
				return null;

			return ((DataRowView)this.dataGrid1.GetRow(_rowHandle)).Row[this.m_dbObject2.KeyField].ToString();
		}

		/// <summary>
		/// Rereads one contact by customer code and seq; if the row is not found, nothing changes.
		/// ADDNEW appends the row and selects the last grid row, and EDIT overwrites the matching
		/// row in m_dtTable2.
		/// </summary>
		private void RefreshSheetRow(string _seq, SaveMode _savemode)
		{
			string tSql = string.Format("{0} WHERE a.ccode = {1} AND a.seq = {2}", GetSelectSql(), Code, _seq);
			DataRow tRow = GVar.Db.GetDataRow(tSql);
			if (tRow == null) return;

			switch (_savemode)
			{
				case SaveMode.ADDNEW:
					m_dtTable2.ImportRow(tRow);
                    this.dataGrid1.SelectedItem = this.dataGrid1.GetRowByListIndex(m_dtTable2.Rows.Count - 1);

                    break;

				case SaveMode.EDIT:
					GVar.Db.DataRowOverwrite(tRow, m_dtTable2);
					break;
			}
		}

		/// <summary>
		/// Base query only; callers append their own WHERE and ORDER BY clauses, which refer to the
		/// alias a.
		/// </summary>
		private string GetSelectSql()
		{
			string tSql = string.Empty;
			tSql += "SELECT a.*";
			tSql += " FROM customer_contact AS a ";
		
			return tSql;
		}

		/// <summary>
		/// Callback from the contact dialog. The first argument is used as the contact seq and the
		/// row is always appended, whatever _saveMode says.
		/// </summary>
		private void SaveWindowHandler(string _code, SaveMode _saveMode)
		{
			RefreshSheetRow(_code, SaveMode.ADDNEW);
		}

        /// <summary>
        /// Renumbers the in-memory contacts 1..n in their current order. When _seq is "-1", the
        /// supplied row is appended as number n+1; for example, three rows become "1", "2", "3" and
        /// the new row gets 4. The grid source is then reassigned.
        /// </summary>
        private void CallHandlerNocode(DataRow _datarowNocde, string _seq)
        {
            for(int i = 0; i < m_dtTable2.Rows.Count; i++)
            {
                m_dtTable2.Rows[i]["seq"] = (i + 1).ToString();
            }
            if (_seq == "-1")
            {
                _datarowNocde["seq"] = m_dtTable2.Rows.Count + 1;
                m_dtTable2.ImportRow(_datarowNocde);
            }

            this.dataGrid1.ItemsSource = m_dtTable2;
        }
		#endregion


		/// <summary>
		/// Resets the window to a new blank customer after recording the current row's office, and
		/// restores the default accounts, flags and password boxes.
		/// </summary>
		private void ContinueAddNew()
		{

            int tOcode = (GVar.LoginUser.OfficeCode);

            // ID 초기화
            Code = "-1";
            comp_name = "";

            // The office is read from the current row before the table is cleared below, so the
            // next customer keeps the same office.
            tOcode = Int32.Parse(m_dtTable.Rows[0]["ocode"].ToString());
            // Zeroing the remembered balances keeps IsValid's edit-mode balance comparison from
            // using the previous customer's figures.
            m_fOldBaln_buy = m_fOldBaln_sale = m_fOldBaln_pt = 0;

            // 기존 정보 지우기
            m_dtTable.Rows.Clear();
            // The password boxes are cleared here, in addition to the row being cleared.
            txtLoginPasswd.Clear();
            txtLoginPasswdConfirm.Clear();
            txtQuickOrderLoginPasswd.Clear();
            txtQuickOrderLoginPasswdConfirm.Clear();

			// 새로운 ROW 가져오기
			m_dbObject.GetNewRow(m_dtTable);
			m_dtTable.Rows[0]["biztype"] = (int)this.BizType;
			m_dtTable.Rows[0]["charge_name"] = Properties.Resources.Str03961;
			m_dtTable.Rows[0]["charge_name2"] = Properties.Resources.Str03961;
			m_dtTable.Rows[0]["ocode"] = tOcode;
            m_dtTable.Rows[0]["acnt_code_buy"] = "25100";
            m_dtTable.Rows[0]["account_name_buy"] = Properties.Resources.Str05220;
            m_dtTable.Rows[0]["acnt_code_sale"] = "10800";
            m_dtTable.Rows[0]["account_name_sale"] = Properties.Resources.Str05221;

            m_dtTable.Rows[0]["acnt_code_dc_buy"] = "14700";
            m_dtTable.Rows[0]["account_name_dc_buy"] = "매입환출및에누리";
            m_dtTable.Rows[0]["acnt_code_dc_sale"] = "40200";
            m_dtTable.Rows[0]["account_name_dc_sale"] = "매출환입및에누리";

            m_dtTable.Rows[0]["acnt_etax_buy"] = "14600";
            m_dtTable.Rows[0]["acnt_etax_buy_name"] = "상품";

            if (GVar.ConfigDB.AddonCMSLink)
            {
                m_dtTable.Rows[0]["cms_bankcode"] = "003"; // 은행 기본 기업
            }

            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                m_dtTable.Rows[0]["place_nm"] = 0;
                m_dtTable.Rows[0]["type_nm"] = 0;
            }

            // The VAT type comes from the form setting (default "1"), and the combo index is set
            // to the same number.
            m_dtTable.Rows[0]["vattype"] = int.Parse(m_cfgForm2.GetValue("거래처관리설정_VAT구분", "1").ToString());
            cmbVattype.SelectedIndex = Convert.ToInt32(m_dtTable.Rows[0]["vattype"].ToString());

            if (GVar.ConfigDB.AddonDeliveryCj || GVar.ConfigDB.AddonDeliveryilogen || GVar.ConfigDB.AddonDeliveryObrora || GVar.ConfigDB.AddonDeliveryHanjin)
            {
                m_dtTable.Rows[0]["deliverysaleyn"] = 1;
                chkDeliveryCheck.IsChecked = true;
            }

            // Uses the same condition as the order-time check in IsValid. The default window
            // "00:00" to "24:00" passes that check.
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "dbuser_a01" || GVar.Db.DbUser == "dbuser_b02")
            {
                m_dtTable.Rows[0]["onlineordertime_yn"] = 0;
                m_dtTable.Rows[0]["onlineordertime"] = "00:00~24:00";
                chkOrderTime.IsChecked = false;
                txtOrderStart.Text = "00:00";
                txtOrderEnd.Text = "24:00";
            }

            if (GVar.Db.DbUser.Contains("dbuser_c03"))
            {
                m_dtTable.Rows[0]["rec_cafe24_yn"] = 0;
                ChkRecCafe24_Yn.IsChecked = false;
            }

            SetDefaultSettlementDay();

			// 상호,전화번호 부분에만 포커스
			m_dtTable.Rows[0].AcceptChanges();
            // The defaults were accepted just above, so they count as the row's original values
            // rather than user edits. If RefreshData fails, the window closes instead of staying
            // half reset.
            if (!RefreshData())
            {
                Close();
                return;
            }
            if (GVar.ConfigDB.AddonShopManage)
            {
                m_dtTable_Shop.Rows.Clear();
                RefreshDataShop();
            }
            txtCompName.Focus();
            

            // The web link and web limit tables are dropped and reloaded so that they belong to
            // the new customer, and their save flags are cleared.
            if (GVar.ConfigDB.AddonWeblink)
            {
                m_bWebLink = false;
                m_dtTable_WebLink = null;
                dataGrid_Web.ItemsSource = null;
                LoadWebLinkTable();

                m_bWebLimit = false;
                m_dtTable_WebLimit = null;
                dataGrid_Web_L.ItemsSource = null;
                LoadWebLimitTable();
            }

            LoadEventDataTable(Code);

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                LoadOfficeXCustomerBalance();
            }

            // The document status, its tag and time are cleared before MudoSignInit runs.
            if (GVar.ConfigDB.AddonModuSign)
            {
                txtMs_doc_status.Tag = "";
                txtMs_doc_status.Text = "";
                txtMs_doc_time.Text = "";
                MudoSignInit();
            }
        }

        /// <summary>
        /// Opens the extra phone-number dialog just below the button. PointToScreen returns device
        /// pixels, so the point is converted with TransformFromDevice to get WPF units for Left and
        /// Top before the fixed offsets are applied.
        /// </summary>
        private void btnAddTelNo_Click(object sender, RoutedEventArgs e)
        {
            CustomersTelAddSaveWindow tmpForm = new CustomersTelAddSaveWindow(this);
            tmpForm.Owner = GetWindow(this);
            var thisOia = btnAddTelNo.PointToScreen(new Point(0, 0));
            thisOia = PresentationSource.FromVisual(btnAddTelNo).CompositionTarget.TransformFromDevice.Transform(thisOia);

            tmpForm.Left = thisOia.X - 7;
            tmpForm.Top = thisOia.Y + 23;
            tmpForm.ShowDialog();
        }

        /// <summary>
        /// On checking, counts the customers that already use the smartphone feature. The allowance
        /// is the licensed number, or 1 when the license gives none. For example, a license of 0
        /// with one customer registered undoes the check, and so does a license of 5 with five
        /// registered.
        /// </summary>
        private void chkUseSmartPhone_Click(object sender, RoutedEventArgs e)
        {
            if((bool)chkUseSmartPhone.IsChecked)
            {
                string lWhereString = string.Empty;
                long lFoundRows = 0;

                lWhereString = string.Format("usesmartphone = true");
                lFoundRows = GVar.Db.GetRowCount("customers", lWhereString);

                //라이센스 SMART 주문 수가 없으면 1건으로 보고, 이미 사용 등록한 수가 그 이상이면 체크 불가
                int lAddCount = GVar.License.SmartOrderLicenseNum > 0 ? 0 : 1;
                if (GVar.License.SmartOrderLicenseNum + lAddCount <= lFoundRows)
                {
					MsgBox.ShowExclamation(this, Properties.Resources.Str05230, "");
                    chkUseSmartPhone.IsChecked = false;
                    return;
                }
            }
        }

        /// <summary>
        /// In edit mode the placeholder boxes are hidden and focus goes to the real password box,
        /// so the user types into it.
        /// </summary>
        private void txtLoginPasswdView_GotFocus(object sender, RoutedEventArgs e)
        {
            if(m_saveMode == SaveMode.EDIT)
            {
                txtLoginPasswdView.Visibility = Visibility.Collapsed;
                txtLoginPasswdConfirmView.Visibility = Visibility.Collapsed;
                txtLoginPasswd.Focus();
            }
        }

        /// <summary>
        /// Marks the key as handled when MyMoveFocus has moved focus, so the password box does not
        /// process it too.
        /// </summary>
        private void txtLoginPasswd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// In edit mode, leaving the password empty brings the placeholder boxes back and clears
        /// the confirmation, but only when chkpasswd holds a value other than empty and the one
        /// fixed value tested here.
        /// </summary>
        private void txtLoginPasswd_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_saveMode == SaveMode.EDIT)
            {
                if(txtLoginPasswd.Password == null || txtLoginPasswd.Password == "")
                {
                    if (m_dtTable.Rows[0]["chkpasswd"] != null && m_dtTable.Rows[0]["chkpasswd"].ToString() != "" && m_dtTable.Rows[0]["chkpasswd"].ToString() != "e3b2604c7e1c53bc5e0279492dab5b69c4db59497b87ad555968de9acb236f75")
                    {
                        txtLoginPasswdView.Visibility = Visibility.Visible;
                        txtLoginPasswdConfirmView.Visibility = Visibility.Visible;
                        txtLoginPasswdConfirm.Password = "";
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is removed on the initial selection at load, so only a user's tab change is
        /// saved to the form setting.
        /// </summary>
        private void TbaControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return; //한번만 변경

            m_cfgForm.SetValue("거래처등록_우측탭", TbaControl1.SelectedIndex.ToString());
        }
    }
}
