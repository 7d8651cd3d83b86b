/*
 * Reads and writes the per-shop customer attributes kept in customers_s, one row per customer
 * code. Inserts and updates first pass through IsValidInput unless the caller says validation
 * already ran. They then build SQL whose paybox columns are added only when
 * GVar.ConfigDB.AddYummy5987 is set. GetNewRow seeds defaults that satisfy the insert check, and
 * LoadDataTable reads one customer's row. The static SetShopCurPoint recomputes a customer's point
 * balance from several ledger tables and stores it in cur_point.
 */
using System;
using System.Text;
using System.Data;
using System.Windows;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using static J3Main.Modules.FillComboBoxUtil;

using MjWpfForms.ZipCode;

namespace J3Main.DbObject
{
	/// <summary>
    /// 매장별 거래처 속성(customers_s)를 다루기 위한 Object Class for the CustomerShopTable 
	/// </summary>
	internal class CustomerShopTable : TableBase
	{
		#region [MEMBER-VARIABLE]
		private const string TABLE_NAME = "customers_s";
		private const string CODE_FIELD = "ccode";
		#endregion

		#region [CONSTRUCTOR]
		/// <summary>
		/// 생성자
		/// </summary>
		public CustomerShopTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
		{
		}
		#endregion

		#region [CRUD]
		/// <summary>
		/// Insert
		/// </summary>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			// Callers that have already run IsValidInput pass true to skip a second round; ADDNEW
			// mode is what enforces the non-null ccode check.
			if (!_isCheckedValidity)
			{
				if (!this.IsValidInput(SaveMode.ADDNEW, _dtRow))
				{
					return false;
				}
			}

			if (!InsertCustomersSTable(_dtRow))
			{
				return false;
			}

			return true;
		}

		private bool InsertCustomersSTable(DataRow _dtRow)
		{
			string sql;
			StringBuilder insert_sql;

			sql = "INSERT INTO customers_s (ccode, sms_ok, mail_ok, deli_free, mb_lv, per_biz_type";

			// The same flag guards the extra column names here and their values below, so the
			// column list and the value list keep the same length; changing one without the other
			// breaks the INSERT.
			if (GVar.ConfigDB.AddYummy5987)
			{
				//Paybox 추가
				sql += ", paybox_yn, paybox_domain";
			}

			sql += " ) VALUES (";
			insert_sql = new StringBuilder();

			m_db.InsertAppendN(insert_sql, _dtRow[CODE_FIELD]);
			m_db.InsertAppendN(insert_sql, _dtRow["sms_ok"]);
			m_db.InsertAppendN(insert_sql, _dtRow["mail_ok"]);
			m_db.InsertAppendN(insert_sql, _dtRow["deli_free"]);
			m_db.InsertAppendN(insert_sql, _dtRow["mb_lv"]);
			m_db.InsertAppendN(insert_sql, _dtRow["per_biz_type"]);

			if (GVar.ConfigDB.AddYummy5987)
			{
				//Paybox 추가
				m_db.InsertAppendN(insert_sql, _dtRow["paybox_yn"]);
				m_db.InsertAppendA(insert_sql, _dtRow["paybox_domain"]);
			}

			insert_sql.Append(")");
			sql += insert_sql.ToString();

			// Zero affected rows counts as failure, so the caller gets false even when the
			// database raised no error.
			if (m_db.ExecuteNonQuery(sql) <= 0)
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// Modify
		/// </summary>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity)
			{
				if (!this.IsValidInput(SaveMode.EDIT, _dtRow))
				{
					return false;
				}
			}
			
			if (!UpdateCustomersSTable(_dtRow))
			{
				return false;
			}

			return true;
		}

		private bool UpdateCustomersSTable(DataRow _dtRow)
		{
			string sql;
			StringBuilder update_sql = new StringBuilder();

			sql = "UPDATE customers_s SET ";

			m_db.UpdateAppendN(update_sql, _dtRow, "sms_ok");
			m_db.UpdateAppendN(update_sql, _dtRow, "mail_ok");
			m_db.UpdateAppendN(update_sql, _dtRow, "deli_free");
			m_db.UpdateAppendN(update_sql, _dtRow, "mb_lv");
			m_db.UpdateAppendN(update_sql, _dtRow, "per_biz_type");   // 사업자 타입 (개인/회사)

			if (GVar.ConfigDB.AddYummy5987)
			{
				//Paybox 추가
				m_db.UpdateAppendN(update_sql, _dtRow, "paybox_yn");
				m_db.UpdateAppendA(update_sql, _dtRow, "paybox_domain");
			}

			// The row is matched by its ccode value in the WHERE clause; ccode is not in the SET
			// list, so an update never changes the key.
			update_sql.AppendFormat(" WHERE {0}={1}", this.KeyField, _dtRow[this.KeyField]);
			sql += update_sql.ToString();

			if (m_db.ExecuteNonQuery(sql) <= 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// delete by code, ddl constraint set null
		/// </summary>
		/// <param name="_code"></param>
		/// <returns></returns>
		public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			return true;

		}

		#region [OVERRIDE]
		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			if (!base.IsValidInput(_saveMode, _dtRow))
			{
				return false;
			}

			// Only new rows need a key. GetNewRow seeds ccode with -1, so this check fails only if
			// the caller cleared it to DBNull. Edits rely on the base checks alone.
			if (_saveMode == SaveMode.ADDNEW)
			{
				if (_dtRow[KeyField] == DBNull.Value)
				{
					return false;
				}
			}

			return true;
		}
		
		public override bool IsValidDelete(string _code)
		{
			if (!base.IsValidDelete(_code))
			{
				return false;
			}

			//삭제가능 여부 리턴
			return true;
		}

		#endregion

		/// <summary>
		/// 새로운 행을 추가한다.
		/// </summary>
		/// <param name="_dtTable"></param>
		/// <returns></returns>
		public override DataRow GetNewRow(DataTable _dtTable)
		{
			DataRow _dtRow = base.GetNewRow(_dtTable);

			// The -1 keeps ccode non-null so IsValidInput accepts the row in ADDNEW mode; the -1
			// is what gets inserted unless the caller replaces it.
			_dtRow[CODE_FIELD] = -1;
			_dtRow["mb_lv"] = 2;    // 기본회원
			_dtRow["per_biz_type"] = true;

			return _dtRow;
		}
		#endregion

		#region [DATA-CONTROL]
		/// <summary>
		/// The default "-1" loads the row for ccode -1, the placeholder GetNewRow uses. Text that
		/// is not a whole number returns false with a null table before any query runs. A null
		/// result from GetDataTable also returns false, while an empty table returns true.
		/// </summary>
		public bool LoadDataTable(out DataTable dataTable, string _ccode = "-1")
		{
			long ccode;
			if (!long.TryParse(_ccode, out ccode))
			{
				dataTable = null;
				return false;
			}

			dataTable = GVar.Db.GetDataTable(GetSelectQuery(ccode.ToString()), true, false);
			if (dataTable == null)
			{
				return false;
			}

			return true;
		}

		private string GetSelectQuery(string _ccode)
		{
			string strSQL = string.Empty;

			strSQL += " SELECT a.* ";
			strSQL += " FROM customers_s AS a ";
			strSQL += string.Format(" WHERE a.ccode = {0}", _ccode);
			return strSQL;
		}

        public static bool SetShopCurPoint(Database _db, string _ccode)
        {
            string sql = string.Empty;
            double pCurPoint = 0;
            string yyyymm = string.Empty;

            // Parsing through long turns the text into its plain integer form, e.g. "007" becomes
            // "7", before it is put into every query below. Non-numeric text returns false with
            // nothing read.
            long ccode;
            if (!long.TryParse(_ccode, out ccode))
            {
                return false;
            }
            _ccode = ccode.ToString();

            // 잔액 계산 대상 업체인지 확인
            DataTable dt = _db.GetDataTable(string.Format("SELECT * FROM customers_s WHERE ccode = {0}", _ccode), true, false);
            // Customers with no customers_s row are not recalculated: the method returns false and
            // writes nothing.
            if (dt == null || dt.Rows.Count == 0)
            {
                return false;
            }

            sql = "SELECT max(yyyymm) as max_yyyymm FROM customer_begin_balance";
            yyyymm = GVar.Db.ExecuteScalar(sql);
            // An empty result or "0" falls back to the placeholder month "0000-00". Otherwise a
            // hyphen is inserted after the fourth character, e.g. 123456 becomes 1234-56, before
            // it is compared with yyyymm in the opening-balance branch.
            if (yyyymm == string.Empty || yyyymm == "0")
            {
                yyyymm = "0000-00";
            }
            else
            {
                yyyymm = yyyymm.Insert(4, "-");
            
            }
            //기초잔액
            sql = "SELECT SUM(pt) AS sum_pt from ";
            // The outer SUM adds the branch results: the opening balance for that month, the
            // point_edit adjustments, receive savepoint minus usepoint, savepoint on sale_d lines,
            // and minus use_point on sale orders. For example, 1000 opening, -200 adjusted, 300
            // from receipts, 50 from sales and 100 used on orders gives 1000 - 200 + 300 + 50 -
            // 100 = 1050.
            sql += " (SELECT begin_pt AS pt FROM customer_begin_balance WHERE ccode = '" + _ccode + "' and yyyymm = '" + yyyymm + "'";            //기초잔액
            sql += " UNION ALL "; 

            //포인트 조정 및 초기화
            sql += " SELECT SUM(point) AS pt FROM point_edit WHERE ccode = '" + _ccode + "'";                     //포인트 조정 및 초기화
            sql += " UNION ALL ";

            //영수증 미수금 및 예수금(단독영수증)
            sql += " SELECT SUM(savepoint) - SUM(usepoint) AS pt FROM receive WHERE ccode = '" + _ccode + "'";                          //영수증 미수금 및 예수금(단독영수증)
            sql += " UNION ALL ";

            //판매-포인트
            sql += " SELECT SUM(b.savepoint) AS pt FROM sale_m a ";                                          
            sql += " INNER JOIN sale_d AS b ON a.midx = b.midx WHERE a.ccode = '" + _ccode + "'";    //판매-포인트
            sql += " UNION ALL ";

            //도매주문 매출 미수금 중에서 포인트 사용 내역(단, 분할완료된 건은 제외)
            sql += " SELECT IFNULL(SUM(use_point), 0) * -1 AS pt";
            sql += " FROM";
            sql += " (SELECT use_point, IFNULL(sd.cnt, 0) AS cnt";
            sql += " FROM sale_ord_m m";
            sql += " INNER JOIN sale_ord_s s on m.midx = s.midx";
            // The LEFT JOIN counts sale_ord_sd rows per order. Orders with any such rows get cnt
            // above 0 and are dropped by WHERE cnt = 0, and lines with ord_cancel = 1 are left
            // out.
            sql += " LEFT JOIN (SELECT a.midx, COUNT(*) AS cnt FROM sale_ord_m AS a";
            sql += " INNER JOIN sale_ord_sd AS b ON a.midx = b.midx ";                               //분할된 건 여부 체크
            sql += " WHERE a.ccode = '" + _ccode + "' GROUP BY a.midx) AS sd ON m.midx = sd.midx";
            sql += " WHERE m.ccode = '" + _ccode + "' and s.ord_cancel <> 1) aa";
            sql += " WHERE cnt = 0";
            sql += " ) aa ";


            DataRow dr = GVar.Db.GetDataRow(sql);
            if (dr == null)
            {
                return false;
            }

            pCurPoint = Convert.ToDouble(dr["sum_pt"]);  // 잔액 = 기초잔액 + 포인트조정 및 초기화 + 영수증 미수금 및 예수금(단독영수증) + 판매-포인트 + 도매주문 매출 미수금 중에서 포인트 사용 내역

            sql = "UPDATE customers_s ";
            sql += " SET cur_point = " + pCurPoint.ToString(); // 잔액
            sql += " WHERE ccode = " + _ccode;

            // The update's result is not checked: once the balance is computed the method returns
            // true however many rows changed.
            GVar.Db.ExecuteNonQuerySilent(sql);
            return true;
        }

		#endregion


		#region [IFIND]

		#endregion
	}
}
