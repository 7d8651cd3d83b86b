/*
 * Prepares the profit report screen's filter panel and grid before first use. It runs the shared
 * load step, then reads PC, database and per-form settings to fill the office, storehouse,
 * category, group and maker combo boxes and to configure the customer, project and product finder
 * boxes. It also restores saved checkbox, radio and combo choices. The office combo is filled
 * before anything that casts cmbOffice.SelectedValue to int, because the storehouse list and every
 * finder's Ocode come from that value. Column visibility and position for remarks, project and
 * purchase-customer columns are captured into two arrays, then kept or hidden depending on the
 * grouping type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;

using System.Windows.Threading;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using DevExpress;
using DevExpress.Xpf.Bars;

namespace J3Main
{
    public partial class ProfitReportUC : MdiChildCommon
    {
        bool InitControls()
        {
            // If the shared load step with the form config fails, nothing else is set up and false
            // is returned; every later step reads m_cfgForm, so it must run first.
            if (LoadedCommon(m_cfgForm) == false)
                return false;

            this.m_bProjectUseYn = GVar.ConfigDB.AddonProjectManage;     //프로젝트 사용가능여부

            // The PC setting is compared as the exact string "True". A missing key (default
            // "False") or any other text, such as lowercase "true", leaves real-time cost display
            // off.
            if (GVar.ConfigPC.GetValue("실시간원가표시", "False") == "True")
                m_bRealProdCalYn = true;
            else
                m_bRealProdCalYn = false;


            // With real-time cost on, the VAT checkbox gets another caption and the real-cost dock
            // is shown; when off, neither control is touched here.
            if(m_bRealProdCalYn)
            {
                this.chkAddVat.Content = J3Main.Properties.Resources.Str06024;
                dck_RealWon.Visibility = System.Windows.Visibility.Visible;
            }

            // bool.Parse accepts only true/false text in any letter case, so a malformed stored
            // value throws out of InitControls.
            this.m_bChangeCompname = bool.Parse(this.m_cfgForm.GetValue("영업이익현황_구분_상호약칭대신상호명", false.ToString()));   //구분별 집계 그룹핑에 있는 상호를 약칭대신 상고명으로.

            InitSpread();

            //지점
            if (GVar.LoginUser.IsAdmin == false)
                cmbOffice.IsEnabled = false;

            // The add-on flag only changes the second argument of the office query (1 or 0). The
            // login user's office is preselected under an "all" top item, and non-admins cannot
            // change it because the combo was disabled just above.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            //창고
            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbStoreHouses", "-1"));

            // The sales-side customer finder allows multiple selection and is scoped to the
            // selected office; the (int) cast throws if SelectedValue is null.
            CustomersFindWindow.Params custParams = new CustomersFindWindow.Params("");
            custParams.IsAllowMultiSelect = true;   //다중선택가능하게..
            custParams.Ocode = (int)cmbOffice.SelectedValue;
            custParams.BizMode = BizMode.SALE;
            fbCustomers.Parms = custParams;

            // The purchase-side finder sets no IsAllowMultiSelect, unlike the sales finder, and
            // uses the BUY mode with the same office.
            CustomersFindWindow.Params buyCustParams = new CustomersFindWindow.Params("");
            buyCustParams.Ocode = (int)cmbOffice.SelectedValue;
            buyCustParams.BizMode = BizMode.BUY;
            fbBuyCustomer.Parms = buyCustParams;

            // The project finder is configured and made visible only when the project add-on is
            // on; otherwise fbProject keeps its declared visibility and Parms.
            if (m_bProjectUseYn)
            {
                ProjectFindWindow.Params ProjectFilterParams = new ProjectFindWindow.Params("");
                ProjectFilterParams.IsAllowAddNew = false;   //등록기능 비허용
                ProjectFilterParams.CCode = -1;         //거래처 필터링 비허용
                fbProject.Parms = ProjectFilterParams;
                fbProject.Visibility = System.Windows.Visibility.Visible;
            }

            //검색어 구분초기화( 모든 윈도우창 사용가능)
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                // One of three product finders is chosen by PC settings. The first setting wins;
                // the second is checked only when the first is false, and the informal finder is
                // used when the second is true. All three get the same multi-select and office
                // options.
                ProductDalvazoFindWindow.Params productParams = new ProductDalvazoFindWindow.Params("");
                productParams.IsAllowMultiSelect = true;
                productParams.IsMultiQtyView = false;
                productParams.Ocode = (int)cmbOffice.SelectedValue;
                fbProduct.Parms = productParams;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
            {
                ProductFindWindow.Params productParams = new ProductFindWindow.Params("");
                productParams.IsAllowMultiSelect = true;
                productParams.IsMultiQtyView = false;
                productParams.Ocode = (int)cmbOffice.SelectedValue;
                fbProduct.Parms = productParams;
            }
            else
            {
                ProductInformalFindWindow.Params productParams = new ProductInformalFindWindow.Params("");
                productParams.IsAllowMultiSelect = true;
                productParams.IsMultiQtyView = false;
                productParams.Ocode = (int)cmbOffice.SelectedValue;
                fbProduct.Parms = productParams;
            }

            //분류별검색
            FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);
            // The two group combos get no "all" top item, unlike the category and maker combos.
            FillComboBoxUtil.Fill(this.cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), null);
            FillComboBoxUtil.Fill(this.cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), null);

            // The keys 0 to 10 equal each item's list position, so SelectedIndex doubles as the
            // grouping key, and 0 is the per-slip grouping tested below.
            List<KeyValuePair<int, string>> items_cbType = new List<KeyValuePair<int, string>>();
            items_cbType.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str01157));
            items_cbType.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str01433));
            items_cbType.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str00635));
            items_cbType.Add(new KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str06020));
            items_cbType.Add(new KeyValuePair<int, string>(4, J3Main.Properties.Resources.Str06021));
            items_cbType.Add(new KeyValuePair<int, string>(5, J3Main.Properties.Resources.Str02102));
            items_cbType.Add(new KeyValuePair<int, string>(6, J3Main.Properties.Resources.Str06019));
            items_cbType.Add(new KeyValuePair<int, string>(7, J3Main.Properties.Resources.Str06026));
            items_cbType.Add(new KeyValuePair<int, string>(8, J3Main.Properties.Resources.Str06667));
            items_cbType.Add(new KeyValuePair<int, string>(9, J3Main.Properties.Resources.Str02163));
            items_cbType.Add(new KeyValuePair<int, string>(10, J3Main.Properties.Resources.Str01168));
            cmbType.ItemsSource = items_cbType;
            // The saved grouping index is parsed with int.Parse, which throws on non-numeric text;
            // the default is 0, the per-slip grouping.
            cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("영업이익현황_집계구분", "0").ToString());


            // Array slots are 0 remarks, 1 detail remarks, 2 project name and 3 purchase-customer
            // name. Slots 2 and 3 are filled only when their feature or permission is on, and they
            // are read back only under the same conditions.
            m_bColVisibleArray[0] = col_remarks.Visible;
            m_bColVisibleArray[1] = col_remarks_det.Visible;
            m_iColVisibleIndexArray[0] = col_remarks.VisibleIndex;
            m_iColVisibleIndexArray[1] = col_remarks_det.VisibleIndex;

            if (m_bProjectUseYn)
            {
                m_bColVisibleArray[2] = col_const_name.Visible;
                m_iColVisibleIndexArray[2] = col_const_name.VisibleIndex;
            }

            if (GVar.Auth.IsVisibleCustBuyInfo)
            {
                m_bColVisibleArray[3] = col_cust_buy_name.Visible;
                m_iColVisibleIndexArray[3] = col_cust_buy_name.VisibleIndex;
            }

            // Records the grouping index in effect at startup.
            m_iLastSelectedGroupIndex = cmbType.SelectedIndex;


            //전표별
            if (cmbType.SelectedIndex == 0)
            {
                // For the per-slip grouping, each captured column gets its recorded visibility and
                // position. The order-type combo replaces the sort-order radio panel.
                col_remarks.Visible = m_bColVisibleArray[0];
                col_remarks.VisibleIndex = m_iColVisibleIndexArray[0];

                col_remarks_det.Visible = m_bColVisibleArray[1];
                col_remarks_det.VisibleIndex = m_iColVisibleIndexArray[1];

                if (m_bProjectUseYn)
                {
                    col_const_name.Visible = m_bColVisibleArray[2];
                    col_const_name.VisibleIndex = m_iColVisibleIndexArray[2];
                    this.col_const_name.ShowInColumnChooser = true;
                }

                this.cmbOrderType.Visibility = System.Windows.Visibility.Visible;
                this.dck_rdoOrdBy.Visibility = System.Windows.Visibility.Collapsed;

                if (GVar.Auth.IsVisibleCustBuyInfo)
                {
                    col_cust_buy_name.Visible = m_bColVisibleArray[3];
                    col_cust_buy_name.VisibleIndex = m_iColVisibleIndexArray[3];
                }
            }
            else // 다른 구분
            {
                // For any other grouping, the remarks columns are hidden and the sort radios
                // replace the order-type combo. The project column is left as it is in this
                // branch.
                col_remarks.Visible = false;
                col_remarks_det.Visible = false;
                
                this.cmbOrderType.Visibility = System.Windows.Visibility.Collapsed;
                this.dck_rdoOrdBy.Visibility = System.Windows.Visibility.Visible;

                if (GVar.Auth.IsVisibleCustBuyInfo)
                {
                    col_cust_buy_name.Visible = false;
                }
            }

            if (GVar.ConfigDB.AddonMarsaYn)
                SetSelectionMode();
            
            // The assignment-type options are keyed 0 to 2 in list order, and the saved index is
            // restored with int.Parse.
            List<KeyValuePair<int, string>> items_cbChType = new List<KeyValuePair<int, string>>();
            items_cbChType.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str05645));
            items_cbChType.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str05646));
            items_cbChType.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str04983));
            cmbChType.ItemsSource = items_cbChType;
            cmbChType.SelectedIndex = int.Parse(m_cfgForm.GetValue("영업이익현황_담당구분", "0").ToString());

            // Each checkbox of this pattern is unchecked only when the stored text equals "False",
            // which is also the default for a missing key. Any other text checks it, including
            // lowercase "false".
            if (m_cfgForm.GetValue("chkDisUse", false.ToString()) == false.ToString())
                chkDisUse.IsChecked = false;
            else
                chkDisUse.IsChecked = true;

            if (m_cfgForm.GetValue("chkAddVat", false.ToString()) == false.ToString())
                chkAddVat.IsChecked = false;
            else
                chkAddVat.IsChecked = true;

            // Without the cash-book permission the checkbox is forced off and hidden, so a saved
            // checked state is ignored.
            if (GVar.Auth.ProfitCashBookYn)
            {
                if (m_cfgForm.GetValue("chkCashBook", false.ToString()) == false.ToString())
                    chkCashBook.IsChecked = false;
                else
                    chkCashBook.IsChecked = true;

                chkCashBook.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                chkCashBook.IsChecked = false;
                chkCashBook.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The share-view checkbox follows the same rule, keyed to the customer-share add-on
            // instead of a permission.
            if (GVar.ConfigDB.AddonCustShare)
            {
                chkShareView.Visibility = System.Windows.Visibility.Visible;
                if (m_cfgForm.GetValue("chkShareView", false.ToString()) == false.ToString())
                    chkShareView.IsChecked = false;
                else
                    chkShareView.IsChecked = true;
            }
            else
            {
                chkShareView.Visibility = System.Windows.Visibility.Collapsed;
                chkShareView.IsChecked = false;
            }

            if (m_cfgForm.GetValue("chkProdHidden", false.ToString()) == false.ToString())
                chkProdHidden.IsChecked = false;
            else
                chkProdHidden.IsChecked = true;

            if (m_cfgForm.GetValue("chkMinusCostNullYn", false.ToString()) == false.ToString())
                chkMinusCostNullYn.IsChecked = false;
            else
                chkMinusCostNullYn.IsChecked = true;

            // The grid-sum setting drives both the checkbox and the visibility of the sum dock.
            if (m_cfgForm.GetValue("chkGridSumYn", false.ToString()) == false.ToString())
            {
                dckGrid_Sum.Visibility = System.Windows.Visibility.Collapsed;
                chkGridSumYn.IsChecked = false;
            }
            else
            {
                dckGrid_Sum.Visibility = System.Windows.Visibility.Visible;
                chkGridSumYn.IsChecked = true;
            }

            // The sample-exclusion index and expander state are parsed strictly; non-numeric or
            // non-boolean text throws.
            cmbSampleExcept.SelectedIndex = int.Parse(m_cfgForm.GetValue("영업이익현황_덤제외구분", "0").ToString());
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            // The formula options are keyed 0 to 3. The selection comes from the database option,
            // not from the form config, so no per-form choice is restored here.
            List<KeyValuePair<int, string>> items_cbPriP = new List<KeyValuePair<int, string>>();
            items_cbPriP.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str06018));
            items_cbPriP.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str06022));
            items_cbPriP.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str06023));
            items_cbPriP.Add(new KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str06025));
            cmbPriPCT.ItemsSource = items_cbPriP;
            cmbPriPCT.SelectedIndex = GVar.ConfigDB.OptProfitFormulaType;

            // The date picker is reset to today on every open rather than restored.
            dtpDate.ToDay();

            // This repeats the order-type and sort panel choice made in the grouping branch, for
            // the same index.
            if (cmbType.SelectedIndex == 0)
            {
                this.cmbOrderType.Visibility = System.Windows.Visibility.Visible;
                this.dck_rdoOrdBy.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.cmbOrderType.Visibility = System.Windows.Visibility.Collapsed;
                this.dck_rdoOrdBy.Visibility = System.Windows.Visibility.Visible;
            }

            cmbOrderType.SelectedIndex = int.Parse(m_cfgForm.GetValue("영업이익현황_상세정렬", "0").ToString());

            // Each radio is set only when its saved value is exactly "True". When neither matches,
            // both keep their declared state. rdoMoveAvg is set second.
            if (m_cfgForm.GetValue("rdoFiFo", false.ToString()) == true.ToString())
                rdoFiFo.IsChecked = true;

            if (m_cfgForm.GetValue("rdoMoveAvg", false.ToString()) == true.ToString())
                rdoMoveAvg.IsChecked = true;

            // Any saved value other than "0" selects ordering by code.
            if (m_cfgForm.GetValue("rdoOrderBy_Index", "0") == "0")
                rdoOrdBy_Name.IsChecked = true;
            else
                rdoOrdBy_Code.IsChecked = true;

            // The double-click target is kept as the raw stored string, default "0".
            mMoveType = m_cfgForm.GetValue("영업이익현황_더블클릭시이동화면", "0");

            // The database setting defaults to GVar.IsDefaultCostSelfValue. When it is off, the
            // self-cost checkbox is hidden and forced unchecked. When it is on, Convert.ToBoolean
            // throws on non-boolean saved text.
            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())))
            {
                chkCostSelfViewYn.Visibility = System.Windows.Visibility.Visible;
                chkCostSelfViewYn.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("chkCostSelfViewYn", false.ToString()));
            }
            else
            {
                chkCostSelfViewYn.Visibility = System.Windows.Visibility.Collapsed;
                chkCostSelfViewYn.IsChecked = false;
            }

            // Without purchase-info permission, the purchase-customer filter panel is hidden and
            // the grid column is hidden by field name. Earlier steps touched that column only when
            // the permission was present.
            if(GVar.Auth.IsVisibleCustBuyInfo == false)
            {
                dplCustBuy.Visibility = System.Windows.Visibility.Collapsed;
                dataGrid1.SetColumnHidden("cust_buy_name", true);
            }

            //제조사별검색
            FillComboBoxUtil.Fill(this.cmbProductMaker, ProductCategoryGroupTable.GetFillComboBoxData("product_maker"), FillComboBoxUtil.TopItemType.ALL, null);


            // True is returned only after every step has run without throwing.
            return true;
        }


    }
}
