using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
    /// <summary>
    /// makeord_m 생산지시 테이블
    /// </summary>
    internal class MakeOrdMstTable : TableBase
    {
        public const string TABLE_NAME = "makeord_m";
        public const string TABLE_DET_NAME = "makeord_d";
        public const string CODE_FIELD = "midx";
        private BomMode m_BomMode;

        public MakeOrdMstTable(Database _db, BomMode _bomMode)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
            m_BomMode = _bomMode;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
                if (this.IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                    return false;

            // 쿼리 작성 및 실행
            string q;
            StringBuilder d = new StringBuilder();

            // The appends below must match this column order one for one: dealdate and dlvdate use
            // the D helper, remarks the A helper, and the rest the N helper.
            q = string.Format(@"INSERT INTO {0} (dealdate, dlvdate, ccode, ocode, remarks, makemode, maketype, ord_code, data_created, data_creator,data_updater) VALUES (", TABLE_NAME);

            m_db.InsertAppendD(d, _dtRow["dealdate"]);
            m_db.InsertAppendD(d, _dtRow["dlvdate"]);
            if (_dtRow["ccode"].ToString() != "0")
                m_db.InsertAppendN(d, _dtRow["ccode"]);
            else
                m_db.InsertAppendN(d, null);

            m_db.InsertAppendN(d, _dtRow["ocode"]);
            m_db.InsertAppendA(d, _dtRow["remarks"]);
            m_db.InsertAppendN(d, _dtRow["makemode"]);
            m_db.InsertAppendN(d, _dtRow["maketype"]);
            m_db.InsertAppendN(d, _dtRow["ord_code"]);

            m_db.InsertAppendN(d, "NOW()");
            m_db.InsertAppendN(d, _dtRow["data_creator"]);
            m_db.InsertAppendN(d, _dtRow["data_updater"]);
            d.Append(")");

            q += d.ToString();

            if (m_db.ExecuteNonQuery(q) <= 0)
                return false;

            // 자동 생성된 숫자 키 반환
            int key = m_db.GetLastInsertID();
            // GetLastInsertID supplies the midx generated by this INSERT. It is written into
            // KeyField, local timestamps are set, and the row is marked unchanged.
            _dtRow[KeyField] = key;
            DateTime Now = DateTime.Now;
            _dtRow["data_created"] = Now;
            _dtRow["data_updated"] = Now;
            _dtRow.AcceptChanges();

            return true;
        }

        public bool UpdateRow(DataRow _dtRow, string _fieldName)
        {
            // The whole row is validated even though only one column changes, so an invalid value
            // in any checked column blocks the update.
            if (this.IsValidInput(SaveMode.EDIT, _dtRow) == false)
                return false;

            // 쿼리 작성 및 실행
            string q;
            StringBuilder d = new StringBuilder();

            q = string.Format("UPDATE {0} SET ", TABLE_NAME);            
            // Only the named column plus data_updater is written. The two date columns use the D
            // helper, ccode and the NOW() stamp use the N helper, and any other name falls to the
            // A helper.
            switch (_fieldName)
            {
                case "dealdate":
                    m_db.UpdateAppendD(d, _dtRow, _fieldName);
                    break;
                case "dlvdate":
                    m_db.UpdateAppendD(d, _dtRow, _fieldName);
                    break;
                case "ccode":
                    // A ccode of "0" is written as null, the same as in InsertRow.
                    if (_dtRow["ccode"].ToString() != "0")
                        m_db.UpdateAppendN(d, _dtRow, _fieldName);
                    else
                        m_db.UpdateAppendN(d, "ccode", null);
                    break;
                case "data_updated":
                    m_db.UpdateAppendN(d, "data_updated", "NOW()");
                    break;
                default:
                    m_db.UpdateAppendA(d, _dtRow, _fieldName);
                    break;
            }
            m_db.UpdateAppendN(d, _dtRow, "data_updater");
            d.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            q += d.ToString();


            if (m_db.ExecuteNonQuery(q) <= 0)
                return false;

            // When the updated column was data_updated, the database set it to NOW() and the local
            // copy is left alone; otherwise the local copy takes DateTime.Now.
            if (_fieldName != "data_updated")
                _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();
            return true;
        }
        
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
                if (this.IsValidDelete(_code) == false)
                    return false;

            // Only the makeord_m row is deleted; this method leaves makeord_d rows in place.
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

            if (IsValidCaseRequired(J3Main.Properties.Resources.Str08272, "dealdate", _dtRow) == false)
                return false;

            if (IsValidCaseRequired(J3Main.Properties.Resources.Str01333, "ocode", _dtRow) == false)
                return false;            

            if (IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "remarks", _dtRow, 100) == false)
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

        // 빈 마스터 삭제
        public void DeleteEmptyMaster(int _midx)
        {
            // The NOT EXISTS guard makes this a no-op while any makeord_d row still has the midx.
            // The master is therefore removed only once all its details are gone, and the result
            // is not checked.
            string q = string.Format("DELETE a FROM {0} AS a" +
            " WHERE a.midx = {1}" +
            " AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)", TABLE_NAME, _midx, TABLE_DET_NAME);
            m_db.ExecuteNonQuery(q);
        }
    }
}
