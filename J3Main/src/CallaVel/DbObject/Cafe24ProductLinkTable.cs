/*
 * Stores the links between a product code and its Cafe24 codes in the cafe24_prod_link table, one
 * row per c24_kcode, pcode, cafe24_code and code2. Single-row saves go through InsertRow and
 * UpdateRow. These validate through the base class unless the caller says it already did, then
 * hand off to InsertProduct or UpdateProductTable, which build the SQL text with the Database
 * append helpers. The Mutil_ methods work on whole DataTables: Mutil_Update clears the stored
 * links for the first row's pcode under each c24_kcode in the table, then re-inserts every row
 * through InsertProduct. String values placed straight into WHERE clauses go through EscapeSql
 * first.
 */
using CallaVel.BaseClasses;
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace CallaVel.DbObject
{
    class Cafe24ProductLinkTable : TableBase
    {
        /// <summary>Column names, for callers that build SQL or grids over the links.</summary>
        public const string pcode = "pcode";
        public const string cafe24Code = "cafe24_code";
        public const string code2 = "code2";
        private const string TABLE_NAME = "cafe24_prod_link";
        private const string CODE_FIELD = "pcode";                      // 제품코드
        private const string CODE_FIELD2 = "cafe24_code";               // 제품코드
        private const string CODE_FIELD3 = "code2";                     // 제품코드

        /// <summary>
        /// Constructor
        /// </summary>
        public Cafe24ProductLinkTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true, CODE_FIELD2, true)
        {
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSql(object _value)
        {
            // Doubles backslashes and single quotes so the value can sit inside a single-quoted
            // SQL literal, for example O'Neil becomes O''Neil and a\b becomes a\\b.
            // Convert.ToString turns null and DBNull into an empty string.
            return Convert.ToString(_value).Replace("\\", "\\\\").Replace("'", "''");
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // A caller that has already run IsValidInput passes true to skip a second check.
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                {
                    return false;
                }
            }

            // A row with no value in its key column is refused before any SQL is built.
            if (_dtRow[KeyField] == System.DBNull.Value)
                return false;

            //? 온라인 매칭
            if (!InsertProduct(_dtRow))
            {
                return false;
            }

            return true;
        }

        private bool InsertProduct(DataRow _dtRow)
        {
            bool bReturn = false;
            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            // A row with both pcode and cafe24_code empty counts as a blank line: nothing is
            // written and true is returned, so bulk loops carry on past it. DBNull.ToString()
            // gives an empty string, so null cells count as empty too.
            if (string.IsNullOrEmpty(_dtRow["pcode"].ToString()) &&
                string.IsNullOrEmpty(_dtRow["cafe24_code"].ToString()))
            {
                return true;
            }


            // The column list must stay in the same order as the append calls below, one call per
            // column.
            sSql = "INSERT INTO cafe24_prod_link (c24_kcode, pcode, cafe24_code, code2, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(sb, _dtRow["c24_kcode"]);
            m_db.InsertAppendN(sb, _dtRow["pcode"]);
            m_db.InsertAppendA(sb, _dtRow["cafe24_code"]);
            m_db.InsertAppendA(sb, _dtRow["code2"]);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            // data_creator fills data_updater as well, so a new link starts out last updated by
            // its creator.
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            sb.Append(")");

            sSql += sb.ToString();

            // Success means the statement reported at least one affected row; zero or a negative
            // result gives false.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                bReturn = false;
            }
            else
            {
                bReturn = true;
            }

            return bReturn;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                {
                    return false;
                }
            }
            if (!UpdateProductTable(_dtRow))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 제품관련 테이블 업데이트 처리
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool UpdateProductTable(DataRow _dtRow)
        {
            string sSql;
            StringBuilder sb = new System.Text.StringBuilder();

            sSql = "UPDATE cafe24_prod_link SET ";
            m_db.UpdateAppendA(sb, _dtRow, "pcode");
            m_db.UpdateAppendA(sb, _dtRow, "cafe24_code");
            m_db.UpdateAppendA(sb, _dtRow, "code2");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            m_db.UpdateAppendN(sb, "data_updated", "NOW()");
            sb.AppendFormat(" WHERE c24_kcode={0}", _dtRow["c24_kcode"]);
            // The WHERE clause takes c24_kcode, the key column, the second key column and code2
            // from the same row, quoting and escaping the two text codes. If no stored row
            // matches, ExecuteNonQuery returns zero and the method returns false.
            sb.AppendFormat(" AND {0}={1} AND {2} = '{3}' AND {4} = '{5}'", KeyField, _dtRow[KeyField], KeyField2, EscapeSql(_dtRow[KeyField2]), CODE_FIELD3, EscapeSql(_dtRow[CODE_FIELD3]));

            sSql += sb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 로그가 남기 위해서 미사용
        /// 로그 테이블 중복 증가로 인한 디비서버 부하로 인함
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }



        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }



        /// <summary>
        /// 다량 데이터 추가
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public bool Mutil_Insert(DataTable _dtTable)
        {
            // Rows are inserted in order, and the loop returns false at the first failed insert;
            // rows already written stay in the table.
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow row = _dtTable.Rows[i];
                if (!InsertProduct(row))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 일단 기존데이타 삭제
        /// 추가
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public bool Mutil_Update(DataTable _dtTable)
        {
            // An empty table deletes nothing, so the existing links stay as they are.
            if (_dtTable.Rows.Count == 0)
            {
                return true;
            }
            //? 일단 지우고
            int pcode = GMod.ConvertToInt(_dtTable.Rows[0]["pcode"]);
            // pcode comes from the first row only, so every row is expected to share it. Each
            // distinct c24_kcode then gets one delete. For example, rows with c24_kcode 3, 3 and 5
            // and pcode 10 give deletes for (3, 10) and (5, 10), followed by three inserts.
            var cafeKcodes = _dtTable.AsEnumerable().Select(r => GMod.ConvertToInt(r["c24_kcode"])).Distinct();
            foreach (var cafeKcode in cafeKcodes)
            {
                // Passing an empty cafe24 code drops the code filters in Mutil_Delete, so every
                // link of that c24_kcode and pcode is removed.
                Mutil_Delete(cafeKcode, pcode, "", "");
            }
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow row = _dtTable.Rows[i];

                // A failed insert stops the loop and returns false; the deletes above have already
                // run.
                if (!InsertProduct(row))
                {
                    return false;
                }
            }
            return true;
        }

        //? 벌크 액션 끝나고 테이블 지우기 목적
        public void Mutil_Delete(DataTable _dt)
        {
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                DataRow row = _dt.Rows[i];

                string sSql = string.Empty;
                // Each row deletes only the link matching all four of its columns. The result of
                // ExecuteNonQuery is not checked, so a row with no match is passed over silently.
                sSql = string.Format("DELETE FROM {0} WHERE c24_kcode = {1}", TABLE_NAME, row["c24_kcode"]);
                sSql += string.Format(" AND pcode = {0}", row["pcode"]);
                sSql += string.Format(" AND cafe24_code = '{0}'", EscapeSql(row["cafe24_code"]));
                sSql += string.Format(" AND code2 = '{0}'", EscapeSql(row["code2"]));
                m_db.ExecuteNonQuery(sSql);
            }
        }

        /// <summary>
        /// 특정 행 지우기 - 벌크용
        /// 자사몰코드, pcode, cafe24코드는 필수
        /// </summary>
        public void Mutil_Delete(int _c24_kcode = -1, int _pcode = -1, string _cafe24_code = "", string _code2 = "")
        {
            string sSql = string.Empty;
            sSql = string.Format("DELETE FROM {0} WHERE c24_kcode = {1}", TABLE_NAME, _c24_kcode);
            sSql += string.Format(" AND pcode = {0}", _pcode);
            // The code columns are only matched when a cafe24 code is given; code2 must then equal
            // _code2 exactly as well.
            if (_cafe24_code != string.Empty)
            {
                sSql += string.Format(" AND cafe24_code = '{0}'", EscapeSql(_cafe24_code));
                sSql += string.Format(" AND code2 = '{0}'", EscapeSql(_code2));
            }
            m_db.ExecuteNonQuery(sSql);
        }
    }
}
