/*
 * Builds INSERT and UPDATE statements for one price row per customer code and product code pair.
 * Both writes append the DataRow's values through m_db helpers into a StringBuilder, run the
 * statement and report success only when it affects at least one row. DeleteRow and
 * IsValidInput_new return true without doing any work.
 */
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

using J3Main.Properties;
using MjLib.DB;


namespace J3Main.DbObject
{
    /// <summary>
    /// 거래처별 상품별 납품단가
    /// </summary>
    class ObtedorCustomerXProductTable : TableBase
    {
        const string MAST_TABLE_NAME = "obtedor_customer_x_product";
        const string MAST_TABLE_Fk1 = "ccode";   // 거래처코드
        const string MAST_TABLE_Fk2 = "pcode";   // 상품코드

        /// <summary>
        /// Passes the fixed table name. The protected overload lets a subclass run every statement
        /// here against a table of the same shape, since all SQL goes through TableName.
        /// </summary>
        public ObtedorCustomerXProductTable(Database _db) : this(_db, MAST_TABLE_NAME) { }
        // 같은 모양의 다른 가맹점별 품목 (Han 애드온의 han_customer_x_product)
        protected ObtedorCustomerXProductTable(Database _db, string _tableName) : base(_db, _tableName, MAST_TABLE_Fk1, true, MAST_TABLE_Fk2, true) { }

        #region ▶ CREATE,INSERT


        /// <summary>
        /// 자료를 추가한다.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Passing true skips validation for a row the caller has already checked; since
            // IsValidInput_new always returns true, this branch never rejects a row.
            if (!_isCheckedValidity && !IsValidInput_new(_dtRow))
            {
                return false;
            }

            var sbQuery = new StringBuilder();
            string sQuery;

            // The seven columns listed here must stay in the same order as the seven InsertAppendN
            // calls that follow, because values are matched to columns only by position.
            sQuery = string.Format(@"INSERT INTO " + TableName + @" (ccode, pcode, ord_price, ord_qty, data_created, data_creator, data_updater) VALUES (");
            m_db.InsertAppendN(sbQuery, _dtRow[MAST_TABLE_Fk1]);
            m_db.InsertAppendN(sbQuery, _dtRow[MAST_TABLE_Fk2]);
            m_db.InsertAppendN(sbQuery, _dtRow["ord_price"]);
            m_db.InsertAppendN(sbQuery, _dtRow["ord_qty"]);
            m_db.InsertAppendN(sbQuery, "NOW()");
            m_db.InsertAppendN(sbQuery, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbQuery, _dtRow["data_updater"]);
            sbQuery.Append(")");
            sQuery += sbQuery.ToString();

            // 입력 실행
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            return true;
        }
        #endregion


        #region ▶ UPDATE

        /// <summary>
        /// 자료를 변경한다.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput_new(_dtRow))
            {
                return false;
            }

            var sbQuery = new StringBuilder();
            string sQuery;

            sQuery = string.Format(@"UPDATE {0} SET ", TableName);
            m_db.UpdateAppendN(sbQuery, _dtRow, "ord_price");
            m_db.UpdateAppendN(sbQuery, _dtRow, "ord_qty");
            m_db.UpdateAppendN(sbQuery, _dtRow, "data_updater");
            // Both key columns go in the WHERE, so only one customer-product pair changes; for
            // ccode 100 and pcode 200 the tail reads WHERE ccode=100 and pcode = 200. A pair with
            // no row yet affects 0 rows, and the method returns false.
            sbQuery.AppendFormat(" WHERE {0}={1} and {2} = {3}", MAST_TABLE_Fk1, _dtRow[MAST_TABLE_Fk1], MAST_TABLE_Fk2, _dtRow[MAST_TABLE_Fk2]);
            sQuery += sbQuery.ToString();

            // 입력 실행
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region ▶ DELETE
        /// <summary>
        /// 삭제는 수행하지 않는다.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Returns success without running any statement, so rows in this table stay after a
            // delete request.
            return true;
        }        
        #endregion

        #region ▶ VALIDITY
        /// <summary>
        /// 입력값 유효성 점검
        /// </summary>
        public bool IsValidInput_new(DataRow _dtRow )
        {
            return true;
        }

        #endregion
    }
}
