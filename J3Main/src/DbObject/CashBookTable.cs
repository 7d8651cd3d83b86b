// CashBookTable: table cashbook (the cash / card / bank book: ctype 0 현금, 1 카드, 2 은행, subcode the
// card or bank account, acntcode the cashbook account, income / outlay), written from its callers
// (the cashbook import, its cancel window, card receipts, hometax cash, the cashbook reports).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// table : cashbook
    /// </summary>
    class CashBookTable : TableBase
    {
        public CashBookTable(Database _db)
            : base(_db, "cashbook", "code", true)
        { }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            string[] fields = { "ocode", "sdate", "ctype", "subcode", "acntcode", "detail", "income", "outlay", "uname", "cname",
                "transfer", "profit_yn", "input1_type", "b_logcode", "data_creator", "data_updater" };
            List<DbParameter> parms = new List<DbParameter>();
            foreach (string field in fields)
                parms.Add(m_db.CreateDbParameter("@" + field, _dtRow.Table.Columns.Contains(field) ? _dtRow[field] : DBNull.Value));

            if (m_db.ExecuteNonQuery("INSERT INTO cashbook (" + string.Join(", ", fields) + ", data_created) VALUES (@" + string.Join(", @", fields) + ", NOW())", parms.ToArray()) <= 0)
                return false;

            _dtRow[KeyField] = m_db.GetLastInsertID();
            if (_dtRow.Table.Columns.Contains("data_created"))
                _dtRow["data_created"] = DateTime.Now;
            return true;
        }

        /// <summary>
        /// _date 전날까지의 잔액(입금 - 출금). 조건: _ctype(-1 전체), _subcode(0 전체), _acntcode(0 전체), _ocode(0 전체),
        /// _isIncludeCollection: 입금(수금) 연동 전표 포함, _sqlWhere: 더 붙일 조건, _isIncludeFee: 자동정산 수수료 계정 포함, _isExcludeCard: 카드 제외.
        /// </summary>
        public static double GetBeginningBalance(Database _db, DateTime _date, sbyte _ctype, int _subcode, int _acntcode, int _ocode,
            bool _isIncludeCollection = false, string _sqlWhere = null, bool _isIncludeFee = false, bool _isExcludeCard = false)
        {
            string sql = "SELECT SUM(IFNULL(a.income, 0) - IFNULL(a.outlay, 0)) FROM cashbook AS a WHERE a.sdate < @sdate";
            if (_ctype >= 0) sql += " AND a.ctype = @ctype";
            if (_subcode > 0) sql += " AND a.subcode = @subcode";
            if (_acntcode > 0) sql += " AND a.acntcode = @acntcode";
            if (_ocode > 0) sql += " AND a.ocode = @ocode";
            if (!_isIncludeCollection) sql += " AND NOT EXISTS (SELECT 1 FROM recv_cashbook AS r WHERE r.cbcode = a.code)";
            if (!_isIncludeFee) sql += " AND a.acntcode <> @feeacnt";
            if (_isExcludeCard) sql += " AND a.ctype <> 1";
            if (!string.IsNullOrEmpty(_sqlWhere)) sql += " AND " + _sqlWhere;

            int feeAcnt;
            int.TryParse(GVar.ConfigDB.GetValue("자동정산_수수료계정과목", "0"), out feeAcnt);
            object sum = _db.ExecuteScalarObject(sql, new DbParameter[] {
                _db.CreateDbParameter("@sdate", _date.Date), _db.CreateDbParameter("@ctype", _ctype), _db.CreateDbParameter("@subcode", _subcode),
                _db.CreateDbParameter("@acntcode", _acntcode), _db.CreateDbParameter("@ocode", _ocode), _db.CreateDbParameter("@feeacnt", feeAcnt) });
            return (sum == null || sum == DBNull.Value) ? 0 : Convert.ToDouble(sum);
        }
    }
}
