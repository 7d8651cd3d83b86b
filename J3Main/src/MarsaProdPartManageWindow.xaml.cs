/*
 * Shows records of marsa_prod_part_m in a grid, each with a text column listing its detail
 * products and summed quantities. Rows can be filtered through the find box, printed, exported to
 * Excel, and added, edited or deleted through MarsaProdPartSaveWindow. The constructor builds the
 * configs and the find window. Window_Loaded then registers the searchable fields, and
 * Window_ContentRendered counts all rows before it runs the first query. After that, single saved
 * or deleted rows are patched into m_dtTable, which is bound to the grid, instead of reloading the
 * whole table. m_isModified records any change so the owner gets DialogResult true on close.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Properties;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
	public partial class MarsaProdPartManageWindow : Window
	{
		#region 변수 선언
		BramezaProdPartMTable m_dbObject;
		DataTable m_dtTable;
		IConfigManager m_cfgForm, m_cfgGrid;
		FindSetupWindow m_FindSetupWindow;
		/// <summary>
		/// Total row count shown next to the filtered count. It stays -1 until ContentRendered, and
		/// add and delete then keep it current by adding or subtracting one.
		/// </summary>
		int m_countAll = -1;
		bool m_isModified;
		#endregion

		#region 이벤트 처리 핸들러
		public MarsaProdPartManageWindow()
		{
			this.InitializeComponent();
			m_dbObject = new BramezaProdPartMTable(GVar.Db);
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (!InitControls())
			{
				Close();
			}
		}

		/// <summary>
		/// The total is counted before the first query because RefreshDataCount, called from
		/// DataQuery, displays it.
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "", false);
			ControlsUtil.PerformClick(btnQuery);
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);

			m_FindSetupWindow.Close();
			dataGrid1.MjSaveLayout();

			// Any add, edit or delete made while the window was open makes the owner's ShowDialog
			// return true.
			if (m_isModified) DialogResult = true;
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				// Each function key and Escape fires its button only when no modifier key is held,
				// so combinations such as Ctrl+F5 pass through to other handlers.
				case Key.F2:	if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; ControlsUtil.PerformClick(btnAdd); e.Handled = true; break;
				case Key.F3:	if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; ControlsUtil.PerformClick(btnEdit); e.Handled = true; break;
				case Key.F4:	if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; ControlsUtil.PerformClick(btnDel); e.Handled = true; break;
				case Key.F5:	if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; ControlsUtil.PerformClick(btnQuery); e.Handled = true; break;
				case Key.F7:	if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; ControlsUtil.PerformClick(btnPrint); e.Handled = true; break;
				case Key.F8:	if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; ControlsUtil.PerformClick(btnExcel); e.Handled = true; break;
				case Key.Escape:	if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; ControlsUtil.PerformClick(btnClose); e.Handled = true; break;
			}
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			DataQuery();
		}

		private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
			DataAdd();
		}

		private void btnEdit_Click(object sender, RoutedEventArgs e)
		{
			DataEdit();
		}

		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			DataDelete();
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing requires the print permission, but Excel export below has no such check.
			if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068, "");
				return;
			}

			MjDataGridPrintContent content = new MjDataGridPrintContent();
			dataGrid1.PrintDialog(content, false, null, true);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
		}

		private void txtFind_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}

		private void btnFindSetup_Click(object sender, RoutedEventArgs e)
		{
			m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
		}

		private void RefreshDataCount()
		{
			txtDataCntAll.Text = m_countAll.ToString("#,##0");
			txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
		}

		private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
		{
			ControlsUtil.PerformClick(btnEdit);
		}

		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				e.Handled = true;
				ControlsUtil.PerformClick(btnEdit);
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
		#endregion

		#region 사용자 정의 함수
		private bool InitControls()
		{
			//윈도우 컨트롤의 초기화
			if(!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				return false;
			}

			m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.name", "부자재코드명", FindSetupWindow.OperatorType.LIKE, true);
			m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);

			m_FindSetupWindow.LoadRecentSetting();
			m_FindSetupWindow.Owner = this.Owner;

			InitSpread();
			return true;
		}

		/// <summary>
		/// 스프레드 설정을 초기화 합니다.
		/// </summary>
		private void InitSpread()
		{
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
		}

		private void DataQuery()
		{
			string sWhere = String.Empty;

			// The filter applies only when there is search text and at least one find field is
			// selected; otherwise every row is loaded.
			if (txtFind.Text != String.Empty && m_FindSetupWindow.SelCount() > 0)
			{
				sWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
			}

			// SQL 문 조회
			string sql = GetSelectSql(sWhere);
			if (sWhere != String.Empty)
			{
				// sWhere always starts with " AND", so Substring(4) drops it: " AND (a.name LIKE
				// ...)" becomes " WHERE (a.name LIKE ...)". The same condition is also applied
				// inside GetSelectSql's subquery.
				sql += " WHERE" + sWhere.Substring(4);
			}
			sql += " ORDER BY a.code ";

			// The previous table is disposed before the grid is rebound to the new one.
			if (m_dtTable != null) m_dtTable.Dispose();
			m_dtTable = GVar.Db.GetDataTable(sql, true, false);
			// Keys the table on code, the value RefreshSheetRow and DataDelete pass when they
			// overwrite or remove a single row.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
			dataGrid1.ItemsSource = m_dtTable;
			RefreshDataCount();

			// The "no rows" notice appears only for a filtered search that found nothing, not for
			// an empty table.
			if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
			if (m_dtTable.Rows.Count > 0)
				dataGrid1.View.Focus();
		}

		/// <summary>
		/// Because of the INNER JOIN, a master record appears only when it has at least one detail
		/// row whose product exists in product_m; records without such details are left out of the
		/// grid.
		/// </summary>
		private string GetSelectSql(string sWhere)
		{
			string sql = String.Empty;

			sql = "SELECT";
			sql += " a.code, a.name, a.remarks,";
			sql += " a.data_created,";
			sql += " a.data_creator, a.data_updated,";
			sql += " a.data_updater, b.pname";
			sql += " FROM marsa_prod_part_m AS a";
			sql += " INNER JOIN";
			sql += " (SELECT";
			sql += " a.code,";
			// Joins each product's name and summed quantity into one string per code, for example
			// "X(3), Y(5)".
			sql += " GROUP_CONCAT(CONCAT(a.pname, '(', a.total_qty, ')') SEPARATOR ', ') AS pname";
			sql += " FROM";
			sql += " (SELECT";
			sql += " b.code, p.name AS pname, SUM(b.qty) AS total_qty";
			sql += " FROM";
			sql += " (SELECT a.code FROM marsa_prod_part_m AS a";
			if (sWhere != String.Empty)
				sql += " WHERE" + sWhere.Substring(4);
			sql += " GROUP BY a.code";
			sql += " ) AS a";
			sql += " INNER JOIN marsa_prod_part_d AS b ON a.code = b.code";
			sql += " INNER JOIN product_m AS p ON b.pcode = p.code";
			sql += " GROUP BY b.code, p.name";
			sql += " ) AS a";
			sql += " GROUP BY a.code) AS b ON a.code = b.code";

			return sql;
		}

		private void RefreshSheetRow(string _code, SaveMode _savemode)
		{
			long codeValue;
			// A code that is not numeric is ignored, and the parsed number is what gets placed
			// into the SQL.
			if (!long.TryParse(_code, out codeValue)) return;

			// 조건절에 해당하는 쿼리 작성
			string sWhere = String.Format(@" AND a.code = {0}", codeValue);
			string sql = String.Format(@"{0} WHERE a.code = {1}", GetSelectSql(sWhere), codeValue);

			DataRow dr = GVar.Db.GetDataRow(sql);
			if (dr == null) return;

			switch (_savemode)
			{
				case SaveMode.ADDNEW:
					// A newly saved row is appended at the end of the table and selected by its
					// last list index, regardless of the ORDER BY used in DataQuery.
					m_dtTable.ImportRow(dr);
					dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
					m_countAll++;
					RefreshDataCount();
					break;
				case SaveMode.EDIT:
					// An edited row is overwritten in place. If the edit left the record with no
					// detail rows, GetDataRow finds nothing and the grid keeps the old values.
					GVar.Db.DataRowOverwrite(dr, m_dtTable);
					break;
			}
		}

		private string GetRowKey(int _rowHandle)
		{
			// A negative handle means no data row is focused, and callers treat null as "nothing
			// selected".
			if (_rowHandle < 0) return null;
			return ((dataGrid1.GetRow(_rowHandle) as DataRowView).Row)[m_dbObject.KeyField].ToString();
		}

		private void DataAdd()
		{
			MarsaProdPartSaveWindow window = new MarsaProdPartSaveWindow(SaveMode.ADDNEW);
			window.Owner = this;
			// The save window reports each saved record through SaveWindowHandler, which inserts
			// the row. DataAdd itself only marks the window as modified after a true result.
			window.IsShowContinue = true;
			window.CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler);
			if (window.ShowDialog() != true) return;

			m_isModified = true;
		}

		private void SaveWindowHandler(string _code, SaveMode _saveMode)
		{
			RefreshSheetRow(_code, _saveMode);
			m_isModified = true;
		}

		private void DataEdit()
		{
			string sCode = GetRowKey(dataGrid1.View.FocusedRowHandle);
			if (sCode == null)
			{
				MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
				return;
			}

			// The record with code "0" cannot be edited, although DataDelete has no matching
			// check.
			if (sCode.Equals("0"))
			{
				MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
				return;
			}

			MarsaProdPartSaveWindow window = new MarsaProdPartSaveWindow(SaveMode.EDIT);
			window.Owner = this;
			window.Code = sCode;
			if (window.ShowDialog() != true) return;

			RefreshSheetRow(sCode, SaveMode.EDIT);

			m_isModified = true;
		}

		private void DataDelete()
		{
			string sCode = GetRowKey(dataGrid1.View.FocusedRowHandle);
			if (sCode == null)
			{
				MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
				return;
			}

			if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01305, false) == MessageBoxResult.No) return;
			// If the database delete fails, nothing local changes. On success, the row is removed
			// from m_dtTable and the total count drops by one without a re-query.
			if (!m_dbObject.DeleteRow(sCode, false)) return;

			FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this.Owner, false, 1000);
			GVar.Db.DataRowDelete(m_dtTable, sCode);
			dataGrid1.View.Focus();
			m_countAll--;
			RefreshDataCount();

			m_isModified = true;
		}
		#endregion
	}
}
