/*
 * Adds three things to the final stock report control: a Cafe24 sold-out sync, grid columns for
 * storehouse load places, and input checks for related actions. ProdOutSync first runs
 * IsValidProdOutSync and copies the report rows. GetStockByCafe24Mapping then joins those rows to
 * Cafe24 product mappings. For each mapped row, the Cafe24 selling state, the local product_m
 * state (through UpdateProductGroup2) and the Cafe24 stock are updated in turn, and each failure
 * goes to m_dtTable_Err. UpdateProductGroup2 fills two tables shown in dataGrid_torrovik_1 and
 * dataGrid_torrovik_2, and ExportExcel writes them as two sheets. Load-place cells are looked up
 * in m_product_loadplaces by the unbound-column handler.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using MjLib;

using DevExpress.Xpf.Grid;
using DevExpress.Data;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// StockFinalReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StockFinalReportUC : MdiChildCommon
    {
        /// <summary>
        /// Checks the search conditions before a data copy: there must be one office and no
        /// multi-office selection, the office must equal the login user's office, and exactly one
        /// storehouse must be selected. Each failed check shows its own message and returns false
        /// at once, so only the first problem is reported.
        /// </summary>
        private bool IsValidDataCopy()
        {
            if (fbOffices.ResultMutiCode != "")
            {
                MessageBox.Show("사업장 검색조건을 1개만 선택 후 다시 시도하세요. ", GMod.GetApplicationProductName());
                return false;
            }

            // Both sides go through ConvertToInt, so the text in fbOffices.Code and the login
            // office code are compared as numbers.
            if (GMod.ConvertToInt(fbOffices.Code) != GMod.ConvertToInt(GVar.LoginUser.OfficeCode))
            {
                MessageBox.Show("로그인한 사업장 자료 조회 후 다시 시도하세요. ", GMod.GetApplicationProductName());
                return false;
            }

            if (cmbStoreHouses_Multi.SelectedItems.Count != 1)
            {
                MessageBox.Show("창고 검색조건을 1개만 선택 후 다시 시도하세요. ", GMod.GetApplicationProductName());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a new table with ten columns holding only the report rows whose current quantity
        /// is negative. Subtotal rows are left out. For example, a row with cur_qty -3 and
        /// isSubTotal 0 is copied, while a row with cur_qty 0 is skipped.
        /// </summary>
        private DataTable CopySelectedRows()
        {
            DataTable rtnTable = new DataTable();

            rtnTable.Columns.Add(new DataColumn("pcode", typeof(int)));
            rtnTable.Columns.Add(new DataColumn("pcode1", typeof(string)));
            rtnTable.Columns.Add(new DataColumn("pname", typeof(string)));
            rtnTable.Columns.Add(new DataColumn("norm", typeof(string)));
            rtnTable.Columns.Add(new DataColumn("tax_yn", typeof(int)));

            rtnTable.Columns.Add(new DataColumn("cur_qty", typeof(double)));
            rtnTable.Columns.Add(new DataColumn("packqty", typeof(double)));
            rtnTable.Columns.Add(new DataColumn("bowlpackqty", typeof(double)));

            rtnTable.Columns.Add(new DataColumn("buy_yn", typeof(bool)));
            rtnTable.Columns.Add(new DataColumn("buy_qty", typeof(double)));

            foreach (DataRow dr in m_dtTable.Rows)
            {
                // Skips rows with cur_qty of zero or more, and subtotal rows (isSubTotal 1),
                // whatever their quantity.
                if (GMod.ConvertToDouble(dr["cur_qty"]) >= 0 || GMod.ConvertToInt(dr["isSubTotal"]) == 1)
                {
                    continue;
                }

                var nRow = rtnTable.NewRow();
                nRow["pcode"] = dr["pcode"];
                nRow["pcode1"] = dr["pcode1"];
                nRow["pname"] = dr["pname"];
                nRow["norm"] = dr["norm"];
                nRow["tax_yn"] = dr["tax_yn"];

                nRow["cur_qty"] = dr["cur_qty"];
                nRow["packqty"] = dr["packqty"];
                nRow["bowlpackqty"] = dr["bowlpackqty"];

                // Each copied row starts unmarked for buying, with a buy quantity of zero, so
                // later edits start from a known state.
                nRow["buy_yn"] = false;
                nRow["buy_qty"] = 0;

                rtnTable.Rows.Add(nRow);
            }

            return rtnTable;
        }

        /// <summary>
        /// Runs whenever the storehouse multi-select popup closes, then clears the grid and reloads
        /// load places for the current office and storehouse choice.
        /// </summary>
        private void cmbStoreHouses_Multi_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Normal)
            {
                // On a normal close with nothing ticked, every storehouse is selected, so the
                // combo never stays empty after the user confirms it.
                if (cmbStoreHouses_Multi.SelectedItems.Count == 0)
                {
                    cmbStoreHouses_Multi.SelectAllItems();
                }
            }

            // The grid is unbound before the reload so it never shows rows from the earlier
            // storehouse choice.
            dataGrid1.ItemsSource = null;

            var merge_shs = "";
            // merge_shs stays an empty string unless AddonGoldentr is on, in which case it holds
            // the selected storehouses as text.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                merge_shs = cmbStoreHouses_Multi.GetComboBoxEditString(false);
            }

            // Uses the multi-office code string when several offices were picked and returned
            // rows. Otherwise it uses the single office code, parsed as an integer.
            if (fbOffices.ResultMutiCode != "" && fbOffices.ResultDataTable.Rows.Count > 0)
            {
                InitLoadPlace(fbOffices.ResultMutiCode, cmbStoreHouses.SelectedValue, merge_shs);
            }
            else
            {
                InitLoadPlace(int.Parse(fbOffices.Code), cmbStoreHouses.SelectedValue, merge_shs);
            }
        }

        private void btnProdOutSync_Click(object sender, RoutedEventArgs e)
        {
            ProdOutSync();
        }
        /// <summary>
        /// Returns false when a check fails, when the user declines, or when no mapped stock is
        /// found. After the loop it returns true even if some rows failed; those failures are shown
        /// to the user but not reported through the return value.
        /// </summary>
        bool ProdOutSync()
        {
            Database _db = GVar.Db;

            if (!IsValidProdOutSync(_db))
            {
                return false;
            }

            if (MsgBox.ShowYesNo("해당 기능은 1번 사업장의 1번 창고에 있는 최종재고와\r" +
                    "\r상품정보의 본사 재고를 합산하여 \r" +
                    "\r재고가 없을 시 카페24에 동기화 된 상품을 \r" +
                    "\r품절처리하는 기능입니다. \r" +
                    "\r계속하시겠습니까?", Properties.Resources.Str01055, false) == MessageBoxResult.No)
            {
                return false;
            }

            // Clears the result tables and their grids so that UpdateProductGroup2 creates fresh
            // tables for this run, and earlier sold-out and restock rows are not exported again.
            dtSoldTable = null;
            dtInsertTable = null;
            dataGrid_torrovik_1.ItemsSource = null;
            dataGrid_torrovik_2.ItemsSource = null;

            m_dtTable_copy = null;
            var IntCnt = 0;
            // Starts a new, empty error table with the schema supplied by the Cafe24 module, so
            // errors from an earlier run never mix into this report.
            m_dtTable_Err = m_ModCafe24.GetSLErrEmptyTable().Copy();

            // When chkSubTotal is checked, only rows with isSubTotal 0 are taken; otherwise every
            // row is taken. The Any() test is needed because CopyToDataTable throws on an empty
            // sequence. Clone() then gives an empty table with the same columns.
            m_dtTable_copy = (from r in m_dtTable.AsEnumerable()
                              where chkSubTotal.IsChecked == true ? r.Field<int>("isSubTotal") == 0 : true
                              select r).Any()
                                ? (from r in m_dtTable.AsEnumerable()
                                   where (chkSubTotal.IsChecked == true ? r.Field<int>("isSubTotal") == 0 : true)
                                   select r).CopyToDataTable()
                                : m_dtTable.Clone();

            this.Cursor = Cursors.Wait;
            // Each returned row is one Cafe24 product or option mapped to a report product,
            // together with its computed sold-out flag.
            var dtStock = this.GetStockByCafe24Mapping(_db, m_dtTable_copy);

            if (dtStock == null || dtStock.Rows.Count == 0)
            {
                MsgBox.ShowInformation("매핑된 상품이 없거나 재고를 구할 수 없습니다.", Properties.Resources.Str01055);
                this.Cursor = Cursors.Arrow;
                return false;
            }

            var progress = new ProgressDialog();
            progress.Show(this.Owner, "카페24 상품 품절여부 동기화중...", (double)dtStock.Rows.Count);

            foreach (DataRow dt in dtStock.Rows)
            {
                string Msg = string.Empty;
                string product_no = dt["product_no"].ToString();
                string product_code = dt["product_code"].ToString();
                string option_code = dt["option_code"].ToString();
                bool OutStock = (bool)dt["outstock_yn"];
                // "F" marks the Cafe24 product as sold out and "T" as available. The same code
                // later decides prod_cate_code3 and which Excel sheet gets the row.
                string outState = (OutStock == true) ? "F" : "T";
                double non_qty = 0;

                // With the Torrovik addon, the quantity sent and logged is stock net of pending
                // sale requests. Otherwise it is the raw current stock.
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    non_qty = GMod.ConvertToDouble(dt["non_qty"].ToString());
                }
                else
                {
                    non_qty = GMod.ConvertToDouble(dt["cur_qty"].ToString());
                }

                // The first of three steps per row. The product counts as a success only when the
                // Cafe24 state update, the local product update and the Cafe24 stock update all
                // succeed; any failing step logs the row with its own message and stops that row.
                var bSucc = m_ModCafe24.Cafe24StateUpdate(_db, dt, dt["c24_kcode"].ToString(), 5, outState, out Msg, false, true);
                if (bSucc)
                {
                    var pcode = dt["pcode"].ToString();
                    var result = this.UpdateProductGroup2(_db, pcode, outState, non_qty);

                    if (result == true)
                    {
                        // Sends non_qty as the stock, and the row's able_qty, which is
                        // user_define9 clamped to zero or more.
                        var bSucc2 = m_ModCafe24.Cafe24ProdUpdate(_db, dt["c24_kcode"].ToString(), pcode, non_qty, false, (double)dt["able_qty"], -1, true);
                        if (bSucc2 == true)
                        {
                            IntCnt++;
                        }
                        else
                        {
                            SetErrDataTable_Selling(dt, "상품재고 반영 중 실패하였습니다.");
                        }
                    }
                    else
                    {
                        SetErrDataTable_Selling(dt, "상품정보 변경 중 실패하였습니다.");
                    }
                }
                else
                {
                    SetErrDataTable_Selling(dt, Msg);
                }

                // The progress bar advances once per mapped row, matching the total given to Show,
                // whether the row succeeded or failed.
                progress.Increase();
            }

            progress.Close();
            this.Cursor = Cursors.Arrow;

            // Exports even when nothing changed; each sheet then holds only the rows whose state
            // actually changed.
            ExportExcel();

            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    // The total is the count of copied report rows, while the success count is per
                    // mapped Cafe24 row. When any errors were logged, the detailed error dialog is
                    // shown instead of the short floating message.
                    this.ShowErrDataTable("※ 처리대상 " + m_dtTable_copy.Rows.Count.ToString() + "건 중 " + IntCnt.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + m_dtTable_copy.Rows.Count.ToString() + "건 중 " + IntCnt.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + m_dtTable_copy.Rows.Count.ToString() + "건 중 " + IntCnt.ToString() + "건 성공", this, false, 1000);
            }

            return true;
        }

        /// <summary>
        /// Checks that report rows exist, that only office 1 is selected, that storehouse 1 is
        /// selected, that a Cafe24 site is registered and that login succeeds. It stops at the
        /// first failure.
        /// </summary>
        private bool IsValidProdOutSync(Database _db)
        {
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("조회된 결과값이 없어 동기화 처리할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // The office rule is enforced only when an office code is set. An empty or null code
            // lets the check through to the storehouse test.
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                // A multi-office selection fails even when it includes office 1, because only the
                // single code "1" is accepted.
                if (!string.IsNullOrEmpty(fbOffices.ResultMutiCode) || fbOffices.Code != "1")
                {
                    MessageBox.Show("상품품절여부 동기화 시 1번 사업장을 선택하셔야 합니다.", Properties.Resources.Str01055);
                    return false;
                }
            }

            // The storehouse is compared as text, so only a selected value whose string form is
            // "1" passes.
            if (cmbStoreHouses.SelectedValue.ToString() != "1")
            {
                MessageBox.Show("상품품절여부 동기화 시 1번 창고를 선택하셔야 합니다.", Properties.Resources.Str01055);
                return false;
            }

            if (!m_ModCafe24.CheckApiYn(_db))
            {
                MessageBox.Show(
                    "카페24 사이트가 등록되지 않았습니다." + "\n\n" +
                    "환경설정 [일반>1-9.기타>카페24관련설정]에 사이트를 등록하여 주십시오.",
                    Properties.Resources.Str01055);
                return false;
            }

            // SetCafeKey has to run before the login request, because it sets m_Cafe24Key, which
            // the login uses.
            SetCafeKey(_db);
            if (!m_ModCafe24.RequestLoginCafe24(_db, m_Cafe24Key, false))
            {
                // A failed Cafe24 login closes this form, not just the current action.
                Close();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the Cafe24 key code registered for office 1 and stores it in m_Cafe24Key. If the
        /// query returns an empty string, the field keeps its earlier value.
        /// </summary>
        private void SetCafeKey(Database _db)
        {
            string strReturn = string.Empty;

            string query = "SELECT a.code FROM cafe24_key AS a WHERE a.ocode = 1";

            strReturn = _db.ExecuteScalar(query, false);
            
            if (strReturn != "")
            {
                // Int32.Parse throws on text that is not a number. The code relies on
                // cafe24_key.code holding an integer.
                m_Cafe24Key = Int32.Parse(strReturn);
            }
        }

        /// <summary>
        /// Adds one error row: midx shows the product as "[pcode1]pname", and msg names the Cafe24
        /// product number and code, then the given message on a new line.
        /// </summary>
        private void SetErrDataTable_Selling(DataRow _nRow, string _sMsg)
        {
            DataRow nErrRow = m_dtTable_Err.NewRow();
            nErrRow["midx"] = "[" + _nRow["pcode1"].ToString() + "]" + _nRow["pname"].ToString();
            // The Cafe24 option code is added to the message only for rows mapped at option level,
            // that is, when option_code is not empty.
            if (_nRow["option_code"].ToString() != "")
            {
                nErrRow["msg"] = "(카페24 상품번호: " + _nRow["product_no"].ToString() + ", 카페24 상품코드:" + _nRow["product_code"].ToString() + ", 카페24 옵션코드:" + _nRow["option_code"].ToString() + ") " + Environment.NewLine + _sMsg;
            }
            else
            {
                nErrRow["msg"] = "(카페24 상품번호: " + _nRow["product_no"].ToString() + ", 카페24 상품코드:" + _nRow["product_code"].ToString() + ") " + Environment.NewLine + _sMsg;
            }
            m_dtTable_Err.Rows.Add(nErrRow);
        }

        /// <summary>
        /// Shows the collected errors in a modal dialog owned by this control's owner, with the
        /// given summary line.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            SLinkerErrDialog dlg = new SLinkerErrDialog(4);
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = Owner;
            dlg.ShowDialog();
        }

        //카페24쇼핑몰에 등록된 상품별로 가져오기
        private DataTable GetStockByCafe24Mapping(Database _db, DataTable _stockTable)
        {
            string query = string.Empty;
            // user_define9 on product_m is read as able_qty and added to the report stock when
            // deciding whether the product is sold out.
            query = @" SELECT a.pcode, a.product_no, a.product_code, a.option_code, b.code1 AS pcode1, b.name AS pname, b.user_define9 AS able_qty";

            if (GVar.ConfigDB.AddonChltmdans)
            {
                query += @" , request_qty, confirm_qty, packstart_qty, packdone_qty";
            }
            query += @" , a.c24_kcode, c.shop_no";
            query += @" FROM cafe24_prod AS a ";
            query += @" INNER JOIN product_m AS b ON a.pcode = b.code ";
            query += @" INNER JOIN cafe24_key AS c ON a.c24_kcode=c.code";
                        
            // Adds per-product sums of sale_request quantities by status 0 to 3. The sums only
            // cover deal dates within the last GetKeepQtyBaseDays() days. Because it is a LEFT
            // JOIN, mapped products with no requests still appear.
            if (GVar.ConfigDB.AddonChltmdans)
            {
                query += @" LEFT JOIN (";
                query += @" SELECT pcode,";
                query += string.Format(@" SUM(CASE WHEN status = {0} THEN qty ELSE 0 END) AS request_qty,", 0);
                query += string.Format(@" SUM(CASE WHEN status = {0} THEN qty ELSE 0 END) AS confirm_qty,", 1);
                query += string.Format(@" SUM(CASE WHEN status = {0} THEN qty ELSE 0 END) AS packstart_qty,", 2);
                query += string.Format(@" SUM(CASE WHEN status = {0} THEN qty ELSE 0 END) AS packdone_qty", 3);
                query += @" FROM sale_request";
                query += @" WHERE dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays() + " DAY";
                query += @" GROUP BY pcode";
                query += @" ) sr ON a.pcode = sr.pcode";
            }

            // The mapping table is loaded once and then filtered in memory for each report row. It
            // is read even when the input table turns out to be empty.
            var dtCafe24Map = _db.GetDataTable(query, true, false);

            var dtRtn = new DataTable();
            dtRtn.Columns.Add("c24_kcode", typeof(int));
            dtRtn.Columns.Add("shop_no", typeof(int));
            dtRtn.Columns.Add("pcode", typeof(string));
            dtRtn.Columns.Add("pcode1", typeof(string));
            dtRtn.Columns.Add("pname", typeof(string));
            dtRtn.Columns.Add("product_no", typeof(string));
            dtRtn.Columns.Add("product_code", typeof(string));
            dtRtn.Columns.Add("option_code", typeof(string));
            dtRtn.Columns.Add("cur_qty", typeof(double));
            dtRtn.Columns.Add("able_qty", typeof(double));
            dtRtn.Columns.Add("outstock_yn", typeof(bool));
            // non_qty exists only when the addon is on. ProdOutSync reads it under the same flag,
            // so the column and its reader must stay in step.
            if (GVar.ConfigDB.AddonChltmdans)
            {
                dtRtn.Columns.Add("non_qty", typeof(double));
            }

            if (_stockTable == null || _stockTable.Rows.Count == 0)
            {
                return dtRtn;
            }

            foreach (DataRow dr in _stockTable.Rows)
            {
                // Single quotes in the product code are doubled so the DataTable filter expression
                // stays valid. A product with no mapping adds no rows. A product with several
                // mappings adds one row for each.
                var pcode = dr.Table.Columns.Contains("pcode") ? dr["pcode"].ToString() : "";

                foreach (DataRow map in dtCafe24Map.Select("pcode = '" + pcode.Replace("'", "''") + "'"))
                {
                    double cur_qty = 0;
                    try
                    {
                        // A value that cannot be converted, such as DBNull, throws and falls back
                        // to 0, so the row is still processed.
                        cur_qty = Convert.ToDouble(dr["cur_qty"]);
                    }
                    catch
                    {
                        cur_qty = 0;
                    }

                    double able_qty = 0;
                    try
                    {
                        able_qty = Convert.ToDouble(map["able_qty"]);
                    }
                    catch
                    {
                        able_qty = 0;
                    }

                    // The sold-out test uses the raw able_qty. For example, cur_qty 5 and able_qty
                    // -7 give all_qty -2, which is sold out, while the stored able_qty becomes 0.
                    // With cur_qty 0 and able_qty 0 the result is also sold out, because the test
                    // is <= 0.
                    double all_qty = cur_qty + able_qty;

                    bool isOutstock = (all_qty <= 0) ? true : false;

                    DataRow nrow = dtRtn.NewRow();

                    nrow["c24_kcode"] = GMod.ConvertToInt(map["c24_kcode"]);
                    nrow["shop_no"] = GMod.ConvertToInt(map["shop_no"]);
                    nrow["pcode"] = map["pcode"].ToString();
                    nrow["pcode1"] = map["pcode1"].ToString();
                    nrow["pname"] = map["pname"].ToString();
                    nrow["product_no"] = map["product_no"].ToString();
                    nrow["product_code"] = map["product_code"].ToString();
                    nrow["option_code"] = map["option_code"].ToString();
                    nrow["cur_qty"] = cur_qty;
                    nrow["able_qty"] = able_qty < 0 ? 0 : able_qty;
                    nrow["outstock_yn"] = isOutstock;

                    if (GVar.ConfigDB.AddonChltmdans)
                    {
                        // Stock minus every pending sale request. For example, cur_qty 10 with
                        // request 2, confirm 1, packstart 0 and packdone 3 gives non_qty 4.
                        nrow["non_qty"] = cur_qty
                                          - (GMod.ConvertToInt(map["request_qty"])
                                          + GMod.ConvertToInt(map["confirm_qty"])
                                          + GMod.ConvertToInt(map["packstart_qty"])
                                          + GMod.ConvertToInt(map["packdone_qty"]));
                    }

                    dtRtn.Rows.Add(nrow);
                }
            }

            // The rows are committed so that the returned table has no pending row states.
            dtRtn.AcceptChanges();

            return dtRtn;
        }

        /// <summary>
        /// Sets product_m.prod_cate_code3 for one product, to 1 when sold out ("F") and to 3
        /// otherwise. It writes the field-level change log, and records the product in the sold-out
        /// or restock table only when the stored value really changed. It returns false if the
        /// update fails or if the product row cannot be read afterwards.
        /// </summary>
        bool UpdateProductGroup2(Database _db, string _code, string _outState, double _curQty)
        {
            string sql = string.Empty;
            DataTable dtBefore = null;
            DataTable dtAfter = null;
            DataTable dtlog = null;

            // The result tables are created and bound to their grids on first use. ProdOutSync
            // clears them to null at the start of each run, so each run starts with empty sheets.
            if (dtSoldTable == null)
            {
                dtSoldTable = CreateExcelTable();
                dataGrid_torrovik_1.ItemsSource = dtSoldTable;
            }
            if (dtInsertTable == null)
            {
                dtInsertTable = CreateExcelTable();
                dataGrid_torrovik_2.ItemsSource = dtInsertTable;
            }

            // The value read before the update is compared with the value read after it, so a
            // product already in the target state gets no Excel row.
            string befstate = _db.ExecuteScalar(string.Format(@"SELECT prod_cate_code3 FROM product_m WHERE code= {0}", _code), false);

            dtBefore = ProductTable.GetUpdateQueryResult("product_m", int.Parse(_code), 0, 0);

            sql = "update product_m set";
            sql = sql + " prod_cate_code3 = " + (_outState == "F" ? 1 : 3).ToString();
            sql += " where ";
            sql = sql + " code = " + _code;

            // Only a negative result counts as failure; an update that touches zero rows still
            // goes on to logging.
            if (_db.ExecuteNonQuery(sql) < 0)
            {
                return false;
            }

            dtAfter = ProductTable.GetUpdateQueryResult("product_m", int.Parse(_code), 0, 0);

            if (dtBefore != null && dtBefore.Rows.Count > 0 && dtAfter != null && dtAfter.Rows.Count > 0)
            {
                // The before and after snapshots are compared to write one change-log row per
                // changed field. The office code is converted from fbOffices.Code, which may be
                // empty when no office is chosen.
                dtlog = ProductTable.CompareBeforeAfter(dtBefore, dtAfter, int.Parse(_code), GMod.ConvertToInt(fbOffices.Code), false, "", 0);
            }

            // One log row is written for each changed field found by CompareBeforeAfter. If
            // nothing changed, nothing is logged.
            if (dtlog != null && dtlog.Rows.Count > 0)
            {
                for (int i = 0; i < dtlog.Rows.Count; i++)
                {
                    ProductTable.WriteUpdatedLog(dtlog.Rows[i], "product_m", ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            var afterstate = _db.ExecuteScalar(string.Format(@"SELECT prod_cate_code3 FROM product_m WHERE code= {0}", _code), false);

            sql = string.Empty;
            if (befstate != afterstate)
            {
                // Reads the product fields that CreateExcelTable defines as columns. The name
                // column is given the product name.
                DataRow dr = GVar.Db.GetDataRow(string.Format(@"SELECT code1, code2, name, norm, color_name, maker_name, user_define9 FROM product_m WHERE code = {0}", _code));
                if (dr == null)
                {
                    return false;
                }
                // Sold-out changes go to the first sheet's table and every other change to the
                // second, matching the sheet order in ExportExcel.
                var nDtTable = (_outState == "F") ? dtSoldTable : dtInsertTable;
                var nRow = nDtTable.NewRow();
                nRow["code1"] = dr["code1"].ToString();
                nRow["name"] = dr["name"].ToString();
                nRow["norm"] = dr["norm"].ToString();
                nRow["color_name"] = dr["color_name"].ToString();
                nRow["maker_name"] = dr["maker_name"].ToString();
                // The quantity shown is the value passed by ProdOutSync: non_qty with
                // AddonChltmdans, otherwise cur_qty.
                nRow["cur_qty"] = _curQty;
                nRow["user_define9"] = dr["user_define9"].ToString();
                nDtTable.Rows.Add(nRow);
            }

            dtBefore = null;
            dtAfter = null;
            dtlog = null;

            return true;
        }

        private void dataGrid1_ShowOnlySubTotalClick(bool _isShowOnlySubTotal)
        {
            // The subtotal text flag is reset on every call, whatever the argument.
            m_bIsSubTotalTextAdd = false;

            // 소계만 표시가 취소되었을 때만 재조회
            if (_isShowOnlySubTotal == false && m_bUseCancelShowOnlySubTotal == true)
            {
                // The flag is cleared before refreshing, so a later show-only-subtotal click
                // refreshes again only after another cancel click sets it.
                m_bUseCancelShowOnlySubTotal = false;
                RefreshSheet(false, false);
            }
        }
        /// <summary>
        /// Stores the cancel state in both flags and refreshes at once. A true flag lets the next
        /// ShowOnlySubTotalClick(false) trigger one more refresh.
        /// </summary>
        private void dataGrid1_CancelShowOnlySubTotalClick(bool _isCancelShowOnlySubTotal)
        {
            m_bIsSubTotalTextAdd = _isCancelShowOnlySubTotal;
            m_bUseCancelShowOnlySubTotal = _isCancelShowOnlySubTotal;
            RefreshSheet(false, false);
        }

        private void ExportExcel()
        {
            // Runs the export unless both grids are null.
            if ((dataGrid_torrovik_1 != null) || (dataGrid_torrovik_2 != null))
            {
                // The sheet names follow the grid order: sold-out rows come from
                // dataGrid_torrovik_1 and restocked rows from dataGrid_torrovik_2.
                string[] sheetNames = { "품절리스트", "입고리스트" };
                // Makes sure an ExpExcel folder exists under the application base directory before
                // exporting.
                string path = AppDomain.CurrentDomain.BaseDirectory + "ExpExcel";
                MjDataGrid[] ndataTable = new MjDataGrid[] { dataGrid_torrovik_1, dataGrid_torrovik_2 };
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                GMod.ExportToExcel_Multy(ndataTable, sheetNames, "상품품절여부동기화", true);
            }
        }
        /// <summary>
        /// Builds an empty table with the seven columns that UpdateProductGroup2 fills and the
        /// result grids show; both result tables share this shape.
        /// </summary>
        private DataTable CreateExcelTable()
        {
            return new DataTable()
            {
                Columns = {
                            {"code1", typeof(string)},
                            {"name", typeof(string)},
                            {"norm", typeof(string)},
                            {"color_name", typeof(string)},
                            {"maker_name", typeof(string)},
                            { "cur_qty", typeof(double) },
                            {"user_define9", typeof(string)}
                }
            };
        }

        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed item is an initial selection, not a user change, so nothing
            // is saved and no query is run.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // The chosen sort index is saved to the form config before the query runs, so the new
            // order is both applied now and remembered.
            m_cfgForm.SetValue("최종재고현황_조회_정렬", this.cmbOrderBy.SelectedIndex.ToString());

            this.btnQuery.PerformClick();
        }

        /// <summary>
        /// Supplies cell values for the unbound load-place columns. The storehouse code comes from
        /// the column's Tag and the product from the row's pcode; the cell gets the first matching
        /// load place, or an empty string.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Only reads for columns named with the add_loadplace_ prefix are handled, and only
            // when load-place display is on and load-place data was loaded; anything else is left
            // unchanged.
            if (e.Column.FieldName.Contains("add_loadplace_") == false ||
                e.IsGetData == false ||
                m_isLoadplaceColumnShow == false ||
                m_product_loadplaces == null ||
                m_product_loadplaces.Rows.Count <= 0)
            {
                return;
            }

            var rowView = dataGrid1.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView;
            var scode = e.Column.Tag.ToString();
            var pcode = rowView.Row["pcode"].ToString();

            if (string.IsNullOrEmpty(scode) ||
                string.IsNullOrEmpty(pcode))
            {
                e.Value = string.Empty;
                return;
            }

            // Both codes are quoted in the filter expression, so they are matched as text against
            // the scode and pcode columns.
            var rows = m_product_loadplaces.Select(
                "scode = '" + scode + "' AND " +
                "pcode = '" + pcode + "'");

            if (rows == null ||
                rows.Length == 0)
            {
                e.Value = string.Empty;
                return;
            }

            e.Value = rows[0]["loadplace"].ToString();
        }

        /// <summary>
        /// Rebuilds the load-place columns from the storehouse list saved in the form config. It
        /// disposes the old storehouse table, loads the new one, removes the old columns, adds one
        /// per storehouse and remembers the config string it used.
        /// </summary>
        private void InitLoadplaceColumnAllShow()
        {
            if (m_storeHouses_loadplace != null)
            {
                m_storeHouses_loadplace.Dispose();
            }
            m_storeHouses_loadplace = null;
            var storehouses = m_cfgForm.GetValue("최종재고현황_적재위치표시창고", "");
            m_storeHouses_loadplace = this.LoadStorehousesLoadplace(storehouses);

            this.ClearLoadplaceGridColumns();
            this.AddLoadplaceGridColumns(m_storeHouses_loadplace);

            m_after_storehouses_loadplace = storehouses;
        }

        /// <summary>
        /// Turns a comma-separated storehouse list into a query for the matching storehouses of the
        /// login office, skipping hidden offices and hidden storehouses. For example, "3, x,5"
        /// keeps 3 and 5. It returns null when the list is empty or contains no integers.
        /// </summary>
        private DataTable LoadStorehousesLoadplace(string _storehouses)
        {
            if (string.IsNullOrEmpty(_storehouses))
            {
                return null;
            }

            var codes = _storehouses.Split(',')
                .Select(s => s.Trim())
                .Where(s => { int n; return int.TryParse(s, out n); })
                .ToArray();
            if (codes.Length == 0)
            {
                return null;
            }

            var query = "SELECT s.code, s.name";
            query += " FROM storehouses s";
            query += " INNER JOIN office_x_storehouse os ON os.scode = s.code";
            query += " INNER JOIN offices o ON os.ocode = o.code";
            query += string.Format(
                @" WHERE os.ocode = {0} AND o.hidden = 0 AND s.hidden = 0",
                GVar.LoginUser.OfficeCode);
            query += " AND s.code IN (" + string.Join(",", codes) + ")";

            return GVar.Db.GetDataTable(query, true, false);
        }

        /// <summary>
        /// Loads load places for the login office across all given storehouses and all distinct
        /// report products. A null pcode counts as 0. It returns null when either input is missing
        /// or empty.
        /// </summary>
        private DataTable LoadProductLoadplace(DataTable _storehouses, DataTable _products)
        {
            if (_storehouses == null || _storehouses.Rows.Count == 0 ||
                _products == null || _products.Rows.Count == 0)
            {
                return null;
            }

            var scodes = _storehouses.AsEnumerable().Select(r => r.Field<int>("code")).ToArray();
            var pcodes = _products.AsEnumerable().Select(r => r.Field<int?>("pcode") ?? 0).Distinct().ToArray();

            var query = "SELECT pl.scode, pl.pcode, pl.loadplace";
            query += " FROM product_loadplace pl";
            query += string.Format(
                @" WHERE pl.ocode = {0} AND pl.scode IN ({1})",
                GVar.LoginUser.OfficeCode,
                string.Join(",", scodes));
            query += " AND pl.pcode IN (" + string.Join(",", pcodes) + ")";

            return GVar.Db.GetDataTable(query, true, false);
        }

        /// <summary>
        /// Adds one visible unbound string column per storehouse, named add_loadplace_ followed by
        /// its code. The Tag holds the code that the unbound-data handler reads back.
        /// </summary>
        private void AddLoadplaceGridColumns(DataTable _storehouses)
        {
            if (_storehouses == null)
            {
                return;
            }

            string fieldName = string.Empty;

            foreach (DataRow dr in _storehouses.Rows)
            {
                fieldName = string.Format("add_loadplace_{0}", dr["code"]);

                var column = new GridColumn();
                column.FieldName = fieldName;
                column.Header = string.Format("{0}({1})", Properties.Resources.Str00551, dr["name"]);
                column.Tag = dr["code"].ToString();
                column.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                column.Visible = true;
                column.ShowInColumnChooser = true;
                column.UnboundType = UnboundColumnType.String;

                dataGrid1.Columns.Add(column);
            }
        }

        /// <summary>
        /// Collects the matching field names first and removes the columns afterwards. Removing by
        /// index while looping would shift later columns and skip some of them.
        /// </summary>
        private void ClearLoadplaceGridColumns()
        {
            var columns = new System.Collections.Generic.List<string>();

            for (int i = 0; i < dataGrid1.Columns.Count; i++)
            {
                if (dataGrid1.Columns[i].FieldName.Contains("add_loadplace_"))
                {
                    columns.Add(dataGrid1.Columns[i].FieldName);
                }
            }

            for (var i = 0; i < columns.Count; i++)
            {
                dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(columns[i]));
            }

            columns.Clear();
            columns = null;
        }

        /// <summary>
        /// Refreshes m_product_loadplaces only when both storehouses and report rows exist.
        /// Otherwise the table keeps its earlier contents.
        /// </summary>
        private void UpdateProductLoadplaces()
        {
            if (m_storeHouses_loadplace == null || m_storeHouses_loadplace.Rows.Count == 0)
            {
                return;
            }

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                return;
            }

            m_product_loadplaces = LoadProductLoadplace(m_storeHouses_loadplace, m_dtTable);
        }
        private void btnProdOutSyncNaver_Click(object sender, RoutedEventArgs e)
        {
            ProdOutSyncNaver();
        }

        /// <summary>
        /// Checks the Naver stock sync inputs: report rows must exist, an office must be chosen
        /// (not empty and not "-1"), a storehouse with a positive code must be selected, and the
        /// Naver API must be registered. The first failing check shows its message and returns
        /// false.
        /// </summary>
        private bool IsValidProdOutSyncNaver(Database _db)
        {
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("조회된 결과값이 없어 재고 동기화 처리할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (fbOffices.Code == string.Empty ||
                fbOffices.Code == "-1")
            {
                MessageBox.Show("네이버 재고 동기화 시 사업장을 선택하셔야 합니다.", Properties.Resources.Str01055);
                return false;
            }

            // The selected value is cast directly to int, so this check depends on the combo
            // holding integer values.
            if (cmbStoreHouses.SelectedValue == null ||
                (int)cmbStoreHouses.SelectedValue <= 0)
            {
                MessageBox.Show("네이버 재고 동기화 시 창고를 선택하셔야 합니다.", Properties.Resources.Str01055);
                return false;
            }

            if (!m_ModNaver.CheckApiYn(_db))
            {
                MessageBox.Show(
                    "스마트스토어 사이트가 등록되지 않았습니다." + "\n\n" +
                    "환경설정 [일반>1-9.기타>카페24관련설정]에 사이트를 등록하여 주십시오.",
                    Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
    }
}
