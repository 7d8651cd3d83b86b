/*
 * Adds row moves, detail-row inserts and their side effects to the sale detail table. MoveRows
 * renumbers detail rows through MoveRowsBase, then rewrites the origin_seq values that other
 * detail rows use to point at them, in two passes. InsertRow_Allalor writes one detail row, with a
 * column list set by configuration add-ons, links serial records, and passes the stored row to
 * InsertRow. InsertRow_Mutil applies balance, stock, account-book, repair-list and tracking
 * updates for a row. InsertProduct_Udi spreads a sold quantity over udi_stock rows, oldest first.
 * The rest are single-query lookups and a validation chain.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using MjLib.DB;
using MjWpfControls;
using J3Main.UserControls;

namespace J3Main.DbObject
{
	internal partial class SaleDetTable : TableBase
	{
		/// <summary>
		/// MoveRows
		/// </summary>
		/// <param name="_dtTable"></param>
		/// <param name="_dataGrid"></param>
		/// <param name="_moveDir"></param>
		public bool MoveRows(DataTable _dtTable, MjDataGrid _dataGrid, MoveRowDirection _moveDir, int _destRowIndex)
		{
			// SB is reused for each UPDATE below, so every use clears it first.
			StringBuilder SB = new StringBuilder();
			string SQL;
			// Assumes _dtTable has at least one row. The master key of the first row identifies
			// the document whose rows are moved.
			int nmidx = (int)_dtTable.Rows[0][KeyField];

			// 원주문 변경여부 처리를 위해 변수 세팅
			bool bChangedOrigin = false;
			DataTable dtChanged = null;
			// Finds the distinct detail sequences of this document that other detail rows still
			// point at through origin_midx/origin_seq. When nothing points here, the extra
			// bookkeeping below is skipped.
			SQL = string.Format("SELECT DISTINCT origin_seq FROM {0} WHERE origin_midx = {1}"
				, TableName, nmidx);
			dtChanged = m_db.GetDataTable(SQL, true, false);
			if (dtChanged != null && dtChanged.Rows.Count > 0)
			{
				// The old_seq column is added only when references exist, and is only read in that
				// case.
				if (_dtTable.Columns.Contains("old_seq") == false)
				{
					DataColumn newCol = new DataColumn("old_seq", typeof(Int32));
					newCol.DefaultValue = 0;
					_dtTable.Columns.Add(newCol);
				}

				for (int i = 0; i < _dtTable.Rows.Count; i++)
				{
					// Saves each row's sequence before MoveRowsBase renumbers KeyField2, so old
					// positions can be matched to new ones afterwards.
					_dtTable.Rows[i]["old_seq"] = (int)_dtTable.Rows[i][KeyField2];
				}
			}

			// DB Table Update!!
			if (MoveRowsBase(_dtTable, _dataGrid, _moveDir, _destRowIndex) == false)
			{
				return false;
			}

			// origin_seq 변경 발행 처리
			if (dtChanged != null && dtChanged.Rows.Count > 0)
			{
				foreach (DataRow drChg in dtChanged.Rows)
				{
					// Finds the moved row that used to carry the referenced sequence. Rows whose
					// sequence did not change need no rewrite.
					DataRow[] rowfinds = _dtTable.Select(string.Format("old_seq = {0}", (int)drChg["origin_seq"]));
					if (rowfinds.Length == 0) continue;
					if ((int)rowfinds[0]["old_seq"] == (int)rowfinds[0][KeyField2]) continue;

					SB.Clear();
					SQL = string.Format("UPDATE {0} SET ", TableName);
					// Writes the new sequence as a negative number so later updates in this loop
					// cannot match it. For example, swapping 1 and 2 turns references 1→-2 and
					// 2→-1. Updating straight to 2 would let the next pass, which matches
					// origin_seq = 2, turn it back into 1.
					m_db.UpdateAppendN(SB, "origin_seq", (int)rowfinds[0][KeyField2] * (-1));
					SB.AppendFormat(" WHERE {0}={1} AND {2}={3}",
						 "origin_midx", nmidx
						, "origin_seq", (int)drChg["origin_seq"]);

					SQL += SB.ToString();
					int iret = m_db.ExecuteNonQuery(SQL);
					// A negative result aborts. A positive count records that at least one
					// reference was rewritten, which the flip pass needs.
					if (iret < 0)
					{
						return false;
					}
					else if (iret > 0)
					{
						bChangedOrigin = true;
					}
				}

				if (bChangedOrigin)
				{
					SB.Clear();
					SQL = string.Format("UPDATE {0} SET ", TableName);
					// Second pass: multiplies every negative origin_seq of this document by -1, so
					// -2 and -1 become 2 and 1.
					m_db.UpdateAppendN(SB, "origin_seq", "origin_seq * -1");
					SB.AppendFormat(" WHERE {0}={1} AND origin_seq < 0", "origin_midx", nmidx);
					SQL += SB.ToString();
					if (m_db.ExecuteNonQuery(SQL) < 0)
					{
						return false;
					}
				}
			}

			return true;
		}

		#region Repair Methods
		/// <summary>
		/// Queues a repair-list entry (kind 4) for the product on the master's deal date, formatted
		/// yyyy-MM-dd.
		/// </summary>
		private void RepairInsert(DataRow _dtRowMst, DataRow _dtRowDet, Database _db)
		{
			int pcode = (int)_dtRowDet["pcode"];
			string strDate = ((DateTime)_dtRowMst["dealdate"]).ToString("yyyy-MM-dd");
			RepairListTable.InsertList(_db, 4, pcode, strDate, false);
		}
		#endregion

		/// <summary>
		/// Returns true when no master/detail pair exists for this customer and product. MAX over
		/// no rows yields NULL, which arrives as null or DBNull.
		/// </summary>
		public bool IsFirstSalesProduct(int _ccode, int _pcode)
		{
			StringBuilder SB = new StringBuilder();
			SB.AppendFormat("SELECT MAX(m.midx) FROM {0} m", MST_TABLE_NAME);
			SB.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", TABLE_NAME);
			SB.AppendFormat(" WHERE m.ccode = {0}", _ccode);
			SB.AppendFormat(" AND d.pcode = {0}", _pcode);

			object obj = m_db.ExecuteScalarObject(SB.ToString());
			if (obj == null || obj == DBNull.Value) return true;
			return false;
		}

		public double GetLastQty(int _ccode, int _pcode)
		{
			// Returns 0 for these codes without touching the database.
			if (_pcode == 1 || _ccode == 0)
			{
				return 0;
			}

			StringBuilder SB = new StringBuilder();
			// Picks the quantity of the customer's most recent positive-quantity line for the
			// product. Ties on deal date are broken by the higher midx.
			SB.AppendFormat("SELECT d.qty FROM {0} m", MST_TABLE_NAME);
			SB.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", TABLE_NAME);
			SB.AppendFormat(" WHERE m.ccode = {0}", _ccode);
			SB.AppendFormat(" AND d.pcode = {0}", _pcode);
			SB.Append(" AND d.qty > 0");
			SB.Append(" ORDER BY m.dealdate DESC, m.midx DESC");

			string strSql = SB.ToString();
			// MakeSqlLimit limits the result to one row. With no match the method returns 0. The
			// cast requires the qty column to come back as a double.
			strSql = GVar.Db.MakeSqlLimit(strSql, 1);

			object obj = m_db.ExecuteScalarObject(strSql);
			if (obj == null || obj == DBNull.Value) return 0d;
			return (double)obj;
		}

		/// <summary>
		/// Insert
		/// </summary>
		/// <param name="_db"></param>
		/// <param name="dtrow"></param>
		/// <param name="_iCcode"></param>
		/// <param name="_iOcode"></param>
		/// <param name="_bAcnt_Stat"></param>
		/// <param name="_iAcnt_Stat"></param>
		public void InsertRow_Mutil(Database _db, DataRow dtrow, int _iCcode, int _iOcode, bool _bAcnt_Stat, int _iAcnt_Stat, string _sDateDate, bool bPointUse, bool bTableInsert, BizMode _BizMode)
		{
			// Values are read from the row up front. rcode and rccode stay -1 unless the WMS
			// add-on is on.
			int ccode = _iCcode;
			int pcode = (int)dtrow["pcode"];
			int iscode = (int)dtrow["scode"];
			int iocode = _iOcode;
			double dqty = (double)dtrow["qty"];
			int iseq = (int)dtrow[DET_SEQ];
			double iSavePoint = (double)dtrow["savepoint"];
			int iRcode = -1;
			int iRccode = -1;
			if (GVar.ConfigDB.AddonWms)
			{
				iRcode = (int)dtrow["rcode"];
				iRccode = (int)dtrow["rccode"];
			}
			SaleType stype = (SaleType)System.Convert.ToSByte(dtrow["slip_type"]);

			// When bTableInsert is set, the customer balance and the account book are left alone.
			// Save points count toward the balance only when bPointUse is set.
			if (!bTableInsert)
			{
				if (bPointUse)
				{
					CustomersTable.UpdateCurrentBalance(_db, ccode, (double)dtrow["tot_amt"], _BizMode, iSavePoint, iocode);
				}
				else
				{
					CustomersTable.UpdateCurrentBalance(_db, ccode, (double)dtrow["tot_amt"], _BizMode, 0, iocode);
				}
			}

			// 매출시 세트상품인 경우 구성품에대해 재고량 차감
			bool bSetProd = false;
			// Set-product expansion applies when either box-manage add-on 2 is on, or this is a
			// sale and the product-set add-on is on.
			if (GVar.ConfigDB.AddonBoxManage2 || (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonProductSet))
			{
				bSetProd = ProductTable.GetSetYn(pcode, _db) != 0;
			}

			if (bSetProd)
			{
				// A set product updates stock through its components in InsertProductSet instead
				// of the direct stock update below.
				InsertProductSet((int)dtrow[MAST_CODE], iseq, pcode, dqty, iscode, iocode, (double)dtrow["tot_amt"], stype, _db, false, iRcode, iRccode, null);
			}
			else if ((int)m_bizMode == 0)	// 매입, 반입?
			{
				// Business mode 0 adds the quantity to stock. Other modes subtract it, so a sale
				// of 3 calls UpdateQty with -3. Discard slips leave stock unchanged.
				StockCurrentTable.UpdateQty(_db, pcode, dqty, iscode, iocode, true, false, iRcode, iRccode);
			}
			else if (stype != SaleType.Discard)
			{
				StockCurrentTable.UpdateQty(_db, pcode, dqty * -1, iscode, iocode, true, false, iRcode, iRccode);
			}

			// 계정수정
			if (!bTableInsert && GVar.License.IsAcntDbLicensed)
			{
				// The account book is recalculated for the master when the account state flag is
				// false or the state code is 2.
				if (_bAcnt_Stat == false || _iAcnt_Stat == 2)
				{
					SaleMstTable tableMst = new SaleMstTable(_db, _BizMode);
					tableMst.UpdateAccountbook((int)dtrow[MAST_CODE]);
				}
			}

			RepairInsert_Mutil(_sDateDate, dtrow, _db);

			// UDI tracking needs both the add-on and a udi column on the row. Mode 0 records
			// incoming UDI stock; other modes allocate outgoing quantity through
			// InsertProduct_Udi.
			if (GVar.ConfigDB.AddonRenlevik && dtrow.Table.Columns.Contains("udi"))
			{
				if ((int)m_bizMode == 0)	// 매입, 반입?
				{
					UdiStockTable.DBInsertOrUpdate(m_db, 1, dtrow["pcode"].ToString(), dtrow["ocode"].ToString(), dtrow["scode"].ToString(), _sDateDate, dtrow["udi"].ToString(), double.Parse(dtrow["qty"].ToString()), dtrow[MAST_CODE].ToString(), dtrow[DET_SEQ].ToString(), "", "", "", "");
				}
				else
				{
					InsertProduct_Udi(m_db, dtrow, iocode);
				}
			}

			if (GVar.ConfigDB.AddonExpriation)
			{
				if ((int)m_bizMode == 0)	// 매입, 반입?
				{
					// In mode 0 an expiration stock record is created only when the row has an
					// expiration date. Set products skip the outgoing side, as they do for lots
					// below.
					if (dtrow["expriation_date"].ToString() != string.Empty)
					{
						ExpriationStockTable.DBInsertMain(m_db, 1, dtrow);
					}
				}
				else
				{
					if (!bSetProd)
					{
						InsertProduct_Expriation(m_db, dtrow);
					}
				}
			}

			if (GVar.ConfigDB.AddonLotManage)
			{
				if ((int)m_bizMode == 0)	// 매입, 반입?
				{
					if (dtrow["lot_code"].ToString() != string.Empty)
					{
						MjLotStockTable.DBInsertMain(m_db, 1, dtrow);
					}
				}
				else
				{
					if (!bSetProd)
					{
						InsertProduct_Lotcode(m_db, dtrow);
					}
				}
			}
		}

		/// <summary>
		/// Same repair-list entry as RepairInsert, but takes the date as a ready string instead of
		/// reading it from a master row.
		/// </summary>
		private void RepairInsert_Mutil(string _sDate, DataRow _dtRowDet, Database _db)
		{
			int pcode = (int)_dtRowDet["pcode"];
			RepairListTable.InsertList(_db, 4, pcode, _sDate, false);
		}

		private void PosInsert_Mutil(DataTable _dtTable, int _iCcode, int _iOcode, bool _bAcnt_Stat, int _iAcnt_Stat, string _sDateDate, bool _bPointUse, bool _bTableInsert, BizMode _BizMode)
		{
			// Only one worker is created. It gets its own copy of the table, so the caller can
			// keep changing _dtTable while the worker runs.
			const int Threadcount = 1;
			ManualResetEvent[] doneEvents = new ManualResetEvent[Threadcount];
			J3Main.BaseClasses.ModPosCashPayMutilThread[] tPosCall = new J3Main.BaseClasses.ModPosCashPayMutilThread[Threadcount];

			doneEvents[0] = new ManualResetEvent(false);
			DataTable _dtTable_temp = _dtTable.Copy();
			J3Main.BaseClasses.ModPosCashPayMutilThread pcp = new J3Main.BaseClasses.ModPosCashPayMutilThread(1, _dtTable_temp, doneEvents[0], _iCcode, _iOcode, _bAcnt_Stat, _iAcnt_Stat, _sDateDate, _bPointUse, _bTableInsert, _BizMode, false);
			tPosCall[0] = pcp;
			// Fills the storehouse name cache on the calling thread before the worker is queued.
			StoreHousesTable.WarmupNameCache(GVar.Db);
			// Queues the work and returns at once. The done event starts unset, and this method
			// does not wait on it.
			System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(pcp.ThreadPoolCallback), 0);
		}

		/// <summary>
		/// IsValidInput_Marsa
		/// </summary>
		/// <param name="_saveMode"></param>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		public bool IsValidInput_Marsa(SaveMode _saveMode, DataRow _dtRow)
		{
			// Checks run in order and the first failure returns false. The base class checks run
			// first.
			if (base.IsValidInput(_saveMode, _dtRow) == false)
			{
				return false;
			}

			if (IsValidCaseRequired(Properties.Resources.Str00081, "pcode", _dtRow) == false)
			{
				return false;
			}

			if (IsValidCaseMaxLength(Properties.Resources.Str00086, "pname", _dtRow, 100) == false)
			{
				return false;
			}

			if (IsValidCaseMaxLength(Properties.Resources.Str03674, "pnorm", _dtRow, 100) == false)
			{
				return false;
			}

			if (IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 500) == false)
			{
				return false;
			}

			// Delivery fields are length-checked, and the zip code format-checked, only when the
			// sale-delivery add-on is on.
			if (GVar.ConfigDB.AddonSaleDelivery)
			{
				if (IsValidCaseMaxLength(Properties.Resources.Str00520, "consignee_name", _dtRow, 70) == false)
				{
					return false;
				}

				if (IsValidCaseMaxLength(Properties.Resources.Str02083, "consignee_zipcode", _dtRow, 7) == false)
				{
					return false;
				}

				if (IsValidCaseMaxLength(Properties.Resources.Str03689, "consignee_addr_m", _dtRow, 150) == false)
				{
					return false;
				}

				if (IsValidCaseMaxLength(Properties.Resources.Str03691, "consignee_addr_d", _dtRow, 100) == false)
				{
					return false;
				}

				if (IsValidCaseMaxLength(Properties.Resources.Str02294, "consignee_telno", _dtRow, 20) == false)
				{
					return false;
				}

				if (IsValidCaseMaxLength(Properties.Resources.Str02299, "consignee_hpno", _dtRow, 20) == false)
				{
					return false;
				}

				if (IsValidCaseMaxLength(Properties.Resources.Str00522, "transport_msg", _dtRow, 100) == false)
				{
					return false;
				}

				if (IsValidCaseMaxLength(Properties.Resources.Str00519, "tracking_number", _dtRow, 50) == false)
				{
					return false;
				}
			}

			/* Format Checking */
			if (GVar.ConfigDB.AddonSaleDelivery &&
				IsValidFormat(MjLib.DataVerify.IsValidZipCode, Properties.Resources.Str02083, "consignee_zipcode", _dtRow, true) == false)
			{
				return false;
			}

			// Quantity must lie within ±999,999,999. Price, total and box price use a
			// ±999,999,999,999 range.
			if (IsValidCaseRange(Properties.Resources.Str00092, "qty", _dtRow, -999999999.0, 999999999.0) == false)
			{
				return false;
			}

			if (IsValidCaseRange(Properties.Resources.Str00087, "price", _dtRow, -999999999999.00, 999999999999.00) == false)
			{
				return false;
			}

			if (IsValidCaseRange(Properties.Resources.Str00120, "tot_amt", _dtRow, -999999999999.00, 999999999999.00) == false)
			{
				return false;
			}

			if (GVar.ConfigDB.AddonBoxPrice &&
				IsValidCaseRange("박스단가", "box_price", _dtRow, -999999999999.00, 999999999999.00) == false)
			{
				return false;
			}

			// 유형별 방식별 구분에 따른 추가 유효성 확인
			int nSlipType = System.Convert.ToInt32(_dtRow["slip_type"]);
			SaleTypesCategory category = GMod.GetSaleTypesCategory((SaleType)nSlipType);
			double dQty = (double)_dtRow["qty"];
			// Slip types in the return category need a negative quantity. Qty -2 passes, while 0
			// or 5 fail with a business-rule error.
			if (category == SaleTypesCategory.ReturnCategory)
			{
				if (dQty >= 0)
				{
					LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
					LastInvalidErrMessage = string.Format(Properties.Resources.Str03675);
					return false;
				}
			}

			if (_saveMode == SaveMode.ADDNEW)
			{
				;
			}
			else if (_saveMode == SaveMode.EDIT)
			{
				// In EDIT mode the original row values are compared with the current ones. This
				// requires the row to still hold its Original version, so it must not have been
				// accepted.
				int nPcode_Org = (int)_dtRow["pcode", DataRowVersion.Original];
				double dQty_Org = (double)_dtRow["qty", DataRowVersion.Original];

				// 상품변경시 유효성 체크
				if ((int)_dtRow["pcode"] != nPcode_Org)
				{
					// 반품계열은 상품변경 안됨
					if (category == SaleTypesCategory.ReturnCategory)
					{
						LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
						LastInvalidErrMessage = string.Format(Properties.Resources.Str03677);
						return false;
					}

					// 반품자료가 있는지 체크
					DataRow dr = m_db.GetDataRow(string.Format(
						"SELECT midx, seq FROM {0} WHERE origin_midx = {1} AND origin_seq = {2}",
						TABLE_NAME, _dtRow[MAST_CODE], _dtRow[DET_SEQ]));

					if (dr != null)
					{
						LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
						LastInvalidErrMessage = string.Format(Properties.Resources.Str03676,
							dr[MAST_CODE], dr[DET_SEQ]);
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// InsertRow_Allalor
		/// </summary>
		/// <param name="_dtRow"></param>
		public bool InsertRow_Allalor(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _bAfterYn = false)
		{
			// Validation is skipped when the caller says it was already done.
			if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false) { return false; }

			// _parm is expected to be the master row. It supplies ccode and ocode for points and
			// serial links.
			DataRow _receivedParmRow = _parm as DataRow;

			StringBuilder SB = new StringBuilder();
			string SQL;
			bool bInsertedMidRow = IsMidInsertedRow(_dtRow);
			// A non-positive sequence from GetNewDtlSeq aborts before anything is written.
			int nNewDetSeq = GetNewDtlSeq(_dtRow);
			if (nNewDetSeq <= 0) { return false; }
			bool bSavePointUse = false;

            // 적립포인트 사용여부

            int nPoint = 0;
            double iSavePoint = 0;
            if (GVar.ConfigDB.AddonPointManage)
            {
                nPoint = PointEditTable.GetPointType(GVar.Db, (int)_receivedParmRow["ccode"]);
            }

            // Save points are used only for sales, and only when the customer's point type is 2.
            if (nPoint == 2 && m_bizMode == BizMode.SALE)
			{
				// 판매만 적용 
				bSavePointUse = true;
			}

			if (bInsertedMidRow)
			{
				// When the row is inserted between existing rows, InsertMidRow shifts them.
				// References at or after the new position then move up by one so they still name
				// the same rows. Inserting at 3 turns origin_seq 3 and 4 into 4 and 5.
				InsertMidRow(nNewDetSeq, _dtRow, 1);

				// seq는 KeyField2
				SB.Clear();
				SQL = string.Format("UPDATE {0} SET ", TableName);
				m_db.UpdateAppendN(SB, "origin_seq", "origin_seq + 1");
				SB.AppendFormat(" WHERE {0}={1} AND {2}>={3}",
					 "origin_midx", _dtRow[KeyField], "origin_seq", nNewDetSeq);

				SQL += SB.ToString();
				if (m_db.ExecuteNonQuery(SQL) < 0)
				{
					return false;
				}
			}

			SB.Clear();
			SQL = string.Format("INSERT INTO {0} ", TABLE_NAME);

			// The column list and the VALUES list below are built under identical conditions and
			// in the same order. Any column added or removed here needs the matching value
			// appended in the same position.
			SQL += "(";
			SQL += "midx, seq, slip_type, pcode, pname, pnorm, qty, price, sup_amt, vat, dc, tot_amt, tax_type";
			SQL += ", scode, charge_code, box_qty, bowl_qty, pce_qty, cost_amt, gcode, remarks, input_type, origin_midx, origin_seq, savepoint ";
			if (GVar.ConfigDB.AddonShopOrderManageYn)
			{
				SQL += ", shop_charge_code";
			}

			SQL += ", data_created, data_creator, data_updater";

			if (GVar.ConfigDB.AddonSaleDelivery)
			{
				SQL += ", consignee_name, consignee_zipcode, consignee_addr_m, consignee_addr_d, consignee_telno, consignee_hpno, transport_msg, tracking_number";
			}

			if (GVar.ConfigDB.AddonBoxPrice)
			{
				SQL += ", box_price";
			}

			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				SQL += ", charge_code_cp";
			}

			if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
			{
				SQL += ", godo5_orderno_mast, godo5_orderno_det";
			}

			if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
			{
				SQL += ", cafe24_orderno_mast, cafe24_orderno_det";
			}

			if (GVar.ConfigDB.AddonWeblink)
			{
				SQL += ", fish_qty";
				if (m_bizMode == BizMode.SALE)
				{
					SQL += ", inspection_qty";
					SQL += ", inspection_price";
					SQL += ", lossrate";
				}
			}

			if (GVar.ConfigDB.AddonExpriation)
			{
				SQL += ", expriation_date";
			}

			if (GVar.ConfigDB.AddonLotManage)
			{
				SQL += ", lot_code";
			}

			if(GVar.ConfigDB.AddonAllalor)
			{
				SQL += ", dc_bigo";
				SQL += ", out_sync_yn_allalor";
				// calc_cost_allalor is included only if the DataRow's table has that column, and
				// the VALUES side checks the same thing.
				if (_dtRow.Table.Columns.Contains("calc_cost_allalor"))
					SQL += ", calc_cost_allalor";
            }
			
			SQL += ", unit_det";
			SQL += ") VALUES (";

			m_db.InsertAppendN(SB, _dtRow[MAST_CODE]);
			m_db.InsertAppendN(SB, nNewDetSeq);
			m_db.InsertAppendN(SB, _dtRow["slip_type"]);
			m_db.InsertAppendN(SB, _dtRow["pcode"]);
			m_db.InsertAppendA(SB, _dtRow["pname"]);
			m_db.InsertAppendA(SB, _dtRow["pnorm"]);
			m_db.InsertAppendN(SB, _dtRow["qty"]);
			m_db.InsertAppendN(SB, _dtRow["price"]);
			m_db.InsertAppendN(SB, _dtRow["sup_amt"]);
			m_db.InsertAppendN(SB, _dtRow["vat"]);
			m_db.InsertAppendN(SB, _dtRow["dc"]);
			m_db.InsertAppendN(SB, _dtRow["tot_amt"]);
			m_db.InsertAppendN(SB, _dtRow["tax_type"]);
			m_db.InsertAppendN(SB, _dtRow["scode"]);
			m_db.InsertAppendN(SB, _dtRow["charge_code"]);
			m_db.InsertAppendN(SB, _dtRow["box_qty"]);
			m_db.InsertAppendN(SB, _dtRow["bowl_qty"]);
			m_db.InsertAppendN(SB, _dtRow["pce_qty"]);
			m_db.InsertAppendN(SB, _dtRow["cost_amt"]);
			m_db.InsertAppendN(SB, _dtRow["gcode"]);
			m_db.InsertAppendA(SB, _dtRow["remarks"]);
			m_db.InsertAppendN(SB, _dtRow["input_type"]);
			m_db.InsertAppendN(SB, _dtRow["origin_midx"]);
			m_db.InsertAppendN(SB, _dtRow["origin_seq"]);
            if (bSavePointUse)
            {
                // The save point is the rounded product of the total and the product/storehouse
                // point rate. With a total of 12,345 and a rate of 0.01 it is 123. Math.Round
                // rounds halves to even, so 122.5 becomes 122. The value is written back into the
                // row for later processing.
                iSavePoint = Math.Round((double)_dtRow["tot_amt"] * PointEditTable.GetProdtPointRate(GVar.Db, (int)_dtRow["pcode"], (int)_receivedParmRow["ocode"]), 0);
                _dtRow["savepoint"] = iSavePoint;
                m_db.InsertAppendN(SB, iSavePoint);
            }
            else
            {
                // Without point use, savepoint is stored as 0.
                m_db.InsertAppendN(SB, "0");
            }
			if (GVar.ConfigDB.AddonShopOrderManageYn)
			{
				m_db.InsertAppendN(SB, _dtRow["shop_charge_code"]);
			}
			m_db.InsertAppendN(SB, "NOW()");
			m_db.InsertAppendN(SB, _dtRow["data_creator"]);
			m_db.InsertAppendN(SB, _dtRow["data_updater"]);

			if (GVar.ConfigDB.AddonSaleDelivery)
			{
				m_db.InsertAppendA(SB, _dtRow["consignee_name"]);
				m_db.InsertAppendA(SB, _dtRow["consignee_zipcode"]);
				m_db.InsertAppendA(SB, _dtRow["consignee_addr_m"]);
				m_db.InsertAppendA(SB, _dtRow["consignee_addr_d"]);
				m_db.InsertAppendA(SB, _dtRow["consignee_telno"]);
				m_db.InsertAppendA(SB, _dtRow["consignee_hpno"]);
				m_db.InsertAppendA(SB, _dtRow["transport_msg"]);
				m_db.InsertAppendA(SB, _dtRow["tracking_number"]);
			}

			if (GVar.ConfigDB.AddonBoxPrice)
			{
				m_db.InsertAppendN(SB, _dtRow["box_price"]);
			}

			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				m_db.InsertAppendN(SB, _dtRow["charge_code_cp"]);
			}

			if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
			{
				m_db.InsertAppendA(SB, _dtRow["godo5_orderno_mast"]);
				m_db.InsertAppendA(SB, _dtRow["godo5_orderno_det"]);
			}

			if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
			{
				m_db.InsertAppendA(SB, _dtRow["cafe24_orderno_mast"]);
				m_db.InsertAppendA(SB, _dtRow["cafe24_orderno_det"]);
			}

			
			if(GVar.ConfigDB.AddonWeblink )
			{
				m_db.InsertAppendN(SB, _dtRow["fish_qty"]);
				if (m_bizMode == BizMode.SALE)
				{
					m_db.InsertAppendN(SB, _dtRow["inspection_qty"]);
					m_db.InsertAppendN(SB, _dtRow["inspection_price"]);
					// A missing loss rate is written through the text appender with null, so the
					// value is empty instead of a number.
					if (_dtRow["lossrate"] != DBNull.Value && _dtRow["lossrate"] != null)
					{
						m_db.InsertAppendN(SB, _dtRow["lossrate"]);
					}
					else
					{
						m_db.InsertAppendA(SB, null);

					}
				}
			}

			if (GVar.ConfigDB.AddonExpriation)
			{
				if (_dtRow["expriation_date"].ToString() != string.Empty)
				{
					string strExpriationDate = string.Empty;
					strExpriationDate = _dtRow["expriation_date"].ToString();
					// A stored expiration date is parsed and written as yyyy-MM-dd. Text that
					// Convert.ToDateTime cannot parse throws here, after any origin_seq shift has
					// already run.
					DateTime dtTemp = Convert.ToDateTime(strExpriationDate);
					if (dtTemp != DateTime.MinValue)
					{
						strExpriationDate = dtTemp.ToString("yyyy-MM-dd");
					}

					m_db.InsertAppendA(SB, strExpriationDate);
				}
				else
				{
					m_db.InsertAppendA(SB, null);
				}
			}

			if (GVar.ConfigDB.AddonLotManage)
			{
				if (_dtRow["lot_code"].ToString() != string.Empty)
				{
					m_db.InsertAppendA(SB, _dtRow["lot_code"]);
				}
				else
				{
					m_db.InsertAppendA(SB, null);
				}
			}

			if (GVar.ConfigDB.AddonAllalor)
			{
				m_db.InsertAppendA(SB, _dtRow["dc_bigo"]);
				m_db.InsertAppendN(SB, _dtRow["out_sync_yn_allalor"]);
				if (_dtRow.Table.Columns.Contains("calc_cost_allalor"))
					m_db.InsertAppendN(SB, _dtRow["calc_cost_allalor"]);
            }

			m_db.InsertAppendA(SB, _dtRow["unit_det"]);
			SB.Append(")");

			SQL += SB.ToString();
			// The insert must affect at least one row; otherwise the method fails before serials
			// or in-memory updates.
			if (m_db.ExecuteNonQuery(SQL) <= 0)
			{
				return false;
			}

			// 일련번호 관리자 연동
			if (GVar.ConfigDB.AddonSerialManager)
			{
				string Serial_Query = "";
				// For slip type 10, the serial records tied to the origin detail row with serial
				// slip type 12 are found.
				if (_dtRow["slip_type"].ToString() == "10")
				{
					Serial_Query = "" +
						"SELECT sm.midx, sd.seq FROM serial_m AS sm" +
						" INNER JOIN serial_d AS sd ON sm.midx = sd.midx" +
						" WHERE" +
						string.Format(" sd.slip_midx = {0} AND sd.slip_type = 12 AND sd.slip_seq = {1}",
						_dtRow["origin_midx"],
						_dtRow["origin_seq"]);

					DataTable Serial_dt = GVar.Db.GetDataTable(Serial_Query, true, false);
					if (Serial_dt != null)
					{
						foreach (DataRow Serial_dr in Serial_dt.Rows)
						{
							// Each matched serial is marked not out, then gets a serial_d row with
							// slip type 5 that points at the newly inserted detail row. The new
							// row's seq is the matched seq plus one.
							Serial_Query = string.Format("UPDATE serial_m AS sm SET sm.out_yn = 0 WHERE sm.midx = {0}", Serial_dr[MAST_CODE]);
							GVar.Db.ExecuteNonQuery(Serial_Query);
							Serial_Query = "" +
								"INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES" +
								" (" +
								string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}",
								Serial_dr[MAST_CODE],
								Convert.ToInt32(Serial_dr[DET_SEQ]) + 1,
								(int)_receivedParmRow["ocode"],
								_dtRow["scode"],
								5,
								_dtRow[MAST_CODE],
								nNewDetSeq,
								"NOW()",
								_dtRow["data_creator"]
								) +
								" )";
							GVar.Db.ExecuteNonQuery(Serial_Query);
							Serial_Query = string.Format("UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.midx = {0}", Serial_dr[MAST_CODE]);
							GVar.Db.ExecuteNonQuery(Serial_Query);
						}
					}
				}
			}

			// 원주문 번호 갱신
			_dtRow[KeyField2] = nNewDetSeq;
			DateTime time = DateTime.Now;
			_dtRow["data_created"] = time;
			_dtRow["data_updated"] = time;
			_dtRow.AcceptChanges();

			InsertRow(_dtRow, _receivedParmRow, bSavePointUse, false, _bAfterYn);

			return true;
		}

		public double selectBuyprice(int pcode, int ocode)
		{
			string sql = string.Empty;
			sql = "SELECT buyprice FROM product_d AS d WHERE d.pcode = " + pcode.ToString() + " AND d.ocode = " + ocode.ToString();

			return System.Convert.ToDouble(GVar.Db.ExecuteScalarObject(sql));
		}

		public string chkRenlevik(int pcode)
		{
			string SelectQuery = string.Empty;
			// Returns the product's udi_di text. A missing row gives null, which Convert.ToString
			// turns into an empty string.
			SelectQuery = "SELECT udi_di FROM product_m WHERE code =" + pcode.ToString() + " limit 1";
			return Convert.ToString(GVar.Db.ExecuteScalarObject(SelectQuery));
		}

		private bool InsertProduct_Udi(Database _db, DataRow _nRow, int _ocode, string _udi = "")
		{
			string strSql = string.Empty;
			string strsUdi = string.Empty;
			string strsUdi2 = string.Empty;
			string strsUdi3 = string.Empty;
			double dblRemQty = 0;
			string tmpStr = string.Empty;
			MessageBoxResult answer = MessageBoxResult.Yes;

			// Returns false if the detail row is not in the table yet. Products without a udi_di,
			// and rows whose quantity is not positive, return true with nothing recorded.
			if (!_db.IsExistRow(TABLE_NAME, "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString()))
			{
				return false;
			}

			// 의료기기품목코드가 없는 경우 이력관리 미적용
			if (!_db.IsExistRow("product_m", "code = " + _nRow["pcode"].ToString() + " AND udi_di != ''"))
			{
				return true;
			}

			// 2021-04-13, 출고량이 0일때는 삽입 안함
			if (double.Parse(_nRow["qty"].ToString()) <= 0)
			{
				return true;
			}

			if (!GVar.ConfigDB.OptUdiNoStock)
			{
				// Available quantity is the remaining udi_stock quantity plus the quantity already
				// linked to this detail row. Those links are deleted and rebuilt below, so their
				// quantity counts as free.
				strSql = "SELECT SUM(IFNULL(a.c_qty, 0)) + SUM(IFNULL(b.qty, 0)) AS qty FROM udi_stock AS a";
				strSql += " LEFT JOIN sale_d_udi AS b ON a.midx = b.udi_midx";
				strSql += " AND b.midx = " + _nRow[MAST_CODE].ToString() + " AND b.seq = " + _nRow[DET_SEQ].ToString();
				strSql += " WHERE";
				strSql += " a.pcode = " + _nRow["pcode"].ToString();
				strSql += " AND a.ocode = " + _nRow["ocode"].ToString();
				strSql += " AND a.scode = " + _nRow["scode"].ToString();
				strSql += " AND a.f_qty > 0";
				if (!_udi.Equals("") && strsUdi3.Equals(_udi))
				{
					strSql += " AND a.udi = '" + _udi.Replace("\\", "\\\\").Replace("'", "''") + "'";
				}
				strSql += " GROUP BY a.pcode";

				tmpStr = _db.ExecuteScalar(strSql, false);

				if (tmpStr != "")
				{
					// The shortfall is the row quantity minus the available quantity. Qty 10
					// against 7 available leaves 3 and prompts the user. Cancel aborts; the answer
					// Yes or No is kept for the end of the method.
					dblRemQty = Convert.ToDouble(_nRow["qty", System.Data.DataRowVersion.Current]) - Convert.ToDouble(tmpStr);
				}
				else
				{
					dblRemQty = Convert.ToDouble(_nRow["qty", System.Data.DataRowVersion.Current]);
				}

				if (dblRemQty > 0)
				{
					answer = MjLib.MsgBox.ShowYesNoCancel(dblRemQty.ToString() + " 건이 매입자료와 연결되지 않았습니다. 등록하시겠습니까?", "");
				}

				if (answer == MessageBoxResult.Cancel)
				{
					return false;
				}
			}

			// Existing links for this detail row are removed before allocating again, so repeated
			// calls do not add duplicates.
			if (_db.IsExistRow("sale_d_udi", "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString()))
			{
				DeleteProduct_Udi(_db, _nRow[MAST_CODE].ToString(), _nRow[DET_SEQ].ToString(), false);
			}

			strsUdi3 = _udi;

			// Only the text before the '외' character is kept. Because strsUdi3 still holds the
			// full text, the udi filter below applies only when the passed value had no such
			// character.
			if (_udi.Contains("외"))
			{
				_udi = _udi.Split(new char[] { '외' })[0];
			}

			// 2021-04-13, 출고량이 0일때는 삽입 안함
			if (double.Parse(_nRow["qty"].ToString()) <= 0)
			{
				return true;
			}

			double dblCnt = (double)_nRow["qty"];

			double _fix_qty = 0;

			strSql = "SELECT * FROM udi_stock AS a";
			strSql += " WHERE";
			strSql += " a.pcode = " + _nRow["pcode"].ToString();
			strSql += " AND a.ocode = " + _nRow["ocode"].ToString();
			strSql += " AND a.scode = " + _nRow["scode"].ToString();
			strSql += " AND a.c_qty > 0";
			if (!_udi.Equals("") && strsUdi3.Equals(_udi))
			{
				strSql += " AND a.udi = '" + _udi.Replace("\\", "\\\\").Replace("'", "''") + "'";
			}

			// 2021-04-13, 순서 변경,  이력 마지막 입고시 사용한 번호까지 선택한후 이력 번호가 없으면 마지막 그 이력 번호로 넣어준다.
			strSql += " ORDER BY a.dealdate, a.in_type, a.midx";

			DataTable getFstockDt = _db.GetDataTable(strSql);

			if (getFstockDt != null && getFstockDt.Rows.Count > 0)
			{
				string sortExpress = string.Empty;

				// 재고가 0 보다 큰것만 적용
				sortExpress = " c_qty > 0";

				DataRow[] rowfinds = getFstockDt.Select(sortExpress, "pcode, dealdate, in_type, midx");

				// 마지막까지 갔는데도 재고가 없을경우 대비 해 주어야 한다~
				if(rowfinds.Length == 0)
				{
					return false;
				}

				_fix_qty = 0;

				for (int i = 0; i < rowfinds.Length; i++)
				{
					strsUdi = rowfinds[i]["udi"].ToString();

					// 출고갯수에 따른 처리스
					_fix_qty = (double)rowfinds[i]["c_qty"];

					// Each stock row supplies the smaller of its remaining quantity and what is
					// still needed. Selling 5 against rows of 3 and 4 takes 3, then 2, and stops.
					if (dblCnt <= _fix_qty)
					{
						// 출고갯수가 재고보다 적은경우
						_fix_qty = dblCnt;
					}

					//Udi_stock에서 입고수량 빼주기
					if (UdiStockTable.DBUpdateJego(_db, rowfinds[i][MAST_CODE].ToString(), _fix_qty))
					{
						//Sale_d_Udi 테이블에 넣어주고
						if (!InsertProduct_Udi_Det(_db, _nRow, rowfinds[i], _fix_qty, true, ""))
						{
							// If the link row cannot be inserted, the stock decrement just made is
							// reversed.
							UdiStockTable.DBUpdateJego(_db, rowfinds[i][MAST_CODE].ToString(), -1 * _fix_qty);
						}
					}

					// The local copy is reduced even when the database update fails, so the loop
					// moves on to the next row.
					rowfinds[i]["c_qty"] = (double)rowfinds[i]["c_qty"] - _fix_qty;
					getFstockDt.AcceptChanges();

					dblCnt = dblCnt - _fix_qty;

					if (dblCnt == 0)
					{
						break;
					}
				} // end for
			}

			// 출고할 갯수가 남았다면
			if (dblCnt > 0)
			{
				strsUdi2 = _udi;

				// 정보 적용된 udi가 있으면
				if (strsUdi2 != "")
				{
					InsertProduct_Udi_Det(_db, _nRow, null, dblCnt, false, strsUdi2);
				}
				//or 마지막 바코드 적용시
				else if (strsUdi != "")
				{
					InsertProduct_Udi_Det(_db, _nRow, null, dblCnt, false, strsUdi);
				}
			}

			// If quantity was still left over and the user had answered No to the shortfall
			// prompt, every link just created for this row is deleted again.
			if (dblCnt > 0 && !GVar.ConfigDB.OptUdiNoStock)
			{
				if (answer == MessageBoxResult.No)
				{
					DeleteProduct_Udi(_db, _nRow[MAST_CODE].ToString(), _nRow[DET_SEQ].ToString(), false);
				}
			}

			return true;
		}
	}
}
