/*
 * Shows animal trace numbers on the sales detail grid, opens the statement screen for the selected
 * slips, and holds a set of grid and slip helpers. When the trace add-on is on,
 * Animal_no_Sale_Click opens the AnimalOutWindow dialog for the focused line.
 * RefreshSheetAniSaleRow then reads that line's trace records, writes them into the row and into
 * the fields Animal_No, Animal_buy_midx and Animal_buy_seq, and the click handler reads those
 * fields to run the product input again. RefreshSheetAniSaleTotal and
 * RefreshSheetAniSaleReturnTotal fill every loaded detail row with one batched query each. Most
 * methods share m_dtTableDet, the detail table behind dataGrid1, along with m_bizMode and the form
 * settings in m_cfgForm.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using MjLib;
using System.Data;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using MjWpfForms;
using AuthorityType = J3Main.DbObject.AuthorityType;
using System.Windows.Threading;
using System.Linq;

namespace J3Main
{
    //판매관리
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        #region 동물정보 추적

        /// <summary>
        /// Reloads the trace data of one detail row, keyed by its midx and seq, and does nothing
        /// when the animal trace add-on is off. Return lines read stock records with in_type 4 that
        /// link back to the line through link_key_mast and link_key_det. Other lines read
        /// sale_d_animal joined to animal_stock. For each record found, the matching trace or trade
        /// table is also written.
        /// </summary>
        private void RefreshSheetAniSaleRow(DataRow _nRow)
        {
            if (!GVar.ConfigDB.AddonAnimalTrace) return;

            int i;

            string sSQL = string.Empty;
            string sVal = string.Empty;

            string sCheck_Animal_No = string.Empty;
            string sCheck_link_key_mast = string.Empty;
            string sCheck_link_key_det = string.Empty;
            string sListAnimalNo = string.Empty;

            // slip_type holds a signed byte code. Casting it to SaleType picks which of the two
            // queries below is built.
            SaleType saleType = (SaleType)Convert.ToSByte(_nRow["slip_type"]);
            if (saleType == SaleType.Return)
            {
                sSQL = "SELECT * FROM animal_stock AS a";
                sSQL += " INNER JOIN animal_stock as aa";
                sSQL += " on a.animal_midx = aa.midx ";
                sSQL += " WHERE";
                sSQL += " a.in_type = 4";
                // The keys go through ConvertToInt and back to text, so only an integer reaches
                // the SQL text. For example, a midx of "15" is written as 15.
                sSQL += " AND a.link_key_mast = " + GMod.ConvertToInt(_nRow["midx"].ToString()).ToString();
                sSQL += " AND a.link_key_det = " + GMod.ConvertToInt(_nRow["seq"].ToString()).ToString();
                sSQL += " ORDER BY a.link_key_mast, a.link_key_det, a.expriation_date";
            }
            else
            {
                sSQL = "SELECT * FROM sale_d_animal AS a";
                sSQL += " INNER JOIN animal_stock as aa";
                sSQL += " on a.animal_midx = aa.midx ";
                sSQL += " WHERE";
                sSQL += " a.midx = " + GMod.ConvertToInt(_nRow["midx"].ToString()).ToString();
                sSQL += " AND a.seq = " + GMod.ConvertToInt(_nRow["seq"].ToString()).ToString();
                sSQL += " ORDER BY a.midx, a.seq, a.animal_no, a.animal_seq";
            }

            DataTable dt = GVar.Db.GetDataTable(sSQL, true, false);
            if (dt == null)
            {
                // With no result the display cell falls back to the register/view prompt.
                // AcceptChanges then marks the row Unchanged, so this display-only edit is not
                // seen as a pending change.
                _nRow["animal_no_sale"] = "등록/보기";
                _nRow.AcceptChanges();

                return;
            }

            if (dt.Rows.Count == 0)
            {
                _nRow["animal_no_sale"] = "등록/보기";
                _nRow.AcceptChanges();

                return;
            }
            else
            {
                // Each record overwrites the same cells and fields of _nRow, so after the loop the
                // last record in the ORDER BY wins. The insert step near the end of the loop body
                // still runs once per record, so three records give three calls.
                for (i = 0; i < dt.Rows.Count; i++)
                {
                    sListAnimalNo = string.Empty;
                    sCheck_Animal_No = dt.Rows[i]["animal_no"].ToString();
                    sCheck_link_key_mast = dt.Rows[i]["link_key_mast"].ToString();
                    sCheck_link_key_det = dt.Rows[i]["link_key_det"].ToString();

                    // Only a non-empty number updates animal_no_sale. Return lines get the return
                    // prefix in front of the number. With an empty number the display cell keeps
                    // its old text, but qty and the link fields are still copied.
                    if (sCheck_Animal_No != "")
                    {
                        if (saleType == SaleType.Return)
                        {
                            _nRow["animal_no_sale"] = "[반입]:" + sCheck_Animal_No;
                        }
                        else
                        {
                            _nRow["animal_no_sale"] = sCheck_Animal_No;
                        }

                        _nRow["animal_no"] = sCheck_Animal_No;
                        // These are instance fields, not locals. Animal_no_Sale_Click reads
                        // Animal_No after this method returns to decide whether to reapply the
                        // product.
                        Animal_No = sCheck_Animal_No;
                        Animal_buy_midx = sCheck_link_key_mast;
                        Animal_buy_seq = sCheck_link_key_det;

                        // The row's qty is replaced with the trace record's qty.
                        // Animal_no_Sale_Click keeps the qty it had before the dialog and writes
                        // it back afterwards.
                        _nRow["qty"] = dt.Rows[i]["qty"].ToString();

                        _nRow.AcceptChanges();
                    }
                    else
                    {
                        _nRow["animal_no"] = sCheck_Animal_No;

                        Animal_No = sCheck_Animal_No;
                        Animal_buy_midx = sCheck_link_key_mast;
                        Animal_buy_seq = sCheck_link_key_det;

                        _nRow["qty"] = dt.Rows[i]["qty"].ToString();
                        _nRow.AcceptChanges();
                    }

                    _nRow["animal_no"] = Animal_No;
                    int iMidx = 0;
                    int iRow_Cnt = 0;
                    sVal = string.Empty;
                    // midx and seq are parsed only when the row has a midx and a seq above 0;
                    // otherwise 0 and 0 go to Animal_Trace_In.
                    if (_nRow != null
                        && (_nRow["midx"].ToString() != "" && _nRow["midx"].ToString() != null)
                        && Int32.Parse(_nRow["seq"].ToString()) > 0)
                    {
                        iMidx = Int32.Parse(_nRow["midx"].ToString());
                        iRow_Cnt = Int32.Parse(_nRow["seq"].ToString());
                        sVal = _nRow["return_yn"].ToString();
                    }

                    // animal_type chooses the write. Types 1 and 2 go through Animal_Trace_In,
                    // type 3 goes to the trade purchase table, and type 4 goes to the egg trade
                    // purchase table. Any other value writes nothing.
                    if (_nRow["animal_type"].ToString() == "1" || _nRow["animal_type"].ToString() == "2")
                    {
                        Animal_Trace_In(_nRow, iMidx, iRow_Cnt, "", "");
                    }
                    else if (_nRow["animal_type"].ToString() == "3")
                    {
                        AnimalTradeBuyTable dbTable = new AnimalTradeBuyTable(GVar.Db);
                        // slip_midx and slip_seq are set on the row itself from the current
                        // record's link keys, because InsertRow takes the whole row as its input.
                        _nRow["slip_midx"] = Animal_buy_midx;
                        _nRow["slip_seq"] = Animal_buy_seq;
                        dbTable.InsertRow(_nRow, BizMode.SALE);
                    }
                    else if (_nRow["animal_type"].ToString() == "4")
                    {
                        AnimalEggTradeBuyTable dbTable = new AnimalEggTradeBuyTable(GVar.Db);
                        _nRow["slip_midx"] = Animal_buy_midx;
                        _nRow["slip_seq"] = Animal_buy_seq;

                        dbTable.InsertRow(_nRow, BizMode.SALE);
                    }
                }
            }
        }

        private void Button_Animal_no_Sale_Click(object sender, RoutedEventArgs e)
        {
            // Queues the real handler on the dispatcher, so it runs after this click handler has
            // returned instead of inside it.
            this.Dispatcher.BeginInvoke(new Action(Animal_no_Sale_Click));
        }

        private void Animal_no_Sale_Click()
        {
            // The row handle is a grid position. The list index is the row's place in
            // m_dtTableDet, and the two differ when the grid is sorted or grouped. Both are kept
            // because later steps index the table by list index and focus the grid by handle.
            var rowHandle = tableView1.FocusedRowHandle;
            int listIndex = dataGrid1.GetListIndexByRowHandle(rowHandle);
            var viewRow = dataGrid1.GetRow(rowHandle) as DataRowView;
            DataRow nRow = viewRow.Row;

            bool isReturn = false;
            if (Convert.ToSByte(nRow["slip_type"]) == (int)SaleType.Return)
            {
                isReturn = true;
            }

            int iMidx = 0;
            int iRow_Cnt = 0;
            // A seq of 0 or below marks a line that has no product saved yet, so there is nothing to
            // attach trace numbers to.
            iRow_Cnt = Int32.Parse(nRow["seq"].ToString());
            if (iRow_Cnt <= 0)
            {
                System.Windows.MessageBox.Show("상품을 먼저 입력하여 주십시오.", "확인");
                return;
            }
            // qty and midx are read before the dialog, because RefreshSheetAniSaleRow overwrites
            // qty from the trace record. The saved qty is written back below.
            int iRowQty = Int32.Parse(nRow["qty"].ToString());
            iMidx = Int32.Parse(nRow["midx"].ToString());

            // The trace dialog opens with mode 1 and the line's keys. Only an OK result refreshes
            // the row; a cancel or close ends the handler with the row unchanged.
            bool? _result = new AnimalOutWindow(1, iMidx, iRow_Cnt, isReturn) { Owner = this.Owner}.ShowDialog();
            if (_result == true)
            {
                RefreshSheetAniSaleRow(nRow);
            }
            else
            {
                return;
            }

            // If no trace number was found, the product is not applied again.
            if (Animal_No == "") return;

            nRow["animal_no"] = Animal_No;
            nRow["qty"] = iRowQty.ToString();

            // Looks the product up again by pcode. If InputProduct rejects the first match, the
            // editor is closed and focus goes back to the product-name cell of the same row so the
            // user can correct it.
            if (GetProductFindWindowResult(nRow, Convert.ToInt32(nRow["pcode"].ToString())))
            {
                if (!InputProduct(listIndex, m_prodFindedTable.Rows[0], false))
                {
                    m_bForceCellValueChanged = false;
                    dataGrid1.View.HideEditor();

                    dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                    tableView1.FocusedRowHandle = rowHandle;

                    if (tableView1.ActiveEditor == null)
                        tableView1.ShowEditor();
                }
                else
                {
                    // On success the table row's edit is ended and accepted. The animal_no cell is
                    // then written while isCellValueChangedNotEvent is true, and the flag is
                    // cleared before the saved quantity is written back, so the two cell writes
                    // run under different flag states.
                    m_dtTableDet.Rows[listIndex].EndEdit();
                    m_dtTableDet.Rows[listIndex].AcceptChanges();

                    dataGrid1.isCellValueChangedNotEvent = true;
                    dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_animal_no, nRow["animal_no"].ToString());
                    ProdCellValueChanged(rowHandle, m_dtTableDet.Rows[listIndex], m_prodFindedTable);


                    dataGrid1.isCellValueChangedNotEvent = false;
                    dataGrid1.SetCellValue(tableView1.FocusedRowHandle, col_qty, double.Parse(nRow["qty"].ToString()));

                }
            }

            // Runs after every path that got past the dialog, whether or not the product lookup
            // succeeded.
            RefreshSheetKeep(-1, false);
        }

        //전표조회시 동물이력표시
        private void RefreshSheetAniSaleTotal()
        {
            // Fills animal_no_sale for every detail row after a slip lookup. It uses one query
            // over all slips on screen instead of one query per row.
            if (!GVar.ConfigDB.AddonAnimalTrace) return;

            int i;

            string sSQL = string.Empty;
            string sVal = string.Empty;
            string sListmidx = string.Empty;
            string sCheck_Animal_No = string.Empty;

            // Builds a comma list of distinct midx values. Both sides are wrapped in commas before
            // the Contains test so that only whole entries match. For example, with the list
            // "12,7" and a midx of 2, ",12,7," does not contain ",2,", so 2 is added; an unwrapped
            // test would find "2" inside "12" and skip it.
            foreach (DataRow nRow in m_dtTableDet.Rows)
            {
                string sMidx = GMod.ConvertToInt(nRow["midx"].ToString()).ToString();
                if (sListmidx == "")
                {
                    sListmidx = sMidx;
                }
                else
                {
                    if (!("," + sListmidx + ",").Contains("," + sMidx + ","))
                    {
                        sListmidx = sListmidx + "," + sMidx;
                    }
                }
            }

            // An empty detail table sends no query.
            if (sListmidx == "") return;

            sSQL = "SELECT * FROM sale_d_animal AS a";
            sSQL += " WHERE";
            sSQL += " a.midx in (" + sListmidx + ")";
            sSQL += " ORDER BY a.midx, a.seq, a.animal_no, a.animal_seq";

            DataTable dt = GVar.Db.GetDataTable(sSQL, true, false);
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow nRow in m_dtTableDet.Rows)
            {
                // Matches trace records to each detail row in memory by midx and seq. Both keys
                // must hold integers here, since Int32.Parse is used on them.
                DataRow[] rows = dt.Select(" midx = " + Int32.Parse(nRow["midx"].ToString()).ToString() + " AND seq = "+ Int32.Parse(nRow["seq"].ToString()).ToString(), "animal_no, animal_seq");

                sCheck_Animal_No = string.Empty;
                if (rows.Length != 0)
                {
                    // Only the last record in animal_no, animal_seq order is kept. With records A1
                    // and A2, the cell shows A2.
                    for (i = 0; i < rows.Length; i++)
                    {
                        sVal = string.Empty;
                        sCheck_Animal_No = rows[i]["animal_no"].ToString();
                    }
                }

                // Rows with no trace record keep their current text. Accepted changes keep the
                // display fill from counting as an edit.
                if (sCheck_Animal_No != "")
                {
                    nRow["animal_no_sale"] = sCheck_Animal_No;
                    nRow.AcceptChanges();
                }
            }
        }

        //전표조회시 반입1동물이력표시
        private void RefreshSheetAniSaleReturnTotal()
        {
            // Does the same for return lines, reading stock records with in_type 4 linked by
            // link_key_mast. It writes every matching record, joined into one string, into the
            // animal_no column.
            if (!GVar.ConfigDB.AddonAnimalTrace) return;

            int i;

            string sSQL = string.Empty;
            string sListmidx = string.Empty;
            string sCheck_Animal_No = string.Empty;
            string sDisplay_Animal_No = string.Empty;

            // Only return-type rows add their midx to the query list; the list is built with the
            // same wrapped-comma test as above.
            foreach (DataRow nRow in m_dtTableDet.Rows)
            {
                if (Convert.ToSByte(nRow["slip_type"]) == (int)SaleType.Return)
                {
                    string sMidx = GMod.ConvertToInt(nRow["midx"].ToString()).ToString();
                    if (sListmidx == "")
                    {
                        sListmidx = sMidx;
                    }
                    else
                    {
                        if (!("," + sListmidx + ",").Contains("," + sMidx + ","))
                        {
                            sListmidx = sListmidx + "," + sMidx;
                        }
                    }
                }
            }

            if (sListmidx == "")
            {
                return;
            }

            sSQL = "SELECT * FROM animal_stock AS a";
            sSQL += " WHERE";
            sSQL += " a.in_type = 4";
            sSQL += " AND a.link_key_mast in (" + sListmidx + ")";
            sSQL += " ORDER BY a.link_key_mast, a.link_key_det, a.animal_no";

            DataTable dt = GVar.Db.GetDataTable(sSQL, true, false);
            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow nRow in m_dtTableDet.Rows)
            {
                // The filter compares the link keys with quoted strings. It runs for every detail
                // row, but only rows whose midx and seq match a fetched record get a value.
                DataRow[] rows = dt.Select(" link_key_mast = '" + nRow["midx"].ToString() + "' AND link_key_det = '" + nRow["seq"].ToString() + "'", "animal_no");

                sDisplay_Animal_No = string.Empty;
                if (rows.Length != 0)
                {
                    string listAnimalData = string.Empty;
                    for (i = 0; i < rows.Length; i++)
                    {
                        listAnimalData = string.Empty;
                        // Each entry is animal_no read as a date and shown as yyyy-MM-dd, followed
                        // by f_qty in brackets with grouping and up to four decimals. Two records
                        // with quantities 2 and 1234.5 give "<date>[2],<date>[1,234.5]".
                        listAnimalData = Convert.ToDateTime(rows[i]["animal_no"].ToString()).ToString("yyyy-MM-dd") + "[" + string.Format("{0:#,##0.####}", rows[i]["f_qty"]) + "]";
                        if (sDisplay_Animal_No == "")
                        {
                            sDisplay_Animal_No = listAnimalData;
                        }
                        else
                        {
                            sDisplay_Animal_No = sDisplay_Animal_No + "," + listAnimalData;
                        }
                    }
                }

                if (sDisplay_Animal_No != "")
                {
                    // Only rows with at least one record are changed, and the change is accepted
                    // at once.
                    nRow["animal_no"] = "[반입]:" + sDisplay_Animal_No;
                    nRow.AcceptChanges();
                }
            }
        }
        #endregion

        #region 영수증

        // 라벨 인쇄
        private void btnPrintLabel_Click(object sender, RoutedEventArgs e)
        {
            // 매출입력화면 명세서 미리보기시 원가 미표기
            if (m_bizMode == BizMode.SALE && GVar.Auth.IsShowBuyPrice == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04218, "");
                return;
            }

            // The last detail row is the trailing input row, as in IsValidChangePrintYn. It is
            // unselected so it never joins the statement selection.
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
            {
                int newRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
                dataGrid1.UnselectItem(newRowHandle);
            }

            dataGrid1.View.Focus();

            int midx = -1;
            string customCode = fbCustomer.Code;
            string customName = fbCustomer.Text;
            bool receiptYN = false;
            DateTime sYMD, eYMD;

            // sYMD and eYMD bound the statement period for the selection. The no-selection branch
            // below can replace both with one row's dealdate.
            MinMaxDateSelectedRows(out sYMD, out eYMD);

            // Without the permission to view past-day statements, a past start date stops here
            // with a message.
            if (!GVar.Auth.GetValue("ReceiptManageUC_PastDay_SALE", AuthorityType.VIEW_OR_USE, false, true))       // 과거 거래일자 영수증 보기 권한, IssueNo 617
            {
                if (GMod.GetPastDayYN(sYMD) == true)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04217, "");
                    return;
                }
            }

            {
                // Three cases are handled. A selection from one slip passes that slip's midx. A
                // selection over several slips passes midx 0 with the first item's receipt_yn. No
                // selection falls back to one row picked from the grid.
                if (IsOneMidxSelectedRows() == true)
                {
                    DataRowView drv = dataGrid1.SelectedItem as DataRowView;
                    if (drv != null)
                    {
                        // A DBNull midx leaves midx at -1.
                        if (drv["midx"] != System.DBNull.Value)
                            midx = (int)drv["midx"];

                        receiptYN = System.Convert.ToBoolean(drv["receipt_yn"]);
                    }
                }
                else if (dataGrid1.SelectedItems.Count > 0)
                {
                    DataRowView drv = dataGrid1.SelectedItems[0] as DataRowView;

                    midx = 0;
                    receiptYN = System.Convert.ToBoolean(drv["receipt_yn"]);
                }
                else
                {  // 아무것도 선택되지 않은 경우
                    // The fallback needs a focused row and more than one visible row. The form
                    // setting picks either m_dtTableDet.Rows.Count - 2, the last data row before
                    // the trailing input row, or VisibleRowCount - 1, the last visible row. With 5
                    // table rows that gives 3; with 5 visible rows it gives 4. The result is used
                    // as a row handle.
                    if (dataGrid1.GetFocusedRow() != null && dataGrid1.VisibleRowCount > 1)
                    {
                        int Rowcnt = 0;

                        if (m_cfgForm.GetValue("마지막행(빈칸) 선택 시 마지막 거래일자로 명세서 발행", "False") == "True")
                        {
                            Rowcnt = m_dtTableDet.Rows.Count - 2;
                        }
                        else
                        {
                            Rowcnt = dataGrid1.VisibleRowCount - 1;
                        }

                        // An empty midx cell falls back to 0.
                        if (dataGrid1.GetCellValue(Rowcnt, "midx") != null
                            && dataGrid1.GetCellValue(Rowcnt, "midx").ToString() != "")
                        {
                            midx = (int)dataGrid1.GetCellValue(Rowcnt, "midx");
                        }
                        else
                        {
                            midx = 0;
                        }

                        if (dataGrid1.GetCellValue(Rowcnt, "midx") != null)
                        {
                            receiptYN = System.Convert.ToBoolean(dataGrid1.GetCellValue(Rowcnt, "receipt_yn"));
                            // Both ends of the period are set to that row's dealdate, so the
                            // statement covers a single day.
                            sYMD = (DateTime)dataGrid1.GetCellValue(Rowcnt, "dealdate");
                            eYMD = (DateTime)dataGrid1.GetCellValue(Rowcnt, "dealdate");
                        }
                    }
                }

                // A statement panel already open for the same mode is closed, so the new one takes
                // its place.
                string panelName = "ReceiptManageUC_" + m_bizMode.ToString();
                MdiChildCommon mdiChild = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(panelName, true);

                if (mdiChild != null)
                {
                    mdiChild.Close();
                }

                // 210615 거래명세표 발행 권한 체크
                if (m_bizMode == BizMode.SALE)
                {
                    // Only for these two database user names in sale mode, a selected row whose
                    // receipt_print_cnt is not "0" asks for confirmation first; No cancels the
                    // whole action.
                    if (GVar.Db.DbUser == "demo_admin" || GVar.Db.DbUser == "demo_user1")
                    {
                        DataRowView drv = dataGrid1.SelectedItem as DataRowView;
                        if (drv != null && drv["receipt_print_cnt"].ToString() != "0")
                        {
                            if (MsgBox.ShowYesNo("이미 발행된 거래명세표가 있습니다. \n그래도 수정하시겠습니까? \n 인쇄횟수: " + drv["receipt_print_cnt"].ToString() + "회",
                                "명세표 발행", false) == MessageBoxResult.No)
                            {
                                return;
                            }
                        }
                    }
                }

                {
                    // The dates are passed as yyyy-MM-dd strings along with the customer, midx and
                    // receipt flag chosen above.
                    ReceiptManageUC uc = new ReceiptManageUC(m_bizMode, sYMD.ToString("yyyy-MM-dd"), customCode, customName, midx, receiptYN, false, false, eYMD.ToString("yyyy-MM-dd"));
                    ((MainWindow)Application.Current.MainWindow).MdiChildShow(uc);
                }
            }
        }

        // 라벨 인쇄 옵션 설정
        private void btnPrintLabelSettings_Click(object sender, RoutedEventArgs e)
        {
            // The dialog result is checked, but neither outcome does anything further here.
            bool? _result = new ReceiptLabelOptionWindow(GMod.GetUserConfig("ReceiptManageUC", 1)) { Owner = this.Owner }.ShowDialog();
            if (_result == true)
            {
                // Nothing no to do.
            }
        }

        /// <summary>
        /// Returns the first row of distinct shipping details among the slip's detail lines that
        /// have a consignee name, or null when there are none. GROUP BY merges lines with identical
        /// details. With no ORDER BY, the row returned when the lines differ is whatever the
        /// database yields first.
        /// </summary>
        private DataRow SetTransprtInfo(int _iMidx)
        {
            string sSQL = string.Empty;
            DataTable dt = null;
            sSQL = "SELECT";
            sSQL += " b.consignee_name, b.consignee_zipcode,";
            sSQL += " b.consignee_addr_m, b.consignee_addr_d, ";
            sSQL += " b.consignee_telno, b.consignee_hpno,";
            sSQL += " b.transport_msg, b.tracking_number";
            sSQL += " FROM " + MST_TABLE_NAME + " AS m";
            sSQL += " INNER JOIN " + DET_TABLE_NAME + " AS b ON m.midx = b.midx";
            sSQL += " WHERE";
            sSQL += " b.midx = " + _iMidx.ToString();
            sSQL += " AND b.consignee_name != ''";
            sSQL += " GROUP BY";
            sSQL += " b.consignee_name, b.consignee_zipcode,";
            sSQL += " b.consignee_addr_m, b.consignee_addr_d,";
            sSQL += " b.consignee_telno, b.consignee_hpno,";
            sSQL += " b.transport_msg, b.tracking_number";

            dt = GVar.Db.GetDataTable(sSQL, true, true);
            if (dt == null)
            {
                return null;
            }

            if (dt.Rows.Count == 0)
            {
                return null;
            }

            return dt.Rows[0];
        }
        #endregion

        private void tableView1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // When the form's date-display setting is above 0, a left click opens the editor on
            // the current column, unless that column is read-only.
            int iValue = GMod.ConvertToInt(m_cfgForm.GetValue("전표일자별표기", "0"));
            if (iValue > 0)
            {
                if (dataGrid1.CurrentColumn.ReadOnly == false)
                {
                    dataGrid1.CurrentColumn.View.ShowEditor();
                }
            }
        }

        /// <summary>
        /// Returns false as soon as any selected row is a return or discard slip. With nothing
        /// selected it returns true.
        /// </summary>
        private bool IsValidSlipType()
        {
            foreach (int i in dataGrid1.GetSelectedRowHandles())
            {
                SaleType slipType = (SaleType)Convert.ToSByte(((DataRowView)dataGrid1.GetRow(i)).Row["slip_type"]);
                if (slipType == SaleType.Return)
                {
                    return false;
                }
                if (slipType == SaleType.Discard)
                {
                    return false;
                }
            }

            return true;
        }

        private void col_buyprice_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Without permission to edit the purchase price, the user is told and the editor is
            // closed. isCellValueChangedNotEvent is raised before the editor closes.
            if (GVar.Auth.IsEditBuyPrice == false)
            {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                dataGrid1.isCellValueChangedNotEvent = true;
                dataGrid1.View.HideEditor();
            }
        }

        private void tableView1_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
        {
            // Makes a clicked header's column the current column.
            dataGrid1.CurrentColumn = e.Column;
        }

        //입고처리 내역 예외처리 함수    
        private void AllalorExemptionT()
        {
            // The handles to drop are collected into a comma list during the loop and unselected
            // only afterwards, once the notice has been shown.
            bool isExistMoot = false;
            string checkedMootRows = string.Empty;

            // Only in sale mode; a row with out_sync_yn_allalor equal to 1 is dropped from the
            // selection and a notice is shown. The parse throws on an empty value.
            if (m_bizMode == BizMode.SALE)      //입고처리 된 전표는 일괄 처리에서 제외
            {
                foreach (int i in dataGrid1.GetSelectedRowHandles())
                {
                    DataRowView drv = (DataRowView)dataGrid1.GetRow(i);

                    if (int.Parse(drv.Row["out_sync_yn_allalor"].ToString()) == 1)
                    {
                        isExistMoot = true;
                        if (checkedMootRows == "")
                        {
                            checkedMootRows = i.ToString();
                        }
                        else
                        {
                            checkedMootRows = checkedMootRows + "," + i.ToString();
                        }
                    }
                }
            }

            if (isExistMoot == true)
            {
                MessageBox.Show("[입고처리] 내역은 해당기능에서 제외됩니다.", "확인");

                if (checkedMootRows != "")
                {
                    string[] Rows = checkedMootRows.Split(',');

                    for (int i = 0; i < Rows.Length; i++)
                    {
                        dataGrid1.UnselectItem(int.Parse(Rows[i]));
                    }
                }
            }
        }

        //로트번호 예외처리 함수    
        private void LotNumExemptionT()
        {
            // Runs only with the lot add-on and only outside sale mode. Selected rows with lot_yn
            // 1 and a non-empty lot_midx are dropped from the selection after a notice.
            if (!GVar.ConfigDB.AddonBelnenor) return;       // 애드온 체크

            bool isExistMoot = false;
            string sSQL = string.Empty;
            string checkedMootRows = string.Empty;

            if (m_bizMode != BizMode.SALE)
            {
                foreach (int i in dataGrid1.GetSelectedRowHandles())
                {
                    DataRowView drv = (DataRowView)dataGrid1.GetRow(i);

                    if (Convert.ToSByte(drv.Row["lot_yn"]) == 1 && drv.Row["lot_midx"].ToString() != "")
                    {
                        isExistMoot = true;
                        if (checkedMootRows == "")
                        {
                            checkedMootRows = i.ToString();
                        }
                        else
                        {
                            checkedMootRows = checkedMootRows + "," + i.ToString();
                        }
                    }
                }
            }

            if (isExistMoot == true)
            {
                if (m_bizMode != BizMode.SALE)
                {
                    MessageBox.Show("[로트번호] 입고내역은 해당기능에서 제외됩니다.", "확인");
                }

                if (checkedMootRows != "")
                {
                    string[] Rows = checkedMootRows.Split(',');

                    for (int i = 0; i < Rows.Length; i++)
                    {
                        dataGrid1.UnselectItem(int.Parse(Rows[i]));
                    }
                }
            }
        }

        /* -- 대분류, 중분류, 소분류 로드 -- */
        //카테고리 로드
        private void LoadCategory(DataRow _dr)
        {
            // Copies the three category names from m_dtCategory, so InitCategory must have filled
            // that table first. prod_cate_code is put unquoted into the filter, so it is compared
            // as a number. When no category matches, the row is left as it is.
            DataRow[] rows = m_dtCategory.Select(" code = " + _dr["prod_cate_code"].ToString());
            if (rows.Length != 0)
            {
                _dr["pclassnm1"] = rows[0]["pclassnm1"];
                _dr["pclassnm2"] = rows[0]["pclassnm2"];
                _dr["pclassnm3"] = rows[0]["pclassnm3"];
            }
        }

        //카테고리 데이터 테이블 초기화
        private void InitCategory()
        {
            string sSQL = string.Empty;
            //기존 프로시져명과 달리 대,중,소를 합친 값이다.(단, 대분류,중분류,소분류 명칭 순서대로)
            sSQL = " SELECT CASE lv WHEN 0 THEN name WHEN 1 THEN cate1_name WHEN 2 THEN cate1_name END AS pclassnm1, CASE lv WHEN 0 THEN '' WHEN 1 THEN name WHEN 2 THEN cate2_name END AS pclassnm2, CASE lv WHEN 0 THEN '' WHEN 1 THEN '' WHEN 2 THEN name END AS pclassnm3, code";
            sSQL += " FROM product_category";

            m_dtCategory = GVar.Db.GetDataTable(sSQL, true, false);
        }

        //로드 카테고리
        private void LoadCategory()
        {
            // Unlike the one-row overload, this queries the categories again on each call instead
            // of using m_dtCategory. It fills every detail row and accepts each filled row so the
            // names don't count as edits.
            DataTable dt = new DataTable();
            string sSQL = string.Empty;
            //기존 프로시져명과 달리 대,중,소를 합친 값이다.(단, 대분류,중분류,소분류 명칭 순서대로)
            sSQL = " SELECT CASE lv WHEN 0 THEN name WHEN 1 THEN cate1_name WHEN 2 THEN cate1_name END AS pclassnm1, CASE lv WHEN 0 THEN '' WHEN 1 THEN name WHEN 2 THEN cate2_name END AS pclassnm2, CASE lv WHEN 0 THEN '' WHEN 1 THEN '' WHEN 2 THEN name END AS pclassnm3, code";
            sSQL += " FROM product_category";

            dt = GVar.Db.GetDataTable(sSQL, true, false);

            foreach (DataRow _dr in m_dtTableDet.Rows)
            {
                DataRow[] rows = dt.Select(" code = " + _dr["prod_cate_code"].ToString());
                if (rows.Length != 0)
                {
                    _dr["pclassnm1"] = rows[0]["pclassnm1"];
                    _dr["pclassnm2"] = rows[0]["pclassnm2"];
                    _dr["pclassnm3"] = rows[0]["pclassnm3"];

                    _dr.AcceptChanges();
                }
            }
        }

        // 발신하기 Call Label 클릭 이벤트
        private void LabelClickToCall_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Label lbl = sender as Label;
            var t = lbl.Name.ToString();

            string sTelNo = string.Empty;

            // The clicked label's name picks the number to dial. Any other label leaves the number
            // empty and still shows the confirmation.
            switch (lbl.Name.ToString())
            {
                case "lblTelNo1":
                    sTelNo = txtTelNo1.Text;
                    break;

                case "lblHpNo":
                    sTelNo = txtHpNo.Text;
                    break;
            }

            if (MsgBox.ShowYesNo(string.Format("전화번호 '{0}'로 전화를 걸겠습니까?", sTelNo), "발신확인") == MessageBoxResult.No)
            {
                return;
            }

            var mainW = Application.Current.MainWindow as MainWindow;

            // Dialing goes through the application's main window.
            mainW.ClickToCall_DCS(sTelNo);
        }

        private bool DoNewSlip(bool _isKeepCustomer)
        {
            // The screen is made read-only when the user lacks INPUT permission for the current
            // mode. This method returns true on every path.
            SetReadOnlyAuth(!GVar.Auth.GetValue("SaleSaveUC", this.m_bizMode.ToString(), AuthorityType.INPUT, false, true));
            string sName = string.Empty;
            if (_isKeepCustomer)
            {
                // 거래처 코드, 이름   
                fbCustomer.GetCodeToInt(0);
                sName = fbCustomer.Text;
            }
            ClearScreen(m_isFirstQuery);
            DoFirstFocus();

            return true;
        }

        public bool DoNewSlip(int _customerCode, string _customerName)
        {
            // Clears the screen first, then fills in the given customer through NewSlipArgs.
            if (this.DoNewSlip(false) == false)
            {
                return false;
            }
            return this.NewSlipArgs(_customerCode, _customerName);
        }

        private bool NewSlipArgs(int _customerCode, string _customerName)
        {
            // A customer code of 0 or below skips all setup and still returns true.
            if (_customerCode > 0)
            {
                // Here the read-only state follows the EDIT permission, not INPUT.
                SetReadOnlyAuth(!GVar.Auth.GetValue("SaleSaveUC", m_bizMode.ToString(), AuthorityType.EDIT, false, true));
                fbCustomer.SetTextCode(_customerCode, _customerName);

                // If the code does not resolve to a customer name, the user is told, focus moves
                // to the customer box and the method returns false.
                if (fbCustomer.Text == string.Empty)
                {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04303, Properties.Resources.Str03212), "");
                    fbCustomer.Focus();
                    return false;
                }

                // An empty detail table, or one holding only the trailing input row, is reloaded
                // first, and the customer is set again after the reload.
                if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1)
                {
                    m_isFirstQuery = true;
                    this.RefreshDataTable(-1, -1, -1);
                    fbCustomer.SetTextCode(_customerCode, _customerName);
                }

                ClearSheet();
                // With the auto-today setting on, both the remembered date and the slip date are
                // set to today.
                if (m_cfgForm.GetValue("전표오늘일자자동입력", "False") == "True")
                {
                    m_sPrevDate = System.DateTime.Today;
                    ChangeDealdateValue(System.DateTime.Today);
                }
                // Adds the input row and puts focus on its first tab-stop column, so typing can
                // start at once.
                AddNewRow();

                dataGrid1.View.MoveLastRow();
                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn);

                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                dataGrid1.Focus();

                // Clears any cached product lookup results so an earlier search does not carry
                // into the new slip.
                if (m_prodFindedTable != null)
                    m_prodFindedTable.Clear();

                if (m_prodFindedReturnTable != null)
                    m_prodFindedReturnTable.Clear();
            }

            return true;
        }

        private void btnChangeBrinelixPrintType_Click(object sender, RoutedEventArgs e)
        {
            int rowIndx = -1;
            string sTitle = "출력차수변경";

            // IsValidChangePrintYn both checks the selection and removes the trailing input row
            // from it.
            if (IsValidChangePrintYn(sTitle) == false)
            {
                return;
            }

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04311, sTitle, dataGrid1.SelectedItems.Count), sTitle) == MessageBoxResult.No)
            {
                return;
            }

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(Application.Current.MainWindow, "[출력차수]일괄변경중...", dataGrid1.SelectedItems.Count);

            // Writes the chosen print type into each selected row and saves it. The first failed
            // save rejects that row's changes and stops the loop, while rows saved before it keep
            // the new value.
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                DataRow dataRow = drv.Row;
                rowIndx = m_dtTableDet.Rows.IndexOf(drv.Row);

                dataRow["brinelix_print_type"] = Int32.Parse(cmbChangeBrinelixPrintType.SelectedValue.ToString());

                if (UpdateDetail(dataRow, "brinelix_print_type", rowIndx) == false)
                {
                    drv.Row.RejectChanges();
                    break;
                }
                dlg.Increase();
            }

            dlg.Close();
        }

        private bool IsValidChangePrintYn(string _sTitle)
        {
            // Empty rows are deleted first, so a count of 1 or less means there is nothing to
            // change.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308, _sTitle);
                return false;
            }

            if (CheckEditableSelectedRows(0, true, true) == false)
            {
                return false;
            }

            int newRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308, _sTitle);
                return false;
            }

            // A selection made only of the trailing input row counts as no selection.
            if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == newRowHandle)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04308, _sTitle);
                return false;
            }

            dataGrid1.UnselectItem(newRowHandle);

            return true;
        }

        //컨트롤확장시 그리드 및 사이드패널 넓이 조정.
        private void ExpanderPannel()
        {
            // Expanded, the grid and side panel are 744 and 240 wide; collapsed, they are 544 and
            // 180. The setting is stored as "True" or "False" text.
            if (bool.Parse(m_cfgForm.GetValue("expander1", false.ToString())))
            {
                gridColMst.Width = new GridLength(744);
                gridColPan1.Width = new GridLength(240);
            }
            else
            {
                gridColMst.Width = new GridLength(544);
                gridColPan1.Width = new GridLength(180);
            }
        }

        #region expander1
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both handlers save the new expanded state before applying the widths, so the next
            // load opens the same way.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
            ExpanderPannel();
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
            ExpanderPannel();
        }
        #endregion

        /// <summary>
        /// 데이터그리드 컬럼별 정렬 방식 설정
        /// </summary>
        private void DataGridSorting()
        {
            // Every column allows sorting in Custom mode, so the grid takes its row order from its
            // custom sort handling rather than comparing cell values directly.
            for (int i = 0; i < dataGrid1.Columns.Count; i++)
            {
                dataGrid1.Columns[i].AllowSorting = DevExpress.Utils.DefaultBoolean.True;
                dataGrid1.Columns[i].SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            }
        }
    }
}
