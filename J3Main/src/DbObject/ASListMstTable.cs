/*
 * Keeps the master records of aslist_m, whose midx key the database assigns on insert. InsertRow
 * writes the header columns and reads the last insert id back into the row, so detail lines can
 * attach to it. UpdateField writes one column at a time, together with data_updater.
 * DeleteEmptyMaster removes a master only when no aslist_d line still points at it, so it fits
 * after detail lines have been deleted.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using MjLib.DB;
using System.Windows;
using MjLib;

namespace J3Main.DbObject
{
    class ASListMstTable : TableBase
    {
        private const string TABLE_NAME = "aslist_m";
        private const string TABLE_DET_NAME = "aslist_d";
        private const string CODE_FIELD = "midx";

        public ASListMstTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {

        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            string sSql;
            StringBuilder sbValues = new StringBuilder();

            // midx is left out of the column list because the database generates it;
            // GetLastInsertID below recovers it.
            sSql = string.Format("INSERT INTO {0} (dealdate, plandate, ccode, ocode, charge_code, input_type, remarks, data_created, data_creator, data_updater) VALUES (", TABLE_NAME);

            m_db.InsertAppendD(sbValues, _dtRow["dealdate"]);
            m_db.InsertAppendD(sbValues, _dtRow["plandate"]);
            m_db.InsertAppendN(sbValues, _dtRow["ccode"]);
            m_db.InsertAppendN(sbValues, _dtRow["ocode"]);
            m_db.InsertAppendN(sbValues, _dtRow["charge_code"]);
            m_db.InsertAppendN(sbValues, _dtRow["input_type"]);
            m_db.InsertAppendA(sbValues, _dtRow["remarks"]);
            m_db.InsertAppendN(sbValues, "NOW()");
            m_db.InsertAppendN(sbValues, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValues, _dtRow["data_updater"]);

            sbValues.Append(")");

            sSql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            // Read right after the INSERT succeeds, so the value refers to this row's generated
            // midx.
            int iNewCode = m_db.GetLastInsertID();

            _dtRow[KeyField] = iNewCode;

            DateTime curTime = DateTime.Now;
            _dtRow["data_created"] = curTime;
            _dtRow["data_updated"] = curTime;

            _dtRow.AcceptChanges();

            return true;
        }

        public bool UpdateField(DataRow _dtRow, string _fieldName, bool _isCheckedValidity = false)
        {
            // The whole row is validated even though only one field is written, so an invalid
            // unrelated field blocks the update.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;
            
            string sSql;
            StringBuilder sbValues = new StringBuilder();

            sSql = string.Format("UPDATE {0} SET ", TABLE_NAME);


            // The field name picks the value helper. For example, "plandate" goes through the date
            // helper, while "remarks" falls to the default.
            switch (_fieldName)
            {
                    
                case "dealdate":
                case "plandate":
                    m_db.UpdateAppendD(sbValues, _dtRow, _fieldName);
                    break;

                // For charge_code and ccode nothing is appended, so only data_updater is written
                // and these two columns keep their stored values.
                case "charge_code":
                case "ccode":
                    break;

                case "data_updated":
                    // data_updated takes the server time here rather than a value from the row.
                    m_db.UpdateAppendN(sbValues, _fieldName, "NOW()");
                    break;

                default:
                    m_db.UpdateAppendA(sbValues, _dtRow, _fieldName);
                    break;
            }


            m_db.UpdateAppendN(sbValues, _dtRow, "data_updater");

            sbValues.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sSql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            // When the server has just set data_updated, the local copy is left alone. Otherwise
            // it gets the client time.
            if (_fieldName != "data_updated")
            {
                _dtRow["data_updated"] = DateTime.Now;
            }
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            // If no row is deleted, the failure message is shown and false is returned.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
                

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // dealdate, plandate and ccode must be present, and remarks may hold at most 100
            // characters.
            if (!IsValidCaseRequired(Properties.Resources.Str01475, "dealdate", _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str01474, "plandate", _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str00705, "ccode", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str00482, "remarks", _dtRow, 100))
                return false;

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow _dtRow = base.GetNewRow(_dtTable);

            return _dtRow;
        }
        public  void DeleteEmptyMaster(int _midx)
        {
            string sSql;
            // NOT EXISTS keeps this from deleting anything while any aslist_d line with the same
            // midx remains. For example, midx 7 with two detail lines stays, and it is removed
            // only once both lines are gone. The affected-row count is not checked.
            sSql = string.Format(@"DELETE a FROM {0} AS a WHERE a.midx = {1} AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)", TABLE_NAME, _midx, TABLE_DET_NAME);

            m_db.ExecuteNonQuery(sSql);


        }
    }
}
