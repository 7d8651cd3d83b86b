/*
 * Loads one transaction row from MainTable, joined with its customer, employee, card, bank book,
 * bill note and site data, and shows it in the window's editors. On save, it writes the editors
 * back to that row. LoadDataTable fills m_dtTable, and in edit mode also takes a snapshot,
 * m_dtTable_Copy. RefreshData binds row 0 to the controls. btnSave_Click then runs AssignData,
 * IsValid and Save_YN before inserting or updating, and most failure exits copy the snapshot back
 * into m_dtTable. After a successful new entry, ContinueAddNew can seed a fresh row and rebind it
 * through the same RefreshData path.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.UserControls;
using J3Main.Properties;
using DevExpress.Xpf.Editors;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class RecvPaySaveWindow : System.Windows.Window
    {
		#region 메시지를 적용하기 위한 부분

        /// <summary>
        /// 데이터 가져와서 Table에 넣기----------------------------------------
        /// </summary>
        /// <param name="_code">현재 선택 된 Table에 Code - 자신의 Code </param>
        /// <returns></returns>
        private bool LoadDataTable(string _code)
        {
            // The column list is built piece by piece. SALE mode adds return-pair, card approval,
            // change, cancel, POS close and depositor columns. Other columns depend on the
            // database user or the tax-refund add-on, so any code that reads them has to test the
            // same conditions.
            string query = "select ";
            query += " m.nidx, m.dealdate, ";                                      //기본
            query += " m.ocode, m.ccode, c.comp_alias, c.comp_name, ";
            query += " m.amount, m.total, m.dc, m.dealtype, ";      // 금액정보
            query += " m.fee, m.subcode, m.submemo, ";// 거래정보
            query += " m.expiredate, m.charge_code, ";//만료일, 유효일자, 입력자Code
            query += " e3.name as charge_name, m.remarks, ";                                // 비고
            query += " m.dealidx, m.input_type, ";
            query += " m.billnote_code, bi.code as billnote_name, ";//어음정보
            query += " m.card_code, cc.name as card_name, ";//카드정보
            query += " m.bankbook_code, bb.name as bank_name, ";
            query += " m.`savepoint`, ";                         //적립금
            query += " m.usepoint, ";                              //사용적립금
            // oldtot keeps the gross before editing: amount 10000, dc 500 and usepoint 1000 give
            // 11500. RefreshData stores it in m_fOldTot.
            query += " m.amount + m.dc + m.usepoint as oldtot, ";   //거래정보 이전금액
            // oldpoint is the net points the saved row consumed: usepoint 1000 minus savepoint 300
            // gives 700. RefreshData stores it in m_fOldPoint.
            query += " m.usepoint - m.`savepoint` as oldpoint, ";   //적립금 이전금액
            query += " m.gcode, ct.const_name as const_name, ";     // 현장 정보
            query += " m.accountbook_code,";                        // 가계부
            if (m_BizMode == BizMode.SALE)
            {
                query += " m.ret_pair_nidx,";                       // 반절 nidx fields
                query += " m.approvaltype,";                        // 카드 승인구분
                query += " m.changemoney,";                         // 잔돈
            }

            query += " m.data_creator, e2.name as data_creator_name, ";              // 등록
            query += " m.data_updater, e1.name as data_updater_name, ";              // 수정
            query += " m.data_updated, m.data_created,";      // 수정일, 등록일
            // Both balance columns are the same net value with opposite signs. With cur_arrear
            // 5000 and cur_recvbl 2000, the row gets cur_arrear 3000 and cur_recvbl -3000.
            // RefreshData shows the first in BUY mode and the second in SALE mode.
            query += " c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.taxno, m.userstype";    // 업체 미수미입
            query += " ,m.b_logcode";
            if (m_BizMode == BizMode.SALE)
            {
                query += ", m.bf_recvbl_back, m.cancel_flag, m.pos_close_key";
            }
            query += " , m.dealnum_recv";
            if (GVar.Db.DbUser == "customer_a" && m_BizMode == BizMode.SALE)
            {
                query += " , m.savepoint_back";
            }
            if (m_BizMode == BizMode.SALE)
            {
                query += " , m.depositor_name";
            }
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                query += ", m.taxRefund";
            }

            query += " from " + MainTable + " m ";

            // Because this is an inner join, a row whose ccode has no match in customers comes
            // back as zero rows.
            query += " inner join customers c on m.ccode = c.code ";
            query += " left join employees e1 on m.data_updater = e1.code ";
            query += " left join employees e2 on m.data_creator = e2.code ";
            query += " left join employees e3 on m.charge_code = e3.code ";
            query += " LEFT JOIN billnote bi ON m.billnote_code = bi.code ";
            query += " LEFT JOIN credit_card cc on m.card_code = cc.nidx ";
            query += " LEFT JOIN bankbook bb on m.bankbook_code = bb.nidx ";
            query += " LEFT JOIN constrt ct ON m.gcode = ct.code ";

            long nidx;
            // The code is parsed before any query runs and is appended as a number. A non-numeric
            // code returns false without touching the database.
            if (!long.TryParse(_code, out nidx))
            {
                return false;
            }

            query += " where m.nidx = " + nidx;

            m_dtTable = GVar.Db.GetDataTable(query, true, false);

            if (m_dtTable == null)
            {
                return false;
            }
            // Only edit mode requires a row. In add-new mode an empty result still returns true.
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            if (m_saveMode == SaveMode.EDIT)
            {
                // The snapshot is taken only in edit mode. btnSave_Click copies it back into
                // m_dtTable after a failed or refused save, and Save_YN compares the bill note
                // code against it.
                m_dtTable_Copy = m_dtTable.Copy();
            }

            return true;



        }

        /// <summary>
        /// Display 화면에 Binding --------------------------------------
        /// </summary>
        /// <returns></returns>
        private bool RefreshData()
        {
            // Expects LoadDataTable or ContinueAddNew to have left at least one row in m_dtTable,
            // because Rows[0] on an empty table throws.
            DataRow dtRow = m_dtTable.Rows[0];

            // The flag is raised only while the stored date is written, so handlers that check
            // m_bNoDateEvent can tell this load from a user edit. m_dOldDealdate then keeps the
            // loaded date.
            m_bNoDateEvent = true;
            dtpDealdate.EditValue = GMod.ConvertToDateTime(dtRow["dealdate"]);
            m_bNoDateEvent = false;

            m_dOldDealdate = dtpDealdate.DateTime;

            // A deal type marked hidden in category 6 of code_dictionary is added to the combo
            // before selection. Without that, a record saved with that type would have no item for
            // SelectedValue to match.
            DataRow drDealType = GVar.Db.GetDataRow("SELECT * FROM code_dictionary WHERE cate_code = 6 and code = " + int.Parse(dtRow["dealtype"].ToString()));
            if (drDealType != null && drDealType["hidden"].ToString() == "True")
            {
                AddItemToComboBox(drDealType["code"].ToString(), drDealType["name"].ToString());
            }

            cmbDealType.SelectedValue = int.Parse(dtRow["dealtype"].ToString());

            Display_Setting();
			// For existing records this restores the customer, the project filter for that
			// customer and the point baselines dBfUsePoint and dBFSavePoint. Add-new clears the
			// customer instead.
			if (m_saveMode != SaveMode.ADDNEW)
            {
				fbCustomers.SetTextCode(dtRow["ccode"].ToString(), dtRow["comp_name"].ToString());
				m_ccode = dtRow["ccode"].ToString();
				if (m_bProjectUseYn)
				{
					m_parm_Project.CCode = int.Parse(m_ccode);
					fbProject.Parms = m_parm_Project;
				}
				SetPointIndex();

                dBfUsePoint = double.Parse(m_dtTable.Rows[0]["usepoint"].ToString());
                dBFSavePoint = double.Parse(m_dtTable.Rows[0]["savepoint"].ToString());
            }
			else
			{
				fbCustomers.SetTextCode(System.DBNull.Value, System.DBNull.Value);
				m_ccode = string.Empty;
			}

			if (m_saveMode == SaveMode.ADDNEW)
			{
				fbEmployees.ClearTextAndCode();
			}
			else
			{
				fbEmployees.SetTextCode(dtRow["charge_code"].ToString(), dtRow["charge_name"].ToString());
			}

			if (m_saveMode == SaveMode.ADDNEW)
			{
				fbProject.ClearTextAndCode();
			}
			else
			{
				fbProject.SetTextCode(dtRow["gcode"].ToString(), dtRow["const_name"].ToString());
			}


            txtAmount.Text = dtRow["amount"].ToString();
            txtDc.Text = dtRow["dc"].ToString();
            txtSavepoint.Text = dtRow["savepoint"].ToString();
            txtUsepoint.Text = dtRow["usepoint"].ToString();
            txtTotal.Text = dtRow["total"].ToString();

            // m_Total, m_fOldTot and m_fOldPoint hold the loaded values separately from the text
            // boxes, which the user may still change.
            m_Total = double.Parse(dtRow["total"].ToString());

            m_fOldTot = double.Parse(dtRow["oldtot"].ToString());

            m_fOldPoint = double.Parse(dtRow["oldpoint"].ToString());

            cmbUsersType.SelectedValue = dtRow["userstype"].ToString();
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    txtPresent.Text = dtRow["cur_arrear"].ToString();
                    break;
                case BizMode.SALE:
                    txtPresent.Text = dtRow["cur_recvbl"].ToString();
                    break;
            }



            txtRemarks.Text = dtRow["remarks"].ToString();

			txtSaleNum.Text = dtRow["dealidx"].ToString();
			m_sOldDealNo = txtSaleNum.Text;

            // Only SALE mode selects depositor_name, so it is read only there; in other modes its
            // panel is collapsed.
            if(m_BizMode == BizMode.SALE)
            {
                txtDepositorName.Text = dtRow["depositor_name"].ToString();
            }
            else
            {
                dpDepositorName.Visibility = System.Windows.Visibility.Collapsed;
            }
			
            #region 각 결제 방법별 영역

            

            // In add-new mode the card, bank book and bill note pickers are cleared. Otherwise
            // they are filled from the row, and the card and any non-empty bill note are
            // validated.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                fbCRCard.SetTextCode(dtRow["card_code"].ToString(), dtRow["card_name"].ToString());

                CRCard_Validate(dtRow["card_code"].ToString());
            }
			else
			{
				fbCRCard.SetTextCode(DBNull.Value, DBNull.Value);
			}
            if (m_saveMode != SaveMode.ADDNEW)
            {
                fbBankbook.SetTextCode(dtRow["bankbook_code"].ToString(), dtRow["bank_name"].ToString());
            }
			else
			{
				fbBankbook.SetTextCode(DBNull.Value, DBNull.Value);
			}
            if (m_saveMode != SaveMode.ADDNEW)
            {
                fbBNote.SetTextCode(dtRow["billnote_code"].ToString(), dtRow["billnote_name"].ToString());
				if (dtRow["billnote_code"].ToString() != string.Empty)
				{
					BillNote_Validate(dtRow["billnote_code"].ToString());
				}
            }
			else
			{
				fbBNote.SetTextCode(DBNull.Value, DBNull.Value);
			}
            // Which fee and date editors are filled depends on m_PaymentType. Card fills the card
            // fee and pay date, bank book fills only the bank fee, and any other non-cash type
            // fills only the date taken from expiredate.
            if (m_PaymentType == PaymentType.CREDIT_CARD)
            {
                txtChargeCard.Text = dtRow["fee"].ToString();
                dtpPaydate.EditValue = GMod.ConvertToDateTime(dtRow["expiredate"]);
            }
            else if (m_PaymentType == PaymentType.BANK_BOOK)
            {
                txtChargeBank.Text = dtRow["fee"].ToString();
            }
            else if (m_PaymentType != PaymentType.CASH)
            {
                dtpPaydate.EditValue = GMod.ConvertToDateTime(dtRow["expiredate"]);
            }
			#endregion


			// Audit fields appear only for stored records, with each employee code shown in
			// parentheses after the name.
			if (m_saveMode != SaveMode.ADDNEW)
			{
				txtDataCreated.Text = String.Format("{0:yyyy-MM-dd HH:mm:ss}", dtRow["data_created"]);
				txtDataCreatorName.Text = dtRow["data_creator_name"].ToString();
				txtDataCreator.Text = String.Format(" ({0})", dtRow["data_creator"]);
				txtDataUpdated.Text = String.Format("{0:yyyy-MM-dd HH:mm:ss}", dtRow["data_updated"]);
				txtDataUpdaterName.Text = dtRow["data_updater_name"].ToString();
				txtDataUpdater.Text = String.Format(" ({0})", dtRow["data_updater"]);
			}

            // An empty dealidx means the record is not tied to a deal number, so m_iMasterIndex
            // becomes -1 and the deal search buttons stay usable. A linked record locks those
            // buttons, parses the number and sets m_NoSetDealPriceYn.
            if (dtRow["dealidx"].ToString() == "")
            {
                m_iMasterIndex = -1;
                btnFindSaleNum.IsEnabled = true;
                btnFindSaleCancel.IsEnabled = true;
            }
            else
            {
                btnFindSaleNum.IsEnabled = false;
                btnFindSaleCancel.IsEnabled = false;
                m_iMasterIndex = int.Parse(dtRow["dealidx"].ToString());

                m_NoSetDealPriceYn = true;
            }

            

            // The tax bill label is set only when editing a SALE record. A non-empty taxno marks
            // the record ISSUED, and btnSave_Click then refuses to save it.
            if (m_BizMode == BizMode.SALE && m_saveMode == SaveMode.EDIT)
            {
                if (dtRow["taxno"].ToString() != "")
                {
                    lblTaxBillYn.Content = Properties.Resources.Str04188;
                    lblTaxBillYn.Foreground = Brushes.Blue;
                    m_ReceiveTaxType = ReceiveTaxType.ISSUED;
                }
                else
                {
                    lblTaxBillYn.Content = Properties.Resources.Str00022;
                    lblTaxBillYn.Foreground = Brushes.Red;
                    m_ReceiveTaxType = ReceiveTaxType.NONE;
                }
            }

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                txtTaxRefund.Text = dtRow["taxRefund"].ToString();
            }
            FindDealTotalByDealNum();
            return true;            
        }
        #endregion
        #region 저장

        /// <summary>
        /// Returns whether the save may go on. The check only runs when the combo's item at index 3
        /// is selected and the bill note code differs from the snapshot. It then counts receive and
        /// payment rows that use that bill note. If the side matching the mode already uses it
        /// (payment for BUY, receive for SALE), the user must answer Yes. No matching billnote row
        /// means the save continues.
        /// </summary>
        public bool Save_YN(string _sBillnoteCode)
		{
			if (cmbDealType.SelectedIndex != 3) return true;
			if (m_dtTable_Copy.Rows[0]["billnote_code"].ToString() == fbBNote.Code) return true;
			string sql_str = string.Empty;
			sql_str = " SELECT a.billpart, a.billstat, count(b.billnote_code) AS rec_cnt, count(c.billnote_code) AS pay_cnt";
			sql_str += " FROM billnote AS a";
			sql_str += " LEFT JOIN receive AS b ON a.code = b.billnote_code";
			sql_str += " LEFT JOIN payment AS c ON a.code = c.billnote_code";
			// Backslashes and single quotes are doubled before the code goes into the literal, so
			// O'1 becomes O''1.
			sql_str += " WHERE a.code = '" + (_sBillnoteCode ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
			sql_str += " GROUP BY a.billpart, a.billstat";

			DataTable dt = GVar.Db.GetDataTable(sql_str, true, false);

			if (dt.Rows.Count == 0) return true;

			int rec_cnt = Convert.ToInt32(dt.Rows[0]["rec_cnt"]);
			int pay_cnt = Convert.ToInt32(dt.Rows[0]["pay_cnt"]);

			string msg2 = "동일한 어음번호로 등록된 내역이 존재합니다. 그래도 등록하시겠습니까?";
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    if (pay_cnt > 0)
                    {
                        return (MessageBox.Show(msg2, Properties.Resources.Str01052, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
                    }
                    break;

                case BizMode.SALE:
                    if (rec_cnt > 0)
                    {
                        return (MessageBox.Show(msg2, Properties.Resources.Str01052, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// 해당 Table의 Row에 변경된 사항 처리---------------------------------------
        /// </summary>
        /// <returns></returns>
        private bool AssignData()
        {
            // Writes each editor value into row 0 through TableBase.ChangedAssign and returns true
            // on every path. The row state is read first because the customer balance assigned
            // next is not a user edit.
            bool isModified = false;
			DataRow dtRow = m_dtTable.Rows[0];
			if (dtRow.RowState == DataRowState.Modified)
			{
				isModified = true;
			}

			if (fbCustomers.Code != "")
			{
				switch (m_BizMode)
				{
					case BizMode.BUY:
						TableBase.ChangedAssign(dtRow, "cur_arrear", Get_cur(fbCustomers.Code));
						break;
					case BizMode.SALE:
						TableBase.ChangedAssign(dtRow, "cur_recvbl", Get_cur(fbCustomers.Code));
						break;
				}

				// AcceptChanges makes the refreshed balance part of the original version, so an
				// otherwise untouched row is not counted as Modified. It runs only when the row
				// was not already Modified, because it would also turn any earlier pending edits
				// into originals.
				if (!isModified) m_dtTable.Rows[0].AcceptChanges();
			}
			if (m_saveMode != SaveMode.ADDNEW)
			{
				TableBase.ChangedAssign(dtRow, "nidx", Nidx);
			}

			// With either sharing add-on, ocode is taken from m_iOcode as it is. Otherwise ocode
			// is looked up again only when an existing record's customer has changed.
			if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare)
			{
				TableBase.ChangedAssign(dtRow, "ocode", m_iOcode);
			}
			else
			{
				if (m_saveMode != SaveMode.ADDNEW)
				{
					if (!dtRow["ccode"].ToString().Equals(fbCustomers.Code))
					{
						m_iOcode = GetCustomerOcode(fbCustomers.Code);
						TableBase.ChangedAssign(dtRow, "ocode", m_iOcode);
					}
				}
			}


			TableBase.ChangedAssign(dtRow, "dealdate", dtpDealdate.EditValue);
			if (fbCustomers.Code != "")
			{
				TableBase.ChangedAssign(dtRow, "ccode", fbCustomers.Code);
			}
			else
			{
				TableBase.ChangedAssign(dtRow, "ccode", DBNull.Value);
			}

			if (fbProject.Code != "")
			{
				TableBase.ChangedAssign(dtRow, "gcode", fbProject.Code);
			}
			else
			{
				// An empty project is stored as 0 rather than null, as is an empty charge employee
				// further down. This matches the defaults that ContinueAddNew writes.
				TableBase.ChangedAssign(dtRow, "gcode", 0);
			}

			TableBase.ChangedAssign(dtRow, "dealtype", cmbDealType.SelectedValue);

			// A difference between the Original and Current versions means the deal type changed.
			// The old method's card, bank book, bill note, sub code, memo and expiry are cleared,
			// so the branches below write only the new method's fields.
			if (dtRow["dealtype", DataRowVersion.Original].ToString() != dtRow["dealtype", DataRowVersion.Current].ToString())
			{
				TableBase.ChangedAssign(dtRow, "submemo", "");
				TableBase.ChangedAssign(dtRow, "subcode", "");
				TableBase.ChangedAssign(dtRow, "card_code", DBNull.Value);
				TableBase.ChangedAssign(dtRow, "bankbook_code", DBNull.Value);
				TableBase.ChangedAssign(dtRow, "billnote_code", DBNull.Value);
				TableBase.ChangedAssign(dtRow, "expiredate", DBNull.Value);
			}

			TableBase.ChangedAssign(dtRow, "amount", txtAmount.Value);
			TableBase.ChangedAssign(dtRow, "dc", txtDc.Value);
			// For the database user customer_a, the point value goes to savepoint_back while
			// m_bVisit_Take is set. Every other case writes savepoint.
			if (GVar.Db.DbUser.Equals("customer_a"))
			{
				if (m_bVisit_Take)
				{
					TableBase.ChangedAssign(dtRow, "savepoint_back", txtSavepoint.Value);
				}
				else
				{
					TableBase.ChangedAssign(dtRow, "savepoint", txtSavepoint.Value);
				}
			}
			else
			{
				TableBase.ChangedAssign(dtRow, "savepoint", txtSavepoint.Value);
			}
			TableBase.ChangedAssign(dtRow, "usepoint", txtUsepoint.Value);
			TableBase.ChangedAssign(dtRow, "total", txtTotal.Value);

			// Payment details follow m_PaymentType. Card and bank book each write their own code,
			// copy it into subcode and submemo, and store a fee. Any other non-cash type uses the
			// bill note picker, with the expiry taken from the text of txtBNote_expiredate.
			if (m_PaymentType == PaymentType.CREDIT_CARD)
			{
				TableBase.ChangedAssign(dtRow, "fee", txtChargeCard.Value);


				if (fbCRCard.Code != "")
				{
					TableBase.ChangedAssign(dtRow, "card_code", fbCRCard.Code);
					TableBase.ChangedAssign(dtRow, "subcode", fbCRCard.Code);
					TableBase.ChangedAssign(dtRow, "submemo", fbCRCard.Text);
				}
				else
				{
					TableBase.ChangedAssign(dtRow, "card_code", DBNull.Value);
				}

				TableBase.ChangedAssign(dtRow, "expiredate", dtpPaydate.EditValue);
			}
			else if (m_PaymentType == PaymentType.BANK_BOOK)
			{
				TableBase.ChangedAssign(dtRow, "fee", txtChargeBank.Value);

				if (fbBankbook.Code != "")
				{
					TableBase.ChangedAssign(dtRow, "bankbook_code", fbBankbook.Code);
					TableBase.ChangedAssign(dtRow, "subcode", fbBankbook.Code);
					TableBase.ChangedAssign(dtRow, "submemo", fbBankbook.Text);
				}
				else
				{
					TableBase.ChangedAssign(dtRow, "bankbook_code", DBNull.Value);
				}
			}
			else if (m_PaymentType != PaymentType.CASH)
			{
				if (fbBNote.Code != "")
				{
					TableBase.ChangedAssign(dtRow, "billnote_code", fbBNote.Code);
					TableBase.ChangedAssign(dtRow, "subcode", fbBNote.Code);
					TableBase.ChangedAssign(dtRow, "submemo", fbBNote.Text);
				}
				else
				{
					TableBase.ChangedAssign(dtRow, "billnote_code", DBNull.Value);
				}

				if (txtBNote_expiredate.Text == "")
				{
					TableBase.ChangedAssign(dtRow, "expiredate", DBNull.Value);
				}
				else
				{
					// Non-empty expiry text has to parse with Convert.ToDateTime under the current
					// culture; otherwise the exception propagates out of AssignData.
					TableBase.ChangedAssign(dtRow, "expiredate", Convert.ToDateTime(txtBNote_expiredate.Text.ToString()));
				}
			}

			if (fbEmployees.Code != "")
			{
				TableBase.ChangedAssign(dtRow, "charge_code", fbEmployees.Code);
			}
			else
			{
				TableBase.ChangedAssign(dtRow, "charge_code", 0);
			}

			TableBase.ChangedAssign(dtRow, "remarks", txtRemarks.Text);

			// The deal number is stored as raw text, and empty text becomes null.
			if (txtSaleNum.Text != "")
			{
				TableBase.ChangedAssign(dtRow, "dealidx", txtSaleNum.Text);
			}
			else
			{
				TableBase.ChangedAssign(dtRow, "dealidx", DBNull.Value);
			}

			TableBase.ChangedAssign(dtRow, "userstype", cmbUsersType.Text);
            if(m_BizMode == BizMode.SALE)
            {
                TableBase.ChangedAssign(dtRow, "depositor_name", txtDepositorName.Text);
            }

			return true;
        }


        /// <summary>
        /// Runs the save in order. It refuses when a tax bill is issued and, for some users,
        /// confirms a date other than today. Then AssignData, IsValid and Save_YN run, and each
        /// failure restores m_dtTable from the snapshot. Edits are logged before writing, and a
        /// changed deal type is saved as a delete plus an insert rather than an update.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// Taking focus first makes the editor that had focus lose it before any value is read.
			if (!btnSave.IsFocused) btnSave.Focus();

            if (m_ReceiveTaxType == ReceiveTaxType.ISSUED)
            {
                m_dtTable = m_dtTable_Copy.Copy();

                MsgBox.ShowInformation(Properties.Resources.Str06172, "");
                return;
            }

            // 입금일자 오늘 아닐시 체크
            if (GVar.Db.DbUser.Equals("customer_b") || GVar.Db.DbUser.Contains("customer_c") || GVar.Db.DbUser.Contains("customer_d"))
			{
				if(dtpDealdate.DateTime != DateTime.Today && MessageBox.Show("입금일자가 오늘이 아닙니다. 저장하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question)!= MessageBoxResult.Yes)
				{
					GMod.RenderedFocus(this, dtpDealdate);
					return;
				}
			}
            if (!AssignData())
            {
                m_dtTable = m_dtTable_Copy.Copy();
                return;
            }

            if (!IsValid())
            {
                m_dtTable = m_dtTable_Copy.Copy();
                return;
            }

			if (!Save_YN(fbBNote.Code.ToString())) {
				m_dtTable = m_dtTable_Copy.Copy();
				return;
			} 

				if (m_saveMode == SaveMode.EDIT)
				{
					// The log is written before the stored record is deleted, inserted or updated.
					m_dbObject.WriteLog(m_dtTable, m_BizMode, 0, -1, 0, DataInputPath.BASIC);
				}
			if (m_saveMode == SaveMode.EDIT)
			{
				// When the deal type changed, DeleteRow removes the stored record and
				// m_bDealTypeChangeYn is set. The EDIT case below then inserts a new record and
				// calls UpdateDeatype instead of DbUpdate.
				if (m_dtTable.Rows[0]["dealtype", DataRowVersion.Original].ToString() != m_dtTable.Rows[0]["dealtype", DataRowVersion.Current].ToString())
				{
                    m_bDealTypeChangeYn = true;
					DeleteRow();
				}
			}

			bool result = false;
			switch (m_saveMode)
			{
				case SaveMode.ADDNEW:
					result = DbInsert();
					break;
				case SaveMode.EDIT:
                    if (m_dtTable.Rows[0]["dealtype", DataRowVersion.Original].ToString() != m_dtTable.Rows[0]["dealtype", DataRowVersion.Current].ToString())
                    {
                        result = DbInsert();
						m_dbObject.UpdateDeatype(m_dtTable.Rows[0], m_BizMode);
                    }
                    else
                    {
                        result = DbUpdate();
                    }
                    break;
			}

			// A failed write rolls back to the snapshot and keeps the window open. Success runs
			// Save_After and shows a floating message.
			if (result == false)
			{
				m_dtTable = m_dtTable_Copy.Copy();
				System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
				return;
			}
			else
			{
				Save_After();
				FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
			}



			// 콜백
			if (m_saveMode == SaveMode.ADDNEW && CallerHandler != null)
			{
				// Only new records notify the caller, passing Nidx and the save mode.
				CallerHandler(Nidx,m_saveMode);
			}


			// The chosen deal type is stored in the form settings under the last-payment-method
			// key, and only when it differs from the value already there.
			if (cmbDealType.SelectedValue.ToString() != m_cfgForm.GetValue("마지막결제방법", ""))
			{
				m_cfgForm.SetValue("마지막결제방법", cmbDealType.SelectedValue.ToString());
			}
			//부분 반품 수정, 삭제 하기 위한 처리;
			if (GVar.Db.DbUser == "customer_e" || GVar.Db.DbUser == "customer_f")
			{
				// For two specific database users, m_ModAmaranth10 shows its error table using
				// this window's owner.
				m_ModAmaranth10.ShowErrDataTable(this.Owner);
			}

			// Continued entry needs all three: a new record, the continue box ticked and
			// IsShowContinue set. Every other successful save closes the dialog by setting
			// DialogResult to true.
			if ( chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW && IsShowContinue)
			{
				ContinueAddNew();
			}
			else
			{
				this.DialogResult = true;
			}

		}

        /// <summary>
        /// Resets the window for another new record. It captures the customer, project, deal type,
        /// date and payment sub code from the saved row, then replaces the table with a fresh row
        /// from GetNewRow. After seeding defaults and the remembered payment method, it rebinds
        /// through RefreshData.
        /// </summary>
        private void ContinueAddNew()
        {
            int dealtype = 0;
            string code = string.Empty;
            string sMemo = string.Empty;
            DateTime dealdate = DateTime.Today;
            DateTime expiredate = DateTime.Today;

            string tmpCustCd = string.Empty;
            string tmpCustNm = string.Empty;
            string tmpProjCd = string.Empty;
            string tmpProjNm = string.Empty;
            tmpCustCd = fbCustomers.Code;
            tmpCustNm = fbCustomers.Text;
            if (m_bProjectUseYn)
            {
                tmpProjCd = fbProject.Code;
                tmpProjNm = fbProject.Text;
            }

            // These values are read before Rows.Clear below throws away the saved row.
            dealtype = int.Parse(m_dtTable.Rows[0]["dealtype"].ToString());
            dealdate = (DateTime)m_dtTable.Rows[0]["dealdate"];
            code = m_dtTable.Rows[0]["subcode"].ToString();
            sMemo = m_dtTable.Rows[0]["submemo"].ToString();
            // Deal type 1 carries over the card code and its expiry, and deal type 2 carries over
            // the bank book. Both also reuse subcode and submemo.
            if (dealtype == 1)
            {
                if (m_dtTable.Rows[0]["expiredate"].ToString() != "")
                {
                    expiredate = (DateTime)m_dtTable.Rows[0]["expiredate"];
                }
            }

            txtBefore.Text = "0";
            Nidx = "-1";
            m_iMasterIndex = -1;

            m_dtTable.Rows.Clear();
			m_dbObject.GetNewRow(m_dtTable);
            dBfUsePoint = 0;
            dBFSavePoint = 0;

            // When the settings enable a fixed deal type, the stored cmbDealType value replaces
            // the previous record's type.
            if (m_cfgForm.GetValue("chkDealTypeUse", true.ToString()) == true.ToString())
            {
                cmbDealType.SelectedValue = m_cfgForm.GetValue("cmbDealType", "0");
            }
            else
            {
                cmbDealType.SelectedValue = dealtype;
            }
            m_dtTable.Rows[0]["dealdate"] = dealdate;
            m_dtTable.Rows[0]["dealtype"] = cmbDealType.SelectedValue;
            m_dtTable.Rows[0]["input_type"] = DataInputPath.BASIC;
            
            m_dtTable.Rows[0]["ccode"] = DBNull.Value;
            txtOffset.Text = "";
            btnOffset.IsEnabled = false;

			// The charge employee and the project both default to code 0 with the same resource
			// name.
			m_dtTable.Rows[0]["charge_code"] = 0;
			m_dtTable.Rows[0]["charge_name"] = Properties.Resources.Str00396;
			m_dtTable.Rows[0]["gcode"] = 0;
			m_dtTable.Rows[0]["const_name"] = Properties.Resources.Str00396;

			txtBNote_Amount.Text = "";
            txtBNote_expiredate.Text = "";
            txtBNote_Publisher.Text = "";
            txtBNote_Remarks.Text = "";
            if (dealtype == 1)
            {
                m_dtTable.Rows[0]["subcode"] = code;
                m_dtTable.Rows[0]["submemo"] = sMemo;
                m_dtTable.Rows[0]["card_code"] = code;
                m_dtTable.Rows[0]["expiredate"] = expiredate;
                fbCRCard.SetTextCode(code, sMemo);
            }
            else if (dealtype == 2)
            {
                m_dtTable.Rows[0]["subcode"] = code;
                m_dtTable.Rows[0]["submemo"] = sMemo;
                m_dtTable.Rows[0]["bankbook_code"] = code;
                fbBankbook.SetTextCode(code, sMemo);
            }

            // AcceptChanges makes these seeded values the row's original version, so AssignData's
            // Original-versus-Current test compares the user's edits against them.
            m_dtTable.Rows[0].AcceptChanges();

			if (RefreshData() == false)
			{
				this.Close();
				return;
			}

            // In add-new mode RefreshData clears the card and bank book pickers, so they are set
            // again here after it returns.
            if (dealtype == 1)
            {
                fbCRCard.SetTextCode(code, sMemo);
            }
            else if (dealtype == 2)
            {
                fbBankbook.SetTextCode(code, sMemo);
            }

            Setting_DealTypeFix();
            AutoBankcode();
            AutoCardcode();

            // With keep-data ticked and a customer chosen, the customer and project are restored,
            // CustomersAfterSucc runs and focus goes to the amount. Otherwise focus starts at the
            // customer picker.
            if (chkKeepData.IsChecked == true)
            {
                if (tmpCustCd != "")
                {
                    fbCustomers.SetTextCode(tmpCustCd, tmpCustNm);
                    CustomersAfterSucc();
                    if (m_bProjectUseYn)
                    {
                        if (tmpProjCd != "")
                        {
                            fbProject.SetTextCode(tmpProjCd, tmpProjNm);
                        }
                    }
                    GMod.RenderedFocus(this, txtAmount);
                }
                else
                {
                    GMod.RenderedFocus(this, fbCustomers);
                }
            }
            else
            {
                GMod.RenderedFocus(this, fbCustomers);
            }
        }

        #endregion
	}
}
