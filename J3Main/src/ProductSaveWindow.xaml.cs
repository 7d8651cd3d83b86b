/*
 * Sets up a WPF window for adding or editing a product. The constructor that takes only a save
 * mode creates a database table object for each kind of related product data. It resets the code
 * fields and every flag ending in Touch, then adjusts labels and check boxes from addon settings
 * and the save mode. The constructor that also takes a string creates only the product and
 * equipment tables and resets the same state. It then disables or hides nearly every input and
 * selects the tabBritetia tab. Both constructors leave Code and CopyCode at "-1" until a caller
 * assigns them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// ProductSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class ProductSaveWindow : Window
    {
        #region Fields
        /// <summary>
        /// Both constructors set this to "-1" after InitializeComponent, so any value the caller
        /// wants must be assigned after construction.
        /// </summary>
        public string Code { get; set; }
        public string window_name { get; set; }
        /// <summary>
        /// The setter is public and the getter private, so callers can set this but only the window
        /// itself reads it.
        /// </summary>
        public bool IsShowContinue 
        {
            private get;
            set;
        }

        /// <summary>
        /// Write-only from outside, like IsShowContinue; only the window can read the delegate it
        /// was given.
        /// </summary>
        public SaveWindowDelegate CallerHandler
        {
            private get;
            set;
        }
        /// <summary>
        /// Write-only from outside; only the window reads the field name it was given.
        /// </summary>
        public string FirstFocusFieldName
        {
            private get;
            set;
        }

        /// <summary>
        /// Both constructors start this at "-1", the same starting value they give Code.
        /// </summary>
        public string CopyCode { get; set; }
        /// <summary>
        /// Local image folder built from the application's base directory plus a fixed subfolder
        /// name.
        /// </summary>
        private string m_sLocalFilePath = System.AppDomain.CurrentDomain.BaseDirectory + @"\이미지파일"; //210506 이미지 로컬에다가 저장할꺼
        /// <summary>
        /// Fixed at six entries, so valid indexes are 0 to 5.
        /// </summary>
        private string[] m_DownFileName = new string[6];
        /// <summary>
        /// Same length as m_DownFileName, so an index valid for one array is valid for the other.
        /// </summary>
        private string[] m_DownFileBrinelixName = new string[6];
        /// <summary>
        /// Starts true in every instance, because neither constructor changes it.
        /// </summary>
        private bool m_bStoreHouseChange = true;
        
        #endregion
        //이미지 파일 위치 연결
        private int[] i_Site = new int[3] { 1, 3, 6 };



        //오픈마켓
        DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings[] cmbOpenmarket = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings[3];

        #region 창고 사용 시 창고별 정보 관련

        /// <summary>
        /// Keyed by an int, with a list of StoreItem per key; starts empty and neither constructor
        /// fills it.
        /// </summary>
        Dictionary<int, List<StoreItem>> storeListMap = new Dictionary<int, List<StoreItem>>();

        #endregion

        #region Constructor
        /// <summary>
        /// Full editing setup: every table object is created here, unlike the two-argument
        /// constructor.
        /// </summary>
        public ProductSaveWindow(SaveMode _saveMode)
        {
            // Must run first, because later lines set properties on XAML controls such as
            // chkUseStock, which do not exist before it.
            InitializeComponent();
            m_saveMode = _saveMode;
            m_dbObject = new DbObject.ProductTable(GVar.Db);
            m_dbObject_ProductSet = new DbObject.ProductSetTable(GVar.Db);
            m_dbObject_Multprice = new DbObject.MultpriceTable(GVar.Db);
            m_dbObject_Product_Buy = new DbObject.ProductBuyTable(GVar.Db);
            m_dbObject_Product_Load = new DbObject.ProductLoadTable(GVar.Db);
            // The except table is created only when AddonBeng9292 is on; otherwise this
            // constructor never assigns m_dbObject_Product_Except.
            if (GVar.ConfigDB.AddonBeng9292)
            {
                m_dbObject_Product_Except = new ProductExceptTable(GVar.Db);
            }
            m_dbObject_Product_Shop = new DbObject.ProductShopTable(GVar.Db);
            m_dbObject_Product_Op = new DbObject.ProductShopOpTable(GVar.Db);
            m_dbObject_Product_Add = new DbObject.ProductShopAddTable(GVar.Db);
            m_dbObject_ShopPordRel = new DbObject.ShopProdRelTable(GVar.Db);
            m_dbObject_Product_Equip = new DbObject.ProductEquipTable(GVar.Db);
            m_dbObject_Product_PriceCom = new DbObject.ProductPriceComTable(GVar.Db);
            m_bPriceComTouch = false;
            m_dbObject_Product_Om = new DbObject.OmProductTable(GVar.Db);
            m_bOmTouch = false;
            m_dbObject_ProdLink = new DbObject.MarsaProdLinkTable(GVar.Db);
            m_IsProdLinkChanged = false;
            m_dbObject_Product_Pt = new CallaVel.DbObject.PlayAuto20ProductLinkTable(GVar.Db);
            m_bPtTouch = false;
            m_dbObject_Product_Cafe24 = new CallaVel.DbObject.Cafe24ProductLinkTable(GVar.Db);
            m_bCafe24Touch = false;
            // The grid config is looked up with the ID of the form config, so the form config must
            // be loaded first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // Code, Code_Boru and Code_Box all start as the string "-1", and Cate_code and
            // Cate_code_temp start as the number -1.
            Code = "-1";
            Cate_code = -1;
            Code_Boru = "-1";
            Code_Box = "-1";
            m_saveMode_Boru = SaveMode.NONE;
            m_saveMode_Box = SaveMode.NONE;
            m_bBuyTouch = false;
            m_bLoadTouch = false;
            Cate_code_temp = -1;
            m_bOpTouch = false;
            m_bAddTouch = false;
            m_bShopProdRelTouch = false;
            m_bImageFtp = false;
            m_bProdViewLoacl = false;
            m_bExcept = false;
            CopyCode = "-1";
            Soltelio_Pname = "";
            Soltelio_Pnorm = "";

            // With the Allalor addon, the stock checkbox is shown and all four buy price labels are
            // renamed to cost, on both the normal and hidden layouts.
            if (GVar.ConfigDB.AddonAllalor)
            {//원가, 사용창고 추가
                chkUseStock.Visibility = Visibility.Visible;
                lblBuyprice.Content = "상품원가:";
                lblBuyprice_Hide.Content = "상품원가:";
                lblBuyprice_Box.Content = "상품원가:";
                lblBuyprice_Box_Hide.Content = "상품원가:";
            }
            // m_bBritetiaCstYn is not assigned earlier in this constructor, so it holds its
            // initial value here. The save mode is matched by its enum name. For example, ADDNEW
            // checks produce and cutting and unchecks oneshot.
            if (m_bBritetiaCstYn || _saveMode.ToString() == "ADDNEW")
            {
                chkPcst_produce_yn.IsChecked = true;
                chkPcst_cutting_yn.IsChecked = true;
                chkPoneshot_yn.IsChecked = false;
            }
            m_bEquipTouch = false;
            // Uses the shared Instance of ModRenlevik instead of creating a new object.
            m_modmdeq = BaseClasses.ModRenlevik.Instance;
            btnProductEditLog.Visibility = Visibility.Visible;
            if (GVar.ConfigDB.AddonMjOpenMarket)
            {
                m_bOmTouch = false;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// View-only setup: only the product and equipment tables are created, and most controls
        /// are locked after the state reset.
        /// </summary>
        public ProductSaveWindow(SaveMode _saveMode, string _britetia)
        {
            InitializeComponent();
            // The equipment table is created before m_saveMode is set; these assignments do not
            // depend on one another.
            m_dbObject_Product_Equip = new DbObject.ProductEquipTable(GVar.Db);
            m_saveMode = _saveMode;
            m_dbObject = new DbObject.ProductTable(GVar.Db);
            // Same order as the first constructor: form config first, then grid config by its ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            Code = "-1";
            Cate_code = -1;
            Code_Boru = "-1";
            Code_Box = "-1";
            m_saveMode_Boru = SaveMode.NONE;
            m_saveMode_Box = SaveMode.NONE;
            m_bBuyTouch = false;
            m_bLoadTouch = false;
            Cate_code_temp = -1;
            m_bOpTouch = false;
            m_bAddTouch = false;
            m_bShopProdRelTouch = false;
            m_bImageFtp = false;
            m_bProdViewLoacl = false;
            CopyCode = "-1";
            Soltelio_Pname = "";
            Soltelio_Pnorm = "";
            m_bEquipTouch = false;
            m_bExcept = false;
            m_bOmTouch = false;

            // Text fields stay visible but can't be edited, so loaded values can still be read.
            txtCode1.IsReadOnly = true;
            txtCode2.IsReadOnly = true;
            txtName.IsReadOnly = true;
            txtNorm.IsReadOnly = true;
            txtProdWt.IsReadOnly = true;
            txtBowlpackqty.IsReadOnly = true;
            txtPackqty.IsReadOnly = true;
            txtPce_bcode1.IsReadOnly = true;
            txtRemarks1.IsReadOnly = true;
            txtColor_name.IsReadOnly = true;
            txtMaker_name.IsReadOnly = true;
            txtStockuseup.IsReadOnly = true;
            txtAttachedfile.IsReadOnly = true;
            txtEord_stop_reason.IsReadOnly = true;

            // Combo boxes and the colour picker are disabled rather than hidden.
            cmbProd_cate_code.IsEnabled = false;
            cmbProdCateGroup1.IsEnabled = false;
            cmbProdCateGroup2.IsEnabled = false;
            pceColer_code.IsEnabled = false;
            cmbMaker.IsEnabled = false;
            cmbTaxYn.IsEnabled = false;
            cmbUnit.IsEnabled = false;

            // chkBCodeSkip is both disabled and hidden, unlike the other check boxes, which stay
            // visible.
            chkPosMain.IsEnabled = false;
            chkDistribute.IsEnabled = false;
            chkBcodeAuto.IsEnabled = false;
            chkBCodeChkDGT.IsEnabled = false;
            chkHidePrice.IsEnabled = false;
            chkAllOffice.IsEnabled = false;
            chkBCodeSkip.IsEnabled = false;
            chkBCodeSkip.Visibility = Visibility.Hidden;

            // Disabling these buttons blocks category, path, file, product, maker and unit
            // lookups, and both stock management radio buttons are disabled too.
            btnProdCateGroup1.IsEnabled = false;
            btnProdCateGroup2.IsEnabled = false;
            btnPath.IsEnabled = false;
            btnFileOpen.IsEnabled = false;
            btnPathClear.IsEnabled = false;
            pceColer_code.IsEnabled = false;
            btnProd.IsEnabled = false;
            btnMaker.IsEnabled = false;
            btnUnit.IsEnabled = false;
            radStock_mng_n.IsEnabled = false;
            radStock_mng_y.IsEnabled = false;

            // Hiding dpImage removes the image area from view.
            dpImage.Visibility = Visibility.Hidden;
            btnBcode.IsEnabled = false;
            chkEord_hidden.IsEnabled = false;
            chkEord_Stop_yn.IsEnabled = false;
            chkEord_infinite_Stock.IsEnabled = false;
            chkEord_IsBoxOnlyOrd.IsEnabled = false;

            // Selecting tabBritetia here makes it the tab shown when the window opens.
            tabBritetia.IsSelected = true;
            btnBCodePrn.Visibility = Visibility.Hidden;
            chkBUseSerial.IsEnabled = false;
            chkContinueSave.IsEnabled = false;
            chkHideData.IsEnabled = false;

            btnPackqty.IsEnabled = false;

            // The six picture buttons and six delete buttons match the six slots in m_DownFileName
            // and m_DownFileBrinelixName.
            btnPic1.IsEnabled = false;
            btnPic2.IsEnabled = false;
            btnPic3.IsEnabled = false;
            btnPic4.IsEnabled = false;
            btnPic5.IsEnabled = false;
            btnPic6.IsEnabled = false;
            btnDelete1.IsEnabled = false;
            btnDelete2.IsEnabled = false;
            btnDelete3.IsEnabled = false;
            btnDelete4.IsEnabled = false;
            btnDelete5.IsEnabled = false;
            btnDelete6.IsEnabled = false;

            // Both detail tabs are disabled, so the user can't open their contents.
            Tab_detail2.IsEnabled = false;
            Tab_detail.IsEnabled = false;
            m_bPriceComTouch = false;
            }
        #endregion
    }
}
