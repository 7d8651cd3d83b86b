/*
 * Computes and shows extra stock columns for the Allalor add-on in the StockSafeManageUC grid.
 * RefreshSheetStock_Allalor walks m_dtTable. For each row still missing stock figures,
 * SetAllalorKeepStock fetches current stock and order quantity and stores the difference.
 * AutoKeepStockLine_Allalor then copies that pair to the other unfilled rows with the same pcode.
 * dataGrid1_CustomUnboundColumnData fills computed grid cells from row fields, choosing its
 * formulas by the add-on flags and m_bAllalor_2022. AddEtcInfoColumn extends m_dtTable with extra
 * columns, SetYearGrid titles and shows the yearly ones by cmbYearAllalor, and the click handlers
 * save choices to m_cfgForm.
 */
#region Using Directives

using System;
using System.IO.Compression;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

using MjLib;
using MjLib.DB;
using MjWpfControls;
using J3Main.DbObject;
using DevExpress.Xpf.Core;
using MjWpfForms;
using J3Main.Modules;

#endregion

namespace J3Main
{
    public partial class StockSafeManageUC : MdiChildCommon
    {
        #region [StockSafeManageUC. Event Handler]
        /// <summary>
        /// With the Allalor add-on, Enter in the find box runs the query as if btnQuery were
        /// clicked. Setting Handled stops the Enter key from travelling further; other keys and the
        /// non-add-on case pass through untouched.
        /// </summary>
        private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (GVar.ConfigDB.AddonAllalor)
            {
                if (e.Key == System.Windows.Input.Key.Return)
                {
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    // m_dtTable is read as the query left it; when that query found no rows, focus
                    // returns to txtFind so a new search can be typed at once.
                    if (m_dtTable.Rows.Count == 0)
                        txtFind.Focus();
                }
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.ConfigDB.AddonAllalor)
            {
                // The setup window opens modally, placed horizontally centred on the button, and
                // only with the add-on enabled.
                m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
            }
        }

        #region 재고현황
        private void RefreshSheetStock_Allalor()
        {
            // No loaded table or an empty one means there is nothing to compute.
            if (m_dtTable == null)
                return;

            if (m_dtTable.Rows.Count == 0)
                return;

            // Rows are indexed directly; the loop only writes cell values and never adds or
            // removes rows, so indices stay valid.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow rRow = m_dtTable.Rows[i];
                // Only rows with both stock fields still empty are computed.
                // AutoKeepStockLine_Allalor fills every row with the same pcode, so later rows of
                // that item are skipped here and the stock lookup runs once per pcode.
                if (rRow["keep_ord_qty"] == DBNull.Value && rRow["keepqty"] == DBNull.Value)
                {
                    SetAllalorKeepStock(rRow);
                }
            }
        }

        /// <summary>
        /// Fills keep_ord_qty and keepqty for one row. A pcode of 1 or less gets both fields
        /// cleared and no lookup. The row's int pcode and the selected office drive the stock
        /// queries.
        /// </summary>
        private void SetAllalorKeepStock(DataRow _nRow)
        {
            //주문수량 합산 Table 조회.
            if ((int)_nRow["pcode"] <= 1)
            {
                _nRow["keep_ord_qty"] = DBNull.Value;
                _nRow["keepqty"] = DBNull.Value;
                return;
            }

            double KeepQTY = 0;
            // The login user's office is used unless cmbOffice selects an entry past index 0,
            // whose SelectedValue must then be an int.
            int currentOfficeCode = GVar.LoginUser.OfficeCode;
            if (cmbOffice.SelectedIndex > 0)
                currentOfficeCode = (int)cmbOffice.SelectedValue;

            double? Rqty = StockCurrentTable.GetRowStock_Allalor((int)_nRow["pcode"], currentOfficeCode);
            // Without a stock value the fields stay empty and nothing is propagated, so each
            // further row of this pcode repeats the lookup when the refresh loop reaches it.
            if (!Rqty.HasValue)
            {
                _nRow["keep_ord_qty"] = DBNull.Value;
                _nRow["keepqty"] = DBNull.Value;
                return;
            }

            double order_qty = StockCurrentTable.GetOrderQty_Allalor((int)_nRow["pcode"], 0);
            // keepqty is current stock minus the open order quantity: stock 120 with 30 on order
            // gives keep_ord_qty 30 and keepqty 90.
            KeepQTY = (double)Rqty - order_qty;

            _nRow["keep_ord_qty"] = order_qty;
            _nRow["keepqty"] = KeepQTY; //재고추춤량.
            // AcceptChanges marks the row Unchanged, so the computed values do not show up as
            // pending edits in its RowState. It comes after both assignments so both are
            // committed.
            _nRow.AcceptChanges();
            // Propagation runs only after this row holds values, so its copy source is filled;
            // this row itself fails the empty test below and is left alone.
            AutoKeepStockLine_Allalor(_nRow);
        }
        private void AutoKeepStockLine_Allalor(DataRow _dtRow)
        {
            if (m_dtTable == null)
                return;

            //같은 코드는 모두 동일하게 전환.
            if (m_dtTable.Rows.Count > 0)
            {
                string strWhere = string.Empty;
                // The filter is a DataTable expression such as "pcode = 123". Because pcode is an
                // int, its text forms a numeric literal with no quoting.
                strWhere += " pcode = " + _dtRow["pcode"].ToString();

                DataRow[] dr = m_dtTable.Select(strWhere);

                if (dr.Length != 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        // Only rows whose two fields are both still empty receive the copy; rows
                        // already computed keep their own values.
                        if (dr[i]["keep_ord_qty"] == DBNull.Value && dr[i]["keepqty"] == DBNull.Value)
                        {
                            if (_dtRow["keepqty"] == DBNull.Value)
                            {
                                dr[i]["keep_ord_qty"] = DBNull.Value;
                                dr[i]["keepqty"] = DBNull.Value;
                            }
                            else
                            {
                                // The casts require both source cells to hold double values, which
                                // SetAllalorKeepStock stores before calling here.
                                dr[i]["keep_ord_qty"] = (double)_dtRow["keep_ord_qty"];
                                dr[i]["keepqty"] = (double)_dtRow["keepqty"];
                            }
                            // Each copied row is committed like the source row, so none of them
                            // appear modified.
                            dr[i].AcceptChanges();
                        }
                    }
                }
            }
        }
        #endregion

        private void chkKeepQty_Click(object sender, RoutedEventArgs e)
        {
            // A bool? turns into "True" or "False", or an empty string when unset. The grid is
            // then redrawn through RefreshSheet(false) so the setting takes effect.
            m_cfgForm.SetValue("chkKeepQty", chkKeepQty.IsChecked.ToString());
            RefreshSheet(false);
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            // BeginInvoke queues SelectAll behind the dispatcher's current work, so it runs after
            // the grid has finished showing the editor rather than during that event.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }), new object[] { });
        }

        #region [StockSafeManageUC]
        /// <summary>
        /// Supplies values for unbound grid columns. Only requests with IsGetData set are answered,
        /// and a cell is set only when its column matches a branch and the needed fields are
        /// present; otherwise e.Value is left as it was.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (GVar.ConfigDB.AddonAllalor && e.IsGetData)
            {
                if (e.Column == col_datecap)
                {
                    // A DBNull first date leaves the cell unset, while an empty string shows "0일".
                    if (e.GetListSourceFieldValue("firstdate") != DBNull.Value)
                    {
                        if (e.GetListSourceFieldValue("firstdate").ToString() != "")
                        {
                            // The date text is parsed with the current culture. The cell shows
                            // whole days from that date to today, e.g. 1234 days gives "1,234일"; a
                            // future date gives a negative count.
                            DateTime FirstDT = DateTime.Parse(e.GetListSourceFieldValue("firstdate").ToString());
                            TimeSpan difTime = DateTime.Today - FirstDT;
                            int Days = difTime.Days;
                            e.Value = string.Format("{0:#,###.####}", Days) + "일";
                        }
                        else
                        {
                            e.Value = "0일";
                        }
                    }
                }
                else if (e.Column == col_sales_rate)
                {
                    if (e.GetListSourceFieldValue("tbuy_qty") != DBNull.Value && e.GetListSourceFieldValue("tsale_qty") != DBNull.Value)
                    {
                        double dblbuy = double.Parse(e.GetListSourceFieldValue("tbuy_qty").ToString());
                        double dblsale = double.Parse(e.GetListSourceFieldValue("tsale_qty").ToString());
                        // Zero bought quantity yields 0 instead of dividing. Otherwise the rate is
                        // sale over buy as a percentage: 150 sold of 200 bought gives 75.
                        if (dblbuy == 0)
                        {
                            e.Value = 0;
                        }
                        else
                        {
                            e.Value = dblsale / dblbuy * 100;
                        }
                    }
                }
            }

            // In 2022 mode two more columns are derived; the auto-order formulas below are then
            // skipped entirely.
            if (GVar.ConfigDB.AddonAllalor && m_bAllalor_2022)
            {
                if (e.IsGetData)
                {
                    if (e.Column == col_total_order_mt)
                    {
                        if ((e.GetListSourceFieldValue("out_qty") != DBNull.Value) &&
                            (e.GetListSourceFieldValue("buyprice") != DBNull.Value))
                        {
                            // Order amount is quantity times unit buy price: out_qty 12 at
                            // buyprice 500 gives 6000.
                            double total_order_price = (Convert.ToDouble(e.GetListSourceFieldValue("out_qty")) * Convert.ToDouble(e.GetListSourceFieldValue("buyprice")));
                            e.Value = total_order_price;
                        }
                    }
                    else if (e.Column == col_order_keepqty_mt)
                    {
                        if ((e.GetListSourceFieldValue("out_qty") != DBNull.Value) &&
                            (e.GetListSourceFieldValue("keepqty") != DBNull.Value))
                        {
                            // Order plus keep quantity: out_qty 10 with keepqty 90 gives 100.
                            double order_keepqty = Convert.ToDouble(e.GetListSourceFieldValue("out_qty")) + Convert.ToDouble(e.GetListSourceFieldValue("keepqty"));
                            e.Value = order_keepqty;
                        }
                    }
                }
            }
            else
            {
                // This branch also runs when Allalor is on but 2022 mode is off; without the
                // auto-order add-on no column here is filled.
                if (!GVar.ConfigDB.AddonAutoBuyOrder)
                    return;

                DateTime dtFrom = dtpDuDate.SelectedDate1;
                TimeSpan difTime = dtpDuDate.SelectedDate2 - dtFrom;
                // The day count includes both ends of the date range: the 1st to the 10th gives 10
                // days.
                int Days = difTime.Days + 1;

                if (e.IsGetData)
                {
                    if (e.Column == col_dayqnt)
                    {
                        double dblDayQnt = 0;
                        if (e.GetListSourceFieldValue("sale_term") != DBNull.Value)
                        {
                            // Average daily sales over the range: sale_term 300 over 30 days gives
                            // 10; a missing sale_term gives 0.
                            dblDayQnt = Convert.ToDouble(e.GetListSourceFieldValue("sale_term")) / Days;
                        }
                        e.Value = dblDayQnt;
                    }
                    else if (e.Column == col_ldays)
                    {
                        double dblLDays = 0;
                        double dblDayQnt = 0;
                        double dblaFromCnt = 0;
                        if (e.GetListSourceFieldValue("dayqnt") != DBNull.Value)
                        {
                            dblDayQnt = Convert.ToDouble(e.GetListSourceFieldValue("dayqnt"));
                        }
                        if (e.GetListSourceFieldValue("cur_qty") != DBNull.Value)
                        {
                            dblaFromCnt = Convert.ToDouble(e.GetListSourceFieldValue("cur_qty"));
                        }
                        // A daily rate of 0 gives 0 days instead of dividing. Otherwise current
                        // stock lasts cur_qty / dayqnt days: 45 at 10 per day gives 4.5.
                        if (dblDayQnt != 0)
                        {
                            dblLDays = dblaFromCnt / dblDayQnt;
                        }
                        e.Value = dblLDays;
                    }
                    else if (e.Column == col_tqnt)
                    {
                        double dblTQnt = 0;
                        double dblToQty = 0;
                        double dblFromQty = 0;
                        if (e.GetListSourceFieldValue("out_qty") != DBNull.Value)
                        {
                            dblToQty = Convert.ToDouble(e.GetListSourceFieldValue("out_qty"));
                        }
                        if (e.GetListSourceFieldValue("cur_qty") != DBNull.Value)
                        {
                            dblFromQty = Convert.ToDouble(e.GetListSourceFieldValue("cur_qty"));
                        }
                        // Missing fields count as 0: out_qty 55 and cur_qty 45 give 100.
                        dblTQnt = dblToQty + dblFromQty;
                        e.Value = dblTQnt;
                    }
                    else if (e.Column == col_ldays2)
                    {
                        double dblTQnt = 0;
                        double dblDayQnt = 0;
                        double dblaToCnt = 0;
                        if (e.GetListSourceFieldValue("dayqnt") != DBNull.Value)
                        {
                            dblDayQnt = Convert.ToDouble(e.GetListSourceFieldValue("dayqnt"));
                        }
                        if (e.GetListSourceFieldValue("tqnt") != DBNull.Value)
                        {
                            dblaToCnt = Convert.ToDouble(e.GetListSourceFieldValue("tqnt"));
                        }
                        if (dblDayQnt != 0)
                        {
                            // Days covered by stock plus orders: tqnt 100 at dayqnt 10 gives 10; a
                            // zero rate gives 0.
                            dblTQnt = dblaToCnt / dblDayQnt;
                        }
                        e.Value = dblTQnt;
                    }
                }
            }
        }

        private void cmbYearAllalor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed item means there was no previous selection, as on the first assignment.
            // That case is skipped, so the stored setting is neither overwritten nor the grid
            // rebuilt.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("적정보유량_년도구분", cmbYearAllalor.SelectedIndex.ToString());
            SetYearGrid();
        }

        /// <summary>
        /// Titles and shows the yearly quantity and rate columns, only in 2022 mode.
        /// </summary>
        private void SetYearGrid()
        {
            if (!m_bAllalor_2022)
                return;

            string strYear = string.Empty;
            string strYear1 = string.Empty;
            string strYear2 = string.Empty;

            // The years count back from the query start date: a start in year Y labels the columns
            // Y, Y-1 and Y-2.
            strYear = dtpDuDate.SelectedDate1.Year.ToString();
            strYear1 = dtpDuDate.SelectedDate1.AddYears(-1).Year.ToString();
            strYear2 = dtpDuDate.SelectedDate1.AddYears(-2).Year.ToString();

            dataGrid1.Columns.GetColumnByFieldName("year_qty_mt").Header = "출고량" + strYear + "년";
            dataGrid1.Columns.GetColumnByFieldName("year_rate_mt").Header = "출고율" + strYear + "년";
            dataGrid1.Columns.GetColumnByFieldName("year1_qty_mt").Header = "출고량" + strYear1 + "년";
            dataGrid1.Columns.GetColumnByFieldName("year1_rate_mt").Header = "출고율" + strYear1 + "년";
            dataGrid1.Columns.GetColumnByFieldName("year2_qty_mt").Header = "출고량" + strYear2 + "년";
            dataGrid1.Columns.GetColumnByFieldName("year2_rate_mt").Header = "출고율" + strYear2 + "년";

            // All six columns are first made visible, then hidden by the chosen index; an index
            // outside 0 to 3 leaves all six shown.
            dataGrid1.Columns.GetColumnByFieldName("year2_qty_mt").Visible = true;
            dataGrid1.Columns.GetColumnByFieldName("year1_qty_mt").Visible = true;
            dataGrid1.Columns.GetColumnByFieldName("year_qty_mt").Visible = true;
            dataGrid1.Columns.GetColumnByFieldName("year2_rate_mt").Visible = true;
            dataGrid1.Columns.GetColumnByFieldName("year1_rate_mt").Visible = true;
            dataGrid1.Columns.GetColumnByFieldName("year_rate_mt").Visible = true;

            // Index 0 hides every yearly column, 1 shows the start year only, 2 adds the previous
            // year, and 3 shows all three years.
            if (cmbYearAllalor.SelectedIndex == 0)
            {
                dataGrid1.Columns.GetColumnByFieldName("year2_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year1_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year2_rate_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year1_rate_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year_rate_mt").Visible = false;
            }
            else if (cmbYearAllalor.SelectedIndex == 1)
            {
                dataGrid1.Columns.GetColumnByFieldName("year2_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year1_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year_qty_mt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("year2_rate_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year1_rate_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year_rate_mt").Visible = true;
            }
            else if (cmbYearAllalor.SelectedIndex == 2)
            {
                dataGrid1.Columns.GetColumnByFieldName("year2_qty_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year1_qty_mt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("year_qty_mt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("year2_rate_mt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("year1_rate_mt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("year_rate_mt").Visible = true;
            }
            else if (cmbYearAllalor.SelectedIndex == 3)
            {
                dataGrid1.Columns.GetColumnByFieldName("year2_qty_mt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("year1_qty_mt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("year_qty_mt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("year2_rate_mt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("year1_rate_mt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("year_rate_mt").Visible = true;
            }
        }

        private void RefreshSheetEtcInfo_Allalor()
        {
            // No loaded table or an empty one means no extra columns are added.
            if (m_dtTable == null)
                return;

            if (m_dtTable.Rows.Count == 0)
                return;

            // DataColumnCollection.Add throws DuplicateNameException for a name already present,
            // so this must run on a table not yet extended by an earlier call.
            AddEtcInfoColumn();
            RefreshEtcInfo();
        }

        private void AddEtcInfoColumn()
        {
            // The quantity columns default to 0, so rows given no value show 0. The order balance,
            // holding, month and rate columns have no default and stay DBNull until assigned.
            DataColumn dataColumn2 = new DataColumn("sale_qty_mt", typeof(double));
            dataColumn2.DefaultValue = 0;
            m_dtTable.Columns.Add(dataColumn2);

            DataColumn dataColumn3 = new DataColumn("sale_m_qty_mt", typeof(double));
            dataColumn3.DefaultValue = 0;
            m_dtTable.Columns.Add(dataColumn3);

            DataColumn dataColumn4 = new DataColumn("gr_rate_mt", typeof(double));
            dataColumn4.DefaultValue = 0;
            m_dtTable.Columns.Add(dataColumn4);

            DataColumn dataColumn5 = new DataColumn("gr_sale_qty_mt", typeof(double));
            dataColumn5.DefaultValue = 0;
            m_dtTable.Columns.Add(dataColumn5);

            DataColumn dataColumn6 = new DataColumn("gr_sale_m_qty_mt", typeof(double));
            dataColumn6.DefaultValue = 0;
            m_dtTable.Columns.Add(dataColumn6);

            //조회일기준전월발주잔
            DataColumn dataColumn7 = new DataColumn("unstock_order_qty_mt", typeof(double));
            m_dtTable.Columns.Add(dataColumn7);

            //적정보유량
            DataColumn dataColumn8 = new DataColumn("appro_jego_mt", typeof(double));
            m_dtTable.Columns.Add(dataColumn8);

            //조회월잔고
            DataColumn dataColumn9 = new DataColumn("jego_month_mt", typeof(double));
            m_dtTable.Columns.Add(dataColumn9);

            //조회월보유량
            DataColumn dataColumn10 = new DataColumn("keepqty_month_mt", typeof(double));
            m_dtTable.Columns.Add(dataColumn10);

            #region 출고량,출고율

            // The three yearly quantity columns default to 0 and are titled and shown by
            // SetYearGrid through these field names.
            DataColumn dataColumn11 = new DataColumn("year2_qty_mt", typeof(double));
            dataColumn11.DefaultValue = 0;
            m_dtTable.Columns.Add(dataColumn11);

            DataColumn dataColumn12 = new DataColumn("year1_qty_mt", typeof(double));
            dataColumn12.DefaultValue = 0;
            m_dtTable.Columns.Add(dataColumn12);

            DataColumn dataColumn13 = new DataColumn("year_qty_mt", typeof(double));
            dataColumn13.DefaultValue = 0;
            m_dtTable.Columns.Add(dataColumn13);

            DataColumn dataColumn14 = new DataColumn("year2_rate_mt", typeof(double));
            // The yearly rate columns have no default, so an unset rate stays empty rather than
            // showing 0.
            m_dtTable.Columns.Add(dataColumn14);

            DataColumn dataColumn15 = new DataColumn("year1_rate_mt", typeof(double));
            m_dtTable.Columns.Add(dataColumn15);

            DataColumn dataColumn16 = new DataColumn("year_rate_mt", typeof(double));
            m_dtTable.Columns.Add(dataColumn16);

            #endregion
        }
        #endregion
        #endregion
    }
}
