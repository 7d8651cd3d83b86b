/*
 * Rolls month-end figures forward into opening rows for the following month, and can undo the most
 * recent roll-forward. StartFunction runs a chain of checks: the allowed month, the ADMIN
 * password, the data-repair date, whether the month has any transactions, and optionally the
 * connection count and a system lock. It then sets m_sBaseDate and m_sNextMonth and calls
 * StartForWard. StartForWard deletes existing opening rows from the target month on, writes
 * customer opening balances and then stock opening rows, and finally updates the configuration
 * keys that record the last carried month and date. Each step runs either row by row on the UI
 * thread or in thread-pool batches, depending on m_iCalcType, which GetCalcType sets. A
 * DispatcherTimer reads m_bCalcNow, m_CalcTime and the two counters to show elapsed time.
 */
using System;

namespace J3Main
{
    /// <summary>
    /// DataBoltUpWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class DataBoltUpWindow : System.Windows.Window
    {
        /// <summary>
        /// Per-window user configuration, fetched by the constructor under this class's type name.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Counts wrong ADMIN password entries in IsStartValid and keeps counting across clicks of
        /// the start button; the third wrong entry sets DialogResult to false instead of only
        /// refocusing the box.
        /// </summary>
        int m_pwdCheckCnt = 0;

        /// <summary>
        /// Target month as yyyyMM, meaning the month after the one selected. Every opening row that
        /// is deleted or inserted is keyed by this value. StartFunction (or btnTest_Click) sets it
        /// before any transfer runs, so it is empty until then.
        /// </summary>
        string m_sNextMonth = string.Empty;
        /// <summary>
        /// First day of the target month as yyyy-MM-dd. Customer balances and stock are computed as
        /// of this date, and the threaded workers parse it back into a DateTime.
        /// </summary>
        string m_sBaseDate = string.Empty;

        /// <summary>
        /// Folder under the application base directory where showMessage appends the daily log
        /// file; InitControls creates it.
        /// </summary>
        string m_sFilePath = string.Empty;

        /// <summary>
        /// When true, IsConnectedValid lets the run proceed even with more than one database
        /// connection.
        /// </summary>
        bool m_bDebugMode = false;

        /// <summary>
        /// 0 runs the per-row transfers on the UI thread; 1 runs the batched thread-pool transfers.
        /// It is set to 1 only when GetCalcType's test login succeeds.
        /// </summary>
        int m_iCalcType = 0;
        /// <summary>
        /// True while a carryover runs. tmr_Tick stops its timer and clears the elapsed label once
        /// this turns false.
        /// </summary>
        bool m_bCalcNow = false;
        /// <summary>
        /// Database server time captured at the start of a run; CalctimeNow subtracts it from the
        /// current server time so the elapsed value uses one clock.
        /// </summary>
        System.DateTime m_CalcTime;

        /// <summary>
        /// Number of codes the current threaded step processes; reset to 0 by Transfer_Misu and
        /// Transfer_Stock and filled in by the Mutil methods.
        /// </summary>
        int m_CalcTotalCnt = 0;
        /// <summary>
        /// Codes reported as handled so far, raised by 10 per chunk in the Det methods and capped
        /// at m_CalcTotalCnt; shown as cur/total in the elapsed label.
        /// </summary>
        int m_CalcCurCnt = 0;

        public DataBoltUpWindow()
        {
            InitializeComponent();

            // Loads the per-window configuration keyed by the class name, so each window type
            // reads its own settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // If InitControls reports failure, the window closes before the calculation mode is
            // probed.
            if(InitControls() == false)
            {
                Close(); return;
            }

            // Probed once per window load; the result fixes which transfer path every later run in
            // this window uses.
            GetCalcType();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // Authority is checked only after the content has rendered, so the window can appear
            // briefly before it closes for a user without view/use rights.
            if (false == GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false
                , true, true))
            {
                Close(); return;
            }
        }

        /// <summary>
        /// Chooses the calculation mode by trying a second MySQL login. The database password comes
        /// from settings (with a built-in fallback when the setting is empty) and is AES-decrypted
        /// with GVar.CRYPT_KEY. The login name is the license register ID plus "_cal". If the open
        /// succeeds, m_iCalcType becomes 1 and the connection is closed at once, because it only
        /// serves as a test. If it fails, the mode stays 0.
        /// </summary>
        private void GetCalcType()
        {
            string pwd = J3Main.Properties.Settings.Default.DB_PASSWD;
            if (pwd == string.Empty)
            {
                pwd = "ENCRYPTED_DB_PASSWORD_PLACEHOLDER";
            }

            pwd = MjLib.Crypto.DecryptAES128(pwd, GVar.CRYPT_KEY);

            MjLib.DB.Database db = new MjLib.DB.DbMySQL();

            if (db.OpenDB(GVar.License.RegisterDbIp, GVar.License.RegisterDbName, GVar.License.RegisterID + "_cal", pwd, false) == true)
            {
                 m_iCalcType = 1;
                db.CloseDB(true);
            }
        }

        private bool InitControls()
        {
            // BaseDirectory already ends with a separator, so appending "Log" gives a subfolder of
            // the application folder.
            m_sFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "Log";
            MjLib.FileDir.CreateDirectoryIfNotExist(m_sFilePath);

            // The month to carry from defaults to the previous calendar month, in yyyy-MM form;
            // GetDate1 later appends "-01" to parse it.
            btnDate.Content = System.DateTime.Today.AddMonths(-1).ToString("yyyy-MM");
            // Shows the last carried month from configuration in labStartdate; IsStartValid
            // compares against that label.
            DispLastDate();

            return true;
        }

        /// <summary>
        /// Runs a full carryover when the start button is clicked. Each check returns early and
        /// shows its own message, so nothing is deleted or written unless all of them pass and the
        /// user confirms.
        /// </summary>
        private void StartFunction()
        {
            string Msg = string.Empty;

            // Order matters: the month and password rules come first, the repair-date check may
            // open another window, and the existence check issues one count query per table.
            if (IsStartValid() == false) return;

            if (IsDataRepairValid() == false) return;

            if (IsGetExistData() == false) return;

            if (MjLib.MsgBox.ShowYesNo(
                "" + J3Main.Properties.Resources.Str05674 + "\n\n" + J3Main.Properties.Resources.Str05675 + "\n\n" + J3Main.Properties.Resources.Str05673 + "",
                J3Main.Properties.Resources.Str05670, false) == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            // Taking the system lock is optional. When it is chosen, the connection-count check
            // must pass first, and a failed SystemLock(3) aborts before any data changes.
            if (chkUserLock.IsChecked == true)
            {
                if (IsConnectedValid() == false) return;

                if (GMod.SystemLock(3) == false)
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05672, GMod.GetApplicationProductName());
                    return;
                }
            }

            try
            {
                StartFunctionLog();

                // Both values come from the month after the one selected. Selecting month 12 of a
                // year gives the first day of month 1 of the next year as m_sBaseDate, and that
                // next year followed by 01 as m_sNextMonth. They must be set before StartForWard,
                // because NotNoramlDel and every transfer read them.
                m_sBaseDate = GetDate1().AddMonths(1).ToString("yyyy-MM-dd");
                m_sNextMonth = GetDate1().AddMonths(1).ToString("yyyyMM");

                this.Cursor = System.Windows.Input.Cursors.Wait;
                // Disabling the window blocks further clicks while StartForWard runs synchronously
                // on this thread.
                this.IsEnabled = false;

                // Sets the running flag and the start time before the timer starts, so the first
                // tick already has a base time to subtract.
                m_bCalcNow = true;
                m_CalcTime = GetServerTime();

                SetTimer();

                StartForWard();
            }
            catch
            {
                // On an exception, the lock is released only if this run took it, and the
                // exception is rethrown. StartForWard releases the lock itself on the normal path.
                if (chkUserLock.IsChecked == true)
                {
                    GMod.SystemLock(0);
                }
                throw;
            }
            finally
            {
                // Always restores the window, cursor and flag, whether StartForWard finished or
                // threw.
                m_bCalcNow = false;
                this.IsEnabled = true;
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }

        }

        /// <summary>
        /// 전표이월작업을 실행하기 위한 구비조건 체크
        /// </summary> 
        private bool IsStartValid()
        {
            string Msg = string.Empty;
            int NewMonth = 0;
            int OldMonth = 0;

            // Both labels hold yyyy-MM text; removing the dash gives yyyyMM integers that compare
            // in calendar order. A label of "0000-00" gives 0.
            NewMonth = int.Parse(btnDate.Content.ToString().Replace("-", ""));
            OldMonth = int.Parse(labStartdate.Content.ToString().Replace("-", ""));
     
            // A non-admin login whose user code is 1 is refused.
            if (GVar.LoginUser.IsAdmin == false)
            {
                if (GVar.LoginUser.UserCode.ToString().Equals("1"))
                {
                    System.Windows.MessageBox.Show(
                        J3Main.Properties.Resources.Str05685 + "\n"+ J3Main.Properties.Resources.Str05684,
                        GMod.GetApplicationProductName());
                    return false;
                }
            }

            if (chkUserLock.IsChecked == false)
            {
                // Without the user lock, the selected month must be at least two months back.
                // NewMonth must not exceed the yyyyMM of today minus two months, so with today in
                // month 5, month 3 passes and month 4 is refused.
                if (NewMonth > int.Parse(DateTime.Today.AddMonths(-2).ToString("yyyyMM")))
                {
                    System.Windows.MessageBox.Show(
                        J3Main.Properties.Resources.Str05681 + "\n\n" +
                        J3Main.Properties.Resources.Str05683 + "\n\n" +
                        J3Main.Properties.Resources.Str05680,
                        GMod.GetApplicationProductName());
                    return false;
                }
            }

            // The typed password is hashed with SHA-256 and must match the stored hash of the
            // employees row whose login_id is ADMIN.
            if (GVar.Db.GetRowCount("employees",
                "login_id = 'ADMIN' AND login_passwd = '" + MjLib.Crypto.GetSHA256Hash(txtPassword.Password) + "'", false) <= 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04037, "");
                txtPassword.Focus();             

                m_pwdCheckCnt++;

                // The counter is checked only for equality with 3, and only after a failure;
                // earlier failures just refocus the password box.
                if (m_pwdCheckCnt == 3)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04035, "");
                    DialogResult = false;
                    return false;
                }

                return false;
            }

            // With the lock, this is the only upper bound. A month equal to or after next month is
            // refused, so the current month passes.
            if (NewMonth >= int.Parse(DateTime.Today.AddMonths(1).ToString("yyyyMM")))
            {
                System.Windows.MessageBox.Show(
                    J3Main.Properties.Resources.Str05682,
                    GMod.GetApplicationProductName());
                return false;
            }

            // The new month must come after the last carried month shown in labStartdate;
            // otherwise the run would repeat or go backward.
            if (NewMonth <= OldMonth)
            {
                System.Windows.MessageBox.Show(
                    J3Main.Properties.Resources.Str05676 + "\n\n" +
                    J3Main.Properties.Resources.Str05677,
                    GMod.GetApplicationProductName());
                return false;
            }


            return true;
        }

        /// <summary>
        /// 데이터점검 일자
        /// </summary> 
        private bool IsDataRepairValid()
        {      
            bool bDataRepair = false;
            System.DateTime dtRepair = DateTime.Today;

            if (GVar.ConfigDB.GetValue("LastRepairAllDate", "") == "")
            {
                bDataRepair = true;
            }
            else
            {
                // Convert.ToDateTime parses the stored text with the current culture; text it
                // cannot parse throws out of StartFunction.
                dtRepair = Convert.ToDateTime(GVar.ConfigDB.GetValue("LastRepairAllDate", ""));
            }

            if (bDataRepair == false)
            {
                if (dtRepair < DateTime.Today)
                {
                    if (MjLib.MsgBox.ShowYesNo(
                            "" + J3Main.Properties.Resources.Str05678 + "\n\n" +
                                J3Main.Properties.Resources.Str05679
                                , J3Main.Properties.Resources.Str01327, false) == System.Windows.MessageBoxResult.No)
                    {
                        return false;
                    }

                    DataRepairWindow frm = new DataRepairWindow();
                    frm.Owner = System.Windows.Window.GetWindow(this);
                    frm.ShowDialog();
                    return false;
                }
            }
            else
            {
                DataRepairWindow frm = new DataRepairWindow();
                frm.Owner = System.Windows.Window.GetWindow(this);
                frm.ShowDialog();

                return false;
            }

            return true;
        }

        /// <summary>
        /// 전표이월작업을 실행하기 위한 기전표에 해당 월의 해당 데이터가 있는지 체크
        /// </summary> 
        private bool IsGetExistData()
        {
            bool bResult = false;
            string sTableName = string.Empty;
            string sQry = string.Empty;
            System.Data.DataTable dt = null;

            string[] arrDbTable;
            string sMsg = string.Empty;

            if(GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                arrDbTable = ("sale_m,buy_m,receive,payment,stock_edit,stock_move,makelist_m").Split(',');
            }
            else
            {
                arrDbTable = ("sale_m,buy_m,receive,payment,stock_edit,stock_move").Split(',');
            }

            for (int i = 0; i <= arrDbTable.Length - 1; i++)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;

                // The switch index follows the order of arrDbTable, so each label matches its
                // table; case 6 is reached only when makelist_m is in the list.
                switch (i)
                {
                    case 0:
                        sMsg = J3Main.Properties.Resources.Str01036;
                        break;
                    case 1:
                        sMsg = J3Main.Properties.Resources.Str01035;
                        break;
                    case 2:
                        sMsg = J3Main.Properties.Resources.Str00803;
                        break;
                    case 3:
                        sMsg = J3Main.Properties.Resources.Str02497;
                        break;
                    case 4:
                        sMsg = J3Main.Properties.Resources.Str03839;
                        break;
                    case 5:
                        sMsg = J3Main.Properties.Resources.Str03840;
                        break;
                    case 6:
                        sMsg = J3Main.Properties.Resources.Str05740;
                        break;
                }

                dt = null;
                sQry = "";
                sQry += " select count(*) as cnt";
                sQry += " from";
                sQry += " " + arrDbTable[i] + " as a";
                sQry += " where";
                // LIKE with a trailing % matches every dealdate text that begins with the selected
                // yyyy-MM.
                sQry += " a.dealdate like '" + btnDate.Content?.ToString() + "%'";

                dt = GVar.Db.GetDataTable(sQry);

                this.Cursor = System.Windows.Input.Cursors.Arrow;

                if (dt == null)
                {
                    System.Windows.MessageBox.Show(string.Format(J3Main.Properties.Resources.Str05688, sMsg), GMod.GetApplicationProductName());
                    return bResult;
                }


                // Stops at the first table with any rows, so later tables are not queried once the
                // month has data.
                if (int.Parse(dt.Rows[0]["cnt"].ToString()) > 0)
                {
                    bResult = true;
                    break;
                }
            }

            if (bResult == false)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05692, GMod.GetApplicationProductName());
            }

            return bResult;
        }
        /// <summary>
        /// 전표이월작업시 DB접속 유저수 체크  
        /// </summary>
        private bool IsConnectedValid()
        {
            int iUserCount = GVar.Db.GetConnectUsersCount(0, true);

            if (iUserCount < 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str05689, GMod.GetApplicationProductName());
                return false;
            }

            if (iUserCount > 1 && m_bDebugMode == false)
            {
                MjLib.MsgBox.ShowInformation(
                        "" + J3Main.Properties.Resources.Str05690 + "\n" +
                            J3Main.Properties.Resources.Str04030 + "\n\n" +
                            J3Main.Properties.Resources.Str04032 + " " + iUserCount.ToString()
                        , ""
                        );

                return false;
            }

            return true;
        }
        /// <summary>
        /// Performs the carryover after all checks have passed. It clears existing opening rows,
        /// runs the customer step, and runs the stock step only if the customer step succeeded. It
        /// then releases the system lock. Only after a successful release and a successful run does
        /// it write the new last-carried month, carry date and possibly closing date to
        /// configuration, then refresh the label.
        /// </summary>
        private void StartForWard()
        {
            bool bResult = false;

            // Deletes opening rows for m_sNextMonth and every later month, so the inserts below
            // start with no existing rows for the target month or any later month.
            NotNoramlDel();

            // The overall bar spans the two steps (customers, then stock); the Mutil paths later
            // reuse it for batch progress.
            UpdateProgressUtil.SetMaximum(m_TotalProgressBar, 2);
            UpdateProgressUtil.SetValue(m_TotalProgressBar, 0);

            lab_name.Content = J3Main.Properties.Resources.Str05691;
            showMessage(J3Main.Properties.Resources.Str05695, 1);

            if (Transfer_Misu() == false)
            {
                lab_name.Content = "";
                showMessage(J3Main.Properties.Resources.Str05693, 1);
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05687, GMod.GetApplicationProductName());
            }
            else
            {
                lab_name.Content = "";
                showMessage(J3Main.Properties.Resources.Str05694, 1);

                // totalprogress 증가
                UpdateProgressUtil.SetValue(m_TotalProgressBar, (int)m_TotalProgressBar.Value + 1);

                showMessage(J3Main.Properties.Resources.Str05696, 1);

                if(Transfer_Stock() == false)
                {
                    lab_name.Content = "";
                    showMessage(J3Main.Properties.Resources.Str05697, 1);
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05700, GMod.GetApplicationProductName());  
                }
                else
                {
                    lab_name.Content = "";
                    showMessage(J3Main.Properties.Resources.Str05699, 1);
                    showMessage("-------------------------------", 1);
                    showMessage(J3Main.Properties.Resources.Str04883, 1);

                    bResult = true;
                }

            }

            // Captures the elapsed-time text the timer last wrote, before the flag turns false and
            // the next tick clears the label.
            string sTime = lab_name_time.Content.ToString();

            m_bCalcNow = false;

            UpdateProgressUtil.SetValue(m_PresentProgressBar, 0);
            UpdateProgressUtil.SetValue(m_TotalProgressBar, 0);

            // The lock release runs whether or not the lock box was checked. If it fails, the
            // configuration updates below are skipped even after a successful run.
            if (GMod.SystemLock(0) == false)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05698, GMod.GetApplicationProductName());
                return;
            }


            if (bResult == true)
            {
                string sTargetMonth = string.Empty;
                string sCarryoverDate = string.Empty;

                // The new base month is the month after the selected one (yyyyMM). The carry date
                // is the last day of the selected month.
                sTargetMonth = System.DateTime.Parse(btnDate.Content.ToString() + "-01").AddMonths(1).ToString("yyyyMM");
                sCarryoverDate = Modules.DateTimeUtil.LastDayOfMonthToString(System.DateTime.Parse(btnDate.Content.ToString() + "-01"));

                CallaVel.DbObject.Options.LastBeginMonth = sTargetMonth;
                GVar.ConfigDB.SetValue("최종기초년월", sTargetMonth);
                GVar.ConfigDB.SetValue("최종이월일자", System.DateTime.Parse(sCarryoverDate).ToString("yyyy-MM-dd"));

                // The closing date only moves forward. It is not assigned when AddonAllalor is on
                // and the user code is 1, but the "최종마감일자" key is still written in that case.
                if(System.DateTime.Parse(sCarryoverDate) > GVar.ConfigDB.LastClosingDate)
                {
                    if(!(GVar.ConfigDB.AddonAllalor && GVar.LoginUser.UserCode == 1))
                    {
                        GVar.ConfigDB.LastClosingDate = System.DateTime.Parse(sCarryoverDate);
                    }


                    GVar.ConfigDB.SetValue("최종마감일자", System.DateTime.Parse(sCarryoverDate).ToString("yyyy-MM-dd"));
                }               

                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05701 + " " + sTime, GMod.GetApplicationProductName());
                DispLastDate();
            }


        }

        /// <summary>
        /// Removes opening balance and stock rows from m_sNextMonth onward. The office-customer
        /// table is included only under its add-on. m_sNextMonth is concatenated unquoted and
        /// compared numerically with yyyymm.
        /// </summary>
        private void NotNoramlDel()
        {
            string sQry = string.Empty;

            sQry = "delete from customer_begin_balance where yyyymm >= " + m_sNextMonth;
            GVar.Db.ExecuteNonQuery(sQry);

            sQry = "delete from stock_begin where yyyymm >= " + m_sNextMonth;
            GVar.Db.ExecuteNonQuery(sQry);

            if(GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                sQry = "DELETE FROM office_x_customer_begin_balance WHERE yyyymm >= " + m_sNextMonth;
                GVar.Db.ExecuteNonQuery(sQry);
            }


        }


        /// <summary>
        /// Undoes the most recent carryover. It deletes opening rows for the month after the last
        /// carried month, then rebuilds the last-carried month and date from the newest
        /// customer_begin_balance month that remains.
        /// </summary>
        private void DeleteFuncion()
        {
            string sQry = string.Empty;
            string sYyyymm = string.Empty;
            string sCarryoverDate = string.Empty;

            // "0000-00" is what DispLastDate shows when no carryover has been recorded, so there
            // is nothing to undo.
            if (labStartdate.Content.ToString() == "0000-00")
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05702, GMod.GetApplicationProductName());
                return;
            }

            if (GVar.LoginUser.IsAdmin == false)
            {
                if (GVar.LoginUser.UserCode.ToString().Equals("1"))
                {
                    System.Windows.MessageBox.Show(
                        J3Main.Properties.Resources.Str05721 + "\n" + J3Main.Properties.Resources.Str05684,
                        GMod.GetApplicationProductName());
                    return;
                }
            }

            if (MjLib.MsgBox.ShowYesNo(
                J3Main.Properties.Resources.Str05705,
                J3Main.Properties.Resources.Str05704, false) == System.Windows.MessageBoxResult.No) { return; }


            // Same ADMIN password check as IsStartValid, but with no attempt counter.
            if (GVar.Db.GetRowCount("employees",
                    "login_id = 'ADMIN' AND login_passwd = '" + MjLib.Crypto.GetSHA256Hash(txtPassword.Password) + "'", false) <= 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04037, "");
                txtPassword.Focus();
                return;
            }

            txtState.Text = "";
            showMessage("-------------------------------", 1);
            showMessage(J3Main.Properties.Resources.Str05706 + " " + labStartdate.Content.ToString(), 1);
            showMessage("-------------------------------", 1);

            // The opening rows for a carried month live under the following month. If the label
            // shows month 6 of a year, the rows for month 7 of that year are deleted.
            sYyyymm = System.DateTime.Parse(labStartdate.Content.ToString() + "-01").AddMonths(1).ToString("yyyyMM");
            sQry = "delete from customer_begin_balance where yyyymm = " + sYyyymm;
            GVar.Db.ExecuteNonQuery(sQry);

            
            if(GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                sQry = "DELETE FROM office_x_customer_begin_balance WHERE yyyymm = " + sYyyymm;
                GVar.Db.ExecuteNonQuery(sQry);
            }


            sQry = "delete from stock_begin where yyyymm = " + sYyyymm;
            GVar.Db.ExecuteNonQuery(sQry);

            // ifnull turns an empty table into 0, which selects the "no carryover left" branch
            // below.
            sQry = "select ifnull(max(yyyymm),0) as closedate from customer_begin_balance";
            sYyyymm = GVar.Db.GetDataTable(sQry).Rows[0]["closedate"].ToString();

            string sTargetTYpe = string.Empty;

            if (sYyyymm == "0")
            {
                sCarryoverDate = "000000";
                sTargetTYpe = sCarryoverDate;
            }
            else
            {
                // The newest remaining opening month minus one is the month it was carried from.
                // An opening month 7 gives a carry month of 6.
                sCarryoverDate = System.DateTime.Parse(sYyyymm.Substring(0, 4) + '-' + sYyyymm.Substring(4, 2) + "-01").AddMonths(-1).ToString("yyyyMM");

                // Moving back one month and forward one month returns the newest opening month
                // itself, so sTargetTYpe equals sYyyymm in yyyyMM form.
                sTargetTYpe = System.DateTime.Parse(sYyyymm.Substring(0, 4) + '-' + sYyyymm.Substring(4, 2) + "-01").AddMonths(-1).ToString("yyyy-MM") + "-01";
                sTargetTYpe = System.DateTime.Parse(sTargetTYpe).AddMonths(1).ToString("yyyyMM");
            }

            CallaVel.DbObject.Options.LastBeginMonth = sTargetTYpe;
            GVar.ConfigDB.SetValue("최종기초년월", sTargetTYpe);

            showMessage("-------------------------------", 1);
            showMessage(J3Main.Properties.Resources.Str02518 + " " + sCarryoverDate.Substring(0, 4) + '-' + sCarryoverDate.Substring(4, 2), 1);
            showMessage("-------------------------------", 1);

            if (sCarryoverDate == "000000")
            {
                System.Windows.MessageBox.Show(
                    "" + J3Main.Properties.Resources.Str05707 + "\n\n" + 
                        J3Main.Properties.Resources.Str05722,
                        GMod.GetApplicationProductName());
                
                // "000000" makes DispLastDate show "0000-00", which DeleteFuncion treats as
                // nothing to undo and IsStartValid reads as month 0.
                GVar.ConfigDB.SetValue("최종이월일자", "000000");
            }
            else
            {
                System.Windows.MessageBox.Show(
                        "" + J3Main.Properties.Resources.Str05707 + "\n\n" +
                        J3Main.Properties.Resources.Str05723,
                        GMod.GetApplicationProductName());
                
                // Stores the last day of the carry month, the same form StartForWard writes after
                // a successful run.
                GVar.ConfigDB.SetValue("최종이월일자", Modules.DateTimeUtil.LastDayOfMonthToString(System.DateTime.Parse(sCarryoverDate.Substring(0, 4) + '-' + sCarryoverDate.Substring(4, 2) + "-01")));
            }

            DispLastDate();
        }


        /// <summary>
        /// Starts a new 100 ms DispatcherTimer for each run. The timer stops itself in tmr_Tick
        /// once m_bCalcNow is false, so each run's timer ends with it.
        /// </summary>
        private void SetTimer()
        {
            System.Windows.Threading.DispatcherTimer tmr = new System.Windows.Threading.DispatcherTimer();

            tmr.Interval = TimeSpan.FromMilliseconds(100);

            tmr.Tick += new EventHandler(tmr_Tick);

            tmr.Start();


        }

        void tmr_Tick(object sender, EventArgs e)
        {
            // The label is updated once more before the flag is checked, then cleared when the run
            // has finished.
            CalctimeNow();

            if (m_bCalcNow == false)
            {
                ((System.Windows.Threading.DispatcherTimer)sender).Stop();
                lab_name_time.Content = "";
            }

        }

        private void CalctimeNow()
        {
            string Msg = string.Empty;
            Msg = J3Main.Properties.Resources.Str05710;
            // Elapsed whole seconds, rounded up, from server time. For 3725 seconds: 3725/3600 = 1
            // hour, 125/60 = 2 minutes, 125%60 = 5 seconds.
            int Time = int.Parse(System.Math.Ceiling((GetServerTime() - m_CalcTime).TotalSeconds).ToString());

            int hour = Time / 3600;
            int min = (Time % 3600) / 60;
            int sec = (Time % 3600) % 60;

            // Threaded mode appends the cur/total code count to the time text; single-thread mode
            // shows time only.
            if (m_iCalcType == 0)
            {
                lab_name_time.Content = Msg + hour.ToString() + J3Main.Properties.Resources.Str01003 + " " + min.ToString() + J3Main.Properties.Resources.Str01004 + " " + sec.ToString() + J3Main.Properties.Resources.Str04574;
            }
            else
            {
                lab_name_time.Content = Msg + hour.ToString() + J3Main.Properties.Resources.Str01003 + " " + min.ToString() + J3Main.Properties.Resources.Str01004 + " " + sec.ToString() + J3Main.Properties.Resources.Str05711 + m_CalcCurCnt.ToString() + "/" + m_CalcTotalCnt.ToString() + ")";
            }
        }

        /// <summary>
        /// Reads the database server's clock, so the elapsed time does not depend on the client
        /// clock. Each call is a query, and the timer issues one per tick.
        /// </summary>
        private System.DateTime GetServerTime()
        {
            string sQry = string.Empty;

            sQry = "select sysdate() as sysd";

            return (System.DateTime)GVar.Db.GetDataTable(sQry).Rows[0]["sysd"];
        }

        private bool Transfer_Misu()
        {
            bool bResult = false;

            // Counters are reset so the elapsed label starts from 0 for this step.
            m_CalcTotalCnt = 0;
            m_CalcCurCnt = 0;

            if (m_iCalcType == 0)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                bResult = Transfer_Misu_Each();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                bResult = Transfer_Misu_Mutil();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }

            // Resets the overall bar, which the Mutil path uses for its batch count, back to 0
            // after the step.
            UpdateProgressUtil.SetValue(m_TotalProgressBar, 0);

            return bResult;
        }

        private bool Transfer_Misu_Each()
        {
            string sQry = string.Empty; ;
            int iTemp = 0;


            System.Data.DataTable dt_tem = null;
            System.Data.DataTable dt_office = null;

            // Fetches every customer's balance figures as of m_sBaseDate and copies the table. A
            // null result would throw here and end the run through StartFunction's catch.
            dt_tem = DbObject.CustomersTable.GetCustAllPrev(GVar.Db, m_sBaseDate, "").Copy();
            iTemp = dt_tem.Rows.Count;

            if(GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                dt_office = DbObject.CustomersTable.GetOfficeCustAllPrev(GVar.Db, m_sBaseDate, "").Copy();

                if(dt_office != null)
                {
                    iTemp += dt_office.Rows.Count;
                }           
            }

            // The progress maximum covers customer rows plus office-customer rows, because both
            // loops below advance the same bar.
            UpdateProgressUtil.SetMaximum(m_PresentProgressBar, iTemp);
            UpdateProgressUtil.SetValue(m_PresentProgressBar, 0);

            for (int i = 0; i <= dt_tem.Rows.Count - 1; i++)
            {   
                System.Data.DataRow dr_tem = dt_tem.Rows[i];

                // Each customer gets one opening row for m_sNextMonth built from its arrear,
                // recvbl and pt columns, parsed with double.Parse. A non-numeric value throws.
                DbObject.CustomersTable.InsertBaseBaln(GVar.Db,
                        dr_tem["ccode"].ToString(),
                        double.Parse(dr_tem["arrear"].ToString()),
                        double.Parse(dr_tem["recvbl"].ToString()),
                        double.Parse(dr_tem["pt"].ToString()),
                        m_sNextMonth);


                UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);                
            }

            if(GVar.ConfigDB.AddonOfficeCustomerBalanceManage && dt_office != null)
            {
                for (int i = 0; i <= dt_office.Rows.Count - 1; i++)
                {
                    System.Data.DataRow dr_tem = dt_office.Rows[i];

                    // Office-customer rows use GMod conversions rather than Parse and also carry
                    // ocode.
                    DbObject.OfficeXCustomerBalanceTable.InsertBaseBaln(GVar.Db,
                    GMod.ConvertToInt(dr_tem["ccode"])
                    , GMod.ConvertToInt(dr_tem["ocode"])
                    , GMod.ConvertToDouble(dr_tem["arrear"])
                    , GMod.ConvertToDouble(dr_tem["recvbl"])
                    , GMod.ConvertToDouble(dr_tem["pt"])
                    , m_sNextMonth);

                    UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);
                }
            }

            return true;

        }

        /// <summary>
        /// Threaded customer step. It splits all customer codes into comma-joined chunks of up to
        /// 10 and runs the chunks in thread-pool batches of up to 5 through
        /// Transfer_Misu_Mutil_Det. The Present bar tracks chunk building and the Total bar tracks
        /// batches. A null code list returns true without doing any work.
        /// </summary>
        private bool Transfer_Misu_Mutil()
        {
            string sQry = string.Empty;
            System.Data.DataTable dt = null;
            int iCnt = 0;

            int iLoop;
            int iTotal;
            int iQutient;
            int iRemainder;
            int i, j, k, m;

            sQry = "";
            sQry += " select code from customers group by code ";

            dt = GVar.Db.GetDataTable(sQry);

            if (dt == null) return true;

            m_CalcTotalCnt = dt.Rows.Count;

            iTotal = dt.Rows.Count;
            // Chunk count is the code count divided by 10, rounded up: 23 codes gives 2 remainder
            // 3, so 3 chunks.
            iQutient = iTotal / 10;
            iRemainder = iTotal % 10;

            if (iRemainder == 0)
            {
                iLoop = iQutient;
            }
            else
            {
                iLoop = iQutient + 1;
            }

            string[] arrCcode = new string[iLoop];   
            
            UpdateProgressUtil.SetValue(m_PresentProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_PresentProgressBar, iLoop);

            lab_name.Content = J3Main.Properties.Resources.Str05708;

            for (j = 0; j <= iLoop - 1; j++)
            {
                iCnt = j * 10;
                m = 0;

                // Each chunk starts at index j*10. On the 10th code it appends without a comma and
                // stops. Otherwise it adds a comma unless this is the last code overall. 23 codes
                // give chunks of 10, 10 and 3 codes.
                for (k = iCnt; k <= iTotal - 1; k++)
                {
                    System.Data.DataRow dr = dt.Rows[k];

                    m = m + 1;

                    if (m == 10)
                    {
                        arrCcode[j] = arrCcode[j] + dr["code"].ToString();
                        break;
                    }

                    if (k == (iTotal -1))
                    {
                        arrCcode[j] = arrCcode[j] + dr["code"].ToString();
                    }
                    else
                    {
                        arrCcode[j] = arrCcode[j] + dr["code"].ToString() + ",";
                    }
                }

                 UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);
            }

            int iQutient2;
            int iRemainder2;
            int iTotal2;
            int iStart;
            
            // Chunks are dispatched five at a time. 12 chunks give two full batches starting at
            // indexes 0 and 5, then a batch of 2 starting at 10; 3 chunks give a single batch of 3
            // starting at 0.
            iQutient2 = iLoop / 5;
            iRemainder2 = iLoop % 5;
            iStart = 0;
            iTotal2 = iQutient2;

            if (iRemainder2 > 0) iTotal2 = iTotal2 + 1;

            UpdateProgressUtil.SetValue(m_TotalProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_TotalProgressBar, iTotal2);
            lab_name.Content = J3Main.Properties.Resources.Str05709;

            if (iQutient2 > 0)
            {
                for (i = 0; i <= iQutient2 - 1; i++)
                {
                    Transfer_Misu_Mutil_Det(iStart, 5, arrCcode);
                    // The next batch starts right after the five chunks just handed out.
                    iStart = (i + 1) * 5;

                    UpdateProgressUtil.SetValue(m_TotalProgressBar, (int)m_TotalProgressBar.Value + 1);
                }
            }

            if (iRemainder2 > 0)
            {
                Transfer_Misu_Mutil_Det(iStart, iRemainder2, arrCcode);
                UpdateProgressUtil.SetValue(m_TotalProgressBar, (int)m_TotalProgressBar.Value + 1);
            }

            lab_name.Content = J3Main.Properties.Resources.Str05712;

            return true;
        }

        /// <summary>
        /// Starts one ModProdCalcMutilThread work item per chunk, for _iCap chunks beginning at
        /// _iStart. Each worker gets its own ManualResetEvent, the base date (passed twice), type
        /// value 2 and the target month. On an STA thread it then waits on each event in order. The
        /// Present bar and m_CalcCurCnt advance before each wait, so they show progress on starting
        /// the wait rather than on completion.
        /// </summary>
        private void Transfer_Misu_Mutil_Det(int _iStart, int _iCap, string[] _sCcode)
        {
            int iStart = _iStart;

            System.Threading.ManualResetEvent[] doneEvents = new System.Threading.ManualResetEvent[_iCap];

            BaseClasses.ModProdCalcMutilThread[] mpcn = new BaseClasses.ModProdCalcMutilThread[_iCap];

            UpdateProgressUtil.SetValue(m_PresentProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_PresentProgressBar, _iCap);

            for (int i = 0; i <= _iCap - 1; i++)
            {
                doneEvents[i] = new System.Threading.ManualResetEvent(false);

                BaseClasses.ModProdCalcMutilThread pot = new BaseClasses.ModProdCalcMutilThread(
                    _sCcode[iStart],
                    DateTime.Parse(m_sBaseDate),
                    DateTime.Parse(m_sBaseDate),
                    false,
                    2,
                    doneEvents[i],
                    m_sNextMonth
                    );

               

                mpcn[i] = pot;

                // The loop index is passed as the work item's state. The chunk text itself reaches
                // the worker through its constructor.
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(pot.ThreadPoolCallback), i);
                iStart++;
            }

            // The waits run only when the caller is on an STA thread, as the UI thread is. On any
            // other thread the method returns without waiting for the workers.
            if (System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA)
            {
                foreach (System.Threading.WaitHandle eventEntry in doneEvents)
                {
                    UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);

                    // Counts 10 codes per chunk and caps the count at the total, because the last
                    // chunk can be shorter: 23 codes give 10, 20, then 23.
                    m_CalcCurCnt = m_CalcCurCnt + 10;
                    if (m_CalcCurCnt > m_CalcTotalCnt) m_CalcCurCnt = m_CalcTotalCnt;

                    // Waits on one event at a time in array order, so the batch returns only after
                    // every worker has signalled. This blocks the calling thread, including the UI
                    // thread.
                    System.Threading.WaitHandle.WaitAny(new System.Threading.WaitHandle[] { eventEntry });
                }
            }
        }

        private bool Transfer_Stock()
        {
            // Same dispatch as Transfer_Misu, for stock. It leaves the overall bar as is so
            // StartForWard can report completion on it.
            bool bResult = false;

            m_CalcTotalCnt = 0;
            m_CalcCurCnt = 0;

            if (m_iCalcType == 0)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                bResult = Transfer_Stock_Each();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            else
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                bResult = Transfer_Stock_Mutil();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }

            return bResult;
        }
        /// <summary>
        /// Single-thread stock step. For each distinct ocode/pcode pair on a product that is not
        /// code 1 and whose set_yn is 0, it asks GetProdCalc_FiFo for stock as of m_sBaseDate and
        /// inserts every returned row into stock_begin under m_sNextMonth.
        /// </summary>
        private bool Transfer_Stock_Each()
        { 
            string sQry = string.Empty;
            System.Data.DataTable dt = null;
            System.Data.DataTable dt_prod = null;

            sQry = "";
            sQry += " select b.ocode, b.pcode from product_m as a ";
            sQry += " inner join product_d as b on a.code = b.pcode ";
            sQry += " where ";
            sQry += " a.code <> 1 ";
            sQry += " and a.set_yn = 0 ";
            sQry += " group by b.ocode, b.pcode ";

            dt = GVar.Db.GetDataTable(sQry);

            if (dt != null)
            {
                UpdateProgressUtil.SetMaximum(m_PresentProgressBar, dt.Rows.Count);
                UpdateProgressUtil.SetValue(m_PresentProgressBar, 0);

                for (int i = 0; i <= dt.Rows.Count -1; i++)
                {
                    dt_prod = null;

                    System.Data.DataRow dr = dt.Rows[i];
                    // The result is copied before use. A null return would throw at Copy and end
                    // the run through StartFunction's catch.
                    dt_prod = BaseClasses.ModProdCalc.GetProdCalc_FiFo(System.DateTime.Parse(m_sBaseDate),
                                int.Parse(dr["ocode"].ToString()), dr["pcode"].ToString(),0,true).Copy();

                    if(dt_prod.Rows.Count >0)
                    {
                        
                        for(int k =0; k<=dt_prod.Rows.Count -1; k++)
                        {
                            System.Data.DataRow dr1 = dt_prod.Rows[k];

                            sQry = "";
                            // One INSERT per returned row. The values are parsed first, so a
                            // non-numeric field throws before the statement is sent. The creator
                            // and updater are both the current user, and the created time is the
                            // server's NOW().
                            sQry = "INSERT INTO stock_begin (yyyymm, pcode, ocode, scode, qty, price,";
                            sQry += "data_created, data_creator,data_updater) VALUES (";
                            sQry += " '" + m_sNextMonth + "'";
                            sQry += ", " + int.Parse(dr1["pcode"].ToString());
                            sQry += ", " + int.Parse(dr1["ocode"].ToString());
                            sQry += ", " + int.Parse(dr1["scode"].ToString());
                            sQry += ", " + double.Parse(dr1["qty"].ToString());
                            sQry += ", " + double.Parse(dr1["price"].ToString());
                            sQry += ", NOW()";
                            sQry += ", " + GVar.LoginUser.UserCode.ToString();
                            sQry += ", " + GVar.LoginUser.UserCode.ToString();

                            sQry += " )";

                            GVar.Db.ExecuteNonQuery(sQry);
                        }      
                    }

                    UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);
                }
            }

            return true;
        }
        /// <summary>
        /// Threaded stock step, built like Transfer_Misu_Mutil but over distinct product codes: the
        /// product filter is set_yn &lt;&gt; 1 and pcode is not grouped with ocode. The chunks of
        /// up to 10 codes are sent to Transfer_Stock_Mutil_Det.
        /// </summary>
        private bool Transfer_Stock_Mutil()
        {
            string sQry = string.Empty;
            System.Data.DataTable dt = null;
            int iCnt = 0;

            int iLoop;
            int iTotal;
            int iQutient;
            int iRemainder;
            int i, j, k, m;

            sQry = "";
            sQry += " select b.pcode from product_m as a ";
            sQry += " inner join product_d as b on a.code = b.pcode ";
            sQry += " where ";
            sQry += " a.code <> 1 ";
            sQry += " and a.set_yn <> 1 ";
            sQry += " group by b.pcode ";
           
            dt = GVar.Db.GetDataTable(sQry);

            // A null product list counts as success with nothing inserted.
            if (dt == null) return true;

            m_CalcTotalCnt = dt.Rows.Count;

            iTotal = dt.Rows.Count;
            iQutient = iTotal / 10;
            iRemainder = iTotal % 10;

            if (iRemainder == 0)
            {
                iLoop = iQutient;
            }
            else
            {
                iLoop = iQutient + 1;
            }

            string[] arrPcode = new string[iLoop];

            UpdateProgressUtil.SetValue(m_PresentProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_PresentProgressBar, iLoop);

            lab_name.Content = J3Main.Properties.Resources.Str05713;

            // Same chunking as the customer step: up to 10 pcodes per comma-joined string, with no
            // comma after the 10th or the last code.
            for (j = 0; j <= iLoop - 1; j++)
            {
                iCnt = j * 10;
                m = 0;

                for (k = iCnt; k <= iTotal - 1; k++)
                {
                    System.Data.DataRow dr = dt.Rows[k];

                    m = m + 1;

                    if (m == 10)
                    {
                        arrPcode[j] = arrPcode[j] + dr["pcode"].ToString();
                        break;
                    }

                    if (k == (iTotal - 1))
                    {
                        arrPcode[j] = arrPcode[j] + dr["pcode"].ToString();
                    }
                    else
                    {
                        arrPcode[j] = arrPcode[j] + dr["pcode"].ToString() + ",";
                    }
                }

                UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);
            }

            int iQutient2;
            int iRemainder2;
            int iTotal2;
            int iStart;

            // Same batching into groups of up to 5 chunks; the Total bar maximum equals the number
            // of batches.
            iQutient2 = iLoop / 5;
            iRemainder2 = iLoop % 5;
            iStart = 0;
            iTotal2 = iQutient2;

            if (iRemainder2 > 0) iTotal2 = iTotal2 + 1;

            UpdateProgressUtil.SetValue(m_TotalProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_TotalProgressBar, iTotal2);
            lab_name.Content = J3Main.Properties.Resources.Str05717;

            if (iQutient2 > 0)
            {
                for (i = 0; i <= iQutient2 - 1; i++)
                {
                    Transfer_Stock_Mutil_Det(iStart, 5, arrPcode);
                    iStart = (i + 1) * 5;

                    UpdateProgressUtil.SetValue(m_TotalProgressBar, (int)m_TotalProgressBar.Value + 1);
                }
            }

            if (iRemainder2 > 0)
            {
                Transfer_Stock_Mutil_Det(iStart, iRemainder2, arrPcode);
                UpdateProgressUtil.SetValue(m_TotalProgressBar, (int)m_TotalProgressBar.Value + 1);
            }

            lab_name.Content = J3Main.Properties.Resources.Str05714;



            return true;
        }

        /// <summary>
        /// Same as Transfer_Misu_Mutil_Det except that the chunk holds product codes and the worker
        /// is built with type value 3.
        /// </summary>
        private void Transfer_Stock_Mutil_Det(int _iStart, int _iCap, string[] _sPcode)
        {
            int iStart = _iStart;

            System.Threading.ManualResetEvent[] doneEvents = new System.Threading.ManualResetEvent[_iCap];

            BaseClasses.ModProdCalcMutilThread[] mpcn = new BaseClasses.ModProdCalcMutilThread[_iCap];

            UpdateProgressUtil.SetValue(m_PresentProgressBar, 0);
            UpdateProgressUtil.SetMaximum(m_PresentProgressBar, _iCap);

            for (int i = 0; i <= _iCap - 1; i++)
            {
                doneEvents[i] = new System.Threading.ManualResetEvent(false);

                BaseClasses.ModProdCalcMutilThread pot = new BaseClasses.ModProdCalcMutilThread(
                    _sPcode[iStart],
                    DateTime.Parse(m_sBaseDate),
                    DateTime.Parse(m_sBaseDate),
                    false,
                    3,
                    doneEvents[i],
                    m_sNextMonth
                    );



                mpcn[i] = pot;

                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(pot.ThreadPoolCallback), i);
                iStart++;
            }

            if (System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA)
            {
                foreach (System.Threading.WaitHandle eventEntry in doneEvents)
                {
                    UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);

                    m_CalcCurCnt = m_CalcCurCnt + 10;
                    if (m_CalcCurCnt > m_CalcTotalCnt) m_CalcCurCnt = m_CalcTotalCnt;

                    // As in the customer step, the batch finishes only once every event in this
                    // batch has been signalled.
                    System.Threading.WaitHandle.WaitAny(new System.Threading.WaitHandle[] { eventEntry });
                }
            }
        }


        #region [ Event ]

        private void btnStart_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StartFunction();
        }

        private void btnDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DeleteFuncion();
        }

        private void btnDate_Click(object sender, System.Windows.RoutedEventArgs e)
        {         
            System.DateTime dt = GetDate1();

            // The date picker is seeded with the first day of the currently selected month.
            System.DateTime? dtReturn = MjWpfForms.InputBox.ShowDate(
                this.Owner,
                J3Main.Properties.Resources.Str04219,
                dt,
                J3Main.Properties.Resources.Str00448);

            if (dtReturn == null) return;

            // Picking any day in the same year and month leaves the button unchanged; only the
            // year and month of the picked date are kept.
            if(dt.Year == dtReturn.Value.Year)
            {
                if (dt.Month == dtReturn.Value.Month) return;
            }          
            
            btnDate.Content = ((System.DateTime)dtReturn).ToString("yyyy-MM");
        }

        private void btnMonthPrev_Click(object sender, System.Windows.RoutedEventArgs e)
        {            
            System.DateTime dt = GetDate1();
            btnDate.Content = dt.AddMonths(-1).ToString("yyyy-MM");
        }

        private void btnMonthNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.DateTime dt = GetDate1();
            btnDate.Content = dt.AddMonths(1).ToString("yyyy-MM");
        }

        /// <summary>
        /// Unchecking the lock asks for confirmation; answering No puts the check back, so the
        /// stricter month rule in IsStartValid applies only after the user agrees.
        /// </summary>
        private void chkUserLock_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (chkUserLock.IsChecked == false)
            {
                if (MjLib.MsgBox.ShowYesNo(
                        "" + J3Main.Properties.Resources.Str05725 + "\n\n" +
                            J3Main.Properties.Resources.Str05715
                            , J3Main.Properties.Resources.Str05716, false) == System.Windows.MessageBoxResult.No)
                {
                    chkUserLock.IsChecked = true;
                }
            }
        }


        #endregion


        /// <summary>
        /// 작업상태 표시창에 메세지 표시
        /// newline = 1이면 줄바꿈 실행
        /// </summary>
        private void showMessage(string msg, int newline = 1)
        {
            // One log file per calendar day in the Log folder, named from a fixed prefix and
            // today's yyyy-MM-dd.
            string sFile = m_sFilePath + @"\전표이월_Log_" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".dat";

            try
            {
                // Appends one timestamped line in UTF-8 and closes the file after each message, so
                // each line is written out before the next step.
                System.IO.StreamWriter rsw = new System.IO.StreamWriter(sFile, true, System.Text.Encoding.UTF8);
                rsw.WriteLine("[" + DateTime.Now.ToString("HH:mm:ss") + "] " + msg);
                rsw.Close();
            }
            catch (Exception e)
            {
                // A failed file write is reported in a message box, and the on-screen log below is
                // still updated.
                MjLib.MsgBox.ShowInformation(e.Message, "");
            }       

            txtState.Text = txtState.Text + "[" + DateTime.Now.ToString("HH:mm:ss") + "] " + msg;

            // newline defaults to 1; any other value leaves the next message on the same line in
            // the text box. The file line always ends with a newline.
            if (newline == 1) txtState.Text = txtState.Text + "\r\n";

            // Moves the caret to the end and scrolls so the newest message stays visible.
            txtState.SelectionStart = txtState.Text.Length;
            txtState.ScrollToEnd();

        }

        private System.DateTime GetDate1()
        {
            // Parses the button's yyyy-MM text as the first day of that month; text that is not in
            // that form throws.
            return System.DateTime.Parse(btnDate.Content.ToString() + "-01");
        }

        private void DispLastDate()
        {
            // The stored value is either "000000" or yyyy-MM-dd. After the dashes are removed, the
            // first six characters become yyyy-MM, so "000000" displays as "0000-00".
            string val = GVar.ConfigDB.GetValue("최종이월일자", "000000");
            val = val.Replace("-", "");
            labStartdate.Content = val.Substring(0, 4) + '-' + val.Substring(4, 2);
        }

        /// <summary>
        /// 전표이월로그를 txt로 저장하기
        /// </summary> 
        private void StartFunctionLog()
        {
            // Writes a header to the log and the text box: the last carried month, the selected
            // month, and whether the user lock is on.
            string sLock = string.Empty;

            if (chkUserLock.IsChecked == true)
            {
                sLock = J3Main.Properties.Resources.Str05718;

            }
            else
            {
                sLock = J3Main.Properties.Resources.Str05719;
            }

            showMessage("-------------------------------", 1);
            showMessage(J3Main.Properties.Resources.Str02518 + " " + labStartdate.Content.ToString(), 1);
            showMessage(J3Main.Properties.Resources.Str02521 + " " + btnDate.Content.ToString(), 1);
            showMessage(J3Main.Properties.Resources.Str05724 + " " + sLock , 1);
            showMessage("-------------------------------", 1);
        }


        private void btnTest_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Sets the same base date and target month as StartFunction, then runs only the stock
            // step, with no validation, lock, or prior deletion of stock_begin rows.
            m_sBaseDate = GetDate1().AddMonths(1).ToString("yyyy-MM-dd");
            m_sNextMonth = GetDate1().AddMonths(1).ToString("yyyyMM");

          Transfer_Stock();

        }
    }
}
