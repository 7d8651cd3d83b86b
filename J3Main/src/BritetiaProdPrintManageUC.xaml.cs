/*
 * Runs a grid-based screen for building a list of products and printing one label report per row
 * on A4. Each row is filled by validating the name cell, which opens a product search window; the
 * search result sits in a shared table, and the cell-changed handler spreads any extra selected
 * products onto the rows that follow. The last table row is kept as a blank entry row, and the
 * bulk quantity change skips it. Printing takes the selected rows that have a code and a positive
 * count, builds one report per row, merges their pages and sends them to the configured printer.
 */
#region USING

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using MjWpfControls;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Printing;
using System.Drawing.Printing;
using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using J3Main.BaseClasses;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using DevExpress.Xpf.Editors;

#endregion

namespace J3Main
{
    /// <summary>
    /// BritetiaProdPrintManageUC.xaml에 대한 상호 작용 논리
    /// </summary>

    #region BritetiaProdPrintManageUC

    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class BritetiaProdPrintManageUC : MdiChildCommon
    {
        #region LOCAL VARIABLE

        /// <summary>
        /// Backing table for the grid, built by Search_Grid. Everything else in the screen reads
        /// and edits rows through this table.
        /// </summary>
        public DataTable m_dtTable = null;

        private ProductTable m_dbObject;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Product rows returned by the last name search. name_Validate fills it, and
        /// dataview_CellValueChanged reads it to place the extra selections on the rows below.
        /// </summary>
        private DataTable m_prodFindedTable = null;

        /// <summary>
        /// Field names the Enter key stops on, in order. The last entry marks the column where
        /// Enter jumps to the next row.
        /// </summary>
        string[] m_gridTabStops;
        /// <summary>
        /// Set after a multi-product insert when the form option asks for it. The next Enter-driven
        /// column change then moves to the last row instead of the next cell.
        /// </summary>
        bool m_bMoveLastRow;

        #endregion

        #region SYSTEM

        public BritetiaProdPrintManageUC()
        {
            InitializeComponent();

            // The user config for the form and the grid config keyed by the form's ID are loaded
            // here, before Window_Loaded uses them.
            m_dbObject = new ProductTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared loading step fails, the screen closes before the grid is set up.
            if (!base.LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            InitSpread();
            InitFormConfig();
        }

        private void InitSpread()
        {
            // Sets up a view-style grid, then gives the pack quantity and print count columns
            // number formatting with the configured quantity decimals.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);

            dataGrid1.SetColumnTypeNumber("cst_pack_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("cnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
        }

        private void InitFormConfig()
        {
            // Reads the tab-stop list as a semicolon-separated string. If the option is missing,
            // the default runs name, norm, description, pack qty, material, date, then cnt, so cnt
            // ends a row.
            m_gridTabStops = m_cfgForm.GetValue("BritetiaProdPrint_MainGrid_TabStop", "name;norm;Description_name;cst_pack_qty;Material_name;dst_date;cnt").Split(';');

            // Any pending move-to-last-row request is cleared whenever the configuration is
            // reloaded.
            m_bMoveLastRow = false;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view/use permission is checked only once the content has rendered, and the grid
            // is built only on the first render while no table exists yet.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE) == false)
            {
                this.Close();
                return;
            }

            if (m_dtTable == null)
            {
                Search_Grid();
            }
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Saves the form config and the grid layout when the window closes.
            base.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys without modifiers click the matching buttons: F2 is bulk count change,
            // F4 delete, F7 print, F9 options and Escape close. With Ctrl, Alt or Shift held, the
            // key passes through unhandled.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnBcodeQtyChange);
                        e.Handled = true;
                    }
                    break;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnRecDel);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnGeneralOption);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void Search_Grid()
        {
            // The previous table is disposed before a new one replaces it as the grid source.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            // Builds the 13-column schema by hand. The code and name columns of description and
            // material are kept in pairs, so the lookup code is stored alongside the shown name.
            DataTable _dstTable = new DataTable();
            DataColumn dc;

            dc = new DataColumn("code", typeof(Int32));                 // 코드
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("code1", typeof(String));               // 코드1
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("code2", typeof(String));               // 코드2
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("name", typeof(String));                // 품명
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("norm", typeof(String));                // 규격
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("Description_code", typeof(Int32));     // 품명구분
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("Description_name", typeof(String));    // 품명구분
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("cst_pack_qty", typeof(double));        // 포장단위
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("Material_code", typeof(Int32));        // 재질명
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("Material_name", typeof(String));       // 재질명
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("dst_date", typeof(String));            // 생산/입고일자
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("cnt", typeof(Int32));                  // 출력매수
            _dstTable.Columns.Add(dc);
            dc = new DataColumn("key", typeof(Int32));                  // auto_key
            _dstTable.Columns.Add(dc);

            m_dtTable = _dstTable;

            // The grid is bound before the blank entry row is added, so the new row shows up at
            // once.
            dataGrid1.ItemsSource = m_dtTable;

            AddEmptyRow();

        }

        /// <summary>
        /// Creates the blank entry row that the rest of the screen expects at the bottom of the
        /// table. All its fields are empty except cst_pack_qty, which is 0, and cnt, which defaults
        /// to 8.
        /// </summary>
        private void AddEmptyRow()
        {
            DataRow dr = m_dbObject.GetNewRow(m_dtTable);
            dr["code"] = DBNull.Value;
            dr["code1"] = DBNull.Value;
            dr["code2"] = DBNull.Value;
            dr["name"] = DBNull.Value;
            dr["norm"] = DBNull.Value;
            dr["Description_code"] = DBNull.Value;
            dr["Description_name"] = DBNull.Value;
            dr["Material_code"] = DBNull.Value;
            dr["Material_name"] = DBNull.Value;
            dr["cst_pack_qty"] = 0;
            dr["dst_date"] = DBNull.Value;
            dr["cnt"] = 8;

            // The key is one more than the largest existing key, so keys stay unique after
            // deletions. For example, keys 1, 2 and 4 give a new key of 5. The delete handler
            // finds rows by this key.
            int maxKey = 0;

            foreach (DataRow rr in m_dtTable.Rows)
            {
                int qq = GMod.ConvertToInt(rr["key"]);
                if (maxKey < qq) maxKey = qq;
            }

            dr["key"] = maxKey + 1;
        }

        #endregion

        #region BUTTON EVENTS

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus to the grid first ends any open cell edit, so the edited value reaches
            // the row before it is checked.
            dataGrid1.Focus();

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("포장라벨을 출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }
            else if (m_dtTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("포장라벨을 출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }
            else if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("포장라벨을 출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }

            // Counts the selected rows that have a product code and a count above 0. For example,
            // of three selected rows with cnt 8, 0 and empty, only the first counts. Int32.Parse
            // runs only when cnt is non-empty.
            double lineCnt = 0;
            foreach (DataRowView rrItem in dataGrid1.SelectedItems)
            {
                DataRow rr = rrItem.Row;

                if (rr["code"].ToString() != "" && rr["cnt"].ToString() != "" && Int32.Parse(rr["cnt"].ToString()) > 0)
                {
                    lineCnt++;
                }
            }

            if (lineCnt == 0)
            {
                System.Windows.MessageBox.Show("선택한 자료 중 출력할 상품을 선택하지 않았거나\n출력매수가 0 이상인 자료가 없습니다.", "확인");
                return;
            }

            PrintPackProd_Mast();
        }

        private void PrintPackProd_Mast()
        {
            // Stops with a message if the local print server reports no print queues at all.
            PrintServer printServer = new PrintServer();
            if (printServer.GetPrintQueues().Count() == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }

            // Clone copies only the schema. The filter below matches the one in btnPrint_Click, so
            // only rows with a code and a positive count are copied.
            DataTable _dt = m_dtTable.Clone();

            foreach (DataRowView rrItem in dataGrid1.SelectedItems)
            {
                DataRow rr = rrItem.Row;
                if (rr["code"].ToString() != "" && rr["cnt"].ToString() != "" && Int32.Parse(rr["cnt"].ToString()) > 0)
                {
                    DataRow dr = _dt.NewRow();
                    for (int i = 0; i < m_dtTable.Columns.Count; i++)
                    {
                        dr[m_dtTable.Columns[i].ColumnName] = rr[m_dtTable.Columns[i].ColumnName];
                    }
                    _dt.Rows.Add(dr);
                }
            }

            if (_dt.Rows.Count > 0)
            {
                PrintPackProd_Det(_dt);
            }
        }

        /// <summary>
        /// Builds one BritetiaProdPaveReport per row, renders it and appends its pages to a single
        /// merged report, so the printer gets one job.
        /// </summary>
        private void PrintPackProd_Det(DataTable _dtTable)
        {
            int lineCnt = _dtTable.Rows.Count;
            int topMargin = 0;
            int leftMargin = 0;

            // Margin offsets come from application settings. Negative values are clamped to 0 so
            // they can't shrink the report's own margins.
            leftMargin = GMod.ConvertToInt(Properties.Settings.Default.Printer_BritetiaProd_UpMargin);
            topMargin = GMod.ConvertToInt(Properties.Settings.Default.Printer_BritetiaProd_LeftMargin);

            if (leftMargin < 0) leftMargin = 0;
            if (topMargin < 0) topMargin = 0;

            XtraReport topMergedReport = new XtraReport();

            XtraReport[] printRpt = new XtraReport[lineCnt];
            ProgressDialog progress = new ProgressDialog();
            progress.Show(Owner, "포장라벨 출력중..", lineCnt);
            for (int i = 0; i < lineCnt; i++)
            {
                printRpt[i] = new BaseClasses.Report.BritetiaProdPaveReport(_dtTable.Rows[i]);                
                printRpt[i].PaperKind = PaperKind.A4;
                // The offsets are added on top of each report's own margins.
                printRpt[i].Margins = new Margins(printRpt[i].Margins.Left + topMargin , printRpt[i].Margins.Right, printRpt[i].Margins.Top + leftMargin , printRpt[i].Margins.Bottom);

                // CreateDocument must run before Pages is read, because the pages exist only once
                // the document has been generated.
                printRpt[i].CreateDocument();
                topMergedReport.Pages.AddRange(printRpt[i].Pages);

                progress.Increase();
            }
            progress.Close();
            
            // Any printing exception, such as an unknown printer name in the settings, ends up as
            // a message to check the printer.
            try
            {
                topMergedReport.PaperKind = PaperKind.A4;                
                topMergedReport.Print(Properties.Settings.Default.Printer_BritetiaProd);

            }
            catch
            {
                System.Windows.MessageBox.Show("[출력오류] - 출력할 프린터를 확인하여 주십시오.", "확인");
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid contents through the grid's own export.
            dataGrid1.ExportToExcel();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region GRID EVNETS

        #region DEFAULT EVENTS

        /// <summary>
        /// Only Return is sent to the editing-mode handler. Other keys keep the grid's default
        /// behavior.
        /// </summary>
        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                dataview_KeyDown(e);
            }
        }


        // 에디팅 모드에서 키 입력을 처리
        private void dataview_KeyDown(KeyEventArgs e)
        {
            string validateName = string.Empty;
            string editValue = string.Empty;

            if (dataGrid1.GetFocusedValue() != null)
                validateName = dataGrid1.GetFocusedValue().ToString();
            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
                editValue = dataGrid1.View.ActiveEditor.EditValue.ToString();

            // 값이 입력이 되지 않았을 경우
            if (validateName == string.Empty && editValue == string.Empty && dataGrid1.View.ActiveEditor != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;              // 표시형식 겸용 변경테스트
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;   // 표시형식 겸용 변경테스트
            }

            // 마지막 컬럼일때 엔터를 치면 다음줄로
            if (m_gridTabStops[m_gridTabStops.Length - 1] == dataGrid1.CurrentColumn.FieldName)
            {
                dataGrid1.View.MoveNextRow();
                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                e.Handled = true;
            }
            else if (IsTabStopColumn(dataGrid1.CurrentColumn.FieldName) == false)
            {
                // Columns.Count - 2 is the visible index at which Enter wraps to the next row
                // rather than the next cell.
                if (dataGrid1.CurrentColumn.VisibleIndex == dataGrid1.Columns.Count - 2)
                {
                    dataGrid1.View.MoveNextRow();
                    dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                    e.Handled = true;
                }
                else
                {
                    dataGrid1.View.MoveNextCell();
                    e.Handled = true;
                }
            }
        }

        #endregion

        #region NAME

        // 품명 validation event
        private void name_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The list index is taken from the row handle because InputProduct indexes m_dtTable
            // directly, and the grid's row order can differ from the table's.
            DataRowView rowView = (DataRowView)e.Row;
            int listIdx = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            bool _isAllowMultiSelect = true;

            // Multi-select is allowed only on a row with no product code yet, which in practice is
            // the blank entry row. Re-searching a filled row replaces just that row.
            if (rowView["code"].ToString() == "" || rowView["code"].ToString() == string.Empty)
            {
                _isAllowMultiSelect = true;
            }
            else
            {
                _isAllowMultiSelect = false;
            }

            // 조회창 클래스 호출
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params _findParam = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

                _findParam.Ocode = GVar.LoginUser.OfficeCode;
                _findParam.Scode = GVar.LoginUser.StoreHouseCode;

                _findParam.IsAllowProdAddNew = true; // [상품 마스터 신규 등록] 메뉴 호출버튼
                _findParam.IsAllowMultiSelect = _isAllowMultiSelect; // 검색창에서 상품 다중 선택 허용여부

                IFindBox _dbFindInfo = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(_dbFindInfo, _findParam, Window.GetWindow(this));

            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params _findParam = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

                _findParam.Ocode = GVar.LoginUser.OfficeCode;
                _findParam.Scode = GVar.LoginUser.StoreHouseCode;

                _findParam.IsAllowProdAddNew = true; // [상품 마스터 신규 등록] 메뉴 호출버튼
                _findParam.IsAllowMultiSelect = _isAllowMultiSelect; // 검색창에서 상품 다중 선택 허용여부

                IFindBox _dbFindInfo = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(_dbFindInfo, _findParam, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params _findParam = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

                _findParam.Ocode = GVar.LoginUser.OfficeCode;
                _findParam.Scode = GVar.LoginUser.StoreHouseCode;
                
                _findParam.IsAllowProdAddNew = true; // [상품 마스터 신규 등록] 메뉴 호출버튼
                _findParam.IsAllowMultiSelect = _isAllowMultiSelect; // 검색창에서 상품 다중 선택 허용여부

                IFindBox _dbFindInfo = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(_dbFindInfo, _findParam, Window.GetWindow(this));
            }

            // Only the first found row fills the current row here. The other rows are handled
            // later, when the name change fires dataview_CellValueChanged.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0) // 상품 정보 데이터가 있으면 grid row에 입력 통제
            {
                if (!InputProduct(listIdx, m_prodFindedTable.Rows[0], true))
                {
                    dataGrid1.View.HideEditor();

                    if (dataGrid1.IsEnterKeyPressed) // 검색창에서 Enter를 눌렀을때만 포커스 이동처리
                    {
                        dataGrid1.StayCurrentCell(e); // 검색창을 호출전 cell로 복귀함
                        return;
                    }
                }
            }
            else
            {
                // If nothing was chosen, the editor is closed. If the search was confirmed with
                // Enter, focus returns to the cell that opened it.
                dataGrid1.View.HideEditor();

                if (dataGrid1.IsEnterKeyPressed) // 검색창에서 Enter를 눌렀을때만 포커스 이동처리
                {
                    dataGrid1.StayCurrentCell(e); // 검색창을 호출전 cell로 복귀함
                    return;
                }
            }
        }

        // 조회된 상품코드를 그리드의 Row에 표시
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            DataRow rowView = m_dtTable.Rows[_listindex];
            bool _isAllowMultiSelect = true;

            if (rowView["code"].ToString() == "" || rowView["code"].ToString() == string.Empty)
            {
                _isAllowMultiSelect = true;
            }
            else
            {
                _isAllowMultiSelect = false;
            }

            // While a cell is being validated, the name goes through the active editor so the grid
            // commits it as the cell's value. Rows filled in the background get the name written
            // directly.
            if (_isActiveEditor)
            {
                dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                rowView["name"] = _prodFindedRow["name"];
            }

            rowView["code"] = _prodFindedRow["code"];
            rowView["code1"] = _prodFindedRow["code1"];
            rowView["code2"] = _prodFindedRow["code2"];
            rowView["norm"] = _prodFindedRow["norm"];
            rowView["cst_pack_qty"] = _prodFindedRow["cst_pack_qty"];

            if (_isAllowMultiSelect)
                AddEmptyRow();

            return true;
        }

        #endregion

        #region  ETC

        private void btnGeneralOption_Click(object sender, RoutedEventArgs e)
        {
            // The options dialog edits the same form config. The tab stops are reloaded only if
            // the dialog returns true.
            bool? ischange = new BritetiaProdPrintOptionWindow(m_cfgForm) { Owner = this.Owner }.ShowDialog();

            if (ischange != true) return;

            InitFormConfig();
        }

        private void btnRecDel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is deleted when the focused row is the blank entry row or has no code.
            if (dataGrid1.View.FocusedRowData.Row == null || m_dtTable.Rows[dataGrid1.View.FocusedRowHandle]["code"].ToString() == string.Empty)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05078, Properties.Resources.Str01055);
                return;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05005, Properties.Resources.Str01055);
            }

            MessageBoxResult _msgResult = System.Windows.MessageBox.Show(Properties.Resources.Str05068 + "\n" + Properties.Resources.Str05079,
                                                                                Properties.Resources.Str01055,
                                                                                MessageBoxButton.YesNo,
                                                                                MessageBoxImage.Question);

            if (_msgResult == MessageBoxResult.Yes)
            {
                #region 선택한 Row를 삭제함
                string tempItemNo = string.Empty;

                // Only rows with a non-zero code are collected, so the blank entry row is never
                // deleted even when it is selected. Rows are matched by their key rather than
                // their position, because positions shift after each deletion.
                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    if (GMod.ConvertToInt(row.Row["code"]) == 0)
                        continue;

                    if (tempItemNo != string.Empty)
                        tempItemNo += ",";

                    tempItemNo += row.Row["key"].ToString();
                }

                string[] temp = tempItemNo.Split(',');

                ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
                foreach (string itemNo in temp)
                {
                    foreach (DataRow xRow in m_dtTable.Rows)
                    {
                        if (xRow["key"].ToString().Equals(itemNo))
                        {
                            // Calling AcceptChanges after Delete takes the row out of the table at
                            // once, so the loop stops right after it changes the collection.
                            xRow.Delete();
                            m_dtTable.AcceptChanges();
                            break;
                        }
                    }
                }
                ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
                dataGrid1.View.Focus();

                #endregion

            }
        }

        /// <summary>
        /// An empty or fractional count is shown as 0 and also written back into the row. For
        /// example, 0.5 becomes "0" and cnt = 0, and such a row is skipped at print time.
        /// </summary>
        private void dataGrid1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column.FieldName == "cnt")
            {
                if (string.IsNullOrEmpty(e.DisplayText))
                {
                    e.DisplayText = "0";
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cnt"] = 0;
                }
                else if (Convert.ToDecimal(e.Value) < 1)
                {
                    e.DisplayText = "0";
                    m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["cnt"] = 0;
                }
            }
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            // The SelectAll call is deferred through the dispatcher so it runs after the editor
            // has finished showing and taking focus. That way typing replaces the old value.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Reacts only to name changes. It runs after name_Validate has filled the current row from
        /// the first found product.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object _value = e.Value;
            DataRow _viewRow = ((DataRowView)e.Row).Row;
            int listIdx = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            if (e.Column.FieldName != "name")
            {
                return;
            }
            
            int ii = 0;
            int jj = 0; // 상품 검색창으로 검색된 상품 리스트 카운팅

            // 검색창으로 상품 검색 후 선택된 상품을 다음 Row에 등록
            while (true)
            {
                ii++;
                jj++;

                if (m_prodFindedTable == null || jj >= m_prodFindedTable.Rows.Count)
                {
                    break;
                }

                listIdx = listIdx + 1;


                DataRow rowView = m_dtTable.Rows[listIdx];

                int _curHandle = dataGrid1.GetRowHandleByListIndex(listIdx);

                // With the option on, from the second loop pass onward, the next Enter is sent to
                // the last row by dataGrid1_CurrentColumnChanged.
                if (ii > 1 && m_cfgForm.GetValue("상품다중등록후새줄포커스", "False") == "True")
                {
                    m_bMoveLastRow = true;
                }

                DataRow _prodFindedRow = m_prodFindedTable.Rows[jj];

                // Passes false so the name is written directly to the row instead of through the
                // active editor, which belongs to the original cell.
                if (InputProduct(_curHandle, _prodFindedRow, false) == false) break;
            }
        }


        /// <summary>
        /// When no tab-stop list is loaded, every column counts as a tab stop.
        /// </summary>
        bool IsTabStopColumn(string _fieldName)
        {
            if (m_gridTabStops == null)
                return true;
            return m_gridTabStops.Contains(_fieldName);
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Acts only on column changes made with Enter, whether the key is physically down or
            // the grid flags an Enter press. Mouse and Tab moves are left alone.
            if (this.IsInitialized == false) return;

            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid1.IsEnterKeyPressed == false) return;

            // After a multi-product insert, focus goes to the first tab column of the last (blank)
            // row, and only that row is selected.
            if (m_bMoveLastRow)
            {
                m_bMoveLastRow = false;

                dataGrid1.View.MoveLastRow();
                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                dataGrid1.UnselectAll();
                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                // The editor opens after a 100 ms timer instead of at once, and only if no editor
                // is active by then. The timer stops on its first tick, so the editor is opened at
                // most once.
                var timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
                timer.Start();
                timer.Tick += (sender2, args) =>
                {
                    timer.Stop();
                    if (dataGrid1.View.ActiveEditor == null)
                    {
                        dataGrid1.View.ShowEditor();
                    }
                };
                return;
            }

            // Skips columns that aren't tab stops, using the same rule as dataview_KeyDown: the
            // second-to-last visible column wraps to the next row, and any other moves one cell
            // right.
            if (IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                if (dataGrid1.CurrentColumn.VisibleIndex == dataGrid1.Columns.Count - 2)
                {
                    dataGrid1.View.MoveNextRow();
                    dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);
                    e.Handled = true;
                }
                else
                {
                    dataview.MoveNextCell();
                    e.Handled = true;
                }
            }
        }

        #endregion

        #endregion

        #region BARCODE

        private void btnBcodeQtyChange_Click(object sender, RoutedEventArgs e)
        {
            // At least two rows are needed, because the last one is the blank entry row. The blank
            // row is then unselected so it can't count toward the selection.
            if (m_dtTable == null || m_dtTable.Rows.Count <= 1)
            {
                System.Windows.MessageBox.Show("일괄 변경할 자료가 없습니다.", "확인");
                return;
            }
            int _lastRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.Count - 1);
            dataGrid1.UnselectItem(_lastRowHandle);
            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("일괄 변경할 자료를 선택하여 주십시오.", "확인");
                return;
            }

            BarCodeQtyAllChangeWindow _prmForm = new BarCodeQtyAllChangeWindow(m_cfgForm, 1);
            _prmForm.Owner = this.Owner;
            bool? _formResult = _prmForm.ShowDialog();

            if (!(_formResult == true))
                return;

            // The new count comes from the dialog, and only after the user confirms with a true
            // result.
            QtyChangeBacode(_prmForm.Change_Qty);
        }

        /// <summary>
        /// Sets cnt on every selected row that has a product code and leaves the others as they
        /// are. AcceptChanges then marks the edits as saved in the table.
        /// </summary>
        private void QtyChangeBacode(int qty)
        {
            foreach (DataRowView rrItem in dataGrid1.SelectedItems)
            {
                DataRow rr = rrItem.Row;
                if (string.IsNullOrEmpty(rr["code"].ToString()) == false)
                {
                    rr["cnt"] = qty;
                }
            }

            m_dtTable.AcceptChanges();

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
        }

        #endregion

        #region Description

        /// <summary>
        /// Opens the category search with index 0, the description list. A chosen entry puts its
        /// code into the row, and its name goes in through the editor as the cell value.
        /// </summary>
        private void GridColumn_Description_Validate(object sender, GridCellValidationEventArgs e)
        {
            ProdPackCategoryFindWindow.Params _findParam = new ProdPackCategoryFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

            _findParam.IsAllowAddNew = true;
            _findParam.icateIndex = 0;

            DataRow selectedRow = TableBase.ShowFindWindow(new ProdPackCategoryTable.DataFind(), _findParam, Window.GetWindow(this));

            if (selectedRow != null)
            {
                ((DataRowView)e.Row).Row["Description_code"] = selectedRow["code"];
                dataGrid1.View.ActiveEditor.EditValue = selectedRow["name"];
            }
            else
            {
                dataGrid1.View.HideEditor();

                if (dataGrid1.IsEnterKeyPressed) // 검색창에서 Enter를 눌렀을때만 포커스 이동처리
                {
                    dataGrid1.StayCurrentCell(e); // 검색창을 호출전 cell로 복귀함
                }
            }
        }

        /// <summary>
        /// The clear action is deferred through the dispatcher so it runs after the editor's button
        /// click has finished.
        /// </summary>
        private void DescriptionEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(DescriptionButtonClick));
        }

        /// <summary>
        /// Clears the description code and name of the focused row, but only when a code is set.
        /// </summary>
        private void DescriptionButtonClick()
        {
            if (dataGrid1.View.FocusedRowHandle < 0) return;

            DataRow _row = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row; // 원본 row를 가져오기 위함 (data binding일 경우 데이터가 원본을 가져옴

            if (_row["Description_code"].ToString() == "")
                return;

            _row["Description_code"] = DBNull.Value;
            _row["Description_name"] = DBNull.Value;

            // AcceptChanges leaves every row Unchanged, and SetAdded works only on an Unchanged
            // row. The last row, the blank entry row, is then marked Added again.
            m_dtTable.AcceptChanges();

            if (m_dtTable.Rows.Count > 0)
            {
                m_dtTable.Rows[m_dtTable.Rows.Count - 1].SetAdded();
            }
            dataGrid1.View.Focus();
        }
        #endregion


        #region Material

        /// <summary>
        /// Same flow as the description lookup, but with category index 1 for the material list,
        /// storing into Material_code.
        /// </summary>
        private void GridColumn_Material_Validate(object sender, GridCellValidationEventArgs e)
        {
            ProdPackCategoryFindWindow.Params _findParam = new ProdPackCategoryFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

            _findParam.IsAllowAddNew = true;
            _findParam.icateIndex = 1;

            DataRow selectedRow = TableBase.ShowFindWindow(new ProdPackCategoryTable.DataFind(), _findParam, Window.GetWindow(this));

            if (selectedRow != null)
            {
                ((DataRowView)e.Row).Row["Material_code"] = selectedRow["code"];
                dataGrid1.View.ActiveEditor.EditValue = selectedRow["name"];
            }
            else
            {
                dataGrid1.View.HideEditor();

                if (dataGrid1.IsEnterKeyPressed) // 검색창에서 Enter를 눌렀을때만 포커스 이동처리
                {
                    dataGrid1.StayCurrentCell(e); // 검색창을 호출전 cell로 복귀함
                }
            }
        }

        /// <summary>
        /// The material clear is deferred the same way, so it runs after the button click
        /// completes.
        /// </summary>
        private void MaterialEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(MaterialButtonClick));
        }

        /// <summary>
        /// Clears the material code and name of the focused row when a code is set. It then
        /// restores the Added state of the trailing row, just as the description clear does.
        /// </summary>
        private void MaterialButtonClick()
        {
            if (dataGrid1.View.FocusedRowHandle < 0) return;

            DataRow _row = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row; // 원본 row를 가져오기 위함 (data binding일 경우 데이터가 원본을 가져옴

            if (_row["Material_code"].ToString() == "")
                return;

            _row["Material_code"] = DBNull.Value;
            _row["Material_name"] = DBNull.Value;
            m_dtTable.AcceptChanges();

            if (m_dtTable.Rows.Count > 0)
            {
                m_dtTable.Rows[m_dtTable.Rows.Count - 1].SetAdded();
            }
            dataGrid1.View.Focus();
        }
        #endregion

    }

    #endregion
}
