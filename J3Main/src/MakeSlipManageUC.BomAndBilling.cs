/*
 * Builds and maintains the material and expense detail rows of a production slip, and creates
 * outsourced processing-cost purchase slips from selected production rows. Detail rows are added
 * under the focused master row of dataGrid1 and deleted from dataGrid2, and the final list row is
 * always kept. InsertMakeDetail expands the current master's BOM into makelist_d with one batched
 * INSERT, adjusts stock_current, optionally passes the slip's rows to lot and expiration outflow,
 * then refreshes master prices. The billing path validates the selection, creates one buy master
 * and one detail line per eligible row, and writes the new keys back to makelist_m. The methods
 * share m_dtRowMst, m_dtTableDet, m_dbDet and sColPrice.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using MjLib;
using System.Windows.Media.Animation;
using J3Main.DbObject;
using System.Data;
using MjWpfForms;
using System.Linq;
using System.Text;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting.BarCode;

namespace J3Main
{
	public partial class MakeSlipManageUC : MdiChildCommon
	{
		#region [ Detail List Event ]

		/// <summary>
		/// With no _nRow, the source is the focused row of dataGrid1, and null is returned when
		/// nothing is focused. The new row comes from m_dbDet.GetNewRow at _insertPos (default -1).
		/// It copies midx, office and warehouse from the source, starts with qty 0 and unitqty 1,
		/// and clears the unit and pack fields.
		/// </summary>
		private DataRow AddNewRow_Det(int _insertPos = -1, DataRow _nRow = null)
		{
			DataRow dRow = null;
			if (_nRow == null)
			{
				int rowhandle = this.dataGrid1.View.FocusedRowHandle;
				if (rowhandle < 0) {
					return null;
				}
				dRow = (DataRow)((DataRowView)(this.dataGrid1.GetRow(rowhandle))).Row;
			} else {
				dRow = _nRow;
			}
			
			// ocode is read as text and converted, and the office name is then looked up by that
			// number.
			int _iOcode = GMod.ConvertToInt(dRow["ocode"].ToString());
			string _sOfficeName = GetOfficeName(_iOcode);
			DataRow newRow = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);

			newRow["midx"] = GMod.ConvertToInt(dRow["midx"].ToString());
			newRow["unit"] = DBNull.Value;
			newRow["packqty"] = DBNull.Value;
			newRow["bowlpackqty"] = DBNull.Value;
			newRow["qty"] = 0;
			newRow["unitqty"] = 1;
			newRow["ocode"] = _iOcode;
			newRow["oname"] = _sOfficeName;
			newRow["scode"] = dRow["scode"];
			newRow["sname"] = dRow["sname"];
			newRow["data_creator"] = GVar.LoginUser.UserCode;
			newRow["data_updater"] = GVar.LoginUser.UserCode;

			if (m_dtTableDet.Rows.Count <= 1)
			{
				newRow["ocode"] = _iOcode;
				newRow["oname"] = _sOfficeName;

				newRow["scode"] = dRow["scode"];
				newRow["sname"] = dRow["sname"];
			}

			// 20241219 소비기한, 로트번호 관련 사용 여부 표시
			if (GVar.ConfigDB.AddonExpriation)
			{
				// The fixed label is written only when the expiration add-on is on; otherwise the
				// column keeps its default.
				newRow["expriation_date"] = "등록/보기";
			}

			if (GVar.ConfigDB.AddonLotManage)
			{
				newRow["lot_code"] = "등록/보기";
			}
			

			return newRow;
		}

		/// <summary>
		/// Runs one scalar query on offices by code and returns whatever ExecuteScalar yields for
		/// it.
		/// </summary>
		private string GetOfficeName(int _iOcode)
		{
			string sSQL = string.Empty;
			string sRet = string.Empty;

			sSQL = "SELECT a.comp_name FROM offices AS a";
			sSQL += " WHERE a.code = " + _iOcode.ToString();
			sRet = GVar.Db.ExecuteScalar(sSQL);

			return sRet;
		}

		/// <summary>
		/// Needs at least one detail row. m_dbDet picks a valid list index from dataGrid2's focused
		/// row, and a negative index cancels the insert. AddNewRow_Det is called without _nRow, so
		/// its source is dataGrid1's focused master row.
		/// </summary>
		private void btnRowInserdt_Det_Click(object sender, RoutedEventArgs e)
		{
			if (m_dtTableDet == null) { return; }
			if (m_dtTableDet.Rows.Count == 0) { return; }
			int iInsertPos = m_dbDet.GetListIndexValidInsertRow(m_dtTableDet, this.dataGrid2, this.tableView2.FocusedRowHandle);

			if (iInsertPos < 0) { return; }
			DataRow newRow = AddNewRow_Det(iInsertPos);
			
			// Focus moves to the new row and an editor is opened if none is active, so the user
			// can type into it straight away.
			this.tableView2.FocusedRowHandle = this.dataGrid2.GetRowHandleByListIndex(iInsertPos);

			if (this.tableView2.ActiveEditor == null)
			{
				this.tableView2.ShowEditor();
			}
		}

	

		/// <summary>
		/// DEL authority is checked before anything else. Master prices are refreshed and the
		/// message shown for 1000 ms only when at least one row was removed.
		/// </summary>
		private void btnDel_Det_Click(object sender, RoutedEventArgs e)
		{
			if (!GVar.Auth.CheckAuth(m_cfgForm.GetID(), AuthorityType.DEL)) { return; }

			if (m_dtTableDet == null) { return; }
			if (m_dtTableDet.Rows.Count == 0) { return; }
			if (DeleteDetail_Det(false) > 0)
			{
				MstPriceRenew();
				FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
			}
		}


		/// <summary>
		/// 해당 줄을 삭제한다
		/// </summary>
		private int DeleteDetail_Det(bool _isAllDelete)
		{
			// A table with one row or none returns 0 at once, because the last list row is never
			// deleted. With nothing selected, the focused row is selected and hasSelected is set,
			// so every cancel path can undo that selection. Example: 5 rows, rows 2 and 5
			// selected; row 5 is unselected, the prompt shows a count of 1, and 1 is returned.
			if (m_dtTableDet.Rows.Count <= 1) { return 0; }
			bool hasSelected = false;

			if (!_isAllDelete) {
				if(this.dataGrid2.SelectedItems.Count == 0)
				{
					this.dataGrid2.SelectItem(this.tableView2.FocusedRowHandle);
					hasSelected = true;
				}
			}
			else
			{
				this.dataGrid2.SelectAll();
				hasSelected = true;
			}
			// Handle of the final list row. It is excluded from every delete, including
			// delete-all.
			int lastHandle = this.dataGrid2.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);


			// The last-row check only runs for a single selection. A larger selection that
			// includes the last row just loses it at the UnselectItem call below.
			if (this.dataGrid2.SelectedItems.Count == 1)
			{
				if (this.dataGrid2.GetSelectedRowHandles()[0] == lastHandle)
				{
					MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
					if (hasSelected)
					{
						this.dataGrid2.UnselectAll();
					}
					return 0;
				}

				// A negative KeyField2 value takes a shortcut: the row is removed from the local
				// table only, with no prompt and no m_dbDet.DeleteRow, and 0 is returned, so the
				// caller does not refresh prices.
				int _iDelMidx = (int)(((DataRowView)dataGrid2.SelectedItems[0])[m_dbDet.KeyField2]);
				if (_iDelMidx < 0) { GVar.Db.DataRowDelete(m_dtTableDet, _iDelMidx); return 0; }
			}
			this.dataGrid2.UnselectItem(lastHandle);


			string messageTitle;
			string message;

			if (!_isAllDelete) {
				messageTitle = Properties.Resources.Str02600;
				// The count in the prompt is taken after the last row has been unselected.
				message = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, this.dataGrid2.SelectedItems.Count);
			}
			else
			{
				messageTitle = Properties.Resources.Str00003;
				message = string.Format(@"{0}", Properties.Resources.MSG_DEL_ALL_YN);
			}

			if (MsgBox.ShowYesNo(message, messageTitle, false) == MessageBoxResult.No)
			{
				if (hasSelected)
				{
					this.dataGrid2.UnselectAll();
				}
				return 0;
			}

			// Both keys are copied out first, so the delete loop does not walk SelectedItems while
			// rows are removed from the bound table.
			string[] sKey = new string[this.dataGrid2.SelectedItems.Count];
			string[] saveKey = new string[this.dataGrid2.SelectedItems.Count];

			int i = 0;
			foreach (DataRowView v in this.dataGrid2.SelectedItems)
			{
				sKey[i] = v[m_dbDet.KeyField].ToString();
				saveKey[i] = v[m_dbDet.KeyField2].ToString();
				i = i + 1;
			}

			int nCount = 0;

			// Rows are deleted in database-then-local order. The first database failure stops the
			// loop and returns the number removed so far, and earlier deletions stay.
			for (int j = 0; j < sKey.Length; j++)
			{
				if (!m_dbDet.DeleteRow(sKey[j], saveKey[j]))
				{
					return nCount;
				}
				nCount++;
				GVar.Db.DataRowDelete(m_dtTableDet, saveKey[j]);
				
			}
			return nCount;
		}

        /// <summary>
        /// BOM 검색
        /// </summary>
        private void InsertMakeDetail(bool bWaitView = true)
        {
            // Reads product, quantity, midx, bomtype and bomtype_seq from m_dtRowMst, then returns
            // early if there is no current master. int.Parse and double.Parse throw if any of
            // these fields is empty.
            string sSQL = string.Empty;
            string sPcode = string.Empty;

            int iBomType = 0;
            int iBomTypeSeq = 0;
            double dQty = 0;
            int iMidx = -1;

            WaitDialog w1 = null;
            DataTable dtRet = null;

            if (m_dtRowMst != null)
            {
                sPcode = m_dtRowMst["pcode"].ToString();
                dQty = double.Parse(m_dtRowMst["qty"].ToString());
                iMidx = int.Parse(m_dtRowMst["midx"].ToString());
                iBomType = int.Parse(m_dtRowMst["bomtype"].ToString());
                iBomTypeSeq = int.Parse(m_dtRowMst["bomtype_seq"].ToString());
            }
            else
            {
                return;
            }

            // Selects the master product's components for its bomtype and seq. Components with no
            // product_d row for the office, no product_type row, or a hidden flag are dropped by
            // the inner joins and filters. stock_pcode is non-zero when a stock_current row exists
            // for the office and warehouse; with stock sharing, MAX and GROUP BY fold several
            // stock rows into one.
            sSQL = "SELECT";
            sSQL += " a.pscode AS pcode, a.qty,";

            sSQL += " p.code1 AS pcode1,";
            sSQL += " p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty,";
            sSQL += " p.unit, p.name AS pname, p.norm AS pnorm, '' as remarks, p.ptype";
            sSQL += " , p.set_yn ";
            if (GVar.ConfigDB.OptUseStockShare)
            {
                sSQL += " , ifnull(max(s.pcode), 0) AS stock_pcode ";
            }
            else
            {
                sSQL += " , ifnull(s.pcode, 0) AS stock_pcode ";
            }
            // Half-products take their cost from subquery z, which sums component buy price times
            // qty over their own BOM at the lowest bomtype and seq. Example: components costing
            // 100 (qty 2) and 50 (qty 1) give 250. Other products use product_d.buyprice.
            sSQL += " , case when ifnull(t.halfprod_yn, 0) = 1 then ifnull(z.buyprice, 0) else ifnull(d.buyprice, 0) end as buyprice";
            sSQL += " , a.scode";
            sSQL += " FROM bomlist AS a";
            sSQL += " INNER JOIN product_m AS p ON a.pscode = p.code";
            sSQL += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + int.Parse(m_dtRowMst["ocode"].ToString());
            sSQL += string.Format(" LEFT JOIN stock_current AS s ON a.pscode = s.pcode AND s.ocode = {0} AND s.scode = {1} ", m_dtRowMst["ocode"], m_dtRowMst["scode"]);
            sSQL += " LEFT JOIN(SELECT b.pcode, sum(d.buyprice * b.qty) AS buyprice";
            sSQL += " FROM bomlist AS a";
            sSQL += " INNER JOIN bomlist AS b ON a.pscode = b.pcode";
            sSQL += " INNER JOIN product_m AS m ON b.pscode = m.code";
            sSQL += " INNER JOIN product_d AS d ON b.pscode = d.pcode";
            sSQL += " WHERE a.pcode =" + sPcode;
            sSQL += " AND d.ocode =" + int.Parse(m_dtRowMst["ocode"].ToString());
            sSQL += " AND a.bomtype = " + iBomType.ToString() + " AND a.seq = " + iBomTypeSeq.ToString();
            sSQL += " AND b.bomtype = (SELECT MIN(x.bomtype) FROM bomlist AS x WHERE x.pcode = b.pcode)";
            sSQL += " AND b.seq = (SELECT MIN(y.seq) FROM bomlist AS y WHERE y.pcode = b.pcode AND y.bomtype = b.bomtype)";
            sSQL += " GROUP BY a.pcode, b.pcode";
			sSQL += " ) AS z ON a.pscode = z.pcode";
            sSQL += " INNER JOIN product_type AS t ON p.prod_type = t.code ";
			sSQL += " WHERE";
            sSQL += " a.bomtype = " + iBomType.ToString();
            sSQL += " AND a.seq = " + iBomTypeSeq.ToString();
            sSQL += " AND a.pcode = " + sPcode;
            sSQL += " AND p.hidden = 0";
            if (GVar.ConfigDB.OptUseStockShare)
            {
                sSQL += " GROUP BY a.pscode, a.qty, p.code1, p.code2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, p.name, p.norm, d.buyprice, p.ptype , p.set_yn ";
            }
            sSQL += " ORDER BY a.pscode ASC";
            dtRet = GVar.Db.GetDataTable(sSQL);

            // With no components, the method returns before the wait dialog is opened.
            if (dtRet == null) { return; }
            if (dtRet.Rows.Count == 0) { return; }
            if (bWaitView) { w1 = new WaitDialog(Owner, Properties.Resources.Str08346); }

            string sScodeString = string.Empty;
            string[] sTempString = { "", "", "" };
            string[] strQuery = { "", "", "" };
            // Each component yields three fragments: an INSERT tuple, a CASE branch for existing
            // stock, and an INSERT tuple for new stock. They are concatenated per slot.
            // sScodeString collects the component pcodes, each followed by a comma.
            for (int i = 0; i < dtRet.Rows.Count; i++)
            {
                DataRow dtRow = dtRet.Rows[i];
                sTempString = InsertMakeDetail_Det(iMidx, dQty, dtRow, i);

                strQuery[0] += sTempString[0];
                strQuery[1] += sTempString[1];
                strQuery[2] += sTempString[2];
                sScodeString = sScodeString + dtRow["pcode"].ToString() + ",";
            }

            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            // The column list must match the tuple order built in InsertMakeDetail_Det. The
            // trailing comma of the last tuple is cut by shortening the builder by one.
            strSQL.Append("INSERT INTO ").Append("makelist_d").Append("(midx, seq, pcode, ocode, scode, unitqty, qty, badqty, recyleqty, price, data_created, data_creator, data_updater) VALUES ");
            strSQL.Append(strQuery[0]);
            strSQL.Length = strSQL.Length - 1;
            // If the detail insert affects no rows, the dialog is closed and no stock, lot or
            // price step runs.
            if (GVar.Db.ExecuteNonQuerySilent(strSQL.ToString()) <= 0)
            {
                if (w1 != null) w1.Close();
                return;
            }

            // Existing stock rows are changed in one UPDATE. Unmatched rows keep qty through ELSE,
            // and WHERE limits the statement to the component pcodes.
            if (strQuery[1].Length > 0)
            {
                System.Text.StringBuilder strSQL2 = new System.Text.StringBuilder();
                strSQL2.Append(string.Format("UPDATE {0} SET qty = CASE", "stock_current"));
                strSQL2.Append(strQuery[1]);
                strSQL2.Append(" ELSE qty END");
                strSQL2.Append(" WHERE pcode IN (" + sScodeString.TrimEnd(',') + ")");
                GVar.Db.ExecuteNonQuerySilent(strSQL2.ToString());
            }

            if (strQuery[2].Length > 0)
            {
                System.Text.StringBuilder strSQL3 = new System.Text.StringBuilder();
                // Components with no stock row get new stock_current rows in one multi-row INSERT.
                strSQL3.Append("INSERT INTO ").Append("stock_current").Append("(pcode, ocode, scode, qty) VALUES ");
                strSQL3.Append(strQuery[2]);
                strSQL3.Length = strSQL3.Length - 1;
                GVar.Db.ExecuteNonQuerySilent(strSQL3.ToString());
            }


            // 로트번호 자동출고여부체크
            if (GVar.ConfigDB.AddonLotManage && GVar.ConfigDB.GetValue("로트번호_자동출고", "0").ToString() == "1")
            {
                // Rows are read back from makelist_d by midx, so every detail row of the slip, not
                // only the ones just inserted, goes to InsertProduct_Lotcode. This runs only when
                // the config value is "1".
                sSQL = "SELECT a.* FROM makelist_d AS a WHERE a.midx = " + iMidx.ToString();
                DataTable dtDT = GVar.Db.GetDataTable(sSQL);
                if (dtDT != null && dtDT.Rows.Count > 0)
                {
                    foreach (DataRow item in dtDT.Rows)
                    {
                        m_dbDet.InsertProduct_Lotcode(GVar.Db, item);
                    }
                }
                if (dtDT != null) { dtDT.Dispose(); }
            }

            // 자동출고여부체크
            if (GVar.ConfigDB.AddonExpriation && GVar.ConfigDB.GetValue("소비기한_자동출고", "0").ToString() == "1")
            {
                // Same read-back as the lot step, but here each row goes to
                // InsertProduct_Expriation.
                sSQL = "SELECT a.* FROM makelist_d AS a WHERE a.midx = " + iMidx.ToString();
                DataTable dtDT = GVar.Db.GetDataTable(sSQL);

                if (dtDT != null)
                {
                    foreach (DataRow ndtRow in dtDT.Rows)
                    {
                        m_dbDet.InsertProduct_Expriation(GVar.Db, ndtRow);
                    }
                    dtDT.Dispose();
                }
            }



            // The master price is recomputed in the database with sColPrice, and then the screen
            // totals are refreshed.
            m_dbDet.UpdateMastPrice(iMidx, sColPrice);
            MstPriceRenew();

            if (sScodeString != string.Empty)
            {
                // Splitting on the trailing comma leaves an empty last entry. Only entries that
                // convert to a positive number are sent to RepairListTable with type 4 and the
                // master deal date as yyyy-MM-dd. The cast expects dealdate to hold a DateTime.
                String[] sPcodes = sScodeString.Split(',');
                for (int i = 0; i < sPcodes.Length; i++)
                {
                    if (GMod.ConvertToInt(sPcodes[i]) > 0)
                    {
                        RepairListTable.InsertList(GVar.Db, 4, GMod.ConvertToInt(sPcodes[i]), ((DateTime)m_dtRowMst["dealdate"]).ToString("yyyy-MM-dd"));
                    }
                }
            }
            if (w1 != null) w1.Close();
        }

        /// <summary>
        /// 자재,경비 내역을 검색등록처리한다.
        /// </summary>
        private string[] InsertMakeDetail_Det( int _iMidx, double _qty, DataRow _nRow, int _i )
        {
			// Returns the three SQL fragments for one component. All three stay empty when
			// validation fails or seq is not positive, so that component adds nothing to the
			// batch. Quantity is master qty times BOM qty: 10 × 2.5 gives 25.
			string[] sResult = { "", "", "" };

            double dQty = 0;
            double dCost = 0;

            dQty = _qty * double.Parse(_nRow["qty"].ToString());
            // The cost comes from the loaded BOM table. A result of exactly 0 falls back to the
            // buyprice column from the component query.
            dCost = BomListTable.GetCost_NEW(m_dtTableBom, _nRow["pcode"].ToString(), int.Parse(_nRow["ptype"].ToString()));

            if (dCost == 0)
            {
                dCost = (double)_nRow["buyprice"];
            }

            // A separate MakeListDetTable in JEONG mode is used only to build and check this row
            // and its stock fragment, not m_dbDet.
            MakeListDetTable dbDet = new MakeListDetTable(GVar.Db, BomMode.JEONG);
            DataTable dtTable = dbDet.GetEmptyDataTable();
            DataRow ndtRow = dbDet.GetNewRow(dtTable);
            ndtRow["midx"] = _iMidx;
            ndtRow["pcode"] = _nRow["pcode"];
            ndtRow["ocode"] = m_dtRowMst["ocode"];

            // A PC-level setting chooses the outgoing warehouse: the component's own BOM
            // warehouse, or the master's warehouse by default.
            if (Convert.ToBoolean(GVar.ConfigPC.GetValue("생산등록_BOM내역창고로출고처리", "False")))
            {
                ndtRow["scode"] = _nRow["scode"];
            }
            else
            {
                ndtRow["scode"] = m_dtRowMst["scode"];
            }

            ndtRow["unitqty"] = _nRow["qty"];
            ndtRow["qty"] = dQty;
            ndtRow["price"] = dCost;
            ndtRow["data_creator"] = GVar.LoginUser.UserCode;
            ndtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (!dbDet.IsValidInput(SaveMode.ADDNEW, ndtRow)) { return sResult; }

            bool bMid = dbDet._IsMidInsertedRow(ndtRow);

            // seq is the zero-based row index plus one, so the first component gets seq 1.
            int nSeq = 1 + _i;
            if (nSeq <= 0) { return sResult; }

            if (bMid) { dbDet._InsertMidRow(nSeq, ndtRow); }

            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            // The values are appended in the same order as the INSERT column list. badqty and
            // recyleqty take whatever the new row holds by default. Each tuple ends with a comma,
            // and the caller trims the last one.
            strSQL.Append("(").Append(ndtRow["midx"]).Append(", ").Append(nSeq).Append(", ").Append(ndtRow["pcode"]).Append(", ").Append(ndtRow["ocode"]).Append(", ").Append(ndtRow["scode"]).Append(", ").Append(ndtRow["unitqty"]).Append(", ").Append(ndtRow["qty"]).Append(", ").Append(ndtRow["badqty"]).Append(", ").Append(ndtRow["recyleqty"]).Append(", ").Append(ndtRow["price"]).Append(", NOW(), ").Append(ndtRow["data_creator"]).Append(", ").Append(ndtRow["data_updater"]).Append("),");
			sResult[0] = strSQL.ToString();

			// A component that already has a stock row gets an update fragment in slot 1.
			// Otherwise an insert fragment goes in slot 2. set_yn = 1 is passed as the set flag.
			if (GMod.ConvertToInt(_nRow["stock_pcode"]) > 0)
            {
                sResult[1] = dbDet._Stock_Update(ndtRow, true, GMod.ConvertToInt(_nRow["set_yn"]) == 1, sColPrice, true);
            }
            else
            {
                sResult[2] = dbDet._Stock_Update(ndtRow, false, GMod.ConvertToInt(_nRow["set_yn"]) == 1, sColPrice, true);
            }


            return sResult;
		}

		#endregion

		/// <summary>
		/// 양품,불량,재활용수량을 지정한다
		/// </summary>
		private void ChangeRawQty(double _dQty, double _dBadqty, double _dRecyleqty)
		{
			// Scales every detail row's good, bad and recycle quantities by its unitqty and sets
			// total to qty × price. Example: unitqty 2 with 10/1/0 gives 20/2/0. Rows in Added
			// state are skipped. The first failed save shows a message and stops, and rows already
			// saved stay changed.
			if (m_dtTableDet == null) { return; }
			if (m_dtTableDet.Rows.Count == 0) { return; }

			WaitDialog w1 = new WaitDialog(Owner, Properties.Resources.Str08347);

			for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
			{
				DataRow nRow = m_dtTableDet.Rows[i];
				if (nRow.RowState != DataRowState.Added)
				{
					nRow["qty"] = _dQty * (double)nRow["unitqty"];
					nRow["badqty"] = _dBadqty * (double)nRow["unitqty"];
					nRow["recyleqty"] = _dRecyleqty * (double)nRow["unitqty"];
					nRow["total"] = GMod.ConvertToDouble(nRow["qty"]) * GMod.ConvertToDouble(nRow["price"]);
					if (!UpdateDetail_Det(nRow, "qty", i))
					{
						MessageBox.Show(Properties.Resources.Str08242, Properties.Resources.Str01055);
						break;
					}
				}
			}

			w1.Close();
		}

		/// <summary>
		///  가공비 계산서 ( 매입입력)을 만든다.
		/// </summary>
		private void btnMakeBill_Click(object sender, RoutedEventArgs e)
		{
			// Only selected rows with maketype 1, a non-empty ord_ccode, both buy keys 0 and a
			// non-zero pccost are billed. The progress bar still advances for every selected row,
			// and the final message counts only slips actually created.
			int nMakeBillCnt = 0;

			if (!MakeBillIsValid()) { return; }
			if (MessageBox.Show(Properties.Resources.Str08348, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) { return; }

			ProgressDialog progress = new ProgressDialog();
			progress.Show(Owner, Properties.Resources.Str08349, this.dataGrid1.SelectedItems.Count);

			foreach (DataRowView vRow in dataGrid1.SelectedItems)
			{
				if (int.Parse(vRow["maketype"].ToString()) == 1
						&& vRow["ord_ccode"].ToString() != ""
						&& int.Parse(vRow["buy_midx"].ToString()) == 0
						&& int.Parse(vRow["buy_seq"].ToString()) == 0
						&& (double)vRow["pccost"] != 0)
				{
					if (MakeBill_Mast(vRow.Row)) { nMakeBillCnt++; }
				}

				if (progress != null) progress.Increase();
			}

			if (progress != null) progress.Close();

			FloatMsg.Show("[" + nMakeBillCnt.ToString() + "]건이 처리되었습니다.", this, false, 1000);
		}

		/// <summary>
		/// Reloads the production row with its product and customer. If the customer join finds
		/// nothing, no slip is made. The buy master is created first; if its single detail line
		/// fails, the master is deleted again.
		/// </summary>
		private bool MakeBill_Mast(DataRow _nRow)
		{
			string sSQL = string.Empty;
			DataTable dtRet = null;

			sSQL = "SELECT";
			sSQL += " a.dealdate, a.ocode, a.scode,";
			sSQL += " a.ord_ccode, a.pcode, a.qty_box, a.qty_bowl, a.qty_ea, a.qty,";
			sSQL += " a.price, a.pcucost, a.pccost,";
			sSQL += " m.name AS pname, m.norm AS pnorm, m.tax_yn, c.vattype, c.buy_price_no AS price_no";
			sSQL += " FROM makelist_m AS a";
			sSQL += " INNER JOIN product_m AS m ON a.pcode = m.code";
			sSQL += " INNER JOIN customers AS c ON a.ord_ccode = c.code";
			sSQL += " WHERE";
			sSQL += " a.midx = " + _nRow["midx"].ToString();
			dtRet = GVar.Db.GetDataTable(sSQL);

			if (dtRet == null) { return false; }
			if (dtRet.Rows.Count == 0) { return false; }

			int _Mast_Midx = -1;
			SaleMstTable oMst = new SaleMstTable(GVar.Db, BizMode.BUY);
			SaleDetTable oDet = new SaleDetTable(GVar.Db, BizMode.BUY);

			DataTable dtTable = GVar.Db.GetEmptyDataTable(oMst.TableName);
			DataRow dRow = oMst.GetNewRow(dtTable);

			_Mast_Midx = MakeBill_Det_Mst(oMst, dRow, dtRet.Rows[0]);
			
			if (_Mast_Midx == -1) { return false; }
			int _Dst_Seq = 1;
			if (!MakeBill_Det_Dst(_Dst_Seq, _Mast_Midx, dRow, oDet, dtRet.Rows[0]))
			{
				oMst.DeleteRow(_Mast_Midx.ToString(), true);
				return false;
			}
			// Detail seq is fixed at 1, and that value is stored as buy_seq.
			UpdateMakeBuyKey(_nRow, _Mast_Midx, _Dst_Seq);

			// AcceptChanges keeps the local status change from showing as a pending edit.
			_nRow["buyyn"] = "처리";
			_nRow.AcceptChanges();

			return true;
		}


		private int MakeBill_Det_Mst(SaleMstTable _dbMst, DataRow _ToRow, DataRow _FromRow)
		{
			// Fills the buy header from the production row, with the ordering customer as ccode.
			// It returns -1 after showing the validator's message, or a default one. Otherwise it
			// returns the midx read from _ToRow after InsertRow, so the cast expects midx to be
			// set by then.
			_ToRow["dealdate"] = _FromRow["dealdate"];
			_ToRow["ccode"] = _FromRow["ord_ccode"];
			_ToRow["ocode"] = _FromRow["ocode"];

			_ToRow["input_type"] = DataInputPath.BASIC_COPY;
			_ToRow["remarks"] = "외주가공비";

			
			_ToRow["data_creator"] = GVar.LoginUser.UserCode;
			_ToRow["data_updater"] = GVar.LoginUser.UserCode;
			_ToRow.AcceptChanges();

			if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _ToRow))
			{
				if (_dbMst.LastInvalidErrMessage != string.Empty){ MessageBox.Show(_dbMst.LastInvalidErrMessage); }
				else { MessageBox.Show(Properties.Resources.Str03985); }
				return -1;
			}

			if (!_dbMst.InsertRow(_ToRow, true)) { return -1; }

			return (int)_ToRow["midx"];
		}

		/// <summary>
		/// Builds the single detail line of the buy slip. Total is qty × pcucost: 100 × 50 gives
		/// 5000. ADD_TAX and INCLUDE map to normal tax, ZERO_TAX to zero tax, and NO_TAX or any
		/// other value to tax-free.
		/// </summary>
		private bool MakeBill_Det_Dst(int _saleSeq, int _mastIndex, DataRow _dtRowMst, SaleDetTable _dbDet, DataRow _FromRow)
		{
			DataTable dt = GVar.Db.GetEmptyDataTable(_dbDet.TableName);
			DataRow newRow = _dbDet.GetNewRow(dt);

			double dTotAmt, dSupAmt, dVat, dPrice;

			double dPceQty = (double)_FromRow["qty"];
			double dBoxQty = (double)_FromRow["qty_box"];
			double dBowlQty = (double)_FromRow["qty_bowl"];
			double dEaQty = (double)_FromRow["qty_ea"];
			dPrice = (double)_FromRow["pcucost"];
			dTotAmt = dPceQty * dPrice;

			TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(_FromRow["vattype"]);
			TaxType tType = TaxType.FREE_TAX;
			if (vatType == TaxCalculateType.ADD_TAX)
			{
				tType = TaxType.NORMAL_TAX;
			}
			else if (vatType == TaxCalculateType.INCLUDE)
			{
				tType = TaxType.NORMAL_TAX;
			}
			else if (vatType == TaxCalculateType.NO_TAX)
			{
				tType = TaxType.FREE_TAX;
			}
			else if (vatType == TaxCalculateType.ZERO_TAX)
			{
				tType = TaxType.ZERO_TAX;
			}

			// Splits the total into unit price, supply amount and VAT for the chosen tax types.
			// This overwrites dPrice, while tot_amt keeps the original total.
			FnPrice.GetPriceAmtVatByTotal(dTotAmt, dPceQty, tType, vatType, out dPrice, out dSupAmt, out dVat);

			// midx comes from the buy master row already inserted by MakeBill_Det_Mst.
			newRow["midx"] = _dtRowMst["midx"];
			newRow["seq"] = _saleSeq;
			newRow["pcode"] = 1;
			newRow["pname"] = "가공비";

			// The description is the product name, plus a space and the norm when the norm is not
			// empty.
			string sPnorm = _FromRow["pname"].ToString();
			if (_FromRow["pnorm"].ToString() != "")
			{
				sPnorm += " " + _FromRow["pnorm"].ToString();
			}
			newRow["pnorm"] = sPnorm;

			newRow["qty"] = dPceQty;
			newRow["price"] = dPrice;
			newRow["sup_amt"] = dSupAmt;
			newRow["vat"] = dVat;
			newRow["dc"] = 0;
			newRow["tot_amt"] = dTotAmt;
			newRow["tax_type"] = (int)tType;
			newRow["box_qty"] = 0;
			newRow["bowl_qty"] = 0;
			newRow["pce_qty"] = dPceQty;
			newRow["remarks"] = "외주가공비";
			newRow["scode"] = _FromRow["scode"];
			
			newRow["input_type"] = DataInputPath.ORDER_EXPORT;
			newRow["data_creator"] = GVar.LoginUser.UserCode;
			newRow["data_updater"] = GVar.LoginUser.UserCode;
			newRow.AcceptChanges();

			if (!_dbDet.IsValidInput(SaveMode.ADDNEW, newRow)) { return false; }
			if (!((TableBase)_dbDet).InsertRow(newRow, _dtRowMst)) { return false; }

			return true;
		}

		/// <summary>
		/// Requires a loaded, non-empty master table, a selection, and at least one selected row
		/// with maketype 1 and no buy keys. The stricter customer and cost checks happen later in
		/// the click handler.
		/// </summary>
		private bool MakeBillIsValid()
		{
			int nBuyMakeCnt = 0;
			if (this.m_dtTableMst == null)
			{
				MessageBox.Show(Properties.Resources.Str08350, Properties.Resources.Str01055);
				return false;
			}

			if (this.m_dtTableMst.Rows.Count == 0)
			{
				MessageBox.Show(Properties.Resources.Str08350, Properties.Resources.Str01055);
				return false;
			}

			if (dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show(Properties.Resources.Str08351, Properties.Resources.Str01055);
				return false;
			}

			foreach (DataRowView vRow in dataGrid1.SelectedItems)
			{
				if (int.Parse(vRow["maketype"].ToString()) == 1 && int.Parse(vRow["buy_midx"].ToString()) == 0 && int.Parse(vRow["buy_seq"].ToString()) == 0)
				{
					nBuyMakeCnt++;
				}
			}

			if (nBuyMakeCnt == 0)
			{
				MessageBox.Show(Properties.Resources.Str08352, Properties.Resources.Str01055);
				return false;
			}

			return true;
		}


		/// <summary>
		/// The local row gets the buy keys, and is accepted, only when the UPDATE changes at least
		/// one row.
		/// </summary>
		private void UpdateMakeBuyKey(DataRow _nRow, int _ibuy_midx, int _ibuy_seq)
		{
			string sSQL = string.Empty;
			sSQL = "UPDATE makelist_m SET";
			sSQL += " buy_midx = " + _ibuy_midx.ToString();
			sSQL += " ,buy_seq = " + _ibuy_seq.ToString();
			sSQL += " WHERE";
			sSQL += " midx = " + _nRow["midx"].ToString();
			if (GVar.Db.ExecuteNonQuerySilent(sSQL) > 0)
			{
				_nRow["buy_midx"] = _ibuy_midx;
				_nRow["buy_seq"] = _ibuy_seq;
				_nRow.AcceptChanges();
			}
		}

		/// <summary>
		/// 시리얼 확인창 표시
		/// </summary>
		private bool ShowSerialReport(SerialType serialType, out int _iReturnType, out string _sDelKeys, out double _dPlusReturnQty, int _iSlipMidx = 0, int _ISlipSeq = 0, int _iVewType = 0, double _dQnt = 0)
		{
			// The out values get defaults first, so cancel paths return zeros. Dialog results are
			// copied only when ShowDialog returns true.
			_iReturnType = 0;
			_sDelKeys = String.Empty;
			_dPlusReturnQty = 0;

			bool bRet = false;
			SerialConfirmDialog serialConfirmDialog = new SerialConfirmDialog(serialType, _iSlipMidx, _ISlipSeq, _iVewType, _dQnt);
			serialConfirmDialog.Owner = this.Owner;
			if (serialConfirmDialog.ShowDialog() != true) { bRet = false; }
			else
			{
				_iReturnType = serialConfirmDialog.m_iReturnType;
				_sDelKeys = serialConfirmDialog.m_sDelKeys;
				_dPlusReturnQty = serialConfirmDialog.m_dPlusReturnQty;
				bRet = true;
			}
			return bRet;
		}

		// 시리얼 보기 기능
		private void ViewSerialClick(object sender, RoutedEventArgs e)
		{
			// BeginInvoke queues ViewButtonClick to run after the current click handler returns.
			// Without the serial add-on, only a message is shown.
			if (GVar.ConfigDB.AddonSerialManager)
			{
				this.Dispatcher.BeginInvoke(new Action(ViewButtonClick));
			}
			else
			{
				MessageBox.Show("시리얼 옵션을 등록하셔야 합니다.", Properties.Resources.Str01055);
			}
			
			
		}
		private void ViewButtonClick()
		{
			// Uses the midx of dataGrid1's focused row and opens a modal MAKEIN serial dialog. An
			// unfocused grid, an empty midx or a midx of "0" opens nothing.
			string sIdxStr = string.Empty;

			if (this.dataGrid1.View.FocusedRowHandle < 0)
			{
				return;
			}
			sIdxStr = ((DataRow)((DataRowView)(this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle))).Row)["midx"].ToString();

			if ((sIdxStr != "") && (sIdxStr != "0"))
			{
				SerialConfirmDialog slipCheck = new SerialConfirmDialog(SerialType.MAKEIN, int.Parse(sIdxStr), 0, 0, 0);
				slipCheck.Owner = this.Owner;
				slipCheck.ShowDialog();
			}
		}


	}
}
