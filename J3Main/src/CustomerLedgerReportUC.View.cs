/*
 * Builds the ledger screen's whole control tree in code: a toolbar row, a wrapping row of filters,
 * a row of company text blocks, and a grid that fills the rest of a dock panel.
 * InitializeComponent creates each control, subscribes its handler and adds it to its container in
 * display order. Grid columns bind to fields taken from their own control names.
 * BuildInClauseSplit turns a list of ids into OR-joined IN clauses to append to a SQL condition.
 * The customer button opens an edit dialog for exactly one chosen customer, and ExpKey pairs two
 * ints as a hashable key.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using MjLib;
using System.Dynamic;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Printing;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;

namespace J3Main
{
    #region code-behind
    /// <summary>
    /// 거래처원장 화면.
    /// </summary>
    public partial class CustomerLedgerReportUC : MdiChildCommon
    {
        #region Layout
        /// <summary>
        /// Starts false and is set to true before the first control is built, so even a re-entrant
        /// call during construction returns early.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// Root container that becomes this control's Content. Toolbar, filters and company info
        /// are docked to the top in that order. The grid is added last with no dock, so under
        /// DockPanel's default last-child fill it takes the remaining space.
        /// </summary>
        internal System.Windows.Controls.DockPanel backPanel;
        internal System.Windows.Controls.Button btnQuery;
        internal System.Windows.Controls.Button btnClose;
        internal System.Windows.Controls.Button btnOption;
        internal System.Windows.Controls.Button btnSendEmail;
        internal System.Windows.Controls.Button btnSendEmail_Excel;
        internal System.Windows.Controls.Button btnShare;
        internal System.Windows.Controls.Button btnhelp;
        internal System.Windows.Controls.Button btnBizMoashot_log;
        internal System.Windows.Controls.Button btnPrint;
        internal System.Windows.Controls.Button btnExcel;
        /// <summary>
        /// Filter controls. All of them are added, in field order, to one WrapPanel, so the filter
        /// row reflows to the window width rather than scrolling.
        /// </summary>
        internal MjWpfControls.MjComboBox cmbGroupBy;
        internal MjWpfControls.MjComboBox cmbOrderBY;
        internal System.Windows.Controls.Image lmgOrderBY2;
        internal System.Windows.Controls.Label lblOrderBY2;
        internal MjWpfControls.MjComboBox cmbOrderBY2;
        /// <summary>
        /// btnCustInfo_Click reads Code and ResultMutiCode from this box to decide whether exactly
        /// one customer is selected.
        /// </summary>
        internal J3Main.UserControls.FindBox fbCustomersBuy;
        internal DevExpress.Xpf.Editors.ComboBoxEdit cmbCustomerCategory;
        internal DevExpress.Xpf.Editors.ComboBoxEdit cmbCustomerCategory2;
        internal DevExpress.Xpf.Editors.ComboBoxEdit cmbCustomerCategory3;
        /// <summary>
        /// pnlFbProject, dck_Rack, dck_RackCase and pnlProdVat each wrap a single control. The
        /// panel, not the inner control, is the child of the filter row.
        /// </summary>
        internal System.Windows.Controls.DockPanel pnlFbProject;
        internal J3Main.UserControls.FindBox fbProject;
        internal J3Main.UserControls.FindBox fbProduct;
        internal MjWpfControls.MjComboBox cmbType;
        internal MjWpfControls.MjDateTerm dtpDate;
        internal MjWpfControls.MjComboBox cmbCharge;
        internal J3Main.UserControls.FindBox fbEmployees;
        internal MjWpfControls.MjComboBox cmbStoreHouses;
        internal System.Windows.Controls.DockPanel dck_Rack;
        internal MjWpfControls.MjComboBox cmbRack;
        internal System.Windows.Controls.DockPanel dck_RackCase;
        internal MjWpfControls.MjComboBox cmbRackCase;
        internal System.Windows.Controls.CheckBox chkShowProject;
        internal System.Windows.Controls.CheckBox chkTransExcept;
        internal System.Windows.Controls.CheckBox chkCustEmail;
        internal MjWpfControls.MjTextBox txtRemarksSearch;
        internal System.Windows.Controls.CheckBox chkExpriation_date;
        internal System.Windows.Controls.DockPanel pnlProdVat;
        internal MjWpfControls.MjComboBox cmbProdVat;
        /// <summary>
        /// These text blocks are created empty. InitializeComponent never assigns their text, so
        /// they show nothing until other code sets it.
        /// </summary>
        internal System.Windows.Controls.TextBlock txtCompName;
        internal System.Windows.Controls.TextBlock txtCompSn;
        internal System.Windows.Controls.TextBlock txtTelFax;
        internal System.Windows.Controls.TextBlock txtCeoName;
        internal System.Windows.Controls.TextBlock txtAddress;
        /// <summary>
        /// The grid handles unbound column data, current item changes and custom display text. Its
        /// view is assigned only after all columns are added.
        /// </summary>
        internal MjWpfControls.MjDataGrid dataGrid1;
        /// <summary>
        /// Each column's FieldName comes from NewColumn. Renaming a field name string therefore
        /// also changes which data field the column shows.
        /// </summary>
        internal GridColumn col_comp_code;
        internal GridColumn col_comp_name;
        internal GridColumn col_telno;
        internal GridColumn col_faxno;
        internal GridColumn col_comp_alias;
        internal GridColumn col_cust_cate_name;
        internal GridColumn col_cust_cate2_name;
        internal GridColumn col_cust_cate3_name;
        internal GridColumn col_ccode2;
        internal GridColumn col_const_name;
        internal GridColumn col_dealdate;
        internal GridColumn col_dealdate_recv;
        internal GridColumn col_pcode1;
        internal GridColumn col_pcode2;
        internal GridColumn col_pce_bcode1;
        internal GridColumn col_dealnum;
        internal GridColumn col_pname;
        internal GridColumn col_pnorm;
        internal GridColumn col_prod_wt;
        internal GridColumn col_color;
        internal GridColumn col_color_display;
        internal GridColumn col_color_name;
        internal GridColumn col_packqty;
        internal GridColumn col_bowlpackqty;
        internal GridColumn col_box_qty;
        internal GridColumn col_bowl_qty;
        internal GridColumn col_pce_qty;
        internal GridColumn col_qty;
        internal GridColumn col_unit;
        internal GridColumn col_price;
        internal GridColumn col_pricetype;
        internal GridColumn col_box_price;
        internal GridColumn col_sup_amt;
        internal GridColumn col_vat;
        internal GridColumn col_dc;
        internal GridColumn col_tot_amt;
        internal GridColumn col_amount;
        internal GridColumn col_dc_1;
        internal GridColumn col_taxRefund1;
        internal GridColumn col_taxRefund2;
        internal GridColumn col_sumval;
        internal GridColumn col_remainAmount;
        internal GridColumn col_remarks;
        internal GridColumn col_remarks_m;
        internal GridColumn col_sname;
        internal GridColumn col_rname;
        internal GridColumn col_rcname;
        internal GridColumn col_taxno_yn;
        internal GridColumn col_maker_name;
        internal GridColumn col_code;
        internal GridColumn col_data_created;
        internal GridColumn col_data_creator;
        /// <summary>
        /// The same settings instance is stored here and assigned as col_data_creator's
        /// EditSettings, so changes made through this field affect that column directly.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColDataCreator;
        internal GridColumn col_data_updated;
        internal GridColumn col_data_updater;
        /// <summary>
        /// Assigned as col_data_updater's EditSettings in the same way as cmbColDataCreator is for
        /// the creator column.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColDataUpdater;
        internal GridColumn col_charge_name;
        internal GridColumn col_consignee_name;
        internal GridColumn col_consignee_zipcode;
        internal GridColumn col_consignee_addr_m;
        internal GridColumn col_consignee_addr_d;
        internal GridColumn col_consignee_telno;
        internal GridColumn col_consignee_hpno;
        internal GridColumn col_transport_msg;
        internal GridColumn col_tracking_number;
        internal GridColumn col_orderno;
        internal GridColumn col_transnum;
        internal GridColumn col_cust_email;
        internal GridColumn col_usepoint;
        internal GridColumn col_user_define1;
        internal GridColumn col_user_define2;
        internal GridColumn col_user_define3;
        internal GridColumn col_user_define4;
        internal GridColumn col_user_define5;
        internal GridColumn col_user_define6;
        internal GridColumn col_user_define7;
        internal GridColumn col_user_define8;
        internal GridColumn col_prod_define1;
        internal GridColumn col_prod_define2;
        internal GridColumn col_prod_define3;
        internal GridColumn col_prod_define4;
        internal GridColumn col_prod_define5;
        internal GridColumn col_prod_define6;
        internal GridColumn col_prod_define7;
        internal GridColumn col_prod_define8;
        internal GridColumn col_prod_define9;
        internal GridColumn col_prod_define10;
        internal GridColumn col_email_send_date;
        internal GridColumn col_address;
        internal GridColumn col_address_project;
        internal GridColumn col_slip_type;
        internal GridColumn col_comp_sn;
        internal GridColumn col_vattype;
        internal GridColumn col_loadplace;
        internal GridColumn col_buyprice;
        internal GridColumn col_acnt_stat;
        internal GridColumn col_tax_type_name;
        internal GridColumn col_charge_name_d;
        internal GridColumn col_cust_charge_name;
        internal GridColumn col_constrt_hpno;
        internal GridColumn col_premarks;
        internal GridColumn col_cust_product_bigo;
        internal GridColumn col_officename;
        internal GridColumn col_saleprice;
        internal GridColumn col_dcbst;
        internal GridColumn col_expriation_date;
        /// <summary>
        /// Table view for dataGrid1. It handles row double-clicks and carries the two bar items
        /// below in its row cell context menu.
        /// </summary>
        internal TableView dataview;
        /// <summary>
        /// Added to RowCellMenuCustomizations, so this item and bbtnAddSale appear in the context
        /// menu of a grid cell rather than on the toolbar.
        /// </summary>
        internal BarButtonItem bbtnAddReceive;
        internal BarButtonItem bbtnAddSale;

        /// <summary>
        /// The _contentLoaded guard makes repeated calls do nothing. Without it, a second call
        /// would rebuild every control and subscribe every handler again.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            backPanel = new System.Windows.Controls.DockPanel { Name = "backPanel" };

            // 버튼
            System.Windows.Controls.StackPanel toolbar = new System.Windows.Controls.StackPanel { Orientation = Orientation.Horizontal };
            System.Windows.Controls.DockPanel.SetDock(toolbar, Dock.Top);
            btnQuery = NewButton("btnQuery", "Query", btnQuery_Click);
            btnClose = NewButton("btnClose", "Close", btnClose_Click);
            btnOption = NewButton("btnOption", "Option", btnOption_Click);
            btnSendEmail = NewButton("btnSendEmail", "E-mail", btnSendEmail_Click);
            btnSendEmail_Excel = NewButton("btnSendEmail_Excel", "E-mail (Excel)", btnSendEmail_Excel_Click);
            btnShare = NewButton("btnShare", "Share", btnShare_Click);
            btnhelp = NewButton("btnhelp", "Help", btnhelp_Click);
            btnBizMoashot_log = NewButton("btnBizMoashot_log", "Log", btnBizMoashot_log_Click);
            btnPrint = NewButton("btnPrint", "Print", btnPrint_Click);
            btnExcel = NewButton("btnExcel", "Excel", btnExcel_Click);
            foreach (UIElement item in new UIElement[] { btnQuery, btnClose, btnOption, btnSendEmail, btnSendEmail_Excel, btnShare, btnhelp, btnBizMoashot_log, btnPrint, btnExcel })
                toolbar.Children.Add(item);
            backPanel.Children.Add(toolbar);

            // 검색 조건
            System.Windows.Controls.WrapPanel filters = new System.Windows.Controls.WrapPanel();
            System.Windows.Controls.DockPanel.SetDock(filters, Dock.Top);

            cmbGroupBy = new MjWpfControls.MjComboBox { Name = "cmbGroupBy" };
            cmbGroupBy.SelectionChanged += cmbGroupBy_SelectionChanged;
            cmbOrderBY = new MjWpfControls.MjComboBox { Name = "cmbOrderBY" };
            cmbOrderBY.SelectionChanged += cmbOrderBY_SelectionChanged;
            lmgOrderBY2 = new System.Windows.Controls.Image { Name = "lmgOrderBY2" };
            lblOrderBY2 = new System.Windows.Controls.Label { Name = "lblOrderBY2" };
            cmbOrderBY2 = new MjWpfControls.MjComboBox { Name = "cmbOrderBY2" };
            cmbOrderBY2.SelectionChanged += cmbOrderBY2_SelectionChanged;

            System.Windows.Controls.Button btnCustInfo = new System.Windows.Controls.Button { Content = "Customer" };
            btnCustInfo.Click += btnCustInfo_Click;
            fbCustomersBuy = new J3Main.UserControls.FindBox { Name = "fbCustomersBuy", FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.Customers };
            fbCustomersBuy.AfterFind += fbCustomersBuy_AfterFind;

            cmbCustomerCategory = new DevExpress.Xpf.Editors.ComboBoxEdit { Name = "cmbCustomerCategory" };
            cmbCustomerCategory2 = new DevExpress.Xpf.Editors.ComboBoxEdit { Name = "cmbCustomerCategory2" };
            cmbCustomerCategory3 = new DevExpress.Xpf.Editors.ComboBoxEdit { Name = "cmbCustomerCategory3" };

            pnlFbProject = new System.Windows.Controls.DockPanel { Name = "pnlFbProject" };
            fbProject = new J3Main.UserControls.FindBox { Name = "fbProject", FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.Project };
            pnlFbProject.Children.Add(fbProject);

            fbProduct = new J3Main.UserControls.FindBox { Name = "fbProduct", FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.Product };
            fbProduct.AfterFind += fbProduct_AfterFind;
            fbProduct.GotFocus += fbProduct_GotFocus;
            cmbType = new MjWpfControls.MjComboBox { Name = "cmbType" };
            cmbType.SelectionChanged += cmbType_SelectionChanged;
            dtpDate = new MjWpfControls.MjDateTerm { Name = "dtpDate" };
            cmbCharge = new MjWpfControls.MjComboBox { Name = "cmbCharge" };
            fbEmployees = new J3Main.UserControls.FindBox { Name = "fbEmployees", FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.Employees };
            fbEmployees.AfterFind += fbEmployees_AfterFind;
            cmbStoreHouses = new MjWpfControls.MjComboBox { Name = "cmbStoreHouses" };
            cmbStoreHouses.SelectionChanged += cmbStoreHouses_SelectionChanged;

            dck_Rack = new System.Windows.Controls.DockPanel { Name = "dck_Rack" };
            cmbRack = new MjWpfControls.MjComboBox { Name = "cmbRack" };
            cmbRack.SelectionChanged += cmbRack_SelectionChanged;
            dck_Rack.Children.Add(cmbRack);

            dck_RackCase = new System.Windows.Controls.DockPanel { Name = "dck_RackCase" };
            cmbRackCase = new MjWpfControls.MjComboBox { Name = "cmbRackCase" };
            cmbRackCase.SelectionChanged += cmbRackCase_SelectionChanged;
            dck_RackCase.Children.Add(cmbRackCase);

            chkShowProject = new System.Windows.Controls.CheckBox { Name = "chkShowProject" };
            chkShowProject.Click += chkShowProject_Click;
            chkTransExcept = new System.Windows.Controls.CheckBox { Name = "chkTransExcept" };
            chkTransExcept.Click += chkTransExcept_Click;
            chkCustEmail = new System.Windows.Controls.CheckBox { Name = "chkCustEmail" };
            chkCustEmail.Click += chkCustEmail_Click;
            txtRemarksSearch = new MjWpfControls.MjTextBox { Name = "txtRemarksSearch" };
            txtRemarksSearch.PreviewKeyDown += txtRemarksSearch_PreviewKeyDown;
            chkExpriation_date = new System.Windows.Controls.CheckBox { Name = "chkExpriation_date" };
            chkExpriation_date.Click += chkExpriation_date_Click;

            pnlProdVat = new System.Windows.Controls.DockPanel { Name = "pnlProdVat" };
            cmbProdVat = new MjWpfControls.MjComboBox { Name = "cmbProdVat" };
            cmbProdVat.SelectionChanged += cmbProdVat_SelectionChanged;
            pnlProdVat.Children.Add(cmbProdVat);

            foreach (UIElement item in new UIElement[] {
                cmbGroupBy, cmbOrderBY, lmgOrderBY2, lblOrderBY2, cmbOrderBY2, btnCustInfo, fbCustomersBuy,
                cmbCustomerCategory, cmbCustomerCategory2, cmbCustomerCategory3, pnlFbProject, fbProduct, cmbType,
                dtpDate, cmbCharge, fbEmployees, cmbStoreHouses, dck_Rack, dck_RackCase, chkShowProject,
                chkTransExcept, chkCustEmail, txtRemarksSearch, chkExpriation_date, pnlProdVat })
                filters.Children.Add(item);
            backPanel.Children.Add(filters);

            // 업체 정보
            System.Windows.Controls.StackPanel compInfo = new System.Windows.Controls.StackPanel { Orientation = Orientation.Horizontal };
            System.Windows.Controls.DockPanel.SetDock(compInfo, Dock.Top);
            txtCompName = new System.Windows.Controls.TextBlock { Name = "txtCompName" };
            txtCompSn = new System.Windows.Controls.TextBlock { Name = "txtCompSn" };
            txtTelFax = new System.Windows.Controls.TextBlock { Name = "txtTelFax" };
            txtCeoName = new System.Windows.Controls.TextBlock { Name = "txtCeoName" };
            txtAddress = new System.Windows.Controls.TextBlock { Name = "txtAddress" };
            foreach (UIElement item in new UIElement[] { txtCompName, txtCompSn, txtTelFax, txtCeoName, txtAddress })
                compInfo.Children.Add(item);
            backPanel.Children.Add(compInfo);

            // 그리드
            dataGrid1 = new MjWpfControls.MjDataGrid { Name = "dataGrid1" };
            dataGrid1.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            dataGrid1.CurrentItemChanged += dataGrid1_CurrentItemChanged;
            dataGrid1.CustomColumnDisplayText += dataGrid1_CustomColumnDisplayText;

            col_comp_code = NewColumn("col_comp_code");
            col_comp_name = NewColumn("col_comp_name");
            col_telno = NewColumn("col_telno");
            col_faxno = NewColumn("col_faxno");
            col_comp_alias = NewColumn("col_comp_alias");
            col_cust_cate_name = NewColumn("col_cust_cate_name");
            col_cust_cate2_name = NewColumn("col_cust_cate2_name");
            col_cust_cate3_name = NewColumn("col_cust_cate3_name");
            col_ccode2 = NewColumn("col_ccode2");
            col_const_name = NewColumn("col_const_name");
            col_dealdate = NewColumn("col_dealdate");
            col_dealdate_recv = NewColumn("col_dealdate_recv");
            col_pcode1 = NewColumn("col_pcode1");
            col_pcode2 = NewColumn("col_pcode2");
            col_pce_bcode1 = NewColumn("col_pce_bcode1");
            col_dealnum = NewColumn("col_dealnum");
            col_pname = NewColumn("col_pname");
            col_pnorm = NewColumn("col_pnorm");
            col_prod_wt = NewColumn("col_prod_wt");
            col_color = NewColumn("col_color");
            col_color_display = NewColumn("col_color_display");
            col_color_name = NewColumn("col_color_name");
            col_packqty = NewColumn("col_packqty");
            col_bowlpackqty = NewColumn("col_bowlpackqty");
            col_box_qty = NewColumn("col_box_qty");
            col_bowl_qty = NewColumn("col_bowl_qty");
            col_pce_qty = NewColumn("col_pce_qty");
            col_qty = NewColumn("col_qty");
            col_unit = NewColumn("col_unit");
            col_price = NewColumn("col_price");
            col_pricetype = NewColumn("col_pricetype");
            col_box_price = NewColumn("col_box_price");
            col_sup_amt = NewColumn("col_sup_amt");
            col_vat = NewColumn("col_vat");
            col_dc = NewColumn("col_dc");
            col_tot_amt = NewColumn("col_tot_amt");
            col_amount = NewColumn("col_amount");
            col_dc_1 = NewColumn("col_dc_1");
            col_taxRefund1 = NewColumn("col_taxRefund1");
            col_taxRefund2 = NewColumn("col_taxRefund2");
            col_sumval = NewColumn("col_sumval");
            col_remainAmount = NewColumn("col_remainAmount");
            col_remarks = NewColumn("col_remarks");
            col_remarks_m = NewColumn("col_remarks_m");
            col_sname = NewColumn("col_sname");
            col_rname = NewColumn("col_rname");
            col_rcname = NewColumn("col_rcname");
            col_taxno_yn = NewColumn("col_taxno_yn");
            col_maker_name = NewColumn("col_maker_name");
            col_code = NewColumn("col_code");
            col_data_created = NewColumn("col_data_created");
            col_data_creator = NewColumn("col_data_creator");
            cmbColDataCreator = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            col_data_creator.EditSettings = cmbColDataCreator;
            col_data_updated = NewColumn("col_data_updated");
            col_data_updater = NewColumn("col_data_updater");
            cmbColDataUpdater = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            col_data_updater.EditSettings = cmbColDataUpdater;
            col_charge_name = NewColumn("col_charge_name");
            col_consignee_name = NewColumn("col_consignee_name");
            col_consignee_zipcode = NewColumn("col_consignee_zipcode");
            col_consignee_addr_m = NewColumn("col_consignee_addr_m");
            col_consignee_addr_d = NewColumn("col_consignee_addr_d");
            col_consignee_telno = NewColumn("col_consignee_telno");
            col_consignee_hpno = NewColumn("col_consignee_hpno");
            col_transport_msg = NewColumn("col_transport_msg");
            col_tracking_number = NewColumn("col_tracking_number");
            col_orderno = NewColumn("col_orderno");
            col_transnum = NewColumn("col_transnum");
            col_cust_email = NewColumn("col_cust_email");
            col_usepoint = NewColumn("col_usepoint");
            col_user_define1 = NewColumn("col_user_define1");
            col_user_define2 = NewColumn("col_user_define2");
            col_user_define3 = NewColumn("col_user_define3");
            col_user_define4 = NewColumn("col_user_define4");
            col_user_define5 = NewColumn("col_user_define5");
            col_user_define6 = NewColumn("col_user_define6");
            col_user_define7 = NewColumn("col_user_define7");
            col_user_define8 = NewColumn("col_user_define8");
            col_prod_define1 = NewColumn("col_prod_define1");
            col_prod_define2 = NewColumn("col_prod_define2");
            col_prod_define3 = NewColumn("col_prod_define3");
            col_prod_define4 = NewColumn("col_prod_define4");
            col_prod_define5 = NewColumn("col_prod_define5");
            col_prod_define6 = NewColumn("col_prod_define6");
            col_prod_define7 = NewColumn("col_prod_define7");
            col_prod_define8 = NewColumn("col_prod_define8");
            col_prod_define9 = NewColumn("col_prod_define9");
            col_prod_define10 = NewColumn("col_prod_define10");
            col_email_send_date = NewColumn("col_email_send_date");
            col_address = NewColumn("col_address");
            col_address_project = NewColumn("col_address_project");
            col_slip_type = NewColumn("col_slip_type");
            col_comp_sn = NewColumn("col_comp_sn");
            col_vattype = NewColumn("col_vattype");
            col_loadplace = NewColumn("col_loadplace");
            col_buyprice = NewColumn("col_buyprice");
            col_acnt_stat = NewColumn("col_acnt_stat");
            col_tax_type_name = NewColumn("col_tax_type_name");
            col_charge_name_d = NewColumn("col_charge_name_d");
            col_cust_charge_name = NewColumn("col_cust_charge_name");
            col_constrt_hpno = NewColumn("col_constrt_hpno");
            col_premarks = NewColumn("col_premarks");
            col_cust_product_bigo = NewColumn("col_cust_product_bigo");
            col_officename = NewColumn("col_officename");
            col_saleprice = NewColumn("col_saleprice");
            col_dcbst = NewColumn("col_dcbst");
            col_expriation_date = NewColumn("col_expriation_date");

            foreach (GridColumn column in new GridColumn[] {
                col_comp_code, col_comp_name, col_telno, col_faxno, col_comp_alias, col_cust_cate_name,
                col_cust_cate2_name, col_cust_cate3_name, col_ccode2, col_const_name, col_dealdate, col_dealdate_recv,
                col_pcode1, col_pcode2, col_pce_bcode1, col_dealnum, col_pname, col_pnorm, col_prod_wt, col_color,
                col_color_display, col_color_name, col_packqty, col_bowlpackqty, col_box_qty, col_bowl_qty,
                col_pce_qty, col_qty, col_unit, col_price, col_pricetype, col_box_price, col_sup_amt, col_vat,
                col_dc, col_tot_amt, col_amount, col_dc_1, col_taxRefund1, col_taxRefund2, col_sumval,
                col_remainAmount, col_remarks, col_remarks_m, col_sname, col_rname, col_rcname, col_taxno_yn,
                col_maker_name, col_code, col_data_created, col_data_creator, col_data_updated, col_data_updater,
                col_charge_name, col_consignee_name, col_consignee_zipcode, col_consignee_addr_m,
                col_consignee_addr_d, col_consignee_telno, col_consignee_hpno, col_transport_msg,
                col_tracking_number, col_orderno, col_transnum, col_cust_email, col_usepoint,
                col_user_define1, col_user_define2, col_user_define3, col_user_define4, col_user_define5,
                col_user_define6, col_user_define7, col_user_define8, col_prod_define1, col_prod_define2,
                col_prod_define3, col_prod_define4, col_prod_define5, col_prod_define6, col_prod_define7,
                col_prod_define8, col_prod_define9, col_prod_define10, col_email_send_date, col_address,
                col_address_project, col_slip_type, col_comp_sn, col_vattype, col_loadplace, col_buyprice,
                col_acnt_stat, col_tax_type_name, col_charge_name_d, col_cust_charge_name, col_constrt_hpno,
                col_premarks, col_cust_product_bigo, col_officename, col_saleprice, col_dcbst, col_expriation_date })
                dataGrid1.Columns.Add(column);

            dataview = new TableView { Name = "dataview" };
            dataview.RowDoubleClick += dataview_RowDoubleClick;

            bbtnAddReceive = new BarButtonItem { Name = "bbtnAddReceive", Content = "Add receipt" };
            bbtnAddReceive.ItemClick += bbtnAddReceive_ItemClick;
            bbtnAddSale = new BarButtonItem { Name = "bbtnAddSale", Content = "Add sale" };
            bbtnAddSale.ItemClick += bbtnAddSale_ItemClick;
            dataview.RowCellMenuCustomizations.Add(bbtnAddReceive);
            dataview.RowCellMenuCustomizations.Add(bbtnAddSale);

            dataGrid1.View = dataview;
            backPanel.Children.Add(dataGrid1);

            Loaded += MdiChildCommon_Loaded;
            ContentRendered += MdiChildCommon_ContentRendered;
            Closing += MdiChildCommon_Closing;
            PreviewKeyDown += MdiChildCommon_PreviewKeyDown;
            Content = backPanel;
        }

        /// <summary>
        /// The click handler is attached when the button is created, so every toolbar button is
        /// wired before it is shown.
        /// </summary>
        private static System.Windows.Controls.Button NewButton(string name, string text, RoutedEventHandler handler)
        {
            System.Windows.Controls.Button button = new System.Windows.Controls.Button { Name = name, Content = text };
            button.Click += handler;
            return button;
        }

        /// <summary>
        /// The bound field is the control name without its first four characters, e.g.
        /// "col_dealdate" becomes "dealdate". Every name must therefore carry the "col_" prefix,
        /// and a name shorter than four characters throws.
        /// </summary>
        private static GridColumn NewColumn(string name)
        {
            return new GridColumn { Name = name, FieldName = name.Substring("col_".Length) };
        }
        #endregion

        #region InClause For Large ID Arrays
        /// <summary>
        /// Splits a large collection of ints into multiple IN clauses
        /// Returns the SQL clause string ready to append to WHERE or HAVING
        /// </summary>
        private string BuildInClauseSplit(IEnumerable<int> values, string columnName, int chunkSize = 500)
        {
            // Builds one "column IN (...)" clause per chunk. With 1200 values and the default
            // chunk size, this gives three clauses of 500, 500 and 200 ids, joined with OR.
            List<string> inClauses = new List<string>();
            // A negative chunkSize throws here, because it is used as the list capacity. A
            // chunkSize of 0 never matches the count check below, so every value ends up in one
            // clause.
            List<int> chunk = new List<int>(chunkSize);

            // Values keep their input order and duplicates are not removed.
            foreach (int v in values)
            {
                // Each value is added before the count check, so a clause is emitted as soon as a
                // chunk reaches chunkSize. When chunkSize is positive, no clause ever holds more
                // than chunkSize ids.
                chunk.Add(v);
                // Equality, not greater-or-equal, is enough here because the list is cleared each
                // time it reaches chunkSize.
                if (chunk.Count == chunkSize)
                {
                    // columnName is inserted exactly as given, so callers must pass a valid column
                    // expression.
                    inClauses.Add(columnName + " IN (" + String.Join(",", chunk) + ")");
                    // The list can be reused because String.Join has already copied its contents
                    // into the clause string.
                    chunk.Clear();
                }
            }
            // Flushes the last partial chunk. Without this, any tail shorter than chunkSize would
            // be dropped.
            if (chunk.Count > 0)
            {
                inClauses.Add(columnName + " IN (" + String.Join(",", chunk) + ")");
            }

            // An empty input returns an empty string, so the caller appends nothing instead of an
            // empty IN list.
            if (inClauses.Count == 0)
                return String.Empty;

            // Combine all IN splits with OR
            return " AND (" + String.Join(" OR ", inClauses) + ")";
        }
        #endregion

        #region ModifyCustInfo
        /// <summary>
        /// The button raising this handler is a local in InitializeComponent and is not kept in a
        /// field. It is reached only through this subscription.
        /// </summary>
        private void btnCustInfo_Click(object sender, RoutedEventArgs e)
        {
            // The customer record can only be opened when exactly one customer is chosen. It is
            // refused when no code is set or when a multi-selection result is present.
            if (String.IsNullOrEmpty(fbCustomersBuy.Code) || !String.IsNullOrEmpty(fbCustomersBuy.ResultMutiCode))
            {
                // The text comes from the project's resource strings, and the return leaves before
                // any dialog is created.
                MessageBox.Show(Properties.Resources.Str14247);
                return;
            }

            // The dialog edits the chosen customer in the current business mode and is shown
            // modally with this screen's owner.
            CustomersSaveWindow tmpSaveWindow = new CustomersSaveWindow(SaveMode.EDIT, false)
            {
                Code = fbCustomersBuy.Code,
                Owner = this.Owner,
                BizType = m_BizMode
            };
            // Nothing is re-queried after the dialog closes, so edits appear in the grid only
            // after the next query.
            tmpSaveWindow.ShowDialog();
        }
        #endregion

        /// <summary>
        /// A value key for pairing a midx with a seq. It overrides Equals and GetHashCode so that
        /// it can serve as a dictionary or set key without reflection-based comparison.
        /// </summary>
        private struct ExpKey
        {
            /// <summary>
            /// Both fields are readonly, so a key cannot change after it is placed in a dictionary
            /// or set. Changing it there would leave it under a stale hash bucket.
            /// </summary>
            public readonly int midx;
            public readonly int seq;

            /// <summary>
            /// A struct constructor must assign every field before it returns, so both values are
            /// always set here.
            /// </summary>
            public ExpKey(int midx, int seq)
            {
                this.midx = midx;
                this.seq = seq;
            }

            /// <summary>
            /// Multiplication binds tighter than XOR, so this is (midx * 397) ^ seq, and overflow
            /// wraps in the default unchecked context. For example, midx 1 and seq 2 give 397 ^ 2 =
            /// 399.
            /// </summary>
            public override int GetHashCode()
            {
                return midx * 397 ^ seq;
            }

            /// <summary>
            /// Two keys are equal only when both midx and seq match, which is consistent with the
            /// hash above.
            /// </summary>
            public override bool Equals(object obj)
            {
                // This also returns false for null, because a null reference never matches an is
                // test.
                if (!(obj is ExpKey))
                    return false;
                // The cast unboxes a copy of the other key, so reading its fields cannot affect
                // the boxed original.
                ExpKey other = (ExpKey)obj;
                // Field order does not matter for equality, but it does for the hash: (1, 2) and
                // (2, 1) are unequal and hash to 399 and 796 ^ 1 = 797.
                return midx == other.midx && seq == other.seq;
            }
        }

    }
    #endregion
}
