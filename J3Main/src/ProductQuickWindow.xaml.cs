/*
 * Sets up the product search quick window. The constructor accepts any object as parameters and
 * falls back to a default Params when it gets something else. It then creates the product table
 * object, the per-user form and grid configs, the quick-search setup window, and the helper that
 * joins them to dataGrid1. It also fills in missing office and storehouse codes from the login
 * user and decides whether a buy-mode search is narrowed to one supplier. Window_Loaded then reads
 * DB-level and PC-level settings into flags and closes the window if LoadedCommon fails. Otherwise
 * it restores each control from m_cfgForm, registers the quick-search fields and finishes with
 * InitSpread and WelrarioModeChange.
 */
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class ProductQuickWindow : MdiChildCommon
    {
        // Constructor parameters 적용 후, 수정을 위한 정보들
        public Params m_parms;

        /// <summary>
        /// Built once in the constructor from dataGrid1, m_dbObject, m_FindSetupWindow and
        /// m_cfgForm, with the same "a" alias that prefixes most quick-search fields registered in
        /// Window_Loaded.
        /// </summary>
        J3Main.BaseClasses.FindWindowHelper m_helper;
        /// <summary>
        /// Created in the constructor with its own config ID (form ID plus "_FindSetup"), but it
        /// gets no fields until Window_Loaded adds them and then calls LoadRecentSetting.
        /// </summary>
        MjWpfForms.FindSetupWindow m_FindSetupWindow = null;

        // 전역 객체 선언
        J3Main.DbObject.ProductTable m_dbObject = null;

        // 현재창의 설정파일 선언
        public MjLib.IConfigManager m_cfgForm = null;
        /// <summary>
        /// Both grid configs derive their IDs from the form config ID, and the "_Back" suffix keeps
        /// the second layout stored separately from the first.
        /// </summary>
        MjLib.IConfigManager m_cfgGrid = null;
        MjLib.IConfigManager m_cfgGrid_Back = null;

        // 세트상품 사용여부 (true: 사용, false: 사용 안 함)
        bool m_bSetUseYn = false;
        // 박스 사용여부 (true: 사용, false: 사용 안 함)
        bool m_bBoxUseYn = false;
        // 상품을 담당사업장의 판매계정에 연계해서 사용
        bool m_bOfficeProdView = false;
        // 상품분류를 담당사업장의 판매계정에 지정한 소분류에 연계해서 사용
        bool m_bOfficePCategoryView = false;
        // 사업장코드
        int m_iOcode = 0;


        // 전체 선택 스위치
        bool m_bAllSelected = false;
        // 전체 선택(실제) 스위치
        bool m_bAllSelected_Real = false;

        // 거래처 직전 거래품목 검색 사용 여부
        bool m_bPreProduct = false;
        // 거래처 예전 거래품목 검색 사용 여부
        bool m_bAgoProduct = false;

        /// <summary>
        /// 검색 퀵윈도우 검색 개수 제한
        /// </summary>
        int m_SearchLimitIndex = 0;

        int m_SearchLimitIndex_new = 0;
        // 상품-트리
        J3Main.BaseClasses.TreeDataObject _dataRoot;
        System.Collections.ObjectModel.ObservableCollection<J3Main.BaseClasses.TreeDataObject> _dataList;
        int _currentId;

        // 트리메뉴 클릭 스위치
        bool m_NoSelTreeYn = false;

        // 콤보박스 클릭 스위치
        bool m_NoSelComboYn = false;

        public System.Collections.Generic.Dictionary<int, System.Data.DataRowView> m_SelectedItems;

        bool bShowEditorFirst = false;
        bool bGotFocusFirst = false;

        /// <summary>
        /// 카테고리코드로만 필터해야 하는 지, 아니면 거래처별로 보여줄 지를 판단하는 변수
        /// </summary>
        bool m_bFilterCCode = false;

        public System.Data.DataTable m_dtFind { get; set; }

        // 이미지를 숨길 때, 너비를 변환하기 위한 그리드 길이 변환기 생성
        System.Windows.GridLengthConverter m_glc = new System.Windows.GridLengthConverter();

        /// <summary>
        /// 최대 높이
        /// </summary>
        double m_dMaxHeight;

        bool m_SearchMakerYn = true;

        #region << m_dtStoreHouses, m_dtStoreHouses_Back : 창고별 재고 관련>>
        System.Data.DataTable m_dtStoreHouses = null;
        System.Data.DataTable m_dtStoreHouses_Back = null;

        /// <summary>
        /// 설정값 : 상품검색창에서 창고별재고 요청 true or false
        /// </summary>
        bool m_bStoreHouses = false;
        #endregion

        #region << m_dtMutilPrice, m_dtMutilPrice_Back : 다중단가 관련>>
        System.Data.DataTable m_dtMutilPrice = null;
        System.Data.DataTable m_dtMutilPrice_Back = null;

        /// <summary>
        /// 설정값 : 상품검색창에서 다중단가검색 요청 true or false
        /// </summary>
        bool m_bMutilPrice = false;

        /// <summary>
        /// true : 상품목록의 부분이 Grid의 재조회를 요청을 함
        /// </summary>
        bool m_bMPGridChangeYn = false;
        #endregion

        #region << m_dtCustPriceNo : 거래처 단가 관련>>
        System.Data.DataTable m_dtCustPriceNo = null;

        /// <summary>
        /// 설정값 : 상품검색창에서 거래처별 단가검색 요청 true or false
        /// </summary>
        bool m_bCustPriceNo = false;
        #endregion

        #region <<m_dtProduct_Shop : 온라인 판매 여부 판단 및 온라인 판매 여부 변경 관련>>
        System.Data.DataTable m_dtProduct_Shop = null;
        #endregion

        // 상품 표시순서 변경 저장 
        private int m_iSelectSort = 0;

        // 제목 설정
        string mTitle;

        bool bSortChanged;
        private System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// Screen.AllScreens is read once, when the instance is created, so this array lists the
        /// monitors attached at that moment.
        /// </summary>
        private System.Windows.Forms.Screen[] screens =
            System.Windows.Forms.Screen.AllScreens;

        // TableView_Loaded 이벤트에서 잘못 발생한 e.VisibleIndex 이벤트가 발생할 수 있으므로 방지하는 변수
        private int iVisibleIndex = -1;

        /// <summary>
        /// 0번 : code1, 1번 : code2
        /// </summary>
        string[] m_ProductCategory;

        /// <summary>
        /// 검색창 검색키버에 의한 검색인지, 검색버튼에 의한 검색인지 구분 변수
        /// </summary>
        bool Search_type = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_parms"></param>
        public ProductQuickWindow(object _parms)
        {
            // Must run first, because later lines in the constructor touch XAML elements such as
            // eventprice.
            InitializeComponent();

            // The work area excludes the taskbar, and the value is taken once at construction
            // rather than tracked afterwards.
            m_dMaxHeight = System.Windows.SystemParameters.WorkArea.Height;

            // Constructor parameters 적용
            if (_parms == null || !(_parms is ProductQuickWindow.Params))
            {
                // A null or wrongly typed argument yields a default Params built from an empty
                // string, so every later use of m_parms has an object to read.
                m_parms = new ProductQuickWindow.Params("");
            }
            else
            {
                m_parms = (ProductQuickWindow.Params)_parms;
            }

            // The runtime type name keys the user config, so each window class keeps its own saved
            // settings.
            string currentWindowName = this.GetType().Name;

            // 전역 객체 선언
            m_dbObject = new J3Main.DbObject.ProductTable(GVar.Db);

            // 현재창의 설정파일 생성
            m_cfgForm = GMod.GetUserConfig(currentWindowName, 1);
            // The grid config ID comes from the form config, so this line must follow the
            // GetUserConfig call above.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID()); // Grid컬럼 환경구성용
            m_cfgGrid_Back = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Back");

            // 퀵서치 생성
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            // Order matters here: m_dbObject, m_cfgForm and m_FindSetupWindow are all passed in,
            // so they must be created before this line.
            m_helper = new J3Main.BaseClasses.FindWindowHelper(this.Owner, this.dataGrid1, Properties.Resources.Str01433, m_dbObject, m_FindSetupWindow, m_cfgForm, "a", null);

            // 사업장코드 파라미터로 받기
            if (m_parms.Ocode > 0)
                m_iOcode = m_parms.Ocode;
            else
                m_iOcode = GVar.LoginUser.OfficeCode;


            // 창고가 없은 사람이 발주등록 호출하면
            if (m_parms.Scode == 0)
                m_parms.Scode = GVar.LoginUser.StoreHouseCode;

            // 전체 선택 스위치
            m_bAllSelected = false;
            // 전체 선택(실제) 스위치
            m_bAllSelected_Real = false;
            // 트리메뉴 클릭 스위치
            m_NoSelTreeYn = false;
            // 콤보박스 클릭 스위치
            m_NoSelComboYn = false;

            // Reset before the buy-mode check below, so the supplier filter is on only when every
            // nested condition holds.
            m_bFilterCCode = false;

            // The supplier filter is considered only in BUY mode, and only when the PC setting is
            // on and a supplier code was passed.
            if (m_parms.BizMode == BizMode.BUY)
            {
                // bool.Parse accepts only "True" or "False" in any case, and it throws
                // FormatException on any other stored text. The same applies to every setting read
                // this way in Window_Loaded.
                if (bool.Parse(GVar.ConfigPC.GetValue("주매입처상품만검색", bool.FalseString)))
                {
                    // 거래처 코드가 0이 아닐 때, 아래의 조건을 만족한다면?
                    if (m_parms.Ccode != 0)
                    {
                        // Counts product_buy rows for the login user's office and the passed
                        // supplier code. For example, if supplier 120 has 3 rows, the count is 3
                        // and the filter turns on. A supplier with no rows leaves it off.
                        if (GVar.Db.GetRowCount("product_buy", "ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND ccode = " + m_parms.Ccode.ToString(), false) > 0)
                        {
                            m_bFilterCCode = true;
                        }
                    }
                }
            }

            // 입고세트, 출고세트에서만 최근 단가를 보기 위해 사용됨. (매입, 매출 창에서는 사용하지 않기 때문에 안 보이게 설정)
            if (m_parms.DealDate.ToShortDateString() == "0001-01-01")
            {
                // The check compares text in the current culture's short date format. An
                // all-default DealDate (DateTime.MinValue) matches only when that pattern prints
                // as yyyy-MM-dd. When it matches, the eventprice column is hidden and also removed
                // from the column chooser.
                this.eventprice.ShowInColumnChooser = false;
                this.eventprice.Visible = false;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);

            // 환경설정 값 읽기
            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            // Flags from GVar.ConfigDB are shared settings. Those from GVar.ConfigPC and m_cfgForm
            // below are local or per-user settings.
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", bool.FalseString));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", bool.FalseString));
            m_bPreProduct = bool.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품", bool.FalseString));
            m_bAgoProduct = bool.Parse(GVar.ConfigPC.GetValue("거래처예전거래상품", bool.FalseString));
            m_bStoreHouses = bool.Parse(GVar.ConfigPC.GetValue("상품검색시창고별재고", bool.FalseString));
            m_bMutilPrice = bool.Parse(GVar.ConfigPC.GetValue("상품검색시다중단가검색", bool.FalseString));
            m_bCustPriceNo = bool.Parse(GVar.ConfigPC.GetValue("상품검색시거래처별단가검색", bool.FalseString));
            // int.Parse throws if the saved sort value is not a whole number. A missing value
            // gives "0".
            m_iSelectSort = int.Parse(m_cfgForm.GetValue("상품등록순서", "0"));

            // If common loading fails, the window closes, and the return skips all control setup
            // on a window that is closing.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            searchLimitBox.Setting(m_cfgForm);

            // 콤보박스 채우기
            J3Main.Modules.FillComboBoxUtil.Fill(cmbProduct, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
            // Both combos restore the user's last saved selection and fall back to "-1" when
            // nothing is stored.
            J3Main.Modules.FillComboBoxUtil.Fill(cmbMaker, J3Main.DbObject.ProductMakerTable.GetFillComboBoxData(), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker", "-1"));

            Search_type = false;

            // 트리 설정
            cmbViewTree.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbViewTree", "0"));
            // The expander state is restored before ExpanderTree runs, so the tree layout follows
            // the saved state.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));
            ExpanderTree();

            // 컬럼 고정
            if (m_cfgForm.GetValue("chkFixColumn", false.ToString()) == false.ToString())
            {
                // These saved checks compare against false.ToString() ("False"). Any other stored
                // text counts as checked: "True" fixes the columns, and so would an unexpected
                // value.
                chkFixColumn.IsChecked = false;
                SetFixColumn(false);
            }
            else
            {
                chkFixColumn.IsChecked = true;
                SetFixColumn(true);
            }

            // 다중 선택
            if (m_parms.IsAllowMultiSelect)
            {
                // The rectangle option appears only for multi-select callers. Unchecked, it keeps
                // multiple-row selection that survives clicks outside the checkbox selector.
                // Checked, it switches to single-row mode.
                dck_ShowRectangle.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
                {
                    chkShowRectangle.IsChecked = false;
                    dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.MultipleRow;
                    dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
                }
                else
                {
                    chkShowRectangle.IsChecked = true;
                    dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                    dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
                }
            }
            else
            {
                dck_ShowRectangle.Visibility = Visibility.Collapsed;
            }

            // 쇼핑몰 관리 사용 시 온라인 판매 컬럼 표시
            if (GVar.ConfigDB.AddonShopManage)
            {
                // The p_use column is both shown and offered in the column chooser only when the
                // shop add-on is on. Otherwise it is hidden from both.
                dataGrid1.Columns.GetColumnByFieldName("p_use").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("p_use").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("p_use").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("p_use").ShowInColumnChooser = false;
            }

            // Runs after the column visibility above has been set.
            InitSpread();

            // 퀵서치 항목 추가
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("d.comp_name", Properties.Resources.Str02915, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);

            // 상품 추가항목
            for (int i = 1; i <= 10; i++)
            {
                // Ten user-defined fields are always registered. A blank configured name falls
                // back to the resource text plus the index, so field 3 with no name is listed as
                // Str01794 followed by "3".
                string userDefineName = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (userDefineName != string.Empty)
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), userDefineName, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
                else
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), Properties.Resources.Str01794 + i.ToString(), MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            }

            m_FindSetupWindow.AddA("a.note", Properties.Resources.Str14203, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            // Runs only after every AddA call, once the full field list it restores against
            // exists.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            // 매입가 숨기기
            if (!GVar.Auth.IsShowBuyPrice)
            {
                chkBuypriceHide.Visibility = Visibility.Collapsed;
                chkBuypriceHide.IsChecked = true;
            }
            else if (m_cfgForm.GetValue("chkBuypriceHide", false.ToString()) == false.ToString())
            {
                chkBuypriceHide.IsChecked = false;
            }
            else
            {
                chkBuypriceHide.IsChecked = true;
            }

            // 이미지 숨기기
            if (m_cfgForm.GetValue("chkImageHide", true.ToString()) == false.ToString())
            {
                chkImageHide.IsChecked = false;
                cdf_image.Width = (GridLength)m_glc.ConvertFromString("140");
            }
            else
            {
                chkImageHide.IsChecked = true;
                cdf_image.Width = (GridLength)m_glc.ConvertFromString("0");
            }

            // 단가변동 숨기기
            if (m_cfgForm.GetValue("chkPriceHide", true.ToString()) == false.ToString())
            {
                chkPriceHide.IsChecked = false;
                cdf_grid.Height = (GridLength)m_glc.ConvertFromString("1*");
                cdf_gdSplit1.Height = (GridLength)m_glc.ConvertFromString("10");
                cdf_PriceFluctuation.Height = (GridLength)m_glc.ConvertFromString("0.7*");
            }
            else
            {
                chkPriceHide.IsChecked = true;
                cdf_grid.Height = (GridLength)m_glc.ConvertFromString("1*");
                cdf_gdSplit1.Height = (GridLength)m_glc.ConvertFromString("0");
                cdf_PriceFluctuation.Height = (GridLength)m_glc.ConvertFromString("0");
            }

            // 세트상품만
            if (m_bSetUseYn)
            {
                chkSetOnly.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == false.ToString())
                    chkSetOnly.IsChecked = false;
                else
                    chkSetOnly.IsChecked = true;
            }
            else
            {
                chkSetOnly.Visibility = Visibility.Collapsed;
                chkSetOnly.IsChecked = false;
            }

            // A caller that does not show set data overrides both the add-on setting and the saved
            // choice, forcing the box off and hidden.
            if (!m_parms.IsShowSetData)
            {
                chkSetOnly.IsChecked = false;
                chkSetOnly.Visibility = Visibility.Collapsed;
            }

            // 거래상품만
            if (m_bPreProduct && m_bAgoProduct && m_parms.Ccode != 0)
            {
                chkTradeOnly.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkTradeOnly", false.ToString()) == false.ToString())
                    chkTradeOnly.IsChecked = false;
                else
                    chkTradeOnly.IsChecked = true;
            }

            // 재고 숨기기
            if (m_cfgForm.GetValue("chkStockHide", false.ToString()) == false.ToString())
            {
                chkStockHide.IsChecked = false;
                // Scode reaches zero here only if both the caller and the login user's default
                // storehouse are zero, since the constructor fills it from the user. With no
                // storehouse, every stock column is hidden.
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
                    // The piece quantity column follows the box setting, because pieces are shown
                    // alongside boxes.
                    dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                    dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                    dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;
                }
            }
            else
            {
                chkStockHide.IsChecked = true;
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false;
            }

            // 재고 0 제외
            if (m_cfgForm.GetValue("재고0제외", false.ToString()) == false.ToString())
                chkViewZero.IsChecked = false;
            else
                chkViewZero.IsChecked = true;

            // IsChecked is nullable, and only an explicit true hides the buy price column. Null or
            // false shows it.
            dataGrid1.Columns["buyprice"].Visible = !(chkBuypriceHide.IsChecked == true);

            // Prefills the search box with the caller's text, which is empty when the default
            // Params was used.
            txtFind.Text = m_parms.FindText;

            // 정렬 기준
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>> orderByList = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>();
            // Keys 0 to 3 follow list order, and the saved "정렬기준" value is applied as a
            // SelectedIndex into this list.
            orderByList.Add(new System.Collections.Generic.KeyValuePair<int, string>(0, Properties.Resources.Str00909));
            orderByList.Add(new System.Collections.Generic.KeyValuePair<int, string>(1, Properties.Resources.Str00908));
            orderByList.Add(new System.Collections.Generic.KeyValuePair<int, string>(2, Properties.Resources.Str00901));
            orderByList.Add(new System.Collections.Generic.KeyValuePair<int, string>(3, Properties.Resources.Str09131));
            cmbOrderBy.ItemsSource = orderByList;
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", "0"));

            // Runs last, after every control above has been restored.
            WelrarioModeChange();
        }
    }
}
