/*
 * Sets up the product management screen's state: its fields hold the product table access object,
 * data tables, user settings and many display flags, and the constructor fills the ones that
 * depend on settings. Construction builds the table object over the shared database and loads the
 * form's user settings. It then derives the grid settings and the find-setup window's settings
 * from the form settings' ID, so the form settings must load first. When the add-on flag in the
 * database configuration is on, it also takes the shared ModRenlevik instance and may replace the
 * default host with one read from server data.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraEditors;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml;
using System.Xml.Serialization;
using Formatting = System.Xml.Formatting;

namespace J3Main
{
    /// <summary>
    /// ProductManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductManageUC : MdiChildCommon
    {
        private int m_countAll = -1;

        string prod = string.Empty;

        private J3Main.DbObject.ProductTable m_dbObject;
        private System.Data.DataTable m_dtTable;
        private System.Data.DataTable m_dtTable_Err;
        private IConfigManager m_cfgForm, m_cfgGrid;

        private int dLimitCnt = 16000;

        /// <summary>
        /// Evaluates to 77, while the grid column count below is 61, so the data table carries more
        /// columns than the grid.
        /// </summary>
        private int m_imaxDataTableColumnIndex = 70 + 7; // 데이터테이블 컬럼수
        private int m_imaxGridColumnIndex = 61;

        private MjWpfForms.FindSetupWindow m_FindSetupWindow;

        private bool m_SearchMakerYn = true;
        private bool m_SearchPackageTypeYn = true;
        private TreeDataObject _dataRoot;
        private ObservableCollection<TreeDataObject> _dataList;
        private Int32 _currentId;
        private int _lastSelectedId = -1;
        private int _self_code = 0;
        private int _multipricecnt = 0;
        private int _mPriceType = 0;
        private bool Search_type = false;
        private string[] m_ProductCategory;
        private bool m_bSetUseYn;
        private bool m_bBoxUseYn;
        private bool m_bOfficeProdView;
        private bool m_bOfficePCategoryView;
        private bool m_bMultiHide;
        private bool m_bRefreshSheetYn;

        private string[] prodArray;
        private int iProdArray = 0;
        private bool bArrayUse = false;

        private bool m_bFirstSRefhresh = true;
        private bool m_bpclassnm1 = false;
        private bool m_bpclassnm2 = false;
        private bool m_bpclassnm3 = false;

        //확장 옵션 항목
        private bool m_bAllalorOptionYn = false;
        private bool m_bBritetiaCstOptionYn = false;

        private int m_detailPanelTabIndex = -1;

        private PriceFluctuation ucPriceFluctuation;
        private ReturnSlip ucReturnSlip;

        //상품 숨김처리
        private bool isHideProduct = false;
        
        private bool m_isIgnoreSpace = false;

        private Stopwatch sw1 = new Stopwatch();
        private Stopwatch sw2 = new Stopwatch();


        /// <summary>
        /// Static, so all instances share it; each constructor run with the add-on flag on
        /// reassigns it to ModRenlevik.Instance.
        /// </summary>
        public static ModRenlevik m_modmdeq;

        bool m_bPointUseYn = false;

        int m_iSelectMultiPriceCount = 4;

        System.Data.DataTable m_storeHouses = null;

        string m_lastOfficeType = "";

        private GridLength m_oldGridLen = new GridLength(1.0, GridUnitType.Star);

        System.Data.DataTable m_stockCurrent = null;

        /// <summary>
        /// Default host, kept unless the constructor finds a matching server entry with a non-empty
        /// host.
        /// </summary>
        private string RENLEVIK_DB_HOST = "203.0.113.10";

        System.Data.DataTable m_storeHouses_loadplace = null;
        System.Data.DataTable m_product_loadplaces = null;
        bool m_isLoadplaceColumnAllShow = false;

        bool m_isRefreshing = false;

        public ProductManageUC()
        {
            InitializeComponent();

            m_dbObject = new ProductTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Keyed by the form settings' ID, so this must follow the line above; the find-setup
            // settings below use the same ID with the "_FindSetup" suffix.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_bRefreshSheetYn = false;

            btnProductEditLog.Visibility = Visibility.Visible;

            // Only when this flag is set is the static module reference assigned and the host
            // override tried; otherwise m_modmdeq keeps what an earlier instance stored, or null
            // if none did.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                m_modmdeq = ModRenlevik.Instance;
                ServerInfo svrInfo = GVar.ServerData.GetServerByName("상품보험코드");
                // A missing entry or a null or empty host leaves RENLEVIK_DB_HOST at its default.
                if (svrInfo != null)
                {
                    if (!string.IsNullOrEmpty(svrInfo.host))
                    {
                        RENLEVIK_DB_HOST = svrInfo.host;
                    }
                }
            }
        }

        private DataTable m_multiDt;

        private MenuItem m_LinkWinMenu;
    }
}
