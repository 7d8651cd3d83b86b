/*
 * Lists purchase detail lines that are linked to a lot, and launches acceptance inspection or
 * inspection-sheet printing for the rows the user selects. btnQuery_Click builds SQL from
 * GetSqlSelect plus the date, status and lot filters, and stores the result in m_dtTable, which is
 * bound to the grid. The print and check handlers share m_dtTable and the grid selection. Their
 * validators refuse to run until a query has filled m_dtTable, so ContentRendered fires the query
 * once when the screen appears. Printing builds one report per row, chosen by accept_code, and
 * merges the pages into a single preview; checking copies the qualifying rows, numbered by lot
 * order, into a modal inspection window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using J3Main.Modules;
using J3Main.Properties;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using System.Printing;
using System.Drawing.Printing;

namespace J3Main
{
	/// <summary>
	/// AcceptanceCheckManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class AcceptanceCheckManageUC : MdiChildCommon
	{
		/// <summary>
		/// Holds the last query result and is the grid's ItemsSource. It stays null until the first
		/// query; each new query disposes the old table and replaces it.
		/// </summary>
		private DataTable m_dtTable = null;

        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        #region 화면 생성자 호출 / 이벤트
        public AcceptanceCheckManageUC()
		{
			this.InitializeComponent();

            // The grid config is keyed by the form config's ID, so the form config must be loaded
            // first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
            // When the common load step fails, the window closes before the grid is styled.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            InitSpread();
		}

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
            if (!GVar.ConfigDB.AddonProjectManage)
            {
                // These columns come only from the project join in GetSqlSelect, so they are
                // hidden whenever that join is left out.
                dataGrid1.SetColumnHidden("gcode", true);
                dataGrid1.SetColumnHidden("const_name", true);
            }
            // Pack-size columns are hidden only while they are still visible. The quantity columns
            // below are shown or hidden every time from the box and bowl settings.
            if (!GVar.IsBoxUse && dataGrid1.Columns["packqty"].Visible) dataGrid1.SetColumnHidden("packqty", true);
            if (!GVar.IsBowlUse && dataGrid1.Columns["bowlpackqty"].Visible) dataGrid1.SetColumnHidden("bowlpackqty", true);
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnTypeNumber("box_qty");
            dataGrid1.SetColumnTypeNumber("bowl_qty");
            dataGrid1.SetColumnTypeNumber("pce_qty");
            // qty uses the configured decimal count; the other quantity columns use the default
            // number format.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
        }

        /// <summary>화면이 준비되었을 때 조회 실행</summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Simulating a click runs the same query path as the button once the content has
            // rendered.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary> 화면이 닫힐 때 </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            // The grid layout is saved together with the form config as the screen closes.
            dataGrid1.MjSaveLayout();
        }
        #endregion



        #region 값이 입력되었을때
        /// <summary> KeyDown 이벤트에 따른 처리 : F2 -> 검사 및 출력</summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each function key acts only with no modifier held. For example, Shift+F5 is not
            // handled and passes through to other controls.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers.CompareTo(ModifierKeys.None) == 0)
                    {
                        ControlsUtil.PerformClick(btnCheckPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F3:
                    if (e.KeyboardDevice.Modifiers.CompareTo(ModifierKeys.None) == 0)
                    {
                        ControlsUtil.PerformClick(btnCheck);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers.CompareTo(ModifierKeys.None) == 0)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers.CompareTo(ModifierKeys.None) == 0)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers.CompareTo(ModifierKeys.None) == 0)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers.CompareTo(ModifierKeys.None) == 0)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;

                default:
                    break;
            }
        }
        #endregion



        #region 버튼 이벤트 함수들
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Exports whatever the grid currently shows.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string _Sql = GetSqlSelect();
            string _Where = string.Empty;

            // Every filter is prefixed with " AND", and this lot filter is always present, so
            // _Where is never empty.
            _Where += " AND d.lot_midx IS NOT NULL";
            _Where += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);

            // Index 0 means no filter. Index 1 gives SelectedIndex-1 = 0, which becomes False, and
            // index 2 gives 1, which becomes True; the boolean is formatted into the SQL text.
            if (this.cmbCheckYn.SelectedIndex > 0)
                _Where += string.Format(" AND d.accept_yn = {0}", Convert.ToBoolean(this.cmbCheckYn.SelectedIndex - 1));

            if (this.txtSearch_LotNum.Text != string.Empty)
                _Where += " AND d.lot_num LIKE '%" + this.txtSearch_LotNum.Text.Replace("'", "''") + "%'";

            if (_Where != string.Empty)
                _Sql += " WHERE" + _Where.Substring(4);

            _Sql += " ORDER BY d.lot_num";

            // The previous table is disposed before it is replaced.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(_Sql, true, false);
            // midx plus seq identifies one detail line of a purchase.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx", "seq" });

            dataGrid1.ItemsSource = m_dtTable;

            // Focus moves to the grid only when something was found, so an empty result leaves
            // focus in the search controls.
            if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();
        }
        #endregion



        #region 사전처리함수
        private string GetSqlSelect()
		{
			// Returns only SELECT ... FROM with joins; the caller appends WHERE and ORDER BY.
			// Because all joins are inner joins, detail lines without a matching customer, product
			// or (when enabled) project row are not listed.
			string _Sql = string.Empty;
			
			_Sql = "SELECT";
			_Sql += " d.midx, d.seq, m.dealdate, c.comp_name, c.comp_alias,"; 
			_Sql += " c.ceo_name, p.code1 AS pcode1, p.code2 AS pcode2, d.pcode, d.pname,"; 
			_Sql += " d.pnorm, d.qty, d.box_qty, d.pce_qty, d.unit_det AS unit,";
			_Sql += " p.packqty, p.bowlpackqty, d.lot_num, d.lot_midx, p.accept_code,";
			_Sql += " d.accept_yn, d.accept_ins_midx";
			// gcode and const_name are selected only under this setting, matching the extra join
			// below and the column hiding in InitSpread.
			if (GVar.ConfigDB.AddonProjectManage)
				_Sql += " , d.gcode, g.const_name";
			_Sql += " FROM buy_m AS m";
			_Sql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
			_Sql += " INNER JOIN customers AS c ON m.ccode = c.code";
			_Sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
			if (GVar.ConfigDB.AddonProjectManage)
				_Sql += " INNER JOIN constrt g ON d.gcode = g.code";

			return _Sql;
		}

        /// <summary> 인수검사서 체크 확인 후 출력 실행 </summary>
        private void btnCheckPrint_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs first, then the printer check, so the printer check is reached only
            // with printable rows selected.
            if (!CheckPrint_Valid())
                return;

            PrintServer printServer = new PrintServer();

            // When the local print server reports no print queues, a message is shown and no
            // report is built.
            if (printServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04062, J3Main.Properties.Resources.Str01055);
                return;
            }

            CheckPrintDet();
        }

        private bool CheckPrint_Valid()
        {
            bool retv = false;

            // A null table and an empty table give the same message; both mean nothing has been
            // queried yet.
            if (m_dtTable == null)
            {
                MessageBox.Show("출력할 자료를 조회하여 주십시오.", "확인");
                return false;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("출력할 자료를 조회하여 주십시오.", "확인");
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("출력할 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            foreach (DataRowView _Item in dataGrid1.SelectedItems)
            {
                // A DBNull accept_ins_midx converts to "", so a row counts as inspected only when
                // it has a value. CheckPrintDet filters the selection by the same test.
                if (_Item.Row["accept_ins_midx"].ToString() != "")
                {
                    retv = true;
                    break;
                }
            }
            if (!retv)
            {
                MessageBox.Show("선택한 자료 중 인수검사완료 자료가 없습니다.\n확인하여 주십시오.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>선택자료 인수검사서 출력</summary>
        private void CheckPrintDet()
        {
            int _InitCnt = 0;
            // Starts at -1 so that the first increment inside the loop gives array index 0.
            int _Cnt = -1;
            DataTable _dtTable = null;

            // Clone copies only the schema; ImportRow then adds just the inspected selected rows,
            // in selection order.
            _dtTable = m_dtTable.Clone();
            foreach (DataRowView _ItemSel in dataGrid1.SelectedItems)
            {
                if (_ItemSel.Row["accept_ins_midx"].ToString() != "")
                {
                    _dtTable.ImportRow(_ItemSel.Row);
                }
            }
            if (_dtTable.Rows.Count == 0)
                return;
            _InitCnt = _dtTable.Rows.Count;

            XtraReport _xtraReport = new XtraReport();
            // One slot per copied row. _Cnt indexes it in step with the loop below.
            XtraReport[] _Reports = new XtraReport[_InitCnt];

            ProgressDialog dlg = new ProgressDialog();
            // The dialog's maximum is the row count, and Increase advances it once per row.
            dlg.Show(this.Owner, "인수검사서 출력중...", _InitCnt);

            foreach (DataRow _Row in _dtTable.Rows)
            {
                _Cnt++;
                // accept_code selects the report class for the row; for example, code 3 builds
                // AcceptanceCheckReport03 from that row's data.
                switch (Int32.Parse(_Row["accept_code"].ToString()))
                {
                    case 1:
                        _Reports[_Cnt] = new AcceptanceCheckReport01(_Row);
                        break;

                    case 2:
                        _Reports[_Cnt] = new AcceptanceCheckReport02(_Row);
                        break;

                    case 3:
                        _Reports[_Cnt] = new AcceptanceCheckReport03(_Row);
                        break;

                    case 4:
                        _Reports[_Cnt] = new AcceptanceCheckReport04(_Row);
                        break;

                    case 5:
                        _Reports[_Cnt] = new CallaVel.BaseClasses.Report.AcceptanceCheckReport05(_Row);
                        break;

                    case 6:
                        _Reports[_Cnt] = new AcceptanceCheckReport06(_Row);
                        break;

                    case 7:
                        _Reports[_Cnt] = new AcceptanceCheckReport07(_Row);
                        break;

                    case 8:
                        _Reports[_Cnt] = new AcceptanceCheckReport08(_Row);
                        break;

                    case 9:
                        _Reports[_Cnt] = new AcceptanceCheckReport09(_Row);
                        break;

                    case 10:
                        _Reports[_Cnt] = new AcceptanceCheckReport10(_Row);
                        break;

                    case 11:
                        _Reports[_Cnt] = new AcceptanceCheckReport11(_Row);
                        break;

                    case 12:
                        _Reports[_Cnt] = new AcceptanceCheckReport12(_Row);
                        break;

                    case 13:
                        _Reports[_Cnt] = new AcceptanceCheckReport13(_Row);
                        break;

                    case 14:
                        _Reports[_Cnt] = new AcceptanceCheckReport14(_Row);
                        break;

                    case 15:
                        _Reports[_Cnt] = new AcceptanceCheckReport15(_Row);
                        break;

                    case 16:
                        _Reports[_Cnt] = new AcceptanceCheckReport16(_Row);
                        break;

                    case 17:
                        _Reports[_Cnt] = new AcceptanceCheckReport17(_Row);
                        break;

                    default:
                        break;
                }

                // Each report renders its own document, and its pages are appended to the combined
                // report, giving one preview with all sheets in row order.
                _Reports[_Cnt].PrintingSystem.ContinuousPageNumbering = true;
                _Reports[_Cnt].PaperKind = PaperKind.A4;
                _Reports[_Cnt].CreateDocument();
                _xtraReport.Pages.AddRange(_Reports[_Cnt].Pages);

                dlg.Increase();
            }
            dlg.Close();

            // Continuous numbering is switched off on the combined report after the individual
            // reports have been rendered with it on.
            _xtraReport.PrintingSystem.ContinuousPageNumbering = false;

            // Ownership by the containing window keeps the modal preview above this screen.
            DocumentPreviewWindow _window = new DocumentPreviewWindow
            {
                Owner = Window.GetWindow(this)
            };

            MjXtraReportPreviewModel _Model = new MjXtraReportPreviewModel(_xtraReport, _window);
            // Open, save, document map and send are hidden, so the preview offers only viewing and
            // printing.
            _Model.IsOpenButtonVisible = false;
            _Model.IsSaveButtonVisible = false;
            _Model.IsDocumentMapVisible = false;
            _Model.IsSendVisible = false;

            _window.Model = _Model;
            _window.WindowState = WindowState.Maximized;
            _window.ShowDialog();
        }
        #endregion

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Fills the unbound status column from accept_yn: DBNull gives an empty cell, false
            // gives the not-inspected label and true gives the completed label.
            if (e.IsGetData && e.Column == this.col_accept_name)
            {
                string _value = string.Empty;
                if (e.GetListSourceFieldValue("accept_yn") != DBNull.Value)
                {
                    if (!Convert.ToBoolean(e.GetListSourceFieldValue("accept_yn")))
                    {
                        _value = "미검사";
                    }
                    else
                    {
                        _value = "검사완료";
                    }
                }
                e.Value = _value;
            }
        }

        private void txtSearch_LotNum_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the lot search box runs the same query as the button.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void cmbCheckYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed item means the first selection was just set, so no query runs then. Later
            // changes re-query with the new status filter.
            if (e.RemovedItems.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #region 버튼 이벤트 함수들
        /// <summary> 선택한 자료 중 인수상세 검사 메니저로 분할 넘김 </summary>
        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            DataTable _dtTable = null;

            // The check path requires at least one selected row with accept_code above 0.
            if (!CheckBasic_Valid())
                return;

            _dtTable = m_dtTable.Clone();
            foreach (DataRowView _ItemSel in dataGrid1.SelectedItems)
            {
                // Rows whose accept_code is 0 or less are dropped.
                if (Int32.Parse(_ItemSel.Row["accept_code"].ToString()) > 0)
                {
                    _dtTable.ImportRow(_ItemSel.Row);
                }
            }
            if (_dtTable.Rows.Count == 0)
                return;

            DataView view = _dtTable.DefaultView;
            view.Sort = "lot_num";

            // ToTable turns the sorted view into a new table, so the rows really are in lot_num
            // order before numbering.
            _dtTable = view.ToTable();
            DataColumn _ColRowID = new DataColumn("rownumber", typeof(int));
            // The default is only a placeholder; every row is renumbered below.
            _ColRowID.DefaultValue = 0;
            _dtTable.Columns.Add(_ColRowID);

            Int32 _j = 1;
            // Numbers run from 1 in lot order. For example, selected lots B then A become A = 1
            // and B = 2.
            foreach (DataRow _Row in _dtTable.Rows)
            {
                _Row["rownumber"] = _j;
                _j++;
            }
            // rownumber becomes the key, because every row has a distinct number.
            GVar.Db.CreateTablePrimaryKey(_dtTable, new string[] { "rownumber" });

            // The inspection window works on this copy rather than on m_dtTable, and the user must
            // close it before returning to this screen.
            AcceptanceCheckMainWindow window = new AcceptanceCheckMainWindow(_dtTable);
            window.Owner = this.Owner;
            window.ShowDialog();
        }

        private bool CheckBasic_Valid()
        {
            bool retv = false;

            if (m_dtTable == null)
            {
                MessageBox.Show("[인수검사] 할 자료를 조회하여 주십시오.", "확인");
                return false;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("[인수검사] 할 자료를 조회하여 주십시오.", "확인");
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[인수검사] 할 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            // Stops at the first selected row with a positive accept_code; btnCheck_Click filters
            // the selection by the same test.
            foreach (DataRowView _Item in dataGrid1.SelectedItems)
            {
                if (Int32.Parse(_Item.Row["accept_code"].ToString()) > 0)
                {
                    retv = true;
                    break;
                }
            }
            if (!retv)
            {
                MessageBox.Show("선택한 자료 중 인수검사항목을 설정할 자료가 없습니다.\n확인하여 주십시오.", "확인");
                return false;
            }

            return true;
        }
        #endregion
    }
}
