/*
 * Edits how external records map to local products and customers, reading and writing three tables
 * through SQL strings built by hand. The product grid lists playauto_prod rows joined to
 * product_m. A combo box switches a second area between a shop grid over playauto_cust and a
 * recipient-order grid over playauto_usermapping, which is scoped by m_iPt_Kcode. Each grid
 * follows the same path: a RefreshSheet method builds a query from the filter controls and binds a
 * fresh DataTable, a search-window validator fills the key columns of the focused row, a
 * CellValueChanged handler turns that edit into an UPDATE, and the delete buttons remove the
 * selected rows. Every successful write sets m_ChangeYn, which the save button reads to decide
 * whether to close with a true DialogResult.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;

namespace J3Main
{
    /// <summary>
    /// PlayAutoOrderMapping.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PlayAutoMappingWindow : Window
    {
        /// <summary>
        /// Saves and restores the mapping-type combo index under a config key. It is built from the
        /// caller's config, not from m_cfgForm.
        /// </summary>
        OptionWindowHelper m_helper;

        /// <summary>
        /// Config loaded under the caller's ID plus "_Mapping". The common load and close routines
        /// use it, and IsChanged compares its stored mapping type with the combo.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;         // 환경설정정보
        /// <summary>
        /// Grid config keyed on this window's config ID plus "_Option".
        /// </summary>
        MjLib.IConfigManager m_cfgGrid;         // 그리드설정정보

        /// <summary>
        /// Layout config for dataGrid_Prod. InitSpread applies it and Window_Closing saves the
        /// layout back.
        /// </summary>
        MjLib.IConfigManager m_cfgGrid_Prod;    // 상품 그리드설정정보


        /// <summary>
        /// Rows of the recipient-order grid (dataGrid), keyed on code. RefreshSheet_Order replaces
        /// the table, and DeleteOrderMain also removes deleted codes from it in place without a new
        /// query.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Keyed on code so that DeleteOrderMain_Shop can remove rows by that value.
        /// </summary>
        DataTable m_dtTable_Shop;   // 쇼핑몰 datatable
        /// <summary>
        /// Keyed on pt_kcode, pcode, pt_pname and pt_opname. RecSave_Prod reads a row by list index
        /// and rewrites its pt_pcode after a successful update.
        /// </summary>
        DataTable m_dtTable_Prod;   // 상품 datatable

        /// <summary>
        /// Starts false and is only ever set to true, by successful writes and by IsChanged when
        /// the mapping type differs. Nothing resets it.
        /// </summary>
        bool m_ChangeYn;            // 화면에서 변경여부, 종료시 리프레시하여 변경표시 설정

        /// <summary>
        /// Used in every query, update and delete on playauto_usermapping. Every refresh uses the
        /// value it holds at that moment, so the first order query during Window_Loaded sees 0
        /// unless the field was assigned earlier.
        /// </summary>
        public int m_iPt_Kcode=0;

        /// <summary>
        /// Builds only the helper and the config objects. No data is read until Window_Loaded, so
        /// the grids stay unbound until then.
        /// </summary>
        public PlayAutoMappingWindow(MjLib.IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = GMod.GetUserConfig(_cfgForm.GetID() + "_Mapping", 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Option");

            m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd");

            m_ChangeYn = false;
        }

        /// <summary>
        /// Sets up the product finder before the grids are styled and filled. If the common load
        /// routine fails, the window closes before any query runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close(); return;
            }

            #region 상품 매핑 검색조건
            //코파스 전용 상품FindPop                               
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The first PC flag takes precedence over the second. Both stored values must
                // parse as booleans, because bool.Parse throws on any other text, and "False" is
                // passed as the default.
                ProductDalvazoFindWindow.Params _params = new ProductDalvazoFindWindow.Params("");
                _params.IsAllowMultiSelect = true;  // 여러건 가지고 올 수 있음.
                _params.IsMultiQtyView = false;
                fbProduct.Parms = _params;
            }
            //약식검색
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == true)
            {
                ProductInformalFindWindow.Params _params = new ProductInformalFindWindow.Params("");
                _params.IsAllowMultiSelect = true;  // 여러건 가지고 올 수 있음.
                _params.IsMultiQtyView = false;
                fbProduct.Parms = _params;
            }
            else         //일반검색
            {
                ProductFindWindow.Params _params = new ProductFindWindow.Params("");
                _params.IsAllowMultiSelect = true;  // 여러건 가지고 올 수 있음.
                _params.IsMultiQtyView = false;
                fbProduct.Parms = _params;
            }

            #endregion

            // The product grid is styled before InitControls binds its first data table.
            InitSpread();
            InitControls();
        }

        /// <summary>
        /// The multi-select style lets btnDel_Prod_Click delete several product mappings at once
        /// through SelectedItems.
        /// </summary>
        private void InitSpread()
        {
            dataGrid_Prod.SetMjStyle(m_cfgGrid_Prod, this, MjWpfControls.MjDataGrid.MjDataGridStyle.MULTI_SELECT, MjWpfControls.MjDataGrid.CustomSummaryType.None);
        }

        /// <summary>
        /// Stores the window state through the common routine and saves the product grid's layout
        /// so it comes back on the next open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid_Prod.MjSaveLayout();
        }

        /// <summary>
        /// F2 with no modifier presses the save button. Marking the key handled keeps it from
        /// reaching the focused grid.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) { J3Main.Modules.ControlsUtil.PerformClick(this.btnSave); e.Handled = true; return; }
        }

        /// <summary>
        /// Edits are already stored row by row, so this only reports them. The window closes with
        /// true only when something was written or the mapping type differs; otherwise a notice is
        /// shown and the window stays open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // 변경된 내용가 있는지 확인
            if (IsChanged() == false)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str00813, "");
                return;
            }

            // IsValid has no checks, so SaveSettings returns true in every case and this branch
            // never stops the close.
            if (SaveSettings() == false)
                return;
            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // Setting DialogResult closes a window that was opened with ShowDialog and hands true
            // back to its caller.
            this.DialogResult = true;
        }

        /// <summary>
        /// Shows a wait cursor while LoadSettings runs the first queries. It always returns true.
        /// </summary>
        private bool InitControls()
        {
            this.Cursor = Cursors.Wait;

            // 컨트롤 설정정보
            LoadSettings();

            this.Cursor = Cursors.Arrow;
            return true;
        }

        /// <summary>
        /// Restores the combo index, fills the product grid, and then fills only the mapping grid
        /// that matches the stored type: "0" selects the shop grid and any other value selects the
        /// order grid.
        /// </summary>
        private void LoadSettings()
        {
            m_helper.LoadSettingComboBoxIndex(cmbMapType, "플레이오토_거래처매핑타입");

            RefreshSheet_Prod();

            if (m_cfgForm.GetValue("플레이오토_거래처매핑타입", "0") == "0")
            {
                RefreshSheet_Shop(); //거래처매핑 그리드
            }
            else
            {
                RefreshSheet_Order(); //거래처매핑 그리드
            }
        }

        /// <summary>
        /// Returns true when a write has already set m_ChangeYn or when the stored mapping type
        /// differs from the combo. For example, a stored "0" with combo index 1 gives 0 != 1, so
        /// the flag is set and stays set even if the combo is changed back. A stored value that is
        /// not an integer makes Convert.ToInt32 throw.
        /// </summary>
        private bool IsChanged()
        {
            if (Convert.ToInt32(m_cfgForm.GetValue("플레이오토_거래처매핑타입", "0")) != cmbMapType.SelectedIndex) { m_ChangeYn = true; }            

            if (m_ChangeYn)
                return true;

            return false;
        }

        private bool IsValid()
        {            
            return true;
        }

        /// <summary>
        /// Succeeds only when IsValid does. Nothing is written here, because each grid saves its
        /// own rows as they are edited.
        /// </summary>
        private bool SaveSettings()
        {
            if (IsValid() == false)
                return false;
               
            return true;
        }

        #region 상품 매핑
        /// <summary>
        /// Queries the product mappings again with the name and product filters, then binds the
        /// grid to a new table.
        /// </summary>
        private void RefreshSheet_Prod()//실서버에 리프레쉬
        {
            // SELECT
            string sSelect = GetSqlSelect_Prod();


            // WHERE
            string sWhere = string.Empty;
            
            // The two LIKE terms share one pair of parentheses, opened here and closed on the next
            // line, so the OR stays inside a single AND condition. The same text is matched
            // against both the product name and the option name.
            if (this.txtProdName.Text != "")
            {
                sWhere += string.Format(" AND (a.pt_pname LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtProdName.Text));
                sWhere += string.Format(" OR a.pt_opname LIKE '%{0}%')", GVar.Db.AddSlashes(this.txtProdName.Text));

            }

            //상품(코파스상품)
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A multi-selection in fbProduct takes precedence. A single Code is used only when
                // ResultMutiCode is null or empty, and an empty Code adds no product filter.
                if (fbProduct.Code != "")
                {
                    sWhere += string.Format(" AND a.pcode = '{0}'", GVar.Db.AddSlashes(fbProduct.Code));
                }
            }
            else
            {
                // ResultMutiCode is appended verbatim after a.pcode, so it must supply its own
                // operator and operand.
                sWhere += string.Format(" AND a.pcode {0}", fbProduct.ResultMutiCode);
            }
            // This is appended before any WHERE, so it lands at the end of the INNER JOIN's ON
            // clause. Rows whose pt_pname equals this literal find no match in the join and are
            // not listed.
            sSelect += " AND a.pt_pname <> '배송비매핑'";
            if (sWhere != string.Empty)
            {
                // Every term starts with " AND", and Substring(4) strips those four characters
                // from the first term only. For example, " AND a.pcode = 'X'" becomes " WHERE
                // a.pcode = 'X'".
                sSelect += " WHERE" + sWhere.Substring(4);
            }
            sSelect += " ORDER BY a.pt_pname";

            // The old table is disposed before the new one replaces it as the ItemsSource.
            if (m_dtTable_Prod != null) m_dtTable_Prod.Dispose();
            m_dtTable_Prod = GVar.Db.GetDataTable(sSelect, true);
            // These four columns are the same ones that locate the row in RecSave_Prod and
            // Del_Prod.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, new string[] { "pt_kcode", "pcode", "pt_pname", "pt_opname" });
            dataGrid_Prod.ItemsSource = m_dtTable_Prod;
        }

        /// <summary>
        /// pcode appears twice. a.pcode becomes pt_pcode, the value stored in playauto_prod, and
        /// b.code becomes pcode, the editable product code. RecSave_Prod matches on the first and
        /// writes the second.
        /// </summary>
        private string GetSqlSelect_Prod()
        {
            string sOfficeWhere = string.Empty;

            return "SELECT a.pt_kcode, a.pcode as pt_pcode, a.pt_pname, a.pt_opname, b.code as pcode, b.code1,  b.name AS pname_real, b.norm, b.unit" 
                    + " FROM playauto_prod AS a"                                    
                    + " INNER JOIN product_m AS b ON a.pcode = b.code";
        }

        /// <summary>
        /// Applies only when one row of the compared pair is the last list row; every other pair
        /// goes to the grid's default comparison. When ascending, that row is placed after the
        /// other, and the sign flips for descending. For example, with 5 rows, index 4 as the first
        /// of the pair gives 1 when ascending and -1 when descending. m_dtTable must be loaded,
        /// because its row count sets the index.
        /// </summary>
        private void dataGrid_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            int iTotalRow = m_dtTable.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == iTotalRow)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == iTotalRow)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
            }
            else e.Handled = false;
        }

        /// <summary>
        /// Same last-row rule as dataGrid_CustomColumnSort, with the last index taken from
        /// m_dtTable_Shop.
        /// </summary>
        private void dataGrid_Shop_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            int iTotalRow = m_dtTable_Shop.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == iTotalRow)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == iTotalRow)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
            }
            else e.Handled = false;
        }

        /// <summary>
        /// SelectAll is queued on the dispatcher so it runs after the editor has finished showing
        /// its value. Typing then replaces the whole text.
        /// </summary>
        private void DataView_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            DataRowView _oRow = (DataRowView)e.Row;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Same deferred select-all as DataView_ShownEditor, for the shop grid.
        /// </summary>
        private void DataView_Shop_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            DataRowView _oRow = (DataRowView)e.Row;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Enter runs the product query again. Focus returns to the text box only when GetDataTable
        /// left the table null.
        /// </summary>
        private void txtProdName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet_Prod();
                this.Cursor = Cursors.Arrow;

                if (m_dtTable_Prod == null) txtProdName.Focus();
            }
        }

        /// <summary>
        /// Runs after the product finder closes, whatever the value of succ, so any change to the
        /// product filter triggers a new query at once.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.Cursor = Cursors.Wait;
            RefreshSheet_Prod();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Same last-row rule, measured on m_dtTable_Prod.
        /// </summary>
        private void dataGrid_Prod_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            int iTotalRow = m_dtTable_Prod.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == iTotalRow)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == iTotalRow)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
            }
            else e.Handled = false;
        }

        /// <summary>
        /// Opens a product search seeded with the typed text, or with an empty string when the
        /// value is null. On a pick, it writes the product name into the editor and the code and
        /// code1 into the focused row. The three branches differ only in their parameter class,
        /// chosen by the same PC flags and precedence as Window_Loaded; all three use the same
        /// ProductTable lookup.
        /// </summary>
        private void GridColumnPname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params _params = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                _params.IsShowBoxData = false;
                // Single selection, so the lookup returns one row or null. The login user's office
                // code is passed along with the search.
                _params.IsGetByBarCode = true;
                _params.IsAllowMultiSelect = false;
                _params.Ocode = GVar.LoginUser.OfficeCode;
                DataRow _row = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), _params, Window.GetWindow(this));
                if (_row != null)
                {
                    this.dataGrid_Prod.View.ActiveEditor.EditValue = _row["name"];
                    this.dataGrid_Prod.SetFocusedRowCellValue("pcode", _row["code"]);
                    this.dataGrid_Prod.SetFocusedRowCellValue("code1", _row["code1"]);
                }
                else
                {
                    // When nothing is picked, the edit is discarded. If Enter caused the
                    // validation, the cursor stays on this cell instead of moving on.
                    this.dataGrid_Prod.View.HideEditor();
                    if (dataGrid_Prod.IsEnterKeyPressed) dataGrid_Prod.StayCurrentCell(e);
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params _params = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                _params.IsShowBoxData = false;
                _params.IsGetByBarCode = true;
                _params.IsAllowMultiSelect = false;
                _params.Ocode = GVar.LoginUser.OfficeCode;
                DataRow _row = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), _params, Window.GetWindow(this));
                if (_row != null)
                {
                    this.dataGrid_Prod.View.ActiveEditor.EditValue = _row["name"];
                    this.dataGrid_Prod.SetFocusedRowCellValue("pcode", _row["code"]);
                    this.dataGrid_Prod.SetFocusedRowCellValue("code1", _row["code1"]);
                }
                else
                {
                    this.dataGrid_Prod.View.HideEditor();
                    if (dataGrid_Prod.IsEnterKeyPressed) dataGrid_Prod.StayCurrentCell(e);
                }
            }
            else
            {
                ProductInformalFindWindow.Params _params = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                _params.IsShowBoxData = false;
                _params.IsGetByBarCode = true;
                _params.IsAllowMultiSelect = false;
                _params.Ocode = GVar.LoginUser.OfficeCode;
                DataRow _row = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), _params, Window.GetWindow(this));
                if (_row != null)
                {
                    this.dataGrid_Prod.View.ActiveEditor.EditValue = _row["name"];
                    this.dataGrid_Prod.SetFocusedRowCellValue("pcode", _row["code"]);
                    this.dataGrid_Prod.SetFocusedRowCellValue("code1", _row["code1"]);
                }
                else
                {
                    this.dataGrid_Prod.View.HideEditor();
                    if (dataGrid_Prod.IsEnterKeyPressed) dataGrid_Prod.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// On Enter in pname_real with both the stored cell and the editor empty, the editor value
        /// is set to 1 and then back to empty. This makes the editor register an edit, so
        /// validation can run and open the search window even though nothing was typed.
        /// </summary>
        private void DataView_Prod_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (new string[] { "pname_real" }.Contains(this.dataGrid_Prod.CurrentColumn.FieldName) == false)
                return;

            string sValue = string.Empty;
            string sActive = string.Empty;
            if (this.dataGrid_Prod.GetFocusedValue() != null)
                sValue = this.dataGrid_Prod.GetFocusedValue().ToString();
            if (this.dataGrid_Prod.View.ActiveEditor != null)
            {
                if (this.dataGrid_Prod.View.ActiveEditor.EditValue != null)
                    sActive = this.dataGrid_Prod.View.ActiveEditor.EditValue.ToString();
            }

            if (sValue == string.Empty && sActive == string.Empty
                    && this.dataGrid_Prod.View.ActiveEditor != null)
            {
                this.dataGrid_Prod.View.ActiveEditor.EditValue = 1;
                this.dataGrid_Prod.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Saves a pname_real change at once. GetListIndexByRowHandle turns the view's row handle,
        /// which follows sorting and filtering, into the DataTable index that RecSave_Prod reads.
        /// On success it moves to the next row for quick entry. On failure it reloads the grid so
        /// the grid shows what the database holds.
        /// </summary>
        private void DataView_Prod_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value) return;
            if (e.Column.FieldName != "pname_real") return;

            this.dataGrid_Prod.GetRow(e.RowHandle);

            int iRow = this.dataGrid_Prod.GetListIndexByRowHandle(e.RowHandle);
            if (RecSave_Prod(iRow))
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                this.DataView_Prod.MoveNextRow();
                this.dataGrid_Prod.View.Focus();
            }
            else
            {
                MjWpfForms.FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false, 1000);
                this.Cursor = Cursors.Wait;
                RefreshSheet_Prod();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Updates the product code of one playauto_prod row, located by pt_kcode, the previous
        /// code in pt_pcode, pt_pname and pt_opname. Only a negative return from the executor
        /// counts as failure, so an update that matches no row still returns true.
        /// </summary>
        private bool RecSave_Prod(int _iRow)
        {
            // CommandText
            string sSql = string.Empty;
            DataRow _oRow = m_dtTable_Prod.Rows[_iRow];

            sSql = "UPDATE playauto_prod SET";
            sSql +=  " pcode = '" + GVar.Db.AddSlashes(_oRow["pcode"].ToString()) + "'";
            sSql += " WHERE pt_kcode = '" + GVar.Db.AddSlashes(_oRow["pt_kcode"].ToString()) + "'";
            sSql += " and pcode = '" + GVar.Db.AddSlashes(_oRow["pt_pcode"].ToString()) + "'";
            sSql += " and pt_pname = '" + GVar.Db.AddSlashes(_oRow["pt_pname"].ToString()) + "'";
            sSql += " and pt_opname = '" + GVar.Db.AddSlashes(_oRow["pt_opname"].ToString()) + "'";

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0) return false;

            // Keeps the row's key in step with the database. For example, a row stored with
            // product A and edited to B runs WHERE pcode = 'A'. pt_pcode then becomes B, so a
            // second edit matches the row that now holds B.
            _oRow["pt_pcode"] = _oRow["pcode"];

            m_ChangeYn = true;

            return true;
        }

        private void DataView_Prod_GotFocus(object sender, RoutedEventArgs e)
        {
            // The row-count check keeps an editor from opening on an empty grid.
            if (m_dtTable_Prod != null && m_dtTable_Prod.Rows.Count >= 1 && this.DataView_Prod.ActiveEditor == null) this.DataView_Prod.ShowEditor();   // 행이 추가되지 않는 상황에서 에디터 숨겨지는 문제해결
        }

        /// <summary>
        /// Same deferred select-all as DataView_ShownEditor, for the product grid.
        /// </summary>
        private void DataView_Prod_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            DataRowView _oRow = (DataRowView)e.Row;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// With nothing selected, a notice is shown and no query runs.
        /// </summary>
        private void btnDel_Prod_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Prod.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", J3Main.Properties.Resources.Str01055);
                return;
            }
            this.Cursor = Cursors.Wait;
            DeleteProdMain();
            this.Cursor = Cursors.Arrow;
            dataGrid_Prod.View.Focus();
        }

        /// <summary>
        /// Asks once, then deletes the selected rows one by one behind a progress dialog and stops
        /// at the first failure. Rows deleted before a failure stay deleted in the database. The
        /// grid is refreshed only when every delete succeeded.
        /// </summary>
        private bool DeleteProdMain()
        {

            bool bRes = true;

            if (MjLib.MsgBox.ShowYesNo("정말 매핑된 상품자료를 삭제하시겠습니까?", "매핑 삭제", false) == MessageBoxResult.No)
                return false;

            // The number of selected rows becomes the progress dialog's maximum.
            double iTotalpp = double.Parse(dataGrid_Prod.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog opp = new MjWpfForms.ProgressDialog();
            opp.Show(this.Owner, "매핑삭제중...", iTotalpp);
            foreach (DataRowView dr in dataGrid_Prod.SelectedItems)
            {
                opp.Increase();
                if (Del_Prod(dr) == false)
                {
                    this.Cursor = Cursors.Arrow;
                    opp.Close();
                    bRes = false;
                    break;
                }

            }

            opp.Close();

            if (bRes == true)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                this.RefreshSheet_Prod();
            }

            return bRes;
        }

        /// <summary>
        /// Deletes one playauto_prod row by its four key columns. pcode here is b.code, which the
        /// join makes equal to the stored a.pcode when loaded, and RecSave_Prod keeps the two in
        /// step after an update. Only a negative executor result counts as failure.
        /// </summary>
        private bool Del_Prod(DataRowView _row)
        {
            string sSql = string.Empty;

            sSql = "DELETE FROM";
            sSql += " playauto_prod";
            sSql += " WHERE pt_kcode = '" + GVar.Db.AddSlashes(_row.Row["pt_kcode"].ToString()) + "'";
            sSql += " and pcode = '" + GVar.Db.AddSlashes(_row.Row["pcode"].ToString()) + "'";
            sSql += " and pt_pname = '" + GVar.Db.AddSlashes(_row.Row["pt_pname"].ToString()) + "'";
            sSql += " and pt_opname = '" + GVar.Db.AddSlashes(_row.Row["pt_opname"].ToString()) + "'";

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0) return false;

            m_ChangeYn = true;

            return true;
        }
        #endregion

        //거래처 검색
        private void GridColumnCname_Validate1(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Customer search for the order grid, in sale mode with add-new allowed and single
            // selection. On a pick, it puts comp_name in the editor and ccode and code1 in the
            // focused row. DataView_CellValueChanged then stores the comp_name change.
            CustomersFindWindow.Params _params = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            _params.IsAllowAddNew = true;
            _params.IsAllowMultiSelect = false; _params.BizMode = BizMode.SALE;
            _params.Ocode = GVar.LoginUser.OfficeCode;
            DataRow _row = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.CustomersTable.DataFind(), _params, Window.GetWindow(this));
            if (_row != null)
            {
                this.dataGrid.View.ActiveEditor.EditValue = _row["comp_name"];
                this.dataGrid.SetFocusedRowCellValue("ccode", _row["code"]);
                this.dataGrid.SetFocusedRowCellValue("code1", _row["code1"]);
            }
            else
            {
                this.dataGrid.View.HideEditor();
                if (dataGrid.IsEnterKeyPressed) dataGrid.StayCurrentCell(e);
            }
        }

        //쇼핑몰 거래처 검색
        private void GridColumnCname_Shop_Validate1(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Same lookup as GridColumnCname_Validate1, but it writes into the shop grid.
            // DataView_Shop_CellValueChanged saves that change.
            CustomersFindWindow.Params _params = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            _params.IsAllowAddNew = true;
            _params.IsAllowMultiSelect = false; _params.BizMode = BizMode.SALE;
            _params.Ocode = GVar.LoginUser.OfficeCode;
            DataRow _row = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.CustomersTable.DataFind(), _params, Window.GetWindow(this));
            if (_row != null)
            {
                this.dataGrid_Shop.View.ActiveEditor.EditValue = _row["comp_name"];
                this.dataGrid_Shop.SetFocusedRowCellValue("ccode", _row["code"]);
                this.dataGrid_Shop.SetFocusedRowCellValue("code1", _row["code1"]);
            }
            else
            {
                this.dataGrid_Shop.View.HideEditor();
                if (dataGrid_Shop.IsEnterKeyPressed) dataGrid_Shop.StayCurrentCell(e);
            }
        }

        //수령자기준에서 모은주문서 매핑
        private void DataView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Same flow as the product grid: a comp_name change is saved at once, and a failed
            // save reloads the order grid from the database.
            if (e.OldValue == e.Value) return;
            if (e.Column.FieldName != "comp_name") return;

            this.dataGrid.GetRow(e.RowHandle);

            int iRow = this.dataGrid.GetListIndexByRowHandle(e.RowHandle);
            if (RecSave(iRow))
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                this.DataView.MoveNextRow();
                this.dataGrid.View.Focus();
            }
            else
            {
                MjWpfForms.FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false, 1000);
                this.Cursor = Cursors.Wait;
                RefreshSheet_Order();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Writes the chosen customer code onto the playauto_usermapping row with the same code,
        /// within m_iPt_Kcode. A DBNull field becomes an empty string through ToString.
        /// </summary>
        private bool RecSave(int _iRow)
        {
            // CommandText
            string sSql = string.Empty;
            DataRow oRow = m_dtTable.Rows[_iRow];

                sSql = "UPDATE playauto_usermapping SET";
                sSql += " ccode = '" + GVar.Db.AddSlashes(oRow["ccode"]?.ToString()) + "'";
                sSql += " WHERE ";
                sSql += " code = '" + GVar.Db.AddSlashes(oRow["code"]?.ToString()) + "'";
                sSql += " AND pt_kcode = " + m_iPt_Kcode.ToString();

                // CommandExecute
                if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0) return false;

                m_ChangeYn = true;
            return true;
        }


        /// <summary>
        /// Deletes from the grid that matches the combo: index 1 uses the order grid and any other
        /// index uses the shop grid.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (cmbMapType.SelectedIndex != 1)
            {
                if (dataGrid_Shop.SelectedItems.Count == 0)
                {
                    MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", J3Main.Properties.Resources.Str01055);
                    return;
                }
                this.Cursor = Cursors.Wait;
                DeleteOrderMain_Shop();
                this.Cursor = Cursors.Arrow;
                dataGrid_Shop.View.Focus();
            }
            else
            {
                if (dataGrid.SelectedItems.Count == 0)
                {
                    MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", J3Main.Properties.Resources.Str01055);
                    return;
                }
                this.Cursor = Cursors.Wait;
                DeleteOrderMain();
                this.Cursor = Cursors.Arrow;
                dataGrid.View.Focus();
            }

        }

        /// <summary>
        /// Deletes each selected order mapping from the database and stops at the first failure. It
        /// then removes the codes that succeeded from m_dtTable directly, without a new query.
        /// </summary>
        private bool DeleteOrderMain()
        {
            bool bRes = true;
            string sCode = string.Empty;
            string sList = string.Empty;

            if (MjLib.MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제", false) == MessageBoxResult.No)
                return false;
            double iTotal = double.Parse(dataGrid.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog o = new MjWpfForms.ProgressDialog();
            o.Show(this.Owner, "매핑삭제중...", iTotal);
            foreach (DataRowView dr in dataGrid.SelectedItems)
            {
                sCode = dr.Row["code"].ToString();
                o.Increase();
                if (Del(sCode) == false)
                {
                    this.Cursor = Cursors.Arrow;
                    o.Close();
                    bRes = false;
                    break;
                }
                // Collects only codes whose delete succeeded, each with a leading comma. For
                // example, codes 10 and 11 give ",10,11", which Substring(1) and Split turn into
                // "10" and "11".
                sList += string.Format(",{0}", sCode);

            }

            o.Close();

            if (sList != string.Empty)
            {
                // Rows are removed from the bound table by key, so the grid drops them without a
                // new query. This also runs after a failure, for the codes deleted before it.
                string[] sRows = sList.Substring(1).Split(',');
                o = new MjWpfForms.ProgressDialog();
                o.Show(this.Owner, "거래처매핑 그리드에 적용중..", double.Parse(sRows.Length.ToString()));
                for (int i = 0; i < sRows.Length; i++)
                {
                    o.Increase();

                    GVar.Db.DataRowDelete(m_dtTable, sRows[i]);
                }
                o.Close();
            }
            if (bRes == true)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }

            return bRes;
        }

        /// <summary>
        /// Deletes the playauto_usermapping row with this code within m_iPt_Kcode. Only a negative
        /// executor result counts as failure.
        /// </summary>
        private bool Del(string _scode)
        {
            string sSql = string.Empty;

            sSql = "DELETE FROM";
            sSql+= " playauto_usermapping";
            sSql += " WHERE";
            sSql += " code = '" + GVar.Db.AddSlashes(_scode) + "'";
            sSql += " AND pt_kcode = " + m_iPt_Kcode.ToString();

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0) return false;

            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// Shop-grid counterpart of DataView_CellValueChanged. It saves through RecSave_Shop and
        /// reloads the shop grid on failure.
        /// </summary>
        private void DataView_Shop_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value) return;
            if (e.Column.FieldName != "comp_name") return;

            this.dataGrid_Shop.GetRow(e.RowHandle);

            int iRow = this.dataGrid_Shop.GetListIndexByRowHandle(e.RowHandle);
            if (RecSave_Shop(iRow))
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                this.DataView_Shop.MoveNextRow();
                this.dataGrid_Shop.View.Focus();
            }
            else
            {
                MjWpfForms.FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false, 1000);
                this.Cursor = Cursors.Wait;
                RefreshSheet_Shop();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Updates ccode on the playauto_cust row with the same code. Unlike RecSave, it has no
        /// pt_kcode condition, and the same DBNull-to-empty rule applies.
        /// </summary>
        private bool RecSave_Shop(int _iRow)
        {
            // CommandText
            string sSql = string.Empty;
            DataRow oRow = m_dtTable_Shop.Rows[_iRow];

                sSql = "UPDATE playauto_cust SET";
                sSql += " ccode = '" + GVar.Db.AddSlashes(oRow["ccode"]?.ToString()) + "'";
                sSql += " WHERE ";
                sSql += " code = '" + GVar.Db.AddSlashes(oRow["code"]?.ToString()) + "'";

                // CommandExecute
                if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0) return false;

                m_ChangeYn = true;
            return true;
        }

        /// <summary>
        /// Same two-phase delete as DeleteOrderMain, on the shop grid and m_dtTable_Shop, with
        /// Del_Shop deciding success for each code.
        /// </summary>
        private bool DeleteOrderMain_Shop()
        {

            bool bRes = true;
            string sCode = string.Empty;
            string sList = string.Empty;

            if (MjLib.MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제", false) == MessageBoxResult.No)
                return false;

            double iTotal = double.Parse(dataGrid_Shop.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog o = new MjWpfForms.ProgressDialog();
            o.Show(this.Owner, "매핑삭제중...", iTotal);
            foreach (DataRowView dr in dataGrid_Shop.SelectedItems)
            {
                sCode = dr.Row["code"].ToString();
                o.Increase();
                if (Del_Shop(sCode) == false)
                {
                    this.Cursor = Cursors.Arrow;
                    o.Close();
                    bRes = false;
                    break;
                }
                sList += string.Format(",{0}", sCode);

            }

            o.Close();

            if (sList != string.Empty)
            {
                string[] sRows = sList.Substring(1).Split(',');
                o = new MjWpfForms.ProgressDialog();
                o.Show(this.Owner, "거래처매핑 그리드에 적용중..", double.Parse(sRows.Length.ToString()));
                for (int i = 0; i < sRows.Length; i++)
                {
                    o.Increase();

                    GVar.Db.DataRowDelete(m_dtTable_Shop, sRows[i]);
                }
                o.Close();
            }
            if (bRes == true)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }

            return bRes;
        }

        private bool Del_Shop(string _scode)
        {
            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// Runs after the customer finder closes. It queries only the order grid again, whichever
        /// mode the combo shows.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            this.Cursor = Cursors.Wait;
            RefreshSheet_Order();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Queries the order mappings for m_iPt_Kcode again, with the recipient-name and customer
        /// filters.
        /// </summary>
        private void RefreshSheet_Order()//실서버에 리프레쉬
        {
            // SELECT
            string sSelect = GetSqlSelect();


            // WHERE
            string sWhere = string.Empty;

            // This term is always present, so a WHERE clause is always built and Substring(4)
            // always has a leading " AND" to strip.
            sWhere += string.Format(" AND a.pt_kcode = {0}", m_iPt_Kcode);

            if (this.txtOrder.Text != "")
            {

                // In this mode txtOrder filters on ordername. In shop mode the same box filters on
                // the site name.
                sWhere += string.Format(" AND a.ordername LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtOrder.Text));
            }
            if (fbCustomer.Code != "")
            {
                sWhere += string.Format(" AND a.ccode = '{0}'", GVar.Db.AddSlashes(fbCustomer.Code));
            }

            if (sWhere != string.Empty)
            {
                sSelect += " WHERE" + sWhere.Substring(4);
            }
            sSelect += " ORDER BY a.ordername";

            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sSelect, true);
            // Keyed on code alone, which DeleteOrderMain needs when it removes rows by code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
            dataGrid.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// The inner join to customers means mappings whose ccode has no customer row are not
        /// listed. The recipient phone columns are renamed ordertel and orderhtel.
        /// </summary>
        private string GetSqlSelect()
        {
            string sOfficeWhere = string.Empty;

            return "SELECT a.pt_kcode, a.code, a.ccode, a.ordername, b.code1, b.comp_name"
                    + " , a.recipienttel AS ordertel, a.recipienthtel AS orderhtel"
                    + " FROM playauto_usermapping AS a"
                    + " INNER JOIN customers AS b ON a.ccode = b.code";
        }

        /// <summary>
        /// Enter runs only the order query again, even when the combo shows the shop grid.
        /// </summary>
        private void txtOrder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet_Order();
                this.Cursor = Cursors.Arrow;

                if (m_dtTable == null) txtOrder.Focus();
            }
        }

        /// <summary>
        /// Queries the shop mappings again. txtOrder filters on the site name from playauto_code,
        /// and fbCustomer filters on ccode.
        /// </summary>
        private void RefreshSheet_Shop()//실서버에 리프레쉬
        {
            // SELECT
            string sSelect = GetSqlSelect_Shop();


            // WHERE
            string sWhere = string.Empty;

            if (this.txtOrder.Text != "")
            {
                sWhere += string.Format(" AND b.name LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtOrder.Text));

            }
            if (fbCustomer.Code != "")
            {
                sWhere += string.Format(" AND a.ccode = '{0}'", GVar.Db.AddSlashes(fbCustomer.Code));
            }

            if (sWhere != string.Empty)
            {
                sSelect += " WHERE" + sWhere.Substring(4);
            }
            sSelect += " ORDER BY b.name";

            if (m_dtTable_Shop != null) m_dtTable_Shop.Dispose();
            m_dtTable_Shop = GVar.Db.GetDataTable(sSelect, true);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Shop, new string[] { "code" });
            dataGrid_Shop.ItemsSource = m_dtTable_Shop;
        }

        /// <summary>
        /// The left join to customers keeps shop rows that have no mapped customer, with an empty
        /// comp_name. The inner join to playauto_code lists only sites that have a matching code
        /// row.
        /// </summary>
        private string GetSqlSelect_Shop()
        {
            string sOfficeWhere = string.Empty;

            return "SELECT a.CODE, a.site_code, b.name AS site_name, a.ccode, c.code1, c.comp_name"
                    + " FROM playauto_cust AS a"
                    + " INNER JOIN playauto_code AS b ON a.site_code=b.code"
                    + " LEFT JOIN customers AS c ON a.ccode = c.code";
        }

        /// <summary>
        /// Same empty-Enter step as DataView_Prod_PreviewKeyDown, for comp_name in the order grid.
        /// </summary>
        private void DataView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (new string[] { "comp_name" }.Contains(this.dataGrid.CurrentColumn.FieldName) == false)
                return;

            string sValue = string.Empty;
            string sActive = string.Empty;
            if (this.dataGrid.GetFocusedValue() != null)
                sValue = this.dataGrid.GetFocusedValue().ToString();
            if (this.dataGrid.View.ActiveEditor != null)
            {
                if (this.dataGrid.View.ActiveEditor.EditValue != null)
                    sActive = this.dataGrid.View.ActiveEditor.EditValue.ToString();
            }

            if (sValue == string.Empty && sActive == string.Empty
                    && this.dataGrid.View.ActiveEditor != null)
            {
                this.dataGrid.View.ActiveEditor.EditValue = 1;
                this.dataGrid.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Same empty-Enter step, for comp_name in the shop grid.
        /// </summary>
        private void DataView_Shop_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (new string[] { "comp_name" }.Contains(this.dataGrid_Shop.CurrentColumn.FieldName) == false)
                return;

            string sValue = string.Empty;
            string sActive = string.Empty;
            if (this.dataGrid_Shop.GetFocusedValue() != null)
                sValue = this.dataGrid_Shop.GetFocusedValue().ToString();
            if (this.dataGrid_Shop.View.ActiveEditor != null)
            {
                if (this.dataGrid_Shop.View.ActiveEditor.EditValue != null)
                    sActive = this.dataGrid_Shop.View.ActiveEditor.EditValue.ToString();
            }

            if (sValue == string.Empty && sActive == string.Empty
                    && this.dataGrid_Shop.View.ActiveEditor != null)
            {
                this.dataGrid_Shop.View.ActiveEditor.EditValue = 1;
                this.dataGrid_Shop.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void DataView_GotFocus(object sender, RoutedEventArgs e)
        {
            // The row-count check keeps an editor from opening on an empty order grid.
            if (m_dtTable != null && m_dtTable.Rows.Count >= 1 && this.DataView.ActiveEditor == null) this.DataView.ShowEditor();   // 행이 추가되지 않는 상황에서 에디터 숨겨지는 문제해결
        }

        private void DataView_Shop_GotFocus(object sender, RoutedEventArgs e)
        {
            // The row-count check keeps an editor from opening on an empty shop grid.
            if (m_dtTable_Shop != null && m_dtTable_Shop.Rows.Count >= 1 && this.DataView_Shop.ActiveEditor == null) this.DataView_Shop.ShowEditor();   // 행이 추가되지 않는 상황에서 에디터 숨겨지는 문제해결
        }

        /// <summary>
        /// Saves the new index at once, shows only the grid for that mode, relabels the shared name
        /// filter and queries that grid again. Index 0 selects the shop grid; any other index,
        /// including -1, selects the order grid.
        /// </summary>
        private void cmbMapType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_helper.SaveSettingComboBoxIndex(cmbMapType, "플레이오토_거래처매핑타입");
            if (cmbMapType.SelectedIndex == 0)
            {
                dataGrid.Visibility = Visibility.Collapsed;
                dataGrid_Shop.Visibility = Visibility.Visible;
                lblName.Content = "쇼핑몰명";
                RefreshSheet_Shop();
            }
            else
            {
                dataGrid.Visibility = Visibility.Visible;
                dataGrid_Shop.Visibility = Visibility.Collapsed;
                lblName.Content = "수령자명";
                RefreshSheet_Order();
            }
        }
    }
}
