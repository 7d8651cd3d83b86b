/*
 * Stores the product lines of a temporary sale entry, each keyed by its master number midx plus a
 * per-master seq, and keeps an in-memory DataRow in step with the database row. Inserts and
 * updates run IsValidInput first unless the caller says the row was already checked. They then
 * build one SQL statement from the row's columns and execute it. A successful insert writes the
 * generated seq back into the row. Both insert and update then stamp data_updated with the local
 * clock and call AcceptChanges, so the row no longer counts as pending. The protected constructor
 * lets a subclass run the same logic against another table with identical columns.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using J3Main.Properties;
using MjLib.DB;
using System.Windows.Controls;

namespace J3Main.DbObject
{
    /// <summary>
    /// obtedor 매출입력 임시테이블 상세 
    /// </summary>
    class ObtedorSaleImsiDetTable : TableBase
    {
        const string TABLE_NAME = "obtedor_sale_imsi_d";
        const string MAST_CODE = "midx";
        const string DET_SEQ = "seq";

        public ObtedorSaleImsiDetTable(Database _db) : this(_db, TABLE_NAME) { }
        // 같은 모양의 다른 장바구니 (발주함의 han_sale_imsi_d)
        protected ObtedorSaleImsiDetTable(Database _db, string _tableName) : base(_db, _tableName, MAST_CODE, true, DET_SEQ, true) { }

       #region ▶ CREATE

        #region INSERT

        /// <summary>
        /// Adds one line to the database. Passing true for _isCheckedValidity skips IsValidInput,
        /// so the caller must already have validated the row; _parm and _isCreatedTime are not read
        /// here. Returns false with nothing written when validation fails.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            // 상세 순서번호 생성
            bool isMidInserted = IsMidInsertedRow(_dtRow);
            // Both the mid-insert flag and the new seq are taken before any INSERT is built. A seq
            // of zero or less is treated as failure, and the method returns before InsertMidRow or
            // the INSERT runs.
            int iSeq = GetNewDtlSeq(_dtRow, "", "");
            if (iSeq <= 0)
            {
                return false;
            }

            // For a mid insertion, InsertMidRow runs with the new seq before this row's INSERT, so
            // whatever it changes among existing lines is done before the new line takes that
            // number.
            if (isMidInserted)
            {
                InsertMidRow(iSeq, _dtRow, 1);
            }

            var sbQuery = new StringBuilder();
            string sQuery;

            #region 쿼리 작성 
             // The column list in sQuery and the values appended to sbQuery must keep the same
             // order and count, 21 each. A new column has to be added to both, or the INSERT fails
             // on a column count mismatch.
             sQuery = string.Format(@"INSERT INTO " + TableName + @" (");
            sQuery += "midx, seq, pcode, pname, pnorm, qty, price, ";
            sQuery += "sup_amt, vat, dc, tot_amt";
            sQuery += ",tax_type, box_qty, bowl_qty, pce_qty, remarks, input_type";
            sQuery += ",data_created, data_creator, data_updater";
            sQuery += ",pricetype";
            sQuery += ") VALUES (";
            // Values are appended in column order: the A appender for pname, pnorm, remarks and
            // pricetype, and the N appender for the rest. seq takes the freshly generated iSeq,
            // not the row's own value.
            m_db.InsertAppendN(sbQuery, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(sbQuery, iSeq);
            m_db.InsertAppendN(sbQuery, _dtRow["pcode"]);
            m_db.InsertAppendA(sbQuery, _dtRow["pname"]);
            m_db.InsertAppendA(sbQuery, _dtRow["pnorm"]);
            m_db.InsertAppendN(sbQuery, _dtRow["qty"]);
            m_db.InsertAppendN(sbQuery, _dtRow["price"]);
            m_db.InsertAppendN(sbQuery, _dtRow["sup_amt"]);
            m_db.InsertAppendN(sbQuery, _dtRow["vat"]);
            m_db.InsertAppendN(sbQuery, _dtRow["dc"]);
            m_db.InsertAppendN(sbQuery, _dtRow["tot_amt"]);
            m_db.InsertAppendN(sbQuery, _dtRow["tax_type"]);
            m_db.InsertAppendN(sbQuery, _dtRow["box_qty"]);
            m_db.InsertAppendN(sbQuery, _dtRow["bowl_qty"]);
            m_db.InsertAppendN(sbQuery, _dtRow["pce_qty"]);
            m_db.InsertAppendA(sbQuery, _dtRow["remarks"]);
            m_db.InsertAppendN(sbQuery, _dtRow["input_type"]);
            // data_created takes the database's NOW(), while data_updated on the row is later set
            // from the local clock, so the two times come from different clocks.
            m_db.InsertAppendN(sbQuery, "NOW()");
            m_db.InsertAppendN(sbQuery, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbQuery, _dtRow["data_updater"]);
            m_db.InsertAppendA(sbQuery, _dtRow["pricetype"]);

            sbQuery.Append(")");

            // sQuery ends at the opening VALUES parenthesis, and sbQuery holds the values plus the
            // closing one, so the statement is complete only after this join.
            sQuery += sbQuery.ToString();
            #endregion

            // 입력 실행
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            // 순서번호 반환
            _dtRow[KeyField2] = iSeq;

            // 테이블 데이터 변경시간 저장 
            DateTime dtDataUpdated = DateTime.Now;
            _dtRow["data_updated"] = dtDataUpdated;
            // AcceptChanges marks the row Unchanged so the DataTable stops reporting it as added;
            // it runs only after the database accepted the statement.
            _dtRow.AcceptChanges();

            return true;
        }
        #endregion

        #endregion

        #region ▶ UPDATE
        /// <summary>
        /// 수정
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            // Rewrites every editable column of one line. midx, seq, input_type and the creator
            // columns are never changed by this statement, and _parm and _dataInputPath are not
            // read.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            var sbQuery = new StringBuilder();
            string sQuery;

            sQuery = String.Format(@"UPDATE {0} SET ", TableName);
            m_db.UpdateAppendN(sbQuery, _dtRow, "pcode");
            m_db.UpdateAppendA(sbQuery, _dtRow, "pname");
            m_db.UpdateAppendA(sbQuery, _dtRow, "pnorm");
            m_db.UpdateAppendN(sbQuery, _dtRow, "qty");
            m_db.UpdateAppendN(sbQuery, _dtRow, "price");
            m_db.UpdateAppendN(sbQuery, _dtRow, "sup_amt");
            m_db.UpdateAppendN(sbQuery, _dtRow, "vat");
            m_db.UpdateAppendN(sbQuery, _dtRow, "dc");
            m_db.UpdateAppendN(sbQuery, _dtRow, "tot_amt");
            m_db.UpdateAppendN(sbQuery, _dtRow, "tax_type");
            m_db.UpdateAppendN(sbQuery, _dtRow, "box_qty");
            m_db.UpdateAppendN(sbQuery, _dtRow, "bowl_qty");
            m_db.UpdateAppendN(sbQuery, _dtRow, "pce_qty");
            m_db.UpdateAppendA(sbQuery, _dtRow, "remarks");
            m_db.UpdateAppendN(sbQuery, _dtRow, "data_updater");
            m_db.UpdateAppendA(sbQuery, _dtRow, "pricetype");

            // The WHERE clause matches both key values, so only one line of one master is changed;
            // if no line matches, the method returns false and AcceptChanges is skipped.
            sbQuery.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2]);

            sQuery += sbQuery.ToString();

            // 실행 
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            // 테이블 데이터 변경시간 저장 
            DateTime dtDataUpdated = DateTime.Now;
            _dtRow["data_updated"] = dtDataUpdated;
            _dtRow.AcceptChanges();

            return true;
        }

        #endregion

        #region ▶ DELETE

        /// <summary>
        /// 자료를 삭제한다.
        /// </summary>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            // IsValidDelete here always returns true, so a delete is refused only when the
            // database removes no row, and then a message box reports the failure.
            if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq))
            {
                return false;
            }

            // 자료 삭제 실행 
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        #region ▶ VALIDITY
        /// <summary>
        /// 입력값 유효성 점검
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {

            #region 기초 유효성 점검
            // Base checks run first. Each rule then returns false at its first failure, so later
            // rules are not evaluated. Negative values pass the range checks: a qty of -5 is
            // accepted, while 1,000,000,000 exceeds 999,999,999 and is rejected.
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }
            #endregion

            #region 항목별 유효성 점검
            // 정보 오류: 상품코드 없음
            if (!IsValidCaseRequired(Resources.Str00081 /*상품코드*/, "pcode", _dtRow))
            {
                return false;
            }

            // 길이 오류: 상품명 글자수가 100을 넘어감
            if (!IsValidCaseMaxLength(Resources.Str00086 /*상품명*/, "pname", _dtRow, 100))
            {
                return false;
            }

            // 길이 오류: 규격 글자수가 100을 넘어감
            if (!IsValidCaseMaxLength(Resources.Str03674 /* 규격*/, "pnorm", _dtRow, 100))
            {
                return false;
            }

            // 길이 오류: 비고 글자수가 100을 넘어감
            if (!IsValidCaseMaxLength(Resources.Str00126 /* 비고*/, "remarks", _dtRow, 100))
            {
                return false;
            }

            // 범위 오류: 수량 허용범위를 벗어남: 999,999,999 이하
            if (!IsValidCaseRange(Resources.Str00092  /*  수량*/, "qty", _dtRow, -999999999, 999999999))
            {               
               return false;
            }

            // 범위 오류: 가격 허용범위를 벗어남: 999,999,999,999 이하
            if (!IsValidCaseRange(Resources.Str00087  /*  단가*/, "price", _dtRow, -999999999999, 999999999999))
            {                               
               return false;
            }

            // 범위 오류: 총금액 허용범위를 벗어남: 999,999,999,999 이하
            if (!IsValidCaseRange(Resources.Str00120 /* 총금액*/, "tot_amt", _dtRow, -999999999999, 999999999999))
            {
                return false;
            }


            #endregion

            return true;
        }

        /// <summary>
        ///자료삭제 유효성 점검
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            // Deleting a line is never blocked by validation, and the base IsValidDelete is not
            // called.
            return true;
        }

        #endregion

        #region ▶ SUPPORT METHODS

        /// <summary>
        /// 새로운 행 추가
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Delegates to the two-argument overload with -1 as the position, so both overloads
            // end with tax_type cleared.
            return this.GetNewRow(_dtTable, -1);
        }

        public override DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {
            DataRow dtRow = base.GetNewRow(_dtTable, _insertPos);
            // Replaces whatever the base put in tax_type with DBNull, so a new line has no tax
            // type until one is set.
            dtRow["tax_type"] = DBNull.Value;
            return dtRow;
        }
        #endregion
    }
}
