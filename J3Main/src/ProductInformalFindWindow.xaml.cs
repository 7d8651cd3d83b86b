/*
 * Sets up a product search window from caller-supplied parameters. The constructor accepts any
 * object, uses it only if it is a Params, and builds the form, grid, buy-grid and optional parent
 * configurations from the form config's ID. It then wires a FindWindowHelper to the grid, the
 * ProductTable and the setup window. Finally it resolves the office code, decides whether to limit
 * results to the main supplier, and sets column and panel visibility from the deal date and POS
 * flag.
 */
namespace J3Main
{
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;
    using FluentFTP;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.UserControls;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using BCrypt.Net;

    public partial class ProductInformalFindWindow : System.Windows.Window, J3Main.BaseClasses.IFindWindow
    {
        /// <summary>
        /// Never null after construction: a null or non-Params argument is replaced by a Params
        /// built from an empty string.
        /// </summary>
        private Params m_parms;
        private FindWindowHelper m_helper;
        private FindSetupWindow m_FindSetupWindow;
        Stopwatch sw = new Stopwatch();
        private ProductTable m_dbObject;
        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;

        private MjLib.IConfigManager m_cfgGrid_Buy;
        private MjLib.IConfigManager m_cfgForm_Parent;
        /// <summary>
        /// Captures the screen list once, when the window object is created.
        /// </summary>
        private System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
        
        public System.Data.DataTable m_dtFind { get; set; }
        private bool m_SearchMakerYn = true;
        private int iVisibleIndex = -1;

        private bool m_bSetUseYn;
        private bool m_bBoxUseYn;
        private bool m_bCustProdView;
        private bool m_bCustPCategoryView;
        private bool m_bOfficeProdView;
        private bool m_bOfficePCategoryView;
        /// <summary>
        /// The Params office code when it is greater than zero; otherwise the logged-in user's
        /// office code.
        /// </summary>
        private int m_iOcode;

        private bool m_bAllSelected;
        private bool m_bAllSelected_Real;
        private bool m_bPreProduct;
        private bool m_bAgoProduct;
        public System.Collections.Generic.Dictionary<int, System.Data.DataRowView> m_SelectedItems;
        private System.Data.DataTable m_AllDataTable;

        private bool bShowEditorFirst = false;
        private bool bGotFocusFirst = false;
        
        /// <summary>
        /// True only when every condition checked in the constructor's buy-mode block holds.
        /// </summary>
        private bool m_bFilterCCode;
        private bool m_bAllalorOptionYn = false;
        /// <summary>
        /// Holds the primary display's work-area height, which excludes the taskbar.
        /// </summary>
        private double m_dMaxHeight = 0;

        private System.Data.DataTable m_dtStoreHouses;
        private bool m_bStoreHouses;
        private System.Data.DataTable m_dtMutilPrice;
        private bool m_bMutilPrice;
        private System.Data.DataTable m_dtCustPriceNo;
        private bool m_bCustPriceNo;

        private int m_iSelectSort;

        /// <summary>
        /// Seven flags, all false until set elsewhere.
        /// </summary>
        private bool[] m_UserDefine = new bool[7];
        string mTitle;
        bool m_bPOS_YN = false;
        bool mIsStockMoveBox = false;
        bool mIsStockReportYn;

        private int m_iSet_Cnt = 0;

        private bool m_bUnSelectRow = false;

        private bool m_bAllScodeUse = false;

        private bool m_bIsTxtFindChanging;

        private bool m_bBtnSelectYn;

        #region 외부 정렬 값 받기용

        private bool bSortChanged;

        #endregion 외부 정렬 값 받기용

        public ProductInformalFindWindow(object _parms)
        {
            // Must run first, because later steps use named XAML elements such as dataGrid1,
            // eventprice and the maker panels.
            this.InitializeComponent();

            this.m_dMaxHeight = SystemParameters.WorkArea.Height;

            if (_parms == null || _parms is Params == false)
            {
                this.m_parms = new Params("");
            }
            else
            {
                this.m_parms = (Params)_parms;
            }

            string configName = string.Empty;

            configName = this.GetType().Name;

            this.m_dbObject = new ProductTable(GVar.Db);
            this.m_cfgForm = GMod.GetUserConfig(configName, 1);
            // Both grid configs are keyed from the form config ID. If the ID is "X", the buy grid
            // uses "X_Buy".
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_cfgGrid_Buy = GMod.GetUserGridConfig(this.m_cfgForm.GetID() + "_Buy");
            // A parent config is loaded only when both conditions hold. With ID "X" and parent
            // "Order", its key is "X_Order".
            if (this.m_parms.UseParentConfig == true && !string.IsNullOrEmpty(this.m_parms.ParentName))
            {
                this.m_cfgForm_Parent = GMod.GetUserConfig(this.m_cfgForm.GetID() + "_" + this.m_parms.ParentName, 1);
            }
            else
            {
                this.m_cfgForm_Parent = null;
            }

            // The setup window keeps its own config under the ID plus "_FindSetup". It must exist
            // before the helper, which receives it.
            this.m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(this.m_cfgForm.GetID() + "_FindSetup", 1));
            this.m_helper = new FindWindowHelper(this, this.dataGrid1, J3Main.Properties.Resources.Str01433, this.m_dbObject, this.m_FindSetupWindow, this.m_cfgForm, "a", null);

            if (this.m_parms.AddTitleName != "")
            {
                this.Title = this.Title + " [" + this.m_parms.AddTitleName + "]";
            }
            // Zero or a negative value falls back to the login office.
            if (this.m_parms.Ocode > 0)
            {
                this.m_iOcode = this.m_parms.Ocode;
            }
            else
            {
                this.m_iOcode = GVar.LoginUser.OfficeCode;
            }

            GetStorehousesType();

            this.m_bAllSelected = false;
            this.m_bAllSelected_Real = false;
            this.m_bFilterCCode = false;
            // Limiting results to the main supplier applies only in buy mode with the PC option
            // on, a supplier code given, and buy info visible to the user. It also needs at least
            // one product_buy row for this office and supplier, so a supplier with no such rows is
            // not filtered to an empty list.
            if (this.m_parms.BizMode == BizMode.BUY &&
                bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False")))
            {
                if (this.m_parms.Ccode != 0 && GVar.Auth.IsVisibleCustBuyInfo)
                {
                    // For office 3 and supplier 120, the filter text is "ocode = 3 AND ccode =
                    // 120".
                    if (GVar.Db.GetRowCount("product_buy", "ocode = " + GVar.LoginUser.OfficeCode + " AND ccode = " + this.m_parms.Ccode, false) > 0)
                    {
                        this.m_bFilterCCode = true;
                    }
                }
            }
            GMod.WindowLoadedCommon(this, this.m_cfgForm);

            // DealDate's default is DateTime.MinValue. Its short-date text equals "0001-01-01"
            // only under a yyyy-MM-dd culture pattern.
            if ((this.m_parms.DealDate).ToShortDateString() == "0001-01-01")
            {
                // Also hides the column from the column chooser, so the user cannot bring it back.
                this.eventprice.ShowInColumnChooser = false;
                this.eventprice.Visible = false;
                
            }
            this.m_bPOS_YN = this.m_parms.IsPosYn;
            // Exactly one of the two maker panels is visible, depending on the POS flag.
            if (this.m_bPOS_YN)
            {
                this.dpMaker.Visibility = Visibility.Collapsed;
                this.dpMaker_pos.Visibility = Visibility.Visible;
            }
            else
            {
                this.dpMaker.Visibility = Visibility.Visible;
                this.dpMaker_pos.Visibility = Visibility.Collapsed;
            }

            this.mIsStockMoveBox = this.m_parms.IsStockMoveBox;

            this.mIsStockReportYn = this.m_parms.IsStockReportYn;
        }
    }
}
