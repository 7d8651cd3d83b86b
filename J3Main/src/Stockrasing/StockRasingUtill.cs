// 축산물이력(stock_raising_m/d) 기록 도구: 전표 행마다 이력번호를 입고(type 0)로 만들고, 출고(type 1)로 쓰고,
// 지우고, 쓰였는지 본다. 마스터의 total은 입고 행이 더하고 출고 행이 뺀 현재 수량이다.
using System;
using System.Data;
using System.Data.Common;

namespace J3Main.Stockrasing
{
    /// <summary>
    /// 이력 상세의 전표구분 (stock_raising_d.slip_type; 테이블 주석의 번호).
    /// </summary>
    public enum StockType
    {
        BaseQty = 1,        // 기초재고
        Buy = 2,            // 매입
        AdjustBuy = 3,      // 재고조정입고
        StockMoveIn = 6,    // 창고이동입고
        Sale = 12,          // 매출
        AdjustSale = 13,    // 재고조정출고
        StockMoveOut = 20,  // 창고이동(출고)
    }

    /// <summary>
    /// WMS 판매출고가 만든 이력 상세의 전표구분: 창고이동 쪽(입고)과 출고정산 쪽(출고).
    /// </summary>
    public enum UsageTypes
    {
        판매출고_재고이동 = 6,
        판매출고_출고정산 = 20,
    }

    public static class StockRasingUtill
    {
        /// <summary>
        /// 이 전표 행(slip_type, slip_midx, slip_seq)과 거래처에 걸린 이력 상세와 그 이력번호.
        /// 열: midx, seq, scode, ccode, qnt, type, stype, slip_*, dealdate, pcode, stockno, total. (오류시 null)
        /// </summary>
        public static DataTable ChecKStockNo(int slipmidx, int slipseq, StockType slip_type, string ccode)
        {
            string sql = "SELECT sd.*, sm.pcode, sm.stockno, sm.total FROM stock_raising_d AS sd";
            sql += " INNER JOIN stock_raising_m AS sm ON sd.midx = sm.midx";
            sql += string.Format(" WHERE sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2} AND sd.ccode = {3}",
                slipmidx, slipseq, (int)slip_type, GMod.ConvertToInt(ccode));
            sql += " ORDER BY sd.midx, sd.seq";
            return GVar.Db.GetDataTable(sql);
        }

        /// <summary>
        /// 이력 상세 한 행을 넣는다. midx가 없으면(-1) 이력번호의 마스터를 새로 만든다.
        /// type 0(입고)은 마스터 수량에 더하고, 1(출고)은 뺀다. 마스터 번호를 돌려준다 (실패시 -1).
        /// ocode가 없으면(-1) 로그인 사업장에 적는다 (전표들); 재고번호 관리의 임의 입출고는 목록의 사업장을 넘긴다.
        /// </summary>
        public static int Insert(int pcode, double qty, string ccode, int scode, string dealdate, int slipmidx, int slipseq,
            StockType slip_type, string stockno, int type, int sType, int midx = -1, int ocode = -1)
        {
            if (ocode < 0)
                ocode = GVar.LoginUser.OfficeCode;

            if (midx <= 0)
            {
                if (GVar.Db.ExecuteNonQuery("INSERT INTO stock_raising_m (pcode, scode, ocode, total, stockno) VALUES (@pcode, @scode, @ocode, 0, @stockno)",
                    new DbParameter[] {
                        GVar.Db.CreateDbParameter("@pcode", pcode),
                        GVar.Db.CreateDbParameter("@scode", scode),
                        GVar.Db.CreateDbParameter("@ocode", ocode),
                        GVar.Db.CreateDbParameter("@stockno", stockno ?? string.Empty) }) <= 0)
                    return -1;

                midx = GVar.Db.GetLastInsertID();
                if (midx <= 0)
                    return -1;
            }

            int seq = GVar.Db.GetNextSeq("stock_raising_d", "seq", "midx = " + midx);

            if (GVar.Db.ExecuteNonQuery("INSERT INTO stock_raising_d (midx, seq, scode, ocode, qnt, ccode, type, stype, slip_type, slip_midx, slip_seq, dealdate, data_created, data_creator)"
                + " VALUES (@midx, @seq, @scode, @ocode, @qnt, @ccode, @type, @stype, @slip_type, @slip_midx, @slip_seq, @dealdate, NOW(), @creator)",
                new DbParameter[] {
                    GVar.Db.CreateDbParameter("@midx", midx),
                    GVar.Db.CreateDbParameter("@seq", seq),
                    GVar.Db.CreateDbParameter("@scode", scode),
                    GVar.Db.CreateDbParameter("@ocode", ocode),
                    GVar.Db.CreateDbParameter("@qnt", qty),
                    GVar.Db.CreateDbParameter("@ccode", GMod.ConvertToInt(ccode)),
                    GVar.Db.CreateDbParameter("@type", type),
                    GVar.Db.CreateDbParameter("@stype", sType),
                    GVar.Db.CreateDbParameter("@slip_type", (int)slip_type),
                    GVar.Db.CreateDbParameter("@slip_midx", slipmidx),
                    GVar.Db.CreateDbParameter("@slip_seq", slipseq),
                    GVar.Db.CreateDbParameter("@dealdate", DateTime.Parse(dealdate).Date),
                    GVar.Db.CreateDbParameter("@creator", GVar.LoginUser.UserCode) }) <= 0)
                return -1;

            AddTotal(midx, type == 0 ? qty : -qty);
            return midx;
        }

        /// <summary>
        /// 이력 상세 한 행(midx, seq)을 이 전표 행과 새 수량으로 고치고, 마스터의 상품·창고·이력번호와
        /// 수량(차이만큼)을 맞춘다. dealdate가 비면 거래일자는 그대로다. 마스터 번호를 돌려준다 (실패시 -1).
        /// </summary>
        public static int Update(int midx, int seq, int slipmidx, int slipseq, string ccode, int scode, int pcode, string stockno,
            double qty, int sType, string dealdate = "")
        {
            DataRow old = GVar.Db.GetDataRow(string.Format("SELECT qnt, type FROM stock_raising_d WHERE midx = {0} AND seq = {1}", midx, seq));
            if (old == null)
                return -1;

            string sql = "UPDATE stock_raising_d SET slip_midx = @slip_midx, slip_seq = @slip_seq, ccode = @ccode, scode = @scode, qnt = @qnt, stype = @stype";
            if (!string.IsNullOrEmpty(dealdate))
                sql += ", dealdate = @dealdate";
            sql += " WHERE midx = @midx AND seq = @seq";

            if (GVar.Db.ExecuteNonQuery(sql, new DbParameter[] {
                    GVar.Db.CreateDbParameter("@slip_midx", slipmidx),
                    GVar.Db.CreateDbParameter("@slip_seq", slipseq),
                    GVar.Db.CreateDbParameter("@ccode", GMod.ConvertToInt(ccode)),
                    GVar.Db.CreateDbParameter("@scode", scode),
                    GVar.Db.CreateDbParameter("@qnt", qty),
                    GVar.Db.CreateDbParameter("@stype", sType),
                    GVar.Db.CreateDbParameter("@dealdate", string.IsNullOrEmpty(dealdate) ? (object)DBNull.Value : DateTime.Parse(dealdate).Date),
                    GVar.Db.CreateDbParameter("@midx", midx),
                    GVar.Db.CreateDbParameter("@seq", seq) }) < 0)
                return -1;

            if (GVar.Db.ExecuteNonQuery("UPDATE stock_raising_m SET pcode = @pcode, scode = @scode, stockno = @stockno WHERE midx = @midx",
                new DbParameter[] {
                    GVar.Db.CreateDbParameter("@pcode", pcode),
                    GVar.Db.CreateDbParameter("@scode", scode),
                    GVar.Db.CreateDbParameter("@stockno", stockno ?? string.Empty),
                    GVar.Db.CreateDbParameter("@midx", midx) }) < 0)
                return -1;

            double diff = qty - GMod.ConvertToDouble(old["qnt"]);
            AddTotal(midx, GMod.ConvertToInt(old["type"]) == 0 ? diff : -diff);
            return midx;
        }

        /// <summary>
        /// 이력 상세 한 행을 지우고 마스터 수량에 qnt를 더한다: 출고 행은 그 수량을, 입고 행은 음수로 넘겨 되돌린다.
        /// </summary>
        public static bool DeleteDetail(int midx, int seq, double qnt)
        {
            if (GVar.Db.ExecuteNonQuery(string.Format("DELETE FROM stock_raising_d WHERE midx = {0} AND seq = {1}", midx, seq)) < 0)
                return false;

            return AddTotal(midx, qnt);
        }

        /// <summary>
        /// 이 전표 행이 입고로 만든 이력번호를 다른 출고가 이미 쓰고 있으면 true.
        /// </summary>
        public static bool CheckUsingData(int slipType, int slipMidx, int slipSeq = 0)
        {
            string sql = "SELECT COUNT(*) FROM stock_raising_d AS s";
            sql += " INNER JOIN stock_raising_d AS u ON u.midx = s.midx AND u.type = 1";
            sql += string.Format(" WHERE s.slip_type = {0} AND s.slip_midx = {1} AND s.slip_seq = {2} AND s.type = 0", slipType, slipMidx, slipSeq);
            return GMod.ConvertToInt(GVar.Db.ExecuteScalar(sql)) > 0;
        }

        static bool AddTotal(int midx, double qnt)
        {
            return GVar.Db.ExecuteNonQuery("UPDATE stock_raising_m SET total = total + @qnt WHERE midx = @midx",
                new DbParameter[] {
                    GVar.Db.CreateDbParameter("@qnt", qnt),
                    GVar.Db.CreateDbParameter("@midx", midx) }) >= 0;
        }
    }
}
