/*
 * Three button handlers of the customer-management screen. One opens the online-point balance
 * screen as another MDI child. One refreshes signing documents for the selected grid rows: it
 * validates, counts the rows that have a document ID, and then processes each row through
 * ModModuSign. For each row it upserts the document header and detail tables, and writes the
 * status back to the customer. The last handler recomputes every customer's first trading date
 * with a single UPDATE and then reloads the grid through DataQuery.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Printing;
using MjLib;
using MjLib.DB;

using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// CustomersManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersManageUC : MdiChildCommon
    {
        #region "온라인포인트" 버튼 클릭
        private void btnOfficeXCustomerMoveBalanceManage_Click(object sender, RoutedEventArgs e)
        {
            // The cast assumes the application's main window is a MainWindow. That window hosts
            // the new OfficeXCustomerMoveBalanceManageUC as an MDI child.
            MainWindow _mainWindow = (MainWindow)Application.Current.MainWindow;
            _mainWindow.MdiChildShow(new OfficeXCustomerMoveBalanceManageUC());
        }
        #endregion

        #region "모두싸인 문서갱신" 버튼 클릭
        private void btnModuSign_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs before the wait cursor is set, so nothing changes on screen when
            // there is nothing to refresh.
            if (ModuSignDocRefreshValid() == false) { return; }
            this.Cursor = Cursors.Wait;
            ModuSignDocRefreshMain();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Returns true only when four checks pass in order: an API key is registered, a search
        /// result exists, at least one row is selected, and at least one selected row has a
        /// non-empty ms_doc_id. Each failed check shows its own message and returns false.
        /// </summary>
        private bool ModuSignDocRefreshValid()
        {
            int mnCnt = 0;

            if (J3Main.BaseClasses.ModModuSign.Instance.CheckApiYn(GVar.Db) == false)
            {
                MessageBox.Show("모두싸인 API-KEY가 등록되지 않았습니다.\n\n환경설정 [일반>1-10.모두싸인설정]에 API-KEY를 등록하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            if(m_dtTable == null) { MessageBox.Show("검색된 거래처자료가 없습니다.", Properties.Resources.Str01055); return false; }
            if(dataGrid1.SelectedItems.Count == 0) { MessageBox.Show("선택된 거래처자료가 없습니다.", Properties.Resources.Str01055); return false; }
            
            mnCnt = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView _nRowView in dataGrid1.SelectedItems)
                {
                    // A DBNull ms_doc_id converts to "" through ToString, so a missing ID counts
                    // the same as an empty one.
                    if(_nRowView.Row["ms_doc_id"].ToString() != "") { mnCnt++; }
                }
            }
            if (mnCnt == 0) { MessageBox.Show("선택한 거래처 중 문서ID가 등록된 거래처가 없습니다.", Properties.Resources.Str01055); return false; }

            return true;
        }

        private void ModuSignDocRefreshMain()
        {
            double mnTotal = 0;
            int mnSuccess = 0;

            // The error table is cleared so that the check after the loop reflects only this run.
            m_dtTable_Err = null;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView _nRowView in dataGrid1.SelectedItems)
                {
                    // mnTotal uses the same filter as the processing loop below. For example, with
                    // 5 rows selected and 3 of them holding a document ID, the progress maximum is
                    // 3. If one of those fails, the summary reads "3건 중 2건 성공".
                    if (_nRowView.Row["ms_doc_id"].ToString() != "") { mnTotal++; }
                }
            }

            mnSuccess = 0;

            var cprogress = new ProgressDialog();
            cprogress.Show(Owner, "모두싸인 문서 갱신중...", mnTotal);
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView _nRowView in dataGrid1.SelectedItems)
                {
                    DataRow _nRow = _nRowView.Row;
                    if (_nRow["ms_doc_id"].ToString() != "")
                    {
                        // Rows are handled one by one. A failed row does not stop the loop, and
                        // the progress bar advances whether the row succeeds or fails.
                        if (ModuSignDocRefreshSub(_nRow)) { mnSuccess++; }
                        cprogress.Increase();
                    }
                }
            }
            cprogress.Close();
            
            // When the error table holds rows, it is shown with the summary text. Otherwise,
            // including when it is still null, only a short floating message appears.
            if(m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + mnTotal.ToString() + "건 중 " + mnSuccess.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + mnTotal.ToString() + "건 중 " + mnSuccess.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + mnTotal.ToString() + "건 중 " + mnSuccess.ToString() + "건 성공", this, false, 1000);
            }
        }

        private bool ModuSignDocRefreshSub(DataRow _nRow)
        {
            string docId = string.Empty;
            string midx = string.Empty;
            string sql = string.Empty;

            int mnOCode = -1;

            docId = _nRow["ms_doc_id"].ToString();
            // int.Parse throws if ocode is empty or not numeric. The parsed code selects which
            // company's API key RequestModuSign uses.
            mnOCode = int.Parse(_nRow["ocode"].ToString());

            // 모두싸인 리셋
            J3Main.BaseClasses.ModModuSign _moduSign = J3Main.BaseClasses.ModModuSign.Instance;
            if (_moduSign.RequestModuSign(GVar.Db, mnOCode) == false)
            {
                // This failure is recorded as an error row for the grid row. A null DataSet just
                // below returns false without recording one.
                SetErrDataTable(_nRow, "해당 사업장에 등록된 모두싸인 API-KEY가 없습니다. 환경설정 [일반>1-10.모두싸인설정]에서 API-KEY를 등록해 주세요.");
                return false;
            }

            // 문서ID를 이용하여 문서 상세정보 DataSet 생성
            DataSet _docDataSet = _moduSign.ModuSignDocDetail(docId, false);
            if(_docDataSet == null) { return false; }

            // Both Master and Detail are optional. Without Master, midx stays empty, which also
            // skips the detail step.
            DataTable _mTable = _docDataSet.Tables.Contains("Master") ? _docDataSet.Tables["Master"] : null;
            DataTable _dTable = _docDataSet.Tables.Contains("Detail") ? _docDataSet.Tables["Detail"] : null;

            if (_mTable != null)
            {
                // 기존 등록된 모두싸인 문서인지 확인
                DataTable _cTable = null;
                // The header is looked up by doc_id. Backslashes and single quotes are doubled
                // before the value is embedded in the literal, so O'Brien becomes O''Brien.
                sql = "SELECT midx FROM modusign_list_m AS a WHERE a.doc_id = '" + _mTable.Rows[0]["doc_id"].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
                _cTable = GVar.Db.GetDataTable(sql, true, true);

                if (_cTable != null && _cTable.Rows.Count > 0)
                {
                    // If no header row is found, midx stays "" and the code below takes the insert
                    // path.
                    midx = _cTable.Rows[0]["midx"].ToString();
                }

                // 메니져 생성
                ModuSignMstTable _nManager = new ModuSignMstTable(GVar.Db);

                // 신규 등록하기
                if (midx == "")
                {
                    // The header is validated in ADDNEW mode before inserting. The manager's own
                    // message is shown when it has one, and a generic resource message otherwise.
                    if (_nManager.IsValidInput(SaveMode.ADDNEW, _mTable.Rows[0]) == false)
                    {
                        if (_nManager.LastInvalidErrMessage != string.Empty) { MessageBox.Show(_nManager.LastInvalidErrMessage, Properties.Resources.Str01055); }
                        else { MessageBox.Show(Properties.Resources.Str03985, Properties.Resources.Str01055); }
                        return false;
                    }

                    if (_nManager.InsertRow(_mTable.Rows[0], true) == false) { return false; }

                    // midx is read back from the master row after InsertRow. If it is still empty,
                    // the detail step is skipped.
                    midx = _mTable.Rows[0]["midx"].ToString();
                }
                else
                {
                    _mTable.Rows[0]["midx"] = int.Parse(midx);
                    // The existing key is written into the row, and AcceptChanges turns that value
                    // into the row's committed state before UpdateRow is called.
                    _mTable.Rows[0].AcceptChanges();

                    if (_nManager.UpdateRow(_mTable.Rows[0], true) == false) { return false; }
                }
            }
            

            // Details are written only when a header key is known, either found in the database or
            // read back after insert.
            if (_dTable != null && _dTable.Rows.Count > 0 && midx != "")
            {
                // 메니져 생성
                ModuSignDetTable _nManager = new ModuSignDetTable(GVar.Db);

                foreach (DataRow _nDRow in _dTable.Rows)
                {
                    _nDRow["midx"] = midx;
                    _nDRow.AcceptChanges();

                    // A detail row counts as existing when it matches both midx and seq. A count
                    // of 0 means insert; anything else means update. Returning on the first failed
                    // detail leaves any earlier detail rows already written.
                    if (GVar.Db.GetRowCount("modusign_list_d", "midx = '" + midx + "' AND seq = " + int.Parse(_nDRow["seq"].ToString()), false) == 0)
                    {
                        if (_nManager.InsertRow(_nDRow, _mTable.Rows[0], true, false) == false)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (_nManager.UpdateRow(_nDRow, _mTable.Rows[0], true, DataInputPath.NONE) == false)
                        {
                            return false;
                        }
                    }                    
                }
            }

            // customers의 문서상태 갱신
            if (_mTable != null && _mTable.Rows[0]["doc_status"].ToString() != "")
            {
                // The status is written into the grid row and then accepted locally, so the row
                // shows no pending edit. UpdateDocStatus then stores the same status with the
                // document ID. An empty status skips both steps.
                _nRow["ms_doc_status"] = _mTable.Rows[0]["doc_status"].ToString();
                _nRow.AcceptChanges();

                CustomersTable.UpdateDocStatus(_nRow, _mTable.Rows[0]["doc_status"].ToString(), docId);
            }
            
            // True is also returned when the service sends no Master table, as long as the DataSet
            // itself was not null.
            return true;
        }
        #endregion

        #region "최초거래일" 버튼 클릭
        private void btnLebjFirstTrading_Click(object sender, RoutedEventArgs e)
        {
            string sql = string.Empty;

            // The inner selects take each customer's earliest date per table. The tables are
            // sales, purchases, both order tables (using orddate), receipts and payments. UNION
            // ALL stacks those results, and the outer MIN keeps the earliest overall. For example,
            // a customer whose earliest payment comes before its earliest sale gets the payment
            // date. Customers with no rows in any of these tables are left unchanged because of
            // the INNER JOIN.
            sql = "UPDATE customers AS a";
            sql += " INNER JOIN(";
            sql += " SELECT a.ccode, MIN(a.dealdate) AS dealdate";
            sql += " FROM";
            sql += " (";
            sql += " SELECT a.ccode, MIN(a.dealdate) AS dealdate";
            sql += " FROM sale_m AS a";
            sql += " GROUP BY a.ccode";
            sql += " UNION ALL";
            sql += " SELECT a.ccode, MIN(a.dealdate) AS dealdate";
            sql += " FROM buy_m AS a";
            sql += " GROUP BY a.ccode";
            sql += " UNION ALL";
            sql += " SELECT a.ccode, MIN(a.orddate) AS dealdate";
            sql += " FROM sale_ord_m AS a";
            sql += " GROUP BY a.ccode";
            sql += " UNION ALL";
            sql += " SELECT a.ccode, MIN(a.orddate) AS dealdate";
            sql += " FROM buy_ord_m AS a";
            sql += " GROUP BY a.ccode";
            sql += " UNION ALL";
            sql += " SELECT a.ccode, MIN(a.dealdate) AS dealdate";
            sql += " FROM receive AS a";
            sql += " GROUP BY a.ccode";
            sql += " UNION ALL";
            sql += " SELECT a.ccode, MIN(a.dealdate) AS dealdate";
            sql += " FROM payment AS a";
            sql += " GROUP BY a.ccode) AS a";
            sql += " GROUP BY a.ccode";
            sql += " ) AS b ON a.code = b.ccode";
            sql += " SET";
            sql += " a.first_trading_date = b.dealdate";
            // data_updated is assigned its own value, so the statement leaves it as it was. In
            // MySQL's UPDATE … JOIN form used here, an explicit assignment also keeps a column
            // declared ON UPDATE CURRENT_TIMESTAMP from being refreshed.
            sql += " , a.data_updated = a.data_updated";

            // The wait dialog stays open only while the statement runs. The result of
            // ExecuteNonQuerySilent is not checked.
            WaitDialog _nWait = new WaitDialog(Application.Current.MainWindow, "거래처별 최초거래일 갱신중..");
            GVar.Db.ExecuteNonQuerySilent(sql);            

            if (_nWait != null)
            {
                _nWait.Close();
                _nWait = null;
            }

            this.Cursor = Cursors.Wait;
            // The grid is re-queried so that the recomputed first_trading_date values appear.
            DataQuery();
            this.Cursor = Cursors.Arrow;
        }
        #endregion
    }
}
