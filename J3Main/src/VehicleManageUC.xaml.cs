/*
 * Builds and edits a vehicle driving log for one vehicle over a chosen date range, and exports it
 * to an Excel template. A query first reads sales-order deliveries for the vehicle. It summarises
 * each day's customers into bigo and inserts any missing driving_record rows. It then reloads the
 * grid from driving_record, so the grid always shows stored values. Edits to distance columns go
 * straight to the database. Each edit shifts the edited record, every later record's before_dist
 * and the vehicle's odometer by the same difference, then reloads. m_dtTable is the shared state:
 * the query replaces it, the grid binds to it and the Excel export reads it.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Excel = Microsoft.Office.Interop.Excel;

namespace J3Main
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class VehicleManageUC : MdiChildCommon
	{
		/// <summary>
		/// Stays -1 until ContentRendered loads the table's total row count. RefreshSheetRow adds
		/// one to it for each ADDNEW row.
		/// </summary>
		private int m_countAll = -1;
		/// <summary>
		/// The template workbook. LoadExcelSheet opens it and saves a timestamped copy into the
		/// same folder, so the template file itself is not overwritten.
		/// </summary>
		private string m_sTxtExcel = @"C:\천년경영3CS\ExpExcel\차량운행일지 양식.xlsx";
		/// <summary>
		/// Refresh1 fills this from offices.comp_sn for the login office, so it stays empty until
		/// the first query and is then written into the Excel header.
		/// </summary>
		private string m_sOfficeSn = string.Empty;

		private VehicleTable m_dbObject; //테이블 아베스, 인서트문, 디테일아이템들, 키설정
		private DataTable m_dtTable; //모든 정보
		private DataRow m_dtRow; //한 줄의 정보

		private MjLib.IConfigManager m_cfgForm;
		private MjLib.IConfigManager m_cfgGrid;
		private MjWpfForms.FindSetupWindow m_FindSetupWindow;

		/// <summary>
		/// When set, CellValueChanged processes an edit even though the value did not change. It is
		/// cleared as soon as an edit gets past that check.
		/// </summary>
		private bool m_bForceCellValueChanged;
		private bool m_isNewMaster;

		/// <summary>
		/// Taken from m_dtRow's midx in InsertMaster and copied into the first row of m_dtTable.
		/// </summary>
		public int MasterIndex { get; private set; }

		/// <summary>
		/// m_cfgForm must be created first, because the grid config and the find-setup config are
		/// both keyed from its ID.
		/// </summary>
		public VehicleManageUC()
		{
			InitializeComponent();

			m_dbObject = new VehicleTable(GVar.Db);
			m_cfgForm = GMod.GetUserConfig(GetType().Name);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the common load step fails, the control closes before any grid or search setup
			// runs.
			if (LoadedCommon(m_cfgForm) == false) { Close(); return; }

			InitSpread();

			// Registers the searchable columns: code is matched with EQUAL and the text columns
			// with LIKE. LoadRecentSetting is called only after all columns are registered.
			m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00078, FindSetupWindow.OperatorType.LIKE, true);
			m_FindSetupWindow.AddA("a.telno", "Tel", FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow.AddA("a.hpno", "HP", FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow.AddA("a.addr_m", Properties.Resources.Str05083, FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow.AddA("a.addr_d", Properties.Resources.Str00296, FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow.LoadRecentSetting();
			m_FindSetupWindow.Owner = this.Owner;

		}

		void InitSpread()
		{
			dataGrid1.SetMjStyle(
				m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL
				, MjDataGrid.CustomSummaryType.None);
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Permission is checked once the content has rendered, and the control closes without
			// VIEW_OR_USE. Only then is the total row count read for the counter.
			if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false) { this.Close(); return; }

			m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);
		}

		private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			// Closes the separate find-setup window, then persists the form config and the grid
			// layout.
			m_FindSetupWindow.Close();
			ClosingCommon(m_cfgForm);
			dataGrid1.MjSaveLayout();
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Shortcuts act only with no modifier keys: Esc closes, F2 opens the vehicle finder,
			// F5 queries and F8 exports. PerformClick routes each through the button's own
			// handler, so the effect matches a click.
			switch (e.Key)
			{
				case Key.Escape:
					{
						if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
						{
							ControlsUtil.PerformClick(btnClose);
							e.Handled = true;
						}
						break;
					}
				case Key.F2:
					{
						if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
						{
							ControlsUtil.PerformClick(btnVehicle);
							e.Handled = true;
						}
						break;
					}
				case Key.F5:
					{
						if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
						{
							ControlsUtil.PerformClick(btnQuery);
							e.Handled = true;
						}
						break;
					}
				case Key.F8:
					{
						if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
						{
							ControlsUtil.PerformClick(btnExcel);
							e.Handled = true;
						}
						break;
					}
			}
		}

		/// <summary>
		/// Adds nine display columns to the given table and returns the same instance.
		/// </summary>
		private DataTable InitDataTable(DataTable dt)
		{
			dt.Columns.Add("useday", typeof(string));
			dt.Columns.Add("dept", typeof(string));
			dt.Columns.Add("name", typeof(string));
			dt.Columns.Add("before_dist", typeof(double));
			dt.Columns.Add("after_dist", typeof(double));
			dt.Columns.Add("distance", typeof(double));
			dt.Columns.Add("commute_dist", typeof(double));
			dt.Columns.Add("business_dist", typeof(double));
			dt.Columns.Add("bigo", typeof(string));
			return dt;
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			LoadExcelSheet();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			// Checks the vehicle first, then both ends of the date range. If either is missing, a
			// message is shown and nothing is queried.
			if (string.IsNullOrEmpty(fbVehicle.Code))
			{
				MessageBox.Show("차량 등록번호를 입력해주십시오.");
				return;
			}
			else if (string.IsNullOrEmpty(dtpDate.Text1) || string.IsNullOrEmpty(dtpDate.Text2))
			{
				MessageBox.Show("검색일자를 입력해주십시오.");
				return;
			}

			// RefreshSheet replaces m_dtTable, so the counters and the zero-row notice below both
			// reflect the table that Refresh1 loaded.
			RefreshSheet();
			RefreshDataCount();

			if (m_dtTable.Rows.Count == 0)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
			}
		}
		/// <summary>
		/// Adds one driving_record row per sales order, unless a row with the same ordcode already
		/// exists, so re-running a query over the same range does not duplicate records. Values
		/// come from a GetSqlSelect row: the vehicle's current distance becomes before_dist, and
		/// charge_code goes into charge_code_delivery.
		/// </summary>
		private void InsertData(DataRow dtRow)
		{
			if (GVar.Db.GetRowCount("driving_record", "ordcode = " + dtRow["ordcode"].ToString()) > 0) { return; }

			string sql = string.Empty;
			sql = "INSERT INTO driving_record (ordcode, datetime, vehicle_code, charge_code_delivery, before_dist, bigo, bigo_detail)";
			sql += " VALUES (";
			sql += dtRow["ordcode"].ToString() + ", ";
			// The datetime value is already yyyy-MM-dd from GetSqlSelect. DATE_FORMAT keeps it as
			// a plain date.
			sql += "DATE_FORMAT('" + dtRow["datetime"].ToString() + "', '%Y-%m-%d'), ";
			sql += dtRow["vehicle_code"].ToString() + ", ";
			sql += dtRow["charge_code"].ToString() + ", ";
			sql += dtRow["before_dist"].ToString() + ", '";
			// Single quotes in the text fields are doubled so the string literals stay closed.
			sql += dtRow["bigo"].ToString().Replace("'", "''") + "', '";
			sql += dtRow["bigo_detail"].ToString().Replace("'", "''") + "'";
			sql += ")";

			GVar.Db.ExecuteNonQuerySilent(sql);
		}
		private bool UpdateData(DataRow _dtRow, string _fieldname, int _index)
		{
			string sql = string.Empty;
			sql = "UPDATE driving_record";
			sql += " SET " + _fieldname + " = " + _dtRow[_fieldname].ToString();

			return true;
		}

		/// <summary>
		/// Reads orders for the vehicle and date range, one row per order date, delivery employee
		/// and vehicle. checkCustomers must run before the insert loop so new records store the
		/// customer summary in bigo. Refresh1 then reloads from driving_record, discarding this
		/// intermediate table.
		/// </summary>
		private void RefreshSheet()
		{
			string sql = GetSqlSelect();
			sql += " WHERE om.vehicle_code = " + fbVehicle.GetCodeToInt(0);
			sql += " AND om.orddate BETWEEN '" + ToSqlDate(dtpDate.Text1) + "' AND '" + ToSqlDate(dtpDate.Text2) + "'";
			sql += GetSqlGroup();
			sql += " ORDER BY om.orddate, om.charge_code_delivery";

			// The previous table is disposed before being replaced. Refresh1 does the same with
			// this one.
			if (m_dtTable != null) { m_dtTable.Dispose(); }
			m_dtTable = GVar.Db.GetDataTable(sql);
			checkCustomers();

			foreach (DataRow dtRow in m_dtTable.Rows)
			{
				InsertData(dtRow);
			}

			Refresh1();
		}
		/// <summary>
		/// Collects customer names per order date, with rows sorted by date and then customer code.
		/// When the date changes, it writes a summary for the finished date into the first
		/// m_dtTable row that has that date. For example, customers A, B, B on one date give
		/// distinct [A, B], so bigo becomes "A 외 1곳" and bigo_detail becomes "A, B". A single
		/// customer is written as-is. Only the first row of each date receives the text.
		/// </summary>
		private void checkCustomers()
		{
			#region 거래처정리
			string _sql = string.Empty;
			DataTable _dt = new DataTable();
			System.Collections.Generic.List<string> _list = new System.Collections.Generic.List<string>();
			string _compareDate = string.Empty;

			_sql = "SELECT om.orddate, c.comp_name";
			_sql += " FROM sale_ord_m AS om";
			_sql += " INNER JOIN customers AS c ON om.ccode = c.code";
			_sql += " WHERE om.vehicle_code = " + fbVehicle.GetCodeToInt(0);
			_sql += " AND om.orddate BETWEEN '" + ToSqlDate(dtpDate.Text1) + "' AND '" + ToSqlDate(dtpDate.Text2) + "'";
			_sql += " GROUP BY c.code, om.orddate, om.charge_code_delivery";
			_sql += " ORDER BY om.orddate, c.code";
			_dt = GVar.Db.GetDataTable(_sql);

			// Seeding with the first row's date makes the first iteration append instead of
			// flushing an empty list.
			if (_dt.Rows.Count > 0) { _compareDate = _dt.Rows[0]["orddate"].ToString(); }

			foreach (DataRow _dr in _dt.Rows)
			{
				if (_compareDate == _dr["orddate"].ToString())
				{
					_list.Add(_dr["comp_name"].ToString());
				}
				else
				{
					_list = _list.Distinct().ToList();
					string _joinString = string.Join(", ", _list.ToArray());
					// Substring(0, 10) matches against m_dtTable's datetime column, which holds
					// the 10-character yyyy-MM-dd form.
					var rows = m_dtTable.Select("datetime = '" + _compareDate.Substring(0, 10) + "'");
					// A list with no names leaves the matching row's bigo untouched.
					if (_list.Count == 1)
					{
						rows[0]["bigo"] = _list[0];
						rows[0]["bigo_detail"] = _joinString;
					}
					else if (_list.Count > 1)
					{
						rows[0]["bigo"] = _list[0] + " 외 " + (_list.Count - 1) + "곳";
						rows[0]["bigo_detail"] = _joinString;
					}
					// The current row already belongs to the new date, so the list restarts with
					// its name rather than empty.
					_list.Clear();
					_list.Add(_dr["comp_name"].ToString());
				}

				_compareDate = _dr["orddate"].ToString();

				// On the last row no later date change will trigger a flush, so the final date's
				// names are written here.
				if (_dt.Rows.Count - 1 == _dt.Rows.IndexOf(_dr))
				{
					_list = _list.Distinct().ToList();
					string _joinString = string.Join(", ", _list.ToArray());
					var rows = m_dtTable.Select("datetime = '" + _dr["orddate"].ToString().Substring(0, 10) + "'");
					if (_list.Count == 1)
					{
						rows[0]["bigo"] = _list[0];
						rows[0]["bigo_detail"] = _joinString;
					}
					else if (_list.Count > 1)
					{
						rows[0]["bigo"] = _list[0] + " 외 " + (_list.Count - 1) + "곳";
						rows[0]["bigo_detail"] = _joinString;
					}
					_list.Clear();
				}
			}
			#endregion
		}
		/// <summary>
		/// Reloads the grid from driving_record for the vehicle and range. after_dist is computed
		/// as before_dist + distance. datetime is reduced to MM-dd for display, while distdate
		/// keeps the full date that the distance validators use to find later records. The office
		/// comp_sn for the Excel header is also refreshed here.
		/// </summary>
		private void Refresh1()
		{
			string sql = string.Empty;

			sql = "SELECT dr.code AS code, dr.ordcode, dr.datetime AS distdate, DATE_FORMAT(dr.datetime, '%m-%d') AS datetime, d.name AS depart, e.code AS charge_code, e.name As charge_name, dr.before_dist, (dr.before_dist + dr.distance) AS after_dist, dr.distance, dr.commute_dist, dr.business_dist, dr.bigo, dr.bigo_detail";
			sql += ", om.vehicle_code, dt.code AS dist_code, dt.name AS dist_name";
			sql += " FROM driving_record AS dr";
			sql += " INNER JOIN vehicle AS v ON dr.vehicle_code = v.code";
			sql += " INNER JOIN sale_ord_m AS om ON om.midx = dr.ordcode";
			sql += " INNER JOIN sale_ord_d AS od ON om.midx = od.midx";
			sql += " INNER JOIN customers AS c ON om.ccode = c.code";
			sql += " INNER JOIN employees AS e ON e.code = om.charge_code_delivery";
			sql += " INNER JOIN depart AS d ON d.code = e.deptcode";
			sql += " LEFT JOIN distance_type AS dt ON dr.business_code = dt.code";
			sql += " WHERE dr.datetime BETWEEN '" + ToSqlDate(dtpDate.Text1) + "' AND '" + ToSqlDate(dtpDate.Text2) + "'";
			sql += " AND om.vehicle_code = " + fbVehicle.GetCodeToInt(0);
			sql += " GROUP BY om.orddate, om.charge_code_delivery, v.code";
			sql += " ORDER BY dr.datetime, dr.charge_code_delivery";

			if (m_dtTable != null) { m_dtTable.Dispose(); }

			m_dtTable = GVar.Db.GetDataTable(sql);
			// Binding the grid to m_dtTable means grid edits change these DataRows directly.
			dataGrid1.ItemsSource = m_dtTable;

			m_sOfficeSn = GVar.Db.ExecuteScalar("SELECT comp_sn FROM offices WHERE code = " + GVar.LoginUser.OfficeCode);
		}
		/// <summary>
		/// The shared SELECT used by RefreshSheet and RefreshSheetRow; each caller appends its own
		/// WHERE and then GetSqlGroup. before_dist is taken from vehicle.distance, the current
		/// odometer. bigo and bigo_detail are empty placeholders that checkCustomers fills in.
		/// </summary>
		private string GetSqlSelect()
		{
			string sql = string.Empty;
			sql = @" SELECT dr.code AS code, om.midx AS ordcode, DATE_FORMAT(om.orddate, '%Y-%m-%d') AS datetime, d.name AS depart, e.code AS charge_code, e.name As charge_name, v.distance AS before_dist, (v.distance + dr.distance) AS after_dist, dr.distance, dr.commute_dist, dr.business_dist, '' AS bigo, '' AS bigo_detail";
			sql += ", om.vehicle_code, dt.code AS dist_code, dt.name as dist_name";
			sql += " FROM sale_ord_m AS om";
			sql += " INNER JOIN sale_ord_d AS od ON om.midx = od.midx";
			sql += " INNER JOIN customers AS c ON om.ccode = c.code";
			sql += " INNER JOIN employees AS e ON e.code = om.charge_code_delivery";
			sql += " INNER JOIN depart AS d ON d.code = e.deptcode";
			sql += " LEFT JOIN vehicle AS v ON v.code = om.vehicle_code";
			sql += " LEFT JOIN driving_record AS dr ON dr.vehicle_code = v.code";
			sql += " LEFT JOIN distance_type AS dt ON dr.business_code = dt.code";

			return sql;
		}

		/// <summary>
		/// Kept in one place so both callers of GetSqlSelect collapse rows the same way.
		/// </summary>
		private string GetSqlGroup()
		{
			string sql = string.Empty;
			sql = " GROUP BY om.orddate, om.charge_code_delivery, v.code";

			return sql;
		}

		/// <summary>
		/// Parses with the invariant culture and returns yyyy-MM-dd. Text that cannot be parsed
		/// returns an empty string instead of throwing.
		/// </summary>
		private static string ToSqlDate(string _text)
		{
			DateTime _date;
			if (!DateTime.TryParse(_text, CultureInfo.InvariantCulture, DateTimeStyles.None, out _date)) { return string.Empty; }
			return _date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reloads one row by vehicle code. ADDNEW appends it, selects the last grid row and
		/// increments the total count. EDIT overwrites the matching row through DataRowOverwrite.
		/// If the query finds nothing, the table is left unchanged.
		/// </summary>
		private void RefreshSheetRow(string _code, SaveMode _savemode)
		{
			string sql = string.Format("{0} WHERE v.code = {1}" + GetSqlGroup(), GetSqlSelect(), _code);

			DataRow dtRow = GVar.Db.GetDataRow(sql);
			if (dtRow == null) { return; }
			switch (_savemode)
			{
				case SaveMode.ADDNEW:
					m_dtTable.ImportRow(dtRow);
					dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
					m_countAll++;
					RefreshDataCount();
					break;
				case SaveMode.EDIT:
					GVar.Db.DataRowOverwrite(dtRow, m_dtTable);
					break;
			}
		}
		/// <summary>
		/// Callback shape for a save window; it simply forwards to RefreshSheetRow.
		/// </summary>
		void SaveWindowHandler(string _code, SaveMode _saveMode)
		{
			RefreshSheetRow(_code, _saveMode);
		}

		/// <summary>
		/// Negative row handles return null. Otherwise the key field's value is read from the row's
		/// DataRowView.
		/// </summary>
		string GetRowKey(int _rowHandle)
		{
			if (_rowHandle < 0) { return null; }
			var rowView = dataGrid1.GetRow(_rowHandle) as DataRowView;
			return rowView.Row[m_dbObject.KeyField].ToString();
		}

		/// <summary>
		/// Both counts use thousands separators. The total shows -1 if ContentRendered has not yet
		/// run.
		/// </summary>
		void RefreshDataCount()
		{
			txtDataCntAll.Text = m_countAll.ToString("#,##0");
			txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
		}

		private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
		{
			e.ChangedButton.ToString();
		}

		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// Enter in the search box runs the same query as F5.
		/// </summary>
		private void txtFind_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}

		private void fbVehicle_AfterFind(object sender, bool succ)
		{
		}

		private void fbVehicle_GotFocus(object sender, RoutedEventArgs e)
		{
		}

		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			dataGrid1.RowChangedSelection(e);
			if (e.NewItem != null)
				e.OldItem?.ToString();
		}

		private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
		{
		}

		/// <summary>
		/// The current vehicle selection is cleared before the modal finder opens.
		/// </summary>
		private void btnVehicle_Click(object sender, RoutedEventArgs e)
		{
			object _owner = new object();

			fbVehicle.ClearTextAndCode();

			VehicleFindWindow _w = new VehicleFindWindow(_owner);
			_w.ShowDialog();
		}

		private void btnBusinessDist_Click(object sender, RoutedEventArgs e)
		{
			DistanceTypeWindow _w = new DistanceTypeWindow(new object());
			_w.ShowDialog();
		}

		/// <summary>
		/// A DBNull entry is replaced by the column type's non-null default and written back to the
		/// row. Unchanged values are ignored unless m_bForceCellValueChanged is set. For an Added
		/// row, only an edit to pname triggers the insert path; if InsertMaster fails, the new row
		/// is deleted. For an existing row, UpdateData's result decides whether the row's changes
		/// are rejected.
		/// </summary>
		private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			object value = e.Value;
			DataRow dtRow = ((DataRowView)e.Row).Row;

			if (value == System.DBNull.Value) { value = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType); dtRow[e.Column.FieldName] = value; }
			// Boxed values are rarely the same reference, so Equals makes the real value
			// comparison.
			if (e.OldValue == value || e.OldValue.Equals(value))
			{
				if (!m_bForceCellValueChanged) { return; }
			}

			m_bForceCellValueChanged = false;

			int listIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
			DataRow dr;
			if (dtRow.RowState == DataRowState.Added)
			{
				if (e.Column.FieldName != "pname")
				{
					return;
				}
				if (InsertMaster() == false)
				{
					dtRow.Delete();
					return;
				}

				dr = dtRow;
				if (m_dbObject.IsValidInput(SaveMode.ADDNEW, dr) == false)
				{
					if (m_dbObject.LastInvalidErrMessage != string.Empty) { MessageBox.Show(m_dbObject.LastInvalidErrMessage); }
					else { MessageBox.Show(Properties.Resources.Str03985); }
					// Invalid input puts the old value back into the edited cell.
					dr[e.Column.FieldName] = e.OldValue;
				}

				m_dbObject.InsertRow(dr, m_dtRow);

				listIndex++;
				dr = m_dtTable.Rows[listIndex];
				int _rowHandle = dataGrid1.GetRowHandleByListIndex(listIndex);
				return;
			}
			else
			{
				dr = dtRow;
				// An Unchanged row that still has a Proposed version is mid-edit. EndEdit commits
				// it so the new value is current before the update.
				if (dr.RowState == DataRowState.Unchanged)
				{
					if (dr.HasVersion(DataRowVersion.Proposed))
					{
						dr.EndEdit();
					}
				}

				var pcode = (int)dr["pcode"];
				var orddate = (DateTime)m_dtRow["orddate"];

				if (UpdateData(dr, e.Column.FieldName, listIndex) == false)
				{
					dr.RejectChanges();
				}
			}
			dataGrid1.RefreshData();
		}

		/// <summary>
		/// AssignMasterData runs first, then m_dtRow is validated. Only on success is its midx
		/// stored in MasterIndex and in the first table row. Any failure shows a message and
		/// returns false.
		/// </summary>
		private bool InsertMaster()
		{
			if (AssignMasterData() == false)
			{
				return false;
			}

			if (m_dbObject.IsValidInput(SaveMode.ADDNEW, m_dtRow) == false)
			{
				if (m_dbObject.LastInvalidErrMessage != string.Empty) { MessageBox.Show(m_dbObject.LastInvalidErrMessage); }
				else { MessageBox.Show(Properties.Resources.Str03985); }
				return false;
			}
			MasterIndex = (int)m_dtRow["midx"];
			m_dtTable.Rows[0]["midx"] = MasterIndex;

			return true;
		}

		/// <summary>
		/// Always succeeds, so InsertMaster's result rests on the validation step alone.
		/// </summary>
		private bool AssignMasterData()
		{
			return true;
		}

		#region 에그리드 메서드
		private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
		}
		#endregion

		/// <summary>
		/// Acts only when the edit is confirmed with Enter. The typed text seeds a search in the
		/// distance-type picker. On accept, the row gets the picked code, name and distance, and
		/// four updates apply the same difference in order. For example, old 10 and new 25 adds 15
		/// to the record's distance, to before_dist of this vehicle's later-dated records, and to
		/// the vehicle's distance. Cancelling hides the editor and keeps the current cell.
		/// </summary>
		private void GridColumn_Business_dist_Validate(object sender, GridCellValidationEventArgs e)
		{
			if (dataGrid1.IsEnterKeyPressed == false) { return; }
			string _str = e.Value == null ? string.Empty : e.Value.ToString();
			DataRow _dr = ((DataRowView)e.Row).Row;
			DistanceTypeWindow _w = new DistanceTypeWindow(new DistanceTypeWindow.Params("") { FindText = _str });
			_w.Owner = this.Owner;
			if (_w.ShowDialog() == true)
			{
				// The old value is captured before the row is overwritten, because each update is
				// written as "- old + new".
				var _beforeDistance = _dr["business_dist"].ToString();
				string _sql;
				_dr["dist_code"] = _w.dist_code;
				_dr["dist_name"] = _w.dist_name;
				_dr["business_dist"] = _w.dist;

				//업무거리에서 변경
				_sql = "UPDATE driving_record SET business_dist = " + _dr["business_dist"] + ", business_code = " + _dr["dist_code"] + " WHERE code = " + _dr["code"] + "";
				GVar.Db.ExecuteNonQuery(_sql);

				//주행거리 계산
				_sql = "UPDATE driving_record SET distance = distance - " + _beforeDistance + " + " + _dr["business_dist"] + "";
				_sql += " WHERE code = " + _dr["code"] + "";
				GVar.Db.ExecuteNonQuery(_sql);

				//주행소계 날짜기준 계산
				_sql = "UPDATE driving_record SET before_dist = before_dist - " + _beforeDistance + " + " + _dr["business_dist"] + " WHERE datetime > DATE_FORMAT('" + _dr["distdate"] + "', '%Y-%m-%d')";
				_sql += " AND vehicle_code = " + fbVehicle.GetCodeToInt(0);
				GVar.Db.ExecuteNonQuery(_sql);

				//차량거리에 적용시키기
				_sql = "UPDATE vehicle SET distance = distance - " + _beforeDistance + " + " + _dr["business_dist"] + " WHERE code = " + fbVehicle.GetCodeToInt(0) + "";
				GVar.Db.ExecuteNonQuery(_sql);

				// Reload so after_dist and the shifted before_dist values show what is now stored.
				Refresh1();
			}
			else
			{
				dataGrid1.View.HideEditor();
				if (dataGrid1.IsEnterKeyPressed)
				{
					dataGrid1.StayCurrentCell(e);
				}
			}
		}

		/// <summary>
		/// Same four-step cascade as business_dist, but the new value is the typed text itself.
		/// Empty text changes nothing in the database; it just hides the editor and keeps the cell.
		/// </summary>
		private void GridColumn_Commute_dist_Validate(object sender, GridCellValidationEventArgs e)
		{
			if (dataGrid1.IsEnterKeyPressed == false) { return; }
			string _str = e.Value == null ? string.Empty : e.Value.ToString();
			if (_str != string.Empty)
			{
				DataRow _dr = ((DataRowView)e.Row).Row;
				var _beforeDistance = _dr["commute_dist"].ToString();
				string _sql;

				_dr["commute_dist"] = _str;

				//출퇴근거리에서 변경
				_sql = "UPDATE driving_record SET commute_dist = " + _dr["commute_dist"] + " WHERE code = " + _dr["code"] + "";
				GVar.Db.ExecuteNonQuery(_sql);

				//주행거리 계산
				_sql = "UPDATE driving_record SET distance = distance - " + _beforeDistance + " + " + _dr["commute_dist"] + "";
				_sql += " WHERE code = " + _dr["code"] + "";
				GVar.Db.ExecuteNonQuery(_sql);

				//주행소계 날짜기준 계산
				_sql = "UPDATE driving_record SET before_dist = before_dist - " + _beforeDistance + " + " + _dr["commute_dist"] + " WHERE datetime > DATE_FORMAT('" + _dr["distdate"] + "', '%Y-%m-%d')";
				_sql += " AND vehicle_code = " + fbVehicle.GetCodeToInt(0);
				GVar.Db.ExecuteNonQuery(_sql);

				//차량거리에 적용시키기
				_sql = "UPDATE vehicle SET distance = distance - " + _beforeDistance + " + " + _dr["commute_dist"] + " WHERE code = " + fbVehicle.GetCodeToInt(0) + "";
				GVar.Db.ExecuteNonQuery(_sql);

				Refresh1();
			}
			else
			{
				dataGrid1.View.HideEditor();
				if (dataGrid1.IsEnterKeyPressed)
				{
					dataGrid1.StayCurrentCell(e);
				}
			}
		}

		/// <summary>
		/// 첨부파일로 지정된 엑셀 파일이 있는지 체크
		/// </summary>
		/// <returns></returns>
		private bool IsValidExcelFile()
		{
			// A null, empty or missing template path shows an information message and returns
			// false.
			if (m_sTxtExcel == null || m_sTxtExcel == string.Empty || !System.IO.File.Exists(m_sTxtExcel))
			{
				MsgBox.ShowInformation(Properties.Resources.Str04392, "");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 엑셀 처리
		/// </summary>
		private void LoadExcelSheet()
		{
			// Opens the template in a visible Excel instance and fills the header: both range
			// dates with dashes changed to dots, the office name, and the comp_sn read by the last
			// Refresh1. The vehicle details, log lines and totals are written and the copy is
			// saved only when a vehicle is selected. Any exception is shown in a message box.
			Excel.Workbook wb = null;
			Excel.Worksheet sheet = null;
			string sqlstring = string.Empty;
			DataTable dr = new DataTable();

			try
			{
				Excel.Application excelapp = new Excel.Application();
				excelapp.Visible = true;
				wb = excelapp.Workbooks.Open(m_sTxtExcel, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

				// Excel collections are 1-based, so this is the first worksheet.
				sheet = wb.Worksheets[1];

				sheet.Cells[2, 4].Value = dtpDate.Text1.Replace("-", ".");
				sheet.Cells[5, 4].Value = dtpDate.Text2.Replace("-", ".");
				sheet.Cells[2, 16].Value = GVar.LoginUser.OfficeName;
				sheet.Cells[4, 16].Value = m_sOfficeSn;

				if (fbVehicle.GetCodeToInt(0) != 0)
				{
					sqlstring = "SELECT";
					sqlstring += " a.vehicle_type, a.number";
					sqlstring += " FROM vehicle AS a";
					sqlstring += " WHERE";
					sqlstring += " a.code = " + fbVehicle.GetCodeToInt(0);

					dr = GVar.Db.GetDataTable(sqlstring);
					if (dr != null && dr.Rows.Count > 0)
					{
						sheet.Cells[9, 2].Value = dr.Rows[0]["vehicle_type"].ToString();
						sheet.Cells[9, 5].Value = dr.Rows[0]["number"].ToString();
					}

					// Log lines start at sheet row 15, one per m_dtTable row, in the table's
					// order.
					int listCountIndex = 15;
					double usedDistance = 0d;
					double businessDistance = 0d;

					foreach (DataRow _dr in m_dtTable.Rows)
					{
						sheet.Cells[listCountIndex, 2].Value = _dr["datetime"].ToString();
						sheet.Cells[listCountIndex, 3].Value = _dr["depart"].ToString();
						sheet.Cells[listCountIndex, 5].Value = _dr["charge_name"].ToString();

						sheet.Cells[listCountIndex, 7].Value = _dr["before_dist"].ToString();
						sheet.Cells[listCountIndex, 9].Value = _dr["after_dist"].ToString();
						sheet.Cells[listCountIndex, 11].Value = _dr["distance"].ToString();
						sheet.Cells[listCountIndex, 12].Value = _dr["commute_dist"].ToString();
						// The business column is distance minus commute_dist. For example, 60 and
						// 20 give 40.
						sheet.Cells[listCountIndex, 15].Value = (Convert.ToDouble(_dr["distance"]) - Convert.ToDouble(_dr["commute_dist"])).ToString();

						sheet.Cells[listCountIndex, 17].Value = _dr["bigo"].ToString();
						listCountIndex++;

						usedDistance += Convert.ToDouble(_dr["distance"]);
						businessDistance += Convert.ToDouble(_dr["distance"]) - Convert.ToDouble(_dr["commute_dist"]);
					}

					// Deletes the row right after the last written line, 77 − listCountIndex
					// times; each delete shifts the rows below it up.
					for (int i = listCountIndex; i < 77; i++)
					{
						sheet.Cells[listCountIndex, 1].EntireRow.Delete(null);
					}

					// Totals go two rows past the first unwritten row. For example, distances 40
					// and 60 with commute 10 and 20 give used 100, business 70 and "70%".
					sheet.Cells[listCountIndex + 2, 7].Value = usedDistance;
					sheet.Cells[listCountIndex + 2, 12].Value = businessDistance;
					// A zero used distance writes "0%" so no division by zero takes place.
					if (usedDistance == 0)
					{
						sheet.Cells[listCountIndex + 2, 17].Value = "0%";
					}
					else
					{
						sheet.Cells[listCountIndex + 2, 17].Value = (businessDistance / usedDistance * 100).ToString() + "%";
					}

					// The copy is named with a yyMMdd_HHmmss stamp, so repeated exports do not
					// collide, and the workbook stays open in the visible Excel.
					wb.SaveAs(@"C:\천년경영3CS\ExpExcel\차량운행일지(" + DateTime.Now.ToString("yyMMdd_HHmmss") + ").xlsx", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Releases the COM wrapper of a non-null object, then forces a garbage collection even if
		/// the release threw.
		/// </summary>
		private void ReleaseExcelObject(object obj)
		{
			try
			{
				if (obj != null)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
					obj = null;
				}
			}
			catch (Exception ex)
			{
				obj = null;
				throw ex;
			}
			finally
			{
				GC.Collect();
			}
		}

		/// <summary>
		/// Same Enter-only pattern as the other distance columns, but without a separate column
		/// update: the record's distance moves by new minus old. Later records' before_dist and the
		/// vehicle's distance shift by the same amount. For example, 30 changed to 45 adds 15 to
		/// each.
		/// </summary>
		private void GridColumn_Distance_Validate(object sender, GridCellValidationEventArgs e)
		{
			if (dataGrid1.IsEnterKeyPressed == false) { return; }
			string _str = e.Value == null ? string.Empty : e.Value.ToString();
			if (_str != string.Empty)
			{
				DataRow _dr = ((DataRowView)e.Row).Row;
				var _beforeDistance = _dr["distance"].ToString();
				string _sql;

				_dr["distance"] = _str;

				//주행거리 계산
				_sql = "UPDATE driving_record SET distance = distance - " + _beforeDistance + " + " + _dr["distance"] + "";
				_sql += " WHERE code = " + _dr["code"] + "";
				GVar.Db.ExecuteNonQuery(_sql);

				//주행소계 날짜기준 계산
				_sql = "UPDATE driving_record SET before_dist = before_dist - " + _beforeDistance + " + " + _dr["distance"] + "";
				_sql += " WHERE datetime > DATE_FORMAT('" + _dr["distdate"] + "', '%Y-%m-%d')";
				_sql += " AND vehicle_code = " + fbVehicle.GetCodeToInt(0);
				GVar.Db.ExecuteNonQuery(_sql);

				//차량거리에 적용시키기
				_sql = "UPDATE vehicle SET distance = distance - " + _beforeDistance + " + " + _dr["distance"] + " WHERE code = " + fbVehicle.GetCodeToInt(0) + "";
				GVar.Db.ExecuteNonQuery(_sql);

				Refresh1();
			}
			else
			{
				dataGrid1.View.HideEditor();
				if (dataGrid1.IsEnterKeyPressed)
				{
					dataGrid1.StayCurrentCell(e);
				}
			}
		}
	}
}
