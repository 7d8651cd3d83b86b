/*
 * Lists drawing master rows (makemap_m joined to makemap_category) in a grid, filters them by free
 * text and category, and lets the user add, edit, delete, print and export them. The constructor
 * creates the table object and per-user configs, Loaded fills the combos and registers the search
 * columns, and ContentRendered checks view rights, counts all rows and runs the first query. The
 * query rebuilds m_dtTable as a whole. Add and edit re-read only the saved row through
 * RefreshSheetRow, and delete removes the row locally, so the grid stays current without a full
 * requery. Focusing a row draws its picture on the canvas.
 */
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// MakeMapManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MakeMapManageUC : MdiChildCommon
    {
        /// <summary>
        /// Table object used here for deleting rows and for the name of the key column that
        /// GetRowKey reads.
        /// </summary>
        MakemapMstTable m_dbObject = null;
        System.Data.DataTable m_dtTable = null;

        /// <summary>
        /// Per-user settings for this form (keyed by class name) and for its grid layout (keyed by
        /// the form config's ID).
        /// </summary>
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Total row count of the whole table, ignoring filters. It is -1 until ContentRendered
        /// sets it, and after that add and delete move it by one instead of counting again.
        /// </summary>
        private int m_countAll = -1;
        /// <summary>
        /// Dialog where the user picks which columns the search text is matched against; it turns
        /// txtFind text into a SQL condition.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;

        public MakeMapManageUC()
        {
            try
            {
                InitializeComponent();

                m_dbObject = new MakemapMstTable(GVar.Db);

                m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
                m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

                // The search setup gets its own config entry, the form ID plus "_FindSetup", so
                // its column choices are stored apart from the form settings.
                m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load routine fails, the form closes before any combo or grid is set
            // up.
            if (!this.LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            // The office list source depends on the AddonOfficesDirector flag (argument 1 or 0),
            // and the login user's office is preselected either way.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            // Only administrators get the office combo enabled here.
            if (GVar.LoginUser.IsAdmin)
            {
                this.cmbOfficeCategory.IsEnabled = true;
            }

            //도면 마스터
            FillComboBoxUtil.Fill(this.cmbMakeMap_Category, MakemapCategoryTable.GetFillComboBoxData("makemap_category"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMakeMap_Category", "-1"));

            // The row-limit box restores its checked state and value from the form config.
            this.searchLimitBox.Setting(m_cfgForm);

            this.InitSpread();

            // Search columns are name (on by default) and remarks (off by default).
            m_FindSetupWindow.AddA("a.name", "도면명",
                        FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126,
                        FindSetupWindow.OperatorType.LIKE, false);

            // Recent choices are loaded after the columns are registered so that they can apply to
            // them.
            m_FindSetupWindow.LoadRecentSetting();

            m_FindSetupWindow.Owner = this.Owner;
        }
        /// <summary>
        /// Applies the saved grid layout, and gives the creator and updater columns an employee
        /// lookup source.
        /// </summary>
        private void InitSpread()
        {
            //MjDataGrid(dataGrid) 초기화
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        /// <summary>
        /// The first query runs here, after rendering, and only if the user has view rights; the
        /// check shows no message and closes the form.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, _isShowMsg: false))
            {
                this.Close();
                return;
            }

            // An empty condition counts every row in the table.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "");

            // Raising the Click event sends the first load through the same handler the Query
            // button uses.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// On close, the search dialog is shut, then the form settings and the grid layout are
        /// saved.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            this.m_FindSetupWindow.Close();
            this.ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Function-key shortcuts act only with no modifier keys. Marking the event handled keeps
        /// the key from reaching the grid or other controls.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnAdd.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnEdit.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnDel.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnPrint.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnExcel.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        this.btnClose.PerformClick();
                        e.Handled = true;
                    }
                    break;
                default:
                    break;
            }
        }

        #region button event --------------------------------------------------
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs a separate print permission; without it an information message is
            // shown.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            //MjDataGrid(dataGrid) 인쇄 지정
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            this.dataGrid1.PrintDialog(content, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            //MjDataGrid(dataGrid1) 엑셀 내보내기
            GMod.ExportToExcel(this.dataGrid1);
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Each condition is appended with a leading " AND ", and Substring(4) strips the first "
        /// AND". For example, " AND a.makemap_cate_code = 3" becomes " WHERE a.makemap_cate_code =
        /// 3".
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string sql = GetSqlSelect();
            string where = string.Empty;

            // The text filter applies only when there is search text and at least one search
            // column is selected.
            if (this.txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                where = where + " AND (" + m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")";
            }

            // Index 0 is the ALL item that the fill helper puts on top, so it adds no condition.
            if (this.cmbMakeMap_Category.SelectedIndex > 0)
            {
                where += string.Format(" AND a.makemap_cate_code = {0}", this.cmbMakeMap_Category.SelectedValue);
            }

            if (where != string.Empty)
                sql += " WHERE" + where.Substring(4);

            sql += " ORDER BY b.name, a.name";

            // When the limit box is checked, the row cap is applied through the database object.
            if (this.searchLimitBox.IsChecked)
            {
                sql = GVar.Db.MakeSqlLimit(sql, this.searchLimitBox.GetIntValue());
            }

            // The previous result table is disposed before the new one replaces it.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql, true);
            // The key on "code" lets rows be located by code when they are refreshed or deleted
            // later.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new[] { "code" });

            this.dataGrid1.ItemsSource = m_dtTable;
            this.RefreshDataCount();

            // The "no rows" notice appears only for text searches, not for an empty category.
            if (m_dtTable.Rows.Count == 0 && this.txtFind.Text != string.Empty)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }

        /// <summary>
        /// The inner join leaves out drawings whose category code has no row in makemap_category.
        /// RefreshSheetRow reuses this column list so that single-row reloads match the grid's
        /// columns.
        /// </summary>
        private string GetSqlSelect()
        {
            string sql;

            sql = "SELECT a.code, a.makemap_cate_code, a.name, a.pic, a.remarks,"
                 + " a.data_created, a.data_creator, a.data_updated, a.data_updater, b.name AS cate_name"
                 + " FROM makemap_m AS a"
                 + " INNER JOIN makemap_category AS b ON a.makemap_cate_code = b.code";

            return sql;
        }
        private string GetSqlGroup()
        {
            return " ) as a  GROUP BY a.code, a.name, a.zipcode, a.addr, a.addr_m, a.addr_d, a.telno, a.faxno, a.hpno, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater";
        }
        /// <summary>
        /// Edit rights are checked without a message. The focused row's key opens the save dialog,
        /// and only a confirmed dialog causes that one row to be re-read.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT, _isShowMsg: false))
            {
                return;
            }

            string editKey = GetRowKey(this.dataGrid1.View.FocusedRowHandle);

            if (editKey == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            MakeMapSaveWindow win = new MakeMapSaveWindow(SaveMode.EDIT)
            {
                Owner = this.Owner,
                Code = editKey
            };

            bool? result = win.ShowDialog();

            if (result == null || result == false)
            {
                return;
            }

            this.RefreshSheetRow(editKey, SaveMode.EDIT);
        }
        /// <summary>
        /// Re-reads one row with the grid's SELECT filtered by code. The code goes into the SQL
        /// unquoted. If the row is not found, nothing changes. ADDNEW appends and selects the row
        /// and adds one to the total. EDIT overwrites the matching row in m_dtTable.
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            string sql = string.Format("{0} WHERE a.code = {1}", this.GetSqlSelect(), _code);
            System.Data.DataRow row = GVar.Db.GetDataRow(sql);

            if (row == null) return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    m_dtTable.ImportRow(row);

                    // The imported row is last in the table, so list index Count - 1 selects it.
                    this.dataGrid1.SelectedItem = this.dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll = m_countAll + 1;
                    this.RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    GVar.Db.DataRowOverwrite(row, m_dtTable);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// With IsShowContinue, the dialog can save several rows in a row. Each save calls
        /// SaveWindowHandler, so the grid is updated after every save and the dialog's own result
        /// is not used.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, _isShowMsg: false))
            {
                return;
            }

            MakeMapSaveWindow win = new MakeMapSaveWindow(SaveMode.ADDNEW)
            {
                Owner = this.Owner,
                IsShowContinue = true,
                CallerHandler = new SaveWindowDelegate(SaveWindowHandler),
            };

            win.ShowDialog();
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            this.RefreshSheetRow(_code, _saveMode);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, _isShowMsg: false))
            {
                return;
            }

            DataDelete(this.dataGrid1.View.FocusedRowHandle);
        }
        /// <summary>
        /// Returns false if no row is focused, the user answers No, or the database delete fails.
        /// Only after a successful delete is the row removed from m_dtTable and the total reduced
        /// by one.
        /// </summary>
        private bool DataDelete(int _rowHandle)
        {
            string klink = GetRowKey(_rowHandle);

            if (klink == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, _caption: Properties.Resources.Str01310) == MessageBoxResult.No) return false;

            if (!m_dbObject.DeleteRow(klink)) return false;

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);

            GVar.Db.DataRowDelete(m_dtTable, klink);

            this.dataGrid1.View.Focus();
            m_countAll = m_countAll - 1;
            this.RefreshDataCount();

            return true;
        }
        #endregion

        /// <summary>
        /// Selection changes with no removed item, such as the first selection made while filling,
        /// are ignored so they don't start a query.
        /// </summary>
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Same rule as above: only a real change of office runs the query again.
        /// </summary>
        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// A negative handle means no data row is focused, for example in an empty grid. Otherwise
        /// the row's key column is returned as a string.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }

            return (this.dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        /// <summary>
        /// Shows the table total and the currently loaded row count with thousands separators, so
        /// 12345 appears as "12,345".
        /// </summary>
        private void RefreshDataCount()
        {
            this.txtDataCntAll.Text = m_countAll.ToString("#,##0");
            this.txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        /// <summary>
        /// Only a left-button double-click opens the editor.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;

            this.btnEdit.PerformClick();
        }

        /// <summary>
        /// Enter is handled before the grid sees it, so it opens the editor instead of moving
        /// focus.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;

                this.btnEdit.PerformClick();
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.btnQuery.PerformClick();
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            this.m_FindSetupWindow.ShowDialog(this.btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }

        /// <summary>
        /// Changes without a routed event are ignored. A row with an empty code, or no row at all,
        /// clears the canvas.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            DataRowView row = e.NewItem as DataRowView;

            if (row != null && row.Row["code"].ToString() != "")
            {
                RefreshImg(row.Row);
            }
            else
            {
                this.DrbCanvas.ItemsSource = null;
            }
        }

        /// <summary>
        /// The canvas tree has a root object whose children are bound to DrbCanvas; _dataList
        /// mirrors the items and _currentId is the next ID to assign.
        /// </summary>
        private CanvasTreeDataObject _dataRoot;
        private ObservableCollection<CanvasTreeDataObject> _dataList;
        private int _currentId;

        /// <summary>
        /// Rebuilds the tree from scratch for each row: a root and one child, both made from the
        /// row's name and pic and sized to the dock canvas's current size. The child gets ID 0,
        /// after which _currentId becomes 1.
        /// </summary>
        private void RefreshImg(DataRow _nRow)
        {
            this._currentId = 0;
            this._dataRoot = new CanvasTreeDataObject(0, _nRow["name"].ToString(), 0, 0, "", 0, 0, 0, 0, this.dck_Canvas.ActualWidth, this.dck_Canvas.ActualHeight, _nRow["pic"].ToString());
            this._dataList = new ObservableCollection<CanvasTreeDataObject>();
            CanvasTreeDataObject item = new CanvasTreeDataObject(this._currentId, _nRow["name"].ToString(), 0, 0, "", 0, 0, 0, 0, this.dck_Canvas.ActualWidth, this.dck_Canvas.ActualHeight, _nRow["pic"].ToString());
            this._dataRoot.Children.Add(item);
            this._dataList.Add(item);
            this._currentId = _currentId + 1;

            this.DrbCanvas.ItemsSource = this._dataRoot.Children;
        }

        /// <summary>
        /// The chosen category is saved to the form config, so Loaded preselects it next time. If
        /// there is no selected value, the stored value is written back unchanged. Both checks skip
        /// the calls made while the combo is being filled.
        /// </summary>
        private void cmbMakeMap_Category_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbMakeMap_Category.Items.Count == 0)
                return;

            if (this.cmbMakeMap_Category.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbMakeMap_Category", this.cmbMakeMap_Category.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbMakeMap_Category", m_cfgForm.GetValue("cmbMakeMap_Category", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }

}
