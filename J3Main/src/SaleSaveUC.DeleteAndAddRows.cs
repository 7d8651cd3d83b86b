/*
 * Deletes detail lines from the sale or purchase slip grid, and builds new blank detail rows for
 * it. DeleteDetail runs a chain of gates: a loaded master, the whole-slip selection rule, the lock
 * check, per-addon stock checks that unselect blocked rows, and the user's confirmation. It then
 * deletes each selected key from the database and from m_dtTableDet, writing logs and serial
 * cleanups as it goes. DeleteDetail2 runs the same per-key database and table deletion with none
 * of those gates. AddNewRow creates a row, clears its value fields and fills defaults either from
 * login and form settings or from a neighbouring row, using GetDefaultStoreHouse for the
 * storehouse. CopyShippingInfo and ClearEmptyRowShippingInfo keep the shipping fields of a blank
 * row in step after inserts and deletions.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Threading;

using MjLib;
using MjWpfForms;
using J3Main.DbObject;



namespace J3Main
{
	/// <summary>
	/// SaleSaveUC.xaml에 대한 상호 작용 논리
	/// </summary>
    public partial class SaleSaveUC : MdiChildCommon
    {

        /// <summary>
        /// Returns how many selected detail lines were deleted from the database, or 0 when a gate
        /// stops the run. The grid selection is the input: the addon checks narrow it by
        /// unselecting blocked rows, and the delete loop reads whatever is still selected after
        /// DeleteSelectedEmptyRows. _isAllDelete can be switched on below, which changes the
        /// confirmation text, the CheckEditable argument and the handling after deletion.
        /// </summary>
        private int DeleteDetail(bool _isAllDelete)
        {
            // _isExriationClear turns true once a stock check refuses a row, and _str_num collects
            // the grid row handles of refused rows as a comma-separated list; for example, handles
            // 3 and 7 give "3,7".
            bool _isExriationClear = false;
            string _expriationMidxList = string.Empty;
            string _str_num = string.Empty;
            int _set_yn = 0;
            // Nothing is done when no master slip is loaded (MasterIndex -1) or the detail table
            // holds at most one row.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1) return 0;
            // 전체 삭제시 :: 전체항목 선택해야만 함
            if (_isAllDelete && m_dtTableDet.Rows.Count != dataGrid1.VisibleRowCount)
            {
                // A whole-slip delete is refused, with a resource message, when the grid's visible
                // row count differs from the table's row count.
                MsgBox.ShowInformation(Properties.Resources.Str04363);
                return 0;
            }

            // 선택된 항목 삭제 :: 선택된 항목의 첫 번째 Row Handle 얻기
            if (m_bizMode == BizMode.SALE)
            {
                // For these database accounts on a sale slip, the grid row of the last table row
                // is unselected first; if every other row is still selected, the request becomes a
                // whole-slip delete. Example: 5 table rows and 4 selected after the unselect give
                // 4 + 1 == 5, so _isAllDelete becomes true.
                if(GVar.Db.DbUser == "cust_alpha" || GVar.Db.DbUser == "cust_beta" || GVar.Db.DbUser == "cust_gamma")
                {
                    int lastRow = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
                    dataGrid1.UnselectItem(lastRow);
                    if (dataGrid1.SelectedItems.Count + 1 == m_dtTableDet.Rows.Count)
                    {
                        _isAllDelete = true;
                    }
                }

            }

            bool isNeedUnselectAll = false;
            // SelectRowsToDelete settles the grid selection, keyed by KeyField2, and a false
            // result aborts the delete. isNeedUnselectAll is kept so the selection can be cleared
            // if the user later answers No.
            if (!TableBase.SelectRowsToDelete(dataGrid1, m_dtTableDet, out isNeedUnselectAll, _isAllDelete, m_dbDet.KeyField2))
            {
                return 0;
            }
            // Check Lock
            if (!CheckEditable(1, !_isAllDelete)) return 0;

            // 소비기한 사용 시 검증 항목 추가
            if (GVar.ConfigDB.AddonExpriation )
            {
      
                // 일단 소비기한 Midx가 null이 아닌경우 expriation_r를 조회.
                _isExriationClear = false;
                // These accumulators are shared by the expiry, lot and belnenor blocks, so each block
                // resets them before it runs.
                _expriationMidxList = string.Empty;
                _str_num = string.Empty;
                _set_yn = 0;

                // Purchase lines: each selected row with expriation_yn 1 is checked by its
                // expriation_midx, and a false result from DBCheckUpdateOrDeleteYn marks that row
                // as blocked and records its handle.
                if (m_bizMode == BizMode.BUY)
                {
                    foreach (int _row_handle in dataGrid1.GetSelectedRowHandles())
                    {
                        DataRowView dr = (DataRowView)dataGrid1.GetRow(_row_handle);
                        // expriation_yn is read through Convert.ToSByte, so the column must hold a
                        // value convertible to a small integer; DBNull there would throw.
                        if (Convert.ToSByte(dr.Row["expriation_yn"]) == 1)
                        {
                            if (!ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, (int)ExpriationStockTable.InType.BUY, out _expriationMidxList, dr.Row["expriation_midx"].ToString(), false))
                            {
                                _isExriationClear = true;
                                if (_str_num == "") _str_num = _row_handle.ToString();
                                else _str_num = _str_num + "," + _row_handle.ToString();
                            }
                        }
                    }
                    // Blocked rows are unselected one by one by parsing the handles back out of
                    // _str_num. If nothing is left selected, the whole delete stops with 0;
                    // otherwise it continues with the remaining selection.
                    if (_isExriationClear == true)
                    {
                        MessageBox.Show("소비기한 출고내역이 있는상품은 삭제에서 제외됩니다.", "확인");
                        if (_str_num != "") //해당row unselect 
                        {
                            string[] str_arry = _str_num.Split(',');
                            for (int _i = 0; _i < str_arry.Length; _i++)
                            {
                                dataGrid1.UnselectItem(int.Parse(str_arry[_i]));
                            }
                        }

                        if (dataGrid1.SelectedItems.Count == 0)  //제외하고나면 선택한 row가 0이면 return;
                        {
                            return 0;
                        }
                    }
                }
                else
                {
                    // Sale lines: a row counts as tracked when it is a set line (set_yn not 0) or
                    // its expriation_yn is 1. Only tracked rows with slip_type 10 are checked, by
                    // midx and seq, with the RETURN type.
                    foreach (int _row_handle in dataGrid1.GetSelectedRowHandles())
                    {
                        DataRowView dr = (DataRowView)dataGrid1.GetRow(_row_handle);
                        sbyte _slip_type = Convert.ToSByte(dr["slip_type"]);
                        if (int.Parse(dr["set_yn"].ToString()) == 0)
                        {
                            _set_yn = Convert.ToSByte(dr.Row["expriation_yn"]);
                        }
                        else
                        {
                            _set_yn = 1;   
                        }
                      

                        // Example: slip_type 10 with set_yn 1 is checked even when expriation_yn
                        // is 0, while a row with any other slip_type is never checked here.
                        if ( _slip_type == 10 && _set_yn == 1 ) //[반품매출]
                        {
                            if (!ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, (int)ExpriationStockTable.InType.RETURN, out _expriationMidxList, int.Parse(dr.Row["midx"].ToString()), int.Parse(dr.Row["seq"].ToString()), false))
                            {
                                _isExriationClear = true;
                                if (_str_num == "") _str_num = _row_handle.ToString();
                                else _str_num = _str_num + "," + _row_handle.ToString();
                            }
                        }
                       

                        // Unlike the purchase branch, this step runs inside the row loop. After
                        // the first blocked row, every later iteration unselects the handles
                        // collected so far and returns 0 as soon as nothing is selected.
                        if (_isExriationClear == true)
                        {
                            MessageBox.Show("[반품매출]내역 중 반품된 [소비기한]상품이 다시 출고된\n내역이 있는 상품은 삭제에서 제외됩니다.", "확인");
                            if (_str_num != "") //해당row unselect 
                            {
                                string[] str_arry = _str_num.Split(',');
                                for (int _i = 0; _i < str_arry.Length; _i++)
                                {
                                    dataGrid1.UnselectItem(int.Parse(str_arry[_i]));
                                }
                            }

                            if (dataGrid1.SelectedItems.Count == 0)  //제외하고나면 선택한 row가 0이면 return;
                            {
                                return 0;
                            }
                        }
                    }
                }
            }

            // 로트번호 사용 시 검증 항목 추가
            if (GVar.ConfigDB.AddonLotManage)
            {

                // 일단 로트번호 Midx가 null이 아닌경우 LotNumber_r를 조회. 
                bool _isLotClear = false;
                // Same pattern as the expiry block, using mj_lot_yn, mj_lot_midx and
                // MjLotStockTable, with _set_yn2 in the role of _set_yn; the accumulators are
                // reset first so expiry results do not leak in.
                _expriationMidxList = string.Empty;
                _str_num = string.Empty;
                int _set_yn2 = 0;
                if (m_bizMode == BizMode.BUY)
                {
                    foreach (int _row_handle in dataGrid1.GetSelectedRowHandles())
                    {
                        DataRowView dr = (DataRowView)dataGrid1.GetRow(_row_handle);
                        if (Convert.ToSByte(dr.Row["mj_lot_yn"]) == 1)
                        {
                            // The in-type passed here is taken from ExpriationStockTable.InType,
                            // the same enum the expiry block uses.
                            if (!MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, (int)ExpriationStockTable.InType.BUY, out _expriationMidxList, dr.Row["mj_lot_midx"].ToString(), false))
                            {
                                _isLotClear = true;
                                if (_str_num == "") _str_num = _row_handle.ToString();
                                else _str_num = _str_num + "," + _row_handle.ToString();
                            }
                        }
                    }
                    // Blocked purchase lines are unselected, and an empty selection ends the
                    // delete with 0.
                    if (_isLotClear == true)
                    {
                        MessageBox.Show("로트번호 출고내역이 있는상품은 삭제에서 제외됩니다.", "확인");
                        if (_str_num != "") //해당row unselect 
                        {
                            string[] str_arry = _str_num.Split(',');
                            for (int _i = 0; _i < str_arry.Length; _i++)
                            {
                                dataGrid1.UnselectItem(int.Parse(str_arry[_i]));
                            }
                        }

                        if (dataGrid1.SelectedItems.Count == 0)  //제외하고나면 선택한 row가 0이면 return;
                        {
                            return 0;
                        }
                    }
                }
                else
                {
                    foreach (int _row_handle in dataGrid1.GetSelectedRowHandles())
                    {
                        DataRowView dr = (DataRowView)dataGrid1.GetRow(_row_handle);
                        sbyte _slip_type = Convert.ToSByte(dr["slip_type"]);
                        // A set line is always treated as lot-tracked; any other line follows its
                        // own mj_lot_yn value.
                        if (int.Parse(dr["set_yn"].ToString()) == 0)
                        {
                            _set_yn2 = Convert.ToSByte(dr.Row["mj_lot_yn"]);
                        }
                        else
                        {
                            _set_yn2 = 1;
                        }
                      

                        if (_slip_type == 10 && _set_yn2 == 1) //[반품매출]
                        {
                            if (!MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, (int)ExpriationStockTable.InType.RETURN, out _expriationMidxList, int.Parse(dr.Row["midx"].ToString()), int.Parse(dr.Row["seq"].ToString()), false))
                            {
                                _isLotClear = true;
                                if (_str_num == "") _str_num = _row_handle.ToString();
                                else _str_num = _str_num + "," + _row_handle.ToString();
                            }
                        }
                      

                        // As in the expiry sale branch, this runs per row once a row is blocked,
                        // and returns 0 when the selection becomes empty.
                        if (_isLotClear == true)
                        {
                            MessageBox.Show("[반품매출]내역 중 반품된 [로트번호]상품이 다시 출고된\n내역이 있는 상품은 삭제에서 제외됩니다.", "확인");
                            if (_str_num != "") //해당row unselect 
                            {
                                string[] str_arry = _str_num.Split(',');
                                for (int _i = 0; _i < str_arry.Length; _i++)
                                {
                                    dataGrid1.UnselectItem(int.Parse(str_arry[_i]));
                                }
                            }

                            if (dataGrid1.SelectedItems.Count == 0)  //제외하고나면 선택한 row가 0이면 return;
                            {
                                return 0;
                            }
                        }
                    }
                }
            }

            // 와리사용 시 검증
            if (GVar.ConfigDB.AddonBelnenor)
            {
                // In the belnenor block, only purchase lines with lot_yn set are checked, against
                // lot_midx.
                _isExriationClear = false;
                _expriationMidxList = string.Empty;
                _str_num = string.Empty;
                _set_yn = 0;
              
                // Sale slips pass this block with no check; only the purchase branch exists.
                if (m_bizMode == BizMode.BUY)
                {
                    foreach (int _row_handle in dataGrid1.GetSelectedRowHandles())
                    {
                        DataRowView dr = (DataRowView)dataGrid1.GetRow(_row_handle);
                        if (Convert.ToSByte(dr.Row["lot_yn"]) == 1)
                        {
                            if (!LotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, (int)ExpriationStockTable.InType.BUY, out _expriationMidxList, dr.Row["lot_midx"].ToString(), false))
                            {
                                _isExriationClear = true;
                                if (_str_num == "") _str_num = _row_handle.ToString();
                                else _str_num = _str_num + "," + _row_handle.ToString();
                            }
                        }
                    }
                    // Rows refused by LotStockTable are unselected, and an empty selection ends
                    // the delete with 0.
                    if (_isExriationClear == true)
                    {
                        MessageBox.Show("로트번호 출고내역이 있는상품은 삭제에서 제외됩니다.", "확인");
                        if (_str_num != "") //해당row unselect 
                        {
                            string[] str_arry = _str_num.Split(',');
                            for (int _i = 0; _i < str_arry.Length; _i++)
                            {
                                dataGrid1.UnselectItem(int.Parse(str_arry[_i]));
                            }
                        }

                        if (dataGrid1.SelectedItems.Count == 0)  //제외하고나면 선택한 row가 0이면 return;
                        {
                            return 0;
                        }
                    }
                }
            }

            string msgCaption, msgText;
            // A partial delete asks with the selected-row count formatted into Str04025, and a
            // whole-slip delete asks with MSG_DEL_ALL_YN.
            if (!_isAllDelete)
            {
                msgCaption = Properties.Resources.Str02600;
                msgText = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count);
            }
            else
            {
                msgCaption = Properties.Resources.Str00003;
                msgText = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }
            // 메시지 확인
            if (MsgBox.ShowYesNo(msgText, msgCaption) == MessageBoxResult.No)
            {
                // On No, nothing is deleted, and the selection is cleared when SelectRowsToDelete
                // asked for that.
                if (isNeedUnselectAll) dataGrid1.UnselectAll();
                return 0;
            }

            // Table에서 삭제
            m_dbDet.DeleteSelectedEmptyRows(m_dtTableDet, dataGrid1);

            // Mj 전표시스템
            int[] arrayPcode = new int[dataGrid1.SelectedItems.Count];
            // The key arrays are sized after DeleteSelectedEmptyRows, so they match the selection
            // as it stands at that point. arrayPcode holds KeyField and arraySeq holds KeyField2,
            // while slipKeyList holds the KeyField2 text that every later call uses.
            int[] arraySeq = new int[dataGrid1.SelectedItems.Count];
            string[] slipKeyList = new string[dataGrid1.SelectedItems.Count];
            int nCntKeys = 0;
             bool isPrint = false;
            string printCnt = string.Empty;
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                arrayPcode[nCntKeys] = (int)dr[m_dbDet.KeyField];
                arraySeq[nCntKeys] = (int)dr[m_dbDet.KeyField2];
                slipKeyList[nCntKeys++] = dr[m_dbDet.KeyField2].ToString();

                if (dr != null && m_bizMode == BizMode.SALE)
                {
                    // For these two accounts, any selected sale row whose receipt_print_cnt is not
                    // "0" sets isPrint, and printCnt keeps the value from the last such row.
                    if (GVar.Db.DbUser == "cust_beta" || GVar.Db.DbUser == "cust_gamma")
                    {
                        if (dr["receipt_print_cnt"].ToString() != "0")
                        {
                            printCnt = dr["receipt_print_cnt"].ToString();
                            isPrint = true;
                        }
                    }                      
                }
            }
                    
            // A partial delete of printed lines asks a second time, showing printCnt. No returns 0
            // before anything is deleted; Yes shows a reminder and continues.
            if (m_bizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser == "cust_beta" || GVar.Db.DbUser == "cust_gamma")
                {
                    if (isPrint)
                    {
                        if (!_isAllDelete)
                        {
                            if (MsgBox.ShowYesNo("거래명세표가 발행된 전표입니다. \n 그래도 삭제하시겠습니까? \n인쇄횟수 :" + printCnt + "회", "명세표 발행") == MessageBoxResult.No)
                            {
                                return 0;
                            }
                            else
                            {
                                MsgBox.ShowExclamation("다시 거래명세표를 발행해주세요.");
                            }
                        }
                    }
                }
            }

            // For a whole-slip delete of printed lines there is no second question, only a warning
            // shown before deletion starts.
            if (m_bizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser == "cust_alpha" || GVar.Db.DbUser == "cust_beta" || GVar.Db.DbUser == "cust_gamma")
                {
                    if (isPrint)
                    {
                        if (_isAllDelete)
                        {
                            MsgBox.ShowExclamation("먼저발행된 거래명세표는 반드시 폐기해 주세요.", "명세표 발행");
                        }
                    }
                }
            }
                    

            // Table에서 Mj 전표시스템의 ProgressDialog 처리
            ProgressDialog dlgProgress = null;
            // The progress dialog is shown only for more than one key, so every later use checks
            // it for null.
            if(arrayPcode.Length>1)
            {
                dlgProgress = new ProgressDialog();
                dlgProgress.Show(Owner, Properties.Resources.Str04026, arrayPcode.Length);
            }
            
            int nRet = 0;
            bool isFail = false;

            // Keys are processed in selection order. The first validation or database failure sets
            // isFail and breaks, so the keys already handled stay deleted and nRet counts them.
            for (int i = 0; i < arrayPcode.Length; i++)
            {
                // 삭제 유효성 검사
                if(!m_dbDet.IsValidDelete(MasterIndex.ToString(), slipKeyList[i]))
                {
                    // When IsValidDelete refuses a key, its LastInvalidErrMessage is shown if it
                    // is non-empty; otherwise the generic Str03985 text is shown.
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    else
                        MessageBox.Show(Properties.Resources.Str03985);

                    isFail = true;
                    break;
                }
                // 데이터 베이스 삭제
                if (!m_dbDet.DeleteRow(MasterIndex.ToString(), slipKeyList[i], true))
                {
                    // A failed DeleteRow stops the loop with no message from this method.
                    isFail = true;
                    break;
                }
                // 계정상태 갱신(계정증빙이 발행된 상태 이면)
                if (GVar.License.IsAcntDbLicensed && GMod.ConvertToInt(m_dtRowMst["acnt_stat"]) == 2)   // 2: 전표기준 (SaleDetTable과 같이)
                {
                    // The master is re-read from the account side. When its accountbook_code
                    // differs from m_dtRowMst, both accountbook_code and acnt_stat are copied into
                    // m_dtRowMst, and RefreshAcntState then runs once for each deleted key while
                    // acnt_stat is 2.
                    DataRow drAcnt = m_dbMst.GetAcntSaleMaster(GMod.ConvertToInt(m_dtRowMst["midx"]));
                    // 계정에서 거래처 변경 처리됨
                    if (drAcnt["accountbook_code"].ToString() != m_dtRowMst["accountbook_code"].ToString())
                    {
                        m_dtRowMst["accountbook_code"] = drAcnt["accountbook_code"];
                        m_dtRowMst["acnt_stat"] = drAcnt["acnt_stat"];
                    }
                    RefreshAcntState();
                }
                nRet++;	// 에러 없이 계속 진행시키기 위해 강제 증가

                // 삭제 로그 남기기
                IsMdiActiveYn = true;
                // IsMdiActiveYn has just been set to true, so this test depends only on IsSkipLog;
                // when that flag is set, both flags are cleared before WriteDeletedLog runs.
                if (m_dbDet.IsSkipLog && IsMdiActiveYn)
                {
                    m_dbDet.IsSkipLog = false;
                    IsMdiActiveYn = false;
                }
                // The row is found by its key with Rows.Find and passed to the log before
                // DataRowDelete removes it from the table on the next step.
                m_dbDet.WriteDeletedLog(m_dtRowMst, m_dtTableDet.Rows.Find(slipKeyList[i]), false, DataInputPath.BASIC);

                // seq값을 이용한 RowView를 삭제하여 새롭게 로그 남기는 중복문제 예방
                GVar.Db.DataRowDelete(m_dtTableDet, slipKeyList[i]);

                // Serial cleanup reads the serial_d lines linked to this slip line through
                // slip_midx and slip_seq. On a purchase slip, each linked serial_m master is
                // deleted. On a sale slip, the serial_d line is deleted and out_yn on its serial_m
                // master is reset to 0.
                if (GVar.ConfigDB.AddonSerialManager)
                {
                    string sqlCmd = "";
                    sqlCmd = "SELECT sd.midx, sd.seq FROM serial_d AS sd ";
                    sqlCmd += " WHERE";
                    sqlCmd += string.Format(" sd.slip_midx = {0} AND sd.slip_seq = {1}", MasterIndex.ToString(), slipKeyList[i]);
                    // A null or empty result means the line has no serials and nothing more is
                    // done for it.
                    System.Data.DataTable _serialList = GVar.Db.GetDataTable(sqlCmd, true, false);
                    if (_serialList != null && _serialList.Rows.Count > 0)
                    {
                        for (int _i = 0; _i < _serialList.Rows.Count; _i++)
                        {
                            if (m_bizMode == BizMode.BUY)    // 입고처리에서 처리하는 방식
                            {
                                sqlCmd = string.Format("DELETE FROM serial_m WHERE midx = {0}", _serialList.Rows[_i]["midx"].ToString());
                                GVar.Db.ExecuteNonQuery(sqlCmd);
                            }
                            else // 매출처리에서 처리하는 방식
                            {
                                sqlCmd = string.Format("DELETE FROM serial_d WHERE midx = {0} AND seq = {1}", _serialList.Rows[_i]["midx"].ToString(), _serialList.Rows[_i]["seq"].ToString());
                                GVar.Db.ExecuteNonQuery(sqlCmd);

                                // 출고 확인 상태를 0으로 되돌린다.
                                sqlCmd = string.Format("UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.midx = {0}", _serialList.Rows[_i]["midx"].ToString());
                                GVar.Db.ExecuteNonQuery(sqlCmd);
                            }
                        }
                    }
                }
            

                // The progress dialog advances once per key that was fully handled.
                if (dlgProgress != null) dlgProgress.Increase();
            }

            // The dialog is closed before the early return on failure, so it is closed on every
            // path out of the loop.
            if (dlgProgress != null) dlgProgress.Close();

            // After a failure the method returns the count so far and skips the table tidy-up, the
            // sum refresh and the change notification below.
            if (isFail) return nRet;
            // With two rows left, a first row whose KeyField2 value is negative (for example -1)
            // is also removed from the in-memory table.
            if (m_dtTableDet.Rows.Count == 2)
            {
                int nSeq = (int)m_dtTableDet.Rows[0][m_dbDet.KeyField2];
                if (nSeq < 0) GVar.Db.DataRowDelete(m_dtTableDet, nSeq);
            }
            // 합계내역 추가
            if (nRet > 0)
            {
                // After at least one deletion, the remaining blank row's shipping fields are
                // cleared and then the sum rows are rebuilt.
                ClearEmptyRowShippingInfo();
            }
            if (nRet > 0) AddSumGridSale();

            // The change notification is sent whenever the loop did not fail, even when no key was
            // processed.
            SaleManageUC.SendDataChangedMsg(m_bizMode, 1);   // 1: 합계까지 다시 읽음 (전표 내용 변경)
                    

            // 전체 삭제라면 새 전표 준비
            if (m_bizMode == BizMode.SALE)
            {
                // For these accounts, a successful whole-slip delete of a printed slip that leaves
                // at most one row starts a new slip with DoNewSlip(false).
                if (GVar.Db.DbUser == "cust_alpha" || GVar.Db.DbUser == "cust_beta" || GVar.Db.DbUser == "cust_gamma")
                {
                    if (isPrint)
                    {
                        if (_isAllDelete && nRet > 0 && m_dtTableDet.Rows.Count <= 1)
                        {
                            DoNewSlip(false);
                        }
                    }
                }
            }

            return nRet;
        }

        /// <summary>
        /// Deletes every selected detail key from the database and the in-memory table, without the
        /// checks, confirmations, logs or serial cleanup of DeleteDetail. The return value is the
        /// number of keys deleted before the first failure, because nFailCount is incremented only
        /// after a successful DeleteRow.
        /// </summary>
        private int DeleteDetail2()
        {

            // Keys are captured from the selection before the loop removes any rows from
            // m_dtTableDet.
            string[] slipKeyList = new string[dataGrid1.SelectedItems.Count];
            int nCntKeys = 0;
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                slipKeyList[nCntKeys++] = dr[m_dbDet.KeyField2].ToString();
            }

            // Table에서 Mj 전표시스템의 ProgressDialog 처리
            ProgressDialog dlgProgress = null;

            // As in DeleteDetail, a progress dialog appears only for more than one key.
            if (slipKeyList.Length > 1)
            {
                dlgProgress = new ProgressDialog();
                dlgProgress.Show(Owner, Properties.Resources.Str04287, slipKeyList.Length);
            }

            int nFailCount = 0;
            for (int i = 0; i < slipKeyList.Length; i++)
            {
                // 데이터 베이스 삭제
                if (!m_dbDet.DeleteRow(MasterIndex.ToString(), slipKeyList[i], true))
                {
                    // On the first failing DeleteRow the dialog is closed and the count so far is
                    // returned, skipping AddSumGridSale and the change message.
                    if (dlgProgress != null) dlgProgress.Close();
                    return nFailCount;
                }
      
                nFailCount++;

                // seq값을 이용한 RowView를 삭제하여 새롭게 로그 남기는 중복문제 예방
                GVar.Db.DataRowDelete(m_dtTableDet, slipKeyList[i]);


                if (dlgProgress != null) dlgProgress.Increase();
            }

            if (dlgProgress != null) dlgProgress.Close();


            // 합계내역 추가
            if (nFailCount > 0) AddSumGridSale();

       
            SaleManageUC.SendDataChangedMsg(m_bizMode, 1);   // 1: 합계까지 다시 읽음 (전표 내용 변경)
            return nFailCount;
        }

        /// <summary>
        /// Copies the fields named in ShippingCopyFields from source to a blank row of the same
        /// slip. Only sale slips with AddonSaleDelivery and one of the three listed database
        /// accounts are handled; in every other case the method returns without changes.
        /// </summary>
        private void CopyShippingInfo(DataRow source, DataRow target = null)
        {
            if (m_bizMode != BizMode.SALE || !GVar.ConfigDB.AddonSaleDelivery)
                return;
            if (!(GVar.Db.DbUser.Equals("cust_delta") || GVar.Db.DbUser.Equals("cust_epsilon") || GVar.Db.DbUser.Equals("cust_zeta")))
                return;
            if (m_dtTableDet == null || source == null)
                return;

            // Without a target, the row right after source is used. If source is the last row or
            // is not in the table (IndexOf gives -1), the call ends.
            if (target == null)
            {
                int nIndex = m_dtTableDet.Rows.IndexOf(source);
                if (nIndex < 0 || nIndex >= m_dtTableDet.Rows.Count - 1)
                    return;
                target = m_dtTableDet.Rows[nIndex + 1];
            }

            // The target must be a newly added row (RowState Added) with no pname and a pcode of
            // 0, and both rows must carry the same non-null midx; otherwise nothing is copied.
            if (target.RowState != DataRowState.Added)
                return;
            if (!string.IsNullOrEmpty(target["pname"].ToString()) || GMod.ConvertToInt(target["pcode"]) != 0)
                return;
            if (source["midx"] == DBNull.Value || target["midx"] == DBNull.Value)
                return;
            if (!source["midx"].Equals(target["midx"]))
                return;

            // Fields missing from the table are skipped and equal values are not reassigned, so a
            // row that already matches gets no writes.
            foreach (string field in ShippingCopyFields)
            {
                if (!m_dtTableDet.Columns.Contains(field))
                    continue;
                if (object.Equals(target[field], source[field]))
                    continue;

                target[field] = source[field];
            }
        }

        /// <summary>
        /// Blanks the shipping fields of the table's only row when that row has no product, under
        /// the same sale, addon and account gates as CopyShippingInfo. With two or more rows, or
        /// with one row that has a pname or a non-zero pcode, it does nothing.
        /// </summary>
        private void ClearEmptyRowShippingInfo()
        {
            if (m_bizMode != BizMode.SALE || !GVar.ConfigDB.AddonSaleDelivery)
                return;
            if (!(GVar.Db.DbUser.Equals("cust_delta") || GVar.Db.DbUser.Equals("cust_epsilon") || GVar.Db.DbUser.Equals("cust_zeta")))
                return;
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count != 1)
                return;

            DataRow dr = m_dtTableDet.Rows[0];
            if (!string.IsNullOrEmpty(dr["pname"].ToString()) || GMod.ConvertToInt(dr["pcode"]) != 0)
                return;

            foreach (string field in ShippingCopyFields)
            {
                if (!m_dtTableDet.Columns.Contains(field))
                    continue;
                // DBNull and empty values both give an empty ToString and are skipped; any other
                // value is replaced with an empty string, not DBNull.
                if (string.IsNullOrEmpty(dr[field].ToString()))
                    continue;

                dr[field] = string.Empty;
            }
        }


        /// 테이블 Row 하나 추가
        private DataRow AddNewRow(int _insertPos = -1)
        {
            // Creates a detail row at _insertPos through m_dbDet.GetNewRow and returns it; the row
            // is already in m_dtTableDet, since its index is read back with IndexOf later. Value
            // columns start as DBNull, addon columns get their start values, and storehouse, slip
            // type, charge and project come from defaults or from a neighbouring row.
            DataRow drNew = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);

            // midx ties the new row to the loaded master slip.
            drNew["midx"] = MasterIndex;

            //CP2201 추가 2016.01.14
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                drNew["cp2201_lot"] = System.DBNull.Value;
                drNew["charge_code_cp"] = 0;
                drNew["charge_name_cp"] = "(미지정)";
            }
            drNew["unit_det"] = System.DBNull.Value;
            drNew["packqty"] = System.DBNull.Value;
            drNew["bowlpackqty"] = System.DBNull.Value;
            drNew["qty"] = System.DBNull.Value;

            // Weblink 신선수량 초기화
            if (GVar.ConfigDB.AddonWeblink)
            {
                drNew["fish_qty"] = System.DBNull.Value;
                if (m_bizMode == BizMode.SALE)
                {
                    drNew["inspection_qty"] = System.DBNull.Value;
                    drNew["inspection_price"] = System.DBNull.Value;
                    drNew["lossrate"] = System.DBNull.Value;
                }
            }

            //allalor 비고, 상태 초기화
            if (GVar.ConfigDB.AddonAllalor)
            {
                drNew["dc_bigo"] = System.DBNull.Value;
                drNew["out_sync_yn_allalor"] = 0;
            }

            drNew["price"] = System.DBNull.Value;

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                drNew["box_price"] = System.DBNull.Value;
            }

            drNew["pricetype"] = System.DBNull.Value;
            drNew["sup_amt"] = System.DBNull.Value;
            drNew["vat"] = System.DBNull.Value;
            drNew["dc"] = System.DBNull.Value;
            drNew["tot_amt"] = System.DBNull.Value;

            drNew["box_qty"] = System.DBNull.Value;
            drNew["bowl_qty"] = System.DBNull.Value;
            drNew["pce_qty"] = System.DBNull.Value;
            drNew["jqty"] = System.DBNull.Value;

            // ocode and dealdate come from m_dtRowMst, so the master row must be loaded before
            // rows are added.
            drNew["ocode"] = m_dtRowMst["ocode"];
            drNew["dealdate"] = m_dtRowMst["dealdate"];

            //allalor order_qty 초기화
            if (GVar.ConfigDB.AddonAllalor)
            {
                if(m_bizMode == BizMode.BUY)
                drNew["allalor_order_qty"] = 0;
            }

            //CP2201 추가 2016.01.14
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                drNew["blqty"] = System.DBNull.Value;
            }

      

            if (GVar.ConfigDB.AddonExpriation)
            {
                drNew["expriation_date"] = System.DBNull.Value;

                if (m_bizMode == BizMode.SALE)
                {
                    // 목록상태에서는 따로 보여지는 텍스트가 없어서 추가함.
                    drNew["expriation_date_sale"] = "등록/보기";
                }
                else // 매입
                {
                    // 출고내역 체크 여부 확인.
                    drNew["expriation_midx"] = System.DBNull.Value;
                }
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                drNew["lot_code"] = System.DBNull.Value;

                if (m_bizMode == BizMode.SALE)
                {
                    // 목록상태에서는 따로 보여지는 텍스트가 없어서 추가함.
                    drNew["lot_code_sale"] = "등록/보기";
                }
                else // 매입
                {
                    // 출고내역 체크 여부 확인.
                    drNew["mj_lot_midx"] = System.DBNull.Value;
                }
            }

            //belnenor 주문시 초기값 지정
            if (GVar.ConfigDB.AddonBelnenor)
            {
                if (m_bizMode == BizMode.BUY)
                {
                    drNew["lot_seq"] = 0;
                    drNew["lot_num"] = string.Empty;
                    drNew["lot_num_real"] = string.Empty;
                    drNew["lot_midx"] = System.DBNull.Value;
                }
            }

            // Weblink 매입수량 초기화
            if (GVar.ConfigDB.AddonWeblink)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    drNew["check_qnt"] = System.DBNull.Value;
                }
            }

            //매출전표 출하처별 메모 컬럼 값 초기화 - 2016.05.30
            if (GVar.ConfigDB.AddonCustomerProductBigo)
            {
                drNew["cust_product_bigo"] = string.Empty;
            }
            if (m_bizMode == BizMode.SALE)
            {
                drNew["buyprice"] = System.DBNull.Value;
                drNew["cost_self"] = System.DBNull.Value;
                if (GVar.ConfigDB.AddonSoltelio)
                {
                    drNew["factoryreferralno"] = System.DBNull.Value;
                    drNew["cargoinvoiceno"] = System.DBNull.Value;
                }
            }

            drNew["input_type"] = (int)DataInputPath.BASIC;

            if (GVar.ConfigDB.AddonWeblink)
            {
                // Weblink-limited users get their own user code and GetEmpName; all other cases
                // take the value of the employee box. With AddonCp2201Yn and a neighbour row,
                // these values are overwritten further down.
                if (GVar.LoginUser.IsWeblinkLimitYn == true) // 고객사 전용
                {
                    drNew["charge_code"] = GVar.LoginUser.UserCode;
                    drNew["charge_name"] = GetEmpName();
                }
                else
                {
                    drNew["charge_code"] = fbEmployee.GetCodeToInt();
                    drNew["charge_name"] = fbEmployee.Text;
                }
            }
            else
            {
                drNew["charge_code"] = fbEmployee.GetCodeToInt();
                drNew["charge_name"] = fbEmployee.Text;
            }
            drNew["data_creator"] = GVar.LoginUser.UserCode;
            drNew["data_updater"] = GVar.LoginUser.UserCode;

            // Administrators are tied to their own storehouse only when OptFixUserStore is on and
            // OptFixUserStoreAdmin is off; other users follow OptFixUserStore alone. When tied,
            // the row takes the login user's storehouse.
            bool isFixUserStoreLocal = false;

            if (GVar.LoginUser.IsAdmin || GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                if (GVar.ConfigDB.OptFixUserStore && !GVar.ConfigDB.OptFixUserStoreAdmin)
                {
                    isFixUserStoreLocal = true;
                }
            }
            else
            {
                isFixUserStoreLocal = GVar.ConfigDB.OptFixUserStore;
            }

            if (isFixUserStoreLocal)
            {
                drNew["scode"] = GVar.LoginUser.StoreHouseCode;
                drNew["sname"] = GVar.LoginUser.StoreHouseName;

                // Addon 설정 검사 : WMS
                if (GVar.ConfigDB.AddonWms)
                {
                    drNew["rcode"] = 0;
                    drNew["rname"] = "(미지정)";
                    drNew["rccode"] = 0;
                    drNew["rcname"] = "(미지정)";
                }
            }
            // 추가항목
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                drNew["pallet"] = "등록";
            }


            // At most one row means the new row is the only one, so defaults come from login and
            // form settings; otherwise values are copied from a neighbouring row.
            if (m_dtTableDet.Rows.Count <= 1)
            {
                // 로그인 사용자정보에서 기본값 가져오기

                // 로그인 사원이 창고 고정일 때 기본값을 다시 얻어서 설정한다.
                isFixUserStoreLocal = false;
                if (GVar.LoginUser.IsAdmin || GVar.LoginUser.IsAdminOrOfficeAdmin)
                {
                    if (GVar.ConfigDB.OptFixUserStore == true && GVar.ConfigDB.OptFixUserStoreAdmin == false)
                    {
                        isFixUserStoreLocal = true;
                    }
                }
                else
                {
                    isFixUserStoreLocal = GVar.ConfigDB.OptFixUserStore;
                }

                // OptSetProdScode overrides the tie, so the default storehouse is used even for a
                // tied user.
                if (GVar.ConfigDB.OptSetProdScode == true) isFixUserStoreLocal = false;

                if (isFixUserStoreLocal == false)
                {
                    // 거래할 창고는 업체별(거래처) 최근 창고값이나 로그인 사원의 창고값으로 표시함
                    // 창고기본값   
                    // 0 : 모두
                    // 1 : 첫째창고
                    // 2 : 업체별최근창고
                    int _scode;
                    string _shouseName;

                    _scode = GetDefaultStoreHouse(out _shouseName);
                    drNew["scode"] = _scode;
                    drNew["sname"] = _shouseName;


                    // Addon 설정 검사 : WMS
                    if (GVar.ConfigDB.AddonWms)
                    {
                        drNew["rcode"] = 0;
                        drNew["rname"] = "(미지정)";
                        drNew["rccode"] = 0;
                        drNew["rcname"] = "(미지정)";
                    }
                }


                // On the first row the project comes from fbProject; later rows copy gcode and
                // const_name from their neighbour.
                if (GVar.ConfigDB.AddonProjectManage)
                {
                    drNew["gcode"] = fbProject.GetCodeToInt();
                    drNew["const_name"] = fbProject.Text;
                }
            }
            else
            {
                // The neighbour is the next row when the new row sits at index 0, and the previous
                // row otherwise.
                int nIndex = m_dtTableDet.Rows.IndexOf(drNew);

                DataRow drAbove;

                if (nIndex == 0)
                {
                    // 입력포커스가 추가될 첫 행에 있는 상태일 때 다음행이 입력 드라마 정보가 됨.
                    drAbove = m_dtTableDet.Rows[nIndex + 1];
                }
                else
                {
                    // 입력포커스가 추가된 마지막 행일 때 직전행이 입력될 드라마 정보가 됨.
                    drAbove = m_dtTableDet.Rows[nIndex - 1];
                }


                // When the form setting read here is left at its default "True", slip_type is
                // carried over from the neighbour; any other value resets it to 0.
                if (m_cfgForm.GetValue("전표등록시구분값유지", "True") == "True")
                {
                    drNew["slip_type"] = drAbove["slip_type"];
                }
                else
                {
                    drNew["slip_type"] = (byte)0;
                }

                //담당자 template에 넣어주기  - 2015.10.01
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    drNew["charge_code"] = drAbove["charge_code"];
                    drNew["charge_name"] = drAbove["charge_name"];
                    drNew["charge_code_cp"] = drAbove["charge_code_cp"];
                    drNew["charge_name_cp"] = drAbove["charge_name_cp"];
                }



                // 입력포커스 이전행의 창고 및 공사현장 복사

                isFixUserStoreLocal = false;
                if (GVar.LoginUser.IsAdmin || GVar.LoginUser.IsAdminOrOfficeAdmin)
                {
                    if (GVar.ConfigDB.OptFixUserStore == true && GVar.ConfigDB.OptFixUserStoreAdmin == false)
                    {
                        isFixUserStoreLocal = true;
                    }
                }
                else
                {
                    isFixUserStoreLocal = GVar.ConfigDB.OptFixUserStore;
                }

                if (GVar.ConfigDB.OptSetProdScode == true) isFixUserStoreLocal = false;

                if (isFixUserStoreLocal == false)
                {
                    if (GVar.ConfigDB.OptSetProdScode == false)
                    {
                        // 반품시 창고값 미복사 기능 체크 추가
                        if (drAbove["qty"] != DBNull.Value && (double)drAbove["qty"] < 0d &&
                            GVar.ConfigDB.OptReturnStoreHouseUse == true &&
                            GVar.ConfigDB.OptReturnStoreHouseCode == (int)drAbove["scode"])
                        {
                            bool isFind = false;
                            // The search starts two rows up, skipping the neighbour known to use
                            // the return storehouse, and takes the first row with a positive scode
                            // other than OptReturnStoreHouseCode. Example: rows with scode 5, then
                            // 9 (the return store, qty -2), and the new row at index 2; i starts
                            // at 0 and finds 5, which is copied with its sname.
                            for (int i = nIndex - 2; i >= 0; i--)
                            {
                                int _scode = (int)m_dtTableDet.Rows[i]["scode"];
                                if ((_scode > 0) && (_scode != GVar.ConfigDB.OptReturnStoreHouseCode))
                                {
                                    isFind = true;
                                    drNew["scode"] = _scode;
                                    drNew["sname"] = m_dtTableDet.Rows[i]["sname"];
                                    // Addon 설정 검사 : WMS
                                    if (GVar.ConfigDB.AddonWms)
                                    {
                                        drNew["rcode"] = 0;
                                        drNew["rname"] = "(미지정)";
                                        drNew["rccode"] = 0;
                                        drNew["rcname"] = "(미지정)";
                                    }
                                    break;
                                }
                            }   // for

                            // 기본창고로 보상처리
                            if (isFind == false)
                            {
                                int _scode;
                                string _shouseName;

                                _scode = GetDefaultStoreHouse(out _shouseName);
                                drNew["scode"] = _scode;
                                drNew["sname"] = _shouseName;

                                // Addon 설정 검사 : WMS
                                if (GVar.ConfigDB.AddonWms)
                                {
                                    drNew["rcode"] = 0;
                                    drNew["rname"] = "(미지정)";
                                    drNew["rccode"] = 0;
                                    drNew["rcname"] = "(미지정)";
                                }
                            }
                        }
                        else
                        {
                            // In the ordinary case the neighbour's storehouse is copied. Whenever
                            // a storehouse is set, any WMS location is reset to code 0.
                            drNew["scode"] = drAbove["scode"];
                            drNew["sname"] = drAbove["sname"];
                            // Addon 설정 검사 : WMS
                            if (GVar.ConfigDB.AddonWms)
                            {
                                drNew["rcode"] = 0;
                                drNew["rname"] = "(미지정)";
                                drNew["rccode"] = 0;
                                drNew["rcname"] = "(미지정)";
                            }
                        }
                    }


                    // 품목별 창고 설정 시 기본창고 사용
                    if (GVar.ConfigDB.OptSetProdScode == true)
                    {
                        int _scode;
                        string _shouseName;
                        _scode = GetDefaultStoreHouse(out _shouseName);
                        drNew["scode"] = _scode;
                        drNew["sname"] = _shouseName;

                        // Addon 설정 검사 : WMS
                        if (GVar.ConfigDB.AddonWms)
                        {
                            drNew["rcode"] = 0;
                            drNew["rname"] = "(미지정)";
                            drNew["rccode"] = 0;
                            drNew["rcname"] = "(미지정)";
                        }
                    }
                }   // fix

                // The project is copied from the neighbour whatever the storehouse rules decided.
                drNew["gcode"] = drAbove["gcode"];
                drNew["const_name"] = drAbove["const_name"];

                if (m_bizMode == BizMode.SALE)
                {
                    if (GVar.Db.DbUser == "cust_beta" || GVar.Db.DbUser == "cust_gamma")
                    {
                        // The new line inherits the neighbour's receipt_print_cnt, which
                        // DeleteDetail later reads to detect printed slips.
                        drNew["receipt_print_cnt"] = drAbove["receipt_print_cnt"];
                    }
                }
            }
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                // The print type is parsed as an int from the selected value of the combo, which
                // therefore must hold a numeric value.
                drNew["brinelix_print_type"] = int.Parse(cmbChangeBrinelixPrintType.SelectedValue.ToString());
            }
            // A row below another row receives that row's shipping fields through CopyShippingInfo
            // with an explicit target. A row at index 0 instead triggers
            // ClearEmptyRowShippingInfo, which acts only when the table holds that single row.
            int after_insert_pos = m_dtTableDet.Rows.IndexOf(drNew);
            if (after_insert_pos > 0)
            {
                CopyShippingInfo(m_dtTableDet.Rows[after_insert_pos - 1], drNew);
            }
            else
            {
                ClearEmptyRowShippingInfo();
            }
            return drNew;

        }

        // 창고기본값 :: 매입/매출에 따른 기본창고
        private int GetDefaultStoreHouse(out string _storehouseName)
        {
            // Returns a storehouse code for a new row, with its name through _storehouseName,
            // starting from the login user's storehouse. Form setting "1" takes the first cached
            // storehouse for the master's ocode, and "2" uses the storehouse on the latest master
            // slip (max midx) of the customer in fbCustomer. "0" or any other value keeps the
            // login user's storehouse.
            int _scode = GVar.LoginUser.StoreHouseCode;
            _storehouseName = GVar.LoginUser.StoreHouseName;

            string _cfgValue = m_cfgForm.GetValue("창고기본값", "0");
            switch (_cfgValue)
            {
                case "1":   // 첫째창고
                    // m_dtRowMst["ocode"] is cast directly to int, so the master row must be
                    // loaded with an int ocode.
                    _scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, (int)m_dtRowMst["ocode"], out _storehouseName);
                    break;
                case "2":   // 업체별최근창고
                    StringBuilder _sbCmd = new StringBuilder();
                    _sbCmd.AppendFormat("select d.scode from {0} d", DET_TABLE_NAME);
                    _sbCmd.AppendFormat(" where d.midx=(select max(midx) from {0} where ccode={1})", MST_TABLE_NAME, fbCustomer.GetCodeToInt());
                    _sbCmd.Append(" group by d.scode");
                    // The query groups the latest slip's lines by scode. When it yields a value,
                    // that value is cast to int and its name is looked up; otherwise the login
                    // defaults stay. Example: if every line of the customer's latest slip uses
                    // scode 3, the result is 3 with its name.
                    object scode = GVar.Db.ExecuteScalarObject(_sbCmd.ToString());
                    if (scode != null)
                    {
                        _scode = (int)scode;
                        _storehouseName = StoreHousesTable.GetName(_scode.ToString(), GVar.Db);
                    }
                    break;
            }

            return _scode;
        }
    }
}
