/*
 * Drives a packing and shipment window for one sale order. The upper grid lists the order's lines
 * joined to their outbound records, one row per sale_ord_out entry; the lower grid lists the
 * records already packed or shipped. Scanning a barcode adds a unit, box or bowl pack quantity to
 * a row's scan counter, and when the counter reaches the outbound quantity the record is marked
 * packed and the lower grid is reloaded. From the lower grid, selected records can be unpacked, or
 * confirmed out, which creates or reuses a sale slip, inserts a detail line, copies pallets,
 * records the delivery on the order and marks the record shipped. Both grids are DataTables held
 * in fields and reloaded from the database after changes, keyed by out_midx and midx so rows can
 * be found from either side.
 */
#region using
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Input;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

using MjWpfControls;

using MjLib;

using J3Main.DbObject;
using J3Main.Modules;
#endregion

namespace J3Main
{
    /// <summary>
    /// WmsSaleOrderPackingWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WmsSaleOrderPackingWindow : Window
    {
        // WMS 불출 check_state 값 (0:불출대기, 1:불출완료, 2:패킹완료, 3:출고완료)
        private enum CheckStateType { WAIT = 0, PACKING = 2, CONFIRM_OUT = 3 }
        /// <summary>
        /// Same numbers as CheckStateType, used only to pick display text in the two unbound state
        /// columns. Any other value, including 1, falls to a fourth text.
        /// </summary>
        private enum SaleOrderCheckState { Wait = 0, Packing = 2, ConfirmOut = 3 }

        #region [ 멤버변수 ]
        /// <summary>
        /// Rows of the upper grid, one per outbound record of the order, keyed by out_midx. It
        /// stays null when the query fails, which is why most handlers test it first.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Rows of the lower grid: outbound records with check_state above 1, keyed by midx, plus a
        /// blank entry row that AddEmptyCheckRow appends.
        /// </summary>
        private DataTable m_dtTable_Check = null;
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Table object for sale_ord_out. It supplies new blank rows, row insert and update, and
        /// the KeyField that DeleteCheck uses to read row keys.
        /// </summary>
        private SaleOrdOutTable m_dbCheckMst = null;
        /// <summary>
        /// Order-detail table object whose OrderDelivery records a shipped quantity against the
        /// order line during BatchSale.
        /// </summary>
        private SaleOrderDetTable m_dbDet = null;

        /// <summary>
        /// Last lower-grid row that RecSaveCheck inserted successfully.
        /// </summary>
        DataRow m_dtRowCheckMst = null;
        /// <summary>
        /// Sale order master key as text, spliced into every order-level query. It is "-1" when the
        /// caller passes an empty string, so those queries return no rows.
        /// </summary>
        private string m_sMidx = null;
        bool m_bShowEditorNo = false;
        #endregion

        #region [ 생성자 - WmsSaleOrderPackingWindow ]
        /// <summary>
        /// Loads per-user form and grid settings keyed by this type's name and creates the two
        /// table objects. No data is read until the window content is rendered.
        /// </summary>
        public WmsSaleOrderPackingWindow(string _sMidx)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dbCheckMst = new SaleOrdOutTable(GVar.Db);
            m_dbDet = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            this.m_sMidx = "-1";
            if (_sMidx != "")
                this.m_sMidx = _sMidx;
        }
        #endregion

        #region [ 이벤트 - window ]
        /// <summary>
        /// Runs after Window_Loaded has styled the grids. It reloads both grids, fills the header
        /// labels from the first order row, and puts the caret in the barcode box so scanning can
        /// start at once.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet_Main();
            SetInfo();
            this.txtSearchProd.Focus();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // WindowLoadedCommon can refuse the window; the window then closes before any grid
            // setup or data load happens.
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                this.Close();
                return;
            }

            // Single scans and batch packing both read the packing date from this picker.
            dtpDate.ToDay();

            DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "Default");
            DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1_Check, "Default");

            InitSpread();            
        }
        /// <summary>
        /// Applies the saved grid layout and number formats. Quantity, price and amount columns use
        /// the decimal places configured for each kind, and box and piece counts always show zero
        /// decimals. Project, box and bowl columns are hidden and kept out of the column chooser
        /// when those features are off.
        /// </summary>
        private void InitSpread()
        {   
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid1.SetColumnTypeNumber(this.col_qtycheck.FieldName, GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber(this.col_price.FieldName, GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber(this.col_tot_amt.FieldName, GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber(this.col_delivery_qty.FieldName, GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber(this.col_cancel_qty.FieldName, GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber(this.col_non_qty.FieldName, GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber(this.col_out_qty.FieldName, GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            this.dataGrid1.SetColumnTypeNumber(this.col_out_box_qty.FieldName, 0, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber(this.col_out_pce_qty.FieldName, 0, false, false, true, false);

            // 글로벌 사용일때 및 프로젝트 관리 사용시 사용
            if (GVar.ConfigDB.AddonProjectManage)
            {
                this.col_const_name.Visible = true;
                this.col_const_name.AllowPrinting = true;
                this.col_const_name.ShowInColumnChooser = true;
            }
            else
            {
                this.col_const_name.Visible = false;
                this.col_const_name.AllowPrinting = false;
                this.col_const_name.ShowInColumnChooser = false;
            }

            // Without box handling, the box and piece counts of the outbound record are hidden,
            // and the chooser cannot bring them back.
            if (!GVar.IsBoxUse)
            {
                this.dataGrid1.SetColumnHidden(this.col_out_box_qty.FieldName, true);
                this.dataGrid1.SetColumnHidden(this.col_out_pce_qty.FieldName, true);
                this.col_out_box_qty.ShowInColumnChooser = false;
                this.col_out_pce_qty.ShowInColumnChooser = false;
            }

            this.dataGrid1_Check.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid1_Check.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1_Check.SetColumnTypeNumber("box_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1_Check.SetColumnTypeNumber("bowl_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1_Check.SetColumnTypeNumber("pce_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            // The pack-size columns are hidden only when they are currently visible, so a layout
            // that already hides them is left as it is.
            if (!GVar.IsBoxUse && this.colc_packqty.Visible)
            {
                this.dataGrid1_Check.SetColumnHidden("packqty", true);
            }

            if (!GVar.IsBowlUse && this.colc_bowlpackqty.Visible)
            {
                this.dataGrid1_Check.SetColumnHidden("bowlpackqty", true);
            }

            if (!GVar.IsBoxUse)
            {
                this.dataGrid1_Check.SetColumnHidden("box_qty", true);
                this.dataGrid1_Check.SetColumnHidden("pce_qty", true);
                this.colc_box_qty.ShowInColumnChooser = false;
                this.colc_pce_qty.ShowInColumnChooser = false;
            }

            if (!GVar.IsBowlUse)
            {
                this.dataGrid1_Check.SetColumnHidden("bowl_qty", true);
                this.colc_bowl_qty.ShowInColumnChooser = false;
            }
         }       
        /// <summary>
        /// Saves the window settings and then both grid layouts, so the next opening restores
        /// column order and widths.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid1_Check.MjSaveLayout();
        }
        /// <summary>
        /// F5 without modifiers unpacks the selected lower-grid records. Escape closes the window
        /// and is marked handled so no child control also reacts to it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnCheckDel);
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region [ 메소드 ] 

        #region > SetInfo
        /// <summary>
        /// 화면 상단의 정보 셋팅
        /// </summary>
        private void SetInfo()
        {
            // Every upper-grid row belongs to the same order, so the first row supplies the order
            // number, customer name and order date for the header. Nothing changes when the table
            // is empty.
            if (m_dtTable == null)
            {
                return;
            }

            if (m_dtTable.Rows.Count > 0)
            {
                DataRow row = m_dtTable.Rows[0];
                txt_data0.Content = row["midx"].ToString();
                txt_data1.Content = row["comp_name"].ToString();
                txt_data2.Content = row["orddate"].ToString();
            }
        }
        #endregion

        #region > txtSearchProd_KeyDown
        /// <summary>
        /// Handles a barcode scan on Enter. It finds products whose unit, box or (when bowls are
        /// used) bowl barcodes match the trimmed text, then picks the first upper-grid row for that
        /// product that still has open quantity and is not packed. It adds one pack's worth of
        /// units to that row's qtycheck counter. At most one row is counted per scan, and the box
        /// is cleared on every exit path so the next scan starts empty.
        /// </summary>
        private void txtSearchProd_KeyDown(object sender, KeyEventArgs e)
        {
            string sSQL = string.Empty;
            string sWHERE = string.Empty;

            int bcodeType = 0;
            // Units added per scan. It is replaced by the product's bowl or box pack size,
            // depending on which barcode kind matched.
            int packqty = 1;

            DataTable dtProd = null;

            if (e.Key == Key.Return)
            {
                // With no order rows loaded nothing can be counted, so the scan is discarded.
                if (m_dtTable == null)
                {
                    txtSearchProd.Text = "";
                    return;
                }

                if (m_dtTable.Rows.Count == 0)
                {
                    txtSearchProd.Text = "";
                    return;
                }

                if (txtSearchProd.Text.ToString() != string.Empty)
                {
                    sSQL = "";
                    sSQL = "SELECT a.code, ";
                    sSQL += " a.pce_bcode1, a.pce_bcode2, a.pce_bcode3, ";
                    sSQL += " a.box_bcode1, a.box_bcode2, a.box_bcode3, ";
                    sSQL += " a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3, ";
                    sSQL += " a.packqty, a.bowlpackqty ";
                    // With the extended barcode add-on, slots 4 to 20 of each barcode kind are
                    // also selected so GetBcodeType can compare them.
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        for (int n = 4; n <= 20; n++)
                        {
                            sSQL += ", a.pce_bcode" + n + ", a.box_bcode" + n + ", a.bowl_bcode" + n;
                        }
                    }
                    sSQL += " FROM product_m AS a";
                    sSQL += " WHERE";
                    sSQL += " 1 = 1";
                    sWHERE = "";
                    // Bowl barcode columns are searched only when bowls are in use; otherwise a
                    // bowl barcode finds no product.
                    if (!GVar.IsBowlUse)
                    {
                        sWHERE += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.box_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.box_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.box_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

                        // Extended slots 4 to 20 for unit and box barcodes, ORed into the same
                        // group as slots 1 to 3.
                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            sWHERE += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        }

                        // Closes the OR group opened by the first condition, so the whole group is
                        // ANDed with the always-true 1 = 1.
                        sWHERE += ")";
                    }
                    else
                    {
                        sWHERE += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.box_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.box_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.box_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        sWHERE += " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";

                        // Extended slots for all three kinds, including bowl slots 4 to 20.
                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            sWHERE += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.box_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                            sWHERE += " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim()) + "'";
                        }

                        sWHERE += ")";
                    }

                    sSQL += sWHERE;

                    dtProd = GVar.Db.GetDataTable(sSQL);

                    // A failed lookup clears the box and ends the scan without touching any row.
                    if (dtProd == null)
                    {
                        txtSearchProd.Text = "";
                        return;
                    }

                    if (dtProd.Rows.Count > 0)
                    {
                        for (int row = 0; row < dtProd.Rows.Count; row++)
                        {
                            DataRow drProd = dtProd.Rows[row];

                            // Pack-size kind of the matched barcode: 0 unit, 1 bowl, 2 box.
                            bcodeType = GetBcodeType(drProd);
                            string strfilter = string.Empty;
                            // The product code is compared unquoted as a number. Several outbound
                            // rows of the order can share one product, so Select may return more
                            // than one.
                            strfilter = " pcode = " + drProd["code"].ToString();
                            DataRow[] drSheet = m_dtTable.Select(strfilter); 
                            if (drSheet.Length > 0)
                            {
                                for (int rowsheet = 0; rowsheet < drSheet.Length; rowsheet++)
                                {
                                    DataRow dr = drSheet[rowsheet];
                                    // Walks grid row handles 0 to count-1 and counts the data row
                                    // only when the grid returns it for one of those handles.
                                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                                    {
                                        DataRowView drView = this.dataGrid1.GetRow(i) as DataRowView;
                                        if (drView != null && dr == drView.Row)
                                        {
                                            // Only rows with order quantity still open and
                                            // check_state below 2 (waiting) are counted. Packed
                                            // and shipped records are passed over, so the next
                                            // matching row gets the scan.
                                            if (double.Parse(dr["non_qty"].ToString()) > 0 && int.Parse(dr["check_state"].ToString()) < 2)
                                            {
                                                if(bcodeType == 1)
                                                {
                                                    packqty = int.Parse(drProd["bowlpackqty"].ToString());
                                                }
                                                else if (bcodeType == 2)
                                                {
                                                    packqty = int.Parse(drProd["packqty"].ToString());
                                                }
                                                else
                                                {
                                                    packqty = 1;
                                                }

                                                // A product with no pack size recorded (0) still
                                                // counts one unit per scan.
                                                if (packqty == 0)
                                                {
                                                    packqty = 1;
                                                }

                                                // An overshoot is clamped. With out_qty 10, qtycheck
                                                // 6 and a box of 6 the sum would be 12, so qtycheck
                                                // is set to 10 and the record is packed at once.
                                                if (int.Parse(dr["qtycheck"].ToString()) + packqty > double.Parse(dr["out_qty"].ToString()))
                                                {
                                                    dr["qtycheck"] = dr["out_qty"];
                                                    dr.AcceptChanges();

                                                    BatchCheckRow(dr);

                                                    txtSearchProd.Text = "";
                                                    return;
                                                }

                                                // Otherwise the counter grows by one pack, and
                                                // AcceptChanges keeps the edit from showing as a
                                                // pending change.
                                                dr["qtycheck"] = int.Parse(dr["qtycheck"].ToString()) + packqty;
                                                dr.AcceptChanges();

                                                // Values are compared as text. When the counter
                                                // reaches an out_qty of 10, the record is packed and
                                                // BatchCheckRow resets the counter to 0.
                                                if (dr["out_qty"].ToString() == dr["qtycheck"].ToString())
                                                {
                                                    BatchCheckRow(dr);
                                                    txtSearchProd.Text = "";
                                                    return;
                                                }

                                                // On a partial count the counter stays on the row
                                                // and the scan ends without packing.
                                                txtSearchProd.Text = "";
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Reached when no product matched or no row was eligible; the scan is
                    // discarded.
                    txtSearchProd.Text = "";
                }
            }
        }
        /// <summary>
        /// Tells which barcode kind of a product row equals the current search text, escaped the
        /// same way as in the query: unit slots give 0, box 2 and bowl 1. Slots 1 to 3 are checked
        /// first, in unit, box, bowl order. The extended loop over slots 4 to 20 runs only while
        /// nothing has matched: a unit match breaks out leaving 0, and a box or bowl match ends the
        /// loop through its rtn == 0 condition. No match at all also yields 0, so the scan counts
        /// as a single unit.
        /// </summary>
        private int GetBcodeType(DataRow _nRow)
        {
            int rtn = 0;
            string sSearchText = string.Empty;
            sSearchText = GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim());

            if (_nRow["pce_bcode1"].ToString() == sSearchText)
            {
                rtn = 0;
            }
            else if (_nRow["pce_bcode2"].ToString() == sSearchText)
            {
                rtn = 0;
            }
            else if (_nRow["pce_bcode3"].ToString() == sSearchText)
            {
                rtn = 0;
            }
            else if (_nRow["box_bcode1"].ToString() == sSearchText)
            {
                rtn = 2;
            }
            else if (_nRow["box_bcode2"].ToString() == sSearchText)
            {
                rtn = 2;
            }
            else if (_nRow["box_bcode3"].ToString() == sSearchText)
            {
                rtn = 2;
            }
            else if (_nRow["bowl_bcode1"].ToString() == sSearchText)
            {
                rtn = 1;
            }
            else if (_nRow["bowl_bcode2"].ToString() == sSearchText)
            {
                rtn = 1;
            }
            else if (_nRow["bowl_bcode3"].ToString() == sSearchText)
            {
                rtn = 1;
            }
            else if (GVar.ConfigDB.AddonAllalor)
            {
                for (int n = 4; n <= 20 && rtn == 0; n++)
                {
                    if (_nRow["pce_bcode" + n].ToString() == sSearchText)
                    {
                        break;
                    }
                    if (_nRow["box_bcode" + n].ToString() == sSearchText)
                    {
                        rtn = 2;
                    }
                    else if (_nRow["bowl_bcode" + n].ToString() == sSearchText)
                    {
                        rtn = 1;
                    }
                }
            }

            return rtn;
        }
        #endregion

        #region > BatchCheckRow
        /// <summary>
        /// 일괄출고 체크시..
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_bMsgYn"></param>
        private void BatchCheckRow(DataRow _nRow, bool _bMsgYn = true)
        {
            // 판매출고(납품처리)
            double dOutQty = 0d;
            // out_qty is unboxed straight to double, so the query must return the column as a
            // double. Records with zero or negative outbound quantity are never packed.
            dOutQty = (double)_nRow["out_qty"];

            if (dOutQty > 0d)
            {
                DateTime dPackingDate = dtpDate.DateTime;

                // Packs with the date picked on screen. Only on success is the scan counter
                // cleared and the lower grid reloaded, so the newly packed record appears there.
                if (UpdatePacking(_nRow, dPackingDate))
                {
                    _nRow["qtycheck"] = 0;
                    _nRow.AcceptChanges();
                    RefreshSheet_Check();
                }
            }           
        }

        /// <summary>
        /// Sets the outbound record named by out_midx to packed (2) with the given packing date.
        /// The new state is copied into the upper-grid row only when the update touched at least
        /// one row; otherwise it returns false and callers leave the row as it was.
        /// </summary>
        private bool UpdatePacking(DataRow _nRow, DateTime _dPackingDate)
        {
            bool rtn = false;
            string sSQLSelect = string.Empty;

            sSQLSelect = string.Empty;

            sSQLSelect = " UPDATE sale_ord_out SET ";
            sSQLSelect += "  check_state = " + ((int)CheckStateType.PACKING).ToString();
            sSQLSelect += " ,packingdate = '" + _dPackingDate.ToString("yyyy-MM-dd") + "'";
            sSQLSelect += " where ";
            sSQLSelect += " midx = " + _nRow["out_midx"].ToString();
            
            if (GVar.Db.ExecuteNonQuery(sSQLSelect) > 0)
            {
                _nRow["check_state"] = (int)CheckStateType.PACKING;
                _nRow.AcceptChanges();
                rtn = true;
            }

            return rtn;
        }
        /// <summary>
        /// Reverses UpdatePacking for one outbound key: the state goes back to waiting (0) and the
        /// packing date is cleared. Grid rows are not touched here; DeleteCheck updates them after
        /// a true result.
        /// </summary>
        private bool UpdateUnPacking(int _iMidx)
        {
            bool rtn = false;
            string sSQLSelect = string.Empty;

            sSQLSelect = string.Empty;

            sSQLSelect = " UPDATE sale_ord_out SET ";
            sSQLSelect += "  check_state = " + ((int)CheckStateType.WAIT).ToString();
            sSQLSelect += " ,packingdate = null";
            sSQLSelect += " where ";
            sSQLSelect += " midx = " + _iMidx.ToString();

            if (GVar.Db.ExecuteNonQuery(sSQLSelect) > 0)
            {
                rtn = true;
            }

            return rtn;
        }
        #endregion

        #region > UpdateCheckRow
        /// <summary>
        /// Sets check_state on one sale_ord_d line: 0 when clearing, 2 otherwise. An order-detail
        /// row addresses the line by its midx and seq, and an outbound row by ord_midx and ord_seq.
        /// Only a change to packing on an order-detail row is copied back into the in-memory row.
        /// </summary>
        private bool UpdateCheckRow(DataRow _nRow, bool _bCheckDelYn, int _iCheckKey, bool _bMainRowYn = true)
        {
            bool rtn = false;
            string sSQLSelect = string.Empty;

            sSQLSelect = "";

            sSQLSelect = "UPDATE sale_ord_d SET";

            if (_bCheckDelYn)
            {
                sSQLSelect += " check_state = 0";
            }
            else
            {
                sSQLSelect += " check_state = " + ((int)CheckStateType.PACKING).ToString();
            }
            sSQLSelect += " WHERE";

            if (_bMainRowYn)
            {
                sSQLSelect += " midx = " + _nRow["midx"].ToString();
                sSQLSelect += " AND seq = " + _nRow["seq"].ToString();
            }
            else
            {
                sSQLSelect += " midx = " + _nRow["ord_midx"].ToString();
                sSQLSelect += " AND seq = " + _nRow["ord_seq"].ToString();
            }

            if (GVar.Db.ExecuteNonQuery(sSQLSelect) > 0)
            {
                if (!_bCheckDelYn)
                {
                    if (_bMainRowYn)
                    {
                        _nRow["check_state"] = (int)CheckStateType.PACKING;
                        _nRow.AcceptChanges();
                    }
                }

                rtn = true;
            }

            return rtn;
        }
        #endregion

        #region > InsertCheckRow
        /// <summary>
        /// 검수 데이터를 추가(생성) 한다..
        /// </summary>
        /// <param name="_iKey"></param>
        private void InsertCheckRow(int _iKey)
        {
            string sSQL = string.Empty;
            DataTable dtChekRow = null;

            // Uses the single-record form of the lower-grid query, so the record must already be
            // packed or shipped to be found. It is then imported into the lower table ahead of a
            // fresh blank entry row.
            sSQL = GetSelectSql_Check(_iKey.ToString(), false);

            dtChekRow = GVar.Db.GetDataTable(sSQL);

            if (dtChekRow == null)
            {
                return;
            }

            if (dtChekRow.Rows.Count > 0)
            {
                DataRow dr = dtChekRow.Rows[0];

                GVar.Db.DataRowDelete(m_dtTable_Check, 0);

                m_dtTable_Check.ImportRow(dr);
                AddEmptyCheckRow();
            }
        }
        #endregion

        #region > UpdateOutState
        /// <summary>
        /// 주문상세 정보의 검수상태를 변경
        /// </summary>
        /// <param name="_iKey"></param>
        /// <param name="_iType"></param>
        private void UpdateOutState(int _iKey, int _iType)
        {
            // Writes any state value to one outbound record. It does not check how many rows
            // changed and does not update either grid.
            string sSQL = string.Empty;

            sSQL = "UPDATE sale_ord_out SET";
            sSQL += " check_state = " + _iType.ToString();
            sSQL += " WHERE";
            sSQL += " midx = " + _iKey.ToString();

            GVar.Db.ExecuteNonQuery(sSQL);
        }
        #endregion

        #region > RefreshSheet_Main
        /// <summary>
        /// Reloads the order rows and then the packed rows, showing a wait cursor while both
        /// queries run.
        /// </summary>
        private void RefreshSheet_Main()
        {
            this.Cursor = Cursors.Wait;

            RefreshSheet_Ord();
            RefreshSheet_Check();

            this.Cursor = Cursors.Arrow;
        }
        #endregion

        #region > RefreshSheet_Ord
        /// <summary>
        /// Rebuilds the upper grid from scratch by detaching and dropping the old table, then
        /// selecting every line of the order joined to its outbound records. A line with two
        /// outbound records appears twice, and a line with none does not appear.
        /// </summary>
        private void RefreshSheet_Ord()
        {
            string sSQLSelect = string.Empty;

            string sProject1 = string.Empty;


            string m_sUnitMstTable = "sale_ord_m";
            string m_sUnitDetTable = "sale_ord_d";
            dataGrid1.ItemsSource = null;
            m_dtTable = null;

            // for #3963
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // The project join adds one more closing parenthesis, so one extra opening one is
                // prepended here to keep the nested join syntax balanced.
                sProject1 += "(";
            }

            sSQLSelect = "";
            sSQLSelect = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            sSQLSelect += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";

            sSQLSelect += ", m.ccode, c.code2 AS ccode2";
            sSQLSelect += ", c.code1 AS ccode1";

            // non_qty is the order quantity not yet shipped: qty 10 with out_tot_qty 4 gives 6.
            // The scan handler counts only rows where it is positive.
            sSQLSelect += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.out_tot_qty,  d.remarks AS detail_remarks, pd.loadplace";
            sSQLSelect += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            sSQLSelect += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            sSQLSelect += " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
            sSQLSelect += " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";


            if (GVar.ConfigDB.AddonProjectManage)
            {
                sSQLSelect += ", g.const_name";
            }

            // for #754
            sSQLSelect += ", d.box_qty, d.pce_qty";

            sSQLSelect += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            sSQLSelect += ", d.input_type";

            sSQLSelect += ", p.unit";

            // for #31891
            sSQLSelect += ", 0 qtycheck";
            sSQLSelect += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";
            sSQLSelect += ", o.comp_name AS oname";

            // The outbound record's key, date, quantities and state come from sale_ord_out.
            // out_midx becomes the table key, and out_qty is the target of the qtycheck scan
            // counter, which the query always starts at 0.
            sSQLSelect += ", so.midx AS out_midx, so.outdate, so.qty AS out_qty";
            sSQLSelect += ", so.box_qty AS out_box_qty, so.pce_qty AS out_pce_qty";
            sSQLSelect += ", so.bowl_qty AS out_bowl_qty, so.check_state";

            // The nine opening parentheses pair with the nine joins below, each closing one: eight
            // fixed joins through offices, then sale_ord_out.
            sSQLSelect += " FROM " + sProject1 + "(((((((((" + m_sUnitMstTable + " AS m";
            sSQLSelect += " INNER JOIN " + m_sUnitDetTable + " AS d ON (m.midx = d.midx))";
            sSQLSelect += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            sSQLSelect += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            sSQLSelect += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            sSQLSelect += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

            sSQLSelect += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";

            sSQLSelect += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            sSQLSelect += " INNER JOIN offices AS o ON(m.ocode = o.code))";

            // for #3963
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sSQLSelect += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
            }

            sSQLSelect += " INNER JOIN sale_ord_out AS so ON(d.midx = so.ord_midx AND d.seq = so.ord_seq))";
            // When no order was given, m_sMidx is "-1", which matches no master row.
            sSQLSelect += " WHERE m.midx = " + m_sMidx;

            sSQLSelect += " ORDER BY m.orddate, m.midx, d.seq";

            try
            {
                // On failure the exception is reported and m_dtTable stays null, leaving the grid
                // empty. The primary key on out_midx lets later code find rows by outbound key.
                m_dtTable = GVar.Db.GetDataTable(sSQLSelect);
                GVar.Db.CreateTablePrimaryKey(m_dtTable, "out_midx");
                dataGrid1.ItemsSource = m_dtTable;
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e);
            }
        }
        #endregion

        #region > RefreshSheet_Check
        /// <summary>
        /// Reloads every packed or shipped outbound record of the order into the lower grid, keys
        /// it by midx, and then marks rows that already have pallet assignments. The key must exist
        /// before RefreshSheet_Pallet runs, because it looks rows up with Find.
        /// </summary>
        private void RefreshSheet_Check()
        {
            string sSQLSelect = string.Empty;

            dataGrid1_Check.ItemsSource = null;
            m_dtTable_Check = null;

            sSQLSelect = GetSelectSql_Check(m_sMidx, true);

            try
            {
                m_dtTable_Check = GVar.Db.GetDataTable(sSQLSelect);
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Check, "midx");
                dataGrid1_Check.ItemsSource = m_dtTable_Check;

                RefreshSheet_Pallet();
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e);
            }
        }

        /// <summary>
        /// Builds the lower-grid query over sale_ord_out, adding the order line price, product pack
        /// sizes, office, storehouse, rack and customer names, and tax settings. With _bBaseYn the
        /// key is an order number and all its outbound records are returned; otherwise it is a
        /// single outbound key. Either way only packed or shipped rows (check_state above 1) are
        /// returned, ordered by outbound key.
        /// </summary>
        private string GetSelectSql_Check(string _sMidx, bool _bBaseYn = true)
        {
            string rtn = string.Empty;
            string m_sUnitCheckTable = "sale_ord_out";

            rtn = "SELECT";
            rtn += " a.*,";
            rtn += " b.price,";
            rtn += " p.packqty, p.bowlpackqty,";
            rtn += " c.comp_name AS cname,";
            rtn += " o.comp_name AS oname,";
            rtn += " s.name AS sname,";
            rtn += " r.name AS rname,";
            rtn += " oi.comp_name AS oname_in,";
            rtn += " si.name AS sname_in,";

            // 2019.03.26 과세여부 추가
            rtn += " p.tax_yn, c.vattype,";
            rtn += " c.sale_price_no, c.buy_price_no,";

            // Every row starts with the same pallet text. RefreshSheet_Pallet and the pallet
            // button replace it for rows that have pallets.
            rtn += " '등록' AS pallet";

            rtn += " FROM " + m_sUnitCheckTable + " AS a";
            rtn += " INNER JOIN sale_ord_d AS b ON(a.ord_midx = b.midx AND a.ord_seq = b.seq)";
            rtn += " INNER JOIN product_m AS p ON a.pcode = p.code";
            rtn += " INNER JOIN customers AS c ON a.ccode = c.code";
            rtn += " INNER JOIN offices AS o ON a.ocode = o.code";
            rtn += " INNER JOIN storehouses AS s ON a.scode = s.code";
            rtn += " INNER JOIN wms_rack AS r ON a.rcode_in = r.code";
            rtn += " INNER JOIN offices AS oi ON a.ocode_in = oi.code";
            rtn += " INNER JOIN storehouses AS si ON a.scode_in = si.code";

            if (_bBaseYn)
            {
                rtn += " WHERE";
                rtn += " a.ord_midx  = " + _sMidx;
            }
            else
            {
                rtn += " WHERE";
                rtn += " a.midx  = " + _sMidx;
            }

            rtn += " AND a.check_state > 1";

            rtn += " ORDER BY a.midx";

            return rtn;
        }
        #endregion

        #region > AddEmptyCheckRow
        /// <summary>
        /// Appends a blank entry row to the lower table. Office and customer come from the first
        /// loaded order row, or, with no order rows, from the logged-in user's office with no
        /// customer. Storehouses always come from the user, racks start at 0, quantities at 0, and
        /// the order link is empty. The grid is detached while the row is filled and reattached
        /// afterwards, all inside one data-update block.
        /// </summary>
        private void AddEmptyCheckRow()
        {
            dataGrid1_Check.BeginDataUpdate();
            if (dataGrid1_Check.ItemsSource != null)
            {
                dataGrid1_Check.ItemsSource = null;
            }

            DataRow nRow = m_dbCheckMst.GetNewRow_Each(m_dtTable_Check);

            if (m_dtTable == null)
            {
                nRow["ocode"] = GVar.LoginUser.OfficeCodeStr;
                nRow["oname"] = GVar.LoginUser.OfficeName;
                nRow["ocode_in"] = GVar.LoginUser.OfficeCodeStr;
                nRow["oname_in"] = GVar.LoginUser.OfficeName;

                nRow["ccode"] = DBNull.Value;
                nRow["cname"] = string.Empty;
            }
            else if (m_dtTable.Rows.Count > 0)
            {
                nRow["ocode"] = m_dtTable.Rows[0]["ocode"];
                nRow["oname"] = m_dtTable.Rows[0]["oname"];
                nRow["ocode_in"] = m_dtTable.Rows[0]["ocode"];
                nRow["oname_in"] = m_dtTable.Rows[0]["oname"];

                nRow["ccode"] = m_dtTable.Rows[0]["ccode"];
                nRow["cname"] = m_dtTable.Rows[0]["comp_name"];
            }
            else
            {
                nRow["ocode"] = GVar.LoginUser.OfficeCodeStr;
                nRow["oname"] = GVar.LoginUser.OfficeName;
                nRow["ocode_in"] = GVar.LoginUser.OfficeCodeStr;
                nRow["oname_in"] = GVar.LoginUser.OfficeName;

                nRow["ccode"] = DBNull.Value;
                nRow["cname"] = string.Empty;
            }

            nRow["scode"] = GVar.LoginUser.StoreHouseCode;
            nRow["sname"] = GVar.LoginUser.StoreHouseName;
            nRow["scode_in"] = GVar.LoginUser.StoreHouseCode;
            nRow["sname_in"] = GVar.LoginUser.StoreHouseName;

            nRow["rcode"] = 0;
            nRow["rname"] = "(미지정)";
            nRow["rcode_in"] = 0;

            nRow["outdate"] = DateTime.Now.ToString("yyyy-MM-dd");
            nRow["check_state"] = 0;
            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;

            nRow["pcode"] = DBNull.Value;
            
            nRow["qty"] = 0;
            nRow["box_qty"] = 0;
            nRow["pce_qty"] = 0;
            nRow["bowl_qty"] = 0;

            nRow["input_type"] = (int)DataInputPath.BASIC;
            nRow["ord_midx"] = DBNull.Value;
            nRow["ord_seq"] = DBNull.Value;
            nRow["nidx_move"] = DBNull.Value;
            dataGrid1_Check.ItemsSource = m_dtTable_Check;
           

            // With other rows present, focus lands on the last real row just above the blank one.
            // When the blank row is alone, it is focused and the grid takes keyboard focus.
            if (m_dtTable_Check.Rows.Count > 1)
            {
                tableView_Check.FocusedRowHandle = m_dtTable_Check.Rows.Count - 2;
            }
            else
            {
                tableView_Check.FocusedRowHandle = m_dtTable_Check.Rows.Count - 1;
                // 셀에 포커스를 두는 시점이 Loaded 시점으로서는 문제가 있다..
                dataGrid1_Check.CurrentColumn = this.dataGrid1.Columns["pname"];
                this.tableView_Check.Focus();
            }

            dataGrid1_Check.EndDataUpdate();
        }
        #endregion

        /// <summary>
        /// Builds the order-line query of RefreshSheet_Ord without the offices and outbound-record
        /// joins, so each order line appears once. Seven opening parentheses pair with the seven
        /// fixed joins, plus one more when the project join is added. The text is returned without
        /// an ORDER BY.
        /// </summary>
        public string GetSqlSelect()
        {
            string sSQLSelect = string.Empty;
            string sProject1 = string.Empty;

            string m_sUnitMstTable = "sale_ord_m";
            string m_sUnitDetTable = "sale_ord_d";

            // for #3963
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sProject1 += "(";
            }

            sSQLSelect = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            sSQLSelect += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";

            sSQLSelect += ", m.ccode, c.code2 AS ccode2";
            sSQLSelect += ", c.code1 AS ccode1";

            sSQLSelect += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.out_tot_qty,  d.remarks AS detail_remarks, pd.loadplace";
            sSQLSelect += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            sSQLSelect += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            sSQLSelect += " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
            sSQLSelect += " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";


            if (GVar.ConfigDB.AddonProjectManage)
            {
                sSQLSelect += ", g.const_name";
            }

            // for #754
            sSQLSelect += ", d.box_qty, d.pce_qty";

            sSQLSelect += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            sSQLSelect += ", d.input_type";

            sSQLSelect += ", p.unit";

            // for #31891
            sSQLSelect += ", 0 qtycheck";
            sSQLSelect += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";

            sSQLSelect += " FROM " + sProject1 + "(((((((" + m_sUnitMstTable + " AS m";
            sSQLSelect += " INNER JOIN " + m_sUnitDetTable + " AS d ON (m.midx = d.midx))";
            sSQLSelect += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            sSQLSelect += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            sSQLSelect += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            sSQLSelect += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

            sSQLSelect += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";

            sSQLSelect += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";


            // for #3963
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sSQLSelect += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
            }
            
            sSQLSelect += " WHERE m.midx = " + m_sMidx;

            return sSQLSelect;
        }

        #region [ 이벤트 - 출고 ]
        /// <summary>
        /// Computes the two unbound columns of the upper grid. For order status, qty 0 or less
        /// shipped than ordered (out_tot_qty 4 of qty 10) gives the first text, a cancelled
        /// quantity at least the ordered one gives the second, and anything else the third; a null
        /// qty leaves the text empty. The state column maps check_state 0, 2 and 3 to their texts
        /// and any other value to a fourth.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column == this.col_ord_status)
                {
                    string status = string.Empty;

                    if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                    {                        
                        double _qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                        double _cancel_qty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                        double _out_tot_qty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));

                        if (_qty == 0 || Math.Abs(_out_tot_qty) < Math.Abs(_qty))
                        {
                            status = Properties.Resources.Str00491;
                        }
                        else if (Math.Abs(_cancel_qty) >= Math.Abs(_qty))
                        {
                            status = Properties.Resources.Str00488;
                        }
                        else
                        {
                            status = Properties.Resources.Str00495;
                        }
                    }

                    e.Value = status;
                }
                else if(e.Column == this.col_check_state_name)
                {
                    string strCheckState = string.Empty;
                    // A null check_state leaves e.Value as the grid supplied it.
                    if (e.GetListSourceFieldValue("check_state") != DBNull.Value)
                    {
                        int iType = int.Parse(e.GetListSourceFieldValue("check_state").ToString());

                        if (iType == (int)SaleOrderCheckState.Wait)
                        {
                            strCheckState = Properties.Resources.Str08470;
                        }
                        else if (iType == (int)SaleOrderCheckState.Packing)
                        {
                            strCheckState = Properties.Resources.Str08472;
                        }
                        else if (iType == (int)SaleOrderCheckState.ConfirmOut)
                        {
                            strCheckState = Properties.Resources.Str08483;
                        }
                        else
                        {
                            strCheckState = Properties.Resources.Str08484;
                        }
                        e.Value = strCheckState;
                    }
                   
                }
            }
        }
        #endregion

        #region [ 이벤트 - dataGrid1_CurrentItemChanged ]
        private void dataview_Main_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                // ReadOnly Column(현재고)이 있으므로 Active Cell 이동에 오류가 발생한다. 이를 방지하기 위해 하나의 자료에서는 아래의 조건을 만들면 문제를 해결할 수 있다.
                if (m_dtTable.Rows.Count == 1)
                {
                    if (dataview_Main.ActiveEditor == null)
                    {
                        dataview_Main.ShowEditor();
                    }
                }
            }
        }
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid1.RowChangedSelection(e);
        }
        #endregion

        #region [ 메소드 - CheckClose ]
        /// <summary>
        /// Counts order rows that are fully shipped (|out_tot_qty| at least |qty|) and not fully
        /// cancelled, skipping zero-quantity rows. Only when every row qualifies is DialogResult
        /// set to true, so a single zero-quantity row keeps it from being set. It returns early for
        /// a null or empty table.
        /// </summary>
        private void CheckClose()
        {
            int iCount = 0;
            int iCountProc = 0;

            double dQty = 0d;
            double dCancelQty = 0d;
            double dOutTotQty = 0d;

            if (m_dtTable == null)
            {
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                return;
            }

            iCount = m_dtTable.Rows.Count;

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow drRow = m_dtTable.Rows[i];

                dQty = Convert.ToDouble(drRow["qty"]);
                dCancelQty = Convert.ToDouble(drRow["cancel_qty"]);
                dOutTotQty = Convert.ToDouble(drRow["out_tot_qty"]);

                if (dQty != 0)
                {
                    if (Math.Abs(dOutTotQty) >= Math.Abs(dQty) && Math.Abs(dCancelQty) < Math.Abs(dQty))
                    {
                        iCountProc += 1;
                    }
                }
            }

            if (iCountProc == iCount)
            {
                this.DialogResult = true;
            }
        }
        #endregion

        /// <summary>
        /// Packs every upper-grid row whose outbound quantity is positive and whose state is below
        /// 2, all with the date in the picker. A progress dialog sized to the row count advances
        /// for each row.
        /// </summary>
        private void btnExportToCheckAll_Click(object sender, RoutedEventArgs e)
        {
            int iCheckCount = 0;

            DateTime dReceiptDate = dtpDate.DateTime;

            MjWpfForms.ProgressDialog pb = new MjWpfForms.ProgressDialog();
            pb.Show(Application.Current.MainWindow, "일괄패킹 진행중..", (double.Parse(m_dtTable.Rows.Count.ToString())));

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow nRow = m_dtTable.Rows[i];

                if (double.Parse(nRow["out_qty"].ToString()) > 0 && int.Parse(nRow["check_state"].ToString()) < 2)
                {
                    // A failed update is passed over without a message; only successes reset the
                    // counter and are counted.
                    if (UpdatePacking(nRow, dReceiptDate))
                    {
                        nRow["qtycheck"] = 0;
                        nRow.AcceptChanges();
                        iCheckCount++;
                    }
                }

                pb.Increase();
            }

            pb.Close();

            // The lower grid is reloaded once at the end, and only if at least one record was
            // packed.
            if (iCheckCount > 0)
            {
                RefreshSheet_Check();
            }
        }
        
        #region [ 이벤트 - 출고확정 ]
        /// <summary>
        /// Uses the same state-to-text mapping as the upper grid, but here a null check_state
        /// yields an empty text instead of leaving the value unset.
        /// </summary>
        private void dataGrid1_Check_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {                
                if (e.Column == this.colc_check_state_name)
                {
                    string strCheckState = string.Empty;
                    if (e.GetListSourceFieldValue("check_state") != DBNull.Value)
                    {
                        int iType = Convert.ToInt32(e.GetListSourceFieldValue("check_state"));

                        if (iType == (int)SaleOrderCheckState.Wait)
                        {
                            strCheckState = Properties.Resources.Str08470;
                        }
                        else if (iType == (int)SaleOrderCheckState.Packing)
                        {
                            strCheckState = Properties.Resources.Str08472;
                        }
                        else if (iType == (int)SaleOrderCheckState.ConfirmOut)
                        {
                            strCheckState = Properties.Resources.Str08483;
                        }
                        else
                        {
                            strCheckState = Properties.Resources.Str08484;
                        }
                    }

                    e.Value = strCheckState;
                }
            }
        }
        

        /// <summary>
        /// Rejects an empty packing date: the user is told, the editor is reset to today, and the
        /// event is marked handled.
        /// </summary>
        private void GridColumn_packingdate_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (e.Value == null || e.Value.ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str04973, GMod.GetApplicationProductName());
                this.tableView_Check.ActiveEditor.EditValue = DateTime.Today;
                e.Handled = true;
                return;
            }
        }
        #endregion

        #region [ 이벤트 - 정렬 ]
        /// <summary>
        /// Keeps the last list row, the blank entry row, at the bottom in either sort direction.
        /// Ascending, it compares greater (1); descending, it compares smaller (-1), which the
        /// reversed order also places last. Every other pair is left to the grid's own comparison
        /// by clearing Handled.
        /// </summary>
        private void dataGrid1_Check_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            int iLastRow = m_dtTable_Check.Rows.Count - 1;
            e.Handled = true;

            if (e.ListSourceRowIndex1 == iLastRow)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
                return;
            }
            else if (e.ListSourceRowIndex2 == iLastRow)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
                return;
            }

            e.Handled = false;
        }        
        #endregion

        /// <summary>
        /// Saves a lower-grid edit immediately. Rows whose midx is null, 0 or empty are not saved.
        /// Shipped rows (state 3) get the old value back with a message, and focus moves to the
        /// first editable column. Otherwise the pending edit is ended, RecSaveCheck inserts or
        /// updates the record, and a floating message reports the outcome.
        /// </summary>
        private void tableView_Check_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
            {
                return;
            }

            bool rtn;
            DataRowView drView = (DataRowView)this.dataGrid1_Check.GetRow(e.RowHandle);
            DataRow nRow = ((DataRowView)e.Row).Row;

            int iListIndex = this.dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle);

            if (nRow["midx"] == null || nRow["midx"].ToString() == "0" || nRow["midx"].ToString() == "")
            {
                rtn = false;
            }
            else
            {
                rtn = true;
            }

            if (rtn)
            {
                if (int.Parse(drView.Row["check_state"].ToString()) == (int)CheckStateType.CONFIRM_OUT)
                {
                    MessageBox.Show("출고완료 내역은 수정 할 수 없습니다.", Properties.Resources.Str01055);
                    drView.Row[e.Column.FieldName] = e.OldValue;
                    this.dataGrid1_Check.CurrentColumn = this.dataGrid1_Check.GetFirstTabColumn(IsTabStopColumn);
                    dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);                    
                    return;
                }

                // A value still held as proposed is committed to the current version first, so the
                // save reads the new value.
                if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed))
                {
                    nRow.EndEdit();
                }

                if (this.RecSaveCheck(nRow, e.Column.FieldName))
                {
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false);
                }
                else
                {
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, false);
                }

                // Changes are accepted even after a failed save, so the grid shows no pending
                // changes either way.
                m_dtTable_Check.AcceptChanges();
            }
        } 
        /// <summary>
        /// Checks that the row has a parseable outdate and non-empty office, storehouse, rack,
        /// customer and product codes on both sides, returning false at the first gap. If a
        /// sale_ord_out record with the row's midx exists, only the edited field is updated and the
        /// updater is recorded. Otherwise the row is inserted, remembered and passed to AddSaleOrd,
        /// and a new blank row is appended for the next entry.
        /// </summary>
        private bool RecSaveCheck(DataRow _CurrentRow, string _sField)
        {
            DateTime dtTest = (DateTime)_CurrentRow["outdate"];            

            if (!IsDate(dtTest.ToString("yyyy-MM-dd")))
            {
                MessageBox.Show(Properties.Resources.Str04719, GMod.GetApplicationProductName());
                return false;
            }

            if (_CurrentRow["ocode"].ToString() == string.Empty)
            {
                return false;
            }

            if (_CurrentRow["scode"].ToString() == string.Empty)
            {
                return false;
            }
                                        
            if (_CurrentRow["rcode"].ToString() == string.Empty)
            {
                return false;
            }

            if (_CurrentRow["ocode_in"].ToString() == string.Empty)
            {
                return false;
            }

            if (_CurrentRow["scode_in"].ToString() == string.Empty)
            {
                return false;
            }
                        
            if (_CurrentRow["rcode_in"].ToString() == string.Empty)
            {
                return false;
            }

            if (_CurrentRow["ccode"].ToString() == string.Empty)
            {
                return false;
            }
                       
            if (_CurrentRow["pcode"].ToString() == string.Empty)
            {
                return false;
            }
                        
            // An empty midx is looked up as 0, so the existence query stays well formed and finds
            // no row.
            string sKey = string.Empty;
            if (_CurrentRow["midx"] == null || _CurrentRow["midx"].ToString() == string.Empty)
            {
                sKey = "0";
            }
            else
            {
                sKey = _CurrentRow["midx"].ToString();
            }

            string sWhere = string.Format("midx = {0}", sKey);

            if (GVar.Db.GetRowCount("sale_ord_out", sWhere) > 0)
            {
                _CurrentRow["data_updater"] = GVar.LoginUser.UserCode;
                if (!m_dbCheckMst.UpdateRow(_CurrentRow, _sField))
                {
                    return false;
                }
            }
            else
            {
                // After an insert the blank row has become a real record, so AddEmptyCheckRow
                // supplies another blank row for entry.
                if (m_dbCheckMst.InsertRow(_CurrentRow, false))
                {
                    m_dtRowCheckMst = _CurrentRow;

                    AddSaleOrd(m_dtRowCheckMst);

                    AddEmptyCheckRow();
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Treats the record as belonging to the loaded order when its office and customer equal
        /// those of the first order row, and passes that flag on with the row.
        /// </summary>
        private void AddSaleOrd(DataRow _nRow)
        {
            bool _bNewOrdYn = true;

            if (m_dtTable != null && m_dtTable.Rows.Count > 0 && m_dtTable.Rows[0]["ocode"].ToString() == _nRow["ocode"].ToString() && m_dtTable.Rows[0]["ccode"].ToString() == _nRow["ccode"].ToString())
            {
                _bNewOrdYn = false;
            }
            TransOrdMain(_nRow, _bNewOrdYn); 
        }

        /// <summary>
        /// Predicate for GetFirstTabColumn. A column qualifies when it exists and editing is not
        /// explicitly switched off. The box quantity column also needs a non-zero pack size on the
        /// focused row, and the bowl quantity column a non-zero bowl pack size, matching
        /// tableView_Check_ShowingEditor.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool rtn = true;

            if (dataGrid1_Check.Columns[_fieldName] == null)
            {
                return false;
            }

            if ((DevExpress.Utils.DefaultBoolean)dataGrid1_Check.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                rtn = false;
            }

            if (rtn)
            {
                if (_fieldName == colc_box_qty.FieldName)
                {
                    DataRowView drv = (DataRowView)dataGrid1_Check.GetFocusedRow();
                    if (drv["packqty"] == DBNull.Value || (int)drv["packqty"] == 0)
                    {
                        rtn = false;
                    }
                }
                else if (_fieldName == colc_bowl_qty.FieldName)
                {
                    DataRowView drv = (DataRowView)dataGrid1_Check.GetFocusedRow();
                    if (drv["bowlpackqty"] == DBNull.Value || (int)drv["bowlpackqty"] == 0)
                    {
                        rtn = false;
                    }
                }
            }

            return rtn;
        }
        
        private void tableView_Check_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }
        /// <summary>
        /// When the grid gains focus with no editor open, the editor opens on the focused cell so
        /// typing starts editing at once.
        /// </summary>
        private void tableView_Check_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Check != null && m_dtTable_Check.Rows.Count >= 1)
            {
                if (this.tableView_Check.ActiveEditor == null)
                {
                    m_bShowEditorNo = true;

                    this.tableView_Check.ShowEditor();

                    m_bShowEditorNo = false;
                }
            }
        }
        /// <summary>
        /// Selects the whole text of each newly shown editor. The call is queued on the dispatcher
        /// so it runs after the editor has loaded its value.
        /// </summary>
        private void tableView_Check_ShownEditor(object sender, EditorEventArgs e)
        {
            // 활성화된 Row 정보를 구한다.
            DataRowView drView = (DataRowView)e.Row;            

            // 활성화된 Editor의 글자를 선택한다. (방향키로 이동시 까다로움)
            this.Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }));
        }
        /// <summary>
        /// Refuses to open the box quantity editor on a row whose product has no box pack size
        /// (null or 0), and the bowl quantity editor when the bowl pack size is missing.
        /// </summary>
        private void tableView_Check_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // 활성화된 Row 정보를 구한다.
            DataRowView drView = (DataRowView)e.Row;

            if (e.Column == this.colc_box_qty)
            {
                if (drView["packqty"] == DBNull.Value || (int)drView["packqty"] == 0)
                {
                    e.Cancel = true;
                }               
            }
            else if (e.Column == this.colc_bowl_qty)
            {
                if (drView["bowlpackqty"] == DBNull.Value || (int)drView["bowlpackqty"] == 0)
                {
                    e.Cancel = true;
                }
            }

            bool _bEditingYn = e.Cancel;
            
            
        }
        #region [ 유틸리티 ]
        /// <summary>
        /// 입력된 string을 시간형태로 변경하여 비교해서 시간인지 확인한다.
        /// </summary>
        /// <param name="date"> 판단할 string </param>
        /// <returns>날짜여부 (bool)</returns>
        bool IsDate(string date)
        {
            DateTime temp;
            if (DateTime.TryParse(date, out temp))
            {
                return true;
            }
            return false;
        }
        #endregion
        #endregion

        #region [ 이벤트 - btnCheckDel_Click ]
        /// <summary>
        /// Unpacks the selected lower-grid records after confirmation; F5 reaches this handler
        /// through PerformClick.
        /// </summary>
        private void btnCheckDel_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Check == null)
            {
                return;
            }

            if (m_dtTable_Check.Rows.Count == 0)
            {
                return;
            }

            if (DeleteCheck(false) > 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
            }
        }
        /// <summary>
        /// Returns the number of records moved back to waiting. With nothing selected, the focused
        /// row is selected for the duration and unselected again if the user declines. A single
        /// selected row with a negative key is an unsaved entry and is only removed from the table.
        /// </summary>
        private int DeleteCheck(bool _isAllDelete)
        {
            string key = string.Empty;

            int iCheckRtn = 0;

            if (m_dtTable_Check.Rows.Count <= 0)
            {
                return iCheckRtn;
            }

            bool bFlag = false;

            if (!_isAllDelete)
            {
                if (dataGrid1_Check.SelectedItems.Count == 0)
                {
                    dataGrid1_Check.SelectItem(tableView_Check.FocusedRowHandle);
                    bFlag = true;
                }
            }
            else
            {
                dataGrid1_Check.SelectAll();
                bFlag = true;
            }

            if (dataGrid1_Check.SelectedItems.Count == 1)
            {
                int iKey = (int)(dataGrid1_Check.SelectedItems[0] as DataRowView)[m_dbCheckMst.KeyField];

                //삭제가되지 못하고 존재하고 있었던 가상열만 화면에서 삭제해준다.
                if (iKey < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTable_Check, iKey);
                    return 0;
                }
            }

            string sMessage1;
            string sMessage2;

            if (!_isAllDelete)
            {
                sMessage1 = Properties.Resources.Str02600;
                // The count in the message includes shipped rows, which are skipped later.
                sMessage2 = string.Format(Properties.Resources.Str04025 + "\n\n※출고완료된 자료는 취소되지 않습니다." , Properties.Resources.MSG_DEL_YN, dataGrid1_Check.SelectedItems.Count);
            }
            else
            {
                sMessage1 = Properties.Resources.Str00003 + "\n\n※출고완료된 자료는 취소되지 않습니다.";
                sMessage2 = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            if (MsgBox.ShowYesNo(sMessage2, sMessage1) == MessageBoxResult.No)
            {
                if (bFlag)
                {
                    dataGrid1_Check.UnselectAll();
                }

                return 0;
            }

            string[] saKey;

            saKey = new string[dataGrid1_Check.SelectedItems.Count];

            int k = 0;

            // Shipped (state 3) records are skipped. With 3 selected and one shipped, k ends at 2
            // and only the first two array slots are used.
            foreach (DataRowView drvRow in dataGrid1_Check.SelectedItems)
            {
                if (int.Parse(drvRow.Row["check_state"].ToString()) != (int)CheckStateType.CONFIRM_OUT)
                {
                    saKey[k] = drvRow[m_dbCheckMst.KeyField].ToString();
                    k++;
                }
            }

            if (k == 0)
            {
                return 0;
            }

            // Each record is unpacked in the database first; the first failure stops the loop and
            // returns the count so far, leaving later records untouched.
            for (int i = 0; i < k; i++)
            {
                if(!UpdateUnPacking(int.Parse(saKey[i])))
                {
                    return iCheckRtn;
                }

                // On success the matching upper-grid row returns to waiting so it can be scanned
                // again, and the record leaves the lower table.
                DataRow[] dRow = m_dtTable.Select(" out_midx = " + int.Parse(saKey[i]).ToString());
                
                if (dRow.Length > 0)
                {
                    dRow[0]["check_state"] = (int)CheckStateType.WAIT;
                    dRow[0].AcceptChanges();
                }

                GVar.Db.DataRowDelete(m_dtTable_Check, saKey[i]);
                iCheckRtn++;
            }
            
            return iCheckRtn;
        }

        #region > UpdateSaleOrdCheck
        /// <summary>
        /// Resets the order line linked through ord_midx and ord_seq to state 0, both in sale_ord_d
        /// and in every upper-grid row with that midx and seq. Nothing happens when either link is
        /// empty or the line is not found.
        /// </summary>
        private void UpdateSaleOrdCheck(DataRow _nRow)
        {
            string sOrderMidx = string.Empty;
            string sOrderSeq = string.Empty;

            sOrderMidx = _nRow["ord_midx"].ToString();
            sOrderSeq = _nRow["ord_seq"].ToString();

            if (sOrderMidx != string.Empty && sOrderSeq != string.Empty)
            {
                string sSQL = string.Empty;
                DataTable dtChekRow = null;

                sSQL = "SELECT a.midx, a.seq ";
                sSQL += " FROM sale_ord_d AS a ";
                sSQL += " WHERE a.midx = " + sOrderMidx;
                sSQL += " AND a.seq = " + sOrderSeq;

                dtChekRow = GVar.Db.GetDataTable(sSQL);

                if (dtChekRow == null)
                {
                    return;
                }

                if (dtChekRow.Rows.Count > 0)
                {
                    DataRow dr = dtChekRow.Rows[0];

                    if (UpdateCheckRow(dr, true, 0, true))
                    {
                        DataRow[] drSheet = m_dtTable.Select(" midx = " + dr["midx"].ToString() + " AND seq = " + dr["seq"].ToString());
                        
                        if (drSheet.Length > 0)
                        {
                            for (int i = 0; i < drSheet.Length; i++)
                            {
                                drSheet[i]["check_state"] = 0;
                                drSheet[i].AcceptChanges();
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region > DelSyncStockMove
        /// <summary>
        /// Undoes the stock transfer referenced by nidx_move. It deletes the stock_move row, then
        /// calls the serial manager's StockMoveDel when that add-on is on, and deletes the linked
        /// stock-raising detail rows of both slip types, with opposite signs, when that add-on is
        /// on. Finally it moves qty back by subtracting it at the receiving office, storehouse and
        /// rack and adding it at the sending ones. It does nothing when nidx_move is empty, the row
        /// is missing or the delete fails.
        /// </summary>
        private void DelSyncStockMove(DataRow _nRow)
        {
            string nidx = string.Empty;

            nidx = _nRow["nidx_move"].ToString();

            if (nidx != string.Empty)
            {
                string sSQL = string.Empty;
                DataTable dtChekRow = null;

                sSQL = "SELECT * FROM stock_move AS a ";
                sSQL += " WHERE a.nidx = " + nidx;

                dtChekRow = GVar.Db.GetDataTable(sSQL);

                if (dtChekRow == null)
                {
                    return;
                }

                if (dtChekRow.Rows.Count > 0)
                {
                    DataRow dr = dtChekRow.Rows[0];

                    if (new DbObject.StockMoveTable(GVar.Db).DeleteRow(nidx))
                    {
                        double dQty = double.Parse(dr["qty"].ToString());
                        int pcode = int.Parse(dr["pcode"].ToString());
                        int scode_o = int.Parse(dr["scode_o"].ToString());
                        int scode_i = int.Parse(dr["scode_i"].ToString());
                        int ocode_o = int.Parse(dr["ocode_o"].ToString());
                        int ocode_i = int.Parse(dr["ocode_i"].ToString());
                        int rcode_o = int.Parse(dr["rcode_o"].ToString());
                        int rcode_i = int.Parse(dr["rcode_i"].ToString());

                        if (GVar.ConfigDB.AddonSerialManager)
                        {
                            SerialAndDate.Utill.StockMoveDel(int.Parse(nidx), pcode, ocode_i, scode_i, ocode_o, scode_o);
                        }

                        if (GVar.ConfigDB.AddonStockraising)
                        {
                            string sql = "";

                            sql = "SELECT sd.midx, sd.seq, sd.qnt FROM stock_raising_d AS sd ";
                            sql += " WHERE";
                            sql += string.Format(" sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2}", int.Parse(nidx), 0, (int)Stockrasing.UsageTypes.판매출고_재고이동);

                            DataTable dt = GVar.Db.GetDataTable(sql);

                            if (dt.Rows.Count > 0)
                            {
                                foreach (DataRow item in dt.Rows)
                                {
                                    int id = GMod.ConvertToInt(item["midx"]);
                                    int seq = GMod.ConvertToInt(item["seq"]);

                                    Stockrasing.StockRasingUtill.DeleteDetail(GMod.ConvertToInt(item["midx"]), GMod.ConvertToInt(item["seq"]), GMod.ConvertToDouble(item["qnt"]) * -1);
                                }
                            }

                            sql = "";

                            sql = "SELECT sd.midx, sd.seq, sd.qnt FROM stock_raising_d AS sd ";
                            sql += " WHERE";
                            sql += string.Format(" sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2}", int.Parse(nidx), 0, (int)Stockrasing.UsageTypes.판매출고_출고정산);

                            dt = GVar.Db.GetDataTable(sql);

                            if (dt.Rows.Count > 0)
                            {
                                foreach (DataRow item in dt.Rows)
                                {
                                    int id = GMod.ConvertToInt(item["midx"]);
                                    int seq = GMod.ConvertToInt(item["seq"]);

                                    Stockrasing.StockRasingUtill.DeleteDetail(GMod.ConvertToInt(item["midx"]), GMod.ConvertToInt(item["seq"]), GMod.ConvertToDouble(item["qnt"]));
                                }
                            }
                        }

                        // Receiving side loses the quantity and sending side regains it: with qty
                        // 5, -5 goes to scode_i and +5 to scode_o.
                        DbObject.StockCurrentTable.UpdateQty(GVar.Db, pcode, dQty * -1, scode_i, ocode_i, false, false, rcode_i);
                        DbObject.StockCurrentTable.UpdateQty(GVar.Db, pcode, dQty, scode_o, ocode_o, false, false, rcode_o);
                    }
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Confirms shipment of every selected lower-grid record that is not already shipped, one
        /// BatchSale call per record, with a progress dialog sized to the selection. Nothing
        /// happens when no row is selected.
        /// </summary>
        private void btnCheckAll_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Check == null)
            {
                return;
            }

            if (m_dtTable_Check.Rows.Count == 0)
            {
                return;
            }

            if (dataGrid1_Check.SelectedItems.Count == 0)
            {
                return;
            }

            double dCount = double.Parse(dataGrid1_Check.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog pb = new MjWpfForms.ProgressDialog();
            pb.Show(Application.Current.MainWindow, "일괄출고 진행중..", dCount);

            foreach (var item in dataGrid1_Check.SelectedItems)
            {
                DataRow dr = ((DataRowView)item).Row;

                if (int.Parse(dr["check_state"].ToString()) != (int)CheckStateType.CONFIRM_OUT)
                {
                    BatchSale(dr);
                }

                pb.Increase();
            }

            pb.Close();
        }

        #region [ 이벤트 - 판매출고 일괄 ]
        /// <summary>
        /// Turns one packed outbound record into a sale. It finds an open sale slip made earlier
        /// for the same order, packing date, customer and office, or creates one. It then adds a
        /// detail line for the record's quantity, copies the pallets, records the delivery on the
        /// order line, and marks the record shipped in the database and the upper grid. Records
        /// with quantity 0 or less are ignored, and a failure at any step stops the remaining
        /// steps.
        /// </summary>
        private void BatchSale(DataRow _nRow)
        {
            int iSaleMidx = -1;
            int iSaleSeq = -1;

            DataRow dTempMst = null;
            double dOutQty = 0d;
            // packingdate, scode_in and rcode_in are unboxed directly, so they must be non-null in
            // the lower-grid row.
            DateTime dPackingDate = (DateTime)_nRow["packingdate"];
            int iScode = (int)_nRow["scode_in"];
            int iRcode = (int)_nRow["rcode_in"];

            dOutQty = (double)_nRow["qty"];

            if (dOutQty > 0d)
            {
                dTempMst = GetSaleMidx(_nRow);

                if(dTempMst == null)
                {
                    SaleMstTable dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
                    DataTable dtClon = null;

                    if (dTempMst == null)
                    {
                        dtClon = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
                        dTempMst = dbSaleMst.GetNewRow(dtClon);

                        // The new slip is dated with the packing date and uses the record's
                        // customer and receiving office, so a later GetSaleMidx for the same date
                        // can find and reuse it.
                        iSaleMidx = ExportToSaleMaster(dbSaleMst, dTempMst, dPackingDate, int.Parse(_nRow["ccode"].ToString()), int.Parse(_nRow["ocode_in"].ToString()), _nRow);

                        if(iSaleMidx == -1)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    iSaleMidx = int.Parse(dTempMst["midx"].ToString());
                }

                SaleDetTable dbSaleDet = null;
                DataTable dtDetClone = null;

                dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);
                dtDetClone = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);

                StringBuilder builder = new StringBuilder();
                string sql = null;
                builder.Append(GetSqlSelect_Ord());
                // Only an order line with open quantity is used; ABS(qty) 10 with ABS(out_tot_qty)
                // 10 returns nothing. Exactly one row must come back.
                builder.AppendFormat(" where a.midx={0} and a.seq={1} and ABS(qty) - ABS(out_tot_qty) > 0", _nRow["ord_midx"].ToString(), _nRow["ord_seq"].ToString());
                builder.Append(" order by a.seq");

                sql = builder.ToString();
                DataTable dt;

                dt = GVar.Db.GetDataTable(sql);
                if (dt != null && dt.Rows.Count == 1)
                {
                    DataRow r = dt.Rows[0];
                    double dOrdRemainderQty = (double)r["remainder_qty"];
                    double dOutCalcQty = (double)_nRow["qty"];

                    // The record's own quantity always wins: a remainder of 8 with a record of 5
                    // ships 5.
                    if(dOutCalcQty != dOrdRemainderQty)
                    {
                        dOrdRemainderQty = dOutCalcQty;
                    }

                    iSaleSeq = 0;

                    DataRow dOrderDet = dbSaleDet.GetNewRow(dtDetClone);
                    
                    if (!ExportToSaleDetail(r, dOrderDet, dTempMst, dbSaleDet, dOrdRemainderQty, iScode, iRcode, _nRow, out iSaleSeq))
                    {
                        MessageBox.Show("주문번호 :  [" + _nRow["ord_midx"].ToString() + "], 주문상세번호 [" + _nRow["ord_seq"].ToString() + "] 완납처리시 오류발생", "확인");
                        return;
                    }

                    // Pallets are copied right after the detail insert because they are keyed by
                    // the new slip number and line number.
                    SyncPalletOut(iSaleMidx, iSaleSeq, _nRow);

                    // OrderDelivery must report at least one affected row before the record is
                    // marked shipped. The upper-grid row is then found by out_midx equal to this
                    // record's midx.
                    if (m_dbDet.OrderDelivery(r, (double)_nRow["qty"], OrderProceedType.Delivery, dPackingDate, string.Empty, iSaleMidx, iSaleSeq) > 0)
                    {
                        if(UpdateOut(_nRow, dPackingDate))
                        {
                            DataRow[] dRow = m_dtTable.Select(" out_midx = " + int.Parse(_nRow["midx"].ToString()).ToString());

                            if (dRow.Length > 0)
                            {
                                dRow[0]["check_state"] = (int)CheckStateType.CONFIRM_OUT;
                                dRow[0].AcceptChanges();
                            }
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Looks for a sale slip to reuse. It takes the highest dest_midx recorded for this order
        /// with a deal date equal to the packing date (dealtype 0). That slip is returned only if
        /// it still has the same date, customer and office, was made by order export, and has
        /// receipt_yn 0. A missing or zero dest_midx gives null, which makes BatchSale create a new
        /// slip.
        /// </summary>
        private DataRow GetSaleMidx(DataRow _nRow)
        {
            StringBuilder builder = new StringBuilder();

            TableBase tb = new SaleOrderSubDetTable(GVar.Db, BizMode.SALE);
            builder.Append("SELECT MAX(sd.dest_midx)");
            builder.AppendFormat(" FROM {0} sd", tb.TableName);
            builder.AppendFormat(" WHERE sd.midx = {0}", _nRow["ord_midx"]);
            builder.AppendFormat(" AND sd.dealdate = '{0}'", $"{_nRow["packingdate"]:yyyy-MM-dd}");
            builder.Append(" AND sd.dealtype = 0");  //sd.dealtype를 추가하지 않으면 발주랑 연계.. 즉 매입을 회수하는경우도 있기때문에 반드시 추가해주어야함.

            object dest_midx = GVar.Db.ExecuteScalarObject(builder.ToString());
            if (dest_midx == null || dest_midx == DBNull.Value || (int)dest_midx == 0)
            {
                return null;
            }

            tb = new SaleMstTable(GVar.Db, BizMode.SALE);
            builder.Clear();
            builder.AppendFormat("SELECT * FROM {0}", tb.TableName);
            builder.AppendFormat(" WHERE midx = {0}", dest_midx);
            builder.AppendFormat(" AND dealdate = '{0}'", $"{_nRow["packingdate"]:yyyy-MM-dd}");
            builder.AppendFormat(" AND ccode = {0}", _nRow["ccode"]);
            builder.AppendFormat(" AND ocode = {0}", _nRow["ocode_in"]);
            builder.AppendFormat(" AND input_type = {0}", (int)DataInputPath.ORDER_EXPORT); // ExportToSaleMaster가 만든 매출전표
            builder.Append(" AND receipt_yn = 0");

            return GVar.Db.GetDataRow(builder.ToString());
        }

        /// <summary>
        /// Fills a new sale slip header with the packing date, customer, office and order-export
        /// input type, validates it and inserts it. It returns the slip key read from the row after
        /// the insert. On failure it returns -1, after showing a validation message (the table's
        /// own text or a generic one) that names the order and line.
        /// </summary>
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _ccode, int _ocode, DataRow _nRow)
        {
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _ccode;
            _dtRowMst["ocode"] = _ocode;
            _dtRowMst["input_type"] = (int)DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = "";

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // input validation
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["ord_midx"].ToString() + "], 주문상세번호 [" + _nRow["ord_seq"].ToString() + "] - " + _dbMst.LastInvalidErrMessage, "확인");
                }
                else
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["ord_midx"].ToString() + "], 주문상세번호 [" + _nRow["ord_seq"].ToString() + "] - " + Properties.Resources.Str03985, "확인");
                }
                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Builds and inserts one sale detail line for the outbound record. The total is the
        /// record's qty times its order price (5 × 1200 = 6000). FnPrice splits that total by the
        /// product's tax type and the customer's VAT setting into the price, sup_amt and vat values
        /// stored on the line.
        /// </summary>
        private bool ExportToSaleDetail(DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, SaleDetTable _dbSaleDet, double _qty, int _scode, int _rcode, DataRow _nRow, out int _saleSeq)
        {
            _saleSeq = -1;

            double taxFreeAmt, taxableAmt, amt, qty, price;
            double dPrice = 0d;
            double dBoxQty = 0d;
            double dPceQty = 0d;
            double dBowlQty = 0d;

            qty = double.Parse(_nRow["qty"].ToString());
            dBoxQty = double.Parse(_nRow["box_qty"].ToString());
            dPceQty = double.Parse(_nRow["pce_qty"].ToString());
            dBowlQty = double.Parse(_nRow["bowl_qty"].ToString());

            dPrice = double.Parse(_nRow["price"].ToString());
            amt = qty * dPrice;
            TaxType taxType = (TaxType)Convert.ToSByte(_nRow["tax_yn"]);
            TaxCalculateType vattype = (TaxCalculateType)Convert.ToInt32(_nRow["vattype"]);

            FnPrice.GetPriceAmtVatByTotal(amt, qty, taxType, vattype, out price, out taxableAmt, out taxFreeAmt);

            // Product code, name and spec come from the order line. Box, bowl and piece counts
            // come from the record, and storehouse and rack from the record's receiving side.
            string[] sourceFields = { "pcode", "pname", "pnorm" };
            
            for (int i = 0; i < sourceFields.Length; i++)
            {
                _dtRowSaleDet    [sourceFields[i]] = _dtRowSourceDet[sourceFields[i]];
            }

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];

            _dtRowSaleDet["price"] = price;
            _dtRowSaleDet["sup_amt"] = taxableAmt;
            _dtRowSaleDet["vat"] = taxFreeAmt;
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = amt;
            _dtRowSaleDet["tax_type"] = _nRow["tax_yn"];

            _dtRowSaleDet["box_qty"] = dBoxQty;
            _dtRowSaleDet["bowl_qty"] = dBowlQty;
            _dtRowSaleDet["pce_qty"] = dPceQty;
            _dtRowSaleDet["qty"] = _qty;
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["rcode"] = _rcode;
            _dtRowSaleDet["remarks"] = "";
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            // Unit cost is filled only when the sale detail table has that column.
            if (_dtRowSaleDet.Table.Columns.Contains("cost_self"))
                _dtRowSaleDet["cost_self"] = _dbSaleDet.selectBuyprice(int.Parse(_dtRowSaleDet["pcode"].ToString()), int.Parse(_dtRowSaleMst["ocode"].ToString()));

            // input validation
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != String.Empty)
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["ord_midx"].ToString() + "], 주문상세번호 [" + _nRow["ord_seq"].ToString() + "] - " + _dbSaleDet.LastInvalidErrMessage, "확인");
                }
                else
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["ord_midx"].ToString() + "], 주문상세번호 [" + _nRow["ord_seq"].ToString() + "] - " + Properties.Resources.Str03985, "확인");
                }
                return false;
            }

            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, false, false))
            {
                return false;
            }

            // The new line number is read back from the row after the insert and handed out for
            // pallet and delivery records; it stays -1 on any failure.
            _saleSeq = (int)_dtRowSaleDet["seq"];

            return true;
        }

        /// <summary>
        /// Order-line query with remainder_qty = qty - out_tot_qty and product fields. Callers
        /// append their own WHERE and ORDER BY.
        /// </summary>
        private string GetSqlSelect_Ord()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("select a.*, (a.qty - a.out_tot_qty) as remainder_qty");
            builder.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty");
            builder.Append(", p.unit");
            builder.AppendFormat(" from {0} a", "sale_ord_d");
            builder.Append(" inner join product_m p on a.pcode=p.code");
            return builder.ToString();
        }

        /// <summary>
        /// Copies each non-zero pallet assignment of the outbound record from packing_pallet_out
        /// into pallet_out under the new sale slip and line, with creator and updater set to the
        /// logged-in user. With no pallet rows nothing is written. Each insert runs through
        /// ExecuteNonQuerySilent, and its result is not checked.
        /// </summary>
        private void SyncPalletOut(int _iSaleMidx, int _iSaleSeq, DataRow _nRow)
        {
            string sSQL = string.Empty;
            DataTable dtPallet = null;

            sSQL = "SELECT";
            sSQL += " a.pallet_code, a.ocode, a.pallet_qty";
            sSQL += " FROM packing_pallet_out AS a";
            sSQL += " WHERE";
            sSQL += " a.midx = " + _nRow["midx"].ToString();
            sSQL += " AND a.pallet_qty <> 0";
            sSQL += " ORDER BY a.pallet_code";

            dtPallet = GVar.Db.GetDataTable(sSQL);

            if (dtPallet == null)
            {
                return;
            }

            if (dtPallet.Rows.Count == 0)
            {
                return;
            }

            for (int i = 0; i < dtPallet.Rows.Count; i++)
            {
                DataRow nRow = dtPallet.Rows[i];

                sSQL = "INSERT INTO pallet_out (midx, seq, pallet_code, ocode, pallet_qty, ";
                sSQL += "data_created, data_creator, data_updater) VALUES (";
                sSQL += _iSaleMidx.ToString();
                sSQL += " ," + _iSaleSeq.ToString();
                sSQL += " ," + nRow["pallet_code"].ToString();
                sSQL += " ," + nRow["ocode"].ToString();
                sSQL += " ," + nRow["pallet_qty"].ToString();
                sSQL += " , now()";
                sSQL += " ," + GVar.LoginUser.UserCode.ToString();
                sSQL += " ," + GVar.LoginUser.UserCode.ToString();
                sSQL += ")";

                GVar.Db.ExecuteNonQuerySilent(sSQL);
            }
        }

        /// <summary>
        /// Marks the outbound record shipped (3) with the release date, and copies the state into
        /// the given row only when the update touched a row.
        /// </summary>
        private bool UpdateOut(DataRow _nRow, DateTime _destDate)
        {
            bool rtn = false;
            string sSQLSelect = string.Empty;

            sSQLSelect = string.Empty;

            sSQLSelect = " UPDATE sale_ord_out SET ";
            sSQLSelect += "  check_state = " + ((int)CheckStateType.CONFIRM_OUT).ToString();
            sSQLSelect += " ,releasedate = '" + _destDate.ToString("yyyy-MM-dd") + "'";
            sSQLSelect += " where ";
            sSQLSelect += " midx = " + _nRow["midx"].ToString();

            if (GVar.Db.ExecuteNonQuery(sSQLSelect) > 0)
            {
                _nRow["check_state"] = (int)CheckStateType.CONFIRM_OUT;                
                _nRow.AcceptChanges();

                rtn = true;
            }

            return rtn;
        }
        #endregion

        #region [ 이벤트 - 팔레트 ]
        /// <summary>
        /// The pallet dialog is opened through the dispatcher, so it starts after the button click
        /// has been processed.
        /// </summary>
        private void ButtonEditSettings_PalletButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(PalletButtonClick));
        }
        /// <summary>
        /// Opens the pallet dialog for the focused lower-grid record, using its order and outbound
        /// keys; shipped records are refused. When the dialog returns true, the row's pallet text
        /// is switched to the edited marker.
        /// </summary>
        private void PalletButtonClick()
        {
            int iCurrentRow = tableView_Check.FocusedRowHandle;
            DataRow nRow = (dataGrid1_Check.GetRow(iCurrentRow) as DataRowView).Row;

            if (int.Parse(nRow["check_state"].ToString()) == (int)CheckStateType.CONFIRM_OUT)
            {
                MessageBox.Show("출고완료 내역은 수정 할 수 없습니다.", Properties.Resources.Str01055);
                return;
            }

            int ord_midx = 0;
            int midx = 0;

            ord_midx = int.Parse(nRow["ord_midx"].ToString());
            midx = int.Parse(nRow["midx"].ToString());

            bool? bol = new WmsPalletinoutwindow(ord_midx, midx) { Owner = this.Owner }.ShowDialog();

            if (bol == true)
            {
                nRow["pallet"] = "수정";
            }
        }

        /// <summary>
        /// Fetches every outbound key that has any pallet row, across all orders. The pallet text
        /// is switched only on rows found in the lower table by primary key, so keys of other
        /// orders are not found and are passed over.
        /// </summary>
        private void RefreshSheet_Pallet()
        {
            string sSQL = string.Empty;
            sSQL = "SELECT a.midx";
            sSQL += " FROM packing_pallet_out AS a";
            sSQL += " GROUP BY a.midx";

            DataTable dtData = GVar.Db.GetDataTable(sSQL);

            if (dtData == null)
            {
                return;
            }

            foreach (DataRow dr in dtData.Rows)
            {
                DataRow mRow = m_dtTable_Check.Rows.Find(dr["midx"]);

                if (mRow != null)
                {
                    mRow["pallet"] = "수정";
                }
            }
        }
        /// <summary>
        /// True when at least one buy_ord_d row carries the given check code.
        /// </summary>
        private bool GetBuyOrdCheckYn(int _iCheckCode)
        {
            string sQry = string.Empty;

            sQry = "SELECT COUNT(*) AS cnt FROM buy_ord_d AS a WHERE a.check_code = " + _iCheckCode.ToString();

            if (int.Parse(GVar.Db.ExecuteScalar(sQry, false)) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private bool TransOrdMain(DataRow _nRow, bool _bNewOrdYn)
        {
            return true;
        }
        #endregion
        #region [ 이벤트 : 팔레트관리(일괄) ]
        /// <summary>
        /// Opens the batch pallet window for sale with the picker's date. Office and customer
        /// default to the first order row when rows are loaded; otherwise the user's office and
        /// customer -1 are used.
        /// </summary>
        private void btnWmsPalletOut_Click(object sender, RoutedEventArgs e)
        {
            int ocode = GVar.LoginUser.OfficeCode;
            int ccode = -1;
            DateTime date = dtpDate.DateTime;

            string sData1 = string.Empty;

            // 초기값 세팅하기 위해...
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count > 0)
                {
                    ocode = int.Parse(m_dtTable.Rows[0]["ocode"].ToString());
                    ccode = int.Parse(m_dtTable.Rows[0]["ccode"].ToString());
                    sData1 = m_dtTable.Rows[0]["comp_name"].ToString();
                }
            }
            new WmsPalletinoutWindow_New(BizMode.SALE, date, ocode, ccode, string.Empty) { Owner = this.Owner }.ShowDialog();
        }
        #endregion
    }
}
