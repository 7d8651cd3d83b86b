/*
 * Lists, edits, deletes, copies and prints order notices in a docked grid, for either the sale or
 * the buy side of the logged-in office. Each query reads the notice table joined to customers and
 * employees, filtered by office, update-date range and the current BizMode, and becomes the grid's
 * DataTable. Add and edit dialogs report saved rows back, and each of those rows is re-read with
 * the same SELECT and merged into that table, so a full requery is not needed. InitSpread must run
 * on Loaded before ContentRendered, because ContentRendered's mode switch clears the selection
 * list that InitSpread creates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;
using J3Main.Modules;


namespace J3Main
{
    /// <summary>
    /// OrderNoticeManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class OrderNoticeManageUC : MdiChildCommon
    {
        /// <summary>
        /// Table helper used for row deletes, copy inserts, the table name for the total count, and
        /// the key field name.
        /// </summary>
        OrdNoticeTable m_dbObject;
        /// <summary>
        /// Rows of the last query; bound to the grid and updated in place by RefreshSheetRow and
        /// DataDelete.
        /// </summary>
        DataTable m_dtTable = null;

        //레이아웃전 화면 불러오아 저장을 지원하는 함수들
        MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up by the form config's ID so each form keeps its own grid
        /// layout.
        /// </summary>
        MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Total rows in the notice table regardless of filters; stays -1 until ContentRendered
        /// counts them, then goes up on each add and down on each successful delete.
        /// </summary>
        private int m_countAll = -1;

        /// <summary>
        /// Sale or buy side; every query filters biztype by it, so it must be set before a query
        /// runs.
        /// </summary>
        BizMode m_bizMode;

        /// <summary>
        /// Collects nidx values of selected rows before each requery; its count is added to the
        /// grid's selection count in the selection label. It stays null until InitSpread, and
        /// handlers return early while it is null.
        /// </summary>
        List<string> m_sCCodeList;

        /// <summary>
        /// The grid config is read through the form config's ID, so the form config must be loaded
        /// first.
        /// </summary>
        public OrderNoticeManageUC()
        {
            InitializeComponent();
            m_dbObject = new OrdNoticeTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the form closes before the grid is set up.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            this.InitSpread();
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this,MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None,true);
            // The startend column exists in the query only under AddonHanForYu, so without that
            // setting the grid column is hidden and kept out of the column chooser.
            if (!GVar.ConfigDB.AddonHanForYu)
            {
                //초기값은 보이는걸로인데 한포유가 아닐때는 표현하지 않는다.
                dataGrid1.Columns.GetColumnByFieldName("startend").Visible = false;

                //컬럼리스트에서 보여지지 않는다.
                dataGrid1.Columns.GetColumnByFieldName("startend").ShowInColumnChooser = false;

            }
            m_sCCodeList = new List<string>();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view permission is checked here rather than in the constructor; without it the
            // form closes before any data is loaded.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }
         
            // Raising Click runs rdoSale_Click, which sets SALE mode, colors the panel and runs a
            // first query; IsChecked is set afterwards to show the choice.
            rdoSale.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            rdoSale.IsChecked = true;             
            
            // The total is fetched after that first query, so the query below runs again so that
            // the count labels show the total.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Saves form settings and grid layout so the next opening restores them.
            this.ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each function key fires its button only when no modifier is held; with a modifier
            // the key is left unhandled and passes on.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            // Adds the current selection to m_sCCodeList before the grid is rebound, so the
            // selection label still counts those rows.
            SetCCodeList(); //각 화면 넘어갈 때 여러거래처 선택한 것 있는지 확인

            string sql = this.GetSqlSelect();

            String sWhere = String.Empty;

            // Every condition starts with " AND"; Substring(4) later drops the first one, e.g. "
            // AND a.ocode = 5 AND ..." becomes " WHERE a.ocode = 5 AND ...".
            sWhere += " AND a.ocode = " + GVar.LoginUser.OfficeCode;
            // Compares the first ten characters of data_updated as text against the two
            // date-picker texts, so both bounds are inclusive.
            sWhere += " AND LEFT(a.data_updated," + 10 + ") >= '" + dtpDate.Text1 + "'";
            sWhere += " AND LEFT(a.data_updated," + 10 + ") <= '" + dtpDate.Text2 + "'";
            sWhere += " AND a.biztype = " + ((int)m_bizMode);

            if (sWhere != String.Empty)
            {
                sql += " WHERE" + sWhere.Substring(4);
            }

            // When the database user name contains either of the two listed account names, rows
            // are ordered newest update time first; otherwise only by nidx.
            if (GVar.Db.DbUser.Contains("devuser01") || GVar.Db.DbUser.Contains("eduuser01"))
            {
                sql += " ORDER BY update_time DESC, a.nidx";
            }
            else
            {
                sql += " ORDER BY a.nidx";
            }

            if (m_dtTable != null)
            {
                // The previous result is disposed before it is replaced by the new query result.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sql);
            // Keys the table on nidx; RefreshSheetRow and DataDelete later update this table row
            // by row, each time with a nidx.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "nidx");

            foreach (DataRow dr in m_dtTable.Rows)
            {
                // A notice with no customer code matches no customer row, so its empty company
                // name is filled with the resource text for notices without a customer.
                if (dr["ccode"].ToString() == "")
                {
                    dr["comp_name"] = Properties.Resources.Str00428; // 전체공지
                }
            }

            dataGrid1.ItemsSource = m_dtTable;

            RefreshDataCount();

            // Focus goes to the grid only when there are rows to navigate.
            if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Returns the SELECT with no WHERE or ORDER BY; btnQuery and RefreshSheetRow append their
        /// own clauses, so the columns must stay the same in both paths.
        /// </summary>
        private string GetSqlSelect()
        {
            string sql = "SELECT a.nidx, a.ocode, a.biztype, a.title, a.cont";
            sql += " ,a.ccode, a.noticegroup, a.data_created, a.data_creator, a.data_updated";
            // update_date is the first ten characters of data_updated and update_time the six
            // characters from position 11.
            sql += " , a.data_updater, c.comp_name, LEFT(a.data_updated,10) as update_date, SUBSTRING(a.data_updated, 11, 6) as update_time";
            // A notice without a customer code gets a fixed label as charge_name instead of the
            // employee name.
            sql += " , IF(a.ccode is null, '전체', e.name) AS charge_name";

            if (GVar.ConfigDB.AddonHanForYu)
            {
                //start_date와 end_date를 합쳐서 한컬럼으로 표시
                sql += " , CONCAT(DATE_FORMAT(a.start_date, '%Y-%m-%d'), ' ~ ',DATE_FORMAT(a.end_date, '%Y-%m-%d')) AS startend";
            }
            sql += "  FROM ordnotice AS a ";
            sql += "  LEFT JOIN customers AS c ON (a.ccode = c.code)";
            sql += "  LEFT JOIN employees AS e ON (c.charge_code = e.code)";

            return sql;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Nidx of the focused row; null when no data row is focused.
            string gStrNIDX = GetRowKey(dataGrid1.View.FocusedRowHandle);
            bool bMult = false;

            if (gStrNIDX == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            long l = 0;
            // Counts selected rows; more than one opens the dialog in multi-row mode with the grid
            // passed in.
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                l++;
            }

            OrderNoticeSaveWindow saveWindow;
            if (l > 1)
            {
                saveWindow = new OrderNoticeSaveWindow(SaveMode.EDIT, m_bizMode, true, this.dataGrid1);
                bMult = true;
            }
            else
            {
                saveWindow = new OrderNoticeSaveWindow(SaveMode.EDIT, m_bizMode);
                bMult = false;
            }

            saveWindow.Owner = this.Owner;
            // Nidx is the focused row even in multi-row mode.
            saveWindow.Nidx = gStrNIDX;

            bool? result = saveWindow.ShowDialog();

            if (result == null || result == false)
            {
                // On cancel the dialog may report that the notice was deleted elsewhere; the grid
                // is then requeried to drop it.
                if (saveWindow.IsDeletedOrderNotice)
                {
                    MessageBox.Show(Properties.Resources.Str14073, GMod.GetApplicationProductName(), MessageBoxButton.OK);
                    ControlsUtil.PerformClick(btnQuery);
                }
                return;
            }

            RefreshSheetRow(gStrNIDX, SaveMode.EDIT, bMult);
        }

        /// <summary>
        /// Re-reads saved rows from the database with the shared SELECT and merges them into
        /// m_dtTable. Single mode handles one nidx, appending it for ADDNEW or overwriting it for
        /// EDIT. Multi mode overwrites every selected row.
        /// </summary>
        private void RefreshSheetRow(string _nidx, SaveMode _savemode, bool bMult = false)
        {
                string sql;
                DataRow row;

            if(!bMult)
            {
                sql = String.Format("{0} WHERE a.nidx = {1}", GetSqlSelect(), _nidx);

                row = GVar.Db.GetDataRow(sql);

                // Nothing is merged when the row no longer exists.
                if (row == null)
                    return;

                if (row["ccode"] == null || row["ccode"].ToString() == "")
                {
                    row["comp_name"] = Properties.Resources.Str00428; // 전체공지
                }

                switch (_savemode)
                {
                    case SaveMode.ADDNEW:
                        // ImportRow appends at the end, so the new row is at list index Count-1
                        // and is selected there; the total also grows by one.
                        m_dtTable.ImportRow(row);

                        dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                        m_countAll++;
                        RefreshDataCount();
                        break;
                    case SaveMode.EDIT:
                        GVar.Db.DataRowOverwrite(row, m_dtTable);
                        break;
                }
            }
            else
            {
               string sNidx = string.Empty;

               // Progress total is the number of selected rows, e.g. 3 selected rows give a bar of
               // 3 steps.
               double total = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
               ProgressDialog prog = new ProgressDialog();
               prog.Show(this.Owner, Properties.Resources.Str05295, total);

               foreach(DataRowView dr in dataGrid1.SelectedItems)
               {

                    sNidx = dr.Row["nidx"].ToString();
                    sql = String.Format("{0} WHERE a.nidx = {1}", GetSqlSelect(), sNidx);

                    row = GVar.Db.GetDataRow(sql);

                    // The first selected row that no longer exists stops the loop; rows after it
                    // keep their old values.
                    if (row == null)
                    {
                        prog.Close();
                        return;
                    }

                    if (row["ccode"] == null || row["ccode"].ToString() == "")
                    {
                        row["comp_name"] = Properties.Resources.Str00428; // 전체공지
                    }

                    GVar.Db.DataRowOverwrite(row, m_dtTable);
                        

                    prog.Increase();
                }
                
                prog.Close();     
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Add mode with the continue option: the dialog can save several notices, and each
            // save is passed to SaveWindowHandler, which inserts it into the grid.
            OrderNoticeSaveWindow saveWindow = new OrderNoticeSaveWindow(SaveMode.ADDNEW, m_bizMode);
            saveWindow.Owner = this.Owner;
            saveWindow.IsShowContinue = true;
            saveWindow.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);

            bool? result = saveWindow.ShowDialog();

            if (result == null || result == false)
                return;
        }

        void SetCCodeList()
        {
            if (m_sCCodeList == null) 
                return;

            // Adds each selected nidx only once; IndexOf below zero means it is not yet in the
            // list.
            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                if (m_sCCodeList.IndexOf(item.Row["nidx"].ToString()) < 0)
                    m_sCCodeList.Add(item.Row["nidx"].ToString());
            }
        }

        void SaveWindowHandler(string _nidx, SaveMode _saveMode)
        {
            // Always single-row refresh, since the add dialog reports one notice at a time.
            RefreshSheetRow(_nidx, _saveMode);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete permission is checked before the confirmation prompt.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
                return;

            Cursor = Cursors.Wait;

            this.DataDelete(dataGrid1.View.FocusedRowHandle);

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Deletes every selected notice from the database, stopping at the first failure. The nidx
        /// values that were deleted are then removed from m_dtTable in a second pass. Returns false
        /// when the user declines or a delete fails.
        /// </summary>
        bool DataDelete(int _rowHandle)
        {
            bool bSuccess = true;

            string sNidx = string.Empty;
            string delData = string.Empty;

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05296, false) == MessageBoxResult.No)
                return false;

            double total = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
            ProgressDialog prog = new ProgressDialog();
            prog.Show(this.Owner, Properties.Resources.Str05297, total);

            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                sNidx = item.Row["nidx"].ToString();

                prog.Increase();

                // On failure the loop breaks before the decrement below, so m_countAll drops only
                // for rows actually deleted.
                if (!m_dbObject.DeleteRow(sNidx))
                {
                    Cursor = Cursors.Arrow;
                    prog.Close();

                    bSuccess = false;
                     
                    break;
                }
                else
                {
                    // Builds a comma-led list, e.g. ",12,15"; Substring(1) and Split below turn it
                    // into "12" and "15".
                    delData += string.Format(",{0}", sNidx);
                }


                m_countAll--;
            }

          
            prog.Close();

            // Local rows are removed after the loop, so the selection being iterated is not
            // changed during it; rows deleted before a failure are still removed.
            if (delData != string.Empty)
            {
                string[] deleted = delData.Substring(1).Split(',');
                prog = new ProgressDialog();
                prog.Show(this.Owner, Properties.Resources.Str05298, double.Parse(deleted.Length.ToString()));

                for (int i = 0; i < deleted.Length; i++)
                {
                    prog.Increase();
                    GVar.Db.DataRowDelete(m_dtTable, deleted[i]);
                }
                prog.Close();

            }
            if (bSuccess)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                dataGrid1.View.Focus();
                RefreshDataCount();
            }
            else
            {
                RefreshDataCount();
                return false;
            }

            return bSuccess;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the "(GV)PrintYn" permission; without it an information message is
            // shown.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();

            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            this.dataGrid1.PrintDialog(content, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        string GetRowKey(int _rowHandle)
        {
            // A negative handle is returned as null, which btnEdit treats as nothing selected.
            if (_rowHandle < 0)
                return null;

            DataRowView row = dataGrid1.GetRow(_rowHandle) as DataRowView;

            // Reads the key column named by the table helper, not a fixed column name.
            return row.Row[m_dbObject.KeyField].ToString();
        }

        void RefreshDataCount()
        {
            // Formats with thousands separators, e.g. 12345 becomes "12,345"; before counting, the
            // total shows "-1".
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }



        #region Spread Event

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens the edit dialog.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter is marked handled so the grid does not act on it as well, and the edit
                // dialog opens instead.
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);
            }
        }
        #endregion
        /// <summary>
        /// 매입라디오버튼 눌렀을 때 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoBuy_Click(object sender, RoutedEventArgs e)
        {
            // Mode is set before the query click, since the query filters biztype by m_bizMode.
            m_bizMode = BizMode.BUY;
            
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
            ControlsUtil.PerformClick(btnQuery);
            // Cleared after the query, which has just added the old selection to the list, so
            // changing side starts with no selection counted.
            m_sCCodeList.Clear();
            dataGrid1.UnselectAll();

            lblSelectCount.Content = "0";
        }

        /// <summary>
        /// 매출라디오버튼 눌렀을 때 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdoSale_Click(object sender, RoutedEventArgs e)
        {
            m_bizMode = BizMode.SALE;

            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
            // Same order as rdoBuy_Click: the query runs in the new mode, then the stored
            // selection and the label are reset.
            ControlsUtil.PerformClick(btnQuery);
            m_sCCodeList.Clear();
            dataGrid1.UnselectAll();

            lblSelectCount.Content = "0";
        }

        private void dataGrid1_MouseLeftButtonUp(object sender, GridSelectionChangedEventArgs e)
        {
            if (m_sCCodeList == null) 
                return;

            // The label is updated only when the event's ControllerRow is negative.
            if (e.ControllerRow < 0)
                lblSelectCount.Content = (m_sCCodeList.Count + dataGrid1.SelectedItems.Count).ToString();
        }
        /// <summary>
        /// 전체토글
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTrun_Click(object sender, RoutedEventArgs e)
        {
            // Inverts the selection: the selected nidx values are stored, all rows are selected,
            // then those stored rows are unselected. For example, with {2,4} selected among rows 1
            // to 5, rows {1,3,5} end up selected; with nothing selected, all rows are selected.
            List<string> list = new List<string>();
            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                list.Add(item.Row["nidx"].ToString());            
            }
            dataGrid1.SelectAll();

            if (list.Count>0)
            {
                // Loop index i is used as a row handle for both GetCellValue and UnselectItem.
                for (int i = 0; i < dataGrid1.VisibleRowCount; i++)
                {
                    if (list.IndexOf(dataGrid1.GetCellValue(i, "nidx").ToString())>=0)
                    {
                        dataGrid1.UnselectItem(i);
                    }
                }
            }

            lblSelectCount.Content = (m_sCCodeList.Count + dataGrid1.SelectedItems.Count).ToString();
        }
        /// <summary>
        /// 전체선택해제
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Clears both the stored list and the grid selection, so the label can be set straight
            // to zero.
            m_sCCodeList.Clear();
            dataGrid1.UnselectAll();

            lblSelectCount.Content = "0";
        }
        /// <summary>
        /// 데이터 선택 시 일어나는 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataview_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (m_sCCodeList == null) 
                return;

            if (e.ControllerRow < 0)
                lblSelectCount.Content = (m_sCCodeList.Count + dataGrid1.SelectedItems.Count).ToString();
        }
        /// <summary>
        /// 선택 건수 표시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_sCCodeList == null) 
                return;

            // Updates the label on every left mouse release, counting stored and currently
            // selected rows.
            lblSelectCount.Content = (m_sCCodeList.Count + dataGrid1.SelectedItems.Count).ToString();
        }

        /// <summary>
        /// 복사
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_COPY_YN, "공지사항 복사", false) == MessageBoxResult.No)
                return;

            double total = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());
            ProgressDialog prog = new ProgressDialog();
            prog.Show(this.Owner, Properties.Resources.Str05297, total);

            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                prog.Increase();

                // Each selected row is inserted again as a new notice; the first failed insert
                // stops the loop.
                if (!m_dbObject.InsertRow(item.Row))
                {
                    Cursor = Cursors.Arrow;
                    prog.Close();
                    break;
                }
            }

            prog.Close();

            FloatMsg.Show("복사가 완료되었습니다", this);

            // The grid is requeried so that the inserted copies appear.
            ControlsUtil.PerformClick(btnQuery);
        }
    }
}
