/*
 * Saves stock move plan rows held in DataRow objects to the stock_move_plan table by building SQL
 * text by hand, keyed on the numeric nidx column. InsertRow and UpdateRow write the same column
 * set. Both add four extra columns only when GVar.ConfigDB.AddonWms is on, checking the flag once
 * for column names and again for values. After a successful insert, the new key and timestamps are
 * copied back into the DataRow and its changes are accepted.
 */
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace J3Main.DbObject
{
    /// <summary>
    /// 재고 이동 계획 테이블
    /// </summary>
    class StockMovePlanTable : TableBase
    {
        private const string TABLE_NAME = "stock_move_plan";
        /// <summary>
        /// Key column that the DELETE and UPDATE statements match on.
        /// </summary>
        private const string CODE_FIELD = "nidx";

        public StockMovePlanTable(MjLib.DB.Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Only numeric codes reach the database: "42" yields DELETE FROM stock_move_plan WHERE
        /// nidx = 42, while "abc" returns false with no query. A code that matches no row also
        /// returns false, since no rows were affected.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            long nCode;
            if (!long.TryParse(_code, out nCode))
                return false;

            string strSQL = string.Empty;
            strSQL += " DELETE FROM " + TABLE_NAME + " WHERE " + CODE_FIELD + " = " + nCode;

            if (m_db.ExecuteNonQuery(strSQL) <= 0)
                return false;

            return true;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            StringBuilder sb = new StringBuilder();
            string strSQL = string.Empty;

            // The column order here must match the order of the values appended below; ismoved is
            // always inserted as 0 and data_created as NOW().
            strSQL = string.Format("INSERT INTO {0}(dealdate, ocode_o, ocode_i, scode_o, scode_i, pcode, qty_box, qty_bowl, qty_ea, qty, price, remarks, ismoved, data_created, data_creator, data_updater", TABLE_NAME);
            if (GVar.ConfigDB.AddonWms)
            {
                strSQL += ", rcode_o, rcode_i";
                strSQL += ", rccode_o, rccode_i";
            }

            strSQL += ") VALUES (";
            // dealdate is written inline as a quoted yyyy-MM-dd string, and its trailing comma
            // lets the builder's values follow it.
            strSQL += " '" + string.Format("{0:yyyy-MM-dd}", _dtRow["dealdate"]) + "', ";

            m_db.InsertAppendN(sb, _dtRow["ocode_o"]);
            m_db.InsertAppendN(sb, _dtRow["ocode_i"]);
            m_db.InsertAppendN(sb, _dtRow["scode_o"]);
            m_db.InsertAppendN(sb, _dtRow["scode_i"]);
            m_db.InsertAppendN(sb, _dtRow["pcode"]);
            m_db.InsertAppendN(sb, _dtRow["qty_box"]);
            m_db.InsertAppendN(sb, _dtRow["qty_bowl"]);
            m_db.InsertAppendN(sb, _dtRow["qty_ea"]);
            m_db.InsertAppendN(sb, _dtRow["qty"]);
            m_db.InsertAppendN(sb, _dtRow["price"]);
            m_db.InsertAppendA(sb, _dtRow["remarks"]);
            m_db.InsertAppendA(sb, 0);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);

            // Checked again so that the four extra values line up with the four extra column names
            // added above.
            if( GVar.ConfigDB.AddonWms)
            {
                m_db.InsertAppendN(sb, _dtRow["rcode_o"]);
                m_db.InsertAppendN(sb, _dtRow["rcode_i"]);
                m_db.InsertAppendN(sb, _dtRow["rccode_o"]);
                m_db.InsertAppendN(sb, _dtRow["rccode_i"]);
            }

            sb.Append(")");

            strSQL += sb.ToString();

            if (m_db.ExecuteNonQuery(strSQL) <= 0)
                return false;

            // Insert된 ID값을 받아온다
            int n_ID = GVar.Db.GetLastInsertID();
            // Stores the new key in the row so that later updates and deletes can find it.
            _dtRow[KeyField] = n_ID;

            // These timestamps come from the client clock, so they may differ slightly from the
            // NOW() value stored in the database.
            DateTime dt = DateTime.Now;

            _dtRow["data_created"] = dt;
            _dtRow["data_updated"] = dt;

            // Marks the row unchanged so the DataTable no longer treats it as a pending insert.
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            StringBuilder sb = new StringBuilder();
            string strSQL = string.Empty;

            strSQL = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendN(sb, "dealdate", "'" + string.Format("{0:yyyy-MM-dd}", _dtRow["dealdate"]) + "'");
            m_db.UpdateAppendN(sb, "ocode_o", _dtRow["ocode_o"]);
            m_db.UpdateAppendN(sb, "ocode_i", _dtRow["ocode_i"]);
            m_db.UpdateAppendN(sb, "scode_o", _dtRow["scode_o"]);
            m_db.UpdateAppendN(sb, "scode_i", _dtRow["scode_i"]);
            m_db.UpdateAppendN(sb, "pcode", _dtRow["pcode"]);
            m_db.UpdateAppendN(sb, "qty_box", _dtRow["qty_box"]);
            m_db.UpdateAppendN(sb, "qty_bowl", _dtRow["qty_bowl"]);
            m_db.UpdateAppendN(sb, "qty_ea", _dtRow["qty_ea"]);
            m_db.UpdateAppendN(sb, "qty", _dtRow["qty"]);
            m_db.UpdateAppendN(sb, "price", _dtRow["price"]);
            // Backslashes and single quotes are doubled, so a'b is written as 'a''b'; a null or
            // DBNull value becomes ''.
            m_db.UpdateAppendN(sb, "remarks", "'" + _dtRow["remarks"]?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'");
            m_db.UpdateAppendN(sb, "data_updater", _dtRow["data_updater"]);

            if( GVar.ConfigDB.AddonWms)
            {
                m_db.UpdateAppendN(sb, "rcode_o", _dtRow["rcode_o"]);
                m_db.UpdateAppendN(sb, "rcode_i", _dtRow["rcode_i"]);
                m_db.UpdateAppendN(sb, "rccode_o", _dtRow["rccode_o"]);
                m_db.UpdateAppendN(sb, "rccode_i", _dtRow["rccode_i"]);
            }

            // Matches on the row's nidx value; every listed column is rewritten, not only those
            // that changed.
            sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[CODE_FIELD]);

            strSQL += sb.ToString();

            m_db.ExecuteNonQuery(strSQL);

            // The statement above does not set data_updated, so the row gets this client-side
            // time.
            _dtRow["data_updated"] = DateTime.Now;

            return true;
        }
    }
}
