/*
 * Reads and writes serial-number masters (serial_m) and their per-slip history rows (serial_d) by
 * building SQL text and running it through GVar.Db. A master holds the product, its current
 * warehouse location (ocode, scode) and an out flag (out_yn). Each history row ties a master to
 * one slip line (slip_midx, slip_seq, slip_type) under an increasing seq. CheckOverlapSerial
 * matches the number of placeholder serials on a slip line to its quantity by calling
 * InsertEmptySerial, DeleteEmptySerial or DeleteEmptySerialStockEdit. CheckIsValid and
 * StockMoveDel look at each master's newest history row before history is removed or rolled back.
 */
#region 사용 네임스페이스

using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using MjWpfForms;

#endregion 사용 네임스페이스

namespace J3Main.SerialAndDate
{
    /// <summary>
    /// 시리얼 이력의 전표구분 (serial_d.slip_type): Utill.GetSlipTypeIndexList의 번호와 같다.
    /// 화면마다 부르는 이름이 달라 같은 번호에 여러 이름이 있다. Other/OrderReq는 목록에 없는 구분(전표 없음, 발주).
    /// </summary>
    public enum SlipType
    {
        /// <summary>
        /// Negative values are absent from GetSlipTypeIndexList, so they never pair with a title
        /// there.
        /// </summary>
        Other = -1,             // 전표 없음(시리얼관리 직접입력)
        OrderReq = -2,          // 발주
        serial0 = 0,            // 임의생성
        serial1 = 1,            // 기초재고
        Buy = 2,                // 매입
        /// <summary>
        /// Several names share one number, and comparisons use the number, so Buy == 입고 is true.
        /// </summary>
        입고 = 2,
        AdjustBuy = 3,          // 재고조정입고
        Stock = 3,
        재고조정입고 = 3,
        ReturnSale = 5,         // 매출반품
        Fast = 5,
        Move = 6,               // 창고이동입고
        StockTrust = 7,         // 재고실사입고
        Sale = 12,              // 매출
        SellOrder = 12,
        출고 = 12,
        AdjustSale = 13,        // 재고조정출고
        StockAdjust = 13,
        재고조정출고 = 13,
        BuyOrder = 15,          // 매입반품
        StockAdjustCash = 17,   // 재고실사출고
        StockMoveOut = 20,      // 창고이동출고
        Moves = 20,
    }

    /// <summary>
    /// Holds only static helpers and keeps no state of its own; every method works through GVar.Db
    /// and, where it records a creator, GVar.LoginUser.
    /// </summary>
    public class Utill
    {
        /// <summary>
        /// Titles pair with GetSlipTypeIndexList by position, and both lists hold 16 entries: the
        /// title at position 8 ("매출") goes with number 12. Adding a type means changing both lists
        /// in the same place.
        /// </summary>
        public static List<string> GetSlipTypeTitleList()
        {
            return new List<string>
            {
                "임의생성", "기초재고", "매입", "재고조정입고", "생산입고", "매출반품", "창고이동입고", "재고실사입고",
                "매출", "재고조정출고", "생산출고", "매출반품", "폐기", "재고실사출고", "창고이동출고",
                "A/S"
            };
        }

        /// <summary>
        /// These are the slip_type numbers stored in serial_d; the gaps 8–11, 18 and 19 have no
        /// entry.
        /// </summary>
        public static List<int> GetSlipTypeIndexList()
        {
            return new List<int>
            {
                0, 1, 2, 3, 4, 5, 6, 7, 12, 13, 14, 15, 16, 17,
                20, 21
            };
        }
        /// <summary>
        /// Overwrites the serialno of the one master picked by midx; the new text is escaped for a
        /// quoted SQL literal.
        /// </summary>
        public static void UpdateData(int midx, string oldValue, string newValue)
        {
            string comm = "";
            comm = string.Format(@"UPDATE serial_m AS s SET s.serialno = '{0}' WHERE s.midx = {1}", EscapeSql(newValue), midx);
            GVar.Db.ExecuteNonQuery(comm);
        }

        /// <summary>
        /// Returns true only when no serial of the given type (serial_m.type, 0 by default as in
        /// CheckIsValid) is attached to this slip line yet.
        /// </summary>
        public static bool CheckSelectDataUseSerial(int midx, int seq, int sliptype, int type = 0)
        {
            string comm = "";
            comm = @"SELECT COUNT(*) AS cnt FROM serial_d AS s";
            comm += @" INNER JOIN serial_m AS sm ON s.midx = sm.midx";
            comm += @" WHERE";
            comm += string.Format(@" s.slip_midx = {0} AND s.slip_seq = {1} AND s.slip_type = {2} AND sm.type = {3}"
                            , midx, seq, sliptype, type);
            DataRow row = GVar.Db.GetDataRow(comm);

            if (Convert.ToInt32(row["cnt"]) > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when, for every master on this slip line that is out (out_yn = 1) and of
        /// the given type, the slip's history row is still the newest one. The inner query takes
        /// each such master's highest seq on this slip line, and the outer query counts that
        /// master's history rows with a higher seq. Example: master 10 has seq 1 from this slip and
        /// seq 2 from a later slip, so c.seq is 1, one row has seq 2, and the result is false.
        /// </summary>
        public static bool CheckIsValid(int slipMidx, int slipSeq, List<int> sliptype, int type = 0, int midx = -1)
        {
            string comm = "";
            string sTP = "";
            // Joins the slip types with OR; an empty list leaves sTP empty, the filter is skipped,
            // and every slip type counts.
            for (int i = 0; i < sliptype.Count; i++)
            {
                sTP += string.Format("sd.slip_type = {0}", sliptype[i]);
                if (i < sliptype.Count - 1)
                {
                    sTP += " OR ";
                }
            }

            comm = " SELECT COUNT(*) AS cnt";
            comm += " FROM (serial_m AS s";
            comm += " INNER JOIN serial_d AS sd ON s.midx = sd.midx)";
            comm += " INNER JOIN (";
            comm += " SELECT sm.midx, MAX(sd.seq) AS seq";
            comm += " FROM (serial_m AS sm";
            comm += " INNER JOIN serial_d AS sd ON sm.midx = sd.midx)";
            // Only masters marked out are considered, so a master still in stock never makes the
            // result false.
            comm += string.Format(@" WHERE sd.slip_midx = {0} AND sd.slip_seq = {1} AND sm.type = {2} and sm.out_yn = 1",
                slipMidx, slipSeq, type);

            if (!string.IsNullOrEmpty(sTP))
            {
                comm += " AND (" + sTP + ")";
            }

            // -1 means no master filter; DeleteEmptySerial passes one midx to test that master
            // alone.
            if (midx != -1)
            {
                comm += string.Format(@" AND sd.midx = {0}", midx);
            }

            comm += " GROUP BY sm.midx";
            comm += " ) AS c ON s.midx = c.midx";
            comm += " WHERE";
            // This sd belongs to the outer join and spans the master's whole history, not just
            // this slip line.
            comm += " sd.seq > c.seq";
            DataRow row = GVar.Db.GetDataRow(comm);

            if (Convert.ToInt32(row["cnt"]) > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses with DateTime.Parse and the current culture; null or empty text is rejected
        /// before parsing, and a parse failure becomes false instead of an exception.
        /// </summary>
        public static bool CheckDate(string target)
        {
            if (string.IsNullOrEmpty(target))
            {
                return false;
            }

            try
            {
                DateTime.Parse(target);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the warehouse-move history (slip types 20 and 6) that slip nidx wrote for
        /// product pcode. It does this only when every affected serial's newest history row is
        /// still a type-6 receipt. Otherwise it shows the blocked serial numbers and deletes
        /// nothing. Masters whose rows are removed get their location rolled back from an earlier
        /// history row.
        /// </summary>
        public static void StockMoveDel(int nidx, int pcode, int ocode_i, int scode_i, int ocode_o, int scode_o)
        {
            string comm = "";
            comm = "SELECT s.midx, s.seq FROM serial_d AS s";
            comm += " INNER JOIN serial_m AS m ON s.midx = m.midx";
            comm += " WHERE";
            comm += string.Format(" s.slip_midx = {0} AND (s.slip_type = 20 OR s.slip_type = 6) AND m.pcode = {1}", nidx, pcode);

            // A null table means nothing is checked or deleted.
            DataTable dt = GVar.Db.GetDataTable(comm);

            int seq = -1;
            if (dt != null)
            {
                string errStr = string.Empty;

                // 해당 시리얼 번호의 마지막 잔적 체크
                foreach (DataRow row in dt.Rows)
                {
                    // Only each master's newest history row decides; any later slip on that serial
                    // blocks the whole delete.
                    comm = string.Format(@"SELECT d.slip_type FROM serial_d AS d WHERE d.midx = {0} ORDER BY d.seq DESC LIMIT 1", row["midx"]);

                    if (Convert.ToInt32(GVar.Db.ExecuteScalar(comm, false)) != 6)
                    {
                        errStr += row["serialno2"]?.ToString() + ", ";
                    }
                }
                // The check runs over all rows before the first DELETE, so one blocked serial
                // leaves every row untouched.
                if (!string.IsNullOrEmpty(errStr))
                {
                    // Substring drops the trailing ", " added after the last serial number.
                    System.Windows.MessageBox.Show("수정할 수 없는 내역이 포함되어있습니다.\n시리얼번호 : " + errStr.Substring(0, errStr.Length - 2));
                    return;
                }

                // serial_d의 정보 지우기
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    comm = string.Format(@"DELETE FROM serial_d WHERE midx = {0} AND seq = {1}", dt.Rows[i]["midx"].ToString(), dt.Rows[i]["seq"].ToString());
                    GVar.Db.ExecuteNonQuery(comm);

                    // seq remembers the history seq of the first row. A rollback runs only when a
                    // later row's seq differs from it, and it uses the previous row's midx with
                    // the remembered seq.
                    if (seq == -1)
                    {
                        seq = Convert.ToInt32(dt.Rows[i]["seq"].ToString());
                    }
                    else
                    {
                        if (seq != Convert.ToInt32(dt.Rows[i]["seq"].ToString()))
                        {
                            // 창고 이동 입고/출고 중 하나가 재고이동이 아닐 경우(~ 에서 창고이동 후 다른 전표에서 수정 삭제하여, 기록이 덜 남은 경우)
                            comm = string.Format(@"SELECT s.midx, s.seq, s.ocode, s.scode FROM serial_d AS s WHERE s.midx = {0} AND s.seq < {1}", dt.Rows[i - 1]["midx"].ToString(), seq);
                            // DESC with LIMIT 1 picks the newest history row of that master below
                            // the remembered seq, which is the state before the move.
                            comm += " ORDER BY s.seq DESC";
                            comm += " LIMIT 1";

                            DataTable getDt_seq = GVar.Db.GetDataTable(comm);
                            if (getDt_seq != null)
                            {
                                for (int j = 0; j < getDt_seq.Rows.Count; j++)
                                {
                                    // 바로 직전의 상태로 업데이트
                                    comm = "UPDATE serial_m AS s INNER JOIN (";
                                    comm += string.Format(@"SELECT s.midx, s.seq, s.ocode, s.scode FROM serial_d AS s WHERE s.midx = {0} AND s.seq = {1}", getDt_seq.Rows[j]["midx"].ToString(), getDt_seq.Rows[j]["seq"].ToString());
                                    comm += " ) AS z";
                                    // Copies that row's location back into the master and marks it
                                    // in stock again.
                                    comm += " SET s.ocode = z.ocode, s.scode = z.scode, s.out_yn = 0 ";
                                    comm += " WHERE";
                                    comm += string.Format(@" s.midx = {0}", getDt_seq.Rows[j]["midx"].ToString());
                                    GVar.Db.ExecuteNonQuery(comm);
                                }
                                // The remembered seq moves on only when the lookup returned a
                                // table.
                                seq = Convert.ToInt32(dt.Rows[i]["seq"].ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads product_m.use_serial for the product code; a missing product row gives false.
        /// </summary>
        public static bool CheckUseSerial(int pcode)
        {
            bool useY = false;
            string comm = string.Format(@"SELECT p.use_serial AS use_serial FROM product_m AS p WHERE p.code = {0}", pcode);
            DataRow row = GVar.Db.GetDataRow(comm);
            if (row != null)
            {
                useY = Convert.ToBoolean(row["use_serial"]);
            }

            return useY;
        }

        /// <summary>
        /// 시리얼번호 정보 삭제
        /// </summary>
        /// <param name="midx">전표 midx</param>
        /// <param name="seq">전표 seq</param>
        /// <param name="slip_type">전표 종류</param>
        /// <param name="type">데이터 타입에 대한 분류(미지정 0, 시리얼번호 1, 유통기한 2)</param>
        public static void DeleteSerial(int midx, int seq, SlipType slip_type, bool isUpdateMaster = false, int type = 0)
        {
            // Removes every history row of this slip line and slip type. The serial_m masters
            // stay; DeleteSerialMaster removes a master on its own.
            string comm = "";
            comm = string.Format(@"DELETE FROM serial_d where slip_midx = {0} AND slip_seq = {1} AND slip_type = {2}"
                     , midx, seq, (int)slip_type);
            GVar.Db.ExecuteNonQuery(comm);
        }
        /// <summary>
        /// Deletes one master by midx; its serial_d rows are not touched here.
        /// </summary>
        public static void DeleteSerialMaster(int midx)
        {
            string comm = "";
            comm = string.Format(@"DELETE FROM serial_m where midx = {0}"
                     , midx);
            GVar.Db.ExecuteNonQuery(comm);
        }

        /// <summary>
        /// Matches the placeholder serials on a slip line to qnt. When delete is set, it hands
        /// |qnt| to DeleteEmptySerialStockEdit. Otherwise it compares qnt with the serials already
        /// on the line at this location. It returns false only when serials already existed and
        /// were adjusted. Example: with 5 on the line, qnt 8 inserts 3 and qnt 3 removes 2. With
        /// none on the line, qnt 8 inserts 8 and returns true.
        /// </summary>
        public static bool CheckOverlapSerial(int sliptype, int slipmidx, int slipseq, int ocode, int scode, int type, int pcode, string ccode, double qnt, bool delete = false, System.Windows.Window window = null)
        {
            bool ischange = true;
            string comm = "";
            comm = @"SELECT COUNT(*) as cnt FROM serial_d as sd";
            comm += @" INNER JOIN serial_m AS sm ON sd.midx = sm.midx";
            comm += @" WHERE";
            comm += string.Format(@" sm.ocode = {0} AND sm.scode = {1} AND sd.slip_type = {2} AND sd.slip_midx = {3} AND sd.slip_seq = {4} AND sm.pcode = {5}"
                            , ocode, scode, sliptype, slipmidx, slipseq, pcode);

            DataTable dt = GVar.Db.GetDataTable(comm);

            if (dt != null)
            {
                if (delete)
                {
                    // 지우기 시에는 빈 칸 넣기로
                    DeleteEmptySerialStockEdit(ocode, scode, type, ccode, Math.Abs(qnt), pcode, slipmidx, slipseq, sliptype);
                }
                else
                {
                    // COUNT(*) without GROUP BY yields exactly one row, so Rows[0] exists whenever
                    // the query ran.
                    int setSerialCount = Convert.ToInt32(dt.Rows[0]["cnt"].ToString());

                    if (setSerialCount > 0)
                    {
                        if (qnt > setSerialCount)
                        {
                            InsertEmptySerial(sliptype, slipmidx, slipseq, ocode, scode, type, ccode, qnt - setSerialCount, pcode, window);
                        }
                        else
                        {
                            // When qnt equals the count, 0 is passed and DeleteEmptySerial removes
                            // nothing.
                            DeleteEmptySerial(sliptype, slipmidx, slipseq, ocode, scode, type, ccode, setSerialCount - qnt, pcode, window);
                        }


                        ischange = false;
                    }
                    else
                    {
                        InsertEmptySerial(sliptype, slipmidx, slipseq, ocode, scode, type, ccode, qnt, pcode, window);
                        ischange = true;
                    }
                }
            }

            return ischange;
        }

        /// <summary>
        /// Creates qnt masters with an empty serialno and out_yn 0 in one multi-row INSERT. It then
        /// gives each one a first history row pointing at the slip line. The loop runs while i &lt;
        /// qnt, so a fractional 2.5 creates 3 masters.
        /// </summary>
        public static void InsertEmptySerial(int sliptype, int slipmidx, int slipseq, int ocode, int scode, int type, string ccode, double qnt, int pcode, System.Windows.Window window = null)
        {
            int ccodeValue;
            // A ccode that is empty or not an integer is stored as 0.
            if (string.IsNullOrEmpty(ccode) || !int.TryParse(ccode, out ccodeValue)) { ccode = "0"; }

            ProgressDialog pd = new ProgressDialog();

            if (window != null)
            {
                // The progress maximum is qnt * 2: one step per master and one per history row.
                pd.Show(window, "시리얼 생성 중입니다. 잠시만 기다려주세요...", qnt * 2);
            }
            // serial_m에 insert 처리
            StringBuilder comm = new StringBuilder("INSERT INTO serial_m (serialno, pcode, ocode, scode, out_yn, type, creator) VALUES ");
            List<string> sets = new List<string>();

            for (int i = 0; i < qnt; i++)
            {
                // creator is set to the login user so the new masters can be found again below
                // without reading back their ids.
                sets.Add(string.Format(@"('', {0}, {1}, {2}, {3}, {4}, {5})", pcode, ocode, scode, 0, type, GVar.LoginUser.UserCode));

                if (window != null)
                {
                    pd.Increase();
                }
            }
            comm.Append(string.Join(",", sets));
            comm.Append(";");

            GVar.Db.ExecuteNonQuery(comm.ToString());

            // 다음 번호 midx 조회
            string sCom = "";
            // Finds every master of this user that has no history row yet. These are the ones just
            // inserted plus any earlier master of the same user left without history, and all of
            // them get linked to this slip.
            sCom = "SELECT sm.midx FROM serial_m AS sm";
            sCom += " LEFT JOIN serial_d AS sd ON sm.midx = sd.midx";
            sCom += " WHERE";
            sCom += " sd.midx IS NULL";
            sCom += " AND";
            sCom += string.Format(" sm.creator = {0}", GVar.LoginUser.UserCode);

            DataTable getDt = GVar.Db.GetDataTable(sCom);

            // serial_d에 insert 처리
            if (getDt != null)
            {
                // serial_d에 insert 처리
                StringBuilder commD = new StringBuilder("INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator, ccode) VALUES ");
                List<string> sets2 = new List<string>();

                for (int i = 0; i < getDt.Rows.Count; i++)
                {
                    // seq is fixed at 1 because these masters had no history row.
                    sets2.Add(string.Format(@"({0}, {1}, {2}, {3}, {4}, {5}, {6}, NOW(), {7}, {8})", getDt.Rows[i]["midx"].ToString(), 1, ocode, scode, sliptype, slipmidx, slipseq, GVar.LoginUser.UserCode, ccode));
                    if (window != null)
                    {
                        pd.Increase();
                    }
                }
                commD.Append(string.Join(",", sets2));
                commD.Append(";");

                GVar.Db.ExecuteNonQuery(commD.ToString());
            }

            if (window != null)
            {
                pd.Close();
            }
        }

        /// <summary>
        /// Marks qnt in-stock serials at this location and product as going out for the slip. For
        /// each one it appends a history row and sets out_yn = 1. Rows are taken by oldest
        /// data_created first, then by midx, so the earliest stock is used first.
        /// </summary>
        private static void DeleteEmptySerialStockEdit(int ocode, int scode, int type, string ccode, double qnt, int pcode, int slipmidx, int seq, int sliptype)
        {
            string comm = "";
            comm = "SELECT sm.midx, sd.seq, sd.slip_midx, sd.slip_seq, sd.data_created";
            comm += " FROM serial_d AS sd";
            comm += " INNER JOIN serial_m AS sm ON sd.midx = sm.midx";
            comm += " WHERE";
            comm += string.Format(" sm.ocode = {0} AND sm.scode = {1} AND sm.pcode = {2} AND sm.out_yn = 0", ocode, scode, pcode);
            comm += " ORDER BY sd.data_created , sm.midx";

            DataTable dt = GVar.Db.GetDataTable(comm);

            // With no in-stock rows, nothing is written.
            if (dt != null && dt.Rows.Count != 0)
            {
                for (int i = 0; i < qnt; i++)
                {
                    // GetNextSeq gives the next seq for that master, so the new row lands after
                    // its existing history.
                    int seq2 = GVar.Db.GetNextSeq("serial_d", "seq", string.Format("midx = {0}", dt.Rows[i]["midx"].ToString()));

                    comm = string.Format(@"INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8})"
                       , dt.Rows[i]["midx"].ToString(), seq2, ocode, scode, sliptype, slipmidx, seq, "NOW()", GVar.LoginUser.UserCode);

                    GVar.Db.ExecuteNonQuery(comm);

                    comm = string.Format(@"UPDATE serial_m AS s SET s.out_yn = 1 WHERE s.midx = {0}", dt.Rows[i]["midx"].ToString());
                    GVar.Db.ExecuteNonQuery(comm);
                }
            }
        }

        /// <summary>
        /// Removes up to qnt masters attached to this slip line at the location, taking the oldest
        /// history first. Each candidate is checked with CheckIsValid on its own slip line and
        /// master, and only masters with no later history are collected. They are deleted from
        /// serial_m in one statement, while their serial_d rows are left in place.
        /// </summary>
        public static void DeleteEmptySerial(int sliptype, int slipmidx, int slipseq, int ocode, int scode, int type, string ccode, double qnt, int pcode, System.Windows.Window window = null)
        {
            ProgressDialog pd = new ProgressDialog();

            if (window != null)
            {
                // The progress maximum is qnt + 1: one step per checked row and one for the final
                // delete.
                pd.Show(window, "시리얼 삭제 중입니다. 잠시만 기다려주세요...", qnt + 1);
            }

            string comm = "";
            comm = "SELECT sm.midx, sd.seq, sd.slip_midx, sd.slip_seq, sd.data_created";
            comm += " FROM serial_d AS sd";
            comm += " INNER JOIN serial_m AS sm ON sd.midx = sm.midx";
            comm += " WHERE";
            comm += string.Format(" sm.ocode = {0} AND sm.scode = {1} AND sd.slip_type = {2} AND sd.slip_midx = {3} AND sd.slip_seq = {4} AND sm.pcode = {5}"
                            , ocode, scode, sliptype, slipmidx, slipseq, pcode);
            comm += " ORDER BY sd.data_created , sm.midx";

            DataTable dt = GVar.Db.GetDataTable(comm);

            if (dt != null)
            {
                // 마지막 이력인지 확인(예외 발생을 대비)
                List<int> sTP = new List<int>();
                sTP.Add(sliptype);

                string delMidx = string.Empty;

                for (int i = 0; i < qnt; i++)
                {
                    int midx2 = Convert.ToInt32(dt.Rows[i]["slip_midx"].ToString());
                    int seq2 = Convert.ToInt32(dt.Rows[i]["slip_seq"].ToString());
                    int midx = Convert.ToInt32(dt.Rows[i]["midx"].ToString());
                    // CheckIsValid gets type 0 and this row's midx, so only this master's history
                    // is compared against its slip row.
                    if (CheckIsValid(midx2, seq2, sTP, 0, midx))
                    {
                        delMidx += dt.Rows[i]["midx"]?.ToString() + ",";
                    }

                    if (window != null)
                    {
                        pd.Increase();
                    }
                }

                if (!string.IsNullOrEmpty(delMidx))
                {
                    // Substring drops the trailing comma, giving for example IN (10,11).
                    comm = string.Format(@"DELETE FROM serial_m WHERE midx IN ({0})", delMidx.Substring(0, delMidx.Length - 1));
                    GVar.Db.ExecuteNonQuery(comm);
                }

                if (window != null)
                {
                    pd.Increase();
                }
            }

            if (window != null)
            {
                pd.Close();
            }
        }

        /// <summary>
        /// Writes one master with the given serial number, then its history row. The history row
        /// needs the new midx, which GetLastInsertID reads right after the master INSERT, so the
        /// two statements must stay in this order.
        /// </summary>
        public static void InsertSerial_New(string serialno, int pcode, int ocode, int scode, int ccode, int out_yn, int type, int slip_type, int slip_midx, int slip_seq)
        {
            string comm = "";
            comm = string.Format(@"INSERT INTO serial_m (serialno, pcode, ocode, scode, out_yn, type) VALUES ('{0}', {1}, {2}, {3}, {4}, {5})"
                , EscapeSql(serialno), pcode, ocode, scode, out_yn, type);
            GVar.Db.ExecuteNonQuery(comm);

            // 위의 insert에 대한 새로운 midx 생성
            int newMidx = GVar.Db.GetLastInsertID();

            // serial_d에 insert 처리
            comm = string.Format(@"INSERT INTO serial_d (midx, ocode, scode, ccode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, NOW(), {7})"
                , newMidx, ocode, scode, ccode, slip_type, slip_midx, slip_seq, GVar.LoginUser.UserCode);
            GVar.Db.ExecuteNonQuery(comm);
        }

        /// <summary>
        /// Does the same update as UpdateData: it sets serialno on the master picked by midx, with
        /// the text escaped.
        /// </summary>
        public static void UpdateSerial_New(int midx, string serialno)
        {
            string comm = "";
            comm = string.Format(@"UPDATE serial_m AS s SET s.serialno = '{0}' WHERE s.midx = {1}", EscapeSql(serialno), midx);
            GVar.Db.ExecuteNonQuery(comm);
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a '...' SQL literal:
        /// a'b becomes a''b and a\b becomes a\\b. Null stays null, which string.Format then writes
        /// as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
