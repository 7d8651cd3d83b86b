/*
 * Edits one bankbook record in a dialog, either a new row or the existing row whose key is in
 * Code. Window_Loaded shows or hides fields according to licence and config flags, loads the row
 * with LoadDataTable, and has RefreshData copy it into the controls. AssignData copies the
 * controls back into that same row, and btnSave_Click validates the row and writes it through the
 * BankbookTable object. Every step works on row 0 of m_dtTable, so LoadDataTable must succeed
 * before the others run. After a save, CallerHandler receives the saved code, and the window then
 * either resets for another entry or closes with DialogResult true.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// BankbookSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BankbookSaveWindow : Window
    {
        private const int CODE_MAX_LENGTH = 4;
        
        /// <summary>
        /// Created in the constructor over GVar.Db. It supplies the blank row for ADDNEW, the
        /// validation used by IsValid, and the insert and update calls.
        /// </summary>
        private BankbookTable m_dbObject = null;
        /// <summary>
        /// Set by LoadDataTable and null until then. Only Rows[0] is ever read or written, and
        /// Window_Closing checks for null and for zero rows before touching it.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// Per-user settings for this window class, looked up by its type name. They are passed to
        /// GMod's common load and close handlers and hold the remembered chkContinueSave state.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Chooses insert or update on save, the title suffix, whether a blank row is created, and
        /// whether the audit fields are filled.
        /// </summary>
        private SaveMode m_saveMode;
        /// <summary>
        /// Record key as text; LoadDataTable parses it as a long. It starts as "-1" for a new
        /// record and is replaced by the inserted row's nidx after a successful insert.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Has an effect only in ADDNEW mode, where it makes chkContinueSave visible.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// Called after every successful save with Code and the mode. This happens before the
        /// window closes or resets for the next entry.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }
        /// <summary>
        /// Written to the ocode column only when AddonMarsaYn is on; otherwise AssignData uses the
        /// login user's office directly.
        /// </summary>
        private int m_iOcode;

        public BankbookSaveWindow(SaveMode _saveMode, int _iOcode = -1)
        {
            InitializeComponent();

            // The office defaults to the login user's. The constructor argument is honoured only
            // when AddonMarsaYn is on, and -1 means no override.
            m_iOcode = GVar.LoginUser.OfficeCode;
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (_iOcode == -1)
                {
                    m_iOcode = GVar.LoginUser.OfficeCode;
                }
                else
                {
                    m_iOcode = _iOcode;
                }
            }

            m_saveMode = _saveMode;
            // The database object must exist before Window_Loaded, which asks it for a blank row
            // in ADDNEW mode.
            m_dbObject = new BankbookTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // A caller editing an existing record sets Code through the property after
            // construction and before the window loads.
            Code = "-1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any data is read, so
            // m_dtTable stays null and Window_Closing skips its unsaved-changes check.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            if( GVar.License.IsAcntLicensed)
            {
                this.dcp_Acnt.Visibility = Visibility.Visible;
                this.dcp_Acnt2.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonShopManage == true)
            {
                this.chkShopYn.Visibility = Visibility.Visible;
            }

            // With an online-bank licence, every credential field and both radio buttons are
            // hidden first. BankLinkChange then reveals a subset only if chkBankLinkUse is already
            // checked. RefreshData calls it again once buse has been loaded from the row.
            if (GVar.License.OnlineBankLicenseNum > 0)
            {
                this.dpBankPasswd.Visibility = Visibility.Hidden;
                this.txtBankPasswd.Visibility = Visibility.Hidden;

                this.dpIdnum.Visibility = Visibility.Hidden;
                this.txtIdnum.Visibility = Visibility.Hidden;

                this.dpInternetBankID.Visibility = Visibility.Hidden;
                this.txtInternetBankID.Visibility = Visibility.Hidden;

                this.dpInternetBankPasswd.Visibility = Visibility.Hidden;
                this.txtInternetBankPasswd.Visibility = Visibility.Hidden;

                this.dpCertPasswd.Visibility = Visibility.Hidden;
                this.txtCertPasswd.Visibility = Visibility.Hidden;

                this.rdoOpt.Visibility = Visibility.Hidden;
                this.rdoOpt2.Visibility = Visibility.Hidden;

                this.BankLinkChange();
            }
            else
            {
                // Without that licence, the whole bank-link group stays hidden.
                this.gbBankLink.Visibility = Visibility.Hidden;
            }

            if (GVar.License.IsCmsAutoYn)
            {
                this.dpCms1.Visibility = Visibility.Visible;
                this.dpCms2.Visibility = Visibility.Visible;
            }

            // The combo is filled before the row is loaded because, in ADDNEW mode, its
            // SelectedValue at this point becomes the new row's bankcode.
            FillComboBoxUtil.Fill(this.cmbBankalias, BankTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            Set_MaxLength();

            // A non-numeric Code, a failed query, or a missing row in EDIT mode closes the window
            // here.
            if(LoadDataTable(Code) == false)
            {
                Close();
                return;
            }

            // 신규
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    Title += Properties.Resources.Str04012;
                    // GetNewRow places the blank row in m_dtTable, and the lines after it address
                    // that row as Rows[0].
                    m_dbObject.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0]["bankcode"] = cmbBankalias.SelectedValue;
                    // Accepting the defaults and bankcode leaves the row Unchanged. A later
                    // Modified state in Window_Closing therefore comes only from values AssignData
                    // copied from the controls.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    Title += Properties.Resources.Str04013;
                    break;
            }

            if(RefreshData() == false)
            {
                Close();
                return;
            }

            // 계속 입력
            if (m_saveMode == SaveMode.ADDNEW == true && IsShowContinue == true)
            {
                chkContinueSave.Visibility = Visibility.Visible;

                // The setting is stored as the text of a bool. Only the exact string "False"
                // leaves the box clear; any other stored text checks it.
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                {
                    chkContinueSave.IsChecked = false;
                }
                else
                {
                    chkContinueSave.IsChecked = true;
                }
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Hidden;
            }

            txtAcntnumber.Focus();

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult becomes true only after a save that does not continue entry. Every
            // other close with a loaded row, including the Close button and a later Close in
            // Window_Loaded, copies the controls into the row and asks before discarding changes.
            if (this.DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                // AssignData is run first so that edits still sitting in the controls are counted
                // when RowState is checked.
                if (AssignData())
                {
                    // Only a Modified row triggers the question. An untouched row, or one whose
                    // controls still match the loaded values, closes without asking.
                    if (m_dtTable.Rows[0].RowState == DataRowState.Modified)
                    {
                        // Answering No cancels the close and skips the shared closing step, so the
                        // user stays in the form with the edits in place.
                        if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }

            // Runs for every close that is not cancelled above.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys saves as if the button were clicked. The key is marked
            // handled so no other control processes it.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // The authority check runs after rendering, and the window closes when input rights
            // for the bankbook screen are denied.
            if (GVar.Auth.CheckAuth("BankbookManageUC", AuthorityType.INPUT, false, true, true) == false)
            {
                Close();
                return;
            }
        }

        private void Set_MaxLength()
        {
            this.txtName.MaxLength = 50;
            this.txtAcntnumber.MaxLength = 20;
            this.txtAccountholder.MaxLength = 100;
            this.txtRemarks.MaxLength = 100;
        }


        /// <summary>통장 데이터 테이블을 읽는다.</summary>
        private bool LoadDataTable(string _code)
        {
            long lCode;
            // Only a value that parses as a long reaches the query, and it is inserted as that
            // number. For example, "abc" returns false here and the window closes.
            if (long.TryParse(_code, out lCode) == false)
            {
                return false;
            }

            // The INNER JOINs on bank and bankbook_begin mean a bankbook with no matching bank or
            // begin row returns nothing, and EDIT then fails. The LEFT JOINs let the account,
            // updater and creator names be null.
            string sQuery1 = " SELECT a.*, b.code, b.bankalias, c.yyyymm, c.begin_amount, d.name AS data_updater_name, e.name AS data_creator_name, f.name as acnt_name";
            sQuery1 += " FROM bankbook as a ";
            sQuery1 += " INNER JOIN bank as b ON a.bankcode=b.code ";
            sQuery1 += " INNER JOIN bankbook_begin as c ON a.nidx = c.bankbook_code ";
            sQuery1 += " LEFT JOIN accounts as f ON a.acnt_code = f.code ";
            sQuery1 += " LEFT JOIN employees as d ON a.data_updater = d.code ";
            sQuery1 += " LEFT JOIN employees as e ON a.data_creator = e.code ";
            sQuery1 += " WHERE a.nidx=" + lCode;
            
            m_dtTable = GVar.Db.GetDataTable(sQuery1, true);

            if (m_dtTable == null)
            {
                return false;
            }
            // An empty result is an error only for EDIT. ADDNEW accepts it because Window_Loaded
            // adds the blank row itself.
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>통장 데이터 테이블에 있는 값을 컨트롤에 셋팅한다.</summary>
        private bool RefreshData()
        {
            // Requires at least one row. Both callers create or load one before calling.
            DataRow row = m_dtTable.Rows[0];

            this.txtNidx.Text = row["nidx"].ToString();
            this.txtAcntnumber.Text = row["acntnumber"].ToString();
            this.txtName.Text = row["name"].ToString();
            this.txtYyyymm.Text = row["yyyymm"].ToString();
            this.txtBegin_amount.Text = row["begin_amount"].ToString();
            this.txtAccountholder.Text = row["accountholder"].ToString();
            this.txtRemarks.Text = row["remarks"].ToString();
            // The hidden, shopyn and fixyn columns are cast straight to bool, so a DBNull in them
            // would throw. kb_cms_acct_yn below is checked for DBNull first.
            this.chkHideData.IsChecked = (bool)row["hidden"];
            this.cmbBankalias.SelectedValue = row["bankcode"];
            this.fbAcntCode.SetTextCode(row["acnt_code"].ToString(), row["acnt_name"].ToString());
            this.chkShopYn.IsChecked = (bool)row["shopyn"];
            // The column is read only when the table actually has it, so a table without it still
            // loads.
            if (GVar.ConfigDB.AddonKookminBaroErp == true && row.Table.Columns.Contains("kb_cms_acct_yn") == true)
            {
                chkKbCmsAcctYn.IsChecked = row["kb_cms_acct_yn"] != DBNull.Value && (bool)row["kb_cms_acct_yn"];
            }

            // Called after the checkbox is set, because it clears the check again when the
            // selected bank or the config does not allow it.
            this.RefreshKbCmsAcctVisibility();

            this.nbLine.Text = row["line"].ToString();

            this.chkFixYn.IsChecked = (bool)row["fixyn"];

            // cms 자동이체
            if (GVar.License.IsCmsAutoYn == true)
            {
                this.chkautoyn.IsChecked = (bool)row["autoyn"];
                this.txtautomsg.Text = row["automsg"].ToString();
            }

            // 계좌연동
            if (GVar.License.OnlineBankLicenseNum > 0)
            {
                // Stored credential columns are decrypted with GVar.CRYPT_KEY before being placed
                // in the password boxes. The bid column is shown as stored.
                this.txtCertPasswd.Password = Crypto.DecryptAES128(row["pwd"].ToString(), GVar.CRYPT_KEY);
                this.txtBankPasswd.Password = Crypto.DecryptAES128(row["pwd"].ToString(), GVar.CRYPT_KEY);
                this.txtIdnum.Password = Crypto.DecryptAES128(row["idnum"].ToString(), GVar.CRYPT_KEY);
                this.txtInternetBankID.Text = row["bid"].ToString();
                this.txtInternetBankPasswd.Password = Crypto.DecryptAES128(row["bpwd"].ToString(), GVar.CRYPT_KEY);
                this.txtCertPasswd.Password = Crypto.DecryptAES128(row["ipwd"].ToString(), GVar.CRYPT_KEY);

                // buse goes through GMod.ConvertToInt, and any non-zero result checks the box.
                if (GMod.ConvertToInt(row["buse"].ToString()) != 0)
                {
                    this.chkBankLinkUse.IsChecked = true;
                }
                else
                {
                    this.chkBankLinkUse.IsChecked = false;
                }

                // part 0 selects rdoOpt and any other value selects rdoOpt2. AssignData writes
                // back 0 or 1 to match.
                if (GMod.ConvertToInt(row["part"].ToString()) == 0)
                {
                    this.rdoOpt.IsChecked = true;
                }
                else
                {
                    this.rdoOpt2.IsChecked = true;
                }

                // Visibility is recalculated only after both the checkbox and the radio buttons
                // reflect the loaded row.
                this.BankLinkChange();
            }

            // Audit fields are filled only for stored rows. A creation time is shown in the form
            // 2020-01-31 09:05:00, followed by the creator's code in parentheses.
            if (this.m_saveMode != SaveMode.ADDNEW)
            {
                this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
                this.txtDataCreatorName.Text = row["data_creator_name"].ToString();
                this.txtDataCreator.Text = string.Format(" ({0})", row["data_creator"]);
                this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
                this.txtDataUpdaterName.Text = row["data_updater_name"].ToString();
                this.txtDataUpdater.Text = string.Format(" ({0})", row["data_updater"]);
            }

            return true;
        }

        /// <summary>통장 데이터 테이블에 있는 값을 컨트롤에서 셋팅한다.</summary>
        private bool AssignData()
        {
            // Each column goes through TableBase.ChangedAssign. The row's state after this is what
            // Window_Closing inspects and what the save writes.
            DataRow row = m_dtTable.Rows[0];

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                TableBase.ChangedAssign(row, "ocode", m_iOcode);
            }
            else
            {
                TableBase.ChangedAssign(row, "ocode", GVar.LoginUser.OfficeCode);
            }

            TableBase.ChangedAssign(row, "bankcode", cmbBankalias.SelectedValue);
            TableBase.ChangedAssign(row, "acntnumber", this.txtAcntnumber.Text);
            TableBase.ChangedAssign(row, "name", this.txtName.Text);
            TableBase.ChangedAssign(row, "accountholder", this.txtAccountholder.Text);
            TableBase.ChangedAssign(row, "yyyymm", this.txtYyyymm.Text);
            TableBase.ChangedAssign(row, "begin_amount", this.txtBegin_amount.Value);
            TableBase.ChangedAssign(row, "remarks", this.txtRemarks.Text);
            TableBase.ChangedAssign(row, "hidden", this.chkHideData.IsChecked);
            // nbLine is kept within 1 to 999 by nbLine_TextChanged, so the value fits the short
            // cast.
            TableBase.ChangedAssign(row, "line", (short)this.nbLine.Value);

            // 계좌 연동
            if (GVar.License.OnlineBankLicenseNum > 0)
            {
                // These four credential columns are taken from the controls only under the
                // online-bank licence. buse, ipwd and part below are assigned in every case.
                TableBase.ChangedAssign(row, "pwd", this.txtBankPasswd.Password);
                TableBase.ChangedAssign(row, "bid", this.txtInternetBankID.Text);
                TableBase.ChangedAssign(row, "bpwd", this.txtInternetBankPasswd.Password);
                TableBase.ChangedAssign(row, "idnum", this.txtIdnum.Password);
            }

            if (chkBankLinkUse.IsChecked == true)
            {
                TableBase.ChangedAssign(row, "buse", true);
            }
            else
            {
                TableBase.ChangedAssign(row, "buse", false);
            }

            TableBase.ChangedAssign(row, "ipwd", this.txtCertPasswd.Password);

            // Anything other than rdoOpt being checked, including neither radio button being
            // checked, stores part 1.
            if (this.rdoOpt.IsChecked == true)
            {
                TableBase.ChangedAssign(row, "part", 0);
            }
            else
            {
                TableBase.ChangedAssign(row, "part", 1);
            }

            //계정과목 코드
            TableBase.ChangedAssign(row, "acnt_code", this.fbAcntCode.Code);
            // 매장사용
            TableBase.ChangedAssign(row, "shopyn", this.chkShopYn.IsChecked);
            // The same column-existence check as in RefreshData, so tables without kb_cms_acct_yn
            // are left alone.
            if (GVar.ConfigDB.AddonKookminBaroErp == true && row.Table.Columns.Contains("kb_cms_acct_yn") == true)
            {
                TableBase.ChangedAssign(row, "kb_cms_acct_yn", this.chkKbCmsAcctYn.IsChecked);
            }

            TableBase.ChangedAssign(row, "fixyn", this.chkFixYn.IsChecked);


            // cms 자동이체
            if (GVar.License.IsCmsAutoYn == true)
            {
                TableBase.ChangedAssign(row, "autoyn", this.chkautoyn.IsChecked);
                TableBase.ChangedAssign(row, "automsg", this.txtautomsg.Text);
            }

            // There is no failing path, so the false branches in btnSave_Click and Window_Closing
            // are not reached through this method.
            return true;
        }

        /// <summary>저장 버튼</summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moves focus to the Save button before any values are read, including when the save
            // comes from F2 through PerformClick.
            if (btnSave.IsFocused == false)
            {
                btnSave.Focus();
            }

            // The order matters: the controls are copied into the row, the row is validated, and
            // only then is it written.
            if (AssignData() == false)
            {
                return;
            }

            if (IsValid() == false)
            {
                return;
            }

            bool isSucceed = false;

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    isSucceed = DbInsert();
                    break;
                case SaveMode.EDIT:
                    isSucceed = DbUpdate();
                    break;
            }

            // On failure the window stays open with the row and the controls unchanged, so the
            // user can correct them and retry.
            if (isSucceed == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);

            // After an insert, Code already holds the new nidx set by DbInsert.
            if (CallerHandler != null)
            {
                CallerHandler(Code, m_saveMode);
            }

            // Continuing to add leaves DialogResult unset, so the window stays open with a fresh
            // blank row.
            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
                return;
            }

            // Setting DialogResult closes the dialog. Because it is true, Window_Closing skips the
            // unsaved-changes question.
            DialogResult = true;
        }

        /// <summary>계속 입력</summary>
        private void ContinueAddNew()
        {
            // Clears the saved row and creates a new blank one, keeping the last chosen bank as
            // bankcode. Accepting the changes resets the baseline so Window_Closing does not treat
            // the fresh defaults as edits.
            Code = "-1";
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0]["bankcode"] = cmbBankalias.SelectedValue;
            m_dtTable.Rows[0].AcceptChanges();

            if (RefreshData() == false)
            {
                Close();
                return;
            }

            this.txtAcntnumber.Focus();    
        }


        /// <summary>행 유효성 검사</summary>
        private bool IsValid()
        {
            // On failure, m_dbObject reports a message and a field name. An empty message shows no
            // box, and the control matching the field name gets focus if it can take it.
            if (this.m_dbObject.IsValidInput(this.m_saveMode, this.m_dtTable.Rows[0]) == false)
            {
                if (this.m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(this.m_dbObject.LastInvalidErrMessage);
                }

                var errCtrl = ControlsUtil.GetControlByFieldName(this.m_dbObject.LastInvalidErrField, this);

                if (errCtrl != null && errCtrl.Focusable == true)
                {
                    errCtrl.Focus();
                }

                return false;
            }

            return true;
        }

        /// <summary>DB insert query</summary>
        private bool DbInsert()
        {
            // A new row records the login user as both creator and updater. The name columns are
            // also filled in on the row.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (m_dbObject.InsertRow(m_dtTable.Rows[0]) == false)
            {
                return false;
            }

            // Code takes the row's nidx after InsertRow, and CallerHandler then receives that
            // value.
            Code = m_dtTable.Rows[0]["nidx"].ToString();
            return true;
        }


        /// <summary>DB update query</summary>
        private bool DbUpdate()
        {
            // An update changes only the updater fields and leaves the creator fields as loaded.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;
            return m_dbObject.UpdateRow(m_dtTable.Rows[0]);
        }


        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves the checkbox as the text of its nullable bool, which Window_Loaded compares
            // with "False" the next time the window opens.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

        private void chkBankLinkUse_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking hides every credential field and both radio buttons, but their values
            // stay in the controls and AssignData still reads them.
            if (this.chkBankLinkUse.IsChecked == false)
            {
                this.dpBankPasswd.Visibility = Visibility.Hidden;
                this.txtBankPasswd.Visibility = Visibility.Hidden;

                this.dpIdnum.Visibility = Visibility.Hidden;
                this.txtIdnum.Visibility = Visibility.Hidden;

                this.dpInternetBankID.Visibility = Visibility.Hidden;
                this.txtInternetBankID.Visibility = Visibility.Hidden;

                this.dpInternetBankPasswd.Visibility = Visibility.Hidden;
                this.txtInternetBankPasswd.Visibility = Visibility.Hidden;

                this.dpCertPasswd.Visibility = Visibility.Hidden;
                this.txtCertPasswd.Visibility = Visibility.Hidden;

                this.rdoOpt.Visibility = Visibility.Hidden;
                this.rdoOpt2.Visibility = Visibility.Hidden;
            }
            else
            {
                string sWhere = "";
                long lCount = 0;

                sWhere = string.Format("buse = 1");

                // Counts all bankbook rows whose buse is 1 and compares the count with the licence
                // limit. For example, with a limit of 2 and two rows already linked, checking a
                // third shows a warning and unchecks the box.
                lCount = GVar.Db.GetRowCount("bankbook", sWhere);

                if (GVar.License.OnlineBankLicenseNum <= lCount)
                {
                    MjLib.MsgBox.ShowExclamation(this, Properties.Resources.Str05607, "");

                    this.chkBankLinkUse.IsChecked = false;
                }
                else
                {
                    this.rdoOpt.Visibility = Visibility.Visible;
                    this.rdoOpt2.Visibility = Visibility.Visible;

                    this.BankLinkChange();
                }
            }
        }

        private void rdo_Click(object sender, RoutedEventArgs e)
        {
            this.BankLinkChange();
        }

        /// <summary>
        /// A bank change can alter which credential fields apply, and whether the checkbox tied to
        /// AddonKookminBaroErp is offered.
        /// </summary>
        private void cmbBankalias_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GVar.License.OnlineBankLicenseNum > 0)
            {
                this.BankLinkChange();
            }

            this.RefreshKbCmsAcctVisibility();
        }

        private void RefreshKbCmsAcctVisibility()
        {
            bool bSupportKb = GVar.ConfigDB.AddonKookminBaroErp;
            // The checkbox is offered only when AddonKookminBaroErp is on and the selected bank
            // code is "004". A null selection counts as a different bank.
            bool isKb = this.cmbBankalias.SelectedValue != null && this.cmbBankalias.SelectedValue.ToString() == "004";

            this.SetVisibility(this.chkKbCmsAcctYn, bSupportKb && isKb);

            // Clearing the check whenever it is hidden makes AssignData write false for banks or
            // configs where the option does not apply.
            if (!bSupportKb || !isKb)
            {
                this.chkKbCmsAcctYn.IsChecked = false;
            }
        }

        private void SetVisibility(UIElement control, bool visible)
        {
            // Collapsed removes the control from the layout, unlike the Hidden used for the other
            // fields, which keeps their space.
            control.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Does nothing unless the bank link is checked. Otherwise it starts from a base layout (ID
        /// number and radio buttons shown, the rest hidden) and then reveals fields according to
        /// the option and the bank code.
        /// </summary>
        private void BankLinkChange()
        {
            if (this.chkBankLinkUse.IsChecked == false)
            {
                return;
            }

            this.dpBankPasswd.Visibility = Visibility.Hidden;
            this.txtBankPasswd.Visibility = Visibility.Hidden;

            this.dpIdnum.Visibility = Visibility.Visible;
            this.txtIdnum.Visibility = Visibility.Visible;

            this.dpInternetBankID.Visibility = Visibility.Hidden;
            this.txtInternetBankID.Visibility = Visibility.Hidden;

            this.dpInternetBankPasswd.Visibility = Visibility.Hidden;
            this.txtInternetBankPasswd.Visibility = Visibility.Hidden;

            this.dpCertPasswd.Visibility = Visibility.Hidden;
            this.txtCertPasswd.Visibility = Visibility.Hidden;

            this.rdoOpt.Visibility = Visibility.Visible;
            this.rdoOpt2.Visibility = Visibility.Visible;

            // With rdoOpt, code "004" shows the bank password and ID. Codes "005", "026", "048"
            // and "088" add the internet password, "031" shows only the ID and internet password
            // with its own labels, and any other code shows just the bank password. rdoOpt2 shows
            // only the certificate password.
            if (this.rdoOpt.IsChecked == true)
            {
                // 은행선택 시
                if (this.cmbBankalias.SelectedValue.ToString() == "004")
                {
                    // 국민
                    this.dpBankPasswd.Visibility = Visibility.Visible;
                    this.txtBankPasswd.Visibility = Visibility.Visible;

                    this.dpInternetBankID.Visibility = Visibility.Visible;
                    this.txtInternetBankID.Visibility = Visibility.Visible;
                }
                else
                {
                    if (this.cmbBankalias.SelectedValue.ToString() == "005" || this.cmbBankalias.SelectedValue.ToString() == "026" || this.cmbBankalias.SelectedValue.ToString() == "048"
                        || this.cmbBankalias.SelectedValue.ToString() == "088")
                    {
                        this.dpBankPasswd.Visibility = Visibility.Visible;
                        this.txtBankPasswd.Visibility = Visibility.Visible;

                        this.dpInternetBankID.Visibility = Visibility.Visible;
                        this.txtInternetBankID.Visibility = Visibility.Visible;

                        this.dpInternetBankPasswd.Visibility = Visibility.Visible;
                        this.txtInternetBankPasswd.Visibility = Visibility.Visible;
                    }
                    else if (this.cmbBankalias.SelectedValue.ToString() == "031")
                    {
                        // 대구은행

                        this.dpInternetBankID.Visibility = Visibility.Visible;
                        this.txtInternetBankID.Visibility = Visibility.Visible;

                        this.dpInternetBankPasswd.Visibility = Visibility.Visible;
                        this.txtInternetBankPasswd.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.dpBankPasswd.Visibility = Visibility.Visible;
                        this.txtBankPasswd.Visibility = Visibility.Visible;
                    }

                    // Code "031" uses its own pair of labels for the ID and password fields, and
                    // every other bank uses the default pair.
                    if (this.cmbBankalias.SelectedValue.ToString() == "031")
                    {
                        this.lblInternetBankID.Content = Properties.Resources.Str05603;
                        this.lblInternetBankPasswd.Content = Properties.Resources.Str05604;
                    }
                    else
                    {
                        this.lblInternetBankID.Content = Properties.Resources.Str05605;
                        this.lblInternetBankPasswd.Content = Properties.Resources.Str05606;
                    }
                }
            }
            else
            {
                this.dpCertPasswd.Visibility = Visibility.Visible;
                this.txtCertPasswd.Visibility = Visibility.Visible;
            }
        }

        private void chkautoyn_Click(object sender, RoutedEventArgs e)
        {
            // Each click, whether checking or unchecking, clears the auto-transfer message when
            // the CMS licence is present.
            if (GVar.License.IsCmsAutoYn == true)
            {
                this.txtautomsg.Text = "";
            }
        }

        private void btnLineHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str14094);
        }

        private void nbLine_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clamps the line number to 1 through 999. For example, 1500 becomes "999" and 0
            // becomes "1". Setting Text raises this handler again, and on that pass the value is
            // in range.
            int line = (int)this.nbLine.Value;

            if(line>999)
            {
                this.nbLine.Text = "999";
            }
            
            if(line<1)
            {
                this.nbLine.Text = "1";
            }
        }
    }
}
