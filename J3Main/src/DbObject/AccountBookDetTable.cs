/*
 * Maintains the detail lines of an accounting voucher in accountbook_d: it inserts, updates,
 * deletes and validates them, and writes before, after and deletion entries to accountbook_log. A
 * PaymentVoucher or DepositSlip line gets a paired cash-side row at seq + 1 with account 10100,
 * is_cash_side set, and debit and credit crossed. New lines therefore receive odd seqs, and
 * InsertCashAccount, UpdateCashAccount and DeleteCashAccount keep each pair in step as lines
 * change. When transfer-slip lines change or are deleted, CalcCashAmount recomputes cash_amt over
 * the voucher's slip_type 3 and 4 lines. UpdateRow logs through WriteUpdatedLog before it accepts
 * the row's changes, because the log reads the row's Original values. IsSkipLog is shared by both
 * log writers and turns them into no-ops that report success.
 */
using System;
using System.Text;
using System.Data;

using MjLib;
using MjLib.DB;
using System.Windows;

/**
 * @file
 * @brief 차대장 세부항목 테이블 관리 
 */

namespace J3Main.DbObject
{
    /**
     * @brief 회계전표 세부항목 테이블 관리
     * 
     * [TABLE] accountbook,accountbook_log \n
     * [FIELDS] midx, deptcode, dealdate \n
     */
    class AccountBookDetTable : TableBase
    {
        /** 회계전표 테이블명 */
        const string TABLE_NAME = "accountbook_d";
        /** 회계전표 마스터 테이블명 */
        const string MST_TABLE_NAME = "accountbook_m";
        /** 회계전표 로그 테이블명 */
        const string LOG_TABLE_NAME = "accountbook_log";
        /** 부모 항목코드 필드명 */
        const string MAST_CODE = "midx";
        /** 순번 필드명 */
        const string DET_SEQ = "seq";
        /// <summary>
        /// 로그 기록을 건너뜀
        /// </summary>
        public bool IsSkipLog { get; set; }

        /**
         * @brief DB작업을 수행할 Database 객체 \n
         * 부모 DB 작업을 수행할 Database 
         */
        public AccountBookDetTable(Database _db)
            : base(_db, TABLE_NAME, MAST_CODE, true, DET_SEQ, true)
        {
            // Logging is on by default. The base class receives the table name and midx and seq as
            // its two key fields; the two true flags are interpreted by TableBase.
            IsSkipLog = false;
        }

        /**
         * @brief 영수증 정보를 insert 한다\n
         * accountbook 테이블에 row를 insert하고 update한 결과 기록 \n
         *
         * @param _parm 추가적으로 받아 오는 매개변수
         * @param _isCheckedValidity 유효성검사 여부
         * @return 
         */
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            // Validation runs here unless the caller says it has already been done. A failed check
            // returns false before any SQL is built.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // slip_type is converted through sbyte to AccountBookType. The switch below and the
            // partner-row decision at the end both depend on it.
            AccountBookType slipType = (AccountBookType)Convert.ToSByte(_dtRow["slip_type"]);

            // cash_amt stored with the line is the debit amount for a PaymentVoucher, the credit
            // amount for a DepositSlip, and 0 for any other type or when that side is null. For
            // example, a PaymentVoucher with dr_amt 15000 stores cash_amt 15000.
            double cashAmt = 0;

            switch (slipType)
            {
                case AccountBookType.PaymentVoucher:
                    //1108 : 현금출금전표
                    if (_dtRow["dr_amt"] != DBNull.Value)
                        cashAmt = (double)_dtRow["dr_amt"];
                    break;
                case AccountBookType.DepositSlip:
                    //1102 : 현금입금전표
                    if (_dtRow["cr_amt"] != DBNull.Value)
                        cashAmt = (double)_dtRow["cr_amt"];
                    break;
                case AccountBookType.Debit:
                case AccountBookType.Credit:
                case AccountBookType.CloseDr:
                case AccountBookType.CloseCr:
                    break;
            }

            int detSeq;

            // A seq of 0 or less marks a line that has no number yet. The cast requires the seq
            // column to hold an int.
            if ((int)_dtRow[DET_SEQ] <= 0)
            {
                // Evaluated before a seq is taken. It decides whether existing lines must be
                // pushed back by InsertMidRow once the seq is known.
                bool isMidInsertedRow = IsMidInsertedRow(_dtRow);

                // 조회된 행 이후에 추가되면 중간에 순번을 끼워 넣고, 마지막 행 다음에 추가되면 마지막 순번을 추가한다.
                detSeq = GetNewDtlSeq(_dtRow, "", "");

                // A result of 0 or less means no seq could be assigned, and the insert stops with
                // nothing written. An even result is then raised to the next odd number, so 4
                // becomes 5, which leaves seq + 1 (6) for the cash-side partner row.
                if (detSeq <= 0)
                    return false;

                // 중간에 순번을 끼워 넣으면 원래 순번은 한칸 뒤로 밀린 다음 순번을 사용
                if (detSeq % 2 == 0)
                    detSeq++;
                    
                // Only a mid-list insert shifts existing lines. It is called with the final odd
                // seq, after the even-to-odd adjustment.
                if (isMidInsertedRow)
                {
                    InsertMidRow(detSeq, _dtRow, 2);
                }
            }
            else
            {
                // A seq already set by the caller is used unchanged, without the odd adjustment.
                detSeq = (int)_dtRow[DET_SEQ];
            }            

            StringBuilder sb = new StringBuilder();

            string query;

            // Values are appended in the same order as this 18-column list. Numbers and the
            // literals NULL and NOW() go through InsertAppendN, and text columns go through
            // InsertAppendA.
            query = "INSERT INTO " + TABLE_NAME +
                " (midx, seq, slip_type, account_code, ac_ccode, brief_no, brief_cont, dr_amt, cr_amt, input_type, cash_amt, charge_code, dept_code, billnote_code, data_created, data_creator, data_updater, taxclassification) VALUES (";
            
            m_db.InsertAppendN(sb, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(sb, detSeq);
            m_db.InsertAppendN(sb, _dtRow["slip_type"]);
            m_db.InsertAppendA(sb, _dtRow["account_code"]);
            // An empty or null ac_ccode, which gives "" through ToString, is stored as SQL NULL
            // rather than as empty text.
            if (string.IsNullOrEmpty(_dtRow["ac_ccode"].ToString()))
                m_db.InsertAppendN(sb, "NULL");
            else
                m_db.InsertAppendA(sb, _dtRow["ac_ccode"]);
            m_db.InsertAppendN(sb, _dtRow["brief_no"]);
            m_db.InsertAppendA(sb, _dtRow["brief_cont"]);
            m_db.InsertAppendN(sb, _dtRow["dr_amt"]);
            m_db.InsertAppendN(sb, _dtRow["cr_amt"]);
            m_db.InsertAppendN(sb, _dtRow["input_type"]);
            m_db.InsertAppendN(sb, cashAmt);
            m_db.InsertAppendN(sb, _dtRow["charge_code"]);
            m_db.InsertAppendN(sb, _dtRow["dept_code"]);
            m_db.InsertAppendA(sb, _dtRow["billnote_code"]);
            // data_created comes from the database clock, not from the application.
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);

            // An empty taxclassification is set to 0 on the row itself, so the in-memory row
            // matches what is stored.
            if (_dtRow["taxclassification"].ToString() == "")
            {
                _dtRow["taxclassification"] = 0;
            }
            m_db.InsertAppendN(sb, _dtRow["taxclassification"]);

            sb.Append(")");
            query += sb.ToString();

            // Zero affected rows counts as failure. The row keeps its pending changes, and no cash
            // partner is written.
            if (m_db.ExecuteNonQuery(query) <= 0)
                return false;

            // The final seq is written back to the row's second key before AcceptChanges, so the
            // row becomes Unchanged with its stored key. Later edits are compared against these
            // values, and InsertCashAccount reads seq from this row.
            _dtRow[KeyField2] = detSeq;
            // Both timestamps on the row use the local clock, while the stored data_created came
            // from the database's NOW().
            DateTime now = DateTime.Now;
            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;
            _dtRow.AcceptChanges();

            // Only the two cash voucher types get a partner row, inserted after the main row has
            // succeeded. The partner insert's result does not change the true returned here.
            if (slipType == AccountBookType.PaymentVoucher || slipType == AccountBookType.DepositSlip)
                InsertCashAccount(_dtRow);

            return true;
        }

        /**
         * @brief 수지계정 현금 관계계정 추가 \n
         *
         * @param _dtRow accountbook_d 테이블의 행
         * @return 추가 성공시 TRUE, 실패시 FALSE 반환
         */
        bool InsertCashAccount(DataRow _dtRow)
        {
            int detSeq = (int)_dtRow[DET_SEQ] + 1;

            StringBuilder sb = new StringBuilder();

            string query;

            // is_cash_side is written as 1, and UpdateCashAccount and DeleteCashAccount find the
            // partner by midx, seq + 1 and this flag.
            query = "INSERT INTO " + TABLE_NAME +
                " (midx, seq, slip_type, account_code, ac_ccode, brief_no, brief_cont, dr_amt, cr_amt, is_cash_side, data_created, data_creator, data_updater) VALUES (";

            m_db.InsertAppendN(sb, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(sb, detSeq);
            m_db.InsertAppendN(sb, _dtRow["slip_type"]);

            // 10100 : 현금
            m_db.InsertAppendA(sb, "10100");
            m_db.InsertAppendA(sb, _dtRow["ac_ccode"]);
            m_db.InsertAppendN(sb, _dtRow["brief_no"]);
            m_db.InsertAppendA(sb, _dtRow["brief_cont"]);
            // Debit and credit are crossed: the line's cr_amt goes into dr_amt and its dr_amt into
            // cr_amt. For example, a line with dr_amt 15000 and cr_amt null yields a partner with
            // dr_amt null and cr_amt 15000.
            m_db.InsertAppendN(sb, _dtRow["cr_amt"]);
            m_db.InsertAppendN(sb, _dtRow["dr_amt"]);
            m_db.InsertAppendN(sb, 1);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            sb.Append(")");
            query += sb.ToString();

            if (m_db.ExecuteNonQuery(query) <= 0)
                return false;

            return true;
        }

        /**
         * @brief 영수증 정보를 update 한다\n
         * accountbook 테이블의 row를 update하고 update한 결과 기록 \n
         *
         * @param _dtRow UPDATE 하고자 하는 레코드(현재값)
         * @param _parm 추가적으로받아오는 매개변수(변경전 row)
         * @param _isCheckedValidity 유효성검사 여부
         * @return SQL문 실행 결과가 있으면 TRUE, 없으면 FALSE
         */
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            // As in InsertRow, a failed validation returns false before any change to the row.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            // _parm 은 항상 _dtRow 의 변경전 레코드이다 (Current Row 와 Original Row)
            DataRow dtRowOri = _parm as DataRow;

            // Reading the Original version requires the row to have one. A freshly added,
            // never-accepted row makes DataRow throw here.
            AccountBookType oriSlipType = (AccountBookType)Convert.ToSByte(_dtRow["slip_type", DataRowVersion.Original]);
            AccountBookType curSlipType = (AccountBookType)Convert.ToSByte(_dtRow["slip_type"]);

            // 전표구분 유형에 맞지 않는 차변 대변 데이터를 바꿈
            AccountDrCrType acntDrCrType;
            AccountDrCrType ocntDrCrType;

            // acntDrCrType is derived from the original slip type and ocntDrCrType from the
            // current one. They are compared below to decide whether the amounts must change
            // sides.
            acntDrCrType = GMod.GetAcntDrCr(oriSlipType);
            ocntDrCrType = GMod.GetAcntDrCr(curSlipType);

            // The original account and amounts are copied now because AcceptChanges further down
            // overwrites the Original values, and step [3] compares against these copies. Null
            // amounts count as 0.
            string oriAccCode = _dtRow["account_code", DataRowVersion.Original].ToString();
            double oriDrAmt = _dtRow["dr_amt", DataRowVersion.Original] == DBNull.Value ? 
                0 : (double)_dtRow["dr_amt", DataRowVersion.Original];
            double oriCrAmt = _dtRow["cr_amt", DataRowVersion.Original] == DBNull.Value ? 
                0 : (double)_dtRow["cr_amt", DataRowVersion.Original];

            // Amounts are moved only when the slip type changed and the debit/credit side of the
            // type changed too.
            if (oriSlipType != curSlipType && acntDrCrType != ocntDrCrType)
            {
                // A side value of 0 is tested against a filled cr_amt, and Credit against a filled
                // dr_amt. For example, a line with dr_amt null and cr_amt 8000 moved to a type
                // whose side value is 0 ends with dr_amt 8000 and cr_amt null.
                if (((int)ocntDrCrType == 0 && _dtRow["cr_amt"] != DBNull.Value) ||
                    (ocntDrCrType == AccountDrCrType.Credit && _dtRow["dr_amt"] != DBNull.Value))
                {
                    object temp = _dtRow["dr_amt"];
                    _dtRow["dr_amt"] = _dtRow["cr_amt"];
                    _dtRow["cr_amt"] = temp;
                }
            }


            // Computed after the swap, so cash_amt follows the amounts as they will be stored,
            // with the same rule as in InsertRow.
            double cashAmt = 0;

            switch (curSlipType)
            {
                case AccountBookType.PaymentVoucher:
                    //1108 : 현금출금전표
                    if (_dtRow["dr_amt"] != DBNull.Value)
                        cashAmt = (double)_dtRow["dr_amt"];
                    break;
                case AccountBookType.DepositSlip:
                    //1102 : 현금입금전표
                    if (_dtRow["cr_amt"] != DBNull.Value)
                        cashAmt = (double)_dtRow["cr_amt"];
                    break;
                case AccountBookType.Debit:
                case AccountBookType.Credit:
                case AccountBookType.CloseDr:
                case AccountBookType.CloseCr:
                    break;
            }

            //[1] 전표 정보 update
            StringBuilder sb = new StringBuilder();
            string query;

            query = "UPDATE " + TABLE_NAME + " SET ";

            // midx and seq are not in the SET list; only the WHERE clause uses them.
            m_db.UpdateAppendN(sb, _dtRow, "slip_type");
            m_db.UpdateAppendA(sb, _dtRow, "account_code");
            m_db.UpdateAppendA(sb, _dtRow, "ac_ccode");
            m_db.UpdateAppendN(sb, _dtRow, "brief_no");
            m_db.UpdateAppendA(sb, _dtRow, "brief_cont");
            m_db.UpdateAppendN(sb, _dtRow, "dr_amt");
            m_db.UpdateAppendN(sb, _dtRow, "cr_amt");
            m_db.UpdateAppendN(sb, "cash_amt", cashAmt);
            m_db.UpdateAppendN(sb, _dtRow, "charge_code");
            m_db.UpdateAppendN(sb, _dtRow, "dept_code");
            m_db.UpdateAppendA(sb, _dtRow, "billnote_code");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            // The row is located by its two key values, formatted unquoted into the WHERE clause.
            sb.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2]);

            query += sb.ToString();

            // No affected row returns false before logging and before AcceptChanges, so the row
            // keeps its pending changes.
            if (m_db.ExecuteNonQuery(query) <= 0)
                return false;

            _dtRow["data_updated"] = DateTime.Now;

            //데이타 변경 이력 저장
            WriteUpdatedLog(dtRowOri, _dtRow, -1, _dataInputPath);
            // AcceptChanges runs only after logging, because WriteUpdatedLog compares Original
            // with current values. Once accepted, the two versions are equal.
            _dtRow.AcceptChanges();

            //[2] 현찰 정보도 같이 update
            string currAccCode;
            double currDrAmt, currCrAmt;

            // Current values are read after the swap and after AcceptChanges. Null amounts count
            // as 0, matching the original copies above.
            currAccCode = _dtRow["account_code"].ToString();
            currDrAmt = _dtRow["dr_amt"] == DBNull.Value ? 0 : (double)_dtRow["dr_amt"];
            currCrAmt = _dtRow["cr_amt"] == DBNull.Value ? 0 : (double)_dtRow["cr_amt"];

            // With an unchanged slip type, only the two cash types have a partner to refresh. Its
            // amounts are crossed again from the current line.
            if (oriSlipType == curSlipType)
            {
                if (oriSlipType == AccountBookType.PaymentVoucher || oriSlipType == AccountBookType.DepositSlip)
                    UpdateCashAccount(_dtRow);
            }
            else
            {
                // Between the two cash types, the partner already exists and is updated.
                // Otherwise, moving from a transfer type to a non-transfer type inserts a partner
                // at seq + 1, and the reverse move deletes it. Any other change leaves partner
                // rows untouched.
                if ((oriSlipType == AccountBookType.PaymentVoucher || oriSlipType == AccountBookType.DepositSlip) &&
                    (curSlipType == AccountBookType.PaymentVoucher || curSlipType == AccountBookType.DepositSlip))
                {
                    UpdateCashAccount(_dtRow);
                }
                else if (GMod.IsAcntTransferSlip(oriSlipType) && GMod.IsAcntTransferSlip(curSlipType) == false)
                    InsertCashAccount(_dtRow);
                else if (GMod.IsAcntTransferSlip(oriSlipType) == false && GMod.IsAcntTransferSlip(curSlipType))
                    DeleteCashAccount((int)_dtRow[KeyField], (int)_dtRow[KeyField2]);
            }

            //[3] 현찰 잔액 정보도 같이 update (거래전표라도 채권채무정리구분이 2인 전표의 경우 잔액 재계산)
            if (GMod.IsAcntTransferSlip(oriSlipType) || GMod.IsAcntTransferSlip(curSlipType))
            {
                // Recalculation is needed only when slip type, account or either amount differs
                // from the captured originals. For example, dr_amt going from 3000 to 4000
                // triggers it, while a change to brief_cont alone does not.
                if (oriSlipType != curSlipType ||
                    oriAccCode != currAccCode ||
                    oriDrAmt != currDrAmt ||
                    oriCrAmt != currCrAmt)
                {
                    CalcCashAmount((int)_dtRow[KeyField]);
                }
            }

            return true;
        }

        /**
         * @brief 수지계정 현금 관계계정 수정 \n
         *
         * @param _dtRow accountbook_d 테이블의 행
         * @return 수정 성공시 TRUE, 실패시 FALSE 반환
         */
        bool UpdateCashAccount(DataRow _dtRow)
        {
            // The partner's seq is the line's second key plus 1. account_code is not in the SET
            // list, so the partner keeps 10100.
            int detSeq = (int)_dtRow[KeyField2] + 1;

            StringBuilder sb = new StringBuilder();

            string query;

            query = "UPDATE " + TABLE_NAME + " SET ";

            m_db.UpdateAppendN(sb, _dtRow, "slip_type");
            m_db.UpdateAppendA(sb, _dtRow, "ac_ccode");
            m_db.UpdateAppendN(sb, _dtRow, "brief_no");
            m_db.UpdateAppendA(sb, _dtRow, "brief_cont");
            // Amounts are crossed exactly as in InsertCashAccount, which keeps the pair mirrored
            // after an edit.
            m_db.UpdateAppendN(sb, "dr_amt", _dtRow["cr_amt"]);
            m_db.UpdateAppendN(sb, "cr_amt", _dtRow["dr_amt"]);

            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            // is_cash_side=true restricts the update to partner rows, so a regular line that
            // happens to sit at seq + 1 is not touched.
            sb.AppendFormat(" WHERE midx={0} AND seq={1} AND is_cash_side=true", _dtRow[KeyField], detSeq);

            query += sb.ToString();

            // Only a negative result is failure. Zero matched rows, for example when no partner
            // exists, still returns true.
            if (m_db.ExecuteNonQuery(query) < 0)
                return false;

            return true;
        }

        /**
         * @brief 수지계정 현금 관계계정 삭제 \n
         *
         * @param _midx 마스터 코드
         * @param _seq 순번
         * @return 삭제 성공시 TRUE, 실패시 FALSE 반환
         */
        bool DeleteCashAccount(int _midx, int _seq)
        {
            // The partner is addressed as seq + 1 with is_cash_side set, the same rule used when
            // it was inserted.
            int detSeq = _seq + 1;

            StringBuilder sb = new StringBuilder();

            sb.Append("DELETE FROM " + TABLE_NAME);
            sb.AppendFormat(" WHERE midx={0} AND seq={1} AND is_cash_side=true", _midx, detSeq);

            string query = sb.ToString();

            // As in UpdateCashAccount, deleting nothing is not treated as failure.
            if (m_db.ExecuteNonQuery(query) < 0)
                return false;

            return true;
        }

        /**
         * @brief 입출금전표군의 현금발생액 계산 \n
         *
         * @param _midx accountbook_d 의 마스터 코드
         */
        void CalcCashAmount(int _midx)
        {
            StringBuilder sb = new StringBuilder();

            // This method works through GVar.Db rather than the instance's m_db, for reading and
            // for every update below.
            sb.Append("SELECT seq, slip_type, account_code, dr_amt, cr_amt, cash_amt");
            sb.Append(" FROM accountbook_d");
            sb.AppendFormat(" WHERE midx = {0}", _midx);
            sb.Append(" AND slip_type IN (3, 4)"); //3,4 : 입출금전표.
            // Lines whose dr and cr, with nulls as 0, add up to 0 are left out. They neither open
            // groups nor receive a new cash_amt.
            sb.Append(" AND IFNULL(dr_amt, 0) + IFNULL(cr_amt, 0) <> 0");
            sb.Append(" ORDER BY seq");

            DataTable dtTemp = GVar.Db.GetDataTable(sb.ToString(), true, false);

            // With no qualifying lines, nothing is changed.
            if (dtTemp == null || dtTemp.Rows.Count == 0)
                return;

            // Without any 10100 line there is no cash to hand out. Every slip_type 3 and 4 line of
            // the voucher, including zero-amount ones the query skipped, is set to 0 in one
            // statement.
            if (dtTemp.Select("account_code = '10100'").Length == 0) // 10100: 현금.
            {
                // 출금에 현금계정 처리 거래전표가 하나도 없으면
                // 발생금액을 무조건 0으로 업데이트함
                sb.Clear();
                sb.Append("UPDATE accountbook_d");
                sb.Append(" SET cash_amt = 0");
                sb.AppendFormat(" WHERE midx = {0}", _midx);
                sb.Append(" AND slip_type IN (3, 4)"); // 3,4 : 입출금전표.

                GVar.Db.ExecuteNonQuery(sb.ToString());
                dtTemp.Dispose();
                return;
            }

            // grp_no exists only in this in-memory table and is never written to the database.
            dtTemp.Columns.Add("grp_no", typeof(int));

            // curCrAmt accumulates dr_amt and curDrAmt accumulates cr_amt; only their equality
            // matters.
            double curCrAmt = 0;
            double curDrAmt = 0;
            int grpNo = 0;
            double currAvailAmt;

            // A new group opens whenever the running totals are equal before a line, which
            // includes the first line at 0 = 0. For example, dr 1000, then cr 1000, then dr 500
            // gives groups 1, 1 and 2.
            foreach (DataRow dr in dtTemp.Rows)
            {
                // 차변 합계와 대변 합계가 같은 경우 새로운 그룹
                if (curCrAmt == curDrAmt)
                    grpNo++;

                dr["grp_no"] = grpNo;

                curCrAmt += dr["dr_amt"] == DBNull.Value ? 0 : (double)dr["dr_amt"];
                curDrAmt += dr["cr_amt"] == DBNull.Value ? 0 : (double)dr["cr_amt"];
            }

            // 그룹별로 계산
            for (int i = 1; i <= grpNo; i++)
            {
                // Two mirrored passes per group. Pass 0 spreads the dr_amt of 10100 lines of type
                // 3 over the non-cash type 4 lines by their cr_amt. Pass 1 spreads the cr_amt of
                // 10100 lines of type 4 over the non-cash type 3 lines by their dr_amt.
                for (int j = 0; j <= 1; j++)
                {
                    string drCrFieldName, crDrFieldName;
                    int slipType1, slipType2;

                    if (j == 0)
                    {
                        drCrFieldName = "dr_amt";
                        crDrFieldName = "cr_amt";
                        slipType1 = 3; //3 : 출금전표.
                        slipType2 = 4; //4 : 입금전표.
                    }
                    else
                    {
                        drCrFieldName = "cr_amt";
                        crDrFieldName = "dr_amt";
                        slipType1 = 4; //4 : 입금전표.
                        slipType2 = 3; //3 : 출금전표.
                    }

                    // 현금 계정의 가용가액
                    object temp = dtTemp.Compute(string.Format("SUM({0})", drCrFieldName), string.Format("grp_no = {0} AND slip_type = {1} AND account_code = '10100'", i, slipType1));

                    // Compute returns DBNull when the group has no matching 10100 line, and that
                    // is treated as no cash available.
                    if (temp == DBNull.Value)
                        currAvailAmt = 0;
                    else
                        currAvailAmt = (double)temp;

                    // 나감 계정별 발생 가액 = 
                    //      현금 가용가액 >= 대변가액
                    //          대변가액
                    //      그외   
                    //          현금 가용가액
                    //      대변가액 보다 남는 부분과 음수가 나오는 부분은 모두 계산 종료시킴 
                    //

                    DataRow[] drs = dtTemp.Select(string.Format("grp_no = {0} AND slip_type = {1} AND account_code <> '10100'", i, slipType2));

                    double cashAmt;
                    // drAmt is the cash still left and shrinks line by line. For example, 1000
                    // available over lines of 600 and 700 gives 600, then 400, and a third line
                    // would get 0.
                    double drAmt = currAvailAmt;

                    // Lines are visited in the order Select returns them from the table, which the
                    // query loaded ordered by seq.
                    foreach (var dr in drs)
                    {
                        if (drAmt <= 0) // 현금가용액이 0보다 작으면 계산발생금액을 0으로 setting
                        {
                            cashAmt = 0;
                        }
                        else
                        {
                            // 대변가액이 null 일경우 0으로 치환하여 계산
                            double crAmt = dr[crDrFieldName] == DBNull.Value ? 0 : (double)dr[crDrFieldName];
                            // Each line takes the smaller of its own amount and the cash still
                            // left.
                            cashAmt = crAmt <= drAmt ? crAmt : drAmt;

                            drAmt -= cashAmt;
                        }

                        // Only values that differ are written back, one UPDATE per line. The temp
                        // row is accepted so the table mirrors what was stored.
                        if ((double)dr["cash_amt"] != cashAmt)
                        {
                            // 현재 값과 다를 때만 수정하여 갱신
                            dr["cash_amt"] = cashAmt;
                            dr.AcceptChanges();

                            sb.Clear();
                            sb.Append("UPDATE accountbook_d");
                            sb.AppendFormat(" SET cash_amt = {0}", cashAmt);
                            // The update is keyed by midx and the line's seq.
                            sb.AppendFormat(" WHERE midx = {0} AND seq = {1}", _midx, dr[DET_SEQ]);

                            GVar.Db.ExecuteNonQuery(sb.ToString());
                        }
                    }
                }
            }

            // Also disposed on the early return above; the no-lines return does not reach either
            // call.
            dtTemp.Dispose();
        }

        /**
         * @brief 세부 항목을 삭제한다\n
         * 대응하는 현금 관계계정을 삭제하거나 발생금액을 다시 계산 \n
         *
         * @param _mastCode 마스터 코드
         * @param _detSeq 순번
         * @param _isCheckedValidity 유효성검사 여부
         * @return 삭제 성공시 TRUE, 실패시 FALSE
         */
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq))
                return false;

            // 삭제할 slipType 을 구함
            AccountBookType slipType = AccountBookType.None;
            // slip_type is read before the delete because the row is gone afterwards. If either
            // key is not an integer or no row is found, slipType stays None.
            StringBuilder sb = new StringBuilder();

            int midx, seq;
            if (int.TryParse(_mastCode, out midx) && int.TryParse(_detSeq, out seq))
            {
                sb.Append("SELECT slip_type");
                sb.AppendFormat(" FROM {0}", TableName);
                sb.AppendFormat(" WHERE midx = {0} AND seq = {1}", midx, seq);

                DataRow dr = m_db.GetDataRow(sb.ToString());

                if (dr != null)
                {
                    slipType = (AccountBookType)Convert.ToSByte(dr["slip_type"]);
                }
            }

            // 순번을 지정해서 삭제
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                // A failed delete shows a message box and returns false. No partner removal or
                // recalculation follows.
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);

                return false;
            }

            // 2가지 모두 전표의 경우
            if (!GMod.IsAcntTransferSlip(slipType))
            {
                // 대응하는 입출금 전표 내역이 있으면 삭제

                DeleteCashAccount(Int32.Parse(_mastCode), Int32.Parse(_detSeq));
            }
            else
            {
                // 발생금액 계산
                CalcCashAmount(Int32.Parse(_mastCode));
            }

            // By here the line is deleted. A non-transfer slip type has also had its cash partner
            // at seq + 1 removed; otherwise cash_amt has been recomputed for the voucher. Neither
            // result changes the true returned.
            return true;
        }

        /**
         * @brief 상세 레코드의 유효성 검사\n
         * 등록, 수정시에 컨트롤에 입력된 항목의 유효성 검사 \n
         * 필수 항목은 값이 들어 있는지 검사 \n
         * 필수 항목이 입력되지 않으면 필수항목 경고
         *
         * @param _saveMode 등록인지 수정인지 표시(SaveMode.ADDNEW, SaveMode.EDIT)
         * @return 입력값이 모두 유효하면 TRUE, 그렇지 않으면 FALSE 반환
         */
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Base rules run first; their failure ends validation immediately.
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;
            
            bool isDepositSlip = false;
            AccountBookType slipType = (AccountBookType)Convert.ToSByte(_dtRow["slip_type"]);

            // PaymentVoucher and DepositSlip lines receive an automatic 10100 partner, so the line
            // itself may not use 10100. The error code, message and field are left for the caller
            // to show.
            if (slipType == AccountBookType.PaymentVoucher || slipType == AccountBookType.DepositSlip)
                isDepositSlip = true;

            //현금계정 사용 불가
            if (isDepositSlip)
            {
                if (_dtRow["account_code"].ToString() == "10100")
                {
                    LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                    LastInvalidErrMessage = J3Main.Properties.Resources.Str06641;
                    LastInvalidErrField = "account_code";
                    return false;
                }
            }

            // 필드의 필수조건 유효성 검사
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str00742, "account_code", _dtRow))
                return false;

            // 필드의 Length 유효성 검사
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str01097, "brief_cont", _dtRow, 100))
                return false;

            // 필드 숫자 항목의 유효성 검사
            if (!IsValidCaseRange(J3Main.Properties.Resources.Str00715, "dr_amt", _dtRow, -999999999999, 999999999999))
                return false;

            // 필드 숫자 항목의 유효성 검사
            if (!IsValidCaseRange(J3Main.Properties.Resources.Str00714, "cr_amt", _dtRow, -999999999999, 999999999999))
                return false;

            // Reached only when every check above passed. In order: account_code is required,
            // brief_cont has at most 100 characters, and dr_amt and cr_amt each lie between
            // -999,999,999,999 and 999,999,999,999.
            return true;      
        }


        /**
         * @brief 레코드 삭제시 유효성 검사\n
         * 레코드를 삭제할 수 있는지를 판단하여 결과를 반환 \n
         *
         * @return 레코드 삭제 가능 여부(가능 : TRUE, 불가능 : FALSE)
         */
        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            // 세부 항목이 내려참조하는 테이블이 없으므로 
            // 무조건 TRUE 반환
            return true;
        }

        /**
         * @brief 신규 행 추가시 초기값 반환 \n
         *
         * @param _dtTable 데이터를 추가할 테이블
         * @return 초기화된 DataRow객체
         */
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Delegates with position -1; the base overload interprets the position.
            return GetNewRow(_dtTable, -1);
        }

        /**
         * @brief 신규 행 추가시 초기값 반환 \n
         *
         * @param _dtTable 데이터를 추가할 테이블
         * @return 초기화된 DataRow객체
         */
        public override DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {
            // New lines default to PaymentVoucher, so unless the type is changed, inserting them
            // also creates a cash partner. Amounts, brief_no, ac_ccode and billnote_code start as
            // null.
            DataRow dtRow = base.GetNewRow(_dtTable, _insertPos);

            dtRow["ac_ccode"] = DBNull.Value;
            dtRow["brief_no"] = DBNull.Value;
            //전표구분
            dtRow["slip_type"] = AccountBookType.PaymentVoucher;

            dtRow["dr_amt"] = DBNull.Value;
            dtRow["cr_amt"] = DBNull.Value;
            dtRow["billnote_code"] = DBNull.Value;

            return dtRow;
        }

        /**
         * @brief 로그 기록 \n
         * 행삭제시 삭제된 행의 값들을 로그 데이터 베이스에 기록
         */
        public bool WriteDeletedLog(DataRow _dtRowMst, DataRow _dtRowDet, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            // With logging skipped, true is returned so callers proceed as if the entry were
            // written.
            if (IsSkipLog)
                return true;

            string query;
            StringBuilder sb = new StringBuilder();

            // Values below follow the same order as this 24-column list.
            query = string.Format ("INSERT INTO {0} (part, midx, seq, dealdate, ocode, account_code, ac_ccode, brief_no, brief_cont, dr_amt, cr_amt, charge_code, dept_code, pc_mac, pc_ip, pc_name, app_ver, app_code, data_created, data_creator, slip_data_created, slip_data_creator, remarks, input_type) VALUES (", LOG_TABLE_NAME);

            m_db.InsertAppendN (sb, 2); // part: 0 before, 1 after an edit (WriteUpdatedLog), 2 deleted
            // midx, dealdate, ocode, data_created and remarks come from the master row; the line
            // fields and slip_data_creator come from the detail row.
            m_db.InsertAppendN (sb, _dtRowMst[MAST_CODE]);
            m_db.InsertAppendN (sb, _dtRowDet [DET_SEQ]);
            m_db.InsertAppendD(sb, _dtRowMst["dealdate"]);
            m_db.InsertAppendN(sb, _dtRowMst["ocode"]);

            m_db.InsertAppendA(sb, _dtRowDet["account_code"]);
            m_db.InsertAppendA(sb, _dtRowDet["ac_ccode"]);
            m_db.InsertAppendN(sb, _dtRowDet["brief_no"]);
            m_db.InsertAppendA(sb, _dtRowDet["brief_cont"]);
            m_db.InsertAppendN(sb, _dtRowDet["dr_amt"]);
            m_db.InsertAppendN(sb, _dtRowDet["cr_amt"]);
            m_db.InsertAppendN(sb, _dtRowDet["charge_code"]);
            m_db.InsertAppendN(sb, _dtRowDet["dept_code"]);

            // Identifies the workstation and application version that performed the delete.
            m_db.InsertAppendA(sb, GVar.MyPC.MacAddress);
            m_db.InsertAppendA(sb, GVar.MyPC.ExternalIPAddress);
            m_db.InsertAppendA(sb, GVar.MyPC.MyComputerName);
            m_db.InsertAppendA(sb, GVar.AppVer);
            m_db.InsertAppendN(sb, (int)ProgramCode.ACCOUNTBOOK);

            m_db.InsertAppendN(sb, "NOW()");
            // data_creator is the logged-in user writing the log entry, and data_created is the
            // database's NOW().
            m_db.InsertAppendN (sb, GVar.LoginUser.UserCode);
            // The master's data_created must hold a DateTime for this cast and is stored as
            // formatted text.
            m_db.InsertAppendA(sb, ((DateTime)_dtRowMst["data_created"]).ToString("yyyy-MM-dd HH:mm:ss"));
            m_db.InsertAppendN(sb, _dtRowDet["data_creator"]);
            m_db.InsertAppendA(sb, _dtRowMst["remarks"]);
            m_db.InsertAppendN(sb, Convert.ToInt32(_dataInputPath));
            
            sb.Append(")");

            query += sb.ToString();
            // Zero affected rows is reported as failure.
            if (m_db.ExecuteNonQuery(query) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Writes a paired before/after entry when the master's midx, dealdate or ocode, or any of
        /// the listed detail fields, differs from its Original value. Unchanged rows write nothing
        /// and return true. The before entry's auto-increment id is stored in the after entry's
        /// logno, linking the two.
        /// </summary>
        public bool WriteUpdatedLog(DataRow _dtRowMst, DataRow _dtRowDet, int _newSeq = -1, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (IsSkipLog)
                return true;

            // 수정시에만 로그에 기록
            // 두 행을 비교하여 달라진 값이 있는지 확인하여 수정이 있을 경우에만 로그에 기록
            bool isModified = false;

            // Only a Modified row carries distinct Original values to compare. Equals treats two
            // DBNull values as equal.
            if (_dtRowMst.RowState == DataRowState.Modified)
            {
                // 수정레코드의 원래행
                string[] checkFields = { MAST_CODE, "dealdate", "ocode" };
                for (int i = 0; i < checkFields.Length; i++)
                {
                    if (!_dtRowMst[checkFields[i], DataRowVersion.Current].Equals(_dtRowMst[checkFields[i], DataRowVersion.Original]))
                    {
                        isModified = true;
                        break;
                    }
                }
            }

            // For a Modified row, the Default version is the Current one, so this compares the
            // edited value with the original.
            if (!isModified && _dtRowDet.RowState == DataRowState.Modified)
            {
                // 수정레코드 새로운 행
                string[] checkFields = {"account_code", "ac_ccode", "brief_no", "brief_cont", "dr_amt", "cr_amt", "charge_code", "dept_code", "remarks" };
                for (int i = 0; i < checkFields.Length; i++)
                {
                    if (!_dtRowDet[checkFields[i], DataRowVersion.Default].Equals(_dtRowDet[checkFields[i], DataRowVersion.Original]))
                    {
                        isModified = true;
                        break;
                    }
                }
            }

            // Nothing relevant changed, so no entry is written and the call counts as success.
            if (!isModified)
                return true;


            string query;
            StringBuilder sb = new StringBuilder();

            int logno = 0;
            DataRowVersion verInfo;
            string logNoFieldName;
            int seq;

            // 변경 전 정보와 변경 후 정보를 차례로 기록
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    //0번은 변경 된 원래 정보를 담고 있음
                    verInfo = DataRowVersion.Original;
                    logNoFieldName = string.Empty;
                    // The before entry always uses the row's current seq. The after entry uses
                    // _newSeq when the line was given a new position.
                    seq = (int)_dtRowDet[DET_SEQ];
                }
                else
                {
                    //1번은 변경 된 신규 정보를 담고 있음
                    verInfo = DataRowVersion.Default;
                    logNoFieldName = "logno, ";
                    if (_newSeq == -1)
                    seq = (int)_dtRowDet[DET_SEQ];
                    else
                        seq = _newSeq;
                }

                // {1} adds logno to the column list only for the after entry, matching the extra
                // first value appended just below.
                query = string.Format ("INSERT INTO {0} ({1}part, midx, seq, dealdate, ocode, account_code, ac_ccode, brief_no, brief_cont, dr_amt, cr_amt, charge_code, dept_code, pc_mac, pc_ip, pc_name, app_ver, app_code, data_created, data_creator, slip_data_created, slip_data_creator, remarks, input_type) VALUES (", LOG_TABLE_NAME, logNoFieldName);

                if (i == 1)
                    m_db.InsertAppendN(sb, logno);

                // part is 0 for the before entry and 1 for the after entry; WriteDeletedLog uses
                // 2.
                m_db.InsertAppendN(sb, i);
                m_db.InsertAppendN(sb, _dtRowMst[MAST_CODE, verInfo]);
                m_db.InsertAppendN(sb, seq);
                m_db.InsertAppendD(sb, _dtRowMst["dealdate", verInfo]);
                m_db.InsertAppendN(sb, _dtRowMst["ocode", verInfo]);
                
                m_db.InsertAppendA(sb, _dtRowDet["account_code", verInfo]);
                m_db.InsertAppendA(sb, _dtRowDet["ac_ccode", verInfo]);
                m_db.InsertAppendN(sb, _dtRowDet["brief_no", verInfo]);
                m_db.InsertAppendA(sb, _dtRowDet["brief_cont", verInfo]);
                m_db.InsertAppendN(sb, _dtRowDet["dr_amt", verInfo]);
                m_db.InsertAppendN(sb, _dtRowDet["cr_amt", verInfo]);
                m_db.InsertAppendN(sb, _dtRowDet["charge_code", verInfo]);
                m_db.InsertAppendN(sb, _dtRowDet["dept_code", verInfo]);

                if (i == 0)
                    {
                    // Original Version 로그를 원용 InputPC 단말기에서 저장됨으로 
                    // 실시간 모니터링 단말기에서 로그기록처리 하지 않도록 한다.
                    m_db.InsertAppendA(sb, "");
                    m_db.InsertAppendA(sb, "");
                    m_db.InsertAppendA(sb, "");
                    m_db.InsertAppendA(sb, "");
                    }
                else
                    {
                    m_db.InsertAppendA(sb, GVar.MyPC.MacAddress);
                    m_db.InsertAppendA(sb, GVar.MyPC.ExternalIPAddress);
                    m_db.InsertAppendA(sb, GVar.MyPC.MyComputerName);
                    m_db.InsertAppendA(sb, GVar.AppVer);
                    }
                m_db.InsertAppendN(sb, (int)ProgramCode.ACCOUNTBOOK);

                m_db.InsertAppendN(sb, "NOW()");
                m_db.InsertAppendN(sb, GVar.LoginUser.UserCode);
                // slip_data_created and slip_data_creator take the master's current values in both
                // entries; remarks follows the version of the entry.
                m_db.InsertAppendA(sb, ((DateTime)_dtRowMst["data_created"]).ToString("yyyy-MM-dd HH:mm:ss"));
                m_db.InsertAppendN(sb, _dtRowMst["data_creator"]);
                m_db.InsertAppendA(sb, _dtRowMst["remarks", verInfo]);
                m_db.InsertAppendN(sb, Convert.ToInt32(_dataInputPath));

                sb.Append(")");

                query += sb.ToString();

                // If the before entry fails, the after entry is never written.
                if (m_db.ExecuteNonQuery(query) <= 0)
                    return false;

                // 자동 increment 숫자를 얻기 위함
                if (i == 0)
                {
                    // The before entry's auto-increment id, saved so the after entry can reference
                    // it in logno.
                    logno = m_db.GetLastInsertID();
                }

                // sb is reused between the two entries, so it must be emptied, or the second query
                // would carry the first entry's values.
                sb.Clear();
            }
            return true;
        }
    }
}
