/*
 * Lets the user link each incoming order row to a product in the local catalogue. The caller
 * supplies the rows in m_dtTable and the key in m_PlayAutoKey before the window loads. On load the
 * table is bound to the grid and an editor is opened in the first editable column. When a
 * product-name cell is confirmed, a product search runs with the typed text. The chosen product is
 * recorded through ModPlayAuto and its code is written into the row's pcode cell. Clearing the
 * name removes an existing link instead. Closing warns when any row still has a blank pcode.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// PlayAutoOrderMapping.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PlayAutoOrderMapping
    {
        /// <summary>
        /// Must be assigned before Window_Loaded; if it is null the grid stays unbound and the
        /// focus-on-load logic is skipped.
        /// </summary>
        public DataTable m_dtTable = null;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private ModPlayAuto m_ModPlayAuto;
        /// <summary>
        /// Holds the result of the most recent product search; only its first row is ever used.
        /// </summary>
        private DataTable m_prodFindedTable;
        public String sMasterCode { get; set; } = null;
        /// <summary>
        /// Passed as a string to every ModPlayAuto sync call to identify which mapping set the rows
        /// belong to.
        /// </summary>
        public int m_PlayAutoKey { get; set; } = 0;

        public PlayAutoOrderMapping()
        {
            InitializeComponent();
            m_ModPlayAuto = ModPlayAuto.Instance;
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid configuration is looked up by the form configuration's ID, so the form
            // config has to be fetched first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            btnClose.IsCancel = true;

            // Only the first row with a blank pcode prompts. Yes stops the scan and closes with
            // DialogResult true. No restores IsCancel to false and returns without closing. For
            // example, pcodes "A1", "", "" produce a single prompt.
            for (int i = 0; i < dataGrid1.VisibleRowCount; i++)
            {
                string pcode = dataGrid1.GetCellValue(i, "pcode")?.ToString() ?? "";
                if (pcode == "")
                {
                    if (MessageBox.Show("매핑하지 않은 주문자료가 존재합니다. 창을 닫으시겠습니까?\n\n※매핑하지 않은 상품은 매출/주문 처리되지 않습니다." ,"" , MessageBoxButton.YesNo , MessageBoxImage.Question ) == MessageBoxResult.Yes )
                    {
                        break;
                    }
                    else
                    {
                        btnClose.IsCancel = false;
                        return;
                    }
                }
            }

            DialogResult = true;
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {

        }

        private void dataGrid1_CustomRowFilter(object sender, RowFilterEventArgs e)
        {

        }

        private void dataGrid1_EndSorting(object sender, RoutedEventArgs e)
        {

        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {

        }

        private void dataview_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
        {

        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens an editor whenever the view gains focus, but only if there is at least one row
            // and no editor is already active.
            if (m_dtTable != null && m_dtTable.Rows.Count >= 1)
            {
                if (this.dataview.ActiveEditor == null)
                    this.dataview.ShowEditor();
            }
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
           
        }

        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
        }

        private void dataGrid1_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {

        }

        private void dataGrid1_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }
            InitSpread();

            // If the table is empty after binding, focus is left alone.
            if (m_dtTable != null)
            {

                dataGrid1.ItemsSource = m_dtTable;

                if ( dataGrid1.VisibleRowCount <= 0)
                {
                    return;
                }
                GridColumn gcolumn = dataGrid1.Columns["pname"];

                // Puts focus on the pname column of the first row before an editor is opened.
                gcolumn.Focus();
                this.dataview.VisibleColumns[gcolumn.VisibleIndex].Focus();
                this.dataview.FocusedRowHandle = 0;
                this.dataview.Focus();

                // Walks the visible columns in order and stops at the first one that actually
                // yields an active editor, so non-editable columns are skipped.
                foreach (GridColumn col in this.dataview.VisibleColumns)
                {
                    this.dataview.FocusedColumn = col;
                    this.dataview.ShowEditor();

                    if (dataview.ActiveEditor != null)
                    {
                        break;
                    }
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // The grid layout is saved after the shared closing routine runs.
            dataGrid1.MjSaveLayout();
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Column changes raised during initialisation are ignored.
            if (!this.IsInitialized)
                return;

            // Reacts only when the column change was driven by Enter, either held down now or
            // flagged by the grid.
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
                return;

            // Acts on the first open ProductFindWindow_Quick only and gives its grid focus. If
            // that window's secondary-search setting is true, focus then moves to the field chosen
            // by the secondary-search type. The stored flag must parse as a bool.
            foreach (Window w in Application.Current.Windows)
            {
                if (w.GetType() == typeof(ProductFindWindow_Quick))
                {
                    ((ProductFindWindow_Quick)w).dataGrid1.Focus();


                    if (!bool.Parse(((ProductFindWindow_Quick)w).m_cfgForm.GetValue("2차검색여부", false.ToString())))
                        break;

                    switch (GMod.ConvertToInt(((ProductFindWindow_Quick)w).m_cfgForm.GetValue("2차검색종류", "0")))
                    {
                        case 0:     // 2차검색창 위치 : 상품명
                            ((ProductFindWindow_Quick)w).txtPname.Focus();
                            break;

                        case 1:     // 2차검색창 위치 : 규격
                            ((ProductFindWindow_Quick)w).txtPnorm.Focus();
                            break;

                        case 2:     // 2차검색창 위치 : 비고
                            ((ProductFindWindow_Quick)w).txtRemarks.Focus();
                            break;

                        case 3:     // 2차검색창 위치 : 입고처
                            ((ProductFindWindow_Quick)w).txtLoadplace.Focus();
                            break;

                        case 4:     // 2차검색창 위치 : 수량입력창
                            // With a multi-quantity view, focus goes to the qty column. Otherwise
                            // it stays on the grid focused above.
                            if (((ProductFindWindow_Quick)w).m_parms.IsMultiQtyView)
                            {
                                ((ProductFindWindow_Quick)w).dataGrid1.View.Focus();
                                ((ProductFindWindow_Quick)w).dataGrid1.CurrentColumn = ((ProductFindWindow_Quick)w).dataGrid1.Columns["qty"];
                                ((ProductFindWindow_Quick)w).dataGrid1.View.Focusable = true;
                            }
                            break;

                        case 5:     // 2차검색창 위치 : 제품형태명
                            ((ProductFindWindow_Quick)w).txtNameSearch.Focus();
                            break;

                        default:
                            break;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Runs when a pname cell is committed and decides between unlinking the row and searching
        /// for a product.
        /// </summary>
        private void col_pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            DataRowView currentRow = (DataRowView)e.Row;
            string prodname = e.Value == null ? string.Empty : e.Value.ToString();

            // A blank name on a row that already has a pcode removes that link, using the row's
            // mastercode, prodname, option and pcode. It then clears the pcode cell and the editor
            // without searching. A blank name with no pcode falls through to a search with empty
            // text.
            if (prodname == "")
            {
                if ((currentRow["pcode"]?.ToString() ?? "") != "")
                {
                    m_ModPlayAuto.ProdSyncDel(GVar.Db, m_PlayAutoKey.ToString(), currentRow["mastercode"].ToString(), currentRow["prodname"].ToString(), currentRow["option"].ToString(), currentRow["pcode"].ToString());

                    dataGrid1.SetCellValue(e.RowHandle, col_pcode, "");
                    dataGrid1.View.ActiveEditor.EditValue = "";
                    return;
                }
            }
            // The search is single-select, allows lookup by barcode, and is limited to the
            // logged-in user's office.
            ProductFindWindow.Params parms = new ProductFindWindow.Params(prodname);
            parms.IsAllowMultiSelect = false;
            parms.IsAllowAddNew = true;
            parms.IsAllowProdAddNew = false;
            parms.Ocode = GVar.LoginUser.OfficeCode;
            parms.IsGetByBarCode = true;

            IFindBox findBox = new DbObject.ProductTable.DataFind();
            m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, parms, Window.GetWindow(this));
            // A cancelled search (null) or an empty result only closes the editor, so any earlier
            // pcode in the row is kept.
            if (m_prodFindedTable == null)
            {
                dataGrid1.View.HideEditor();
                return;
            }

            if (m_prodFindedTable.Rows.Count <= 0)
            {
                dataGrid1.View.HideEditor();
                return;
            }

            DataRow row = m_prodFindedTable.Rows[0];
            string addString = string.Empty;
            string sErr = string.Empty;
            string option = dataGrid1.GetCellValue(e.RowHandle, col_option)?.ToString() ?? "";


            // Rows with option text are linked per option through OptionProdSyncCheckYn. Rows
            // without it are linked per product through OrdProdSyncCheckYn.
            if (option.Length > 0)
            {
                m_ModPlayAuto.OptionProdSyncCheckYn(GVar.Db, m_PlayAutoKey.ToString(),
                    currentRow["mastercode"].ToString(), currentRow["prodname"].ToString(), option, row["code"].ToString(), 0, 0, 0, "", out sErr);
            }
            else
            {
                m_ModPlayAuto.OrdProdSyncCheckYn(GVar.Db, m_PlayAutoKey.ToString(),
                    currentRow["mastercode"].ToString(), currentRow["prodname"].ToString(), row["code"].ToString(), 0, 0, 0, out sErr);
            }
            // Example: typing "abc" and picking product code 1203 sets pcode to 1203, and the cell
            // then shows that product's name.
            dataGrid1.SetCellValue(e.RowHandle, col_pcode, row["code"].ToString());
            dataGrid1.View.ActiveEditor.EditValue = row["name"];
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
        }

        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.dataGrid1.View.ActiveEditor == null)
                    return;

                // Only the pname column gets this Enter handling.
                if (!(new[] { "pname" }.Contains(this.dataGrid1.CurrentColumn.FieldName)))
                    return;

                string FocusedValue = string.Empty;
                string EditText = string.Empty;

                if (this.dataGrid1.GetFocusedValue() != null)
                    FocusedValue = this.dataGrid1.GetFocusedValue().ToString();
                if (this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null)
                    EditText = this.dataGrid1.View.ActiveEditor.EditValue.ToString();

                // When both the stored value and the editor text are empty, the editor value goes
                // through 1 and back to empty. The editor therefore sees two value changes while
                // ending up blank.
                if (FocusedValue == string.Empty && EditText == string.Empty)
                {
                    this.dataGrid1.View.ActiveEditor.EditValue = 1;
                    this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }
    }
}
