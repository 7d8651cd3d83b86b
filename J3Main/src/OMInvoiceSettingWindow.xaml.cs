/*
 * Shows and edits which columns an invoice layout uses, per base type and per delivery type picked
 * in the combo box. The right grid lists base columns not yet used and the left grid lists the
 * chosen columns in invoice_seq order. Add, new, delete and move actions write straight to
 * om_invoice_setup through GVar.Db and then reload the grids from the database. Any change sets
 * m_bChangeData, which becomes the DialogResult on close so the caller can tell whether the setup
 * changed.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using ResourceStr = J3Main.Properties.Resources;

namespace J3Main {
	/// <summary>
	/// 출고설정
	/// </summary>
	public partial class OMInvoiceSettingWindow : Window {
		OmInvoiceSetupTable m_invoiceSetupTable = null;
		IConfigManager m_cfgForm = null;
		IConfigManager m_cfgGrid = null;
		/// <summary>
		/// Used as invoice_type and base_type in every query and in the config key, so each base
		/// type keeps its own rows and layout.
		/// </summary>
		int m_iBaseType = 0;
		DataTable m_dtMain = null;
		DataTable m_dtBase = null;
		/// <summary>
		/// Set by every successful write; copied to DialogResult when the window closes.
		/// </summary>
		bool m_bChangeData = false;
		int m_lastSelectedDeliveryIndex = 0; //윈도우 재생성시 이전 선택된 출고유형 인덱스


		public OMInvoiceSettingWindow(int _iBaseType, int _iLastSelectedDeliveryIndex) {
			this.InitializeComponent();
			m_iBaseType = _iBaseType;
			m_lastSelectedDeliveryIndex = _iLastSelectedDeliveryIndex;

			m_invoiceSetupTable = new OmInvoiceSetupTable(GVar.Db);
			// The config key joins the class name and base type, for example
			// "OMInvoiceSettingWindow_0", so grid layouts are stored per base type.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + m_iBaseType.ToString(), 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

		private void Window_Loaded(object sender, RoutedEventArgs e) {
			// If the shared load step fails, the window closes before any grid or combo is set up.
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) {
				this.Close();
				return;
			}

			InitSpread();
			InitControls();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			GMod.WindowClosingCommon(this, m_cfgForm);
			dataGrid_Main.MjSaveLayout();
			dataGrid_Base.MjSaveLayout();
			// Reports whether any insert, delete or reorder succeeded while the window was open.
			DialogResult = m_bChangeData;
		}

		private void Window_ContentRendered(object sender, EventArgs e) {
			// The first load of both grids happens here, after InitControls has set the combo
			// index, because that first selection is skipped below.
			RefreshSheet();
		}
		#region ButtonClick & SelectionChanged
		private void btnClose_Click(object sender, RoutedEventArgs e) {
			this.Close();
		}

		private void cmbDelivery_type_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// A selection with nothing removed is the initial one from InitControls;
			// ContentRendered already refreshes for it.
			if (e.RemovedItems.Count == 0 )
				return;

			RefreshSheet();
		}

		private void btnUp_Click(object sender, RoutedEventArgs e) {
			MoveMainSeq(dataGrid_Main.View.FocusedRowHandle, true);
		}

		private void btnDown_Click(object sender, RoutedEventArgs e) {
			MoveMainSeq(dataGrid_Main.View.FocusedRowHandle, false);
		}

		private void btnMoveAdd_Click(object sender, RoutedEventArgs e) {
			if (dataGrid_Base.VisibleRowCount == 0)
				return;

			int iSelectRowCnt = dataGrid_Base.SelectedItems.Count;
			if (iSelectRowCnt == 0) {
				MessageBox.Show("추가할 항목이 선택되지 않았습니다.", ResourceStr.Str01055);
				return;
			}
			if (MessageBox.Show("선택한 항목을 추가 하시겠습니까?", ResourceStr.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
				return;

			ProgressDialog dlg = new ProgressDialog();
			dlg.Show(this.Owner, "항목 추가중..", (double)iSelectRowCnt);

			bool bResult = false;
			// Stops at the first failed insert; rows inserted before it stay in the database, and
			// the grids are reloaded either way.
			foreach (DataRowView dv in dataGrid_Base.SelectedItems) {
				bResult = AddItem(dv.Row);
				if (bResult == false)
					break;

				dlg.Increase();
			}
			dlg.Close();

			RefreshSheet();

			if (bResult) {
				m_bChangeData = true;
				FloatMsg.Show(ResourceStr.MSG_SAVE_SUCC, this);
			} else
				MessageBox.Show(ResourceStr.MSG_SAVE_FAIL);
		}

		private void btnMoveDel_Click(object sender, RoutedEventArgs e) {
			if (dataGrid_Main.VisibleRowCount == 0)
				return;

			int iSelectRowCnt = dataGrid_Main.SelectedItems.Count;
			if (iSelectRowCnt == 0) {
				MessageBox.Show("삭제할 항목이 선택되지 않았습니다.", ResourceStr.Str01055);
				return;
			}
			if (MessageBox.Show("정말 선택한 항목을 삭제 하시겠습니까?", ResourceStr.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
				return;

			ProgressDialog dlg = new ProgressDialog();
			dlg.Show(this.Owner, "항목삭제진행중..", (double)iSelectRowCnt);

			bool bResult = false;
			foreach (DataRowView dv in dataGrid_Main.SelectedItems) {
				bResult = DeleteItem(dv.Row);
				if (bResult == false)
					break;

				dlg.Increase();
			}
			dlg.Close();

			RefreshSheet();

			if (bResult) {
				m_bChangeData = true;
				FloatMsg.Show(ResourceStr.MSG_DEL_SUCC, this);
			} else
				MessageBox.Show(ResourceStr.MSG_DEL_FAIL);
		}
		#endregion

		#region 신규 항목 추가
		private void btnNew_Click(object sender, RoutedEventArgs e) {
			string sInputName = string.Empty;

			sInputName = InputBox.Show(this, "추가할 항목명을 입력하여 주십시오.", string.Empty, "추가항목");
			if (string.IsNullOrEmpty(sInputName)) {
				MessageBox.Show("공백은 적용되지 않습니다.", "확인");
				return;
			}

			string sTempMaxCol = string.Empty;
			string sSql = string.Empty;

			// The new code is the largest invoice_col among user-added rows (addtype 1) plus one:
			// existing 1 and 2 give 3, and none gives IFNULL 0 + 1 = 1.
			sSql = "SELECT IFNULL(MAX(a.invoice_col),0) + 1 AS maxTemp";
			sSql += " FROM om_invoice_setup AS a";
			sSql += " WHERE";
			sSql += " a.invoice_type = " + m_iBaseType.ToString();
			sSql += " AND a.invoice_code = " + cmbDelivery_type.SelectedValue.ToString();
			sSql += " AND a.invoice_addtype = 1";
			sTempMaxCol = GVar.Db.ExecuteScalar(sSql);
			if (string.IsNullOrEmpty(sTempMaxCol)) {
				MessageBox.Show("신규항목 코드값을 생성하지 못했습니다.", "확인");
				return;
			}

			// addtype 1 marks the row as user-created, as distinct from the 0 given to rows copied
			// from the base list.
			DataRow newRow = this.AddNewItem(sTempMaxCol, sInputName, 1);
			if (m_invoiceSetupTable.InsertRow(newRow) == false) {
				MessageBox.Show(ResourceStr.MSG_SAVE_FAIL);
				return;
			}

			m_bChangeData = true;
			RefreshSheet_Main();
			FloatMsg.Show(ResourceStr.MSG_SAVE_SUCC, this);
		}
		#endregion

		#region Sheet Functions
		private void InitSpread() {
			dataGrid_Main.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
			dataGrid_Base.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
		}
		#endregion
		#region Control Functions
		private void InitControls() {
			FillComboBoxUtil.Fill(cmbDelivery_type, OmSiteKeyTable.GetFillComboBoxData_Code(0, 0));
			
			// Creating new items is offered only for base type 0.
			if (m_iBaseType != 0)
				btnNew.Visibility = Visibility.Collapsed;

			//윈도우 재생성시 이전 선택된 출고유형으로 선택
			cmbDelivery_type.SelectedIndex = m_lastSelectedDeliveryIndex;
		}
		#endregion

		#region User Function
		private void RefreshSheet() {
			RefreshSheet_Main();
			RefreshSheet_Base();
		}

		private void RefreshSheet_Main() {
			string sSql = string.Empty;
			sSql += "SELECT * FROM om_invoice_setup";
			sSql += " WHERE invoice_code = " + cmbDelivery_type.SelectedValue.ToString();
			sSql += " AND invoice_type = " + m_iBaseType.ToString();
			sSql += " ORDER BY invoice_seq";

			if (m_dtMain != null)
				m_dtMain.Dispose();
			m_dtMain = GVar.Db.GetDataTable(sSql);
			// The in-memory table is keyed by invoice_seq, so AddItem's Rows.Add throws if a
			// sequence number repeats.
			GVar.Db.CreateTablePrimaryKey(m_dtMain, "invoice_seq");

			dataGrid_Main.ItemsSource = m_dtMain;
		}

		private void RefreshSheet_Base() {
			string sSql = string.Empty;
			sSql += "SELECT a.* FROM om_invoice_base AS a";
			// LEFT JOIN with the IS NULL test below keeps only base columns with no matching setup
			// row for this delivery code and type, so used columns drop out of the right grid.
			sSql += " LEFT JOIN om_invoice_setup AS b ON a.base_col = b.invoice_col";
			sSql += " AND b.invoice_code = " + cmbDelivery_type.SelectedValue.ToString();
			sSql += " AND b.invoice_type = " + m_iBaseType.ToString();
			sSql += " WHERE a.base_type = " + m_iBaseType.ToString();
			sSql += " AND b.invoice_code IS NULL";
			sSql += " ORDER BY a.base_code";

			if (m_dtBase != null)
				m_dtBase.Dispose();
			m_dtBase = GVar.Db.GetDataTable(sSql);

			dataGrid_Base.ItemsSource = m_dtBase;
		}

		private bool AddItem(DataRow _baseItem) {
			DataRow newRow = null;

			newRow = this.AddNewItem(_baseItem);
			if (m_invoiceSetupTable.InsertRow(newRow) == false) {
				return false;
			}

			// Adding the inserted row to m_dtMain makes the next AddNewItem call in a multi-select
			// loop see the new max seq. Without it, each selected item would get the same seq.
			m_dtMain.Rows.Add(newRow);
			m_bChangeData = true;

			return true;
		}

		private DataRow AddNewItem(DataRow _baseItem) {
			return (this.AddNewItem(_baseItem["base_col"].ToString(), _baseItem["base_colname"].ToString(), 0));
		}

		private DataRow AddNewItem(string _col, string _colName, int _addType) {
			DataRow newRow = null;
			// Sorting by invoice_seq descending puts the current maximum first. For seqs 1 to 4
			// the new row gets 5, and an empty table gives 1.
			DataRow[] drSelect = m_dtMain.Select("", "invoice_seq desc");
			int iTempMaxSeq = 0;
			if (drSelect.Length != 0)
				iTempMaxSeq = int.Parse(drSelect[0]["invoice_seq"].ToString());

			newRow = m_dtMain.NewRow();
			newRow["invoice_seq"] = iTempMaxSeq + 1;
			newRow["invoice_type"] = m_iBaseType;
			// The row is only built here; the caller inserts it into the database.
			newRow["invoice_code"] = cmbDelivery_type.SelectedValue.ToString();
			newRow["invoice_col"] = _col;
			newRow["invoice_colname"] = _colName;
			newRow["invoice_addtype"] = _addType;

			return newRow;
		}

		private bool DeleteItem(DataRow _mainItem) {
			string sSql = string.Empty;

			sSql += "DELETE FROM om_invoice_setup";
			sSql += " WHERE";
			sSql += " invoice_type = " + _mainItem["invoice_type"]?.ToString();
			sSql += " AND invoice_code = " + _mainItem["invoice_code"]?.ToString();
			// A row is identified by type, code and seq; zero affected rows counts as failure.
			sSql += " AND invoice_seq = " + _mainItem["invoice_seq"]?.ToString();

			if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
				return false;

			m_bChangeData = true;

			return true;
		}

		private bool MoveMainSeq(int _rowHandle, bool _isUp) {
			int iSelectIdx = _rowHandle;
			// Row handles run from 0 to VisibleRowCount - 1, so the first row cannot move up and
			// the last cannot move down.
			int iMaxIdx = dataGrid_Main.VisibleRowCount - 1;

			if (iSelectIdx < 0)
				return false;

			if (_isUp && iSelectIdx == 0)
				return false;
			else if (_isUp == false && iSelectIdx == iMaxIdx)
				return false;

			int iMoveIdx = iSelectIdx;
			if (_isUp)
				iMoveIdx--;
			else
				iMoveIdx++;

			DataRow selectRow = ((DataRowView)dataGrid_Main.GetRow(iSelectIdx)).Row;
			DataRow moveRow = ((DataRowView)dataGrid_Main.GetRow(iMoveIdx)).Row;

			int iSelectOrder = int.Parse(selectRow["invoice_seq"].ToString());
			int iMoveOrder = int.Parse(moveRow["invoice_seq"].ToString());

			// Swaps the two seqs in three updates, using 0 as a parking value so the rows never
			// share a seq. Moving seq 3 up past seq 2 gives 2→0, then 3→2, then 0→3.
			if (ChangeMainSeq(moveRow, iMoveOrder, 0) == false)
				return false;

			if (ChangeMainSeq(selectRow, iSelectOrder, iMoveOrder) == false)
				return false;

			if (ChangeMainSeq(moveRow, 0, iSelectOrder) == false)
				return false;

			// After the reload by invoice_seq, the moved row sits at iMoveIdx, so selection and
			// focus follow it.
			RefreshSheet_Main();
			dataGrid_Main.UnselectAll();
			dataGrid_Main.SelectItem(iMoveIdx);
			dataGrid_Main.View.FocusedRowHandle = iMoveIdx;

			return true;
		}

		/// <summary>
		/// Changes the seq of the row matching type, code and _seq to _moveSeq. It fails when no
		/// row matched.
		/// </summary>
		private bool ChangeMainSeq(DataRow _mainRow, int _seq, int _moveSeq) {
			string sSql = string.Empty;

			sSql += "UPDATE om_invoice_setup SET";
			sSql += " invoice_seq = " + _moveSeq.ToString();
			sSql += " WHERE";
			sSql += " invoice_type = " + _mainRow["invoice_type"]?.ToString();
			sSql += " AND invoice_code = " + _mainRow["invoice_code"]?.ToString();
			sSql += " AND invoice_seq = " + _seq.ToString();

			if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
				return false;

			m_bChangeData = true;

			return true;
		}
		#endregion
	}
}
