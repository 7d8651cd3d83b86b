// BomListSeqManageWindow: BOM 다중셋팅(차수) 목록(정BOM bomlist_seq, 역BOM bomlist_yeo_seq: code, name, remarks)을 관리한다.
// 목록에서 추가/고침/삭제한 것을 BomListSeqTable로 저장하고(기본 0번은 고치거나 지울 수 없다), 저장하면 true를 돌려주어
// 호출한 화면(BomListUC, BomListManageUC, makeproductpricereportuc)이 차수 콤보를 다시 채운다. DepartManageWindow와 같은 꼴.
using System.Data;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class BomListSeqManageWindow : Window
    {
        /// <summary>
        /// Works on the seq table of the BomMode passed to the constructor. Its TableName drives
        /// the SELECT in Window_Loaded.
        /// </summary>
        private readonly BomListSeqTable m_dbObject;
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        /// <summary>
        /// Bound directly to the grid. The row states it collects (Added, Modified, Deleted) are
        /// exactly what btnSave_Click writes out.
        /// </summary>
        private DataTable m_dtTable;

        public BomListSeqManageWindow(BomMode _bomMode)
        {
            InitializeComponent();
            m_dbObject = new BomListSeqTable(GVar.Db, _bomMode);
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // F2 without modifiers clicks the save button, so keyboard saves take the same path as
            // the mouse.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnSave); e.Handled = true; } };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            dataGrid1.SetMjStyle(m_cfgGrid, this);
            m_dtTable = GVar.Db.GetDataTable("SELECT code, name, remarks, data_creator, data_updater FROM " + m_dbObject.TableName + " ORDER BY code");
            dataGrid1.ItemsSource = m_dtTable;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult is set only by a successful save. A window closed right after saving
            // therefore skips the prompt, and with unsaved changes answering No cancels the close.
            if (DialogResult == null && m_dtTable != null && m_dtTable.GetChanges() != null
                && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Title) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The new row comes from the table object and is appended to m_dtTable. The grid then
            // focuses it by turning its table index into a row handle.
            DataRow dr = m_dbObject.GetNewRow(m_dtTable);
            dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(dr));
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DataRowView drv = dataGrid1.GetFocusedRow() as DataRowView;
            if (drv == null) return;
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Title) == MessageBoxResult.No) return;
            // Delete only marks the row, and the database row goes when btnSave_Click runs. A row
            // added since loading is dropped from the DataTable at once, so it never reaches the
            // database.
            drv.Row.Delete();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Commits an open cell edit into the DataTable first, so the loop reads an up-to-date
            // row state.
            dataGrid1.View.CommitEditing();

            foreach (DataRow dr in m_dtTable.Rows)
            {
                bool result = true;
                if (dr.RowState == DataRowState.Deleted)
                {
                    // A deleted row can no longer read its current values, so its key comes from
                    // the Original version.
                    result = m_dbObject.DeleteRow(dr["code", DataRowVersion.Original].ToString());
                }
                else if (dr.RowState == DataRowState.Added || dr.RowState == DataRowState.Modified)
                {
                    SaveMode mode = dr.RowState == DataRowState.Added ? SaveMode.ADDNEW : SaveMode.EDIT;
                    // The first invalid row stops the whole save with the window left open. Rows
                    // earlier in the loop have already been written.
                    if (!m_dbObject.IsValidInput(mode, dr))
                    {
                        if (m_dbObject.LastInvalidErrMessage != string.Empty) MessageBox.Show(m_dbObject.LastInvalidErrMessage, Title);
                        return;
                    }
                    // The updater is stamped on every written row. The creator is stamped only on
                    // new ones.
                    dr["data_updater"] = GVar.LoginUser.UserCode;
                    if (mode == SaveMode.ADDNEW)
                    {
                        dr["data_creator"] = GVar.LoginUser.UserCode;
                        result = m_dbObject.InsertRow(dr, true);
                    }
                    else
                    {
                        result = m_dbObject.UpdateRow(dr, true);
                    }
                }
                // Any failed insert, update or delete ends the loop at that row without setting
                // DialogResult.
                if (!result)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Closes the modal window with a true result. Because DialogResult is no longer null,
            // Window_Closing skips the unsaved-changes prompt.
            DialogResult = true;
        }
    }
}
