/*
 * Shows user log entries, with the employee name for each, for a date range and an optional
 * employee, and lets an administrator delete the entries that match the same filter. The
 * constructor loads the form and grid settings, Loaded applies them and prepares the employee
 * finder, and ContentRendered closes the window if the user has no view rights. Query, the F5 key
 * and a confirmed delete all reload the grid through RefreshSheet. RefreshSheet keeps the fetched
 * table in a field, and delete reads that field to tell whether any rows are shown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    public partial class UserlogUC : MdiChildCommon
    {
        /// <summary>
        /// Holds the table from the last RefreshSheet. Delete treats null or zero rows as nothing
        /// to delete, so no delete can run until a query has returned rows.
        /// </summary>
        private System.Data.DataTable m_dtTable = null;

        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;
        private MjLib.DB.Database m_db;

        public UserlogUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // Grid settings are keyed by the ID of the form settings, so the form settings must be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step or the grid setup fails, the window is closed.
            if (!InitControls()) { Close(); }

            EmployeesFindWindow.Params cusFindParam = new EmployeesFindWindow.Params("");
            cusFindParam.Ocode = -1;
            
            fbEmployees.Parms = cusFindParam;
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The form state and the grid layout are both saved when the window closes.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // Each function key acts only when no modifier is held, so combinations such
                    // as Ctrl+F5 pass through untouched.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnPrint);
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnExcel);
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //상단 메뉴 권한 변경으로 인해 추가된 부분
            if (!GVar.Auth.GetValue("(GV)PrintYn"
                , DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                // Without the print authority entry, a message is shown and the print dialog never
                // opens.
                MjLib.MsgBox.ShowInformation(
                                 J3Main.Properties.Resources.Str11068);
                return;
            }

            var content = new MjWpfControls.MjDataGridPrintContent();
            dataGrid1.PrintDialog(content, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order: admin flag, loaded rows, confirmation, then delete
            // authority. The first check that fails shows its message and stops the delete.
            if (!GVar.LoginUser.IsAdmin)
            {
                MjLib.MsgBox.ShowExclamation(J3Main.Properties.Resources.Str07012);
            }
            else if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MjLib.MsgBox.ShowExclamation(J3Main.Properties.Resources.Str04998);
            }
            else if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str05946) == MessageBoxResult.Yes)
            {
                if(!GVar.Auth.CheckAuth
                (
                    this.GetType().Name, DbObject.AuthorityType.DEL,
                        false,true, true
                ))
                {
                    MjLib.MsgBox.ShowExclamation(
                                    J3Main.Properties.Resources.Str11001);
                }
                else
                {
                    //삭제
                    string strSql = "DELETE l FROM userlog AS l";
                    // Each day is covered in full, from 00:00:00 on the first date to 23:59:59 on
                    // the second. If the second date is before the first, BETWEEN matches nothing.
                    strSql += " WHERE" + string.Format(
                                            " l.logdate BETWEEN '{0:yyyy-MM-dd} 00:00:00' AND '{1:yyyy-MM-dd} 23:59:59'"
                                            , dtpDate.SelectedDate1
                                            , dtpDate.SelectedDate2);
                    // An empty employee code applies no employee filter, so entries for all
                    // employees in the range are deleted.
                    if(fbEmployees.Code != string.Empty)
                    {
                        // SqlNumber turns a non-numeric code into NULL. The condition "ecode =
                        // NULL" matches no row, so nothing is deleted.
                        strSql += " AND ecode = " + SqlNumber(fbEmployees.Code);
                    }
                  
                    // Success is reported only if at least one row was removed. Zero affected rows
                    // shows the failure message.
                    if (GVar.Db.ExecuteNonQuery(strSql) > 0)
                    {
                        MjLib.MsgBox.ShowExclamation(J3Main.Properties.Resources.Str04130);
                    }
                    else
                    {
                        MjLib.MsgBox.ShowExclamation(J3Main.Properties.Resources.MSG_DEL_FAIL);
                    }
                }
                // The grid reloads after any confirmed delete, even when the authority check
                // refused it.
                RefreshSheet(dataGrid1);
            }
        }

        private bool InitControls()
        {
            if(!LoadedCommon(m_cfgForm)) return false;
            InitSpread(dataGrid1);
            return true;
        }

        private void InitSpread(MjWpfControls.MjDataGrid _grid)
        {
            _grid.SetMjStyle(
              m_cfgGrid
            , this
            , MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW
            , MjWpfControls.MjDataGrid.CustomSummaryType.None
            );
        }

        private void RefreshSheet(MjWpfControls.MjDataGrid _datagrid)
        {
            // The grid is detached from the old table before the new query runs.
            _datagrid.ItemsSource = null;

            // The inner join hides log rows whose ecode matches no employee. Delete filters
            // userlog alone, so it can still remove those rows.
            string strSql = "select e.name as em_name, l.logdate as log_logdate, l.remarks as log_remarks from userlog as l inner join employees as e on e.code = l.ecode ";
            strSql += " WHERE" + string.Format(
                                        " l.logdate BETWEEN '{0:yyyy-MM-dd} 00:00:00' AND '{1:yyyy-MM-dd} 23:59:59'"
                                        , dtpDate.SelectedDate1
                                        , dtpDate.SelectedDate2);
            if (fbEmployees.Code != string.Empty)
            {
                strSql += " AND e.code =" + SqlNumber(fbEmployees.Code);
            }
            strSql += " order by e.name";

            m_dtTable = GVar.Db.GetDataTable(strSql
                                            , true
                                            , false);

            _datagrid.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// Returns the parsed integer as text, or NULL for anything long.TryParse rejects. For
        /// example, "42" gives "42", " 7" gives "7", and "abc" or a value beyond the range of long
        /// gives "NULL".
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The rights check runs after the content is drawn. Without view-or-use authority, the
            // window closes before focus moves to the date picker.
            if (!GVar.Auth.CheckAuth
            (
                this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE,
                    false, true, true
            ))
            {
                Close();
                return;
            }
            dtpDate.Focus();
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            
        }
    }
}
