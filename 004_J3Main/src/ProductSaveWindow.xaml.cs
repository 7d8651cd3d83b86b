using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Settings;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{

    /// <summary>
    /// ProductSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductSaveWindow : Window
    {
        /// <summary>
        /// Maximum length for the product code. It is a compile-time constant, so changing it
        /// changes every place that uses it. Keep it in line with what the product table column can
        /// hold.
        /// </summary>
        private const int CODE_MAX_LENGTH = 6;
        /// <summary>
        /// Limit for the secondary code. It is declared separately from CODE_MAX_LENGTH even though
        /// both are 6, so either can change without affecting the other.
        /// </summary>
        private const int CODE1_MAX_LENGTH = 6;
        /// <summary>
        /// Upper bound for a barcode. It is ten times the code limit, so the barcode fields use
        /// their own limit rather than the code constants.
        /// </summary>
        private const int BARCODE_MAX_LENGTH = 60;

        // DB Object
        private ProductTable m_dbObject;
        /// <summary>
        /// Each product-related table below follows the same pattern: a table object paired with a
        /// DataTable that holds its rows in memory, so the two should be kept in step when one is
        /// added or removed.
        /// </summary>
        private ProductSetTable m_dbObject_ProductSet;
        private MultpriceTable m_dbObject_Multprice;
        /// <summary>
        /// Main in-memory table for the product row itself, separate from the detail tables that
        /// follow.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// Two separate configuration managers, one for the form and one for the grids, so form
        /// settings and grid layouts are stored apart.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// The save mode of the product record. The unit and box records below keep their own
        /// modes, so a product can be in one mode while its unit or box record is in another.
        /// </summary>
        private SaveMode m_saveMode;

        /// <summary>
        /// Unit and box rows are kept in separate tables from their storage-place rows, so each
        /// pair has to be filled and read together.
        /// </summary>
        private DataTable m_dtTable_Boru;
        private DataTable m_dtTable_Box;
        private DataTable m_dtTable_Boru_LoadPlace;
        private DataTable m_dtTable_Box_LoadPlace;
        private DataTable m_dtTable_Box_tmp; // 박스 이력 저장용
        /// <summary>
        /// Box rows to be written are held apart from the box rows that were loaded and from the
        /// history copy.
        /// </summary>
        private DataTable m_dtTable_SaveBox;
        private DataTable m_dtTable_ProductSet;

        /// <summary>
        /// Public so the caller can read or set the unit code; it starts empty, not null.
        /// </summary>
        public string Code_Boru = "";
        public SaveMode m_saveMode_Boru;

        /// <summary>
        /// Public box code, paired with m_saveMode_Box. It starts empty, not null.
        /// </summary>
        public string Code_Box = "";
        public SaveMode m_saveMode_Box;
        /// <summary>
        /// Starts false, so the box options are off until something turns them on.
        /// </summary>
        private bool m_bBoxUseYn = false;

        /// <summary>
        /// Multi-price rows are split into buy and sale tables. Both belong to the
        /// m_dbObject_Multprice table object.
        /// </summary>
        private DataTable m_dtTable_Multprice_Buy;
        private DataTable m_dtTable_Multprice_Sale;

        private ProductBuyTable m_dbObject_Product_Buy;
        private DataTable m_dtTable_Product_Buy;

        /// <summary>
        /// The touch flags below start false; each one belongs to the detail table declared just
        /// before it.
        /// </summary>
        bool m_bBuyTouch = false;

        private ProductLoadTable m_dbObject_Product_Load;
        private DataTable m_dtTable_Product_Loadplace;

        bool m_bLoadTouch = false;

        private ProductShopTable m_dbObject_Product_Shop;
        private DataTable m_dtTable_Product_Shop;
        /// <summary>
        /// The shop detail keeps its own save mode, separate from the product's m_saveMode.
        /// </summary>
        private SaveMode m_ShopSaveMode;

        private ProductShopOpTable m_dbObject_Product_Op;
        private DataTable m_dtTable_Product_Op;
        bool m_bOpTouch = false;

        private ProductShopAddTable m_dbObject_Product_Add;
        private DataTable m_dtTable_Product_Add;
        bool m_bAddTouch = false;

        private ShopProdRelTable m_dbObject_ShopPordRel;
        private DataTable m_dtTable_ShopProdRel;
        bool m_bShopProdRelTouch = false;

        private ProductPriceComTable m_dbObject_Product_PriceCom;
        private DataTable m_dtTable_Product_PriceCom;
        bool m_bPriceComTouch = false;

        private ProductEquipTable m_dbObject_Product_Equip;
        private DataTable m_dtTable_Product_Equip;
        bool m_bEquipTouch = false;
        bool m_bAddMultiPrice = false;

        private ProductExceptTable m_dbObject_Product_Except;
        private DataTable m_dtTable_Product_Except;
        bool m_bExcept = false;

        private OmProductTable m_dbObject_Product_Om;
        private DataTable m_dtTable_Product_Om;
        bool m_bOmTouch = false;
        /// <summary>
        /// Text boxes grouped into an array so the open-market fields can be handled in a loop.
        /// Their order has to match OpenDtArray.
        /// </summary>
        private MjTextBox[] txtOpenArray;
        private DataTable m_dtTable_Product_Naver;
        private DataTable m_dtTable_Product_11st;
        private DataTable m_dtTable_Product_Coupang;
        /// <summary>
        /// Holds the per-market link tables declared above. Its index order has to match
        /// txtOpenArray.
        /// </summary>
        private DataTable[] OpenDtArray;

        private DataTable m_dtTable_ProdLink;

        /// <summary>
        /// Starts false. It is kept apart from the other touch flags, which follow a different
        /// naming pattern.
        /// </summary>
        private bool m_IsProdLinkChanged = false;

        private PlayAuto20ProductLinkTable m_dbObject_Product_Pt;
        private DataTable m_dtTable_Product_Pt;
        /// <summary>
        /// Besides the product link rows, the full key list and the shop list are loaded into
        /// separate tables.
        /// </summary>
        private DataTable m_dtTable_PlayAuto;
        private DataTable m_dtTable_PlayAutoShop;
        private bool m_bPtTouch;
        /// <summary>
        /// Array of the PlayAuto text boxes, so they can be handled together.
        /// </summary>
        private MjTextBox[] txtPlayAutoArray;
        /// <summary>
        /// Whether a PlayAuto key exists. It is a plain field, so it is false until set.
        /// </summary>
        private bool m_bExistsPlayAutoKey;

        private Cafe24ProductLinkTable m_dbObject_Product_Cafe24;
        private DataTable m_dtTable_Product_Cafe24;
        /// <summary>
        /// Same layout as the PlayAuto group: link rows, key list, shop list, text-box array and
        /// key-exists flag.
        /// </summary>
        private DataTable m_dtTable_Cafe24;
        private DataTable m_dtTable_Cafe24Shop;
        private bool m_bCafe24Touch;
        private MjTextBox[] txtCafe24Array;
        private bool m_bExistsCafe24Key;

        /// <summary>
        /// Public category code. It starts at 0, so 0 means no category has been chosen.
        /// Cate_code_temp holds a second value beside it.
        /// </summary>
        public int Cate_code = 0;

        /// <summary>
        /// Public name and spec strings, both starting empty, that a caller can set before the
        /// window is used.
        /// </summary>
        public string Soltelio_Pname = "";
        public string Soltelio_Pnorm = "";

        /// <summary>
        /// Public flag the caller sets. As a plain bool field it defaults to false.
        /// </summary>
        public bool isHideProduct;

        /// <summary>
        /// Public copies of the unit and box tables as they were before editing, so a caller can
        /// compare them against the edited rows.
        /// </summary>
        public DataTable dtBeforeBoru;
        public DataTable dtBeforeBox;
        /// <summary>
        /// Configuration tables for before and after editing, so the two states can be compared.
        /// </summary>
        private DataTable dtConfigBefore;
        private DataTable dtConfigAfter;

        /// <summary>
        /// The order time window starts unchecked, with empty start and end strings rather than
        /// null.
        /// </summary>
        private bool _bOrderTimeChecked = false;
        private string _sOrderStart = string.Empty;
        private string _sOrderEnd = string.Empty;

        private BoxMode m_BoxMode;  // 가격보기 박스
        private bool m_bPointUseYn;
        private bool m_bImageFtp;


        /// <summary>
        /// Wait dialog kept as a field, so whatever opens it can also close it.
        /// </summary>
        private WaitDialog m_Wait;
        /// <summary>
        /// Option flags for features and industry-specific tabs. Each is false until set.
        /// </summary>
        private bool m_bJejoOptionYn;
        private bool m_bProdViewLoacl;
        private bool m_bAllalorOptionYn;
        private bool m_bBoxAutoCalYn;
        private bool m_bBritetiaCstYn;
        private bool m_bAnimalOptionYn;

        /// <summary>
        /// m_IsRenlevikChk sits beside the object used for the medical-device data.
        /// </summary>
        private ModRenlevik m_modmdeq;
        private bool m_IsRenlevikChk;

        /// <summary>
        /// One more option flag. Like the others it is false until set.
        /// </summary>
        bool m_bNongga2020;

        public int Cate_code_temp;


        /// <summary>
        /// Barcodes 4 to 20 for the piece, box and bowl units are kept in fields instead of text
        /// boxes. Only barcodes 1 to 3 have controls, so these must be carried through a save or
        /// they would be lost. All start empty, not null.
        /// </summary>
        private string m_sPce_bcode4 = "";
        private string m_sPce_bcode5 = "";
        private string m_sPce_bcode6 = "";
        private string m_sPce_bcode7 = "";
        private string m_sPce_bcode8 = "";
        private string m_sPce_bcode9 = "";
        private string m_sPce_bcode10 = "";
        private string m_sPce_bcode11 = "";
        private string m_sPce_bcode12 = "";
        private string m_sPce_bcode13 = "";
        private string m_sPce_bcode14 = "";
        private string m_sPce_bcode15 = "";
        private string m_sPce_bcode16 = "";
        private string m_sPce_bcode17 = "";
        private string m_sPce_bcode18 = "";
        private string m_sPce_bcode19 = "";
        private string m_sPce_bcode20 = "";
        private string m_sBox_bcode4 = "";
        private string m_sBox_bcode5 = "";
        private string m_sBox_bcode6 = "";
        private string m_sBox_bcode7 = "";
        private string m_sBox_bcode8 = "";
        private string m_sBox_bcode9 = "";
        private string m_sBox_bcode10 = "";
        private string m_sBox_bcode11 = "";
        private string m_sBox_bcode12 = "";
        private string m_sBox_bcode13 = "";
        private string m_sBox_bcode14 = "";
        private string m_sBox_bcode15 = "";
        private string m_sBox_bcode16 = "";
        private string m_sBox_bcode17 = "";
        private string m_sBox_bcode18 = "";
        private string m_sBox_bcode19 = "";
        private string m_sBox_bcode20 = "";
        private string m_sBowl_bcode4 = "";
        private string m_sBowl_bcode5 = "";
        private string m_sBowl_bcode6 = "";
        private string m_sBowl_bcode7 = "";
        private string m_sBowl_bcode8 = "";
        private string m_sBowl_bcode9 = "";
        private string m_sBowl_bcode10 = "";
        private string m_sBowl_bcode11 = "";
        private string m_sBowl_bcode12 = "";
        private string m_sBowl_bcode13 = "";
        private string m_sBowl_bcode14 = "";
        private string m_sBowl_bcode15 = "";
        private string m_sBowl_bcode16 = "";
        private string m_sBowl_bcode17 = "";
        private string m_sBowl_bcode18 = "";
        private string m_sBowl_bcode19 = "";
        private string m_sBowl_bcode20 = "";

        /// <summary>
        /// State for adding a group of products by spec: the current index, the total count, the
        /// list being worked through, and a progress dialog. The index should stay below the count.
        /// </summary>
        private int m_normGroupProductIndex;
        private int m_normGroupProductCnt;
        private DataTable m_normGroupProductListTable;
        private ProgressDialog m_normGroupProgWin;

        /// <summary>
        /// Product search results for the option, add-on and related-product grids, each kept in
        /// its own table.
        /// </summary>
        private System.Data.DataTable m_prodFindedTable_Op;
        private System.Data.DataTable m_prodFindedTable_OpAdd;
        private System.Data.DataTable m_prodFindedTable_Rel;

        #region [Controls]

        /// <summary>
        /// Control fields declared by hand. The names have to match the x:Name values in the XAML
        /// for the controls to be connected.
        /// </summary>
        internal StackPanel basePnl;
        internal ScrollViewer svMain;
        internal CheckBox chkCodeAuto;
        internal MjTextBox txtCode;
        internal DockPanel dpCode;
        internal CheckBox chkCode1Auto;
        internal MjTextBox txtCode1;
        internal DockPanel dpCode2;
        internal Label lblCode2;
        internal MjTextBox txtCode2;
        internal MjDatePicker dtpInDate;
        internal DockPanel dpName;
        internal Label lblName;
        internal MjTextBox txtName;
        internal DockPanel dpNorm;
        internal MjTextBox txtNorm;
        internal DockPanel dck_Cp2201;
        internal MjTextBox txtCp2201_lot;
        internal DockPanel dpProdcatecode;
        internal MjComboBox cmbProd_cate_code;
        internal Button btnProd;
        internal CheckBox chkPosMain;
        internal Label lblProd_cate_code2;
        internal Button btnProdCateGroup1;
        internal MjComboBox cmbProdCateGroup1;
        internal Label lblProd_cate_code3;
        internal Button btnProdCateGroup2;
        internal MjComboBox cmbProdCateGroup2;
        internal DockPanel dpPcebcode1;
        internal Label lblPce_bcode1;
        internal CheckBox chkBCodeSkip;
        internal MjTextBox txtPce_bcode1;
        internal DockPanel dpPcebcode2;
        internal CheckBox chkBcodeAuto;
        internal CheckBox chkBCodeChkDGT;
        internal Button btnBcode;
        internal MjTextBox txtPce_bcode2;
        internal MjTextBox txtPce_bcode3;
        internal MjTextBox txtBox_bcode1;
        internal MjTextBox txtBox_bcode2;
        internal MjTextBox txtBox_bcode3;
        internal MjTextBox txtBowl_bcode1;
        internal MjTextBox txtBowl_bcode2;
        internal MjTextBox txtBowl_bcode3;
        internal MjNumericBox txtPce_bcode3_qty;
        internal DockPanel dpRemarks;
        internal Label lblRemarks1;
        internal MjTextBox txtRemarks1;
        internal DockPanel dpColorname;
        internal Label lblColor_name;
        internal MjTextBox txtColor_name;
        internal DockPanel dpColorcode;
        internal DevExpress.Xpf.Editors.PopupColorEdit pceColer_code;
        internal DockPanel dpMakername;
        internal MjTextBox txtMaker_name;
        internal DockPanel dpMakercode;
        internal Label lblMaker_name;
        internal Button btnMaker;
        internal MjComboBox cmbMaker;
        internal DockPanel dpProdwt;
        internal MjNumericBox txtProdWt;
        internal RadioButton radStock_mng_n;
        internal RadioButton radStock_mng_y;
        internal DockPanel dplBowl;
        internal MjNumericBox txtBowlpackqty;
        internal DockPanel dplPackqty;
        internal Label lblPackqty;
        internal Button btnPackqty;
        internal MjNumericBox txtPackqty;
        internal DockPanel dpTaxYn;
        internal MjComboBox cmbTaxYn;
        internal DockPanel dpUnit;
        internal Button btnUnit;
        internal MjComboBox cmbUnit;
        internal MjNumericBox txtStockuseup;
        internal CheckBox chkDistribute;
        internal DockPanel dpLinkPcode;
        internal FindBox fbLinkPcode;
        internal MjTextBox txtAttachedfile;
        internal Button btnPath;
        internal Button btnFileOpen;
        internal Button btnPathClear;
        internal DockPanel dpImage;
        internal Button btnPic1;
        internal Image img1;
        internal Button btnDelete1;
        internal Button btnPic2;
        internal Image img2;
        internal Button btnDelete2;
        internal Button btnPic3;
        internal Image img3;
        internal Button btnDelete3;
        internal Button btnPic4;
        internal Image img4;
        internal Button btnDelete4;
        internal Button btnPic5;
        internal Image img5;
        internal Button btnDelete5;
        internal Button btnPic6;
        internal Image img6;
        internal Button btnDelete6;
        internal DockPanel dpImage_Add;
        internal Label lab_Image;
        internal Button btnPic1_Add;
        internal Image img1_Add;
        internal Button btnDelete1_Add;
        internal Button btnPic2_Add;
        internal Image img2_Add;
        internal Button btnDelete2_Add;
        internal Button btnPic3_Add;
        internal Image img3_Add;
        internal Button btnDelete3_Add;
        internal Button btnPic4_Add;
        internal Image img4_Add;
        internal Button btnDelete4_Add;
        internal Button btnPic5_Add;
        internal Image img5_Add;
        internal Button btnDelete5_Add;
        internal Button btnPic6_Add;
        internal Image img6_Add;
        internal Button btnDelete6_Add;
        internal DockPanel dpSlinker;
        internal MjTextBox txtSlinkercode;
        internal DockPanel dpGodo5;
        internal MjTextBox txtGodo5_code;
        internal DockPanel dpCafe24;
        internal MjTextBox txtCafe24_code;
        internal DockPanel dpCafe24_Allalor;
        internal MjTextBox txtCafe24_code2_allalor;
        internal DockPanel dpMasterCode;
        internal MjTextBox txtPlayAutoCode;
        internal DockPanel dpManageCode;
        internal MjTextBox txtManageCode;
        internal DockPanel dpBramezaProdPart;
        internal Button btnBramezaProdPart;
        internal MjComboBox cmbBramezaProdPart;
        internal DockPanel dpBrinelixMiscMast;
        internal MjComboBox cmbBrinelixMiscMast;
        internal DockPanel dpBrinelixMiscDet;
        internal MjComboBox cmbBrinelixMiscDet;
        internal DockPanel dplZalletraVolume;
        internal MjNumericBox txtZalletraVolume;
        internal DockPanel dplZalletraFreezePrice;
        internal MjNumericBox txtZalletraFreezePrice;
        internal DockPanel dplZalletraPackPrice;
        internal MjNumericBox txtZalletraPackPrice;
        internal DockPanel dplZalletraQtyPrice;
        internal MjNumericBox txtZalletraQtyBase;
        internal MjNumericBox txtZalletraQtyPrice;
        internal DockPanel dpCjBox;
        internal MjComboBox cmbCjBox;
        internal DockPanel dplInvPackQty;
        internal Label lblInvPackQty;
        internal MjNumericBox txtInvPackQty;
        internal DockPanel dplSollazo;
        internal MjNumericBox txtExtranum1;
        internal MjNumericBox txtExtranum2;
        internal DockPanel dpPackageCode;
        internal Button btnPackageType;
        internal MjComboBox cmbPackageType;
        internal CheckBox chkEord_hidden;
        internal CheckBox chkEord_Stop_yn;
        internal CheckBox chkEord_infinite_Stock;
        internal DockPanel dpEordBoxOnlyOrd;
        internal CheckBox chkEord_IsBoxOnlyOrd;
        internal Button btnHelpIsBoxOnlyOrd;
        internal MjTextBox txtEord_stop_reason;
        internal DockPanel dplOrderMaxQty;
        internal Button btnOrderMaxQty;
        internal MjNumericBox txtOrderMaxQty;
        internal DockPanel dplOrderMinQty;
        internal Button btnOrderMinQty;
        internal MjNumericBox txtOrderMinQty;
        internal DockPanel dpExcept;
        internal MjDataGrid dataGrid_Cust_Except;
        internal GridColumn col_ocode_except;
        internal GridColumn col_pcode_except;
        internal GridColumn col_ccode_except;
        internal GridColumn col_code1_except;
        internal GridColumn col_cname_except;
        internal GridColumn col_except_yn;
        internal TableView tableView_Cust_Except;
        internal DockPanel dpOrderTime;
        internal CheckBox chkOrderTime;
        internal MjTextBox txtOrderStart;
        internal MjTextBox txtOrderEnd;
        internal Expander expander1;
        internal TextBox txtNote;
        internal TabItem Tab_detail;
        internal DockPanel dock_buy1;
        internal Label lblBuyprice;
        internal MjNumericBox txtBuyprice;
        internal DockPanel dock_buy_hide;
        internal Label lblBuyprice_Hide;
        /// <summary>
        /// PasswordBox versions of the price fields, so the buying price can be shown hidden. Each
        /// hidden box pairs with a visible numeric box above it.
        /// </summary>
        internal PasswordBox txtBuyPrice_Hide;
        internal DockPanel dock_buy2;
        internal Label lblBuyprice_Box;
        internal Grid grd_buy;
        internal MjNumericBox txtBuyPrice_Display;
        internal DockPanel dplBuyPriceBowl;
        internal DockPanel dplBuyPriceBowltxt;
        internal MjNumericBox txtBuyPrice_Bowl;
        internal DockPanel dplBuyPriceBox;
        internal DockPanel dplBuyPriceBoxTxt;
        internal MjNumericBox txtBuyPrice_Box;
        internal DockPanel dock_buy2_hide;
        internal Label lblBuyprice_Box_Hide;
        internal Grid grd_buy_hide;
        internal PasswordBox txtBuyPrice_Display_Hide;
        internal DockPanel dplBuyPriceBowlHide;
        internal DockPanel dplBuyPriceBowlHideTxt;
        internal PasswordBox txtBuyPrice_Bowl_Hide;
        internal DockPanel dplBuyPriceBoxHide;
        internal DockPanel dplBuyPriceBoxHideTxt;
        internal PasswordBox txtBuyPrice_Box_Hide;
        internal DockPanel dock_sale1;
        internal Label lblSalePrice;
        internal MjNumericBox txtSaleprice;
        internal DockPanel dock_sale2;
        internal Grid grd_Sale;
        internal DockPanel dplSalePricePiece;
        internal DockPanel dplSalePricePieceTxt;
        internal MjNumericBox txtSalePrice_Display;
        internal DockPanel dplSalePriceBowl;
        internal DockPanel dplSalePriceBowltxt;
        internal MjNumericBox txtSalePrice_Bowl;
        internal DockPanel dblSalePriceBox;
        internal DockPanel dbpSalePriceBoxTxt;
        internal MjNumericBox txtSalePrice_Box;
        internal Image imgBasePrice;
        internal Label labBasePrice;
        internal Button btnMultiPirce;
        internal MjNumericBox txtBasePirce;
        internal FindBox fbEmployees;
        internal DockPanel dcp_PointRate;
        internal MjNumericBox txtPointRate;
        internal DockPanel dock_buy_sg;
        internal MjNumericBox txtBuyprice_sg;
        internal GroupBox grbCust;
        internal MjDataGrid dataGrid_Cust;
        internal GridColumn col_ocode;
        internal GridColumn col_pcode;
        internal GridColumn col_ccode;
        internal GridColumn col_code1;
        internal GridColumn col_cname;
        internal GridColumn col_main_yn;
        internal TableView tableView_Cust;
        internal GroupBox gbStock;
        internal Button btnStoreHouses;
        internal MjComboBox cmbStoreHouses;
        internal GroupBox gbLoadPlace;
        internal MjDataGrid dataGrid_Load;
        internal GridColumn col2_ocode;
        internal GridColumn col2_pcode;
        internal GridColumn col2_scode;
        internal GridColumn col2_sname;
        internal GridColumn col2_loadplace;
        internal ComboBoxEditSettings cmbLoadPlace;
        internal GridColumn col2_min_optimum_qty;
        internal GridColumn col2_max_optimum_qty;
        internal TableView tableView_Load;
        internal TabItem Tab_detail2;
        internal Label lblUserDefine1;
        internal MjTextBox txtUserDefine1;
        internal Label lblUserDefine2;
        internal MjTextBox txtUserDefine2;
        internal Label lblUserDefine3;
        internal MjTextBox txtUserDefine3;
        internal Label lblUserDefine4;
        internal MjTextBox txtUserDefine4;
        internal Label lblUserDefine5;
        internal MjTextBox txtUserDefine5;
        internal Label lblUserDefine6;
        internal MjTextBox txtUserDefine6;
        internal Label lblUserDefine7;
        internal MjTextBox txtUserDefine7;
        internal Label lblUserDefine8;
        internal MjTextBox txtUserDefine8;
        internal Label lblUserDefine9;
        internal MjTextBox txtUserDefine9;
        internal Label lblUserDefine10;
        internal MjTextBox txtUserDefine10;
        internal DockPanel dck_Custpricerate;
        internal MjNumericBox txt_custpricerate;
        internal TabItem tabBritetia;
        internal DockPanel dpcst_mix;
        internal MjTextBox txtcst_mix;
        internal DockPanel dpcst_mix_color;
        internal DevExpress.Xpf.Editors.PopupColorEdit pcecst_mix_color;
        internal DockPanel dpcst_min_safe_qty;
        internal MjNumericBox txtcst_min_safe_qty;
        internal DockPanel dpcst_max_safe_qty;
        internal MjNumericBox txtcst_max_safe_qty;
        internal DockPanel dpcst_angle_norm;
        internal MjTextBox txtcst_angle_norm;
        internal DockPanel dpcst_angle_qty;
        internal MjNumericBox txtcst_angle_qty;
        internal DockPanel dpcst_angle_per_qty;
        internal MjNumericBox txtcst_angle_per_qty;
        internal DockPanel dpcst_pack_qty;
        internal MjNumericBox txtcst_pack_qty;
        internal DockPanel dpcst_pack_box_qty;
        internal MjNumericBox txtcst_pack_box_qty;
        internal DockPanel dpcst_cycle_time;
        internal MjNumericBox txtcst_cycle_time;
        internal DockPanel dpcst_cycle_rate;
        internal MjNumericBox txtcst_cycle_rate;
        internal DockPanel dpcst_dipping_length;
        internal MjNumericBox txtcst_dipping_length;
        internal DockPanel dpcst_thickness;
        internal MjNumericBox txtcst_thickness;
        internal DockPanel dpcst_cutting_length;
        internal MjNumericBox txtcst_cutting_length;
        internal DockPanel dpcst_standard_weight;
        internal MjTextBox txtcst_standard_weight;
        internal DockPanel dpcst_qpp;
        internal MjTextBox txtcst_qpp;
        internal DockPanel dpcst_preheat_t;
        internal MjTextBox txtcst_preheat_t;
        internal DockPanel dpcst_preheat_c;
        internal MjTextBox txtcst_preheat_c;
        internal DockPanel dpcst_dipping_t;
        internal MjTextBox txtcst_dipping_t;
        internal DockPanel dpcst_dipping_c;
        internal MjTextBox txtcst_dipping_c;
        internal DockPanel dpcst_dipping_s;
        internal MjTextBox txtcst_dipping_s;
        internal DockPanel dpcst_dry_t;
        internal MjTextBox txtcst_dry_t;
        internal DockPanel dpcst_dry_c;
        internal MjTextBox txtcst_dry_c;
        internal DockPanel dpcst_cool_t;
        internal MjTextBox txtcst_cool_t;
        internal DockPanel dpcst_cool_c;
        internal MjTextBox txtcst_cool_c;
        internal DockPanel dpcst_release_t;
        internal MjTextBox txtcst_release_t;
        internal DockPanel dpcst_release_c;
        internal MjTextBox txtcst_release_c;
        internal DockPanel dpcst_release_r;
        internal MjTextBox txtcst_release_r;
        internal DockPanel dpcst_division_qty;
        internal MjNumericBox txtcst_division_qty;
        internal GroupBox gbdtock;
        internal CheckBox chkPcst_produce_yn;
        internal CheckBox chkPcst_cutting_yn;
        internal CheckBox chkPoneshot_yn;
        internal MjDataGrid dataGrid_Equip;
        internal GridColumn col_cst_equip_code;
        internal GridColumn col_cst_equip_name;
        internal TableView tableView_Equip;
        internal TabItem tabAcnt;
        internal FindBox fbBuyAcntCode;
        internal DockPanel dplSaleAcnt;
        internal FindBox fbSaleAcntCode;
        internal CheckBox chkacnt_tax_non;
        internal TabItem tbShop;
        internal CheckBox chkPSoldout;
        internal CheckBox chkPUse;
        internal CheckBox chkPType1;
        internal CheckBox chkPType2;
        internal CheckBox chkPType3;
        internal CheckBox chkPType4;
        internal DockPanel dpYammy;
        internal RowDefinition cdf_1;
        internal RowDefinition cdf_2;
        internal CheckBox chkPType5;
        internal CheckBox chkPType6;
        internal CheckBox chkPType7;
        internal CheckBox chkPNaver;
        internal MjComboBox cmbP_deli_type;
        /// <summary>
        /// Named combo box items, so code can refer to these delivery-type entries directly instead
        /// of by position.
        /// </summary>
        internal ComboBoxItem cmbiQtySetOver;
        internal ComboBoxItem cmbiOnlyVisitAndErrand;
        internal MjNumericBox txtPMinBuy;
        internal MjNumericBox txtPMaxBuy;
        internal MjNumericBox txtMarketprice;
        internal Button btnMultiKeyword;
        internal MjTextBox txtMultiKeyword;
        internal MjTextBox txtShopRemarks;
        internal MjTextBox txtOrigin;
        internal RadioButton radOptYn1;
        internal RadioButton radOptYn2;
        internal CheckBox chkRepProd;
        internal Button btnRepProd;
        internal CheckBox chkShopHidden;
        internal CheckBox chkJegomax;
        internal GroupBox grp_op;
        internal MjDataGrid dataGrid_Op;
        internal GridColumn col_Op_code;
        internal GridColumn col_Op_code1;
        internal GridColumn col_Op_name;
        internal GridColumn col_Op_norm;
        internal GridColumn col_Op_saleprice;
        internal GridColumn col_Op_seq;
        internal TableView tableView_Op;
        internal GroupBox grp_add;
        internal MjDataGrid dataGrid_Add;
        internal GridColumn col_Add_code;
        internal GridColumn col_Add_code1;
        internal GridColumn col_Add_name;
        internal GridColumn col_Add_norm;
        internal GridColumn col_Add_saleprice;
        internal GridColumn col_Add_seq;
        internal TableView tableView_Add;
        internal MjDataGrid dataGrid_Re;
        internal GridColumn col_Re_code;
        internal GridColumn col_Re_code1;
        internal GridColumn col_Re_name;
        internal GridColumn col_Re_norm;
        internal GridColumn col_Re_saleprice;
        internal GridColumn col_Re_seq;
        internal TableView tableView_Re;
        internal TabItem tbJejo;
        internal Button btnProdType;
        internal MjComboBox cmbProdType;
        internal MjNumericBox txtMakePirce;
        internal TabItem tbAllalor;
        internal MjTextBox txtGoods_Kr;
        internal MjTextBox txtGoods_Eng;
        internal MjTextBox txtGoods_Color;
        internal MjTextBox txtGoods_Size;
        internal MjTextBox txtGoods_Origin;
        internal MjNumericBox txtGoods_Cbm;
        internal MjTextBox txtGoods_hscode;
        internal MjComboBox cmbGoods_stype;
        internal MjComboBox cmbGoods_saletype;
        internal MjNumericBox txtGoods_Volume;
        internal DockPanel dcp_temp1;
        internal MjTextBox txtVer_name;
        internal MjNumericBox txtProduct_period_mt;
        internal DockPanel dcp_temp2;
        internal MjNumericBox txtGrowth_rate;
        internal MjNumericBox txtMoqqty;
        internal CheckBox chkGoods_Zerostock;
        internal CheckBox chkOrdersum_Except;
        internal CheckBox chkPinking_Except;
        internal CheckBox chkCcc_except;
        internal DockPanel dock_Goods_Buy1;
        internal MjNumericBox txtGoods_Buyprice;
        internal DockPanel dock_Goods_Buy1_Hide;
        internal PasswordBox txtGoods_Buyprice_Hide;
        internal DockPanel dock_Goods_Buy2;
        internal Grid grd_Goods_Buy;
        internal MjNumericBox txtGoods_Buyprice_Display;
        internal DockPanel dplGoods_BuypriceBowl;
        internal DockPanel dplGoods_BuypriceBowltxt;
        internal MjNumericBox txtGoods_Buyprice_Bowl;
        internal DockPanel dplGoods_BuypriceBox;
        internal DockPanel dplGoods_BuypriceBoxTxt;
        internal MjNumericBox txtGoods_Buyprice_Box;
        internal DockPanel dock_Goods_Buy2_hide;
        internal Grid grd_Goods_Buy_hide;
        internal PasswordBox txtGoods_Buyprice_Display_Hide;
        internal DockPanel dplGoods_BuypriceBowlHide;
        internal DockPanel dplGoods_BuypriceBowlHideTxt;
        internal PasswordBox txtGoods_Buyprice_Bowl_Hide;
        internal DockPanel dplGoods_BuypriceBoxHide;
        internal DockPanel dplGoods_BuypriceBoxHideTxt;
        internal PasswordBox txtGoods_Buyprice_Box_Hide;
        internal TabItem tbAnimal;
        internal RadioButton radOriginNull;
        internal RadioButton radOriginKor;
        internal RadioButton radOriginFor;
        internal GroupBox gbOriginKor;
        internal MjComboBox cmbAnimalTypeM;
        internal Button btnAnimalCateGroup;
        internal MjComboBox cmbAnimalTypeD1;
        internal MjComboBox cmbAnimalTypeD2;
        internal GroupBox gbOpt;
        internal RadioButton radOptNull;
        internal RadioButton radOptMeat;
        internal RadioButton radOptButch;
        internal GroupBox gbOriginFor;
        internal MjComboBox cmbOriginAnimalTypeD1;
        internal MjComboBox cmbOriginAnimalTypeD2;
        internal TabItem tbRenlevik;
        internal Label lbRenlevik;
        internal Button btnRenlevikProduct;
        internal MjTextBox txtRenlevik;
        internal Label labMdeqmeddevItemSeq;
        internal Label labMdeqseq;
        internal Label labMdequdiDiSeq;
        internal Label labMdeqentpname;
        internal Label labMdeqcobtypename;
        internal Label labMdeqitemName;
        internal Label labMdeqtypeName;
        internal Label labMdeqbrandName;
        internal Label labMdeqpermitno;
        internal Label labMdeqmeaclassno;
        internal Label labMdeqgrade;
        internal Label labMdequselotno;
        internal Label labMdequseitemseq;
        internal Label labMdequsemanufym;
        internal Label labMdequsetimelimit;
        internal Label labMdeqpackquantity;
        internal Label labMdequsersterilizationyn;
        internal Label labMdeqkityn;
        internal Label labMdeqrcpersalarycode;
        internal Label labRenlevikBeforeAdtStaDd;
        internal Label labRenlevikBeforeMxCprc;
        internal Label labRenlevikAdtStaDd;
        internal Label labRenlevikMxCprc;
        internal TabItem tabPriceCom;
        internal DockPanel dock_buy_Nongga1;
        internal MjNumericBox txtBuyprice_Nongga;
        internal DockPanel dock_sale_Nongga1;
        internal MjNumericBox txtSaleprice_Nongga;
        internal MjDataGrid dataGrid_pc;
        internal GridColumn colpc_pcode;
        internal GridColumn colpc_seq;
        internal GridColumn colpc_sitename;
        internal GridColumn colpc_siteurl;
        internal GridColumn colpc_price;
        internal TableView tableView_pc;
        internal TabItem tbExpriation;
        internal CheckBox chkExpriation_yn;
        internal RadioButton radExpriation_type1;
        internal RadioButton radExpriation_type2;
        internal MjNumericBox txtExpriation_day;
        internal TabItem tbOpenMarket;
        internal MjTextBox txtNaverPcode;
        internal MjTextBox txtNaverOPcode;
        internal MjTextBox txtGmarketPcode;
        internal MjTextBox txtGmarketOPcode;
        internal MjTextBox txt11stPcode;
        internal MjTextBox txt11stOPcode;
        internal MjTextBox txtInterparkPcode;
        internal MjTextBox txtInterparkOPcode;
        internal MjTextBox txtWmpPcode;
        internal MjTextBox txtWmpOPcode;
        internal MjTextBox txtCpPcode;
        internal MjTextBox txtCpOPcode;
        internal GroupBox grOpenMarket_N;
        internal MjDataGrid dataGrid_Naver;
        internal GridColumn colN_om_pcode;
        internal GridColumn colN_om_opcode;
        internal GridColumn colN_store_name;
        internal ComboBoxEditSettings cmbN_store_name;
        internal GridColumn colN_om_code_del;
        internal TableView tableView_Naver;
        internal GroupBox grOpenMarket_11st;
        internal MjDataGrid dataGrid_11st;
        internal GridColumn col11st_om_pcode;
        internal GridColumn col11st_om_opcode;
        internal GridColumn col11st_store_name;
        internal ComboBoxEditSettings cmb11st_store_name;
        internal GridColumn col11st_om_code_del;
        internal TableView tableView_11st;
        internal GroupBox grOpenMarket_Coupang;
        internal MjDataGrid dataGrid_Coupang;
        internal GridColumn colCoupang_om_pcode;
        internal GridColumn colCoupang_om_opcode;
        internal GridColumn colCoupang_store_name;
        internal ComboBoxEditSettings cmbCoupang_store_name;
        internal GridColumn colCoupang_om_code_del;
        internal TableView tableView_Coupang;
        internal TabItem tbBelnenor;
        internal CheckBox chkLot_yn;
        internal CheckBox chkCertificate_yn;
        internal CheckBox chkBelnenor_exclusion;
        internal MjComboBox cmbAccept_code;
        internal TabItem tbNormGroupManage;
        internal CheckBox chkUseNormGroupAdd;
        internal Button btnHelpNormGroupAdd;
        internal CheckBox chkProductNameAddNorm;
        internal Button btnHelpProductNameAddNorm;
        internal ComboBox cmbNormGroup1;
        internal DevExpress.Xpf.Editors.ComboBoxEdit cmbNormGroupItem1;
        internal ComboBox cmbNormGroup2;
        internal DevExpress.Xpf.Editors.ComboBoxEdit cmbNormGroupItem2;
        internal ComboBox cmbNormGroup3;
        internal DevExpress.Xpf.Editors.ComboBoxEdit cmbNormGroupItem3;
        internal TabItem tbPlayAuto;
        internal GroupBox grPlayAuto;
        internal MjDataGrid dataGrid_PlayAuto;
        internal GridColumn colpt_pt_kcode;
        internal GridColumn colpt_pcode;
        internal GridColumn colpt_sale_cd;
        internal GridColumn colpt_sku_cd;
        internal GridColumn col_pt_code_del;
        internal TableView tableView_PlayAuto;
        internal TabItem tbCafe24;
        internal GroupBox grCafe24;
        internal MjDataGrid dataGrid_Cafe24;
        internal GridColumn col_cafe24_pcode;
        internal GridColumn col_cafe24_c24_kcode;
        internal ComboBoxEditSettings cmbCafe24Shop;
        internal GridColumn col_cafe24_code;
        internal GridColumn col_cafe24_code2;
        internal GridColumn col_cafe24_pt_code_del;
        internal TableView tableView_Cafe24;
        internal Label labCaution;
        internal CheckBox chkHidePrice;
        internal CheckBox chkAllOffice;
        internal CheckBox chkOnlyCurOffice;
        internal CheckBox chkKeepData;
        internal CheckBox chkUseStock;
        internal CheckBox chkNopicking;
        internal CheckBox chkNoPos;
        internal CheckBox chkZalletraDelType;
        internal CheckBox chkZalletraFreezeType;
        internal CheckBox chkFranchise;
        internal CheckBox chkFish_use_yn;
        internal CheckBox chkLebj_autoexclyn;
        internal CheckBox chkHideData;
        internal CheckBox chkContinueSave;
        internal CheckBox chkBUseSerial;
        internal CheckBox chkExpirationDate;
        internal CheckBox chkMj_lot_yn;
        internal Button btnProductEditLog;
        internal Button btnBox;
        internal Button btnBCodePrn;
        internal Button btnSave;
        internal Button btnClose;
        internal TextBlock txtDataCreated;
        internal TextBlock txtDataCreatorName;
        internal TextBlock txtDataCreator;
        internal TextBlock txtDataUpdated;
        internal TextBlock txtDataUpdaterName;
        internal TextBlock txtDataUpdater;

        #endregion
    }
}
