/*
 * Writes stock-check rows to the stock_check table, keyed by nidx. DBInsert builds an INSERT from
 * the counted act_qty and remarks in the row, with product, ocode, scode, deal date and user
 * supplied by the caller; it adds rcode and rccode when GVar.ConfigDB.AddonWms is set. DBUpdate
 * rewrites the date, quantity, remarks and updater of one existing row. Neither method changes
 * current stock. The base-class overrides do nothing and return success.
 */
using System.Linq;
using System.Text;
using MjLib.DB;
using System.Data;
using System.Globalization;

namespace J3Main.DbObject
{
    /// <summary>
    /// 재고조사(stock_check) 테이블을 담당
    /// 화면에서 전달되는 dataRow["..."]<object>값을 DB에 insert, update, 
    ///                                                                            또는 delete하는 메소드를 포함
    /// </summary>
    internal class StockCheckTable : TableBase
    {
        /// <summary>
        /// 테이블 이름
        /// </summary>
        private const string TABLE_NAME = "stock_check";        // 이름이 있으면 좋다. 필드갯수가 많을 때 이름으로 헷갈릴 수 있다.



        /// <summary>
        /// code(DB field에서 code에 해당함) 필드의 이름
        /// </summary>
        private const string CODE_FIELD = "nidx";       // 외부에서 read-only이다. 키값은 따로 인수로 넘겨주지 않는다.



        /// <summary>
        /// 업체, 창고, 재고 테이블 클래스 instance 초기화
        /// </summary>
        /// <param name="_db">DB connection 상속</param>
        public StockCheckTable(MjLib.DB.Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true) { }



        /// <summary>
        /// 재고 등록
        /// </summary>
        /// <param name="_dtRow">insert하고자 하는 데이터테이블의 row</param>
        /// <param name="_SCode">창고 코드</param>
        /// <returns></returns>
        public bool DBInsert(System.Data.DataRow _dtRow, string _PCode, string _OCode, string _SCode,int _Usercode,string _dealdate,string _RCode = "-1",string _RCCode = "-1")
        {
            System.Text.StringBuilder fsql = new System.Text.StringBuilder();
            string query = string.Empty;

            // Each caller string is checked before it goes into the SQL text. Blank values pass
            // the check, because IsNumeric accepts them.
            if (!IsNumeric(_PCode) || !IsNumeric(_OCode) || !IsNumeric(_SCode) || !IsNumeric(_dtRow["act_qty"])) { return false; }
            // rcode and rccode are checked only when WMS is on, because only then are they
            // written.
            if (GVar.ConfigDB.AddonWms && (!IsNumeric(_RCode) || !IsNumeric(_RCCode))) { return false; }

            query = string.Format("INSERT INTO {0}(dealdate, pcode, ocode, scode, qty, remarks, data_created, data_creator, data_updater" , TABLE_NAME);
            if (GVar.ConfigDB.AddonWms) 
            {
                query += ", rcode";
                query += ", rccode";
            }
            query += " ) VALUES (";
            // The appended values follow the column order above. dealdate and remarks go through
            // InsertAppendA, while numbers and NOW() go through InsertAppendN.
            m_db.InsertAppendA(fsql, _dealdate);
            m_db.InsertAppendN(fsql, _PCode);
            m_db.InsertAppendN(fsql, _OCode);
            m_db.InsertAppendN(fsql, _SCode);
            m_db.InsertAppendN(fsql, _dtRow["act_qty"]);
            // ToString turns a DBNull remark into an empty string.
            m_db.InsertAppendA(fsql, _dtRow["remarks"].ToString());
            m_db.InsertAppendN(fsql, "NOW()");
            // The same user code is written as both creator and updater.
            m_db.InsertAppendN(fsql, _Usercode);
            m_db.InsertAppendN(fsql, _Usercode);
            if (GVar.ConfigDB.AddonWms) 
            {
                m_db.InsertAppendN(fsql, _RCode);
                m_db.InsertAppendN(fsql, _RCCode);
            }
            fsql.Append(")");
            query += fsql.ToString();

            // A result of zero affected rows is reported as failure.
            if (m_db.ExecuteNonQuery(query) <= 0) { return false; }

            return true;
        }

        public bool DBUpdate(System.Data.DataRow _dtRow, string _nidx, int _Usercode, string _dealdate)
        {
            
            System.Text.StringBuilder fsql = new System.Text.StringBuilder();
            string query = string.Empty;
            long nidx;
            // Parsing nidx as a long keeps anything but an integer out of the WHERE clause. For
            // example, "42" gives WHERE nidx=42, while "abc" or "" returns false.
            if (!long.TryParse(_nidx, out nidx)) { return false; }
            if (!IsNumeric(_dtRow["act_qty"])) { return false; }

            query = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendA(fsql, "dealdate", _dealdate);
            m_db.UpdateAppendN(fsql, "qty", _dtRow["act_qty"]);
            m_db.UpdateAppendA(fsql, "remarks", _dtRow["remarks"].ToString());
            m_db.UpdateAppendN(fsql, "data_updater", _Usercode);
            fsql.AppendFormat(" WHERE nidx={0}", nidx);
            query += fsql.ToString();

            // If no row has this nidx, no row is affected and the method returns false.
            if (m_db.ExecuteNonQuery(query) <= 0) { return false; }

            return true;
        }

        private static bool IsNumeric(object _value)
        {
            string text = (_value == null) ? string.Empty : _value.ToString();
            double number;
            // Null and blank values count as numeric. NumberStyles.Float with the invariant
            // culture accepts "3.5" and "-2" but rejects "1,000".
            return text == string.Empty || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
        /// <summary>
        /// 재고 삭제
        /// </summary>
        /// <param name="_code">삭제할 row 코드</param>
        /// <returns></returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // This override, and InsertRow and UpdateRow below, do not touch the database. Writes
            // go through DBInsert and DBUpdate instead.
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
