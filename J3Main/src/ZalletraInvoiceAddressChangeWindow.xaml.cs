/*
 * Edits the consignee zipcode, address lines and phone numbers of one zalletra_box_space_sale_m
 * row chosen by Midx. On load it fetches that row into a one-row DataTable, copies it into the
 * text boxes, and calls AcceptChanges so later edits can be detected through RowState. Saving
 * copies the boxes back into the row, requires all five edited fields to be non-empty, writes the
 * changed columns, notifies CallerHandler, and sets DialogResult. Closing without saving asks for
 * confirmation when the row shows changes. The consignee name is displayed but never written back.
 */
using System;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.DbObject;

namespace J3Main {
    /// <summary>
    /// ZalletraInvoiceAddressChangeWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZalletraInvoiceAddressChangeWindow : Window {
        /// <summary>
        /// Holds exactly one row once loading succeeds; Rows[0] is the record being edited, and its
        /// RowState shows whether there are unsaved edits.
        /// </summary>
        DataTable m_dtTable;
        IConfigManager m_cfgForm;

        /// <summary>
        /// Called only after a successful update, with the row's midx_sale and SaveMode.EDIT.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }   // Dlgfunc windows message handler delegate
        /// <summary>
        /// Must be set before the window loads; a value that does not parse as a long, or that
        /// finds no row, makes the window close during Window_Loaded.
        /// </summary>
        public string Midx { get; set; }


        public ZalletraInvoiceAddressChangeWindow() {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);

            this.Midx = "-1";
        }


        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { this.Close(); return; }

            txtConsigneeZipcode.MaxLength = 7;
            txtConsigneeAddrM.MaxLength = 150;
            txtConsigneeAddrD.MaxLength = 100;
            txtConsigneeTelno.MaxLength = 20;
            txtConsigneeHpno.MaxLength = 20;

            if (!this.LoadDataTable(this.Midx)) { this.Close(); return; }

            if (!this.RefreshData()) { this.Close(); return; }
            // Marks the freshly loaded row as unchanged, so only edits made after loading can make
            // it Modified.
            m_dtTable.Rows[0].AcceptChanges();
        }

        private void Window_Closing(object sender, CancelEventArgs e) {
            // Asks only when the dialog was not saved and a row exists; AssignData first copies
            // the boxes into the row so RowState reflects them. Answering No cancels the close and
            // skips saving the window settings.
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0) {
                if (this.AssignData()) {
                    if (m_dtTable.Rows[0].RowState == DataRowState.Modified) {
                        if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No) {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }


            //---- save user config
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnSave); e.Handled = true; }
        }


        /// <summary>
        /// Returns false for a non-numeric id, a null table or an empty result. Because only the
        /// parsed long is placed into the query, the text is limited to a number.
        /// </summary>
        private bool LoadDataTable(string _midx) {
            long midx;
            if (!long.TryParse(_midx, out midx)) { return false; }

            string sSql = "SELECT";
            sSql += " a.midx, a.midx_sale, a.consignee_name, a.consignee_zipcode,";
            sSql += " a.consignee_addr_m, a.consignee_addr_d, a.consignee_telno, a.consignee_hpno";
            sSql += " FROM zalletra_box_space_sale_m AS a";
            sSql += " WHERE";
            sSql += " a.midx = " + midx;
            m_dtTable = GVar.Db.GetDataTable(sSql);
            if (m_dtTable == null) { return false; }
            if (m_dtTable.Rows.Count == 0) { return false; }


            return true;
        }

        private bool RefreshData() {
            DataRow dtRow = m_dtTable.Rows[0];
            txtConsigneeName.Text = dtRow["consignee_name"].ToString();
            txtConsigneeTelno.Text = dtRow["consignee_telno"].ToString();
            txtConsigneeHpno.Text = dtRow["consignee_hpno"].ToString();
            txtConsigneeZipcode.Text = dtRow["consignee_zipcode"].ToString();
            txtConsigneeAddrM.Text = dtRow["consignee_addr_m"].ToString();
            txtConsigneeAddrD.Text = dtRow["consignee_addr_d"].ToString();
            return true;
        }

        /// <summary>
        /// The finder fills the zipcode and both address boxes.
        /// </summary>
        private void btnZipCode_Click(object sender, RoutedEventArgs e) {
            ZipCodeFinder.ShowDialog(txtConsigneeZipcode, txtConsigneeAddrM, txtConsigneeAddrD);
        }

        /// <summary>
        /// Enter in a non-empty, modified zipcode box opens the finder instead of moving focus; any
        /// other key goes to MyMoveFocus.
        /// </summary>
        private void txtConsigneeZipcode_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                if (txtConsigneeZipcode.Text != String.Empty && txtConsigneeZipcode.IsModified) {
                    e.Handled = true;
                    ZipCodeFinder.ShowDialog(txtConsigneeZipcode, txtConsigneeAddrM, txtConsigneeAddrD);
                    return;
                }
            }
            if (ControlsUtil.MyMoveFocus(sender, e, true)) { e.Handled = true; return; }
        }


        /// <summary>
        /// Always returns true, and the name column is not assigned, so name edits are neither
        /// saved nor counted as changes.
        /// </summary>
        private bool AssignData() {
            DataRow dtRow = m_dtTable.Rows[0];
            TableBase.ChangedAssign(dtRow, "consignee_zipcode", txtConsigneeZipcode.Text);
            TableBase.ChangedAssign(dtRow, "consignee_addr_m", txtConsigneeAddrM.Text);
            TableBase.ChangedAssign(dtRow, "consignee_addr_d", txtConsigneeAddrD.Text);
            TableBase.ChangedAssign(dtRow, "consignee_telno", txtConsigneeTelno.Text);
            TableBase.ChangedAssign(dtRow, "consignee_hpno", txtConsigneeHpno.Text);
            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e) {
            // Focus moves to Save before the text boxes are read.
            if (!btnSave.IsFocused) { btnSave.Focus(); }
            if (!this.AssignData()) { return; }

            if (!this.IsValid()) { return; }

            // A failed update shows a message and leaves the dialog open.
            if (!DbUpdate()) { System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL); return; }
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            // Setting DialogResult to true closes the dialog and makes Window_Closing skip the
            // unsaved-changes prompt.
            if (CallerHandler != null) { CallerHandler(m_dtTable.Rows[0]["midx_sale"].ToString(), SaveMode.EDIT); }

            //---- Dialog Result
            this.DialogResult = true;
        }

        /// <summary>
        /// Builds the SET list from the row through UpdateAppendA. The WHERE clause matches on
        /// midx_sale, not midx, and only where invoiceno_det_moto is empty, so zero affected rows,
        /// such as when that column is filled, counts as failure.
        /// </summary>
        private bool DbUpdate() {
            DataRow dtRow = m_dtTable.Rows[0];
            string sQuery;
            StringBuilder sbUpdate = new StringBuilder();

            //---- Main Table
            sQuery = "UPDATE zalletra_box_space_sale_m SET ";
            GVar.Db.UpdateAppendA(sbUpdate, dtRow, "consignee_zipcode");
            GVar.Db.UpdateAppendA(sbUpdate, dtRow, "consignee_addr_m");
            GVar.Db.UpdateAppendA(sbUpdate, dtRow, "consignee_addr_d");
            GVar.Db.UpdateAppendA(sbUpdate, dtRow, "consignee_telno");
            GVar.Db.UpdateAppendA(sbUpdate, dtRow, "consignee_hpno");
            sbUpdate.AppendFormat(" WHERE {0}={1} AND invoiceno_det_moto = ''", "midx_sale", dtRow["midx_sale"]);
            sQuery += sbUpdate.ToString();
            if (GVar.Db.ExecuteNonQuery(sQuery) <= 0) { return false; }


            return true;
        }

        /// <summary>
        /// Fields are checked in screen order; the first empty one stops validation.
        /// </summary>
        private bool IsValid() {
            if (!this.IsValidCaseRequired_Sub("우편번호", "consignee_zipcode", m_dtTable.Rows[0])) { return false; }
            if (!this.IsValidCaseRequired_Sub("주소동명", "consignee_addr_m", m_dtTable.Rows[0])) { return false; }
            if (!this.IsValidCaseRequired_Sub("주소번지", "consignee_addr_d", m_dtTable.Rows[0])) { return false; }
            if (!this.IsValidCaseRequired_Sub("전화번호", "consignee_telno", m_dtTable.Rows[0])) { return false; }
            if (!this.IsValidCaseRequired_Sub("휴대전화번호", "consignee_hpno", m_dtTable.Rows[0])) { return false; }

            return true;
        }

        /// <summary>
        /// The value is compared through ToString, so DBNull counts as empty too; the control bound
        /// to the field gets focus when it can take it.
        /// </summary>
        private bool IsValidCaseRequired_Sub(string _title, string _field, DataRow _dtRow) {
            if (_dtRow[_field].ToString() == string.Empty) {
                System.Windows.MessageBox.Show(string.Format(Properties.Resources.Str03986, _title));
                System.Windows.Controls.Control control = Modules.ControlsUtil.GetControlByFieldName(_field, this);
                if (control != null && control.Focusable) { control.Focus(); }
                return false;
            }
            return true;
        }

    }
}
