using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using FluentFTP;
using J3Main.UserControls;
using J3Main.DbObject;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Editors;

#pragma warning disable 108

namespace J3Main
{
    /// <summary>
    /// ProductSetSaveWindow.xaml에 대한 상호 작용 논리
    /// 품목 세트 등록
    /// </summary>
    public partial class ProductSetSaveWindow : Window
    {
        /// <summary>
        /// Maximum input length of the product code.
        /// </summary>
        private const int CODE_MAX_LENGTH = 6; // 품목코드 최대 입력 길이
        /// <summary>
        /// Maximum input length of the logistics code.
        /// </summary>
        private const int CODE1_MAX_LENGTH = 6; // 물류코드 최대 입력 길이
        /// <summary>
        /// Maximum input length of the barcode.
        /// </summary>
        private const int BARCODE_MAX_LENGTH = 50; // 바코드 최대 입력 길이1

        #region 데이터 정의

        private J3Main.DbObject.ProductTable m_dbObject;
        private J3Main.DbObject.ProductSetTable m_dbObject_ProductSet;      // 상품 세트DB 처리 객체
        private J3Main.DbObject.MultpriceTable m_dbObject_Multprice;      // 복수 단가 처리 객체
        private DataTable m_dtTable;
        private DataTable m_dtTable_ProductSet;
        private DataTable m_dtTable_Multprice_Buy;
        private DataTable m_dtTable_Multprice_Sale;

        // 옵션, 추가, 연관품목 2019-10-08
        private J3Main.DbObject.ProductShopTable m_dbObject_Product_Shop;   // 품목 쇼핑 처리 객체
        private DataTable m_dtTable_Product_Shop;       //쇼핑몰상품조회용
        private SaveMode m_ShopSaveMode;

        private J3Main.DbObject.ProductShopOpTable m_dbObject_Product_Op;  //옵션
        private DataTable m_dtTable_Product_Op;
        /// <summary>
        /// The Touch flags record whether a tab's data has been loaded or changed, so only touched
        /// tables are read or saved.
        /// </summary>
        private bool m_bOpTouch;
        private J3Main.DbObject.ProductShopAddTable m_dbObject_Product_Add; //추가상품
        private DataTable m_dtTable_Product_Add;
        private bool m_bAddTouch;
        private J3Main.DbObject.ShopProdRelTable m_dbObject_ShopPordRel;    //연관상품
        private DataTable m_dtTable_ShopProdRel;
        private bool m_bShopProdRelTouch;

        private J3Main.DbObject.ProductLoadTable m_dbObject_Product_Load;   // 입고지 처리 객체
        private DataTable m_dtTable_Product_Loadplace;
        private bool m_bLoadTouch;

        private J3Main.DbObject.ProductBuyTable m_dbObject_Product_Buy;
        private DataTable m_dtTable_Product_Buy;
        private bool m_bBuyTouch;

        private J3Main.DbObject.ProductExceptTable m_dbObject_Product_Except;
        private DataTable m_dtTable_Product_Except;
        private bool m_bExcept;

        private J3Main.DbObject.OmProductTable m_dbObject_Product_Om;
        private DataTable m_dtTable_Product_Om;
        private bool m_bOmTouch;

        #endregion 데이터 정의

        // 텍스트 박스 배열 (쇼핑몰 그리드 관련 처리)
        MjTextBox[] txtOpenArray;

        // 쇼핑몰 판매중지
        private DataTable m_dtTable_Product_Naver;
        private DataTable m_dtTable_Product_11st;
        private DataTable m_dtTable_Product_Coupang;

        private DataTable[] OpenDtArray;

        private IConfigManager m_cfgForm;   // 화면 설정 인터페이스
        private IConfigManager m_cfgGrid;   // 그리드 설정 인터페이스
        private SaveMode m_saveMode;    // 등록 / 변경 여부
        private int m_iMode;
        public int Cate_code;
        private bool m_bTouch;  // 조회 버튼 이벤트 인식 여부
        private string[] m_gridTabStops;
        private bool m_bImageFtp;
        private WaitDialog m_Wait;  //머티리얼 팝업
        private bool m_bsf5408;

        private bool m_bJejoOptionYn;

        private bool m_bProdViewLoacl = false;	//품목 팝업 로컬 조회 여부
        private bool m_bAllalorOptionYn;	// 품목 구분

        private bool m_bBoxAutoCalYn;	// 박스바코드와 낱개수량 값계산 처리

        private string[] m_sCheck;
        private DataTable dtConfigBefore;
        private DataTable dtConfigAfter;
        private DataTable m_prodFindedTable_Op;
        private DataTable m_prodFindedTable_OpAdd;
        private DataTable m_prodFindedTable_Rel;
        private DataTable m_prodFindedTable;
        private bool bChangedFocuse;

        public string Code { get; set; }

        public bool IsShowContinue
        {
            private get;
            set;
        }

        public SaveWindowDelegate CallerHandler
        {
            private get;
            set;
        }

        /// <summary>
        /// 처음 포커스될 필드명
        /// </summary>
        public string FirstFocusFieldName
        {
            private get;
            set;
        }

        public string CopyCode { get; set; }
        // 이미지 파일용
        private string m_sLocalFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\이미지파일"; //다운로드 싸스 파일할 경로
        /// <summary>
        /// Six slots for downloaded image file names, so at most six images per product are
        /// tracked.
        /// </summary>
        private string[] m_DownFileName = new string[6];
        private string[] m_DownFileBrinelixName = new string[6];

        //판매 창고가 여러개일 경우 창고 변경 팝업이 여러번 발생해서 수정
        private bool m_bStoreHouseChange = true;

        //품목세트에서 데이타가 변경 됐는지 여부 확인
        private bool m_bProductSetChange = true;

        private string m_sSetProd_Add = string.Empty;

        // 쇼핑몰판매중지
        int[] i_Site = new int[] { 1, 3, 6 };
        /// <summary>
        /// One combo setting per marketplace, in the same order as the site numbers in i_Site, so
        /// both arrays must keep the same length.
        /// </summary>
        DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings[] cmbOpenmarket = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings[3];
        private Dictionary<int, List<StoreItem>> storeListMap = new Dictionary<int, List<StoreItem>>();

        /// <summary>
        /// 생성자
        /// </summary>
        public ProductSetSaveWindow(SaveMode _saveMode, int _iMode = 1, string _sSetProd_Add = "")
        {
            BuildLayout();

            m_saveMode = _saveMode;
            m_iMode = _iMode;

            // The extra set-product value is kept only when the AddonMarsaYn option is on;
            // otherwise m_sSetProd_Add stays empty whatever the caller passed.
            if(GVar.ConfigDB.AddonMarsaYn)
            {
            	m_sSetProd_Add = _sSetProd_Add;
            }

            this.m_dbObject = new J3Main.DbObject.ProductTable(GVar.Db);
            this.m_dbObject_ProductSet = new J3Main.DbObject.ProductSetTable(GVar.Db);
            this.m_dbObject_Multprice = new J3Main.DbObject.MultpriceTable(GVar.Db);
            this.m_dbObject_Product_Buy = new J3Main.DbObject.ProductBuyTable(GVar.Db);
            this.m_dbObject_Product_Load = new J3Main.DbObject.ProductLoadTable(GVar.Db);
            this.m_dbObject_Product_Shop = new J3Main.DbObject.ProductShopTable(GVar.Db);
            this.m_dbObject_Product_Op = new J3Main.DbObject.ProductShopOpTable(GVar.Db);
            this.m_dbObject_Product_Add = new J3Main.DbObject.ProductShopAddTable(GVar.Db);
            this.m_dbObject_ShopPordRel = new J3Main.DbObject.ShopProdRelTable(GVar.Db);
            // The exclusion table object is created only when AddonZalrenex is on, so
            // m_dbObject_Product_Except is null otherwise and any use of it must check the same
            // option first.
            if (GVar.ConfigDB.AddonZalrenex)
            {
                this.m_dbObject_Product_Except = new J3Main.DbObject.ProductExceptTable(GVar.Db);
            }
            this.m_dbObject_Product_Om = new J3Main.DbObject.OmProductTable(GVar.Db);
            // Marketplace listings start untouched and are loaded only when needed.
            m_bOmTouch = false;

            // Settings are keyed by this window's type name, so renaming the class detaches users
            // from their saved layout.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are looked up by the form settings ID, so the form settings must
            // be loaded first.
            this.m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // "-1" marks that no product code has been assigned yet; callers set Code after
            // construction to edit an existing product.
            this.Code = "-1";
            this.Cate_code = -1;
            this.m_bTouch = false;
            this.m_bLoadTouch = false;
            this.m_bImageFtp = false;
            this.m_bProdViewLoacl = false;

            // Mode 2 is the sale mode: it changes the title and colours the panel as BOTH; every
            // other value, including the default 1, is treated as purchase and coloured as BUY.
            if (m_iMode == 2)  // 판매
            {
                this.Title = J3Main.Properties.Resources.Str05973;
                J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BOTH, true);
            }
            else
            {
                J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BUY, true);
            }

            // "-1" means no source product to copy from.
            this.CopyCode = "-1";
            m_bOpTouch = false;
            m_bAddTouch = false;
            m_bShopProdRelTouch = false;

            m_bBuyTouch = false;
            m_bExcept = false;
            btnProductEditLog.Visibility = Visibility.Visible;
        }
    }
}
