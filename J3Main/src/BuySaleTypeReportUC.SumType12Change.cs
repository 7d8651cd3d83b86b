/*
 * Reshapes the grids of the sales-by-type report and reacts to its option controls.
 * DeleteYearColumn prunes date, "증감" and, in one configuration, per-year columns and summaries
 * from dataGrid11, and GetDiffYearCnt gives the inclusive number of calendar years in the date
 * range. The selection and click handlers save the chosen option in m_cfgForm under fixed keys
 * and, in most cases, re-run the report by clicking btnQuery. The cmbSumType12 handler also saves
 * dataGrid12's column layout when leaving mode 2 and restores it when entering mode 2.
 * CopyTotalSummary rebuilds one grid's total summaries from another's.
 */
using J3Main.Modules;

namespace J3Main
{
    public partial class BuySaleTypeReportUC : MdiChildCommon, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Removes the generated period columns and their summaries from dataGrid11, matching them
        /// by substrings of FieldName rather than by exact names.
        /// </summary>
        private void DeleteYearColumn()
        {
            // With both the Allalor addon and m_bAllalor_2022 set, the per-year columns and summaries
            // go as well as the date and "증감" columns; otherwise only the date and "증감" ones are
            // removed.
            if(GVar.ConfigDB.AddonAllalor && m_bAllalor_2022)
            {
                // Walks backwards so that RemoveAt only shifts items that have already been
                // checked; a forward loop would skip the item that follows each removed one.
                for (int i = dataGrid11.Columns.Count - 1; i >= 0; i--)
                {
                    if (dataGrid11.Columns[i].FieldName.Contains("year_"))
                        dataGrid11.Columns.RemoveAt(i);
                    else if (dataGrid11.Columns[i].FieldName.Contains("Date_") || dataGrid11.Columns[i].FieldName.Contains("증감"))
                        dataGrid11.Columns.RemoveAt(i);
                }

                // Group and total summaries are matched on "year_" and "Date_" only, while columns
                // are also matched on "증감".
                for (int i = dataGrid11.GroupSummary.Count - 1; i >= 0; i--)
                {
                    if (dataGrid11.GroupSummary[i].FieldName.Contains("year_"))
                        dataGrid11.GroupSummary.RemoveAt(i);
                    else if (dataGrid11.GroupSummary[i].FieldName.Contains("Date_"))
                        dataGrid11.GroupSummary.RemoveAt(i);
                }
                
                for (int i = dataGrid11.TotalSummary.Count - 1; i >= 0; i--)
                {
                    if (dataGrid11.TotalSummary[i].FieldName.Contains("year_"))
                        dataGrid11.TotalSummary.RemoveAt(i);
                    else if (dataGrid11.TotalSummary[i].FieldName.Contains("Date_"))
                        dataGrid11.TotalSummary.RemoveAt(i);
                }
            
            }
            else
            {
                // The same backward removal, but any "year_" columns and summaries are kept in
                // this branch.
                for (int i = dataGrid11.Columns.Count - 1; i >= 0; i--)
                {
                    if (dataGrid11.Columns[i].FieldName.Contains("Date_") || dataGrid11.Columns[i].FieldName.Contains("증감"))
                        dataGrid11.Columns.RemoveAt(i);
                }

                for (int i = dataGrid11.GroupSummary.Count - 1; i >= 0; i--)
                {
                    if (dataGrid11.GroupSummary[i].FieldName.Contains("Date_"))
                        dataGrid11.GroupSummary.RemoveAt(i);
                }

                for (int i = dataGrid11.TotalSummary.Count - 1; i >= 0; i--)
                {
                    if (dataGrid11.TotalSummary[i].FieldName.Contains("Date_"))
                        dataGrid11.TotalSummary.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Counts calendar years inclusively from the years alone, ignoring month and day: a range
        /// starting in year Y and ending in year Y+2 gives 3. If the end date falls in an earlier
        /// year than the start, the result is zero or negative.
        /// </summary>
        private int GetDiffYearCnt()
        {
            return dtpDate.SelectedDate2.Date.Year - dtpDate.SelectedDate1.Date.Year + 1;
        }

        private void cmbOrderBy12_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // No removed items means there was no earlier selection, as when the saved index is
            // first applied. In that case nothing is stored and no query is run.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_주별정렬구분", cmbOrderBy12.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        /// <summary>
        /// Switches dataGrid12 between its aggregation modes by showing, hiding and retitling
        /// columns, then stores the mode and re-runs the query.
        /// </summary>
        private void cmbSumType12_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The stored mode is still the previous one here, because the new index is saved
            // further down. So when leaving mode 2, each column's visibility and position are
            // saved under its Name and Name + "_idx" for case 2 to restore later.
            if (int.Parse(m_cfgForm.GetValue("유형별매출현황_월별집계구분", "0")) == 2)
            {
                for (int i = 0; i < dataGrid12.Columns.Count; i++)
                {
                    m_cfgForm.SetValue(dataGrid12.Columns[i].Name, dataGrid12.Columns[i].Visible.ToString());
                    m_cfgForm.SetValue(dataGrid12.Columns[i].Name + "_idx", dataGrid12.Columns[i].VisibleIndex.ToString());
                }
            }
            // Both columns start hidden and out of the column chooser in every mode; case 2 puts
            // them back into the chooser.
            comp_name12.ShowInColumnChooser = false;
            comp_name12.Visible = false;
            col_ccode2_12.ShowInColumnChooser = false;
            col_ccode2_12.Visible = false;
            // The second product code column is offered only in mode 3.
            if (cmbSumType12.SelectedIndex != 3)
            {
                col_pcode2_12.ShowInColumnChooser = false;
                col_pcode2_12.Visible = false;
            }
            else
            {
                col_pcode2_12.ShowInColumnChooser = true;
                col_pcode2_12.Visible = true;
            }
            // The customer detail, user-defined and category columns belong to mode 2. Leaving it
            // hides them and removes them from the chooser. Entering it only re-adds them to the
            // chooser, because case 2 sets their visibility from the saved layout.
            if (cmbSumType12.SelectedIndex != 2)
            {
                col_zipcode_12.ShowInColumnChooser = false;
                col_m_email_12.ShowInColumnChooser = false;
                col_faxno_12.ShowInColumnChooser = false;
                col_hpno_12.ShowInColumnChooser = false;
                col_telno_12.ShowInColumnChooser = false;
                col_m_address_12.ShowInColumnChooser = false;
                col_userdefine_1_12.ShowInColumnChooser = false;
                col_userdefine_2_12.ShowInColumnChooser = false;
                col_userdefine_3_12.ShowInColumnChooser = false;
                col_customer_category_1_12.ShowInColumnChooser = false;
                col_customer_category_2_12.ShowInColumnChooser = false;
                col_customer_category_3_12.ShowInColumnChooser = false;

                col_zipcode_12.Visible = false;
                col_m_email_12.Visible = false;
                col_faxno_12.Visible = false;
                col_hpno_12.Visible = false;
                col_telno_12.Visible = false;
                col_m_address_12.Visible = false;
                col_userdefine_1_12.Visible = false;
                col_userdefine_2_12.Visible = false;
                col_userdefine_3_12.Visible = false;
                col_customer_category_1_12.Visible = false;
                col_customer_category_2_12.Visible = false;
                col_customer_category_3_12.Visible = false;

                // These extra user-defined and charge columns are handled only when the Weblink
                // addon is enabled; otherwise they are left untouched.
                if (GVar.ConfigDB.AddonWeblink)
                {
                    col_userdefine_9_12.ShowInColumnChooser = false;
                    col_userdefine_9_12.Visible = false;
                    col_userdefine_10_12.ShowInColumnChooser = false;
                    col_userdefine_10_12.Visible = false;
                    col_userdefine_11_12.ShowInColumnChooser = false;
                    col_userdefine_11_12.Visible = false;
                    col_userdefine_12_12.ShowInColumnChooser = false;
                    col_userdefine_12_12.Visible = false;
                    col_userdefine_13_12.ShowInColumnChooser = false;
                    col_userdefine_13_12.Visible = false;
                    col_userdefine_14_12.ShowInColumnChooser = false;
                    col_userdefine_14_12.Visible = false;
                    col_userdefine_15_12.ShowInColumnChooser = false;
                    col_userdefine_15_12.Visible = false;
                    col_userdefine_16_12.ShowInColumnChooser = false;
                    col_userdefine_16_12.Visible = false;
                    col_wlcharge_name1_12.ShowInColumnChooser = false;
                    col_wlcharge_name1_12.Visible = false;
                    col_wlcharge_name2_12.ShowInColumnChooser = false;
                    col_wlcharge_name2_12.Visible = false;
                    col_wlcharge_name3_12.ShowInColumnChooser = false;
                    col_wlcharge_name3_12.Visible = false;
                    col_wlcharge_name4_12.ShowInColumnChooser = false;
                    col_wlcharge_name4_12.Visible = false;
                    col_wlcharge_name5_12.ShowInColumnChooser = false;
                    col_wlcharge_name5_12.Visible = false;
                    col_wlcharge_name6_12.ShowInColumnChooser = false;
                    col_wlcharge_name6_12.Visible = false;
                    col_wlcharge_name7_12.ShowInColumnChooser = false;
                    col_wlcharge_name7_12.Visible = false;
                    col_wlcharge_name8_12.ShowInColumnChooser = false;
                    col_wlcharge_name8_12.Visible = false;
                }
            }
            else
            {
                col_zipcode_12.ShowInColumnChooser = true;
                col_m_email_12.ShowInColumnChooser = true;
                col_faxno_12.ShowInColumnChooser = true;
                col_hpno_12.ShowInColumnChooser = true;
                col_telno_12.ShowInColumnChooser = true;
                col_m_address_12.ShowInColumnChooser = true;
                col_userdefine_1_12.ShowInColumnChooser = true;
                col_userdefine_2_12.ShowInColumnChooser = true;
                col_userdefine_3_12.ShowInColumnChooser = true;
                if (GVar.ConfigDB.AddonWeblink)
                {
                    col_userdefine_9_12.ShowInColumnChooser = true;
                    col_userdefine_10_12.ShowInColumnChooser = true;
                    col_userdefine_11_12.ShowInColumnChooser = true;
                    col_userdefine_12_12.ShowInColumnChooser = true;
                    col_userdefine_13_12.ShowInColumnChooser = true;
                    col_userdefine_14_12.ShowInColumnChooser = true;
                    col_userdefine_15_12.ShowInColumnChooser = true;
                    col_userdefine_16_12.ShowInColumnChooser = true;
                    col_wlcharge_name1_12.ShowInColumnChooser = true;
                    col_wlcharge_name2_12.ShowInColumnChooser = true;
                    col_wlcharge_name3_12.ShowInColumnChooser = true;
                    col_wlcharge_name4_12.ShowInColumnChooser = true;
                    col_wlcharge_name5_12.ShowInColumnChooser = true;
                    col_wlcharge_name6_12.ShowInColumnChooser = true;
                    col_wlcharge_name7_12.ShowInColumnChooser = true;
                    col_wlcharge_name8_12.ShowInColumnChooser = true;
                }
                col_customer_category_1_12.ShowInColumnChooser = true;
                col_customer_category_2_12.ShowInColumnChooser = true;
                col_customer_category_3_12.ShowInColumnChooser = true;
            }
            // The shared "cate_remarks" column is retitled for each mode. Index 4 and any other
            // index keep the previous header.
            switch (cmbSumType12.SelectedIndex)
            {
                case 0:
                    dataGrid12.Columns["cate_remarks"].Header = Properties.Resources.Str00074;
                    break;
                case 1:
                    // In mode 1 the header also depends on CmbUserType. Index 2 and any index not
                    // listed share Str10014.
                    if (CmbUserType.SelectedIndex == 0)
                        dataGrid12.Columns["cate_remarks"].Header = Properties.Resources.Str01665;
                    else if (CmbUserType.SelectedIndex == 1)
                        dataGrid12.Columns["cate_remarks"].Header = Properties.Resources.Str02257.Replace(":", "");
                    else if (CmbUserType.SelectedIndex == 2)
                        dataGrid12.Columns["cate_remarks"].Header = Properties.Resources.Str10014;
                    else if (CmbUserType.SelectedIndex == 3)
                        dataGrid12.Columns["cate_remarks"].Header = Properties.Resources.Str09132;
                    else if (CmbUserType.SelectedIndex == 4)
                        dataGrid12.Columns["cate_remarks"].Header = Properties.Resources.Str01666;
                    else
                        dataGrid12.Columns["cate_remarks"].Header = Properties.Resources.Str10014;
                    break;
                case 2:
                    dataGrid12.Columns["cate_remarks"].Header = Properties.Resources.Str01617;

                    comp_name12.ShowInColumnChooser = true;
                    col_ccode2_12.ShowInColumnChooser = true;

                    // Restores saved visibility. A column with no saved entry reads as "False" and
                    // is hidden.
                    for (int i = 0; i < dataGrid12.Columns.Count; i++)
                    {
                        dataGrid12.Columns[i].Visible = bool.Parse(m_cfgForm.GetValue(dataGrid12.Columns[i].Name, false.ToString()));
                    }
                    // Positions are applied in a second pass, after every column's visibility is
                    // set, and only to columns saved as visible. A visible column with no saved
                    // position receives -1.
                    for (int i = 0; i < dataGrid12.Columns.Count; i++)
                    {
                        if (bool.Parse(m_cfgForm.GetValue(dataGrid12.Columns[i].Name, false.ToString())))
                        {
                            dataGrid12.Columns[i].VisibleIndex = System.Convert.ToInt32(m_cfgForm.GetValue(dataGrid12.Columns[i].Name + "_idx", "-1"));
                        }
                    }
                    // These five columns are always shown in mode 2, whatever the saved layout
                    // says.
                    dataGrid12.Columns["code1"].Visible = true;
                    dataGrid12.Columns["comp_name"].Visible = true;
                    dataGrid12.Columns["charge_name"].Visible = true;
                    dataGrid12.Columns["charge_name2"].Visible = true;
                    dataGrid12.Columns["tot_amt"].Visible = true;
                    break;
                case 3:
                    dataGrid12.Columns["cate_remarks"].Header = Properties.Resources.Str00086;
                    break;
                default:
                    break;
            }
            // On the first selection the column setup above still runs, but the mode is not saved,
            // the checkbox and construction-name columns below are not updated and no query is
            // run.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("유형별매출현황_월별집계구분", cmbSumType12.SelectedIndex.ToString());

            // The all-products checkbox is offered only in mode 3.
            if (cmbSumType12.SelectedIndex == 3)
            {
                chkAllProduct12.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                chkAllProduct12.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The construction name column is only for mode 5, which also shows comp_name. That is
            // a different field from comp_name12, which was hidden above.
            if (cmbSumType12.SelectedIndex != 5)
            {
                col_const_name_12.ShowInColumnChooser = false;
                col_const_name_12.Visible = false;
            }
            else
            {
                comp_name.ShowInColumnChooser = true;
                comp_name.Visible = true;

                col_const_name_12.ShowInColumnChooser = true;
                col_const_name_12.Visible = true;
            }
            ControlsUtil.PerformClick(btnQuery);
        }
        /// <summary>
        /// Stores the selected print type and clears the results grid instead of re-running the
        /// query, so no results are shown until the next query.
        /// </summary>
        private void cmbChangeBrinelixPrintType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {            
            if (e.RemovedItems.Count == 0) return;
            if (cmbChangeBrinelixPrintType.SelectedValue != null)
            {
                m_cfgForm.SetValue("유형별매출현황_출력차수", cmbChangeBrinelixPrintType.SelectedValue.ToString());
            }
            else
            {
                // With no selected value, the stored setting is written back unchanged, or as "-1"
                // if none was stored.
                m_cfgForm.SetValue("유형별매출현황_출력차수", m_cfgForm.GetValue("유형별매출현황_출력차수", "-1"));
            }
            dataGrid1.ItemsSource = null;
        }
        private void chkGroupbyNorm_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so this stores "True", "False" or an empty string when
            // the state is indeterminate.
            m_cfgForm.SetValue("유형별매출현황_상품집계_규격별집계", chkGroupbyNorm.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);

        }

        /// <summary>
        /// Adds a "dealdate" summary to targetGrid first, then copies every other total summary
        /// from sourceGrid; the source's own "dealdate" summary is skipped.
        /// </summary>
        private void CopyTotalSummary(MjWpfControls.MjDataGrid sourceGrid, MjWpfControls.MjDataGrid targetGrid)
        {
            targetGrid.AddTotalSummary("dealdate");
            foreach(var item in sourceGrid.TotalSummary)
            {
                // On tab index 2, comp_name becomes a Count summary that keeps the source display
                // format. It is added only when gsCompanyTotalCnt is visible and otherwise
                // dropped. On other tabs comp_name is copied like any other field.
                if (item.FieldName == "comp_name" && myTabCtrl.SelectedIndex == 2)
                {
                    if (gsCompanyTotalCnt.Visible)
                    {
                        targetGrid.TotalSummary.Add(DevExpress.Data.SummaryItemType.Count, "comp_name").DisplayFormat = item.DisplayFormat;
                    }
                }
                else if (item.FieldName != "dealdate")
                {
                    // Copies the field with its original summary type; the display format is not
                    // carried over here.
                    targetGrid.AddTotalSummary(item.FieldName, 0, item.SummaryType);
                }
            }
        }
    }
}
