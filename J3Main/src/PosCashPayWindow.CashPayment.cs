/*
 * Records a cash or credit payment for a POS sale as one receivables row in m_dtTable and can then
 * mark the sale's trade statement as issued. A pay button first fills the row from the text boxes
 * and validates it. For cash it may send a tax refund request, then PayCash saves through
 * DbInsert, posts accounts and ends the monitoring session. When trade statement issue is
 * configured, Receipt loads the statement lines into m_dtTableReceipt and ReceiptPublish stamps
 * them, so Receipt must run first. State is shared through window fields: m_dtTable,
 * m_dtTableSale, m_bMisuSave, m_bComPlex and the tax refund flags.
 */
using DevExpress.Xpf.Core;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfForms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace J3Main
{
	public partial class PosCashPayWindow : Window
	{
		#region "--- Event"
		/// <summary>
		/// Cash payment without a terminal approval. The drawer opens inside PayCash, and no
		/// receipt is printed here.
		/// </summary>
		private void btnCash_Click(object sender, RoutedEventArgs e)
		{
			// Fills the row before validating it, so the "total" read in the tax refund branch
			// below is the value AssignData_Cash has just written.
			if (!IsValid_Main_Cash())
			{
				return;
			}

			// Monitoring is on unless the config value is set to something other than "1". A
			// receivable-only save is keyed by customer code, and any other save by the sale
			// master index.
			if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
			{
				if (m_bMisuSave)
				{
					ModPosProc.Proc_Init(m_iCcode);
				}
				else
				{
					ModPosProc.Proc_Init(ResultMasterIdx);
				}
			}

			// Reset on every click so a previous attempt's refund outcome cannot reach the refund
			// update check in DbInsert.
			m_bTaxRefundResult = true;
			m_bTaxTRS = false;

			// A tax refund is attempted only with the addon on, the POS_Van setting equal to 3 and
			// a non-complex payment.
			if (GVar.ConfigDB.AddonTaxRefund && J3Main.Properties.Settings.Default.POS_Van == 3)
			{
				if (!m_bComPlex)
				{
                    m_taxRefund_Code = -1;

                    // Both the total threshold and m_bUseTRS must hold. A total of 15,000
                    // qualifies and 14,990 does not.
                    if (Double.Parse(m_dtTable.Rows[0]["total"].ToString()) >= 15000 && m_bUseTRS)
                    {
                        m_isTaxRefund = true;

                        if (Double.Parse(m_sTaxRefundPrice) > 0)
                        {
                            m_bTaxRefundResult = SendTaxRefund_KICC(1);
                            m_bTaxTRS = true;
                        }
                        else
                        {
                            var taxRefundYn = new ZALRORIA.TaxRefund.TaxRefundYnDialog();
                            m_bTaxTRS = taxRefundYn.ShowDialog();

                            if (m_bTaxTRS == true)
                            {
                                m_bTaxRefundResult = SendTaxRefund_KICC(0);
                            }
                        }

                        // A failed refund request stops the payment before anything is saved.
                        // Declining the dialog leaves the result true, so the payment continues
                        // without a refund.
                        if (!m_bTaxRefundResult)
						{
							return;
						}
					}
				}
			}

			if (PayCash())
			{
				DialogResult = true;
				PosAfter_Mutil();

				// Skipped for receivable-only saves. Receipt must run before ReceiptPublish
				// because it reloads m_dtTableReceipt, which ReceiptPublish iterates. Both return
				// values are ignored.
				if (bool.Parse(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_거래명세표발행", false.ToString())) && !m_bMisuSave)
				{
					Receipt();
					ReceiptPublish();
				}
			}
		}
		/// <summary>
		/// 거래명세표 발행
		/// </summary>
		private bool ReceiptPublish()
		{
			string mTable = "sale_m";
			string dTable = "receive";

			List<int> receiptIdxList = new List<int>();
			List<string> dealdateList = new List<string>();
			List<int> ccodeList = new List<int>();
			List<DateTime> datacreatedList = new List<DateTime>();
			List<int> gcodeList = new List<int>();
			List<string> mkeyString = new List<string>();

			// Rows with midx 0 only contribute their mkey, for the receive update further down.
			// Every other row adds its master once.
			foreach (DataRow _dataRow in m_dtTableReceipt.Rows)
			{
				int midx = GMod.ConvertToInt(_dataRow["midx"].ToString());

				if (midx == 0)
				{
					mkeyString.Add(_dataRow["mkey"].ToString());
					continue;
				}

				// Each master appears once per detail line in the query result, so this check
				// keeps one entry per master. The other lists are filled alongside it and stay
				// aligned by index.
				if (!receiptIdxList.Contains(midx))
				{
					receiptIdxList.Add(midx);
					dealdateList.Add(string.Format("{0:yyyy-MM-dd}", _dataRow["dealdate"]));
					ccodeList.Add(Convert.ToInt32(_dataRow["ccode"]));
					datacreatedList.Add(Convert.ToDateTime(_dataRow["data_created"]));

					if (GVar.ConfigDB.AddonProjectManage)
					{
						gcodeList.Add(Convert.ToInt32(_dataRow["gcode"]));
					}
				}
			}

				#region "본표"
				ProgressDialog progressDialog = new ProgressDialog();
				// The progress maximum is the number of distinct masters, and each successful
				// update below advances it by one.
				progressDialog.Show(this.Owner, J3Main.Properties.Resources.Str05337, (double)receiptIdxList.Count);

				for (int i = 0; i < receiptIdxList.Count; i++)
				{
					string sSQL = string.Empty;
					// Marks the master as issued with the database's NOW() and the login user as
					// publisher.
					sSQL = string.Format("UPDATE {0} SET receipt_yn = 1, receipt_date = NOW(), receipt_publisher = {2} WHERE midx = {1}", mTable, receiptIdxList[i], GVar.LoginUser.UserCode);
					// Zero affected rows counts as failure. Masters already updated in earlier
					// iterations keep their issued mark.
					if (GVar.Db.ExecuteNonQuery(sSQL) <= 0)
					{
						MjLib.MsgBox.ShowError(J3Main.Properties.Resources.Str05338, "");
						progressDialog.Close();
						return false;
					}

					progressDialog.Increase();
				}
				#endregion

				#region "보조표"
				// Joins the collected keys into an IN list: keys 3 and 7 give "3,7" once the
				// trailing comma is trimmed.
				string whereIn = string.Empty;
				if (mkeyString.Count > 0)
				{
					foreach (string value in mkeyString)
					{
						whereIn += value + ",";
					}

					whereIn = whereIn.Substring(0, whereIn.Length - 1);
				}
				if (whereIn != string.Empty)
				{
					// Matches against m_dtTable, not m_dtTableReceipt, by row number key. Each
					// match gets a fresh number from AssignDealNum_recv.
					foreach (DataRow _row in m_dtTable.Select("(midx = 0 or midx is null) AND mkey in ( " + whereIn + ")"))
					{
						string sSQL = string.Empty;
						string dealNum = AssignDealNum_recv(_row);
						sSQL = "UPDATE " + dTable + " SET dealnum_recv = '" + dealNum + "'";
						sSQL += string.Format(" WHERE ccode = {0}", _row["ccode"].ToString());
						sSQL += string.Format(" AND ocode = {0}", _row["ocode"].ToString());
						// Only rows that have no number yet and no deal links are stamped, so rows
						// numbered earlier are not renumbered.
						sSQL += " AND dealnum_recv is null";
						sSQL += " AND (dealidx = 0 or dealidx is null)";
						sSQL += " AND (dealidx2 = 0 or dealidx2 is null)";

						// An update that touches no row aborts with the same error as the master
						// update.
						if (GVar.Db.ExecuteNonQuery(sSQL) <= 0)
						{
							MjLib.MsgBox.ShowError(J3Main.Properties.Resources.Str05338, "");
							progressDialog.Close();
							return false;
						}
					}
				}
				progressDialog.Close();
				#endregion
			return true;
		}

		/// <summary>
		/// Builds yyMMdd, then a three-digit sequence, then "R", then the user code padded to two
		/// digits. The sequence is the highest existing value for that date and office plus one.
		/// For example, a max of "041" with user 7 gives …042R07.
		/// </summary>
		private string AssignDealNum_recv(DataRow _dtRow)
		{
			int iSeq = 0;
			string sSQL = string.Empty;
			// Direct casts: a dealdate that is not a DateTime, or an ocode that is not an int,
			// throws InvalidCastException.
			DateTime dealDate = (DateTime)_dtRow["dealdate"];
			int iOcode = (int)_dtRow["ocode"];

			sSQL = "SELECT MAX(SUBSTRING(dealnum_recv, 7, 3)) AS dealseq FROM receive ";
			sSQL += string.Format(" WHERE dealdate = '{0}'", dealDate.ToString("yyyy-MM-dd"));
			sSQL += string.Format(" AND ocode = {0}", iOcode);
			sSQL += " AND dealnum_recv is not null";

			DataRow _dr = GVar.Db.GetDataRow(sSQL);

			// With no numbered rows MAX yields NULL, whose DBNull text is empty, so the sequence
			// starts at 1.
			if (_dr["dealseq"].ToString() == string.Empty)
			{
				iSeq = 1;
			}
			else
			{
				iSeq = GMod.ConvertToInt(_dr["dealseq"].ToString()) + 1;
			}

			return dealDate.ToString("yyMMdd") + iSeq.ToString("D3") + "R" + string.Format("{0:D2}", GVar.LoginUser.UserCode);
		}


		/// <summary>
		/// Loads the unissued statement lines of this sale into m_dtTableReceipt. The lines are
		/// filtered by master, customer, rows the login user created, and office. It always returns
		/// true.
		/// </summary>
		private bool Receipt()
		{
			int parseInt16 = Convert.ToInt32(m_dtTable.Rows[0]["dealidx"].ToString());
			int ccode = Convert.ToInt32(m_dtTable.Rows[0]["ccode"].ToString());
			string sWhere = "";

			// Every clause starts with " AND". Substring(4) removes the first one so that " WHERE
			// " can be put in front.
			sWhere += string.Format(" AND a.midx = {0}", parseInt16);
			sWhere += string.Format(" AND a.ccode = {0}", ccode);
			sWhere += string.Format(" AND b.data_creator = {0}", GVar.LoginUser.UserCode);
			sWhere += " AND a.receipt_yn = 0";
			// Office selection follows the same rule as AssignData_Cash: the login office, or
			// m_iOcode with the UniqueSilver addon.
			if (!GVar.ConfigDB.AddonUniqueSilver)
			{
				sWhere += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);
			}
			else
			{
				sWhere += string.Format(" AND a.ocode = {0}", m_iOcode);
			}

			if (sWhere != string.Empty)
			{
				sWhere = " WHERE " + sWhere.Substring(4);
			}

			string sSQL = string.Empty;
			sSQL = GetSelectSql(sWhere);
			sSQL += " ORDER BY";
			sSQL += " a.dealnum, a.midx";
			sSQL += ", a.seq";

			// Disposes the previous table before replacing it.
			if (m_dtTableReceipt != null)
			{
				m_dtTableReceipt.Dispose();
			}
			m_dtTableReceipt = GVar.Db.GetDataTable(sSQL, true);

			return true;
		}

		private string GetSelectSql(string _sWHERE)
		{
			string sSQL = string.Empty;
			string sPlex = string.Empty;

			string mTable = "sale_m";
			string dTable = "sale_d";

			// Each optional LEFT JOIN added later closes one parenthesis, so each is given one
			// extra opening here.
			if (GVar.ConfigDB.AddonProjectManage)
			{
				sPlex += "(";
			}

			if (GVar.ConfigDB.AddonSoltelio)
			{
				sPlex += "(";
			}

			sSQL += "SELECT @RNUM:=@RNUM + 1 AS mkey, a.*";
			sSQL += ", a.dealnum AS sort_receipt";
			sSQL += " FROM (";
			sSQL += "SELECT ";
			sSQL += " a.midx, a.dealseq, a.dealnum, a.ccode, a.ocode, a.dealdate, a.receipt_yn";
			sSQL += ", a.remarks as slip_bigo";
			sSQL += ", a.email_send_date";
			// In same-product mode, detail lines are merged with MIN and SUM. Two lines of one
			// product at the same price with qty 2 and 3 become one line with qty 5.
			// Non-aggregated columns here are matched by the GROUP BY list built near the end.
			if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString())
			{
				sSQL += ", MIN(a.data_created) as data_created";
				sSQL += ", MIN(b.data_created) AS data_created_d, MIN(b.data_creator) AS data_creator_d, MIN(b.data_updated) AS data_updated_d, MIN(b.data_updater) AS data_updater_d";
				sSQL += ", MIN(b.seq) as seq, b.charge_code, b.pname, b.pnorm, SUM(b.qty) as qty, b.price, SUM(b.sup_amt) as sup_amt, SUM(b.vat) as vat, SUM(b.dc) as dc, SUM(b.tot_amt) as tot_amt, b.remarks, b.tax_type";
				sSQL += ", SUM(b.box_qty) as box_qty, SUM(b.pce_qty) as pce_qty, SUM(b.bowl_qty) as bowl_qty";
				if (GVar.ConfigDB.AddonBoxPrice)
				{
					sSQL += " , b.box_price";
				}
			}
			else
			{
				sSQL += ", a.data_created";
				sSQL += ", b.data_created AS data_created_d, b.data_creator AS data_creator_d, b.data_updated AS data_updated_d, b.data_updater AS data_updater_d";
				sSQL += ", b.seq, b.charge_code, b.pname, b.pnorm, b.qty, b.price, b.sup_amt, b.vat, b.dc, b.tot_amt, b.remarks, b.tax_type";
				sSQL += ", b.box_qty, b.pce_qty, b.bowl_qty";
				if (GVar.ConfigDB.AddonBoxPrice)
				{
					sSQL += " , b.box_price";
				}
			}
			sSQL += ", d.code1 AS cust_code1, d.code2 AS cust_code2, d.biztype AS cust_biztype, d.comp_name, d.comp_alias, d.ceo_name AS cust_ceo_name";
			sSQL += ", d.comp_sn AS cust_comp_sn, d.addr_m AS cust_addr_m, d.addr_d AS cust_addr_d, d.telno AS cust_telno, d.biz_status AS cust_biz_status";
			sSQL += ", d.biz_item AS cust_biz_item, d.hpno AS cust_hpno, d.faxno AS cust_faxno, d.email AS cust_email";
			sSQL += ", d.cust_cate_code, d.cust_cate2_code, d.cust_cate3_code, d.remarks AS cust_remarks, d.cur_recvbl, d.print_recvbl, '' AS print_recvbl_state";
			sSQL += ", d.bankbook_code_sale";
			sSQL += ", e.code AS prod_code, e.code1 AS prod_code1, e.code2 AS prod_code2, e.pce_bcode1 AS prod_bcode, e.unit AS prod_unit, e.remarks AS prod_remarks";

			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				sSQL += " , e.cp2201_lot";
			}

			if (GVar.ConfigDB.AddonSoltelio)
			{
				sSQL += " , e.color_name, e.prod_wt";
				sSQL += ", IF(distr.pcode is null, 0, 1) AS distr_yn";
			}

			sSQL += ", f.loadplace As prod_loadplace";
			sSQL += ", m.name AS prod_category_name";
			sSQL += ", g.name AS cust_cate_name";
			sSQL += ", h.name AS cust_cate2_name";
			sSQL += ", i.name AS cust_cate3_name";
			sSQL += ", j.name AS charge_name";
			sSQL += ", k.qty AS current_qty";
			if (GVar.ConfigDB.AddonProjectManage)
			{
				sSQL += ", b.gcode, l.const_name, CONCAT('[', b.gcode, '] ', l.const_name) AS const_alias";
				sSQL += ",l.cust_charge_name AS const_cust_charge_name, l.hpno AS const_hpno, l.faxno AS const_faxno, l.remarks AS const_remarks";
				sSQL += ", l.email AS const_email";
				sSQL += ", l.addr_m AS const_addr_m, l.addr_d AS const_addr_d";
			}
			sSQL += ", CONCAT(d.comp_alias, ' ', '[', d.code1, ']') AS cust_alias";

			if (GVar.ConfigDB.AddonPointManage)
			{
				// Adding 0.0 to '0' makes the point columns numeric zeros rather than text.
				sSQL += ", '0' + 0.0 AS savepoint, '0' + 0.0 AS usepoint";
			}
			if (GVar.ConfigDB.AddonCMSLink)
			{
				sSQL += ", d.cms_bankcode, d.cms_acntnumber, d.cms_accountholder";
			}

			sSQL += ", maker.name AS maker_name, e.maker_code";

			// 제조사 사용자 정의 추가
			sSQL += ", e.user_define1";
			sSQL += ", e.user_define2";
			sSQL += ", e.user_define3";
			sSQL += ", e.user_define4";
			sSQL += ", e.user_define5";
			sSQL += ", e.user_define6";
			sSQL += ", e.user_define7";
			sSQL += ", e.user_define8";
			sSQL += ", e.user_define9";
			sSQL += ", e.user_define10";

			sSQL += ", c.name AS creator_name";
			sSQL += ", m.code2 AS cate_code";
			sSQL += ", sh.name AS storehouses_name";
			sSQL += ", m.cate2_name AS prod_category_name2";

			if (GVar.ConfigDB.AddonSerialManager)
			{
				sSQL += ", '' AS serialno";
			}

			// 출고자 추가
			sSQL += ", a.sign_nidx";

			// 담당자 연락처 추가
			sSQL += ", j.hpno AS charge_hp_no";

			// 책임자 연락처 추가
			sSQL += ", c.hpno AS creator_hp_no";

			if (GVar.ConfigDB.AddonMarsaYn)
			{
				sSQL += ", d.memo2";
			}

			sSQL += @", d.memo";
			sSQL += ", '' as number "; // 번호

			sSQL += " FROM ";
			// The 13 fixed parentheses pair with the 13 joins that always close one: 11 INNER
			// JOINs, the stock join and the storehouse join.
			sSQL += sPlex + "(((((((((((((" + mTable + " AS a";
			sSQL += " INNER JOIN " + dTable + " AS b ON a.midx = b.midx)";
			sSQL += " INNER JOIN customers AS d ON a.ccode = d.code)";
			sSQL += " INNER JOIN product_m AS e ON b.pcode = e.code)";
			sSQL += " INNER JOIN product_d AS f ON b.pcode = f.pcode AND a.ocode = f.ocode)";
			sSQL += " INNER JOIN product_category m ON m.code = e.prod_cate_code)";
			sSQL += " INNER JOIN customer_category AS g ON d.cust_cate_code = g.code)";
			sSQL += " INNER JOIN customer_category2 AS h ON d.cust_cate2_code = h.code)";
			sSQL += " INNER JOIN customer_category3 AS i ON d.cust_cate3_code = i.code)";
			sSQL += " INNER JOIN employees AS j ON b.charge_code = j.code)";
			sSQL += " INNER JOIN employees AS c ON b.data_creator = c.code)";
			sSQL += " INNER JOIN product_maker AS maker ON e.maker_code = maker.code)";

			// WMS 설치시 WMS 재고에서 값을 가져온다...
			if (GVar.ConfigDB.AddonWms)
			{
				// With WMS, stock is summed per product, office and storehouse before joining, so
				// each detail line meets at most one stock row. Stock is always filtered to the
				// login office.
				sSQL += " LEFT JOIN (" +
						"SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a" +
						" GROUP BY a.pcode, a.ocode, a.scode)" +
						" AS k ON (b.pcode = k.pcode AND b.scode = k.scode AND k.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
			}
			else
			{
				sSQL += " LEFT JOIN stock_current AS k ON (b.pcode = k.pcode AND b.scode = k.scode AND k.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
			}
			if (GVar.ConfigDB.AddonProjectManage)
			{
				sSQL += " LEFT JOIN constrt AS l ON (b.gcode = l.code))";
			}
			if (GVar.ConfigDB.AddonSoltelio)
			{
				sSQL += " LEFT JOIN product_distribute AS distr ON (b.pcode = distr.pcode))";
			}
			sSQL += " LEFT JOIN storehouses AS sh ON b.scode = sh.code)";
			// The caller's WHERE goes after the joins and before any GROUP BY.
			sSQL += _sWHERE;

			if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString())
			{
				sSQL += " GROUP BY a.midx, a.dealseq, a.dealnum, a.ccode, a.ocode, a.dealdate, a.receipt_yn, a.remarks";
				sSQL += " , b.charge_code, b.pname, b.pnorm, b.price, b.remarks, b.tax_type, d.code1, d.code2, d.biztype, d.comp_name, d.comp_alias, d.ceo_name, d.comp_sn, d.addr_m";
				sSQL += " , d.addr_d, d.telno, d.biz_status, d.biz_item, d.hpno, d.faxno, d.email, d.cust_cate_code, d.cust_cate2_code, d.cust_cate3_code, d.remarks, d.cur_recvbl, d.print_recvbl";
				sSQL += " , d.bankbook_code_sale, e.code, e.code1, e.code2, e.pce_bcode1, e.unit, e.remarks, f.loadplace, m.name, g.name, h.name, i.name, j.name, k.qty, d.comp_name, d.code1, maker.name, e.maker_code, e.user_define1 ";
				sSQL += " , sign_nidx";
				sSQL += ", a.email_send_date";
				if (GVar.ConfigDB.AddonBoxPrice)
				{
					sSQL += " , b.box_price";
				}
				if (GVar.ConfigDB.AddonCp2201Yn)
				{
					sSQL += " , e.cp2201_lot";
				}
			}
			// The cross join with (select @RNUM:=0) resets the counter inside the same statement,
			// so mkey starts at 1 on every execution.
			sSQL += " ) AS a, (select @RNUM:=0) AS b";
			return sSQL;
		}

		/// <summary>
		/// The credit button passes false so no drawer opens.
		/// </summary>
		private bool PayCash(bool _OpenCash = true)
		{
			// A failed insert ends the monitoring session the caller opened, then reports the save
			// failure.
			if (!DbInsert())
			{
				if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
				{
					ModPosProc.Proc_End();
				}

				MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
				return false;
			}

			// Account posting happens only for pay type 0.
			if (m_iPayType == 0)
			{
				m_dbObject.SetAccount(GVar.Db, m_dtTable, BizMode.SALE, SaveMode.ADDNEW);
			}

			if (_OpenCash)
			{
				PosReceiptPrint.OpenCashDrawer();
			}

			// The sequence update runs only for a normal sale, not for receivable-only or complex
			// payments.
			if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_거래번호순번사용", false.ToString()) == true.ToString() && !m_bMisuSave && !m_bComPlex)
			{
				SaleMstTable mClosing = new SaleMstTable(GVar.Db, BizMode.SALE);
				mClosing.PosSeqUpdate(ResultMasterIdx);
			}

			if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
			{
				// Stores the new receive row's nidx as the session key, with 2 as the second
				// argument, then ends the session.
				J3Main.BaseClasses.ModPosProc.Proc_Updatekey(int.Parse(m_dtTable.Rows[0]["nidx"].ToString()), 2);
				ModPosProc.Proc_End();
			}

			// 단말기 환급 종류의 영수증 형식을 기억해놓는다
			if (m_CashPayType == CashPayType.CARD)
			{
				// The receipt format is kept under a separate key for card-type payments.
				GMod.GetUserConfig("PosSetUpWindow").SetValue("POS_영수증양식_CARD", cmbReceiptType.SelectedValue.ToString());
			}
			else
			{
				GMod.GetUserConfig("PosSetUpWindow").SetValue("POS_영수증양식", cmbReceiptType.SelectedValue.ToString());
			}

			return true;
		}

		/// <summary>
		/// Derives the row's money fields from the text boxes and copies customer, office and date
		/// from the sale master row. It always returns true.
		/// </summary>
		private bool AssignData_Cash()
		{
			double dTotalIncome = 0;
			double dTotalAmount = 0;
			double dMoneyDC = 0;
			double dChargeTot = 0;
			double savePoint = 0;
			double usePoint = 0;

			dTotalIncome = double.Parse(txtCashReceipt.Text);

			if (double.Parse(txtTot.Text) == 0)
				dTotalIncome = 0;

			savePoint = double.Parse(txtCashSavepoint.Text);
			usePoint = double.Parse(txtCashUsepoint.Text);
			dMoneyDC = double.Parse(txtDc.Text);


			// With no change due, the amount is the received amount. Otherwise discount and used
			// points are removed: 10,000 received with 500 DC and 1,000 points gives 8,500.
			if (Convert.ToDouble(txtChange.Text) == 0)
			{
				dTotalAmount = dTotalIncome;
			}
			else
			{
				dTotalAmount = dTotalIncome - dMoneyDC - usePoint;
			}

			// With this option, a payment where both amount and received are zero takes the sale
			// total as its amount.
			if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_미수금0원일때입금처리", false.ToString()) == true.ToString())
			{
				if (dTotalAmount == 0 && txtCashReceipt.Value == 0 && !string.IsNullOrEmpty(txtTot.Text))
				{
					dTotalAmount = GMod.ConvertToDouble(txtTot.Text);
				}
			}

			// The charge total adds the discount and points back, plus the refund price when the
			// addon is on. In the example, 8,500 + 500 + 1,000 gives 10,000.
			if (GVar.ConfigDB.AddonTaxRefund)
			{
				dChargeTot = dTotalAmount + dMoneyDC + usePoint + Double.Parse(m_sTaxRefundPrice.Replace(",", ""));
			}
			else
			{
				dChargeTot = dTotalAmount + dMoneyDC + usePoint;
            }

			System.Data.DataRow drSaleM = m_dtTableSale.Rows[0];
			System.Data.DataRow drReceipt = m_dtTable.Rows[0];
			DbObject.TableBase.ChangedAssign(drReceipt, "ccode", drSaleM["ccode"]);
			// Stores the customer's receivable minus the charge total, as computed by Get_cur.
			DbObject.TableBase.ChangedAssign(drReceipt, "cur_recvbl", Get_cur(drSaleM["ccode"].ToString(), dChargeTot));

			if (!GVar.ConfigDB.AddonUniqueSilver)
			{
				DbObject.TableBase.ChangedAssign(drReceipt, "ocode", GVar.LoginUser.OfficeCode);
			}
			else
			{
				DbObject.TableBase.ChangedAssign(drReceipt, "ocode", m_iOcode);
			}

			// 날짜바꾸는 수정로직 추가
			if (GVar.Db.DbUser.Equals("sampleuser1") || GVar.Db.DbUser.Equals("sampleuser2"))
			{
				string formatDate = DateTime.Now.ToString("yyyy-MM-dd");
				DbObject.TableBase.ChangedAssign(drReceipt, "dealdate", formatDate);
			}
			else
			{
				DbObject.TableBase.ChangedAssign(drReceipt, "dealdate", drSaleM["dealdate"]);
			}

			if (GVar.ConfigDB.AddonProjectManage)
			{
				DbObject.TableBase.ChangedAssign(drReceipt, "gcode", m_ProjectCode);
			}
			else
			{
				DbObject.TableBase.ChangedAssign(drReceipt, "gcode", 0);
			}

			// A chosen bankbook makes dealtype "2" and records its code, name and fee. Without
			// one, dealtype is "0".
			if (fbBankbook.Code != "")
			{
				DbObject.TableBase.ChangedAssign(drReceipt, "dealtype", "2");
				DbObject.TableBase.ChangedAssign(drReceipt, "bankbook_code", fbBankbook.Code);
				DbObject.TableBase.ChangedAssign(drReceipt, "subcode", fbBankbook.Code);
				DbObject.TableBase.ChangedAssign(drReceipt, "submemo", fbBankbook.Text);
				DbObject.TableBase.ChangedAssign(drReceipt, "fee", txtChargeBank.Value);
			}
			else
			{
				DbObject.TableBase.ChangedAssign(drReceipt, "dealtype", "0");
			}

			DbObject.TableBase.ChangedAssign(drReceipt, "amount", dTotalAmount);
			DbObject.TableBase.ChangedAssign(drReceipt, "dc", dMoneyDC);
			DbObject.TableBase.ChangedAssign(drReceipt, "savepoint", savePoint);
			DbObject.TableBase.ChangedAssign(drReceipt, "usepoint", usePoint);
			DbObject.TableBase.ChangedAssign(drReceipt, "changemoney", double.Parse(txtChange.Text));
			DbObject.TableBase.ChangedAssign(drReceipt, "total", dChargeTot);
			DbObject.TableBase.ChangedAssign(drReceipt, "charge_code", 0);
			DbObject.TableBase.ChangedAssign(drReceipt, "vat", double.Parse(txtCashTax.Text));
			DbObject.TableBase.ChangedAssign(drReceipt, "allot", "00");

			// POS에서는 무조건 마스터 키를 구해서 바인딩 시켜준다.
			if (!m_bMisuSave)
			{
				DbObject.TableBase.ChangedAssign(drReceipt, "dealidx", drSaleM["midx"]);
			}
			DbObject.TableBase.ChangedAssign(drReceipt, "input_type", DataInputPath.POS);

			return true;
		}

		private bool IsValid_Cash()
		{
			System.Data.DataRow drSaleM = m_dtTableSale.Rows[0];

			// A zero received amount is refused unless the zero-receivable option is on.
			if (txtCashReceipt.Value == 0)
			{
				if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_미수금0원일때입금처리", false.ToString()) == false.ToString())
				{
					MessageBox.Show("결제금액이 0원입니다.확인후 다시 결제하여 주십시오.\n\n※ 혹 포인트로 모두 결제시 받은금액을 변경하여 주십시오.", J3Main.Properties.Resources.Str01055);

					txtCashReceipt.Focus();
					return false;
				}
			}

			// When both total and discount are zero, the save goes ahead only on a Yes answer.
			if (txtTot.Value == 0 && txtDc.Value == 0)
			{
				if (MessageBox.Show("받은금액이나 할인금액이 입력되지 않았습니다. 그래도 저장하시겠습니까?", J3Main.Properties.Resources.Str04808, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
				{
					txtTot.Focus();
					return false;
				}
			}

			// A date on or before the last closing date is refused, so the closing day itself is
			// locked.
			if (DateTime.Compare(DateTime.Parse(drSaleM["dealdate"].ToString()), GVar.ConfigDB.LastClosingDate) <= 0)
			{
				MessageBox.Show("마감된 월이기 때문에 전표를 변경, 등록 및 삭제할 수 없습니다.\r\n처리를 위해선 [마감해제]를 해야 합니다.", GMod.GetApplicationProductName());
				return false;
			}

			// With the ToolSmart addon and the PosLimitFuntion permission, negative received
			// amounts are refused.
			if (GVar.ConfigDB.AddonToolSmart)
			{
				if (GVar.Auth.PosLimitFuntion && txtCashReceipt.Value < 0)
				{
					MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str03672, GMod.GetApplicationProductName());
					return false;
				}
			}

			// On a field validation failure, the message is shown and the control bound to the
			// failing field gets focus if it can.
			if (!m_dbObject.IsValidInput(SaveMode.ADDNEW, m_dtTable.Rows[0]))
			{
				if (m_dbObject.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(m_dbObject.LastInvalidErrMessage);
				}
				Control oConrol = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
				if (oConrol != null && oConrol.Focusable)
					oConrol.Focus();
				return false;
			}

			return true;
		}

		private bool DbInsert()
		{
			// The earlier zero-total credit row for this sale is removed first so this row takes
			// its place.
			if (m_bCredit)
			{
				DeleteCredit();
			}

			m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
			m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

			//포인트 거래처일때
			if (GVar.Db.ExecuteScalar("SELECT pt_index FROM customers WHERE code = " + (int)m_dtTable.Rows[0]["ccode"]) == "2")
			{
				m_dtTable.Rows[0]["savepoint"] = 0;
			}

			//지정거래처는 포인트 미발생 설정시
			if (GVar.ConfigDB.GetValue("POS_CCODE_NO_PT", false.ToString()) == true.ToString())
			{
				//대상 거래처일때

				if (GVar.ConfigDB.GetValue("POS_CCODE_" + GVar.LoginUser.OfficeCode.ToString(), "") == m_dtTable.Rows[0]["ccode"].ToString())
				{
					m_dtTable.Rows[0]["savepoint"] = 0;
				}
			}

			if (GVar.ConfigDB.AddonUniqueSilver)
			{
				m_dtTable.Rows[0]["ocode"] = m_iOcode;
			}

			if (GVar.ConfigDB.AddonTaxRefund)
			{
				m_dtTable.Rows[0]["taxRefund"] = m_sTaxRefundPrice;
			}

			// 포스매출도 세금계산서를 발행이 가능하게끔 수정.
			const bool isSaleExcludeTax = true;
			// The exclude-tax flag is always true here. A false return makes PayCash report a save
			// failure.
			if (!m_dbObject.InsertRow_Biz(m_dtTable.Rows[0], isSaleExcludeTax, BizMode.SALE))
			{
				return false;
			}

			// 거래번호 업데이트
			string complexNum = string.Empty;
			
			// When the sale already has a complex number on a linked receive row, the new row's
			// deal number is updated with it.
			complexNum = GVar.Db.ExecuteScalar(" SELECT r.complexnum from receive as r inner join sale_m as s on r.dealidx = s.midx WHERE r.dealidx = " + ResultMasterIdx.ToString());

			if (complexNum != string.Empty)
			{
				m_dbObject.UpdateDealNum(GVar.Db, m_dtTable.Rows[0], BizMode.SALE, complexNum);
			}

			// For pay type 0 the new row's nidx also updates the closing key and the prior
			// receivable.
			if (m_iPayType == 0)
			{
				m_dbObject.PosCloseKeyUpdate(int.Parse(m_dtTable.Rows[0]["nidx"].ToString()));
				m_dbObject.PosBfRecvblUpdate(int.Parse(m_dtTable.Rows[0]["nidx"].ToString()));
			}

			//tax refund Update 
			if (GVar.ConfigDB.AddonTaxRefund && J3Main.Properties.Settings.Default.POS_Van == 3 && m_bUseTRS && m_isTaxRefund && m_bTaxRefundResult)
			{
				if (m_bTaxTRS == true)
				{
					UpdateTaxRefund_KICC(int.Parse(m_dtTable.Rows[0]["nidx"].ToString()));

					List<string> infoList = new List<string>();
					infoList.Add(Crypto.EncryptDES(m_sTaxRefund_PassPort, "<DESKEY>"));
					infoList.Add(Crypto.EncryptDES(m_sTaxRefund_Name, "<DESKEY>"));
					infoList.Add(Crypto.EncryptDES(m_sTaxRefund_Country, "<DESKEY>"));

					//외화 영수증
					PosReceiptPrint.PrintRcpt(Convert.ToInt32(m_dtTable.Rows[0]["dealidx"].ToString()), 5, this.Owner, listPassPort: infoList);
				}
			}

			return true;
		}

		/// <summary>
		/// Credit sale: no tax refund step and no monitoring start. PayCash runs without the
		/// drawer, and a receipt prints unless the option disables it.
		/// </summary>
		private void btnCredit_Click(object sender, RoutedEventArgs e)
		{
			if (!IsValid_Main_Credit())
			{
				return;
			}
			if (PayCash(false))
			{
				DialogResult = true;
				ShowFloatMsg();
				PosAfter_Mutil();
				if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_외상처리시영수증출력안함", false.ToString()) == false.ToString())
				{
					PrintRcpt(0);
				}
			}
		}

		/// <summary>
		/// Fills the row before validating, the same order as the cash path.
		/// </summary>
		private bool IsValid_Main_Credit()
		{
			if (!AssignData_Credit())
			{
				return false;
			}

			if (!IsValid_Credit())
			{
				return false;
			}
			return true;
		}
        #endregion
    }
}
