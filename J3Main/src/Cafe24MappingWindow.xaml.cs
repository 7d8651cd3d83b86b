/*
 * Lets the user link Cafe24 order rows, supplied by the caller in m_dtTable, to local products by
 * typing into the pname cell of the grid. Validating that cell opens a product search, and the
 * chosen product is checked with ModCafe24. If it passes, the product's code, code1, name and norm
 * are written into the row. Clearing the name of a row that already has a pcode deletes that link
 * through ModCafe24 and blanks the product columns. Pressing Enter in the grid also moves focus
 * into any open ProductFindWindow_Quick. Closing warns when a visible row still has no pcode.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.ComponentModel;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;


namespace J3Main
{
    /// <summary>
    /// Cafe24MappingWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Cafe24MappingWindow : Window
    {
        /// <summary>
        /// Rows shown in the grid; the caller must set this before the window loads, or the grid
        /// stays unbound.
        /// </summary>
        public DataTable m_dtTable;
        public string sMasterCode { get; set; }
        /// <summary>
        /// Neither this nor sMasterCode is read anywhere in this window.
        /// </summary>
        public int m_Cafe24Key { get; set; }

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        ModCafe24 m_ModCafe24;
        DataTable m_prodFindedTable;

        public Cafe24MappingWindow()
        {
            InitializeComponent();

            // Kept for the sync check and the link deletion done in col_pname_Validate.
            m_ModCafe24 = ModCafe24.Instance;
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is looked up by the form config's ID, so the form config has to be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region "이벤트"

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Set before the scan so the button acts as Cancel unless the user declines below.
            btnClose.IsCancel = true;

            // Only rows the grid currently shows are scanned, so rows hidden by a filter are not
            // counted.
            for (int i = 0; i < dataGrid1.VisibleRowCount; i++)
            {
                if ((dataGrid1.GetCellValue(i, "pcode")?.ToString() ?? "") == "")
                {
                    // The question is asked at most once. Yes breaks out of the loop and closes;
                    // any other answer keeps the window open.
                    if (MessageBox.Show("매핑하지 않은 주문자료가 존재합니다. 창을 닫으시겠습니까?\n\n※매핑하지 않은 상품은 매출/주문 처리되지 않습니다.", "", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        btnClose.IsCancel = false;
                        return;
                    }

                    break;
                }
            }

            // Reached when every visible row has a pcode or the user agreed to close anyway.
            this.DialogResult = true;
        }

        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {

        }

        private void dataGrid1_CustomRowFilter(object sender, DevExpress.Xpf.Grid.RowFilterEventArgs e)
        {
        }

        private void dataGrid1_EndSorting(object sender, RoutedEventArgs e)
        {
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
        }

        private void dataview_ColumnHeaderClick(object sender, DevExpress.Xpf.Grid.ColumnHeaderClickEventArgs e)
        {
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // Opens the cell editor as soon as the grid gets focus, so the user can type without a
            // click, but only when there are rows and no editor is already open.
            if (this.m_dtTable != null && this.m_dtTable.Rows.Count >= 1 && this.dataview.ActiveEditor == null)
            {
                this.dataview.ShowEditor();
            }
        }

        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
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
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before the grid is set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // The grid style and config are applied before ItemsSource is set.
            this.InitSpread();

            if (m_dtTable == null)
                return;

            dataGrid1.ItemsSource = m_dtTable;

            if (dataGrid1.VisibleRowCount <= 0)
                return;

            // Puts focus on the pname cell of the first row, the only column this window edits.
            var column = dataGrid1.Columns["pname"];
            column.Focus();
            dataview.VisibleColumns[column.VisibleIndex].Focus();
            dataview.FocusedRowHandle = 0;
            dataview.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // The grid layout is saved each time the window closes.
            dataGrid1.MjSaveLayout();
        }

        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized)
                return;

            // Only column changes caused by Enter go on; changes from mouse clicks or Tab return
            // here.
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
                return;

            // Only the first open ProductFindWindow_Quick is handled, because the loop always
            // breaks once it has been found.
            foreach (Window window in Application.Current.Windows)
            {
                if (window.GetType() == typeof(ProductFindWindow_Quick))
                {
                    ((ProductFindWindow_Quick)window).dataGrid1.Focus();

                    // 포커스설정.
                    if (!bool.Parse(((ProductFindWindow_Quick)window).m_cfgForm.GetValue("2차검색여부", false.ToString())))
                        break;

                    // Picks which search field gets focus from that window's config. For example,
                    // 2 focuses txtRemarks. Case 4 acts only in multi-quantity view, where it
                    // moves to the qty column. Any value outside 0 to 5 leaves focus on its grid.
                    switch (GMod.ConvertToInt(((ProductFindWindow_Quick)window).m_cfgForm.GetValue("2차검색종류", "0")))
                    {
                        case 0: ((ProductFindWindow_Quick)window).txtPname.Focus(); break;
                        case 1: ((ProductFindWindow_Quick)window).txtPnorm.Focus(); break;
                        case 2: ((ProductFindWindow_Quick)window).txtRemarks.Focus(); break;
                        case 3: ((ProductFindWindow_Quick)window).txtLoadplace.Focus(); break;
                        case 4:
                            {
                                if (((ProductFindWindow_Quick)window).m_parms.IsMultiQtyView)
                                {
                                    ((ProductFindWindow_Quick)window).dataGrid1.View.Focus();
                                    ((ProductFindWindow_Quick)window).dataGrid1.CurrentColumn = ((ProductFindWindow_Quick)window).dataGrid1.Columns["qty"];
                                    ((ProductFindWindow_Quick)window).dataGrid1.View.Focusable = true;
                                }
                            }
                            break;
                        case 5: ((ProductFindWindow_Quick)window).txtNameSearch.Focus(); break;
                    }

                    break;
                }
            }
        }

        private void col_pname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {

            // An empty value means the user cleared the product name.
            if((e.Value == null ? string.Empty : e.Value.ToString()) == "")
            {
                DataRowView drv = (DataRowView)e.Row;

                // If the row was already linked, the link is deleted with the pcode, prodname and
                // optionname of the row. Then pcode, code1 and pnorm are blanked, and no search is
                // opened.
                if((drv["pcode"]?.ToString() ?? "") != "")
                {
                    m_ModCafe24.ProdSyncDel(GVar.Db, drv["pcode"].ToString(), drv["prodname"].ToString(), drv["optionname"].ToString());

                    this.dataGrid1.SetCellValue(e.RowHandle, col_pcode, "");
                    this.dataGrid1.SetCellValue(e.RowHandle, col_code1, "");
                    this.dataGrid1.SetCellValue(e.RowHandle, col_pnorm, "");

                    this.dataGrid1.View.ActiveEditor.EditValue = "";

                    return;
                }
            }

            // An empty name on a row with no pcode does not return above, so it reaches this point
            // and opens the search with empty text.
            DataRowView drv1 = (DataRowView)e.Row;

            // 팝업창 실행.
            ProductFindWindow.Params param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The search returns one product, can match by barcode, and is limited to the
            // logged-in user's office.
            param.IsAllowMultiSelect = false;
            param.IsAllowAddNew = true;
            param.IsAllowProdAddNew = false;
            param.Ocode = GVar.LoginUser.OfficeCode;
            param.IsGetByBarCode = true;

            IFindBox finder;
            finder = new ProductTable.DataFind();
            m_prodFindedTable = ProductTable.ShowMuitiFindWindow(finder, param, Window.GetWindow(this));

            // A null or empty result means nothing was chosen. The editor is closed and the row is
            // left unchanged.
            if (m_prodFindedTable == null)
            {
                this.dataGrid1.View.HideEditor();
                return;
            }

            if (m_prodFindedTable.Rows.Count <= 0)
            {
                this.dataGrid1.View.HideEditor();
                return;
            }

            // Only the first returned row is used.
            DataRow dr = m_prodFindedTable.Rows[0];

            string msg = string.Empty;
            string msg1 = string.Empty;

            // If the sync check rejects the chosen product, the typed text is cleared and the row
            // keeps its old product columns.
            if (!m_ModCafe24.ProdSyncCheckYn_SYNC(GVar.Db, dr["pcode"].ToString(), drv1["prodname"].ToString(), drv1["optionname"].ToString(), out msg, true))
            {
                this.dataGrid1.View.ActiveEditor.EditValue = "";
                return;
            }

            this.dataGrid1.SetCellValue(e.RowHandle, col_pcode, dr["code"].ToString());
            this.dataGrid1.SetCellValue(e.RowHandle, col_code1, dr["code1"].ToString());
            // The name goes through the active editor rather than SetCellValue, because the
            // editor's value is what this pname cell commits when validation ends.
            this.dataGrid1.View.ActiveEditor.EditValue = dr["name"];
            this.dataGrid1.SetCellValue(e.RowHandle, col_pnorm, dr["norm"].ToString());
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid
                        , this
                        , MjDataGrid.MjDataGridStyle.VIEW
                        , MjDataGrid.CustomSummaryType.None);
        }

        /// <summary>
        /// Only Enter pressed inside an open editor on the pname column goes further.
        /// </summary>
        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            if (this.dataGrid1.View.ActiveEditor == null)
            {
                return;
            }

            string[] columns = new string[] { "pname" };
            if (!columns.Contains(this.dataGrid1.CurrentColumn.FieldName))
            {
                return;
            }

            string focusedValue = string.Empty;
            string newValue = string.Empty;
            if (this.dataGrid1.GetFocusedValue() != null)
            {
                focusedValue = this.dataGrid1.GetFocusedValue().ToString();
            }
            if (this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null)
            {
                newValue = this.dataGrid1.View.ActiveEditor.EditValue.ToString();
            }
            // If the cell was empty and the editor is still empty, the editor value is set to 1
            // and then back to empty. The cell stays empty, but the editor's value has been
            // assigned again.
            if (focusedValue == string.Empty && newValue == string.Empty) // if the value was an empty string and it's still empty, make them the same to avoid the message box
            {
                this.dataGrid1.View.ActiveEditor.EditValue = 1;
                this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }
    }
}
