/*
 * Builds and post-processes the product in/out ledger shown in dataGrid1. Refresh_Sheet_1_OLD
 * assembles a SQL query from the form's filters and start date and loads it into m_dtTable. It
 * binds that table to the grid, has the grid add a subtotal per pcode and a grand total row, then
 * calls CalcCurQty to fill the balance columns. CalcCurQty and CalcCurQty__ walk the rows top to
 * bottom: they treat the first row of each pcode as the opening balance and rows with an empty
 * pcode as total rows marked by isSubTotal. AddPreQtyRow inserts such an opening carry-over row in
 * front of each product's rows, using a separate table of earlier movements, and returns the sum
 * of the carried quantities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

using MjLib;
using MjWpfControls;
using MjWpfForms;


namespace J3Main
{
    /// <summary>
    /// 제품재고현황
    /// </summary>
    public partial class ProductIOReportUC : MdiChildCommon
    {
        /// <summary>
        /// Converts a cell to double through its string form. "" and "0" return 0 directly, and
        /// anything else goes to double.Parse. Any exception returns 0, including unparsable text
        /// or a null value, whose ToString call throws. DBNull gives "" and so 0. Example: "12.5"
        /// gives 12.5 and "abc" gives 0.
        /// </summary>
        private double outValue(object value)
        {
            try
            {
                if (value.ToString() == "" || value.ToString() == "0")
                    return 0;
                return double.Parse(value.ToString());
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// The query text is built from the form's controls, loaded in one call, and then shaped in
        /// place: total rows are inserted into the same DataTable the grid is bound to, so the
        /// balance pass must run after them.
        /// </summary>
        private void Refresh_Sheet_1_OLD(bool reloadData = true)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // instance value
            string sql = string.Empty;
            string sql_where = string.Empty;
            // The carry-over period runs from the first day of the month returned by
            // GetLastBeginMonth (its result plus "-01") to the day before the selected start date
            // (AddDay with -1). Both bounds are yyyy-MM-dd text.
            string sql_last_begin = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, this.dtpDate.SelectedDate1) + "-01";
            string sql_last_end = GMod.AddDay(this.dtpDate.SelectedDate1, -1, "yyyy-MM-dd");

            // WHERE 절 생성
            sql_where += " AND p.hidden = 0";

            // Index 0 of the storehouse combo means all storehouses. Any other selection restricts
            // s.scode to the selected value, which is appended without quotes and so must be
            // numeric.
            if (this.cmbStoreHouses.SelectedIndex > 0)
            {
                sql_where += " AND s.scode = " + this.cmbStoreHouses.SelectedValue;
            }

            // A product code picked in fbProduct takes precedence, and the name and category
            // filters apply only when the code is empty or not positive. Non-numeric code text
            // makes int.Parse throw here, outside the try block.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sql_where += " AND s.pcode = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    // No wildcards are added, so the name matches exactly unless the typed text
                    // contains % or _. Single quotes are doubled to keep the SQL literal valid.
                    sql_where += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
                }
                if (this.cmbProductCategory.SelectedIndex > 0)
                {
                    // The trailing % makes this a prefix match, so a category code also selects
                    // every code2 that starts with it.
                    sql_where += " AND pc.code2 LIKE '" + Convert.ToString(this.cmbProductCategory.SelectedValue).Replace("'", "''") + "%'";
                }

            }

            // Only products flagged for stock management are listed.
            sql_where += " AND p.stock_mng_yn = true";

            // SQL문 생성
            sql += "SELECT a.pcode, p.code1, p.code2, a.scode, p.name, p.norm, p.unit, p.packqty, p.set_yn, a.dealdate, a.price, a.cost_amt, a.in_qty, a.out_qty, b.pre_qty, a.remarks, a.comp_alias as cust_remarks, 0 as cur_qty, 0 as box_qty, 0 as piece_qty";
            sql += ", 0 as in_box, 0 as out_box, 0 as in_piece, 0 as out_piece"; // 추가된 입출고 수량 컬럼
            sql += " FROM product_m as p";
            // The rest of the query text comes from GetInOutQtySQL and GetPreQtySQL. sql_where and
            // the carry-over period are handed only to GetPreQtySQL, so the filters enter the
            // query there.
            sql += GetInOutQtySQL();
            sql += GetPreQtySQL(sql_where, sql_last_begin, sql_last_end);

            // buttonIndex chooses the row order. With 0, rows sort by product, then storehouse,
            // then date. With 1, inoutDiv follows pcode, so a product's ins and outs are grouped.
            // Any other value orders rows by deal date and creation time.
            if (buttonIndex == 0)
            {
                sql += " ORDER BY a.pcode, a.scode, p.name, a.dealdate, a.sect ";
            }
            else if (buttonIndex == 1)
            {
                sql += " ORDER BY a.pcode,  a.inoutDiv, a.pcode, a.scode, p.name, a.dealdate, a.sect ";
            }
            else
            {
                sql += " ORDER BY  a.dealdate, a.data_created, a.pcode, a.scode, p.name";
            }

            // 데이터베이스에서 DataTable로 읽어오기
            try
            {
                m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            }
            catch (Exception ex)
            {
                // A load failure is reported through ExceptionCommon, and the method returns
                // before any binding or total rows.
                GMod.ExceptionCommon(ex, true);
                return;
            }

            // With no rows the grid's ItemsSource is not reassigned, so whatever it was bound to
            // before stays on screen.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }
            // 데이터베이스에서 읽어온 레코드가 없을 경우 조회된 항목이 없습니다 메세지 출력

            if (m_dtTable.Rows.Count > 0)
            {
                double total_norm = 0;
                // The grid is bound before the total rows are added, and those rows go into this
                // same m_dtTable.
                dataGrid1.ItemsSource = this.m_dtTable;

                // Subtotal groups are formed on pcode, so a product's rows must be adjacent for
                // each product to get one subtotal.
                string keyProperty = "pcode";
                

                string[] isSUM;
                // With the AddonWeblink option on, fish_qty is summed as well.
                if (GVar.ConfigDB.AddonWeblink)
                {
                    isSUM = new string[] { "in_qty", "out_qty", "fish_qty" };
                }
                else
                {
                    isSUM = new string[] { "in_qty", "out_qty" };
                }
                


                // The subtotal and grand total labels are written into the name column.
                dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, keyProperty, isSUM,
                Properties.Resources.Str04549, // 소계 (인덱스 번호)
                "name",    // 유닛키의 컬럼명
                false);
                // The next step writes to the table's last row, which relies on this call leaving
                // the grand total as the final row. That cell gets a label plus total_norm rounded
                // to OptAmtDecNum decimals with midpoints away from zero (2.5 with 0 decimals
                // gives 3).
                this.dataGrid1.AddGrandTotalSummaryRow(m_dtTable, keyProperty, isSUM,
                Properties.Resources.Str04450,
                "name");

                // 합계 재고합 행 수정
                m_dtTable.Rows[m_dtTable.Rows.Count - 1]["norm"] = Properties.Resources.Str04913 + " " + Math.Round(total_norm, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString();

                // 잔량계산하기
                CalcCurQty(m_dtTable);
            }

            // Reached after both the empty and the non-empty result, but not after a load failure.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// 현재 잔량 계산하기
        /// </summary>
        /// <param name="_table"></param>
        private void CalcCurQty(DataTable _table)
        {
            // instance value
            int prevProductCode = 0;
            // The pass is strictly sequential. subTotalCurQty holds the running balance of the
            // current pcode, and total rows read the row just above them, so each total row must
            // directly follow the rows it summarizes.
            double subTotalCurQty = 0; // 소계행의 잔량 컬럼값을 구하기 위한 변수


            double idxGhapCurQty = 0; // 재고합계칸의 잔량값을 구하기위한 변수


            // These sum the box, bowl and piece counts copied into subtotal rows; the grand total
            // row receives them when oneline mode is off.
            double idxGhapBoxQty = 0;
            double idxGhapBowlQty = 0;
            double idxGhapPieceQty = 0;

            // grandTotalCurQty gains a product's final balance only when the next pcode starts.
            // The box, bowl and piece grand totals are added from product rows through isCount.
            double grandTotalCurQty = 0;
            double grandTotalBoxQty = 0;
            double grandTotalBowlQty = 0;
            double grandTotalPieceQty = 0;

            for (int i = 0; i < _table.Rows.Count; i++)
            {
                bool isCount = false;
                // Total rows inserted by the grid have an empty pcode. isSubTotal 1 marks a
                // subtotal and 2 the grand total; other values are ignored, and an empty
                // isSubTotal makes int.Parse throw.
                if (_table.Rows[i]["pcode"].ToString() == string.Empty)
                {
                    switch (int.Parse(_table.Rows[i]["isSubTotal"].ToString()))
                    {
                        case 1: // 소계
                            // A subtotal shows the product's closing balance, not a sum. Example:
                            // opening 10, in 5, out 3 give balances 10, 15, 12, so the subtotal
                            // shows 12 and idxGhapCurQty grows by 12. Reading row i-1 requires
                            // that a subtotal is never the first row.
                            _table.Rows[i]["cur_qty"] = _table.Rows[i - 1]["cur_qty"];
                            if (_table.Rows[i]["cur_qty"].ToString() != string.Empty)
                            {
                                idxGhapCurQty += double.Parse(_table.Rows[i]["cur_qty"].ToString());
                            }

                            // The box, piece and bowl split of the closing balance is copied from
                            // the row above in the same way and added to the idxGhap sums when
                            // non-empty.
                            _table.Rows[i]["box_qty"] = _table.Rows[i - 1]["box_qty"];
                            _table.Rows[i]["piece_qty"] = _table.Rows[i - 1]["piece_qty"];
                            _table.Rows[i]["bowl_qty"] = _table.Rows[i - 1]["bowl_qty"];
                            if (_table.Rows[i]["box_qty"].ToString() != string.Empty)
                            {
                                idxGhapBoxQty += double.Parse(_table.Rows[i]["box_qty"].ToString());
                            }
                            if (_table.Rows[i]["piece_qty"].ToString() != string.Empty)
                            {
                                idxGhapPieceQty += double.Parse(_table.Rows[i]["piece_qty"].ToString());
                            }
                            if (_table.Rows[i]["bowl_qty"].ToString() != string.Empty)
                            {
                                idxGhapBowlQty += double.Parse(_table.Rows[i]["bowl_qty"].ToString());
                            }
                            break;
                        case 2: // 합계
                            // With the grid's oneline mode off, the grand total is the sum of the
                            // subtotal rows' balances. With it on, the running grand total is
                            // used, plus the last product's balance (the row above's when that row
                            // is itself a total row), because that balance is only added to
                            // grandTotalCurQty when a new pcode starts.
                            if (!MjWpfControls.MjDataGrid.oneline)
                            {
                                _table.Rows[i]["cur_qty"] = idxGhapCurQty;
                                _table.Rows[i]["box_qty"] = idxGhapBoxQty;
                                _table.Rows[i]["piece_qty"] = idxGhapPieceQty;
                                _table.Rows[i]["bowl_qty"] = idxGhapBowlQty;
                            }
                            else
                            {
                                if (_table.Rows[i - 1]["pcode"].ToString() == string.Empty)
                                {
                                    _table.Rows[i]["cur_qty"] = grandTotalCurQty + GMod.ConvertToDouble(_table.Rows[i - 1]["cur_qty"]);
                                }
                                else
                                {
                                    _table.Rows[i]["cur_qty"] = grandTotalCurQty + subTotalCurQty;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // 상품코드 , 입고수량 , 출고수량 , 
                    if (prevProductCode != (int)_table.Rows[i]["pcode"])
                    {
                        // The (int) cast requires pcode to be stored as Int32. Because
                        // prevProductCode starts at 0, a first row with pcode 0 would be taken as
                        // a continuation rather than a new product.
                        prevProductCode = (int)_table.Rows[i]["pcode"];
                        // The first row of a product supplies its opening balance in cur_qty and
                        // is not itself adjusted by in_qty or out_qty.
                        if (_table.Rows[i]["cur_qty"].ToString() != string.Empty) // 전재고 수입력시
                        {
                            grandTotalCurQty += subTotalCurQty;
                            subTotalCurQty = double.Parse(_table.Rows[i]["cur_qty"].ToString()); // 잔량값 구하기
                        }
                        else
                        {
                            subTotalCurQty = 0;
                        }

                        isCount = true;
                    }
                    else
                    {
                        // A later row adds in_qty when non-zero, and otherwise subtracts out_qty;
                        // a row carrying both applies only in_qty. Example: balance 10, in 5 gives
                        // 15, then out 3 gives 12. A row with neither keeps the cur_qty it already
                        // had.
                        if (_table.Rows[i]["in_qty"].ToString() != string.Empty && _table.Rows[i]["in_qty"].ToString() != "0")
                        {
                            subTotalCurQty += GMod.ConvertToDouble(_table.Rows[i]["in_qty"].ToString()); // 잔량값 구하기
                            _table.Rows[i]["cur_qty"] = subTotalCurQty; // 잔량 출력
                        }
                        else if (_table.Rows[i]["out_qty"].ToString() != string.Empty && _table.Rows[i]["out_qty"].ToString() != "0")
                        {
                            subTotalCurQty -= GMod.ConvertToDouble(_table.Rows[i]["out_qty"].ToString()); // 잔량값 구하기
                            _table.Rows[i]["cur_qty"] = subTotalCurQty; // 잔량 출력
                        }

                        // Set products (set_yn "1") get no box split. For the others,
                        // CalculateQtyToBox splits the running balance by packqty, and by
                        // bowlpackqty too when IsBowlUse is on.
                        if (_table.Rows[i]["set_yn"].ToString() != "1")
                        {
                            double box = 0;
                            double piece = 0;
                            double bowl = 0;
                            if (GVar.IsBowlUse)
                            {
                                GMod.CalculateQtyToBox(subTotalCurQty, GMod.ConvertToInt(_table.Rows[i]["packqty"].ToString()), GMod.ConvertToInt(_table.Rows[i]["bowlpackqty"].ToString()), out box, out bowl, out piece);
                                _table.Rows[i]["box_qty"] = box;
                                _table.Rows[i]["bowl_qty"] = bowl;
                                _table.Rows[i]["piece_qty"] = piece;
                            }
                            else
                            {
                                GMod.CalculateQtyToBox(subTotalCurQty, GMod.ConvertToInt(_table.Rows[i]["packqty"].ToString()), out box, out piece);
                                _table.Rows[i]["box_qty"] = box;
                                _table.Rows[i]["piece_qty"] = piece;
                            }
                        }

                        isCount = true;
                    }

                    // isCount is set in both branches for product rows, so every product row's box
                    // and piece values, and its bowl value when IsBowlUse is on, enter the grand
                    // totals.
                    if (isCount)
                    {
                        if (_table.Rows[i]["box_qty"].ToString() != string.Empty)
                        {
                            grandTotalBoxQty += double.Parse(_table.Rows[i]["box_qty"].ToString());
                        }
                        if (_table.Rows[i]["piece_qty"].ToString() != string.Empty)
                        {
                            grandTotalPieceQty += double.Parse(_table.Rows[i]["piece_qty"].ToString());
                        }
                        if (GVar.IsBowlUse)
                        {
                            if (_table.Rows[i]["bowl_qty"].ToString() != string.Empty)
                            {
                                grandTotalBowlQty += double.Parse(_table.Rows[i]["bowl_qty"].ToString());
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// 현재 잔량 계산하기
        /// </summary>
        /// <param name="_table"></param>
        private void CalcCurQty__(DataTable _table)
        {
            // instance value
            int prevProductCode = 0; // 이전 상품코드
            double subTotalCurQty = 0; // 소계행의 잔량 컬럼값을 구하기 위한 변수
            // When buttonIndex is 1, tempDt takes the table's schema through Clone, starts empty,
            // and receives a copy of each processed row's values through ItemArray.
            DataTable tempDt = new DataTable();

            bool isChange = false;
            if (buttonIndex == 1)
            {
                tempDt = _table.Clone();
                tempDt.Clear();
                isChange = true;
            }

            // 행 개수만큼 가로로 반복하기
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                DataRow _dr = _table.Rows[i];

                if (_table.Rows[i]["pcode"].ToString() == string.Empty)
                {
                    switch (int.Parse(_table.Rows[i]["isSubTotal"].ToString()))
                    {
                        case 1: // 소계
                            // A subtotal copies the balance of the row above, and that value is
                            // added into subTotalCurQty, the same variable the grand total row is
                            // then given.
                            _table.Rows[i]["cur_qty"] = _table.Rows[i - 1]["cur_qty"];
                            if (_table.Rows[i]["cur_qty"].ToString() != string.Empty)
                            {
                                subTotalCurQty += double.Parse(_table.Rows[i]["cur_qty"].ToString());
                            }

                            if (isChange)
                            {
                                tempDt.Rows.Add(_dr.ItemArray);
                            }
                            break;
                        case 2: // 합계
                            _table.Rows[i]["cur_qty"] = subTotalCurQty;

                            if (isChange)
                            {
                                tempDt.Rows.Add(_dr.ItemArray);
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // 상품코드 , 입고수량 , 출고수량 , 
                    if (prevProductCode != (int)_table.Rows[i]["pcode"])
                    {
                        prevProductCode = (int)_table.Rows[i]["pcode"];
                        if (_table.Rows[i]["cur_qty"].ToString() != string.Empty) // 전재고 수입력시
                        {
                            subTotalCurQty = double.Parse(_table.Rows[i]["cur_qty"].ToString()); // 잔량값 구하기
                        }
                        else
                        {
                            subTotalCurQty = 0;
                        }
                        if (isChange)
                        {
                            tempDt.Rows.Add(_dr.ItemArray);
                        }
                    }
                    else
                    {
                        if (_table.Rows[i]["in_qty"].ToString() != string.Empty && _table.Rows[i]["in_qty"].ToString() != "0")
                        {
                            subTotalCurQty += GMod.ConvertToDouble(_table.Rows[i]["in_qty"].ToString()); // 잔량값 구하기
                            _table.Rows[i]["cur_qty"] = subTotalCurQty; // 잔량 출력
                        }
                        else if (_table.Rows[i]["out_qty"].ToString() != string.Empty && _table.Rows[i]["out_qty"].ToString() != "0")
                        {
                            subTotalCurQty -= GMod.ConvertToDouble(_table.Rows[i]["out_qty"].ToString()); // 잔량값 구하기
                            _table.Rows[i]["cur_qty"] = subTotalCurQty; // 잔량 출력
                        }

                        // The split runs only for non-set products with packqty above 1. The box
                        // count truncates toward zero, and the piece count keeps the balance's
                        // sign. Example: 25 with packqty 12 gives 2 boxes and 1 piece, and -25
                        // gives -2 and -1. An empty packqty makes int.Parse throw.
                        if (_table.Rows[i]["set_yn"].ToString() != "1" && int.Parse(_table.Rows[i]["packqty"].ToString()) > 1)
                        {
                            _table.Rows[i]["box_qty"] = (int)(subTotalCurQty / int.Parse(_table.Rows[i]["packqty"].ToString()));
                            _table.Rows[i]["piece_qty"] = (subTotalCurQty % int.Parse(_table.Rows[i]["packqty"].ToString()));
                        }

                        if (isChange)
                        {
                            tempDt.Rows.Add(_dr.ItemArray);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// 재고기준일 행을 추가함
        /// </summary>
        /// <param name="_table">데이터테이블</param>
        /// <param name="_preQtyDatatable">재고기준일 이전 재고입출고 데이터테이블</param>
        /// <returns></returns>
        private double AddPreQtyRow(DataTable _table, DataTable _preQtyDatatable)
        {
            // instance value
            int pcode_ = 0;
            // pcode_ and scode_ track the current product and storehouse. productList records each
            // (pcode, scode) pair whose carry-over was already taken, so a pair is counted once.
            // tempRow holds the index of the latest inserted carry-over row.
            int scode_ = 0;
            int rowCount = _table.Rows.Count;

            double preQty = 0;
            double total_norm = 0;

            List<KeyValuePair<int, int>> productList = new List<KeyValuePair<int, int>>(); // pcode, scode
            int tempRow = 0;

            // rowCount grows with each insert, so the loop also reaches shifted rows. Example:
            // rows A, A, B. At i=0 a carry row is inserted, giving cA, A, A, B. At i=1 the
            // original A now matches pcode_ and inserts nothing. At i=3, B inserts cB before
            // itself.
            for (int i = 0; i < rowCount; i++)
            {
                // A fresh row is created on every pass but inserted only when the pcode changes;
                // otherwise it stays detached.
                DataRow _dr = _table.NewRow();

                // Rows must be sorted by pcode, and pcode and scode must be Int32 for the casts.
                // The carry row copies the identifying columns and gets the Str04009 label in
                // unit, which is later used to recognize it.
                if (pcode_ != (int)_table.Rows[i]["pcode"])
                {
                    preQty = 0;
                    pcode_ = (int)_table.Rows[i]["pcode"];
                    scode_ = (int)_table.Rows[i]["scode"];

                    _dr["pcode"] = pcode_;
                    _dr["name"] = _table.Rows[i]["name"];
                    _dr["unit"] = Properties.Resources.Str04009; //이월
                    _dr["pce_bcode1"] = _table.Rows[i]["pce_bcode1"];
                    _dr["code2"] = _table.Rows[i]["code2"];
                    _dr["code1"] = _table.Rows[i]["code1"];

                    if (_table.Rows[i]["pre_qty"].ToString() != string.Empty) // 재고기준일 이전 재고 (재고이월)
                    {
                        DataRow[] foundRows;
                        double temp_pre_qty = 0;

                        // With all storehouses selected, the carry-over is the sum of pre_qty over
                        // every earlier-movement row for this pcode, whatever its scode. Example:
                        // 4 and 6 give 10. It is applied only if this (pcode, scode) pair was not
                        // taken before.
                        if (cmbStoreHouses.SelectedIndex == 0)
                        {
                            //재고기준일 이전 조회
                            foundRows = _preQtyDatatable.Select(" pcode = " + pcode_.ToString());
                            for (int j = 0, rowCount1 = foundRows.Length; j < rowCount1; j++)
                            {
                                temp_pre_qty += double.Parse(foundRows[j]["pre_qty"].ToString());
                            }

                            if (foundRows.Length > 0 && !productList.Contains(new KeyValuePair<int, int>(pcode_, scode_)))
                            {
                                _dr["cur_qty"] = temp_pre_qty;
                                preQty = temp_pre_qty;
                                productList.Add(new KeyValuePair<int, int>(pcode_, scode_));
                            }
                            else
                            {
                                _dr["cur_qty"] = 0;
                                preQty += 0;
                            }
                        }
                        else
                        {
                            //재고기준일 이전 조회
                            foundRows = _preQtyDatatable.Select(" pcode = " + pcode_.ToString() + " AND scode = " + scode_.ToString());
                            // With one storehouse, the earlier-movement rows only test whether a
                            // match exists. The quantity comes from the product row's own pre_qty
                            // and is added straight to total_norm.
                            if (foundRows.Length > 0 && !productList.Contains(new KeyValuePair<int, int>(pcode_, scode_)))
                            {
                                _dr["cur_qty"] = double.Parse(_table.Rows[i]["pre_qty"].ToString());
                                preQty += double.Parse(_table.Rows[i]["pre_qty"].ToString());
                                total_norm += double.Parse(_table.Rows[i]["pre_qty"].ToString());
                                productList.Add(new KeyValuePair<int, int>(pcode_, scode_));
                            }
                            else
                            {
                                _dr["cur_qty"] = 0;
                                preQty += 0;
                            }
                        }
                    }
                    else // 재고 이월분이 없을 경우 0을 기입
                    {
                        _dr["cur_qty"] = 0;
                        preQty += 0;
                    }

                    // Inserting at i places the carry row directly before the product's first row.
                    _table.Rows.InsertAt(_dr, i);
                    tempRow = i;

                    rowCount += 1;
                }
                else if (scode_ != (int)_table.Rows[i]["scode"] && pcode_ == (int)_table.Rows[i]["pcode"] && _table.Rows[tempRow]["unit"].ToString() == Properties.Resources.Str04009) // 재고처 변경 시 index 갱신
                {
                    scode_ = (int)_table.Rows[i]["scode"];

                    if (_table.Rows[i]["pre_qty"].ToString() != string.Empty) // 재고기준일 이전 재고 (재고이월)
                    {
                        DataRow[] foundRows;
                        double temp_pre_qty = 0;

                        if (cmbStoreHouses.SelectedIndex == 0)
                        {
                            //재고기준일 이전 조회
                            foundRows = _preQtyDatatable.Select(" pcode = " + pcode_.ToString());
                            for (int j = 0, rowCount1 = foundRows.Length; j < rowCount1; j++)
                            {
                                temp_pre_qty += double.Parse(foundRows[j]["pre_qty"].ToString());
                            }

                            if (foundRows.Length > 0 && !productList.Contains(new KeyValuePair<int, int>(pcode_, scode_)))
                            {
                                // In all-storehouse mode the carry row's cur_qty is overwritten
                                // with the full pcode sum rather than added to.
                                preQty = temp_pre_qty;

                                _table.Rows[tempRow]["cur_qty"] = preQty;
                                productList.Add(new KeyValuePair<int, int>(pcode_, scode_));
                            }
                        }
                        else
                        {
                            //재고기준일 이전 조회
                            foundRows = _preQtyDatatable.Select(" pcode = " + pcode_.ToString() + " AND scode = " + scode_.ToString());
                            if (foundRows.Length > 0 && !productList.Contains(new KeyValuePair<int, int>(pcode_, scode_)))
                            {
                                // In single-storehouse mode the new storehouse's pre_qty adds to
                                // preQty and total_norm, so the carry row shows the running total.
                                preQty += double.Parse(_table.Rows[i]["pre_qty"].ToString());
                                total_norm += double.Parse(_table.Rows[i]["pre_qty"].ToString());
                                _table.Rows[tempRow]["cur_qty"] = preQty;
                                productList.Add(new KeyValuePair<int, int>(pcode_, scode_));
                            }
                        }
                    }
                    else // 재고 이월분이 없을 경우 0을 기입
                    {
                        preQty += 0;
                    }
                }
                // In all-storehouse mode total_norm is taken from the cur_qty of the carry row
                // made in this iteration, read right after its insertion.
                if (cmbStoreHouses.SelectedIndex == 0 && _dr["unit"].ToString() == Properties.Resources.Str04009)
                {
                    total_norm += double.Parse(_dr["cur_qty"].ToString());
                }
            }

            // Returns the carried quantity summed over the carry-over rows, in either storehouse
            // mode.
            return total_norm;
        }
    }
}
