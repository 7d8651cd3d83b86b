/*
 * These methods turn a flat result table, which holds many rows per key and period, into a wide
 * table with one row per group and one numeric column per week or month. They also add matching
 * GridColumns to dataGrid12 or dataGrid5, and each grid column binds through the same FieldName as
 * the table column. Each method first defines fixed columns and opens a new output row whenever
 * the grouping key changes between consecutive input rows. It then loops over the periods: it adds
 * a column and fills it for every output row with a DataTable.Compute SUM over the matching input
 * rows, keeping running totals and averages. The month methods take their period count from
 * GetDiffMonthCnt, and the week method takes it from its week arguments.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using DevExpress.Xpf;
using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Builds the weekly pivot for dataGrid12, with one row per consecutive run of equal
        /// (ccode, gcode) pairs. _firstWeek and _lastWeek bound the week numbers, and
        /// _firstWeekLastDay is the highest week number of the first year, used only when the
        /// period crosses a year boundary. Each week column is filled with SUM(sumval) from the
        /// input rows whose week text equals that number.
        /// </summary>
        private DataTable MakeNewTableWithBinding6_Week(DataTable _table, int _firstWeek, int _lastWeek, int _firstWeekLastDay)
        {
            DataTable new_table = new DataTable();

            DateTime tmpFDate = this.dtpDate.SelectedDate1.Date;

            int tmpWeekCnt = 0;

            // Text1 and Text2 are parsed only to compare their years, which decides between the
            // wrapping and the plain week count. DateTime.Parse throws FormatException on text it
            // cannot read.
            DateTime tmpFDate2 = DateTime.Parse(dtpDate.Text1);
            DateTime tmpEDate2 = DateTime.Parse(dtpDate.Text2);

            if (tmpFDate2.Year != tmpEDate2.Year)
            {
                // When the period spans two years, week numbers wrap at _firstWeekLastDay.
                // Example: first week 50, last week 3, last week of the first year 52 gives 52 -
                // 50 + 3 + 1 = 6 columns.
                tmpWeekCnt = _firstWeekLastDay - _firstWeek + _lastWeek + 1;
            }
            else
                tmpWeekCnt = _lastWeek - _firstWeek + 1;

            // Fixed descriptive columns, copied once per group from the first input row of that
            // group; the week columns are appended after all of these.
            new_table.Columns.Add("charge_name", typeof(string));
            new_table.Columns.Add("code", typeof(int));
            new_table.Columns.Add("cate_remarks", typeof(string));
            new_table.Columns.Add("tot_amt", typeof(double));
            new_table.Columns.Add("avg_amt", typeof(double));

            new_table.Columns.Add("code1", typeof(string));
            new_table.Columns.Add("code2", typeof(string));
            new_table.Columns.Add("comp_name", typeof(string));
            new_table.Columns.Add("gcode", typeof(int));
            new_table.Columns.Add("const_name", typeof(string));

            new_table.Columns.Add("zipcode", typeof(string));
            new_table.Columns.Add("email", typeof(string));
            new_table.Columns.Add("faxno", typeof(string));
            new_table.Columns.Add("hpno", typeof(string));
            new_table.Columns.Add("telno", typeof(string));

            new_table.Columns.Add("address", typeof(string));
            new_table.Columns.Add("userdefine1", typeof(string));
            new_table.Columns.Add("userdefine2", typeof(string));
            new_table.Columns.Add("userdefine3", typeof(string));

            // With the Weblink addon on, the table adds userdefine4 through userdefine16 (13
            // string columns) and wlcharge_name1 through wlcharge_name8 as int. The copy at the
            // row step checks the same flag, so the input table must then carry all of these
            // columns, or the DataRow indexer throws.
            if(GVar.ConfigDB.AddonWeblink == true)
            {

                for (int j = 4; j <= 16; j++)
                {
                    new_table.Columns.Add(string.Format("userdefine{0}", j), typeof(string));
                }

                for (int j = 1; j <= 8; j++)
                {
                    new_table.Columns.Add(string.Format("wlcharge_name{0}", j), typeof(int));
                }
            }

            new_table.Columns.Add("customercategory1", typeof(string));
            new_table.Columns.Add("customercategory2", typeof(string));
            new_table.Columns.Add("customercategory3", typeof(string));

            // The -1 sentinels make the first input row always open a group. Grouping only
            // compares against the previous row, so rows with the same pair must be adjacent:
            // input pairs (1,A),(1,A),(2,A),(1,A) produce three output rows, with (1,A) appearing
            // twice.
            int cate_code = -1;
            int customer_group = -1;
            for (int j = 0; j < _table.Rows.Count; j++)
            {
                // The (int) unboxing requires ccode and gcode to hold Int32 values, so a DBNull or
                // another numeric type throws InvalidCastException.
                if (cate_code != (int)_table.Rows[j]["ccode"] || customer_group != (int)_table.Rows[j]["gcode"])
                {
                    cate_code = (int)_table.Rows[j]["ccode"];
                    customer_group = (int)_table.Rows[j]["gcode"];
                    DataRow drNew = new_table.NewRow();

                    drNew["charge_name"] = _table.Rows[j]["name"];
                    drNew["code"] = _table.Rows[j]["ccode"];
                    drNew["cate_remarks"] = _table.Rows[j]["comp_alias"];
                    // tot_amt is seeded from the first input row of the group, and every week sum
                    // is later added on top of this seed, so the final total is seed plus all
                    // weeks.
                    drNew["tot_amt"] = _table.Rows[j]["tot_amt"];
                    drNew["code1"] = _table.Rows[j]["code1"];
                    drNew["code2"] = _table.Rows[j]["code2"];
                    drNew["comp_name"] = _table.Rows[j]["comp_name"];
                    drNew["gcode"] = _table.Rows[j]["gcode"];
                    drNew["const_name"] = _table.Rows[j]["const_name"];

                    drNew["zipcode"] = _table.Rows[j]["zipcode"];
                    drNew["email"] = _table.Rows[j]["email"];
                    drNew["faxno"] = _table.Rows[j]["faxno"];
                    drNew["hpno"] = _table.Rows[j]["hpno"];
                    drNew["telno"] = _table.Rows[j]["telno"];
                    drNew["address"] = _table.Rows[j]["address"];
                    drNew["userdefine1"] = _table.Rows[j]["userdefine1"];
                    drNew["userdefine2"] = _table.Rows[j]["userdefine2"];
                    drNew["userdefine3"] = _table.Rows[j]["userdefine3"];

                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        for (int k = 4; k <= 16; k++)
                        {
                            drNew[string.Format("userdefine{0}", k)] = _table.Rows[j][string.Format("userdefine{0}", k)];
                        }

                        for (int k = 1; k <= 8; k++)
                        {
                            drNew[string.Format("wlcharge_name{0}", k)] = _table.Rows[j][string.Format("wlcharge_name{0}", k)];
                        }
                    }

                    drNew["customercategory1"] = _table.Rows[j]["customercategory1"];
                    drNew["customercategory2"] = _table.Rows[j]["customercategory2"];
                    drNew["customercategory3"] = _table.Rows[j]["customercategory3"];

                    new_table.Rows.Add(drNew);
                }
            }

            // Runs once per week and builds the grid column, the table column and the values
            // together. If tmpWeekCnt is zero or negative, no week columns are made and avg_amt
            // stays DBNull.
            for (int j = 0; j < tmpWeekCnt; j++)
            {
                GridColumn gColumn = new GridColumn();

                int tmpWeek = 0;
                if (tmpFDate2.Year != tmpEDate2.Year)
                {
                    tmpWeek = _firstWeek + j;

                    // Wraps the number past the year end, e.g. _firstWeek 50, _firstWeekLastDay
                    // 52, j = 3 gives 53, which becomes week 1.
                    if (tmpWeek > _firstWeekLastDay)
                    {
                        tmpWeek = tmpWeek - _firstWeekLastDay;
                    }
                }
                else
                {
                    // Within a single year the header and the lookup key are counted from
                    // _firstWeek without wrapping.
                    tmpWeek = _firstWeek + j;
                }

                // The same text serves as the header label and as the filter value; the filter
                // compares week as a quoted string, so '1' matches only text equal to "1".
                string sweek = string.Format("{0}", tmpWeek);

                gColumn.Header = string.Format("{0}주차", sweek);
                // Name uses the loop index while FieldName is built from the header, e.g.
                // "Date_7주차". DataTable.Columns.Add throws DuplicateNameException if two
                // iterations produce the same week number.
                gColumn.Name = "Date_" + j.ToString();

                gColumn.FieldName = "Date_" + gColumn.Header.ToString();

                gColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                new_table.Columns.Add(gColumn.FieldName, typeof(double));

                dataGrid12.Columns.Add(gColumn); 

                // Decimal places follow the price or amount option picked by radioPrice12, and the
                // same count is used for the cell format and the group summary.
                int decCnt = radioPrice12.IsChecked == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum; 

                dataGrid12.SetColumnTypeNumber(gColumn.FieldName , decCnt, false, false, true, false);
                dataGrid12.AddGroupSummary(gColumn.FieldName, decCnt);

                // Every output row is recomputed for this week column; when no input rows match,
                // Compute returns DBNull, which is then passed to GMod.ConvertToDouble.
                foreach (DataRow drNew in new_table.Rows)
                {
                    string sCom = "SUM(sumval)";
                    string sQury = string.Format("ccode = {0} AND gcode = {1} AND week = '{2}'", drNew["code"], drNew["gcode"], sweek);
                    drNew[gColumn.FieldName] = GMod.ConvertToDouble(_table.Compute(sCom, sQury));
                    drNew["tot_amt"] = GMod.ConvertToDouble(drNew["tot_amt"]) + GMod.ConvertToDouble(drNew[gColumn.FieldName]);
                    // Recomputed on every week, so after the last week it equals the full total
                    // over tmpWeekCnt. For example, seed 0 and week sums 10, 20, 30 give tot_amt
                    // 60 and avg_amt 20. The loop only runs when tmpWeekCnt is positive, so this
                    // division never divides by zero.
                    drNew["avg_amt"] = GMod.ConvertToDouble(drNew["tot_amt"]) / tmpWeekCnt;
                }
            }
            return new_table;
        }


        /// <summary>
        /// Builds a one-row monthly summary for dataGrid5 with no grouping. Every month's sums over
        /// the whole input go into that single row, and the grand totals are kept in the locals
        /// dTotAmt and dTotQty rather than in the row.
        /// </summary>
        private DataTable MakeNewTableWithBinding1(DataTable _table)
        {
            DataTable new_table = new DataTable();
            double dTotAmt = 0;
            double dTotQty = 0;

            DateTime tmpFDate = this.dtpDate.SelectedDate1.Date;
            int tmpDiff = GetDiffMonthCnt();
            // The only row is added before any column exists; the columns added afterwards give it
            // DBNull values until they are filled, and the foreach below visits exactly this one
            // row.
            new_table.Rows.Add(new_table.NewRow());
            new_table.Columns.Add("code", typeof(int));
            new_table.Columns.Add("cate_remarks", typeof(string));
            new_table.Columns.Add("tot_amt", typeof(double));
            new_table.Columns.Add("avg_amt", typeof(double));
            new_table.Columns.Add("dPart5", typeof(string));
            new_table.Columns.Add("tot_qty", typeof(double));
            new_table.Columns.Add("avg_qty", typeof(double));

            // For each month from the start date, radioQty and radioPrice independently decide
            // whether a quantity column, an amount column, both or neither are added, so a column
            // variable left null means that measure is skipped for the month.
            for (int i = 0; i < tmpDiff; i++)
            {
                string tmpDt = tmpFDate.AddMonths(i).ToString("yyyy-MM");

                GridColumn gColumn1 = null;
                GridColumn gColumn2 = null;
                if (radioQty.IsChecked == true)
                {
                    gColumn1 = new GridColumn();
                    gColumn1.Header = tmpDt + " " + Properties.Resources.Str00092;
                    gColumn1.Name = "Date_" + i.ToString() + "_qty";

                    gColumn1.FieldName = "Date_" + gColumn1.Header.ToString();

                    gColumn1.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    new_table.Columns.Add(gColumn1.FieldName, typeof(double));

                    dataGrid5.Columns.Add(gColumn1);
                    // Quantity columns are formatted with OptAmtDecNum while amount columns use
                    // OptPriceDecNum.
                    dataGrid5.SetColumnTypeNumber(gColumn1.FieldName, GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                }

                if (radioPrice.IsChecked == true)
                {
                    gColumn2 = new GridColumn();
                    gColumn2.Header = tmpDt + " " + Properties.Resources.Str00442;
                    gColumn2.Name = "Date_" + i.ToString() + "_amt";

                    gColumn2.FieldName = "Date_" + gColumn2.Header.ToString();

                    gColumn2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    new_table.Columns.Add(gColumn2.FieldName, typeof(double));

                    dataGrid5.Columns.Add(gColumn2);
                    dataGrid5.SetColumnTypeNumber(gColumn2.FieldName, GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                }
                foreach (DataRow drNew in new_table.Rows)
                {
                    // The filter matches dealdate against the "yyyy-MM" text of the month, so the
                    // input must hold dealdate in exactly that form for any sum to be found.
                    string sQury = string.Format("dealdate = '{0}'", tmpFDate.AddMonths(i).ToString("yyyy-MM"));

                    if(gColumn2 != null)
                    {
                        // Amounts sum sumval and quantities sum sumval2, and each month's value is
                        // also added to the running grand total.
                        drNew[gColumn2.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval)", sQury));
                        dTotAmt += GMod.ConvertToDouble(drNew[gColumn2.FieldName]);
                    }
                    if(gColumn1 != null)
                    {
                        drNew[gColumn1.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval2)", sQury));
                        dTotQty += GMod.ConvertToDouble(drNew[gColumn1.FieldName]);
                    }
                }
            }

            // Reads from the first input row, so the input must have at least one row, otherwise
            // Rows[0] throws IndexOutOfRangeException.
            new_table.Rows[0]["cate_remarks"] = _table.Rows[0]["cate_remarks"];
            new_table.Rows[0]["tot_amt"] = dTotAmt;

            double dAvgAmt = 0;
            // Guards the month count: with 12 months and a total of 120 the average is 10, and
            // with zero months the total itself is stored as the average.
            if (tmpDiff > 0)
                dAvgAmt = dTotAmt / tmpDiff;
            else
                dAvgAmt = dTotAmt;

            new_table.Rows[0]["avg_amt"] = dAvgAmt;

            new_table.Rows[0]["dPart5"] = _table.Rows[0]["dPart5"].ToString();

            new_table.Rows[0]["tot_qty"] = dTotQty;
            // The quantity average follows the same zero-month rule as the amount average.
            new_table.Rows[0]["avg_qty"] = (tmpDiff > 0) ? dTotQty / tmpDiff : dTotQty;
            return new_table;
        }

        /// <summary>
        /// Builds monthly rows grouped by a column whose name GetCmbUserTypeCode returns at run
        /// time. One output row is made per consecutive run of equal values in that column, and
        /// each month's amount and quantity are summed into the row.
        /// </summary>
        private DataTable MakeNewTableWithBinding2(DataTable _table)
        {
            string sCode = string.Empty; 
					
            DataTable new_table = new DataTable();
            DateTime tmpFDate = this.dtpDate.SelectedDate1.Date;
            int tmpDiff = GetDiffMonthCnt();
            new_table.Columns.Add("code", typeof(int));
            new_table.Columns.Add("cate_remarks", typeof(string));
            new_table.Columns.Add("tot_amt", typeof(double));
            new_table.Columns.Add("avg_amt", typeof(double));

            new_table.Columns.Add("code1", typeof(int));
            new_table.Columns.Add("tot_qty", typeof(double));
            new_table.Columns.Add("avg_qty", typeof(double));

            int cate_code = -1;

            // sCode serves both as the column name read from each input row and as the field name
            // written into the Compute filter, so it must name an integer column of the input.
            sCode = GetCmbUserTypeCode();

            for (int j = 0; j < _table.Rows.Count; j++)
            {
                // Same adjacency rule as the weekly method: a new row opens only when the key
                // differs from the previous input row, so unsorted input yields repeated groups.
                if (cate_code != (int)_table.Rows[j][sCode])
                {
                    cate_code = (int)_table.Rows[j][sCode];
                    DataRow drNew = new_table.NewRow();

                    drNew["code"] = _table.Rows[j][sCode];
                    drNew["cate_remarks"] = _table.Rows[j]["charge_name"];
                    // tot_amt is seeded from the input while tot_qty starts at 0, so the final
                    // amount total includes that seed and the quantity total is the pure sum of
                    // months.
                    drNew["tot_amt"] = _table.Rows[j]["tot_amt"];
                    drNew["tot_qty"] = 0;
                    // code1 holds the same key as code.
                    drNew["code1"] = _table.Rows[j][sCode];
                    new_table.Rows.Add(drNew);
                }
            }

            for (int i = 0; i < tmpDiff; i++)
            {
                string tmpDt = tmpFDate.AddMonths(i).ToString("yyyy-MM");

                GridColumn gColumn1 = null;
                GridColumn gColumn2 = null;
                if (radioQty.IsChecked == true)
                {
                    gColumn1 = new GridColumn();
                    gColumn1.Header = tmpDt + " " + Properties.Resources.Str00092;
                    gColumn1.Name = "Date_" + i.ToString() + "_qty";

                    gColumn1.FieldName = "Date_" + gColumn1.Header.ToString();

                    gColumn1.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    new_table.Columns.Add(gColumn1.FieldName, typeof(double));

                    dataGrid5.Columns.Add(gColumn1);
                    dataGrid5.SetColumnTypeNumber(gColumn1.FieldName, GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                }

                if (radioPrice.IsChecked == true)
                {
                    gColumn2 = new GridColumn();
                    gColumn2.Header = tmpDt + " " + Properties.Resources.Str00442;
                    gColumn2.Name = "Date_" + i.ToString() + "_amt";

                    gColumn2.FieldName = "Date_" + gColumn2.Header.ToString();

                    gColumn2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;



                    new_table.Columns.Add(gColumn2.FieldName, typeof(double));

                    dataGrid5.Columns.Add(gColumn2);
                    dataGrid5.SetColumnTypeNumber(gColumn2.FieldName, GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                }
                foreach (DataRow drNew in new_table.Rows)
                {
                    // The key is inserted without quotes, e.g. sCode "ccode" and code 5 give
                    // "ccode = 5 AND dealdate = '<month>'", which relies on the key being numeric.
                    string sQury = string.Format("{2} = {0} AND dealdate = '{1}'", drNew["code"], tmpDt, sCode);

                    if (gColumn2 != null)
                    {
                        drNew[gColumn2.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval)", sQury));
                        drNew["tot_amt"] = GMod.ConvertToDouble(drNew["tot_amt"]) + GMod.ConvertToDouble(drNew[gColumn2.FieldName]);
                        // Divides by the full month count on every pass, so only the value after
                        // the last month is the true monthly average. tmpDiff is positive whenever
                        // this loop body runs, so the division is never by zero.
                        drNew["avg_amt"] = GMod.ConvertToDouble(drNew["tot_amt"]) / tmpDiff;
                    }

                    if (gColumn1 != null)
                    {
                        drNew[gColumn1.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval2)", sQury));
                        drNew["tot_qty"] = GMod.ConvertToDouble(drNew["tot_qty"]) + GMod.ConvertToDouble(drNew[gColumn1.FieldName]);
                        // The quantity total and average build up the same way from SUM(sumval2).
                        drNew["avg_qty"] = GMod.ConvertToDouble(drNew["tot_qty"]) / tmpDiff;
                    }
                }

            }
            return new_table;
        }

        /// <summary>
        /// Builds monthly rows per customer, grouped by consecutive equal ccode values, and carries
        /// contact and custom fields copied from the first input row of each group. The optional
        /// columns follow three switches: address2 with m_isAddrView, userdefine9 to 16 and
        /// wlcharge_name1 to 8 with the Weblink addon, and limit_amt only when the input already
        /// has it.
        /// </summary>
        private DataTable MakeNewTableWithBinding3(DataTable _table)
        {
            DataTable new_table = new DataTable();
            DateTime tmpFDate = this.dtpDate.SelectedDate1.Date;
            int tmpDiff = GetDiffMonthCnt();

            new_table.Columns.Add("charge_name", typeof(string));
            new_table.Columns.Add("charge_name2", typeof(string));
            new_table.Columns.Add("code", typeof(int));
            new_table.Columns.Add("cate_remarks", typeof(string));
            new_table.Columns.Add("tot_amt", typeof(double));
            new_table.Columns.Add("avg_amt", typeof(double));

            new_table.Columns.Add("code1", typeof(string));
            new_table.Columns.Add("code2", typeof(string));
            new_table.Columns.Add("comp_name", typeof(string));
            new_table.Columns.Add("zipcode", typeof(string));
            new_table.Columns.Add("email", typeof(string));

            new_table.Columns.Add("faxno", typeof(string));
            new_table.Columns.Add("hpno", typeof(string));
            new_table.Columns.Add("telno", typeof(string));
            new_table.Columns.Add("address", typeof(string));
            // The column and the copy below check the same m_isAddrView flag, so when it is set
            // the input must supply address2.
            if (m_isAddrView == true)
                new_table.Columns.Add("address2", typeof(string));
            new_table.Columns.Add("userdefine1", typeof(string));
            new_table.Columns.Add("userdefine2", typeof(string));

            new_table.Columns.Add("userdefine3", typeof(string));
            new_table.Columns.Add("userdefine4", typeof(string));
            new_table.Columns.Add("userdefine5", typeof(string));
            new_table.Columns.Add("userdefine6", typeof(string));
            new_table.Columns.Add("userdefine7", typeof(string));
            new_table.Columns.Add("userdefine8", typeof(string));
            // Here userdefine1 through userdefine8 are always present, and the addon adds only 9
            // through 16, unlike the weekly table, which adds 4 through 16.
            if (GVar.ConfigDB.AddonWeblink == true)
            {

                for (int j = 9; j <= 16; j++)
                {
                    new_table.Columns.Add(string.Format("userdefine{0}", j), typeof(string));
                }

                for (int j = 1; j <= 8; j++)
                {
                    new_table.Columns.Add(string.Format("wlcharge_name{0}", j), typeof(int));
                }
            }

            new_table.Columns.Add("customercategory1", typeof(string));
            new_table.Columns.Add("customercategory2", typeof(string));
            new_table.Columns.Add("customercategory3", typeof(string));

            new_table.Columns.Add("comp_remarks", typeof(string));
            new_table.Columns.Add("comp_memo", typeof(string));
            // limit_amt is tested on the input table's schema, and the copy below repeats the same
            // test, so the column is carried through only when the source has it.
            if (_table.Columns.Contains("limit_amt") == true)
                new_table.Columns.Add("limit_amt", typeof(double));

            new_table.Columns.Add("tot_qty", typeof(double));
            new_table.Columns.Add("avg_qty", typeof(double));

            int cate_code = -1;
            for (int j = 0; j < _table.Rows.Count; j++)
            {
                // The group key is ccode alone, so rows with the same ccode must be adjacent in
                // the input to end up in one output row.
                if (cate_code != (int)_table.Rows[j]["ccode"])
                {
                    cate_code = (int)_table.Rows[j]["ccode"];
                    DataRow drNew = new_table.NewRow();

                    drNew["charge_name"] = _table.Rows[j]["name"];
                    drNew["charge_name2"] = _table.Rows[j]["name2"];
                    drNew["code"] = _table.Rows[j]["ccode"];
                    drNew["cate_remarks"] = _table.Rows[j]["comp_alias"];
                    drNew["tot_amt"] = _table.Rows[j]["tot_amt"];
                    drNew["code1"] = _table.Rows[j]["code1"];
                    drNew["code2"] = _table.Rows[j]["code2"];
                    drNew["comp_name"] = _table.Rows[j]["comp_name"];
                    drNew["zipcode"] = _table.Rows[j]["zipcode"];
                    drNew["email"] = _table.Rows[j]["email"];

                    drNew["faxno"] = _table.Rows[j]["faxno"];
                    drNew["hpno"] = _table.Rows[j]["hpno"];
                    drNew["telno"] = _table.Rows[j]["telno"];
                    drNew["address"] = _table.Rows[j]["address"];
                    if (m_isAddrView == true)
                        drNew["address2"] = _table.Rows[j]["address2"];
                    drNew["userdefine1"] = _table.Rows[j]["userdefine1"];
                    drNew["userdefine2"] = _table.Rows[j]["userdefine2"];
                    drNew["userdefine3"] = _table.Rows[j]["userdefine3"];

                    drNew["userdefine4"] = _table.Rows[j]["userdefine4"];
                    drNew["userdefine5"] = _table.Rows[j]["userdefine5"];
                    drNew["userdefine6"] = _table.Rows[j]["userdefine6"];
                    drNew["userdefine7"] = _table.Rows[j]["userdefine7"];
                    drNew["userdefine8"] = _table.Rows[j]["userdefine8"];
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        for (int k = 9; k <= 16; k++)
                        {
                            drNew[string.Format("userdefine{0}", k)] = _table.Rows[j][string.Format("userdefine{0}", k)];
                        }

                        for (int k = 1; k <= 8; k++)
                        {
                            drNew[string.Format("wlcharge_name{0}", k)] = _table.Rows[j][string.Format("wlcharge_name{0}", k)];
                        }
                    }

                    drNew["customercategory1"] = _table.Rows[j]["customercategory1"];
                    drNew["customercategory2"] = _table.Rows[j]["customercategory2"];
                    drNew["customercategory3"] = _table.Rows[j]["customercategory3"];
                    drNew["comp_remarks"] = _table.Rows[j]["comp_remarks"];
                    drNew["comp_memo"] = _table.Rows[j]["comp_memo"];
                    if (_table.Columns.Contains("limit_amt") == true)
                        drNew["limit_amt"] = _table.Rows[j]["limit_amt"];

                    // tot_qty starts at 0 so later additions have a number to build on, while
                    // tot_amt keeps the seed copied from the input.
                    drNew["tot_qty"] = 0;

                    new_table.Rows.Add(drNew);
                }
            }

            // For each month, the columns chosen by radioQty and radioPrice are added to the table
            // and to dataGrid5, then filled for every customer row.
            for (int i = 0; i < tmpDiff; i++)
            {
                string tmpDt = tmpFDate.AddMonths(i).ToString("yyyy-MM");

                GridColumn gColumn1 = null;
                GridColumn gColumn2 = null;
                if (radioQty.IsChecked == true)
                {
                    gColumn1 = new GridColumn();
                    gColumn1.Header = tmpDt + " " + Properties.Resources.Str00092;
                    gColumn1.Name = "Date_" + i.ToString() + "_qty";

                    gColumn1.FieldName = "Date_" + gColumn1.Header.ToString();

                    gColumn1.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    new_table.Columns.Add(gColumn1.FieldName, typeof(double));

                    dataGrid5.Columns.Add(gColumn1);
                    dataGrid5.SetColumnTypeNumber(gColumn1.FieldName, GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                }

                if (radioPrice.IsChecked == true)
                {
                    gColumn2 = new GridColumn();
                    gColumn2.Header = tmpDt + " " + Properties.Resources.Str00442;
                    gColumn2.Name = "Date_" + i.ToString() + "_amt";

                    gColumn2.FieldName = "Date_" + gColumn2.Header.ToString();

                    gColumn2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    new_table.Columns.Add(gColumn2.FieldName, typeof(double));

                    dataGrid5.Columns.Add(gColumn2);
                    dataGrid5.SetColumnTypeNumber(gColumn2.FieldName, GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                }

                foreach (DataRow drNew in new_table.Rows)
                {
                    // Filters by customer code and by the month's "yyyy-MM" text, so each cell
                    // sums only that customer's rows for that month.
                    string sQury = string.Format("ccode = {0} AND dealdate = '{1}'", drNew["code"], tmpDt);

                    if (gColumn2 != null)
                    {
                        drNew[gColumn2.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval)", sQury));
                        drNew["tot_amt"] = GMod.ConvertToDouble(drNew["tot_amt"]) + GMod.ConvertToDouble(drNew[gColumn2.FieldName]);
                        // The amount total grows by each month's sum and the average divides by
                        // all months, so the final values are the seed plus all months and that
                        // total over tmpDiff.
                        drNew["avg_amt"] = GMod.ConvertToDouble(drNew["tot_amt"]) / tmpDiff;
                    }

                    if (gColumn1 != null)
                    {
                        drNew[gColumn1.FieldName] = GMod.ConvertToDouble(_table.Compute("SUM(sumval2)", sQury));
                        drNew["tot_qty"] = GMod.ConvertToDouble(drNew["tot_qty"]) + GMod.ConvertToDouble(drNew[gColumn1.FieldName]);
                        // The quantity average likewise reaches its final value only after the
                        // last month has been added.
                        drNew["avg_qty"] = GMod.ConvertToDouble(drNew["tot_qty"]) / tmpDiff;
                    }
                }
            }
            return new_table;
        }
    }
}
