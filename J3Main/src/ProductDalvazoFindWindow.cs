/*
 * A WPF product search window that collects search conditions and shows matching products in
 * grids. The constructor fixes the parameters and builds the per-user configuration stores, the
 * product table object, the search-setup window and the helper that ties them to dataGrid1. It
 * also picks the office and storehouse codes and sets up the maker panels. Window_Loaded then
 * reads database and PC option flags, fills the combo boxes and restores saved control states,
 * which set which grid columns are visible. Window_Loaded depends on m_parms, m_cfgForm and
 * m_FindSetupWindow, so the constructor must run first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using MjLib;
using J3Main.Properties;
using J3Main.Modules;
using J3Main.BaseClasses;
using System.Data;
using System.Windows.Controls;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using Newtonsoft.Json;
using DevExpress.Xpf.Grid.LookUp;
using DevExpress.Data;
using MjWpfForms;
using System.Diagnostics;
using DevExpress.Xpf.Bars;
using System.Data.SqlClient;
using System.Collections.ObjectModel;

namespace J3Main
{
    /// <summary>
    /// 상품검색 컨퀘스트
    /// </summary>
    public partial class ProductDalvazoFindWindow : Window, IFindWindow
    {

        /// <summary>
        /// Never null after the constructor: a missing or wrong-typed argument is replaced by an
        /// empty Params.
        /// </summary>
        private Params m_parms = null;

        private J3Main.BaseClasses.FindWindowHelper m_helper = null;
        private MjWpfForms.FindSetupWindow m_FindSetupWindow;
        private J3Main.DbObject.ProductTable m_dbObject = null;

        /// <summary>
        /// Form-level settings store, keyed by the runtime type name; the two grid stores below
        /// derive their keys from its ID.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;
        private MjLib.IConfigManager m_cfgGrid_Buy;

        private bool m_bSetUseYn;
        private bool m_bBoxUseYn;

        private bool m_bCustProdView;
        private bool m_bCustPCategoryView;
        private bool m_bOfficeProdView;
        private bool m_bOfficePCategoryView;

        /// <summary>
        /// Office code used for category lookups: the passed Ocode when positive, otherwise the
        /// login user's office.
        /// </summary>
        private int m_iOcode;

        private bool m_bAllSelected;

        private bool m_bAllSelected_Real;

        private bool m_bPreProduct;
        private bool m_bAgoProduct;

        private int m_SearchLimitIndex;
        private int m_SearchLimitIndex_new;
        GridLengthConverter m_glc = new GridLengthConverter();

        /// <summary>
        /// 검색시 메이커명 포함여부
        /// 기본은 포함이며, OEM에서는 선택가능
        /// </summary>
        private bool m_SearchMakerYn = true;

        public System.Data.DataTable m_dtFind { get; set; }

        private TreeDataObject _dataRoot;
        private ObservableCollection<TreeDataObject> _dataList = null;
        private Int32 _currentId = 0;

        private bool m_NoSelTreeYn;
        private bool m_NoSelComboYn;

        public Dictionary<int, System.Data.DataRowView> m_SelectedItems = null;

        private System.Data.DataTable m_AllDataTable = null;

        /// <summary>
        /// Set in the constructor only in purchase mode, when the PC option is on and the given
        /// customer has rows in product_buy.
        /// </summary>
        private bool m_bFilterCCode;

        private double m_dMaxHeight;


        Stopwatch sw1 = new Stopwatch();

        private System.Data.DataTable m_dtStoreHouses;
        private bool m_bStoreHouses = false;

        private System.Data.DataTable m_dtMutilPrice;
        private bool m_bMutilPrice = false;

        private System.Data.DataTable m_dtCustPriceNo;
        private bool m_bCustPriceNo = false;

        // shop전용 상품정보 sum을 위한 data. bind용.
        private DataTable m_dtProduct_Shop;

        private int m_iSelectSort;
        private string mTitle;
        private bool m_bPOS_YN;
        private bool mIsStockMoveBox;
        private bool mIsStockReportYn;
        private System.Data.DataTable m_MainTable;
        private bool m_bFirstYn;
        private bool bSortChanged;
        private string[] m_ProductCategory;
        private bool Search_type;

        /// <summary>
        /// Captured once when the window object is created, so monitors attached later are not in
        /// this array.
        /// </summary>
        private System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
        private int iVisibleIndex = -1;

        /// <summary>
        /// Takes an untyped argument so callers can pass anything; only a Params instance is used,
        /// and null or any other type falls back to new Params("").
        /// </summary>
        public ProductDalvazoFindWindow(object _parms)
        {

            InitializeComponent();
            m_dMaxHeight = SystemParameters.WorkArea.Height;
            if (_parms == null || !(_parms is Params))
            {
                m_parms = new Params("");
            }
            else
            {
                this.m_parms = (Params)_parms;
            }

            // The form name is GetType().Name, so the saved settings keys follow the concrete
            // class name.
            string sformname = string.Empty;
            sformname = this.GetType().Name;

            m_dbObject = new J3Main.DbObject.ProductTable(GVar.Db);

            // Config
            this.m_cfgForm = GMod.GetUserConfig(sformname);
            // The "_Buy" and "_FindSetup" suffixes keep separate stores under the same form ID,
            // e.g. ID X gives X_Buy and X_FindSetup.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_cfgGrid_Buy = GMod.GetUserGridConfig(this.m_cfgForm.GetID() + "_Buy");
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(this.m_cfgForm.GetID() + "_FindSetup"));
            // The helper is given table alias "a", which matches the "a.name" search field
            // registered later in Window_Loaded.
            m_helper = new J3Main.BaseClasses.FindWindowHelper(this, dataGrid1, J3Main.Properties.Resources.Str01433, m_dbObject, m_FindSetupWindow, this.m_cfgForm, "a");


            // Zero and negative office codes both fall back to the login office.
            if (m_parms.Ocode > 0)
            {
                m_iOcode = m_parms.Ocode;
            }
            else
            {
                m_iOcode = GVar.LoginUser.OfficeCode;
            }

            // 조회조건의 scode가 0일때 Login 창고코드를 환입.
            if (m_parms.Scode == 0)
                m_parms.Scode = GVar.LoginUser.StoreHouseCode;

            m_bAllSelected = false;
            m_bAllSelected_Real = false;
            m_NoSelTreeYn = false;
            m_NoSelComboYn = false;

            this.m_bFilterCCode = false;
            if (this.m_parms.BizMode == BizMode.BUY)
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", "False")) == true && this.m_parms.Ccode != 0)
                {

                    // Uses the login user's office code, not m_iOcode, so a caller-supplied Ocode
                    // does not change this check; at least one matching row enables the customer
                    // filter.
                    if (GVar.Db.GetRowCount("product_buy", "ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND ccode = " + m_parms.Ccode.ToString()) > 0)
                    {
                        this.m_bFilterCCode = true;
                    }

                }
            }

            GMod.WindowLoadedCommon(this, this.m_cfgForm);

            // DealDate left at DateTime.MinValue hides the event price column, but this test only
            // matches when the current culture's short date pattern gives "0001-01-01".
            if(m_parms.DealDate.ToShortDateString() == "0001-01-01")
            {
                eventprice.ShowInColumnChooser = false;
                eventprice.Visible = false;
            }

            m_bPOS_YN = m_parms.IsPosYn;

            // POS mode shows the dpMaker_pos panel in place of dpMaker; Window_Loaded fills the
            // combos in both panels either way.
            if(m_bPOS_YN)
            {
                dpMaker.Visibility = Visibility.Collapsed;
                dpMaker_pos.Visibility = Visibility.Visible;
            }
            else
            {
                dpMaker.Visibility = Visibility.Visible;
                dpMaker_pos.Visibility = Visibility.Collapsed;
            }

            // Kept for Window_Loaded, where it decides whether the Excel button is shown.
            mIsStockReportYn = m_parms.IsStockReportYn;
        }

        /// <summary>
        /// 로딩후 이벤트 처리
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // These flags are read on every load; bool.Parse throws FormatException if a stored
            // value is anything other than True or False (case-insensitive).
            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;

            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;

            m_bCustProdView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", "False"));
            m_bCustPCategoryView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", "False"));
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
            m_bPreProduct = bool.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품", "False"));
            m_bAgoProduct = bool.Parse(GVar.ConfigPC.GetValue("거래처예전거래상품", "False"));

            m_bStoreHouses = bool.Parse(GVar.ConfigPC.GetValue("상품검색시창고별재고", "False"));
            m_bMutilPrice = bool.Parse(GVar.ConfigPC.GetValue("상품검색시다중단가검색", "False"));
            m_bCustPriceNo = bool.Parse(GVar.ConfigPC.GetValue("상품검색시거래처별단가검색", "False"));

            // 상품등록순서 검색조건
            // "상품등록순서", "0" ; 상품등록순서 0(컨퀘스트) , 1(DALVAZO) 
            m_iSelectSort = int.Parse(this.m_cfgForm.GetValue("상품등록순서", "0").ToString());

            /////////////////////////////////////////
            // 조회갯수 세팅
            /////////////////////////////////////////

            searchLimitBox.Setting(m_cfgForm);
            ////////////////////////////////////////
            // 상품카테고리

            if (m_bCustPCategoryView)
            {
                // The customer-specific category list is used only when the option is on and
                // IsCustProdCateYN accepts the customer code; both other paths fill the full
                // category list for m_iOcode.
                if (IsCustProdCateYN(m_parms.Ccode))
                {
                    FillComboBoxUtil.Fill(cmbProduct, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData_CustPCategory(m_parms.Ccode, (int)m_parms.BizMode, m_iOcode), FillComboBoxUtil.TopItemType.ALL, "-1");
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbProduct, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), FillComboBoxUtil.TopItemType.ALL, "-1");
                }
            }
            else
            {
                FillComboBoxUtil.Fill(cmbProduct, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), FillComboBoxUtil.TopItemType.ALL, "-1");
            }
            ///////////////////////////////////////
            // 제조사 구분

            FillComboBoxUtil.Fill(cmbMaker, J3Main.DbObject.ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker", "-1"));

            // Both maker combos are filled regardless of POS mode and each restores its own saved
            // value, defaulting to "-1".
            FillComboBoxUtil.Fill(cmbMaker_pos, J3Main.DbObject.ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker_pos", "-1"));

            //////////////////////////////////////////////////

            this.Search_type = false;
            // Saved index is parsed with int.Parse, so a non-numeric stored value throws here.
            cmbViewTree.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("cmbViewTree", "0"));

            // The expander state is restored before ExpanderTree runs, so ExpanderTree sees the
            // saved value.
            expander1.IsExpanded = bool.Parse(this.m_cfgForm.GetValue("expander1", false.ToString()));
            ExpanderTree();

            // 컬럼 고정
            if (this.m_cfgForm.GetValue("chkFixColumn", false.ToString()) == false.ToString())
            {
                this.chkFixColumn.IsChecked = false;
                SetFixColumn(false);
            }
            else
            {
                this.chkFixColumn.IsChecked = true;
                SetFixColumn(true);
            }

            //체크박스 표시
            if (m_parms.IsAllowMultiSelect)
            {
                dck_ShowRectangle.Visibility = Visibility.Visible;
                // Unchecked gives MultipleRow selection that survives clicks outside the checkbox
                // selector; checked switches to Row mode and drops selection on such clicks.
                if (this.m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
                {
                    this.chkShowRectangle.IsChecked = false;
                    dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.MultipleRow;
                    dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
                }
                else
                {
                    this.chkShowRectangle.IsChecked = true;
                    dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                    dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;

                }
            }
            else
            {
                dck_ShowRectangle.Visibility = Visibility.Collapsed;
            }

            ///////////////////////////////////////

            if (GVar.ConfigDB.AddonShopManage)
            {
                // The p_use column appears, and can be picked in the column chooser, only with the
                // shop add-on.
                dataGrid1.Columns.GetColumnByFieldName("p_use").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("p_use").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("p_use").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("p_use").ShowInColumnChooser = false;
            }

            // grid left tree width
            if(this.m_cfgForm.GetValue("cdf_Sub", "-1") == "-1")
            {
                // "-1" means no saved width and gives Auto; otherwise the saved text is converted,
                // e.g. "250" gives 250 pixels and "2*" a star width.
                cdf_Sub.Width = GridLength.Auto;
            }
            else
            {
                cdf_Sub.Width = (GridLength)m_glc.ConvertFromString(this.m_cfgForm.GetValue("cdf_Sub", "0").ToString());
            }

            // The main grid is styled before InitSpread runs.
            InitSpread_Main();
            InitSpread();

            // Adds the product name as a LIKE search field on alias "a"; the Owner link below
            // keeps the setup window tied to this one.
            this.m_FindSetupWindow.AddA("a.name", J3Main.Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);

            this.m_FindSetupWindow.Owner = this;

            // Without buy-price permission the checkbox is hidden and forced checked, so the
            // buyprice column is hidden below whatever was saved.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                chkBuypriceHide.Visibility = Visibility.Collapsed;
                chkBuypriceHide.IsChecked = true;
            }
            else
            {
                if (this.m_cfgForm.GetValue("chkBuypriceHide", false.ToString()) == false.ToString())
                {
                    chkBuypriceHide.IsChecked = false;
                }
                else
                {
                    chkBuypriceHide.IsChecked = true;
                }
            }

            if (m_bSetUseYn == true)
            {
                chkSetOnly.Visibility = Visibility.Visible;
                if (this.m_cfgForm.GetValue("chkSetOnly", false.ToString()) == false.ToString())
                {
                    chkSetOnly.IsChecked = false;
                }
                else
                {
                    chkSetOnly.IsChecked = true;
                }

                chkSetExcept.Visibility = Visibility.Visible;
                if (this.m_cfgForm.GetValue("chkSetExcept", false.ToString()) == false.ToString())
                {
                    chkSetExcept.IsChecked = false;
                }
                else
                {
                    chkSetExcept.IsChecked = true;
                }
            }
            else
            {
                chkSetOnly.Visibility = Visibility.Collapsed;
                chkSetOnly.IsChecked = false;

                chkSetExcept.Visibility = Visibility.Collapsed;
                chkSetExcept.IsChecked = false;
            }

            // Runs after the add-on branch, so a caller that disables set data overrides both the
            // add-on setting and the saved states.
            if (m_parms.IsShowSetData == false)
            {
                chkSetOnly.IsChecked = false;
                chkSetOnly.Visibility = Visibility.Collapsed;

                chkSetExcept.Visibility = Visibility.Collapsed;
                chkSetExcept.IsChecked = false;
            }

            // The trade-only checkbox is touched only when both PC options are on and a customer
            // code is given; otherwise it keeps its markup defaults.
            if (m_bPreProduct == true && m_bAgoProduct == true)
            {
                if (this.m_parms.Ccode != 0)
                {
                    chkTradeOnly.Visibility = Visibility.Visible;

                    if (this.m_cfgForm.GetValue("chkTradeOnly", false.ToString()) == false.ToString())
                    {
                        chkTradeOnly.IsChecked = false;
                    }
                    else
                    {
                        chkTradeOnly.IsChecked = true;
                    }
                }
            }

            if (this.m_cfgForm.GetValue("chkStockHide", false.ToString()) == false.ToString())
            {
                this.chkStockHide.IsChecked = false;

                // Stock columns show only when not hidden and Scode is non-zero; Scode is zero
                // here only if the login storehouse code was also zero.
                if (m_parms.Scode == 0)
                {
                    dataGrid1.Columns["jqty"].Visible = false;
                    dataGrid1.Columns["box_jqty"].Visible = false;
                    dataGrid1.Columns["bowl_jqty"].Visible = false;
                    dataGrid1.Columns["piece_jqty"].Visible = false;
                }
                else
                {
                    dataGrid1.Columns["jqty"].Visible = true;
                    // Box and piece quantities follow the box setting, and bowl quantity follows
                    // the bowl setting.
                    dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                    dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                    dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;
                }
            }
            else
            {
                this.chkStockHide.IsChecked = true;
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false;
            }

            // The saved key for this checkbox differs from its control name, unlike the other
            // checkboxes.
            if (this.m_cfgForm.GetValue("재고0제외", false.ToString()) == false.ToString())
            {
                this.chkViewZero.IsChecked = false;
            }
            else
            {
                this.chkViewZero.IsChecked = true;
            }

            // A null IsChecked counts as false, which leaves the buyprice column visible.
            dataGrid1.Columns["buyprice"].Visible = !chkBuypriceHide.IsChecked.GetValueOrDefault();

            this.txtFind.Text = m_parms.FindText;

            ////////////////// 상품코드순서와 거래처 재고 순서 설정

            List<KeyValuePair<int, string>> _list = new List<KeyValuePair<int, string>>();
            // The list order matches the keys 0 to 3, so the saved index also selects the matching
            // key.
            _list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909));
            _list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00908));
            _list.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00901));
            _list.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str09131));

            cmbOrderBy.ItemsSource = _list;
            // A saved value outside 0 to 3 is passed straight to SelectedIndex without a range
            // check.
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", "0"));

            if (mIsStockReportYn)
            {
                btnExcel.Visibility = Visibility.Visible;
            }
            else
            {
                btnExcel.Visibility = Visibility.Collapsed;
            }

            // With the manufacturing add-on, the BOM checkbox and m_parms.IsBomShow both take the
            // same saved value, so the parameters match the checkbox from the start.
            if(GVar.ConfigDB.AddonJejoPro)
            {
                chkBomShow.Visibility = Visibility.Visible;
                chkBomShow.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("chkBomShow", false.ToString()));
                m_parms.IsBomShow = Convert.ToBoolean(m_cfgForm.GetValue("chkBomShow", false.ToString()));
            }

        }


        /// <summary>
        /// 스프레드 초기화
        /// 상품 그리드
        /// </summary>
        private void InitSpread_Main()
        {

            // Styles dataGrid_Main in VIEW mode with the main grid settings store.
            dataGrid_Main.SetMjStyle(m_cfgGrid, this,  MjDataGrid.MjDataGridStyle.VIEW);
        }
    }
}
