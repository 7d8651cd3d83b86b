/*
 * Reconfigures the fifth report grid when the summary-type combo changes, then re-runs the query.
 * Column layouts are kept in m_cfgForm under per-column keys. The plain name and "_idx" keys hold
 * the layout used while 2 is the stored summary type. The "_prodvis" and "_prodidx" keys hold the
 * layout used by the product item. The handler first saves the outgoing layout, then hides or
 * offers columns in the column chooser by selected index and sets the "cate_remarks" header. Only
 * for a real change from a previous item does it store the new index and click the query button.
 */
namespace J3Main
{
    using DevExpress.Export;
    using DevExpress.Xpf.Grid;
    using DevExpress.XtraPrinting;
    using FluentFTP;
    using J3Main.Modules;
    using J3Main.Properties;
    using MjLib;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Handles both the initial selection, where RemovedItems is empty and only visibility and
        /// headers are applied, and later changes, where layouts are saved and restored and the
        /// query runs. Example: moving from index 2 to index 3 saves the index-2 layout and
        /// restores the product layout. It then shows col_pcode2_5, hides the customer detail
        /// columns, sets the header to Str00086, shows chkAllProduct and queries.
        /// </summary>
        private void cmbSumType5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int colIndex;
            // The stored type is only overwritten near the end of the handler, so this reads the
            // previous summary type. When that type was 2, every column's visibility and order are
            // saved here so that case 2 can restore them later. int.Parse throws if the stored
            // text is not a number; "0" is passed as the default.
            if (int.Parse(m_cfgForm.GetValue("유형별매출현황_월별집계구분", "0")) == 2)
            {
                colIndex = 0;
                while (colIndex < this.dataGrid5.Columns.Count)
                {
                    // Each column's visibility goes under its Name and its position under Name
                    // plus "_idx"; the position is saved even for hidden columns.
                    m_cfgForm.SetValue(this.dataGrid5.Columns[colIndex].Name, this.dataGrid5.Columns[colIndex].Visible.ToString());
                    m_cfgForm.SetValue(this.dataGrid5.Columns[colIndex].Name + "_idx", this.dataGrid5.Columns[colIndex].VisibleIndex.ToString());
                    colIndex++;
                }
            }
            // These two columns start hidden for every type. Case 2 offers them in the chooser
            // again, and index 5 makes comp_name visible, but only on a change from a previous
            // item.
            this.comp_name.ShowInColumnChooser = false;
            this.comp_name.Visible = false;
            this.col_ccode2_5.ShowInColumnChooser = false;
            this.col_ccode2_5.Visible = false;
            // Leaving the product item saves its full layout under "_prodvis" and "_prodidx",
            // storing -1 as the index of hidden columns. Only then are the product-only columns
            // hidden and removed from the chooser, so their last state is what gets saved.
            if ((e.RemovedItems.Count > 0) && (e.RemovedItems[0].ToString() == "[3, 상품별]"))
            {
                int i;
                for (i = 0; i < this.dataGrid5.Columns.Count; i++)
                {
                    m_cfgForm.SetValue(this.dataGrid5.Columns[i].Name + "_prodvis", this.dataGrid5.Columns[i].Visible.ToString());
                    m_cfgForm.SetValue(this.dataGrid5.Columns[i].Name + "_prodidx", this.dataGrid5.Columns[i].Visible ? this.dataGrid5.Columns[i].VisibleIndex.ToString() : "-1");
                }
                this.col_prod_remarks_5.ShowInColumnChooser = false;
                this.col_prod_remarks_5.Visible = false;
                this.col_userdefine1_product5.ShowInColumnChooser = false;
                this.col_userdefine1_product5.Visible = false;
                this.col_userdefine2_product5.ShowInColumnChooser = false;
                this.col_userdefine2_product5.Visible = false;
                this.col_userdefine3_product5.ShowInColumnChooser = false;
                this.col_userdefine3_product5.Visible = false;
                this.col_userdefine4_product5.ShowInColumnChooser = false;
                this.col_userdefine4_product5.Visible = false;
                this.col_userdefine5_product5.ShowInColumnChooser = false;
                this.col_userdefine5_product5.Visible = false;
                this.col_userdefine6_product5.ShowInColumnChooser = false;
                this.col_userdefine6_product5.Visible = false;
                this.col_userdefine7_product5.ShowInColumnChooser = false;
                this.col_userdefine7_product5.Visible = false;
                this.col_userdefine8_product5.ShowInColumnChooser = false;
                this.col_userdefine8_product5.Visible = false;
                this.col_userdefine9_product5.ShowInColumnChooser = false;
                this.col_userdefine9_product5.Visible = false;
                this.col_userdefine10_product5.ShowInColumnChooser = false;
                this.col_userdefine10_product5.Visible = false;
                this.col_cust_buy_name5.ShowInColumnChooser = false;
                this.col_cust_buy_name5.Visible = false;
            }
            else if ((e.RemovedItems.Count > 0) && (e.AddedItems[0].ToString() == "[3, 상품별]"))
            {
                int i;
                for (i = 0; i < this.dataGrid5.Columns.Count; i++)
                {
                    // IndexOf > 0 requires the fragment to appear after the first character of the
                    // name. The matched fragments are those of the columns hidden when leaving the
                    // product item.
                    if ((this.dataGrid5.Columns[i].Name.ToString().IndexOf("_product5") > 0) || ((this.dataGrid5.Columns[i].Name.ToString().IndexOf("prod_remarks") > 0) || (this.dataGrid5.Columns[i].Name.ToString().IndexOf("_cust_buy_name5") > 0)))
                    {
                        this.dataGrid5.Columns[i].Visible = bool.Parse(m_cfgForm.GetValue(this.dataGrid5.Columns[i].Name + "_prodvis", false.ToString()));
                    }
                    // This applies to every column that is now visible, not only product ones, so
                    // the whole column order follows the saved product layout; a missing key
                    // yields -1.
                    if (this.dataGrid5.Columns[i].Visible)
                    {
                        this.dataGrid5.Columns[i].VisibleIndex = Convert.ToInt32(m_cfgForm.GetValue(this.dataGrid5.Columns[i].Name + "_prodidx", "-1"));
                    }
                }
                // Only chooser entries are enabled here; the actual visibility of these columns
                // comes from the saved values restored in the loop above.
                this.col_prod_remarks_5.ShowInColumnChooser = true;
                this.col_userdefine1_product5.ShowInColumnChooser = true;
                this.col_userdefine2_product5.ShowInColumnChooser = true;
                this.col_userdefine3_product5.ShowInColumnChooser = true;
                this.col_userdefine4_product5.ShowInColumnChooser = true;
                this.col_userdefine5_product5.ShowInColumnChooser = true;
                this.col_userdefine6_product5.ShowInColumnChooser = true;
                this.col_userdefine7_product5.ShowInColumnChooser = true;
                this.col_userdefine8_product5.ShowInColumnChooser = true;
                this.col_userdefine9_product5.ShowInColumnChooser = true;
                this.col_userdefine10_product5.ShowInColumnChooser = true;
                this.col_cust_buy_name5.ShowInColumnChooser = true;
            }
            // The second product code column exists only for index 3 and is forced visible there,
            // whatever the saved layout says.
            if (this.cmbSumType5.SelectedIndex != 3)
            {
                this.col_pcode2_5.ShowInColumnChooser = false;
                this.col_pcode2_5.Visible = false;
            }
            else
            {
                this.col_pcode2_5.ShowInColumnChooser = true;
                this.col_pcode2_5.Visible = true;
            }
            // Customer detail columns belong to index 2 only. For any other index they are hidden
            // and removed from the chooser. At index 2 they become available in the chooser but
            // keep their current visibility.
            if (this.cmbSumType5.SelectedIndex != 2)
            {
                this.col_zipcode_5.ShowInColumnChooser = false;
                this.col_m_email_5.ShowInColumnChooser = false;
                this.col_faxno_5.ShowInColumnChooser = false;
                this.col_hpno_5.ShowInColumnChooser = false;
                this.col_telno_5.ShowInColumnChooser = false;
                this.col_m_address_5.ShowInColumnChooser = false;
                this.col_userdefine_1_5.ShowInColumnChooser = false;
                this.col_userdefine_2_5.ShowInColumnChooser = false;
                this.col_userdefine_3_5.ShowInColumnChooser = false;
                this.col_userdefine_4_5.ShowInColumnChooser = false;
                this.col_userdefine_5_5.ShowInColumnChooser = false;
                this.col_userdefine_6_5.ShowInColumnChooser = false;
                this.col_userdefine_7_5.ShowInColumnChooser = false;
                this.col_userdefine_8_5.ShowInColumnChooser = false;
                this.col_customer_category_1_5.ShowInColumnChooser = false;
                this.col_customer_category_2_5.ShowInColumnChooser = false;
                this.col_customer_category_3_5.ShowInColumnChooser = false;
                this.col_comp_remarks5.ShowInColumnChooser = false;
                this.col_comp_memo5.ShowInColumnChooser = false;
                this.col_remainamount5.ShowInColumnChooser = false;
                this.col_limit_amt5.ShowInColumnChooser = false;
                this.col_zipcode_5.Visible = false;
                this.col_m_email_5.Visible = false;
                this.col_faxno_5.Visible = false;
                this.col_hpno_5.Visible = false;
                this.col_telno_5.Visible = false;
                this.col_m_address_5.Visible = false;
                this.col_userdefine_1_5.Visible = false;
                this.col_userdefine_2_5.Visible = false;
                this.col_userdefine_3_5.Visible = false;
                this.col_userdefine_4_5.Visible = false;
                this.col_userdefine_5_5.Visible = false;
                this.col_userdefine_6_5.Visible = false;
                this.col_userdefine_7_5.Visible = false;
                this.col_userdefine_8_5.Visible = false;
                this.col_customer_category_1_5.Visible = false;
                this.col_customer_category_2_5.Visible = false;
                this.col_customer_category_3_5.Visible = false;
                this.col_comp_remarks5.Visible = false;
                this.col_comp_memo5.Visible = false;
                this.col_remainamount5.Visible = false;
                this.col_limit_amt5.Visible = false;
                // With the Weblink add-on on, its extra user-defined and charge-name columns are
                // offered only at index 5 here and at index 2 below. At index 5 they are only
                // offered in the chooser, not made visible. With the add-on off, these columns are
                // not touched by this handler.
                if (GVar.ConfigDB.AddonWeblink)
                {
                    if (this.cmbSumType5.SelectedIndex != 5)
                    {
                        this.col_userdefine_9_5.ShowInColumnChooser = false;
                        this.col_userdefine_9_5.Visible = false;
                        this.col_userdefine_10_5.ShowInColumnChooser = false;
                        this.col_userdefine_10_5.Visible = false;
                        this.col_userdefine_11_5.ShowInColumnChooser = false;
                        this.col_userdefine_11_5.Visible = false;
                        this.col_userdefine_12_5.ShowInColumnChooser = false;
                        this.col_userdefine_12_5.Visible = false;
                        this.col_userdefine_13_5.ShowInColumnChooser = false;
                        this.col_userdefine_13_5.Visible = false;
                        this.col_userdefine_14_5.ShowInColumnChooser = false;
                        this.col_userdefine_14_5.Visible = false;
                        this.col_userdefine_15_5.ShowInColumnChooser = false;
                        this.col_userdefine_15_5.Visible = false;
                        this.col_userdefine_16_5.ShowInColumnChooser = false;
                        this.col_userdefine_16_5.Visible = false;
                        this.col_wlcharge_name1_5.ShowInColumnChooser = false;
                        this.col_wlcharge_name1_5.Visible = false;
                        this.col_wlcharge_name2_5.ShowInColumnChooser = false;
                        this.col_wlcharge_name2_5.Visible = false;
                        this.col_wlcharge_name3_5.ShowInColumnChooser = false;
                        this.col_wlcharge_name3_5.Visible = false;
                        this.col_wlcharge_name4_5.ShowInColumnChooser = false;
                        this.col_wlcharge_name4_5.Visible = false;
                        this.col_wlcharge_name5_5.ShowInColumnChooser = false;
                        this.col_wlcharge_name5_5.Visible = false;
                        this.col_wlcharge_name6_5.ShowInColumnChooser = false;
                        this.col_wlcharge_name6_5.Visible = false;
                        this.col_wlcharge_name7_5.ShowInColumnChooser = false;
                        this.col_wlcharge_name7_5.Visible = false;
                        this.col_wlcharge_name8_5.ShowInColumnChooser = false;
                        this.col_wlcharge_name8_5.Visible = false;
                    }
                    else
                    {
                        this.col_userdefine_9_5.ShowInColumnChooser = true;
                        this.col_userdefine_10_5.ShowInColumnChooser = true;
                        this.col_userdefine_11_5.ShowInColumnChooser = true;
                        this.col_userdefine_12_5.ShowInColumnChooser = true;
                        this.col_userdefine_13_5.ShowInColumnChooser = true;
                        this.col_userdefine_14_5.ShowInColumnChooser = true;
                        this.col_userdefine_15_5.ShowInColumnChooser = true;
                        this.col_userdefine_16_5.ShowInColumnChooser = true;
                        this.col_wlcharge_name1_5.ShowInColumnChooser = true;
                        this.col_wlcharge_name2_5.ShowInColumnChooser = true;
                        this.col_wlcharge_name3_5.ShowInColumnChooser = true;
                        this.col_wlcharge_name4_5.ShowInColumnChooser = true;
                        this.col_wlcharge_name5_5.ShowInColumnChooser = true;
                        this.col_wlcharge_name6_5.ShowInColumnChooser = true;
                        this.col_wlcharge_name7_5.ShowInColumnChooser = true;
                        this.col_wlcharge_name8_5.ShowInColumnChooser = true;
                    }
                }
            }
            else
            {
                this.col_zipcode_5.ShowInColumnChooser = true;
                this.col_m_email_5.ShowInColumnChooser = true;
                this.col_faxno_5.ShowInColumnChooser = true;
                this.col_hpno_5.ShowInColumnChooser = true;
                this.col_telno_5.ShowInColumnChooser = true;
                this.col_m_address_5.ShowInColumnChooser = true;
                this.col_userdefine_1_5.ShowInColumnChooser = true;
                this.col_userdefine_2_5.ShowInColumnChooser = true;
                this.col_userdefine_3_5.ShowInColumnChooser = true;
                this.col_userdefine_4_5.ShowInColumnChooser = true;
                this.col_userdefine_5_5.ShowInColumnChooser = true;
                this.col_userdefine_6_5.ShowInColumnChooser = true;
                this.col_userdefine_7_5.ShowInColumnChooser = true;
                this.col_userdefine_8_5.ShowInColumnChooser = true;
                // The add-on columns are offered alongside the customer columns at index 2. The
                // category, remarks, memo, remaining-amount and limit columns are offered in both
                // branches.
                if (GVar.ConfigDB.AddonWeblink)
                {
                    this.col_userdefine_9_5.ShowInColumnChooser = true;
                    this.col_userdefine_10_5.ShowInColumnChooser = true;
                    this.col_userdefine_11_5.ShowInColumnChooser = true;
                    this.col_userdefine_12_5.ShowInColumnChooser = true;
                    this.col_userdefine_13_5.ShowInColumnChooser = true;
                    this.col_userdefine_14_5.ShowInColumnChooser = true;
                    this.col_userdefine_15_5.ShowInColumnChooser = true;
                    this.col_userdefine_16_5.ShowInColumnChooser = true;
                    this.col_wlcharge_name1_5.ShowInColumnChooser = true;
                    this.col_wlcharge_name2_5.ShowInColumnChooser = true;
                    this.col_wlcharge_name3_5.ShowInColumnChooser = true;
                    this.col_wlcharge_name4_5.ShowInColumnChooser = true;
                    this.col_wlcharge_name5_5.ShowInColumnChooser = true;
                    this.col_wlcharge_name6_5.ShowInColumnChooser = true;
                    this.col_wlcharge_name7_5.ShowInColumnChooser = true;
                    this.col_wlcharge_name8_5.ShowInColumnChooser = true;
                    this.col_customer_category_1_5.ShowInColumnChooser = true;
                    this.col_customer_category_2_5.ShowInColumnChooser = true;
                    this.col_customer_category_3_5.ShowInColumnChooser = true;
                    this.col_comp_remarks5.ShowInColumnChooser = true;
                    this.col_comp_memo5.ShowInColumnChooser = true;
                    this.col_remainamount5.ShowInColumnChooser = true;
                    this.col_limit_amt5.ShowInColumnChooser = true;
                }
                else
                {
                    this.col_customer_category_1_5.ShowInColumnChooser = true;
                    this.col_customer_category_2_5.ShowInColumnChooser = true;
                    this.col_customer_category_3_5.ShowInColumnChooser = true;
                    this.col_comp_remarks5.ShowInColumnChooser = true;
                    this.col_comp_memo5.ShowInColumnChooser = true;
                    this.col_remainamount5.ShowInColumnChooser = true;
                    this.col_limit_amt5.ShowInColumnChooser = true;
                }
            }
            // Sets the "cate_remarks" header to name what each row is grouped by. Indexes outside
            // 0 to 3 keep whatever header was set earlier.
            switch (this.cmbSumType5.SelectedIndex)
            {
                case 0:
                    this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str00074;
                    break;

                // For this type the header depends on CmbUserType; index 2 and any index outside 0
                // to 4 both use Str10014.
                case 1:
                    if (this.CmbUserType.SelectedIndex == 0)
                    {
                        this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str01665;
                    }
                    else if (this.CmbUserType.SelectedIndex == 1)
                    {
                        // Replace strips any colon from the resource text before it is used as a
                        // header.
                        this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str02257.Replace(":", "");
                    }
                    else if (this.CmbUserType.SelectedIndex == 2)
                    {
                        this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str10014;
                    }
                    else if (this.CmbUserType.SelectedIndex == 3)
                    {
                        this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str09132;
                    }
                    else if (this.CmbUserType.SelectedIndex == 4)
                    {
                        this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str01666;
                    }
                    else
                    {
                        this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str10014;
                    }
                    break;

                // Restores the layout saved at the top of an earlier change away from index 2,
                // unless arriving from the product item. Each column's visibility is read first
                // with "False" as the default, so a column with no saved value ends up hidden.
                case 2:
                    this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str01617;
                    this.comp_name.ShowInColumnChooser = true;
                    this.col_ccode2_5.ShowInColumnChooser = true;
                    if ((e.RemovedItems.Count > 0) && (e.RemovedItems[0].ToString() != "[3, 상품별]"))
                    {
                        for (int visCol = 0; visCol < this.dataGrid5.Columns.Count; visCol++)
                        {
                            this.dataGrid5.Columns[visCol].Visible = bool.Parse(m_cfgForm.GetValue(this.dataGrid5.Columns[visCol].Name, false.ToString()));
                        }
                        // Indices are applied in a second pass, after every column's visibility is
                        // settled, so each saved index is set against the final set of visible
                        // columns. Only columns saved as visible get an index.
                        int idxCol = 0;
                        while (idxCol < this.dataGrid5.Columns.Count)
                        {
                            if (bool.Parse(m_cfgForm.GetValue(this.dataGrid5.Columns[idxCol].Name, false.ToString())))
                            {
                                this.dataGrid5.Columns[idxCol].VisibleIndex = Convert.ToInt32(m_cfgForm.GetValue(this.dataGrid5.Columns[idxCol].Name + "_idx", "-1"));
                            }
                            idxCol++;
                        }
                    }
                    break;

                case 3:
                    this.dataGrid5.Columns["cate_remarks"].Header = Properties.Resources.Str00086;
                    break;
            }
            // The remaining-amount checkbox is shown only for index 2.
            if (this.cmbSumType5.SelectedIndex == 2)
            {
                this.chkInRemainamount.Visibility = Visibility.Visible;
            }
            else
            {
                this.chkInRemainamount.Visibility = Visibility.Collapsed;
            }
            // Everything below runs only for a change from a previous item, so the initial
            // selection neither overwrites the stored type nor triggers a query.
            if (e.RemovedItems.Count != 0)
            {
                // This is the value the check at the top of the handler reads on the next change.
                m_cfgForm.SetValue("유형별매출현황_월별집계구분", this.cmbSumType5.SelectedIndex.ToString());
                if (this.cmbSumType5.SelectedIndex == 3)
                {
                    this.chkAllProduct.Visibility = Visibility.Visible;
                }
                else
                {
                    this.chkAllProduct.Visibility = Visibility.Collapsed;
                }
                // Index 5 shows both the company and const name columns; every other index hides
                // the const name column.
                if (this.cmbSumType5.SelectedIndex != 5)
                {
                    this.col_const_name_5.ShowInColumnChooser = false;
                    this.col_const_name_5.Visible = false;
                }
                else
                {
                    this.comp_name.ShowInColumnChooser = true;
                    this.comp_name.Visible = true;
                    this.col_const_name_5.ShowInColumnChooser = true;
                    this.col_const_name_5.Visible = true;
                }
                // The query runs through the button's click handler, so the grid is refilled for
                // the new grouping with the columns just arranged.
                ControlsUtil.PerformClick(this.btnQuery);
            }
        }
    }
}
