/*
 * Builds product-code search SQL over the slip master and detail tables, links detail lines to
 * construction sites by name, switches grid columns and buttons for the shipment-confirmation
 * feature, records or removes shipment confirmations for selected lines, and copies one selected
 * slip into a new estimate master row and detail rows. The confirm and cancel handlers gather
 * (midx, seq) keys from the grid selection and pass each to SaleOutSaveDel. They then flag the
 * sale list screen, reload an open entry screen that shows the last changed slip, and re-query
 * this list. The estimate path runs GetEstimatePrintData, which loads the customer, fills the
 * master through DataCopyMasterMain and DataCopyMasterAssignEstimate, reads lines with LoadDet and
 * fills detail rows in DataCopyDetailMain. Results are kept in the shared fields m_dtRowMst,
 * m_estMstIdx and m_dtTableDet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;
namespace J3Main
{
    /// <summary>
    /// 영수증  리스트
    /// </summary>
    public partial class ReceiptManageUC : MdiChildCommon
    {
        #region 멤버변수

        //-------------------------------
        // [거래명세표 --> ] 견적서, 작업일보
        //-------------------------------
        #endregion

        #region private 함수
    
        /// <summary>
        ///  품목으로 [ReceiptList] 리스트 조회 SQL만들기
        /// </summary>
        /// <param name="_bRefreshSQL">필터링된 SQL 리프레쉬 여부</param>
        /// <returns></returns>
        private string GetPcodeSearchQuery(bool _bRefreshSQL, bool bStand, string _sWHERE)
        {
            string sQry = string.Empty;

            // When _bRefreshSQL is true the query returns only midx values. _sWHERE is appended
            // right after the joins and followed by " AND b.pcode = ...", so it must already hold
            // a WHERE clause with at least one condition.
            if (_bRefreshSQL)
            {
                // The standard form keeps a slip only when every one of its detail lines carries
                // the searched product code.
                if (bStand)
                {
                    //표준양식, 실제 찾은 품목코드의 건만인 거래명세서를 추려낸다 
                    sQry = " SELECT pmidx.midx ";
                    // pmidx pairs cnt_p, the number of matching lines per slip, with cnt_all, the
                    // total lines of that same slip. Example: a slip with 3 lines, all of product
                    // 7, gives cnt_p 3 and cnt_all 3 and is kept. If only 2 match, cnt_p 2 differs
                    // from cnt_all 3 and the slip is dropped.
                    sQry += " FROM (SELECT a.midx, a.cnt_p, b.cnt_all";
                    sQry += " FROM (SELECT a.midx, count(*) AS cnt_p";
                    sQry += " FROM ((" + m_table1M + " AS a";
                    sQry += " INNER JOIN " + m_table1D + " AS b ON a.midx = b.midx)";
                    // The inner join to customers means a slip whose ccode has no customers row is
                    // never counted.
                    sQry += " INNER JOIN customers AS d ON a.ccode = d.code)";
                    // The product code is inserted without quotes, so it is compared as a numeric
                    // literal.
                    sQry += _sWHERE + " AND b.pcode = " + fbProduct.Code;
                    sQry += " GROUP BY a.midx) AS a";
                    sQry += " INNER JOIN (";
                    // cnt_all counts every detail line of each slip returned by the inner
                    // subquery, not only the lines with the product.
                    sQry += " SELECT a.midx, count(*) as cnt_all";
                    sQry += " FROM " + m_table1D + " AS a";
                    sQry += " INNER JOIN (";
                    sQry += " SELECT a.midx";
                    sQry += " FROM ((" + m_table1M + " AS a";
                    sQry += " INNER JOIN " + m_table1D + " AS b ON a.midx = b.midx)";
                    sQry += " INNER JOIN customers AS d ON a.ccode = d.code)";
                    sQry += _sWHERE + " AND b.pcode = " + fbProduct.Code;
                    sQry += " GROUP BY a.midx) AS b on a.midx = b.midx";
                    sQry += " GROUP BY a.midx";
                    sQry += ") AS b on a.midx = b.midx";
                    sQry += ") AS pmidx ";
                    sQry += " WHERE pmidx.cnt_p = pmidx.cnt_all";
                }
                else
                {
                    // 요약양식, 품목코드 검색
                    sQry = " SELECT a.midx";
                    // In the summary form the subquery yields each slip holding the product once,
                    // but joining it back to the detail table returns one midx row per detail
                    // line. Example: a slip with 4 lines, one of them the product, appears 4
                    // times.
                    sQry += " FROM " + m_table1D + " AS a";
                    sQry += " INNER JOIN (";
                    sQry += " SELECT a.midx";
                    sQry += " FROM ((" + m_table1M + " AS a";
                    sQry += " INNER JOIN " + m_table1D + " AS b ON a.midx = b.midx)";
                    sQry += " INNER JOIN customers AS d ON a.ccode = d.code)";
                    sQry += _sWHERE + " AND b.pcode = " + fbProduct.Code;
                    sQry += " GROUP BY a.midx) AS b on a.midx = b.midx";
                }
            }
            else
            {
                // With _bRefreshSQL false the result is detail rows plus master date, customer,
                // office and remarks. These rows are read from sale_m and sale_d directly, not
                // from m_table1M and m_table1D.
                sQry += " SELECT a.dealdate, a.ccode, a.ocode, a.remarks, b.* FROM ";
                sQry += " sale_m AS a INNER JOIN sale_d AS b ON a.midx = b.midx";

                // The IN list uses the same count comparison as the standard form, inverted so
                // that it keeps mixed slips where only some lines carry the product.
                sQry += " WHERE a.midx IN (";
                sQry += " SELECT pmidx.midx ";
                sQry += " FROM (SELECT a.midx, a.cnt_p, b.cnt_all";
                sQry += " FROM (SELECT a.midx, count(*) AS cnt_p";
                sQry += " FROM ((" + m_table1M + " AS a";
                sQry += " INNER JOIN " + m_table1D + " AS b ON a.midx = b.midx)";
                sQry += " INNER JOIN customers AS d ON a.ccode = d.code)";
                sQry += _sWHERE + " AND b.pcode = " + fbProduct.Code;
                sQry += " GROUP BY a.midx) AS a";
                sQry += " INNER JOIN (";
                sQry += " SELECT a.midx, count(*) as cnt_all";
                sQry += " FROM " + m_table1D + " AS a";
                sQry += " INNER JOIN (";
                sQry += " SELECT a.midx";
                sQry += " FROM ((" + m_table1M + " AS a";
                sQry += " INNER JOIN " + m_table1D + " AS b ON a.midx = b.midx)";
                sQry += " INNER JOIN customers AS d ON a.ccode = d.code)";
                sQry += _sWHERE + " AND b.pcode = " + fbProduct.Code;
                sQry += " GROUP BY a.midx) AS b on a.midx = b.midx";
                sQry += " GROUP BY a.midx";
                sQry += ") AS b on a.midx = b.midx";
                sQry += ") AS pmidx ";
                sQry += " WHERE pmidx.cnt_p <> pmidx.cnt_all";
                sQry += ")";

                // Only the lines with the product are returned. Example: a slip with 3 lines, 2 of
                // them the product, contributes those 2 lines, while a slip where all 3 match is
                // excluded by the IN list.
                sQry += " AND b.pcode = " + fbProduct.Code;
                // Rows are ordered by slip and then line number, so the lines of one slip stay
                // together.
                sQry += " ORDER BY a.midx, b.seq";
            }
            return sQry;
        }

        /// <summary>
        /// 오프라인모드 UI 재구성
        /// </summary>    
        private void visibleSetOfOfflineMode()
        {
            // Offline mode changes only the email send button here.
            btnSendEmail.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Works on each loaded row that has no site (gcode 0) and a product remark. It looks for a
        /// visible construction site of the same customer and office whose name equals that remark.
        /// On a match it saves the site code into sale_d and copies the site fields into the
        /// in-memory row, so the grid shows them without a new query.
        /// </summary>
        private void matchingConst()
        {
            string sQry = string.Empty;

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                // Convert.ToInt32 throws on DBNull, so gcode must hold a value in every row. Rows
                // already linked to a site are skipped.
                if (Convert.ToInt32(m_dtTable.Rows[i]["gcode"]) == 0 && !string.IsNullOrEmpty(m_dtTable.Rows[i]["prod_remarks"].ToString()))
                {
                    sQry = "SELECT *";
                    sQry += " FROM constrt AS c";
                    sQry += " INNER JOIN customer_x_constrt AS cx ON(c.code = cx.gcode)";
                    sQry += " WHERE cx.ccode = " + m_dtTable.Rows[i]["ccode"].ToString();
                    // Single quotes in the remark are doubled, so a name containing an apostrophe
                    // stays one SQL string literal.
                    sQry += " AND c.const_name = '" + m_dtTable.Rows[i]["prod_remarks"].ToString().Replace("'", "''") + "'";
                    sQry += " AND c.ocode = " + m_dtTable.Rows[i]["ocode"].ToString();
                    sQry += " AND c.hidden = 0";

                    // When no site matches, GetDataRow's null result leaves the row untouched.
                    DataRow row = GVar.Db.GetDataRow(sQry);

                    if (row != null)
                    {
                        // The update targets sale_d by midx and seq, whichever table m_table1D
                        // names.
                        updateConst(Convert.ToInt32(row["code"]), Convert.ToInt32(m_dtTable.Rows[i]["midx"]), Convert.ToInt32(m_dtTable.Rows[i]["seq"]));

                        m_dtTable.Rows[i]["gcode"] = row["code"];
                        m_dtTable.Rows[i]["const_name"] = row["const_name"];
                        // The alias puts the code in brackets before the name. For example, code
                        // 12 and name "North Hall" give "[12] North Hall".
                        m_dtTable.Rows[i]["const_alias"] = "[" + row["code"] + "] " + row["const_name"];
                        m_dtTable.Rows[i]["const_cust_charge_name"] = row["cust_charge_name"];
                        m_dtTable.Rows[i]["const_hpno"] = row["hpno"];
                        m_dtTable.Rows[i]["const_faxno"] = row["faxno"];
                        m_dtTable.Rows[i]["const_remarks"] = row["remarks"];
                        m_dtTable.Rows[i]["const_email"] = row["email"];
                    }
                }
            }
        }

        /// <summary>
        /// Writes the site code onto one detail line, identified by its slip index and line number.
        /// </summary>
        private void updateConst(int gcode, int midx, int seq)
        {
            GVar.Db.ExecuteNonQuery("UPDATE sale_d SET gcode = " + gcode + " WHERE midx = " + midx + " AND seq = " + seq);
        }

        private void SetSaleOutView()
        {
            // With the shipment-result add-on on and in sale mode, only the result column, the
            // confirm and cancel buttons and dck_DealNum are switched. The receipt date and
            // publisher columns are left as they are.
            if (GVar.ConfigDB.AddonSaleOutResult && (m_bizMode == BizMode.SALE))
            {
                // The standard print form cannot confirm or cancel shipment, so the buttons are
                // disabled and the result column is hidden. The summary form turns them back on.
                if (rdoPrnStand.IsChecked == true)
                {
                    dataGrid1.Columns["saleoutresult"].Visible = false;
                    btnSaleOut.IsEnabled = false;
                    btnOutCancel.IsEnabled = false;
                    dck_DealNum.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    dataGrid1.Columns["saleoutresult"].Visible = true;
                    btnSaleOut.IsEnabled = true;   
                    btnOutCancel.IsEnabled = true; 
                    dck_DealNum.Visibility = System.Windows.Visibility.Visible;
                }                
            }
            else
            {
                // Without the add-on, sale mode hides the receipt date and publisher columns for
                // the standard form and restores them for the summary form. Other business modes
                // change nothing.
                if (m_bizMode == BizMode.SALE)
                {
                    if (rdoPrnStand.IsChecked == true)
                    {
                        // Visibility and position are saved before hiding, so the summary branch
                        // can put the column back where the user had it.
                        b_reptDate = col_receipt_date.Visible;
                        i_VisibleIndex_reptDate = col_receipt_date.VisibleIndex; 

                        col_receipt_date.Visible = false;
                        col_receipt_date.ShowInColumnChooser = false;


                        iReceiptPublisherVisibleIndex = col_receipt_publisher.VisibleIndex;

                        bIsReceiptPublisherVisible = col_receipt_publisher.Visible;

                        col_receipt_publisher.Visible = false;
                        col_receipt_publisher.ShowInColumnChooser = false;
                    }
                    else
                    {
                        // The grid setting is stored as boolean text with "False" as its default,
                        // and bool.Parse throws on any other text. When the setting is false, the
                        // saved visibility is restored. A saved index of -1 means nothing is saved
                        // yet and is replaced by the column's current position.
                        if (!bool.Parse(m_cfgGrid.GetValue("receipt_date", false.ToString())))
                        {
                            if (i_VisibleIndex_reptDate == -1) { i_VisibleIndex_reptDate = col_receipt_date.VisibleIndex; }
                            col_receipt_date.Visible = b_reptDate;

                            col_receipt_date.VisibleIndex = i_VisibleIndex_reptDate;
                            // After restoring, the stored index is set one below the restored
                            // position. Example: a column restored to index 5 stores 4 for the
                            // next restore.
                            i_VisibleIndex_reptDate = col_receipt_date.VisibleIndex - 1;
                        }
                        else 
                        {
                            // A true setting forces the column visible and reuses the saved
                            // position only if one exists.
                            col_receipt_date.Visible = true;

                            if (i_VisibleIndex_reptDate != -1)
                            {
                                col_receipt_date.VisibleIndex = i_VisibleIndex_reptDate;
                            }
                        }

                        col_receipt_date.ShowInColumnChooser = true;

                        // The same restore rules as for the receipt date column apply here to the
                        // publisher column, using its own saved state.
                        if (!bool.Parse(m_cfgGrid.GetValue("receipt_publisher", false.ToString())))
                        {
                            if (iReceiptPublisherVisibleIndex == -1) { iReceiptPublisherVisibleIndex = col_receipt_publisher.VisibleIndex; }
                            col_receipt_publisher.Visible = bIsReceiptPublisherVisible;

                            col_receipt_publisher.VisibleIndex = iReceiptPublisherVisibleIndex;
                            iReceiptPublisherVisibleIndex = col_receipt_publisher.VisibleIndex - 1;
                        }
                        else
                        {
                            col_receipt_publisher.Visible = true;
                            if (iReceiptPublisherVisibleIndex != -1)
                            {
                                col_receipt_publisher.VisibleIndex = iReceiptPublisherVisibleIndex;
                            }
                        }

                        col_receipt_publisher.ShowInColumnChooser = true;
                    }
                }
            }

        }

        /// <summary>
        /// 출고확정 이벤트
        /// </summary>
        private void btnSaleOut_Click(object sender, RoutedEventArgs e)
        {
            string sQry = string.Empty;
            int iSPCount = 0;
            int _imidx = -1;

            // For users without the confirm permission the click is ignored and no message is
            // shown.
            if (!GVar.Auth.IsSaleOutFix) return;

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("출고확정할 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            List<KeyValuePair<int, int>> keylist = new List<KeyValuePair<int, int>>();

            foreach (DataRowView obj in dataGrid1.SelectedItems)
            {
                // Only lines with a nonzero slip index and no shipment result yet are taken, so
                // already confirmed lines in the selection are skipped.
                if (GMod.ConvertToInt(obj.Row["midx"].ToString()) != 0 && obj.Row["saleoutresult"].ToString() == string.Empty)
                {
                    keylist.Add(new KeyValuePair<int, int>(GMod.ConvertToInt(obj.Row["midx"].ToString()), GMod.ConvertToInt(obj.Row["seq"].ToString())));
                }
            }

            if (keylist.Count == 0)
            {
                MessageBox.Show("선택한 자료 중 출고확정할 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            // Nothing is written unless the user answers Yes.
            if (MessageBox.Show("현재 선택된 자료를 출고확정하겠습니까?", J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) return;
            
            this.Cursor = Cursors.Wait;

            ProgressDialog prgdlg = new ProgressDialog();
            prgdlg.Show(Owner, "거래명세표 출고확정중...", keylist.Count);

            // Keys are processed in selection order. The first failure ends the loop, so later
            // keys are not attempted and the counters reflect only the successful ones.
            foreach (var item in keylist)
            {
                if (!SaleOutSaveDel(item.Key, item.Value, 0))
                {
                    MsgBox.ShowError("출고확정시 오류가 발생하였습니다.", "");
                    break;
                }
                // _imidx ends as the slip of the last success, and only that slip is reloaded in
                // an open entry screen.
                _imidx = item.Key;
                iSPCount++;
                prgdlg.Increase();
            }
            prgdlg.Close();

            this.Cursor = Cursors.Arrow;

            // The other screens and this list are refreshed only when at least one line changed.
            if (iSPCount > 0)
            {
                SendDataChangedMsg("SaleManageUC");
                if (_imidx != -1)
                {
                    tradeDataRefresh(_imidx);
                }
                DataQuery();
            }
        }

        /// <summary>
        /// 출고 취소 이벤트
        /// </summary>
        private void btnOutCancel_Click(object sender, RoutedEventArgs e)
        {
            string sQry = string.Empty;
            int iSPCount = 0;
            int _imidx = -1;

            // For users without the cancel permission the click is ignored and no message is
            // shown.
            if (!GVar.Auth.IsSaleOutCancle) return;

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("출고취소할 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            List<KeyValuePair<int, int>> keylist = new List<KeyValuePair<int, int>>();

            foreach (DataRowView obj in dataGrid1.SelectedItems)
            {
                // This is the reverse of the confirmation filter: only lines that already have a
                // shipment result can be cancelled.
                if (GMod.ConvertToInt(obj.Row["midx"].ToString()) != 0 && obj.Row["saleoutresult"].ToString() != string.Empty)
                {
                    keylist.Add(new KeyValuePair<int, int>(GMod.ConvertToInt(obj.Row["midx"].ToString()), GMod.ConvertToInt(obj.Row["seq"].ToString())));
                }
            }

            if (keylist.Count == 0)
            {
                MessageBox.Show("선택한 자료 중 출고취소할 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return;
            }

            if (MessageBox.Show("현재 선택된 자료를 출고취소하겠습니까?", J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) return;

            this.Cursor = Cursors.Wait;

            ProgressDialog prgdlg = new ProgressDialog();
            prgdlg.Show(Owner, "거래명세표 출고취소중...", keylist.Count);

            foreach (var item in keylist)
            {
            
                    // Type 1 deletes the confirmation row, and the first failure stops the loop as
                    // in confirmation.
                    if (!SaleOutSaveDel(item.Key, item.Value, 1))
                    {
                        MsgBox.ShowError("출고확정시 오류가 발생하였습니다.", "");
                        break;
                    }
                   
               

                _imidx = item.Key;
                iSPCount++;
                prgdlg.Increase();
            }
            prgdlg.Close();

            this.Cursor = Cursors.Arrow;

            if (iSPCount > 0)
            {
                SendDataChangedMsg("SaleManageUC");
                if (_imidx != -1)
                {
                    tradeDataRefresh(_imidx);
                }
                DataQuery();
            }
        }

        /// <summary>
        /// Type 0 inserts a confirmation row for the line with the current user. Type 1 deletes the
        /// row for the same midx and seq.
        /// </summary>
        private bool SaleOutSaveDel(int _iMidx, int _iSeq, int _iType)
        {
            bool bSucceed = true;
            string sQry = string.Empty;

            //출고확정[입력 : 0]
            if (_iType == 0)
            {
                sQry = string.Empty;
                sQry = "INSERT INTO sale_out";
                sQry += " (midx, seq, data_created, data_creator) VALUES (";
                sQry += _iMidx.ToString();
                sQry += "," + _iSeq.ToString();
                // now() is evaluated by the database, so the timestamp is the server's time.
                sQry += ", now() ";                
                sQry += ", " + GVar.LoginUser.UserCode.ToString();
                sQry += ")";                
            }
            //출고확정취소[삭제 : 1]
            else if(_iType == 1)
            {
                sQry = string.Empty;
                sQry = "DELETE FROM sale_out WHERE midx = " + _iMidx.ToString() + " and seq = " + _iSeq.ToString();
            }

            // Zero affected rows counts as failure. For example, deleting a confirmation that was
            // already removed elsewhere returns false and stops the caller's loop.
            if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
            {
                bSucceed = false;
            }
            return bSucceed;
        }

        #endregion
        #region 견적서 생성
        /// <summary>
        /// Returns -1 when the selection spans more than one slip or when the master or detail copy
        /// fails, and -2 when the detail lines cannot be cast. Otherwise it returns the count of
        /// receiptList. Only the first selected row is added to that list, so a successful call
        /// returns 1 after copying that one slip. Expects at least one selected row.
        /// </summary>
        private int GetEstimatePrintData(List<PrintData> _printDataList, int _productLineNumber = -1)
        {
            List<DataRowView> receiptList = new List<DataRowView>();
            receiptList.Add((DataRowView)dataGrid1.SelectedItems[0]);

            // 중복체크
            for (int i = 1; i < dataGrid1.SelectedItems.Count; i++)
            {
                var item2 = dataGrid1.SelectedItems[i] as System.Data.DataRowView;
                // Every selected row must share the first row's midx. Example: rows of slips 10,
                // 10 and 11 return -1 before anything is copied.
                if (!receiptList[0].Row["midx"].ToString().Equals(item2.Row["midx"].ToString()))
                {
                    return -1;
                }
            }

            ProgressDialog prgdlg = new ProgressDialog();
            prgdlg.Show(this.Owner, J3Main.Properties.Resources.Str05356, receiptList.Count);

            int returnIndex = -1;
            // receiptList holds one row, so this loop runs once.
            foreach (DataRowView obj in receiptList)
            {
                // 사본 생성
                var sb = new StringBuilder();

                sb.Append("select c.code, c.charge_code, c.vattype");
                sb.Append(", c.telno, c.faxno, c.email");
                sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate");
                sb.Append(", c.comp_name");
                sb.Append(" from customers c");
                // The customer record, not the grid row, supplies the contact details, VAT type
                // and sales person for the estimate.
                sb.AppendFormat(" where c.code = {0}", obj.Row["ccode"].ToString());

                var dtRowCust = GVar.Db.GetDataRow(sb.ToString());

                // 견적서 MST, DET
                TableBase _dbMst = new EstimateMstTable(GVar.Db);
                TableBase _dbDet = new EstimateDetTable(GVar.Db);

                DataRow _dtRowMstFrom = obj.Row;

                // The empty estimate master schema gets the extra columns that
                // DataCopyMasterAssignEstimate writes, so those assignments find a column.
                DataTable _dtTableSrcMastFrom = GVar.Db.GetEmptyDataTable(_dbMst.TableName);
                _dtTableSrcMastFrom.Columns.Add("charge_name");
                _dtTableSrcMastFrom.Columns.Add("charge_hp_no");

                // The site columns are added under the same AddonProjectManage condition that
                // DataCopyMasterAssignEstimate uses to fill them.
                if (GVar.ConfigDB.AddonProjectManage)
                {                    
                    _dtTableSrcMastFrom.Columns.Add("const_hpno");
                    _dtTableSrcMastFrom.Columns.Add("const_faxno");
                    _dtTableSrcMastFrom.Columns.Add("const_remarks");
                    _dtTableSrcMastFrom.Columns.Add("const_addr_m");
                    _dtTableSrcMastFrom.Columns.Add("const_addr_d");
                    _dtTableSrcMastFrom.Columns.Add("const_cust_charge_name");
                }

                m_dtRowMst = _dbMst.GetNewRow(_dtTableSrcMastFrom);

                // The source deal date is cast to DateTime, so a null dealdate throws here,
                // outside the try below. m_estMstIdx receives 1 on success or -1 on failure.
                m_estMstIdx = DataCopyMasterMain(_dbMst, m_dtRowMst, dtRowCust, (DateTime)_dtRowMstFrom["dealdate"], _dtRowMstFrom);

                if (m_estMstIdx == -1)
                {
                    prgdlg.Close();
                    return -1;
                }

                //--세부내역

                try
                {

                // LoadDet reads the source slip's lines, and the same midx is passed as the
                // filter, so only that slip's lines are copied. An InvalidCastException while
                // loading or copying them shows a message and returns -2.
                if (!DataCopyDetailMain(m_estMstIdx, m_dtRowMst, _dbDet, LoadDet((int)_dtRowMstFrom["midx"]), dtRowCust, (int)_dtRowMstFrom["midx"]))
                {
                    prgdlg.Close();
                    return -1;
                }
                }
                catch (InvalidCastException)
                {
                    MessageBox.Show("견적서 양식을 사용할수 없는 명세서입니다.");
                    prgdlg.Close();
                    return -2;
                }

                // Only the first value is kept, so afterwards m_estMstIdx holds the result of the
                // first copied slip.
                if (returnIndex == -1) returnIndex = m_estMstIdx;
            }
            m_estMstIdx = returnIndex;
            prgdlg.Close();

            return receiptList.Count;
        }

        /// <summary>
        /// Returns each detail line of the slip with its product, price, sales person, storehouse,
        /// site and maker fields. All joins are inner, so a line whose product, office price row,
        /// employee, storehouse, site or maker is missing is left out.
        /// </summary>
        private DataTable LoadDet(int _mIdx)
        {
            var sb = new StringBuilder();

            sb.Clear();
            sb.Append("select a.*");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.tax_yn, k.name AS maker_name, p.stock_mng_yn");
            sb.Append(", p.remarks AS prod_remarks, p.prod_wt, pd.buyprice, pd.baseprice");
            sb.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
            sb.Append(", e.name AS charge_name");
            sb.Append(", s.name AS sname");
            sb.Append(", g.const_name");
            sb.Append(", g.hpno AS const_hpno, g.faxno AS const_faxno, g.remarks AS const_remarks, g.addr_m AS const_addr_m, g.addr_d AS const_addr_d, g.cust_charge_name AS const_cust_charge_name");
            sb.Append(", pd.saleprice");      
            sb.Append(", pd.loadplace");
            sb.Append(", e.name");
            sb.Append(", e.hpno AS charge_hp_no");

            sb.AppendFormat(" from {0} m", m_table1M);  // sale_m, receipt_m
            sb.AppendFormat(" inner join {0} a on m.midx=a.midx", m_table1D); // sale_d, receipt_d

            sb.Append(" inner join product_m p on a.pcode=p.code");
            // Office price rows come from m_iOcode when the AddonMarsaYn add-on or m_bUniqueYn is
            // set, and from the login user's office otherwise.
            if (GVar.ConfigDB.AddonMarsaYn || m_bUniqueYn)   
            {
                sb.AppendFormat(" inner join product_d pd on p.code=pd.pcode and pd.ocode = {0}", m_iOcode);
            }
            else
            {
                sb.AppendFormat(" inner join product_d pd on p.code=pd.pcode and pd.ocode = {0}", GVar.LoginUser.OfficeCode);
            }
            sb.Append(" inner join employees e on a.charge_code=e.code");
            sb.Append(" inner join storehouses s on a.scode=s.code");
            // Because of this inner join, a line whose gcode has no constrt row is not returned.
            // One that matchingConst could not link is an example.
            sb.Append(" inner join constrt g on a.gcode=g.code");
            sb.Append(" inner join product_maker k on p.maker_code=k.code");

            sb.AppendFormat(" where a.midx={0}", _mIdx);
            sb.Append(" order by a.seq");

            return GVar.Db.GetDataTable(sb.ToString(), true, false);
        }

        /// <summary>
        /// 새로운 견적서 원장에 현재 원장을 복사 (...카피 중에서 Main항목)
        /// </summary>
        /// <param name="_dbMst">견적서 원장 테이블</param>
        /// <param name="_dtRowMstTo">복사될 원장 행</param>
        /// <param name="_dtRowCust">거래처 정보</param>
        /// <param name="_dealDate">거래일자</param>
        /// <param name="_row">선택된 원장 행</param>
        /// <returns>성공 1, 실패 -1</returns>
        private int DataCopyMasterMain(TableBase _dbMst, DataRow _dtRowMstTo, DataRow _dtRowCust, DateTime _dealDate, DataRow _row)
        {
            // DataCopyMasterAssignEstimate as shown always returns true, so failure here comes
            // from IsValidInput. That path shows the table's own message, or a generic one, and
            // yields -1.
            if (!DataCopyMasterAssignEstimate(_dtRowMstTo, _dtRowCust, _dealDate, _row)) return -1;
            if (!(_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMstTo)))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str03985);
                }
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// 견적서에 데이타 할당
        /// </summary>
        /// <param name="_dtRowMst"></param>
        /// <param name="_dtRowCust"></param>
        /// <param name="_dealDate"></param>
        /// <returns></returns>
        private bool DataCopyMasterAssignEstimate(DataRow _dtRowMst, DataRow _dtRowCust, DateTime _dealDate, DataRow _row)
        {
            // Both the estimate date and the delivery date take the source deal date.
            _dtRowMst["estidate"] = _dealDate; // 거래일자
            _dtRowMst["deliverydate"] = _dealDate; // 거래일자
            _dtRowMst["ccode"] = _dtRowCust["code"];   // 거래처
            _dtRowMst["comp_name"] = _dtRowCust["comp_name"];   // 거래처
            _dtRowMst["telno"] = _dtRowCust["telno"];   // 거래처
            _dtRowMst["faxno"] = _dtRowCust["faxno"];   // 거래처
            _dtRowMst["email"] = _dtRowCust["email"];   // 거래처

            // _row is the selected grid row, so its source must expose charge_hp_no and, with the
            // project add-on, the site columns.
            _dtRowMst["charge_hp_no"] = _row["charge_hp_no"];

            if (GVar.ConfigDB.AddonProjectManage)
            {             
                _dtRowMst["const_hpno"] = _row["const_hpno"];
                _dtRowMst["const_faxno"] = _row["const_faxno"];
                _dtRowMst["const_remarks"] = _row["const_remarks"];
                _dtRowMst["const_addr_m"] = _row["const_addr_m"];
                _dtRowMst["const_addr_d"] = _row["const_addr_d"];
                _dtRowMst["const_cust_charge_name"] = _row["const_cust_charge_name"];
            }

            // The office is chosen from AddonMarsaYn alone, while LoadDet also checks
            // m_bUniqueYn.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                _dtRowMst["ocode"] = m_iOcode;
            }
            else
            {
                _dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            }
            // The (int) cast requires charge_code to hold an int, and a null value throws
            // InvalidCastException.
            _dtRowMst["charge_code"] = (int)_dtRowCust["charge_code"];   // 영업담당
            _dtRowMst["vattype"] = Convert.ToSByte(_dtRowCust["vattype"]);   // 영업담당
            _dtRowMst["input_type"] = DataInputPath.SALE_EXPORT;    // 입력경로
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;      // 입력자
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;      // 수정자

            return true;
        }

        /// <summary>
        ///  빠른복사 디테일 복사
        /// </summary>
        /// <param name="_mastIndex"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_dbDet"></param>
        /// <param name="_dtTableSrcDet"></param>
        /// <param name="_dtRowCust"></param>
        /// <param name="_fromMidx"></param>
        /// <returns></returns>
        private bool DataCopyDetailMain(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet, DataTable _dtTableSrcDet, DataRow _dtRowCust, int _fromMidx)
        {
            // Builds m_dtTableDet as the estimate detail schema plus extra product columns, then
            // makes one new row per source line of the slip and validates each as it goes. The
            // first invalid line shows a message and returns false.
            int iC, iCur = 0;
            DataRow dtRowTo;

            // .DET 테이블(세부내용) 스키마만 가지고 있는 DataTable
            m_dtTableDet = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

            m_dtTableDet.Columns.Add("pcode1");
            m_dtTableDet.Columns.Add("pcode2");
            m_dtTableDet.Columns.Add("pce_bcode1");
            // packqty, bowlpackqty and buyprice are typed columns, so the values copied into them
            // must convert to int or double.
            m_dtTableDet.Columns.Add("packqty", typeof(int));
            m_dtTableDet.Columns.Add("bowlpackqty", typeof(int));
            m_dtTableDet.Columns.Add("prod_remarks");

            m_dtTableDet.Columns.Add("user_define1");
            m_dtTableDet.Columns.Add("user_define2");
            m_dtTableDet.Columns.Add("user_define3");
            m_dtTableDet.Columns.Add("user_define4");
            m_dtTableDet.Columns.Add("user_define5");
            m_dtTableDet.Columns.Add("user_define6");
            m_dtTableDet.Columns.Add("user_define7");
            m_dtTableDet.Columns.Add("user_define8");
            m_dtTableDet.Columns.Add("user_define9");
            m_dtTableDet.Columns.Add("user_define10");

            m_dtTableDet.Columns.Add("buyprice", typeof(double));
            m_dtTableDet.Columns.Add("maker_name");
            m_dtTableDet.Columns.Add("charge_name");

            // Every name here must exist as a column in both the LoadDet result and m_dtTableDet,
            // or indexing it throws.
            string[] sFldName = {
                "pcode", "pname", "pnorm", "unit"
                , "qty", "price", "sup_amt", "vat", "tot_amt", "tax_type"
                , "box_qty", "bowl_qty", "pce_qty"
                , "remarks"

                , "pcode1", "pcode2", "pce_bcode1", "packqty"
                , "bowlpackqty"

                , "prod_remarks"

                , "user_define1", "user_define2", "user_define3", "user_define4", "user_define5"
                , "user_define6", "user_define7", "user_define8", "user_define9", "user_define10"
                , "buyprice", "maker_name", "charge_name"
            };

            for (iC = 0; iC < _dtTableSrcDet.Rows.Count; iC++)
            {
                // A _fromMidx of zero or less copies every source line; otherwise only the lines
                // of that slip are copied.
                if ((_fromMidx <= 0) || (_fromMidx == (int)_dtTableSrcDet.Rows[iC]["midx"]))
                {
                    dtRowTo = _dbDet.GetNewRow(m_dtTableDet);

                    for (int i = 0; i < sFldName.Length; i++)
                    {
                        dtRowTo[sFldName[i]] = _dtTableSrcDet.Rows[iC][sFldName[i]];
                    }

                    // Lines are attached to _mastIndex, which GetEstimatePrintData passes from
                    // m_estMstIdx.
                    dtRowTo["midx"] = _mastIndex;
                    dtRowTo["seq"] = ++iCur;
                    dtRowTo["input_type"] = DataInputPath.SALE_EXPORT;   // 입력경로
                    dtRowTo["data_creator"] = GVar.LoginUser.UserCode;    // 입력자
                    dtRowTo["data_updater"] = GVar.LoginUser.UserCode;    // 수정자

                    if (!(_dbDet.IsValidInput(SaveMode.ADDNEW, dtRowTo)))
                    {
                        if (_dbDet.LastInvalidErrMessage != string.Empty)
                        {
                            MessageBox.Show(_dbDet.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(J3Main.Properties.Resources.Str03985);
                        }
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// 전표 데이타 변경 메시지: 같은 업무(매출/매입)의 그 화면이 열려 있으면 다음에 보일 때 다시 조회하도록 표시한다.
        /// 이미 표시된 요청은 덮어쓰지 않는다.
        /// </summary>
        private void SendDataChangedMsg(string _formName)
        {
            // The tag joins the form name and the business mode, e.g. "SaleManageUC_SALE" in sale
            // mode, so only the screen of the same business is flagged. The panel found may be a
            // list screen or an entry screen.
            MdiChildCommon panel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(string.Format("{0}_{1}", _formName, m_bizMode.ToString()), false);
            SaleManageUC manage = panel as SaleManageUC;
            if (manage != null && manage.NeedRefreshState == 0)
                manage.NeedRefreshState = 2;
            SaleSaveUC save = panel as SaleSaveUC;
            if (save != null && save.NeedRefreshState == 0)
                save.NeedRefreshState = 2;
        }

        /// <summary>
        /// 바뀐 전표(_midx)를 열어 둔 전표입력 화면이 그 전표를 다시 읽어 들이게 한다.
        /// </summary>
        private void tradeDataRefresh(int _midx)
        {
            // Reloads only when the open entry screen shows the same slip index. Any other slip on
            // screen is left as it is.
            SaleSaveUC save = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(string.Format("{0}_{1}", "SaleSaveUC", m_bizMode.ToString()), false) as SaleSaveUC;
            if (save != null && save.MasterIndex == _midx)
                save.RefreshDataTable(_midx);
        }
    }
}
