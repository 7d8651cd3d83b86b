/*
 * Handles the order-to-shipment-request side of the PlayAuto order screen. It turns an order row
 * into a pending sale_request record, deletes the pending requests linked to selected grid rows,
 * and records selected unprocessed orders in playauto20_exception. Per-row failures are collected
 * in the shared m_dtTable_Err through SetErrDataTable. Each batch action clears that table first
 * and ends by showing either a floating summary or the error table. The grid rows are updated in
 * place: request_midx and request_trans are written back after an insert or delete, so the grid
 * reflects the result without a full reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Web;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Core;

using System.Data;
using MjLib;
using MjLib.DB;

using MjWpfControls;
using J3Main.DbObject;

using MjWpfForms;
namespace J3Main
{
    /// <summary>
    /// PlayAuto20OrderManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PlayAuto20OrderManageUC : MdiChildCommon
    {
        // ── Date filter types ──
        private static readonly string[] DATE_TYPE_API =
          new string[] { "wdate", "mdate", "ord_time", "pay_time", "ord_status_mdate", "ship_plan_date",
                    "ord_confirm_time", "out_order_time", "out_time", "invoice_send_time" };
        /// <summary>
        /// Parallel to DATE_TYPE_API by index. A null entry (positions 1 and 4, mdate and
        /// ord_status_mdate) means that API date type has no matching local column.
        /// </summary>
        private static readonly string[] DATE_TYPE_COL =
          new string[] { "wdate", null, "ord_time", "pay_time", null, "ship_plan_date",
                    "ord_confirm_time", "out_order_time", "out_time", "invoice_send_time" };
        /// <summary>
        /// Indices into the two date-type arrays that skip positions 1 and 4, exactly the ones
        /// whose column name is null. For example, entry 1 maps to index 2, which is "ord_time" in
        /// both arrays.
        /// </summary>
        private static readonly int[] DATE_TYPE2_MAP = new int[] { 0, 2, 3, 5, 6, 7, 8, 9 };

        private class DateFilter
        {
            public string Field;
            public string From;
            public string To;
        }

        private class OrderPostOption
        {
            public string Sdate;
            public string Edate;
            public DateTime Date1;
            public DateTime Date2;
            public int SaleRequestIdx;
            public int TransIdx;
            public DateFilter Filter;
        }

        /// <summary>
        /// Every collection compares keys ordinal and case-insensitively, so "Uniq" and "uniq"
        /// address the same entry.
        /// </summary>
        private class OrderPostCtx
        {
            public HashSet<string> Exception = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, object> Sale = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, object> Ord = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, object> Request = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Escapes a value for a quoted string literal in the concatenated SQL in this file.
        /// Backslashes are doubled and single quotes doubled, so O'Neil\ becomes O''Neil\\. Null
        /// becomes an empty string, giving ''.
        /// </summary>
        private static string SqlEscape(object _value)
        {
            if (_value == null)
                return string.Empty;
            return _value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Creates one pending sale_request for an order row dated _destDate. Returns true only
        /// when the insert yields a positive code. Every earlier exit returns false; only the
        /// customer-lookup and validation failures also add a row to the error table.
        /// </summary>
        private bool TransSaleRequest_Main(DataRow _nRow, DateTime _destDate)
        {
            // With mapping type "1", unmapped customers are offered in a dialog first. Closing it
            // without confirming aborts the whole transfer before any lookup.
            if (m_cfgForm.GetValue("플레이오토20_거래처매핑타입", "0") == "1")
            {
                DataTable dtMapInfo = OrderCustMapingCheck().DefaultView.ToTable(true);
                if (dtMapInfo.Rows.Count > 0)
                {
                    PlayAuto20CustMappingWindow custMapWin = new PlayAuto20CustMappingWindow
                    {
                        Owner = this.Owner,
                        m_dtTable = dtMapInfo,
                        m_PlayAutoKey = this.m_PlayAutoKey
                    };

                    if (custMapWin.ShowDialog() != true)
                        return false;
                }
            }
            
            // The same mapping-type setting selects how the customer is resolved. A null result
            // means no ccode can be filled, so the row is logged and skipped.
            DataRow dtRow = GetCustMappingInfo(_nRow, m_cfgForm.GetValue("플레이오토20_거래처매핑타입", "0"));
            if (dtRow == null)
            {
                SetErrDataTable(_nRow, "주문자: [" + _nRow["order_name"].ToString() + "]에 대한 거래처정보를 가져오지 못했습니다.");
                return false;
            }

            DataTable dtTable;
            // GetPlayAutoTableValid supplies the detail rows. The first row's detail_pcode becomes
            // the request's product code, so an empty table or empty code stops here.
            if (!GetPlayAutoTableValid(_nRow, out dtTable))
                return false;
            dtTable.DefaultView.Sort = "bundle_no, shop_sale_name, shop_opt_name";
            if (dtTable.Rows.Count <= 0)
                return false;
            
            DataRow dtTableRow = dtTable.Rows[0];
            if (dtTableRow["detail_pcode"].ToString() == "")
                return false;

            // sale_request insert
            DataRow nNewRow = null;
            TableBase dbTable = new SaleRequestTable(GVar.Db);
            DataTable nDt = GVar.Db.GetEmptyDataTable(dbTable.TableName);
            // The empty table gets these two columns when its schema lacks them, so the new row
            // can carry them.
            if (!nDt.Columns.Contains("request_midx")) nDt.Columns.Add("request_midx", typeof(int));
            if (!nDt.Columns.Contains("request_trans")) nDt.Columns.Add("request_trans", typeof(string));
            nNewRow = dbTable.GetNewRow(nDt);

            nNewRow["shop_type"] = 1;
            nNewRow["shop_key"] = this.m_PlayAutoKey;
            nNewRow["order_no"] = _nRow["uniq"].ToString();
            nNewRow["group_no"] = _nRow["bundle_no"].ToString();    
            nNewRow["dealdate"] = _destDate;
            nNewRow["ccode"] = dtRow["ccode"].ToString();
            nNewRow["pcode"] = dtTableRow["detail_pcode"].ToString();
            nNewRow["remarks"] = string.Format("플레이오토에서 넘어온 자료[{0}]", _nRow["shop_ord_no"].ToString());   
            nNewRow["order_name"] = _nRow["order_name"].ToString();
            nNewRow["order_tel"] = _nRow["order_tel"].ToString();
            nNewRow["order_hp"] = _nRow["order_htel"].ToString();
            nNewRow["receiver_name"] = _nRow["to_name"].ToString();
            nNewRow["receiver_tel"] = _nRow["to_tel"].ToString();
            nNewRow["receiver_hp"] = _nRow["to_htel"].ToString();

            //수량 체크
            int _stockGubun = GMod.ConvertToInt(m_configDB.GetValue("플레이오토20_주문매출처리기준수량", "0"));

            if(_stockGubun == 0)
                nNewRow["qty"] = GMod.ConvertToDouble(_nRow["sale_cnt"].ToString());
            else
                nNewRow["qty"] = GMod.ConvertToDouble(_nRow["sale_cnt"].ToString()) * GMod.ConvertToDouble(_nRow["pack_unit"].ToString());
            
            nNewRow["status"] = 0;
            // When validation fails, the table's own message is included in the logged error if it
            // supplied one.
            if (!dbTable.IsValidInput(SaveMode.ADDNEW, nNewRow))
            {
                if (dbTable.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 대기매출등록시 유효성점검실패[" + dbTable.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 대기매출등록시 유효성점검실패");
                return false;
            }

            int nRequestIDX = -1;
            // The insert is expected to fill nNewRow["code"]. Only a positive code is treated as a
            // created request.
            if (dbTable.InsertRow(nNewRow, true))
                nRequestIDX = (int)nNewRow["code"];
            if (nRequestIDX > 0)
            {
                // The order row is linked to the new request and marked as processed.
                // AcceptChanges keeps these display-only edits from leaving the row in a modified
                // state.
                _nRow["request_midx"] = nRequestIDX;
                _nRow["request_trans"] = "처리";
                _nRow.AcceptChanges();
                return true;
            }
            return false;
        }
        private void cmbSaleRequest_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means no previous selection was replaced, e.g. the initial
            // assignment, so no save or requery happens.
            if (e.RemovedItems.Count == 0)
                return;

            // The chosen index is persisted, then the query is re-run by raising the query
            // button's Click event.
            m_cfgForm.SetValue("출고요청처리여부", cmbSaleRequest.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// Looks up the sale_request for an order by its uniq with shop_type 1. A row comes back
        /// only when exactly one match exists; no match, several matches or a failed query all give
        /// null.
        /// </summary>
        private DataRow GetRequestInfo(DataRow _nSLRow)
        {
            string nSql = string.Empty;
            DataTable nDt = null;
            DataRow nRow = null;

            nSql = "SELECT code, order_no, status";
            nSql += " FROM sale_request";
            nSql += " WHERE shop_type = 1";
            nSql += string.Format(" AND order_no ='{0}'", SqlEscape(_nSLRow["uniq"]));

            nDt = GVar.Db.GetDataTable(nSql, true, false);
            if (nDt == null)
                return nRow;

            if (nDt.Rows.Count == 1)
            {
                nRow = nDt.Rows[0];
            }


            return nRow;
        }
        private void btnSaleRequestDel_Click(object sender, RoutedEventArgs e)
        {
            SaleRequestDel();
        }
        /// <summary>
        /// Deletes the linked requests of the selected rows after validation and a Yes/No
        /// confirmation. Only requests still at status 0 are removed; others are logged as not
        /// being in request state.
        /// </summary>
        private void SaleRequestDel()
        {
            m_dtTable_Err.Clear();

            if (!SaleRequestDelValid())
                return;
            if (MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [출고요청]자료를\n삭제 하시겠습니까?"
                + "\n\n[출고요청]상태가 아닌 자료는 건너뜁니다.", "출고요청삭제") == MessageBoxResult.No)
                return;

            double nTot = Double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int nOK = 0;
            int nProcCnt = 0;

            ProgressDialog nDlg = new ProgressDialog();
            nDlg.Show(this.Owner, "출고요청자료 삭제중...", nTot);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                TableBase dtSaleONWDao = new SaleRequestTable(GVar.Db);
                foreach (object nObj in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)nObj).Row;

                    // Rows without a positive request_midx are neither counted nor shown as
                    // progress. For example, with 5 selected rows and 3 linked, the total is 3.
                    if (GMod.ConvertToInt(nRow["request_midx"]) > 0)
                    {
                        nDlg.Increase();
                        nProcCnt += 1;

                        // The request row is re-read from the database, so a status changed
                        // elsewhere since the grid was loaded is respected.
                        if (GMod.ConvertToInt(dtSaleONWDao.GetDataRow(nRow["request_midx"].ToString())["status"]) == 0)
                        {
                            if (dtSaleONWDao.DeleteRow(nRow["request_midx"].ToString(), false))
                            {
                                // On a successful delete the grid row is unlinked and shown as
                                // unprocessed. A failed DeleteRow still counts toward nProcCnt but
                                // adds no error row.
                                nRow["request_midx"] = "";
                                nRow["request_trans"] = "미처리";
                                nOK += 1;
                            }
                        }
                        else
                        {
                            SetErrDataTable(nRow, "출고요청 상태가 아닙니다.");
                        }
                    }
                }
            }
            nDlg.Close();

            // Any shortfall, e.g. "3건 중 2건", switches from the floating message to the error
            // table.
            if (nProcCnt == nOK)
            {
                FloatMsg.Show("※ 처리대상 " + nProcCnt.ToString() + "건 중 " + nOK.ToString() + "건 성공", this);
                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + nProcCnt.ToString() + "건 중 " + nOK.ToString() + "건 성공");
            }
        }
        /// <summary>
        /// Allows deletion only with a loaded result, a selection, and at least one selected row
        /// whose request_midx is non-empty.
        /// </summary>
        private bool SaleRequestDelValid()
        {
            int nCnt = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            nCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object nObj in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)nObj).Row;

                    if (nRow["request_midx"].ToString() != "")
                        nCnt += 1;
                }
            }
            if (nCnt == 0)
            {
                MessageBox.Show("[출고요청]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Records each selected order with neither an order (ord_midx) nor a sale (sale_midx) link
        /// as an exception. Rows already processed, rows with an unparsable ord_time and rows whose
        /// insert fails are logged instead.
        /// </summary>
        private void btnException_Click(object sender, RoutedEventArgs e)
        {
            int nProcCnt = 0;
            int nOK = 0;
            double nTot = Double.Parse(dataGrid1.SelectedItems.Count.ToString());

            ProgressDialog nDlg = new ProgressDialog();
            nDlg.Show(this.Owner, "주문 처리제외중...", nTot);

            m_dtTable_Err.Clear();
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (object nObj in dataGrid1.SelectedItems)
                {
                    DataRow nRow = ((DataRowView)nObj).Row;
                    
                    nDlg.Increase();
                    nProcCnt += 1;

                    if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == "")
                    {
                        string nDate = string.Empty;
                        DateTime dtDate;
                        // ord_time must parse as a date. It is passed on as yyyy-MM-dd, e.g. an
                        // order time of 2:30 PM on the 5th of March 2024 becomes "2024-03-05".
                        if (DateTime.TryParse(nRow["ord_time"]?.ToString(), out dtDate))
                        {
                            nDate = dtDate.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            SetErrDataTable(nRow, "주문 예외처리에 실패했습니다!");
                            continue;
                        }

                        if (PlayAuto20_Exception(nRow["uniq"].ToString(), nRow["shop_ord_no"].ToString(), nDate))
                        {
                            nOK += 1;
                        }
                        else
                        {
                            SetErrDataTable(nRow, "주문 예외처리에 실패했습니다!");
                        }
                    }
                    else
                    {
                        SetErrDataTable(nRow, "이미 주문/매출 처리된 주문자료는 예외처리 할 수 없습니다.");
                    }
                }
            }
            nDlg.Close();

            // Errors decide how the summary is shown: the error table if any row failed, otherwise
            // a floating message.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                    ShowErrDataTable("※ 처리대상 " + nProcCnt.ToString() + "건 중 " + nOK.ToString() + "건 성공");
                else
                    FloatMsg.Show("※ 처리대상 " + nProcCnt.ToString() + "건 중 " + nOK.ToString() + "건 성공", this);
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + nProcCnt.ToString() + "건 중 " + nOK.ToString() + "건 성공", this);
            }

            // The sheet is reloaded only when at least one exception was stored, so excluded
            // orders can drop out of the list.
            if(nOK > 0)
                RefreshSheet();
        }
        /// <summary>
        /// Inserts one exception row with the current time and the logged-in user's code. The key
        /// and user code are inserted unquoted as numbers. Success means the silent execute
        /// reported at least one affected row.
        /// </summary>
        private bool PlayAuto20_Exception(string uniq, string _ord_no, string _ord_date)
        {
            string query = "";

            query += "INSERT INTO playauto20_exception (pt_kcode, uniq, ord_no, ord_date, data_created, data_creator)";
            query += " VALUES (" + m_PlayAutoKey.ToString();
            query += " , '" + SqlEscape(uniq) + "'";
            query += " , '" + SqlEscape(_ord_no) + "'";
            query += " , '" + SqlEscape(_ord_date) + "'";
            query += " , NOW()";
            query += " , " + GVar.LoginUser.UserCode.ToString();
            query += ")";

            if (GVar.Db.ExecuteNonQuerySilent(query) > 0) //성공
                return true;
            else
                return false;
        }
        /// <summary>
        /// Opens the exception list for the current PlayAuto key. The sheet is refreshed only when
        /// the dialog closes with true and reports through m_bDel_YN that entries were deleted.
        /// </summary>
        private void btnExceptionList_Click(object sender, RoutedEventArgs e)
        {
            PlayAuto20OrderExceptionWindow nDlg = new PlayAuto20OrderExceptionWindow();
            nDlg.Owner = this.Owner;
            nDlg.m_PlayAutoKey = this.m_PlayAutoKey;
            if (nDlg.ShowDialog() != true)
                return;

            if (nDlg.m_bDel_YN)
            {
                this.RefreshSheet();
            }
        }
    }
}
