/*
 * Copies one employee's stored menu settings and grid layouts onto another employee, replacing
 * what the target had. Both combo boxes list the same employees, those with a nonzero code and not
 * hidden. Saving runs IsValid, asks for a final confirmation, and then handles user_config and
 * user_grid_config in turn. For each table, it deletes the target's rows and inserts copies of the
 * source's rows under the target's code, using the SQL from the two Get...Sql methods. A negative
 * result from any of these statements stops the remaining steps.
 */
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace J3Main
{
    /// <summary>
    /// INSERT INTO user_config  (user_code, menu_name, config_key, config_val, data_updated) 
    /// SELECT 2, menu_name, config_key, config_val, NOW() FROM user_config WHERE user_code = 3;
    /// 
    /// INSERT INTO user_grid_config  (user_code, menu_name, grid_name, layout_xml, data_updated) 
    /// SELECT 2, menu_name, grid_name, layout_xml, NOW() FROM user_grid_config WHERE user_code = 3;
    /// </summary>
    public partial class EmployeesSettingCopyWindow : Window
    {
        private Dictionary<string, string> mDict = null;

        public EmployeesSettingCopyWindow()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both lists use one filter, so any listed employee can be picked on either side and
            // IsValid must catch a matching pair.
            FillComboBoxUtil.Fill(cmbFrom, DbObject.EmployeesTable.GetFillComboBoxData("code <> 0 and hidden = 0"));
            FillComboBoxUtil.Fill(cmbTo, DbObject.EmployeesTable.GetFillComboBoxData("code <> 0 and hidden = 0"));
            cmbFrom.Focus();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DataSave();
        }

        private void DataSave()
        {
            if (!IsValid())
            {
                return;
            }

            // The format fills in the display text of both boxes, so the prompt names the
            // employees rather than their codes.
            if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str10199, cmbFrom.Text, cmbTo.Text)) == MessageBoxResult.No)
            {
                return;
            }

            // The target's rows are removed first so the insert replaces them instead of adding to
            // them; a negative count ends the save before anything is copied.
            int nRes = GVar.Db.ExecuteDeleteN("user_config", "user_code", cmbTo.SelectedValue);

            if (nRes < 0)
            {                
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this.Owner);
                return;
            }

            // The copy is one INSERT ... SELECT, so a source with no user_config rows gives 0 and
            // the grid table is still copied.
            if (GVar.Db.ExecuteNonQuery(GetInsertUserConfigSql()) < 0)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // Grid layouts go through the same delete-then-copy steps only after the config copy
            // has not failed.
            nRes = GVar.Db.ExecuteDeleteN("user_grid_config", "user_code", cmbTo.SelectedValue);

            // Grid rows use the same delete-first rule; a negative count stops before the layouts
            // are copied.
            if (nRes < 0)
            {                
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this.Owner);
                return;
            }

            if (GVar.Db.ExecuteNonQuery(GetInsertUserGridConfigSql()) < 0)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // Reached only when all four statements returned a non-negative count.
            MsgBox.ShowInformation(Properties.Resources.Str10201, Properties.Resources.Str00698);
        }

        private bool IsValid()
        {           
            // An employee whose selected value equals 1 is refused as a copy target.
            if (cmbTo.SelectedValue.Equals(1))
            {
                MsgBox.ShowInformation(Properties.Resources.Str10196, Properties.Resources.Str03758);
                return false;
            }

            // Copying an employee onto itself is refused, because its rows would be deleted before
            // they could be selected.
            if (cmbFrom.SelectedValue.Equals(cmbTo.SelectedValue))
            {
                MsgBox.ShowInformation(Properties.Resources.Str10197, Properties.Resources.Str03758);
                return false;
            }


            // The code passes through Convert.ToInt64, so the clause holds only a number.
            string whereStr = String.Format(" user_code = {0} ", Convert.ToInt64(cmbFrom.SelectedValue));
            
            // With no rows in either source table, the copy would only clear the target, so the
            // user must agree to go on.
            if (!GVar.Db.IsExistRow("user_config", whereStr) && !GVar.Db.IsExistRow("user_grid_config", whereStr))
            {
                if(MsgBox.ShowYesNo(Properties.Resources.Str10200, Properties.Resources.Str00014) == MessageBoxResult.No)
                {
                    return false;
                }
            }   

            whereStr = String.Format(" user_code = {0} ", Convert.ToInt64(cmbTo.SelectedValue));
            
            // Existing target rows in either table will be deleted, so the user is asked before
            // they are overwritten.
            if (GVar.Db.IsExistRow("user_config", whereStr) || GVar.Db.IsExistRow("user_grid_config", whereStr))
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str10198, Properties.Resources.Str00014) == MessageBoxResult.No)
                {
                    return false;
                }
            }   
                    
            return true;
        }

        /// <summary>
        /// INSERT INTO user_config  (user_code, menu_name, config_key, config_val, data_updated) 
        /// SELECT 2, menu_name, config_key, config_val, NOW() FROM user_config WHERE user_code = 3;
        /// </summary>
        private String GetInsertUserConfigSql()
        {
            String sqlStr = String.Empty;

            sqlStr += " INSERT INTO user_config  (user_code, menu_name, config_key, config_val, data_updated) ";
            sqlStr += " SELECT ";
            // Only user_code is replaced. For example, with target 2 and source 3, each source row
            // is inserted again with 2 and a fresh NOW() timestamp.
            sqlStr += String.Format(" {0}, ", Convert.ToInt64(cmbTo.SelectedValue));
            sqlStr += " menu_name, config_key, config_val, NOW()";
            sqlStr += " FROM user_config ";
            sqlStr += String.Format(" WHERE user_code = {0} ", Convert.ToInt64(cmbFrom.SelectedValue));

            return sqlStr;
        }

        /// <summary>
        /// INSERT INTO user_grid_config  (user_code, menu_name, grid_name, layout_xml, data_updated) 
        /// SELECT 2, menu_name, grid_name, layout_xml, NOW() FROM user_grid_config WHERE user_code = 3;
        /// </summary>
        private String GetInsertUserGridConfigSql()
        {
            String sqlStr = String.Empty;

            sqlStr += " INSERT INTO user_grid_config  (user_code, menu_name, grid_name, layout_xml, data_updated) ";
            sqlStr += " SELECT ";
            sqlStr += String.Format(" {0}, ", Convert.ToInt64(cmbTo.SelectedValue));
            // layout_xml is copied unchanged, so the target gets the source's grid layouts
            // exactly; data_updated is set to the server's current time.
            sqlStr += " menu_name, grid_name, layout_xml, NOW()";
            sqlStr += " FROM user_grid_config ";
            sqlStr += String.Format(" WHERE user_code = {0} ", Convert.ToInt64(cmbFrom.SelectedValue));

            return sqlStr;
        }
    }
}
