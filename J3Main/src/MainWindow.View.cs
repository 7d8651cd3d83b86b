/*
 * Builds the main window's whole interface in code. InitializeComponent maximizes the window,
 * hooks the window events and fills a root DockPanel with the menu bar, the logo strip, the
 * toolbar, the status bar and the work area; each piece is created by its own Build method before
 * it is docked. BuildMainMenu fills the bar through AddMenuItem and AddSeparator, keeping every
 * entry in an internal field and wiring most of them to Click handlers. NameMenuItems runs last,
 * after every field is set. It names each MenuItem and Separator field and registers it in the
 * window's name scope, gives it a default Header, and collapses or disables the entries listed in
 * HiddenMenuItems and DisabledMenuItems.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Docking;

namespace J3Main
{
    public partial class MainWindow : Window
    {
        #region 화면 구성 요소
        /// <summary>
        /// Every field in this region is null until InitializeComponent has run the Build methods,
        /// so code that runs earlier must not use them. They are internal, so other types in the
        /// assembly can reach them directly.
        /// </summary>
        internal Menu mainMenu;

        /// <summary>
        /// mnuBaseRoot is the first top-level entry on the menu bar, and every other field on this
        /// line is one of its direct children, added in this order as the first 22 rows of that
        /// menu. mnuCustomerManage2, both Jh entries, mnuProdQuick, mnuOfficeXProdctFee,
        /// mnuCustomerProductBigoManageUC and mnuRenlevikStockBeginManage start collapsed because
        /// HiddenMenuItems names them.
        /// </summary>
        internal MenuItem mnuBaseRoot, mnuOfficeManage, mnuOfficeXOfficeManageUC, mnuEmployeeManage, mnuStoreHouseManage,
            mnuCustomerManage, mnuCustomerManage2, mnuProdManage, mnuJhProductImportQuirkUC, mnuJhProductQtyQuirkUC,
            mnuProdQuick, mnuAuthoritySetManage, mnuOfficeXProdct, mnuOfficeXProdctCategory, mnuOfficeXProdctFee,
            mnuCustomerXProdct, mnuCustomerXProdctCategory, mnuCustomerXProdctPname, mnuOfficeXStorehouseXProduct,
            mnuCustomerProductBigoManageUC, mnuStockBeginManage, mnuRenlevikStockBeginManage, mnuProductOCopyWindow;

        /// <summary>
        /// mnuPriceManageRoot is a submenu inside mnuBaseRoot with no Click handler, and the twelve
        /// other fields here are its children. Only mnuEventPriceManage is in HiddenMenuItems, so
        /// by default the submenu opens with eleven rows.
        /// </summary>
        internal MenuItem mnuPriceManageRoot, mnuMultiPriceManage, mnuEventPriceManage, mnuSpecialpriceBuyingManage,
            mnuSpecialpriceSellingManage, mnuSpecialpriceImportManage, mnuChangeSpecialPriceBuyingWindow,
            mnuChangeSpecialPriceSellingWindow, mnuSpecialpriceProductBuyingManage, mnuSpecialpriceProductSellingManage,
            mnuPriceFluctuation, mnuSpecialPriceReportBuyingManage, mnuSpecialPriceReportSellingManage;

        /// <summary>
        /// mnuDCManageRoot is the second submenu of mnuBaseRoot, added right after the price
        /// submenu, and holds the ten fields that follow it. Its last child, mnuSaleDcBatchManage,
        /// starts collapsed.
        /// </summary>
        internal MenuItem mnuDCManageRoot, mnuProductCategoryDcManage, mnuChangeCateDCWindow, mnuSpecialDcBuyingManage,
            mnuSpecialDcSellingManage, mnuSpecialDcProductBuyingManage, mnuSpecialDcProductSellingManage,
            mnuSpecialDcReportBuyingManage, mnuSpecialDcReportSellingManage, mnuBundleDisCountManage, mnuSaleDcBatchManage;

        /// <summary>
        /// Separators of the base menu. sep_Han_Base sits just before mnuHanBaseRoot and is
        /// collapsed along with it. ProjectManageSeperator follows mnuProjectManage and sepSecurity
        /// follows mnuSecurityManage, and NameMenuItems leaves both of those visible.
        /// </summary>
        internal Separator sep_Han_Base, ProjectManageSeperator, sepSecurity;

        /// <summary>
        /// mnuHanBaseRoot is a collapsed submenu of mnuBaseRoot, and the next three fields are its
        /// children. From mnuCustPriceCondition to mnuLoginOtherID the fields are direct children
        /// of mnuBaseRoot again, shown below all three submenus.
        /// </summary>
        internal MenuItem mnuHanBaseRoot, mnuHanOrderPolicyManageUC, mnuHanOrderEventManageUC, mnuHanOrderScheduleManageUC,
            mnuCustPriceCondition, mnuBankbookManage, mnuCreditCardManage, mnuBillnoteManage, mnuSerialManage,
            mnuExpirationdateManage, mnuSearchExpirationdate, mnuStockRaisingManage, mnuStockRaisingHistory,
            mnuProjectManage, mnuBarCodePrintManage, mnuPdaDataSendReceive, mnuCustProdInterestCopyUC,
            mnuBatchCustProdInterestUC, mnuUsedOrdersManageUC, mnuSecurityManage, mnuOptions,
            mnuLoginPasswdChangeWindow, mnuLoginOtherID;

        /// <summary>
        /// mnuBuyRoot is the second top-level menu, and the rest of this line are its direct
        /// children, placed above the buy report and pay report submenus. mnuRecvPayImport2 and
        /// mnuCompReceAmt start collapsed, so twelve of these fourteen rows show by default.
        /// </summary>
        internal MenuItem mnuBuyRoot, mnuBuyManage, mnuBuySave, mnuBuyChangePriceWindow, mnuBuyChangeProductWindow,
            mnuBuyProductWasteManageUC, mnuPaySave, mnuBuyImport, mnuRecvPayImport2, mnuBuyTaxManage, mnuBuyImmdTaxManage,
            mnuBuyTaxReport, mnuTaxReportTotal_Buy, mnuHomeTaxReport_Buy, mnuCompReceAmt;

        /// <summary>
        /// mnuBuyReportRoot is a submenu of mnuBuyRoot, and the other eight fields here are its
        /// children. None of them is in HiddenMenuItems.
        /// </summary>
        internal MenuItem mnuBuyReportRoot, mnuBuyTypeReport, mnuBuyCustomerLedgerReport, mnuBuyCustomerBalanceReport,
            mnuBuyCustomerFinalBalanceReport, mnuBuyCustomerLedgerInformality, mnuBuyAnalysisGraph,
            mnuMonthTermBuyReport, mnuBuyProductSetReport;

        /// <summary>
        /// mnuPayReportRoot is the second buy submenu, holding mnuPayReport and
        /// mnuBuyBillnoteReport. The two bankbook transfer fields are direct children of mnuBuyRoot
        /// added after both submenus, and both start collapsed.
        /// </summary>
        internal MenuItem mnuPayReportRoot, mnuPayReport, mnuBuyBillnoteReport, mnuBankbookTransferSaveUC,
            mnuBankbookTransferAdminSaveUC;

        /// <summary>
        /// mnuSaleRoot is the third top-level menu, and every other field here is its direct child,
        /// in this order. The eight entries from mnuBatchSaleDelWebLinkWindow to
        /// mnuMelsaviaDeliveryListManageUC start collapsed. So do mnuSaleInspectionManage,
        /// mnuOpenMarketSaleImport, mnuRecvPayImport, mnuSaleTaxBatchManage and the two Renlevik
        /// entries.
        /// </summary>
        internal MenuItem mnuSaleRoot, mnuEstimateSave, mnuSaleManage, mnuSaleSave, mnuBatchSaleDelWebLinkWindow,
            mnuSaleInvoiceOutputManageUC, mnuZalletraSaleDeilCalManageUC, mnuZalletraSaleInvoiceOutPutManageUC,
            mnuZalletraSaleDeliveryListManageUC, mnuGarmelinSalePinkingManageUC, mnuIxradexDeliveryListManageUC,
            mnuMelsaviaDeliveryListManageUC, mnuBrinelixShipMentListManageUC, mnuLorsarixPinkingOrderReportUC,
            mnuLorsarixStockShortageReportUC, mnuSaleRequestUC, mnuSaleInspectionManage, mnuSaleChangePriceWindow,
            mnuSaleChangeProductWindow, mnuProductWasteManageUC, mnuRecvSave, mnuRecvPaySlipManage, mnuSaleImport,
            mnuOpenMarketSaleImport, mnuRecvPayImport, mnuASListSave, mnuReceiptPrint, mnuBillPrint, mnuSaleTaxManage,
            mnuSaleTaxBatchManage, mnuReceiveTaxManage, mnuSaleImmdTaxManage, mnuSaleTaxReport, mnuTaxReportTotal_Sale,
            mnuRenlevikStdCdInfoService, mnuRenlevikManage, mnuETaxV3Manage, mnuHomeTaxReport_Sale;

        /// <summary>
        /// Separators from several menus: sep_Pos in the sale menu before the POS rows, sprPoint in
        /// the sale report submenu, spProjectCustomerBalanceReportUC in the combined report menu
        /// and sep_stay in the mnuBramezaRoot menu. Only sep_Pos is absent from HiddenMenuItems.
        /// </summary>
        internal Separator sep_Pos, sprPoint, spProjectCustomerBalanceReportUC, sep_stay;

        /// <summary>
        /// POS rows, direct children of mnuSaleRoot placed after sep_Pos and above the sale report
        /// submenu. The last two start collapsed.
        /// </summary>
        internal MenuItem mnuPOSSelfWindow, mnuPOSWindow, mnuPOSReportWindow, mnuPOSCustomerChangeUC, mnuPOSMoneyReportUC;

        /// <summary>
        /// mnuSaleReportRoot is a submenu of mnuSaleRoot, and the rest of these fields are its
        /// children. mnuCustom14596Report starts collapsed, and so does every entry added after
        /// mnuSaleProductSetReport, so by default the submenu ends there.
        /// </summary>
        internal MenuItem mnuSaleReportRoot, mnuSaleTypeReport, mnuCustom14596Report, mnuSaleCustomerLedgerReport,
            mnuSaleCustomerBalanceReport, mnuSaleCustomerFinalBalanceReport, mnuSaleCustomerLedgerInformality,
            mnuSaleAnalysisGraph, mnuMonthTermSaleReport, mnuProductReleaseReport, mnuProductCustomerReport,
            mnuNonDealCustomerReport, mnuSaleProductSetReport, mnuSaleMonthlyReport, mnuAllalorDailySalesGraph,
            mnuPointReport, mnuDistributionHistoryReport, mnuReceivableTrackingUC, mnuVehicleManageUC, mnuSearchSerial;

        /// <summary>
        /// mnuRecvReportRoot is the last submenu of mnuSaleRoot and holds the receipt report and
        /// the sale bill note report.
        /// </summary>
        internal MenuItem mnuRecvReportRoot, mnuRecvReport, mnuSaleBillnoteReport;

        /// <summary>
        /// mnuCombineReportRoot is the fourth top-level menu and holds the other fields here
        /// directly. mnuSaleBuyTotalReport and mnuProjectCustomerBalanceReportUC start collapsed,
        /// so by default mnuDailySumReport heads the list.
        /// </summary>
        internal MenuItem mnuCombineReportRoot, mnuSaleBuyTotalReport, mnuDailySumReport, mnuDailyWeeklyReport,
            mnuFundAccountsReport, mnuCashTellerReport, mnuCashBookTotalReport, mnuBankStatementReport,
            mnuBuySaleCombineReport, mnuProfitReport, mnuCustLastPriceReport, mnuNonDealProductReport,
            mnuProjectCustomerBalanceReportUC, mnuASDetailReportUC;

        /// <summary>
        /// mnuBramezaRoot is a top-level menu listed in HiddenMenuItems. The whole menu, with its
        /// thirteen children, stays off the bar until the root is made visible.
        /// </summary>
        internal MenuItem mnuBramezaRoot, mnuBramezaInvoiceManageUC, mnuBramezaPackQtyChangeManageUC, mnuPalletCodeManageUC,
            mnuPalletReportUC, mnuBramezaSaleOrdImport, mnuBramezaSaleImport, mnuBramezaSaleUpdateImport,
            mnuBramezaOpenMarketReportUC, mnuBramezaProdReturnRateUC, mnuBramezaLinkageCustSyncUC, mnuBramezaProdSimilarUC,
            mnuBramezaSaleStayImportUC, mnuBramezaSaleInvoiceProdWtAddProdManageUC;

        /// <summary>
        /// mnuOrderRoot is a top-level menu, and the other 31 fields here are its direct children
        /// in this order. Fourteen of them are in HiddenMenuItems, among them the Sollazo, Golden
        /// and PeldeZo entries, the door and frame order rows and both order type reports.
        /// </summary>
        internal MenuItem mnuOrderRoot, mnuSaleOrderSave, mnuSollazoOrderManageUC, mnuGoldenOrdInvoiceOutputManageUC,
            mnuGoldenOrdDeilCalManageUC, mnuGoldenInspectionManageUC, mnuPeldeZoOrderManageUC, mnuSaleOrderSave_Door,
            mnuSaleOrderSave_Frame, mnuOrderInvoiceOutputManageUC, mnuSaleOrdCopyManageUC, mnuSoUnpaidEditManageUC,
            mnuSaleOrderImport, mnuOrderChangePriceWindow_Sale, mnuSaleOrderDaily, mnuSaleOrderProduct,
            mnuSaleOrdMakeReport, mnuBuyOrderSave, mnuBuyOrderSave_Foreign, mnuBuyOrderImport,
            mnuOrderChangePriceWindow_Buy, mnuBuyOrderDaily, mnuBuyOrderProduct, mnuOrderBalance, mnuSaleOrderRemaining,
            mnuShipAskOrdListManageUC, mnuBuyOrderLIstReportUC, mnuSaleOrderLIstReportUC, mnuOrderBuyReportUC,
            mnuOrderNoticeManageUC, mnuBuySaleOrderTypeReportUC_BUY, mnuBuySaleOrderTypeReportUC_SALE;

        /// <summary>
        /// Separators of the order menu, placed before the order type reports, the chat order
        /// submenu and the Han order submenu. All three are in HiddenMenuItems, like the rows they
        /// introduce.
        /// </summary>
        internal Separator stSaleOrderTypeReportUC, sep_Weblink_Order, sep_Han_Order;

        /// <summary>
        /// mnuWeblinkOrderRoot is a submenu of mnuOrderRoot with three chat entries. The root
        /// starts collapsed, so by default none of them can be opened from the menu.
        /// </summary>
        internal MenuItem mnuWeblinkOrderRoot, mnuChatSessionManageUC, mnuChatOrderReviewUC, mnuChatOrderReportUC;

        /// <summary>
        /// mnuHanOrderRoot is the last submenu of mnuOrderRoot, and the ten fields after it are its
        /// children. The root is collapsed at start.
        /// </summary>
        internal MenuItem mnuHanOrderRoot, mnuHanShipApprovalManageUC, mnuHanShipDistributionManageUC,
            mnuHanOrderListReportUC, mnuHanOrdHouseHoldManageUC, mnuHanOrdHouseHoldAdminManageUC, mnuHanSaleRtnManageUC,
            mnuHanHeadOrderManageUC, mnuHanHeadOrderListReportUC, mnuHanOrderInspectionManageUC, mnuHanSaleRtnUC;

        /// <summary>
        /// mnuStockRoot is a top-level menu, and the other fields here are its direct children,
        /// starting with mnuProdManage_dalvazo. Collapsed at start: the two Renlevik entries,
        /// mnuGoldenStockCheckUserManageUC, the expiration and MjLot edit and report entries, and
        /// mnuAllalorCostChangeReportUC.
        /// </summary>
        internal MenuItem mnuStockRoot, mnuProdManage_dalvazo, mnuStockMove, mnuStockMovePlan, mnuStockMoveImport,
            mnuStockMoveReceipt, mnuStockCheck, mnuRenlevikStockCheck, mnuRenlevikStockManage, mnuGoldenStockCheckUserManageUC,
            mnuExpriationStockEditManageUC, mnuMjLotStockEditManageUC, mnuStockCheckImport, mnuStockDaily,
            mnuStockFinal, mnuGoldenStockFinal, mnuExpriationStockReportUC, mnuMjLotStockReportUC, mnuStockToday,
            mnuProductIO, mnuStockSafe, mnuAllalorCostChangeReportUC, mnuStockTypeList;

        /// <summary>
        /// Stock menu separators: one right after mnuProdManage_dalvazo and SeparatorJego just
        /// before mnuStockTypeList. Neither is in HiddenMenuItems.
        /// </summary>
        internal Separator mnuProdManage_dalvazo_Separator, SeparatorJego;

        /// <summary>
        /// mnuAcntRoot is a top-level menu. Its first child, mnuAcntBaseRoot, is a submenu holding
        /// the ten fields from mnuAcntManage to mnuAmaranth10. From mnuAcntBookManage on, the
        /// fields are direct children of mnuAcntRoot. Only mnuAmaranth10 starts collapsed.
        /// </summary>
        internal MenuItem mnuAcntRoot, mnuAcntBaseRoot, mnuAcntManage, mnuAcntYearlyBs, mnuAcntYearlyIs, mnuAcntYearlyCust,
            mnuAcntYearlyRe, mnuAcntYearlyMc, mnuAcntClosing, mnuAcntEarnings, mnuAcntBoltup, mnuAmaranth10,
            mnuAcntBookManage, mnuAcntBookSave, mnuAcntBookImport, mnuAcntDailyBalanceSheet, mnuAcntMonthlyBalanceSheet,
            mnuAcntAccountLedger, mnuAcntCustomerLedger, mnuAcntGeneralLedger, mnuAcntCashTeller,
            mnuAcntTotalTrialBalance, mnuAcntBalanceSheet, mnuAcntIncomeStatement, mnuAcntManufacturingCostSheet;

        /// <summary>
        /// mnuMakeRoot is a top-level menu in HiddenMenuItems. mnuBomManageRoot is its first child
        /// and holds three BOM rows, and the rest hang directly on mnuMakeRoot. None of them can be
        /// reached from the bar while the root is collapsed.
        /// </summary>
        internal MenuItem mnuMakeRoot, mnuBomManageRoot, mnuJeongBomListManage, mnuYeoBomListManage, mnuBaseBomSymbolNoUC,
            mnuMakeProcessInfoManage, mnuMakeLineInfoManage, mnuMakeMapManage, mnuMakeProdPathManage,
            mnuMakeRequestManage, mnuMakeConfirmManage, mnuMakePlanManage, mnuJeongMakeOrdManage, mnuMakeProdBuyPlan,
            mnuMakeProdDispense, mnuJeongMakeOrdResultManage, mnuMesLinkManageUC, mnuMakeSlipManage_NORMAL,
            mnuJeongMakeOutOrdManage, mnuJeongMakeOutOrdResultManage, mnuMakeSlipManage_OUT, mnuYeoMakeOrdManage,
            mnuMakeYeoSlipManage_NORMAL, mnuYeoMakeOutOrdManage, mnuMakeYeoSlipManage_OUT, mnuMakeProcessReportUC,
            mnuMakeProductReportUC, mnuMakeProductPriceReportUC, mnuMakeMonthProductReportUC,
            mnuMakeMaterialUsageReportUC, mnuJeongMakeOrdStoreHouseReport, mnuYeoMakeOrdStoreHouseReport;

        /// <summary>
        /// mnuProdBritetia is a separate top-level root, also collapsed at start, with the thirteen
        /// fields after it as its children.
        /// </summary>
        internal MenuItem mnuProdBritetia, mnuBomListUC, mnuEquipManage, mnuProdPlanUC, mnuProdResultEditUC, mnuProdPlanReportUC,
            mnuProdOrderReportUC, mnuProdResultReportUC, mnuProdMakeListMReportUC, mnuProdMakeListLotReportUC,
            mnuMakePackManageUC, mnuBritetiaProdPrintManageUC, mnuBritetiaStockMoveManageUC, mnuMakeDashboardReportUC;

        /// <summary>
        /// mnuBuyAnimalTrace is the top-level root of this group, not a row inside it, and its four
        /// children follow it. The root is in HiddenMenuItems.
        /// </summary>
        internal MenuItem mnuBuyAnimalTrace, mnuBuyAnimalTraceManageUC, mnuSaleAnimalTraceManageUC, mnuAnimalStockReportUC,
            mnuAnimalStockEditManageUC;

        /// <summary>
        /// Two top-level WMS roots. mnuWMSRoot is visible and holds only mnuStorehouseRacksManage.
        /// mnuWMSRootNew starts collapsed and holds the eight fields after it.
        /// </summary>
        internal MenuItem mnuWMSRoot, mnuStorehouseRacksManage, mnuWMSRootNew, mnuWmsRackManage, mnuWmsRackCaseManage,
            mnuWmsEnBloc, mnuWmsAutoOrdListReport, mnuWmsBuyOrderCheckManage, mnuWmsBuyOrderLoadManage,
            mnuWmsSaleOrderOutManage, mnuWmsSaleOrderPackingManage;

        /// <summary>
        /// mnuBelnenorRoot is a top-level menu that starts collapsed and holds the seven fields
        /// after it.
        /// </summary>
        internal MenuItem mnuBelnenorRoot, mnuAcceptanceCheckManage, mnuMakeOrdBelnenorDoorManageUC,
            mnuMakeOrdBelnenorResultDoorManageUC, mnuMakeOrdBelnenorFrameManageUC, mnuMakeOrdBelnenorResultFrameManageUC,
            mnuMakeSlipBelnenorManage_NORMAL, mnuMakeOrdBelnenorReleaseList;

        /// <summary>
        /// mnuToolRoot is a top-level menu, and every other field here is its direct child.
        /// Collapsed at start: mnuExpirDate, mnuCopyCustomer, mnuUserLog,
        /// mnuWelrarioNoticeBoardManage, mnuBramezaOptimizeManage, mnuCallHistoryReportUC and
        /// mnuASManagement.
        /// </summary>
        internal MenuItem mnuToolRoot, mnuBankAccountLink, mnuCardBuyReportLink, mnuCardSaleReportLink, mnuOCRReport,
            mnuCashBookSave, mnuPointCharge, mnuSendMessage, mnuSchedules, mnuWeeklyPlanUC, mnuDataRepair,
            mnuClosingBooks, mnuDataBoltUp, mnuProfitCalc, mnuDataClear, mnuDataClearPart, mnuEditedLog, mnuExpirDate,
            mnuCopyCustomer, mnuUserLog, mnuDataBackUp, mnuDataRestore, mnuOffLine, mnuOffLineStart, mnuNewVerUpdate,
            mnuRequest, mnuUseAfter, mnuHomepage, mnuVideoLecture, mnuAsFileUpload, mnuWelrarioNoticeBoardManage,
            mnuBramezaOptimizeManage, mnuCallHistoryReportUC, mnuKbTransResultReportUC, mnuKbTransferWindow,
            mnuASManagement;

        /// <summary>
        /// Separators of the tool menu. None of them is in HiddenMenuItems, so all six draw by
        /// default.
        /// </summary>
        internal Separator mnuBankAccountLinkLine, mnuOCRLine, mnuCardReportLinkLine, mnuPointChargeLine, sep_Off,
            sep_AsFileUpload;

        /// <summary>
        /// mnuMallManageRoot is a top-level menu. Its children include several nested roots, each
        /// holding the fields that follow it up to the next root or direct row.
        /// mnuAllalorOutManageRoot is nested one level deeper, inside mnuAllalorManageRoot. All
        /// four names in DisabledMenuItems are on these lines.
        /// </summary>
        internal MenuItem mnuMallManageRoot, mnuShopMallManageUC, mnuOpenMarketLiteManage, mnuShopLinkerRoot,
            mnuSLinkerProdcutManage, mnuSLinkerOrderManage, mnuMjOpenMarketManage, mnuGodo5ManageRoot,
            mnuGodo5ProdcutManageUC, mnuGodo5OrderManageUC, mnuGodo5InvoiceOutputManageUC, mnuAllalorManageRoot,
            mnuAllalorOutManageRoot, mnuAllalorOrderPinkingManageUC, mnuAllalorOrderPickingConFirmManageUC,
            mnuCafe24ManageRoot, mnuCafe24ProductManageUC, mnuCafe24OrderManageUC, mnuCafe24InvoiceOutputManageUC,
            mnuPlayAutoManageRoot, mnuPlayAutoProductManageUC, mnuPlayAutoOrderManageUC, mnuPlayAuto20ManageRoot,
            mnuPlayAuto20ProductManageUC, mnuPlayAuto20OrderManageUC, mnuBramezaSaleDeilCalManageUC,
            mnuBramezaSaleInvoiceOutPutManageUC, mnuBramezaSaleDeliveryListManageUC, mnuBrinelixManageRoot, mnuBrinelixCustManageUC,
            mnuBrinelixOrderManageUC;

        /// <summary>
        /// mnuRegRoot is the second-to-last top-level menu and holds the other fields here
        /// directly. The exception is mnuClose, a top-level item of its own that is added last on
        /// the bar. mnuRegPosWindow starts collapsed.
        /// </summary>
        internal MenuItem mnuRegRoot, mnuRegBaseWindow, mnuRegNetWorkWindow, mnuRegNetWorkManageWindow, mnuRegPdaWindow,
            mnuRegPosWindow, mnuRegAcntWindow, mnuLoginFree, mnuRemote, mnuRequest2, mnuBuyPaper, mnuRequestFunc, mnuHR,
            mnuClose;

        /// <summary>
        /// Separators of the registration menu, placed after mnuRegBaseWindow, after
        /// mnuRegNetWorkManageWindow and after mnuRegPdaWindow. All three start visible.
        /// </summary>
        internal Separator sep_RegBase, sep_RegNetWork, sep_RegPda;

        /// <summary>
        /// The horizontal strip that InitializeComponent docks just under the menu bar.
        /// BuildLogoPanel makes the controls declared below its children, from left to right.
        /// </summary>
        internal StackPanel spLogo;
        /// <summary>
        /// Holds two items, the strings False and True. No SelectedIndex is set, so nothing is
        /// selected at start and SelectedIndex is -1.
        /// </summary>
        internal ComboBox cmbCidTestType;
        /// <summary>
        /// An empty Grid placed between the combo box and the text box. The code here gives it no
        /// children and no size.
        /// </summary>
        internal Grid gdAxLGUBASEOPENAPI;
        internal TextBox txtSeeIDTelNum;
        internal Button btnSeeIDTest;
        /// <summary>
        /// Neither image gets a Source here. An Image with no Source measures to zero, so both take
        /// no width in the strip until a source is assigned.
        /// </summary>
        internal Image imgLogo;
        internal TextBlock txtCompanyName;
        internal Image imgClient;

        /// <summary>
        /// Docked to the bottom after statusBar has been docked there, so the toolbar sits directly
        /// above the status bar.
        /// </summary>
        internal ToolBar mainToolBar;
        /// <summary>
        /// Fully qualified because StatusBar is in System.Windows.Controls.Primitives, a namespace
        /// this file does not import.
        /// </summary>
        internal System.Windows.Controls.Primitives.StatusBar statusBar;
        /// <summary>
        /// Status texts, shown left to right in this order. None is given Text here, so each stays
        /// empty until assigned.
        /// </summary>
        internal TextBlock txtHost, txtDbUser, txtLoginID, txtLoginName, txtLicenseNum, txtUlimit;
        /// <summary>
        /// Because this is a Separator field, NameMenuItems names it and registers it in the
        /// window's name scope as well, even though it sits in the status bar rather than a menu.
        /// </summary>
        internal Separator sepPCName;
        internal TextBlock txtPCName, txtOffLineStatus;

        /// <summary>
        /// Holds expLeftMenu on its left edge and dockManager in the rest of its space.
        /// </summary>
        internal DockPanel dockPanel;
        internal Expander expLeftMenu;
        internal Button btnMenuOption;
        internal CheckBox chkHiddenMenuView;
        /// <summary>
        /// The tree of the left menu. BuildWorkArea adds no items to it.
        /// </summary>
        internal TreeView trvMenu;
        /// <summary>
        /// DevExpress docking root. Its left press, right press and DockItemClosed events are
        /// handled by this window's dockManager_ handlers.
        /// </summary>
        internal DockLayoutManager dockManager;
        /// <summary>
        /// The single brush that serves as dockManager.Background. Changing its properties changes
        /// the background without reassigning it.
        /// </summary>
        internal ImageBrush imgBrush;

        /// <summary>
        /// Rows of the dockManager context menu. They are MenuItem fields, so NameMenuItems also
        /// names them, registers them and gives them name Headers, although they are not part of
        /// mainMenu.
        /// </summary>
        internal MenuItem mnuImageTile, mnuImageNone, mnuImageChange, mnuImageClear, mnuImageNomal, mnuImageColorChange,
            mnuImageNomalColor, mnuImageMenuClose;
        #endregion

        //화면 구성
        public void InitializeComponent()
        {
            WindowState = WindowState.Maximized;
            Loaded += Window_Loaded;
            ContentRendered += Window_ContentRendered;
            Closing += Window_Closing;
            Activated += Window_Activated;
            PreviewKeyDown += Window_PreviewKeyDown;
            SizeChanged += Window_SizeChanged;

            DockPanel layoutRoot = new DockPanel();
            Content = layoutRoot;

            mainMenu = new Menu();
            DockPanel.SetDock(mainMenu, Dock.Top);
            layoutRoot.Children.Add(mainMenu);
            BuildMainMenu();

            BuildLogoPanel();
            DockPanel.SetDock(spLogo, Dock.Top);
            layoutRoot.Children.Add(spLogo);

            BuildStatusBar();
            DockPanel.SetDock(statusBar, Dock.Bottom);
            layoutRoot.Children.Add(statusBar);
            DockPanel.SetDock(mainToolBar, Dock.Bottom);
            layoutRoot.Children.Add(mainToolBar);

            BuildWorkArea();
            layoutRoot.Children.Add(dockPanel);
            NameMenuItems();
        }

        /// <summary>
        /// Menu items and separators the code only ever shows (under an add-on or an option), so they
        /// start hidden, and the menu items it only ever enables, so they start disabled.
        /// </summary>
        private static readonly string[] HiddenMenuItems =
        {
            "mnuASManagement", "mnuAllalorCostChangeReportUC", "mnuAllalorDailySalesGraph", "mnuAllalorManageRoot",
            "mnuAmaranth10", "mnuAnimalStockEditManageUC", "mnuAnimalStockReportUC", "mnuBankbookTransferAdminSaveUC",
            "mnuBankbookTransferSaveUC", "mnuBatchSaleDelWebLinkWindow", "mnuBelnenorRoot", "mnuBramezaOptimizeManage",
            "mnuBramezaRoot", "mnuBramezaSaleDeilCalManageUC", "mnuBramezaSaleDeliveryListManageUC",
            "mnuBramezaSaleInvoiceOutPutManageUC", "mnuBramezaSaleStayImportUC", "mnuBuyAnimalTrace",
            "mnuBuyOrderSave_Foreign", "mnuBuySaleOrderTypeReportUC_BUY", "mnuBuySaleOrderTypeReportUC_SALE",
            "mnuCafe24ManageRoot", "mnuCallHistoryReportUC", "mnuCompReceAmt", "mnuCopyCustomer",
            "mnuCustom14596Report", "mnuCustomerManage2", "mnuCustomerProductBigoManageUC",
            "mnuDistributionHistoryReport", "mnuEventPriceManage", "mnuExpirDate", "mnuExpirationdateManage",
            "mnuExpriationStockEditManageUC", "mnuExpriationStockReportUC", "mnuGarmelinSalePinkingManageUC",
            "mnuGodo5ManageRoot", "mnuGoldenInspectionManageUC", "mnuGoldenOrdDeilCalManageUC",
            "mnuGoldenOrdInvoiceOutputManageUC", "mnuGoldenStockCheckUserManageUC", "mnuHanBaseRoot",
            "mnuHanOrderRoot", "mnuIxradexDeliveryListManageUC", "mnuJhProductImportQuirkUC", "mnuJhProductQtyQuirkUC",
            "mnuMakeRoot", "mnuMelsaviaDeliveryListManageUC", "mnuMjLotStockEditManageUC", "mnuMjLotStockReportUC",
            "mnuOfficeXProdctFee", "mnuOpenMarketSaleImport", "mnuOrderInvoiceOutputManageUC",
            "mnuPOSCustomerChangeUC", "mnuPOSMoneyReportUC", "mnuPeldeZoOrderManageUC", "mnuPointReport",
            "mnuProdBritetia", "mnuProdQuick", "mnuProjectCustomerBalanceReportUC", "mnuReceivableTrackingUC",
            "mnuRecvPayImport", "mnuRecvPayImport2", "mnuRegPosWindow", "mnuRenlevikManage",
            "mnuRenlevikStdCdInfoService", "mnuRenlevikStockBeginManage", "mnuRenlevikStockCheck",
            "mnuRenlevikStockManage", "mnuSLinkerOrderManage", "mnuSLinkerProdcutManage", "mnuSaleBuyTotalReport",
            "mnuSaleDcBatchManage", "mnuSaleInspectionManage", "mnuSaleInvoiceOutputManageUC", "mnuSaleMonthlyReport",
            "mnuSaleOrdCopyManageUC", "mnuSaleOrdMakeReport", "mnuSaleOrderSave_Door", "mnuSaleOrderSave_Frame",
            "mnuSaleTaxBatchManage", "mnuSearchExpirationdate", "mnuSearchSerial", "mnuSerialManage",
            "mnuShipAskOrdListManageUC", "mnuShopLinkerRoot", "mnuShopMallManageUC", "mnuSollazoOrderManageUC",
            "mnuStockRaisingHistory", "mnuStockRaisingManage", "mnuUserLog", "mnuVehicleManageUC", "mnuWMSRootNew",
            "mnuWeblinkOrderRoot", "mnuWelrarioNoticeBoardManage", "mnuWmsAutoOrdListReport",
            "mnuZalletraSaleDeilCalManageUC", "mnuZalletraSaleDeliveryListManageUC",
            "mnuZalletraSaleInvoiceOutPutManageUC", "sep_Han_Base", "sep_Han_Order", "sep_Weblink_Order", "sep_stay",
            "spProjectCustomerBalanceReportUC", "sprPoint", "stSaleOrderTypeReportUC"
        };
        /// <summary>
        /// Names in this list stay visible but greyed out. A disabled MenuItem raises no Click, and
        /// a disabled root such as mnuShopLinkerRoot does not open its submenu. mnuShopMallManageUC
        /// and mnuShopLinkerRoot are also in HiddenMenuItems, so for them the setting matters only
        /// once they are shown.
        /// </summary>
        private static readonly string[] DisabledMenuItems =
        {
            "mnuShopMallManageUC", "mnuOpenMarketLiteManage", "mnuShopLinkerRoot", "mnuMjOpenMarketManage"
        };

        /// <summary>
        /// The rest of MainWindow finds the menu items by name (FindName for the toolbar, the tree menu and the
        /// start screens) and shows their Header, so each MenuItem and Separator field is named after itself
        /// and registered in the window's name scope. The menu texts are not in the sources: an item without
        /// a Header shows its name.
        /// </summary>
        private void NameMenuItems()
        {
            // Attaches a fresh, empty NameScope to the window and replaces any scope it had. Each
            // run registers into an empty scope, so running the method again never meets
            // RegisterName's duplicate-name exception. Context menu rows and status bar separators
            // are registered in this scope too, so FindName on the window reaches them even though
            // they are outside the window's visual tree.
            NameScope.SetNameScope(this, new NameScope());
            // Instance together with NonPublic takes in the internal and private instance fields.
            // The order in which the fields come back does not matter, because each one is handled
            // on its own.
            foreach (FieldInfo field in typeof(MainWindow).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                // as yields null both for a field that holds some other kind of object and for a
                // field still null because its Build method never ran.
                FrameworkElement element = field.GetValue(this) as FrameworkElement;
                // A null element fails both is tests, so unassigned fields are skipped.
                // TextBlocks, Buttons and the other non-menu controls are skipped the same way.
                if (!(element is MenuItem) && !(element is Separator))
                    continue;
                // The element's Name and its registered key are both the field name, e.g.
                // mnuBuyRoot. Renaming a field therefore also changes the string that FindName
                // must be given.
                element.Name = field.Name;
                // RegisterName throws if a name is already in the scope. Field names in one class
                // are unique, and the scope was just emptied, so each name is registered once.
                RegisterName(field.Name, element);
                // Only a null Header is replaced, so a Header assigned earlier is kept. Example:
                // mnuBuyRoot is built without a Header, so the menu bar shows the text mnuBuyRoot.
                if (element is MenuItem item && item.Header == null)
                    item.Header = field.Name;
                // Array.IndexOf compares whole strings exactly, case included. A list entry
                // spelled differently from its field matches nothing, and that element stays
                // visible. Collapsing a root also hides everything under it: collapsing
                // mnuMakeRoot removes the whole production menu from the bar.
                if (Array.IndexOf(HiddenMenuItems, field.Name) >= 0)
                    element.Visibility = Visibility.Collapsed;
                // Checked separately from the hidden list. Example: mnuOpenMarketLiteManage is
                // only in DisabledMenuItems, so it shows greyed. mnuShopMallManageUC is in both
                // lists, so it is collapsed and disabled.
                if (Array.IndexOf(DisabledMenuItems, field.Name) >= 0)
                    element.IsEnabled = false;
            }
        }

        /// <summary>
        /// Overload for submenu roots. They get no Click handler and only open their children.
        /// </summary>
        private static MenuItem AddMenuItem(ItemsControl parent)
        {
            // Passing null lets the two-argument overload skip the subscription, so a root only
            // opens its children.
            return AddMenuItem(parent, null);
        }

        /// <summary>
        /// Each call appends to the end of parent.Items, so the order of the calls is the order
        /// shown on screen. Menu, MenuItem and ContextMenu all derive from ItemsControl, so one
        /// helper serves all three. A null click just leaves the item without a handler.
        /// </summary>
        private static MenuItem AddMenuItem(ItemsControl parent, RoutedEventHandler click)
        {
            // Every call makes a new item. An element can have only one logical parent, so reusing
            // an existing item under a second parent would throw.
            MenuItem item = new MenuItem();
            // Click += hands the handler to AddHandler, which throws ArgumentNullException for a
            // null handler. That is why roots built with a null click must skip this line.
            if (click != null)
                item.Click += click;
            // parent takes the item as its logical child. Items.Add throws if the parent has an
            // ItemsSource; no parent built in this file sets one.
            parent.Items.Add(item);
            // Returned so the caller can store it in a field, since NameMenuItems only sees items
            // that were stored in fields.
            return item;
        }

        /// <summary>
        /// The separator lands at the current end, between the item added just before it and the
        /// one added just after. Moving either call moves the line. It is returned so the caller
        /// can keep it in a field.
        /// </summary>
        private static Separator AddSeparator(ItemsControl parent)
        {
            // A new Separator on every call, for the same single-parent reason as the menu items.
            Separator separator = new Separator();
            // Inside a menu the separator draws as a horizontal line between the neighboring rows.
            parent.Items.Add(separator);
            return separator;
        }

        #region 메뉴
        /// <summary>
        /// mainMenu must already exist; InitializeComponent creates it before calling this method.
        /// Top-level roots go onto the menu bar in the order they appear below, so moving a block
        /// moves that menu on the bar.
        /// </summary>
        private void BuildMainMenu()
        {
            //기초
            mnuBaseRoot = AddMenuItem(mainMenu);
            // First direct child of mnuBaseRoot. Every call from here to mnuProductOCopyWindow
            // appends straight to mnuBaseRoot, in this order.
            mnuOfficeManage = AddMenuItem(mnuBaseRoot, mnuOfficeManage_Click);
            mnuOfficeXOfficeManageUC = AddMenuItem(mnuBaseRoot, mnuOfficeXOfficeManageUC_Click);
            mnuEmployeeManage = AddMenuItem(mnuBaseRoot, mnuEmployeeManage_Click);
            mnuStoreHouseManage = AddMenuItem(mnuBaseRoot, mnuStoreHouseManage_Click);
            mnuCustomerManage = AddMenuItem(mnuBaseRoot, mnuCustomerManage_Click);
            // The handler's name does not start with this field's name, so a search for
            // mnuCustomerManage2 will not find it. The row starts collapsed.
            mnuCustomerManage2 = AddMenuItem(mnuBaseRoot, CustomersManage2UC_Click);
            mnuProdManage = AddMenuItem(mnuBaseRoot, mnuProdManage_Click);
            // This row and the next start collapsed, so by default mnuProdManage is followed
            // directly by mnuProdQuick's slot, which is collapsed too.
            mnuJhProductImportQuirkUC = AddMenuItem(mnuBaseRoot, mnuJhProductImportQuirkUC_Click);
            mnuJhProductQtyQuirkUC = AddMenuItem(mnuBaseRoot, mnuJhProductQtyQuirkUC_Click);
            // Collapsed at start, so by default mnuAuthoritySetManage comes right after
            // mnuProdManage.
            mnuProdQuick = AddMenuItem(mnuBaseRoot, mnuProdQuick_Click);
            mnuAuthoritySetManage = AddMenuItem(mnuBaseRoot, mnuAuthoritySetManage_Click);
            mnuOfficeXProdct = AddMenuItem(mnuBaseRoot, mnuOfficeXProdct_Click);
            mnuOfficeXProdctCategory = AddMenuItem(mnuBaseRoot, mnuOfficeXProdctCategory_Click);
            // Collapsed at start, unlike the other mnuOfficeXProdct entries around it.
            mnuOfficeXProdctFee = AddMenuItem(mnuBaseRoot, mnuOfficeXProdctFee_Click);
            mnuCustomerXProdct = AddMenuItem(mnuBaseRoot, mnuCustomerXProdct_Click);
            mnuCustomerXProdctCategory = AddMenuItem(mnuBaseRoot, mnuCustomerXProdctCategory_Click);
            mnuCustomerXProdctPname = AddMenuItem(mnuBaseRoot, mnuCustomerXProdctPname_Click);
            mnuOfficeXStorehouseXProduct = AddMenuItem(mnuBaseRoot, mnuOfficeXStorehouseXProduct_Click);
            // Collapsed at start.
            mnuCustomerProductBigoManageUC = AddMenuItem(mnuBaseRoot, mnuCustomerProductBigoManageUC_Click);
            mnuStockBeginManage = AddMenuItem(mnuBaseRoot, mnuStockBeginManage_Click);
            // Collapsed at start, while mnuStockBeginManage above it stays visible.
            mnuRenlevikStockBeginManage = AddMenuItem(mnuBaseRoot, mnuRenlevikStockBeginManage_Click);
            // Last row of the first group. The next call opens the price submenu below this row.
            mnuProductOCopyWindow = AddMenuItem(mnuBaseRoot, mnuProductOCopyWindow_Click);

            // This submenu is appended after the 22 items above, so it shows below them in the
            // base menu, not at the top.
            mnuPriceManageRoot = AddMenuItem(mnuBaseRoot);
            // First child of the price submenu. Each later call with mnuPriceManageRoot as parent
            // adds a row below the previous one.
            mnuMultiPriceManage = AddMenuItem(mnuPriceManageRoot, mnuMultiPriceManage_Click);
            // The only price row in HiddenMenuItems.
            mnuEventPriceManage = AddMenuItem(mnuPriceManageRoot, mnuEventPriceManage_Click);
            mnuSpecialpriceBuyingManage = AddMenuItem(mnuPriceManageRoot, mnuSpecialpriceBuyingManage_Click);
            mnuSpecialpriceSellingManage = AddMenuItem(mnuPriceManageRoot, mnuSpecialpriceSellingManage_Click);
            mnuSpecialpriceImportManage = AddMenuItem(mnuPriceManageRoot, mnuSpecialpriceImportManage_Click);
            mnuChangeSpecialPriceBuyingWindow = AddMenuItem(mnuPriceManageRoot, mnuChangeSpecialPriceBuyingWindow_Click);
            mnuChangeSpecialPriceSellingWindow = AddMenuItem(mnuPriceManageRoot, mnuChangeSpecialPriceSellingWindow_Click);
            mnuSpecialpriceProductBuyingManage = AddMenuItem(mnuPriceManageRoot, mnuSpecialpriceProductBuyingManage_Click);
            mnuSpecialpriceProductSellingManage = AddMenuItem(mnuPriceManageRoot, mnuSpecialpriceProductSellingManage_Click);
            mnuPriceFluctuation = AddMenuItem(mnuPriceManageRoot, mnuPriceFluctuation_Click);
            mnuSpecialPriceReportBuyingManage = AddMenuItem(mnuPriceManageRoot, mnuSpecialPriceReportBuyingManage_Click);
            // Last price row. The following calls switch to the DC submenu on mnuBaseRoot.
            mnuSpecialPriceReportSellingManage = AddMenuItem(mnuPriceManageRoot, mnuSpecialPriceReportSellingManage_Click);

            // Follows the price submenu, so the two submenus sit next to each other.
            mnuDCManageRoot = AddMenuItem(mnuBaseRoot);
            // First child of the DC submenu.
            mnuProductCategoryDcManage = AddMenuItem(mnuDCManageRoot, mnuProductCategoryDcManage_Click);
            mnuChangeCateDCWindow = AddMenuItem(mnuDCManageRoot, mnuChangeCateDCWindow_Click);
            mnuSpecialDcBuyingManage = AddMenuItem(mnuDCManageRoot, mnuSpecialDcBuyingManage_Click);
            mnuSpecialDcSellingManage = AddMenuItem(mnuDCManageRoot, mnuSpecialDcSellingManage_Click);
            mnuSpecialDcProductBuyingManage = AddMenuItem(mnuDCManageRoot, mnuSpecialDcProductBuyingManage_Click);
            mnuSpecialDcProductSellingManage = AddMenuItem(mnuDCManageRoot, mnuSpecialDcProductSellingManage_Click);
            mnuSpecialDcReportBuyingManage = AddMenuItem(mnuDCManageRoot, mnuSpecialDcReportBuyingManage_Click);
            mnuSpecialDcReportSellingManage = AddMenuItem(mnuDCManageRoot, mnuSpecialDcReportSellingManage_Click);
            mnuBundleDisCountManage = AddMenuItem(mnuDCManageRoot, mnuBundleDisCountManage_Click);
            // Collapsed at start, so by default the DC submenu ends at mnuBundleDisCountManage.
            mnuSaleDcBatchManage = AddMenuItem(mnuDCManageRoot, mnuSaleDcBatchManage_Click);

            // This separator and mnuHanBaseRoot start collapsed, so by default the DC submenu is
            // followed directly by mnuCustPriceCondition. Showing the root alone would leave it
            // without its dividing line.
            sep_Han_Base = AddSeparator(mnuBaseRoot);
            mnuHanBaseRoot = AddMenuItem(mnuBaseRoot);
            // Children of mnuHanBaseRoot. They are visible themselves but cannot be reached from
            // the menu while their root is collapsed.
            mnuHanOrderPolicyManageUC = AddMenuItem(mnuHanBaseRoot, mnuHanOrderPolicyManageUC_Click);
            mnuHanOrderEventManageUC = AddMenuItem(mnuHanBaseRoot, mnuHanOrderEventManageUC_Click);
            mnuHanOrderScheduleManageUC = AddMenuItem(mnuHanBaseRoot, mnuHanOrderScheduleManageUC_Click);

            // Items here go back onto mnuBaseRoot, so they follow the submenus instead of joining
            // the first group.
            mnuCustPriceCondition = AddMenuItem(mnuBaseRoot, mnuCustPriceCondition_Click);
            // Direct child of mnuBaseRoot again, added below the three submenus.
            mnuBankbookManage = AddMenuItem(mnuBaseRoot, mnuBankbookManage_Click);
            mnuCreditCardManage = AddMenuItem(mnuBaseRoot, mnuCreditCardManage_Click);
            mnuBillnoteManage = AddMenuItem(mnuBaseRoot, mnuBillnoteManage_Click);
            // This row and the four after it, through mnuStockRaisingHistory, start collapsed. By
            // default mnuBillnoteManage is followed directly by mnuProjectManage.
            mnuSerialManage = AddMenuItem(mnuBaseRoot, mnuSerialManage_Click);
            mnuExpirationdateManage = AddMenuItem(mnuBaseRoot, mnuExpirationdateManage_Click);
            mnuSearchExpirationdate = AddMenuItem(mnuBaseRoot, mnuSearchExpirationdate_Click);
            mnuStockRaisingManage = AddMenuItem(mnuBaseRoot, mnuStockRaisingManage_Click);
            mnuStockRaisingHistory = AddMenuItem(mnuBaseRoot, mnuStockRaisingHistory_Click);
            // The last row before ProjectManageSeperator. Moving this call below the separator
            // would move the row into the group under the line.
            mnuProjectManage = AddMenuItem(mnuBaseRoot, mnuProjectManage_Click);
            // Not in HiddenMenuItems, so it draws at start and separates mnuProjectManage from the
            // barcode and PDA rows.
            ProjectManageSeperator = AddSeparator(mnuBaseRoot);
            mnuBarCodePrintManage = AddMenuItem(mnuBaseRoot, mnuBarCodePrintManage_Click);
            // Wired to mnuPdaDataSendReceiveWindow_Click, whose name carries a Window suffix that
            // this field's name lacks.
            mnuPdaDataSendReceive = AddMenuItem(mnuBaseRoot, mnuPdaDataSendReceiveWindow_Click);
            mnuCustProdInterestCopyUC = AddMenuItem(mnuBaseRoot, mnuCustProdInterestCopyUC_Click);
            mnuBatchCustProdInterestUC = AddMenuItem(mnuBaseRoot, mnuBatchCustProdInterestUC_Click);
            mnuUsedOrdersManageUC = AddMenuItem(mnuBaseRoot, mnuUsedOrdersManageUC_Click);
            // Ends the group that sits above sepSecurity.
            mnuSecurityManage = AddMenuItem(mnuBaseRoot, mnuSecurityManage_Click);
            // Separates the options and login rows at the bottom from the rest of the base menu.
            sepSecurity = AddSeparator(mnuBaseRoot);
            mnuOptions = AddMenuItem(mnuBaseRoot, mnuOptions_Click);
            mnuLoginPasswdChangeWindow = AddMenuItem(mnuBaseRoot, mnuLoginPasswdChangeWindow_Click);
            // Last row of the base menu.
            mnuLoginOtherID = AddMenuItem(mnuBaseRoot, mnuLoginOtherID_Click);

            //구매
            mnuBuyRoot = AddMenuItem(mainMenu);
            // First child of mnuBuyRoot.
            mnuBuyManage = AddMenuItem(mnuBuyRoot, mnuBuyManage_Click);
            mnuBuySave = AddMenuItem(mnuBuyRoot, mnuBuySave_Click);
            // This item and the next use the handlers of mnuSaleChangePriceWindow and
            // mnuSaleChangeProductWindow. With one shared handler, the only way to tell the buy
            // entry from the sale entry is the sender argument.
            mnuBuyChangePriceWindow = AddMenuItem(mnuBuyRoot, mnuSaleChangePriceWindow_Click);
            mnuBuyChangeProductWindow = AddMenuItem(mnuBuyRoot, mnuSaleChangeProductWindow_Click);
            mnuBuyProductWasteManageUC = AddMenuItem(mnuBuyRoot, mnuBuyProductWasteManageUC_Click);
            mnuPaySave = AddMenuItem(mnuBuyRoot, mnuPaySave_Click);
            mnuBuyImport = AddMenuItem(mnuBuyRoot, mnuBuyImport_Click);
            // Collapsed at start, as is mnuCompReceAmt further down.
            mnuRecvPayImport2 = AddMenuItem(mnuBuyRoot, mnuRecvPayImport2_Click);
            mnuBuyTaxManage = AddMenuItem(mnuBuyRoot, mnuBuyTaxManage_Click);
            mnuBuyImmdTaxManage = AddMenuItem(mnuBuyRoot, mnuBuyImmdTaxManage_Click);
            mnuBuyTaxReport = AddMenuItem(mnuBuyRoot, mnuBuyTaxReport_Click);
            mnuTaxReportTotal_Buy = AddMenuItem(mnuBuyRoot, mnuTaxReportTotal_Buy_Click);
            mnuHomeTaxReport_Buy = AddMenuItem(mnuBuyRoot, mnuHomeTaxReport_Buy_Click);
            // The last direct buy row before the buy report submenu. It starts collapsed.
            mnuCompReceAmt = AddMenuItem(mnuBuyRoot, mnuCompReceAmt_Click);

            // Buy report submenu, appended after the fourteen direct buy rows.
            mnuBuyReportRoot = AddMenuItem(mnuBuyRoot);
            // First of the eight children of the buy report submenu.
            mnuBuyTypeReport = AddMenuItem(mnuBuyReportRoot, mnuBuyTypeReport_Click);
            mnuBuyCustomerLedgerReport = AddMenuItem(mnuBuyReportRoot, mnuBuyCustomerLedgerReport_Click);
            mnuBuyCustomerBalanceReport = AddMenuItem(mnuBuyReportRoot, mnuBuyCustomerBalanceReport_Click);
            mnuBuyCustomerFinalBalanceReport = AddMenuItem(mnuBuyReportRoot, mnuBuyCustomerFinalBalanceReport_Click);
            mnuBuyCustomerLedgerInformality = AddMenuItem(mnuBuyReportRoot, mnuBuyCustomerLedgerInformality_Click);
            mnuBuyAnalysisGraph = AddMenuItem(mnuBuyReportRoot, mnuBuyAnalysisGraph_Click);
            mnuMonthTermBuyReport = AddMenuItem(mnuBuyReportRoot, mnuMonthTermBuyReport_Click);
            mnuBuyProductSetReport = AddMenuItem(mnuBuyReportRoot, mnuBuyProductSetReport_Click);

            // Pay report submenu, placed right below the buy report submenu.
            mnuPayReportRoot = AddMenuItem(mnuBuyRoot);
            mnuPayReport = AddMenuItem(mnuPayReportRoot, mnuPayReport_Click);
            mnuBuyBillnoteReport = AddMenuItem(mnuPayReportRoot, mnuBuyBillnoteReport_Click);

            // Back on mnuBuyRoot, after both submenus. This row and the next start collapsed, so
            // by default the buy menu ends at mnuPayReportRoot.
            mnuBankbookTransferSaveUC = AddMenuItem(mnuBuyRoot, mnuBankbookTransferSaveUC_Click);
            mnuBankbookTransferAdminSaveUC = AddMenuItem(mnuBuyRoot, mnuBankbookTransferAdminSaveUC_Click);

            //판매
            mnuSaleRoot = AddMenuItem(mainMenu);
            // First child of mnuSaleRoot.
            mnuEstimateSave = AddMenuItem(mnuSaleRoot, mnuEstimateSave_Click);
            mnuSaleManage = AddMenuItem(mnuSaleRoot, mnuSaleManage_Click);
            mnuSaleSave = AddMenuItem(mnuSaleRoot, mnuSaleSave_Click);
            // Start of eight consecutive rows that begin collapsed, ending at
            // mnuMelsaviaDeliveryListManageUC. By default mnuSaleSave is followed directly by
            // mnuBrinelixShipMentListManageUC.
            mnuBatchSaleDelWebLinkWindow = AddMenuItem(mnuSaleRoot, mnuBatchSaleDelWebLinkWindow_Click);
            mnuSaleInvoiceOutputManageUC = AddMenuItem(mnuSaleRoot, mnuSaleInvoiceOutputManageUC_Click);
            mnuZalletraSaleDeilCalManageUC = AddMenuItem(mnuSaleRoot, mnuZalletraSaleDeilCalManageUC_Click);
            mnuZalletraSaleInvoiceOutPutManageUC = AddMenuItem(mnuSaleRoot, mnuZalletraSaleInvoiceOutPutManageUC_Click);
            mnuZalletraSaleDeliveryListManageUC = AddMenuItem(mnuSaleRoot, mnuZalletraSaleDeliveryListManageUC_Click);
            mnuGarmelinSalePinkingManageUC = AddMenuItem(mnuSaleRoot, mnuGarmelinSalePinkingManageUC_Click);
            mnuIxradexDeliveryListManageUC = AddMenuItem(mnuSaleRoot, mnuIxradexDeliveryListManageUC_Click);
            mnuMelsaviaDeliveryListManageUC = AddMenuItem(mnuSaleRoot, mnuMelsaviaDeliveryListManageUC_Click);
            // Visible by default. Its handler name begins with mmnu, so it does not match the
            // field name.
            mnuBrinelixShipMentListManageUC = AddMenuItem(mnuSaleRoot, mmnuBrinelixShipMentListManageUC_Click);
            mnuLorsarixPinkingOrderReportUC = AddMenuItem(mnuSaleRoot, mnuLorsarixPinkingOrderReportUC_Click);
            mnuLorsarixStockShortageReportUC = AddMenuItem(mnuSaleRoot, mnuLorsarixStockShortageReportUC_Click);
            mnuSaleRequestUC = AddMenuItem(mnuSaleRoot, mnuSaleRequestUC_Click);
            // Collapsed at start.
            mnuSaleInspectionManage = AddMenuItem(mnuSaleRoot, mnuSaleInspectionManage_Click);
            mnuSaleChangePriceWindow = AddMenuItem(mnuSaleRoot, mnuSaleChangePriceWindow_Click);
            mnuSaleChangeProductWindow = AddMenuItem(mnuSaleRoot, mnuSaleChangeProductWindow_Click);
            mnuProductWasteManageUC = AddMenuItem(mnuSaleRoot, mnuProductWasteManageUC_Click);
            mnuRecvSave = AddMenuItem(mnuSaleRoot, mnuRecvSave_Click);
            mnuRecvPaySlipManage = AddMenuItem(mnuSaleRoot, mnuRecvPaySlipManage_Click);
            mnuSaleImport = AddMenuItem(mnuSaleRoot, mnuSaleImport_Click);
            // This row and mnuRecvPayImport start collapsed, while mnuSaleImport and mnuASListSave
            // on either side stay visible.
            mnuOpenMarketSaleImport = AddMenuItem(mnuSaleRoot, mnuOpenMarketSaleImport_Click);
            mnuRecvPayImport = AddMenuItem(mnuSaleRoot, mnuRecvPayImport_Click);
            mnuASListSave = AddMenuItem(mnuSaleRoot, mnuASListSave_Click);
            mnuReceiptPrint = AddMenuItem(mnuSaleRoot, mnuReceiptPrint_Click);
            mnuBillPrint = AddMenuItem(mnuSaleRoot, mnuBillPrint_Click);
            mnuSaleTaxManage = AddMenuItem(mnuSaleRoot, mnuSaleTaxManage_Click);
            // Collapsed at start.
            mnuSaleTaxBatchManage = AddMenuItem(mnuSaleRoot, mnuSaleTaxBatchManage_Click);
            mnuReceiveTaxManage = AddMenuItem(mnuSaleRoot, mnuReceiveTaxManage_Click);
            mnuSaleImmdTaxManage = AddMenuItem(mnuSaleRoot, mnuSaleImmdTaxManage_Click);
            mnuSaleTaxReport = AddMenuItem(mnuSaleRoot, mnuSaleTaxReport_Click);
            mnuTaxReportTotal_Sale = AddMenuItem(mnuSaleRoot, mnuTaxReportTotal_Sale_Click);
            // Both Renlevik rows start collapsed. This one is wired to
            // RenlevikStdCdInfoServiceUC_Click, whose name lacks the mnu prefix.
            mnuRenlevikStdCdInfoService = AddMenuItem(mnuSaleRoot, RenlevikStdCdInfoServiceUC_Click);
            mnuRenlevikManage = AddMenuItem(mnuSaleRoot, mnuRenlevikManageUC_Click);
            mnuETaxV3Manage = AddMenuItem(mnuSaleRoot, mnuETaxV3Manage_Click);
            mnuHomeTaxReport_Sale = AddMenuItem(mnuSaleRoot, mnuHomeTaxReport_Sale_Click);
            // sep_Pos is not hidden, so it divides the tax rows from the POS group by default.
            sep_Pos = AddSeparator(mnuSaleRoot);
            mnuPOSSelfWindow = AddMenuItem(mnuSaleRoot, mnuPOSSelfWindow_Click);
            mnuPOSWindow = AddMenuItem(mnuSaleRoot, mnuPOSWindow_Click);
            mnuPOSReportWindow = AddMenuItem(mnuSaleRoot, mnuPOSReportWindow_Click);
            // Collapsed at start, along with mnuPOSMoneyReportUC. Its handler,
            // PosCustomerChangeUC_Click, has no mnu prefix.
            mnuPOSCustomerChangeUC = AddMenuItem(mnuSaleRoot, PosCustomerChangeUC_Click);
            mnuPOSMoneyReportUC = AddMenuItem(mnuSaleRoot, mnuPOSMoneyReportUC_Click);

            // Sale report submenu, appended after the POS rows, so it sits below them in the sale
            // menu.
            mnuSaleReportRoot = AddMenuItem(mnuSaleRoot);
            mnuSaleTypeReport = AddMenuItem(mnuSaleReportRoot, mnuSaleTypeReport_Click);
            // Collapsed at start.
            mnuCustom14596Report = AddMenuItem(mnuSaleReportRoot, mnuCustom14596Report_Click);
            mnuSaleCustomerLedgerReport = AddMenuItem(mnuSaleReportRoot, mnuSaleCustomerLedgerReport_Click);
            mnuSaleCustomerBalanceReport = AddMenuItem(mnuSaleReportRoot, mnuSaleCustomerBalanceReport_Click);
            mnuSaleCustomerFinalBalanceReport = AddMenuItem(mnuSaleReportRoot, mnuSaleCustomerFinalBalanceReport_Click);
            mnuSaleCustomerLedgerInformality = AddMenuItem(mnuSaleReportRoot, mnuSaleCustomerLedgerInformality_Click);
            mnuSaleAnalysisGraph = AddMenuItem(mnuSaleReportRoot, mnuSaleAnalysisGraph_Click);
            mnuMonthTermSaleReport = AddMenuItem(mnuSaleReportRoot, mnuMonthTermSaleReport_Click);
            mnuProductReleaseReport = AddMenuItem(mnuSaleReportRoot, mnuProductReleaseReport_Click);
            mnuProductCustomerReport = AddMenuItem(mnuSaleReportRoot, mnuProductCustomerReport_Click);
            mnuNonDealCustomerReport = AddMenuItem(mnuSaleReportRoot, mnuNonDealCustomerReport_Click);
            mnuSaleProductSetReport = AddMenuItem(mnuSaleReportRoot, mnuSaleProductSetReport_Click);
            // From here down, every row of this submenu starts collapsed, sprPoint included. By
            // default the submenu ends at mnuSaleProductSetReport.
            mnuSaleMonthlyReport = AddMenuItem(mnuSaleReportRoot, mnuSaleMonthlyReport_Click);
            mnuAllalorDailySalesGraph = AddMenuItem(mnuSaleReportRoot, mnuAllalorDailySalesGraph_Click);
            sprPoint = AddSeparator(mnuSaleReportRoot);
            mnuPointReport = AddMenuItem(mnuSaleReportRoot, mnuPointReport_Click);
            mnuDistributionHistoryReport = AddMenuItem(mnuSaleReportRoot, mnuDistributionHistoryReport_Click);
            mnuReceivableTrackingUC = AddMenuItem(mnuSaleReportRoot, mnuReceivableTrackingUC_Click);
            mnuVehicleManageUC = AddMenuItem(mnuSaleReportRoot, mnuVehicleManageUC_Click);
            mnuSearchSerial = AddMenuItem(mnuSaleReportRoot, mnuSearchSerial_Click);

            // Receipt report submenu, the last row of the sale menu.
            mnuRecvReportRoot = AddMenuItem(mnuSaleRoot);
            mnuRecvReport = AddMenuItem(mnuRecvReportRoot, mnuRecvReport_Click);
            mnuSaleBillnoteReport = AddMenuItem(mnuRecvReportRoot, mnuSaleBillnoteReport_Click);

            //통합보고서
            mnuCombineReportRoot = AddMenuItem(mainMenu);
            // Collapsed at start, so by default the combined report menu opens with
            // mnuDailySumReport.
            mnuSaleBuyTotalReport = AddMenuItem(mnuCombineReportRoot, mnuSaleBuyTotalReport_Click);
            mnuDailySumReport = AddMenuItem(mnuCombineReportRoot, mnuDailySumReport_Click);
            mnuDailyWeeklyReport = AddMenuItem(mnuCombineReportRoot, mnuDailyWeeklyReport_Click);
            mnuFundAccountsReport = AddMenuItem(mnuCombineReportRoot, mnuFundAccountsReport_Click);
            mnuCashTellerReport = AddMenuItem(mnuCombineReportRoot, mnuCashTellerReport_Click);
            mnuCashBookTotalReport = AddMenuItem(mnuCombineReportRoot, mnuCashBookTotalReport_Click);
            mnuBankStatementReport = AddMenuItem(mnuCombineReportRoot, mnuBankStatementReport_Click);
            mnuBuySaleCombineReport = AddMenuItem(mnuCombineReportRoot, mnuBuySaleCombineReport_Click);
            mnuProfitReport = AddMenuItem(mnuCombineReportRoot, mnuProfitReport_Click);
            mnuCustLastPriceReport = AddMenuItem(mnuCombineReportRoot, mnuCustLastPriceReport_Click);
            mnuNonDealProductReport = AddMenuItem(mnuCombineReportRoot, mnuNonDealProductReport_Click);
            // This separator and the project balance report after it start collapsed.
            // mnuASDetailReportUC then follows mnuNonDealProductReport with no line between them.
            spProjectCustomerBalanceReportUC = AddSeparator(mnuCombineReportRoot);
            mnuProjectCustomerBalanceReportUC = AddMenuItem(mnuCombineReportRoot, mnuProjectCustomerBalanceReportUC_Click);
            mnuASDetailReportUC = AddMenuItem(mnuCombineReportRoot, mnuASDetailReportUC_Click);

            // Top-level root in HiddenMenuItems, so its whole submenu is missing from the bar at
            // start.
            mnuBramezaRoot = AddMenuItem(mainMenu);
            mnuBramezaInvoiceManageUC = AddMenuItem(mnuBramezaRoot, mnuBramezaInvoiceManageUC_Click);
            mnuBramezaPackQtyChangeManageUC = AddMenuItem(mnuBramezaRoot, mnuBramezaPackQtyChangeManageUC_Click);
            mnuPalletCodeManageUC = AddMenuItem(mnuBramezaRoot, mnuPalletCodeManageUC_Click);
            mnuPalletReportUC = AddMenuItem(mnuBramezaRoot, mnuPalletReportUC_Click);
            mnuBramezaSaleOrdImport = AddMenuItem(mnuBramezaRoot, mnuBramezaSaleOrdImport_Click);
            mnuBramezaSaleImport = AddMenuItem(mnuBramezaRoot, mnuBramezaSaleImport_Click);
            mnuBramezaSaleUpdateImport = AddMenuItem(mnuBramezaRoot, mnuBramezaSaleUpdateImport_Click);
            mnuBramezaOpenMarketReportUC = AddMenuItem(mnuBramezaRoot, mnuBramezaOpenMarketReportUC_Click);
            mnuBramezaProdReturnRateUC = AddMenuItem(mnuBramezaRoot, mnuBramezaProdReturnRateUC_Click);
            mnuBramezaLinkageCustSyncUC = AddMenuItem(mnuBramezaRoot, mnuBramezaLinkageCustSyncUC_Click);
            mnuBramezaProdSimilarUC = AddMenuItem(mnuBramezaRoot, mnuBramezaProdSimilarUC_Click);
            // Collapsed together with mnuBramezaSaleStayImportUC below it. The last row,
            // mnuBramezaSaleInvoiceProdWtAddProdManageUC, is not in the list.
            sep_stay = AddSeparator(mnuBramezaRoot);
            mnuBramezaSaleStayImportUC = AddMenuItem(mnuBramezaRoot, mnuBramezaSaleStayImportUC_Click);
            mnuBramezaSaleInvoiceProdWtAddProdManageUC = AddMenuItem(mnuBramezaRoot, mnuBramezaSaleInvoiceProdWtAddProdManageUC_Click);

            //수주/발주
            mnuOrderRoot = AddMenuItem(mainMenu);
            // First child of mnuOrderRoot.
            mnuSaleOrderSave = AddMenuItem(mnuOrderRoot, mnuSaleOrderSave_Click);
            // Start of a run of collapsed rows through mnuSaleOrdCopyManageUC. By default
            // mnuSaleOrderSave is followed directly by mnuSoUnpaidEditManageUC.
            mnuSollazoOrderManageUC = AddMenuItem(mnuOrderRoot, mnuSollazoOrderManageUC_Click);
            mnuGoldenOrdInvoiceOutputManageUC = AddMenuItem(mnuOrderRoot, mnuGoldenOrdInvoiceOutputManageUC_Click);
            mnuGoldenOrdDeilCalManageUC = AddMenuItem(mnuOrderRoot, mnuGoldenOrdDeilCalManageUC_Click);
            mnuGoldenInspectionManageUC = AddMenuItem(mnuOrderRoot, mnuGoldenInspectionManageUC_Click);
            mnuPeldeZoOrderManageUC = AddMenuItem(mnuOrderRoot, mnuPeldeZoOrderManageUC_Click);
            mnuSaleOrderSave_Door = AddMenuItem(mnuOrderRoot, mnuSaleOrderSave_Door_Click);
            mnuSaleOrderSave_Frame = AddMenuItem(mnuOrderRoot, mnuSaleOrderSave_Frame_Click);
            mnuOrderInvoiceOutputManageUC = AddMenuItem(mnuOrderRoot, mnuOrderInvoiceOutputManageUC_Click);
            mnuSaleOrdCopyManageUC = AddMenuItem(mnuOrderRoot, mnuSaleOrdCopyManageUC_Click);
            mnuSoUnpaidEditManageUC = AddMenuItem(mnuOrderRoot, mnuSoUnpaidEditManageUC_Click);
            mnuSaleOrderImport = AddMenuItem(mnuOrderRoot, mnuSaleOrderImport_Click);
            // mnuOrderChangePriceWindow_Sale and mnuOrderChangePriceWindow_Buy share one handler,
            // which can tell them apart only by sender.
            mnuOrderChangePriceWindow_Sale = AddMenuItem(mnuOrderRoot, mnuOrderChangePriceWindow_Click);
            mnuSaleOrderDaily = AddMenuItem(mnuOrderRoot, mnuSaleOrderDaily_Click);
            mnuSaleOrderProduct = AddMenuItem(mnuOrderRoot, mnuSaleOrderProduct_Click);
            // Collapsed at start.
            mnuSaleOrdMakeReport = AddMenuItem(mnuOrderRoot, mnuSaleOrdMakeReport_Click);
            mnuBuyOrderSave = AddMenuItem(mnuOrderRoot, mnuBuyOrderSave_Click);
            // Collapsed at start, while mnuBuyOrderSave and mnuBuyOrderImport on either side stay
            // visible.
            mnuBuyOrderSave_Foreign = AddMenuItem(mnuOrderRoot, mnuBuyOrderSave_Foreign_Click);
            mnuBuyOrderImport = AddMenuItem(mnuOrderRoot, mnuBuyOrderImport_Click);
            // Second row wired to mnuOrderChangePriceWindow_Click. The sale version sits higher
            // up, among the sale order rows.
            mnuOrderChangePriceWindow_Buy = AddMenuItem(mnuOrderRoot, mnuOrderChangePriceWindow_Click);
            mnuBuyOrderDaily = AddMenuItem(mnuOrderRoot, mnuBuyOrderDaily_Click);
            mnuBuyOrderProduct = AddMenuItem(mnuOrderRoot, mnuBuyOrderProduct_Click);
            mnuOrderBalance = AddMenuItem(mnuOrderRoot, mnuOrderBalance_Click);
            mnuSaleOrderRemaining = AddMenuItem(mnuOrderRoot, mnuSaleOrderRemaining_Click);
            // Collapsed at start.
            mnuShipAskOrdListManageUC = AddMenuItem(mnuOrderRoot, mnuShipAskOrdListManageUC_Click);
            mnuBuyOrderLIstReportUC = AddMenuItem(mnuOrderRoot, mnuBuyOrderLIstReportUC_Click);
            mnuSaleOrderLIstReportUC = AddMenuItem(mnuOrderRoot, mnuSaleOrderLIstReportUC_Click);
            mnuOrderBuyReportUC = AddMenuItem(mnuOrderRoot, mnuOrderBuyReportUC_Click);
            mnuOrderNoticeManageUC = AddMenuItem(mnuOrderRoot, mnuOrderNoticeManageUC_Click);
            // This separator and the two type reports after it start collapsed, so the visible
            // order rows end at mnuOrderNoticeManageUC.
            stSaleOrderTypeReportUC = AddSeparator(mnuOrderRoot);
            mnuBuySaleOrderTypeReportUC_BUY = AddMenuItem(mnuOrderRoot, mnuBuySaleOrderTypeReportUC_BUY_Click);
            mnuBuySaleOrderTypeReportUC_SALE = AddMenuItem(mnuOrderRoot, mnuBuySaleOrderTypeReportUC_SALE_Click);

            // Separator and submenu for the chat order rows, both collapsed at start.
            sep_Weblink_Order = AddSeparator(mnuOrderRoot);
            mnuWeblinkOrderRoot = AddMenuItem(mnuOrderRoot);
            // First of the three children of mnuWeblinkOrderRoot.
            mnuChatSessionManageUC = AddMenuItem(mnuWeblinkOrderRoot, mnuChatSessionManageUC_Click);
            mnuChatOrderReviewUC = AddMenuItem(mnuWeblinkOrderRoot, mnuChatOrderReviewUC_Click);
            mnuChatOrderReportUC = AddMenuItem(mnuWeblinkOrderRoot, mnuChatOrderReportUC_Click);

            // Separator and the Han order submenu, both collapsed at start and appended as the
            // last rows of the order menu.
            sep_Han_Order = AddSeparator(mnuOrderRoot);
            mnuHanOrderRoot = AddMenuItem(mnuOrderRoot);
            mnuHanShipApprovalManageUC = AddMenuItem(mnuHanOrderRoot, mnuHanShipApprovalManageUC_Click);
            mnuHanShipDistributionManageUC = AddMenuItem(mnuHanOrderRoot, mnuHanShipDistributionManageUC_Click);
            mnuHanOrderListReportUC = AddMenuItem(mnuHanOrderRoot, mnuHanOrderListReportUC_Click);
            mnuHanOrdHouseHoldManageUC = AddMenuItem(mnuHanOrderRoot, mnuHanOrdHouseHoldManageUC_Click);
            // Wired to HanOrdHouseHoldAdminManageUC_Click, a handler name without the mnu prefix.
            mnuHanOrdHouseHoldAdminManageUC = AddMenuItem(mnuHanOrderRoot, HanOrdHouseHoldAdminManageUC_Click);
            mnuHanSaleRtnManageUC = AddMenuItem(mnuHanOrderRoot, mnuHanSaleRtnManageUC_Click);
            mnuHanHeadOrderManageUC = AddMenuItem(mnuHanOrderRoot, mnuHanHeadOrderManageUC_Click);
            mnuHanHeadOrderListReportUC = AddMenuItem(mnuHanOrderRoot, mnuHanHeadOrderListReportUC_Click);
            mnuHanOrderInspectionManageUC = AddMenuItem(mnuHanOrderRoot, mnuHanOrderInspectionManageUC_Click);
            mnuHanSaleRtnUC = AddMenuItem(mnuHanOrderRoot, mnuHanSaleRtnUC_Click);

            //재고
            mnuStockRoot = AddMenuItem(mainMenu);
            // First row of the stock menu. The separator after it keeps it apart from the stock
            // move rows.
            mnuProdManage_dalvazo = AddMenuItem(mnuStockRoot, mnuProdManage_dalvazo_Click);
            mnuProdManage_dalvazo_Separator = AddSeparator(mnuStockRoot);
            mnuStockMove = AddMenuItem(mnuStockRoot, mnuStockMove_Click);
            mnuStockMovePlan = AddMenuItem(mnuStockRoot, mnuStockMovePlan_Click);
            mnuStockMoveImport = AddMenuItem(mnuStockRoot, mnuStockMoveImport_Click);
            mnuStockMoveReceipt = AddMenuItem(mnuStockRoot, mnuStockMoveReceipt_Click);
            mnuStockCheck = AddMenuItem(mnuStockRoot, mnuStockCheck_Click);
            // Start of five collapsed rows, through mnuMjLotStockEditManageUC. By default
            // mnuStockCheck is followed directly by mnuStockCheckImport.
            mnuRenlevikStockCheck = AddMenuItem(mnuStockRoot, mnuRenlevikStockCheck_Click);
            mnuRenlevikStockManage = AddMenuItem(mnuStockRoot, mnuRenlevikStockManageUC_Click);
            mnuGoldenStockCheckUserManageUC = AddMenuItem(mnuStockRoot, mnuGoldenStockCheckUserManageUC_Click);
            mnuExpriationStockEditManageUC = AddMenuItem(mnuStockRoot, mnuExpriationStockEditManageUC_Click);
            mnuMjLotStockEditManageUC = AddMenuItem(mnuStockRoot, mnuMjLotStockEditManageUC_Click);
            mnuStockCheckImport = AddMenuItem(mnuStockRoot, mnuStockCheckImport_Click);
            mnuStockDaily = AddMenuItem(mnuStockRoot, mnuStockDaily_Click);
            mnuStockFinal = AddMenuItem(mnuStockRoot, mnuStockFinal_Click);
            mnuGoldenStockFinal = AddMenuItem(mnuStockRoot, mnuGoldenStockFinal_Click);
            // This row and mnuMjLotStockReportUC start collapsed.
            mnuExpriationStockReportUC = AddMenuItem(mnuStockRoot, mnuExpriationStockReportUC_Click);
            mnuMjLotStockReportUC = AddMenuItem(mnuStockRoot, mnuMjLotStockReportUC_Click);
            mnuStockToday = AddMenuItem(mnuStockRoot, mnuStockToday_Click);
            mnuProductIO = AddMenuItem(mnuStockRoot, mnuProductIO_Click);
            mnuStockSafe = AddMenuItem(mnuStockRoot, mnuStockSafe_Click);
            // Collapsed at start, so SeparatorJego comes directly after mnuStockSafe.
            mnuAllalorCostChangeReportUC = AddMenuItem(mnuStockRoot, mnuAllalorCostChangeReportUC_Click);
            // Leaves mnuStockTypeList alone in the last group of the stock menu.
            SeparatorJego = AddSeparator(mnuStockRoot);
            mnuStockTypeList = AddMenuItem(mnuStockRoot, mnuStockTypeList_Click);

            //회계
            mnuAcntRoot = AddMenuItem(mainMenu);
            // The accounting base submenu is added first, so it heads the accounting menu. The
            // items after it go straight onto mnuAcntRoot.
            mnuAcntBaseRoot = AddMenuItem(mnuAcntRoot);
            // First child of the accounting base submenu. The next nine calls also target
            // mnuAcntBaseRoot.
            mnuAcntManage = AddMenuItem(mnuAcntBaseRoot, mnuAcntManage_Click);
            mnuAcntYearlyBs = AddMenuItem(mnuAcntBaseRoot, mnuAcntYearlyBs_Click);
            mnuAcntYearlyIs = AddMenuItem(mnuAcntBaseRoot, mnuAcntYearlyIs_Click);
            mnuAcntYearlyCust = AddMenuItem(mnuAcntBaseRoot, mnuAcntYearlyCust_Click);
            mnuAcntYearlyRe = AddMenuItem(mnuAcntBaseRoot, mnuAcntYearlyRe_Click);
            mnuAcntYearlyMc = AddMenuItem(mnuAcntBaseRoot, mnuAcntYearlyMc_Click);
            mnuAcntClosing = AddMenuItem(mnuAcntBaseRoot, mnuAcntClosing_Click);
            mnuAcntEarnings = AddMenuItem(mnuAcntBaseRoot, mnuAcntEarnings_Click);
            mnuAcntBoltup = AddMenuItem(mnuAcntBaseRoot, mnuAcntBoltup_Click);
            // Collapsed at start. It is the last row of the base submenu.
            mnuAmaranth10 = AddMenuItem(mnuAcntBaseRoot, mnuAmaranth10_Click);
            // The parent switches to mnuAcntRoot here, so this row and the ones after it appear
            // under the submenu in the accounting menu.
            mnuAcntBookManage = AddMenuItem(mnuAcntRoot, mnuAcntBookManage_Click);
            mnuAcntBookSave = AddMenuItem(mnuAcntRoot, mnuAcntBookSave_Click);
            mnuAcntBookImport = AddMenuItem(mnuAcntRoot, mnuAcntBookImport_Click);
            mnuAcntDailyBalanceSheet = AddMenuItem(mnuAcntRoot, mnuAcntDailyBalanceSheet_Click);
            mnuAcntMonthlyBalanceSheet = AddMenuItem(mnuAcntRoot, mnuAcntMonthlyBalanceSheet_Click);
            mnuAcntAccountLedger = AddMenuItem(mnuAcntRoot, mnuAcntAccountLedger_Click);
            mnuAcntCustomerLedger = AddMenuItem(mnuAcntRoot, mnuAcntCustomerLedger_Click);
            mnuAcntGeneralLedger = AddMenuItem(mnuAcntRoot, mnuAcntGeneralLedger_Click);
            mnuAcntCashTeller = AddMenuItem(mnuAcntRoot, mnuAcntCashTeller_Click);
            mnuAcntTotalTrialBalance = AddMenuItem(mnuAcntRoot, mnuAcntTotalTrialBalance_Click);
            mnuAcntBalanceSheet = AddMenuItem(mnuAcntRoot, mnuAcntBalanceSheet_Click);
            mnuAcntIncomeStatement = AddMenuItem(mnuAcntRoot, mnuAcntIncomeStatement_Click);
            mnuAcntManufacturingCostSheet = AddMenuItem(mnuAcntRoot, mnuAcntManufacturingCostSheet_Click);

            //생산
            mnuMakeRoot = AddMenuItem(mainMenu);
            // The BOM submenu heads the production menu, and the remaining items follow it on
            // mnuMakeRoot.
            mnuBomManageRoot = AddMenuItem(mnuMakeRoot);
            // Children of the BOM submenu.
            mnuJeongBomListManage = AddMenuItem(mnuBomManageRoot, mnuJeongBomListManage_Click);
            mnuYeoBomListManage = AddMenuItem(mnuBomManageRoot, mnuYeoBomListManage_Click);
            mnuBaseBomSymbolNoUC = AddMenuItem(mnuBomManageRoot, mnuBaseBomSymbolNoUC_Click);
            // Back on mnuMakeRoot, below the BOM submenu. The whole production menu stays hidden
            // while mnuMakeRoot is collapsed.
            mnuMakeProcessInfoManage = AddMenuItem(mnuMakeRoot, mnuMakeProcessInfoManage_Click);
            mnuMakeLineInfoManage = AddMenuItem(mnuMakeRoot, mnuMakeLineInfoManage_Click);
            mnuMakeMapManage = AddMenuItem(mnuMakeRoot, mnuMakeMapManage_Click);
            mnuMakeProdPathManage = AddMenuItem(mnuMakeRoot, mnuMakeProdPathManage_Click);
            mnuMakeRequestManage = AddMenuItem(mnuMakeRoot, mnuMakeRequestManage_Click);
            mnuMakeConfirmManage = AddMenuItem(mnuMakeRoot, mnuMakeConfirmManage_Click);
            mnuMakePlanManage = AddMenuItem(mnuMakeRoot, mnuMakePlanManage_Click);
            mnuJeongMakeOrdManage = AddMenuItem(mnuMakeRoot, mnuJeongMakeOrdManage_Click);
            mnuMakeProdBuyPlan = AddMenuItem(mnuMakeRoot, mnuMakeProdBuyPlan_Click);
            mnuMakeProdDispense = AddMenuItem(mnuMakeRoot, mnuMakeProdDispense_Click);
            mnuJeongMakeOrdResultManage = AddMenuItem(mnuMakeRoot, mnuJeongMakeOrdResultManage_Click);
            mnuMesLinkManageUC = AddMenuItem(mnuMakeRoot, mnuMesLinkManageUC_Click);
            mnuMakeSlipManage_NORMAL = AddMenuItem(mnuMakeRoot, mnuMakeSlipManage_NORMAL_Click);
            mnuJeongMakeOutOrdManage = AddMenuItem(mnuMakeRoot, mnuJeongMakeOutOrdManage_Click);
            mnuJeongMakeOutOrdResultManage = AddMenuItem(mnuMakeRoot, mnuJeongMakeOutOrdResultManage_Click);
            mnuMakeSlipManage_OUT = AddMenuItem(mnuMakeRoot, mnuMakeSlipManage_OUT_Click);
            mnuYeoMakeOrdManage = AddMenuItem(mnuMakeRoot, mnuYeoMakeOrdManage_Click);
            mnuMakeYeoSlipManage_NORMAL = AddMenuItem(mnuMakeRoot, mnuMakeYeoSlipManage_NORMAL_Click);
            mnuYeoMakeOutOrdManage = AddMenuItem(mnuMakeRoot, mnuYeoMakeOutOrdManage_Click);
            mnuMakeYeoSlipManage_OUT = AddMenuItem(mnuMakeRoot, mnuMakeYeoSlipManage_OUT_Click);
            mnuMakeProcessReportUC = AddMenuItem(mnuMakeRoot, mnuMakeProcessReportUC_Click);
            mnuMakeProductReportUC = AddMenuItem(mnuMakeRoot, mnuMakeProductReportUC_Click);
            mnuMakeProductPriceReportUC = AddMenuItem(mnuMakeRoot, mnuMakeProcessPriceReportUC_Click);
            mnuMakeMonthProductReportUC = AddMenuItem(mnuMakeRoot, mnuMakeMonthProductReportUC_Click);
            mnuMakeMaterialUsageReportUC = AddMenuItem(mnuMakeRoot, mnuMakeMaterialUsageReportUC_Click);
            mnuJeongMakeOrdStoreHouseReport = AddMenuItem(mnuMakeRoot, mnuJeongMakeOrdStoreHouseReport_Click);
            mnuYeoMakeOrdStoreHouseReport = AddMenuItem(mnuMakeRoot, mnuYeoMakeOrdStoreHouseReport_Click);

            // A separate top-level root, collapsed at start.
            mnuProdBritetia = AddMenuItem(mainMenu);
            // First of the thirteen children of mnuProdBritetia.
            mnuBomListUC = AddMenuItem(mnuProdBritetia, mnuBomListUC_Click);
            mnuEquipManage = AddMenuItem(mnuProdBritetia, mnuEquipManage_Click);
            mnuProdPlanUC = AddMenuItem(mnuProdBritetia, mnuProdPlanUC_Click);
            mnuProdResultEditUC = AddMenuItem(mnuProdBritetia, mnuProdResultEditUC_Click);
            mnuProdPlanReportUC = AddMenuItem(mnuProdBritetia, mnuProdPlanReportUC_Click);
            mnuProdOrderReportUC = AddMenuItem(mnuProdBritetia, mnuProdOrderReportUC_Click);
            mnuProdResultReportUC = AddMenuItem(mnuProdBritetia, mnuProdResultReport_Click);
            mnuProdMakeListMReportUC = AddMenuItem(mnuProdBritetia, mnuProdMakeListMReport_Click);
            mnuProdMakeListLotReportUC = AddMenuItem(mnuProdBritetia, mnuProdMakeListLotReportUC_Click);
            mnuMakePackManageUC = AddMenuItem(mnuProdBritetia, mnuMakePackManage_Click);
            mnuBritetiaProdPrintManageUC = AddMenuItem(mnuProdBritetia, mnuBritetiaProdPrintManageUC_Click);
            mnuBritetiaStockMoveManageUC = AddMenuItem(mnuProdBritetia, mnuBritetiaStockMoveManageUC_Click);
            mnuMakeDashboardReportUC = AddMenuItem(mnuProdBritetia, mnuMakeDashboardReport_Click);

            //이력추적
            mnuBuyAnimalTrace = AddMenuItem(mainMenu);
            // The buy and sale entries share mnAnimalTraceManageUC_Click, so the sender is what
            // separates them.
            mnuBuyAnimalTraceManageUC = AddMenuItem(mnuBuyAnimalTrace, mnAnimalTraceManageUC_Click);
            mnuSaleAnimalTraceManageUC = AddMenuItem(mnuBuyAnimalTrace, mnAnimalTraceManageUC_Click);
            // The two stock rows follow the two trace management rows in the same submenu.
            mnuAnimalStockReportUC = AddMenuItem(mnuBuyAnimalTrace, mnuAnimalStockReportUC_Click);
            mnuAnimalStockEditManageUC = AddMenuItem(mnuBuyAnimalTrace, mnuAnimalStockEditManageUC_Click);

            //WMS
            mnuWMSRoot = AddMenuItem(mainMenu);
            // mnuWMSRoot stays visible with this as its only child.
            mnuStorehouseRacksManage = AddMenuItem(mnuWMSRoot, mnuStorehouseRacksManage_Click);

            // Second WMS root, collapsed at start. Its eight children cannot be reached from the
            // bar until it is shown.
            mnuWMSRootNew = AddMenuItem(mainMenu);
            mnuWmsRackManage = AddMenuItem(mnuWMSRootNew, mnuWmsRackManage_Click);
            mnuWmsRackCaseManage = AddMenuItem(mnuWMSRootNew, mnuWmsRackCaseManage_Click);
            mnuWmsEnBloc = AddMenuItem(mnuWMSRootNew, mnuWmsEnBloc_Click);
            // The only child of mnuWMSRootNew that is itself in HiddenMenuItems. Showing the root
            // alone still leaves this row collapsed.
            mnuWmsAutoOrdListReport = AddMenuItem(mnuWMSRootNew, mnuWmsAutoOrdListReport_Click);
            mnuWmsBuyOrderCheckManage = AddMenuItem(mnuWMSRootNew, mnuWmsBuyOrderCheckManage_Click);
            mnuWmsBuyOrderLoadManage = AddMenuItem(mnuWMSRootNew, mnuWmsBuyOrderLoadManage_Click);
            mnuWmsSaleOrderOutManage = AddMenuItem(mnuWMSRootNew, mnuWmsSaleOrderOutManage_Click);
            mnuWmsSaleOrderPackingManage = AddMenuItem(mnuWMSRootNew, mnuWmsSaleOrderPackingManage_Click);

            // Top-level root, collapsed at start.
            mnuBelnenorRoot = AddMenuItem(mainMenu);
            mnuAcceptanceCheckManage = AddMenuItem(mnuBelnenorRoot, mnuAcceptanceCheckManage_Click);
            mnuMakeOrdBelnenorDoorManageUC = AddMenuItem(mnuBelnenorRoot, mnuMakeOrdBelnenorDoorManageUC_Click);
            mnuMakeOrdBelnenorResultDoorManageUC = AddMenuItem(mnuBelnenorRoot, mnuMakeOrdBelnenorResultDoorManageUC_Click);
            mnuMakeOrdBelnenorFrameManageUC = AddMenuItem(mnuBelnenorRoot, mnuMakeOrdBelnenorFrameManageUC_Click);
            mnuMakeOrdBelnenorResultFrameManageUC = AddMenuItem(mnuBelnenorRoot, mnuMakeOrdBelnenorResultFrameManageUC_Click);
            mnuMakeSlipBelnenorManage_NORMAL = AddMenuItem(mnuBelnenorRoot, mnuMakeSlipBelnenorManage_NORMAL_Click);
            mnuMakeOrdBelnenorReleaseList = AddMenuItem(mnuBelnenorRoot, mnuMakeOrdBelnenorReleaseList_Click);

            //도구
            mnuToolRoot = AddMenuItem(mainMenu);
            // First row of the tool menu.
            mnuBankAccountLink = AddMenuItem(mnuToolRoot, mnuBankAccountLink_Click);
            // Separates mnuBankAccountLink from the card report rows.
            mnuBankAccountLinkLine = AddSeparator(mnuToolRoot);
            mnuCardBuyReportLink = AddMenuItem(mnuToolRoot, mnuCardBuyReportLink_Click);
            mnuCardSaleReportLink = AddMenuItem(mnuToolRoot, mnuCardSaleReportLink_Click);
            mnuOCRReport = AddMenuItem(mnuToolRoot, mnuOCRReport_Click);
            // This separator directly follows mnuOCRLine. WPF does not merge adjacent separators,
            // so both draw unless one is hidden.
            mnuOCRLine = AddSeparator(mnuToolRoot);
            mnuCardReportLinkLine = AddSeparator(mnuToolRoot);
            // First row after the pair of separators.
            mnuCashBookSave = AddMenuItem(mnuToolRoot, mnuCashBookSave_Click);
            mnuPointCharge = AddMenuItem(mnuToolRoot, mnuPointCharge_Click);
            // Divides the point charge row from the message and schedule group.
            mnuPointChargeLine = AddSeparator(mnuToolRoot);
            mnuSendMessage = AddMenuItem(mnuToolRoot, mnuSendMessage_Click);
            mnuSchedules = AddMenuItem(mnuToolRoot, mnuSchedules_Click);
            mnuWeeklyPlanUC = AddMenuItem(mnuToolRoot, mnuWeeklyPlanUC_Click);
            mnuDataRepair = AddMenuItem(mnuToolRoot, mnuDataRepair_Click);
            mnuClosingBooks = AddMenuItem(mnuToolRoot, mnuClosingBooks_Click);
            mnuDataBoltUp = AddMenuItem(mnuToolRoot, mnuDataBoltUp_Click);
            mnuProfitCalc = AddMenuItem(mnuToolRoot, mnuProfitCalc_Click);
            mnuDataClear = AddMenuItem(mnuToolRoot, mnuDataClear_Click);
            mnuDataClearPart = AddMenuItem(mnuToolRoot, mnuDataClearPart_Click);
            mnuEditedLog = AddMenuItem(mnuToolRoot, mnuEditedLog_Click);
            // This row and the next two start collapsed, so mnuEditedLog is followed directly by
            // mnuDataBackUp.
            mnuExpirDate = AddMenuItem(mnuToolRoot, mnuExpirDate_Click);
            mnuCopyCustomer = AddMenuItem(mnuToolRoot, mnuCopyCustomer_Click);
            mnuUserLog = AddMenuItem(mnuToolRoot, mnuUserLog_Click);
            mnuDataBackUp = AddMenuItem(mnuToolRoot, mnuDataBackUp_Clcik);
            mnuDataRestore = AddMenuItem(mnuToolRoot, mnuDataRestore_Clcik);
            // Separates backup and restore from the offline rows.
            sep_Off = AddSeparator(mnuToolRoot);
            mnuOffLine = AddMenuItem(mnuToolRoot, mnuOffLine_Clcik);
            mnuOffLineStart = AddMenuItem(mnuToolRoot, mnuOffLineStart_Clcik);
            mnuNewVerUpdate = AddMenuItem(mnuToolRoot, mnuNewVerUpdate_Click);
            mnuRequest = AddMenuItem(mnuToolRoot, mnuRequest_Click);
            mnuUseAfter = AddMenuItem(mnuToolRoot, mnumnuUseAfter_Click);
            mnuHomepage = AddMenuItem(mnuToolRoot, mnuHomepage_Click);
            mnuVideoLecture = AddMenuItem(mnuToolRoot, mnuVideoLecture_Click);
            // Below this line, mnuAsFileUpload and the two Kb rows stay visible, while the other
            // four rows start collapsed.
            sep_AsFileUpload = AddSeparator(mnuToolRoot);
            mnuAsFileUpload = AddMenuItem(mnuToolRoot, mnuAsFileUpload_Click);
            // Start of three collapsed rows, through mnuCallHistoryReportUC.
            mnuWelrarioNoticeBoardManage = AddMenuItem(mnuToolRoot, mnuWelrarioNoticeBoardManage_Click);
            mnuBramezaOptimizeManage = AddMenuItem(mnuToolRoot, mnuBramezaOptimizeManage_Click);
            mnuCallHistoryReportUC = AddMenuItem(mnuToolRoot, mnuCallHistoryReportUC_Click);
            mnuKbTransResultReportUC = AddMenuItem(mnuToolRoot, mnuKbTransResultReportUC_Click);
            mnuKbTransferWindow = AddMenuItem(mnuToolRoot, mnuKbTransferWindow_Click);
            // Last tool row, collapsed at start.
            mnuASManagement = AddMenuItem(mnuToolRoot, mnuASManagement_Click);

            //쇼핑몰
            mnuMallManageRoot = AddMenuItem(mainMenu);
            // Listed in both HiddenMenuItems and DisabledMenuItems, so it is collapsed and greyed
            // out.
            mnuShopMallManageUC = AddMenuItem(mnuMallManageRoot, mnuShopMallManageUC_Click);
            // Disabled but visible, so it shows greyed and raises no Click.
            mnuOpenMarketLiteManage = AddMenuItem(mnuMallManageRoot, mnuOpenMarketLiteManage_Click);
            // Root in both lists. Its two children cannot be opened while the root is collapsed or
            // disabled.
            mnuShopLinkerRoot = AddMenuItem(mnuMallManageRoot);
            mnuSLinkerProdcutManage = AddMenuItem(mnuShopLinkerRoot, mnuSLinkerProdcutManage_Click);
            mnuSLinkerOrderManage = AddMenuItem(mnuShopLinkerRoot, mnuSLinkerOrderManage_Click);
            // Disabled but visible.
            mnuMjOpenMarketManage = AddMenuItem(mnuMallManageRoot, mnuMjOpenMarketManage_Click);
            // Submenu root, collapsed at start.
            mnuGodo5ManageRoot = AddMenuItem(mnuMallManageRoot);
            mnuGodo5ProdcutManageUC = AddMenuItem(mnuGodo5ManageRoot, mnuGodo5ProdcutManageUC_Click);
            mnuGodo5OrderManageUC = AddMenuItem(mnuGodo5ManageRoot, mnuGodo5OrderManageUC_Click);
            mnuGodo5InvoiceOutputManageUC = AddMenuItem(mnuGodo5ManageRoot, mnuGodo5InvoiceOutputManageUC_Click);
            // Collapsed at start, and so is the nested picking submenu inside it.
            mnuAllalorManageRoot = AddMenuItem(mnuMallManageRoot);
            // Two levels deep: the picking items sit under mnuAllalorOutManageRoot, which sits
            // inside mnuAllalorManageRoot.
            mnuAllalorOutManageRoot = AddMenuItem(mnuAllalorManageRoot);
            mnuAllalorOrderPinkingManageUC = AddMenuItem(mnuAllalorOutManageRoot, mnuAllalorOrderPinkingManageUC_Click);
            mnuAllalorOrderPickingConFirmManageUC = AddMenuItem(mnuAllalorOutManageRoot, mnuAllalorOrderPickingConFirmManageUC_Click);
            // Collapsed at start.
            mnuCafe24ManageRoot = AddMenuItem(mnuMallManageRoot);
            mnuCafe24ProductManageUC = AddMenuItem(mnuCafe24ManageRoot, mnuCafe24ProductManageUC_Click);
            mnuCafe24OrderManageUC = AddMenuItem(mnuCafe24ManageRoot, mnuCafe24OrderManageUC_Click);
            mnuCafe24InvoiceOutputManageUC = AddMenuItem(mnuCafe24ManageRoot, mnuCafe24InvoiceOutputManageUC_Click);
            // This root, mnuPlayAuto20ManageRoot and mnuBrinelixManageRoot are in neither list, so
            // they are the submenus the mall menu shows by default.
            mnuPlayAutoManageRoot = AddMenuItem(mnuMallManageRoot);
            mnuPlayAutoProductManageUC = AddMenuItem(mnuPlayAutoManageRoot, mnuPlayAutoProductManageUC_Click);
            mnuPlayAutoOrderManageUC = AddMenuItem(mnuPlayAutoManageRoot, mnuPlayAutoOrderManageUC_Click);
            mnuPlayAuto20ManageRoot = AddMenuItem(mnuMallManageRoot);
            mnuPlayAuto20ProductManageUC = AddMenuItem(mnuPlayAuto20ManageRoot, mnuPlayAuto20ProductManageUC_Click);
            mnuPlayAuto20OrderManageUC = AddMenuItem(mnuPlayAuto20ManageRoot, mnuPlayAuto20OrderManageUC_Click);
            // These three direct children of mnuMallManageRoot start collapsed.
            mnuBramezaSaleDeilCalManageUC = AddMenuItem(mnuMallManageRoot, mnuBramezaSaleDeilCalManageUC_Click);
            mnuBramezaSaleInvoiceOutPutManageUC = AddMenuItem(mnuMallManageRoot, mnuBramezaSaleInvoiceOutPutManageUC_Click);
            mnuBramezaSaleDeliveryListManageUC = AddMenuItem(mnuMallManageRoot, mnuBramezaSaleDeliveryListManageUC_Click);
            // Last submenu of the mall menu, visible by default.
            mnuBrinelixManageRoot = AddMenuItem(mnuMallManageRoot);
            mnuBrinelixCustManageUC = AddMenuItem(mnuBrinelixManageRoot, mnuBrinelixCustManageUC_Click);
            mnuBrinelixOrderManageUC = AddMenuItem(mnuBrinelixManageRoot, mnuBrinelixOrderManageUC_Click);

            //등록
            mnuRegRoot = AddMenuItem(mainMenu);
            // First row of the registration menu.
            mnuRegBaseWindow = AddMenuItem(mnuRegRoot, mnuRegBaseWindow_Click);
            // Sets mnuRegBaseWindow apart from the network rows.
            sep_RegBase = AddSeparator(mnuRegRoot);
            mnuRegNetWorkWindow = AddMenuItem(mnuRegRoot, mnuRegNetWorkWindow_Click);
            mnuRegNetWorkManageWindow = AddMenuItem(mnuRegRoot, mnuRegNetWorkManageWindow_Click);
            // Separates the network rows from the PDA row.
            sep_RegNetWork = AddSeparator(mnuRegRoot);
            mnuRegPdaWindow = AddMenuItem(mnuRegRoot, mnuRegPdaWindow_Click);
            // Separates the PDA row from the rows below it.
            sep_RegPda = AddSeparator(mnuRegRoot);
            // Collapsed at start, so by default sep_RegPda is followed by mnuRegAcntWindow.
            mnuRegPosWindow = AddMenuItem(mnuRegRoot, mnuRegPosWindow_Click);
            mnuRegAcntWindow = AddMenuItem(mnuRegRoot, mnuRegAcntWindow_Click);
            mnuLoginFree = AddMenuItem(mnuRegRoot, mnuLoginFree_Click);
            mnuRemote = AddMenuItem(mnuRegRoot, mnuRemote_Click);
            // mnuRequest2 uses the same handler as mnuRequest in the tools menu, so both entries
            // behave alike unless the handler checks sender.
            mnuRequest2 = AddMenuItem(mnuRegRoot, mnuRequest_Click);
            // After mnuRequest2, the last three rows go onto mnuRegRoot in this order.
            mnuBuyPaper = AddMenuItem(mnuRegRoot, mnuBuyPaper_Click);
            mnuRequestFunc = AddMenuItem(mnuRegRoot, mnuRequestFunc_Click);
            mnuHR = AddMenuItem(mnuRegRoot, mnuHR_Click);

            // A top-level item with a handler and no children. Clicking it on the menu bar raises
            // Click at once instead of opening a submenu.
            mnuClose = AddMenuItem(mainMenu, mnuClose_Click);
        }
        #endregion

        //로고 영역
        private void BuildLogoPanel()
        {
            // InitializeComponent docks spLogo right after this method returns. DockPanel.SetDock
            // throws on a null element, so this method must run before that call.
            spLogo = new StackPanel();
            // Children are laid out left to right in the order in which they are added below.
            spLogo.Orientation = Orientation.Horizontal;
            // The StackPanel has no Background, so presses on its empty parts are not hit and
            // never reach these handlers. They only get presses that route up from the children.
            // Button, TextBox and ComboBox mark the left press handled themselves, so the
            // left-button handler does not see presses on them.
            spLogo.MouseLeftButtonDown += DockPanel_MouseLeftButtonDown;
            spLogo.MouseRightButtonDown += DockPanel_MouseRightButtonDown;

            // The first child, at the left end of the strip. SelectedIndex stays -1 until the user
            // picks an item.
            cmbCidTestType = new ComboBox();
            // btnSeeIDTest_Click sends the test number as a direct call (InputSeeID's _bDirect) only at index 1;
            // the texts are not in the sources, so each item shows the _bDirect it passes.
            cmbCidTestType.Items.Add(bool.FalseString);
            cmbCidTestType.Items.Add(bool.TrueString);
            spLogo.Children.Add(cmbCidTestType);

            // Added with no children and no size, so the Grid shows nothing until something is put
            // into it.
            gdAxLGUBASEOPENAPI = new Grid();
            spLogo.Children.Add(gdAxLGUBASEOPENAPI);

            // Starts empty, because no Text is set.
            txtSeeIDTelNum = new TextBox();
            spLogo.Children.Add(txtSeeIDTelNum);

            // No Content is set here, so the button shows no text of its own. Its Click runs
            // btnSeeIDTest_Click.
            btnSeeIDTest = new Button();
            btnSeeIDTest.Click += btnSeeIDTest_Click;
            spLogo.Children.Add(btnSeeIDTest);

            // Has no Source, so it takes no width until a source is assigned.
            imgLogo = new Image();
            spLogo.Children.Add(imgLogo);

            // Empty until its Text is assigned.
            txtCompanyName = new TextBlock();
            spLogo.Children.Add(txtCompanyName);

            // The last child, at the right end of the strip. It also starts with no Source.
            imgClient = new Image();
            spLogo.Children.Add(imgClient);
        }

        //상태 표시줄
        private void BuildStatusBar()
        {
            // Same rule as the logo strip: mainToolBar has to exist before InitializeComponent
            // docks it to the bottom.
            mainToolBar = new ToolBar();
            // Preview events tunnel. This handler runs on the toolbar before any button sees the
            // right press, and can mark it handled.
            mainToolBar.PreviewMouseRightButtonDown += mainToolBar_PreviewMouseRightButtonDown;
            // The status texts have their own bar: LoadToolbarMenu rebuilds the toolbar's items.
            statusBar = new System.Windows.Controls.Primitives.StatusBar();

            // Entries show left to right in the order they are added.
            txtHost = new TextBlock();
            // StatusBar wraps each TextBlock in a StatusBarItem container of its own.
            statusBar.Items.Add(txtHost);
            txtDbUser = new TextBlock();
            statusBar.Items.Add(txtDbUser);
            txtLoginID = new TextBlock();
            statusBar.Items.Add(txtLoginID);
            txtLoginName = new TextBlock();
            statusBar.Items.Add(txtLoginName);
            txtLicenseNum = new TextBlock();
            statusBar.Items.Add(txtLicenseNum);
            txtUlimit = new TextBlock();
            // The last text before the separator.
            statusBar.Items.Add(txtUlimit);
            // Inside a StatusBar a Separator takes the status bar's separator style instead of the
            // default horizontal line.
            sepPCName = new Separator();
            // StatusBar uses a Separator as its own container instead of wrapping it in a
            // StatusBarItem.
            statusBar.Items.Add(sepPCName);
            txtPCName = new TextBlock();
            // The PC name and the offline status follow the separator, as the last entries of the
            // bar.
            statusBar.Items.Add(txtPCName);
            txtOffLineStatus = new TextBlock();
            statusBar.Items.Add(txtOffLineStatus);
        }

        //작업 영역(좌측 메뉴 + 도킹 화면)
        private void BuildWorkArea()
        {
            // This panel gets no Dock value and InitializeComponent adds it last to the root
            // DockPanel. DockPanel fills its last child by default, so the work area takes
            // whatever space the menu, the logo strip and the status bar leave.
            dockPanel = new DockPanel();

            // Expander starts collapsed (IsExpanded defaults to false), so the menu tree stays
            // hidden until the user expands it. ExpandDirection.Right makes it open toward the
            // docking area.
            expLeftMenu = new Expander();
            expLeftMenu.ExpandDirection = ExpandDirection.Right;
            // Docked left inside dockPanel, so the expander stays on the work area's left edge.
            DockPanel.SetDock(expLeftMenu, Dock.Left);
            dockPanel.Children.Add(expLeftMenu);

            // The inner DockPanel lets the option row sit at the top and the tree take the rest of
            // the height.
            DockPanel leftMenuPanel = new DockPanel();
            expLeftMenu.Content = leftMenuPanel;

            // Docked to the top and added before trvMenu, so the option row stays above the tree.
            StackPanel leftMenuOptions = new StackPanel();
            leftMenuOptions.Orientation = Orientation.Horizontal;
            DockPanel.SetDock(leftMenuOptions, Dock.Top);
            leftMenuPanel.Children.Add(leftMenuOptions);

            // No Content is set here. Its Click runs btnMenuOption_Click.
            btnMenuOption = new Button();
            btnMenuOption.Click += btnMenuOption_Click;
            leftMenuOptions.Children.Add(btnMenuOption);

            // Click is raised only when the user toggles the box. Setting IsChecked from code does
            // not run chkHiddenMenuView_Click.
            chkHiddenMenuView = new CheckBox();
            chkHiddenMenuView.Click += chkHiddenMenuView_Click;
            leftMenuOptions.Children.Add(chkHiddenMenuView);

            trvMenu = new TreeView();
            // As the last child of leftMenuPanel, the tree fills the height below the option row.
            leftMenuPanel.Children.Add(trvMenu);

            // The DevExpress layout manager that hosts the docked screens. It fills the area to
            // the right of the expander.
            dockManager = new DockLayoutManager();
            // Both mouse handlers are attached to the ordinary bubbling events, so a press that a
            // docked child marks handled does not reach them.
            dockManager.MouseRightButtonDown += dockManager_MouseRightButtonDown;
            dockManager.MouseLeftButtonDown += dockManager_MouseLeftButtonDown;
            dockManager.DockItemClosed += dockManager_DockItemClosed;
            // Added after the expander with no Dock value, it is the last child here and fills the
            // space to the right of the left menu.
            dockPanel.Children.Add(dockManager);

            // The brush is created without an ImageSource, so the background stays empty until one
            // is set. Because the same brush is kept in imgBrush, the image can be changed through
            // it without replacing dockManager.Background.
            imgBrush = new ImageBrush();
            // A non-null brush makes the layout manager hit-testable over its whole area, even
            // while the brush has no image and draws nothing. So the mouse handlers above also see
            // presses on empty space.
            dockManager.Background = imgBrush;

            //배경 이미지 메뉴
            ContextMenu imageMenu = new ContextMenu();
            // The context menu lists these entries in the order they are created here.
            mnuImageTile = AddMenuItem(imageMenu, mnuImageTile_Click);
            // The eight context menu rows are built with the same AddMenuItem helper as the main
            // menu, each with its own handler.
            mnuImageNone = AddMenuItem(imageMenu, mnuImageNone_Click);
            mnuImageChange = AddMenuItem(imageMenu, mnuImageChange_Click);
            mnuImageClear = AddMenuItem(imageMenu, mnuImageClear_Click);
            mnuImageNomal = AddMenuItem(imageMenu, mnuImageNomal_Click);
            mnuImageColorChange = AddMenuItem(imageMenu, mnuImageColorChange_Click);
            mnuImageNomalColor = AddMenuItem(imageMenu, mnuImageNomalColor_Click);
            // Last row of the context menu. Once the menu is assigned below, it also opens for
            // right-clicks on docked content that has no ContextMenu of its own, because WPF looks
            // up the element tree for the nearest one.
            mnuImageMenuClose = AddMenuItem(imageMenu, mnuImageMenuClose_Click);
            // WPF opens this menu when the right button is released.
            // dockManager_MouseRightButtonDown runs on the press, so it runs before the menu
            // appears, and marking that press handled does not stop the menu.
            dockManager.ContextMenu = imageMenu;
        }
    }
}
