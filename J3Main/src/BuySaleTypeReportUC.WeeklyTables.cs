/*
 * Builds the weekly breakdown tables shown in dataGrid12, and removes week and year columns from
 * dataGrid5. Each MakeNewTableWithBinding*_Week method reads the date range from dtpDate and
 * derives a run of week numbers from _firstWeek, _lastWeek and the wrap-around value
 * _firstWeekLastDay. For every week it adds a double column to a new DataTable and a matching
 * GridColumn to dataGrid12. The methods differ only in how they group source rows: one grand-total
 * row, runs of the field named by GetCmbUserTypeCode, customer ccode, product code/name/norm, or
 * code1. Every week cell is a DataTable.Compute sum of sumval filtered by group key and week, and
 * tot_amt and avg_amt are derived from those cells.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using DevExpress.Xpf.Grid.LookUp;
using DevExpress.XtraScheduler;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using System.Dynamic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using System.Speech.AudioFormat;
using NAudio;
using NAudio.Wave;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using System.Net.Mail;
using MjLib.Email;

namespace J3Main
{
    /// <summary>
    /// 판매/반품보고서(카테고리) 리포트
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Removes per-week columns, and in one configuration per-year columns, from dataGrid5.
        /// Matching is a substring test on FieldName, so any field whose name contains "Date_" or
        /// "year_" anywhere is removed, not just a prefix.
        /// </summary>
        private void DeleteMonthColumn()
        {
            // The "year_" fields are removed only when GVar.ConfigDB.AddonAllalor and
            // m_bAllalor_2022 are both true. Otherwise only "Date_" fields go and "year_" columns
            // stay in place.
            if (GVar.ConfigDB.AddonAllalor == true && m_bAllalor_2022 == true)
            {
                // The loop runs from the last index down because RemoveAt shifts later items left.
                // Walking backwards means a removal never moves an item that has not been checked
                // yet.
                for (int i = dataGrid5.Columns.Count - 1; i >= 0; i--)
                {
                    if (dataGrid5.Columns[i].FieldName.Contains("year_") == true)
                    {
                        dataGrid5.Columns.RemoveAt(i);
                    }
                    else if (dataGrid5.Columns[i].FieldName.Contains("Date_") == true)
                    {
                        dataGrid5.Columns.RemoveAt(i);
                    }
                }

                // Group summaries and total summaries are cleared by the same field-name rule.
                // This keeps no summary pointing at a field whose column was just removed.
                for (int i = dataGrid5.GroupSummary.Count - 1; i >= 0; i--)
                {
                    if (dataGrid5.GroupSummary[i].FieldName.Contains("year_") == true)
                    {
                        dataGrid5.GroupSummary.RemoveAt(i);
                    }
                    else if (dataGrid5.GroupSummary[i].FieldName.Contains("Date_") == true)
                    {
                        dataGrid5.GroupSummary.RemoveAt(i);
                    }
                }

                for (int i = dataGrid5.TotalSummary.Count - 1; i >= 0; i--)
                {
                    if (dataGrid5.TotalSummary[i].FieldName.Contains("year_") == true)
                    {
                        dataGrid5.TotalSummary.RemoveAt(i);
                    }
                    else if (dataGrid5.TotalSummary[i].FieldName.Contains("Date_") == true)
                    {
                        dataGrid5.TotalSummary.RemoveAt(i);
                    }
                }
            }
            else
            {
                // In this branch "year_" columns and their summaries survive, and only the
                // per-week "Date_" entries are cleared from all three collections.
                for (int i = dataGrid5.Columns.Count - 1; i >= 0; i--)
                {
                    if (dataGrid5.Columns[i].FieldName.Contains("Date_") == true)
                    {
                        dataGrid5.Columns.RemoveAt(i);
                    }
                }

                for (int i = dataGrid5.GroupSummary.Count - 1; i >= 0; i--)
                {
                    if (dataGrid5.GroupSummary[i].FieldName.Contains("Date_") == true)
                    {
                        dataGrid5.GroupSummary.RemoveAt(i);
                    }
                }

                for (int i = dataGrid5.TotalSummary.Count - 1; i >= 0; i--)
                {
                    if (dataGrid5.TotalSummary[i].FieldName.Contains("Date_") == true)
                    {
                        dataGrid5.TotalSummary.RemoveAt(i);
                    }
                }
            }
        }
        #region 주치별 데이터 그리드 바인딩 성형 -->

        /// <summary>
        /// Builds a one-row table holding the grand total for each week in the range, plus tot_amt
        /// and avg_amt. It also appends one numeric week column to dataGrid12 per week. _table must
        /// supply sumval, week and cate_remarks columns.
        /// </summary>
        private DataTable MakeNewTableWithBinding1_Week(DataTable _table, int _firstWeek, int _lastWeek, int _firstWeekLastDay)
        {
            DataTable weekTable = new DataTable();

            double grandTotal = 0;

            // DateTime.Parse uses the current culture and throws FormatException if the picker
            // text cannot be read as a date. Only the two years are compared afterwards, to detect
            // a range crossing a year boundary.
            DateTime datefirst = dtpDate.SelectedDate1.Date;
            DateTime fromDate = System.DateTime.Parse(dtpDate.Text1);
            DateTime toDate = System.DateTime.Parse(dtpDate.Text2);

            

            int lastWeekIndex = 0;
            // Across a year boundary, lastWeekIndex is the last loop index, counted from the first
            // week. For example, _firstWeek 50, _firstWeekLastDay 52 and _lastWeek 3 give 52 - 50
            // + 3 = 5. Within one year it is the last week number itself.
            if(fromDate.Year != toDate.Year)
            {
                lastWeekIndex = _firstWeekLastDay - _firstWeek + _lastWeek;
            }
            else
            { 
                lastWeekIndex = _lastWeek;
            }
            

            // The single row is added before any column exists. Each column added later gets a
            // DBNull cell in that row, so the row is already in place when the week loop fills it.
            weekTable.Rows.Add(weekTable.NewRow());

            weekTable.Columns.Add("code", typeof(int));
            weekTable.Columns.Add("cate_remarks", typeof(string));
            weekTable.Columns.Add("tot_amt", typeof(double));
            weekTable.Columns.Add("avg_amt", typeof(double));
            
            weekTable.Columns.Add("dPart5", typeof(string));

            
            // Across a year boundary the loop counts offsets from the first week, starting at 0.
            // Within one year it runs over the real week numbers, starting at _firstWeek.
            int firstWeekIndex = 0;
            if (fromDate.Year != toDate.Year)
            {
                firstWeekIndex = 0;
            }
            else
            {
                firstWeekIndex = _firstWeek;
            }
            
            // Within one year, _firstWeek 10 and _lastWeek 14 give five passes, k = 10 to 14.
            // Across years, the example in the comment above gives six passes, k = 0 to 5.
            for (int k = firstWeekIndex; k <= lastWeekIndex; k++)
            {
                GridColumn Column = new GridColumn();
                int weeknum = 0;
                // The offset is turned back into a week number and wraps past _firstWeekLastDay.
                // With _firstWeek 50 and _firstWeekLastDay 52, k = 0 to 5 gives weeks 50, 51, 52,
                // 1, 2, 3.
                if (fromDate.Year != toDate.Year)
                {
                    weeknum = _firstWeek + k;
                    if (weeknum > _firstWeekLastDay)
                    { 
                        weeknum = weeknum - _firstWeekLastDay;
                    }
                    
                }
                else
                {
                    weeknum = k;
                }
                
                string strweek = string.Format("{0}", weeknum);
                
                Column.Header = string.Format("{0}주차", strweek);
                // Name is built from the loop position, while FieldName and the header use the
                // week number. For example, k = 10 within one year gives Name Date_11 but
                // FieldName Date_10.
                Column.Name = "Date_" + (k + 1).ToString();

                Column.FieldName = "Date_" + strweek;
                Column.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                // DataColumnCollection.Add throws DuplicateNameException on a repeated name, so
                // the weeknum values produced by one loop must not repeat.
                weekTable.Columns.Add(Column.FieldName, typeof(double));
                dataGrid12.Columns.Add(Column);
                // The decimal places follow the price/amount radio choice: OptPriceDecNum when
                // radioPrice12 is checked, otherwise OptAmtDecNum.
                int decimals = radioPrice12.IsChecked == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                dataGrid12.SetColumnTypeNumber(Column.FieldName, decimals, false, false, true, false);

                // weekTable holds exactly one row here, so this runs once per week. The filter has
                // no group key, so every source row of that week is summed into it.
                foreach (DataRow row in weekTable.Rows)
                {
                    string sumExpr = "SUM(sumval)";
                    string filter = string.Format("week = '{0}'", strweek);

                    // Compute returns DBNull when no source row matches the filter. The stored
                    // value is whatever GMod.ConvertToDouble makes of that result, and the same
                    // value is added to grandTotal.
                    row[Column.FieldName] = GMod.ConvertToDouble(_table.Compute(sumExpr, filter));
                    grandTotal = grandTotal + GMod.ConvertToDouble(row[Column.FieldName]);
                }
                    

            }
            // The label is taken from the first source row, so _table must contain at least one
            // row. Otherwise Rows[0] throws IndexOutOfRangeException.
            weekTable.Rows[0]["cate_remarks"] = _table.Rows[0]["cate_remarks"];
            weekTable.Rows[0]["tot_amt"] = grandTotal;

            double weeklyAverage = 0;

            // The division is guarded so that an empty week range leaves the average equal to the
            // total. For example, a total of 500 over five week columns gives an average of 100.
            weeklyAverage = (lastWeekIndex - firstWeekIndex + 1) > 0 ? grandTotal / (lastWeekIndex - firstWeekIndex + 1) : grandTotal;

            weekTable.Rows[0]["avg_amt"] = weeklyAverage;
            
            return weekTable;
        }

        /// <summary>
        /// Builds one row per run of equal values in the field named by GetCmbUserTypeCode, with a
        /// week column per week, a running tot_amt and avg_amt. It also adds a group summary for
        /// each week column to dataGrid12.
        /// </summary>
        private DataTable MakeNewTableWithBinding2_Week(DataTable _table, int _firstWeek, int _lastWeek, int _firstWeekLastDay)
        {
            string groupField = string.Empty;
            DataTable weekTable = new DataTable();

            DateTime datefirst = dtpDate.SelectedDate1.Date;
            DateTime fromDate = System.DateTime.Parse(dtpDate.Text1);
            DateTime toDate = System.DateTime.Parse(dtpDate.Text2);

            int lastWeekIndex = 0;
            if (fromDate.Year != toDate.Year)
            {
                lastWeekIndex = _firstWeekLastDay - _firstWeek + _lastWeek;
            }
            else
            {
                lastWeekIndex = _lastWeek;
            }

            weekTable.Columns.Add("code", typeof(int));
            weekTable.Columns.Add("cate_remarks", typeof(string));
            weekTable.Columns.Add("tot_amt", typeof(double));
            weekTable.Columns.Add("avg_amt", typeof(double));
            weekTable.Columns.Add("code1", typeof(int));

            int lastCode = -1;

            // groupField names a column of _table. It serves both to split rows into groups and as
            // the left side of the Compute filter below.
            groupField = GetCmbUserTypeCode();

            // A new output row starts only when the group value differs from the previous source
            // row. If _table is not ordered by groupField, the same code yields several output
            // rows, each summing the whole group. -1 marks "no group yet".
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                // Unboxing with (int) requires the column to hold Int32 values. A DBNull or
                // another numeric type throws InvalidCastException.
                if (lastCode != (int)_table.Rows[i][groupField])
                {
                    lastCode = (int)_table.Rows[i][groupField];

                    DataRow row = weekTable.NewRow();

                    row["code"] = _table.Rows[i][groupField];
                    row["cate_remarks"] = _table.Rows[i]["charge_name"];
                    // tot_amt is seeded from the first source row of the group, and each week's
                    // sum is added to it below. A seed of 0 with weeks of 100 and 200 ends at 300.
                    row["tot_amt"] = _table.Rows[i]["tot_amt"];
                    row["code1"] = _table.Rows[i][groupField];

                    weekTable.Rows.Add(row);
                }
            }
            int firstWeekIndex = 0;
            if (fromDate.Year != toDate.Year)
            {
                firstWeekIndex = 0;
            }
            else
            {
                firstWeekIndex = _firstWeek;
            }

            // The week range and week-number mapping are the same as in
            // MakeNewTableWithBinding1_Week, so both tables produce the same Date_ field names for
            // the same dates.
            for (int k = firstWeekIndex; k <= lastWeekIndex; k++)
            {
                GridColumn Column = new GridColumn();
                int weeknum = 0;
                if (fromDate.Year != toDate.Year)
                {
                    weeknum = _firstWeek + k;
                    if (weeknum > _firstWeekLastDay)
                        weeknum = weeknum - _firstWeekLastDay;
                }
                else
                {
                    weeknum = k;
                }

                

                string strweek = string.Format("{0}", weeknum);
                Column.Header = string.Format("{0}주차", strweek);
                // Here Name uses k itself, not k + 1. The bound field is still FieldName, built
                // from the week number.
                Column.Name = "Date_" + k.ToString();
                Column.FieldName = "Date_" + strweek;
                Column.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                weekTable.Columns.Add(Column.FieldName, typeof(double));
                dataGrid12.Columns.Add(Column);

                int decimals = radioPrice12.IsChecked == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                dataGrid12.SetColumnTypeNumber(Column.FieldName, decimals, false, false, true, false);
                // Each week column gets a group summary in dataGrid12 with the same decimal
                // setting, so grouped totals appear per week.
                dataGrid12.AddGroupSummary(Column.FieldName, decimals);


                foreach (DataRow row in weekTable.Rows)
                {
                    string sumExpr = "SUM(sumval)";
                    // The filter combines the row's group value with the week. Code 7 in week 12
                    // under field X gives "X = 7 AND week = '12'", summing sumval for that group
                    // and week only.
                    string filter = string.Format("{2} = {0} AND week = '{1}'", row["code"], strweek, groupField);

                    row[Column.FieldName] = GMod.ConvertToDouble(_table.Compute(sumExpr, filter));
                    // Each pass adds that week's sum to tot_amt, so after the loop it holds the
                    // seed plus every week cell of the row.
                    row["tot_amt"] = GMod.ConvertToDouble(row["tot_amt"]) + GMod.ConvertToDouble(row[Column.FieldName]);
                    // The average is recomputed after every week, so only the value written for
                    // the last week remains. For example, a tot_amt of 600 over six week columns
                    // gives 100.
                    row["avg_amt"] = GMod.ConvertToDouble(row["tot_amt"]) / (lastWeekIndex - firstWeekIndex + 1);
                }
            }

            return weekTable;
        }

        /// <summary>
        /// Builds one row per customer (ccode) carrying contact, address, user-defined and category
        /// fields, and adds one summed column per week with group summaries in dataGrid12. _table
        /// must contain every source column read below, or the indexer throws ArgumentException.
        /// </summary>
        private DataTable MakeNewTableWithBinding3_Week(DataTable _table, int _firstWeek, int _lastWeek, int _firstWeekLastDay)
        {
            DataTable weekTable = new DataTable();

            DateTime datefirst = dtpDate.SelectedDate1.Date;
            DateTime fromDate = System.DateTime.Parse(dtpDate.Text1);
            DateTime toDate = System.DateTime.Parse(dtpDate.Text2);

            int lastWeekIndex = 0;
            if (fromDate.Year != toDate.Year)
            {
                lastWeekIndex = _firstWeekLastDay - _firstWeek + _lastWeek;
            }
            else
            {
                lastWeekIndex = _lastWeek;
            }

            weekTable.Columns.Add("charge_name", typeof(string));

            // Index 2 of cmbSumType12 adds a second category column. It is filled from the source
            // column charge2 further down, under the same condition.
            if (cmbSumType12.SelectedIndex == 2)
            {
                weekTable.Columns.Add("charge_name2", typeof(string));   // 2021-04-21 두번째 카테고리
            }

            weekTable.Columns.Add("code", typeof(int));
            weekTable.Columns.Add("cate_remarks", typeof(string));
            weekTable.Columns.Add("tot_amt", typeof(double));
            weekTable.Columns.Add("avg_amt", typeof(double));
            weekTable.Columns.Add("code1", typeof(string));
            weekTable.Columns.Add("code2", typeof(string));
            weekTable.Columns.Add("comp_name", typeof(string));
            weekTable.Columns.Add("zipcode", typeof(string));
            weekTable.Columns.Add("email", typeof(string));
            weekTable.Columns.Add("faxno", typeof(string));
            weekTable.Columns.Add("hpno", typeof(string));
            weekTable.Columns.Add("telno", typeof(string));
            weekTable.Columns.Add("address", typeof(string));
            weekTable.Columns.Add("userdefine1", typeof(string));
            weekTable.Columns.Add("userdefine2", typeof(string));
            weekTable.Columns.Add("userdefine3", typeof(string));

            // With the web-link add-on, 13 more text fields (userdefine4 to 16) and 8 integer
            // fields (wlcharge_name1 to 8) are added. They are copied under the same flag below,
            // so schema and values stay in step.
            if (GVar.ConfigDB.AddonWeblink)
            {
                for (int l = 4; l <= 16; l++)
                {
                    weekTable.Columns.Add(string.Format("userdefine{0}", l), typeof(string));
                }

                for (int n = 1; n <= 8; n++)
                {
                    weekTable.Columns.Add(string.Format("wlcharge_name{0}", n), typeof(int));
                }
            }
            //1114 OLED 
            weekTable.Columns.Add("customercategory1", typeof(string));
            weekTable.Columns.Add("customercategory2", typeof(string));
            weekTable.Columns.Add("customercategory3", typeof(string));

            int lastCode = -1;

            // Rows are grouped by runs of equal ccode, as in MakeNewTableWithBinding2_Week. The
            // source should be ordered by ccode to get one row per customer.
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                if (lastCode != (int)_table.Rows[i]["ccode"])
                {
                    lastCode = (int)_table.Rows[i]["ccode"];

                    DataRow row = weekTable.NewRow();

                    // The output renames some fields. The source name goes to charge_name and
                    // comp_alias goes to cate_remarks, while code holds ccode for the filter
                    // below.
                    row["charge_name"] = _table.Rows[i]["name"];
                    row["code"] = _table.Rows[i]["ccode"];
                    row["cate_remarks"] = _table.Rows[i]["comp_alias"];
                    row["tot_amt"] = _table.Rows[i]["tot_amt"];
                    row["code1"] = _table.Rows[i]["code1"];
                    row["code2"] = _table.Rows[i]["code2"];
                    row["comp_name"] = _table.Rows[i]["comp_name"];
                    row["zipcode"] = _table.Rows[i]["zipcode"];
                    row["email"] = _table.Rows[i]["email"];
                    row["faxno"] = _table.Rows[i]["faxno"];
                    row["hpno"] = _table.Rows[i]["hpno"];
                    row["telno"] = _table.Rows[i]["telno"];
                    row["address"] = _table.Rows[i]["address"];
                    row["userdefine1"] = _table.Rows[i]["userdefine1"];
                    row["userdefine2"] = _table.Rows[i]["userdefine2"];
                    row["userdefine3"] = _table.Rows[i]["userdefine3"];

                    //1114 OLED 
                    row["customercategory1"] = _table.Rows[i]["customercategory1"];
                    row["customercategory2"] = _table.Rows[i]["customercategory2"];
                    row["customercategory3"] = _table.Rows[i]["customercategory3"];

                    // The source table must carry these columns whenever AddonWeblink is on.
                    // Copying a missing column name throws ArgumentException.
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        for (int l = 4; l <= 16; l++)
                        {
                            row[string.Format("userdefine{0}", l)] = _table.Rows[i][string.Format("userdefine{0}", l)];
                        }

                        for (int n = 1; n <= 8; n++)
                        {
                            row[string.Format("wlcharge_name{0}", n)] = _table.Rows[i][string.Format("wlcharge_name{0}", n)];
                        }
                    }

                    if (cmbSumType12.SelectedIndex == 2)
                    {
                        row["charge_name2"] = _table.Rows[i]["charge2"];   // 2021-04-21 두번째 카테고리
                    }

                    weekTable.Rows.Add(row);
                }
            }

            int firstWeekIndex = 0;
            if(fromDate.Year != toDate.Year)
            {
                firstWeekIndex = 0;
            }
            else
            {
                firstWeekIndex = _firstWeek;
            }
            

            // The range and week numbering repeat the other builders, so a cross-year range again
            // starts at offset 0 and wraps after _firstWeekLastDay.
            for (int k = firstWeekIndex; k <= lastWeekIndex; k++)
            {
                GridColumn Column = new GridColumn();

                int weeknum = 0;
                if(fromDate.Year != toDate.Year)
                {
                    weeknum = _firstWeek + k;
                    if (weeknum > _firstWeekLastDay)
                        weeknum = weeknum - _firstWeekLastDay;
                }
                else
                {
                    weeknum = k;
                }
                

                string strweek = string.Format("{0}", weeknum);
                Column.Header = string.Format("{0}주차", strweek);
                Column.Name = "Date_" + (k + 1).ToString();
                Column.FieldName = "Date_" + strweek;
                Column.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                weekTable.Columns.Add(Column.FieldName, typeof(double));
                dataGrid12.Columns.Add(Column);

                int decimals = radioPrice12.IsChecked == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                dataGrid12.SetColumnTypeNumber(Column.FieldName, decimals, false, false, true, false);
                dataGrid12.AddGroupSummary(Column.FieldName, decimals);

                foreach (DataRow row in weekTable.Rows)
                {
                    string sumExpr = "SUM(sumval)";
                    // row["code"] holds the ccode copied earlier, so each cell sums sumval for
                    // that customer in that week only.
                    string filter = string.Format("ccode = {0} AND week = '{1}'", row["code"], strweek);
                    row[Column.FieldName] = GMod.ConvertToDouble(_table.Compute(sumExpr, filter));
                    row["tot_amt"] = GMod.ConvertToDouble(row["tot_amt"]) + GMod.ConvertToDouble(row[Column.FieldName]);
                    // The divisor is always at least 1 here, because the loop body runs only when
                    // lastWeekIndex >= firstWeekIndex. For example, a tot_amt of 700 over seven
                    // week columns ends with an average of 100.
                    row["avg_amt"] = GMod.ConvertToDouble(row["tot_amt"]) / (lastWeekIndex - firstWeekIndex + 1);
                }
            }

            return weekTable;
        }

        /// <summary>
        /// Builds one row per product, keyed by code, product name and norm, with product
        /// attributes and a summed column per week. It also adds group summaries to dataGrid12.
        /// </summary>
        private DataTable MakeNewTableWithBinding4_Week(DataTable _table, int _firstWeek, int _lastWeek, int _firstWeekLastDay)
        {
            DataTable weekTable = new DataTable();

            DateTime datefirst = dtpDate.SelectedDate1.Date;
            DateTime fromDate = System.DateTime.Parse(dtpDate.Text1);
            DateTime toDate = System.DateTime.Parse(dtpDate.Text2);

            int lastWeekIndex = 0;
            if(fromDate.Year != toDate.Year)
            {
                lastWeekIndex = _firstWeekLastDay - _firstWeek + _lastWeek;
            }
            else
            {
                lastWeekIndex = _lastWeek;
            }

            weekTable.Columns.Add("code", typeof(int));
            weekTable.Columns.Add("code1", typeof(string));
            weekTable.Columns.Add("cate_remarks", typeof(string));
            weekTable.Columns.Add("norm", typeof(string));
            weekTable.Columns.Add("tot_amt", typeof(double));
            weekTable.Columns.Add("maker_name", typeof(string));
            weekTable.Columns.Add("prod_wt", typeof(double));
            weekTable.Columns.Add("unit", typeof(string));
            weekTable.Columns.Add("pcode2", typeof(string));
            weekTable.Columns.Add("stock_fqty", typeof(double));
            weekTable.Columns.Add("set_yn", typeof(int));
            weekTable.Columns.Add("color", typeof(double));
            weekTable.Columns.Add("color_name", typeof(string));
            weekTable.Columns.Add("avg_amt", typeof(double));

            // The key joins code with the upper-cased, trimmed prod_name and norm. Rows differing
            // only in case or surrounding spaces of name or norm fall into the same output row.
            string lastKey = string.Empty;

            for (int i = 0; i < _table.Rows.Count; i++)
            {
                // As with the other builders, only consecutive source rows are compared. Code 5,
                // name " abc", norm "x" gives key "5ABCX", the same as code 5, name "ABC", norm
                // "X".
                if (lastKey != _table.Rows[i]["code"].ToString() + _table.Rows[i]["prod_name"].ToString().ToUpper().Trim() + _table.Rows[i]["norm"].ToString().ToUpper().Trim())
                {
                    lastKey = _table.Rows[i]["code"].ToString() + _table.Rows[i]["prod_name"].ToString().ToUpper().Trim() + _table.Rows[i]["norm"].ToString().ToUpper().Trim();

                    DataRow row = weekTable.NewRow();

                    row["code"] = _table.Rows[i]["code"];
                    // The product name is kept in cate_remarks, and the Compute filter below reads
                    // it back from there.
                    row["cate_remarks"] = _table.Rows[i]["prod_name"];
                    row["norm"] = _table.Rows[i]["norm"];
                    row["tot_amt"] = _table.Rows[i]["tot_amt"];
                    row["code1"] = _table.Rows[i]["code1"];
                    row["maker_name"] = _table.Rows[i]["maker_name"];
                    row["prod_wt"] = _table.Rows[i]["prod_wt"];
                    row["unit"] = _table.Rows[i]["unit"];

                    row["pcode2"] = _table.Rows[i]["pcode2"];
                    row["stock_fqty"] = _table.Rows[i]["stock_fqty"];
                    row["set_yn"] = _table.Rows[i]["set_yn"];
                    row["color"] = _table.Rows[i]["color"];
                    row["color_name"] = _table.Rows[i]["color_name"];
                                       
                    weekTable.Rows.Add(row);
                }
                
            }

            int firstWeekIndex = 0;
            if(fromDate.Year != toDate.Year)
            {
                firstWeekIndex = 0;
            }
            else
            {
                firstWeekIndex = _firstWeek;
            }
            

            for (int k = firstWeekIndex; k <= lastWeekIndex; k++)
            {
                GridColumn Column = new GridColumn();

                int weeknum = 0;
                if (fromDate.Year != toDate.Year)
                {
                    weeknum = _firstWeek + k;
                    if (weeknum > _firstWeekLastDay)
                        weeknum = weeknum - _firstWeekLastDay;
                }
                else
                {
                    weeknum = k;
                }

                

                string strweek = string.Format("{0}", weeknum);
                Column.Header = string.Format("{0}주차", strweek);
                Column.Name = "Date_" + (k + 1).ToString();
                Column.FieldName = "Date_" + strweek;
                Column.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                weekTable.Columns.Add(Column.FieldName, typeof(double));
                dataGrid12.Columns.Add(Column);

                int decimals = radioPrice12.IsChecked == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                dataGrid12.SetColumnTypeNumber(Column.FieldName, decimals, false, false, true, false);
                dataGrid12.AddGroupSummary(Column.FieldName, decimals);

                foreach (DataRow row in weekTable.Rows)
                {
                    string sumExpr = "SUM(sumval)";
                    // Name and norm are the row's stored values, not the upper-cased key. Each is
                    // passed through GMod.CnvSQLData with true before being put inside quotes in
                    // the filter, alongside the code and week.
                    string filter = string.Format("code = {0} AND prod_name = '{1}' AND norm = '{2}' AND week = '{3}'", row["code"], GMod.CnvSQLData(row["cate_remarks"].ToString(), true), GMod.CnvSQLData(row["norm"].ToString(), true), strweek);
                    row[Column.FieldName] = GMod.ConvertToDouble(_table.Compute(sumExpr, filter));
                    row["tot_amt"] = GMod.ConvertToDouble(row["tot_amt"]) + GMod.ConvertToDouble(row[Column.FieldName]);
                    // The average uses the same number of week columns as every other row. With 4
                    // weeks and a tot_amt of 400, avg_amt is 100.
                    row["avg_amt"] = GMod.ConvertToDouble(row["tot_amt"]) / (lastWeekIndex - firstWeekIndex + 1);
                }
            }

            return weekTable;
        }

        /// <summary>
        /// Builds one row per run of equal code1 values, carrying cate_remarks and oname, with a
        /// summed column per week and group summaries in dataGrid12.
        /// </summary>
        private DataTable MakeNewTableWithBinding5_Week(DataTable _table, int _firstWeek, int _lastWeek, int _firstWeekLastDay)
        {
            DataTable weekTable = new DataTable();

            DateTime datefirst = dtpDate.SelectedDate1.Date;
            DateTime fromDate = System.DateTime.Parse(dtpDate.Text1);
            DateTime toDate = System.DateTime.Parse(dtpDate.Text2);

            int lastWeekIndex = 0;
            if(fromDate.Year != toDate.Year)
            {
                lastWeekIndex = _firstWeekLastDay - _firstWeek + _lastWeek;
            }
            else
            {
                lastWeekIndex = _lastWeek;
            }

            weekTable.Columns.Add("code", typeof(int));
            weekTable.Columns.Add("cate_remarks", typeof(string));
            weekTable.Columns.Add("tot_amt", typeof(double));
            weekTable.Columns.Add("code1", typeof(int));
            weekTable.Columns.Add("oname", typeof(string));
            weekTable.Columns.Add("avg_amt", typeof(double));

            int lastCode = -1;

            // Grouping compares consecutive code1 values, which must be Int32 for the unboxing
            // cast. -1 marks that no group has started.
            for (int i = 0; i < _table.Rows.Count; i++)
            {
                if (lastCode != (int)_table.Rows[i]["code1"])
                {
                    lastCode = (int)_table.Rows[i]["code1"];

                    DataRow row = weekTable.NewRow();

                    // The same code1 value goes into both code and code1. The week filter below
                    // reads code1.
                    row["code"] = _table.Rows[i]["code1"];
                    row["cate_remarks"] = _table.Rows[i]["cate_remarks"];
                    row["tot_amt"] = _table.Rows[i]["tot_amt"];
                    row["code1"] = _table.Rows[i]["code1"];
                    row["oname"] = _table.Rows[i]["oname"];

                    weekTable.Rows.Add(row);
                }
            }
            int firstWeekIndex = 0;
            if(fromDate.Year != toDate.Year)
            {
                firstWeekIndex = 0;
            }
            else
            {
                firstWeekIndex = _firstWeek;
            }
            

            for (int k = firstWeekIndex; k <= lastWeekIndex; k++)
            {
                GridColumn Column = new GridColumn();

                int weeknum = 0;
                if (fromDate.Year != toDate.Year)
                {
                    weeknum = _firstWeek + k;
                    if (weeknum > _firstWeekLastDay)
                        weeknum = weeknum - _firstWeekLastDay;
                }
                else
                {
                    weeknum = k;
                }

                

                string strweek = string.Format("{0}", weeknum);
                Column.Header = string.Format("{0}주차", strweek);
                Column.Name = "Date_" + (k + 1).ToString();
                Column.FieldName = "Date_" + strweek;
                Column.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                weekTable.Columns.Add(Column.FieldName, typeof(double));
                dataGrid12.Columns.Add(Column);

                int decimals = radioPrice12.IsChecked == true ? GVar.ConfigDB.OptPriceDecNum : GVar.ConfigDB.OptAmtDecNum;
                dataGrid12.SetColumnTypeNumber(Column.FieldName, decimals, false, false, true, false);
                dataGrid12.AddGroupSummary(Column.FieldName, decimals);

                foreach (DataRow row in weekTable.Rows)
                {
                    string sumExpr = "SUM(sumval)";
                    // Each cell sums sumval of source rows with this code1 and week. With no
                    // match, the cell takes GMod.ConvertToDouble of the DBNull that Compute
                    // returns.
                    string filter = string.Format("code1 = {0} AND week = '{1}'", row["code1"], strweek);

                    row[Column.FieldName] = GMod.ConvertToDouble(_table.Compute(sumExpr, filter));
                    row["tot_amt"] = GMod.ConvertToDouble(row["tot_amt"]) + GMod.ConvertToDouble(row[Column.FieldName]);
                    // After the last week, avg_amt equals tot_amt divided by the week-column
                    // count. For example, 900 over three weeks gives 300.
                    row["avg_amt"] = GMod.ConvertToDouble(row["tot_amt"]) / (lastWeekIndex - firstWeekIndex + 1);
                }
            }

            // The table's Date_ field names match the GridColumns already added to dataGrid12, so
            // it can be bound to that grid as built.
            return weekTable;
        }

        #endregion
    }
}
