/*
 * Records moves of a single amount for one customer (ccode) from one office (ocode_o) to another
 * (ocode_i) in office_x_customer_move_balance, and keeps office_x_customer_current_balance in
 * step. Which of arrear, recvbl or pt carries the amount is chosen by
 * GetOfficeXCustomerMoveBalanceValueType. Inserting adds the amount to the receiving office and
 * subtracts it from the origin, and deleting reverses that. Updating reads the stored row first,
 * then reverses the old move and applies the new one. All balance changes go through the delta
 * overload of OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance and run only after
 * the move-table statement reports an affected row.
 */
using System;
using System.Data;
using System.Text;
using MjLib.DB;

namespace J3Main.DbObject
{
    internal class OfficeXCustomerMoveBalanceTable : TableBase
    {
        private const string TABLE_NAME = "office_x_customer_move_balance";
        private const string CODE_FIELD = "nidx";

        public OfficeXCustomerMoveBalanceTable(Database _db)
            :base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow newRow = base.GetNewRow(_dtTable);

            // New rows carry -1 in the key and code columns and 0 in all three amounts, so
            // GetOfficeXCustomerMoveBalanceValueType returns an empty string until one amount is
            // set.
            newRow[CODE_FIELD] = -1;
            newRow["dealdate"]   = DateTime.Now;
            newRow["ocode_o"]    = -1;
            newRow["ocode_i"]    = -1;
            newRow["ccode"]      = -1;
            newRow["arrear"]        = 0;
            newRow["recvbl"]        = 0;
            newRow["pt"]         = 0;
            newRow["remarks"]    = "";
            newRow["data_creator"]   = GVar.LoginUser.UserCode;
            newRow["data_updater"]   = GVar.LoginUser.UserCode;

            return newRow;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            int cCode        = GMod.ConvertToInt(_dtRow["ccode"]);
            int originOcode  = GMod.ConvertToInt(_dtRow["ocode_o"]);
            int inputOcode   = GMod.ConvertToInt(_dtRow["ocode_i"]);
            // Only the column named by valType is written; the other two amount columns are left
            // out of the INSERT. Example: a row with arrear 0, recvbl 50 and pt 0 inserts recvbl
            // 50 and moves 50 of cur_recvbl.
            string valType   = this.GetOfficeXCustomerMoveBalanceValueType(_dtRow);
            double value     = GMod.ConvertToDouble(_dtRow[valType]);

            string sql = string.Empty;
            StringBuilder sbFieldInsert = new StringBuilder();

            sql += "INSERT INTO office_x_customer_move_balance (";
            sql += "dealdate, ocode_o, ocode_i, ccode, " + valType + ", remarks, data_created, data_creator, data_updater";
            sql += ") VALUES (";
            // dealdate is formatted as year-month-day text in quotes, so any time part is dropped.
            sql += " '" + string.Format("{0:yyyy-MM-dd}", _dtRow["dealdate"]) + "', ";
            m_db.InsertAppendN(sbFieldInsert, originOcode);
            m_db.InsertAppendN(sbFieldInsert, inputOcode);
            m_db.InsertAppendN(sbFieldInsert, cCode);
            m_db.InsertAppendN(sbFieldInsert, value);
            m_db.InsertAppendA(sbFieldInsert, _dtRow["remarks"]);
            m_db.InsertAppendN(sbFieldInsert, "NOW()");
            m_db.InsertAppendN(sbFieldInsert, GVar.LoginUser.UserCode);
            m_db.InsertAppendN(sbFieldInsert, GVar.LoginUser.UserCode);
            sbFieldInsert.Append(")");

            sql += sbFieldInsert.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }


            // The in-memory row gets the new key from GetLastInsertID and local-clock timestamps,
            // then AcceptChanges marks it unchanged; the stored data_created comes from the NOW()
            // in the statement instead.
            DateTime curTime = DateTime.Now;
            _dtRow[KeyField] = m_db.GetLastInsertID();
            _dtRow["data_created"] = curTime;
            _dtRow["data_updated"] = curTime;
            _dtRow.AcceptChanges();

            // Example: moving arrear 100 for customer 7 from office 2 to office 5 adds 100 to
            // cur_arrear of (7,5) and adds -100 to (7,2). The results of both calls are not
            // checked, so true is returned even if a balance statement affects no row.
            OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, cCode, inputOcode, valType, value);
            OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, cCode, originOcode, valType, value * -1);

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            int code       = GMod.ConvertToInt(_dtRow[KeyField]);
            string valType = this.GetOfficeXCustomerMoveBalanceValueType(_dtRow);
            double value   = GMod.ConvertToDouble(_dtRow[valType]);

            double arrear = 0;
            double recvbl = 0;
            double pt = 0;

            // All three amounts are written, but only the chosen type keeps its value and the
            // other two are set to 0, so after an update the stored move holds at most one
            // non-zero amount.
            switch(valType)
            {
                case "arrear": arrear = value; break;
                case "recvbl": recvbl = value; break;
                case "pt": pt = value; break;
            }

            // The stored row is read before the UPDATE because the reversal below needs the old
            // codes, type and amount, which the UPDATE overwrites.
            DataRow originRow = m_db.GetDataRow(TABLE_NAME, KeyField, code.ToString(), true);

            string sql = string.Empty;
            StringBuilder sbFieldUpdate = new StringBuilder();

            sql = string.Empty;
            sql += "UPDATE office_x_customer_move_balance SET ";
            // dealdate goes in pre-quoted as year-month-day text, as in InsertRow.
            m_db.UpdateAppendN(sbFieldUpdate, "dealdate",  "'" + string.Format("{0:yyyy-MM-dd}", _dtRow["dealdate"]) + "'");
            m_db.UpdateAppendN(sbFieldUpdate, _dtRow, "ocode_o");
            m_db.UpdateAppendN(sbFieldUpdate, _dtRow, "ocode_i");
            m_db.UpdateAppendN(sbFieldUpdate, _dtRow, "ccode");
            m_db.UpdateAppendN(sbFieldUpdate, "arrear", arrear);
            m_db.UpdateAppendN(sbFieldUpdate, "recvbl", recvbl);
            m_db.UpdateAppendN(sbFieldUpdate, "pt", pt);
            
            m_db.UpdateAppendA(sbFieldUpdate, _dtRow, "remarks");
            m_db.UpdateAppendN(sbFieldUpdate, "data_updater", GVar.LoginUser.UserCode);
            sbFieldUpdate.AppendFormat(" WHERE {0}={1}", KeyField, code);
            
            sql += sbFieldUpdate.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            int cCode        = GMod.ConvertToInt(_dtRow["ccode"]);
            int originOcode  = GMod.ConvertToInt(_dtRow["ocode_o"]);
            int inputOcode   = GMod.ConvertToInt(_dtRow["ocode_i"]);

            int originCcode  = GMod.ConvertToInt(originRow["ccode"]);
            int originOriginOcode  = GMod.ConvertToInt(originRow["ocode_o"]);
            int originInputOcode   = GMod.ConvertToInt(originRow["ocode_i"]);
            string originValType   = this.GetOfficeXCustomerMoveBalanceValueType(originRow);
            double originValue     = GMod.ConvertToDouble(originRow[originValType]);
            
            // Each block below reverses the old move and applies the new one. The blocks form one
            // chain, so at most one runs for an edit; the first handles any change besides the amount.
            if (originValType != valType || originCcode != cCode || originOriginOcode != originOcode || originInputOcode != inputOcode)
            {
                // Example: an old move of arrear 100 for customer 7 from office 2 to office 5 is
                // edited to pt 30 over the same offices. cur_arrear of (7,2) gains 100 and
                // cur_arrear of (7,5) loses 100. Then cur_pt of (7,2) loses 30 and cur_pt of (7,5)
                // gains 30.
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, originCcode, originOriginOcode, originValType, originValue);
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, originCcode, originInputOcode, originValType, originValue * -1);

                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, cCode, originOcode, valType, value * -1);
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, cCode, inputOcode, valType, value);
            }

            else if (originValue != value)
            {
                // Only the amount changed, so just the difference moves. Example: old 100 and new
                // 130 give temp 30, which takes 30 more from the origin and adds 30 to the
                // receiving office, the same net result as reversing 100 and applying 130.
                double temp = value - originValue;
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, cCode, originOcode, valType, temp * -1);
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, cCode, inputOcode, valType, temp);
            }

            else if (originCcode != cCode)
            {
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, originCcode, originOriginOcode, valType, originValue);
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, originCcode, originInputOcode, valType, originValue * -1);

                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, cCode, originOcode, valType, value * -1);
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, cCode, inputOcode, valType, value);
            }

            else if (originOriginOcode != originOcode)
            {
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, originCcode, originOriginOcode, valType, originValue);
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, cCode, originOcode, valType, value * -1);
            }

            else if (originInputOcode != inputOcode)
            {
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, originCcode, originInputOcode, valType, originValue * -1);
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, cCode, inputOcode, valType, value);
            }

            // When only dealdate or remarks changed, no balance call is made; the results of the
            // balance calls are not checked.
            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // The row is fetched before the DELETE because its codes and amount are needed to
            // reverse the move once it is gone.
            DataRow originRow = m_db.GetDataRow(TABLE_NAME, KeyField, _code, true);

            string sql = string.Empty;

            sql += "DELETE FROM office_x_customer_move_balance";
            sql += " WHERE " + KeyField + " = " + GMod.ConvertToInt(_code);

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            int originCcode        = GMod.ConvertToInt(originRow["ccode"]);
            int originOriginOcode  = GMod.ConvertToInt(originRow["ocode_o"]);
            int originInputOcode   = GMod.ConvertToInt(originRow["ocode_i"]);
            string originValType   = this.GetOfficeXCustomerMoveBalanceValueType(originRow);
            double originValue     = GMod.ConvertToDouble(originRow[originValType]);

            // Reverses InsertRow: for an arrear move of 100 from office 2 to office 5, office 2
            // gains 100 and office 5 loses 100.
            OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, originCcode, originOriginOcode, originValType, originValue);
            OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(m_db, originCcode, originInputOcode, originValType, originValue * -1);

            return true;
        }

        public string GetOfficeXCustomerMoveBalanceValueType(DataRow _dtRow)
        {
            // Checks arrear, recvbl and pt in that order and returns the name of the first whose
            // text is not exactly "0", or an empty string when all three are "0". Because the test
            // is on text, a DBNull value, whose text is empty, also counts as set.
            string valType = string.Empty;

            if (_dtRow["arrear"].ToString() != "0")
            {
                valType = "arrear";
            }
            else if (_dtRow["recvbl"].ToString() != "0")
            {
                valType = "recvbl";
            }
            else if (_dtRow["pt"].ToString() != "0")
            {
                valType = "pt";
            }

            return valType;
        }
    }
}
