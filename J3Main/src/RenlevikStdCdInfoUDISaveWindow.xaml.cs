/*
 * Shows a dialog that adds or edits one row of stock_current_renlevik, which holds a code, a
 * product code and a UDI value. The constructor fixes the mode, and Code must be set before the
 * window loads, because Window_Loaded reads it to fetch the row with its creator, updater and
 * product names joined in. A save, from the button or F2, copies control values into the row,
 * validates them, then inserts or updates through the table object. After a save it notifies
 * CallerHandler, then either prepares a fresh row for the next entry or closes. Closing without
 * saving asks for confirmation when the row holds unsaved edits.
 */
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// RenlevikStdCdInfoUDISaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RenlevikStdCdInfoUDISaveWindow : Window
    {
        /// <summary>
        /// Applied to txtCode as its MaxLength in Window_Loaded, so a typed code has at most four
        /// characters.
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;

        /// <summary>
        /// Key of the row as text. "-1" is the value for a new entry; EDIT callers must set the
        /// real code before the window loads. After an insert it holds the code read back from the
        /// saved row, and it is the value passed to CallerHandler.
        /// </summary>
        public string Code { get; set; }
        private J3Main.DbObject.RenlevikStdCdInfoUDITable m_dbObject;
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private SaveMode m_saveMode;
        /// <summary>
        /// -1 means unset; any other value is handed to the table object's Office_code just before
        /// an insert.
        /// </summary>
        public int m_ocode;
        /// <summary>
        /// Only takes effect in ADDNEW mode, where it shows the continue-save checkbox.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// A field name looked up with ControlsUtil to choose the first focused control; if nothing
        /// focusable is found, txtUDI gets focus.
        /// </summary>
        public string FirstFocusFieldName { private get; set; }
        /// <summary>
        /// Called after every successful save with Code and the mode, including each save made
        /// while continue-save is on.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        public RenlevikStdCdInfoUDISaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();
            m_saveMode = _saveMode;
            m_dbObject = new J3Main.DbObject.RenlevikStdCdInfoUDITable(GVar.Db);
            // Per-user settings keyed by this class name; they are used by the common load and
            // close helpers and hold the continue-save checkbox state.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            Code = "-1";
            m_ocode = -1;
        }

        #region Window Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step reports failure, the window closes before any data is read.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }


            txtCode.MaxLength = CODE_MAX_LENGTH;
            // A Code that is not an integer, a failed query, or an EDIT code with no matching row
            // all close the window here.
            if (!LoadDataTable(Code))
            {
                Close();
                return;
            }
            switch (m_saveMode)
            {
            case SaveMode.ADDNEW:
                Title += J3Main.Properties.Resources.Str04012; // " - 신규";
                // AcceptChanges marks the new row as unchanged, so Window_Closing's RowState ==
                // Modified test ignores its defaults and only reacts to values assigned later.
                m_dbObject.GetNewRow(m_dtTable);
                m_dtTable.Rows[0].AcceptChanges();
                break;
            case SaveMode.EDIT:
                Title += J3Main.Properties.Resources.Str04013; // " - 수정";
                // Hidden in EDIT because AssignData only writes the code column for new rows.
                chkCodeAuto.Visibility = Visibility.Hidden;
                break;
            default:
                break;
            }

            if ( (m_saveMode == SaveMode.ADDNEW) && IsShowContinue)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                // The stored value is compared with the string "False"; any other stored text
                // leaves the box checked.
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                    chkContinueSave.IsChecked = false;
                else
                    chkContinueSave.IsChecked = true;
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Hidden;
            }

            bool isFocused = false;

            if (!string.IsNullOrWhiteSpace(FirstFocusFieldName))
            {
                // The name "addr" is never looked up, so it always falls through to txtUDI.
                var findControl = (FirstFocusFieldName == "addr") ? null
                    : ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);
                if ((findControl != null) && findControl.Focusable)
                {
                    findControl.Focus();
                    isFocused = true;
                }
            }
            if (!isFocused)
                txtUDI.Focus();

            // Three search styles come from PC settings, checked in this order: the first flag
            // selects the Dalvazo search window, otherwise the second flag selects the informal
            // window when true and the standard window when false. Both default to "False", so the
            // standard window is used when neither flag is set.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params fbParams = new ProductDalvazoFindWindow.Params("");

                fbParams.IsAllowMultiSelect = true;
                fbParams.IsMultiQtyView = false;
                fbProduct.Parms = fbParams;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params fbParams = new ProductFindWindow.Params("");

                fbParams.IsAllowMultiSelect = true;
                fbParams.IsMultiQtyView = false;
                fbProduct.Parms = fbParams;
            }
            else
            {
                ProductInformalFindWindow.Params fbParams = new ProductInformalFindWindow.Params("");

                fbParams.IsAllowMultiSelect = true;
                fbParams.IsMultiQtyView = false;
                fbProduct.Parms = fbParams;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult is true after a finished save, which skips this check. AssignData runs
            // first so typed values reach the row before RowState is tested. If it fails, for
            // example on a non-numeric code, it shows its own message and the window closes
            // without asking.
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0 && AssignData())
            {
                if (m_dtTable.Rows[0].RowState == DataRowState.Modified && MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, J3Main.Properties.Resources.Str04011) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Runs on every close that is not cancelled above, including the early closes from
            // Window_Loaded.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys goes through btnSave's click handler, so it follows the
            // same assign, validate and save path as the button.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        #endregion

        #region Logic

        /// <summary>
        /// Parses the code first, so only an integer reaches the SQL text; "12" gives "where
        /// a.code=12", while "abc" returns false. An empty result is accepted in ADDNEW, where
        /// Window_Loaded adds the new row afterward, but EDIT needs an existing row.
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            int code;
            if (!int.TryParse(_code, out code))
                return false;
            var strQuery = "select a.*, b.name AS data_updater_name, c.name AS data_creator_name, d.name AS pname from stock_current_renlevik a";
            strQuery += " left join employees as b on a.data_updater=b.code";
            strQuery += " left join employees as c on a.data_creator=c.code";
            strQuery += " left join product_m as d on a.pcode=d.code";
            strQuery += " where a.code=" + code;
            m_dtTable = GVar.Db.GetDataTable(strQuery, true, false);
            if (m_dtTable == null)
                return false;
            if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Copies row 0 into the controls; it is called from ContinueAddNew after the new row is
        /// created.
        /// </summary>
        private bool RefreshData()
        {
            var row = m_dtTable.Rows[0];
            txtCode.Text = row["code"].ToString();
            txtUDI.Text = row["udi"].ToString();
            fbProduct.SetTextCode(row["code"], row["pname"]);

            if (m_saveMode != SaveMode.ADDNEW)
            {
                // The audit fields are filled only outside ADDNEW, because a new row has no
                // creator or update history yet. A DBNull date formats as an empty string.
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
                txtDataCreatorName.Text = row["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})", row["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
                txtDataUpdaterName.Text = row["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", row["data_updater"]);
            }
            return true;
        }

        /// <summary>
        /// Writes control values into row 0 only in ADDNEW mode and returns true otherwise. Empty
        /// text becomes DBNull. A code that is not an integer shows a message, focuses txtCode and
        /// returns false, which stops both saving and the close prompt.
        /// </summary>
        private bool AssignData()
        {
            var row = m_dtTable.Rows[0];

            if (m_saveMode == SaveMode.ADDNEW)
            {
                #region ADDNEW일 경우 AssignData
                // Empty text covers the auto-code case, where chkCodeAuto clears txtCode, so the
                // code column is left DBNull.
                if (txtCode.Text == string.Empty)
                    TableBase.ChangedAssign(row, "code", DBNull.Value);
                else
                {
                    int nCode;
                    if (!int.TryParse(txtCode.Text, out nCode))
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str00270);
                        txtCode.Focus();
                        return false;
                    }
                    TableBase.ChangedAssign(row, "code", nCode);
                }
                // The test uses the finder's display text, but the value stored is fbProduct.Code.
                if (fbProduct.Text == string.Empty)
                    TableBase.ChangedAssign(row, "pcode", DBNull.Value);
                else
                    TableBase.ChangedAssign(row, "pcode", fbProduct.Code);
                if (txtUDI.Text == string.Empty)
                    TableBase.ChangedAssign(row, "udi", DBNull.Value);
                else
                    TableBase.ChangedAssign(row, "udi", txtUDI.Text);
                #endregion
            }

            return true;
        }

        #endregion

        #region Events

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moving focus to the button first takes it away from the field being edited before
            // its value is read.
            if (!btnSave.IsFocused)
                btnSave.Focus();
            if (TEST() == false)
                return;
            //--------- Assign ------------------
            if (!AssignData())
                return;
            //--------- Valid -------------------
            if (!IsValid())
                return;
            //--------- Save --------------------

            bool ret = false;
            // Any other mode leaves ret false, which shows the save-failure message.
            switch (m_saveMode)
            {
            case SaveMode.ADDNEW:
                ret = DbInsert();
                break;
            case SaveMode.EDIT:
                ret = DbUpdate();
                break;
            default:
                break;
            }

            if (ret == false)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // The success message floats over the owner window, and the caller is notified before
            // the window either resets or closes.
            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner);
            if (CallerHandler != null)
                CallerHandler(Code, m_saveMode);

            // Continue-save only applies to new entries. Setting DialogResult closes the window,
            // and because it is true, Window_Closing skips the unsaved-changes prompt.
            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
                return;
            }

            DialogResult = true;
        }

        /// <summary>
        /// Replaces the saved row with a fresh unchanged one, so the next save is a new insert.
        /// Code goes back to "-1", and the auto-code checkbox and txtCode's read-only state stay as
        /// they were.
        /// </summary>
        private void ContinueAddNew()
        {
            Code = "-1";
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();

            if (!RefreshData())
            {
                Close();
                return;
            }

            fbProduct.Focus();
        }

        /// <summary>
        /// In ADDNEW a code is required unless txtCode is read-only through auto-code. Next come
        /// the table object's own rules: its message is shown when it is not empty, and focus moves
        /// to the control bound to the field it names.
        /// </summary>
        private bool IsValid()
        {
            if (m_saveMode == SaveMode.ADDNEW)
            {
                if (!txtCode.IsReadOnly)
                {
                    if (ControlsUtil.IsEmptyControl(txtCode, J3Main.Properties.Resources.Str00270))
                        return false;
                }
            }

            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);

                var findControl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if ((findControl != null) && findControl.Focusable)
                    findControl.Focus();
                return false;
            }

            return true;
        }

        private bool DbInsert()
        {
            #region Set Creater

            // The login user is recorded as both creator and updater of a new row; the name
            // columns come from the query joins and are set here so the row matches what the
            // dialog displays.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (m_ocode != -1) {
                m_dbObject.Office_code = m_ocode;
            }

            #endregion
            if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true))
                return false;
            // Read back after InsertRow, so CallerHandler receives whatever code the row holds
            // after the insert, not the text typed in txtCode.
            Code = m_dtTable.Rows[0]["code"].ToString();
            return true;
        }

        private bool DbUpdate()
        {
            #region Set Data Updater

            // Only the updater fields change on edit; the creator columns keep their loaded
            // values.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            #endregion
            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        /// <summary>
        /// Has no effect outside ADDNEW. Checking the box makes txtCode read-only and clears it, so
        /// AssignData writes DBNull and IsValid skips the empty-code check. Unchecking makes it
        /// editable again but leaves it empty.
        /// </summary>
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            if (m_saveMode != SaveMode.ADDNEW)
                return;
            txtCode.IsReadOnly = chkCodeAuto.IsChecked.GetValueOrDefault();
            if (txtCode.IsReadOnly)
                txtCode.Text = string.Empty;
        }

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Saved immediately on each click, so the next window opened reads the latest state in
            // Window_Loaded.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

        private void btnZipCode_Click(object sender, RoutedEventArgs e)
        {
        }

        private void txtZipcode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When ControlsUtil moves focus for this key, the key is marked handled so the textbox
            // does not also process it.
            if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }
        }

        #endregion

        private void fbProduct_AfterFind(object sender, bool succ)
        {
        }

        /// <summary>
        /// Reads the PC settings again on each focus and swaps the finder parameters when the
        /// current Params type is not the one the settings now select. The types are compared by
        /// the full nested type names, such as J3Main.ProductFindWindow+Params, so a setting
        /// changed while the window is open takes effect the next time the product box gets focus.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params fbParams = new ProductDalvazoFindWindow.Params("");

                    fbParams.IsAllowMultiSelect = true;
                    fbParams.IsMultiQtyView = false;
                    fbProduct.Parms = fbParams;
                    return;
                }
            }
            else 
            { 
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductFindWindow.Params fbParams = new ProductFindWindow.Params("");

                        fbParams.IsAllowMultiSelect = true;
                        fbParams.IsMultiQtyView = false;
                        fbProduct.Parms = fbParams;
                        return;
                    }
                }
                else
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductInformalFindWindow.Params fbParams = new ProductInformalFindWindow.Params("");

                        fbParams.IsAllowMultiSelect = true;
                        fbParams.IsMultiQtyView = false;
                        fbProduct.Parms = fbParams;
                    }
                }
            }
        }

        private bool TEST()
        {
            var row = m_dtTable.Rows[0];
            TableBase.ChangedAssign(row, "udi_di", "08811344578771");
            TableBase.ChangedAssign(row, "meddevitemseq", "20060048");
            TableBase.ChangedAssign(row, "seq", "20060048");
            TableBase.ChangedAssign(row, "udidiseq", "1958");
            return true;
        }
    }
}
