/*
 * Runs when the query button is clicked: it builds one SQL WHERE clause from the filter controls
 * and passes it to the refresh method of the selected result tab. First it relabels the
 * charge-person column headers to match the chosen charge type. Then it adds the date clause,
 * which opens the string with WHERE, and every later filter adds an AND clause behind it.
 * Configuration flags in GVar.ConfigDB, the GVar.Auth checks and the login user decide which
 * clauses exist at all. The method also reads and writes form fields such as m_isStockDailyCall
 * and m_sWhere.
 */
using System;
using System.Data;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// 판매유형별 통계
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Accumulates the filter text, each piece starting with a space; the refresh methods
            // receive it whole.
            string w = string.Empty;

            // CmbUserType picks which charge column is filtered further down, using the same index
            // values, so the header shown here names that same column. dataGrid1 is relabelled
            // only for index 0, index 5 and unlisted indexes. dataGrid5 is relabelled only when
            // cmbSumType5 has index 1.
            if (CmbUserType.SelectedIndex == 0) {
                dataGrid1.Columns["charge_name"].Header = Properties.Resources.Str01665;
                dataGrid4.Columns["charge_name"].Header = Properties.Resources.Str01665;
                if (cmbSumType5.SelectedIndex == 1)
                    dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str01665;
            } else if (CmbUserType.SelectedIndex == 1) {
                // The resource text has its colon stripped so it can be used as a plain header.
                dataGrid4.Columns["charge_name"].Header = Properties.Resources.Str02257.Replace(":", "");
                if (cmbSumType5.SelectedIndex == 1)
                    dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str02257.Replace(":", "");
            } else if (CmbUserType.SelectedIndex == 2) {
                dataGrid4.Columns["charge_name"].Header = Properties.Resources.Str10014;
                if (cmbSumType5.SelectedIndex == 1)
                    dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str10014;
            } else if (CmbUserType.SelectedIndex == 3) {
                dataGrid4.Columns["charge_name"].Header = Properties.Resources.Str09132;
                if (cmbSumType5.SelectedIndex == 1)
                    dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str09132;
            } else if (CmbUserType.SelectedIndex == 4) {
                dataGrid4.Columns["charge_name"].Header = Properties.Resources.Str01666;
                if (cmbSumType5.SelectedIndex == 1)
                    dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str01666;
            } else if (CmbUserType.SelectedIndex == 5) {
                // For index 5 the header follows the same flag order as the filter below, apart
                // from AddonShopOrderManageYn. With AddonWeblink it copies the text of the chosen
                // cmbWlChargeType entry.
                if (GVar.ConfigDB.AddonCp2201Yn) {
                    dataGrid1.Columns["charge_name"].Header = "담당자1";
                    dataGrid4.Columns["charge_name"].Header = "담당자1";
                    if (cmbSumType5.SelectedIndex == 1)
                        dataGrid5.Columns["cate_remarks"].Header = "담당자1";
                } else if (GVar.ConfigDB.AddonWeblink) {
                    dataGrid1.Columns["charge_name"].Header = cmbWlChargeType.Text;
                    dataGrid4.Columns["charge_name"].Header = cmbWlChargeType.Text;
                    if (cmbSumType5.SelectedIndex == 1)
                        dataGrid5.Columns["cate_remarks"].Header = cmbWlChargeType.Text;
                } else {
                    dataGrid1.Columns["charge_name"].Header = Properties.Resources.Str10014;
                    dataGrid4.Columns["charge_name"].Header = Properties.Resources.Str10014;
                    if (cmbSumType5.SelectedIndex == 1)
                        dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str10014;
                }
            } else {
                dataGrid1.Columns["charge_name"].Header = Properties.Resources.Str10014;
                dataGrid4.Columns["charge_name"].Header = Properties.Resources.Str10014;
                if (cmbSumType5.SelectedIndex == 1)
                    dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str10014;
            }

            // Applies only once after a stock-daily call: it forces the first tab and its first
            // sum type, then clears the flag so later clicks keep the user's own choices.
            if (GVar.ConfigDB.AddonWeblink && m_isStockDailyCall) {
                myTabCtrl.SelectedIndex = 0; // '1. 출고분석'
                cmbSumType1.SelectedIndex = 0; // sd.sale_date
                m_isStockDailyCall = false;
            }

            // Date type 0 filters the header's deal date over an inclusive date range. Any other
            // index filters the detail's creation timestamp instead.
            if (cmbDateType.SelectedIndex == 0) {
                w += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            } else {
                // The end bound is the end date plus one day minus one second, which is 23:59:59
                // of that day. Rows created at any time on the last day are therefore kept.
                w += string.Format(" WHERE sd.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));
            }

            // With AddonMarsaYn and no total-customer permission, only customers whose charge_code
            // is the logged-in user are included.
            if (GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledTotalCustomerYn == false) {
                w += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            // An employee filter applies when either a multi-selection or a single code is
            // present. The column comes from CmbUserType and the comparison is appended
            // afterwards.
            if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode) || !string.IsNullOrEmpty(fbEmployees.Code)) {


                switch (CmbUserType.SelectedIndex) {
                    case 0:
                        w += " AND c.charge_code";
                        break;
                    case 1:
                        w += " AND sd.charge_code";
                        break;
                    case 2:
                        w += " AND sd.data_creator";
                        break;
                    case 3:
                        w += " AND pd.sale_charge_code";
                        break;
                    case 4:
                        w += " AND c.charge_code2";
                        break;
                    case 5:
                        //담당자3
                        if (GVar.ConfigDB.AddonShopOrderManageYn) {
                            w += " AND sd.shop_charge_code";
                        } else if (GVar.ConfigDB.AddonCp2201Yn) {
                            w += " AND sd.charge_code_cp";
                        } else if (GVar.ConfigDB.AddonWeblink) {
                            // The column number is the combo index plus one, so index 0 gives
                            // wlcharge_code1 and index 2 gives wlcharge_code3.
                            w += " AND c.wlcharge_code" + (cmbWlChargeType.SelectedIndex + 1);
                        }
                        break;
                }
                // ResultMutiCode is appended straight after the column name, so it carries its own
                // operator. A single Code gets " = code" instead.
                if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode)) {
                    w += fbEmployees.ResultMutiCode;
                } else {
                    w = w + " = " + fbEmployees.Code;
                }
            }
            // The customer, project and purchase-customer pickers all follow the same rule: a
            // multi-selection wins over a single code, and an empty single code adds nothing.
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null) {
                if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null) {
                    w += string.Format(" AND c.code = {0}", fbCustomers.Code);
                }
            } else {
                w += string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
            }
            if (fbProject.ResultMutiCode == "" || fbProject.ResultMutiCode == null) {
                if (!fbProject.Code.Equals(string.Empty) && fbProject.Code != null) {
                    w += string.Format(" AND sd.gcode = {0}", fbProject.Code);
                }
            } else {
                w += string.Format(" AND sd.gcode {0}", fbProject.ResultMutiCode);
            }

            // Index 1 keeps detail rows without a taxno and index 2 keeps rows with one. Index 0
            // leaves the rows unfiltered.
            if (cmbRecvPrn2.SelectedIndex == 1) {
                w += " AND sd.taxno IS NULL";
            } else if (cmbRecvPrn2.SelectedIndex == 2) {
                w += " AND sd.taxno IS NOT NULL";
            }
            // The receipt filter applies only while cmbRecvPrn1 is visible, so a hidden combo with
            // a leftover selection has no effect.
            if (cmbRecvPrn1.IsVisible && cmbRecvPrn1.SelectedIndex == 1) {
                w += " AND s.receipt_yn = 0";
            } else if (cmbRecvPrn1.IsVisible && cmbRecvPrn1.SelectedIndex == 2) {
                w += " AND s.receipt_yn = true";
            }

            // When m_bCustHidden is set, only customers with hidden = 0 are included.
            if (m_bCustHidden) w += " AND c.hidden = 0";
            if (cmbProdVat.SelectedIndex > 0) {
                // Index 0 means all rows, so the stored tax_type is the index minus one. Index 1
                // gives tax_type = 0 and index 2 gives 1.
                w += " AND sd.tax_type = " + (cmbProdVat.SelectedIndex - 1);
            }

            // Only AddonMarsaYn offers the multi-office combo; otherwise a single office is
            // filtered. When m_bShareView is set, the office match is widened to the header
            // office, the customer office, or any customer with custshare set.
            if (GVar.ConfigDB.AddonMarsaYn) {
                if (chkOfficeMutil.IsChecked == false) {
                    if (cmbOffice.SelectedIndex > 0) {
                        if (m_bShareView) {
                            w += " AND (s.ocode = " + cmbOffice.SelectedValue + " OR c.ocode = " + cmbOffice.SelectedValue + " OR c.custshare = true)";
                        } else {
                            w = w + " AND s.ocode = " + cmbOffice.SelectedValue;
                        }
                    }
                } else if (cmbOfficeMutil.SelectedItems.Count > 0) {
                    if (m_bShareView) {
                        // Both {0} placeholders take the same multi-select string from the first
                        // argument.
                        w += string.Format(" AND (s.ocode {0} OR c.ocode {0} OR c.custshare = true)", FillComboBoxUtil.GetComboBoxEditString(cmbOfficeMutil, false), FillComboBoxUtil.GetComboBoxEditString(cmbOfficeMutil, false));
                    } else {
                        w += string.Format(" AND s.ocode {0}", FillComboBoxUtil.GetComboBoxEditString(cmbOfficeMutil, false));
                    }
                }
            } else {
                if (cmbOffice.SelectedIndex > 0) {
                    if (m_bShareView) {
                        w += " AND (s.ocode = " + cmbOffice.SelectedValue + " OR c.ocode = " + cmbOffice.SelectedValue + " OR c.custshare = true)";
                    } else {
                        w = w + " AND s.ocode = " + cmbOffice.SelectedValue;
                    }
                }
            }

            // Index 0 of the store-house combo means all, so filtering starts at index 1. The same
            // applies to the other single-select combos below that test SelectedIndex > 0.
            if (cmbStoreHouses.SelectedIndex > 0) {
                w = w + " AND sd.scode = " + cmbStoreHouses.SelectedValue;
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn) {
                if (cmbChangeBrinelixPrintType.SelectedIndex > 0) {
                    w = w + " AND sd.brinelix_print_type = " + cmbChangeBrinelixPrintType.SelectedValue;
                }
            }

            // m_bViewMe limits rows to those created by the login user. Only a user who has
            // m_bViewAdmin and is an admin or office admin is exempt.
            if (m_bViewMe) {
                if (!m_bViewAdmin || !GVar.LoginUser.IsAdminOrOfficeAdmin) {
                    w += " AND sd.data_creator = " + GVar.LoginUser.UserCode;
                }
            }
            // A single product code filters by pcode only when it parses to a value above zero.
            // Otherwise the product text is matched with LIKE without wildcards, with single
            // quotes doubled.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null) {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) {
                    w = w + " AND sd.pcode = " + fbProduct.Code;
                } else {
                    if (fbProduct.Text != string.Empty) {
                        w = w + " AND sd.pname LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
                    }
                    // The load-place filter is skipped on tab 1 and is only reached when no
                    // product code was used.
                    if (myTabCtrl.SelectedIndex != 1 && !cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty)) {
                        w = w + " AND pl.loadplace = '" + cmbLoadPlace.Text.ToString().Replace("'", "''") + "'";
                    }
                }
            } else {
                w += string.Format(" AND sd.pcode  {0}", fbProduct.ResultMutiCode);
            }

            if (cmbProductCategory.SelectedIndex > 0) {
                // The category code is matched as a prefix. A selected value of 12 matches 12, 120
                // and 1234.
                w = w + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
            }

            // FillComboBoxUtil.GetComboBoxEditString supplies the operator and list, which are
            // appended after the column like ResultMutiCode.
            if (cmbProductGroup1.SelectedItems.Count > 0) {
                w += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0) {
                w += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
            }

            if (cmbProductMaker.SelectedIndex > 0) {
                w = w + " AND p.maker_code = " + cmbProductMaker.SelectedValue;
            }
            // The customer-category combos are gated by GetComboBoxEditSelectCheck rather than by
            // a count of selected items.
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory)) {
                w += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));
            }
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory2)) {
                w += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));
            }
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory3)) {
                w += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));
            }

            // Index 1 keeps rows with quantity zero or above and index 2 keeps rows with a
            // negative quantity.
            if (cmbReturn.SelectedIndex == 1) {
                w += " AND sd.qty >= 0";
            } else if (cmbReturn.SelectedIndex == 2) {
                w += " AND sd.qty < 0";
            }
            if (!searchManageBox.IsEmpty()) {
                // The search box's SQL is wrapped in parentheses so that any OR inside it stays
                // bound within this one AND term.
                w = w + " AND (" + searchManageBox.GetSQL() + ")";
            }
            if (cmbVatYN.SelectedIndex == 1) {
                w += " AND sd.vat <> 0";
            } else if (cmbVatYN.SelectedIndex == 2) {
                w += " AND sd.vat = 0";
            }

            if (cmbSlipType.SelectedIndex > 0) {
                w = w + " AND sd.slip_type = " + cmbSlipType.SelectedValue;
            }
            if (string.IsNullOrEmpty(fbCustomersBuy.ResultMutiCode)) {
                if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null) {
                    w += string.Format(" AND pd.cust_buy_code_d = {0}", fbCustomersBuy.Code);
                }
            } else {
                w = w + " AND pd.cust_buy_code_d " + fbCustomersBuy.ResultMutiCode;
            }

            // When this box is checked, rows are limited to store houses with hidden = 0.
            if (chkShowHiddinStoreHouseYn.IsChecked == true) {
                w += " AND sh.hidden = 0";
            }

            // The snapshot taken here holds only the clauses built so far. The consignee,
            // charge-permission, customer-category and shop-type clauses added below are not in
            // m_sWhere.
            if(GVar.ConfigDB.AddonAllalor && m_bAllalor_2022) m_sWhere = w;

            // Applies only in sale mode with delivery enabled and non-empty text. Quotes are
            // doubled, and the text is matched anywhere in the column that cmbConsignee selects.
            // An index outside 0–7 adds nothing.
            if (GVar.ConfigDB.AddonSaleDelivery && m_bizMode == BizMode.SALE && !string.IsNullOrEmpty(txtConsignee.Text)) {
                string consignee = txtConsignee.Text.Replace("'", "''");
                switch (cmbConsignee.SelectedIndex) {
                    case 0:
                        w += string.Format(" AND sd.consignee_name LIKE '%{0}%'", consignee);
                        break;
                    case 1:
                        w += string.Format(" AND sd.consignee_telno LIKE '%{0}%'", consignee);
                        break;
                    case 2:
                        w += string.Format(" AND sd.consignee_hpno LIKE '%{0}%'", consignee);
                        break;
                    case 3:
                        w += string.Format(" AND sd.consignee_zipcode LIKE '%{0}%'", consignee);
                        break;
                    case 4:
                        w += string.Format(" AND sd.consignee_addr_m LIKE '%{0}%'", consignee);
                        break;
                    case 5:
                        w += string.Format(" AND sd.transport_msg LIKE '%{0}%'", consignee);
                        break;
                    case 6:
                        w += string.Format(" AND sd.tracking_number LIKE '%{0}%'", consignee);
                        break;
                    case 7:
                        w += string.Format(" AND sd.orderno LIKE '%{0}%'", consignee);
                        break;
                }
            }

            // Outside AddonMarsaYn, a user without the other-customer permission sees only
            // customers where they are the first or second charge person. Both comparisons are
            // grouped in parentheses so the OR stays inside the AND chain.
            if (!GVar.ConfigDB.AddonMarsaYn && !GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true)) {
                w += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode); // '담당자'
                w += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode); // '담당자2'
            }

            // For these three database users with the extra permission, the user's employee record
            // supplies cust_category2. An empty result adds no filter.
            if (GVar.Db.DbUser == "tenant0001" || GVar.Db.DbUser == "tenant0002" || GVar.Db.DbUser == "tenant0003") {
                if (GVar.Auth.GetValue("CustCateBuySaleTypeView", DbObject.AuthorityType.VIEW_OR_USE, false, false)) {
                    var code2 = GVar.Db.ExecuteScalar(string.Format("SELECT e.cust_category2 FROM employees AS e WHERE e.code = {0}", GVar.LoginUser.UserCode), false);
                    if (!string.IsNullOrEmpty(code2))
                        w += string.Format(" AND c.cust_cate2_code = {0}", code2);
                }
            }

            // The shop-type filter exists only when one of the shop add-on flags is on. Index 1
            // keeps rows with shop_type 0 and index 2 keeps the rest.
            if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket) {
                if (cmbInputTypeShop.SelectedIndex == 1) {
                    w += " AND sd.shop_type = 0";
                } else if (cmbInputTypeShop.SelectedIndex == 2) {
                    w += " AND sd.shop_type <> 0";
                }
            }


            // Each tab's grid is unbound before its refresh method runs with the finished clause.
            // An index above 10 runs no query.
            switch (myTabCtrl.SelectedIndex) {
                case 0:
                    if (dataGrid1.ItemsSource != null) dataGrid1.ItemsSource = null;
                    Refresh_Sheet1(w);
                    break;
                case 1:
                    if (dataGrid2.ItemsSource != null) dataGrid2.ItemsSource = null;
                    Refresh_Sheet2(w);
                    break;
                case 2:
                    if (dataGrid3.ItemsSource != null) dataGrid3.ItemsSource = null;
                    Refresh_Sheet3(w);
                    break;
                case 3:
                    if (dataGrid4.ItemsSource != null) dataGrid4.ItemsSource = null;
                    Refresh_Sheet4(w);
                    break;
                case 4:
                    if (dataGrid5.ItemsSource != null) dataGrid5.ItemsSource = null;
                    Refresh_Sheet5(w);
                    break;
                case 5:
                    if (dataGrid12.ItemsSource != null) dataGrid12.ItemsSource = null;
                    Refresh_Sheet12(w);
                    break;
                case 6:
                    if (dataGrid6.ItemsSource != null) dataGrid6.ItemsSource = null;
                    Refresh_Sheet6(w);
                    break;
                case 7:
                    // When cmbGroupDetail is not at index 0, Refresh_Sheet8 is called with false
                    // instead of the clause, so the filters built above are not passed to it.
                    if (cmbGroupDetail.SelectedIndex == 0) {
                        if (dataGrid7.ItemsSource != null) dataGrid7.ItemsSource = null;
                        Refresh_Sheet7(w);
                    } else {
                        if (dataGrid8.ItemsSource != null) dataGrid8.ItemsSource = null;
                        Refresh_Sheet8(false);
                    }
                    break;
                case 8:
                    if (dataGrid9.ItemsSource != null) dataGrid9.ItemsSource = null;
                    Refresh_Sheet9(w);
                    break;
                case 9:
                    if (dataGrid10.ItemsSource != null) dataGrid10.ItemsSource = null;
                    Refresh_Sheet10(w);
                    break;
                case 10:
                    if (dataGrid11.ItemsSource != null) dataGrid11.ItemsSource = null;
                    Refresh_Sheet11(w);
                    break;
            }
        }
    }
}
