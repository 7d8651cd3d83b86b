/*
 * Searches orders through m_ModPlayAuto20 using the on-screen conditions, then marks each returned
 * row with whether it already maps to a local sale, order or request record, and binds the result
 * to dataGrid1. RefreshSheet either runs the whole search and post-processing inline behind wait
 * dialogs, or hands off to StartAsyncQuery. In the async path QueryWorker runs on a background
 * thread. It loads exception and mapping lookups once into an OrderPostCtx, then post-processes
 * each fetched page with PostProcessOrders. It passes each finished page to AppendQueryRows on the
 * UI thread and finally posts FinishQuery. m_dtTable, the cancel flag, the fetched/total counters,
 * the stopwatch and m_bQuerying are shared between the worker, the timer and the UI.
 * StartAsyncQuery resets them and snapshots control values into an OrderPostOption before the
 * thread starts, so the worker never reads controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DevExpress.Xpf.Grid;
using System.Windows.Threading;
using System.Speech.Synthesis;
using System.Threading;
using System.Media;

namespace J3Main
{
    public partial class PlayAuto20OrderManageUC
    {
        /// <summary>
        /// Builds every search parameter from the controls before querying. When _bAsync is true it
        /// returns as soon as the worker is started. Otherwise it fetches, filters and marks rows
        /// inline and binds the grid at the end. If RequestPlayAuto fails, m_dtTable stays null and
        /// the grid is bound to null.
        /// </summary>
        private void RefreshSheet(bool _bAsync = false)
        {
            // When the key or shop setup is missing, only the message is shown and the method
            // returns, so the grid and m_dtTable keep their previous state.
            if (!SetApiCodeSetting())
            {
                System.Windows.MessageBox.Show("api키 또는 쇼핑몰 정보가 등록되지 않았습니다.\n\n환경설정 [일반>1-10.플레이오토설정]에서 api키 또는 쇼핑몰 정보를 등록해 주세요.", J3Main.Properties.Resources.Str01052);
                return;
            }

            // These text values are the default server date range; ResolveDateFilter may replace
            // them through its ref parameters.
            string sSdate = dtpDate.Text1;
            string sEdate = dtpDate.Text2;

            string sDateType = string.Empty;
            string sSearchKey = string.Empty;

            // Any index outside 0..10, including -1 when nothing is selected, falls back to
            // "wdate".
            switch (cmbDateType.SelectedIndex)
            {
                case 0: sDateType = "wdate"; break;           // 수집일자
                case 1: sDateType = "mdate"; break;           // 변경일자
                case 2: sDateType = "ord_time"; break;        // 주문일자
                case 3: sDateType = "pay_time"; break;        // 결제완료일자
                case 4: sDateType = "ord_status_mdate"; break; // 주문상태 변경일자
                case 5: sDateType = "ship_plan_date"; break;  // 출고예정일자
                case 6: sDateType = "ord_confirm_time"; break; // 주문확인일자
                case 7: sDateType = "out_order_time"; break;  // 출고지시일자
                case 8: sDateType = "out_time"; break;        // 출고일자
                case 9: sDateType = "invoice_send_time"; break; // 송장매칭일자
                case 10: sDateType = "api_read_time"; break;   // 정산반영일자
                default: sDateType = "wdate"; break;
            }

            // Returns null when no second date condition applies. Otherwise it returns a row
            // filter to run after the fetch, and may rewrite sDateType, sSdate and sEdate through
            // ref.
            DateFilter dateFilter = ResolveDateFilter(ref sDateType, ref sSdate, ref sEdate);

            // There is no default case, so an index outside 0..12 leaves sSearchKey empty. Keys
            // covering several fields are sent as one comma-joined string.
            switch (cmbSearchKey.SelectedIndex)
            {
                case 0: sSearchKey = "bundle_no"; break;      // 묶음번호
                case 1: sSearchKey = "shop_ord_no"; break;    // 오픈마켓주문번호
                case 2: sSearchKey = "shop_sale_no"; break;   // 쇼핑몰상품번호
                case 3: sSearchKey = "sku_cd"; break;         // 품목코드
                case 4: sSearchKey = "c_sale_cd"; break;      // 자체상품코드
                case 5: sSearchKey = "shop_sale_name"; break; // 상품명
                case 6: sSearchKey = "prod_name,attri"; break; // 단품명
                case 7: sSearchKey = "shop_opt_name,shop_add_opt_name"; break; // 옵션정보
                case 8: sSearchKey = "order_name,order_id,to_name"; break; // 주문자명
                case 9: sSearchKey = "order_tel,order_htel"; break; // 주문자연락처
                case 10: sSearchKey = "to_tel,to_htel"; break; // 수취인연락처
                case 11: sSearchKey = "memo"; break;          // 상세메모
                case 12: sSearchKey = "gift_name"; break;     // 사은품명
            }

            string sSearchWord = txtSearchWord.Text;
            // Index 0 selects exact matching; every other index, including -1, selects partial
            // matching.
            string sSearchType = cmbSearchType.SelectedIndex == 0 ? "exact" : "partial";
            string sStatus = string.Empty;
            // Each selected status row appends its display-member text plus a comma, so selections
            // A and B give "A,B,". With nothing selected, the single value "ALL" is used.
            if (cmbOrderStatus.SelectedItems.Count > 0)
            {
                foreach (var item in cmbOrderStatus.SelectedItems)
                {
                    DataRow dr = ((DataRowView)item).Row;
                    sStatus += dr[cmbOrderStatus.DisplayMember].ToString() + ",";
                }
            }
            else
            {
                sStatus = "ALL";
            }

            // TrimEnd removes the trailing comma so Split yields no empty last element: "A,B,"
            // becomes ["A","B"] and "ALL" becomes ["ALL"].
            string[] statusArray = sStatus.TrimEnd(',').Split(',');

            // Cleared first so that a failed RequestPlayAuto ends with the grid bound to null
            // rather than to the previous result.
            m_dtTable = null;

            if (m_ModPlayAuto20.RequestPlayAuto(GVar.Db, GVar.LoginUser.OfficeCode))
            {
                int nListCnt = 100000;
                // The trailing newline of the combo text is stripped before the text is sent as
                // the shop key.
                string sKey = m_ModPlayAuto20.GetComboBoxEditString(cmbPlayAuto_Key).TrimEnd('\n');

                // The async path returns here. Post-processing and binding then happen page by
                // page in QueryWorker and AppendQueryRows, not in the code below.
                if (_bAsync)
                {
                    StartAsyncQuery(sDateType, sSdate, sEdate, sKey, sSearchKey, sSearchWord, sSearchType, statusArray, dateFilter);
                    return;
                }

                string sResultMessage;

                MjWpfForms.WaitDialog waitDialog = new MjWpfForms.WaitDialog(Owner, "플레이오토 주문조회중...");
                // The finally block closes the wait dialog even when the search throws; the
                // exception still leaves RefreshSheet.
                try
                {
                    m_dtTable = m_ModPlayAuto20.PlayAutoOrderSearchTotalAll(
                        /* 검색조건 */
                        sDateType, sSdate, sEdate, sKey, sSearchKey, sSearchWord, sSearchType, statusArray, nListCnt,
                        /* 검색결과 */
                        out sResultMessage);
                }
                finally
                {
                    waitDialog.Close();
                }

                // A non-empty result message is shown even when rows came back.
                if (!string.IsNullOrEmpty(sResultMessage))
                {
                    System.Windows.MessageBox.Show(sResultMessage, J3Main.Properties.Resources.Str01052);
                }

                // The post-fetch date filter runs before exception removal and status marking, so
                // later steps only see rows inside its range.
                if (dateFilter != null && m_dtTable != null)
                {
                    m_dtTable = FilterByDate(m_dtTable, dateFilter);
                }
            }

            // All post-processing below runs only when at least one row exists; an empty table is
            // bound as it is.
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                MjWpfForms.WaitDialog waitDialog = new MjWpfForms.WaitDialog(this.Owner, "플레이오토 주문자료 조회중...");

                // Exception order numbers are read for the primary picker range widened by 7 days
                // on each side; days D1..D2 read D1-7..D2+7.
                string sQuery = "SELECT ord_no FROM playauto20_exception";
                sQuery += " WHERE pt_kcode=" + m_PlayAutoKey.ToString();
                sQuery += "   AND ord_date BETWEEN '{0}' AND '{1}'";

                DataTable dtExceptionPlayAuto = GVar.Db.GetDataTable(
                    string.Format(sQuery,
                        Convert.ToDateTime(dtpDate.Text1).AddDays(-7).ToString("yyyy-MM-dd"),
                        Convert.ToDateTime(dtpDate.Text2).AddDays(7).ToString("yyyy-MM-dd")
                       )
                    , true
                    , false);

                if (dtExceptionPlayAuto != null && dtExceptionPlayAuto.Rows.Count > 0)
                {
                    // Builds a quoted, comma-separated list for a DataTable IN expression. Single
                    // quotes are doubled so a value stays one literal: rows A and B'C give
                    // 'A','B''C'.
                    string sExceptionOrderNo = string.Empty;
                    foreach (DataRow drException in dtExceptionPlayAuto.Rows)
                    {
                        if(string.IsNullOrEmpty(sExceptionOrderNo) == false)
                        {
                            sExceptionOrderNo += ",";
                        }

                        sExceptionOrderNo += "'"+ drException["ord_no"].ToString().Replace("'", "''") + "'";
                    }
                    // Rows whose shop_ord_no is in the list are dropped by importing only the
                    // remaining rows into a schema clone.
                    DataRow[] drSrc = m_dtTable.Select($"shop_ord_no NOT IN ({sExceptionOrderNo})");

                    DataTable dtDst = m_dtTable.Clone();

                    foreach (DataRow drs in drSrc)
                    {
                        dtDst.ImportRow(drs);
                    }

                    m_dtTable = dtDst;
                }

                sQuery = "";
                // The mapping query uses the primary range widened by one month on each side, a
                // wider window than the exception lookup.
                string sSdate2 = dtpDate.SelectedDate1.AddMonths(-1).ToString("yyyy-MM-dd");
                string sEdate2 = dtpDate.SelectedDate2.AddMonths(1).ToString("yyyy-MM-dd");


                DataTable dtMjChanel = new System.Data.DataTable();
                string sDateRange = " '" + sSdate2 + "' AND '" + sEdate2 + "' ";
                // One UNION ALL result is tagged by type: 0 for sale mappings and 1 for order
                // mappings. With AddonChltmdans, type 2 adds sale requests whose order_no lands in
                // the uniq column and code in midx, so one Select pattern matches all three.
                sQuery += "SELECT 0 AS type, a.uniq, a.midx";
                sQuery += " FROM playauto20_sale_m AS a";
                sQuery += " INNER JOIN sale_m AS b ON a.midx=b.midx";
                sQuery += " LEFT JOIN playauto20_key AS c ON a.pt_kcode=c.code";
                sQuery += " WHERE c.ocode =" + GVar.LoginUser.OfficeCode.ToString();
                sQuery += " AND b.dealdate BETWEEN " + sDateRange;
                sQuery += " UNION ALL ";
                sQuery += " SELECT 1 AS type, a.uniq, a.midx";
                sQuery += " FROM playauto20_ord_m AS a";
                sQuery += " INNER JOIN sale_ord_m AS b ON a.midx=b.midx";
                sQuery += " LEFT JOIN playauto20_key AS c ON a.pt_kcode=c.code";
                sQuery += " WHERE c.ocode =" + GVar.LoginUser.OfficeCode.ToString();
                sQuery += " AND b.orddate BETWEEN " + sDateRange;
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    sQuery += " UNION ALL ";
                    sQuery += " SELECT 2 AS type, a.order_no, a.code AS midx";
                    sQuery += " FROM sale_request AS a";
                    sQuery += " LEFT JOIN playauto20_key AS b ON a.shop_key=b.code";
                    sQuery += " WHERE b.ocode =" + GVar.LoginUser.OfficeCode.ToString();
                    sQuery += " AND a.dealdate BETWEEN " + sDateRange;
                    sQuery += " AND a.shop_type = 1";
                }

                dtMjChanel = GVar.Db.GetDataTable(sQuery, true, false);

                // Each row gets sale_trans and order_trans set to "처리" when a mapping exists and
                // "미처리" otherwise. request_trans is set only with AddonChltmdans. A null or empty
                // mapping table marks every row "미처리".
                foreach (DataRow drRecv in m_dtTable.Rows)
                {
                    if (dtMjChanel == null)
                    {
                        drRecv["sale_trans"] = "미처리";
                        drRecv["order_trans"] = "미처리";
                        if (GVar.ConfigDB.AddonChltmdans)
                        {
                            drRecv["request_trans"] = "미처리";
                        }
                    }
                    else
                    {
                        if (dtMjChanel.Rows.Count <= 0)
                        {
                            drRecv["sale_trans"] = "미처리";
                            drRecv["order_trans"] = "미처리";
                            if (GVar.ConfigDB.AddonChltmdans)
                            {
                                drRecv["request_trans"] = "미처리";
                            }
                        }
                        else
                        {
                            // uniq is quote-escaped because it is placed inside a Select
                            // expression. When several mappings match, only the first match's midx
                            // is stored.
                            string sUniq = drRecv["uniq"].ToString().Replace("'", "''");
                            DataRow[] drSale = dtMjChanel.Select(string.Format("type=0 AND uniq = '{0}'", sUniq));

                            if (drSale.Count() > 0)
                            {
                                drRecv["sale_midx"] = drSale[0]["midx"];
                                drRecv["sale_trans"] = "처리";
                            }
                            else
                            {
                                drRecv["sale_trans"] = "미처리";
                            }
                            DataRow[] drOrd = dtMjChanel.Select(string.Format("type=1 AND uniq = '{0}'", sUniq));

                            if (drOrd.Count() > 0)
                            {
                                drRecv["ord_midx"] = drOrd[0]["midx"];
                                drRecv["order_trans"] = "처리";
                            }
                            else
                            {
                                drRecv["order_trans"] = "미처리";
                            }

                            if (GVar.ConfigDB.AddonChltmdans)
                            {
                                DataRow[] drReq = dtMjChanel.Select(string.Format("type=2 AND uniq = '{0}'", sUniq));
                                if (drReq.Count() > 0)
                                {
                                    drRecv["request_midx"] = drReq[0]["midx"];
                                    drRecv["request_trans"] = "처리";
                                }
                                else
                                {
                                    drRecv["request_trans"] = "미처리";
                                }
                            }
                        }
                    }
                }

                // The marsa date window comes from the ord_time values of the current rows, so
                // every ord_time must parse as a date for this step.
                if (GVar.ConfigDB.AddonMarsaYn && m_dtTable.Rows.Count > 0)
                {
                    var dates = m_dtTable.AsEnumerable().Select(r => DateTime.Parse(r.Field<string>("ord_time"))).ToList();
                    DateTime minDate = dates.Min();
                    DateTime maxDate = dates.Max();

                    DataTable dtMarsa = null;
                    sQuery = "SELECT a.midx, a.uniq, a.bundle_no";
                    sQuery += " FROM playauto20_marsa_ss AS a";
                    sQuery += " INNER JOIN marsa_sale_stay mss ON a.midx = mss.midx";
                    sQuery += " LEFT JOIN playauto20_key AS b ON a.pt_kcode=b.code ";
                    sQuery += " WHERE";
                    sQuery += " b.ocode =" + GVar.LoginUser.OfficeCode.ToString();
                    sQuery += " AND mss.dealdate BETWEEN '" + minDate.ToString("yyyy-MM-dd") + "' AND '" + maxDate.ToString("yyyy-MM-dd") + "'";
                    dtMarsa = GVar.Db.GetDataTable(sQuery, true, false);

                    if (dtMarsa != null)
                    {
                        for (int nRow = 0; nRow < m_dtTable.Rows.Count; nRow++)
                        {
                            DataRow drRecv = m_dtTable.Rows[nRow];
                            // Every row is checked against the same marsa mapping table, which is
                            // disposed after the loop.
                            CheckSyncSaleSs(dtMarsa, drRecv);
                        }
                        dtMarsa.Dispose();
                        dtMarsa = null;
                    }
                }

                // Commits the column writes above so every row is Unchanged before the optional
                // filters copy them.
                m_dtTable.AcceptChanges();

                // Index 1 keeps rows whose request_trans is "처리" and index 2 keeps "미처리". Any
                // other positive index leaves sWhere empty, and Select with an empty filter
                // returns all rows.
                if (GVar.ConfigDB.AddonChltmdans && cmbSaleRequest.SelectedIndex > 0)
                {
                    string sWhere = string.Empty;

                    switch (cmbSaleRequest.SelectedIndex)
                    {
                        case 1:
                            sWhere = "request_trans = '처리'";
                            break;
                        case 2:
                            sWhere = "request_trans = '미처리'";
                            break;
                    }

                    DataRow[] drArray = m_dtTable.Select(sWhere);

                    DataTable dtRecv = m_dtTable.Clone();

                    // Values are copied via ItemArray into NewRow, so each copy is added to the
                    // new table as a new row.
                    foreach (DataRow drSrc in drArray)
                    {
                        DataRow drDst = dtRecv.NewRow();

                        drDst.ItemArray = drSrc.ItemArray;

                        dtRecv.Rows.Add(drDst);
                    }
                    m_dtTable = dtRecv;
                }
                

                // Index 1 keeps rows processed as either a sale or an order; index 2 keeps rows
                // unprocessed in both.
                if (cmbTrans.SelectedIndex > 0)
                {
                    string sWhere = string.Empty;

                    switch (cmbTrans.SelectedIndex)
                    {
                        case 1:
                            sWhere = "sale_trans = '처리' or order_trans = '처리'";
                            break;
                        case 2:
                            sWhere = "sale_trans = '미처리' and order_trans = '미처리'";
                            break;
                    }

                    DataRow[] drArray = m_dtTable.Select(sWhere);

                    DataTable dtRecv = m_dtTable.Clone();

                    foreach (DataRow drSrc in drArray)
                    {
                        DataRow drDst = dtRecv.NewRow();

                        drDst.ItemArray = drSrc.ItemArray;

                        dtRecv.Rows.Add(drDst);
                    }
                    m_dtTable = dtRecv;
                }

                waitDialog.Close();
            }

            // In the blocking path this binds the final filtered table, or null when
            // RequestPlayAuto failed.
            dataGrid1.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// The secondary date controls are enabled only while the checkbox is checked; an
        /// indeterminate (null) state counts as unchecked.
        /// </summary>
        private void chkDate2_Changed(object sender, System.Windows.RoutedEventArgs e)
        {
            bool bEnabled = chkDate2.IsChecked == true;
            cmbDateType2.IsEnabled = bEnabled;
            dtpDate2.IsEnabled = bEnabled;
        }

        /// <summary>
        /// Returns null when the checkbox is off or either index falls outside its lookup table.
        /// Otherwise DATE_TYPE2_MAP turns the secondary choice into an index shared by
        /// DATE_TYPE_API and DATE_TYPE_COL, and the span lengths decide which range goes to the
        /// server and which is checked on rows.
        /// </summary>
        private DateFilter ResolveDateFilter(ref string _sDateType, ref string _sSdate, ref string _sEdate)
        {
            if (chkDate2.IsChecked != true) return null;
            if (cmbDateType2.SelectedIndex < 0
                || cmbDateType2.SelectedIndex >= DATE_TYPE2_MAP.Length) return null; // (없음)

            int nApi = cmbDateType.SelectedIndex;
            int nSecIdx = DATE_TYPE2_MAP[cmbDateType2.SelectedIndex];
            if (nApi < 0 || nApi >= DATE_TYPE_API.Length) return null;

            DateTime primFrom = dtpDate.SelectedDate1;
            DateTime primTo = dtpDate.SelectedDate2;
            DateTime sFrom = dtpDate2.SelectedDate1;
            DateTime sTo = dtpDate2.SelectedDate2;

            DateFilter filter = new DateFilter();

            // 1) 보조 기간이 기본 기간보다 좁으면 보조 기간을 API choice 로 서버 조회하고,
            //    기본 기간은 후처리 행 필드에 대해 적용합니다. 단, 기본 날짜 종류에 대응되는 필드가
            //    없으면 보조 기간을 행 필드에 적용합니다.
            if (DATE_TYPE_COL[nApi] != null && (sTo - sFrom) < (primTo - primFrom))
            {
                // With a primary span of day 1..31 and a secondary span of day 10..12, 2 days is
                // shorter than 30. The server gets the secondary type and range, and rows are then
                // kept only if the primary type's column falls in 1..31.
                filter.Field = DATE_TYPE_COL[nApi];
                filter.From = primFrom.ToString("yyyy-MM-dd");
                filter.To = primTo.ToString("yyyy-MM-dd");

                // Overwriting the ref parameters makes RefreshSheet send the secondary date type
                // with dtpDate2's text range instead of the primary one.
                _sDateType = DATE_TYPE_API[nSecIdx];
                _sSdate = dtpDate2.Text1;
                _sEdate = dtpDate2.Text2;
                return filter;
            }

            // 2) 보조 기간이 기본 기간과 같거나 더 넓으면 기존대로 보조 기간을 후처리 행 필드에 적용합니다.
            filter.Field = DATE_TYPE_COL[nSecIdx];
            // In this branch the server still receives the primary type and range, and equal spans
            // also land here.
            filter.From = sFrom.ToString("yyyy-MM-dd");
            filter.To = sTo.ToString("yyyy-MM-dd");
            return filter;
        }

        /// <summary>
        /// Keeps rows whose filter column, cut to its first 10 characters, lies between From and To
        /// inclusive. Ordinal comparison works because both sides are yyyy-MM-dd text. Values
        /// shorter than 10 characters, including DBNull, whose ToString is empty, are dropped. A
        /// null table or filter returns the input unchanged.
        /// </summary>
        private DataTable FilterByDate(DataTable _dt, DateFilter _f)
        {
            if (_dt == null || _f == null) return _dt;
            DataTable result = _dt.Clone();
            foreach (DataRow row in _dt.Rows)
            {
                string v = row[_f.Field].ToString();
                if (v.Length < 10) continue;
                string d = v.Substring(0, 10);
                if (string.CompareOrdinal(d, _f.From) >= 0 && string.CompareOrdinal(d, _f.To) <= 0)
                    result.ImportRow(row);
            }
            return result;
        }

        /// <summary>
        /// Runs on the UI thread so the worker gets plain values instead of touching controls. With
        /// a date filter, Date1/Date2 widen to cover both ranges: primary 10..20 and secondary
        /// 5..15 give 5..20. Sdate/Edate are rebuilt from that widened range and drive the lookup
        /// windows in CreateOrderPostCtx.
        /// </summary>
        private OrderPostOption GetOrderPostOption(DateFilter _filter)
        {
            OrderPostOption opt = new OrderPostOption();
            opt.Sdate = dtpDate.Text1;
            opt.Edate = dtpDate.Text2;
            opt.Date1 = dtpDate.SelectedDate1;
            opt.Date2 = dtpDate.SelectedDate2;
            opt.SaleRequestIdx = cmbSaleRequest.SelectedIndex;
            opt.TransIdx = cmbTrans.SelectedIndex;
            opt.Filter = _filter;

            if (_filter != null)
            {
                DateTime sFrom = dtpDate2.SelectedDate1;
                DateTime sTo = dtpDate2.SelectedDate2;
                if (sFrom < opt.Date1) opt.Date1 = sFrom;
                if (sTo > opt.Date2) opt.Date2 = sTo;
                opt.Sdate = opt.Date1.ToString("yyyy-MM-dd");
                opt.Edate = opt.Date2.ToString("yyyy-MM-dd");
            }

            return opt;
        }

        /// <summary>
        /// Must run on the UI thread. It resets the shared counters and cancel flag before the
        /// worker starts, so the first appended page does not add to old counts. It then shows the
        /// progress bar and cancel button, locks the search panel, starts the status timer and
        /// launches the worker.
        /// </summary>
        private void StartAsyncQuery(string _sDateType, string _sSdate, string _sEdate,
            string _sShopInfo, string _sSearchKey, string _sSearchWord, string _sSearchType,
            string[] _statusArray, DateFilter _dateFilter)
        {
            OrderPostOption opt = GetOrderPostOption(_dateFilter);

            m_dtTable = null;
            dataGrid1.ItemsSource = null;
            m_bQueryCancel = false;
            m_nQueryFetched = 0;
            m_nQueryTotal = 0;
            m_swQuery.Restart();

            pbQuery.Visibility = System.Windows.Visibility.Visible;
            btnQueryCancel.Visibility = System.Windows.Visibility.Visible;
            btnQueryCancel.IsEnabled = true;
            pbQuery.IsIndeterminate = true;
            SetQueryingUI(true);
            UpdateQueryStatus();

            // The timer is created once and reused. Its Tick handler is attached only at creation,
            // so repeated queries do not stack handlers.
            if (m_tmrQuery == null)
            {
                m_tmrQuery = new System.Windows.Threading.DispatcherTimer();
                m_tmrQuery.Interval = TimeSpan.FromSeconds(1);
                m_tmrQuery.Tick += (a, b) => UpdateQueryStatus();
            }
            m_tmrQuery.Start();

            // A background thread does not keep the process alive after the window closes.
            m_thQuery = new Thread(() => QueryWorker(_sDateType, _sSdate, _sEdate,
                _sShopInfo, _sSearchKey, _sSearchWord, _sSearchType, _statusArray, opt));
            m_thQuery.IsBackground = true;
            m_thQuery.Start();
        }

        /// <summary>
        /// m_bQuerying is what UpdateQueryStatus checks. The status panel is made visible whether
        /// querying starts or stops.
        /// </summary>
        private void SetQueryingUI(bool _bQuerying)
        {
            m_bQuerying = _bQuerying;
            tbLeft.IsEnabled = !_bQuerying;           // 좌측 검색조건 전체(전/후처리 기준 포함) 잠금
            btnQuery.IsEnabled = !_bQuerying;
            pnlQueryStatus.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Runs on the worker thread. The lookup context is built once, then each page is
        /// post-processed here and handed to the UI with Dispatcher.Invoke. Invoke waits, so pages
        /// reach the grid in order and the next page is processed only after the previous one is
        /// shown. The outcome is posted to FinishQuery with BeginInvoke.
        /// </summary>
        private void QueryWorker(string _sDateType, string _sSdate, string _sEdate,
            string _sShopInfo, string _sSearchKey, string _sSearchWord, string _sSearchType,
            string[] _statusArray, OrderPostOption _opt)
        {
            string sResult = string.Empty;
            bool bOk = false;

            try
            {
                // Exception numbers and channel mappings are loaded once per query, so each page
                // is matched in memory without further lookup queries.
                OrderPostCtx ctx = CreateOrderPostCtx(_opt);

                bOk = m_ModPlayAuto20.PlayAutoOrderSearchPages(_sDateType, _sSdate, _sEdate,
                    _sShopInfo, _sSearchKey, _sSearchWord, _sSearchType, _statusArray, 100000,
                    (dtPage, nTotal) =>
                    {
                        // The count is taken before post-processing, so progress reflects rows
                        // returned by the API, not rows that survived the filters.
                        int nFetched = dtPage.Rows.Count;
                        DataTable dtView = PostProcessOrders(dtPage, ctx, _opt);
                        try
                        {
                            // Returning false from the page callback stops paging; returning true
                            // continues unless a cancel has been requested.
                            Dispatcher.Invoke(new Action(() => AppendQueryRows(dtView, nFetched, nTotal)));
                        }
                        catch
                        {
                            return false; // 창이 닫히는 등 디스패처 종료 시 조회 중단
                        }
                        return !m_bQueryCancel;
                    },
                    () => m_bQueryCancel,
                    out sResult);
            }
            catch (Exception ex)
            {
                bOk = false;
                sResult = "주문조회 중 오류가 발생했습니다.\n\n" + ex.Message;
            }

            // The cancel flag is read once here, so FinishQuery gets its value as of the end of
            // paging.
            bool bCancelled = m_bQueryCancel;
            // When the search reports success, no message is passed on even if sResult holds text.
            string sFinalMessage = (bOk) ? string.Empty : sResult;

            try
            {
                Dispatcher.BeginInvoke(new Action(() => FinishQuery(sFinalMessage, bCancelled)));
            }
            catch
            {
                // 창이 이미 닫혔으면 무시
            }
        }

        // ※ 조회 스레드에서 실행됩니다 → DB(예외/채널 맵) 조회만 수행, UI 접근 금지.
        private OrderPostCtx CreateOrderPostCtx(OrderPostOption _o)
        {
            // Fills ctx.Exception with order numbers, and ctx.Sale, ctx.Ord and ctx.Request with
            // uniq-to-midx entries. Matching later happens in memory, so no quote escaping is
            // needed.
            OrderPostCtx ctx = new OrderPostCtx();

            // 제외 대상 예외 주문번호 목록
            string sQuery = "SELECT ord_no FROM playauto20_exception";
            sQuery += " WHERE pt_kcode=" + m_PlayAutoKey.ToString();
            sQuery += "   AND ord_date BETWEEN '{0}' AND '{1}'";

            // The window is the option dates ±7 days; when a secondary filter exists these dates
            // are the widened range from GetOrderPostOption.
            DataTable dtEx = GVar.Db.GetDataTable(
                string.Format(sQuery,
                    Convert.ToDateTime(_o.Sdate).AddDays(-7).ToString("yyyy-MM-dd"),
                    Convert.ToDateTime(_o.Edate).AddDays(7).ToString("yyyy-MM-dd")),
                true, false);
            if (dtEx != null)
            {
                foreach (DataRow drEx in dtEx.Rows)
                {
                    ctx.Exception.Add(drEx["ord_no"].ToString());
                }
            }

            // 채널 매핑 조회(판매 / 주문 / 요청)
            string sDateRange = " '" + _o.Date1.AddMonths(-1).ToString("yyyy-MM-dd") + "' AND '" + _o.Date2.AddMonths(1).ToString("yyyy-MM-dd") + "' ";

            // Same tagged UNION ALL as the blocking path; type 2 rows carry order_no under the
            // uniq column name taken from the first SELECT.
            sQuery = "SELECT 0 AS type, a.uniq, a.midx";
            sQuery += " FROM playauto20_sale_m AS a";
            sQuery += " INNER JOIN sale_m AS b ON a.midx=b.midx";
            sQuery += " LEFT JOIN playauto20_key AS c ON a.pt_kcode=c.code";
            sQuery += " WHERE c.ocode =" + GVar.LoginUser.OfficeCode.ToString();
            sQuery += " AND b.dealdate BETWEEN " + sDateRange;
            sQuery += " UNION ALL ";

            sQuery += " SELECT 1 AS type, a.uniq, a.midx";
            sQuery += " FROM playauto20_ord_m AS a";
            sQuery += " INNER JOIN sale_ord_m AS b ON a.midx=b.midx";
            sQuery += " LEFT JOIN playauto20_key AS c ON a.pt_kcode=c.code";
            sQuery += " WHERE c.ocode =" + GVar.LoginUser.OfficeCode.ToString();
            sQuery += " AND b.orddate BETWEEN " + sDateRange;
            if (GVar.ConfigDB.AddonChltmdans)
            {
                sQuery += " UNION ALL ";
                sQuery += " SELECT 2 AS type, a.order_no, a.code AS midx";
                sQuery += " FROM sale_request AS a";
                sQuery += " LEFT JOIN playauto20_key AS b ON a.shop_key=b.code";
                sQuery += " WHERE b.ocode =" + GVar.LoginUser.OfficeCode.ToString();
                sQuery += " AND a.dealdate BETWEEN " + sDateRange;
                sQuery += " AND a.shop_type = 1";
            }

            DataTable dtMj = GVar.Db.GetDataTable(sQuery, true, false);
            if (dtMj != null)
            {
                foreach (DataRow drM in dtMj.Rows)
                {
                    // Type 1 goes to Ord, type 0 to Sale and any other type to Request. The first
                    // midx seen for a uniq wins and later duplicates are ignored, like the
                    // first-match rule of the blocking path.
                    int nType = Convert.ToInt32(drM["type"]);
                    string sKey = drM["uniq"].ToString();
                    Dictionary<string, object> map;
                    if (nType == 1) map = ctx.Ord;
                    else if (nType == 0) map = ctx.Sale;
                    else map = ctx.Request;
                    if (!map.ContainsKey(sKey)) map.Add(sKey, drM["midx"]);
                }
            }

            return ctx;
        }

        // 조회 결과(페이지) 후처리 — 예외/채널/마르사/요청건 판정 + 저장구분 필터.
        // ※ 조회 스레드에서 실행됨 → DB(마르사 매핑 쿼리) 조회 + 테이블 가공 수행, UI 접근 금지.
        private DataTable PostProcessOrders(DataTable _dt, OrderPostCtx _ctx, OrderPostOption _o)
        {
            // Order of stages: date filter, exception removal, status marking, marsa check,
            // AcceptChanges, then the save-type filters. An empty page, or one emptied by the date
            // filter, returns early.
            if (_dt == null || _dt.Rows.Count == 0) return _dt;

            if (_o.Filter != null)
            {
                _dt = FilterByDate(_dt, _o.Filter);
                if (_dt.Rows.Count == 0) return _dt;
            }

            // Exception matching compares the exact shop_ord_no text against the set.
            if (_ctx.Exception.Count > 0)
            {
                DataTable dtFiltered = _dt.Clone();
                foreach (DataRow drRow in _dt.Rows)
                {
                    if (!_ctx.Exception.Contains(drRow["shop_ord_no"].ToString()))
                    {
                        dtFiltered.ImportRow(drRow);
                    }
                }
                _dt = dtFiltered;
            }

            bool bAddonChltm = GVar.ConfigDB.AddonChltmdans;

            // Each row's uniq is looked up in the per-query maps, and the marker columns are set
            // just as in the blocking path.
            foreach (DataRow drRecv in _dt.Rows)
            {
                string sKey = drRecv["uniq"].ToString();
                object o;

                if (_ctx.Sale.TryGetValue(sKey, out o))
                {
                    drRecv["sale_midx"] = o;
                    drRecv["sale_trans"] = "처리";
                }
                else
                {
                    drRecv["sale_trans"] = "미처리";
                }

                if (_ctx.Ord.TryGetValue(sKey, out o))
                {
                    drRecv["ord_midx"] = o;
                    drRecv["order_trans"] = "처리";
                }
                else
                {
                    drRecv["order_trans"] = "미처리";
                }

                if (bAddonChltm)
                {
                    if (_ctx.Request.TryGetValue(sKey, out o))
                    {
                        drRecv["request_midx"] = o;
                        drRecv["request_trans"] = "처리";
                    }
                    else
                    {
                        drRecv["request_trans"] = "미처리";
                    }
                }
            }

            // The marsa query runs once per page, with its date window taken from that page's own
            // ord_time values.
            if (GVar.ConfigDB.AddonMarsaYn && _dt.Rows.Count > 0)
            {
                var dates = _dt.AsEnumerable().Select(r => DateTime.Parse(r.Field<string>("ord_time"))).ToList();
                DateTime minDate = dates.Min();
                DateTime maxDate = dates.Max();

                string sQuery = "SELECT a.midx, a.uniq, a.bundle_no";
                sQuery += " FROM playauto20_marsa_ss AS a";
                sQuery += " INNER JOIN marsa_sale_stay mss ON a.midx = mss.midx";
                sQuery += " LEFT JOIN playauto20_key AS b ON a.pt_kcode=b.code ";
                sQuery += " WHERE";
                sQuery += " b.ocode =" + GVar.LoginUser.OfficeCode.ToString();
                sQuery += " AND mss.dealdate BETWEEN '" + minDate.ToString("yyyy-MM-dd") + "' AND '" + maxDate.ToString("yyyy-MM-dd") + "'";
                DataTable dtMarsa = GVar.Db.GetDataTable(sQuery, true, false);

                if (dtMarsa != null)
                {
                    foreach (DataRow drRecv in _dt.Rows)
                    {
                        CheckSyncSaleSs(dtMarsa, drRecv);
                    }
                    dtMarsa.Dispose();
                }
            }

            // Commits the marker writes so FilterOrderRows copies rows in the Unchanged state.
            _dt.AcceptChanges();

            // 저장구분 필터 (요청건 / 거래처리)
            if (GVar.ConfigDB.AddonChltmdans && _o.SaleRequestIdx > 0)
            {
                // Index 1 keeps requests marked "처리"; any other positive index keeps "미처리".
                _dt = FilterOrderRows(_dt, _o.SaleRequestIdx == 1 ? "request_trans = '처리'" : "request_trans = '미처리'");
            }
            if (_o.TransIdx == 1)
            {
                _dt = FilterOrderRows(_dt, "sale_trans = '처리' or order_trans = '처리'");
            }
            else if (_o.TransIdx == 2)
            {
                _dt = FilterOrderRows(_dt, "sale_trans = '미처리' and order_trans = '미처리'");
            }

            return _dt;
        }

        /// <summary>
        /// Copies the rows matched by the filter expression into a fresh schema clone as new rows;
        /// an empty filter string selects every row.
        /// </summary>
        private DataTable FilterOrderRows(DataTable _dt, string _sFilter)
        {
            DataRow[] drArray = _dt.Select(_sFilter);

            DataTable dtRecv = _dt.Clone();

            foreach (DataRow drSrc in drArray)
            {
                DataRow drDst = dtRecv.NewRow();
                drDst.ItemArray = drSrc.ItemArray;
                dtRecv.Rows.Add(drDst);
            }

            return dtRecv;
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. A total of 0 or less keeps the previous total. The
        /// first non-null page creates an empty clone and binds it once; later pages append to that
        /// same bound table, so the grid updates without rebinding.
        /// </summary>
        private void AppendQueryRows(DataTable _dtView, int _nFetched, int _nTotal)
        {
            m_nQueryFetched += _nFetched;
            if (_nTotal > 0) m_nQueryTotal = _nTotal;

            if (_dtView != null)
            {
                if (m_dtTable == null)
                {
                    m_dtTable = _dtView.Clone();
                    dataGrid1.ItemsSource = m_dtTable;
                }
                if (_dtView.Rows.Count > 0)
                {
                    // BeginLoadData는 변경 이벤트/제약 검사를 묶어 한 번에 반영 → 대량 행 추가 가속
                    m_dtTable.BeginLoadData();
                    foreach (DataRow row in _dtView.Rows)
                    {
                        // Rows are added by value via ItemArray because the rows of _dtView belong
                        // to another table.
                        m_dtTable.Rows.Add(row.ItemArray);
                    }
                    m_dtTable.EndLoadData();
                    // Marks the appended batch Unchanged so displayed rows carry no pending
                    // additions.
                    m_dtTable.AcceptChanges();
                }
            }

            UpdateQueryStatus();
        }

        /// <summary>
        /// Does nothing while m_bQuerying is false, so a late timer tick leaves the text alone.
        /// With a known total, fetched is capped at the total: 1,500 of 1,200 shows 100%. The
        /// percentage is computed as a double and truncated, so 250 of 1,000 gives 25%. Without a
        /// total, the bar stays indeterminate and only elapsed seconds are shown.
        /// </summary>
        private void UpdateQueryStatus()
        {
            if (!m_bQuerying) return;

            int nSec = (int)(m_swQuery.ElapsedMilliseconds / 1000);
            string sCancel = (m_bQueryCancel) ? " (취소 중... 진행 중인 호출이 끝나면 중단됩니다)" : "";

            if (m_nQueryTotal > 0)
            {
                pbQuery.IsIndeterminate = false;
                pbQuery.Maximum = m_nQueryTotal;
                pbQuery.Value = Math.Min(m_nQueryFetched, m_nQueryTotal);
                int nShown = (m_dtTable == null) ? 0 : m_dtTable.Rows.Count;
                txtQueryStatus.Text = string.Format("조회 중  {0:N0} / {1:N0}건 ({2}%)  ·  표시 {3:N0}건  ·  경과 {4}초{5}",
                    m_nQueryFetched, m_nQueryTotal, (int)(100.0 * Math.Min(m_nQueryFetched, m_nQueryTotal) / m_nQueryTotal),
                    nShown, nSec, sCancel);
            }
            else
            {
                txtQueryStatus.Text = string.Format("조회 중...  ·  경과 {0}초{1}", nSec, sCancel);
            }
        }
    }
}
