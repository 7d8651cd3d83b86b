/*
 * Lets the user overwrite the account code, the account customer or the brief text of every row in
 * a detail table passed in by the caller, then writes the changed rows back to the database. The
 * save button (or F2) runs DoSave, which calls its steps in a fixed order. IsCheckYn requires at
 * least one ticked field with a value, and IsValidBefore requires the rows to share one current
 * value for each ticked code field. AssignData then writes the new values into the rows, and
 * IsValidAfter validates every changed row. DbUpdate fetches each row's master row and updates the
 * row. If any step fails, the caller's table is rolled back with RejectChanges.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using MjLib.DB;
using System.Data;
using System.ComponentModel;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// AcntBookMutilSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcntBookMutilSaveWindow : Window
    {
        /// <summary>
        /// Master table that DbUpdate reads once for each distinct midx it meets.
        /// </summary>
        private const string MST_TABLE_NAME = "accountbook_m";

        IConfigManager m_cfgForm = null;
        /// <summary>
        /// Held by reference to the caller's table, so AssignData edits the caller's rows in place
        /// and btnSave_Click rolls them back on failure.
        /// </summary>
        private DataTable m_detTable;
        /// <summary>
        /// Detail table object that validates rows (IsValidInput), names the master key column
        /// (KeyField) and writes rows (UpdateRow).
        /// </summary>
        private AccountBookDetTable m_dbDet;

        /// <summary>
        /// 생성자
        /// </summary>
        public AcntBookMutilSaveWindow(DataTable _detTable)
        {
            InitializeComponent();

            m_detTable = _detTable;

            m_dbDet = new AccountBookDetTable(GVar.Db);
            // Window settings keyed by the class name, passed to the common load and closing
            // helpers.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        #region Event Handler : Window, Button, TextBox
        /// <summary>
        /// 창이 최초 오픈 직후 이벤트
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 창이 보여지면서 나타나는 이벤트
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any control is initialised.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }
            InitControls();
        }
        /// <summary>
        /// 창을 닫기전에 발생하는 이벤트
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// 창의 키보드 키가 눌렸을 때 발생하는 이벤트
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys acts as a click on the save button, and Handled keeps the
            // key from going on to the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }


        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moves focus onto the button before any input control's value is read.
            if (!btnSave.IsFocused) btnSave.Focus();

            if (DoSave() == false)
            {
                // Reverts every row to its last accepted values, undoing whatever AssignData
                // already wrote when a later step failed.
                m_detTable.RejectChanges();
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);

            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            this.DialogResult = true;
        }
        #endregion

        #region Function : init Controls, 
        private bool InitControls()
        {
            #region 회계거래처 : 전산종류 기초자료에 맞게 필터링
            // Limits the account customer picker to the logged-in user's office code.
            AcntCustomersFindWindow.Params apAcntCustomer = new AcntCustomersFindWindow.Params("");
            apAcntCustomer.Ocode = GVar.LoginUser.OfficeCode;

            this.fbAcntCustomer.Parms = apAcntCustomer;
            #endregion

            return true;
        }
        /// <summary>
        /// data 저장
        /// </summary>
        /// <returns></returns>
        bool DoSave()
        {
            // The order matters: IsValidBefore must inspect the rows before AssignData overwrites
            // the same columns, and IsValidAfter depends on the RowState changes that the
            // assignment makes.
            if (IsCheckYn() == false)
                return false;

            // 전표테이블에서 midx를 가져가므로, midx를 기준으로 그룹화할 필요없음
            if (IsValidBefore() == false)
            {
                return false;
            }

            #region 필드 대입
            if (AssignData() == false)
            {
                return false;
            }
            #endregion

            #region 유효성 체크
            if (IsValidAfter() == false)
            {
                return false;
            }
            #endregion

            // The progress maximum is the total row count, but DbUpdate advances it only for
            // changed rows.
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this, Properties.Resources.Str04182, this.m_detTable.Rows.Count);
            bool success = DbUpdate(dlg);
            dlg.Close();

            if (success == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 데이터 대입
        /// </summary>
        bool AssignData()
        {
            foreach (DataRow dr in this.m_detTable.Rows)
            {
                // Each ticked field gets the same value on every row, and unticked fields are left
                // as they are.
                if (this.chkField_AcntCode.IsChecked == true) TableBase.ChangedAssign(dr, "account_code", this.fbAcntCode.Code);
                if (this.chkField_AcntCustomers.IsChecked == true) TableBase.ChangedAssign(dr, "ac_ccode", this.fbAcntCustomer.Code);
                if (this.chkField_Brief.IsChecked == true) TableBase.ChangedAssign(dr, "brief_cont", this.txtBrief.Text);
            }
            return true;
        }

        /// <summary>
        /// 처리 전 유효성 체크
        /// 일부 계산혹은 선별 과정만 진행되고 회계정보의 저장은 발생하지 않구나 return false를 해야하는 경우의 체크
        /// </summary>
        /// <returns></returns>
        bool IsValidBefore()
        {
            // 유효성 체크 : 변경 대상들의 C.C, 거래처, J.E가 하나의 값으로 통일되어 있어야 함.
            object jcode;

            // All rows must hold the same current account_code. For example, the values 101, 101,
            // 102 fail on the third row. Values are compared as strings, and an empty table
            // passes.
            if (this.chkField_AcntCode.IsChecked == true)
            {
                jcode = null;
                foreach (DataRow dr in this.m_detTable.Rows)
                {
                    if (jcode == null)
                    {
                        jcode = dr["account_code"];
                        continue;
                    }
                    if (jcode.ToString() != dr["account_code"].ToString())
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str06843);
                        return false;
                    }
                }
            }
            // Same single-value rule for ac_ccode, using its own message.
            if (this.chkField_AcntCustomers.IsChecked == true)
            {
                jcode = null;
                foreach (DataRow dr in this.m_detTable.Rows)
                {
                    if (jcode == null)
                    {
                        jcode = dr["ac_ccode"];
                        continue;
                    }
                    if (jcode.ToString() != dr["ac_ccode"].ToString())
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str06844);
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 처리 후 유효성 체크
        /// 필드 변경 이전에는 체크하기 어려운 항목의 체크
        /// </summary>
        /// <returns></returns>
        bool IsValidAfter()
        {
            // Counts the rows whose RowState is no longer Unchanged after the assignment. If the
            // count is zero (for example, three rows and none changed), there is nothing to save
            // and the check fails.
            int rowsCount = 0;
            foreach (DataRow dr in this.m_detTable.Rows)
            {
                // Each changed row is validated in EDIT mode. The first invalid row stops the
                // check and shows the table's own message, or a generic one if that message is
                // empty.
                if (dr.RowState != DataRowState.Unchanged)
                {
                    // 유효성 체크
                    if (this.m_dbDet.IsValidInput(SaveMode.EDIT, dr) == false)
                    {
                        // error msg 발생
                        if (m_dbDet.LastInvalidErrMessage != string.Empty)
                            MsgBox.ShowInformation(m_dbDet.LastInvalidErrMessage);
                        else MsgBox.ShowInformation(Properties.Resources.Str03985);

                        return false;
                    }
                    rowsCount++;
                }
            }
            if (rowsCount == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04196);
                return false;
            }
            return true;
        }

        bool IsCheckYn()
        {
            #region 체크박스 체크
            bool isFlag = false;
            // Only CheckBoxes under pnlFields whose names start with "chkField_" count, and one
            // ticked box is enough.
            foreach (CheckBox chk in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(this.pnlFields))
            {
                if (chk.Name.StartsWith("chkField_") == true)
                {
                    if (chk.IsChecked == true)
                    {
                        isFlag = true;
                        break;
                    }
                }
            }
            if (isFlag == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04197, Properties.Resources.Str00055);
                return false;
            }
            #endregion

            #region 항목 입력 체크
            // Each ticked field needs a non-empty value. The first one missing shows a message and
            // takes focus.
            if (this.chkField_AcntCode.IsChecked == true && this.fbAcntCode.Code == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06845);
                this.fbAcntCode.Focus();
                return false;
            }
            if (this.chkField_AcntCustomers.IsChecked == true && this.fbAcntCustomer.Code == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04056);
                this.fbAcntCustomer.Focus();
                return false;
            }
            if (this.chkField_Brief.IsChecked == true && this.txtBrief.Text == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str13054);
                this.txtBrief.Focus();
                return false;
            }
            #endregion

            return true;
        }

        bool DbUpdate(ProgressDialog progWin)
        {
            // Caches the master row of the last midx so that consecutive rows from the same
            // voucher share a single query.
            int prevMidx = -1;
            DataRow prevMidxMstRow = null;

            foreach (DataRow drCur in this.m_detTable.Rows)
            {
                if (drCur.RowState != DataRowState.Unchanged)
                {
                    // 같은 전표인 경우, 마스터 테이블 정보를 중복으로 쿼리하지 않도록한다. : sql rows count 절감
                    // 그룹화되어 있다는 가정에서 작업됨.
                    int curMidx = (int)drCur[this.m_dbDet.KeyField];
                    // The cache only saves queries when rows with the same midx are adjacent. For
                    // example, the midx order 5, 5, 7, 5 runs three queries (5, 7, 5), and each
                    // row still gets its own master.
                    if (prevMidxMstRow == null || prevMidx != curMidx)
                    {
                        StringBuilder strSql = new StringBuilder();
                        strSql.Append("select s.*");
                        strSql.AppendFormat(" from {0} s", MST_TABLE_NAME);
                        strSql.AppendFormat(" where s.midx={0}", curMidx);

                        prevMidxMstRow = GVar.Db.GetDataRow(strSql.ToString());
                        prevMidx = curMidx;
                    }

                    // Stops at the first row that fails to update, without processing the rows
                    // after it.
                    if (this.m_dbDet.UpdateRow(drCur, prevMidxMstRow, true, DataInputPath.ACNT_SAVE) == false)
                    {
                        return false;
                    }
                    // Advances the progress bar once per updated row.
                    progWin.Increase();
                }
            }
            return true;
        }
        #endregion


    }
}
