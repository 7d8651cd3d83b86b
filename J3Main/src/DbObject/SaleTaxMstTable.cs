/*
 * Builds SQL for the master rows of buy or sale tax invoices, choosing the master and detail table
 * pair from the BizMode given to the constructor. Inserts, single-field updates and deletes run
 * only after validation passes, unless the caller says it has already checked the row. After each
 * successful write, the DataRow is updated and set to unchanged. An edit to the write date or
 * remarks is copied to the linked accountbook_m row.
 */
using System;
using System.Linq;
using System.Text;
using J3Main.Properties;
using System.Windows;
using System.Data;

namespace J3Main.DbObject
{
    internal class SaleTaxMstTable : TableBase
    {
        /// <summary>
        /// Fixed by the constructor from m_bizMode, so one instance always targets a single table
        /// pair.
        /// </summary>
        private readonly string TABLE_NAME;
        private readonly string TABLE_DET_NAME;
        private const string CODE_FIELD = "midx";
        /// <summary>
        /// Indexed by (int)BizMode. Value 0 selects the buy tables and value 1 the sale tables.
        /// TABLE_DET_NAMES must keep the same order.
        /// </summary>
        private static string[] TABLE_NAMES = { "buy_tax_m", "sale_tax_m" };
        private string[] TABLE_DET_NAMES = { "buy_tax_d", "sale_tax_d" };
        BizMode m_bizMode;
        /// <summary>
        /// The base gets the same master table name and "midx" as the key field.
        /// </summary>
        public SaleTaxMstTable(MjLib.DB.Database _db, BizMode _bizMode)
            : base(_db, TABLE_NAMES[(int)_bizMode], "midx", true)
        {
            this.m_bizMode = _bizMode;
            this.TABLE_NAME = TABLE_NAMES[(int)this.m_bizMode];
            this.TABLE_DET_NAME = TABLE_DET_NAMES[(int)this.m_bizMode];
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;
            }
            string sqlStr;
            StringBuilder sqlVals = new StringBuilder();

            sqlStr = string.Empty;
            // The column list must match the order of the values appended below. SALE has 20
            // columns and BUY has 15, because BUY leaves out taxsn, bookno1, bookno2, issue_dttime
            // and etax_srvc_no.
            if (this.m_bizMode == BizMode.SALE)
                sqlStr = string.Format("INSERT INTO {0} ( ocode, taxsn, bookno1, bookno2, immd_yn, tax_type, ccode, writedate, issue_dttime, blank, remarks, recved_yn, card_yn, etax_appv_no, etax_srvc_no, cng_reason, data_created, data_creator,data_updater, immd_vattype) VALUES (", TABLE_NAME);
            else if (this.m_bizMode == BizMode.BUY)
                sqlStr = string.Format("INSERT INTO {0} ( ocode, immd_yn, tax_type, ccode, writedate, blank, remarks, recved_yn, card_yn, etax_appv_no, cng_reason, data_created, data_creator,data_updater, immd_vattype) VALUES (", TABLE_NAME);

            m_db.InsertAppendN(sqlVals, _dtRow["ocode"]);
            if (this.m_bizMode == BizMode.SALE)
            {
                m_db.InsertAppendN(sqlVals, _dtRow["taxsn"]);
                m_db.InsertAppendN(sqlVals, _dtRow["bookno1"]);
                m_db.InsertAppendN(sqlVals, _dtRow["bookno2"]);
            }
            m_db.InsertAppendN(sqlVals, _dtRow["immd_yn"]);
            m_db.InsertAppendN(sqlVals, _dtRow["tax_type"]);
            m_db.InsertAppendN(sqlVals, _dtRow["ccode"]);
            m_db.InsertAppendD(sqlVals, _dtRow["writedate"]);
            if (this.m_bizMode == BizMode.SALE)
                m_db.InsertAppendD(sqlVals, _dtRow["issue_dttime"]);
            m_db.InsertAppendN(sqlVals, _dtRow["blank"]);
            m_db.InsertAppendA(sqlVals, _dtRow["remarks"]);
            m_db.InsertAppendN(sqlVals, _dtRow["recved_yn"]);
            m_db.InsertAppendN(sqlVals, _dtRow["card_yn"]);
            m_db.InsertAppendA(sqlVals, _dtRow["etax_appv_no"]);
            if (this.m_bizMode == BizMode.SALE)
                m_db.InsertAppendA(sqlVals, _dtRow["etax_srvc_no"]);
            m_db.InsertAppendA(sqlVals, _dtRow["cng_reason"]);
            // The data_created column takes the database NOW() value, not a value from the row.
            m_db.InsertAppendN(sqlVals, "NOW()");
            m_db.InsertAppendN(sqlVals, _dtRow["data_creator"]);
            m_db.InsertAppendN(sqlVals, _dtRow["data_updater"]);
            m_db.InsertAppendN(sqlVals, _dtRow["immd_vattype"]);

            sqlVals.Append(")");
            sqlStr = sqlStr + sqlVals.ToString();

            if (m_db.ExecuteNonQuery(sqlStr) <= 0) return false;
            // The generated midx is written back into the row, so later UpdateRow and DeleteRow
            // calls can address it.
            int nextCode = m_db.GetLastInsertID();
            _dtRow[KeyField] = nextCode;

            // The row's timestamps come from the local clock and are not read back from the
            // database. AcceptChanges then marks the row unchanged.
            DateTime now = DateTime.Now;
            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Writes only the named column, plus data_updater, for the row whose key is in KeyField.
        /// </summary>
        public bool UpdateRow(DataRow _dtRow, string _fieldName)
        {
            if (!IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sqlStr;
            StringBuilder sqlVals = new StringBuilder();

            sqlStr = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // Names that are not listed here fall to UpdateAppendA. For "data_updated", the value
            // comes from the database NOW() and not from the row.
            switch (_fieldName)
            {
                case "writedate": m_db.UpdateAppendD(sqlVals, _dtRow, _fieldName); break;
                case "taxsn": m_db.UpdateAppendN(sqlVals, _dtRow, _fieldName); break;
                case "bookno1": m_db.UpdateAppendN(sqlVals, _dtRow, _fieldName); break;
                case "bookno2": m_db.UpdateAppendN(sqlVals, _dtRow, _fieldName); break;
                case "tax_type": m_db.UpdateAppendN(sqlVals, _dtRow, _fieldName); break;
                case "issue_dttime": m_db.UpdateAppendD(sqlVals, _dtRow, _fieldName); break;
                case "recved_yn": m_db.UpdateAppendN(sqlVals, _dtRow, _fieldName); break;
                case "card_yn": m_db.UpdateAppendN(sqlVals, _dtRow, _fieldName); break;
                case "data_updated": m_db.UpdateAppendN(sqlVals, "data_updated", "NOW()"); break;
                default: m_db.UpdateAppendA(sqlVals, _dtRow, _fieldName); break;
            }
            m_db.UpdateAppendN(sqlVals, _dtRow, "data_updater");

            // The key value is placed straight into the WHERE clause from the row.
            sqlVals.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sqlStr = sqlStr + sqlVals.ToString();

            if (m_db.ExecuteNonQuery(sqlStr) <= 0) return false;
            // For "data_updated", the local timestamp is left as it is, because the database set
            // the value itself.
            if (_fieldName != "data_updated")
                _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();
            // 매입매출장 연계
            if (_fieldName == "writedate" || _fieldName == "remarks") /* 매입매출장 연계 */
                UpdateAccountbook(_dtRow, _fieldName);

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_code)) return false;
            }

            // On failure a message box is shown. The call therefore needs a UI thread.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // The checks run in order and stop at the first failure. The write date, customer code
            // and ocode are required. Remarks may hold at most 100 characters.
            if (!IsValidCaseRequired(Resources.Str02546 /*작성일은 */, "writedate", _dtRow))
                return false;

            if (!IsValidCaseRequired(Resources.Str00705 /*거래처은 */, "ccode", _dtRow))
                return false;

            if (!IsValidCaseRequired(Resources.Str01333  /*공급장소는(은) 필수입니다.*/, "ocode", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Resources.Str00126 /*비고는(은) 최대 등록길이를 넘습니다.*/, "remarks", _dtRow, 100))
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
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// 최근 매입매출건이 삭제되면 발행되는 마스터 데이터를 삭제
        /// </summary>
        public void DeleteEmptyMaster(int _midx)
        {
            string query;
            // The master row is removed only when no detail row shares its midx. For example, if
            // midx 5 still has detail rows, nothing is deleted.
            query = string.Format("DELETE a FROM {0} AS a WHERE a.midx = {1} AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)",
                TABLE_NAME, _midx, TABLE_DET_NAME);
            m_db.ExecuteNonQuery(query);
        }

        /// <summary>
        /// 매입매출장 수정
        /// 기준 Table이 매입 및 매출 세금계산서가 각각이므로 각각 모두 대응하고 있으므로 특별히 매입 및 매출을 구분할 필요 없음.
        /// </summary>
        private void UpdateAccountbook(DataRow _dtRow, string _fieldName)
        {
            string query = string.Empty;
            // The link code is read through GVar.Db, not m_db.
            query = "select accountbook_code from " + this.TABLE_NAME + " where midx =  " + _dtRow[CODE_FIELD].ToString();
            string accountbookCode = GVar.Db.ExecuteScalar(query, false);
            // An empty result means there is no linked accounting book row, so nothing is changed.
            if (accountbookCode == string.Empty || accountbookCode == "") // 매입매출장과 연결이 되어 있지 않은 경우.
                return;

            query = "update accountbook_m set";
            // Any field other than "writedate" takes the remarks branch, so callers must pass only
            // "writedate" or "remarks". The date is written as yyyy-MM-dd, for example 2024-03-07.
            if (_fieldName == "writedate")
                query += " dealdate = '" + Convert.ToDateTime(_dtRow["writedate"].ToString()).ToString("yyyy-MM-dd") + "'";
            else
                query += " remarks = '" + _dtRow["remarks"].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            query += " where";
            // The account book's midx is the accountbook_code value that the master row stores.
            query += " midx = " + accountbookCode;

            m_db.ExecuteNonQuery(query);
        }
    }
}
