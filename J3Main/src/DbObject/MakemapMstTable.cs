using MjLib.DB;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
    /// <summary>
    /// 생산도면(makemap_m)
    /// </summary>
    internal class MakemapMstTable : TableBase
    {
        private const string TABLE_NAME = "makemap_m";
        private const string CODE_FIELD = "code";

        public MakemapMstTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
                if (this.IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                    return false;

            // 쿼리 작성 및 실행
            string q;
            StringBuilder d = new StringBuilder();

            // The values must follow this column list; pic is appended with the A helper, the same
            // as name and remarks.
            q = @"INSERT INTO makemap_m (makemap_cate_code, name, pic, remarks, data_created, data_creator, data_updater ) VALUES (";

            m_db.InsertAppendN(d, _dtRow["makemap_cate_code"]);
            m_db.InsertAppendA(d, _dtRow["name"]);
            m_db.InsertAppendA(d, _dtRow["pic"]);
            m_db.InsertAppendA(d, _dtRow["remarks"]);
            m_db.InsertAppendN(d, "NOW()");
            m_db.InsertAppendN(d, _dtRow["data_creator"]);
            m_db.InsertAppendN(d, _dtRow["data_updater"]);

            d.Append(")");

            q += d.ToString();

            if (m_db.ExecuteNonQuery(q) <= 0)
                return false;

            // 자동 생성된 숫자 키 반환
            int key = m_db.GetLastInsertID();
            // Only the new code is written back. No timestamps are set and AcceptChanges is not
            // called, so the row keeps its current RowState.
            _dtRow[KeyField] = key;

            return true;
        }

        /// <summary>
        /// Every editable column plus data_updater is written on each call. This statement does not
        /// touch data_updated, and the row is not marked unchanged afterwards.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
                if (this.IsValidInput(SaveMode.EDIT, _dtRow) == false)
                    return false;

            // 쿼리 작성 및 실행
            string q;
            StringBuilder d = new StringBuilder();

            q = "UPDATE makemap_m SET ";

            m_db.UpdateAppendN(d, _dtRow, "makemap_cate_code");
            m_db.UpdateAppendA(d, _dtRow, "name");
            m_db.UpdateAppendA(d, _dtRow, "pic");
            m_db.UpdateAppendA(d, _dtRow, "remarks");
            m_db.UpdateAppendN(d, _dtRow, "data_updater");

            // Only the row with the current code is targeted; if no row is affected, the method
            // returns false.
            d.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            q += d.ToString();

            if (m_db.ExecuteNonQuery(q) <= 0)
                return false;

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
                if (this.IsValidDelete(_code) == false)
                    return false;

            // If the delete removes no row, the failure message is shown and the method returns
            // false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
                return false;

            // name and pic are required, and name and remarks are capped at 100 characters. The
            // save mode is passed to IsValidCaseUniq so the name uniqueness check can tell an add
            // from an edit.
            if (IsValidCaseRequired(J3Main.Properties.Resources.Str08128, "name", _dtRow) == false)
                return false;

            if (IsValidCaseRequired(J3Main.Properties.Resources.Str08133, "pic", _dtRow) == false)
                return false;
            
            if (IsValidCaseMaxLength(J3Main.Properties.Resources.Str08128, "name", _dtRow, 100) == false)
                return false;

            if (IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "remarks", _dtRow, 100) == false)
                return false;

            if (IsValidCaseUniq(J3Main.Properties.Resources.Str08128, "name", _dtRow, true, true, _saveMode) == false)
                return false;

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (base.IsValidDelete(_code) == false)
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
    }
}
