/*
 * Records opening stock in the stock_begin table from grid DataRows and keeps current stock in
 * step with it. DBInsert checks the row, refuses a duplicate for the same product, ocode and scode
 * (plus rcode and rccode when GVar.ConfigDB.AddonWms is set), looks up the buy price, inserts the
 * row, writes the new nidx back into it, then passes the quantity to StockCurrentTable.UpdateQty.
 * UpdateStockBeginQty and UpdateStockBeginPrice find the row by that nidx, so the row must already
 * carry it. Only the quantity update sends a change to current stock. The base-class InsertRow,
 * UpdateRow and DeleteRow overrides do nothing and return success.
 */
using System.Linq;
using System.Text;
using System.Globalization;

namespace J3Main.DbObject
{
    /// <summary>
    /// 기초재고(stock_begin) 테이블을 담당
    /// 화면에서 전달되는 dataRow["..."]<object>값을 DB에 insert, update, 
    ///                                                                            또는 delete하는 메소드를 포함
    /// </summary>
    internal class StockBeginTable : TableBase
    {
        /// <summary>
        /// 테이블 이름
        /// </summary>
        private const string TABLE_NAME = "stock_begin";        // 이름이 있으면 좋다. 필드갯수가 많을 때 이름으로 헷갈릴 수 있다.



        /// <summary>
        /// code(DB field에서 code에 해당함) 필드의 이름
        /// </summary>
        private const string CODE_FIELD = "code";       // 외부에서 read-only이다. 키값은 따로 인수로 넘겨주지 않는다.



        /// <summary>
        /// 업체, 창고, 재고 테이블 클래스 instance 초기화
        /// </summary>
        /// <param name="_db">DB connection 상속</param>
        public StockBeginTable(MjLib.DB.Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true) { }



        /// <summary>
        /// 재고 등록
        /// </summary>
        /// <param name="_dtRow">insert하고자 하는 데이터테이블의 row</param>
        /// <param name="_SCode">창고 코드</param>
        /// <returns></returns>
        public bool DBInsert(System.Data.DataRow _dtRow,int _OCode, int _SCode,int _RCode=-1, int _RCCode=-1)
        {
            System.Text.StringBuilder fsql = new System.Text.StringBuilder();
            string query = string.Empty;
            string qty_str = _dtRow["qty"].ToString();

            // A blank quantity counts as 0, both for the numeric check and for the stock change
            // applied at the end.
            if (qty_str == string.Empty) { qty_str = "0"; }
            if (!IsNumeric(qty_str) || !IsNumeric(_dtRow[CODE_FIELD])) { return false; }

            // The duplicate key depends on the WMS setting. When it is on, rcode and rccode are
            // part of the key, and each defaults to -1 when the caller leaves it out.
            if (GVar.ConfigDB.AddonWms)
            {
                if (m_db.IsExistRow(TABLE_NAME, string.Format("pcode = {0} AND ocode = {1} AND scode = {2} AND rcode = {3} AND rccode = {4}"
                                                                , _dtRow[CODE_FIELD], _OCode, _SCode, _RCode, _RCCode)))
                {
                    return false;
                }
            }
            else
            {
                if (m_db.IsExistRow(TABLE_NAME, string.Format("pcode = {0} AND ocode = {1} AND scode = {2}"
                                                                , _dtRow[CODE_FIELD], _OCode, _SCode)))
                {
                    return false;
                }
            }

            // The price is copied from product_d.buyprice for this product and ocode at the time
            // of insert, so later changes there do not reach this row.
            string price = m_db.ExecuteScalar(string.Format("SELECT d.buyprice FROM product_d AS d WHERE d.pcode = {0} and d.ocode = {1}", _dtRow[CODE_FIELD], _OCode.ToString()), false);
            query = string.Format("INSERT INTO {0}(yyyymm, pcode, ocode, scode, qty, price, remarks, data_created, data_creator, data_updater", TABLE_NAME);
            if (GVar.ConfigDB.AddonWms)
            {
                query += ", rcode";
                query += ", rccode";
            }
            // Values are appended in the same order as the column list above. yyyymm is always
            // written as 0, and rcode and rccode are added only under the same WMS condition as
            // their columns.
            query += ") VALUES(";
            m_db.InsertAppendN(fsql, 0);
            m_db.InsertAppendN(fsql, _dtRow[CODE_FIELD]);
            m_db.InsertAppendN(fsql, _OCode);
            m_db.InsertAppendN(fsql, _SCode);
            m_db.InsertAppendN(fsql, _dtRow["qty"]);
            m_db.InsertAppendN(fsql, price);

            m_db.InsertAppendA(fsql, _dtRow["remarks"]);
            m_db.InsertAppendN(fsql, "NOW()");
            m_db.InsertAppendN(fsql, _dtRow["data_creator"]);
            m_db.InsertAppendN(fsql, _dtRow["data_updater"]);
            if (GVar.ConfigDB.AddonWms)
            {
                m_db.InsertAppendN(fsql, _RCode);
                m_db.InsertAppendN(fsql, _RCCode);
            }
            fsql.Append(")");
            query += fsql.ToString();

            if (m_db.ExecuteNonQuery(query) <= 0) { return false; }
            // The generated key is stored in the row so that UpdateStockBeginQty and
            // UpdateStockBeginPrice can later target it with WHERE nidx.
            _dtRow["nidx"] = m_db.GetLastInsertID();

            double qty = 0;
            qty = double.Parse(qty_str);
            int pcode = int.Parse(_dtRow[CODE_FIELD].ToString());
            // The whole inserted quantity is passed as the change to current stock. For example,
            // inserting 10 adds 10. UpdateStockBeginQty passes only a difference to the same call.
            StockCurrentTable.UpdateQty(m_db, pcode, qty, _SCode, _OCode, false, false, _RCode, _RCCode);


            return true;
        }

        public bool UpdateStockBeginQty(System.Data.DataRow _dtRow, int _OCode = 0, int _SCode = 0,int _Rcode = -1,int _RCcode = -1)
        {
            System.Text.StringBuilder fsql = new System.Text.StringBuilder();
            string query = string.Empty;
            string qty_str = _dtRow["qty"].ToString();

            if (qty_str == string.Empty) { qty_str = "0"; }
            // nidx must be numeric because it is placed straight into the WHERE clause.
            if (!IsNumeric(qty_str) || !IsNumeric(_dtRow["nidx"])) { return false; }
            query = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendN(fsql, "qty", qty_str);

            m_db.UpdateAppendN(fsql, _dtRow, "data_updater");
            fsql.AppendFormat(" WHERE nidx={0}", _dtRow["nidx"]);
            query += fsql.ToString();

            if (m_db.ExecuteNonQuery(query) <= 0) { return false; }

            int pcode = int.Parse(_dtRow[CODE_FIELD].ToString());
            // The row's Original version must exist; otherwise reading it throws. A blank original
            // counts as 0. For example, original 10 and new 15 pass +5, and a new value of 4
            // passes -6.
            double OldQty = (_dtRow["qty", System.Data.DataRowVersion.Original].ToString() == string.Empty) ? 0 : double.Parse(_dtRow["qty", System.Data.DataRowVersion.Original].ToString());
            double NewQty = double.Parse(qty_str);
            // The ocode and scode parameters default to 0, and the current-stock change goes to
            // whatever values the caller supplies.
            StockCurrentTable.UpdateQty(m_db, pcode, NewQty - OldQty, _SCode, _OCode, false, false, _Rcode, _RCcode);
            return true;
        }

        public bool UpdateStockBeginPrice(System.Data.DataRow _dtRow)
        {
            System.Text.StringBuilder fsql = new System.Text.StringBuilder();
            string query = string.Empty;
            // Despite its name, this variable holds the price text. Unlike the quantity update,
            // this method does not touch current stock.
            string qty_str = _dtRow["price"].ToString();

            if (qty_str == string.Empty) { qty_str = "0"; }
            if (!IsNumeric(qty_str) || !IsNumeric(_dtRow["nidx"])) { return false; }
            query = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendN(fsql, "price", qty_str);
            m_db.UpdateAppendN(fsql, _dtRow, "data_updater");
            fsql.AppendFormat(" WHERE nidx={0}", _dtRow["nidx"]);
            query += fsql.ToString();

            if (m_db.ExecuteNonQuery(query) <= 0) { return false; }

            return true;
        }

        /// <summary>
        /// Null and blank values count as numeric. The invariant culture makes "." the decimal
        /// separator on every locale. NumberStyles.Float accepts "12.5" and "1e3" but rejects
        /// "1,000" and "abc".
        /// </summary>
        private static bool IsNumeric(object _value)
        {
            string text = (_value == null) ? string.Empty : _value.ToString();
            double number;
            return text == string.Empty || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        /// <summary>
        /// 재고 삭제
        /// </summary>
        /// <param name="_code">삭제할 row 코드</param>
        /// <returns></returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // This override, and InsertRow and UpdateRow below, do not touch the database.
            return true;
        }

        public override bool InsertRow(System.Data.DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }

        public override bool UpdateRow(System.Data.DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }
    }
}
