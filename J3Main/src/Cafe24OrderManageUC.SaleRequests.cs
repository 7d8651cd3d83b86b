/*
 * Handles the Cafe24 orders selected in dataGrid1 in three ways: marking them as excluded by
 * inserting into cafe24_exception, turning their mapped item lines into sale_request rows, and
 * deleting sale_request rows that are still at status 0. Each batch action first clears
 * m_dtTable_Err. SetErrDataTable then collects a reason for each row that fails. At the end,
 * ShowErrDataTable is shown if any errors were recorded; otherwise a FloatMsg summary is shown.
 * Creating requests runs in a fixed order: TransValidSaleRequest, a confirmation box, the date
 * dialog, GetCafe24TableValid_AllSelected to build one detail table per order_id, GetRequestInfo
 * for duplicates, then TransSaleRequest_Main per order. Queries are built as strings, with text
 * literals passed through EscapeSql.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    public partial class Cafe24OrderManageUC : MdiChildCommon
    {
        #region [EventMehods..]

        /// <summary>
        /// 주문예외처리 버튼 클릭
        /// </summary>
        private void btnException_Click(object sender, RoutedEventArgs e)
        {

            // iCount counts every selected row visited, while iSuccCount counts only rows whose
            // exception insert affected a row; both feed the "N건 중 M건 성공" summary.
            int iCount = 0;
            int iSuccCount = 0;

            // The progress bar's maximum is the number of selected grid rows; Increase is called
            // once per row below.
            double iProgCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());

            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, "주문 처리제외중...", iProgCount);

            // Clearing first makes the error window list only failures from this run.
            m_dtTable_Err.Clear();

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    DataRow dr = drv.Row;

                    dialog.Increase();

                    iCount++;

                    // A row may only be excluded while it has neither a sale link (sale_midx) nor
                    // an order link (ord_midx); any linked row goes to the error table instead.
                    if (dr["sale_midx"].ToString() == "" && dr["ord_midx"].ToString() == "")
                    {
                        if(Cafe24_Exception(dr["cafe24_key"].ToString(), dr["order_id"].ToString()))
                        {
                            iSuccCount++;
                        }
                        else
                        {
                            SetErrDataTable(dr, "주문 예외처리에 실패했습니다!");
                        }
                    }
                    else
                    {
                        SetErrDataTable(dr, "이미 주문/매출 처리된 주문자료는 예외처리 할 수 없습니다.");
                    }
                }
            }

            dialog.Close();

            // With no errors, a floating message replaces the error window; both paths show the
            // same counts.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                    ShowErrDataTable("※ 처리대상 " + iCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공");
                else
                    FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공", this);
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + iCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공", this);
            }

            // The sheet is reloaded only when at least one insert succeeded, so a run where every
            // row failed keeps the current grid and selection.
            if (iSuccCount > 0)
            {
                RefreshSheet();
            }
        }

        /// <summary>
        /// 카페24 주문 예외처리 테이블 등록
        /// </summary>
        /// <returns></returns>
        private bool Cafe24_Exception(string _cafe24_key, string _order_id)
        {
            long lCafe24Key;
            // A key that is not a whole number, such as an empty cell, returns false before any
            // SQL is built, and the caller records it as a failure.
            if (!long.TryParse(_cafe24_key, out lCafe24Key))
                return false;

            string strQuery = "";
            strQuery += "INSERT INTO cafe24_exception (c24_kcode, order_id, data_created, data_creator)";
            strQuery += " VALUES (";
            strQuery += lCafe24Key.ToString();
            // The order id is the only text literal, so it is the value escaped; the key and user
            // code are numeric and written as is.
            strQuery += " , '" + EscapeSql(_order_id) + "'";
            strQuery += " , NOW()";
            // The creator column takes the logged-in user's numeric code.
            strQuery += " , " + GVar.LoginUser.UserCode.ToString();
            strQuery += ")";

            // Success means the database reported at least one affected row; zero is treated as
            // failure.
            if (GVar.Db.ExecuteNonQuerySilent(strQuery) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 예외주문리스트 보기
        /// </summary>
        private void btnExceptionList_Click(object sender, RoutedEventArgs e)
        {
            Cafe24OrderExceptionWindow dlg = new Cafe24OrderExceptionWindow();
            dlg.Owner = this.Owner;
            // Closing or cancelling the dialog returns without refreshing.
            if (dlg.ShowDialog().GetValueOrDefault() == false)
                return;

            // The grid is reloaded only when the dialog reports through m_bDel_YN that it removed
            // exception entries, so those orders can reappear.
            if (dlg.m_bDel_YN == true)
            {
                RefreshSheet();
            }
        }

        private void txtCount_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the query button, and the key is marked handled so it goes no further.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);

                e.Handled = true;

                // If the query left m_dtTable null, focus returns to the count box so the user can
                // correct it.
                if (m_dtTable == null)
                    txtCount.Focus();
            }
        }

        private void txtCount_LostFocus(object sender, RoutedEventArgs e)
        {
            // The raw text is stored in the form settings under "자료제한수" with no numeric check.
            m_cfgForm.SetValue("자료제한수", ((TextBox)sender).Text);
        }

        private void txtOrderNo_LostFocus(object sender, RoutedEventArgs e)
        {
            // All hyphens are removed before the length check, so an entry is kept only when it is
            // empty or has exactly 15 other characters; for example, a 16-character entry with one
            // hyphen passes, but 14 digits are cleared.
            if(txtOrderNo.Text.Replace("-", "") != string.Empty && txtOrderNo.Text.Replace("-", "").Length != 15)
            {
                txtOrderNo.Text = "";
                txtOrderNo.Focus();
                System.Windows.MessageBox.Show("주문번호는 공란 또는 주문번호 15자리 또는 -기호 포함 16자리를 입력하세요.", Properties.Resources.Str01055);
            }
            
        }
        #endregion

        private void btnSaleRequest_Click(object sender, RoutedEventArgs e)
        {
            // Creating requests needs INPUT authority on SaleRequestManageUC; without it nothing
            // happens.
            if (GVar.Auth.CheckAuth("SaleRequestManageUC", AuthorityType.INPUT, false, true, true) == false)
                return;

            TransSaleRequest();
        }

        #region [출고요청(추가)처리..]

        private void TransSaleRequest()
        {
            // Error rows from an earlier run are discarded before validation.
            m_dtTable_Err.Clear();

            if (TransValidSaleRequest() == false)
                return;

            ///출고요청일자 지정창 띄우기
            ///이후
            ///선택된 주문자료들 출고요청 주문전환 시작
            ///예외건은 에러테이블에 추가, 정상건은 처리됨

            if (MsgBox.ShowYesNo("정말 선택한 주문자료를 [출고요청]처리하시겠습니까?\n\n이미 처리한 자료는 건너뜁니다.", "출고요청처리") == System.Windows.MessageBoxResult.No)
                return;

            ShopMallOrderToSaleDialog _dlg = new ShopMallOrderToSaleDialog(true, false, true);
            _dlg.Owner = Owner;
            // The order code of this screen is passed into the date dialog before it is shown.
            _dlg.m_iOcode = this.m_iOcode;

            if (_dlg.ShowDialog() != true)
                return;
            
            // The date picked here becomes dealdate on every sale_request row inserted in this
            // run.
            DateTime _destDate = _dlg.ResultDate;



            // The progress maximum is the number of selected rows, but Increase below runs only
            // for rows that pass the status check, so the bar may not reach the end.
            double iCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            
            int iSuccCount = 0;

            // iTotCnt counts only orders that reached TransSaleRequest_Main, so skipped and
            // already-requested orders are left out of the "처리대상" figure.
            int iTotCnt = 0;
            
            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, "출고요청 처리중...", iCount);

            // This builds cafe24Map, keyed by order_id, with one detail table per order. It
            // returns false when the mapping window is cancelled, when no selected row has items
            // or product numbers, or when no item anywhere maps to an ERP product; each case ends
            // with the same message.
            if (!GetCafe24TableValid_AllSelected(dataGrid1.SelectedItems, out var cafe24Map))
            {
                System.Windows.MessageBox.Show("매핑정보가 없습니다.", Properties.Resources.Str01055);
                dialog.Close();
                return;
            }
            
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    DataRow nRow = drv.Row;

                    // "N10", "N20", "N21", "N22", "N30", "N40", "N50"
                    HashSet<string> _allowSet = new HashSet<string> { "N10", "N20", "N21", "N22", "N30", "N40", "N50" };
                    // All detail tables are searched for the first item row of this order, and
                    // that single row's order_status decides eligibility for the whole order.
                    DataRow row = cafe24Map.Values.SelectMany(dt => dt.AsEnumerable()).FirstOrDefault(r => r.Field<string>("order_id") == nRow["order_id"].ToString());
                    // An order proceeds only if its status code is one of the seven allowed codes
                    // and it has a detail table; for example, an order whose first item maps to
                    // "E40" or to an empty code is skipped with no error row and no progress step.
                    if (row != null && _allowSet.Contains(row["order_status"].ToString()) && cafe24Map.TryGetValue(nRow["order_id"].ToString(), out var _dtCafe24Table))
                    {
                        // GetRequestInfo checks the database rather than the grid, so an order
                        // already requested by another screen or session is caught too.
                        DataRow existingRequest = GetRequestInfo(nRow, _dtCafe24Table);
                        if (existingRequest == null)
                        {
                            iTotCnt++;
                            if (TransSaleRequest_Main(nRow, _destDate, _dtCafe24Table))
                            {
                                iSuccCount++;
                            }
                        }
                        else
                        {
                            // For an order that already has a request, the grid row is linked to
                            // the existing request code and marked "처리". AcceptChanges keeps the
                            // row from counting as an unsaved edit.
                            SetErrDataTable(nRow, "주문번호: [" + nRow["order_id"].ToString() + "] 이미 출고요청된 주문입니다.");

                            nRow["request_midx"] = existingRequest["code"];
                            nRow["request_trans"] = "처리";
                            nRow.AcceptChanges();
                        }
                        dialog.Increase();
                    }
                }
            }
            
            dialog.Close();
            
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                    ShowErrDataTable("※ 처리대상 " + iTotCnt + "건 중 " + iSuccCount + "건 성공");
                else
                    FloatMsg.Show("※ 처리대상 " + iTotCnt + "건 중 " + iSuccCount + "건 성공", this);
            }
            else
                FloatMsg.Show("※ 처리대상 " + iTotCnt + "건 중 " + iSuccCount + "건 성공", this);

            // Focus returns to the grid whatever the outcome.
            dataGrid1.Focus();
        }

        /// <summary>
        /// 출고요청 처리전 유효성 점검
        /// </summary>
        /// <returns>
        /// false => 처리종료
        /// true => 
        /// </returns>
        private bool TransValidSaleRequest()
        {
            int iCount = 0;

            // m_dtTable is null until a query has loaded orders.
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("[출고요청] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }



            //출고요청 된것만 처리 또는 새로 처리할 리스트 존재 유무 판단필요
            iCount = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    // Only rows with an empty request_midx count as new work; if every selected
                    // row already has a request, the process stops here.
                    if(drv.Row["request_midx"].ToString() == "")
                        iCount++;
                }
            }

            if (iCount == 0)
            {
                System.Windows.MessageBox.Show("[출고요청]처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }



            return true;
        }

        /// <summary>
        /// 선택된 리스트를 출고요청
        /// </summary>
        /// <returns>중락</returns>
        private bool TransSaleRequest_Main(System.Data.DataRow _nRow, DateTime _destDate, DataTable _dtCafe24Table)
        {
            int iReturn = 0;

            DataRow cust = null;
            // With no ccode on the grid row, the customer is looked up through GetCafe24_Cust;
            // with a ccode, it comes from GetCafe24_LinkCust.
            if(_nRow["ccode"].ToString() == string.Empty)
            {
                cust = GetCafe24_Cust(_nRow, false);
            }
            else
            {
                cust = GetCafe24_LinkCust(_nRow);
            }

            // Without a customer, no item of the order is inserted and one error row is recorded.
            if (cust == null)
            {
                SetErrDataTable(_nRow, "주문자: [" + _nRow["orderName"].ToString() + "]에 대한 거래처정보를 가져오지 못했습니다.");
                return false;
            }

            // An empty detail table returns false without an error row.
            if (_dtCafe24Table.Rows.Count <= 0)
                return false;

            TableBase _WorkTable = new DbObject.SaleRequestTable(GVar.Db);
            // The work table starts empty with the sale_request schema, and each item becomes one
            // new row in it.
            DataTable _dtWork = GVar.Db.GetEmptyDataTable(_WorkTable.TableName);

            // request_midx and request_trans are added if the schema lacks them.
            if (!_dtWork.Columns.Contains("request_midx"))
                _dtWork.Columns.Add("request_midx", typeof(int));
            
            if (!_dtWork.Columns.Contains("request_trans"))
                _dtWork.Columns.Add("request_trans", typeof(string));

            // group_no(주문번호 order_id)기준으로 group by 해도 됨(DB에서)
            for (var i = 0; i < _dtCafe24Table.Rows.Count; i++)
            {
                DataRow _cRow = _dtCafe24Table.Rows[i];

                // Items with no mapped ERP product code are skipped without an error row.
                if(_cRow["detail_pcode"].ToString() != "")
                {
                    DataRow _wRow = _WorkTable.GetNewRow(_dtWork);

                    // shop_type 0 is the same value that GetRequestInfo and SaleRequestDel filter
                    // on.
                    _wRow["shop_type"] = 0; // 0: 카페24
                    _wRow["shop_key"] = _nRow["cafe24_key"].ToString();

                    // order_no is the per-item code that GetRequestInfo matches on. group_no is
                    // the whole order id that SaleRequestDel matches on. So one order with three
                    // items makes three rows sharing a group_no.
                    _wRow["order_no"] = _cRow["order_item_code"].ToString();
                    _wRow["group_no"] = _nRow["order_id"].ToString();

                    _wRow["dealdate"] = _destDate;
                    // confdate starts empty for each new request.
                    _wRow["confdate"] = DBNull.Value;

                    _wRow["ccode"] = cust["code"].ToString();

                    _wRow["pcode"] = _cRow["detail_pcode"].ToString();
                    _wRow["remarks"] = string.Format("카페24에서 넘어온 자료[{0}]", _nRow["order_id"].ToString()); ;
                    _wRow["qty"] = _cRow["quantity"].ToString();

                    // New requests start at status 0, the only status SaleRequestDel will delete.
                    _wRow["status"] = 0;


                    _wRow["order_name"] = _nRow["orderName"].ToString();// 주문자명
                    _wRow["order_tel"] = _nRow["orderPhone"].ToString();// 주문자전화
                    _wRow["order_hp"] = _nRow["orderCellphone"].ToString();// 주문자핸드폰
                    _wRow["receiver_name"] = _nRow["receiverName"].ToString();// 수취인
                    _wRow["receiver_tel"] = _nRow["receiverPhone"].ToString();// 수취인전화
                    _wRow["receiver_hp"] = _nRow["receiverCellPhone"].ToString();// 수취인핸드폰

                    // A row that fails validation is recorded as an error, and the loop goes on
                    // with the order's other items.
                    if(_WorkTable.IsValidInput(SaveMode.ADDNEW, _wRow) == false)
                    {
                        if (_WorkTable.LastInvalidErrMessage != string.Empty)
                            SetErrDataTable(_nRow, "주문번호 : [" + _nRow["order_id"].ToString() + "] 출고요청 등록시 유효성점검실패[" + _WorkTable.LastInvalidErrMessage + "]");
                        else
                            SetErrDataTable(_nRow, "주문번호 : [" + _nRow["order_id"].ToString() + "] 출고요청 등록시 유효성점검실패");
                    }
                    else
                    {
                        int iCode = -1;

                        // The new row's code is read back only after InsertRow reports success;
                        // otherwise iCode stays -1 and the item is not counted.
                        if (_WorkTable.InsertRow(_wRow, true))
                            iCode = (int)_wRow["code"];

                        if (iCode > 0)
                        {
                            iReturn++;

                            // Each successful item overwrites the grid link, so after items
                            // inserted as 101, 102 and 103, request_midx shows 103.
                            _nRow["request_midx"] = iCode;
                            _nRow["request_trans"] = "처리";
                            _nRow.AcceptChanges();
                        }
                    }
                }
            }

            // Partial success counts as success: one inserted item out of three returns true.
            return iReturn > 0;
        }
        #endregion

        /// <summary>
        /// 출고요청처리여부 콤보 선택 변경
        /// </summary>
        private void cmbSaleRequest_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed item, such as the first selection, neither saves the
            // setting nor reruns the query.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("출고요청처리여부", cmbSaleRequest.SelectedIndex.ToString());

            // Raising the Click event reruns the query with the new filter.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private DataRow GetRequestInfo(DataRow _nRow, DataTable _dtCafe24Table)
        {
            // Empty and repeated order_item_code values are dropped before the IN list is built.
            List<string> _orderItemCodes = _dtCafe24Table.AsEnumerable().Select(r => r["order_item_code"].ToString()).Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
            // With no item codes there is nothing to match, so the order is treated as not yet
            // requested.
            if (_orderItemCodes.Count == 0)
                return null;

            // order_no는 "order_item_code" 기준으로 확인
            string strOrderNos = string.Join(",", _orderItemCodes.Select(code => "'" + EscapeSql(code) + "'"));
            string strQry = string.Empty;
            strQry = "SELECT code, order_no, status";
            strQry += " FROM sale_request";
            strQry += " WHERE shop_type = 0";
            // Each item code is a quoted, escaped literal, for example ('A1','A2').
            strQry += string.Format(" AND order_no IN ({0})", strOrderNos);

            DataTable dtRequestInfo = GVar.Db.GetDataTable(strQry, true, false);

            if (dtRequestInfo != null && dtRequestInfo.Rows.Count > 0)
            {
                // Any one matching item marks the whole order as already requested; only the first
                // returned row's code is used.
                return dtRequestInfo.Rows[0];
            }

            return null; 
        }

        #region [출고요청 삭제 처리..]

        /// <summary>
        /// 출고요청 주문자료 내역 삭제
        /// </summary>
        private void btnSaleRequestDel_Click(object sender, RoutedEventArgs e)
        {
            SaleRequestDel();
        }


        /// <summary>
        /// 출고요청테이블을 삭제처리함
        /// </summary>
        /// <returns></returns>
        private void SaleRequestDel()
        {
            // Earlier error rows are cleared so the final window shows only this run's failures.
            m_dtTable_Err.Clear();

            if (SaleRequestDelValid() == false)
                return;

            if (MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [출고요청]자료를\n삭제 하시겠습니까?\n\n[출고요청]상태가 아닌 자료는 건너뜁니다.", "출고요청삭제") == System.Windows.MessageBoxResult.No)
                return;

            // The progress maximum is the selected count, but Increase below is called once after
            // all groups are done.
            double iCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());

            int nDeletedRow = 0;
            int nValidSaleRequest = 0;

            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, "출고요청자료 삭제중...", iCount);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                List<string> validOrderIds = new List<string>();
                Dictionary<string, DataRow> orderRowMap = new Dictionary<string, DataRow>();

                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    DataRow dr = drv.Row;
                    // Only rows whose request_midx converts to a positive number take part. If two
                    // selected rows share an order_id, the list holds that id twice and the map
                    // keeps the later row.
                    if (GMod.ConvertToInt(dr["request_midx"]) > 0)
                    {
                        string orderId = dr["order_id"].ToString();
                        validOrderIds.Add(orderId);
                        orderRowMap[orderId] = dr;
                    }
                }

                if (validOrderIds.Count > 0)
                {
                    // nValidSaleRequest is the target count compared with nDeletedRow at the end.
                    nValidSaleRequest = validOrderIds.Count;

                    // 주문번호들(group_no)로 한 번에 조회
                    string strIds = string.Join(",", validOrderIds.Select(id => "'" + EscapeSql(id) + "'"));

                    string strQuery = string.Empty;
                    strQuery += "SELECT group_no AS order_id, status ";
                    strQuery += "FROM sale_request ";
                    // Requests are looked up by group_no, which holds the order id set by
                    // TransSaleRequest_Main.
                    strQuery += "WHERE group_no IN (" + strIds + ")";

                    DataTable dt = GVar.Db.GetDataTable(strQuery, true, false);

                    // 상태가 0이 아닌 주문자료 건너뜀
                    HashSet<string> invalidOrders = new HashSet<string>(
                        dt.AsEnumerable()
                          .Where(r => GMod.ConvertToInt(r["status"]) != 0)
                          .Select(r => r["order_id"].ToString())
                    );

                    // 유효한 삭제대상 추출
                    var deletableOrderIds = validOrderIds.Where(id => !invalidOrders.Contains(id)).ToList();
                    
                    // 에러 리스트 채우기
                    foreach (var invalidOrderId in invalidOrders)
                    {
                        // The query only asked for ids taken from orderRowMap, so every returned
                        // id has a map entry.
                        DataRow dr = orderRowMap[invalidOrderId];
                        SetErrDataTable(dr, "주문번호: [" + invalidOrderId + "] 출고요청 상태가 아닙니다.");
                    }

                    long lShopKey;
                    // Deletable orders are grouped by their own shop key, and each group is deleted
                    // with that key.
                    foreach (var shopGroup in deletableOrderIds.GroupBy(id => orderRowMap[id]["cafe24_key"].ToString()))
                    {
                        // A group whose shop key is not a number is skipped without an error row;
                        // nDeletedRow then falls short and the summary goes to the error window.
                        if (!long.TryParse(shopGroup.Key, out lShopKey))
                            continue;

                        string strIn = string.Join(",", shopGroup.Select(id => "'" + EscapeSql(id) + "'"));

                        strQuery = "DELETE FROM sale_request ";
                        strQuery += "WHERE group_no IN (" + strIn + ") ";
                        // Filtering on shop_key and shop_type limits the delete to requests from
                        // this Cafe24 shop.
                        strQuery += string.Format("AND shop_key = {0} ", lShopKey);
                        strQuery += "AND shop_type = 0";

                        // Any affected row counts every order of that shop group as deleted; the
                        // grid rows are not re-read from the database.
                        if (GVar.Db.ExecuteNonQuerySilent(strQuery) > 0)
                        {
                            foreach (var orderId in shopGroup)
                            {
                                DataRow dr = orderRowMap[orderId];

                                // An empty request_midx is what both validity checks read as "no
                                // request", so the row can be requested again.
                                dr["request_midx"] = ""; // 출고요청번호 삭제
                                dr["request_trans"] = "미처리";

                                nDeletedRow++;
                            }
                        }
                    }

                    // Progress advances once for the whole batch, not per order.
                    dialog.Increase();
                }
            }

            dialog.Close();

            // The plain message appears only when every valid order was deleted; for example, 5
            // valid and 4 deleted opens the error window.
            if(nValidSaleRequest == nDeletedRow)
            {
                FloatMsg.Show("※ 처리대상 " + nValidSaleRequest.ToString() + "건 중 " + nDeletedRow.ToString() + "건 성공", this);
                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + nValidSaleRequest.ToString() + "건 중 " + nDeletedRow.ToString() + "건 성공");
            }
            
        }

        /// <summary>
        /// 출고요청지우기 유효성 점검
        /// </summary>
        /// <returns>
        /// false => 처리종료
        /// true => 
        /// </returns>
        private bool SaleRequestDelValid()
        {
            int iCount = 0;

            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("삭제할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);

                return false;
            }

            iCount = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    // Only rows that already link to a request count; with none, there is nothing
                    // to delete.
                    if (drv.Row["request_midx"].ToString() != "")
                        iCount++;
                }
            }

            if (iCount == 0)
            {
                System.Windows.MessageBox.Show("[출고요청]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }



            return true;
        }
        #endregion
        private bool GetCafe24TableValid_AllSelected(IList selectedRows, out Dictionary<string, DataTable> resultMap)
        {
            // The map is created before any early return, so the out value is never null.
            resultMap = new Dictionary<string, DataTable>();
            bool bFalg = false;

            // 무결성 점검
            var dtMap = OrderProdMapingCheck().DefaultView.ToTable(true);
            if (dtMap.Rows.Count > 0)
            {
                Cafe24MappingWindow dlg = new Cafe24MappingWindow();
                dlg.Owner = this.Owner;
                dlg.m_dtTable = dtMap;
                if (dlg.ShowDialog().GetValueOrDefault() == false)
                    return false;
            }


            List<OrderItemInfo> orderItemDict = new List<OrderItemInfo>();
            // 주문번호(order_id) 기준으로 카페24 데이터 수집
            foreach (DataRowView drv in selectedRows)
            {
                DataRow parentRow = drv.Row;
                // The items cell must hold a JToken array; anything else reads as null and adds no
                // items for that order.
                JToken[] items = parentRow["items"] as JToken[];
                if (items != null)
                {
                    foreach (JToken item in items)
                    {
                        orderItemDict.Add(new OrderItemInfo(parentRow["order_id"].ToString(), item, parentRow));
                    }
                }
            }

            // With no items in any selected row, false is returned and the map stays empty.
            if (orderItemDict.Count == 0)
                return false;

            // ERP상품 매핑 정보 가져오기 (미리 조회)
            List<string> listProductNo = orderItemDict
                                         .Select(x => x.Item["product_no"]?.ToString())
                                         .Where(s => !string.IsNullOrEmpty(s))
                                         .Distinct()
                                         .ToList();
            if (listProductNo.Count == 0)
                return false;

            // Product numbers are gathered first so that one query loads every cafe24_prod
            // mapping.
            string inProductNos = string.Join(",", listProductNo.Select(p => $"'{EscapeSql(p)}'"));
            string query = "SELECT a.product_no, a.product_code, a.option_code, "
                         + "b.code, b.code1, b.name, b.norm, b.tax_yn, b.cafe24_code, "
                         + "b.code2, b.packqty, b.bowlpackqty, b.hidden "
                         + "FROM cafe24_prod AS a "
                         + "INNER JOIN product_m AS b ON a.pcode = b.code "
                         + "WHERE a.product_no IN (" + inProductNos + ")";
            // Rows with hidden = 1 still load here and are rejected when matched below.
            DataTable prodMapping = GVar.Db.GetDataTable(query, true, false);

            // 각 주문자료(order_id)별로 주문상세 데이터셋 생성
            foreach (var group in orderItemDict.GroupBy(x => x.OrderId))
            {
                // Copy gives each order its own table built from the shared empty schema, so rows
                // are never added to the template.
                DataTable detailTable = m_modCafe24.GetCafe24OrderDetailSerchEmptyTable().Copy();
                foreach (var x in group)
                {
                    JToken item = x.Item;
                    DataRow parentRow = x.ParentRow;
                    DataRow newRow = detailTable.NewRow();
                    newRow["order_id"] = parentRow["order_id"].ToString();
                    newRow["shop_no"] = parentRow["shop_no"].ToString();
                    newRow["order_date"] = parentRow["order_date"];
                    newRow["payment_date"] = parentRow["payment_date"];
                    newRow["billing_name"] = parentRow["billing_name"].ToString();
                    newRow["payment_method_name"] = parentRow["payment_method_name"].ToString();
                    newRow["order_item_code"] = item["order_item_code"]?.ToString() ?? string.Empty;
                    newRow["product_no"] = item["product_no"]?.ToString() ?? string.Empty;
                    newRow["product_code"] = item["product_code"]?.ToString() ?? string.Empty;
                    newRow["product_name"] = item["product_name"]?.ToString() ?? string.Empty;
                    newRow["custom_product_code"] = item["custom_product_code"]?.ToString() ?? string.Empty;
                    newRow["custom_variant_code"] = item["custom_variant_code"]?.ToString() ?? string.Empty;
                    // A missing quantity becomes 0.
                    newRow["quantity"] = item["quantity"] != null ? Convert.ToDouble(item["quantity"]) : 0;
                    string statusText = item["status_text"]?.ToString() ?? string.Empty;
                    // The Korean status text becomes a code such as N10; text not in the switch
                    // gives an empty code.
                    newRow["order_status"] = MapStatusTextToCode(statusText);

                    // ERP매핑 시도 - 우선적으로 cafe24_prod 데이터로 매핑
                    DataRow erpMapping = prodMapping.AsEnumerable().FirstOrDefault(r =>
                        r["product_no"].ToString() == newRow["product_no"].ToString() &&
                        (string.IsNullOrEmpty(newRow["custom_variant_code"].ToString()) ||
                         r["option_code"].ToString() == newRow["custom_variant_code"].ToString())
                    );
                    // A hidden ERP product counts as unmapped and falls through to the name-based
                    // lookup.
                    if (erpMapping != null && GMod.ConvertToInt(erpMapping["hidden"]) != 1)
                    {
                        newRow["detail_pcode"] = erpMapping["code"].ToString();
                        newRow["detail_pname"] = erpMapping["name"].ToString();
                        newRow["detail_pnorm"] = erpMapping["norm"].ToString();
                        newRow["detail_tax_type"] = erpMapping["tax_yn"].ToString();
                        newRow["packqty"] = erpMapping["packqty"].ToString();
                        newRow["bowlpackqty"] = erpMapping["bowlpackqty"].ToString();
                        bFalg = true;
                    }
                    else
                    {
                        // cafe24_prod_sync 매핑 시도 - 상품명, 옵션명으로 조회
                        string productName = item["product_name"]?.ToString() ?? string.Empty;
                        string optionName = item["option_value"]?.ToString() ?? string.Empty;
                        // This fallback runs one query per unmatched item and matches
                        // cafe24_prod_sync on exact product name and option_value.
                        string queryname = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.cafe24_code, "
                                 + "b.code2, b.packqty, b.bowlpackqty, b.hidden ";
                        queryname += "FROM cafe24_prod_sync AS a ";
                        queryname += "INNER JOIN product_m AS b ON a.pcode = b.code ";
                        queryname += "WHERE a.prodname = '" + EscapeSql(productName) + "' ";
                        queryname += "AND a.optionname = '" + EscapeSql(optionName) + "'";
                        DataTable dt2 = GVar.Db.GetDataTable(queryname, true, false);
                        DataRow erpMapping2 = dt2.AsEnumerable().FirstOrDefault();
                        // If both lookups fail, detail_pcode is left unset, so
                        // TransSaleRequest_Main skips the item.
                        if (erpMapping2 != null && GMod.ConvertToInt(erpMapping2["hidden"]) != 1)
                        {
                            newRow["detail_pcode"] = erpMapping2["code"].ToString();
                            newRow["detail_pname"] = erpMapping2["name"].ToString();
                            newRow["detail_pnorm"] = erpMapping2["norm"].ToString();
                            newRow["detail_tax_type"] = erpMapping2["tax_yn"].ToString();
                            newRow["packqty"] = erpMapping2["packqty"].ToString();
                            newRow["bowlpackqty"] = erpMapping2["bowlpackqty"].ToString();
                            bFalg = true;
                        }
                    }

                    // 중복제거: 이미 추가된 주문상품(order_item_code 기준)인지 확인
                    bool isDuplicate = detailTable.AsEnumerable().Any(r =>
                        r["order_item_code"].ToString() == newRow["order_item_code"].ToString());
                    if (!isDuplicate)
                        detailTable.Rows.Add(newRow);
                }
                // The key is the order_id, which TransSaleRequest uses to find each grid row's
                // detail table.
                resultMap[group.Key] = detailTable;
            }

            // One mapped item in any order makes the result true, even if every other item is
            // unmapped.
            return bFalg;
        }

        // 상태문구 → EC 주문상태 코드 변환
        private string MapStatusTextToCode(string statusText)
        {
            // Only "교환완료" maps outside the N-series; it becomes E40, which TransSaleRequest does
            // not allow.
            switch (statusText)
            {
                case "상품준비중": return "N10";
                case "배송준비중": return "N20";
                case "배송대기": return "N21";
                case "배송보류": return "N22";
                case "배송중": return "N30";
                case "배송완료": return "N40";
                case "구매확정": return "N50";
                case "교환완료": return "E40";
                default: return string.Empty;
            }
        }

        // SQL 문자열 리터럴용 이스케이프
        private static string EscapeSql(string value)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(value))
                return value;

            // Backslashes are doubled and single quotes are doubled, so O'Brien becomes O''Brien
            // and a\b becomes a\\b inside a quoted literal.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
