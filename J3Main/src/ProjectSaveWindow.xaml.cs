/*
 * Adds or edits one project record from the constrt table in a dialog, choosing between the two by
 * the SaveMode given to the constructor. Callers set Code and CCode before the window loads.
 * Window_Loaded then runs LoadDataTable to fetch one row joined with customer, employee names and
 * opening balances, or builds a new row, and RefreshData copies that row into the controls. On
 * save, AssignData writes the controls back into the same row, IsValid checks it through
 * ProjectTable, and DbInsert or DbUpdate stores it before CallerHandler is told the result. Row 0
 * of m_dtTable is the state that every step reads and writes.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ProjectSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProjectSaveWindow : Window
    {
        private ProjectTable m_dbObject;
        /// <summary>
        /// Holds the single row being edited at Rows[0], which RefreshData, AssignData, IsValid and
        /// both save methods read. In add mode the query returns no row and GetNewRow is relied on
        /// to supply it.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private SaveMode m_saveMode;
        /// <summary>
        /// Project key as text. "-1" marks an unsaved record. After an insert it holds the new key,
        /// which is handed to CallerHandler.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Customer key as text. A positive value narrows the load query to that customer's link
        /// and locks the customer finder.
        /// </summary>
        public string CCode { get; set; } //페이지 로드시 기본값 세팅
        public bool IsShowContinue { private get; set; }
        public SaveWindowDelegate CallerHandler { private get; set; } = null;


        /// <summary>
        /// Customer shown when the data was loaded. DbUpdate compares it with the finder to detect
        /// a change of customer and passes it on as the previous customer.
        /// </summary>
        private string m_oldCCode = string.Empty;

        public ProjectSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();
            this.m_saveMode = _saveMode;
            this.m_dbObject = new ProjectTable(GVar.Db);
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Default for add mode. Window_Loaded reads Code, so a caller editing a record must
            // set it before the window loads.
            this.Code = "-1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            Set_MaxLength();

            if (!LoadDataTable(this.Code))
            {
                Close();
                return;
            }

            // Together with the next check, this leaves the customer finder enabled only when
            // CCode is neither empty nor "-1" and does not convert to a positive number.
            if(GMod.ConvertToInt(CCode) > 0)
            {
                fbCustomer.IsEnabled = false;
            }

            if (CCode == "-1" || CCode == string.Empty)
            {
                fbCustomer.IsEnabled = false;
            }


            switch (this.m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title = this.Title + Properties.Resources.Str04012;
                    // AcceptChanges makes the new defaults the baseline. Window_Closing therefore
                    // sees a Modified row only after values copied from the controls have been
                    // written into it.
                    this.m_dbObject.GetNewRow(this.m_dtTable);
                    this.m_dtTable.Rows[0]["start_date"] = DateTime.Today;
                    this.m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    this.Title = this.Title + Properties.Resources.Str04013;
                    break;
            }

            if (this.m_saveMode == SaveMode.ADDNEW && this.IsShowContinue)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                // The setting is stored as bool text. Any stored value other than "False" checks
                // the box.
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

            // Sets the picker to today. In edit mode RefreshData then overwrites it with the
            // stored start date, while add mode keeps today.
            dtpStart_Date.ToDay();

            txtBeginArreBl.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            txtBeginRecvBl.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;

            if (!RefreshData())
            {
                Close();
                return;
            }

            // Local navigation makes tab order inside the e-mail control follow its own tab
            // indexes rather than the window's.
            compEmail.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);

            txtConst_Name.Focus();
        }

        private void Set_MaxLength()
        {
            txtConst_Name.MaxLength = 50;
            txtCustCharge.MaxLength = 30;

            txtHpno.MaxLength = 20;
            txtFaxno.MaxLength = 20;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after rendering. A refusal closes the window before
            // anything is edited, so the closing check finds an unmodified row and does not
            // prompt.
            if (!GVar.Auth.CheckAuth("ProjectManageUC", AuthorityType.INPUT, false, true, true))
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Only a close that did not come from a successful save is checked. AssignData copies
            // the controls into the row so that unsaved edits show up as RowState Modified.
            if (this.DialogResult != true && this.m_dtTable != null && this.m_dtTable.Rows.Count > 0)
            {
                if (this.AssignData())
                {
                    if (this.m_dtTable.Rows[0].RowState == DataRowState.Modified)
                    {
                        if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE,
                            Properties.Resources.Str04011, false) == MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // F2 goes through the button's click so that it follows exactly the same save path,
            // including the focus step.
            if (e.Key == Key.F2 && (e.KeyboardDevice.Modifiers == ModifierKeys.None))    //저장하기.
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        private bool LoadDataTable(string _code)
        {
            int code = GMod.ConvertToInt(_code);

            string str_query = "SELECT a.*, f.name as charge_name, c.code as ccode, c.comp_name, d.name as data_creator_name";
            str_query += ",e.name as data_updater_name, g.begin_arrear, g.begin_recvbl";
            str_query += ", a.zipcode as zipcode, a.addr_m as addr_m, a.addr_d as addr_d";
            str_query += " FROM (((((( constrt a";
            str_query += " LEFT OUTER JOIN  customer_x_constrt b on (a.code = b.gcode))";
            str_query += " LEFT OUTER JOIN  customers c on (b.ccode = c.code))";
            str_query += " LEFT OUTER JOIN  employees d on (a.data_creator = d.code))";
            str_query += " LEFT OUTER JOIN  employees e on (a.data_updater = e.code))";
            str_query += " LEFT OUTER JOIN  employees f on (a.charge_code = f.code ))";
            // The balance join also keys on the project code. Example: Code "15" and CCode "3"
            // give "c.code = g.ccode AND g.gcode = 15 AND g.yyyymm = 0", then "WHERE a.code = 15
            // AND b.ccode = 3".
            str_query += " LEFT JOIN constrt_begin_balance g on (c.code = g.ccode AND g.gcode = " + code
                + ((this.CCode != null && this.CCode != string.Empty && GMod.ConvertToInt(CCode) > 0) ? " AND g.yyyymm = 0" : "") + " ))";
            str_query += " WHERE a.code = " + code;

            // A customer filter is added only for a positive code. The join then takes only the
            // opening-balance row with yyyymm 0, and the WHERE selects the link to that customer.
            if (this.CCode != null && this.CCode != string.Empty && GMod.ConvertToInt(CCode) > 0)
            {
                str_query += " AND b.ccode = " + GMod.ConvertToInt(this.CCode);
            }
            
            // A null table means the query failed. An empty table is accepted only for a new record.
            this.m_dtTable = GVar.Db.GetDataTable(str_query, true, false);

            if (this.m_dtTable == null)
            {
                return false;
            }
            // Edit mode needs an existing row. Add mode accepts the empty result because
            // Window_Loaded adds a new row afterwards.
            if (this.m_saveMode == SaveMode.EDIT && this.m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        private bool RefreshData()
        {
            DataRow dr = this.m_dtTable.Rows[0];

            if(this.CCode != null && this.CCode != string.Empty)
            {
                // m_oldCCode is set only when the customer row is found. Otherwise it keeps its
                // previous value.
                DataRow drC = GVar.Db.GetDataRow("SELECT * FROM customers WHERE code = " + GMod.ConvertToInt(this.CCode));
                if (drC != null)
                {
                    fbCustomer.SetTextCode(drC["code"], drC["comp_name"]);
                    m_oldCCode = this.fbCustomer.Code;
                }
            }

            if (m_saveMode == SaveMode.EDIT)
            {
                // Only edit mode has a charge name from the join to show beside the employee code.
                this.fbEmployee.SetTextCode(dr["charge_code"], dr["charge_name"]);
            }
            this.txtConst_Name.Text = dr["const_name"].ToString();
            this.txtCustCharge.Text = dr["cust_charge_name"].ToString();

            if (this.m_saveMode != SaveMode.ADDNEW)
            {
                this.dtpStart_Date.EditValue = GMod.ConvertToDateTime(dr["start_date"]);
            }

            this.dtpComplete_Date.EditValue = GMod.ConvertToDateTime(dr["complete_date"]);

            this.txtHpno.Text = dr["hpno"].ToString();
            this.txtFaxno.Text = dr["faxno"].ToString();
            this.txtBeginArreBl.Text = dr["begin_arrear"].ToString();
            this.txtBeginRecvBl.Text = dr["begin_recvbl"].ToString();
            this.txtRemarks.Text = dr["remarks"].ToString();

            // bool.Parse accepts only "True" or "False" text, ignoring case, so the hidden column
            // must hold a boolean.
            this.chkHideData.IsChecked = bool.Parse(dr["hidden"].ToString());

            if (this.m_saveMode != SaveMode.ADDNEW)
            {
                // Audit fields exist only for stored records, so a new row leaves these labels
                // untouched.
                this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                this.txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                this.txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"]);
                this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                this.txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                this.txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"]);
            }

            this.compEmail.address = dr["email"].ToString();
            this.txtZipcode.Text = dr["zipcode"].ToString();
            this.txtAddrM.Text = dr["addr_m"].ToString();
            this.txtAddrD.Text = dr["addr_d"].ToString();

            return true;
        }

        private bool AssignData()
        {
            DataRow dr = this.m_dtTable.Rows[0];

            TableBase.ChangedAssign(dr, "const_name", this.txtConst_Name.Text);
            // An empty employee finder leaves charge_code as it was rather than clearing it.
            if (this.fbEmployee.Code != string.Empty) TableBase.ChangedAssign(dr, "charge_code", this.fbEmployee.Code);
            TableBase.ChangedAssign(dr, "cust_charge_name", this.txtCustCharge.Text);
            // .Value requires the checkbox to be two-state. A null IsChecked would throw here.
            TableBase.ChangedAssign(dr, "hidden", this.chkHideData.IsChecked.Value);
            TableBase.ChangedAssign(dr, "start_date", this.dtpStart_Date.GetSelectedDateDbNull());
            TableBase.ChangedAssign(dr, "complete_date", this.dtpComplete_Date.GetSelectedDateDbNull());
            TableBase.ChangedAssign(dr, "hpno", this.txtHpno.Text);
            TableBase.ChangedAssign(dr, "faxno", this.txtFaxno.Text);
            TableBase.ChangedAssign(dr, "begin_arrear", this.txtBeginArreBl.Value);
            TableBase.ChangedAssign(dr, "begin_recvbl", this.txtBeginRecvBl.Value);
            TableBase.ChangedAssign(dr, "remarks", this.txtRemarks.Text);
            TableBase.ChangedAssign(dr, "email", this.compEmail.address);
            TableBase.ChangedAssign(dr, "zipcode", this.txtZipcode.Text);
            TableBase.ChangedAssign(dr, "addr_m", this.txtAddrM.Text);
            TableBase.ChangedAssign(dr, "addr_d", this.txtAddrD.Text);

            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus to the button first makes a focused editor lose focus before AssignData
            // reads the controls. This matters for editors that commit their text on focus loss.
            if (!this.btnSave.IsFocused)
            {
                this.btnSave.Focus();
            }

            if (!this.AssignData())
            {
                return;
            }

            if (!this.IsValid())
            {
                return;
            }

            // succ stays false for any mode other than ADDNEW or EDIT, which is reported as a
            // failed save.
            bool succ = false;

            switch (this.m_saveMode)
            {
                case SaveMode.ADDNEW:
                    succ = this.DbInsert();
                    break;
                case SaveMode.EDIT:
                    succ = this.DbUpdate();
                    break;
            }

            if (!succ)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // The message is shown on the owner because this window may close right after.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            if (this.CallerHandler != null)
            {
                // In add mode Code now holds the key DbInsert just read back, so the caller learns
                // the new record's key.
                this.CallerHandler(this.Code, this.m_saveMode);
            }

            // Continuing keeps the window open for another entry. Otherwise setting DialogResult
            // to true closes the dialog, and Window_Closing then skips the unsaved-changes prompt.
            if (this.chkContinueSave.IsChecked == true && this.m_saveMode == SaveMode.ADDNEW && this.IsShowContinue)
            {
                this.ContinueAddNew();
            }
            else
            {
                this.DialogResult = true;
            }
        }

        private void ContinueAddNew()
        {
            // CCode is left as DbInsert set it, so RefreshData pre-fills the next record with the
            // same customer.
            this.Code = "-1";

            // The previous row is removed so that GetNewRow's row becomes Rows[0] again.
            this.m_dtTable.Rows.Clear();
            this.m_dbObject.GetNewRow(this.m_dtTable);
            this.m_dtTable.Rows[0]["start_date"] = DateTime.Today;
            this.m_dtTable.Rows[0].AcceptChanges();

            if (!this.RefreshData())
            {
                Close();
                return;
            }

            this.txtConst_Name.Focus();
        }

        private bool IsValid()
        {
            // On failure ProjectTable reports a message and a field name. The field name is mapped
            // to a control so that the cursor lands on the offending input.
            if (!this.m_dbObject.IsValidInput(this.m_saveMode, this.m_dtTable.Rows[0]))
            {
                if (this.m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(this.m_dbObject.LastInvalidErrMessage);
                }

                // The message box is skipped for an empty message, but focus still moves.
                System.Windows.Controls.Control control = ControlsUtil.GetControlByFieldName(this.m_dbObject.LastInvalidErrField, this);
                if (control != null && control.Focusable)
                {
                    control.Focus();
                }

                return false;
            }

            return true;
        }

        private bool DbInsert()
        {
            // Both the code and the display-name columns are stamped, because the row carries the
            // joined name columns alongside the stored ones.
            this.m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            this.m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;

            this.m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            this.m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            // An empty date text stores DBNull rather than a date.
            if (this.dtpComplete_Date.DateText == string.Empty)
            {
                m_dtTable.Rows[0]["complete_date"] = DBNull.Value;
            }

            m_dtTable.Rows[0]["zipcode"] = this.txtZipcode.Text;
            m_dtTable.Rows[0]["addr_m"] = this.txtAddrM.Text;
            m_dtTable.Rows[0]["addr_d"] = this.txtAddrD.Text;

            // The office of the logged-in user and the chosen customer go with the row. A customer
            // code that is not numeric is passed in its ConvertToInt form.
            if (!this.m_dbObject.DBInsert(this.m_dtTable.Rows[0], 
                                          GVar.LoginUser.OfficeCode,
                                          GMod.ConvertToInt(fbCustomer.Code),
                                          true))
            {
                return false;
            }
            else
            {
                // DBInsert is relied on to write the new key into the row's code column, which is
                // read back here.
                this.Code = this.m_dtTable.Rows[0]["code"].ToString();
                this.CCode = this.fbCustomer.Code;
                return true;
            }
        }

        private bool DbUpdate()
        {
            this.m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            this.m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            // CCode follows the finder even if the save below is refused.
            this.CCode = this.fbCustomer.Code;

            if (this.fbCustomer.Code != this.m_oldCCode)
            {
                // A change of customer is refused when a link to the new customer already exists.
                // Example: moving project 15 from customer 3 to customer 7 while the pair gcode
                // 15, ccode 7 exists shows this message, returns false, and btnSave_Click then
                // also reports a failed save.
                if (GVar.Db.GetRowCount("customer_x_constrt", "gcode = " + GMod.ConvertToInt(Convert.ToString(m_dtTable.Rows[0]["code"])) + " AND ccode = " + GMod.ConvertToInt(this.CCode), false) > 0)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str05587);
                    return false;
                }
            }

            // Both the new and the old customer are passed so that DBUpdate can move the project's
            // customer link.
            return this.m_dbObject.DBUpdate(this.m_dtTable.Rows[0],
                                            GMod.ConvertToInt(this.fbCustomer.Code),
                                            GMod.ConvertToInt(m_oldCCode),
                                            true);
        }

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // Only a successful find in edit mode writes ccode into the row. CCode follows the
            // finder's code even after a failed find.
            if (m_saveMode == SaveMode.EDIT && succ == true)
            {
                m_dtTable.Rows[0]["ccode"] = this.fbCustomer.Code;
            }
            this.CCode = this.fbCustomer.Code;
        }

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Stored as "True" or "False" text, which Window_Loaded compares against when the
            // window next opens.
            m_cfgForm.SetValue("chkContinueSave", this.chkContinueSave.IsChecked.ToString());
        }

        private void txtZipcode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on a changed, non-empty zip code opens the address finder. Any other key is
            // offered to MyMoveFocus, which may consume it to move focus.
            if (e.Key == Key.Return && this.txtZipcode.Text != string.Empty && this.txtZipcode.IsModified)
            {
                ZipCodeFinder.ShowDialog(this.txtZipcode, this.txtAddrM, this.txtAddrD);
                e.Handled = true;
            }
            else
            {
                if (ControlsUtil.MyMoveFocus(sender, e, true))
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        private void btnZipcode_Click(object sender, RoutedEventArgs e)
        {
            ZipCodeFinder.ShowDialog(this.txtZipcode, this.txtAddrM, this.txtAddrD);
        }

        private void txtCustCharge_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The contact search runs only when no name is typed and a customer is known.
                // int.Parse requires CCode to be numeric text.
                if (string.IsNullOrEmpty(this.txtCustCharge.Text) && !string.IsNullOrEmpty(this.CCode))
                {
                    CustomerContactFindWindow.Params p = new CustomerContactFindWindow.Params("");
                    p.Ccode = int.Parse(CCode);
                    p.IsAllowAddNew = false;

                    DataRow dr = TableBase.ShowFindWindow(new CustomerContactTable.DataFind(), p, Window.GetWindow(this));
                    if (dr != null)
                    {
                        this.txtCustCharge.Text = dr["name"].ToString();
                    }
                }

                // Focus moves on after Enter whether or not a contact was picked.
                this.dtpStart_Date.Focus();
            }
        }

        private void btnCustCharge_Click(object sender, RoutedEventArgs e)
        {
            // Opens a help page with the system's default handler rather than searching contacts.
            Process.Start("https://guide.example/manage/guide_view.php?code=82");
        }
    }
}
