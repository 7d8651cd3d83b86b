/*
 * Builds the drop-down lists for the report's grouping modes, styles the thirteen result grids,
 * and handles the filter controls of the sales-by-type report. Most lists take their starting
 * index from values saved in m_cfgForm, and several handlers write the new index back under the
 * same keys. Most filter changes set dataGrid1.ItemsSource to null so that rows from an earlier
 * query are not shown under new filters. Some combo changes also call btnQuery.PerformClick to run
 * the query again. Changing the office or user type rebuilds the search parameters of the
 * employee, customer and project finders. cmbReturn and cmbSlipType exclude each other, using two
 * flags so that one change runs only one query.
 */
#pragma warning disable 1591

namespace J3Main.ZALRORIA
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using DbObject;
    using DevExpress.Xpf.Printing;
    using Microsoft.Win32;
    using Modules;
    using static MjWpfControls.MjDataGrid;
    using MjWpfForms;
    using Oracle.ManagedDataAccess.Client;
    using Properties;

    /// <summary>
    /// 유형별 매출이익현황
    /// </summary>
    public partial class JegoTypeReportUC
    {
        private void FillComboSumType()
        {
            var comboDataCols = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, Properties.Resources.Str00796),
                new KeyValuePair<int, string>(1, Properties.Resources.Str05477),
                new KeyValuePair<int, string>(2, Properties.Resources.Str05478),
                new KeyValuePair<int, string>(3, Properties.Resources.Str05481),
                new KeyValuePair<int, string>(4, Properties.Resources.Str05482),
                new KeyValuePair<int, string>(5, Properties.Resources.Str05483),
                new KeyValuePair<int, string>(6, Properties.Resources.Str10018),
                new KeyValuePair<int, string>(7, Properties.Resources.Str10022),
                new KeyValuePair<int, string>(8, "업체/거래번호별"),
            };

            var comboDataCols2 = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, Properties.Resources.Str05491),
                new KeyValuePair<int, string>(1, Properties.Resources.Str05493),
                new KeyValuePair<int, string>(2, Properties.Resources.Str05485),
                new KeyValuePair<int, string>(3, Properties.Resources.Str05486),
                new KeyValuePair<int, string>(4, Properties.Resources.Str05492),
                new KeyValuePair<int, string>(5, Properties.Resources.Str05490),
                new KeyValuePair<int, string>(6, Properties.Resources.Str11063),
                new KeyValuePair<int, string>(7, Properties.Resources.Str11075)
            };
            this.cmbSumType2.ItemsSource = comboDataCols2;
            // The saved index is read as text with "0" as its default, so a first run starts on
            // the first entry; a stored value that is not an integer makes int.Parse throw
            // FormatException.
            this.cmbSumType2.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_상품별집계구분", "0"));

            var comboDataExcelCols = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, Properties.Resources.Str01620),
                new KeyValuePair<int, string>(1, Properties.Resources.Str05484),
                new KeyValuePair<int, string>(2, Properties.Resources.Str05494),
                new KeyValuePair<int, string>(3, Properties.Resources.Str05489),
                new KeyValuePair<int, string>(4, Properties.Resources.Str10013),
                new KeyValuePair<int, string>(5, Properties.Resources.Str05483),
                new KeyValuePair<int, string>(6, Properties.Resources.Str09300),
                new KeyValuePair<int, string>(7, "업체/소분류별"),
                new KeyValuePair<int, string>(8, "업체/일자/상품별"),
                new KeyValuePair<int, string>(9, "업체/일별/과면세별"),
                new KeyValuePair<int, string>(10, "업체/월별/과면세별")
            };
            // Binding the key as SelectedValue means cmbSumType3.SelectedValue gives the int
            // grouping code, while the list shows the resource text.
            this.cmbSumType3.DisplayMemberPath = "Value";
            this.cmbSumType3.SelectedValuePath = "Key";
            this.cmbSumType3.ItemsSource = comboDataExcelCols;
            this.cmbSumType3.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_업체별집계구분", "0"));

            var comboDataCols4 = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, Properties.Resources.Str01153),
                new KeyValuePair<int, string>(1, Properties.Resources.Str01620),
                new KeyValuePair<int, string>(2, Properties.Resources.Str01615),
                new KeyValuePair<int, string>(3, Properties.Resources.Str02163),
                new KeyValuePair<int, string>(4, Properties.Resources.Str01168),
                new KeyValuePair<int, string>(5, Properties.Resources.Str05484),
                new KeyValuePair<int, string>(6, Properties.Resources.Str01937)
            };
            this.cmbSumType4.ItemsSource = comboDataCols4;
            this.cmbSumType4.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_담당별집계구분", "0"));

            var comboDataCols5 = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, Properties.Resources.Str01153),
                new KeyValuePair<int, string>(1, Properties.Resources.Str02192),
                new KeyValuePair<int, string>(2, Properties.Resources.Str01620),
                new KeyValuePair<int, string>(3, Properties.Resources.Str01615),
                new KeyValuePair<int, string>(4, Properties.Resources.Str10019)
            };
            // Option 5 is added only when the project add-on is on, so the list has five or six
            // entries depending on that setting.
            if (GVar.ConfigDB.AddonProjectManage) comboDataCols5.Add(new KeyValuePair<int, string>(5, "업체/프로젝트별"));
            this.cmbSumType5.ItemsSource = comboDataCols5;
            this.cmbSumType5.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_월별집계구분", "0"));

            var comboDataCols6 = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, Properties.Resources.Str14045),
                new KeyValuePair<int, string>(1, Properties.Resources.Str05487),
                new KeyValuePair<int, string>(2, Properties.Resources.Str05488),
                new KeyValuePair<int, string>(3, Properties.Resources.Str10020),
                new KeyValuePair<int, string>(4, Properties.Resources.Str10021)
            };
            this.cmbSumType6.ItemsSource = comboDataCols6;
            this.cmbSumType6.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_소분류별집계구분", "0"));

            var comboDataCols7 = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, Properties.Resources.Str01661),
                new KeyValuePair<int, string>(1, Properties.Resources.Str01663),
                new KeyValuePair<int, string>(2, Properties.Resources.Str01664)
            };

            var comboDataCols8 = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, "대분류별/상품별"),
                new KeyValuePair<int, string>(1, "대분류별/거래처별"),
                new KeyValuePair<int, string>(2, "대분류별 집계"),
                new KeyValuePair<int, string>(3, "대분류/월별"),
                new KeyValuePair<int, string>(4, "대분류/상품/거래처별")
            };
            this.cmbSumType8.ItemsSource = comboDataCols8;
            this.cmbSumType8.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("유형별매출현황_대분류별집계구분", "0"));

            var comboDataCols9 = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, "중분류별/상품별"),
                new KeyValuePair<int, string>(1, "중분류별/거래처별"),
                new KeyValuePair<int, string>(2, "중분류별 집계"),
                new KeyValuePair<int, string>(3, "중분류/월별"),
                new KeyValuePair<int, string>(4, "중분류/상품/거래처별"),
            };
        }

        /// <summary>
        /// Gives every grid the shared style from m_cfgGrid, then formats the numeric columns:
        /// quantity columns use OptQtyDecNum decimal places and amount or price columns use
        /// OptPriceDecNum. Column names are passed as plain strings, so their spelling and case
        /// vary from grid to grid, for example "salePrice" and "saleprice".
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid2.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid3.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid4.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid5.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid6.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid7.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid8.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid9.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid10.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid11.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid12.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid13.SetMjStyle(this.m_cfgGrid, this);
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("jegoPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid2.SetColumnTypeNumber("salePrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid2.SetColumnTypeNumber("jegoPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid3.SetColumnTypeNumber("jegoSalePrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid3.SetColumnTypeNumber("jegoPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid3.SetColumnTypeNumber("buyPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid5.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid6.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid6.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid6.SetColumnTypeNumber("jegoPriceTotal", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid6.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid7.SetColumnTypeNumber("jegoPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid7.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid7.SetColumnTypeNumber("jegoPriceTotal", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid8.SetColumnTypeNumber("jegoPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid9.SetColumnTypeNumber("jegoPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid9.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid10.SetColumnTypeNumber("salePrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid10.SetColumnTypeNumber("jegoPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid10.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid11.SetColumnTypeNumber("storePrice1", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid11.SetColumnTypeNumber("storePrice2", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid11.SetColumnTypeNumber("total_price", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid11.SetColumnTypeNumber("total_price2", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid11.SetColumnTypeNumber("total_price3", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid11.SetColumnTypeNumber("total_price_Bottle", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid12.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid12.SetColumnTypeNumber("jangbuQty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid12.SetColumnTypeNumber("jangbuPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid12.SetColumnTypeNumber("realQty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid12.SetColumnTypeNumber("realPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid12.SetColumnTypeNumber("overQty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid12.SetColumnTypeNumber("overPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid13.SetColumnTypeNumber("jangbuQty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid13.SetColumnTypeNumber("jangbuPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid13.SetColumnTypeNumber("realQty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid13.SetColumnTypeNumber("realPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid13.SetColumnTypeNumber("overQty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid13.SetColumnTypeNumber("overPrice", GVar.ConfigDB.OptPriceDecNum);
        }

        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex, double _price)
        {
            return true;
        }

        /// <summary>
        /// Opens the category popup in search mode as a modal dialog owned by this window's owner.
        /// ShowDialog returns a nullable bool, so only an explicit true applies the chosen
        /// sub-category and clears the old results; cancel or close leaves both unchanged.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            var popup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            popup.Owner = this.Owner;
            if (popup.ShowDialog() == true)
            {
                this.cmbProductCategory.SelectedValue = popup.Code2_Sub_Result;
                this.dataGrid1.ItemsSource = null;
            }
        }

        /// <summary>
        /// Clears the results after every product search, whether or not it succeeded, because the
        /// product filter may have changed.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.dataGrid1.ItemsSource = null;
        }
        /// <summary>
        /// Picks the product search window from PC settings each time the box gains focus. The
        /// Dalvazo window wins over the informal one, and the full window is the fallback. Params is
        /// replaced only when its current type is one of the other two, so a matching type keeps
        /// its existing settings. The check compares ToString() of the nested Params type
        /// ("Outer+Params"), so renaming or moving those window classes breaks the match silently.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // bool.Parse accepts only "True" or "False", in any case, and throws on any other
            // stored text. The Dalvazo setting is checked first, so it wins when both flags are
            // on.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    var parms = new ProductDalvazoFindWindow.Params();
                    // Each of the three branches builds its Params the same way: multi-select on
                    // and the multi-quantity view off.
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    this.fbProduct.Parms = parms;
                }
            }
            else if(bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    var parms = new ProductInformalFindWindow.Params();
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    this.fbProduct.Parms = parms;
                }
            }
            else if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
            {
                var parms = new ProductFindWindow.Params();
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                this.fbProduct.Parms = parms;
            }
        }
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when a first item is selected, such as during initial binding,
            // so only a real change from an earlier choice clears the grid.
            if (e.RemovedItems.Count == 0) return;
            this.dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Switching office reloads the storehouse list for that office, with an "all" entry on top
        /// and the login user's storehouse preselected. It then points the customer, employee and
        /// project finders at the new office code. If SelectedValue is null, the ToString call
        /// throws.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            this.dataGrid1.ItemsSource = null;
            int OCode = int.Parse(this.cmbOffice.SelectedValue.ToString());
            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(OCode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            // m_parm_cust is changed in place and assigned again, so any other settings it holds
            // are kept.
            this.m_parm_cust.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
            this.fbCustomers.Parms = this.m_parm_cust;
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // With the MARSA add-on, the employee finder gets Ocode -1 instead of the chosen
                // office. A new Params object is created here, as in every branch below, so
                // earlier employee search settings are dropped.
                this.m_parm_emp = new EmployeesFindWindow.Params();
                this.m_parm_emp.Ocode = -1;
                this.fbEmployees.Parms = this.m_parm_emp;
            }
            else if (GVar.ConfigDB.AddonShopOrderManageYn && GVar.LoginUser.OfficeCode == 1)
            {
                // This check matches CmbUserType_SelectionChanged: when the shop-order add-on is
                // on and the user logs in at office 1, user type index 5 gets Ocode -1 and every
                // other type gets the chosen office.
                if (this.CmbUserType.SelectedIndex == 5)
                {
                    this.m_parm_emp = new EmployeesFindWindow.Params();
                    this.m_parm_emp.Ocode = -1;
                    this.fbEmployees.Parms = this.m_parm_emp;
                }
                else
                {
                    this.m_parm_emp = new EmployeesFindWindow.Params();
                    this.m_parm_emp.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                    this.fbEmployees.Parms = this.m_parm_emp;
                }
            }
            else
            {
                this.m_parm_emp = new EmployeesFindWindow.Params();
                this.m_parm_emp.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                this.fbEmployees.Parms = this.m_parm_emp;
            }

            if (GVar.ConfigDB.AddonProjectManage)
            {
                this.m_parm_project.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                this.fbProject.Parms = this.m_parm_project;
            }
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            this.dataGrid1.ItemsSource = null;
        }

        private void cmbLoadPlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs each time the content is rendered. A user without VIEW_OR_USE rights for this
        /// window type and m_bizMode has the window closed before anything else happens.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, this.m_bizMode.ToString(), AuthorityType.VIEW_OR_USE) == false)
            {
                this.Close();
                return;
            }

            // When opened to refresh, the office is set before the storehouse. The office change
            // reloads cmbStoreHouses and preselects the user's storehouse, which would overwrite a
            // storehouse set first. m_scode is applied only when it is not null. The flag is
            // cleared after the query so later renders do not query again.
            if (this.m_bRefresh)
            {
                this.cmbOffice.SelectedValue = this.m_ocode;
                if(this.m_scode != null) this.cmbStoreHouses.SelectedValue = this.m_scode;
                this.btnQuery.PerformClick();
                this.m_bRefresh = false;
            }

            this.dtpDate.Focus();
        }

        /// <summary>
        /// 용역거래처 선택 확인 핸들러
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // The old project is cleared because project search is now limited to the customer
                // code just chosen (column 0 of the finder).
                this.fbProject.ClearTextAndCode();
                this.m_parm_project.CCode = this.fbCustomers.GetCodeToInt(0);
                this.fbProject.Parms = this.m_parm_project;
            }
        }

        /// <summary>
        /// 공급거래처 선택 확인 핸들러
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
        }

        /// <summary>
        /// Saves the new user type and clears the results, then scopes the employee finder with the
        /// same office-1, index-5 rule as cmbOffice_SelectionChanged. The query runs again only if
        /// an employee is already chosen, so an empty employee filter waits for the user.
        /// </summary>
        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            this.m_cfgForm.SetValue("유형별매출현황_담당자구분", this.CmbUserType.SelectedIndex.ToString());
            this.dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonShopOrderManageYn && GVar.LoginUser.OfficeCode == 1)
            {
                if (this.CmbUserType.SelectedIndex == 5)
                {
                    this.m_parm_emp = new EmployeesFindWindow.Params();
                    this.m_parm_emp.Ocode = -1;
                    this.fbEmployees.Parms = this.m_parm_emp;
                }
                else
                {
                    this.m_parm_emp = new EmployeesFindWindow.Params();
                    this.m_parm_emp.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                    this.fbEmployees.Parms = this.m_parm_emp;
                }
            }

            if(this.fbEmployees.Code != string.Empty) this.btnQuery.PerformClick();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // The help text comes from a resource string, and the product name is used as the
            // title.
            MessageBox.Show(Properties.Resources.Str05097, GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            this.dataGrid1.ItemsSource = null;
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            this.dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// A non-zero return filter resets the slip-type filter to 0. For example, with cmbSlipType
        /// at 1 and the user picking return index 2: m_bcmbSlipTypeRefresh is set to false, and
        /// setting cmbSlipType to 0 raises its handler at once. That handler saves 0, skips its
        /// query because the flag is false, and sets m_bcmbReturnRefresh to true. Control then
        /// returns here: index 2 is saved, one query runs, and m_bcmbSlipTypeRefresh is restored.
        /// </summary>
        private void cmbReturn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if(this.cmbReturn.SelectedIndex > 0)
            {
                this.m_bcmbSlipTypeRefresh = false;
                this.cmbSlipType.SelectedIndex = 0;
            }

            this.m_cfgForm.SetValue("유형별매출현황_반품구분", this.cmbReturn.SelectedIndex.ToString());

            // m_isLoadCombo has to be true as well, so changes made while it is false never start
            // a query.
            if (this.m_bcmbReturnRefresh == true && m_isLoadCombo)
            {
                this.btnQuery.PerformClick();
            }
            // Restored at the end in every path. If cmbSlipType was already 0, setting it raises
            // no event, and without this line the slip-type combo would stop querying.
            this.m_bcmbSlipTypeRefresh = true;
        }

        /// <summary>
        /// Mirrors cmbReturn_SelectionChanged with the roles swapped: a non-zero slip type resets
        /// the return filter to 0 with that combo's query turned off, so one change gives exactly
        /// one query, and m_bcmbReturnRefresh is restored at the end.
        /// </summary>
        private void cmbSlipType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (this.cmbSlipType.SelectedIndex > 0)
            {
                this.m_bcmbReturnRefresh = false;
                this.cmbReturn.SelectedIndex = 0;
            }
            this.m_cfgForm.SetValue("유형별매출현황_매출구분", this.cmbSlipType.SelectedIndex.ToString());

            if (this.m_bcmbSlipTypeRefresh == true && m_isLoadCombo)
            {
                this.btnQuery.PerformClick();
            }
            this.m_bcmbReturnRefresh = true;
        }

        /// <summary>
        /// Saves the statement-issue filter index and runs the query again once m_isLoadCombo is
        /// true; it does not interact with other combos.
        /// </summary>
        private void cmbRecvPrn1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            this.m_cfgForm.SetValue("유형별매출현황_명세표발행구분", this.cmbRecvPrn1.SelectedIndex.ToString());

            if (m_isLoadCombo) this.btnQuery.PerformClick();
        }

        /// <summary>
        /// Same as cmbRecvPrn1_SelectionChanged, for the invoice-issue filter under its own
        /// settings key.
        /// </summary>
        private void cmbRecvPrn2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            this.m_cfgForm.SetValue("유형별매출현황_계산서발행구분", this.cmbRecvPrn2.SelectedIndex.ToString());

            if (m_isLoadCombo) this.btnQuery.PerformClick();
        }
    }
}

#pragma warning restore 1591
