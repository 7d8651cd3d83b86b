/*
 * Keeps the detail lines of aslist_d, each found by a master midx and a per-master seq. InsertRow
 * validates the row and asks the base class for the next seq. If the row's master is new, the base
 * class writes the master row first. InsertRow then runs one INSERT and copies the seq back into
 * the row. UpdateRow and DeleteRow find a line by both keys, so a row needs its seq before either
 * is called. Each successful write ends with AcceptChanges, so the DataRow no longer counts as
 * pending.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using MjLib.DB;
using System.Windows;
using MjLib;
using System.Security;

namespace J3Main.DbObject
{
    class ASListDetTable : TableBase
    {
        private const string TABLE_NAME = "aslist_d";
        private const string MAST_CODE = "midx";
        private const string DET_SEQ = "seq";

        /// <summary>
        /// midx is passed as the first key and seq as the second, so KeyField and KeyField2 below
        /// refer to these two columns.
        /// </summary>
        public ASListDetTable(Database _db) : base(_db, TABLE_NAME, MAST_CODE, true, DET_SEQ, true)
        {

        }

        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            // Callers that have already run IsValidInput pass true to skip a second pass. When
            // validation fails, nothing is written.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // Read before the seq is numbered, because both the numbering and the master insert
            // below depend on whether the master is new.
            bool bIsMidInsertedRow = IsMidInsertedRow(_dtRow);

            // --------------------------------------------------
            // 상세내역일련번호(seq) 채번 처리
            int iNewSeq = GetNewDtlSeq(_dtRow, "", "");

            // A seq of zero or less means numbering failed, so the method returns before any row
            // is written, master included.
            if (iNewSeq <= 0)
                return false;

            if (bIsMidInsertedRow)
            {
                // 마스터내역 신규 생성하면
                //  -> 상세내역일련번호 항상 1
                InsertMidRow(iNewSeq, _dtRow, 1);
            }
            // ---------------------------------------------------
            string sSql;
            StringBuilder sbValues = new StringBuilder();

            // The values appended below must follow this column order exactly, one append per
            // column.
            sSql = string.Format("INSERT INTO {0} (midx, seq, cname, ctel, pcode, pname, pnorm, asmemo, cost, remarks, asstat, input_type, data_created, data_creator, data_updater, cust_buy_name) VALUES (", TABLE_NAME);

            m_db.InsertAppendN(sbValues, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(sbValues, iNewSeq);
            m_db.InsertAppendA(sbValues, _dtRow["cname"]);
            m_db.InsertAppendA(sbValues, _dtRow["ctel"]);
            m_db.InsertAppendN(sbValues, _dtRow["pcode"]);
            m_db.InsertAppendA(sbValues, _dtRow["pname"]);
            m_db.InsertAppendA(sbValues, _dtRow["pnorm"]);
            m_db.InsertAppendA(sbValues, _dtRow["asmemo"]);
            m_db.InsertAppendN(sbValues, _dtRow["cost"]);
            m_db.InsertAppendA(sbValues, _dtRow["remarks"]);
            m_db.InsertAppendN(sbValues, _dtRow["asstat"]);
            m_db.InsertAppendN(sbValues, _dtRow["input_type"]);

            // The stored creation time comes from the server clock. The DataRow gets the client
            // clock further down, so the two can differ slightly.
            m_db.InsertAppendN(sbValues, "NOW()");
            m_db.InsertAppendN(sbValues, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValues, _dtRow["data_updater"]);
            m_db.InsertAppendA(sbValues, _dtRow["cust_buy_name"]);

            sbValues.Append(")");

            sSql += sbValues.ToString();

            // Zero affected rows counts as failure. The row keeps its pending state, and no seq is
            // written back to it.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            // Writing the numbered seq back lets later UpdateRow and DeleteRow calls find this
            // line by midx and seq.
            _dtRow[KeyField2] = iNewSeq;

            DateTime curTime = DateTime.Now;
            _dtRow["data_created"] = curTime;
            _dtRow["data_updated"] = curTime;

            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sSql;
            StringBuilder sbValues = new StringBuilder();

            // midx, seq and input_type are not in the SET list, so an edit never moves a line to
            // another master or renumbers it.
            sSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendA(sbValues, _dtRow, "cname");
            m_db.UpdateAppendA(sbValues, _dtRow, "ctel");
            m_db.UpdateAppendN(sbValues, _dtRow, "pcode");
            m_db.UpdateAppendA(sbValues, _dtRow, "pname");
            m_db.UpdateAppendA(sbValues, _dtRow, "pnorm");
            m_db.UpdateAppendA(sbValues, _dtRow, "asmemo");
            m_db.UpdateAppendN(sbValues, _dtRow, "cost");
            m_db.UpdateAppendA(sbValues, _dtRow, "remarks");
            m_db.UpdateAppendN(sbValues, _dtRow, "asstat");
            m_db.UpdateAppendA(sbValues, _dtRow, "cust_buy_name");

            m_db.UpdateAppendN(sbValues, _dtRow, "data_updater");

            // The WHERE uses both keys, so for midx 12 and seq 3 only that single line changes.
            sbValues.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2]);

            sSql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            // Only the local copy gets the new time, because the UPDATE does not list
            // data_updated.
            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq))
                return false;

            // If the delete affects no row, the failure message is shown and false is returned.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The checks run in order and stop at the first failure, so the user sees one message
            // at a time.
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str00081, "pcode", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str01462, "cname", _dtRow, 30))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str01459, "ctel", _dtRow, 20))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str00086, "pname", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str03674, "pnorm", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str14243, "cust_buy_name", _dtRow, 70))
                return false;

            // cost must lie between -999,999,999 and 999,999,999 inclusive.
            if (!IsValidCaseRange(Properties.Resources.Str01461, "cost", _dtRow, -999999999, 999999999))
                return false;

            return true;
        }

        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            // Deletion of a detail line is never refused by this check.
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Passes -1 as the insert position to the overload below, which hands row creation to
            // the base class.
            return GetNewRow(_dtTable, -1);
        }

        public override DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {
            return base.GetNewRow(_dtTable, _insertPos);
        }
    }
}
