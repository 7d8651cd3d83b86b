/*
 * Keeps one discount rate per pair of customer code (ccode) and product category code
 * (prod_cate_code) in product_category_dc. The constructor gives the base class these two fields
 * as the row key. SaveDiscount is the usual entry point: it looks the pair up, then either fills a
 * new row and calls InsertRow, or edits the fetched row and calls UpdateRow. Both write paths skip
 * validation when the caller says it was already done, and otherwise check only the remarks
 * length. A successful insert marks this table as non-empty in FnPrice.EmptyChecker.
 */
using System;
using System.Data;
using System.Text;

using MjLib.DB;
using J3Main.Properties;
using J3Main;


namespace J3Main.DbObject
{
    /// <summary>
    /// BC카테고리 DC 설정에서 사용할 DB TABLE : product_category_dc => Mapping Class
    /// </summary>
    class ProductCategoryDcTable : TableBase
    {
        private const string MAST_TABLE_NAME = "product_category_dc";     // 해당 Class에서 사용할 Table명
        private const string MAST_TABLE_PK  = "code";           // 해당 Class에서 사용할 PK 필드명
        /// <summary>
        /// These two foreign keys together identify a row; UpdateRow's WHERE clause and
        /// SaveDiscount's lookup both match on the pair.
        /// </summary>
        private const string MAST_TABLE_Fk1 = "ccode";
        private const string MAST_TABLE_Fk2 = "prod_cate_code";



        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db">사용할 Database 객체</param>
        public ProductCategoryDcTable(Database _db) : base(_db, MAST_TABLE_NAME, MAST_TABLE_Fk1, true, MAST_TABLE_Fk2, true) { }


        /// <summary>
        /// 행을 DB에 추가
        /// </summary>
        /// <param name="_dtRow">추가할 행</param>
        /// <param name="_isCheckedValidity">유효성검사를 이미 한 경우 true (중복유효성 처리방지)</param>
        /// <returns>성공여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput_new(_dtRow)) return false;


            string sql;

            StringBuilder sql_val = new StringBuilder();

            sql = "INSERT INTO product_category_dc (ccode, prod_cate_code, dc, remarks, data_created, data_creator, data_updater) VALUES (";
            
            m_db.InsertAppendN(sql_val, _dtRow[MAST_TABLE_Fk1]);
            m_db.InsertAppendN(sql_val, _dtRow[MAST_TABLE_Fk2]);
            m_db.InsertAppendN(sql_val, _dtRow["dc"]);
            m_db.InsertAppendA(sql_val, _dtRow["remarks"]);
            // data_created is filled from the database's NOW(), not from the row.
            m_db.InsertAppendN(sql_val, "NOW()");
            m_db.InsertAppendN(sql_val, _dtRow["data_creator"]);
            m_db.InsertAppendN(sql_val, _dtRow["data_updater"]);
            sql_val.Append(")");
            sql += sql_val.ToString();

            // Zero or fewer affected rows counts as failure, and the empty flag below is left
            // untouched.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // After a row has been added the table cannot be empty, so the flag is cleared only
            // when it is still set.
            if (FnPrice.EmptyChecker.IsEmpty(FnPrice.EmptyChecker.CheckTables.ProductCategoryDc))
            {
                FnPrice.EmptyChecker.SetIsEmptyValue(FnPrice.EmptyChecker.CheckTables.ProductCategoryDc, false);
            }

            return true;
        }

        /// <summary>
        /// 테이블 Row 1개를 Update
        /// </summary>
        /// <param name="_dtRow">갱신할 Row객체</param>
        /// <param name="_isCheckedValidity">유효성검사를 이미 한 경우 true (중복유효성 처리방지)</param>
        /// <returns>성공여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput_new(_dtRow)) return false;

            string sql;

            StringBuilder sql2 = new StringBuilder();

            sql = "UPDATE product_category_dc SET ";

            m_db.UpdateAppendN(sql2, _dtRow, "dc");
            m_db.UpdateAppendA(sql2, _dtRow, "remarks");
            m_db.UpdateAppendN(sql2, _dtRow, "data_updater");

            // Only dc, remarks and data_updater are written, so the key pair itself cannot be
            // changed through this method.
            sql2.AppendFormat(" WHERE {0}={1} and {2} = {3}", MAST_TABLE_Fk1, _dtRow[MAST_TABLE_Fk1], MAST_TABLE_Fk2, _dtRow[MAST_TABLE_Fk2]);
            sql += sql2.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 테이블 Row 1개를 Delete
        /// </summary>
        /// <param name="_code">제거할 Row에 대한 PK필드 값</param>
        /// <param name="_isCheckedValidity">유효성검사를 이미 한 경우 true (중복유효성 처리방지)</param>
        /// <returns>성공여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }


        /// <summary>
        /// Only the 100-character limit on remarks is checked; dc and the key fields pass through
        /// unvalidated.
        /// </summary>
        public bool IsValidInput_new(DataRow _dtRow)
        {
           
            if (!IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100)) return false;       // 비고은(는) 100자을(를) 초과할 수 없습니다.
          
            return true;
        }

        public static bool SaveDiscount(Database _db, double _dc, int _prod_cate_code, int _ccode, DateTime? _start_date = null)
        {
            // SELECT * keeps every column of the table, so the row from GetNewRow or Rows[0] has
            // the fields set below.
            string sql = string.Format("SELECT * FROM product_category_dc WHERE prod_cate_code = {0} AND ccode = {1}", _prod_cate_code, _ccode);
            DataTable dt = _db.GetDataTable(sql);
            // A null table is taken as a failed query, and nothing is saved.
            if (dt == null)
            {
                return false;
            }
            ProductCategoryDcTable table = new ProductCategoryDcTable(_db);

            DataRow row;
            if (dt.Rows.Count == 0)
            {
                // No row exists yet for this pair, so a new row is built on the fetched table's
                // schema and inserted.
                row = table.GetNewRow(dt);

                row[MAST_TABLE_Fk2] = _prod_cate_code;
                row[MAST_TABLE_Fk1] = _ccode;
                row["dc"] = _dc;
                row["data_creator"] = GVar.LoginUser.UserCode;
                row["data_updater"] = GVar.LoginUser.UserCode;
                if (_start_date != null)
                {
                    row["start_date"] = _start_date;
                }
                return table.InsertRow(row);
            }
            else
            {
                row = dt.Rows[0];
                // An unchanged rate returns true with no write; for example, a stored 5 with _dc 5
                // returns at once, while _dc 7 goes on to UpdateRow. The cast expects dc to come
                // back as a double.
                if ((double)row["dc"] == _dc)
                {
                    return true;
                }
                row["dc"] = _dc;
                // The current login user is recorded as the updater on each change.
                row["data_updater"] = GVar.LoginUser.UserCode;
                if (_start_date != null)
                {
                    row["start_date"] = _start_date;
                }
                return table.UpdateRow(row);
            }
        }

    }
}
