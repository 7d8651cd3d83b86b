/*
 * Lists the order exceptions recorded for one PlayAuto key and lets the user cancel selected ones
 * by deleting them from the exception table. RefreshSheet builds a query filtered by that key, the
 * date range and an optional order-number fragment, then binds the result to the grid. Deleting
 * counts successes, gathers failures into an error table shown in a separate dialog, and sets
 * m_bDel_YN once any row is deleted. Save closes the window with DialogResult true.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using WForm = MjWpfForms;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main
{
    public partial class PlayAuto20OrderExceptionWindow : Window
    {
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        private DataTable m_dtTable;
        private DataTable m_dtTable_Err;

        /// <summary>
        /// Must be set before the window loads, because the first RefreshSheet filters by it. If
        /// never set, it stays 0.
        /// </summary>
        public int m_PlayAutoKey;

        private ModPlayAuto20 m_ModPlayAuto20;

        /// <summary>
        /// Public flag that PlayAuto20_Exception_Cancel sets after each successful delete. It is
        /// never reset in this window.
        /// </summary>
        public bool m_bDel_YN;
        
        public PlayAuto20OrderExceptionWindow() {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so the grid layout is stored per
            // window.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dtTable_Err = null;
            m_ModPlayAuto20 = ModPlayAuto20.Instance;
        }

        #region Event Handlers

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                Close();
                return;
            }

            InitSpread();
            InitControls();
        }

        private void InitSpread() {
            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            GMod.WindowClosingCommon(this, m_cfgForm);

            //Spread 저장
            dataGrid.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
        #endregion Event Handlers

        #region Functions
        private void btnSave_Click(object sender, RoutedEventArgs e) {

            if (!IsChanged()) {
                MsgBox.ShowInformation(Properties.Resources.Str00813); //변경된 사항이 없습니다!
                return;
            }

            if (!SaveSettings())
                return;

            WForm.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            DialogResult = true;
        }

        private bool InitControls() {

            this.Cursor = Cursors.Wait;

            LoadSettings();
            // Works on a copy of the module's empty error table, so clearing it or adding rows
            // here leaves the module's table alone.
            m_dtTable_Err = m_ModPlayAuto20.GetSLErrEmptyTable().Copy();
            this.Cursor = Cursors.Arrow;

            return true;
        }

        private void LoadSettings() {

            RefreshSheet();
        }

        private bool IsChanged() {
            bool ret = true;
            return ret;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings() {

            if (!IsValid())
                return false;

            return true;
        }

        private void RefreshSheet() {

            string strSQL = GetSqlSelect();

            string strAddSQL = string.Empty;
            // The key filter is always added, so strAddSQL is never empty and the check below
            // always passes.
            strAddSQL += string.Format(" AND a.pt_kcode = {0}", this.m_PlayAutoKey);
            // DATE() drops the time, so whole days are included at both ends of the range. Both
            // bounds come from the picker's two texts, passed through AddSlashes.
            strAddSQL += string.Format(" AND DATE(a.data_created) BETWEEN '{0}' AND '{1}'", GVar.Db.AddSlashes(this.dtpDate.Text1), GVar.Db.AddSlashes(this.dtpDate.Text2));
            if (this.txtOrderId.Text != "")
            {
                // The typed order number matches anywhere inside ord_no.
                strAddSQL += string.Format(" AND a.ord_no LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtOrderId.Text));
            }
            if (string.Empty != strAddSQL)
            {
                // Substring(4) removes the leading " AND" so the first condition follows WHERE
                // directly. For example, " AND a.pt_kcode = 5 AND ..." becomes " WHERE a.pt_kcode
                // = 5 AND ...".
                strSQL += " WHERE" + strAddSQL.Substring(4);
            }

            strSQL += " ORDER BY a.ord_no";

            if (m_dtTable != null)
            {
                // The previous table is disposed before a new one replaces it as the grid source.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(strSQL, true, false);

            GVar.Db.CreateTablePrimaryKey(m_dtTable, "uniq");

            dataGrid.ItemsSource = m_dtTable;

        }

        private string GetSqlSelect()
        {
            string strSQL = string.Empty;
            strSQL += "";
            strSQL += "SELECT a.pt_kcode, a.uniq, a.ord_no, a.data_created, b.name";
            strSQL += " FROM playauto20_exception AS a";
            // The INNER JOIN keeps only exceptions whose creator code matches an employee row.
            strSQL += " INNER JOIN employees AS b ON a.data_creator=b.code";            

            return strSQL;
        }

        private void txtOrderId_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the order-number box runs the query again with the current
            // filters.
            if (e.Key == Key.Enter)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet();
                this.Cursor = Cursors.Arrow;

                if (m_dtTable == null)
                {
                    txtOrderId.Focus();
                    return;
                }
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {

            int iCount = 0;
            int iCountSuccess = 0;

            WForm.ProgressDialog progressDialog = new WForm.ProgressDialog();
            // The progress maximum is the number of selected rows. Each row advances it once,
            // whether or not its delete succeeds.
            progressDialog.Show(this.Owner, "처리제외 취소중...", double.Parse(this.dataGrid.SelectedItems.Count.ToString()));

            // Failures from an earlier run are cleared, so the error dialog lists only this run's
            // failures.
            m_dtTable_Err.Clear();

            if (this.dataGrid.SelectedItems.Count > 0)
            {
                foreach (object objSelect in this.dataGrid.SelectedItems)
                {
                    DataRow nRow = ((System.Data.DataRowView)objSelect).Row;

                    progressDialog.Increase();

                    iCount++;

                    // The window's key, uniq and ord_no together identify the row. A delete that
                    // affects no rows counts as a failure.
                    if (this.PlayAuto20_Exception_Cancel(nRow["uniq"].ToString(), nRow["ord_no"].ToString())==true)
                    {
                        iCountSuccess++;
                    }
                    else
                    {
                        SetErrDataTable(nRow, "제외취소에 실패했습니다!");
                    }
                }
            }

            progressDialog.Close();

            if (m_dtTable_Err != null)
            {
                // If any row failed, the summary goes to the error dialog; otherwise it appears
                // briefly as a floating message.
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + iCount.ToString() + "건 중 " + iCountSuccess.ToString() + "건 성공");
                }
                else
                {
                    WForm.FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + iCountSuccess.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                WForm.FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + iCountSuccess.ToString() + "건 성공", this, false, 1000);
            }

            if (iCountSuccess > 0)
            {
                // The grid is reloaded only when at least one row was actually deleted.
                RefreshSheet();
            }

            dataGrid.Focus();

        }

        private bool PlayAuto20_Exception_Cancel(string _uniq, string _ord_no)
        {
            string strSQL = "";
            strSQL += "DELETE FROM playauto20_exception";
            strSQL += " WHERE pt_kcode=" + this.m_PlayAutoKey.ToString();
            strSQL += string.Format(" AND uniq='{0}'", GVar.Db.AddSlashes(_uniq));
            strSQL += string.Format(" AND ord_no='{0}'", GVar.Db.AddSlashes(_ord_no));

            // Success depends only on the affected-row count being greater than zero.
            if (GVar.Db.ExecuteNonQuerySilent(strSQL) > 0)
            {
                m_bDel_YN = true;
                return true;
            }

            return false;
        }

        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow cRow = this.m_dtTable_Err.NewRow();

            // The error table's midx column receives the order number.
            cRow["midx"] = _nRow["ord_no"].ToString();
            cRow["msg"] = _sMsg;

            this.m_dtTable_Err.Rows.Add(cRow);
        }

        private void ShowErrDataTable(string _sMsg)
        {
            // Gives the dialog the error table and the summary text, makes this window's owner its
            // owner, and blocks until the dialog closes.
            SLinkerErrDialog sLinkerErrDialog = new SLinkerErrDialog(3);
            sLinkerErrDialog.m_dtTable = this.m_dtTable_Err;
            sLinkerErrDialog.m_TotalMsg = _sMsg;
            sLinkerErrDialog.Owner = this.Owner;
            sLinkerErrDialog.ShowDialog();
        }

        #endregion Functions
    }
}
