/*
 * Maps one master row, holding consignee, charge and print-status fields, to
 * marsa_sale_invoiceno_m by building SQL text column by column from a DataRow. InsertRow writes
 * the master, reads back the generated midx and stamps the row. It then links the master to other
 * records in marsa_sale_invoiceno_sd through insertAfter, which reads the DataRow passed in _parm.
 * UpdateRow rewrites the editable columns for the row's midx, and DeleteRow removes one master by
 * code. DeleteEmptyMaster removes a master only when marsa_sale_invoiceno_d holds no rows for it.
 */
using System;
using System.Data;
using System.Text;
using MjLib;
using MjLib.DB;

namespace J3Main.DbObject {
    /// <summary>
    /// 송장대장 - Table정보 마스터
    /// </summary>
    class MarsaSaleInvoicenoMstTable : TableBase {
        public const string TABLE_NAME = "marsa_sale_invoiceno_m";
        /// <summary>
        /// This detail table is read only by the NOT EXISTS check in DeleteEmptyMaster.
        /// </summary>
        public const string TABLE_DET_NAME = "marsa_sale_invoiceno_d";

        public const string CODE_FIELD = "midx";

        #region other controls
        
        #endregion

        public MarsaSaleInvoicenoMstTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true) {
        }

        #region Override
        public override bool InsertRow(DataRow _dtRow, object _parm = null, bool _isCheckedValidity = false, bool _isCreatedTime = false) {
            // Validation runs unless the caller says the row is already checked. _isCreatedTime is
            // not read in this method.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // insertAfter reads its link list from this row, not from _dtRow.
            DataRow dr = _parm as DataRow;

            string sSql;
            StringBuilder sb = new StringBuilder();

            sSql = string.Format("INSERT INTO {0} (", TABLE_NAME);

            sSql += "dealdate, ccode, ocode, consignee_name, consignee_zipcode, consignee_addr_m, consignee_addr_d, consignee_telno, consignee_hpno"
                + ", transport_msg, shipcharge, invoiceno_det_moto, invoiceno_frt_dv_cd, invoiceno_box_type_cd"
                + ", invoiceprinter, shipprinter, invoiceprinter_date, shipprinter_date, invoice_cancel_date"
                + ", inspection_type, delprint_yn, delprint_bundle, delprint_order, p_clsfcd, midx_sale"
                + ", data_created, data_creator,data_updater";

            // inspection_date is listed last, after the audit columns, and its value is appended
            // last further down. The column list and the value list must keep the same order and
            // count.
            sSql += ", inspection_date";

            sSql += ") VALUES (";

            // dealdate is reduced to a date-only string by GMod.ConvertToDateTimeString. The two
            // phone fields below pass through GMod.FixPhoneNumber before they are stored.
            m_db.InsertAppendA(sb, GMod.ConvertToDateTimeString(_dtRow["dealdate"].ToString(), "yyyy-MM-dd"));
            m_db.InsertAppendN(sb, _dtRow["ccode"]);
            m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendA(sb, _dtRow["consignee_name"]);
            m_db.InsertAppendA(sb, _dtRow["consignee_zipcode"]);
            m_db.InsertAppendA(sb, _dtRow["consignee_addr_m"]);
            m_db.InsertAppendA(sb, _dtRow["consignee_addr_d"]);
            m_db.InsertAppendA(sb, GMod.FixPhoneNumber(_dtRow["consignee_telno"].ToString()));
            m_db.InsertAppendA(sb, GMod.FixPhoneNumber(_dtRow["consignee_hpno"].ToString()));
            m_db.InsertAppendA(sb, _dtRow["transport_msg"]);
            m_db.InsertAppendN(sb, _dtRow["shipcharge"]);
            m_db.InsertAppendA(sb, _dtRow["invoiceno_det_moto"]);
            m_db.InsertAppendN(sb, _dtRow["invoiceno_frt_dv_cd"]);
            m_db.InsertAppendN(sb, _dtRow["invoiceno_box_type_cd"]);
            m_db.InsertAppendA(sb, _dtRow["invoiceprinter"]);
            m_db.InsertAppendA(sb, _dtRow["shipprinter"]);
            // Each nullable timestamp is formatted to the second when present and written as
            // DBNull otherwise, so a missing print or cancel date stays empty instead of being
            // converted.
            if (_dtRow["invoiceprinter_date"] != DBNull.Value)
                m_db.InsertAppendA(sb, GMod.ConvertToDateTimeString(_dtRow["invoiceprinter_date"].ToString(), "yyyy-MM-dd HH:mm:ss"));
            else
                m_db.InsertAppendA(sb, DBNull.Value);
            if (_dtRow["shipprinter_date"] != DBNull.Value)
                m_db.InsertAppendA(sb, GMod.ConvertToDateTimeString(_dtRow["shipprinter_date"].ToString(), "yyyy-MM-dd HH:mm:ss"));
            else
                m_db.InsertAppendA(sb, DBNull.Value);
            if (_dtRow["invoice_cancel_date"] != DBNull.Value)
                m_db.InsertAppendA(sb, GMod.ConvertToDateTimeString(_dtRow["invoice_cancel_date"].ToString(), "yyyy-MM-dd HH:mm:ss"));
            else
                m_db.InsertAppendA(sb, DBNull.Value);
            m_db.InsertAppendN(sb, _dtRow["inspection_type"]);
            m_db.InsertAppendN(sb, _dtRow["delprint_yn"]);
            m_db.InsertAppendN(sb, _dtRow["delprint_bundle"]);
            m_db.InsertAppendN(sb, _dtRow["delprint_order"]);
            m_db.InsertAppendA(sb, _dtRow["p_clsfcd"]);
            m_db.InsertAppendN(sb, _dtRow["midx_sale"]);
            // data_created is sent as NOW() rather than taken from the row. data_updated is not in
            // the column list.
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);

            if (_dtRow["inspection_date"] != DBNull.Value)
                m_db.InsertAppendA(sb, GMod.ConvertToDateTimeString(_dtRow["inspection_date"].ToString(), "yyyy-MM-dd HH:mm:ss"));
            else
                m_db.InsertAppendA(sb, DBNull.Value);

            sb.Append(")");

            sSql += sb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;
            // The last insert ID is read right after the master insert and before insertAfter runs
            // its own inserts, so it refers to this master row.
            int iMidx = m_db.GetLastInsertID();

            // The generated key and the local timestamps are copied back, and AcceptChanges sets
            // the row's RowState to Unchanged.
            _dtRow[CODE_FIELD] = iMidx;
            DateTime dtNow = DateTime.Now; 
            _dtRow["data_created"] = dtNow; 
            _dtRow["data_updated"] = dtNow; 
            _dtRow.AcceptChanges();

            insertAfter(iMidx, dr);

            return true;
        }

        /// <summary>
        /// Writes one marsa_sale_invoiceno_sd row per integer in a comma-separated list, pairing
        /// the new master midx with each entry as smidx. The list comes from the midx_total column
        /// when the source table has one, and otherwise from that row's midx. Example: midx_total
        /// "12,x,15" with _iMidx 40 inserts (40,12) and (40,15), and "x" fails int.TryParse and is
        /// skipped. Results of the silent execute are not checked and do not affect InsertRow's
        /// return value.
        /// </summary>
        private void insertAfter(int _iMidx, DataRow _MstRow) {
            string sSql = string.Empty;
            string slink = string.Empty;

            if (_MstRow.Table.Columns.Contains("midx_total")) {
                slink = _MstRow["midx_total"].ToString();
            }
            else {
                slink = _MstRow[CODE_FIELD].ToString();
            }

            // An empty list means there are no links to write.
            if (slink == "") {
                return;
            }

            string[] link = new string[] { };
            link = slink.Split(',');

            for (int i = 0; i < link.Length; i++) {
                int iSmidx;
                if (!int.TryParse(link[i], out iSmidx)) continue;
                sSql = "INSERT INTO `marsa_sale_invoiceno_sd` (`midx`, `smidx`) VALUES(" + _iMidx.ToString() + "," + iSmidx.ToString() + ")";
                m_db.ExecuteNonQuerySilent(sSql);
            }
        }


        /// <summary>
        /// 행(Row) 수정
        /// </summary>
        /// <param name="_dtRow">수정할 행(Row) 데이터 Table</param>
        /// <returns>성공여부(true/false)</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sSql;
            StringBuilder sb = new StringBuilder();

            sSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // Convert.ToDateTime throws if dealdate is DBNull or cannot be parsed. IsValidInput
            // requires dealdate, unless the caller skipped validation.
            string dealdate = Convert.ToDateTime(_dtRow["dealdate"]).ToString("yyyy-MM-dd");
            m_db.UpdateAppendA(sb, "dealdate", dealdate);
            m_db.UpdateAppendN(sb, _dtRow, "ccode");
            m_db.UpdateAppendN(sb, _dtRow, "ocode");
            m_db.UpdateAppendA(sb, _dtRow, "consignee_name");
            m_db.UpdateAppendA(sb, _dtRow, "consignee_zipcode");
            m_db.UpdateAppendA(sb, _dtRow, "consignee_addr_m");
            m_db.UpdateAppendA(sb, _dtRow, "consignee_addr_d");
            m_db.UpdateAppendA(sb, "consignee_telno", GMod.FixPhoneNumber(_dtRow["consignee_telno"].ToString()));
            m_db.UpdateAppendA(sb, "consignee_hpno", GMod.FixPhoneNumber(_dtRow["consignee_hpno"].ToString()));
            m_db.UpdateAppendA(sb, _dtRow, "transport_msg");
            m_db.UpdateAppendN(sb, _dtRow, "shipcharge");
            m_db.UpdateAppendN(sb, _dtRow, "invoiceno_frt_dv_cd");
            m_db.UpdateAppendA(sb, _dtRow, "invoiceno_det_moto");
            m_db.UpdateAppendN(sb, _dtRow, "invoiceno_box_type_cd");
            m_db.UpdateAppendA(sb, _dtRow, "invoiceprinter");
            m_db.UpdateAppendA(sb, _dtRow, "shipprinter");
            // Unlike InsertRow, these timestamp columns are appended straight from the row without
            // reformatting.
            m_db.UpdateAppendA(sb, _dtRow, "invoiceprinter_date");
            m_db.UpdateAppendA(sb, _dtRow, "shipprinter_date");
            m_db.UpdateAppendA(sb, _dtRow, "invoice_cancel_date");
            m_db.UpdateAppendN(sb, _dtRow, "inspection_type");
            m_db.UpdateAppendN(sb, _dtRow, "delprint_yn");
            m_db.UpdateAppendN(sb, _dtRow, "delprint_bundle");
            m_db.UpdateAppendN(sb, _dtRow, "delprint_order");
            m_db.UpdateAppendA(sb, _dtRow, "p_clsfcd");
            m_db.UpdateAppendN(sb, _dtRow, "midx_sale");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            m_db.UpdateAppendA(sb, _dtRow, "inspection_date");

            // The WHERE clause puts the row's midx value in unquoted.
            sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sSql += sb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;

            // data_updated is not sent to the database here. Only the in-memory row is stamped.
            _dtRow["data_updated"] = DateTime.Now; _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 행(Row) 삭제
        /// </summary>
        /// <param name="_code">코드값</param>
        /// <returns>성공여부(true/false)</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            // A delete that affects no rows shows the delete-failure message and returns false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0) {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입력값 검증
        /// </summary>
        /// <param name="_saveMode">등록/수정</param>
        /// <param name="_dtRow">입력한 행(Row) 데이터 Table</param>
        /// <returns>성공여부(true/false)</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow) {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            // dealdate, ocode and ccode are required on top of the base checks.
            if (!IsValidCaseRequired("생성일자", "dealdate", _dtRow)) return false;

            if (!IsValidCaseRequired("사업장", "ocode", _dtRow)) return false;
            if (!IsValidCaseRequired("거래처", "ccode", _dtRow)) return false;

            return true;
        }

        /// <summary>
        /// 행(Row) 삭제 전 삭제 유효성 검사
        /// </summary>
        /// <param name="_code">코드값</param>
        /// <returns>성공여부(true/false)</returns>
        public override bool IsValidDelete(string _code) {
            if (!base.IsValidDelete(_code)) return false;

            return true;
        }

        /// <summary>
        /// 신규 행(Row) 반환
        /// </summary>
        /// <param name="_dtTable">데이터 Table</param>
        /// <returns>새로운 행(Row) 데이터 Table 반환</returns>
        public override DataRow GetNewRow(DataTable _dtTable) {
            DataRow dr = base.GetNewRow(_dtTable);

            return dr;
        }
        #endregion

        /// <summary>
        /// 상세 데이터가 없는 마스터 삭제
        /// </summary>
        public bool DeleteEmptyMaster(int _midx) {
            // Deletes the master only if no detail row shares its midx. It returns false both when
            // the midx does not exist and when details remain. For example, midx 7 with two detail
            // rows deletes nothing and returns false.
            string sSql = string.Format("DELETE a "
                + "FROM {0} AS a "
                + "WHERE a.midx = {1} "
                + "AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)", TABLE_NAME, _midx, TABLE_DET_NAME);

            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;

            return true;
        }
    }
}
