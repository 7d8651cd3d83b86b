/*
 * Drives the order-lookup side of the open-market order screen: it shows one tab and dock per
 * market configured for the chosen office, fetches orders for the selected tab, marks each order
 * row with whether it is already mapped to a sale and to an order record, and keeps the dock panel
 * sizes. An office change runs SetTabDock, which sets each tab's Tag to its site key code. A tab
 * change turns that Tag into i_OmKey and i_SiteKey, and SetTabCtrlSize may then override them from
 * the store combobox. The query button reads those fields through RefreshSheet_Main. The
 * per-market fetch writes its table into the matching m_dtTable_ field and binds it to that tab's
 * grid.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// 오픈마켓 주문관리 컨트롤
    /// 과거정보 조회 시 주문번호 등호로만(Like 문 사용안 함)
    /// </summary>
    public partial class OMOrderManageUC : MdiChildCommon
    {
        #region Private Methods

        /// <summary>
        /// Dock 창 크기 조절
        /// </summary>
        private void dockFindSetting_Obrora()
        {
            // Loads the stored height and hide flag for the Obrora dock. The height defaults to 85
            // pixels and the panel defaults to auto-hidden, because the hide flag defaults to "1".
            string strTemp = string.Empty;

            // The stored value must be a whole number, because int.Parse throws on anything else,
            // such as "85.5" or an empty string.
            strTemp = m_cfgForm.GetValue("lap_Obrora", "85");
            lap_Obrora.ItemHeight = new GridLength(int.Parse(strTemp), GridUnitType.Pixel);
            // The raw string is kept as well so a later re-dock can restore the same pixel height
            // without reading the config again.
            m_ObroraH = strTemp;

            // Only the exact string "1" hides the panel. "0" or any other stored value leaves it
            // visible.
            if (m_cfgForm.GetValue("lap_Obrora_Hidden", "1") == "1") lap_Obrora.AutoHidden = true;
            else lap_Obrora.AutoHidden = false;
        }

        /// <summary>
        /// Dock창 닫을 시 사이즈 기억
        /// </summary>
        private void CloseDockSetting()
        {
            // Dock 사이즈
            m_cfgForm.SetValue("lap_Naver", ((int)lap_Naver.ItemHeight.Value).ToString());
            // Every key written here must match the key its loader reads. Heights are stored as
            // the whole-pixel value of ItemHeight, as the loaders read them with int.Parse.
            m_cfgForm.SetValue("lap_Esm", ((int)lap_Esm.ItemHeight.Value).ToString());
            // For example, an ItemHeight of 120.6 is cast to int and saved as "120", so the next
            // load reads back 120 pixels.
            m_cfgForm.SetValue("lap_11st", ((int)lap_11st.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Interpark", ((int)lap_Interpark.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Coupang", ((int)lap_Coupang.ItemHeight.Value).ToString());
            m_cfgForm.SetValue("lap_Obrora", ((int)lap_Obrora.ItemHeight.Value).ToString());

            // Dock 숨김/보임
            if (lap_Naver.AutoHidden) m_cfgForm.SetValue("lap_Naver_Hidden", "1");
            else m_cfgForm.SetValue("lap_Naver_Hidden", "0");

            // The hide flags use the same "1"/"0" encoding that the loader compares against, so an
            // auto-hidden panel comes back hidden.
            if (lap_Esm.AutoHidden) m_cfgForm.SetValue("lap_Esm_Hidden", "1");
            else m_cfgForm.SetValue("lap_Esm_Hidden", "0");

            if (lap_11st.AutoHidden) m_cfgForm.SetValue("lap_11st_Hidden", "1");
            else m_cfgForm.SetValue("lap_11st_Hidden", "0");

            if (lap_Interpark.AutoHidden) m_cfgForm.SetValue("lap_Interpark_Hidden", "1");
            else m_cfgForm.SetValue("lap_Interpark_Hidden", "0");

            if (lap_Coupang.AutoHidden) m_cfgForm.SetValue("lap_Coupang_Hidden", "1");
            else m_cfgForm.SetValue("lap_Coupang_Hidden", "0");

            if (lap_Obrora.AutoHidden) m_cfgForm.SetValue("lap_Obrora_Hidden", "1");
            else m_cfgForm.SetValue("lap_Obrora_Hidden", "0");
        }

        /// <summary>
        /// 동기화 옵션 버튼 클릭
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The options dialog gets the same config object as this form, so any setting it
            // writes lands in the store this control reads.
            OMOrderOptionWindow dlg = new OMOrderOptionWindow(m_cfgForm);
            // The dialog is scoped to the current site key code. That value is whatever the last
            // tab change or store combobox selection left in i_OmKey.
            dlg.m_iSite_Key = i_OmKey;
            dlg.Owner = this.Owner;
            // The dialog is modal, so this handler does not return until it closes.
            dlg.ShowDialog();
        }

        /// <summary>
        /// 주문서 조회 버튼 클릭
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The query button does no work of its own and only routes to the lookup for the
            // selected tab.
            RefreshSheet_Main();
        }

        /// <summary>
        /// 주문 조회 메인
        /// </summary>
        private void RefreshSheet_Main()
        {
            // All six cached result tables are dropped before any fetch runs. After a query, only
            // the selected market's field can hold data.
            m_dtTable_Naver = null;
            m_dtTable_Esm = null;
            m_dtTable_11st = null;
            m_dtTable_Interpark = null;
            m_dtTable_Coupang = null;
            m_dtTable_Obrora = null;

            // Tab indices 0 to 5 follow the tab order: Naver, ESM, 11st, Interpark, Coupang,
            // Obrora. Indices 1, 3 and 5 only show a notice.
            switch (this.myTabCtrl.SelectedIndex.ToString())
            {
                // 스마트스토어
                case "0":
                    // Naver fetches a single day, taken from dtpDate_Naver.
                    RefreshSheet_Naver();
                    break;
                // G마켓
                case "1":
                    // This tab only shows a notice and runs no query, so its grid keeps whatever
                    // it already showed.
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                // 11번가
                case "2":
                    // 11st fetches a date range of at most one week, or does a past-order lookup.
                    RefreshSheet_11st();
                    break;
                // 인터파크몰
                case "3":
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                // 쿠팡
                case "4":
                    // Coupang fetches page after page until no continuation token is returned.
                    RefreshSheet_Coupang();
                    break;
                // 롯데iMall
                case "5":
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
            }
        }


        /// <summary>
        /// 주문서 조회 Naver
        /// </summary>
        private void RefreshSheet_Naver()
        {
            // 데이터 출력 초기화
            this.dataGrid_Naver.ItemsSource = null;

            // Zero means no site key has been resolved for the tab yet, so the lookup stops before
            // touching the database.
            if (i_OmKey.ToString() == "0") { MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인"); return; }

            // The site's sync_type is re-read on every query so m_iSyncType matches the current
            // key. int.Parse throws if the column is not numeric.
            DataRow drSite = GVar.Db.GetDataRow("SELECT sync_type FROM om_sitekey WHERE code = " + i_OmKey.ToString());
            m_iSyncType = int.Parse(drSite["sync_type"].ToString());
            string strOrderStatus = string.Empty;

            // A selected value of "-1" is the all-statuses choice. It is passed on as an empty
            // status filter.
            if (cmbOrderStatus_Naver.SelectedValue.ToString() == "-1")
            {
                strOrderStatus = string.Empty;
            }
            else strOrderStatus = cmbOrderStatus_Naver.SelectedValue.ToString();

            // The wait dialog is closed at the end of this method, after the search and the
            // mapping pass.
            WaitDialog waitForm = new WaitDialog(this.Owner, "주문자료 조회중...");
            // The same day is passed as both start and end, so the search covers one calendar day
            // in short date format.
            m_dtTable_Naver = m_modNaverApi.NaverMainOrderSearch(GVar.Db, dtpDate_Naver.DateTime.ToShortDateString(), dtpDate_Naver.DateTime.ToShortDateString(), strOrderStatus, "", false, true, i_OmKey, false);

            if (m_dtTable_Naver != null)
            {
                // The table is keyed on o_orderId, the same column the mapping checks use to look
                // up each order.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Naver, "o_orderId");

                // 주문데이터가 있으면 매핑여부 점검
                if (m_dtTable_Naver != null && m_dtTable_Naver.Rows.Count > 0)
                {
                    // Each row gets its sale and order mapping columns filled in by
                    // CheckSyncMain_Naver.
                    for (int i = 0; i < m_dtTable_Naver.Rows.Count; i++)
                    {
                        DataRow nRow = m_dtTable_Naver.Rows[i];
                        CheckSyncMain_Naver(nRow);
                    }

                    // AcceptChanges marks the rows as unchanged, so the mapping columns just
                    // written are not seen as edits to the fetched data.
                    m_dtTable_Naver.AcceptChanges();
                }

                // 출력
                dataGrid_Naver.ItemsSource = m_dtTable_Naver;

                // An empty result is still bound to the grid, and a floating message tells the
                // user nothing matched.
                if (m_dtTable_Naver.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                    dataGrid_Naver.View.Focus();
                }
            }

            waitForm.Close();
        }

        /// <summary>
        /// 주문서 조회 11번가
        /// </summary>
        private void RefreshSheet_11st()
        {
            // 데이터 출력 초기화
            m_dtTable_11st = null;

            // The tab's Tag holds the site key code set by SetTabDock. ClearTabDock resets it to
            // empty when the office has no 11st site.
            if (Tab11st.Tag.ToString() == "") { MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인"); return; }

            // 검색기간 확인
            // 최대기간은 1주일 체크
            TimeSpan ts = dtpDate_11st.SelectedDate2 - dtpDate_11st.SelectedDate1.AddDays(7);
            if (ts.TotalDays > 0)
            {
                MsgBox.ShowInformation("검색기간은 1주일 내로 설정이 가능합니다.", "");
                return;
            }

            // Index 0 is the all-statuses entry. Querying every status is slow, so the user must
            // confirm first.
            if (cmbOrderStatus11st.SelectedIndex == 0)
            {
                // 주문조회구분이 전체일 경우에만 체크 팝업 노출(사용자 입력에 따른 에러방지)
                if (MsgBox.ShowYesNo("주문조회구분을 전체로 선택하여 조회할 시 속도저하될 수 있습니다.\r\n계속 진행 하시겠습니까?", "", false) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // 데이터 출력 초기화
            dataGrid_11st.ItemsSource = null;

            // The API takes timestamps in yyyyMMddHHmm form. The start is padded to 0000 and the
            // end to 2359, so both boundary days are covered in full.
            string s_date = dtpDate_11st.SelectedDate1.ToString("yyyyMMdd") + "0000";
            string e_date = dtpDate_11st.SelectedDate2.ToString("yyyyMMdd") + "2359";

            // 전체 검색
            if (cmbOrderStatus11st.SelectedIndex == 0)
            {
                // For the all-statuses search, the status codes are collected from every combobox
                // item except the first (the all entry) and the last. Item i+1 fills slot i.
                int[] s_code = new int[cmbOrderStatus11st.Items.Count - 2];

                for (int i = 0; i < cmbOrderStatus11st.Items.Count - 2; i++)
                {
                    s_code[i] = ((KeyValuePair<int, string>)cmbOrderStatus11st.Items[i + 1]).Key;
                }

                // dr_11st_Key is the 11st key row set by SetTabDock or the tab change handler. Its
                // key2 column is sent with every 11st call.
                m_dtTable_11st = m_mod11stApi.SearchOrder_All(dr_11st_Key["key2"].ToString(), s_date, e_date, s_code, true);
            }
            else if (cmbOrderStatus11st.SelectedIndex != 16)
            {
                // Every status index other than 0 and 16 is searched on its own, using that item's
                // integer key.
                m_dtTable_11st = m_mod11stApi.SearchOrder(dr_11st_Key["key2"].ToString(), s_date, e_date, ((KeyValuePair<int, string>)cmbOrderStatus11st.SelectedItem).Key, false);
            }
            else
            {
                // 과거발주 조회구분
                if (rdo11st_Date.IsChecked == true)
                {
                    // 날짜별 조회
                    m_dtTable_11st = m_mod11stApi.SearchOrder_Complete_Each(dr_11st_Key["key2"].ToString(), "", s_date, e_date);
                }
                else
                {
                    // 주문번호별 조회
                    if (string.IsNullOrEmpty(txtOrderNo.Text)) { MessageBox.Show("주문번호별 검색 시 주문번호를 입력해주십시오", "확인"); return; }

                    // An order number search passes empty dates, and a date search passes an empty
                    // order number. The radio button decides which one is sent.
                    m_dtTable_11st = m_mod11stApi.SearchOrder_Complete_Each(dr_11st_Key["key2"].ToString(), txtOrderNo.Text, "", "");
                }
            }

            // 주문건 체크
            if (m_dtTable_11st != null)
            {
                // The 11st table is keyed on ordNo.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_11st, "ordNo");

                // 주문데이터가 있으면 매핑여부 점검
                if (m_dtTable_11st.Rows.Count > 0)
                {
                    // Unlike Naver, the wait dialog here covers only the mapping pass, not the API
                    // search, and it is shown only when rows came back.
                    WaitDialog waitForm = new WaitDialog(this.Owner, "매출/주문 매핑 점검중...");

                    for (int i = 0; i < m_dtTable_11st.Rows.Count; i++)
                    {
                        DataRow nRow = m_dtTable_11st.Rows[i];
                        CheckSyncMain_11st(nRow);
                    }

                    // Marks the rows unchanged after the mapping columns are set, as in the Naver
                    // lookup.
                    m_dtTable_11st.AcceptChanges();
                    waitForm.Close();
                }

                // 출력
                dataGrid_11st.ItemsSource = m_dtTable_11st;

                if (m_dtTable_11st.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                    dataGrid_11st.View.Focus();
                }
            }
        }

        /// <summary>
        /// 주문 조회 쿠팡
        /// </summary>
        private void RefreshSheet_Coupang()
        {
            // 데이터 출력 초기화
            this.dataGrid_Coupang.ItemsSource = null;

            // 기존 값 지우기 
            if (m_dtTable_Coupang != null)
            {
                // The previous result is disposed first, because later pages are appended to
                // whatever this field holds.
                m_dtTable_Coupang.Dispose();
                m_dtTable_Coupang = null;
            }

            // A local copy of the site key code is used for every page. A tab change during the
            // loop cannot mix keys within one result.
            int i_OmKey = this.i_OmKey;

            if (i_OmKey == 0) { MessageBox.Show("오픈마켓 key값을 가져오지 못하였습니다.\n설정을 확인하여 주십시오.", "확인"); return; }

            DataRow drSite = GVar.Db.GetDataRow("SELECT sync_type FROM om_sitekey WHERE code = " + i_OmKey.ToString());
            m_iSyncType = int.Parse(drSite["sync_type"].ToString());
            // Unlike Naver, no "-1" mapping is applied here. The selected status value is passed
            // to the API as it is.
            string strOrderStatus = cmbOrderStatus_Coupang.SelectedValue.ToString();
            string strNextToken = string.Empty;

            // The try/finally around the loop closes the wait dialog even when a page fetch
            // throws.
            WaitDialog waitForm = new WaitDialog(this.Owner, "주문자료 조회중...");

            try
            {
                // Pagination: each call returns one page and hands out the token for the next
                // page. The loop stops on an empty token or on a page with no rows.
                do
                {
                    // The same strNextToken variable is both the input and the out target, so each
                    // pass sends the token the previous pass received.
                    DataTable dtSale_Tem = m_modCoupangApi.OrderSheetsSearch(GVar.Db, true, i_OmKey, dtpCreatedAtFrom_Coupang.DateTime.ToShortDateString(), dtpCreatedAtTo_Coupang.DateTime.ToShortDateString(), strOrderStatus, strNextToken, out strNextToken);

                    if (dtSale_Tem == null || dtSale_Tem.Rows.Count == 0) break;

                    if (dtSale_Tem != null)
                    {
                        // The four mapping columns are added to every page, so all pages share one
                        // column layout. The ItemArray copy below depends on that shared layout.
                        dtSale_Tem.Columns.Add("sale_midx", typeof(string));       // 매핑 여부(체크용)
                        dtSale_Tem.Columns.Add("sale_trans", typeof(string));      // 매핑 상태(출력용)
                        dtSale_Tem.Columns.Add("ord_midx", typeof(string));        // 매핑 여부(체크용)
                        dtSale_Tem.Columns.Add("order_trans", typeof(string));     // 매핑 상태(출력용)

                        // The site code chooses which master tables CheckSyncMain queries. It is
                        // captured once per page.
                        int i_SiteKey = this.i_SiteKey;

                        // 주문데이터가 있으면 매핑여부 점검
                        if (dtSale_Tem != null && dtSale_Tem.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtSale_Tem.Rows.Count; i++)
                            {
                                DataRow nRow = dtSale_Tem.Rows[i];
                                // Coupang order ids are read from the orderId column, passed as
                                // the field name to the generic checks.
                                CheckSyncMain(i_OmKey, i_SiteKey, nRow, "orderId");
                            }

                            dtSale_Tem.AcceptChanges();
                        }

                        if (m_dtTable_Coupang == null)
                        {
                            // The first page's table becomes the result. Later pages are copied
                            // into it row by row.
                            m_dtTable_Coupang = dtSale_Tem;
                        }
                        else
                        {
                            for (int i = 0; i < dtSale_Tem.Rows.Count; i++)
                            {
                                DataRow nRow = m_dtTable_Coupang.NewRow();
                                // ItemArray copies values by column position, which works only
                                // because every page has the same columns in the same order.
                                nRow.ItemArray = dtSale_Tem.Rows[i].ItemArray;
                                m_dtTable_Coupang.Rows.Add(nRow);
                            }
                        }
                    }
                } while (string.IsNullOrEmpty(strNextToken) == false);

                // A zero-row result is raised as an exception so that the catch block shows the
                // no-rows message and focuses the grid.
                if (m_dtTable_Coupang == null || m_dtTable_Coupang.Rows.Count == 0)
                    throw new Exception(Properties.Resources.MSG_ROWS_ZERO);
            }
            catch (Exception ex)
            {
                // API errors and the empty-result case both end up here and are shown as an
                // information box.
                MsgBox.ShowInformation(ex.Message, "");
                dataGrid_Coupang.View.Focus();
            }
            finally
            {
                waitForm.Close();
            }

            // 출력
            dataGrid_Coupang.ItemsSource = m_dtTable_Coupang;
        }

        /// <summary>
        /// 매출/주문 매핑 여부 점검
        /// </summary>
        /// <param name="_nRow"></param>
        private void CheckSyncMain_Naver(DataRow _nRow)
        {
            // The sale check runs first, then the order check. Each one writes its own pair of
            // columns on the same row.
            CheckSyncSale_Naver(_nRow);
            CheckSyncOrd_Naver(_nRow);
        }

        /// <summary>
        /// 매출 매핑여부
        /// </summary>
        /// <param name="_nRow"></param>
        private void CheckSyncSale_Naver(DataRow _nRow)
        {
            string strSql = string.Empty;
            DataTable dt_Exist = null;

            // The query looks up the sale master for this site key and order id. Only the first
            // match's midx is used.
            strSql = "SELECT a.midx";
            strSql += " FROM om_naver_sale_m AS a";
            strSql += " WHERE";
            strSql += " a.om_key = " + i_OmKey.ToString();
            // Single quotes in the order id are doubled so the id stays inside the SQL string
            // literal.
            strSql += " AND a.orderid = '" + _nRow["o_orderId"].ToString().Replace("'", "''") + "'";

            dt_Exist = GVar.Db.GetDataTable(strSql, true, false);

            // select 실패일때
            if (dt_Exist == null) return;

            if (dt_Exist.Rows.Count > 0)
            {
                // sale_midx holds the matched master id for later checks. sale_trans holds the
                // label shown in the grid: 처리 when mapped, 미처리 when not.
                _nRow["sale_midx"] = dt_Exist.Rows[0]["midx"].ToString();
                _nRow["sale_trans"] = "처리";
            }
            else
            {
                _nRow["sale_trans"] = "미처리";
            }
        }

        /// <summary>
        /// 주문 매핑여부
        /// </summary>
        /// <param name="_nRow"></param>
        private void CheckSyncOrd_Naver(DataRow _nRow)
        {
            string strSql = string.Empty;
            DataTable dt_Exist = null;

            // Same lookup as the sale check, but against the order master. It fills ord_midx and
            // order_trans.
            strSql = "SELECT a.midx";
            strSql += " FROM om_naver_ord_m AS a";
            strSql += " WHERE";
            strSql += " a.om_key = " + i_OmKey.ToString();
            strSql += " AND a.orderid = '" + _nRow["o_orderId"].ToString().Replace("'", "''") + "'";

            dt_Exist = GVar.Db.GetDataTable(strSql, true, false);

            // select 실패일때
            if (dt_Exist == null) return;

            if (dt_Exist.Rows.Count > 0)
            {
                // Only the first matching master row is used when several exist for one order id.
                _nRow["ord_midx"] = dt_Exist.Rows[0]["midx"].ToString();
                _nRow["order_trans"] = "처리";
            }
            else
            {
                _nRow["order_trans"] = "미처리";
            }
        }

        /// <summary>
        /// 매출/주문 매핑 여부 점검
        /// </summary>
        /// <param name="_nRow"></param>
        private void CheckSyncMain(int _iOmSiteKey, int _iOmCode, DataRow _nRow, string _sOrderIdFieldName)
        {
            // Generic form of the Naver checks. The site code chooses the master table pair, and
            // the order id column name is passed in, since it differs by market.
            string strMasterSaleTable = string.Empty;
            string strMasterOrdTable = string.Empty;

            // The site code numbers here are 1 Naver, 3 11st and 6 Coupang, each with master
            // tables. Codes 2, 4 and 5 get empty names.
            switch (_iOmCode)
            {
                // 스마트스토어
                case 1:
                    strMasterSaleTable = "om_naver_sale_m";
                    strMasterOrdTable = "om_naver_ord_m";
                    break;
                // G마켓
                case 2:
                    strMasterSaleTable = string.Empty;
                    strMasterOrdTable = string.Empty;
                    break;
                // 11번가
                case 3:
                    strMasterSaleTable = "om_11st_sale_m";
                    strMasterOrdTable = "om_11st_ord_m";
                    break;
                // 인터파크
                case 4:
                    strMasterSaleTable = string.Empty;
                    strMasterOrdTable = string.Empty;
                    break;
                // 롯데iMall
                case 5:
                    strMasterSaleTable = string.Empty;
                    strMasterOrdTable = string.Empty;
                    break;
                // 쿠팡
                case 6:
                    strMasterSaleTable = "om_coupang_sale_m";
                    strMasterOrdTable = "om_coupang_ord_m";
                    break;
            }

            // An empty sale table name, from codes 2, 4, 5 or any unlisted code, skips both
            // checks. The row's mapping columns then stay unset.
            if (string.IsNullOrEmpty(strMasterSaleTable)) return;

            // _iOmSiteKey goes into the om_key filter. The Coupang caller passes i_OmKey here and
            // i_SiteKey as the code.
            CheckSyncSale(_iOmSiteKey, strMasterSaleTable, _nRow, _sOrderIdFieldName);
            CheckSyncOrd(_iOmSiteKey, strMasterOrdTable, _nRow, _sOrderIdFieldName);
        }

        /// <summary>
        /// 매출 매핑여부
        /// </summary>
        /// <param name="_nRow"></param>
        private void CheckSyncSale(int _iOmSiteKey, string _sMasterTable, DataRow _nRow, string _sOrderIdFieldName)
        {
            string strSql = string.Empty;
            DataTable dt_Exist = null;

            // The master table name is added to the SQL as is. Only the order id value is
            // quote-escaped.
            strSql = "SELECT a.midx";
            strSql += " FROM " + _sMasterTable + " AS a";
            strSql += " WHERE";
            strSql += " a.om_key = " + _iOmSiteKey.ToString();
            // _sOrderIdFieldName must name a column of the row, otherwise the indexer throws.
            strSql += " AND a.orderid = '" + _nRow[_sOrderIdFieldName].ToString().Replace("'", "''") + "'";

            dt_Exist = GVar.Db.GetDataTable(strSql, true, false);

            // select 실패일때
            if (dt_Exist == null) return;

            if (dt_Exist.Rows.Count > 0)
            {
                // Same labelling as the Naver sale check: the first match's midx plus 처리, or 미처리
                // when nothing matched.
                _nRow["sale_midx"] = dt_Exist.Rows[0]["midx"].ToString();
                _nRow["sale_trans"] = "처리";
            }
            else
            {
                _nRow["sale_trans"] = "미처리";
            }
        }

        /// <summary>
        /// 주문 매핑여부
        /// </summary>
        /// <param name="_nRow"></param>
        private void CheckSyncOrd(int _iOmSiteKey, string _sMasterTable, DataRow _nRow, string _sOrderIdFieldName)
        {
            string strSql = string.Empty;
            DataTable dt_Exist = null;

            // Order master counterpart of CheckSyncSale, writing ord_midx and order_trans.
            strSql = "SELECT a.midx";
            strSql += " FROM " + _sMasterTable + " AS a";
            strSql += " WHERE";
            strSql += " a.om_key = " + _iOmSiteKey.ToString();
            strSql += " AND a.orderid = '" + _nRow[_sOrderIdFieldName].ToString().Replace("'", "''") + "'";

            dt_Exist = GVar.Db.GetDataTable(strSql, true, false);

            // select 실패일때
            if (dt_Exist == null) return;

            if (dt_Exist.Rows.Count > 0)
            {
                // When several master rows match, the first one's midx is used.
                _nRow["ord_midx"] = dt_Exist.Rows[0]["midx"].ToString();
                _nRow["order_trans"] = "처리";
            }
            else
            {
                _nRow["order_trans"] = "미처리";
            }
        }

        /// <summary>
        /// 오픈마켓 점포명 선택변경 이벤트
        /// </summary>
        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 첫번째 데이터 클릭시 포커스가 두번 전송되므로
            if (e.RemovedItems.Count == 0) return;

            // 쇼핑몰 Tab 지정
            SetTabDock();
        }

        /// <summary>
        /// 오픈마켓 Dock 설정
        /// </summary>
        private void SetTabDock()
        {
            // Every tab and dock is hidden and untagged first, so a market dropped from the new
            // office does not stay visible or keep its old key.
            ClearTabDock();
            // The office's site key rows come from the office combobox value. A copy is iterated,
            // so the source table is not changed through this loop.
            DataTable dt_site = DbObject.OfficesTable.GetOmSiteKeyDataTable(int.Parse(cmbOfficeCategory.SelectedValue.ToString())).Copy();
            // If the office has no site rows, every tab stays collapsed and the selection is left
            // as it was.
            if (dt_site.Rows.Count > 0)
            {
                // The selection is cleared first, so setting SelectedItem below raises a selection
                // change even when the same tab ends up selected again.
                myTabCtrl.SelectedIndex = -1;
                // The first row's market code decides which tab to select. Only the Naver, 11st
                // and Coupang cases check it.
                int iOmCode = GMod.ConvertToInt(dt_site.Rows[0]["omcode"].ToString());

                foreach (DataRow nRow in dt_site.Rows)
                {
                    // omcode is parsed with int.Parse, which throws on a non-numeric value. The
                    // first-row read above uses GMod.ConvertToInt instead.
                    int iSiteCode = int.Parse(nRow["omcode"].ToString());

                    switch (iSiteCode)
                    {
                        // 스마트스토어
                        case 1:
                            TabNaver.Visibility = Visibility.Visible;
                            dckNaver.Visibility = Visibility.Visible;
                            // Each visible tab's Tag gets its site key code.
                            // myTabCtrl_SelectionChanged and the 11st query read the key from
                            // there.
                            TabNaver.Tag = nRow["code"].ToString();
                            if (iOmCode == iSiteCode) myTabCtrl.SelectedItem = TabNaver;
                            break;
                        // G마켓
                        case 2:
                            TabEsm.Visibility = Visibility.Visible;
                            dckEsm.Visibility = Visibility.Visible;
                            TabEsm.Tag = nRow["code"].ToString();
                            break;
                        // 11번가
                        case 3:
                            Tab11st.Visibility = Visibility.Visible;
                            dck11st.Visibility = Visibility.Visible;
                            Tab11st.Tag = nRow["code"].ToString();
                            // The 11st key row is loaded as soon as the tab is set up, so the 11st
                            // lookup has key2 even before the tab is selected.
                            dr_11st_Key = m_mod11stApi.Set11stKeyTable(Tab11st.Tag.ToString());
                            if (iOmCode == iSiteCode) myTabCtrl.SelectedItem = Tab11st;
                            break;
                        // 인터파크몰
                        case 4:
                            TabInterpark.Visibility = Visibility.Visible;
                            dckInterpark.Visibility = Visibility.Visible;
                            TabInterpark.Tag = nRow["code"].ToString();
                            break;
                        // 쿠팡
                        case 6:
                            TabCoupang.Visibility = Visibility.Visible;
                            dckCoupang.Visibility = Visibility.Visible;
                            TabCoupang.Tag = nRow["code"].ToString();
                            if (iOmCode == iSiteCode) myTabCtrl.SelectedItem = TabCoupang;
                            break;
                        // 롯데iMall
                        case 7:
                            // Omcode 7 drives the Obrora tab here, while CheckSyncMain has no case
                            // 7 and returns at once for it.
                            TabObrora.Visibility = Visibility.Visible;
                            dckObrora.Visibility = Visibility.Visible;
                            TabObrora.Tag = nRow["code"].ToString();
                            break;
                    }
                }

                // If the first row's market has no selecting case, the first tab is selected as a
                // fallback.
                if (myTabCtrl.SelectedItem == null) myTabCtrl.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 오픈마켓 Dock 초기화
        /// </summary>
        private void ClearTabDock()
        {
            // An empty Tag is the "no key" state. The tab change handler skips it, and the 11st
            // query refuses to run when it sees one.
            TabNaver.Visibility = Visibility.Collapsed;
            dckNaver.Visibility = Visibility.Collapsed;
            TabNaver.Tag = string.Empty;

            TabEsm.Visibility = Visibility.Collapsed;
            dckEsm.Visibility = Visibility.Collapsed;
            TabEsm.Tag = string.Empty;

            Tab11st.Visibility = Visibility.Collapsed;
            dck11st.Visibility = Visibility.Collapsed;
            Tab11st.Tag = string.Empty;
            // The 11st key is dropped with the tab, so a previous office's key cannot be sent for
            // the new office.
            dr_11st_Key = null;

            TabInterpark.Visibility = Visibility.Collapsed;
            dckInterpark.Visibility = Visibility.Collapsed;
            TabInterpark.Tag = string.Empty;

            TabCoupang.Visibility = Visibility.Collapsed;
            dckCoupang.Visibility = Visibility.Collapsed;
            TabCoupang.Tag = string.Empty;

            TabObrora.Visibility = Visibility.Collapsed;
            dckObrora.Visibility = Visibility.Collapsed;
            TabObrora.Tag = string.Empty;
        }

        /// <summary>
        /// Sets the current site key from the newly selected tab, then resizes the tabs, refreshes
        /// the store combobox and applies the order id rule in that order.
        /// </summary>
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so changes from comboboxes inside the
            // tabs also arrive here. Only the tab control's own changes are handled.
            if (e.Source.Equals(this.myTabCtrl) == false) return;

            // 선택된 탭이 없거나 이벤트가 발생한 원인이 없으면 동작하지 않음
            if (myTabCtrl.SelectedIndex < 0 || e.AddedItems.Count == 0) return;

            // A tab with an empty Tag leaves i_OmKey and i_SiteKey at their previous values, but
            // the steps after this block still run.
            if (myTabCtrl.SelectedItem != null && ((TabItem)myTabCtrl.SelectedItem).Tag != null && ((TabItem)myTabCtrl.SelectedItem).Tag.ToString() != "")
            {
                i_OmKey = int.Parse(((TabItem)myTabCtrl.SelectedItem).Tag.ToString());
                // i_SiteKey is the market code (1 Naver, 3 11st, 6 Coupang) read from the site key
                // table for this key.
                i_SiteKey = int.Parse(DbObject.OmSiteKeyTable.GetSiteInfo(i_OmKey, (int)DbObject.OmSiteKeyTable.SiteKeyIndex.SiteCode));

                // 11번가일 경우 11번가 전용 키를 고정해놈.
                if (i_SiteKey == 3)
                {
                    // The 11st key row is reloaded for the selected key. The row SetTabDock loaded
                    // may belong to another 11st key.
                    dr_11st_Key = m_mod11stApi.Set11stKeyTable(i_OmKey.ToString());
                }
            }

            // Tab 크기 조절
            SetTabCtrlSize();

            // 쇼핑몰 Tab 지정 주문정보 전송 방식
            SetOrderIdKey();

            // 쿠팡은 별도옵션 기능 제외
            if (i_SiteKey == 6)
            {
                // The option button is hidden for Coupang (code 6) and shown for every other
                // market.
                btnOption.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnOption.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 탭 컨트롤 부분 크기 조절
        /// </summary>
        private void SetTabCtrlSize()
        {
            // 오픈마켓 상단 사이트 별 콤보박스 Control
            MjWpfControls.MjComboBox myCb = new MjWpfControls.MjComboBox();
            // Both placeholders exist so the fill and visibility calls below never act on a null
            // control.
            DockPanel myDp = new DockPanel();

            // The selected tab is drawn 50 high and the others 30. For the ESM, Interpark and
            // Obrora tabs, the combobox and panel stay as the fresh instances created above, which
            // are not on screen.
            switch (myTabCtrl.SelectedIndex)
            {
                // Naver
                case 0:
                    // Naver selected: its tab gets the tall height, and its store combobox and
                    // panel become the targets.
                    TabNaver.Height = 50;
                    TabEsm.Height = 30;
                    Tab11st.Height = 30;
                    TabInterpark.Height = 30;
                    TabCoupang.Height = 30;
                    TabObrora.Height = 30;

                    myCb = cmbStoreName_Naver;
                    myDp = dplStoreName_Naver;
                    break;
                // Esm
                case 1:
                    TabNaver.Height = 30;
                    TabEsm.Height = 50;
                    Tab11st.Height = 30;
                    TabInterpark.Height = 30;
                    TabCoupang.Height = 30;
                    TabObrora.Height = 30;
                    break;
                // 11st
                case 2:
                    TabNaver.Height = 30;
                    TabEsm.Height = 30;
                    Tab11st.Height = 50;
                    TabInterpark.Height = 30;
                    TabCoupang.Height = 30;
                    TabObrora.Height = 30;

                    // 11st selected: its own store combobox and panel are the ones filled.
                    myCb = cmbStoreName_11st;
                    myDp = dplStoreName_11st;
                    break;
                // Interpark
                case 3:
                    TabNaver.Height = 30;
                    TabEsm.Height = 30;
                    Tab11st.Height = 30;
                    TabInterpark.Height = 50;
                    TabCoupang.Height = 30;
                    TabObrora.Height = 30;
                    break;
                // Coupang
                case 4:
                    TabNaver.Height = 30;
                    TabEsm.Height = 30;
                    Tab11st.Height = 30;
                    TabInterpark.Height = 30;
                    TabCoupang.Height = 50;
                    TabObrora.Height = 30;

                    // Coupang selected: its store combobox and panel are the ones filled.
                    myCb = cmbStoreName_Coupang;
                    myDp = dplStoreName_Coupang;
                    break;
                // Obrora
                case 5:
                    TabNaver.Height = 30;
                    TabEsm.Height = 30;
                    Tab11st.Height = 30;
                    TabInterpark.Height = 30;
                    TabCoupang.Height = 30;
                    TabObrora.Height = 50;
                    break;
            }

            // A site code of 0 or below skips the store refresh, so i_OmKey stays as the tab
            // change handler set it.
            if (i_SiteKey > 0)
            {
                // The combobox is refilled with the store names for this market and office, with
                // no top item and the login office as the starting selection.
                FillComboBoxUtil.Fill(myCb, DbObject.OmSiteKeyTable.GetFillComboBoxData_StoreName(this.i_SiteKey, GMod.ConvertToInt(cmbOfficeCategory.SelectedValue)), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                // The store picker panel is shown only when SiteDualChk reports true for this
                // market and office.
                if (DbObject.OmSiteKeyTable.SiteDualChk(this.i_SiteKey, GMod.ConvertToInt(cmbOfficeCategory.SelectedValue)))
                {
                    myDp.Visibility = Visibility.Visible;
                }
                else
                {
                    myDp.Visibility = Visibility.Collapsed;
                }

                // A selected store overrides the tab's key. i_OmKey becomes that store's key, and
                // i_SiteKey is re-read from it.
                if (myCb.SelectedValue != null)
                {
                    i_OmKey = Convert.ToInt32(myCb.SelectedValue);
                    i_SiteKey = int.Parse(DbObject.OmSiteKeyTable.GetSiteInfo(i_OmKey, (int)DbObject.OmSiteKeyTable.SiteKeyIndex.SiteCode));
                }
            }
        }

        /// <summary>
        /// Dock 메뉴 숨김/표시 설정
        /// </summary>
        private void dockManager_Naver_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            // The as-cast gives null when the menu is not an ItemContextMenu. Every dock handler
            // passes the result to SetMenuState unchecked.
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        // Esm
        private void dockManager_Esm_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        // 11st
        private void dockManager_11st_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        // Interpark
        private void dockManager_Interpark_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        // Coupang
        private void dockManager_Coupang_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        // Obrora
        private void dockManager_Obrora_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            ItemContextMenu menu = e.Menu as ItemContextMenu;
            SetMenuState(menu);
        }

        /// <summary>
        /// Before a Naver panel re-docks, its height is reset to the stored pixel value. An empty
        /// stored height leaves the height as it is.
        /// </summary>
        private void dockManager_Naver_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (m_NaverH != "") lap_Naver.ItemHeight = new GridLength(int.Parse(m_NaverH), GridUnitType.Pixel);
        }

        private void dockManager_Esm_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // ESM counterpart: restores the saved ESM height when one was loaded.
            if (m_EsmH != "") lap_Esm.ItemHeight = new GridLength(int.Parse(m_EsmH), GridUnitType.Pixel);
        }

        private void dockManager_11st_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 11st counterpart: restores the saved 11st height when one was loaded.
            if (m_11stH != "") lap_11st.ItemHeight = new GridLength(int.Parse(m_11stH), GridUnitType.Pixel);
        }

        private void dockManager_Interpark_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Interpark counterpart. As with the others, a non-numeric stored value makes
            // int.Parse throw.
            if (m_InterparkH != "") lap_Interpark.ItemHeight = new GridLength(int.Parse(m_InterparkH), GridUnitType.Pixel);
        }
        #endregion

    }
}
