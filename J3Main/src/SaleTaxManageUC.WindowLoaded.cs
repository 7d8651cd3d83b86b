/*
 * Sets up the sales tax invoice management view when it opens and saves its state when it closes.
 * Window_Loaded restores every search option, checkbox, radio button and combo selection from the
 * per-form settings store m_cfgForm, fills the lookup combos, and shows or hides controls by
 * add-on flags and by database user name. It then calls Set_Form and InitSpread, which styles both
 * grids and sets their number formats and summaries. Window_ContentRendered checks view rights and
 * runs a one-time first search when m_bSetResultFirstYn is set. Window_Closing writes the form
 * settings and both grid layouts back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using DevExpress.Xpf.Core;
using MjWpfForms;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using MjWpfForms.ZipCode;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Printing;


namespace J3Main
{
    /// <summary>
    /// SaleTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        #region 이벤트 처리기 메서드
        /// <summary>
        /// Runs once as the window loads. Most boolean settings are stored as text and compared
        /// with true.ToString() or false.ToString(), so the text must match "True" or "False"
        /// exactly.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails for this settings store, the window closes and none of
            // the setup below runs.
            if (!this.LoadedCommon(m_cfgForm)) { this.Close(); return; }

            // The project-management add-on flag is kept in m_bProjectUseYn; it decides whether
            // the project filter controls are shown.
            m_bProjectUseYn = GVar.ConfigDB.AddonProjectManage;

            // The customer finder is limited to the logged-in user's office and to the sales side,
            // and it allows several customers to be picked. All three values are set before the
            // parameter object is handed to fbCustomers.
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;        // 소속
            m_parm_cust.BizMode = BizMode.SALE;                   // 매출     
            m_parm_cust.IsAllowMultiSelect = true;
            fbCustomers.Parms = m_parm_cust;

            //프로젝트
            if (m_bProjectUseYn)
            {
                // The project finder gets an empty argument, cannot add new projects, and has
                // CCode -1.
                var parms = new ProjectFindWindow.Params("");
                parms.IsAllowAddNew = false;
                parms.CCode = -1;
                fbProject.Parms = parms;

                // Both project controls are made visible only when the add-on is on. Otherwise
                // they keep the visibility set in XAML.
                fbProject.Visibility = Visibility.Visible;
                chkProject.Visibility = Visibility.Visible;
            }

            //performline으로부터 넘어온 세금계산서 기간
            if (m_sPaDate != string.Empty)
            {
                // A non-empty m_sPaDate means a date range was passed in from outside.
                // DateTime.Parse throws if either text cannot be parsed.
                dtpDate.SelectedDate1 = DateTime.Parse(m_sPaDate);
                dtpDate.SelectedDate2 = DateTime.Parse(m_ePaDate);
                // Both fields are cleared so the passed-in range is applied only once.
                m_sPaDate = string.Empty;
                m_ePaDate = string.Empty;
            }

            // 고객군, 고객유형
            FillComboBoxUtil.Fill(cmbGroup1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("cmbGroup1", "-1"));
            // Each customer category combo gets its own category key, a top item text from
            // resources, and its saved selection, which defaults to "-1".
            FillComboBoxUtil.Fill(cmbGroup2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("cmbGroup2", "-1"));
            FillComboBoxUtil.Fill(cmbGroup3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("cmbGroup3", "-1"));

            // 지점
            if (m_sOcode != "")
            {
                // The office combo selects m_sOcode when one was given, otherwise the login
                // office. With the office-director add-on the office query gets the extra argument
                // 1. No top item is added in any of the four cases.
                if (GVar.ConfigDB.AddonOfficesDirector)
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, m_sOcode);
                else
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, m_sOcode);
            }
            else
            {
                if (GVar.ConfigDB.AddonOfficesDirector)
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                else
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // 고객유형
            List<KeyValuePair<int, string>> listUserType = new List<KeyValuePair<int, string>>();
            // The user-type combo has two fixed items with keys 0 and 1. The saved index below
            // selects between them.
            listUserType.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            listUserType.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));

            CmbUserType.ItemsSource = listUserType;
            // int.Parse throws on a saved value that is not a number. The later combos use
            // TryParse instead.
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", "0").ToString());

            // A reprint radio button is checked only when its saved text is exactly "True"; any
            // other text leaves it as it is.
            if (m_cfgForm.GetValue("rdoRePrn_Take", false.ToString()) == true.ToString())
                rdoRePrn_Take.IsChecked = true;

            if (m_cfgForm.GetValue("rdoRePrn_Stand", false.ToString()) == true.ToString())
                rdoRePrn_Stand.IsChecked = true;

            // The test here is inverted. A missing setting (default "False") unchecks auto
            // numbering and calls SetStartSerial, and any saved text other than "False" checks the
            // box.
            if (m_cfgForm.GetValue("chkAutoSn", false.ToString()) == false.ToString())
            {
                this.chkAutoSn.IsChecked = false;
                SetStartSerial();
            }
            else
                this.chkAutoSn.IsChecked = true;

            // 추가 가격 변경 설정
            if (!bool.Parse(m_cfgForm.GetValue("chkSetPrice", "False")))
            {
                // bool.Parse throws on text other than True or False. The total, supply and VAT
                // amount columns of the selection grid can be edited only when chkSetPrice was
                // saved as true.
                tot_amt_select.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                sup_amt_select.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                vat_select.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            }
            else
            {
                tot_amt_select.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                sup_amt_select.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                vat_select.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
            }

            // The serial, book and issue number fields can be edited only while auto numbering is
            // off. A null checkbox state counts as unchecked, so the fields stay enabled in that
            // case.
            txtTaxSn.IsEnabled = !this.chkAutoSn.IsChecked.GetValueOrDefault();
            txtBookNo.IsEnabled = !this.chkAutoSn.IsChecked.GetValueOrDefault();
            txtIsueNo.IsEnabled = !this.chkAutoSn.IsChecked.GetValueOrDefault();

            //부가세 타임
            rdoVatType_Empty.IsChecked = true;
            // The VAT type always starts at 1, the empty choice, for both the current and the
            // previous value.
            m_vattype = 1;
            m_vattype_before = 1;

            // Saved VAT radios are restored only when chkVatRemain was saved as true. The keys map
            // to Empty 1, In 2 and Out 3. They are checked in that order, so if several were saved
            // true, m_vattype takes the last one.
            if (bool.Parse(m_cfgForm.GetValue("chkVatRemain", "False")))
            {
                //부가세 타입 기본값 설정
                if (m_cfgForm.GetValue("rdoVatType_Empty", false.ToString()) == true.ToString())
                {
                    rdoVatType_Empty.IsChecked = true;
                    m_vattype = 1;
                }

                if (m_cfgForm.GetValue("rdoVatType_In", false.ToString()) == true.ToString())
                {
                    rdoVatType_In.IsChecked = true;
                    m_vattype = 2;
                }

                if (m_cfgForm.GetValue("rdoVatType_Out", false.ToString()) == true.ToString())
                {
                    rdoVatType_Out.IsChecked = true;
                    m_vattype = 3;
                }
            }

            //카드, 현금 분류
            if (m_cfgForm.GetValue("chkCardExcept", false.ToString()) == false.ToString())
                chkCardExcept.IsChecked = false;
            else
                chkCardExcept.IsChecked = true;

            // Example: with chkCardExcept saved "True" and cmbCardView saved "0", the checkbox
            // stays checked this session, the card view index is forced to 1, and the stored
            // values become "False" and "1".
            int viewType01 = int.Parse(m_cfgForm.GetValue("cmbCardView", "0").ToString());
            if (m_cfgForm.GetValue("chkCardExcept", false.ToString()) == true.ToString())
            {
                viewType01 = 1; //제외하지 말자.
                m_cfgForm.SetValue("chkCardExcept", false.ToString());
            }
            cmbCardView.SelectedIndex = viewType01;
            // The card view index is written back at once, so the forced value persists even if
            // the user changes nothing.
            m_cfgForm.SetValue("cmbCardView", cmbCardView.SelectedIndex.ToString());

            // int.Parse again throws on non-numeric saved text.
            int viewType02 = int.Parse(m_cfgForm.GetValue("cmbCashView", "0").ToString());
            cmbCashView.SelectedIndex = viewType02;

            //최초 세금계산서 쓸 때 부터 업종/업태 필수. 
            if (m_cfgForm.GetValue("chkNoCompNo", false.ToString()) == false.ToString())
                chkNoCompNo.IsChecked = false;
            else
                chkNoCompNo.IsChecked = true;
            //계산서 변경 가능
            if (m_cfgForm.GetValue("chkNoTaxChangeYn", false.ToString()) == false.ToString())
                chkNoTaxChangeYn.IsChecked = false;
            else
                chkNoTaxChangeYn.IsChecked = true;
            //지분 조회 추가
            if (m_cfgForm.GetValue("chkViewR", false.ToString()) == false.ToString())
                chkViewR.IsChecked = false;
            else
                chkViewR.IsChecked = true;
            //Qty1Price
            if (m_cfgForm.GetValue("chkQty1Price", false.ToString()) == false.ToString())
                chkQtyprice.IsChecked = false;
            else
                chkQtyprice.IsChecked = true;
            // chkQtyprice is made visible only for two specific database user names. For everyone
            // else it keeps its XAML visibility.
            if(GVar.Db.DbUser == "user_a01" || GVar.Db.DbUser == "user_b1003")
                chkQtyprice.Visibility = Visibility.Visible;
            
            //영세계산서 변경 가능
            if (m_cfgForm.GetValue("chkZeroTaxChangeYn", false.ToString()) == false.ToString())
                chkZeroTaxChangeYn.IsChecked = false;
            else
                chkZeroTaxChangeYn.IsChecked = true;

            // This setting can only check the hide-subtotal box, never clear it. bool.Parse throws
            // on text other than True or False.
            if (bool.Parse(m_cfgForm.GetValue("매출세금계산서_조회시소계숨김", "False")))
                chkHideGroup.IsChecked = true;

            int setIndex = 0;
            // If TryParse fails, it sets setIndex to 0, so bad or missing text selects the first
            // item.
            Int32.TryParse(m_cfgForm.GetValue("결제구분", "0"), out setIndex);
            cmbCardType.SelectedIndex = setIndex;

            setIndex = 0;
            Int32.TryParse(m_cfgForm.GetValue("발행구분", "0"), out setIndex);
            cmbPublishType.SelectedIndex = setIndex;

            setIndex = 0;
            Int32.TryParse(m_cfgForm.GetValue("cmb0Skip", "0"), out setIndex);
            cmb0Skip.SelectedIndex = setIndex;

            // One extra resource item is appended to both order-type combos before their saved
            // indices are restored, so a saved index can point at this appended entry.
            cmbOrderType.Items.Add(Properties.Resources.Str10203);
            cmbOrderType_p.Items.Add(Properties.Resources.Str10203);

            setIndex = 0;
            Int32.TryParse(m_cfgForm.GetValue("정렬구분", "0"), out setIndex);
            cmbOrderType.SelectedIndex = setIndex;

            setIndex = 0;
            Int32.TryParse(m_cfgForm.GetValue("정렬차순", "0"), out setIndex);
            cmbOrderIng.SelectedIndex = setIndex;

            setIndex = 0;
            Int32.TryParse(m_cfgForm.GetValue("정렬구분_P", "0"), out setIndex);
            cmbOrderType_p.SelectedIndex = setIndex;

            setIndex = 0;
            Int32.TryParse(m_cfgForm.GetValue("정렬차순_P", "0"), out setIndex);
            cmbOrderIng_p.SelectedIndex = setIndex;
 
            // When card amounts are excluded, the card view combo is disabled. Unchecking the
            // exclusion enables the combo again.
            if (m_cfgForm.GetValue("chkCardAmtExcept", false.ToString()) == false.ToString())
            {
                chkCardAmtExcept.IsChecked = false;
                cmbCardView.IsEnabled = true;
            }
            else
            {
                chkCardAmtExcept.IsChecked = true;
                cmbCardView.IsEnabled = false;
            }

            // The cash exclusion mirrors the card exclusion and enables or disables cmbCashView in
            // the same way.
            if (m_cfgForm.GetValue("chkCashAmtExcept", false.ToString()) == false.ToString())
            {
                chkCashAmtExcept.IsChecked = false;
                cmbCashView.IsEnabled = true;
            }
            else
            {
                chkCashAmtExcept.IsChecked = true;
                cmbCashView.IsEnabled = false;
            }

            // Only the first matching grid mode is applied. Sum mode is also chosen when
            // rdoGrid_Sum is already checked from XAML. If no mode matches, none of these
            // visibilities change. Sum mode is the only mode that shows the search limit box.
            if (m_cfgForm.GetValue("rdoGrid_Sum", false.ToString()) == true.ToString() || rdoGrid_Sum.IsChecked == true)
            {
                rdoGrid_Sum.IsChecked = true;
                this.searchLimitBox.Visibility = Visibility.Visible;
                // The amount exclusion group appears only in Sum mode and only for two specific
                // database user names.
                this.chkViewR.Visibility = Visibility.Hidden;
                // With the Zalletra563 add-on, the receive-all panel is visible only in the deal-number
                // modes and only while chkViewR is checked.
                if (GVar.ConfigDB.AddonZalletra563Yn)
                    dpSelectAllReceive.Visibility = Visibility.Hidden;

                //개인건 제외는 특정 고객 전용
                if (GVar.Db.DbUser == "user_c" || GVar.Db.DbUser == "user_d")
                    grAmtExcept.Visibility = Visibility.Visible;
                else
                    grAmtExcept.Visibility = Visibility.Hidden;
            }
            else if (m_cfgForm.GetValue("rdoGrid_Detail", false.ToString()) == true.ToString())
            {
                rdoGrid_Detail.IsChecked = true;
                this.searchLimitBox.Visibility = Visibility.Hidden;
                // The detail mode hides the search limit box, chkViewR and the amount exclusion
                // group.
                this.chkViewR.Visibility = Visibility.Hidden;
                if (GVar.ConfigDB.AddonZalletra563Yn)
                    dpSelectAllReceive.Visibility = Visibility.Hidden;
                
                grAmtExcept.Visibility = Visibility.Hidden;
            }
            else if (m_cfgForm.GetValue("rdoGrid_Product", false.ToString()) == true.ToString())
            {
                rdoGrid_Product.IsChecked = true;
                this.searchLimitBox.Visibility = Visibility.Hidden;
                // The product mode hides the same controls as the detail mode.
                this.chkViewR.Visibility = Visibility.Hidden;
                if (GVar.ConfigDB.AddonZalletra563Yn)
                    dpSelectAllReceive.Visibility = Visibility.Hidden;

                grAmtExcept.Visibility = Visibility.Hidden;
            }
            else if (m_cfgForm.GetValue("rdoGrid_Dealnum", false.ToString()) == true.ToString())
            {
                rdoGrid_Dealnum.IsChecked = true;
                this.searchLimitBox.Visibility = Visibility.Hidden;
                // The deal-number modes show chkViewR. The receive-all panel uses Collapsed rather
                // than Hidden when it is off, so it takes no layout space.
                this.chkViewR.Visibility = Visibility.Visible;
                if (GVar.ConfigDB.AddonZalletra563Yn)
                    dpSelectAllReceive.Visibility = chkViewR.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
                
                grAmtExcept.Visibility = Visibility.Hidden;
            }
            else if (m_cfgForm.GetValue("rdoGrid_DealnumSum", false.ToString()) == true.ToString())
            {
                rdoGrid_DealnumSum.IsChecked = true;
                this.searchLimitBox.Visibility = Visibility.Hidden;
                // This mode repeats the deal-number layout. The panel follows the chkViewR state
                // restored earlier.
                this.chkViewR.Visibility = Visibility.Visible;
                if (GVar.ConfigDB.AddonZalletra563Yn)
                    dpSelectAllReceive.Visibility = chkViewR.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;

                grAmtExcept.Visibility = Visibility.Hidden;
            }
            
            // 매출증빙법
            List<KeyValuePair<int, string>> listType01 = new List<KeyValuePair<int, string>>();
            // The sales and purchase proof-type combos get the same six key and resource pairs,
            // each in its own list. Selecting all items at start applies no proof-type filter.
            listType01.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00396));
            listType01.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str02435));
            listType01.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str08041));
            listType01.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str08042));
            listType01.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str08064));
            listType01.Add(new KeyValuePair<int, string>(5, Properties.Resources.Str14089));
            cmbTaxptype_Stand.ItemsSource = listType01;
            cmbTaxptype_Stand.SelectAllItems();
            //매입증빙법
            List<KeyValuePair<int, string>> listType02 = new List<KeyValuePair<int, string>>();
            // This is the purchase-side copy of the same six entries. It is built separately so
            // the two combos do not share one list instance.
            listType02.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00396));
            listType02.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str02435));
            listType02.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str08041));
            listType02.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str08042));
            listType02.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str08064));
            listType02.Add(new KeyValuePair<int, string>(5, Properties.Resources.Str14089));
            cmbTaxptype_Take.ItemsSource = listType02;
            cmbTaxptype_Take.SelectAllItems();

            // The shop input-type filter is shown when any of the six shop-related add-ons is on.
            // Key 0 uses a resource label, and keys 1 and 2 exclude or keep only shop orders.
            if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket || GVar.ConfigDB.AddonOpenMarketLite)
            {
                this.DpShopInputType.Visibility = Visibility.Visible;
                List<KeyValuePair<int, string>> listTypeshop = new List<KeyValuePair<int, string>>();
                listTypeshop.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));
                listTypeshop.Add(new KeyValuePair<int, string>(1, "쇼핑몰 주문건 제외"));
                listTypeshop.Add(new KeyValuePair<int, string>(2, "쇼핑몰 주문건"));
                cmbInputTypeShop.ItemsSource = listTypeshop;
                // int.Parse throws on a saved value that is not a number.
                cmbInputTypeShop.SelectedIndex = int.Parse(m_cfgForm.GetValue("매출세금계산서_쇼핑몰자료검색입력구분", "0").ToString());
            }
            else
            {
                this.DpShopInputType.Visibility = Visibility.Collapsed;
            }

            // bool.Parse throws on a malformed expander setting. The search limit box then reads
            // its own settings from the same store.
            this.expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", "False"));
            this.searchLimitBox.Setting(m_cfgForm);

            // Set_Form and InitSpread run only after every control has been restored.
            Set_Form();

            InitSpread();

            // This check runs only when the global setting is exactly "True". If any invoice row
            // has etax_inner = 1, the view switches to reprint-received mode, refreshes that
            // sheet, and shows a notice.
            if (GVar.ConfigDB.GetValue("전자세금계산서_내부발행값구분", "False") == "True")
            {
                string strSql = @"SELECT COUNT(*) FROM  sale_tax_m AS s WHERE s.etax_inner = 1";
                if (Convert.ToInt32(GVar.Db.ExecuteScalar(strSql)) > 0)
                {
                    rdoRePrn_Take.IsChecked = true;
                    RefreshSheet_Take(true);
                    MjLib.MsgBox.ShowInformation("전자세금계산서 발행 중 정상 처리되지 않은 내역이 존재합니다. 조회되는 내역이 정상적으로 전자 발행이 되었는지 확인해주시기 바랍니다.");
                }
            }
        }

        /// <summary>
        /// Sets the style, number formats and summaries of the main grid and the selection grid,
        /// using decimal places from the global configuration.
        /// </summary>
        private void InitSpread()
        {
            // The saved grid settings are applied before the column formats below.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
            
            // One user name must match exactly, but the others match as substrings, so any user
            // name containing them gets the second multi-row style. That style also turns off
            // keeping the selection when clicking outside the checkbox selector.
            if(GVar.Db.DbUser.Equals("user_e") || GVar.Db.DbUser.Contains("user_b100") || GVar.Db.DbUser.Contains("user_f") || GVar.Db.DbUser.Contains("user_g") || GVar.Db.DbUser.Contains("user_h") || GVar.Db.DbUser.Contains("user_i"))
            {
                this.dataview_select.Style = (Style)this.FindResource("MjDataGrid_EditableMultiRow2Style");
                this.dataview.Style = (Style)this.FindResource("MjDataGrid_EditableMultiRow2Style");
                this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                this.dataview_select.Style = (Style)this.FindResource("MjDataGrid_EditableMultiRowStyle");
                this.dataview.Style = (Style)this.FindResource("MjDataGrid_EditableMultiRowStyle");
                this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }

            // Each combo column gets its own list from a separate query.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Quantity, price and amount columns each take their decimal places from the
            // configuration. The four flags are the same for every column.
            dataGrid1.SetColumnTypeNumber("qty",    GVar.ConfigDB.OptQtyDecNum,     true, false, true, true);
            dataGrid1.SetColumnTypeNumber("price",  GVar.ConfigDB.OptPriceDecNum,   true, false, true, true);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum,    true, false, true, true);
            dataGrid1.SetColumnTypeNumber("vat",     GVar.ConfigDB.OptAmtDecNum,    true, false, true, true);
            dataGrid1.SetColumnTypeNumber("dc",      GVar.ConfigDB.OptAmtDecNum,    true, false, true, true);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum,    true, false, true, true);
            
            // Group and total summaries cover quantity, supply amount, VAT and total. Price and dc
            // are formatted but are not summed.
            dataGrid1.AddGroupSummary("qty",      GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid1.AddGroupSummary("sup_amt",  GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1.AddGroupSummary("vat",      GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1.AddGroupSummary("tot_amt",  GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1.AddTotalSummary("qty",      GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("sup_amt",  GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("vat",      GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("tot_amt",  GVar.ConfigDB.OptAmtDecNum);

            // In the selection grid the summaries are added before SetMjStyle, the reverse of the
            // main grid's order, and dc gets no format.
            dataGrid1_Select.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid1_Select.AddGroupSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1_Select.AddGroupSummary("vat", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1_Select.AddGroupSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1_Select.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Select.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            
            dataGrid1_Select.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
            dataGrid1_Select.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true, true);
            dataGrid1_Select.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true, true);
            dataGrid1_Select.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, true, false, true, true);
            dataGrid1_Select.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, true, false, true, true);
            dataGrid1_Select.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, true, false, true, true);
        }

        /// <summary>
        /// Runs after the content first renders. The window closes if the user lacks view-or-use
        /// rights for this type.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false)) { Close(); return; }

            // Focus goes to the date range picker.
            this.dtpDate.Focus();

            // The first search runs once. The flag is then cleared so later renders do not repeat
            // it.
            if (m_bSetResultFirstYn == true)
            {
                this.SetResultNoFirst(true);
                m_bSetResultFirstYn = false;
            }
        }

        /// <summary>
        /// Saves the form settings and then the column layout of both grids while the window
        /// closes.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            this.ClosingCommon(m_cfgForm);
            //데이터쉬트 설정 저장.
            this.dataGrid1.MjSaveLayout();
            this.dataGrid1_Select.MjSaveLayout();
        }
        #endregion

    }
}
