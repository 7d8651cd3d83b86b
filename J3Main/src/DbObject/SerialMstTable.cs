/*
 * Writes master rows of serial_m_new, whose midx key the database assigns. InsertRow sends the
 * serial columns, then reads the generated id back into the row and accepts changes. UpdateRow
 * rewrites only ocode, scode and out_yn for that midx, and DeleteRow removes a single midx.
 */
using MjLib.DB;
using System.Windows;
using System.Data;
using System.Text;

namespace J3Main.DbObject
{
    internal class SerialMstTable : TableBase
    {
        private const string TABLE_NAME = "serial_m_new";
        private const string CODE_FIELD1 = "midx";

        public SerialMstTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, pKeyAutoInc: true)
        {

        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            string sqlQuery;
            StringBuilder sbColumns = new StringBuilder();
            // midx is left out so the database generates it; serialno is the only text column and
            // goes through InsertAppendA.
            sqlQuery = "INSERT INTO serial_m_new (serialno, pcode, ocode, scode, serialseq, out_yn) VALUES (";
            m_db.InsertAppendA(sbColumns, _dtRow["serialno"]);
            m_db.InsertAppendN(sbColumns, _dtRow["pcode"]);
            m_db.InsertAppendN(sbColumns, _dtRow["ocode"]);
            m_db.InsertAppendN(sbColumns, _dtRow["scode"]);
            m_db.InsertAppendN(sbColumns, _dtRow["serialseq"]);
            m_db.InsertAppendN(sbColumns, _dtRow["out_yn"]);
            sbColumns.Append(")");

            sqlQuery += sbColumns.ToString();
            if (m_db.ExecuteNonQuery(sqlQuery) <= 0) return false;

            // Read right after the insert on the same Database object, to get the id just
            // generated.
            int iLastID = m_db.GetLastInsertID();
            _dtRow[KeyField] = iLastID;
            // Marks the row unchanged so the newly written key is not seen as a pending edit.
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;


            string sqlQuery;
            StringBuilder sbColumns = new StringBuilder();

            sqlQuery = "UPDATE serial_m_new SET ";
            // serialno, pcode and serialseq are never changed by an update.
            m_db.UpdateAppendN(sbColumns, _dtRow, "ocode");
            m_db.UpdateAppendN(sbColumns, _dtRow, "scode");
            m_db.UpdateAppendN(sbColumns, _dtRow, "out_yn");
            sbColumns.AppendFormat(" WHERE {0}={1}", CODE_FIELD1, _dtRow[CODE_FIELD1]);

            sqlQuery += sbColumns.ToString();
            if (m_db.ExecuteNonQuery(sqlQuery) <= 0) return false;
            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;
            // When no row is deleted, the failure message is shown and false is returned.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code)) return false;
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
    }
}
