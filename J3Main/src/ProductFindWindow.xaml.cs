/*
 * Builds the state of a product search window from an optional parameter object, then shows or
 * hides controls to match it. The constructor falls back to empty parameters when none of the
 * expected type are passed. It loads per-user form and grid settings keyed by the class name, and
 * hands the grid, the product table object and a search-setup window to a shared find-window
 * helper. It then fixes the office code and calls GetStorehousesType. Last, it decides whether
 * sales searches are narrowed to one customer's purchase products and sets which columns and maker
 * panels appear.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Mail;
using System.Net.Cache;
using System.Speech.Synthesis;
using System.Xml.XPath;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Security.Cryptography;
using System.Runtime.Caching;

using MjLib;
using MjLib.Email;
using MjWpfForms;
using MjWpfForms.ZipCode;
using MjLib.DB;

using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// ProductFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow : Window , J3Main.BaseClasses.IFindWindow
    {
        /// <summary>
        /// Shared converter instance, so GridLength values can be parsed without building a new
        /// converter each time.
        /// </summary>
        private GridLengthConverter m_glc = new GridLengthConverter();

        public DataTable m_dtFind { get; set; }
        private bool m_SearchMakerYn = true;                // 메이커 검색 여부 - 대단위 데이터에 대한 검색 속도 문제 대비

        private ProductFindWindow.Params m_parms = null;
        private J3Main.BaseClasses.FindWindowHelper m_helper = null;

        private MjWpfForms.FindSetupWindow  m_FindSetupWindow = null;
        private J3Main.DbObject.ProductTable m_dbObject = null;

        private MjLib.IConfigManager m_cfgForm = null;
        private MjLib.IConfigManager m_cfgGrid = null;
        private MjLib.IConfigManager m_cfgGrid_Buy = null;  //상품매입정보 그리드 사용자설정

        private System.Data.DataTable m_dtTable_sum;

        private bool m_bSetUseYn = false;       //세트상품 전용 여부 - 입고처리시 사용할 수 있는 상품 구분하기 위함
        private bool m_bBoxUseYn = false;       //박스상품 전용 여부

        private bool m_bCustProdView = false;       //거래처별 담당품목관리 여부
        private bool m_bCustPCategoryView = false;  //거래처별 상품분류관리 여부
        private bool m_bOfficeProdView = false;     //사업장별 담당품목관리 여부
        private bool m_bOfficePCategoryView = false;  //사업장별 상품분류관리 여부

        /// <summary>
        /// Office code used by this window; the constructor sets it from the parameters or from the
        /// logged-in user.
        /// </summary>
        private int m_iOcode = 0;

        Stopwatch sw1 = new Stopwatch();
        int iVisibleIndex = -1;

        System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;

        bool m_bAllSelected = false;
        bool m_bAllSelected_Real = false;

        bool m_bPreProduct = false;     //선발주 가능 상품 조회
        bool m_bAgoProduct = false;     //이전 상품(선입선출 - 예약출고때문에 수량은 "0"이고 가용수량이 등록된 SCODE가 있으나 재고수불상품을 우선 조회)

        /// <summary>
        /// Index limits for searches; the constructor leaves both at the default of zero.
        /// </summary>
        int m_SearchLimitIndex;
        int m_SearchLimitIndex_new;

        #region Tree View
        private J3Main.BaseClasses.TreeDataObject _dataRoot;
        private ObservableCollection<J3Main.BaseClasses.TreeDataObject> _dataList;
        private int _currentId;
        #endregion

        private bool m_NoSelTreeYn = false;         //트리, 콤보박스 이벤트 무시하기
        private bool m_NoSelComboYn = false;

        /// <summary>
        /// Rows the user has picked, keyed by an integer so that picking the same key twice
        /// replaces the entry instead of adding a second one.
        /// </summary>
        public Dictionary<int, DataRowView> m_SelectedItems = new Dictionary<int, DataRowView>();

        public ProductFindWindow(object _parms)
        {
            InitializeComponent();

            // Records the usable screen height once, at construction time.
            m_dMaxHeight = SystemParameters.WorkArea.Height;

            // A null argument or one of any other type is replaced by Params built from an empty
            // string, so m_parms is never null after this branch.
            if ((_parms == null) || (! (_parms is ProductFindWindow.Params) ))
            {
                m_parms = new ProductFindWindow.Params("");
            }
            else
            {
                m_parms = (ProductFindWindow.Params)_parms;
            }

            string sForm_yn = string.Empty;

            // The runtime class name becomes the settings key, so a derived window type would read
            // and write separate settings.
            sForm_yn = this.GetType().Name;

            m_dbObject = new DbObject.ProductTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(sForm_yn, 1);

            // Both grids key their settings off the form's ID, and the purchase grid adds "_Buy",
            // so their column layouts are stored apart.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_cfgGrid_Buy = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Buy");

            // Parent settings load only when both conditions hold. The ID is the form ID plus "_"
            // plus ParentName, so each calling window keeps its own copy. In every other case the
            // field is null.
            if ((m_parms.UseParentConfig == true) &&
                (!string.IsNullOrEmpty(m_parms.ParentName)))
            {
                m_cfgForm_Parent = GMod.GetUserConfig(m_cfgForm.GetID() + "_" + m_parms.ParentName, 1);
            }
            else
            {
                m_cfgForm_Parent = null;
            }
            // The search-setup window stores its settings under the form ID with the "_FindSetup"
            // suffix.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            m_helper = new BaseClasses.FindWindowHelper(this, dataGrid1, J3Main.Properties.Resources.Str01433, m_dbObject, m_FindSetupWindow, m_cfgForm, "a", null);

            if (m_parms.AddTitleName != "") this.Title += " [" + m_parms.AddTitleName + "]";

            // Any Ocode above zero overrides the default. Zero or a negative value falls back to
            // the logged-in user's office code.
            if (m_parms.Ocode > 0) this.m_iOcode = m_parms.Ocode; else this.m_iOcode = GVar.LoginUser.OfficeCode;

            GetStorehousesType();

            m_bAllSelected = false;
            m_bAllSelected_Real = false;

            m_NoSelTreeYn = false;
            m_NoSelComboYn = false;

            m_bFilterCCode = false;

            // Only sales mode can turn on the supplier filter. It needs the PC setting to be true,
            // a nonzero Ccode and permission to view purchase info. bool.Parse accepts only "True"
            // or "False" text, in any case, and throws on anything else.
            if (m_parms.BizMode == BizMode.SALE)
            {
                if ((bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", false.ToString())) == true) && (m_parms.Ccode != 0) && GVar.Auth.IsVisibleCustBuyInfo)
                {
                    // 매출모드에서 주매입처 상품만 보이게... 기기설정값으로 설정하되 "Y" 값일 때 적용...
                    if (GVar.Db.GetRowCount("product_buy", "ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND ccode = " + m_parms.Ccode.ToString(), false) > 0)
                    {
                        // The filter turns on only if product_buy holds at least one row for the
                        // login office and this customer. A count of zero leaves it off, so the
                        // search is not emptied.
                        m_bFilterCCode = true;
                    }
                }
            }

            GMod.WindowLoadedCommon(this, m_cfgForm);

            //품목관리 not 할인작업 - 행사가격 숨김
            if (m_parms.DealDate.ToShortDateString() == "0001-01-01")
            {
                eventprice.ShowInColumnChooser = false;
                eventprice.Visible = false;
            }

            m_bPOS_YN = m_parms.IsPosYn;

            // Exactly one of the two maker panels is visible. The POS flag picks which one.
            if (m_bPOS_YN == true)
            {
                dpMaker.Visibility = System.Windows.Visibility.Collapsed;
                dpMaker_pos.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                dpMaker.Visibility = System.Windows.Visibility.Visible;
                dpMaker_pos.Visibility = System.Windows.Visibility.Collapsed;
            }

            mIsStockReportYn = m_parms.IsStockReportYn;

        }

        private System.Data.DataTable m_AllDataTable;

        bool bShowEditorFirst = true;
        bool bGotFocusFirst = true;

        private bool m_bFilterCCode = false;
        ///<summary>
        /// 옵션창 > 결품중인 상품만 보기
        /// true = 선택된 거래처에 한해 출고량이 재고량보다 큰 결품 상품만 조회
        ///</summary>
        private bool m_bAllalorOptionYn = false;

        private double m_dMaxHeight = 0;

        ///<summary>
        /// 기본창고 목록 테이블
        ///</summary>
        private System.Data.DataTable m_dtStoreHouses;

        private bool m_bStoreHouses = false;
        private System.Data.DataTable m_dtMutilPrice;
        private bool m_bMutilPrice = false;

        private System.Data.DataTable m_dtCustPriceNo;
        private bool m_bCustPriceNo = false;

        private DataTable m_dtProduct_Shop;

        private int m_iSelectSort = 1;

        private string mTitle;

        private bool m_bPOS_YN = false;

        private bool mIsStockMoveBox = false;

        private bool mIsStockReportYn = false;

        private int m_iSet_Cnt = 0;

        private bool m_bUnSelectRow = false;        //컨트롤키 다중 선택에서 이미 선택된 줄 선택 해제
        private bool m_bAllScodeUse = false;        //폐기상품도 보기(사입관리 자체가 아니고 기타 이고 SCODE 상품 Source(통합 조회를 세팅해야 처리 가능 2016-02-24)
        private bool m_bIsTxtFindChanging = false;

        private MjLib.IConfigManager m_cfgForm_Parent = null;
        private bool m_bBtnSelectYn = false;

        private bool bSortChanged = false;

        private string[] m_ProductCategory;

        private bool Search_type = true;
    }
}
