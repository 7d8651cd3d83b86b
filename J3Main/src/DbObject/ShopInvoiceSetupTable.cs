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
using J3Main.Modules;


namespace J3Main.DbObject
{
    /// <summary>
    /// Holds invoice column setup rows; new rows go through InsertRow_Mast, while the TableBase
    /// insert, update and delete overrides do nothing and report success.
    /// </summary>
    class ShopInvoiceSetupTable : TableBase
    {
        /// <summary>
        /// 매장 명세서 설정 테이블명입니다.
        /// </summary>
        const string MAST_TABLE_NAME = "shop_invoice_setup";
		/// <summary>
		/// 키 필드명입니다.
		/// </summary>
		const string MAST_TABLE_PK1 = "invoice_seq";
         
		public ShopInvoiceSetupTable(Database _db) : base(_db, MAST_TABLE_NAME, MAST_TABLE_PK1, true)
        {
            
        }

		/// <summary>
        /// 행을 추가합니다.
        /// </summary>
		/// <category>DB관련</category>
		/// <team>HM3</team>
        /// <param name="_dtRow">추가할 행</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
		/// <returns>입력 성공 여부</returns>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            //* 이함수는 현재 사용안함. InsertRow_Mast로 대체함*
            return true;
        }

        /// <summary>
        /// 행을 변경합니다.
        /// </summary>
		/// <category>DB관련</category>
		/// <team>HM3</team>
        /// <param name="_dtRow">변경된 행</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
		/// <returns>변경 성공 여부</returns>
		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
			//* 이함수는 현재 사용안함*
            return true;
        }
        /// <summary>
        /// 행을 삭제합니다.
        /// </summary>
		/// <category>DB관련</category>
		/// <team>HM3</team>
        /// <param name="_code">삭제할 행의 식별값</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
		/// <returns>삭제 성공 여부</returns>
		public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
			//* 이함수는 현재 사용안함*
			return true;
        }

		/// <summary>
		/// Inserts one invoice column setup row with the invoice_seq given in the row, since no key
		/// is generated here.
		/// </summary>
		public bool InsertRow_Mast(DataRow _dtRow, bool _isCheckedValidity = false)
			
		{
			if (_isCheckedValidity == false)
			{
				if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false) return false;
			}
			string sSql = string.Empty;

			StringBuilder sbValue = new StringBuilder();
			sSql = string.Format("INSERT INTO {0} ( invoice_type, invoice_code, invoice_seq, invoice_col, invoice_colname, invoice_addtype ) VALUES (", MAST_TABLE_NAME);
         	m_db.InsertAppendN(sbValue, _dtRow["invoice_type"]);
         	m_db.InsertAppendN(sbValue, _dtRow["invoice_code"]);
         	m_db.InsertAppendN(sbValue, _dtRow[MAST_TABLE_PK1]);
			m_db.InsertAppendA(sbValue, _dtRow["invoice_col"]);
			m_db.InsertAppendA(sbValue, _dtRow["invoice_colname"]);
         	m_db.InsertAppendN(sbValue, _dtRow["invoice_addtype"]);

            sbValue.Append(")"); //마지막콤마제거
            sSql += sbValue.ToString();

			if (m_db.ExecuteNonQuery(sSql) <= 0)
			{
				return false;
			}

			return true;
		}

        /// <summary>
        /// 입력한 값들의 유효성을 체크합니다.
        /// </summary>
		/// <category>DB관련</category>
		/// <team>HM3</team>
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
			//최대길이 확인
			if (IsValidFieldMaxLength(_dtRow) == false) return false;

            if (_saveMode == SaveMode.ADDNEW)
            {
                // A supplied invoice_seq must not already exist; an empty one skips the uniqueness
                // check.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (IsValidCaseUniq(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "") == false) return false;
                }
            }
			
            return true;
        }

		private bool IsValidFieldMaxLength(DataRow _dtRow)
		{
			// The name field is limited to 30 characters.
			if (IsValidCaseMaxLength(J3Main.Properties.Resources.Str03922, "name", _dtRow, 30) == false) return false;
			return true;
		}
        /// <summary>
        /// 신규 행을 만드는 메서드입니다.
        /// </summary>
		/// <category>DB관련</category>
		/// <team>HM3</team>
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
