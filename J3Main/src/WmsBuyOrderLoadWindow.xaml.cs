/*
 * Loads one buy order's detail lines, each joined to its load-check record in buy_ord_check, into
 * a grid and turns them into warehouse receipts. Lines can be loaded by scanning barcodes one at a
 * time or all at once. When a line is loaded, the window reuses or creates a receiving master for
 * the picked date, then inserts a receiving detail and posts the delivered quantity against the
 * order. It then writes a pallet_in row and marks the check record as loaded (state 2). m_dtTable
 * is the single shared data source: RefreshSheet_Ord fills it, SetInfo reads its first row, and
 * both the scan handler and BatchLoadRow change its rows in place. The office, storehouse and rack
 * combos must hold selections before any load, because BatchLoadRow unboxes their values.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;

using MjLib;
using J3Main.Modules;
using J3Main.DbObject;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using MjWpfForms;
using MjWpfControls;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// WmsBuyOrderLoadWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WmsBuyOrderLoadWindow : Window
    {
        /// <summary>
        /// Grid data source holding one row per order detail line. It is null until
        /// RefreshSheet_Ord succeeds and is keyed on "seq". The scan handler and BatchLoadRow edit
        /// its rows and call AcceptChanges, so the grid shows the new values without leaving
        /// pending row changes.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// Per-user form settings, looked up by the window's type name. They are passed to the
        /// common load/close helpers and used to find the grid settings.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Per-user grid layout settings, keyed by the form settings' ID. InitSpread applies them
        /// through SetMjStyle.
        /// </summary>
        private IConfigManager m_cfgGrid;

        private BuyOrdCheckTable m_dbCheckMst;
        /// <summary>
        /// Buy-mode order detail table. BatchLoadRow calls OrderDelivery on it to post a loaded
        /// quantity against the order line.
        /// </summary>
        private SaleOrderDetTable m_dbDet;

        private DataRow m_dtRowCheckMst = null;


        /// <summary>
        /// Order number as text, concatenated into the WHERE clause of RefreshSheet_Ord. It stays
        /// "-1" when the constructor receives an empty string.
        /// </summary>
        private string m_sMidx;
        ///////////////////////////////////////////////////////////////////////////////


        ///
        /// 창기준
        ///
        public WmsBuyOrderLoadWindow(string _sMidx)
        {
            // XAML controls must exist before anything below touches them.
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            // Order matters here: the grid settings are keyed by the form settings' ID, so
            // m_cfgForm has to be read first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dbCheckMst = new BuyOrdCheckTable(GVar.Db);
            // BizMode.BUY makes this the purchase-side order detail table. BelnenorMakeType.BASIC
            // is passed as given.
            m_dbDet = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);
            // With an empty argument the query later reads "WHERE m.midx = -1". That is still
            // valid SQL, and the grid simply opens empty.
            m_sMidx = "-1";

            if (_sMidx != "")
            {
                m_sMidx = _sMidx;
            }
        }


        /// <summary>
        /// Runs after Window_Loaded. The data is loaded first because SetInfo reads m_dtTable's
        /// first row. Focus then goes to the scan box, so scanner input lands there without a
        /// click.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet_Main();
            SetInfo();
            this.txtSearchProd.Focus();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The common load helper can refuse the window; the window then closes before any grid
            // setup or data load.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // This date becomes the receiving deal date and the check record's loaddate.
            // GetBuyMidx also uses it to find a receiving master to reuse.
            dtpDate.ToDay();

            // Forces the grid's theme to "Default", independent of the application theme.
            ThemeManager.SetThemeName(dataGrid1, "Default");
            InitSpread();
        }

        /// <summary>
        /// Applies the saved grid layout, then sets number formats and column visibility from
        /// configuration. Quantity, price and amount columns take their decimal places from the
        /// database options. Box and piece counts are always whole numbers.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            dataGrid1.SetColumnTypeNumber("qtycheck", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum);

            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0);

            //30010:프로젝트
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // The const_name column is only selected by RefreshSheet_Ord when the project
                // add-on is on, so the column is shown, printed and offered in the chooser only in
                // that case.
                this.dataGrid1.Columns["const_name"].Visible = true;
                this.dataGrid1.Columns["const_name"].AllowPrinting = true;
                this.dataGrid1.Columns["const_name"].ShowInColumnChooser = true;
            }
            else
            {
                this.dataGrid1.Columns["const_name"].Visible = false;
                this.dataGrid1.Columns["const_name"].AllowPrinting = false;
                this.dataGrid1.Columns["const_name"].ShowInColumnChooser = false;
            }

            //장격사용
            if (GVar.IsBoxUse == false)
            {
                // Without box usage, box and piece counts are hidden and also removed from the
                // column chooser, so a user cannot bring them back.
                this.dataGrid1.SetColumnHidden("box_qty", true);
                this.dataGrid1.SetColumnHidden("pce_qty", true);

                this.dataGrid1.Columns["box_qty"].ShowInColumnChooser = false;
                this.dataGrid1.Columns["pce_qty"].ShowInColumnChooser = false;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Saves window state and grid layout so the next opening restores them.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape with no modifier keys goes through the close button's click, so it takes the
            // same path as a mouse click; Handled stops further key processing.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None) 
            { 
                Modules.ControlsUtil.PerformClick(btnClose); 
                e.Handled = true; 
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Fills the header labels and the office → storehouse → rack combos. The office combo is
        /// locked. The office list argument is 1 with the AddonOfficesDirector option and 0
        /// without. The preselected office is the order's office when there are rows, else the
        /// login user's office. Storehouses and racks are filled here directly from the current
        /// selections; the SelectionChanged handlers below return when no item was removed.
        /// </summary>
        private void SetInfo()
        {
            cmbOffice.IsEnabled = false;

            if (m_dtTable.Rows.Count > 0)
            {
                // All rows share one order number, so the first row is enough for the header.
                DataRow drSe = m_dtTable.Rows[0];

                this.txt_data0.Content = drSe["midx"].ToString();
                this.txt_data1.Content = drSe["comp_name"].ToString();
                this.txt_data2.Content = drSe["orddate"].ToString();

                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""),
                        FillComboBoxUtil.TopItemType.NONE, (int)drSe["ocode"]);
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""),
                        FillComboBoxUtil.TopItemType.NONE, (int)drSe["ocode"]);
                }
                // The unboxing casts need a selected office and storehouse; the storehouse then
                // decides which racks are listed.
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData((int)cmbStoreHouses.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);
            }
            else
            {
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""),
                        FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""),
                        FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }

                // Same cascade as above, starting from the login user's office because the order
                // returned no rows.
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue), 
                    FillComboBoxUtil.TopItemType.NONE, null);
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData((int)cmbStoreHouses.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);
            }
        }

        /////////////////////////////////////////////////////////////////
        private void txtSearchProd_KeyDown(object sender, KeyEventArgs e)
        {
            // Scan handler, acting only on Enter. It finds every product whose barcode equals the
            // trimmed text, then adds the scanned unit's quantity to the first eligible order line
            // of that product, and loads the line once its count reaches the check quantity. The
            // text box is cleared whenever Enter was pressed with a loaded table, whether or not
            // anything matched.
            string sSQL = string.Empty;
            string sWhere = string.Empty;

            string whereStr = string.Empty;

            int iBcodeType = 0;
            int nBarCodeUnit = 1;

            DataTable dtd = null;

            if (e.Key == Key.Return)
            {
                // Nothing to count against: a missing or empty order clears the scan and stops.
                if (m_dtTable == null)
                {
                    this.txtSearchProd.Text = "";
                    return;
                }

                if (m_dtTable.Rows.Count == 0)
                {
                    this.txtSearchProd.Text = "";
                    return;
                }

                if (this.txtSearchProd.Text.ToString() != string.Empty)
                {
                    sSQL = "";
                    // All three barcode kinds and both pack sizes are always selected, because
                    // GetBcodeType reads the bowl columns and the unit step reads packqty and
                    // bowlpackqty.
                    sSQL = "SELECT a.code, ";
                    sSQL += " a.pce_bcode1, a.pce_bcode2, a.pce_bcode3, ";
                    sSQL += " a.box_bcode1, a.box_bcode2, a.box_bcode3, ";
                    sSQL += " a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3, ";
                    sSQL += " a.packqty, a.bowlpackqty ";
                    if (GVar.ConfigDB.AddonAllalor)
                    {
                        // With the add-on, codes 4 through 20 of each kind are selected as well,
                        // since GetBcodeType reads them in that case.
                        for (int n = 4; n <= 20; n++)
                        {
                            sSQL += ", a.pce_bcode" + n + ", a.box_bcode" + n + ", a.bowl_bcode" + n;
                        }
                    }
                    sSQL += " FROM product_m AS a";
                    sSQL += " WHERE";
                    // "1 = 1" lets the barcode condition below start with AND.
                    sSQL += " 1 = 1";

                    whereStr = "";
                    if (GVar.IsBowlUse == false)
                    {
                        // Without bowl usage only piece and box barcodes are matched. The text is
                        // escaped by CnvSQLData and trimmed on every comparison.
                        whereStr += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        whereStr += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        whereStr += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                        whereStr += " OR a.box_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        whereStr += " OR a.box_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        whereStr += " OR a.box_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            whereStr += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                            whereStr += " OR a.box_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        }
                        whereStr += ")";
                    }
                    else
                    {
                        // With bowl usage, bowl barcodes 1-3 are matched too, and bowl 4-20 as
                        // well when the add-on is on.
                        whereStr += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        whereStr += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        whereStr += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                        whereStr += " OR a.box_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        whereStr += " OR a.box_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        whereStr += " OR a.box_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                        whereStr += " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        whereStr += " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        whereStr += " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            whereStr += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                            whereStr += " OR a.box_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.box_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";

                            whereStr += " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                            whereStr += " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false) + "'";
                        }

                        whereStr += ")";
                    }
                    sSQL += whereStr;

                    // A failed query (null) clears the scan box and ends the handler.
                    dtd = GVar.Db.GetDataTable(sSQL, true, false);

                    if (dtd == null)
                    {
                        this.txtSearchProd.Text = "";
                        return;
                    }
                    if (dtd.Rows.Count > 0)
                    {
                        // One barcode may match several products; each product found is handled in
                        // turn.
                        for (int nr = 0; nr < dtd.Rows.Count; nr++)
                        {
                            int i = 0;

                            DataRow dr = dtd.Rows[nr];
                            // The unit type is worked out from codes 1-3 of each kind, and from
                            // codes 4-20 with the add-on.
                            iBcodeType = GetBcodeType(dr);

                            sWhere = string.Empty;
                            // pcode is numeric, so the filter is built without quotes. Several
                            // order lines can carry the same product.
                            sWhere = sWhere + " pcode = " + dr["code"].ToString();

                            // Select returns the table's own rows, so changing dr3 below changes
                            // the grid's data.
                            DataRow[] dr2 = m_dtTable.Select(sWhere);
                            if (dr2.Length > 0)
                            {
                                for (i = 0; i < dr2.Length; i++)
                                {
                                    DataRow dr3 = dr2[i];

                                    // Looks through grid row handles 0 to Count-1 for the one
                                    // whose DataRowView wraps dr3. The line is only counted when
                                    // such a grid row is found.
                                    for (int nr2 = 0; nr2 < m_dtTable.Rows.Count; nr2++)
                                    {
                                        DataRowView drv = this.dataGrid1.GetRow(nr2) as DataRowView;

                                        if (drv != null && dr3 == drv.Row)
                                        {
                                            // Counting needs quantity still outstanding, a
                                            // positive check quantity and check_state 1. States 0
                                            // and 2 ignore the scan.
                                            if (double.Parse(dr3["non_qty"].ToString()) > 0 && double.Parse(dr3["check_qty"].ToString()) > 0 && int.Parse(dr3["check_state"].ToString()) == 1)
                                            {
                                                // The step equals the pack size of the scanned unit:
                                                // bowlpackqty for type 1, packqty for type 2, and 1
                                                // for pieces. A pack size of 0 falls back to 1.
                                                if (iBcodeType == 1)
                                                {
                                                    nBarCodeUnit = int.Parse(dr["bowlpackqty"].ToString());
                                                }
                                                else if (iBcodeType == 2)
                                                {
                                                    nBarCodeUnit = int.Parse(dr["packqty"].ToString());
                                                }
                                                else
                                                {
                                                    nBarCodeUnit = 1;
                                                }

                                                if (nBarCodeUnit == 0)
                                                {
                                                    nBarCodeUnit = 1;
                                                }

                                                // A step that would pass the check quantity is
                                                // clamped to it and the line is loaded. Example:
                                                // packqty 12, check_qty 30. Box scans take qtycheck
                                                // from 0 to 12, then to 24. The third scan gives
                                                // 24+12=36 > 30, so qtycheck becomes 30 and
                                                // BatchLoadRow runs.
                                                if ((int.Parse(dr3["qtycheck"].ToString()) + nBarCodeUnit) > double.Parse(dr3["check_qty"].ToString()))
                                                {
                                                    dr3["qtycheck"] = dr3["check_qty"];
                                                    dr3.AcceptChanges();
                                                    // Setting i to the array length ends the loop over
                                                    // matching lines once break leaves the grid search.
                                                    i = dr2.Length;

                                                    BatchLoadRow(dr3, true);
                                                    break;
                                                }

                                                // qtycheck is parsed as an int, so the count
                                                // advances in whole units.
                                                dr3["qtycheck"] = int.Parse(dr3["qtycheck"].ToString()) + nBarCodeUnit;
                                                dr3.AcceptChanges();
                                                // Only the first eligible line of the product takes
                                                // this scan, whether or not the line gets loaded.
                                                i = dr2.Length;

                                                //	적재완료 체크
                                                if (dr3["check_qty"].ToString().Equals(dr3["qtycheck"].ToString()))
                                                {
                                                    // An exact match on the load quantity loads the
                                                    // line. The break leaves the grid search, and no
                                                    // other line of the same product takes this scan.
                                                    BatchLoadRow(dr3, true);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The box is cleared for the next scan even when nothing matched.
                    this.txtSearchProd.Text = "";
                }
            }
        }


        /// 바코드 타입 가져오기
        /// - 낱개 = 0
        /// - 소형박스(내포장) = 1
        /// - 대형박스(외포장) = 2
        private int GetBcodeType(DataRow _nRow)
        {
            // Returns 0 for piece codes and for codes not found in any checked slot.
            int nReturnValue = 0;
            // Returns 0 for pieces, 2 for box codes and 1 for bowl codes, by matching the scanned
            // text against the product row's barcode columns. Codes 1-3 are checked in piece, box,
            // bowl order, so the first matching slot decides.
            string sSearch = string.Empty;


            // Compares the same trimmed, CnvSQLData-converted text that the query used.
            sSearch = GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim(), false);

            if (_nRow["pce_bcode1"].ToString() == sSearch)
            {
                nReturnValue = 0;
            }
            else if (_nRow["pce_bcode2"].ToString() == sSearch)
            {
                nReturnValue = 0;
            }
            else if (_nRow["pce_bcode3"].ToString() == sSearch)
            {
                nReturnValue = 0;
            }
            else if (_nRow["box_bcode1"].ToString() == sSearch)
            {
                nReturnValue = 2;
            }
            else if (_nRow["box_bcode2"].ToString() == sSearch)
            {
                nReturnValue = 2;
            }
            else if (_nRow["box_bcode3"].ToString() == sSearch)
            {
                nReturnValue = 2;
            }
            else if (_nRow["bowl_bcode1"].ToString() == sSearch)
            {
                nReturnValue = 1;
            }
            else if (_nRow["bowl_bcode2"].ToString() == sSearch)
            {
                nReturnValue = 1;
            }
            else if (_nRow["bowl_bcode3"].ToString() == sSearch)
            {
                nReturnValue = 1;
            }
            else if (GVar.ConfigDB.AddonAllalor)
            {
                // Codes 4-20 are checked only with the add-on. At each n, piece is tested before
                // box and bowl. A piece match ends the search with 0. A box or bowl match sets the
                // value, and the loop condition stops on the next pass.
                for (int n = 4; n <= 20 && nReturnValue == 0; n++)
                {
                    if (_nRow["pce_bcode" + n].ToString() == sSearch)
                    {
                        break;
                    }
                    if (_nRow["box_bcode" + n].ToString() == sSearch)
                    {
                        nReturnValue = 2;
                    }
                    else if (_nRow["bowl_bcode" + n].ToString() == sSearch)
                    {
                        nReturnValue = 1;
                    }
                }
            }

            return nReturnValue;
        }

        /// 발주 세부적재정보 갱신하기 (UPDATE)
        private bool UpdateLoadRow(DataRow _nRow, bool _bCheckDelYn)
        {
            // Marks the check record named by check_code as loaded (state 2) and stamps loaddate
            // with the picker's date as yyyy-MM-dd. It returns true only when the update touched
            // at least one row. BatchLoadRow calls it last, after the receipt and pallet rows are
            // written.
            bool bResult = false;
            string sSql = string.Empty;

            sSql = string.Empty;
            sSql = " update buy_ord_check set ";
            sSql += "  check_state = 2";
            sSql += " ,loaddate = '" + dtpDate.DateTime.ToString("yyyy-MM-dd") + "'";
            sSql += " where ";
            sSql += " midx = " + _nRow["check_code"].ToString();

            if (GVar.Db.ExecuteNonQuery(sSql) > 0)
            {
                bResult = true;
            }

            return bResult;
        }

        private string GetSqlSelect_Ord()
        {
            // Base query for BatchLoadRow; callers append their own WHERE and ORDER BY.
            StringBuilder sbSQL = new StringBuilder();

            // remainder_qty is the line's quantity less what has already gone out, for example 50
            // - 20 = 30.
            sbSQL.Append("SELECT a.*, (a.qty - a.out_tot_qty) AS remainder_qty");
            sbSQL.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.tax_yn");
            sbSQL.Append(", p.unit, ck.qty AS check_qty");            
            sbSQL.AppendFormat(" FROM {0} as a", new SaleOrderDetTable(GVar.Db, BizMode.BUY).TableName);
            sbSQL.Append(" INNER JOIN product_m p ON a.pcode = p.code");
            // The inner join leaves out any detail line without a check record.
            sbSQL.Append(" INNER JOIN buy_ord_check AS ck ON a.check_code = ck.midx");

            return sbSQL.ToString();
        }

        /// <summary>
        /// Fills a new check-style master row from an order line with the given date, quantities
        /// and pallet, setting check_state 1 and the basic input path. It validates the row and
        /// inserts it. The result is the midx held in the row after insert, or -1 after a
        /// validation message or a failed insert.
        /// </summary>
        private int ExportToMake(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, DataRow _nRow, int _iPallet, double _dQty, 
            double _dBox_qty, double _dPce_qty, double _dBowl_qty)
        {
            _dtRowMst["checkdate"] = _destDate;

            _dtRowMst["ocode"] = _nRow["ocode"];
            _dtRowMst["ccode"] = _nRow["ccode"];

            _dtRowMst["pcode"] = _nRow["pcode"];
            _dtRowMst["pname"] = _nRow["pname"];
            _dtRowMst["pnorm"] = _nRow["pnorm"];

            _dtRowMst["qty"] = _dQty;
            _dtRowMst["box_qty"] = _dBox_qty;
            _dtRowMst["pce_qty"] = _dPce_qty;
            _dtRowMst["bowl_qty"] = _dBowl_qty;

            _dtRowMst["pallet_code"] = _iPallet;
            _dtRowMst["pallet_num"] = string.Empty;
            _dtRowMst["check_state"] = 1;

            _dtRowMst["input_type"] = (int)DataInputPath.BASIC;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Validation failure shows the table's own error text when there is one, else a
            // generic resource message, tagged with the order's midx and seq.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                // 잘못된 대목이 있으면 처리 중지
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str08400 + " [" + _nRow["midx"].ToString() + "], 발주상세번호 [" + _nRow["seq"].ToString() + "] - " + _dbMst.LastInvalidErrMessage, "확인");
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str08400 + " [" + _nRow["midx"].ToString() + "], 발주상세번호 [" + _nRow["seq"].ToString() + "] - " + Properties.Resources.Str03985, "확인");
                }

                return -1;
            }

            // 신규 추가
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        private void RefreshSheet_Main()
        {
            // Wait cursor while loading; RefreshSheet_Ord catches its own exceptions, so the arrow
            // cursor is always restored.
            this.Cursor = Cursors.Wait;

            RefreshSheet_Ord();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Loads one order's lines with their master, customer, staff, product, office and check
        /// data into m_dtTable and binds the grid to it.
        /// </summary>
        private void RefreshSheet_Ord()
        {
            string sql = string.Empty;
            string sql_hint = string.Empty;
            string table1 = new SaleOrderMstTable(GVar.Db, BizMode.BUY).TableName;
            string table2 = new SaleOrderDetTable(GVar.Db, BizMode.BUY).TableName;

            // The grid and table are cleared first, so a failed query leaves m_dtTable null rather
            // than stale.
            dataGrid1.ItemsSource = null;
            m_dtTable = null;

            // Every join closes one parenthesis. The FROM opens nine for the nine mandatory joins,
            // and the project add-on adds one more "(" for its constrt LEFT JOIN.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sql_hint += "(";
            }

            sql = "";

            // non_qty is the line's outstanding quantity, qty - out_tot_qty. remain_amt is that
            // quantity times the price.
            sql = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            sql += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";
            sql += ", m.ccode, c.code2 AS ccode2";
            sql += ", c.code1 AS ccode1";
            sql += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.out_tot_qty,  d.remarks AS detail_remarks, pd.loadplace";//행별 주문상태 표시를 위해필요
            sql += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            sql += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            sql += " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
            sql += " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sql += ", g.const_name";
            }
            sql += ", d.box_qty, d.pce_qty";
            sql += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            sql += ", d.input_type";
            sql += ", p.unit";
            // qtycheck starts at 0 on every load, so scan counts are never kept between openings.
            sql += ", 0 qtycheck";

            sql += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";

            sql += ", o.comp_name AS oname";

            // check_code, check_qty, check_state, pallet_code and pallet_num come from the check
            // record; the scan handler and BatchLoadRow depend on them.
            sql += ", IFNULL(d.check_code, 0) AS check_code";
            sql += ", ck.midx AS check_code , ck.qty AS check_qty, ck.check_state, ck.pallet_code, ck.pallet_num";

            sql += ", c.vattype, c.sale_price_no, c.buy_price_no";

            sql += " FROM " + sql_hint + "(((((((((" + table1 + " AS m"; // 마스터
            sql += " INNER JOIN " + table2 + " AS d ON (m.midx = d.midx))";
            sql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            sql += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            sql += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            // product_d is matched on the login user's office, so the prices shown are that
            // office's. A product without a product_d row for that office drops its order line.
            sql += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            // The code dictionary table name and its extra condition come from GMod's translation
            // helpers.
            sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
            sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            sql += " INNER JOIN offices AS o ON(m.ocode = o.code))";

            //30010:프로젝트
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // LEFT JOIN keeps orders that have no project; const_name is then null.
                sql += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
            }
            // INNER JOIN: order lines without a check record never appear in this window.
            sql += " INNER JOIN buy_ord_check AS ck ON(d.check_code = ck.midx))";
            // m_sMidx is concatenated as is; "-1" yields an empty result.
            sql += " WHERE m.midx = " + m_sMidx;

            sql += " ORDER BY m.orddate, m.midx, d.seq";

            try
            {
                m_dtTable = GVar.Db.GetDataTable(sql, true, false);

                // seq is unique within one order, and the query is limited to one midx, so it can
                // serve as the key.
                GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "seq" });
                dataGrid1.ItemsSource = m_dtTable;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);    
            }
        }

        /// <summary>
        /// Supplies the two computed grid columns from each row's source fields.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column == col_ord_status)
                {
                    string ord_status = string.Empty;
                    if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                    {
                        double qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                        double cancel_qty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                        double non_qty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));
                        // Order status: a zero quantity, or less delivered (out_tot_qty) than
                        // ordered, gives the first status. Otherwise, a cancelled quantity at
                        // least equal to qty gives the second, and anything else the third.
                        // Example: qty 10, out_tot_qty 4 → first; qty 10, out_tot_qty 10,
                        // cancel_qty 0 → third.
                        if (qty == 0 || Math.Abs(non_qty) < Math.Abs(qty))
                            ord_status = Properties.Resources.Str00491; // "발주중";
                        else if (Math.Abs(cancel_qty) >= Math.Abs(qty))
                            ord_status = Properties.Resources.Str00488; // "발주취소";
                        else ord_status = Properties.Resources.Str00495; // "발주완납";
                    }
                    e.Value = ord_status;
                }
                else if (e.Column == col_check_state_name)
                {
                    string check_state_name = string.Empty;

                    if (e.GetListSourceFieldValue("check_state") != DBNull.Value)
                    {
                        int check_state = int.Parse(e.GetListSourceFieldValue("check_state").ToString());

                        // check_state 0, 1 and 2 map to the three resource labels. Any other value
                        // shows an empty text, and a null leaves the cell unset.
                        if (check_state == 0)
                            check_state_name = Properties.Resources.Str08391; // "준비중";
                        else if (check_state == 1)
                            check_state_name = Properties.Resources.Str08392; //"적재대기";
                        else if (check_state == 2)
                            check_state_name = Properties.Resources.Str08393; //"적재완료";

                        e.Value = check_state_name;
                    }
                }
            }
        }

        private void dataview_Main_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                // With a single row, focusing the view opens its editor directly.
                if (m_dtTable.Rows.Count == 1 && dataview_Main.ActiveEditor == null)
                {
                    dataview_Main.ShowEditor();
                }
            }
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Shared extension that keeps selection in step with the current row.
            dataGrid1.RowChangedSelection(e);
        }

        /// 
        /// 전체 반출이 완납됐는지 확인 후
        /// 창 닫기
        ///  

        private void CheckClose()
        {
            // Counts the rows that get the third order status in the grid, meaning not zero
            // quantity, not still outstanding and not cancelled. When every row qualifies, it sets
            // DialogResult to true; for a window opened with ShowDialog, this closes it and
            // returns true to the caller. A missing or empty table leaves the window open.
            int iCnt = 0;
            int iCnt2 = 0;

            double dbQty = 0;
            double dbCA = 0;
            double dbNQty = 0;

            if (m_dtTable == null)
            {
                return;
            }
            else
            {
                if (m_dtTable.Rows.Count == 0)
                {
                    return;
                }

                iCnt = m_dtTable.Rows.Count;

                for (int nr = 0; nr < m_dtTable.Rows.Count; nr++)
                {
                    DataRow dr = m_dtTable.Rows[nr];

                    dbQty = Convert.ToDouble(dr["qty"]);
                    dbCA = Convert.ToDouble(dr["cancel_qty"]);
                    dbNQty = Convert.ToDouble(dr["out_tot_qty"]);

                    if (!(dbQty == 0 || Math.Abs(dbNQty) < Math.Abs(dbQty) || (Math.Abs(dbCA) >= Math.Abs(dbQty))))
                    {
                        iCnt2 += 1;
                    }
                }

                if (iCnt == iCnt2)
                {
                    DialogResult = true;
                }
            }
        }

        private void btnExportToLoadAll_Click(object sender, RoutedEventArgs e)
        {
            ProgressDialog dlg = new ProgressDialog();
            // The progress maximum is the row count, and every row, skipped or loaded, advances it
            // by one, so the bar ends full.
            dlg.Show(Application.Current.MainWindow, "일괄적재 진행중..", double.Parse(m_dtTable.Rows.Count.ToString()));

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow dr = m_dtTable.Rows[i];

                // Batch loading skips checks already loaded (state 2), and loads the full check
                // quantity of every other outstanding line without a message per line.
                if (double.Parse(dr["non_qty"].ToString()) > 0 && double.Parse(dr["check_qty"].ToString()) > 0 && int.Parse(dr["check_state"].ToString()) != 2)
                {
                    // false suppresses the pop-up after each line, so a long batch runs without
                    // interruption.
                    BatchLoad(dr, false);
                }
                dlg.Increase();
            }

            dlg.Close();
        }

        /// 
        /// 적재 전체처리하기
        /// 

        private void BatchLoad(DataRow _nRow, bool _bMsgYn = true)
        {
            // (double) unboxes non_qty directly, so the column must come back as a double. The
            // full check quantity is loaded, whatever qtycheck holds.
            if ((double)_nRow["non_qty"] > 0 && double.Parse(_nRow["check_qty"].ToString()) > 0)
            {
                BatchLoadRow(_nRow, _bMsgYn);
            }
        }

        /// <summary>
        /// 입고회사 선택시
        /// 창고지와 하치장 등등 Combo 리스트업 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selection events with no removed item. On a real office change, it refills
            // the storehouse list for the new office.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            int iComboValue = (int)cmbOffice.SelectedValue;

            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(iComboValue),
                FillComboBoxUtil.TopItemType.NONE, null);
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // A refill can leave no selected storehouse; only then is the rack list not refilled.
            if (cmbStoreHouses.SelectedValue != null)
            {
                int iComboValue = int.Parse(cmbStoreHouses.SelectedValue.ToString());

                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(iComboValue), FillComboBoxUtil.TopItemType.NONE, null);
            }
        }
        
        /// 
        /// 적재 실행
        /// 기본적인 적재 등록
        ///
        private void BatchLoadRow(DataRow _nRow, bool _bMsgYn = true)
        {
            // Loads one order line. It reuses or creates the receiving master, re-reads the line
            // from the database, then inserts the receiving detail and updates the grid row. After
            // that it posts the delivery, writes the pallet row and marks the check loaded. Each
            // later step needs the detail's seq or the master midx from the earlier ones. The
            // storehouse becomes the detail's scode and the rack its rcode; both combos must have
            // a selection, or the unboxing casts throw.
            int nBuyMidx = -1;
            int nBuyDseq = -1;

            DataRow drBuyMst = null;
            DateTime destDate = this.dtpDate.DateTime;

            int nOcode = (int)cmbStoreHouses.SelectedValue;
            int nRackCode = (int)cmbRack.SelectedValue;

            //  적재 수량이 0보다 크면
            if ((double)_nRow["check_qty"] > 0)
            {
                // 입고장 생성
                drBuyMst = GetBuyMidx(_nRow);

                // No reusable master for this order, date and customer, so a new one is built from
                // an empty row. A -1 result ends the load before anything else is written.
                if (drBuyMst == null)
                {
                    TableBase _dbMst = new SaleMstTable(GVar.Db, BizMode.BUY);
                    DataTable dtTableMst = null;

                    if (drBuyMst == null)
                    {
                        dtTableMst = GVar.Db.GetEmptyDataTable(_dbMst.TableName);
                        drBuyMst = _dbMst.GetNewRow(dtTableMst);
                        nBuyMidx = ExportToBuyMaster(_dbMst, drBuyMst, destDate, int.Parse(_nRow["ccode"].ToString()), int.Parse(_nRow["ocode"].ToString()), _nRow);
                        if (nBuyMidx == -1) return;
                    }
                }
                else
                {
                    nBuyMidx = (int)drBuyMst["midx"];
                }

                // 입고장의 품목 생성
                SaleDetTable dbBuyDet = null;
                DataTable dtTableDet = null;

                dbBuyDet = new SaleDetTable(GVar.Db, BizMode.BUY);
                dtTableDet = GVar.Db.GetEmptyDataTable(dbBuyDet.TableName);

                StringBuilder sbSQL = new StringBuilder();

                sbSQL.Append(GetSqlSelect_Ord());
                // The line is re-read from the database with its current figures. Only a line that
                // is still outstanding and has a non-zero check quantity matches.
                sbSQL.AppendFormat(" WHERE a.midx={0} and a.seq={1} and ABS(a.qty) - ABS(a.out_tot_qty) > 0  AND ABS(ck.qty) > 0", _nRow["midx"].ToString(), _nRow["seq"].ToString());
                sbSQL.Append(" ORDER BY a.seq");

                string sql = sbSQL.ToString();

                DataTable dtTemp = GVar.Db.GetDataTable(sql, true, false);

                if (dtTemp != null)
                {
                    // SQL=> row 1개
                    if (dtTemp.Rows.Count == 1)
                    {
                        // Exactly one row must come back; zero rows, or more than one, end the
                        // method with no message.
                        DataRow drTemp = dtTemp.Rows[0];

                        double dbTotQty   = (double)drTemp["remainder_qty"];
                        double dbCheckQty = (double)drTemp["check_qty"];

                        // 등록할 판매를 위해 1개 생성
                        DataRow drBuyDet = dbBuyDet.GetNewRow(dtTableDet);

                        // 입고장의 추가
                        if (!ExportToBuyDetail(drTemp, drBuyDet, drBuyMst, dbBuyDet, dbCheckQty, nOcode, nRackCode, _nRow, out nBuyDseq))
                        {
                            // A failed detail insert stops here. The master may already exist, but
                            // the grid row and check record are still unchanged.
                            MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] 완납처리시 오류발생", "확인");
                            return;
                        }

                        // The grid row is updated before OrderDelivery. If that call returns 0 or
                        // less, the method ends with the row showing state 2, while the pallet row
                        // and the check update are not written. Example: delivery_qty 5, check_qty
                        // 20 → delivery_qty 25.
                        _nRow["qtycheck"] = 0;
                        _nRow["non_qty"] = 0;
                        _nRow["delivery_qty"] = (double)_nRow["delivery_qty"] + dbCheckQty;
                        _nRow["out_tot_qty"] = (double)_nRow["out_tot_qty"] + dbCheckQty;
                        _nRow["check_state"] = 2;
                        _nRow.AcceptChanges();

                        //판매상세 완납처리
                        if (m_dbDet.OrderDelivery(drTemp, dbCheckQty, OrderProceedType.Delivery, destDate,
                                    string.Empty, nBuyMidx, nBuyDseq, false, true) <= 0)
                        {
                            // OrderDelivery is handed the receiving midx and seq, linking the
                            // delivered quantity to the new receipt line.
                            return;
                        }

                        // Needs the receiving detail's seq, so it can only follow
                        // ExportToBuyDetail.
                        PalletIn(_nRow, nBuyMidx, nBuyDseq);

                        // The return value is not checked; the load counts as done once the pallet
                        // row is written.
                        UpdateLoadRow(_nRow, false);

                        if (_bMsgYn == true) MjWpfForms.FloatMsg.Show("적재가 처리되었습니다.", this, false, 1000);
                    }
                }
            }
        }

        /// 
        /// 입고장 기준 midx 출력
        /// 거래일자 및 거래처 기준 입고장 Midx로 못가져하는 일은 없게 하자
        /// 
        private DataRow GetBuyMidx(DataRow _nRow)
        {
            // Looks for a receiving master already made from this order on the picker's date, so
            // repeated loads of one order on one day share a receipt. The first query takes the
            // highest dest_midx among the order's sub-detail rows for that date with dealtype 0.
            // Zero, null or no result returns null.
            StringBuilder sbSQL = new StringBuilder();
            TableBase dbSaleSub = new SaleOrderSubDetTable(GVar.Db, BizMode.BUY);

            sbSQL.Append("SELECT MAX(sd.dest_midx)");
            sbSQL.AppendFormat(" FROM {0} sd", dbSaleSub.TableName);
            sbSQL.AppendFormat(" WHERE sd.midx = {0}", _nRow["midx"]);
            sbSQL.AppendFormat(" AND sd.dealdate = '{0}'", dtpDate.DateText);
            sbSQL.Append(" AND sd.dealtype = 0");
            object oDestMidx = GVar.Db.ExecuteScalarObject(sbSQL.ToString());

            if (oDestMidx == null || oDestMidx == DBNull.Value || (int)oDestMidx == 0)
            {
                return null;
            }

            // The candidate must also match the date, customer and office, have input_type 41 or
            // 45, and have receipt_yn 0. Otherwise BatchLoadRow receives no row and creates a new
            // master.
            TableBase dbBuy = new SaleMstTable(GVar.Db, BizMode.BUY);

            sbSQL.Clear();
            sbSQL.AppendFormat("SELECT * FROM {0}", dbBuy.TableName);
            sbSQL.AppendFormat(" WHERE midx = {0}", oDestMidx);
            sbSQL.AppendFormat(" AND dealdate = '{0}'", dtpDate.DateText);
            sbSQL.AppendFormat(" AND ccode = {0}", _nRow["ccode"]);
            sbSQL.AppendFormat(" AND ocode = {0}", _nRow["ocode"]);            
            sbSQL.AppendFormat(" AND input_type IN ({0}, {1})", 41, 45);
            sbSQL.Append(" AND receipt_yn = 0");
            return GVar.Db.GetDataRow(sbSQL.ToString());
        }

        /// 입고장 마스터 생성
        private int ExportToBuyMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, int _ccode, int _ocode, DataRow _nRow)
        {
            // Fills a new receiving master for the given date, customer and office, marked as
            // created from an order export.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _ccode;
            _dtRowMst["ocode"] = _ocode;

            _dtRowMst["input_type"] = (int)DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = "";

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            
            // Validation failure shows a message naming the order's midx and seq and returns -1; a
            // failed insert returns -1 without a message.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                // 잘못된 대목이 있으면 처리 중지
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] - " + _dbMst.LastInvalidErrMessage, "확인");
                }
                else
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] - " + Properties.Resources.Str03985, "확인");
                }

                return -1;
            }

            // 신규 추가
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // The new midx is read back from the row after InsertRow.
            return (int)_dtRowMst["midx"];
        }

        /// 입고장 판매상세번호 추가하기
        private bool ExportToBuyDetail(DataRow _dtRowSourceDet,
            DataRow _dtRowSaleDet,
            DataRow _dtRowSaleMst, SaleDetTable _dbSaleDet,
            double _qty, int _scode, int _rcode, DataRow _nRow, out int _saleSeq)
        {
            // Builds one receiving detail row for the given quantity. It splits the quantity into
            // packs, derives tax figures from the total, inserts the row under the master and
            // returns its seq through _saleSeq. _saleSeq stays -1 on any failure.
            double amt, sup_amt, vat, dc = 0;
            double sup_per_price = 0.0d;
            double qty = 0;
            double box_qty = 0, pce_qty = 0, bowl_qty = 0;
            int packqty = 0, bowlpackqty = 0;

            _saleSeq = -1;

            qty = _qty;
            sup_per_price = (double)_dtRowSourceDet["price"];
            // The order line's price times the loaded quantity gives the total, e.g. 30 × 1,000 =
            // 30,000.
            amt = qty * sup_per_price;

            // Pack sizes come from the product; the bowl-level split is used only when bowl usage
            // is on, and bowl_qty stays 0 otherwise.
            packqty = int.Parse(_dtRowSourceDet["packqty"].ToString());
            bowlpackqty = int.Parse(_dtRowSourceDet["bowlpackqty"].ToString());

            if (GVar.IsBowlUse == true)
            {
                GMod.CalculateQtyToBox(qty, packqty, bowlpackqty, out box_qty, out bowl_qty, out pce_qty);
            }
            else
            {
                GMod.CalculateQtyToBox(qty, packqty, out box_qty, out pce_qty);
            }

            // The tax type comes from the product's tax_yn and the calculation type from the
            // customer's vattype on the grid row.
            TaxType tax_yn = (TaxType)Convert.ToSByte(_dtRowSourceDet["tax_yn"]);
            TaxCalculateType calculateType = (TaxCalculateType)Convert.ToInt32(_nRow["vattype"]);

            // From the total and quantity, FnPrice derives the unit supply price, the supply
            // amount and the VAT. The unit price written below is this derived one, not the order
            // price.
            FnPrice.GetPriceAmtVatByTotal(amt, qty, tax_yn, calculateType, out sup_per_price, out sup_amt, out vat);

            string[] sCopyField = { "pcode", "pname", "pnorm" };
            for (int i = 0; i < sCopyField.Length; i++)
            {
                _dtRowSaleDet[sCopyField[i]] = _dtRowSourceDet[sCopyField[i]];
            }

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["price"] = sup_per_price;
            _dtRowSaleDet["sup_amt"] = sup_amt;
            _dtRowSaleDet["vat"] = vat;
            _dtRowSaleDet["dc"] = dc;
            // tot_amt keeps the undivided total, and discount is always 0.
            _dtRowSaleDet["tot_amt"] = amt;
            _dtRowSaleDet["tax_type"] = _dtRowSourceDet["tax_yn"];
            _dtRowSaleDet["box_qty"] = box_qty;
            _dtRowSaleDet["bowl_qty"] = bowl_qty;
            _dtRowSaleDet["pce_qty"] = pce_qty;
            _dtRowSaleDet["qty"] = _qty;
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["rcode"] = _rcode;
            _dtRowSaleDet["remarks"] = "";

            _dtRowSaleDet["input_type"] = (int)DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                // 잘못된 대목이 있으면 처리 중지
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] - " + _dbSaleDet.LastInvalidErrMessage, "확인");
                }
                else
                {
                    MessageBox.Show("주문번호 :  [" + _nRow["midx"].ToString() + "], 주문상세번호 [" + _nRow["seq"].ToString() + "] - " + Properties.Resources.Str03985, "확인");
                }

                return false;
            }

            // The master row is passed with the detail, and seq is read back from the detail row
            // once the insert succeeds.
            if (!((TableBase)_dbSaleDet).InsertRow(_dtRowSaleDet, _dtRowSaleMst, false, false))
            {
                return false;
            }

            _saleSeq = (int)_dtRowSaleDet["seq"];

            return true;
        }

        /// 파레트 입고정보 등록
        private void PalletIn(DataRow _nRow, int _buyMstIndex, int _buyDetSeq)
        {
            // Records that one pallet came in for the new receiving line. It uses the check
            // record's pallet_code and the order's office. pallet_qty is always 1 and the creation
            // time is the database's now().
            string strSQL = string.Empty;
            double dbPQty = 1;

            strSQL = "INSERT INTO pallet_in  (midx, seq, pallet_code, ocode, pallet_qty, ";
            strSQL += "data_created, data_creator, data_updater) VALUES (";
            strSQL += _buyMstIndex.ToString();
            strSQL += " ," + _buyDetSeq.ToString();
            strSQL += " ," + _nRow["pallet_code"].ToString();
            strSQL += " ," + _nRow["ocode"].ToString();
            strSQL += " ," + dbPQty.ToString();
            strSQL += " , now()";
            strSQL += " ," + GVar.LoginUser.UserCode.ToString();
            strSQL += " ," + GVar.LoginUser.UserCode.ToString();
            strSQL += ")";

            // The affected-row count is not checked; a failure here does not stop the load.
            GVar.Db.ExecuteNonQuery(strSQL);
        }
    }
}
