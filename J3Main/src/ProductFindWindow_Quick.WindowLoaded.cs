/*
 * Window_Loaded prepares the quick product search window before first use, and every value it
 * touches comes from configuration, permissions or the caller's parameters. It first copies
 * database and PC options into m_b* fields, and later branches in the same method read those
 * fields. It then fills the category, maker and group combos, registers the fields for detailed
 * search in m_FindSetupWindow, and restores checkbox, column and panel state from m_cfgForm, where
 * saved values are strings compared against "True"/"False". Overrides from permissions and from
 * m_parms are applied after the saved values are restored, so they take precedence.
 */
using DevExpress.Xpf.Scheduler;
using DevExpress.XtraPrinting;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using static MjWpfForms.FindSetupWindow;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;
using DevExpress.Xpf.Printing;
using DevExpress.XtraEditors;
using System.Windows.Documents;
using Newtonsoft.Json.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.Configuration.Internal;
using MjWpfForms;
using ZXing;


namespace J3Main
{
    public partial class ProductFindWindow_Quick : Window, IFindWindow
    {
        #region 이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A "First" call hides the window and forces multi-select on. The multi-select block
            // further down therefore always shows the selection controls for this call type.
            if (m_parms.sCallType == "First")
            {
                this.Hide();
                m_parms.IsAllowMultiSelect = true;
            }

            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;

            // bool.Parse accepts only "True"/"False" text, in any letter case, and throws on
            // anything else. A stored option value outside that pair stops the load here.
            m_bCustProdView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", "False"));
            m_bCustPCategoryView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", "False"));
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            m_bPreProduct = bool.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품", "False"));
            m_bAgoProduct = bool.Parse(GVar.ConfigPC.GetValue("거래처예전거래상품", "False"));

            m_bStoreHouses = bool.Parse(GVar.ConfigPC.GetValue("상품검색시창고별재고", "False"));
            m_bMutilPrice = bool.Parse(GVar.ConfigPC.GetValue("상품검색시다중단가검색", "False"));
            m_bCustPriceNo = bool.Parse(GVar.ConfigPC.GetValue("상품검색시거래처별단가검색", "False"));

            // int.Parse throws on non-numeric text, so the saved registration-order value must be
            // a plain integer. It defaults to 0.
            m_iSelectSort = int.Parse(m_cfgForm.GetValue("상품등록순서", "0"));

            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;

            #region 2022.01.10 검색창_검색버튼_사용설정

            searchLimitBox.Setting(m_cfgForm);

            #endregion
         

            // Categories are limited to the customer's designated ones only when the per-customer
            // category option is on and the customer has such categories. In every other case the
            // full category list is loaded. The previously saved selection is passed in each case,
            // defaulting to "-1".
            if (m_bCustPCategoryView)
            {
                if (IsCustProdCateYN(m_parms.Ccode))
                {
                    FillComboBoxUtil.Fill(this.cmbProduct, ProductCategoryTable.GetFillComboBoxData_CustPCategory(m_parms.Ccode, (int)m_parms.BizMode, m_iOcode),
                        FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
                }
                else
                {
                    FillComboBoxUtil.Fill(this.cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, m_iOcode),
                        FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
                }

            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, m_iOcode),
                    FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            FillComboBoxUtil.Fill(this.cmbMaker, ProductMakerTable.GetFillComboBoxData(),
                FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker", "-1"));

            FillComboBoxUtil.Fill(this.cmbMaker_pos, ProductMakerTable.GetFillComboBoxData(),
                FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker_pos", "-1"));

            // These two group combos take a resource caption as their top item instead of a
            // TopItemType value. Their data sources differ only by the category table name passed
            // in.
            FillComboBoxUtil.Fill(this.cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            FillComboBoxUtil.Fill(this.cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));

            Search_type = false;


            // int.Parse is applied to the saved tree-view index, so a non-numeric saved value
            // throws.
            cmbViewTree.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbViewTree", "0"));

            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));
            ExpanderTree();

            // The saved text is compared with "False", so any stored value other than exactly
            // "False" counts as checked. The same pattern is used for most checkboxes below.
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

            // 다중, 단일 설정 적용
            if (m_parms.IsAllowMultiSelect == true)
            {
                // chkShowRectangle unchecked selects MultipleRow mode and keeps the selection when
                // clicking outside the checkbox selector. Checked selects Row mode and drops that
                // retention.
                dck_ShowRectangle.Visibility = Visibility.Visible;
                if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
                {
                    chkShowRectangle.IsChecked = false;
                    dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
                    this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
                }
                else
                {
                    chkShowRectangle.IsChecked = true;
                    dataGrid1.SelectionMode = MultiSelectMode.Row;
                    this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
                }
                dpSelect.Visibility = Visibility.Visible;
            }
            else
            {
                // In single-select mode both the rectangle option and the select panel are hidden,
                // so their saved state is not restored.
                dck_ShowRectangle.Visibility = Visibility.Collapsed;
                dpSelect.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonToolSmart == true)
            {
                // With the smart-tool addon the tree is shortened to one row, and the data-sum
                // panel is shown.
                Grid.SetRowSpan(trvProt, 1);
                dplDataSum.Visibility = Visibility.Visible;
            }

            if (!GVar.ConfigDB.AddonShopManage)
            {
                // The p_use column and its column-chooser entry are shown only when the
                // shop-management addon is on. Otherwise users cannot bring the column back from
                // the chooser either.
                dataGrid1.Columns.GetColumnByFieldName("p_use").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("p_use").ShowInColumnChooser = false;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("p_use").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("p_use").ShowInColumnChooser = true;
            }


            #region 상세검색

            // Detailed-search fields are registered with a table-alias-prefixed field name, a
            // caption and an operator. Code, barcode and user-defined fields use EQUAL with the
            // extra flag, while name, norm, remarks and note use LIKE.
            InitSpread();

            m_FindSetupWindow.AddA($"a.{"code1"}", Properties.Resources.Str00081, OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA($"a.{"code2"}", Properties.Resources.Str00085, OperatorType.EQUAL, true);

            m_FindSetupWindow.AddA($"a.{"name"}", Properties.Resources.Str00086, OperatorType.LIKE);

            m_FindSetupWindow.AddA($"a.{"norm"}", Properties.Resources.Str00083, OperatorType.LIKE);

            m_FindSetupWindow.AddA($"a.{"remarks"}", Properties.Resources.Str00126, OperatorType.LIKE);

            // The customer-buy company field is registered only when the user may see customer
            // purchase info. This matches the column hiding further down.
            if (GVar.Auth.IsVisibleCustBuyInfo)
                m_FindSetupWindow.AddA($"d.{"comp_name"}", Properties.Resources.Str02915, OperatorType.EQUAL, true);

            m_FindSetupWindow.AddA($"a.{"pce_bcode1"}", Properties.Resources.Str02921, OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA($"a.{"pce_bcode2"}", Properties.Resources.Str01344, OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA($"a.{"pce_bcode3"}", Properties.Resources.Str01345, OperatorType.EQUAL, true);

            m_FindSetupWindow.AddA($"a.{"box_bcode1"}", Properties.Resources.Str01346, OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA($"a.{"box_bcode2"}", Properties.Resources.Str01347, OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA($"a.{"box_bcode3"}", Properties.Resources.Str01348, OperatorType.EQUAL, true);

            // Ten user-defined fields are always registered. The caption is the configured name
            // when one is set; otherwise it is the resource text followed by the index. For i = 3
            // with no configured name, the caption is the resource string with "3" appended.
            for (int i = 1; i <= 10; i++)
            {
                var value = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i, "");

                if (value != string.Empty)
                {
                    m_FindSetupWindow.AddA($"a.user_define{i}", value, OperatorType.EQUAL, true);
                }
                else
                {
                    m_FindSetupWindow.AddA($"a.user_define{i}", Properties.Resources.Str01794 + i, OperatorType.EQUAL, true);
                }
            }

            m_FindSetupWindow.AddA(field: "a.note", caption: Properties.Resources.Str14203, op: OperatorType.LIKE);

            // Recent detailed-search settings are loaded only after the field list above is
            // complete.
            m_FindSetupWindow.LoadRecentSetting();

            m_FindSetupWindow.Owner = this;

            #endregion

            // Without permission to see buy prices, the hide checkbox is forced checked and
            // hidden, so the saved preference cannot override it. The buyprice column visibility
            // set later reads this checkbox.
            if (GVar.Auth.IsShowBuyPrice == false)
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

            if (GVar.Auth.IsVisibleCustBuyInfo == false)
            {
                dataGrid1.SetColumnHidden("cust_buy_name", true);
                dataGrid1.SetColumnHidden("cust_buy_code_d", true);
            }
      

            #region 미리보기창
            // This lookup defaults to "True", so with no saved value the image preview is hidden
            // (width 0). It becomes 150 wide only when the saved text is exactly "False".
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
            // This lookup also defaults to "True". The price-fluctuation panel and its splitter
            // therefore collapse to 0 unless "False" was saved, in which case the grid takes 1*
            // and the panel 0.7* of the remaining height.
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



            #endregion
            // Set-product filters appear only with the set addon. chkSetExcept is shown and
            // restored in both inner branches, and only btnAddSet depends on the extra addon.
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


            // This check must run after the addon block: a caller that excludes set data hides and
            // clears both set filters even when the addon showed them.
            if (!m_parms.IsShowSetData)
            {
                chkSetOnly.IsChecked = false;
                chkSetOnly.Visibility = Visibility.Collapsed;
                chkSetExcept.IsChecked = false;
                chkSetExcept.Visibility = Visibility.Collapsed;
            }

            if (m_bBoxUseYn)
            {
                chkBoxOnly.Visibility = Visibility.Visible;
                // Here a box checkbox is checked only when the saved text is exactly "True", the
                // reverse of the "False" comparison used elsewhere. Unrecognised values therefore
                // leave it unchecked.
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

            // As with the set filters, this caller override runs last and clears the box filters
            // regardless of the addon.
            if (!m_parms.IsShowBoxData)
            {
                chkBoxOnly.IsChecked = false;
                chkBoxOnly.Visibility = Visibility.Collapsed;
                chkBoxExcept.IsChecked = false;
                chkBoxExcept.Visibility = Visibility.Collapsed;
            }

            // The trade-only filter needs both trade-history options and a nonzero customer code.
            // Otherwise its visibility and check state are left as they are.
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

            // Stock columns are hidden when stock hiding is saved, or when no warehouse code (0)
            // was passed. With a warehouse, jqty is shown; box_jqty and piece_jqty follow the box
            // setting, and bowl_jqty follows the bowl setting.
            if (m_cfgForm.GetValue("chkStockHide", false.ToString()) == false.ToString())
            {
                chkStockHide.IsChecked = false;
                if (this.m_parms.Scode == 0)
                {  //창고가 값이 없으면 숨김....
                    this.dataGrid1.Columns["jqty"].Visible = false;
                    this.dataGrid1.Columns["box_jqty"].Visible = false;
                    this.dataGrid1.Columns["bowl_jqty"].Visible = false;
                    this.dataGrid1.Columns["piece_jqty"].Visible = false;
                }
                else
                {
                    this.dataGrid1.Columns["jqty"].Visible = true;
                    this.dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                    this.dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                    this.dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;
                }
            }
            else
            {
                chkStockHide.IsChecked = true;
                this.dataGrid1.Columns["jqty"].Visible = false;
                this.dataGrid1.Columns["box_jqty"].Visible = false;
                this.dataGrid1.Columns["bowl_jqty"].Visible = false;
                this.dataGrid1.Columns["piece_jqty"].Visible = false;
            }

            // With this addon, the total-stock column simply mirrors the stock-hide checkbox
            // chosen above, so it must run after that block.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                if (chkStockHide.IsChecked == true)
                    this.dataGrid1.Columns["jqty_total"].Visible = false;
                else
                    this.dataGrid1.Columns["jqty_total"].Visible = true;
            }

            if (m_cfgForm_Parent != null)
            {
                // The parent form's saved value wins, falling back to this form's value and then
                // to "False". If the parent has no key and this form saved "True", zero-stock rows
                // are excluded.
                string value = m_cfgForm_Parent.GetValue("재고0제외", m_cfgForm.GetValue("재고0제외", false.ToString()));
                if (value == false.ToString())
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

            // This runs after the permission block, so a user without buy-price rights always gets
            // the column hidden, because that checkbox was forced checked.
            this.dataGrid1.Columns["buyprice"].Visible = !chkBuypriceHide.IsChecked.GetValueOrDefault();

            txtFind.Text = m_parms.FindText;

            // Keys equal list positions (0 to 4, plus 5 and 6 with the manufacturing addon). The
            // saved "정렬기준" value restored as SelectedIndex therefore selects the entry with that
            // key.
            List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();
            items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909));
            items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00908));
            items.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00901));
            items.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str09131));
            items.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str13039));

            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                items.Add(new KeyValuePair<int, string>(5, "상품구분코드순"));
                items.Add(new KeyValuePair<int, string>(6, "상품구분코드역순"));
            }

            cmbOrderBy.ItemsSource = items;
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", 0.ToString()));

            WelrarioModeChange();

            // BL숨김
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                // The BL-hide checkbox is restored only with its addon; without it the checkbox is
                // not touched.
                if (m_cfgForm.GetValue("BL숨김", false.ToString()) == false.ToString())
                {
                    chkViewBL.IsChecked = false;
                }
                else
                {
                    chkViewBL.IsChecked = true;
                }
            }

            // 상품구분
            if (GVar.ConfigDB.AddonJejoPro)
            {
                col_prod_type_name.ShowInColumnChooser = true;
                dpProdType.Visibility = Visibility.Visible;

                // The product-type combo has no top item, and everything is unselected before the
                // saved selection is reapplied.
                FillComboBoxUtil.Fill(cmbProdType, ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
                cmbProdType.UnselectAllItems();

                var cfg = m_cfgForm.GetValue("제조관리_상품구분", string.Empty);
                string sql = string.Empty;

                // product_type is read separately here because its code, name and color_code
                // columns drive both the restored selection and the cell colors below.
                sql = @"SELECT code, name, color_code FROM product_type";

                DataTable dataTable = GVar.Db.GetDataTable(sql);
                if (dataTable.Rows.Count > 0)
                {
                    // The saved setting is a comma-separated list of codes. Each product_type row
                    // whose code matches an entry is copied, with code and name only, into a clone
                    // of the table. An empty setting splits into one empty string, matches
                    // nothing, and yields an empty selection.
                    string[] codeStringArray = cfg.Split(',');

                    DataTable filteredTable = dataTable.Clone();

                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        for (int j = 0; j < codeStringArray.Length; j++)
                        {
                            if (dataTable.Rows[i]["code"].ToString() == codeStringArray[j].ToString())
                            {
                                filteredTable.Rows.Add(dataTable.Rows[i]["code"].ToString(), dataTable.Rows[i]["name"].ToString());
                            }

                        }
                    }

                    // The filtered codes are read back as ints through the cloned column type, and
                    // the list becomes the combo's EditValue. This restores the multi-selection in
                    // table row order, not in saved order.
                    var codeArray = filteredTable.AsEnumerable().Select(r => r.Field<int>("code")).ToList();

                    cmbProdType.EditValue = codeArray;
                }

                // 상품구분에 따른 스타일
                var style = col_prod_type_name.CellStyle;

                // One DataTrigger is added per product type. When a cell's Value equals the type
                // name, its text foreground becomes that type's color.
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    var item = dataTable.Rows[i];

                    DataTrigger trigger0 = new DataTrigger()
                    {
                        Binding = new Binding("Value") { Mode = BindingMode.OneWay },
                        Value = item["name"]
                    };

                    // The four bytes of the integer color_code, in BitConverter's machine byte
                    // order, are assigned to A, R, G and B in that sequence.
                    byte[] bytes = BitConverter.GetBytes((int)item["color_code"]);
                    SolidColorBrush solidColorBrush = new SolidColorBrush(new System.Windows.Media.Color() { A = bytes[0], R = bytes[1], G = bytes[2], B = bytes[3] });

                    trigger0.Setters.Add(new Setter(TextBlock.ForegroundProperty, solidColorBrush));

                    style.Triggers.Add(trigger0);
                }

                // The style taken from the column is modified in place and assigned back so the
                // column uses the new triggers.
                col_prod_type_name.CellStyle = style;
            }

            // With this addon, when a find text was passed in and the reset-on-search setting is
            // on, the three combos are moved to their first entry. m_bIsTxtFindChanging is set to
            // true only while these assignments run.
            if (GVar.ConfigDB.AddonAskjay && txtFind.Text.Length > 0)
            {
                if (bool.Parse(m_cfgForm.GetValue("검색창_검색_시_검색조건_초기화", false.ToString())))
                {
                    m_bIsTxtFindChanging = true;

                    cmbProduct.SelectedIndex = 0;
                    cmbMaker.SelectedIndex = 0;
                    cmbMaker_pos.SelectedIndex = 0;

                    m_bIsTxtFindChanging = false;
                }
            }
        }

        #endregion
    }
}
