/*
 * Looks up Cafe24 orders for the selected shops, marks each one against the sale, order and
 * request records already mapped to it, and lets the user unlink, open or transfer them.
 * btnQuery_Click checks the date range and order number, then RefreshSheet pages the Cafe24 API
 * per shop and merges the pages into m_dtTable. It then drops excepted orders, runs CheckSyncMain
 * per row using dictionaries built by GetAllOrderIds and GetAllRequestIds, applies the status
 * filters and binds the grid. OrdDel and OrdDelRollBack remove order detail rows, an emptied
 * master and the cafe24_ord_m mapping row. The remaining handlers save combo and expander state to
 * m_cfgForm, re-run the query or open the detail window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using J3Main.Modules;

namespace J3Main
{
    public partial class Cafe24OrderManageUC : MdiChildCommon
    {
        /// <summary>
        /// Unlinks one grid row from its mapped sale order. It deletes every detail row of the
        /// master named by ord_midx, then the master if no details remain, then the cafe24_ord_m
        /// mapping row, and finally resets the grid row to unprocessed. Returns false with a
        /// message passed to SetErrDataTable when nothing is mapped or a detail delete fails. The
        /// master and mapping row are then left in place.
        /// </summary>
        private bool OrdDel(DataRow _nRow)
        {
            string sSql;
            // ord_midx is the master key of the mapped order; every later query and delete is
            // scoped to this one value.
            int iMidx = GMod.ConvertToInt(_nRow["ord_midx"].ToString());
            sSql = "SELECT b.midx, b.seq";
            sSql += " FROM sale_ord_m AS a";
            sSql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            sSql += " WHERE";
            sSql += " b.midx = " + iMidx.ToString();

            DataTable dtRecord = GVar.Db.GetDataTable(sSql, true, false);
            // A null table and an empty table get the same message, because either way there are
            // no detail rows to remove.
            if (dtRecord == null)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }
            if (dtRecord.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }

            J3Main.DbObject.SaleOrderMstTable m_tblSMst = new J3Main.DbObject.SaleOrderMstTable(GVar.Db, BizMode.SALE);
            J3Main.DbObject.SaleOrderDetTable m_tblSDet = new J3Main.DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            // Deletes detail rows one seq at a time and stops at the first failure. Rows deleted
            // before that point stay deleted.
            for (int i = 0; i < dtRecord.Rows.Count; i++)
            {
                if (!m_tblSDet.DeleteRow(iMidx.ToString(), dtRecord.Rows[i]["seq"].ToString(), true))
                {
                    SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                    return false;
                }
            }

            // The count is read again after the deletes, so the master is removed only when no
            // detail row is left for this midx.
            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + iMidx.ToString(), true) == 0)
            {
                m_tblSMst.DeleteEmptyMaster(iMidx);
            }

            //매핑데이터 제거
            sSql = "DELETE FROM cafe24_ord_m";
            sSql += " WHERE";
            sSql += " midx = " + iMidx.ToString();
            // The mapping row is matched on both the master key and the shop key. Other shops
            // mapped to the same master keep their rows.
            sSql += " AND c24_kcode = " + _nRow["cafe24_key"].ToString();
            if (GVar.ConfigDB.AddonAllalor)
            {
                //하나의 주문번호에 여러개의 주문이 존재하여, 주문번호를 별도로 한번더 체크
                sSql += " AND order_id = '" + _nRow["order_id"].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            }
            GVar.Db.ExecuteNonQuerySilent(sSql);

            // Clearing ord_midx and setting 미처리 makes the row match the 미처리 filter that
            // RefreshSheet applies to order_trans.
            _nRow["order_trans"] = "미처리";
            _nRow["ord_midx"] = "";
            // AcceptChanges marks the edited row as Unchanged, so these UI-only edits do not show
            // up as pending changes.
            _nRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Removes a sale order by an explicit master key _iNidx instead of the row's ord_midx.
        /// Detail delete failures are ignored and no result is returned. The grid row is not
        /// modified, and the mapping delete matches only midx and cafe24_key, with no order_id
        /// condition.
        /// </summary>
        private void OrdDelRollBack(DataRow _nRow, int _iNidx)
        {
            string sSql;
            bool bDeleteMaster = false;

            sSql = "SELECT b.midx, b.seq";
            sSql += " FROM sale_ord_m AS a";
            sSql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            sSql += " WHERE";
            sSql += " b.midx = " + _iNidx.ToString();

            DataTable dtRecord = GVar.Db.GetDataTable(sSql, true, false);
            if (dtRecord == null)
            {
                // A failed lookup returns silently, leaving the master, details and mapping
                // untouched.
                return;
            }

            // No joined detail rows means only a possibly empty master and the mapping row are
            // left to clear.
            if (dtRecord.Rows.Count == 0)
            {
                bDeleteMaster = true;
            }

            J3Main.DbObject.SaleOrderMstTable m_tblSMst = new J3Main.DbObject.SaleOrderMstTable(GVar.Db, BizMode.SALE);
            J3Main.DbObject.SaleOrderDetTable m_tblSDet = new J3Main.DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            if (bDeleteMaster)
            {
                // The extra count check repeats the join result against sale_ord_d directly before
                // the master is removed.
                if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true) == 0)
                {
                    m_tblSMst.DeleteEmptyMaster(_iNidx);
                }

                sSql = "DELETE FROM cafe24_ord_m";
                sSql += " WHERE";
                sSql += " midx = " + _iNidx.ToString();
                sSql += " AND c24_kcode = " + _nRow["cafe24_key"].ToString();
                GVar.Db.ExecuteNonQuerySilent(sSql);
                return;
            }

            // Each DeleteRow result is discarded, so a failed detail delete does not stop the
            // cleanup below.
            for (int i = 0; i < dtRecord.Rows.Count; i++)
            {
                m_tblSDet.DeleteRow(_iNidx.ToString(), dtRecord.Rows[i]["seq"].ToString(), true);
            }

            // The master is removed only if the detail deletes actually left no rows for this key.
            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true) == 0)
            {
                m_tblSMst.DeleteEmptyMaster(_iNidx);
            }

            //매핑데이터 제거
            sSql = "DELETE FROM cafe24_ord_m";
            sSql += " WHERE";
            sSql += " midx = " + _iNidx.ToString();
            sSql += " AND c24_kcode = " + _nRow["cafe24_key"].ToString();
            GVar.Db.ExecuteNonQuerySilent(sSql);
        }


        #region << 이벤트 프로시저 >>

        /// <summary>
        /// Validates the search inputs, then runs RefreshSheet under a wait cursor.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DateTime dtStart = Convert.ToDateTime(dtpDate.Text1);
            DateTime dtEnd = Convert.ToDateTime(dtpDate.Text2);
            // The end date may be at most three months after the start. The comparison is strict,
            // so an end of exactly start plus three months is accepted.
            DateTime dtLimit = dtStart.AddMonths(3); // 시작일로부터 3개월 이후의 날짜

            if (dtEnd > dtLimit) // 검색종료일이 3개월 이후인 경우
            {
                MessageBox.Show("검색 기간은 3개월 이내만 가능합니다.", Properties.Resources.Str01055);
                return;
            }

            // 주문번호 체크
            if (txtOrderNo.Text.Replace("-", "") != string.Empty
                && txtOrderNo.Text.Replace("-", "").Length != 15)
            {
                txtOrderNo.Text = "";
                txtOrderNo.Focus();
                MessageBox.Show("주문번호는 공란 또는 주문번호 15자리 또는 -기호 포함 16자리를 입력하세요.", Properties.Resources.Str01055);
                return;
            }

            // The cursor is switched back only after RefreshSheet returns, because the whole query
            // runs synchronously on the UI thread.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Builds the Cafe24 search parameters from the controls and fetches orders for each
        /// selected shop in pages of up to 1000. The results are merged into m_dtTable. Excepted
        /// orders are removed, each row is marked against the mapped sale, order and request
        /// records, and the chosen status filters are applied. The result is bound to dataGrid1,
        /// and the grid is cleared when no shop is selected or usable.
        /// </summary>
        private void RefreshSheet()
        {
            if (cmbCafe24_Key.SelectedItems.Count <= 0)
            {
                MessageBox.Show("선택된 쇼핑몰이 없습니다. 조회할 쇼핑몰을 선택하세요.", Properties.Resources.Str01055);
                cmbCafe24_Key.ShowPopup();
                return;
            }

            // m_iOcode is refreshed from the logged-in user's office code before every query.
            SetCafe24CodeSetting();

            string sOrderTimeType = "order";
            string sStartDate = dtpDate.Text1;
            string sEndDate = dtpDate.Text2;
            string sOrderID = string.Empty;
            string sOrderStatus = string.Empty;
            string sOrderChannel = string.Empty;
            string sSearchType = string.Empty;
            string sSearchKeyword = string.Empty;
            string sPayMethod = string.Empty;

            #region << Cafe24 API 요청할 파라미터 셋팅 >>
            // Index 0 sends order and index 1 sends modify. Any other index keeps the order
            // default set above.
            if (cmbDateType.SelectedIndex == 0) // 결제일
            {
                sOrderTimeType = "order";
            }
            else if (cmbDateType.SelectedIndex == 1) // 변경일
            {
                sOrderTimeType = "modify";
            }

            // 주문번호
            sOrderID = txtOrderNo.Text.Replace("-", "");

            // 주문상태
            var item = default(object);
            if (cmbOrderStatus.SelectedItems.Count > 0)
            {
                // Selected status values are joined with commas, and the all-items top entry is
                // skipped. Selecting the top entry plus A and B gives A,B. A selection of only the
                // top entry gives an empty filter.
                foreach (var selItem in cmbOrderStatus.SelectedItems) // 상태체크박스 리스트에서 선택된 데이터들..
                {
                    item = selItem;
                    DataRow dtRow = ((DataRowView)item).Row;
                    if (dtRow[cmbOrderStatus.ValueMember].ToString() == FillComboBoxUtil.TOP_ITEM_VALUE.ToString()) continue;
                    sOrderStatus += dtRow[cmbOrderStatus.ValueMember].ToString() + ",";
                }
            }
            else
            {
                sOrderStatus = string.Empty;
            }
            // Removes the trailing comma left by the loop.
            sOrderStatus = sOrderStatus.TrimEnd(',');

            // 주문경로
            if (cmbOrderChannel.SelectedValue.ToString() == "-1")
            {
                sOrderChannel = string.Empty;
            }
            else
            {
                sOrderChannel = cmbOrderChannel.SelectedValue.ToString();
            }

            // 회원구분 또는 주문상품명
            if (cmbSearchType.SelectedValue.ToString() == "-1")
            {
                sSearchType = string.Empty;
            }
            else
            {
                sSearchType = cmbSearchType.SelectedValue.ToString();

                // 검색어
                sSearchKeyword = txtSearchKeyword.Text;
            }

            // 결제수단
            item = default(object);
            if (cmbPayMethod.SelectedItems.Count > 0)
            {
                // Payment methods are joined the same way as statuses, again skipping the top
                // entry.
                foreach (var selItem in cmbPayMethod.SelectedItems) // 상태체크박스 리스트에서 선택된 데이터들..
                {
                    item = selItem;
                    DataRow dtRow = ((DataRowView)item).Row;
                    if (dtRow[cmbPayMethod.ValueMember].ToString() == FillComboBoxUtil.TOP_ITEM_VALUE.ToString()) continue;
                    sPayMethod += dtRow[cmbPayMethod.ValueMember].ToString() + ",";
                }
            }
            else
            {
                sPayMethod = "";
            }

            if (sPayMethod.Length > 0)
            {
                sPayMethod = sPayMethod.TrimEnd(',');
            }
            #endregion

            // The previous result is disposed and cleared so the pages merged below start from an
            // empty result.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = null;

            // The token expiry check runs only when more than one shop is selected. It selects
            // shops whose refresh_expires_at has passed or was never set.
            if (cmbCafe24_Key.SelectedItems.Count > 1)
            {
                IEnumerable<string> values = cmbCafe24_Key.SelectedItems.Cast<DataRowView>().Select(drv => drv.Row[cmbCafe24_Key.ValueMember].ToString());
                string concatenatedValues = string.Join(",", values);
                string sSql = "";
                sSql = "SELECT code, shop_no, name AS shop_name, mall_id, ocode, sync_type";
                sSql += " , accesstoken, refreshtoken";
                sSql += " , CASE WHEN expires_at IS NULL THEN '갱신이력없음' ELSE DATE_FORMAT(expires_at, '%Y-%m-%d %H:%i:%s') END AS expires_at";
                sSql += " , CASE WHEN refresh_expires_at IS NULL THEN '갱신이력없음' ELSE DATE_FORMAT(refresh_expires_at, '%Y-%m-%d %H:%i:%s') END AS refresh_expires_at";
                sSql += " FROM cafe24_key";
                sSql += " WHERE code IN (" + concatenatedValues + ")";
                sSql += " AND (refresh_expires_at <= NOW() or refresh_expires_at is null)";

                DataTable dtTableCafeKey = GVar.Db.GetDataTable(sSql, true, false);
                if (dtTableCafeKey != null && dtTableCafeKey.Rows.Count > 0) // 갱신날짜가 지난 연동값 존재시
                {
                    // The re-login window gets the expired rows and the full selected code list.
                    // After it closes, NotRefreshedKeys holds the codes it could not renew.
                    Cafe24ReLoginWindow win = new Cafe24ReLoginWindow();
                    win.Owner = this.Owner;
                    win.m_dtTable = dtTableCafeKey;
                    win.m_sSelectedCodes = concatenatedValues;
                    win.ShowDialog();

                    if (win.NotRefreshedKeys.Count > 0)
                    {
                        // Iterates a ToList copy because items are removed from SelectedItems
                        // inside the loop. Removing from the live collection would break the
                        // enumeration.
                        foreach (var drv in cmbCafe24_Key.SelectedItems.Cast<DataRowView>().ToList()) //기존 값 있는지 한번 더 체크
                        {
                            string value = drv.Row[cmbCafe24_Key.ValueMember].ToString();
                            if (win.NotRefreshedKeys.Contains(GMod.ConvertToInt(value)))//삭제 대상
                            {
                                cmbCafe24_Key.SelectedItems.Remove(drv);
                            }
                        }
                    }

                    // 조회대상이 1개 미만일 경우 화면 초기화..
                    if (cmbCafe24_Key.SelectedItems.Count < 1)
                    {
                        dataGrid1.ItemsSource = null;
                        return;
                    }
                }
            }


            // Each selected shop is queried separately. Its rows are stamped with the shop's key
            // data so later lookups and saves can tell shops apart.
            foreach (var selItem in cmbCafe24_Key.SelectedItems) // 쇼핑몰 셀렉트박스 리스트에서 선택된 데이터들..
            {
                item = selItem;
                DataRow dtRow = ((DataRowView)item).Row;
                string sCafeKey = dtRow[cmbCafe24_Key.ValueMember].ToString(); //Cafe24 연동설정 고유번호
                // The all-items top entry is not a real shop key and is skipped.
                if (sCafeKey == FillComboBoxUtil.TOP_ITEM_VALUE.ToString()) continue;

                //#WA1754#TMS#234
                //Cafe24 연동 고유번호로 API 요청시 필요한 파라미터 추출하여 모든파라미터들 취합
                string sKeySql = "";
                sKeySql = "SELECT a.code, a.name AS shop_name, a.mall_id, a.shop_no, a.ocode, a.ccode, a.sync_type FROM cafe24_key AS a";
                sKeySql += " WHERE a.code =" + sCafeKey;
                // One cafe24_key row supplies the shop_no for the API call and the ocode, ccode,
                // sync_type, shop_name and mall_id stamped onto every result row.
                DataRow drKey = GVar.Db.GetDataRow(sKeySql);

                int iOffset = 0;// 주문리스트 시작 부분
                // The row count comes from txtCount, falling back to 500 when the value is zero or
                // negative.
                int iLimit = (GMod.ConvertToInt(txtCount.Text) > 0 ? GMod.ConvertToInt(txtCount.Text) : 500); // 조회할 주문수
                // Splits the request into pages of 1000. For example, 2500 gives ceil(2.5) = 3
                // pages: offset 0 with 1000, offset 1000 with 1000, and offset 2000 with 500.
                int iCycleCnt = (int)Math.Ceiling((double)iLimit / (double)1000);

                for (int iC = 0; iC < iCycleCnt; iC++)
                {
                    // The page size is capped at 1000, and the remaining iLimit becomes the size
                    // of the last page.
                    DataTable dtTable = m_modCafe24.Cafe24OrderSearchTotal(GVar.Db, sOrderTimeType, sStartDate, sEndDate, sOrderID
                                            , sOrderStatus, sOrderChannel, sSearchType, sSearchKeyword, sPayMethod, iOffset, (iLimit > 1000 ? 1000 : iLimit)
                                            , true, sCafeKey, drKey["shop_no"].ToString());

                    iOffset = iOffset + 1000;
                    iLimit = iLimit - 1000;

                    if (dtTable != null && dtTable.Rows.Count > 0)
                    {
                        // The stamping columns are added only when the API result lacks them, so
                        // the later Merge sees one consistent schema.
                        if (!dtTable.Columns.Contains("cafe24_key")) dtTable.Columns.Add("cafe24_key", typeof(string));
                        if (!dtTable.Columns.Contains("ocode")) dtTable.Columns.Add("ocode", typeof(string));
                        if (!dtTable.Columns.Contains("sync_type")) dtTable.Columns.Add("sync_type", typeof(string));
                        if (!dtTable.Columns.Contains("shop_name")) dtTable.Columns.Add("shop_name", typeof(string));
                        if (!dtTable.Columns.Contains("mall_id")) dtTable.Columns.Add("mall_id", typeof(string));
                        if (!dtTable.Columns.Contains("ccode")) dtTable.Columns.Add("ccode", typeof(string));

                        foreach (DataRow dr in dtTable.Rows)
                        {
                            dr["cafe24_key"] = sCafeKey; //저장키를 위해 각각의 row에 넣음..
                            dr["ocode"] = drKey["ocode"].ToString();
                            dr["ccode"] = drKey["ccode"].ToString();
                            dr["sync_type"] = drKey["sync_type"].ToString();
                            dr["shop_name"] = drKey["shop_name"].ToString();
                            dr["mall_id"] = drKey["mall_id"].ToString();
                        }

                        if (m_dtTable == null)
                        {
                            // The first non-empty page supplies m_dtTable's schema, and every
                            // later page and shop is merged into it.
                            m_dtTable = dtTable.Clone();
                        }
                        m_dtTable.Merge(dtTable);
                        // A page shorter than 1000 means the API has no more rows. Setting
                        // iCycleCnt to 0 ends this shop's paging loop early.
                        if (dtTable.Rows.Count < 1000) //1000건 이하라면 더이상 호출 안함
                        {
                            iCycleCnt = 0;
                        }
                    }
                }
            }

            #region << 조회된 결과에서 예외처리된 주문은 빼고 보여줌.. >> #WA1790#TMS#256

            // 조회된 결과에 따른 처리
            if (m_dtTable != null)
            {
                // Loads excepted order ids whose first eight characters fall between the search
                // start minus 7 days and the end plus 7 days, both in yyyyMMdd form.
                string sSql = "SELECT order_id FROM cafe24_exception";
                sSql += " WHERE 1=1";
                string sWhere = "   AND LEFT(order_id, 8) BETWEEN '{0}' AND '{1}'";

                var dtException = default(DataTable);
                DateTime dt = Convert.ToDateTime(dtpDate.Text1);
                dt = dt.AddDays(-7); // 검색일자 -7일
                string sStartDate2 = dt.ToString("yyyyMMdd");
                dt = Convert.ToDateTime(dtpDate.Text2);
                dt = dt.AddDays(7); // 검색일자 +7일
                string sEndDate2 = dt.ToString("yyyyMMdd");
                sSql = sSql + string.Format(sWhere, sStartDate2, sEndDate2);
                dtException = GVar.Db.GetDataTable(sSql, true, false);
                if (dtException != null && dtException.Rows.Count > 0)
                {
                    string sExceptionOrderId = string.Empty;
                    var dt1 = default(DataTable);
                    foreach (DataRow drE in dtException.Rows)
                    {
                        if (!string.IsNullOrEmpty(sExceptionOrderId))
                        {
                            sExceptionOrderId += ",";
                        }
                        // Builds a quoted, comma-separated list such as 'X','Y' for the NOT IN
                        // filter below.
                        sExceptionOrderId += "" + "'" + drE["order_id"].ToString() + "'" + "";
                    }

                    // Keeps only rows whose order_id is not in the exception list. ImportRow
                    // copies them into a clone with the same schema, which then replaces
                    // m_dtTable.
                    DataRow[] drF = m_dtTable.Select(string.Format("order_id NOT IN ({0})", sExceptionOrderId));
                    dt1 = m_dtTable.Clone();
                    foreach (DataRow drN in drF)
                    {
                        dt1.ImportRow(drN);
                    }
                    m_dtTable = dt1;
                }

                // Mapping checks and filters run only when rows remain after the exception filter.
                if (this.m_dtTable.Rows.Count > 0)
                {

                    // 대기 다이얼로그 시작
                    WaitDialog waitDialog = new WaitDialog(Owner, "매출/주문 매핑 점검중...");

                    // Distinct order ids are collected once and shared by every lookup query.
                    var orderIds = m_dtTable.AsEnumerable()
                        .Select(row => row["order_id"].ToString())
                        .Distinct()
                        .ToList();


                    //연동된 매출주문데이터 조회1
                    DataTable dtAllSaleMids = GetAllOrderIds(orderIds, "cafe24_sale_m");
                    DataTable dtAllOrderMids = GetAllOrderIds(orderIds, "cafe24_ord_m");

                    //연동된 매출 주문데이터 dictionary
                    Dictionary<string, string> dicSale = dtAllSaleMids.AsEnumerable()
                       .ToDictionary(row => row["c24_kcode"].ToString() + "_" + row["order_id"].ToString(), row => row["midx"].ToString());

                    // Dictionary keys have the form shopkey_orderid with midx as the value.
                    // CheckSyncSale and CheckSyncOrd build the same form to look rows up.
                    Dictionary<string, string> dicOrder = dtAllOrderMids.AsEnumerable()
                       .ToDictionary(row => row["c24_kcode"].ToString() + "_" + row["order_id"].ToString(), row => row["midx"].ToString());

                    //추가개발(요청관리)
                    Dictionary<string, string> dicRequest = null;
                    // The request dictionary is built only under AddonChltmdans, the same flag
                    // CheckSyncMain checks before using it. Otherwise it stays null.
                    if (GVar.ConfigDB.AddonChltmdans)
                    {
                        DataTable dtAllRequestMids = GetAllRequestIds(orderIds);
                        dicRequest = dtAllRequestMids.AsEnumerable()
                             .ToDictionary(row => row["c24_kcode"].ToString() + "_" + row["group_no"].ToString(), row => row["midx"].ToString());
                    }

                    foreach (DataRow row in m_dtTable.Rows)
                    {
                        CheckSyncMain(row, dicSale, dicOrder, dicRequest);
                    }
                    // Accepts the status values CheckSyncMain wrote, so the rows are treated as
                    // unchanged.
                    m_dtTable.AcceptChanges();


                    #region << 두개다 처리완료된 것만 보여줌.. >> #WA1803#TMS#259

                    //추가개발(요청관리)
                    if (GVar.ConfigDB.AddonChltmdans && cmbSaleRequest.SelectedIndex > 0)
                    {
                        string sCondition = string.Empty;
                        switch (cmbSaleRequest.SelectedIndex)
                        {
                            case 1:
                                sCondition = "request_trans = '처리'";
                                break;
                            case 2:
                                sCondition = "request_trans = '미처리'";
                                break;
                        }

                        DataRow[] drF = m_dtTable.Select(sCondition);

                        // Matching rows are copied by ItemArray into a fresh clone, which replaces
                        // m_dtTable.
                        DataTable dtNewTable = m_dtTable.Clone();

                        foreach (DataRow row in drF)
                        {
                            DataRow newRow = dtNewTable.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            dtNewTable.Rows.Add(newRow);
                        }
                        m_dtTable = dtNewTable;
                    }

                    //기본개발 (반디 매출/주문)
                    if (cmbTrans.SelectedIndex > 0)
                    {
                        string sCondition = string.Empty;
                        switch (cmbTrans.SelectedIndex)
                        {
                            case 1:
                                sCondition = "sale_trans = '처리' or order_trans = '처리'";
                                break;
                            case 2:
                                sCondition = "sale_trans = '미처리' and order_trans = '미처리'";
                                break;
                        }

                        DataRow[] drF = m_dtTable.Select(sCondition);

                        DataTable dtNewTable = m_dtTable.Clone();

                        foreach (DataRow row in drF)
                        {
                            DataRow newRow = dtNewTable.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            dtNewTable.Rows.Add(newRow);
                        }
                        m_dtTable = dtNewTable;
                    }

                    #endregion

                    // 대기 다이얼로그 종료
                    waitDialog.Close();
                }
            }

            #endregion

            // Binding always happens, so a null m_dtTable, meaning no results, leaves the grid
            // empty.
            dataGrid1.ItemsSource = m_dtTable;

        }

        /// <summary>
        /// cafe24_sale_m 또는 cafe24_ord_m 테이블에 이미 매핑되어있는 order_id 불러오기
        /// </summary>
        private DataTable GetAllOrderIds(List<string> _orderIds, string _sTableName)
        {
            //cafe24_sale_m 또는 cafe24_ord_m 테이블에 이미 매핑되어있는 order_id 불러오기
            DataTable dtOrderIds = new DataTable();
            // Escapes backslashes and quotes, then joins with ',' so that wrapping the result in
            // quotes gives a list like 'A','B'.
            string concatenatedValues = string.Join("','", _orderIds.Select(id => id.Replace("\\", "\\\\").Replace("'", "''")));

            // Runs one query per selected shop. Each query returns the highest midx mapped for
            // each order id in the named table.
            foreach (var selItem in cmbCafe24_Key.SelectedItems) // 쇼핑몰 셀렉트박스 리스트에서 선택된 데이터들..
            {
                var item = selItem;
                DataRow dtRow = ((DataRowView)item).Row;
                string sCafeKey = dtRow[cmbCafe24_Key.ValueMember].ToString();

                string sSql = string.Empty;
                sSql = " SELECT a.c24_kcode, MAX(a.midx) AS midx, a.order_id FROM " + _sTableName + " AS a";
                sSql += " WHERE a.order_id IN ('" + concatenatedValues + "')";
                sSql += " AND c24_kcode = " + sCafeKey;
                sSql += " GROUP BY a.c24_kcode, a.order_id";
                DataTable dtRecord = GVar.Db.GetDataTable(sSql, true, false);

                // The first query's schema is copied into the empty result so that later Merge
                // calls have matching columns.
                if (dtOrderIds.Columns.Count == 0) dtOrderIds = dtRecord.Clone();

                if (dtRecord != null && dtRecord.Rows.Count > 0)
                {
                    dtOrderIds.Merge(dtRecord);
                }
            }

            return dtOrderIds;
        }


        /// <summary>
        /// 추가개발(요청관리) cafe24_sale_m 또는 cafe24_ord_m 테이블에 이미 매핑되어있는 order_id 불러오기
        /// </summary>
        private DataTable GetAllRequestIds(List<string> _orderIds)
        {
            //cafe24_sale_m 또는 cafe24_ord_m 테이블에 이미 매핑되어있는 order_id 불러오기
            DataTable dtOrderIds = new DataTable();
            // The order ids are quoted and escaped the same way as in GetAllOrderIds.
            string concatenatedValues = string.Join("','", _orderIds.Select(id => id.Replace("\\", "\\\\").Replace("'", "''")));

            foreach (var selItem in cmbCafe24_Key.SelectedItems) // 쇼핑몰 셀렉트박스 리스트에서 선택된 데이터들..
            {
                var item = selItem;
                DataRow dtRow = ((DataRowView)item).Row;
                string sCafeKey = dtRow[cmbCafe24_Key.ValueMember].ToString();

                string sSql = string.Empty;
                // Looks for sale_request rows whose group_no equals a Cafe24 order id for this
                // shop with shop_type 0. The request code is returned as midx and the shop code as
                // c24_kcode, the column names the caller keys on.
                sSql = " SELECT 2 AS type, a.group_no, a.code AS midx, b.code AS c24_kcode";
                sSql += " FROM sale_request AS a ";
                sSql += " LEFT JOIN cafe24_key AS b ON a.shop_key=b.code";
                sSql += " WHERE a.group_no IN ('" + concatenatedValues + "') ";
                sSql += " AND a.shop_key = " + sCafeKey;
                sSql += " AND a.shop_type = 0";
                sSql += " GROUP BY a.group_no";
                DataTable dtRecord = GVar.Db.GetDataTable(sSql, true, false);

                // Grouping by group_no within one shop, then merging across shops, keeps each
                // c24_kcode_group_no pair unique for the caller's ToDictionary.
                if (dtOrderIds.Columns.Count == 0) dtOrderIds = dtRecord.Clone();

                if (dtRecord != null && dtRecord.Rows.Count > 0)
                {
                    dtOrderIds.Merge(dtRecord);
                }
            }

            return dtOrderIds;
        }


        /// <summary>
        /// 매출/매출/요청 DB에서 검사
        /// </summary>
        private void CheckSyncMain(DataRow row, Dictionary<string, string> _dicSale, Dictionary<string, string> _dicOrder, Dictionary<string, string> _dicRequest = null)
        {
            // Sale and order checks always run. The request check runs only under AddonChltmdans,
            // the same flag that decides whether the request dictionary was built.
            CheckSyncSale(row, _dicSale);
            CheckSyncOrd(row, _dicOrder);
            if (GVar.ConfigDB.AddonChltmdans) CheckSyncRequest(row, _dicRequest);
        }


        /// <summary>
        /// 매출데이터에 매핑된 주문번호 검사
        /// </summary>
        private void CheckSyncSale(DataRow row, Dictionary<string, string> saleDataDict)
        {
            string cafe24Key = row["cafe24_key"].ToString();
            string orderId = row["order_id"].ToString();

            // A hit stores the mapped midx and sets 처리. A miss sets only 미처리 and leaves sale_midx
            // as the API row had it.
            if (saleDataDict.ContainsKey(cafe24Key + "_" + orderId))
            {
                row["sale_midx"] = saleDataDict[cafe24Key + "_" + orderId];
                row["sale_trans"] = "처리";
            }
            else
            {
                row["sale_trans"] = "미처리";
            }
        }


        /// <summary>
        /// 주문데이터에 매핑된 주문번호 검사
        /// </summary>
        private void CheckSyncOrd(DataRow row, Dictionary<string, string> orderDataDict)
        {
            string cafe24Key = row["cafe24_key"].ToString();
            string orderId = row["order_id"].ToString();

            // A hit stores the order master key in ord_midx, which OrdDel later reads. A miss sets
            // only 미처리.
            if (orderDataDict.ContainsKey(cafe24Key + "_" + orderId))
            {
                row["ord_midx"] = orderDataDict[cafe24Key + "_" + orderId];
                row["order_trans"] = "처리";
            }
            else
            {
                row["order_trans"] = "미처리";
            }
        }


        /// <summary>
        /// 추가개발(요청관리) 요청데이터에 매핑된 주문번호 검사
        /// </summary>
        private void CheckSyncRequest(DataRow row, Dictionary<string, string> requestDataDict)
        {
            string cafe24Key = row["cafe24_key"].ToString();
            string orderId = row["order_id"].ToString();

            // The lookup uses the row's order_id, which matches the dictionary's group_no part of
            // the key.
            if (requestDataDict.ContainsKey(cafe24Key + "_" + orderId))
            {
                row["request_midx"] = requestDataDict[cafe24Key + "_" + orderId];
                row["request_trans"] = "처리";
            }
            else
            {
                row["request_trans"] = "미처리";
            }
        }



        /// <summary>
        /// Only left-button double clicks act. Under AddonAllalor, a double click on addfield1 or
        /// addfield2 opens the cell value as a link. A double click on any other column, or any
        /// double click when the addon is off, opens the order detail.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                string sLinkUrl = string.Empty;
                if (e.HitInfo.Column.FieldName.ToString() == "addfield1" || e.HitInfo.Column.FieldName.ToString() == "addfield2")
                {
                    sLinkUrl = string.Empty;
                    // The link value is read from the focused row, using the name of the column
                    // that was double-clicked.
                    sLinkUrl = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row[e.HitInfo.Column.FieldName.ToString()].ToString();
                    if (sLinkUrl != "")
                    {
                        Uri linkUri;
                        // Only absolute http or https addresses are opened in the default handler.
                        // Other values are ignored, and an empty cell does nothing.
                        if (Uri.TryCreate(sLinkUrl, UriKind.Absolute, out linkUri)
                            && (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
                        {
                            System.Diagnostics.Process.Start(linkUri.AbsoluteUri);
                        }
                        return;
                    }
                }
                else
                {
                    ViewOrdDetail();
                    return;
                }
            }
            else
            {
                ViewOrdDetail();
            }
        }

        private void dataGrid1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter opens the same detail window as a double click.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ViewOrdDetail();
                return;
            }
        }

        /// <summary>
        /// Opens Cafe24OrderSaveWindow modally for the focused row. It passes the order id, the
        /// order date as yyyy-MM-dd and the shop key.
        /// </summary>
        private void ViewOrdDetail()
        {
            // 선택된 Row가 없으면 무효
            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                MessageBox.Show("상세내역을 볼 주문자료를 먼저 선택하여 주십시오.", "확인");
                return;
            }

            // The focused row's view is cast back to its DataRow so its columns can be read by
            // name.
            DataRow drView = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;

            var win = new Cafe24OrderSaveWindow();
            win.Owner = this.Owner;
            win.m_sOrdNo = drView["order_id"].ToString();
            // order_date must convert to a DateTime; the window gets only the date part.
            win.m_sOrdDate = Convert.ToDateTime(drView["order_date"]).ToString("yyyy-MM-dd");
            win.m_sShopNo = drView["cafe24_key"].ToString();

            win.ShowDialog();
        }

        private void SetCafe24CodeSetting()
        {
            m_iOcode = GVar.LoginUser.OfficeCode;
        }

        #endregion

        private void cmbCafe24_Key_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            // Closing the shop popup normally with nothing selected reselects every shop, so the
            // shop selection is not left empty.
            if (e.CloseMode == PopupCloseMode.Normal && cmbCafe24_Key.SelectedItems.Count == 0)
            {
                cmbCafe24_Key.SelectAllItems();
            }
        }

        #region << 상태값 변경시 설정파일에 기록 >>
        private void cmbDateType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Handlers in this region return when RemovedItems is empty, meaning no earlier
            // selection was replaced. The saved setting is written only when an existing selection
            // actually changes.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("카페24날짜Type", cmbDateType.SelectedIndex.ToString());
        }

        private void txtOrderNo_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter runs the query through the button, and Handled stops the key from being
                // processed further.
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // A null m_dtTable after the query means validation stopped it or nothing came
                // back, so focus returns to the order number box.
                if (m_dtTable == null) { txtOrderNo.Focus(); return; }
            }
        }

        private void cmbTrans_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Saves the processing filter and re-runs the query, because the filter is applied
            // only inside RefreshSheet.
            m_cfgForm.SetValue("처리여부", cmbTrans.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        #endregion

        private void cmbPayMethod_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            // As with shops, an empty payment method selection on normal close becomes a
            // select-all.
            if (e.CloseMode == PopupCloseMode.Normal && cmbPayMethod.SelectedItems.Count == 0)
            {
                cmbPayMethod.SelectAllItems();
            }
        }

        private void cmbOrderChannel_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // A channel change re-runs the query at once.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbSearchType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // A new search type re-queries only when a keyword exists, since the type alone sends
            // no keyword.
            if (txtSearchKeyword.Text != "")
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        private void txtSearchKeyword_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;

                // Focus returns to the keyword box when the query produced no table.
                if (m_dtTable == null) { txtSearchKeyword.Focus(); return; }
            }
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Collapsed and Expanded both save the current IsExpanded value under the same
            // expander1 key.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void btnSaleLink_Click(object sender, RoutedEventArgs e)
        {
            // The sale and order link buttons share Trans. true is passed for the sale link and
            // false for the order link.
            Trans(true);
        }

        private void btnOrderLink_Click(object sender, RoutedEventArgs e)
        {
            Trans(false);
        }

        private void btnDelivery_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
