/*
 * Saves header rows of makelist_m and keeps current stock, production order quantities, the repair
 * list and lot stock in step with each saved change. m_BomMode sets the direction. IN adds qty
 * minus badqty to the product's stock, and any other mode takes out the full qty. Lot stock is
 * kept only in IN mode with G_AddonLotManage. InsertRow writes the row, stores the generated midx
 * and calls InsertRowAfter. UpdateRow compares the row's Original values with its new ones.
 * DeleteRow_New reverses the entry. DeleteRow only removes rows. Edits and deletes are refused
 * once lot stock from the entry has been sold.
 */
using System;
using System.Data;
using System.Linq;
using MjLib.DB;
using System.Text;

//use: 제조 등록 마스터

namespace ValdeTra
{
	/// <summary>
	/// 제조 등록 mst 테이블 클래스
	/// </summary>
	class MakeListMstTable : TableBase
	{
		#region 변수

		public const string TABLE_NAME = "makelist_m";
		public const string TABLE_DET_NAME = "makelist_d";
		public const string CODE_FIELD = "midx";
		/// <summary>
		/// Chooses the stock direction and lot handling. YEO also makes DeleteRow_New skip detail
		/// deletion.
		/// </summary>
		BomMode m_BomMode;

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_db"></param>
		public MakeListMstTable(Database _db, BomMode _bomMode) : base(_db, TABLE_NAME, CODE_FIELD, true)
		{
			m_BomMode = _bomMode;
		}

		#region Public Override Method

		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			// Callers that already validated pass true to skip a second check.
			if (!_isCheckedValidity)
			{
				if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
				{
					return false;
				}
			}

			string sSql = string.Empty;
			StringBuilder sbValue   = new StringBuilder();

			sSql = string.Format("INSERT INTO {0} (", TABLE_NAME);
			sSql += "dealdate, ocode, scode, ccode, pcode";
			sSql += ", qty_box, qty_bowl";
			sSql += ", qty_ea, qty, pcucost, pccost, badqty, recyleqty, price, remarks, maketype, makeord_midx, makeord_seq, makemode, ord_ccode, bomtype, bomtype_seq";
			sSql += ", data_created, data_creator,data_updater";

			// The column list and the value list must stay in the same order. This condition and
			// the MES flag are tested again before the optional values are appended, and both
			// tests must match.
			if (Program.G_AddonLotManage && m_BomMode == BomMode.IN && _dtRow["lot_code"] != DBNull.Value)
			{
				sSql += ", lot_code";
			}

			if (Program.G_AddonMesLink)
			{
				sSql += ", mes_lot_code, mes_mft_name, mes_line_name";
			}

			sSql += ") VALUES (";			
			m_db.InsertAppendA(sbValue, Convert.ToDateTime(_dtRow["dealdate"]).ToString("yyyy-MM-dd HH:mm:ss"));
			m_db.InsertAppendN(sbValue, _dtRow["ocode"]);
			m_db.InsertAppendN(sbValue, _dtRow["scode"]);

			// A code of "0" is written as NULL instead of 0.
			if(_dtRow["ccode"].ToString() != "0")
			{
				m_db.InsertAppendN(sbValue, _dtRow["ccode"]);
			}
			else
			{
				m_db.InsertAppendN(sbValue, null);
			}

			m_db.InsertAppendN(sbValue, _dtRow["pcode"]);
			m_db.InsertAppendN(sbValue, _dtRow["qty_box"]);
			m_db.InsertAppendN(sbValue, _dtRow["qty_bowl"]);
			m_db.InsertAppendN(sbValue, _dtRow["qty_ea"]);
			m_db.InsertAppendN(sbValue, _dtRow["qty"]);
			m_db.InsertAppendN(sbValue, _dtRow["pcucost"]);
			m_db.InsertAppendN(sbValue, _dtRow["pccost"]);
			m_db.InsertAppendN(sbValue, _dtRow["badqty"]);
			m_db.InsertAppendN(sbValue, _dtRow["recyleqty"]);
			m_db.InsertAppendN(sbValue, _dtRow["price"]);
			m_db.InsertAppendA(sbValue, _dtRow["remarks"]);
			m_db.InsertAppendN(sbValue, _dtRow["maketype"]);
			m_db.InsertAppendN(sbValue, _dtRow["makeord_midx"]);
			m_db.InsertAppendN(sbValue, _dtRow["makeord_seq"]);
			m_db.InsertAppendN(sbValue, _dtRow["makemode"]);

			if (_dtRow["ord_ccode"].ToString() != "0")
			{
				m_db.InsertAppendN(sbValue, _dtRow["ord_ccode"]);
			}
			else
			{
				m_db.InsertAppendN(sbValue, null);
			}

			m_db.InsertAppendN(sbValue, _dtRow["bomtype"]);
			m_db.InsertAppendN(sbValue, _dtRow["bomtype_seq"]);
			// NOW() goes in as a raw value, so the database stamps the creation time. The local
			// row gets DateTime.Now afterwards, which may differ slightly.
			m_db.InsertAppendN(sbValue, "NOW()");
			m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);
			m_db.InsertAppendN(sbValue, _dtRow["data_updater"]);


			if (Program.G_AddonLotManage && m_BomMode == BomMode.IN && _dtRow["lot_code"] != DBNull.Value)
			{
				m_db.InsertAppendA(sbValue, _dtRow["lot_code"]);
			}

			if (Program.G_AddonMesLink)
			{
				m_db.InsertAppendA(sbValue, _dtRow["mes_lot_code"]);
				m_db.InsertAppendA(sbValue, _dtRow["mes_mft_name"]);
				m_db.InsertAppendA(sbValue, _dtRow["mes_line_name"]);
			}

			sbValue.Append(")");
			sSql += sbValue.ToString();

			if (m_db.ExecuteNonQuerySilent(sSql) <= 0)
			{
				return false;
			}

			// The generated midx is written into the row's key, so the lot stock insert in
			// InsertRowAfter can link to it.
			int iIDX = m_db.GetLastInsertID();
			_dtRow[KeyField] = iIDX;

			DateTime dtNow = DateTime.Now;
			_dtRow["data_created"] = dtNow;
			_dtRow["data_updated"] = dtNow;
			// AcceptChanges turns the saved values into the Original version that UpdateRow later
			// reads as its baseline.
			_dtRow.AcceptChanges();

			// 후처리
			InsertRowAfter(_dtRow);

			return true;
		}

		/// <summary>
		/// 입력 후 처리
		/// </summary>
		/// <param name="dtrow"></param>
		private void InsertRowAfter(DataRow dtrow)
		{
			// Direct casts require non-null int and double columns. A DBNull here throws.
			int iPCode = (int)dtrow["pcode"];
			int iSCode = (int)dtrow["scode"];
			int iOCode = (int)dtrow["ocode"];

			// For IN mode, stock gains qty minus bad qty. For example
			// qty 10.6 and badqty 0.2 give 10.4, which adds 10.4. Recycle qty is not counted here.
			double dTargetQty = (double)dtrow["qty"];
			double dBadQty = (double)dtrow["badqty"];
			double dRecyleQty = (double)dtrow["recyleqty"];
			double dRealQty = dTargetQty - dBadQty;

			// 제품 취급여부 확인 및 설정
			ProductTable.GetSetYn(iPCode);

			// 재고 반영
			if (m_BomMode == BomMode.IN)
			{
				// Other modes take out the full qty and ignore badqty. For example, qty 5 lowers
				// stock by 5.
				StockCurrentTable.UpdateQty(m_db, iPCode, dRealQty, iSCode, iOCode, false, false, -1, -1, -1);
			}
			else
			{
				StockCurrentTable.UpdateQty(m_db, iPCode, dTargetQty * -1, iSCode, iOCode, false, false, -1, -1, -1);
			}


			// 리스트 테이블 저장 : 4 : 제조 -----------------------------------------
			RepairListTable.InsertList(m_db, (int)RepairListTable.CurListTypes.MAKE
									 , iPCode
									 , ((DateTime)dtrow["dealdate"]).ToString("yyyy-MM-dd")
									 , false);
			// ---------------------------------------------------------------------

			// LotCode 재고 반영 : 완제품만
			if (Program.G_AddonLotManage && m_BomMode == BomMode.IN && dtrow["lot_code"].ToString() != string.Empty)
			{
				// A lot stock row is only created when a lot code was entered.
				MjLotStockTable.DBInsertMain(m_db, (int)MjLotStockTable.EN_IN_TYPE.CUS_MakeProdExp, dtrow);
			}
		}

		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity)
			{
				if (!IsValidInput(SaveMode.EDIT, _dtRow))
				{
					return false;
				}
			}

			// Original values are the baseline from the last save or load. They must be read
			// before AcceptChanges further down, which replaces them with the new values.
			int iPCode = (int)_dtRow["pcode", DataRowVersion.Original];
			int iSCode = (int)_dtRow["scode", DataRowVersion.Original];
			int iOCode = (int)_dtRow["ocode", DataRowVersion.Original];
			double dTargetQty = (double)_dtRow["qty", DataRowVersion.Original];
			double dBadQty = (double)_dtRow["badqty", DataRowVersion.Original];
			double dRecyleQty = (double)_dtRow["recyleqty", DataRowVersion.Original];

			int iMakeOrdMidx = -1;
			int iMakeOrdSeq = -1;

			// These come from the current version, and Int32.Parse throws if either field is empty
			// or null.
			iMakeOrdMidx = Int32.Parse(_dtRow["makeord_midx"].ToString());
			iMakeOrdSeq = Int32.Parse(_dtRow["makeord_seq"].ToString());

			string sSql = string.Empty;
			StringBuilder sbValue = new StringBuilder();

			sSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

			// Only the date part is written here, while InsertRow writes the full date and time.
			string sDealDate = Convert.ToDateTime(_dtRow["dealdate"]).ToString("yyyy-MM-dd");
			m_db.UpdateAppendA(sbValue, "dealdate", sDealDate);
			m_db.UpdateAppendN(sbValue, _dtRow, "ocode");
			m_db.UpdateAppendN(sbValue, _dtRow, "scode");

			if (_dtRow["ccode"].ToString() != "0")
			{
				m_db.UpdateAppendN(sbValue, _dtRow, "ccode");
			}
			else
			{
				m_db.UpdateAppendN(sbValue, "ccode", null);
			}

			if(_dtRow["ord_ccode"].ToString() != "0")
			{
				m_db.UpdateAppendN(sbValue, _dtRow, "ord_ccode");
			}
			else
			{
				m_db.UpdateAppendN(sbValue, "ord_ccode", null);
			}

			m_db.UpdateAppendN(sbValue, _dtRow, "pcode");
			m_db.UpdateAppendN(sbValue, _dtRow, "qty_box");
			m_db.UpdateAppendN(sbValue, _dtRow, "qty_bowl");
			m_db.UpdateAppendN(sbValue, _dtRow, "qty_ea");
			m_db.UpdateAppendN(sbValue, _dtRow, "qty");
			m_db.UpdateAppendN(sbValue, _dtRow, "pcucost");
			m_db.UpdateAppendN(sbValue, _dtRow, "pccost");
			m_db.UpdateAppendN(sbValue, _dtRow, "badqty");
			m_db.UpdateAppendN(sbValue, _dtRow, "recyleqty");
			m_db.UpdateAppendN(sbValue, _dtRow, "price");
			m_db.UpdateAppendA(sbValue, _dtRow, "remarks");
			m_db.UpdateAppendN(sbValue, _dtRow, "maketype");
			m_db.UpdateAppendN(sbValue, _dtRow, "makeord_midx");
			m_db.UpdateAppendN(sbValue, _dtRow, "makeord_seq");
			m_db.UpdateAppendN(sbValue, _dtRow, "makemode");
			m_db.UpdateAppendN(sbValue, _dtRow, "bomtype");
			m_db.UpdateAppendN(sbValue, _dtRow, "bomtype_seq");
			m_db.UpdateAppendN(sbValue, _dtRow, "data_updater");

			if (Program.G_AddonLotManage && m_BomMode == BomMode.IN && _dtRow["lot_code"] != DBNull.Value)
			{
				m_db.UpdateAppendA(sbValue, _dtRow, "lot_code");
			}

			sbValue.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
			sSql += sbValue.ToString();

			if (m_db.ExecuteNonQuerySilent(sSql) <= 0)
			{
				return false;
			}

			_dtRow["data_updated"] = DateTime.Now;
			_dtRow.AcceptChanges();

			int iNewPCode = (int)_dtRow["pcode"];
			int iNewSCode = (int)_dtRow["scode"];
			int iNewOCode = (int)_dtRow["ocode"];

			double dNewTargetQty = (double)_dtRow["qty"];
			double dNewBadQty = (double)_dtRow["badqty"];
			double dNewRecyleQty = (double)_dtRow["recyleqty"];

			// For example, old qty 10 with bad 1 and new qty 12 with bad 2 gives dGabQty 2,
			// dBadGabQty 1 and dRealQty 1. IN mode then raises stock by 1, and makeqty grows by 2.
			double dGabQty = dNewTargetQty - dTargetQty;
			double dBadGabQty = dNewBadQty - dBadQty;
			double dRealQty = dGabQty - dBadGabQty;
			// When product, scode and ocode are all unchanged, only the difference is applied.
			// Only this branch adjusts the production order quantity.
			if (iNewPCode == iPCode && iNewSCode == iSCode && iNewOCode == iOCode)
			{
				if (m_BomMode == BomMode.IN)
				{
					StockCurrentTable.UpdateQty(m_db, iNewPCode, dRealQty, iNewSCode, iNewOCode, false, false, -1, -1, -1);
					UpdateMakeOrdMqty(iMakeOrdMidx, iMakeOrdSeq, dGabQty * -1);
				}
				else
				{
					StockCurrentTable.UpdateQty(m_db, iNewPCode, dGabQty * -1, iNewSCode, iNewOCode, false, false, -1, -1, -1);
					UpdateMakeOrdMqty(iMakeOrdMidx, iMakeOrdSeq, dGabQty * -1);
				}
			}
			else
			{
				// When the product, store or ocode changed, the old entry is fully reversed and
				// the new one applied. Recycle qty is not counted, as in InsertRow.
				if (m_BomMode == BomMode.IN)
				{
					// For example, old 10 with bad 1 takes 9 out at the old place, and new 12 with
					// bad 2 adds 10 at the new place.
					StockCurrentTable.UpdateQty(m_db, iPCode, (dTargetQty - dBadQty) * -1, iSCode, iOCode, false, false, -1, -1, -1);
					StockCurrentTable.UpdateQty(m_db, iNewPCode, dNewTargetQty - dNewBadQty, iNewSCode, iNewOCode, false, false, -1, -1, -1);
				}
				else
				{
					// Outside IN mode the old qty goes back to the old place and the new qty is
					// taken out at the new place.
					StockCurrentTable.UpdateQty(m_db, iPCode, dTargetQty, iSCode, iOCode, false, false, -1, -1, -1);
					StockCurrentTable.UpdateQty(m_db, iNewPCode, dNewTargetQty * -1, iNewSCode, iNewOCode, false, false, -1, -1, -1);
				}
			}

			// 리스트 테이블 저장 : 4 : 제조 -----------------------------------------
			RepairListTable.InsertList(m_db
								, (int)RepairListTable.CurListTypes.MAKE
								, iNewPCode
								, ((DateTime)_dtRow["dealdate"]).ToString("yyyy-MM-dd")
								, false);
			// ---------------------------------------------------------------------

			// LotCode 재고 반영 : 완제품만
			if (Program.G_AddonLotManage && m_BomMode == BomMode.IN)
			{
				DataRow dtExpMainRow = null;


				// An existing lot stock row is removed when the lot code was cleared and updated
				// otherwise, keeping that lot row's own deal date. When no lot row exists yet, one
				// is only created if a lot code is now present.
				if (MjLotStockTable.GetExpStockRow(m_db,(int)MjLotStockTable.EN_IN_TYPE.CUS_MakeProdExp, _dtRow, out dtExpMainRow))
				{
					if(_dtRow["lot_code"].ToString() == "")
					{
						//lot_code 를 입력하지 않았으면
						MjLotStockTable.DBDeleteMain(m_db, int.Parse(dtExpMainRow[CODE_FIELD].ToString()));

						_dtRow["mj_lot_midx"] = DBNull.Value;
						_dtRow.AcceptChanges();
					}
					else
					{
						string sExpDealDate = ((DateTime)dtExpMainRow["dealdate"]).ToString("yyyy-MM-dd");
						MjLotStockTable.DBUpdateMain(m_db, (int)MjLotStockTable.EN_IN_TYPE.CUS_MakeProdExp, _dtRow, dtExpMainRow, sExpDealDate);
					}
				}
				else if (_dtRow["lot_code"].ToString() != string.Empty)
				{
					//없으면 추가
					MjLotStockTable.DBInsertMain(m_db, (int)MjLotStockTable.EN_IN_TYPE.CUS_MakeProdExp, _dtRow);
				}

			}

			return true;
		}

		public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity)
			{
				if (!IsValidDelete(_code))
				{
					return false;
				}
			}

			// Detail rows are removed by midx first, and their result is not checked. Only the
			// header delete decides the return value. This path does not touch stock or order
			// quantities.
			m_db.ExecuteDeleteN(TABLE_DET_NAME, CODE_FIELD, _code);
			if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
			{
				return false;
			}

			if(Program.G_AddonLotManage &&  m_BomMode == BomMode.IN)
			{
				MjLotStockTable.DBDeleteMain(m_db, GMod.ConvertToInt(_code));
			}

			return true;
		}

		/// <summary>
		/// Reverses a saved entry from its row values. Detail rows go first, then the header, then
		/// stock, the order quantity, the repair list and the lot stock row. All values are read
		/// before anything is deleted.
		/// </summary>
		public bool DeleteRow_New(DataRow _nRow, bool _isCheckedValidity = false)
		{
			int iMakeOrdMidx = -1;
			int iMakeOrdSeq = -1;

			int iPCode = (int)_nRow["pcode"];
			int iSCode = (int)_nRow["scode"];
			int iOCode = (int)_nRow["ocode"];

			double dTargetQty = (double)_nRow["qty"];
			double dBadQty = (double)_nRow["badqty"];
			double dRecyleQty = (double)_nRow["recyleqty"];
			double dRealQty = dTargetQty - dBadQty ;

			int iMidx = Int32.Parse(_nRow[CODE_FIELD].ToString());
			iMakeOrdMidx = Int32.Parse(_nRow["makeord_midx"].ToString());
			iMakeOrdSeq = Int32.Parse(_nRow["makeord_seq"].ToString());

			string sMesLotCode = string.Empty;
			string sMjLotCode = string.Empty;

			if (!_isCheckedValidity)
			{
				if (!IsValidDelete(_nRow[CODE_FIELD].ToString()))
				{
					return false;
				}
			}

			// Outside YEO mode, details are deleted one at a time through MakeListDetTable rather
			// than with a single bulk delete.
			if (m_BomMode != BomMode.YEO)
			{
				DeleteDetail(_nRow);
			}

			if (m_db.ExecuteDeleteN(TableName, KeyField, _nRow[CODE_FIELD].ToString()) <= 0)
			{
				return false;
			}

			// 재고 반영
			if (m_BomMode == BomMode.IN)
			{
				// IN mode removes what was added, qty minus badqty. Other modes put the full qty
				// back.
				StockCurrentTable.UpdateQty(m_db, iPCode, dRealQty * -1, iSCode, iOCode, false, false, -1, -1, -1);
			}
			else
			{
				StockCurrentTable.UpdateQty(m_db, iPCode, dTargetQty , iSCode, iOCode, false, false, -1, -1, -1);
			}

			// makeqty is lowered by the full qty in both modes. For example, qty 10 reduces
			// makeqty by 10.
			UpdateMakeOrdMqty(iMakeOrdMidx, iMakeOrdSeq, dTargetQty);

			RepairListTable.InsertList(m_db
								, (int)RepairListTable.CurListTypes.MAKE
								, iPCode
								, ((DateTime)_nRow["dealdate"]).ToString("yyyy-MM-dd")
								, false);


			// LotCode 재고 반영 : 완제품 등록인 경우
			if (Program.G_AddonLotManage && m_BomMode == BomMode.IN)
			{
				// The lot row is found through the row's mj_lot_midx.
				MjLotStockTable.DBDeleteMain(m_db, GMod.ConvertToInt(_nRow["mj_lot_midx"].ToString()));
			}
			return true;
		}

		/// <summary>
		/// 제조 내역 삭제
		/// </summary>
		/// <param name="_nRow"></param>
		public void DeleteDetail(DataRow _nRow)
		{
			string sSql = string.Empty;
			DataTable dtTable = null;

			// Each detail's seq is needed because MakeListDetTable deletes rows by midx and seq. A
			// null result ends the method without deleting anything.
			sSql = "SELECT a.midx, a.seq FROM makelist_d AS a WHERE a.midx = " + _nRow[CODE_FIELD].ToString();
			
			dtTable = m_db.GetDataTable(sSql, true, true);
			if (dtTable == null)
			{
				return;
			}

			if (dtTable.Rows.Count > 0)
			{
				MakeListDetTable makelistTable = new MakeListDetTable(m_db, m_BomMode);
				for (int i = 0; i < dtTable.Rows.Count; i++)
				{
					makelistTable.DeleteRow(dtTable.Rows[i][CODE_FIELD].ToString(), dtTable.Rows[i]["seq"].ToString(), false);
				}
			}
		}

		/// <summary>
		/// Writes only the price. It has no stock or order side effects, and its result is not
		/// checked.
		/// </summary>
		public void UpdatePrice(int _iMidx, double _dPrice)
		{
			string sSql = string.Empty;

			sSql = "UPDATE makelist_m AS a SET";
			sSql = sSql + " a.price = " + _dPrice.ToString();
			sSql = sSql + " WHERE";
			sSql = sSql + " a.midx = " + _iMidx.ToString();

			GVar.Db.ExecuteNonQuerySilent(sSql);
		}
		
		private void UpdateMakeOrdMqty(int _iMakeOrdMidx, int iMakeOrdSeq, double _dQty)
		{
			string sSql = string.Empty;

			sSql = "UPDATE makeord_d AS a SET";
			// The given quantity is subtracted, so a negative value raises makeqty. For example,
			// makeqty 3 with _dQty -2 becomes 5.
			sSql = sSql + " a.makeqty = a.makeqty - " + _dQty.ToString();
			sSql = sSql + " WHERE";
			sSql = sSql + " a.midx = " + _iMakeOrdMidx.ToString();
			sSql = sSql + " AND a.seq = " + iMakeOrdSeq.ToString();

			GVar.Db.ExecuteNonQuerySilent(sSql);
		}

		/// <summary>
		/// 입력 유효성 체크
		/// </summary>
		/// <param name="_saveMode"></param>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			if (!base.IsValidInput(_saveMode, _dtRow))
			{
				return false;
			}

			//수정인 경우 LOT별 재고를 체크
			if (_saveMode == SaveMode.EDIT)
			{
				if (Program.G_AddonLotManage && m_BomMode == BomMode.IN)
				{
					// A positive sold quantity reverts the row to its Original values with
					// RejectChanges before refusing, so the caller's unsaved edits are discarded.
					if (GetLotcode_OutQty(GMod.ConvertToInt(_dtRow[CODE_FIELD])) > 0)
					{
						_dtRow.RejectChanges();
						return false;
					}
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

			//lot table 에서 참조된  재고가 있으면 삭제 불가
			if (Program.G_AddonLotManage && m_BomMode == BomMode.IN)
			{
				// Deletion is refused once any of the entry's lot stock has been sold.
				if (GetLotcode_OutQty(GMod.ConvertToInt(_code)) > 0)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 신규 row를 얻어온다. (기본 키 채움)
		/// </summary>
		/// <param name="_dtTable"></param>
		/// <returns></returns>
		public override DataRow GetNewRow(DataTable _dtTable)
		{
			return base.GetNewRow(_dtTable);
		}

		public DataRow GetNewRow_Each(DataTable _dtTable)
		{
			DataRow nRow;

			nRow = _dtTable.NewRow();
			// Only these types are zeroed and string columns are emptied. Other column types, such
			// as DateTime, keep their default.
			Type[] typeNum = {typeof (long), typeof(int), typeof(short), typeof(sbyte), typeof(bool), typeof(double), typeof(byte)}; //byte는 tinyint
			var typeStr = typeof(string);

			foreach (DataColumn column in _dtTable.Columns)
			{
				if (typeNum.Contains(column.DataType))
				{
					nRow[column.ColumnName] = 0;
				}
				else if (column.DataType == typeStr)
				{
					nRow[column.ColumnName] = string.Empty;
				}
			}

			// The row is added to the table here, so it is already in the Added state when it is
			// returned.
			_dtTable.Rows.Add(nRow);

			return nRow;
		}

		public int GetLotcode_OutQty(int _iMidx)
		{

			string sSql = string.Empty;

			// Sums the sale quantities of lot stock rows linked to this midx. Callers treat any
			// positive result as part of the entry's lot stock having been sold.
			sSql = " SELECT SUM(c.qty) AS out_qty";
			sSql = sSql + " FROM makelist_m AS a";
			sSql = sSql + " INNER JOIN mj_lot_stock AS b ON a.midx=b.link_key_mast";
			sSql = sSql + " INNER JOIN sale_d_mj_lot AS c ON b.midx=c.mj_lot_midx";
			sSql = sSql + " WHERE b.in_type=5";
			sSql = sSql + " AND a.midx =" + _iMidx.ToString();



			return GMod.ConvertToInt( m_db.ExecuteScalar(sSql, true));
		}

		#endregion
	}
}
