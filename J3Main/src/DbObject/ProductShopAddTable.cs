/*
 * Stores the related-item list of a product in product_sa, keyed by the pair pcode and add_pcode.
 * The inherited single-row insert, update and delete do nothing and report success. Lists are
 * saved through Mutil_Insert, which inserts each row of a DataTable, or Mutil_Update, which first
 * deletes every entry of the product and then inserts the table's rows again.
 */
using System.Linq;
using System.Text;
using System.Data;

using MjLib.DB;
using J3Main.Modules;

namespace J3Main.DbObject
{
	/// <summary>
	/// 관련품목(추가품) Table
	/// </summary>
	internal class ProductShopAddTable : TableBase
	{
		private const string TABLE_NAME = "product_sa";
		private const string CODE_FIELD1 = "pcode";
		private const string CODE_FIELD2 = "add_pcode";

		public ProductShopAddTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
		{
		}


		/// <summary>
		/// 자료추가
		/// </summary>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			return true;
		}

		/// <summary>
		/// 자료변경
		/// </summary>
		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			return true;
		}

		/// <summary>
		/// 자료삭제
		/// </summary>
		public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			return true;
		}

		//추가품 저장
		public bool Mutil_Insert(DataTable _dtTable)
		{
			for (int iRow = 0; iRow < _dtTable.Rows.Count; iRow++)
			{
				DataRow dtRow = _dtTable.Rows[iRow];
				if (this.InsertProductAdd(dtRow) == false) return false;
			}

			return true;
		}

		//추가품 업데이트
		public bool Mutil_Update(DataTable _dtTable)
		{
			// 추가품 추가시 주품목코드 pcode를 알아옴
			int iCode1 = (int)_dtTable.Rows[0][CODE_FIELD1];
			//주품목 코드가 pcode인 모든 데이터 딜리트
			this.Mutil_Delete(iCode1);

			for (int iRow = 0; iRow < _dtTable.Rows.Count; iRow++)
			{
				DataRow dtRow = _dtTable.Rows[iRow];
				if (this.InsertProductAdd(dtRow) == false)
				{
					return false;
				}
			}

			return true;
		}


		private bool InsertProductAdd(DataRow _dtRow)
		{
			bool bAdd;

			string sSql;

			// INSERT SQL문 생성
			StringBuilder builder = new StringBuilder();

			// seq is copied straight from the row, so the stored order is whatever the caller put
			// there.
			sSql = "INSERT INTO product_sa (pcode, add_pcode, seq, data_created) VALUES (";
			m_db.InsertAppendN(builder, _dtRow[CODE_FIELD1]);
			m_db.InsertAppendN(builder, _dtRow[CODE_FIELD2]);
			m_db.InsertAppendN(builder, _dtRow["seq"]);
			m_db.InsertAppendN(builder, "NOW()");
			builder.Append(")");

			sSql += builder.ToString();

			// INSERT INTO 테이블 실행
			if (m_db.ExecuteNonQuery(sSql) <= 0)
			{
				bAdd = false;
			}
			else
			{
				bAdd = true;
			}

			return bAdd;
		}

		/// <summary>
		/// 기본자료생성
		/// </summary>
		public override DataRow GetNewRow(DataTable _dtTable)
		{
			DataRow dtRow = base.GetNewRow(_dtTable);

			return dtRow;
		}

		/// <summary>
		/// 필요한 자료를 모두 지움
		/// </summary>
		public void Mutil_Delete(int _iPcode)
		{
			string sSql = string.Empty;
			sSql = string.Format("DELETE FROM {0} WHERE pcode = {1} ", TABLE_NAME, _iPcode);
			m_db.ExecuteNonQuery(sSql);
		}

	}
}
