/*
 * Reads and writes rows of the bank table. InsertRow and UpdateRow first run the TableBase checks
 * unless the caller says it already did. Each then builds one SQL statement through the Database
 * append helpers and reports success only when at least one row was affected. DeleteRow removes a
 * row by key and shows a message box on failure. The static GetName and GetFillComboBoxData let
 * other classes read bank aliases without an instance. EscapeSqlString protects the two statements
 * that put a code inside a quoted literal.
 */
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.Modules;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject {
    /// <summary>
    /// bank 관련 정보를 다루는 클래스
    /// </summary>
    internal class BankTable : TableBase {

        #region 생성자
        public const Int32 CODE_MIN = 1;
        public const Int32 CODE_MAX = 9999;

        public const string TABLE_NAME = "bank";
        public const string CODE_FIELD = "code";

        /// <summary>
        /// CODE_FIELD is passed to the base as the key field, so the base class's KeyField and the
        /// code column refer to the same column here.
        /// </summary>
        public BankTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true) { }
        #endregion

        #region 추상 메소드 구현
        /// <summary>
        /// 행 추가 후 결과를 확인하는 메소드
        /// </summary>
        /// <param name="_dtRow">저장할 row</param>
        /// <param name="_isCheckedValidity">True일 경우 IsValidInput()를 하지 않습니다.</param>
        /// <returns>저장 완료 결과 여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false) {
            // Validation runs unless the caller passes true; a failed check returns false before
            // any SQL is built.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            string sSql = string.Empty;
            var subSb = new StringBuilder();

            // hidden and remarks are not taken from the row, so a new bank always starts visible
            // (hidden = 0) with an empty remark; UpdateRow is the only way to set them.
            sSql = $"INSERT INTO {TABLE_NAME} (code, name, bankalias, hidden, remarks) VALUES (";
            m_db.InsertAppendA(subSb, _dtRow[CODE_FIELD]);
            m_db.InsertAppendA(subSb, _dtRow["name"]);
            m_db.InsertAppendA(subSb, _dtRow["bankalias"]);
            m_db.InsertAppendN(subSb, 0);
            m_db.InsertAppendA(subSb, "");
            subSb.Append(")");
            sSql += subSb.ToString();

            // Zero affected rows counts as failure, so the key column below is only filled after a
            // real insert.
            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;
            // Copies the entered code into the key column so the grid row carries the key it was
            // saved under.
            _dtRow[KeyField] = _dtRow[CODE_FIELD];      //그리드에 
            return true;
        }

        /// <summary>
        /// 행 수정 후 결과를 확인하는 메소드
        /// </summary>
        /// <param name="_dtRow">저장할 row</param>
        /// <param name="_isCheckedValidity">True일 경우 IsValidInput()를 하지 않습니다.</param>
        /// <returns>저장 완료 결과 여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            string sSql = string.Empty;
            var subSb = new StringBuilder();

            sSql = $"UPDATE {TABLE_NAME} SET ";
            m_db.UpdateAppendA(subSb, _dtRow, "name");
            m_db.UpdateAppendA(subSb, _dtRow, "bankalias");
            m_db.UpdateAppendN(subSb, _dtRow, "hidden");
            m_db.UpdateAppendA(subSb, _dtRow, "remarks");
            // The WHERE clause matches on the row's current code, escaped because it sits inside
            // quotes. Code is not in the SET list, so an edit can never change a bank's code.
            subSb.AppendFormat(" WHERE {0} = '{1}'", CODE_FIELD, EscapeSqlString(Convert.ToString(_dtRow[CODE_FIELD])));
            sSql += subSb.ToString();
            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;

            return true;
        }

        /// <summary>
        /// Deletes by key. A count of zero, for example when the code no longer exists, shows
        /// MSG_DEL_FAIL and returns false.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0) {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }
        #endregion

        #region 일반 조회 메소드
        /// <summary>
        /// Returns bankalias rather than name for the code. BankbookTable builds account customer
        /// names and display strings from this value.
        /// </summary>
        public static string GetName(string _code, Database _db) {
            string sSql = $"select bankalias from {TABLE_NAME} where code = '{EscapeSqlString(_code)}'";
            return _db.ExecuteScalar(sSql, false);
        }

        /// <summary>
        /// Example: O'Neil becomes O''Neil and one backslash becomes two, so the value cannot close
        /// its surrounding quotes.
        /// </summary>
        private static string EscapeSqlString(string _value) {
            return (_value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        #region 추가된 조회 메소드
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData() {
            return new FillComboBoxUtil.FillComboBoxData { TableName = TABLE_NAME, ValueField = CODE_FIELD, DisplayField = "bankalias", SqlOrderBy = CODE_FIELD };
        }
        #endregion
    }
}
