/*
 * Shows the logged-in cashier's cash status for their work shift: start money, cash received
 * through POS, and the two added together. LoadData looks up the user's highest workshift code for
 * their office (inserting a workshift row in one case), keeps it in m_iWorkKey, shows the shift's
 * start time and then calls LoadData_Det to query and display the amounts. Every later query and
 * the child windows depend on m_iWorkKey, so LoadData must run first. The start-money button
 * updates or inserts the type 0 posmoney row for the shift and refreshes the amounts, and other
 * buttons open the cashier-change and reprint windows.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// PosMoneyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosMoneyWindow : Window
    {
        /// <summary>
        /// Used with m_dtTableWork by the helpers in the database region.
        /// </summary>
        WorkShitfTable m_dbWork;
        PosMoneyTable m_dbPos;
        DataTable m_dtTableWork;
        IConfigManager m_cfgForm;
        /// <summary>
        /// Set in LoadData to the shift's shifttime value.
        /// </summary>
        DateTime m_dWorkTime;
        /// <summary>
        /// Workshift code that every query in this window filters on; -1 until LoadData resolves a
        /// shift, and passed to PosChgCashierWindow.
        /// </summary>
        public int m_iWorkKey { get; set; }

        public PosMoneyWindow()
        {
            InitializeComponent();

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            this.m_dbWork = new WorkShitfTable(GVar.Db);
            this.m_dbPos = new PosMoneyTable(GVar.Db);

            this.m_iWorkKey = -1;

            SetGlobalMode();
        }

        void SetGlobalMode()
        {
            // Any language setting other than ko-KR widens the window to 830.
            if (J3Main.Properties.Settings.Default.Language != "ko-KR")
            {
                this.Width = 830;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                this.Close();
                return;
            }

            this.lab_Cashier.Content = GVar.LoginUser.UserName;

            LoadData();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Each shortcut fires only without modifier keys and marks the key handled, so the
                // focused control does not also receive it.
                case Key.F2: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnStartMoney); e.Handled = true; } break; //시재설정
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnCashierChange); e.Handled = true; } break; //시재방출
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnRePrint); e.Handled = true; } break; //시재정보
                case Key.Escape: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; } break;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void LoadData()
        {
            DataClear();

            //WorkShift 정보 구함.
            string strSql = " select MAX(code) from workshift ";
            strSql += " where  ";
            strSql += " regucode = " + GVar.LoginUser.UserCode.ToString();
            strSql += " and ocode = " + GVar.LoginUser.OfficeCode.ToString();

            // An empty result is taken to mean that the user has no workshift row for this office.
            string workshift = GVar.Db.ExecuteScalar(strSql);
            if (workshift == "")
            {
                // GetWorkShift returns a new code or -1; on -1 a message is shown and the labels
                // keep the values DataClear set.
                this.m_iWorkKey = GetWorkShift();
                if (this.m_iWorkKey == -1)
                {
                    MessageBox.Show("현 시재정보를 가져오는데 오류가 발생하였습니다.\n\n확인 후 다시 시작하여 주십시오!", J3Main.Properties.Resources.Str01055);
                    return;
                }
            }
            else
            {
                // Int32.Parse throws if the scalar text is not an integer.
                this.m_iWorkKey = Int32.Parse(workshift);    
            }
            
            //WorkShift 시간 가져오기
            strSql = " select shifttime from workshift ";
            strSql += " where  ";
            strSql += " code = " + this.m_iWorkKey.ToString();

            // The shift start time comes back as text and is converted with Convert.ToDateTime.
            DateTime dt_workshift = Convert.ToDateTime(GVar.Db.ExecuteScalar(strSql));

            this.m_dWorkTime = dt_workshift;

            // Shows the start as year-month-day plus hours and minutes, followed by a marker for
            // "until now".
            this.lab_StartTime.Content = dt_workshift.ToString("yyyy") + "-" + dt_workshift.ToString("MM") + "-" + dt_workshift.ToString("dd") + " " + dt_workshift.ToString("HH:mm") + " ~ 현재";


            LoadData_Det();
        }

        private int GetWorkShift()
        {
            string strSql = string.Empty;

            // ifnull turns "no rows" into 0, so the parse below always sees a number; 0 leads to
            // inserting a new shift, and any existing code makes this method return -1.
            strSql = "select ifnull(max(code),0) as closekey from workshift";
            strSql += " where ";
            strSql += " regucode = " + GVar.LoginUser.UserCode.ToString();
            strSql += " and ocode = " + GVar.LoginUser.OfficeCode.ToString();
                
            int nKey = Int32.Parse(GVar.Db.ExecuteScalar(strSql));

            if (nKey == 0 )
            {
                nKey = GetSaveWorkShift();
            }
            else
            {
                nKey = -1;
            }
            return nKey;
        }


        private int GetSaveWorkShift()
        {
            int returnValue;
            string strSql = string.Empty;

            WorkShitfTable dbPos = new WorkShitfTable(GVar.Db);
            DataTable dtPos = null;

            returnValue = -1;
            // No row has code -1, so this query returns an empty table with the workshift columns,
            // into which GetNewRow places the new row read below.
            strSql = "select * from workshift where code = -1";
            dtPos = GVar.Db.GetDataTable(strSql);

            if (dtPos != null)
            {
                dtPos.Clear();
                dbPos.GetNewRow(dtPos);

                DataRow dr = dtPos.Rows[0];

                TableBase.ChangedAssign(dr, "regucode", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(dr, "ocode", GVar.LoginUser.OfficeCode);

                dr.AcceptChanges();

                dbPos.InsertRow(dtPos.Rows[0]);

                // Takes the code value from the row after InsertRow and returns it as the new
                // shift key.
                returnValue = Int32.Parse(dtPos.Rows[0]["code"].ToString());
            }

            return returnValue;
        }

        private void LoadData_Det()
        {
            double dStartAmount = 0;
            double dReceiveCash = 0;

            double dSum = 0;

            dStartAmount = GetStartAmount();
            this.lab_StartMoney.Content = SetComma(dStartAmount.ToString());

            dReceiveCash = GetReceiveAmount();
            this.lab_CashSale.Content = SetComma(dReceiveCash.ToString());

            // For example, a start amount of 50000 plus 120000 in cash gives 170000, shown as
            // "170,000".
            dSum = dStartAmount + dReceiveCash;

            this.lab_StartCash.Content = SetComma(dSum.ToString());
        }

        private void DataClear()
        {
            this.lab_StartTime.Content = "";
            this.lab_StartMoney.Content = "0";
            this.lab_CashSale.Content = "0";
            this.lab_StartCash.Content = "0";
        }

        #region  디비 작업
        /// <summary>
        /// Replaces m_dtTableWork with an empty workshift-shaped table, disposing the previous one
        /// first; returns false if the query gives no table.
        /// </summary>
        private bool SetWorkDataTable()
        {
            string strSQL = "select * from workshift where code = -1";

            if (m_dtTableWork != null) m_dtTableWork.Dispose();

            this.m_dtTableWork = GVar.Db.GetDataTable(strSQL);           
            if (this.m_dtTableWork == null) return false;

            return true;
        }

        /// <summary>
        /// Needs SetWorkDataTable to have run first, since m_dtTableWork is otherwise null;
        /// AssignDataWork and DbInsertWork then use its row 0.
        /// </summary>
        private void NewDataTableWork()
        {
            this.m_dtTableWork.Clear();

            this.m_dbWork.GetNewRow(this.m_dtTableWork);
        }

        private bool AssignDataWork(string _sStartDttm)
        {
            TableBase.ChangedAssign(this.m_dtTableWork.Rows[0], "shifttime", _sStartDttm);

            return true;
        }
        private bool DbInsertWork()
        {
            if (!this.m_dbWork.InsertRow(this.m_dtTableWork.Rows[0])) return false;

            return true;
        }

        #endregion

        #region 개별작업

        private double GetStartAmount()
        {
            DataTable dTable;

            string strSql = string.Empty;

            double rtnValue = 0;

            strSql = " select amount from posmoney  ";
            strSql += " where ";
            strSql += " itype = 0 ";
            strSql += " and pos_close_key = " + this.m_iWorkKey.ToString();
            strSql += " and regucode = " + GVar.LoginUser.UserCode.ToString();
            strSql += " and ocode = " + GVar.LoginUser.OfficeCode.ToString();

            dTable = GVar.Db.GetDataTable(strSql);
            // With no type 0 row the start amount is 0; when several rows match, only the first is
            // used.
            if (dTable.Rows.Count == 0)
            {
                rtnValue = 0;
            }
            else
            {
                rtnValue = Double.Parse(dTable.Rows[0]["amount"].ToString());
            }
            
            return rtnValue;
        }

        private double GetReceiveAmount()
        {
            DataTable dTable;

            string strSql = string.Empty;

            double rtnValue = 0;
            double dcashPlusAmount = 0;


            // The option is read from PosSetUpWindow's configuration, not this window's; only the
            // exact text "True" adds the extra total for the shift.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_시재확인시모든현금내역", false.ToString()) == true.ToString())
            {
                dcashPlusAmount = RecvPayTable.GetPosSiJeTotal(this.m_iWorkKey);              
            }

            strSql = "";
            // Sums deposits (dealtype 0) entered from POS or offline POS for this shift; ifnull
            // means the sum is 0 rather than null when nothing matches.
            strSql = " select ifnull(sum(amount),0) as cashamount from receive ";
            strSql += " where ";
            strSql += " dealtype = 0 "; //입금
            strSql += " and input_type in (" + ((int)DataInputPath.POS).ToString() + "," + ((int)DataInputPath.OFFLINE_POS).ToString() + ")";
            strSql += " and pos_close_key = " + this.m_iWorkKey.ToString();

            dTable = GVar.Db.GetDataTable(strSql);
            if (dTable.Rows.Count == 0)
            {
                rtnValue = 0;
            }
            else
            {
                rtnValue = Double.Parse(dTable.Rows[0]["cashamount"].ToString());
            }

            // For example, 30000 in POS deposits plus an extra total of 5000 gives 35000.
            rtnValue = rtnValue + dcashPlusAmount;

            return rtnValue;
        }


        private bool RefreshData()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Inserts thousands separators into the integer part and keeps the fraction text as is:
        /// "1234567.5" becomes "1,234,567.5" and "-1500" becomes "-1,500".
        /// </summary>
        private string SetComma(string argNum)
        {
            string strPlusValue = string.Empty;

            if (argNum.Contains("."))
            {
                char[] cIt = { '.' };
                string[] stringArray = argNum.Split(cIt);
                string str = String.Format("{0:#,0}", double.Parse(stringArray[0]));

                strPlusValue = string.Format("{0}.{1}", str, stringArray[1]);
            }
            else
            {
                string str = String.Format("{0:#,0}", double.Parse(argNum));
                strPlusValue = string.Format("{0}", str);
            }

            return strPlusValue;
        }


        #region 버튼이벤트

        private void btnStartMoney_Click(object sender, RoutedEventArgs e)
        {
            string sSql = string.Empty;
            string strPrice = string.Empty;
            double dPrice = 0;

            POSStartPriceWindow win = new POSStartPriceWindow();
            // The label holds comma-formatted text, which Double.Parse's default number style
            // accepts as group separators, so "1,500" parses as 1500.
            win.mGetPrice = Double.Parse(this.lab_StartMoney.Content.ToString());

            if (win.ShowDialog() == true)
            {
                strPrice = win.mPrice;

                // Cancelling the dialog or entering an empty price leaves the stored data
                // unchanged.
                if (string.IsNullOrEmpty(strPrice))
                {
                    return;
                }

                dPrice = Double.Parse(strPrice);
            }
            else
            {
                return;
            }

            PosMoneyTable dbPos = new PosMoneyTable(GVar.Db);

            DataTable dtPos = null;

            // Looks up this shift's existing start-money row (itype 0) for the current user and
            // office.
            sSql = "select * from posmoney where ";
            sSql += " itype = 0 ";
            sSql += " and pos_close_key = " + this.m_iWorkKey.ToString();
            sSql += " and regucode = " + GVar.LoginUser.UserCode.ToString();
            sSql += " and ocode = " + GVar.LoginUser.OfficeCode.ToString();

            dtPos = GVar.Db.GetDataTable(sSql);

            // If the query returns no table, nothing is saved and the amounts are not refreshed.
            if (dtPos == null)
            {

                return;
            }
            else
            {
                // An existing row gets the new amount and the updater's code; otherwise a new row
                // is built with itype 0 and the shift key and then inserted.
                if (dtPos.Rows.Count > 0)
                {
                    DataRow dr = dtPos.Rows[0];

                    TableBase.ChangedAssign(dr, "amount", dPrice);
                    TableBase.ChangedAssign(dr, "regucode", GVar.LoginUser.UserCode);
                    TableBase.ChangedAssign(dr, "ocode", GVar.LoginUser.OfficeCode);
                    TableBase.ChangedAssign(dr, "data_updater", GVar.LoginUser.UserCode);

                    dr.AcceptChanges();

                    dbPos.UpdateRow(dtPos.Rows[0]);
                }
                else
                {
                    dtPos.Clear();
                    dbPos.GetNewRow(dtPos);

                    DataRow dr = dtPos.Rows[0];

                    TableBase.ChangedAssign(dr, "itype", 0); //설정이니까
                    TableBase.ChangedAssign(dr, "pos_close_key", (int)m_iWorkKey);
                    TableBase.ChangedAssign(dr, "amount", dPrice);
                    TableBase.ChangedAssign(dr, "regucode", GVar.LoginUser.UserCode);
                    TableBase.ChangedAssign(dr, "ocode", GVar.LoginUser.OfficeCode);

                    dr.AcceptChanges();

                    dbPos.InsertRow(dtPos.Rows[0]);
                }
            }

            // Refreshes only the amount labels; the shift key and start time stay as they are.
            LoadData_Det();
        }

        private void btnCashierChange_Click(object sender, RoutedEventArgs e)
        {
            PosChgCashierWindow win02 = new PosChgCashierWindow(m_iWorkKey);

            win02.Owner = this;
            // A null result from ShowDialog counts as false; only a true result closes this window
            // with DialogResult true.
            if ((win02.ShowDialog() ?? false) == true)
            {
                DialogResult = true;
            }
        }

        private void btnRePrint_Click(object sender, RoutedEventArgs e)
        {
            PosChgCashierSelect win = new PosChgCashierSelect();
            // The reprint window is owned by this window's owner, not by this window.
            win.Owner = this.Owner;
            win.ShowDialog();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
