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
    /// 낱개포장등록 사용자 테이블 정의
    /// </summary>
    class MakePackTable : TableBase
    {
        #region 상수

        private const string TABLE_NAME = "makepacklist";              // 코드값이 유니크한 테이블명
        private const string CODE_FIELD = "midx";            // 코드 필드

         

        #endregion

        #region 테이블 정의
        /*

          테이블 이름 : makepacklist
          설명 : 낱개포장 등록 테이블

         */

        #endregion

        #region 생성자

        public MakePackTable(Database _db)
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


            if (InsertMakePack(_dtRow) == false)
            {
                return false;
            }


            return true;
        }

        private bool InsertMakePack(DataRow _dtRow)
        {
            string sql = string.Empty;

            StringBuilder values = new StringBuilder();

            // The sequence and lot are set on the row before the insert so the values written and
            // the values left on the row are the same.
            AssignPackSeq(_dtRow);           // 행번, 로트번호 채번

            sql = "INSERT INTO makepacklist (packdate, packseq, packlot, ocode, scode, pcode, equip_code, nightyn, packqty, makeno, packbox_state, packmode, packplace, packemp, packtype, ";
            sql += " data_created, data_creator, data_updater) VALUES (";

            m_db.InsertAppendA(values, _dtRow["packdate"]);      // packdate
            m_db.InsertAppendN(values, _dtRow["packseq"]);       // packseq
            m_db.InsertAppendA(values, _dtRow["packlot"]);       // packlot

            m_db.InsertAppendN(values, _dtRow["ocode"]);
            m_db.InsertAppendN(values, _dtRow["scode"]);
            m_db.InsertAppendN(values, _dtRow["pcode"]);

            m_db.InsertAppendN(values, _dtRow["equip_code"]);
            m_db.InsertAppendN(values, _dtRow["nightyn"]);
            m_db.InsertAppendN(values, _dtRow["packqty"]);
            // An empty or "0" make number is stored as NULL, so 0 never goes in as a real make
            // number.
            if (_dtRow["makeno"] != DBNull.Value)
            {
                if (_dtRow["makeno"].ToString() != "" && _dtRow["makeno"].ToString() != "0")
                {
                    m_db.InsertAppendN(values, _dtRow["makeno"]);
                }
                else
                {
                    m_db.InsertAppendN(values, null);
                }
            }
            else
            {
                m_db.InsertAppendN(values, null);
            }
            m_db.InsertAppendN(values, _dtRow["packbox_state"]);
            m_db.InsertAppendN(values, _dtRow["packmode"]);
            m_db.InsertAppendN(values, _dtRow["packplace"]);
            m_db.InsertAppendN(values, _dtRow["packemp"]);
            m_db.InsertAppendN(values, _dtRow["packtype"]);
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

        private void AssignPackSeq(DataRow _dtRow)
        {
            int iSeq = 0;                           // 행번
            string strLot = string.Empty;           // 생산 로트번호
            string strGbn = string.Empty;           // Lot 번호에 사용할 구분(A:주간,B:야간)

            DateTime dtDate = (DateTime)_dtRow["packdate"];         // 포장 일자
            int equip_code = (int)_dtRow["equip_code"];    // 설비
            int place = (int)_dtRow["packplace"];        // 포장 장소
            int emp = (int)_dtRow["packemp"];            // 작업 담당자
            int nightyn = int.Parse(_dtRow["nightyn"].ToString());            // 주/야간 여부

            // 행번
            //     - 포장 일자, 설비, 포장장소, 포장자, 주/야간 기준으로 증가
            if (nightyn == 0)
            {
                strGbn = "A";           // 주간
            }
            else
            {
                strGbn = "B";           // 야간
            }
            // The next number is counted within one date, equipment, place, worker and shift, so
            // each group starts its own series.
            string strSql = string.Format("packdate = '{0}'", dtDate.ToString("yyyy-MM-dd"));
            strSql += string.Format(" AND equip_code = {0}", equip_code);
            strSql += string.Format(" AND packplace = {0}", place);
            strSql += string.Format(" AND packemp = {0}", emp);
            strSql += string.Format(" AND nightyn = {0}", nightyn);
            // Column names are matched case-insensitively by the DataRow, so "packSeq" sets the
            // same column as "packseq" in the insert.
            iSeq = m_db.GetNextSeq(TABLE_NAME, "packSeq", strSql, -1);
            _dtRow["packSeq"] = iSeq;



            // 생산로트번호
            //    - 포장 일자, 주/야간 구분, 설비, 포장장소, 포장자 기준으로 생성
            
            strLot = strGbn + dtDate.ToString("yy") + dtDate.ToString("MM") + dtDate.ToString("dd") + string.Format("{0:D2}", _dtRow["equip_code"]) + "-"
                     + place.ToString() + emp.ToString() + "-"
                     + iSeq.ToString("D4");
            _dtRow["packlot"] = strLot;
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

            // makeno starts as DBNull so the insert writes NULL unless a make number is chosen.
            ret["makeno"] = DBNull.Value;



            return ret;
        }
        #endregion
    }
}
