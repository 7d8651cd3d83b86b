/*
 * Turns a long result table, with one source row per entity and period, into a wide table with one
 * row per entity and one numeric column per year for the yearly view of the report. Each of the
 * three builders copies the descriptive fields from the first source row of every run of equal
 * keys. It then walks the years from the start date, adding a Date_ column to both the new table
 * and dataGrid11, filling it with SUM(sumval) over the matching source rows and adding that sum
 * into tot_amt. When more than one year is shown, a final 증감 column holds the last year minus the
 * one before. The grid columns are created here as a side effect, so their FieldName values must
 * match the DataTable column names built alongside them.
 */
using MjLib;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace J3Main
{
    /// <summary>
    /// BuySaleTypeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Builds the yearly table for customers or staff, keyed by ccode. Source rows for one
        /// ccode must be adjacent, because a new output row starts only when ccode differs from the
        /// previous row's value.
        /// </summary>
        private DataTable MakeNewTableWithBinding_year3(DataTable _table)
        {

            DataTable newTable = new DataTable();
            DateTime dealdate;
            // Only the date part of the first selected date is used. Its year becomes the first
            // year column, and each later column adds one year to it.
            dealdate = dtpDate.SelectedDate1.Date;
            // Number of year columns to create. Zero leaves only the fixed columns and no
            // difference column.
            int loopCnt = GetDiffYearCnt();

            // The fixed columns below must match the names read from each source row in the copy
            // loop. A column added here but missing from _table makes the indexer throw when the
            // row is copied.
            newTable.Columns.Add("charge_name", typeof(string));     //거래처명/담당자명
            newTable.Columns.Add("charge_name2", typeof(string));    //지역명/부서명
            newTable.Columns.Add("code", typeof(int));              //code(거래처/담당자)
            newTable.Columns.Add("cate_remarks", typeof(string));   //그룹명
            newTable.Columns.Add("tot_amt", typeof(double));
            //조회항목(거래처/담장자) start
            newTable.Columns.Add("code1", typeof(string));    //관심거래처
            newTable.Columns.Add("code2", typeof(string));    //VIP등급
            newTable.Columns.Add("comp_name", typeof(string));  //거래처대표명
            newTable.Columns.Add("zipcode", typeof(string));    //우편번호
            newTable.Columns.Add("email", typeof(string));      //이메일
            newTable.Columns.Add("faxno", typeof(string));      //팩스번호
            newTable.Columns.Add("hpno", typeof(string));       //휴대폰
            newTable.Columns.Add("telno", typeof(string));      //전화번호
            newTable.Columns.Add("address", typeof(string));    //주소
            //매입처/매출처조회> 주소2항목 추가
            if(m_isAddrView)
                newTable.Columns.Add("address2", typeof(string));    //주소
            newTable.Columns.Add("userdefine1", typeof(string));    //적립율
            newTable.Columns.Add("userdefine2", typeof(string));    //발행사유
            newTable.Columns.Add("userdefine3", typeof(string));    //상태
            //20170512 웹링크3차
            if (GVar.ConfigDB.AddonWeblink)
            {
                // With the add-on enabled, the table also gets userdefine4 to userdefine16 as text
                // and wlcharge_name1 to wlcharge_name8 as int, 21 extra columns. The same flag
                // gates the matching copy below, so both places must use the same ranges.
                for (int i = 4; i <= 16; i++)
                    newTable.Columns.Add(string.Format("userdefine{0}", i), typeof(string));
                for (int i = 1; i <= 8; i++)
                    newTable.Columns.Add(string.Format("wlcharge_name{0}", i), typeof(int));

            }

            newTable.Columns.Add("customercategory1", typeof(string));    //고객분류
            newTable.Columns.Add("customercategory2", typeof(string));    //고객분류
            newTable.Columns.Add("customercategory3", typeof(string));    //고객분류
            //조회항목(거래처/담장자) end

            int nCnt = -1;

            // nCnt starts at -1, so the first source row opens an output row unless its ccode is
            // itself -1. The loop emits one row per run of equal ccode: ccodes 5, 5, 7, 5 yield
            // three rows, for 5, 7 and 5 again, so the source is expected to be sorted by ccode.
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                if (nCnt != (int)_table.Rows[i]["ccode"])
                {
                    nCnt = (int)_table.Rows[i]["ccode"];

                    // Descriptive fields come only from the first source row of the run. Later
                    // rows with the same ccode contribute only through the yearly sums below.
                    var newRowForm = newTable.NewRow();
                    newRowForm["charge_name"] = _table.Rows[i]["name"];
                    newRowForm["charge_name2"] = _table.Rows[i]["name2"];
                    newRowForm["code"] = _table.Rows[i]["ccode"];
                    newRowForm["cate_remarks"] = _table.Rows[i]["comp_alias"];
                    // tot_amt starts from this first row's source value, and the year loop below
                    // adds each yearly sum to it. The final value is that starting value plus
                    // every yearly sum.
                    newRowForm["tot_amt"] = _table.Rows[i]["tot_amt"];
                    //조회항목(거래처/담당자) start
                    newRowForm["code1"] = _table.Rows[i]["code1"];
                    newRowForm["code2"] = _table.Rows[i]["code2"];
                    newRowForm["comp_name"] = _table.Rows[i]["comp_name"];
                    newRowForm["zipcode"] = _table.Rows[i]["zipcode"];
                    newRowForm["email"] = _table.Rows[i]["email"];
                    newRowForm["faxno"] = _table.Rows[i]["faxno"];
                    newRowForm["hpno"] = _table.Rows[i]["hpno"];
                    newRowForm["telno"] = _table.Rows[i]["telno"];
                    newRowForm["address"] = _table.Rows[i]["address"];
                    //매입처/매출처조회> 주소2항목 추가
                    if (m_isAddrView)
                        newRowForm["address2"] = _table.Rows[i]["address2"];
                    newRowForm["userdefine1"] = _table.Rows[i]["userdefine1"];
                    newRowForm["userdefine2"] = _table.Rows[i]["userdefine2"];
                    newRowForm["userdefine3"] = _table.Rows[i]["userdefine3"];
                    //20170512 웹링크3차
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        // Copies the same 21 add-on columns created above. These names must exist
                        // in _table whenever the add-on flag is on.
                        for (int j3 = 4; j3 <= 16; j3++)
                            newRowForm[string.Format("userdefine{0}", j3)] = _table.Rows[i][string.Format("userdefine{0}", j3)];
                        for (int i3 = 1; i3 <= 8; i3++)
                            newRowForm[string.Format("wlcharge_name{0}", i3)] = _table.Rows[i][string.Format("wlcharge_name{0}", i3)];
                    }
                    newRowForm["customercategory1"] = _table.Rows[i]["customercategory1"];
                    newRowForm["customercategory2"] = _table.Rows[i]["customercategory2"];
                    newRowForm["customercategory3"] = _table.Rows[i]["customercategory3"];
                    //조회항목(거래처/담당자) end
                    newTable.Rows.Add(newRowForm);
                }
            }

            // One pass per year: create the grid column, add the table column under the same field
            // name, set its format and summary, then fill it for every output row.
            for (int i = 0; i < loopCnt; i++)
            {
                DevExpress.Xpf.Grid.GridColumn col = new DevExpress.Xpf.Grid.GridColumn();
                // Four-digit year of column i, used both as the header and as the text matched
                // against the source dealdate. The source dealdate must therefore hold the year in
                // the same yyyy form. For start year Y and loopCnt 3, the headers are Y, Y+1 and
                // Y+2.
                var strdealdate = dealdate.AddYears(i).ToString("yyyy");
                col.Header = strdealdate;
                // Name uses the loop index while FieldName uses the year text, so the first column
                // is named Date_0 but bound to Date_ plus the start year. The difference column
                // later reads values by the year-based field name.
                col.Name = "Date_" + i.ToString();
                col.FieldName = "Date_" + col.Header.ToString();
                col.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;

                // The table column has to exist before the fill loop below assigns
                // newRow[col.FieldName].
                newTable.Columns.Add(col.FieldName, typeof(double));
                dataGrid11.Columns.Add(col);

                bool? bPrice = this.radioPrice11.IsChecked;
                // A checked price radio button selects the price decimal setting; otherwise the
                // amount setting is used. A null IsChecked counts as unchecked because of the ==
                // true comparison.
                int nDecNum = bPrice == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                dataGrid11.SetColumnTypeNumber(col.FieldName, nDecNum, false, false, true, false);
                // Each year column gets a group summary with the same decimal count. The
                // difference column below gets number formatting but no summary.
                dataGrid11.AddGroupSummary(col.FieldName, nDecNum, false);

                foreach (DataRow newRow in newTable.Rows)
                {
                    // Sums sumval over every source row with this ccode and year, not just the
                    // adjacent run, so a ccode split into two runs gets the full total on each of
                    // its rows. Compute returns DBNull when no row matches, and the result passes
                    // through GMod.ConvertToDouble before it is stored.
                    newRow[col.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval)", string.Format("ccode = {0} AND dealdate = '{1}'", newRow["code"], strdealdate)));
                    newRow["tot_amt"] = GMod.ConvertToDouble(newRow["tot_amt"]) + GMod.ConvertToDouble(newRow[col.FieldName]);
                }
            }
            //전년 대비 증감
            if (loopCnt > 1)
            {
                DevExpress.Xpf.Grid.GridColumn col = new DevExpress.Xpf.Grid.GridColumn();
                // The header names the last two years, later one first. With start year Y and
                // loopCnt 3 it reads 증감(Y+2 - Y+1).
                col.Header = "증감(" + dealdate.AddYears(loopCnt - 1).ToString("yyyy") + " - " + dealdate.AddYears(loopCnt - 2).ToString("yyyy") + ")";
                col.Name = "증감";
                col.FieldName = "증감";
                col.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;

                newTable.Columns.Add(col.FieldName, typeof(double));
                dataGrid11.Columns.Add(col);

                bool? bPrice = this.radioPrice11.IsChecked;
                int nDecNum = bPrice == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                dataGrid11.SetColumnTypeNumber(col.FieldName, nDecNum, false, false, true, false);


                foreach (DataRow newRow in newTable.Rows)
                {
                    // The difference is the last year minus the year before, read back by the
                    // year-based field names. The casts rely on both cells holding a double, which
                    // the fill loop above has set on every row.
                    newRow[col.FieldName] = ((double)newRow["Date_" + dealdate.AddYears(loopCnt - 1).ToString("yyyy")] - (double)newRow["Date_" + dealdate.AddYears(loopCnt - 2).ToString("yyyy")]);
                }
            }
            // The returned table holds the fixed columns, then loopCnt year columns, then 증감 when
            // loopCnt exceeds 1. dataGrid11 has already received the matching grid columns.
            return newTable;

        }

        /// <summary>
        /// Builds the yearly table for items, keying rows by code plus product name plus norm. It
        /// can also add shipment quantity, growth target and achievement columns filled from a
        /// separate lookup table.
        /// </summary>
        private DataTable MakeNewTableWithBinding_year4(DataTable _table)
        {
            DataTable newTable = new DataTable();
            DateTime dealdate;
            dealdate = dtpDate.SelectedDate1.Date;
            int loopCnt = GetDiffYearCnt();
            string strTmp;

            newTable.Columns.Add("code", typeof(int)); //코드
            newTable.Columns.Add("code1", typeof(string)); //관심거래처
            newTable.Columns.Add("cate_remarks", typeof(string)); //품명
            newTable.Columns.Add("norm", typeof(string));  //규격
            newTable.Columns.Add("tot_amt", typeof(double));	//총합계
            newTable.Columns.Add("maker_name", typeof(string)); //제조사
            newTable.Columns.Add("prod_wt", typeof(double));		//중량
            newTable.Columns.Add("unit", typeof(string));		//단위
            newTable.Columns.Add("pcode2", typeof(string));		//닷넷바코드
            newTable.Columns.Add("stock_fqty", typeof(double));	//재고수량
            newTable.Columns.Add("set_yn", typeof(int));		//세트상품	
            newTable.Columns.Add("color", typeof(double));		//칼라
            newTable.Columns.Add("color_name", typeof(string));	//칼라명

            // strTmp holds the previous source row's key. Starting it empty means the first row
            // opens an output row unless its own key is also empty.
            strTmp = string.Empty;

            for (int i = 0; i < _table.Rows.Count; i++)
            {
                // The key is code followed by prod_name and norm, each upper-cased and trimmed.
                // Adjacent names that differ only in case or outer spaces therefore share a run:
                // code 12, prod_name " bolt" and norm "m8" give the key 12BOLTM8.
                if (strTmp != _table.Rows[i]["code"].ToString() + _table.Rows[i]["prod_name"].ToString().ToUpper().Trim() + _table.Rows[i]["norm"].ToString().ToUpper().Trim())
                {
                    strTmp = _table.Rows[i]["code"].ToString() + _table.Rows[i]["prod_name"].ToString().ToUpper().Trim() + _table.Rows[i]["norm"].ToString().ToUpper().Trim();

                    var newRowForm = newTable.NewRow();
                    newRowForm["code"] = _table.Rows[i]["code"]; //코드
                    newRowForm["cate_remarks"] = _table.Rows[i]["prod_name"];//품명
                    newRowForm["norm"] = _table.Rows[i]["norm"];//규격
                    // As in the other builders, tot_amt starts from the first row's value and
                    // grows by each yearly sum.
                    newRowForm["tot_amt"] = _table.Rows[i]["tot_amt"];//총합계
                    //조회항목
                    newRowForm["code1"] = _table.Rows[i]["code1"]; //관심거래처
                    newRowForm["maker_name"] = _table.Rows[i]["maker_name"]; //제조사
                    newRowForm["prod_wt"] = _table.Rows[i]["prod_wt"];//중량
                    newRowForm["unit"] = _table.Rows[i]["unit"];//단위
                    newRowForm["pcode2"] = _table.Rows[i]["pcode2"]; //닷넷바코드
                    newRowForm["stock_fqty"] = _table.Rows[i]["stock_fqty"];//재고수량
                    newRowForm["set_yn"] = _table.Rows[i]["set_yn"];//세트상품
                    newRowForm["color"] = _table.Rows[i]["color"];//칼라
                    newRowForm["color_name"] = _table.Rows[i]["color_name"];//칼라명
                    newTable.Rows.Add(newRowForm);
                }
            }

            for (int i = 0; i < loopCnt; i++)
            {
                DevExpress.Xpf.Grid.GridColumn col = new DevExpress.Xpf.Grid.GridColumn();
                var strdealdate = dealdate.AddYears(i).ToString("yyyy");
                col.Header = strdealdate;
                col.Name = "Date_" + i.ToString();
                col.FieldName = "Date_" + col.Header.ToString();
                col.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;

                newTable.Columns.Add(col.FieldName, typeof(double));
                dataGrid11.Columns.Add(col);

                bool? bPrice = this.radioPrice11.IsChecked;
                int nDecNum = bPrice == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                dataGrid11.SetColumnTypeNumber(col.FieldName, nDecNum, false, false, true, false);
                dataGrid11.AddGroupSummary(col.FieldName, nDecNum, false);

                foreach (DataRow newRow in newTable.Rows)
                {
                    // The yearly sum filters on code, product name, norm and year. Name and norm
                    // pass through GMod.CnvSQLData before being placed in single quotes. Unlike
                    // the run key above, these are the stored values, not upper-cased or trimmed
                    // ones.
                    newRow[col.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval)", string.Format("code = {0} AND prod_name = '{1}' AND norm = '{2}' AND dealdate = '{3}'",
                        newRow["code"], GMod.CnvSQLData(newRow["cate_remarks"].ToString(), true), GMod.CnvSQLData(newRow["norm"].ToString(), true), strdealdate)));
                    // Adds this year's sum into the running row total, the same way the other
                    // builders do.
                    newRow["tot_amt"] = GMod.ConvertToDouble(newRow["tot_amt"]) + GMod.ConvertToDouble(newRow[col.FieldName]);
                }
            }

            //출고실적 전, 전전년 대비 실적 추가
            if (GVar.ConfigDB.AddonAllalor && m_bAllalor_2022)
            {

                // This block runs only when both the add-on setting and m_bAllalor_2022 are true.
                // Its quantity columns use the same decimal count as the year columns.
                bool? bPrice = this.radioPrice11.IsChecked;
                 int nDecNum = bPrice == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                // Each of the five extra columns defaults to 0, so a row that finds no single
                // match in the lookup below keeps 0 in all of them.
                System.Data.DataColumn year_2_qty_mt = new System.Data.DataColumn("year_2_qty_mt", typeof(double)) { DefaultValue = 0 };
                newTable.Columns.Add(year_2_qty_mt);
                System.Data.DataColumn year_1_qty_mt = new System.Data.DataColumn("year_1_qty_mt", typeof(double)) { DefaultValue = 0 };
                newTable.Columns.Add(year_1_qty_mt);
                System.Data.DataColumn year_0_qty_mt = new System.Data.DataColumn("year_0_qty_mt", typeof(double)) { DefaultValue = 0 };
                newTable.Columns.Add(year_0_qty_mt);
                System.Data.DataColumn year_gr = new System.Data.DataColumn("year_gr", typeof(double)) { DefaultValue = 0 };
                newTable.Columns.Add(year_gr);
                System.Data.DataColumn year_work_goal = new System.Data.DataColumn("year_work_goal", typeof(double)) { DefaultValue = 0 };
                newTable.Columns.Add(year_work_goal);

                // Grid columns for the three yearly quantities, the growth target and the
                // achievement rate are added in this order. They come after the year columns and
                // before the difference column.
                DevExpress.Xpf.Grid.GridColumn year_2_qty_mtcol = new DevExpress.Xpf.Grid.GridColumn();
                year_2_qty_mtcol.Header = "Y-2년출고량";
                year_2_qty_mtcol.Name = "col_year_2_qty_mt";
                year_2_qty_mtcol.FieldName = "year_2_qty_mt";
                year_2_qty_mtcol.Width = 90;
                year_2_qty_mtcol.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                this.dataGrid11.Columns.Add(year_2_qty_mtcol);
                dataGrid11.SetColumnTypeNumber(year_2_qty_mtcol.FieldName, nDecNum, false, false, true, false);
                dataGrid11.AddGroupSummary(year_2_qty_mtcol.FieldName, nDecNum, false);

                DevExpress.Xpf.Grid.GridColumn year_1_qty_mtcol = new DevExpress.Xpf.Grid.GridColumn();
                year_1_qty_mtcol.Header = "Y-1년출고량";
                year_1_qty_mtcol.Name = "col_year_1_qty_mt";
                year_1_qty_mtcol.FieldName = "year_1_qty_mt";
                year_1_qty_mtcol.Width = 90;
                year_1_qty_mtcol.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                this.dataGrid11.Columns.Add(year_1_qty_mtcol);
                dataGrid11.SetColumnTypeNumber(year_1_qty_mtcol.FieldName, nDecNum, false, false, true, false);
                dataGrid11.AddGroupSummary(year_1_qty_mtcol.FieldName, nDecNum, false);

                DevExpress.Xpf.Grid.GridColumn year_0_qty_mtcol = new DevExpress.Xpf.Grid.GridColumn();
                year_0_qty_mtcol.Header = "Y년출고량";
                year_0_qty_mtcol.Name = "col_year_0_qty_mt";
                year_0_qty_mtcol.FieldName = "year_0_qty_mt";
                year_0_qty_mtcol.Width = 90;
                year_0_qty_mtcol.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                this.dataGrid11.Columns.Add(year_0_qty_mtcol);
                dataGrid11.SetColumnTypeNumber(year_0_qty_mtcol.FieldName, nDecNum, false, false, true, false);
                dataGrid11.AddGroupSummary(year_0_qty_mtcol.FieldName, nDecNum, false);

                DevExpress.Xpf.Grid.GridColumn year_grcol = new DevExpress.Xpf.Grid.GridColumn();
                year_grcol.Header = "목표성장율";
                year_grcol.Name = "col_year_gr";
                year_grcol.FieldName = "year_gr";
                year_grcol.Width = 80;
                year_grcol.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                this.dataGrid11.Columns.Add(year_grcol);
                // Growth and achievement are shown as percentages with two decimals and get no
                // group summary.
                dataGrid11.SetColumnTypePercent(year_grcol.FieldName, 2, true);

                DevExpress.Xpf.Grid.GridColumn year_work_goalcol = new DevExpress.Xpf.Grid.GridColumn();
                year_work_goalcol.Header = "전년대비현재달성율";
                year_work_goalcol.Name = "col_year_work_goal";
                year_work_goalcol.FieldName = "year_work_goal";
                year_work_goalcol.Width = 120;
                year_work_goalcol.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                this.dataGrid11.Columns.Add(year_work_goalcol);
                dataGrid11.SetColumnTypePercent(year_work_goalcol.FieldName, 2, true);
            
                //목표실적치 저장
                SetYearGrid();

                // dtGrid comes back from RefreshEtcInfo, which receives newTable. A null or empty
                // result leaves every extra column at its default.
                DataTable dtGrid = null;
                //출고실적 전, 전전년 대비 실적 로드
                double dY0Qty, dY1Qty, dGrowth;
                double dResultCalc = 0;
                RefreshEtcInfo(newTable, out dtGrid);
                if (dtGrid != null && dtGrid.Rows.Count > 0)
                {
                    foreach (DataRow newRow in newTable.Rows)
                    {
                        // Looks up the lookup row whose pcode equals the item row's code. One code
                        // can appear on several item rows with different names or norms, and each
                        // of those rows reads the same lookup row.
                        DataRow[] row = dtGrid.Select("pcode = " + newRow["code"].ToString());
                        // Only an exact single match is applied. No match, or several matches,
                        // leaves the row at its defaults.
                        if (row.Length == 1)
                        {
                            dY0Qty = 0;
                            dY1Qty = 0;
                            dGrowth = 0;

                            // The three quantities and the growth rate are stored as they come,
                            // then parsed again from their text for the calculation. An empty
                            // value would make Double.Parse throw.
                            newRow["year_0_qty_mt"] = row[0]["y0_qty"];
                            newRow["year_1_qty_mt"] = row[0]["y1_qty"];
                            newRow["year_2_qty_mt"] = row[0]["y2_qty"];
                            newRow["year_gr"] = row[0]["growth_rate"];
                            dY0Qty = Double.Parse(row[0]["y0_qty"].ToString());
                            dY1Qty = Double.Parse(row[0]["y1_qty"].ToString());
                            dGrowth = Double.Parse(row[0]["growth_rate"].ToString());

                            // The guard tests Y-1 times (1 + growth/100), and the value stored
                            // below is Y0 divided by that target, times 100. For
                            // example, Y0=120, Y-1=100 and growth 0 give 120. When growth is -100 the guard
                            // gives 0 even though Y-1 is non-zero.
                            if ((dY1Qty + (dY1Qty * (dGrowth / 100))) == 0)//0이면 분모 계산 불가
                            {
                                newRow["year_work_goal"] = 0;
                            }
                            else
                            {
                                // For example, Y0=90, Y-1=100 and growth 20 give a target of 120
                                // and a stored value of 75.
                                dResultCalc = (dY0Qty / (dY1Qty + (dY1Qty * (dGrowth / 100)))) * 100;
                                newRow["year_work_goal"] = dResultCalc;
                            }
                            // AcceptChanges marks the updated row as unchanged, so these values do
                            // not appear as pending edits in the row state.
                            newRow.AcceptChanges();
                        }
                    }
                }

            }

            //전년 대비 증감
            if (loopCnt > 1)
            {
                // Same difference column as in the other builders. It is added after the extra
                // columns, so it sits last in the grid.
                DevExpress.Xpf.Grid.GridColumn col = new DevExpress.Xpf.Grid.GridColumn();
                col.Header = "증감(" + dealdate.AddYears(loopCnt - 1).ToString("yyyy") + " - " + dealdate.AddYears(loopCnt - 2).ToString("yyyy") + ")";
                col.Name = "증감";
                col.FieldName = "증감";
                col.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;

                newTable.Columns.Add(col.FieldName, typeof(double));
                dataGrid11.Columns.Add(col);

                bool? bPrice = this.radioPrice11.IsChecked;
                int nDecNum = bPrice == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                dataGrid11.SetColumnTypeNumber(col.FieldName, nDecNum, false, false, true, false);

                foreach (DataRow newRow in newTable.Rows)
                {
                    newRow[col.FieldName] = ((double)newRow["Date_" + dealdate.AddYears(loopCnt - 1).ToString("yyyy")] - (double)newRow["Date_" + dealdate.AddYears(loopCnt - 2).ToString("yyyy")]);
                }
            }
            return newTable;

        }

        /// <summary>
        /// Builds the yearly table for groups, keyed by code1. The code and code1 columns both
        /// receive the source code1, and oname is carried over from the first row of each run.
        /// </summary>
        private DataTable MakeNewTableWithBinding_year5(DataTable _table)
        {

            DataTable newTable = new DataTable();
            DateTime dealdate;
            dealdate = dtpDate.SelectedDate1.Date;
            int loopCnt = GetDiffYearCnt();

            newTable.Columns.Add("code", typeof(int));								//코드		
            newTable.Columns.Add("cate_remarks", typeof(string));					//그룹명				
            newTable.Columns.Add("tot_amt", typeof(double));						//Row총합
            //조회항목(그룹별추이/품목별추이)
            newTable.Columns.Add("code1", typeof(int));     //그룹명(품목)코드
            newTable.Columns.Add("oname", typeof(string)); //업체명-(경동,현대로지스..)

            // -1 lets the first source row open an output row. Rows sharing a code1 must be
            // adjacent to stay on one output row.
            int nCnt = -1;

            //기존데이터 복사
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                // The cast requires the source code1 to hold an int, which matches the int type of
                // the code and code1 columns here.
                if (nCnt != (int)_table.Rows[i]["code1"])
                {
                    nCnt = (int)_table.Rows[i]["code1"];

                    var newRowForm = newTable.NewRow();
                    newRowForm["code"] = _table.Rows[i]["code1"];						    //코드		
                    newRowForm["cate_remarks"] = _table.Rows[i]["cate_remarks"];			//그룹명				
                    newRowForm["tot_amt"] = _table.Rows[i]["tot_amt"];						//Row총합
                    //조회항목(그룹별추이/품목별추이)
                    newRowForm["code1"] = _table.Rows[i]["code1"];							//그룹명(품목)코드
                    newRowForm["oname"] = _table.Rows[i]["oname"];							//업체명-(경동,현대로지스..)
                    newTable.Rows.Add(newRowForm);
                }
            }

            //그룹명 -> 날짜별 조회
            for (int i = 0; i < loopCnt; i++)
            {
                DevExpress.Xpf.Grid.GridColumn col = new DevExpress.Xpf.Grid.GridColumn();
                var strdealdate = dealdate.AddYears(i).ToString("yyyy");
                col.Header = strdealdate;
                col.Name = "Date_" + i.ToString();
                col.FieldName = "Date_" + col.Header.ToString();
                col.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;

                newTable.Columns.Add(col.FieldName, typeof(double));
                dataGrid11.Columns.Add(col);

                bool? bPrice = this.radioPrice11.IsChecked;
                int nDecNum = bPrice == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                dataGrid11.SetColumnTypeNumber(col.FieldName, nDecNum, false, false, true, false);
                dataGrid11.AddGroupSummary(col.FieldName, nDecNum, false);

                foreach (DataRow newRow in newTable.Rows)
                {
                    // Sums by code1 and year, the same key used to build the rows, so split runs
                    // of one code1 each get the full yearly total.
                    newRow[col.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval)", string.Format("code1 = {0} AND dealdate = '{1}'", newRow["code1"], strdealdate)));
                    newRow["tot_amt"] = GMod.ConvertToDouble(newRow["tot_amt"]) + GMod.ConvertToDouble(newRow[col.FieldName]);
                }
            }

            //전년 대비 증감
            if (loopCnt > 1)
            {
                DevExpress.Xpf.Grid.GridColumn col = new DevExpress.Xpf.Grid.GridColumn();
                col.Header = "증감(" + dealdate.AddYears(loopCnt - 1).ToString("yyyy") + " - " + dealdate.AddYears(loopCnt - 2).ToString("yyyy") + ")";
                col.Name = "증감";
                col.FieldName = "증감";
                col.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;

                newTable.Columns.Add(col.FieldName, typeof(double));
                dataGrid11.Columns.Add(col);

                bool? bPrice = this.radioPrice11.IsChecked;
                int nDecNum = bPrice == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                dataGrid11.SetColumnTypeNumber(col.FieldName, nDecNum, false, false, true, false);

                foreach (DataRow newRow in newTable.Rows)
                {
                    // Last year minus the year before, read through the year-based field names
                    // filled above.
                    newRow[col.FieldName] = ((double)newRow["Date_" + dealdate.AddYears(loopCnt - 1).ToString("yyyy")] - (double)newRow["Date_" + dealdate.AddYears(loopCnt - 2).ToString("yyyy")]);
                }
            }
            // dataGrid11 already holds the year and difference columns matching this table.
            return newTable;

        }
    }
}
