/*
 * Sets up a product search window. The constructor turns the incoming object into a Params value,
 * loads the per-user form config and four grid-layout configs keyed from the form's config ID, and
 * adds a parent-scoped config when the caller asks for one. It builds the setup window and the
 * FindWindowHelper that joins the grid, the product table and the configs. It then fixes the
 * office code and a default storehouse, decides whether buy-mode searches are limited to one
 * supplier's products, and hides the event-price column when no deal date was given.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Net.Http;
using System.Runtime.Caching;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Interop;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Data;
using DevExpress.XtraEditors;

namespace J3Main
{
    public partial class ProductFindWindow_Quick : Window, IFindWindow
    {
        public DataTable m_dtFind { get; set; }

        /// <summary>
        /// Never null once the constructor has run, because a default Params is made when the
        /// caller passes nothing usable.
        /// </summary>
        public Params m_parms;
        GridLengthConverter m_glc = new GridLengthConverter();
        FindWindowHelper m_helper;
        FindSetupWindow m_FindSetupWindow;

        ProductTable m_dbObject;
        public IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        IConfigManager m_cfgGrid_Back;
        IConfigManager m_cfgGrid_Buy;
        IConfigManager m_cfgGrid_Buy_Back;
        DataTable m_dtTable_sum;
        System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
        bool m_bSetUseYn;
        bool m_bBoxUseYn;
        bool m_bCustProdView;
        bool m_bCustPCategoryView;
        bool m_bOfficeProdView;
        bool m_bOfficePCategoryView;
        int m_iOcode;
        bool m_bAllSelected;
        bool m_bAllSelected_Real;
        bool m_SearchMakerYn = true;
        bool m_bPreProduct = false;
        bool m_bAgoProduct = false;
        int m_SearchLimitIndex;
        int m_SearchLimitIndex_new;
        #region TreeView, WA.
        TreeDataObject _dataRoot;
        ObservableCollection<TreeDataObject> _dataList;
        #endregion
        int _currentId;

        bool m_NoSelTreeYn;
        bool m_NoSelComboYn;

        public Dictionary<int, DataRowView> m_SelectedItems;
        /// <summary>
        /// The monitor list is read once, when the window object is created, so monitors added
        /// later are not in it.
        /// </summary>
        System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;

        DataTable m_AllDataTable;
        int iVisibleIndex = -1;

        bool bShowEditorFirst;
        bool bGotFocusFirst;
        bool m_bFilterCCode;
        bool m_bAllalorOptionYn;
        bool m_bProductSYn;
        double m_dMaxHeight;

        //제품창고재고 Variables
        DataTable m_dtStoreHouses;
        DataTable m_dtStoreHouses_Back;
        bool m_bStoreHouses;
        bool m_bSGridChangeYn;
        bool m_bRefreshYn_Back;
        //다중단가 Variables
        DataTable m_dtMutilPrice;
        DataTable m_dtMutilPrice_Back;
        bool m_bMutilPrice = false;
        bool m_bMPGridChangeYn = false;
        //거래처별단가 Variables
        DataTable m_dtCustPriceNo;
        bool m_bCustPriceNo = false;
        DataTable m_dtProduct_Shop;

        //가격변동 ko
        int m_iSelectSort = 0;
        string mTitle;
        bool m_bPOS_YN;

        bool mIsStockMoveBox;
        /// <summary>
        /// Win32 message ID and command value for a close request from the system menu.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_CLOSE = 0xF060;
        int m_iSet_Cnt = 0;       
        bool m_bUnSelectRow;
        //Z_LOT 전체사용여부
        bool m_bAllScodeUse;
        bool m_bIsTxtFindChanging;
        //부모폼 설정 사용시...
        IConfigManager m_cfgForm_Parent;

        bool m_bBtnSelectYn;
        bool bEditorNum;
        bool bSortChanged;
        string[] m_ProductCategory;

        #region Init Part.
        public ProductFindWindow_Quick(object _parms)
        {
            this.InitializeComponent();

            //A2024020401 - 작업영역 높이로 상품조회, 컬럼선택 창 최대 높이 설정
            m_dMaxHeight = System.Windows.SystemParameters.WorkArea.Height;

            // Insert code required on object creation below this point.
            if (_parms == null || !(_parms is ProductFindWindow_Quick.Params))
            {
                // Used when the argument is null or is not a Params, so every later read of
                // m_parms is safe from null.
                m_parms = new ProductFindWindow_Quick.Params("");
            }
            else
            {
                m_parms = (Params)_parms;
            }           

            string key = this.GetType().Name;
            m_dbObject = new ProductTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(key);
            // Each grid config key is the form ID plus a suffix; for example, ID "F" gives "F",
            // "F_Back", "F_Buy" and "F_Buy_Back".
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_cfgGrid_Back = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Back");
            m_cfgGrid_Buy = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Buy");
            m_cfgGrid_Buy_Back = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Buy_Back");
            
            // Both conditions must hold; otherwise m_cfgForm_Parent stays null, so any code that
            // reads it must check for null.
            if (m_parms.UseParentConfig && !String.IsNullOrEmpty(m_parms.ParentName)) // 부모창이 있고 부모폼 설정사용할때...
            {
                m_cfgForm_Parent = GMod.GetUserConfig(m_cfgForm.GetID() + "_" + m_parms.ParentName);
            }
            else
            {
                m_cfgForm_Parent = null;
            }

            // The setup window keeps its settings under the form ID plus "_FindSetup", apart from
            // the form's own settings.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            m_helper = new FindWindowHelper(this, this.dataGrid1, Properties.Resources.Str01433, m_dbObject, m_FindSetupWindow, m_cfgForm);

            // A zero or negative Ocode falls back to the logged-in user's office.
            if (m_parms.Ocode > 0)
            {
                m_iOcode = m_parms.Ocode;
            }
            else
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }
            // A Scode of 0 means no storehouse was given, so one is found from the "기본창고기준" user
            // setting; int.Parse throws if that setting is not a whole number.
            if (m_parms.Scode == 0)
            {
                int iDevault = int.Parse(GMod.GetUserConfig("ProductManageUC").GetValue("기본창고기준", "0"));
                string sSql = string.Empty;
                switch (iDevault)
                {
                    // 0 takes the lowest storehouse code linked to the login office; ifnull turns
                    // an empty result into '' before ConvertToInt.
                    case 0: //사업장 Min창고
                        sSql = "select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode.ToString();                        
                        break;
                    case 1: //담당창고
                        sSql = "select scode from employees where code = " + GVar.LoginUser.UserCode;                        
                        break;
                    // 2 uses the user's own storehouse directly and sets m_bAllScodeUse, so no
                    // query is needed.
                    case 2: //모든창고
                        m_parms.Scode = GVar.LoginUser.StoreHouseCode;
                        m_bAllScodeUse = true;
                        break;
                }

                // Only cases 0 and 1 build SQL; their scalar result becomes the storehouse code.
                if (iDevault < 2)
                {
                    m_parms.Scode = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql));
                }
            }

            m_bAllSelected = false;
            m_bAllSelected_Real = false;

            m_NoSelTreeYn = false;
            m_NoSelComboYn = false;

            m_bFilterCCode = false;
            //매입모드이고 해당상품마스타의 매입처상품만검색이 On이면 사용...
            if  (m_parms.BizMode == BizMode.BUY && bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False")) && m_parms.Ccode != 0 
                && GVar.Auth.IsVisibleCustBuyInfo)
            {
                // Turned on only when product_buy has at least one row for this office and
                // supplier, so a supplier with no linked products is not filtered.
                if(GVar.Db.GetRowCount("product_buy", "ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND ccode = " + m_parms.Ccode.ToString()) > 0)
                {
                    m_bFilterCCode = true;
                }
            }

            // Runs after the config objects exist, because it is given m_cfgForm.
            GMod.WindowLoadedCommon(this, m_cfgForm);

            // An unset DealDate is DateTime's default; its short-date text matches this literal
            // only when the culture uses year-month-day order.
            if (m_parms.DealDate.ToShortDateString() == "0001-01-01")
            {
                // The column is both hidden and removed from the column chooser, so the user
                // cannot show it again.
                eventprice.ShowInColumnChooser = false;
                eventprice.Visible = false;
            }

            //Only Developer Oracle
            if (GVar.Db.DbUser == "devuser01")
            {
                this.SourceInitialized += MainWindow_SourceInitialized;
            }            
        }

        bool Search_type = false;

        #endregion

    }
}
