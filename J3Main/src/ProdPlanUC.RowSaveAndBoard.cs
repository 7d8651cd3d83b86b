/*
 * Drives the production-plan screen: it keeps the product finder on the find window chosen by PC
 * settings, deletes a plan entry from the focused hourly cell, and fills dataGrid1 and dataGrid3
 * unbound columns. It also saves checkbox and equipment choices and prints the plan report with a
 * preview. After a plan record is saved, SaveWindowHandler reloads it from prodplan_mmdd and
 * chooses add or edit by looking up m_dtTable2. RefreshSheetRow then rebuilds that
 * product/equipment row as 14 days × 24 hours of quantity, colour and key columns and merges it
 * back, and any missing data falls back to a full RefreshSheet. The weekly board is separate:
 * RefreshProdPlanBoard builds m_dtProdPlanBoard with one column group per equipment name and shift
 * and fills it from prodplan_board. FindAvailableBoardRow stacks same-day entries into extra rows,
 * and a blank row is added at the end.
 */
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace J3Main
{
    /// <summary>
    /// ProdPlanUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProdPlanUC : MdiChildCommon
    {
        /// <summary>
        /// 상품 Event
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // The two PC settings are checked in order, so when both are true only the first takes
            // effect. bool.Parse needs the stored text to be a true/false word, and a missing key
            // reads as "False".
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The current finder kind is found from the text of Parms, which for a nested
                // Params class with the default ToString is the full type name joined with a plus
                // sign. Parms is replaced only when it is one of the other two kinds, so focusing
                // again keeps an already matching Parms object and its settings.
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    // Each of the three branches sets the same options: multi-select on, and box
                    // data, set data and the multi-quantity view off.
                    ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
        }

        /// <summary>
        /// A failed or cancelled find does nothing. A successful one reruns the main query by
        /// clicking btnQuery, so the grids reload for the chosen product.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            if (!succ)
                return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // The delete authority check runs before anything else, so a user without the right
            // never reaches the confirmation prompt.
            if (GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.DEL, false, true, true) == false)
                return;
            // Negative row handles are not data rows, so there is nothing to delete.
            if (dataGrid2.View.FocusedRowHandle < 0)
                return;

            // The sheet is reloaded only when a record was actually deleted. A cancelled prompt or
            // a failed delete leaves the grid as it is.
            if (DataDelete(dataGrid2.View.FocusedRowHandle))
                this.RefreshSheet();
        }

        /// <summary>
        /// Finds the plan record from the focused cell instead of from the row. The current column
        /// must be an hourly cell such as day03_14, and its companion day03_14_midx column holds
        /// the prodplan_mmdd key. A cell with no plan keeps the midx default of -1 and returns
        /// false without a prompt. Any column without "day" in its name also returns false.
        /// </summary>
        bool DataDelete(int _rowHandle)
        {
            string sql = string.Empty;
            int iMidx = -1;

            DataRow row = (dataGrid2.GetRow(_rowHandle) as DataRowView).Row;
            // With an empty field name, iMidx stays -1 and the method ends in the final else
            // branch with false.
            sql = dataGrid2.CurrentColumn.FieldName;
            if (sql != string.Empty)
            {

                if (!sql.Contains("day"))
                {
                    return false;
                }

                // Reads the key from the companion column. For column day03_14 this reads
                // row["day03_14_midx"].
                iMidx = int.Parse(row[sql + "_midx"].ToString());
            }

            if (iMidx != -1)
            {
                string msgStr = string.Empty;
                // The extra warning is added only when FindOrdYn sees a started or finished work
                // order linked to this plan.
                if (FindOrdYn(iMidx))
                {
                    msgStr = "\n\n※해당자료는 작업지시가 진행된 자료입니다.\n\n삭제시 관련된 작업지시내역도 모두 삭제됩니다.";
                }

                if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN + msgStr, "생산계획삭제") == MessageBoxResult.No)
                    return false;

                // The delete uses the midx as text. If DeleteRow fails, the method returns false
                // and the caller skips the refresh.
                if (this.m_dbPlan.DeleteRow(iMidx.ToString()) == false)
                    return false;
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Works in two steps: it reads the plan's complex_midx, then counts prod_order rows whose
        /// plan_midx equals it and whose order_state is above zero. dataGrid3 labels state 1 and
        /// any higher value as started or finished work. An empty complex_midx returns false
        /// without the second query.
        /// </summary>
        bool FindOrdYn(int _iMidx)
        {
            string sql = string.Empty;
            string complexMidx = string.Empty;

            sql = "SELECT a.complex_midx FROM prodplan_mmdd AS a WHERE a.midx = " + _iMidx.ToString();
            complexMidx = GVar.Db.ExecuteScalar(sql);

            if (complexMidx != string.Empty)
            {
                sql = "SELECT COUNT(*) AS cnt FROM prod_order AS a";
                sql += " WHERE";
                sql += " a.plan_midx = " + complexMidx;
                sql += " AND a.order_state > 0";

                // The COUNT result comes back as text and is parsed. Any count above zero means at
                // least one linked order has moved past state 0.
                if (int.Parse(GVar.Db.ExecuteScalar(sql)) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        

        /// <summary>
        /// Supplies the text for the unbound order state column in dataGrid3. State 0 and state 1
        /// each get their own label, and every other number gets the third label. A DBNull state
        /// leaves the cell as an empty string.
        /// </summary>
        private void dataGrid3_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData && e.Column == col3_order_state_name)
            {
                string strbfrValue = string.Empty;
                if (e.GetListSourceFieldValue("order_state") != DBNull.Value)
                {
                    int val1 = Convert.ToInt32(e.GetListSourceFieldValue("order_state"));

                    if (val1 == 0)
                        strbfrValue = "작업준비";

                    else if (val1 == 1)
                        strbfrValue = "작업시작";

                    else
                        strbfrValue = "작업종료";

                   
                }
                e.Value = strbfrValue;
            }
        }

        /// <summary>
        /// 섹션디자인
        /// </summary>
        #region 섹션디자인
        private void ProductWindowHandler(string _code, SaveMode saveMode)
        {
            select_item(_code);
        }

        /// <summary>
        /// Builds the product list query for production items only. The p.code &lt;&gt; 1 and
        /// cst_produce_yn = 1 conditions sit in the ON clause of an inner join, where they filter
        /// rows the same way a WHERE clause would. jego is returned as a constant 0 column, so
        /// jego_b in dataGrid1 shows minus day_sum for these rows.
        /// </summary>
        private string GetSelectSql()
        {
            string sql = string.Empty;

            sql = "SELECT p.code, p.code1 AS code1, p.code2 AS code2, p.name AS pname, p.norm AS pnorm,";
            sql += " p.cst_mix, p.cst_mix_color,";
            sql += " p.cst_min_safe_qty,";
            sql += " p.cst_max_safe_qty, p.cst_angle_norm,";
            sql += " p.cst_angle_qty, p.cst_angle_per_qty,";
            sql += " p.cst_produce_yn, p.cst_cutting_yn,";
            sql += " p.cst_cycle_time, p.cst_cycle_rate,";
            sql += " 0 AS jego";
            sql += " FROM product_m AS p";
            sql += " INNER JOIN product_category AS pc ON(p.prod_cate_code = pc.code)";
            sql += " AND p.code <> 1";
            sql += " AND p.cst_produce_yn = 1";

            return sql;
        }
        /// <summary>
        /// Runs after a product is saved. It reloads that product's cst_ fields and copies them
        /// into the matching m_dtTable row, matched by code. When the product is not found or is
        /// not in m_dtTable, nothing changes. _code is placed into the SQL without quotes, so it
        /// must be a number.
        /// </summary>
        private void SaveWindowHandler_Prod(string _code, SaveMode _saveMode)
        {
            string sql = string.Empty;
            string sql_where = string.Empty;
            DataTable table = null;

            sql = "SELECT p.code, p.code1 AS code1, p.code2 AS code2, p.name AS pname, p.norm AS pnorm,";
            sql += " p.cst_mix, p.cst_mix_color,";
            sql += " p.cst_min_safe_qty,";
            sql += " p.cst_max_safe_qty, p.cst_angle_norm,";
            sql += " p.cst_angle_qty, p.cst_angle_per_qty,";
            sql += " p.cst_produce_yn, p.cst_cutting_yn,";
            sql += " p.cst_cycle_time, p.cst_cycle_rate";
            sql += " FROM product_m AS p WHERE";

            sql += " p.code = " + _code;

            table = GVar.Db.GetDataTable(sql);

            if (table == null)
                return;

            if (table.Rows.Count > 0)
            {
                sql_where = "";
                sql_where = sql_where + " code = " + table.Rows[0]["code"].ToString();

                DataRow[] rows = m_dtTable.Select(sql_where);

                {
                    if (rows.Length != 0)
                    {
                        rows[0]["cst_mix"] = table.Rows[0]["cst_mix"];
                        rows[0]["cst_mix_color"] = table.Rows[0]["cst_mix_color"];
                        rows[0]["cst_min_safe_qty"] = table.Rows[0]["cst_min_safe_qty"];
                        rows[0]["cst_max_safe_qty"] = table.Rows[0]["cst_max_safe_qty"];
                        rows[0]["cst_angle_norm"] = table.Rows[0]["cst_angle_norm"];
                        rows[0]["cst_angle_qty"] = table.Rows[0]["cst_angle_qty"];
                        rows[0]["cst_angle_per_qty"] = table.Rows[0]["cst_angle_per_qty"];
                        rows[0]["cst_produce_yn"] = table.Rows[0]["cst_produce_yn"];
                        rows[0]["cst_cutting_yn"] = table.Rows[0]["cst_cutting_yn"];
                        rows[0]["cst_cycle_time"] = table.Rows[0]["cst_cycle_time"];
                        rows[0]["cst_cycle_rate"] = table.Rows[0]["cst_cycle_rate"];

                        // AcceptChanges marks the refreshed row as unchanged, so these copied
                        // values are not treated as pending user edits by later change tracking.
                        rows[0].AcceptChanges();

                    }
                }
            }

        }

        /// <summary>
        /// Runs after a plan record is saved, with its midx. If the record or m_dtTable2 is
        /// missing, the whole sheet is reloaded. Otherwise one grid row is rebuilt. A grid row is
        /// keyed by the code1 and equip_code pair: if m_dtTable2 already has that pair the row is
        /// overwritten, otherwise it is added. A midx that returns no row does nothing.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            string sql = string.Empty;
            string sql_where = string.Empty;
            DataTable table = null;

            sql = "SELECT a.* FROM prodplan_mmdd AS a";
            sql += " WHERE";
            sql += " a.midx = " + _code;

            table = GVar.Db.GetDataTable(sql);

            if (table == null)
            {
                this.RefreshSheet();
                return;
            }

            if (this.m_dtTable2 == null)
            {
                this.RefreshSheet();
                return;
            }

            if (table.Rows.Count > 0)
            {
                sql_where = "";
                // The filter is built without quotes. For example, code1 120 and equip_code 3 give
                // " code1 = 120 AND equip_code = 3", which works for numeric columns.
                sql_where = sql_where + " code1 = " + table.Rows[0]["code1"].ToString();
                sql_where = sql_where + " AND equip_code = " + table.Rows[0]["equip_code"].ToString();

                DataRow[] rows = m_dtTable2.Select(sql_where);

                if (rows.Length != 0)
                {
                    RefreshSheetRow(table.Rows[0], SaveMode.EDIT);
                }
                else
                {
                    RefreshSheetRow(table.Rows[0], SaveMode.ADDNEW);
                }
            }

        }

        /// <summary>
        /// Rebuilds one grid row for a product and equipment pair across 14 days from dtpDate, then
        /// merges it into m_dtTable2. Each hour gets three columns: quantity, colour name and plan
        /// midx. That makes 14 × 24 × 3 = 1008 columns, named from day01_00 to day14_23 with _cname
        /// and _midx suffixes. If either query returns nothing, it falls back to a full
        /// RefreshSheet.
        /// </summary>
        private void RefreshSheetRow(DataRow _nRow, SaveMode _saveMode)
        {
            int iDay = 1;
            int iDayMax = 15;
            int iTime = 1;
            int iHourLen = 0;
            int iDayLen = 1;

            string strDtBfrValue = string.Empty;
            string year = string.Empty;
            string month = string.Empty;
            string day = string.Empty;
            string str_view = string.Empty;
            string date_term = string.Empty;
            string complex_key = string.Empty;
            string day_str = string.Empty;
            string strdt1 = string.Empty;
            string strdt2 = string.Empty;
            DataTable table1 = null;
            DataTable table2 = null;
            // strarr is filled from index 1 to 14 with one yyyyMMdd string per grid day. The hour
            // loops later match plan dates against it.
            string[] strarr = new string[iDayMax];
            string strBfrpNo = "";
            string strL = "";
            string strL2 = "";
            string sql_where = string.Empty, sql_where2 = string.Empty;
            string sql_where3 = string.Empty;
            string useDate_start = string.Empty;
            string useDate_end = string.Empty;
            string color_name = string.Empty;
            string eq_name = string.Empty;
            DateTime dtTim, ts3;
            TimeSpan ts1, ts2;

            string str_sql = string.Empty;
            DateTime dtDateTime = dtpDate.DateTime;
            year = dtDateTime.ToString("yyyy");
            dtDateTime = dtpDate.DateTime;
            month = dtDateTime.ToString("MM");
            dtDateTime = dtpDate.DateTime;
            day = dtDateTime.ToString("dd");

            strBfrpNo = string.Empty;
            day_str = string.Empty;
            table1 = null;
            table2 = null;

            for (int i = 1; i <= 14; i++)
                strarr[i] = ("");

            // The first query groups every matching plan into one row per code1/equip pair, with
            // pkey as "code1_equipcode". Since code1 and equip_code are both fixed by _nRow, at
            // most one row is expected. A plan matches if its start or end date lies from dtpDate
            // to dtpDate+14, both ends included.
            str_sql = "SELECT CONCAT(pm.code1 , '_' , e.equip_code) AS pkey, pm.code1, e.equip_code, e.equip_name, e.rout_code, p.norm, p.name, p.code1 AS pcode1, 1 as rowyn";

            str_sql += " FROM";
            str_sql += " prodplan_mmdd AS pm";
            str_sql += " INNER JOIN equip AS e ON e.equip_code = pm.equip_code";
            str_sql += " INNER JOIN product_m AS p ON pm.code1 = p.code";
            str_sql += " WHERE";
            str_sql = str_sql + " (pm.plandate BETWEEN '" + dtpDate.DateTime.ToString("yyyy-MM-dd") + "' AND '" + dtpDate.DateTime.AddDays(14.00).ToString("yyyy-MM-dd") + "'";
            str_sql = str_sql + " OR pm.plandate_end BETWEEN '" + dtpDate.DateTime.ToString("yyyy-MM-dd") + "' AND  '" + dtpDate.DateTime.AddDays(14.00).ToString("yyyy-MM-dd") + "')";
            str_sql = str_sql + " AND pm.code1 = " + _nRow["code1"].ToString();
            str_sql = str_sql + " AND pm.equip_code = " + _nRow["equip_code"].ToString();
            str_sql += " GROUP BY pm.code1, e.equip_code, e.equip_name, e.rout_code, p.norm, p.name, p.code1";
            str_sql += " ORDER BY e.equip_name, p.code1, pm.plandate, pm.plan_hour";

            table1 = GVar.Db.GetDataTable(str_sql);

            if (table1 == null)
            {
                this.RefreshSheet();
                return;
            }

            // No plan in the window for this pair means there is no row to rebuild, so the full
            // sheet is reloaded instead.
            if (table1.Rows.Count == 0)
            {
                this.RefreshSheet();
                return;
            }

            // strdt1 starts at dtpDate's date and moves forward one day at the end of each loop
            // pass. If dtpDate is day D, strarr[1] is D and strarr[14] is D+13.
            strdt1 = year + "-" + month + "-" + day;

            dtTim = Convert.ToDateTime(strdt1);
            day_str = dtTim.ToString("yyyyMMdd");

            strBfrpNo = string.Empty;
            year = string.Empty;
            month = string.Empty;
            day = string.Empty;
            _ = string.Empty;

            for (iDay = 1; iDay <= 14; iDay++)
            {
                dtTim = Convert.ToDateTime(strdt1);
                year = dtTim.ToString("yyyy");
                dtTim = Convert.ToDateTime(strdt1);
                month = dtTim.ToString("MM");
                dtTim = Convert.ToDateTime(strdt1);
                day = dtTim.ToString("dd");
                strarr[iDay] = year + month + day;

                for (iTime = 0; iTime < 24; iTime++)
                {
                    string dateStr = year + month + day + iTime.ToString("00");

                    DataColumn newColumn = new DataColumn("day" + iDay.ToString("00") + "_" + iTime.ToString("00"), typeof(int));
                    // Empty hours stay DBNull so the quantity cell shows blank. The colour name
                    // defaults to a fixed string. midx defaults to -1, which DataDelete and the
                    // hour loops treat as "no plan here".
                    newColumn.DefaultValue = DBNull.Value;
                    table1.Columns.Add(newColumn);

                    DataColumn newColumn2 = new DataColumn("day" + iDay.ToString("00") + "_" + iTime.ToString("00") + "_cname", typeof(string));
                    newColumn2.DefaultValue = "#00FFFFFF";
                    table1.Columns.Add(newColumn2);

                    DataColumn newColumn3 = new DataColumn("day" + iDay.ToString("00") + "_" + iTime.ToString("00") + "_midx", typeof(int));
                    newColumn3.DefaultValue = -1;
                    table1.Columns.Add(newColumn3);


                }

                dtTim = Convert.ToDateTime(strdt1);
                dtTim = dtTim.AddDays(1.0);
                // The next date is stored with the default ToString and read back with
                // Convert.ToDateTime. This round trip depends on both using the same current
                // culture.
                strdt1 = dtTim.ToString();


            }

            // The second query returns the individual plan records for the same pair and window,
            // ordered by plan_time. When two plans cover the same hour, the later one's colour and
            // midx overwrite the earlier one's.
            str_sql = "SELECT";
            str_sql += " pm.midx,";
            str_sql += " pm.plandate, pm.plan_hour, pm.plandate_end, pm.plan_hour_end,";
            str_sql += " pm.plan_minute, pm.plan_minute_end, ";
            str_sql += " pm.plan_year, pm.plan_month, pm.plan_day,";
            str_sql += " pm.day_qty, pm.code1, pm.equip_code,";
            str_sql += " pm.color_code, pm.color_name, pm.complex_midx";
            str_sql += " FROM";
            str_sql += " prodplan_mmdd AS pm";
            str_sql += " INNER JOIN equip AS e ON e.equip_code = pm.equip_code";
            str_sql += " WHERE";
            str_sql = str_sql + " (pm.plandate BETWEEN '" + dtpDate.DateTime.ToString("yyyy-MM-dd") + "' AND '" + dtpDate.DateTime.AddDays(14.00).ToString("yyyy-MM-dd") + "'";
            str_sql = str_sql + " OR pm.plandate_end BETWEEN '" + dtpDate.DateTime.ToString("yyyy-MM-dd") + "' AND  '" + dtpDate.DateTime.AddDays(14.00).ToString("yyyy-MM-dd") + "')";
            str_sql = str_sql + " AND pm.code1 = " + _nRow["code1"].ToString();
            str_sql = str_sql + " AND pm.equip_code = " + _nRow["equip_code"].ToString();
            str_sql += " ORDER BY pm.plan_time";

            table2 = GVar.Db.GetDataTable(str_sql);

            if (table2 == null)
            {
                this.RefreshSheet();
                return;
            }

            if (table2.Rows.Count == 0)
            {
                this.RefreshSheet();
                return;
            }

            complex_key = string.Empty;
            useDate_end = string.Empty;
            strDtBfrValue = string.Empty;
            _ = string.Empty;
            _ = string.Empty;
            str_view = string.Empty;
            _ = string.Empty;

            sql_where3 = "";

            // For each plan, the start and end are rebuilt as "yyyy-MM-dd HH:mm:ss" text from the
            // date, hour and minute fields. The plan is then painted onto the hourly columns of
            // table1's single row.
            foreach (DataRow row in table2.Rows)
            {
                sql_where = "";
                sql_where2 = "";

                sql_where3 = "";

                iHourLen = 0;
                iDayLen = 1;
                iDayLen = 1;

                string complexMidx = "";

                useDate_start = Convert.ToDateTime(row["plandate"].ToString()).ToString("yyyy-MM-dd") + " " + row["plan_hour"].ToString() + ":" + row["plan_minute"].ToString() + ":00";

                useDate_end = Convert.ToDateTime(row["plandate_end"].ToString()).ToString("yyyy-MM-dd") + " " + row["plan_hour_end"].ToString() + ":" + row["plan_minute"].ToString() + ":00";

                if (useDate_start != "" && useDate_end != "")
                {
                    dtTim = Convert.ToDateTime(useDate_start);
                    strDtBfrValue = dtTim.ToString("yyyy");
                    year = dtTim.ToString("MM");
                    day = dtTim.ToString("dd");
                    // str_view holds the start hour as two digits and becomes the column suffix,
                    // for example "08" for day01_08.
                    str_view = dtTim.ToString("HH");
                    _ = dtTim.ToString("mm");

                    // The loop stops at the matching day. When the start date is outside the grid
                    // it runs out and leaves iDay at 15, which the next check uses to skip the
                    // start cell.
                    for (iDay = 1; iDay <= 14; iDay++)
                    {
                        if (strarr[iDay].ToString() == dtTim.ToString("yyyyMMdd"))
                            break;
                    }

                    if (iDay < 15)
                    {
                        sql_where = " code1 = " + row["code1"].ToString() + " AND equip_code = " + row["equip_code"].ToString();

                        DataRow[] ndrTmp = table1.Select(sql_where);

                        if (ndrTmp.Length != 0)
                        {
                            // The quantity is written only to the first hour cell of a plan, while
                            // colour and midx go into every covered hour. sql_where3 = "Y" records
                            // that the quantity has been placed. If the plan started before the
                            // window, sql_where3 stays empty and the first covered hour inside the
                            // window gets the quantity instead.
                            ndrTmp[0]["day" + iDay.ToString("00") + "_" + str_view] = row["day_qty"].ToString();

                            sql_where3 = "Y";

                            ndrTmp[0]["day" + iDay.ToString("00") + "_" + str_view + "_cname"] = row["color_name"].ToString();
                            ndrTmp[0]["day" + iDay.ToString("00") + "_" + str_view + "_midx"] = row["midx"].ToString();
                        }
                    }

                    // The hour span is parsed from the TotalHours text, so int.Parse accepts it
                    // only when the span is a whole number of hours.
                    ts1 = Convert.ToDateTime(useDate_end) - dtTim;
                    iHourLen = int.Parse(ts1.TotalHours.ToString());

                    if (iHourLen > 0)
                    {
                        // Covers hours start+1 through start+iHourLen, so the end hour cell is
                        // filled too. A plan from 08:00 to 11:00 with day_qty 500 sets day01_08 to
                        // 500 and paints 09, 10 and 11 with colour and midx only.
                        for (iTime = 1; iTime <= iHourLen; iTime++)
                        {
                            ts2 = new TimeSpan(0, iTime, 0, 0);
                            ts3 = dtTim.Add(ts2);
                            str_view = ts3.ToString("HH");

                            // Each hour's date is looked up again because a plan may cross
                            // midnight. For example, 22:00 to 02:00 starting on day 1 fills
                            // day01_23 and then day02_00 through day02_02. Hours past the last
                            // grid day are skipped.
                            for (iDay = 1; iDay <= 14; iDay++)
                            {
                                if (strarr[iDay].ToString() == ts3.ToString("yyyyMMdd"))
                                    break;
                            }

                            if (iDay < 15)
                            {
                                sql_where = " code1 = " + row["code1"].ToString() + " AND equip_code = " + row["equip_code"].ToString();

                                DataRow[] ndrTmp = table1.Select(sql_where);

                                if (ndrTmp.Length != 0)
                                {
                                    if (sql_where3 == string.Empty)
                                    {
                                        ndrTmp[0]["day" + iDay.ToString("00") + "_" + str_view] = row["day_qty"].ToString();

                                        sql_where3 = "Y";
                                    }
                                  
                                    ndrTmp[0]["day" + iDay.ToString("00") + "_" + str_view + "_cname"] = row["color_name"].ToString();
                                    ndrTmp[0]["day" + iDay.ToString("00") + "_" + str_view + "_midx"] = row["midx"].ToString();

                                }

                            }
                        }
                    }
                }


            }

            // table1 was checked to have rows, and the grouping leaves one row for this pair, so
            // Rows[0] is the rebuilt row.
            DataRow _ndrTmp = table1.Rows[0];

            if (_saveMode == SaveMode.ADDNEW)
            {
                // ImportRow copies the rebuilt row into m_dtTable2. The grid's focus then moves to
                // the last list index, which assumes the grid list order matches the table order.
                m_dtTable2.ImportRow(_ndrTmp);
                dataGrid2.SelectedItem = dataGrid2.GetRowByListIndex(m_dtTable2.Rows.Count - 1);
            }
            else
            {
                // In edit mode the rebuilt row is passed to DataRowOverwrite with m_dtTable2, then
                // to RefreshSheet_Ord.
                GVar.Db.DataRowOverwrite(_ndrTmp, m_dtTable2);
                this.RefreshSheet_Ord(_ndrTmp);
            }

        }

        private void AddLocalColumnsDetail(DataTable _dtTable)
        {
            // An expression column recalculates itself whenever qty or out_tot_qty changes. The
            // table must already contain both columns when this is added.
            _dtTable.Columns.Add("cst_safe_qty", typeof(double), "qty - out_tot_qty");
        }
        #endregion

        /// <summary>
        /// Fills dataGrid1's unbound columns from other fields of the same source row. A DBNull in
        /// the key field leaves the cell unset.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                string temp1 = string.Empty;
                string temp = string.Empty;
                string temp2 = string.Empty;
                double qty = 0.0;

                string cstangleQty = "";
                string per_qty = "";
                string cyctime = "";
                string cyc_rate = "";

                if (e.Column.FieldName == "cst_mix_color_display")
                {
                    if (e.GetListSourceFieldValue("cst_mix_color") != DBNull.Value)
                    {

                        // The stored int is split into bytes in machine byte order, and the first
                        // byte is taken as alpha. On a little-endian machine 0x11223344 gives
                        // bytes 44 33 22 11, so A=0x44, R=0x33, G=0x22 and B=0x11.
                        byte[] temp3 = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("cst_mix_color").ToString()));

                        System.Windows.Media.Color mc = new System.Windows.Media.Color();

                        mc.A = temp3[0];
                        mc.R = temp3[1];
                        mc.G = temp3[2];
                        mc.B = temp3[3];

                        e.Value = mc;

                    }
                }

                else if (e.Column.FieldName == "jego_b")
                {
                    // The remaining quantity is jego minus day_sum, with a missing day_sum counted
                    // as 0. For example, jego 100 and day_sum 30 give 70.
                    if (e.GetListSourceFieldValue("jego") != DBNull.Value)
                    {
                        temp = e.GetListSourceFieldValue("jego").ToString();

                        if (e.GetListSourceFieldValue("day_sum") == DBNull.Value)
                            temp1 = "0";
                        else
                            temp1 = e.GetListSourceFieldValue("day_sum").ToString();

                        qty = double.Parse(temp) - double.Parse(temp1);
                        e.Value = qty;

                        // 잔량
                    }
                }
                else if (e.Column.FieldName == "cst_hourly_make")
                {
                    // Only cst_angle_qty is checked for DBNull. The other three fields go straight
                    // through double.Parse, so they must hold numbers.
                    if (e.GetListSourceFieldValue("cst_angle_qty") != DBNull.Value)
                    {

                        // (앵글속수 x 앵글별소요량/4) / 사이클타임(초) x 효율 / 100 x 60x60

                        cstangleQty = e.GetListSourceFieldValue("cst_angle_qty").ToString();
                        per_qty = e.GetListSourceFieldValue("cst_angle_per_qty").ToString();
                        cyctime = e.GetListSourceFieldValue("cst_cycle_time").ToString();
                        cyc_rate = e.GetListSourceFieldValue("cst_cycle_rate").ToString();

                        double angleQty = double.Parse(cstangleQty);
                        double angPerQty = double.Parse(per_qty);
                        double cycleTime = double.Parse(cyctime);
                        double cycleRate = double.Parse(cyc_rate);
                        double twotime = 0.0;
                        double cstHourlyMake = 0.0;

                        // For example, angle 8, per quantity 2, cycle time 40 and rate 90 give
                        // 8×2/4 = 4, then 4/40 × 90/100 × 3600 = 324 per hour.
                        twotime = (angleQty * angPerQty) / 4.0;

                        // A zero cycle time is replaced with 55 before dividing, so the result
                        // never comes from a division by zero.
                        if(cycleTime == 0.0)
                        {
                            cycleTime = 55.0;
                        }

                        cstHourlyMake = ( twotime / cycleTime ) * cycleRate / 100.0 * 60.0 * 60.0;

                        e.Value = cstHourlyMake;

                    }
                }

            }
        }

        /// <summary>
        /// 컨트롤 Event
        /// </summary>
        #region 컨트롤 Event
        private void chkPrintPlus_Click(object sender, RoutedEventArgs e)
        {
            // Saves the checkbox state in the form settings. A nullable bool prints "True" or
            // "False", or an empty string when unset.
            m_cfgForm.SetValue("chkPrintPlus", this.chkPrintPlus.IsChecked.ToString());
        }

        private void chkPrintOnlyMain_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkPrintOnlyMain", this.chkPrintOnlyMain.IsChecked.ToString());
        }

        private void chkBarcodePrintYn_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkBarcodePrintYn", this.chkBarcodePrintYn.IsChecked.ToString());
        }

        private void btnProdPlanPrint_Click(object sender, RoutedEventArgs e)
        {
            System.Printing.PrintServer _ps = new System.Printing.PrintServer();

            // With no print queues on the local print server, the user gets a message and no
            // report is built.
            if (_ps.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }

            XtraReport report = new XtraReport();
            ProgressDialog pg = new ProgressDialog();

            pg.Show(this.Owner, "작업지시서 출력중..", 10);

            // Continuous page numbering is on only while CreateDocument runs and is turned off
            // afterward. The progress dialog is closed before the preview opens.
            var printDoc = new J3Main.BaseClasses.Report.ProdOrderReport(this.dtpDate.DateTime, false) { PrintingSystem = { ContinuousPageNumbering = true } };
            printDoc.PaperKind = System.Drawing.Printing.PaperKind.A4;
            printDoc.CreateDocument();

            pg.Increase();
            pg.Close();

            printDoc.PrintingSystem.ContinuousPageNumbering = false;

            // The preview opens as a modal, maximized window owned by this control's window, with
            // open, save, document map and send hidden.
            DocumentPreviewWindow pp = new DocumentPreviewWindow();

            pp.Owner = Window.GetWindow(this);
            MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(printDoc, pp);

            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;

            pp.Model = model;
            pp.WindowState = WindowState.Maximized;
            pp.ShowDialog();
        }

        private void cmbEquip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems list means there was no previous selection, as with the first
            // selection at load, so no query runs then.
            if (e.RemovedItems.Count == 0)
                return;
            if (cmbEquip.Items.Count == 0)
                return;

            m_cfgForm.SetValue("cmbEquip", cmbEquip.SelectedIndex.ToString());
            // RaiseEvent calls btnQuery's Click handlers directly, so the saved index and the
            // reload stay together.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion
        #region 생산계획판 일주일
        /// <summary>
        /// The position of each name fixes its board column number: the first name maps to eq01 and
        /// the ninth to eq09. Reordering this list moves existing data to different columns.
        /// </summary>
        private static readonly string[] BOARD_EQUIP_NAMES = {
            "스피드 8호기", "스피드 9호기", "스피드 3호기",
            "스피드 4호기", "스피드 2호기", "로타리 1호기",
            "스피드 5호기", "스피드 6호기", "스피드 7호기"
        };

        /// <summary>
        /// Maps an equipment name and shift to a column prefix. The third name with _isNight true
        /// gives "eq03_night". A name not in the list gives an empty string, and the caller skips
        /// that record.
        /// </summary>
        private string GetBoardFieldName(string _equipName, bool _isNight)
        {
            int idx = Array.IndexOf(BOARD_EQUIP_NAMES, _equipName);
            if (idx < 0) return string.Empty;
            return "eq" + (idx + 1).ToString("00") + (_isNight ? "_night" : "_day");
        }

        /// <summary>
        /// Rebuilds the board from scratch for the seven days from dtpDate to dtpDate+6. The table
        /// gets dealdate plus four columns for each of nine equipment names and two shifts, 73
        /// columns in all. ItemsSource is cleared first so the grid is not bound to the table while
        /// it is rebuilt.
        /// </summary>
        private void RefreshProdPlanBoard()
        {
            dataGrid4.ItemsSource = null;

            m_dtProdPlanBoard = new DataTable();
            m_dtProdPlanBoard.Columns.Add("dealdate", typeof(string));

            for (int eqNo = 1; eqNo <= BOARD_EQUIP_NAMES.Length; eqNo++)
            {
                foreach (string shift in new string[]{"day", "night"})
                {
                    string prefix = "eq" + eqNo.ToString("00") + "_" + shift;
                    m_dtProdPlanBoard.Columns.Add(prefix + "_pcode", typeof(string));
                    m_dtProdPlanBoard.Columns.Add(prefix + "_pname", typeof(string));
                    m_dtProdPlanBoard.Columns.Add(prefix + "_norm", typeof(string));
                    m_dtProdPlanBoard.Columns.Add(prefix + "_midx", typeof(int));
                }
            }

            DateTime dtBase = this.dtpDate.DateTime;
            DateTime dtEnd  = this.dtpDate.DateTime.AddDays(6);

            string sql = "SELECT a.midx, a.dealdate, a.equip_name, a.night_yn, a.pcode,";
            sql += " p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm";
            sql += " FROM prodplan_board AS a";
            sql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sql += string.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtBase, dtEnd);
            // Sorting by dealdate means every record for one date is placed before the next date
            // starts. New rows for a date are therefore appended next to that date's earlier rows.
            sql += " ORDER BY a.dealdate, a.midx";

            DataTable dtTmp = GVar.Db.GetDataTable(sql);
            if (dtTmp != null)
            {
                foreach (DataRow ndrTmp in dtTmp.Rows)
                {
                    string fieldName = GetBoardFieldName(
                        ndrTmp["equip_name"].ToString(),
                        Convert.ToInt32(ndrTmp["night_yn"]) == 1);
                    if (fieldName == string.Empty) continue;

                    string strDealdate = Convert.ToDateTime(ndrTmp["dealdate"]).ToString("yyyy-MM-dd");
                    // Entries for the same date and slot stack into extra rows. Two eq01_day
                    // entries and one eq02_day entry on one date give a first row with eq01_day
                    // and eq02_day filled, and a second row holding the other eq01_day.
                    DataRow targetRow = FindAvailableBoardRow(strDealdate, fieldName);
                    targetRow[fieldName + "_pcode"] = ndrTmp["pcode1"];
                    targetRow[fieldName + "_pname"] = ndrTmp["pname"];
                    targetRow[fieldName + "_norm"]  = ndrTmp["pnorm"];
                    targetRow[fieldName + "_midx"]  = ndrTmp["midx"];
                }
            }

            // The blank row always carries dtpDate's date and sits at the end, giving an empty
            // line for new input.
            AddBoardBlankRow();
            dataGrid4.ItemsSource = m_dtProdPlanBoard.DefaultView;
        }

        /// <summary>
        /// Returns the first row for the date whose slot has an empty product name. If every row
        /// for that date is taken, it appends a new row. Only the _pname column decides whether a
        /// slot is free.
        /// </summary>
        private DataRow FindAvailableBoardRow(string _dealdate, string _fieldPrefix)
        {
            foreach (DataRow row in m_dtProdPlanBoard.Rows)
            {
                if (row["dealdate"].ToString() != _dealdate) continue;
                object cellVal = row[_fieldPrefix + "_pname"];
                if (cellVal == DBNull.Value || cellVal.ToString() == string.Empty)
                    return row;
            }
            DataRow newRow = m_dtProdPlanBoard.NewRow();
            newRow["dealdate"] = _dealdate;
            m_dtProdPlanBoard.Rows.Add(newRow);
            return newRow;
        }

        private void AddBoardBlankRow()
        {
            DataRow ndrNew = m_dtProdPlanBoard.NewRow();
            ndrNew["dealdate"] = this.dtpDate.DateTime.ToString("yyyy-MM-dd");
            m_dtProdPlanBoard.Rows.Add(ndrNew);
        }

        /// <summary>
        /// Acts only on Enter while a _pname cell is being edited. It compares the stored cell
        /// value with the editor's value, and when both are empty it sets the editor to 1 and then
        /// back to an empty string, so the editor sees a value change even though it ends empty.
        /// The key is not marked handled, so Enter continues to the grid.
        /// </summary>
        private void dataview4_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.Return)
            {
                if (dataGrid4.View.ActiveEditor == null) return;
                if (dataGrid4.CurrentColumn == null || !dataGrid4.CurrentColumn.FieldName.EndsWith("_pname")) return;

                string boardField = string.Empty;
                string valOld = string.Empty;

                if (dataGrid4.GetFocusedValue() != null)
                {
                    boardField = dataGrid4.GetFocusedValue().ToString();
                }

                if (dataGrid4.View.ActiveEditor.EditValue != null)
                {
                    valOld = dataGrid4.View.ActiveEditor.EditValue.ToString();
                }
                

                if(boardField == string.Empty && valOld == string.Empty)
                {
                    dataGrid4.View.ActiveEditor.EditValue = 1;
                    dataGrid4.View.ActiveEditor.EditValue = string.Empty;
                    return;
                }
            }
        }
        #endregion
    }
}
