/*
 * Pushes the stock quantities of the report's products to the Naver products they are mapped to.
 * ProdOutSyncNaver validates and asks the user to confirm. It then takes the report rows,
 * optionally without subtotal rows, and GetStockByNaverMapping expands them into one row per
 * mapping, carrying both the report quantity and the product-master quantity. Each row is sent
 * using OAuth that SetOAuthByKey requests only when the mapping key changes, and failures are
 * collected through SetNaverErrDataTable. Results are bound to the grid and exported to Excel, and
 * then a success toast or the error dialog is shown.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Printing;
using MjWpfForms;
using J3Main.UserControls;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    public partial class StockFinalReportUC : MdiChildCommon
    {
        /// <summary>
        /// Builds one output row per (report row, sync mapping) pair, so a product with two mapped
        /// Naver products yields two rows and an unmapped product yields none. final_qty, isSuccess
        /// and sMsg stay empty here and are filled by ProdOutSyncNaver after sending.
        /// </summary>
        private DataTable GetStockByNaverMapping(MjLib.DB.Database _db, DataTable _stockTable)
        {
            string sQuery = string.Empty;

            sQuery = " SELECT a.pcode, a.om_key, a.om_pcode, a.om_opcode, b.code1 AS pcode1, b.name AS pname, b.user_define9 AS able_qty";
            sQuery += " FROM om_prod_sync AS a ";
            sQuery += " INNER JOIN product_m AS b ON a.pcode = b.code ";

            // The whole mapping table is loaded once and filtered in memory per report row; this
            // query runs even when the report table turns out to be empty.
            DataTable syncTable = _db.GetDataTable(sQuery, true, false);

            DataTable resultTable = new DataTable();
            resultTable.Columns.Add("pcode", typeof(string));
            resultTable.Columns.Add("pcode1", typeof(string));
            resultTable.Columns.Add("pname", typeof(string));
            resultTable.Columns.Add("om_key", typeof(int));
            resultTable.Columns.Add("om_pcode", typeof(string));
            resultTable.Columns.Add("om_opcode", typeof(string));
            resultTable.Columns.Add("cur_qty", typeof(double));
            resultTable.Columns.Add("able_qty", typeof(double));
            resultTable.Columns.Add("final_qty", typeof(double));
            resultTable.Columns.Add("isSuccess", typeof(string));
            resultTable.Columns.Add("sMsg", typeof(string));

            if (_stockTable == null || _stockTable.Rows.Count == 0)
            {
                return resultTable;
            }

            foreach (DataRow row in _stockTable.Rows)
            {
                // Without a pcode column the key is empty, so only mappings whose pcode is empty
                // would match.
                string pcode = (row.Table.Columns.Contains("pcode") ? row["pcode"].ToString() : "");
                // Single quotes are doubled because the value is embedded in a DataTable filter
                // expression, where an unescaped quote would break the expression.
                DataRow[] mappingRows = syncTable.Select("pcode = '" + pcode.Replace("'", "''") + "'");

                foreach (DataRow mapRow in mappingRows)
                {
                    double curQty = 0.0d;
                    double ableQty = 0.0d;
                    try
                    {
                        // A DBNull or non-numeric quantity makes Convert throw, and the catch
                        // turns it into 0.
                        curQty = Convert.ToDouble(row["cur_qty"]);
                    }
                    catch
                    {
                        curQty = 0.0d;
                    }

                    try
                    {
                        ableQty = Convert.ToDouble(mapRow["able_qty"]);
                    }
                    catch
                    {
                        ableQty = 0.0d;
                    }

                    DataRow inserRow = resultTable.NewRow();
                    inserRow["pcode"] = mapRow["pcode"].ToString();
                    inserRow["pcode1"] = mapRow["pcode1"].ToString();
                    inserRow["pname"] = mapRow["pname"].ToString();
                    // The string is stored into an int column, so the DataTable converts it back
                    // to an integer on assignment.
                    inserRow["om_key"] = mapRow["om_key"].ToString();
                    inserRow["om_pcode"] = mapRow["om_pcode"].ToString();
                    inserRow["om_opcode"] = mapRow["om_opcode"].ToString();
                    inserRow["cur_qty"] = curQty;
                    // A negative master quantity is clamped, e.g. -4 becomes 0, while cur_qty is
                    // kept as is and may still be negative.
                    inserRow["able_qty"] = (ableQty < 0 ? 0 : ableQty);

                    resultTable.Rows.Add(inserRow);
                }
            }

            resultTable.AcceptChanges();
            DataView dv = resultTable.DefaultView;
            // Sorting by om_key keeps rows for the same store key together, so SetOAuthByKey's
            // one-key cache re-authenticates once per key run instead of on every alternation.
            dv.Sort = "om_key ASC, pcode ASC";
            return dv.ToTable();
        }

        // 네이버 - 재고연동
        private bool ProdOutSyncNaver()
        {
            MjLib.DB.Database db = GVar.Db;

            if (!IsValidProdOutSyncNaver(db))
            {
                return false;
            }

            if (MjLib.MsgBox.ShowYesNo("해당 기능은 선택한 사업장의 창고에 있는 최종재고와\r\r상품정보의 본사 재고를 합산하여 \r\r연결된 네이버 상품정보로 재고를 연동하는 기능입니다. \r\r계속하시겠습니까?", Properties.Resources.Str01055, false) == MessageBoxResult.No) return false;

            {
                dtSoldTable = null;
                dtInsertTable = null;

                m_dtTable_copy = null;

                dataGrid_torrovik_3.ItemsSource = null;

                int successCnt = 0;

                m_dtTable_Err_Naver = m_ModNaver.GetErrEmptyTable().Copy();

                // With the subtotal checkbox on, only rows whose isSubTotal is 0 are sent, so
                // subtotal lines do not become stock updates.
                var result = (chkSubTotal.IsChecked == true) ? m_dtTable.AsEnumerable().Where(r => r.Field<int>("isSubTotal") == 0) : m_dtTable.AsEnumerable();

                // CopyToDataTable throws on an empty sequence, so an empty schema clone is used
                // instead.
                m_dtTable_copy = result.Any() ? result.CopyToDataTable() : m_dtTable.Clone();

                string sMsg = string.Empty;

                this.Cursor = Cursors.Wait;

                DataTable dt = GetStockByNaverMapping(db, m_dtTable_copy);
                if (dt == null || dt.Rows.Count == 0)
                {
                    this.Cursor = Cursors.Arrow;
                    FloatMsg.Show("매핑된 상품이 없거나 재고를 구할 수 없습니다.", false, 1000);
                    return false;
                }

                ProgressDialog ps = new ProgressDialog();
                ps.Show(Owner, "네이버 재고 동기화중...", dt.Rows.Count);

                // Clearing the cached key forces a fresh OAuth request for the first row of this
                // run.
                _lastOAuthKey = -1;

                foreach (DataRow row in dt.Rows)
                {
                    int omKey = GMod.ConvertToInt(row["om_key"]);
                    string om_pcode = row["om_pcode"].ToString();
                    // Example: cur_qty 5 and able_qty 3 send 8; cur_qty -10 and able_qty 3 give
                    // -7, which the next line clamps to 0.
                    double iTotalQty = GMod.ConvertToDouble(row["cur_qty"]) + GMod.ConvertToDouble(row["able_qty"]);
                    iTotalQty = iTotalQty < 0 ? 0 : iTotalQty;

                    // When authentication fails, the row is logged as an error and skipped, so its
                    // final_qty, isSuccess and sMsg stay empty in the grid.
                    if (!SetOAuthByKey(db, omKey))
                    {
                        SetNaverErrDataTable(row, "OAuth 인증 실패");
                        ps.Increase();
                        continue;
                    }

                    {
                        string sResultMsg = string.Empty;

                        JObject ret = m_ModNaver.NaverProductUpdate_torrovik(db, om_pcode, 1, row, iTotalQty, out sResultMsg, false, true, omKey);

                        bool sendSucsess = false;
                        if (ret != null)
                        {
                            try
                            {
                                // A send counts as successful only if the response echoes back the
                                // same channel product number that was sent.
                                if ((ret["smartstoreChannelProductNo"]?.ToString() ?? "") == om_pcode) sendSucsess = true;
                            }
                            catch
                            {
                                sendSucsess = false;
                            }
                        }

                        if (!sendSucsess)
                        {
                            sMsg = " 전송 실패";
                            SetNaverErrDataTable(row, "재고 반영 실패 " + sResultMsg);
                        }
                        else
                        {
                            sMsg = " 전송 성공";
                            successCnt++;
                        }

                        #region UPDATE DATA

                        // The quantity is written back even on failure, showing what was
                        // attempted.
                        row["final_qty"] = iTotalQty;
                        row["isSuccess"] = sMsg;
                        row["sMsg"] = sResultMsg;

                        ps.Increase();

                        #endregion
                    }
                }

                ps.Close();
                this.Cursor = Cursors.Arrow;

                dataGrid_torrovik_3.ItemsSource = dt;

                // Export runs after the grid is bound, whatever the outcome, so the file includes
                // the per-row results.
                ExportNaverExcel();

                if (m_dtTable_Err_Naver != null)
                {
                    if (m_dtTable_Err_Naver.Rows.Count > 0)
                    {
                        // The summary compares the count of mapped rows with the count of
                        // successes, e.g. "10건 중 8건".
                        ShowNaverErrDataTable("※ 처리대상 " + dt.Rows.Count.ToString() + "건 중 " + successCnt.ToString() + "건 성공");
                    }
                    else
                    {
                        FloatMsg.Show("※ 전송 성공 하였습니다.", this, false, 1000);
                    }
                }
                else
                {
                    FloatMsg.Show("※ 전송 성공 하였습니다.", this, false, 1000);
                }
            }

            return true;
        }

        private void ShowNaverErrDataTable(string _sMsg)
        {
            SLinkerErrDialog dlg = new SLinkerErrDialog(4);
            dlg.m_dtTable = m_dtTable_Err_Naver;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = Owner;
            dlg.ShowDialog();
        }

        /// <summary>
        /// Appends one error line in the form "[pcode1]pname" with the Naver product code. The
        /// option code is added only when it is non-empty, and the reason follows on a new line.
        /// </summary>
        private void SetNaverErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow drNew = m_dtTable_Err_Naver.NewRow();
            drNew["midx"] = "[" + _nRow["pcode1"].ToString() + "]" + _nRow["pname"].ToString();
            drNew["msg"] = "네이버 상품코드: " + _nRow["om_pcode"].ToString();

            if (!string.IsNullOrEmpty(_nRow["om_opcode"].ToString()))
            {
                drNew["msg"] += ", 옵션코드:" + _nRow["om_opcode"].ToString();
            }

            drNew["msg"] += Environment.NewLine + _sMsg;

            m_dtTable_Err_Naver.Rows.Add(drNew);
        }

        /// <summary>
        /// Keeps a single cached key. Repeated calls for the same om_key succeed without a request,
        /// and a failed request leaves the previous key cached.
        /// </summary>
        private bool SetOAuthByKey(MjLib.DB.Database _db, int omKey)
        {
            if (_lastOAuthKey == omKey) return true;
            if (!m_ModNaver.RequestOAuth(_db, omKey, false)) return false;

            _lastOAuthKey = omKey;
            return true;
        }

        /// <summary>
        /// Exports the grid as bound at that moment; if the grid reference is null, nothing is
        /// written.
        /// </summary>
        private void ExportNaverExcel()
        {
            if (dataGrid_torrovik_3 != null)
            {
                GMod.ExportToExcel(dataGrid_torrovik_3);
            }
        }
    }
}
