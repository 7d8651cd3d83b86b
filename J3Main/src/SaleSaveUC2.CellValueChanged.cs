/*
 * Handles each edited cell of the slip detail grid on the sale or purchase slip screen: it checks
 * the edit, then either saves it or calls RowRejectChanges to undo it. A new line, whose DataRow
 * is still Added, is first matched to a master (slip header) row. It is written to the database
 * only when the product name column changes, and that can insert a whole batch of lines taken from
 * m_prodFindedTable or m_prodFindedReturnTable. For a line that already exists, a chain of add-on,
 * permission and stock checks runs, then a switch on the column name does field-specific work.
 * After that, either the master is updated (deal date, header remarks) or UpdateDetail saves the
 * line. State shared with the rest of the class includes m_bForceCellValueChanged, the inserted
 * sequence range m_InsertedSeq1/m_InsertedSeq2, the serial flags, m_iReturnMidx/m_iReturnSeq and
 * bNewSpecialPriceYN.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System.Drawing.Imaging;
using System.Printing;
using System.Web;
using J3Main.Modules;
using DevExpress.Xpf.Editors.Settings;
using System.ComponentModel;
using System.Data.SqlClient;
using R = J3Main.Properties.Resources;
using J3Main.Properties;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Bars;
using System.Windows.Media.Animation;
using DevExpress.XtraReports.UI;
using System.Security.Cryptography;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Xml.Serialization;

namespace J3Main
{
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        /// <summary>
        /// Runs after the grid has committed a cell edit. Any check that fails calls
        /// RowRejectChanges and returns at once, so later steps run only when every earlier check
        /// has passed. Early returns also skip the closing steps at the end of the method, such as
        /// the data_updated stamp on the master and the sum view refresh.
        /// </summary>
        private void tableView1_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // While dataGrid1 has this flag set, the handler does nothing. Code that writes cells
            // under the flag therefore triggers no checks and no saves.
            if (dataGrid1.isCellValueChangedNotEvent)
            {
                return;
            }
            object newValue = e.Value;
            // The edited DataRow comes from the grid's row view. Its values are already the new
            // ones, and e.OldValue holds the value before the edit.
            DataRow row = ((DataRowView)e.Row).Row;
            String fieldName = e.Column.FieldName;
            // bMasterUpdate picks the save path later on. When true, the edit goes to the master
            // row through UpdateMaster or UpdateMasterDealdate. When false, UpdateDetail saves the
            // detail line.
            bool bMasterUpdate = false;
            DataRow masterRow = null;
            bool bMasterAndDetail = false;

            ////키값이 없어지는 문제점 임의로손봄 0822
            if (row["midx"] != DBNull.Value)
            {
                // The master row is found by primary key midx in m_dtTableMst. A line with no midx
                // yet, such as a fresh blank line, leaves masterRow null.
                masterRow = m_dtTableMst.Rows.Find(row["midx"]);
            }

            // 널값 처리
            if (newValue == DBNull.Value)
            {
                // A cleared cell is replaced by the non-null default that GetDbNotNullValue
                // returns for the column's data type, and that value is written back into the row.
                // The row and newValue then agree, and the equality test below compares real
                // values instead of DBNull.
                newValue = GVar.Db.GetDbNotNullValue(m_dtTableDet.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = newValue;
            }
            // The reference test alone misses boxed values, so Equals also catches equal numbers
            // such as 1200.0 against 1200.0. An unchanged value ends the handler unless
            // m_bForceCellValueChanged is set. A price retyped unchanged still goes through
            // SaveSpecialPrice with that price.
            if ((e.OldValue == newValue) || (e.OldValue.Equals(newValue)))
            {
                if (!m_bForceCellValueChanged)
                {
                    if (e.Column.FieldName == "price")
                    {
                        SaveSpecialPrice(row, (double)newValue);
                    }
                    return;
                }   
            }
            //입력후 qty box bowl pce 변경시 A/S 자동검수기능
            if (GVar.Db.DbUser.Equals("dbuser01") || GVar.Db.DbUser.Equals("dbuser02"))
            {
                if (m_bizMode == BizMode.SALE)
                {
                    if (e.Column.FieldName == "box_qty" ||
                        e.Column.FieldName == "bowl_qty" ||
                        e.Column.FieldName == "pce_qty" ||
                        e.Column.FieldName == "qty" ||
                        e.Column.FieldName == "pname") 
                    {
                        if (masterRow != null && m_dtTableMst != null && m_dtTableMst.Rows.Count > 0 && GMod.ConvertToInt(m_dtTableMst.Rows[0]["inspstatus"]) == 1)
                        {
                            if (MsgBox.ShowYesNo("이미 검수완료된 매출전표입니다. \n검수취소로 변경하시겠습니까?", "검수상태변경") == MessageBoxResult.No)
                            {
                                RowRejectChanges(row, e.RowHandle);
                                return;
                            }
                            //검수여부 reset
                            masterRow["inspstatus"] = 0;
                            if (UpdateMaster("inspstatus", masterRow) == false)
                            {
                                MessageBox.Show("검수취소 처리에 실패했습니다!", "검수취소 처리 실패");
                                RowRejectChanges(row, e.RowHandle);
                                return;
                            }
                        }
                    }
                }
            }

            // The force flag is cleared only after the unchanged-value test, so one forced call
            // pushes a single unchanged value through and the next unchanged edit returns early
            // again.
            m_bForceCellValueChanged = false;

            // 적요 수정은 확정여부와 상관안한다.
            if (e.Column.FieldName != "remarks" && CheckEditable(masterRow, 0, true) == false)
            {
                RowRejectChanges(row, e.RowHandle);
                return;
            }

            // With the Renlevik add-on, checkInputUDI has to accept the row's UDI data before any
            // other processing happens.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                //UDI 코드 체크
                if (checkInputUDI(row) == false)
                {
                    RowRejectChanges(row, e.RowHandle);
                    return;
                }
            }

            // rIndex is the list index of the edited line. Later code uses it directly as an index
            // into m_dtTableDet.Rows, so the grid's list order and the DataTable's row order are
            // treated as the same.
            int rIndex = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // 거래일을 수정했을때는 마스터를 옮겨준다
            if (e.Column.FieldName == "dealdate")
            {
                // 일자 수정시 품명이 공백인 라인이 있는지 체크하여 처리
                if (m_dbDet.IsExistEmptyRow(m_dtTableDet))
                {
                    // The deal date can't be changed while any line in the detail table has an
                    // empty product name, as IsExistEmptyRow reports. The new date is undone.
                    MsgBox.ShowInformation(R.Str07048);
                    RowRejectChanges(row, e.RowHandle);
                    return;
                }

                if(row.RowState == DataRowState.Added)
                {
                    // For a line not yet saved, the chosen date is stored in m_sPrevDate.
                    m_sPrevDate = (DateTime)newValue;
                }
                
                // Only saved lines, which have a midx, are checked for linked return data before
                // their date moves.
                if (row["midx"].ToString() != "")
                {
                    // For slip_type 10 lines in sale mode, the expiration and lot add-ons each ask
                    // their stock table whether the return receipt behind this line may still
                    // change. A false answer blocks the date edit.
                    if (Convert.ToSByte(row["slip_type"]) == 10)
                    {
                        //extention chk
                        if (GVar.ConfigDB.AddonExpriation)
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                string errStr = String.Empty;
                                if (ExpriationStockTable.DBCheckSaleReturnFunctionYn(
                                    GVar.Db, out errStr, row["midx"].ToString(), row["seq"].ToString()) == false)
                                {
                                    MsgBox.ShowInformation("[소비기한제품] 반품입고 자료는 수정이 불가합니다.");
                                    RowRejectChanges(row, e.RowHandle);
                                    return;
                                }
                            }
                        }

                        //extention chk
                        if (GVar.ConfigDB.AddonLotManage)
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                string errStr = String.Empty;
                                if (MjLotStockTable.DBCheckSaleReturnFunctionYn(
                                    GVar.Db, out errStr, row["midx"].ToString(), row["seq"].ToString()) == false)
                                {
                                    MsgBox.ShowInformation("[로트번호제품] 반품입고 자료는 수정이 불가합니다.");
                                    RowRejectChanges(row, e.RowHandle);
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // For other slip types, this looks for a detail line whose origin_midx and
                        // origin_seq point back at this line, meaning a return was booked against
                        // it.
                        DataRow returnRow = GVar.Db.GetDataRow(String.Format("SELECT midx, seq FROM {0} WHERE origin_midx = {1} AND origin_seq = {2}",
                            DET_TABLE_NAME, row["midx"].ToString(), row["seq"].ToString()));

                        if (returnRow != null)
                        {
                            // A linked return blocks the date change unless AddonChangeReturnDate
                            // is on; the message names the return's midx and seq. When it is
                            // allowed, the return's keys are kept in m_iReturnMidx and
                            // m_iReturnSeq for the class's other methods.
                            if (GVar.ConfigDB.AddonChangeReturnDate == false)
                            {
                                MsgBox.ShowInformation(String.Format(R.Str03680, returnRow["midx"], returnRow["seq"]));
                                RowRejectChanges(row, e.RowHandle);
                                return;
                            }

                            m_iReturnMidx = Convert.ToInt32(returnRow["midx"]);
                            m_iReturnSeq = Convert.ToInt32(returnRow["seq"]);
                        }
                    }
                }
            }
            
            // With serial management, a quantity can't go below serial_qnt once serials exist on
            // the line. For example, serial_qnt 5 with a new qty of 3 is refused, while a new qty
            // of 5 or 8 passes. Both modes use the same test and differ only in their message.
            if (GVar.ConfigDB.AddonSerialManager)
            {
                if (e.OldValue.Equals(newValue) == false && e.Column.FieldName == "qty")
                {
                    // mIsUpdateQty is raised only when the qty value really changed. mIsNewSerial
                    // marks a line with no serialno, where there are no serials to protect.
                    mIsUpdateQty = true;
                }

                if (e.Column.FieldName == "qty")
                {
                    if (String.IsNullOrEmpty(row["serialno"].ToString()) == true)
                    {
                        mIsNewSerial = true;
                    }

                    if (mIsNewSerial == false && mIsUpdateQty == true)
                    {
                        if (m_bizMode != BizMode.BUY)
                        {
                            double tmpQty = double.Parse(newValue.ToString());
                            double tmpSerialQty = double.Parse(row["serial_qnt"].ToString());

                            if (tmpQty < tmpSerialQty)
                            {
                                MsgBox.ShowInformation("시리얼이 입력된 상태에서 수량 변경이 불가능 합니다.");
                                RowRejectChanges(row, e.RowHandle);
                                return;
                            }
                        }
                        else
                        {
                            double tmpQty = double.Parse(newValue.ToString());
                            double tmpSerialQty = double.Parse(row["serial_qnt"].ToString());

                            if (tmpQty < tmpSerialQty)
                            {
                                MsgBox.ShowInformation("기존 입력된 시리얼 수량보다 작은 경우에는 수량 수정이 불가합니다.");
                                RowRejectChanges(row, e.RowHandle);
                                return;
                            }
                        }
                    }
                }

                // Both flags are reset on every pass through this block, so they never carry from
                // one edit to the next.
                mIsUpdateQty = false;
                mIsNewSerial = false;
            }

			// With the livestock add-on, the stockno column itself is never editable. Any line
			// that already has a stockno refuses every edit.
			if(GVar.ConfigDB.AddonStockraising)
            {
                if (e.Column.FieldName == "stockno")
                {
                    RowRejectChanges(row, e.RowHandle);
                    return;
                }

                if (String.IsNullOrEmpty(row["stockno"].ToString()) == false)
                {
                    MsgBox.ShowInformation("축산물 이력이 등록되어 있기 때문에 수정이 불가능 합니다.");
                    RowRejectChanges(row, e.RowHandle);
                    return;
                }
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // UDI 재유통번호 숫자가 아니면 상관 없음
                if (e.Column.FieldName == "mdeqsuply" && e.OldValue != e.Value && e.Value.ToString().Equals(""))
                {
                    return;
                }

                // 재유통번호 전자담배 전용코드
                if(e.Column.FieldName == "mdeqsuply" && row["mdeqsuply"].ToString() != row["udi"].ToString())
                {
                    row["udi"] = row["mdeqsuply"].ToString();
                }
            }

            // New, unsaved lines take this branch. Lines already in the database take the else
            // branch further down.
            if (row.RowState == DataRowState.Added)
            {
                // 마스터 자동매칭
                if (row["midx"] == DBNull.Value || e.Column.FieldName == "dealdate" || e.Column.FieldName == "const_name")
                {
                    string where = String.Format(@"dealdate = '{0}' AND ocode = {1} AND receipt_yn = 0",
                        row["dealdate"], row["ocode"]);

                    int emptyMidx = 0;

                    //키값이 없어지는 문제점 임의로손봄 0822
                    if (row["midx"] != DBNull.Value)
                    {
                        // The current master is left out of the search and passed to FindEmptyMidx
                        // as emptyMidx. This lets a date change move the line to another master.
                        emptyMidx = (int)row["midx"];
                        where += String.Format(" AND midx <> {0}", row["midx"]);
                    }

                    // 빈 라인에 새로운 상품 등록시에는 동일 마스터 내에 새로운 거래처가 나오면
                    // 더이상 해당 마스터 자동매칭의 의미가 없으므로 해당 마스터의 거래처까지
                    // 매칭 범위에 포함해서 처리한다.
                    string newMidxWhere = (m_bizMode == BizMode.BUY) ? where :
                        where + String.Format(" AND gcode = {0}", row["gcode"]);

                    // Picks the highest midx among detail lines that match the filter. For
                    // example, lines under midx 12 and 15 with the same date, ocode and gcode give
                    // 15.
                    object newMidx = m_dtTableDet.Compute("MAX(midx)", newMidxWhere);

                    if (newMidx == DBNull.Value)
                    {
                        // If no detail line matches, FindEmptyMidx is asked for a master with the
                        // given date and ocode.
                        newMidx = FindEmptyMidx((DateTime)row["dealdate"], (int)row["ocode"], emptyMidx);
                    }

                    // On a match, the line takes that midx, its copied master columns are
                    // refreshed, and masterRow is looked up again. With no match, the copied
                    // master columns are cleared.
                    if (newMidx != DBNull.Value)
                    {
                        row["midx"] = newMidx;
                        RefreshMastColumnsInDetRow(row, (int)newMidx, e.Column.FieldName == "const_name");
                        masterRow = m_dtTableMst.Rows.Find(newMidx);
                    }
                    else
                    {
                        ClearMastColumnsInDetRow(row, true);
                    }
                }

                // For a new line, only a product name edit leads to a database insert. Any other
                // column just stays in the row, after being copied to the empty lines when it is a
                // shipping field. The early return also skips the closing steps at the end of the
                // method.
                if (e.Column.FieldName != "pname")
                {
                    if (ShippingCopyFields.Contains(e.Column.FieldName))
                    {
                        CopyShippingInfoToEmptyRows(row);
                    }

                    return;
                }

                // 품명이 비어있으면 마스터 없이 여기서 추가
                if (GetRowMidx(e.RowHandle) == -1)
                {
                    // A line without a master gets one from InsertMaster. If that fails, the line
                    // is deleted and a fresh blank line is added in its place.
                    masterRow = InsertMaster(row);
                    if (masterRow == null)
                    {
                        row.Delete();
                        AddNewRow();
                        return;
                    }
                }

                // For the two listed database users in sale mode, an existing master whose date
                // falls after the settlement cutoff refuses new lines, as
                // CheckSettlementDayOverSaleInput decides.
                if (GVar.Db.DbUser.Equals("dbuser03") || 
                    GVar.Db.DbUser.Equals("dbuser04"))
                {
                    if (m_bizMode == BizMode.SALE)
                    {
                        if (masterRow != null && IsNewMaster(masterRow) == false)
                        {
                            DateTime masterDate = (DateTime)masterRow["dealdate"];

                            //정산마감지난거 원장입력 불가능하도록
                            if (CheckSettlementDayOverSaleInput(masterDate) == false)
                            {
                                RowRejectChanges(row, e.RowHandle);
                                return;
                            }
                        }
                    }
                }
                
                // 품명을 수정했을때 이미 있는 다른행에 입력됐다면 다시 불러들인다
                // 안하면 DB에만 등록된다음 재조회시 재계산된 값이 나온다
                ProgressDialog pd = null; 
                // A progress dialog appears only when a product or return search has produced more
                // than one row, which means several lines are about to be inserted.
                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
                {
                    pd = new ProgressDialog();
                    pd.Show(Owner, R.Str04074, m_prodFindedTable.Rows.Count);
                }
                else if (m_prodFindedReturnTable != null && m_prodFindedReturnTable.Rows.Count > 1)
                {
                    pd = new ProgressDialog();
                    pd.Show(Owner, R.Str04074, m_prodFindedReturnTable.Rows.Count);
                }

                // insertCount counts successful inserts. pdWorkingCount counts batch entries
                // processed so far. nLastInsIdx holds the table index of the last inserted line.
                int insertCount = 0;
                int pdWorkingCount = 0;
                int nLastInsIdx = rIndex;
                DataRow actualUpdateRow = row;
                // Each pass validates and inserts actualUpdateRow, then moves on to the next line
                // and fills it from the next batch entry. A single product edit, with no batch
                // tables, makes one pass.
                while (true)
                {
                    
                    // Invalid input restores the old value in the current line and stops the loop.
                    // Lines inserted in earlier passes stay saved.
                    if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, actualUpdateRow))
                    {
                        if (m_dbDet.LastInvalidErrMessage != string.Empty)
                        {
                            MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(R.Str03985);
                        }
                        actualUpdateRow[e.Column.FieldName] = e.OldValue;
                        break;
                    }

                    // DB에 추가
                    if (m_dbDet.InsertRow(actualUpdateRow, masterRow) == false)
                    {
                        break;
                    }

                    RefreshRowStock(actualUpdateRow);
                    insertCount++;
                    nLastInsIdx = rIndex;

                    // 새줄 추가
                    if (rIndex == (m_dtTableDet.Rows.Count - 1))
                    {
                        AddNewRow();
                    }
                    else
                    {
                        int pdTableCount = 0;
                        if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
                        {
                            pdTableCount = m_prodFindedTable.Rows.Count;
                        }
                        else if (m_prodFindedReturnTable != null && m_prodFindedReturnTable.Rows.Count > 0)
                        {
                            pdTableCount = m_prodFindedReturnTable.Rows.Count;
                        }

                        if (pdWorkingCount < (pdTableCount - 1))
                        {
                            AddNewRow(rIndex + 1);
                        }
                    }
                    // The sum grid is updated using the midx of the row that was first edited.
                    // That row is a different object from actualUpdateRow after the first pass.
                    AddSumGridSale((int)row["midx"]);


                    pdWorkingCount++;
                    // 다음 디테일 가져오기
                    if ((m_prodFindedTable == null || (pdWorkingCount) >= m_prodFindedTable.Rows.Count) &&
                        (m_prodFindedReturnTable == null || (pdWorkingCount) >= m_prodFindedReturnTable.Rows.Count))
                    {
                        break;
                    }
                    rIndex++;

                    // The next line is looked up by table index and turned into a grid handle. It
                    // is then filled by InputProduct or InputReturnSlip from batch entry
                    // pdWorkingCount, and the next pass inserts it.
                    actualUpdateRow = m_dtTableDet.Rows[rIndex];
                    int rHandle = dataGrid1.GetRowHandleByListIndex(rIndex);

                    if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
                    {
                        if (!InputProduct(rHandle, m_prodFindedTable.Rows[pdWorkingCount], false))
                            break;
                    }
                    else if (m_prodFindedReturnTable != null && m_prodFindedReturnTable.Rows.Count > 0)
                    { 
                        if (!InputReturnSlip(rHandle, m_prodFindedReturnTable.Rows[pdWorkingCount], false))
                            break;
                    }

                    if (pd != null)
                    {
                        pd.Increase();
                    }
                }

                if (pd != null)
                {
                    pd.Close();
                }

                // m_InsertedSeq1 and m_InsertedSeq2 record the seq range of the lines just
                // inserted. Later quantity edits inside that range skip the confirmation prompt.
                // With one insert, both ends equal that line's seq.
                if (insertCount == 1)
                {
                    m_InsertedSeq1 = (int)m_dtTableDet.Rows[nLastInsIdx][m_dbDet.KeyField2];
                    m_InsertedSeq2 = m_InsertedSeq1;
                }
                else if (insertCount > 1)
                {
                    // For several inserts the range runs from the first new line to the last one,
                    // e.g. nLastInsIdx 7 with 3 inserts covers the lines at 5 through 7.
                    m_InsertedSeq1 = (int)m_dtTableDet.Rows[nLastInsIdx - insertCount + 1][m_dbDet.KeyField2];
                    m_InsertedSeq2 = (int)m_dtTableDet.Rows[nLastInsIdx][m_dbDet.KeyField2];
                }

                // After a multi-line insert, if the form setting asks for it, m_bMoveLastRow
                // requests focus on the new line. Otherwise stock and the detail panel are shown
                // for the focused row.
                if (insertCount > 1 && 
                    m_cfgForm.GetValue("다중등록후새줄포커스") == "True")
                {
                    m_bMoveLastRow = true;
                }
                else
                {
                    DisplayStock();
                    RefreshDetailPanel(tableView1.FocusedRowHandle);
                }

                // sw 수량 - 파라미터 체크시 실행
                if (GVar.ConfigDB.AddonMarsaYn &&
                    m_bizMode == BizMode.SALE &&
                    m_cfgForm.GetValue("마이너스재고특수기능") == "True" &&
                    pdWorkingCount == 1)
                {
                    Marsh_StockSpecialF(actualUpdateRow);
                }
            }
            else
            {
            // 입고처리된 필드에 대한 값 변경
            if(bAllalor2023)
            {
                // Lines already synced as goods received (out_sync_yn_allalor equal to 1) can't be
                // edited when bAllalor2023 is set.
                int iInSyncYNAllalor = int.Parse(row["out_sync_yn_allalor"].ToString());
                if (iInSyncYNAllalor == 1)
                {
                    MessageBox.Show("입고처리 연동된 자료는 수정이 불가합니다.", "확인");
                    RowRejectChanges(row, e.RowHandle);
                    return;
                }
            }
            
            // 값변경시 확인 설정
            if (e.Column.FieldName == "price" || e.Column.FieldName == "tot_amt" || e.Column.FieldName == "sup_amt" || e.Column.FieldName == "vat")
            {
                // Edits to price or amount columns are refused when the user's authority forbids
                // price changes in the current mode. The authority message is shown first.
                if (m_bizMode == BizMode.SALE &&
                    GVar.Auth.IsSalePriceUpdateLimit) // 1 = 수정할수없음 2 = 수정가능
                {
                    GVar.Auth.AuthLimitMsgShow("(GV)SalePriceUpdateLimit", AuthorityType.VIEW_OR_USE);

                    RowRejectChanges(row, e.RowHandle);
                    return;
                }

                if (m_bizMode == BizMode.BUY &&
                    GVar.Auth.IsBuyPriceUpdateLimit) // 1 = 수정할수없음 2 = 수정가능
                {
                    GVar.Auth.AuthLimitMsgShow("(GV)BuyPriceUpdateLimit", AuthorityType.VIEW_OR_USE);

                    RowRejectChanges(row, e.RowHandle);
                    return;
                }
            }

            // 코드를 락을 걸어버려서 값변경 체크를 해서 이하 코드를 들어가서 추가적인 작업을 하도록함
            if (!CustRefreshLock())
            {
                // If CustRefreshLock returns false, the edit is undone before any further checks
                // run.
                RowRejectChanges(row, e.RowHandle);
                return;
            }

            // currentSeq is this line's seq, read from the table row at rIndex. It feeds the
            // direct SQL updates below and the inserted-range test before the confirmation prompt.
            int currentSeq = (int)m_dtTableDet.Rows[rIndex][m_dbDet.KeyField2];

            // Grid columns registered in m_AddonColumns are read-only on saved lines.
            if (m_AddonColumns.Contains(e.Column))
            {
                RowRejectChanges(row, e.RowHandle);
                return;
            }
            // 수정불가 특수상품 체크
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                // With animal tracing, Send_YN is checked for the line's midx, seq and return_yn,
                // and a false result undoes the edit. The animal_no column is always refused on
                // this path.
                AnimalTraceBuyTable dbAnimalTraceTable = new AnimalTraceBuyTable(GVar.Db);

                DataRowView drvcheck = (DataRowView)dataGrid1.GetRow(e.RowHandle);

                if(dbAnimalTraceTable.Send_YN(m_bizMode, drvcheck["midx"].ToString(), drvcheck["seq"].ToString(), drvcheck["return_yn"].ToString()) == false)
                {
                    RowRejectChanges(row, e.RowHandle);
                    return;
                }
                if (e.Column.FieldName == "animal_no")
                {
                    RowRejectChanges(row, e.RowHandle);
                    return;
                }
            }

            // The grid's row view of the edited line is passed to RenlevikCheck. A line whose
            // supply has already been reported can't change.
            DataRowView drv = (DataRowView)dataGrid1.GetRow(e.RowHandle);

            if (GVar.ConfigDB.AddonRenlevik)
            {
                if (RenlevikCheck(drv))
                {
                    MsgBox.ShowInformation("의료기기 공급내역을 보고한 전표입니다. 수정할 수 없습니다.");
                    RowRejectChanges(row, e.RowHandle);
                    return;
                }
            }

            // On purchase slips with the expiration add-on, editing a column outside
            // m_ExprationGridNoCheck on a flagged line asks ExpriationStockTable whether its stock
            // record can still change. The database's reason is shown when it can't.
            if(GVar.ConfigDB.AddonExpriation && m_bizMode == BizMode.BUY)
            {
                if (!m_ExprationGridNoCheck.Contains(e.Column.FieldName))
                {
                    if (Convert.ToSByte(row["expriation_yn"]) == 1)
                    {
                        string check_check = String.Empty;

                        if (ExpriationStockTable.DBCheckUpdateOrDeleteYn(
                            GVar.Db, 1, out check_check,
                            row["expriation_midx"].ToString()) == false)
                        {
                            MessageBox.Show(check_check, "소비기한상품");

                            RowRejectChanges(row, e.RowHandle);
                            return;
                        }
                    }
                }
            }
            // The same check for lot-number lines. It uses m_LotCodeGridNoCheck, mj_lot_yn and
            // mj_lot_midx.
            if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.BUY)
            {
                if (!m_LotCodeGridNoCheck.Contains(e.Column.FieldName))
                {
                    if (Convert.ToSByte(row["mj_lot_yn"]) == 1)
                    {
                        string check_check = String.Empty;

                        if (MjLotStockTable.DBCheckUpdateOrDeleteYn(
                            GVar.Db, 1, out check_check,
                            row["mj_lot_midx"].ToString()) == false)
                        {
                            MessageBox.Show(check_check, "로트번호상품");

                            RowRejectChanges(row, e.RowHandle);
                            return;
                        }
                    }
                }
            }
            // The same check for lot-managed lines. It uses m_LotGridNoCheck, lot_yn and lot_midx.
            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.BUY)
            {
                if (!m_LotGridNoCheck.Contains(e.Column.FieldName))
                {
                    if (Convert.ToSByte(row["lot_yn"]) == 1)
                    {
                        string check_check = String.Empty;

                        if (LotStockTable.DBCheckUpdateOrDeleteYn(
                            GVar.Db, 1, out check_check,
                            row["lot_midx"].ToString()) == false)
                        {
                            MessageBox.Show(check_check, "로트관리상품");

                            RowRejectChanges(row, e.RowHandle);
                            return;
                        }
                    }
                }
            }

            if (m_bizMode == BizMode.SALE) 
            {
                // For the two listed database users, a line whose statement has been printed at
                // least once asks for confirmation and shows the print count.
                if (GVar.Db.DbUser == "dbuser05" || GVar.Db.DbUser == "dbuser06")
                {
                    if (row != null && row["receipt_print_cnt"].ToString() != "0")
                    {
                        if (MsgBox.ShowYesNo("이미 발행된 거래명세표가 있습니다. \n그래도 수정하시겠습니까? \n인쇄횟수: " + row["receipt_print_cnt"].ToString() + "회", "명세표 발행") == MessageBoxResult.No)
                        {
                            RowRejectChanges(row, rIndex);
                            return;
                        }
                    }
                }
            }

            if (GVar.ConfigDB.AddonAnimalTrace && m_bizMode == BizMode.BUY)
            {
                if (e.Column.FieldName == "animal_no")
                {
                    if (Convert.ToSByte(row["animal_type"]) != 0)
                    {
                        string check_check = String.Empty;

                        if (AnimalStockTable.DBCheckUpdateOrDeleteYn(
                            GVar.Db, 1, out check_check,
                            row["animal_midx"].ToString()) == false)
                        {
                            MessageBox.Show(check_check, "축산물이력상품");

                            RowRejectChanges(row, e.RowHandle);
                            return;
                        }
                    }
                }
            }

            // 판매 재고 재고 체크
            if (!GVar.Auth.CheckAuth("SaleSaveNotRegisterForNoStock", AuthorityType.VIEW_OR_USE) &&
                GVar.LoginUser.IsAdmin == false &&
                row["slip_type"].ToString() == "0")
            {
                // Sale lines of slip_type 0 are checked for stock unless the user has the no-stock
                // authority or is an admin. For a set product, each child product from product_set
                // is checked with the old and new quantities. Other products are checked directly.
                if (e.Column.FieldName == "qty" ||
                    e.Column.FieldName == "pce_qty")
                {
                    // The query lists the code and name of every child product linked to this
                    // line's pcode in product_set.
                    StringBuilder sbSql = new StringBuilder();
                    sbSql.Append("SELECT pm.code, pm.name FROM product_m AS pm ");

                    sbSql.Append(" INNER JOIN (");
                    sbSql.Append(" SELECT p.child_pcode FROM product_set AS p");
                    sbSql.Append(" WHERE");
                    sbSql.AppendFormat(" p.parent_pcode = {0}", GMod.ConvertToInt(row["pcode"].ToString()));
                    sbSql.Append(" ) AS pp ON pm.code = pp.child_pcode");

                    DataTable dtSetProducts = GVar.Db.GetDataTable(sbSql.ToString(), true);

                    if (dtSetProducts.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtSetProducts.Rows.Count; i++ )
                        {
                            if (!ChecKCurrentQty(GMod.ConvertToInt(dtSetProducts.Rows[i]["code"].ToString()),
                                GMod.ConvertToInt(row["scode"].ToString()),
                                GMod.ConvertToInt(row["ocode"].ToString()),
                                GMod.ConvertToDouble(e.OldValue), GMod.ConvertToDouble(e.Value)))
                            {
                                MsgBox.ShowInformation(dtSetProducts.Rows[i]["name"].ToString() + "\n" + R.Str10122);
                                RowRejectChanges(row, dataGrid1.View.FocusedRowHandle);
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (!ChecKCurrentQty(GMod.ConvertToInt(row["pcode"].ToString()),
                            GMod.ConvertToInt(row["scode"].ToString()),
                            GMod.ConvertToInt(row["ocode"].ToString()),
                            GMod.ConvertToDouble(e.OldValue), GMod.ConvertToDouble(e.Value)))
                        {
                            MsgBox.ShowInformation(R.Str10122);
                            RowRejectChanges(row, dataGrid1.View.FocusedRowHandle);
                            return;
                        }
                    }
                }

                // For box or bowl edits, GMod.CalculateBoxToQty works out the total quantity from
                // the pack sizes and the box, bowl and piece counts. That total is then checked
                // against the row's stored qty.
                if (e.Column.FieldName == "box_qty" ||
                    e.Column.FieldName == "bowl_qty")
                {
                    int packQty = (int)row["packqty"];
                    int bowlPackQty = (int)row["bowlpackqty"];

                    double box_qty = (double)row["box_qty"];
                    double bowl_qty = (double)row["bowl_qty"];
                    double pce_qty = (double)row["pce_qty"];
                    double qty = (double)row["qty"];

                    GMod.CalculateBoxToQty(packQty, bowlPackQty, box_qty, bowl_qty, pce_qty, out qty);

                    if (!ChecKCurrentQty(GMod.ConvertToInt(row["pcode"].ToString()),
                            GMod.ConvertToInt(row["scode"].ToString()),
                            GMod.ConvertToInt(row["ocode"].ToString()),
                            GMod.ConvertToDouble(row["qty"]), qty))
                    {
                        MsgBox.ShowInformation(R.Str10122);
                        RowRejectChanges(row, dataGrid1.View.FocusedRowHandle);
                        return;
                    }
                }
            }

            // Unless the form setting turns prompts off, the user confirms the change with the old
            // value shown, and dates are formatted first. serialno edits are always confirmed,
            // whatever the setting.
            if (m_cfgForm.GetValue("전표수정묻지않기") == "False"
                || e.Column.FieldName == "serialno")
            {
                // With the Allalor add-on, every edit is confirmed, except allalor_order_qty on
                // purchase slips.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (m_bizMode != BizMode.BUY)
                    {
                        if (MsgBox.ShowYesNo(String.Format(R.Str04370,
                                                e.OldValue.GetType() == typeof(DateTime) ? DateTimeUtil.GetDate(e.OldValue) : e.OldValue),
                                                "", true) == MessageBoxResult.No)
                        {                            
                            RowRejectChanges(row, e.RowHandle);                            
                            return;
                        }
                    }
                    else
                    {
                        if (e.Column.FieldName != "allalor_order_qty")
                        {
                            if (MsgBox.ShowYesNo(String.Format(R.Str04370,
                                                e.OldValue.GetType() == typeof(DateTime) ? DateTimeUtil.GetDate(e.OldValue) : e.OldValue),
                                                "", true) == MessageBoxResult.No)
                            {
                                RowRejectChanges(row, e.RowHandle);
                                return;
                            }
                        }
                    }
                }
                else if (currentSeq < m_InsertedSeq1 || currentSeq > m_InsertedSeq2 || !m_qtyColumns.Contains(e.Column))
                {
                    if (MsgBox.ShowYesNo(String.Format(R.Str04370,
                                                    e.OldValue.GetType() == typeof(DateTime) ? DateTimeUtil.GetDate(e.OldValue) : e.OldValue),
                                                    "", true) == MessageBoxResult.No)
                    {

                        RowRejectChanges(row, e.RowHandle);
                        return;
                    }

                    // After a confirmed price, discount or amount edit, the line's price type is
                    // reset through ProductTable.inputPriceType.
                    if (e.Column.FieldName == "price" || e.Column.FieldName == "dc" ||
                        e.Column.FieldName == "sup_amt" || e.Column.FieldName == "vat" || e.Column.FieldName == "tot_amt")
                    {
                        ProductTable.inputPriceType(row, 0, "", 0, BizMode.BOTH);
                    }
                }
            }
            else if (m_cfgForm.GetValue("전표수정묻지않기") == "True")
            {
                // With prompts turned off, price-related edits still reset the price type in the
                // same way.
                if (e.Column.FieldName == "price" || e.Column.FieldName == "dc" ||
                        e.Column.FieldName == "sup_amt" || e.Column.FieldName == "vat" || e.Column.FieldName == "tot_amt")
                {
                    ProductTable.inputPriceType(row, 0, "", 0, BizMode.BOTH);
                }
            }

            // An unchanged row that still holds a proposed version has its pending edit ended, so
            // the proposed values become current.
            if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed))
            {
                row.EndEdit();
            }

            int pcode = (int)row["pcode"];
            // custcode is taken from the customer picker, not from the line. It is used when
            // saving a special discount.
            int custcode = (int)fbCustomer.GetCodeToInt();
            ProductTable dbProduct = new ProductTable(GVar.Db);

            // Column-specific work. dealdate and m_remarks go to the master. cost_self, and
            // saleprice on the purchase path it handles, save directly and return. The other cases
            // fall through to UpdateDetail.
            switch (e.Column.FieldName)
            {
                case "dealdate":
                    bMasterUpdate = true;
                    break;
                // The grid's m_remarks column is saved to the master's remarks field.
                case "m_remarks":
                    fieldName = "remarks";
                    bMasterUpdate = true;
                    break;
                case "price":
                    double salePrice = (double)newValue;
                    // For real products (pcode above 1) in sale mode, separate alerts warn when
                    // the price is below the sale price, the purchase price (only if the user may
                    // see purchase prices) or the base price.
                    if (pcode > 1)
                    {
                        if (GVar.ConfigDB.OptLowPriceAlarm &&
                        m_bizMode == BizMode.SALE &&
                            salePrice < (double)row["saleprice"])
                        {
                            MsgBox.ShowInformation(String.Format(R.Str07023, R.Str01399));
                        }

                        if (GVar.ConfigDB.OptLowPriceAlarmBuy &&
                            GVar.Auth.IsShowBuyPrice && m_bizMode == BizMode.SALE &&
                            salePrice < (double)row["buyprice"])
                        {
                            MsgBox.ShowInformation(String.Format(R.Str07023, R.Str01397));
                        }

                        if (GVar.ConfigDB.OptLowPriceAlarmBase &&
                            m_bizMode == BizMode.SALE &&
                            salePrice < (double)row["baseprice"])
                        {
                            MsgBox.ShowInformation(String.Format(R.Str07023, R.Str01374));
                        }

                        // The price is saved as a special price first. bNewSpecialPriceYN is read
                        // afterwards, in the base-price condition below.
                        SaveSpecialPrice(row, salePrice);

                        // The product's base price is updated only for a positive price with the
                        // current mode's option on. When the mode's special-price option is also
                        // on, the update happens only if no new special price was created.
                        if (salePrice > 0 && 
                            ((m_bizMode == BizMode.SALE && 
                            GVar.ConfigDB.OptCngBasicUnit_Sale &&
                            ((GVar.ConfigDB.OptCngBasicUnit_Special_SaleExt == true && bNewSpecialPriceYN == false) ||
                            GVar.ConfigDB.OptCngBasicUnit_Special_SaleExt == false)) ||
                            (m_bizMode == BizMode.BUY &&
                            GVar.ConfigDB.OptCngBasicUnit_Buy &&
                            ((GVar.ConfigDB.OptCngBasicUnit_Special_BuyExt == true && bNewSpecialPriceYN == false) ||
                            GVar.ConfigDB.OptCngBasicUnit_Special_BuyExt == false))))
                        {
                            if (GVar.ConfigDB.AddonMarsaYn)
                            {
                                // With the Marsa add-on, a purchase line updates the base price
                                // only when its qty is positive.
                                if ((m_bizMode == BizMode.BUY && (double)row["qty"] > 0) ||
                                    (m_bizMode == BizMode.SALE))
                                {
                                    ProductTable.SaveBasePrice(GVar.Db, salePrice, pcode, m_bizMode);
                                }
                            }
                            else
                            {
                                ProductTable.SaveBasePrice(GVar.Db, salePrice, pcode, m_bizMode);
                            }

                            // 일식 사업장 1번에서 매입가가 변경될때 모든거래처 사업장에 반영시킴
                            if (GVar.ConfigDB.AddonOneFood && GVar.LoginUser.OfficeCode == 1 && m_bizMode == BizMode.BUY)
                            {
                                m_dbFee.UpdateAllOfficeBuypriceByFee(pcode, salePrice);
                            }
                        }
                    }
                    break;
                case "dc":
                    double dc = (double)newValue;
                    // A discount on a real product may be saved as a customer special discount
                    // after confirmation. With the HanForYu add-on, this is offered only at office
                    // 1.
                    if (pcode > 1)
                    {
                        bool check = true;
                        if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
                        {
                            check = false;
                        }

                        if (check == true && GVar.ConfigDB.OptUseSpecialDc)
                        {
                            if (MjLib.MsgBox.ShowYesNo(R.Str04372, 
                                R.Str04290, false) == MessageBoxResult.Yes)
                            {
                                SpecialDcTable.SaveSpecialDc(GVar.Db, dc, pcode, custcode, m_bizMode);
                            }
                        }
                    }

                    // When discounts are typed as percentages, the number is turned into an amount
                    // and rounded to OptAmtDecNum decimals. For example, sup_amt 9000, vat 900 and
                    // an original dc of 100 at 10 percent give (9000+900+100)*0.1 = 1000.
                    if (GVar.ConfigDB.OptSpecialDcInputType == 1)
                    {
                        bool check = true;

                        // For 100 or more, answering Yes keeps the entered number as it stands and
                        // skips the conversion.
                        if (dc >= 100 && MsgBox.ShowYesNo(String.Format(R.Str04347, dc), R.Str03887, true) == MessageBoxResult.Yes)
                        {
                            check = false;
                        }

                        if (check == false)
                        {
                            break;
                        }

                        // Users outside the listed database users always take the gross base. The
                        // listed users use it only when OptDcApplyAmtType is 0.
                        if (GVar.Db.DbUser != "dbuser07" && GVar.Db.DbUser != "dbuser08" && GVar.Db.DbUser != "dbuser09" && 
                            GVar.Db.DbUser != "dbuser10" && GVar.Db.DbUser != "dbuser11" && GVar.Db.DbUser != "dbuser12")
                        {
                            dc = Math.Round(((double)row["sup_amt"] + (double)row["vat"] + (double)row["dc", DataRowVersion.Original]) * (dc / 100.0), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                            if (m_bizMode == BizMode.SALE)
                            {
                                dc = FnPrice.DiscountRoundUpDown(dc);
                            }

                            row["dc"] = dc;

                            break;
                        }

                        if (GVar.ConfigDB.OptDcApplyAmtType == 0)
                        {
                            dc = Math.Round(((double)row["sup_amt"] + (double)row["vat"] + (double)row["dc", DataRowVersion.Original]) * (dc / 100.0), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                            
                            if (m_bizMode == BizMode.SALE)
                            {
                                dc = FnPrice.DiscountRoundUpDown(dc);
                            }

                            row["dc"] = dc;
                        }
                        else
                        {
                            // The net base uses sup_amt alone. For example, 9000 at 10 percent
                            // gives 900, which is then adjusted by FnPrice.DiscountRoundUpDown in
                            // sale mode.
                            dc = Math.Round((double)row["sup_amt"] * (dc / 100.0), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                            
                            if (m_bizMode == BizMode.SALE)
                            {
                                dc = FnPrice.DiscountRoundUpDown(dc);
                            }

                            row["dc"] = dc;
                        }
                    }
                    break;
                case "saleprice":
                    // On a purchase slip with the form setting and product edit authority, the
                    // product's sale price is written straight to product_d. Field differences
                    // before and after are logged, then either all offices are updated or box and
                    // set prices are recalculated. The return then skips the detail save.
                    if (m_bizMode == BizMode.BUY)
                    {
                        if (m_cfgForm.GetValue("매출가바로적용") == "True" && GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT))
                        {
                            DataTable preUpdate = ProductTable.GetUpdateQueryResult("product_d", int.Parse(row["pcode"].ToString()), 0, 0);
                            DataTable finalResult = null;
                            DataTable compareValue = null;
                            GVar.Db.ExecuteNonQuery("UPDATE product_d SET saleprice = " + newValue + " WHERE pcode =" + row["pcode"].ToString() + " AND ocode =" + row["ocode"].ToString());
                            finalResult = ProductTable.GetUpdateQueryResult("product_d", int.Parse(row["pcode"].ToString()), 0, 0);
                            if (preUpdate!=null && preUpdate.Rows.Count > 0 && finalResult != null && finalResult.Rows.Count > 0)
                            {
                                compareValue = ProductTable.CompareBeforeAfter(preUpdate, finalResult, int.Parse(row["pcode"].ToString()), 0, false);
                            }
                            if (compareValue != null && compareValue.Rows.Count > 0)
                            {
                                for (int i = 0; i < compareValue.Rows.Count; i++)
                                {
                                    ProductTable.WriteUpdatedLog(compareValue.Rows[i], "product_d", ProductTable.window_name, ProductTable.remarks);
                                }
                            }

                            ProductTable.window_name = this.GetType().Name;
                            if (GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", false.ToString()) == true.ToString())
                            {
                                dbProduct.UpdateProductDetTable_Muti_TotalOffice(row);
                            }
                            else
                            {
                                ProductTable.BoxAutoCal(GVar.Db, int.Parse(row["pcode"].ToString()), int.Parse(row["ocode"].ToString()));

                                if (GVar.ConfigDB.AddonProductSet && Boolean.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", false.ToString())) || GVar.ConfigDB.AddonMarsaYn)
                                {
                                    ProductTable.SetAutoCal(GVar.Db, int.Parse(row["pcode"].ToString()), int.Parse(row["ocode"].ToString()));
                                }
                            }
                            return;
                        }
                    }
                    break;
                case "buyprice":
                    // In sale mode with cost_self enabled, the purchase price is also stored as
                    // the line's cost_self.
                    if (m_bCostSelfYn && m_bizMode == BizMode.SALE)
                    {
                        GVar.Db.ExecuteNonQuery("UPDATE sale_d SET cost_self = " + newValue + " WHERE midx = " + row["midx"] + " AND seq = " + currentSeq);
                        row["cost_self"] = newValue;
                    }
                    
                    {
                        // The product master's purchase price is updated and its changes are
                        // logged the same way as for saleprice. This case then falls through to
                        // the detail save.
                        DataTable preUpdate = ProductTable.GetUpdateQueryResult("product_d", int.Parse(row["pcode"].ToString()), 0, 0);
                        DataTable finalResult = null;
                        DataTable compareValue = null;
                        GVar.Db.ExecuteNonQuery("UPDATE product_d SET buyprice = " + newValue + " WHERE pcode =" + row["pcode"].ToString() + " AND ocode =" + row["ocode"].ToString());
                        // AcceptChanges makes the line's current values its original values.
                        row.AcceptChanges();
                        
                        if (GVar.ConfigDB.AddonOneFood && GVar.LoginUser.OfficeCode == 1)
                        {
                            m_dbFee.UpdateAllOfficeBuypriceByFee(GMod.ConvertToInt(row["pcode"]), GMod.ConvertToDouble(newValue));
                        }

                        finalResult = ProductTable.GetUpdateQueryResult("product_d", int.Parse(row["pcode"].ToString()), 0, 0);
                        if (preUpdate != null && preUpdate.Rows.Count > 0 && finalResult != null && finalResult.Rows.Count > 0)
                        {
                            compareValue = ProductTable.CompareBeforeAfter(preUpdate, finalResult, int.Parse(row["pcode"].ToString()), 0, false);
                        }
                        if (compareValue != null && compareValue.Rows.Count > 0)
                        {
                            for (int i = 0; i < compareValue.Rows.Count; i++)
                            {
                                ProductTable.WriteUpdatedLog(compareValue.Rows[i], "product_d", ProductTable.window_name, ProductTable.remarks);
                            }
                        }

                        ProductTable.window_name = this.GetType().Name;
                        if (GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", false.ToString()) == true.ToString())
                        {
                            dbProduct.UpdateProductDetTable_Muti_TotalOffice(row);
                        }
                        else
                        {
                            ProductTable.BoxAutoCal(GVar.Db, int.Parse(row["pcode"].ToString()), int.Parse(row["ocode"].ToString()));

                            if ((GVar.ConfigDB.AddonProductSet && Boolean.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", false.ToString()))) || GVar.ConfigDB.AddonMarsaYn)
                            {
                                ProductTable.SetAutoCal(GVar.Db, int.Parse(row["pcode"].ToString()), int.Parse(row["ocode"].ToString()));
                            }
                        }
                    }

                    break;
                case "cost_self":
                    // cost_self is written straight into sale_d and accepted, then the handler
                    // returns with no detail save and no master stamp.
                    if (m_bCostSelfYn && m_bizMode == BizMode.SALE)
                    {
                        GVar.Db.ExecuteNonQuery("UPDATE sale_d SET cost_self = " + newValue + " WHERE midx = " + row["midx"] + " AND seq = " + currentSeq);
                        row["cost_self"] = newValue;
                    }
                    row.AcceptChanges();
                    return;
                case "unit_det":
                    // unit_det is saved with backslashes doubled and single quotes doubled, so
                    // O'Ring is stored through the literal 'O''Ring'. The case then falls through
                    // to the detail save.
                    GVar.Db.ExecuteNonQuery(String.Format("UPDATE {0} SET unit_det = '{1}' WHERE midx = {2} AND seq = {3}", DET_TABLE_NAME,
                        newValue.ToString().Replace("\\", "\\\\").Replace("'", "''"), row["midx"], currentSeq));
                    row["unit_det"] = newValue;
                    row.AcceptChanges();
                    break;
            }

            bool bSuccessUpdate = false;
            if (bMasterUpdate)
            {
                if (e.Column.FieldName == "dealdate") //일자 변경
                {
                    // The master's date is changed through UpdateMasterDealdate, which receives
                    // both the master row and the line.
                    bSuccessUpdate = UpdateMasterDealdate((DateTime)newValue, masterRow, row); //masterRow 신규 midx  
                }
                else
                {
                    // Header remarks are assigned to the master row and saved through UpdateMaster
                    // under the mapped field name.
                    masterRow.ChangedAssign("remarks", newValue);
                    bSuccessUpdate = UpdateMaster(fieldName, masterRow);
                }

                if (bSuccessUpdate == true)
                {
                    row.AcceptChanges();
                    if (e.Column.FieldName == "dealdate")
                    {
                        // After a successful date change, all sums are refreshed. Serial records
                        // are moved from the master's midx to the line's midx. They are matched as
                        // slip type 5 for returns (slip_type 10 or a negative qty) and as slip
                        // type 12 for the rest.
                        RefreshSumGridAll();

                        if (GVar.ConfigDB.AddonSerialManager && String.IsNullOrEmpty(row["serialno"].ToString()) == false)
                        {
                            int slipType = 0;
                            string query = "";

                            if (Convert.ToInt32(row["slip_type"].ToString()) == 10 ||
                            Convert.ToInt32(row["qty"].ToString()) < 0)
                            {
                                slipType = 5;
                            }
                            else
                            {
                                slipType = 12;
                            }

                            query = string.Format("UPDATE serial_d AS s SET s.slip_midx = {0} WHERE s.slip_midx = {1} AND s.slip_seq = {2} AND s.slip_type = {3}",
                                row["midx"].ToString(), masterRow["midx"], row["seq"], slipType);

                            GVar.Db.ExecuteNonQuery(query);
                        }

                    }
                    else //비고 master unit set
                    {
                        // Header remarks are copied into every other line of that header; saved
                        // lines (seq above 0) are then marked clean, so they are not saved again.
                        foreach (DataRow headerRow in m_dtTableDet.Select(String.Format("midx = {0} AND seq <> {1}", row["midx"], row["seq"])))
                        {
                            headerRow[e.Column.FieldName] = newValue;
                            if ((int)headerRow["seq"] > 0) 
                            {
                                headerRow.AcceptChanges();
                            }
                        }    
                    }
                }
                else
                {
                    // A failed master update undoes the pending changes on both the master row and
                    // the line.
                    masterRow.RejectChanges();
                    row.RejectChanges();
                }
            }
            else
            {
                if (!bMasterAndDetail)
                {
                    // Detail edits are saved through UpdateDetail. On success, shipping fields are
                    // copied to the empty lines. On failure, the line's changes are undone.
                    if (UpdateDetail(row, e.Column.FieldName, rIndex))
                    {
                        if (ShippingCopyFields.Contains(e.Column.FieldName))
                        {
                            CopyShippingInfoToEmptyRows(row);
                        }
                    }
                    else
                    {
                        row.RejectChanges();
                    }
                }

                // The special-price flag is reset only on the detail path, after the detail save.
                bNewSpecialPriceYN = false;
            }
            }

            // An existing master that wasn't updated above gets its data_updated field saved
            // through UpdateMaster.
            if (IsNewMaster(masterRow) == false && bMasterUpdate == false)
            {
                UpdateMaster("data_updated", masterRow);
            }

            // 확표 sw 수량 체크
            if (GVar.ConfigDB.AddonMarsaYn && m_bizMode == BizMode.SALE && m_bSaleIntactlySucc)
            {
                // When a sale has been marked as done intact (m_bSaleIntactlySucc) under the Marsa
                // add-on, the sheet is refreshed and the mark is cleared.
                RefreshSheetKeep(-1);
                m_bSaleIntactlySucc = false;
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // With the Renlevik add-on, the line's supply data is refreshed after every
                // completed edit.
                RefreshRowRenlevikSuply(row);
            }

            if (m_checkSumViewUpdateFields.Contains(e.Column.FieldName))
            {
                // The sum view is reloaded only for fields listed in m_checkSumViewUpdateFields.
                SelectSumView();
            }
        }
    }
}
