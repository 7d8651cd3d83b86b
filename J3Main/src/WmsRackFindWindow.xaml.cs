using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
	public partial class WmsRackFindWindow : Window, IFindWindow
	{
		/// <summary>
		/// Caller options. The constructor always sets this, so it is never null after
		/// construction.
		/// </summary>
		private WmsRackFindWindow.Params m_parms;

		/// <summary>
		/// Shared helper that runs the grid queries, handles row selection and holds the result
		/// that the public Get methods return.
		/// </summary>
		private FindWindowHelper m_helper;

		/// <summary>
		/// Holds the searchable fields registered in Window_Loaded. It is owned by this window and
		/// closed in Window_Closing.
		/// </summary>
		private FindSetupWindow m_FindSetupWindow;

		private WmsRackTable m_dbObject;

		private IConfigManager m_cfgForm;

		private IConfigManager m_cfgGrid;

		public WmsRackFindWindow(object _parms)
		{
			InitializeComponent();
			// Null, or any object that is not a Params, falls back to default Params with empty
			// find text, Scode 0 and adding new records allowed.
			if (_parms == null || !(_parms is WmsRackFindWindow.Params))
			{
				m_parms = new WmsRackFindWindow.Params("");
			}
			else
			{
				m_parms = (WmsRackFindWindow.Params)_parms;
			}
			string name = GetType().Name;
			m_dbObject = new WmsRackTable(GVar.Db);
			m_cfgForm = GMod.GetUserConfig(name, 1);
			// Grid layout settings are keyed by the form config ID, so each window type keeps its
			// own column layout.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			// The search setup stores its settings under the form config ID plus a "_FindSetup"
			// suffix, so they are kept apart from the form and grid settings.
			m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
			// The helper is created last because it needs the grid, table object, setup window and
			// form config already built. "a" matches the table alias used in the SQL and in the
			// search field names.
			m_helper = new FindWindowHelper(this, dataGrid1, "랙", m_dbObject, m_FindSetupWindow, m_cfgForm, "a", null);
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the common load step fails, the window closes before any search fields or grid
			// setup are applied.
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				Close();
				return;
			}
			searchLimitBox.Setting(m_cfgForm);
			InitSpread();
			// Code is matched by equality; name and the three barcode columns are matched by
			// prefix. All fields use the "a." alias from GetSqlSelect.
			m_FindSetupWindow.AddN("a.code", J3Main.Properties.Resources.Str08457, FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.name", J3Main.Properties.Resources.Str08459, FindSetupWindow.OperatorType.StartsWith, true);
			m_FindSetupWindow.AddA("a.r_bcode1", J3Main.Properties.Resources.Str08448, FindSetupWindow.OperatorType.StartsWith, false);
			m_FindSetupWindow.AddA("a.r_bcode2", J3Main.Properties.Resources.Str08449, FindSetupWindow.OperatorType.StartsWith, false);
			m_FindSetupWindow.AddA("a.r_bcode3", J3Main.Properties.Resources.Str08450, FindSetupWindow.OperatorType.StartsWith, false);
			// Called after every AddN/AddA call, so the recent settings are applied to fields that
			// are already registered.
			m_FindSetupWindow.LoadRecentSetting();
			m_FindSetupWindow.Owner = this;
			// The caller's find text is placed in the box here, and the first query in
			// Window_ContentRendered then uses it.
			txtFind.Text = m_parms.FindText;
		}

		private void InitSpread()
		{
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);
			cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// The first query runs with _isFirstQuery set to true, before the helper decides how
			// the window should proceed.
			RefreshSheet(true);
			// CLOSE closes the window. SELECTED returns the current row straight away. SHOW_ADDNEW
			// opens the add dialog, selects the new row only if it was saved, then closes either
			// way. Any other result leaves the window open for browsing.
			FindWindowHelper.FindResult findResult = m_helper.FormShownCommon(m_parms, "");
			if (findResult == FindWindowHelper.FindResult.CLOSE)
			{
				Close();
				return;
			}
			if (findResult != FindWindowHelper.FindResult.SELECTED)
			{
				if (findResult != FindWindowHelper.FindResult.SHOW_ADDNEW)
				{
					return;
				}
				if (DataAdd())
				{
					DataSelect();
				}
				Close();
				return;
			}
			DataSelect();
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			m_FindSetupWindow.Close();
			GMod.WindowClosingCommon(this, m_cfgForm);
			dataGrid1.MjSaveLayout();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F2 clicks Add, F3 clicks Edit and F5 clicks Query, each only with no modifier keys
			// held. F5 breaks out to the shared check below. F4 and every other key pass through
			// unhandled.
			switch (e.Key)
			{
			case Key.F2:
				if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
				{
					return;
				}
				ControlsUtil.PerformClick(btnAdd);
				e.Handled = true;
				return;
			case Key.F3:
				if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
				{
					return;
				}
				ControlsUtil.PerformClick(btnEdit);
				e.Handled = true;
				return;
			case Key.F5:
				break;
			case Key.F4:
				return;
			default:
				return;
			}
			if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			RefreshSheet(false);
		}

		private void btnSelect_Click(object sender, RoutedEventArgs e)
		{
			DataSelect();
		}

		private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
			DataAdd();
		}

		private void btnEdit_Click(object sender, RoutedEventArgs e)
		{
			DataEdit(dataGrid1.View.FocusedRowHandle);
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void btnFindSetup_Click(object sender, RoutedEventArgs e)
		{
			m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
		}

		private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}
			ControlsUtil.PerformClick(btnSelect);
		}

		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter in the grid selects the focused row. Handled is set first so the grid does not
			// also process the key.
			if (e.Key == Key.Return)
			{
				e.Handled = true;
				ControlsUtil.PerformClick(btnSelect);
			}
		}

		private void txtFind_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}

		private bool DataSelect()
		{
			// Whether a row was actually selected is decided by the helper.
			return m_helper.DataSelectCommon();
		}

		public DataRow GetResultRow()
		{
			return m_helper.GetResultRowCommon();
		}

		public DataTable GetResultTable()
		{
			return m_helper.SelectedDataTable;
		}

		public string GetResultCallType()
		{
			return m_helper.CallType;
		}

		private string GetSqlSelect()
		{
			// Both UNION ALL branches list the same columns, as UNION ALL requires. The first
			// branch returns only the code-0 row. Because of the INNER JOINs, a rack missing any
			// of its three categories or its storehouse is not returned.
			return " SELECT a.code, a.name, a.r_bcode1, a.r_bcode2, a.r_bcode3, a.rack_cate1_code, a.rack_cate2_code, a.rack_cate3_code, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater, c1.name AS rack_cate1_name, c2.name AS rack_cate2_name, c3.name AS rack_cate3_name, s.name AS sname FROM wms_rack AS a INNER JOIN wms_rack_category1 AS c1 ON a.rack_cate1_code = c1.code INNER JOIN wms_rack_category2 AS c2 ON a.rack_cate2_code = c2.code INNER JOIN wms_rack_category3 AS c3 ON a.rack_cate3_code = c3.code INNER JOIN storehouses AS s ON a.scode = s.code WHERE a.code = 0 UNION ALL SELECT a.code, a.name, a.r_bcode1, a.r_bcode2, a.r_bcode3, a.rack_cate1_code, a.rack_cate2_code, a.rack_cate3_code, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater, c1.name AS rack_cate1_name, c2.name AS rack_cate2_name, c3.name AS rack_cate3_name, s.name AS sname FROM wms_rack AS a INNER JOIN wms_rack_category1 AS c1 ON a.rack_cate1_code = c1.code INNER JOIN wms_rack_category2 AS c2 ON a.rack_cate2_code = c2.code INNER JOIN wms_rack_category3 AS c3 ON a.rack_cate3_code = c3.code INNER JOIN storehouses AS s ON a.scode = s.code";
		}

		private string GetSqlSelect_Row()
		{
			// Same columns and joins without the code-0 branch. This is used to reload a single
			// row after it is added or edited.
			return " SELECT a.code, a.name, a.r_bcode1, a.r_bcode2, a.r_bcode3, a.rack_cate1_code, a.rack_cate2_code, a.rack_cate3_code, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater, c1.name AS rack_cate1_name, c2.name AS rack_cate2_name, c3.name AS rack_cate3_name, s.name AS sname FROM wms_rack AS a INNER JOIN wms_rack_category1 AS c1 ON a.rack_cate1_code = c1.code INNER JOIN wms_rack_category2 AS c2 ON a.rack_cate2_code = c2.code INNER JOIN wms_rack_category3 AS c3 ON a.rack_cate3_code = c3.code INNER JOIN storehouses AS s ON a.scode = s.code";
		}

		private void RefreshSheet(bool _isFirstQuery = false)
		{
			// Each condition starts with " AND " so the whole string can be appended to a query.
			// Example: hidden data excluded, Scode 0 and login storehouse 3 give " AND a.code <> 0
			// AND a.hidden = 0 AND a.scode = 3".
			string text = string.Empty;
			text += " AND a.code <> 0";
			if (!m_parms.IsShowHiddenData)
			{
				text += " AND a.hidden = 0";
			}
			// A Scode of zero or less falls back to the logged-in user's storehouse, so the list
			// is always limited to one storehouse.
			if (m_parms.Scode > 0)
			{
				text = text + " AND a.scode = " + m_parms.Scode.ToString();
			}
			else
			{
				text = text + " AND a.scode = " + GVar.LoginUser.StoreHouseCode.ToString();
			}
			m_helper.RefreshSheetCommon(GetSqlSelect(), text, txtFind.Text, searchLimitBox, _isFirstQuery, "", false, "", "", null, false, false, true, false, true);
		}

		private void RefreshSheetRow(string _code, SaveMode _savemode)
		{
			// Only the row with this code is refetched and updated in the grid, rather than
			// rerunning the full query.
			m_helper.RefreshSheetRowCommon(GetSqlSelect_Row(), _code, _savemode, "", false, false, false, 1, "");
		}

		private bool DataAdd()
		{
			WmsRackSaveWindow wmsRackSaveWindow = new WmsRackSaveWindow(SaveMode.ADDNEW);
			wmsRackSaveWindow.Owner = this;
			bool? flag = wmsRackSaveWindow.ShowDialog();
			// A false or null dialog result means the dialog was closed without saving, so nothing
			// is refreshed.
			if (flag.GetValueOrDefault() == false || flag == null)
			{
				return false;
			}
			// The new record's code is read back from the dialog after saving so that its row can
			// be fetched.
			string code = wmsRackSaveWindow.Code;
			RefreshSheetRow(code, SaveMode.ADDNEW);
			return true;
		}

		private bool DataEdit(int _rowHandle)
		{
			string rowKey = m_helper.GetRowKey(_rowHandle);
			// A null key means no usable row is focused, so a message is shown and no dialog
			// opens.
			if (rowKey == null)
			{
				MessageBox.Show(J3Main.Properties.Resources.MSG_EDIT_SELECT);
				return false;
			}
			WmsRackSaveWindow wmsRackSaveWindow = new WmsRackSaveWindow(SaveMode.EDIT);
			wmsRackSaveWindow.Owner = this;
			// The dialog receives the key of the row to edit, and the same key is used afterwards
			// to reload that row.
			wmsRackSaveWindow.Code = rowKey;
			bool? flag = wmsRackSaveWindow.ShowDialog();
			if (flag.GetValueOrDefault() == false || flag == null)
			{
				return false;
			}
			RefreshSheetRow(rowKey, SaveMode.EDIT);
			return true;
		}

		private void visibleSetOfOfflineMode()
		{
			// Hides both buttons that change data, leaving only search and select.
			btnAdd.Visibility = Visibility.Collapsed;
			btnEdit.Visibility = Visibility.Collapsed;
		}

		public class Params : FindWindowParamsBase
		{
			/// <summary>
			/// Defaults to false, so hidden racks are excluded unless the caller sets this.
			/// </summary>
			public bool IsShowHiddenData { get; set; }

			public int Scode { get; set; }

			public Params(string _findText = "")
				: base(_findText, "")
			{
				// 0 selects the logged-in user's storehouse in RefreshSheet.
				Scode = 0;
				IsAllowAddNew = true;
			}
		}
	}
}
