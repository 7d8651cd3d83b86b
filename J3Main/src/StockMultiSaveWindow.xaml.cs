/*
 * A dialog that applies the same change to many stock-move rows at once: the user ticks which
 * fields to change (deal date, out-warehouse, in-office, in-warehouse), picks values, and saves.
 * On save the steps run in a fixed order: check that ticks and values are filled in, write the
 * chosen values into every row of the caller's table, validate the rows that changed, then send
 * each changed row to the database behind a progress dialog. If any step fails, the table's
 * pending changes are rolled back. The in-warehouse list depends on the chosen in-office, so it is
 * refilled when that selection changes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;

using J3Main.DbObject;

using J3Main.Modules;

using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// StockMultiSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StockMultiSaveWindow : Window
    {
        private IConfigManager m_cfgForm = null;

        /// <summary>
        /// The caller's table, edited in place. The caller sees the new values after a successful
        /// save.
        /// </summary>
        private DataTable m_Table;
        private StockMoveTable m_db = null;

        public StockMultiSaveWindow(DataTable _Table)
        {
            InitializeComponent();

            this.m_Table = _Table;
            m_db = new StockMoveTable(GVar.Db);

            // The per-window config is loaded here so the shared load and close helpers can use
            // it.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        #region FormEvents
        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any combo box is filled.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            InitControls();
        }

        /// <summary>
        /// Preview fires before the focused control sees the key, so F2 with no modifier saves from
        /// any field. Marking the key handled stops it from going further.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #endregion

        #region ClickEvents
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus to the button first lets a control that commits its input on losing
            // focus do so before the values are read.
            if (!btnSave.IsFocused)
                btnSave.Focus();

            if (!DoSave())
            {
                // Undoes every row edit made by AssignData, back to the table's last accepted
                // state, so a retry starts from the original values.
                m_Table.RejectChanges();
                return;
            }

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false);

            this.DialogResult = true;
        }

        #endregion

        private bool InitControls()
        {
            // Out-warehouses are limited to the login user's office, while in-offices list all
            // offices.
            FillComboBoxUtil.Fill(cmbStoreHouses_Out, DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), "", null);
            FillComboBoxUtil.Fill(cmbOffices_In, DbObject.OfficesTable.GetFillComboBoxData(), "", null);

            if (GVar.LoginUser.IsAdminOrOfficeAdmin == false)
            {
                // For a non-admin user under this setting, the out-warehouse tick is disabled.
                // That user cannot choose the out-warehouse field, and the combo is preset.
                if(GVar.Auth.StockMoveStoreFix)
                {
                    chkField_StoreHouses_Out.IsEnabled = false;
                    cmbStoreHouses_Out.SelectedIndex = (int)GVar.LoginUser.StoreHouseCode;
                }
            }

            return true;
        }

        private bool DoSave()
        {
            // Each step stops the save on failure. Values are written into rows before validation
            // because IsValid reads the updated rows.
            if (IsCheckYn() == false) { return false; }

            if (AssignData() == false) { return false; }

            if (IsValid() == false) { return false; }

            MjWpfForms.ProgressDialog progressDialog = new ProgressDialog();
            progressDialog.Show(this, Properties.Resources.Str04182, m_Table.Rows.Count);

            bool result = DbUpdate(progressDialog);

            // The dialog closes whatever the update result was.
            progressDialog.Close();

            if (!result)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return false;
            }

            return true;
        }

        private bool AssignData()
        {
            // Every row gets every ticked field, not only selected rows. Unticked fields keep
            // their current values.
            foreach (DataRow dr in m_Table.Rows)
            {
                if (chkField_Dealdate.IsChecked == true)
                    TableBase.ChangedAssign(dr, "dealdate", txtDealdate.DateText);

                if (chkField_StoreHouses_Out.IsChecked == true)
                    TableBase.ChangedAssign(dr, "scode_o", cmbStoreHouses_Out.SelectedValue);

                if (chkField_Offices_In.IsChecked == true)
                    TableBase.ChangedAssign(dr, "ocode_i", cmbOffices_In.SelectedValue);

                if (chkField_StoreHouses_In.IsChecked == true)
                    TableBase.ChangedAssign(dr, "scode_i", cmbStoreHouses_In.SelectedValue);
            }

            return true;
        }

        private bool IsValid()
        {
            int count = 0;

            foreach (DataRow dr in m_Table.Rows)
            {
                // Only rows that AssignData actually changed are checked and counted.
                if (dr.RowState != DataRowState.Unchanged)
                {
                    if (m_db.IsValidInput(SaveMode.EDIT, dr) == false)
                    {
                        if (m_db.LastInvalidErrMessage != string.Empty)
                            MsgBox.ShowInformation(m_db.LastInvalidErrMessage);
                        else
                            MsgBox.ShowInformation(Properties.Resources.Str03985);

                        return false;
                    }

                    // Checks the new out-warehouse against the row's in-warehouse. If the
                    // in-warehouse was also ticked, that value is already in the row. Example:
                    // out-warehouse 3 chosen for a row whose in-warehouse is 3 is rejected.
                    if (chkField_StoreHouses_Out.IsChecked == true && (int)(cmbStoreHouses_Out.SelectedValue) == (int)(dr["scode_i"]))
                    {
                        MsgBox.ShowInformation("出창고와 동일한 入창고로는 수정할 수 없습니다.");
                        return false;
                    }

                    if (chkField_StoreHouses_In.IsChecked == true && (int)(cmbStoreHouses_In.SelectedValue) == (int)(dr["scode_o"]))
                    {
                        MsgBox.ShowInformation("入창고와 동일한 出창고로는 수정할 수 없습니다.");
                        return false;
                    }

                    // With this option on, changing the out-warehouse also needs the move check to
                    // pass. A failure here shows no message of its own.
                    if (GVar.ConfigDB.OptStockCurrentOutDontMove)
                    {
                        if (chkField_StoreHouses_Out.IsChecked == true && !m_db.IsCanStockMove(dr, true))
                            return false;
                    }

                    ++count;
                }
            }

            // When both warehouses are ticked, they must differ, whatever the rows hold.
            if (chkField_StoreHouses_Out.IsChecked == true &&
                chkField_StoreHouses_In.IsChecked == true &&
                (int)(cmbStoreHouses_Out.SelectedValue) == (int)(cmbStoreHouses_In.SelectedValue))
            {
                MsgBox.ShowInformation("出창고와 동일한 入창고로는 수정할 수 없습니다.");
                return false;
            }

            // Nothing changed in any row, so there is nothing to save.
            if (count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04196);
                return false;
            }

            return true;
        }

        private bool IsCheckYn()
        {
            bool IsChecked = false;

            // Only checkboxes whose names start with "chkField_" count. At least one must be
            // ticked.
            foreach (CheckBox cb in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(pnlFields))
            {
                if (cb.Name.StartsWith("chkField_"))
                {
                    if (cb.IsChecked == true)
                    {
                        IsChecked = true;
                        break;
                    }
                }
            }

            if (IsChecked == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04197, Properties.Resources.Str00055);
                return false;
            }
            else
            {
                if (chkField_Dealdate.IsChecked == true && txtDealdate.DateText == string.Empty)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str09168);
                    txtDealdate.Focus();
                    return false;
                }

                // The combos use -1 for no selection, so a ticked field left at -1 is refused and
                // focus moves there.
                if (chkField_StoreHouses_Out.IsChecked == true && (int)cmbStoreHouses_Out.SelectedValue == -1)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str09169);
                    cmbStoreHouses_Out.Focus();
                    return false;
                }

                if (chkField_Offices_In.IsChecked == true && (int)cmbOffices_In.SelectedValue == -1)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str09170);
                    cmbOffices_In.Focus();
                    return false;
                }

                if (chkField_StoreHouses_In.IsChecked == true && (int)cmbStoreHouses_In.SelectedValue == -1)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str09169);
                    cmbStoreHouses_In.Focus();
                    return false;
                }

                // The value test is always true at this point, because -1 was refused above. So
                // ticking the in-office always needs the in-warehouse ticked too.
                if (chkField_Offices_In.IsChecked == true && (int)cmbOffices_In.SelectedValue != -1)
                {
                    if (chkField_StoreHouses_In.IsChecked == false)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str09171);
                        cmbOffices_In.Focus();
                        return false;
                    }
                }
            }

            return true;
        }

        private bool DbUpdate(MjWpfForms.ProgressDialog progWin)
        {
            // Unchanged rows are skipped. The loop returns at the first failed row, so later rows
            // are not sent, and the progress bar advances once per row sent.
            foreach (DataRow dr in m_Table.Rows)
            {
                if (dr.RowState != DataRowState.Unchanged)
                {
                    if (!m_db.UpdateRow(dr, true))
                        return false;

                    progWin.Increase();
                }
            }

            return true;
        }

        private void cmbOffices_In_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when the combo goes from no selection to its first selection,
            // so the in-warehouse list is refilled only when the user changes an existing
            // selection.
            if (e.RemovedItems.Count == 0) return;

            FillComboBoxUtil.Fill(cmbStoreHouses_In, DbObject.StoreHousesTable.GetFillComboBoxData((int)cmbOffices_In.SelectedValue), "", null);
        }

        private void chkField_StoreHouses_In_click(object sender, RoutedEventArgs e)
        {
            // Ticking the in-warehouse needs the in-office ticked with a real office chosen.
            // Otherwise the tick is undone at once.
            if (chkField_Offices_In.IsChecked == false || (int)cmbOffices_In.SelectedValue <= 0)  // 사업장에서 선택하지 않음 전체 or 선택하지 않음
            {
                MsgBox.ShowInformation("入사업장을 선택하여주시기 바랍니다.");
                chkField_StoreHouses_In.IsChecked = false;
            }
        }


        #region AddonRenlevik
        private void chkField_Dealdate_Click(object sender, RoutedEventArgs e)
        {
        }

        private void chkField_StoreHouses_Out_Click(object sender, RoutedEventArgs e)
        {
        }

        private void chkField_Offices_In_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
