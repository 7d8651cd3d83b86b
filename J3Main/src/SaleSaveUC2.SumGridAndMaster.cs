/*
 * Keeps the four-row totals grid of the sale/purchase slip screen in sync: one row each for the
 * current slip, the selected day, the selected month and the selected year. It also inserts a new
 * master (slip header) row for a detail line and keeps the header fields copied on detail rows in
 * step with it. InitSpread2 must run first, because every other summary method reads and writes
 * m_dtTableSum. RefreshSumGridAll requeries only the rows whose key changed, using the m_oldSum*
 * fields as a cache. AddSumGridSale updates the same rows in place from the in-memory detail
 * table, and a cleared row (all DBNull) is what stops that update from spreading further down.
 */
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// 매출전표 입력 화면
    /// </summary>
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        /// <summary>
        /// Builds the totals grid and binds it. The column names given to SetColumnTypeNumber must
        /// match the DataTable columns created below, or the grid formatting will not find them.
        /// </summary>
        private void InitSpread2()
        {
            // Apply the shared grid style first, so the header and number-format settings that
            // follow are applied on top of it.
            dataGridSum.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            
            // Only in SALE mode do the receipt columns get their own headers. In other modes they
            // keep the headers defined for the grid.
            if (m_bizMode == BizMode.SALE)
            {
                dataGridSum.Columns["sum_recv"].Header = Properties.Resources.Str01501;
                dataGridSum.Columns["sum_recvdc"].Header = Properties.Resources.Str04223;
                dataGridSum.Columns["sum_recvtot"].Header = Properties.Resources.Str02153;
            }

            // Amount columns are rounded to the configured amount decimals, and quantity columns
            // to the quantity decimals. The box, bowl and piece quantity columns get no number
            // format here.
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

            dataGridSum.SetColumnTypeNumber("sum_recv_cash", GVar.ConfigDB.OptAmtDecNum);  // 현금 수금액
            dataGridSum.SetColumnTypeNumber("sum_recv_card", GVar.ConfigDB.OptAmtDecNum);  // 카드 수금액
            dataGridSum.SetColumnTypeNumber("sum_recv_bankbook", GVar.ConfigDB.OptAmtDecNum);  // 통장입금 수금액
            dataGridSum.SetColumnTypeNumber("sum_recv_draft", GVar.ConfigDB.OptAmtDecNum);  // 어음 수금액

            // Column 0 is the row label and the rest are numeric totals. ClearSumGridRow relies on
            // this order, because it blanks every column from index 1 on.
            m_dtTableSum = new DataTable();
            m_dtTableSum.Columns.Add("sum_type", typeof(string));
            m_dtTableSum.Columns.Add("sum_sup", typeof(double));
            m_dtTableSum.Columns.Add("sum_vat", typeof(double));
            m_dtTableSum.Columns.Add("sum_dc", typeof(double));
            m_dtTableSum.Columns.Add("sum_tot", typeof(double));
            m_dtTableSum.Columns.Add("sum_tot2", typeof(double));
            m_dtTableSum.Columns.Add("sum_tot3", typeof(double));
            m_dtTableSum.Columns.Add("sum_qty", typeof(double));
            m_dtTableSum.Columns.Add("sum_box_qty", typeof(double));
            m_dtTableSum.Columns.Add("sum_bowl_qty", typeof(double));
            m_dtTableSum.Columns.Add("sum_piece_qty", typeof(double));
            m_dtTableSum.Columns.Add("sum_recv", typeof(double));
            m_dtTableSum.Columns.Add("sum_recvdc", typeof(double));
            m_dtTableSum.Columns.Add("sum_recvtot", typeof(double));
            m_dtTableSum.Columns.Add("sum_recv_cash", typeof(double));
            m_dtTableSum.Columns.Add("sum_recv_card", typeof(double));
            m_dtTableSum.Columns.Add("sum_recv_bankbook", typeof(double));
            m_dtTableSum.Columns.Add("sum_recv_draft", typeof(double));

            // The row order is fixed and is used as an index everywhere: 0 = per slip, 1 = day, 2
            // = month, 3 = year. RefreshSumGridRow picks its date filter by this index.
            m_dtTableSum.Rows.Add("건");
            m_dtTableSum.Rows.Add("일");
            m_dtTableSum.Rows.Add("월");
            m_dtTableSum.Rows.Add("년");

            // Binding the table means every later cell assignment shows up directly in the grid.
            dataGridSum.ItemsSource = m_dtTableSum;
        }

        /// <summary>
        /// 매출 자료 집계 추가
        /// </summary>
        /// <param name="_midx"></param>
        private void AddSumGridSale(int _midx)
        {
            // Applies the change in one slip's detail totals to all summary rows at once, without
            // querying the database. It is skipped when index 1 (hide) is selected.
            if (cmbHideSumType.SelectedIndex == 1) return;  // 숨김이면 처리 안 함

            // If the per-slip row currently shows a different slip, an in-place delta would land
            // on the wrong totals. In that case the balance is reloaded instead and the summary is
            // left alone.
            if (m_oldSumMidx != 0 && m_oldSumMidx != _midx)
            {
                RefreshBalance();

                // 현재 선택된 일자에 대한 집계를 하면 안 됨 (새로고침 처리함)
                return;
            }
            
            // These names share their order with detailSumValueArr, index 0 to 7. Index 3
            // (sum_tot) is the one whose change moves the balance. Indexes 8 and 9 are used for
            // the non-taxable and taxable totals.
            string[] itemNameArr = new string[] { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty",
                "sum_box_qty", "sum_bowl_qty", "sum_piece_qty" };
            string sumName;

            // The filter limits DataTable.Compute to the rows of this slip only.
            string expression = string.Format("midx = {0}", _midx);
            // Row 0 (per slip) acts as the baseline: each difference is measured against its
            // current value.
            DataRow dtRowSum = m_dtTableSum.Rows[0];
            
            // 상세 내역 집계
            double[] detailSumValueArr = new double[10];  // 계산 속도를 높이기 위해서 이렇게 배열로 사용
            // With zero or one detail row, every element of detailSumValueArr stays 0, so each
            // difference below equals minus the current per-slip value.
            if (m_dtTableDet.Rows.Count > 1)  // 1건만 있을 경우에는 Compute 처리하지 않음
            {
                detailSumValueArr[0] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(" + "sup_amt" + ")", expression));
                detailSumValueArr[1] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(" + "vat" + ")", expression));
                detailSumValueArr[2] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(" + "dc" + ")", expression));
                detailSumValueArr[3] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(" + "tot_amt" + ")", expression));
                detailSumValueArr[4] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(" + "qty" + ")", expression));
                detailSumValueArr[5] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(" + "box_qty" + ")", expression));
                detailSumValueArr[6] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(" + "bowl_qty" + ")", expression));
                detailSumValueArr[7] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(" + "pce_qty" + ")", expression));
                
            }

            // detailSumValue holds each column's difference. dcSum keeps only the difference in
            // the total amount, for the balance.
            double detailSumValue, dcSum;
            bool needCalc;
            double displayBalance;

            #region NULL 값이면 기본 값 0으로 설정
            // [NULL -> 0] 처리
            if (dtRowSum["sum_sup"] == DBNull.Value)
            {
                // A blank per-slip row (for example, straight after ClearSumGridRow) is zeroed
                // first, so the (double) casts below do not fail on DBNull.
                for (int i = 0; i < itemNameArr.Length; i++)
                {
                    dtRowSum[itemNameArr[i]] = 0;
                }
                dtRowSum["sum_tot2"] = 0;
                dtRowSum["sum_tot3"] = 0;
            }
            #endregion
            // 계산 해야함 (이전 자료들과 비교 해서 변화값 계산)
            dcSum = 0;
            // needCalc turns true as soon as any column differs, and this decides whether the
            // taxable totals and the balance are touched at all.
            needCalc = false;
            for (int i = 0; i < itemNameArr.Length; i++)
            {
                sumName = itemNameArr[i];
                // For example, if row 0 sum_tot is 10000 and the slip's detail now totals 12000,
                // the difference is 2000.
                detailSumValue = detailSumValueArr[i] - (double)dtRowSum[sumName];
                if (detailSumValue != 0)
                {
                    needCalc = true;
                    // Only the total amount (index 3) feeds the balance change.
                    if (i == 3)
                        dcSum = detailSumValue;
                    // The same difference is added to row 0, then day, month and year, in that
                    // order. The loop stops at the first blank row, so rows below a hidden or
                    // cleared row are left unchanged. In the example above, 2000 is added to each
                    // row that is shown.
                    for (int row = 0; row < m_dtTableSum.Rows.Count; row++ )
                    {
                        // [계산값 <- NULL] 처리
                        if (m_dtTableSum.Rows[row][sumName] == DBNull.Value)
                            break;
                        m_dtTableSum.Rows[row][sumName] = (double)m_dtTableSum.Rows[row][sumName] + detailSumValue;
                    }
                }
            }

            // If nothing changed, the taxable split, profit display and balance are all left as
            // they are.
            if (!needCalc) return;  // 이전값과 변경사항이 없으면 계산 안 함

            // The first slip that gets summed becomes the per-slip owner, so later calls for
            // another slip take the refresh path above.
            if (m_oldSumMidx == 0) m_oldSumMidx = _midx;

            // 과세 금액
            detailSumValueArr[9] = GMod.ConvertDbToDouble(m_dtTableDet.Compute("SUM(" + "tot_amt" + ")",
                expression + " AND tax_type = 0"));

            // The taxable total (tax_type = 0) is always computed with Compute, even for a single
            // detail row. Its difference from row 0 is then spread over the rows in the same way.
            detailSumValue = detailSumValueArr[9] - (double)dtRowSum["sum_tot3"];
            if (detailSumValue != 0)
            {
                for (int row = 0; row < m_dtTableSum.Rows.Count; row++)
                {
                    // [계산값 <- NULL] 처리
                    if (m_dtTableSum.Rows[row]["sum_tot3"] == DBNull.Value)
                        break;
                    m_dtTableSum.Rows[row]["sum_tot3"] = (double)m_dtTableSum.Rows[row]["sum_tot3"] + detailSumValue;
                }
            }

            // [부가세 포함 금액] 계산  
            detailSumValueArr[8] = detailSumValueArr[3] - detailSumValueArr[9];
            // sum_tot2 is the total minus the taxable part. For example, with a total of 12000 and
            // 9000 taxable, this is 3000, and only its change from row 0 is added.
            detailSumValue = detailSumValueArr[8] - (double)dtRowSum["sum_tot2"];
            if (detailSumValue != 0)
            {
                for (int row = 0; row < m_dtTableSum.Rows.Count; row++)
                {
                    // [계산값 <- NULL] 처리
                    if (m_dtTableSum.Rows[row]["sum_tot2"] == DBNull.Value)
                        break;
                    m_dtTableSum.Rows[row]["sum_tot2"] = (double)m_dtTableSum.Rows[row]["sum_tot2"] + detailSumValue;
                }
            }

            // The profit display is refreshed only after all summary cells have their new values.
            DisplayTotProfit(true);

            // [잔액] 보이기
            displayBalance = GMod.ConvertDbToDouble(m_dtRowCust["cur_baln"]) + dcSum;
            // The shown balance is the customer's stored balance plus the change in this slip's
            // total, rounded to the amount decimals.
            displayBalance = Math.Round(displayBalance, GVar.ConfigDB.OptAmtDecNum);

            // m_cur_bal moves in the opposite direction for SALE and for other modes, while
            // displayBalance always adds dcSum.
            if (m_bizMode == BizMode.SALE)
            {
                this.m_cur_bal -= dcSum;
            }
            else
            {
                this.m_cur_bal += dcSum;
            }

            if (cmbHideSumType.SelectedIndex != 1)
            {
                // For customers with biztype "2" and the form option turned on, both figures are
                // shown as "balance(running balance)". Otherwise only the balance is shown.
                if (m_dtRowCust["biztype"].ToString() == "2" && m_cfgForm.GetValue("현상계잔액보기", "False") == "True")
                {
                    txtBalance.Content = String.Format("{0:#,##0.#####}({1:#,##0.#####})", displayBalance, this.m_cur_bal);
                }
                else
                {
                    txtBalance.Content = String.Format("{0:#,##0.#####}", displayBalance);
                }
            }
            // The new balance is written back to the customer row, so the next difference starts
            // from it and the same change is never counted twice.
            m_dtRowCust["cur_baln"] = displayBalance;
        }

        #region 합계 조회

        /// <summary>
        /// 합계 조회
        /// </summary>
        /// <param name="_isForceSum">강제 계산</param>
        /// <param name="_bSumSale">매출 합계 여부</param>
        /// <param name="_bSumRecv">수금 합계 여부</param>
        public void RefreshSumGridAll(bool _isForceSum = false, bool _bSumSale = true, bool _bSumRecv = true)
        {
            // Requeries only the summary rows whose key has changed. The key is the customer and
            // project for every row, plus the slip for row 0, the day for row 1, the selected
            // month for row 2 and the selected year for row 3. A forced call clears the cache, so
            // every row is reloaded.
            int customerCode = fbCustomer.GetCodeToInt(0);
            int projectCode = 0;    // 전체는 프로젝트 구분을 하지 않음

            // With no customer chosen and the skip option on (the default is "True"), all rows are
            // blanked and no query runs.
            if (customerCode == 0 && m_cfgForm.GetValue("전체거래처집계생략", "True") == "True")
            {
                ClearSumGridAll();
                return;
            }

            // ClearSumGridAll resets every cached key, so each row's change check below counts as
            // changed.
            if (_isForceSum)    // 자료 조회 시 강제로 실행하는 경우 == 강제로 다시 계산하도록
            {
                ClearSumGridAll();
            }

            // 기준일
            DateTime focusedDate;
            int focusedMidx = 0;

            DateTime selectedDate;  // 날짜 버튼으로 선택한 값
            selectedDate = GetDate1();

            // With more than one detail row, the focused grid row supplies the day and the slip.
            // Without a focused row, nothing is refreshed.
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 1)
            {
                DataRowView focusedRow = ((DataRowView)dataGrid1.GetFocusedRow());

                if (focusedRow == null) return;

                focusedDate = (DateTime)focusedRow["dealdate"];
                if (focusedRow["midx"] != DBNull.Value)
                    focusedMidx = (int)focusedRow["midx"];
            }
            else
            {
                // With no detail rows to focus, there is no slip. When date kind 0 is selected,
                // the day row shows today, but only while the chosen date is in the current month.
                // Otherwise MinValue is used, which clears the day row.
                if (cmbDateKind.SelectedIndex == 0)
                {
                    if (selectedDate.Year == DateTime.Today.Year && selectedDate.Month == DateTime.Today.Month)
                        focusedDate = DateTime.Today;
                    else
                        focusedDate = DateTime.MinValue;
                }
                else
                {
                    focusedDate = dtpDate.DateTime;
                }
                // Resetting the month key forces the month row to be reloaded on this path.
                m_oldSumMonth = DateTime.MinValue;
            }

            // 건별
            int rowIdxOfSumGrid = 0;
            // Row 0 is reloaded only when the focused slip changed. A negative or hidden slip
            // blanks the row instead. Because && binds tighter than ||, the branch below runs when
            // (hidden and a slip is shown) or when no slip is focused.
            if (focusedMidx != 0 && focusedMidx != m_oldSumMidx)
            {
                if (cmbHideSumType.SelectedIndex != 1 && focusedMidx > 0)  // 숨김 일 경우에는 무조건 처리 안 함
                {
                    RefreshSumGridRow(rowIdxOfSumGrid, customerCode, projectCode, focusedDate, focusedMidx,
                        _bSumSale, _bSumRecv);
                    m_oldSumMidx = focusedMidx;
                }
                else
                {
                    ClearSumGridRow(rowIdxOfSumGrid);
                    m_oldSumMidx = 0;
                }
            }
            else if (cmbHideSumType.SelectedIndex == 1 && m_oldSumMidx > 0 || focusedMidx == 0)  // 숨겨 있는 상태인데 출력 중일 경우에는 무조건 clear하여 출력 중지
            {
                // Setting m_oldSumMidx to 0 also lets AddSumGridSale take over the next slip it
                // sees.
                ClearSumGridRow(rowIdxOfSumGrid);
                m_oldSumMidx = 0;
            }

            // 일
            rowIdxOfSumGrid = 1;
            // The day row is refreshed when the customer, project or focused date changed. A date
            // of MinValue means there is no day, so the row is blanked.
            if (customerCode != m_oldSumCCode || projectCode != m_oldSumGCode || focusedDate != m_oldSumDate)
            {
                // Every hide index except 1 shows the day row.
                if (cmbHideSumType.SelectedIndex != 1 && focusedDate > DateTime.MinValue)
                {
                    RefreshSumGridRow(rowIdxOfSumGrid, customerCode, projectCode, focusedDate, focusedMidx,
                        _bSumSale, _bSumRecv);
                    m_oldSumDate = focusedDate;
                }
                else
                {
                    ClearSumGridRow(rowIdxOfSumGrid);
                    m_oldSumDate = DateTime.MinValue;
                }
            }
            else if (cmbHideSumType.SelectedIndex == 1 && m_oldSumDate > DateTime.MinValue)
            {
                ClearSumGridRow(rowIdxOfSumGrid);
                m_oldSumDate = DateTime.MinValue;
            }

            // 월
            rowIdxOfSumGrid = 2;
            // The month and year rows use the date chosen with the date button, not the focused
            // row's date.
            if (customerCode != m_oldSumCCode || projectCode != m_oldSumGCode || selectedDate.Year != m_oldSumMonth.Year || selectedDate.Month != m_oldSumMonth.Month)
            {
                // The month row is shown only for hide index 0 or 3.
                if (cmbHideSumType.SelectedIndex == 0 || cmbHideSumType.SelectedIndex == 3)
                {
                    RefreshSumGridRow(rowIdxOfSumGrid, customerCode, projectCode, selectedDate, focusedMidx,
                        _bSumSale, _bSumRecv);
                    m_oldSumMonth = selectedDate;
                }
                else
                {
                    ClearSumGridRow(rowIdxOfSumGrid);
                    m_oldSumMonth = DateTime.MinValue;
                }
            }
            else if (cmbHideSumType.SelectedIndex != 0 && cmbHideSumType.SelectedIndex != 3 && m_oldSumMonth > DateTime.MinValue)
            {
                ClearSumGridRow(rowIdxOfSumGrid);
                m_oldSumMonth = DateTime.MinValue;
            }

            // 년
            rowIdxOfSumGrid = 3;
            // The year key is stored as a year number, with 0 meaning not shown.
            if (customerCode != m_oldSumCCode || projectCode != m_oldSumGCode || selectedDate.Year != m_oldSumYear)
            {
                // Only hide index 0 shows the year row. So index 0 shows all four rows, index 3
                // shows up to the month, and index 1 shows none.
                if (cmbHideSumType.SelectedIndex == 0)
                {
                    RefreshSumGridRow(rowIdxOfSumGrid, customerCode, projectCode, selectedDate, focusedMidx,
                        _bSumSale, _bSumRecv);
                    m_oldSumYear = selectedDate.Year;
                }
                else
                {
                    ClearSumGridRow(rowIdxOfSumGrid);
                    m_oldSumYear = 0;
                }
            }
            else if (cmbHideSumType.SelectedIndex != 0 && m_oldSumYear > 0)
            {
                ClearSumGridRow(rowIdxOfSumGrid);
                m_oldSumYear = 0;
            }

            // The customer and project keys are saved only at the end, so all four checks above
            // compare against the values from the previous call.
            m_oldSumCCode = customerCode;
            m_oldSumGCode = projectCode;
        }

        /// <summary>
        /// Does nothing before InitSpread2 has created the table. The cached keys are reset before
        /// the rows are blanked.
        /// </summary>
        private void ClearSumGridAll()
        {
            if (m_dtTableSum == null)
                return;

            m_oldSumCCode = 0;
            m_oldSumGCode = 0;
            m_oldSumMidx = 0;
            m_oldSumDate = DateTime.MinValue;
            m_oldSumMonth = DateTime.MinValue;
            m_oldSumYear = 0;

            for (int i = 0; i < m_dtTableSum.Rows.Count; i++)
            {
                ClearSumGridRow(i);
            }
        }

        /// <summary>
        /// Starts at column 1 so the row label is kept. The resulting DBNull cells mark the row as
        /// not shown for AddSumGridSale.
        /// </summary>
        private void ClearSumGridRow(int _rowidx)
        {
            for (int i = 1; i < m_dtTableSum.Columns.Count; i++)
            {
                m_dtTableSum.Rows[_rowidx][i] = DBNull.Value;
            }
        }

        /// <summary>
        /// 집계판 한 줄 새로고침
        /// </summary>
        /// <param name="_midx">0이면 midx값으로 처리하지 않음</param>
        private void RefreshSumGridRow(int _rowidx, int _customerCode, int _projectCode, DateTime _date, int _midx,
            bool _bSumSale, bool _bSumRecv)
        {
            // Fills one summary row from the database. The sale query and the receipt query can
            // each be turned off, and a skipped part keeps its current cells.
            string colName;
            DataRow dtRow;

            StringBuilder builder = new StringBuilder();

            if (_bSumSale)
            {
                string[] itemNameArr = new string[] { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty",
               "sum_box_qty", "sum_bowl_qty", "sum_piece_qty" };

                // The results are grouped by tax_type (see the GROUP BY below), so the query
                // returns one row per tax type, and these are added together in code.
                builder.Append(@"SELECT tax_type, SUM(d.sup_amt) AS sum_sup, SUM(d.vat) AS sum_vat, SUM(d.dc) AS sum_dc, SUM(d.tot_amt) AS sum_tot");
                builder.Append(", SUM(d.qty) AS sum_qty");
                // Quantities are split into boxes (packqty), bowls (bowlpackqty) and pieces, with
                // a zero pack size meaning that level is skipped. For example, with qty 27,
                // packqty 10 and bowlpackqty 3: box = 27 DIV 10 = 2, bowl = (27 MOD 10) DIV 3 = 2,
                // and piece = 27 - 20 - 6 = 1.
                builder.Append(", SUM(IF(pm.packqty = 0, 0, d.qty DIV pm.packqty)) AS sum_box_qty");
                builder.Append(", SUM(IF(pm.packqty = 0, IF(pm.bowlpackqty = 0, 0, d.qty DIV pm.bowlpackqty), IF(pm.bowlpackqty = 0, 0, MOD(d.qty, pm.packqty) DIV pm.bowlpackqty))) AS sum_bowl_qty");
                builder.Append(", SUM(CASE WHEN pm.packqty = 0 AND pm.bowlpackqty = 0 THEN d.qty");
                builder.Append(" WHEN pm.packqty = 0 THEN d.qty - pm.bowlpackqty * TRUNCATE(d.qty / pm.bowlpackqty, 0)");
                builder.Append(" WHEN pm.bowlpackqty = 0 THEN d.qty - pm.packqty * TRUNCATE(d.qty / pm.packqty, 0)");
                builder.Append(" ELSE d.qty ");
                builder.Append(" - pm.packqty * TRUNCATE(d.qty / pm.packqty, 0)");
                builder.Append(" - pm.bowlpackqty * TRUNCATE((d.qty - pm.packqty * TRUNCATE(d.qty / pm.packqty, 0)) / pm.bowlpackqty, 0 )");
                builder.Append("END) AS sum_piece_qty");

                // Detail lines are joined to their master by midx and to product_m by product code
                // to get the pack sizes. A detail line whose product has no product_m row is left
                // out of these totals.
                builder.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
                builder.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", DET_TABLE_NAME);
                builder.Append(" INNER JOIN product_m AS pm ON d.pcode = pm.code");

                
                // A customer code above 0 filters by customer. Otherwise the filter is by office:
                // the office combo with the Marsa add-on, then m_iOcode, then the logged-in user's
                // office.
                if (_customerCode > 0)
                {
                    builder.AppendFormat(" WHERE m.ccode = {0}", _customerCode);
                }
                else
                {
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        builder.AppendFormat(" WHERE m.ocode = {0}", (int)cmbOffice.SelectedValue);
                    }
                    else if (m_bUniqueYn)
                    {
                        builder.AppendFormat(" WHERE m.ocode = {0}", m_iOcode);
                    }
                    else
                    {
                        builder.AppendFormat(" WHERE m.ocode = {0}", GVar.LoginUser.OfficeCode);
                    }
                }
                // The project filter applies only to the sale part. RefreshSumGridAll always
                // passes 0, so this filter is never added there.
                if (_projectCode > 0)
                {
                    builder.AppendFormat(" AND d.gcode = {0}", _projectCode);
                }

                // The row index chooses the period: the single slip, the exact day, the first to
                // last day of the month, or 1 January to 31 December of the date's year.
                switch (_rowidx)
                {
                    case 0:  // 건별
                        builder.AppendFormat(" AND m.midx = {0}", _midx);
                        break;
                    case 1:  // 선택 일자
                        builder.AppendFormat(" AND m.dealdate = '{0}'", DateTimeUtil.GetDate(_date));
                        break;
                    case 2:
                        builder.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", DateTimeUtil.FirstDayOfMonthToString(_date), DateTimeUtil.LastDayOfMonthToString(_date));
                        break;
                    case 3:
                        builder.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", _date.ToString("yyyy-01-01"),
                            _date.ToString("yyyy-12-31"));
                        break;
                    default:
                        break;
                }

                // One result row per tax_type is what lets the taxable part (tax_type 0) be
                // separated out below.
                builder.Append(" GROUP BY tax_type");

                // All sale cells are zeroed before summing. If the query returns no rows, the row
                // therefore shows zeros rather than blanks.
                DataTable saleSumDt = GVar.Db.GetDataTable(builder.ToString());

                // [NULL -> 0] 처리
                for (int i = 0; i < itemNameArr.Length; i++)
                {
                    colName = itemNameArr[i];
                    m_dtTableSum.Rows[_rowidx][colName] =  0;
                }
                m_dtTableSum.Rows[_rowidx]["sum_tot2"] = 0;
                m_dtTableSum.Rows[_rowidx]["sum_tot3"] = 0;

                // 합계 계산
                foreach (DataRow dtRowValue in saleSumDt.Rows)
                {
                    // Each tax_type row's sums are added to the summary cells. Null sums are
                    // skipped.
                    for (int i = 0; i < itemNameArr.Length; i++)
                    {
                        colName = itemNameArr[i];
                        if (dtRowValue[colName] != DBNull.Value)
                        {
                            m_dtTableSum.Rows[_rowidx][colName] = (double)m_dtTableSum.Rows[_rowidx][colName] + Convert.ToDouble(dtRowValue[colName]);
                        }
                    }  
                    // 과세 금액
                    if (Convert.ToSByte(dtRowValue["tax_type"]) == 0 && dtRowValue["sum_tot"] != DBNull.Value)
                    {
                        // Only tax_type 0 adds to sum_tot3. For example, with 9000 for tax_type 0
                        // and 3000 for tax_type 1, sum_tot is 12000, sum_tot3 is 9000 and sum_tot2
                        // is 3000.
                        m_dtTableSum.Rows[_rowidx]["sum_tot3"] = (double)m_dtTableSum.Rows[_rowidx]["sum_tot3"] + (double)dtRowValue["sum_tot"];
                    }    
                }
                // sum_tot2 is computed after the loop, from the finished sum_tot and sum_tot3.
                saleSumDt.Dispose();

                // [부가세 포함 금액] 계산 - 매출 합계 - 과세 매출 합계
                m_dtTableSum.Rows[_rowidx]["sum_tot2"] = (double)m_dtTableSum.Rows[_rowidx]["sum_tot"] - (double)m_dtTableSum.Rows[_rowidx]["sum_tot3"];
            }

            if (_bSumRecv)
            {
                builder.Clear();
                // The receipt totals come from a single aggregate row read from the payment table.
                // The amount is split by dealtype: 0 = cash, 1 = card, 2 = bank deposit, 3 =
                // draft.
                builder.Append(@"SELECT SUM(m.amount) AS sum_recv, SUM(m.dc) AS sum_recvdc, SUM(m.total) AS sum_recvtot");
                builder.Append(", SUM(CASE WHEN m.dealtype = 0 THEN m.amount ELSE 0 END) AS sum_recv_cash");
                builder.Append(", SUM(CASE WHEN m.dealtype = 1 THEN m.amount ELSE 0 END) AS sum_recv_card");
                builder.Append(", SUM(CASE WHEN m.dealtype = 2 THEN m.amount ELSE 0 END) AS sum_recv_bankbook");
                builder.Append(", SUM(CASE WHEN m.dealtype = 3 THEN m.amount ELSE 0 END) AS sum_recv_draft");

                builder.AppendFormat(" FROM {0} AS m", PAY_TABLE_NAME);

                if (_customerCode > 0)
                {
                    builder.AppendFormat(" WHERE m.ccode = {0}", _customerCode);
                }
                else
                {
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        builder.AppendFormat(" WHERE m.ocode = {0}", (int)cmbOffice.SelectedValue);
                    }
                    else if (m_bUniqueYn)
                    {
                        builder.AppendFormat(" WHERE m.ocode = {0}", m_iOcode);
                    }
                    else
                    {
                        builder.AppendFormat(" WHERE m.ocode = {0}", GVar.LoginUser.OfficeCode);
                    }
                }
                // The same period filters as the sale part are used, except that the per-slip row
                // matches payments by dealidx instead of midx.
                switch (_rowidx)
                {
                    case 0:  // 건별
                        builder.AppendFormat(" AND m.dealidx = {0}", _midx);
                        break;
                    case 1:  // 선택 일자
                        builder.AppendFormat(" AND m.dealdate = '{0}'", DateTimeUtil.GetDate(_date));
                        break;
                    case 2:
                        builder.AppendFormat(@" AND m.dealdate BETWEEN '{0}' AND '{1}'", DateTimeUtil.FirstDayOfMonthToString(_date), DateTimeUtil.LastDayOfMonthToString(_date));
                        break;
                    case 3:
                        builder.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", _date.ToString("yyyy-01-01"),
                            _date.ToString("yyyy-12-31"));
                        break;
                    default:
                        break;
                }

                // Each receipt column is copied, with a null sum becoming 0.
                dtRow = GVar.Db.GetDataRow(builder.ToString());
                string[] itemNameArr = new string[] { "sum_recv", "sum_recvdc", "sum_recvtot", "sum_recv_cash" 
                                                    , "sum_recv_card", "sum_recv_bankbook", "sum_recv_draft" };
                for (int i = 0; i < itemNameArr.Length; i++)
                {
                    colName = itemNameArr[i];
                    m_dtTableSum.Rows[_rowidx][colName] = dtRow[colName] == System.DBNull.Value ? 0 : dtRow[colName];
                }
            }
        }

        #endregion

        /// <summary>
        /// 숨김추이 컨트롤 핸들러
        /// </summary>
        private void cmbHideSumType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the selection was set without a previous item. In that
            // case the setting is neither saved nor used to trigger a refresh.
            if (e.RemovedItems.Count == 0) return;

            // The chosen index is saved to the form settings before the grid is refreshed.
            m_cfgForm.SetValue("집계숨김설정Index", this.cmbHideSumType.SelectedIndex.ToString());

            // This is not a forced refresh. The cached keys let each row switch between being
            // queried and being blanked according to the new index.
            RefreshSumGridAll(false, true, true);

            // 숨김을 선택하면 상단에 잔액을 지움
            // (※ 숨김이 아닐 경우에만 기존 내역을 보여줌)
            if (cmbHideSumType.SelectedIndex == 1)
            {
                // When hidden, both balance labels are emptied. When shown again, the balance is
                // reloaded only if its label is empty.
                txtBalance.Content = string.Empty;
                txtPreBala.Content = string.Empty;
            }
            else
            {
                if (txtBalance.Content.ToString() == string.Empty)
                    RefreshBalance();
            }
        }

        /// <summary>
        /// 마스터 데이터 만들어서 리턴하며, DB에 저장함
        /// </summary>
        /// <returns></returns>
        private DataRow InsertMaster(DataRow _dtRowDet)
        {
            // Creates and saves the slip header for a new detail row. Any failed check returns
            // null before a master row is created. The date used for all closing checks is the
            // focused row's date.
            DateTime rowCompare = GetFocusedRowDate();

            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return null;
            }

            if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), AuthorityType.INPUT, false, true, true))
            {
                return null;
            }

            // For these two database users in SALE mode, an additional settlement-day check runs
            // first.
            if (GVar.Db.DbUser.Equals("demotest") || GVar.Db.DbUser.Equals("demouser01"))
            {
                if (m_bizMode == BizMode.SALE)
                {
                    if (CheckSettlementDayOverSaleInput(rowCompare) == false)
                    {
                        return null;
                    }
                }
            }

            // Three closing checks run in order: closed date, past day closed without evidence,
            // then the add-on closing check. The last two show different messages for SALE and for
            // purchase.
            if (IsClosedDate(rowCompare))
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return null;
            }

            // 마감일자 증빙없이 매출, 매입이 발생 하지 못하도록
            if (IsClosedPastDay(rowCompare))
            {
                if (m_bizMode == BizMode.SALE)
                    MsgBox.ShowInformation(Properties.Resources.Str04342);
                else
                    MsgBox.ShowInformation(Properties.Resources.Str14147);

                return null;
            }

            // 마감일자 증빙없이 매출이 발생 하지 못하도록
            if (GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledTermEditYn && IsClosedPastDay_MarsaYn(rowCompare))
            {
                if (m_bizMode == BizMode.SALE)
                    MsgBox.ShowInformation(Properties.Resources.Str04342);
                else
                    MsgBox.ShowInformation(Properties.Resources.Str14147);

                return null;
            }


            // The master row is filled from the detail row and the screen, then validated, and
            // only then inserted into the database.
            DataRow dtNewRowMst = AddNewMaster();
            if (!AssignMasterData(dtNewRowMst, _dtRowDet))
                return null;

            // The validator's own message is shown when it has one. Otherwise a generic message is
            // shown.
            if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, dtNewRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return null;
            }

            if (!m_dbMst.InsertRow(dtNewRowMst, true))
            {
                return null;
            }

            // The insert supplies midx. The detail row is linked to it, and the header fields are
            // copied while keeping the project code the user entered.
            int newMidx = (int)dtNewRowMst["midx"];
            _dtRowDet["midx"] = newMidx;
            RefreshMastColumnsInDetRow(_dtRowDet, newMidx, true);

            return dtNewRowMst;
        }

        /// <summary>
        /// 마스터 테이블에 해당하는 Row를 검색해서 디테일 테이블 정보를 새로 고침함
        /// </summary>
        private void RefreshMastColumnsInDetRow(DataRow _dtRowDet, int _midx, bool _isKeepGcode = false)
        {
            // Rows.Find looks up by primary key, so m_dtTableMst needs midx as its key. If no
            // master is found, the detail row is left unchanged.
            DataRow rowMst = m_dtTableMst.Rows.Find(_midx);
            if (rowMst == null)
            {
                return;
            }

            _dtRowDet["dealseq"] = rowMst["dealseq"];
            _dtRowDet["dealnum"] = rowMst["dealnum"];
            _dtRowDet["receipt_yn"] = rowMst["receipt_yn"];
            _dtRowDet["receipt_date"] = rowMst["receipt_date"];
            _dtRowDet["acnt_stat"] = rowMst["acnt_stat"];
            _dtRowDet["m_remarks"] = rowMst["remarks"];

            // 같은 전표의 다른 행이 있으면 그 프로젝트 코드를 기본값으로 사용
            if (m_bizMode == BizMode.SALE && !_isKeepGcode)  // 유지할 땐 하지 않음
            {
                // In SALE mode, the detail row takes the project of another line of the same slip
                // (a different seq above 0). If there is none, the project is reset to 0.
                DataRow[] arrRows = m_dtTableDet.Select(string.Format("midx = {0} AND seq <> {1} AND seq > 0",
                    _midx, _dtRowDet["seq"]));
                if (arrRows.Length > 0)
                {
                    _dtRowDet["gcode"] = arrRows[0]["gcode"];
                    _dtRowDet["const_name"] = arrRows[0]["const_name"];
                }
                else
                {
                    _dtRowDet["gcode"] = 0;
                    _dtRowDet["const_name"] = string.Empty;
                }
            }
        }

        /// <summary>
        /// Copies one header field to every detail row of the slip. The field name has to exist in
        /// both tables.
        /// </summary>
        private void RefreshMastColumnInDetRows(int _midx, string _fieldName)
        {
            DataRow rowMst = m_dtTableMst.Rows.Find(_midx);
            if (rowMst == null)
            {
                return;
            }
            foreach (DataRow dtRowDet in m_dtTableDet.Select(string.Format("midx = {0}",
                _midx)))
            {
                dtRowDet[_fieldName] = rowMst[_fieldName];
            }
        }

        /// <summary>
        /// Unlinks a detail row from its master and sets the header fields to empty defaults. In
        /// SALE mode the project is cleared too, unless the caller keeps it.
        /// </summary>
        private void ClearMastColumnsInDetRow(DataRow _dtRowDet, bool _keepConstInfo = false)
        {
            _dtRowDet["midx"] = DBNull.Value;
            _dtRowDet["dealseq"] = 0;
            _dtRowDet["dealnum"] = string.Empty;
            _dtRowDet["receipt_yn"] = false;
            _dtRowDet["receipt_date"] = DBNull.Value;
            _dtRowDet["acnt_stat"] = 0;
            _dtRowDet["m_remarks"] = string.Empty;

            if (m_bizMode == BizMode.SALE && !_keepConstInfo)
            {
                _dtRowDet["gcode"] = 0;
                _dtRowDet["const_name"] = string.Empty;
            }
        }

        /// <summary>
        /// 새로운 마스터 테이블 행을 리턴
        /// </summary>
        /// <returns></returns>
        private DataRow AddNewMaster()
        {
            // Creates an empty master row from the table layout, marked as new and as basic input,
            // with the current user as both creator and updater. AcceptChanges runs before
            // AssignMasterData writes the entry values.
            DataRow newRow = m_dbMst.GetNewRow(m_dtTableMst);
            newRow["is_new"] = 1;
            newRow["input_type"] = DataInputPath.BASIC;
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow["data_creator_name"] = GVar.LoginUser.UserName;
            newRow["data_updater"] = GVar.LoginUser.UserCode;
            newRow["data_updater_name"] = GVar.LoginUser.UserName;
            newRow.AcceptChanges();

            return newRow;
        }

        /// <summary>
        /// The remarks go from the text box into the detail row first, and the master then copies
        /// them from there, so both hold the same text. This method always returns true.
        /// </summary>
        private bool AssignMasterData(DataRow _dtRowMst, DataRow _dtRowDet)
        {
            TableBase.ChangedAssign(_dtRowMst, "dealdate", _dtRowDet["dealdate"]);  // VAT 재계산을 하기 때문에 Mst 먼저 입력해야 함
            TableBase.ChangedAssign(_dtRowMst, "ccode", fbCustomer.GetCodeToInt(0));
            TableBase.ChangedAssign(_dtRowDet, "m_remarks", txtRemarks.Text);
            TableBase.ChangedAssign(_dtRowMst, "remarks", _dtRowDet["m_remarks"]);
            TableBase.ChangedAssign(_dtRowMst, "ocode", _dtRowDet["ocode"]);

            return (true);
        }
    }
}
