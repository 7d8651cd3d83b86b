// SpecialPriceDcTableBase: what the tables special_price (SpecialpriceTable) and special_dc
// (SpecialDcTable) share — a customer's own price or discount rate for a product (nidx, pcode, ccode,
// biztype, value, start_date, end_date) — written from their callers, as MultpriceTable does for
// multi_price. The screens' rows also carry the product's norm and prices (UpdateRow_Product).
using System;
using System.Data;
using System.Data.Common;
using J3Main.BaseClasses;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// Derived classes pick the table, the column that holds the value and the FnPrice.EmptyChecker
    /// key. Rows are keyed by nidx, and every write reads a DataRow that uses these same column
    /// names.
    /// </summary>
    abstract class SpecialPriceDcTableBase : TableBase
    {
        private readonly string m_valueField;
        /// <summary>
        /// After each successful insert, through Insert or SaveValue, this key's flag is set to
        /// not-empty.
        /// </summary>
        private readonly FnPrice.EmptyChecker.CheckTables m_emptyCheck;

        protected SpecialPriceDcTableBase(Database _db, string _tableName, string _valueField, FnPrice.EmptyChecker.CheckTables _emptyCheck)
            : base(_db, _tableName, "nidx", true)
        {
            m_valueField = _valueField;
            m_emptyCheck = _emptyCheck;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return Insert(_dtRow, _isCheckedValidity, true);
        }

        /// <summary>
        /// 일괄 등록 (기간 없음)
        /// </summary>
        public bool InsertRow_Batch(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // The date columns are left out of the INSERT, so start_date and end_date get the
            // table's defaults. Params still sends both as DBNull, and the statement does not use
            // them.
            return Insert(_dtRow, _isCheckedValidity, false);
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return Update(_dtRow, _isCheckedValidity, true);
        }

        /// <summary>
        /// 일괄 변경 (값만, 기간은 그대로)
        /// </summary>
        public bool UpdateRow_Batch(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // pcode, ccode and biztype also stay as stored, so a batch edit of those cells is not
            // written.
            return Update(_dtRow, _isCheckedValidity, false);
        }

        private bool Insert(DataRow _dtRow, bool _isCheckedValidity, bool _withTerm)
        {
            // A caller that already ran IsValidInput passes true to skip a second check; otherwise
            // an invalid row returns false before any SQL runs.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            // The value column is always bound as @value, whatever its name. data_created comes
            // from NOW(), and the two date columns are added or left out together.
            string sql = "INSERT INTO " + TableName + " (pcode, ccode, biztype, " + m_valueField + (_withTerm ? ", start_date, end_date" : "")
                + ", data_created, data_creator, data_updater) VALUES (@pcode, @ccode, @biztype, @value" + (_withTerm ? ", @start_date, @end_date" : "")
                + ", NOW(), @data_creator, @data_updater)";
            if (m_db.ExecuteNonQuery(sql, Params(_dtRow, _withTerm)) <= 0) return false;

            // Writing the new identity back lets a later UpdateRow on the same DataRow find its
            // row by nidx.
            _dtRow[KeyField] = m_db.GetLastInsertID();
            // The flag is set only while it still reads empty, so later inserts skip the call.
            if (FnPrice.EmptyChecker.IsEmpty(m_emptyCheck))
                FnPrice.EmptyChecker.SetIsEmptyValue(m_emptyCheck, false);
            return true;
        }

        private bool Update(DataRow _dtRow, bool _isCheckedValidity, bool _withTerm)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            // With _withTerm the statement also rewrites pcode, ccode, biztype and both dates.
            // data_created and data_creator are never touched, and false comes back when no row
            // with this nidx is reported changed.
            string sql = "UPDATE " + TableName + " SET " + m_valueField + " = @value" + (_withTerm ? ", pcode = @pcode, ccode = @ccode, biztype = @biztype, start_date = @start_date, end_date = @end_date" : "")
                + ", data_updater = @data_updater WHERE nidx = @nidx";
            return m_db.ExecuteNonQuery(sql, Params(_dtRow, _withTerm)) > 0;
        }

        private DbParameter[] Params(DataRow _dtRow, bool _withTerm)
        {
            // All nine parameters are built on every call, used or not, so the row must hold
            // pcode, ccode, biztype, the value column, data_creator and data_updater even for a
            // batch update. The date columns are read only when _withTerm is true.
            DbParameter[] parms = {
                m_db.CreateDbParameter("@nidx", _dtRow[KeyField]),
                m_db.CreateDbParameter("@pcode", _dtRow["pcode"]),
                m_db.CreateDbParameter("@ccode", _dtRow["ccode"]),
                m_db.CreateDbParameter("@biztype", _dtRow["biztype"]),
                m_db.CreateDbParameter("@value", _dtRow[m_valueField]),
                m_db.CreateDbParameter("@start_date", _withTerm ? DateValue(_dtRow["start_date"]) : DBNull.Value),
                m_db.CreateDbParameter("@end_date", _withTerm ? DateValue(_dtRow["end_date"]) : DBNull.Value),
                m_db.CreateDbParameter("@data_creator", _dtRow["data_creator"]),
                m_db.CreateDbParameter("@data_updater", _dtRow["data_updater"]) };
            return parms;
        }

        /// <summary>
        /// Null, DBNull and values whose text is empty all become DBNull and are stored as NULL.
        /// Anything else goes through Convert.ToDateTime, which throws FormatException for text it
        /// cannot parse.
        /// </summary>
        protected static object DateValue(object _value)
        {
            if (_value == null || _value == DBNull.Value || _value.ToString() == string.Empty) return DBNull.Value;
            return Convert.ToDateTime(_value);
        }

        /// <summary>
        /// 그리드에서 고친 상품 정보(규격, 매입·매출단가)를 상품에 저장한다.
        /// </summary>
        public bool UpdateRow_Product(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Two separate statements run. When the product_m update reports no row, nothing else
            // runs and false is returned, but a product_d failure after it leaves the new norm
            // saved.
            if (m_db.ExecuteNonQuery("UPDATE product_m SET norm = @norm, data_updater = @data_updater WHERE code = @pcode", new DbParameter[] {
                    m_db.CreateDbParameter("@norm", _dtRow["norm"]),
                    m_db.CreateDbParameter("@data_updater", _dtRow["data_updater"]),
                    m_db.CreateDbParameter("@pcode", _dtRow["pcode"]) }) <= 0)
                return false;

            // Prices are kept per product and office, so the row must carry ocode, and only that
            // office's price row changes.
            return m_db.ExecuteNonQuery("UPDATE product_d SET buyprice = @buyprice, saleprice = @saleprice, data_updater = @data_updater WHERE pcode = @pcode AND ocode = @ocode", new DbParameter[] {
                    m_db.CreateDbParameter("@buyprice", _dtRow["buyprice"]),
                    m_db.CreateDbParameter("@saleprice", _dtRow["saleprice"]),
                    m_db.CreateDbParameter("@data_updater", _dtRow["data_updater"]),
                    m_db.CreateDbParameter("@pcode", _dtRow["pcode"]),
                    m_db.CreateDbParameter("@ocode", _dtRow["ocode"]) }) > 0;
        }

        /// <summary>
        /// 거래처·상품의 값을 저장한다 (있으면 가장 최근 것을 고치고, 없으면 새로 넣는다).
        /// </summary>
        /// <returns>새로 넣거나 값이 바뀌었으면 true</returns>
        protected static bool SaveValue(Database _db, string _tableName, string _valueField, FnPrice.EmptyChecker.CheckTables _emptyCheck,
            double _value, int _pcode, int _ccode, BizMode _bizMode, object _startDate, object _endDate)
        {
            DbParameter[] keys = {
                _db.CreateDbParameter("@pcode", _pcode),
                _db.CreateDbParameter("@ccode", _ccode),
                _db.CreateDbParameter("@biztype", (int)_bizMode) };
            // When several rows share the key, the one with the latest start_date is taken. Under
            // MySQL ordering a NULL start_date sorts last in DESC, so an undated row is taken only
            // if no dated row exists.
            object nidx = _db.ExecuteScalarObject("SELECT nidx FROM " + _tableName + " WHERE pcode = @pcode AND ccode = @ccode AND biztype = @biztype ORDER BY start_date DESC LIMIT 1", keys);

            // The dates are normalized once and used both as parameters and to decide which date
            // clauses the update writes.
            object startDate = DateValue(_startDate);
            object endDate = DateValue(_endDate);
            int userCode = GVar.LoginUser.UserCode;
            // With no row yet, one is inserted with the given dates, NULL where none were given.
            // Otherwise only the latest row's value, and any supplied date, are set, and only if
            // one differs by MySQL's NULL-safe <=>. An unchanged save therefore reports no row and
            // returns false. Example: stored 5000 and _value 5000 with no dates gives false;
            // _value 4800 gives one row and true.
            if (nidx == null || nidx == DBNull.Value)
            {
                if (_db.ExecuteNonQuery("INSERT INTO " + _tableName + " (pcode, ccode, biztype, " + _valueField + ", start_date, end_date, data_created, data_creator, data_updater)"
                    + " VALUES (@pcode, @ccode, @biztype, @value, @start_date, @end_date, NOW(), @user, @user)", new DbParameter[] {
                        _db.CreateDbParameter("@pcode", _pcode), _db.CreateDbParameter("@ccode", _ccode), _db.CreateDbParameter("@biztype", (int)_bizMode),
                        _db.CreateDbParameter("@value", _value), _db.CreateDbParameter("@start_date", startDate), _db.CreateDbParameter("@end_date", endDate),
                        _db.CreateDbParameter("@user", userCode) }) <= 0)
                    return false;

                if (FnPrice.EmptyChecker.IsEmpty(_emptyCheck))
                    FnPrice.EmptyChecker.SetIsEmptyValue(_emptyCheck, false);
                return true;
            }

            // 기간을 주지 않으면 기간은 그대로
            return _db.ExecuteNonQuery("UPDATE " + _tableName + " SET " + _valueField + " = @value"
                + (startDate == DBNull.Value ? "" : ", start_date = @start_date") + (endDate == DBNull.Value ? "" : ", end_date = @end_date")
                + ", data_updater = @user WHERE nidx = @nidx AND NOT (" + _valueField + " <=> @value"
                + (startDate == DBNull.Value ? "" : " AND start_date <=> @start_date") + (endDate == DBNull.Value ? "" : " AND end_date <=> @end_date") + ")", new DbParameter[] {
                    _db.CreateDbParameter("@value", _value), _db.CreateDbParameter("@start_date", startDate), _db.CreateDbParameter("@end_date", endDate),
                    _db.CreateDbParameter("@user", userCode), _db.CreateDbParameter("@nidx", nidx) }) > 0;
        }
    }
}
