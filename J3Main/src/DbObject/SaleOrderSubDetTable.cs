/*
 * Keeps the sub-detail rows (sale_ord_sd or buy_ord_sd) of an order detail line, keyed by midx,
 * seq and subseq, and keeps the parent detail line in step with them. InsertRow and UpdateRow
 * build SQL from a DataRow after IsValidInput and mark the row unchanged on success. DeleteRow
 * reads the sub-row, and for sales the parent detail as well, before removing it. It then
 * subtracts the sub-row quantity from the detail totals and moves the unpaid quantity in
 * SoUnpaidCurrentTable by the change in remaining order quantity, expanding set products into
 * their parts. For purchases with the allalor add-on it then rewrites the detail's processing
 * fields.
 */
using System;
using System.Text;
using System.Data;
using System.Windows;

using MjLib.DB;

using J3Main.Properties;

namespace J3Main.DbObject {
	/// <summary>
	/// sale_ord_sd, buy_ord_sd
	/// </summary>
	class SaleOrderSubDetTable : TableBase {
		/// <summary>
		/// Indexed by (int)BizMode, so the order has to follow the enum's numeric values for the
		/// sub-detail table to match the master and detail names picked in the constructor.
		/// </summary>
		private static string[] TABLE_NAMES = { "buy_ord_sd", "sale_ord_sd" };

		#region Member Variables
		readonly string TABLE_NAME;
		readonly string MST_TABLE_NAME;
		readonly string DET_TABLE_NAME;

		/// <summary>
		/// Passed to the base constructor as the three key columns; the SQL below mixes these
		/// constants with KeyField, KeyField2 and KeyField3, so they must name the same columns.
		/// </summary>
		private const string MAST_CODE = "midx";
		private const string DET_SEQ = "seq";
		private const string SUB_SEQ = "subseq";

		private BizMode m_bizMode;
		#endregion

		public SaleOrderSubDetTable(Database _db, BizMode _bizMode)
			: base(_db, SaleOrderSubDetTable.TABLE_NAMES[(int)_bizMode], MAST_CODE, true, DET_SEQ, true, SUB_SEQ, true) {

			m_bizMode = _bizMode;
			TABLE_NAME = SaleOrderSubDetTable.TABLE_NAMES[(int)m_bizMode];
			MST_TABLE_NAME = (m_bizMode == BizMode.BUY) ? "buy_ord_m" : "sale_ord_m";
			DET_TABLE_NAME = (m_bizMode == BizMode.BUY) ? "buy_ord_d" : "sale_ord_d";
		}

		#region Public Methods

		/// <summary>
		/// Insert
		/// </summary>
		/// <param name="_isCheckedValidity">IsValid체크했는지</param>
		/// <returns></returns>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false) {
			// Callers that already ran IsValidInput pass true to skip a second check.
			if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) {
				return false;
			}

			// A new subseq is obtained for this row; a value of zero or less aborts the insert
			// before any SQL runs.
			int nSubDetSeq = this.GetNewSubDtlSeq(_dtRow);
			if (nSubDetSeq <= 0) return false;

			string iSql;
			StringBuilder newSql = new StringBuilder();
			// Values are appended in the same order as this column list; data_updated is not
			// listed, so the database supplies it.
			iSql = string.Format("INSERT INTO {0} (midx, seq, subseq, dealdate, dealtype, dealqty, dest_midx, dest_seq, remarks, data_created, data_creator, data_updater) VALUES (", TABLE_NAME);
			m_db.InsertAppendN(newSql, _dtRow[MAST_CODE]);
			m_db.InsertAppendN(newSql, _dtRow[DET_SEQ]);
			m_db.InsertAppendN(newSql, nSubDetSeq);
			m_db.InsertAppendD(newSql, _dtRow["dealdate"]);
			m_db.InsertAppendN(newSql, _dtRow["dealtype"]);
			m_db.InsertAppendN(newSql, _dtRow["dealqty"]);
			m_db.InsertAppendN(newSql, _dtRow["dest_midx"]);
			m_db.InsertAppendN(newSql, _dtRow["dest_seq"]);

			m_db.InsertAppendA(newSql, _dtRow["remarks"]);
			// NOW() is passed as the value so the stored creation time comes from the database
			// server's clock.
			m_db.InsertAppendN(newSql, "NOW()");
			m_db.InsertAppendN(newSql, _dtRow["data_creator"]);
			m_db.InsertAppendN(newSql, _dtRow["data_updater"]);
			newSql.Append(")");

			iSql += newSql.ToString();

			// Zero affected rows counts as failure, and the DataRow then keeps its pending
			// changes.
			if (m_db.ExecuteNonQuery(iSql) <= 0) {
				return false;
			}

			// The generated subseq is written back so later updates and deletes can address the
			// row; the timestamps here use the local clock, which can differ slightly from the
			// stored NOW() value.
			_dtRow[KeyField3] = nSubDetSeq;
			var dtNow = DateTime.Now;
			_dtRow["data_created"] = dtNow;
			_dtRow["data_updated"] = dtNow;
			_dtRow.AcceptChanges();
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
			// Only dealdate, dealqty, remarks and data_updater are changed; the keys, dealtype and
			// destination columns keep their stored values.
			m_db.UpdateAppendD(newSql, _dtRow, "dealdate");
			m_db.UpdateAppendN(newSql, _dtRow, "dealqty");
			m_db.UpdateAppendA(newSql, _dtRow, "remarks");
			m_db.UpdateAppendN(newSql, _dtRow, "data_updater");

			// All three keys are matched, so only the sub-row with this midx, seq and subseq is
			// targeted.
			newSql.AppendFormat(" WHERE {0}={1} AND {2}={3} AND {4}={5}",
				KeyField, _dtRow[KeyField],
				KeyField2, _dtRow[KeyField2],
				KeyField3, _dtRow[KeyField3]);

			uSql += newSql.ToString();

			if (m_db.ExecuteNonQuery(uSql) <= 0) {
				return false;
			}

			_dtRow["data_updated"] = DateTime.Now;
			_dtRow.AcceptChanges();
			return true;
		}

		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="_isCheckedValidity">IsValid체크했는지</param>
		/// <returns></returns>
		public override bool DeleteRow(string _mastCode, string _detSeq, string _subDetSeq, bool _isCheckedValidity = false) {
			if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq)) {
				return false;
			}

			bool bShopYn = false;
			bool bAllalorYn = false;

			// 미입가공 정보 체크
			DataTable midDt = null;
			string sSql = string.Empty;
			// For purchase lines with the allalor add-on, the parent detail row is read before
			// anything changes so it can still be restored after the delete.
			if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.BUY) {
				sSql  = "SELECT";
				sSql += " a.midx, a.seq,";
				sSql += " a.out_allalor_qty, a.out_allalor_box_qty, a.out_allalor_pce_qty,";
				sSql += " a.chrriage_i_allalor, a.tariff_f_allalor, a.vat_f_allalor,";
				sSql += " a.exchange_f_allalor, a.chrriage_f_allalor, a.commission_f_allalor,";
				sSql += " a.warehousinng_allalor,";
				sSql += " a.sup_amt_allalor, a.vat_allalor, a.tot_amt_allalor, a.calc_cost_allalor,";
				sSql += " a.warehousinng_allalor_seq, a.warehousinng_allalor_num,";
				sSql += " a.warehousinng_allalor_yn, a.warehousinng_allalor_date";
				sSql += " FROM buy_ord_d AS a";
				sSql += " WHERE";
				sSql += " a.midx = " + _mastCode;
				sSql += " AND a.seq = " + _detSeq;
				midDt = GVar.Db.GetDataTable(sSql);
				if (midDt != null && midDt.Rows.Count > 0) {
					// 미입가공수정 체크
					if (int.Parse(midDt.Rows[0]["warehousinng_allalor"].ToString()) == 2) {
						bAllalorYn = true;
					}
				}
			}

			// The position in this array is the dealtype value: 0 delivery_qty, 1 cancel_qty, 2
			// keep_qty, 3 delay_qty. A sub-row with dealtype 1 and dealqty 5 therefore takes 5 off
			// cancel_qty.
			string[] arrColName = { "delivery_qty", "cancel_qty", "keep_qty", "delay_qty" };

			string sSql1 = string.Format("select dealtype, dealqty from {0} where midx={1} and seq={2} and subseq={3}",
				TABLE_NAME, _mastCode, _detSeq, _subDetSeq);

			// The sub-row is read before the delete because its dealtype and dealqty decide which
			// detail columns are reduced and by how much.
			DataRow dSrow = m_db.GetDataRow(sSql1);
			var dealtype = Convert.ToSByte(dSrow["dealtype"]);
			double qty = (double)dSrow["dealqty"];

			int igoodsCode = -1;
			double orderQty = 0;
			double deliQty = 0;
			double cancelQty = 0;
			double adjQty = 0;
			DataRow dOrow = null;
			// For sales the remaining quantity (qty minus delivery_qty minus cancel_qty) is taken
			// before the change. The same subtraction the SQL below performs is then applied to
			// the in-memory copy, so the remainder after the delete is known without re-reading.
			// Example: qty 10, delivery 6, cancel 0 gives 4; deleting a delivery sub-row of 2
			// makes delivery 4 and the new remainder 6.
			if (m_bizMode == BizMode.SALE) {
				sSql1 = string.Format("select a.ocode, b.out_tot_qty, b.pcode, b.qty, b.delivery_qty, b.cancel_qty, b.keep_qty, b.delay_qty from {0} AS a INNER JOIN {1} AS b on a.midx = b.midx where b.midx={2} and b.seq={3}",
					MST_TABLE_NAME, DET_TABLE_NAME, _mastCode, _detSeq);

				dOrow = m_db.GetDataRow(sSql1);
				igoodsCode = (int)dOrow["pcode"];
				orderQty = (double)dOrow["qty"];
				deliQty = (double)dOrow["delivery_qty"];
				cancelQty = (double)dOrow["cancel_qty"];
				adjQty = orderQty - deliQty - cancelQty;

				dOrow["out_tot_qty"] = (double)dOrow["out_tot_qty"] - qty;
				dOrow[arrColName[dealtype]] = (double)dOrow[arrColName[dealtype]] - qty;
			}

			// A failure here shows a message and returns before any detail total or unpaid
			// quantity is touched.
			if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq, KeyField3, _subDetSeq) <= 0) {
				MessageBox.Show(Resources.MSG_DEL_FAIL);
				return false;
			}

			// This SaleOrderDetTable is built only to get its table name for the UPDATE.
			SaleOrderDetTable s_tbl = new SaleOrderDetTable(m_db, this.m_bizMode, BelnenorMakeType.BASIC); //sale_ord_d
			StringBuilder uSql = new StringBuilder();
			uSql.AppendFormat("UPDATE {0} SET ", s_tbl.TableName);
			// The detail totals are reduced only after the sub-detail row has been removed.
			uSql.AppendFormat("out_tot_qty = out_tot_qty - {0}", qty);
			uSql.AppendFormat(", {0} = {0} - {1}", arrColName[dealtype], qty);

			// A per-mode user setting decides whether out_zero_qty is also reduced: by 1 when the
			// deleted sub-row had dealqty 0, otherwise by its dealqty.
			MjLib.IConfigManager userConfig = GMod.GetUserConfig("SaleOrderSaveUC_" + m_bizMode.ToString(), 1);
			if (userConfig.GetValue("수량0개완납처리", "FALSE").ToUpper() == "TRUE") {
				// 수량이 0개 인 경우 미납 수량 감소 분 반영
				uSql.AppendFormat(", out_zero_qty = out_zero_qty - {0}", Convert.ToDouble(dSrow["dealqty"]) == 0 ? 1 : qty);
			}

			uSql.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _mastCode, KeyField2, _detSeq);

			// At this point the sub-row is already deleted, so a false return here leaves it
			// removed.
			if (m_db.ExecuteNonQuery(uSql.ToString()) <= 0) {
				return false;
			}

			if (m_bizMode == BizMode.SALE) {
				if (GVar.ConfigDB.AddonShopManage) {
					// With the shop add-on on, the order counts as a shop order if sale_ord_s has
					// any row for this midx, and that flag goes to every unpaid update below.
					if (m_db.GetRowCount("sale_ord_s", "midx = " + _mastCode) > 0) {
						bShopYn = true;
					}
				}

				dOrow.AcceptChanges();
				int iocode = (int)dOrow["ocode"];
				double orderQty_new = (double)dOrow["qty"];
				double deliQty_new = (double)dOrow["delivery_qty"];
				double cancelQty_new = (double)dOrow["cancel_qty"];
				double adjQty_new = orderQty_new - deliQty_new - cancelQty_new;

				// Unpaid quantities move by removing the old remainder and adding the new one;
				// with the example above that is -4 then +6, a net +2. A product whose set flag is
				// non-zero has this applied to each of its parts instead of itself.
				if (ProductTable.GetSetYn(igoodsCode) != 0) {
					this.Update_unpaid_qty_set(m_db, igoodsCode, iocode, adjQty, adjQty_new, bShopYn);
				} else {
					SoUnpaidCurrentTable.UpdateQty(m_db, igoodsCode, adjQty * -1, iocode, bShopYn);
					SoUnpaidCurrentTable.UpdateQty(m_db, igoodsCode, adjQty_new, iocode, bShopYn);
				}
			}

			// 미입가공 처리
			if (bAllalorYn) {
				// midDt holds the values read before the delete and is used only when
				// warehousinng_allalor was 2 at that time.
				this.UpdateWareAllalor(midDt.Rows[0]);
			}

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

			// dealdate is required and remarks may hold at most 100 characters, on top of the base
			// class checks.
			if (!this.IsValidCaseRequired(Resources.Str01017, "dealdate", _dtRow)) {
				return false;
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
		public override bool IsValidDelete(string _mastCode, string _detCode, string _subDetCode) {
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

		#region 매입매출정보

		/// <summary>
		/// 미입처리 관련주문서 정보 UPDATE
		/// </summary>
		private void UpdateWareAllalor(DataRow _nRow) {
			string sSql = string.Empty;

			sSql = "UPDATE buy_ord_d SET";
			// When allalor_yn is 0, every processing amount, quantity and warehousing mark is
			// cleared; any other value only sets the state back to 1.
			if (int.Parse(_nRow["warehousinng_allalor_yn"].ToString()) == 0) {
				// 가공 금액 및 수량
				sSql += " warehousinng_allalor = 0";
				sSql += " , sup_amt_allalor = 0";
				sSql += " , vat_allalor = 0";
				sSql += " , tot_amt_allalor = 0";
				sSql += " , calc_cost_allalor = 0";

				sSql += " , out_allalor_qty = 0";
				sSql += " , out_allalor_box_qty = 0";
				sSql += " , out_allalor_pce_qty = 0";

				sSql += " , chrriage_i_allalor = 0";
				sSql += " , tariff_f_allalor = 0";
				sSql += " , vat_f_allalor = 0";
				sSql += " , exchange_f_allalor = 0";
				sSql += " , chrriage_f_allalor = 0";
				sSql += " , commission_f_allalor = 0";

				sSql += " , warehousinng_allalor_date = null";
				sSql += " , warehousinng_allalor_seq = null";
				sSql += " , warehousinng_allalor_num = ''";
			} else {
				sSql += " warehousinng_allalor = 1";
			}

			sSql += " WHERE";
			// The detail line is addressed by the midx and seq read in DeleteRow before anything
			// changed.
			sSql += " midx = " + _nRow[MAST_CODE].ToString();
			sSql += " AND seq = " + _nRow[DET_SEQ].ToString();

			GVar.Db.ExecuteNonQuerySilent(sSql);
		}
		#endregion

		#region Util Method

		/// <summary>
		/// For a set product, spreads the change in remaining quantity over each part listed in
		/// product_set, scaled by child_qty. Example: child_qty 3 with old 4 and new 6 moves that
		/// part's unpaid quantity by -12 then +18.
		/// </summary>
		private void Update_unpaid_qty_set(Database _db, int _pcode, int _iocode, double _qty_old, double _qty_new, bool _bShopYn = false) {
			string sSql = string.Empty;

			// The inner join with product_m leaves out parts whose code has no product_m row.
			sSql = string.Format("SELECT a.child_pcode, a.child_qty");
			sSql += string.Format(" FROM product_set AS a INNER JOIN product_m AS p ON a.child_pcode = p.code WHERE a.parent_pcode = {0}", _pcode);

			DataTable dt_set = _db.GetDataTable(sSql);

			// With no parts found nothing is changed, not even the parent product's own unpaid
			// quantity.
			if (dt_set == null || dt_set.Rows.Count == 0) {
				return;
			}

			double old_qty = 0;
			double new_qty = 0;
			int child_pcode;
			foreach (DataRow row in dt_set.Rows) {
				child_pcode = (int)row["child_pcode"];            // 부속 상품

				old_qty = (double)row["child_qty"] * _qty_old;
				new_qty = (double)row["child_qty"] * _qty_new;

				SoUnpaidCurrentTable.UpdateQty(m_db, child_pcode, old_qty * -1, _iocode, _bShopYn);
				SoUnpaidCurrentTable.UpdateQty(m_db, child_pcode, new_qty, _iocode, _bShopYn);
			}
		}
		#endregion
	}
}
