/*
 * Sets up and drives the six grids of a combined buy/sale report. InitSpread applies the shared
 * grid style, decimal formats, footer totals and column visibility, using database configuration,
 * user permissions and saved form options. Option checkboxes save their state into m_cfgForm and
 * re-query the selected tab, and the query button runs the same re-query. The print button builds
 * a page header from the current filters, then opens the print dialog for the selected tab's grid:
 * tabs 0–3 map to dataGrid1–dataGrid4, tab 4 to dataGridTab5 and tab 5 to dataGridTab6. Between
 * checkbox clicks, the deal-number column positions are kept in the tempVisibleIndex fields.
 */
#region

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;

#endregion

namespace J3Main
{
    public partial class BuySaleCombineReportUC
    {
        /// <summary>
        /// Configures all six grids. Each grid first gets the shared style from m_cfgGrid, then its
        /// numeric columns, then the permission and option switches that hide or reveal columns.
        /// </summary>
        private void InitSpread()
        {
            // Quantity columns take the quantity digit setting, price the unit-price digit
            // setting, and every other money column the amount digit setting.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("buy_tot", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sale_tot", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("receive", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("payment", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("remainAmount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("buy_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("buy_vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sale_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sale_vat", GVar.ConfigDB.OptAmtDecNum);


            // Box and piece quantities both follow the box flag, so they show or hide together,
            // while bowl quantity follows its own flag. All three are formatted with zero
            // decimals.
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);

            // The const_name column shows only when the project-management add-on is enabled.
            dataGrid1.SetColumnHidden("const_name", !GVar.ConfigDB.AddonProjectManage);


            // dataGrid2 gets only amount formats here and no footer totals.
            dataGrid2.SetMjStyle(m_cfgGrid, this);

            dataGrid2.SetColumnTypeNumber("buy_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("pay_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("buy_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("recv_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("sale_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("setoff_balance", GVar.ConfigDB.OptAmtDecNum);


            // dataGrid3 formats each amount column and adds a footer total for it. The total uses
            // the same amount digits, so footers show the same precision as cells.
            dataGrid3.SetMjStyle(m_cfgGrid, this);

            dataGrid3.SetColumnTypeNumber("buy_pre_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("sale_pre_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("buy_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("pay_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("buy_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("recv_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("sale_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("setoff_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("recv_cash", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.SetColumnTypeNumber("recv_card", GVar.ConfigDB.OptAmtDecNum);

            dataGrid3.AddTotalSummary("buy_pre_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("sale_pre_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("buy_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("pay_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("buy_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("sale_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("recv_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("sale_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("setoff_balance", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("recv_cash", GVar.ConfigDB.OptAmtDecNum);
            dataGrid3.AddTotalSummary("recv_card", GVar.ConfigDB.OptAmtDecNum);


            // dataGrid4 mixes amounts and quantities, and each column's total uses the same digit
            // setting as that column.
            dataGrid4.SetMjStyle(m_cfgGrid, this);

            dataGrid4.SetColumnTypeNumber("buy_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid4.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid4.SetColumnTypeNumber("diff_price", GVar.ConfigDB.OptAmtDecNum);

            dataGrid4.AddTotalSummary("buy_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid4.AddTotalSummary("sale_price", GVar.ConfigDB.OptAmtDecNum);
            dataGrid4.AddTotalSummary("diff_price", GVar.ConfigDB.OptAmtDecNum);

            dataGrid4.SetColumnTypeNumber("buy_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid4.SetColumnTypeNumber("sale_qty", GVar.ConfigDB.OptQtyDecNum);

            dataGrid4.AddTotalSummary("buy_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid4.AddTotalSummary("sale_qty", GVar.ConfigDB.OptQtyDecNum);


            // dataGridTab5 and dataGridTab6 share one layout: buy, sale and diff amounts, each
            // with a footer total.
            dataGridTab5.SetMjStyle(m_cfgGrid, this);

            dataGridTab5.SetColumnTypeNumber("buy_price", GVar.ConfigDB.OptAmtDecNum);
            dataGridTab5.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptAmtDecNum);
            dataGridTab5.SetColumnTypeNumber("diff_price", GVar.ConfigDB.OptAmtDecNum);

            dataGridTab5.AddTotalSummary("buy_price", GVar.ConfigDB.OptAmtDecNum);
            dataGridTab5.AddTotalSummary("sale_price", GVar.ConfigDB.OptAmtDecNum);
            dataGridTab5.AddTotalSummary("diff_price", GVar.ConfigDB.OptAmtDecNum);


            dataGridTab6.SetMjStyle(m_cfgGrid, this);

            dataGridTab6.SetColumnTypeNumber("buy_price", GVar.ConfigDB.OptAmtDecNum);
            dataGridTab6.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptAmtDecNum);
            dataGridTab6.SetColumnTypeNumber("diff_price", GVar.ConfigDB.OptAmtDecNum);

            dataGridTab6.AddTotalSummary("buy_price", GVar.ConfigDB.OptAmtDecNum);
            dataGridTab6.AddTotalSummary("sale_price", GVar.ConfigDB.OptAmtDecNum);
            dataGridTab6.AddTotalSummary("diff_price", GVar.ConfigDB.OptAmtDecNum);



            // A user without permission to see buy prices loses every purchase-side column on all
            // six grids, plus diff_price on the last three. On dataGrid1, the sale amount and sale
            // VAT columns are hidden as well.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                dataGrid1.SetColumnHidden("price", true);
                dataGrid1.SetColumnHidden("dc", true);
                dataGrid1.SetColumnHidden("buy_tot", true);
                dataGrid1.SetColumnHidden("remainAmount", true);
                dataGrid1.SetColumnHidden("buy_amt", true);
                dataGrid1.SetColumnHidden("buy_vat", true);
                dataGrid1.SetColumnHidden("sale_amt", true);
                dataGrid1.SetColumnHidden("sale_vat", true);

                dataGrid2.SetColumnHidden("buy_price", true);
                dataGrid2.SetColumnHidden("buy_balance", true);
                dataGrid2.SetColumnHidden("setoff_balance", true);

                dataGrid3.SetColumnHidden("buy_pre_balance", true);
                dataGrid3.SetColumnHidden("buy_price", true);
                dataGrid3.SetColumnHidden("buy_balance", true);
                dataGrid3.SetColumnHidden("setoff_balance", true);

                dataGrid4.SetColumnHidden("buy_price", true);
                dataGrid4.SetColumnHidden("diff_price", true);
                dataGridTab5.SetColumnHidden("buy_price", true);
                dataGridTab5.SetColumnHidden("diff_price", true);
                dataGridTab6.SetColumnHidden("buy_price", true);
                dataGridTab6.SetColumnHidden("diff_price", true);
            }
            //박스단가 사용(찐빵사)
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                // Box unit price stays hidden unless the box-price add-on is enabled.
                dataGrid1.SetColumnHidden("box_price", true);
            }
            else
            {
                // With the add-on on, box_price takes the unit-price digits and is offered in the
                // column chooser, so users can add it to the grid.
                dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
                dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            // chkVatInclude0 is made visible only for this one database user. btnPrint_Click
            // checks the same user before adding VAT wording to the first tab's header.
            if (GVar.Db.DbUser == "sampleuser")
            {
                chkVatInclude0.Visibility = Visibility.Visible;
            }


            // The deal date and deal number columns follow the saved group-by-deal-number option.
            // A missing key falls back to "False", which hides them. Checkbox case 8 toggles the
            // same columns at run time.
            if (Convert.ToBoolean(m_cfgForm.GetValue("매입매출상세조회_거래번호별집계", "False")))
            {
                dataGrid1.SetColumnHidden("dealdate_recv", false);
                dataGrid1.SetColumnHidden("dealnum", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("dealdate_recv", true);
                dataGrid1.SetColumnHidden("dealnum", true);
            }

            // dataGrid4 is passed to GMod.bcodeSetting last, after its number formats and totals
            // are in place.
            GMod.bcodeSetting(dataGrid4, false);
        }

        /// <summary>
        /// Runs once the window has rendered. If the user lacks authorisation for this form (looked
        /// up by its type name), the window closes and the return skips the focus call. Otherwise
        /// focus moves to the date range picker.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth(GetType().Name) == false)
            {
                Close();
                return;
            }
            dtpDate.Focus();
        }

        /// <summary>
        /// One handler serves all option checkboxes. Each box's Tag holds an integer that selects
        /// the form-configuration key under which its checked state is stored as text. A
        /// non-numeric Tag makes int.Parse throw. A number outside 0–9 stores nothing but still
        /// triggers the refresh below.
        /// </summary>
        private void Checkbox_Click(object sender, RoutedEventArgs e)
        {
            string strChkStatus = ((CheckBox)sender).IsChecked.ToString();
            int nTag = int.Parse(((CheckBox)sender).Tag.ToString());

            switch (nTag)
            {
                case 0:
                    m_cfgForm.SetValue("매입매출집계_매입매출처만", strChkStatus);
                    break;
                case 1:
                    m_cfgForm.SetValue("매입매출집계_부가세포함", strChkStatus);
                    break;
                case 2:
                    m_cfgForm.SetValue("매입매출상세조회_무거래업체숨김", strChkStatus);
                    break;
                case 3:
                    m_cfgForm.SetValue("매입매출상세조회_상계업체보기", strChkStatus);
                    break;
                case 4:
                    m_cfgForm.SetValue("매입매출상세조회_일자별소계보기", strChkStatus);
                    break;
                case 5:
                    m_cfgForm.SetValue("매입매출상세조회_입출금내역포함", strChkStatus);
                    break;
                case 6:
                    m_cfgForm.SetValue("매입매출상세조회_잔액0포함", strChkStatus);
                    break;
                case 7:
                    m_cfgForm.SetValue("매입매출월별집계_매출원가", strChkStatus);
                    // Only the header text of dataGridTab5's buy_price column changes between two
                    // resource strings; the bound field stays buy_price.
                    if (bool.Parse(strChkStatus))
                    {
                        dataGridTab5.Columns["buy_price"].Header = J3Main.Properties.Resources.Str02168;
                    }
                    else
                    {
                        dataGridTab5.Columns["buy_price"].Header = J3Main.Properties.Resources.Str00623;
                    }
                    break;

                //매입매출상세조회 - 거래번호별 집계
                case 8: 
                    // Case 8 shows or hides the deal number and deal date columns on dataGrid1. It
                    // keeps their positions in tempVisibleIndex_dealnum and
                    // tempVisibleIndex_dealdate_recv, so unchecking and re-checking puts them back
                    // near where they were.
                    m_cfgForm.SetValue("매입매출상세조회_거래번호별집계", strChkStatus);
                    if (chkByDealNum.IsChecked == true)
                    {
                        col_dealnum.ShowInColumnChooser = true;
                        col_dealdate_recv.ShowInColumnChooser = true;

                        // A column is restored only when the grid configuration value under its
                        // field name parses as false, with "False" as the default.
                        if (!Convert.ToBoolean(m_cfgGrid.GetValue("dealnum", false.ToString())))
                        {
                            // The saved value is the column's last visible index minus one. A
                            // value of -1 sends the column to index 0.
                            if (tempVisibleIndex_dealnum != -1)
                            {
                                col_dealnum.Visible = true;
                                col_dealnum.VisibleIndex = tempVisibleIndex_dealnum;
                            }
                            else
                            {
                                col_dealnum.Visible = true;
                                col_dealnum.VisibleIndex = 0;
                            }

                            // The new position is saved back minus one. Example: a column hidden
                            // at index 3 is saved as 2 and restored at index 2, and that restore
                            // saves it as 1.
                            tempVisibleIndex_dealnum = col_dealnum.VisibleIndex - 1;
                        }
                        // The deal date column follows the same save-and-restore steps as the deal
                        // number column, using its own field.
                        if (!Convert.ToBoolean(m_cfgGrid.GetValue("dealdate_recv", false.ToString())))
                        {
                            if (tempVisibleIndex_dealdate_recv != -1)
                            {
                                col_dealdate_recv.Visible = true;
                                col_dealdate_recv.VisibleIndex = tempVisibleIndex_dealdate_recv;
                            }
                            else
                            {
                                col_dealdate_recv.Visible = true;
                                col_dealdate_recv.VisibleIndex = 0;
                            }

                            tempVisibleIndex_dealdate_recv = col_dealdate_recv.VisibleIndex - 1;
                        }

                        // While grouped by deal number, row multi-selection is off; unchecking
                        // turns row selection back on.
                        dataGrid1.SelectionMode = MultiSelectMode.None;
                    }
                    else
                    {
                        // Positions are saved before the columns are hidden. Example: a column at
                        // index 0 is saved as -1, which the restore path sends back to index 0.
                        tempVisibleIndex_dealnum = col_dealnum.VisibleIndex - 1;
                        tempVisibleIndex_dealdate_recv = col_dealdate_recv.VisibleIndex - 1;

                        col_dealnum.Visible = false;
                        col_dealdate_recv.Visible = false;

                        // Hidden deal columns also leave the column chooser, so they can't be
                        // added back while the option is off.
                        col_dealnum.ShowInColumnChooser = false;
                        col_dealdate_recv.ShowInColumnChooser = false;

                        dataGrid1.SelectionMode = MultiSelectMode.Row;
                    }
                    break;
                case 9:
                    // This key is separate from the case 2 key, which uses a different prefix for
                    // the same kind of option.
                    m_cfgForm.SetValue("매입매출업체집계_무거래업체숨김", strChkStatus);
                    break;
            }

            // Every option change re-queries the selected tab so its grid reflects the new
            // setting. Tab 0–5 maps to RefreshSheet1–6, and any other index refreshes nothing.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    RefreshSheet1(false);
                    break;
                case 1:
                    RefreshSheet2(false);
                    break;
                case 2:
                    RefreshSheet3(false);
                    break;
                case 3:
                    RefreshSheet4(false);
                    break;
                case 4:
                    RefreshSheet5(false);
                    break;
                case 5:
                    RefreshSheet6(false);
                    break;
            }
        }

        #region - 조회/인쇄 -
        /// <summary>
        /// Re-queries only the selected tab, with the same tab-to-RefreshSheet mapping and false
        /// argument as the checkbox handler.
        /// </summary>
        private void btnQuery_Click(object Sender, RoutedEventArgs e)
        {
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    RefreshSheet1(false);
                    break;
                case 1:
                    RefreshSheet2(false);
                    break;
                case 2:
                    RefreshSheet3(false);
                    break;
                case 3:
                    RefreshSheet4(false);
                    break;
                case 4:
                    RefreshSheet5(false);
                    break;
                case 5:
                    RefreshSheet6(false);
                    break;
            }
        }


        /// <summary>
        /// Printing requires the print permission; without it an information message is shown and
        /// nothing prints.
        /// </summary>
        private void btnPrint_Click(object Sender, RoutedEventArgs e)
        {
            if (GVar.Auth.GetValue("(GV)PrintYn") == false)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            // One print content object is filled per click. The account header is set before the
            // tab switch, so it applies to whichever tab prints.
            var printContent = new MjDataGridPrintContent();
            // 계좌인쇄.
            if (Convert.ToBoolean(m_cfgForm.GetValue("매입매출집계_계좌인쇄", false.ToString())) &&
                m_cfgForm.GetValue("매입매출집계_계좌번호", "-1") != "-1")
            {
                // Bank account details go into the header's right text only when account printing
                // is enabled and an account number other than the "-1" default is saved. That
                // number and the database connection are passed to BankbookTable.GetFullData.
                printContent.Header.RightText = BankbookTable.GetFullData(m_cfgForm.GetValue("매입매출집계_계좌번호", "-1"), GVar.Db);
            }

            // Every tab builds the same header: the window Title, the office name on the left, and
            // a center line made of the dtpDate period, an optional buy-customer filter, VAT
            // wording and a closing " )".
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    printContent.Header.Title = Title;
                    printContent.Header.LeftText = GVar.LoginUser.OfficeName;
                    printContent.Header.CenterText = J3Main.Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
                    // The customer filter text is added only when a buy-customer code is selected
                    // (Code is not empty).
                    if(fbCustomersBuy.Code != string.Empty)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
                    }
                    // On the first tab, VAT wording depends on the same database-user check that
                    // shows chkVatInclude0 in InitSpread; other users get no VAT wording here.
                    if (GVar.Db.DbUser == "sampleuser")
                    {
                        if (chkVatInclude0.IsChecked == true)
                        {
                            printContent.Header.CenterText += J3Main.Properties.Resources.Str05451;
                        }
                        else
                        {
                            printContent.Header.CenterText += J3Main.Properties.Resources.Str05449;
                        }
                    }
                    printContent.Header.CenterText += " )";
                    // Reports print landscape; the second PrintDialog argument is false on every
                    // tab.
                    printContent.IsLandscape = true;
                    dataGrid1.PrintDialog(printContent, false);
                    break;
                case 1:
                    printContent.Header.Title = Title;
                    printContent.Header.LeftText = GVar.LoginUser.OfficeName;
                    printContent.Header.CenterText = J3Main.Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
                    if (fbCustomersBuy.Code != string.Empty)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
                    }
                    // From the second tab on, each tab reads its own VAT checkbox
                    // (chkVatInclude1–5) and always adds one of two resource strings.
                    if (chkVatInclude1.IsChecked == true)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05451;
                    }
                    else
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05449;
                    }
                    printContent.Header.CenterText += " )";
                    printContent.IsLandscape = true;
                    // The header text built above prints on dataGrid2.
                    dataGrid2.PrintDialog(printContent, false);
                    break;
                case 2:
                    printContent.Header.Title = Title;
                    printContent.Header.LeftText = GVar.LoginUser.OfficeName;
                    printContent.Header.CenterText = J3Main.Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
                    if (fbCustomersBuy.Code != string.Empty)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
                    }
                    if (chkVatInclude2.IsChecked == true)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05451;
                    }
                    else
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05449;
                    }
                    printContent.Header.CenterText += " )";
                    printContent.IsLandscape = true;
                    // Tab 2 prints dataGrid3, whose footer totals were set up in InitSpread.
                    dataGrid3.PrintDialog(printContent, false);
                    break;
                case 3:
                    printContent.Header.Title = Title;
                    printContent.Header.LeftText = GVar.LoginUser.OfficeName;
                    printContent.Header.CenterText = J3Main.Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
                    if (fbCustomersBuy.Code != string.Empty)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
                    }
                    if (chkVatInclude3.IsChecked == true)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05451;
                    }
                    else
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05449;
                    }
                    // Only the fourth tab adds the employee filter, placed after the VAT wording
                    // and before the closing " )".
                    if (fbEmployees.Code != string.Empty)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05454 + " " + fbEmployees.Text;
                    }
                    printContent.Header.CenterText += " )";
                    printContent.IsLandscape = true;
                    // Tab 3 prints dataGrid4 with its amount and quantity totals.
                    dataGrid4.PrintDialog(printContent, false);
                    break;
                case 4:
                    printContent.Header.Title = Title;
                    printContent.Header.LeftText = GVar.LoginUser.OfficeName;
                    printContent.Header.CenterText = J3Main.Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
                    if (fbCustomersBuy.Code != string.Empty)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
                    }
                    if (chkVatInclude4.IsChecked == true)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05451;
                    }
                    else
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05449;
                    }
                    printContent.Header.CenterText += " )";
                    printContent.IsLandscape = true;
                    // Tab 4 prints dataGridTab5; its buy_price header reflects the checkbox case 7
                    // option.
                    dataGridTab5.PrintDialog(printContent, false);
                    break;
                case 5:
                    printContent.Header.Title = Title;
                    printContent.Header.LeftText = GVar.LoginUser.OfficeName;
                    printContent.Header.CenterText = J3Main.Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
                    if (fbCustomersBuy.Code != string.Empty)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
                    }
                    if (chkVatInclude5.IsChecked == true)
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05451;
                    }
                    else
                    {
                        printContent.Header.CenterText += J3Main.Properties.Resources.Str05449;
                    }
                    printContent.Header.CenterText += " )";
                    printContent.IsLandscape = true;
                    // Tab 5 prints dataGridTab6 with the same header shape as the other tabs.
                    dataGridTab6.PrintDialog(printContent, false);
                    break;
            }
        }
        #endregion
        
    }
}
