/*
 * Lets the user bind products to 26 single-letter POS hot keys and keeps those bindings in a text
 * file under the application's DBS folder. RefreshSheet gets an empty table with the product
 * column layout from the database and adds 13 rows that pair the letters A–M with N–Z. It then
 * reads the file and fills each bound side by looking its stored code1 up in product_m, and
 * AcceptChanges marks the result as unmodified. Editing a name cell opens a product search window,
 * and the chosen product is copied into that side's columns. Delete clears one side, and save
 * rewrites the file from every side with a non-empty code1. On close, row states are compared with
 * the accepted baseline to warn about unsaved edits.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
	public partial class PosHotKeyWindow : Window
	{
		/// <summary>
		/// Grid source rebuilt by RefreshSheet; its row states after AcceptChanges are the baseline
		/// Window_Closing checks for unsaved edits.
		/// </summary>
		private DataTable m_dtTable;
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;
		/// <summary>
		/// Holds one line per bound key: the key letter followed by the product's code1, so the
		/// line B12345 binds B to code1 12345.
		/// </summary>
		private string m_sFilePath;

		public PosHotKeyWindow()
		{
			InitializeComponent();
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			// The grid config is keyed by the form config's ID, so the form config must be fetched
			// first.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			m_sFilePath = AppDomain.CurrentDomain.BaseDirectory + "DBS\\PosHotKey.dat";
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the common load step fails, the window closes before any controls are set up.
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				Close();
				return;
			}
			if (!InitControls())
			{
				Close();
				return;
			}
		}

		private bool InitControls()
		{
			// The stored flag is compared with the text of false, so a missing value leaves the
			// box unchecked and any other stored text checks it.
			if (m_cfgForm.GetValue("POS_단축키사용여부", false.ToString()) == false.ToString())
				chkHKeyEnable.IsChecked = false;
			else
				chkHKeyEnable.IsChecked = true;

			InitSpread();
			return true;
		}

		private void InitSpread()
		{
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			RefreshSheet();
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Only Modified rows count, so binding, changing or deleting a key since the last load
			// or save is what triggers the prompt.
			bool bModified = false;
			if (m_dtTable != null)
			{
				for (int i = 0; i < m_dtTable.Rows.Count; i++)
				{
					if (m_dtTable.Rows[i].RowState == DataRowState.Modified)
					{
						bModified = true;
						break;
					}
				}
			}

			// Answering No cancels the close and returns focus to the grid; otherwise the window
			// settings and grid layout are saved.
			if (bModified && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
			{
				e.Cancel = true;
				dataGrid1.View.Focus();
				return;
			}

			GMod.WindowClosingCommon(this, m_cfgForm);
			dataGrid1.MjSaveLayout();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Function keys act only without modifiers, so Ctrl, Alt or Shift combinations fall
			// through to the controls.
			if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
				return;

			switch (e.Key)
			{
				case Key.F2:
					ControlsUtil.PerformClick(btnSave);
					e.Handled = true;
					dataGrid1.View.Focus();
					break;
				case Key.F4:
					ControlsUtil.PerformClick(btnDel);
					e.Handled = true;
					dataGrid1.View.Focus();
					break;
				case Key.F5:
					ControlsUtil.PerformClick(btnQuery);
					e.Handled = true;
					break;
				case Key.F7:
					ControlsUtil.PerformClick(btnPrint);
					e.Handled = true;
					break;
				case Key.F8:
					ControlsUtil.PerformClick(btnExcel);
					e.Handled = true;
					break;
				case Key.Escape:
					ControlsUtil.PerformClick(btnClose);
					e.Handled = true;
					break;
			}
		}

		private void name_Validate_product_af(object sender, GridCellValidationEventArgs e)
		{
			FindProduct(e, "_af");
		}

		private void name_Validate_product_bf(object sender, GridCellValidationEventArgs e)
		{
			FindProduct(e, "_bf");
		}

		// 상품 검색창을 띄워 선택한 상품을 현재 행의 좌/우 단축키에 지정
		private void FindProduct(GridCellValidationEventArgs e, string suffix)
		{
			// The focused row handle is mapped to its index in the underlying table, because
			// handles follow the grid's display order.
			DataRow row = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
			string text = e.Value == null ? string.Empty : e.Value.ToString();
			DataRow found;

			// Two PC settings choose among three search windows: the first setting wins, then the
			// second picks the short form over the full one. Each window gets the typed text as
			// its starting search, the login office code and permission to add products.
			// bool.Parse throws if a stored value is not True or False text.
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(text);
				param.Ocode = GVar.LoginUser.OfficeCode;
				param.IsAllowAddNew = true;
				found = TableBase.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
			}
			else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				ProductFindWindow.Params param = new ProductFindWindow.Params(text);
				param.Ocode = GVar.LoginUser.OfficeCode;
				param.IsAllowAddNew = true;
				found = TableBase.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
			}
			else
			{
				ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(text);
				param.Ocode = GVar.LoginUser.OfficeCode;
				param.IsAllowAddNew = true;
				found = TableBase.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
			}

			// Cancelling the search closes the editor and leaves the row's code columns unchanged.
			if (found == null)
			{
				dataGrid1.View.HideEditor();
				return;
			}

			// The chosen name goes into the editor so it becomes the cell value, while code,
			// code1, code2 and norm are written to the side chosen by suffix; code1 is what
			// KeySave writes to the file.
			dataGrid1.View.ActiveEditor.EditValue = found["name"];
			row["code" + suffix] = found["code"];
			row["code1" + suffix] = found["code1"];
			row["code2" + suffix] = found["code2"];
			row["norm" + suffix] = found["norm"];
		}

		private void dataview_ShownEditor(object sender, EditorEventArgs e)
		{
			// Selection is deferred through the dispatcher so it runs after the editor has
			// finished showing.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				e.Editor.SelectAll();
			}));
		}

		private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
				return;

			// Only the two product name columns react to Enter here.
			if (!new string[] { "name_af", "name_bf" }.Contains(dataGrid1.CurrentColumn.FieldName))
				return;

			string sFocused = string.Empty;
			string sEdit = string.Empty;
			if (dataGrid1.GetFocusedValue() != null)
				sFocused = dataGrid1.GetFocusedValue().ToString();
			if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
				sEdit = dataGrid1.View.ActiveEditor.EditValue.ToString();

			// 빈 값에서 엔터를 눌러도 검색창이 뜨도록 값을 바꿔 검증을 일으킴
			if (sFocused == string.Empty && sEdit == string.Empty && dataGrid1.View.ActiveEditor != null)
			{
				dataGrid1.View.ActiveEditor.EditValue = 1;
				dataGrid1.View.ActiveEditor.EditValue = string.Empty;
			}
		}

		private void dataview_GotFocus(object sender, RoutedEventArgs e)
		{
			if (m_dtTable != null && m_dtTable.Rows.Count == 1 && dataview.ActiveEditor == null)
				dataview.ShowEditor();
		}

		private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
		{
			if (!this.IsInitialized)
				return;

			// Column changes not caused by Enter are left alone, so mouse clicks can land on any
			// column.
			if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
				return;

			// MoveNextCell raises this event again, so Enter keeps stepping past the letter and
			// code columns until it reaches a product name column.
			if (!IsTabStopColumn(e.NewColumn.FieldName))
				dataview.MoveNextCell();
		}

		private bool IsTabStopColumn(string _fieldName)
		{
			if (_fieldName == "name_af" || _fieldName == "name_bf")
				return true;
			return false;
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			this.Cursor = Cursors.Wait;
			KeySave();
			this.Cursor = Cursors.Arrow;
		}

		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			// A null key means no data row is focused, because the handle is negative.
			string sRowKey = GetRowKey(dataGrid1.View.FocusedRowHandle);
			string sMsg = string.Empty;
			int iType = 0;

			sMsg = "삭제할 상품항목을 선택하여 주십시오\n(현재 커서가 위치한 곳의 단축키 삭제)";
			if (sRowKey == null)
			{
				MessageBox.Show(sMsg, Properties.Resources.Str01055);
				return;
			}

			if (dataGrid1.CurrentColumn.FieldName != "name_af" && dataGrid1.CurrentColumn.FieldName != "name_bf")
			{
				MessageBox.Show(sMsg, Properties.Resources.Str01055);
				return;
			}

			// Deletion targets the side under the cursor: name_af gives type 0 for the A–M letter
			// and name_bf gives type 1 for N–Z. A side with an empty code1 has nothing to delete.
			DataRow row = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
			if (dataGrid1.CurrentColumn.FieldName == "name_af")
			{
				iType = 0;
				if (row["code1_af"].ToString() == "")
				{
					sMsg = "상품이 지정된 단축키만 삭제가능합니다.\n(현재 커서가 위치한 곳의 단축키 삭제)";
					MessageBox.Show(sMsg, Properties.Resources.Str01055);
					return;
				}
			}
			else if (dataGrid1.CurrentColumn.FieldName == "name_bf")
			{
				iType = 1;
				if (row["code1_bf"].ToString() == "")
				{
					sMsg = "상품이 지정된 단축키만 삭제가능합니다.\n(현재 커서가 위치한 곳의 단축키 삭제)";
					MessageBox.Show(sMsg, Properties.Resources.Str01055);
					return;
				}
			}

			if (MsgBox.ShowYesNo("현재 커서위치의 단축키를 삭제할까요?", "단축키 삭제", false) == MessageBoxResult.No)
				return;

			// KeyDel only clears the row; the file keeps the binding until Save rewrites it.
			KeyDel(iType);
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing is allowed only with the print permission from the authority settings.
			if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068, "");
				return;
			}

			MjDataGridPrintContent content = new MjDataGridPrintContent();
			content.Header.Title = Title;
			content.Header.LeftText = GVar.LoginUser.OfficeName;
			content.IsLandscape = true;
			dataGrid1.PrintDialog(content, false, null, true);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			RefreshSheet();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void chkHKeyEnable_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("POS_단축키사용여부", chkHKeyEnable.IsChecked.ToString());
		}

		private void RefreshSheet()
		{
			string sql = GetSqlSelect();

			if (m_dtTable != null)
				m_dtTable.Dispose();

			// The query result supplies the column schema. row_key becomes the primary key, so
			// each of the 13 letter rows must have a distinct key.
			m_dtTable = GVar.Db.GetDataTable(sql, true, false);
			GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "row_key" });
			dataGrid1.ItemsSource = m_dtTable;

			// Rows are added before the file is read because GridLoad finds each binding's row by
			// these letters.
			AddEmptyRow_Base();
			LoadHotKey();

			if (m_dtTable.Rows.Count == 0)
				FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
			else
				dataGrid1.View.Focus();

			// Accepting here makes the loaded bindings the unmodified baseline, so Window_Closing
			// reports only later edits.
			m_dtTable.AcceptChanges();
		}

		// A~M / N~Z 단축키 행 생성
		private void AddEmptyRow_Base()
		{
			// Row i holds letter A+i on the left and N+i on the right; for example, i = 2 gives C
			// and O, so 13 rows cover all 26 letters.
			for (int i = 0; i < 13; i++)
			{
				DataRow row = m_dtTable.NewRow();
				row["row_key"] = i;
				row["key_name_af"] = ((char)('A' + i)).ToString();
				row["key_name_bf"] = ((char)('N' + i)).ToString();
				m_dtTable.Rows.Add(row);
			}
		}

		private void LoadHotKey()
		{
			if (!new FileInfo(m_sFilePath).Exists)
				return;

			string[] lines = File.ReadAllLines(m_sFilePath);
			for (int i = 0; i < lines.Length; i++)
			{
				// The first character is the key letter and the rest is the code1, so the line
				// C0042 gives key C and code1 0042.
				string sKeyName = lines[i].Substring(0, 1);
				string sPCode1 = lines[i].Substring(1, lines[i].Length - 1);
				GridLoad(sKeyName, sPCode1);
			}
		}

		private void GridLoad(string _sKey_Name, string _sPCode1)
		{
			// The search stops at the first row whose left or right letter matches; key text that
			// matches no row letter is ignored.
			for (int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				DataRow row = m_dtTable.Rows[i];
				if (row["key_name_af"].ToString() == _sKey_Name)
				{
					SetRowValue(row, _sPCode1, 0);
					return;
				}
				if (row["key_name_bf"].ToString() == _sKey_Name)
				{
					SetRowValue(row, _sPCode1, 1);
					return;
				}
			}
		}

		private void SetRowValue(DataRow _nRow, string _code, int _iType)
		{
			string sql = string.Empty;
			DataTable dt = null;

			// Single quotes in the code are doubled before it is placed in the SQL text.
			sql = "select code, code1, code2, name, norm from product_m where code1 = '" + (_code ?? "").Replace("'", "''") + "'";
			dt = GVar.Db.GetDataTable(sql, true, false);
			// A code1 with no product leaves that side empty, and if several products share it
			// only the first is used.
			if (dt.Rows.Count == 0)
				return;

			if (_iType == 0)
			{
				_nRow["code_af"] = dt.Rows[0]["code"];
				_nRow["code1_af"] = dt.Rows[0]["code1"];
				_nRow["code2_af"] = dt.Rows[0]["code2"];
				_nRow["name_af"] = dt.Rows[0]["name"];
				_nRow["norm_af"] = dt.Rows[0]["norm"];
			}
			else
			{
				_nRow["code_bf"] = dt.Rows[0]["code"];
				_nRow["code1_bf"] = dt.Rows[0]["code1"];
				_nRow["code2_bf"] = dt.Rows[0]["code2"];
				_nRow["name_bf"] = dt.Rows[0]["name"];
				_nRow["norm_bf"] = dt.Rows[0]["norm"];
			}
		}

		// 빈 구조만 가져오는 쿼리
		private string GetSqlSelect()
		{
			// The result is used for its columns: each product column appears twice, with _af and
			// _bf suffixes, so one row carries both sides of a letter pair.
			string sql = string.Empty;
			sql = " select";
			sql += " 1 as row_key, ";
			sql += " 'A' as key_name_af, code as code_af, code1 as code1_af, code2 as code2_af, name as name_af, norm as  norm_af, ";
			sql += " 'N' as key_name_bf, code as code_bf, code1 as code1_bf, code2 as code2_bf, name as name_bf, norm as  norm_bf ";
			sql += " from product_m where code = -1 ";
			return sql;
		}

		private void KeySave()
		{
			string sKey = string.Empty;

			if (m_dtTable == null)
				return;
			if (m_dtTable.Rows.Count == 0)
				return;

			// The file is deleted and then every binding is appended in row order, left side
			// before right, so the saved file matches the grid's current bindings.
			new FileInfo(m_sFilePath).Delete();

			for (int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				DataRow row = m_dtTable.Rows[i];
				// Sides with an empty code1 are left out, which is how deleted or unbound keys
				// drop out of the file.
				if (row["code1_af"].ToString() != "")
				{
					sKey = row["key_name_af"].ToString() + row["code1_af"].ToString();
					KeySaveFile(sKey);
				}
				if (row["code1_bf"].ToString() != "")
				{
					sKey = row["key_name_bf"].ToString() + row["code1_bf"].ToString();
					KeySaveFile(sKey);
				}
			}

			m_dtTable.AcceptChanges();
			FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
		}

		private void KeySaveFile(string sKey)
		{
			try
			{
				// Each call opens the file for appending in UTF-8, writes one line and closes it;
				// on failure it shows the message, and saving goes on with the next key.
				StreamWriter writer = new StreamWriter(m_sFilePath, true, Encoding.UTF8);
				writer.WriteLine(sKey);
				writer.Close();
			}
			catch (Exception ex)
			{
				MsgBox.ShowInformation(ex.Message, "");
			}
		}

		private void KeyDel(int _iType)
		{
			DataRow row = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
			if (_iType == 0)
			{
				// The code column gets DBNull while the text columns get empty strings; KeySave
				// and btnDel test code1 for empty text, so this marks the side as unbound.
				row["code_af"] = DBNull.Value;
				row["code1_af"] = "";
				row["code2_af"] = "";
				row["name_af"] = "";
				row["norm_af"] = "";
			}
			else
			{
				row["code_bf"] = DBNull.Value;
				row["code1_bf"] = "";
				row["code2_bf"] = "";
				row["name_bf"] = "";
				row["norm_bf"] = "";
			}
			FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner, false, 1000);
		}

		private string GetRowKey(int _rowHandle)
		{
			if (_rowHandle < 0)
				return null;
			// The focused row is read through its DataRowView to get row_key, the 0–12 index set
			// in AddEmptyRow_Base.
			return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row["row_key"].ToString();
		}
	}
}
