/*
 * Builds the POS settings window in code. Each field creates one control up front.
 * InitializeComponent then wires window and control events to handlers in other parts of this
 * class, adds the controls one after another to backPanel, fills the fixed combo lists and makes a
 * ScrollViewer around backPanel the window content. Every control exists before
 * InitializeComponent runs, so from then on handlers can reach any field without a null check.
 * Screen position follows the order of the array in InitializeComponent, not the order of the
 * fields, so a new control needs both a field and an entry in that array.
 */
using AxLGUBASEOPENAPILib;
using J3Main.Properties;
using J3Main.UserControls;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using UcPos = J3Main.UserControls;
using FormApp = System.Windows.Forms.Application;
using System.Printing;

namespace J3Main {
    /// <summary>
    /// PosSetUpWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosSetUpWindow : Window {

        /// <summary>
        /// backPanel is the only child of the ScrollViewer that becomes the window content. A
        /// StackPanel stacks vertically by default, and inside a ScrollViewer it gets unlimited
        /// height, so the long settings list scrolls instead of being clipped. Every control in the
        /// array is added directly to it. A WPF element can have only one logical parent, so moving
        /// a control into one of the DockPanels means taking it out of that array first, or the
        /// second Add throws.
        /// </summary>
        internal StackPanel backPanel = new StackPanel();
        /// <summary>
        /// WindowsFormsHost lets a Windows Forms control sit inside this WPF window.
        /// </summary>
        internal WindowsFormsHost kisHost = new WindowsFormsHost();
        /// <summary>
        /// The nine grid columns are plain ColumnDefinition objects. They affect layout only once
        /// they are added to a Grid.
        /// </summary>
        internal ColumnDefinition gridCol1 = new ColumnDefinition();
        internal ColumnDefinition gridCol2 = new ColumnDefinition();
        internal ColumnDefinition gridCol3 = new ColumnDefinition();
        internal ColumnDefinition gridCol4 = new ColumnDefinition();
        internal ColumnDefinition gridCol5 = new ColumnDefinition();
        internal ColumnDefinition gridCol6 = new ColumnDefinition();
        internal ColumnDefinition gridCol7 = new ColumnDefinition();
        internal ColumnDefinition gridCol8 = new ColumnDefinition();
        internal ColumnDefinition gridCol9 = new ColumnDefinition();
        internal Label lab_Van = new Label();
        /// <summary>
        /// Its items come from Enum.GetNames(VAN_Type), which lists names in order of their
        /// underlying values. The selected index therefore equals the enum value only while those
        /// values run 0, 1, 2 without gaps, and inserting or renumbering a member shifts every
        /// later index. The handler is attached through the routed SelectionChangedEvent, which
        /// also fires when code sets SelectedIndex, not only when the user picks an item.
        /// </summary>
        internal MjComboBox cmbVan = new MjComboBox();
        internal DockPanel dplKsnet = new DockPanel();
        /// <summary>
        /// Two fixed items read by position, so choosing "1030" gives SelectedIndex 1 and "KSNET"
        /// gives 0. Putting a new item in front would change what every stored index means.
        /// </summary>
        internal MjComboBox cmbKsNet = new MjComboBox();
        /// <summary>
        /// Items "48열" and "42열" sit at indexes 0 and 1, so a stored index of 1 selects the
        /// 42-column line.
        /// </summary>
        internal MjComboBox cmbKsnet1030Line = new MjComboBox();
        internal DockPanel dplTerminalNo = new DockPanel();
        internal Label lab_TerminalNo = new Label();
        internal MjTextBox txtTerminalNo = new MjTextBox();
        internal DockPanel dpBestPaySimplePay = new DockPanel();
        /// <summary>
        /// The help button beside it has its own Click handler, but InitializeComponent attaches
        /// none to this checkbox, so toggling it runs no code here.
        /// </summary>
        internal CheckBox chkBestPaySimplePayScanner = new CheckBox();
        internal TextBlock txt_BestPaySimplePayScanner = new TextBlock();
        internal Button btnH_BestPaySimplePayScanner = new Button();
        internal DockPanel dpBestPay_Money_IC = new DockPanel();
        /// <summary>
        /// Click runs its handler when the user toggles the box; it works next to cmbMoney_IC_Type,
        /// which holds the chosen type.
        /// </summary>
        internal CheckBox chkBestPay_Use_Money_IC = new CheckBox();
        internal TextBlock txt_BestPay_Use_Money_IC = new TextBlock();
        /// <summary>
        /// The items are the strings "0" to "3", so index and text agree: index 2 shows "2". This
        /// holds only while the list stays in this order with no gaps.
        /// </summary>
        internal MjComboBox cmbMoney_IC_Type = new MjComboBox();
        internal DockPanel dpBestPay_Connect_Check = new DockPanel();
        /// <summary>
        /// Wired to btnOpen_Click, the same handler as btnOpen, so any change to that handler
        /// affects both buttons unless it checks the sender.
        /// </summary>
        internal Button btnOpen_BestPay = new Button();
        internal DockPanel dplOutsideLock = new DockPanel();
        /// <summary>
        /// Hooked to Checked rather than Click. Checked is raised whenever IsChecked becomes true,
        /// including when code sets it while loading values. It is not raised on unchecking, so
        /// clearing this box runs no handler.
        /// </summary>
        internal CheckBox chkOutsidePaymentlLock = new CheckBox();
        internal TextBlock txt_OutsidePaymentlLock = new TextBlock();
        internal DockPanel dplTeminal = new DockPanel();
        /// <summary>
        /// Unlike chkOutsidePaymentlLock, this box and chkTerminalChk use Click. Click is raised by
        /// a user toggle but not when code assigns IsChecked, so restoring saved values into them
        /// does not run their handlers.
        /// </summary>
        internal CheckBox ChkTerminalNoLock = new CheckBox();
        internal CheckBox chkNoSign = new CheckBox();
        internal CheckBox chkTerminalChk = new CheckBox();
        internal GroupBox grp_Vantype = new GroupBox();
        internal Label lab_Prot_Kcp = new Label();
        /// <summary>
        /// cmbPort_Kcp and cmbRate_Kcp receive no items in InitializeComponent, so they stay empty
        /// until other code fills them.
        /// </summary>
        internal MjComboBox cmbPort_Kcp = new MjComboBox();
        internal Label lab_Rate_kcp = new Label();
        internal MjComboBox cmbRate_Kcp = new MjComboBox();
        internal CheckBox chkKcpSelfPrint = new CheckBox();
        internal CheckBox chkKcpPrintYn = new CheckBox();
        internal DockPanel dcp_Port = new DockPanel();
        internal Button btnPortSearch = new Button();
        internal Button btnOpen = new Button();
        /// <summary>
        /// gridRowSet is kept as a field so its height can be changed at run time.
        /// </summary>
        internal RowDefinition gridRowSet = new RowDefinition();
        internal Label lab_Customer = new Label();
        /// <summary>
        /// FindTypes is set in the field initializer, which runs before InitializeComponent. The
        /// box therefore already searches Customers when it is added to backPanel and when the
        /// window loads.
        /// </summary>
        internal FindBox fbCustomer = new FindBox { FindTypes = FindBox.FindBoxFindType.Customers };
        internal CheckBox chkLocalSet = new CheckBox();
        internal CheckBox chkPointYn = new CheckBox();
        internal CheckBox chkAutoCustMemo = new CheckBox();
        internal Button btnOpenCustMemo = new Button();
        internal CheckBox ChkOpenCD = new CheckBox();
        internal CheckBox chkNoQMsg = new CheckBox();
        internal CheckBox chkAddQty = new CheckBox();
        /// <summary>
        /// Each btnH_ button gets its own Click handler named after it. The checkbox beside it,
        /// chkAddQty here, has no handler attached in InitializeComponent.
        /// </summary>
        internal Button btnH_AddQty = new Button();
        internal CheckBox chkNewSaleNoQust = new CheckBox();
        internal CheckBox ChkViewStock = new CheckBox();
        internal CheckBox ChkTotalView = new CheckBox();
        internal CheckBox chkCRCardLodWrite = new CheckBox();
        internal CheckBox chkAutoDC = new CheckBox();
        internal Button btnH_AutoDC = new Button();
        internal DockPanel dplDCview = new DockPanel();
        internal CheckBox chkDCview = new CheckBox();
        /// <summary>
        /// Its Click handler runs on a user toggle; the basis it offers is chosen in cmbDCFieldView
        /// just below.
        /// </summary>
        internal CheckBox chkDCFieldview = new CheckBox();
        internal Button btnH_DCFieldView = new Button();
        /// <summary>
        /// Three fixed entries read by index, for example "합계기준" is index 1. Code that tests for 0
        /// and 1 also has to handle index 2.
        /// </summary>
        internal MjComboBox cmbDCFieldView = new MjComboBox();
        /// <summary>
        /// Click runs chkChangeCustomer_Click on a user toggle; its help button btnH_ChangeCustomer
        /// has a separate handler.
        /// </summary>
        internal CheckBox chkChangeCustomer = new CheckBox();
        internal Button btnH_ChangeCustomer = new Button();
        internal CheckBox chkEditCustMsg = new CheckBox();
        internal DockPanel dplPosDisplay = new DockPanel();
        internal CheckBox ChkPosDisplay = new CheckBox();
        internal CheckBox ChkPosDisplay_Misu = new CheckBox();
        internal DockPanel dplOutstanding = new DockPanel();
        internal CheckBox chkAddOutstanding = new CheckBox();
        internal CheckBox chkViewReceive = new CheckBox();
        internal DockPanel dbpNewSaleBefore = new DockPanel();
        internal CheckBox chkNewSaleBefore = new CheckBox();
        internal CheckBox chkSaleDirectSave = new CheckBox();
        internal DockPanel dplSpecialPrice = new DockPanel();
        internal CheckBox chkSpecialPrice = new CheckBox();
        internal CheckBox chkSaveTax = new CheckBox();
        internal Button btnH_SaveTax = new Button();
        internal DockPanel dplVatTypeUse = new DockPanel();
        internal CheckBox chkVatTypeUse = new CheckBox();
        internal DockPanel dplEnd = new DockPanel();
        internal TextBlock txt_Close = new TextBlock();
        /// <summary>
        /// rdoClose1 to rdoClose3 have no handlers wired, so their choice is only read when
        /// settings are saved.
        /// </summary>
        internal RadioButton rdoClose1 = new RadioButton();
        internal RadioButton rdoClose2 = new RadioButton();
        internal RadioButton rdoClose3 = new RadioButton();
        internal CheckBox chkNoMsg = new CheckBox();
        internal CheckBox chkSumQnt = new CheckBox();
        internal CheckBox chkWindowFix = new CheckBox();
        internal CheckBox chkReceipt = new CheckBox();
        internal Button btnH_Receipt = new Button();
        internal CheckBox chkChangeMes = new CheckBox();
        internal CheckBox chkPosSeqYn = new CheckBox();
        internal CheckBox chkNoDc = new CheckBox();
        internal Button btnNoDc = new Button();
        internal CheckBox chkNotPrintRainCheck = new CheckBox();
        internal CheckBox chkSumTotalCash = new CheckBox();
        /// <summary>
        /// radiotaxType1 and radiotaxType2 have no handlers wired and are read only when needed.
        /// </summary>
        internal RadioButton radiotaxType1 = new RadioButton();
        internal RadioButton radiotaxType2 = new RadioButton();
        internal Button btnViewProc = new Button();
        internal CheckBox chkCheckQntZero = new CheckBox();
        internal CheckBox chkSearchMyHoldData = new CheckBox();
        internal Label lblIME = new Label();
        /// <summary>
        /// Three entries read by index, so "한글 설정" is index 1 and "기본" is index 2.
        /// </summary>
        internal MjComboBox cmbIME = new MjComboBox();
        internal CheckBox chkMisuZeroReceive = new CheckBox();
        internal CheckBox chkChangeCharge = new CheckBox();
        internal Label lblProdSchLen = new Label();
        /// <summary>
        /// Item text always equals index plus 2: index 0 shows "2" and index 2 shows "4". A length
        /// can be taken from either the text or the index, as long as the list stays contiguous.
        /// </summary>
        internal MjComboBox cmbProdSchLen = new MjComboBox();
        internal Button btnProdSchLen = new Button();
        internal CheckBox chkAmountPoint = new CheckBox();
        internal DockPanel dpSearchPos = new DockPanel();
        internal CheckBox chkSearchPos = new CheckBox();
        internal CheckBox chkKaKao = new CheckBox();
        /// <summary>
        /// One of the few checkboxes with a Click handler, so toggling it can change other state at
        /// once instead of waiting to be read.
        /// </summary>
        internal CheckBox chkPosLogoYn = new CheckBox();
        internal CheckBox chkFocusInput = new CheckBox();
        internal CheckBox chkBeforeReceiptType = new CheckBox();
        internal CheckBox chkChangeCustNewSale = new CheckBox();
        internal CheckBox chkArbitraryProdReCalNot = new CheckBox();
        internal CheckBox chkSaleHoldCcode = new CheckBox();
        internal Button btnSaleHoldCcode = new Button();
        internal CheckBox chkProdSetType = new CheckBox();
        internal Button btnProdSetType = new Button();
        internal DockPanel dkShowRcpt = new DockPanel();
        internal CheckBox chkShowRcptBtn = new CheckBox();
        internal DockPanel dkChangeMoneyTest = new DockPanel();
        internal CheckBox chkChangeMoneyEdit = new CheckBox();
        internal CheckBox ChkPosDisplay_HideAD = new CheckBox();
        internal CheckBox ChkPosDisplay_Point = new CheckBox();
        internal DockPanel dpOfficeCustomerBalanceShow = new DockPanel();
        internal CheckBox chkOfficeCustomerBalanceShow = new CheckBox();
        internal CheckBox chkFirstCursorCustomer = new CheckBox();
        internal CheckBox chkDefaultCardApprovalType = new CheckBox();
        /// <summary>
        /// cmbDefaultCardApprovalType and cmbTaxType receive no items in InitializeComponent and
        /// have no selection handler here.
        /// </summary>
        internal MjComboBox cmbDefaultCardApprovalType = new MjComboBox();
        internal CheckBox chkDefaultInputAutoPrice = new CheckBox();
        internal MjComboBox cmbTaxType = new MjComboBox();
        internal GroupBox GroupBoxPassPort = new GroupBox();
        internal Label lbPassPortTitle = new Label();
        /// <summary>
        /// The PassPort port combo is neither filled nor handled in InitializeComponent.
        /// </summary>
        internal MjComboBox cmbPort_PassPort = new MjComboBox();
        internal Label lab_PrintType = new Label();
        /// <summary>
        /// Click handlers on rdoPrintType1 and rdoPrintType2 run only when the user picks one.
        /// Setting IsChecked from code does not raise Click, so restoring the saved print type in
        /// code runs neither handler.
        /// </summary>
        internal RadioButton rdoPrintType1 = new RadioButton();
        internal RadioButton rdoPrintType2 = new RadioButton();
        /// <summary>
        /// Index 0 is "기본", so the 48- and 42-column entries sit at 1 and 2, one place later than
        /// in cmbKsnet1030Line. The two lists' indexes are not interchangeable.
        /// </summary>
        internal MjComboBox cmbPrintLine = new MjComboBox();
        internal DockPanel dck_OpenMultiPort = new DockPanel();
        /// <summary>
        /// Click runs chkOpenMultiPort_Click when the user toggles it; the port and rate combos for
        /// the second and third printers follow below it in the panel.
        /// </summary>
        internal CheckBox chkOpenMultiPort = new CheckBox();
        internal DockPanel dck_P1Type_1 = new DockPanel();
        internal Label lab_Print_Setting = new Label();
        internal MjComboBox cmbPrint_Setting = new MjComboBox();
        internal DockPanel dck_P1Type_2 = new DockPanel();
        internal Label lab_UpMargin = new Label();
        /// <summary>
        /// Margin boxes are numeric and are only read, never handled by an event, so their values
        /// take effect on save or on a test print.
        /// </summary>
        internal MjNumericBox txtUpMargin = new MjNumericBox();
        internal Label lab_LeftMargin = new Label();
        internal MjNumericBox txtLeftMargin = new MjNumericBox();
        internal DockPanel dck_P2Type_1 = new DockPanel();
        internal Label lab_Prot_R = new Label();
        /// <summary>
        /// Each receipt printer port combo cmbPort_R, cmbPort_R2 and cmbPort_R3 pairs with the rate
        /// combo of the same suffix.
        /// </summary>
        internal MjComboBox cmbPort_R = new MjComboBox();
        internal DockPanel dck_P2Type_2 = new DockPanel();
        internal Label lab_Rate_R = new Label();
        internal MjComboBox cmbRate_R = new MjComboBox();
        internal DockPanel dck_P2Type_3 = new DockPanel();
        internal Label lab_Prot_R2 = new Label();
        internal MjComboBox cmbPort_R2 = new MjComboBox();
        internal DockPanel dck_P2Type_4 = new DockPanel();
        internal Label lab_Rate_R2 = new Label();
        internal MjComboBox cmbRate_R2 = new MjComboBox();
        internal DockPanel dck_P2Type_5 = new DockPanel();
        internal Label lab_Prot_R3 = new Label();
        internal MjComboBox cmbPort_R3 = new MjComboBox();
        internal DockPanel dck_P2Type_6 = new DockPanel();
        internal Label lab_Rate_R3 = new Label();
        internal MjComboBox cmbRate_R3 = new MjComboBox();
        internal DockPanel dckTestPrint = new DockPanel();
        /// <summary>
        /// btnTest runs btnTest_Click, which can read the current port, rate and margin controls
        /// without waiting for a save.
        /// </summary>
        internal Button btnTest = new Button();
        internal Label lab_Prot_M = new Label();
        internal MjComboBox cmbPort_M = new MjComboBox();
        internal Label lab_Rate_M = new Label();
        internal MjComboBox cmbRate_M = new MjComboBox();
        internal Label lab_ReceiptType = new Label();
        /// <summary>
        /// Not filled in InitializeComponent; btnReceipt next to it has its own Click handler.
        /// </summary>
        internal MjComboBox cmbReceiptType = new MjComboBox();
        internal Button btnReceipt = new Button();
        internal Label lab_PosBillTitle1 = new Label();
        internal MjTextBox txtPosBillTitle = new MjTextBox();
        internal Label lab_PosBillTitle2 = new Label();
        internal Label lab_CardNum1 = new Label();
        internal MjNumericBox txtCardNum1 = new MjNumericBox();
        internal Label lab_CardNum2 = new Label();
        internal MjNumericBox txtCardNum2 = new MjNumericBox();
        internal Label lab_CardNum3 = new Label();
        internal MjNumericBox txtCardNum3 = new MjNumericBox();
        internal Label lab_CardNum4 = new Label();
        internal DockPanel dpl = new DockPanel();
        internal Label lab_CashNum1 = new Label();
        internal MjNumericBox txtCardSimpleNum = new MjNumericBox();
        internal Label lab_CashNum2 = new Label();
        internal Label lab_CashNum3 = new Label();
        internal MjNumericBox txtCashNum = new MjNumericBox();
        internal Label lab_CashNum4 = new Label();
        internal CheckBox chkCardBillType = new CheckBox();
        internal Label lab_PosName = new Label();
        internal MjTextBox txtPosName = new MjTextBox();
        internal CheckBox chkRePrint = new CheckBox();
        internal CheckBox chkPrintDc = new CheckBox();
        internal CheckBox chkPrintNotIncludeDisCount = new CheckBox();
        internal Button btnPrintNotIncludeDisCount = new Button();
        /// <summary>
        /// chk2Line has a Click handler, but chk2Line_OnlyPname has none attached here. Only its
        /// help button btnOnlyPname reacts to clicks.
        /// </summary>
        internal CheckBox chk2Line = new CheckBox();
        internal CheckBox chk2Line_OnlyPname = new CheckBox();
        internal Button btnOnlyPname = new Button();
        internal Label lab_BottomHeight = new Label();
        internal MjNumericBox txtBottomHeight = new MjNumericBox();
        internal CheckBox chkCheckPrintCard = new CheckBox();
        internal CheckBox chkPrnVat = new CheckBox();
        internal CheckBox chkPointListPrint = new CheckBox();
        internal CheckBox chkReturnReceipt = new CheckBox();
        internal CheckBox chkPrintOrderNumber = new CheckBox();
        internal CheckBox chkReceiptNumAskYn = new CheckBox();
        internal Label lab_ReceiptMsgYn = new Label();
        /// <summary>
        /// Five entries where index 4 is "0초", placed after "3초". The index is therefore not the
        /// number of seconds: index 2 shows 2초, but index 4 shows 0초.
        /// </summary>
        internal MjComboBox cmbReceiptMsgYn = new MjComboBox();
        /// <summary>
        /// The three scope checkboxes pick where a saved setting applies: this PC, this user, or
        /// everyone.
        /// </summary>
        internal CheckBox chk_SetPc = new CheckBox();
        /// <summary>
        /// These are CheckBoxes, not RadioButtons, so WPF does not make the three scope choices
        /// exclusive. Each has its own Click handler, and any exclusivity between them comes from
        /// those handlers.
        /// </summary>
        internal CheckBox chk_SetUser = new CheckBox();
        internal CheckBox chk_SetCommon = new CheckBox();
        /// <summary>
        /// Its Click handler runs on a user toggle, and it sits right after the three scope boxes
        /// in the panel.
        /// </summary>
        internal CheckBox chk_lock_NotPCSetting = new CheckBox();
        /// <summary>
        /// Runs btnSave_Click. It is added after every setting control, so it appears near the
        /// bottom of the scrolling list.
        /// </summary>
        internal Button btnSave = new Button();
        /// <summary>
        /// Added to backPanel last, after btnSave, so it is the final element in the list.
        /// </summary>
        internal Button btnClose = new Button();

        /// <summary>
        /// Only event hookups happen here; every control is already created by its field
        /// initializer, so no field is null when this runs. Handlers that change the visible layout
        /// should be attached after the controls exist, which holds for every field above.
        /// </summary>
        private void InitializeComponent() {
            Loaded += Window_Loaded;
            Closing += Window_Closing;
            PreviewKeyDown += Window_PreviewKeyDown;
            ContentRendered += Window_ContentRendered;

            cmbVan.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(cmbVan_SelectionChanged));
            cmbKsNet.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(cmbKsNet_SelectionChanged));
            cmbKsnet1030Line.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(cmbKsnet1030Line_SelectionChanged));

            btnH_BestPaySimplePayScanner.Click += btnH_BestPaySimplePayScanner_Click;
            chkBestPay_Use_Money_IC.Click += chkBestPay_Use_Money_IC_Click;
            btnOpen_BestPay.Click += btnOpen_Click;
            chkOutsidePaymentlLock.Checked += chkOutsidePaymentlLock_Checked;
            ChkTerminalNoLock.Click += ChkTerminalNoLock_Click;
            chkTerminalChk.Click += chkTerminalChk_Click;
            btnPortSearch.Click += btnPortSearch_Click;
            btnOpen.Click += btnOpen_Click;
            btnOpenCustMemo.Click += btnOpenCustMemo_Click;
            btnH_AddQty.Click += btnH_AddQty_Click;
            btnH_AutoDC.Click += btnH_AutoDC_Click;
            chkDCFieldview.Click += chkDCFieldview_Click;
            btnH_DCFieldView.Click += btnH_DCFieldView_Click;
            chkChangeCustomer.Click += chkChangeCustomer_Click;
            btnH_ChangeCustomer.Click += btnH_ChangeCustomer_Click;
            btnH_SaveTax.Click += btnH_SaveTax_Click;
            btnH_Receipt.Click += btnH_Receipt_Click;
            btnNoDc.Click += btnNoDc_Click;
            btnViewProc.Click += btnViewProc_Click;
            btnProdSchLen.Click += btnProdSchLen_Click;
            chkPosLogoYn.Click += chkPosLogoYn_Click;
            btnSaleHoldCcode.Click += btnSaleHoldCcode_Click;
            btnProdSetType.Click += btnProdSetType_Click;
            rdoPrintType1.Click += rdoPrintType1_Click;
            rdoPrintType2.Click += rdoPrintType2_Click;
            chkOpenMultiPort.Click += chkOpenMultiPort_Click;
            btnTest.Click += btnTest_Click;
            btnReceipt.Click += btnReceipt_Click;
            btnPrintNotIncludeDisCount.Click += btnPrintNotIncludeDisCount_Click;
            chk2Line.Click += chk2Line_Click;
            btnOnlyPname.Click += btnOnlyPname_Click;
            chk_SetPc.Click += chk_SetPc_Click;
            chk_SetUser.Click += chk_SetUser_Click;
            chk_SetCommon.Click += chk_SetCommon_Click;
            chk_lock_NotPCSetting.Click += chk_lock_NotPCSetting_Click;
            btnSave.Click += btnSave_Click;
            // The controls above go into backPanel top to bottom, inside a scroll viewer.
            foreach (UIElement c in new UIElement[] {
                kisHost, lab_Van, cmbVan, dplKsnet, cmbKsNet, cmbKsnet1030Line, dplTerminalNo, lab_TerminalNo,
                txtTerminalNo, dpBestPaySimplePay, chkBestPaySimplePayScanner, txt_BestPaySimplePayScanner,
                btnH_BestPaySimplePayScanner, dpBestPay_Money_IC, chkBestPay_Use_Money_IC, txt_BestPay_Use_Money_IC,
                cmbMoney_IC_Type, dpBestPay_Connect_Check, btnOpen_BestPay, dplOutsideLock, chkOutsidePaymentlLock,
                txt_OutsidePaymentlLock, dplTeminal, ChkTerminalNoLock, chkNoSign, chkTerminalChk, grp_Vantype,
                lab_Prot_Kcp, cmbPort_Kcp, lab_Rate_kcp, cmbRate_Kcp, chkKcpSelfPrint, chkKcpPrintYn, dcp_Port,
                btnPortSearch, btnOpen, lab_Customer, fbCustomer, chkLocalSet, chkPointYn, chkAutoCustMemo,
                btnOpenCustMemo, ChkOpenCD, chkNoQMsg, chkAddQty, btnH_AddQty, chkNewSaleNoQust, ChkViewStock,
                ChkTotalView, chkCRCardLodWrite, chkAutoDC, btnH_AutoDC, dplDCview, chkDCview, chkDCFieldview,
                btnH_DCFieldView, cmbDCFieldView, chkChangeCustomer, btnH_ChangeCustomer, chkEditCustMsg,
                dplPosDisplay, ChkPosDisplay, ChkPosDisplay_Misu, dplOutstanding, chkAddOutstanding, chkViewReceive,
                dbpNewSaleBefore, chkNewSaleBefore, chkSaleDirectSave, dplSpecialPrice, chkSpecialPrice, chkSaveTax,
                btnH_SaveTax, dplVatTypeUse, chkVatTypeUse, dplEnd, txt_Close, rdoClose1, rdoClose2, rdoClose3,
                chkNoMsg, chkSumQnt, chkWindowFix, chkReceipt, btnH_Receipt, chkChangeMes, chkPosSeqYn, chkNoDc,
                btnNoDc, chkNotPrintRainCheck, chkSumTotalCash, radiotaxType1, radiotaxType2, btnViewProc,
                chkCheckQntZero, chkSearchMyHoldData, lblIME, cmbIME, chkMisuZeroReceive, chkChangeCharge,
                lblProdSchLen, cmbProdSchLen, btnProdSchLen, chkAmountPoint, dpSearchPos, chkSearchPos, chkKaKao,
                chkPosLogoYn, chkFocusInput, chkBeforeReceiptType, chkChangeCustNewSale, chkArbitraryProdReCalNot,
                chkSaleHoldCcode, btnSaleHoldCcode, chkProdSetType, btnProdSetType, dkShowRcpt, chkShowRcptBtn,
                dkChangeMoneyTest, chkChangeMoneyEdit, ChkPosDisplay_HideAD, ChkPosDisplay_Point,
                dpOfficeCustomerBalanceShow, chkOfficeCustomerBalanceShow, chkFirstCursorCustomer,
                chkDefaultCardApprovalType, cmbDefaultCardApprovalType, chkDefaultInputAutoPrice, cmbTaxType,
                GroupBoxPassPort, lbPassPortTitle, cmbPort_PassPort, lab_PrintType, rdoPrintType1, rdoPrintType2,
                cmbPrintLine, dck_OpenMultiPort, chkOpenMultiPort, dck_P1Type_1, lab_Print_Setting,
                cmbPrint_Setting, dck_P1Type_2, lab_UpMargin, txtUpMargin, lab_LeftMargin, txtLeftMargin,
                dck_P2Type_1, lab_Prot_R, cmbPort_R, dck_P2Type_2, lab_Rate_R, cmbRate_R, dck_P2Type_3, lab_Prot_R2,
                cmbPort_R2, dck_P2Type_4, lab_Rate_R2, cmbRate_R2, dck_P2Type_5, lab_Prot_R3, cmbPort_R3,
                dck_P2Type_6, lab_Rate_R3, cmbRate_R3, dckTestPrint, btnTest, lab_Prot_M, cmbPort_M, lab_Rate_M,
                cmbRate_M, lab_ReceiptType, cmbReceiptType, btnReceipt, lab_PosBillTitle1, txtPosBillTitle,
                lab_PosBillTitle2, lab_CardNum1, txtCardNum1, lab_CardNum2, txtCardNum2, lab_CardNum3, txtCardNum3,
                lab_CardNum4, dpl, lab_CashNum1, txtCardSimpleNum, lab_CashNum2, lab_CashNum3, txtCashNum,
                lab_CashNum4, chkCardBillType, lab_PosName, txtPosName, chkRePrint, chkPrintDc,
                chkPrintNotIncludeDisCount, btnPrintNotIncludeDisCount, chk2Line, chk2Line_OnlyPname, btnOnlyPname,
                lab_BottomHeight, txtBottomHeight, chkCheckPrintCard, chkPrnVat, chkPointListPrint,
                chkReturnReceipt, chkPrintOrderNumber, chkReceiptNumAskYn, lab_ReceiptMsgYn, cmbReceiptMsgYn,
                chk_SetPc, chk_SetUser, chk_SetCommon, chk_lock_NotPCSetting, btnSave, btnClose
            })
                backPanel.Children.Add(c);
            // 밴 목록: 항목 순서가 Settings.POS_Van 번호 (VAN_Type).
            cmbVan.ItemsSource = System.Enum.GetNames(typeof(VAN_Type));
            // 저장된 순번으로 읽는 콤보: 항목 순서가 그 값 (단말기 1 = NetworkLine.Line_1030; 회선 0이면 48열 출력 (PosReceiptPrint);
            // 출력줄 1 48열, 2 42열; 영수증메시지 0 없음, 1~3 1~3초, 4 0초; 검색란 0 영문, 1 한글, 그 밖은 그대로 (SetIMEMode);
            // 검색자릿수 = 순번 + 2 (Input_Enter); 할인기준 0 단가, 1 합계, 2 매번 선택; 현금IC Type 0~3 (PosVanCommonWindow))
            cmbKsNet.ItemsSource = new[] { "KSNET", "1030" };
            cmbKsnet1030Line.ItemsSource = new[] { "48열", "42열" };
            cmbPrintLine.ItemsSource = new[] { "기본", "48열", "42열" };
            cmbReceiptMsgYn.ItemsSource = new[] { "사용안함", "1초", "2초", "3초", "0초" };
            cmbIME.ItemsSource = new[] { "영문 설정", "한글 설정", "기본" };
            cmbProdSchLen.ItemsSource = new[] { "2", "3", "4" };
            cmbDCFieldView.ItemsSource = new[] { "단가기준", "합계기준", "할인기준선택" };
            cmbMoney_IC_Type.ItemsSource = new[] { "0", "1", "2", "3" };
            Content = new ScrollViewer { Content = backPanel };
        }
    }
}
