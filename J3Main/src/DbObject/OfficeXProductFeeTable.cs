/*
 * Keeps a fee for each office and product pair (ocode, pcode) in office_x_product_fee and uses it
 * to derive product_d.buyprice. InsertRow validates, refuses duplicates through
 * IsValidInsertCheck, then inserts. UpdateRow changes fee and data_updater for both keys, and
 * DeleteRow parses both keys as integers before deleting. UpdateBuypriceByFee computes a buy price
 * from a base price and a fee, either passed in or read from this table, and writes it to
 * product_d. UpdateAllOfficeBuypriceByFee reads every fee row for a product and calls it once per
 * office with the fee it has already read.
 */
namespace J3Main.DbObject
{
    using System;
    using System.Data;
    using System.Text;
    using J3Main.Properties;
    using MjLib.DB;

    /// <summary>
    /// 오피스 기본공급가 정보 테이블
    /// </summary>
    class OfficeXProductFeeTable : TableBase
    {
        // 테이블명
        private const string TABLE_NAME = "office_x_product_fee";

        // 리얼키1
        private const string CODE_FIELD1 = "ocode";

        // 리얼키2
        private const string CODE_FIELD2 = "pcode";

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db"></param>
        public OfficeXProductFeeTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        {
        }

        #region InsertRow - 한 행 저장 및 반환

        /// <summary>
        /// 한 행 저장
        /// </summary>
        /// <param name="_dtRow">저장할 행</param>
        /// <param name="_isCheckedValidity">입력값 검증 여부</param>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            string sQuery;
            StringBuilder sbValue = new StringBuilder();

            // Input validation comes first and the duplicate lookup second, so an invalid row
            // never costs a SELECT.
            if (_isCheckedValidity == false && this.IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
            {
                return false;
            }

            // Returns false when a row with the same ocode and pcode already exists, so the INSERT
            // is not attempted.
            if (this.IsValidInsertCheck(_dtRow) == false)
            {
                return false;
            }

            // Six columns are listed across the two string pieces, and the six appends below fill
            // them in the same order; the created value is the text NOW().
            sQuery = string.Format("INSERT INTO {0} (ocode, pcode, fee,", TABLE_NAME);

            sQuery += " data_created, data_creator, data_updater) VALUES (";

            // ocode
            m_db.InsertAppendN(sbValue, _dtRow[CODE_FIELD1]);

            // pcode
            m_db.InsertAppendN(sbValue, _dtRow[CODE_FIELD2]);

            // fee
            m_db.InsertAppendN(sbValue, _dtRow["fee"]);

            // date_created
            m_db.InsertAppendN(sbValue, "NOW()");

            // data_creator
            m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);

            // data_updater
            m_db.InsertAppendN(sbValue, _dtRow["data_updater"]);

            // Closes the VALUES parenthesis opened in sQuery.
            sbValue.Append(")");
            sQuery += sbValue.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            // Both timestamps come from the client's DateTime.Now, which can differ from the NOW()
            // stored by the database. data_updated is not in the insert column list and is set
            // only on the DataRow.
            DateTime dtTime = DateTime.Now;
            _dtRow["data_created"] = dtTime;
            _dtRow["data_updated"] = dtTime;
            // AcceptChanges marks the row Unchanged, so it no longer shows as a pending edit.
            _dtRow.AcceptChanges();

            return true;
        }
        #endregion InsertRow - 한 행 저장 및 반환

        #region UpdateRow - 한 행 수정 및 반환

        /// <summary>
        /// 한 행 수정
        /// </summary>
        /// <param name="_dtRow">수정할 행</param>
        /// <param name="_isCheckedValidity">입력값 검증 여부</param>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Passing _isCheckedValidity = true skips IsValidInput for callers that have already
            // validated the row.
            if (_isCheckedValidity == false && this.IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                return false;
            }

            string sQuery;
            StringBuilder sbSet = new StringBuilder();

            sQuery = "UPDATE office_x_product_fee SET ";

            // 기본공급가 비율
            m_db.UpdateAppendN(sbSet, _dtRow, "fee");

            // data_updater
            m_db.UpdateAppendA(sbSet, _dtRow, "data_updater");

            // KeyField and KeyField2 come from TableBase; this constructor passes ocode and pcode.
            // Their values are formatted without quotes.
            sbSet.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2]);

            sQuery += sbSet.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            // Only data_updated is refreshed, and AcceptChanges is not called here, so the row
            // keeps its Modified state.
            DateTime dtTime = DateTime.Now;
            _dtRow["data_updated"] = dtTime;

            return true;
        }
        #endregion UpdateRow - 한 행 수정 및 반환

        #region DeleteRow - 한 행 삭제 및 반환

        /// <summary>
        /// 한 행 삭제
        /// </summary>
        /// <param name="_mastCode">오피스 코드</param>
        /// <param name="_detSeq">상품 코드</param>
        /// <param name="_isCheckedValidity">입력값 검증 여부</param>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            string sQuery;
            int iOcode;
            int iPcode;

            // Both codes must parse as int; for example, "12" and "x" return false without any
            // query.
            if (int.TryParse(_mastCode, out iOcode) == false || int.TryParse(_detSeq, out iPcode) == false)
            {
                return false;
            }

            // Only the parsed integers reach the statement, never the raw strings.
            sQuery = string.Format("DELETE FROM {0} WHERE {1}={2} AND {3}={4}", TableName, CODE_FIELD1, iOcode, CODE_FIELD2, iPcode);

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            return true;
        }
        #endregion DeleteRow - 한 행 삭제 및 반환

        #region 입력 값 검증(IsValidInput)

        /// <summary>
        /// 입력값 검증
        /// </summary>
        /// <param name="_saveMode">AddNew/Edit</param>
        /// <param name="_dtRow">폼 데이터 테이블 행</param>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Base checks run first; the product code (pcode) must then pass IsValidCaseRequired.
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            // 상품
            if (this.IsValidCaseRequired(Resources.Str00081, CODE_FIELD2, _dtRow) == false)
            {
                return false;
            }

            return true;
        }
        #endregion 입력 값 검증(IsValidInput)

        #region 업무용 검증(Is_Valid)

        /// <summary>
        /// 키 삭제 검증
        /// </summary>
        /// <param name="_nidx"></param>
        /// <param name="_pcode"></param>
        public override bool IsValidDelete(string _nidx, string _pcode)
        {
            if (base.IsValidDelete(_nidx, _pcode) == false)
            {
                return false;
            }

            return true;
        }
        #endregion 업무용 검증(Is_Valid)

        #region GetNewRow - 새 행 반환(필수 필드 초기화)

        /// <summary>
        /// 새 행 반환
        /// </summary>
        /// <param name="_dtTable">상세정보 폼 데이터 테이블</param>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dr = base.GetNewRow(_dtTable);

            return dr;
        }
        #endregion GetNewRow - 새 행 반환(필수 필드 초기화)

        /// <summary>
        /// 삽입 가능 검증
        /// </summary>
        /// <param name="_dtRow">상세정보 폼 데이터 테이블 행</param>
        private bool IsValidInsertCheck(DataRow _dtRow)
        {
            string sQuery = string.Empty;

            // Looks up any existing row with the same pair, using the row's values through
            // ToString.
            sQuery = " SELECT * ";
            sQuery += string.Format(" FROM {0} AS a ", TABLE_NAME);
            sQuery += " WHERE a.ocode = " + _dtRow[CODE_FIELD1].ToString();
            sQuery += " AND a.pcode = " + _dtRow[CODE_FIELD2].ToString();

            // The query runs through GVar.Db rather than this table's m_db.
            DataTable dt = GVar.Db.GetDataTable(sQuery, true);
            // Any existing row blocks the insert. A null result is treated as no row, so the
            // insert is allowed.
            if (dt != null && dt.Rows.Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 단일 오피스/상품의 매입가를 기본공급가 비율로 재계산해 product_d.buyprice 에 저장
        /// </summary>
        /// <param name="_ocode">오피스 코드</param>
        /// <param name="_pcode">상품 코드</param>
        /// <param name="_price">기준 단가</param>
        /// <param name="_fee">기본공급가 비율(%) - null이면 DB에서 조회</param>
        public bool UpdateBuypriceByFee(int _ocode, int _pcode, double _price, double? _fee = null)
        {
            double dFee;

            // An explicit fee skips the database read. UpdateAllOfficeBuypriceByFee relies on this
            // to avoid a second lookup per office.
            if (_fee.HasValue)
            {
                dFee = _fee.Value;
            }
            else
            {
                string sSelect = string.Format("SELECT fee FROM {0} WHERE ocode = {1} AND pcode = {2}", TABLE_NAME, _ocode, _pcode);
                DataRow dr = m_db.GetDataRow(sSelect);
                // With no fee row, or a NULL fee, the method returns false and product_d is not
                // touched.
                if (dr == null || dr["fee"] == DBNull.Value)
                {
                    return false;
                }

                dFee = Convert.ToDouble(dr["fee"]);
            }

            // The base price and the fee percentage go to FnPrice.GetAddPercentPrice, and its
            // result becomes the new buyprice.
            double dBuyprice = FnPrice.GetAddPercentPrice(_price, dFee);

            string sUpdate = string.Format("UPDATE product_d SET buyprice = {0} WHERE ocode = {1} AND pcode = {2}", dBuyprice, _ocode, _pcode);
            // False when no product_d row matches this ocode and pcode.
            if (m_db.ExecuteNonQuery(sUpdate) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 특정 상품에 대해 기본공급가가 등록된 모든 오피스의 매입가를 재계산
        /// </summary>
        /// <param name="_pcode">상품 코드</param>
        /// <param name="_buyprice">기준 단가</param>
        /// <returns>업데이트된 오피스 개수</returns>
        public int UpdateAllOfficeBuypriceByFee(int _pcode, double _buyprice)
        {
            int iUpdated = 0;

            // Reads every office that has a fee row for this product.
            string sSelect = string.Format("SELECT ocode, fee FROM {0} WHERE pcode = {1}", TABLE_NAME, _pcode);
            DataTable dt = m_db.GetDataTable(sSelect, true);
            if (dt == null || dt.Rows.Count == 0)
            {
                return iUpdated;
            }

            foreach (DataRow dr in dt.Rows)
            {
                // Rows with a NULL fee are skipped and not counted.
                if (dr["fee"] == DBNull.Value)
                {
                    continue;
                }

                int iOcode = Convert.ToInt32(dr[CODE_FIELD1]);
                double dFee = Convert.ToDouble(dr["fee"]);

                // Only successful updates are counted. Example: three offices, one with a NULL fee
                // and one with no product_d row, returns 1.
                if (UpdateBuypriceByFee(iOcode, _pcode, _buyprice, dFee))
                {
                    iUpdated++;
                }
            }

            return iUpdated;
        }
    }
}
