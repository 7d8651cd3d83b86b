/*
 * Lists the head office's ship-approved sale orders for a date range, one row per order, with
 * totals of ordered, approved and distributed quantities and of what is still unshipped, and shows
 * the lines of the current order below. The query button builds SQL from the filter controls into
 * m_dtMast, which is bound to dataGrid1; moving the current row loads that order's lines into
 * m_dtDet for dataGrid2. Batch shipping walks the selected orders that still have a remainder,
 * inserts one sale master row per order and one sale detail row per remaining line, and books each
 * shipped quantity back onto its order line through m_dbDet. The query then runs again. The combo
 * choices, the include-deleted flag and the grid row heights are read from m_cfgForm on load and
 * written back while the screen is in use or closing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using DevExpress.Xpf.Grid;

using MjLib;
using J3Main.Properties;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary> 주문내역조회 > 기간,거래처별 출고관리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class HanOrderListReportUC : MdiChildCommon
    {
        // Member Variables
        private System.Data.DataTable m_dtMast;
        /// <summary>
        /// Lines of the current master row. A new load disposes and replaces this table; clearing
        /// the selection only empties it, so dataGrid2 stays bound to an empty table.
        /// </summary>
        private System.Data.DataTable m_dtDet;

        /// <summary>
        /// Per-form settings store. It keeps the include-deleted flag, the shipment-status index
        /// and the two grid row heights between sessions.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// The grid settings keys are the form's ID plus "_1" or "_2", so m_cfgForm must be created
        /// before these two.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid1;
        private MjLib.IConfigManager m_cfgGrid2;

        private J3Main.DbObject.SaleOrderMstTable m_dbMst;
        /// <summary>
        /// Order line table used by BatchSale to add each shipped quantity to its order line.
        /// </summary>
        private J3Main.DbObject.SaleOrderDetTable m_dbDet;

        #region <<< Constructor & Destructor & Init >>>
        public HanOrderListReportUC()
        {
            InitializeComponent();

            this.m_dbMst = new J3Main.DbObject.SaleOrderMstTable(GVar.Db, BizMode.SALE);
            this.m_dbDet = new J3Main.DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            // Created first because the two grid configs on the next lines are keyed from its ID.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            this.m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
        }

        #endregion

        #region <<< Window : Event>>>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any combo is filled or grid
            // set up.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            // The ALL top item sits at index 0. RefreshData_Mast treats index 0 of each filter
            // combo as "no filter" through its SelectedIndex > 0 checks.
            FillComboBoxUtil.Fill(cmbAffCcode, OfficesTable.GetFillComboBoxData_ValriNor(), FillComboBoxUtil.TopItemType.ALL);
            // The flag is restored before the schedule combo is filled, because the fill on the
            // next line uses it to decide whether deleted schedules are listed.
            this.chkIncludeDeleted.IsChecked = m_cfgForm.GetValue("chkIncludeDeleted", "False") == "True";
            FillComboBoxUtil.Fill(this.cmbSCHcode, HanSchedulesOrdMstTable.GetFillComboBoxData(chkIncludeDeleted.IsChecked == true), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);

            // The index of each entry drives the HAVING clause in RefreshData_Mast. Index 0 shows
            // every order, 1 keeps orders with an unshipped remainder (sumwcnt > 0), and 2 keeps
            // orders with none (sumwcnt <= 0).
            List<KeyValuePair<int, String>> RemainderData = new List<KeyValuePair<int, string>>();
            RemainderData.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00428));
            RemainderData.Add(new KeyValuePair<int, string>(1, "미출고"));
            RemainderData.Add(new KeyValuePair<int, string>(2, "출고"));
            this.cmbRemainder.ItemsSource = RemainderData;
            // This index is written by cmbRemainder_SelectionChanged. int.Parse throws if the
            // stored text is not an integer.
            this.cmbRemainder.SelectedIndex = int.Parse(m_cfgForm.GetValue("가맹점별출고관리_출고상태", "0").ToString());

            // The date range is set by termDate.ToDay on every load and is not restored from
            // settings.
            termDate.ToDay();

            InitSpread();
        }

        /// <summary> Grid 기본 설정하기
        /// </summary>
        private void InitSpread()
        {
            this.InitSpread1();
            this.InitSpread2();

            Double dGridHeight;
            // Heights are saved in pixels by SaveColumnDefinition and restored as star weights, so
            // only their ratio matters. For example, 300 and 200 give the rows a 3:2 split. The
            // default "0" means nothing was saved, and the layout's own height is kept.
            dGridHeight = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow1Height", "0"));
            if (dGridHeight != 0)
            {
                this.gridrow1.Height = new GridLength(dGridHeight, GridUnitType.Star);
            }

            dGridHeight = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow2Height", "0"));
            if (dGridHeight != 0)
            {
                this.gridrow2.Height = new GridLength(dGridHeight, GridUnitType.Star);
            }
        }

        private void InitSpread1()
        {
            // The style and saved layout are applied before the column formats below.
            dataGrid1.SetMjStyle(this.m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);

            // cnt is a line count, so it has zero decimals. Quantity columns use the configured
            // quantity decimals, and the two amount columns use the amount decimals.
            dataGrid1.SetColumnTypeNumber("cnt", (byte)0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("sum_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("sum_approval_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("sum_distribution_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("sumwcnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("sumamt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("sumwamt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }

        private void InitSpread2()
        {
            dataGrid2.SetMjStyle(this.m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);
            // The quantity columns of the order lines use the same quantity decimal setting as the
            // master totals.
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("approval_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("distribution_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("out_tot_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

        }

        // 윈도우 컨텐츠 랜더링이 완료되었을 때
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked after rendering, so a user without view rights sees the window
            // briefly before it closes.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }

            // Only office code 1 may use this screen (the message says the menu is for head office
            // only). The query also limits rows to the login office.
            if (GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("해당메뉴는 본사전용 메뉴입니다.", "확인");
                this.Close();
                return;
            }
        }

        // 윈도우가 닫기는 중일 때
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The shared closing step runs first, then the two grid layouts are saved, then the
            // row heights.
            ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
            this.dataGrid2.MjSaveLayout();

            this.SaveColumnDefinition();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 runs batch shipping, F5 runs the query, F7 prints, F8 exports, and Esc closes.
            // Each acts only with no modifier keys. F7 and F8 leave e.Handled unset, so those keys
            // keep routing. F3, F4 and F6 do nothing.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnBatchSale);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    break;
                case Key.F4:
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F6:
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region <<< Buttons : Event >>>
        // 닫기 버튼 클릭 시
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // 조회버튼 클릭시
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // A wait cursor is shown while the master query runs on the UI thread.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshData_Mast();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        // 거래처 구분 체인지
        private void cmbAffCcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the combo got its first selection (during the fill at
            // load), so the query runs only when the user changes an existing choice.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbSCHcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkIncludeDeleted_Changed(object sender, RoutedEventArgs e)
        {
            // Events can fire before the constructor assigns m_cfgForm. This guard skips the save
            // and refill in that case.
            if (m_cfgForm == null) return;
            m_cfgForm.SetValue("chkIncludeDeleted", this.chkIncludeDeleted.IsChecked == true ? "True" : "False");

            // The schedule list changes with the flag. The current schedule is taken before the
            // refill and set again by value afterwards. The query does not run here.
            object obj = this.cmbSCHcode.SelectedValue;
            FillComboBoxUtil.Fill(this.cmbSCHcode, HanSchedulesOrdMstTable.GetFillComboBoxData(chkIncludeDeleted.IsChecked == true), FillComboBoxUtil.TopItemType.ALL);
            if (obj != null)
            {
                this.cmbSCHcode.SelectedValue = obj;
            }
        }


        private void cmbRemainder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            // The new status index is saved before the query runs, so the next load restores it.
            m_cfgForm.SetValue("가맹점별출고관리_출고상태", this.cmbRemainder.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }

        /// <summary>
        /// The category picked in the popup goes into the combo, and the master grid is emptied.
        /// Rows from the old filter do not stay on screen until the next query.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() == true)
            {
                this.cmbProductCategory.SelectedValue = dlg.Code2_Sub_Result;
                this.dataGrid1.ItemsSource = null;
            }
        }
        #endregion

        #region <<< Datas Handling >>>
        /// <summary> Master 자료검색
        /// </summary>
        private void RefreshData_Mast()
        {
            String sSql = String.Empty;
            String sWhere = String.Empty;
            String sGroupBy = String.Empty;

            // Clears the grid before the SQL is built, so an empty result leaves it blank.
            this.dataGrid1.ItemsSource = null;
            m_dtMast = null;

            // Date type index 0 filters on the order date, and any other index filters on the
            // delivery date. sGroupBy holds the date column that the WHERE clause compares.
            if (this.cmbDateType.SelectedIndex == 0)
            {
                sGroupBy = "m.orddate ";
            }
            else
            {
                sGroupBy = "m.deliverydate";
            }
            // BETWEEN includes both ends, so a range of one day matches orders on that day.
            sWhere += string.Format(" WHERE {2} BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", termDate.Text1, termDate.Text2, sGroupBy);

            if (cmbProductCategory.SelectedIndex > 0)
            {
                // Prefix match on the category code, with any single quote doubled so the value
                // stays inside the literal. The alias f exists only because the same SelectedIndex
                // > 0 test adds the product_category join below.
                sWhere += " AND f.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString().Replace("'", "''") + "%'";
            }

            // Only orders of the login office that are ship-approved are listed. Lines whose
            // distribution quantity is null or zero are dropped before grouping, so every count
            // and sum covers only distributed lines.
            sWhere += " AND m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sWhere += " AND m.ship_approval = 1";
            sWhere += " AND IFNULL(d.distribution_qty,0) <> 0";

            // Customer and schedule codes are added unquoted, as numbers.
            if (cmbAffCcode.SelectedIndex > 0)
            {
                sWhere += " AND m.ccode = " + this.cmbAffCcode.SelectedValue.ToString();
            }
            if (cmbSCHcode.SelectedIndex > 0)
            {
                sWhere += " AND m.s_nidx = " + this.cmbSCHcode.SelectedValue.ToString();
            }

            sSql = "SELECT";
            sSql += " m.midx, m.orddate, m.deliverydate, m.ccode, m.ocode,";
            sSql += " m.remarks, m.print_yn, m.data_created, m.data_creator, m.data_updated, m.data_updater,";
            sSql += " c.comp_name, c.comp_alias, m.ordstate, m.s_nidx, m.close_datatime, m.auto_order_yn, m.ship_approval,";
            sSql += " IFNULL(h.name, '') AS sname,";
            // cnt counts the joined lines left after the filters for each order. sumamt multiplies
            // the approved quantity (null taken as 0) by the price.
            sSql += " COUNT(*) AS cnt, SUM(IFNULL(d.approval_qty, 0) * d.price) AS sumamt,";
            sSql += " SUM(d.qty) AS sum_qty, IFNULL(SUM(d.approval_qty),0) AS sum_approval_qty,";
            sSql += " IFNULL(SUM(d.distribution_qty),0) AS sum_distribution_qty,";
            // The remainder compares sizes, so returns count too. For example, distribution 10
            // with 4 shipped adds 6, and distribution -3 with 0 shipped adds 3. A line with a null
            // out_tot_qty yields null, and SUM skips it.
            sSql += " SUM(ABS(IFNULL(d.distribution_qty, 0)) - ABS(d.out_tot_qty)) AS sumwcnt,";
            // Sums the approved amount only for lines that still have a positive remainder, giving
            // the value of what is left to ship.
            sSql += " SUM(IF(ABS(IFNULL(d.distribution_qty,0)) - ABS(d.out_tot_qty) > 0, IFNULL(d.approval_qty, 0) * d.price, 0)) AS sumwamt";
            sSql += " FROM sale_ord_m AS m";
            // Inner joins drop any order line that has no matching customer or product row.
            sSql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
            sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS f ON p.prod_cate_code = f.code";
            }
            // Limits customers to those that ocustlink links from the login office.
            sSql += " INNER JOIN (";
            sSql += " SELECT a.ccode FROM ocustlink AS a";
            sSql += " WHERE";
            sSql += " a.ocode_from = " + GVar.LoginUser.OfficeCode.ToString();
            sSql += " ) AS o ON c.code = o.ccode";
            // The schedule join is optional. sname becomes an empty string when the order has no
            // schedule.
            sSql += " LEFT JOIN han_schedules_ord_m AS h ON m.s_nidx = h.nidx";
            sSql += sWhere;
            // Grouping on every selected master column plus the schedule name gives one row per
            // order.
            sSql += " GROUP BY";
            sSql += " m.midx, m.orddate, m.deliverydate, m.ccode, m.ocode,";
            sSql += " m.remarks, m.print_yn, m.data_created, m.data_creator, m.data_updated, m.data_updater,";
            sSql += " c.comp_name, c.comp_alias, m.ordstate, m.s_nidx, m.close_datatime, m.auto_order_yn, m.ship_approval, h.name";

            // The HAVING clause filters on the sumwcnt alias to apply the shipment-status choice
            // from cmbRemainder.
            if (this.cmbRemainder.SelectedIndex == 1)
            {
                sSql += " HAVING sumwcnt > 0 ";
            }
            else if (this.cmbRemainder.SelectedIndex == 2)
            {
                sSql += " HAVING sumwcnt <= 0";
            }
            sSql += " ORDER BY m.orddate, c.comp_name, c.comp_alias, m.midx";

            
            if (m_dtMast != null) m_dtMast.Dispose();
            m_dtMast = GVar.Db.GetDataTable(sSql);
            // midx is set as the primary key of the master table, which holds one row per order.
            GVar.Db.CreateTablePrimaryKey(m_dtMast, "midx");
            dataGrid1.ItemsSource = m_dtMast;

            // With no rows, a short message is shown and focus stays where it is. Otherwise the
            // grid view takes focus.
            if (m_dtMast.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
                return;
            }
            else
            {
                this.dataGrid1.View.Focus();
            }
        }

        /// <summary> Detail 자료 검색
        /// </summary>
        private void RefreshData_Det(System.Data.DataRowView _rowv)
        {
            ClearDetailGrids();
            if (_rowv == null)
            {
                return;
            }
            // The unboxing cast needs midx to come back as a 32-bit integer, or it throws.
            int midx = (int)_rowv["midx"];

            RefreshData_Det_Sub(midx);
        }

        private void ClearDetailGrids()
        {
            if (null != m_dtDet)
            {
                // Clear keeps the table object bound to dataGrid2, so the grid shows no rows.
                m_dtDet.Clear();
            }
        }

        /// <summary> 선택한 주문의 상세 품목 자료 갱신
        /// </summary>
        private void RefreshData_Det_Sub(int _midx)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT");
            // distribution_qty is read as 0 when null. out_tot_qty is read as stored, so a null
            // there leaves the status column blank.
            sb.Append(" a.midx, a.seq, a.pcode, a.pname, a.pnorm, a.qty, a.approval_qty, IFNULL(a.distribution_qty,0) AS distribution_qty, a.out_tot_qty, ");
            sb.Append(" p.code1 AS pcode1, p.pce_bcode1");
            sb.Append(" FROM sale_ord_d AS a");
            sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code");
            sb.AppendFormat(" WHERE a.midx = {0}", _midx);
            sb.Append(" ORDER BY a.seq");

            String sSql = sb.ToString();

            if (null != m_dtDet)
            {
                // The old table is disposed before the new one replaces it.
                m_dtDet.Dispose();
            }

            m_dtDet = GVar.Db.GetDataTable(sSql);

            this.dataGrid2.ItemsSource = m_dtDet;
        }

        private void SaveColumnDefinition()
        {
            // ActualHeight is in pixels. InitSpread reads these values back as star weights.
            m_cfgForm.SetValue("gridrow1Height", gridrow1.ActualHeight.ToString());
            m_cfgForm.SetValue("gridrow2Height", gridrow2.ActualHeight.ToString());
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // A null new item, for example after the source is cleared, empties the detail grid
            // instead of querying.
            dataGrid1.RowChangedSelection(e);
            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }
            // Items that are not DataRowView become null, and RefreshData_Det then only clears the
            // detail grid.
            RefreshData_Det(e.NewItem as System.Data.DataRowView);
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Fills the approval text column. 0 shows 미승인, 1 shows 승인, and null or any other value
            // shows an empty string. The master query keeps only rows with ship_approval = 1.
            if (e.IsGetData && e.Column == col_ship_approval_name)
            {
                string ship_approval_name = string.Empty;
                if (e.GetListSourceFieldValue("ship_approval") != DBNull.Value)
                {
                    int ship_approval = Convert.ToInt32(e.GetListSourceFieldValue("ship_approval"));
                    if (ship_approval == 0)
                    {
                        ship_approval_name = "미승인";
                    }
                    else if (ship_approval == 1)
                    {
                        ship_approval_name = "승인";
                    }
                }
                e.Value = ship_approval_name;
            }
        }

        private void dataGrid2_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData && e.Column == col2_ord_status)
            {
                string orderStatus = string.Empty;

                // Both quantities must be non-null. Otherwise e.Value is not set and the cell
                // stays empty.
                if (e.GetListSourceFieldValue("distribution_qty") != DBNull.Value && e.GetListSourceFieldValue("out_tot_qty") != DBNull.Value)
                {
                    double distribution_qty = Convert.ToDouble(e.GetListSourceFieldValue("distribution_qty"));
                    double outTotQty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));

                    // Sizes are compared, so returns work the same way. For example, distribution
                    // 10 with 4 shipped shows 미출고, 10 with 10 shows 출고, and -5 with -5 shows 출고. A
                    // distribution of 0 always shows 미출고.
                    if (distribution_qty == 0 || Math.Abs(outTotQty) < Math.Abs(distribution_qty))
                    {
                        orderStatus = "미출고";
                    }
                    else if (distribution_qty > 0 && Math.Abs(outTotQty) < Math.Abs(distribution_qty))
                    {
                        orderStatus = "부분출고";
                    }
                    else
                    {
                        orderStatus = "출고";
                    }
                    e.Value = orderStatus;
                }
            }
        }
        #endregion

        private void btnBatchSale_Click(object sender, RoutedEventArgs e)
        {
            // Batch shipping needs input rights, in addition to the view rights checked when the
            // window opened.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT))
            {
                return;
            }

            Int64 totCnt = 0;
            // Nothing selected shows a message and stops.
            if(dataGrid1.SelectedItems.Count <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05005, "확인");
                return;
            }
            else
            {
                // Adds up the unshipped remainder of the selected orders. For example, rows with 3
                // and 0 give 3, and the batch goes on. All zeros give a total below 1, and the run
                // stops with a message.
                foreach (DataRowView _rowv in dataGrid1.SelectedItems)
                {
                    totCnt += GMod.ConvertToInt(_rowv.Row["sumwcnt"].ToString());
                }

                if(totCnt < 1)
                {
                    MessageBox.Show("주문내역중 미출고인 자료가 없습니다.", "확인");
                    return;
                }
            }
            // 일괄 출고
            if (MessageBoxResult.No == MjLib.MsgBox.ShowYesNo("미출고인 선택된 모든 내역을 한꺼번에 출고처리 하시겠습니까?"))
            {
                return;
            }

            // A false result covers both a cancelled dialog and a failed insert. The query runs
            // again only on success.
            if(!BatchSale(totCnt))
            {
                MessageBox.Show("일괄출고중 취소를 하였거나\n오류가 발생하였습니다.", "확인");
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshData_Mast();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private bool BatchSale(Int64 _totCnt)
        {
            // A blank master row is used only to seed the dialog: the delivery date of the first
            // selected order that has one, plus the login office. The row is never added to
            // m_dtMast.
            DataRow _sMstRow = m_dtMast.NewRow();
            foreach (DataRowView _rowv in dataGrid1.SelectedItems)
            {
                if (!string.IsNullOrEmpty(_rowv.Row["deliverydate"].ToString()))
                {
                    _sMstRow["deliverydate"] = _rowv.Row["deliverydate"];
                    break;
                }
            }
            _sMstRow["ocode"] = GVar.LoginUser.OfficeCode;

            SaleOrderSaveDeliveryAllDialog dlg = new SaleOrderSaveDeliveryAllDialog(_sMstRow);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() != true)
            {
                return false;
            }

            // Dialog results used for every order in the batch. rdoType 0 uses the chosen date as
            // the sale date. Any other value uses each order's own delivery date (see
            // ExportToSaleMaster).
            DateTime _destDate = dlg.ResultDate;
            int storehouse = dlg.ResultStorehouseCode;
            int rdoType = dlg.ResultRdoDateTypes;
            int rcode = 0;
            int rccode = 0;
            int emp = 0;

            // Rack codes are taken only when the WMS add-on is on and stay 0 otherwise. The
            // employee result is read in both cases.
            if (GVar.ConfigDB.AddonWms)
            {
                rcode = dlg.ResultRcodeCode;
                rccode = dlg.ResultRCcodeCode;
            }
            emp = dlg.ResultEmp;
            
            int midx = -1;

            MjWpfForms.ProgressDialog pdlg = new ProgressDialog();
            // The progress maximum is the full selection count, but Increase runs only for orders
            // that still have a remainder.
            pdlg.Show(Owner, "일괄출고 처리중...", this.dataGrid1.SelectedItems.Count);

            try
            {
                foreach (DataRowView _rowv in dataGrid1.SelectedItems)
                {
                    // Orders with no remainder are skipped without writing anything.
                    if (GMod.ConvertToInt(_rowv.Row["sumwcnt"].ToString()) > 0)
                    {

                        DataRow _masterRow = null;
                        // Each order gets its own sale master table object and row. The master is
                        // inserted first, so its midx exists before its detail rows are written.
                        J3Main.DbObject.TableBase _dbMaster = new SaleMstTable(GVar.Db, BizMode.SALE);
                        System.Data.DataTable _dtMaster = GVar.Db.GetEmptyDataTable(_dbMaster.TableName);
                        _masterRow = _dbMaster.GetNewRow(_dtMaster);
                        midx = ExportToSaleMaster(_dbMaster, _masterRow, _destDate, _rowv.Row, rdoType);

                        // A failed master insert closes the progress dialog and stops the batch at
                        // this order.
                        if (midx == -1)
                        {
                            pdlg.Close();
                            return false;
                        }

                        DataRow _detailRow = null;
                        J3Main.DbObject.TableBase _dbDetail = null;
                        System.Data.DataTable _dtDetail = null;
                        _dbDetail = new DbObject.SaleDetTable(GVar.Db, BizMode.SALE);
                        _dtDetail = GVar.Db.GetEmptyDataTable(_dbDetail.TableName);

                        string ordermidx = _rowv.Row["midx"].ToString();

                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetSqlSelect());
                        // Only order lines with a positive remainder are shipped, in order-line
                        // sequence. The remainder_qty column from GetSqlSelect is the signed
                        // difference distribution_qty - out_tot_qty.
                        sb.AppendFormat(" where a.midx={0} and ABS(distribution_qty) - ABS(out_tot_qty) > 0", ordermidx);
                        sb.Append(" order by a.seq");
                        string _sql = sb.ToString();

                        DataTable _dtDetailInfo = GVar.Db.GetDataTable(_sql);

                        // Sale lines are numbered from 1 within each new sale, in the order of the
                        // query rows.
                        int i = 0;
                        foreach (DataRow _rowInfo in _dtDetailInfo.Rows)
                        {
                            i++;
                            int saleSeq = i;
                            // The cast needs remainder_qty to be a double column. Each line is
                            // shipped for exactly its remaining quantity.
                            double rOrderQty = (double)_rowInfo["remainder_qty"];
                            _detailRow = _dbDetail.GetNewRow(_dtDetail);
                            // --->>> 일괄출고해서 만드는 출고내역 :: _rowInfo : 클릭한 행의 주문내역, _detailRow :  출고내역
            
                            if (!ExportToSaleDetail(saleSeq, _rowInfo, _detailRow, _masterRow, _dbDetail,
                                            rOrderQty, storehouse, 0, rcode, rccode, _rowv.Row["sname"].ToString()))
                            {
                                pdlg.Close();
                                return false;
                            }

                            // 일괄출고로 생성된 출고내역과 매칭 되는 주문내역의 출고량 및 출고상태 변경
                            if (m_dbDet.OrderDelivery(_rowInfo, rOrderQty, OrderProceedType.Delivery, _destDate, string.Empty, midx , i, false, true) <= 0)
                            {
                                pdlg.Close();
                                return false;
                            }
                        }
                        pdlg.Increase();
                    }
                }
            }
            catch(Exception ex)
            {
                // Exceptions are passed to the shared handler and the progress dialog is closed.
                GMod.ExceptionCommon(ex);
                pdlg.Close();
            }
            pdlg.Close();
            MjWpfForms.FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
            return true;
        }
        #region <<< 출고관리 일괄출고 >>>
        /// <summary> 출고 Master 자료
        /// </summary>
        private int ExportToSaleMaster(J3Main.DbObject.TableBase _dbMst, System.Data.DataRow _dtRowMst,
                                        DateTime _destDate, System.Data.DataRow _dtRow_Main, int _iRdoDate)
        {
            // Option 0 uses the date from the dialog. Any other option copies the order's delivery
            // date.
            if(_iRdoDate == 0)
            {
                _dtRowMst["dealdate"] = _destDate;
            }
            else
            {
                _dtRowMst["dealdate"] = _dtRow_Main["deliverydate"];
            }
            
            _dtRowMst["ccode"] = _dtRow_Main["ccode"].ToString();
            _dtRowMst["ocode"] = _dtRow_Main["ocode"].ToString();
            // The order's customer, office and schedule are copied, and the row is marked with the
            // ORDER_EXPORT input path.
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["s_nidx"] = _dtRow_Main["s_nidx"];

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;


            // When validation fails, the table's own message is shown, or a generic one if that
            // message is empty. Either way the result is -1.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str03985);
                }
                return -1;
            }
            if (_dbMst.InsertRow(_dtRowMst, true) == false)
            {
                return -1;
            }

            // Returns the midx read from the row after InsertRow, which BatchSale uses to link the
            // detail rows. The cast needs an Int32 value.
            return (int)_dtRowMst["midx"];
        }

        /// <summary> 출고 Detail 자료
        /// </summary>
        private bool ExportToSaleDetail(int _saleSeq, System.Data.DataRow _dtRowSourceDet, System.Data.DataRow _dtRowSaleDet, System.Data.DataRow _dtRowSaleMst, J3Main.DbObject.TableBase _dbSaleDet,
                                        double _qty, int _scode, int _charge_code = 0, int _rcode = 0, int _rccode = 0, string _sname = "")
        {
            // Columns copied unchanged from the order line to the sale line.
            String[] copyFields = { "pcode", "pname", "pnorm", "price", "remarks", "unit_det" };
            // Reads the customer's VAT calculation type by the customer code on the sale master
            // row.
            TaxCalculateType calculateVat = (TaxCalculateType)System.Convert.ToSByte(GVar.Db.ExecuteScalar("SELECT vattype FROM customers WHERE code = " + _dtRowSaleMst["ccode"]?.ToString()));
            TaxType targetVatType = (TaxType)System.Convert.ToSByte(_dtRowSourceDet["tax_type"]);
            TaxType vatType;
            int scode;
            int rcode = 0;
            int rccode = 0;

            // 반품 수량은 반품 창고로 처리
            if (_qty < 0 && GVar.ConfigDB.OptReturnStoreHouseUse)
            {
                scode = GVar.ConfigDB.OptReturnStoreHouseCode;
            }
            else
            {
                scode = _scode;
                if (GVar.ConfigDB.AddonWms)
                {
                    rcode = _rcode;
                    rccode = _rccode;
                }
            }

            for (int i = 0; i < copyFields.Length; i++)
            {
                _dtRowSaleDet[copyFields[i]] = _dtRowSourceDet[copyFields[i]];
            }

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                _dtRowSaleDet["box_price"] = _dtRowSourceDet["box_price"];
            }

            // A zero-tax customer turns a normally taxed line into zero tax. Every other
            // combination keeps the line's own tax type.
            if (calculateVat == TaxCalculateType.ZERO_TAX && targetVatType == TaxType.NORMAL_TAX)
            {
                vatType = TaxType.ZERO_TAX;
            }
            else
            {
                vatType = targetVatType;
            }

            // Amounts and unit splits start as the order line's values and are kept unchanged when
            // the whole line quantity ships.
            double supAmt = (double)_dtRowSourceDet["sup_amt"];
            double vat = (double)_dtRowSourceDet["vat"];
            double dc = (double)_dtRowSourceDet["dc"];
            double totAmt = (double)_dtRowSourceDet["tot_amt"];
            double boxQty = (double)_dtRowSourceDet["box_qty"];
            double bowlQty = (double)_dtRowSourceDet["bowl_qty"];
            double pceQty = (double)_dtRowSourceDet["pce_qty"];
            double qty = (double)_dtRowSourceDet["qty"];
            int packQty = (int)_dtRowSourceDet["packqty"];
            int bowlPackQty = (int)_dtRowSourceDet["bowlpackqty"];

            // When the shipped quantity differs from the ordered quantity, the unit split, amount,
            // discount and tax are worked out again for the shipped quantity.
            if (qty != _qty)
            {
                double price = (double)_dtRowSourceDet["price"];
                double amt = 0;

                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    double boxPrice = (double)_dtRowSourceDet["box_price"];
                    double BowlAmt = 0;
                    double pceAmt = 0;

                    // Splits the shipped quantity into boxes, bowls and pieces. The amount is
                    // boxes × box price + bowlpackqty × bowls × price + pieces × price. For
                    // example, 1 box at 100, 2 bowls of 3 at 12 and 4 pieces at 12 give 100 + 72 +
                    // 48 = 220.
                    GMod.CalculateQtyToBox(_qty, packQty, bowlPackQty, out boxQty, out bowlQty, out pceQty);

                    double boxAmt = boxQty * boxPrice;
                    BowlAmt = bowlPackQty * bowlQty * price;
                    pceAmt = pceQty * price;
                    amt = boxAmt + BowlAmt + pceAmt;
                }
                else
                {
                    // The per-unit ratio is scaled before it is rounded. For example, box_qty 2 on
                    // qty 10 with 6 shipped gives round(1.2)=1 box.
                    boxQty = Math.Round(((double)_dtRowSourceDet["box_qty"] / qty) * _qty);
                    bowlQty = Math.Round(((double)_dtRowSourceDet["bowl_qty"] / qty) * _qty);
                    pceQty = Math.Round(((double)_dtRowSourceDet["pce_qty"] / qty) * _qty);
                    amt = price * _qty;
                }

                // The discount is scaled the same way. For example, dc 1000 on qty 10 with 6
                // shipped gives round(600) = 600.
                dc = Math.Round(((double)_dtRowSourceDet["dc"] / qty) * _qty);
                // Supply amount, VAT and total are derived from the new amount using the line's
                // original tax type and the customer's calculation type.
                FnPrice.GetAmtVatTot(amt, targetVatType, calculateVat, out supAmt, out vat, out totAmt, dc, BizMode.SALE);
            }

            for (int i = 0; i <  copyFields.Length; i++)
            {
                _dtRowSaleDet[copyFields[i]] = _dtRowSourceDet[copyFields[i]];
            }

            // A non-empty schedule name replaces the remarks copied from the order line.
            if (!string.IsNullOrEmpty(_sname))
            {
                _dtRowSaleDet["remarks"] = _sname;
            }
            // Links the line to the new sale master and gives it the sequence from BatchSale.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["tax_type"] = vatType;

            _dtRowSaleDet["qty"] = _qty;
            _dtRowSaleDet["sup_amt"] = supAmt;
            _dtRowSaleDet["vat"] = vat;
            _dtRowSaleDet["dc"] = dc;
            _dtRowSaleDet["tot_amt"] = totAmt;
            _dtRowSaleDet["box_qty"] = boxQty;
            _dtRowSaleDet["bowl_qty"] = bowlQty;
            _dtRowSaleDet["pce_qty"] = pceQty;
            _dtRowSaleDet["scode"] = scode;

            if (GVar.ConfigDB.AddonWms)
            {
                _dtRowSaleDet["rcode"] = rcode;
                _dtRowSaleDet["rccode"] = rccode;
            }
            _dtRowSaleDet["charge_code"] = _charge_code;

            // The delivery columns exist in the source row only when GetSqlSelect added them under
            // the same option.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                _dtRowSaleDet["consignee_name"] = _dtRowSourceDet["consignee_name"];
                _dtRowSaleDet["consignee_zipcode"] = _dtRowSourceDet["consignee_zipcode"];
                _dtRowSaleDet["consignee_addr_m"] = _dtRowSourceDet["consignee_addr_m"];
                _dtRowSaleDet["consignee_addr_d"] = _dtRowSourceDet["consignee_addr_d"];
                _dtRowSaleDet["consignee_telno"] = _dtRowSourceDet["consignee_telno"];
                _dtRowSaleDet["consignee_hpno"] = _dtRowSourceDet["consignee_hpno"];

                _dtRowSaleDet["transport_msg"] = _dtRowSourceDet["transport_msg"];
                _dtRowSaleDet["tracking_number"] = _dtRowSourceDet["tracking_number"];
            }

            J3Main.DbObject.SaleDetTable _saleDetTable = new J3Main.DbObject.SaleDetTable(GVar.Db, BizMode.SALE);
            // The cost is looked up by product code and the office of the sale master.
            _dtRowSaleDet["cost_self"] = _saleDetTable.selectBuyprice(Convert.ToInt32(_dtRowSourceDet["pcode"]), (Convert.ToInt32(_dtRowSaleMst["ocode"])));

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbSaleDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str03985);
                }
                return false;
            }

            // The sale master row is passed along with the detail row to the insert.
            if (_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false) == false)
            {
                return false;
            }
            return true;
        }

        private string GetSqlSelect()
        {
            StringBuilder sb = new StringBuilder();
            // remainder_qty is signed and is null when distribution_qty is null. Such lines fail
            // the ABS(...) > 0 filter in BatchSale.
            sb.Append("select a.*, (a.distribution_qty - a.out_tot_qty) as remainder_qty");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty");
            sb.Append(", p.bowlpackqty");

            // Delivery details come from the per-line table sale_ord_p when that option is on, and
            // from the order master otherwise. Neither set is selected when sale delivery is off.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                if (GVar.ConfigDB.AddonOrdProdDelivery)
                {
                    sb.Append(", op.consignee_name, op.consignee_zipcode, op.consignee_addr_m");
                    sb.Append(", op.consignee_addr_d, op.consignee_telno");
                    sb.Append(", op.consignee_hpno, op.transport_msg, op.tracking_number");
                }
                else
                {
                    sb.Append(", m.consignee_name, m.consignee_zipcode, m.consignee_addr_m");
                    sb.Append(", m.consignee_addr_d, m.consignee_telno");
                    sb.Append(", m.consignee_hpno, m.transport_msg, m.tracking_number");
                }
            }

            sb.AppendFormat(" from {0} a", "sale_ord_d");
            sb.Append(" inner join product_m p on a.pcode = p.code");
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                // The master join is added only when its consignee columns are selected, so that
                // the alias m exists.
                sb.AppendFormat(" inner join {0} as m on a.midx = m.midx", "sale_ord_m");
            }

            if (GVar.ConfigDB.AddonOrdProdDelivery)
            {
                // A left join keeps order lines that have no sale_ord_p row, with their delivery
                // columns left null.
                sb.AppendFormat(" LEFT JOIN {0} AS op ON a.midx=op.midx AND a.seq=op.seq", "sale_ord_p");
            }

            return sb.ToString();
        }
        #endregion
    }

}
