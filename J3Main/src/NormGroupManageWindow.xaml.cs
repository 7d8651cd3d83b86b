/*
 * Master-detail editor for norm groups and the items under each group. The upper grid lists every
 * norm_group row. Focusing a row loads that group's norm_group_item rows into the lower grid, and
 * the group's code is kept in m_lastFocuesdNormGroupCode for later inserts, deletes and reloads.
 * Each grid ends with a blank input row from the table object's GetNewRow. Editing the name cell
 * on that row inserts a record, and editing any other row updates one. Print and Excel export act
 * on the item grid and need a focused group, whose name goes into the title.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using Microsoft.Win32;

namespace J3Main
{
    /// <summary>
    /// NormGroupManageWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NormGroupManageWindow : Window
    {
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid_Group = null;
        IConfigManager m_cfgGrid_Item = null;
        NormGroupTable m_GroupDbObject = null;
        NormGroupItemTable m_ItemDbObject = null;
        System.Data.DataTable m_dtGroup = null;
        System.Data.DataTable m_dtItem = null;
        /// <summary>
        /// Code of the group whose items are shown. Zero or below means none: item edits are
        /// refused and the item grid is left empty.
        /// </summary>
        int m_lastFocuesdNormGroupCode = 0;

        public NormGroupManageWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // Both grids share the form's config ID and differ only by suffix, so each grid keeps
            // its own saved layout.
            m_cfgGrid_Group = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Group");
            m_cfgGrid_Item = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Item");
            m_GroupDbObject = new NormGroupTable(GVar.Db);
            m_ItemDbObject = new NormGroupItemTable(GVar.Db);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            bool bResult = true;
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) bResult = false;
            if (!InitSpread()) bResult = false;
            if (!bResult) Close();
        }

        bool InitSpread()
        {            
            groupGrid.SetMjStyle(m_cfgGrid_Group, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            itemGrid.SetMjStyle(m_cfgGrid_Item, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            return true;
        }


        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            groupGrid.MjSaveLayout();
            itemGrid.MjSaveLayout();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Group data is first queried here, once the window has rendered, not in the
            // constructor.
            RefreshSheet_Group();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission; without it only a message is shown.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // A focused group row whose group_name is empty is treated the same as no focused row.
            string strTitle = GetFocusedNormGroupName();
            if (string.IsNullOrEmpty(strTitle))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308);
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = Properties.Resources.Str14117 + " : " + strTitle;
            
            content.IsLandscape = true;
            // Only the item grid is printed, in landscape, with the group name in the left header
            // text.
            itemGrid.PrintDialog(content);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            string strTitle = GetFocusedNormGroupName();
            if (string.IsNullOrEmpty(strTitle))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308);
                return;
            }

            // The export title is built from a resource string and the group name, e.g. group "A"
            // gives "<text>[A]".
            GMod.ExportToExcel(itemGrid, false, Properties.Resources.Str14117 + "[" + strTitle + "]");
        }

        string GetFocusedNormGroupName()
        {
            string strTitle = string.Empty;

            DataRowView rowview = groupGrid.GetFocusedRow() as DataRowView;
            // With nothing focused the empty string is returned. A DBNull name also yields empty,
            // because DBNull.ToString() returns an empty string.
            if (rowview == null) return strTitle;

            strTitle = rowview.Row["group_name"].ToString();
            return strTitle;
        }








        #region .     [ Group Sheet ]


        private void btnGroupDel_Click(object sender, RoutedEventArgs e)
        {
            int iTotalRows = groupGrid.SelectedItems.Count;
            if (iTotalRows == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            // Anything but Yes cancels the delete without touching any row.
            if (MessageBox.Show(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str14117, MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;

            bool bResult = true;
            for (int i = 0; i < iTotalRows; i++)
            {
                DataRow row = (groupGrid.SelectedItems[i] as DataRowView).Row;

                // Rows with no code, such as the unsaved blank input row, are skipped.
                if (row["code"] != System.DBNull.Value)
                {
                    string strKey = row["code"].ToString();
                    // The loop stops at the first failed delete. Rows already deleted stay
                    // deleted, and the reload below shows what remains.
                    if (!m_GroupDbObject.DeleteRow(strKey))
                    {
                        bResult = false;
                        break;
                    }
                }
            }

            if (bResult) MessageBox.Show(Properties.Resources.MSG_DEL_SUCC);
            else MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);

            // The table is reloaded whether or not every delete succeeded, discarding the
            // selection and any unsaved input.
            RefreshSheet_Group();
        }


        private void dataViewGroup_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Negative row handles are not data rows. While isCellValueChangedNotEvent is set,
            // changes are ignored, so values the code itself sets are not saved again.
            if (e.RowHandle < 0 || groupGrid.isCellValueChangedNotEvent) return;

            DataRowView rowview = e.Row as DataRowView;
            if (rowview == null) return;
            DataRow row = rowview.Row;

            // Only edits to group_name reach the database; changes in other columns are not saved
            // here.
            if (e.Column.FieldName != "group_name") return;

            GroupChanged(row, e.Column.FieldName, e.Value);

            // After saving, focus moves down in the same column for quick entry; e.g. an edit on
            // row handle 3 selects handle 4.
            dataViewGroup.MoveNextRow();
            groupGrid.CurrentColumn = e.Column;
            groupGrid.SelectedItem = groupGrid.GetRow(e.RowHandle + 1);
        }

        private void dataViewGroup_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            if (e.NewRow == null) return;            
            // A code of zero or below makes RefreshSheet_Item clear the item grid instead of
            // querying.
            int iNGCode = GMod.ConvertToInt((e.NewRow as DataRowView).Row["code"]);
            RefreshSheet_Item(iNGCode);
        }

        /* 자료 새로 고침 */
        bool RefreshSheet_Group()
        {
            // The old table is disposed before the new query result replaces it.
            if (m_dtGroup != null) m_dtGroup.Dispose();
            m_dtGroup = null;

            string strSql = string.Empty;
            strSql += "SELECT *";
            strSql += " FROM norm_group";
            strSql += " ORDER BY code";
            m_dtGroup = GVar.Db.GetDataTable(strSql, true);

            groupGrid.ItemsSource = m_dtGroup;
            // The blank input row is added after binding, so it shows up in the grid that was just
            // bound.
            AddGroupNewRow(m_dtGroup); //입력행 추가                        

            // The cursor starts in group_name, the only column whose edits are saved.
            groupGrid.CurrentColumn = groupGrid.Columns["group_name"];
            groupGrid.UpdateLayout();
            return true;
        }

        /* 변경 */
        bool GroupChanged(DataRow _row, string _fieldName, object _realValue)
        {
            // A cleared value is replaced by GetDbNotNullValue for the column's type before
            // anything is written.
            if (_realValue == System.DBNull.Value) _row[_fieldName] = GVar.Db.GetDbNotNullValue(m_dtGroup.Columns[_fieldName].DataType);

            // Only the blank input row is in the Added state, so this branch is the insert path.
            if (_row.RowState == DataRowState.Added) //입력행
            {
                if (!m_GroupDbObject.InsertRow(_row))
                {
                    // Deleting an Added row removes it from the table completely, so a fresh input
                    // row has to be appended again.
                    _row.Delete();
                    AddGroupNewRow(m_dtGroup); //입력행 추가
                    return false;
                }
                AddGroupNewRow(m_dtGroup); //입력행 추가

                // The code is read after InsertRow, so the new group's items are loaded by the
                // code the insert left on the row.
                int iNGcode = GMod.ConvertToInt(_row["code"]);
                RefreshSheet_Item(iNGcode);
            }
            else
            {
                // While a cell is still in edit, the row reports Unchanged and keeps a Proposed
                // version. EndEdit commits that value so UpdateRow sees it.
                if (_row.RowState == DataRowState.Unchanged && _row.HasVersion(DataRowVersion.Proposed))
                    _row.EndEdit();

                _row["data_updater"] = GVar.LoginUser.UserCode;     //수정자
                if (!m_GroupDbObject.UpdateRow(_row))
                {
                    // A failed update reverts the row to the values it was loaded with.
                    _row.RejectChanges();
                    return false;
                }
            }

            // Accepting marks the row Unchanged, so its next edit takes the update branch instead
            // of inserting again.
            _row.AcceptChanges();
            return true;
        }

        /* 입력행 추가 */
        System.Data.DataRow AddGroupNewRow(DataTable _table, int _insertRow = -1)
        {
            // Every caller in this window ignores the returned row and uses only the side effect
            // on the table.
            return m_GroupDbObject.GetNewRow(_table, _insertRow);
        }





        #endregion

        #region .     [ Item Sheet ]


        private void btnItemDel_Click(object sender, RoutedEventArgs e)
        {
            int iTotalRows = itemGrid.SelectedItems.Count;
            if (iTotalRows == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return;
            }

            // The same delete flow as for groups, differing only in the caption resource.
            if (MessageBox.Show(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str00083, MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;

            bool bResult = true;
            for (int i = 0; i < iTotalRows; i++)
            {
                DataRow row = (itemGrid.SelectedItems[i] as DataRowView).Row;

                // As in the group delete, rows with no code, such as the blank input row, are
                // skipped.
                if (row["code"] != System.DBNull.Value)
                {
                    string strKey = row["code"].ToString();
                    if (!m_ItemDbObject.DeleteRow(strKey))
                    {
                        bResult = false;
                        break;
                    }
                }
            }

            if (bResult) MessageBox.Show(Properties.Resources.MSG_DEL_SUCC);
            else MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);

            // The reload stays on the group that was shown, even if some deletes failed.
            RefreshSheet_Item(m_lastFocuesdNormGroupCode);
        }


        private void dataViewItem_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Same guards as the group grid: skip non-data row handles and changes the code made
            // itself.
            if (e.RowHandle < 0 || itemGrid.isCellValueChangedNotEvent) return;

            DataRowView rowview = e.Row as DataRowView;
            if (rowview == null) return;
            DataRow row = rowview.Row;

            if (e.Column.FieldName != "item_name") return;
            // Saving an item requires a focused, saved group; without one the edit is undone.
            if (m_lastFocuesdNormGroupCode <= 0)
            {
                MessageBox.Show(Properties.Resources.Str14117 + " " + Properties.Resources.Str04308);
                row.RejectChanges();
                return;
            }
            ItemChanged(row, e.Column.FieldName, e.Value);

            // As in the group grid, focus moves to the next row in the same column after saving.
            dataViewItem.MoveNextRow();
            itemGrid.CurrentColumn = e.Column;
            itemGrid.SelectedItem = itemGrid.GetRow(e.RowHandle + 1);
        }


        /* 자료 새로 고침 */
        void RefreshSheet_Item(int _ngcode)
        {
            // The code is stored before the range check, so inserts and reloads keep following the
            // latest group even when it is zero.
            m_lastFocuesdNormGroupCode = _ngcode;

            if (m_dtItem != null) m_dtItem.Dispose();
            m_dtItem = null;

            // A non-positive code unbinds the grid and leaves m_dtItem null, and no query is run.
            if (m_lastFocuesdNormGroupCode <= 0)
            {
                itemGrid.ItemsSource = null;
                return;
            }

            string strSql = string.Empty;
            strSql += "SELECT i.*";
            strSql += " FROM norm_group_item AS i";
            strSql += " INNER JOIN norm_group AS g ON (g.code = i.ngcode)";
            // The code is an int, so only digits reach the SQL; e.g. 5 gives "WHERE i.ngcode = 5".
            // The join keeps only items whose group row exists.
            strSql += string.Format(" WHERE i.ngcode = {0}", _ngcode);
            strSql += " ORDER BY i.seq";
            m_dtItem = GVar.Db.GetDataTable(strSql, true);
            
            itemGrid.ItemsSource = m_dtItem;            
            // As with groups, a blank input row follows the loaded items for new entries.
            AddItemNewRow(m_dtItem); //입력행 추가

            // The cursor starts in item_name, the only column whose edits are saved.
            itemGrid.CurrentColumn = itemGrid.Columns["item_name"];
            itemGrid.UpdateLayout();
        }

        /* 입력행 추가 */
        System.Data.DataRow AddItemNewRow(DataTable _table, int _insertRow = -1)
        {
            return m_ItemDbObject.GetNewRow(_table, _insertRow);
        }

        /* 변경 */
        bool ItemChanged(DataRow _row, string _fieldName, object _realValue)
        {
            // Same as for groups: a cleared value is replaced by the column type's non-null value
            // before saving.
            if (_realValue == System.DBNull.Value) _row[_fieldName] = GVar.Db.GetDbNotNullValue(m_dtItem.Columns[_fieldName].DataType);

            if (_row.RowState == DataRowState.Added) //입력행
            {
                // New items are tied to the currently shown group before the insert.
                _row["ngcode"] = m_lastFocuesdNormGroupCode;

                if (!m_ItemDbObject.InsertRow(_row))
                {
                    // A failed insert drops the row and puts a new blank input row in its place.
                    _row.Delete();
                    AddItemNewRow(m_dtItem); //입력행 추가
                    return false;
                }

                // After a successful insert, a new input row is appended so entry can continue.
                AddItemNewRow(m_dtItem); //입력행 추가
            }
            else
            {
                // Commit a pending in-edit value so UpdateRow writes it.
                if (_row.RowState == DataRowState.Unchanged && _row.HasVersion(DataRowVersion.Proposed))
                    _row.EndEdit();

                // Each update records the logged-in user as the updater.
                _row["data_updater"] = GVar.LoginUser.UserCode;     //수정자
                if (!m_ItemDbObject.UpdateRow(_row))
                {
                    // A failed update restores the row's loaded values.
                    _row.RejectChanges();
                    return false;
                }
            }

            // Marking the row Unchanged sends its next edit through the update branch.
            _row.AcceptChanges();
            return true;
        }



        #endregion



    }
}
