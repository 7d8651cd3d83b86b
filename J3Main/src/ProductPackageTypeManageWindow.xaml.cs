/*
 * Shows the rows of product_package_type in a grid where the user can search, add, edit, delete,
 * print and export to Excel; when opened in pick mode it instead returns the focused row's code
 * through Code_Result. The constructor builds the table object, the user configs and the
 * search-setup window. Loaded runs InitControls, which registers the search columns and styles the
 * grid. ContentRendered checks the view right, counts every row and runs the first query. Edits go
 * through ProductPackageTypeSaveWindow and come back through RefreshSheetRow, which patches the
 * shared m_dtTable in place. Any change sets m_isModified, so closing reports DialogResult true to
 * the caller.
 */
#region ㅁ Using
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using System.Drawing.Printing;
using DevExpress.XtraPrinting;
using Microsoft.Win32;
using MjLib.DB;
using DevExpress.Xpf.Grid.LookUp;
#endregion ㅁ Using

namespace J3Main
{
    /// <summary>
    /// 상품타입관리
    /// </summary>
    public partial class ProductPackageTypeManageWindow : Window
    {
        #region ㅁ 라이브러리 선언
        private ProductPackageTypeTable m_dbObject;
        /// <summary>
        /// Rows currently bound to the grid; DataQuery replaces it, and RefreshSheetRow and
        /// DataDelete change it in place.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private FindSetupWindow m_FindSetupWindow;
        #endregion ㅁ 라이브러리 선언

        #region ㅁ 상수,변수 선언
        /// <summary>
        /// Set by any add, edit or delete; Window_Closing turns it into DialogResult true.
        /// </summary>
        private bool m_isModified;
        private bool m_bSearchSpecialYn;
        public int Code_Result { get; set; }
        /// <summary>
        /// Stays -1 until ContentRendered counts the table; after that add and delete raise or
        /// lower it locally instead of recounting.
        /// </summary>
        private int m_countAll = -1;
        #endregion ㅁ 상수,변수 선언


        /// <summary>
        /// Passing true opens the window in pick mode, so double-click and Enter on the grid run
        /// btnSelect instead of btnEdit.
        /// </summary>
        public ProductPackageTypeManageWindow(bool _bSearchSpecialYn = false)
        {
            InitializeComponent();
            m_dbObject = new ProductPackageTypeTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The search setup keeps its own user config under the form id plus "_FindSetup",
            // apart from the form and grid configs.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            m_bSearchSpecialYn = _bSearchSpecialYn;
        }

        #region ㄴ Windows Event Handler
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine fails, the window closes before any search column or grid
            // style is set up.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view right is checked here, before any database read, so a user without it never
            // sees data.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            // Counts the whole table with an empty condition, independent of the search text, so
            // the "all" counter differs from the displayed count when a filter is active.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "");

            // Queries through the button so the same path runs as a user click or F5.
            ControlsUtil.PerformClick(btnQuery);
            if (m_bSearchSpecialYn)
            {
                txtFind.Focus();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Grid layout is saved and the separately owned search-setup window is closed before
            // the dialog result is set.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            m_FindSetupWindow.Close();

            if (m_isModified)
            {
                this.DialogResult = true;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys act only with no modifier held; each maps to the toolbar button of the
            // same action and marks the key handled.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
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
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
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
            //인쇄권한 체크
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            MjDataGridPrintContent _print = new MjDataGridPrintContent();
            _print.Header.Title = this.Title;
            _print.Header.LeftText = Properties.Resources.Str00404 + " " + GVar.LoginUser.OfficeName;
            // The title comes from the window and the left header from the logged-in user's
            // office.
            _print.IsLandscape = true;

            dataGrid1.PrintDialog(_print, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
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
            m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }
        #endregion ㄴ Windows Event Handler

        #region ㅁ 기타 Event Handler
        private void RefreshDataCount()
        {
            // Both counters use thousands separators, e.g. 1234 shows as "1,234"; m_dtTable must
            // already exist, so this is only called after DataQuery has run.
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        // RowDoubleClick 이벤트 핸들러
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // In pick mode a double-click chooses the row; otherwise it opens it for editing.
            if (m_bSearchSpecialYn)
            {
                ControlsUtil.PerformClick(btnSelect);
            }
            else
            {
                ControlsUtil.PerformClick(btnEdit);
            }
        }
        #endregion ㅁ 기타 Event Handler

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marked handled before dispatching, so Enter on the grid runs only the select or
                // edit action and is not passed on further.
                e.Handled = true;
                if (m_bSearchSpecialYn)
                {
                    ControlsUtil.PerformClick(btnSelect);
                }
                else
                {
                    ControlsUtil.PerformClick(btnEdit);
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        #region ㄴ 화면 초기화 InitControls()
        /// <summary>
        /// 화면 초기화
        /// </summary>
        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            // The registered columns use the alias a from GetSelectSql; the code column is matched
            // with EQUAL, the name with LIKE.
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name", "상품타입명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126);
            // Recent settings are loaded only after all columns are registered.
            m_FindSetupWindow.LoadRecentSetting();         // 최근 설정값 로딩
            m_FindSetupWindow.Owner = this.Owner;

            InitSpread();

            return true;
        }
        #endregion ㄴ 화면 초기화 InitControls()

        #region ㄴ 스프레드 초기화 InitSpread()
        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            // 스프레드 초기화
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CHECKLIST);
        }
        #endregion ㄴ 스프레드 초기화 InitSpread()

        #region ㄴ 데이타 조회 DataQuery()
        /// <summary>
        /// 데이타 조회
        /// </summary>
        private void DataQuery()
        {
            // SQL 생성
            string _sql = this.GetSelectSql();
            // Each condition is appended with a leading " AND"; Substring(4) strips it, e.g. " AND
            // (x)" becomes " WHERE (x)".
            string _where = String.Empty;

            // The filter applies only when there is search text and at least one search column is
            // selected; otherwise every row is loaded.
            if (txtFind.Text != String.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                _where += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }
            if (_where != String.Empty)
            {
                _sql += " WHERE" + _where.Substring(4);
            }
            // Code 0 sorts first, then rows follow by sortorder and code; DataEdit refuses to edit
            // code 0.
            _sql += " ORDER BY (CASE a.code WHEN 0 THEN 1 ELSE 2 END), a.sortorder, a.code ";

            // 데이타 조회
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(_sql);
            // Code becomes the table's primary key, so rows can later be found by their code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");

            // 스프레드 표시
            dataGrid1.ItemsSource = m_dtTable;

            // 스프레드 데이타 건수 표시
            RefreshDataCount();
            // 데이타 건수 체크
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != String.Empty)
            {
                // The "no rows" notice appears only for a search that matched nothing; an empty
                // table with no search text shows none.
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
            else if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }
        #endregion ㄴ 데이타 조회 DataQuery()

        #region ㄴ 조회 SELECT STRING 반환 GetSelectSql()
        /// <summary>
        /// 조회 SELECT STRING 반환
        /// </summary>
        /// <returns></returns>
        private string GetSelectSql()
        {
            string _sql = string.Empty;
            // Other queries append WHERE and ORDER BY to this text, so it must end with the
            // aliased table name.
            _sql += " SELECT a.* FROM product_package_type a";
            return _sql;
        }
        #endregion ㄴ 조회 SELECT STRING 반환 GetSelectSql()

        #region ㄴ 스프레드 UPDATE, INSERT, DELETE 처리 함수
        /// <summary>
        /// 스프레드에 데이타 UPDATE, INSERT, DELETE
        /// </summary>
        /// <param name="_code"></param>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            long _key;
            // The code is parsed to a number before it goes into the SQL text; a non-numeric code
            // leaves the grid unchanged.
            if (!long.TryParse(_code, out _key))
            {
                return;
            }
            // For code "12" this yields " SELECT a.* FROM product_package_type a WHERE a.code =
            // 12".
            string _sql = string.Format("{0} WHERE a.code = {1}", this.GetSelectSql(), _key);
            DataRow _row = GVar.Db.GetDataRow(_sql);
            
            // A row no longer in the database is ignored, and the grid keeps whatever it showed.
            if (_row == null)
            {
                return;
            }

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // A new row is appended at the end of the table, selected by its last list
                    // index, and counted into the total; save modes other than ADDNEW and EDIT do
                    // nothing here.
                    m_dtTable.ImportRow(_row);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // An edited row is written over its existing copy in m_dtTable, found through
                    // the table.
                    GVar.Db.DataRowOverwrite(_row, m_dtTable);
                    break;
            }
        }

        /// <summary>
        /// 현재 Row의 KEY를 반환
        /// </summary>
        /// <returns></returns>
        private string GetRowKey(int _rowHandle)
        {
            // A negative handle means no data row is focused; callers treat null as "nothing
            // selected" and show a message.
            if (_rowHandle < 0)
            {
                return null;
            }

            DataRowView _view = dataGrid1.GetRow(_rowHandle) as DataRowView;
            // The key column name comes from the table object rather than being written here.
            return _view.Row[m_dbObject.KeyField].ToString();
        }
        #endregion ㄴ 스프레드 UPDATE, INSERT, DELETE 처리 함수

        #region ㅁ 비지니스 로직 (코드의 재활용을 위하여 MODULE 로도 생성하길 권장)
        /// <summary>
        /// 데이타 추가
        /// </summary>
        private void DataAdd()
        {
            // The add window gets SaveWindowHandler as its callback, and the grid is updated for
            // saved rows through it; the dialog result itself only sets the modified flag.
            bool? _ret = new ProductPackageTypeSaveWindow(SaveMode.ADDNEW)
            {
                Owner = this,
                IsShowContinue = true,
                CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler)
            }.ShowDialog();

            if (_ret == null || _ret == false) return;

            m_isModified = true;
        }

        /// <summary>
        /// SaveWindow 이벤트 핸들러
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_saveMode"></param>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            // Refreshes the grid row for the saved code and marks the window modified, whatever
            // the save mode.
            RefreshSheetRow(_code, _saveMode);
            m_isModified = true;
        }

        /// <summary>
        /// 데이타 편집
        /// </summary>
        private void DataEdit()
        {
            string _code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            // Code "0" is the row the query sorts first, and it cannot be edited here.
            if (_code.Equals("0"))
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
                return;
            }

            bool? _ret = new ProductPackageTypeSaveWindow(SaveMode.EDIT)
            {
                Owner = this,
                Code = _code
            }.ShowDialog();

            if (_ret == null || _ret == false) return;

            // The row is reloaded from the database only after the edit dialog returns true;
            // cancelling leaves the grid as it was.
            RefreshSheetRow(_code, SaveMode.EDIT);
            m_isModified = true;
        }

        /// <summary>
        /// 데이타 삭제
        /// </summary>
        private void DataDelete()
        {
            // 권한 체크
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
            {
                return;
            }
            string _code = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, "상품포장타입 관리") == System.Windows.MessageBoxResult.No)
            {
                return;
            }
            // The database row is deleted first; the grid and counters change only if that
            // succeeds.
            if (!m_dbObject.DeleteRow(_code))
            {
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner);
            // The row is removed from the local table by its code and the total is lowered by one
            // instead of recounting.
            GVar.Db.DataRowDelete(m_dtTable, _code);
            dataGrid1.View.Focus();
            m_countAll--;
            RefreshDataCount();
            m_isModified = true;
        }

        /// <summary>
        /// 선택한 데이타의 코드를 반환
        /// </summary>
        /// <returns></returns>
        private bool DataSelect()
        {
            // Reads the focused row directly, so with no focused data row it returns false and the
            // window stays open.
            DataRowView _view = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (_view == null)
            {
                return false;
            }
            // The code is parsed as an int into Code_Result, which the caller reads after
            // DialogResult true closes the window.
            Code_Result = int.Parse(_view.Row["code"].ToString());
            this.DialogResult = true;
            this.Close();
            return true;
        }
        #endregion ㅁ 비지니스 로직 (코드의 재활용을 위하여 MODULE 로도 생성하길 권장)   

    }
}
