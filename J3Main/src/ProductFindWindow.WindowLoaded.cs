/*
 * Sets up the product search window when it loads, mostly by reading stored settings. Database, PC
 * and per-form settings are read into flags, the category and maker filter combos are filled, and
 * checkbox and layout states are restored from the form configuration. Searchable fields are
 * registered on the find-setup window, and grid columns are shown or hidden by permission and
 * add-on switches. Order matters: later steps read checkbox states set earlier, such as the
 * buy-price column from chkBuypriceHide and jqty_total from chkStockHide. The caller's parameters
 * override the add-on settings for the set and box filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Media;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using Newtonsoft.Json.Linq;
using Timer = System.Timers.Timer;
using MessageBox = System.Windows.MessageBox;
using Binding = System.Windows.Data.Binding;
using MjWpfForms.ZipCode;
using System.Text;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;
using System.Windows.Controls.Primitives;

namespace J3Main
{
    public partial class ProductFindWindow : Window, IFindWindow
    {
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Add-on flags are copied into fields here, and the rest of this method branches on
            // them. bool.Parse accepts only "True" or "False" in any letter case, so any other
            // stored text throws FormatException and stops the load.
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
            // int.Parse throws if the stored "상품등록순서" value is not numeric; a missing key gives 0.
            m_iSelectSort = int.Parse(m_cfgForm.GetValue("상품등록순서", "0"));
            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;
            // The search-limit control reads its own state from the same form configuration
            // object.
            searchLimitBox.Setting(m_cfgForm);

            // Customer-specific categories are used only when the option is on and
            // IsCustProdCateYN reports that the customer in m_parms.Ccode has categories of its
            // own. In every other case the combo lists all categories for office m_iOcode. The
            // saved selection, default "-1", is passed to Fill.
            if (m_bCustPCategoryView == true)
            {
                if (IsCustProdCateYN(m_parms.Ccode).Equals(true))
                {
                    FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData_CustPCategory(m_parms.Ccode, (int)m_parms.BizMode, m_iOcode), FillComboBoxUtil.TopItemType.ALL,
                                    m_cfgForm.GetValue("cmbProduct", "-1"));
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), FillComboBoxUtil.TopItemType.ALL,
                                        m_cfgForm.GetValue("cmbProduct", "-1"));
                }
            }
            else
            {
                FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), FillComboBoxUtil.TopItemType.ALL,
                                    m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            // Both maker combos get the same list but keep separate saved selections, under
            // "cmbMaker" and "cmbMaker_pos".
            FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL,
                                m_cfgForm.GetValue("cmbMaker", "-1"));
            FillComboBoxUtil.Fill(cmbMaker_pos, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL,
                                m_cfgForm.GetValue("cmbMaker_pos", "-1"));
            // The two category-group combos take a resource label as their top item instead of
            // TopItemType.ALL.
            FillComboBoxUtil.Fill(cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"),
                                Properties.Resources.Str02258, m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            FillComboBoxUtil.Fill(cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"),
                                Properties.Resources.Str02259, m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));

            Search_type = false;

            // The tree-view index and expander state must be restored before ExpanderTree runs,
            // which lays the tree out from them.
            cmbViewTree.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbViewTree", "0"));
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));
            
            ExpanderTree();

            // Stored flags are compared as exact text against "False". With a default of "False",
            // any other stored value, "True" included, falls to the checked branch; the same
            // pattern repeats below.
            if (m_cfgForm.GetValue("chkFixColumn", false.ToString()) == false.ToString())
            {
                chkFixColumn.IsChecked = false;
                SetFixColumn(false);
            }
            else
            {
                chkFixColumn.IsChecked = true;
                SetFixColumn(true);
            }

            // The selection-style options appear only for multi-select searches. When
            // chkShowRectangle is off, the grid selects cells and keeps its selection when
            // clicking outside the checkbox selector; when it is on, the grid selects whole rows
            // and clicking outside clears the selection.
            if (m_parms.IsAllowMultiSelect)
            {
                dck_ShowRectangle.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
                {
                    chkShowRectangle.IsChecked = false;
                    dataGrid1.SelectionMode = MultiSelectMode.Cell;
                    dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
                }
                else
                {
                    chkShowRectangle.IsChecked = true;
                    dataGrid1.SelectionMode = MultiSelectMode.Row;
                    dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
                }
                dpSelect.Visibility = Visibility.Visible;
            }
            else
            {
                dck_ShowRectangle.Visibility = Visibility.Collapsed;
                dpSelect.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonToolSmart)
            {
                // With the smart tool add-on, the tree shrinks to one row so the data-sum panel
                // below it can show.
                Grid.SetRowSpan(trvProt, 1);
                dplDataSum.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonShopManage)
            {
                // p_use is shown, and offered in the column chooser, only when the shop-management
                // add-on is on.
                dataGrid1.Columns.GetColumnByFieldName("p_use").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("p_use").ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("p_use").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("p_use").ShowInColumnChooser = false;
            }

            InitSpread();

            // Code fields are matched exactly (EQUAL) and free-text fields partially (LIKE). The
            // final true argument is the same for every field.
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);

            if (GVar.Auth.IsVisibleCustBuyInfo)
            {
                // The customer company-name search field is registered only for users allowed to
                // see customer buy information.
                m_FindSetupWindow.AddA("d.comp_name", Properties.Resources.Str02915, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            }

            {
                m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            }

            {
                m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            }

            // Ten user-defined fields, user_define1 to user_define10, are always registered. When
            // no name is configured, the label is the resource text plus the index, for example
            // Str01794 + "3" for field 3.
            for (int i = 1; i <= 10; i++)
            {
                string temp = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, "");
                if (temp != string.Empty)
                {
                    m_FindSetupWindow.AddA("a.user_define" + i, temp, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
                }
                else
                {
                    m_FindSetupWindow.AddA("a.user_define" + i, Properties.Resources.Str01794 + i, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
                }
            }
            
            m_FindSetupWindow.AddA("a.note", Properties.Resources.Str14203, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true); // 비고

            // Recent settings are loaded only after every field has been registered, and the
            // window becomes the owner of the find-setup dialog.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;

            // A user without buy-price permission cannot see the checkbox and has it forced to
            // checked. That keeps the buyprice column hidden further down, whatever the saved
            // setting says.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                chkBuypriceHide.Visibility = Visibility.Collapsed;
                chkBuypriceHide.IsChecked = true;
            }
            else
            {
                if (m_cfgForm.GetValue("chkBuypriceHide", false.ToString()) == false.ToString())
                {
                    chkBuypriceHide.IsChecked = false;
                }
                else
                {
                    chkBuypriceHide.IsChecked = true;
                }
            }

            // Customer buy columns are hidden for users without permission, on top of hiding the
            // search field above.
            if (!GVar.Auth.IsVisibleCustBuyInfo)
            {
                dataGrid1.SetColumnHidden("cust_buy_name", true);
                dataGrid1.SetColumnHidden("cust_buy_code_d", true);
            }

            // The default here is "True", so with no saved value the image pane is collapsed to
            // width 0. Unchecked gives it 150.
            if (m_cfgForm.GetValue("chkImageHide", true.ToString()) == false.ToString())
            {
                chkImageHide.IsChecked = false;
                cdf_image.Width = (GridLength)m_glc.ConvertFromString("150");
            }
            else
            {
                chkImageHide.IsChecked = true;
                cdf_image.Width = (GridLength)m_glc.ConvertFromString("0");
            }

            // The price pane also defaults to hidden. Showing it gives the grid 1* and the
            // fluctuation pane 0.7*, so with a 1700-pixel height the split is about 1000 to 700.
            // Hiding it sets the splitter and the pane to 0.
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

            // Set filters exist only with the set add-on. btnAddSet appears only with AddonMarsaYn
            // as well. chkSetExcept is shown and restored on both inner branches.
            if (m_bSetUseYn)
            {
                chkSetOnly.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == false.ToString())
                {
                    chkSetOnly.IsChecked = false;
                }
                else
                {
                    chkSetOnly.IsChecked = true;
                }

                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    btnAddSet.Visibility = Visibility.Visible;
                    chkSetExcept.Visibility = Visibility.Visible;

                    if (m_cfgForm.GetValue("chkSetExcept", false.ToString()) == false.ToString())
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
                    chkSetExcept.Visibility = Visibility.Visible;
                    if (m_cfgForm.GetValue("chkSetExcept", false.ToString()) == false.ToString())
                    {
                        chkSetExcept.IsChecked = false;
                    }
                    else
                    {
                        chkSetExcept.IsChecked = true;
                    }
                }
            }
            else
            {
                chkSetOnly.Visibility = Visibility.Collapsed;
                chkSetOnly.IsChecked = false;
                chkSetExcept.Visibility = Visibility.Collapsed;
                chkSetExcept.IsChecked = false;
            }

            // Runs after the add-on block on purpose: a caller that does not want set data hides
            // and clears both set checkboxes, even when the add-on is on.
            if (!m_parms.IsShowSetData)
            {
                chkSetOnly.IsChecked = false;
                chkSetOnly.Visibility = Visibility.Collapsed;
                chkSetExcept.Visibility = Visibility.Collapsed;
                chkSetExcept.IsChecked = false;
            }

            // Box filters follow the same pattern. A stored value counts as checked only when it
            // is exactly "True".
            if (m_bBoxUseYn)
            {
                chkBoxOnly.Visibility = Visibility.Visible;
                chkBoxOnly.IsChecked = m_cfgForm.GetValue("chkBoxOnly", false.ToString()) == true.ToString();
                chkBoxExcept.Visibility = Visibility.Visible;
                chkBoxExcept.IsChecked = m_cfgForm.GetValue("chkBoxExcept", false.ToString()) == true.ToString();
            }
            else
            {
                chkBoxOnly.IsChecked = false;
                chkBoxOnly.Visibility = Visibility.Collapsed;
                chkBoxExcept.IsChecked = false;
                chkBoxExcept.Visibility = Visibility.Collapsed;
            }

            // Caller parameters override the box add-on here in the same way.
            if (!m_parms.IsShowBoxData)
            {
                chkBoxOnly.IsChecked = false;
                chkBoxOnly.Visibility = Visibility.Collapsed;
                chkBoxExcept.IsChecked = false;
                chkBoxExcept.Visibility = Visibility.Collapsed;
            }

            // The trade-only filter is shown only when both PC trade-history options are on and a
            // customer code is set. Otherwise its XAML visibility is left as it is.
            if (m_bPreProduct && m_bAgoProduct && m_parms.Ccode != 0)
            {
                chkTradeOnly.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkTradeOnly", false.ToString()) == false.ToString())
                {
                    chkTradeOnly.IsChecked = false;
                }
                else
                {
                    chkTradeOnly.IsChecked = true;
                }
            }

            // Stock columns appear only when stock is not hidden and m_parms.Scode is nonzero. Box
            // and piece columns then follow GVar.IsBoxUse, and bowl follows GVar.IsBowlUse.
            if (m_cfgForm.GetValue("chkStockHide", false.ToString()) == false.ToString())
            {
                chkStockHide.IsChecked = false;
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

            // This step reads chkStockHide, so it must stay after the block above that sets it.
            // jqty_total is touched only with this add-on.
            if(GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                if (chkStockHide.IsChecked == true)
                {
                    dataGrid1.Columns["jqty_total"].Visible = false;
                }
                else
                {
                    dataGrid1.Columns["jqty_total"].Visible = true;
                }
            }

            // A parent window's setting wins. The window's own "재고0제외" value serves only as the
            // default when the parent has none.
            if (m_cfgForm_Parent != null)
            {
                if (m_cfgForm_Parent.GetValue("재고0제외", m_cfgForm.GetValue("재고0제외", false.ToString())) == false.ToString())
                {
                    chkViewZero.IsChecked = false;
                }
                else
                {
                    chkViewZero.IsChecked = true;
                }
            }
            else
            {
                if (m_cfgForm.GetValue("재고0제외", false.ToString()) == false.ToString())
                {
                    chkViewZero.IsChecked = false;
                }
                else
                {
                    chkViewZero.IsChecked = true;
                }
            }

            // The cast assumes IsChecked is not null. It holds here because every path above sets
            // the checkbox to true or false.
            dataGrid1.Columns["buyprice"].Visible = !(bool)chkBuypriceHide.IsChecked;
            txtFind.Text = m_parms.FindText;

            // Sort keys 0 to 3 are always present, and 4 and 5 are added only with the JejoPro
            // add-on. Because keys match list positions, the saved index selects the matching key.
            List<KeyValuePair<int, string>> orderBy = new List<KeyValuePair<int, string>>();
            orderBy.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909));
            orderBy.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00908));
            orderBy.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00901));
            orderBy.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str09131));
            if (GVar.ConfigDB.AddonJejoPro)
            {
                orderBy.Add(new KeyValuePair<int, string>(4, "상품구분코드순"));
                orderBy.Add(new KeyValuePair<int, string>(5, "상품구분코드역순"));
            }

            cmbOrderBy.ItemsSource = orderBy;
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", "0"));

            // Called once the sort combo is filled and the filter states are restored.
            WelrarioModeChange();

            // The B/L checkbox is restored only with this add-on and is otherwise left at its XAML
            // state.
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                if (m_cfgForm.GetValue("BL숨김", false.ToString()) == false.ToString())
                {
                    chkViewBL.IsChecked = false;
                }
                else
                {
                    chkViewBL.IsChecked = true;
                }
            }

            // The Excel button shows only when the window was opened for stock reporting.
            if (mIsStockReportYn)
            {
                btnExcel.Visibility = Visibility.Visible;
            }
            else
            {
                btnExcel.Visibility = Visibility.Collapsed;
            }

            // 검색창에서 BOM상품 조회 기능
            if (GVar.ConfigDB.AddonJejoPro)
            {
                chkBomShow.Visibility = Visibility.Visible;
                // The checkbox and m_parms.IsBomShow are set from the same saved value, so the
                // search parameters match the checkbox from the start.
                chkBomShow.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("chkBomShow", false.ToString()));
                m_parms.IsBomShow = Convert.ToBoolean(m_cfgForm.GetValue("chkBomShow", false.ToString()));
            }

            // 검색창에서 상품구분조회
            if (GVar.ConfigDB.AddonJejoPro)
            {
                dpProdType.Visibility = Visibility.Visible;
                // The product-type combo is filled with no top item and fully unselected, and then
                // only the saved types are reselected.
                FillComboBoxUtil.Fill(cmbProdType, ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
                cmbProdType.UnselectAllItems();

                // Saved product types are stored as a comma-separated list of codes, for example
                // "1,3".
                string productTypes = m_cfgForm.GetValue("제조관리_상품구분", string.Empty);
                string query = string.Empty;
                query = $@"SELECT code, name, color_code FROM product_type";

                DataTable types = GVar.Db.GetDataTable(query);
                if (types.Rows.Count > 0)
                {
                    // Each product type's code is matched as text against each saved entry. An
                    // empty saved value splits to one empty entry and matches nothing, so the
                    // combo gets an empty list. A code saved twice adds the row twice.
                    string[] pTypes = productTypes.Split(new string[] { "," }, StringSplitOptions.None);

                    // The clone copies the column layout without rows. Rows are added with code
                    // and name only, so color_code stays empty in these rows.
                    DataTable types_pcode = types.Clone();
                    for (int i = 0; i < types.Rows.Count; i++)
                    {
                        for (int j = 0; j < pTypes.Length; j++)
                        {
                            if (types.Rows[i]["code"].ToString() == pTypes[j].ToString())
                            {
                                types_pcode.Rows.Add(types.Rows[i]["code"].ToString()
                                                    , types.Rows[i]["name"].ToString()
                                                    );
                            }
                        }
                    }

                    // Codes are read back as int from the cloned column to form the EditValue
                    // list. With saved "1,3", for example, this gives [1, 3], and the combo
                    // reselects those two types.
                    List<int> list = types_pcode.AsEnumerable().Select(r => r.Field<int>("code")).ToList();
                    cmbProdType.EditValue = list;
                }

                // One trigger is added per product type to the existing cell style of the
                // type-name column. When a cell's Value equals the type name, the text foreground
                // is set to that type's colour.
                Style style = prod_type_name.CellStyle; // 상품구분색상.
                for (int i = 0; i < types.Rows.Count; i++)
                {
                    DataRow row = types.Rows[i];
                    DataTrigger triggerTERM = new DataTrigger();

                    Binding bindingObjectNORMAL = new Binding("Value");
                    bindingObjectNORMAL.Mode = BindingMode.OneWay;
                    triggerTERM.Binding = bindingObjectNORMAL;
                    triggerTERM.Value = row["name"];

                    // The int colour is split by BitConverter in machine byte order, and bytes 0
                    // to 3 become A, R, G, B. On a little-endian machine, 0x11223344 gives A=0x44,
                    // R=0x33, G=0x22, B=0x11.
                    byte[] bytes = BitConverter.GetBytes((int)row["color_code"]);
                    SolidColorBrush s = new SolidColorBrush(new Color { A = bytes[0], R = bytes[1], G = bytes[2], B = bytes[3] });

                    triggerTERM.Setters.Add(new Setter(TextBlock.ForegroundProperty, s));
                    style.Triggers.Add(triggerTERM);
                }
                // The style, with its new triggers, is assigned back to the column.
                prod_type_name.CellStyle = style;
            }
            // Applies only with this add-on, when the caller passed search text and the reset
            // option is saved. The category and both maker combos then go back to index 0, which
            // is the ALL item added by Fill.
            if(GVar.ConfigDB.AddonAskjay && txtFind.Text.Length > 0)
            {
                if(bool.Parse(m_cfgForm.GetValue("검색창_검색_시_검색조건_초기화", false.ToString())) == true)
                {
                    // m_bIsTxtFindChanging is true only while these three index changes run, and
                    // it is reset to false afterwards.
                    m_bIsTxtFindChanging = true;
                    cmbProduct.SelectedIndex = 0;
                    cmbMaker.SelectedIndex = 0;
                    cmbMaker_pos.SelectedIndex = 0;
                    m_bIsTxtFindChanging = false;
                }
            }
        }
    }
}
