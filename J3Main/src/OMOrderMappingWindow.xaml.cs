/*
 * Lets the user link each order line of a caller-supplied table to a local product by editing the
 * pname cell of a grid. The caller fills m_dtTable and the i_OmKey and i_SiteKey properties before
 * showing the window, and Window_Loaded binds the table and focuses the first row's pname cell.
 * Validating that cell does one of two things. When the text is cleared on a mapped row, it
 * deletes that row's sync and link records. Otherwise it opens a product search and records the
 * chosen product through OmProductTable. On closing, any row still lacking a pcode triggers a
 * confirmation, and the answer sets the DialogResult.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// OMOrderMappingWindow.xaml에 대한 상호 작용 논리를 제공합니다..
    /// </summary>
    public partial class OMOrderMappingWindow : Window
    {
        /// <summary>
        /// Order rows to map. The caller assigns them before the window loads, and the grid edits
        /// them in place through binding. Null leaves the grid unbound.
        /// </summary>
        public DataTable m_dtTable;

        /// <summary>
        /// Per-user settings for this window, keyed by the class name. The grid settings are looked
        /// up by the form config's ID, so the constructor must load m_cfgForm first.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm = null;
        private MjLib.IConfigManager m_cfgGrid = null;

        private ModNaverMarketApi m_modNaverApi = null;

        /// <summary>
        /// Result of the last product search. Only its first row is ever used.
        /// </summary>
        private DataTable m_prodFindedTable = null;

        /// <summary>
        /// Database access for the sync and link records between order-side product codes and local
        /// products.
        /// </summary>
        private OmProductTable m_dbObject_Product_Om;

        public int m_PlayAutoKey
        {
            get;
            set;
        }
        /// <summary>
        /// Key passed to every sync, link and delete call in col_pname_Validate.
        /// </summary>
        public int i_OmKey
        {
            get;
            set;
        }
        /// <summary>
        /// Passed only to UpdateProdLink.
        /// </summary>
        public int i_SiteKey
        {
            get;
            set;
        }

        public OMOrderMappingWindow()
        {
            InitializeComponent();

            m_modNaverApi = ModNaverMarketApi.Instance;

            m_dbObject_Product_Om = new J3Main.DbObject.OmProductTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// Re-arms IsCancel, which Window_Closing clears when the user declines to close, before
        /// closing.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            btnClose.IsCancel = true;
            if (btnClose.IsCancel == true)
            {
                Close();
            }
        }

        /// <summary>
        /// Opens the cell editor as soon as the view gets focus, but only when there is at least
        /// one row and no editor is open, so typing goes straight into the cell.
        /// </summary>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count >= 1)
                { // 배열에 항목이 1개 이상이면
                    if (dataview.ActiveEditor == null)
                    {
                        dataview.ShowEditor();
                    }
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load routine returns false, the window closes before the grid is
            // styled or bound.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            InitSpread();

            if (m_dtTable != null)
            {
                dataGrid1.ItemsSource = m_dtTable;

                if (dataGrid1.VisibleRowCount <= 0)
                { // 보이는 라인수가 0이면
                    return;
                }

                // Puts focus on the pname column at row handle 0, so the user starts on the first
                // row's product name.
                GridColumn pname = dataGrid1.Columns["pname"];
                pname.Focus();
                dataview.VisibleColumns[pname.VisibleIndex].Focus();

                dataview.FocusedRowHandle = 0;
                dataview.Focus();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A null or empty pcode counts as unmapped. The loop stops after the first such row,
            // so the prompt appears at most once per close attempt.
            for (int i = 0; i < dataGrid1.VisibleRowCount; i++)
            {
                if ((dataGrid1.GetCellValue(i, "pcode")?.ToString() ?? "") == "")
                {
                    if(MessageBox.Show("매핑하지 않은 주문자료가 존재합니다. 창을 닫으시겠습니까?"
                        + "\n\n※매핑하지 않은 상품은 매출/주문 처리되지 않습니다.", "", 
                        MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // Yes lets the close go on, with DialogResult false.
                        DialogResult = false;
                    }
                    else
                    {
                        // No cancels the close and clears IsCancel on the close button.
                        btnClose.IsCancel = false;
                        e.Cancel = true;
                    }
                    
                    break;
                }
            }

            if (DialogResult != false)
            { // cancel 클릭으로 창을 닫았으면 DialogResult 값은 False이므로
                DialogResult = true;
            }

            // Form settings and grid layout are saved on every path, including a cancelled close.
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Ignores column changes made before initialization, as well as any not caused by
            // Enter.
            if (this.IsInitialized == false)
                return;

            if (Keyboard.IsKeyDown(Key.Return) == false && this.dataGrid1.IsEnterKeyPressed == false)
            {
                return;
            }

            // Finds the first open ProductFindWindow_Quick and focuses its grid. When that
            // window's secondary-search setting is on, focus moves to the field chosen by its
            // search-kind setting. The loop ends after that window either way.
            foreach (Window w in System.Windows.Application.Current.Windows)
            {
                if (w.GetType() == typeof(ProductFindWindow_Quick))
                {
                    ((ProductFindWindow_Quick)w).dataGrid1.Focus();
                    if (Boolean.Parse(((ProductFindWindow_Quick)w).m_cfgForm.GetValue("2차검색여부", false.ToString())) == false)
                    {
                        break;
                    }
                    // Kinds outside 0 to 5 leave focus on the finder's grid.
                    switch (GMod.ConvertToInt(((ProductFindWindow_Quick)w).m_cfgForm.GetValue("2차검색종류", "0")))
                    {
                        case 0: // 상품명
                            ((ProductFindWindow_Quick)w).txtPname.Focus();
                            break;
                        case 1: // 규격
                            ((ProductFindWindow_Quick)w).txtPnorm.Focus();
                            break;
                        case 2: // 비고
                            ((ProductFindWindow_Quick)w).txtRemarks.Focus();
                            break;
                        case 3: // 원산지
                            ((ProductFindWindow_Quick)w).txtLoadplace.Focus();
                            break;
                        case 4: // 수량
                            // The quantity kind moves focus to the qty column only when the finder
                            // shows multiple quantities. Otherwise focus stays on the finder's
                            // grid.
                            if (((ProductFindWindow_Quick)w).m_parms.IsMultiQtyView == true)
                            {
                                ((ProductFindWindow_Quick)w).dataGrid1.View.Focus();
                                ((ProductFindWindow_Quick)w).dataGrid1.CurrentColumn = ((ProductFindWindow_Quick)w).dataGrid1.Columns["qty"];
                                ((ProductFindWindow_Quick)w).dataGrid1.View.Focusable = true;
                                break;
                            }
                            else
                            {
                                break;
                            }
                        case 5: // 제조사
                            ((ProductFindWindow_Quick)w).txtNameSearch.Focus();
                            break;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Runs when a pname cell is committed and turns the typed text into a product mapping for
        /// that row.
        /// </summary>
        private void col_pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row;

            string s_pcode = string.Empty;

            string s_prod = e.Value == null ? string.Empty : e.Value.ToString();

            bool b_linkinfo = false;
            // A non-empty om_opcode sets this flag, which is passed to ProdSync and
            // UpdateProdLink.
            if (row["om_opcode"].ToString() != "")
            {
                b_linkinfo = true;
            }

            // Clearing the name on a row that has a pcode deletes both the sync record and the
            // link record for that pcode and order codes, then blanks the product columns and the
            // editor. An empty name on an unmapped row falls through and opens the search with
            // empty text.
            if (s_prod == "")
            {
                if ((row["pcode"]?.ToString() ?? "") != "")
                {
                    //연동주문상품정보 삭제
                    m_dbObject_Product_Om.ProdSyncDel(GVar.Db, i_OmKey, row["pcode"].ToString(), row["om_pcode"].ToString(), row["om_opcode"].ToString());

                    //연동 상품 링크 정보 삭제 (실제 차감을 위해 필요한 데이터)
                    m_dbObject_Product_Om.ProdLinkcDel(GVar.Db, i_OmKey, row["pcode"].ToString(), row["om_pcode"].ToString(), row["om_opcode"].ToString());

                    dataGrid1.SetCellValue(e.RowHandle, col_pcode, "");
                    dataGrid1.SetCellValue(e.RowHandle, col_pcode1, "");
                    dataGrid1.SetCellValue(e.RowHandle, col_pnorm, "");
                    dataGrid1.View.ActiveEditor.EditValue = "";

                    return;
                }
            }

            // The search uses the typed text, allows a single selection, enables barcode lookup
            // and is limited to the login user's office code. Adding from the finder is allowed,
            // but creating a new product is not.
            ProductFindWindow.Params parms = new ProductFindWindow.Params(s_prod);
            parms.IsAllowMultiSelect = false;
            parms.IsAllowAddNew = true;
            parms.IsAllowProdAddNew = false;

            parms.Ocode = GVar.LoginUser.OfficeCode;
            parms.IsGetByBarCode = true;
            IFindBox iFind;
            iFind = new ProductTable.DataFind();

            DataTable dt = TableBase.ShowMuitiFindWindow(iFind,
                parms,
                Window.GetWindow(this));
            this.m_prodFindedTable = dt;

            // A cancelled or empty search hides the editor and leaves the row as it was.
            if (this.m_prodFindedTable == null)
            {
                dataGrid1.View.HideEditor();
                return;
            }

            if (this.m_prodFindedTable.Rows.Count <= 0)
            {
                dataGrid1.View.HideEditor();
                return;
            }


            // Only the first selected product is used, and it is saved through ProdSync before any
            // grid cell changes.
            DataRow detailRow = this.m_prodFindedTable.Rows[0];

            // If ProdSync returns false, the editor text is cleared and no link is written.
            if (m_dbObject_Product_Om.ProdSync(GVar.Db, row.Row, i_OmKey, detailRow["code"].ToString(), out s_pcode, b_linkinfo) == false)
            {
                dataGrid1.View.ActiveEditor.EditValue = "";
                return;
            }
            
            // The link is written only after a successful sync, with the product code converted to
            // an int.
            this.m_dbObject_Product_Om.UpdateProdLink(GMod.ConvertToInt(detailRow["code"].ToString()), row.Row, i_SiteKey, i_OmKey, b_linkinfo);

            // The editor shows the product name in place of the search text, and the code, code1
            // and norm columns are filled from the same result row.
            dataGrid1.View.ActiveEditor.EditValue = detailRow["name"];
            dataGrid1.SetCellValue(e.RowHandle, col_pcode, detailRow["code"].ToString());
            dataGrid1.SetCellValue(e.RowHandle, col_pcode1, detailRow["code1"].ToString());
            dataGrid1.SetCellValue(e.RowHandle, col_pnorm, detailRow["norm"].ToString());
        }

        #region User Method...
        /// <summary>
        /// Applies the saved per-user grid style. Window_Loaded calls it before binding the data.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
        }
        #endregion

        /// <summary>
        /// On Enter in an open pname editor, handles the case where both the cell and the editor
        /// hold nothing.
        /// </summary>
        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            if (dataGrid1.View.ActiveEditor == null)
            {
                return;
            }

            // Only the pname column is handled here, so Enter in other columns keeps its default
            // behavior.
            if (!(new string[] { "pname" }).Contains(dataGrid1.CurrentColumn.FieldName))
            {
                return;
            }

            string s_Val_0 = String.Empty;
            string s_Val_1 = String.Empty;

            if (dataGrid1.GetFocusedValue() != null)
            {
                s_Val_0 = dataGrid1.GetFocusedValue().ToString();
            }

            if (dataGrid1.View.ActiveEditor != null)
            {
                if (dataGrid1.View.ActiveEditor.EditValue != null)
                {
                    s_Val_1 = dataGrid1.View.ActiveEditor.EditValue.ToString();
                }
            }

            // 품목코드 값과 품목명이 null 값이면
            if (s_Val_0 == String.Empty && s_Val_1 == String.Empty)
            {
                // Assigning 1 and then the empty string makes the editor value change even though
                // it ends up empty.
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = String.Empty;
            }
        }
    }
}
