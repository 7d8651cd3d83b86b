// DepartManageWindow: 사업장의 부서(depart: code, name, ocode, hidden, remarks)를 관리한다. 사업장을 주면(new(ocode))
// 그 사업장의 부서를, 아니면 고른 사업장의 부서를 보여 주고, 목록에서 추가/고침/삭제한 것을 저장한다(DepartTable).
// 저장하면 true를 돌려주어 호출한 화면이 부서 콤보를 다시 채운다.
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class DepartManageWindow : Window
    {
        private readonly DepartTable m_dbObject = new DepartTable(GVar.Db);
        private readonly IConfigManager m_cfgForm;
        private readonly IConfigManager m_cfgGrid;
        /// <summary>
        /// The parameterless constructor passes -1; any value up to 0 means no fixed office.
        /// </summary>
        private readonly int m_iOcode;
        private DataTable m_dtTable;

        public DepartManageWindow() : this(-1) { }

        public DepartManageWindow(int _ocode)
        {
            InitializeComponent();
            m_iOcode = _ocode;
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // F2 with no modifier key clicks Save and is marked handled, so the focused control
            // does not also receive it.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnSave); e.Handled = true; } };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            dataGrid1.SetMjStyle(m_cfgGrid, this);
            // The given office is selected if it is above zero, otherwise the login user's office.
            // The office can be switched only when none was given and the user is an admin.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, m_iOcode > 0 ? m_iOcode : GVar.LoginUser.OfficeCode);
            cmbOffice.IsEnabled = m_iOcode <= 0 && GVar.LoginUser.IsAdmin;
            RefreshSheet();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt appears only while DialogResult is still null, so closing after a
            // successful save skips it. Answering No cancels the close before the layout is saved.
            if (DialogResult == null && m_dtTable != null && m_dtTable.GetChanges() != null
                && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Title) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private int Ocode { get { return GMod.ConvertToInt(cmbOffice.SelectedValue); } }

        private void RefreshSheet()
        {
            // Reloading replaces the table, which drops any unsaved edits for the previous office.
            m_dtTable = GVar.Db.GetDataTable("SELECT code, name, ocode, hidden, remarks FROM depart WHERE ocode = " + Ocode + " ORDER BY code");
            dataGrid1.ItemsSource = m_dtTable;
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that removes nothing, like the one made while the combo is filled, is
            // ignored because Window_Loaded loads the list itself.
            if (e.RemovedItems.Count == 0) return;
            RefreshSheet();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataRow dr = m_dbObject.GetNewRow(m_dtTable);
            // New departments belong to the office selected now and start with hidden at 0.
            dr["ocode"] = Ocode;
            dr["hidden"] = 0;
            dataGrid1.View.FocusedRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(dr));
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DataRowView drv = dataGrid1.GetFocusedRow() as DataRowView;
            if (drv == null) return;
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Title) == MessageBoxResult.No) return;
            // Delete marks a loaded row Deleted so Save can remove it; a row added since loading
            // leaves the table at once.
            drv.Row.Delete();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Committing the open cell edit first makes its change show in RowState.
            dataGrid1.View.CommitEditing();

            // All names are checked before any write, so a blank name in one changed row stops the
            // save with nothing written.
            foreach (DataRow dr in m_dtTable.Rows)
            {
                if (dr.RowState != DataRowState.Deleted && dr.RowState != DataRowState.Unchanged && dr["name"].ToString().Trim() == "")
                {
                    MessageBox.Show("부서명을 입력하세요.", Title);
                    return;
                }
            }

            // Rows are written one by one and the loop stops at the first failure, so rows written
            // before it stay in the database. A deleted row's code is read from its Original
            // version because a deleted row has no current values.
            foreach (DataRow dr in m_dtTable.Rows)
            {
                bool result = true;
                if (dr.RowState == DataRowState.Added) result = m_dbObject.InsertRow(dr);
                else if (dr.RowState == DataRowState.Modified) result = m_dbObject.UpdateRow(dr);
                else if (dr.RowState == DataRowState.Deleted) result = m_dbObject.DeleteRow(dr["code", DataRowVersion.Original].ToString());
                if (!result)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Setting DialogResult closes the window, and Window_Closing then skips the
            // unsaved-changes prompt.
            DialogResult = true;
        }
    }
}
