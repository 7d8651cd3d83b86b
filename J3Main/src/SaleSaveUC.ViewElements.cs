/*
 * Holds the named elements of the shipment-entry screen and attaches their event handlers. User
 * input reaches the handler methods in the rest of the partial class only through the
 * subscriptions made in ConnectLayoutEvents: toolbar clicks, header edits, order-panel
 * double-clicks, and line-grid edits, validation and key handling. ConnectLayoutEvents reads
 * nearly every field, so it must run only after all of them hold their controls. Each call adds
 * every handler again, so a second call would make each event run its handler twice. Several
 * controls share one handler, and those handlers must use the sender to tell their sources apart.
 */
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm.UI;
using System.ComponentModel;
using System.Speech.Synthesis;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Scheduler;
using System.Windows.Forms;
using System.Web.UI;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.XPath;
using System.Net.Http.Headers;
using System.Diagnostics.Eventing.Reader;
using BCrypt.Net;
using System.Net.Http;
using System.Net.WebSockets;

///<summary>
/// 화면번호 :		CZ2201
/// 화면명 :		출하등록
///</summary>

namespace J3Main
{
    public partial class SaleSaveUC : MdiChildCommon
    {
        /// <summary>
        /// These fields are the named elements of this screen's layout. Each name must match the
        /// element's name in the markup, or the field stays null and wiring it in
        /// ConnectLayoutEvents throws.
        /// </summary>
        internal System.Windows.Controls.DockPanel backPanel;
        /// <summary>
        /// backPanel, rightPanel and toolbarPanel are layout containers only, and
        /// ConnectLayoutEvents attaches no event to any of them.
        /// </summary>
        internal System.Windows.Controls.DockPanel rightPanel;
        internal System.Windows.Controls.DockPanel toolbarPanel;
        /// <summary>
        /// Every toolbar button from btnClose through btnTest gets a Click handler in
        /// ConnectLayoutEvents. Removing or renaming one of these fields means changing its
        /// subscription line there as well.
        /// </summary>
        internal System.Windows.Controls.Button btnClose;
        internal System.Windows.Controls.Button btnNew;
        internal System.Windows.Controls.Button btnFind;
        internal System.Windows.Controls.Button btnDelAll;
        internal System.Windows.Controls.Button btnManageWin;
        /// <summary>
        /// imgManageWin and txtManageWin get no handlers. Only btnManageWin reacts to a click.
        /// </summary>
        internal System.Windows.Controls.Image imgManageWin;
        internal System.Windows.Controls.TextBlock txtManageWin;
        /// <summary>
        /// btnLinkWin has its own handler, btnLinkWin_Click, separate from the mnuLinkWin_Click
        /// shared by the five menu items. A click on the button and a click on an item therefore
        /// run different code.
        /// </summary>
        internal System.Windows.Controls.Button btnLinkWin;
        internal System.Windows.Controls.MenuItem mnuLinkWin1;
        internal System.Windows.Controls.MenuItem mnuLinkWin2;
        internal System.Windows.Controls.MenuItem mnuLinkWin3;
        internal System.Windows.Controls.MenuItem mnuLinkWin4;
        internal System.Windows.Controls.MenuItem mnuLinkWin5;
        internal System.Windows.Controls.Button btnPay;
        /// <summary>
        /// txtPayCaption, txtPrintDeal and txtCopyToOfficeCaption are TextBlocks with no events
        /// attached, so their text changes only when code assigns it.
        /// </summary>
        internal System.Windows.Controls.TextBlock txtPayCaption;
        internal System.Windows.Controls.Button btnOrder;
        internal System.Windows.Controls.Button btnPrintDeal;
        internal System.Windows.Controls.TextBlock txtPrintDeal;
        internal System.Windows.Controls.Button btnPrintTax;
        internal System.Windows.Controls.Button btnExcel;
        internal System.Windows.Controls.Button btnOption;
        internal System.Windows.Controls.Button btnCopyToOffie;
        internal System.Windows.Controls.TextBlock txtCopyToOfficeCaption;
        internal System.Windows.Controls.Button btnCopy;
        internal System.Windows.Controls.Button btnCalcProfit;
        internal System.Windows.Controls.Button btnTest;
        /// <summary>
        /// gridColMst, cdf_Cp2201 and cdH_Cp2201 are ColumnDefinition and RowDefinition objects,
        /// not controls. They raise no events here, and their size is changed through their Width
        /// or Height properties.
        /// </summary>
        internal System.Windows.Controls.Grid panelMaster;
        internal System.Windows.Controls.ColumnDefinition gridColMst;
        internal System.Windows.Controls.ColumnDefinition cdf_Cp2201;
        internal System.Windows.Controls.RowDefinition cdH_Cp2201;
        /// <summary>
        /// Form fields for the slip header: customer, trade date, VAT type, price level and contact
        /// details.
        /// </summary>
        internal MjWpfControls.MjTextBox txtMidx;
        /// <summary>
        /// The closing, receipt and tax-bill labels take no input and have no handlers. In
        /// pnlReceiptYn only btnReceiptTime is wired.
        /// </summary>
        internal System.Windows.Controls.Label lblClosingCaption;
        internal System.Windows.Controls.Label lblClosing2Caption;
        internal System.Windows.Controls.StackPanel pnlReceiptYn;
        internal System.Windows.Controls.Label lblReceiptYn;
        internal System.Windows.Controls.Button btnReceiptTime;
        internal System.Windows.Controls.Label lblTaxBillYn;
        /// <summary>
        /// txtTradeNum has no handler attached here. Among the header text boxes, only txtRemarks
        /// is wired.
        /// </summary>
        internal System.Windows.Controls.DockPanel dockTradeNum;
        internal MjWpfControls.MjTextBox txtTradeNum;
        internal MjWpfControls.MjStepDateEdit dtpTradeDate;
        /// <summary>
        /// btnToday and btnTomorrow each have their own Click handler. If either one sets
        /// dtpTradeDate, dtpTradeDate_EditValueChanged runs as well, because that handler fires on
        /// changes made from code.
        /// </summary>
        internal System.Windows.Controls.Button btnToday;
        internal System.Windows.Controls.Button btnTomorrow;
        internal System.Windows.Controls.Button btnMemo;
        /// <summary>
        /// fbCustomer, fbProject, fbEmployee and fbProduct are FindBox controls, and
        /// ConnectLayoutEvents attaches no event to any of them.
        /// </summary>
        internal J3Main.UserControls.FindBox fbCustomer;
        internal System.Windows.Controls.StackPanel pnlProject;
        internal J3Main.UserControls.FindBox fbProject;
        /// <summary>
        /// txtRemarks is wired to LostKeyboardFocus, not to a text-changed event, so its handler
        /// runs once when focus leaves the box rather than on each keystroke.
        /// </summary>
        internal MjWpfControls.MjTextBox txtRemarks;
        internal System.Windows.Controls.ColumnDefinition gridColPan1;
        internal MjWpfControls.MjTextBox txtTelNo1;
        internal MjWpfControls.MjComboBox cmbVattype;
        internal MjWpfControls.MjTextBox txtCeoName;
        internal MjWpfControls.MjTextBox txtHpNo;
        /// <summary>
        /// btnSms is the only button among the contact fields. txtTelNo1, txtHpNo, txtFaxNo and
        /// txtCeoName have no handlers here.
        /// </summary>
        internal System.Windows.Controls.Button btnSms;
        internal J3Main.UserControls.FindBox fbEmployee;
        internal MjWpfControls.MjTextBox txtFaxNo;
        /// <summary>
        /// txtDcRate has no handler here. cmbMultiPrice raises SelectionChanged, which also fires
        /// when code changes its selection.
        /// </summary>
        internal MjWpfControls.MjTextBox txtDcRate;
        internal MjWpfControls.MjComboBox cmbMultiPrice;
        internal System.Windows.Controls.Expander expander1;
        /// <summary>
        /// The order panel lists orders from a chosen date range. Double-clicking a row there is
        /// routed to tableView_Order_RowDoubleClick.
        /// </summary>
        internal System.Windows.Controls.DockPanel dck_Order;
        /// <summary>
        /// cmbDateType has a SelectionChanged handler, but termDate has none here. The range in
        /// termDate is read by whatever code runs later, such as the btnQuery_ord click handler.
        /// </summary>
        internal MjWpfControls.MjComboBox cmbDateType;
        internal MjWpfControls.MjDateTerm termDate;
        internal System.Windows.Controls.Button btnQuery_ord;
        /// <summary>
        /// dataGrid_Order gets no events itself. Its row double-click is subscribed on
        /// tableView_Order, the view that holds the order columns.
        /// </summary>
        internal MjWpfControls.MjDataGrid dataGrid_Order;
        /// <summary>
        /// None of the order-panel columns has a Validate handler, unlike several columns of
        /// dataGrid1.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_midx_order;
        internal DevExpress.Xpf.Grid.GridColumn col_orddate_order;
        internal DevExpress.Xpf.Grid.GridColumn col_deliverydate_order;
        internal DevExpress.Xpf.Grid.GridColumn col_qty_order;
        internal DevExpress.Xpf.Grid.GridColumn col_sup_amt_order;
        internal DevExpress.Xpf.Grid.GridColumn col_sumvat_order;
        internal DevExpress.Xpf.Grid.GridColumn col_tot_amt_order;
        internal DevExpress.Xpf.Grid.GridColumn col_remarks_order;
        internal DevExpress.Xpf.Grid.GridColumn col_pname_order;
        internal DevExpress.Xpf.Grid.GridColumn col_pnorm_order;
        internal DevExpress.Xpf.Grid.GridColumn col_price_order;
        internal DevExpress.Xpf.Grid.TableView tableView_Order;
        /// <summary>
        /// Labels showing the slip totals, receipts and balances. They are plain Label controls, so
        /// any value shown is set from code.
        /// </summary>
        internal System.Windows.Controls.DockPanel dck_sum;
        /// <summary>
        /// Although named with a txt prefix, txtTotSupl through txtTotQty are Label controls, so
        /// their shown value lives in Content, not Text.
        /// </summary>
        internal System.Windows.Controls.Label txtTotSupl;
        internal System.Windows.Controls.Label txtTotVat;
        internal System.Windows.Controls.Label txtTotDc;
        internal System.Windows.Controls.Label txtTotAmt;
        internal System.Windows.Controls.Label txtTotAmtTaxation;
        internal System.Windows.Controls.Label txtTotAmtTaxFree;
        /// <summary>
        /// Each lbl…Caption label sits beside a value label, such as lblRecvAmtCaption with
        /// txtRecvAmt. Neither label of a pair has an event.
        /// </summary>
        internal System.Windows.Controls.Label lblRecvAmtCaption;
        internal System.Windows.Controls.Label txtRecvAmt;
        internal System.Windows.Controls.Label lblRecvDcCaption;
        internal System.Windows.Controls.Label txtRecvDc;
        internal System.Windows.Controls.Label lblRecvTotCaption;
        internal System.Windows.Controls.Label txtRecvTot;
        internal System.Windows.Controls.Label lblPreBalaCaption;
        internal System.Windows.Controls.Label txtPreBala;
        internal System.Windows.Controls.Label lblBalanceCaption;
        internal System.Windows.Controls.Label txtBalance;
        internal System.Windows.Controls.Label txtTotQty;
        /// <summary>
        /// In pnlAcnt only btnAcntAdd and btnAcntDel are wired, each to its own handler.
        /// lblAcntStat and lblDecideState take no input.
        /// </summary>
        internal System.Windows.Controls.StackPanel pnlAcnt;
        internal System.Windows.Controls.StackPanel stp_DecideState;
        internal System.Windows.Controls.Label lblDecideState;
        internal System.Windows.Controls.Label lblAcntStat;
        internal System.Windows.Controls.Button btnAcntAdd;
        internal System.Windows.Controls.Button btnAcntDel;
        /// <summary>
        /// Memo editor with its own save button. It is wired to btnSave_Cp2201_Click, separate from
        /// the main grid's handlers.
        /// </summary>
        internal System.Windows.Controls.DockPanel dck_Memo;
        /// <summary>
        /// txtMemo_Cp2201 is a plain TextBox with no handler attached. In dck_Memo only
        /// btnSave_Cp2201 reacts to input.
        /// </summary>
        internal System.Windows.Controls.TextBox txtMemo_Cp2201;
        internal System.Windows.Controls.Button btnSave_Cp2201;
        /// <summary>
        /// btnDel and btnDelAll have separate handlers, btnDel_Click and btnDelAll_Click, so
        /// removing selected lines and clearing the slip go through different code.
        /// </summary>
        internal System.Windows.Controls.Button btnDel;
        internal System.Windows.Controls.Button btnRowInsert;
        /// <summary>
        /// pnlRowMove is a Border. btnRowMove, btnRowUp and btnRowDown each have their own Click
        /// handler rather than sharing one.
        /// </summary>
        internal System.Windows.Controls.Border pnlRowMove;
        internal System.Windows.Controls.Button btnRowMove;
        internal System.Windows.Controls.Button btnRowUp;
        internal System.Windows.Controls.Button btnRowDown;
        internal System.Windows.Controls.Button btnMultiEdit;
        internal System.Windows.Controls.Button btnDateChange;
        internal System.Windows.Controls.Button btnCustChange;
        internal System.Windows.Controls.Button btnProdFilter;
        internal System.Windows.Controls.Button btnPriceList;
        internal System.Windows.Controls.Button btnProdInfo;
        internal System.Windows.Controls.Button btnCustInfo;
        internal System.Windows.Controls.Button btnFindCustom1;
        internal System.Windows.Controls.Button btnAutoBuy;
        internal System.Windows.Controls.Button btnFactoryReferral;
        /// <summary>
        /// Each of the factory-referral and cargo-invoice actions has an add button and a separate
        /// _del button, and each of the four has its own handler.
        /// </summary>
        internal System.Windows.Controls.Button btnFactoryReferral_del;
        internal System.Windows.Controls.Button btncargoinvoice;
        internal System.Windows.Controls.Button btncargoinvoice_del;
        internal System.Windows.Controls.Button btnExpriyDate;
        /// <summary>
        /// cmbChangeBrinelixPrintType has no handler here. Of these three elements, only
        /// btnChangeBrinelixPrintType is wired.
        /// </summary>
        internal System.Windows.Controls.DockPanel dckChangeBrinelixPrintType;
        internal MjWpfControls.MjComboBox cmbChangeBrinelixPrintType;
        internal System.Windows.Controls.Button btnChangeBrinelixPrintType;
        internal System.Windows.Controls.Button btnChangePriceType;
        /// <summary>
        /// The three WebLink buttons each have their own handler. The four TextBlocks inside
        /// brd_WebLink below have none.
        /// </summary>
        internal System.Windows.Controls.Button btnWebLinkInspectionQtyCopy;
        internal System.Windows.Controls.Button btnWebLinkInspectionQty;
        internal System.Windows.Controls.Button btnWebLinkInspectionPrice;
        internal System.Windows.Controls.Button btnCalcMargin;
        /// <summary>
        /// pnlSaleOut, pnlTotProfit and pnlStock only display text. None of their TextBlocks has an
        /// event attached.
        /// </summary>
        internal System.Windows.Controls.Border pnlSaleOut;
        internal System.Windows.Controls.TextBlock txtSaleOut;
        /// <summary>
        /// cmbSort is a plain WPF ComboBox, and its SelectionChanged also fires when code sets the
        /// selection.
        /// </summary>
        internal System.Windows.Controls.ComboBox cmbSort;
        internal System.Windows.Controls.Border pnlTotProfit;
        internal System.Windows.Controls.TextBlock txtTotProfitAmt;
        internal System.Windows.Controls.TextBlock txtTotProfitRate;
        internal System.Windows.Controls.Border pnlStock;
        internal System.Windows.Controls.TextBlock txtStock;
        internal J3Main.UserControls.FindBox fbProduct;
        internal System.Windows.Controls.DockPanel dck_SelOffice;
        internal System.Windows.Controls.ComboBox cmbOffice;
        /// <summary>
        /// ChkCursorP is wired to Click, not to Checked or Unchecked. Click is raised by a user
        /// click but not when code sets IsChecked.
        /// </summary>
        internal System.Windows.Controls.CheckBox ChkCursorP;
        internal System.Windows.Controls.DockPanel dpSelectTotal;
        internal System.Windows.Controls.Border brd_WebLink;
        internal System.Windows.Controls.TextBlock txt_Inspection_qty;
        internal System.Windows.Controls.TextBlock txt_Sup;
        internal System.Windows.Controls.TextBlock txt_Vat;
        internal System.Windows.Controls.TextBlock txt_Total;
        /// <summary>
        /// These three toggle buttons share btnDetInfo_Click. The handler must use the sender to
        /// tell price, return and renlevik info apart.
        /// </summary>
        internal System.Windows.Controls.Primitives.ToggleButton btnPriceInfo;
        internal System.Windows.Controls.Primitives.ToggleButton btnReturnInfo;
        internal System.Windows.Controls.Primitives.ToggleButton btnRenlevikInfo;
        /// <summary>
        /// txtBusinessNo, txtCustAddr and txtCustCategory1 are Labels, so their value is in
        /// Content.
        /// </summary>
        internal System.Windows.Controls.Label txtBusinessNo;
        internal System.Windows.Controls.Label txtCustAddr;
        internal System.Windows.Controls.Label txtCustCategory1;
        /// <summary>
        /// grid1 with rowDef1 and grid_sub with rowSub are layout grids. The row definitions raise
        /// no events and are sized through their Height.
        /// </summary>
        internal System.Windows.Controls.Grid grid1;
        internal System.Windows.Controls.RowDefinition rowDef1;
        internal System.Windows.Controls.Grid grid_sub;
        internal System.Windows.Controls.RowDefinition rowSub;
        /// <summary>
        /// Main line-item grid. The column fields below let code show, hide and validate individual
        /// columns by name.
        /// </summary>
        internal MjWpfControls.MjDataGrid dataGrid1;
        /// <summary>
        /// col_slip_type gets its drop-down editor from cmbColSlipType, declared next. The editor
        /// lives on the column's settings, not on the grid.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_slip_type;
        /// <summary>
        /// Edit settings attached to a column, giving that column a drop-down editor. Its item list
        /// has to be supplied before the column is edited.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColSlipType;
        /// <summary>
        /// For the code/name column pairs, Validate is attached only to the name column (col_sname,
        /// col_rname, col_rcname, col_charge_name, col_charge_name_cp). The code columns get no
        /// handler here.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_scode;
        internal DevExpress.Xpf.Grid.GridColumn col_sname;
        internal DevExpress.Xpf.Grid.GridColumn col_rcode;
        internal DevExpress.Xpf.Grid.GridColumn col_rname;
        internal DevExpress.Xpf.Grid.GridColumn col_rccode;
        internal DevExpress.Xpf.Grid.GridColumn col_rcname;
        internal DevExpress.Xpf.Grid.GridColumn col_gcode;
        internal DevExpress.Xpf.Grid.GridColumn col_const_name;
        internal DevExpress.Xpf.Grid.GridColumn col_charge_code;
        internal DevExpress.Xpf.Grid.GridColumn col_charge_name;
        internal DevExpress.Xpf.Grid.GridColumn col_charge_code_cp;
        internal DevExpress.Xpf.Grid.GridColumn col_charge_name_cp;
        /// <summary>
        /// The product code and barcode columns have no Validate handler in ConnectLayoutEvents.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_pcode1;
        internal DevExpress.Xpf.Grid.GridColumn col_pcode2;
        internal DevExpress.Xpf.Grid.GridColumn col_pce_bcode1;
        internal DevExpress.Xpf.Grid.GridColumn col_box_bcode1;
        internal DevExpress.Xpf.Grid.GridColumn col_pce_bcode2;
        internal DevExpress.Xpf.Grid.GridColumn col_box_bcode2;
        internal DevExpress.Xpf.Grid.GridColumn col_pce_bcode3;
        internal DevExpress.Xpf.Grid.GridColumn col_box_bcode3;
        internal DevExpress.Xpf.Grid.GridColumn col_pname;
        internal DevExpress.Xpf.Grid.GridColumn col_stock_qty;
        /// <summary>
        /// Of the expiration columns, only col_expiration_date is wired to a Validate handler.
        /// col_expriation_date and col_expriation_date_sale get none here.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_expriation_date;
        internal DevExpress.Xpf.Grid.GridColumn col_expriation_date_sale;
        internal DevExpress.Xpf.Grid.GridColumn col_lot_code;
        internal DevExpress.Xpf.Grid.GridColumn col_lot_code_sale;
        internal DevExpress.Xpf.Grid.GridColumn col_lot_num;
        /// <summary>
        /// col_serial has GridColumn_Serial_Validate attached, while the lot columns around it have
        /// no handler.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_serial;
        internal DevExpress.Xpf.Grid.GridColumn col_expiration_date;
        internal DevExpress.Xpf.Grid.GridColumn col_pnorm;
        internal DevExpress.Xpf.Grid.GridColumn col_cp2201_lot;
        internal DevExpress.Xpf.Grid.GridColumn col_unit_det;
        internal DevExpress.Xpf.Grid.GridColumn col_maker_name;
        internal DevExpress.Xpf.Grid.GridColumn col_color_name;
        internal DevExpress.Xpf.Grid.GridColumn col_color_display;
        /// <summary>
        /// Among the quantity columns, only col_allalor_order_qty has a Validate handler here.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_packqty;
        internal DevExpress.Xpf.Grid.GridColumn col_bowlpackqty;
        internal DevExpress.Xpf.Grid.GridColumn col_box_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_bowl_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_pce_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_n_boruqty;
        internal DevExpress.Xpf.Grid.GridColumn col_n_boxqty;
        internal DevExpress.Xpf.Grid.GridColumn col_allalor_order_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_allalor_difference_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_fish_qty;
        /// <summary>
        /// Of the price and amount columns, only col_buyprice is validated, through
        /// col_buyprice_Validate, which is named differently from the GridColumn_… handlers.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_price;
        internal DevExpress.Xpf.Grid.GridColumn col_pricetype;
        internal DevExpress.Xpf.Grid.GridColumn col_box_price;
        internal DevExpress.Xpf.Grid.GridColumn col_dc;
        internal DevExpress.Xpf.Grid.GridColumn col_dc_bigo;
        internal DevExpress.Xpf.Grid.GridColumn col_sup_amt;
        internal DevExpress.Xpf.Grid.GridColumn col_vat;
        internal DevExpress.Xpf.Grid.GridColumn col_tot_amt;
        internal DevExpress.Xpf.Grid.GridColumn col_tot_amt_usd;
        internal DevExpress.Xpf.Grid.GridColumn col_tax_type;
        /// <summary>
        /// cmbColTaxType, cmbColInputType, cmbColDataCreator and cmbColDataUpdater each supply the
        /// drop-down editor for the column declared just before them.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColTaxType;
        internal DevExpress.Xpf.Grid.GridColumn col_remarks;
        internal DevExpress.Xpf.Grid.GridColumn col_cust_product_bigo;
        internal DevExpress.Xpf.Grid.GridColumn col_pallet;
        internal DevExpress.Xpf.Grid.GridColumn col_taxno;
        internal DevExpress.Xpf.Grid.GridColumn col_factoryreferralno;
        internal DevExpress.Xpf.Grid.GridColumn col_cargoinvoiceno;
        internal DevExpress.Xpf.Grid.GridColumn col_input_type;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColInputType;
        internal DevExpress.Xpf.Grid.GridColumn col_data_created;
        internal DevExpress.Xpf.Grid.GridColumn col_data_creator;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColDataCreator;
        internal DevExpress.Xpf.Grid.GridColumn col_data_updated;
        internal DevExpress.Xpf.Grid.GridColumn col_data_updater;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColDataUpdater;
        internal DevExpress.Xpf.Grid.GridColumn col_prod_remarks;
        internal DevExpress.Xpf.Grid.GridColumn col_prod_wt;
        internal DevExpress.Xpf.Grid.GridColumn col_saleprice;
        /// <summary>
        /// Among the consignee columns, col_consignee_zipcode, col_consignee_telno and
        /// col_consignee_hpno are validated. The two telephone columns share one handler.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_name;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_zipcode;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_addr_m;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_addr_d;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_telno;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_hpno;
        internal DevExpress.Xpf.Grid.GridColumn col_transport_msg;
        internal DevExpress.Xpf.Grid.GridColumn col_tracking_number;
        internal DevExpress.Xpf.Grid.GridColumn col_orderno;
        internal DevExpress.Xpf.Grid.GridColumn col_cashreceipt;
        internal DevExpress.Xpf.Grid.GridColumn col_buyprice;
        internal DevExpress.Xpf.Grid.GridColumn col_cost_self;
        internal DevExpress.Xpf.Grid.GridColumn col_buy_profit_rate;
        internal DevExpress.Xpf.Grid.GridColumn col_cost_amt;
        internal DevExpress.Xpf.Grid.GridColumn col_profit_rate;
        /// <summary>
        /// col_midx, col_seq and col_pcode have no handlers here.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_midx;
        internal DevExpress.Xpf.Grid.GridColumn col_seq;
        internal DevExpress.Xpf.Grid.GridColumn col_pcode;
        internal DevExpress.Xpf.Grid.GridColumn col_autobuy_yn;
        internal DevExpress.Xpf.Grid.GridColumn col_check_qnt;
        internal DevExpress.Xpf.Grid.GridColumn col_check_bigo;
        internal DevExpress.Xpf.Grid.GridColumn col_checker;
        /// <summary>
        /// cmbColChecker is the drop-down editor for col_checker. col_check_qnt and col_check_bigo
        /// have no editor settings or handlers here.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColChecker;
        internal DevExpress.Xpf.Grid.GridColumn col_jqty;
        internal DevExpress.Xpf.Grid.GridColumn col_blqty;
        internal DevExpress.Xpf.Grid.GridColumn col_acntname;
        internal DevExpress.Xpf.Grid.GridColumn col_loadplace;
        /// <summary>
        /// col_user_define1 through col_user_define10 get no handlers in ConnectLayoutEvents.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_user_define1;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define2;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define3;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define4;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define5;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define6;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define7;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define8;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define9;
        internal DevExpress.Xpf.Grid.GridColumn col_user_define10;
        internal DevExpress.Xpf.Grid.GridColumn col_baseprice;
        internal DevExpress.Xpf.Grid.GridColumn col_PercentPrice;
        internal DevExpress.Xpf.Grid.GridColumn col_cust_buy_name;
        internal DevExpress.Xpf.Grid.GridColumn col_print_cnt;
        internal DevExpress.Xpf.Grid.GridColumn col_transfer_yn;
        internal DevExpress.Xpf.Grid.GridColumn col_transfer_yn_visible;
        /// <summary>
        /// col_mdeqsuply and col_udi are the only columns with both KeyDown and Validate attached.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_mdeqsuply;
        internal DevExpress.Xpf.Grid.GridColumn col_udi;
        /// <summary>
        /// col_suplyFlagCode and col_suplyTypeCode each have a drop-down editor, but only
        /// col_suplyFlagCode gets a Validate handler.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_suplyFlagCode;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColsuplyFlagCode;
        internal DevExpress.Xpf.Grid.GridColumn col_suplyTypeCode;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColsuplyTypeCode;
        /// <summary>
        /// Unlike the other code/name pairs, both col_dvyfgPlaceBcncName and col_dvyfgPlaceBcncCode
        /// have their own Validate handler.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_dvyfgPlaceBcncName;
        internal DevExpress.Xpf.Grid.GridColumn col_dvyfgPlaceBcncCode;
        internal DevExpress.Xpf.Grid.GridColumn col_indvdlzsuplyqty;
        internal DevExpress.Xpf.Grid.GridColumn col_pclassnm1;
        internal DevExpress.Xpf.Grid.GridColumn col_pclassnm2;
        internal DevExpress.Xpf.Grid.GridColumn col_pclassnm3;
        internal DevExpress.Xpf.Grid.GridColumn col_writedate;
        /// <summary>
        /// col_brinelix_print_type gets its drop-down editor from cmbColBrinelixPrintType.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_brinelix_print_type;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColBrinelixPrintType;
        internal DevExpress.Xpf.Grid.GridColumn col_office_copy_count_display;
        internal DevExpress.Xpf.Grid.GridColumn col_out_sync_yn_allalor_name;
        internal DevExpress.Xpf.Grid.GridColumn col_bowl_bcode1;
        internal DevExpress.Xpf.Grid.GridColumn col_bowl_bcode2;
        internal DevExpress.Xpf.Grid.GridColumn col_bowl_bcode3;
        internal DevExpress.Xpf.Grid.GridColumn col_bizmoa_code;
        internal DevExpress.Xpf.Grid.GridColumn col_faxyn;
        /// <summary>
        /// col_inspection_qty and col_inspection_price have no handlers here.
        /// </summary>
        internal DevExpress.Xpf.Grid.GridColumn col_inspection_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_inspection_price;
        internal DevExpress.Xpf.Grid.GridColumn col_lossrate;
        internal DevExpress.Xpf.Grid.GridColumn col_product_category2_name;
        internal DevExpress.Xpf.Grid.GridColumn col_product_category3_name;
        internal DevExpress.Xpf.Grid.GridColumn col_package_name;
        /// <summary>
        /// Editing, key and focus events for the line grid are subscribed on tableView1, while
        /// current-item, selection and unbound-data events are subscribed on dataGrid1.
        /// </summary>
        internal DevExpress.Xpf.Grid.TableView tableView1;
        /// <summary>
        /// dckGrid_Sum holds the summary grid.
        /// </summary>
        internal System.Windows.Controls.DockPanel dckGrid_Sum;
        /// <summary>
        /// Summary grid kept separate from dataGrid1, with its own TableView.
        /// </summary>
        internal MjWpfControls.MjDataGrid dataGrid_Sum;
        /// <summary>
        /// dataview_Sum and dataGrid_Sum get no events in ConnectLayoutEvents.
        /// </summary>
        internal DevExpress.Xpf.Grid.TableView dataview_Sum;
        /// <summary>
        /// gdSplit1, the GridSplitter, lets the user resize adjacent grid rows or columns, and no
        /// handler is attached to it.
        /// </summary>
        internal System.Windows.Controls.GridSplitter gdSplit1;
        internal System.Windows.Controls.Grid pnlProdDetail;

        /// <summary>
        /// Attaches every handler used by this screen's controls, in one place.
        /// </summary>
        private void ConnectLayoutEvents()
        {
            // Toolbar buttons. btnCopyToOffie and btnCopy both go to btnCopy_Click, so that
            // handler must check the sender if the two buttons should behave differently.
            btnClose.Click += btnClose_Click;
            // Each of these buttons has a handler named after it. Renaming the field without
            // updating this line stops the code from compiling.
            btnNew.Click += btnNew_Click;
            btnFind.Click += btnFind_Click;
            btnDelAll.Click += btnDelAll_Click;
            btnManageWin.Click += btnManageWin_Click;
            // The button's own click runs btnLinkWin_Click, and the menu items below are wired
            // separately.
            btnLinkWin.Click += btnLinkWin_Click;
            // The five link menu items share mnuLinkWin_Click. Adding a sixth item means wiring it
            // here and handling it in that shared method.
            mnuLinkWin1.Click += mnuLinkWin_Click;
            mnuLinkWin2.Click += mnuLinkWin_Click;
            mnuLinkWin3.Click += mnuLinkWin_Click;
            mnuLinkWin4.Click += mnuLinkWin_Click;
            mnuLinkWin5.Click += mnuLinkWin_Click;
            // btnPay, btnOrder, btnPrintDeal and btnPrintTax each run a separate handler.
            btnPay.Click += btnPay_Click;
            btnOrder.Click += btnOrder_Click;
            btnPrintDeal.Click += btnPrintDeal_Click;
            btnPrintTax.Click += btnPrintTax_Click;
            btnExcel.Click += btnExcel_Click;
            btnOption.Click += btnOption_Click;
            btnCopyToOffie.Click += btnCopy_Click;
            btnCopy.Click += btnCopy_Click;
            btnCalcProfit.Click += btnCalcProfit_Click;
            // btnTest is wired the same way as the other toolbar buttons, so a click runs
            // btnTest_Click.
            btnTest.Click += btnTest_Click;
            // btnReceiptTime sits in pnlReceiptYn and is the only control in that panel with a
            // handler.
            btnReceiptTime.Click += btnReceiptTime_Click;
            // Changing the trade date fires EditValueChanged for typed edits and for changes made
            // from code alike. Code that sets dtpTradeDate therefore also runs this handler.
            dtpTradeDate.EditValueChanged += dtpTradeDate_EditValueChanged;
            btnToday.Click += btnToday_Click;
            btnTomorrow.Click += btnTomorrow_Click;
            // btnMemo_Click is separate from btnSave_Cp2201_Click, which the memo panel's save
            // button uses.
            btnMemo.Click += btnMemo_Click;
            // Leaving txtRemarks with the keyboard runs the handler. Typing alone does not.
            txtRemarks.LostKeyboardFocus += txtRemarks_LostKeyboardFocus;
            // The VAT type combo is wired twice. SelectionChanged fires on every selection change,
            // including changes made from code, while DropDownClosed fires only when the user
            // closes the list, even with no change.
            cmbVattype.SelectionChanged += cmbVattype_SelectionChanged;
            // A new pick from the list runs both cmbVattype handlers, while reopening the list and
            // closing it on the current value runs only cmbVattype_DropDownClosed.
            cmbVattype.DropDownClosed += cmbVattype_DropDownClosed;
            btnSms.Click += btnSms_Click;
            // SelectionChanged on cmbMultiPrice also fires when code sets its selection, so code
            // that changes it also runs cmbMultiPrice_SelectionChanged.
            cmbMultiPrice.SelectionChanged += cmbMultiPrice_SelectionChanged;
            // Collapsing and expanding the order panel are handled separately, so the layout is
            // adjusted in both directions.
            expander1.Collapsed += expander1_Collapsed;
            // Expanded and Collapsed each run their own handler, so an expand or collapse runs
            // only the handler for that direction.
            expander1.Expanded += expander1_Expanded;
            // cmbDateType_SelectionChanged runs on every selection change of the date-type combo.
            cmbDateType.SelectionChanged += cmbDateType_SelectionChanged;
            // Clicking btnQuery_ord runs btnQuery_ord_Click, the only handler wired among the
            // order panel's query controls.
            btnQuery_ord.Click += btnQuery_ord_Click;
            // RowDoubleClick is subscribed on the order view, so the handler receives the row that
            // was double-clicked.
            tableView_Order.RowDoubleClick += tableView_Order_RowDoubleClick;
            // Adding and deleting use separate handlers, btnAcntAdd_Click and btnAcntDel_Click.
            btnAcntAdd.Click += btnAcntAdd_Click;
            btnAcntDel.Click += btnAcntDel_Click;
            btnSave_Cp2201.Click += btnSave_Cp2201_Click;
            // btnDel has its own handler, distinct from the toolbar's btnDelAll_Click.
            btnDel.Click += btnDel_Click;
            // Inserting, moving and reordering lines each go through their own handler.
            btnRowInsert.Click += btnRowInsert_Click;
            btnRowMove.Click += btnRowMove_Click;
            // btnRowUp and btnRowDown have separate handlers rather than one shared handler with a
            // direction check.
            btnRowUp.Click += btnRowUp_Click;
            btnRowDown.Click += btnRowDown_Click;
            btnMultiEdit.Click += btnMultiEdit_Click;
            btnDateChange.Click += btnDateChange_Click;
            btnCustChange.Click += btnCustChange_Click;
            btnProdFilter.Click += btnProdFilter_Click;
            btnPriceList.Click += btnPriceList_Click;
            btnProdInfo.Click += btnProdInfo_Click;
            btnCustInfo.Click += btnCustInfo_Click;
            btnFindCustom1.Click += btnFindCustom1_Click;
            btnAutoBuy.Click += btnAutoBuy_Click;
            // Each add button and its _del partner are wired to different handlers.
            btnFactoryReferral.Click += btnFactoryReferral_Click;
            btnFactoryReferral_del.Click += btnFactoryReferral_del_Click;
            btncargoinvoice.Click += btncargoinvoice_Click;
            btncargoinvoice_del.Click += btncargoinvoice_del_Click;
            btnExpriyDate.Click += btnExpriyDate_Click;
            // Only the button is wired, so a change in cmbChangeBrinelixPrintType runs no handler
            // of its own.
            btnChangeBrinelixPrintType.Click += btnChangeBrinelixPrintType_Click;
            btnChangePriceType.Click += btnChangePriceType_Click;
            // The three WebLink inspection buttons each run their own handler.
            btnWebLinkInspectionQtyCopy.Click += btnWebLinkInspectionQtyCopy_Click;
            btnWebLinkInspectionQty.Click += btnWebLinkInspectionQty_Click;
            btnWebLinkInspectionPrice.Click += btnWebLinkInspectionPrice_Click;
            btnCalcMargin.Click += btnCalcMargin_Click;
            // SelectionChanged on cmbSort runs cmbSort_SelectionChanged on every change, including
            // changes made from code.
            cmbSort.SelectionChanged += cmbSort_SelectionChanged;
            // The same holds for cmbOffice, so setting its selection from code also runs
            // cmbOffice_SelectionChanged.
            cmbOffice.SelectionChanged += cmbOffice_SelectionChanged;
            // Click is raised by a user click on ChkCursorP, but not when code sets IsChecked.
            ChkCursorP.Click += ChkCursorP_Click;
            // The three detail toggles share one handler; see the field comment above.
            btnPriceInfo.Click += btnDetInfo_Click;
            btnReturnInfo.Click += btnDetInfo_Click;
            btnRenlevikInfo.Click += btnDetInfo_Click;

            // Grid-level events. CustomUnboundColumnData supplies values for unbound columns, so
            // those columns show nothing unless this handler provides them.
            dataGrid1.CurrentColumnChanged += dataGrid1_CurrentColumnChanged;
            // MouseDoubleClick is the general Control event and fires for a double click anywhere
            // in dataGrid1, not only on a data row, unlike the RowDoubleClick used for the order
            // view.
            dataGrid1.MouseDoubleClick += dataGrid1_MouseDoubleClick;
            // CurrentItemChanged follows the focused row, while the SelectionChanged handler two
            // lines below follows the set of selected rows. The two can fire separately.
            dataGrid1.CurrentItemChanged += dataGrid1_CurrentItemChanged;
            dataGrid1.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            dataGrid1.SelectionChanged += dataGrid1_SelectionChanged;
            // CustomColumnDisplayText changes only the text shown in a cell, not the underlying
            // value that is saved or totalled.
            dataGrid1.CustomColumnDisplayText += dataGrid1_CustomColumnDisplayText;

            // Column Validate handlers run when an edited cell is committed, and can reject the
            // value before it reaches the row.
            col_sname.Validate += GridColumn_Sname_Validate;
            // Validate runs for each committed edit in these columns, so each handler sees the new
            // value once per edit.
            col_rname.Validate += GridColumn_Rname_Validate;
            col_rcname.Validate += GridColumn_RCname_Validate;
            col_const_name.Validate += GridColumn_ConstName_Validate;
            col_charge_name.Validate += GridColumn_ChargeName_Validate;
            col_charge_name_cp.Validate += GridColumn_ChargeNameCp_Validate;
            col_pname.Validate += GridColumn_Pname_Validate;
            col_serial.Validate += GridColumn_Serial_Validate;
            // Only this expiration column is validated here.
            col_expiration_date.Validate += GridColumn_Expiration_date_Validate;
            // Among the quantity columns, only col_allalor_order_qty has a Validate handler.
            col_allalor_order_qty.Validate += GridColumn_Allalor_Order_Qty_Validate;
            // Validate for col_consignee_zipcode runs GridColumn_Zipcode_Validate.
            col_consignee_zipcode.Validate += GridColumn_Zipcode_Validate;
            // The phone and mobile number columns share GridColumn_telno_Validate, so one rule
            // checks both.
            col_consignee_telno.Validate += GridColumn_telno_Validate;
            // Because the hpno column reuses GridColumn_telno_Validate, changing that handler
            // changes validation for both telephone columns.
            col_consignee_hpno.Validate += GridColumn_telno_Validate;
            // The buy-price handler is col_buyprice_Validate, named after the column field rather
            // than with the GridColumn_ prefix.
            col_buyprice.Validate += col_buyprice_Validate;
            // col_mdeqsuply and col_udi get KeyDown as well as Validate, so keys pressed while
            // editing are handled before the value is committed.
            col_mdeqsuply.KeyDown += col_mdeqsuply_KeyDown;
            // The Validate for this column runs after col_mdeqsuply_KeyDown has seen the keys
            // typed during the edit.
            col_mdeqsuply.Validate += GridColumn_mdeqsuply_Validate;
            col_udi.KeyDown += col_udi_KeyDown;
            col_udi.Validate += GridColumn_udi_Validate;
            // col_suplyTypeCode, though it has its own drop-down editor, is not given a Validate
            // handler here.
            col_suplyFlagCode.Validate += GridColumn_suplyFlagCode_Validate;
            // Both the name and the code column of this pair are validated, each by its own
            // handler.
            col_dvyfgPlaceBcncName.Validate += GridColumn_dvyfgPlaceBcncName_Validate;
            col_dvyfgPlaceBcncCode.Validate += GridColumn_dvyfgPlaceBcncCode_Validate;

            // The Preview events tunnel, so they reach these handlers before the grid's own mouse
            // and key handling. Marking one handled stops the grid from acting on that input.
            tableView1.PreviewMouseLeftButtonUp += tableView1_PreviewMouseLeftButtonUp;
            // PreviewKeyDown on tableView1 sees every key before the grid's own key handling,
            // including keys meant for an open cell editor.
            tableView1.PreviewKeyDown += tableView1_PreviewKeyDown;
            // CellValueChanged fires after an edited value is committed to the row. The handler
            // can therefore read the new value from the row.
            tableView1.CellValueChanged += tableView1_CellValueChanged;
            // GotFocus is a bubbling routed event, so it fires when focus enters tableView1 or any
            // element inside it, such as a cell editor.
            tableView1.GotFocus += tableView1_GotFocus;
            // ShowingEditor runs before a cell editor opens and can cancel it, which is how
            // individual cells are kept read-only.
            tableView1.ShowingEditor += tableView1_ShowingEditor;
            // CellValueChanging fires while a value is still being edited, before CellValueChanged
            // fires for the committed value.
            tableView1.CellValueChanging += tableView1_CellValueChanging;
        }
    }
}
