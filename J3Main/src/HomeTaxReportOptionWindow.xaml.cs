/*
 * Edits the mapping between rows of customers_h_sync and registered customers of company m_Ocode,
 * and holds one check box setting. RefreshSheet loads a union of unmapped sync rows (type 0) and
 * stored mappings from customers_h_sync2 (type 1) into m_dtTable, which is the grid's item source.
 * Editing the customer name or business number cell writes that row to the database at once
 * through RecSave_Order, and the delete button removes the selected rows through Del. Each
 * successful write sets m_ChangeYn, which IsChanged reports to the save button together with the
 * check box state.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using MjWpfForms;
using J3Main.Properties;
using DevExpress.Data;
using MjWpfControls;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;


namespace J3Main {
    public partial class HomeTaxReportOptionWindow : Window {
        OptionWindowHelper m_helper;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        DataTable m_dtTable;
        /// <summary>
        /// Set to true after any successful database write in RecSave_Order or Del and never reset,
        /// so after one grid edit the window always counts as changed.
        /// </summary>
        bool m_ChangeYn;

        /// <summary>
        /// Must be set before the window loads, because the first RefreshSheet restricts
        /// customers.ocode to it and the cell finder filters by it.
        /// </summary>
        public int m_Ocode { get; set; }         // 자사코드

        public HomeTaxReportOptionWindow(IConfigManager _cfgForm) {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_ChangeYn = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if(!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                Close();
                return;
            }

            // The header finder starts with an empty search in buy mode; its Code is then used as
            // a ccode filter in RefreshSheet.
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
            parms.BizMode = BizMode.BUY;
            fbCustomer.Parms = parms;

            // The grid is styled before InitControls loads data into it.
            InitSpread();
            InitControls();
        }

        private void InitSpread() {
            dataGrid.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Shortcuts act only when no modifier key is held, and only then mark the key handled;
            // F3 is matched but does nothing and stays unhandled.
            switch(e.Key) {
                case Key.F2:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnSave);

                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    break;
                case Key.F4:     // 삭제
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnDel);

                        e.Handled = true;
                    }
                    break;
                case Key.F5:    // 조회
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnQuery);

                        e.Handled = true;
                    }
                    break;
            }
        }

        // 저장 =======================================================================================
        private void btnSave_Click(object sender, RoutedEventArgs e) {
            // With no grid edit and an unchanged check box, the user only gets a notice and the
            // window stays open.
            if(!IsChanged()) {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if(!SaveSettings())
                return;

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            // Setting DialogResult closes the modal window with true after the save message.
            DialogResult = true;
        }

        bool InitControls() {
            Cursor = Cursors.Wait;

            LoadSettings();

            Cursor = Cursors.Arrow;

            return true;
        }

        void LoadSettings() {
            RefreshSheet();
            
            m_helper.LoadSettingCheckBox(chkProductNoMatch, "국세청홈텍스자료조회(매입)_임의상품처리");
        }

        /// <summary>
        /// Tag is cast to bool and compared with the current check state; any database write from
        /// the grid counts as a change even when the check box is untouched.
        /// </summary>
        bool IsChanged() {
            if (m_ChangeYn) {
                return true;
            }
            if (((bool)chkProductNoMatch.Tag) != chkProductNoMatch.IsChecked) {
                return true;
            }
            return false;
        }

        bool IsValid() {
            return true;
        }

        bool SaveSettings() {
            if(!IsValid())
                return false;
            
            m_helper.SaveSettingCheckBox(chkProductNoMatch, "국세청홈텍스자료조회(매입)_임의상품처리");

            return true;
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a quoted literal; for
        /// example a'b\c becomes a''b\\c, and null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string _sValue) {
            if(_sValue == null)
                return string.Empty;

            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            Cursor = Cursors.Wait;
            RefreshSheet();
            Cursor = Cursors.Arrow;
        }

        private void RefreshSheet() {
            string strSQL = GetSqlSelect();
            string strWhere = string.Empty;

            if(txtCustName.Text != "") {
                strWhere += string.Format(" AND custname LIKE '%{0}%'", EscapeSql(txtCustName.Text));
            }

            if(fbCustomer.Code != "") {
                strWhere += string.Format(" AND ccode = {0}", fbCustomer.Code);
            }

            // Every filter adds a clause that starts with " AND"; Substring(4) drops the first
            // one, so a lone customer filter of 7 gives " WHERE ccode = 7".
            if(strWhere != string.Empty) {
                strSQL += " WHERE"+ strWhere.Substring(4);
            }

            strSQL += " ORDER BY custname";

            // The previous table is disposed before the new one replaces it as the grid's source.
            if(m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(strSQL);
            dataGrid.ItemsSource = m_dtTable;
        }

        private string GetSqlSelect() {
            string strSQL = string.Empty;

            // The first branch gives type 0 rows: sync entries whose ccode has no row in
            // customers_h_sync2, with an empty comp_sn and midx -1. The second gives type 1 rows
            // from customers_h_sync2 with their midx. Both keep the customer's registered business
            // number as comp_sn_c and join only customers of m_Ocode. The outer wrapper lets
            // RefreshSheet add WHERE and ORDER BY on the combined rows.
            strSQL  = "SELECT * FROM (";
            strSQL += "SELECT b.code, a.ccode, a.custname, b.code1, b.comp_name, '' AS comp_sn, 0 AS type, -1 AS midx, b.comp_sn AS comp_sn_c";
            strSQL += " FROM customers_h_sync AS a";
            strSQL += " INNER JOIN customers AS b ON a.ccode = b.code AND b.ocode = "+ m_Ocode;
            strSQL += " LEFT JOIN customers_h_sync2 AS c ON a.ccode = c.ccode WHERE c.midx IS NULL";
            strSQL += " UNION ALL";
            strSQL += " SELECT b.code, a.ccode, a.custname, b.code1, b.comp_name, a.comp_sn, 1 AS type, a.midx, b.comp_sn AS comp_sn_c";
            strSQL += " FROM customers_h_sync2 AS a";
            strSQL += " INNER JOIN customers AS b ON a.ccode = b.code AND b.ocode = "+ m_Ocode;
            strSQL += " ) as A";

            return strSQL;
        }

        private void txtCustName_KeyDown(object sender, KeyEventArgs e) {
            if(e.Key == Key.Enter) {
                Cursor = Cursors.Wait;
                RefreshSheet();
                Cursor = Cursors.Arrow;

                if(this.m_dtTable == null) {
                    txtCustName.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// A finder result reloads the grid whether or not the search succeeded.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ) {
            Cursor = Cursors.Wait;
            RefreshSheet();
            Cursor = Cursors.Arrow;
        }

        private void dataGrid_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e) {
            // iRowCount is the index of the last data row. When that row takes part in a
            // comparison, the sign flips with SortOrder so the row stays at one end in both
            // directions. All other pairs fall back to the default comparison because Handled is
            // reset to false.
            int iRowCount = m_dtTable.Rows.Count - 1;

            e.Handled = true;
            if(e.ListSourceRowIndex1 == iRowCount)
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1;
            else if(e.ListSourceRowIndex2 == iRowCount)
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1;
            else
                e.Handled = false;
        }

        //구매처코드
        private void GridColumnCname_Validate1(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e) {
            // Opens the customer finder, seeded with the typed text, in buy mode with single
            // select and adding new allowed, limited to company m_Ocode.
            var parms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            parms.IsAllowAddNew = true;
            parms.IsAllowMultiSelect = false;
            parms.Ocode = m_Ocode;
            parms.BizMode = BizMode.BUY;

            DataRow row = CustomersTable.ShowFindWindow(new CustomersTable.DataFind(), parms, Window.GetWindow(this));

            // A picked customer fills the name editor and copies its code and code1 into the
            // focused row.
            if(row != null) {
                dataGrid.View.ActiveEditor.EditValue = row["comp_name"];
                dataGrid.SetFocusedRowCellValue("ccode", row["code"]);
                dataGrid.SetFocusedRowCellValue("code1", row["code1"]);
            } else {
                // When nothing is picked, the edit is dropped; after Enter, the focus stays in the
                // same cell.
                dataGrid.View.HideEditor();

                if(this.dataGrid.IsEnterKeyPressed)
                    this.dataGrid.StayCurrentCell(e);
            }
        }

        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e) {
            if(e.Key != Key.Enter)  // 엔터키 아니면 무시
                return;

            // 거래처명 칼럼에서만 작동
            if(!new string[] { "comp_name" }.Contains(dataGrid.CurrentColumn.FieldName))
                return;

            string focusedValue = string.Empty;
            string editorValue = string.Empty;

            if(dataGrid.GetFocusedValue() != null)
                focusedValue = dataGrid.GetFocusedValue().ToString();
            if(dataGrid.View.ActiveEditor != null && dataGrid.View.ActiveEditor.EditValue != null)
                editorValue = dataGrid.View.ActiveEditor.EditValue.ToString();

            // When the name cell and its editor are both empty, the editor value is set to 1 and
            // then back to empty, so the editor goes through a change while its final value stays
            // empty.
            if(focusedValue == string.Empty && editorValue == string.Empty && dataGrid.View.ActiveEditor != null) {
                dataGrid.View.ActiveEditor.EditValue = 1;
                dataGrid.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e) {
            // 이전 값과 같으면 무시
            if(e.OldValue == e.Value)
                return;
            
            if(e.Column.FieldName != "comp_name" && e.Column.FieldName != "comp_sn")    // 해당 칼럼이 아니면 무시
                return;

            // A business number that differs from the customer's registered one needs a Yes before
            // saving; No returns without writing to the database.
            DataRowView drFocused = dataGrid.GetRow(e.RowHandle) as DataRowView;
            if(drFocused["comp_sn"].ToString() != drFocused["comp_sn_c"].ToString()) {
                if(MsgBox.ShowYesNo("거래처에 등록된 사업자번호와 다릅니다. 정말 등록하시겠습니까?", "확인") == MessageBoxResult.No)
                    return;
            }

            // The row handle is turned into a list index, which addresses the same row in
            // m_dtTable because that table is the grid's item source.
            if(RecSave_Order(dataGrid.GetListIndexByRowHandle(e.RowHandle))) {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);

                dataview.MoveNextRow();

                dataGrid.View.Focus();
            } else {
                MjWpfForms.FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false, 1000);

                // After a failed write the grid is reloaded from the database, which drops the
                // unsaved cell value.
                Cursor = Cursors.Wait;
                RefreshSheet();
                Cursor = Cursors.Arrow;
            }
        }

        bool RecSave_Order(int _iRow) {
            string strSQL = string.Empty;
            DataRow dr = m_dtTable.Rows[_iRow];

            // Type 0 rows have no mapping yet, so a new customers_h_sync2 row is inserted; type 1
            // rows update their existing mapping by midx.
            if(dr["type"].ToString().Equals("0")) {
                strSQL = "INSERT INTO customers_h_sync2";
                strSQL += " (ccode, custname, comp_sn)";
                strSQL += " VALUE ("+dr["ccode"] +", '"+EscapeSql(dr["custname"].ToString()) +"', '"+EscapeSql(dr["comp_sn"].ToString()) +"')";

                if(GVar.Db.ExecuteNonQuerySilent(strSQL) < 0)
                    return false;

                // Only a positive id is copied back; the row then becomes type 1, so a later edit
                // of the same row runs the UPDATE branch against the new midx.
                int iNewIdx = GVar.Db.GetLastInsertID();
                if(iNewIdx > 0) {
                    dr["midx"] = iNewIdx;
                    dr["type"] = 1;
                }
            } else {
                strSQL = "UPDATE customers_h_sync2 SET";
                strSQL += " ccode = "+ dr["ccode"];
                strSQL += " , comp_sn = '"+ EscapeSql(dr["comp_sn"].ToString()) +"'";
                strSQL += " WHERE ";
                strSQL += " midx = "+ dr["midx"];

                if(GVar.Db.ExecuteNonQuerySilent(strSQL) < 0)
                    return false;
            }

            // Reached only after a successful write, so IsChanged reports true from here on.
            m_ChangeYn = true;
            return true;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e) {
            // Nothing happens without a selection apart from the message.
            if (dataGrid.SelectedItems.Count == 0) {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", J3Main.Properties.Resources.Str01055);
                return;
            }

            Cursor = Cursors.Wait;
            DeleteOrderMain();
            Cursor = Cursors.Arrow;

            dataGrid.View.Focus();
        }

        //삭제
        bool DeleteOrderMain() {
            bool blnReturn = true;
            string strCode = string.Empty;
            string strCname = string.Empty;

            if(MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No)
                return false;

            int iCcode;
            int iType;
            int midx;

            // The progress range is the number of selected rows, and the bar advances once per row
            // before it is deleted.
            double iBarRange = double.Parse(dataGrid.SelectedItems.Count.ToString());
            ProgressDialog fm = new ProgressDialog();
            fm.Show(Owner, "매핑삭제중...", iBarRange);

            foreach(DataRowView dr in dataGrid.SelectedItems) {
                strCname = dr.Row["custname"].ToString();

                iCcode = int.Parse(dr.Row["ccode"].ToString());
                iType = int.Parse(dr.Row["type"].ToString());
                // Type 0 rows carry midx -1 from the query, so this parse still succeeds, and Del
                // ignores the value for them.
                midx = int.Parse(dr.Row["midx"].ToString());

                fm.Increase();
                // The loop stops at the first failed delete; rows deleted before it stay deleted
                // and the grid is still refreshed below.
                if(!Del(strCname, iCcode, iType, midx)){
                    Cursor = Cursors.Arrow;
                    fm.Close();
                    blnReturn = false;
                    break;
                }

                // Names of deleted rows are collected with a leading comma. For deleted rows A and
                // B this gives ",A,B", which Substring(1) and Split turn into two entries, used
                // only as the second progress range.
                strCode += string.Format(",{0}", strCname);
            }
            fm.Close();

            if(strCode != string.Empty) {
                string[] cArr = strCode.Substring(1).Split(',');

                fm = new ProgressDialog();
                fm.Show(Owner, "매입처매핑 그리드에 적용중..", double.Parse(cArr.Length.ToString()));
                RefreshSheet();
                fm.Close();
            }

            if(blnReturn) {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }

            return blnReturn;
        }

        bool Del(string _sName, int _iCcode, int _iType, int _midx) {
            string strSQL = string.Empty;

            // A type 0 row deletes the source sync entry itself, matched by name and customer
            // code; a type 1 row deletes only the mapping, by midx.
            if(_iType == 0) {
                strSQL = "DELETE FROM";
                strSQL += " customers_h_sync";
                strSQL += " WHERE";
                strSQL += " custname = '"+ EscapeSql(_sName) +"'";
                strSQL += " AND ccode = "+ _iCcode;
            } else {
                strSQL = "DELETE FROM";
                strSQL += " customers_h_sync2";
                strSQL += " WHERE";
                strSQL += " midx = " + _midx;
            }

            if(GVar.Db.ExecuteNonQuerySilent(strSQL) < 0)
                return false;

            m_ChangeYn = true;
            return true;
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e) {
            // Opens an editor when the grid gets focus, has rows and has no editor open yet.
            if(m_dtTable != null && m_dtTable.Rows.Count >= 1 && dataview.ActiveEditor == null)
                dataview.ShowEditor();
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e) {
            DataRowView row = (DataRowView) e.Row;

            // BeginInvoke defers the select-all until after the editor-shown handling has
            // finished.
            Dispatcher.BeginInvoke(new Action(() => {
                e.Editor.SelectAll();
            }));
        }

        private void chkProductNoMatch_Click(object sender, RoutedEventArgs e) {
            // The setting is saved on every click, separately from the Save button.
            m_helper.SaveSettingCheckBox(chkProductNoMatch, "국세청홈텍스자료조회(매입)_임의상품처리");
        }
    }
}
