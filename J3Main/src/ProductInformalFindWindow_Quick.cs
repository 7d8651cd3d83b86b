using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using NAudio.Wave;
using Newtonsoft.Json;
using J3Main.UserControls;
using System.CodeDom;
using MjWpfControls;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Threading;

using DevExpress.Xpf.Grid.LookUp;

namespace J3Main
{
    /// <summary>
    /// 상품 정보 검색 창
    /// </summary>
    public partial class ProductInformalFindWindow_Quick : Window, J3Main.BaseClasses.IFindWindow
    {
        /// <summary>
        /// 검색 화면 시작 인자
        /// </summary>
        public ProductInformalFindWindow_Quick.Params m_parms;
        #region Local Struct
        private J3Main.BaseClasses.FindWindowHelper m_helper;
        //검색 설정 창
        private MjWpfForms.FindSetupWindow m_FindSetupWindow;
        //상품 정보
        private J3Main.DbObject.ProductTable m_dbObject;
        /// <summary>
        /// 폼 환경설정
        /// </summary>
        public IConfigManager m_cfgForm;
        //그리드 환경설정
        private IConfigManager m_cfgGrid;
        //Main 그리드 환경설정 - 스냅샷
        private IConfigManager m_cfgGrid_Back;
        //매입 그리드 환경설정
        private IConfigManager m_cfgGrid_Buy;
        //매입 그리드 환경설정 - 스냅샷
        private IConfigManager m_cfgGrid_Buy_Back;
        /// <summary>
        /// 결과 데이터
        /// </summary>
        public DataTable m_dtFind { get; set; }
        //세트 사용 여부
        private bool m_bSetUseYn;
        //박스 사용 여부
        private bool m_bBoxUseYn;
        //대형 거래처 상품 볼수 있는지
        private bool m_bCustProdView;
        //대형 거래처 상품 분류 볼수 있는지
        private bool m_bCustPCategoryView;
        //동시사용 사무실 상품 볼수 있는지
        private bool m_bOfficeProdView;
        //동시사용 사무실 상품 분류 볼수 있는지
        private bool m_bOfficePCategoryView;
        //제조사 검색 사용 여부
        private bool m_SearchMakerYn = true;

        private int m_iOcode = 0;
        private bool m_bAllSelected = false;
        private bool m_bAllSelected_Real = false;
        private bool m_bPreProduct = false;
        private bool m_bAgoProduct = false;
        public Dictionary<int, DataRowView> m_SelectedItems;
        private DataTable m_AllDataTable;
        bool bShowEditorFirst = false;
        bool bGotFocusFirst = false;
        //주매입처 상품만 검색 여부
        private bool m_bFilterCCode;
        private bool m_bAllalorOptionYn;
        private bool m_bProductSYn;
        private double m_dMaxHeight;
        private DataTable m_dtStoreHouses;
        private DataTable m_dtStoreHouses_Back;
        private bool m_bStoreHouses = false;
        private bool m_bSGridChangeYn = false;
        private bool m_bRefreshYn_Back = false;
        //
        private DataTable m_dtMutilPrice;
        private DataTable m_dtMutilPrice_Back;
        private bool m_bMutilPrice = false;
        private bool m_bMPGridChangeYn = false;
        private DataTable m_dtCustPriceNo;
        private bool m_bCustPriceNo;
        private int m_iSelectSort;
        private String mTitle;

        private bool m_bPOS_YN = false;
        /// <summary>
        /// 재고 이동용 박스 상품 체크 여부
        /// </summary>
        private bool mIsStockMoveBox = false;

        private int m_iSet_Cnt = 0;
        bool[] m_UserDefine = new bool[7] { false, false, false, false, false, false, false };
        private bool m_bUnSelectRow = false;
        //차량 재고 코드 조건 무시 여부
        private bool m_bAllScodeUse = false;
        private Stopwatch sw = new Stopwatch();
        private bool m_bIsTxtFindChanging = false;
        private System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
        /// <summary>
        /// 부모화면 DB에 있는 정보를 적용하는지 여부 판단용
        /// </summary>
        private IConfigManager m_cfgForm_Parent;
        /// <summary>
        /// 상품 정보 숨김 체크 여부
        /// </summary>
        private bool m_bBtnSelectYn = false;

        private int iVisibleIndex = -1;

        private bool bEditorNum = false;

        private bool bSortChanged = false;
        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_parms">검색 화면 시작 시 필요한 인자</param>
        public ProductInformalFindWindow_Quick(object _parms)
        {
            InitializeLayout();
            // The height of the work area is recorded here as the upper limit for the window
            // height, which keeps it clear of the taskbar.
            m_dMaxHeight = System.Windows.SystemParameters.WorkArea.Height;
            // Any argument that is null or of another type is replaced by default parameters built
            // from an empty string. The window still opens instead of throwing on the cast.
            if (_parms == null || !(_parms is ProductInformalFindWindow_Quick.Params))
            {
                m_parms = new ProductInformalFindWindow_Quick.Params("");
            }
            else
                m_parms = (ProductInformalFindWindow_Quick.Params)_parms;

            //환경 정보
            string strProgramName = this.GetType().Name;
            // The order of these steps matters. m_cfgForm must be loaded before the grid configs,
            // because each grid config key is built from its ID. For example, an ID of "X" gives
            // the keys "X", "X_Back", "X_Buy" and "X_Buy_Back".
            m_dbObject = new J3Main.DbObject.ProductTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(strProgramName, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_cfgGrid_Back = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Back");
            m_cfgGrid_Buy = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Buy");
            m_cfgGrid_Buy_Back = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Buy_Back");

            // The parent-specific config is loaded only when the caller asks for it and names a
            // parent. It is stored under the form ID plus "_" plus the parent name. Otherwise it
            // stays null, and later code must allow for that.
            if (m_parms.UseParentConfig && !string.IsNullOrEmpty(m_parms.ParentName))
            {
                m_cfgForm_Parent = GMod.GetUserConfig(m_cfgForm.GetID() + "_" + m_parms.ParentName, 1);
            }
            else
                m_cfgForm_Parent = null;

            //검색창 초기 설정
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            // The helper takes the setup window, the form config and the grid, so all of them must
            // be created before this line. The FindSetup config key is again derived from the form
            // ID.
            m_helper = new J3Main.BaseClasses.FindWindowHelper(this, dataGrid1, Properties.Resources.Str01433, m_dbObject, m_FindSetupWindow
                                            , m_cfgForm, "a");
            // An office code greater than zero in the start parameters takes precedence. Zero or a
            // negative value falls back to the logged-in user's office, so m_iOcode is always set
            // to some office code.
            if (m_parms.Ocode > 0)
                m_iOcode = m_parms.Ocode;
            else
                m_iOcode = GVar.LoginUser.OfficeCode;
            // A warehouse code of zero means the caller did not choose one. The default then comes
            // from the "기본창고기준" preference saved by ProductManageUC, not from this window's own
            // settings.
            if (m_parms.Scode == 0)
            {
                // int.Parse throws if the stored preference is not an integer. A missing key
                // yields "0", which selects the lowest-coded warehouse of the office.
                int i = int.Parse(GMod.GetUserConfig("ProductManageUC", 1).GetValue("기본창고기준", "0"));
                string str2 = string.Empty;
                switch (i)
                {
                    case 0:
                        //사무실의 창고 중 코드가 가장 작은 한 개를 가져옴
                        str2 = "select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode.ToString();
                        break;
                    case 1:
                        //로그인한 사용자의 창고
                        str2 = "select scode from employees where code = " + GVar.LoginUser.UserCode.ToString();
                        break;
                    case 2:
                        //로그인한 창고
                        m_parms.Scode = GVar.LoginUser.StoreHouseCode;
                        // Only the logged-in-warehouse option sets this flag. The other defaults
                        // keep the warehouse condition in effect.
                        m_bAllScodeUse = true;
                        break;
                }

                // Only cases 0 and 1 build a query. Case 2 has already assigned the code directly,
                // so running str2 in that case would overwrite it.
                if (i < 2)
                    m_parms.Scode = GMod.ConvertToInt(GVar.Db.ExecuteScalar(str2, false));
            }
            // Both selection flags start cleared for every new window, so "select all" state is
            // never carried in from parameters.
            m_bAllSelected = false;
            m_bAllSelected_Real = false;

            // The flag starts false and becomes true only when every check below succeeds.
            m_bFilterCCode = false;
            // Limiting results to the main supplier's products needs all four conditions: buying
            // mode, the PC-level option switched on, a nonzero supplier code, and permission to
            // see customer buying info. If any one fails, the flag stays false.
            if (m_parms.BizMode == BizMode.BUY && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False")) && m_parms.Ccode != 0 && GVar.Auth.IsVisibleCustBuyInfo)
            {
                // The filter is switched on only if the supplier has at least one product_buy row
                // in the login office. Otherwise the filtered search would always come back empty.
                if (GVar.Db.GetRowCount("product_buy", "ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND ccode = " + m_parms.Ccode.ToString(), false) > 0)
                {
                    m_bFilterCCode = true;
                }
            }
            // This runs after all configs and the warehouse and office defaults are in place, so
            // the common setup sees the final parameter values.
            GMod.WindowLoadedCommon(this, m_cfgForm);   // 작업창 초기 설정 및 기본 정보 가져옴

            // 날짜 0001-01-01은 eventprice 가 없다는 의미
            if (m_parms.DealDate.ToShortDateString() == "0001-01-01")
            {
                // The column is also removed from the column chooser, so the user cannot bring
                // back an event price column that has no meaning without a deal date.
                eventprice.ShowInColumnChooser = false;
                eventprice.Visible = false;
            }
        }
    }
}
