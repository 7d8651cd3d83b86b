/*
 * Shows and saves one yearly cost-of-sales row, keyed by year, office code and account code, as an
 * input window whose numeric boxes txt1 to txt11 mirror the row's columns. Loading runs in a fixed
 * order: ChangeTitles, then LoadDataTable, which picks insert or update mode, then RefreshData;
 * after rendering, the authority checks run, then GetExternalDatas. CalcSaleCost recomputes txt11
 * whenever an edited box loses focus, when the year-end balance overrides the closing inventory,
 * and again before saving. RefreshData and AssignData copy values between the boxes and the single
 * row in m_dtTable, which both the save path and the close prompt rely on.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main;
using System.ComponentModel;
using J3Main.DbObject;
using J3Main.Modules;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>매출원가.</summary>
    public partial class AcntYearlySaleCostWindow : Window
    {
        #region 속성.

        /// <summary>
        /// Row validation, the new-row template and insert and update for the salecost table, all
        /// run against the shared GVar.Db connection.
        /// </summary>
        AccountYearlySaleCostTable m_dbObject;
        int m_keyYear = 0;
        int m_keyOfficeCode = 0;
        string m_keyAcntCode;
        /// <summary>
        /// Query result whose first row is the only row this window shows and saves.
        /// </summary>
        DataTable m_dtTable;
        IConfigManager m_cfgForm;
        /// <summary>
        /// Set when the user lacks INPUT authority; GetExternalDatas then only reports a mismatch
        /// instead of overwriting the closing inventory.
        /// </summary>
        bool m_isReadOnlyAuth = false;

        /// <summary>
        /// Chosen by LoadDataTable from whether a row exists, then used for the new-row setup, for
        /// validation and to pick insert or update.
        /// </summary>
        SaveMode m_saveMode;

        /// <summary>
        /// The cost of sales from txt11, set only after a successful save so a caller can read it
        /// once the dialog returns true.
        /// </summary>
        public double SaleCost
        {
            get;
            private set;
        }

        #endregion

        #region 생성자.

        /// <summary>
        /// The three keys are only stored here; the query that uses them runs later, in
        /// Window_Loaded.
        /// </summary>
        public AcntYearlySaleCostWindow(int _year, int _officeCode, string _accountCode)
        {
            InitializeComponent();

            m_keyYear = _year;
            m_keyOfficeCode = _officeCode;
            m_keyAcntCode = _accountCode;

            m_dbObject = new AccountYearlySaleCostTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

        #endregion

        #region 윈도창 이벤트.
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            ChangeTitles();

            if (!LoadDataTable())
            {
                Close();
                return;
            }

            // 신규 저장시, 임의 값들을 입력해 준다.
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    // GetNewRow supplies the blank row that Rows[0] refers to below, because the
                    // query returned none.
                    m_dbObject.GetNewRow(m_dtTable);          // 새 행 추가.
                    m_dtTable.Rows[0]["yyyy"] = m_keyYear;
                    m_dtTable.Rows[0]["ocode"] = m_keyOfficeCode;
                    m_dtTable.Rows[0]["account_code"] = m_keyAcntCode;
                    // AcceptChanges marks the prefilled keys as unmodified, so the close prompt
                    // appears only if the user actually edits something.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;

                case SaveMode.EDIT:
                    break;

            }

            // 현재 정보테이블의 정보를, 폼 컨트롤에 표시.
            if (!RefreshData())
            { Close(); return; }

            txt1.Focus();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            { Close(); return; }

            if (!GVar.Auth.GetValue(GetType().Name, AuthorityType.INPUT, false, true))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04008);       // 수정 권한이 없습니다.
                m_isReadOnlyAuth = true;
                btnSave.IsEnabled = false;

                // Only txt1 to txt9 are locked; txt10 and txt11 are left as they are.
                for (int i = 1; i <= 9; ++i)
                {
                    TextBox txtCtrl = FindName(string.Format("txt{0}", i)) as TextBox;
                    if (txtCtrl != null)
                    {
                        txtCtrl.IsReadOnly = true;
                    }
                }
            }

            if (!GetExternalDatas())
            { Close(); return; }
        }

        /// <summary>
        /// Compares the closing inventory in txt10 with the figure GetEndInventoryByYearlyBs
        /// returns for the same keys. On a mismatch a read-only user only sees both values. An
        /// editing user sees them too, and then txt10 is overwritten with the fetched figure and
        /// the cost is recomputed. The method always returns true.
        /// </summary>
        private bool GetExternalDatas()
        {
            // 기말재고가, 재고>계정합계 대비 조정내역이 있는지 조사한다.
            double endInv = (double)txt10.Value;
            double devInv = m_dbObject.GetEndInventoryByYearlyBs(m_keyAcntCode, m_keyYear, m_keyOfficeCode);

            bool isCalc = false;

            // An exact comparison, so any difference at all, even a tiny one, triggers the
            // message.
            if (devInv != endInv)
            {
                if (m_isReadOnlyAuth)
                {
                    MsgBox.ShowInformation(string.Format(J3Main.Properties.Resources.Str06903, endInv, devInv),
                        J3Main.Properties.Resources.Str06901);
                }
                else
                {
                    MsgBox.ShowInformation(
                        string.Format(J3Main.Properties.Resources.Str06904, endInv, devInv),
                        J3Main.Properties.Resources.Str06901);

                    txt10.Text = devInv.ToString();

                    isCalc = true;
                }
            }

            if (isCalc)
            {
                CalcSaleCost();
            }

            return true;
        }

        /// <summary>
        /// Replaces the placeholder text (resource Str01433) in the window title and in lbl1, lbl8,
        /// lbl9 and lbl10 with a name for the account. For "45100" nothing is changed. "45500"
        /// takes its name from a resource and also relabels lbl2. Any other code puts the raw
        /// account code in place of the placeholder.
        /// </summary>
        private void ChangeTitles()
        {
            string typeName;
            switch (m_keyAcntCode)
            {
                case "45100":
                    return;

                case "45500":
                    typeName = J3Main.Properties.Resources.Str06879;
                    lbl2.Content = J3Main.Properties.Resources.Str06902;
                    break;

                default:
                    typeName = m_keyAcntCode;
                    break;
            }

            // 타이틀.
            Title = Title.Replace(J3Main.Properties.Resources.Str01433, typeName);

            // 레이블.
            ChangeLableText(lbl1, typeName);
            ChangeLableText(lbl8, typeName);
            ChangeLableText(lbl9, typeName);
            ChangeLableText(lbl10, typeName);
        }

        private void ChangeLableText(Label lbl1, string _title)
        {
            // Content must be non-null, because ToString is called on it directly.
            lbl1.Content = lbl1.Content.ToString().Replace(J3Main.Properties.Resources.Str01433, _title);
        }

        /// <summary>
        /// 윈도창 닫을때(여부) 이벤트.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 저장 후 종료됐다면 확인을 생략.
            if (DialogResult != true)
            {
                // 저장되지 않고 종료하려 할 경우.
                if (m_dtTable != null && AssignData() && m_dtTable.Rows[0].RowState == DataRowState.Modified)
                    if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, J3Main.Properties.Resources.Str04011)
                        == MessageBoxResult.No)
                    {
                        // Cancelling keeps the window open, and the return skips saving the user
                        // configuration.
                        e.Cancel = true;
                        return;
                    }
            }

            // 종료하려는 사용자설정 컨트롤 값들을, 사용자설정화일에 저장한다.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 저장단축키(F2).
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // The click runs the same path as a mouse click on the button.
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
        #endregion

        #region 버튼 이벤트.

        #region [버튼]저장 클릭.
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!btnSave.IsFocused)
            {
                // Taking focus makes the box being edited lose it first, so its preview-lost-focus
                // handler runs before the values are read.
                btnSave.Focus();
            }

            // Recomputed here as well, so txt11 matches the inputs even if no box lost focus after
            // the last edit.
            CalcSaleCost();

            if (!AssignData())
            {
                return;
            }

            if (!IsValid())
            {
                return;
            }

            bool QryRtn = false;

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    QryRtn = DbInsert();
                    break;
                case SaveMode.EDIT:
                    QryRtn = DbUpdate();
                    break;
            }
            if (!QryRtn)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // Read only after the database call succeeds, so the property is never set by a failed
            // save.
            SaleCost = (double)txt11.Value;

            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Setting DialogResult closes the window, and Window_Closing then skips the
            // unsaved-changes prompt.
            DialogResult = true;
        }
        #endregion

        #endregion

        #region 기타 기능 함수.

        private bool LoadDataTable()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT a.* FROM account_yearly_salecost a");
            sb.AppendFormat(" WHERE a.yyyy={0}", m_keyYear);
            sb.AppendFormat(" AND a.ocode={0}", m_keyOfficeCode);
            // Single quotes in the account code are doubled so that it stays one SQL string
            // literal; a null code becomes an empty string.
            sb.AppendFormat(" AND a.account_code='{0}'", (m_keyAcntCode ?? string.Empty).Replace("'", "''"));

            m_dtTable = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (m_dtTable == null)
            { return false; }

            // An empty result means insert mode. When rows exist only the first one is used, in
            // update mode.
            if (m_dtTable.Rows.Count < 1)
            {
                m_saveMode = SaveMode.ADDNEW;
            }
            else
            {
                m_saveMode = SaveMode.EDIT;
            }

            return true;
        }

        /// <summary>
        /// Every column is read from the first row; Window_Loaded ensures that row exists before
        /// this is called.
        /// </summary>
        private bool RefreshData()
        {
            DataRow dr = m_dtTable.Rows[0];

            txt1.Text = dr["begin_invn"].ToString();
            txt2.Text = dr["buy_in"].ToString();
            txt3.Text = dr["buy_ret"].ToString();
            txt4.Text = dr["dc"].ToString();
            txt5.Text = dr["trans_in"].ToString();
            txt6.Text = dr["trans_out"].ToString();
            txt7.Text = dr["tariff_ret"].ToString();
            txt8.Text = dr["losses"].ToString();
            txt9.Text = dr["losses_ret"].ToString();
            txt10.Text = dr["end_invn"].ToString();
            txt11.Text = dr["salecost"].ToString();

            return true;
        }

        private bool AssignData()
        {
            DataRow dr = m_dtTable.Rows[0];

            TableBase.ChangedAssign(dr, "begin_invn", txt1.Text);
            TableBase.ChangedAssign(dr, "buy_in", txt2.Text);
            TableBase.ChangedAssign(dr, "buy_ret", txt3.Text);
            TableBase.ChangedAssign(dr, "dc", txt4.Text);
            TableBase.ChangedAssign(dr, "trans_in", txt5.Text);
            TableBase.ChangedAssign(dr, "trans_out", txt6.Text);
            TableBase.ChangedAssign(dr, "tariff_ret", txt7.Text);
            TableBase.ChangedAssign(dr, "losses", txt8.Text);
            TableBase.ChangedAssign(dr, "losses_ret", txt9.Text);
            TableBase.ChangedAssign(dr, "end_invn", txt10.Text);
            TableBase.ChangedAssign(dr, "salecost", txt11.Text);

            return true;
        }

        /// <summary>
        /// 모든 입력값이 유효한지 확인.
        /// </summary>
        private bool IsValid()
        {
            // On failure the database object reports a message and a field name; the control bound
            // to that field gets focus so the user lands on the bad input.
            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctrl != null)
                {
                    if (ctrl.Focusable)
                    {
                        ctrl.Focus();
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary> DB Insert </summary>
        private bool DbInsert()
        {
            // 데이터 작성자님의 코드를 저장.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            // Creator and updater are both the logged-in user, since the row is new.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;            

            // 데이터 저장.
            if (!m_dbObject.InsertRow(m_dtTable.Rows[0]))
            {
                return false;
            }

            return true;
        }

        /// <summary> DB Update </summary>
        private bool DbUpdate()
        {
            // 데이터 수정자님의 코드를 저장.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            // 데이터 갱신.
            return m_dbObject.UpdateRow(m_dtTable.Rows[0]);
        }

        /// <summary>
        /// Only a modified MjNumericBox triggers a recalculation, so moving focus through unchanged
        /// boxes does nothing.
        /// </summary>
        private void txt_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            MjNumericBox txt = sender as MjNumericBox;
            if (txt == null || txt.IsModified == false)
            {
                return;
            }

            CalcSaleCost();
        }

        private void CalcSaleCost()
        {
            // Opening inventory plus the additions, minus the deductions and the closing
            // inventory. With begin 100, buy_in 500, buy_ret 20, dc 10, losses 5, end 150 and the
            // rest 0: 100+500-20-10+5-150 = 425, which goes into txt11.
            decimal saleCost = (decimal)(txt1.Value + txt2.Value - txt3.Value - txt4.Value + txt5.Value - txt6.Value - txt7.Value + txt8.Value - txt9.Value - txt10.Value);
            txt11.Text = saleCost.ToString();
        }

        #endregion
    }
}
