/*
 * Initializes the quick product search window when it loads, before any search runs. Settings come
 * from three places: shared database options and addon flags, per-PC options, and the form's own
 * saved configuration, with optional parent-form settings taking precedence for one of them. These
 * settings fill the category and maker combo boxes and register the searchable fields with the
 * find-setup window. They also restore checkbox states and decide which grid columns and filter
 * controls are shown. The order of the blocks matters because later blocks override earlier ones,
 * such as the caller's set and box flags hiding controls that the addon checks made visible.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Documents;
using System.Speech.Synthesis;

using MjLib;
using MjLib.DB;

using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Editors;

namespace J3Main
{
    public partial class ProductInformalFindWindow_Quick : IFindWindow
    {
        private void Window_Loaded ( object sender, RoutedEventArgs e)
        {
            // A "First" call hides the window and forces multi-select on; this must happen before
            // the multi-select block below reads IsAllowMultiSelect.
            if (this.m_parms.sCallType == "First")
            {
                this.Hide();
                this.m_parms.IsAllowMultiSelect = true;
            }

            // The set and box addon flags are kept in fields because the checkbox blocks further
            // down decide visibility from them.
            this.m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            this.m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;
            // Boolean.Parse accepts only "True" or "False" (case-insensitive, surrounding
            // whitespace ignored), so any other stored text throws FormatException and aborts the
            // rest of the load.
            this.m_bCustProdView = Boolean.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", "False"));
            this.m_bCustPCategoryView = Boolean.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", "False"));
            this.m_bOfficeProdView = Boolean.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            this.m_bOfficePCategoryView = Boolean.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            // These options come from the per-PC configuration, unlike the block above which reads
            // the shared database configuration.
            this.m_bPreProduct = Boolean.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품", "False"));
            this.m_bAgoProduct = Boolean.Parse(GVar.ConfigPC.GetValue("거래처예전거래상품", "False"));
            this.m_bStoreHouses = Boolean.Parse(GVar.ConfigPC.GetValue("상품검색시창고별재고", "False"));
            this.m_bMutilPrice = Boolean.Parse(GVar.ConfigPC.GetValue("상품검색시다중단가검색", "False"));
            this.m_bCustPriceNo = Boolean.Parse(GVar.ConfigPC.GetValue("상품검색시거래처별단가검색", "False"));
            // Int32.Parse throws if the saved value is not a whole number, so an edited or
            // corrupted setting stops the load here.
            this.m_iSelectSort = Int32.Parse(this.m_cfgForm.GetValue("상품등록순서", "0"));

            this.m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;

            this.searchLimitBox.Setting(this.m_cfgForm);

            // Customer-specific categories are used only when the option is on and the current
            // customer actually has such categories; in every other case the full category list
            // for m_iOcode is loaded.
            if (this.m_bCustPCategoryView == true)
            {
                if (IsCustProdCateYN(m_parms.Ccode) == true)
                {
                    FillComboBoxUtil.Fill(this.cmbProduct, ProductCategoryTable.GetFillComboBoxData_CustPCategory(m_parms.Ccode, (int)m_parms.BizMode, m_iOcode), FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbProduct", "-1"));
                }
                else
                {
                    FillComboBoxUtil.Fill(this.cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbProduct", "-1"));
                }
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbProduct", "-1"));
            }
            // Each combo is restored to its saved value, with "-1" as the default when nothing was
            // saved.
            FillComboBoxUtil.Fill(this.cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbMaker", "-1"));
            FillComboBoxUtil.Fill(this.cmbMaker_pos, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue("cmbMaker_pos", "-1"));
            FillComboBoxUtil.Fill(this.cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, this.m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            FillComboBoxUtil.Fill(this.cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, this.m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));

            // Saved checkbox states are strings from bool.ToString(), compared exactly against
            // "False"; any other stored text, even "false", counts as checked here.
            if (this.m_cfgForm.GetValue("chkFixColumn", false.ToString()) == false.ToString())
            {
                this.chkFixColumn.IsChecked = false;
                this.SetFixColumn(false);
            }
            else
            {
                this.chkFixColumn.IsChecked = true;
                this.SetFixColumn(true);
            }

            // In multi-select mode an unchecked chkShowRectangle gives MultipleRow selection that
            // survives clicks outside the checkbox selector, while a checked one gives plain Row
            // selection that does not.
            if (this.m_parms.IsAllowMultiSelect == true)
            {
                this.dck_ShowRectangle.Visibility = Visibility.Visible;
                if (this.m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
                {
                    this.chkShowRectangle.IsChecked = false;
                    this.dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
                    this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
                }
                else
                {
                    this.chkShowRectangle.IsChecked = true;
                    this.dataGrid1.SelectionMode = MultiSelectMode.Row;
                    this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
                }

                this.dpSelect.Visibility = Visibility.Visible;
            }
            else
            {
                this.dck_ShowRectangle.Visibility = Visibility.Collapsed;
                this.dpSelect.Visibility = Visibility.Collapsed;
            }

            // The column visibility settings further down are applied after this call and address
            // dataGrid1 columns by field name.
            InitSpread();

            // Each search field is registered with its query expression, a display label and a
            // LIKE operator; every registration here passes true as the last argument.
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);
            // The buyer company field is searchable only with permission to see customer buy
            // information, matching the buyer columns hidden further down when that permission is
            // missing.
            if (GVar.Auth.IsVisibleCustBuyInfo == true)
            {
                m_FindSetupWindow.AddA("d.comp_name", Properties.Resources.Str02915, FindSetupWindow.OperatorType.LIKE, true);
            }
            m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, FindSetupWindow.OperatorType.LIKE, true);

            // Ten user-defined fields are registered in a loop. A label configured in the database
            // is used when present; otherwise the resource text plus the index is used, so field 3
            // with no configured name is labelled Str01794 + "3".
            for (int i = 1; i <= 10; i++)
            {
                string value = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");

                if (value != string.Empty)
                {
                    this.m_FindSetupWindow.AddA("a.user_define" + i, value, FindSetupWindow.OperatorType.LIKE, true);
                }
                else
                {
                    this.m_FindSetupWindow.AddA("a.user_define" + i, Properties.Resources.Str01794 + i, FindSetupWindow.OperatorType.LIKE, true);
                }
            }

            this.m_FindSetupWindow.AddA("a.note", Properties.Resources.Str14203, FindSetupWindow.OperatorType.LIKE, true);
            // Recent settings are loaded only after every field has been added, and the window's
            // owner is set last.
            this.m_FindSetupWindow.LoadRecentSetting();
            this.m_FindSetupWindow.Owner = this;

            // Without buy-price permission the checkbox is hidden but left checked, so the
            // buy-price column visibility set further down ends up hidden whatever was saved.
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                this.chkBuypriceHide.Visibility = Visibility.Collapsed;
                this.chkBuypriceHide.IsChecked = true;
            }
            else
            {
                if (this.m_cfgForm.GetValue("chkBuypriceHide", false.ToString()) == false.ToString())
                {
                    this.chkBuypriceHide.IsChecked = false;
                }
                else
                {
                    this.chkBuypriceHide.IsChecked = true;
                }
            }

            if (GVar.Auth.IsVisibleCustBuyInfo == false)
            {
                dataGrid1.SetColumnHidden("cust_buy_name", true);
                dataGrid1.SetColumnHidden("cust_buy_code_d", true);
            }

            // With the set addon on, the set-only checkbox is shown and its saved state restored.
            // The Marsa addon flag decides only whether the add-set button appears.
            if (m_bSetUseYn == true)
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

                if (GVar.ConfigDB.AddonMarsaYn == true)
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
                    // With or without the Brameza addon, the set-exclude checkbox is shown and
                    // restored the same way. Only the add-set button depends on that addon.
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
                // With the set addon off, both set checkboxes are hidden and unchecked, so a saved
                // checked state cannot filter the search.
                chkSetOnly.Visibility = Visibility.Collapsed;
                chkSetOnly.IsChecked = false;
                chkSetExcept.Visibility = Visibility.Collapsed;
                chkSetExcept.IsChecked = false;
            }

            // The caller's flag is applied after the addon block and overrides it, hiding and
            // clearing both set checkboxes even when the addon is on.
            if (this.m_parms.IsShowSetData == false)
            {
                this.chkSetOnly.IsChecked = false;
                this.chkSetOnly.Visibility = Visibility.Collapsed;
                this.chkSetExcept.Visibility = Visibility.Collapsed;
                this.chkSetExcept.IsChecked = false;
            }

            if (this.m_bBoxUseYn == true)
            {
                this.chkBoxOnly.Visibility = Visibility.Visible;
                // Unlike the other checkboxes, these are checked only when the stored text equals
                // "True" exactly; any other value leaves them unchecked.
                this.chkBoxOnly.IsChecked = this.m_cfgForm.GetValue("chkBoxOnly", false.ToString()) == true.ToString();

                this.chkBoxExcept.Visibility = Visibility.Visible;
                this.chkBoxExcept.IsChecked = this.m_cfgForm.GetValue("chkBoxExcept", false.ToString()) == true.ToString();
            }
            else
            {
                this.chkBoxOnly.IsChecked = false;
                this.chkBoxOnly.Visibility = Visibility.Collapsed;
                this.chkBoxExcept.IsChecked = false;
                this.chkBoxExcept.Visibility = Visibility.Collapsed;
            }

            // As with the set flag, the caller's box flag overrides the addon-driven state above,
            // so the two blocks must stay in this order.
            if (this.m_parms.IsShowBoxData == false)
            {
                this.chkBoxOnly.IsChecked = false;
                this.chkBoxOnly.Visibility = Visibility.Collapsed;
                this.chkBoxExcept.IsChecked = false;
                this.chkBoxExcept.Visibility = Visibility.Collapsed;
            }

            // The trade-only checkbox appears only when both per-PC trade options are on and a
            // customer code is given. Otherwise neither its visibility nor its checked state is
            // changed here.
            if (this.m_bPreProduct == true && this.m_bAgoProduct == true && this.m_parms.Ccode != 0)
            {
                this.chkTradeOnly.Visibility = Visibility.Visible;

                if (this.m_cfgForm.GetValue("chkTradeOnly", false.ToString()) == false.ToString())
                {
                    this.chkTradeOnly.IsChecked = false;
                }
                else
                {
                    this.chkTradeOnly.IsChecked = true;
                }
            }

            // Stock columns show only when stock is not hidden and a storehouse code is given
            // (Scode not 0). In that case jqty always shows, box and piece quantities follow
            // IsBoxUse, and bowl quantity follows IsBowlUse.
            if (this.m_cfgForm.GetValue("chkStockHide", false.ToString()) == false.ToString())
            {
                this.chkStockHide.IsChecked = false;

                if (this.m_parms.Scode == 0)
                {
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
                this.chkStockHide.IsChecked = true;
                this.dataGrid1.Columns["jqty"].Visible = false;
                this.dataGrid1.Columns["box_jqty"].Visible = false;
                this.dataGrid1.Columns["bowl_jqty"].Visible = false;
                this.dataGrid1.Columns["piece_jqty"].Visible = false;
            }

            // The total stock column follows the stock-hide checkbox as set just above, so this
            // block has to come after it.
            if(GVar.ConfigDB.AddonZalletra563Yn)
            {
                if(this.chkStockHide.IsChecked == true)
                {
                    this.dataGrid1.Columns["jqty_total"].Visible = false;
                }
                else
                {
                    this.dataGrid1.Columns["jqty_total"].Visible = true;
                }
            }

            if (this.m_cfgForm_Parent != null)
            {
                // The parent form's saved value wins when present; the window's own saved value is
                // passed only as the fallback default.
                string bViewZero = this.m_cfgForm_Parent.GetValue("재고0제외", this.m_cfgForm.GetValue("재고0제외", false.ToString()));
                if (bViewZero == false.ToString())
                {
                    this.chkViewZero.IsChecked = false;
                }
                else
                {
                    this.chkViewZero.IsChecked = true;
                }
            }
            else
            {
                if (this.m_cfgForm.GetValue("재고0제외", false.ToString()) == false.ToString())
                {
                    this.chkViewZero.IsChecked = false;
                }
                else
                {
                    this.chkViewZero.IsChecked = true;
                }
            }

            // IsChecked is nullable, so the column is shown when the checkbox is either unchecked
            // or indeterminate (null).
            dataGrid1.Columns["buyprice"].Visible = (chkBuypriceHide.IsChecked != true);

            this.txtFind.Text = this.m_parms.FindText;

            // The SelectedIndex restored below is a list position; it equals the item key only
            // because the items are added in key order 0, 1, 2, 3, then 4 and 5.
            List<KeyValuePair<int, string>> orderList = new List<KeyValuePair<int, string>>();
            orderList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909));
            orderList.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00908));
            orderList.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00901));
            orderList.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str09131));

            // The two product-type sort orders exist only with the JejoPro addon, so a saved index
            // of 4 or 5 refers to items present only when that addon is on.
            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                orderList.Add(new KeyValuePair<int, string>(4, "상품구분코드순"));
                orderList.Add(new KeyValuePair<int, string>(5, "상품구분코드역순"));
            }

            this.cmbOrderBy.ItemsSource = orderList;
            this.cmbOrderBy.SelectedIndex = Int32.Parse(this.m_cfgForm.GetValue("정렬기준", "0"));

            this.WelrarioModeChange();

            // The BL checkbox is restored only under this addon; otherwise its checked state is
            // left as it is.
            if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
                if (this.m_cfgForm.GetValue("BL숨김", false.ToString()) == false.ToString())
                {
                    this.chkViewBL.IsChecked = false;
                }
                else
                {
                    this.chkViewBL.IsChecked = true;
                }
            }

            // With JejoPro, the product-type column becomes available in the column chooser and
            // the filter panel appears. The type combo is filled without a top item and cleared,
            // and is then reselected from the saved comma-separated codes.
            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                this.col_prod_type_name.ShowInColumnChooser = true;
                this.dpProdType.Visibility = Visibility.Visible;

                FillComboBoxUtil.Fill(this.cmbProdType, ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
                this.cmbProdType.UnselectAllItems();

                string prodTypeCodes = m_cfgForm.GetValue("제조관리_상품구분", string.Empty);

                string getCodeQuery = string.Empty;
                getCodeQuery = "SELECT code, name, color_code FROM product_type";

                DataTable getProdTypeNameDt = GVar.Db.GetDataTable(getCodeQuery, true, false);

                // With no product types, the combo stays unselected and the colouring loop below
                // adds no triggers.
                if (getProdTypeNameDt.Rows.Count > 0)
                {
                    // Split on an empty saved string yields one empty element that matches no
                    // code, so nothing gets selected. A code repeated in the saved string adds its
                    // row twice.
                    string[] arryProTypes = prodTypeCodes.Split(',');

                    // Clone copies only the table's columns, not its rows, so matched rows are
                    // added one by one.
                    DataTable filterProdTypeDt = getProdTypeNameDt.Clone();

                    for (int i = 0; i < getProdTypeNameDt.Rows.Count; i++)
                    {
                        for (int j = 0; j < arryProTypes.Length; j++)
                        {
                            if (getProdTypeNameDt.Rows[i]["code"].ToString() == arryProTypes[j].ToString())
                            {
                                filterProdTypeDt.Rows.Add(getProdTypeNameDt.Rows[i]["code"].ToString(), getProdTypeNameDt.Rows[i]["name"].ToString());
                            }
                        }
                    }

                    // The matched codes become the combo's EditValue, which selects those product
                    // types in the checked combo.
                    List<int> findUsedProTypes = filterProdTypeDt.AsEnumerable().Select(r => r.Field<int>("code")).ToList();
                    this.cmbProdType.EditValue = findUsedProTypes;
                }

                // The column's existing cell style is extended in place, so it must already have a
                // CellStyle. Each product type adds a trigger that colours the cell text when the
                // cell value equals that type's name.
                var prodTypeCellStyle = this.col_prod_type_name.CellStyle;

                for (int i = 0; i < getProdTypeNameDt.Rows.Count; i++)
                {
                    DataRow dr = getProdTypeNameDt.Rows[i];

                    DataTrigger trigger1 = new DataTrigger();
                    trigger1.Binding = new Binding("Value") { Mode = BindingMode.OneWay };
                    trigger1.Value = dr["name"];

                    // The stored integer's bytes are used as A, R, G, B in BitConverter order. On
                    // a little-endian machine 0x11223344 gives bytes 44, 33, 22, 11, so alpha is
                    // 0x44, red 0x33, green 0x22 and blue 0x11.
                    Byte[] btePrdGrpColorCode = BitConverter.GetBytes((int)dr["color_code"]);

                    SolidColorBrush foreColor = new SolidColorBrush(Color.FromArgb(btePrdGrpColorCode[0], btePrdGrpColorCode[1], btePrdGrpColorCode[2], btePrdGrpColorCode[3]));
                    trigger1.Setters.Add(new Setter(TextBlock.ForegroundProperty, foreColor));

                    prodTypeCellStyle.Triggers.Add(trigger1);
                }

                // The modified style is assigned back to the column after all triggers have been
                // added.
                this.col_prod_type_name.CellStyle = prodTypeCellStyle;
            }

            // Under this addon, when the window opens with search text and the saved option is on,
            // the category and both maker combos are reset to their first item.
            // m_bIsTxtFindChanging is set for the three resets and cleared afterwards.
            if (GVar.ConfigDB.AddonAskjay)
            {
                if (this.txtFind.Text.Length > 0)
                {
                    if (bool.Parse(this.m_cfgForm.GetValue("검색창_검색_시_검색조건_초기화", false.ToString())))
                    {
                        this.m_bIsTxtFindChanging = true;

                        this.cmbProduct.SelectedIndex = 0;
                        this.cmbMaker.SelectedIndex = 0;
                        this.cmbMaker_pos.SelectedIndex = 0;

                        this.m_bIsTxtFindChanging = false;
                    }
                }                
            }
            
        }
    }
}
