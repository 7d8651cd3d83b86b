/*
 * A dialog that creates or edits a single han_event_dc row and holds it as row 0 of m_dtTable,
 * which every method reads or writes. On load, the row is fetched by Nidx together with creator
 * and updater names. In add mode a blank row is created and accepted instead. RefreshData copies
 * the row into the controls and AssignData copies the controls back. Saving runs AssignData,
 * IsValid, then an insert or update, then notifies CallerHandler, and then either resets for
 * another entry or closes. Closing without saving re-runs AssignData and asks before discarding a
 * Modified row.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    public partial class HanEventDcSaveWindow : Window
    {
        /// <summary>
        /// Table helper that supplies blank rows, input validation, and the insert and update calls
        /// for han_event_dc.
        /// </summary>
        HanEventDCTable m_dbObject;
        DataTable m_dtTable;
        IConfigManager m_cfgForm;
        /// <summary>
        /// Chosen by the constructor; it decides the title suffix, insert versus update, which
        /// checkbox is shown, and whether audit fields are filled.
        /// </summary>
        SaveMode m_saveMode;
        /// <summary>
        /// Set from the row's hidden flag in RefreshData, so it records the hidden state as loaded,
        /// which IsValidCloseYn compares with the checkbox.
        /// </summary>
        public bool m_bCloseYn;
        /// <summary>
        /// Key of the edited row; "-1" marks a new record, and after an insert it holds the new key
        /// passed to CallerHandler.
        /// </summary>
        public string Nidx { get; set; }
        /// <summary>
        /// Only has an effect in ADDNEW mode, where it shows chkContinueSave in place of
        /// chkFixPrice.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// Invoked after every successful save with the current Nidx and mode.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        public HanEventDcSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            m_saveMode = _saveMode;
            m_dbObject = new HanEventDCTable(GVar.Db);
            // Per-form settings keyed by the class name; used by the common load and close helpers
            // and for the chkContinueSave state.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            m_bCloseYn = false;

            // "-1" still parses as an int, so LoadDataTable succeeds, and AssignData turns it into
            // DBNull for nidx.
            this.Nidx = "-1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            // Window별 고유 코드

            txtName.MaxLength = 100;
            txtRemarks.MaxLength = 100;

            // A non-numeric Nidx or a failed query makes LoadDataTable return false, and the
            // window closes before any control is filled.
            if (LoadDataTable(Nidx) == false)
            {
                Close();
                return;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    Title += Properties.Resources.Str04012;
                    m_dbObject.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();  // RowState를 Unchanged 상태로 만들기 위함 (AssignData()에서 확인용)
                    break;

                case SaveMode.EDIT:
                    Title += Properties.Resources.Str04013;
                    break;
            }

            if (RefreshData() == false)
            {
                Close();
                return;
            }

            // Settings are stored as bool strings, so any stored value other than "False" leaves
            // the box checked.
            if ((m_saveMode == SaveMode.ADDNEW) && IsShowContinue == true)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                {
                    chkContinueSave.IsChecked = false;
                }
                else
                {
                    chkContinueSave.IsChecked = true;
                }

                chkFixPrice.Visibility = Visibility.Collapsed;
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Collapsed;
                chkFixPrice.Visibility = Visibility.Visible;
                // The fixed-price choice lives in the shared GVar.ConfigDB, not in the per-form
                // config used for chkContinueSave.
                if (GVar.ConfigDB.GetValue("chkFixPrice", false.ToString()) == false.ToString())
                {
                    chkFixPrice.IsChecked = false;
                }
                else
                {
                    chkFixPrice.IsChecked = true;
                }
            }

            txtName.Focus();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // DialogResult is true only after a successful save, so a saved window closes without
            // a prompt.
            if (this.DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                if (AssignData() == true)
                {
                    if (m_dtTable.Rows[0].RowState == DataRowState.Modified)
                    {
                        // Answering No cancels the close and also skips WindowClosingCommon.
                        if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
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
            // F2 with no modifier key goes through the save button's click, so it follows exactly
            // the same save path.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The authority check runs after the window is rendered; if it fails, the window
            // closes.
            if (GVar.Auth.CheckAuth("HanEventDcManageUC", AuthorityType.INPUT, false, true, true) == false)
            {
                Close();
                return;
            }
        }

        private bool LoadDataTable(string _nidx)
        {
            string szQuery;
            int nIdx;

            // Only a parsed int is concatenated into the SQL, so the WHERE clause receives digits
            // only.
            if (int.TryParse(_nidx, out nIdx) == false)
            {
                return false;
            }

            // LEFT JOINs keep the event row even when its creator or updater code has no employees
            // match; the name columns are then null.
            szQuery = "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name FROM han_event_dc AS a";
            szQuery += " LEFT JOIN employees AS b ON a.data_updater = b.code";
            szQuery += " LEFT JOIN employees AS c ON a.data_creator = c.code";
            szQuery += " WHERE a.nidx=" + nIdx;

            m_dtTable = GVar.Db.GetDataTable(szQuery, true, false);

            // Only a null result counts as failure; an empty table is accepted here.
            if (m_dtTable == null)
            {
                return false;
            }

            return true;
        }

        private bool RefreshData()
        {
            DataRow dr = m_dtTable.Rows[0];

            txtName.Text = dr["name"].ToString();
            // e_type stores the combo index directly, so the combo items' order must match the
            // stored values.
            cmbType.SelectedIndex = int.Parse(dr["e_type"].ToString());
            dtpStartDate.EditValue = GMod.ConvertToDateTime(dr["start_date"]);
            dtpEndDate.EditValue = GMod.ConvertToDateTime(dr["end_date"]);
            txtPrice.Text = dr["e_dc"].ToString();
            // Called explicitly because setting an unchanged SelectedIndex does not raise
            // SelectionChanged.
            SetPriceVisible();
            txtRemarks.Text = dr["remarks"].ToString();
            chkHideData.IsChecked = (bool)dr["hidden"];
            m_bCloseYn = (bool)dr["hidden"];

            // Audit fields exist only for saved rows, so a new row leaves them blank.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                txtDataCreated.Text = String.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                txtDataCreator.Text = String.Format(" ({0})", dr["data_creator"]);
                txtDataUpdated.Text = String.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                txtDataUpdater.Text = String.Format(" ({0})", dr["data_updater"]);
            }

            return true;
        }

        private bool AssignData()
        {
            DataRow dr = m_dtTable.Rows[0];
            if (m_saveMode == SaveMode.ADDNEW)
            {

                // A new record with Nidx "-1" gets DBNull for nidx; any other Nidx is parsed and
                // written as the key.
                if (Nidx == "-1")
                {
                    TableBase.ChangedAssign(dr, "nidx", DBNull.Value);
                }
                else
                {
                    TableBase.ChangedAssign(dr, "nidx", Int32.Parse(Nidx));
                }
            }

            TableBase.ChangedAssign(dr, "name", txtName.Text);
            // e_base_dc is written as 2 on every save, whatever the other inputs are.
            TableBase.ChangedAssign(dr, "e_base_dc", 2);
            TableBase.ChangedAssign(dr, "e_type", cmbType.SelectedIndex);
            TableBase.ChangedAssign(dr, "start_date", dtpStartDate.GetSelectedDateDbNull());
            TableBase.ChangedAssign(dr, "end_date", dtpEndDate.GetSelectedDateDbNull());

            // Type index 0 forces the discount to 0, matching the hidden price panel; for example,
            // index 1 with a price value of 1500 stores 1500.0.
            Double dDc = cmbType.SelectedIndex == 0 ? 0 : Double.Parse(txtPrice.Value.ToString());

            TableBase.ChangedAssign(dr, "e_dc", dDc);
            TableBase.ChangedAssign(dr, "remarks", txtRemarks.Text);
            TableBase.ChangedAssign(dr, "hidden", chkHideData.IsChecked);
            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {// 저장
            bool bResult = false;

            // Moving focus to the button takes it away from the control being edited before
            // AssignData reads the values.
            if (btnSave.IsFocused == false)
            {
                btnSave.Focus();
            }

            if (AssignData() == false)
            {
                return;
            }

            if (IsValid() == false)
            {
                return;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    bResult = DbInsert();
                    break;
                case SaveMode.EDIT:
                    bResult = DbUpdate();
                    break;
            }

            // On failure the window stays open with the entered values intact.
            if (bResult == false)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            if (CallerHandler != null)
            {
                CallerHandler(Nidx, m_saveMode);
            }

            // With continue checked in add mode, the form is reset for another new record instead
            // of closing.
            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
                return;
            }

            // Setting DialogResult closes the dialog, and Window_Closing then skips the
            // unsaved-changes prompt.
            this.DialogResult = true;
        }

        private void ContinueAddNew()
        {
            // Resetting Nidx makes the next AssignData write DBNull for nidx again.
            Nidx = "-1";
            // The saved row is removed, so the new blank row becomes the only row, at index 0.
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();  // RowState를 Unchanged 상태로 만들기 위함 (AssignData()에서 확인용)
            if (RefreshData() == false)
            {
                Close();
                return;
            }

            txtName.Focus();
        }

        private bool IsValid()
        {
            // In EDIT mode a failed IsValidInput is ignored once chkFixPrice has been clicked,
            // because its Tag becomes non-null after any click, checked or not.
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                if (m_saveMode == SaveMode.EDIT)
                {
                    if (chkFixPrice.Tag != null)
                    {
                        return true;
                    }
                }

                // The helper's message is shown only when it is non-empty; focus then moves to the
                // control matched to the failing field name.
                if (m_dbObject.LastInvalidErrMessage != String.Empty)
                {
                    System.Windows.MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }
                Control ctl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctl != null && ctl.Focusable == true)
                {
                    ctl.Focus();
                }
                return false;
            }

            return true;
        }
        /// <summary>
        /// 이벤트 사용여부 체크
        /// </summary>
        private bool IsValidCloseYn()
        {
            string szQuery;
            string szMsg = string.Empty;
            string szEventName = string.Empty;
            DataTable dt = null;

            // Only an event loaded as hidden and now unchecked is checked against other events;
            // every other case passes.
            if (this.m_bCloseYn == true)
            {
                if (chkHideData.IsChecked == false)
                {
                    int nIdx;
                    if (int.TryParse(this.Nidx, out nIdx) == false)
                    {
                        // A non-numeric Nidx, a failed query, or no conflicting rows all count as
                        // valid.
                        return true;
                    }

                    szQuery = "";
                    szQuery += "SELECT a.nidx, a.name";
                    szQuery += " FROM han_event_dc AS a";
                    szQuery += " INNER JOIN han_event_x_product AS b ON a.nidx = b.nidx";
                    szQuery += " WHERE";
                    // Finds other non-hidden events sharing at least one pcode with this event in
                    // han_event_x_product; GROUP BY lists each such event once.
                    szQuery += " a.nidx <> " + nIdx;
                    szQuery += " AND a.hidden = 0 ";
                    szQuery += " AND b.pcode IN ( ";
                    szQuery += " SELECT pcode ";
                    szQuery += " FROM han_event_x_product AS a ";
                    szQuery += " WHERE ";
                    szQuery += " a.nidx = " + nIdx;
                    szQuery += " ) ";
                    szQuery += " GROUP BY a.nidx, a.name ";
                    dt = GVar.Db.GetDataTable(szQuery, true, false);

                    if (dt == null)
                    {
                        return true;
                    }

                    if (dt.Rows.Count == 0)
                    {
                        return true;
                    }

                    szEventName = "[" + dt.Rows[0]["name"].ToString() + "]";
                    // With several conflicts only the first name is shown plus a count of the
                    // rest; for example, 3 rows give "[name]" and 2 formatted through Str05813.
                    if (dt.Rows.Count > 1)
                    {
                        int nCnt = dt.Rows.Count;
                        --nCnt;
                        szEventName =  string.Format(Properties.Resources.Str05813, szEventName, nCnt);
                    }

                    // Returns false after the warning so the caller can stop the save.
                    System.Windows.MessageBox.Show(string.Format( Properties.Resources.Str05814, szEventName), Properties.Resources.Str01055);
                    return false;
                }
            }

            return true;
        }

        private bool DbInsert()
        {
            // The creator and updater codes and names are both set on the row, so the display name
            // columns match the codes just saved.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (m_dbObject.InsertRow(m_dtTable.Rows[0], true) == false)
            {
                return false;
            }

            // Reads the nidx left in the row by InsertRow, which then becomes the key reported to
            // CallerHandler.
            Nidx = m_dtTable.Rows[0]["nidx"].ToString();

            return true;
        }

        private bool DbUpdate()
        {
            // Updates stamp only the updater; the creator fields keep their loaded values.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetPriceVisible();
        }

        private void SetPriceVisible()
        {
            bool bHide;
            // Index 0 hides the price panel, matching AssignData, which stores 0 for that type.
            bHide = cmbType.SelectedIndex == 0 ? true : false;
            pnlPrice.Visibility = bHide ? Visibility.Collapsed : Visibility.Visible;
        }

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Saved as the bool string, which Window_Loaded compares with "False" on the next
            // open.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

        private void chkFixPrice_Click(object sender, RoutedEventArgs e)
        {
            GVar.ConfigDB.SetValue("chkFixPrice", chkFixPrice.IsChecked.ToString());
            // Copying IsChecked into Tag records that the box was clicked in this window; IsValid
            // checks only that Tag is non-null.
            chkFixPrice.Tag = chkFixPrice.IsChecked;
        }


    }
}
