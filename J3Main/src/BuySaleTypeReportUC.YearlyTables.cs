/*
 * Handles the year-based view of a sales-by-type report. It reprices rows that carry a multi-price
 * type, and it reacts to combo box and key events by switching dataGrid11 columns and headers,
 * saving selections through m_cfgForm and re-running the query by clicking btnQuery. Two builders
 * pivot a source table of (dealdate, sumval) rows into a table with one Double column per year,
 * starting at the year of dtpDate.SelectedDate1, for GetDiffYearCnt years. When there are at least
 * two years they add a last-minus-previous-year column. Each builder also adds a matching
 * GridColumn to dataGrid11 for every generated column, so the grid and the returned table must
 * stay in step.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjLib.DB;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// BuySaleTypeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Recomputes the sale base price of every row in m_dtTable that has a multi-price type.
        /// For each such row it feeds the current price, the type and the buy, sale and base prices
        /// to FnPrice.GetMultiPrice and writes the result back over mootobase_price.
        /// </summary>
        private void SetAllalorSaleMutilPrice()
        {
            // DataTable.Select filter: only rows whose mootoprice_type is above zero are repriced,
            // and rows with 0 or a negative type keep their price.
            DataRow[] arrRow = m_dtTable.Select(" mootoprice_type > 0");
            // With no matching rows nothing is written, and AcceptChanges is not called either.
            if (arrRow.Length <= 0) return;
            for (int i = 0; i < arrRow.Length; i++)
            {
                // All values go through ToString and double.Parse or int.Parse, so each of these
                // columns must hold a numeric value. A DBNull gives an empty string and a
                // FormatException.
                arrRow[i]["mootobase_price"] =
               FnPrice.GetMultiPrice(double.Parse(arrRow[i]["mootobase_price"].ToString()), BizMode.SALE, int.Parse(arrRow[i]["mootoprice_type"].ToString()),
                                     double.Parse(arrRow[i]["mootobase_buyprice"].ToString()),
                                     double.Parse(arrRow[i]["mootobase_saleprice"].ToString()),
                                     double.Parse(arrRow[i]["mootobase_baseprice"].ToString()));
            }
            // Commits the overwritten prices so the rows return to RowState Unchanged, with the
            // new prices as their original values.
            m_dtTable.AcceptChanges();
        }

        #region ...이벤트 처리...


        /// <summary>
        /// RemovedItems is empty when an item is selected with no previous selection, so the
        /// consignee text is cleared only on a real change of selection.
        /// </summary>
        private void cmbConsignee_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            txtConsignee.Text = string.Empty;
        }

        /// <summary>
        /// Enter in the consignee box runs the same path as pressing the query button.
        /// </summary>
        private void txtConsignee_PreviewKeyDown(object sender, KeyEventArgs e)
        {
           if (e.Key == Key.Return)
            {
                Modules.ControlsUtil.PerformClick(btnQuery);
            }
        }

        /// <summary>
        /// Adjusts the grid for the chosen yearly grouping. Columns are reset first, then the
        /// customer-detail columns are offered or hidden, and then the cate_remarks header is
        /// renamed. Saving and re-querying happen only on a real change.
        /// </summary>
        private void cmbSumType10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // These two columns are hidden on every call. Grouping index 2 puts comp_name_10 back
            // into the column chooser further down.
            comp_name_10.ShowInColumnChooser = false;
            comp_name_10.Visible = false;

            col_ccode2_5.ShowInColumnChooser = false;
            col_ccode2_5.Visible = false;

            // For index 2 the customer-detail columns are only made available in the column
            // chooser. Their Visible state is left as it is, so the user adds them from the
            // chooser.
            if (cmbSumType10.SelectedIndex == 2)
            {
                col_zipcode_10.ShowInColumnChooser = true;
                col_m_email_10.ShowInColumnChooser = true;
                col_faxno_10.ShowInColumnChooser = true;
                col_hpno_10.ShowInColumnChooser = true;
                col_telno_10.ShowInColumnChooser = true;
                col_m_address_10.ShowInColumnChooser = true;

                col_userdefine_1_10.ShowInColumnChooser = true;
                col_userdefine_2_10.ShowInColumnChooser = true;
                col_userdefine_3_10.ShowInColumnChooser = true;
                // The extra user-defined and web-link charge columns are touched only when
                // AddonWeblink is on. Otherwise their settings are left unchanged in both
                // branches.
                if (GVar.ConfigDB.AddonWeblink)
                {
                    col_userdefine_4_10.ShowInColumnChooser = true;
                    col_userdefine_5_10.ShowInColumnChooser = true;
                    col_userdefine_6_10.ShowInColumnChooser = true;
                    col_userdefine_7_10.ShowInColumnChooser = true;
                    col_userdefine_8_10.ShowInColumnChooser = true;
                    col_userdefine_9_10.ShowInColumnChooser = true;
                    col_userdefine_10_10.ShowInColumnChooser = true;
                    col_userdefine_11_10.ShowInColumnChooser = true;
                    col_userdefine_12_10.ShowInColumnChooser = true;
                    col_userdefine_13_10.ShowInColumnChooser = true;
                    col_userdefine_14_10.ShowInColumnChooser = true;
                    col_userdefine_15_10.ShowInColumnChooser = true;
                    col_userdefine_16_10.ShowInColumnChooser = true;
                    col_wlcharge_name1_10.ShowInColumnChooser = true;
                    col_wlcharge_name2_10.ShowInColumnChooser = true;
                    col_wlcharge_name3_10.ShowInColumnChooser = true;
                    col_wlcharge_name4_10.ShowInColumnChooser = true;
                    col_wlcharge_name5_10.ShowInColumnChooser = true;
                    col_wlcharge_name6_10.ShowInColumnChooser = true;
                    col_wlcharge_name7_10.ShowInColumnChooser = true;
                    col_wlcharge_name8_10.ShowInColumnChooser = true;
                }
                col_customer_category_1_10.ShowInColumnChooser = true;
                col_customer_category_2_10.ShowInColumnChooser = true;
                col_customer_category_3_10.ShowInColumnChooser = true;
            }
            else
            {
                // For any other grouping the detail columns are both removed from the chooser and
                // hidden, so none stays shown after a switch away from index 2.
                col_zipcode_10.ShowInColumnChooser = false;
                col_m_email_10.ShowInColumnChooser = false;
                col_faxno_10.ShowInColumnChooser = false;
                col_hpno_10.ShowInColumnChooser = false;
                col_telno_10.ShowInColumnChooser = false;
                col_m_address_10.ShowInColumnChooser = false;

                col_userdefine_1_10.ShowInColumnChooser = false;
                col_userdefine_2_10.ShowInColumnChooser = false;
                col_userdefine_3_10.ShowInColumnChooser = false;
                col_customer_category_1_10.ShowInColumnChooser = false;
                col_customer_category_2_10.ShowInColumnChooser = false;
                col_customer_category_3_10.ShowInColumnChooser = false;
                if (GVar.ConfigDB.AddonWeblink)
                {
                    col_userdefine_4_10.ShowInColumnChooser = false;
                    col_userdefine_5_10.ShowInColumnChooser = false;
                    col_userdefine_6_10.ShowInColumnChooser = false;
                    col_userdefine_7_10.ShowInColumnChooser = false;
                    col_userdefine_8_10.ShowInColumnChooser = false;
                    col_userdefine_9_10.ShowInColumnChooser = false;
                    col_userdefine_10_10.ShowInColumnChooser = false;
                    col_userdefine_11_10.ShowInColumnChooser = false;
                    col_userdefine_12_10.ShowInColumnChooser = false;
                    col_userdefine_13_10.ShowInColumnChooser = false;
                    col_userdefine_14_10.ShowInColumnChooser = false;
                    col_userdefine_15_10.ShowInColumnChooser = false;
                    col_userdefine_16_10.ShowInColumnChooser = false;
                    col_wlcharge_name1_10.ShowInColumnChooser = false;
                    col_wlcharge_name2_10.ShowInColumnChooser = false;
                    col_wlcharge_name3_10.ShowInColumnChooser = false;
                    col_wlcharge_name4_10.ShowInColumnChooser = false;
                    col_wlcharge_name5_10.ShowInColumnChooser = false;
                    col_wlcharge_name6_10.ShowInColumnChooser = false;
                    col_wlcharge_name7_10.ShowInColumnChooser = false;
                    col_wlcharge_name8_10.ShowInColumnChooser = false;
                }
                col_zipcode_10.Visible = false;
                col_m_email_10.Visible = false;
                col_faxno_10.Visible = false;
                col_hpno_10.Visible = false;
                col_telno_10.Visible = false;
                col_m_address_10.Visible = false;

                col_userdefine_1_10.Visible = false;
                col_userdefine_2_10.Visible = false;
                col_userdefine_3_10.Visible = false;
                col_customer_category_1_10.Visible = false;
                col_customer_category_2_10.Visible = false;
                col_customer_category_3_10.Visible = false;
                if (GVar.ConfigDB.AddonWeblink)
                {
                    col_userdefine_4_10.Visible = false;
                    col_userdefine_5_10.Visible = false;
                    col_userdefine_6_10.Visible = false;
                    col_userdefine_7_10.Visible = false;
                    col_userdefine_8_10.Visible = false;
                    col_userdefine_9_10.Visible = false;
                    col_userdefine_10_10.Visible = false;
                    col_userdefine_11_10.Visible = false;
                    col_userdefine_12_10.Visible = false;
                    col_userdefine_13_10.Visible = false;
                    col_userdefine_14_10.Visible = false;
                    col_userdefine_15_10.Visible = false;
                    col_userdefine_16_10.Visible = false;
                    col_wlcharge_name1_10.Visible = false;
                    col_wlcharge_name2_10.Visible = false;
                    col_wlcharge_name3_10.Visible = false;
                    col_wlcharge_name4_10.Visible = false;
                    col_wlcharge_name5_10.Visible = false;
                    col_wlcharge_name6_10.Visible = false;
                    col_wlcharge_name7_10.Visible = false;
                    col_wlcharge_name8_10.Visible = false;
                }
            }


            // The header of the shared cate_remarks column follows the grouping. Indices outside
            // 0–3 leave the previous header in place.
            switch (cmbSumType10.SelectedIndex)
            {
                case 0:
                    dataGrid11.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str00074;
                    break;
                case 1:
                    // For grouping index 1 the header depends on CmbUserType as well. Any index
                    // other than 0–4 falls back to the same text as index 2. The resource used for
                    // index 1 has its colons stripped.
                    if (CmbUserType.SelectedIndex == 0)	//거래처
                        dataGrid11.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str01665;
                    else if (CmbUserType.SelectedIndex == 1)	//사원
                        dataGrid11.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str02257.Replace(":", "");
                    else if (CmbUserType.SelectedIndex == 2)	//부서
                        dataGrid11.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str10014;
                    else if (CmbUserType.SelectedIndex == 3)	//원가부서
                        dataGrid11.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str09132;
                    else if (CmbUserType.SelectedIndex == 4)	//영업자
                        dataGrid11.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str01666;
                    else
                        dataGrid11.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str10014;
                    break;
                case 2:
                    dataGrid11.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str01617;

                    comp_name_10.ShowInColumnChooser = true;
                    col_ccode2_10.ShowInColumnChooser = true;
                    break;
                case 3:
                    dataGrid11.Columns["cate_remarks"].Header = J3Main.Properties.Resources.Str00086;
                    break;
            }

            // Everything above also runs on the initial selection. Persisting the choice, toggling
            // chkAllProduct and re-querying happen only when a previous item was replaced.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_년도별집계구분", this.cmbSumType10.SelectedIndex.ToString());
            // The chkAllProduct check box is shown only for grouping index 3 and collapsed for the
            // others.
            if (cmbSumType10.SelectedIndex == 3)
                chkAllProduct.Visibility = Visibility.Visible;
            else
                chkAllProduct.Visibility = Visibility.Collapsed;

            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Saves the sort choice and re-runs the query, but only on a real change, for the same
        /// reason as the grouping handler.
        /// </summary>
        private void cmbOrderBy10_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_년도별정렬구분", this.cmbOrderBy10.SelectedIndex.ToString());
            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        /// <summary>
        /// Builds a single-row summary. It has one Double column per year holding the sum of sumval
        /// for that year, plus a difference column. tot_amt is the sum over all year columns, and
        /// cate_remarks and dPart5 are copied from the first source row.
        /// </summary>
        private DataTable MakeNewTableWithBinding_year1(DataTable _table)
        {
            DataTable _newTable = new DataTable();

            double dTotal = 0;
            // Number of year columns to create. The loop below runs this many times.
            int iDiff = GetDiffYearCnt();

            //Grid에 보여질 컬럼을 Add 한다.
            _newTable.Rows.Add(_newTable.NewRow());
            // The row was added before any column existed. Each column added afterwards extends
            // that existing row with a DBNull cell, which the loops below fill in.
            _newTable.Columns.Add("code", typeof(int));
            _newTable.Columns.Add("cate_remarks", typeof(string));
            _newTable.Columns.Add("tot_amt", typeof(double));
            _newTable.Columns.Add("dPart5", typeof(string));

            GridColumn clm;
            string str년;

            DateTime dtpFromDt = (DateTime)dtpDate.SelectedDate1;

            // With start year Y and iDiff 3 this yields grid Names Date_0, Date_1, Date_2 and
            // field names Date_Y, Date_Y+1, Date_Y+2. Table columns and grid columns are added in
            // pairs.
            for (int i = 0; i < iDiff; i++)
            {
                clm = new GridColumn();
                str년 = dtpFromDt.AddYears(i).ToString("yyyy");

                clm.Header = str년;
                clm.Name = "Date_" + i.ToString();
                // The field name is keyed by year text rather than by index, because the
                // difference column later looks cells up by year.
                clm.FieldName = "Date_" + clm.Header.ToString();
                clm.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                _newTable.Columns.Add(clm.FieldName, typeof(Double));
                dataGrid11.Columns.Add(clm);
                // Decimal places come from the price setting when radioPrice11 is checked and from
                // the amount setting otherwise.
                dataGrid11.SetColumnTypeNumber(clm.FieldName, ((radioPrice11.IsChecked == true) ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum), false, false);
                foreach (DataRow dr in _newTable.Rows)
                {
                    string strSum = "SUM(sumval)";
                    // dealdate in the source table must hold the four-digit year as text for this
                    // filter to match. Only rows of year i contribute to column i.
                    string strWhere = string.Format("dealdate = '{0}'", dtpFromDt.AddYears(i).ToString("yyyy"));

                    dr[clm.FieldName] = GMod.ConvertToDouble(_table.Compute(strSum, strWhere));
                    // With a single row, dTotal ends as the sum of all year cells.
                    dTotal += GMod.ConvertToDouble(dr[clm.FieldName]);
                }
            }

            // The difference column exists only when there are at least two years. Example: 150 in
            // the last year and 100 in the year before gives 50.
            if (iDiff > 1)
            {
                clm = new GridColumn();
                clm.Header = "증감(" + dtpFromDt.AddYears(iDiff - 1).ToString("yyyy") + " - " + dtpFromDt.AddYears(iDiff - 2).ToString("yyyy") + ")";
                clm.Name = "증감";
                clm.FieldName = "증감";
                clm.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                _newTable.Columns.Add(clm.FieldName, typeof(Double));
                dataGrid11.Columns.Add(clm);
                
                dataGrid11.SetColumnTypeNumber(clm.FieldName, ((radioPrice11.IsChecked == true) ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum), false, false);
                foreach (DataRow dr in _newTable.Rows)
                {
                    // The direct double casts rely on both year cells having just been filled by
                    // the loop above.
                    dr[clm.FieldName] = (double)dr["Date_" + dtpFromDt.AddYears(iDiff - 1).ToString("yyyy")] - (double)dr["Date_" + dtpFromDt.AddYears(iDiff - 2).ToString("yyyy")];
                }
            }

            // _table must have at least one row, since Rows[0] is read without a check.
            _newTable.Rows[0]["cate_remarks"] = _table.Rows[0]["cate_remarks"];
            _newTable.Rows[0]["tot_amt"] = dTotal;
            _newTable.Rows[0]["dPart5"] = _table.Rows[0]["dPart5"].ToString();

            return _newTable;
        }

        /// <summary>
        /// Builds one row per distinct code found in the column named by GetCmbUserTypeCode, with a
        /// Double column per year and a difference column. Year columns also get group summaries in
        /// dataGrid11.
        /// </summary>
        private DataTable MakeNewTableWithBinding_year2(DataTable _table)
        {
            string checkFieldName = string.Empty;
            DataTable _newTable = new DataTable();
            int iDiff = GetDiffYearCnt();

            //Grid에 보여질 컬럼을 Add 한다.

            _newTable.Columns.Add("code", typeof(int));
            _newTable.Columns.Add("cate_remarks", typeof(string));
            _newTable.Columns.Add("tot_amt", typeof(double));
            _newTable.Columns.Add("code1", typeof(int));

            DateTime dtpFromDt = (DateTime)this.dtpDate.SelectedDate1;

            // -1 is the "no group yet" marker, so a real code of -1 in the first row would not
            // start a row.
            int tempCode = -1;

            // The returned name is used both to read codes, which are cast to int, and inside the
            // Compute filter below.
            checkFieldName = GetCmbUserTypeCode();



            // A new row starts only when the code differs from the previous source row. The source
            // must be ordered by this code, or the same code yields several output rows.
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                
                if (tempCode != (int)_table.Rows[i][checkFieldName])
                {
                    tempCode = (int)_table.Rows[i][checkFieldName];
                    DataRow newRow = _newTable.NewRow();
                    newRow["code"] = _table.Rows[i][checkFieldName];
                    newRow["cate_remarks"] = _table.Rows[i]["charge_name"];
                    // tot_amt starts from the group's first source row. The year loop below then
                    // adds each year's sum on top of that value.
                    newRow["tot_amt"] = _table.Rows[i]["tot_amt"];
                    newRow["code1"] = _table.Rows[i][checkFieldName];
                    _newTable.Rows.Add(newRow);
                }
            }

            //동적컬럼 Add




            GridColumn clm;
            string str년;
            for (int i = 0; i < iDiff; i++)
            {
                clm = new GridColumn();
                str년 = dtpFromDt.AddYears(i).ToString("yyyy");
                clm.Header = str년;
                clm.Name = "Date_" + i.ToString();
                clm.FieldName = "Date_" + clm.Header.ToString();
                clm.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                _newTable.Columns.Add(clm.FieldName, typeof(Double));
                dataGrid11.Columns.Add(clm);
                
                dataGrid11.SetColumnTypeNumber(clm.FieldName, ((radioPrice11.IsChecked == true) ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum), false, false);
                // Unlike the single-row builder, each year column here also gets a group summary
                // in dataGrid11.
                dataGrid11.AddGroupSummary(clm.FieldName, ((radioPrice11.IsChecked == true) ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum));
 
                foreach (DataRow dr in _newTable.Rows)
                {
                    string strSum = "SUM(sumval)";
                    // Example: code 7 and year Y give "<code column> = 7 AND dealdate = 'Y'",
                    // which sums sumval for that code in that year only.
                    string strWhere = string.Format("{2} = {0} AND dealdate = '{1}'", dr["code"], str년, checkFieldName);
                    
                    dr[clm.FieldName] = GMod.ConvertToDouble(_table.Compute(strSum, strWhere));
                    dr["tot_amt"] = GMod.ConvertToDouble(dr["tot_amt"]) + GMod.ConvertToDouble(dr[clm.FieldName]);
                }
            }

            // Same last-minus-previous-year column as in the single-row builder, computed per code
            // row.
            if (iDiff > 1)
            {
                clm = new GridColumn();
                clm.Header = "증감(" + dtpFromDt.AddYears(iDiff - 1).ToString("yyyy") + " - " + dtpFromDt.AddYears(iDiff - 2).ToString("yyyy") + ")";
                clm.Name = "증감";
                clm.FieldName = "증감";
                clm.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                _newTable.Columns.Add(clm.FieldName, typeof(Double));
                dataGrid11.Columns.Add(clm);
                
                dataGrid11.SetColumnTypeNumber(clm.FieldName, ((radioPrice11.IsChecked == true) ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum), false, false);
                foreach (DataRow dr in _newTable.Rows)
                {
                    dr[clm.FieldName] = (double)dr["Date_" + dtpFromDt.AddYears(iDiff - 1).ToString("yyyy")] - (double)dr["Date_" + dtpFromDt.AddYears(iDiff - 2).ToString("yyyy")];
                }
            }

            return _newTable;
        }
    }
}
