using DevExpress.Xpf.Printing;
using J3Main.Modules;
using MjLib.DB;
using System;
using System.Data;
using System.Text;

namespace J3Main.DbObject
{
    /// <summary>
    /// MAKEORD_D, MAKEORD_W 테이블 정보 관리를 위한 클래스
    /// </summary>
    class MakeOrdRawTable : TableBase
    {
        /// <summary>
        /// Name of the master-side table. The constructor binds this class to TABLE_NAME instead.
        /// </summary>
        public const string MST_TABLE_NAME = "makeord_d";
        public  const string TABLE_NAME = "makeord_w";
        const string MAST_CODE = "midx";
        const string MAST_SEQ = "seq";
        const string DET_SEQ = "wseq";
        BomMode m_BomMode;
        /// <summary>
        /// 생성자, 테이블에 대한 기본적인 정보 설정
        /// </summary>
        /// <param name="_db">DB Object</param>
        public MakeOrdRawTable(Database _db, BomMode _bomMode)
            : base(_db, TABLE_NAME, MAST_CODE, true, MAST_SEQ, true, DET_SEQ, true)
        {
            m_BomMode = _bomMode;
        }

        #region InsertRow => DataRow 정보를 기반으로 한 자료의 입력

        /// <summary>
        /// DataRow 정보를 기반으로 한 자료의 입력
        /// </summary>
        /// <param name="_dtRow">입력 요청하는 DataRow</param>
        /// <param name="_isCheckedValidity">유효성 점검을 했는지 여부. 유효성 점검 했으면 true, 안했으면 false. false이면 내부적으로 유효성 점검 진행</param>
        /// <returns>정상적으로 입력했으면 true, 아니면 false</returns>
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            if (!_isCheckedValidity)//유효성 검사 시행 요청
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))//유요성 위반 시
                {
                    return false;//종료
                }
            }


            // Whether this row is a mid-list insert has to be recorded before a new wseq is
            // obtained.
            bool _isMidInsertRow = IsMidInsertedRow_Key3(_dtRow);
            // A result of zero or less means no sequence could be assigned, and nothing is saved
            // in that case.
            int nDtlSeq = GetNewDtlSeq_Key3(_dtRow, "", "", "");
            if (nDtlSeq <= 0) //구하기 실패 시
            {
                return false;//종료
            }

            // For a mid-list insert, room is made at nDtlSeq before the INSERT below, so the new
            // row does not clash with a row already holding that wseq.
            if (_isMidInsertRow)
                InsertMidRow_Key3(nDtlSeq, _dtRow, 1);//중간 삽입식 Insert


            //DB에 저장
            string sql;
            StringBuilder sbColums = new System.Text.StringBuilder();

            sql = string.Format("INSERT INTO {0} (midx, seq, wseq, pcode, ocode, scode, qty, unitqty, remarks,data_created, data_creator,data_updater) VALUES (", TABLE_NAME);
            m_db.InsertAppendN(sbColums, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(sbColums, _dtRow[MAST_SEQ]);
            // The wseq written is the one that was computed, not the value the row arrived with.
            m_db.InsertAppendN(sbColums, nDtlSeq);
            m_db.InsertAppendN(sbColums, _dtRow["pcode"]);
            m_db.InsertAppendN(sbColums, _dtRow["ocode"]);
            m_db.InsertAppendN(sbColums, _dtRow["scode"]);
            m_db.InsertAppendN(sbColums, _dtRow["qty"]);
            m_db.InsertAppendN(sbColums, _dtRow["unitqty"]);
            m_db.InsertAppendA(sbColums, _dtRow["remarks"]);
            m_db.InsertAppendN(sbColums, "NOW()");
            m_db.InsertAppendN(sbColums, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbColums, _dtRow["data_updater"]);
            sbColums.Append(")");

            sql += sbColums.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0) return false;


            // The row takes the assigned wseq only after a successful insert, so later updates and
            // deletes target the same key.
            _dtRow[KeyField3] = nDtlSeq;//입력한 DB자료의 seq 값을 설정한다

            DateTime now = DateTime.Now;
            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;
            _dtRow.AcceptChanges();//이미 실제 DB에 반영된 상태라 커밋 처리해준다. 안하면 이후 상태가 Modified(수정됨) 이여서 따로 SaveRowUsingFill을 호출하는 일이 생긴다.

            return true;
        }
        #endregion

        #region UpdateRow => DataRow 정보를 기반으로 한 자료의 수정
        /// <summary>
        /// DataRow 정보를 기반으로 한 자료의 수정
        /// </summary>
        /// <param name="_dtRow">입력 요청하는 DataRow</param>
        /// <param name="_isCheckedValidity">유효성 점검을 했는지 여부. 유효성 점검 했으면 true, 안했으면 false. false이면 내부적으로 유효성 점검 진행</param>
        /// <returns>정상적으로 입력했으면 true, 아니면 false</returns>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (!_isCheckedValidity)//유효성 검사 시행 요청
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;//종료
            }

            string sql;
            StringBuilder sbColums = new System.Text.StringBuilder();

            sql = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendN(sbColums, _dtRow, "pcode");
            m_db.UpdateAppendN(sbColums, _dtRow, "ocode");
            m_db.UpdateAppendN(sbColums, _dtRow, "scode");
            m_db.UpdateAppendN(sbColums, _dtRow, "qty");
            m_db.UpdateAppendN(sbColums, _dtRow, "unitqty");

            m_db.UpdateAppendA(sbColums, _dtRow, "remarks");
            m_db.UpdateAppendN(sbColums, _dtRow, "data_updater");
            // All three keys are in the WHERE clause, so only one material line is updated.
            sbColums.AppendFormat(" WHERE {0}={1} AND {2}={3} AND {4}={5}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2], KeyField3, _dtRow[KeyField3]);


            sql += sbColums.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0) return false;


            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();//이미 실제 DB에 반영된 상태라 커밋 처리해준다. 안하면 이후 상태가 Modified(수정됨) 이여서 따로 SaveRowUsingFill을 호출하는 일이 생긴다.


            return true;
        }
        #endregion

        #region DeleteRow => 입력한 코드에 해당하는 자료 삭제

        /// <summary>
        /// 입력한 코드에 해당하는 자료 삭제
        /// </summary>
        /// <param name="_mastCode">삭제 요청하는 마스터 코드</param>
        /// <param name="_mastSeq">삭제 요청하는 마스터 순번</param>
        /// <param name="_detSeq">삭제 요청하는 상세 순번</param>
        /// <param name="_isCheckedValidity">유효성 점검을 했는지 여부. 유효성 점검 했으면 true, 안했으면 false. false이면 내부적으로 유효성 점검 진행</param>
        /// <returns>자료 삭제되었으면 true, 실패하면 false</returns>
        public override bool DeleteRow(string _mastCode, string _mastSeq, string _detSeq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)//유효성 검사 시행 요청
            {
                if (!IsValidDelete(_mastCode, _mastSeq)) //유요성 위반 시
                {
                    return false;//종료
                }
            }


            //실제 DB에 삭제 요청한다
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _mastSeq, KeyField3, _detSeq) <= 0)//삭제 실패 시
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;//종료
            }

            return true;//정상 종료
        }
        #endregion

        #region IsValid ~ => 유효성 점검

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)//입력 자료 유혀성 점검
        {
            if(!base.IsValidInput(_saveMode, _dtRow))//기본 유효성 점검 후 문제 있으면)
            {
                return false;
            }

            // remarks is limited to 100 characters, the same limit the category and product type
            // tables use.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100)) return false;

            if (_saveMode != SaveMode.ADDNEW)//추가 모드가 아닌 경우(수정모드)
            {
            }


            return true;//여기 까지 문제 없으면 true 반환
        }//IsValidInput

        public override bool IsValidDelete(string _mastCode, string _detCode)//지울 수 있는지 여부를 점검함
        {
            if (!base.IsValidDelete(_mastCode))//기본 유효성 점검 후 문제 있으면
            {
                return false;
            }

            return true;//여기 까지 문제 없으면 true 반환
        }//IsValidDelete

        #endregion

        public override DataRow GetNewRow(DataTable _dtTable)//새로운 행 받기
        {
            return base.GetNewRow(_dtTable);//기본 클래스의 함수 쓰도록 한다
        }//GetNewRow




    }//class MakeOrdRawTable
}
