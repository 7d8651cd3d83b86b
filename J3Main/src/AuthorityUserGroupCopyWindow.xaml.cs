/*
 * Copies every permission row of one user group to another. On load, both combo boxes are filled
 * with the groups whose code is above 2, and Save (the button or a bare F2) runs DataSave.
 * DataSave checks the choice with IsValid and asks for confirmation. It then deletes all
 * authority_set rows of the target group and runs the INSERT ... SELECT from GetInsertSql, so the
 * target ends with an exact copy of the source rather than a merge. A successful copy sets
 * m_isSaved, which Window_Closing turns into a true DialogResult for the window that opened this
 * one.
 */
namespace J3Main
{
    using MjLib;
    using MjWpfControls;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// 사용자그룹 권한 복사 대화상자 클래스입니다.
    /// </summary>
    public partial class AuthorityUserGroupCopyWindow : Window
    {
        /// <summary>
        /// Set only after the insert succeeds, and read on closing to tell the opener that
        /// permissions changed.
        /// </summary>
        private bool m_isSaved = false;

        /// <summary>
        /// 생성자(디폴트 생성자)입니다.
        /// </summary>
        public AuthorityUserGroupCopyWindow()
        {
            InitializeComponent();
        }

        #region Form 이벤트 처리 ==============================================================================

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            J3Main.Modules.FillComboBoxUtil.Fill(cmbFrom, J3Main.DbObject.AuthorityUserGroupTable.GetFillComboBoxData(" code > 2 "), 
                J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
            J3Main.Modules.FillComboBoxUtil.Fill(cmbTo, J3Main.DbObject.AuthorityUserGroupTable.GetFillComboBoxData(" code > 2 "), 
                J3Main.Modules.FillComboBoxUtil.TopItemType.NONE);
            // Focus starts on the source group so the user can pick it straight away.
            cmbFrom.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_isSaved)
            {
                DialogResult = true;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    // Only a bare F2 saves; Ctrl+F2 and other combinations pass through unhandled.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DataSave();
        }

        #endregion ============================================================================== Form 이벤트 처리

        #region Data Save 보조 메소드 ==========================================================================

        private void DataSave()
        {
            if (!IsValid()) return;
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04442, cmbFrom.Text, cmbTo.Text), "", false) == MessageBoxResult.No) return;
            // Clears every permission row of the target group first; a negative count from the
            // delete ends the save before any insert runs.
            if (GVar.Db.ExecuteDeleteN("authority_set", "auth_group_code", cmbTo.SelectedValue) < 0)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, Owner, false, 1000); 
                return;
            }
            // Zero inserted rows counts as a failure, and m_isSaved stays false.
            if (GVar.Db.ExecuteNonQuery(GetInsertSql()) <= 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_SAVE_FAIL, "");
                return;
            }
            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            m_isSaved = true;
        }

        private bool IsValid()
        {
            // The values 0 and 1 are refused for either side, and the two sides must also differ.
            if (cmbFrom.SelectedValue.Equals(0) || cmbFrom.SelectedValue.Equals(1))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04444, Properties.Resources.Str03758);
                return false;
            }
            if (cmbTo.SelectedValue.Equals(0) || cmbTo.SelectedValue.Equals(1))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04445, Properties.Resources.Str03758);
                return false;
            }
            if (cmbFrom.SelectedValue.Equals(cmbTo.SelectedValue))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04447, Properties.Resources.Str03758);
                return false;
            }
            // The source group must already own at least one authority_set row; otherwise there is
            // nothing to copy, and the target would only be emptied by the delete.
            string sql = string.Format(" auth_group_code = {0} ", cmbFrom.SelectedValue);
            if (!GVar.Db.IsExistRow("authority_set", sql))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04446, Properties.Resources.Str03758);
                return false;
            }
            return true;
        }

        private string GetInsertSql()
        {
            string sql = string.Empty;
            // Example: copying from group 5 to group 7 while logged in as user 12 selects each row
            // with auth_group_code = 5. It inserts that row with group 7, the same item code and
            // the four allow flags, NOW() as the creation time, and 12 as both creator and
            // updater.
            sql += " INSERT INTO authority_set  (auth_group_code, auth_item_code,  view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow,  data_created, data_creator, data_updater) ";
            sql += " SELECT ";
            sql += string.Format(" {0}, auth_item_code, ", cmbTo.SelectedValue);
            sql += " view_auth_allow, input_auth_allow, edit_auth_allow, del_auth_allow, ";
            sql += string.Format(" NOW(), {0}, {1} ", GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
            sql += " FROM authority_set ";
            sql += string.Format(" WHERE auth_group_code = {0} ", cmbFrom.SelectedValue);
            return sql;
        }
        #endregion ================================================================================ Data Save 보조 메소드
    }
}
