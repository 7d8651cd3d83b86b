/*
 * Provides an options dialog that loads and saves one checkbox setting, and lets the user edit a
 * numeric "factoryorder" sort number on three lists: level-2 product categories, products, and
 * customers whose biztype is 1 or 2. On load it fills the filter combo boxes, styles the grids,
 * registers search fields in two FindSetupWindow instances, and then queries the category and
 * customer lists. Selecting a category row loads that category's products. Each factoryorder edit
 * is checked for a duplicate number, written straight to the database with an UPDATE, and reverted
 * in the grid if the check or the write fails. The delete buttons reset the selected rows'
 * factoryorder to 0 one row at a time. The checkbox's loaded value is kept in its Tag so that
 * closing saves it only when it changed; closing also saves the layout of all five grids.
 */
#region Using Directives

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;


using DevExpress;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.TreeMap;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using Oracle.ManagedDataAccess.Client;


using System.Data;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Encryption;
using ICSharpCode.SharpZipLib.Zip;

using System.ComponentModel;
using System.Speech.Synthesis;
using MjLib.DB;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;


#endregion

namespace J3Main
{
    /// <summary>
    /// ShopMallFactoryOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ShopMallFactoryOptionWindow : Window
    {
        #region < 멤버 변수 >

        /// <summary>
        /// Built from the same form config as m_cfgForm. LoadSettings reads the checkbox and
        /// Window_Closing writes it, both under the same key string, so the two keys must stay
        /// identical.
        /// </summary>
        private OptionWindowHelper m_helper;                                //< 옵션창 헬퍼
        /// <summary>
        /// GetID() on this config prefixes every per-user grid and search config key built in the
        /// constructor. It is also passed to the common load and close helpers, and serves as the
        /// layout config of the two print grids.
        /// </summary>
        private IConfigManager m_cfgForm;                                   //< 설정 Form
        /// <summary>
        /// Each grid config styles one sort-order grid in InitSpread and receives that grid's
        /// layout in Window_Closing.
        /// </summary>
        private IConfigManager m_cfgGrid_Pclass = null;                     //< 설정 그리드 - 소분류
        private IConfigManager m_cfgGrid_Prod = null;                       //< 설정 그리드 - 제품
        private IConfigManager m_cfgGrid_Cust = null;                       //< 설정 그리드 - 거래처

        /// <summary>
        /// These are the tables currently bound as ItemsSource. Update_* and the edit handlers
        /// index them by list index, so they must be the same instances the grids show; each
        /// refresh disposes the old table before replacing it.
        /// </summary>
        private DataTable m_dtTable_Pclass = null;                          //< 소분류 데이터 테이블 
        private DataTable m_dtTable_Prod = null;                            //< 제품 데이터 테이블
        private DataTable m_dtTable_Cust = null;                            //< 거래처 데이터 테이블

        /// <summary>
        /// Starts false. IsChanged returns true at once when this is set, and otherwise compares
        /// the checkbox with its stored Tag.
        /// </summary>
        private bool m_ChangeYn = false;                                    //< 값 변경여부             

        /// <summary>
        /// Holds which columns the product search text is matched against and builds the SQL
        /// condition inserted by RefreshSheet_Prod; the next field does the same for the customer
        /// search.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow = null;                   //< 제품 검색 설정 창         
        private FindSetupWindow m_FindSetupWindow_Cust = null;              //< 거래처 검색 설정 창

        #endregion

        #region < 생성자 >

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_cfgForm"></param>
        public ShopMallFactoryOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            // Each key is the form ID plus a fixed suffix, so for an ID "X" the category grid uses
            // "X_OptionPclass". Each grid of each form therefore keeps its own saved layout.
            m_cfgGrid_Pclass = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionPclass");
            m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd");
            m_cfgGrid_Cust = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionCust");
            // Both search setup windows are created once here and filled with fields in
            // Window_Loaded. Because they outlive a single search, the user's field selection
            // carries over between searches.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_FindSetupWindow_Cust = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup_Cust", 1));

            m_ChangeYn = false;
        }

        #endregion

        #region < 윈도우 이벤트 처리부 >

        /// <summary>
        /// 윈도우가 로딩될 때, 일어나는 이벤트 처리부..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //< 윈도우 로딩 처리
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                // When the common load helper refuses, the window closes and the return skips all
                // the remaining setup.
                Close();
                return;
            }

            // 분류명 콤보박스 채우기
            FillComboBoxUtil.Fill(cmbPClass, ProductCategoryTable.GetFillComboBoxData_Shop(),
                                         FillComboBoxUtil.TopItemType.ALL, null);

            // 제품 그룹1 콤보박스 채우기
            FillComboBoxUtil.Fill(cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"),
                                      Properties.Resources.Str02258, null);

            // 제품 그룹2 콤보박스 채우기
            FillComboBoxUtil.Fill(cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"),
                                      Properties.Resources.Str02259, null);

            // 거래처 분류 콤보박스 채우기
            FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"),
                                      Properties.Resources.Str01661, null);
            // Each combo gets a top item at index 0, either ALL or a resource caption. The refresh
            // methods add a filter only when SelectedIndex > 0, so that top item means "no
            // filter".
            FillComboBoxUtil.Fill(cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"),
                                      Properties.Resources.Str01663, null);
            FillComboBoxUtil.Fill(cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"),
                                      Properties.Resources.Str01664, null);

            //< 그리드 초기화
            InitSpread();

            //< 찾기 설정창 초기화
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.StartsWith, true);
            // Every column name carries the "a." prefix because GetSQL's output is placed in the
            // WHERE of GetSqlSelect_Prod, whose product_m table is aliased a. Code columns use
            // StartsWith, while text columns such as name, norm and remarks use LIKE.
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);

            // Piece and box barcode columns are registered with StartsWith, so a partial barcode
            // finds the products that begin with it.
            m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, FindSetupWindow.OperatorType.StartsWith, true);

            m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, FindSetupWindow.OperatorType.StartsWith, true);

            // Called after every field has been registered, so the stored selection is applied to
            // a complete field list.
            m_FindSetupWindow.LoadRecentSetting();
            // The owner is this dialog's own Owner, so the search window is parented the same way
            // as this dialog.
            m_FindSetupWindow.Owner = Owner;

            //< 찾기 설정창 초기화
            m_FindSetupWindow_Cust.AddA("a.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.StartsWith, true);
            // These columns refer to the customers table, aliased a in GetSqlSelect_Cust, where
            // the generated condition is inserted.
            m_FindSetupWindow_Cust.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow_Cust.AddA("a.comp_name", Properties.Resources.Str03200, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Cust.AddA("a.comp_alias", Properties.Resources.Str01636, FindSetupWindow.OperatorType.LIKE, true);

            m_FindSetupWindow_Cust.LoadRecentSetting();
            m_FindSetupWindow_Cust.Owner = Owner;

            //< 화면 초기화
            InitControls();
        }

        /// <summary>
        /// 조회된 데이터를 셋팅한다.
        /// </summary>
        private void InitSpread()
        {
            //< 조회용 그리드 스타일 지정
            dataGrid_Pclass.SetMjStyle(m_cfgGrid_Pclass, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
            // factoryorder is a numeric column with 0 decimals, which matches the Int32.Parse the
            // edit handlers run on the entered value.
            dataGrid_Pclass.SetColumnTypeNumber("factoryorder", 0, true, false, true, false);

            dataGrid_Prod.SetMjStyle(m_cfgGrid_Prod, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
            dataGrid_Prod.SetColumnTypeNumber("factoryorder", 0, true, false, true, false);

            dataGrid_Cust.SetMjStyle(m_cfgGrid_Cust, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
            dataGrid_Cust.SetColumnTypeNumber("factoryorder", 0, true, false, true, false);
        }

        /// <summary>
        /// 윈도우가 닫힐 때 처리해야할 부분
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The setting is written only when IsChanged reports a difference, so closing without
            // toggling the checkbox leaves the stored value untouched.
            if (IsChanged())
            {
                // 출고장자동출력 설정.
                m_helper.SaveSettingCheckBox(chkAutoFactory, "출고장자동출력");
            }

            m_FindSetupWindow.Close();

            //< 윈도우 언로딩 처리
            GMod.WindowClosingCommon(this, m_cfgForm);

            //< 그리드 환경 값 저장
            dataGrid_Pclass.MjSaveLayout();
            // Layouts are saved for all five grids, including the two print grids that
            // LoadSettings styles with m_cfgForm.
            dataGrid_Prod.MjSaveLayout();
            dataGrid_OrdPrint.MjSaveLayout();
            dataGrid_Cust.MjSaveLayout();
            dataGrid_ProdOrdPrint.MjSaveLayout();
        }

        /// <summary>
        /// Plain F2 acts as the save shortcut. Any modifier held down (Ctrl, Shift, Alt) makes the
        /// key pass through unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                // Ctrl 조합키 체크
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    // Raising a click runs btnSave_Click, so the keyboard path and the mouse path
                    // behave the same way.
                    ControlsUtil.PerformClick(btnSave);
                    e.Handled = true;
                }
            }
        }

        void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it, which runs
            // Window_Closing and with it the checkbox save.
            DialogResult = true;
        }

        #endregion

        #region < 함수(Method) 처리부 >

        #region [ 화면 Style ]

        /// <summary>
        /// 화면을 초기화한다.
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // The wait cursor covers LoadSettings, which runs the category and customer queries.
            // The method always returns true.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            //< 화면 설정환경을 로드한다.
            LoadSettings();

            this.Cursor = System.Windows.Input.Cursors.Arrow;

            return true;
        }

        /// <summary>
        /// 설정 환경을 적용한다.
        /// </summary>
        private void LoadSettings()
        {
            // 출고장자동출력 셋팅.
            m_helper.LoadSettingCheckBox(chkAutoFactory, "출고장자동출력");
            // The loaded state is kept in Tag as the baseline for IsChanged. This line must follow
            // LoadSettingCheckBox, or the baseline would be the XAML default instead of the stored
            // value.
            chkAutoFactory.Tag = chkAutoFactory.IsChecked;

            // 출력 Tab
            dataGrid_OrdPrint.SetMjStyle(m_cfgForm, this, MjDataGrid.MjDataGridStyle.NORMAL,
                                                                              MjDataGrid.CustomSummaryType.None, true);
            // The decimal places for quantity and amount columns come from global database config
            // rather than being fixed here.
            dataGrid_OrdPrint.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            //< 상품출력 Tab
            dataGrid_ProdOrdPrint.SetMjStyle(m_cfgForm, this, MjDataGrid.MjDataGridStyle.NORMAL,
                                                                              MjDataGrid.CustomSummaryType.None, true);
            dataGrid_ProdOrdPrint.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid_ProdOrdPrint.SetColumnTypeNumber("price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid_ProdOrdPrint.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            //< 정렬 구분 Tab
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // 소분류 리스트 출력
            RefreshSheet_Pclass();
            // 거래처 리스트 출력
            RefreshSheet_Cust();

            // The product grid is not queried here; it fills only when a category row becomes
            // current or a product search or filter runs.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        #endregion

        #region [ 유효성 체크 ]

        /// <summary>
        /// 레이아웃의 데이터가 변경되었는지 체크하여, 결과를 반환한다.
        /// </summary>
        /// <returns></returns>
        private bool IsChanged()
        {
            if (m_ChangeYn == true) return true;

            // The cast expects Tag to hold the bool stored in LoadSettings. A checked-state
            // difference in either direction counts as a change.
            if ((bool)chkAutoFactory.Tag != chkAutoFactory.IsChecked)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 유효성을 체크한다.
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            // With no checks, SaveSettings always proceeds to the save.
            return true;
        }

        #endregion

        #region [ 각 탭 처리 ]

        /// <summary>
        /// 정보를 저장한다.
        /// </summary>
        /// <returns></returns>
        private bool SaveSettings()
        {
            //< 유효성 체크
            if (IsValid() == false) return false;

            // 출고장자동출력 설정.
            m_helper.SaveSettingCheckBox(chkAutoFactory, "출고장자동출력");

            // Saves with the same helper call and key as Window_Closing, then reports success.
            return true;
        }
        #endregion

        #region [ 정렬구분 Tab ]

        #region [일반 메소드부]
        /// <summary>
        /// 시트에 데이타 읽기 - 소분류
        /// </summary>
        private void RefreshSheet_Pclass()
        {
            // The query text comes from GetSqlSelect_Pclass, and conditions are collected in
            // sWhere, each with a leading " AND".
            string sSql = GetSqlSelect_Pclass();
            string sWhere = string.Empty;


            // Restricts the list to level-2 categories, so only those get a sort number here.
            sWhere = sWhere + " AND a.lv = 2";      // 소분류의 분류중 가장 끝단의 분류만

            // Quotes are doubled so the text stays inside the SQL literal. The text is used as the
            // LIKE pattern as typed, so without a % it matches only whole names.
            if (txtPclassSearch.Text != string.Empty) sWhere = sWhere + " AND a.name LIKE '" + txtPclassSearch.Text.Replace("'", "''") + "'";
            // The category code filter is a prefix match: the selected value followed by %.
            if (cmbPClass.SelectedIndex > 0) sWhere = sWhere + " AND a.code2 LIKE '" + cmbPClass.SelectedValue?.ToString() + "%'";

            // Substring(4) drops the first " AND". For example, " AND a.lv = 2 AND a.name LIKE
            // 'x'" becomes " WHERE a.lv = 2 AND a.name LIKE 'x'".
            if (sWhere != string.Empty) sSql = sSql + " WHERE" + sWhere.Substring(4);

            // factoryorder 0 is mapped to 999999999, so unordered rows sort after every numbered
            // one, with ties broken by code. For example, orders 3, 0 and 1 list as 1, 3, then the
            // 0 row.
            sSql = sSql + " ORDER BY CASE a.factoryorder WHEN 0 THEN 999999999 ELSE a.factoryorder END, a.code";

            // The previous table is disposed before the grid is rebound to the new one.
            if (m_dtTable_Pclass != null) m_dtTable_Pclass.Dispose();
            m_dtTable_Pclass = GVar.Db.GetDataTable(sSql, true, false);
            // Makes code the primary key of the loaded table, so rows can be identified by code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Pclass, new string[] { "code" });

            //< 최종으로 시트에 테이타 뿌리기
            dataGrid_Pclass.ItemsSource = m_dtTable_Pclass;
        }

        /// <summary>
        /// 조회용 SQL 설정
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect_Pclass()
        {
            string sSql = string.Empty;

            // The selected columns include factoryorder, which is the only column the edit handler
            // writes back.
            sSql = sSql + "SELECT a.code, a.name, a.factoryorder, a.data_updater, a.data_updated";
            sSql = sSql + " FROM product_category AS a";

            return sSql;
        }

        /// <summary>
        /// 시트에 데이타 읽기 - 제품
        /// </summary>
        private void RefreshSheet_Prod(int _iPClass = -1)
        {
            // The default of -1 means "all categories". Any other value adds an exact
            // prod_cate_code filter.
            string sSql = GetSqlSelect_Prod();
            string sWhere = string.Empty;

            // Product code 1 is always excluded from the list.
            sWhere = sWhere + " AND a.code <> 1"; // 기본값 제외..
            if (_iPClass != -1)
            {
                sWhere += " AND a.prod_cate_code = " + _iPClass.ToString();
            }
            // The search condition is added only when there is text and at least one field is
            // selected. Parentheses keep it as one unit among the AND conditions.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                sWhere = sWhere + " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            // The combo values are inserted unquoted, so they are expected to be numeric codes.
            if (cmbProdCateGroup1.SelectedIndex > 0) sWhere = sWhere + string.Format(" AND a.prod_cate_code2 = {0}", cmbProdCateGroup1.SelectedValue);
            if (cmbProdCateGroup2.SelectedIndex > 0) sWhere = sWhere + string.Format(" AND a.prod_cate_code3 = {0}", cmbProdCateGroup2.SelectedValue);

            if (sWhere != string.Empty) sSql = sSql + " WHERE" + sWhere.Substring(4);

            sSql = sSql + " ORDER BY CASE a.factoryorder WHEN 0 THEN 999999999 ELSE a.factoryorder END, a.code";

            // The row limit is applied last, by the database helper, to the full query including
            // ORDER BY.
            if (searchLimitBox.IsChecked == true) sSql = GVar.Db.MakeSqlLimit(sSql, searchLimitBox.GetIntValue());

            // The same dispose-then-rebind step as the category list; the new table gets a code
            // primary key.
            if (m_dtTable_Prod != null) m_dtTable_Prod.Dispose();
            m_dtTable_Prod = GVar.Db.GetDataTable(sSql, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, new string[] { "code" });

            //< 최종으로 시트에 테이타 뿌리기
            dataGrid_Prod.ItemsSource = m_dtTable_Prod;
        }

        /// <summary>
        /// 조회용 SQL 설정
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect_Prod()
        {
            // Returns only the SELECT and FROM parts; RefreshSheet_Prod adds WHERE, ORDER BY and
            // the limit.
            string sSql = string.Empty;

            sSql = sSql + "SELECT a.code, a.code1, a.code2, a.prod_cate_code, a.name,";
            sSql = sSql + " a.norm, a.factoryorder, a.data_updater, a.data_updated";
            sSql = sSql + " FROM product_m AS a";

            return sSql;
        }

        /// <summary>
        /// 시트에 데이타 읽기 - 입고처
        /// </summary>
        private void RefreshSheet_Cust()
        {
            string sSql = GetSqlSelect_Cust();
            string sWhere = string.Empty;

            // Only biztype 1 and 2 customers are listed, and DuplicCustCheck uses the same filter.
            sWhere += " AND a.biztype IN (1,2)"; // 공급사, 공급사/구매처만
            if (txtFind_Cust.Text != string.Empty && m_FindSetupWindow_Cust.SelCount() > 0)
                sWhere = sWhere + " AND (" + m_FindSetupWindow_Cust.GetSQL(txtFind_Cust.Text) + ")";
            if (cmbCustCateCode.SelectedIndex > 0) sWhere = sWhere + string.Format(" AND a.cust_cate_code = {0}", cmbCustCateCode.SelectedValue);
            if (cmbCustCate2Code.SelectedIndex > 0) sWhere = sWhere + string.Format(" AND a.cust_cate2_code = {0}", cmbCustCate2Code.SelectedValue);
            if (cmbCustCate3Code.SelectedIndex > 0) sWhere = sWhere + string.Format(" AND a.cust_cate3_code = {0}", cmbCustCate3Code.SelectedValue);

            // Uses the same " AND" prefix trimming as the category query.
            if (sWhere != string.Empty) sSql = sSql + " WHERE" + sWhere.Substring(4);

            sSql = sSql + " ORDER BY CASE a.factoryorder WHEN 0 THEN 999999999 ELSE a.factoryorder END, a.code";

            // The customer row limit has its own checkbox and value, separate from the product
            // limit.
            if (searchLimitBox_Cust.IsChecked == true) sSql = GVar.Db.MakeSqlLimit(sSql, searchLimitBox_Cust.GetIntValue());

            if (m_dtTable_Cust != null) m_dtTable_Cust.Dispose();
            m_dtTable_Cust = GVar.Db.GetDataTable(sSql, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Cust, new string[] { "code" });

            //< 최종으로 시트에 테이타 뿌리기
            dataGrid_Cust.ItemsSource = m_dtTable_Cust;
        }

        /// <summary>
        /// 조회용 SQL 설정
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect_Cust()
        {
            string sSql = string.Empty;

            sSql = sSql + "SELECT a.code, a.code1, a.code2, a.comp_name, a.comp_alias,";
            sSql = sSql + " c1.name AS cust_cate_name,";
            sSql = sSql + " c2.name AS cust_cate2_name,";
            sSql = sSql + " c3.name AS cust_cate3_name,";
            sSql = sSql + " a.data_updater, a.data_updated, a.factoryorder";
            sSql = sSql + " FROM customers AS a";
            // These are INNER JOINs, so a customer without a matching row in any one of the three
            // category tables is left out of the list.
            sSql = sSql + " INNER JOIN customer_category AS c1 ON a.cust_cate_code = c1.code";
            sSql = sSql + " INNER JOIN customer_category2 AS c2 ON a.cust_cate2_code = c2.code";
            sSql = sSql + " INNER JOIN customer_category3 AS c3 ON a.cust_cate3_code = c3.code";

            return sSql;
        }

        #endregion

        #region [ 그리드 이벤트 처리부 - 소분류 ]

        private void dataGrid_Pclass_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Current-item changes that arrive without a routed event are ignored, so only those
            // that come with one reload the products.
            if (e.RoutedEvent == null)
            {
                return;
            }
            DataRowView row = e.NewItem as DataRowView;
            int nPClass = -1;
            // A null row or an empty code keeps -1, which loads products from every category. A
            // non-numeric code would make Int32.Parse throw.
            if (row != null && row.Row["code"].ToString() != "")
            {
                nPClass = Int32.Parse(row.Row["code"].ToString());
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            // 제품 조회
            RefreshSheet_Prod(nPClass);
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void txtPclassSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter 키를 입력하면 Text에 찾는 글자와 매치하는 목록 태그를 지정한다.
            if (e.Key == Key.Return)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;

                // 소분류 리스트 출력
                RefreshSheet_Pclass();

                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        private void cmbPClass_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change with nothing removed, such as the first selection after the combo
            // is filled, does not trigger a query.
            if (e.RemovedItems.Count == 0) return;        // 콤보박스 선택 변경외의 다른 이벤트에서는 바로 리턴

            this.Cursor = System.Windows.Input.Cursors.Wait;

            RefreshSheet_Pclass();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// 셀값 변경 시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataView_Pclass_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (dataGrid_Pclass.isCellValueChangedNotEvent) return;
            if (e.OldValue == e.Value) return;

            // Only edits to the factoryorder column are checked and written to the database; other
            // columns are left alone.
            if (e.Column.FieldName != "factoryorder") return;

            DataRowView row = dataGrid_Pclass.GetRow(e.RowHandle) as DataRowView;
            // 0 means "no order" and may be shared by any number of rows, so the duplicate check
            // is skipped for it. A non-numeric value makes Int32.Parse throw.
            if (Int32.Parse(e.Value.ToString()) != 0)
            {
                string sDuplicPClass = string.Empty;
                // The database still holds this row's old value at this point, so the lookup finds
                // only other categories that already use the new number.
                sDuplicPClass = DuplicPClassCheck(Int32.Parse(e.Value.ToString()));
                if (sDuplicPClass != string.Empty)
                {
                    MessageBox.Show("입력한 정렬순번은 이미 소분류명[" + sDuplicPClass + "] 에서 사용중입니다.\n\n다시 입력하여 주십시오", Properties.Resources.Str01055);
                    // Writing the old value back to the DataRow reverts the cell, and nothing is
                    // sent to the database.
                    row.Row[e.Column.FieldName] = e.OldValue;
                    return;
                }
            }

            // The list index maps the grid's row handle to the matching position in
            // m_dtTable_Pclass, where the DataRow already holds the new value.
            if (Update_PClass(dataGrid_Pclass.GetListIndexByRowHandle(e.RowHandle)) == true)
            {
                // After a successful write the focus moves to the next row, so orders can be typed
                // down the list one after another.
                DataView_Pclass.MoveNextRow();
                dataGrid_Pclass.View.Focus();
            }
            else
            {
                // When the update fails, a message is shown and the cell is set back to its old
                // value, matching the database.
                FloatMsg.Show("정렬순번 변경시 오류가 발생하였습니다.", this);

                row.Row[e.Column.FieldName] = e.OldValue;
            }
        }

        private string DuplicPClassCheck(int _iOrder)
        {
            string sSql = string.Empty;
            string sPClassName = string.Empty;
            DataTable dt = null;

            // This lookup covers every product_category row, not only level 2, so any category
            // that uses the number counts.
            sSql = "SELECT a.name FROM product_category AS a";
            sSql = sSql + " WHERE";
            sSql = sSql + " a.factoryorder = " + _iOrder.ToString();
            dt = GVar.Db.GetDataTable(sSql, true, false);

            if (dt == null)
                return sPClassName;
            else
            {
                // A name is returned only when exactly one row matches. No match, or several
                // matches, returns an empty string, which the caller treats as "no duplicate".
                if (dt.Rows.Count == 1)
                {
                    DataRow row = dt.Rows[0];
                    sPClassName = row["name"].ToString();
                }
            }
            return sPClassName;
        }

        /// <summary>
        /// 변경 되었을 때 데이터 베이스에 바로 반영..
        /// </summary>
        /// <param name="_iRow">ListIndex 가져올 수 있도록 미리 변경해놓음..</param>
        /// <returns></returns>
        private bool Update_PClass(int _iRow)
        {
            string sSql = string.Empty;
            // Reads from the bound table, so _iRow must be a list index, not a row handle.
            DataRow nRow = m_dtTable_Pclass.Rows[_iRow];

            sSql = "UPDATE product_category SET";
            sSql = sSql + " factoryorder = " + nRow["factoryorder"].ToString();
            sSql = sSql + " , data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql = sSql + " WHERE ";
            sSql = sSql + " code = " + nRow["code"].ToString();
            // Only a negative result counts as failure; an update that affects zero rows is still
            // reported as success.
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            return true;
        }


        private void btnDel_Pclass_Click(object sender, RoutedEventArgs e)
        {
            // With no rows selected, the user gets a message and nothing runs.
            if (dataGrid_Pclass.SelectedItems.Count == 0)
            {
                MessageBox.Show("처리할 자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            DelPclassMain(); 
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            //< 5. 시작했던 곳에 포커스를 주기..
            dataGrid_Pclass.View.Focus();
        }

        private bool DelPclassMain()
        {
            // bAns stays true unless a database write fails.
            bool bAns = true;
            int iOld = -1;

            //< 물어보기---
            if (MsgBox.ShowYesNo("정말 선택된 자료의 정렬을 초기화하시겠습니까?", "선택 정렬 초기화") == MessageBoxResult.No)
            {
                // Answering No returns before any row or database value is changed.
                return false;
            }
            //물어보기--- <

            //< Progress 처리..
            double dVal = double.Parse(dataGrid_Pclass.SelectedItems.Count.ToString());
            MjWpfForms.ProgressDialog dlg = new MjWpfForms.ProgressDialog();
            // The progress maximum is the number of selected rows, and it advances by one per
            // successful row.
            dlg.Show(this.Owner, "정렬 초기화 중...", dVal);

            //< 데이터 베이스에 적용..
            foreach (object dr in dataGrid_Pclass.SelectedItems)
            {
                DataRow drRow = ((DataRowView)dr).Row;

                // The current order is saved so it can be restored if the database write for this
                // row fails.
                iOld = int.Parse(drRow["factoryorder"].ToString());

                // The row is set to 0 before the write because DelPclassDet reads the value to
                // store from the row. AcceptChanges leaves the row in the unmodified state.
                drRow["factoryorder"] = 0;
                drRow.AcceptChanges();

                if (DelPclassDet(drRow) == false)
                {
                    // On failure the dialog closes, this row gets its old value back, and the loop
                    // stops. Rows processed earlier stay at 0 in both the grid and the database.
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    dlg.Close();

                    bAns = false;

                    //< 그리드에 반영..
                    drRow["factoryorder"] = iOld;
                    drRow.AcceptChanges();

                    break;
                }

                dlg.Increase();
            }

            dlg.Close();

            // Returns false when the user declined or a write failed.
            return bAns;
        }

        private bool DelPclassDet(DataRow _nRow)
        {
            string sSql = string.Empty;
    
            sSql = "UPDATE product_category SET";
            // Stores whatever the row holds, which DelPclassMain has just set to 0, using the same
            // statement shape as Update_PClass.
            sSql = sSql + " factoryorder = " + _nRow["factoryorder"].ToString();
            sSql = sSql + " , data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql = sSql + " WHERE ";
            sSql = sSql + " code = " + _nRow["code"].ToString();
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            return true;
        }

        private void DataView_Pclass_GotFocus(object sender, RoutedEventArgs e)
        {
            // With no rows there is no cell to edit, so no editor is opened.
            if (m_dtTable_Pclass == null || m_dtTable_Pclass.Rows.Count < 1) return;
            if (DataView_Pclass.ActiveEditor == null)
            {
                // Opening the editor as soon as the grid gets focus lets the user type a number
                // without first activating the cell.
                DataView_Pclass.ShowEditor();
            }
        }

        private void DataView_Pclass_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row;
            // SelectAll is queued on the dispatcher so it runs after the current event finishes. A
            // typed number then replaces the old value instead of being appended to it.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        #endregion

        #region [ 그리드 이벤트 처리부 - 제품 ]

        /// <summary>
        /// 셀값 변경 시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataView_Prod_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (dataGrid_Prod.isCellValueChangedNotEvent) return;
            if (e.OldValue == e.Value) return;

            if (e.Column.FieldName != "factoryorder") return;

            DataRowView row = dataGrid_Prod.GetRow(e.RowHandle) as DataRowView;
            // The DataRow is fetched to read prod_cate_code, because product duplicates are
            // checked only within the same category. The same number may therefore repeat across
            // categories.
            DataRow _nRow = m_dtTable_Prod.Rows[dataGrid_Prod.GetListIndexByRowHandle(e.RowHandle)];
            if (Int32.Parse(e.Value.ToString()) != 0)
            {
                string sDuplicProd = string.Empty;
                // Both the new order and the row's category are parsed as integers before the
                // lookup.
                sDuplicProd = DuplicProdCheck(Int32.Parse(e.Value.ToString()), Int32.Parse(_nRow["prod_cate_code"].ToString()));
                if (sDuplicProd != string.Empty)
                {
                    MessageBox.Show("입력한 정렬순번은 이미 상품명[" + sDuplicProd + "] 에서 사용중입니다.\n\n다시 입력하여 주십시오.", Properties.Resources.Str01055);
                    row.Row[e.Column.FieldName] = e.OldValue;
                    return;
                }
            }

            if (Update_Prod(dataGrid_Prod.GetListIndexByRowHandle(e.RowHandle)) == true)
            {
                DataView_Prod.MoveNextRow();
                dataGrid_Prod.View.Focus();
            }
            else
            {
                FloatMsg.Show("정렬순번 변경시 오류가 발생하였습니다.", this);

                row.Row[e.Column.FieldName] = e.OldValue;
            }
        }

        private string DuplicProdCheck(int _iOrder, int _iPClass)
        {
            string sSql = string.Empty;
            string sProdName = string.Empty;
            DataTable dt = null;

            sSql = "SELECT a.code, a.name FROM product_m AS a";
            sSql = sSql + " WHERE";
            sSql = sSql + " a.factoryorder = " + _iOrder.ToString();
            // The category condition limits the duplicate search to products in the edited
            // product's category.
            sSql = sSql + " AND a.prod_cate_code = " + _iPClass.ToString();
            dt = GVar.Db.GetDataTable(sSql, true, false);

            if (dt == null)
                return sProdName;
            else
            {
                // When more than one product already shares the number, every match from index 1
                // on is reset to 0 and the first is kept. An empty name is then returned, so the
                // edit goes ahead. For example, if A, B and C hold 5, then B and C become 0.
                if (dt.Rows.Count > 1)      // 만약 중복되는 것이 있다면.. 있는 것을 0으로 바꾸어주자
                {
                    for (int i = 1; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];
                        // The (int) cast unboxes the code column, so it requires that column to
                        // hold an Int32 value.
                        DuplicProdDel((int)row["code"]);
                    }                    
                }
                else if (dt.Rows.Count == 1)
                {
                    // With exactly one match, its name is returned and the caller rejects the
                    // edit.
                    DataRow row = dt.Rows[0];
                    sProdName = row["name"].ToString();
                }                
            }
            return sProdName;
        }

        private void DuplicProdDel(int _iCode)
        {
            string sSql = string.Empty;

            sSql = "UPDATE product_m SET";          // 중복되면 0으로 초기화한다.
            sSql = sSql + " factoryorder = 0";
            sSql = sSql + " , data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql = sSql + " WHERE ";
            sSql = sSql + " code = " + _iCode.ToString();
            // The result of the update is not checked, so a failed reset is not reported to the
            // caller.
            GVar.Db.ExecuteNonQuerySilent(sSql);
        }

        /// <summary>
        /// 변경 되었을 때 데이터 베이스에 바로 반영..
        /// </summary>
        /// <param name="_iRow">ListIndex 가져올 수 있도록 미리 변경해놓음..</param>
        /// <returns></returns>
        private bool Update_Prod(int _iRow)
        {
            string sSql = string.Empty;
            // Reads the edited row from m_dtTable_Prod by list index; the write and the failure
            // rule are the same as Update_PClass.
            DataRow nRow = m_dtTable_Prod.Rows[_iRow];

            sSql = "UPDATE product_m SET";
            sSql = sSql + " factoryorder = " + nRow["factoryorder"].ToString();
            sSql = sSql + " , data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql = sSql + " WHERE ";
            sSql = sSql + " code = " + nRow["code"].ToString();
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            return true;
        }


        private void btnDel_Prod_Click(object sender, RoutedEventArgs e)
        {
            // With no rows selected, the user gets a message and nothing runs.
            if (dataGrid_Prod.SelectedItems.Count == 0)
            {
                MessageBox.Show("처리할 자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            DelProdMain();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            //< 5. 시작했던 곳에 포커스를 주기..
            dataGrid_Prod.View.Focus();
        }

        /// <summary>
        /// Follows the same confirm, progress, reset-to-0 and restore-on-failure steps as
        /// DelPclassMain, applied to product_m.
        /// </summary>
        private bool DelProdMain()
        {
            bool bAns = true;
            int iOld = -1;

            //< 물어보기---
            if (MsgBox.ShowYesNo("정말 선택된 자료의 정렬을 초기화하시겠습니까?", "선택 정렬 초기화") == MessageBoxResult.No)
            {
                return false;
            }
            //물어보기--- <

            //< Progress 처리..
            double dVal = double.Parse(dataGrid_Prod.SelectedItems.Count.ToString());
            MjWpfForms.ProgressDialog dlg = new MjWpfForms.ProgressDialog();
            dlg.Show(this.Owner, "정렬 초기화 중...", dVal);

            //< 데이터 베이스에 적용..
            foreach (object dr in dataGrid_Prod.SelectedItems)
            {
                DataRow drRow = ((DataRowView)dr).Row;

                iOld = int.Parse(drRow["factoryorder"].ToString());

                // The row is set to 0 first because DelProdDet writes the row's current value.
                drRow["factoryorder"] = 0;
                drRow.AcceptChanges();

                if (DelProdDet(drRow) == false)
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    dlg.Close();

                    bAns = false;

                    //< 그리드에 반영..
                    drRow["factoryorder"] = iOld;
                    drRow.AcceptChanges();

                    break;
                }

                dlg.Increase();
            }

            dlg.Close();

            return bAns;
        }

        private bool DelProdDet(DataRow _nRow)
        {
            string sSql = string.Empty;

            sSql = "UPDATE product_m SET";
            // Stores the row's current value, 0 when called from DelProdMain.
            sSql = sSql + " factoryorder = " + _nRow["factoryorder"].ToString();
            sSql = sSql + " , data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql = sSql + " WHERE ";
            sSql = sSql + " code = " + _nRow["code"].ToString();
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            return true;
        }

        private void DataView_Prod_GotFocus(object sender, RoutedEventArgs e)
        {
            // No editor is opened while the product table is missing or empty.
            if (m_dtTable_Prod == null || m_dtTable_Prod.Rows.Count < 1) return;
            if (DataView_Prod.ActiveEditor == null)
            {
                DataView_Prod.ShowEditor();
            }
        }

        private void DataView_Prod_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row;
            // Deferring SelectAll makes a typed number replace the existing one.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter 키를 입력하면 Text에 찾는 글자와 매치하는 목록 태그를 지정한다.
            if (e.Key == Key.Return)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;

                // 그리드 전체 조회(-1)
                RefreshSheet_Prod();

                this.Cursor = System.Windows.Input.Cursors.Arrow;

                // Marking Enter as handled stops it from reaching other handlers after the search.
                e.Handled = true;

                // When nothing is found, focus returns to the search box so a new term can be
                // typed at once.
                if (m_dtTable_Prod.Rows.Count == 0)
                {
                    txtFind.Focus();
                }
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the product search setup, where the user picks the fields used by GetSQL.
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        private void cmbProdCateGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Besides skipping the initial selection, the handler also returns while the combo has
            // no items.
            if (e.RemovedItems.Count == 0 || cmbProdCateGroup1.Items.Count == 0) return;        // 콤보박스 선택 변경외의 다른 이벤트에서는 바로 리턴

            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet_Prod();                                                 // 조회
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void cmbProdCateGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProdCateGroup2.Items.Count == 0) return;        // 콤보박스 선택 변경외의 다른 이벤트에서는 바로 리턴

            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet_Prod();                                                 // 조회
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }


        #endregion

        #region [ 그리드 이벤트 처리부 - 거래처 ]

        private void cmbCustCateCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each customer category combo re-queries the whole customer list with all three
            // category filters applied.
            if (e.RemovedItems.Count == 0 || cmbCustCateCode.Items.Count == 0) return;        // 콤보박스 선택 변경외의 다른 이벤트에서는 바로 리턴

            this.Cursor = System.Windows.Input.Cursors.Wait;
            // 거래처 리스트 출력
            RefreshSheet_Cust();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void cmbCustCate2Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbCustCate2Code.Items.Count == 0) return;        // 콤보박스 선택 변경외의 다른 이벤트에서는 바로 리턴

            this.Cursor = System.Windows.Input.Cursors.Wait;
            // 거래처 리스트 출력
            RefreshSheet_Cust();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void cmbCustCate3Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbCustCate3Code.Items.Count == 0) return;        // 콤보박스 선택 변경외의 다른 이벤트에서는 바로 리턴

            this.Cursor = System.Windows.Input.Cursors.Wait;
            // 거래처 리스트 출력
            RefreshSheet_Cust();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// 셀값 변경 시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataView_Cust_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (dataGrid_Cust.isCellValueChangedNotEvent) return;
            if (e.OldValue == e.Value) return;

            if (e.Column.FieldName != "factoryorder") return;

            DataRowView row = dataGrid_Cust.GetRow(e.RowHandle) as DataRowView;
            // Maps the row handle to its list index in m_dtTable_Cust, the same index Update_Cust
            // uses.
            DataRow _nRow = m_dtTable_Cust.Rows[dataGrid_Cust.GetListIndexByRowHandle(e.RowHandle)];
            if (Int32.Parse(e.Value.ToString()) != 0)
            {
                string sDuplicCust = string.Empty;
                // The customer duplicate check spans all biztype 1 and 2 customers, without regard
                // to their category.
                sDuplicCust = DuplicCustCheck(Int32.Parse(e.Value.ToString()));
                if (sDuplicCust != string.Empty)
                {
                    MessageBox.Show("입력한 정렬순번은 이미 거래처명[" + sDuplicCust + "]에서 사용중입니다.\n\n다시 입력하여 주십시오.", Properties.Resources.Str01055);
                    row.Row[e.Column.FieldName] = e.OldValue;
                    return;
                }
            }

            if (Update_Cust(dataGrid_Cust.GetListIndexByRowHandle(e.RowHandle)) == true)
            {
                DataView_Cust.MoveNextRow();
                dataGrid_Cust.View.Focus();
            }
            else
            {
                FloatMsg.Show("정렬순번 변경시 오류가 발생하였습니다.", this);

                row.Row[e.Column.FieldName] = e.OldValue;
            }
        }

        private string DuplicCustCheck(int _iOrder)
        {
            string sSql = string.Empty;
            string sCustName = string.Empty;
            DataTable dt = null;

            sSql = "SELECT a.code, a.comp_name FROM customers AS a";
            sSql = sSql + " WHERE";
            sSql = sSql + " a.factoryorder = " + _iOrder.ToString();
            // Uses the same biztype filter as the list, so only a listed customer can block a
            // number.
            sSql = sSql + " AND a.biztype IN (1,2)";
            dt = GVar.Db.GetDataTable(sSql, true, false);

            if (dt == null)
                return sCustName;
            else
            {
                // As with categories, a name is returned only for exactly one match; zero or
                // several matches let the edit through.
                if (dt.Rows.Count == 1)
                {
                    DataRow row = dt.Rows[0];
                    sCustName = row["comp_name"].ToString();
                }                
            }
            return sCustName;
        }

        /// <summary>
        /// 변경 되었을 때 데이터 베이스에 바로 반영..
        /// </summary>
        /// <param name="_iRow">ListIndex 가져올 수 있도록 미리 변경해놓음..</param>
        /// <returns></returns>
        private bool Update_Cust(int _iRow)
        {
            string sSql = string.Empty;
            // Reads the edited row by list index; a negative result from the helper means failure.
            DataRow nRow = m_dtTable_Cust.Rows[_iRow];

            sSql = "UPDATE customers SET";
            sSql = sSql + " factoryorder = " + nRow["factoryorder"].ToString();
            sSql = sSql + " , data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql = sSql + " WHERE ";
            sSql = sSql + " code = " + nRow["code"].ToString();
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            return true;
        }


        private void btnDel_Cust_Click(object sender, RoutedEventArgs e)
        {
            // With no rows selected, the user gets a message and nothing runs.
            if (dataGrid_Cust.SelectedItems.Count == 0)
            {
                MessageBox.Show("처리할 자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            DelCustMain();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            //< 5. 시작했던 곳에 포커스를 주기..
            dataGrid_Cust.View.Focus();
        }

        /// <summary>
        /// Uses the same confirm, progress, reset-to-0 and restore-on-failure steps as
        /// DelPclassMain, applied to customers.
        /// </summary>
        private bool DelCustMain()
        {
            bool bAns = true;
            int iOld = -1;

            //< 물어보기---
            if (MsgBox.ShowYesNo("정말 선택된 자료의 정렬을 초기화하시겠습니까?", "선택 정렬 초기화") == MessageBoxResult.No)
            {
                return false;
            }
            //물어보기--- <

            //< Progress 처리..
            double dVal = double.Parse(dataGrid_Cust.SelectedItems.Count.ToString());
            MjWpfForms.ProgressDialog dlg = new MjWpfForms.ProgressDialog();
            dlg.Show(this.Owner, "정렬 초기화 중...", dVal);

            //< 데이터 베이스에 적용..
            foreach (object dr in dataGrid_Cust.SelectedItems)
            {
                DataRow drRow = ((DataRowView)dr).Row;

                iOld = int.Parse(drRow["factoryorder"].ToString());

                // The row is set to 0 before DelCustDet so that value is what gets written.
                drRow["factoryorder"] = 0;
                drRow.AcceptChanges();

                if (DelCustDet(drRow) == false)
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    dlg.Close();

                    bAns = false;

                    //< 그리드에 반영..
                    drRow["factoryorder"] = iOld;
                    drRow.AcceptChanges();

                    break;
                }

                dlg.Increase();
            }

            dlg.Close();

            return bAns;
        }

        private bool DelCustDet(DataRow _nRow)
        {
            string sSql = string.Empty;

            sSql = "UPDATE customers SET";
            // Stores the row's current value, 0 when called from DelCustMain.
            sSql = sSql + " factoryorder = " + _nRow["factoryorder"].ToString();
            sSql = sSql + " , data_updater = " + GVar.LoginUser.UserCode.ToString();
            sSql = sSql + " WHERE ";
            sSql = sSql + " code = " + _nRow["code"].ToString();
            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            return true;
        }


        private void DataView_Cust_GotFocus(object sender, RoutedEventArgs e)
        {
            // No editor is opened while the customer table is missing or empty.
            if (m_dtTable_Cust == null || m_dtTable_Cust.Rows.Count < 1) return;
            if (DataView_Cust.ActiveEditor == null)
            {
                DataView_Cust.ShowEditor();
            }
        }

        private void DataView_Cust_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row;
            // Deferring SelectAll makes a typed number replace the existing one.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }
        #endregion

        #region [ 찾기 이벤트 처리부 ]
       
        private void txtFind_Cust_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter 키를 입력하면 Text에 찾는 글자와 매치하는 목록 태그를 지정한다.
            if (e.Key == Key.Return)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;

                // Re-queries customers using the search text and all three category filters.
                RefreshSheet_Cust();

                this.Cursor = System.Windows.Input.Cursors.Arrow;
                e.Handled = true;

                // When no customer matches, focus returns to the search box.
                if (m_dtTable_Cust.Rows.Count == 0)
                {
                    txtFind_Cust.Focus();
                }
            }
        }

        private void btnFindSetup_Cust_Click(object sender, RoutedEventArgs e)
        {
            // Opens the customer search setup, which is separate from the product one and has its
            // own saved selection.
            m_FindSetupWindow_Cust.ShowDialog(btnFindSetup_Cust);
        }

        #endregion

        #endregion

        #endregion

    }
}
