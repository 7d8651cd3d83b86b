/*
 * Runs the product search for this finder window, adds working columns and marks to the result,
 * and turns the user's pick into the dialog result. RefreshSheet builds extra " AND" conditions
 * and a sort from window options and controls, then hands them, with the SELECT from
 * ModProdFindInformal, to m_helper.RefreshSheetCommon, which leaves its rows in
 * m_helper.m_dtTable. MarkPreProduct writes the "lastyn", "lastdate" and "lastqnt" columns from
 * the customer's past slips, and dataGrid1_CustomRowFilter hides rows whose "lastyn" is 0.
 * RefreshSheetRow repeats the follow-up work after one row is reloaded. DataSelect copies the
 * chosen rows into m_helper.SelectedDataTable and closes the window with DialogResult true. When
 * IsRememberProd is on, m_SelectedItems keeps picks across refreshes and is cleared only by a
 * successful DataSelect.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System.Windows.Controls;

namespace J3Main
{
	public partial class ProductInformalFindWindow : Window, IFindWindow
	{
        
		#region RefreshSheet

		/// <summary>
		/// _isFirstQuery changes two things: whether the category filter depends on the search
		/// text, and whether codes from ResultMutiCode are added to the result and selected.
		/// </summary>
		private void RefreshSheet(bool _isFirstQuery = false)
		{
			// Every fragment appended to where starts with " AND", so where is only a list of
			// extra conditions and is passed apart from the SELECT text.
			string query = string.Empty, where = string.Empty, sOrderBy = string.Empty;

			where += " AND a.code <> 1";

			// 숨김 데이터 표시
			if(m_parms.IsShowHiddenData == false) where += " AND a.hidden = 0";
			// The alias b is used only when m_bOfficeProdView is set, so this filter follows the
			// same flag that is passed to SetEnvironment below.
			if(m_bOfficeProdView) where += " AND b.hidden = 0";

			//무투상품찾기
			if(GVar.ConfigDB.AddonAllalor && m_parms.IsAllalorProdSerch && m_parms.BizMode == BizMode.SALE)
			{
				where += " AND a.goods_saletype = 0";
			}

			// 입금숏핑, 입금수주, 주문상품검색용
            if (m_parms.IsShopLinkerYn == 1)
            {
                where += " AND sk.product_id IS NULL";
            }

			// 분류 자동 연결
			if(_isFirstQuery == false)
			{
				// Index 0 of cmbProduct means no category. Any other index is a prefix match on
				// code2: a value of "01" gives c.code2 LIKE '01%', which matches "0101" and
				// "0102".
				if(cmbProduct.SelectedIndex > 0)
				{
					where += " AND c.code2 LIKE '" + cmbProduct.SelectedValue?.ToString() + "%'";
				}
			}
			else
			{
				// 무조건 분류 조건은 걸되, 상품명 검색이 없을때만 조건을 건다.
				if(txtFind.Text == "")
				{
					// On the first query the category applies only when txtFind is empty, so a
					// preset category cannot hide the rows that an initial search text should
					// find.
					if(cmbProduct.SelectedIndex > 0)
					{
						where += " AND c.code2 LIKE '" + cmbProduct.SelectedValue?.ToString() + "%'";
					}
				}
			}

			// 세트상품 사용 여부에 따라 where 절을 설정한다
			if(m_bSetUseYn)
			{
				// 세트 안상품 숨기기 옵션에 따라 where 절을 설정한다.
				if(m_parms.IsShowSetData == false)
				{
					where += " AND a.set_yn <> 1";
				}
				else
				{
					// 세트상품만 보기
					if(chkSetOnly.IsChecked == true)
					{
						where += " AND a.set_yn = 1";
					}
					// 세트상품 제외하기
					else if(chkSetExcept.IsChecked == true)
					{
						where += " AND a.set_yn <> 1";
					}
				}
			}
			else
			{
				where += " AND a.set_yn <> 1";
			}

			// 박스상품 사용 여부에 따라 where 절을 설정한다
			if(m_bBoxUseYn == false)
			{
				where += " AND a.set_yn <> 2";
			}
			else
			{
				// 박스 안상품 숨기기 옵션에 따라 where 절을 설정한다.
				if(m_parms.IsShowBoxData == false)
				{
					where += " AND a.set_yn <> 2";
				}
				else
				{
					// 박스상품만 보기
					if(chkBoxOnly.IsChecked == true)
					{
						where += " AND a.set_yn = 2";
					}
					// 박스상품만 제외하기
					else if(chkBoxExcept.IsChecked == true)
					{
						where += " AND a.set_yn <> 2";
					}
				}
			}

            // Checking "selected only" clears where, which drops every filter built so far,
            // including the hidden, set, box and category filters. The event, similar, job, text,
            // maker and group filters below are still appended afterwards.
            if (m_parms.IsRememberProd && m_SelectedItems != null)
            {
                // 선태된 상품만 보기
                if (chkSelectedOnly.IsChecked == true)
                {
					where = string.Empty;
					// When nothing is remembered, the condition a.code = -1 gives an empty result
					// instead of returning every product.
					if (m_SelectedItems.Count > 0)
					{
						where = " AND a.code IN (";
						// For keys 12 and 40 the loop builds " AND a.code IN (12,40,", and the
						// last comma is cut below.
						foreach (KeyValuePair<int, DataRowView> item in m_SelectedItems)
						{
                            int tmp = item.Key;
                            where += tmp.ToString() + ",";
                        }
						// where was just set to a non-empty value, so this step always replaces
						// the trailing comma with ")".
						if (where != string.Empty) where = where.Substring(0, where.Length - 1) + ")";
					}
					else
					{
						where = " AND a.code = -1 ";
					}
                }
            }

			// An Event_Nidx of -1 means no event. Otherwise the query leaves out products already
			// in this event, and products in any unhidden other event of office m_iOcode. Inside
			// this subquery, a and b are redefined for the event tables.
			if(m_parms.Event_Nidx != -1)
			{
				where += " AND a.code not in (";
				where += " SELECT b.pcode ";
				where += " FROM event_price AS a ";
				where += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
				where += " WHERE ";
				where += " a.nidx = " + m_parms.Event_Nidx;

				where += " UNION ALL ";

				where += " SELECT b.pcode ";
				where += " FROM event_price AS a ";
				where += " INNER JOIN event_x_product AS b ON a.nidx = b.nidx ";
				where += " WHERE ";
				where += " a.nidx <> " + m_parms.Event_Nidx;
				where += " AND a.ocode = " + m_iOcode;
				where += " AND a.hidden = 0) ";
			}

			// Leaves out Similar_Pcode itself and every pcode_b recorded against it as pcode_a.
			// GROUP BY drops duplicates when the product is also listed as similar to itself.
			if (GVar.ConfigDB.AddonMarsaYn && m_parms.Similar_Pcode != -1)
			{
				where += " AND a.code not in (";
				where += " SELECT a.pcode FROM(";
				where += " SELECT a.pcode_b AS pcode FROM marsa_prod_similar AS a";
				where += " WHERE";
				where += " a.pcode_a = " + m_parms.Similar_Pcode;
				where += " UNION ALL";
				where += " SELECT";
				where += " "+ m_parms.Similar_Pcode + " AS pcode";
				where += " FROM DUAL) AS a";
				where += " GROUP BY a.pcode";
				where += " ) ";
			}

			// Leaves out products already on the job path step given by both MakeJob_Midx and
			// MakeJob_Seq.
			if(m_parms.MakeJob_Midx != -1)
			{
				where += " AND a.code not in (";
				where += " SELECT a.pcode FROM makejobpath_d AS a";
				where += " WHERE ";
				where += " a.midx = " + m_parms.MakeJob_Midx;
				where += " AND a.seq = " + m_parms.MakeJob_Seq;
				where += " ) ";
			}

			// 검색건에 대한 사용자 정의 SQL
			if(txtPname.Text != string.Empty)
				where += " AND a.name LIKE '%" + GVar.Db.AddSlashes(txtPname.Text) + "%'";

			// Each free-text box becomes a contains match, LIKE '%text%'. The text goes through
			// GVar.Db.AddSlashes before it is placed between the quotes, and an empty box adds no
			// condition.
			if(txtPnorm.Text != string.Empty)
				where += " AND a.norm LIKE '%" + GVar.Db.AddSlashes(txtPnorm.Text) + "%'";

			if(txtRemarks.Text != string.Empty)
				where += " AND a.remarks LIKE '%" + GVar.Db.AddSlashes(txtRemarks.Text) + "%'";

			if(txtLoadplace.Text != string.Empty)
				where += " AND b.loadplace LIKE '%" + GVar.Db.AddSlashes(txtLoadplace.Text) + "%'";

			// Limits the result to products that customer m_parms.Ccode has in product_buy. The
			// office here is GVar.LoginUser.OfficeCode, not m_iOcode.
			if(m_bFilterCCode)
			{
				where += " AND a.code in ( SELECT pcode FROM product_buy WHERE ocode = " + GVar.LoginUser.OfficeCode + " AND ccode = " + m_parms.Ccode + " ) ";
			}

            // POS mode reads the maker from its own combo, cmbMaker_pos. In both combos index 0
            // means all makers.
            if (m_bPOS_YN)
            {
                if (cmbMaker_pos.SelectedIndex > 0)
                {
                    where += string.Format(" AND a.maker_code = {0}", cmbMaker_pos.SelectedValue);
                }

                if (GVar.ConfigDB.AddonZalletra563Yn) // 허브라면 POS에서 비활성화한 상품을 조회하지 못하게
                {
                    // The setting is read from the user config stored under "PosSetUpWindow", not
                    // from m_cfgForm.
                    IConfigManager cfgForm = GMod.GetUserConfig("PosSetUpWindow");
                    string strValue = "POS_포스창비활성화상품표기";
                    // The filter is added only when the stored value equals false.ToString(),
                    // which is also the default when the key is missing. Any other stored text
                    // leaves products marked nosearch_pos visible.
                    if (cfgForm.GetValue(strValue, false.ToString()) == false.ToString())
                    {
                        where += string.Format(" AND a.nosearch_pos = 0");
                    }        
                }
            }
            else
            {
                if (cmbMaker.SelectedIndex > 0)
                {
                    where += string.Format(" AND a.maker_code = {0}", cmbMaker.SelectedValue);
                }
            }

			// 제조타입
			if(GVar.ConfigDB.AddonJejoPro && cmbProdType.SelectedItems.Count > 0)
			{
				where += " AND a.prod_type in (";
				// Builds a comma list of the selected codes: two items with codes 1 and 3 give "
				// AND a.prod_type in (1, 3)".
				for(int i = 0;i < cmbProdType.SelectedItems.Count;i++)
				{
					if(i > 0) where += ", ";

					// Each selected item is read as a DataRowView with a "code" column.
					DataRowView drw = cmbProdType.SelectedItems[i] as DataRowView;

					where += drw["code"].ToString();
				}
				where += ")";
			}

			// 물품그룹2,3 사용
			if(cmbProdCateGroup1.SelectedIndex > 0) where += string.Format(" AND a.prod_cate_code2 = {0}", cmbProdCateGroup1.SelectedValue);
			// In both group combos, index 0 adds no condition. In the sort choice below, indexes 0
			// to 5 pick the ORDER BY, and any other index leaves sOrderBy empty.
			if(cmbProdCateGroup2.SelectedIndex > 0) where += string.Format(" AND a.prod_cate_code3 = {0}", cmbProdCateGroup2.SelectedValue);
			// 정렬 순서
			if(cmbOrderBy.SelectedIndex == 0)
				sOrderBy = " a.code1, a.name, a.norm ";
			else if(cmbOrderBy.SelectedIndex == 1)
				sOrderBy = " a.name, a.norm, a.code1 ";
			else if(cmbOrderBy.SelectedIndex == 2)
				sOrderBy = " a.code2, a.name, a.norm ";
			else if(cmbOrderBy.SelectedIndex == 3)
				sOrderBy = " b.data_updated DESC, a.code1, a.name, a.norm ";
			else if (cmbOrderBy.SelectedIndex == 4)
				sOrderBy = " t.code, a.code1, a.name, a.norm ";
			else if (cmbOrderBy.SelectedIndex == 5)
				sOrderBy = " t.code DESC, a.code1, a.name, a.norm ";

			// Called before GetSqlSelect with the four view flags.
			ModProdFindInformal.SetEnvironment(m_bCustProdView, m_bCustPCategoryView, m_bOfficePCategoryView, m_bOfficeProdView);

			// 검색시 스페이스바 공백 무시 여부
			bool spaceIsEmpty = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", false.ToString()));
			// 검색시 공백으로 나눔 여부
			bool spaceIsSep = bool.Parse(m_cfgForm.GetValue("상품검색시공백으로나눔", false.ToString()));

			// The SELECT depends on whether stock is hidden. The same string is reused below with
			// " WHERE a.code = n" appended to fetch single rows, which bypasses the filters in
			// where.
			query = ModProdFindInformal.GetSqlSelect(m_parms, m_iOcode, chkStockHide.IsChecked.Value);
			// Passes the search text, the two space-handling settings read above and the sort. The
			// resulting rows land in m_helper.m_dtTable, which everything below reads.
			m_helper.RefreshSheetCommon(query, where, txtFind.Text,
					searchLimitBox, _isFirstQuery,
					sOrderBy, false, "", "", null, false,
					spaceIsEmpty, false, spaceIsSep, true);

			// The added columns, stock figures and extra tables are applied only when the search
			// returned a table.
			if(m_helper.m_dtTable != null)
			{
				// 바코드 데이터도 있을 경우 검색한다.
				if(_isFirstQuery == true && m_parms.IsRememberProd == true && m_SelectedItems != null && m_parms.ResultMutiCode != null && m_parms.ResultMutiCode != string.Empty)
				{
					// ResultMutiCode holds a list of the form "in (5,9)". Removing "in (" and ")"
					// and splitting on commas gives "5" and "9".
					string[] searchData = m_parms.ResultMutiCode.Replace("in (", "").Replace(")", "").Split(',');

					for(int i = 0;i < searchData.Length;++i)
					{
						int codeVal = GMod.ConvertToInt(searchData[i]);
						// Codes already in the result are skipped, so a remembered barcode product
						// never appears twice.
						if(m_helper.m_dtTable.Select("code = " + codeVal).Length > 0) continue;

						// 선택 코드 데이터 가져오기.
						DataRow drNew = GVar.Db.GetDataRow(query + " WHERE a.code = " + codeVal);

						if(drNew != null)
						{
							// Copies the fetched row into a new row column by column. Both come
							// from the same SELECT, so the column names match.
							DataRow newdata = m_helper.m_dtTable.NewRow();
							foreach(DataColumn dc in m_helper.m_dtTable.Columns)
							{
								newdata[dc.ColumnName] = drNew[dc.ColumnName];
							}

							m_helper.m_dtTable.Rows.Add(newdata);
						}
					}
				}

				// These quantity columns start at 0 for every row. Adding a name the table already
				// has throws, so they are added once for each table that RefreshSheetCommon leaves
				// in m_dtTable.
				DataColumn dcQty = new DataColumn("qty", typeof(double));
				dcQty.DefaultValue = 0;
				m_helper.m_dtTable.Columns.Add(dcQty);

				DataColumn dcBowl = new DataColumn("bowl", typeof(double));
				dcBowl.DefaultValue = 0;
				m_helper.m_dtTable.Columns.Add(dcBowl);

				DataColumn dcBox = new DataColumn("box", typeof(double));
				dcBox.DefaultValue = 0;
				m_helper.m_dtTable.Columns.Add(dcBox);

				DataColumn dcPiece = new DataColumn("piece", typeof(double));
				dcPiece.DefaultValue = 0;
				m_helper.m_dtTable.Columns.Add(dcPiece);

				DataColumn dcBoxJQty = new DataColumn("box_jqty", typeof(double));
				dcBoxJQty.DefaultValue = 0;
				m_helper.m_dtTable.Columns.Add(dcBoxJQty);

				DataColumn dcBowlJQty = new DataColumn("bowl_jqty", typeof(double));
				dcBowlJQty.DefaultValue = 0;
				m_helper.m_dtTable.Columns.Add(dcBowlJQty);

				DataColumn dcPieceJQty = new DataColumn("piece_jqty", typeof(double));
				dcPieceJQty.DefaultValue = 0;
				m_helper.m_dtTable.Columns.Add(dcPieceJQty);

                DataColumn dcJQty = new DataColumn("jqty", typeof(double));
                dcJQty.DefaultValue = 0;
                m_helper.m_dtTable.Columns.Add(dcJQty);

				// jqty_total exists only with AddonZalletra563Yn, matching the
				// CalculateStockQtyStSum call that depends on the same flag.
				if (GVar.ConfigDB.AddonZalletra563Yn)
				{
					DataColumn dcJQtyTotal = new DataColumn("jqty_total", typeof(double));
					dcJQtyTotal.DefaultValue = 0;
					m_helper.m_dtTable.Columns.Add(dcJQtyTotal);
				}

				// keepqty exists only with AddonChltmdans.
				if (GVar.ConfigDB.AddonChltmdans)
				{
					DataColumn dcKeepQty = new DataColumn("keepqty", typeof(double));
					dcKeepQty.DefaultValue = 0;
					m_helper.m_dtTable.Columns.Add(dcKeepQty);
				}

                // When stock is hidden, the stock calculations are skipped and the added columns
                // keep their default of 0.
                if (chkStockHide.IsChecked == false)
                {
                    CalculateStockQtyToBox();
                    if (GVar.ConfigDB.AddonZalletra563Yn)
					{
						CalculateStockQtyStSum();
                    }
                }

                // Each option pairs a table refresh with its fill call, in that order. The same
                // pattern follows for prices and customer product numbers.
                if (m_bStoreHouses == true)
				{
					RefreshStoreHouses_DtTable();
					InDataStore();
				}

				if (m_bMutilPrice == true)
				{
					RefreshMutilPrice_DtTable();
					InDataMutil();
				}

				// 수신단 상품관리번호
				if (m_bCustPriceNo == true)
				{
					RefreshCustPrice_DtTable();
					InDataCustPrice();
                }

				// CP2201, CP2201IS, CP2201IS_HZ 전용
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
					// Unlike the columns above, blqty is checked before it is added, so a table
					// that already has it is left as it is.
					if (m_helper.m_dtTable.Columns.IndexOf("blqty") == -1)
					{
						DataColumn dcBlQty = new DataColumn("blqty", typeof(double));
						m_helper.m_dtTable.Columns.Add(dcBlQty);
					}
                    // BL stock is computed only when its column is visible and chkViewBL is
                    // unchecked.
                    if (col_blqty.Visible == true && chkViewBL.IsChecked == false)
                    {
                        RefreshSheetBLStock_Cp2201();
                    }
                }
			}

			// Marking previous trades needs a customer, and a Ccode of 0 means none. On the first
			// query this passes true, which stops MarkPreProduct from limiting the history by
			// txtFind.
			if(m_bPreProduct == true && m_parms.Ccode != 0)
			{
				MarkPreProduct(_isFirstQuery);
			}

			if (m_parms.IsRememberProd == true && m_SelectedItems != null)
			{
                // Only the first table seen while a remembered selection is active is kept in
                // m_AllDataTable. Later refreshes do not replace it.
                if (m_AllDataTable == null) m_AllDataTable = m_helper.m_dtTable;

                // 바코드 데이터도 있을 경우 선택해준다.
                if (m_parms.ResultMutiCode != null && m_parms.ResultMutiCode != string.Empty)
                {
                    // ResultMutiCode is parsed again, this time to select the rows, and is then
                    // emptied so the codes are applied only once.
                    string[] searchData = m_parms.ResultMutiCode.Replace("in (", "").Replace(")", "").Split(',');

                    for (int i = 0; i < searchData.Length; ++i)
                    {
                        int codeVal = GMod.ConvertToInt(searchData[i]);
                        DataRow[] row = m_helper.m_dtTable.Select("code = " + codeVal);
                        if (row.Length == 0) continue;
                        int idx = m_helper.m_dtTable.Rows.IndexOf(row[0]);
                        // Turns the table row index into a grid row handle through the list index,
                        // then takes the DataRowView the grid holds. A code already in
                        // m_SelectedItems is not added again.
                        DataRowView newdata = dataGrid1.GetRow(dataGrid1.GetRowHandleByListIndex(idx)) as DataRowView;
                        if (!m_SelectedItems.ContainsKey(codeVal) && newdata != null) m_SelectedItems.Add(codeVal, newdata);
                    }
                    m_parms.ResultMutiCode = string.Empty;
                }

				// Re-selects in the grid every remembered code present in this result. Codes the
				// filters removed stay in m_SelectedItems without a grid selection.
				if (m_SelectedItems.Count > 0)
				{
					foreach (KeyValuePair<int, DataRowView> item in m_SelectedItems)
					{
                        int code = item.Key;
						DataRow[] row = m_helper.m_dtTable.Select("code = " + code);
						if (row.Length == 0) continue;
						int idx = m_helper.m_dtTable.Rows.IndexOf(row[0]);
						dataGrid1.SelectItem(dataGrid1.GetRowHandleByListIndex(idx));
					}
				}
				// The count shows all remembered items, including those not visible now.
				lblSelectedCount.Content = string.Format(Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
			}


        }

		/// <summary>
		/// When _IsAllowProdAddNew is true, the history query ignores the search text and covers
		/// every product the customer has traded.
		/// </summary>
		private void MarkPreProduct(bool _IsAllowProdAddNew = false)
		{
			string query = string.Empty;
			string sWhere = string.Empty;
			string sM = string.Empty, sD = string.Empty;

			string sDate = "";
			string sLastPcode = "";
			double qty = 0;
			long iChoiceCount = 0;

			// BUY reads the buy_m and buy_d tables; every other mode reads the sale tables.
			if(m_parms.BizMode == BizMode.BUY)
			{
				sM = "buy_m"; sD = "buy_d";
			}
			else
			{
				sM = "sale_m"; sD = "sale_d";
			}

			DataTable dtPreProd = null;
            DateTime dtDateTemp;

			// The inner query finds, for each product, the customer's largest dealdate and largest
			// midx. The outer query sums that product's qty on slip midx. The result is ordered by
			// columns 2, 3 and 5 (dealdate, midx, seq), all descending, so the first row is the
			// newest.
			query = " SELECT m.pcode, m.dealdate, m.midx, SUM(b.qty) AS qty, max(b.seq) as seq  " +
			 " FROM ( " +
			 " SELECT b.pcode, MAX(m.dealdate) AS dealdate, MAX(m.midx) AS midx, m.ccode" +
			 " FROM " + sM + " AS m " +
			 " INNER JOIN " + sD + " AS b ON m.midx = b.midx " +
			 " INNER JOIN product_m AS a on b.pcode = a.code " +
			 " INNER JOIN customers AS d ON d.code = m.ccode " +
			 " WHERE m.ccode = " + m_parms.Ccode +
			 " AND b.pcode <> 1 ";

			// The search-field condition from m_FindSetupWindow is applied only when fields are
			// selected there, and it is added to both the inner and the outer query.
			if(_IsAllowProdAddNew == false && txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
			{
				query += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false) + ")";
			}

			query += " GROUP BY b.pcode) AS m " +
				" INNER JOIN " + sD + " AS b ON m.midx = b.midx AND m.pcode = b.pcode " +
				" INNER JOIN product_m AS a on b.pcode = a.code " +
				" INNER JOIN customers AS d ON d.code = m.ccode " +
				" WHERE a.code <> 1 ";

			if (_IsAllowProdAddNew == false && txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
			{
				query += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false) + ")";
			}

			query += " GROUP BY m.pcode, m.dealdate, m.midx ";

			query += " ORDER BY 2 DESC, 3 DESC, 5 DESC ";

			dtPreProd = GVar.Db.GetDataTable(query);
			// A null or empty history leaves every mark and the focus unchanged.
			if(dtPreProd == null) return;
			if(dtPreProd.Rows.Count == 0) return;

			// 포커스 이동까지는, 킵에 있는 값만. ety. 손님 기준의 전표에 있는지 체크해야한다.
			// 이미 전표에 존재하는 상품이라면 최신 상품 하나만 킵리스트에 표현하고 나머진 표현하지 않는다. 이게 맞지뭐..
			sLastPcode = "";
			iChoiceCount = 0;
			// History products that are not in the current grid are skipped, and iChoiceCount
			// counts only the matches.
			for(int i = 0;i < dtPreProd.Rows.Count;i++)
			{
				DataRow drw = dtPreProd.Rows[i];

				dtDateTemp = (DateTime)drw["dealdate"];
				sDate = dtDateTemp.ToString("yyyy-MM-dd");
				qty = double.Parse(drw["qty"].ToString());

				sWhere = string.Empty;
				sWhere = "code = " + drw["pcode"].ToString();
				DataRow[] drweach = m_helper.m_dtTable.Select(sWhere, "code");

				if(drweach.Length == 0)
				{
					continue;
				}

				iChoiceCount++;

				drweach[0]["lastdate"] = sDate;
				drweach[0]["lastqnt"] = qty;

				// "lastyn" is set to "1" for the first matched row when its qty is positive or
				// zero. Later rows with positive or zero qty get "2", and rows with negative qty
				// get "3", but only when m_bAgoProduct is set. For matched qtys -2 then 5, the
				// first row gets "3" and the second gets "2", so no row gets "1" and the focus
				// does not move.
				if(qty < 0)
				{
					if(m_bAgoProduct == true)
					{
						drweach[0]["lastyn"] = "3";
					}
				}
				else
				{
					if(iChoiceCount == 1)
					{
						// 가장 최근 상품.
						drweach[0]["lastyn"] = "1";
						sLastPcode = drweach[0]["code"].ToString();
					}
					else
					{
						if(m_bAgoProduct == true)
						{
							drweach[0]["lastyn"] = "2";
						}
					}
				}
			}

			// AcceptChanges keeps the written marks from counting as pending edits.
			m_helper.m_dtTable.AcceptChanges();

			if(sLastPcode != "")
			{
				// Searches the table for the newest product and passes its table index to
				// MoveFocusedRow.
				for(int j = 0;j < m_helper.m_dtTable.Rows.Count;j++)
				{
					if(m_helper.m_dtTable.Rows[j]["code"].ToString() == sLastPcode)
					{
						dataview.MoveFocusedRow(j);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Acts only when both the previous-product and ago flags are set, chkTradeOnly is stored
		/// as "True", and a customer is given.
		/// </summary>
		private void dataGrid1_CustomRowFilter(object sender, RowFilterEventArgs e)
		{
			if(m_bPreProduct == true && m_bAgoProduct == true)
			{
				if(m_cfgForm.GetValue("chkTradeOnly", false.ToString())
					== true.ToString() && m_parms.Ccode != 0)
				{
					// The "lastyn" value of every row must parse as a number. Rows with 0 are
					// hidden.
					if(double.Parse(m_helper.m_dtTable.Rows[
						e.ListSourceRowIndex]["lastyn"].ToString()) == 0)
					{
						e.Visible = false;
						e.Handled = true;
						return;
					}

					// Handled is set for shown rows too, so the grid takes e.Visible as the final
					// answer for every row.
					e.Visible = true;
					e.Handled = true;
				}
			}
		}

		private void RefreshSheetRow(string _code, SaveMode _savemode)
		{
			// Reloads one row by code with the stock-hide flag set to false, then recomputes
			// stock, BL stock and marks for it. MarkPreProduct receives true, so the marks are not
			// limited by the search text.
			m_helper.RefreshSheetRowCommon(ModProdFindInformal.GetSqlSelect(m_parms, m_iOcode,false), _code, _savemode,
				"", true, m_bStoreHouses, m_bMutilPrice, (int)m_parms.BizMode);

			CalculateStockQtyToBox(_code);
			if (GVar.ConfigDB.AddonZalletra563Yn) CalculateStockQtyStSum(_code);

            // CP2201, CP2201IS 전용
            if (GVar.ConfigDB.AddonCp2201Yn && col_blqty.Visible == true && chkViewBL.IsChecked == false)
            {
                RefreshSheetBLStock_Cp2201();
            }

			if (m_bPreProduct && m_parms.Ccode != 0)
			{
                MarkPreProduct(true);
			}
		}

		#region DataSelect : 선택

		/// <summary>선택</summary>
		private bool DataSelect()
		{
			// The flag is set before any check, so it stays true even when the method returns
			// false.
			m_bBtnSelectYn = true;
			double qty = 0;

			DataRowView[] drvs = null;
			// The grid selection is taken first, in grid order, and is used only when
			// m_iSelectSort is 0.
			if(m_iSelectSort == 0)
			{
				if(dataGrid1.SelectedItems != null)
				{
					drvs = dataGrid1.SelectedItems.Cast<DataRowView>().ToArray();
				}
			}

			// TreeMap 열고 긁어가서 보낸경우 등.
			if(bSortChanged == false)
			{
				// AcceptChanges is skipped when the sort changed.
				m_helper.m_dtTable.AcceptChanges();
			}

			if(!m_parms.IsAllowMultiSelect)
			{
				// 단일 선택일 경우의 코드
				int iSelect = dataGrid1.View.FocusedRowHandle;

				// A negative handle means no data row has focus.
				if(iSelect < 0)
				{
					MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
					return false;
				}

				// The handle is turned into a list index to reach the DataRow behind the focused
				// row.
				DataRow drFocus = m_helper.m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];

				// Clone copies the schema, including the key. With the key cleared, rows with the
				// same code can be imported more than once without a constraint error.
				m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
				m_helper.SelectedDataTable.PrimaryKey = null;

				string sCode;

				sCode = m_helper.GetRowKey(iSelect);

				// 자동 바코드 처리
				ModProdFindInformal.BarcodeApplyQty(drFocus, m_parms.FindText);
				// BarcodeApplyQty runs before qty is read, so a quantity taken from the barcode is
				// the one passed to DataSelectSet.
				qty = double.Parse(drFocus["qty"].ToString());

				// 세트 전개 수량 초기화
				m_iSet_Cnt = 0;

				if(sCode == null)
				{
					MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
					return false;
				}

				// set_yn 0 is an ordinary product and 1 is a set. Any other value takes the box
				// branch. Rows.Find looks up sCode through m_dtTable's primary key.
				if(drFocus["set_yn"].ToString() == "0")
				{
					// 일반 상품
					m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(sCode));
				}
				else if(drFocus["set_yn"].ToString() == "1")
				{
					// 세트상품
					// 세트전개시 카운트 차감
					// 매장재고용(다중선택)
					// 접수상품에서 수술실,입원실에서 사용하기 때문에 삭제하지 않는다.
					if(m_parms.IsProdSetMulti)
					{
						// 세트상품 선택 시, 매출 등록 여부 메시지는 매장재고에서 쓸데 없기 때문에 처리해 준다.
						if (m_parms.IsProdSetNoSelect == true)
						{
							// When sets may not be selected in this mode, the user is told why and
							// the window stays open.
							MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
							return false;
						}

						// The set is expanded through DataSelectSet, and a false result returns
						// without closing.
						if(DataSelectSet(sCode, qty) == false) return false;
					}
					else
					{
						m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(sCode));
					}
				}
				else
				{
					// 박스상품(기본 박스관리(1.0))
					if(GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
					{
						// 매입,매출 전표 입력 프로그램에서 선택시 박스 구성품으로 나와야한다.(1.0에서는 책부터 설정해야함.)
						// 사실 전개를 해야하는 부분은 아니지만 로직을 동일하게 가져 가려면 해줘야한다.
						if(m_parms.IsProdSetMulti_BoxManage2)
						{
							// A failure does not stop the method: SelectedDataTable is set to null
							// and the window still closes with DialogResult true.
							if (!DataSelectSet_BoxManage2(sCode, qty))
							{
								m_helper.SelectedDataTable = null;
							}
						}
						else
						{
							// AcceptChanges() 이후 ImportRow() 해야 상품 코드가 index 로 잡힘
							m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(sCode));
						}
					}
					else
					{
						// AcceptChanges() 이후 ImportRow() 해야 상품 코드가 index 로 잡힘
						m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(sCode));
					}
				}
			}
			else
			{
				// 다중 선택일 경우의 코드

				m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
				// Remembered picks take priority over the current grid selection.
				m_helper.SelectedDataTable.PrimaryKey = null;
                if (m_parms.IsRememberProd == true && m_SelectedItems != null && m_SelectedItems.Count > 0)
                {
                    if (m_AllDataTable == null) m_AllDataTable = m_helper.m_dtTable;

                    // Sort 0 keeps the dictionary order, 1 sorts by code1, and 2 sorts by name
                    // then norm. Any other value imports nothing.
                    switch (m_iSelectSort)
                    {
                        case 0:
                            foreach (var item in m_SelectedItems)
                            {
                                SeletedDataImport(item.Value, 2);
                            }
                            break;
                        case 1:
                            foreach (var item in m_SelectedItems.OrderBy(item => item.Value["code1"]).ToArray())
                            {
                                SeletedDataImport(item.Value, 2);
                            }
                            break;
                        case 2:
                            foreach (var item in m_SelectedItems.OrderBy(item => item.Value["name"]).ThenBy(item => item.Value["norm"]).ToArray())
                            {
                                SeletedDataImport(item.Value, 2);
                            }
                            break;
                    }
                }
                else
                {
                    // With nothing selected, the focused row is selected. drvs is read again
                    // because it was taken from an empty selection earlier.
                    if (dataGrid1.SelectedItems.Count == 0)
                    {
                        if (dataGrid1.View.FocusedRowHandle < 0)
                        {
                            MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                            return false;
                        }
                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                        if (m_iSelectSort == 0)
                        {
                            if (dataGrid1.SelectedItems != null)
                            {
                                drvs = dataGrid1.SelectedItems.Cast<DataRowView>().ToArray();
                            }
                        }

                        // 수량 0 기본값 처리
                        if (m_parms.IsQtyDefaultZero == true)
                        {
                            foreach (DataRowView drv in dataGrid1.SelectedItems)
                            {
                                // When IsQtyDefaultZero is set, the quantity is reset to 0, and
                                // only for this fallback row.
                                if (drv.Row["qty"].ToString() != "0") drv.Row["qty"] = 0;
                            }
                        }
                    }

                    switch (m_iSelectSort)
                    {
                        case 0:
                            // drvs is null when the grid had no selection collection; then nothing
                            // is imported.
                            if (drvs == null) break;
                            foreach (var item in drvs)
                            {
                                SeletedDataImport(item, 1);
                            }
                            break;
                        case 1:
                            foreach (var item in dataGrid1.SelectedItems.Cast<DataRowView>().OrderBy(item => item["code1"]).ToArray())
                            {
                                SeletedDataImport(item, 1);
                            }
                            break;
                        case 2:
                            foreach (var item in dataGrid1.SelectedItems.Cast<DataRowView>().OrderBy(item => item["name"]).ThenBy(item => item["norm"]).ToArray())
                            {
                                SeletedDataImport(item, 1);
                            }
                            break;
                    }
                }
			}

            // The remembered picks are cleared only here. The early returns above keep them for
            // the next attempt.
            if (m_parms.IsRememberProd == true && m_SelectedItems != null)
            {
                m_SelectedItems.Clear();
                m_AllDataTable = null;
            }

			// DialogResult is set before Close, so the caller receives true.
			DialogResult = true;
			Close();

			return true;
		}
		#endregion

        #endregion
	}
}
