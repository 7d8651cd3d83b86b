/*
 * Maintains rows in brameza_prod_returnrate, each tying a pcode and a ccode to a returnrate under
 * a database-generated nidx key, and also edits the matching product master and detail rows.
 * UpdateRow_Product checks name and norm, then updates product_m by code and product_d by pcode
 * and ocode, stopping at the first statement that affects no row. InsertRow and InsertRow_Batch
 * write the generated nidx back into the caller's row, so later UpdateRow or DeleteRow calls can
 * address that row. Every statement is built as text from DataRow values and run on the shared
 * m_db connection.
 */
using System;
using System.Linq;
using System.Text;
using MjLib.DB;
using System.Data;
using J3Main.Modules;
using System.Windows;

namespace J3Main.DbObject
{
    class BramezaProdReturnrateTable : TableBase
    {
        private const string BASE_TABLE = "brameza_prod_returnrate";
        /// <summary>
        /// Filled by the database on insert and read back with GetLastInsertID; UpdateRow,
        /// UpdateRow_Batch and DeleteRow address rows by this column alone.
        /// </summary>
        private const string BASE_TABLE_PK = "nidx";

        private const string MAST_TABLE_NAME = "product_m";
        /// <summary>
        /// The row given to UpdateRow_Product carries product_m's code column, and
        /// UpdateProductDetTable reuses that same value as product_d's pcode.
        /// </summary>
        private const string MAST_TABLE_PK = "code";

        private const string DET_TABLE_NAME = "product_d";
        private const string DET_TABLE_PK = "pcode";

        /// <summary>
        /// Only nidx is passed to the base as the key; the product tables are named directly inside
        /// their own update methods.
        /// </summary>
        public BramezaProdReturnrateTable(Database _db) : base(_db, BASE_TABLE, BASE_TABLE_PK, true)
        {
        }


        #region public bool UpdateRow_Product(DataRow _dtRow, bool _isCheckedValidity = false)

        /// <summary>
        /// 변경시 마스터+디테일 테이블 모두 수정.
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public bool UpdateRow_Product(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // The master update runs before the detail update, as a separate statement. A detail
            // failure therefore returns false after the master statement has already been
            // executed.
            if(!_isCheckedValidity)
                if (!IsValidInput_new(_dtRow))
                    return false;

            //Master Table Update
            if (!UpdateProductMastTable(_dtRow))
                return false;

            // Detail Table Update
            if (!UpdateProductDetTable(_dtRow))
                return false;
            
            return true;
        }
        #endregion

        #region private bool UpdateProductMastTable(DataRow _dtRow)

        /// <summary>
        /// 마스터 테이블 수정
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool UpdateProductMastTable(DataRow _dtRow)
        {
            string sQuery = string.Empty;
            StringBuilder sbField = new StringBuilder();

            // In product_m only name and norm change, plus data_updater copied from the row.
            sQuery = "UPDATE product_m SET ";
            m_db.UpdateAppendA(sbField, _dtRow, "name");
            m_db.UpdateAppendA(sbField, _dtRow, "norm");

            m_db.UpdateAppendN(sbField, _dtRow, "data_updater");

            sbField.AppendFormat(" WHERE {0} = {1}", MAST_TABLE_PK, _dtRow[MAST_TABLE_PK]);

            sQuery += sbField.ToString();

            // A code that matches no product_m row affects zero rows and stops UpdateRow_Product
            // before product_d is touched.
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            return true;
        }
        #endregion

        #region public bool IsValidInput_new(DataRow _dtRow)

        public bool IsValidInput_new(DataRow _dtRow)
        {
            // Both fields are limited to 100 characters, and the first failing field ends the
            // check; the resource strings are passed as the field labels.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00086, "name", _dtRow, 100))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00083, "norm", _dtRow, 100))
                return false;

            return true;
        }
        #endregion

        #region private bool UpdateProductDetTable(DataRow _dtRow)

        /// <summary>
        /// 디테일 테이블 수정
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool UpdateProductDetTable(DataRow _dtRow)
        {
            string sQuery = string.Empty;
            StringBuilder sbField = new StringBuilder();

            sQuery = "UPDATE product_d SET ";

            // Only the two prices change. The row must also hold ocode, because product_d is
            // matched on pcode and ocode together.
            m_db.UpdateAppendN(sbField, _dtRow, "buyprice");
            m_db.UpdateAppendN(sbField, _dtRow, "saleprice");

            m_db.UpdateAppendN(sbField, _dtRow, "data_updater");

            // The pcode value is read from the row's code column. For example, code 1500 with
            // ocode 2 updates the product_d row where pcode=1500 and ocode=2.
            sbField.AppendFormat(" WHERE {0}={1} and {2} = {3}", DET_TABLE_PK, _dtRow[MAST_TABLE_PK], "ocode", _dtRow["ocode"]);

            sQuery += sbField.ToString();
            // 쿼리 실행
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            return true;
        }
        #endregion
        
        #region public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)

        /// <summary>
        /// 등록
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Query
            StringBuilder sbField = new StringBuilder();
            string sQuery = string.Empty;

            // The column list and the six InsertAppendN calls below must stay in the same order.
            sQuery = String.Format("INSERT INTO {0} ", BASE_TABLE);
            sQuery += "(pcode, ";
            sQuery += "ccode, ";
            sQuery += "returnrate, ";
            sQuery += "data_created, "; // NOW()
            sQuery += "data_creator, ";
            sQuery += "data_updater) ";
            sQuery += "VALUES (";

            // The value is read through DET_TABLE_PK, so the row needs a column named pcode.
            m_db.InsertAppendN(sbField, _dtRow[DET_TABLE_PK]);
            m_db.InsertAppendN(sbField, _dtRow["ccode"]);
            m_db.InsertAppendN(sbField, _dtRow["returnrate"]);
            m_db.InsertAppendN(sbField, "NOW()");
            m_db.InsertAppendN(sbField, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbField, _dtRow["data_updater"]);
                        
            sbField.Append(")");

            sQuery += sbField.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            // The generated nidx is read right after the insert on the same m_db object and stored
            // in the row's key column. This lets the caller update or delete the new record
            // without reloading it.
            int _inserID = m_db.GetLastInsertID();
            _dtRow[KeyField] = _inserID;

            return true;
        }
        #endregion

        #region public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)

        /// <summary>
        /// 수정
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Query
            StringBuilder sbField = new StringBuilder();
            string sQuery = string.Empty;

            // pcode, ccode and returnrate are set from the row, and the record is found by nidx
            // alone.
            sQuery = string.Format("UPDATE {0} SET ", BASE_TABLE);

            // 기본정보
            m_db.UpdateAppendN(sbField, _dtRow, DET_TABLE_PK);
            m_db.UpdateAppendN(sbField, _dtRow, "ccode");
            m_db.UpdateAppendN(sbField, _dtRow, "returnrate");
            m_db.UpdateAppendN(sbField, _dtRow, "data_updater");
            
            // A row whose nidx matches nothing affects zero rows and returns false.
            sbField.AppendFormat(" WHERE {0} = {1}", BASE_TABLE_PK, _dtRow[BASE_TABLE_PK]);

            sQuery += sbField.ToString();
            // 쿼리 실행
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            return true;
        }
        #endregion
        
        #region public bool InsertRow_Batch(DataRow _dtRow, bool _isCheckedValidity = false)

        /// <summary>
        /// 품목 등록
        /// </summary>
        /// <returns></returns>
        public bool InsertRow_Batch(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Query
            StringBuilder sbField = new StringBuilder();
            string sQuery = string.Empty;

            // Builds and runs the same INSERT as InsertRow, and writes back the generated nidx the
            // same way.
            sQuery = String.Format("INSERT INTO {0} ", BASE_TABLE);
            sQuery += "(pcode, ";
            sQuery += "ccode, ";
            sQuery += "returnrate, ";
            sQuery += "data_created, "; // NOW()
            sQuery += "data_creator, ";
            sQuery += "data_updater) ";
            sQuery += "VALUES (";

            m_db.InsertAppendN(sbField, _dtRow[DET_TABLE_PK]);
            m_db.InsertAppendN(sbField, _dtRow["ccode"]);
            m_db.InsertAppendN(sbField, _dtRow["returnrate"]);
            m_db.InsertAppendN(sbField, "NOW()");
            m_db.InsertAppendN(sbField, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbField, _dtRow["data_updater"]);

            sbField.Append(")");

            sQuery += sbField.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            int _inserID = m_db.GetLastInsertID();
            _dtRow[KeyField] = _inserID;

            return true;
        }

        #endregion

        #region public bool UpdateRow_Batch(DataRow _dtRow, bool _isCheckedValidity = false)
        /// <summary>
        /// Issues the same UPDATE as UpdateRow: pcode, ccode, returnrate and data_updater are set
        /// from the row, and the record is matched by nidx.
        /// </summary>
        public bool UpdateRow_Batch(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Query
            StringBuilder sbField = new StringBuilder();
            string sQuery = string.Empty;
                        
            sQuery = string.Format("UPDATE {0} SET ", BASE_TABLE);

            // 기본정보
            m_db.UpdateAppendN(sbField, _dtRow, DET_TABLE_PK);
            m_db.UpdateAppendN(sbField, _dtRow, "ccode");
            m_db.UpdateAppendN(sbField, _dtRow, "returnrate");
            m_db.UpdateAppendN(sbField, _dtRow, "data_updater");
            
            sbField.AppendFormat(" WHERE {0} = {1}", BASE_TABLE_PK, _dtRow[BASE_TABLE_PK]);

            sQuery += sbField.ToString();
            // 쿼리 실행
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            return true;
        }
        #endregion
        
        #region public override bool DeleteRow(string _code, bool _isCheckedValidity = false)

        /// <summary>
        /// 삭제
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            string sQuery = string.Empty;

            long lCode;
            // The code must parse as a long before it is appended unquoted to the WHERE clause.
            // Otherwise false is returned and no message is shown.
            if (!long.TryParse(_code, out lCode))
                return false;

            sQuery = string.Format("DELETE FROM {0}", BASE_TABLE);
            sQuery += " WHERE nidx = " + _code;

            // Deleting zero rows, for example an nidx that was already removed, also returns
            // false.
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
                return false;


            return true;
        }



        #endregion

        #region public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)

        /// <summary>
        /// 저장 시 데이터 점검
        /// </summary>
        /// <returns></returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Accepts every row. The field length checks in this class live in IsValidInput_new,
            // which UpdateRow_Product calls.
            return true;
        }
        #endregion

        #region public override bool IsValidDelete(string _code)

        /// <summary>
        /// 삭제 시 데이터 점검
        /// </summary>
        /// <returns></returns>
        public override bool IsValidDelete(string _code)
        {
            // Accepts every delete request.
            return true;
        }
        #endregion

        #region public override DataRow GetNewRow(DataTable _dtTable)

        /// <summary>
        /// 새로운 Row를 리턴
        /// </summary>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Returns the base row with no extra defaults.
            DataRow NewRow = base.GetNewRow(_dtTable);


            return NewRow;
        }
        #endregion

        

    }
}
