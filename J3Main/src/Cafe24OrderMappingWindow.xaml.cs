/*
 * Maps Cafe24 orderer names to customers and Cafe24 product and option names to products, using
 * two grids that read and write the cafe24_cust and cafe24_prod_sync tables directly. On load, the
 * window styles both grids, fills the site-key combo and stores the selected key in m_iCafe24_Key
 * through SetCafeKey, then loads both grids; the key must be set first because the customer query
 * and its UPDATE and DELETE statements filter on it. Editing a name cell opens a find window whose
 * chosen row writes codes into the grid row, and the CellValueChanged handlers save that row at
 * once. Every successful write sets m_ChangeYn, which btnSave_Click and the combo handler read
 * through IsChanged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// Cafe24OrderMappingWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Cafe24OrderMappingWindow : Window
    {
        private OptionWindowHelper m_helper;

        /// <summary>
        /// Form configuration from the caller; its ID names both grid layouts, and it is passed to
        /// the common load and close routines.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private IConfigManager m_cfgGrid_Prod;
        /// <summary>
        /// Backs dataGrid and is replaced on every RefreshSheet; RecSave and DeleteOrderMain index
        /// into it, so it must stay the grid's ItemsSource.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Backs dataGrid_Prod in the same way; RecSave_Prod and the product sort handler read it.
        /// </summary>
        private DataTable m_dtTable_Prod;
        /// <summary>
        /// Starts false and is only ever set to true, by RecSave, RecSave_Prod, Del and Del_Prod
        /// after a successful statement; nothing shown resets it.
        /// </summary>
        private bool m_ChangeYn;


        /// <summary>
        /// Code of the selected cafe24_key row, or -1 when the combo has no selection; every
        /// customer SELECT, UPDATE and DELETE is limited to this key.
        /// </summary>
        public int m_iCafe24_Key;

        /// <summary>
        /// Each grid gets its own layout configuration derived from the form ID, e.g. form ID "X"
        /// gives "X_Option" for the customer grid and "X_OptionProd" for the product grid.
        /// </summary>
        public Cafe24OrderMappingWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Option");
            m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd");
            m_ChangeYn = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine reports failure, the window closes before any grid or
            // combo is set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            //상품조회창 옵션 설정
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                //코파스상품
                var paramPF = new ProductDalvazoFindWindow.Params("");
                paramPF.IsAllowMultiSelect = true;
                paramPF.IsMultiQtyView = false;

                // Three product finders are possible. The first PC setting checked wins; the
                // second setting is read only when the first is false. bool.Parse throws on a
                // stored value other than true or false.
                this.fbProduct.Parms = paramPF;
            }
            else
            {
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    //기존 상품테이블
                    var paramPF = new ProductFindWindow.Params("");
                    paramPF.IsAllowMultiSelect = true;
                    paramPF.IsMultiQtyView = false;

                    this.fbProduct.Parms = paramPF;
                }
                else
                {
                    //약식 상품테이블
                    var paramPF = new ProductInformalFindWindow.Params("");
                    paramPF.IsAllowMultiSelect = true;
                    paramPF.IsMultiQtyView = false;

                    this.fbProduct.Parms = paramPF;
                }

            }

            // The customer find button searches only customers of the logged-in user's office in
            // sales mode.
            CustomersFindWindow.Params p = new CustomersFindWindow.Params("");
            p.Ocode = GVar.LoginUser.OfficeCode;
            p.BizMode = BizMode.SALE;
            this.fbCustomer.Parms = p;

            // The grids are styled before InitControls loads data into them.
            this.InitSpread();
            this.InitControls();
        }

        private void InitSpread()
        {
            // Both grids use the view style, with no summary row.
            this.dataGrid.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW
                            , MjWpfControls.MjDataGrid.CustomSummaryType.None, true);
            this.dataGrid_Prod.SetMjStyle(this.m_cfgGrid_Prod, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW
                            , MjWpfControls.MjDataGrid.CustomSummaryType.None, true);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Grid layouts are saved on every close, including the close triggered from
            // InitControls when no site key exists.
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid.MjSaveLayout();
            this.dataGrid_Prod.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A plain F2 with no modifier goes through the save button, so it passes the same
            // change check as a mouse click.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Edits reach the database cell by cell, so this only reports whether anything was written
        /// and, if so, ends the dialog. DialogResult can only be set when the window was opened
        /// with ShowDialog.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (IsChanged() == false) {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            // SaveSettings currently only runs IsValid before the success message.
            if (SaveSettings() == false) return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            this.DialogResult = true;
        }

        private bool InitControls()
        {
            // After Fill, a null SelectedValue means no site key could be selected, and the window
            // closes with a message.
            FillComboBoxUtil.Fill(this.cmbCafe24_Key, Cafe24KeyTable.GetFillComboBoxData());

            if (this.cmbCafe24_Key.SelectedValue == null)
            {
                MessageBox.Show("카페24 사이트에 사업장이 등록되지 않았습니다.\n\n환경설정 [일반>1-9.기타>카페24관련설정]에서 등록하여 주십시오.", Properties.Resources.Str01055);
                //사이트 키가 없으면 창을 닫는다
                this.Close();
                return false;
            }

            // The key must be set before LoadSettings, because RefreshSheet builds its filter from
            // m_iCafe24_Key.
            this.SetCafeKey();

            // The wait cursor covers both grid reloads.
            Cursor = Cursors.Wait;
            this.LoadSettings();
            Cursor = Cursors.Arrow;

            return true;
        }

        private void LoadSettings()
        {
            // Reloads the customer grid, then the product grid, each with its current filter
            // controls.
            this.RefreshSheet();
            this.RefreshSheet_Prod();
        }

        private bool IsChanged()
        {
            if (this.m_ChangeYn)
            {
                return true;
            }
            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            if (IsValid() == false) return false;
            return true;
        }


        #region 거래처매핑 그리드 함수


        /// <summary>
        /// Each condition is added as " AND …" and the first " AND" is cut off when the WHERE
        /// clause is built. For example, key 3 and order name "kim" give " WHERE a.c24_kcode = 3
        /// AND a.ordername LIKE '%kim%'". Because the key condition is always added, sqlWhere is
        /// never empty here.
        /// </summary>
        private void RefreshSheet()
        {
            string sql = this.GetSqlSelect();

            string sqlWhere = string.Empty;
            sqlWhere += string.Format(" AND a.c24_kcode = {0}", this.m_iCafe24_Key);

            // The order-name text and the customer code are passed through AddSlashes before being
            // embedded in quotes.
            if (this.txtOrder.Text != "")
                sqlWhere += string.Format(" AND a.ordername LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtOrder.Text));

            if (this.fbCustomer.Code != "")
                sqlWhere += string.Format(" AND a.ccode = '{0}'", GVar.Db.AddSlashes(this.fbCustomer.Code));

            if (sqlWhere != string.Empty) sql += " WHERE" + sqlWhere.Substring(" AND".Length);
            sql += " ORDER BY a.ordername";


            // The previous table is disposed before the grid is rebound to the new one.
            if (this.m_dtTable != null) this.m_dtTable.Dispose();

            this.m_dtTable = GVar.Db.GetDataTable(sql, true);
            // Rows are keyed on code. DeleteOrderMain later removes rows from this table by that
            // code value.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable, new string[] { "code" });

            this.dataGrid.ItemsSource = this.m_dtTable;
        }

        private string GetSqlSelect()
        {
            string sql = string.Empty;

            // code1 and comp_name come from customers; comp_name is the editable column that
            // triggers saving.
            sql += "SELECT a.c24_kcode, a.code, a.ccode, a.ordername, b.code1, b.comp_name";
            sql += " FROM cafe24_cust AS a";
            // Because of the inner join, a mapping row whose ccode matches no customer is not
            // listed.
            sql += " INNER JOIN customers AS b ON a.ccode = b.code";

            return sql;
        }

        /// <summary>
        /// Enter in the order-name box reruns the customer query with all current filters.
        /// </summary>
        private void txtOrder_KeyDown(object sender, KeyEventArgs e)
        {
            //거래처명 입력후 엔터키를 쳤을 때?
            if (e.Key == Key.Return)
            {
                Cursor = Cursors.Wait;
                this.RefreshSheet();
                Cursor = Cursors.Arrow;

                // Focus goes back to the text box only if the load returned no table.
                if (this.m_dtTable == null)
                    this.txtOrder.Focus();
            }
        }

        /// <summary>
        /// Reloads whether or not the find succeeded, so clearing the customer filter also
        /// refreshes the grid.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            Cursor = Cursors.Wait;
            this.RefreshSheet();
            Cursor = Cursors.Arrow;
        }

        #endregion


        #region 상품매핑 그리드 함수


        /// <summary>
        /// Uses the same " AND" fragment pattern as RefreshSheet but has no site-key condition, so
        /// with no filters there is no WHERE and all rows are loaded. For example, "cap" gives "
        /// WHERE (a.prodname LIKE '%cap%' OR a.optionname LIKE '%cap%')".
        /// </summary>
        private void RefreshSheet_Prod()
        {
            string sql = this.GetSqlSelect_Prod();

            string sqlWhere = string.Empty;

            if (this.txtProdName.Text != "")
            {
                // The opening parenthesis here and the closing one on the next line keep the OR
                // between the two names from absorbing a following product-code condition.
                sqlWhere += string.Format(" AND (a.prodname LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtProdName.Text));
                sqlWhere += string.Format(" OR a.optionname LIKE '%{0}%')", GVar.Db.AddSlashes(this.txtProdName.Text));
            }

            if (this.fbProduct.Code != "")
                sqlWhere += string.Format(" AND a.pcode = '{0}'", GVar.Db.AddSlashes(this.fbProduct.Code));

            if (sqlWhere != string.Empty) sql += " WHERE" + sqlWhere.Substring(" AND".Length);
            sql += " ORDER BY a.prodname";


            // Disposes the previous product table before rebinding, as RefreshSheet does.
            if (this.m_dtTable_Prod != null) this.m_dtTable_Prod.Dispose();

            this.m_dtTable_Prod = GVar.Db.GetDataTable(sql, true);
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Prod, new string[] { "code" });

            this.dataGrid_Prod.ItemsSource = this.m_dtTable_Prod;
        }

        private string GetSqlSelect_Prod()
        {
            string sql = string.Empty;

            // product_m.name is aliased pname_real; that column is the one edited and watched by
            // DataView_Prod_CellValueChanged.
            sql += "SELECT a.code, a.prodname, a.optionname, a.pcode, b.code1, b.name AS pname_real, b.norm, b.unit";
            sql += " FROM cafe24_prod_sync AS a";
            // An inner join, so sync rows whose pcode has no product_m row are not shown.
            sql += " INNER JOIN product_m AS b ON a.pcode = b.code";

            return sql;
        }

        /// <summary>
        /// Enter in the product-name box reruns the product query.
        /// </summary>
        private void txtProdName_KeyDown(object sender, KeyEventArgs e)
        {
            //상품명 입력후 엔터키를 쳤을 때
            if (e.Key == Key.Return)
            {
                Cursor = Cursors.Wait;
                this.RefreshSheet_Prod();
                Cursor = Cursors.Arrow;

                if (this.m_dtTable_Prod == null)
                    this.txtProdName.Focus();
            }
        }

        /// <summary>
        /// Reloads after every find, successful or not.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            Cursor = Cursors.Wait;
            this.RefreshSheet_Prod();
            Cursor = Cursors.Arrow;

        }

        #endregion

        /// <summary>
        /// Whenever either compared row is the last row of m_dtTable, the handler decides the
        /// result itself. It flips the sign with the sort direction so that row keeps the same end
        /// of the list both ways; any other pair falls back to the grid's default comparison.
        /// </summary>
        private void dataGrid_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            int totalIdx = this.m_dtTable.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == totalIdx)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == totalIdx)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void dataGrid_Prod_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            // Same rule for the product grid, using the last row of m_dtTable_Prod.
            int totalIdx = this.m_dtTable_Prod.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == totalIdx)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == totalIdx)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// The typed cell text seeds a single-select customer finder, limited to the office and
        /// sales mode, that may add new customers. On a pick, the name goes into the editor and
        /// ccode and code1 into the row; the ccode written here is the value RecSave sends.
        /// </summary>
        private void GridColumnCname_Validate1(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            CustomersFindWindow.Params param = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.IsAllowAddNew = true;
            param.IsAllowMultiSelect = false;
            param.BizMode = BizMode.SALE;
            param.Ocode = GVar.LoginUser.OfficeCode;

            DataRow row = J3Main.DbObject.CustomersTable.ShowFindWindow(new J3Main.DbObject.CustomersTable.DataFind(), param, Window.GetWindow(this));
            if (row != null)
            {
                // Setting the editor value is what later commits comp_name and fires
                // DataView_CellValueChanged.
                this.dataGrid.View.ActiveEditor.EditValue = row["comp_name"];
                this.dataGrid.SetFocusedRowCellValue("ccode", row["code"]);
                this.dataGrid.SetFocusedRowCellValue("code1", row["code1"]);
            }
            else
            {
                // On cancel the edit is dropped; if the edit ended with Enter, focus stays on this
                // cell instead of moving on.
                this.dataGrid.View.HideEditor();
                if (this.dataGrid.IsEnterKeyPressed)
                {
                    this.dataGrid.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Only Enter on the comp_name column is handled. When both the cell and the editor are
        /// blank, the editor value is set to 1 and then back to empty, so the editor registers an
        /// edit and validation still runs on a blank cell.
        /// </summary>
        private void DataView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (new string[] { "comp_name" }.Contains(this.dataGrid.CurrentColumn.FieldName) == false) return;

            string sCode = string.Empty;
            string sEdit = string.Empty;

            if (this.dataGrid.GetFocusedValue() != null) sCode = this.dataGrid.GetFocusedValue().ToString();
            if (this.dataGrid.View.ActiveEditor != null && this.dataGrid.View.ActiveEditor.EditValue != null) sEdit = this.dataGrid.View.ActiveEditor.EditValue.ToString();

            if (sCode == string.Empty && sEdit == string.Empty)
            {
                if (this.dataGrid.View.ActiveEditor != null)
                {
                    this.dataGrid.View.ActiveEditor.EditValue = 1;
                    this.dataGrid.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// Only commits to comp_name are saved. On success the focus moves to the next row; on
        /// failure the grid reloads from the database, which discards the local edit.
        /// </summary>
        private void DataView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value) return;
            if (e.Column.FieldName != "comp_name") return;

            DataRowView rowView = (DataRowView)this.dataGrid.GetRow(e.RowHandle);
            // The grid may be sorted or filtered, so the row handle is mapped to its list index in
            // m_dtTable.Rows before saving.
            if (this.RecSave(this.dataGrid.GetListIndexByRowHandle(e.RowHandle)) == true)
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                this.DataView.MoveNextRow();
                this.dataGrid.View.Focus();
            }
            else
            {
                FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false, 1000);
                Cursor = Cursors.Wait;
                this.RefreshSheet();
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Writes the row's ccode back to its cafe24_cust row, limited to the current site key. For
        /// example, ccode 120, code 7 and key 3 give "UPDATE cafe24_cust SET ccode = 120 WHERE
        /// code = 7 AND c24_kcode = 3"; both values are inserted without quotes.
        /// </summary>
        private bool RecSave(int _iRow)
        {
            string sql = string.Empty;

            DataRow dr = this.m_dtTable.Rows[_iRow];

            sql = "UPDATE cafe24_cust SET";
            sql += " ccode = " + dr["ccode"].ToString();
            sql += " WHERE ";
            sql += " code = " + dr["code"].ToString();
            sql += " AND c24_kcode = " + this.m_iCafe24_Key.ToString();

            // Only a negative result counts as failure; a count of zero rows still marks the
            // window as changed.
            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;
            this.m_ChangeYn = true;

            return true;
        }

        //삭제
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is deleted and no confirmation is asked unless at least one grid row is
            // selected.
            if (this.dataGrid.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            Cursor = Cursors.Wait;
            DeleteOrderMain();
            Cursor = Cursors.Arrow;

            this.dataGrid.View.Focus();
        }

        /// <summary>
        /// After a confirmation, each selected row is deleted in the database one at a time, and
        /// the loop stops at the first failure. The codes of rows already deleted are collected and
        /// removed from m_dtTable after the loop, so the selection being enumerated is not changed
        /// during it. For example, with codes 4, 9 and 12 selected, if deleting 12 fails, sDelRows
        /// is ",4,9", rows 4 and 9 leave the grid, and no success message is shown.
        /// </summary>
        private bool DeleteOrderMain()
        {
            bool isSuccess = true;

            string sDelRows = string.Empty;
            string sCode = string.Empty;

            if (MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No) return false;

            // The selection count is converted to a double because the progress dialog takes its
            // total as a double.
            double iTotal = double.Parse(this.dataGrid.SelectedItems.Count.ToString());
            var progress = new MjWpfForms.ProgressDialog();
            progress.Show(this.Owner, "매핑삭제중...", iTotal);

            foreach(var order in this.dataGrid.SelectedItems)
            {
                sCode = ((DataRowView)order).Row["code"].ToString();
                progress.Increase();
                if (this.Del(sCode) == false)
                {
                    this.Cursor = Cursors.Arrow;
                    progress.Close();
                    isSuccess = false;
                    break;
                }

                // Each code gets a leading comma; Substring(1) below drops the first one before
                // splitting.
                sDelRows += string.Format(",{0}", sCode);
            }

            progress.Close();

            if (sDelRows != string.Empty)
            {
                string[] ary_del_row = sDelRows.Substring(1).Split(',');

                progress = new MjWpfForms.ProgressDialog();
                // A second progress dialog covers removing the deleted rows from the grid's table,
                // one per deleted code.
                progress.Show(this.Owner, "거래처매핑 그리드에 적용중..", double.Parse(ary_del_row.Length.ToString()));

                for (int i = 0; i < ary_del_row.Length; i++)
                {
                    progress.Increase();

                    GVar.Db.DataRowDelete(this.m_dtTable, ary_del_row[i]);
                }

                progress.Close();
            }


            if (isSuccess == true)
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000); //삭제 되었습니다.

            return isSuccess;
        }

        /// <summary>
        /// Deletes one cafe24_cust row by its unquoted code, within the current site key. The
        /// outcome is judged like RecSave's, and success sets m_ChangeYn.
        /// </summary>
        private bool Del(string _scode)
        {
            string sql = string.Empty;

            sql = "DELETE FROM";
            sql += " cafe24_cust";
            sql += " WHERE";
            sql += " code = " + _scode;
            sql += " AND c24_kcode = " + this.m_iCafe24_Key.ToString();

            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;
            this.m_ChangeYn = true;

            return true;

        }

        private void DataView_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the grid opens the cell editor right away when there is at least one row
            // and no editor is open yet.
            if (this.m_dtTable != null && this.m_dtTable.Rows.Count >= 1 && this.DataView.ActiveEditor == null)
                this.DataView.ShowEditor();
        }

        private void DataView_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            DataRowView rowView = (DataRowView)e.Row;

            // The select-all is posted through the Dispatcher so it runs after the editor has
            // finished loading its text.
            this.Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }), new object[0]);
        }

        /// <summary>
        /// Only commits to pname_real are saved, with the same success and failure handling as the
        /// customer grid.
        /// </summary>
        private void DataView_Prod_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value) return;
            if (e.Column.FieldName != "pname_real") return;

            DataRowView rowView = (DataRowView)this.dataGrid_Prod.GetRow(e.RowHandle);
            if (this.RecSave_Prod(this.dataGrid_Prod.GetListIndexByRowHandle(e.RowHandle)) == true)
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                this.DataView_Prod.MoveNextRow();
                this.dataGrid_Prod.View.Focus();
            }
            else
            {
                FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false, 1000);
                Cursor = Cursors.Wait;
                this.RefreshSheet_Prod();
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Writes pcode back to cafe24_prod_sync by the row's code, with no site-key condition. For
        /// example, pcode 55 and code 8 give "UPDATE cafe24_prod_sync SET pcode = 55 WHERE  code =
        /// 8".
        /// </summary>
        private bool RecSave_Prod(int _iRow)
        {
            string sql = string.Empty;

            DataRow dr = this.m_dtTable_Prod.Rows[_iRow];

            sql = "UPDATE cafe24_prod_sync SET";
            sql += " pcode = " + dr["pcode"].ToString();
            sql += " WHERE ";
            sql += " code = " + dr["code"].ToString();

            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;
            this.m_ChangeYn = true;

            return true;
        }

        //삭제
        private void btnDel_Prod_Click(object sender, RoutedEventArgs e)
        {
            // Same selection check as the customer delete button.
            if (this.dataGrid_Prod.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            Cursor = Cursors.Wait;
            DeleteProdMain();
            Cursor = Cursors.Arrow;

            this.dataGrid_Prod.View.Focus();
        }

        /// <summary>
        /// Deletes the selected product mappings one by one and stops at the first failure. Unlike
        /// DeleteOrderMain, it reloads the whole product grid, and only on full success; after a
        /// partial failure, rows already deleted in the database stay visible until the next
        /// refresh.
        /// </summary>
        private bool DeleteProdMain()
        {
            bool isSuccess = true;

            string sCode = string.Empty;

            if (MsgBox.ShowYesNo("정말 매핑된 상품자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No) return false;

            // The progress total is passed as a double, as in DeleteOrderMain.
            double iTotal = double.Parse(this.dataGrid_Prod.SelectedItems.Count.ToString());
            var progress = new MjWpfForms.ProgressDialog();
            progress.Show(this.Owner, "매핑삭제중...", iTotal);

            foreach (var order in this.dataGrid_Prod.SelectedItems)
            {
                sCode = ((DataRowView)order).Row["code"].ToString();
                progress.Increase();
                if (this.Del_Prod(sCode) == false)
                {
                    this.Cursor = Cursors.Arrow;
                    progress.Close();
                    isSuccess = false;
                    break;
                }
            }

            progress.Close();

            if (isSuccess == true)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000); //삭제 되었습니다.
                this.RefreshSheet_Prod();
            }

            return isSuccess;
        }

        /// <summary>
        /// Deletes one cafe24_prod_sync row by its unquoted code; a success sets m_ChangeYn.
        /// </summary>
        private bool Del_Prod(string _code)
        {
            string sql = string.Empty;

            sql = "DELETE FROM";
            sql += " cafe24_prod_sync";
            sql += " WHERE";
            sql += " code = " + _code;

            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0) return false;
            this.m_ChangeYn = true;

            return true;

        }

        private void DataView_Prod_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens the product cell editor on focus, under the same conditions as the customer
            // grid.
            if (this.m_dtTable_Prod != null && this.m_dtTable_Prod.Rows.Count >= 1 && this.DataView_Prod.ActiveEditor == null)
                this.DataView_Prod.ShowEditor();
        }

        private void DataView_Prod_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            DataRowView rowView = (DataRowView)e.Row;

            // Posted through the Dispatcher for the same reason as in DataView_ShownEditor.
            this.Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }), new object[0]);
        }


        /// <summary>
        /// Chooses the product finder by the same two PC settings as Window_Loaded. Every branch
        /// asks for a single pick with barcode lookup, box data hidden and the login office, then
        /// writes the chosen name to the editor and pcode and code1 into the focused row. That
        /// pcode is what RecSave_Prod sends.
        /// </summary>
        private void GridColumnPname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            //상품조회창 옵션 설정
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                //코파스상품
                var paramPF = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                paramPF.IsShowBoxData = false;
                paramPF.IsGetByBarCode = true;
                paramPF.IsAllowMultiSelect = false;
                paramPF.Ocode = GVar.LoginUser.OfficeCode;

                DataRow row = J3Main.DbObject.ProductTable.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), paramPF, Window.GetWindow(this));
                if (row != null)
                {
                    this.dataGrid_Prod.View.ActiveEditor.EditValue = row["name"];
                    this.dataGrid_Prod.SetFocusedRowCellValue("pcode", row["code"]);
                    this.dataGrid_Prod.SetFocusedRowCellValue("code1", row["code1"]);
                }
                else
                {
                    // On cancel the edit is dropped, and Enter keeps focus on this cell.
                    this.dataGrid_Prod.View.HideEditor();
                    if (this.dataGrid_Prod.IsEnterKeyPressed)
                    {
                        this.dataGrid_Prod.StayCurrentCell(e);
                        return;
                    }
                }
            }
            else
            {
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    //기존상품
                    var paramPF = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                    paramPF.IsShowBoxData = false;
                    paramPF.IsGetByBarCode = true;
                    paramPF.IsAllowMultiSelect = false;
                    paramPF.Ocode = GVar.LoginUser.OfficeCode;

                    DataRow row = J3Main.DbObject.ProductTable.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), paramPF, Window.GetWindow(this));
                    if (row != null)
                    {
                        this.dataGrid_Prod.View.ActiveEditor.EditValue = row["name"];
                        this.dataGrid_Prod.SetFocusedRowCellValue("pcode", row["code"]);
                        this.dataGrid_Prod.SetFocusedRowCellValue("code1", row["code1"]);
                    }
                    else
                    {
                        this.dataGrid_Prod.View.HideEditor();
                        if (this.dataGrid_Prod.IsEnterKeyPressed)
                        {
                            this.dataGrid_Prod.StayCurrentCell(e);
                            return;
                        }
                    }
                }
                else
                {
                    //약식상품
                    var paramPF = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                    paramPF.IsShowBoxData = false;
                    paramPF.IsGetByBarCode = true;
                    paramPF.IsAllowMultiSelect = false;
                    paramPF.Ocode = GVar.LoginUser.OfficeCode;

                    DataRow row = J3Main.DbObject.ProductTable.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), paramPF, Window.GetWindow(this));
                    if (row != null)
                    {
                        this.dataGrid_Prod.View.ActiveEditor.EditValue = row["name"];
                        this.dataGrid_Prod.SetFocusedRowCellValue("pcode", row["code"]);
                        this.dataGrid_Prod.SetFocusedRowCellValue("code1", row["code1"]);
                    }
                    else
                    {
                        this.dataGrid_Prod.View.HideEditor();
                        if (this.dataGrid_Prod.IsEnterKeyPressed)
                        {
                            this.dataGrid_Prod.StayCurrentCell(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors DataView_PreviewKeyDown for the pname_real column: a blank cell with a blank
        /// editor is toggled through 1 back to empty so validation still runs on Enter.
        /// </summary>
        private void DataView_Prod_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (new string[] { "pname_real" }.Contains(this.dataGrid_Prod.CurrentColumn.FieldName) == false) return;

            string sCode = string.Empty;
            string sEdit = string.Empty;

            if (this.dataGrid_Prod.GetFocusedValue() != null) sCode = this.dataGrid_Prod.GetFocusedValue().ToString();
            if (this.dataGrid_Prod.View.ActiveEditor != null && this.dataGrid_Prod.View.ActiveEditor.EditValue != null) sEdit = this.dataGrid_Prod.View.ActiveEditor.EditValue.ToString();

            if (sCode == string.Empty && sEdit == string.Empty)
            {
                if (this.dataGrid_Prod.View.ActiveEditor != null)
                {
                    this.dataGrid_Prod.View.ActiveEditor.EditValue = 1;
                    this.dataGrid_Prod.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// An empty RemovedItems means there was no previous selection, as when Fill first sets
        /// one, so only a real switch between keys continues. The new key is stored before both
        /// grids reload, because the customer query filters on it.
        /// </summary>
        private void cmbCafe24_Key_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (this.IsChanged())
            {
                this.SaveSettings();
            }

            //사업장 키 변경(필수)
            this.SetCafeKey();

            this.LoadSettings();
        }

        /// <summary>
        /// Looks up the selected value in cafe24_key and stores its code as the active site key.
        /// With no selection the key becomes -1.
        /// </summary>
        private void SetCafeKey()
        {
            string idx = string.Empty;

            if (this.cmbCafe24_Key.SelectedValue == null)
            {
                this.m_iCafe24_Key = -1;
                return;
            };

            string sql = "SELECT a.code";
            sql += " FROM cafe24_key AS a WHERE a.code = " + this.cmbCafe24_Key.SelectedValue.ToString();
            // An empty result leaves the previous key in place; a non-empty one is parsed with
            // int.Parse, which throws on non-numeric text.
            idx = GVar.Db.ExecuteScalar(sql, false);

            if (idx != "")
                this.m_iCafe24_Key = int.Parse(idx);
        }
    }
}
