/*
 * Keeps one cash-book entry in memory as a master row plus its detail rows, and writes each change
 * to the database right away. CreateMaster or LoadAccountBook sets the current master. Its key in
 * m_MasterIndex is then stamped on every detail added through AddDetail or AddDetailBillNote, both
 * of which go through AddDetailMain. The update and delete calls work on the in-memory rows by
 * index, and they return false or -1 when no master is current. A validation failure is shown to
 * the user in a message box before the call returns failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    /// <summary>
    /// 금전출납부 입력용 클래스
    /// 마스터데이타를 조회가능하고, 새로운 거래내역을 입력하고 삭제하고 업데이트하는 등의
    /// 기능을 수행한다.
    /// </summary>
    class AccountBookCreate
    {
        /// <summary>
        /// m_dbMst and m_dbDet build, validate and write rows. m_dtTableMst and m_dtTableDet hold
        /// the current entry's rows, and m_dtRowMst is the master row that detail inserts and
        /// updates are tied to.
        /// </summary>
        AccountBookMstTable m_dbMst;
        AccountBookDetTable m_dbDet;
        DataTable m_dtTableMst;
        DataTable m_dtTableDet;
        DataRow m_dtRowMst;
        /// <summary>
        /// 데이타베이스
        /// </summary>
        MjLib.DB.Database m_db;

        /// <summary>
        /// Key Field 의 값
        /// </summary>
        int m_MasterIndex;

        J3Main.BaseClasses.modAmaranth10 m_ModAmaranth10;

        public AccountBookCreate(MjLib.DB.Database _db)
        {
            m_db = _db;
            m_dbMst = new AccountBookMstTable(m_db);
            m_dbDet = new AccountBookDetTable(m_db);

            // -1 marks that no master is current; DeleteAllDetails, DeleteDetail, UpdateMaster and
            // UpdateDetail return failure while it holds.
            m_MasterIndex = -1;
            CreateEmptyTable();

            if (GVar.Db.DbUser == "dev_user_a" || GVar.Db.DbUser == "dev_user_b")
            {
                m_ModAmaranth10 = modAmaranth10.Instance;
            }
        }

        private void CreateEmptyTable()
        {
            // Both tables must exist before any create or add, because CreateLocalMaster and the
            // other public methods return failure while either one is null.
            m_dtTableMst = m_db.GetEmptyDataTable("accountbook_m");
            m_dtTableDet = m_db.GetEmptyDataTable("accountbook_d");
        }

        /// <summary>
        /// 마스터 Row 를 생성하고 최종 저장까지 진행한다.
        /// </summary>
        /// <param name="_date">거래일자</param>
        /// <param name="_ocode">부서코드</param>
        /// <returns></returns>
        public int CreateMaster(DateTime _date, int _ocode, DataInputPath _inputType, int _dataCreator = -1, string _remarks = "")
        {
            // -1 means the caller gave no creator, so the logged-in user's code is used.
            if (_dataCreator == -1)
                _dataCreator = GVar.LoginUser.UserCode;

            //메모리 메모리 상의 로컬 마스터 Datatable 생성
            if (CreateLocalMaster(_date, _ocode, _inputType, _dataCreator, _remarks) == false)
                return -1;

            // Returns the new midx, or -1 if the local row failed validation or the insert failed.
            return SaveMaster();
        }

        /// <summary>
        /// Builds the unsaved master row and validates it, showing a message and returning false if
        /// it is rejected; nothing is written to the database here.
        /// </summary>
        private bool CreateLocalMaster(DateTime _date, int _ocode, DataInputPath _inputType, int _dataCreator, string _remarks = "")
        {
            if (m_dtTableMst == null || m_dtTableDet == null)
                return false;

            //이전에 데이타가 존재하는 경우 다 삭제
            if (m_dtTableMst.Rows.Count > 0)
            {
                // Starting a new entry drops the previous entry's rows and key, so details cannot
                // be attached to the old master.
                m_dtTableMst.Clear();
                m_dtTableDet.Clear();
                m_dtRowMst = null;
                m_MasterIndex = -1;
            }
            
            //로컬 Row 생성
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
            m_dtRowMst["dealdate"] = _date;
            m_dtRowMst["ocode"] = _ocode;
            m_dtRowMst["input_type"] = _inputType;

            // Creator and updater start out equal for a new row.
            m_dtRowMst["data_creator"] = _dataCreator;
            m_dtRowMst["data_updater"] = _dataCreator;
            m_dtRowMst["remarks"] = _remarks;

            //입력값 검증
            if (m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst) == false)
            {
                // The table's own validation message is preferred, and the generic resource text
                // is used when the validator left none.
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                    System.Windows.MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                else
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입력된 정보를 저장하는 함수
        /// </summary>
        /// <returns></returns>
        public int SaveMaster()
        {
            // true tells InsertRow that validation already ran in CreateLocalMaster. The key is
            // read back from the row afterwards, so this relies on InsertRow writing midx into
            // m_dtRowMst. A failed insert returns -1 and leaves m_MasterIndex unchanged.
            if (m_dbMst.InsertRow(m_dtRowMst, true) == false)
                return -1;

            m_MasterIndex = (int)m_dtRowMst["midx"];
            return m_MasterIndex;
        }

        /// <summary>
        /// 계정과목 Detail Row 에 추가
        /// </summary>
        /// <param name="_acntSlipType">계정과목 구분</param>
        /// <param name="_accountCode">계정과목 코드</param>
        /// <param name="_amount">금액</param>
        /// <param name="_briefNo">brief 번호</param>    
        /// <param name="_briefCont">brief 내용</param>
        /// <param name="_acntCustomerCode">계정거래처 코드</param>
        /// <param name="_billNoteCode">어음번호</param>
        /// <param name="_dataCreator">데이타 입력자</param>
        /// <returns></returns>
        private int AddDetailMain(AccountBookType _acntSlipType, string _accountCode, double _amount, sbyte _briefNo, string _briefCont, string _acntCustomerCode, string _billNoteCode, int _dataCreator, int _taxClassification = 0)
        {
            // The sequence is the highest local seq plus 2. With no rows, GetLastDetailSeq gives
            // -1, so the first detail gets 1. With seqs 1 and 3 present, the next one is 5.
            int sequence = GetLastDetailSeq() + 2;

            //디테일 Row 생성
            DataRow dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);
            // The detail takes the current master key; if no master was created or loaded, this is
            // -1.
            dtRowDet["midx"] = m_MasterIndex;
            dtRowDet["seq"] = sequence;
            dtRowDet["slip_type"] = (sbyte)_acntSlipType;
            dtRowDet["account_code"] = _accountCode;
            
            if (string.IsNullOrWhiteSpace(_acntCustomerCode) == false)
                dtRowDet["ac_ccode"] = _acntCustomerCode;
            
            // A positive brief number wins: its text is looked up in account_briefs for this
            // account and slip type, and _briefCont is ignored. Otherwise the free text is stored
            // when it is not blank.
            if (_briefNo > 0)
            {
                dtRowDet["brief_no"] = _briefNo;
                dtRowDet["brief_cont"] = DbObject.AccountBriefsTable.GetBriefCont(_accountCode, _acntSlipType, _briefNo, m_db);
            }
            else if (string.IsNullOrWhiteSpace(_briefCont) == false)
            {//brief 로 사용할 정보가 입력됨
                dtRowDet["brief_cont"] = _briefCont;
            }
            
            // Only one amount column is filled. The slip type decides whether the amount is a
            // debit or a credit, and the other column keeps the new row's default.
            if (GMod.GetAcntDrCr(_acntSlipType) == AccountDrCrType.Debit)
                dtRowDet["dr_amt"] = _amount;
            else
                dtRowDet["cr_amt"] = _amount;

            if (string.IsNullOrWhiteSpace(_billNoteCode) == false)
                dtRowDet["billnote_code"] = _billNoteCode;

            dtRowDet["data_creator"] = _dataCreator;
            dtRowDet["data_updater"] = _dataCreator;
            dtRowDet["taxclassification"] = _taxClassification;

            if (m_dbDet.IsValidInput(SaveMode.ADDNEW, dtRowDet) == false)
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    System.Windows.MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                else
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                return -1;
            }

            //로컬 정보를 기록
            if (m_dbDet.InsertRow(dtRowDet, m_dtRowMst, true) == false)
                return -1;

            return sequence;
        }
        /// <summary>
        /// Bill-note overload that records the logged-in user as creator.
        /// </summary>
        public int AddDetailBillNote(AccountBookType _acntSlipType, string _accountCode, double _amount, sbyte _briefNo, string _briefCont, string _acntCustomerCode, string _billNoteCode)
        {
            return AddDetailBillNote(_acntSlipType, _accountCode, _amount, _briefNo, _briefCont, _acntCustomerCode, _billNoteCode, GVar.LoginUser.UserCode);
        }

        /// <summary>
        /// Unlike AddDetail, this passes a bill note code and leaves the tax classification at 0.
        /// </summary>
        public int AddDetailBillNote(AccountBookType _acntSlipType, string _accountCode, double _amount, sbyte _briefNo, string _briefCont, string _acntCustomerCode, string _billNoteCode, int _dataCreator)
        {
            return AddDetailMain(_acntSlipType, _accountCode, _amount, _briefNo, _briefCont, _acntCustomerCode, _billNoteCode, _dataCreator);
        }

        /// <summary>
        /// Returns the new seq (1 or more) or -1; a creator of -1 means the logged-in user.
        /// </summary>
        public int AddDetail(AccountBookType _acntSlipType, string _accountCode, double _amount, sbyte _briefNo, string _briefCont, string _acntCustomerCode = "", int _dataCreator =-1, int _taxclassification = 0)
        {
            if (_dataCreator == -1)
                _dataCreator = GVar.LoginUser.UserCode;
            return AddDetailMain(_acntSlipType, _accountCode, _amount, _briefNo, _briefCont, _acntCustomerCode, null, _dataCreator, _taxclassification);
        }

        /// <summary>
        /// 마스터키를 가진 마스터 Row 와 디테일 Row 를 삭제한다.
        /// </summary>
        /// <param name="_masterIndex"></param>
        /// <returns></returns>
        public bool DeleteMaster(int _masterIndex)
        {
            // The database row is removed first. Local tables are cleared only when the deleted
            // key is the current master, so deleting a different entry leaves the loaded one
            // intact.
            if (m_dtTableMst == null || m_dtTableDet == null)
                return false;

            if (m_dbMst.DeleteRow(_masterIndex.ToString(), false) == true)
            {
                if (m_MasterIndex == _masterIndex)
                {
                    m_dtTableMst.Clear();
                    m_dtTableDet.Clear();
                    m_dtRowMst = null;
                    m_MasterIndex = -1;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 선택된 마스터 키에 해당하는 모든 디비 Detail 기록을 삭제한다.
        /// </summary>
        /// <returns></returns>
        public int DeleteAllDetails()
        {
            if (m_dtTableMst == null || m_dtTableDet == null || m_MasterIndex == -1)
                return -1;

            // Deletion runs through the master table object. The local detail rows are cleared
            // only if at least one database row was removed, and the count is returned (0 when
            // none existed).
            int changed = m_dbMst.DeleteDetails(m_MasterIndex);
            if (changed > 0)
                m_dtTableDet.Clear();

            return changed;
        }

        /// <summary>
        /// 지정한 로우의 Detail 을 삭제하고 메모리를 업데이트한다.
        /// </summary>
        /// <param name="_rowIndex"></param>
        /// <returns></returns>
        public bool DeleteDetail(int _rowIndex)
        {
            if (m_dtTableMst == null || m_dtTableDet == null || m_MasterIndex == -1)
                return false;

            // An index past the end names a row that was never stored, so there is nothing to
            // delete and the call counts as success.
            if (_rowIndex >= m_dtTableDet.Rows.Count)
                return true;

            // The database row is found by master key plus the row's seq. The local row is removed
            // only after the database delete succeeds, which shifts later row indexes down by one.
            bool bReturn = m_dbDet.DeleteRow(m_MasterIndex.ToString(), m_dtTableDet.Rows[_rowIndex]["seq"].ToString(), false);
            if (bReturn)
                m_dtTableDet.Rows.Remove(m_dtTableDet.Rows[_rowIndex]);

            return bReturn;
        }


        /// <summary>
        /// 마스터를 조회하는 함수
        /// </summary>
        /// <param name="_masterIndex"></param>
        /// <returns></returns>
        public bool LoadMaster(int _masterIndex)
        {
            if (m_dtTableMst == null || m_dtTableDet == null)
                return false;

            //이전에 데이타가 존재하는 경우 다 삭제
            if (m_dtTableMst.Rows.Count > 0)
            {
                m_dtTableMst.Clear();
                m_dtTableDet.Clear();
                m_dtRowMst = null;
                m_MasterIndex = -1;
            }

            System.Text.StringBuilder msgSql = new System.Text.StringBuilder();
            msgSql.Append("SELECT m.*");
            msgSql.Append(" FROM accountbook_m m");
            msgSql.AppendFormat(" WHERE m.midx = {0}", _masterIndex);
            // m_dtTableMst is replaced by the query result; a null or empty result makes the
            // method return false.
            m_dtTableMst = m_db.GetDataTable(msgSql.ToString(), true, false);

            if (m_dtTableMst == null || m_dtTableMst.Rows.Count == 0)
                return false;

            m_dtRowMst = m_dtTableMst.Rows[0];
            m_MasterIndex = _masterIndex;
            return true;
        }

        public bool UpdateMaster(DateTime _date, int _ocode)
        {
            if (m_dtTableMst == null || m_dtTableDet == null || m_MasterIndex == -1)
                return false;

            TableBase.ChangedAssign(m_dtRowMst, "dealdate", _date);
            TableBase.ChangedAssign(m_dtRowMst, "ocode", _ocode);

            // If the two assignments left the row unmodified, nothing is written and the call
            // succeeds. The updater is assigned only after this test, so it cannot by itself turn
            // an unchanged row into a write.
            if (m_dtRowMst.RowState != DataRowState.Modified)
                return true;

            //최종 updater 정보를 입력
            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);

            //입력값 검증
            if (m_dbMst.IsValidInput(SaveMode.EDIT, m_dtRowMst) == false)
            {
                //에러 메시지 출력
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                    System.Windows.MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                else
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                return false;
            }

            // Validity was checked just above, so true skips a second check.
            if (m_dbMst.UpdateRow(m_dtRowMst, true) == false)
                return false;

            return true;
        }

        /// <summary>
        /// 마스터 Row 를 업데이트 하고 기존의 마스터 Row 를 조회한다.
        /// </summary>
        /// <param name="_masterIndex"></param>
        /// <returns></returns>
        public int LoadAccountBook(int _masterIndex)
        {
            // Returns the number of detail rows, or -1 if the master or the detail query fails. 0
            // is a valid, empty entry.
            if (LoadMaster(_masterIndex) == false)
                return -1;


            System.Text.StringBuilder msgSql = new System.Text.StringBuilder();
            msgSql.Append("SELECT d.*");
            msgSql.Append(" FROM accountbook_d d");
            msgSql.AppendFormat(" WHERE d.midx = {0}", _masterIndex);
            // Ordering by seq makes the row indexes used by UpdateDetail and DeleteDetail follow
            // seq order.
            msgSql.Append(" ORDER BY d.seq");
            m_dtTableDet = m_db.GetDataTable(msgSql.ToString(), true, false);

            if (m_dtTableDet == null)
                return -1;

            return m_dtTableDet.Rows.Count;
        }

        /// <summary>
        /// 업데이트저장
        /// </summary>
        /// <param name="_rowIndex"></param>
        /// <param name="_acntSlipType"></param>
        /// <param name="_accountCode"></param>
        /// <param name="_amount"></param>    
        /// <param name="_briefNo"></param>
        /// <param name="_briefCont"></param>
        /// <param name="_acntCustomerCode"></param>
        /// <returns></returns>
        public bool UpdateDetail(int _rowIndex, AccountBookType _acntSlipType, string _accountCode, double _amount, sbyte _briefNo, string _briefCont, string _acntCustomerCode)
        {
            if (m_dtTableMst == null || m_dtTableDet == null || m_MasterIndex == -1)
                return false;

            //디테일 Row 검증
            if (_rowIndex >= m_dtTableDet.Rows.Count)
                return (AddDetail(_acntSlipType, _accountCode, _amount, _briefNo, _briefCont, _acntCustomerCode) > 0);

            DataRow dtRowDet = m_dtTableDet.Rows[_rowIndex];

            TableBase.ChangedAssign(dtRowDet, "slip_type", (sbyte)_acntSlipType);
            TableBase.ChangedAssign(dtRowDet, "account_code", _accountCode);

            // A blank customer code clears the column to DBNull instead of leaving the old value.
            if (string.IsNullOrWhiteSpace(_acntCustomerCode) == false)
                TableBase.ChangedAssign(dtRowDet, "ac_ccode", _acntCustomerCode);
            else
                TableBase.ChangedAssign(dtRowDet, "ac_ccode", DBNull.Value);

            // brief_no is always written, even when it is 0. A positive number refreshes
            // brief_cont from account_briefs; otherwise _briefCont is stored as given.
            TableBase.ChangedAssign(dtRowDet, "brief_no", _briefNo);

            if (_briefNo > 0)
                TableBase.ChangedAssign(dtRowDet, "brief_cont", DbObject.AccountBriefsTable.GetBriefCont(_accountCode, _acntSlipType, _briefNo, m_db));
            else
                TableBase.ChangedAssign(dtRowDet, "brief_cont", _briefCont);

            // The unused amount column is set to DBNull. For example, changing from a debit slip
            // type to a credit one moves the amount into cr_amt and clears dr_amt.
            if (GMod.GetAcntDrCr(_acntSlipType) == AccountDrCrType.Debit)
            {
                TableBase.ChangedAssign(dtRowDet, "dr_amt", _amount);
                TableBase.ChangedAssign(dtRowDet, "cr_amt", DBNull.Value);
            }
            else
            {
                TableBase.ChangedAssign(dtRowDet, "dr_amt", DBNull.Value);
                TableBase.ChangedAssign(dtRowDet, "cr_amt", _amount);
            }

            // If no column changed, nothing is written. billnote_code and taxclassification are
            // never touched by this update.
            if (dtRowDet.RowState != DataRowState.Modified)
                return true;

            //최종 updater 정보를 입력
            TableBase.ChangedAssign(dtRowDet, "data_updater", GVar.LoginUser.UserCode);

            if (m_dbDet.IsValidInput(SaveMode.EDIT, dtRowDet) == false)
            {
                if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    System.Windows.MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                else
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                
                return false;
            }

            // Validity was already checked, hence true; the result of the database update is
            // returned directly.
            return m_dbDet.UpdateRow(dtRowDet, m_dtRowMst, true);
        }

        /// <summary>
        /// Returns -1 when the local detail table is empty, so AddDetailMain's +2 yields 1.
        /// Otherwise it returns MAX(seq) over the local rows only, not over the database.
        /// </summary>
        private int GetLastDetailSeq()
        {
            if (m_dtTableDet.Rows.Count == 0)
                return -1;

            return (int)m_dtTableDet.Compute("MAX(seq)", string.Empty);
        }
    }
}
