/*
 * Handles the category sales tab. The combo handlers save their choice in m_cfgForm and rerun the
 * query by clicking btnQuery, but only when a real change happened. Refresh_Sheet8 builds the
 * customer filter, chooses GetSQL1 or GetSQL2 by product category and loads the result into
 * m_dtTable. It then binds m_dtTable to dataGrid8, optionally with subtotal rows.
 * RefreshSheetFromCustomerBalance lets another screen preset the customer, product and dates, then
 * either queries now or leaves m_bRefresh set for later.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors.DXErrorProvider;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

#endregion

namespace J3Main
{
    /// <summary>
    ///     매출현황(매출유형별)
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        #region Instances

        private void cmbOrderBy5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection, such as when a saved value is
            // restored, so nothing is saved and no query runs.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_월별정렬구분", cmbOrderBy5.SelectedIndex.ToString()); //KeyValue 저장
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbSumType6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("유형별매출현황_소분류별집계구분", cmbSumType6.SelectedIndex.ToString()); //KeyValue 저장

            // Index 4 passes name and norm as merge fields, together with the grid's current merge
            // fields and the category code and name columns. Any other index passes nulls.
            if (cmbSumType6.SelectedIndex == 4)
            {
                var mergedFiels = new List<string>() {"name", "norm"};
                var columns = new List<string>() { "prod_cate_code", "prod_cate_name" };
                var gridFields = GridCellMergeHelper.GetGridMergeFields(dataGrid6);
                GridCellMergeHelper.SetMutliMergeFields(dataview6, mergedFiels, gridFields, columns);
            } else
            {
                GridCellMergeHelper.SetMutliMergeFields(dataview6, null, null, null);
            }
            
                        
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// When _Visible is true, the office and store are applied and the query runs at once.
        /// Otherwise the office and store are kept in m_ocode and m_scode, and m_bRefresh marks
        /// that a refresh is pending.
        /// </summary>
        public void RefreshSheetFromCustomerBalance(string _code, string _cname, bool _Visible, string _ocode,
            DateTime _dtpDate1, DateTime _dtpDate2, string _pcode = "", string _pname = "", string _scode = "")
        {
            fbCustomers.SetTextCode(_code, _cname);
            fbProduct.SetTextCode(_pcode, _pname);
            dtpDate.SelectedDate1 = _dtpDate1;
            dtpDate.SelectedDate2 = _dtpDate2;
            if (_Visible)
            {
                cmbOffice.SelectedValue = _ocode;
                // With the Marsa option, the multi-office editor gets the same office so both
                // office selectors agree.
                if(GVar.ConfigDB.AddonMarsaYn) this.cmbOfficeMutil.EditValue = _ocode;
                // An empty store code leaves the current store selection unchanged.
                if(_scode!="") cmbStoreHouses.SelectedValue = _scode;
                ControlsUtil.PerformClick(btnQuery);
            }
            else
            {
                m_ocode = _ocode;
                if(_scode!="") m_scode = _scode;
                m_bRefresh = true;
            }
        }

        private void cmbOrderBy6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_소분류별정렬구분", cmbOrderBy6.SelectedIndex.ToString()); //KeyValue 저장
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbOrderBy7_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("유형별매출현황_거래처분류별매출정렬구분", cmbOrderBy7.SelectedIndex.ToString()); //KeyValue 저장
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbGroupType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The headers change before the first-selection check, so they also match a restored
            // selection, not only a user change.
            if (cmbGroupType.SelectedIndex == 0)
            {
                this.dataGrid7.Columns["group_code"].Header = Properties.Resources.Str05495; 
                this.dataGrid7.Columns["group_name"].Header = Properties.Resources.Str01661; 
                this.dataGrid8.Columns["group_code"].Header = Properties.Resources.Str05495; 
                this.dataGrid8.Columns["group_name"].Header = Properties.Resources.Str01661; 
            }
            else if (cmbGroupType.SelectedIndex == 1)
            {
                this.dataGrid7.Columns["group_code"].Header = Properties.Resources.Str05495; 
                this.dataGrid7.Columns["group_name"].Header = Properties.Resources.Str01663; 
                this.dataGrid8.Columns["group_code"].Header = Properties.Resources.Str05502; 
                this.dataGrid8.Columns["group_name"].Header = Properties.Resources.Str01663; 
            }
            else
            {
                this.dataGrid7.Columns["group_code"].Header = Properties.Resources.Str05495; 
                this.dataGrid7.Columns["group_name"].Header = Properties.Resources.Str01664; 
                this.dataGrid8.Columns["group_code"].Header = Properties.Resources.Str05501; 
                this.dataGrid8.Columns["group_name"].Header = Properties.Resources.Str01664; 
            }
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("유형별매출현황_거래처분류별매출분류구분", cmbGroupType.SelectedIndex.ToString()); //KeyValue 저장
            ControlsUtil.PerformClick(btnQuery);
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Collapsed and Expanded both save the current IsExpanded state under the same key.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void chkExcludeNotManaged_Click(object sender, RoutedEventArgs e)
        {
        }

        private void chkIncludeZero_Click(object sender, RoutedEventArgs e)
        {
        }

        private void cmbGroupDetail_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 shows dataGrid7 and any other index shows dataGrid8. Like the headers, this
            // runs before the first-selection check.
            if (cmbGroupDetail.SelectedIndex == 0)
            {
                dataGrid7.Visibility = Visibility.Visible;
                dataGrid8.Visibility = Visibility.Hidden;
            } 
            else
            {
                dataGrid7.Visibility = Visibility.Hidden;
                dataGrid8.Visibility = Visibility.Visible;
            }    
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("유형별매출현황_거래처분류별매출집계구분", cmbGroupDetail.SelectedIndex.ToString()); //KeyValue 저장
            ControlsUtil.PerformClick(btnQuery);
        }
                
        /// <summary>
        /// 거래처 분류와 품목아 분류별 매출 탭의 리포트를 조회한다
        /// </summary>
        /// <param name="isSkipMsgBox"></param>
        private void Refresh_Sheet8(bool isSkipMsgBox = false)
        {
            string strSQL = string.Empty;
            string sWhere = string.Empty;
            string sChargeCode = string.Empty;
            string sChargeField = string.Empty;
            string sEndDate = string.Empty;
            string sBeginMonth = string.Empty;
            string sBeginDate = string.Empty;

            // Every exit path below must close waitDialog and restore the arrow cursor.
            Cursor = System.Windows.Input.Cursors.Wait;
            WaitDialog waitDialog = new WaitDialog(Owner, Properties.Resources.Str04546); //"처 리 중 입 니 다  ░░░░░   50%" 

            // The base field defaults to m_sFieldName. In the branches below it becomes "0" when a
            // single employee is chosen, so GetSQL1's opening balance is 0.
            sChargeField = m_sFieldName;

            // Type 0 filters the customer list by the customer's own charge code. Type 5 picks the
            // column by the enabled option, and all other types use the detail charge code.
            if (CmbUserType.SelectedIndex == 0) 
                sChargeCode = "c.charge_code";
            else if (CmbUserType.SelectedIndex == 5)
            {
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    sChargeCode = "sd.charge_code_cp";
                    if (fbEmployees.Code != string.Empty) sChargeField = "0";
                }
                else if (GVar.ConfigDB.AddonWeblink)
                {
                    sChargeCode = "c.wlcharge_code" + (cmbWlChargeType.SelectedIndex + 1);

                    if (fbEmployees.Code != string.Empty) sChargeField = "0";
                }
                else
                {
                    sChargeCode = "sd.charge_code";
                    if (fbEmployees.Code != string.Empty) sChargeField = "0";
                }
            }
            else
            {
                sChargeCode = "sd.charge_code";
                if (fbEmployees.Code != string.Empty) sChargeField = "0";
            }

            // Prior movement runs from the first day of the last begin month up to the day before
            // the report start.
            sEndDate = GMod.AddDay(dtpDate.SelectedDate1, -1, "yyyy-MM-dd");
            sBeginMonth = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1);
            sBeginDate = sBeginMonth + "-01";

            // A begin month of "0000-00" would make the day "0000-00-01", so the month is replaced
            // with "01" to keep the date well formed.
            if (sBeginDate == "0000-00-01") sBeginDate = "0000-01-01";

            // With the Marsa option, the office filter comes from either the single or the
            // multi-office selector, depending on chkOfficeMutil.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (chkOfficeMutil.IsChecked == false)
                {
                    if (cmbOffice.SelectedIndex > 0) sWhere = $" AND (c.ocode = {cmbOffice.SelectedValue?.ToString()})";
                }
                else
                {
                    if (cmbOfficeMutil.SelectedItems.Count > 0)
                        sWhere =
                            $" AND (c.ocode {FillComboBoxUtil.GetComboBoxEditString(cmbOfficeMutil)})";
                }
            }
            else
            {
                if (cmbOffice.SelectedIndex > 0) sWhere = $" AND (c.ocode = {cmbOffice.SelectedValue?.ToString()})";
            }

            // Customers with biztype 2 or with the screen's current business mode are kept; a mode
            // value of 1 gives "c.biztype = 2 OR c.biztype = 1".
            sWhere += $" AND (c.biztype = {2}" + $" OR c.biztype = {(int)this.m_bizMode})"; //거래처 전용

            if (fbCustomers.Code != string.Empty) 
                sWhere = sWhere + " AND c.code = " + fbCustomers.Code;

            if (cmbCustomerCategory.SelectedItems.Count > 0)
                sWhere +=  $" AND c.cust_cate_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory)}";
            if (cmbCustomerCategory2.SelectedItems.Count > 0)
                sWhere +=  $" AND c.cust_cate2_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2)}";
            if (cmbCustomerCategory3.SelectedItems.Count > 0)
                sWhere +=  $" AND c.cust_cate3_code {FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3)}";
            
            // Without rights to all customers, Marsa users see only customers they are in charge
            // of.
            if (GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledTotalCustomerYn == false)
                sWhere += $" AND c.charge_code = {GVar.LoginUser.UserCode}";
            
            if (this.m_bCustHidden)
                sWhere += $" AND c.hidden = 0";

            // For these three database users, if the user has the CustCateBuySaleTypeView right,
            // customers are limited to the employee's customer category 2. An empty lookup result
            // adds no condition.
            if (GVar.Db.DbUser == "customer_db01" || GVar.Db.DbUser =="customer_db02" || GVar.Db.DbUser=="customer_db03")
            {
                if (GVar.Auth.GetValue("CustCateBuySaleTypeView", AuthorityType.VIEW_OR_USE) == true)
                {
                    var custCate2 = GVar.Db.ExecuteScalar($"SELECT e.cust_category2 FROM employees AS e WHERE e.code = {GVar.LoginUser.UserCode}");

                    if (!string.IsNullOrEmpty(custCate2))
                    {
                        sWhere += $" AND c.cust_cate2_code = {custCate2}";
                    }
                }
            }

            // With no product category selected, GetSQL1 gets the begin-month and date range;
            // otherwise GetSQL2 builds the query from the filter and charge column only.
            if (cmbProductCategory.SelectedIndex == 0)
            {
                strSQL = this.GetSQL1(sChargeField, sChargeCode, sBeginMonth, sEndDate, sBeginDate, sWhere);
            }
            else
            {
                strSQL = this.GetSQL2(sWhere, sChargeCode);
            }
            
            try
            {
                // On a query error, the dialog is closed, the cursor restored and the error
                // reported, and the grid is not rebound.
                m_dtTable = GVar.Db.GetDataTable(strSQL);
            }
            catch(Exception ex)
            {
                waitDialog.Close();
                Cursor = System.Windows.Input.Cursors.Arrow;
                GMod.ExceptionCommon(ex, true);
                return;
            }

            // Zero rows only shows a short message; the empty table is still bound so the grid
            // clears.
            if (m_dtTable.Rows.Count == 0) 
            {
                waitDialog.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000); 
            } // 대상이 없습니다

            String group_field = string.Empty;
            group_field = "group_name";

            count_Row(group_field);

            this.dataGrid8.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                // The amount columns that are summed in each subtotal row.
                string[] sField2 =
                {
                    "prev_price", //전일잔액
                    "sale_price", //매출
                    "recv_price", // 수금
                    "dc_price", //할인
                    "bal_price",  // 누적잔액
                    "daysale_price",
                    "dayrecv_price",
                    "daydc_price"
                };


                // Subtotal rows are grouped by group_code and labeled in group_name, unless
                // subtotals are hidden.
                if (chkSubTotalHide8.IsChecked == false)
                    dataGrid8.AddSubTotalRowSingleIndicate(m_dtTable, "group_code", sField2, Properties.Resources.Str04549, "group_name", false); //"  합    계"
                            
                waitDialog.Close();
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000); //"조회되었습니다"
            }

            // Focus moves to the grid whether or not rows were found.
            dataGrid8.Focus();
            
            waitDialog.Close();
            Cursor = System.Windows.Input.Cursors.Arrow;
        }
        #endregion

    }
}
