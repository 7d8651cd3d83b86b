/*
 * Builds a WPF child screen for managing multiple price levels per product, with a data grid and
 * many filter and display options. The constructor creates the database table objects, a per-user
 * form config, a grid config derived from the form config's ID, and a find-setup window, and it
 * leaves load-time work to the Loaded handler. Window_Loaded first runs the shared load check,
 * then formats the grid through InitSpread, fills the combo boxes and restores saved checkbox and
 * combo states from m_cfgForm. It also reads global settings from GVar.ConfigDB and GVar.ConfigPC,
 * and writes two of them back.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using MjWpfForms;
using MjWpfControls;
using MjLib;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.DbObject;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for MultiPriceManageUC.xaml
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MultiPriceManageUC : MdiChildCommon
    {
        /// <summary>
        /// Table objects are bound to the shared GVar.Db connection in the constructor and are kept
        /// for the screen's lifetime.
        /// </summary>
        private MultpriceTable m_dbObject;
        private ProductTable m_dbObject_Product;
        private DataTable m_dtTable;
        private DataTable m_dtTable_Type;
        private DataTable m_dtTable_Save;
        /// <summary>
        /// m_cfgForm holds this screen's saved user settings, read by key throughout loading;
        /// m_cfgGrid stores grid layout under an ID derived from it.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        private int Biz_type;
        private bool Is_Save_type;
        private bool Is_Save_New_Add_type;
        public string NIDX;

        /// <summary>
        /// Set only in the constructor in the code shown.
        /// </summary>
        private bool m_Is_AuthorityInput;
        private FindSetupWindow m_FindSetupWindow;

        private int m_iMinCode;
        private int m_iMaxCode;

        private int Grid_Detail_Count = 10;
        private int Grid_Detail_SelectIndex = 1;

        /// <summary>
        /// Restored from the "단가선택seq" form setting only when the selected multi-number is "1";
        /// otherwise it is reset to 0 on load.
        /// </summary>
        private int m_iMultiPriceSeq;
        /// <summary>
        /// Captures cmbBasePrice.SelectedIndex once loading has chosen the base price type.
        /// </summary>
        private int m_BasePricePosition;
        private int[] SelectedrRows;
        private bool m_bOfficeProdView;
        private bool m_bOfficePCategoryView;
        private bool m_bMultiPriceChange;
        private bool m_bizmodePriceYn;

        /// <summary>
        /// True only while Window_Loaded is running, from its first line until its last, so other
        /// code can tell startup population apart from later user changes.
        /// </summary>
        bool m_IsFirstLoad = true;

        /// <summary>  
        /// 생성자 -
        /// </summary>
        public MultiPriceManageUC()
        {
            InitializeComponent();

            // GVar.Db must already be initialised, because each table object is built on it here.
            m_dbObject = new MultpriceTable(GVar.Db);
            m_dbObject_Product = new ProductTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so both configs must be created in
            // this order.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The find-setup window keeps its own config under the form ID plus "_FindSetup",
            // separate from the form's other values.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_Is_AuthorityInput = true;	// Input 권한은 DB에서 검증하고 넘어오므로 강제로 true로 설정해준다.
            m_iMultiPriceSeq = 0;
           
        }

        /// <summary>
        /// 폼 로드시
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Set again here so that each load, not only the first, counts as initial population
            // until the end of this method.
            m_IsFirstLoad = true;
            // If the shared load check fails, the window closes before any control is filled or
            // any config is read.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            // The grid is styled and its number columns are formatted before any data or options
            // are set up.
            InitSpread();
            J3Main.Modules.FillComboBoxUtil.Fill(cmbProduct, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", J3Main.DbObject.ProductCategoryTable.GetCateGoryMinValue()));


            // Boolean.Parse accepts only "True" or "False", in any letter case. Any other stored
            // value throws a FormatException and stops the load.
            m_bOfficeProdView = Boolean.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = Boolean.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
            m_bMultiPriceChange = Boolean.Parse(GVar.ConfigDB.GetValue("다중단가계산기준변경제한", "False"));
            // When the rule restricting base-price changes is on, the user cannot change the base
            // price type. It still gets a value from the global setting further down.
            if (m_bMultiPriceChange)
            {
                cmbBasePrice.IsEnabled = false;
            }
            else
            {
                cmbBasePrice.IsEnabled = true;
            }

            FillComboBoxUtil.Fill(cmbProdCateGroup1, J3Main.DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            FillComboBoxUtil.Fill(cmbProdCateGroup2, J3Main.DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));

            // Each AddA call registers a search field. It gives a query column alias, a display
            // label, the comparison operator and a boolean option. The a./g. prefixes are used as
            // given.
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.unit", Properties.Resources.Str00070, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str00082, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("g.name", Properties.Resources.Str00094, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00106, FindSetupWindow.OperatorType.LIKE, true);
            // Runs after every field above is registered, so the stored recent settings are loaded
            // against the complete field list.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = Owner;


            // The multi-number list is emptied here and is expected to be refilled by
            // MultiNumber_Setting before its selected value is read near the end of this method.
            cmbMultiNumber.Items.Clear();

            // Each checkbox is unchecked only when its stored value equals exactly "False". A
            // missing key defaults to "False"; any other text, such as "True" or "true", checks
            // the box.
            if (m_cfgForm.GetValue("chkLock", false.ToString()) == false.ToString())
            {
                chkLock.IsChecked = false;
            }
            else
            {
                chkLock.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkMTypeSimp", false.ToString()) == false.ToString())
            {
                chkMTypeSimp.IsChecked = false;
            }
            else
            {
                chkMTypeSimp.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkMPctHide", false.ToString()) == false.ToString())
            {
                chkMPctHide.IsChecked = false;
            }
            else
            {
                chkMPctHide.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkMResultHide", false.ToString()) == false.ToString())
            {
                chkMResultHide.IsChecked = false;
            }
            else
            {
                chkMResultHide.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkMTypeHide", false.ToString()) == false.ToString())
            {
                chkMTypeHide.IsChecked = false;
            }
            else
            {
                chkMTypeHide.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkMPriceHide", false.ToString()) == false.ToString())
            {
                chkMPriceHide.IsChecked = false;
            }
            else
            {
                chkMPriceHide.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkHidden", false.ToString()) == false.ToString())
            {
                chkHidden.IsChecked = false;
            }
            else
            {
                chkHidden.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkTypeLock", false.ToString()) == false.ToString())
            {
                chkTypeLock.IsChecked = false;
            }
            else
            {
                chkTypeLock.IsChecked = true;
            }

            // A global selection mode of 0 also forces both POS sub-options to 0 in GVar.ConfigDB
            // and hides their checkboxes. Turning the parent mode off therefore also clears the
            // dependent settings shared with the rest of the program.
            if (GVar.ConfigDB.g_iMPriceSelection == 0)
            {
                chkMSelectType.IsChecked = false;
                GVar.ConfigDB.g_iMPriceSelectionOnPos = 0;
                chkMSelectTypePos.IsChecked = false;
                chkMSelectTypePos.Visibility = System.Windows.Visibility.Hidden;
                GVar.ConfigDB.g_iMPriceSelectionOnPosBaseCust = 0;
                chkMSelectTypePosBaseCust.IsChecked = false;
                chkMSelectTypePosBaseCust.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                chkMSelectType.IsChecked = true;
                chkMSelectTypePos.Visibility = System.Windows.Visibility.Visible;
                // Only the value 1 checks a sub-option. Any other non-zero value leaves it
                // unchecked.
                if (GVar.ConfigDB.g_iMPriceSelectionOnPos == 1)
                {
                    chkMSelectTypePos.IsChecked = true;
                }
                else
                {
                    chkMSelectTypePos.IsChecked = false;
                }

                chkMSelectTypePosBaseCust.Visibility = System.Windows.Visibility.Visible;
                if (GVar.ConfigDB.g_iMPriceSelectionOnPosBaseCust == 1)
                {
                    chkMSelectTypePosBaseCust.IsChecked = true;
                }
                else
                {
                    chkMSelectTypePosBaseCust.IsChecked = false;
                }
            }

            if (m_cfgForm.GetValue("chkAllOffice", false.ToString()) == false.ToString())
            {
                chkAllOffice.IsChecked = false;
            }
            else
            {
                chkAllOffice.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkCate", false.ToString()) == false.ToString())
            {
                chkCate.IsChecked = false;
            }
            else
            {
                chkCate.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkHidedataupdater", false.ToString()) == false.ToString())
            {
                chkHidedataupdater.IsChecked = false;
            }
            else
            {
                chkHidedataupdater.IsChecked = true;
            }

            // The expander, like the two combo indexes below, is parsed directly, so a malformed
            // stored value throws during load.
            expander1.IsExpanded = Boolean.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            cmbDefMType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbDefMType", "0"));
            cmbPriceIs.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbPriceIs", "0"));

            // The customer finder is set to BizMode.BUY here, independently of the sale radio
            // button checked just below.
            var parms = new CustomersFindWindow.Params("");
            parms.BizMode = BizMode.BUY;
            fbCustomer.Parms = parms;
            rdoSale.IsChecked = true;
            // Biz_type is set before MultiNumber_Setting, so that method sees sale mode. The
            // branch below then picks the base price setting from Biz_type as it stands after that
            // call.
            Biz_type = 1;
            MultiNumber_Setting();

            if(Biz_type == 0)
            {
                // Setting names map to combo indexes: BuyPrice to 0, SalePrice to 1 and BasePrice
                // to 2. Any other value leaves the current selection unchanged, which may be -1 if
                // nothing was selected.
                switch (GVar.ConfigDB.BuyMultiPriceBaseType.ToString())
                {
                    case "BuyPrice":
                        cmbBasePrice.SelectedIndex = 0;
                        break;
                    case "SalePrice":
                        cmbBasePrice.SelectedIndex = 1;
                        break;
                    case "BasePrice":
                        cmbBasePrice.SelectedIndex = 2;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (GVar.ConfigDB.SaleMultiPriceBaseType.ToString())
                {
                    case "BuyPrice":
                        cmbBasePrice.SelectedIndex = 0;
                        break;
                    case "SalePrice":
                        cmbBasePrice.SelectedIndex = 1;
                        break;
                    case "BasePrice":
                        cmbBasePrice.SelectedIndex = 2;
                        break;
                    default:
                        break;
                }
            }

            // For example, a sale base type of "SalePrice" gives index 1, which is stored here.
            m_BasePricePosition = cmbBasePrice.SelectedIndex;

            // For office code 1 the button that copies prices is hidden. For every other office
            // code it is shown.
            if(GVar.LoginUser.OfficeCode == 1)
            {
                btnPriceSame.Visibility = Visibility.Hidden;
            }
            else
            {
                btnPriceSame.Visibility = Visibility.Visible;
            }

            Is_Save_type = true;
            Is_Save_New_Add_type = true;

            // The search-limit control reads its own saved values from the form config. The code
            // range fields start at 0 on every load.
            searchLimitBox.Setting(m_cfgForm);
            m_iMinCode = 0;
            m_iMaxCode = 0;

            // SelectedValue comes from the list refilled by MultiNumber_Setting, so that call must
            // run before this line.
            if (cmbMultiNumber.SelectedValue.ToString() == "1")
            {
                m_iMultiPriceSeq = Int32.Parse(m_cfgForm.GetValue("단가선택seq", "0"));
            }
            else
            {
                m_iMultiPriceSeq = 0;
            }

            // The PC-level settings are checked in order, and the first match wins. The Dalvazo
            // finder takes priority. The standard finder is used when the informal-search setting
            // is "False", and the informal finder only when it is "True". All three allow
            // multi-select and hide the quantity view.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var parms2 = new ProductDalvazoFindWindow.Params("");
                parms2.IsAllowMultiSelect = true;
                parms2.IsMultiQtyView = false;
                fbProduct.Parms = parms2;
            }
            else if (Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                var parms1 = new ProductFindWindow.Params("");
                parms1.IsAllowMultiSelect = true;
                parms1.IsMultiQtyView = false;
                fbProduct.Parms = parms1;
            }
            else
            {
                var parms1 = new ProductInformalFindWindow.Params("");
                parms1.IsAllowMultiSelect = true;
                parms1.IsMultiQtyView = false;
                fbProduct.Parms = parms1;
            }
            // WelrarioModeChange runs after the finder parameters are set.
            WelrarioModeChange();

            // 숨김 체크박스 추가
            if (GVar.ConfigDB.AddonTalderio815)
            {
                chkEOrdHidden.Visibility = System.Windows.Visibility.Visible;
                chkEOrdHidden.IsChecked = Boolean.Parse(m_cfgForm.GetValue("chkEOrdHidden", false.ToString()));
            }

            // Cleared as the last step, so every control change made during loading still falls
            // under the initial-load state.
            m_IsFirstLoad = false;
        }

        private void InitSpread()
        {
            // Applies the shared grid style with sum summaries, storing layout through m_cfgGrid.
            dataGrid1.SetMjStyle(m_cfgGrid
                , this
                , MjDataGrid.MjDataGridStyle.NORMAL
                , MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            // Quantity columns use the configured quantity decimal places, and price columns the
            // configured price decimal places. The same boolean options are passed for all six
            // columns.
            dataGrid1.SetColumnTypeNumber("packqty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("min_optimum_qty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("max_optimum_qty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);

            // Without buy-price viewing rights, the column is both hidden and removed from the
            // column chooser, so the user cannot show it again.
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("buyprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
            }

            // 숨김 속성 별도 권한 관리
            if(GVar.ConfigDB.AddonTalderio815)
            {
                // Only with the separate _ProductHidden view-or-use right are the hidden and
                // e-order hidden columns offered in the column chooser. Otherwise both are hidden
                // and removed from it. When the add-on is off, these columns keep their default
                // settings.
                if (GVar.Auth.CheckAuth(this.GetType().Name + "_ProductHidden", AuthorityType.VIEW_OR_USE, false, true, false) == true)
                {
                    dataGrid1.Columns.GetColumnByFieldName("hidden").ShowInColumnChooser = true;
                    dataGrid1.Columns.GetColumnByFieldName("eord_hidden").ShowInColumnChooser = true;
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("hidden").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("hidden").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("eord_hidden").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("eord_hidden").ShowInColumnChooser = false;
                }
            }
        }
    }
}
