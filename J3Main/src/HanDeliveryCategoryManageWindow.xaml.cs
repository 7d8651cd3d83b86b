// HanDeliveryCategoryManageWindow: 거래처 배송코드(han_delivery_category: code, name, remarks)를 관리한다. 목록에서
// 추가/고침/삭제한 것을 HanDeliveryCategoryTable로 저장하고 true를 돌려주어 거래처 등록창이 배송코드 콤보를 다시 채운다.
using System.Data;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class HanDeliveryCategoryManageWindow : Window
    {
        /// <summary>
        /// Table object bound to the shared database; it creates new rows in m_dtTable and writes
        /// each pending insert, update and delete when saving.
        /// </summary>
        private readonly HanDeliveryCategoryTable m_dbObject = new HanDeliveryCategoryTable(GVar.Db);
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        /// <summary>
        /// Stays null until Window_Loaded fills it, which is why Window_Closing checks it. Each
        /// row's RowState decides what btnSave_Click writes.
        /// </summary>
        private DataTable m_dtTable;

        public HanDeliveryCategoryManageWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) { Close(); return; }

            dataGrid1.SetMjStyle(m_cfgGrid, this);
            // data_creator and data_updater are loaded with the visible columns so that
            // btnSave_Click can stamp them before it writes.
            m_dtTable = GVar.Db.GetDataTable("SELECT code, name, remarks, data_creator, data_updater FROM han_delivery_category ORDER BY code");
            dataGrid1.ItemsSource = m_dtTable;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The unsaved-changes prompt shows only while DialogResult is still unset (not after a
            // successful save) and some row has been added, changed or deleted. Answering No
            // cancels the close, and the layout is not saved.
            if (DialogResult == null && m_dtTable != null && m_dtTable.GetChanges() != null
                && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Title) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 without modifiers goes through the save button's click, so keyboard and mouse
            // saves run the same path.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataRow dr = m_dbObject.GetNewRow(m_dtTable);
            // The row's position in the DataTable is turned into a grid row handle so that focus
            // moves onto the new row, ready to edit.
            dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(dr));
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DataRowView drv = dataGrid1.GetFocusedRow() as DataRowView;
            if (drv == null) return;
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Title) == MessageBoxResult.No) return;
            // A row that was never saved is removed outright. A loaded row is only marked Deleted
            // and stays in the table until btnSave_Click sends its delete.
            drv.Row.Delete();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Commits a cell that is still being edited, so its value counts toward the row's
            // RowState before the rows are checked.
            dataGrid1.View.CommitEditing();

            // Rows are written one at a time. The first failure shows a message and returns, so
            // the window stays open, rows already written remain in the database, and DialogResult
            // stays unset.
            foreach (DataRow dr in m_dtTable.Rows)
            {
                bool result = true;
                if (dr.RowState == DataRowState.Added || dr.RowState == DataRowState.Modified)
                {
                    dr["data_updater"] = GVar.LoginUser.UserCode;
                    if (dr.RowState == DataRowState.Added)
                    {
                        dr["data_creator"] = GVar.LoginUser.UserCode;
                        result = m_dbObject.InsertRow(dr);
                    }
                    else result = m_dbObject.UpdateRow(dr);
                }
                else if (dr.RowState == DataRowState.Deleted)
                {
                    // The current values of a Deleted row cannot be read, so the key comes from
                    // the Original version.
                    result = m_dbObject.DeleteRow(dr["code", DataRowVersion.Original].ToString());
                }
                if (!result)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Setting DialogResult closes the window and makes Window_Closing skip the
            // unsaved-changes prompt.
            DialogResult = true;
        }
    }
}
