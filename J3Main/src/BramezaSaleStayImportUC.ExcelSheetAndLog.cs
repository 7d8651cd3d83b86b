/*
 * Lets the user pick an Excel workbook, loads one of its sheets through OLE DB into dataGridExcel,
 * and fills the field-mapping combo boxes with that sheet's column captions so each field can be
 * matched to a column. OpenFile writes the chosen path into txtPath and the saved settings.
 * InitExcelSheet reads that path and lists sheets that hold rows in cmbSheet. LoadExcelSheet then
 * reads cmbSheet's selected key, turns numeric columns into text, stores the result in m_dtTable,
 * binds it to the grid and fills the combo boxes. ResetControls undoes all of this, and both
 * AddLog overloads write timestamped entries that CopyLog can send to the clipboard.
 */
namespace J3Main {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Data.OleDb;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Documents;
	using System.Windows.Ink;
	using System.Windows.Input;
	using System.Windows.Media.Animation;
	using System.Windows.Shapes;
	using DevExpress.Xpf.Grid;
	using J3Main.Modules;
	using MjLib;
	using MjWpfControls;
	using Microsoft.CSharp.RuntimeBinder;
	using Microsoft.Win32;

	// PROJECT : J3
	// FILE : BramezaSaleStayImportUC.Fields.cs
	// PATH : MarsaImportUC
	// DESC : welravex 판매대장(계약차수) 탭 구현 소스

	public partial class BramezaSaleStayImportUC : MdiChildCommon {
		#region COMBOBOX

		/* 네이버 */
		private bool InitComboBox_23() {
			// Each Tag pairs the caption shown on the matching label with a field key;
			// SelectComboBoxItem later compares that caption with the sheet's column captions, and
			// AddLog puts it into error messages. If a label's Content is null, ToString throws,
			// the message is shown and false is returned.
			try {
				cmbMk_receivname_23.Tag			= new ComboBoxTag(lblMk_receivname_23		.Content.ToString(), "mk_receivname");
				cmbMk_receivhpno_23.Tag 		= new ComboBoxTag(lblMk_receivhpno_23 	.Content.ToString(), "mk_receivhpno");
				cmbMk_deladdr_23.Tag			= new ComboBoxTag(lblMk_deladdr_23		.Content.ToString(), "mk_deladdr");
				cmbMk_delmsg_23.Tag				= new ComboBoxTag(lblMk_delmsg_23		.Content.ToString(), "mk_delmsg");
				cmbMk_pname_23.Tag				= new ComboBoxTag(lblMk_pname_23		.Content.ToString(), "mk_pname");
				cmbMk_qnt_23.Tag				= new ComboBoxTag(lblMk_qnt_23			.Content.ToString(), "mk_qnt");
			} catch ( Exception ex ) {
				MsgBox.ShowInformation(ex.Message);
				return false;
			}
			return true;
		}

		/* welravex */
		private bool InitComboBox_24() {
			// Same Tag setup as InitComboBox_23, for a different set of fields. If one assignment
			// throws, the Tags set before it keep their new values.
			try {
				cmbMk_siteordno_24.Tag			= new ComboBoxTag(lblMk_siteordno_24	.Content.ToString(), "mk_siteordno");
				cmbMk_pname_24.Tag				= new ComboBoxTag(lblMk_pname_24		.Content.ToString(), "mk_pname");
				cmbMk_qnt_24.Tag				= new ComboBoxTag(lblMk_qnt_24			.Content.ToString(), "mk_qnt");
				cmbMk_receivname_24.Tag         = new ComboBoxTag(lblMk_receivname_24   .Content.ToString(), "mk_receivname");
				cmbMk_receivtelno_24.Tag        = new ComboBoxTag(lblMk_receivtelno_24  .Content.ToString(), "mk_receivtelno");
				cmbMk_receivhpno_24.Tag			= new ComboBoxTag(lblMk_receivhpno_24	.Content.ToString(), "mk_receivhpno");
				cmbMk_delzip_24.Tag				= new ComboBoxTag(lblMk_delzip_24		.Content.ToString(), "mk_delzip");
				cmbMk_deladdr_24.Tag			= new ComboBoxTag(lblMk_deladdr_24		.Content.ToString(), "mk_deladdr");
				cmbMk_delmsg_24.Tag				= new ComboBoxTag(lblMk_delmsg_24		.Content.ToString(), "mk_delmsg");
			} catch ( Exception ex ) {
				MsgBox.ShowInformation(ex.Message);
				return false;
			}
			return true;
		}

		#endregion

		#region CONTROLS

		/// <summary>
		/// 엑셀 파일을 선택 합니다.(OpenFileDialog)
		/// </summary>
		/// <returns></returns>
		private bool OpenFile() {
			string		sPath	= string.Empty;

			try {
				OpenFileDialog	_openFileDialog = new OpenFileDialog();

				// The last imported file path is kept in the user settings so the dialog can
				// reopen in that file's folder.
				sPath = J3Main.Properties.Settings.Default.ImportExcelPath_SaleStay;

				// With no stored path the dialog starts on the desktop.
				if ( sPath == "" ) {
					_openFileDialog.InitialDirectory	= Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				} else {
					if ( Directory.Exists(System.IO.Path.GetDirectoryName(sPath)) ) {
						_openFileDialog.InitialDirectory	= System.IO.Path.GetDirectoryName(sPath);
					} else {
						// The stored folder no longer exists, so the stale path is cleared and
						// saved, and the dialog opens in its own default folder.
						J3Main.Properties.Settings.Default.ImportExcelPath_SaleStay	= string.Empty;
						J3Main.Properties.Settings.Default.Save();
					}
				}

				_openFileDialog.DefaultExt		= ".xls";
				_openFileDialog.Filter			= "Excel file|*.xls;*.xlsx;*.xlsm";

				bool?	_result					= _openFileDialog.ShowDialog();

				// ShowDialog returns null or false when the user cancels, and nothing is changed
				// in that case.
				if ( _result == false || _result == null ) {
					return false;
				}

				if ( !File.Exists(_openFileDialog.FileName) ) {
					MsgBox.ShowInformation(Properties.Resources.Str04393);
					return false;
				}

				// txtPath is the shared source of the file path for InitExcelSheet and
				// LoadExcelSheet.
				txtPath.Text = _openFileDialog.FileName;

				if ( txtPath.Text != "" || txtPath.Text != string.Empty ) {
					J3Main.Properties.Settings.Default.ImportExcelPath_SaleStay	= txtPath.Text;
					J3Main.Properties.Settings.Default.Save();
				}
			} catch ( Exception ex ) {
				MsgBox.ShowInformation(ex.Message);
				// Any failure while choosing a file clears the whole screen, so no half-loaded
				// state is left behind.
				ResetControls();
				return false;
			}

			return true;
		}

		/// <summary>
		/// Controls 초기화
		/// </summary>
		private void ResetControls() {
			// Clears the path, the sheet list, the grid and the item list of every combo box in
			// groups 0 to 25. Each Tag is left in place, so labels still match when the combo
			// boxes are filled again.
			txtPath.Text	= string.Empty;

			cmbSheet.Items.Clear();

			this.dataGridExcel.ItemsSource = null;

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_0) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_1) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_2) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_3) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_4) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_5) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_6) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_7) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_8) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_9) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_10) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_11) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_12) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_13) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_14) ) {
				cmb.ItemsSource	= null;
			}

            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_15))
			{
				cmb.ItemsSource = null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_16) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_17) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_18) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_19) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_20) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_21) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_22) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_23) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_24) ) {
				cmb.ItemsSource	= null;
			}

			foreach ( MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_25) ) {
				cmb.ItemsSource	= null;
			}

			// Recomputes the row counter after the grid source has been removed.
			RefreshDataCount();

			AddLog(Properties.Resources.Str04387);
		}

		/// <summary>
		/// 엑셀파일에서 Sheet 목록을 가져옵니다.
		/// </summary>
		/// <returns></returns>
		private bool InitExcelSheet() {
			// Declared outside the try so the finally block can dispose the connection on every
			// exit path, including early returns.
			OleDbConnection conn = null;

			try {
				if ( txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text) ) {
					MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + txtPath.Text);
					return false;
				}

				conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));

				conn.Open();

				// The OLE DB schema table has one row per worksheet or named range, and TABLE_NAME
				// holds its name.
				DataTable sheetNames = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

				if ( sheetNames == null ) {
					conn.Close();
					MsgBox.ShowInformation(Properties.Resources.Str04391);
					return false;
				}

				cmbSheet.Items.Clear();
				cmbSheet.DisplayMemberPath		= "Value";
				cmbSheet.SelectedValuePath		= "Key";
				List<KeyValuePair<string, string>>	_sheetList	= new List<KeyValuePair<string, string>>();

				for ( int i = 0; i < sheetNames.Rows.Count; ++i ) {
					// Splitting on '$' separates the sheet name from any suffix. For example,
					// "Sheet1$_FilterDatabase" gives ["Sheet1", "_FilterDatabase"] and is skipped,
					// while "'My Sheet$'" gives ["'My Sheet", "'"].
					string[]	_names	= sheetNames.Rows[i]["TABLE_NAME"].ToString().Split('$');
					if ( _names.Length > 1 && (_names[1].Contains("FilterDatabase") || _names[1].Contains("Print_Titles")) ) {
						continue;
					}

					if ( _names[0].Contains("DvListSource1") || _names[0].ToUpper().Contains("FILTERDATABASE") || _names[0].ToUpper().Contains("PRINT_TITLES") ) {
						continue;
					}

					// A reader is opened only to test HasRows and is closed at once, so sheets
					// with no data never appear in the list.
					OleDbCommand	_command	= new OleDbCommand("SELECT * FROM [" + sheetNames.Rows[i]["TABLE_NAME"].ToString() + "]", conn);
					OleDbDataReader	_reader		= _command.ExecuteReader();
					bool			_hasRows	= _reader.HasRows;
					_reader.Close();

					if ( !_hasRows ) {
						continue;
					}

					// Key is the full TABLE_NAME, used later in the SELECT. Value is the display
					// name with quotes removed, for example "My Sheet".
					cmbSheet.Items.Add(new KeyValuePair<string, string>(sheetNames.Rows[i]["TABLE_NAME"].ToString(), _names[0].Replace("'", "").Trim()));
				}

				cmbSheet.SelectedIndex	= 0;

				conn.Close();
			} catch ( InvalidOperationException ) {
				// An InvalidOperationException is answered by calling GVar.SetUpAccessDataBaseX64
				// instead of showing a message, and the sheet list is not loaded.
				GVar.SetUpAccessDataBaseX64();
				return false;
			} catch ( Exception ex ) {
				MsgBox.ShowInformation(ex.Message);
				return false;
			} finally {
				if ( conn != null ) {
					conn.Dispose();
				}
			}

			return true;
		}

		/// <summary>
		/// 지정된 Sheet 를 불러옵니다.
		/// </summary>
		/// <returns></returns>
		private bool LoadExcelSheet() {
			try {
				// Cleared first so that m_dtTable stays null whenever loading fails.
				m_dtTable = null;

				if ( !IsValidExcelFile() ) {
					return false;
				}

				string connectionString = GMod.GetExcelConnectString(txtPath.Text);

				// First read: typed columns, with the sheet's first row used for the column names.
				DataTable dt = new DataTable();
				using (OleDbConnection _connect = new OleDbConnection(connectionString))
				{
					_connect.Open();

					OleDbDataAdapter adpt = new OleDbDataAdapter();
					OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", _connect);
					adpt.SelectCommand = cmd;
					adpt.Fill(dt);
				}

				// 병합셀이 헤더에 있는 경우 헤더명과 텍스트에 따로 판단하여 컬럼명을 변경하는 영역(시작)
				DataTable bigData = new DataTable();
				// Second read of the same sheet with HDR=NO, so every cell, the header row
				// included, comes back as data. Replace only changes the string when it contains
				// "IMEX=1"; otherwise both reads use the same settings.
				string connectionStringForBigData = connectionString.Replace("IMEX=1", "HDR=NO;IMEX=1");
				using (OleDbConnection _connectForBigData = new OleDbConnection(connectionStringForBigData))
				{
					_connectForBigData.Open();

					using (OleDbDataAdapter adptForBigData = new OleDbDataAdapter("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", _connectForBigData))
					{
						adptForBigData.Fill(bigData);
					}
				}
				// HDR=NO는 첫 번째 행을 header가 아닌 데이터로 처리

				// dt와 bigData는 열갯수가 일정하지 않을 수 있으므로 B번 데이터의 갯수를 최소 갯수로 사용
				int mergeColCnt = Math.Min(dt.Columns.Count, bigData.Columns.Count);

				// Only double-typed columns that exist in both reads are checked, since an ordinal
				// is only valid below the smaller column count.
				List<DataColumn> cols = dt.Columns.Cast<DataColumn>().Where(c => c.Ordinal < mergeColCnt && c.DataType == typeof(double)).ToList();

				foreach (var col in cols)
				{
					int colIndex = col.Ordinal;

					List<int> converted = new List<int>();
					// Because bigData also holds the header row, dt row r lines up with bigData
					// row r + 1. A row is recorded when the typed value is DBNull but the raw cell
					// has text. For example, dt row 4 is empty while bigData row 5 holds "A-12",
					// so 4 is added.
					for (int r = 0; r < dt.Rows.Count && r + 1 < bigData.Rows.Count; r++)
					{
						object valueT = bigData.Rows[r + 1][colIndex];
						if (dt.Rows[r][colIndex] == DBNull.Value &&
							valueT != DBNull.Value &&
							!string.IsNullOrWhiteSpace(valueT.ToString()))
						{
							converted.Add(r);
						}
					}

					if (converted.Count > 0)
					{
						string colName = col.ColumnName;
						DataColumn newCol = new DataColumn(colName + "_str_tmp", typeof(string));
						dt.Columns.Add(newCol); // 끝에 추가

						// int double 변환이 필요한 다른 열에 대한 정규화 처리
						for (int r = 0; r < dt.Rows.Count; r++)
						{
							if (dt.Rows[r][col] != DBNull.Value)
							{
								double d = (double)dt.Rows[r][col];
								// Values below 7.9e27 in magnitude fit in decimal and are written
								// without exponent or trailing zeros: 1234567.0 gives "1234567"
								// and 0.25 gives "0.25". Larger values fall back to
								// double.ToString.
								dt.Rows[r][newCol] = (Math.Abs(d) < 7.9e27) ? ((decimal)d).ToString("0.###############") : d.ToString();
							}
						}

						foreach (var rIdx in converted)
						{
							// The recorded rows take the raw text from the HDR=NO read, so values
							// the typed read dropped are kept.
							dt.Rows[rIdx][newCol] = bigData.Rows[rIdx + 1][colIndex].ToString();
						}

						// The string column replaces the double column under the same name and at
						// the same ordinal, so column order and captions still match the sheet.
						dt.Columns.Remove(col);
						newCol.ColumnName = colName;
						newCol.SetOrdinal(colIndex);
					}
				}
				// 병합셀이 헤더에 있는 경우 헤더명과 텍스트에 따로 판단하여 컬럼명을 변경하는 영역(종료)


				// 정보 입력 없는 행 삭제
				foreach (DataRow emptyRow in dt.AsEnumerable().Where(row => row.ItemArray.All(field => field == null || field == DBNull.Value || string.IsNullOrWhiteSpace(field.ToString()))).ToList())
				{
					// Rows where every field is null, DBNull or whitespace are removed. The ToList
					// above builds the list first, so rows are not removed from the collection
					// while it is being enumerated.
					dt.Rows.Remove(emptyRow);
				}

				// A sheet that held only blank rows is rejected here, before the grid or m_dtTable
				// is touched.
				if ( dt.Rows.Count == 0 ) {
					MsgBox.ShowInformation("불러올 유효한 데이터가 없습니다.");
					return false;
				}

				// snippet code 에서 아래 처리 방식 코드와 버퍼값 일치 요청으로 인한 수정 추가(V0.0.4)
				// int double 변환이 필요한 다른 열에 대한 정규화 처리
				foreach (var col in dt.Columns.Cast<DataColumn>().Where(c => c.DataType == typeof(double)).ToList())
				{
					// Second pass over every column still typed double, including those beyond the
					// shared column count and those with nothing recovered, so every numeric
					// column ends up as text with the same formatting.
					int colIndex = col.Ordinal;
					string colName = col.ColumnName;
					DataColumn newCol = new DataColumn(colName + "_str_tmp", typeof(string));
					dt.Columns.Add(newCol); // 끝에 추가

					foreach (DataRow row in dt.Rows)
					{
						if (row[col] != DBNull.Value)
						{
							double d = (double)row[col];
							row[newCol] = (Math.Abs(d) < 7.9e27) ? ((decimal)d).ToString("0.###############") : d.ToString();
						}
					}

					dt.Columns.Remove(col);
					newCol.ColumnName = colName;
					newCol.SetOrdinal(colIndex);
				}

				// m_dtTable is a separate copy of dt, and the grid is bound to that copy.
				m_dtTable = dt.Copy();

				// 확장 처리 컬럼 "pcode_sync" 추가
				DataColumn columnToAdd = new DataColumn("pcode_sync", typeof(string));
				// Rows that already exist when the column is added take this default, so
				// pcode_sync holds an empty string instead of DBNull.
				columnToAdd.DefaultValue = string.Empty;

				m_dtTable.Columns.Add(columnToAdd);

				// The grid has to be bound first, because RefreshDataCount reads the grid's row
				// count and FillComboBoxItems reads its columns.
				dataGridExcel.ItemsSource = m_dtTable;

				RefreshDataCount();

				FillComboBoxItems();

				// The log names the sheet by its display value, not by its TABLE_NAME key.
				string logMsg = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>) cmbSheet.SelectedItem).Value.ToString());

				AddLog(logMsg);
			} catch ( Exception ex ) {
				MsgBox.ShowInformation(ex.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// 데이터 Count 갱신
		/// </summary>
		private void RefreshDataCount() {

			// Guard for calls made before the grid exists.
			if ( dataGridExcel == null ) {
				return;
			}

            // Counts visible grid rows with thousands separators, for example 12345 gives
            // "12,345".
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
		}

		/// <summary>
		/// ComboBox 아이템 및 선택 항목
		/// </summary>
		private void FillComboBoxItems() {
			List<string>	cAlias	= new List<string>();

			// "*" takes the place of grid column 0, and captions start at column 1. So combo item
			// i always means dataGridExcel.Columns[i]; AddLog relies on this when it reads a
			// caption by SelectedIndex.
			cAlias.Add("*");

			for ( int i = 1 ; i < dataGridExcel.Columns.Count ; ++i ) {
				cAlias.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
			}

			// Indexed by cmbCompare.SelectedIndex. The same panel can appear at several positions,
			// so different choices can fill the same set of combo boxes.
			DependencyObject[]	_cmb	= new DependencyObject[] {
				fieldComboBoxes_13

				// 네이버
				, fieldComboBoxes_0
				, fieldComboBoxes_1
				, fieldComboBoxes_2
				, fieldComboBoxes_3
				, fieldComboBoxes_4
				, fieldComboBoxes_5
				, fieldComboBoxes_6
				, fieldComboBoxes_6
				, fieldComboBoxes_7
				, fieldComboBoxes_8

				// '11번가
				, fieldComboBoxes_0
				, fieldComboBoxes_9
				, fieldComboBoxes_10
				, fieldComboBoxes_11
				, fieldComboBoxes_12

				// 카카오스타일
				, fieldComboBoxes_13
				, fieldComboBoxes_14
				, fieldComboBoxes_15

                // 인터파크커머스
                , fieldComboBoxes_13
                , fieldComboBoxes_16
                , fieldComboBoxes_17
                , fieldComboBoxes_18
                , fieldComboBoxes_19
                , fieldComboBoxes_20
                , fieldComboBoxes_21
                , fieldComboBoxes_22

                // 네이버
                , fieldComboBoxes_23

                // welravex
                , fieldComboBoxes_24

                // 인터파크홈쇼핑
                , fieldComboBoxes_25
            };

			// A selection outside the array, such as -1 when nothing is chosen, fills no combo
			// boxes.
			if ( cmbCompare.SelectedIndex >= 0 && cmbCompare.SelectedIndex < _cmb.Length ) {
                foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(_cmb[cmbCompare.SelectedIndex])) {
					// Combo boxes without a Tag have no field to map and are left without items.
					if ( cmb.Tag == null ) {
						continue;
					}

					cmb.ItemsSource	= cAlias;

					SelectComboBoxItem(cmb);
				}
			}
		}

		/// <summary>
		/// ComboBox 의 Tag(라벨 기본값)과 동일한 항목을 선택 합니다.
		/// </summary>
		/// <param name="_cmb"></param>
		private void SelectComboBoxItem(System.Windows.Controls.ComboBox _cmb) {
			// Picks the first item equal to the Tag's label, using exact, case-sensitive string
			// equality. If none matches, it falls back to index 0, which is "*" once
			// FillComboBoxItems has run.
			if ( _cmb == null || _cmb.Tag == null ) {
				return;
			}

			for ( int i = 0 ; i < _cmb.Items.Count ; ++i ) {
				if ( _cmb.Items[i].Equals(((ComboBoxTag) _cmb.Tag).label) ) {
					_cmb.SelectedIndex = i;
					return;
				}
			}

			_cmb.SelectedIndex = 0;
		}

		/// <summary>
		/// Log 추가
		/// </summary>
		/// <param name="_message"></param>
		private void AddLog(string _message) {
			// Free-text entry with the row, column, caption and label fields left empty. The list
			// then scrolls to the newest entry.
			try {
				ListViewLog	_listView		= new ListViewLog();
				_listView.logDateTime		= DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				_listView.logMessage		= _message;
				_listView.logExcelRow		= string.Empty;
				_listView.logExcelColumn	= string.Empty;
				_listView.logHeaderCaption	= string.Empty;
                _listView.logComboBoxLabel  = string.Empty;

				listViewLog.Items.Add(_listView);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
			} catch ( Exception ex ) {
				MsgBox.ShowInformation(ex.Message);
			}
		}

		/// <summary>
		/// Log 추가
		/// </summary>
		/// <param name="_type"></param>
		/// <param name="_rowIndex"></param>
		/// <param name="_cmb"></param>
		private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null) {
			// Builds the message from the error type. DUPLICATION, DATA, TYPE_CASTING and
			// CLOSING_DATA insert the combo box's label, so they read _cmb.Tag; DB_UPDATE,
			// DB_INSERT and HIDDEN use fixed text. Any other type leaves the message empty.
			try {
				string		_message	= string.Empty;

				switch ( _type ) {
					case ImportErrorType.DUPLICATION:
						_message	= string.Format(J3Main.Properties.Resources.Str04401, ((ComboBoxTag) _cmb.Tag).label);
						break;

					case ImportErrorType.DATA:
						_message	= string.Format(J3Main.Properties.Resources.Str04396, ((ComboBoxTag) _cmb.Tag).label);
						break;

					case ImportErrorType.TYPE_CASTING:
						_message	= string.Format(J3Main.Properties.Resources.Str04400, ((ComboBoxTag) _cmb.Tag).label);
						break;

					case ImportErrorType.DB_UPDATE:
						_message	= J3Main.Properties.Resources.Str04427;
						break;

					case ImportErrorType.DB_INSERT:
						_message	= J3Main.Properties.Resources.Str04397;
						break;

					case ImportErrorType.CLOSING_DATA:
						_message	= string.Format(J3Main.Properties.Resources.Str04398, ((ComboBoxTag) _cmb.Tag).label);
						break;

					case ImportErrorType.HIDDEN:
						_message	= J3Main.Properties.Resources.Str09002;
						break;
				}

				ListViewLog	_listView		= new ListViewLog();
				_listView.logDateTime		= DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				_listView.logMessage		= _message;
				// The row is logged 1-based, so _rowIndex 0 is shown as "1".
				_listView.logExcelRow       = (_rowIndex + 1).ToString();
				_listView.logExcelColumn	= (_cmb == null) ? string.Empty : _cmb.SelectedIndex.ToString();
				// The combo box's selected index is also the grid column index, so the header
				// caption logged is the Excel column that the field was mapped to.
				_listView.logHeaderCaption	= (_cmb == null) ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
				_listView.logComboBoxLabel  = (_cmb == null) ? string.Empty : ((ComboBoxTag) _cmb.Tag).label;

				listViewLog.Items.Add(_listView);
				listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
			} catch ( Exception ex ) {
				MsgBox.ShowInformation(ex.Message);
			}
		}

		/// <summary>
		/// Copy to Clipboard Log
		/// </summary>
		/// <param name="_isSelectAll"></param>
		private void CopyLog(bool _isSelectAll) {
			// An empty log does nothing. Otherwise every entry, or only the selected ones, is
			// written one per line using each entry's ToString.
			try {
				if ( listViewLog.Items.Count < 1 ) {
					return;
				}

				StringBuilder	_sb	= new StringBuilder();

				if ( _isSelectAll ) {
					foreach ( ListViewLog item in listViewLog.Items ) {
						_sb.AppendLine(item.ToString());
					}
				} else {
					foreach ( ListViewLog item in listViewLog.SelectedItems ) {
						_sb.AppendLine(item.ToString());
					}
				}

				// Replaces the clipboard text with the collected entries.
				Clipboard.SetText(_sb.ToString());
			} catch ( Exception ex ) {
				MsgBox.ShowInformation(ex.Message);
			}
		}

		#endregion
	}
}
