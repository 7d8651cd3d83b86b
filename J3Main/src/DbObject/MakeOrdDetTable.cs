/*
 * Writes production-order detail rows (makeord_d) one at a time from a DataRow. Each INSERT or
 * UPDATE is built as SQL text through the m_db append helpers, and the new seq and timestamps are
 * copied back into the row only after the statement succeeds. Rows are keyed by midx plus seq.
 * When the caller leaves the bundle number empty, it is generated from the parent makeord_m row.
 * Deleting a detail removes its makeord_w rows, then the detail itself, and then passes every
 * makerequest_sd row that points at that midx and seq to MakeRequestDetTable for cancellation.
 */
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
    /// <summary>
    /// The base is given midx as the master key and seq as the second key, so KeyField and
    /// KeyField2 below resolve to those two columns.
    /// </summary>
    internal class MakeOrdDetTable : TableBase
    {
        public const string MST_TABLE_NAME = "makeord_m";
        public const string TABLE_NAME = "makeord_d";
        public const string TABLE_DET_NAME = "makeord_w";
        private const string MAST_CODE = "midx";
        private const string DET_SEQ = "seq";
        private BomMode m_BomMode;

        public MakeOrdDetTable(Database _db, BomMode _bomMode)
            : base(_db, TABLE_NAME, MAST_CODE, true, DET_SEQ, true)
        {
            m_BomMode = _bomMode;
        }

        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime= false)
        {
            // Validation is skipped only when the caller says it has already run; a failed check
            // returns false before any seq is taken or any SQL runs.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // The IsMidInsertedRow result is taken before the new seq is fetched; when it is true,
            // InsertMidRow is called with that seq before this row's own INSERT.
            bool isMidInsertedRow = this.IsMidInsertedRow(_dtRow);

            int newSeq = base.GetNewDtlSeq(_dtRow, "", "");
            // A seq of zero or less aborts the insert with nothing written.
            if (newSeq <= 0)
                return false;

            if (isMidInsertedRow)
                base.InsertMidRow(newSeq, _dtRow, 1);


            string q;
            StringBuilder d = new StringBuilder();

            // Only an empty bundlenum is replaced. If the parent row is missing or the query
            // fails, GetBundleNumNext returns an empty string and the value stays empty.
            if (_dtRow["bundlenum"].ToString() == "")
                _dtRow["bundlenum"] = this.GetBundleNumNext(_dtRow);

            // When AddonBritetiaCST is false the column list also holds bomtype_seq, bundlenum and
            // maketype. The appends below must follow the same order under the same condition, or
            // columns and values fall out of step.
            if (GVar.ConfigDB.AddonBritetiaCST == false)
                q = string.Format(@"INSERT INTO {0} ( midx, seq, scode, pcode, qty, makeqty, remarks, mft_code, ord_ccode, bomtype, bomtype_seq, bundlenum, maketype" +
                    ",data_created, data_creator,data_updater) VALUES (", TABLE_NAME);
            else
                q = string.Format(@"INSERT INTO {0} ( midx, seq, scode, pcode, qty, makeqty, remarks, mft_code, ord_ccode, bomtype" +
                    ",data_created, data_creator,data_updater) VALUES (", TABLE_NAME);

            m_db.InsertAppendN(d, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(d, newSeq);
            m_db.InsertAppendN(d, _dtRow["scode"]);
            m_db.InsertAppendN(d, _dtRow["pcode"]);
            m_db.InsertAppendN(d, _dtRow["qty"]);
            m_db.InsertAppendN(d, _dtRow["makeqty"]);
            m_db.InsertAppendA(d, _dtRow["remarks"]);
            m_db.InsertAppendN(d, _dtRow["mft_code"]);
            m_db.InsertAppendN(d, _dtRow["ord_ccode"]);
            m_db.InsertAppendN(d, _dtRow["bomtype"]);

            if (GVar.ConfigDB.AddonBritetiaCST == false)
            {
                m_db.InsertAppendN(d, _dtRow["bomtype_seq"]);
                m_db.InsertAppendA(d, _dtRow["bundlenum"]);
                m_db.InsertAppendN(d, _dtRow["maketype"]);
            }

            m_db.InsertAppendN(d, "NOW()");
            m_db.InsertAppendN(d, _dtRow["data_creator"]);
            m_db.InsertAppendN(d, _dtRow["data_updater"]);
            d.Append(")");

            q += d.ToString();


            // If zero or fewer rows are affected, the DataRow is left without its seq or
            // timestamps.
            if (m_db.ExecuteNonQuery(q) <= 0)
                return false;

            // The new seq is stored in KeyField2 only after success, and AcceptChanges then marks
            // the row unchanged, holding both keys that UpdateRow and DeleteRow use.
            _dtRow[KeyField2] = newSeq;
            DateTime Now = DateTime.Now;
            _dtRow["data_created"] = Now;
            _dtRow["data_updated"] = Now;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string q;
            StringBuilder d = new StringBuilder();

            q = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendN(d, _dtRow, "pcode");
            m_db.UpdateAppendN(d, _dtRow, "scode");
            m_db.UpdateAppendN(d, _dtRow, "qty");
            m_db.UpdateAppendN(d, _dtRow, "makeqty");
            m_db.UpdateAppendA(d, _dtRow, "remarks");
            m_db.UpdateAppendN(d, _dtRow, "mft_code");
            if (GVar.ConfigDB.AddonBritetiaCST == false)
                m_db.UpdateAppendN(d, _dtRow, "line_code");

            m_db.UpdateAppendN(d, _dtRow, "ord_ccode");
            m_db.UpdateAppendN(d, _dtRow, "bomtype");
            m_db.UpdateAppendN(d, _dtRow, "bomtype_seq");
            m_db.UpdateAppendA(d, _dtRow, "bundlenum");
            m_db.UpdateAppendN(d, _dtRow, "maketype");
            m_db.UpdateAppendN(d, _dtRow, "data_updater");
            // Both keys are matched, so only the one detail row is targeted; if no row is
            // affected, the method returns false.
            d.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2]);

            q += d.ToString();


            if (m_db.ExecuteNonQuery(q) <= 0)
                return false;

            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();
            return true;
        }

        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
                if (this.IsValidDelete(_mastCode, _detSeq) == false)
                    return false;

            // The makeord_w rows with the same midx and seq are removed first and their count is
            // not checked, so a detail with none still goes ahead. They stay deleted even if the
            // detail delete below fails.
            m_db.ExecuteDeleteN(TABLE_DET_NAME, KeyField, _mastCode, KeyField2, _detSeq);

            // If the detail delete fails, the failure message is shown and the linked request
            // cancellation is skipped.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            // 생산계획 및 생산계획 요청 생산지시 취소 처리
            this.DelMakePlanOrderCanCle(_mastCode, _detSeq);

            return true;
        }

        /** 생산지시 삭제 시, 연결된 생산계획/요청의 생산지시 취소처리 */
        private void DelMakePlanOrderCanCle(string _mastCode, string _detSeq)
        {
            string q = string.Empty;
            DataTable dt = null;

            long mastCode, detSeq;
            // Both keys must parse as long. Otherwise the method returns silently and nothing is
            // cancelled. Because they are parsed, only digits reach the query text.
            if (!long.TryParse(_mastCode, out mastCode) || !long.TryParse(_detSeq, out detSeq))
                return;

            q = "SELECT a.midx, a.seq, a.subseq from makerequest_sd AS a";
            q += " WHERE";
            q += " a.makeord_midx = " + mastCode.ToString();
            q += " AND a.makeord_seq = " + detSeq.ToString();
            // This finds every makerequest_sd row whose makeord_midx and makeord_seq point at the
            // deleted detail. Each row, with its midx, seq and subseq, is handed to
            // MakePlanOrderCancle in turn.
            dt = m_db.GetDataTable(q);
            // 쿼리 에러
            if (dt == null)
                return;

            if (dt.Rows.Count > 0)
            {
                MakeRequestDetTable reqDetTable = new MakeRequestDetTable(m_db);
                for (int row = 0; row < dt.Rows.Count; row++)
                {
                    DataRow nRow = dt.Rows[row];
                    reqDetTable.MakePlanOrderCancle(nRow);
                }
            }
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
                return false;

            if (IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "remarks", _dtRow, 100) == false)
                return false;

            return true;
        }

        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            if (base.IsValidDelete(_mastCode) == false)
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /** 번들번호 - 등록일(yyMMdd) + 일자별 일련번호(6) + 생산구분(2) + 등록자(2) */
        public string GetBundleNumNext(DataRow _nRow)
        {
            DataTable dt = null;
            string q = string.Empty;
            string outStr = string.Empty;
            int bundlenum = 0;

            // The cast requires midx to hold a boxed int. If the master row is missing or the
            // query fails, the result is an empty string.
            q = "SELECT a.dealdate, a.makemode FROM makeord_m AS a WHERE a.midx = " + ((int)_nRow[MAST_CODE]).ToString();
            dt = GVar.Db.GetDataTable(q);
            // 쿼리 에러
            if (dt == null)
                return "";

            // 쿼리 결과 없음
            if (dt.Rows.Count == 0)
                return "";

            // 등록일 및 생선지시 찾기
            DateTime ndealdate = (DateTime)dt.Rows[0]["dealdate"];
            int makemode = int.Parse(dt.Rows[0]["makemode"].ToString());

            q = "SELECT";
            // SUBSTR(bundlenum, 7, 6) reads the six-digit serial that follows the yyMMdd prefix.
            // The highest serial among non-empty bundle numbers on the same dealdate, or 0 when
            // there is none, is incremented. The serial is therefore shared by every order,
            // makemode and creator on that date.
            q += " IFNULL(MAX(CONVERT(SUBSTR(b.bundlenum, 7, 6), UNSIGNED)), 0) + 1 AS maxnum";
            q += " FROM makeord_m AS a";
            q += " INNER JOIN makeord_d AS b ON a.midx = b.midx";

            q += " WHERE";
            q += " a.dealdate = '" + ndealdate.ToString("yyyy-MM-dd") + "'";
            q += " AND b.bundlenum <> ''";

            bundlenum = int.Parse(GVar.Db.ExecuteScalar(q));

            // Example: with a highest serial of 41, makemode 3 and data_creator 7, the result is
            // the dealdate as yyMMdd followed by 000042, 03 and 07. The D2 padding of data_creator
            // applies when it is an integer.
            outStr = ndealdate.ToString("yyMMdd") + bundlenum.ToString("D6") 
                    + makemode.ToString("D2") + string.Format("{0:D2}", _nRow["data_creator"]);
            
            return outStr;
        }

    }
}
