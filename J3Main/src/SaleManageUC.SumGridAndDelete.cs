/*
 * Keeps a four-row totals grid (per slip, per day, per month, per year) in step with the focused
 * line of the sale or purchase list, and deletes the selected detail lines. InitSpread2 builds
 * m_dtTableSum once. RefreshSumGridAll compares customer, product, slip, day, month and year with
 * the m_oldSum* fields. It then calls RefreshSumGridRow or ClearSumGridRow only for rows whose key
 * or visibility under cmbHideSumType changed. RefreshSumGridRow queries the master/detail tables
 * for sales figures and the payment table for receipts. DeleteDetails checks every selected line
 * against closing, permission and office rules before deleting any, removes lines one by one, then
 * drops masters left empty and forces a full totals refresh.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;
using DevExpress.Xpf.Grid;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// SaleManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleManageUC : MdiChildCommon
    {
        #region [ 집계 함수 ]

        /// <summary>cmbHideSumType의 항목 순서 (SaleInspectionManageUC와 같음): 0 전체표시, 1 전체숨김, 2 전표/일 표시, 3 전표/일/월 표시</summary>
        private enum HIDE_SUMTYPE { MONTH별과_YEAR별 = 0, 기간별합계 = 1, MONTH별과_YEAR별2 = 3 }

        private void InitSpread2()
        {
            // Applies the shared grid style, then in BUY mode relabels the three receipt columns;
            // amount columns use the amount decimal setting and sum_qty the quantity one.
            dataGridSum.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            if (m_bizMode == BizMode.BUY)
            { 
                dataGridSum.Columns["sum_recv"].Header = Properties.Resources.Str01501;
                dataGridSum.Columns["sum_recvdc"].Header = Properties.Resources.Str04223;
                dataGridSum.Columns["sum_recvtot"].Header = Properties.Resources.Str02153;
            }
            dataGridSum.SetColumnTypeNumber("sum_sup", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_vat", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_dc", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_tot", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_tot2", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_tot3", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGridSum.SetColumnTypeNumber("sum_recv", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_recvdc", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_recvtot", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_recv_cash", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_recv_card", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_recv_bankbook", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_recv_draft", GVar.ConfigDB.OptAmtDecNum);

            // Column names must match the grid's bound fields and the SQL aliases in
            // RefreshSumGridRow, because values are copied between them by name.
            m_dtTableSum = new DataTable();
            m_dtTableSum.Columns.Add("sum_type", typeof(string));
            m_dtTableSum.Columns.Add("sum_sup", typeof(double));
            m_dtTableSum.Columns.Add("sum_vat", typeof(double));
            m_dtTableSum.Columns.Add("sum_dc", typeof(double));
            m_dtTableSum.Columns.Add("sum_tot", typeof(double));
            m_dtTableSum.Columns.Add("sum_tot2", typeof(double));
            m_dtTableSum.Columns.Add("sum_tot3", typeof(double));
            m_dtTableSum.Columns.Add("sum_qty", typeof(double));
            m_dtTableSum.Columns.Add("sum_recv", typeof(double));
            m_dtTableSum.Columns.Add("sum_recvdc", typeof(double));
            m_dtTableSum.Columns.Add("sum_recvtot", typeof(double));
            m_dtTableSum.Columns.Add("sum_recv_cash", typeof(double));
            m_dtTableSum.Columns.Add("sum_recv_card", typeof(double));
            m_dtTableSum.Columns.Add("sum_recv_bankbook", typeof(double));
            m_dtTableSum.Columns.Add("sum_recv_draft", typeof(double));
            // Row order is fixed: index 0 per slip, 1 per day, 2 per month, 3 per year, matching
            // the _rowidx cases in RefreshSumGridRow and the iRow values in RefreshSumGridAll.
            // Only sum_type is filled here; the numeric cells start as DBNull and show blank until
            // refreshed.
            m_dtTableSum.Rows.Add(new object[] { "건" });
            m_dtTableSum.Rows.Add(new object[] { "일" });
            m_dtTableSum.Rows.Add(new object[] { "월" });
            m_dtTableSum.Rows.Add(new object[] { "년" });
            dataGridSum.ItemsSource = m_dtTableSum;
        }

        // 집계표를 모두 갱신하는 공통메서드
        private void RefreshSumGridAll(bool _isForceSum, bool _isRecvOnly = false)
        {
            // Requeries only the totals rows whose inputs changed since the last call, using the
            // m_oldSum* fields as a cache. With no customer and the "전체거래처집계생략" setting at its
            // default "True", every row is cleared and the cache reset instead of querying.
            int ccode = fbCustomer.GetCodeToInt();
            int gcode = fbProject.GetCodeToInt();
            if(ccode == 0 && m_cfgForm.GetValue("전체거래처집계생략", "True") == "True")
            {
                ClearSumGridAll();
                return;
            }

            // Clearing resets the cache, so every visible row compares as changed below and is
            // queried again.
            if (_isForceSum)
                ClearSumGridAll();

            DateTime date;
            // date1 drives the month and year rows, while date, the focused line's deal date,
            // drives the day row.
            DateTime date1 = GetDate1();
            int midx;
            if (m_dtTableMain == null || m_dtTableMain.Rows.Count == 0) // Date도 Midx도 비정상값으로 검색(0건 나오도록)
            { 
                // With an empty list the day row still shows today's totals when date1 is in the
                // current month; otherwise date stays MinValue and the day row is cleared below.
                if (date1.Year == DateTime.Today.Year && date1.Month == DateTime.Today.Month)
                    date = DateTime.Today;
                else
                    date = DateTime.MinValue;
                midx = 0;
            }
            else
            {
                // A null row view leaves both the grid and the cache untouched.
                DataRowView rowView = GetFocusedRowView();
                if (rowView == null)
                    return;

                // The focused row must carry dealdate as DateTime and midx as int for these
                // unboxing casts.
                date = (DateTime)rowView["dealdate"];
                midx = (int)rowView["midx"];
            }
                
            int iRow;

            iRow = 0;
            // Row 0 is keyed only by midx, so a change of customer or product alone does not
            // requery it.
            if (midx != m_oldSumMidx)
            {
                // Index 1 hides the slip and day rows. Index 2 has no enum member, so it shows
                // these rows here but takes the clearing branches of the month and year rows.
                // Example: index 2 shows rows 0 and 1 and clears rows 2 and 3.
                if (cmbHideSumType.SelectedIndex != (int)HIDE_SUMTYPE.기간별합계 && midx > 0)
                {
                    RefreshSumGridRow(iRow, ccode, gcode, date, midx, _isRecvOnly);
                    m_oldSumMidx = midx;
                }
                else
                {
                    ClearSumGridRow(iRow);
                    m_oldSumMidx = 0;
                }
            }
            else if (cmbHideSumType.SelectedIndex == (int)HIDE_SUMTYPE.기간별합계 && m_oldSumMidx > 0)
            {
                // When the key is unchanged but the combo now hides the row, the cache is reset as
                // well, so switching back later requeries the row.
                ClearSumGridRow(iRow);
                m_oldSumMidx = 0;
            }

            iRow = 1;
            // The day row depends on customer, product and date. m_oldSumCCode and m_oldSumGCode
            // still hold the previous values here because they are updated only at the end.
            if (ccode != m_oldSumCCode || gcode != m_oldSumGCode || date != m_oldSumDate)
            {
                if (cmbHideSumType.SelectedIndex != (int)HIDE_SUMTYPE.기간별합계 && date > DateTime.MinValue)
                {
                    RefreshSumGridRow(iRow, ccode, gcode, date, midx, _isRecvOnly);
                    m_oldSumDate = date;
                }
                else
                {
                    ClearSumGridRow(iRow);
                    m_oldSumDate = DateTime.MinValue;
                }
            }
            else if (cmbHideSumType.SelectedIndex == (int)HIDE_SUMTYPE.기간별합계 && m_oldSumDate > DateTime.MinValue)
            {
                ClearSumGridRow(iRow);
                m_oldSumDate = DateTime.MinValue;
            }

            iRow = 2;
            // Example: moving from a 3 March line to a 20 March line with the same customer and
            // product requeries row 1 but leaves rows 2 and 3 as they are.
            if (ccode != m_oldSumCCode || gcode != m_oldSumGCode || date1.Year != m_oldSumMonth.Year || date1.Month != m_oldSumMonth.Month)
            {
                // The month row is shown only for combo index 0 or 3.
                if (cmbHideSumType.SelectedIndex == (int)HIDE_SUMTYPE.MONTH별과_YEAR별 || cmbHideSumType.SelectedIndex == (int)HIDE_SUMTYPE.MONTH별과_YEAR별2)
                {
                    RefreshSumGridRow(iRow, ccode, gcode, date1, midx, _isRecvOnly);
                    m_oldSumMonth = date1;
                }
                else
                {
                    ClearSumGridRow(iRow);
                    m_oldSumMonth = DateTime.MinValue;
                }
            }
            else if (cmbHideSumType.SelectedIndex != (int)HIDE_SUMTYPE.MONTH별과_YEAR별 && cmbHideSumType.SelectedIndex != (int)HIDE_SUMTYPE.MONTH별과_YEAR별2
                && m_oldSumMonth > DateTime.MinValue)
            {
                ClearSumGridRow(iRow);
                m_oldSumMonth = DateTime.MinValue;
            }

            iRow = 3;
            // The year row compares only date1.Year and is shown only for combo index 0.
            if (ccode != m_oldSumCCode || gcode != m_oldSumGCode || date1.Year != m_oldSumYear)
            {
                if (cmbHideSumType.SelectedIndex == (int)HIDE_SUMTYPE.MONTH별과_YEAR별)
                {
                    RefreshSumGridRow(iRow, ccode, gcode, date1, midx, _isRecvOnly);
                    m_oldSumYear = date1.Year;
                }
                else
                {
                    ClearSumGridRow(iRow);
                    m_oldSumYear = 0;
                }
            }
            else if (cmbHideSumType.SelectedIndex != (int)HIDE_SUMTYPE.MONTH별과_YEAR별 && m_oldSumYear > 0)
            {
                ClearSumGridRow(iRow);
                m_oldSumYear = 0;
            }

            // Updating these last keeps every row comparison above working against the previous
            // customer and product.
            m_oldSumCCode = ccode;
            m_oldSumGCode = gcode;
        }

        private void ClearSumGridAll()
        {
            // Resetting to 0 and MinValue makes the next RefreshSumGridAll see every key as
            // changed.
            m_oldSumCCode = 0;
            m_oldSumGCode = 0;
            m_oldSumMidx = 0;
            m_oldSumDate = DateTime.MinValue;
            m_oldSumMonth = DateTime.MinValue;
            m_oldSumYear = 0;
            for (int i = 0; i < m_dtTableSum.Rows.Count; i++)
                ClearSumGridRow(i);
        }

        private void ClearSumGridRow(int _rowidx)
        {
            // Starts at column 1 so the sum_type label in column 0 stays.
            for (int i = 1; i < m_dtTableSum.Columns.Count; i++)
                m_dtTableSum.Rows[_rowidx][i] = DBNull.Value;
        }

        /// <summary>
        /// Fills one totals row. Unless _isRecvOnly is set, it first sums sales per tax_type from
        /// the master/detail join. It then always sums receipts from the payment table. Both
        /// queries use the same customer-or-office filter and the period chosen by _rowidx. With
        /// _isRecvOnly set, the sales cells keep whatever they held before.
        /// </summary>
        private void RefreshSumGridRow(int _rowidx, int _customerCode, int _productCode, DateTime _date, int _midx, bool _isRecvOnly)
        {
            string fieldName;
            // These fields are accumulated across tax_type groups; sum_tot2 and sum_tot3 are
            // derived separately below.
            string[] arSumField = new string[] { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty" };    // sum_tot3은 제외

            if (!_isRecvOnly)
            {
                StringBuilder sql2 = new StringBuilder("SELECT tax_type, SUM(d.qty) AS sum_qty, SUM(d.sup_amt) AS sum_sup, SUM(d.vat) AS sum_vat, SUM(d.dc) AS sum_dc, SUM(d.tot_amt) AS sum_tot");
                sql2.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
                sql2.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", DET_TABLE_NAME);
                // With no customer chosen, totals cover a whole office. The office is taken from
                // cmbOffice when AddonMarsaYn is on, otherwise from the login user.
                if (_customerCode > 0)
                    sql2.AppendFormat(" WHERE m.ccode = {0}", _customerCode);
                else if(GVar.ConfigDB.AddonMarsaYn)
                    sql2.AppendFormat(" WHERE m.ocode = {0}", (int)cmbOffice.SelectedValue);
                else
                    sql2.AppendFormat(" WHERE m.ocode = {0}", GVar.LoginUser.OfficeCode);
                // A product filter is added only for a positive code; 0 means all products.
                if (_productCode > 0)
                    sql2.AppendFormat(" AND d.gcode = {0}", _productCode);
                // Period per row: 0 one slip, 1 one deal date, 2 the first to last day of the
                // date's month, 3 1 January to 31 December of the date's year. Any other index
                // adds no period filter.
                switch (_rowidx)
                {
                    case 0:
                        sql2.AppendFormat(" AND m.midx = {0}", _midx);
                        break;
                    case 1:
                        sql2.AppendFormat(" AND m.dealdate = '{0}'", DateTimeUtil.GetDate(_date));
                        break;
                    case 2:
                        sql2.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", DateTimeUtil.FirstDayOfMonthToString(_date), DateTimeUtil.LastDayOfMonthToString(_date));
                        break;
                    case 3:
                        sql2.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", _date.ToString("yyyy-01-01"), _date.ToString("yyyy-12-31"));
                        break;
                }
                // Grouping yields one row per tax type. The loop below folds these back into one
                // total while setting aside type 0.
                sql2.Append(" GROUP BY tax_type");

                DataTable dataTable2 = GVar.Db.GetDataTable(sql2.ToString());

                // Cells are zeroed first so a period with no rows shows 0 rather than blank, and
                // so the additions below start from a double.
                foreach (string s in arSumField)
                {
                    fieldName = s;
                    m_dtTableSum.Rows[_rowidx][fieldName] = 0;
                }
                m_dtTableSum.Rows[_rowidx]["sum_tot2"] = 0;
                m_dtTableSum.Rows[_rowidx]["sum_tot3"] = 0;

                foreach (DataRow dr in dataTable2.Rows)
                {
                    foreach (string s in arSumField)
                    {
                        fieldName = s;
                        // The casts unbox the values, so the SUM columns must come back as double;
                        // groups whose value is DBNull are skipped.
                        if (dr[fieldName] != DBNull.Value)
                            m_dtTableSum.Rows[_rowidx][fieldName] = (double)m_dtTableSum.Rows[_rowidx][fieldName] + (double)dr[fieldName];
                    }

                    // sum_tot3 collects only the sum_tot of tax_type 0 groups. Example: groups of
                    // type 0 with tot 300 and type 1 with tot 700 give sum_tot 1000, sum_tot3 300
                    // and sum_tot2 700.
                    if (Convert.ToSByte(dr["tax_type"]) == 0)
                    {
                        if (dr["sum_tot"] != DBNull.Value)
                            m_dtTableSum.Rows[_rowidx]["sum_tot3"] = (double)m_dtTableSum.Rows[_rowidx]["sum_tot3"] + (double)dr["sum_tot"];
                    }
                }
                dataTable2.Dispose();
                // sum_tot2 is the part of sum_tot outside tax_type 0.
                m_dtTableSum.Rows[_rowidx]["sum_tot2"] = (double)m_dtTableSum.Rows[_rowidx]["sum_tot"] - (double)m_dtTableSum.Rows[_rowidx]["sum_tot3"];
            }

            // payment
            StringBuilder sql = new StringBuilder("SELECT SUM(m.amount) AS sum_recv, SUM(m.dc) AS sum_recvdc, SUM(m.total) AS sum_recvtot");
            // Receipts are split by dealtype: 0 cash, 1 card, 2 bankbook, 3 draft. Each CASE adds
            // 0 for other types, so the four add up to sum_recv only when every dealtype is
            // between 0 and 3.
            sql.Append(", SUM(CASE WHEN m.dealtype = 0 THEN m.amount ELSE 0 END) AS sum_recv_cash");
            sql.Append(", SUM(CASE WHEN m.dealtype = 1 THEN m.amount ELSE 0 END) AS sum_recv_card");
            sql.Append(", SUM(CASE WHEN m.dealtype = 2 THEN m.amount ELSE 0 END) AS sum_recv_bankbook");
            sql.Append(", SUM(CASE WHEN m.dealtype = 3 THEN m.amount ELSE 0 END) AS sum_recv_draft");

            sql.AppendFormat(" FROM {0} AS m", PAY_TABLE_NAME);
            if (_customerCode > 0)
                sql.AppendFormat(" WHERE m.ccode = {0}", _customerCode);
            else if(GVar.ConfigDB.AddonMarsaYn)
                sql.AppendFormat(" WHERE m.ocode = {0}", (int)cmbOffice.SelectedValue);
            else
                sql.AppendFormat(" WHERE m.ocode = {0}", GVar.LoginUser.OfficeCode);
            // The product filter here is taken from fbProject whenever its code is non-empty.
            if (fbProject.Code != String.Empty)
                sql.AppendFormat(" AND m.gcode = {0}", fbProject.GetCodeToInt());
            switch (_rowidx)
            {
                case 0:
                    // Receipts are tied to a slip through their dealidx column.
                    sql.AppendFormat(" AND m.dealidx = {0}", _midx);
                    break;
                case 1:
                    sql.AppendFormat(" AND m.dealdate = '{0}'", DateTimeUtil.GetDate(_date));
                    break;
                case 2:
                    sql.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", DateTimeUtil.FirstDayOfMonthToString(_date), DateTimeUtil.LastDayOfMonthToString(_date));
                    break;
                case 3:
                    sql.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", _date.ToString("yyyy-01-01"), _date.ToString("yyyy-12-31"));
                    break;
            }

            // SUM over no matching rows yields NULL, which is stored as 0 in each receipt column.
            DataRow dataRow2 = GVar.Db.GetDataRow(sql.ToString());
            fieldName = "sum_recv";
            m_dtTableSum.Rows[_rowidx][fieldName] = (dataRow2[fieldName] == DBNull.Value) ? 0 : dataRow2[fieldName];
            fieldName = "sum_recvdc";
            m_dtTableSum.Rows[_rowidx][fieldName] = (dataRow2[fieldName] == DBNull.Value) ? 0 : dataRow2[fieldName];
            fieldName = "sum_recvtot";
            m_dtTableSum.Rows[_rowidx][fieldName] = (dataRow2[fieldName] == DBNull.Value) ? 0 : dataRow2[fieldName];
            fieldName = "sum_recv_cash";
            m_dtTableSum.Rows[_rowidx][fieldName] = (dataRow2[fieldName] == DBNull.Value) ? 0 : dataRow2[fieldName];
            fieldName = "sum_recv_card";
            m_dtTableSum.Rows[_rowidx][fieldName] = (dataRow2[fieldName] == DBNull.Value) ? 0 : dataRow2[fieldName];
            fieldName = "sum_recv_bankbook";
            m_dtTableSum.Rows[_rowidx][fieldName] = (dataRow2[fieldName] == DBNull.Value) ? 0 : dataRow2[fieldName];
            fieldName = "sum_recv_draft";
            m_dtTableSum.Rows[_rowidx][fieldName] = (dataRow2[fieldName] == DBNull.Value) ? 0 : dataRow2[fieldName];
        }

        // 숨김 집계타입을 변경때마다
        private void cmbHideSumType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with nothing deselected, such as the first selection, neither saves the
            // setting nor refreshes.
            if (e.RemovedItems.Count == 0)
                return;

            // The index is saved under "집계숨김설정Index" in the form config before rows are shown or
            // cleared.
            m_cfgForm.SetValue("집계숨김설정Index", cmbHideSumType.SelectedIndex.ToString());

            // This refresh is not forced, so rows are requeried or cleared only where the new
            // index changes their visibility.
            RefreshSumGridAll(false, false);

            // 잔액표시를 실시
            if (cmbHideSumType.SelectedIndex == (int)HIDE_SUMTYPE.기간별합계)
                txtBalance.Content = String.Empty;
            else
            {
                // The balance is recomputed only when the label is empty, which happens after
                // index 1 has cleared it.
                if (txtBalance.Content.ToString() == string.Empty)
                    RefreshBalance();
            }
        }

        #endregion


        #region [ Grid 메서드 ]

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only left-button double clicks open the entry screen.
            if (e.ChangedButton != MouseButton.Left)
                return;

            DataEdit();
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Int32.MinValue is the grid's invalid row handle; the totals then stay as they were.
            if (tableView1.FocusedRowHandle == Int32.MinValue)
                return;

            RefreshSumGridAll(false, false);
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Supplies only the unbound profit-rate column; set requests and other columns are
            // left alone.
            bool bDoCalc = false;
            double buy_amount = 0, tot_amt = 0;

            if (e.IsSetData == true)
                return;

            if (e.Column == col_buy_profit_rate)
            {
                // In BUY mode the profit rate stays empty.
                if (m_bizMode == BizMode.BUY)
                    return;

                if (e.GetListSourceFieldValue("buyprice") == null)
                    return;

                // Cost is cost_self times qty when m_bCostSelfYn is on, otherwise buyprice times
                // qty; a null buyprice has already returned and left the cell empty.
                if (m_bCostSelfYn)
                    buy_amount = (double)e.GetListSourceFieldValue("cost_self") * (double)e.GetListSourceFieldValue("qty");
                else
                    buy_amount = (double)e.GetListSourceFieldValue("buyprice") * (double)e.GetListSourceFieldValue("qty");
                tot_amt = (double)e.GetListSourceFieldValue("tot_amt");

                bDoCalc = true;
            }

            if (bDoCalc)
            {
                object profitrate = null;
                // OptProfitFormulaType picks the formula, and the result is multiplied by 100.
                // Example with tot_amt 1000 and buy_amount 800: type 0 gives 20, type 1 gives 25,
                // type 2 gives 125, type 3 gives 80. A zero divisor or another type leaves
                // profitrate null and the cell empty.
                switch (GVar.ConfigDB.OptProfitFormulaType)
                {
                    case 0:
                        // 이게 마진율
                        if (tot_amt != 0)
                            profitrate = (tot_amt - buy_amount) / tot_amt;
                        break;
                    case 1:
                        if (buy_amount != 0)
                            profitrate = (tot_amt - buy_amount) / buy_amount;
                        break;
                    case 2:
                        if (buy_amount != 0)
                            profitrate = tot_amt / buy_amount;
                        break;
                    case 3:
                        if (tot_amt != 0)
                            profitrate = buy_amount / tot_amt;
                        break;
                }
                if (profitrate != null)
                {
                    e.Value = (double)profitrate * 100;
                }
            }
      
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marking the key handled stops the grid from also processing Enter, so Enter only
                // opens the focused line.
                e.Handled = true;
                DataEdit();
            }
        }

        private void DataEdit()
        {
            // Opens the entry screen for the focused line's midx and seq; nothing happens without
            // a focused row.
            DataRowView drv = GetFocusedRowView();
            if (drv == null)
                return;

            int _midx = (int)drv["midx"];
            int _seq = (int)drv["seq"];

            SaleSaveUC uc = new SaleSaveUC(m_bizMode, _midx, _seq);
            // MdiChildShow may hand back a panel other than uc; that panel is then asked to load
            // this midx and seq.
            SaleSaveUC saleSaveUC = ((MainWindow)Application.Current.MainWindow).MdiChildShow(uc) as SaleSaveUC;
            if (saleSaveUC == null)
                return;

            if (saleSaveUC != uc)
                saleSaveUC.RefreshDataTable(_midx, _seq);
                
        }

        private int GetFocusedRowMidx()
        {
            // Negative handles, including group rows and the invalid handle, yield -1, as does a
            // row that is not a DataRowView.
            int rowHandle = dataGrid1.View.FocusedRowHandle;
            if (rowHandle < 0)
                return -1;

            DataRowView drv = dataGrid1.GetRow(rowHandle) as DataRowView;
            if (drv == null)
                return -1;

            return (int)drv.Row["midx"];
        }

        private DataRowView GetFocusedRowView()
        {
            int rowHandle = dataGrid1.View.FocusedRowHandle;
            if (rowHandle == int.MinValue)
                return null;

            // A focused group row is replaced by a data row handle from that group, so callers get
            // a real row with midx and dealdate.
            if (dataGrid1.IsGroupRowHandle(rowHandle))
                rowHandle = dataGrid1.GetDataRowHandleByGroupRowHandle(rowHandle);

            return dataGrid1.GetRow(rowHandle) as DataRowView;   
        }

        private int GetRowMidx(int _rowHandle)
        {
            // Uses the same -1 convention as GetFocusedRowMidx, but for any given handle.
            if (_rowHandle < 0)
                return -1;

            DataRowView drv = dataGrid1.GetRow(_rowHandle) as DataRowView;
            if (drv == null)
                return -1;
            return (int)drv.Row["midx"];
        }

        private DataRowView GetRowView(int _rowHandle)
        {
            if (_rowHandle < 0)
                return null;
            return dataGrid1.GetRow(_rowHandle) as DataRowView;
        }

        #endregion


        #region [ 내부 메서드 ]

        private bool IsValidDeleteMst(DataRow _dtRow)
        {
            return true;
        }

        private int DeleteDetails()
        {
            // 지사를 위한 추가
            int nOcode = GVar.LoginUser.OfficeCode;
            // With AddonMarsaYn on, the office in cmbOffice replaces the login user's office.
            // Lines from any other office need admin confirmation below.
            if (GVar.ConfigDB.AddonMarsaYn)
                nOcode = (int)cmbOffice.SelectedValue;

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return 0;
            }

            // Requires DEL authority on SaleSaveUC for the current biz mode.
            if (GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, m_bizMode.ToString(), AuthorityType.DEL, false, true) == false)
                return 0;

            // 확인
            string CAPTION = J3Main.Properties.Resources.Str02600;
            // The confirmation text includes the number of selected lines.
            if (MjLib.MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04025, J3Main.Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count), CAPTION) == MessageBoxResult.No)
                return 0;

            // 삭제
            bool bWrongOfficeEd = false;
            // Every selected line must pass all of these checks before anything is deleted. The
            // first failing line shows its message and returns 0 with nothing removed.
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                DateTime dealdate = (DateTime)dr["dealdate"];
                // Lines dated on or before LastClosingDate count as closed.
                if (dealdate.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DATA_CLOSED);
                    return 0;
                }
                if (IsClosedPastDay((DateTime)dr["dealdate"]))
                {
                    if (m_bizMode == BizMode.SALE)
                        MjLib.MsgBox.ShowInformation(Properties.Resources.Str04341);    // 과거 일자는 판매 건을 수정/삭제할 권한이 없습니다.
                    else
                        MjLib.MsgBox.ShowInformation(Properties.Resources.Str14146);    // 과거 일자는 매입 건을 수정/삭제할 권한이 없습니다.
                    return 0;
                }

                if (GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledTermEditYn && IsClosedPastDay_BramezaYn((DateTime)dr["dealdate"]))
                {
                    if (m_bizMode == BizMode.SALE)
                        MjLib.MsgBox.ShowInformation(Properties.Resources.Str04341);    // 과거 일자는 판매 건을 수정/삭제할 권한이 없습니다.
                    else
                        MjLib.MsgBox.ShowInformation(Properties.Resources.Str14146);    // 과거 일자는 매입 건을 수정/삭제할 권한이 없습니다.
                    return 0;
                }

                // A taxed line (taxno set) is blocked by OptLockTaxedSale, needs the taxed-edit
                // permission, and asks for a confirmation per taxed line.
                if (dr["taxno"] != DBNull.Value)
                {
                    if (GVar.ConfigDB.OptLockTaxedSale)
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04367);    // 과세분은 수정할 수 없도록 되어 있습니다.
                        return 0;
                    }

                    if (!GVar.Auth.GetValue("SaleSaveUC_TAXED_EDIT_SALE", AuthorityType.VIEW_OR_USE))
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04345);     // 과세건을 수정/삭제할 권한이 없습니다.
                        return 0;
                    }
                    if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04344) == MessageBoxResult.No)    // 과세건을 수정/삭제하시면 후에 수정세금계산서를 발행해야 합니다.
                        return 0;
                }

                // An acnt_stat above 0 requires the accounting edit permission.
                if (int.Parse(dr["acnt_stat"].ToString()) > 0)
                {
                    if (GVar.Auth.GetValue("SaleSaveUC_ACNT_EDIT_SALE", AuthorityType.VIEW_OR_USE) == false)
                    {
                        MjLib.MsgBox.ShowInformation("회계전표 발행 된 자료를 수정/삭제할 권한이 없습니다.");
                        return 0;
                    }
                }

                // bWrongOfficeEd makes an admin confirm other-office lines once per delete instead
                // of once per line; non-admins are stopped.
                if ((int)dr["ocode"] != nOcode)
                {
                    if (GVar.LoginUser.IsAdmin)
                    {
                        if (bWrongOfficeEd == false)
                        {
                            if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04224) == MessageBoxResult.No)
                                return 0;
                            bWrongOfficeEd = true;
                        }
                    }
                    else
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04225);     // 당신의 지사 이외의 데이터를 수정/삭제할 수 없습니다.
                        return 0;
                    }
                }

                // With AddonMelsavia on in SALE mode, m_dbMst.IsValidChanged_SignupIng must accept
                // each row.
                if(GVar.ConfigDB.AddonMelsavia && m_bizMode == BizMode.SALE)
                {
                    if(m_dbMst.IsValidChanged_SignupIng(dr.Row) == false)
                    {
                        MjLib.MsgBox.ShowInformation("매출처리중에는 수정 또는 삭제를 할 수 없습니다.");
                        return 0;
                    }
                }
            }
            // Parallel arrays hold the key values as strings, in selection order.
            string[] arMidx = new string[dataGrid1.SelectedItems.Count];
            string[] arSeq = new string[dataGrid1.SelectedItems.Count];
            int ik = -1;
            bool bPrinted = false;
            string printCnt = string.Empty;

            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                ik++;
                arMidx[ik] = dr[m_dbDet.KeyField].ToString();     // midx
                arSeq[ik] = dr[m_dbDet.KeyField2].ToString();     // seq
                // For two specific database users in SALE mode, a printed count other than "0" is
                // noted, and the last such count is shown in the prompt.
                if (m_bizMode == BizMode.SALE && (GVar.Db.DbUser == "pelreria" || GVar.Db.DbUser == "bratatra"))
                {
                    if (dr["receipt_print_cnt"].ToString() != "0")
                    {
                        printCnt = dr["receipt_print_cnt"].ToString();
                        bPrinted = true;
                    }
                }
            }

            if (m_bizMode == BizMode.SALE && (GVar.Db.DbUser == "pelreria" || GVar.Db.DbUser == "bratatra"))
            {
                if (bPrinted)
                {
                    if (MjLib.MsgBox.ShowYesNo("거래명세표가 발행된 전표입니다. \n 그래도 삭제하시겠습니까? \n인쇄횟수 :" + printCnt + "회", "명세표 발행") == MessageBoxResult.No)
                        return 0;
                    MjLib.MsgBox.ShowExclamation("다시 거래명세표를 발행해주세요.");
                }
            }

            MjWpfForms.ProgressDialog progDialog = null;
            // The progress dialog is shown only when more than one line is selected.
            if (arSeq.Length > 1)
            {
                progDialog = new MjWpfForms.ProgressDialog();
                progDialog.Show(this.Owner, J3Main.Properties.Resources.Str04026, arSeq.Length);
            }
            int nDeleted = 0;
            bool bFail = false;
            for (int i = 0; i < arSeq.Length; i++)
            {
                // IsValidDelete is checked per line inside the loop. A failure shows the detail's
                // own message, or a generic one when that is empty, and stops the loop; lines
                // already deleted stay deleted.
                if(m_dbDet.IsValidDelete(arMidx[i], arSeq[i]) == false)
                {
                    if(m_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        System.Windows.MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str03985); // 이 데이터는 삭제해서는 안됩니다.
                    }
                    
                    bFail = true;
                    break;
                }
                // A failed DeleteRow also stops the loop, so nDeleted counts only the lines
                // removed so far.
                if (m_dbDet.DeleteRow(arMidx[i].ToString(), arSeq[i], true) == false)
                {
                    bFail = true;
                    break;
                }
                nDeleted++;
                // The local row is found by its (midx, seq) key, logged as deleted, and removed
                // from m_dtTableMain, which the master cleanup below counts.
                DataRow dr = m_dtTableMain.Rows.Find(new object[] { arMidx[i], arSeq[i] });
                m_dbDet.WriteDeletedLog(dr, dr, false, DataInputPath.BASIC_MANAGE);
                m_dtTableMain.Rows.Remove(dr);

                if (progDialog != null)
                    progDialog.Increase();
            }

            // mst에서 빈 건 삭제
            string[] arMidx2 = arMidx.Distinct().ToArray();
            // Each distinct midx among the selected lines is checked. Example: selections (5,1),
            // (5,2) and (7,1) give masters 5 and 7. If another line of 7 is still loaded, master 7
            // only has its update time changed, while master 5, now with no rows, is deleted.
            for (int i = 0; i < arMidx2.Length; i++)
            {
                int nMidx = int.Parse(arMidx2[i]);
                // The count is taken from the rows still loaded in m_dtTableMain.
                if ((int)m_dtTableMain.Compute("COUNT(midx)", "midx=" + arMidx2[i]) == 0)
                    m_dbMst.DeleteEmptyMaster(nMidx);
                else
                    m_dbMst.UpdateDataTimeOnly(nMidx, GVar.LoginUser.UserCode);
            }

            if (progDialog != null)
                progDialog.Close();

            // A forced refresh is needed because the cached keys may be unchanged while the
            // underlying sums dropped.
            if(nDeleted > 0)
                RefreshSumGridAll(true, false);

            return nDeleted;
        }

        /// <summary>
        /// 판매인 경우 과거일자에 대해 수정 편집이 가능한지 여부
        /// </summary>
        private bool IsClosedPastDay(DateTime _dealdate)
        {
            // Without the SaleSaveUC_PastDay permission, any deal date before today, taken from
            // network time, is closed; with the permission, no date is.
            if (!GVar.Auth.CheckAuth("SaleSaveUC_PastDay", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, false))
            {
                DateTime date = DateTimeUtil.GetNetworkTimeSafe(true).Date;
                if (DateTime.Compare(_dealdate, date) < 0)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion


        #region [ 고객메모 메서드 ]

        private void RefreshCustomerMemoWindow(bool _isShowWindow, int _ccode, string _cname)
        {
            // An already open memo window is reused: it switches to the given customer and takes
            // focus whatever _isShowWindow says. A new window is opened only when none exists and
            // _isShowWindow is true.
            Window window = J3Main.Modules.ControlsUtil.GetExistWindow(typeof(CustomerMemoWindow));
            if(window == null)
            {
                if (_isShowWindow)
                {
                    window = new CustomerMemoWindow(_ccode, _cname);
                    window.Show();
                }
                return;
            }

            ((CustomerMemoWindow)window).ChangeCustomer(_ccode, _cname);
            window.Focus();
        }

        private void SetIndicateCustMemo(bool _isExistMemo)
        {
            // Bold marks that the current customer has a memo.
            if(_isExistMemo)
            {
                btnMemo.FontWeight = FontWeights.Bold;
            }
            else
            {
                btnMemo.FontWeight = FontWeights.Normal;
            }
        }

        #endregion

        private void btnAutoBuy_Click(object sender, RoutedEventArgs e)
        {
            // After a successful export the list is refreshed, and an open SALE entry panel found
            // by the tag "SaleSaveUC_SALE" is flagged for refresh.
            if(this.ExportToBuy())
            {
                this.DoRefreshSheet(true, -1, false);
                string tagname = string.Format("{0}_{1}", "SaleSaveUC", BizMode.SALE.ToString());
                SaleSaveUC uc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tagname) as SaleSaveUC;
                if (uc == null)
                    return;

                // Only a state of 0 is raised, so a state that is already pending is not
                // overwritten.
                if(uc.NeedRefreshState == 0)
                    uc.NeedRefreshState = 2;    // 강제갱신
            }
        }
    }
}
