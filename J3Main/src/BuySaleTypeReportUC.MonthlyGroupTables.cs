/*
 * Turns a flat result set of per-month rows into a pivot table with one row per group and one
 * numeric column per month in the selected range, and adds matching columns to dataGrid5 as it
 * goes. The three builders differ in grouping key and carried fields: product (code, name, norm),
 * code1 with a preference for the logged-in office's row, and customer (ccode with gcode). Each
 * first collapses consecutive source rows sharing a key, then walks the months counted by
 * GetDiffMonthCnt. For each month it sums sumval (amount) and sumval2 (quantity) from the source
 * with DataTable.Compute and keeps running totals and averages. The radio buttons decide which
 * measures get columns, and the product builder can also append yearly shipment columns filled
 * from RefreshEtcInfo.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Data;
using System.ComponentModel;

using DevExpress.Xpf.Grid;

using MjWpfForms;
using MjWpfControls;

using MjLib;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// BuySaleTypeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Builds the product-level pivot. The source must be ordered so that rows of one product
        /// are adjacent, because a new output row is opened only when the key differs from the
        /// previous row's key.
        /// </summary>
        private DataTable MakeNewTableWithBinding4(DataTable _table)
        {
            
            // A fresh table is built on every call, so month column names start clean here, while
            // the matching grid columns are appended to dataGrid5 without removing any.
            DataTable table = new DataTable();

            // The range starts at the first picker date; only its year and month matter, since
            // each month key is formatted as yyyy-MM.
            DateTime SelectedDate = dtpDate.SelectedDate1.Date;
            // Inclusive month count that the month loop walks; it is also the divisor for every
            // average.
            int diffmcnt = GetDiffMonthCnt();
            // code, cate_remarks and norm carry the product identity, the other fields are display
            // values copied from the source, and per-month columns are appended later.
            table.Columns.Add("code", typeof(int));
            table.Columns.Add("code1", typeof(string));
            table.Columns.Add("cate_remarks", typeof(string));
            table.Columns.Add("norm", typeof(string));
            table.Columns.Add("tot_amt", typeof(double));

            table.Columns.Add("maker_name", typeof(string));
            table.Columns.Add("prod_wt", typeof(double));
            table.Columns.Add("unit", typeof(string));
            table.Columns.Add("pcode2", typeof(string));
            table.Columns.Add("stock_fqty", typeof(double));
            table.Columns.Add("set_yn", typeof(int));
            table.Columns.Add("color", typeof(double));
            table.Columns.Add("color_name", typeof(string));
            table.Columns.Add("avg_amt", typeof(double));
            table.Columns.Add("prod_remarks", typeof(string));
            table.Columns.Add("user_define1", typeof(string));
            table.Columns.Add("user_define2", typeof(string));
            table.Columns.Add("user_define3", typeof(string));
            table.Columns.Add("user_define4", typeof(string));
            table.Columns.Add("user_define5", typeof(string));
            table.Columns.Add("user_define6", typeof(string));
            table.Columns.Add("user_define7", typeof(string));
            table.Columns.Add("user_define8", typeof(string));
            table.Columns.Add("user_define9", typeof(string));
            table.Columns.Add("user_define10", typeof(string));
            table.Columns.Add("cust_buy_name", typeof(string));

            // Quantity totals are accumulated month by month in the loop below.
            table.Columns.Add("tot_qty", typeof(double));
            table.Columns.Add("avg_qty", typeof(double));

            // Key of the previous source row; comparing against it, rather than searching the
            // table, is what makes grouping depend on source order.
            string compStr = string.Empty;

            // Descriptive values come from the first source row of each run; later rows of the run
            // contribute only through the monthly sums.
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                // The key joins code with the upper-cased, trimmed name and norm, so names
                // differing only in case or surrounding spaces fall into one group when code and
                // norm match.
                if (compStr != _table.Rows[i]["code"].ToString()+ _table.Rows[i]["prod_name"].ToString().ToUpper().Trim() + _table.Rows[i]["norm"].ToString().ToUpper().Trim() )
                {
                    compStr = _table.Rows[i]["code"].ToString() + _table.Rows[i]["prod_name"].ToString().ToUpper().Trim() + _table.Rows[i]["norm"].ToString().ToUpper().Trim();
                    DataRow dr = table.NewRow();
                    dr["code"] = _table.Rows[i]["code"];
                    // The product name is stored as cate_remarks and later used as the prod_name
                    // value in the monthly filter, so it keeps the first row's spelling.
                    dr["cate_remarks"] = _table.Rows[i]["prod_name"];
                    dr["norm"] = _table.Rows[i]["norm"];
                    // tot_amt starts from this source row's tot_amt and the monthly amount sums
                    // are added onto it.
                    dr["tot_amt"] = _table.Rows[i]["tot_amt"];

                    dr["code1"] = _table.Rows[i]["code1"];
                    dr["maker_name"] = _table.Rows[i]["maker_name"];
                    dr["prod_wt"] = _table.Rows[i]["prod_wt"];
                    dr["unit"] = _table.Rows[i]["unit"];
                    dr["pcode2"] = _table.Rows[i]["pcode2"];
                    dr["stock_fqty"] = _table.Rows[i]["stock_fqty"];
                    dr["set_yn"] = _table.Rows[i]["set_yn"];
                    dr["color"] = _table.Rows[i]["color"];
                    dr["color_name"] = _table.Rows[i]["color_name"];
                    dr["prod_remarks"] = _table.Rows[i]["prod_remarks"];
                    dr["user_define1"] = _table.Rows[i]["user_define1"];
                    dr["user_define2"] = _table.Rows[i]["user_define2"];
                    dr["user_define3"] = _table.Rows[i]["user_define3"];
                    dr["user_define4"] = _table.Rows[i]["user_define4"];
                    dr["user_define5"] = _table.Rows[i]["user_define5"];
                    dr["user_define6"] = _table.Rows[i]["user_define6"];
                    dr["user_define7"] = _table.Rows[i]["user_define7"];
                    dr["user_define8"] = _table.Rows[i]["user_define8"];
                    dr["user_define9"] = _table.Rows[i]["user_define9"];
                    dr["user_define10"] = _table.Rows[i]["user_define10"];
                    dr["cust_buy_name"] = _table.Rows[i]["cust_buy_name"];
                    // tot_qty needs a numeric starting value because the month loop adds to it.
                    dr["tot_qty"] = 0;
                    table.Rows.Add(dr);
                }
            }


             
            // One pass per month from SelectedDate1's month forward; for a range of 2023-11 to
            // 2024-02, i runs 0 to 3 and gives 2023-11, 2023-12, 2024-01 and 2024-02.
            for (int i = 0; i < diffmcnt; i++)
            {
                string fieldName;

                DateTime dt = SelectedDate.AddMonths(i);
                // This yyyy-MM string is both part of the column header and the value compared
                // with the source dealdate column, so dealdate must hold months in this form.
                string addMonthStr = dt.ToString("yyyy-MM");

                GridColumn col2 = null;
                // Quantity and amount columns are made independently; if neither radio is checked,
                // no month columns are added and the totals keep their starting values.
                if (radioQty.IsChecked == true)
                {
                    col2 = new GridColumn();
                    col2.Header = addMonthStr + " " + J3Main.Properties.Resources.Str00092; // 수량
                    col2.Name = "Date_" + i.ToString() + "_qty";

                    // The field name is derived from the header, so it holds the month plus the
                    // localized resource text; the table column and the grid column share this
                    // name, which is what binds them.
                    fieldName = "Date_" + col2.Header.ToString();
                    col2.FieldName = fieldName;
                    col2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    table.Columns.Add(col2.FieldName, typeof(double));

                    dataGrid5.Columns.Add(col2);
                    // Quantity columns are formatted with the amount decimal setting, while amount
                    // columns below use the price decimal setting.
                    dataGrid5.SetColumnTypeNumber(col2.FieldName, GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                }


                GridColumn col3 = null;
                if (radioPrice.IsChecked == true)
                {
                    col3 = new GridColumn();
                    col3.Header = addMonthStr + " " + J3Main.Properties.Resources.Str00442; // 금액 
                    col3.Name = "Date_" + i.ToString() + "_amt";

                    // Amount columns follow the same naming pattern with the amount resource text.
                    fieldName = "Date_" + (col3.Header.ToString());
                    col3.FieldName = fieldName;
                    col3.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    table.Columns.Add(col3.FieldName, typeof(double));

                    dataGrid5.Columns.Add(col3);
                    dataGrid5.SetColumnTypeNumber(col3.FieldName, GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                }

                // Every output row already exists before this loop, so each month's value is
                // filled for every group.
                foreach (DataRow dr in table.Rows)
                {
                    // The filter matches the group's code, name and norm, with name and norm
                    // passed through GMod.CnvSQLData before being placed in quotes, plus the month
                    // string.
                    string whereStr = string.Format("code = {0} AND prod_name = '{1}' AND norm = '{2}' AND dealdate = '{3}'"
                                            , dr["code"]
                                            , GMod.CnvSQLData(dr["cate_remarks"].ToString(), true)
                                            , GMod.CnvSQLData(dr["norm"].ToString(), true)
                                            , addMonthStr);

                    // The column variable of the measure that was not chosen stays null, which
                    // skips its update.
                    if (col3 != null)
                    {
                        // The group's sum of sumval for this month goes into the month column and
                        // onto the running total.
                        dr[col3.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval)", whereStr));
                        dr["tot_amt"] = GMod.ConvertToDouble(dr["tot_amt"]) + GMod.ConvertToDouble(dr[col3.FieldName]);
                        // The average is recomputed each month over the full month count, so only
                        // after the last month does it equal total divided by months; amounts 10,
                        // 0 and 20 over 3 months give a total of 30 and an average of 10.
                        dr["avg_amt"] = GMod.ConvertToDouble(dr["tot_amt"]) / diffmcnt;
                    }

                    if (col2 != null)
                    {
                        // Same accumulation for quantity, using sumval2 and the quantity total.
                        dr[col2.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval2)", whereStr));
                        dr["tot_qty"] = GMod.ConvertToDouble(dr["tot_qty"]) + GMod.ConvertToDouble(dr[col2.FieldName]);
                        dr["avg_qty"] = GMod.ConvertToDouble(dr["tot_qty"]) / diffmcnt;
                    }
                }
            }



            // Yearly shipment columns are added only when the addon flag and m_bAllalor_2022 are
            // both set.
            if (GVar.ConfigDB.AddonAllalor)
            {
                if (m_bAllalor_2022)
                {
                    // These columns take the price decimal count when the amount view is chosen
                    // and the amount decimal count otherwise.
                    int decpoint = (radioPrice.IsChecked == true) ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;

                    // Five numeric columns for the year-2, year-1 and current-year quantities, the
                    // growth rate and the achievement rate, each with a default value of 0.
                    DataColumn col4 = new DataColumn("year_2_qty_mt", typeof(double));
                    col4.DefaultValue = 0;
                    table.Columns.Add(col4);

                    DataColumn col5 = new DataColumn("year_1_qty_mt", typeof(double));
                    col5.DefaultValue = 0;
                    table.Columns.Add(col5);

                    DataColumn col6 = new DataColumn("year_0_qty_mt", typeof(double));
                    col6.DefaultValue = 0;
                    table.Columns.Add(col6);

                    DataColumn col7 = new DataColumn("year_gr", typeof(double));
                    col7.DefaultValue = 0;
                    table.Columns.Add(col7);

                    DataColumn col8 = new DataColumn("year_work_goal", typeof(double));
                    col8.DefaultValue = 0;
                    table.Columns.Add(col8);


                    // Each of the three yearly quantity columns gets a fixed width, numeric
                    // formatting and a Sum group summary.
                    GridColumn col_grid4 = new GridColumn();
                    col_grid4.Header = "Y-2년출고량";
                    col_grid4.Name = "col_year_2_qty_mt";
                    col_grid4.FieldName = col4.ColumnName;
                    col_grid4.Width = 90;
                    col_grid4.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    dataGrid5.Columns.Add(col_grid4);
                    dataGrid5.SetColumnTypeNumber(col_grid4.FieldName, decpoint, false, false, true, false);
                    dataGrid5.AddGroupSummary(col_grid4.FieldName, decpoint, false, DevExpress.Data.SummaryItemType.Sum);

                    GridColumn col_grid5 = new GridColumn();
                    col_grid5.Header = "Y-1년출고량";
                    col_grid5.Name = "col_year_1_qty_mt";
                    col_grid5.FieldName = col5.ColumnName;
                    col_grid5.Width = 90;
                    col_grid5.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    dataGrid5.Columns.Add(col_grid5);
                    dataGrid5.SetColumnTypeNumber(col_grid5.FieldName, decpoint, false, false, true, false);
                    dataGrid5.AddGroupSummary(col_grid5.FieldName, decpoint, false, DevExpress.Data.SummaryItemType.Sum);

                    GridColumn col_grid6 = new GridColumn();
                    col_grid6.Header = "Y년출고량";
                    col_grid6.Name = "col_year_0_qty_mt";
                    col_grid6.FieldName = col6.ColumnName;
                    col_grid6.Width = 90;
                    col_grid6.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    dataGrid5.Columns.Add(col_grid6);
                    dataGrid5.SetColumnTypeNumber(col_grid6.FieldName, decpoint, false, false, true, false);
                    dataGrid5.AddGroupSummary(col_grid6.FieldName, decpoint, false, DevExpress.Data.SummaryItemType.Sum);

                    // Growth and achievement rates are formatted as percentages with two decimals
                    // and get no group summary.
                    GridColumn col_grid7 = new GridColumn();
                    col_grid7.Header = "목표성장율";
                    col_grid7.Name = "col_year_gr";
                    col_grid7.FieldName = col7.ColumnName;
                    col_grid7.Width = 80;
                    col_grid7.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    dataGrid5.Columns.Add(col_grid7);
                    dataGrid5.SetColumnTypePercent(col_grid7.FieldName, 2, true);

                    GridColumn col_grid8 = new GridColumn();
                    col_grid8.Header = "전년대비현재달성율";
                    col_grid8.Name = "col_year_work_goal";
                    col_grid8.FieldName = col8.ColumnName;
                    col_grid8.Width = 120;
                    col_grid8.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    dataGrid5.Columns.Add(col_grid8);
                    dataGrid5.SetColumnTypePercent(col_grid8.FieldName, 2, true);

                    SetYearGrid();

                    DataTable dtCarsSave = null;
                    double dVal1 = 0.0, dVal2 = 0.0, dVal3 = 0.0, dVal4 = 0.0;

                    // RefreshEtcInfo receives the built table and hands yearly figures back
                    // through dtCarsSave; when it comes back null or empty, the yearly columns
                    // keep their defaults.
                    RefreshEtcInfo(table, out dtCarsSave);

                    if ((dtCarsSave != null) && (dtCarsSave.Rows.Count > 0))
                    {
                        foreach (DataRow row in table.Rows)
                        {

                            // Rows are matched on pcode equal to the product code; a row is filled
                            // only when exactly one match exists, otherwise it keeps its defaults.
                            DataRow[] dr = dtCarsSave.Select("pcode = " + row["code"].ToString());

                            if (dr.Length == 1)
                            {
                                dVal1 = 0.0; dVal2 = 0.0; dVal3 = 0.0;

                                row["year_0_qty_mt"] = dr[0]["y0_qty"];
                                row["year_1_qty_mt"] = dr[0]["y1_qty"];
                                row["year_2_qty_mt"] = dr[0]["y2_qty"];
                                row["year_gr"] = dr[0]["growth_rate"];


                                // The values are parsed from their string form to compute the
                                // achievement rate.
                                dVal1 = double.Parse(dr[0]["y0_qty"].ToString());
                                dVal2 = double.Parse(dr[0]["y1_qty"].ToString());
                                dVal3 = double.Parse(dr[0]["growth_rate"].ToString());

                                // The guard tests last year's quantity grown by the rate, and the
                                // result divides by last year's quantity alone. Example: y0 120,
                                // y1 100, rate 10 gives a guard of 110 and a result of 120 / 100 *
                                // 100 = 120. When y1 is 0 the guard is also 0, so the division
                                // never sees a zero divisor.
                                if ((dVal2 + (dVal2 * (dVal3 / 100))) == 0.0)
                                {
                                    row["year_work_goal"] = 0;
                                }
                                else
                                {
                                    dVal4 = (dVal1 / dVal2) * 100;
                                    row["year_work_goal"] = dVal4;
                                }

                                // AcceptChanges marks the row as unchanged, so the filled yearly
                                // values do not show as modifications in the row state.
                                row.AcceptChanges();
                            }



                        }
                    }
                }
            }

            return table;
        }


        /// <summary>
        /// Builds the pivot grouped by code1 alone. Descriptive values come from the source row
        /// whose oname equals the logged-in user's office, falling back to the current row, and the
        /// code1 column must hold boxed ints for the casts to succeed.
        /// </summary>
        private DataTable MakeNewTableWithBinding5(DataTable _table)
        {
            DataTable table = new DataTable();

            DateTime SelectedDate = dtpDate.SelectedDate1.Date;
            int diffmcnt = GetDiffMonthCnt();
            table.Columns.Add("code", typeof(int));
            table.Columns.Add("cate_remarks", typeof(string));
            table.Columns.Add("tot_amt", typeof(double));

            table.Columns.Add("code1", typeof(int));
            table.Columns.Add("oname", typeof(string));
            table.Columns.Add("avg_amt", typeof(double));

            table.Columns.Add("tot_qty", typeof(double));
            table.Columns.Add("avg_qty", typeof(double));

            // Holds the previous source row's code1 so that runs of equal code1 collapse into one
            // output row.
            int compInt = -1;

            for (int i = 0; i < _table.Rows.Count; i++)
            {
                if (compInt != (int)_table.Rows[i]["code1"])
                {
                    compInt = (int)_table.Rows[i]["code1"];
                    // Single quotes in the office name are doubled so it can sit inside the quoted
                    // filter literal, and a null office name is replaced with an empty string.
                    DataRow[] foundRows = _table.Select("code1=" + compInt.ToString() + " AND oname='" + (GVar.LoginUser.OfficeName ?? string.Empty).Replace("'", "''") + "'");

                    // Falls back to the current row when no row of this code1 belongs to the
                    // user's office.
                    DataRow foundRow = (foundRows.Length > 0) ? foundRows[0] : _table.Rows[i];


                    DataRow dr = table.NewRow();
                    // The code column is filled with code1, so both columns show the group key.
                    dr["code"] = foundRow["code1"];
                    dr["cate_remarks"] = foundRow["cate_remarks"];
                    dr["tot_amt"] = foundRow["tot_amt"];

                    dr["code1"] = foundRow["code1"];
                    dr["oname"] = foundRow["oname"];
                    // tot_amt is set to 0 after the copy, so the amount total counts only the
                    // monthly sums added below; tot_qty gets no value here.
                    dr["tot_amt"] = 0;
                    table.Rows.Add(dr);

                    
                    

                }
            }
            

            // Same month loop as the product builder, keyed on code1.
            for (int i = 0; i < diffmcnt; i++)
            {

                string fieldName;

                DateTime dt = SelectedDate.AddMonths(i);
                string addMonthStr = dt.ToString("yyyy-MM");

                GridColumn col2 = null;
                if (radioQty.IsChecked == true)
                {
                    col2 = new GridColumn();
                    col2.Header = addMonthStr + " " + J3Main.Properties.Resources.Str00092; // 수량
                    col2.Name = "Date_" + i.ToString() + "_qty";

                    fieldName = "Date_" + col2.Header.ToString();
                    col2.FieldName = fieldName;
                    col2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    table.Columns.Add(col2.FieldName, typeof(double));

                    dataGrid5.Columns.Add(col2);
                    dataGrid5.SetColumnTypeNumber(col2.FieldName, GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                }


                GridColumn col3 = null;
                if (radioPrice.IsChecked == true)
                {
                    col3 = new GridColumn();
                    col3.Header = addMonthStr + " " + J3Main.Properties.Resources.Str00442; // 금액 
                    col3.Name = "Date_" + i.ToString() + "_amt";

                    fieldName = "Date_" + (col3.Header.ToString());
                    col3.FieldName = fieldName;
                    col3.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    table.Columns.Add(col3.FieldName, typeof(double));

                    dataGrid5.Columns.Add(col3);
                    dataGrid5.SetColumnTypeNumber(col3.FieldName, GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                }

                foreach (DataRow dr in table.Rows)
                {
                    // The filter has no office term, so the sum covers every source row with this
                    // code1 in the month, not only the row chosen above.
                    string whereStr = string.Format("code1 = {0} AND dealdate = '{1}'"
                                            , dr["code1"]
                                            , addMonthStr);

                    if (col3 != null)
                    {
                        dr[col3.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval)", whereStr));
                        dr["tot_amt"] = GMod.ConvertToDouble(dr["tot_amt"]) + GMod.ConvertToDouble(dr[col3.FieldName]);
                        dr["avg_amt"] = GMod.ConvertToDouble(dr["tot_amt"]) / diffmcnt;
                    }

                    if (col2 != null)
                    {
                        dr[col2.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval2)", whereStr));
                        dr["tot_qty"] = GMod.ConvertToDouble(dr["tot_qty"]) + GMod.ConvertToDouble(dr[col2.FieldName]);
                        dr["avg_qty"] = GMod.ConvertToDouble(dr["tot_qty"]) / diffmcnt;
                    }
                }
            }

            return table;
        }

        /// <summary>
        /// Builds the customer pivot, one row per run of source rows sharing both ccode and gcode.
        /// Optional columns exist only under the same flags that later guard their copying, so the
        /// two places must change together; indexing a column that is absent throws.
        /// </summary>
        private DataTable MakeNewTableWithBinding6(DataTable _table)
        {
            DataTable table = new DataTable();

            DateTime SelectedDate = dtpDate.SelectedDate1.Date;
            int diffmcnt = GetDiffMonthCnt();
            table.Columns.Add("charge_name", typeof(string));
            table.Columns.Add("charge_name2", typeof(string));
            table.Columns.Add("code", typeof(int));

            table.Columns.Add("cate_remarks", typeof(string));
            table.Columns.Add("tot_amt", typeof(double));
            table.Columns.Add("avg_amt", typeof(double));

            table.Columns.Add("code1", typeof(string));
            table.Columns.Add("code2", typeof(string));
            table.Columns.Add("comp_name", typeof(string));
            table.Columns.Add("gcode", typeof(int));
            table.Columns.Add("const_name", typeof(string));
            table.Columns.Add("zipcode", typeof(string));
            table.Columns.Add("email", typeof(string));
            table.Columns.Add("faxno", typeof(string));
            table.Columns.Add("hpno", typeof(string));
            table.Columns.Add("telno", typeof(string));

            table.Columns.Add("address", typeof(string));
            // address2 exists only when m_isAddrView is set, and the copy below checks the same
            // flag.
            if (m_isAddrView)
            {
                table.Columns.Add("address2", typeof(string));
            }


            table.Columns.Add("userdefine1", typeof(string));
            table.Columns.Add("userdefine2", typeof(string));
            table.Columns.Add("userdefine3", typeof(string));

            // The weblink addon adds userdefine4 to userdefine16 (13 text columns) and
            // wlcharge_name1 to wlcharge_name8 (8 int columns), and the source table must carry
            // all of them too.
            if (GVar.ConfigDB.AddonWeblink)
            {
                for (int i = 4; i <= 16; i++)
                {
                    table.Columns.Add(string.Format("userdefine{0}", i), typeof(string));
                }
                for (int i = 1; i <= 8; i++)
                {
                    table.Columns.Add(string.Format("wlcharge_name{0}", i), typeof(int));
                }
            }

            table.Columns.Add("customercategory1", typeof(string));
            table.Columns.Add("customercategory2", typeof(string));
            table.Columns.Add("customercategory3", typeof(string));

            table.Columns.Add("tot_qty", typeof(double));
            table.Columns.Add("avg_qty", typeof(double));

            // Previous row's ccode and gcode; a change in either one starts a new output row.
            int ccode = -1;
            int gcode = -1;

            for (int i = 0; i < _table.Rows.Count; i++)
            {
                // Both ids are cast directly to int, so the source columns must hold ints.
                if (ccode != (int)_table.Rows[i]["ccode"] || gcode != (int)_table.Rows[i]["gcode"] )
                {
                    ccode =(int) _table.Rows[i]["ccode"];
                    gcode = (int)_table.Rows[i]["gcode"];
                    DataRow dr = table.NewRow();
                    dr["charge_name"] = _table.Rows[i]["name"];
                    dr["charge_name2"] = _table.Rows[i]["name2"];

                    // ccode is stored in the code column and is read back from there for the
                    // monthly filter.
                    dr["code"] = _table.Rows[i]["ccode"];
                    // The customer alias is shown in cate_remarks.
                    dr["cate_remarks"] = _table.Rows[i]["comp_alias"];
                    // tot_amt starts from this source row's value and monthly amounts are added
                    // onto it.
                    dr["tot_amt"] = _table.Rows[i]["tot_amt"];

                    dr["code1"] = _table.Rows[i]["code1"];
                    dr["code2"] = _table.Rows[i]["code2"];
                    dr["comp_name"] = _table.Rows[i]["comp_name"];
                    dr["gcode"] = _table.Rows[i]["gcode"];
                    dr["const_name"] = _table.Rows[i]["const_name"];
                    dr["zipcode"] = _table.Rows[i]["zipcode"];
                    dr["email"] = _table.Rows[i]["email"];
                    dr["faxno"] = _table.Rows[i]["faxno"];
                    dr["hpno"] = _table.Rows[i]["hpno"];
                    dr["telno"] = _table.Rows[i]["telno"];
                    dr["address"] = _table.Rows[i]["address"];
                    if (m_isAddrView)
                    {
                        dr["address2"] = _table.Rows[i]["address2"];
                    }
                    dr["userdefine1"] = _table.Rows[i]["userdefine1"];
                    dr["userdefine2"] = _table.Rows[i]["userdefine2"];
                    dr["userdefine3"] = _table.Rows[i]["userdefine3"];

                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        for (int t = 4; t <= 16; t++)
                        {
                            dr[string.Format("userdefine{0}", t)] = _table.Rows[i][string.Format("userdefine{0}", t)];
                        }
                        for (int t = 1; t <= 8; t++)
                        {
                            dr[string.Format("wlcharge_name{0}", t)] = _table.Rows[i][string.Format("wlcharge_name{0}", t)];
                        }
                    }

                    dr["customercategory1"] = _table.Rows[i]["customercategory1"];
                    dr["customercategory2"] = _table.Rows[i]["customercategory2"];
                    dr["customercategory3"] = _table.Rows[i]["customercategory3"];

                    dr["tot_qty"] = 0;
                    table.Rows.Add(dr);
                }
            }

            // Same month loop, filtered on the ccode and gcode pair.
            for (int i = 0; i < diffmcnt; i++)
            {

                string fieldName;

                DateTime dt = SelectedDate.AddMonths(i);
                string addMonthStr = dt.ToString("yyyy-MM");

                GridColumn col2 = null;
                if (radioQty.IsChecked == true)
                {
                    col2 = new GridColumn();
                    col2.Header = addMonthStr + " " + J3Main.Properties.Resources.Str00092; // 수량
                    col2.Name = "Date_" + i.ToString() + "_qty";

                    fieldName = "Date_" + col2.Header.ToString();
                    col2.FieldName = fieldName;
                    col2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    table.Columns.Add(col2.FieldName, typeof(double));

                    dataGrid5.Columns.Add(col2);
                    dataGrid5.SetColumnTypeNumber(col2.FieldName, GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                }


                GridColumn col3 = null;
                if (radioPrice.IsChecked == true)
                {
                    col3 = new GridColumn();
                    col3.Header = addMonthStr + " " + J3Main.Properties.Resources.Str00442; // 금액 
                    col3.Name = "Date_" + i.ToString() + "_amt";

                    fieldName = "Date_" + (col3.Header.ToString());
                    col3.FieldName = fieldName;
                    col3.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    table.Columns.Add(col3.FieldName, typeof(double));

                    dataGrid5.Columns.Add(col3);
                    dataGrid5.SetColumnTypeNumber(col3.FieldName, GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                }

                foreach (DataRow dr in table.Rows)
                {
                    // dr["code"] holds the ccode copied earlier, which is why it fills the ccode
                    // term of the filter.
                    string whereStr = string.Format("ccode = {0} AND gcode = {1} AND dealdate = '{2}'"
                                            , dr["code"]
                                            , dr["gcode"]
                                            , addMonthStr);

                    if (col3 != null)
                    {
                        dr[col3.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval)", whereStr));
                        dr["tot_amt"] = GMod.ConvertToDouble(dr["tot_amt"]) + GMod.ConvertToDouble(dr[col3.FieldName]);
                        dr["avg_amt"] = GMod.ConvertToDouble(dr["tot_amt"]) / diffmcnt;
                    }

                    if (col2 != null)
                    {
                        dr[col2.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval2)", whereStr));
                        dr["tot_qty"] = GMod.ConvertToDouble(dr["tot_qty"]) + GMod.ConvertToDouble(dr[col2.FieldName]);
                        dr["avg_qty"] = GMod.ConvertToDouble(dr["tot_qty"]) / diffmcnt;
                    }
                }
            }

            return table;
        }

        /// <summary>
        /// Counts calendar months from SelectedDate1 to SelectedDate2, both inclusive, ignoring
        /// days. Across years it adds the full years in between, the rest of the first year and the
        /// months of the last: 2023-11 to 2024-02 gives 0 * 12 + (12 - 11 + 1) + 2 = 4.
        /// </summary>
        private int GetDiffMonthCnt()
        {
            int diff = -1;

            if (dtpDate.SelectedDate2.Date.Year != dtpDate.SelectedDate1.Date.Year)
            {
                diff = (dtpDate.SelectedDate2.Date.Year - dtpDate.SelectedDate1.Date.Year - 1) * 12
                        + (12 - dtpDate.SelectedDate1.Date.Month + 1) + dtpDate.SelectedDate2.Date.Month;
            }
            else
            {
                // Within one year, March to May gives 5 - 3 + 1 = 3; an end month before the start
                // month gives zero or less, and the builders' month loops then make no passes.
                diff = dtpDate.SelectedDate2.Date.Month - dtpDate.SelectedDate1.Date.Month + 1;
            }

            return diff;
        }

        /// <summary>
        /// Returns the span between the two picker texts in fractional weeks. Both texts are parsed
        /// with DateTime.Parse under the current culture, which throws FormatException on
        /// unparsable text, and total days are divided by 7, so 10 days gives about 1.43 and a
        /// later first date gives a negative result.
        /// </summary>
        public double GapOfWeek()
        {
            DateTime date1 = DateTime.Parse(dtpDate.Text1);
            DateTime date2 = DateTime.Parse(dtpDate.Text2);

            TimeSpan diff = date2 - date1;

            return diff.TotalDays / 7;
        }


    }
}
