/*
 * Imports production slips from an Excel worksheet. The file is read through OLE DB into a
 * DataTable shown in the grid, and combo boxes whose Tag holds a label and a field name map grid
 * columns to slip fields. On import, rows in the chosen range are checked and turned into master
 * rows in m_dtImport. Each master row is then inserted, and its BOM components are written as
 * detail rows along with stock changes, lot and expiry records and a price refresh. The master
 * being processed is shared through m_dtRowMst, so DataImport must set it before calling
 * InsertMakeDetail. Problems go to a log list view whose entries can jump back to the grid cell,
 * and each inserted master key is appended to a text log file named by LogFileEdit.
 */
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Forms = System.Windows.Forms;

namespace J3Main
{
    /// <summary>
    /// MakeSlipImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakeSlipImportUC : MdiChildCommon
    {
        #region Local class

        /// <summary>
        /// One entry in the log list view. Row and column are kept as strings, and an empty
        /// logExcelRow marks a general message with no cell. logExcelRow is one-based, and
        /// logExcelColumn is the mapping combo's SelectedIndex, which equals the grid column index.
        /// ExcelCellSelection parses both back to move the grid focus.
        /// </summary>
        private class ListViewLog
        {
            /// <summary>
            /// string 으로 설정된 날짜 및 시간
            /// </summary>
            public string logDateTime { get; set; }
            /// <summary>
            /// 출력할 메시지
            /// </summary>
            public string logMessage { get; set; }
            /// <summary>
            /// 엑셀 행 번호
            /// </summary>
            public string logExcelRow { get; set; }
            /// <summary>
            /// 엑셀 열 번호
            /// </summary>
            public string logExcelColumn { get; set; }
            /// <summary>
            /// 엑셀 열의 헤더 명칭
            /// </summary>
            public string logHeaderCaption { get; set; }
            /// <summary>
            /// Format : [DateTime] (RowIndex, HeaderCaption :) Message
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Only entries with a row get the location prefix: row "5" with caption "Qty"
                // gives "5, Qty : " before the message, while an empty row leaves just the
                // bracketed time and message. Equals is called on logExcelRow, so it must not be
                // null; both AddLog overloads always set it.
                string rowColumn = (this.logExcelRow.Equals(string.Empty)) ? string.Empty : this.logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + rowColumn + logMessage;
            }
            /// <summary>
            /// 로그에 해당하는 매핑 콤보박스의 라벨명칭
            /// </summary>
            public string logComboBoxLabel { get; set; }
        }
        /// <summary>
        /// Attached to each mapping combo box. label is matched against grid column headers by
        /// SelectComboBoxItem and is shown in log messages, and field names the slip column the
        /// combo stands for. FillComboBoxItems skips combos without a Tag, which is how mapping
        /// combos are told apart from other combos under fieldComboBoxes.
        /// </summary>
        private class ComboBoxTag
        {
            public ComboBoxTag(string _label = "", string _field = "")
            {
                this.label = _label;
                this.field = _field;
            }
            public string label { get; set; }
            public string field { get; set; }
        }

        #endregion //Local class

        /// <summary>
        /// Chooses the message in the AddLog(ImportErrorType, ...) overload. DUPLICATION, DATA,
        /// TYPE_CASTING and CLOSING_DATA put the mapped combo's label into the text and so need a
        /// combo; the others use a fixed resource text.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
            CLOSING_DATA,
            HIDDEN,
        }
        /// <summary>
        /// 도움말 웹주소
        /// </summary>
        private string m_helpAddr = "http://help.example/manage/guide_view.php?code=100";

        /// <summary>
        /// Per-user form settings: also keeps the store-field checkbox state under its own key and
        /// supplies the ID used to look up the grid settings.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, found through the form config ID and applied in InitDataGrid.
        /// </summary>
        private IConfigManager m_cfgGrid;

        // 생산엑셀가져오기에서 단가를 기재한 행의 집합
        private HashSet<DataRow> m_excelPriceRows = new HashSet<DataRow>();

        //재고 갱신 시 사용하는 단가 컬럼명
        string sColPrice = "price";

        /// <summary>
        /// Master table helper: gives the empty import table and new rows, and inserts each master
        /// row in DataImport.
        /// </summary>
        private MakeListMstTable m_dbMst;
        /// <summary>
        /// Detail table helper used for the master price update and for the lot and expiry records
        /// written after detail rows.
        /// </summary>
        private MakeListDetTable m_dbDet;

        /// <summary>
        /// Checked master rows built by BuildImportTable and consumed by DataImport; set to null
        /// when an exception ends the build.
        /// </summary>
        private DataTable m_dtImport;
        /// <summary>
        /// Stores linked to the office chosen at load, with code and name columns; FindStoreCode
        /// resolves store names from the sheet against this table.
        /// </summary>
        private DataTable m_dtStore;

        /// <summary>
        /// One-based, inclusive start of the import range, set by IsValidRange before every import.
        /// </summary>
        private int m_fromIndex;
        /// <summary>
        /// One-based, inclusive end of the range; with the range box off it equals the grid's
        /// visible row count.
        /// </summary>
        private int m_toIndex;

        //import시 생산table 에서 행으로가져오기 위한 선언
        private DataRow m_dtRowMst;
        /// <summary>
        /// BOM rows cached once per import by RefreshBomList and passed to BomListTable.GetCost_NEW
        /// for every component price.
        /// </summary>
        private DataTable m_dtTableBom;

        /// <summary>
        /// Path of the text log for the current import. LogFileEdit sets it before DataImport
        /// appends each inserted master key through AddTextLog.
        /// </summary>
        string m_sLogFileName = string.Empty;

        /// <summary>
        /// 생성자
        /// </summary>
        public MakeSlipImportUC()
        {
            // InitializeComponent must run first so the named controls exist before anything else
            // touches them.
            InitializeComponent();

            // The configuration is fetched here so it is ready when the Loaded handler passes
            // m_cfgForm to LoadedCommon.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Both helpers use BomMode.JEONG; InsertMakeDetail_Det creates its own detail helper
            // with the same mode for each component.
            m_dbMst = new MakeListMstTable(GVar.Db, BomMode.JEONG);
            m_dbDet = new MakeListDetTable(GVar.Db, BomMode.JEONG);

            m_dbDet.m_bAutoExpriation = true;
        }

        /// <summary>
        /// MakeSlipImportUC Form Loaded Event
        /// </summary>
        private void MakeSlipImport_Loaded(object sender, RoutedEventArgs e)
        {
            // Three checks run in turn: the common load routine with this form's config, the
            // view-or-use permission for this screen, and control setup. Failing any of them
            // closes the form.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
            }

            if (!GVar.Auth.GetValue("MakeSlipImportUC", AuthorityType.VIEW_OR_USE))
            {
                this.Close();
            }

            if (!InitControls()) { this.Close(); }
        }

        #region 화면 초기화 및 이벤트

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // The grid style is applied first, then the combos. A combo failure stops setup and
            // the caller closes the form. The checkbox state is set after that, so
            // StoreFieldCheckedChanged finds the store combos already filled.
            InitDataGrid();

            if (!InitComboBox()) { return false; }

            InitCheckBox();

            // [개별환경설정] 엑셀가져오기 소스파일 경로가 설정되어 있을 경우 : 불러오기 클릭시 바로 불러오기 수행
            string importPath = Properties.Settings.Default.ImportExcelPath_MakeSlip;
            // A saved path that still exists is shown in txtPath, which lets
            // MakeSlipImport_ContentRendered load it at once. A stale path is cleared from the
            // settings, so OpenFile does not start from it.
            if (File.Exists(importPath))
            {
                this.txtPath.Text = importPath;
            }
            else
            {
                Properties.Settings.Default.ImportExcelPath_MakeSlip = string.Empty;
                Properties.Settings.Default.Save();
            }

            return true;
        }

        /// <summary>
        /// 데이터그리드
        /// </summary>
        private void InitDataGrid()
        {
            // VIEW style with the grid config; the grid shows the raw sheet rows that the mapping
            // combos point into.
            this.dataGridExcel.SetMjStyle
            (
                m_cfgGrid,
                this,
                MjDataGrid.MjDataGridStyle.VIEW
            );
        }

        /// <summary>
        /// 콤보박스
        /// </summary>
        /// <returns></returns>
        private bool InitComboBox()
        {
            try
            {
                // cmbOffice
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    // The office list source differs only in the second argument, chosen by the
                    // AddonOfficesDirector option. In both cases the logged-in user's office is
                    // preselected.
                    cmbOffice.Fill(OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }
                else
                {
                    cmbOffice.Fill(OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }
                cmbOffice.SelectedValue = GVar.LoginUser.OfficeCode;

                // 제품구분 콤보박스
                List<KeyValuePair<int, string>> values = new List<KeyValuePair<int, string>>();
                // Keys 0 to 3 are the product lookup types read by BuildImportTable and matched in
                // the switches of cmbProdCmpType_SelectionChanged and FindProductCode. Key 2 is
                // the only one that also needs a norm column.
                values.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00081));
                values.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00082));
                values.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00086 + "+" + Properties.Resources.Str00083));
                values.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str00085));
                cmbProdCmpType.DisplayMemberPath = "Value";
                cmbProdCmpType.SelectedValuePath = "Key";
                cmbProdCmpType.ItemsSource = values;
                // Setting SelectedIndex here can raise cmbProdCmpType_SelectionChanged before the
                // Tags below are assigned, which is why that handler checks cmbProduct.Tag for
                // null.
                cmbProdCmpType.SelectedIndex = 0;

                // 입출고장소 콤보박스
                if (!LoadStoreData((int)cmbOffice.SelectedValue))
                {
                    // LoadStoreData fails when the office has no stores or the store query returns
                    // null. Throwing sends the resource message to the catch below, which shows it
                    // and makes InitComboBox return false.
                    throw new Exception(Properties.Resources.Str08231);
                }

                // ComboBox Tag에 할당
                cmbDealdate.Tag = new ComboBoxTag(lbDealdate.Content.ToString(), "dealdate");
                // Each label is taken from the label control beside the combo, so
                // SelectComboBoxItem preselects the sheet column whose header matches the visible
                // label. The second argument is the slip column name.
                cmbProduct.Tag = new ComboBoxTag(lbProduct.Content.ToString(), "pcode");
                cmbNorm.Tag = new ComboBoxTag(lbNorm.Content.ToString(), "norm");
                cmbQty.Tag = new ComboBoxTag(lbQty.Content.ToString(), "qty");
                cmbScode.Tag = new ComboBoxTag(lbScode.Content.ToString(), "scode");
                cmbBadqty.Tag = new ComboBoxTag(lbBadqty.Content.ToString(), "badqty");
                cmbRecyleqty.Tag = new ComboBoxTag(lbRecyleqty.Content.ToString(), "recyleqty");
                cmbPcucost.Tag = new ComboBoxTag(lbPcucost.Content.ToString(), "pcucost");
                cmbPrice.Tag = new ComboBoxTag(lbPrice.Content.ToString(), "price");
                cmbRemarks.Tag = new ComboBoxTag(lbRemarks.Content.ToString(), "remarks");


            }
            catch (Exception ex)
            {
                // Any failure above, including the store load, is shown with the form title and
                // ends setup.
                MsgBox.ShowError(ex.Message, this.Title);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 체크박스
        /// </summary>
        private void InitCheckBox()
        {
            // The flag is stored as a bool string and defaults to false. The enabled state of the
            // two store combos is then synced to it.
            this.chkUseStoreField.IsChecked = bool.Parse(m_cfgForm.GetValue("생산등록_엑셀가져오기_창고_필드지정_여부", false.ToString()));
            this.StoreFieldCheckedChanged();
        }

        /// <summary>
        /// MakeSlipImportUC Form Closing Event
        /// </summary>
        private void MakeSlipImport_Closing(object sender, ItemCancelEventArgs e)
        {
            // Hands the form config to the common closing routine.
            ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// MakeSlipImportUC Form Content Rendered Event
        /// </summary>
        private void MakeSlipImport_ContentRendered(object sender, EventArgs e)
        {
            // 이전에 [설정값으로 불러오기]된 엑셀파일이 존재할 경우, 해당 파일을 불러옴
            if (this.txtPath.Text != "")
            {
                // PerformClick goes through the refresh button's handler, so an automatic load
                // behaves exactly like pressing refresh, including the reset on failure.
                ControlsUtil.PerformClick(this.btnRefresh);
            }
        }

        /// <summary>
        /// MakeSlipImportUC Form Preview Key Down Event
        /// </summary>
        private void MakeSlipImport_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 opens a file and F5 reloads it; keys pressed with a modifier pass through
            // unhandled.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnOpen);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnRefresh);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// [불러오기] 버튼 클릭 이벤트
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Refresh runs only when a file was actually chosen, so a cancelled dialog does not
            // trigger a reload.
            if (OpenFile())
            {
                ControlsUtil.PerformClick(this.btnRefresh);
            }
        }

        /// <summary>
        /// [새로고침] 버튼 클릭 이벤트
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Two stages: InitExcelSheet rebuilds the sheet list, then LoadExcelSheet reads the
            // selected sheet. If either fails, ResetControls clears the path, sheet list, grid and
            // mapping lists. The wait cursor is restored on both paths.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            if (!InitExcelSheet())
            {
                ResetControls();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// [도움말] 버튼 클릭 이벤트
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // 도움말 페이지를 기본 웹 브라우저로 연다.
            Process.Start(m_helpAddr);
        }

        /// <summary>
        /// [생산연동] 버튼 클릭 이벤트
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // Exceptions with an empty message abort quietly: the checks have already shown their
            // own message, a declined confirmation needs none, and the catch shows only non-empty
            // messages. The order is check, confirm, build m_dtImport, set the log file name, then
            // insert.
            try
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;

                if (!IsValidControls())
                {
                    throw new Exception("");
                }

                // The confirmation shows the range and its size; from 3 to 5 reports 5 - 3 + 1 = 3
                // rows.
                if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1)) != MessageBoxResult.Yes)
                {
                    throw new Exception("");
                }

                // 검사 통과
                AddLog(Properties.Resources.Str04390);



                //엑셀 그리드의 데이터로 m_dtImport 작성
                BuildImportTable();
                AddLog(Properties.Resources.Str04388);

                // 입력행이 0일 경우 예외처리
                if (m_dtImport == null || m_dtImport.Rows.Count == 0)
                {
                    // Rows that failed the checks are already removed from m_dtImport, and a build
                    // exception leaves it null. So both an empty and a missing table stop here
                    // without touching the database.
                    throw new Exception(Properties.Resources.Str04385);
                }
                // Must run before DataImport, because AddTextLog appends to the file name set
                // here.
                LogFileEdit();

                // DB 연결 및 Import
                AddLog(Properties.Resources.Str04395);
                // DataImport shows the inserted count itself. A false result means a master
                // insert, a detail insert or an exception failed; rows already inserted are not
                // undone here.
                bool result = DataImport();
                AddLog(Properties.Resources.Str04386);
                if (!result)
                {
                    throw new Exception(Properties.Resources.Str04394);
                }
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            catch (Exception ex)
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    MsgBox.ShowInformation(ex.Message, GMod.GetApplicationProductName());
                }
            }
        }

        /// <summary>
        /// [닫기] 버튼 클릭 이벤트
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region [파일정보]

        /// <summary>
        /// txtPath PreviewKeyDown Event
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in an empty path box opens the file dialog. With text present, the common
            // focus helper runs, and the key is marked handled when MyMoveFocus returns true.
            if (this.txtPath.Text == string.Empty && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnOpen);
            }

            if (this.txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// [열기] 버튼 클릭 이벤트
        /// </summary>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            // Same as the open button, so choosing a file also triggers a reload.
            ControlsUtil.PerformClick(this.btnOpen);
        }

        /// <summary>
        /// 시트명 콤보박스 체인지 이벤트
        /// </summary>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty for the first selection after InitExcelSheet refills the list,
            // and SelectedItem is null while the list is cleared. So only a user switching sheets
            // reloads here, and btnRefresh loads the first sheet itself.
            if (e.RemovedItems.Count == 0 || this.cmbSheet == null || this.cmbSheet.SelectedItem == null)
            {
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
            }
        }

        #endregion //[파일정보]

        #region [연동정보]

        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The From and To boxes can only be edited while the range box is checked;
            // IsValidRange ignores them otherwise.
            if (this.chkRange.IsChecked == true)
            {
                this.txtFrom.IsEnabled = true;
                this.txtTo.IsEnabled = true;
            }
            else
            {
                this.txtFrom.IsEnabled = false;
                this.txtTo.IsEnabled = false;
            }
        }

        #region [로그 리스트뷰]

        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter jumps to the entry's cell, and Ctrl+A selects all. Ctrl+C and Ctrl+S copy or
            // save only the selected entries, and Delete removes the selected entries after a
            // confirmation.
            switch (e.Key)
            {
                case Key.Return:
                    ExcelCellSelection(this.listViewLog.SelectedItem as ListViewLog);
                    break;
                case Key.A:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        this.listViewLog.SelectAll();
                    }
                    break;
                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        CopyLog(false);
                    }
                    break;
                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        SaveLog(false);
                    }
                    break;
                case Key.Delete:
                    DeleteLog(false);
                    break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // On a row, the clicked element's DataContext is the log item; elsewhere the cast
            // gives null and nothing happens.
            ListViewLog _log = (e.OriginalSource as FrameworkElement).DataContext as ListViewLog;
            if (_log != null)
            {
                ExcelCellSelection(_log);
            }
        }

        /// <summary>
        /// Context Menu Event : [복사하기] 클릭 이벤트
        /// </summary>
        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            // Context menu commands pass false and act on the selected entries; the toolbar
            // buttons below pass true and act on all entries.
            CopyLog(false);
        }

        /// <summary>
        /// Context Menu Event : [로그파일 저장하기] 클릭 이벤트
        /// </summary>
        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(false);
        }

        /// <summary>
        /// Context Menu Event : [삭제하기] 클릭 이벤트
        /// </summary>
        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(false);
        }

        /// <summary>
        /// Context Menu Event : [전체선택] 클릭 이벤트
        /// </summary>
        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.listViewLog.SelectAll();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Toolbar copy: every entry, whatever the selection.
            CopyLog(true);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(true);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(true);
        }

        /// <summary>
        /// 로그 리스트뷰의 로그 선택
        /// </summary>
        /// <param name="_log">선택된 로그</param>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // General messages carry no row and cannot be located.
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                // 엑셀셀 위치 찾아가기 - Row
                int _row;
                // logExcelRow holds a one-based row number; a value that does not parse is
                // ignored.
                if (!int.TryParse(_log.logExcelRow, out _row))
                {
                    return;
                }

                // 엑셀셀 위치 찾아가기 - Column
                int _column;
                // An entry without a column still focuses its row, using the first grid column.
                if (!int.TryParse(_log.logExcelColumn, out _column))
                {
                    _column = 0;
                }

                // 예외처리 - 엑셀 행 총 길이 및 열 총 길이 초과일 경우
                if (_row > this.dataGridExcel.VisibleRowCount
                    || _column > this.dataGridExcel.Columns.Count)
                {
                    return;
                }

                // 엑셀셀 찾아가기
                this.dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(_row - 1);
                // Row handles are zero-based, hence the row minus one above. The column index is
                // used as is, because mapping combo indexes equal grid column indexes: log row
                // "5", column "3" focuses row handle 4 in Columns[3].
                this.dataGridExcel.CurrentColumn = this.dataGridExcel.Columns[_column];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, string.Empty);
            }
        }
        #endregion

        #endregion //[연동정보]

        #region [매핑정보]

        private void cmbProdCmpType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler returns early while imgNorm or the selected value is not yet available.
            if (this.imgNorm == null || this.cmbProdCmpType.SelectedValue == null)
            {
                return;
            }

            int _cmpType = (int) this.cmbProdCmpType.SelectedValue;
            switch (_cmpType)
            {
                case 0:
                    this.lbProduct.Content = Properties.Resources.Str00081;
                    break;
                case 1:
                    this.lbProduct.Content = Properties.Resources.Str00082;
                    break;
                case 2:
                    this.lbProduct.Content = Properties.Resources.Str00086;
                    break;
                case 3:
                    this.lbProduct.Content = Properties.Resources.Str00085;
                    break;
            }
            // The Tag label follows the new product label, so log messages name the current type
            // and the next FillComboBoxItems matches headers against it. The current column choice
            // is not re-selected here.
            if (this.cmbProduct.Tag != null)
            {
                (this.cmbProduct.Tag as ComboBoxTag).label = this.lbProduct.Content.ToString();
            }

            // Type 2 (name plus norm) is the only type that needs the norm column, so only it
            // switches the label image to the emphasized one.
            string _imgPath = (_cmpType == 2) ? "/Images/라벨_강조.png" : "/Images/라벨_기본.png";
            this.imgNorm.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(_imgPath, UriKind.Relative));
        }

        /// <summary>
        /// 제품구분 도움말 버튼 클릭 이벤트
        /// </summary>
        private void btnProductHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str14279);
        }

        /// <summary>
        /// 입출고장소 체크박스
        /// </summary>
        private void chkUseStoreField_Click(object sender, RoutedEventArgs e)
        {
            // The choice is saved in the form config, so InitCheckBox restores it next time.
            m_cfgForm.SetValue("생산등록_엑셀가져오기_창고_필드지정_여부", this.chkUseStoreField.IsChecked.ToString());
            this.StoreFieldCheckedChanged();
        }

        /// <summary>
        /// 입출고장소 체크박스 변경 이벤트
        /// </summary>
        private void StoreFieldCheckedChanged()
        {
            // Only one store source is active at a time: either a mapped sheet column looked up by
            // name for each row, or one fixed store from cmbBaseStore for every row.
            if (this.chkUseStoreField.IsChecked == true)
            {
                this.cmbBaseStore.IsEnabled = false;
                this.cmbScode.IsEnabled = true;
            }
            else
            {
                this.cmbBaseStore.IsEnabled = true;
                this.cmbScode.IsEnabled = false;
            }
        }

        #endregion //[매핑정보]

        #endregion //화면 초기화 및 이벤트

        #region 연동 처리

        /// <summary>
        /// 연동 전 필수값 검증
        /// </summary>
        /// <returns></returns>
        private bool IsValidControls()
        {
            // 엑셀파일 정상 여부
            if (!IsValidExcelFile())
            {
                // Checks run in order file, range, mapping. Each shows its own message, so the
                // caller only has to abort.
                return false;
            }

            // 연동 범위
            if (!IsValidRange())
            {
                return false;
            }

            // 매핑정보 필수항목
            if (!IsValidFieldComboBox())
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// 엑셀파일 정상 여부
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelFile()
        {
            // Used both before an import and before every sheet load: the file must still exist on
            // disk and a sheet must be selected.
            if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || !File.Exists(this.txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392);
                return false;
            }
            if (this.cmbSheet == null || this.cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04403);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 연동 범위 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidRange()
        {
            // Without a range, every visible grid row is imported, from 1 to VisibleRowCount.
            if (this.chkRange.IsChecked == null || this.chkRange.IsChecked == false)
            {
                this.m_fromIndex = 1;
                this.m_toIndex = this.dataGridExcel.VisibleRowCount;

                return true;
            }

            // The numeric boxes are cast to int. Both ends must lie within 1..VisibleRowCount, and
            // from must not exceed to: with 100 rows, from 10 and to 5 passes the first two checks
            // and fails the third.
            this.m_fromIndex = (int)this.txtFrom.Value;
            this.m_toIndex = (int)this.txtTo.Value;
            if (this.m_fromIndex < 1 || this.m_fromIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406);
                return false;
            }
            if (this.m_toIndex < 1 || this.m_toIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409);
                return false;
            }
            if (this.m_fromIndex > this.m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 매핑정보 필수항목 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidFieldComboBox()
        {
            // 생산일자
            if (this.cmbDealdate.SelectedIndex == 0)
            {
                // SelectedIndex 0 is the "*" item added by FillComboBoxItems, meaning no column is
                // mapped. Date, product and quantity must always be mapped.
                MsgBox.ShowInformation(Properties.Resources.Str04435);
                return false;
            }

            // 제품구분
            if (this.cmbProduct.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str14269);
                return false;
            }

            // 품명+규격 선택시 규격은 필수
            if ((int)this.cmbProdCmpType.SelectedValue == 2 && this.cmbNorm.SelectedIndex == 0)
            {
                // Norm is required only for product type 2, where the product is found by name and
                // norm together.
                MsgBox.ShowInformation(Properties.Resources.Str14270);
                return false;
            }

            // 수량
            if (this.cmbQty.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str14271);
                return false;
            }

            // 창고 - [필드지정 체크여부] 창고가 필드지정일 경우, 창고명칭 검사
            if (this.chkUseStoreField.IsChecked == true && this.cmbScode.SelectedIndex == 0)
            {
                // A store column is required only when stores come from the sheet; otherwise
                // cmbBaseStore supplies them.
                MsgBox.ShowInformation(Properties.Resources.Str14272);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 날짜 유효성 검사
        /// </summary>
        private bool IsValidDate(object obj, ref DateTime datevalue)
        {
            // DateTime 캐스팅
            DateTime _dtDate;
            // Parses the cell text with DateTime.TryParse under the current culture. The ref value
            // is written only on success, so it keeps its previous value otherwise.
            if (DateTime.TryParse(obj.ToString(), out _dtDate))
            {
                datevalue = _dtDate;
                return true;
            }
            return false;
        }

        /// <summary>
        /// MakeListMstTable import table 만들기
        /// </summary>
        private bool BuildImportTable()
        {
            // 에러발생유무 체크
            bool bError = true;

            // 생산테이블 구조 얻기
            m_dtImport = m_dbMst.GetEmptyDataTable();
            // Builds one master row per grid row in the range. Each row is checked field by field
            // and every failure is logged. Checking goes on after a failure, so one row can report
            // several problems, and the row is dropped at the end if any check failed. The price
            // row set is cleared because it is rebuilt alongside m_dtImport.
            m_excelPriceRows.Clear();

            // 프로그레스 바
            double progressMax = double.Parse(m_toIndex.ToString());
            ProgressDialog progress = new ProgressDialog();
            progress.Show(this.Owner, Properties.Resources.Str04407, progressMax);

            try
            {
                // 프로그레스 바
                int fromIndex = this.m_fromIndex - 1; //m_fromIndex는 사용자가 입력한 시작점

                int iOcode = (int)this.cmbOffice.SelectedValue;
                int iCmpType = (int)this.cmbProdCmpType.SelectedValue;

                // Both range ends are one-based and inclusive, so the zero-based loop runs from
                // m_fromIndex - 1 to m_toIndex - 1; range 3 to 5 visits grid rows 2, 3 and 4.
                for (int dtRowIdx = fromIndex; dtRowIdx < m_toIndex; dtRowIdx++)
                {
                    // 프로그레스 바
                    progress.Increase();

                    bool bRowValid = true;

                    #region [필자정보] /////////////////////////////////////////////////


                    // 신규행 가져오기
                    DataRow dr = m_dbMst.GetNewRow(m_dtImport);

                    // 생산일자 컨트롤
                    string dtValue = this.dataGridExcel.GetCellValue(dtRowIdx, this.dataGridExcel.Columns[this.cmbDealdate.SelectedIndex]).ToString();

                    DateTime dateValue = new DateTime();
                    // A date that does not parse logs a DATA error. A parsed date on or before the
                    // last closing date is rejected as closed, since Compare returns 0 for equal
                    // dates. Only a date after the closing date is written to dealdate.
                    if (!IsValidDate(dtValue, ref dateValue))
                    {
                        // 날짜 형식이 잘못되었을 경우
                        bRowValid = false;
                        AddLog(ImportErrorType.DATA, dtRowIdx, this.cmbDealdate);
                    }
                    //마감 건에 대해서 체크
                    else
                    {
                        if (DateTime.Compare(dateValue, GVar.ConfigDB.LastClosingDate) <= 0)
                        {
                            //사용자가 입력한 값이 마감일자보다 작을 경우 에러
                            bRowValid = false;
                            AddLog(Properties.Resources.MSG_DATA_CLOSED, dtRowIdx, this.cmbDealdate);
                        }
                        else
                        {
                            TableBase.ChangedAssign(dr, "dealdate", dateValue);
                        }
                    }


                    #endregion //필자정보

                    #region [품목정보] /////////////////////////////////////////////////


                    // The product column is always read; the norm column is read only for type 2
                    // and stays empty otherwise.
                    string pcodeValue = this.dataGridExcel.GetCellValue(dtRowIdx, this.dataGridExcel.Columns[this.cmbProduct.SelectedIndex]).ToString();
                    string pnormValue = string.Empty;

                    if (iCmpType == 2) //제품구분 : 품명+규격
                    {
                        pnormValue = this.dataGridExcel.GetCellValue(dtRowIdx, this.dataGridExcel.Columns[this.cmbNorm.SelectedIndex]).ToString();
                    }

                    int iPackqty;
                    int iBowlpackqty;
                    // FindProductCode logs its own errors and returns -1 when nothing or more than
                    // one product matches. The pack quantities then come back as 0 and are still
                    // passed to the box calculation below.
                    int iPcode = FindProductCode(iCmpType, pcodeValue, pnormValue, dtRowIdx, out iPackqty, out iBowlpackqty);
                    if (iPcode <= 0)
                    {
                        bRowValid = false;
                    }
                    else
                    {
                        TableBase.ChangedAssign(dr, "pcode", iPcode);
                    }

                    #endregion //품목정보

                    #region [창고정보] /////////////////////////////////////////////////

                    // iScode stays -1 only when a mapped store name fails to resolve.
                    // FindStoreCode has logged it, and the row is already marked invalid.
                    int iScode = -1;
                    if (this.chkUseStoreField.IsChecked == true) //창고 필드지정
                    {
                        string scodeValue = this.dataGridExcel.GetCellValue(dtRowIdx, this.dataGridExcel.Columns[this.cmbScode.SelectedIndex]).ToString();

                        iScode = FindStoreCode(iOcode, scodeValue, dtRowIdx);
                        if (iScode <= 0)
                        {
                            bRowValid = false;
                        }
                    }
                    else //창고 기본지정
                    {
                        iScode = (int)this.cmbBaseStore.SelectedValue;
                    }

                    if (iScode > 0)
                    {
                        TableBase.ChangedAssign(dr, "scode", iScode);
                    }

                    #endregion //창고정보

                    #region [수량정보] /////////////////////////////////////////////////

                    // 임시변수
                    double qty, badqty, recyleqty;
                    // Optional quantities start at 0, so unmapped bad and recycle columns count as
                    // zero in the comparisons below.
                    qty = badqty = recyleqty = 0;

                    // 제품수량
                    if (!double.TryParse(this.dataGridExcel.GetCellValue(dtRowIdx, this.dataGridExcel.Columns[this.cmbQty.SelectedIndex]).ToString(), out qty) || qty <= 0) //기본 : double
                    {
                        // 예외처리3 : 수량 - 형변환 실패일 경우
                        bRowValid = false;
                        // Quantity must parse and be greater than zero. On failure qty is at most
                        // 0, which turns off the bad-quantity comparison below.
                        AddLog(ImportErrorType.DATA, dtRowIdx, this.cmbQty);
                    }

                    // 불량수량
                    if (this.cmbBadqty.SelectedIndex > 0) //기본 : null
                    {
                        string badqtyValue = this.dataGridExcel.GetCellValue(dtRowIdx, this.dataGridExcel.Columns[this.cmbBadqty.SelectedIndex]).ToString();

                        if (string.IsNullOrEmpty(badqtyValue))
                        {
                            // An empty bad-quantity cell counts as 0; text that does not parse, or
                            // a negative number, is an error.
                            badqtyValue = "0"; //인식불가값이 있을 경우 에러처리위해 badqty만 0 대체
                        }

                        if (!double.TryParse(badqtyValue, out badqty) || badqty < 0)
                        {
                            // 예외처리1 : 불량수량 - 형변환 실패일 경우
                            bRowValid = false;
                            AddLog(ImportErrorType.DATA, dtRowIdx, this.cmbBadqty);
                        }
                    }

                    // 재생수량
                    if (this.cmbRecyleqty.SelectedIndex > 0) //기본 : null
                    {
                        string recyleqtyValue = this.dataGridExcel.GetCellValue(dtRowIdx, this.dataGridExcel.Columns[this.cmbRecyleqty.SelectedIndex]).ToString();

                        if (string.IsNullOrEmpty(recyleqtyValue))
                        {
                            // Same rule as the bad quantity: blank is 0, while text that does not
                            // parse or a negative number is an error.
                            recyleqtyValue = "0"; //인식불가값이 있을 경우 에러처리위해 recyleqtyValue 만 0 대체
                        }

                        if (!double.TryParse(recyleqtyValue, out recyleqty) || recyleqty < 0) //기본 : double
                        {
                            // 예외처리2 : 재생수량 - 형변환 실패일 경우
                            bRowValid = false;
                            AddLog(ImportErrorType.DATA, dtRowIdx, this.cmbRecyleqty);
                        }
                    }

                    // qty, badqty, recylqty  상호관계 예외처리
                    if (qty > 0)
                    {
                        // 예외처리4 : 불량수량이 수량 보다 크면 error
                        if (badqty > qty)
                        {
                            // Bad quantity may not exceed the produced quantity: qty 10 with
                            // badqty 12 is rejected.
                            bRowValid = false;
                            AddLog(ImportErrorType.DATA, dtRowIdx, this.cmbBadqty);
                        }
                    }
                    // 예외처리5 : 재생수량이 불량수량보다 크면 error
                    if (recyleqty > badqty)
                    {
                        // Recycled quantity may not exceed bad quantity, whatever qty is: badqty 3
                        // with recyleqty 4 is rejected. With no bad column mapped, any positive
                        // recycled quantity fails.
                        bRowValid = false;
                        AddLog(ImportErrorType.DATA, dtRowIdx, this.cmbRecyleqty);
                    }
                    // Quantities are written even on an invalid row; such rows are removed at the
                    // end of the loop.
                    TableBase.ChangedAssign(dr, "qty", qty);
                    TableBase.ChangedAssign(dr, "badqty", badqty);
                    TableBase.ChangedAssign(dr, "recyleqty", recyleqty);

                    // 박스,봉지, 낱개 계산
                    double qty_box, qty_bowl, qty_ea;
                    // GMod.CalculateQtyToBox derives qty_box, qty_bowl and qty_ea from qty using
                    // the product's packqty and bowlpackqty.
                    GMod.CalculateQtyToBox(qty, iPackqty, iBowlpackqty, out qty_box, out qty_bowl, out qty_ea);

                    TableBase.ChangedAssign(dr, "qty_box", qty_box);
                    TableBase.ChangedAssign(dr, "qty_bowl", qty_bowl);
                    TableBase.ChangedAssign(dr, "qty_ea", qty_ea);

                    #endregion //수량정보

                    #region [상세정보] /////////////////////////////////////////////////


                    // 원가단가
                    this.AssignOptionalDouble(dr, "pcucost", this.cmbPcucost, dtRowIdx, ref bRowValid);

                    // 도매단가
                    //단가가 입력돼있을 경우만 밑의 파트에 적용됨.
                    if (cmbPrice.SelectedIndex > 0)
                    {
                        // 엑셀에 단가가 기재된 행만 기록
                        if (!string.IsNullOrWhiteSpace(this.dataGridExcel.GetCellValue(dtRowIdx, this.dataGridExcel.Columns[this.cmbPrice.SelectedIndex]).ToString()))
                            m_excelPriceRows.Add(dr);
                    }
                    // A row enters m_excelPriceRows only when the price column is mapped and its
                    // cell is not blank. InsertMakeDetail later skips the master price update for
                    // exactly those rows, so a price from the sheet is not overwritten. A blank
                    // price cell still assigns 0 here through AssignOptionalDouble.
                    this.AssignOptionalDouble(dr, "price", this.cmbPrice, dtRowIdx, ref bRowValid);


                    // 원가 재계산
                    double pcucost = GMod.ConvertToDouble(dr["pcucost"]);
                    // Total cost is quantity times unit cost: 10 × 2.5 = 25. When the cost column
                    // is unmapped, the row's existing pcucost value is used.
                    TableBase.ChangedAssign(dr, "pccost", qty * pcucost);

                    // 비고
                    string remarks = string.Empty;
                    if (this.cmbRemarks.SelectedIndex > 0) //기본 : null
                    {
                        remarks = this.dataGridExcel.GetCellValue(dtRowIdx, this.dataGridExcel.Columns[this.cmbRemarks.SelectedIndex]).ToString();
                        if (remarks.Length > 100)
                        {
                            // Remarks longer than 100 characters are cut to 100 and a note with
                            // the one-based row number is logged; the row stays valid.
                            remarks = remarks.Substring(0, 100);
                            AddLog(string.Format(Properties.Resources.Str14273, dtRowIdx + 1));
                        }
                    }
                    TableBase.ChangedAssign(dr, "remarks", remarks);

                    // 사무소
                    TableBase.ChangedAssign(dr, "ocode", iOcode);

                    // 공정
                    TableBase.ChangedAssign(dr, "line_code", 1);

                    // 생산 등록에서 관리하지 않는 값
                    TableBase.ChangedAssign(dr, "maketype", 0);
                    TableBase.ChangedAssign(dr, "makemode", 0);
                    // These are fixed at 0. InsertMakeDetail reads bomtype and bomtype_seq back
                    // from the row to choose which BOM to expand.
                    TableBase.ChangedAssign(dr, "bomtype", 0);
                    TableBase.ChangedAssign(dr, "bomtype_seq", 0);

                    // 담당자
                    TableBase.ChangedAssign(dr, "data_creator", GVar.LoginUser.UserCode);
                    // Both creator and updater are the logged-in user.
                    TableBase.ChangedAssign(dr, "data_updater", GVar.LoginUser.UserCode);

                    #endregion //상세정보

                    // 예외처리 - row단위
                    if (bRowValid == false)
                    {
                        // An invalid row is taken out of both m_dtImport and the price set, so
                        // DataImport and the price check never see it. bError turns false, but the
                        // build goes on with the next row.
                        bError = false;
                        m_dtImport.Rows.Remove(dr);
                        m_excelPriceRows.Remove(dr);
                    }
                }


            }
            catch (Exception ex)
            {
                // 예외처리 - custom Exception
                bError = false;
                // An unexpected exception discards the whole table; btnImport then stops on the
                // null table.
                m_dtImport = null;
                MsgBox.ShowInformation(ex.Message);
            }

            // The progress dialog is closed on both the normal and the exception path.
            progress.Close();
            return bError;
        }

        /// <summary>
        /// 엑셀의 열 중 Optional한 항목을 값으로 변환하여 대상 데이터 행에 할당한다.
        /// Optional : 사용자가 선택적으로 연동 가능한 항목
        /// </summary>
        /// <param name="_row">대상 데이터행</param>
        /// <param name="_field">대상 필드</param>
        /// <param name="_cmb">연동 항목 콤보박스</param>
        /// <param name="_rowIdx">엑셀의 데이터행 Index</param>
        /// <param name="_rowValid">False일 경우 Import하지 않음</param>
        private void AssignOptionalDouble(DataRow _row, string _field, MjComboBox _cmb, int _rowIdx, ref bool _rowValid)
        {
            // An unmapped column leaves the field untouched, keeping whatever the new row already
            // held.
            if (_cmb.SelectedIndex <= 0) //기본 : null
            {
                return;
            }

            string _value = this.dataGridExcel.GetCellValue(_rowIdx, this.dataGridExcel.Columns[_cmb.SelectedIndex]).ToString();

            if (string.IsNullOrEmpty(_value))
            {
                // Blank becomes 0, so an empty optional cell is accepted; any other text must
                // parse as a non-negative number.
                _value = "0"; //인식불가값이 있을 경우 에러처리위해 기본값 0 대체
            }

            double doubleValue;
            if (!double.TryParse(_value, out doubleValue) || doubleValue < 0) //기본 : double
            {
                // A bad value marks the row invalid, logs a DATA error for this column and leaves
                // the field unassigned.
                _rowValid = false;
                AddLog(ImportErrorType.DATA, _rowIdx, _cmb);

                return;
            }

            TableBase.ChangedAssign(_row, _field, doubleValue);
        }

        /// <summary>
        /// 제품구분의 코드 값 찾기
        /// </summary>
        /// <param name="_cmpType">기준이 되는 제품 항목</param>
        /// <param name="_val">제품명을 특정할 수 있는 값</param>
        /// <param name="_norm">제품 규격</param>
        /// <param name="_rowIdx">엑셀의 행 인덱스</param>
        /// <param name="_packqty">제품 수량 당 박스 포장 개수</param>
        /// <param name="_bowlpackqty">제품 수량 당 봉지 포장 개수</param>
        /// <returns></returns>
        private int FindProductCode(int _cmpType, string _val, string _norm, int _rowIdx, out int _packqty, out int _bowlpackqty)
        {
            // The out values are set to 0 first, so callers get 0 on every failure path.
            _packqty = 0;
            _bowlpackqty = 0;

            //
            //### 제품구분
            //	[품목코드]
            //	[바코드]
            //	[품명+규격]
            //	[보조코드]
            //

            string sql = "SELECT code, packqty, bowlpackqty FROM product_m WHERE hidden = 0 AND set_yn NOT IN (1,2) AND ";
            // Hidden products and those with set_yn 1 or 2 are never matched. The type picks the
            // lookup column: 0 is code1, 1 is pce_bcode1, 2 is name and norm together, 3 is code2.
            // Values pass through GMod.CnvSQLData before quoting, and an unknown type returns -1
            // without logging.
            switch (_cmpType)
            {
                case 0: //품목코드
                    sql += "code1 = '" + GMod.CnvSQLData(_val, false) + "'";
                    break;
                case 1: //바코드
                    sql += "pce_bcode1 = '" + GMod.CnvSQLData(_val, false) + "'";
                    break;
                case 2: //품명+규격
                    sql += "name = '" + GMod.CnvSQLData(_val, false) + "' AND norm = '" + GMod.CnvSQLData(_norm, false) + "'";
                    break;
                case 3: //보조코드
                    sql += "code2 = '" + GMod.CnvSQLData(_val, false) + "'";
                    break;
                default:
                    return -1;
            }

            DataTable _dt = GVar.Db.GetDataTable(sql, true, false);
            //검색결과 0건일 경우
            if (_dt == null || _dt.Rows.Count == 0)
            {
                // No match is logged against the product column.
                AddLog(Properties.Resources.Str14274, _rowIdx, this.cmbProduct);
                return -1;
            }
            //검색결과 2건 이상일 경우
            if (_dt.Rows.Count > 1)
            {
                // Several matches are also an error, so an ambiguous barcode or name fails rather
                // than picking one.
                AddLog(Properties.Resources.Str14275, _rowIdx, this.cmbProduct);
                return -1;
            }

            _packqty = GMod.ConvertToInt(_dt.Rows[0]["packqty"]);
            _bowlpackqty = GMod.ConvertToInt(_dt.Rows[0]["bowlpackqty"]);

            // With exactly one match, its pack quantities and code are returned.
            return GMod.ConvertToInt(_dt.Rows[0]["code"]);
        }

        /// <summary>
        /// 창고명칭으로 코드 값 찾기
        /// </summary>
        /// <param name="_ocode">사무소 코드</param>
        /// <param name="_storeName">창고명칭</param>
        /// <param name="_rowIdx">엑셀의 행 인덱스</param>
        private int FindStoreCode(int _ocode, string _storeName, int _rowIdx)
        {
            // 예외처리1 : Empty 일 경우
            if (string.IsNullOrEmpty(_storeName))
            {
                // A blank store cell is a DATA error for the store column.
                AddLog(ImportErrorType.DATA, _rowIdx, this.cmbScode);
                return -1;
            }

            // 예외처리2 : 창고 테이블에 존재하지 않는 데이터일 경우
            int cnt = 0;
            int retval = -1;
            // Compares names exactly against every cached store and counts the matches. retval
            // keeps the last match, which is returned only when the count is one.
            for (int i = 0; i < m_dtStore.Rows.Count; i++)
            {
                if (m_dtStore.Rows[i]["name"].ToString() == _storeName)
                {
                    cnt++;
                    retval = GMod.ConvertToInt(m_dtStore.Rows[i]["code"]);
                }
            }
            if (cnt == 0)
            {
                // 일치하는 항목이 없을 경우, 오류
                AddLog(Properties.Resources.Str14276, _rowIdx, this.cmbScode);
                return -1;
            }

            // 예외처리3 : 중복된 경우
            if (cnt > 1)
            {
                // 일치하는 항목이 여러 개일 경우, 오류
                AddLog(Properties.Resources.Str14277, _rowIdx, this.cmbScode);
                return -1;
            }

            return retval;
        }

        /// <summary>
        /// 입출고장소 콤보박스(기본: IsEnabled False[선택불가]) 데이터 불러오기
        /// </summary>
        /// <param name="_iOcode">사무소 코드</param>
        private bool LoadStoreData(int _iOcode)
        {
            // 예외처리 : 사무소가 이용하고 있는 장소만 불러오기
            this.cmbBaseStore.Fill(StoreHousesTable.GetFillComboBoxData(_iOcode), FillComboBoxUtil.TopItemType.NONE);
            // The base store combo is filled for the office first, and an office without stores
            // fails the load.
            if (this.cmbBaseStore.Items.Count == 0)
            {
                return false;
            }
            this.cmbBaseStore.SelectedIndex = 0;

            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT s.code, s.name FROM storehouses s");
            // m_dtStore holds only stores linked to the office through office_x_storehouse that
            // are not hidden, ordered by code.
            sql.AppendFormat(" INNER JOIN office_x_storehouse os ON (os.scode = s.code AND os.ocode = {0})", _iOcode);
            sql.Append(" WHERE s.hidden = 0");
            sql.Append(" ORDER BY s.code");

            if (m_dtStore != null)
            {
                // The previous store table is disposed before it is replaced.
                m_dtStore.Dispose();
            }
            m_dtStore = GVar.Db.GetDataTable(sql.ToString(), true, false);

            if (m_dtStore == null)
            {
                // A failed query makes the load fail, even though the combo was already filled.
                return false;
            }

            return true;
        }




        /// <summary>
        /// MakeListMstTable Import/Update
        /// </summary>
        /// <returns></returns>
        private bool DataImport()
        {
            // 에러발생유무 체크
            bool bError = true;

            //bomlist cacheing 처리
            RefreshBomList();

            // 프로그레스 바
            double progressMax = m_dtImport.Rows.Count;
            // The BOM cache is refreshed once before this loop, so every component price in this
            // import uses the same snapshot.
            ProgressDialog progress = new ProgressDialog();
            progress.Show(this.Owner, Properties.Resources.Str04407, progressMax);
            int iCount = 0; //등록한 갯수 세기

            try
            {
                // Each row is handled on its own: the master is inserted, then its details. A
                // failing row logs and turns the result false, but the loop goes on.
                for (int dtRowIdx = 0; dtRowIdx < progressMax; dtRowIdx++)
                {
                    // 프로그레스 바
                    progress.Increase();

                    DataRow dr = m_dtImport.Rows[dtRowIdx];

                    // InsertMakeDetail, InsertMakeDetail_Det and MstPriceRenew read the current
                    // master from this field, so it must be set before the insert call.
                    m_dtRowMst = dr; //생산테이블행 세팅

                    // 수불 데이터 입력
                    if (!m_dbMst.InsertRow(dr, false))
                    {
                        // The logged position is m_fromIndex + dtRowIdx - 1, which AddLog shows as
                        // m_fromIndex + dtRowIdx. dtRowIdx counts rows of m_dtImport, which holds
                        // only rows that passed the checks.
                        AddLog(ImportErrorType.DB_INSERT, m_fromIndex + dtRowIdx - 1);
                        bError = false;
                    }
                    else //생산 상세 입력
                    {
                        // Passes false so no wait dialog opens over the progress dialog. The
                        // method reads midx from the master row after the insert above.
                        if (InsertMakeDetail(false) == false)
                        {
                            // insert make detail failed.
                            AddLog(Properties.Resources.Str14278, m_fromIndex + dtRowIdx - 1);
                            bError = false;
                        }

                        // The count includes every master insert that succeeded, whether or not
                        // its details succeeded. Each such master is written to the text log with
                        // its key and creation time.
                        ++iCount;
                        AddTextLog(dr[m_dbMst.KeyField].ToString(), dr["data_created"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // 예외처리 - custom Exception
                bError = false;
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    MsgBox.ShowInformation(ex.Message);
                }
            }

            progress.Close();

            // The summary with the inserted count is shown on every path, including after an
            // exception.
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04524, iCount), GMod.GetApplicationProductName());

            return bError;
        }

        /// <summary>
        /// 최신버전 bomlist 임시참조
        /// </summary>
        private void RefreshBomList()
        {
            string sql = string.Empty;
            // Caches the BOM type 0, sequence 0 rows of visible products, with the buy price of
            // a.pcode for the logged-in user's office. BomListTable.GetCost_NEW reads this table
            // for component costs.
            sql = "SELECT a.bomtype, a.pcode, a.pscode, a.qty, a.seq, d.buyprice ";
            sql += " FROM bomlist AS a ";
            sql += " INNER JOIN product_m AS m ON a.pcode = m.code";
            sql += " INNER JOIN product_d AS d on m.code=d.pcode and d.ocode=" + GVar.LoginUser.OfficeCode.ToString();
            sql += " WHERE a.bomtype = 0 AND a.seq = 0";
            sql += " AND m.hidden = 0";

            m_dtTableBom = GVar.Db.GetDataTable(sql, true, false);
        }

        /// <summary>
        /// 생산 물품 내역 입력
        /// </summary>
        /// <param name="bWaitView"></param>
        /// <returns></returns>
        private bool InsertMakeDetail(bool bWaitView = true)
        {
            string sql = string.Empty;

            string sPcode = string.Empty;
            int iBomType = 0;
            int iBomTypeSeq = 0;
            double dQty = 0.0;
            int iMidx = -1;

            WaitDialog wd = null;

            DataTable dtTableBomLoop = null;

            // Reads the current master's product, quantity, midx and BOM selectors. Without a
            // master there is nothing to expand, and the call counts as success.
            if (null != m_dtRowMst)
            {
                sPcode = m_dtRowMst["pcode"].ToString();
                dQty = double.Parse(m_dtRowMst["qty"].ToString());
                iMidx = int.Parse(m_dtRowMst["midx"].ToString());
                iBomType = int.Parse(m_dtRowMst["bomtype"].ToString());
                iBomTypeSeq = int.Parse(m_dtRowMst["bomtype_seq"].ToString());
            }
            else //생산 마스터 테이블 값 없음
            {
                return true;
            }

            // Selects the components (pscode) of the master product's BOM with their product data,
            // their stock presence for the master's office and store, and a buy price. stock_pcode
            // is 0 when no stock_current row exists, which later routes the component to a stock
            // insert instead of an update.
            sql = "SELECT";
            sql += " a.pscode AS pcode, a.qty,";
            sql += " p.code1 AS pcode1,";
            sql += " p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty,";
            sql += " p.unit, p.name AS pname, p.norm AS pnorm, '' as remarks, p.ptype";
            sql += " , p.set_yn ";

            //기준 사무소명 - 재고공유 전사재고 사용시 select pcode를 전체 사무소 중 임의 지정
            if (GVar.ConfigDB.OptUseStockShare == true) //재고공유
            {
                // With stock sharing the select is grouped by the GROUP BY added below, so the
                // stock pcode has to be aggregated with max().
                sql += " , ifnull(max(s.pcode), 0) AS stock_pcode ";
            }
            else
            {
                sql += " , ifnull(s.pcode, 0) AS stock_pcode ";
            }

            // Components whose product type has halfprod_yn = 1 take the sum from subquery z; all
            // others use their own buy price for the office.
            sql += " , case when ifnull(t.halfprod_yn, 0) = 1 then ifnull(z.buyprice, 0) else ifnull(d.buyprice, 0) end as buyprice";
            sql += " , a.scode";
            sql += " FROM bomlist AS a";
            sql += " INNER JOIN product_m AS p ON a.pscode = p.code";
            sql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + int.Parse(m_dtRowMst["ocode"].ToString());
            sql += string.Format(" LEFT JOIN stock_current AS s ON a.pscode = s.pcode AND s.ocode = {0} AND s.scode = {1} ", m_dtRowMst["ocode"], m_dtRowMst["scode"]);
            sql += " LEFT JOIN(SELECT b.pcode, sum(d.buyprice * b.qty) AS buyprice";
            sql += " FROM bomlist AS a";
            sql += " INNER JOIN bomlist AS b ON a.pscode = b.pcode";
            sql += " INNER JOIN product_m AS m ON b.pscode = m.code";
            sql += " INNER JOIN product_d AS d ON b.pscode = d.pcode";
            sql += " WHERE a.pcode =" + sPcode;
            sql += " AND d.ocode =" + int.Parse(m_dtRowMst["ocode"].ToString());
            sql += " AND a.bomtype = " + iBomType.ToString() + " AND a.seq = " + iBomTypeSeq.ToString();
            // Subquery z expands each component one level further, using each sub-BOM's lowest
            // bomtype and, within that, its lowest seq. Sub-components of 2 units at 300 and 1
            // unit at 100 give 2 × 300 + 1 × 100 = 700.
            sql += " AND b.bomtype = (SELECT MIN(x.bomtype) FROM bomlist AS x WHERE x.pcode = b.pcode)";
            sql += " AND b.seq = (SELECT MIN(y.seq) FROM bomlist AS y WHERE y.pcode = b.pcode AND y.bomtype = b.bomtype)";
            sql += " GROUP BY a.pcode, b.pcode";
            sql += " ) AS z ON a.pscode = z.pcode";
            sql += " INNER JOIN product_type AS t ON p.prod_type = t.code ";
            sql += " WHERE";
            sql += " a.bomtype = " + iBomType.ToString();
            sql += " AND a.seq = " + iBomTypeSeq.ToString();
            sql += " AND a.pcode = " + sPcode;
            sql += " AND p.hidden = 0";

            if (GVar.ConfigDB.OptUseStockShare == true) //재고공유
            {
                sql += " GROUP BY a.pscode, a.qty, p.code1, p.code2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.name, p.norm, d.buyprice, p.ptype , p.set_yn ";
            }

            sql += " ORDER BY a.pscode ASC";

            dtTableBomLoop = GVar.Db.GetDataTable(sql, true, false);

            // A failed query or a BOM with no components writes nothing and still reports success.
            if (null == dtTableBomLoop)
            {
                return true;
            }

            if (0 == dtTableBomLoop.Rows.Count)
            {
                return true;
            }

            if (true == bWaitView)
            {
                // The wait dialog is optional; every return path below closes it when it exists.
                wd = new WaitDialog(this.Owner, Properties.Resources.Str08346);
            }

            string sQueryForChangeOfBancho = string.Empty;

            // Index 0 collects detail VALUES tuples, index 1 stock CASE fragments for components
            // that already have stock, and index 2 stock insert tuples for those that do not.
            // InsertMakeDetail_Det returns one of each per component, with empty strings where one
            // does not apply.
            string[] queryArray = {"", "", ""}; //000: detail import, 001: stock update, 010: stock insert

            string[] queryArrayTemp = {"", "", ""};

            for (int i = 0; i < dtTableBomLoop.Rows.Count; ++i)
            {
                DataRow nRow = dtTableBomLoop.Rows[i];

                queryArrayTemp = InsertMakeDetail_Det(iMidx, dQty, nRow, i);

                queryArray[0] += queryArrayTemp[0];
                queryArray[1] += queryArrayTemp[1];
                queryArray[2] += queryArrayTemp[2];

                // Component codes are collected with a trailing comma, e.g. "12,15,". The stock
                // update trims it for its IN list, and the repair loop skips the empty last piece.
                sQueryForChangeOfBancho += (nRow["pcode"].ToString() + ",");
            }

            //생산상세 import
            StringBuilder detailImport = new StringBuilder();
            detailImport.Append("INSERT INTO ")
                .Append("makelist_d")
                .Append("(midx, seq, pcode, ocode, scode, unitqty, qty, badqty, recyleqty, price, data_created, data_creator, data_updater) VALUES ");
            detailImport.Append(queryArray[0]);
            // Each tuple ends with a comma, so the last character is dropped to end the statement.
            detailImport.Length -= 1;

            // A negative result from ExecuteNonQuery counts as failure. Detail rows are written in
            // one statement before any stock change.
            if (GVar.Db.ExecuteNonQuery(detailImport.ToString()) < 0)
            {
                if (null != wd)
                {
                    wd.Close();
                }
                return false; //insert 실패
            }
            //생산마스터테이블 price 값 갱신 : 엑셀에서 단가를 기재하지 않은 행만 갱신
            if (m_dtRowMst == null || !m_excelPriceRows.Contains(m_dtRowMst))
            {
                // UpdateMastPrice runs only for rows without a sheet price, so a price taken from
                // Excel is kept. Membership is by row instance, which works because
                // m_excelPriceRows holds the same DataRow objects as m_dtImport.
                m_dbDet.UpdateMastPrice(iMidx, sColPrice);
            }

            // 재고 수량 변경
            if (queryArray[1].Length > 0)
            {
                StringBuilder stockUpdate = new StringBuilder();
                // Builds UPDATE stock_current SET qty = CASE <fragments> ELSE qty END, so each
                // fragment from _Stock_Update stands as a branch of the CASE, and rows matching
                // none keep their quantity. The WHERE limits the statement to this BOM's
                // components.
                stockUpdate.Append(string.Format("UPDATE {0} SET qty = CASE", "stock_current"));
                stockUpdate.Append(queryArray[1]);
                stockUpdate.Append(" ELSE qty END");
                stockUpdate.Append(" WHERE pcode IN (" + sQueryForChangeOfBancho.TrimEnd(',') + ")");

                if (GVar.Db.ExecuteNonQuery(stockUpdate.ToString()) < 0)
                {
                    if (null != wd)
                    {
                        wd.Close();
                    }
                    return false;
                }
            }

            // 재고 정보 없는 항목 추가
            if (queryArray[2].Length > 0)
            {
                StringBuilder stockInsert = new StringBuilder();
                stockInsert.Append("INSERT INTO ")
                    .Append("stock_current")
                    .Append("(pcode, ocode, scode, qty) VALUES ");
                stockInsert.Append(queryArray[2]);
                // Insert tuples also end with a separator, which is removed before running.
                stockInsert.Length -= 1;

                if (GVar.Db.ExecuteNonQuery(stockInsert.ToString()) < 0)
                {
                    if (null != wd)
                    {
                        wd.Close();
                    }
                    return false;
                }
            }

            //자동출고가 설정 되 있을 경우 
            if (GVar.ConfigDB.AddonLotManage
                 && GVar.ConfigDB.GetValue("로트번호_자동출고", "0").ToString() == "1")
            {
                //start lot manage
                sql = "SELECT a.* FROM makelist_d AS a WHERE a.midx = " + iMidx.ToString();
                // With lot management on and its automatic issue option set to "1", each detail
                // row just written for this midx is read back and passed to InsertProduct_Lotcode.
                DataTable dt = GVar.Db.GetDataTable(sql, true, false);
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            m_dbDet.InsertProduct_Lotcode(GVar.Db, dr);
                        }
                    }
                    dt.Dispose();
                }
                //end lot manage
            }

            //소비기한 사용
            if (GVar.ConfigDB.AddonExpriation && GVar.ConfigDB.GetValue("소비기한_자동출고", "0").ToString() == "1")
            {
                // The expiry option works the same way: the detail rows are read back by midx and
                // each is passed to InsertProduct_Expriation.
                sql = "SELECT a.* FROM makelist_d AS a WHERE a.midx = " + iMidx.ToString();
                DataTable dt = GVar.Db.GetDataTable(sql, true, false);
                if (dt != null)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        m_dbDet.InsertProduct_Expriation(GVar.Db, dr);
                    }
                    dt.Dispose();
                }
            }

            //생산마스터 가격
            MstPriceRenew();

            //소모품이 있음.
            if (sQueryForChangeOfBancho != string.Empty)
            {
                //하자접수 등록
                string[] sArray = sQueryForChangeOfBancho.Split(',');
                // Repair entries are added per component code with the master's deal date as
                // yyyy-MM-dd. Pieces that do not convert to a positive number, such as the empty
                // one after the final comma, are skipped.
                for (int i = 0; i < sArray.Length; ++i)
                {
                    if (GMod.ConvertToInt(sArray[i]) > 0)
                    {
                        RepairListTable.InsertList(GVar.Db, 4, GMod.ConvertToInt(sArray[i]),
                            ((DateTime)m_dtRowMst["dealdate"]).ToString("yyyy-MM-dd"), false);
                    }
                }
            }
            if (null != wd)
            {
                wd.Close();
            }

            return true;
        }

        /// <summary>
        /// 생산슬립 BOM 상세 내역 입력
        /// </summary>
        /// <returns>[0] 상세 입력값, [1] 재고 수정 구문, [2] 재고 추가 값</returns>
        private string[] InsertMakeDetail_Det(int _iMidx, double _qty, DataRow _nRow, int _i)
        {
            string[] returnString = {"", "", ""};

            double doubleQty = 0.0D;
            double price = 0.0D;

            // Detail quantity is the master quantity times the component's unit quantity: 10
            // produced at 0.5 per unit gives 5.
            doubleQty = _qty * double.Parse(_nRow["qty"].ToString());
            // The cost comes first from the cached BOM table; only when it is 0 does the buy price
            // from the component query apply.
            price = BomListTable.GetCost_NEW(m_dtTableBom, _nRow["pcode"].ToString(), int.Parse(_nRow["ptype"].ToString()), 1, 0);

            if (price == 0)
            {
                price = (double)_nRow["buyprice"];
            }

            // 행 추가
            MakeListDetTable mDetTable = new MakeListDetTable(GVar.Db, BomMode.JEONG);
            // A fresh detail helper and row are made per component. badqty and recyleqty are not
            // set here, so the tuple carries whatever the new row holds for them.
            DataTable detInsertTable = mDetTable.GetEmptyDataTable();
            DataRow detInserRow = mDetTable.GetNewRow(detInsertTable);

            detInserRow["midx"] = _iMidx;
            detInserRow["pcode"] = _nRow["pcode"];
            detInserRow["ocode"] = m_dtRowMst["ocode"];

            // A PC-level option issues components from their own BOM store instead of the master's
            // store.
            bool bUseDetailStore = Convert.ToBoolean(GVar.ConfigPC.GetValue("생산등록_BOM내역창고로출고처리", "False"));
            
            if (bUseDetailStore)
            {
                detInserRow["scode"] = _nRow["scode"];
            }
            else
            {
                detInserRow["scode"] = m_dtRowMst["scode"];
            }


            detInserRow["unitqty"] = _nRow["qty"];
            detInserRow["qty"] = doubleQty;
            detInserRow["price"] = price;

            detInserRow["data_creator"] = GVar.LoginUser.UserCode;
            detInserRow["data_updater"] = GVar.LoginUser.UserCode;

            // A row that fails IsValidInput adds no detail tuple and no stock change; the caller
            // still adds its code to the component list.
            if (!mDetTable.IsValidInput(SaveMode.ADDNEW, detInserRow))
            {
                return returnString;
            }

            bool bMidInsert = mDetTable._IsMidInsertedRow(detInserRow);
            // The sequence is the component's one-based position in the ordered query result.
            int newSeq = 1 + _i;
            if (newSeq <= 0)
            {
                return returnString;
            }

            if (bMidInsert)
            {
                mDetTable._InsertMidRow(newSeq, detInserRow);
            }

            // make update string
            StringBuilder sb_det = new StringBuilder();
            // The tuple order matches the column list of the INSERT in InsertMakeDetail;
            // data_created is set by NOW() on the database server.
            sb_det.Append("(")
                .Append(detInserRow["midx"])
                .Append(", ")
                .Append(newSeq)
                .Append(", ")
                .Append(detInserRow["pcode"])
                .Append(", ")
                .Append(detInserRow["ocode"])
                .Append(", ")
                .Append(detInserRow["scode"])
                .Append(", ")
                .Append(detInserRow["unitqty"])
                .Append(", ")
                .Append(detInserRow["qty"])
                .Append(", ")
                .Append(detInserRow["badqty"])
                .Append(", ")
                .Append(detInserRow["recyleqty"])
                .Append(", ")
                .Append(detInserRow["price"])
                .Append(", ")
                .Append("NOW(), ")
                .Append(detInserRow["data_creator"])
                .Append(", ")
                .Append(detInserRow["data_updater"])
                .Append("),");
            returnString[0] = sb_det.ToString();

            // A component with an existing stock row produces an update fragment, any other an
            // insert tuple. The set_yn 1 flag and the price column name are passed along.
            if (GMod.ConvertToInt(_nRow["stock_pcode"]) > 0)
            {
                // row is for update               
                returnString[1] = mDetTable._Stock_Update(detInserRow, true, GMod.ConvertToInt(_nRow["set_yn"]) == 1, sColPrice);
            }
            else
            {
                // row is for insert
                returnString[2] = mDetTable._Stock_Update(detInserRow, false, GMod.ConvertToInt(_nRow["set_yn"]) == 1, sColPrice);
            }

            return returnString;
        }

        /// <summary>
        /// 생산슬립마스터테이블 가격 갱신
        /// </summary>
        private void MstPriceRenew()
        {
            //운영파라메터 : 실시간원가표시 -> 생산등록>생산레시피 가격 DB가 아닌 동적으로 변하여 디비값 갱신 무방비
            if (GVar.ConfigPC.GetValue("실시간원가표시", "False") == "True")
            {
                // When real-time cost display is set to exactly "True", the stored price is left
                // alone.
                return;
            }

            string sql = string.Empty;
            string sPrice = string.Empty;

            // A midx of 0 means no saved master, so there is nothing to read.
            if (m_dtRowMst != null
                && m_dtRowMst["midx"].ToString() != "0")
            {
                //생산 마스터 테이블 price 값 리프레시
                sql = "SELECT a.price FROM makelist_m AS a WHERE a.midx = " + m_dtRowMst["midx"].ToString();
                // The string from ExecuteScalar is parsed back into the master row, and an empty
                // result keeps the old value. AcceptChanges marks the row unchanged, so the
                // refreshed price is not treated as a pending edit.
                sPrice = GVar.Db.ExecuteScalar(sql);

                //쿼리 실행 실패하였을 경우 기존 수치 유지
                if (sPrice != "")
                {
                    m_dtRowMst["price"] = double.Parse(sPrice);
                    m_dtRowMst.AcceptChanges();
                }
            }
        }

        #endregion //연동 처리

        #region 엑셀 파일 및 로그

        /// <summary>
        /// [열기] 버튼 클릭시 발생하는 이벤트
        /// </summary>
        /// <returns></returns>
        private bool OpenFile()
        {
            string sFolderPath = string.Empty;
            try
            {
                Microsoft.Win32.OpenFileDialog _ofd = new Microsoft.Win32.OpenFileDialog();
                // The dialog starts at the desktop when no path was saved, and at the saved file's
                // folder when that file still exists. Otherwise the stale setting is cleared and
                // the dialog's default folder applies.
                sFolderPath = Properties.Settings.Default.ImportExcelPath_MakeSlip;

                if (sFolderPath == "")
                {
                    _ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (File.Exists(sFolderPath))
                {
                    _ofd.InitialDirectory = Path.GetDirectoryName(sFolderPath);
                }
                else
                {
                    Properties.Settings.Default.ImportExcelPath_MakeSlip = string.Empty;
                    Properties.Settings.Default.Save();
                }

                _ofd.DefaultExt = ".xls";
                _ofd.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";
                // Cancel or close returns false, so the caller does not reload.
                bool? bDialog = _ofd.ShowDialog();
                if (bDialog == false || bDialog == null)
                {
                    return false;
                }
                if (!File.Exists(_ofd.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                //불러오기 성공시 사용자가 지정한 값 path에 값을 넣어준다.
                this.txtPath.Text = _ofd.FileName;

                //이후 엑셀경로를 환경설정값에 기록
                //path가 공백을 가지지 않을 경우에만 환경설정값에 기록
                if (this.txtPath.Text != "" || this.txtPath.Text != string.Empty)
                {
                    // The chosen file is remembered, so InitControls can show it next time and
                    // ContentRendered then loads it.
                    Properties.Settings.Default.ImportExcelPath_MakeSlip = this.txtPath.Text;
                    Properties.Settings.Default.Save();
                }

            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                // Any dialog or settings exception resets the screen.
                ResetControls();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the sheet combo from the workbook's OLE DB table schema. Each item's key is the
        /// full OLE DB table name used in queries, and its value is the display name. The
        /// connection is disposed in finally on every path.
        /// </summary>
        private bool InitExcelSheet()
        {
            OleDbConnection _connect = null;

            try
            {
                // 파일 경로의 정상적이지 않을 경우
                if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || !File.Exists(this.txtPath.Text))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392);
                    return false;
                }
                _connect = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text));
                _connect.Open();

                DataTable _worksheetsTable = _connect.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (_worksheetsTable == null)
                {
                    _connect.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                //combobox에 적용되는 item DisplayMemberPath="Value" SelectedValuePath="Key"
                this.cmbSheet.Items.Clear();
                this.cmbSheet.DisplayMemberPath = "Value";
                this.cmbSheet.SelectedValuePath = "Key";

                // 워크시트 추가
                for (int i = 0; i < _worksheetsTable.Rows.Count; ++i)
                {
                    // 기본 함수[CountIf(), Product(), Sum(), ...]가 존재하지 않는 일반 시트일 경우
                    string[] select = _worksheetsTable.Rows[i]["TABLE_NAME"].ToString().Split('$');
                    // TABLE_NAME is split at '$'. The part before it is the sheet name; the part
                    // after it is checked for filter and print-title names, which are skipped. A
                    // plain sheet like "'My Sheet$'" splits into "'My Sheet" and "'".
                    if (((select.Length > 1) && ((select[1].Contains("FilterDatabase") == true) || (select[1].Contains("Print_Titles") == true))) == false)
                    {
                        // 빈 워크시트는 내부 텍스트 유무로 판단
                        //옵션미적용엑셀 불러오기시, 숨겨진 시트가 나타나는경우 예외처리
                        if (select[0].Contains("DvListSource1")
                            || select[0].ToUpper().Contains("FILTERDATABASE")
                            || select[0].ToUpper().Contains("PRINT_TITLES"))
                        {
                            // The names listed here are also skipped, matched in the sheet part;
                            // the last two are matched regardless of case.
                            continue;
                        }
                        // Each remaining sheet is queried once, and sheets with no data rows are
                        // left out of the combo.
                        OleDbDataReader _reader = new OleDbCommand("SELECT * FROM [" + _worksheetsTable.Rows[i]["TABLE_NAME"].ToString() + "]", _connect).ExecuteReader();
                        bool _hasRows = _reader.HasRows;
                        _reader.Close();
                        if (_hasRows == false)
                        {
                            continue;
                        }

                        // The display value drops quotes and outer spaces, so "'My Sheet" shows as
                        // "My Sheet".
                        this.cmbSheet.Items.Add(new KeyValuePair<string, string>(_worksheetsTable.Rows[i]["TABLE_NAME"].ToString(), select[0].Replace("'", "").Trim()));
                    }
                }

                // 시트의 첫번째 인덱스를 선택
                if (this.cmbSheet.Items != null)
                {
                    // Selecting the first sheet does not load it here (see
                    // cmbSheet_SelectionChanged); btnRefresh calls LoadExcelSheet next.
                    this.cmbSheet.SelectedIndex = 0; //시트의 첫번째 인덱스를 선택
                }

                _connect.Close();
            }
            catch (System.InvalidOperationException)
            {
                // InvalidOperationException, raised for example when the OLE DB provider is not
                // registered, triggers GVar.SetUpAccessDataBaseX64, and the load fails.
                GVar.SetUpAccessDataBaseX64();

                return false;
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            finally
            {
                if (_connect != null)
                {
                    _connect.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// 엑셀파일과 시트명을 기준으로 원시 데이터를 보여줌
        /// </summary>
        private bool LoadExcelSheet()
        {
            try
            {
                // Reads the whole selected sheet by its full table name into a new DataTable. The
                // using block closes the connection before the grid is bound.
                if (!IsValidExcelFile())
                {
                    return false;
                }

                // DB 연결
                DataTable _dt = new DataTable();
                using (OleDbConnection _connect = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text)))
                {
                    _connect.Open();
                    OleDbCommand _cmd = new OleDbCommand("SELECT * FROM [" + this.cmbSheet.SelectedValue.ToString() + "]", _connect);
                    OleDbDataAdapter _adapter = new OleDbDataAdapter();
                    _adapter.SelectCommand = _cmd;

                    // 데이터셋
                    _adapter.Fill(_dt);
                }

                //값이 없는 컬럼 삭제함
                EmptyColumnDel(_dt);

                // Columns empty in every row were removed before binding, so the mapping combos
                // list only columns with data.
                this.dataGridExcel.ItemsSource = _dt;

                // 데이터 행 갯수 표시
                RefreshDataCount();

                // 콤보박스 추가
                FillComboBoxItems();

                // Logs the display name of the sheet just loaded.
                string message = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)this.cmbSheet.SelectedItem).Value.ToString());
                AddLog(message);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 모든 행의 값이 비어 있는 컬럼 삭제
        /// </summary>
        /// <param name="dt">대상 테이블</param>
        private void EmptyColumnDel(DataTable dt)
        {
            // A column is kept as soon as one cell's text is non-empty.
            bool bHasValue = true;
            for (int col = 0; col < dt.Columns.Count; col++)
            {
                for (int row = 0; row < dt.Rows.Count; row++)
                {
                    bHasValue = false;
                    if (dt.Rows[row][col].ToString() != "")
                    {
                        bHasValue = true;
                        break;
                    }
                }
                if (!bHasValue)
                {
                    dt.Columns.RemoveAt(col);
                    // After RemoveAt, the next column shifts into this index, so col steps back.
                    // Removing empty column B from A, B, C leaves col on 1 for C in the next pass.
                    col--;
                }
            }
        }

        /// <summary>
        /// 데이터 행 갯수 표시
        /// </summary>
        private void RefreshDataCount()
        {
            if (this.dataGridExcel == null)
            {
                return;
            }

            // Shows the grid's visible row count with group separators, e.g. 1234 as 1,234 in a
            // culture that uses commas.
            txtDataCnt.Text = this.dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// ComboBox에 item 할당
        /// </summary>
        private void FillComboBoxItems()
        {
            // Item 0 is "*", meaning unmapped, and the rest are headers from grid column 1 on. So
            // a combo's SelectedIndex i names grid column i, and column 0's header is not offered.
            List<string> comboBoxItems = new List<string>();
            comboBoxItems.Add("*");
            for (int i = 1; i < this.dataGridExcel.Columns.Count; ++i)
            {
                comboBoxItems.Add(this.dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            foreach (MjComboBox cmbColumn in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                if (cmbColumn.Tag == null)
                {
                    continue;
                }

                // All mapping combos share this one list; each then preselects the header that
                // matches its label.
                cmbColumn.ItemsSource = comboBoxItems;

                SelectComboBoxItem(cmbColumn);
            }
        }

        /// <summary>
        /// [재설정] 버튼 클릭 이벤트(혹은 새로고침 할 때 정상적이지 않은 파일일 경우 리셋)
        /// </summary>
        private void ResetControls()
        {
            // 이전에 불러온 엑셀파일의 주소 삭제
            this.txtPath.Text = string.Empty;
            // 이전에 불러온 엑셀파일의 시트 삭제
            this.cmbSheet.Items.Clear();
            // 이전에 불러온 엑셀파일의 시트 내 원시 데이터 삭제
            this.dataGridExcel.ItemsSource = null;
            // 이전에 불러온 엑셀파일의 시트에서 드롭다운 박스의 셀 리스트 삭제
            foreach (MjComboBox cmbColumn in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                // Clears the list of every MjComboBox under fieldComboBoxes, tagged or not; the
                // count and a reset message follow.
                cmbColumn.ItemsSource = null;
            }
            //선택 데이터 수 표시
            RefreshDataCount();
            AddLog(Properties.Resources.Str04387);
        }

        /// <summary>
        /// 매핑 콤보박스의 리스트 아이템 중 라벨명칭과 같은 제목의 항목을 찾아 선택
        /// </summary>
        /// <param name="_cmb">선택 대상 콤보박스</param>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            // 제목을 부여하지 않은 콤보박스는 제외
            if (_cmb == null || _cmb.Tag == null)
            {
                return;
            }

            // Each item is compared exactly, case included, with the Tag label. The first match
            // wins, and no match falls back to "*".
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                // 콤보박스 항목이 Tag로 부여된 라벨명칭과 같은 항목을 찾을 경우 해당 항목 선택
                if (_cmb.Items[i].Equals((_cmb.Tag as ComboBoxTag).label)) // Tag를 형변환 요청
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            // 찾지 못했을 경우 첫 항목(*) 선택
            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// 로그 리스트뷰에 로그 추가
        /// </summary>
        /// <param name="_message">담을 메시지</param>
        /// <param name="_rowIndex">엑셀의 Row 인덱스</param>
        /// <param name="_cmb">해당되는 콤보박스</param>
        private void AddLog(string _message, int _rowIndex = -1, MjComboBox _cmb = null)
        {
            try
            {
                ListViewLog _log = new ListViewLog();
                _log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _log.logMessage = _message;
                // -1 marks a general message with no cell. A zero-based grid index is stored
                // one-based, so index 4 shows as row 5.
                _log.logExcelRow = (_rowIndex == -1) ? string.Empty : (_rowIndex + 1).ToString();
                // The column is the combo's SelectedIndex, which equals the grid column index, and
                // the header is read from that grid column; the combo must carry a ComboBoxTag.
                _log.logExcelColumn = (_cmb == null) ? string.Empty : _cmb.SelectedIndex.ToString();
                _log.logHeaderCaption = (_cmb == null) ? string.Empty : this.dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                _log.logComboBoxLabel = (_cmb == null) ? string.Empty : (_cmb.Tag as ComboBoxTag).label;

                this.listViewLog.Items.Add(_log);
                // Scrolls so the newest entry is visible.
                this.listViewLog.ScrollIntoView(this.listViewLog.Items[this.listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 리스트뷰에 로그 추가
        /// </summary>
        /// <param name="_type">오류 유형</param>
        /// <param name="_rowIndex">엑셀의 Row 인덱스</param>
        /// <param name="_cmb">해당되는 콤보박스</param>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null)
        {
            try
            {
                string _message = string.Empty;
                // Types that format the label dereference _cmb.Tag. DB_UPDATE, DB_INSERT and
                // HIDDEN use fixed texts and accept a null combo.
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        _message = string.Format(Properties.Resources.Str04401, (_cmb.Tag as ComboBoxTag).label);
                        break;
                    case ImportErrorType.DATA:
                        _message = string.Format(Properties.Resources.Str04396, (_cmb.Tag as ComboBoxTag).label);
                        break;
                    case ImportErrorType.TYPE_CASTING:
                        _message = string.Format(Properties.Resources.Str04400, (_cmb.Tag as ComboBoxTag).label);
                        break;
                    case ImportErrorType.DB_UPDATE:
                        _message = Properties.Resources.Str04427;
                        break;
                    case ImportErrorType.DB_INSERT:
                        _message = Properties.Resources.Str04397;
                        break;
                    case ImportErrorType.CLOSING_DATA:
                        _message = string.Format(Properties.Resources.Str04398, (_cmb.Tag as ComboBoxTag).label);
                        break;
                    case ImportErrorType.HIDDEN:
                        _message = Properties.Resources.Str09002;
                        break;
                }

                ListViewLog _log = new ListViewLog();
                _log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _log.logMessage = _message;
                // Unlike the string overload, every entry made here has a row.
                _log.logExcelRow = (_rowIndex + 1).ToString();
                _log.logExcelColumn = (_cmb == null) ? string.Empty : _cmb.SelectedIndex.ToString();
                _log.logHeaderCaption = (_cmb == null) ? string.Empty : this.dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                _log.logComboBoxLabel = (_cmb == null) ? string.Empty : (_cmb.Tag as ComboBoxTag).label;

                this.listViewLog.Items.Add(_log);
                this.listViewLog.ScrollIntoView(this.listViewLog.Items[this.listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                // A logging failure is only shown, never thrown back into the import loop.
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 리스트뷰의 로그를 Clipboard로 복사
        /// </summary>
        /// <param name="_isSelectAll">선택된 로그만 복사할 것인지, 전체 로그를 복사할 것인지 여부</param>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                // 예외처리 : 선택된 항목이 없을 경우
                if (this.listViewLog.Items.Count < 1)
                {
                    return;
                }

                // true copies every entry in list order, false only the selected ones, one
                // ToString line each.
                StringBuilder sb = new StringBuilder();
                if (_isSelectAll)
                {
                    // 모두 선택하기로 복사할 경우
                    foreach (ListViewLog _log in this.listViewLog.Items)
                    {
                        sb.AppendLine(_log.ToString());
                    }
                }
                else
                {
                    // 선택한 항목만 복사할 경우
                    foreach (ListViewLog _log in this.listViewLog.SelectedItems)
                    {
                        sb.AppendLine(_log.ToString());
                    }
                }

                // 클립보드로 복사
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 리스트뷰의 로그를 TextFile로 저장
        /// </summary>
        /// <param name="_isSelectAll">선택된 로그만 저장할 것인지, 전체 로그를 저장할 것인지 여부</param>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                // 예외처리 : 선택된 항목이 없을 경우
                if (this.listViewLog.Items.Count < 1)
                {
                    return;
                }

                Microsoft.Win32.SaveFileDialog _sfd = new Microsoft.Win32.SaveFileDialog();
                _sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                _sfd.Title = Properties.Resources.Str04402;
                _sfd.DefaultExt = ".txt";
                _sfd.Filter = "Text (*.txt)|*.txt;";
                bool? bDialog = _sfd.ShowDialog();
                if (bDialog == false || bDialog == null)
                {
                    return;
                }
                // The file is opened in append mode with UTF-8, so saving to an existing file adds
                // lines after its content.
                StreamWriter writer = new System.IO.StreamWriter(_sfd.FileName, true, Encoding.UTF8);

                if (_isSelectAll)
                {
                    // 모두 선택하기로 복사할 경우
                    foreach (ListViewLog _log in this.listViewLog.Items)
                    {
                        writer.WriteLine(_log.ToString());
                    }
                }
                else
                {
                    // 선택한 항목만 복사할 경우
                    foreach (ListViewLog _log in this.listViewLog.SelectedItems)
                    {
                        writer.WriteLine(_log.ToString());
                    }
                }

                writer.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 리스트뷰의 로그를 삭제
        /// </summary>
        /// <param name="_isSelectAll">선택된 로그만 삭제할 것인지, 전체 로그를 삭제할 것인지 여부</param>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                // 예외처리 : 선택된 항목이 없을 경우
                if (this.listViewLog.Items.Count < 1)
                {
                    return;
                }

                // 한 번 더 확인
                if (MsgBox.ShowYesNo(
                    _isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes)
                {
                    return;
                }

                // After the confirmation, all entries are cleared. For a selection, the selected
                // items are first copied to an array, because removing them changes SelectedItems
                // while it is being enumerated.
                if (_isSelectAll)
                {
                    // 모두 선택하기로 삭제할 경우
                    this.listViewLog.Items.Clear();
                }
                else
                {
                    // 선택한 항목만 삭제할 경우
                    foreach (object _log in this.listViewLog.SelectedItems.Cast<object>().ToArray())
                    {
                        this.listViewLog.Items.Remove(_log);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        #region [로그파일]

        /// <summary>
        /// 로그 txt파일 생성 및 file명칭 관련 edit
        /// </summary>
        private void LogFileEdit()
        {
            string fileName = string.Empty;

            // 로그폴더 경로정리해서 존재하지않을경우 자동으로 폴더생성
            string filePath = string.Empty;
            // The log folder sits under the current working directory and is created when missing.
            filePath = Directory.GetCurrentDirectory() + "\\DBS\\엑셀가져오기_로그";

            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            //불러온 엑셀파일의 이름을 저장시키는 파트
            if (this.txtPath.Text.Length > 0)
            {
                // Takes the part after the last backslash, then drops the extension:
                // "...\plan.xlsx" becomes "plan". The full name is a resource prefix, an
                // underscore, the time as yyMMdd_HHmmss_, then that base name with .log.
                fileName = this.txtPath.Text.Substring(this.txtPath.Text.LastIndexOf("\\") + 1, this.txtPath.Text.Length - this.txtPath.Text.LastIndexOf("\\") - 1);
                fileName = fileName.Substring(0, fileName.LastIndexOf("."));

                this.m_sLogFileName = filePath + "\\" + Properties.Resources.Str14265 + "_" + DateTime.Now.ToString("yyMMdd_HHmmss_") + fileName + ".log";
            }
        }

        /// <summary>
        /// 로그파일에 등록 내역 추가
        /// </summary>
        /// <param name="code"></param>
        /// <param name="data_created"></param>
        private void AddTextLog(string code, string data_created)
        {
            // Appends one line per inserted master: the key, a semicolon, and data_created
            // reformatted as yyMMddHHmm. File.AppendAllText creates the file on the first call.
            File.AppendAllText(this.m_sLogFileName, code + ";" + DateTime.Parse(data_created).ToString("yyMMddHHmm") + Environment.NewLine);
        }
        #endregion

        #endregion //엑셀 파일 및 로그
    }
}
