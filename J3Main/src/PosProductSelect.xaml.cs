/*
 * Shows a product picker for the POS as card views: the categories at one of three levels on one
 * side, and the products of the current category on the other. The level comes from the form
 * config, and that config also decides which office and customer inner joins narrow both queries.
 * A change of the current category card saves the product cards' collapsed state and reloads
 * m_dtTable_Product. Picking a product card sets m_Code, and Enter or a double-click then closes
 * with DialogResult true. Collapsed cards are kept by code as comma-separated lists in m_cfgForm,
 * restored after each refresh and saved on each switch and on Closing.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class PosProductSelect : Window
    {
        private ProductTable m_dbObject;
        /// <summary>
        /// Category rows for whichever category grid is visible. Each category refresh disposes and
        /// replaces it, and its row order is taken as the card index by the collapse-state helpers.
        /// </summary>
        private DataTable m_dtTable_Category;
        /// <summary>
        /// Product rows of the current category. It stays null until the first category change, and
        /// AddList returns early while it is null.
        /// </summary>
        private DataTable m_dtTable_Product;
        /// <summary>
        /// Per-form settings fetched by this type's name. They supply the flags, card sizes,
        /// category level and sort order, and they receive the saved card states.
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Code of the current product card. An empty string means no selection, and then Enter and
        /// double-click show a prompt instead of closing.
        /// </summary>
        public string m_Code { get; set; }
        /// <summary>
        /// Converted with GMod.ConvertToInt and placed in the customer joins, but only while a
        /// customer flag is set.
        /// </summary>
        public string m_CCode { get; set; }
        /// <summary>
        /// Selects the download-and-cache path in the image column. Window_Loaded clears it
        /// whenever m_bProdViewLoacl is true.
        /// </summary>
        bool m_bImageFtp;
        /// <summary>
        /// When true, the product queries read pic1_add under the alias pic1, so the image column
        /// code is the same in both modes.
        /// </summary>
        bool m_bProdViewLoacl;
        /// <summary>
        /// These four flags add inner joins to every category and product query. RefreshSheet_Main
        /// reads them again before each reload.
        /// </summary>
        bool m_bOfficeProd;
        bool m_bOfficeProdCate;
        bool m_bCustomerProd;
        bool m_bCustomerProdCate;
        /// <summary>
        /// Root of the local image cache. Images are looked for as root\productcode\filename.
        /// </summary>
        private string m_sLocalFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\이미지파일";
        /// <summary>
        /// Codes of collapsed product cards. It is never cleared, so codes from other categories
        /// keep their state until their cards are seen expanded.
        /// </summary>
        private List<int> isCardCollapseProdList = new List<int>();
        /// <summary>
        /// Codes of collapsed category cards. AddCategoryList clears it before it rebuilds the
        /// list.
        /// </summary>
        private List<int> isCardCollapseCategoryList = new List<int>();

        /// <summary>
		/// 생성자 ( 초기화 )
		/// </summary>
		public PosProductSelect()
        {
            // Must run first, so that the named grids and views exist before any later code
            // touches them.
            this.InitializeComponent();

            this.m_dbObject = new ProductTable(GVar.Db);
            // The same config object goes to WindowLoadedCommon and WindowClosingCommon and is
            // shared with the option window.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            this.m_Code = string.Empty;

            // Placeholders until Window_Loaded reads the real values from config.
            this.m_bImageFtp = false;
            this.m_bProdViewLoacl = false;

            m_bOfficeProd = false;
            m_bOfficeProdCate = false;
            m_bCustomerProd = false;
            m_bCustomerProdCate = false;
        }
        #region -> Windows Event

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result closes the window at once, so no config is read and no data is
            // loaded.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // bool.Parse throws a FormatException if a stored value is not a form of True or
            // False. A missing value falls back to FalseString.
            m_bImageFtp = bool.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", bool.FalseString));
            m_bProdViewLoacl = bool.Parse(GVar.ConfigDB.GetValue("상품추가이미지표기", bool.FalseString));

            // The local added image takes precedence, so the image column never downloads when
            // pic1_add is in use.
            if (m_bProdViewLoacl)
            {
                m_bImageFtp = false;
            }

            this.m_bOfficeProd = bool.Parse(this.m_cfgForm.GetValue("POS_상품검색_사업장별상품지정반영", bool.FalseString));
            this.m_bOfficeProdCate = bool.Parse(this.m_cfgForm.GetValue("POS_상품검색_사업장별상품소분류지정반영", bool.FalseString));
            this.m_bCustomerProd = bool.Parse(this.m_cfgForm.GetValue("POS_상품검색_거래처별상품지정반영", bool.FalseString));
            this.m_bCustomerProdCate = bool.Parse(this.m_cfgForm.GetValue("POS_상품검색_거래처별상품소분류지정반영", bool.FalseString));

            // The card widths fall back to 137 when unset. Window_Closing writes them back.
            this.dataView2.FixedSize = GMod.ConvertToDouble(this.m_cfgForm.GetValue("POS_상품검색_상품사이즈", "137"));
            this.dataView1.FixedSize = GMod.ConvertToDouble(this.m_cfgForm.GetValue("POS_상품검색_분류사이즈", "137"));
            this.chkIsFullProductNameShow.IsChecked = Boolean.Parse(this.m_cfgForm.GetValue("POS_상품검색_상품명_전체표시", bool.FalseString));

            // Runs after the checkbox is restored, because InitSpread picks the header template
            // from its state.
            this.InitSpread();
        }

        private void InitSpread()
        {
            #region ========== Grid2 ==========

            // Formats saleprice with the configured number of price decimals.
            dataGrid2.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true);

            // Only the full-name template is set here. When the box is unchecked, the template
            // from the XAML stays.
            if (chkIsFullProductNameShow.IsChecked == true)
            {
                dataView2.CardHeaderTemplate = FindResource("headerTemplateFullName2") as DataTemplate;
            }
            #endregion
        }

        /// <summary>
        /// Data loads after the first render, so the window is shown before the queries run.
        /// Visibility is set first, so the grid that gets filled is the one shown.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.RefreshCategory();
            this.RefreshSheet_Main();
        }

        private void RefreshCategory()
        {
            // A value of 0 shows the top grid and 1 the middle grid. Any other value, including
            // the default "2", shows dataGrid1. RefreshSheet_Main and Window_Closing use the same
            // switch, so the shown grid, the loaded table and the saved state always refer to one
            // level.
            switch (GMod.ConvertToInt(this.m_cfgForm.GetValue("POS_상품검색_카테고리", "2")))
            {
                case 0: //상
                    this.dataGridTopCategory.Visibility = Visibility.Visible;
                    this.dataGrid1.Visibility = Visibility.Collapsed;
                    this.dataGridMiddleCategory.Visibility = Visibility.Collapsed;
                    break;
                case 1: //중
                    this.dataGridMiddleCategory.Visibility = Visibility.Visible;
                    this.dataGrid1.Visibility = Visibility.Collapsed;
                    this.dataGridTopCategory.Visibility = Visibility.Collapsed;
                    break;
                default: //소
                    this.dataGrid1.Visibility = Visibility.Visible;
                    this.dataGridMiddleCategory.Visibility = Visibility.Collapsed;
                    this.dataGridTopCategory.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the collapsed state of the category view for the current level, then of the
            // product cards, then the sizes. WindowClosingCommon runs last.
            switch (GMod.ConvertToInt(this.m_cfgForm.GetValue("POS_상품검색_카테고리", "2")))
            {
                case 0: //상
                    AddCategoryList(Properties.Resources.Str00902);
                    break;
                case 1: //중
                    AddCategoryList(Properties.Resources.Str00905);
                    break;
                default:
                    AddCategoryList("소분류");
                    break;
            }

            AddList();
            m_cfgForm.SetValue("POS_상품검색_상품사이즈", dataView2.FixedSize.ToString());
            m_cfgForm.SetValue("POS_상품검색_분류사이즈", dataView1.FixedSize.ToString());
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape with no modifier goes through btnClose, so it closes the same way a
                    // click does. Marking it handled stops further key processing.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnClose.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RefreshSheet_Main()
        {
            // Read again so that changes made in the option window apply without reopening this
            // window.
            this.m_bOfficeProd = bool.Parse(this.m_cfgForm.GetValue("POS_상품검색_사업장별상품지정반영", bool.FalseString));
            this.m_bOfficeProdCate = bool.Parse(this.m_cfgForm.GetValue("POS_상품검색_사업장별상품소분류지정반영", bool.FalseString));
            this.m_bCustomerProd = bool.Parse(this.m_cfgForm.GetValue("POS_상품검색_거래처별상품지정반영", bool.FalseString));
            this.m_bCustomerProdCate = bool.Parse(this.m_cfgForm.GetValue("POS_상품검색_거래처별상품소분류지정반영", bool.FalseString));

            // The level picks which overload without arguments fills m_dtTable_Category and which
            // grid it is bound to.
            switch (GMod.ConvertToInt(this.m_cfgForm.GetValue("POS_상품검색_카테고리", "2")))
            {
                case 0: //상
                    this.RefreshSheet_Det4();
                    break;
                case 1: //중
                    this.RefreshSheet_Det3();
                    break;
                default: //소
                    this.RefreshSheet_Det1();
                    break;
            } 
        }

        /// <summary>
        /// Groups the listed products by their own category b and carries the parent and
        /// grandparent names. cnt is the number of joined rows per category. Because the joins are
        /// inner, a category without two ancestor levels is left out.
        /// </summary>
        private void RefreshSheet_Det1()
        {
            string v_sQuery = string.Empty;
            v_sQuery = " select ";
            v_sQuery += " b.code, b.name as name, c.name as mname, d.name as lname, count(*) as cnt ";
            v_sQuery += " from product_m as a ";
            v_sQuery += " inner join product_category as b on a.prod_cate_code = b.code ";
            v_sQuery += " inner join product_category as c on b.parent_code = c.code ";
            v_sQuery += " inner join product_category as d on c.parent_code = d.code ";

            // Limits products to those whose product_d row is not hidden. The WHERE below adds the
            // current office.
            if (this.m_bOfficeProd)
            {
                v_sQuery += " INNER JOIN product_d AS pd ON (a.code = pd.pcode AND pd.hidden = 0 ) ";
            }

            // Keeps only categories assigned to the logged-in office.
            if (this.m_bOfficeProdCate)
            {
                v_sQuery += " INNER JOIN office_x_product_category AS oc ON (a.prod_cate_code = oc.prod_cate_code AND oc.ocode = " + GVar.LoginUser.OfficeCode + ") ";
            }

            // Keeps only products linked to the customer in m_CCode. The next join does the same
            // for the customer's categories.
            if (this.m_bCustomerProd)
            {
                v_sQuery += " INNER JOIN customer_x_product AS cp ON (a.code = cp.pcode AND cp.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }
            if (this.m_bCustomerProdCate)
            {
                v_sQuery += " INNER JOIN customer_x_product_category AS cpc ON (a.prod_cate_code = cpc.prod_cate_code AND cpc.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }

            // Product code 1 is always excluded. Only products with pos_main_yn = 1 and hidden = 0
            // are counted.
            v_sQuery += " where ";
            v_sQuery += " a.code <> 1 ";
            v_sQuery += " and a.pos_main_yn = 1 ";
            v_sQuery += " and a.hidden = 0";
            if (this.m_bOfficeProd)
            {
                v_sQuery += " AND pd.ocode = " + GVar.LoginUser.OfficeCode;
            }
            v_sQuery += " group by b.code, b.name, c.name, d.name ";
            v_sQuery += " order by b.code";

            // The old table is disposed before it is replaced. dataGrid1 is rebound just after.
            if (this.m_dtTable_Category != null)
            {
                this.m_dtTable_Category.Dispose();
            }
            this.m_dtTable_Category = GVar.Db.GetDataTable(v_sQuery);
            // The code column becomes the key. The helpers later find a row by code with Select.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Category, "code");
            this.dataGrid1.ItemsSource = this.m_dtTable_Category;

            // An empty result shows a floating notice instead of a blank view. The collapse
            // restore still runs.
            if (this.m_dtTable_Category.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
            //카드펼침상태
            CardCategoryCollapse();
        }

        /// <summary>
        /// Same filters as RefreshSheet_Det1, but grouped one level up at c, the parent of the
        /// product's category. cnt totals all matching products under each middle-level category.
        /// </summary>
        private void RefreshSheet_Det3()
        {
            string v_sQuery = string.Empty;
            v_sQuery = " select ";
            v_sQuery += " c.code, c.name AS name, d.name AS lname , COUNT(*) AS cnt ";
            v_sQuery += " from product_m as a ";
            v_sQuery += " inner join product_category as b on a.prod_cate_code = b.code ";
            v_sQuery += " inner join product_category as c on b.parent_code = c.code ";
            v_sQuery += " inner join product_category as d on c.parent_code = d.code ";

            if (this.m_bOfficeProd)
            {
                v_sQuery += " INNER JOIN product_d AS pd ON (a.code = pd.pcode AND pd.hidden = 0 ) ";
            }

            if (this.m_bOfficeProdCate)
            {
                v_sQuery += " INNER JOIN office_x_product_category AS oc ON (a.prod_cate_code = oc.prod_cate_code AND oc.ocode = " + GVar.LoginUser.OfficeCode + ") ";
            }

            if (this.m_bCustomerProd)
            {
                v_sQuery += " INNER JOIN customer_x_product AS cp ON (a.code = cp.pcode AND cp.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }
            if (this.m_bCustomerProdCate)
            {
                v_sQuery += " INNER JOIN customer_x_product_category AS cpc ON (a.prod_cate_code = cpc.prod_cate_code AND cpc.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }

            v_sQuery += " where ";
            v_sQuery += " a.code <> 1 ";
            v_sQuery += " and a.pos_main_yn = 1 ";
            v_sQuery += " and a.hidden = 0";
            if (this.m_bOfficeProd)
            {
                v_sQuery += " AND pd.ocode = " + GVar.LoginUser.OfficeCode;
            }

            // Grouping by c.code makes each middle category one card, bound to
            // dataGridMiddleCategory.
            v_sQuery += " group by c.code, c.name, c.name, d.name ";
            v_sQuery += " order by c.code";

            if (this.m_dtTable_Category != null)
            {
                this.m_dtTable_Category.Dispose();
            }
            this.m_dtTable_Category = GVar.Db.GetDataTable(v_sQuery);
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Category, "code");
            this.dataGridMiddleCategory.ItemsSource = this.m_dtTable_Category;

            if (this.m_dtTable_Category.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
            //카드펼침상태
            CardCategoryCollapse(Properties.Resources.Str00905);
        }

        /// <summary>
        /// Same filters again, grouped at d, the grandparent of the product's category. Each
        /// top-level category becomes one card in dataGridTopCategory with its product count.
        /// </summary>
        private void RefreshSheet_Det4()
        {
            string v_sQuery = string.Empty;
            v_sQuery = " select ";
            v_sQuery += " d.code, d.name AS name, COUNT(*) AS cnt ";
            v_sQuery += " from product_m as a ";
            v_sQuery += " inner join product_category as b on a.prod_cate_code = b.code ";
            v_sQuery += " inner join product_category as c on b.parent_code = c.code ";
            v_sQuery += " inner join product_category as d on c.parent_code = d.code ";

            if (this.m_bOfficeProd)
            {
                v_sQuery += " INNER JOIN product_d AS pd ON (a.code = pd.pcode AND pd.hidden = 0 ) ";
            }

            if (this.m_bOfficeProdCate)
            {
                v_sQuery += " INNER JOIN office_x_product_category AS oc ON (a.prod_cate_code = oc.prod_cate_code AND oc.ocode = " + GVar.LoginUser.OfficeCode + ") ";
            }

            if (this.m_bCustomerProd)
            {
                v_sQuery += " INNER JOIN customer_x_product AS cp ON (a.code = cp.pcode AND cp.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }
            if (this.m_bCustomerProdCate)
            {
                v_sQuery += " INNER JOIN customer_x_product_category AS cpc ON (a.prod_cate_code = cpc.prod_cate_code AND cpc.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }

            v_sQuery += " where ";
            v_sQuery += " a.code <> 1 ";
            v_sQuery += " and a.pos_main_yn = 1 ";
            v_sQuery += " and a.hidden = 0";
            if (this.m_bOfficeProd)
            {
                v_sQuery += " AND pd.ocode = " + GVar.LoginUser.OfficeCode;
            }

            v_sQuery += " group by d.code, d.name ";
            v_sQuery += " order by d.code";

            if (this.m_dtTable_Category != null)
            {
                this.m_dtTable_Category.Dispose();
            }
            this.m_dtTable_Category = GVar.Db.GetDataTable(v_sQuery);
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Category, "code");
            this.dataGridTopCategory.ItemsSource = this.m_dtTable_Category;

            if (this.m_dtTable_Category.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
            //카드펼침상태
            CardCategoryCollapse(Properties.Resources.Str00902);
        }


        /// <summary>
        /// Loads the products whose own category equals _iKey, with saleprice from the product_d
        /// row of the logged-in office. A key of -1, passed when no valid row is current, matches
        /// no category code unless such a code exists.
        /// </summary>
        private void RefreshSheet_Det2(int _iKey)
        {
            string v_sQuery = string.Empty;
            v_sQuery = " select a.code, a.name, a.norm, b.saleprice";

            // Both branches return the column as pic1, which the image column reads.
            if (this.m_bProdViewLoacl)
            {
                v_sQuery += " , a.pic1_add as pic1 ";
            }
            else
            {
                v_sQuery += " , a.pic1 ";
            }

            v_sQuery += " from product_m as a ";
            v_sQuery += " inner join product_d as b on a.code = b.pcode ";
            if (this.m_bOfficeProdCate)
            {
                v_sQuery += " INNER JOIN office_x_product_category AS oc ON (a.prod_cate_code = oc.prod_cate_code AND oc.ocode = " + GVar.LoginUser.OfficeCode + ") ";
            }

            if (this.m_bCustomerProd)
            {
                v_sQuery += " INNER JOIN customer_x_product AS cp ON (a.code = cp.pcode AND cp.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }
            if (this.m_bCustomerProdCate)
            {
                v_sQuery += " INNER JOIN customer_x_product_category AS cpc ON (a.prod_cate_code = cpc.prod_cate_code AND cpc.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }

            v_sQuery += " where ";
            v_sQuery += " a.code <> 1 ";
            v_sQuery += " and a.pos_main_yn = 1 ";
            v_sQuery += " and a.hidden = 0";
            // The office filter on product_d is always applied here. The office flag below adds
            // only the hidden check.
            v_sQuery += " and b.ocode = " + GVar.LoginUser.OfficeCode;
            v_sQuery += " and a.prod_cate_code = " + _iKey;
            if (this.m_bOfficeProd)
            {
                v_sQuery += " AND b.hidden = 0 AND b.ocode = " + GVar.LoginUser.OfficeCode;
            }
            
            // A sort value of 0 orders by code1, 1 by name and 2 by code2. Any other value adds no
            // ORDER BY, so the row order is left to the database.
            switch (GMod.ConvertToInt(this.m_cfgForm.GetValue("POS_상품검색_정렬", "0")))
            {
                case 0:
                    v_sQuery += " order by a.code1";
                    break;
                case 1:
                    v_sQuery += " order by a.name";
                    break;
                case 2:
                    v_sQuery += " order by a.code2";
                    break;
            }

            // Disposed before it is replaced. The caller has already saved the collapse state of
            // the old rows through AddList.
            if (this.m_dtTable_Product != null)
            {
                this.m_dtTable_Product.Dispose();
            }
            this.m_dtTable_Product = GVar.Db.GetDataTable(v_sQuery);

            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Product, "code");
            this.dataGrid2.ItemsSource = this.m_dtTable_Product;
            // Moves focus to the product view, so Enter from dataGrid2_PreviewKeyDown works
            // without a click.
            this.dataGrid2.View.Focus();

            // Restores the saved collapsed cards for the new rows.
            this.CardCollapse();
        }

        /// <summary>
        /// Loads the products whose category's parent d equals _iKey, which is a middle-level
        /// category code. The rest matches RefreshSheet_Det2: office price row, optional joins,
        /// configured sort and collapse restore.
        /// </summary>
        private void RefreshSheet_Det3(int _iKey)
        {
            string v_sQuery = string.Empty;
            v_sQuery = " select a.code, a.name, a.norm, b.saleprice";

            if (this.m_bProdViewLoacl)
            {
                v_sQuery += " , a.pic1_add as pic1 ";
            }
            else
            {
                v_sQuery += " , a.pic1 ";
            }

            v_sQuery += " from product_m as a ";
            v_sQuery += " inner join product_d as b on a.code = b.pcode ";
            v_sQuery += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code ";
            v_sQuery += " INNER JOIN product_category AS d ON c.parent_code = d.code ";

            if (this.m_bOfficeProdCate)
            {
                v_sQuery += " INNER JOIN office_x_product_category AS oc ON (a.prod_cate_code = oc.prod_cate_code AND oc.ocode = " + GVar.LoginUser.OfficeCode + ") ";
            }

            if (this.m_bCustomerProd)
            {
                v_sQuery += " INNER JOIN customer_x_product AS cp ON (a.code = cp.pcode AND cp.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }
            if (this.m_bCustomerProdCate)
            {
                v_sQuery += " INNER JOIN customer_x_product_category AS cpc ON (a.prod_cate_code = cpc.prod_cate_code AND cpc.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }

            v_sQuery += " where ";
            v_sQuery += " a.code <> 1 ";
            v_sQuery += " and a.pos_main_yn = 1 ";
            v_sQuery += " and b.ocode = " + GVar.LoginUser.OfficeCode;
            v_sQuery += " and a.hidden = 0";
            // Filters on the parent level instead of a.prod_cate_code, so all child categories of
            // the chosen card are included.
            v_sQuery += " and d.code = " + _iKey;
            if (this.m_bOfficeProd)
            {
                v_sQuery += " AND b.hidden = 0 AND b.ocode = " + GVar.LoginUser.OfficeCode;
            }
            switch (GMod.ConvertToInt(this.m_cfgForm.GetValue("POS_상품검색_정렬", "0")))
            {
                case 0:
                    v_sQuery += " order by a.code1";
                    break;
                case 1:
                    v_sQuery += " order by a.name";
                    break;
                case 2:
                    v_sQuery += " order by a.code2";
                    break;
            }

            if (this.m_dtTable_Product != null)
            {
                this.m_dtTable_Product.Dispose();
            }
            this.m_dtTable_Product = GVar.Db.GetDataTable(v_sQuery);

            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Product, "code");
            this.dataGrid2.ItemsSource = this.m_dtTable_Product;
            this.dataGrid2.View.Focus();

            this.CardCollapse();
        }

        /// <summary>
        /// Loads the products whose category's grandparent e equals _iKey, which is a top-level
        /// category code. A product whose category lacks either ancestor level is dropped by the
        /// inner joins.
        /// </summary>
        private void RefreshSheet_Det4(int _iKey)
        {
            string v_sQuery = string.Empty;
            v_sQuery = " select a.code, a.name, a.norm, b.saleprice";

            if (this.m_bProdViewLoacl)
            {
                v_sQuery += " , a.pic1_add as pic1 ";
            }
            else
            {
                v_sQuery += " , a.pic1 ";
            }

            v_sQuery += " from product_m as a ";
            v_sQuery += " inner join product_d as b on a.code = b.pcode ";
            v_sQuery += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code ";
            v_sQuery += " INNER JOIN product_category AS d ON c.parent_code = d.code ";
            v_sQuery += " INNER JOIN product_category AS e ON d.parent_code = e.code ";

            if (this.m_bOfficeProdCate)
            {
                v_sQuery += " INNER JOIN office_x_product_category AS oc ON (a.prod_cate_code = oc.prod_cate_code AND oc.ocode = " + GVar.LoginUser.OfficeCode + ") ";
            }

            if (this.m_bCustomerProd)
            {
                v_sQuery += " INNER JOIN customer_x_product AS cp ON (a.code = cp.pcode AND cp.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }
            if (this.m_bCustomerProdCate)
            {
                v_sQuery += " INNER JOIN customer_x_product_category AS cpc ON (a.prod_cate_code = cpc.prod_cate_code AND cpc.ccode = " + GMod.ConvertToInt(this.m_CCode) + ") ";
            }

            v_sQuery += " where ";
            v_sQuery += " a.code <> 1 ";
            v_sQuery += " and a.pos_main_yn = 1 ";
            v_sQuery += " and b.ocode = " + GVar.LoginUser.OfficeCode;
            v_sQuery += " and a.hidden = 0";
            // Filters two levels up, so the products of every category under the chosen top
            // category appear together.
            v_sQuery += " and e.code = " + _iKey;
            if (this.m_bOfficeProd)
            {
                v_sQuery += " AND b.hidden = 0 AND b.ocode = " + GVar.LoginUser.OfficeCode;
            }
            switch (GMod.ConvertToInt(this.m_cfgForm.GetValue("POS_상품검색_정렬", "0")))
            {
                case 0:
                    v_sQuery += " order by a.code1";
                    break;
                case 1:
                    v_sQuery += " order by a.name";
                    break;
                case 2:
                    v_sQuery += " order by a.code2";
                    break;
            }

            if (this.m_dtTable_Product != null)
            {
                this.m_dtTable_Product.Dispose();
            }
            this.m_dtTable_Product = GVar.Db.GetDataTable(v_sQuery);

            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Product, "code");
            this.dataGrid2.ItemsSource = this.m_dtTable_Product;
            this.dataGrid2.View.Focus();

            this.CardCollapse();
        }


        // 그리드의 선택된 로우가 변경되는 시점에서 발생
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Returns when RoutedEvent is null, so only the routed form of the change reloads
            // products.
            if (e.RoutedEvent == null)
            {
                return;
            }

            // Saves the product cards' collapsed state first, while dataView2 still shows the rows
            // of m_dtTable_Product. The index-based read would be wrong after the table is
            // replaced.
            this.AddList();

            int key = -1;
            DataRowView row = e.NewItem as DataRowView;
            // A null row or an empty code gives key -1. int.Parse throws if the code is not
            // numeric.
            if (row != null && row.Row["code"].ToString() != "")
            {
                key = int.Parse(row.Row["code"].ToString()); // 원하는 변수 선언
            }
            else
            {
                key = -1;
            }
            this.RefreshSheet_Det2(key);
        }

        /// <summary>
        /// Same flow as dataGrid1_CurrentItemChanged, but the current row's code goes to
        /// RefreshSheet_Det3(int), which matches it at the middle category level.
        /// </summary>
        private void dataGrid3_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }

            this.AddList();

            int key = -1;
            DataRowView row = e.NewItem as DataRowView;
            if (row != null && row.Row["code"].ToString() != "")
            {
                key = int.Parse(row.Row["code"].ToString()); // 원하는 변수 선언
            }
            else
            {
                key = -1;
            }
            this.RefreshSheet_Det3(key);
        }

        private void dataGrid2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter is always marked handled, whether or not a product is selected.
                case Key.Return:
                    e.Handled = true;
                    if (this.m_Code != "")
                    {
                        // Setting DialogResult closes a window shown with ShowDialog and returns
                        // true to the caller.
                        this.DialogResult = true;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("상품을 선택하여 주십시오!", Properties.Resources.Str01055);
                    }
                    break;
            }
        }

        /// <summary>
        /// Same rule as Enter: it closes only when m_Code is not empty.
        /// </summary>
        private void dataView2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.m_Code != "")
            {
                this.DialogResult = true;
            }
            else
            {
                System.Windows.MessageBox.Show("상품을 선택하여 주십시오!", Properties.Resources.Str01055);
            }
        }

        /// <summary>
        /// Keeps m_Code in step with the current product card. A null row or an empty code clears
        /// it, which blocks closing.
        /// </summary>
        private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }

            DataRowView row = e.NewItem as DataRowView;
            if (row != null && row.Row["code"].ToString() != "")
            {
                this.m_Code = row.Row["code"].ToString();
            }
            else
            {
                this.m_Code = "";
            }
        }

        /// <summary>
        /// Supplies the pic1_Display unbound column. When pic1 is empty, the bundled logo is used.
        /// Otherwise the stored value is turned into a Uri by ProductTable.GetImageUri and resolved
        /// to a local file or a download.
        /// </summary>
        private void dataGrid2_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.FieldName == "pic1_Display" && e.IsGetData)
            {
                string v_sStoreUri = e.GetListSourceFieldValue("pic1").ToString();

                string v_sProdcode = e.GetListSourceFieldValue("code").ToString();

                if (v_sStoreUri == "")
                {
                    BitmapImage v_bmpImage = new BitmapImage(new Uri(@"/Images/galbelio_로고_32.png", UriKind.Relative));
                    e.Value = v_bmpImage;
                    return;
                }
                Uri v_sViewUri = new Uri(ProductTable.GetImageUri(v_sStoreUri));
                string v_sFPath;
                string v_sLocalPath;

                WaitDialog v_Dialog;
                BitmapImage v_bmLocalImage;

                // In FTP mode, a Uri whose LocalPath exists as a file is used directly. Otherwise
                // the file name is looked for in the cache, then downloaded, then the logo is the
                // fallback.
                if (m_bImageFtp)
                {
                    if (File.Exists(v_sViewUri.LocalPath.ToString()))
                    {
                        e.Value = v_sViewUri;
                        return;
                    }

                    // Takes the text after the last '/'. For a 10-character string with the last
                    // '/' at index 4, the start is 5 and the length is 10 - 4 - 1 = 5, so the last
                    // five characters are kept.
                    v_sFPath = v_sViewUri.ToString()
                                    .Substring(v_sViewUri.ToString().LastIndexOf('/') + 1,
                                        v_sViewUri.ToString().Length - v_sViewUri.ToString().LastIndexOf('/') - 1);

                    v_sLocalPath = m_sLocalFilePath + @"\" + v_sProdcode + @"\" + v_sFPath;
                    // A cached copy under the product's folder avoids any download.
                    if (File.Exists(v_sLocalPath))
                    {
                        var v_bmImage = ModProdImage.BitmapFromUri(new Uri(v_sLocalPath));
                        e.Value = v_bmImage;
                        return;
                    }

                    // Shows the wait dialog only while ModProdImage.Download runs. It is closed
                    // right after.
                    v_Dialog = new WaitDialog(Application.Current.MainWindow, "[" + v_sFPath + Properties.Resources.Str04600);

                    // 상품이미지 다운로드
                    ModProdImage.Download(v_sViewUri.ToString(), v_sProdcode);

                    if (v_Dialog != null)
                    {
                        v_Dialog.Close();
                        v_Dialog = null;
                    }

                    // The file is checked again after the download, because the image is shown
                    // only if the file now exists. If it does not, the logo is used.
                    if (File.Exists(v_sLocalPath))
                    {
                        v_bmLocalImage = ModProdImage.BitmapFromUri(new Uri(v_sLocalPath));
                        e.Value = v_bmLocalImage;
                        return;
                    }

                    v_bmLocalImage = new BitmapImage(new Uri(@"/Images/galbelio_로고_32.png", UriKind.Relative));
                    e.Value = v_bmLocalImage;
                }
                else
                {
                    // Without FTP, only an existing file at the Uri's local path is shown.
                    // Anything else gets the logo.
                    if (File.Exists(v_sViewUri.LocalPath.ToString()))
                    {
                        e.Value = v_sViewUri;
                        return;
                    }

                    v_bmLocalImage = new BitmapImage(new Uri(@"/Images/galbelio_로고_32.png", UriKind.Relative));
                    e.Value = v_bmLocalImage;
                }
            }
        }

        #region CardLib

        private void CardCollapse()
        {
            // Reads the saved comma list of collapsed product codes. An empty value restores
            // nothing.
            var v_sProdCollaps = this.m_cfgForm.GetValue("POS_상품_상태", string.Empty);
            if (v_sProdCollaps != string.Empty)
            {
                var v_sProdCollaps2 = v_sProdCollaps.Split(',');

                if (v_sProdCollaps2.Length > 0)
                {
                    foreach (var v_sProdCode in v_sProdCollaps2)
                    {
                        // Merges the saved codes into the list without duplicates. Each item is
                        // converted with GMod.ConvertToInt.
                        if (!isCardCollapseProdList.Contains(GMod.ConvertToInt(v_sProdCode)))
                        {
                            isCardCollapseProdList.Add(GMod.ConvertToInt(v_sProdCode));
                        }
                    }
                }

                // Collapses only the codes present in the current table, and takes the row index
                // as the card index. For saved "3,7" and rows with codes 5, 7 and 9, card 1 is
                // collapsed.
                foreach (var v_iProdCode in isCardCollapseProdList)
                {
                    DataRow[] v_dr = this.m_dtTable_Product.Select("code = " + v_iProdCode);
                    if (v_dr.Length > 0)
                    {
                        int index = m_dtTable_Product.Rows.IndexOf(v_dr[0]);
                        this.dataView2.CollapseCard(index);
                    }
                }
            }
        }

        /// <summary>
        /// Records the collapsed state of each product card by reading dataView2 at the same index
        /// as its table row. Then it writes the whole list, including codes from other categories,
        /// back to config.
        /// </summary>
        private void AddList()
        {
            if (this.m_dtTable_Product == null)
            {
                return;
            }
            // With no rows nothing is written, so the saved value is left as it was.
            if (this.m_dtTable_Product.Rows.Count > 0)
            {
                var v_iIndex = 0;
                foreach (DataRow row in this.m_dtTable_Product.Rows)
                {
                    // A collapsed card adds its code and an expanded card removes it. Codes not in
                    // this table keep their earlier state.
                    if (!this.dataView2.IsCardExpanded(v_iIndex))
                    {
                        if (!isCardCollapseProdList.Contains(GMod.ConvertToInt(row["code"].ToString())))
                        {
                            isCardCollapseProdList.Add(GMod.ConvertToInt(row["code"].ToString()));
                        }
                    }
                    else
                    {
                        if (isCardCollapseProdList.Contains(GMod.ConvertToInt(row["code"].ToString())))
                        {
                            isCardCollapseProdList.Remove(GMod.ConvertToInt(row["code"].ToString()));
                        }
                    }
                    v_iIndex++;
                }

                //각 행별 확장상태를 확인하여 정보 저장
                var v_sCollapseList = string.Empty;
                if (isCardCollapseProdList.Count > 0)
                {
                    // Sorted before joining, so for example the codes 12 and 3 are saved as
                    // "3,12". An empty list saves an empty string.
                    isCardCollapseProdList.Sort();
                    foreach (var v_iCode in isCardCollapseProdList)
                    {
                        if (v_sCollapseList == string.Empty)
                        {
                            v_sCollapseList = v_iCode.ToString();
                        }
                        else
                        {
                            v_sCollapseList += "," + v_iCode;
                        }
                    }
                }

                this.m_cfgForm.SetValue("POS_상품_상태", v_sCollapseList);
            }
        }

        /// <summary>
        /// Picks the config key and card view from sType. When sType equals resource Str00903, the
        /// base key and dataView1 are used. Otherwise the key gets sType appended, and dataView3 is
        /// used for Str00905 with dataView4 for anything else.
        /// </summary>
        private void CardCategoryCollapse(string sType = "소분류")
        {
            var v_sProdCollaps = string.Empty;
            CardView v_cardView;
            if (sType == Properties.Resources.Str00903) //소
            {
                v_sProdCollaps = this.m_cfgForm.GetValue("POS_카테고리_상태", "");
                v_cardView = this.dataView1;
            }
            else
            {
                v_sProdCollaps = this.m_cfgForm.GetValue("POS_카테고리_상태_" + sType, "");
                if (sType == Properties.Resources.Str00905) //중
                {
                    v_cardView = this.dataView3;
                }
                else //상
                {
                    v_cardView = this.dataView4;
                }
            }
            // Merges into isCardCollapseCategoryList without clearing it, then collapses the
            // matching cards by their row index in m_dtTable_Category.
            if (v_sProdCollaps != string.Empty)
            {
                var v_sProdCollaps2 = v_sProdCollaps.Split(',');

                if (v_sProdCollaps2.Length > 0)
                {
                    foreach (var v_sProdCode in v_sProdCollaps2)
                    {
                        if (!isCardCollapseCategoryList.Contains(GMod.ConvertToInt(v_sProdCode)))
                        {
                            isCardCollapseCategoryList.Add(GMod.ConvertToInt(v_sProdCode));
                        }
                    }
                }
                foreach (var v_iProdCode in isCardCollapseCategoryList)
                {
                    DataRow[] v_dr = this.m_dtTable_Category.Select("code = " + v_iProdCode);
                    if (v_dr.Length > 0)
                    {
                        int index = m_dtTable_Category.Rows.IndexOf(v_dr[0]);
                        v_cardView.CollapseCard(index);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors CardCategoryCollapse when saving. The view is chosen the same way, and the list
        /// is rebuilt only from the current category table.
        /// </summary>
        private void AddCategoryList(string sType = "소분류")
        {
            if (this.m_dtTable_Category == null)
            {
                return;
            }

            CardView v_cardView;
            if (sType == Properties.Resources.Str00903)
            {
                v_cardView = this.dataView1;
            }
            else if (sType == Properties.Resources.Str00905)
            {
                v_cardView = this.dataView3;
            }
            else
            {
                v_cardView = this.dataView4;
            }
            if (this.m_dtTable_Category.Rows.Count > 0)
            {
                var v_iIndex = 0;
                // Cleared before the scan, so the saved list holds only codes of this table's
                // collapsed cards.
                this.isCardCollapseCategoryList.Clear();
                foreach (DataRow row in this.m_dtTable_Category.Rows)
                {
                    if (!v_cardView.IsCardExpanded(v_iIndex))
                    {
                        if (!isCardCollapseCategoryList.Contains(GMod.ConvertToInt(row["code"].ToString())))
                        {
                            isCardCollapseCategoryList.Add(GMod.ConvertToInt(row["code"].ToString()));
                        }
                    }
                    else
                    {
                        if (isCardCollapseCategoryList.Contains(GMod.ConvertToInt(row["code"].ToString())))
                        {
                            isCardCollapseCategoryList.Remove(GMod.ConvertToInt(row["code"].ToString()));
                        }
                    }
                    v_iIndex++;
                }

                //각 행별 확장상태를 확인하여 정보 저장
                var v_sCollapseList = string.Empty;
                if (isCardCollapseCategoryList.Count > 0)
                {
                    // Sorted and joined with commas, in the same format CardCategoryCollapse
                    // reads.
                    isCardCollapseCategoryList.Sort();
                    foreach (var v_iCode in isCardCollapseCategoryList)
                    {
                        if (v_sCollapseList == string.Empty)
                        {
                            v_sCollapseList = v_iCode.ToString();
                        }
                        else
                        {
                            v_sCollapseList += "," + v_iCode;
                        }
                    }
                }
                // Str00903 writes the base key. Str00905 writes the key ending in 중분류, and any
                // other type writes the one ending in 대분류.
                if (sType == Properties.Resources.Str00903)
                {
                    this.m_cfgForm.SetValue("POS_카테고리_상태", v_sCollapseList);
                }
                else if (sType == Properties.Resources.Str00905)
                {
                    this.m_cfgForm.SetValue("POS_카테고리_상태_중분류", v_sCollapseList);
                }
                else
                {
                    this.m_cfgForm.SetValue("POS_카테고리_상태_대분류", v_sCollapseList);
                }
            }
        }

        #endregion

        /// <summary>
        /// Same flow as dataGrid1_CurrentItemChanged. The current top-level code goes to
        /// RefreshSheet_Det4(int).
        /// </summary>
        private void dataGridTopCategory_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }

            this.AddList();

            int key = -1;
            DataRowView row = e.NewItem as DataRowView;
            if (row != null && row.Row["code"].ToString() != "")
            {
                key = int.Parse(row.Row["code"].ToString()); // 원하는 변수 선언
            }
            else
            {
                key = -1;
            }
            this.RefreshSheet_Det4(key);

        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window gets the same config object, so its changes are visible here
            // without reloading config.
            PosProductOptionWindow v_Form = new PosProductOptionWindow(this.m_cfgForm);

            v_Form.Owner = this.Owner;

            bool? result = v_Form.ShowDialog();
            // A cancelled or closed option window leaves the view as it was.
            if (result != true)
            {
                return;
            }

            // Reapplies the level and reloads the categories with fresh flags. The product cards
            // keep their rows until the next category change.
            this.RefreshCategory();
            this.RefreshSheet_Main();
        }

        private void chkIsFullProductNameShow_Click(object sender, RoutedEventArgs e)
        {
            // Saves IsChecked as text, which Window_Loaded reads back with Boolean.Parse.
            this.m_cfgForm.SetValue("POS_상품검색_상품명_전체표시", chkIsFullProductNameShow.IsChecked.ToString());
            // Switches dataView2's header template right away. The unchecked template is set by
            // name here, not left to the XAML default.
            if (chkIsFullProductNameShow.IsChecked == true)
            {
                dataView2.CardHeaderTemplate = FindResource("headerTemplateFullName2") as DataTemplate;
            }
            else
            {
                dataView2.CardHeaderTemplate = FindResource("headerTemplateFullName") as DataTemplate;
            }
        }
    }
}
