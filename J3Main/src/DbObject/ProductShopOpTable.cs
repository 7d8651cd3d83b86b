/*
 * Stores the option items of a parent product in product_so, keyed by parent_pcode and
 * child_pcode. The inherited single-row insert, update and delete are empty and return true.
 * Saving goes through Mutil_Insert, which inserts each row of a DataTable, or Mutil_Update, which
 * deletes every entry of the parent and then writes the table's rows again.
 */
using System.Linq;
using System.Text;
using System.Data;

using MjLib.DB;
using J3Main.Modules;
using System.Windows;

namespace J3Main.DbObject
{
	/// <summary>
	/// 옵션품목 Table
	/// </summary>
	internal class ProductShopOpTable : TableBase
	{
		private const string TABLE_NAME = "product_so";
		private const string CODE_FIELD1 = "parent_pcode";
		private const string CODE_FIELD2 = "child_pcode";

		public ProductShopOpTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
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

		//옵션품목 저장
		public bool Mutil_Insert(DataTable _dtTable)
		{
			for (int iRow = 0; iRow < _dtTable.Rows.Count; iRow++)
			{
				DataRow dtRow = _dtTable.Rows[iRow];
				if (this.InsertProductOps(dtRow) == false) return false;
			}

			return true;
		}

		//옵션품목 업데이트
		public bool Mutil_Update(DataTable _dtTable)
		{
			// 옵션품목 추가시 주품목코드 parent_pcode를 알아옴
			int iCode1 = (int)_dtTable.Rows[0][CODE_FIELD1];
			//주품목 코드가 pcode인 모든 데이터 딜리트
			this.Mutil_Delete(iCode1);

			// A failed insert ends the loop with false. Neither the rows deleted above nor the
			// rows already inserted are restored here.
			for (int iRow = 0; iRow < _dtTable.Rows.Count; iRow++)
			{
				DataRow dtRow = _dtTable.Rows[iRow];
				if (this.InsertProductOps(dtRow) == false)
				{
					return false;
				}
			}

			return true;
		}


		private bool InsertProductOps(DataRow _dtRow)
		{
			bool bAdd;

			string sSql;

			// INSERT SQL문 생성
			StringBuilder builder = new StringBuilder();

			// child_seq comes from the row and fixes the order of the options. data_created is
			// filled with NOW() rather than a row value.
			sSql = "INSERT INTO product_so (parent_pcode, child_pcode, child_seq, data_created) VALUES (";
			m_db.InsertAppendN(builder, _dtRow[CODE_FIELD1]);
			m_db.InsertAppendN(builder, _dtRow[CODE_FIELD2]);
			m_db.InsertAppendN(builder, _dtRow["child_seq"]);
			m_db.InsertAppendN(builder, "NOW()");
			builder.Append(")");

			sSql += builder.ToString();

			// INSERT INTO 테이블 실행
			if (m_db.ExecuteNonQuery(sSql) <= 0)
			{
				bAdd =  false;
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
			sSql = string.Format("DELETE FROM {0} WHERE parent_pcode = {1} ", TABLE_NAME, _iPcode);
			m_db.ExecuteNonQuery(sSql);
		}

	}
}
