/*
 * Maintains code_dictionary, a lookup table keyed by the pair cate_code and code. InsertRow
 * validates the row, obtains the next code within its category and inserts it. UpdateRow and
 * DeleteRow address one entry by both keys. The static GetNameOrCode translates between a code and
 * its name within one category and needs no table instance.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using MjLib.DB;
using J3Main;

#pragma warning disable CS0108
#pragma warning disable CS0162
#pragma warning disable CS0219
#pragma warning disable CS1998
#pragma warning disable CS0414

namespace J3Main.DbObject
{
    class CodeDciotionaryTable : TableBase
    {
        public const int CODE_MIN = 1;
        public const int CODE_MAX = 9999;


        #region __ 변수
        public const String TABLE_NAME = "code_dictionary";
        public const String CATE_CODE_FIELD = "cate_code";
        public const String CODE_FIELD = "code";

        /// <summary>
        /// Registers cate_code as the first key and code as the second, which DeleteRow reads back
        /// as KeyField and KeyField2.
        /// </summary>
        public CodeDciotionaryTable(Database _db) : base(_db, TABLE_NAME, CATE_CODE_FIELD, true, CODE_FIELD, true)
        {

        }

        #endregion

        #region ◈ Public 입력/수정/삭제/체크 함수

        /// <summary>
        /// Validation is skipped when the caller passes _isCheckedValidity as true. The code column
        /// is overwritten before the insert, so any code already in the row is ignored.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, Boolean _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            string qry = string.Empty;
            StringBuilder sbValues = new StringBuilder();

            // Asks GVar.Db, not m_db, for the next sequence value of code, limited to rows with
            // the same cate_code, and stores it in the row as text.
            _dtRow[CODE_FIELD] = GVar.Db.GetNextSeq(TABLE_NAME, CODE_FIELD, "cate_code = " + _dtRow[CATE_CODE_FIELD], -1).ToString();

            qry = string.Format("INSERT INTO {0} (cate_code, code, name, remarks) VALUES (", TABLE_NAME);

            m_db.InsertAppendA(sbValues, _dtRow[CATE_CODE_FIELD]);
            m_db.InsertAppendA(sbValues, _dtRow[CODE_FIELD]);
            m_db.InsertAppendA(sbValues, _dtRow["name"]);
            // remarks is always inserted as an empty string, whatever the row holds; UpdateRow can
            // set it afterwards.
            m_db.InsertAppendA(sbValues, "");

            sbValues.Append(")");

            qry += sbValues.ToString();

            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }

            // Copies the generated code into the row's second key field once the insert has
            // succeeded.
            _dtRow[this.KeyField2] = _dtRow[CODE_FIELD];

            return true;
        }

        /// <summary>
        /// Writes name, remarks and hidden for the entry matching both keys; the key values
        /// themselves are never changed here.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, Boolean _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string qry = string.Empty;
            StringBuilder sbValues = new StringBuilder();

            qry = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendA(sbValues, _dtRow, "name");
            m_db.UpdateAppendA(sbValues, _dtRow, "remarks");
            m_db.UpdateAppendN(sbValues, _dtRow, "hidden");

            // Both key values are written unquoted.
            sbValues.AppendFormat(" WHERE {0} = {1} AND {2} = {3}", CATE_CODE_FIELD, _dtRow[CATE_CODE_FIELD], CODE_FIELD, _dtRow[CODE_FIELD]);

            qry += sbValues.ToString();

            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// When no row was removed, shows the delete-failure message box itself before returning
        /// false.
        /// </summary>
        public override bool DeleteRow(string _catecode, string _code, Boolean _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidDelete(_catecode, _code))
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(TableName, KeyField, _catecode, KeyField2, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }



        #endregion

        #region ◈ 고정값/코드/명칭 데이타 연동 함수

        /// <summary>
        /// 코드가 기준이면 명칭을 반환, 명칭이 기준이면 코드를 반환
        /// </summary>
        public static string GetNameOrCode(Database _db, int _catecode, string _code, bool _isName = false, bool _isHiddenExt = false)
        {
            string qry = string.Empty;

            // A null _code is searched as an empty string, quoted after AddSlashes, while
            // cate_code is numeric and unquoted.
            if (!_isName)
            {
                qry = string.Format("SELECT name FROM {0} WHERE cate_code = {1} AND code = '{2}'", TABLE_NAME, _catecode, _db.AddSlashes(_code ?? string.Empty));
            }
            else
            {
                qry = string.Format("SELECT code FROM {0} WHERE cate_code = {1} AND name = '{2}'", TABLE_NAME, _catecode, _db.AddSlashes(_code ?? string.Empty));
            }

            // Adds hidden = 0 so that hidden entries give no result.
            if (_isHiddenExt)
            {
                qry += " AND  hidden = 0 ";
            }

            return _db.ExecuteScalar(qry, false);
        }
        #endregion
    }
}
