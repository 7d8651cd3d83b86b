/*
 * Stores sale return requests, one product per row, keyed by an auto-increment midx. A request is
 * inserted and edited with its product, quantity and amount columns. UpdateApproveState then moves
 * it through states, UpdateDetail records its completion figures, and UpdateRtnMidx links it to
 * sale and purchase order keys. Each update builds a comma-separated SET list first and wraps it
 * in one UPDATE keyed by midx, returning true only when the database reports an affected row. Only
 * InsertRow, UpdateApproveState and UpdateRtnMidx write back into the DataRow, and none of them
 * calls AcceptChanges.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using J3Main.Properties;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 매출반품테이블 
    /// </summary>
    class ObtedorSaleRtnTable : TableBase
    {
        #region ▶ FIELD

        const string TABLE_NAME = "obtedor_sale_rtn";
        const string CODE_FIELD = "midx";
        #endregion

        public ObtedorSaleRtnTable(Database _db) : this(_db, TABLE_NAME)
        {

        }

        // 같은 모양의 다른 반품신청서 (Han 애드온의 han_sale_rtn)
        protected ObtedorSaleRtnTable(Database _db, string _tableName) : base(_db, _tableName, CODE_FIELD, true)
        {

        }


        #region ▶ CREATE

        #region INSERT

        /// <summary>
        /// 자료를 추가하고 자동 증가된 코드번호를 새로 생성해 DataRow 에 반환한다.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // With _isCheckedValidity false, the row must pass IsValidInput, which here requires a
            // positive pcode and qty.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            // 삽입 쿼리 작성 
            var sbQuery = new StringBuilder();
            string sQuery;
            // The 17 column names and 17 appended values must stay in the same order; requestdate
            // uses the D appender and text columns the A appender. rtn_state is read from the row,
            // so the starting state must be set before inserting.
            sQuery = string.Format(@"INSERT INTO {0}", TableName);
            sQuery += " (ccode, requestdate, pcode, pname, pnorm,";
            sQuery += "  qty, price, sup_amt, vat, tot_amt, tax_type, remarks,";
            sQuery += "  rtn_state, input_type, data_created, data_creator, data_updater)";
            sQuery += " VALUES (";
            m_db.InsertAppendN(sbQuery, _dtRow["ccode"]);
            m_db.InsertAppendD(sbQuery, _dtRow["requestdate"]);
            m_db.InsertAppendN(sbQuery, _dtRow["pcode"]);
            m_db.InsertAppendA(sbQuery, _dtRow["pname"]);
            m_db.InsertAppendA(sbQuery, _dtRow["pnorm"]);
            m_db.InsertAppendN(sbQuery, _dtRow["qty"]);
            m_db.InsertAppendN(sbQuery, _dtRow["price"]);
            m_db.InsertAppendN(sbQuery, _dtRow["sup_amt"]);
            m_db.InsertAppendN(sbQuery, _dtRow["vat"]);
            m_db.InsertAppendN(sbQuery, _dtRow["tot_amt"]);
            m_db.InsertAppendN(sbQuery, _dtRow["tax_type"]);
            m_db.InsertAppendA(sbQuery, _dtRow["remarks"]);
            m_db.InsertAppendN(sbQuery, _dtRow["rtn_state"]);
            m_db.InsertAppendN(sbQuery, _dtRow["input_type"]);
            m_db.InsertAppendN(sbQuery, "NOW()");
            m_db.InsertAppendN(sbQuery, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbQuery, _dtRow["data_updater"]);
            sbQuery.Append(")");

            sQuery += sbQuery.ToString();

            // 입력 실행
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            // Only the generated midx is written back; the row keeps its Added state and gets no
            // data_updated time.
            _dtRow[KeyField] = m_db.GetLastInsertID();
            return true;
        }
        #endregion

        #endregion

        #region ▶ UPDATE
        /// <summary>
        /// 수정
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Updates the request date, product and amount columns by midx. ccode, rtn_state and
            // the completion columns are left alone, and the row's change state is not touched.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            var sbSets = new StringBuilder();
            m_db.UpdateAppendD(sbSets, _dtRow, "requestdate");
            m_db.UpdateAppendN(sbSets, _dtRow, "pcode");
            m_db.UpdateAppendA(sbSets, _dtRow, "pname");
            m_db.UpdateAppendA(sbSets, _dtRow, "pnorm");
            m_db.UpdateAppendN(sbSets, _dtRow, "qty");
            m_db.UpdateAppendN(sbSets, _dtRow, "price");
            m_db.UpdateAppendN(sbSets, _dtRow, "sup_amt");
            m_db.UpdateAppendN(sbSets, _dtRow, "vat");
            m_db.UpdateAppendN(sbSets, _dtRow, "tot_amt");
            m_db.UpdateAppendN(sbSets, _dtRow, "tax_type");
            m_db.UpdateAppendA(sbSets, _dtRow, "remarks");
            m_db.UpdateAppendN(sbSets, _dtRow, "data_updater");

            string sql = String.Format(@"UPDATE {0} SET {1} WHERE {2} = {3}", TableName, sbSets.ToString(),
                CODE_FIELD, _dtRow[CODE_FIELD]);

            return (m_db.ExecuteNonQuery(sql) > 0);
        }

        /// <summary>
        /// 삭제 
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        public bool DeleteRow(DataRow _dtRow)
        {
            // Deletes by the row's midx without validation or message; false means no row matched.
            string sql = string.Format(@"DELETE FROM {0} WHERE {1} = {2}", 
                TableName, CODE_FIELD, _dtRow[CODE_FIELD]);
            return (m_db.ExecuteNonQuery(sql) > 0);
        }

        /// <summary>
        /// 상세조건 업데이트
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        public bool UpdateDetail(DataRow _dtRow)
        {
            // Saves the completion quantity and price, the return reason and the state in one
            // statement, without any validation first.
            var sbSets = new StringBuilder();
            m_db.UpdateAppendN(sbSets, _dtRow, "complete_qty");
            m_db.UpdateAppendN(sbSets, _dtRow, "complete_price");
            m_db.UpdateAppendA(sbSets, _dtRow, "rtn_reason");
            m_db.UpdateAppendN(sbSets, _dtRow, "rtn_state");
            m_db.UpdateAppendN(sbSets, _dtRow, "data_updater");

            string sql = String.Format(@"UPDATE {0} SET {1} WHERE {2} = {3}", TableName, sbSets.ToString(),
                CODE_FIELD, _dtRow[CODE_FIELD]);

            return (m_db.ExecuteNonQuery(sql) > 0);
        }

        /// <summary>
        /// 결재상태 변경
        /// </summary>
        public bool UpdateApproveState(DataRow _dtRow, int _rtnState)
        {
            var sbSets = new StringBuilder();
            // State 2 also stamps completedate with NOW() and complete_user with the row's
            // data_updater. For example, state 2 with data_updater 7 builds "rtn_state = 2,
            // completedate = NOW(), complete_user = 7, data_updater = 7", while any other state
            // sets only rtn_state and data_updater.
            sbSets.AppendFormat("rtn_state = {0}", _rtnState);
            if (_rtnState == 2) // 결재완료
            {
                sbSets.Append(", completedate = NOW()");
                sbSets.AppendFormat(", complete_user = {0}", GMod.ConvertToInt(_dtRow["data_updater"]));
            }
            sbSets.AppendFormat(", data_updater = {0}", GMod.ConvertToInt(_dtRow["data_updater"]));

            string sql = String.Format(@"UPDATE {0} SET {1} WHERE {2} = {3}", TableName, sbSets.ToString(),
                CODE_FIELD, _dtRow[CODE_FIELD]);

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // The row changes only after the database accepted the update. completedate gets
            // today's date with no time part, while the database stored NOW().
            _dtRow["rtn_state"] = _rtnState;
            if (_rtnState == 2)
            {
                _dtRow["completedate"] = DateTime.Today;
            }            
            return true;
        }

        /// <summary>
        /// 반품주문마스터키 업데이트
        /// </summary>
        /// <returns></returns>
        public bool UpdateRtnMidx(DataRow _dtRow, int _saleMidx, int _saleMidxSeq, int _buyMidx, int _buyMidxSeq)
        {
            var sbSets = new StringBuilder();
            // The sale part always comes first with no leading comma, so the buy part and
            // data_updater can each start with one. A key of zero or less writes NULL to both that
            // key and its seq, and the DataRow keeps its old values. For example, sale 0 with buy
            // 15 and seq 3 gives "rtn_midx_sale = NULL, rtn_midx_sale_seq = NULL, rtn_midx_buy =
            // 15, rtn_midx_buy_seq = 3".
            if (_saleMidx > 0)
            {
                sbSets.AppendFormat("rtn_midx_sale = {0}", _saleMidx);
                sbSets.AppendFormat(", rtn_midx_sale_seq = {0}", _saleMidxSeq);

                _dtRow["rtn_midx_sale"] = _saleMidx;
                _dtRow["rtn_midx_sale_seq"] = _saleMidxSeq;
            }
            else
            {
                sbSets.Append("rtn_midx_sale = NULL");
                sbSets.Append(", rtn_midx_sale_seq = NULL");
            }

            if (_buyMidx > 0)
            {
                sbSets.AppendFormat(", rtn_midx_buy = {0}", _buyMidx);
                sbSets.AppendFormat(", rtn_midx_buy_seq = {0}", _buyMidxSeq);

                _dtRow["rtn_midx_buy"] = _buyMidx;
                _dtRow["rtn_midx_buy_seq"] = _buyMidxSeq;
            }
            else
            {
                sbSets.Append(", rtn_midx_buy = NULL");
                sbSets.Append(", rtn_midx_buy_seq = NULL");
            }
            sbSets.AppendFormat(", data_updater = {0}", GMod.ConvertToInt(_dtRow["data_updater"]));

            string sql = String.Format(@"UPDATE {0} SET {1} WHERE {2} = {3}", TableName, sbSets.ToString(),
                 CODE_FIELD, _dtRow[CODE_FIELD]);

            return (m_db.ExecuteNonQuery(sql) > 0);
        }
        #endregion

        #region ▶ VALIDITY
        /// <summary>
        /// 입력값 유효성 점검
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The base checks are not called. pcode must convert to a positive integer and qty
            // must parse as a number above zero; an unparsable qty stays 0 and is rejected, as is
            // a negative one. Each failure shows an information box and returns false.
            if (GMod.ConvertToInt(_dtRow["pcode"]) <= 0)
            {
                MjLib.MsgBox.ShowInformation("상품을 선택해주세요.", "");
                return false;
            }

            double dQty = 0;
            double.TryParse(_dtRow["qty"].ToString(), out dQty);
            if (dQty <= 0)
            {
                MjLib.MsgBox.ShowInformation("수량을 입력해주세요.", "");
                return false;
            }

            return true;
        }
        #endregion

        #region ▶ SUPPORT METHODS

        #endregion
    }
}
