using DevExpress.Xpf.Printing;
using J3Main.Modules;
using static J3Main.Modules.FillComboBoxUtil;
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace J3Main.DbObject
{
    /// <summary>
    /// MAKEORDLIST_M 테이블 정보 관리를 위한 클래스
    /// </summary>
    class MakeOrdListMstTable : TableBase
    {
        /// <summary>
        /// Table this class writes to, also used by callers that need the name; rows are keyed by
        /// midx, seq and wseq together.
        /// </summary>
        public const string MST_TABLE_NAME = "makeordlist_m";
        const string MAST_CODE = "midx";
        const string MAST_SEQ = "seq";
        const string DET_SEQ = "wseq";

        /// <summary>
        /// 생성자, 테이블에 대한 기본적인 정보 설정
        /// </summary>
        /// <param name="_db">DB Object</param>
        public MakeOrdListMstTable(Database _db)
            : base(_db, MST_TABLE_NAME, MAST_CODE, true, MAST_SEQ, true, DET_SEQ, true)
        {

        }

        #region GetMaxCode => 새로운 회차 번호 부여

        /// <summary>
        /// 데이터 테이블에 새로 등록할 개체의 최대 회차값을 구한다
        /// </summary>
        /// <returns>최대 회차값 반환</returns>
        public int GetMaxCode(DataRow _dtRow)
        {

            // Next trun value for one midx/seq pair: the highest existing trun plus one, or 1 when
            // the pair has no rows yet. For example, stored trun values 1, 2 and 3 give 4.
            string sql = string.Empty;
            
            sql = "SELECT";
            sql += " IFNULL(MAX(a.trun), 0) + 1 AS maxnum";
            sql += " FROM makeordlist_m AS a";

            sql += " WHERE";
            // Both keys go through ConvertToInt before being joined into the text, so only an
            // integer reaches the WHERE clause.
            sql += " a.midx = " + GMod.ConvertToInt(_dtRow[MAST_CODE]).ToString();
            sql += " AND a.seq = " + GMod.ConvertToInt(_dtRow[MAST_SEQ]).ToString();


            // The scalar result is turned back into an int here, and that int is what InsertRow
            // stores in trun.
            return GMod.ConvertToInt(GVar.Db.ExecuteScalar(sql, false));
        }       
        #endregion

        #region InsertRow => DataRow 정보를 기반으로 한 자료의 입력
        /// <summary>
        /// DataRow 정보를 기반으로 한 자료의 입력
        /// </summary>
        /// <param name="_dtRow">입력 요청하는 DataRow</param>
        /// <param name="_isCheckedValidity">유효성 점검을 했는지 여부. 유효성 점검 했으면 true, 안했으면 false. false이면 내부적으로 유효성 점검 진행</param>
        /// <returns>정상적으로 입력했으면 true, 아니면 false</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)//유효성 검사 시행 요청
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))//유요성 위반 시
                {
                    return false;//종료
                }
            }

            //DB에 저장
            _dtRow["trun"] = GetMaxCode(_dtRow);
            // The round number is computed before any SQL is built, so the INSERT below reads trun
            // from the row itself.
            _dtRow.AcceptChanges();

            string sql;
            StringBuilder sbColums = new System.Text.StringBuilder();


            // The column list must stay in the same order as the append calls below, because
            // values are matched to columns by position.
            sql = string.Format("INSERT INTO {0} (midx, seq, wseq, wname, trun, qty, badqty, recyleqty, data_created, data_creator,data_updater) VALUES (", MST_TABLE_NAME);
            m_db.InsertAppendN(sbColums, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(sbColums, _dtRow[MAST_SEQ]);
            m_db.InsertAppendN(sbColums, _dtRow[DET_SEQ]);
            m_db.InsertAppendA(sbColums, _dtRow["wname"]);
            m_db.InsertAppendN(sbColums, _dtRow["trun"]);
            m_db.InsertAppendN(sbColums, _dtRow["qty"]);
            m_db.InsertAppendN(sbColums, _dtRow["badqty"]);
            m_db.InsertAppendN(sbColums, _dtRow["recyleqty"]);
            // NOW() is passed as a raw value so that the database sets data_created itself.
            m_db.InsertAppendN(sbColums, "NOW()");
            m_db.InsertAppendN(sbColums, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbColums, _dtRow["data_updater"]);
            sbColums.Append(")");

            sql += sbColums.ToString();
            // When no row is affected, false is returned and the DataRow keeps the trun value
            // assigned above.
            if (m_db.ExecuteNonQuery(sql) <= 0) return false;

            // The local row gets the client clock, which can differ from the server NOW() that was
            // stored.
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
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)//유효성 검사 시행 요청
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;//종료
            }

            string sql;
            StringBuilder sbColums = new System.Text.StringBuilder();

            sql = string.Format("UPDATE {0} SET ", MST_TABLE_NAME);
            // Only badqty, recyleqty and data_updater are written here; the other columns stay as
            // they were at insert.
            m_db.UpdateAppendN(sbColums, _dtRow, "badqty");
            m_db.UpdateAppendN(sbColums, _dtRow, "recyleqty");
            m_db.UpdateAppendN(sbColums, _dtRow, "data_updater");
            // All three key fields are in the WHERE clause, so the statement changes at most the
            // single row identified by midx, seq and wseq.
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
                // The second argument passed for validation is the master seq, but only the master
                // code goes on to the base check.
                if (!IsValidDelete(_mastCode, _mastSeq)) //유요성 위반 시
                {
                    return false;//종료
                }
            }


            //DB에 삭제 요청한다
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

        /// <summary>
        /// Unlike GetNewRow, this version adds the new row to the table before returning it.
        /// Numeric and bool columns start at 0 and string columns at an empty string, while columns
        /// of any other type keep their default.
        /// </summary>
        public DataRow GetNewRow_Each(DataTable _dtTable)
        {//새로운 행 받기 => 숫자, 문자열 항목을 기본값으로 채운 뒤 테이블에 행 추가

            DataRow dr = _dtTable.NewRow();

            Type[] intType = { typeof(long), typeof(int), typeof(Int16), typeof(sbyte), typeof(bool), typeof(double), typeof(Byte) };
            Type strType = typeof(string);


            foreach (DataColumn dc in _dtTable.Columns)
            {
                if (intType.Contains(dc.DataType))//숫자 형식이면
                {
                    dr[dc.ColumnName] = 0;
                }
                else if (dc.DataType == strType)//문자열 형식이면
                {
                    dr[dc.ColumnName] = string.Empty;
                }
            }



            _dtTable.Rows.Add(dr);

            return dr;
        }




    }//class MakeOrdListMstTable
}
