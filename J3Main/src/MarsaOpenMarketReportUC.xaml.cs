/*
 * Shows a report of open-market sale lines, read either from issued sales (sale_m/sale_d joined to
 * sale_mk) or from orders (sale_ord_m/sale_ord_d), depending on which of the rdo_Sale and rdo_Buy
 * radio buttons is checked. InitControls restores saved filter state and fills the filter combos
 * and the two find-setup windows. Set_Form turns the radio state into the master and detail table
 * names. RefreshSheet turns the filters into a WHERE clause, and Refresh_Sheet1 wraps it in a
 * SELECT and FROM built from the same radio state, loads a DataTable, binds it and adds subtotal
 * rows. In sales mode four market columns can be edited in the grid, and each change is written
 * straight to sale_mk by SaveUpdate; every other edit is rolled back.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Net.Http.Headers;

using System.Data;
using MjLib;
using Oracle.ManagedDataAccess.Client;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.UserControls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking.Base;
using System.Speech.Synthesis;
using grid = DevExpress.Xpf.Grid;

#endregion

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MarsaOpenMarketReportUC : MdiChildCommon
    {
        #region Constructor

        /// <summary>
        /// Loads the per-form config keyed by this type's name, then the grid config and the two
        /// find-setup configs, whose keys are derived from the form config's ID. The table names
        /// set here are the order tables; InitControls calls Set_Form, which replaces them to match
        /// the restored radio state.
        /// </summary>
        public MarsaOpenMarketReportUC()
        {
            InitializeComponent();

            // Must run first, because the grid config and both find-setup windows build their keys
            // from m_cfgForm.GetID().
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // Each find-setup window gets its own config key suffix ("_FindSetup" or
            // "_Ord_FindSetup"), so the field selections for the two modes are stored separately.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_FindSetupWindow_Ord = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_Ord_FindSetup", 1));

            // Order-side defaults; only the constructor and Set_Form assign these two fields.
            m_SMstTable = "sale_ord_m";
            m_SDetTable = "sale_ord_d";
        }

        #endregion
        #region Member Variables

        /// <summary>
        /// The last query result and the grid's ItemsSource. dataview_CellValueChanged indexes into
        /// it by list index, so it must be the same table the grid is showing. It stays null until
        /// the first query runs.
        /// </summary>
        DataTable m_dtTable;

        /// <summary>
        /// m_cfgForm holds the persisted form state: the radio choice, the fix-date checkbox and
        /// the common form settings saved by ClosingCommon.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Kept as a field so that cmbOffice_SelectionChanged can change Ocode on the same object
        /// and assign it back to fbCustomers.
        /// </summary>
        CustomersFindWindow.Params m_parm_cust;

        /// <summary>
        /// Its fields use the alias mk, which names sale_mk. That table is joined only in sales
        /// mode, so this window is used only when rdo_Buy is not checked.
        /// </summary>
        FindSetupWindow m_FindSetupWindow;  //출고조회.
        /// <summary>
        /// Its fields use the alias sd, the detail table. It is used when rdo_Buy is checked and
        /// the market columns come from sale_ord_d.
        /// </summary>
        FindSetupWindow m_FindSetupWindow_Ord;  //주문조회.

        /// <summary>
        /// Master and detail table names spliced straight into the FROM clause as aliases s and sd.
        /// </summary>
        string m_SMstTable;
        string m_SDetTable;

        #endregion
        #region Events

        /// <summary>
        /// InitControls returns false only when LoadedCommon fails; in that case the window closes
        /// before any filter is filled.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// The find-setup windows are separate windows, so they are closed explicitly here. The
        /// form config and the grid layout are saved after them.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            m_FindSetupWindow.Close();
            m_FindSetupWindow_Ord.Close();
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Shortcuts work only with no modifier keys: F5 runs the query, F7 prints and F8 exports
        /// to Excel. Shift+F5, for example, does nothing here.
        /// </summary>
        void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                    }
                    break;
            }
        }

        /// <summary>
        /// The view permission is checked after the first render, so InitControls has already run
        /// from Loaded; without permission the window is closed at this point.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name,
                        AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Restores saved state and prepares every filter control. The office combo must be filled
        /// before its SelectedValue is parsed for the customer finder, and the radios must be
        /// restored before Set_Form so that the table names match the mode. Returns false only if
        /// LoadedCommon fails.
        /// </summary>
        private bool InitControls()
        {
            // Returning false here makes MdiChildCommon_Loaded close the window.
            if (!LoadedCommon(m_cfgForm)) return false;

            //사업장콤보박스.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, string.Empty), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, string.Empty), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            //창고콤보박스.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, string.Empty), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            
            // Passes null as the value to preselect, unlike the office and storehouse combos,
            // which preselect the login user's codes.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);

            // A PC-level setting chooses between the full product finder and the informal one.
            // bool.Parse throws on any text other than True or False (case-insensitive), so the
            // stored value must be one of those. fbProduct_GotFocus checks this same setting again
            // later.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params parm = new ProductFindWindow.Params(string.Empty);
                // Multi-select lets the finder fill ResultMutiCode, which RefreshSheet prefers
                // over a single Code.
                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;
                fbProduct.Parms = parm;
            }
            else
            {
                ProductInformalFindWindow.Params parm = new ProductInformalFindWindow.Params(string.Empty);
                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;
                fbProduct.Parms = parm;
            }

            // Saved values are compared with the exact string "True". Each radio click handler
            // writes both keys, so normally only one of them is "True".
            if (m_cfgForm.GetValue("rdo_Sale", "False")  == "True")
                rdo_Sale.IsChecked = true;

            if (m_cfgForm.GetValue("rdo_Buy", "False") == "True")
                rdo_Buy.IsChecked = true;
                    
            // The customer finder is limited to the selected office and allows multi-select, so
            // RefreshSheet may receive a ready-made code condition in ResultMutiCode.
            m_parm_cust = new CustomersFindWindow.Params(string.Empty);
            // int.Parse throws if the office combo has no selection or its value is not an
            // integer, so the combo fill above must leave a numeric item selected.
            m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            m_parm_cust.BizMode = BizMode.SALE;
            m_parm_cust.IsAllowMultiSelect = true;
            fbCustomers.Parms = m_parm_cust;

            // The fix-date filter flag is restored from form config. The date picker is enabled
            // only while the box is checked, the same rule that chkFixdate_Click applies.
            chkFixdate.IsChecked = bool.Parse(m_cfgForm.GetValue("온라인보고서_확정일자검색", "False"));

            if (chkFixdate.IsChecked == true)
                dtpFixdate.IsEnabled = true;
            else
                dtpFixdate.IsEnabled = false;

            // Must run before any query so that m_SMstTable and m_SDetTable match the restored
            // radio state.
            Set_Form();   //폼설정.
            InitSpread();   //스프레드설정.


            #region 주문 찾기설정

            // Order-mode search fields. The sd. prefix must match the detail alias used in the
            // FROM clause built by Refresh_Sheet1. The first three fields are added with the flag
            // true and the rest with false.
            m_FindSetupWindow_Ord.AddA("sd.mk_site", "판매사이트명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Ord.AddA("sd.mk_pname", "상품명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Ord.AddA("sd.mk_opname", "주문선택사항", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Ord.AddA("sd.mk_buyid", "구매자ID", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Ord.AddA("sd.mk_buyname", "구매자명", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Ord.AddA("sd.mk_buytelno", "구매자전화번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Ord.AddA("sd.mk_buyhpno", "구매자휴대폰번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Ord.AddA("sd.mk_receivname", "수령자명", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Ord.AddA("sd.mk_receivtelno", "수령자전화번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Ord.AddA("sd.mk_receivhpno", "수령자휴대폰번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Ord.AddA("sd.mk_deltype", "배송방법", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Ord.AddA("sd.mk_deladdr", "배송지주소", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Ord.AddA("sd.mk_delname", "배송사명", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Ord.AddA("sd.mk_invoice", "송장번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow_Ord.AddA("sd.mk_siteordno", "주문번호", FindSetupWindow.OperatorType.LIKE, false);

            // Called after all AddA calls, so the saved settings are loaded against the full field
            // list. The window's owner is the window hosting this control.
            m_FindSetupWindow_Ord.LoadRecentSetting();
            m_FindSetupWindow_Ord.Owner = this.Owner;

            #endregion

            #region 출고 찾기설정

            // Sales-mode search fields on the sale_mk alias mk. They are valid only while
            // Refresh_Sheet1 adds the LEFT JOIN to sale_mk, which it does only when rdo_Sale is
            // checked.
            m_FindSetupWindow.AddA("mk.mk_site", "판매사이트명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("mk.mk_pname", "상품명", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("mk.mk_opname", "주문선택사항", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("mk.mk_buyid", "구매자ID", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("mk.mk_buyname", "구매자명", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("mk.mk_buytelno", "구매자전화번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("mk.mk_buyhpno", "구매자휴대폰번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("mk.mk_receivname", "수령자명", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("mk.mk_receivtelno", "수령자전화번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("mk.mk_receivhpno", "수령자휴대폰번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("mk.mk_deltype", "배송방법", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("mk.mk_deladdr", "배송지주소", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("mk.mk_delname", "배송사명", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("mk.mk_invoice", "송장번호", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("mk.mk_siteordno", "주문번호", FindSetupWindow.OperatorType.LIKE, false);


            // Loads saved settings only after the field list is complete, as for the order window.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            #endregion

            // Reaching this line means every control is ready; the caller keeps the window open.
            return true;
        }

        /// <summary>
        /// 스프레드시트 초기화.
        /// </summary>
        private void InitSpread()
        {
            // Box-related and bowl-related columns are hidden when the global feature flags are
            // off; the query also leaves their data out in that case.
            dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // Both the creator and updater columns show employee names through the same combo
            // source.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Applies the saved grid config and the view style. The column formats and summaries
            // set below are applied after it.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM, true);
            dataGrid1.SetColumnHidden("const_name", !GVar.ConfigDB.AddonProjectManage);
            // Decimal places come from DB config: quantity, price and amount each have their own
            // precision setting.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);

            // Numeric formats for the market columns. mk_price uses price precision; the other
            // market money columns use amount precision.
            dataGrid1.SetColumnTypeNumber("mk_qnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("mk_total", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("mk_delprice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("mk_opprice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("mk_addprice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("mk_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("mk_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            // The box price column exists only with the box-price add-on. When the add-on is on,
            // it is formatted and offered in the column chooser; the query selects sd.box_price
            // only in that case.
            if (!GVar.ConfigDB.AddonBoxPrice)
                dataGrid1.SetColumnHidden("box_price", true);
            else
            {
                dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true; //묶음 단가 컬럼보이기.
            }

            // Hides packqty again if it is still visible after styling while the box feature is
            // off.
            if (!GVar.IsBoxUse)
            {
                if (dataGrid1.Columns["packqty"].Visible == true)
                    dataGrid1.SetColumnHidden("packqty", true);
            }

            if (!GVar.IsBowlUse)
            {
                if (dataGrid1.Columns["bowlpackqty"].Visible == true)
                    dataGrid1.SetColumnHidden("bowlpackqty", true);
            }
            // Pack quantities are whole numbers, so they are formatted with zero decimals.
            dataGrid1.SetColumnTypeNumber("packqty", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("bowlpackqty", 0, false, false, true, false);

            // Custom total summaries use the same precision as the column formats above.
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            // The price summary is given the tot_amt, qty and price columns along with its own.
            dataGrid1.AddTotalSummary("price", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom, false, new string[] { "tot_amt","qty","price" });
                
            dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("saleprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);

            dataGrid1.AddTotalSummary("mk_qnt", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
            // Market money totals are formatted with price precision here, while their cells use
            // amount precision.
            dataGrid1.AddTotalSummary("mk_total", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("mk_delprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("mk_opprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("mk_addprice", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("mk_amount", GVar.ConfigDB.OptPriceDecNum, DevExpress.Data.SummaryItemType.Custom);

            // The account name column is hidden without the accounting licence, which matches the
            // query, which selects ac.name only when that licence is present.
            if (!GVar.License.IsAcntDbLicensed)
            {
                if (this.dataGrid1.Columns["acntname"].Visible == true)
                    this.dataGrid1.SetColumnHidden("acntname", true);
            }

            // Customer user-defined columns 1 to 3 take their headers from DB config. An empty
            // configured name keeps the header from the grid definition.
            for (int i = 1; i <= 3; i++)
            {
                string nameCustomer = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i.ToString(), string.Empty);
                if (nameCustomer != string.Empty)
                {
                    this.dataGrid1.Columns["userdefine" + i.ToString()].Header = nameCustomer;
                }
            }

            // Box, bowl and piece counts are whole numbers.
            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true, false);	//매출, 매입(박스수량)
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);	//매출, 매입(BOWL수량)
            dataGrid1.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);		//매출, 매입(낱개수량)

            // Totals are added only for the features that are on, which matches the columns the
            // query selects.
            if (GVar.IsBoxUse)
            {
                dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);	//매출, 매입(박스수량)
                dataGrid1.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);	//매출, 매입(낱개수량)
            }

            if (GVar.IsBowlUse)
            {
                dataGrid1.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);	//매출, 매입(BOWL수량)
            }
        }

        #endregion

        #region Controls Events

        /// <summary>
        /// 출력 버튼 클릭시.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The print permission is checked first; without it an information message is shown
            // and nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // The print header shows the window title, the login office on the left and a fixed
            // report name in the centre, on landscape pages.
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            // Header
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            string title = string.Empty;
            title = "오픈마켓 매출 보고서";

            content.Header.CenterText = title;
            content.IsLandscape = true;
            dataGrid1.PrintDialog(content);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever the grid currently shows, including any subtotal rows added after
            // the query.
            GMod.ExportToExcel(dataGrid1);
        }

        /// <summary>
        /// 조회 버튼 클릭시.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Every other trigger (F5, combo changes, finders, the Enter key) ends up here through
            // a click on this button.
            this.RefreshSheet();
        }

        /// <summary>
        /// 닫기 버튼 클릭시.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 오픈마켓보고서 조회.
        /// </summary>
        private void RefreshSheet()
        {            
            // Builds the WHERE clause. It always starts with the date range, so every later
            // condition can begin with " AND". For example, with office value 3 and storehouse
            // value 5 in sales mode, it ends with " AND s.ocode = 3 AND sd.scode = 5".
            string sWHERE = string.Empty;

            //기간.
            if (rdo_Sale.IsChecked == true)
                sWHERE += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            else
                sWHERE += string.Format(" WHERE s.orddate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            //거래처.
            if ((fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null))
            {
                // Used when the finder returned no multi-select result: the single customer code,
                // if any, is compared by equality.
                if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
                {
                    sWHERE += string.Format(" AND c.code = {0}", fbCustomers.Code);
                }

            }
            //거래처 multi선택시
            else
            {
                // ResultMutiCode is appended right after c.code with no operator, so the text must
                // carry its own comparison.
                sWHERE += string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
            }

            // Index 0 is the ALL top item, so only a real office selection adds a condition.
            if (this.cmbOffice.SelectedIndex > 0)
            {
                sWHERE += " AND s.ocode = " + cmbOffice.SelectedValue?.ToString();
            }

            if ((fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null))
            {
                // A positive product code filters exactly. int.Parse throws if Code is not empty
                // and not numeric.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sWHERE += " AND sd.pcode = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    // With no code, the typed text is matched with LIKE after backslashes and
                    // single quotes are doubled. No wildcards are added, so the match is exact
                    // unless the user types % or _.
                    sWHERE += " AND sd.pname LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                // Multi-select product result, again with its own operator included.
                sWHERE += string.Format(" AND sd.pcode  {0}", fbProduct.ResultMutiCode);
            }

            if (this.cmbProductCategory.SelectedIndex > 0)
            {
                // A trailing % matches every category whose code2 starts with the selected value.
                sWHERE += " AND pc.code2 LIKE '"+ cmbProductCategory.SelectedValue?.ToString() + "%'";
            }

            //창고
            if (rdo_Sale.IsChecked == true)
            {
                // The storehouse filter applies only in sales mode, because the storehouse table
                // is joined only then.
                if (this.cmbStoreHouses.SelectedIndex > 0)
                {
                    sWHERE += " AND sd.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                }
            }

            // The free-text search uses the order window in order mode and the sales window
            // otherwise. It applies only when there is search text and at least one search field
            // is selected.
            if (rdo_Buy.IsChecked == true)
            {
                //찾기.
                if (txtFind.Text != string.Empty && m_FindSetupWindow_Ord.SelCount() > 0)
                {
                    // GetSQL's result is wrapped in parentheses so that any ORs inside it stay
                    // grouped under the surrounding ANDs.
                    sWHERE += " AND (" + m_FindSetupWindow_Ord.GetSQL(txtFind.Text, false, false) + ")";
                }
            }
            else
            {
                //찾기.
                if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                {
                    sWHERE += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
                }
            }

            // The fix-date range is added only in sales mode, with the checkbox ticked.
            if (chkFixdate.IsChecked == true && rdo_Sale.IsChecked == true)
            {
                if (rdo_Sale.IsChecked == true)
                    sWHERE += string.Format(" AND mk.mk_fixdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpFixdate.Text1, dtpFixdate.Text2);
                else
                    sWHERE += string.Format(" AND sd.mk_fixdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpFixdate.Text1, dtpFixdate.Text2);
            }

            // Unbinds the grid before the new table is loaded.
            if (dataGrid1.ItemsSource != null) dataGrid1.ItemsSource = null;
            //시트1 자료 보기.
            Refresh_Sheet1(sWHERE);
        }

        /// <summary>
        /// 시트1 자료 보기.
        /// </summary>
        private void Refresh_Sheet1(string sWHERE)
        {
            // Builds and runs the query for the given WHERE clause. The radio state decides the
            // joins, the columns and the date used for sorting, and the master and detail tables
            // come from Set_Form. The wait dialog must be closed on every exit path.
            string sSQL = string.Empty;

            string sFROM = string.Empty;
            string charge_code = string.Empty;

            // The employee join uses the customer's charge_code, so charge_name is the customer's
            // employee in charge.
            charge_code = "c.charge_code";
            
            // Opened before the query and closed after an error, when the result has no rows, or
            // once the subtotals are added.
            MjWpfForms.WaitDialog wait = new MjWpfForms.WaitDialog(Owner, Properties.Resources.Str04546);

            // Aliases s and sd are fixed: the WHERE clause and both find-setup windows depend on
            // them.
            sFROM = " FROM " + m_SMstTable + " AS s";
            sFROM += " INNER JOIN " + m_SDetTable + "  AS sd on (s.midx = sd.midx)";
            // A LEFT JOIN on both midx and seq, so sale lines with no market record still appear,
            // with null mk columns. Order mode has no mk alias at all.
            if (rdo_Sale.IsChecked == true)
                sFROM += " LEFT JOIN sale_mk  AS mk on (s.midx = mk.midx and sd.seq=mk.seq)";
            // The joins below are INNER, so a line is left out when its customer, product,
            // per-office product detail, maker, category chain or customer categories have no
            // matching row.
            sFROM += " INNER JOIN customers AS c on (s.ccode = c.code)";
            sFROM += " INNER JOIN product_m AS p on (sd.pcode = p.code)";
            // The per-office product detail is matched to the sale's office, which supplies
            // saleprice and the purchase customer code.
            sFROM += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode";
            sFROM += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code)";
            if (rdo_Sale.IsChecked == true)
                sFROM += " INNER JOIN storehouses AS sh on (sd.scode = sh.code)";
            sFROM += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code)";
            // Categories are resolved over three levels: pc is the product's own category, pc_m
            // its parent and pc_l its grandparent. Because these are inner joins, a product needs
            // two category ancestors to appear.
            sFROM += " INNER JOIN product_category AS pc_m ON (pc.parent_code = pc_m.code)";
            sFROM += " INNER JOIN product_category AS pc_l ON (pc_m.parent_code = pc_l.code)";
            sFROM += " INNER JOIN employees AS u on (" + charge_code + " = u.code)";

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // With the office-director add-on, only sales from offices listed as sub-offices
                // of the login office are returned.
                sFROM += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }
            // The project join exists only in sales mode, which is why const_name is selected only
            // then.
            if (rdo_Sale.IsChecked == true)
                sFROM += " INNER JOIN constrt AS proj ON (sd.gcode = proj.code)";
            if (GVar.License.IsAcntDbLicensed) 
            {
                // Joined only with the accounting licence; InitSpread hides acntname otherwise.
                sFROM += " INNER JOIN accounts AS ac on (pd.acnt_code_sale = ac.code)";
            }
            sFROM += " INNER JOIN customer_category AS c1 ON (c1.code = c.cust_cate_code)";
            sFROM += " INNER JOIN customer_category2 AS c2 ON (c2.code = c.cust_cate2_code)";
            sFROM += " INNER JOIN customer_category3 AS c3 ON (c3.code = c.cust_cate3_code)";
            // A LEFT JOIN, so a product without a purchase customer still appears, with a null
            // cust_buy_name.
            sFROM += " LEFT JOIN customers AS buy_name ON (pd.cust_buy_code_d = buy_name.code)";

            // The WHERE clause goes after all the joins; together with the SELECT list, this makes
            // the full statement.
            sFROM += sWHERE;

            // In order mode the order date is returned under the alias dealdate, so the date
            // column, sorting and subtotal grouping work the same way in both modes.
            sSQL = " SELECT ";
            if (rdo_Sale.IsChecked == true)
                sSQL += " DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate";
            else
                sSQL += " DATE_FORMAT(s.orddate, '%Y-%m-%d') as dealdate";
            sSQL += ", s.ccode, c.comp_sn, c.comp_alias";
            sSQL += ", c.comp_name, sd.pname as prod_name, sd.pnorm as norm, s.midx, p.code, p.code1, p.pce_bcode1, p.unit, p.packqty, sd.price";
            sSQL += ", sd.seq, s.ocode, c.vattype, sd.tax_type";
            // Included only with the box-price add-on, which matches InitSpread.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sSQL += ", sd.box_price";
            }
            sSQL += ", p.bowlpackqty";
            sSQL += ", p.code2";
            sSQL += ", sd.qty, sd.dc, sd.vat, sd.sup_amt, sd.tot_amt";
			// Box, piece and bowl counts are selected only when their feature flags are on, which
			// matches the hidden columns and summaries.
			if (GVar.IsBoxUse)
            {
                sSQL += ", sd.box_qty, sd.pce_qty";
            }
            if (GVar.IsBowlUse)
            {                
                sSQL += ", sd.bowl_qty";
            }

            sSQL += ", sd.remarks";
            // Storehouse code and name exist only in sales mode, where storehouses is joined.
            if (rdo_Sale.IsChecked == true)
                sSQL += ", sd.scode , sh.name as store_name";
            sSQL += ", sd.data_created, sd.data_creator, sd.data_updated, sd.data_updater";
            // Address main and detail parts are joined with a single space.
            sSQL += ", CONCAT(c.addr_m, ' ', c.addr_d) as addr, c.hpno, c.telno";
            sSQL += ", c.zipcode";
            sSQL += ", c.faxno";
            sSQL += ", c.code1 AS ccode1";
            sSQL += ", p.remarks AS prod_remarks";
            sSQL += ", pmk.name AS maker_name";
            sSQL += ", pd.saleprice";
            sSQL += ", p.prod_wt";
            if (rdo_Sale.IsChecked == true)
                sSQL += ", proj.const_name";
            sSQL += ", u.name as charge_name";
            sSQL += ", buy_name.comp_name AS cust_buy_name";
            sSQL += ", pc_l.name AS prod_cate_name_l, pc_m.name AS prod_cate_name_m, pc.name AS prod_cate_name_s";
            if (GVar.License.IsAcntDbLicensed)
            {
                sSQL += ", ac.name AS acntname";
            }
            sSQL += ", c.user_define1 as userdefine1, c.user_define2 as userdefine2, c.user_define3 as userdefine3";
            sSQL += ", c1.name AS customercategory1, c2.name AS customercategory2, c3.name AS customercategory3";
            sSQL += ", s.remarks as m_remarks";

            // In sales mode, a tax-invoice status text is derived from whether sd.taxno is null.
            if (rdo_Sale.IsChecked == true)
                sSQL += ", case when sd.taxno IS NULL then '미발행' ELSE '발행' END AS tax_yn_text";

            // The same market fields are read from sale_mk in sales mode and from the detail table
            // in order mode, so the grid columns are the same either way.
            if (rdo_Sale.IsChecked == true)
            {
                sSQL += ", mk.mk_site, mk.mk_pname, mk.mk_opname";
                // Times that are null or empty come back as an empty string; others are formatted
                // as date and time text.
                sSQL += ", CASE WHEN IFNULL(mk.mk_ordtime, '') = '' THEN '' ELSE DATE_FORMAT(mk.mk_ordtime, '%Y-%m-%d %H:%i:%s') END AS mk_ordtime";
                sSQL += ", CASE WHEN IFNULL(mk.mk_paytime, '') = '' THEN '' ELSE DATE_FORMAT(mk.mk_paytime, '%Y-%m-%d %H:%i:%s') END AS mk_paytime";
                sSQL += ", CASE WHEN IFNULL(mk.mk_coltime, '') = '' THEN '' ELSE DATE_FORMAT(mk.mk_coltime, '%Y-%m-%d %H:%i:%s') END AS mk_coltime";
                sSQL += ", mk.mk_qnt, mk.mk_total, mk.mk_buyid";
                sSQL += ", mk.mk_buyname,mk.mk_buytelno, mk.mk_buyhpno";
                sSQL += ", mk.mk_receivname, mk.mk_receivtelno, mk.mk_receivhpno";
                sSQL += ", mk.mk_deltype,mk.mk_delprice,mk.mk_delzip,mk.mk_deladdr,mk.mk_delmsg";
                sSQL += ", mk.mk_delname,mk.mk_invoice,mk.mk_caution";
                sSQL += ", mk.mk_ordno,mk.mk_pcode,mk.mk_sitecode";
                sSQL += ", mk.mk_siteordno,mk.mk_sitepcode,mk.mk_add";
                // mk_ordtime appears twice: once formatted under its alias and once raw under the
                // same name.
                sSQL += ", mk.mk_opprice,mk.mk_addprice,mk.mk_price, mk.mk_amount, mk.mk_ordtime";
                sSQL += ", mk.mk_fixdate";
            }
            else
            {
                sSQL += ", sd.mk_site, sd.mk_pname, sd.mk_opname";
                sSQL += ", CASE WHEN IFNULL(sd.mk_ordtime, '') = '' THEN '' ELSE DATE_FORMAT(sd.mk_ordtime, '%Y-%m-%d %H:%i:%s') END AS mk_ordtime";
                sSQL += ", CASE WHEN IFNULL(sd.mk_paytime, '') = '' THEN '' ELSE DATE_FORMAT(sd.mk_paytime, '%Y-%m-%d %H:%i:%s') END AS mk_paytime";
                sSQL += ", CASE WHEN IFNULL(sd.mk_coltime, '') = '' THEN '' ELSE DATE_FORMAT(sd.mk_coltime, '%Y-%m-%d %H:%i:%s') END AS mk_coltime";
                sSQL += ", sd.mk_qnt, sd.mk_total, sd.mk_buyid";
                sSQL += ", sd.mk_buyname,sd.mk_buytelno, sd.mk_buyhpno";
                sSQL += ", sd.mk_receivname, sd.mk_receivtelno, sd.mk_receivhpno";
                sSQL += ", sd.mk_deltype,sd.mk_delprice,sd.mk_delzip,sd.mk_deladdr,sd.mk_delmsg";
                sSQL += ", sd.mk_delname,sd.mk_invoice,sd.mk_caution";
                sSQL += ", sd.mk_ordno,sd.mk_pcode,sd.mk_sitecode";
                sSQL += ", sd.mk_siteordno,sd.mk_sitepcode,sd.mk_add";
                sSQL += ", sd.mk_opprice,sd.mk_addprice,sd.mk_price, sd.mk_amount, sd.mk_ordtime";
                // Order mode returns a null mk_fixdate, so the column still exists for the grid.
                sSQL += ", null as mk_fixdate";
            }


            // Adds the FROM, the joins and the WHERE clause after the SELECT list.
            sSQL += sFROM;

            // Sorted by the mode's date, then by document (midx) and line (seq), so the lines of
            // one document stay together.
            if (rdo_Sale.IsChecked == true)
                sSQL += " ORDER BY s.dealdate";
            else
                sSQL += " ORDER BY s.orddate";
            sSQL += ", s.midx, sd.seq";

            // On failure, the wait dialog is closed, the error goes to the common handler and the
            // grid stays unbound.
            try
            {
                m_dtTable = GVar.Db.GetDataTable(sSQL, true, false);
            }
            catch (Exception ex)
            {
                wait.Close();
                GMod.ExceptionCommon(ex, true);
                return;
            }

            // With no rows, a message is shown and the empty table is still bound below.
            if (m_dtTable.Rows.Count == 0)
            {
                wait.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }

            // Binding happens before the subtotal rows are added to the same table.
            dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count > 0)
            {
                // Subtotals are grouped by date and customer name.
                string[] arrColTypeSumGper = { "dealdate", "comp_name" };
                string[] arrColTypeSum;

                // The list of summed columns follows the feature flags: box and piece counts are
                // included when boxes are used, and bowl_qty only when both flags are on.
                if (GVar.IsBoxUse == true && GVar.IsBowlUse == true)
                {
                    string[] arrColTypeSumGper2 = { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt", "mk_qnt", "mk_total", "mk_delprice", "mk_opprice", "mk_addprice", "mk_amount" };
                    arrColTypeSum = arrColTypeSumGper2;
                }
                else if (GVar.IsBoxUse == true && GVar.IsBowlUse == false)
                {
                    string[] arrColTypeSumGper2 = { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt", "mk_qnt", "mk_total", "mk_delprice", "mk_opprice", "mk_addprice", "mk_amount" };
                    arrColTypeSum = arrColTypeSumGper2;
                }
                else if (GVar.IsBoxUse == false && GVar.IsBowlUse == true)
                {
                    string[] arrColTypeSumGper2 = { "qty", "sup_amt", "vat", "dc", "tot_amt", "mk_qnt", "mk_total", "mk_delprice", "mk_opprice", "mk_addprice", "mk_amount" };
                    arrColTypeSum = arrColTypeSumGper2;
                }
                else
                {
                    string[] arrColTypeSumGper2 = { "qty", "sup_amt", "vat", "dc", "tot_amt", "mk_qnt", "mk_total", "mk_delprice", "mk_opprice", "mk_addprice", "mk_amount" };
                    arrColTypeSum = arrColTypeSumGper2;
                }

                // Product weight is summed in every case.
                List<String> listArrColTypeSum = new List<string>();
                listArrColTypeSum = arrColTypeSum.ToList();
                listArrColTypeSum.Add("prod_wt");
                arrColTypeSum = listArrColTypeSum.ToArray();

                // Adds subtotal rows to m_dtTable, keyed on dealdate. Elsewhere, rows with an
                // empty midx are skipped for editing and drill-down.
                dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable,arrColTypeSumGper, arrColTypeSum, Properties.Resources.Str04549, "dealdate");
                wait.Close();
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
            }
        }
        #endregion
        #region 콤보박스 이벤트
        /// <summary>
        /// 사업장 선택 변경 시 창고 콤보박스 자료 보기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no previous selection, so the change is
            // ignored.
            if (e.RemovedItems.Count == 0)
                return;

            // The shown data no longer matches the filters, so the grid is cleared until the next
            // query.
            this.dataGrid1.ItemsSource = null;

            // 창고
            int nOcode = int.Parse(cmbOffice.SelectedValue.ToString());
            // The storehouse combo is refilled for the new office, keeping the login user's
            // storehouse as the preferred selection.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(nOcode, string.Empty), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            // 거래처
            m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            fbCustomers.Parms = m_parm_cust;
        }
        /// <summary>
        /// 창고 바뀌면 시트 다시 보여줌.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored when there was no previous selection; otherwise the grid is cleared and
            // queried again.
            if (e.RemovedItems.Count == 0)
                return;

            this.dataGrid1.ItemsSource = null;
            ControlsUtil.PerformClick(btnQuery);
        }
        /// <summary>
        /// 거래처 자료찾기 끝나면 조회로 넘어감
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="succ"></param>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Runs whether or not the find succeeded.
            this.dataGrid1.ItemsSource = null;
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 품목분류 바뀌면 시트 다시 보여줌.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule as the other combos: only a change from an existing selection runs a
            // query.
            if (e.RemovedItems.Count == 0)
                return;

            this.dataGrid1.ItemsSource = null;
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region FindBox 공통 이벤트

        /// <summary>
        /// The category popup sets the combo's value. If that changes the selection,
        /// cmbProductCategory_SelectionChanged runs the query.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow dlg_prod = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg_prod.Owner = this.Owner;
            bool? result = dlg_prod.ShowDialog();
            if (result == true)
            {
                this.cmbProductCategory.SelectedValue = dlg_prod.Code2_Sub_Result;
                this.dataGrid1.ItemsSource = null;
            }
        }
        /// <summary>
        /// Reapplies the PC setting when the product finder gets focus. The parameter object's type
        /// is found by comparing ToString() with the nested type's full name, which uses '+', and
        /// the parameter type is swapped if the setting no longer matches.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                {
                    ProductFindWindow.Params parm = new ProductFindWindow.Params(string.Empty);
                    parm.IsAllowMultiSelect = true;
                    parm.IsMultiQtyView = false;
                    fbProduct.Parms = parm;
                }
            }
            else
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parm = new ProductInformalFindWindow.Params(string.Empty);
                    parm.IsAllowMultiSelect = true;
                    parm.IsMultiQtyView = false;
                    fbProduct.Parms = parm;
                }
            }
        }
        /// <summary>
        /// Like the customer finder: the query runs after any find, successful or not.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.dataGrid1.ItemsSource = null;
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        /// <summary>
        /// txt찾기 엔터키 입력시 시트 다시 보여줌.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the query. Handled stops the key from being processed
            // further.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
        /// <summary>
        /// txt찾기 이벤트.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the find-setup window that matches the current mode, next to the button.
            if (rdo_Buy.IsChecked == true)
                m_FindSetupWindow_Ord.ShowDialog(btnFindSetup);
            else
                m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        /// <summary>
        /// 라디오버튼 매출, 매입에따른 폼 설정.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdo_Sale_Click(object sender, RoutedEventArgs e)
        {
            // Writes both radio keys so that exactly one is saved as True. Set_Form then switches
            // tables before the query runs.
            this.m_cfgForm.SetValue("rdo_Sale", this.rdo_Sale.IsChecked.ToString());
            if (this.rdo_Sale.IsChecked == true)
                this.m_cfgForm.SetValue("rdo_Buy", "False");
            else
                this.m_cfgForm.SetValue("rdo_Buy", "True");

            Set_Form();
            // Raises Click directly on the query button to reload in the new mode.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void rdo_Buy_Click(object sender, RoutedEventArgs e)
        {
            // The mirror of rdo_Sale_Click: it saves both keys, switches the tables and requeries.
            this.m_cfgForm.SetValue("rdo_Buy", this.rdo_Buy.IsChecked.ToString());
            if (this.rdo_Buy.IsChecked == true)
                this.m_cfgForm.SetValue("rdo_Sale", "False");
            else
                this.m_cfgForm.SetValue("rdo_Sale", "True");


            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 매출매입에 따른 폼 설정.
        /// </summary>
        private void Set_Form()
        {
            // Order mode uses the order tables and hides the fix-date panel; any other state uses
            // the sales tables and shows it.
            if (this.rdo_Buy.IsChecked == true)
            {
                m_SMstTable = "sale_ord_m";
                m_SDetTable = "sale_ord_d";
                this.dck_Fixdate.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_SMstTable = "sale_m";
                m_SDetTable = "sale_d";
                this.dck_Fixdate.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 시트더블클릭시..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click in sales mode opens the sale entry screen.
            if (e.ChangedButton != MouseButton.Left) return;

            if (rdo_Buy.IsChecked == true) return;
            object obj;
            // Reads the focused row; rows with an empty midx are not opened.
            obj = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle);
            DataRowView myRow = obj as DataRowView;
            if (myRow["midx"].ToString() == string.Empty) return;

            string sModuleName = string.Empty;
            // A PC setting chooses the entry screen: "0" opens SaleSaveUC, any other value opens
            // SaleSaveUC2.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {


                sModuleName = "SaleSaveUC_" + BizMode.SALE.ToString();
                if (myRow != null)
                {
                    SaleSaveUC uc = null;
                    // An open panel with the same tag name is reused and reloaded at this document
                    // and line; otherwise a new one is created and shown.
                    uc = ((MainWindow)App.Current.MainWindow).GetPanelByTagName(sModuleName, true) as SaleSaveUC;
                    if (uc == null)
                    {
                        uc = new SaleSaveUC(BizMode.SALE, int.Parse(myRow["midx"].ToString()), int.Parse(myRow["seq"].ToString()));
                        // The flag is set before the screen is shown or reloaded, in both the new
                        // and the reused case.
                        uc.IsSelectedOcodeToMstOcodeChanged = true;
                        ((MainWindow)App.Current.MainWindow).MdiChildShow(uc, false, true);
                    }
                    else
                    {
                        uc.IsSelectedOcodeToMstOcodeChanged = true;
                        uc.RefreshDataTable(int.Parse(myRow["midx"].ToString()), int.Parse(myRow["seq"].ToString())); //자료 보기
                    }
                }
            }
            else
            {
                sModuleName = "SaleSaveUC2_" + BizMode.SALE.ToString();
                if (myRow != null)
                {
                    SaleSaveUC2 uc = null;
                    uc = ((MainWindow)App.Current.MainWindow).GetPanelByTagName(sModuleName, true) as SaleSaveUC2;
                    if (uc == null)
                    {
                        uc = new SaleSaveUC2(BizMode.SALE, int.Parse(myRow["midx"].ToString()), int.Parse(myRow["seq"].ToString()));
                        uc.IsSelectedOcodeToMstOcodeChanged = true;
                        ((MainWindow)App.Current.MainWindow).MdiChildShow(uc, false, true);
                    }
                    else
                    {
                        uc.IsSelectedOcodeToMstOcodeChanged = true;
                        uc.RefreshDataTable(int.Parse(myRow["midx"].ToString()), int.Parse(myRow["seq"].ToString())); //자료 보기
                    }
                }
            }
        }

        /// <summary>
        /// 컬럼 변경시.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Moves with the Enter key between grid cells. A column change from anything but Enter
            // is ignored.
            if (!this.IsInitialized)
                return;

            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
                return;

            // Stops when the new column is editable.
            if (IsTabStopColumn(e.NewColumn.FieldName))
            {
                return;
            }
            else if (e.OldColumn.FieldName == "mk_siteordno")
            {
                this.dataview.FocusedRowHandle = this.dataview.FocusedRowHandle + 1;
                this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["mk_fixdate"];
                this.dataview.Focus();

                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
                timer.Start();
                timer.Tick += (sender2, args) =>
                {
                    timer.Stop();
                    if (this.dataview.ActiveEditor == null)
                        this.dataview.ShowEditor();
                };

                return;
            }
            else
            {
                // On a non-editable column, it moves one cell further and opens the editor. That
                // move raises this event again, so Enter keeps moving until it reaches an editable
                // column.
                this.dataview.MoveNextCell();
                this.dataview.ShowEditor();
                return;
            }
        }

        /// <summary>
        /// Tab 이동필드 체크
        /// </summary>
        /// <param name="_fieldName"></param>
        /// <returns></returns>
        private bool IsTabStopColumn(String _fieldName)
        {
            // True only when the column's AllowEditing is explicitly True. A missing column, or an
            // editing flag of False or Default, gives false.
            bool bCheck = true;
            if (this.dataGrid1.Columns[_fieldName] == null) return false;
            if ((DevExpress.Utils.DefaultBoolean)this.dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False ||
                    (DevExpress.Utils.DefaultBoolean)this.dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.Default)
                bCheck = false;
            return bCheck;
        }

        /// <summary>
        /// The DataRow is looked up in m_dtTable through the grid's list index, so the grid must
        /// still be bound to that table.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            System.Data.DataRow dr = m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)];
            DataRowView myRow;
            object oRow = this.dataGrid1.GetRow(e.RowHandle);
            myRow = oRow as DataRowView;

            if (e.OldValue == e.Value)
                return;

            // In sales mode, only the four market columns, matched by column Name, are saved.
            if (rdo_Sale.IsChecked == true)
            {
                if (e.Column.Name == "col_mk_fixdate"
                    || e.Column.Name == "col_mk_siteordno"
                    || e.Column.Name == "col_mk_delprice"
                    || e.Column.Name == "col_mk_invoice")
                {
                    // Rows without a document index cannot be saved; the old value is put back.
                    if (dr["midx"].ToString() == "")
                    {
                        myRow.Row[e.Column.FieldName] = e.OldValue;
                        return;
                    }

                    // If the update fails or affects no row, the old value is put back and a
                    // failure message is shown.
                    if (!SaveUpdate(e.Column.FieldName, dr))
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false);
                        myRow.Row[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }
            }
            else
            {
                // In order mode nothing is saved, so every edit is rolled back.
                myRow.Row[e.Column.FieldName] = e.OldValue;
                return;
            }


            // Focus returns to the grid after a successful save, so Enter navigation can continue.
            this.dataview.Focus();
        }

        /// <summary>
        /// Writes one market field of a row to sale_mk. It starts with a no-op assignment of
        /// data_updated, so each branch can add ", column = value". The row is keyed by midx and
        /// seq; false is returned when no row is affected, such as a sale line with no sale_mk
        /// record.
        /// </summary>
        private bool SaveUpdate(string _sFieldName, DataRow _nRow)
        {
            string sSql = string.Empty;

            sSql = "UPDATE sale_mk AS a SET";
            sSql += " a.data_updated = a.data_updated";
            if (_sFieldName == "mk_siteordno")
            {
                // Text values are quoted after backslashes and single quotes are doubled; for
                // example A'B becomes 'A''B'.
                sSql += " , a.mk_siteordno = '" + _nRow[_sFieldName].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            }
            else if (_sFieldName == "mk_invoice")
            {
                sSql += " , a.mk_invoice = '" + _nRow[_sFieldName].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            }
            else if (_sFieldName == "mk_delprice")
            {
                // The delivery price is written unquoted, using the cell's text as a number.
                sSql += " , a.mk_delprice = " + _nRow[_sFieldName].ToString();
            }
            else if (_sFieldName == "mk_fixdate")
            {
                // An empty fix date is stored as NULL. Any other value is parsed with the current
                // culture and written in yyyy-MM-dd form.
                if (_nRow[_sFieldName].ToString() == "")
                {
                    sSql += " , a.mk_fixdate = null";
                }
                else
                {
                    DateTime dt = Convert.ToDateTime(_nRow[_sFieldName].ToString());
                    sSql += " , a.mk_fixdate = '" + dt.ToString("yyyy-MM-dd") + "'";
                }
            }

            sSql += " WHERE";
            sSql += " a.midx = " + _nRow["midx"].ToString();
            sSql += " AND a.seq = " + _nRow["seq"].ToString();

            // Zero or fewer affected rows counts as a failure.
            if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// When the grid gets focus and has data, an editor opens at once unless one is already
        /// active.
        /// </summary>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if ((m_dtTable != null && m_dtTable.Rows.Count >= 1) && this.dataview.ActiveEditor == null)
                this.dataview.ShowEditor();
        }

        /// <summary>
        /// SelectAll is queued through the dispatcher so it runs after the editor is ready, and the
        /// whole value is selected for overtyping.
        /// </summary>
        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView myRow = (DataRowView)e.Row;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Editing is cancelled for rows with an empty midx.
        /// </summary>
        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView myRow = (DataRowView)e.Row;
            if (myRow.Row["midx"].ToString() == "")
                e.Cancel = true;
        }


        /// <summary>
        /// Saves the checkbox state, enables or disables the fix-date picker to match, and queries
        /// again.
        /// </summary>
        private void chkFixdate_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("온라인보고서_확정일자검색", this.chkFixdate.IsChecked.ToString());
            if (chkFixdate.IsChecked == true)
                dtpFixdate.IsEnabled = true;
            else
                dtpFixdate.IsEnabled = false;
            ControlsUtil.PerformClick(btnQuery);
        }
    }
}
