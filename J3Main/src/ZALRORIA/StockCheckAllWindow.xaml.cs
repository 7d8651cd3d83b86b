/*
 * Lists, for a chosen date, each rack and rack case whose counted products differ from current
 * stock, and posts those differences as stock adjustments. RefreshSheet groups stock_check rows by
 * rack and case. For each group it queries the counted products again and joins in current
 * quantities from StockCurrentTable.GetStock by pcode. It keeps only groups with at least one
 * product whose counted minus current quantity is nonzero. btnSaveDiff_Click repeats the same
 * per-group calculation for the selected grid rows, and for every nonzero difference writes a
 * stock_edit row, adjusts current stock and logs follow-up records before refreshing. The
 * constructor stores the filter defaults that Window_Loaded applies to the combos, and both query
 * paths read those combos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using J3Main.Modules;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;

using DevExpress.Xpf.Grid;

namespace J3Main.ZALRORIA
{
	/// <summary>
	/// StockCheckAllWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class StockCheckAllWindow : Window
	{
		/// <summary>
		/// Per-user form configuration, loaded in the constructor; its ID keys the grid
		/// configuration in m_cfgGrid.
		/// </summary>
		IConfigManager m_cfgForm;
		/// <summary>
		/// Grid source built by RefreshSheet: one row per rack and case, with stock_check_Qty
		/// overwritten by the number of products whose count differs from current stock.
		/// </summary>
		DataTable m_dtTable;
		IConfigManager m_cfgGrid;

		public string mDealdate  { get; set; }

		public int mRcode { get; set; }

		public string mScode { get; set; }

		public int mPriceType { get; set; }

		public int mOcode { get; set; }

		/// <summary>
		/// The form configuration must be loaded before the grid configuration, because the grid
		/// lookup uses the form configuration's ID.
		/// </summary>
		public StockCheckAllWindow(string dealdate, int rcode, string scode, int priceType, int ocode)
		{
			InitializeComponent();

			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			mDealdate = dealdate;
			mRcode = rcode;
			mScode = scode;
			mPriceType  = priceType;
			mOcode = ocode;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// DateTime.Parse throws if the date string passed to the constructor cannot be parsed,
			// so the window fails to load.
			DateTime dtFrom = DateTime.Parse(mDealdate);
			dtpDate.DateTime = dtFrom;

			// The rack combo gets an ALL entry at index 0, which RefreshSheet treats as no rack
			// filter.
			FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode, "s.code, s.name"),
				FillComboBoxUtil.TopItemType.ALL, 0);

			// The storehouse combo has no top entry, so every index is a real storehouse; it
			// preselects the storehouse code passed in.
			FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.NONE, mScode);

			FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, mOcode);

			// Index 0 makes the save use the product's stored price; any other index looks up the
			// latest purchase price.
			cmbPriceType.SelectedIndex = mPriceType;
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
		}


		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		#region 버튼 등 이벤트 처리

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			RefreshSheet();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void btnSaveDiff_Click(object sender, RoutedEventArgs e)
		{
			// Shown before anything else, even when nothing turns out to be saved.
			MsgBox.ShowInformation("재고실사 건수가 0인 것은 제외하고 진행합니다.");

			// Counts selected groups whose differing-product count is zero; those groups are
			// skipped below.
			int rowZeroCount = 0;
			foreach (DataRowView drv in dataGrid1.SelectedItems)
			{
				if(double.Parse(drv["stock_check_Qty"].ToString()) == 0)
				{
					rowZeroCount++;
				}
			}

			// Also true for an empty selection (0 == 0), so the handler warns and stops without
			// touching the database.
			if(rowZeroCount == dataGrid1.SelectedItems.Count)
			{
				MsgBox.ShowExclamation("재고실사가 필요한 자료가 없습니다.");
				return;
			}
						
			// Counts groups processed, not rows written; it feeds the summary message at the end.
			int cnt = 0;
			foreach(DataRowView drv in dataGrid1.SelectedItems)
			{
				if(double.Parse(drv["stock_check_Qty"].ToString()) != 0)
				{
					cnt++;
					// The group's rack and case codes limit both the counted-row query and the
					// stock lookup when WMS is on.
					int rcode = Convert.ToInt32(drv["rcode"].ToString());
					int rccode = Convert.ToInt32(drv["rccode"].ToString());

					string sql = string.Empty;
					// Same product query as RefreshSheet: counted products for the date, office
					// and storehouse, with product, price, category and load-place details.
					sql += " SELECT m.code AS pcode, m.code1 As pcode1,  m.code2 AS pcode2, m.pce_bcode1, pl.loadplace, m.prod_cate_code";
					sql += " , pc.name AS category_name, m.name AS name, m.norm, m.unit, m.packqty, m.bowlpackqty, d.buyprice, sc.qty as act_qty, sc.remarks as remarks ";

					if(!GVar.IsBoxUse)
					{
						sql += ", 0 as box_qty, 0 as piece_qty";
						sql += ", 0 as cur_box_qty, 0 as cur_piece_qty";
					}
					else
					{
						if(GVar.IsBowlUse)
						{
							// Splits the counted qty into packs. For example, qty 27, packqty 12,
							// bowlpackqty 5 gives box 2, MOD 3, then bowl 0 and piece 3.
							sql += ", sc.qty DIV m.packqty as box_qty, MOD(sc.qty, m.packqty) DIV m.bowlpackqty as bowl_qty, "
								+ " MOD(MOD(sc.qty, m.packqty), m.bowlpackqty) as piece_qty ";
						}
						else
						{
							sql += ", sc.qty DIV m.packqty as box_qty, MOD(sc.qty, m.packqty) as piece_qty";
						}
						// Zero placeholders for the current-stock breakdown, filled in the loop
						// after current quantities are joined in.
						sql += ", 0 as cur_box_qty, 0 as cur_bowl_qty, 0 as cur_piece_qty";				//현재재고
					}

					//--------------------
					// 매장 포장단위관리
					if(GVar.ConfigDB.AddonBoxManage2)
					{
						sql += " , m.boru_qty, m.box_qty AS borubox_qty, m.boru_x_box_yn, 0 AS check_boruBoxPiece_qty, 0 AS check_boru_qty, 0 AS check_boruBox_qty, m.boru_code, m.box_code";
					}

					sql += " , m.color_code, m.color_name";

					sql += " , sc.data_updated, sc.data_updater, sc.data_created, sc.data_creator";

					if(GVar.ConfigDB.AddonCafe24)
					{
						sql += ", m.cafe24_code";
					}

					sql = sql + " FROM product_m AS m";
					sql = sql + " INNER JOIN product_d AS d ON (m.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
					sql = sql + " INNER JOIN product_category AS pc ON (m.prod_cate_code = pc.code AND m.hidden = 0";
					sql = sql + " AND m.code > 0";			// 기타항목은 자료에 들어가 있어도 재고관리 및 기타에 나타나면 안됨
					sql = sql + ")";
					
					// The date is inserted as the editor's text; the stock_check join restricts
					// rows to that date and the login office.
					sql = sql + string.Format(" INNER JOIN stock_check AS sc ON (m.code = sc.pcode AND sc.dealdate = '{0:yyyy-MM-dd}'  AND sc.ocode = " + GVar.LoginUser.OfficeCode.ToString(), dtpDate.Text);

					sql = sql + " AND sc.scode = " + cmbStoreHouses.SelectedValue.ToString();
					// Without WMS the query is not narrowed by rack or case, so every group gets
					// the storehouse's full set of counted rows.
					if (GVar.ConfigDB.AddonWms)
					{
						sql = sql + " AND sc.rcode = " + rcode.ToString();
						sql = sql + " AND sc.rccode = " + rccode.ToString();
					}
					sql = sql + ")";

					sql = sql + " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode AND d.ocode = pl.ocode ";
					sql = sql + " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
					sql = sql + ")";

					DataTable dt;
					try
					{
						// A failed query ends the whole save, so the summary message and refresh
						// do not run.
						dt = GVar.Db.GetDataTable(sql);
					}
					catch (Exception e1)
					{
						GMod.ExceptionCommon(e1);
						return;
					}

					DataTable stocktbl = null;
					int pcode = -1;
					string prod_name = string.Empty;
					string prod_norm = string.Empty;
					string mbarcode = string.Empty;
					string prod_cate_name = string.Empty;
					string loadplace = string.Empty;

					// The product filter arguments are passed as -1 and empty strings. With WMS
					// the group's rack and case are passed; otherwise -1 for both.
					if (GVar.ConfigDB.AddonWms)
					{
						stocktbl = StockCurrentTable.GetStock(GVar.Db, dtpDate.DateTime, Convert.ToInt32(cmbOffice.SelectedValue.ToString()), Convert.ToInt32(cmbStoreHouses.SelectedValue.ToString()),
							pcode, prod_name, prod_norm, mbarcode, prod_cate_name, loadplace, rcode, rccode);
					}
					else
					{
						stocktbl = StockCurrentTable.GetStock(GVar.Db, dtpDate.DateTime, Convert.ToInt32(cmbOffice.SelectedValue.ToString()), Convert.ToInt32(cmbStoreHouses.SelectedValue.ToString()),
							pcode, prod_name, prod_norm, mbarcode, prod_cate_name, loadplace, -1, -1);
					}


					// A null stock table ends the save silently, without the summary message or
					// refresh.
					if (stocktbl == null)
					{
						return;
					}

					// 아래에서 조인하려면 키칼럼이 있어야 하므로..
					GVar.Db.CreateTablePrimaryKey(dt, "pcode");
					// Both tables are keyed on pcode so JoinTwoTables can match each counted
					// product to its current stock row.
					GVar.Db.CreateTablePrimaryKey(stocktbl, "pcode");

					// 실사내역 저장
					ProgressDialog dlg = new ProgressDialog();
					dlg.Show(this.Owner, Properties.Resources.Str04934, dt.Rows.Count);
					double savediff = 0;
					int savecnt = 0;
					double buyprice = 0;
					string sqlbuy = string.Empty;
					string buypriceremark = string.Empty;

					// Copies cur_qty from the stock table into the counted rows with the same
					// pcode.
					GVar.Db.JoinTwoTables(dt, stocktbl, "pcode", new string[] { "cur_qty" });

					// savediff stays DBNull for rows whose counted quantity is empty, and the
					// second loop reads those as zero.
					dt.Columns.Add("savediff", typeof(double)).Unique = false;

					foreach(DataRow dr in dt.Rows)
					{
						// Products with no current stock row count as zero stock. For example,
						// counted 10 and no stock row give a difference of 10.
						if (dr["cur_qty"].ToString() == "")
						{
							dr["cur_qty"] = 0;
						}

						if (dr["act_qty"] != null && dr["act_qty"].ToString() != string.Empty)
						{
							double diffqty = 0;

							// Difference is counted minus current. For example, counted 8 and
							// current 10 store -2.
							diffqty = GMod.ConvertToDouble(dr["act_qty"].ToString()) - GMod.ConvertToDouble(dr["cur_qty"].ToString());
							
							dr["savediff"] = diffqty.ToString();
						}


						//--------------
						// 현재재고: qty 개 --> 박스 + 개 (로 계산)

						double box = 0, bowl = 0, piece = 0;

						// Splits current stock into box, bowl and piece the same way the query
						// splits the counted qty.
						if (GVar.IsBowlUse)
						{
							GMod.CalculateQtyToBox(GMod.ConvertToDouble(dr["cur_qty"].ToString()), GMod.ConvertToInt(dr["packqty"].ToString()), GMod.ConvertToInt(dr["bowlpackqty"].ToString()), out box, out bowl, out piece);
							dr["cur_box_qty"] = box;
							dr["cur_bowl_qty"] = bowl;
							dr["cur_piece_qty"] = piece;
						}
						else
						{
							GMod.CalculateQtyToBox(GMod.ConvertToDouble(dr["cur_qty"].ToString()), GMod.ConvertToInt(dr["packqty"].ToString()), out box, out piece);
							dr["cur_box_qty"] = box;
							dr["cur_piece_qty"] = piece;
						}
						//----------------

						// 타지점은 취급주임 매입가 숨김
						if (GVar.Auth.OtherOfficeBPriceHide)
						{
							// The purchase price is cleared only when a specific office other than
							// the user's own is chosen and the hiding permission is set.
							if (cmbOffice.SelectedIndex > 0)
							{
								if (GMod.ConvertToInt(cmbOffice.SelectedValue) != GVar.LoginUser.OfficeCode)
								{
									dr["buyprice"] = DBNull.Value;
								}
							}
						}
					}

					// Second pass over the counted rows performs the writes, advancing the
					// progress dialog once per row.
					foreach (DataRow dr in dt.Rows)
					{
						dlg.Increase();

						if (dr["savediff"].ToString() != string.Empty)
						{
							savediff = GMod.ConvertToDouble(dr["savediff"]);
						}
						else
						{
							savediff = 0;
						}

						// 2017-11-30 : 실사내역을 모니터링하려면 실사수량이 0인 것도 있어야한다는 팀장님 지시사항 반영.
						if ( savediff != 0 && dr["act_qty"].ToString() != string.Empty)
						{
							// stock_edit 에 저장
							sql = string.Empty;

							int pcode_save = GMod.ConvertToInt(dr["pcode"].ToString());

							int ocode = GMod.ConvertToInt(cmbOffice.SelectedValue.ToString());
							int scode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());

							int settle_hwase = -1;
							int settle_sanji = -1;
							// Doubles backslashes and single quotes so the remark survives inside
							// the quoted SQL literal.
							string remarks_save = dr["remarks"] == null ? "" : dr["remarks"].ToString().Replace("\\", "\\\\").Replace("'", "''");
							// With WMS, the rack and case written are clamped to at least 0.
							// Without WMS they stay -1 and are never written.
							if (GVar.ConfigDB.AddonWms)
							{
								settle_hwase = rcode;
								if (settle_hwase < 0)
								{
									settle_hwase = 0;
								}
								settle_sanji = rccode;
								if (settle_sanji < 0)
								{
									settle_sanji = 0;
								}
							}

							// Negative combo values fall back to the login user's office and
							// storehouse.
							if (ocode < 0)
							{
								ocode = GVar.LoginUser.OfficeCode;
							}
							if (scode < 0)
							{
								scode = GVar.LoginUser.StoreHouseCode;
							}

							// Column order must match the VALUES order below. The price-source
							// label lands in remarks, and the count's own remark lands in
							// remarks2.
							sql += "INSERT INTO stock_edit";
							sql = sql + " (dealdate, ocode, scode, pcode, qty, price, remarks,  data_created, data_creator, data_updater";

							if(GVar.ConfigDB.AddonWms)
							{
								sql += " , rcode";		// 입고업체
								sql += " , rccode";		// 제조사
							}

							sql += ", remarks2";

							sql += " )";
							sql = sql + " VALUES ('" + dtpDate.Text + "'";
							// With stock sharing, adjustments are always booked to the login
							// office, whatever office is selected.
							if(GVar.ConfigDB.OptUseStockShare)
							{
								sql = sql + ", " + GVar.LoginUser.OfficeCode.ToString();
							}
							else
							{
								sql = sql + ", " + ocode.ToString();
							}

							if(cmbStoreHouses.SelectedIndex < 0)
							{
								sql = sql + ", " + GVar.LoginUser.StoreHouseCode.ToString();
							}
							else
							{
								sql = sql + ", " + cmbStoreHouses.SelectedValue.ToString();
							}

							sql = sql + ", " + pcode_save.ToString();
							// The stored qty is the difference, not the counted quantity, so a
							// count of 8 against 10 in stock stores -2.
							sql = sql + ", " + savediff.ToString();

							if (cmbPriceType.SelectedIndex == 0)
							{
								buyprice = ProductTable.GetPrice(GVar.Db, pcode_save, ocode, 0);
								buypriceremark = Properties.Resources.Str04935;
							}
							else
							{
								// Takes the most recent purchase line for the product on or before
								// the date in the login office; ties on date go to the higher
								// midx, then the higher seq.
								sqlbuy = "SELECT bm.midx, bd.price, bm.dealdate ";
								sqlbuy += "FROM buy_d AS bd ";
								sqlbuy += "INNER JOIN buy_m AS bm ON bd.midx = bm.midx ";
								sqlbuy += "WHERE ";
								sqlbuy += string.Format("bd.pcode = {0} AND ", pcode_save);
								sqlbuy += string.Format("bm.dealdate <= '{0}' AND ", dtpDate.Text);
								sqlbuy += string.Format("bm.ocode = {0} ", GVar.LoginUser.OfficeCode);			// 지점구분
								sqlbuy += "ORDER BY ";
								sqlbuy += "bm.dealdate DESC, bm.midx DESC, bd.seq DESC ";
								sqlbuy += "LIMIT 1";

								DataTable dtbuy = GVar.Db.GetDataTable(sqlbuy);

								// With no purchase history, it falls back to the stored product
								// price and its label, the same as price type 0.
								if (dtbuy.Rows.Count == 0)
								{
									buyprice = ProductTable.GetPrice(GVar.Db, pcode_save, ocode, 0);
									buypriceremark = Properties.Resources.Str04935;
								}
								else
								{
									buyprice = GMod.ConvertToDouble(dtbuy.Rows[0]["price"].ToString());
									buypriceremark = Properties.Resources.Str04936;         // 매입장부
								}
							}

							// Price and its source label are written together, so the label
							// records which lookup produced the price.
							sql = sql + ", " + buyprice.ToString();
							sql = sql + ", '" + buypriceremark + "' ";

							sql += ", NOW()";
							sql = sql + ", " + GVar.LoginUser.UserCode.ToString();
							sql = sql + ", " + GVar.LoginUser.UserCode.ToString();

							if(GVar.ConfigDB.AddonWms)
							{
								sql = sql + ", " + settle_hwase.ToString();
								sql = sql + ", " + settle_sanji.ToString();
							}

							sql = sql + ", '" + remarks_save + "'";

							sql += " )";

							try
							{
								// If the insert fails, the handler returns at once. The stock
								// update and the remaining rows and groups are not processed.
								GVar.Db.ExecuteNonQuery(sql);
							}
							catch (Exception e1)
							{
								GMod.ExceptionCommon(e1);
								return;
							}

							// The stock update resolves office and storehouse again from the
							// combos, with the same fallback to the login user.
							int scode2 = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());
							int ocode2 = GMod.ConvertToInt(cmbOffice.SelectedValue.ToString());

							int rcode_save = -1;
							int rccode_save = -1;
							if (GVar.ConfigDB.AddonWms)
							{
								rcode_save = rcode;
								if (rcode_save < 0)
								{
									rcode_save = 0;
								}
								rccode_save = rccode;
								if (rccode_save < 0)
								{
									rccode_save = 0;
								}
							}


							if (scode2 < 0)
							{
								scode2 = GVar.LoginUser.StoreHouseCode;
							}
							if (ocode2 < 0)
							{
								ocode2 = GVar.LoginUser.OfficeCode;
							}

							if (GVar.ConfigDB.OptUseStockShare)
							{
								sql = sql + ", " + GVar.LoginUser.OfficeCode.ToString();
							}

							// 재고 수정
							StockCurrentTable.UpdateQty(GVar.Db, pcode_save, savediff, scode2, ocode2, false, false, rcode_save, rccode_save);

							// 2017-08-02 : 발주 및 사입품 설정을 위해 동기화 대상인 0.감가적용자료, 2.사입자료, 4.재고실사 에 체크
							string syncmsg = string.Empty;
							syncmsg = dtpDate.DateText.ToString();
							// Logs the product under type 4, with the date text as the message.
							RepairListTable.InsertList(GVar.Db, 4, pcode_save, syncmsg, false);		// 4.재고실사

							//------------------------------------------
							// 2020-02-26 : 아이모바일/툴스마트 연동
							if(GVar.ConfigDB.AddonToolSmart)
							{
								// One row per posted product and storehouse, stamped with the
								// current time and user.
								sql = "INSERT INTO stock_check_toolsmart";
								sql += " (pcode, scode, data_updated, data_updater) VALUES (";
								sql += pcode_save;
								sql += ", " + scode2 ;
								sql += ", NOW()";
								sql += ", " + GVar.LoginUser.UserCode;
								sql += ")";

								GVar.Db.ExecuteNonQuery(sql);
							}
							//------------------------------------------

							savecnt++;
						}
					}
					// Each group opens and closes its own progress dialog.
					dlg.Close();
				}
			}

			// Reports selected groups against processed groups. For example, 5 selected with 2
			// zero-count groups shows 3 done out of 5.
			MessageBox.Show("※ 총 " + dataGrid1.SelectedItems.Count + "건 중 " + cnt + "건 완료", Properties.Resources.Str01055);

			// After posting, fully adjusted groups have no remaining differences and drop out of
			// the refreshed grid.
			RefreshSheet();
		}

		private void dtpDate_EditValueChanged(object sender,DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
		{
		}

		private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
		}

		private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A change with no removed items is skipped, so the grid is not cleared and the racks
			// are not reloaded.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			// Clears the grid because its counts were computed for the previous storehouse.
			dataGrid1.ItemsSource = null;

			if (cmbStoreHouses.SelectedValue != null)
			{
				int scode = int.Parse(cmbStoreHouses.SelectedValue.ToString());

				// Reloads racks for the new storehouse, keeping ALL at index 0.
				FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(scode, "s.code, s.name"),
					FillComboBoxUtil.TopItemType.ALL, 0);
			}
		}

		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			// int.Parse throws if no office is selected.
			int ocode = int.Parse(cmbOffice.SelectedValue.ToString());

			// Refilling storehouses preselects the login storehouse; that change can fire the
			// storehouse handler, which clears the grid and reloads racks.
			FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(ocode), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
		}

		#endregion

		private void RefreshSheet()
		{
			// Clears the selection before the source is replaced, so stale rows cannot feed a
			// later save.
			dataGrid1.SelectedItems.Clear();

			WaitDialog dlg = new WaitDialog(Owner, Properties.Resources.Str04546);

			string sql = "";
			// One row per rack and case that has stock_check rows on the date. The COUNT(*) is
			// only a starting value and is replaced below.
			sql = " SELECT wr.name AS rname, wrc.name AS rcname, wr.code AS rcode, wrc.code AS rccode, COUNT(*) AS stock_check_Qty";
			sql += " FROM wms_rack_case AS wrc ";
			sql += " INNER JOIN wms_rack AS wr ON wrc.rcode = wr.code";
			sql += " INNER JOIN stock_check AS sc ON sc.rcode = wr.code AND sc.rccode = wrc.code";
			sql += " WHERE";

			// Filters only by date here; office and storehouse are applied in the per-group
			// recount.
			sql += string.Format(" sc.dealdate = '{0}'", dtpDate.DateText);
			// Index 0 is the ALL entry, so only a real rack narrows the groups.
			if (cmbRack.SelectedIndex > 0)
			{
				sql += string.Format(" AND sc.rcode = {0}", cmbRack.SelectedValue.ToString());
			}
			sql += " GROUP BY wr.name, wrc.name, wr.code, wrc.code";

			m_dtTable = GVar.Db.GetDataTable(sql);

			if (m_dtTable.Rows.Count > 0)
			{
				// 실사 건수 :
				for (int i = 0; i < m_dtTable.Rows.Count; i++)
				{
					int stockcheck_cnt = 0;
					int rcode = Convert.ToInt32(m_dtTable.Rows[i]["rcode"].ToString());
					int rccode = Convert.ToInt32(m_dtTable.Rows[i]["rccode"].ToString());

					string sql2 = string.Empty;
					string scode2 = cmbStoreHouses.SelectedValue.ToString();

					// Same counted-product query as the save handler, so both paths find the same
					// differing products for a group.
					sql2 = " SELECT m.code AS pcode, m.code1 As pcode1,  m.code2 AS pcode2, m.pce_bcode1, pl.loadplace, m.prod_cate_code";
					sql2 += " , pc.name AS category_name, m.name AS name, m.norm, m.unit, m.packqty, m.bowlpackqty, d.buyprice, sc.qty as act_qty, sc.remarks as remarks ";

					if (!GVar.IsBoxUse)
					{
						sql2 += ", 0 as box_qty, 0 as piece_qty";
						sql2 += ", 0 as cur_box_qty, 0 as cur_piece_qty";
					}
					else
					{
						if (GVar.IsBowlUse)
						{
							sql2 += ", sc.qty DIV m.packqty as box_qty, MOD(sc.qty, m.packqty) DIV m.bowlpackqty as bowl_qty, "
								+ " MOD(MOD(sc.qty, m.packqty), m.bowlpackqty) as piece_qty ";
						}
						else
						{
							sql2 += ", sc.qty DIV m.packqty as box_qty, MOD(sc.qty, m.packqty) as piece_qty";
						}
						sql2 += ", 0 as cur_box_qty, 0 as cur_bowl_qty, 0 as cur_piece_qty";				//현재재고
					}

					//--------------------
					// 매장 포장단위관리
					if (GVar.ConfigDB.AddonBoxManage2)
					{
						sql2 += " , m.boru_qty, m.box_qty AS borubox_qty, m.boru_x_box_yn, 0 AS check_boruBoxPiece_qty, 0 AS check_boru_qty, 0 AS check_boruBox_qty, m.boru_code, m.box_code";
					}

					sql2 += " , m.color_code, m.color_name";

					sql2 += " , sc.data_updated, sc.data_updater, sc.data_created, sc.data_creator";

					if (GVar.ConfigDB.AddonCafe24)
					{
						sql2 += ", m.cafe24_code";
					}

					sql2 = sql2 + " FROM product_m AS m";
					sql2 = sql2 + " INNER JOIN product_d AS d ON (m.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
					sql2 = sql2 + " INNER JOIN product_category AS pc ON (m.prod_cate_code = pc.code AND m.hidden = 0";
					sql2 = sql2 + " AND m.code > 0";			// 기타항목은 자료에 들어가 있어도 재고관리 및 기타에 나타나면 안됨
					sql2 = sql2 + ")";

					sql2 = sql2 + string.Format(" INNER JOIN stock_check AS sc ON (m.code = sc.pcode AND sc.dealdate = '{0:yyyy-MM-dd}'  AND sc.ocode = " + GVar.LoginUser.OfficeCode.ToString(), dtpDate.Text);

					sql2 = sql2 + " AND sc.scode = " + cmbStoreHouses.SelectedValue.ToString();
					if (GVar.ConfigDB.AddonWms)
					{
						sql2 = sql2 + " AND sc.rcode = " + rcode.ToString();
						sql2 = sql2 + " AND sc.rccode = " + rccode.ToString();
					}
					sql2 = sql2 + ")";

					sql2 = sql2 + " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode AND d.ocode = pl.ocode ";
					sql2 = sql2 + " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
					sql2 = sql2 + ")";


					DataTable dt;
					try
					{
						dt = GVar.Db.GetDataTable(sql2);
					}
					catch (Exception e1)
					{
						GMod.ExceptionCommon(e1);
						// A failed query returns before the grid is rebound, so the previous
						// contents stay shown.
						return;
					}

					DataTable stocktbl = null;
					int pcode = -1;
					string prod_name = string.Empty;
					string prod_norm = string.Empty;
					string mbarcode = string.Empty;
					string prod_cate_name = string.Empty;
					string loadplace = string.Empty;

					if (GVar.ConfigDB.AddonWms)
					{
						stocktbl = StockCurrentTable.GetStock(GVar.Db, dtpDate.DateTime, Convert.ToInt32(cmbOffice.SelectedValue.ToString()), Convert.ToInt32(cmbStoreHouses.SelectedValue.ToString()),
							pcode, prod_name, prod_norm, mbarcode, prod_cate_name, loadplace, rcode, rccode);
					}
					else
					{
						stocktbl = StockCurrentTable.GetStock(GVar.Db, dtpDate.DateTime, Convert.ToInt32(cmbOffice.SelectedValue.ToString()), Convert.ToInt32(cmbStoreHouses.SelectedValue.ToString()),
							pcode, prod_name, prod_norm, mbarcode, prod_cate_name, loadplace, -1, -1);
					}


					if (stocktbl == null)
					{
						return;
					}

					// 아래에서 조인하려면 키칼럼이 있어야 하므로..
					GVar.Db.CreateTablePrimaryKey(dt, "pcode");
					GVar.Db.CreateTablePrimaryKey(stocktbl, "pcode");

					GVar.Db.JoinTwoTables(dt, stocktbl, "pcode", new string[] { "cur_qty" });

					dt.Columns.Add("savediff", typeof(double)).Unique = false;

					foreach (DataRow dr in dt.Rows)
					{
						if (dr["cur_qty"].ToString() == "")
						{
							dr["cur_qty"] = 0;
						}

						if (dr["act_qty"] != null && dr["act_qty"].ToString() != string.Empty)
						{
							double diffqty = 0;

							// Difference is counted minus current; for example, counted 8 and
							// current 10 give -2.
							diffqty = GMod.ConvertToDouble(dr["act_qty"].ToString()) - GMod.ConvertToDouble(dr["cur_qty"].ToString());

							dr["savediff"] = diffqty.ToString();
						}


						//--------------
						// 현재재고: qty: 개 --> 박스 + 개 (로 계산)

						double box = 0, bowl = 0, piece = 0;

						if (GVar.IsBowlUse)
						{
							GMod.CalculateQtyToBox(GMod.ConvertToDouble(dr["cur_qty"].ToString()), GMod.ConvertToInt(dr["packqty"].ToString()), GMod.ConvertToInt(dr["bowlpackqty"].ToString()), out box, out bowl, out piece);
							dr["cur_box_qty"] = box;
							dr["cur_bowl_qty"] = bowl;
							dr["cur_piece_qty"] = piece;
						}
						else
						{
							GMod.CalculateQtyToBox(GMod.ConvertToDouble(dr["cur_qty"].ToString()), GMod.ConvertToInt(dr["packqty"].ToString()), out box, out piece);
							dr["cur_box_qty"] = box;
							dr["cur_piece_qty"] = piece;
						}
						//----------------

						// 타지점은 취급주임 매입가 숨김
						if (GVar.Auth.OtherOfficeBPriceHide)
						{
							if (cmbOffice.SelectedIndex > 0)
							{
								if (GMod.ConvertToInt(cmbOffice.SelectedValue) != GVar.LoginUser.OfficeCode)
								{
									dr["buyprice"] = DBNull.Value;
								}
							}
						}
						// Counts products that would be posted. For example, 4 products where 3
						// match current stock give 1.
						if(double.Parse ( dr["savediff"].ToString()) != 0)
						{
							stockcheck_cnt++;
						}
					}
					// Replaces the raw stock_check row count with the number of differing
					// products.
					m_dtTable.Rows[i]["stock_check_Qty"] = stockcheck_cnt;
				}
			}

			// ToList takes a snapshot so rows can be removed from the table while looping.
			foreach(DataRow dr in m_dtTable.AsEnumerable().ToList())
			{
				if(Convert.ToDecimal(dr["stock_check_Qty"]) == 0)
				{
					m_dtTable.Rows.Remove(dr);
				}
			}

			// The grid shows only groups that still have differences to post.
			dataGrid1.ItemsSource = m_dtTable;


			// When no group remains, the wait dialog closes and a short floating message says
			// there are no rows.
			if (m_dtTable.Rows.Count == 0)
			{
				dlg.Close();
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
			}

			// Row count with thousands separators, for example 1,234.
			txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");

			dlg.Close();
		}
	}
}
