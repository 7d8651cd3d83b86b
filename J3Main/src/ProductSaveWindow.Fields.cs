/*
 * Holds the shared state of ProductSaveWindow, which edits a product together with many related
 * tables. Most areas follow one pattern: a table object, the DataTable it fills, and often a bool
 * flag kept beside them. Related pairs have their own code and SaveMode fields that are public, so
 * they can be set from outside. The window also keeps text-box arrays that are grouped with
 * DataTable arrays, option switches, three groups of barcode strings, and progress state for
 * processing a list of products one by one.
 */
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
        /// The product code and the secondary code are both capped at six characters, and the
        /// barcode at sixty.
        /// </summary>
        private const int CODE_MAX_LENGTH = 6;
        private const int CODE1_MAX_LENGTH = 6;
        private const int BARCODE_MAX_LENGTH = 60;

        // DB Object
        private ProductTable m_dbObject;
        private ProductSetTable m_dbObject_ProductSet;
        private MultpriceTable m_dbObject_Multprice;
        private DataTable m_dtTable;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// The save mode of the main product record, kept separately from m_saveMode_Boru,
        /// m_saveMode_Box and m_ShopSaveMode.
        /// </summary>
        private SaveMode m_saveMode;

        private DataTable m_dtTable_Boru;
        private DataTable m_dtTable_Box;
        private DataTable m_dtTable_Boru_LoadPlace;
        private DataTable m_dtTable_Box_LoadPlace;
        private DataTable m_dtTable_Box_tmp; // 박스 이력 저장용
        private DataTable m_dtTable_SaveBox;
        private DataTable m_dtTable_ProductSet;

        /// <summary>
        /// Each code starts as an empty string and is paired with its own public SaveMode field, so
        /// these records carry a save mode separate from the main product's.
        /// </summary>
        public string Code_Boru = "";
        public SaveMode m_saveMode_Boru;

        public string Code_Box = "";
        public SaveMode m_saveMode_Box;
        private bool m_bBoxUseYn = false;

        /// <summary>
        /// Two separate tables from the same multprice object, one for buy prices and one for sale
        /// prices.
        /// </summary>
        private DataTable m_dtTable_Multprice_Buy;
        private DataTable m_dtTable_Multprice_Sale;

        private ProductBuyTable m_dbObject_Product_Buy;
        private DataTable m_dtTable_Product_Buy;

        bool m_bBuyTouch = false;

        private ProductLoadTable m_dbObject_Product_Load;
        private DataTable m_dtTable_Product_Loadplace;

        bool m_bLoadTouch = false;

        private ProductShopTable m_dbObject_Product_Shop;
        private DataTable m_dtTable_Product_Shop;
        /// <summary>
        /// The shop table has its own save mode, separate from the main product's.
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
        /// An array of text boxes, grouped here with the Naver, 11st and Coupang tables and the
        /// OpenDtArray table array.
        /// </summary>
        private MjTextBox[] txtOpenArray;
        private DataTable m_dtTable_Product_Naver;
        private DataTable m_dtTable_Product_11st;
        private DataTable m_dtTable_Product_Coupang;
        private DataTable[] OpenDtArray;

        private DataTable m_dtTable_ProdLink;

        private bool m_IsProdLinkChanged = false;

        /// <summary>
        /// The PlayAuto and Cafe24 groups each have a link-table object, its data table, two
        /// further tables, a touch flag, a text-box array and a flag for whether a key exists.
        /// </summary>
        private CallaVel.DbObject.PlayAuto20ProductLinkTable m_dbObject_Product_Pt;
        private DataTable m_dtTable_Product_Pt;
        private DataTable m_dtTable_PlayAuto;
        private DataTable m_dtTable_PlayAutoShop;
        private bool m_bPtTouch;
        private MjTextBox[] txtPlayAutoArray;
        private bool m_bExistsPlayAutoKey;

        private CallaVel.DbObject.Cafe24ProductLinkTable m_dbObject_Product_Cafe24;
        private DataTable m_dtTable_Product_Cafe24;
        private DataTable m_dtTable_Cafe24;
        private DataTable m_dtTable_Cafe24Shop;
        private bool m_bCafe24Touch;
        private MjTextBox[] txtCafe24Array;
        private bool m_bExistsCafe24Key;

        public int Cate_code = 0;

        public string Soltelio_Pname = "";
        public string Soltelio_Pnorm = "";

        public bool isHideProduct;

        public DataTable dtBeforeBoru;
        public DataTable dtBeforeBox;
        private DataTable dtConfigBefore;
        private DataTable dtConfigAfter;

        /// <summary>
        /// Order-time state starts as unchecked, with empty start and end strings.
        /// </summary>
        private bool _bOrderTimeChecked = false;
        private string _sOrderStart = string.Empty;
        private string _sOrderEnd = string.Empty;

        private BoxMode m_BoxMode;  // 가격보기 박스
        private bool m_bPointUseYn;
        private bool m_bImageFtp;


        /// <summary>
        /// A wait dialog held in a field.
        /// </summary>
        private WaitDialog m_Wait;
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

        bool m_bNongga2020;

        public int Cate_code_temp;


        /// <summary>
        /// Three groups of barcode strings, for Pce, Box and Bowl. Each group is numbered 4 through
        /// 20, giving 17 fields per group and 51 in total, and every one starts as an empty string.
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
        /// Progress state for a norm-group run: the current index, the count, the product list
        /// table and the progress dialog.
        /// </summary>
        private int m_normGroupProductIndex;
        private int m_normGroupProductCnt;
        private DataTable m_normGroupProductListTable;
        private ProgressDialog m_normGroupProgWin;

        /// <summary>
        /// Three result tables, one each for Op, OpAdd and Rel.
        /// </summary>
        private System.Data.DataTable m_prodFindedTable_Op;
        private System.Data.DataTable m_prodFindedTable_OpAdd;
        private System.Data.DataTable m_prodFindedTable_Rel;
    }
}
