using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using MjWpfForms;
using MjWpfControls;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 생산 실적 불량 테이블 관련 클래스입니다.
    /// </summary>
    /// <category>DB 관련</category>
    /// <team>HM2</team>
    class ProdResultPoorTable : TableBase
    {
        /// <summary>
        /// 생산 실적 불량 테이블명입니다.
        /// </summary>
        const string TABLE_NAME = "prod_result_poor";

        /// <summary>
        /// 마스터 식별 필드명입니다.
        /// </summary>
        const string MAST_CODE = "midx";

        /// <summary>
        /// 세부 식별 필드명입니다.
        /// </summary>
        const string DET_SEQ = "seq";
        /// <summary>
        /// 생성자입니다.
        /// </summary>
        /// <param name="_db"></param>
        public ProdResultPoorTable(Database _db) : base(_db, TABLE_NAME, MAST_CODE, true, DET_SEQ, true){}

        /// <summary>
        /// 행을 추가합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>HM2</team>
        /// <param name="_dtRow">추가할 행</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>입력 성공 여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false) return false;
            }

            // Each new defect row gets the next detail sequence under its master midx; a
            // non-positive value stops the insert.
            int iNewSeq = GetNewDtlSeq(_dtRow);
            if (iNewSeq <= 0)
            {
                return false;
            }

            string sSql;

            StringBuilder sbValue = new StringBuilder();

            sSql
                = @"INSERT INTO prod_result_poor (midx, seq, poor_code, qty, data_created, data_creator, data_updater";

            sSql += ") VALUES (";

            m_db.InsertAppendN(sbValue, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(sbValue, iNewSeq);
            m_db.InsertAppendN(sbValue, _dtRow["poor_code"]);
            m_db.InsertAppendN(sbValue, _dtRow["qty"]);
            m_db.InsertAppendN(sbValue, "NOW()");
            m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValue, _dtRow["data_updater"]);

            sbValue.Append(")"); //마지막콤마제거

            sSql += sbValue.ToString();
            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            // The new seq is stored back, then AcceptChanges marks the row unchanged so it is not
            // saved again.
            _dtRow[KeyField2] = iNewSeq;
            DateTime dtNow = DateTime.Now;
            _dtRow["data_updated"] = dtNow;
            _dtRow.AcceptChanges(); //RowState을UnChanged으로 셋팅

            return true;
        }

        /// <summary>
        /// 행을 변경합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>HM2</team>
        /// <param name="_dtRow">변경된 행</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>변경 성공 여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.EDIT, _dtRow) == false) return false;
            }

            string sSql;

            StringBuilder sbSet = new StringBuilder();

            sSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendN(sbSet, _dtRow, "poor_code");
            m_db.UpdateAppendN(sbSet, _dtRow, "qty");
            m_db.UpdateAppendN(sbSet, _dtRow, "data_updater");

            // Rows are identified by both midx and seq, so an update touches one defect line only.
            sbSet.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2]);

            sSql += sbSet.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            DateTime dtNow = DateTime.Now;

            _dtRow["data_updated"] = dtNow;

            _dtRow.AcceptChanges(); //RowState을UnChanged으로 셋팅

            return true;
        }
        /// <summary>
        /// 행을 삭제합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>HM2</team>
        /// <param name="_mastCode">마스터 식별값</param>
        /// <param name="_detSeq">디테일 식별값</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>삭제 성공 여부</returns>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidDelete(_mastCode, _detSeq) == false) return false;
            }

            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _mastCode, this.KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 입력한 값들의 유효성을 체크합니다.
        /// </summary>
        /// <param name="_saveMode">저장 모드</param>
        /// <param name="_dtRow">입력받은 값이 들어있는 테이블 행</param>
        /// <returns>성공여부</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            //필수 입력값이 모두 입력되었는지 확인합니다.
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }
            // Quantity may be negative; the allowed range is -999999999 to 999999999.
            if (IsValidCaseRange(J3Main.Properties.Resources.Str00092, "qty", _dtRow, (double)-999999999, 999999999) == false) return false;

            return true;
        }
        /// <summary>
        /// 행의 삭제를 할 수 있는지 체크합니다
        /// </summary>
        /// <param name="_mastCode">삭제하려는 행의 식별값</param>
        /// <param name="_detCode">삭제하려는 행의 식별값</param>
        /// <returns>삭제를 할 수 있는지</returns>
        public override bool IsValidDelete(String _mastCode, String _detCode)
        {
            return true;

        }
        /// <summary>
        /// 신규 행을 만드는 메서드입니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>HM2</team>
        /// <param name="_dtTable">행을 만들 테이블</param>
        /// <returns>생성된 행</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow rtn = base.GetNewRow(_dtTable);

            //기본값은 TableBase로
            return rtn;
        }

    }
}
