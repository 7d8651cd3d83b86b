/*
 * Shows the customer balance moves between two offices in a date range as an inline-edited grid,
 * and writes each edited row to the database as soon as it passes validation. After the window
 * renders, RefreshSheet loads the rows into m_dtTable and appends one blank entry row whose nidx
 * is -1. A finished cell edit runs through Grid_CellValueChanged, then IsValidInput, then
 * IsValidMove, then Save. Save inserts a new row or updates an existing one through m_dbObject.
 * After a successful insert it appends a fresh entry row, so the grid always ends with a blank row
 * to type into.
 */
using DevExpress.Xpf.Editors.Settings;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// OfficeXCustomerMoveBalanceManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OfficeXCustomerMoveBalanceManageUC : MdiChildCommon
    {
        #region - Declare -

        /// <summary>
        /// Per-user settings for this form, looked up by the class name; they are restored on load
        /// and stored on close through LoadedCommon and ClosingCommon.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Per-user grid settings, keyed by the form config's ID, so they can only be fetched once
        /// m_cfgForm exists.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Rows bound to the grid. It is null until the first query succeeds, and after that every
        /// refresh ends with one placeholder row whose nidx is -1.
        /// </summary>
        private DataTable m_dtTable = null;

        /// <summary>
        /// Runs the insert, update and delete statements for single move rows.
        /// </summary>
        private OfficeXCustomerMoveBalanceTable m_dbObject = null;

        #endregion - Declare -

        #region - Constructor -

        public OfficeXCustomerMoveBalanceManageUC()
        {
            InitializeComponent();

            // The order matters here because the grid config key comes from the form config.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dbObject = new OfficeXCustomerMoveBalanceTable(GVar.Db);
        }

        #endregion - Constructor -

        #region - Event -

        /// <summary>
        /// A failure in either the shared load step or control setup closes the window before any
        /// query runs.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// The first query waits until the content has rendered, so the grid and the date and
        /// customer filters are already initialised.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet();          
        }

        /// <summary>
        /// Stores the form settings and the grid column layout for the next time the window opens.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid.MjSaveLayout();
        }

        /// <summary>
        /// The function keys mirror the buttons: F4 deletes, F5 queries, F7 prints and F8 exports.
        /// Each one acts only when no modifier is held, so Ctrl, Shift or Alt combinations pass
        /// through untouched.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnDel);
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnQuery);
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnPrint);
                    break; 
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }

        /// <summary>
        /// Needs at least one selected row and a Yes answer, yet DataDelete removes only the
        /// focused row.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str04739);
                return;
            }

            MessageBoxResult ret = MsgBox.ShowYesNo(Properties.Resources.Str05946, "", false);
            if (ret == MessageBoxResult.No)
                return;

            this.Cursor = System.Windows.Input.Cursors.Wait;
            DataDelete();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            dataGrid.View.Focus();
        }

        /// <summary>
        /// Printing requires the print permission. The page header shows the title and the queried
        /// date range, and the page is landscape.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printInfo = new MjDataGridPrintContent();
            printInfo.Header.Title = this.Title;

            string centerText = string.Empty;
            centerText = Properties.Resources.Str00374 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
            printInfo.Header.CenterText = centerText;
            printInfo.IsLandscape = true;

            dataGrid.PrintDialog(printInfo);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid,
                false, "", false, false, false, true, false, false, "", "", false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// Opens the cell editor as soon as the grid view gets focus, so typing goes straight into
        /// the cell. It does nothing before the first load or when there are no rows.
        /// </summary>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null)
                return;

            if (m_dtTable.Rows.Count < 1)
                return;

            if (dataview.ActiveEditor == null)
                dataview.ShowEditor();
        }

        /// <summary>
        /// This handler is the save point for inline edits. A row that is still incomplete fails
        /// IsValidInput silently and stays unsaved until every field is filled, while a move larger
        /// than the available balance is reverted with a message.
        /// </summary>
        private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (!(dataGrid.GetRow(e.RowHandle) is DataRowView))
                return;

            // The old and new values are compared as text, so a value that is re-entered unchanged
            // triggers no save.
            if (e.OldValue.ToString() == e.Value.ToString())
                return;

            DataRow dtRow = (dataGrid.GetRow(e.RowHandle) as DataRowView).Row;

            #region - 필수 입력값 확인 -

            if (!IsValidInput(dtRow, e.RowHandle))
            {
                e.Handled = true;
                return;
            }

            #endregion - 필수 입력값 확인 -

            #region - 이동가능 확인 -

            if (!IsValidMove(dtRow))
            {
                RowRejectChanges(dtRow, e.RowHandle);
                MsgBox.ShowInformation(Properties.Resources.Str14170);
                e.Handled = true;
                return;
            }

            #endregion - 이동가능 확인 -

            // Reaching this line means the office codes, customer code and amount have all been
            // checked, so the only remaining checks are the date checks inside Save.
            Save(dtRow);
        }

        /// <summary>
        /// Only the Enter key in the two office-name columns and the customer-name column matters
        /// here.
        /// </summary>
        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            if (!(new string[] { "oname_o", "oname_i", "cname" }.Contains(dataGrid.CurrentColumn.FieldName)))
                return;

            string value = string.Empty, activeEditorValue = string.Empty;

            if (dataGrid.GetFocusedValue() != null)
                value = dataGrid.GetFocusedValue().ToString();

            if (dataGrid.View.ActiveEditor != null && dataGrid.View.ActiveEditor.EditValue != null)
                activeEditorValue = dataGrid.View.ActiveEditor.EditValue.ToString();

            #region - 기존대로 '팝업찾기' 모드로 전환 -

            // When both the cell and the editor are empty, the editor value is set to 1 and then
            // cleared. This makes it count as edited, so the lookup validation runs and opens the
            // find window with an empty search.
            if (value == string.Empty && activeEditorValue == string.Empty && dataGrid.View.ActiveEditor != null)
            {
                dataGrid.View.ActiveEditor.EditValue = 1;
                dataGrid.View.ActiveEditor.EditValue = string.Empty;
            }

            #endregion - 기존대로 '팝업찾기' 모드로 전환 -
        }

        /// <summary>
        /// A cleared date is not allowed: the editor is reset to today, and Save relies on this
        /// when it casts dealdate to DateTime.
        /// </summary>
        private void Dealdate_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (e.Value == null || e.Value.ToString() == string.Empty)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str04973, GMod.GetApplicationProductName());
                dataGrid.View.ActiveEditor.EditValue = DateTime.Today;
                e.Handled = true;
            }
        }

        /// <summary>
        /// The typed text becomes the search for the office find window. If the window is
        /// cancelled, the edit is dropped, and after Enter the focus stays on the cell.
        /// </summary>
        private void Oname_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (!(e.Row is DataRowView))
                return;

            string findString = (e.Value == null ? string.Empty : e.Value.ToString());
            FindWindowParamsBase param = new OfficesFindWindow.Params(findString);

            DataRow dataRow = TableBase.ShowFindWindow(new OfficesTable.DataFind(), param, Window.GetWindow(this));
            if (dataRow == null)
            {
                this.dataGrid.View.HideEditor();
                if (dataGrid.IsEnterKeyPressed)
                    dataGrid.StayCurrentCell(e);
                e.Handled = true;
                return;
            }

            // The name column maps to its code column, so oname_o becomes ocode_o and oname_i
            // becomes ocode_i. The editor shows the company name, and the code is written into the
            // row before the value-changed handler reads it.
            string fieldName = e.Column.FieldName.Replace("name", "code");
            dataGrid.View.ActiveEditor.EditValue = dataRow["comp_name"];
            (e.Row as DataRowView).Row[fieldName] = dataRow["code"];
        }

        /// <summary>
        /// Works like Oname_Validate, but searches customers restricted by IsOnlyCustShare; cname
        /// maps to ccode.
        /// </summary>
        private void Cname_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (!(e.Row is DataRowView))
                return;

            string findString = (e.Value == null ? string.Empty : e.Value.ToString());
            CustomersFindWindow.Params param = new CustomersFindWindow.Params(findString);
            param.IsOnlyCustShare = true;

            DataRow dataRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), param, Window.GetWindow(this));
            if (dataRow == null)
            {
                this.dataGrid.View.HideEditor();
                if (dataGrid.IsEnterKeyPressed)
                    dataGrid.StayCurrentCell(e);
                e.Handled = true;
                return;
            }

            string fieldName = e.Column.FieldName.Replace("name", "code");
            dataGrid.View.ActiveEditor.EditValue = dataRow["comp_name"];
            (e.Row as DataRowView).Row[fieldName] = dataRow["code"];
        }

        /// <summary>
        /// A blank amount or a literal "0" drops the edit, so the row keeps its previous amount.
        /// </summary>
        private void Val_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (e.Value == null || e.Value.ToString() == string.Empty || e.Value.ToString() == "0")
            {
                this.dataGrid.View.HideEditor();
                if (dataGrid.IsEnterKeyPressed)
                    dataGrid.StayCurrentCell(e);
                e.Handled = true;
            }
        }        

        /// <summary>
        /// The work is queued on the dispatcher, so CellButtonClick runs after the button click has
        /// finished processing.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        /**
         * CellButton 클릭시 발생되는 이벤트.
         */
        private void CellButtonClick()
        {
            // The cell's button clears the editor value, toggling through 1 when it is already
            // empty so the change registers. It then closes and reopens the editor, which commits
            // the empty value and brings up the find window.
            if (dataGrid.View.ActiveEditor == null)
                return;

            if (dataGrid.View.ActiveEditor.EditValue == null || dataGrid.View.ActiveEditor.EditValue.ToString() == string.Empty)
                dataGrid.View.ActiveEditor.EditValue = 1;
            dataGrid.View.ActiveEditor.EditValue = string.Empty;

            dataGrid.View.CloseEditor();
            dataGrid.View.ShowEditor();
        }

        #endregion - Event -

        #region - Methods -

        #region 초기화

        /// <summary>
        /// The value-type combo lists only "pt", so new rows can only move that balance. Loaded
        /// rows may still show arrear or recvbl.
        /// </summary>
        private bool InitControls()
        {
            this.dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            List<KeyValuePair<string, string>> sourceColValType =
                new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("pt", Properties.Resources.Str01755)
                };
            this.cmbColValType.ItemsSource = sourceColValType;

            // The amount column uses the configured price decimal places.
            this.dataGrid.SetColumnTypeNumber("val", GVar.ConfigDB.OptPriceDecNum, true);

            // The customer filter accepts several customers, which fills ResultMutiCode in
            // RefreshSheet.
            CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
            param.IsAllowMultiSelect = true;
            this.fbCustomer.Parms = param;                    

            return true;
        }

        #endregion 초기화

        #region 조회

        private void RefreshSheet()
        {
            string query = string.Empty;
            query += "SELECT m.nidx, m.dealdate, m.ocode_o, oo.comp_name AS oname_o, m.ocode_i, oi.comp_name AS oname_i, m.ccode, c.comp_name AS cname";
            // Each row stores its amount in one of three columns. valtype names the first non-zero
            // column, checked in the order arrear, recvbl, pt, and val is the total of all three;
            // for example arrear 0, recvbl 300 and pt 0 give valtype recvbl and val 300.
            query += ", CASE WHEN m.arrear > 0 THEN 'arrear' WHEN m.recvbl > 0 THEN 'recvbl' ELSE 'pt' END AS valtype";
            query += ", m.arrear + m.recvbl + m.pt AS val";
            query += ", m.arrear, m.recvbl, m.pt";
            query += ", m.remarks";
            query += ", m.data_created, m.data_creator, m.data_updated, m.data_updater";

            query += " FROM (((office_x_customer_move_balance AS m";
            query += " INNER JOIN customers AS c ON (c.code = m.ccode))";
            query += " INNER JOIN offices AS oo ON (oo.code = m.ocode_o))";
            query += " INNER JOIN offices AS oi ON (oi.code = m.ocode_i))";

            query += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            // A multi-customer result is appended directly after "m.ccode", so it carries its own
            // operator, whereas a single code is compared with "=".
            if (!string.IsNullOrEmpty(fbCustomer.ResultMutiCode))
            {
                query += " AND m.ccode " + fbCustomer.ResultMutiCode;
            }
            else if (!string.IsNullOrEmpty(fbCustomer.Code))
            {
                query += " AND m.ccode = " + fbCustomer.Code;
            }

            // When the query fails, the error is reported and the previous table stays bound to
            // the grid.
            try
            {
                m_dtTable = GVar.Db.GetDataTable(query, true, false);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            if (m_dtTable.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);            

            // The entry row is added even when the result is empty, so the user can always type a
            // new move.
            AddEmptyRow();

            // nidx becomes the primary key and is then allowed to be null, since new rows start as
            // -1 placeholders until they are saved.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "nidx");
            m_dtTable.Columns["nidx"].AllowDBNull = true;            
            this.dataGrid.ItemsSource = m_dtTable;
        }

        #endregion 조회

        #region 삭제

        /// <summary>
        /// Works only on the focused row, which must be bound to a DataRowView.
        /// </summary>
        private void DataDelete()
        {
            if (!(dataGrid.GetFocusedRow() is DataRowView))
                return;

            DataRow dataRow = (dataGrid.GetFocusedRow() as DataRowView).Row;

            string nIdx = dataRow["nidx"].ToString();

            // A placeholder row with nidx -1 was never stored, so it is removed locally only. A
            // stored row is removed from the table only after the database delete succeeds.
            if (nIdx != "-1" && !m_dbObject.DeleteRow(nIdx))
                return;
            m_dtTable.Rows.Remove(dataRow);
            // Deleting the last row adds a new entry row, so the grid never ends up empty.
            if (m_dtTable.Rows.Count == 0)
                AddEmptyRow();

            dataGrid.RefreshData();
        }

        #endregion 삭제

        #region 조건 확인

        /// <summary>
        /// A -1 office or customer code is the placeholder default, meaning the field has not been
        /// chosen yet. Returning false for those values, or for a zero amount, leaves the row
        /// quietly unsaved.
        /// </summary>
        private bool IsValidInput(DataRow _dtRow, int _rowHandle)
        {
            int occode_o = GMod.ConvertToInt(_dtRow["ocode_o"]);
            if (occode_o == -1)
                return false;

            int occode_i = GMod.ConvertToInt(_dtRow["ocode_i"]);
            if (occode_i == -1)
                return false;

            // Moving a balance to the same office it comes from is reverted, the editor is hidden
            // and a message is shown.
            if (occode_o == occode_i)
            {
                if (this.dataGrid.View.ActiveEditor != null)
                    this.dataGrid.View.HideEditor();
                RowRejectChanges(_dtRow, _rowHandle);
                MsgBox.ShowInformation(Properties.Resources.Str14171);
                return false;
            }

            int ccode = GMod.ConvertToInt(_dtRow["ccode"]);
            if (ccode == -1)
                return false;

            double val = GMod.ConvertToDouble(_dtRow["val"]);
            if (val == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Reads the current balance of the column named by valtype for this customer at the source
        /// office, from cur_arrear, cur_recvbl or cur_pt. It rejects the move when no balance row
        /// exists or when the balance is smaller than val.
        /// </summary>
        private bool IsValidMove(DataRow _dtRow)
        {
            string valTypeColName = _dtRow["valtype"].ToString();
            int occode_o = GMod.ConvertToInt(_dtRow["ocode_o"]);
            int ccode = GMod.ConvertToInt(_dtRow["ccode"]);
            double val = GMod.ConvertToDouble(_dtRow["val"]);
            
            // valtype supplies part of the column name, so it must be one of arrear, recvbl or pt.
            string sql = "SELECT cur_" + valTypeColName + " AS " + valTypeColName;
            sql += " FROM office_x_customer_current_balance";
            sql += string.Format(" WHERE ccode = {0} AND ocode = {1}", ccode, occode_o);

            DataRow dtRow = GVar.Db.GetDataRow(sql);
            if (dtRow == null)
                return false;
            
            double cur = GMod.ConvertToDouble(dtRow[valTypeColName]);

            // An already stored row is judged as a replacement for its stored version. For
            // example, with a current balance of 100, a stored move of 40 from the same source
            // office raises the limit to 140. If the stored move delivered 40 into that office,
            // the limit drops to 60.
            int nidx = GMod.ConvertToInt(_dtRow["nidx"]);
            if (nidx != -1)
            {
                DataRow dr = GVar.Db.GetDataRow("office_x_customer_move_balance", "nidx", nidx.ToString(), true);
                if (dr != null)
                {
                    int preOCode_o = GMod.ConvertToInt(dr["ocode_o"]);
                    int preOCode_i = GMod.ConvertToInt(dr["ocode_i"]);
                    if (GMod.ConvertToInt(dr["ccode"]) == ccode)
                    {
                        if (preOCode_o == occode_o)
                            cur += GMod.ConvertToDouble(dr[valTypeColName]);
                        else if (preOCode_i == occode_o)
                            cur -= GMod.ConvertToDouble(dr[valTypeColName]);
                    }
                }
            }

            // Equal amounts pass, so the whole balance can be moved.
            if (cur < val)
                return false;

            return true;
        }

        #endregion 조건 확인

        #region 빈 줄 추가/삭제

        /// <summary>
        /// Adds a placeholder row whose -1 codes and zero amounts mean "not entered". With _index
        /// -1 it is appended; otherwise it is inserted at that position. The grid refresh is
        /// deferred until EndDataUpdate.
        /// </summary>
        private DataRow AddEmptyRow(int _index = -1)
        {
            dataGrid.BeginDataUpdate();

            DataRow emptyRow = m_dtTable.NewRow();
            if (_index == -1)
                m_dtTable.Rows.Add(emptyRow);
            else
                m_dtTable.Rows.InsertAt(emptyRow, _index);       

            emptyRow["nidx"] = -1;
            emptyRow["dealdate"] = DateTime.Now;
            emptyRow["ocode_o"] = -1;
            emptyRow["ocode_i"] = -1;            
            emptyRow["ccode"] = -1;
            emptyRow["valtype"] = "pt";
            emptyRow["val"] = 0;
            emptyRow["arrear"] = 0;
            emptyRow["recvbl"] = 0;
            emptyRow["pt"] = 0;
            emptyRow["remarks"] = string.Empty;

            // The row is already counted in Rows, so Rows[Count-2] is the row before the last one.
            // When the new row is appended, that is the previous final row. Its date, offices,
            // customer and value type are copied to speed up repeated entry, but the amount and
            // remarks are not.
            if (m_dtTable.Rows.Count > 1)
            {
                emptyRow["dealdate"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["dealdate"];
                emptyRow["ocode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["ocode_o"];
                emptyRow["oname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["oname_o"];
                emptyRow["ocode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["ocode_i"];
                emptyRow["oname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["oname_i"];
                emptyRow["cname"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["cname"];
                emptyRow["ccode"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["ccode"];
                emptyRow["valtype"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["valtype"];
            }

            dataGrid.EndDataUpdate();            
            return emptyRow;
        }

        #endregion 빈 줄 추가/삭제                

        #region 작업 후 처리

        /// <summary>
        /// Returns whether DateTime.TryParse accepts the string.
        /// </summary>
        private bool IsDate(string date)
        {
            DateTime temp;
            if (DateTime.TryParse(date, out temp))
                return true;
            return false;
        }        

        private bool Save(DataRow _dtRow)
        {
            // Dealdate_Validate keeps this cell non-empty, so the cast has a date to convert.
            DateTime dealdate = (DateTime)_dtRow["dealdate"];

            // 올바르지 않은 날짜 형식 체크
            if (!IsDate(dealdate.ToString("yyyy-MM-dd")))
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str04719, GMod.GetApplicationProductName());
                return false;
            }

            // 마감보다 이전 날짜 체크                    
            if (DateTime.Compare(dealdate, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return false;
            }

            bool ret = false;

            // Dates on or before the last closing date are refused above, including the closing
            // day itself. Here val is put back into the single column named by valtype, which
            // reverses the split that RefreshSheet made; for example valtype pt with val 250 gives
            // pt 250, arrear 0 and recvbl 0.
            _dtRow["arrear"] = 0;
            _dtRow["recvbl"] = 0;
            _dtRow["pt"] = 0;
            _dtRow[_dtRow["valtype"].ToString()] = _dtRow["val"];

            // A row still in the Added state has never been stored, so it is inserted; any other
            // row is updated by its nidx.
            if (_dtRow.RowState == DataRowState.Added)
            {
                ret = m_dbObject.InsertRow(_dtRow);
                if (ret)
                    AddEmptyRow();
            }
            else
                ret = m_dbObject.UpdateRow(_dtRow);

            return ret;
        }

        /// <summary>
        /// Rejecting an Added row removes it from the table, so a new placeholder is put back at
        /// the same list position, or appended if the row was last, and the focus moves next to it.
        /// Rejecting any other row restores its last accepted values.
        /// </summary>
        private void RowRejectChanges(DataRow dtRow, int _rowHandle)
        {
            if (dtRow.RowState == DataRowState.Added)
            {
                // The list index is read before RejectChanges, because the rejected row disappears
                // from the table and the handle would no longer map to it.
                int index = dataGrid.GetListIndexByRowHandle(_rowHandle);
                if (index == m_dtTable.Rows.Count - 1)
                    index = -1;
                dtRow.RejectChanges();

                dataGrid.UnselectAll();
                AddEmptyRow(index);
                if(index == -1)
                    dataview.MoveNextRow();
                else
                    dataview.MovePrevRow();
            }            
            else
                dtRow.RejectChanges();
        }

        #endregion 작업 후 처리

        #endregion - Methods -
    }
}
