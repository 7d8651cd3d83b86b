/*
 * Lists equipment records in a grid and lets the user add, edit, delete, search, print and export
 * them, with each change refreshed into the grid without re-running the whole query. A query
 * builds SQL from GetSelectSql plus the search and use/disuse filters, then binds the resulting
 * DataTable to dataGrid1. Add and edit open EquipSaveWindow modally, then RefreshSheetRow re-reads
 * the single saved row and imports or overwrites it in that same table. Delete removes the row in
 * the database first, then from the table. The window, the find-setup popup and the counters share
 * m_dtTable and m_countAll, so later actions assume a query has already run.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfControls;
using MjWpfForms;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using System.Threading;

namespace J3Main
{
    public partial class EquipManageUC : MdiChildCommon
    {
        /// <summary>
        /// Supplies the table name for the total count, the key column read by GetRowKey, and
        /// DeleteRow.
        /// </summary>
        private EquipTable m_dbObject;
        /// <summary>
        /// The table bound to dataGrid1; it is replaced on each query and then changed in place by
        /// add, edit and delete.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Stays -1 until the window is rendered, then goes up by one per add and down by one per
        /// delete, so it drifts from the database if others change it meanwhile.
        /// </summary>
        private int m_countAll = -1;            // 전체 구분갯수

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        private FindSetupWindow m_FindSetupWindow;


        #region 초기화
        public EquipManageUC()
        {
            InitializeComponent();

            // 리스트타입은 생성위치 중요함, 아래2줄 바꾸면 FindSetupWindow로 부터 값을 가져올 수 없음
            m_dbObject = new EquipTable(GVar.Db);

            // The form config is keyed by the class name, and the grid and find-setup configs are
            // derived from its ID, so all three persist per screen.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Created once here and reused for the window's lifetime; it is closed explicitly in
            // the Closing handler.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result, which includes a failing LoadedCommon, closes the window before
            // anything is queried.
            if (!InitControls())
                this.Close();
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked only after Loaded has already built the controls; without
            // VIEW_OR_USE the window closes before any query.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }

            // Example: if GetRowCount returns 11, m_countAll is 10, matching the query that leaves
            // out the equip_code 0 row.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName) - 1;     // -1 : 삭제데이터는 '0'때문에 '-1' 보정한다. 

            // 조회
            ControlsUtil.PerformClick(btnQuery);

            // 신규
            if (dataGrid1.VisibleRowCount == 0)
            {
                // When the first query shows no rows, the add dialog opens at once.
                ControlsUtil.PerformClick(btnAdd);
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            // Saves the grid layout before the window goes away, so column changes persist for the
            // next open.
            dataGrid1.MjSaveLayout();

            m_FindSetupWindow.Close();
        }


        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each function key fires only with no modifier held, and setting Handled keeps the
            // key from reaching the focused control as well.
            switch (e.Key)
            {
                // 신규
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;

                // 수정
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;

                // 삭제
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;

                // 조회
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                // 인쇄
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                // 엑셀
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }


        #endregion

        #region 버튼 이벤트

        // 신규
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

            EquipSaveWindow saveForm = new EquipSaveWindow(SaveMode.ADDNEW, false);
            saveForm.Owner = Owner;
            saveForm.IsShowContinue = true;
            // SaveWindowHandler always refreshes as a new row, so each row saved through this
            // callback is imported into the grid.
            saveForm.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);
            var dlgRtnVal = saveForm.ShowDialog();
            // ShowDialog returns a nullable bool; both null and false count as cancelled and leave
            // the grid unchanged.
            if (dlgRtnVal == null || dlgRtnVal == false)
            {
                return;
            }

            // The code of the saved record is read back from the dialog after it closes.
            var key = saveForm.Code;

            RefreshSheetRow(key, SaveMode.ADDNEW);
        }

        // 수정
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // A negative focused handle yields null, and the user is asked to select a row first.
            var key = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (key == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            EquipSaveWindow saveForm = new EquipSaveWindow(SaveMode.EDIT, false);
            saveForm.Owner = Owner;
            saveForm.Code = key;
            saveForm.FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName;
            var dlgRtnVal = saveForm.ShowDialog();
            if (dlgRtnVal == null || dlgRtnVal == false)
                return;

            RefreshSheetRow(key, SaveMode.EDIT);
        }

        // 삭제
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete permission is checked on every click, even though InitControls already hides
            // the button for non-admins.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL))
                return;

            DataDelete(dataGrid1.View.FocusedRowHandle);
        }

        // 인쇄 (MjDataGrid는 체크박스가 겹침)
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own "(GV)PrintYn" permission, separate from the screen's view
            // permission.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = Title;
            content.Header.LeftText = Properties.Resources.Str00404 + " " + GVar.LoginUser.OfficeName;
            content.IsLandscape = true;
            dataGrid1.PrintDialog(content);
        }

        // 엑셀
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        #endregion


        #region 메뉴번튼 조회/종료

        // 조회 버튼
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        // 종료 공통버튼
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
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

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips a change where nothing was deselected, such as the first selection, so only a
            // real user switch re-runs the query.
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion


        #region 데이터 그리드

        // 데이터행 더블클릭 
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens the edit dialog.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnEdit);
        }

        // <Enter> 키로 데이터행 열기
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Return inside the grid always opens edit, while Return in txtFind runs the
                    // query instead.
                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                    break;
            }
        }


        #endregion


        #region 사용자 정의 함수

        // 컨트롤 초기화
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm)) return false;

            if (!GVar.LoginUser.IsAdmin && !GVar.LoginUser.IsOfficeAdmin) // 관리, 지사
            {
                // Add and delete are hidden unless the user is an admin or an office admin; edit
                // stays visible.
                this.btnAdd.Visibility = System.Windows.Visibility.Collapsed;
                this.btnDel.Visibility = System.Windows.Visibility.Collapsed;
            }


            // 검색 항목 초기화
            m_FindSetupWindow.AddN("a.equip_code", "코드", FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddN("a.equip_code2", "설비코드", FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.equip_name", "설비명");
            m_FindSetupWindow.AddA("a.equip_cate_code", "설비분류");
            m_FindSetupWindow.AddA("a.rout_name", "공정명", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.equip_gbn", "설비구분");
            m_FindSetupWindow.AddA("a.equip_type", "설비타입");
            m_FindSetupWindow.AddA("a.equip_no", "제조번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.equip_man", "설비관리자", FindSetupWindow.OperatorType.LIKE, false);
            // Runs after every search field is registered, followed by setting Owner so the popup
            // attaches to the main window.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = Owner;

            searchLimitBox.Setting(m_cfgForm);

            // 그리드 구성            
            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // Both columns call GetGridComboBoxItems separately, so each gets its own item list.
            cmbColDataCreator.ItemsSource = EquipTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EquipTable.GetGridComboBoxItems(GVar.Db);
        }

        // 데이타 조회
        private void DataSelect()
        {
            // SQL문 만들기
            string sql = GetSelectSql();

            // Both branches append "WHERE 1=1", so every later filter can begin with AND.
            if (GVar.LoginUser.UserCode == 1)
                sql += " WHERE 1=1 ";        // 기존 sql문 관례상 있어야 함
            else
                sql += " WHERE 1=1 ";

            // 코드가 '0'인 항목은 보여주지 않는다.
            sql += " AND a.equip_code <> 0 ";

            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // Filters only when there is text and at least one field is chosen; the
                // parentheses keep the generated expression grouped as one condition.
                sql += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }

            // 사용, 미사용
            if (cmbHideData.SelectedIndex > 0)
            {
                // Index 0 shows all rows, 1 shows rows whose disuse_dt is null or empty, and any
                // higher index shows rows with a disuse date; IFNULL makes null and empty count
                // the same.
                if (cmbHideData.SelectedIndex == 1)                 // 사용
                    sql += string.Format(" AND IFNULL(a.disuse_dt,'') = '' ");
                else                                                // 미사용
                    sql += string.Format("  AND IFNULL(a.disuse_dt,'') != '' ");
            }


            // ORDER BY is added before the limit wraps the statement, so a limited query keeps the
            // lowest codes.
            sql += " ORDER BY a.equip_code ";

            // 조회수 제한, 중간에 SQL을 수정한다.
            if (searchLimitBox.IsChecked)
                sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());

            // The previous table is disposed before it is replaced.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            // 조회
            m_dtTable = GVar.Db.GetDataTable(sql);

            if (m_dtTable == null || m_dtTable.Rows.Count < 0)
                return;

            // Gives the table a primary key on equip_code, the column later used to find rows on
            // edit and delete.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "equip_code" });

            // 데이터 바인딩
            dataGrid1.ItemsSource = m_dtTable;

            // 조회건수
            RefreshDataCount();

            // The zero-rows message appears only when search text was given, not for an empty
            // unfiltered list.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);

            if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();     // 바로수정/삭제 버튼을 사용할 수 있도록 기본 그리드에 포커스

        }

        /// <summary>
        /// Returns the statement without a WHERE clause so callers append their own; the inner
        /// joins drop any equipment whose process, manager or category code has no match.
        /// </summary>
        private string GetSelectSql()
        {
            string sql = string.Empty;
            sql += "SELECT                         ";
            sql += " a.equip_code                  ";
            sql += ",a.equip_code2                  ";
            sql += ",a.equip_name                  ";
            sql += ",a.equip_cate_code             ";
            sql += ",ec.name AS equip_cate_name   ";
            sql += ",a.rout_code                   ";
            sql += ",a.equip_gbn                   ";
            sql += ",a.equip_type                  ";
            sql += ",a.buy_dt                      ";
            sql += ",a.disuse_dt                   ";
            sql += ",a.equip_no                    ";
            sql += ",e.name AS equip_man_name      ";
            sql += ",a.equip_man as equip_man_code ";
            sql += ",a.remark                      ";
            sql += ",b.name AS rout_name           ";
            sql += " FROM ";
            sql += " equip AS a";
            sql += " INNER JOIN mft_process_m b ON a.rout_code = b.code ";
            sql += " INNER JOIN employees e ON a.equip_man = e.code ";
            sql += " INNER JOIN equip_category ec ON a.equip_cate_code = ec.code ";

            return sql;
        }



        // 그리드 행 다시 그리기 : 생성
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // 확정적으로 행 갱신
            string safeCode = _code == null ? null : _code.Replace("'", "''");
            // Single quotes in the code are doubled to fit inside the quoted literal, so code A'1
            // becomes 'A''1'; a null code puts an empty literal in the SQL.
            string sql = string.Format("{0} WHERE a.equip_code = '{1}'", GetSelectSql(), safeCode);
            DataRow row = GVar.Db.GetDataRow(sql);
            // No row is found when the saved record fails one of the inner joins, and then the
            // grid is left unchanged.
            if (row == null)
                return;

            // 신규는 Import 하기, datatable 리플레시
            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // The imported copy lands at the end of the table, so the last list index
                    // selects it, whatever its code order.
                    m_dtTable.ImportRow(row);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;

                    // 데이터 건수
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // Replaces the values of the matching existing row, so the grid updates
                    // without moving the row.
                    GVar.Db.DataRowOverwrite(row, m_dtTable);
                    break;
            }
        }

        // 상단 전체건수, 조회건수    
        private void RefreshDataCount()
        {
            // The "#,##0" format groups thousands, so 1234 shows as "1,234".
            txtDataCntAll.Text = m_countAll.ToString("#,##0");            // 전체건수
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0"); // 조회건수
        }

        //============================================================================================
        // 데이터 삭제
        //============================================================================================
        private bool DataDelete(int _rowHandle)
        {
            string key = GetRowKey(_rowHandle);
            if (key == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str04497) == MessageBoxResult.No)
            {
                return false;
            }

            //progress bar.
            ProgressDialog progress = new ProgressDialog();
            // The progress dialog is opened before DeleteRow and must be closed on every path that
            // follows.
            progress.Show(Owner, Properties.Resources.Str04500, dataGrid1.SelectedItems.Count);

            // On failure the progress dialog closes and neither the table nor the counters change.
            if (m_dbObject.DeleteRow(key) == false)
            {
                progress.Close();
                return false;
            }

            progress.Increase();
            // Blocks the UI thread for one second while the progress dialog is shown.
            Thread.Sleep(1000);
            progress.Close();

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, Owner, false);

            // The row is removed from the local table by key rather than by re-querying.
            GVar.Db.DataRowDelete(m_dtTable, key);
            dataGrid1.View.Focus();     // 바로수정/삭제 버튼을 사용할 수 있도록 기본 그리드에 포커스

            m_countAll--;           // 전체 행 줄이기
            RefreshDataCount();

            return true;
        }

        // 데이터행에서 테이블 프라이머리키 획득
        private string GetRowKey(int _rowHandle)
        {
            // A negative handle, as when no row is focused, returns null; callers treat null as
            // nothing selected.
            if (_rowHandle < 0)
                return null;

            // Reads the KeyField column through the row's DataRowView and returns it as text.
            return (dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            // The incoming _saveMode is ignored; every callback refreshes as ADDNEW.
            RefreshSheetRow(_code, SaveMode.ADDNEW);
        }
        #endregion
    }
}
