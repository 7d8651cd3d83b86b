/*
 * Builds the receipt print-options window entirely in code. Each control a handler needs gets an
 * internal field. InitializeComponent creates the controls and places them in a bottom button bar,
 * a three-row header for form, seal and printer, and five tabs. It also wires their events to the
 * class's handlers. Three static helpers do the placing: Add attaches a child and returns it
 * typed, Row makes one horizontal line, and SplitColumns splits a tab into a label column and an
 * option column. Every field stays null until InitializeComponent has run.
 */
using DevExpress.Xpf.Printing;
using J3Main;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjLib.Email;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json.Linq;
using System.Drawing;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace J3Main
{
    public partial class ReceiptOptionWindow : System.Windows.Window
    {
        /// <summary>
        /// This is the bottom bar. Its buttons appear right-aligned, left to right in the order
        /// they are added.
        /// </summary>
        internal StackPanel sp1;
        /// <summary>
        /// Added first, so it sits leftmost in the bar; its Click goes to btnPublishCancel_Click.
        /// </summary>
        internal Button btnPublishCancel;
        internal Button btnPublish;
        /// <summary>
        /// A check box inside the button bar. Its Click handler runs only on user input, because
        /// setting IsChecked from code raises no Click. The same holds for every check box in this
        /// window wired through Click.
        /// </summary>
        internal CheckBox chkSetLock;
        /// <summary>
        /// btnPublishPrint and btnSendEmail follow btnPublish in the bar and have their own Click
        /// handlers.
        /// </summary>
        internal Button btnPublishPrint;
        internal Button btnSendEmail;
        /// <summary>
        /// This is the only bar button with no Click handler wired in InitializeComponent.
        /// </summary>
        internal Button btnClose;
        /// <summary>
        /// Leads the header's form row, followed by btnMargin and btnFormOption; a change of
        /// selection calls cmbForm_SelectionChanged.
        /// </summary>
        internal MjComboBox cmbForm;
        internal Button btnMargin;
        internal Button btnFormOption;
        /// <summary>
        /// Its Click is routed to the handler named chkPrintSeal_SelectionChanged. cmbSealKind,
        /// btnSeal, btnSealView, imgSeal and txtSealSize complete the seal row.
        /// </summary>
        internal CheckBox chkPrintSeal;
        internal MjComboBox cmbSealKind;
        internal Button btnSeal;
        internal Button btnSealView;
        /// <summary>
        /// Written with its full namespace because System.Drawing is also imported and has its own
        /// Image type, so the short name would be ambiguous.
        /// </summary>
        internal System.Windows.Controls.Image imgSeal;
        internal MjNumericBox txtSealSize;
        /// <summary>
        /// This label stands in the header's printer row just before cmbPrinter, not in a tab's
        /// label column.
        /// </summary>
        internal Label cmbPrinter_lb;
        internal MjComboBox cmbPrinter;
        internal Button btnSampleView;
        internal Button btnOutPutSetUp;
        /// <summary>
        /// Last in the printer row, after the sample-view and output-setup buttons; its changes
        /// call cmbForm_email_SelectionChanged.
        /// </summary>
        internal MjComboBox cmbForm_email;
        /// <summary>
        /// The five tab items are added in a fixed order, so any handler that reads SelectedIndex
        /// depends on that sequence.
        /// </summary>
        internal TabControl myTabCtrl;

        /// <summary>
        /// Only the first two tabs are kept as fields; the rest are reached through their grids.
        /// </summary>
        internal TabItem tab1;
        /// <summary>
        /// Receives two columns from SplitColumns: labels in column 0 and option rows in column 1.
        /// </summary>
        internal Grid tab1_g1;
        internal Label lblVatInclude;
        internal Label lblPrintSheetCount;
        internal Label lblSkipPreview;
        internal Label lblPrintA4HalfIssueDate;
        internal Label lblUseNotice;
        internal Label lblLastPageUseNoticeView;
        internal Label lblProjectNameView;
        internal Label lblProjectMail;
        internal Label lblReceiptTitle;
        internal Label lbl42LineDot;
        internal Label lblPrintSlipBigo;
        internal Label lbl1Bankbook;
        internal Label lblSumAmt;
        internal Label lblCustBankBook;
        internal Label lblUnit;
        internal Label lblpnlA4print;
        internal Label lblPrintZeroAmount;
        internal Label lblA4HalfPrintBankBook;
        internal Label lblPepleFishNotice;
        internal Label lblUseWatermark;
        /// <summary>
        /// The first entry of the first tab's options stack, on a line of its own.
        /// </summary>
        internal CheckBox chkVatInclude;
        internal CheckBox chkPrintSlipBigo;
        internal MjComboBox cmbSlipBigo;
        /// <summary>
        /// Items are added as ComboBoxItem objects rather than strings, so code can compare the
        /// selection against these fields by reference instead of by display text.
        /// </summary>
        internal ComboBoxItem cmbSlipCustMemo;
        internal ComboBoxItem cmbSlipCustBigo;
        /// <summary>
        /// TextChanged runs on every edit of the text, not only when focus leaves.
        /// </summary>
        internal MjNumericBox txtPrintSheetCount;
        internal CheckBox chkContinuePrint;
        internal Button btnContinuePrintHelp;
        internal CheckBox chkBankbook;
        /// <summary>
        /// Unlike its neighbours, this is a DevExpress ComboBoxEdit rather than an MjComboBox, so
        /// its selection API is DevExpress's, not Selector's.
        /// </summary>
        internal DevExpress.Xpf.Editors.ComboBoxEdit cmbBankbook2;
        internal Button btnBankbook;
        /// <summary>
        /// Sits last in the bankbook row, after chkBankbook, cmbBankbook2 and btnBankbook.
        /// </summary>
        internal MjComboBox cmbBankbook;
        internal CheckBox chkSkipPreview;
        internal CheckBox chkCustBankBook;
        internal MjComboBox cmbCustBankType;
        /// <summary>
        /// Placed inside the option row after cmbCustBankType rather than in the label column.
        /// </summary>
        internal Label lblPriorityPrint;
        /// <summary>
        /// One row holds the unit text, the four unit buttons, each with its own Click handler, and
        /// chkCurrency_Unit.
        /// </summary>
        internal MjTextBox txtUnit;
        internal Button btnUnitWon;
        internal Button btnUnitDollar;
        internal Button btnUnitEn;
        internal Button btnUnitEmpty;
        internal CheckBox chkCurrency_Unit;
        internal CheckBox chkPrintA4HalfIssueDate;
        /// <summary>
        /// A DockPanel with a single child, so with LastChildFill the combo takes the whole width.
        /// </summary>
        internal DockPanel pnlA4print;
        internal MjComboBox cmbPrintA4HalfPaperUpDown;
        internal CheckBox chkPrintZeroAmount;
        internal CheckBox chkShowZeroAmount;
        internal CheckBox chkPrintZeroQty;
        internal CheckBox chkUseNotice;
        internal Button btnNotice;
        internal CheckBox chkAskPrintNotice;
        internal CheckBox chkLastPageUseNoticeView;
        internal CheckBox chkUseNote;
        /// <summary>
        /// Check box docked left, then the combo; as the last child the combo fills the remaining
        /// width. dpPeplefishNotice and dpReceiptTitle follow the same pattern.
        /// </summary>
        internal DockPanel dpProjectNameView;
        internal CheckBox chkProjectNameView;
        internal MjComboBox cmbProjectNamePoint;
        internal CheckBox chkProjectMail;
        internal DockPanel dpPeplefishNotice;
        internal MjTextBox txtPeplefishNotice;
        internal DockPanel dpReceiptTitle;
        internal Label lblReciptTitleName;
        internal MjTextBox txtReceiptTitle;
        internal CheckBox chkSumAmt;
        internal CheckBox chkSumAmtEach;
        internal CheckBox chkA4HalfPrintBankBook;
        internal CheckBox chk42LineDot;
        internal CheckBox chkUseWatermark;
        internal MjComboBox cmbWatermarkTarget;
        internal Button btnHelpWatermark;

        internal TabItem tab2;
        /// <summary>
        /// Set up exactly as tab1_g1, with sixteen labels in column 0.
        /// </summary>
        internal Grid tab2_g1;
        internal Label lblPrintIssueDate;
        internal Label lblOffice;
        internal Label lblPrintCustCode2;
        internal Label lblchkPrintCustMemoTo;
        internal Label lblPrintFromTel;
        internal Label lblPrintFromCharge;
        internal Label lblPrintToCharge;
        internal Label lblVatTypeView;
        internal Label lblFreeIssueDate;
        internal Label lblPrintDealNum;
        internal Label lblPrintCustMemo;
        internal Label lblPrintCustMemoTo;
        internal Label lblDayoftheweek;
        internal Label lblPrintToTel;
        internal Label lblProjectInfoView;
        internal Label lblCustomerAbbreviation;
        internal CheckBox chkPrintIssueDate;
        internal CheckBox chkPrintIssueDay;
        /// <summary>
        /// Shares a row with dtpFreeIssueDate, the date picker it governs.
        /// </summary>
        internal CheckBox chkFreeIssueDate;
        internal MjDateEdit dtpFreeIssueDate;
        internal MjComboBox cmbOffice;
        internal CheckBox chkLoginOffice;
        internal CheckBox chkPrintDealNum;
        internal CheckBox chkPrintCustCode2;
        /// <summary>
        /// Sits between chkPrintCustCode2 and cmbPrintCustCode2Supplier in one row.
        /// </summary>
        internal MjComboBox cmbPrintCustCode12;
        /// <summary>
        /// Item order here sets each item's index inside cmbPrintCustCode12: cmbPrintCust1 is index
        /// 0 and cmbPrintCuse2 is index 1.
        /// </summary>
        internal ComboBoxItem cmbPrintCust1;
        internal ComboBoxItem cmbPrintCuse2;
        internal MjComboBox cmbPrintCustCode2Supplier;
        internal CheckBox chkPrintCustMemo;
        internal CheckBox chkPrintToTel;
        internal MjComboBox cmbPrintToTel;
        /// <summary>
        /// Its SelectionChanged handler is subscribed only after the four items are in place. The
        /// null-content item at index 3 shows as a blank entry.
        /// </summary>
        internal MjComboBox cmbPrintToTelLoc;
        internal CheckBox chkPrintFromInfo;
        internal CheckBox chkPrintCustMemoTo;
        internal CheckBox chkPrintFromTel;
        internal MjComboBox cmbPrintFromTel;
        /// <summary>
        /// Filled like cmbPrintToTelLoc. The item at index 2 has the same text in both lists, so
        /// the shared position reads alike in either combo.
        /// </summary>
        internal MjComboBox cmbPrintFromTelLoc;
        internal Button btnPrintTelHelp;
        /// <summary>
        /// chkPrintFromCharge and chkPrintToCharge share chkPrintCharge_Click, so that handler runs
        /// for either box. chkPrintAllCharge has its own handler.
        /// </summary>
        internal CheckBox chkPrintFromCharge;
        internal CheckBox chkPrintToCharge;
        internal CheckBox chkPrintAllCharge;
        internal Label lbChargeType;
        internal MjComboBox cmbPrintCharge;
        internal CheckBox chkProjectInfoView;
        internal CheckBox chkProjectAddrView;
        internal CheckBox chkVatTypeView;
        internal CheckBox chkCustomerAbbreviation1;
        internal CheckBox chkCustomerAbbreviation2;
        /// <summary>
        /// Wired to MouseMove, which fires over and over while the pointer moves across the box,
        /// not on a click. The same applies to every control given a MouseMove handler here.
        /// </summary>
        internal CheckBox chkDayoftheweek;

        /// <summary>
        /// There is no TabItem field for this tab, nor for the two that follow; they exist only as
        /// locals in InitializeComponent, so the grid is their only handle.
        /// </summary>
        internal Grid tab3_g1;
        /// <summary>
        /// The thirty-two labels of the third tab go into column 0 in the order declared.
        /// </summary>
        internal Label lblPrintDealSeq;
        internal Label lblPrintBarcode;
        internal Label lblNormLen;
        internal Label lblNormLen2;
        internal Label lblPrintFromNorm;
        internal Label lblPrintNormSideRemarks;
        internal Label lblReturnColor;
        internal Label lblPrintAmount;
        internal Label lblAmountAddVat;
        internal Label lblDcChangeTotal;
        internal Label lblPrintReceive;
        internal Label lblBoxQtyView;
        internal Label lblQtyUint;
        internal Label lblSliptypeView;
        internal Label lblDcRed;
        internal Label lblNormToRcpersalarycode;
        internal Label lblPrintDealdate;
        internal Label lblProdSplitNorm;
        internal Label lblTaxProductMark;
        internal Label lblNormContainStock;
        internal Label lblPrintToNorm;
        internal Label lblPrintSameNorm;
        internal Label lblPrintPrice;
        internal Label lblPrintVatRemarks;
        internal Label lblPrintQntSum;
        internal Label lblColor;
        internal Label lblReceiveDC;
        internal Label lblTwoLn;
        internal Label lblReceiveDealType;
        internal Label lblPrintUnit_Recipt;
        internal Label lblSlipTypeSort;
        internal Label lblPrintUnit;
        internal CheckBox chkPrintDealSeq;
        /// <summary>
        /// One row holds this box, btnPrintDeal and the two all-deal-date boxes.
        /// </summary>
        internal CheckBox chkPrintDealdate;
        internal Button btnPrintDeal;
        internal CheckBox chkAllPntDealdate;
        internal CheckBox chkAllDealdate;
        internal CheckBox chkPrintBarcode;
        /// <summary>
        /// Holds one fixed item, cmbBacodeLabel, at index 0.
        /// </summary>
        internal MjComboBox cmbPrintBarcodeType;
        internal ComboBoxItem cmbBacodeLabel;
        internal MjComboBox cmbPrintBarcodeNo;
        internal CheckBox chkProdSplitNorm;
        /// <summary>
        /// Both norm-length boxes react on LostFocus, so their handlers run once when the user
        /// leaves the box rather than per keystroke.
        /// </summary>
        internal MjTextBox txtNormLen;
        internal MjTextBox txtNormLen2;
        internal CheckBox chkNormContainStock;
        internal CheckBox chkCurrentQtyMinus;
        internal CheckBox chkPrintFromNorm;
        internal CheckBox chkPrintToNorm;
        internal CheckBox chkPrintNormSideRemarks;
        internal CheckBox chkPrintLot;
        internal CheckBox chkPrintSameNorm;
        internal CheckBox chkPrintReturnProduct;
        internal CheckBox chkReturnColor;
        internal MjComboBox cmbReturnColorType;
        internal CheckBox chkPrintPrice;
        internal CheckBox chkPrintAmount;
        /// <summary>
        /// One row holds chkPrintVat, cmbPrintRemarksType and cmbPrevSalePrice. The latter is added
        /// only after the six remark items are filled in.
        /// </summary>
        internal CheckBox chkPrintVat;
        internal MjComboBox cmbPrintRemarksType;
        /// <summary>
        /// Six fixed items are added in this order, so index-based reads of cmbPrintRemarksType
        /// depend on it: cmbiSaleRemarks is 0 and cmbiCustProductBigo is 5.
        /// </summary>
        internal ComboBoxItem cmbiSaleRemarks;
        internal ComboBoxItem cmbiProdRemarks;
        internal ComboBoxItem cmbiLoadLocation;
        internal ComboBoxItem cmbiProjectName;
        internal ComboBoxItem cmbiBarcode;
        internal ComboBoxItem cmbiCustProductBigo;
        internal MjComboBox cmbPrevSalePrice;
        internal CheckBox chkAmountAddVat;
        internal CheckBox chkPriceAddVat;
        internal DockPanel dpPrintVatRemarks;
        internal CheckBox chkPrintVatRemarks;
        internal MjComboBox cmbPrintRemarksType1;
        /// <summary>
        /// The four items of cmbPrintRemarksType1 are added in this order, from cmbUpDown at index
        /// 0 to cmbCustProductBigo at index 3.
        /// </summary>
        internal ComboBoxItem cmbUpDown;
        internal ComboBoxItem cmbRemarkProjectName;
        internal ComboBoxItem cmbCafe24OrderId;
        internal ComboBoxItem cmbCustProductBigo;
        internal CheckBox chkDcChangeTotal;
        internal DockPanel dpPrintQntSum;
        internal CheckBox chkPrintQntSum;
        internal CheckBox chkQntSumZeroView;
        /// <summary>
        /// Its four children dock left by default. As the last child, chkPrintReceiveBigoPoint
        /// takes the remaining width.
        /// </summary>
        internal DockPanel dpPrintReceive;
        internal CheckBox chkPrintReceive;
        internal CheckBox chkPrintReceiveToday;
        internal Button btnPrintReceiveToday;
        internal CheckBox chkPrintReceiveBigoPoint;
        /// <summary>
        /// pceColor is placed directly in the options stack, not in a row with a check box. Its
        /// enabled state therefore depends on whatever code toggles it, not on its position.
        /// </summary>
        internal DevExpress.Xpf.Editors.PopupColorEdit pceColor;
        /// <summary>
        /// Only chkBoxQtyView in this panel has a Click handler.
        /// </summary>
        internal DockPanel dpZeroView;
        internal CheckBox chkBoxQtyView;
        internal CheckBox chkBoxZeroView;
        internal CheckBox chkBowlZeroView;
        internal CheckBox chkPceZeroView;
        internal DockPanel dp_Receive;
        internal CheckBox chkReceiveDC;
        internal CheckBox chkPrintReceiveDealDate;
        /// <summary>
        /// This and the next six check boxes each sit on a line of their own with no event wired
        /// here.
        /// </summary>
        internal CheckBox chkTwoLn;
        internal CheckBox chkQtyUint;
        internal CheckBox chkReceiveDealType;
        internal CheckBox chkSliptypeView;
        internal CheckBox chkPrintUnit_Recipt;
        internal CheckBox chkDcRed;
        internal CheckBox chkSlipTypeSort;
        /// <summary>
        /// Pairs a MouseMove-driven check box with a button that has its own Click handler.
        /// </summary>
        internal CheckBox chkNormToRcpersalarycode;
        internal Button btnNormToRcpersalarycode;
        internal CheckBox chkPrintUnit;
        internal CheckBox chkTaxProductMark;
        internal CheckBox chkUseCustProdName;
        internal Button btnHelpCustProdName;

        /// <summary>
        /// The fourth tab has ten labels in column 0.
        /// </summary>
        internal Grid tab4_g1;
        internal Label lblPrintTotalAmount;
        internal Label lblPrintReceivable;
        internal Label lblAutoCostOffset;
        internal Label lblReceivableType;
        internal Label lblReCal;
        internal Label lblPrintSupplyPriceVat;
        internal Label lblShowLastReceivable;
        internal Label lblReceivableContainReceive;
        internal Label lblPrintPoint;
        internal Label lblSlipBigo;
        internal CheckBox chkPrintTotalAmount;
        internal MjComboBox cmbPrintTotalAmountType;
        internal CheckBox chkPrintSupplyPriceVat;
        /// <summary>
        /// Shares a row with chkPrintBeforeReceivable.
        /// </summary>
        internal CheckBox chkPrintReceivable;
        internal CheckBox chkPrintBeforeReceivable;
        internal DockPanel dpLastReceivable;
        internal CheckBox chkShowLastReceivable;
        internal MjComboBox cmbLastReceivableType;
        internal CheckBox chkAutoCostOffset;
        internal MjComboBox cmbAutoCostOffsetType;
        internal CheckBox chkReceivableContainReceive;
        /// <summary>
        /// Holds only cmbReceivableType, which fills it.
        /// </summary>
        internal DockPanel dpReceivableType;
        internal MjComboBox cmbReceivableType;
        internal CheckBox chkPrintPoint;
        internal CheckBox chkReCal;
        internal CheckBox chkSlipBigo;

        /// <summary>
        /// The fifth tab has a single label, lblBottomFont, beside many option rows.
        /// </summary>
        internal Grid tab5_g1;
        internal Label lblBottomFont;
        internal MjComboBox cmbBankbookFontSize;
        internal CheckBox chkRcptBold;
        /// <summary>
        /// cmbFromFontSize and cmbToFontSize both call cmbFontSize_SelectionChanged.
        /// </summary>
        internal MjComboBox cmbFromFontSize;
        internal MjComboBox cmbToFontSize;
        internal MjComboBox cmbCompSnFontSize;
        internal MjComboBox cmbProdNameFont;
        /// <summary>
        /// btnPriceRef1 and btnPriceRef2 share btnPriceRef_Click, one beside each font combo.
        /// </summary>
        internal Button btnPriceRef1;
        internal MjComboBox cmbPriceAmtFont;
        internal Button btnPriceRef2;
        internal CheckBox chkAutoFontSize;
        internal DockPanel dpBottomFont;
        internal MjComboBox cmbBottomFont;
        internal MjComboBox cmbCustMemoFont;
        internal CheckBox chkSlipBigoFont;
        /// <summary>
        /// Its MouseMove handler is the method named cmbSlipBigoFontt_MouseMove.
        /// </summary>
        internal MjComboBox cmbSlipBigoFont;
        /// <summary>
        /// Two equal star columns: btnPriceClearAll stays in column 0 and btnPriceCheckAll is moved
        /// to column 1.
        /// </summary>
        internal Grid grdPriceSet;
        /// <summary>
        /// Left in the default column 0 of grdPriceSet.
        /// </summary>
        internal Button btnPriceClearAll;
        internal Button btnPriceCheckAll;

        /// <summary>
        /// Builds the whole window tree in code, so the order of the Add calls is the visual order
        /// within each panel. The window-level events are subscribed before any control exists.
        /// That is fine because Loaded and ContentRendered only fire after this method has returned
        /// and the window is shown. The bottom button bar is docked first and the tab control is
        /// added last, so with DockPanel's default LastChildFill the tabs take all remaining space.
        /// Adding another undocked child after myTabCtrl would take that fill away from the tabs.
        /// </summary>
        public void InitializeComponent()
        {
            Loaded += Window_Loaded;
            ContentRendered += Window_ContentRendered;
            Closing += Window_Closing;
            PreviewKeyDown += MdiChildCommon_PreviewKeyDown;

            DockPanel root = new DockPanel();
            Content = root;

            sp1 = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            DockPanel.SetDock(sp1, Dock.Bottom);
            root.Children.Add(sp1);

            btnPublishCancel = Add(sp1, new Button());
            btnPublishCancel.Click += btnPublishCancel_Click;
            btnPublish = Add(sp1, new Button());
            btnPublish.Click += btnPublish_Click;
            chkSetLock = Add(sp1, new CheckBox());
            chkSetLock.Click += chkSetLock_Click;
            btnPublishPrint = Add(sp1, new Button());
            btnPublishPrint.Click += btnPublishPrint_Click;
            btnSendEmail = Add(sp1, new Button());
            btnSendEmail.Click += btnSendEmail_Click;
            btnClose = Add(sp1, new Button());

            StackPanel header = new StackPanel();
            DockPanel.SetDock(header, Dock.Top);
            root.Children.Add(header);

            StackPanel formRow = Row(header);
            cmbForm = Add(formRow, new MjComboBox());
            cmbForm.SelectionChanged += cmbForm_SelectionChanged;
            btnMargin = Add(formRow, new Button());
            btnMargin.Click += btnMargin_Click;
            btnFormOption = Add(formRow, new Button());
            btnFormOption.Click += btnFormOption_Click;

            StackPanel sealRow = Row(header);
            chkPrintSeal = Add(sealRow, new CheckBox());
            chkPrintSeal.Click += chkPrintSeal_SelectionChanged;
            cmbSealKind = Add(sealRow, new MjComboBox());
            cmbSealKind.SelectionChanged += cmbSealKind_SelectionChanged;
            btnSeal = Add(sealRow, new Button());
            btnSeal.Click += btnSeal_Click;
            btnSealView = Add(sealRow, new Button());
            btnSealView.Click += btnSealView_Click;
            imgSeal = Add(sealRow, new System.Windows.Controls.Image());
            txtSealSize = Add(sealRow, new MjNumericBox());

            StackPanel printerRow = Row(header);
            cmbPrinter_lb = Add(printerRow, new Label());
            cmbPrinter = Add(printerRow, new MjComboBox());
            btnSampleView = Add(printerRow, new Button());
            btnSampleView.Click += btnSampleView_Click;
            btnOutPutSetUp = Add(printerRow, new Button());
            btnOutPutSetUp.Click += btnOutPutSetUp_Click;
            cmbForm_email = Add(printerRow, new MjComboBox());
            cmbForm_email.SelectionChanged += cmbForm_email_SelectionChanged;

            myTabCtrl = new TabControl();
            root.Children.Add(myTabCtrl);
            myTabCtrl.SelectionChanged += myTabCtrl_SelectionChanged;

            StackPanel labels;
            StackPanel options;
            StackPanel row;

            // 기본 탭
            tab1 = new TabItem();
            myTabCtrl.Items.Add(tab1);
            tab1_g1 = new Grid();
            tab1.Content = tab1_g1;
            SplitColumns(tab1_g1, out labels, out options);

            lblVatInclude = Add(labels, new Label());
            lblPrintSheetCount = Add(labels, new Label());
            lblSkipPreview = Add(labels, new Label());
            lblPrintA4HalfIssueDate = Add(labels, new Label());
            lblUseNotice = Add(labels, new Label());
            lblLastPageUseNoticeView = Add(labels, new Label());
            lblProjectNameView = Add(labels, new Label());
            lblProjectMail = Add(labels, new Label());
            lblReceiptTitle = Add(labels, new Label());
            lbl42LineDot = Add(labels, new Label());
            lblPrintSlipBigo = Add(labels, new Label());
            lbl1Bankbook = Add(labels, new Label());
            lblSumAmt = Add(labels, new Label());
            lblCustBankBook = Add(labels, new Label());
            lblUnit = Add(labels, new Label());
            lblpnlA4print = Add(labels, new Label());
            lblPrintZeroAmount = Add(labels, new Label());
            lblA4HalfPrintBankBook = Add(labels, new Label());
            lblPepleFishNotice = Add(labels, new Label());
            lblUseWatermark = Add(labels, new Label());

            chkVatInclude = Add(options, new CheckBox());

            row = Row(options);
            chkPrintSlipBigo = Add(row, new CheckBox());
            chkPrintSlipBigo.Click += chkPrintSlipBigo_Click;
            cmbSlipBigo = Add(row, new MjComboBox());
            cmbSlipCustMemo = new ComboBoxItem();
            cmbSlipBigo.Items.Add(cmbSlipCustMemo);
            cmbSlipCustBigo = new ComboBoxItem();
            cmbSlipBigo.Items.Add(cmbSlipCustBigo);

            row = Row(options);
            txtPrintSheetCount = Add(row, new MjNumericBox());
            txtPrintSheetCount.TextChanged += txtPrintSheetCount_TextChanged;
            chkContinuePrint = Add(row, new CheckBox());
            btnContinuePrintHelp = Add(row, new Button());
            btnContinuePrintHelp.Click += btnContinuePrintHelp_Click;

            row = Row(options);
            chkBankbook = Add(row, new CheckBox());
            chkBankbook.Click += chkBankbook_Click;
            cmbBankbook2 = Add(row, new DevExpress.Xpf.Editors.ComboBoxEdit());
            btnBankbook = Add(row, new Button());
            btnBankbook.Click += btnBankbook_Click;
            cmbBankbook = Add(row, new MjComboBox());

            chkSkipPreview = Add(options, new CheckBox());

            row = Row(options);
            chkCustBankBook = Add(row, new CheckBox());
            chkCustBankBook.Click += chkCustBankBook_Click;
            cmbCustBankType = Add(row, new MjComboBox());
            lblPriorityPrint = Add(row, new Label());

            row = Row(options);
            txtUnit = Add(row, new MjTextBox());
            btnUnitWon = Add(row, new Button());
            btnUnitWon.Click += btnUnitWon_Click;
            btnUnitDollar = Add(row, new Button());
            btnUnitDollar.Click += btnUnitDollar_Click;
            btnUnitEn = Add(row, new Button());
            btnUnitEn.Click += btnUnitEn_Click;
            btnUnitEmpty = Add(row, new Button());
            btnUnitEmpty.Click += btnUnitEmpty_Click;
            chkCurrency_Unit = Add(row, new CheckBox());
            chkCurrency_Unit.Click += chkCurrency_Unit_Click;

            chkPrintA4HalfIssueDate = Add(options, new CheckBox());

            pnlA4print = Add(options, new DockPanel());
            cmbPrintA4HalfPaperUpDown = Add(pnlA4print, new MjComboBox());

            row = Row(options);
            chkPrintZeroAmount = Add(row, new CheckBox());
            chkPrintZeroAmount.Click += chkPrintZeroAmount_Click;
            chkShowZeroAmount = Add(row, new CheckBox());
            chkShowZeroAmount.Click += chkShowZeroAmount_Click;
            chkPrintZeroQty = Add(row, new CheckBox());

            row = Row(options);
            chkUseNotice = Add(row, new CheckBox());
            chkUseNotice.Click += chkUseNotice_Click;
            btnNotice = Add(row, new Button());
            btnNotice.Click += btnNotice_Click;
            chkAskPrintNotice = Add(row, new CheckBox());

            chkLastPageUseNoticeView = Add(options, new CheckBox());
            chkUseNote = Add(options, new CheckBox());

            dpProjectNameView = Add(options, new DockPanel());
            chkProjectNameView = Add(dpProjectNameView, new CheckBox());
            chkProjectNameView.Click += chkProjectNameView_Click;
            cmbProjectNamePoint = Add(dpProjectNameView, new MjComboBox());

            chkProjectMail = Add(options, new CheckBox());

            dpPeplefishNotice = Add(options, new DockPanel());
            txtPeplefishNotice = Add(dpPeplefishNotice, new MjTextBox());

            dpReceiptTitle = Add(options, new DockPanel());
            lblReciptTitleName = Add(dpReceiptTitle, new Label());
            txtReceiptTitle = Add(dpReceiptTitle, new MjTextBox());

            row = Row(options);
            chkSumAmt = Add(row, new CheckBox());
            chkSumAmt.Click += chkSumAmt_Click;
            chkSumAmtEach = Add(row, new CheckBox());

            chkA4HalfPrintBankBook = Add(options, new CheckBox());
            chk42LineDot = Add(options, new CheckBox());

            row = Row(options);
            chkUseWatermark = Add(row, new CheckBox());
            cmbWatermarkTarget = Add(row, new MjComboBox());
            btnHelpWatermark = Add(row, new Button());
            btnHelpWatermark.Click += btnHelpWatermark_Click;

            // 거래처 탭
            tab2 = new TabItem();
            myTabCtrl.Items.Add(tab2);
            tab2_g1 = new Grid();
            tab2.Content = tab2_g1;
            SplitColumns(tab2_g1, out labels, out options);

            lblPrintIssueDate = Add(labels, new Label());
            lblOffice = Add(labels, new Label());
            lblPrintCustCode2 = Add(labels, new Label());
            lblchkPrintCustMemoTo = Add(labels, new Label());
            lblPrintFromTel = Add(labels, new Label());
            lblPrintFromCharge = Add(labels, new Label());
            lblPrintToCharge = Add(labels, new Label());
            lblVatTypeView = Add(labels, new Label());
            lblFreeIssueDate = Add(labels, new Label());
            lblPrintDealNum = Add(labels, new Label());
            lblPrintCustMemo = Add(labels, new Label());
            lblPrintCustMemoTo = Add(labels, new Label());
            lblDayoftheweek = Add(labels, new Label());
            lblPrintToTel = Add(labels, new Label());
            lblProjectInfoView = Add(labels, new Label());
            lblCustomerAbbreviation = Add(labels, new Label());

            row = Row(options);
            chkPrintIssueDate = Add(row, new CheckBox());
            chkPrintIssueDate.Click += chkPrintIssueDate_Click;
            chkPrintIssueDay = Add(row, new CheckBox());

            row = Row(options);
            chkFreeIssueDate = Add(row, new CheckBox());
            chkFreeIssueDate.Click += chkFreeIssueDate_Click;
            dtpFreeIssueDate = Add(row, new MjDateEdit());

            row = Row(options);
            cmbOffice = Add(row, new MjComboBox());
            chkLoginOffice = Add(row, new CheckBox());
            chkLoginOffice.Click += chkLoginOffice_Click;

            chkPrintDealNum = Add(options, new CheckBox());

            row = Row(options);
            chkPrintCustCode2 = Add(row, new CheckBox());
            chkPrintCustCode2.Click += chkPrintCustCode2_Click;
            cmbPrintCustCode12 = Add(row, new MjComboBox());
            cmbPrintCust1 = new ComboBoxItem();
            cmbPrintCustCode12.Items.Add(cmbPrintCust1);
            cmbPrintCuse2 = new ComboBoxItem();
            cmbPrintCustCode12.Items.Add(cmbPrintCuse2);
            cmbPrintCustCode2Supplier = Add(row, new MjComboBox());

            chkPrintCustMemo = Add(options, new CheckBox());

            row = Row(options);
            chkPrintToTel = Add(row, new CheckBox());
            chkPrintToTel.Click += chkPrintToTel_Click;
            cmbPrintToTel = Add(row, new MjComboBox());
            cmbPrintToTelLoc = Add(row, new MjComboBox());
            // the four positions the option rules switch on, 0-2 named as the print names them, 3 (no phone) without a text
            foreach (string loc in new[] { "ToTelLeft", "ToTelRight", "ToTelLeftFromTelRight", null })
                cmbPrintToTelLoc.Items.Add(new ComboBoxItem { Content = loc });
            cmbPrintToTelLoc.SelectionChanged += cmbPrintToTelLoc_SelectionChanged;

            chkPrintFromInfo = Add(options, new CheckBox());
            chkPrintCustMemoTo = Add(options, new CheckBox());

            row = Row(options);
            chkPrintFromTel = Add(row, new CheckBox());
            chkPrintFromTel.Click += chkPrintFromTel_Click;
            cmbPrintFromTel = Add(row, new MjComboBox());
            cmbPrintFromTelLoc = Add(row, new MjComboBox());
            foreach (string loc in new[] { "FromTelLeft", "FromTelRight", "ToTelLeftFromTelRight", null })
                cmbPrintFromTelLoc.Items.Add(new ComboBoxItem { Content = loc });
            cmbPrintFromTelLoc.SelectionChanged += cmbPrintFromTelLoc_SelectionChanged;
            btnPrintTelHelp = Add(row, new Button());
            btnPrintTelHelp.Click += btnPrintTelHelp_Click;

            row = Row(options);
            chkPrintFromCharge = Add(row, new CheckBox());
            chkPrintFromCharge.Click += chkPrintCharge_Click;
            chkPrintToCharge = Add(row, new CheckBox());
            chkPrintToCharge.Click += chkPrintCharge_Click;
            chkPrintAllCharge = Add(row, new CheckBox());
            chkPrintAllCharge.Click += chkPrintAllCharge_Click;
            lbChargeType = Add(row, new Label());
            cmbPrintCharge = Add(row, new MjComboBox());

            row = Row(options);
            chkProjectInfoView = Add(row, new CheckBox());
            chkProjectInfoView.Click += chkProjectInfoView_Click;
            chkProjectAddrView = Add(row, new CheckBox());
            chkProjectAddrView.Click += chkProjectAddrView_Click;

            chkVatTypeView = Add(options, new CheckBox());

            row = Row(options);
            chkCustomerAbbreviation1 = Add(row, new CheckBox());
            chkCustomerAbbreviation2 = Add(row, new CheckBox());

            chkDayoftheweek = Add(options, new CheckBox());
            chkDayoftheweek.MouseMove += chkDayoftheweek_MouseMove;

            // 품목 탭
            TabItem tab3 = new TabItem();
            myTabCtrl.Items.Add(tab3);
            tab3_g1 = new Grid();
            tab3.Content = tab3_g1;
            SplitColumns(tab3_g1, out labels, out options);

            lblPrintDealSeq = Add(labels, new Label());
            lblPrintBarcode = Add(labels, new Label());
            lblNormLen = Add(labels, new Label());
            lblNormLen2 = Add(labels, new Label());
            lblPrintFromNorm = Add(labels, new Label());
            lblPrintNormSideRemarks = Add(labels, new Label());
            lblReturnColor = Add(labels, new Label());
            lblPrintAmount = Add(labels, new Label());
            lblAmountAddVat = Add(labels, new Label());
            lblDcChangeTotal = Add(labels, new Label());
            lblPrintReceive = Add(labels, new Label());
            lblBoxQtyView = Add(labels, new Label());
            lblQtyUint = Add(labels, new Label());
            lblSliptypeView = Add(labels, new Label());
            lblDcRed = Add(labels, new Label());
            lblNormToRcpersalarycode = Add(labels, new Label());
            lblPrintDealdate = Add(labels, new Label());
            lblProdSplitNorm = Add(labels, new Label());
            lblTaxProductMark = Add(labels, new Label());
            lblNormContainStock = Add(labels, new Label());
            lblPrintToNorm = Add(labels, new Label());
            lblPrintSameNorm = Add(labels, new Label());
            lblPrintPrice = Add(labels, new Label());
            lblPrintVatRemarks = Add(labels, new Label());
            lblPrintQntSum = Add(labels, new Label());
            lblColor = Add(labels, new Label());
            lblReceiveDC = Add(labels, new Label());
            lblTwoLn = Add(labels, new Label());
            lblReceiveDealType = Add(labels, new Label());
            lblPrintUnit_Recipt = Add(labels, new Label());
            lblSlipTypeSort = Add(labels, new Label());
            lblPrintUnit = Add(labels, new Label());

            chkPrintDealSeq = Add(options, new CheckBox());

            row = Row(options);
            chkPrintDealdate = Add(row, new CheckBox());
            chkPrintDealdate.Click += chkPrintDealdate_Click;
            btnPrintDeal = Add(row, new Button());
            btnPrintDeal.Click += btnPrintDeal_Click;
            chkAllPntDealdate = Add(row, new CheckBox());
            chkAllDealdate = Add(row, new CheckBox());

            row = Row(options);
            chkPrintBarcode = Add(row, new CheckBox());
            chkPrintBarcode.Click += chkPrintBarcode_Click;
            cmbPrintBarcodeType = Add(row, new MjComboBox());
            cmbPrintBarcodeType.SelectionChanged += cmbPrintBarcodeType_SelectionChanged;
            cmbBacodeLabel = new ComboBoxItem();
            cmbPrintBarcodeType.Items.Add(cmbBacodeLabel);
            cmbPrintBarcodeNo = Add(row, new MjComboBox());

            chkProdSplitNorm = Add(options, new CheckBox());
            chkProdSplitNorm.Click += chkProdSplitNorm_Click;

            txtNormLen = Add(options, new MjTextBox());
            txtNormLen.LostFocus += txtNormLen_LostFocus;
            txtNormLen2 = Add(options, new MjTextBox());
            txtNormLen2.LostFocus += txtNormLen2_LostFocus;

            row = Row(options);
            chkNormContainStock = Add(row, new CheckBox());
            chkCurrentQtyMinus = Add(row, new CheckBox());

            chkPrintFromNorm = Add(options, new CheckBox());
            chkPrintToNorm = Add(options, new CheckBox());

            row = Row(options);
            chkPrintNormSideRemarks = Add(row, new CheckBox());
            chkPrintLot = Add(row, new CheckBox());

            chkPrintSameNorm = Add(options, new CheckBox());
            chkPrintSameNorm.Click += chkPrintSameNorm_Click;
            chkPrintReturnProduct = Add(options, new CheckBox());

            row = Row(options);
            chkReturnColor = Add(row, new CheckBox());
            chkReturnColor.Click += chkReturnColor_Click;
            cmbReturnColorType = Add(row, new MjComboBox());
            cmbReturnColorType.MouseMove += cmbReturnColorType_MouseMove;

            chkPrintPrice = Add(options, new CheckBox());
            chkPrintAmount = Add(options, new CheckBox());
            chkPrintAmount.Click += chkPrintAmount_Click;

            row = Row(options);
            chkPrintVat = Add(row, new CheckBox());
            chkPrintVat.Click += chkPrintVat_Click;
            cmbPrintRemarksType = Add(row, new MjComboBox());
            cmbPrintRemarksType.SelectionChanged += cmbPrintRemarksType_SelectionChanged;
            cmbiSaleRemarks = new ComboBoxItem();
            cmbPrintRemarksType.Items.Add(cmbiSaleRemarks);
            cmbiProdRemarks = new ComboBoxItem();
            cmbPrintRemarksType.Items.Add(cmbiProdRemarks);
            cmbiLoadLocation = new ComboBoxItem();
            cmbPrintRemarksType.Items.Add(cmbiLoadLocation);
            cmbiProjectName = new ComboBoxItem();
            cmbPrintRemarksType.Items.Add(cmbiProjectName);
            cmbiBarcode = new ComboBoxItem();
            cmbPrintRemarksType.Items.Add(cmbiBarcode);
            cmbiCustProductBigo = new ComboBoxItem();
            cmbPrintRemarksType.Items.Add(cmbiCustProductBigo);
            cmbPrevSalePrice = Add(row, new MjComboBox());

            row = Row(options);
            chkAmountAddVat = Add(row, new CheckBox());
            chkPriceAddVat = Add(row, new CheckBox());

            dpPrintVatRemarks = Add(options, new DockPanel());
            chkPrintVatRemarks = Add(dpPrintVatRemarks, new CheckBox());
            chkPrintVatRemarks.Click += chkPrintVatRemarks_Click;
            cmbPrintRemarksType1 = Add(dpPrintVatRemarks, new MjComboBox());
            cmbPrintRemarksType1.SelectionChanged += cmbPrintRemarksType1_SelectionChanged;
            cmbUpDown = new ComboBoxItem();
            cmbPrintRemarksType1.Items.Add(cmbUpDown);
            cmbRemarkProjectName = new ComboBoxItem();
            cmbPrintRemarksType1.Items.Add(cmbRemarkProjectName);
            cmbCafe24OrderId = new ComboBoxItem();
            cmbPrintRemarksType1.Items.Add(cmbCafe24OrderId);
            cmbCustProductBigo = new ComboBoxItem();
            cmbPrintRemarksType1.Items.Add(cmbCustProductBigo);

            chkDcChangeTotal = Add(options, new CheckBox());

            dpPrintQntSum = Add(options, new DockPanel());
            chkPrintQntSum = Add(dpPrintQntSum, new CheckBox());
            chkPrintQntSum.Click += chkPrintQntSum_Click;
            chkQntSumZeroView = Add(dpPrintQntSum, new CheckBox());

            dpPrintReceive = Add(options, new DockPanel());
            chkPrintReceive = Add(dpPrintReceive, new CheckBox());
            chkPrintReceive.Click += chkPrintReceive_Click;
            chkPrintReceiveToday = Add(dpPrintReceive, new CheckBox());
            btnPrintReceiveToday = Add(dpPrintReceive, new Button());
            btnPrintReceiveToday.Click += btnPrintReceiveToday_Click;
            chkPrintReceiveBigoPoint = Add(dpPrintReceive, new CheckBox());

            pceColor = Add(options, new DevExpress.Xpf.Editors.PopupColorEdit());

            dpZeroView = Add(options, new DockPanel());
            chkBoxQtyView = Add(dpZeroView, new CheckBox());
            chkBoxQtyView.Click += chkBoxQtyView_Click;
            chkBoxZeroView = Add(dpZeroView, new CheckBox());
            chkBowlZeroView = Add(dpZeroView, new CheckBox());
            chkPceZeroView = Add(dpZeroView, new CheckBox());

            dp_Receive = Add(options, new DockPanel());
            chkReceiveDC = Add(dp_Receive, new CheckBox());
            chkPrintReceiveDealDate = Add(dp_Receive, new CheckBox());

            chkTwoLn = Add(options, new CheckBox());
            chkQtyUint = Add(options, new CheckBox());
            chkReceiveDealType = Add(options, new CheckBox());
            chkSliptypeView = Add(options, new CheckBox());
            chkPrintUnit_Recipt = Add(options, new CheckBox());
            chkDcRed = Add(options, new CheckBox());
            chkSlipTypeSort = Add(options, new CheckBox());

            row = Row(options);
            chkNormToRcpersalarycode = Add(row, new CheckBox());
            chkNormToRcpersalarycode.MouseMove += chkNormToRcpersalarycode_MouseMove;
            btnNormToRcpersalarycode = Add(row, new Button());
            btnNormToRcpersalarycode.Click += btnNormToRcpersalarycode_Click;

            chkPrintUnit = Add(options, new CheckBox());
            chkPrintUnit.MouseMove += chkPrintUnit_MouseMove;
            chkTaxProductMark = Add(options, new CheckBox());
            chkTaxProductMark.MouseMove += chkTaxProductMark_MouseMove;

            row = Row(options);
            chkUseCustProdName = Add(row, new CheckBox());
            btnHelpCustProdName = Add(row, new Button());
            btnHelpCustProdName.Click += btnHelpCustProdName_Click;

            // 합계 탭
            TabItem tab4 = new TabItem();
            myTabCtrl.Items.Add(tab4);
            tab4_g1 = new Grid();
            tab4.Content = tab4_g1;
            SplitColumns(tab4_g1, out labels, out options);

            lblPrintTotalAmount = Add(labels, new Label());
            lblPrintReceivable = Add(labels, new Label());
            lblAutoCostOffset = Add(labels, new Label());
            lblReceivableType = Add(labels, new Label());
            lblReCal = Add(labels, new Label());
            lblPrintSupplyPriceVat = Add(labels, new Label());
            lblShowLastReceivable = Add(labels, new Label());
            lblReceivableContainReceive = Add(labels, new Label());
            lblPrintPoint = Add(labels, new Label());
            lblSlipBigo = Add(labels, new Label());

            row = Row(options);
            chkPrintTotalAmount = Add(row, new CheckBox());
            chkPrintTotalAmount.Click += chkPrintTotalAmount_Click;
            cmbPrintTotalAmountType = Add(row, new MjComboBox());

            chkPrintSupplyPriceVat = Add(options, new CheckBox());

            row = Row(options);
            chkPrintReceivable = Add(row, new CheckBox());
            chkPrintReceivable.Click += chkPrintReceivable_Click;
            chkPrintBeforeReceivable = Add(row, new CheckBox());

            dpLastReceivable = Add(options, new DockPanel());
            chkShowLastReceivable = Add(dpLastReceivable, new CheckBox());
            chkShowLastReceivable.Click += chkShowLastReceivable_Click;
            cmbLastReceivableType = Add(dpLastReceivable, new MjComboBox());

            row = Row(options);
            chkAutoCostOffset = Add(row, new CheckBox());
            chkAutoCostOffset.Click += chkAutoCostOffset_Click;
            cmbAutoCostOffsetType = Add(row, new MjComboBox());

            chkReceivableContainReceive = Add(options, new CheckBox());

            dpReceivableType = Add(options, new DockPanel());
            cmbReceivableType = Add(dpReceivableType, new MjComboBox());

            chkPrintPoint = Add(options, new CheckBox());
            chkReCal = Add(options, new CheckBox());
            chkSlipBigo = Add(options, new CheckBox());

            // 글꼴 탭
            TabItem tab5 = new TabItem();
            myTabCtrl.Items.Add(tab5);
            tab5_g1 = new Grid();
            tab5.Content = tab5_g1;
            SplitColumns(tab5_g1, out labels, out options);

            lblBottomFont = Add(labels, new Label());

            cmbBankbookFontSize = Add(options, new MjComboBox());
            chkRcptBold = Add(options, new CheckBox());

            cmbFromFontSize = Add(options, new MjComboBox());
            cmbFromFontSize.SelectionChanged += cmbFontSize_SelectionChanged;
            cmbToFontSize = Add(options, new MjComboBox());
            cmbToFontSize.SelectionChanged += cmbFontSize_SelectionChanged;
            cmbCompSnFontSize = Add(options, new MjComboBox());
            cmbCompSnFontSize.SelectionChanged += cmbCompSnFontSize_SelectionChanged;

            row = Row(options);
            cmbProdNameFont = Add(row, new MjComboBox());
            cmbProdNameFont.SelectionChanged += cmbProdNameFont_SelectionChanged;
            btnPriceRef1 = Add(row, new Button());
            btnPriceRef1.Click += btnPriceRef_Click;

            row = Row(options);
            cmbPriceAmtFont = Add(row, new MjComboBox());
            cmbPriceAmtFont.SelectionChanged += cmbPriceAmtFont_SelectionChanged;
            btnPriceRef2 = Add(row, new Button());
            btnPriceRef2.Click += btnPriceRef_Click;

            chkAutoFontSize = Add(options, new CheckBox());
            chkAutoFontSize.MouseMove += chkAutoFontSize_MouseMove;

            dpBottomFont = Add(options, new DockPanel());
            cmbBottomFont = Add(dpBottomFont, new MjComboBox());
            cmbBottomFont.SelectionChanged += cmbBottomFont_SelectionChanged;

            cmbCustMemoFont = Add(options, new MjComboBox());
            cmbCustMemoFont.MouseMove += cmbCustMemoFont_MouseMove;

            row = Row(options);
            chkSlipBigoFont = Add(row, new CheckBox());
            chkSlipBigoFont.Click += chkSlipBigoFont_Click;
            cmbSlipBigoFont = Add(row, new MjComboBox());
            cmbSlipBigoFont.MouseMove += cmbSlipBigoFontt_MouseMove;

            grdPriceSet = Add(options, new Grid());
            grdPriceSet.ColumnDefinitions.Add(new ColumnDefinition());
            grdPriceSet.ColumnDefinitions.Add(new ColumnDefinition());
            btnPriceClearAll = Add(grdPriceSet, new Button());
            btnPriceClearAll.Click += btnPriceClearAll_Click;
            btnPriceCheckAll = Add(grdPriceSet, new Button());
            Grid.SetColumn(btnPriceCheckAll, 1);
            btnPriceCheckAll.Click += btnPriceCheckAll_Click;
        }

        /// <summary>
        /// Returns the child with its own static type, so a caller can assign the field and wire
        /// its events in one statement. WPF throws InvalidOperationException if the child already
        /// has a logical parent, so each element may pass through here only once.
        /// </summary>
        private static T Add<T>(Panel parent, T child) where T : UIElement
        {
            parent.Children.Add(child);
            // Hands back the same instance it attached, so the field and the panel's child are one
            // object.
            return child;
        }

        /// <summary>
        /// A horizontal StackPanel for controls that belong on one line, such as a check box
        /// followed by its combo box and help button.
        /// </summary>
        private static StackPanel Row(Panel parent)
        {
            // The row is attached to its parent before any control goes into it. Later Add calls
            // into the row set its left-to-right order.
            return Add(parent, new StackPanel { Orientation = Orientation.Horizontal });
        }

        /// <summary>
        /// Gives a tab two columns. Column 0 is Auto-sized to its widest label and column 1 is
        /// star-sized, taking the rest of the width. The two stacks share no row definitions, so a
        /// label lines up with its option only through matching order and equal heights.
        /// </summary>
        private static void SplitColumns(Grid grid, out StackPanel labels, out StackPanel options)
        {
            // The second ColumnDefinition keeps the default width of one star.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            labels = new StackPanel();
            options = new StackPanel();
            // Only the options stack needs an explicit column; the labels stack stays in the
            // default column 0.
            Grid.SetColumn(options, 1);
            // The grid has no row definitions, so both stacks sit in row 0, each in its own
            // column.
            grid.Children.Add(labels);
            grid.Children.Add(options);
        }
    }
}
