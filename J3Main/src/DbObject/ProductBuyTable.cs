/*
 * Maintains a product's supplier rows per office in product_buy, keyed by office, product and
 * customer code. It keeps the main-supplier code on product_m and product_d in step with those
 * rows. Mutil_Insert adds rows one by one, while Mutil_Update deletes a product's rows for one
 * office through Mutil_Delete and reinserts them in one transaction. Both then compare the rows
 * before and after through ProductTable helpers and write one log entry per difference, using
 * m_dbObject and the static ProductTable.remarks as shared scratch state that is reset afterwards.
 * ApplyAsteriskEncryption masks a table for display.
 */
using System;
using System.Text;
using System.Data;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
	/// <summary>
	/// Object Class for the PRODUCT_BUY Separate TABLE
	/// </summary>
	internal class ProductBuyTable : TableBase
	{
		#region [MEMBER-VARIABLES]
		private const string TABLE_NAME		= "product_buy";
		private const string CODE_FIELD1	= "ocode";
		private const string CODE_FIELD2	= "pcode";
		private const string CODE_FIELD3	= "ccode";

		#endregion
	 
		public static string GetName(string _code, Database _db)
		{
			return "unknown";

		}

        /// <summary>
        /// A ProductTable used only to hold the before, after and log tables during change logging.
        /// It is built on GVar.Db, not on the database passed to the constructor.
        /// </summary>
        ProductTable m_dbObject = new ProductTable(GVar.Db);

		#region [CONSTRUCTOR]
		public ProductBuyTable(Database _db) : base(_db, "product_buy", CODE_FIELD1, true, CODE_FIELD2, true, CODE_FIELD3, true)
		{
		}
		
		#endregion
	
		#region [CRUD]
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			return true;
		}

		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			return true;
		}

		public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			return true;
		}

		/// <summary>
		/// Rows are inserted in order, and the first failed insert returns false, leaving earlier
		/// rows in place. The table needs at least one row, because pcode and ocode for the change
		/// log come from the first row, and only that product and office are logged.
		/// </summary>
		public bool Mutil_Insert(DataTable _dtTable)
		{
			for (int i = 0; i < _dtTable.Rows.Count; i++)
			{
                DataRow _dtRow = _dtTable.Rows[i];
				if (!InsertCustBuys(_dtRow))
				{
					return false;
				}
			}


            m_dbObject.GetAfterTable = ProductTable.GetUpdateQueryResult(ProductBuyTable.TABLE_NAME, int.Parse(_dtTable.Rows[0][ProductBuyTable.CODE_FIELD2].ToString()), int.Parse(_dtTable.Rows[0][ProductBuyTable.CODE_FIELD1].ToString()), 0);
            if (m_dbObject.GetAfterTable != null && m_dbObject.GetAfterTable.Rows.Count > 0)
            {
                // There is no earlier snapshot here, so an empty clone of the after table stands
                // in as the before state. CompareBeforeAfter then treats every current supplier
                // row as newly added.
                m_dbObject.GetBeforeTable = m_dbObject.GetAfterTable.Clone();
                m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(m_dbObject.GetBeforeTable,
                                                                                m_dbObject.GetAfterTable,
                                                                                int.Parse(_dtTable.Rows[0][ProductBuyTable.CODE_FIELD2].ToString()),
                                                                                int.Parse(_dtTable.Rows[0][ProductBuyTable.CODE_FIELD1].ToString()),
                                                                                false,
                                                                                ProductBuyTable.TABLE_NAME,
                                                                                0);
            }
            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
            {
                foreach (DataRow _dtLogRow in m_dbObject.GetProductLogTable.Rows)
                {
                    ProductTable.WriteUpdatedLog(_dtLogRow, ProductBuyTable.TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }
            // The holder tables and the static ProductTable.remarks are cleared, so a later
            // logging pass starts empty; any remarks set before this call are written into this
            // call's log entries only.
            m_dbObject.GetBeforeTable = null;
            m_dbObject.GetAfterTable = null;
            m_dbObject.GetProductLogTable = null;
            ProductTable.remarks = string.Empty;


			return true;
		}

		public bool Mutil_Update(DataTable _dtTable)
		{
			// The direct casts require pcode and ocode in the first row to be boxed int values. As
			// in Mutil_Insert, the first row decides which product and office are replaced.
			int nPcode = (int)_dtTable.Rows[0][ProductBuyTable.CODE_FIELD2];
			int nOcode = (int)_dtTable.Rows[0][ProductBuyTable.CODE_FIELD1];

            // The before snapshot is read before the transaction starts, so it holds the rows
            // about to be deleted.
            System.Data.DataTable tempBeforeTable = ProductTable.GetUpdateQueryResult(TableName, nPcode, nOcode, 0);

			// An update is a delete of every supplier row for this product and office followed by
			// a fresh insert, in one transaction. If an insert fails, the delete is rolled back and
			// no log is written.
			System.Data.Common.DbTransaction trans = m_db.BeginTransaction();
			try
			{
				// Mutil_Delete also clears the main-supplier codes, and InsertCustBuys sets them
				// again for rows with main_yn true. If several rows have main_yn true, the last
				// one inserted is what product_m and product_d keep.
				Mutil_Delete(nPcode, nOcode);
				for (int i = 0; i < _dtTable.Rows.Count; i++)
				{
					DataRow _dtRow = _dtTable.Rows[i];
					if (!InsertCustBuys(_dtRow))
					{
						trans.Rollback();
						return false;
					}
				}
				trans.Commit();
			}
			catch
			{
				trans.Rollback();
				throw;
			}


            m_dbObject.GetAfterTable = ProductTable.GetUpdateQueryResult(ProductBuyTable.TABLE_NAME, nPcode, nOcode, 0);
            // If nothing existed before, an empty clone with the after schema stands in, as in
            // Mutil_Insert. If the after query returns no rows, no comparison runs and nothing is
            // logged.
            if (m_dbObject.GetAfterTable != null && m_dbObject.GetAfterTable.Rows.Count > 0)
            {
                if (tempBeforeTable == null || tempBeforeTable.Rows.Count == 0)
                {
                    m_dbObject.GetBeforeTable = m_dbObject.GetAfterTable.Clone();
                }
                else
                {
                    m_dbObject.GetBeforeTable = tempBeforeTable;
                }
                m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(m_dbObject.GetBeforeTable,
                                                                                m_dbObject.GetAfterTable,
                                                                                nPcode,
                                                                                nOcode,
                                                                                false,
                                                                                ProductBuyTable.TABLE_NAME,
                                                                                0);
            }
            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
            {
                foreach (DataRow _dtLogRow in m_dbObject.GetProductLogTable.Rows)
                {
                    ProductTable.WriteUpdatedLog(_dtLogRow, ProductBuyTable.TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }
            m_dbObject.GetBeforeTable = null;
            m_dbObject.GetAfterTable = null;
            m_dbObject.GetProductLogTable = null;
            ProductTable.remarks = string.Empty;


			return true;
		}

		/// <summary>
		/// 주 거래처 수정
		/// </summary>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		private bool InsertCustBuys(DataRow _dtRow)
		{
			bool	isOK;
			string	strSQL;
			StringBuilder	insert_sql;


			insert_sql = new StringBuilder();
			strSQL = "INSERT INTO product_buy (ocode, pcode, ccode, main_yn, data_created, data_creator) VALUES (";

			m_db.InsertAppendN(insert_sql, _dtRow[CODE_FIELD1]);		// ocode
			m_db.InsertAppendN(insert_sql, _dtRow[CODE_FIELD2]);		// pcode
			m_db.InsertAppendN(insert_sql, _dtRow[CODE_FIELD3]);		// ccode
			m_db.InsertAppendN(insert_sql, _dtRow["main_yn"]);    		// 주거래처 여부	
			m_db.InsertAppendN(insert_sql, "NOW()");					// 입력일자
			m_db.InsertAppendN(insert_sql, _dtRow["data_creator"]);		// 등록자 사원코드		

			insert_sql.Append(")");

			strSQL += insert_sql.ToString();

			// Success depends only on this insert; the main-supplier updates below run without
			// their results being checked.
			if(m_db.ExecuteNonQuery(strSQL) <=0)
			{
				isOK = false;
			}
			else
			{
				// Convert.ToBoolean needs main_yn to hold a value. For a main supplier, ccode
				// becomes cust_buy_code on product_m, matched by product code alone, and
				// cust_buy_code_d on the product_d row for this office only.
				if(Convert.ToBoolean(_dtRow["main_yn"]))
				{
					//1.제품기본 주 거래처 코드 업데이트
					strSQL = "";
					strSQL += "UPDATE product_m";
					strSQL += (" SET cust_buy_code = " + _dtRow[CODE_FIELD3]);
					strSQL += (" WHERE code = " + _dtRow[CODE_FIELD2]);
					m_db.ExecuteNonQuery(strSQL);

						//양매점 제품정보 주 거래처 코드 업데이트
					strSQL = "";
					strSQL += "UPDATE product_d";
					strSQL += (" SET cust_buy_code_d = " + _dtRow[CODE_FIELD3]);
					strSQL += (" WHERE pcode = " + _dtRow[CODE_FIELD2]);
					strSQL += (" AND ocode = " + _dtRow[CODE_FIELD1]);
					m_db.ExecuteNonQuery(strSQL);
				}

				isOK = true;
			}

			return isOK;
		}

		/// <summary>
		/// new row
		/// </summary>
		/// <param name="_dtTable"></param>
		/// <returns></returns>
		public override DataRow GetNewRow(DataTable _dtTable)
		{
			DataRow _dtRow = base.GetNewRow(_dtTable);


			return _dtRow;
		}

		/// <summary>
		/// 주거래처 삭제
		/// </summary>
		/// <param name="_iPcode"></param>
		/// <param name="_iOcode"></param>
		public void Mutil_Delete(int _iPcode, int _iOcode)
		{
			string strSQL = string.Empty;

			// Removes every supplier row of the product in this office, then clears the
			// main-supplier code: in product_m by product code alone, in product_d for this office
			// only. None of the three results is checked.
			strSQL = string.Format("DELETE FROM {0} WHERE pcode = {1} and ocode = {2}", TABLE_NAME, _iPcode, _iOcode);
			m_db.ExecuteNonQuery(strSQL);

			//1.제품기본 주 거래처 코드 삭제
			strSQL = "";
			strSQL += "UPDATE product_m";
			strSQL += (" SET cust_buy_code = NULL");
			strSQL += (" WHERE code = " + _iPcode.ToString() );
			m_db.ExecuteNonQuery(strSQL);

				//양매점 제품정보 주 거래처 코드 삭제
			strSQL = "";
			strSQL += "UPDATE product_d";
			strSQL += (" SET cust_buy_code_d = NULL");
			strSQL += (" WHERE pcode = " + _iPcode.ToString() );
			strSQL += (" AND ocode = " + _iOcode.ToString() );
			m_db.ExecuteNonQuery(strSQL);
		}

		#endregion

		#region [DATA-CONTROL]
		
        /// <summary>
        /// Grid 콤보컬럼 항목 가져오기
        /// </summary>
        /// <param name="_db"></param>
        /// <returns></returns>
		public static DataTable GetGridComboBoxItems(Database _db, int iPCode)
		{
			StringBuilder sql = new StringBuilder();

			// Each entry shows comp_name followed by the code in parentheses, e.g. code 15 gives
			// comp_name plus " (15)". Only suppliers of iPCode in the logged-in office are listed,
			// with main_yn DESC putting the main supplier first and the rest following by code.
			sql.Append("SELECT b.code, CONCAT(b.comp_name, ' (', b.code, ')') AS name");
			sql.Append(" FROM product_buy AS a");
			sql.Append(" INNER JOIN customers AS b ON a.ccode=b.code");
			sql.Append(" WHERE a.ocode=" + GVar.LoginUser.OfficeCode.ToString());
			sql.Append(" AND a.pcode=" + iPCode.ToString());
			sql.Append(" ORDER BY a.main_yn DESC, b.code");

			return _db.GetDataTable(sql.ToString(), true, false);
		}

		#region [PRIVATE]
		#endregion

		#endregion
	 
		#region [IFIND]
		/// <summary>
        /// IFind 동작을 하는 Object Class for the ProductBuyTable
		/// </summary>
		internal class DataFind : IFindBox
		{
			/// <summary>
			/// 찾기창을 생성해서 리턴한다.
			/// </summary>
			/// <param name="_parms"></param>
			/// <returns></returns>
			public System.Windows.Window GetFindWindow(object _parms)
			{
				return new ProductBuyCodeFindWindow(_parms);
			}

			/// <summary>
			/// 찾기창 생성을 위한 FindParams 을 생성하여 리턴한다.
			/// </summary>
			/// <returns></returns>
			public FindWindowParamsBase GetFindParams()
			{
				return new ProductBuyCodeFindWindow.Params("");
			}

			/// <summary>
			/// 찾기창에서 데이터를 선택하면 호출됨
			/// </summary>
			/// <param name="_code">선택된 코드</param>
			/// <param name="_name">선택된 이름</param>
			/// <param name="_dtRow">찾기창 콤보 박스에 있는 데이터의 row</param>
			public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
			{
				// The find window's rows carry code and name columns, and these are passed back as
				// the selected pair.
				_code = _dtRow["code"].ToString();
				_name = _dtRow["name"].ToString();
			}

			/// <summary>
			/// code로 부터 name를 리턴한다
			/// </summary>
			/// <param name="_code"></param>
			/// <param name="_db"></param>
			/// <returns></returns>
			public string GetNameByCode(string _code, Database _db)
			{
                return ProductBuyTable.GetName(_code, _db);
			}
		}

		#endregion

		#region [METHOD]
		/// <summary>
		/// 리스트에 기밀을 표시하는 메서드
		/// </summary>
		/// <param name="dataTable">하이라이트를 표시할 데이터</param>
		/// <returns></returns>
		public DataTable ApplyAsteriskEncryption(DataTable dataTable)
		{
			DataTable layout = dataTable.Clone();

            // Dropping the primary key lets rows whose masked values coincide sit together: keys
            // 12 and 34 both become **, which a unique key would reject.
            layout.PrimaryKey = null;

			// Every column is switched to string so it can hold asterisks; the type can change
			// here because the clone has no rows yet.
			foreach (DataColumn column in layout.Columns)
			{
				if (column.DataType != typeof(string))
				{
					column.DataType = typeof(string);
				}
			}

			foreach (DataRow row in dataTable.Rows)
			{
				DataRow newRow = layout.NewRow();

				foreach (DataColumn column in dataTable.Columns)
				{
					// Each non-null value becomes one asterisk per character of its text, e.g. 3.5
					// becomes ***. Empty text and DBNull both become five asterisks, so a missing
					// or empty value does not show up as a blank.
					if (row[column] != DBNull.Value)
					{
						String strVal = row[column].ToString();
						newRow[column.ToString()] = new string('*', (strVal.Length == 0 ? 5 : strVal.Length));
					}
					else
					{
						newRow[column.ToString()] = new string('*', 5);
					}
				}

				layout.Rows.Add(newRow);
			}
			return layout;
		}
		#endregion
	}
}
