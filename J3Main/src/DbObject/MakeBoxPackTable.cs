using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using MjLib;
using MjLib.DB;
using J3Main;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    /// <summary>
    /// 박스포장등록 사용자 테이블 정의
    /// </summary>
    class MakeBoxPackTable : TableBase
    {
        #region 상수

        private const string TABLE_NAME = "makeboxpacklist";              // 코드값이 유니크한 테이블명
        private const string CODE_FIELD = "midx";            // 코드 필드

         

        #endregion

        #region 테이블 정의
        /*

          테이블 이름 : makeboxpacklist
          설명 : 박스포장 등록 테이블

         */

        #endregion

        #region 생성자

        public MakeBoxPackTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {

        }
        #endregion


        #region 데이터 테이블에 행 삽입

        /// <summary>
        /// 행 삽입
        /// </summary>
        /// <param name="_dtRow">삽입할 정보를 가진 행</param>
        /// <param name="_isCheckedValidity">데이터 유효성 체크를 했는지 여부, 미리 했다면 체크하지 않는다</param>
        /// <returns>성공여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {

            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                    return false;
            }


            if (InsertMakeBoxPack(_dtRow) == false)
            {
                return false;
            }


            return true;
        }

        private bool InsertMakeBoxPack(DataRow _dtRow)
        {
            string sql = string.Empty;

            StringBuilder values = new StringBuilder();

            // The sequence and lot are set on the row before the insert so the values written and
            // the values left on the row are the same.
            AssignBoxPackSeq(_dtRow);           // 행번, 로트번호 채번

            sql = "INSERT INTO makeboxpacklist (boxpackdate, boxpackseq, boxpacklot, pcode, boxpackqty, boxpackbox_state, boxpackplace, boxpackemp, nightyn, packsumqty,";
            sql += " data_created, data_creator, data_updater) VALUES (";

            m_db.InsertAppendA(values, _dtRow["boxpackdate"]);      // packdate
            m_db.InsertAppendN(values, _dtRow["boxpackseq"]);       // packseq
            m_db.InsertAppendA(values, _dtRow["boxpacklot"]);       // packlot

            m_db.InsertAppendN(values, _dtRow["pcode"]);

            m_db.InsertAppendN(values, _dtRow["boxpackqty"]);
            m_db.InsertAppendN(values, _dtRow["boxpackbox_state"]);
            m_db.InsertAppendN(values, _dtRow["boxpackplace"]);
            m_db.InsertAppendN(values, _dtRow["boxpackemp"]);
            m_db.InsertAppendN(values, _dtRow["nightyn"]);
            m_db.InsertAppendN(values, _dtRow["packsumqty"]);
            m_db.InsertAppendN(values, "NOW()");                  // data_created    
            m_db.InsertAppendN(values, _dtRow["data_creator"]);
            m_db.InsertAppendN(values, _dtRow["data_updater"]);

            values.Append(")");

            sql += values.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // The new midx is written back to the row so the caller can find the saved record
            // without reloading.
            int lastMidx = m_db.GetLastInsertID();
            _dtRow[KeyField] = lastMidx;

            return true;
        }


        /// <summary>
        /// Fills boxpackseq and boxpacklot from date, place, worker and shift; the cast to int
        /// throws if the place or worker column is not an int.
        /// </summary>
        private void AssignBoxPackSeq(DataRow _dtRow)
        {
            int iSeq = 0;                           // 행번
            string strLot = string.Empty;           // 박스 로트번호
            string strGbn = string.Empty;           // Lot 번호에 사용할 구분(A:주간,B:야간)

            DateTime dtDate = (DateTime)_dtRow["boxpackdate"];         // 포장 일자
            int place = (int)_dtRow["boxpackplace"];        // 포장 장소
            int emp = (int)_dtRow["boxpackemp"];            // 작업 담당자
            int nightyn = int.Parse(_dtRow["nightyn"].ToString());            // 주/야간 여부

            // 행번
            //     - 포장 일자, 포장장소, 포장자, 주/야간 기준으로 증가
            if (nightyn == 0)
            {
                strGbn = "A";           // 주간
            }
            else
            {
                strGbn = "B";           // 야간
            }
            // The next number is counted within one date, place, worker and shift, so each of
            // these groups starts its own series.
            string strSql = string.Format("boxpackdate = '{0}'", dtDate.ToString("yyyy-MM-dd"));
            strSql += string.Format(" AND boxpackplace = {0}", place);
            strSql += string.Format(" AND boxpackemp = {0}", emp);
            strSql += string.Format(" AND nightyn = {0}", nightyn);
            // Two saves for the same group at the same time can get the same number, since the
            // read and the insert are separate statements.
            iSeq = m_db.GetNextSeq(TABLE_NAME, "boxpackseq", strSql, -1);
            _dtRow["boxpackseq"] = iSeq;



            // 박스 로트번호
            //    - 포장 일자, 주/야간 구분, 포장장소, 포장자 기준으로 생성

            strLot = strGbn + dtDate.ToString("yy") + dtDate.ToString("MM") + dtDate.ToString("dd") + "-"
                     + place.ToString() + emp.ToString() + "-"
                     + iSeq.ToString("D4");
            _dtRow["boxpacklot"] = strLot;
        }




        /// <summary>
        /// 행 업데이트
        /// </summary>
        /// <param name="_dtRow">변경할 정보를 가진 행</param>
        /// <param name="_isCheckedValidity">데이터 유효성 체크를 했는지 여부, 미리 했다면 체크하지 않는다</param>
        /// <returns>성공여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Saved packing rows are never changed; this returns success without writing anything.
            return true;        // 성공
        }

        /// <summary>
        /// 행 삭제
        /// </summary>
        /// <param name="_code">조건에 해당 할 때 삭제할 행</param>
        /// <param name="_isCheckedValidity">데이터 유효성 체크를 했는지 여부, 미리 했다면 체크하지 않는다</param>
        /// <returns>성공여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false) // 유효성 체크를 안했다면 체크 후 진행한다
            {
                if (IsValidDelete(_code) == false)
                    return false;

            }



            if (m_db.ExecuteDeleteN(TableName, CODE_FIELD, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }




            return true;           // 성공
        }
        #endregion

        #region 데이터 조건 체크

        /// <summary>
        /// 데이터 Validate
        /// </summary>
        /// <param name="_saveMode">저장모드</param>
        /// <param name="_dtRow">검사할 행</param>
        /// <returns>통과여부</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
                return false;



            return true;
        }

        #endregion

        #region IsValidCase... 함수 재정의

        /// <summary>
        /// 삭제할 행의 유효성을 체크합니다.
        /// </summary>
        /// <param name="_code">삭제할 행의 코드</param>
        /// <returns>통과여부</returns>
        public override bool IsValidDelete(string _code)
        {
            if (base.IsValidDelete(_code) == false)
                return false;




            return true;
        }

        #endregion

        #region 매핑 함수

        /// <summary>
        /// 새로 추가할 때 그리드에 보여줄 데이터
        /// </summary>
        /// <param name="_dtTable">데이터를 가져올 테이블</param>
        /// <returns>새로운 행</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow ret = base.GetNewRow(_dtTable);





            return ret;
        }
        #endregion
    }
}
