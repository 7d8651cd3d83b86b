/*
 * A document window where an administrator maintains access restrictions on four tabs: allowed
 * IPv4 addresses, MAC approvals with per-employee approval for the selected MAC, per-user login
 * time windows, and a read-only list of live database connections. Each tab has a RefreshSheet_
 * method that runs a query, stores the result in a DataTable field and binds it to that tab's
 * grid. The Query button, F5, a tab switch or a delayed double-click on the tab strip picks the
 * refresh to run by tab index. Cell-change handlers select rows as they are edited, and Edit and
 * Delete then act on whatever rows are selected. SQL is built by concatenating strings, with text
 * values passed through SqlText. Three checkboxes write on/off flags straight to the configuration
 * store.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Data;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using J3Main.Properties;
using J3Main.Modules;
using WinForms = System.Windows.Forms;

namespace J3Main
{
    /// <summary>
    /// SecuritySetManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SecuritySetManageUC : MdiChildCommon
    {
        /// <summary>
        /// Holds the IP tab rows plus at most one trailing blank entry row that AddEmptyRow adds.
        /// Several handlers compare its row count and last row with grid positions, so it must stay
        /// the grid's ItemsSource.
        /// </summary>
        private DataTable m_dtTable_IP;
        private DataTable m_dtTable_MAC;
        /// <summary>
        /// Holds one row per employee with a code above 1, each joined to that employee's approval
        /// for m_sMac.
        /// </summary>
        private DataTable m_dtTable_MAC_EMP;
        /// <summary>
        /// Holds one row per eligible employee with their two time windows.
        /// dataviewTIME_FocusedColumnChanged uses its row count to decide whether a next row
        /// exists.
        /// </summary>
        private DataTable m_dtTable_Time;
        private DataTable m_dtTable_Computer;

        /// <summary>
        /// MAC of the current dataGridMac row. RefreshSheet_MAC_X_Employees, DataExist and
        /// SaveMacXemp all build their SQL from it, so dataGridMac_CurrentItemChanged must set it
        /// before they run. An empty value clears the employee grid.
        /// </summary>
        private string m_sMac = string.Empty;

        /// <summary>
        /// Per-form user settings, used for the common layout load and save and for the macCol
        /// width stored under the key "macCol".
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Set while myTabCtrl_SelectionChanged runs its query, so a SelectionChanged raised during
        /// that work returns at once instead of querying again.
        /// </summary>
        private bool bSelectionChanging = false;

        /// <summary>
        /// Delays the re-query after a double-click on the tab strip. It is replaced on every
        /// double-click.
        /// </summary>
        private WinForms.Timer timer;
        /// <summary>
        /// Last tab index accepted by myTabCtrl_SelectionChanged. myTabCtrl_MouseLeftButtonUp puts
        /// the tab control back to this index.
        /// </summary>
        private int iSelectedIndex;

        public SecuritySetManageUC()
        {
            InitializeComponent();

            // Settings are looked up by the runtime type name. The grid settings hang off the form
            // settings' ID, so the form settings must be fetched first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_sMac = string.Empty;
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadedCommon is called here and again at the start of InitControls. Either failure
            // closes the window before any grid is styled or any flag is read.
            if (!LoadedCommon(m_cfgForm)) { Close(); return; }

            if (!InitControls()) { Close(); return; }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The view permission is checked only after the content has rendered, and the first IP
            // load comes after it, so a user without access never runs a query.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            { Close(); return; }

            // Only the IP tab is loaded at start; the other tabs load when they are selected.
            RefreshSheet_IP();
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGridIPSet.MjSaveLayout();
            dataGridMac.MjSaveLayout();
            dataGridTime.MjSaveLayout();
            datagridConnectCOM.MjSaveLayout();
            // A star width such as 2* is stored as the text 2. InitControls turns the stored text
            // back into a width with GridLengthConverter.
            m_cfgForm.SetValue("macCol", macCol.Width.ToString().Replace("*", ""));
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The function keys act only with no modifier held: F3 saves, F4 deletes and F5
            // queries. Each one simulates a button click, so the button handlers and their
            // permission checks run as usual.
            switch (e.Key)
            {
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                default:
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Edit and Delete are shown again on every query and are hidden only for tab 3, the
            // connection list, which has nothing to save or delete.
            btnEdit.Visibility = Visibility.Visible;
            btnDel.Visibility = Visibility.Visible;

            switch (myTabCtrl.SelectedIndex)
            {
                case 0: RefreshSheet_IP(); break;
                case 1: RefreshSheet_MAC(); break;
                case 2: RefreshSheet_TIME(); break;
                case 3:
                    btnEdit.Visibility = Visibility.Collapsed;
                    btnDel.Visibility = Visibility.Collapsed;
                    RefreshSheet_Computer(); break;
                default: break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// After an INPUT permission check and a yes/no confirmation, saves the selected rows of
        /// tabs 0 to 2; tab 3 has no case. Each row is saved by its own statement, and a failed
        /// save shows a message while the loop goes on. The tab is queried again at the end.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true, true)) return;

            int iTab = myTabCtrl.SelectedIndex;

            switch (iTab)
            {
                case 0:
                    if (dataGridIPSet.SelectedItems.Count == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04767, GMod.GetApplicationProductName());
                        return;
                    }

                    // The blank entry row added by AddEmptyRow may be selected. If the last table
                    // row has empty nidx, ip and memo, it is unselected so it is neither counted
                    // nor saved. The check needs at least two rows.
                    if (m_dtTable_IP.Rows.Count > 1)
                    {
                        string sNidx = m_dtTable_IP.Rows[m_dtTable_IP.Rows.Count - 1]["nidx"].ToString();
                        string sIP = m_dtTable_IP.Rows[m_dtTable_IP.Rows.Count - 1]["ip"].ToString();
                        string sMemo = m_dtTable_IP.Rows[m_dtTable_IP.Rows.Count - 1]["memo"].ToString();

                        if (sNidx == string.Empty && sIP == string.Empty && sMemo == string.Empty)
                        {
                            int rw = dataGridIPSet.GetRowHandleByListIndex(m_dtTable_IP.Rows.Count - 1);
                            dataGridIPSet.UnselectItem(rw);
                        }
                    }

                    string sMsg = Properties.Resources.Str04760;

                    // The count in the confirmation is taken after the blank row has been
                    // unselected. For example, three selected rows with the blank one among them
                    // show 2.
                    if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04025, Properties.Resources.Str04765, dataGridIPSet.SelectedItems.Count), sMsg, true) == MessageBoxResult.No)
                        return;

                    foreach (DataRowView findex in dataGridIPSet.SelectedItems)
                    {
                        // SaveIP inserts when this value is 0 and updates the row with that nidx
                        // otherwise.
                        int arg_nidx = GMod.ConvertToInt(findex["nidx"].ToString());
                        string arg_IP = findex["ip"].ToString();
                        string arg_Memo = findex["memo"].ToString();
                        int arg_use = GMod.ConvertToInt(findex["isuse"].ToString());

                        string sSql = string.Empty;

                        // Looks for another stored row, one with a different nidx, that has the
                        // same ipv4. A duplicate stops the whole loop with a message. Rows earlier
                        // in the selection have already been saved by then, and the grid is not
                        // queried again.
                        sSql = "SELECT ipv4 FROM security_ip Where nidx != " + arg_nidx;
                        sSql += " AND  " + "ipv4" + " = '" + SqlText(arg_IP) + "'";

                        if (GVar.Db.GetDataTable(sSql).Rows.Count > 0)
                        {
                            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04761, arg_IP), GMod.GetApplicationProductName());
                            return;
                        }

                        if (!SaveIP(arg_nidx, arg_IP, arg_Memo, arg_use))
                            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04763, arg_IP), GMod.GetApplicationProductName());
                    }

                    RefreshSheet_IP();

                    break;

                case 1:
                    // Tab 1 saves both grids. MAC rows update the approval in security_mac, and
                    // employee rows insert or update their link to m_sMac. With nothing selected
                    // in either grid, the message is shown and the next check returns.
                    if (dataGridMac.SelectedItems.Count == 0 && dataGridmacxemp.SelectedItems.Count == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04770, GMod.GetApplicationProductName());
                    }

                    if (dataGridMac.SelectedItems.Count + dataGridmacxemp.SelectedItems.Count <= 0)
                        return;

                    string sMac = string.Empty;
                    int iApproval = 0;
                    int mac_iApproval = 0;

                    string sMsg1 = Properties.Resources.Str04760;

                    // The confirmation counts the selections of both grids together.
                    if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04025, Properties.Resources.Str04765, dataGridMac.SelectedItems.Count + dataGridmacxemp.SelectedItems.Count), sMsg1, true) == MessageBoxResult.No) return;

                    foreach (DataRowView dr in dataGridMac.SelectedItems)
                    {
                        sMac = dr["mac"].ToString();
                        mac_iApproval = GMod.ConvertToInt(dr["isapproval"].ToString());

                        if (!SaveMAC(sMac, mac_iApproval))
                            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04764, sMac), GMod.GetApplicationProductName());
                    }

                    foreach (DataRowView maxxemp in dataGridmacxemp.SelectedItems)
                    {
                        string memo = maxxemp["memo"].ToString();
                        iApproval = GMod.ConvertToInt(maxxemp["isapproval"].ToString());
                        int iUserCode = GMod.ConvertToInt(maxxemp["user_code"].ToString());

                        // The failure message names m_sMac, the MAC that every employee row here
                        // belongs to.
                        if (!SaveMacXemp(iUserCode, iApproval, memo)) MsgBox.ShowInformation(string.Format(Properties.Resources.Str04764, m_sMac), GMod.GetApplicationProductName());
                    }

                    RefreshSheet_MAC();
                    break;

                case 2:
                    if (dataGridTime.SelectedItems.Count == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04762, GMod.GetApplicationProductName());
                        return;
                    }

                    string sMsg2 = Properties.Resources.Str04760;

                    if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04025, Properties.Resources.Str04765, dataGridTime.SelectedItems.Count), sMsg2, true) == MessageBoxResult.No) return;

                    foreach (DataRowView dr in dataGridTime.SelectedItems)
                    {
                        int iUcode = GMod.ConvertToInt(dr["user_code"].ToString());
                        string sName = dr["name"].ToString();
                        // DataTable column lookup falls back to a case-insensitive match, so
                        // sTime1 and isUse find the stime1 and isuse columns that
                        // RefreshSheet_TIME returns.
                        string sSTime1 = dr["sTime1"].ToString();
                        string sETime1 = dr["eTime1"].ToString();
                        string sSTime2 = dr["sTime2"].ToString();
                        string sETime2 = dr["eTime2"].ToString();
                        int iUse = GMod.ConvertToInt(dr["isUse"].ToString());

                        // SaveUserTime returns false for a time that IsTime rejects as well as for
                        // a statement that affects no row; both show the user's name and code.
                        if (!SaveUserTime(iUcode, sSTime1, sETime1, sSTime2, sETime2, iUse))
                            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04766, sName, iUcode),
                                GMod.GetApplicationProductName());
                    }

                    RefreshSheet_TIME();
                    break;
            }
        }

        /// <summary>
        /// After a DEL permission check and a confirmation, deletes the selected rows. Tab 1
        /// deletes only rows selected in dataGridMac, not employee rows, and ignores DelMAC's
        /// result. Tabs 2 and 3 do nothing.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true, true)) return;

            int iTab = myTabCtrl.SelectedIndex;

            switch (iTab)
            {
                case 0:
                    if (dataGridIPSet.SelectedItems.Count == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04767, GMod.GetApplicationProductName());
                        return;
                    }

                    // This is the same blank-row unselect as in btnEdit_Click. DelIP also returns
                    // true for an empty nidx, so the blank row never reaches the database.
                    if (m_dtTable_IP.Rows.Count > 1)
                    {
                        string sNidx = m_dtTable_IP.Rows[m_dtTable_IP.Rows.Count - 1]["nidx"].ToString();
                        string sIP = m_dtTable_IP.Rows[m_dtTable_IP.Rows.Count - 1]["ip"].ToString();
                        string sMemo = m_dtTable_IP.Rows[m_dtTable_IP.Rows.Count - 1]["memo"].ToString();

                        if (sNidx == string.Empty && sIP == string.Empty && sMemo == string.Empty)
                        {
                            int rw = dataGridIPSet.GetRowHandleByListIndex(m_dtTable_IP.Rows.Count - 1);
                            dataGridIPSet.UnselectItem(rw);
                        }
                    }

                    string sMsg = Properties.Resources.Str02600;

                    if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGridIPSet.SelectedItems.Count), sMsg, false) == MessageBoxResult.No) return;

                    foreach (DataRowView dr in dataGridIPSet.SelectedItems)
                    {
                        string sIP = dr["ip"].ToString();
                        string sNidx = dr["nidx"].ToString();
                        // DelIP returns false when no stored row matched the nidx.
                        if (!DelIP(sNidx))
                            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04768, sIP), GMod.GetApplicationProductName());
                    }

                    RefreshSheet_IP();
                    break;

                case 1:
                    if (dataGridMac.SelectedItems.Count == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04770, GMod.GetApplicationProductName());
                        return;
                    }

                    string sMsg1 = Properties.Resources.Str02600;

                    if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGridMac.SelectedItems.Count), sMsg1, false) == MessageBoxResult.No) return;

                    foreach (DataRowView dr in dataGridMac.SelectedItems)
                    {
                        string sTemp = dr["mac"].ToString();

                        DelMAC(sTemp);
                    }

                    RefreshSheet_MAC();
                    break;

                case 2:
                    break;

                default:
                    break;
            }
        }

        private void myTabCtrl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // On every left mouse-up over the tab control, puts back the last index accepted by
            // myTabCtrl_SelectionChanged.
            myTabCtrl.SelectedIndex = iSelectedIndex;
        }

        /// <summary>
        /// A double-click on the tab strip runs the query again after 500 ms on a WinForms timer.
        /// Any earlier timer is stopped and released before it is replaced.
        /// </summary>
        private void myTabCtrl_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
            timer = new WinForms.Timer();
            timer.Interval = 500;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();

            // Marking the event handled stops the double-click from routing further up the element
            // tree.
            e.Handled = true;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);

            // The tick clicks Query once and then stops the timer, so it fires only once. The
            // timer is disposed only when the next double-click replaces it.
            timer.Stop();
        }

        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection has no removed item, so no query runs for it; ContentRendered
            // loads the IP tab instead.
            if (e.RemovedItems.Count == 0) return;

            e.Handled = true;
            // Selection events from controls inside the tabs route up through this handler. The
            // Source check limits the query to changes raised by the TabControl itself, and
            // IsLoaded skips changes made before loading finishes.
            if (e.Source is TabControl && this.IsLoaded)
            {
                if (bSelectionChanging) return;

                bSelectionChanging = true;

                bool bCall = false;

                TabItem item = e.AddedItems[0] as TabItem;

                // The query runs only when the new index and the added tab's name agree, for
                // example index 2 with tabTime. On a mismatch the index and name are shown in a
                // message box instead.
                if (myTabCtrl.SelectedIndex == 0 && item.Name == "tabIP")
                {
                    bCall = true;
                }
                else if (myTabCtrl.SelectedIndex == 1 && item.Name == "tabMac")
                {
                    bCall = true;
                }
                else if (myTabCtrl.SelectedIndex == 2 && item.Name == "tabTime")
                {
                    bCall = true;
                }
                else if (myTabCtrl.SelectedIndex == 3 && item.Name == "tabConnectCOM")
                {
                    bCall = true;
                }

                if (bCall)
                {
                    ControlsUtil.PerformClick(btnQuery);
                }
                else
                {
                    int i = myTabCtrl.SelectedIndex;
                    MessageBox.Show(i.ToString() + " " + item.Name);
                }

                bSelectionChanging = false;

                // Stored for myTabCtrl_MouseLeftButtonUp to restore.
                iSelectedIndex = myTabCtrl.SelectedIndex;
            }

            // Focus passes through btnQuery to the tab's main grid. On tab 1 that grid is the
            // employee grid, not the MAC grid.
            btnQuery.Focus();

            switch (myTabCtrl.SelectedIndex)
            {
                case 0: dataGridIPSet.Focus(); break;
                case 1: dataGridmacxemp.Focus(); break;
                case 2: dataGridTime.Focus(); break;
                case 3: datagridConnectCOM.Focus(); break;
                default: break;
            }
        }

        private void myTabCtrl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void dataviewIP_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click on an IP row saves, through btnEdit, so the INPUT
            // permission check still applies.
            if (e.ChangedButton != MouseButton.Left) return;

            ControlsUtil.PerformClick(btnEdit);
        }

        private void dataviewMAC_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            // The edited value is written to the focused row at once, before the editor closes. A
            // change to isapproval also selects the row, so a later Edit includes it.
            dataGridMac.SetCellValue(dataGridMac.View.FocusedRowHandle, e.Column.FieldName, e.Value);

            if (e.Column.FieldName == "isapproval")
                dataGridMac.SelectItem(e.RowHandle);
        }

        private void dataviewTIME_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            // As for the MAC grid: the value is written at once, and an edit to isuse or to any of
            // the four time columns selects the row for the next save.
            dataGridTime.SetCellValue(dataGridTime.View.FocusedRowHandle, e.Column.FieldName, e.Value);

            if (e.Column.FieldName == "isuse" 
                || e.Column.FieldName == "stime1" 
                || e.Column.FieldName == "etime1"
                || e.Column.FieldName == "stime2"
                || e.Column.FieldName == "etime2")
                dataGridTime.SelectItem(e.RowHandle);
        }

        private void chkIP_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is stored as its text, True or False. InitControls reads it back with
            // bool.Parse and uses False when the key is missing. Two other checkboxes store their
            // flags the same way under their own keys.
            GVar.ConfigDB.SetValue("IP접속제한사용", chkIP.IsChecked.ToString());
        }

        private void chkMac_Click(object sender, RoutedEventArgs e)
        {
            GVar.ConfigDB.SetValue("MAC접속제한사용", chkMac.IsChecked.ToString());
        }

        private void chkTIME_Click(object sender, RoutedEventArgs e)
        {
            GVar.ConfigDB.SetValue("접속제한시간사용", chkTIME.IsChecked.ToString());
        }

        private void btnIPHelp_Click(object sender, RoutedEventArgs e)
        {
            // The help buttons only join resource texts and show them; nothing is changed.
            MjLib.MsgBox.ShowExclamation(
                Properties.Resources.Str04769 + "\n\n" +
                Properties.Resources.Str04794,
                GMod.GetApplicationProductName());
        }

        private void btnMACHelp_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowExclamation(Properties.Resources.Str04789, GMod.GetApplicationProductName());
        }

        private void btnTimeHelp_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowExclamation(
                Properties.Resources.Str04792 + "\n" +
                Properties.Resources.Str04788 + "\n" +
                Properties.Resources.Str04795 + "\n\n" +
                Properties.Resources.Str04791 + "\n\n" +
                Properties.Resources.Str04793,
                GMod.GetApplicationProductName());
        }

        /// <summary>
        /// When focus leaves one of the four time columns, that cell must parse as a DateTime. If
        /// it does not, a message is shown and focus goes back to the column. A null cell fails at
        /// ToString, is caught and gets the same treatment.
        /// </summary>
        private void dataviewTIME_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            if (e.OldColumn == null || e.NewColumn == null) return;

            string sCol = e.OldColumn.FieldName;

            if (sCol == "stime1"
                || sCol == "etime1"
                || sCol == "stime2"
                || sCol == "etime2")
            {
                try
                {
                    string sTime = dataGridTime.GetCellValue(dataGridTime.View.FocusedRowHandle, sCol).ToString();
                    DateTime tmp = new DateTime();
                    if (!DateTime.TryParse(sTime, out tmp))
                    {
                        MsgBox.ShowExclamation(Properties.Resources.Str04790, GMod.GetApplicationProductName());
                        dataGridTime.CurrentColumn = dataGridTime.Columns[sCol];
                        return;
                    }
                }
                catch
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str04790, GMod.GetApplicationProductName());
                    dataGridTime.CurrentColumn = dataGridTime.Columns[sCol];
                    return;
                }

                // 마지막명
                if (sCol == "etime2" && m_dtTable_Time.Rows.Count > (dataGridTime.View.FocusedRowHandle + 1))
                {
                    // Leaving etime2 jumps to stime1 of the next row, so all four times can be
                    // typed row after row. For example, with 5 rows and focused handle 2, 5 > 3,
                    // so handle 3 gets focus. On the last row nothing moves. The row handle is
                    // used here as if it were a table index.
                    dataGridTime.View.FocusedRowHandle = Convert.ToInt32((dataGridTime.View.FocusedRowHandle + 1));
                    dataGridTime.CurrentColumn = dataGridTime.Columns["stime1"];
                }
            }
        }

        private bool DelIP(string sNidx)
        {
            // An empty nidx means the blank entry row. It counts as deleted without any SQL being
            // run.
            if (sNidx == string.Empty) return true;

            string sSql = string.Empty;

            sSql = " DELETE FROM security_ip ";
            sSql = sSql + " WHERE nidx = '" + SqlText(sNidx) + "'";

            // Returns true only when at least one row was deleted.
            if (GVar.Db.ExecuteNonQuery(sSql) > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reloads the IP tab. On a query error the exception is reported and the old table and
        /// grid are kept. Otherwise it adds the blank entry row, focuses the last row and opens the
        /// ip editor so typing starts a new address.
        /// </summary>
        private void RefreshSheet_IP()
        {
            string sSql = string.Empty;

            sSql = " SELECT i.`nidx`, i.ipv4 AS ip, i.`isuse`, i.memo AS `memo`, u.name AS `user`, i.aprvdate AS aprvdate";
            sSql += " FROM security_ip AS i left join employees AS u ON (i.aprvucode = u.code)";
            sSql += " ORDER BY i.`nidx`";

            try
            {
                m_dtTable_IP = GVar.Db.GetDataTable(sSql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return;
            }

            if (m_dtTable_IP.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

            dataGridIPSet.ItemsSource = m_dtTable_IP;
            AddEmptyRow();

            // For example, 3 stored rows plus the blank row make 4, so focus goes to handle 3, the
            // blank row. With no stored rows the blank row is the only one, at handle 0.
            if (m_dtTable_IP.Rows.Count > 1)
            {
                dataGridIPSet.View.FocusedRowHandle = m_dtTable_IP.Rows.Count - 1;
            }
            else
            {
                dataGridIPSet.View.FocusedRowHandle = 0;
            }

            dataGridIPSet.CurrentColumn = dataGridIPSet.Columns["ip"];
            dataGridIPSet.Focus();
            dataviewIP.ShowEditor();
        }

        private void AddEmptyRow()
        {
            // The grid's source row count matches m_dtTable_IP's only when the grid is bound to
            // that table, so the method does nothing if it is bound to anything else.
            int iColCnt = Convert.ToInt32(((System.Data.DataTable)dataGridIPSet.ItemsSource).Rows.Count);
            if (m_dtTable_IP.Rows.Count == iColCnt)
            {
                bool bAdd = false;

                if (m_dtTable_IP.Rows.Count == 0)
                {
                    bAdd = true;
                }
                else
                {
                    string sNidx = m_dtTable_IP.Rows[m_dtTable_IP.Rows.Count - 1]["nidx"].ToString();
                    string sIP = m_dtTable_IP.Rows[m_dtTable_IP.Rows.Count - 1]["ip"].ToString();
                    string sMemo = m_dtTable_IP.Rows[m_dtTable_IP.Rows.Count - 1]["memo"].ToString();

                    // A row is added when the table is empty or when any of nidx, ip or memo is
                    // filled in the last row. This keeps at most one blank row at the end. The ip
                    // and isapproval validators call this again, so typing into the blank row
                    // produces a new blank row below it.
                    if (sNidx != string.Empty || sIP != string.Empty || sMemo != string.Empty)
                    {
                        bAdd = true;
                    }
                }

                if (bAdd)
                {
                    DataRow dr = m_dtTable_IP.NewRow();
                    dr["isuse"] = "0";
                    // Rows.Add with an object array creates a new row from those values, with
                    // isuse set to "0" and the rest null; dr itself stays detached. ItemsSource is
                    // then set again so the grid shows the new row.
                    m_dtTable_IP.Rows.Add(dr.ItemArray);
                    dataGridIPSet.ItemsSource = m_dtTable_IP;
                }
            }
        }

        private bool IPCheck(string sIP)
        {
            try
            {
                int iLen = 0;

                iLen = sIP.Length;

                if (iLen < 7 || iLen > 15) return false;

                string[] strSplit;

                strSplit = sIP.Split('.');

                if (strSplit.Length != 4) return false;

                int iIndex = 0;

                foreach (string step in strSplit)
                {
                    if (step.Length == 0 || step == string.Empty) return false;

                    int iCheck = GMod.ConvertToInt(step);

                    if (iIndex == 0 && iCheck == 0) return false;
                    if (iCheck < 0 || iCheck > 255) return false;

                    iIndex++;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        private void col_ip_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Reads the ip already in the focused row, which dataviewIP_CellValueChanging wrote
            // while the user typed. An invalid address shows a message and keeps the editor on the
            // cell. AddEmptyRow runs in either case.
            string sIP = dataGridIPSet.GetFocusedRowCellValue("ip").ToString();
            int index = dataGridIPSet.GetListIndexByRowHandle(e.RowHandle);

            if (!IPCheck(sIP))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04772, GMod.GetApplicationProductName());
                dataGridIPSet.StayCurrentCell(e);
            }

            AddEmptyRow();
        }

        private void dataviewIP_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            if (e.OldColumn == null || e.NewColumn == null) return;

            string sCol = e.OldColumn.FieldName;

            // memo is the last input column, so leaving it moves to the ip cell of the next row
            // when one exists, using the same index comparison as the time grid.
            if (sCol == "memo")
            {
                if (m_dtTable_IP.Rows.Count > (dataGridIPSet.View.FocusedRowHandle + 1))
                {
                    dataGridIPSet.View.FocusedRowHandle = Convert.ToInt32((dataGridIPSet.View.FocusedRowHandle + 1));
                    dataGridIPSet.CurrentColumn = dataGridIPSet.Columns["ip"];
                }
            }
        }

        private void col_cust_isappval_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The isapproval validator does nothing but keep the blank entry row present.
            AddEmptyRow();
        }

        private void dataviewIP_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            // Edits to ip, memo or isuse are written to the focused row at once, and the row is
            // selected so the next Edit saves it.
            if (e.Column.FieldName == "ip" || e.Column.FieldName == "memo" || e.Column.FieldName == "isuse")
            {
                dataGridIPSet.SetCellValue(dataGridIPSet.View.FocusedRowHandle, e.Column.FieldName, e.Value);
                dataGridIPSet.SelectItem(dataGridIPSet.View.FocusedRowHandle);
            }
        }

        private void dataviewIP_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
        }

        private bool SaveIP(int nidx, string sIP, string sMemo, int isUse)
        {
            string sSql = string.Empty;

            // nidx 0 inserts a new address, with the logged-in user recorded as both approver and
            // creator and both times set by NOW(). Any other nidx updates that row and replaces
            // its approver and approval time. The result is whether any row was affected.
            if (nidx == 0)
            {
                sSql = " INSERT INTO security_ip ";
                sSql += " (ipv4, isuse, memo, aprvucode, aprvDate, data_created, data_creator)";
                sSql += " VALUES (";
                sSql = sSql + "'" + SqlText(sIP) + "',";
                sSql = sSql + isUse + ",";
                sSql = sSql + "'" + SqlText(sMemo) + "',";
                sSql = sSql + GVar.LoginUser.UserCode + ",";

                sSql += " NOW(), ";
                sSql += " NOW(), ";

                sSql = sSql + GVar.LoginUser.UserCode + " )";

                if (GVar.Db.ExecuteNonQuery(sSql) == 0) 
                    return false;
                else 
                    return true;
            }
            else
            {
                sSql = " UPDATE security_ip SET";
                sSql = sSql + " ipv4 = '" + SqlText(sIP) + "',";
                sSql = sSql + " isuse = " + isUse + ",";
                sSql = sSql + " memo = '" + SqlText(sMemo) + "',";
                sSql = sSql + " aprvucode = " + GVar.LoginUser.UserCode + ",";
                sSql += " aprvdate = NOW() ";
                sSql = sSql + " WHERE nidx = " + nidx;

                if (GVar.Db.ExecuteNonQuery(sSql) == 0) 
                    return false;
                else 
                    return true;
            }
        }

        /// <summary>
        /// Only updates an existing security_mac row. A MAC that is not stored matches nothing, so
        /// the method returns false.
        /// </summary>
        private bool SaveMAC(string sMac, int isapproval)
        {
            string sSql = string.Empty;

            sSql = " UPDATE security_mac SET";
            sSql = sSql + " isapproval = " + isapproval;
            sSql = sSql + ", aprvucode = " + GVar.LoginUser.UserCode;
            sSql += ", aprvdate = NOW()";
            sSql = sSql + " WHERE mac = '" + SqlText(sMac) + "'";
        
            if (GVar.Db.ExecuteNonQuery(sSql) == 0) 
                return false;
            else 
                return true;
        }

        /// <summary>
        /// Deletes the MAC row only. Rows in securitymac_x_employees for that MAC are not touched
        /// here.
        /// </summary>
        private bool DelMAC(string sMAC)
        {
            string sSql = string.Empty;

            sSql = " DELETE FROM security_mac ";
            sSql = sSql + " WHERE mac = '" + SqlText(sMAC) + "'";

            if (GVar.Db.ExecuteNonQuery(sSql) > 0)
                return true;
            else
                return false;
        }

        private void RefreshSheet_MAC()
        {
            string sSql = string.Empty;

            // IFNULL turns a missing approval or approver into 0 or empty text. aprvdate is cut to
            // its first 10 characters, which for MySQL datetime text is the date part.
            sSql = " SELECT m.mac AS mac, m.pcname AS pcname, IFNULL(m.isapproval, 0) AS isapproval, IFNULL(m.aprvucode, 0) AS aprvucode, IFNULL(e.name, '') AS aprvuname, SUBSTRING(CAST(m.`aprvdate` AS CHAR), 1, 10) AS aprvdate  ";
            sSql += " FROM security_mac AS m ";
            sSql += " LEFT JOIN employees AS e ON (m.aprvucode = e.code)";
            sSql += " ORDER BY m.mac";

            try
            {
                m_dtTable_MAC = GVar.Db.GetDataTable(sSql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return;
            }

            // With no MAC rows, the employee grid is refreshed from the current m_sMac. If m_sMac
            // is empty, this clears the grid.
            if (m_dtTable_MAC.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                RefreshSheet_MAC_X_Employees();
            }

            dataGridMac.ItemsSource = m_dtTable_MAC;
        }

        private void dataGridMac_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            DataRowView dr = e.NewItem as DataRowView;

            // No row, or a row with an empty mac, clears m_sMac. The employee grid is reloaded on
            // every change of the current row.
            if (dr != null && dr.Row["mac"].ToString() != "")
            {
                m_sMac = dr.Row["mac"].ToString();
            }
            else
            {
                m_sMac = string.Empty;
            }

            RefreshSheet_MAC_X_Employees();
        }

        private void RefreshSheet_MAC_X_Employees()
        {
            string sSql = string.Empty;

            if (m_sMac == string.Empty)
            {
                dataGridmacxemp.ItemsSource = null;
                return;
            }

            // The LEFT JOIN returns every employee with a code above 1. The MAC condition sits in
            // the ON clause rather than in WHERE, so employees with no link to this MAC still
            // appear, with approval 0 and a blank memo.
            sSql = " SELECT IFNULL(s.mac, '') AS mac, e.code AS user_code, e.empl_no, e.login_id, e.name AS username, IFNULL(s.isapproval, 0) AS isapproval, IFNULL(s.aprvucode, 0) AS aprvucode, IFNULL(e2.name, '') AS aprvuname,";
            sSql += " IFNULL(s.memo, '') AS memo, CAST(s.`lastdate` AS CHAR) AS lastdate, SUBSTRING(CAST(s.`aprvdate` AS CHAR), 1, 10) AS aprvdate";
            sSql += " FROM employees AS e";
            sSql += " LEFT JOIN securitymac_x_employees AS s ON (e.code = s.user_code";
            sSql = sSql + " AND  s.mac = '" + SqlText(m_sMac) + "'";
            sSql += " ) ";
            sSql += " LEFT JOIN employees AS e2 ON (s.aprvucode = e2.code)";
            sSql += " WHERE e.code > 1";

            try
            {
                m_dtTable_MAC_EMP = GVar.Db.GetDataTable(sSql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return;
            }

            if (m_dtTable_MAC_EMP.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

            // Employees without a link come back with an empty mac, so every row is stamped with
            // m_sMac.
            foreach (DataRow dr in m_dtTable_MAC_EMP.Rows)
                dr["mac"] = m_sMac;

            dataGridmacxemp.ItemsSource = m_dtTable_MAC_EMP;
            dataGridmacxemp.Focus();
        }

        private void dataviewMaxXemp_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            // Edits to isapproval or memo are written to the focused row at once and select it for
            // the next save.
            if (e.Column.FieldName == "isapproval" || e.Column.FieldName == "memo")
            {
                dataGridmacxemp.SetCellValue(dataGridmacxemp.View.FocusedRowHandle, e.Column.FieldName, e.Value);
                dataGridmacxemp.SelectItem(dataGridmacxemp.View.FocusedRowHandle);
            }
        }

        /// <summary>
        /// Returns the stored user_code as text when a link row exists for m_sMac and this user,
        /// and empty text otherwise. SaveMacXemp uses this to choose between INSERT and UPDATE.
        /// </summary>
        private string DataExist(int _usercode)
        {
            string sSql = "SELECT user_code FROM securitymac_x_employees WHERE mac = '" + SqlText(m_sMac) + "' AND  user_code= " + _usercode;

            DataTable dt = GVar.Db.GetDataTable(sSql);

            if (dt.Rows.Count == 0)
                return string.Empty;
            else
                return dt.Rows[0]["user_code"].ToString();
        }

        private bool SaveMacXemp(int _user_code, int _isapproval, string _memo)
        {
            string sSql = string.Empty;

            // Inserts a link for m_sMac and this user when none exists, and otherwise updates its
            // approval, memo and approver. Both paths record the logged-in user as approver and
            // the current time. The result is true when at least one row was affected.
            if (DataExist(_user_code) == string.Empty)
            {
                sSql = " INSERT INTO securitymac_x_employees ( mac, user_code, isapproval, aprvucode, aprvdate, memo, data_created, data_creator ) ";
                sSql += " VALUES (";
                sSql = sSql + " '" + SqlText(m_sMac) + "', ";
                sSql = sSql + _user_code + ",";
                sSql = sSql + _isapproval + ",";
                sSql = sSql + GVar.LoginUser.UserCode + ",";

                sSql += " NOW() ,";
                sSql = sSql + " '" + SqlText(_memo) + "',";
                sSql += " NOW(), ";

                sSql = sSql + GVar.LoginUser.UserCode + " ) ";
            }
            else
            {
                sSql = " UPDATE securitymac_x_employees SET isapproval = " + _isapproval + ",";
                sSql = sSql + " memo = '" + SqlText(_memo) + "',";
                sSql = sSql + " aprvucode = " + GVar.LoginUser.UserCode + ",";
                sSql += " aprvdate = NOW() ";
                sSql = sSql + " WHERE mac = '" + SqlText(m_sMac) + "'";
                sSql = sSql + " AND user_code = " + _user_code;
            }

            if (GVar.Db.ExecuteNonQuery(sSql) > 0)
                return true;
            else
                return false;
        }

        private bool InitControls()
        {
            // Runs the common load step before styling the grids and restoring the flags and the
            // column width.
            if (!LoadedCommon(m_cfgForm)) return false;

            InitSpread();

            chkIP.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("IP접속제한사용", false.ToString()));
            chkMac.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("MAC접속제한사용", false.ToString()));
            chkTIME.IsChecked = bool.Parse(GVar.ConfigDB.GetValue("접속제한시간사용", false.ToString()));

            GridLengthConverter gridLengthConverter = new GridLengthConverter();

            // "-1" is the default used only when the macCol key was never saved, and it gives an
            // automatic width.
            if (m_cfgForm.GetValue("macCol", "-1") == "-1")
            {
                macCol.Width = GridLength.Auto;
            }
            else
            {
                // The stored text is converted back, so for example 250 gives a width of 250
                // pixels and Auto gives an automatic width.
                macCol.Width = (GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("macCol", "0").ToString());
            }

            return true;
        }

        private void InitSpread()
        {
            // All five grids are styled from the same grid settings object.
            dataGridIPSet.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
            dataGridMac.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
            dataGridmacxemp.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);

            dataGridTime.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
            datagridConnectCOM.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
        }

        private bool SaveUserTime(int ucode, string sTime1, string eTime1, string sTime2, string eTime2, int isUse)
        {
            // Each time is either empty, which is stored as empty text, or must parse according to
            // IsTime.
            if (sTime1 != string.Empty && !IsTime(sTime1)) return false;
            if (eTime1 != string.Empty && !IsTime(eTime1)) return false;
            if (sTime2 != string.Empty && !IsTime(sTime2)) return false;
            if (eTime2 != string.Empty && !IsTime(eTime2)) return false;

            string sSql = string.Empty;

            // Whether the row is inserted or updated depends on the table's unique keys through ON
            // DUPLICATE KEY UPDATE. MySQL reports 1 affected row for an insert and 2 for an
            // update, so both return true. user_code and the approver come from subselects on
            // employees, so a code not found there yields NULL.
            sSql = "INSERT INTO security_time(user_code, stime1, etime1, stime2, etime2, isuse, aprvucode, aprvdate, data_created)";
            sSql += " VALUES(";
            sSql = sSql + " (SELECT code FROM employees WHERE code = '" + ucode + "'),";
            sSql = sSql + " '" + SqlText(sTime1) + "',";
            sSql = sSql + " '" + SqlText(eTime1) + "',";
            sSql = sSql + " '" + SqlText(sTime2) + "',";
            sSql = sSql + " '" + SqlText(eTime2) + "',";
            sSql = sSql + " " + isUse + ",";
            sSql = sSql + " (SELECT code FROM employees WHERE code = " + GVar.LoginUser.UserCode + "),";
            sSql += " NOW(), NOW()";
            sSql += " )";
            sSql += " ON DUPLICATE KEY UPDATE ";
            sSql = sSql + " stime1 = '" + SqlText(sTime1) + "',";
            sSql = sSql + " etime1 = '" + SqlText(eTime1) + "',";
            sSql = sSql + " stime2 = '" + SqlText(sTime2) + "',";
            sSql = sSql + " etime2 = '" + SqlText(eTime2) + "',";
            sSql = sSql + " isuse = " + isUse + ",";
            sSql = sSql + "aprvucode = (SELECT code FROM employees WHERE code = " + GVar.LoginUser.UserCode + "),";
            sSql += "aprvdate = NOW()";

            if (GVar.Db.ExecuteNonQuery(sSql) > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Uses DateTime.TryParse with the current culture, so 09:00 parses but 25:00 does not.
        /// </summary>
        private bool IsTime(string sTime)
        {
            DateTime tmp = new DateTime();

            if (!DateTime.TryParse(sTime, out tmp))
                return false;

            return true;
        }

        private void RefreshSheet_TIME()
        {
            string sSql = string.Empty;

            // Missing times come back as '00:00' and a missing flag as 0, so employees with no
            // security_time row still show, and saving such a row inserts a new one.
            sSql = " SELECT IFNULL(t.isuse, 0) AS isuse, u.code AS user_code, u.empl_no AS empl_no, u.login_id AS login_id, u.name AS name, IFNULL(t.stime1, '00:00') AS stime1, IFNULL(t.etime1, '00:00') AS etime1, IFNULL(t.stime2, '00:00') AS stime2,";
            sSql += " IFNULL(t.etime2, '00:00') AS etime2, IFNULL((SELECT name FROM employees WHERE code = t.aprvucode), '') AS aprvuname, SUBSTRING(CAST(t.`aprvdate` AS CHAR), 1, 10) AS aprvdate";
            sSql += " FROM employees AS u LEFT JOIN security_time AS t ON (u.code = t.user_code)";
            // Only employees that are not hidden, have a login id and have a code above 1 are
            // listed.
            sSql += " WHERE u.hidden = 0 AND u.login_id<>'' AND u.code > 1";
            sSql += " ORDER BY u.code";

            try
            {
                m_dtTable_Time = GVar.Db.GetDataTable(sSql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
                return;
            }

            if (m_dtTable_Time.Rows.Count == 0) FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);

            dataGridTime.ItemsSource = m_dtTable_Time;
            dataGridTime.Focus();
        }

        private void dataviewIP_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_IP != null)
            {
                // More than one row means at least one stored address plus the blank row. In that
                // case the editor opens whenever the grid gains focus and no editor is already
                // active.
                if (m_dtTable_IP.Rows.Count > 1)
                {
                    if (dataviewIP.ActiveEditor == null) 
                        dataviewIP.ShowEditor();
                }
            }
        }

        private void myTabCtrl_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        private void myTabCtrl_DragEnter(object sender, DragEventArgs e)
        {
            // A drag is accepted, as a move, only when it carries a WinForms TabPage.
            if (e.Data.GetDataPresent(typeof(WinForms.TabPage)))
            {
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        // 유저 접속 정보 탭 조회
        private void RefreshSheet_Computer()
        {
            string sSql = string.Empty;
            
            // Reads MySQL server threads for this application's database and user, leaving out
            // killed threads and hosts that start with either of the two office address values
            // followed by a colon, since Host is shown as host:port.
            sSql += "SELECT `id`, `Host`, `Command`, `Time`";
            sSql += " FROM information_schema.`PROCESSLIST`";
            sSql += " WHERE `DB` = '" + SqlText(GVar.Db.DbName) + "'";
            sSql += " AND `USER` = '" + SqlText(GVar.Db.DbUser) + "'";
            sSql += " AND `COMMAND` <> 'Killed'";
            // In LIKE, the doubled % works as a single wildcard.
            sSql += " AND `HOST` NOT LIKE ('" + SqlText(GVar.DAEGU_OFFICE) + ":%%')";
            sSql += " AND `HOST` NOT LIKE ('" + SqlText(GVar.SEOUL_OFFICE) + ":%%')";

            DataTable dtConn = GVar.Db.GetDataTable(sSql);
            // Gives the result table a primary key on id before the login columns are added for
            // filling in below.
            GVar.Db.CreateTablePrimaryKey(dtConn, "id");
            dtConn.Columns.Add("login_dttm", typeof(string));
            dtConn.Columns.Add("user_id", typeof(string));
            dtConn.Columns.Add("user_name", typeof(string));
            dtConn.Columns.Add("pc_name", typeof(string));
            dtConn.Columns.Add("pc_mac", typeof(string));
            dtConn.Columns.Add("pc_ip", typeof(string));

            sSql = string.Empty;

            sSql += "SELECT c.conn_id, u.login_id AS user_id, u.name AS user_name, c.login_dttm, c.pc_mac, c.pc_ip, c.pc_name";
            sSql += " FROM connection_list c";
            sSql += " INNER JOIN employees u ON c.emp_code = u.code";

            DataTable dtUser = GVar.Db.GetDataTable(sSql);

            if (dtUser != null && dtUser.Rows.Count > 0)
            {
                foreach (DataRow dr in dtConn.Rows)
                {

                    // Matches connection_list rows whose conn_id equals the thread id. If several
                    // match, the last row in result order is used. Threads with no match keep null
                    // in the added columns.
                    DataRow[] drUser = dtUser.Select(string.Format("conn_id = {0}", dr["id"]));
                    if (drUser == null || drUser.Length == 0)
                    {
                        continue;
                    }
                    dr["login_dttm"] = drUser[drUser.Length - 1]["login_dttm"];
                    dr["user_id"] = drUser[drUser.Length - 1]["user_id"];
                    dr["user_name"] = drUser[drUser.Length - 1]["user_name"];
                    dr["pc_name"] = drUser[drUser.Length - 1]["pc_name"];
                    dr["pc_mac"] = drUser[drUser.Length - 1]["pc_mac"];
                    dr["pc_ip"] = drUser[drUser.Length - 1]["pc_ip"];
                }
            }

            datagridConnectCOM.ItemsSource = dtConn;
            datagridConnectCOM.Focus();
        }

        private static string SqlText(string sValue)
        {
            // Null becomes empty text. Backslashes are doubled and single quotes are doubled, so
            // O'Neil becomes O''Neil and a\b becomes a\\b, ready to go between single quotes in
            // the SQL text.
            if (sValue == null) return string.Empty;

            return sValue.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
