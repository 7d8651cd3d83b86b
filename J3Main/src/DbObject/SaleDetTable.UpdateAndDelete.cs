/*
 * Updates and deletes rows of a slip-detail table and keeps dependent data in step: stock
 * quantities through StockCurrentTable, customer points and balances through CustomersTable, the
 * account book through SaleMstTable, and add-on tables switched on by GVar.ConfigDB flags. Each
 * method builds SQL text by hand, runs it through m_db, and changes in-memory DataRows or stock
 * and balances only after the write reports affected rows. The delete methods first normalize
 * string keys with TryNormalizeKey or TryNormalizeKeyList and optionally run IsValidDelete. They
 * then read the master/detail/product join, remove set components via DeleteProductSet, delete the
 * detail row and reverse its effects. m_bizMode picks the stock signs and which add-on steps run.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows;

namespace J3Main.DbObject
{
	internal partial class SaleDetTable : TableBase
	{
		#region UpdateAllRows
		/// <summary>
		/// Writes one column of _dtRow plus data_updater to the detail rows matching midx, then
		/// stamps data_updated on _dtRow in memory. gcode is appended with UpdateAppendN and every
		/// other field, null included, with UpdateAppendA. Returns false when no row was affected,
		/// leaving _dtRow untouched.
		/// </summary>
		public bool UpdateAllRows(int midx, string fieldName, DataRow _dtRow)
		{
			string q;
			StringBuilder sb = new StringBuilder();

			q = string.Format("UPDATE {0} SET ", TABLE_NAME);

			// A null fieldName fails the first test and goes to UpdateAppendA.
			if(fieldName != null && fieldName == "gcode")
					m_db.UpdateAppendN(sb, _dtRow, fieldName);
			else	m_db.UpdateAppendA(sb, _dtRow, fieldName);

			m_db.UpdateAppendN(sb, _dtRow, "data_updater");
			// Only the first key is used, so the statement reaches every detail line of master
			// midx, not one seq.
			sb.AppendFormat(" WHERE {0}={1}", KeyField, midx);
			q += sb.ToString();

			// Zero affected rows counts as failure, so the local timestamp below is set only after
			// a real change.
			if(m_db.ExecuteNonQuery(q) <= 0)
				return false;
		
			// The UPDATE above names no data_updated column; the row gets the local clock here,
			// and since AcceptChanges is not called the DataRow keeps reporting its edits.
			_dtRow["data_updated"] = DateTime.Now;
			return true;
		}
		#endregion
		#region UpdateRowUpdater
		/// <summary>
		/// Writes only data_updater for the single detail row addressed by both keys, then sets
		/// data_updated in memory and commits the DataRow so it no longer reports pending edits.
		/// </summary>
		public bool UpdateRowUpdater(DataRow _dtRowDet)
		{
			string q;
			StringBuilder sb = new StringBuilder();

			q = string.Format("UPDATE {0} SET ", TABLE_NAME);

			m_db.UpdateAppendN(sb, _dtRowDet, "data_updater");
			// Both key values are read from the row itself and formatted straight into the SQL
			// text, so the row must still carry KeyField and KeyField2.
			sb.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRowDet[KeyField], KeyField2, _dtRowDet[KeyField2]);
			q += sb.ToString();

			if(m_db.ExecuteNonQuery(q) <= 0)
				return false;
		
			_dtRowDet["data_updated"] = DateTime.Now;
			// AcceptChanges runs after the timestamp assignment, so that assignment is committed
			// too and the row ends Unchanged.
			_dtRowDet.AcceptChanges();
			return true;
		}
		#endregion
        #region UpdateRowUpdated
        /// <summary>
        /// Same shape as UpdateRowUpdater, but the database column data_updated is set to the NOW()
        /// expression while the in-memory value comes from the local clock, so the two can differ
        /// slightly.
        /// </summary>
        public bool UpdateRowUpdated(DataRow _dtRowDet)
        {
            string q;
            StringBuilder sb = new StringBuilder();

            q = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendN(sb, "data_updated", "NOW()");
            sb.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRowDet[KeyField], KeyField2, _dtRowDet[KeyField2]);
            q += sb.ToString();

            if (m_db.ExecuteNonQuery(q) <= 0)
                return false;

            _dtRowDet["data_updated"] = DateTime.Now;
            _dtRowDet.AcceptChanges();
            return true;
        }
        #endregion

		#region UpdateProductSet
		/// <summary>
		/// Re-syncs the component rows of a set product after its parent line changes: each
		/// component qty becomes unitqty times _parentQty, stock moves by the difference or between
		/// old and new locations, and add-on records for the line are cleared and rebuilt. Returns
		/// true with no work when the set has no components, and false as soon as a component
		/// UPDATE affects no row, with earlier components already written. Example: unitqty 2,
		/// _parentQty 3 and stored qty 4 give newQty 6 and dif_Qty 2.
		/// </summary>
		private bool UpdateProductSet(int _midx, int _seq, double _parentQty, int _scode_old, int _scode_new, int _ocode, double _totAmount, SaleType _slipTypeOld, SaleType _slipTypeNew, int _rcode_old = -1, int _rcode_new = -1, int _rccode_old = -1, int _rccode_new = -1, DataRow _dtrow = null)
		{
			string q = string.Empty;
			DataTable dt;
			double oldQty, newQty, dif_Qty;
			int pcode;
			StringBuilder sb = new StringBuilder();

			// The column list grows with enabled add-ons; expriation_yn, mj_lot_yn and udi_di are
			// read later only under the same flags that add them here.
			q = string.Format("SELECT a.pcode, a.qty, a.unitqty, a.cost_amt");
            if (GVar.ConfigDB.AddonExpriation)
            {
                q += ", p.expriation_yn";
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                q += ", p.lot_code";
                q += ", p.mj_lot_yn";
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                q += ", p.udi_di";
            }

            q += string.Format(" FROM {0} as a", PSET_TABLE_NAME);
                 q += " INNER JOIN product_m AS p ON a.pcode = p.code";

				q += string.Format(" WHERE a.midx = {0} AND a.seq = {1}", _midx, _seq);

			dt = m_db.GetDataTable(q, true, false);

			// No table or no components means nothing to adjust, which is reported as success.
			if(dt == null || dt.Rows.Count == 0)
					return true;

                // Existing add-on records for this midx/seq are removed once before the loop,
                // because the loop inserts fresh ones per component with the new quantity and
                // location.
                if (GVar.ConfigDB.AddonExpriation)
                {
                    if (m_db.IsExistRow("sale_d_expriation", "midx = " + _midx.ToString() + " AND seq = " + _seq.ToString()))
                    {
                        ExpriationStockTable.DeleteSaleExpriation(m_db, _midx.ToString(), _seq.ToString(), "");
                    }
                }

                if (GVar.ConfigDB.AddonLotManage)
                {
                    if (m_db.IsExistRow("sale_d_mj_lot", "midx = " + _midx.ToString() + " AND seq = " + _seq.ToString()))
                    {
                        MjLotStockTable.DeleteSaleLotCode(m_db, _midx.ToString(), _seq.ToString(), "");
                    }
                }

                if (GVar.ConfigDB.AddonAnimalTrace)
                {
                    if (m_db.IsExistRow("sale_d_animal", "midx = " + _midx.ToString() + " AND seq = " + _seq.ToString()))
                    {
                        AnimalStockTable.DeleteSaleAnimal(m_db, _midx.ToString(), _seq.ToString(), "");
                    }

                }

				foreach(DataRow row in dt.Rows)
				{
						// Direct casts require pcode to be int and qty/unitqty to be double in the
						// returned table; any other column type throws InvalidCastException.
						pcode = (int)row["pcode"];
						oldQty = (double)row["qty"];
						newQty = (double)row["unitqty"] * _parentQty;
						dif_Qty = newQty - oldQty;

                    // The component row is rewritten only when its quantity changed; in mode 0
                    // cost_amt is set to _totAmount in the same statement.
                    if (dif_Qty != 0)
                    {
                        q = string.Format("UPDATE {0} SET ", PSET_TABLE_NAME);
                        m_db.UpdateAppendN(sb, "qty", newQty);
                        if ((int)m_bizMode == 0) // 매입가 연동 추가
                            m_db.UpdateAppendN(sb, "cost_amt", _totAmount);
                        sb.AppendFormat(" WHERE midx={0} AND seq={1} AND pcode={2}", _midx, _seq, pcode);
                        q += sb.ToString();

                        // The builder is shared across iterations, so it is cleared after each use
                        // to keep earlier SET clauses out of the next statement.
                        sb.Clear();

                        if (m_db.ExecuteNonQuery(q) <= 0)
                            return false;
                    }
                    else if ((int)m_bizMode == 0 && (double)row["cost_amt"] != _totAmount) // 매입가 연동 추가
                    {
                        // Quantity unchanged: in mode 0 only cost_amt is refreshed, and only when
                        // it differs from _totAmount.
                        q = string.Format("UPDATE {0} SET ", PSET_TABLE_NAME);
                        m_db.UpdateAppendN(sb, "cost_amt", _totAmount);
                        sb.AppendFormat(" WHERE midx={0} AND seq={1} AND pcode={2}", _midx, _seq, pcode);
                        q += sb.ToString();

                        sb.Clear();

                        if (m_db.ExecuteNonQuery(q) <= 0)
                            return false;
                    }

				// The stock correction is chosen by whether the old and new slip types are
				// Discard. Mode 0 adds quantity to stock and other modes subtract it, so each
				// two-call branch reverses the old quantity at the old location and applies the
				// new quantity at the new one.
				if(_slipTypeOld != SaleType.Discard && _slipTypeNew != SaleType.Discard)
				{
					// Same warehouse: the difference can go in one call, unless WMS is on and the
					// rack codes differ.
					if(_scode_old == _scode_new)
					{
						if(GVar.ConfigDB.AddonWms)
						{
							// With WMS a single delta call is used only when rcode and rccode are
							// both unchanged; otherwise the old amount leaves the old rack and the
							// new amount enters the new one.
							if(_rcode_old == _rcode_new)
							{
								if(_rccode_old == _rccode_new)
								{
									// Example: with dif_Qty 2, mode 0 adds 2 to stock at
									// _scode_old and any other mode adds -2.
									if((int)m_bizMode == 0) StockCurrentTable.UpdateQty(m_db, pcode, dif_Qty, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
									else					StockCurrentTable.UpdateQty(m_db, pcode, dif_Qty * -1f, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
								}
								else
								{
									if((int)m_bizMode == 0)
									{
										StockCurrentTable.UpdateQty(m_db, pcode, oldQty * -1f, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
										StockCurrentTable.UpdateQty(m_db, pcode, newQty, _scode_new, _ocode, false, false, _rcode_new, _rccode_new, -1);
									}
									else
									{
										StockCurrentTable.UpdateQty(m_db, pcode, oldQty, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
										StockCurrentTable.UpdateQty(m_db, pcode, newQty * -1f, _scode_new, _ocode, false, false, _rcode_new, _rccode_new, -1);
									}
								}
							}
							else
							{
								if((int)m_bizMode == 0)
								{
									StockCurrentTable.UpdateQty(m_db, pcode, oldQty * -1f, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
									StockCurrentTable.UpdateQty(m_db, pcode, newQty, _scode_new, _ocode, false, false, _rcode_new, _rccode_new, -1);
								}
								else
								{
									StockCurrentTable.UpdateQty(m_db, pcode, oldQty, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
									StockCurrentTable.UpdateQty(m_db, pcode, newQty * -1f, _scode_new, _ocode, false, false, _rcode_new, _rccode_new, -1);
								}
							}
						}
						else
						{
							// Without WMS the rack arguments are passed as -1.
							if((int)m_bizMode == 0) StockCurrentTable.UpdateQty(m_db, pcode, dif_Qty, _scode_old, _ocode, false, false, -1, -1, -1);
							else					StockCurrentTable.UpdateQty(m_db, pcode, dif_Qty * -1f, _scode_old, _ocode, false, false, -1, -1, -1);
						}
					}
					else	//warehouses of old and new slip aren't same
					{
						// Different warehouses take two calls in every sub-branch, since a single
						// delta would land in one warehouse only.
						if(GVar.ConfigDB.AddonWms)
						{
							if((int)m_bizMode == 0)
							{
								StockCurrentTable.UpdateQty(m_db, pcode, oldQty * -1f, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
								StockCurrentTable.UpdateQty(m_db, pcode, newQty, _scode_new, _ocode, false, false, _rcode_new, _rccode_new, -1);
							}
							else
							{
								StockCurrentTable.UpdateQty(m_db, pcode, oldQty, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
								StockCurrentTable.UpdateQty(m_db, pcode, newQty * -1f, _scode_new, _ocode, false, false, _rcode_new, _rccode_new, -1);
							}
						}
						else
						{
							if((int)m_bizMode == 0)
							{
								StockCurrentTable.UpdateQty(m_db, pcode, oldQty * -1f, _scode_old, _ocode, false, false, -1, -1, -1);
								StockCurrentTable.UpdateQty(m_db, pcode, newQty, _scode_new, _ocode, false, false, -1, -1, -1);
							}
							else
							{
								StockCurrentTable.UpdateQty(m_db, pcode, oldQty, _scode_old, _ocode, false, false, -1, -1, -1);
								StockCurrentTable.UpdateQty(m_db, pcode, newQty * -1f, _scode_new, _ocode, false, false, -1, -1, -1);
							}
						}
					}
				}
				else if(_slipTypeOld == SaleType.Discard && _slipTypeNew != SaleType.Discard)
				{
					// Old slip was Discard: mode 0 still reverses the old quantity and applies the
					// new one, while other modes only take the new quantity from the new location,
					// matching DeleteRow, which restores no stock for a Discard line outside mode
					// 0.
					if(GVar.ConfigDB.AddonWms)
					{
						if((int)m_bizMode == 0)
						{
							StockCurrentTable.UpdateQty(m_db, pcode, oldQty * -1f, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
							StockCurrentTable.UpdateQty(m_db, pcode, newQty, _scode_new, _ocode, false, false, _rcode_new, _rccode_new, -1);
						}
						else
						{
							StockCurrentTable.UpdateQty(m_db, pcode, newQty * -1f, _scode_new, _ocode, false, false, _rcode_new, _rccode_new, -1);
						}
					}
					else
					{
						if((int)m_bizMode == 0)
						{
							StockCurrentTable.UpdateQty(m_db, pcode, oldQty * -1f, _scode_old, _ocode, false, false, -1, -1, -1);
							StockCurrentTable.UpdateQty(m_db, pcode, newQty, _scode_new, _ocode, false, false, -1, -1, -1);
						}
						else
						{
							StockCurrentTable.UpdateQty(m_db, pcode, newQty * -1f, _scode_new, _ocode, false, false, -1, -1, -1);
						}
					}
				}
				else if(_slipTypeOld != SaleType.Discard && _slipTypeNew == SaleType.Discard)
				{
					// New slip is Discard: outside mode 0 the old quantity is returned to the old
					// location and nothing new is deducted.
					if(GVar.ConfigDB.AddonWms)
					{
						if((int)m_bizMode == 0)
						{
							StockCurrentTable.UpdateQty(m_db, pcode, oldQty * -1f, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
							StockCurrentTable.UpdateQty(m_db, pcode, newQty, _scode_new, _ocode, false, false, _rcode_new, _rccode_new, -1);
						}
						else
						{
							StockCurrentTable.UpdateQty(m_db, pcode, oldQty, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
						}
					}
					else
					{
						if((int)m_bizMode == 0)
						{
							StockCurrentTable.UpdateQty(m_db, pcode, oldQty * -1f, _scode_old, _ocode, false, false, -1, -1, -1);
							StockCurrentTable.UpdateQty(m_db, pcode, newQty, _scode_new, _ocode, false, false, -1, -1, -1);
						}
						else
						{
							StockCurrentTable.UpdateQty(m_db, pcode, oldQty, _scode_old, _ocode, false, false, -1, -1, -1);
						}
					}
				}
				else if(_slipTypeOld == SaleType.Discard && _slipTypeNew == SaleType.Discard)
				{
					// Both slips Discard: only mode 0 moves stock; other modes leave it unchanged.
					if(GVar.ConfigDB.AddonWms)
					{
						if((int)m_bizMode == 0)
						{
							StockCurrentTable.UpdateQty(m_db, pcode, oldQty * -1f, _scode_old, _ocode, false, false, _rcode_old, _rccode_old, -1);
							StockCurrentTable.UpdateQty(m_db, pcode, newQty, _scode_new, _ocode, false, false, _rcode_new, _rccode_new, -1);
						}
					}
					else
					{
						if((int)m_bizMode == 0)
						{
							StockCurrentTable.UpdateQty(m_db, pcode, oldQty * -1f, _scode_old, _ocode, false, false, -1, -1, -1);
							StockCurrentTable.UpdateQty(m_db, pcode, newQty, _scode_new, _ocode, false, false, -1, -1, -1);
						}
					}
				}

                // Add-on records are rebuilt only in SALE mode and only for components flagged in
                // product_m, using the new quantity and the new warehouse and rack codes.
                if (GVar.ConfigDB.AddonExpriation)
                {
                    if ((m_bizMode == BizMode.SALE) && Convert.ToSByte(row["expriation_yn"]) == 1)
                    {
                        InsertProduct_Expriation_SetProd(m_db, _midx, _seq, pcode, newQty, _scode_new, _ocode, _rcode_new, _rccode_new);
                    }
                }

                if (GVar.ConfigDB.AddonLotManage)
                {
                    if ((m_bizMode == BizMode.SALE) && Convert.ToSByte(row["mj_lot_yn"]) == 1)
                    {
                        InsertProduct_Lotcode_SetProd(m_db, _midx, _seq, pcode, newQty, _scode_new, _ocode, _rcode_new, _rccode_new);
                    }
                }

                if (GVar.ConfigDB.AddonRenlevik)
                {
                    // Udi records also need a non-empty udi_di and the OptUdiEasy option, and
                    // receive _dtrow, which defaults to null.
                    if ((m_bizMode == BizMode.SALE) && (row["udi_di"].ToString() != "") && GVar.ConfigDB.OptUdiEasy)
                    {
                        InsertProduct_Udi_Set(m_db, _midx, _seq, pcode, newQty, _scode_new, _ocode, _dtrow);
                    }
                }

                if (GVar.ConfigDB.AddonAnimalTrace)
                {
                    if ((m_bizMode == BizMode.SALE) && Convert.ToSByte(row["animal_type"]) >= 1)
                    {
                        InsertProduct_Expriation_SetProd(m_db, _midx, _seq, pcode, newQty, _scode_new, _ocode, _rcode_new, _rccode_new);
                    }
                }

            }

			return true;
		}
		#endregion
		#region DeleteRow
        /// <summary>
        /// Deletes one detail line and reverses what it applied: customer points in SALE mode, set
        /// components, add-on records, the line itself, the customer balance, stock for a non-set
        /// line, and the account book when licensed and acnt_stat is 2. Returns false on a bad key,
        /// on a failed IsValidDelete unless _isCheckedValidity is true, or when the delete affects
        /// no row after showing MSG_DEL_FAIL; steps taken before the delete are not undone then.
        /// </summary>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            // Normalizing to invariant integer text lets the keys be formatted straight into SQL
            // below; " 007 " becomes "7" and "7a" returns false.
            if (!TryNormalizeKey(ref _mastCode) || !TryNormalizeKey(ref _detSeq))
                return false;

            // Callers that already validated pass true to skip the extra IsValidDelete lookup.
            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_mastCode, _detSeq))
                    return false;
            }

            int ccode, ocode, pcode, scode, rcode, rccode;
            double savpoint, qty, totAmt;
            bool isSetProduct;
            SaleType slipType;
            sbyte acnt_stat;
            string sExpriation_idx, sMj_lot_idx, sAnimal_idx, sBelnenor_lot_idx;

            // Defaults used when the join finds no row: rcode/rccode -1, isSetProduct false and
            // slipType Normal, so the point and set-product steps are skipped.
            ccode = ocode = pcode = scode = 0;
            savpoint = qty = totAmt = 0;
            acnt_stat = 0;
            scode = 0;
            sMj_lot_idx = sBelnenor_lot_idx = string.Empty;
            sExpriation_idx = "";
            sAnimal_idx = "";
            isSetProduct = false;
            slipType = SaleType.Normal;
            rcode = rccode = -1;

            StringBuilder sb = new StringBuilder();

            // Optional columns are selected under the same add-on and mode conditions that guard
            // their reads below.
            sb.Append("SELECT m.ccode, m.ocode, m.acnt_stat");
            sb.Append(", d.slip_type, d.pcode, d.qty, d.tot_amt, d.scode");
            sb.Append(", p.set_yn");
            if (GVar.ConfigDB.AddonWms)
            {
                sb.Append(", d.rcode");
                sb.Append(", d.rccode");
            }
            if (m_bizMode == BizMode.SALE)
                sb.Append(", d.`savepoint`");
            if ((GVar.ConfigDB.AddonExpriation) && ((int)m_bizMode == 0))
                sb.Append(", d.expriation_midx");
            if ((GVar.ConfigDB.AddonLotManage) && ((int)m_bizMode == 0))
                sb.Append(", d.mj_lot_midx");
            if ((GVar.ConfigDB.AddonAnimalTrace) && ((int)m_bizMode == 0))
                sb.Append(", d.animal_midx");
            if ((GVar.ConfigDB.AddonAllalor))
                sb.Append(", d.out_sync_yn_allalor");
            if((GVar.ConfigDB.AddonBelnenor) && ((int)m_bizMode == 0))
                sb.Append(", d.lot_midx");

            sb.AppendFormat(" FROM {0} m", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0} d ON m.{1} = d.{1}", TABLE_NAME, KeyField);
            sb.AppendFormat(" INNER JOIN product_m p ON d.pcode = p.code", TABLE_NAME, KeyField);

            // The inner joins mean a detail line whose pcode has no product_m row is not found.
            sb.AppendFormat(" WHERE d.{0} = {1} AND d.{2} = {3}", KeyField, _mastCode, KeyField2, _detSeq);

            DataRow row = m_db.GetDataRow(sb.ToString());

            if (row != null)
            {
                ccode = (int)row["ccode"];
                ocode = (int)row["ocode"];
                pcode = (int)row["pcode"];
                qty = (double)row["qty"];
                totAmt = (double)row["tot_amt"];
                scode = (int)row["scode"];
                rcode = rccode = -1;
                if (GVar.ConfigDB.AddonWms)
                {
                    rcode = (int)row["rcode"];
                    rccode = (int)row["rccode"];
                }
                if (m_bizMode == BizMode.SALE)
                    savpoint = (double)row["savepoint"];

                // Any nonzero set_yn marks a set product, whose stock is handled by
                // DeleteProductSet instead of the direct stock update below.
                if (Convert.ToSByte(row["set_yn"]) != 0)
                    isSetProduct = true;
                else
                    isSetProduct = false;
                slipType = (SaleType)Convert.ToSByte(row["slip_type"]);

                acnt_stat = Convert.ToSByte(row["acnt_stat"]);
                if ((GVar.ConfigDB.AddonExpriation) && ((int)m_bizMode == 0))
                {
                    sExpriation_idx = row["expriation_midx"].ToString();
                }
                if ((GVar.ConfigDB.AddonLotManage) && ((int)m_bizMode == 0))
                {
                    sMj_lot_idx = row["mj_lot_midx"].ToString();
                }
                if ((GVar.ConfigDB.AddonAnimalTrace) && ((int)m_bizMode == 0))
                {
                    sAnimal_idx = row["animal_midx"].ToString();
                }
                if ((GVar.ConfigDB.AddonBelnenor) && ((int)m_bizMode == 0))
                {
                    sBelnenor_lot_idx = row["lot_midx"].ToString();
                }
            }

            // Points earned by the line are taken back from the customer before the delete;
            // savpoint 150 is passed as -150.
            if (row != null && m_bizMode == BizMode.SALE)
            {
                CustomersTable.UpdateCurnPoint(m_db, ccode, savpoint * -1f, ocode);
            }
            if (isSetProduct)
            {
                DeleteProductSet(int.Parse(_mastCode), int.Parse(_detSeq), scode, ocode, slipType, rcode, rccode);
            }

            // Add-on records tied to the line are cleared before the detail row goes, keyed by the
            // normalized midx/seq text.
            if (GVar.ConfigDB.AddonExpriation)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    ExpriationStockTable.DeleteSaleExpriation(m_db, _mastCode, _detSeq, "");
                }
                else if ((int)m_bizMode == 0)
                {
                    ExpriationStockTable.DeleteBuyExpriation(m_db, _mastCode, _detSeq, "");
                }
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    MjLotStockTable.DeleteSaleLotCode(m_db, _mastCode, _detSeq, "");
                }
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    DeleteProduct_Udi(m_db, _mastCode, _detSeq, false);
                }
            }

            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    AnimalStockTable.DeleteSaleAnimal(m_db, _mastCode, _detSeq, "");
                }

            }

            // Deletes by both keys; zero or fewer affected rows shows a message and stops, so
            // balance, stock and account-book steps run only after a real delete.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            // The line total is reversed on the customer balance; tot_amt 1200 is passed as -1200.
            CustomersTable.UpdateCurrentBalance(m_db, ccode, totAmt * -1f, m_bizMode, 0f, ocode);

            // Signs mirror UpdateProductSet: mode 0 removes qty from stock, other modes return it
            // unless the slip is Discard.
            if (!isSetProduct)
            {
                if ((int)m_bizMode == 0)
                    StockCurrentTable.UpdateQty(m_db, pcode, qty * -1f, scode, ocode, false, false, rcode, rccode, -1);
                else if (slipType != SaleType.Discard)
                    StockCurrentTable.UpdateQty(m_db, pcode, qty, scode, ocode, false, false, rcode, rccode, -1);
            }

            if (GVar.License.IsAcntDbLicensed && acnt_stat == 2) // acnt_stat 2: posted automatically (as SaleDetTable.UpdateRow/.5 test it)
            {
                // A new SaleMstTable on the same m_db and mode is built just for this account-book
                // update.
                SaleMstTable mst = new SaleMstTable(m_db, m_bizMode);
                mst.UpdateAccountbook(int.Parse(_mastCode));
            }

            // In mode 0, makelist_m rows that point at this midx/seq get their links reset to 0.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                if ((int)m_bizMode == 0)
                {
                    UpdateMakeBuyKey(_mastCode, _detSeq);
                }
            }

            // Second add-on pass after the delete: mode 0 removes add-on rows by the index saved
            // from the join, while a Return slip in other modes removes its return records by
            // midx/seq.
            if (GVar.ConfigDB.AddonExpriation)
            {
                if ((int)m_bizMode == 0)
                {
                    ExpriationStockTable.DBDeleteMidxKey(m_db, (int)ExpriationStockTable.Expriation_Idx.SALE, sExpriation_idx);
                }
                else if (slipType == SaleType.Return)
                {
                    ExpriationStockTable.DBDeleteReturn(m_db, _mastCode, _detSeq);
                }
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                if ((int)m_bizMode == 0)
                {
                    MjLotStockTable.DBDeleteMidxKey(m_db, (int)MjLotStockTable.LotCode_Idx.SALE, sMj_lot_idx);
                }
                else if (slipType == SaleType.Return)
                {
                    MjLotStockTable.DBDeleteReturn(m_db, _mastCode, _detSeq);
                }
            }

            // Udi stock rows for the line are deleted only when InsertYn returns false for it.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                if ((int)m_bizMode == 0)
                {
                    if (!UdiStockTable.InsertYn(m_db, (int)UdiStockTable.Udi_Idx.SALE, _mastCode, _detSeq, ""))
                    {
                        UdiStockTable.DBDelete(m_db, (int)UdiStockTable.Udi_Idx.SALE, _mastCode, _detSeq);
                    }
                }
            }

            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                if ((int)m_bizMode == 0)
                {
                    AnimalStockTable.DBDeleteMidxKey(m_db, (int)AnimalStockTable.Animal_Idx.SALE, sAnimal_idx);
                }
                else if (slipType == SaleType.Return)
                {
                    AnimalStockTable.DBDeleteReturn(m_db, _mastCode, _detSeq);
                }
            }

            if ((GVar.ConfigDB.AddonBelnenor) && ((int)m_bizMode == 0))
            {
                LotStockTable.DBDeleteMidxKey(m_db, (int)LotStockTable.Lot_Idx.SALE, sBelnenor_lot_idx);
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                if ((int)m_bizMode == 0)
                {
                    // row is only non-null here if the lookup succeeded. With AddonAllalor enabled
                    // and the row missing, this line throws.
                    if (int.Parse(row["out_sync_yn_allalor"].ToString()) == 1)
                    {
                        DelAllalor_OrderSubDet(_mastCode, _detSeq);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Resets buy_midx and buy_seq to 0 on makelist_m rows that point at the deleted line,
        /// through GVar.Db rather than m_db, and the silent execute's result is not checked.
        /// </summary>
        private void UpdateMakeBuyKey(string _sBuy_midx, string _sBuy_seq)
        {
            string q = string.Empty;

            q = "UPDATE makelist_m SET";
            q += " buy_midx = 0";
            q += " ,buy_seq = 0";

            q += " WHERE";
            q += " buy_midx = " + _sBuy_midx;
            q += " AND buy_seq = " + _sBuy_seq;

            GVar.Db.ExecuteNonQuerySilent(q);
        }

        /// <summary>
        /// Accepts text that parses as a 32-bit integer after trimming, with an optional leading
        /// sign, and rewrites it in invariant form: "+12" becomes "12" and "-3" stays "-3". Null,
        /// non-numeric or out-of-range text such as "12345678901" returns false and leaves the
        /// value unchanged.
        /// </summary>
        private static bool TryNormalizeKey(ref string _value)
        {
            int n;
            if (_value == null || !int.TryParse(_value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                return false;
            _value = n.ToString(CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>
        /// Validates a parenthesized comma list for an SQL IN clause: " (1, 02,3) " becomes
        /// "(1,2,3)". Missing parentheses, text under two characters, or any element that fails
        /// TryNormalizeKey returns false; "()" fails because its one empty element does not parse.
        /// On failure _value is left as it was.
        /// </summary>
        private static bool TryNormalizeKeyList(ref string _value)
        {
            if (_value == null)
                return false;
            string s = _value.Trim();
            if (s.Length < 2 || s[0] != '(' || s[s.Length - 1] != ')')
                return false;
            string[] parts = s.Substring(1, s.Length - 2).Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!TryNormalizeKey(ref parts[i]))
                    return false;
            }
            _value = "(" + string.Join(",", parts) + ")";
            return true;
        }

        /// <summary>
        /// Variant of DeleteRow that leaves customer points and balance to the caller, handing back
        /// the line's savepoint and tot_amt through dPoint_Back and dTot_Back. It skips add-on
        /// cleanup, reverses stock for non-set lines and rebuilds the account book when acnt_stat
        /// is 2. Both outputs are 0 on an early false return, but dPoint_Back is set before the
        /// delete and keeps its value if the delete fails.
        /// </summary>
        public bool DeleteRow_TotalPos(string _mastCode, string _detSeq, out double dPoint_Back, out double dTot_Back, bool _isCheckedValidity = false, bool _bAutoYn = false)
		{
            dPoint_Back = 0;
            dTot_Back = 0;
            if (!TryNormalizeKey(ref _mastCode) || !TryNormalizeKey(ref _detSeq))
                return false;

            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_mastCode, _detSeq))
                    return false;
            }

            int ccode, ocode, pcode, scode, rcode, rccode;
            double savpoint, qty, totAmt;
            bool isSetProduct;
            SaleType slipType;
            sbyte acnt_stat;

            ccode = ocode = pcode = scode = 0;
            savpoint = qty = totAmt = 0;
            acnt_stat = 0;
            scode = 0;
            isSetProduct = false;
            slipType = SaleType.Normal;
            rcode = rccode = -1;

            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT m.ccode, m.ocode, m.acnt_stat");
            sb.Append(", d.slip_type, d.pcode, d.qty, d.tot_amt, d.scode");
            sb.Append(", p.set_yn");
            if (GVar.ConfigDB.AddonWms)
            {
                sb.Append(", d.rcode");
                sb.Append(", d.rccode");
            }
            if (m_bizMode == BizMode.SALE)
                sb.Append(", d.`savepoint`");

            sb.AppendFormat(" FROM {0} m", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0} d ON m.{1} = d.{1}", TABLE_NAME, KeyField);
            sb.AppendFormat(" INNER JOIN product_m p ON d.pcode = p.code", TABLE_NAME, KeyField);

            sb.AppendFormat(" WHERE d.{0} = {1} AND d.{2} = {3}", KeyField, _mastCode, KeyField2, _detSeq);

            DataRow row = m_db.GetDataRow(sb.ToString());

            if (row != null)
            {
                ccode = (int)row["ccode"];
                ocode = (int)row["ocode"];
                pcode = (int)row["pcode"];
                qty = (double)row["qty"];
                totAmt = (double)row["tot_amt"];
                scode = (int)row["scode"];
                rcode = rccode = -1;
                if (GVar.ConfigDB.AddonWms)
                {
                    rcode = (int)row["rcode"];
                    rccode = (int)row["rccode"];
                }
                if (m_bizMode == BizMode.SALE)
                    savpoint = (double)row["savepoint"];

                if (Convert.ToSByte(row["set_yn"]) != 0)
                    isSetProduct = true;
                else
                    isSetProduct = false;
                slipType = (SaleType)Convert.ToSByte(row["slip_type"]);

                acnt_stat = Convert.ToSByte(row["acnt_stat"]);
			}

            if (row != null && m_bizMode == BizMode.SALE)
            {
                dPoint_Back = savpoint;
            }
            if (isSetProduct)
            {
                DeleteProductSet(int.Parse(_mastCode), int.Parse(_detSeq), scode, ocode, slipType, rcode, rccode);
            }

            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            // The total is reported only after a successful delete.
            dTot_Back = totAmt;

            if (!isSetProduct)
            {
                if ((int)m_bizMode == 0)
                    StockCurrentTable.UpdateQty(m_db, pcode, qty * -1f, scode, ocode, false, false, rcode, rccode, -1);
                else if (slipType != SaleType.Discard)
                    StockCurrentTable.UpdateQty(m_db, pcode, qty, scode, ocode, false, false, rcode, rccode, -1);
            }

            if (GVar.License.IsAcntDbLicensed && acnt_stat == 2) // acnt_stat 2: posted automatically (as SaleDetTable.UpdateRow/.5 test it)
            {
                SaleMstTable mst = new SaleMstTable(m_db, m_bizMode);
                mst.UpdateAccountbook(int.Parse(_mastCode));
            }

			return true;
		}

        public event EventHandler<DataRowEvent_Mutil> DataEvent_Mutil;

        /// <summary>
        /// Deletes several lines of one master, with _detSeq a list such as "(1,2,5)", and returns
        /// how many rows were deleted, or 0 on bad keys or no match. Set-product lines are deleted
        /// one by one after DeleteProductSet; other valid lines are gathered into one IN list and
        /// deleted together. Points and totals of handled lines are summed and reversed on the
        /// customer once, and the result table, with succyn marking handled rows, goes to
        /// PosDel_Mutil.
        /// </summary>
        public int DeleteRow_TotalPos_New(DataRow _nRowMst, string _mastCode, string _detSeq, bool _isCheckedValidity = false, bool _bAutoYn = false)
        {
            int iRes = 0;

            if (!TryNormalizeKey(ref _mastCode) || !TryNormalizeKeyList(ref _detSeq))
                return iRes;

            int ccode, ocode, pcode, scode;
            double savpoint, qty, totAmt;
            bool isSetProduct;
            SaleType slipType;
            sbyte acnt_stat;

            double dSavpoint, dTot_Back;
            string sNotSave;

            ccode = ocode = pcode = scode = 0;
            savpoint = qty = totAmt = 0;
            acnt_stat = 0;
            scode = 0;
            sNotSave = string.Empty;
            isSetProduct = false;
            slipType = SaleType.Normal;

            dSavpoint = dTot_Back = 0;

            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT d.seq, m.ccode, m.ocode, m.acnt_stat");
            sb.Append(", d.slip_type, d.pcode, d.qty, d.tot_amt, d.scode");
            // "0 as succyn" adds a writable flag column; handled rows are set to 1 so the copy
            // passed to PosDel_Mutil shows which were processed.
            sb.Append(", p.set_yn, d.price, d.sup_amt, d.vat, d.dc, m.midx, m.dealdate, 0 as succyn");
            if (m_bizMode == BizMode.SALE)
                sb.Append(", d.`savepoint`");
            if (GVar.ConfigDB.AddonWms)
            {
                sb.Append(", d.rcode");
                sb.Append(", d.rccode");
            }

            sb.Append(", m.data_created, m.data_creator, d.remarks, d.pnorm");

            sb.AppendFormat(" FROM {0} m", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0} d ON m.{1} = d.{1}", TABLE_NAME, KeyField);
            sb.AppendFormat(" INNER JOIN product_m p ON d.pcode = p.code", TABLE_NAME, KeyField);

            sb.AppendFormat(" WHERE d.{0} = {1} AND d.{2} in {3}", KeyField, _mastCode, KeyField2, _detSeq);

            DataTable dRes = m_db.GetDataTable(sb.ToString(), true, false);

            if (dRes == null)
                return iRes;
            if (dRes.Rows.Count == 0)
                return iRes;

            for (int i = 0; i < dRes.Rows.Count; i++ )
            {
                DataRow row = dRes.Rows[i];

                // Each row is validated on its own unless the caller already did; rows that fail
                // keep succyn 0 and are not deleted.
                if (_isCheckedValidity || IsValidDelete(_mastCode, row[DET_SEQ].ToString()))
                {
                    ccode = (int)row["ccode"];
                    ocode = (int)row["ocode"];
                    pcode = (int)row["pcode"];
                    qty = (double)row["qty"];
                    totAmt = (double)row["tot_amt"];
                    scode = (int)row["scode"];
                    if (m_bizMode == BizMode.SALE)
                        savpoint = (double)row["savepoint"];

                    if (Convert.ToSByte(row["set_yn"]) != 0)
                        isSetProduct = true;
                    else
                        isSetProduct = false;
                    slipType = (SaleType)Convert.ToSByte(row["slip_type"]);

                    acnt_stat = Convert.ToSByte(row["acnt_stat"]);

                    if (isSetProduct)
                    {
                        DeleteProductSet(int.Parse(_mastCode), (int)row[DET_SEQ], scode, ocode, slipType, -1, -1);

                        // A set-product line counts only if its own delete affects a row.
                        if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, (int)row[DET_SEQ]) > 0)
                        {
                            iRes++;
                            row["succyn"] = 1;

                            if (m_bizMode == BizMode.SALE)
                                dSavpoint = dSavpoint + savpoint;

                            dTot_Back = dTot_Back + totAmt;
                        }
                    }
                    else
                    {
                        // Non-set lines build sNotSave as "(3", then "(3,4", closed with ")"
                        // below; their succyn and sums are recorded before the bulk delete runs.
                        if (sNotSave == string.Empty)
                        {
                            sNotSave = "(" + row[DET_SEQ].ToString();
                        }
                        else
                        {
                            sNotSave = sNotSave + "," + row[DET_SEQ].ToString();
                        }

                        row["succyn"] = 1;

                        if (m_bizMode == BizMode.SALE)
                            dSavpoint = dSavpoint + savpoint;

                        dTot_Back = dTot_Back + totAmt;

                    }
                }
            }

            // Commits the succyn edits so the copy passed on holds them as current values.
            dRes.AcceptChanges();


            if (sNotSave != string.Empty)
            {
                sNotSave = sNotSave + ")";

                string q = "";

                q = "DELETE";
                q = q + " FROM " + TableName;
                q = q + " WHERE";
                q = q + " " + KeyField + " = " + _mastCode;
                q = q + " AND " + KeyField2 + " IN " + sNotSave;

                // The bulk delete's affected count is added to iRes; two set lines plus three
                // others give 5 when every delete succeeds.
                iRes = iRes + m_db.ExecuteNonQuery(q);
            }

            // ccode and ocode come from the last handled row; every row shares one master through
            // the KeyField join, so they are the same for all. With no handled rows both sums stay
            // 0 and these updates are skipped.
            if (dSavpoint != 0)
            {
                CustomersTable.UpdateCurnPoint(m_db, ccode, dSavpoint * -1f, ocode);
            }

            if (dTot_Back != 0)
            {
                CustomersTable.UpdateCurrentBalance(m_db, ccode, dTot_Back * -1f, m_bizMode, 0f, ocode);
            }

            DataTable dtValue = null;
            dtValue = dRes.Copy();

            PosDel_Mutil(dtValue, m_bizMode, _bAutoYn);

            return iRes;
        }        

        /// <summary>
        /// Hands its own copy of the table to a ModPosCashPayMutilThread built with first argument
        /// 2 and queues its ThreadPoolCallback on the thread pool, then returns at once. The
        /// ManualResetEvent is created unsignaled and given to the worker; this method does not
        /// wait on it.
        /// </summary>
        private void PosDel_Mutil(DataTable _dtTable, BizMode _BizMode, bool _bAutoYn = false)
        {
            DataTable _dtMutil;

            ManualResetEvent[] manualEvents = new ManualResetEvent[1];
            BaseClasses.ModPosCashPayMutilThread[] mpaydb = new BaseClasses.ModPosCashPayMutilThread[1];

            manualEvents[0] = new ManualResetEvent(false);
            // Copying again gives the worker a table separate from the one the caller holds.
            _dtMutil = _dtTable.Copy();
            BaseClasses.ModPosCashPayMutilThread snd = new BaseClasses.ModPosCashPayMutilThread(2, _dtMutil, manualEvents[0], -1, -1, false, -1, "", false, false, _BizMode, _bAutoYn);
            mpaydb[0] = snd;
            ThreadPool.QueueUserWorkItem(new WaitCallback(snd.ThreadPoolCallback), 0);
        }

        #endregion

    }
}
