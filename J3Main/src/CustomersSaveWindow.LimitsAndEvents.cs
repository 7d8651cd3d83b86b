/*
 * Manages the customer-limit grid, the event-price grid, the quick-order login fields, office
 * balances and the contract document lookup for the customer save window. LoadWebLimitTable fills
 * m_dtTable_WebLimit for this.Code and appends a placeholder row with seq 0. The cell validators
 * fill rows in that table, and DbSaveWebLimit or CustLimitSave later write them out. The event
 * grid works on m_dtTable_EventCust the same way. m_saveMode (ADDNEW or EDIT) decides in most
 * methods whether changes are written at once or only kept in memory. SearchModuSignDoc stores a
 * fetched document in the master and detail tables, then writes its status into the customer row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.LayoutControl;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Core;


namespace J3Main
{
	/// <summary>
	/// CustomersSaveWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class CustomersSaveWindow : Window
	{
		/// <summary>
		/// Copies every user-entered limit row into a new table for a bulk insert. It only writes
		/// to the database in ADDNEW mode.
		/// </summary>
		private void DbSaveWebLimit()
		{
			string strSQL = string.Empty;
			DataTable tbl = null;

			if (m_dtTable_WebLimit == null)
				return;

			// The ccode = -1 filter returns a table with the customer_limit columns, which the
			// loop below fills with new rows.
			strSQL = "select * from customer_limit where ccode = -1";
			tbl = GVar.Db.GetDataTable(strSQL, true, false);
			if (tbl == null) return;

			for (int i = 0; i < m_dtTable_WebLimit.Rows.Count; i++)
			{
				DataRow nRow = m_dtTable_WebLimit.Rows[i];
				// Rows with seq 0 are the blank entry rows added by AddEmptyWebLimitRow, so they
				// are never saved.
				if ((int)nRow["seq"] == 0)
					continue;

				DataRow insRow = m_dbObject_WebLimit.GetNewRow(tbl);

				// The customer code comes from the first row of m_dtTable, the customer being
				// saved.
				insRow["ccode"] = m_dtTable.Rows[0]["code"].ToString();
				insRow["limitdate"] = nRow["limitdate"];
				insRow["charge_code"] = nRow["charge_code"];
				insRow["remarks"] = nRow["remarks"];

				insRow["data_creator"] = GVar.LoginUser.UserCode;
				insRow["data_updater"] = GVar.LoginUser.UserCode;
				insRow.AcceptChanges();
			}

			// If only the placeholder row existed, tbl stays empty and nothing is sent. In EDIT
			// mode this method writes nothing.
			if (tbl.Rows.Count > 0)
			{
				if (m_saveMode == SaveMode.ADDNEW && !m_dbObject_WebLimit.Mutil_Insert(tbl))
					MessageBox.Show("서류링크 정보를 등록하는 중 오류가 발생하였습니다!", Properties.Resources.Str01055);
			}
		}

		/// <summary>
		/// Rejects an empty limit date. The editor is reset to e.CellValue, the value the cell held
		/// before editing, and e.Handled stops the grid from accepting the edit.
		/// </summary>
		private void colL_limitdate_Validate(object sender, GridCellValidationEventArgs e)
		{
			if (e.Value == null || e.Value.ToString() == string.Empty)
			{
				MessageBox.Show(Properties.Resources.Str04973, GMod.GetApplicationProductName());
				dataGrid_Web_L.View.ActiveEditor.EditValue = e.CellValue;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Runs when a charge name is entered. The typed text and the office selected in cmbOcode
		/// filter the employee finder window.
		/// </summary>
		private void colL_charge_name_Validate(object sender, GridCellValidationEventArgs e)
		{
			EmployeesFindWindow.Params setFindParams = new EmployeesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
			setFindParams.Ocode = (int)cmbOcode.SelectedValue;

			DataRow findedRow = TableBase.ShowFindWindow(new EmployeesTable.DataFind(), setFindParams, Window.GetWindow(this));
			if (findedRow != null)
			{
				((DataRowView)e.Row).Row["charge_code"] = findedRow["code"];
				dataGrid_Web_L.View.ActiveEditor.EditValue = findedRow["name"];
				return;
			}

			// When no employee is picked, the edit is abandoned. If Enter was pressed, the focus
			// stays on the cell instead of moving on.
			dataGrid_Web_L.View.HideEditor();

			if (dataGrid_Web_L.IsEnterKeyPressed)
				dataGrid_Web_L.StayCurrentCell(e);
		}
		
		/// <summary>
		/// Sends one limit row to the insert or update path that matches the save mode. Any other
		/// mode writes nothing and returns true.
		/// </summary>
		private bool CustLimitSave(DataRow _nRow, SaveMode _saveMode)
		{
			bool bRet = true;

			switch (_saveMode)
			{
				case SaveMode.ADDNEW:

					bRet = CustLimitDbInsert(_nRow);
					break;

				case SaveMode.EDIT:

					bRet = CustLimitDbUpdate(_nRow);
					break;
			}

			return bRet;
		}

		private bool CustLimitDbInsert(DataRow _nRow)
		{
			// Both the creator and updater fields are set to the logged-in user before the row is
			// inserted.
			_nRow["data_creator"] = GVar.LoginUser.UserCode;
			_nRow["data_updater"] = GVar.LoginUser.UserCode;

			if (!m_dbObject_WebLimit.InsertRow(_nRow, true))
				return false;

			return true;
		}

		private bool CustLimitDbUpdate(DataRow _nRow)
		{
			_nRow["data_updater"] = GVar.LoginUser.UserCode;

			return m_dbObject_WebLimit.UpdateRow(_nRow, true);
		}

		/// <summary>
		/// Reloads the limit rows for this customer, ordered by seq. Each row is joined to
		/// employees to show the charge name. Because the join is an inner join, limit rows whose
		/// charge_code has no employee row are not loaded.
		/// </summary>
		private void LoadWebLimitTable()
		{
			string strSQL = "SELECT";
			strSQL += " a.ccode, a.seq, a.limitdate, a.charge_code,";
			strSQL += " e.name AS charge_name, a.remarks,";
			strSQL += " a.data_created, a.data_creator,";
			strSQL += " a.data_updated, a.data_updater";
			strSQL += " FROM";
			strSQL += " customer_limit AS a";
			strSQL += " INNER JOIN employees AS e ON a.charge_code = e.code";
			strSQL += " WHERE";
			strSQL += " a.ccode = " + this.Code;
			strSQL += " ORDER BY a.seq";

			// The previous table is disposed before it is replaced, since the grid will be bound
			// to the new one.
			if (m_dtTable_WebLimit != null)
				m_dtTable_WebLimit.Dispose();

			m_dtTable_WebLimit = GVar.Db.GetDataTable(strSQL, true, false);

			// The table is keyed on seq. CellButtonClick_2 removes rows by that seq value.
			GVar.Db.CreateTablePrimaryKey(m_dtTable_WebLimit, new string[] { "seq" });

			dataGrid_Web_L.ItemsSource = m_dtTable_WebLimit;

			// The blank entry row is always last, and the delete path below depends on that.
			AddEmptyWebLimitRow();
		}

		/// <summary>
		/// Appends the blank entry row. seq 0 marks it as unsaved, and charge_code 0 shows the
		/// unassigned label.
		/// </summary>
		private void AddEmptyWebLimitRow()
		{
			DataRow newRow = m_dtTable_WebLimit.NewRow();

			newRow["seq"] = 0;
			// A new customer has no code yet, so -1 is used as the customer code in ADDNEW mode.
			if (m_saveMode == SaveMode.ADDNEW)
				newRow["ccode"] = -1;
			else
				newRow["ccode"] = this.Code;
			newRow["limitdate"] = DBNull.Value;
			newRow["charge_code"] = 0;
			newRow["charge_name"] = "(미지정)";
			newRow["remarks"] = string.Empty;
			m_dtTable_WebLimit.Rows.Add(newRow);
		}

		private void ButtonEditSettings_DefaultButtonClick_2(object sender, RoutedEventArgs e)
		{
			// Queued on the dispatcher, so the deletion runs after the button click handling has
			// returned.
			Dispatcher.BeginInvoke(new Action(this.CellButtonClick_2));
		}

		private void CellButtonClick_2()
		{
			// A negative handle means no data row has focus, for example a group row or nothing at
			// all.
			if (dataGrid_Web_L.View.FocusedRowHandle < 0)
				return;

			// Grid row handles can differ from table positions when the grid is sorted, so the
			// handle is mapped to a list index first.
			int iListIdx = dataGrid_Web_L.GetListIndexByRowHandle(dataGrid_Web_L.View.FocusedRowHandle);
			DataRow delRow = m_dtTable_WebLimit.Rows[iListIdx];
			// The seq 0 placeholder row cannot be deleted.
			if (delRow["seq"].ToString() == "0")
				return;

            if (MessageBox.Show(Properties.Resources.Str05946, "약속기한삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
				return;

			// In EDIT mode the row is deleted from the database first, and a failure stops the
			// method before the grid changes. In ADDNEW mode only the in-memory row is removed.
			if (m_saveMode == SaveMode.EDIT && !m_dbObject_WebLimit.Each_Delete(delRow)) return;
			GVar.Db.DataRowDelete(m_dtTable_WebLimit, delRow["seq"].ToString());
			// AcceptChanges marks every remaining row Unchanged, including the blank row. The next
			// line marks that last row Added again so it keeps its placeholder state.
			m_dtTable_WebLimit.AcceptChanges();
			m_dtTable_WebLimit.Rows[m_dtTable_WebLimit.Rows.Count - 1].SetAdded();
			dataGrid_Web_L.View.Focus();
		}

		/// <summary>
		/// Clears the related code and both of its display labels together.
		/// </summary>
		private void btnbcncCodeDel_Click(object sender, RoutedEventArgs e)
		{
			this.txtbcncCode.Text = string.Empty;
			this.labMdeqbcncCobDetailName.Content = string.Empty;
			this.labMdeqbcncCobFlagCodeNm.Content = string.Empty;
		}

		private void btnAddChargeEmail_Click(object sender, RoutedEventArgs e)
		{
			//담당자 이메일 추가
			int iIdx = Convert.ToInt32(((Button)sender).Tag.ToString());

			CustomersEmailAddSaveWindow wndSave = new CustomersEmailAddSaveWindow(this, iIdx) { Owner = System.Windows.Window.GetWindow(this) };
			Point point = ((Button)sender).PointToScreen(new Point(0, 0));
			// The dialog opens 420 px to the left of the button's screen position and 23 px below
			// its top.
			wndSave.Left = point.X - 420;
			wndSave.Top = point.Y + 23;
			wndSave.ShowDialog();
		}

		private void btnMinOrderAmt_Click(object sender, RoutedEventArgs e)
		{
            MsgBox.ShowInformation("[온라인수발주], [스마트발주]에서 주문 시 설정한 최소 주문금액 이상 주문이 가능한 설정입니다.\n반품건은 해당 기능에서 제외됩니다.", GMod.GetApplicationProductName());
		}
		#region 이벤트
		/// <summary>
		/// When Enter is pressed in the name column and both the focused value and the editor value
		/// are empty, the editor is nudged. It is set to 1 and then back to empty, so the final
		/// assignment is a real value change.
		/// </summary>
		private void tableView_E_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				string _eventName = string.Empty;
				string _fieldname = string.Empty;

				if (!(new string[] { "name" }).Contains(dataGrid_Event.CurrentColumn.FieldName)) return;
				if (dataGrid_Event.GetFocusedValue() != null) _eventName = dataGrid_Event.GetFocusedValue().ToString();
				if (dataGrid_Event.View.ActiveEditor != null && dataGrid_Event.View.ActiveEditor.EditValue != null) _fieldname = dataGrid_Event.View.ActiveEditor.EditValue.ToString();

				if (_eventName == string.Empty && _fieldname == string.Empty)
				{
					if (dataGrid_Event.View.ActiveEditor != null)
					{
						dataGrid_Event.View.ActiveEditor.EditValue = 1;
						dataGrid_Event.View.ActiveEditor.EditValue = string.Empty;
					}
				}    
			}
		}

		/// <summary>
		/// When the event table holds a single row (in ADDNEW mode, the blank row), focusing the
		/// view opens its editor at once.
		/// </summary>
		private void tableView_E_GotFocus(object sender, RoutedEventArgs e)
		{
			if (m_dtTable_EventCust != null && m_dtTable_EventCust.Rows.Count == 1 && tableView_E.ActiveEditor == null)
				tableView_E.ShowEditor();
		}

		/// <summary>
		/// Loads the event rows by joining event_x_customer to its product and price rows on nidx.
		/// base_name and type_name are returned empty, and InputEvent fills them later. It always
		/// returns true.
		/// </summary>
		private bool LoadEventDataTable(string _code)
		{
			string query = "select";
			query += " a.nidx, a.ccode, ";
			query += " b.pcode, b.price, ";
			query += " c.ocode, c.name, c.start_date, c.end_date, c.e_base_price, ";
			query += " c.e_type, c.e_price, c.remarks, c.hidden, ";
			query += " '' AS base_name, '' AS type_name, ";
            query += " a.data_created, a.data_creator ";
            query += " from event_x_customer as a";
			query += " inner join event_x_product as b on a.nidx = b.nidx";
			query += " inner join event_price as c on a.nidx = c.nidx";
			query += " where a.nidx ="+_code;

			m_dtTable_EventCust = GVar.Db.GetDataTable(query);
			dataGrid_Event.ItemsSource = m_dtTable_EventCust;

			if (this.m_saveMode == SaveMode.ADDNEW)
			{
				// Only new customers get a blank event row for entry.
				this.AddEmptyRow_Event();
			}

			return true;
		}

		/// <summary>
		/// Creates a blank event row through EventPriceTable and sets its office to the login
		/// user's office.
		/// </summary>
		private void AddEmptyRow_Event()
		{
			EventPriceTable dbObject = new EventPriceTable(GVar.Db);
			DataRow nRow = dbObject.GetNewRow(m_dtTable_EventCust);

			nRow["ocode"] = GVar.LoginUser.OfficeCode;
		}

		/// <summary>
		/// Opens a finder that allows several selections. Selected events fill rows starting at the
		/// edited one.
		/// </summary>
		private void colE_pricename_Validate(object sender, GridCellValidationEventArgs e)
		{
			DataRow ncdRow = this.m_dtTable_EventCust.Rows[dataGrid_Event.GetListIndexByRowHandle(dataGrid_Event.View.FocusedRowHandle)];

			int iListIndex = dataGrid_Event.GetListIndexByRowHandle(e.RowHandle);

			EventPriceFindWindow.Params setFindParams = new EventPriceFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
			setFindParams.Ocode = GVar.LoginUser.OfficeCode;
			setFindParams.IsAllowMultiSelect = true;

			IFindBox findDataDefinition = new EventPriceTable.DataFind();
			m_eventFindedTable = TableBase.ShowMuitiFindWindow(findDataDefinition, setFindParams, Window.GetWindow(this));

			if (m_eventFindedTable != null && m_eventFindedTable.Rows.Count > 0)
			{
				int iCnt = m_eventFindedTable.Rows.Count;
				for (int j = 0; j < iCnt; j++)
				{
					// The first chosen event goes into the row being edited. Each later event goes
					// into the blank row appended after the previous one, which iListIndex++ moves
					// to. A duplicate event stops the loop, and the rows already filled stay.
					if (!InputEvent(iListIndex, m_eventFindedTable.Rows[j], j))
					{
						dataGrid_Event.View.HideEditor();

						if (dataGrid_Event.IsEnterKeyPressed)
							dataGrid_Event.StayCurrentCell(e);
						return;
					}

					// 마지막 줄 빈줄 추가
					AddEmptyRow_Event();
					iListIndex++;
				}
			}
			else
			{
				dataGrid_Event.View.HideEditor();

				if (dataGrid_Event.IsEnterKeyPressed)
					dataGrid_Event.StayCurrentCell(e);
			}
		}

		/// <summary>
		/// Copies event fields from a finder row into the grid row at _listindex. It returns false
		/// and closes the editor if that event's nidx is already in the table.
		/// </summary>
		private bool InputEvent(int _listindex, DataRow _eventFindedRow, int _idx)
		{
			DataRow findedRow = this.m_dtTable_EventCust.Rows[_listindex];

			if (!Check_EventCode(_eventFindedRow["nidx"].ToString()))
			{
                MessageBox.Show(Properties.Resources.Str10210, Properties.Resources.Str01055);
				dataGrid_Event.View.HideEditor();
				return false;
			}

			// For the first selection the name goes through the active editor, because that cell
			// is being edited. Later rows are written directly.
			if (_idx == 0)
				dataGrid_Event.View.ActiveEditor.EditValue = _eventFindedRow["name"];
			else
				findedRow["name"] = _eventFindedRow["name"];

			findedRow["nidx"] = _eventFindedRow["nidx"];
			findedRow["e_price"] = _eventFindedRow["e_price"];
			findedRow["start_date"] = _eventFindedRow["start_date"];
			findedRow["end_date"] = _eventFindedRow["end_date"];
			findedRow["base_name"] = _eventFindedRow["base_name"];
			findedRow["type_name"] = _eventFindedRow["type_name"];
			findedRow["remarks"] = _eventFindedRow["remarks"];

			return true;
		}

		/// <summary>
		/// Returns false when any row in the table already has the same nidx. Example: rows with
		/// nidx 5 and 7, and _code "7", gives false.
		/// </summary>
		private bool Check_EventCode(string _code)
		{
			for (int i = 0; i < m_dtTable_EventCust.Rows.Count; i++)
			{
				if (m_dtTable_EventCust.Rows[i]["nidx"].ToString() == _code)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Removes the selected rows whose key field is set, so blank rows stay.
		/// DataRowCollection.Remove drops each row from the table entirely and leaves no Deleted
		/// state behind.
		/// </summary>
		private void btnEventDel_Click(object sender, RoutedEventArgs e)
		{
			List<DataRow> delRow = new List<DataRow>();
			if (dataGrid_Event.SelectedItems.Count == 0)
				return;

			foreach (DataRowView drv in dataGrid_Event.SelectedItems)
			{
				if (drv[m_dbObject_Event.KeyField] != DBNull.Value)
				{
					DataRow Org = drv.Row;
					delRow.Add(Org);
				}
			}

			foreach (DataRow Row in delRow)
			{
				this.m_dtTable_EventCust.Rows.Remove(Row);
			}
		}

		/// <summary>
		/// Finds events with auto_custadd_yn = 1 that are not yet linked to this customer, still
		/// usable by end date or not hidden, and with at least one date set. The constant ccode,
		/// data_created and data_creator columns give the result the shape of the event rows.
		/// </summary>
		private DataTable GetAutoCustomerAddEvent()
		{
			string query = string.Empty;

			query = " SELECT a.nidx, a.ocode, a.name, a.start_date, a.end_date, a.e_base_price, a.e_type, a.e_price, a.remarks, ";
			query += "  0 AS ccode, '' AS data_created, 0 AS data_creator ";
			query += " FROM event_price AS a ";
			query += " WHERE a.nidx NOT IN (";
			query += " SELECT b.nidx FROM event_x_customer AS b ";
			query += " WHERE b.ccode = " + this.Code + ") ";
			// The date is formatted as yyyy-MM-dd so it compares as text against the end_date
			// column.
			query += string.Format(" AND (a.end_date >= '{0}' OR a.hidden <> 1) ", DateTime.Today.ToString("yyyy-MM-dd"));
			query += string.Format(" AND (a.start_date <> '0000-00-00' OR a.end_date <> '0000-00-00')");
			query += " AND a.auto_custadd_yn = 1";
			query += " GROUP BY a.nidx, a.ocode, a.name, a.start_date, a.end_date, a.e_base_price, a.e_type, a.e_price, a.remarks ";

			return GVar.Db.GetDataTable(query);
		}
		#endregion

		/// <summary>
		/// When ControlsUtil.MyMoveFocus reports that it moved the focus, the key is marked handled
		/// so the password box does not also process it.
		/// </summary>
		private void txtQuickOrderLoginPasswd_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (ControlsUtil.MyMoveFocus(sender, e, true))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// In EDIT mode the display boxes cover the stored password. Focusing them hides both boxes
		/// and moves the focus to the real password box.
		/// </summary>
		private void txtQuickOrderLoginPasswdView_GotFocus(object sender, RoutedEventArgs e)
		{
			if (m_saveMode == SaveMode.EDIT)
			{
				txtQuickOrderLoginPasswdView.Visibility = Visibility.Collapsed;
				txtQuickOrderLoginPasswdConfirmView.Visibility = Visibility.Collapsed;
				txtQuickOrderLoginPasswd.Focus();
			}
		}

		/// <summary>
		/// Checks the quick-order licence when the box is ticked. A licence count of zero or less
		/// is treated as one more. Example: licence 5 with 5 customers already using quick order
		/// gives 5 &lt;= 5, so the box is unticked. Licence 0 with no users gives 1 &lt;= 0, which
		/// is false, so it stays ticked.
		/// </summary>
		private void chkUseQuickOrder_Click(object sender, RoutedEventArgs e)
		{
			if (this.chkUseQuickOrder.IsChecked == true)
			{
				string strWhere = string.Empty;
				long lCurRowCount = 0;

				strWhere = string.Format("usequickorder = true");
				lCurRowCount = GVar.Db.GetRowCount("customers", strWhere);

                if (GVar.License.QuirkOrderLicenseNum + (GVar.License.QuirkOrderLicenseNum <= 0 ? 1 : 0) <= lCurRowCount)
				{
                    MsgBox.ShowExclamation(this, Properties.Resources.Str10215, "");
					this.chkUseQuickOrder.IsChecked = false;
					return;
				}
			}
		}

		/// <summary>
		/// If the password was left empty in EDIT mode and the stored chkquickpasswd is non-empty
		/// and differs from the fixed value compared here, the display boxes are shown again and
		/// the confirmation is cleared.
		/// </summary>
		private void txtQuickOrderLoginPasswd_LostFocus(object sender, RoutedEventArgs e)
		{
			if (m_saveMode == SaveMode.EDIT)
			{
				if (txtQuickOrderLoginPasswd.Password == null || txtQuickOrderLoginPasswd.Password == "")
				{
					if (m_dtTable.Rows[0]["chkquickpasswd"] != null && m_dtTable.Rows[0]["chkquickpasswd"].ToString() != "" && m_dtTable.Rows[0]["chkquickpasswd"].ToString() != "e3b2604c7e1c53bc5e0279492dab5b69c4db59497b87ad555968de9acb236f75")
					{
						txtQuickOrderLoginPasswdView.Visibility = Visibility.Visible;
						txtQuickOrderLoginPasswdConfirmView.Visibility = Visibility.Visible;
						txtQuickOrderLoginPasswdConfirm.Password = "";
					}
				}
			}
		}

		private void txtQuirkOrderLoginPasswdConfirm_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (ControlsUtil.MyMoveFocus(sender, e, true))
			{
				e.Handled = true;
			}
		}

		private void txtOrderStart_LostFocus(object sender, RoutedEventArgs e)
		{
			// Only exactly four characters are reformatted. For example, "0930" becomes "09:30",
			// while "09:30" (five characters) is left unchanged.
			if (this.txtOrderStart.Text.Length == 4)
			{
				this.txtOrderStart.Text = this.txtOrderStart.Text.Substring(0, 2) + ":" + this.txtOrderStart.Text.Substring(2, 2);
			}
		}

		private void txtOrderEnd_LostFocus(object sender, RoutedEventArgs e)
		{
			if (this.txtOrderEnd.Text.Length == 4)
			{
				this.txtOrderEnd.Text = this.txtOrderEnd.Text.Substring(0, 2) + ":" + this.txtOrderEnd.Text.Substring(2, 2);
			}
		}

		private void btnHanDeliveryCode_Click(object sender, RoutedEventArgs e)
		{
			// The combo is refilled only when the dialog returns true, and the current selection
			// is passed back in so it is kept.
			HanDeliveryCategoryManageWindow wnd = new HanDeliveryCategoryManageWindow() { Owner = this };
			bool? bRet = wnd.ShowDialog();
			if (bRet == true)
			{
				// 배송 구분 항목 재로딩
				ComboBox cb = this.cmbHanDeliveryCode;
				FillComboBoxUtil.Fill(cb, HanDeliveryCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, cb.SelectedValue);
			}
		}

		/// <summary>
		/// Returns one row per office with hidden = 0, holding the customer's opening balances
		/// (yyyymm = 0) and current balances, with 0 where no balance row exists. Each opening
		/// value is returned twice, the second copy under an _old name, so the loaded value stays
		/// next to the editable one.
		/// </summary>
		private DataTable LoadOfficeXCustomerBalance(string _ccode)
		{
			string strSQL = string.Empty;

			strSQL += "SELECT o.code AS ocode, o.comp_name";
			strSQL += ", IFNULL(ob.begin_arrear, 0) AS begin_arrear, IFNULL(ob.begin_arrear, 0) AS begin_arrear_old, IFNULL(oc.cur_arrear, 0) AS cur_arrear";
			strSQL += ", IFNULL(ob.begin_recvbl, 0) AS begin_recvbl, IFNULL(ob.begin_recvbl, 0) AS begin_recvbl_old, IFNULL(oc.cur_recvbl, 0) AS cur_recvbl";
			strSQL += ", IFNULL(ob.begin_pt, 0) AS begin_pt, IFNULL(ob.begin_pt, 0) AS begin_pt_old, IFNULL(oc.cur_pt, 0) AS cur_pt";
			strSQL += " FROM ((offices o";
			strSQL += " LEFT JOIN office_x_customer_begin_balance ob ON (ob.ocode = o.code AND ob.ccode = " + _ccode + " AND ob.yyyymm = 0))";
			strSQL += " LEFT JOIN office_x_customer_current_balance oc ON (oc.ocode = o.code AND oc.ccode = " + _ccode + "))";
			strSQL += " WHERE o.hidden = 0";

			return GVar.Db.GetDataTable(strSQL);
		}

		/// <summary>
		/// Replaces m_officeXCustomerOldBalanceTable with a fresh load for this.Code, clearing the
		/// old table first.
		/// </summary>
		private void LoadOfficeXCustomerBalance()
		{
			// 기존 정보
			if (m_officeXCustomerOldBalanceTable != null)
				m_officeXCustomerOldBalanceTable.Clear();
			m_officeXCustomerOldBalanceTable = LoadOfficeXCustomerBalance(this.Code);
		}

		#region "모두싸인 - 계약서 문서ID로 정보 받아오기"

		/// <summary>
		/// The wait cursor is shown only while the synchronous lookup runs.
		/// </summary>
		private void btnMs_doc_id_Click(object sender, RoutedEventArgs e)
		{
			// 계약서 문서ID로 정보 받아오기
			this.Cursor = Cursors.Wait;
			SearchModuSignDoc();
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Clears the status code in Tag, the status text and the refresh time.
		/// </summary>
		private void ModoSignDocStatusInit()
		{
			this.txtMs_doc_status.Tag = "";
			this.txtMs_doc_status.Text = "";
			this.txtMs_doc_time.Text = "";
		}

		/// <summary>
		/// Fetches the document by the ID entered in txtMs_doc_id. It updates or inserts the master
		/// row by doc_id, then each detail row by midx and seq. It then shows the status and, in
		/// EDIT mode, writes the status into the customer row. Every failure path clears the status
		/// fields, except the two validation messages.
		/// </summary>
		private void SearchModuSignDoc()
		{
			string midx = string.Empty;
			string strSQL = string.Empty;
			string strDocId = string.Empty;
			int iOcode = (int)cmbOcode.SelectedValue;

			// The flag is set before any check, so it stays true even when the lookup stops early.
			m_bModuSignUpYn = true;

			ModModuSign modusing = ModModuSign.Instance;

			// API Key 입력 여부 체크
            if (!modusing.CheckApiYn(GVar.Db))
			{
                MessageBox.Show("모두싸인 API-KEY가 등록되지 않았습니다.\n\n환경설정 [일반>1-10.모두싸인설정]에 API-KEY를 등록하여 주십시오.", Properties.Resources.Str01055);
				ModoSignDocStatusInit();
				return;
			}

			// 사업장의 모두싸인 API-KEY 등록 여부 확인
			if (!modusing.RequestModuSign(GVar.Db, iOcode))
			{
                MessageBox.Show("해당 사업장에 등록된 모두싸인 API-KEY가 없습니다. \n\n환경설정 [일반>1-10.모두싸인설정]에서 API-KEY를 등록해 주세요.", Properties.Resources.Str01055);
				ModoSignDocStatusInit();
				return;
			}

			strDocId = this.txtMs_doc_id.Text.Trim();

			if (strDocId == "")
			{
                MessageBox.Show("갱신할 문서ID를 입력하여 주십시오.", Properties.Resources.Str01055);
				this.txtMs_doc_id.Focus();
				ModoSignDocStatusInit();
				return;
			}

			DataSet ds = modusing.ModuSignDocDetail(strDocId, true);
			if (ds == null)
			{
				ModoSignDocStatusInit();
				return;
			}
			DataTable mstTbl = ds.Tables.Contains("Master") ? ds.Tables["Master"] : null;
			DataTable detTbl = ds.Tables.Contains("Detail") ? ds.Tables["Detail"] : null;

			// 반입되는 문서ID의 DB정보가 있을 시 기존 정보의 midx(PK)를 그대로 가져가고 그렇지 않으면 신규 등록
			if (mstTbl != null)
			{
				// Backslashes and single quotes in the document ID are doubled before it is placed
				// in the quoted SQL literal.
				strSQL = "SELECT midx FROM modusign_list_m AS a WHERE a.doc_id = '" + mstTbl.Rows[0]["doc_id"].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
				DataTable mastertbl = GVar.Db.GetDataTable(strSQL, true, true);
				if (mastertbl != null && mastertbl.Rows.Count > 0)
				{
					midx = mastertbl.Rows[0]["midx"].ToString();
				}

				ModuSignMstTable dbObject = new ModuSignMstTable(GVar.Db);

				if (midx == "")
				{
					// DB에 같은 문서ID가 없는 경우 신규로 간주
					if (!dbObject.IsValidInput(SaveMode.ADDNEW, mstTbl.Rows[0]))
					{
						if (dbObject.LastInvalidErrMessage != string.Empty)
						{
                            MessageBox.Show(dbObject.LastInvalidErrMessage, Properties.Resources.Str01055);
							return;
						}

                        MessageBox.Show(Properties.Resources.Str03985, Properties.Resources.Str01055);
						return;
					}

					if (!dbObject.InsertRow(mstTbl.Rows[0], true))
					{
						ModoSignDocStatusInit();
						return;
					}
					// The key is read back from the row after the insert, and the detail rows
					// below are linked with whatever value it now holds.
					midx = mstTbl.Rows[0]["midx"].ToString();
				}
				else
				{
					// An existing document keeps its stored midx, so the update targets that row.
					mstTbl.Rows[0]["midx"] = int.Parse(midx);
					mstTbl.Rows[0].AcceptChanges();

					if (!dbObject.UpdateRow(mstTbl.Rows[0], true))
					{
						ModoSignDocStatusInit();
						return;
					}
				}
			}

			// Detail rows are stored only when a midx is known. When no Master table came back,
			// midx stays empty and this step is skipped.
			if (detTbl != null && detTbl.Rows.Count > 0 && midx != "")
			{
				ModuSignDetTable dbObjectDet = new ModuSignDetTable(GVar.Db);
				foreach (DataRow nRow in detTbl.Rows)
				{
					// Each detail row is given the master key. It is then checked against
					// modusign_list_d by midx and seq to decide between insert and update.
					nRow["midx"] = midx;

					nRow.AcceptChanges();

					// 기존 detail PK 조회해서 없으면 insert
					if (GVar.Db.GetRowCount("modusign_list_d", "midx = '" + midx + "' AND seq = " + int.Parse(nRow["seq"].ToString())) == 0)
					{
						if (!dbObjectDet.InsertRow(nRow, mstTbl.Rows[0], true, false))
						{
							ModoSignDocStatusInit();
							return;
						}
					}
					else
					{
						if (!dbObjectDet.UpdateRow(nRow, mstTbl.Rows[0], true, DataInputPath.NONE))
						{
							ModoSignDocStatusInit();
							return;
						}
					}
				}
			}

			// The status fields need the master table, so the search stops if the service returned
			// no Master table.
			if (mstTbl == null)
			{
				ModoSignDocStatusInit();
				return;
			}
			// Tag keeps the raw status code. Text shows the name that GMod.ModuSignChangeCodeName
			// returns for it.
			this.txtMs_doc_status.Tag = mstTbl.Rows[0]["doc_status"].ToString();

			if (mstTbl.Rows[0]["doc_status"].ToString() != "")
			{
				this.txtMs_doc_status.Text = GMod.ModuSignChangeCodeName(mstTbl.Rows[0]["doc_status"].ToString());
			}

			// The time uses a 12-hour clock with an AM/PM designator (tt hh).
			this.txtMs_doc_time.Text = DateTime.Now.ToString("yyyy-MM-dd tt hh:mm:ss");

			// Only an existing customer has a row to update. In ADDNEW mode the values stay in the
			// controls.
			if (this.m_saveMode == SaveMode.EDIT)
			{
				TableBase.ChangedAssign(m_dtTable.Rows[0], "ms_doc_id", strDocId);
				TableBase.ChangedAssign(m_dtTable.Rows[0], "ms_doc_status", this.txtMs_doc_status.Tag);

				TableBase.ChangedAssign(m_dtTable.Rows[0], "ms_doc_time", this.txtMs_doc_time.Text);

				// The customer row is marked Unchanged after the assignments, while
				// UpdateDocStatus is called directly with the status and document ID.
				m_dtTable.Rows[0].AcceptChanges();

				// 바로 업데이트
				// 가맹점의 Ms_doc_status(계약서 상태)를 갱신한다.
				CustomersTable.UpdateDocStatus(m_dtTable.Rows[0], mstTbl.Rows[0]["doc_status"].ToString(), strDocId);

				// Records that the document information was refreshed while editing.
				m_bDocIdReYn = true; //문서 재 생성 요청 했다고 표시
			}

			// The document list is reloaded so it shows the stored master and detail rows. The
			// confirmation message then shows for 1000 ms.
			LoadMudoSignTable();

            MjWpfForms.FloatMsg.Show("문서정보를 갱신하였습니다.", this, false, 1000);
		}

		#endregion
	}
}
