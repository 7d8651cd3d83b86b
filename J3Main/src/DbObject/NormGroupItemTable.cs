/*
 * Keeps the ordered items of a norm group in norm_group_item, where ngcode names the group and seq
 * gives the order within it. InsertRow validates the row and gets a new seq from GetNewDtlSeq.
 * When the row is placed between existing items, InsertMidRow first shifts the later seq values
 * up, both in the database and in the row's DataTable. After that the new item is written, and the
 * key it gets from the database is copied back into the row. GetNewRow fills in the login user as
 * creator and updater. GetFillComboBoxdata builds a query that lists one group's items in seq
 * order.
 */
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;

using MjWpfForms;
using MjLib.DB;
using J3Main.Modules;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
    /// <summary>
    /// norm_group_item 테이블 객체
    /// </summary>
    internal class NormGroupItemTable : TableBase
    {
        #region Field Name

        private const string TABLE_NAME = "norm_group_item";

        /// <summary>
        /// The generated key goes first and seq second in the base constructor, so KeyField is code
        /// and KeyField2 is seq in this class.
        /// </summary>
        private const string CODE_FIELD = "code";
        private const string GROUP_CODE_FIELD = "ngcode";
        private const string ORDER_FIELD = "seq";
        #endregion
        /***************************************************************
        * 1. 생성자
        ***************************************************************/
        public NormGroupItemTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true, ORDER_FIELD, true)
        { }

        /***************************************************************
         * 2. 행단위 편집 메소드
         ***************************************************************/
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // A row must belong to a group, and item_name must be present and no longer than 30
            // characters.
            if (!IsValidCaseRequired(Properties.Resources.Str00270, GROUP_CODE_FIELD, _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str14119, "item_name", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str14119, "item_name", _dtRow, 30))
                return false;

            // The code is only required in EDIT mode, because UpdateRow's WHERE clause uses it; a
            // new row gets its code after the INSERT.
            if (_saveMode == SaveMode.EDIT && !IsValidCaseRequired(Properties.Resources.Str00270,CODE_FIELD, _dtRow))
                return false;

            return true;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // This is read before the new seq is taken, so the mid-insert decision is based on the
            // row as it came in.
            bool isMidInsert = IsMidInsertedRow(_dtRow);
            int newOrder = GetNewDtlSeq(_dtRow, GROUP_CODE_FIELD, ORDER_FIELD);
            // Zero or a negative value means no usable position was found, and nothing is written.
            if (newOrder <= 0)
                return false;

            // InsertMidRow's result is not checked here, so the insert goes ahead even when no
            // rows were shifted.
            if (isMidInsert)
                InsertMidRow(newOrder, _dtRow);

            string sql = "INSERT INTO norm_group_item (ngcode, seq, item_name, data_created, data_creator, data_updater) VALUES (";
            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            m_db.InsertAppendN(fieldSql, _dtRow[GROUP_CODE_FIELD]);
            m_db.InsertAppendN(fieldSql, newOrder);
            // The name uses the A append, while the numbers and the NOW() expression use the N
            // append; the order must match the column list above.
            m_db.InsertAppendA(fieldSql, _dtRow["item_name"]);
            m_db.InsertAppendN(fieldSql, "NOW()");
            m_db.InsertAppendN(fieldSql, _dtRow["data_creator"]);
            m_db.InsertAppendN(fieldSql, _dtRow["data_updater"]);
            fieldSql.Append(")");
            sql += fieldSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // The row gets the key the database created, so a later UpdateRow or DeleteRow can
            // find it.
            _dtRow[KeyField] = m_db.GetLastInsertID();
            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sql = "UPDATE norm_group_item SET ";

            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            // Only ngcode, item_name and data_updater are written. The seq is changed only through
            // InsertMidRow.
            m_db.UpdateAppendN(fieldSql, _dtRow, GROUP_CODE_FIELD);
            m_db.UpdateAppendA(fieldSql, _dtRow, "item_name");
            m_db.UpdateAppendN(fieldSql, _dtRow, "data_updater");
            // Zero affected rows makes this return false, the same as a failed statement.
            fieldSql.AppendFormat(" WHERE {0} = {1}", KeyField, _dtRow[KeyField]);

            sql += fieldSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            long code;
            // A code that does not parse as a long is refused, so only a number reaches the WHERE
            // clause.
            if (!long.TryParse(_code, out code))
                return false;

            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            fieldSql.AppendFormat("DELETE FROM {0} ", TABLE_NAME);
            fieldSql.AppendFormat("WHERE {0} = {1}", KeyField, code);
            string sql = fieldSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // The one-argument form uses position -1 so that both overloads set the creator and
            // updater fields.
            return GetNewRow(_dtTable, -1);
        }

        public override DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {
            DataRow dr = base.GetNewRow(_dtTable, _insertPos);
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;
            return dr;
        }

        /***************************************************************
         * 3. 기타 메소드
         ***************************************************************/
        protected bool InsertMidRow(int _insertSeq, DataRow _insertRow, int _increase = 1)
        {
            // Makes room at _insertSeq by moving every item in the same group at or after that seq
            // up by _increase. For example, with seq 1 to 5 and _insertSeq 3, the items at 3, 4
            // and 5 become 4, 5 and 6, and seq 3 is left free.
            string sql;

            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            sql = string.Format("UPDATE {0} SET ", TableName);
            // Writes seq = seq+N as an expression, so the database does the addition row by row.
            m_db.UpdateAppendN(fieldSql, KeyField2, KeyField2 + "+" + _increase.ToString());
            // Assigns data_updated its own current value, so the statement writes that column back
            // unchanged.
            m_db.UpdateAppendN(fieldSql, "data_updated", "data_updated");

            fieldSql.AppendFormat(" WHERE {0}={1} AND {2}>={3}", GROUP_CODE_FIELD, _insertRow[GROUP_CODE_FIELD], KeyField2, _insertSeq);
            // Updating from the highest seq down means each row moves into a value that the
            // previous update has already left.
            fieldSql.AppendFormat(" ORDER BY {0} DESC", KeyField2);

            sql += fieldSql.ToString();

            // When no later rows exist, for example when inserting after the last item, zero rows
            // are affected and this returns false.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            string strFilter = string.Format("{0}>={1}", KeyField2, _insertSeq);
            string strSort = string.Format("{0} DESC", KeyField2);

            // The same shift is done in the in-memory table so that the grid matches the database.
            // The cast assumes the seq column holds int values, and AcceptChanges keeps these
            // shifts from being saved again.
            foreach (DataRow dr in _insertRow.Table.Select(strFilter, strSort))
            {
                dr[KeyField2] = (int)dr[KeyField2] + _increase;
                dr.AcceptChanges();
            }

            return true;
        }

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxdata(int _ngcode)
        {
            // Unlike the group list, this passes a full query, because it has to filter by group
            // and order by seq. Only code and item_name are selected, for the value and display
            // fields.
            string sqlString = string.Empty;
            sqlString += "SELECT code, item_name FROM norm_group_item";
            sqlString += string.Format(" WHERE ngcode = {0}", _ngcode);
            sqlString += " ORDER BY seq";

            FillComboBoxUtil.FillComboBoxData psData =
                    new FillComboBoxUtil.FillComboBoxData
                    {
                        DisplayField = "item_name",
                        ValueField = CODE_FIELD,
                        FullSql = sqlString
                    };
            return psData;
        }
    }
}
