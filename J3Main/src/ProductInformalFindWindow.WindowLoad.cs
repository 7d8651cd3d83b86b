/*
 * Sets up the informal product search window when it loads, from database-wide settings
 * (GVar.ConfigDB), PC settings (GVar.ConfigPC), the form's saved settings (m_cfgForm) and the call
 * parameters (m_parms). It reads those flags into fields, fills the filter combo boxes and
 * registers search fields with m_FindSetupWindow. It then sets each checkbox, grid column and
 * button from permissions, add-on switches and stored values. Later steps depend on earlier ones:
 * the buyprice and jqty_total columns follow checkboxes set above them, and the m_parms set and
 * box limits override the add-on choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Data;
using System.Windows.Media;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using System.Media;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System.Configuration;
using System.Windows.Interop;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class ProductInformalFindWindow : Window, IFindWindow
    {
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Add-on switches come straight from the database configuration, while the flags below
            // are stored strings that bool.Parse turns into values; a stored value other than
            // "True" or "False" (case-insensitive, surrounding spaces allowed) makes bool.Parse
            // throw and stops the load.
            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;

            m_bCustProdView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품만검색", "False"));
            m_bCustPCategoryView = bool.Parse(GVar.ConfigDB.GetValue("거래처별지정상품소분류만검색", "False"));

            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            // These two flags come from the PC configuration, not the database one, so they can
            // differ between machines sharing one database.
            m_bPreProduct = bool.Parse(GVar.ConfigPC.GetValue("거래처직전거래상품", "False"));
            m_bAgoProduct = bool.Parse(GVar.ConfigPC.GetValue("거래처예전거래상품", "False"));

            m_bStoreHouses = bool.Parse(GVar.ConfigPC.GetValue("상품검색시창고별재고", "False"));
            m_bMutilPrice = bool.Parse(GVar.ConfigPC.GetValue("상품검색시다중단가검색", "False"));
            m_bCustPriceNo = bool.Parse(GVar.ConfigPC.GetValue("상품검색시거래처별단가검색", "False"));

            // int.Parse throws if the stored value is not an integer; the default "0" is used only
            // when the key is absent.
            m_iSelectSort = int.Parse(m_cfgForm.GetValue("상품등록순서", "0"));

            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;

            searchLimitBox.Setting(m_cfgForm);

            // The category combo is limited to the customer's assigned categories only when the
            // option is on and IsCustProdCateYN confirms the customer m_parms.Ccode has such
            // assignments. Every other case falls back to the full category list, so the two
            // fallback calls are identical.
            if (m_bCustPCategoryView)
            {
                if (IsCustProdCateYN(m_parms.Ccode))
                {
                    FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData_CustPCategory(m_parms.Ccode, (int)m_parms.BizMode, m_iOcode), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
                }
            }
            else
            {
                FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            // Each Fill call restores the last selection saved under the control's own name, with
            // "-1" as the default when nothing was saved.
            FillComboBoxUtil.Fill(cmbMaker, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker", "-1"));
            FillComboBoxUtil.Fill(cmbMaker_pos, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbMaker_pos", "-1"));
            // Unlike the calls above, these two pass a resource string as the top item in place of
            // TopItemType.ALL.
            FillComboBoxUtil.Fill(cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            FillComboBoxUtil.Fill(cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));

            // 고정보기 셋팅
            if (m_cfgForm.GetValue("chkFixColumn", false.ToString()) == false.ToString())
            {
                chkFixColumn.IsChecked = false;
                // SetFixColumn always receives the same value just put into the checkbox, keeping
                // the grid in step with it from the start.
                SetFixColumn(false);
            }
            else
            {
                chkFixColumn.IsChecked = true;
                SetFixColumn(true);
            }

            // The rectangle option and dpSelect are shown only when the caller allows multiple
            // selection; otherwise both are hidden and the grid's selection mode is left as it is.
            if (m_parms.IsAllowMultiSelect)
            {
                dck_ShowRectangle.Visibility = System.Windows.Visibility.Visible;

                // Unchecked gives cell-based multi-selection that keeps the selection when
                // clicking outside the checkbox selector; checked gives whole-row selection that
                // does not.
                if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
                {
                    chkShowRectangle.IsChecked = false;
                    dataGrid1.SelectionMode = MultiSelectMode.MultipleCell;
                    dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
                }
                else
                {
                    chkShowRectangle.IsChecked = true;
                    dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
                    dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
                }

                dpSelect.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                dck_ShowRectangle.Visibility = System.Windows.Visibility.Hidden;
                dpSelect.Visibility = System.Windows.Visibility.Hidden;
            }

            // InitSpread runs before the column visibility settings further down, which look up
            // columns such as "jqty" and "buyprice" by name.
            InitSpread();

            // Each AddA call registers a database column, a label, a comparison operator and a
            // flag. Code and barcode fields use EQUAL, while the name, norm, remarks and note
            // fields use LIKE.
            this.m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);
            // The customer-side company name becomes searchable only for users allowed to see
            // customer purchase information, the same permission that hides the two cust_buy
            // columns further down.
            if (GVar.Auth.IsVisibleCustBuyInfo)
            {
                this.m_FindSetupWindow.AddA("d.comp_name", Properties.Resources.Str02915, FindSetupWindow.OperatorType.EQUAL, true);
            }
            this.m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, FindSetupWindow.OperatorType.EQUAL, true);

            // Registers all ten user-defined fields whether or not they are named. For example, if
            // the configured name for i = 3 is empty, the field a.user_define3 gets the Str01794
            // resource text followed by "3".
            for (int i = 1; i <= 10; i++)
            {
                string strTemp = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (strTemp != string.Empty)
                {
                    this.m_FindSetupWindow.AddA("a.user_define" + i.ToString(), strTemp, FindSetupWindow.OperatorType.EQUAL, true);
                }
                else
                {
                    this.m_FindSetupWindow.AddA("a.user_define" + i.ToString(), Properties.Resources.Str01794 + i.ToString(), FindSetupWindow.OperatorType.EQUAL, true);
                }
            }

            // 비고
            this.m_FindSetupWindow.AddA("a.note", Properties.Resources.Str14203, FindSetupWindow.OperatorType.LIKE, true);

            // LoadRecentSetting is called only after every search field has been registered, and
            // the setup window is then owned by this window.
            this.m_FindSetupWindow.LoadRecentSetting();
            this.m_FindSetupWindow.Owner = this;

            if (!GVar.Auth.IsShowBuyPrice)
            {
                chkBuypriceHide.Visibility = System.Windows.Visibility.Hidden;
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

            if (!GVar.Auth.IsVisibleCustBuyInfo)
            {
                dataGrid1.SetColumnHidden("cust_buy_name", true);
                dataGrid1.SetColumnHidden("cust_buy_code_d", true);
            }

            // 세트구성상품
            if (m_bSetUseYn)
            {
                chkSetOnly.Visibility = System.Windows.Visibility.Visible;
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
                    btnAddSet.Visibility = System.Windows.Visibility.Visible;
                    chkSetExcept.Visibility = System.Windows.Visibility.Visible;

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
                    chkSetExcept.Visibility = System.Windows.Visibility.Visible;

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
                chkSetOnly.Visibility = System.Windows.Visibility.Hidden;
                chkSetOnly.IsChecked = false;
                chkSetExcept.Visibility = System.Windows.Visibility.Hidden;
                chkSetExcept.IsChecked = false;
            }
            // Runs after the add-on block, so a caller that does not want set data hides and
            // clears both set checkboxes even when the add-on enabled them.
            if (!m_parms.IsShowSetData)
            {
                chkSetOnly.IsChecked = false;
                chkSetOnly.Visibility = System.Windows.Visibility.Hidden;
                chkSetExcept.Visibility = Visibility.Hidden;
                chkSetExcept.IsChecked = false;
            }

            // 박스단위
            if (m_bBoxUseYn)
            {
                chkBoxOnly.Visibility = System.Windows.Visibility.Visible;
                // These compare against "True", the reverse of the other checkboxes, so only a
                // stored value of exactly "True" checks them and anything else leaves them
                // unchecked.
                chkBoxOnly.IsChecked = m_cfgForm.GetValue("chkBoxOnly", false.ToString()) == true.ToString();

                chkBoxExcept.Visibility = System.Windows.Visibility.Visible;
                chkBoxExcept.IsChecked = m_cfgForm.GetValue("chkBoxExcept", false.ToString()) == true.ToString();
            }
            else
            {
                chkBoxOnly.IsChecked = false;
                chkBoxOnly.Visibility = System.Windows.Visibility.Hidden;

                chkBoxExcept.IsChecked = false;
                chkBoxExcept.Visibility = System.Windows.Visibility.Hidden;
            }
            // As with set data, the caller's IsShowBoxData overrides the box add-on, because this
            // block runs second.
            if (!m_parms.IsShowBoxData)
            {
                chkBoxOnly.IsChecked = false;
                chkBoxOnly.Visibility = System.Windows.Visibility.Hidden;

                chkBoxExcept.IsChecked = false;
                chkBoxExcept.Visibility = System.Windows.Visibility.Hidden;
            }
            // 거짐처별 현재,전거래 상품 조회
            if (m_bPreProduct && m_bAgoProduct && m_parms.Ccode != 0)
            {
                chkTradeOnly.Visibility = System.Windows.Visibility.Visible;
                if (m_cfgForm.GetValue("chkTradeOnly", false.ToString()) == false.ToString())
                {
                    chkTradeOnly.IsChecked = false;
                }
                else
                {
                    chkTradeOnly.IsChecked = true;
                }
            }
            // 재고없으면 숨김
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

            // 재고 통합
            if (GVar.ConfigDB.AddonZalletra563Yn)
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

            // When a parent form's settings exist, its saved value wins, and this form's own saved
            // value serves only as the default passed to the parent lookup.
            if (m_cfgForm_Parent != null)
            {
                string strConfig = m_cfgForm.GetValue("재고0제외", false.ToString());
                if (m_cfgForm_Parent.GetValue("재고0제외", strConfig) == false.ToString())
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

            // GetValueOrDefault treats an indeterminate (null) checkbox as unchecked, which leaves
            // the column visible.
            dataGrid1.Columns["buyprice"].Visible = !chkBuypriceHide.IsChecked.GetValueOrDefault();

            // The caller's search text is put in before the AddonAskjay check at the end, which
            // tests its length.
            txtFind.Text = m_parms.FindText;

            // The keys are 0 to 5 in the order added, so the stored "정렬기준" index selects the item
            // with the same key; keys 4 and 5 exist only when AddonJejoPro is on.
            var cmbSource = new List<KeyValuePair<int, string>>();
            cmbSource.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909));
            cmbSource.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00908));

            cmbSource.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00901));
            cmbSource.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str09131));
            if (GVar.ConfigDB.AddonJejoPro)
            {
                cmbSource.Add(new KeyValuePair<int, string>(4, "상품구분코드순"));
                cmbSource.Add(new KeyValuePair<int, string>(5, "상품구분코드역순"));
            }
            cmbOrderBy.ItemsSource = cmbSource;
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준", 0.ToString()));

            // WelrarioModeChange runs after the order combo and checkboxes above are set.
            WelrarioModeChange();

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

            // The Excel button is shown only when the window is opened for stock reporting.
            if (mIsStockReportYn)
            {
                btnExcel.Visibility = Visibility.Visible;
            }
            else
            {
                btnExcel.Visibility = Visibility.Hidden;
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                chkBomShow.Visibility = Visibility.Visible;
                chkBomShow.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("chkBomShow", false.ToString()));
                // m_parms.IsBomShow gets the same saved value as the checkbox, so later use of
                // m_parms sees the restored BOM choice without reading the control.
                m_parms.IsBomShow = Convert.ToBoolean(m_cfgForm.GetValue("chkBomShow", false.ToString()));
            }

            #region 제품구분

            if (GVar.ConfigDB.AddonJejoPro)
            {
                dpProdType.Visibility = System.Windows.Visibility.Visible;

                FillComboBoxUtil.Fill(cmbProdType, ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
                // The type combo is filled without a top item and cleared, so only the saved codes
                // restored below end up selected.
                cmbProdType.UnselectAllItems();

                var strProdType = m_cfgForm.GetValue("제조관리_상품구분", string.Empty);
                string sql = string.Empty;
                sql = "SELECT code, name, color_code FROM product_type";
                var dt = GVar.Db.GetDataTable(sql);

                if (dt.Rows.Count > 0)
                {
                    // The saved value is a comma-separated list of type codes matched as text
                    // against each row's code. A code listed twice adds its row twice, and an
                    // empty saved value gives one empty token that matches nothing, leaving an
                    // empty selection list.
                    var splitStrProdType = strProdType.Split(new string[] { "," }, StringSplitOptions.None);
                    var dtGetDataType = dt.Clone();

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        for (int j = 0; j < splitStrProdType.Length; j++)
                        {
                            if (dt.Rows[i]["code"].ToString() == splitStrProdType[j].ToString())
                            {
                                // Only code and name are supplied, so the cloned table's third
                                // column, color_code, stays empty; only "code" is read back.
                                dtGetDataType.Rows.Add(dt.Rows[i]["code"].ToString(), dt.Rows[i]["name"].ToString());
                            }
                        }
                    }

                    // The selected codes are handed to the multi-select combo as a list of ints
                    // through EditValue.
                    var level1KeyMember = (from r in dtGetDataType.AsEnumerable() select r.Field<int>("code")).ToList();
                    cmbProdType.EditValue = level1KeyMember;
                }

                // One trigger per product type colours the prod_type_name cell text when the cell
                // value equals that type's name, so two types sharing a name both match the same
                // cells.
                var style = prod_type_name.CellStyle;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    System.Data.DataRow r = dt.Rows[i];
                    DataTrigger trigger = new DataTrigger();
                    trigger.Binding = new Binding("Value") { Mode = BindingMode.OneWay };
                    trigger.Value = r["name"];

                    // BitConverter uses the machine's byte order; on a little-endian machine the
                    // lowest byte becomes alpha. For example, 0x11223344 gives bytes 44, 33, 22,
                    // 11, so A = 0x44, R = 0x33, G = 0x22, B = 0x11.
                    byte[] colorBytes = BitConverter.GetBytes((int)r["color_code"]);
                    var colorBrush = new SolidColorBrush(new Color() { A = colorBytes[0], R = colorBytes[1], G = colorBytes[2], B = colorBytes[3] });

                    trigger.Setters.Add(new Setter(TextBlock.ForegroundProperty, colorBrush));
                    style.Triggers.Add(trigger);
                }
                prod_type_name.CellStyle = style;
            }

            #endregion

            // With this add-on, a non-empty starting search text can reset the category and both
            // maker combos to their first item if the saved option says so. m_bIsTxtFindChanging
            // is true only while these three resets run.
            if (GVar.ConfigDB.AddonAskjay)
            {
                if (this.txtFind.Text.Length > 0)
                {
                    if (bool.Parse(m_cfgForm.GetValue("검색창_검색_시_검색조건_초기화", false.ToString())))
                    {
                        m_bIsTxtFindChanging = true;
                        this.cmbProduct.SelectedIndex = 0;
                        this.cmbMaker.SelectedIndex = 0;
                        this.cmbMaker_pos.SelectedIndex = 0;
                        m_bIsTxtFindChanging = false;
                    }
                }
            }
        }
    }
}
