/*
 * Keeps the line items of a tax invoice (sale_tax_d or buy_tax_d, keyed by midx and seq). After
 * every successful insert, update or delete it rebuilds the account book linked through the
 * master's accountbook_code. Both builders read all lines of the master, delete the book and clear
 * the link when none remain, and otherwise create a book or reload the linked one and replace its
 * details. Sales post one debit for the total and one credit per line; purchases group lines by
 * account code and tax-free flag. For two configured database users the book is also handed to
 * m_ModAmaranth10.
 */
using System;
using System.Text;
using System.Data;
using System.Windows;

using MjLib.DB;
using J3Main.Properties;

using J3Main.BaseClasses;

namespace J3Main.DbObject {
	/// <summary>
	/// sale_tax_d, buy_tax_d
	/// </summary>
	class SaleTaxDetTable : TableBase {
		/// <summary>
		/// Indexed by (int)BizMode; the order must agree with the master names chosen from BizMode
		/// in the constructor.
		/// </summary>
		private static string[] TABLE_NAMES = { "buy_tax_d", "sale_tax_d" };

		#region Member Variables
		readonly string TABLE_NAME;
		readonly string MST_TABLE_NAME;
		private const string MAST_CODE = "midx";
		private const string DET_SEQ = "seq";

		private BizMode m_bizMode;

		private BaseClasses.modAmaranth10 m_ModAmaranth10;		//아마란스ERP
		#endregion

		public SaleTaxDetTable(Database _db, BizMode _bizMode)
			: base(_db, SaleTaxDetTable.TABLE_NAMES[(int)_bizMode], MAST_CODE, true, DET_SEQ, true) {

			m_bizMode = _bizMode;
			TABLE_NAME = SaleTaxDetTable.TABLE_NAMES[(int)m_bizMode];
			MST_TABLE_NAME = (m_bizMode == BizMode.BUY) ? "buy_tax_m" : "sale_tax_m";

			// m_ModAmaranth10 is set only for these two database users, and InsertAccountbook
			// tests the same condition before using it, so both checks have to change together.
			if (GVar.Db.DbUser == "customer_db01" || GVar.Db.DbUser == "customer_db02")
			{
				m_ModAmaranth10 = BaseClasses.modAmaranth10.Instance;
			}
		}

		#region Public Methods

		/// <summary>
		/// Insert
		/// </summary>
		/// <param name="_isCheckedValidity">IsValid체크했는지</param>
		/// <param name="_isCreatedTime">생성일을 DateTime.Now로 설정할 것인지</param>
		/// <returns></returns>
		public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false) {
			if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) {
				return false;
			}

			string iSql;
			StringBuilder newSql = new StringBuilder();

			// Checked before the new seq is taken; when true a mid row is inserted with that seq
			// before the detail row itself.
			bool bMidInserted = IsMidInsertedRow(_dtRow);

			// A seq of zero or less stops the insert before any SQL runs, including the mid row.
			int nSeq = GetNewDtlSeq(_dtRow, "", "");
			if (nSeq <= 0) {
				return false;
			}

			//MidIdx insert
			if (bMidInserted) {
				InsertMidRow(nSeq, _dtRow, 1);
			}

			// Sale lines also carry pname_trans, which starts as a copy of pname. The extra value
			// is appended only for sales, so the value list keeps matching the column list.
			if (m_bizMode == BizMode.SALE) {
				iSql = string.Format("INSERT INTO {0} ( midx, seq, dealdate, pname,  pname_trans, pnorm, unit,  qty, price, sup_amt, vat, remarks, data_created, data_creator,data_updater) VALUES (", TABLE_NAME);
			}
			else {
				iSql = string.Format("INSERT INTO {0} ( midx, seq, dealdate, pname, pnorm, unit,  qty, price, sup_amt, vat, remarks, data_created, data_creator,data_updater) VALUES (", TABLE_NAME);
			}
			m_db.InsertAppendN(newSql, _dtRow[MAST_CODE]);
			m_db.InsertAppendN(newSql, nSeq);
			m_db.InsertAppendD(newSql, _dtRow["dealdate"]);
			m_db.InsertAppendA(newSql, _dtRow["pname"]);
			if(m_bizMode == BizMode.SALE) {
				m_db.InsertAppendA(newSql, _dtRow["pname"]);
			}
			m_db.InsertAppendA(newSql, _dtRow["pnorm"]);
			m_db.InsertAppendA(newSql, _dtRow["unit"]);
			m_db.InsertAppendN(newSql, _dtRow["qty"]);
			m_db.InsertAppendN(newSql, _dtRow["price"]);
			m_db.InsertAppendN(newSql, _dtRow["sup_amt"]);
			m_db.InsertAppendN(newSql, _dtRow["vat"]);
			m_db.InsertAppendA(newSql, _dtRow["remarks"]);
			m_db.InsertAppendN(newSql, "NOW()");
			m_db.InsertAppendN(newSql, _dtRow["data_creator"]);
			m_db.InsertAppendN(newSql, _dtRow["data_updater"]);
			newSql.Append(")");

			iSql += newSql.ToString();

			if (m_db.ExecuteNonQuery(iSql) <= 0) {
				return false;
			}

			// The new seq is written back and the line is stored before the account book is
			// rebuilt, so the rebuild sees this line.
			_dtRow[KeyField2] = nSeq;
			var dtNow = DateTime.Now;
			_dtRow["data_created"] = dtNow;
			_dtRow["data_updated"] = dtNow;
			_dtRow.AcceptChanges();

			InsertAccountbook(int.Parse(_dtRow[MAST_CODE].ToString()));
			return true;
		}

		/// <summary>
		/// UPdate
		/// </summary>
		/// <param name="_isCheckedValidity">IsValid체크했는지</param>
		/// <returns></returns>
		public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE) {
			if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) {
				return false;
			}

			string uSql;
			StringBuilder newSql = new StringBuilder();

			uSql = string.Format("UPDATE {0} SET ", TABLE_NAME);
			m_db.UpdateAppendD(newSql, _dtRow, "dealdate");
			m_db.UpdateAppendA(newSql, _dtRow, "pname");
			// On update pname_trans is taken from its own column, so after an edit it can differ
			// from pname.
			if(m_bizMode == BizMode.SALE) {
				m_db.UpdateAppendA(newSql, _dtRow, "pname_trans");
			}
			m_db.UpdateAppendA(newSql, _dtRow, "pnorm");
			m_db.UpdateAppendA(newSql, _dtRow, "unit");
			m_db.UpdateAppendN(newSql, _dtRow, "qty");
			m_db.UpdateAppendN(newSql, _dtRow, "price");
			m_db.UpdateAppendN(newSql, _dtRow, "sup_amt");
			m_db.UpdateAppendN(newSql, _dtRow, "vat");
			m_db.UpdateAppendA(newSql, _dtRow, "remarks");
			m_db.UpdateAppendN(newSql, _dtRow, "data_updater");

			newSql.AppendFormat(" WHERE {0}={1} AND {2}={3}",
				KeyField, _dtRow[KeyField],
				KeyField2, _dtRow[KeyField2]);

			uSql += newSql.ToString();

			if (m_db.ExecuteNonQuery(uSql) <= 0) {
				return false;
			}

			_dtRow["data_updated"] = DateTime.Now;
			_dtRow.AcceptChanges();

			// The whole account book of the master is rebuilt, not just the entries for this line.
			InsertAccountbook(int.Parse(_dtRow[KeyField].ToString()));
			return true;
		}

		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="_isCheckedValidity">IsValid체크했는지</param>
		/// <returns></returns>
		public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false) {
			if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq)) {
				return false;
			}

			// On a failed delete the account book is left unchanged.
			if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0) {
				MessageBox.Show(Resources.MSG_DEL_FAIL);
				return false;
			}

			// When this was the last line, the rebuild finds no lines and deletes the account
			// book.
			InsertAccountbook(int.Parse(_mastCode));
			return true;
		}

		/// <summary>
		/// 기본 입력 유효성 판단
		/// </summary>
		/// <param name="_saveMode">Save Mode</param>
		/// <returns></returns>
		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow) {
			if (!base.IsValidInput(_saveMode, _dtRow)) {
				return false;
			}

			if (!this.IsValidCaseRequired(Resources.Str02129, "pname", _dtRow)) {
				return false;
			}

			if (!this.IsValidCaseMaxLength(Resources.Str02129, "pname", _dtRow, 100)) {
				return false;
			}

			if (!this.IsValidCaseMaxLength(Resources.Str03936, "pnorm", _dtRow, 100)) {
				return false;
			}

			// The unit may be up to 20 characters when the database user name contains this value
			// and 10 otherwise.
			if(GVar.Db.DbUser.Contains("customer_db03")) {
				if(!this.IsValidCaseMaxLength(Resources.Str00070, "unit", _dtRow, 20)) {
					return false;
				}
			}
			else {
				if(!this.IsValidCaseMaxLength(Resources.Str00070, "unit", _dtRow, 10)) {
					return false;
				}
			}
			if (!this.IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100)) {
				return false;
			}

			if (_saveMode != SaveMode.ADDNEW) {
			}

			return true;
		}

		/// <summary>
		/// 삭제 유효성 판단
		/// </summary>
		/// <returns></returns>
		public override bool IsValidDelete(string _mastCode, string _detCode) {
			// Accepts every delete.
			return true;
		}

		/// <summary>
		/// 테이블에서 신규 row를 가져옴
		/// </summary>
		/// <returns></returns>
		public override DataRow GetNewRow(DataTable _dtTable) {
			var newRow = base.GetNewRow(_dtTable);
			return newRow;
		}
		#endregion

		/// <summary>
		/// 입출금장 등록
		/// </summary>
		private void InsertAccountbook(int _iNidx) {
			if (m_bizMode == BizMode.SALE) {
				InsertAccountbook_Sale(_iNidx);
			}
			else {
				InsertAccountbook_Buy(_iNidx);
			}

			// 아마란스ERP
			if (GVar.Db.DbUser == "customer_db01" || GVar.Db.DbUser == "customer_db02")
			{
				string sSql = string.Empty;

				// The account book code is re-read from the master after the rebuild, because the
				// builder may have just created or cleared it; a missing master row skips the
				// handoff.
				sSql = "SELECT accountbook_code FROM " + MST_TABLE_NAME + " WHERE midx = " + _iNidx.ToString();
				DataRow nRow = GVar.Db.GetDataRow(sSql);
				if (nRow != null) {
					m_ModAmaranth10.TransInsert(GMod.ConvertToInt(nRow["accountbook_code"]));
				}
			}
		}

		/// <summary>
		/// 아이템별 계정코드 추출
		/// </summary>
		private string GetAcntCode(DataRow _nRow, BizMode _iBizMode, out string _sAcntTaxNon) {
			// Returns the account code for one line and sets _sAcntTaxNon. The defaults are the
			// fixed code for the mode and "0". They are replaced by the product's sale or buy
			// account code and its tax-free flag only when exactly one product_m row with the
			// line's name and norm has a product_d row for the line's ocode. No match or several
			// matches keep the defaults.
			string sSql = string.Empty;
			DataTable dt = null;
			string sAcntCode = string.Empty;

			_sAcntTaxNon = "0";

			if (_iBizMode == BizMode.SALE) {			// 매출 : 40100 상품매출
				sAcntCode = "40100";
			} else if (_iBizMode == BizMode.BUY) {		// 매입 : 14600 상품
				sAcntCode = "14600";
			}

			sSql = "";
			sSql = "SELECT b.acnt_code_sale, b.acnt_code_buy, b.acnt_tax_non";
			sSql += " FROM product_m AS a";
			sSql += " INNER JOIN product_d AS b ON (a.code = b.pcode AND b.ocode = " + _nRow["ocode"].ToString() + ")";
			sSql += " WHERE";
			sSql += " a.name = '" + EscapeSqlText(_nRow["pname"].ToString()) + "'";
			sSql += " AND a.norm = '" + EscapeSqlText(_nRow["pnorm"].ToString()) + "'";

			dt = GVar.Db.GetDataTable(sSql);
			if (dt != null && dt.Rows.Count == 1) {
				if (_iBizMode == BizMode.SALE) {
					sAcntCode = dt.Rows[0]["acnt_code_sale"].ToString();
				} else if (_iBizMode == BizMode.BUY) {
					sAcntCode = dt.Rows[0]["acnt_code_buy"].ToString();
				}
				_sAcntTaxNon = dt.Rows[0]["acnt_tax_non"].ToString();
			}

			return sAcntCode;
		}

		/// <summary>
		/// SQL 문자열 리터럴용 이스케이프
		/// </summary>
		private static string EscapeSqlText(string _value) {
			// Doubles backslashes and single quotes so the name and norm can sit inside
			// single-quoted SQL text.
			return _value.Replace("\\", "\\\\").Replace("'", "''");
		}

		/// <summary>
		/// 매출장 입출금장 등록
		/// </summary>
		private void InsertAccountbook_Sale(int _iNidx) {
			string sSql = string.Empty;

			string sAcntCode = "40100";		// 계정코드
			int iAcntMidx;			// 입출금장번호
			string sAcntTaxNon = "0";	// 과세/면세여부
			string sCust = "10800";				// 계정코드(외상매출금)

			DateTime dtDate = DateTime.Today;	// 입출금장작성일
			string sAccountModify;				// 입출금장번호(계약 월별)

			AccountBookCreate cAcnt = new AccountBookCreate(GVar.Db);

			// 기존입출금장체크
			sSql = "select accountbook_code from " + MST_TABLE_NAME + " where midx =  " + _iNidx.ToString();
			// An empty result means the master has no linked account book yet; otherwise it is
			// that book's number.
			sAccountModify = GVar.Db.ExecuteScalar(sSql);

			// 입출금장 자료 추출
			sSql = " select m.midx, d.seq, m.ccode, c.code, d.pname, d.sup_amt, t.sumamt, t.sumvat, m.tax_type, m.writedate, d.pnorm, m.ocode, c1.acnt_code_sale, c1.acnt_code_buy, m.remarks";
			// Subquery t totals sup_amt and vat over all lines of the master, so sumamt and sumvat
			// are the same on every row. Because every join is inner, a master whose customer has
			// no account_cust or customers row returns no rows and is treated below as having no
			// lines.
			sSql += " from (((" + MST_TABLE_NAME + " as m";
			sSql += " inner join " + TABLE_NAME + " as d on m.midx = d.midx)";
			sSql += " inner join ";
			sSql += " (select m.midx, sum(sup_amt) as sumamt, sum(vat) as sumvat from " + MST_TABLE_NAME + " as m";
			sSql += " inner join " + TABLE_NAME + " as d on m.midx = d.midx";
			sSql += " where m.midx = " + _iNidx.ToString();
			sSql += " group by m.midx) as t on m.midx = t.midx)";
			sSql += " inner join account_cust as c on c.ccode = m.ccode) ";
			sSql += " INNER JOIN customers AS c1 on m.ccode = c1.code";
			sSql += " where";
			sSql += " m.midx = " + _iNidx.ToString();
			sSql += " order by d.seq";
			DataTable dt = GVar.Db.GetDataTable(sSql);

			//--------------------------------
			// 입출금장 자료 삭제
			// 상세자료가 없으면 입출금장 삭제 처리
			if (dt.Rows.Count == 0) {
				// With no lines left there is nothing to do if no book is linked; otherwise the
				// book is deleted, and only if that succeeds is the link cleared.
				if (sAccountModify == string.Empty || sAccountModify == "") {
					return;
				}

				if (cAcnt.DeleteMaster(int.Parse(sAccountModify))) {
					sSql = "update " + MST_TABLE_NAME + " set";
					sSql += " accountbook_code = null";
					sSql += " where";
					sSql += " midx = " + _iNidx.ToString();
					GVar.Db.ExecuteNonQuery(sSql);
				}

				return;
			}

			//--------------------------------
			// 입출금장 자료 생성
			if (sAccountModify == string.Empty || sAccountModify == "") {
				// A new book takes its date and remarks from the master values on the first row.
				dtDate = (DateTime)dt.Rows[0]["writedate"];
				iAcntMidx = cAcnt.CreateMaster(dtDate, GVar.LoginUser.OfficeCode, (m_bizMode == BizMode.BUY) ? DataInputPath.ACNT_AUTO_TAX_BUY : DataInputPath.ACNT_AUTO_TAX_SALE, -1, dt.Rows[0]["remarks"].ToString());
				for (int i = 0; i < dt.Rows.Count; i++) {
					DataRow dr = dt.Rows[i];

					sCust = dr["acnt_code_sale"].ToString();
					sAcntCode = GetAcntCode(dr, this.m_bizMode, out sAcntTaxNon);

					if (i == 0) {
						// The first row adds a single debit to the customer's acnt_code_sale for
						// the invoice total, and every row adds a credit of its sup_amt to its
						// item account. The last row adds one credit for sumvat unless tax_type is
						// "0". Example: lines of 100 and 200 with VAT 10 and 20 give a debit of
						// 330 and credits of 100, 200 and 30.
						cAcnt.AddDetail(AccountBookType.Debit, sCust, (double)dr["sumamt"] + (double)dr["sumvat"], 0, string.Empty, dr["code"].ToString(), -1, 0);
					}

					cAcnt.AddDetail(AccountBookType.Credit, sAcntCode, (double)dr["sup_amt"], 0, dr["pname"].ToString(), dr["code"].ToString(), -1, 0);

					if (i == dt.Rows.Count - 1 && dr["tax_type"].ToString() != "0") {
						cAcnt.AddDetail(AccountBookType.Credit, "25500", (double)dr["sumvat"], 0, string.Empty, dr["code"].ToString(), -1, 0);				// 부가세예수금
					}
				}

				// Only a newly created book is linked back to the master here; an existing link
				// stays as it is.
				sSql = "update " + MST_TABLE_NAME + " set";
				sSql += " accountbook_code = " + iAcntMidx.ToString();
				sSql += " where";
				sSql += " midx = " + _iNidx.ToString();
				GVar.Db.ExecuteNonQuery(sSql);
			}
				//--------------------------------
				// 입출금장 자료 갱신
			else {
				iAcntMidx = int.Parse(sAccountModify);
				// An existing book is reloaded and all its details replaced by the same entries as
				// above; its date and remarks are not changed. A book that cannot be loaded shows
				// a message and stops the rebuild.
				if (!cAcnt.LoadMaster(iAcntMidx)) {
					MjLib.MsgBox.ShowInformation(Resources.Str03946 + iAcntMidx.ToString(), "");
					return;
				}

				cAcnt.DeleteAllDetails();
				for (int i = 0; i < dt.Rows.Count; i++) {
					DataRow dr = dt.Rows[i];

					sCust = dr["acnt_code_sale"].ToString();
					sAcntCode = GetAcntCode(dr, this.m_bizMode, out sAcntTaxNon);

					if (i == 0) {
						cAcnt.AddDetail(AccountBookType.Debit, sCust, (double)dr["sumamt"] + (double)dr["sumvat"], 0, string.Empty, dr["code"].ToString(), -1, 0);
					}

					cAcnt.AddDetail(AccountBookType.Credit, sAcntCode, (double)dr["sup_amt"], 0, dr["pname"].ToString(), dr["code"].ToString(), -1, 0);

					if (i == dt.Rows.Count - 1 && dr["tax_type"].ToString() != "0") {
						cAcnt.AddDetail(AccountBookType.Credit, "25500", (double)dr["sumvat"], 0, string.Empty, dr["code"].ToString(), -1, 0);				// 부가세예수금
					}
				}
			}
		}

		/// <summary>
		/// 매입장 입출금장 등록
		/// </summary>
		private void InsertAccountbook_Buy(int _iNidx) {
			string sSql = string.Empty;

			string sAcntCode = "14600";		// 계정코드
			int iAcntMidx;			// 입출금장번호
			string sAcntTaxNon = "0";	// 과세/면세여부
			int i, j;

			DateTime dtDate = DateTime.Today;	// 입출금장작성일
			string sAccountModify;				// 입출금장번호(계약 월별)

			AccountBookCreate cAcnt = new AccountBookCreate(GVar.Db);

			// 기존입출금장체크
			sSql = "select accountbook_code from " + MST_TABLE_NAME + " where midx =  " + _iNidx.ToString();
			sAccountModify = GVar.Db.ExecuteScalar(sSql);

			// 입출금장 자료 추출
			sSql = " SELECT m.midx, d.seq, m.ccode, c.code, d.pname, d.sup_amt, d.vat, d.sup_amt + d.vat as tot_amt, m.tax_type, m.writedate, d.pnorm, m.ocode, c1.acnt_code_sale, c1.acnt_code_buy, ";
			// acnt_tax_non and buy_acnt_code start as placeholder values and are filled per row
			// below, so the rows can then be sorted and grouped by them.
			sSql += " 0 as acnt_tax_non, '14600' as buy_acnt_code, m.remarks FROM (((" + MST_TABLE_NAME + " as m";
			sSql += " INNER JOIN " + TABLE_NAME + " as d on m.midx = d.midx)";
			sSql += " INNER JOIN account_cust AS c ON c.ccode = m.ccode)";
			sSql += " INNER JOIN customers AS c1 ON m.ccode = c1.code)";
			sSql += " WHERE";
			sSql += " m.midx = " + _iNidx.ToString();
			sSql += " ORDER BY d.seq";
			DataTable dt = GVar.Db.GetDataTable(sSql);

			//--------------------------------
			// 입출금장 자료 삭제
			// 상세자료가 없으면 입출금장 삭제 처리
			if (dt.Rows.Count == 0) {
				if (sAccountModify == string.Empty || sAccountModify == "") {
					return;
				}

				if (cAcnt.DeleteMaster(int.Parse(sAccountModify))) {
					sSql = "update " + MST_TABLE_NAME + " set";
					sSql += " accountbook_code = null";
					sSql += " where";
					sSql += " midx = " + _iNidx.ToString();
					GVar.Db.ExecuteNonQuery(sSql);
				}

				return;
			}

			//--------------------------------
			// 계약 순서코드 저장
			string sCust2 = dt.Rows[0]["code"].ToString();

			//--------------------------------
			// 분개장번호별 나눌 계정코드 수집
			for (i = 0; i < dt.Rows.Count; i++) {
				DataRow dr = dt.Rows[i];

				sAcntTaxNon = "0";
				// Each line gets its own account code and tax-free flag from GetAcntCode.
				sAcntCode = GetAcntCode(dr, this.m_bizMode, out sAcntTaxNon);

				dr["buy_acnt_code"] = sAcntCode;
				dr["acnt_tax_non"] = sAcntTaxNon;
				dr.AcceptChanges();
			}

			// 계약 정렬
			dt.DefaultView.Sort = "buy_acnt_code, acnt_tax_non, seq";
			// Sorting by account code, tax-free flag and seq puts lines that share an account and
			// flag next to each other; ToTable(true) copies the sorted view, dropping rows that
			// are equal in every column.
			dt = dt.DefaultView.ToTable(true);

			//--------------------------------
			// 입출금장 자료 생성
			iAcntMidx = -1;
			dtDate = (DateTime)dt.Rows[0]["writedate"];
			if (sAccountModify == string.Empty || sAccountModify == "") {
				// 기존내역 없으면 입출금장 계약 신규생성
				iAcntMidx = cAcnt.CreateMaster(dtDate, GVar.LoginUser.OfficeCode, (this.m_bizMode == BizMode.BUY) ? DataInputPath.ACNT_AUTO_TAX_BUY : DataInputPath.ACNT_AUTO_TAX_SALE, -1, dt.Rows[0]["remarks"].ToString());
			} else {
				// 기존내역 있으면 입출금장 계약 변경
				if (cAcnt.LoadAccountBook(int.Parse(sAccountModify)) <= 0) {
					// A linked book that cannot be loaded stops the rebuild before anything is
					// posted.
					return;
				}
				// Otherwise its date and ocode are refreshed and its details cleared before the
				// groups are written.
				cAcnt.UpdateMaster(dtDate, (int)dt.Rows[0]["ocode"]);
				cAcnt.DeleteAllDetails();
			}

			i = 0;
			j = -1;
			// Each pass covers one run of rows, i to j, with the same account code and tax-free
			// flag, and sums their sup_amt, vat and tot_amt. The run's text is the first row's
			// pname, with pnorm in parentheses when not empty, plus Str03682 filled with the count
			// of further rows.
			do {
				//--------------------------------
				// 입출금장 대변/차변
				string sBuyCode = dt.Rows[i]["buy_acnt_code"].ToString();
				sbyte bBuyCodeTaxNon = Convert.ToSByte(dt.Rows[i]["acnt_tax_non"]);
				string sBuyItemName = dt.Rows[i]["pname"].ToString();
				string sBuyItemNorm = dt.Rows[i]["pnorm"].ToString();
				if (sBuyItemNorm != string.Empty) {
					sBuyItemName += string.Format("({0})", sBuyItemNorm);
				}

				j = -1;
				double dsupAmt, dvat, dtotAmt;
				dsupAmt = dvat = dtotAmt = 0;
				// The scan stops at the first row whose code or flag differs; when none differs, j
				// stays -1 and is then set to the last row.
				for (int k = i; k < dt.Rows.Count; k++) {
					if (k > i) {
						if (sBuyCode != dt.Rows[k]["buy_acnt_code"].ToString() || bBuyCodeTaxNon != Convert.ToSByte(dt.Rows[k]["acnt_tax_non"])) {
							j = k - 1;
							break;
						}
					}

					dsupAmt += (double)dt.Rows[k]["sup_amt"];
					dvat += (double)dt.Rows[k]["vat"];
					dtotAmt += (double)dt.Rows[k]["tot_amt"];
				}

				if (j == -1) {
					j = dt.Rows.Count - 1;
				}

				if (i < j) {
					sBuyItemName += string.Format(Resources.Str03682, j - i);
				}

				// A taxable group (flag 0) debits its account with the supply amount, and 13500
				// with the VAT when non-zero. A tax-free group debits its account with supply plus
				// VAT, and either way the customer's acnt_code_buy is credited with the total.
				// sCust2 goes on every entry, since all rows share one master and customer.
				// Example: sorted rows A/0 100+10, A/0 50+5, B/1 30+0 give debits A 150 and 13500
				// 15 with a credit of 165, then debit B 30 with a credit of 30.
				if (bBuyCodeTaxNon == 0) {
					cAcnt.AddDetail(AccountBookType.Debit, sBuyCode, dsupAmt, 0, sBuyItemName, sCust2, -1, 0);

					if (dvat != 0) {
						cAcnt.AddDetail(AccountBookType.Debit, "13500", dvat, 0, sBuyItemName, sCust2, -1, 0);		// 부가세대급금
					}

					cAcnt.AddDetail(AccountBookType.Credit, dt.Rows[i]["acnt_code_buy"].ToString(), dtotAmt, 0, sBuyItemName, sCust2, -1, 0);
				} else {
					cAcnt.AddDetail(AccountBookType.Debit, sBuyCode, dsupAmt + dvat, 0, sBuyItemName, sCust2, -1, 0);
					cAcnt.AddDetail(AccountBookType.Credit, dt.Rows[i]["acnt_code_buy"].ToString(), dtotAmt, 0, sBuyItemName, sCust2, -1, 0);	// 매입처
				}

				// The next run starts after the last row of this one; the loop ends once every row
				// has been posted.
				i = j + 1;
			} while (i <= dt.Rows.Count - 1);

			// As in the sale path, only a newly created book is linked to the master; a reloaded
			// book is already linked.
			if (sAccountModify == string.Empty || sAccountModify == "") {
				sSql = "update " + MST_TABLE_NAME + " set";
				sSql += " accountbook_code = " + iAcntMidx.ToString();
				sSql += " where";
				sSql += " midx = " + _iNidx.ToString();
				GVar.Db.ExecuteNonQuery(sSql);
			}
		}
	}
}
