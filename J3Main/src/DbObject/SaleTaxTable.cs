// SaleTaxTable: the tax invoice book (sale_tax_m / sale_tax_d, sale_d.taxno links a sale line to its
// invoice), written from its callers: the tax screens' invoice numbers (taxsn per year, book and issue
// numbers per office), the id of the invoice just inserted, the print log, and the invoice a POS or
// shop-mall sale issues for itself.
using System;
using System.Data;
using System.Data.Common;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// table : sale_tax_m
    /// </summary>
    class SaleTaxTable : TableBase
    {
        public SaleTaxTable(Database _db)
            : base(_db, "sale_tax_m", "midx", true)
        { }

        /// <summary>
        /// 조건에 맞는 _field의 최대값 (없으면 0), _length 자리로
        /// </summary>
        public string GetMaxCode(string _sqlWhere, string _field, int _length)
        {
            int max;
            int.TryParse(m_db.GetMaxData(TableName, _field, _sqlWhere), out max);
            return max.ToString().PadLeft(_length, '0');
        }

        /// <summary>
        /// 조건에 맞는 _field의 다음 번호 (최대값 + 1), _length 자리로
        /// </summary>
        public string GetNextCode(string _sqlWhere, string _field, int _length)
        {
            return (int.Parse(GetMaxCode(_sqlWhere, _field, _length)) + 1).ToString().PadLeft(_length, '0');
        }

        /// <summary>
        /// 방금 넣은 세금계산서 번호(midx)
        /// </summary>
        public int GetLastID()
        {
            return m_db.GetLastInsertID();
        }

        /// <summary>
        /// 세금계산서 발행(인쇄) 기록을 로그에 남긴다.
        /// </summary>
        public void WriteInnerPrnLog(int _count, int _firstMidx, int _lastMidx, string _issueTime)
        {
            m_db.MsgLogWrite(string.Format("#[PRN] {0} {1}~{2} ({3}) {4}", TableName, _firstMidx, _lastMidx, _count, _issueTime));
        }

        /// <summary>
        /// POS 매출 전표(sale_m.midx)의 세금계산서를 발행한다 (_isCancel: 취소(마이너스) 전표).
        /// </summary>
        public bool PosSaveTax(Database _db, int _saleMidx, bool _isCancel = false)
        {
            return IssueForSale(_db, _saleMidx, _isCancel ? "POS -" : "POS") > 0;
        }

        /// <summary>
        /// POS 매출 전표의 세금계산서를 지운다.
        /// </summary>
        public bool PosDelTax(Database _db, int _saleMidx)
        {
            // 과세구분마다 한 장씩이므로 전표의 세금계산서를 모두 지운다
            string taxnos = "SELECT taxno FROM sale_d WHERE midx = @midx AND taxno > 0";
            _db.ExecuteNonQuery("DELETE FROM sale_tax_d WHERE midx IN (" + taxnos + ")", new DbParameter[] { _db.CreateDbParameter("@midx", _saleMidx) });
            int deleted = _db.ExecuteNonQuery("DELETE FROM sale_tax_m WHERE midx IN (" + taxnos + ")", new DbParameter[] { _db.CreateDbParameter("@midx", _saleMidx) });
            _db.ExecuteNonQuery("UPDATE sale_d SET taxno = 0, data_updated = data_updated WHERE midx = @midx AND taxno > 0", new DbParameter[] { _db.CreateDbParameter("@midx", _saleMidx) });
            return deleted >= 0;
        }

        /// <summary>
        /// 쇼핑몰 주문의 매출 전표(_saleMidx)로 세금계산서를 발행한다 (내부 발행).
        /// </summary>
        /// <param name="_result">주문의 오류 목록에 남길 말: 국세청(오픈넷) 전송을 고른 경우, 여기서는 내부 발행만 한다는 것</param>
        public bool ShopMallTax(Database _db, int _saleMidx, out string _result, bool _isOpenNet, bool _isPointExpire)
        {
            // 오픈넷 전송(포인트 정액제 여부 _isPointExpire 포함)은 세금계산서 화면의 전송으로 한다.
            _result = _isOpenNet ? "내부발행만 처리됩니다." : string.Empty;
            return IssueForSale(_db, _saleMidx, string.Empty) > 0;
        }

        /// <summary>
        /// 매출 전표의 줄들로 세금계산서(영수)를 줄의 과세구분(과세/면세/영세)마다 한 장씩 만들고 줄에 taxno를 남긴다.
        /// 이미 발행된 전표는 그대로.
        /// </summary>
        /// <returns>세금계산서 midx (실패 -1, 이미 있으면 그 번호)</returns>
        private int IssueForSale(Database _db, int _saleMidx, string _remarks)
        {
            DbParameter[] sale = { _db.CreateDbParameter("@midx", _saleMidx) };
            object taxno = _db.ExecuteScalarObject("SELECT MAX(taxno) FROM sale_d WHERE midx = @midx", sale);
            if (taxno != null && taxno != DBNull.Value && Convert.ToInt32(taxno) > 0)
                return Convert.ToInt32(taxno);

            object ocode = _db.ExecuteScalarObject("SELECT ocode FROM sale_m WHERE midx = @midx", new DbParameter[] { _db.CreateDbParameter("@midx", _saleMidx) });
            object ccode = _db.ExecuteScalarObject("SELECT ccode FROM sale_m WHERE midx = @midx", new DbParameter[] { _db.CreateDbParameter("@midx", _saleMidx) });
            object dealdate = _db.ExecuteScalarObject("SELECT dealdate FROM sale_m WHERE midx = @midx", new DbParameter[] { _db.CreateDbParameter("@midx", _saleMidx) });
            DataTable taxTypes = _db.GetDataTable("SELECT DISTINCT tax_type FROM sale_d WHERE midx = @midx", new DbParameter[] { _db.CreateDbParameter("@midx", _saleMidx) });
            if (ocode == null || ccode == null || dealdate == null || dealdate == DBNull.Value || taxTypes == null) return -1;

            DateTime writeDate = Convert.ToDateTime(dealdate);
            int userCode = GVar.LoginUser.UserCode;
            int taxMidx = -1;
            foreach (DataRow taxType in taxTypes.Rows)
            {
                // 일련번호는 사업장·연도별, 발행번호는 권(001~999)별
                int taxSn = MaxNo(_db, "taxsn", ocode, writeDate.Year, null) + 1;
                int bookNo1 = Math.Max(MaxNo(_db, "bookno1", ocode, writeDate.Year, null), 1);
                int bookNo2 = MaxNo(_db, "bookno2", ocode, writeDate.Year, bookNo1) + 1;
                if (bookNo2 > 999)
                {
                    bookNo1++;
                    bookNo2 = 1;
                }

                if (_db.ExecuteNonQuery("INSERT INTO sale_tax_m (ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate, issue_dttime, blank, remarks,"
                    + " recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason, data_created, data_creator, data_updater)"
                    + " VALUES (@ocode, @taxsn, @bookno1, @bookno2, 1, @tax_type, @ccode, @writedate, NOW(), 0, @remarks, @recved_yn, @card_yn, '', '', '', NOW(), @user, @user)",
                    new DbParameter[] {
                        _db.CreateDbParameter("@ocode", ocode), _db.CreateDbParameter("@taxsn", taxSn),
                        _db.CreateDbParameter("@bookno1", bookNo1), _db.CreateDbParameter("@bookno2", bookNo2),
                        _db.CreateDbParameter("@tax_type", taxType["tax_type"]), _db.CreateDbParameter("@ccode", ccode),
                        _db.CreateDbParameter("@writedate", writeDate.Date), _db.CreateDbParameter("@remarks", _remarks),
                        _db.CreateDbParameter("@recved_yn", (int)TaxRigthType.REC), _db.CreateDbParameter("@card_yn", (int)TaxCardType.GENERAL),
                        _db.CreateDbParameter("@user", userCode) }) <= 0)
                    return -1;

                taxMidx = _db.GetLastInsertID();
                DbParameter[] link = { _db.CreateDbParameter("@taxno", taxMidx), _db.CreateDbParameter("@midx", _saleMidx), _db.CreateDbParameter("@user", userCode), _db.CreateDbParameter("@tax_type", taxType["tax_type"]) };
                if (_db.ExecuteNonQuery("INSERT INTO sale_tax_d (midx, seq, dealdate, pname, pnorm, unit, qty, price, sup_amt, vat, remarks, data_created, data_creator, data_updater)"
                    + " SELECT @taxno, d.seq, m.dealdate, d.pname, d.pnorm, p.unit, d.qty, d.price, d.sup_amt, d.vat, '', NOW(), @user, @user"
                    + " FROM (sale_d AS d INNER JOIN sale_m AS m ON d.midx = m.midx) INNER JOIN product_m AS p ON d.pcode = p.code WHERE d.midx = @midx AND d.tax_type = @tax_type", link) <= 0)
                {
                    _db.ExecuteNonQuery("DELETE FROM sale_tax_m WHERE midx = @taxno", new DbParameter[] { _db.CreateDbParameter("@taxno", taxMidx) });
                    return -1;
                }

                _db.ExecuteNonQuery("UPDATE sale_d SET taxno = @taxno, data_updated = data_updated WHERE midx = @midx AND tax_type = @tax_type",
                    new DbParameter[] { _db.CreateDbParameter("@taxno", taxMidx), _db.CreateDbParameter("@midx", _saleMidx), _db.CreateDbParameter("@tax_type", taxType["tax_type"]) });
            }
            return taxMidx;
        }

        private static int MaxNo(Database _db, string _field, object _ocode, int _year, int? _bookNo1)
        {
            object max = _db.ExecuteScalarObject("SELECT MAX(" + _field + ") FROM sale_tax_m WHERE ocode = @ocode AND YEAR(writedate) = @year"
                + (_bookNo1.HasValue ? " AND bookno1 = @bookno1" : ""), new DbParameter[] {
                    _db.CreateDbParameter("@ocode", _ocode), _db.CreateDbParameter("@year", _year), _db.CreateDbParameter("@bookno1", _bookNo1 ?? 0) });
            return (max == null || max == DBNull.Value) ? 0 : Convert.ToInt32(max);
        }
    }
}
