using DevExpress.Utils;
using FluentFTP;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Net.Http;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace J3Main
{
    /// <summary>
    /// 주문서등록 화면
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        /// <summary>
        /// The table-name fields are readonly, so they can only be assigned in a constructor. Every
        /// later query on this screen sees the same names for the life of the instance.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private readonly string SUB_TABLE_NAME;
        private readonly string DELIV_TABLE_NAME;
        private readonly string DET_SALE_TABLE_NAME;

        /// <summary>
        /// The setter is private, so only this class can move MasterIndex. Other code can read
        /// which order header is loaded but cannot switch it.
        /// </summary>
        public int MasterIndex { get; private set; }

        private J3Main.DbObject.SaleOrderMstTable m_dbMst;
        private J3Main.DbObject.SaleOrderDetTable m_dbDet;

        /// <summary>
        /// Both tables start as null rather than empty. Any code that can run before the first load
        /// must check for null before touching rows or columns.
        /// </summary>
        private DataTable m_dtTableMst = null;
        private DataTable m_dtTableDet = null;
        private DataTable m_dtTableRaw;           // 물건 받을 테이블.
        private DataTable m_dtTable_Err;          // 에러 체크 테이블.
        /// <summary>
        /// A DataRow stays tied to the DataTable that created it. If the table is replaced by a
        /// reload, this field still points at the row of the old table until it is assigned again.
        /// </summary>
        private DataRow m_dtRowMst;
        /// <summary>
        /// Same rule as the master row: after the customer data is re-read, this reference must be
        /// refreshed or it keeps the earlier values.
        /// </summary>
        private DataRow m_dtRowCust;
        private DataTable m_prodFindedTable;




        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private IConfigManager m_cfgGridMail;

        private BizMode m_bizMode;
        /// <summary>
        /// Starts false, so the screen does not treat itself as holding a new header until
        /// something sets this flag explicitly.
        /// </summary>
        private bool m_isNewMaster = false;
        private bool m_isRefreshMaster;
        private bool m_isRefreshEmptyChecker;
        private bool m_isClosedData;

        private string[] m_gridTabStops;

        private bool m_isReadOnlyAuth = false;
        private System.Windows.Controls.RadioButton[] m_rdoOrdStates;

        private PriceFluctuation ucPriceFluctuation;
        private CallaVel.SaleCustomerInfoPanel ucSaleCustomerInfoPanel;

        private DataTable m_dtTable_BomAutoOrder;
        /// <summary>
        /// Starts as string.Empty, never null, so string methods can be called on it without a null
        /// check.
        /// </summary>
        private string m_LockUuid = string.Empty;
        private J3Main.DbObject.CustomerLockTable m_dbLock;
        /// <summary>
        /// Starts false; any lock handling guarded by this flag stays off until an option turns it
        /// on.
        /// </summary>
        private bool m_bOptLock = false;

        private J3Main.DbObject.SaleOrderSubDetTable m_dbSubDet;

        /// <summary>
        /// Starts false; it is a plain bool field with no synchronisation, so it is only meaningful
        /// when set and read on the same (UI) thread.
        /// </summary>
        private bool m_bForceCellValueChanged = false;

        private bool m_bAllalorOptionYn = false;

        /// <summary>
        /// Starts null; code reading arguments from this dictionary must handle the case where none
        /// were given.
        /// </summary>
        private Dictionary<string, object> m_args = null;

        /// <summary>
        /// Held as double, so fractional counts are kept; comparing it with whole numbers needs
        /// care with rounding.
        /// </summary>
        double m_dMoveTotalCnt = 0;
        DataTable m_MoveTable;

        /// <summary>
        /// Win32 SetDefaultPrinter from the Windows print spooler. It changes the default printer
        /// for the whole Windows user session, not just this screen, so any other program printing
        /// afterwards uses the new printer too. It returns false on failure, and a caller that
        /// ignores the result keeps printing to the old default without noticing.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Winspool.drv", EntryPoint = "SetDefaultPrinter")]
        public static extern bool SetDefaultPrinter(string name);

        /// <summary>
        /// Starts null; code that closes the wait dialog must check for null when none was opened.
        /// </summary>
        private MjWpfForms.WaitDialog m_Wait = null;
        private DataRow m_dtRowOffice;

        /// <summary>
        /// Starts at -1 rather than 0, because 0 is a valid index; a check against -1 is how "no
        /// value yet" is told apart from the first position.
        /// </summary>
        private int m_iFocusProd = -1;
        /// <summary>
        /// The string fields here start as "" instead of null, so concatenation and comparisons
        /// work before any customer is loaded.
        /// </summary>
        private string m_sAddrD = "";
        private string m_sCust_Code2 = "";
        private string m_sCust_Remarks = "";
        private string m_sProdUuid = "";
        private bool m_bTabCheck = false;
        private bool mIsUpdateQty;
        private bool mIsNewSerial;
        private bool m_isChangeSerial; // 제품을 바꾼 경우 바로 잡기 위한 용도.
        private bool mIsNotUpdateSerial;
        private bool isDlivDate;
        private J3Main.BaseClasses.OptionWindowHelper m_helper;

        // 출고형태 확인..
        private bool m_IsPrintComplias;

        #region PrintVariable
        private bool m_isPrintSeal;
        private string m_PrintSealPath;
        private string m_PrintDateFormat;
        private string m_PrintTitle;
        private string m_PrintOfficeName;
        private string m_PrintOfficeCode;
        private bool m_isPrintEstiNum;
        private bool m_isPrintNorm;
        private string m_PrintName;
        private bool m_isPrintCode;
        private int m_iPrintCodeKind; 
        private bool m_isPrintProvider;
        private bool m_isPrintTotal;
        private bool m_isPrintDeliverydate;
        private bool m_isPrintConvertBox;
        private int m_PrintConvertBox;
        private int m_PrintFontSize;
        private bool m_isPrintVat;
        /// <summary>
        /// Despite the m_is prefix this is an int, not a bool, so it can hold more than two states.
        /// </summary>
        private int m_isPrintSetVat;
        private bool m_isPrintConsignee;
        private bool m_isPrintPriceAmt;
        private bool m_isPrintRefer;
        private string m_PrintRefer;
        private int m_PrintSealKInd;
        /// <summary>
        /// Stored as double, so the seal size can be fractional.
        /// </summary>
        private double m_PrintSealSize;
        private bool m_isPrintRemarks;
        private string m_PrintRemarksType;
        private string m_sPrintMungu;
        private bool m_isPrintfbEmployee;

        /// <summary>
        /// Stored as double, so a print width can hold a fractional value.
        /// </summary>
        private double m_DataGridPrintWith;
        #endregion  //PrintVariable영역

        private int m_iAllalorType;
        private int m_iCustType;
        private int m_iPurchasetype;
        private string m_sCheckAuthName;            //권한체크
        private int m_iBelnenorType;
        /// <summary>
        /// Also an int despite the m_is prefix; compare it with numbers, not with true or false.
        /// </summary>
        private int m_isAllalorPrintType;

        private bool m_bQuickProdYn;
        private bool m_isAllalorQnaYn;
        /// <summary>
        /// Both grid flags start false; they only change once something explicitly sets them.
        /// </summary>
        private bool m_bMoveLastRow = false;
        private bool m_bFirstGridFocus=false;
        private int m_iCombobigotype;
        private int m_iDelstatustype;
        private bool m_bIsProfitRateUseBuyPrice;    // 마진율 계산 시 실매입가 사용
        private bool m_bIsReportHeader;
        /// <summary>
        /// These are public fields, not properties. Other classes can read and write them directly,
        /// so renaming or retyping one changes every caller, and no validation runs on assignment.
        /// </summary>
        public long m_nCurPoint;
        public bool m_bFixedPoint;
        public string m_sExprieDate;
        public string m_sPtUserID;
        public string m_sPtUserName;

        /// <summary>
        /// Despite the m_b prefix these two are strings, not bools; treat them as text values.
        /// </summary>
        public string m_bBizMoashotFromTel;
        public string m_bBizMoashotToTel;
        /// <summary>
        /// Starts at -1 rather than 0 so an unset load place can be told apart from a real code of
        /// 0.
        /// </summary>
        private int m_iLoadPlaceScode = -1;
        private DataTable m_dtCustomerLoadPlace;
        private J3Main.DbObject.SaleRequestTable m_dbSaleReq;
        /// <summary>
        /// Starts false; the related behaviour stays off until an option enables it.
        /// </summary>
        private bool m_bTalderio815Yn = false;
        private bool m_bUseStoreHousePlace;

        #region [화면 구성 요소]
        internal DockPanel backPanel;
        internal DockPanel rightPanel;
        internal DockPanel toolbarPanel;
        internal Button btnClose;
        internal Button btnNew;
        internal Button btnFind;
        internal Button btnDelAll;
        internal Button btnPay;
        internal TextBlock txtPayCaption;
        internal Button btnSendEmail;
        internal Button btnWeblinkRegPrint;
        internal Button btnMultiPrint;
        internal Button btnPrint;
        internal Button btnReciptPrint;
        internal Button btnShare;
        internal Button btnhelp;
        internal Button btnBizMoashot_log;
        internal Button btnExcel;
        internal Button btnOption;
        internal Button btnCopy;
        internal Button btnCopyData;
        internal TextBlock txtCopyData;
        internal Button btnEstimateSave;
        internal TextBlock txtEstimateSave;
        internal Button btnExportToSaleAll;
        internal TextBlock txtEdit;
        internal Button btnExportToSaleSel;
        internal Button btnNoExportToSaleAll;
        internal Button btnNoExportToSaleSel;
        internal Button btnExportToSale2;
        internal Button btnExportToBuyOrder;
        internal Button btnSaleLink;
        internal Image ImgSaleLink;
        internal TextBlock txtSaleLink;
        internal Button btnAllalorOrderDraft;
        internal TextBlock txtAllalorOrderDraft;
        internal Button btnAllalorOrderDraft_New;
        internal TextBlock txtAllalorOrderDraft_New;
        internal Button btnAllalorProforma;
        internal Button btnAllalorCommercial;
        internal Button btnPrint_ilogen;
        internal Button btnExportToMakeRequestAll;
        internal Button btnExportToMakePlanAll;
        internal Button btnExportToMakeOrdAll;
        internal Button btnDeadlineOrder;
        internal Separator sepMakeOrdBelnenor;
        internal Button btnExportToMakeOrdBelnenorAll;
        internal Button btnExportToBuyAutoOrder;
        internal Button btnReturnAccept;
        internal Image ImgReturnAccept;
        internal TextBlock txtReturnAccept;
        internal Button btnInvnMoveWork_Ch;
        internal Button btnTransOrder;
        internal Button btnSaleReq_Manual;
        internal System.Windows.Controls.Primitives.ToggleButton btnPriceInfo;
        internal Grid grid1;
        internal RowDefinition rowDefMst;
        internal RowDefinition rowDef1;
        internal StackPanel panelMaster;
        internal StackPanel spMst;
        internal Label lblClosingCaption;
        internal MjTextBox txtMidx;
        internal DockPanel dck_Belnenor_Status;
        internal Label lab_Belnenor_Status;
        internal DockPanel dck_Return;
        internal MjComboBox cmbReturnyn_allalor;
        internal Button btn_Return_Find;
        internal Label lblBalanceCaption;
        internal Label txtBalance;
        internal StackPanel pnlPrintYn;
        internal Label lblPrintYn;
        internal StackPanel pnlToolSmart;
        internal CheckBox chkReturnd;
        internal Label lblReturnUser;
        internal MjDateEdit dtpOrdDate;
        internal MjDateEdit dtpDlivDate;
        internal DockPanel dck_Dealtime;
        internal DevExpress.Xpf.Editors.TextEdit txtDealtime;
        internal DockPanel pnlCustomer;
        internal Button btnMemo;
        internal FindBox fbCustomer;
        internal DockPanel pnlProject;
        internal FindBox fbProject;
        internal FindBox fbEmployee;
        internal DockPanel dpEmployee_Delivery;
        internal FindBox fbEmployee_Delivery;
        internal DockPanel dpAllalor_Invoiceno;
        internal MjTextBox txtInvoiceno_moto;
        internal DockPanel dpCp_del_status;
        internal MjComboBox cmbCp_del_status;
        internal DockPanel dpBelnenor_DocNo;
        internal MjTextBox txtBelnenor_DocNo;
        internal Button btnDocNo;
        internal FindBox fbCreator;
        internal DockPanel dpEmployee_Vehicle;
        internal FindBox fbVehicle;
        internal MjComboBox cmbCp_combobigo;
        internal MjTextBox txtRemarks;
        internal MjComboBox cmbOrdRoute;
        internal MjComboBox cmbOrdRoute_Online;
        internal DockPanel pnlOrdState;
        internal RadioButton rdoOrdState0;
        internal RadioButton rdoOrdState1;
        internal RadioButton rdoOrdState2;
        internal RadioButton rdoOrdState3;
        internal RadioButton rdoOrdState4;
        internal DockPanel dck_Attachment_moto;
        internal MjTextBox txtAttachment_moto;
        internal Button btnPath;
        internal Button btnFileOpen;
        internal Button btnPathClear;
        internal DockPanel dck_Addfield2_moto;
        internal Label txtAddfield2_moto1;
        internal Label txtAddfield2_moto2;
        internal Label txtAddfield2_moto;
        internal DockPanel dck_Addfield1_moto;
        internal Label txtAddfield1_moto1;
        internal Label txtAddfield1_moto2;
        internal Label txtAddfield1_moto;
        internal DockPanel dck_PurchaseType_Allalor;
        internal MjComboBox cmbPurchasetype_allalor;
        internal DockPanel dpBelnenor_CustNm;
        internal MjTextBox txtBelnenor_CustNm;
        internal DockPanel dpBelnenor_Addr;
        internal MjTextBox txtBelnenor_Addr;
        internal DockPanel dck_Belnenor_Memo;
        internal MjTextBox txtBelnenor_Memo;
        internal MjTextBox txtCeoName;
        internal MjTextBox txtTelNo1;
        internal MjTextBox txtHpNo;
        internal MjTextBox txtFaxNo;
        internal DockPanel dckRate;
        internal MjTextBox txtDcRate;
        internal DockPanel dckEmail;
        internal MjTextBox txtEmail;
        internal Grid Grid_Sum;
        internal Label txtTotSupl;
        internal Label txtTotVat;
        internal Label txtTotDc;
        internal Label txtTotAmt;
        internal Label txtTotQty;
        internal Label lblTotWtLabel;
        internal Label txtTotWt;
        internal Expander expander1;
        internal RowDefinition rdf_ask1;
        internal RowDefinition rdf_ask2;
        internal FindBox fbCustomer2;
        internal MjTextBox txtTrackingNumber;
        internal Button btnTransInvoice;
        internal Button btnEdi_ilogen;
        internal MjTextBox txtConsigneeTelno;
        internal MjTextBox txtConsigneeHpno;
        internal MjTextBox txtConsigneeZipcode;
        internal Button btnConsigneeZipCode;
        internal MjTextBox txtConsigneeAddrM;
        internal MjTextBox txtConsigneeAddrD;
        internal MjTextBox txtTransportMsg;
        internal DockPanel dck_ask1;
        internal MjComboBox cmbAck_del_type;
        internal MjComboBox cmbAck_ship_type;
        internal MjNumericBox txtAsk_price;
        internal MjNumericBox txtAsk_ship_charge;
        internal MjNumericBox txtAsk_special_charge;
        internal MjNumericBox txtAsk_etc_charge;
        internal MjTextBox txtAsk_packing;
        internal DockPanel dck_ask2;
        internal MjTextBox txtAsk_memo;
        internal GridSplitter gdSplit2;
        internal RowDefinition rdf_AllalorDcChange;
        internal Button btnDel;
        internal Button btnRowInsert;
        internal Button btnDlivDateChange;
        internal Button btnProdInfo;
        internal DockPanel dckOfficeOut;
        internal MjComboBox cmbOffice_out;
        internal MjComboBox cmbStoreHouses_out;
        internal DockPanel dckOfficeIn;
        internal MjComboBox cmbOffice_in;
        internal MjComboBox cmbStoreHouses_in;
        internal Button btnInvnMoveWork;
        internal Image ImgInvnMoveWork;
        internal TextBlock txtInvnMoveWork;
        internal Button btnExportOrder;
        internal Image ImgnExportOrder;
        internal TextBlock txtnExportOrder;
        internal Button btnWrapOK;
        internal Button btnWrapCancel;
        internal Button btnProdFilter;
        internal Button btnCustInfo;
        internal DockPanel dck_AllalorPriceChange;
        internal MjNumericBox txtChangeBuyPrice;
        internal Button btnChangeBuyPrice;
        internal MjNumericBox txtChangeEtcPrice;
        internal Button btnChangeEtcPrice;
        internal DockPanel dpDoorType;
        internal MjComboBox cmbDoorType;
        internal MjComboBox cmbSort;
        internal ComboBoxItem cbmCode2;
        internal Border pnlStock;
        internal TextBlock txtStock;
        internal DockPanel dck_AllalorDcChange;
        internal MjNumericBox txtChangeTotalDcP1;
        internal Button btnChangeTotalDcP1;
        internal MjNumericBox txtChangeTotalDcP2;
        internal Button btnChangeTotalDcP2;
        internal MjNumericBox txtChangeSelDcP1;
        internal Button btnChangeSelDcP1;
        internal MjNumericBox txtChangeSelDcP2;
        internal Button btnChangeSelDcP2;
        internal MjDataGrid dataGrid1;
        internal DevExpress.Xpf.Grid.GridColumn col_progress;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColProgress;
        internal DevExpress.Xpf.Grid.GridColumn col_pcode1;
        internal DevExpress.Xpf.Grid.GridColumn col_pcode2;
        internal DevExpress.Xpf.Grid.GridColumn col_pce_bcode1;
        internal DevExpress.Xpf.Grid.GridColumn col_pce_bcode2;
        internal DevExpress.Xpf.Grid.GridColumn col_pce_bcode3;
        internal DevExpress.Xpf.Grid.GridColumn col_box_bcode1;
        internal DevExpress.Xpf.Grid.GridColumn col_box_bcode2;
        internal DevExpress.Xpf.Grid.GridColumn col_box_bcode3;
        internal DevExpress.Xpf.Grid.GridColumn col_pname;
        internal DevExpress.Xpf.Grid.GridColumn col_pnorm;
        internal DevExpress.Xpf.Grid.GridColumn col_cp2201_lot;
        internal DevExpress.Xpf.Grid.GridColumn col_unit_det;
        internal DevExpress.Xpf.Grid.GridColumn col_packqty;
        internal DevExpress.Xpf.Grid.GridColumn col_bowlpackqty;
        internal DevExpress.Xpf.Grid.GridColumn col_box_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_bowl_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_pce_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_fish_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_price;
        internal DevExpress.Xpf.Grid.GridColumn col_pricetype;
        internal DevExpress.Xpf.Grid.GridColumn col_box_price;
        internal DevExpress.Xpf.Grid.GridColumn col_dc;
        internal DevExpress.Xpf.Grid.GridColumn col_dc_bigo;
        internal DevExpress.Xpf.Grid.GridColumn col_sup_amt;
        internal DevExpress.Xpf.Grid.GridColumn col_vat;
        internal DevExpress.Xpf.Grid.GridColumn col_tot_amt;
        internal DevExpress.Xpf.Grid.GridColumn col_etc_price;
        internal DevExpress.Xpf.Grid.GridColumn col_etc_tot;
        internal DevExpress.Xpf.Grid.GridColumn col_etc_bigo;
        internal DevExpress.Xpf.Grid.GridColumn col_tax_type;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColTaxType;
        internal DevExpress.Xpf.Grid.GridColumn col_prod_wt;
        internal DevExpress.Xpf.Grid.GridColumn col_goods_cbm;
        internal DevExpress.Xpf.Grid.GridColumn col_delay_remarks_New;
        internal DevExpress.Xpf.Grid.GridColumn col_godo5_orderno_mast;
        internal DevExpress.Xpf.Grid.GridColumn col_cafe24_orderno_mast;
        internal DevExpress.Xpf.Grid.GridColumn col_invoiceno_det_moto;
        internal DevExpress.Xpf.Grid.GridColumn col_wrap_state2;
        internal DevExpress.Xpf.Grid.GridColumn col_remarks;
        internal DevExpress.Xpf.Grid.GridColumn col_remarks2;
        internal DevExpress.Xpf.Grid.GridColumn col_release_num;
        internal DevExpress.Xpf.Grid.GridColumn col_sitename;
        internal DevExpress.Xpf.Grid.GridColumn col_siteaddr;
        internal DevExpress.Xpf.Grid.GridColumn col_ord_status;
        internal DevExpress.Xpf.Grid.GridColumn col_dealdate;
        internal DevExpress.Xpf.Grid.GridColumn col_delivery_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_cancel_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_remainder_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_return_orgin;
        internal DevExpress.Xpf.Grid.GridColumn col_returncode_allalor_name;
        internal DevExpress.Xpf.Grid.GridColumn col_returndetail_bigo;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_name;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_zipcode;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_addr_m;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_addr_d;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_telno;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee_hpno;
        internal DevExpress.Xpf.Grid.GridColumn col_transport_msg;
        internal DevExpress.Xpf.Grid.GridColumn col_freight_term;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColfreight_term;
        internal DevExpress.Xpf.Grid.GridColumn col_tracking_number;
        internal DevExpress.Xpf.Grid.GridColumn col_input_type;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColInputType;
        internal DevExpress.Xpf.Grid.GridColumn col_data_created;
        internal DevExpress.Xpf.Grid.GridColumn col_data_creator;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColDataCreator;
        internal DevExpress.Xpf.Grid.GridColumn col_data_updated;
        internal DevExpress.Xpf.Grid.GridColumn col_data_updater;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColDataUpdater;
        internal DevExpress.Xpf.Grid.GridColumn col_loadplace;
        internal DevExpress.Xpf.Grid.GridColumn col_prod_remarks;
        internal DevExpress.Xpf.Grid.GridColumn col_min_optimum_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_max_optimum_qty;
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
        internal DevExpress.Xpf.Grid.GridColumn col_cust_buy_name;
        internal DevExpress.Xpf.Grid.GridColumn col_maker_name;
        internal DevExpress.Xpf.Grid.GridColumn col_buyprice;
        internal DevExpress.Xpf.Grid.GridColumn col_saleprice;
        internal DevExpress.Xpf.Grid.GridColumn col_midx;
        internal DevExpress.Xpf.Grid.GridColumn col_seq;
        internal DevExpress.Xpf.Grid.GridColumn col_pcode;
        internal DevExpress.Xpf.Grid.GridColumn col_jqty;
        internal DevExpress.Xpf.Grid.GridColumn color_name;
        internal DevExpress.Xpf.Grid.GridColumn color_code;
        internal DevExpress.Xpf.Grid.GridColumn color_display;
        internal DevExpress.Xpf.Grid.GridColumn col_keepqty;
        internal DevExpress.Xpf.Grid.GridColumn col_keepqty_ch;
        internal DevExpress.Xpf.Grid.GridColumn col_blqty;
        internal DevExpress.Xpf.Grid.GridColumn col_style_no;
        internal DevExpress.Xpf.Grid.GridColumn col_delivery_info;
        internal DevExpress.Xpf.Grid.GridColumn col_consignee;
        internal DevExpress.Xpf.Grid.GridColumn col_con_zipcode;
        internal DevExpress.Xpf.Grid.GridColumn col_con_addr;
        internal DevExpress.Xpf.Grid.GridColumn col_con_phone1;
        internal DevExpress.Xpf.Grid.GridColumn col_con_phone2;
        internal DevExpress.Xpf.Grid.GridColumn col_con_remarks;
        internal DevExpress.Xpf.Grid.GridColumn col_con_caltype;
        internal DevExpress.Xpf.Grid.GridColumn col_shipper;
        internal DevExpress.Xpf.Grid.GridColumn col_ship_addr;
        internal DevExpress.Xpf.Grid.GridColumn col_ship_phone;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_front;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_back;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_thickness;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_width;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_height;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_left_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_right_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_both_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_door_norm;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_hingebar;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_habu;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_gap;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_pin_p;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_key_k;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_key_p;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_anka_k;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_pin_f;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_cover;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_paint;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_lacquer;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_baegob;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_condens;
        internal DevExpress.Xpf.Grid.GridColumn col_belnenor_paint_text;
        internal DevExpress.Xpf.Grid.GridColumn col_sum_wt;
        internal DevExpress.Xpf.Grid.GridColumn col_email_send_date;
        internal DevExpress.Xpf.Grid.GridColumn col_sale_ord_cname;
        internal DevExpress.Xpf.Grid.GridColumn col_bom_order_yn;
        internal DevExpress.Xpf.Grid.GridColumn col_buy_profit_rate;
        internal DevExpress.Xpf.Grid.GridColumn col_insp_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_insp_det_yn;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbInsp_Det_Yn;
        internal DevExpress.Xpf.Grid.GridColumn col_insp_date;
        internal DevExpress.Xpf.Grid.GridColumn col_non_qty_s;
        internal DevExpress.Xpf.Grid.GridColumn col_non_qty_b;
        internal DevExpress.Xpf.Grid.GridColumn col_availqty1;
        internal DevExpress.Xpf.Grid.GridColumn col_availqty2;
        internal DevExpress.Xpf.Grid.GridColumn col_jqty_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_jqty_pce_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_jqty_box_qty;
        internal DevExpress.Xpf.Grid.GridColumn col_sname;
        internal DevExpress.Xpf.Grid.TableView tableView1;
        internal GridSplitter gdSplit1;
        internal Grid pnlProdDetail;
        #endregion


        #region [생성자]

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_bizMode"></param>
        /// 
        public SaleOrderSaveUC(BizMode _bizMode) : this(_bizMode, -1 , 0 , 0)
        {
        }
        #endregion

        /// <summary>
        /// 그리드 스플리터 버전
        /// </summary>
        private const string GRID1_GRIDSPLITTER_VERSION = "1";
    }
}
