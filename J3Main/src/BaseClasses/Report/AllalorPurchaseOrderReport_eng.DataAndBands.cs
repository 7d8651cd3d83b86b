/*
 * Builds the data for an English purchase order report. SetDataTable runs one query that turns the
 * order's detail lines into one row per product name, with a quantity column for each size slot.
 * GetFirstNRows then drops rows whose quantities are all zero, orders the rest by product group,
 * and trims or pads the table to five rows. SetSummary fills each row's total and amount and keeps
 * running totals in fields, SetPageHeader copies master and customer fields from the first row,
 * and SetDetail binds the table to the detail cells. All of these share m_dtTable_qty, so
 * SetDataTable has to succeed before any of them runs.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Brush = System.Drawing.Brush;
using Brushes = System.Drawing.Brushes;
using Color = System.Drawing.Color;
using FontStyle = System.Drawing.FontStyle;
using Pens = System.Drawing.Pens;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using SystemColors = System.Drawing.SystemColors;

namespace J3Main.BaseClasses.Report
{
    public partial class AllalorPurchaseOrderReport_eng : XtraReport
    {
        /// <summary>
        /// Fills m_dtTable_qty for the order in m_iMidx and returns false when nothing comes back.
        /// The result has the size quantity columns free and d100 to d260 first, then product,
        /// price and merge-key columns, then the master, employee and customer columns, then the
        /// size caption columns tfree and t100 to t260.
        /// </summary>
        private bool SetDataTable()
        {
            string l_sSQL = string.Empty;

            l_sSQL += " SELECT ";

            // The join with md below pairs each product row with every size row of its order
            // category. This CASE counts qty only where the product's norm equals the name of the
            // size at seq 0. Each seq gets its own column in the same way.
            l_sSQL += " SUM( CASE WHEN d.pnorm = md.name AND md.seq = 0 THEN d.qty ELSE 0 END ) free ";

            long l_lNum = 100;
            // Runs for i = 1 to 17 and gives d100, d110 up to d260. For example, seq 3 becomes
            // d120, because 100 + 2 * 10 = 120.
            for (int i = 1; i < 18; i++)
            {
                l_sSQL += ", SUM( CASE WHEN d.pnorm = md.name AND md.seq =" + i + " THEN d.qty ELSE 0 END ) d" + l_lNum;
                l_lNum += 10;
            }
            
            // dSum and supamt start as 0 and are overwritten by SetSummary. price is a weighted
            // average: 2 units at 1000 and 3 at 1500 give (2000 + 4500) / 5 = 1300.
            l_sSQL += " , d.midx, d.pname  , d.pgroup, d.color_name,  0 as dSum, 0 as supamt, d.style_no, SUM(d.sum_price)/SUM(d.qty) AS price ";
            // mergepoint1 is the same for rows with equal style and name. mergepoint2 also adds
            // the color. SetDetail binds both keys to the Tag of the detail cells.
            l_sSQL += " , CONCAT(d.style_no, '_', d.pname) AS mergepoint1 ";
            l_sSQL += " , CONCAT(d.style_no, '_', d.pname, '_', d.color_name) AS mergepoint2 ";
            // These master, employee and customer columns repeat on every row, so SetPageHeader
            // can read them all from row 0. ename turns one fixed employee-name literal into an
            // empty string.
            l_sSQL += " , s.*, e1.name AS data_updater_name, e2.name AS data_creator_name, e3.name AS charge_name, g.const_name, s.attachment_moto, s.attachment_moto AS attachment_moto_back, 0 AS attachment_moto_change, s.print_moto_yn, o.comp_name AS o_comp_name, c.comp_alias, c.comp_name, c.charge_code, c.telno, c.email, c.hpno, case e.name  when '(미지정)' then '' ELSE e.name end ename , c.addr_m, s.remarks AS b_remarks, ";
            l_sSQL += " c.packaging_allalor, c.period_allalor, c.volume_allalor, c.quality_allalor, c.faulty_allalor ";


            // The caption columns hold, for the row's order category, the size name at each seq.
            // They line up with free and d100 to d260 by the same numbering.
            l_sSQL += " , (SELECT name FROM allalor_order_category_d WHERE order_cate = md.order_cate AND seq = 0 ) AS tfree";

            l_lNum = 100;

            for (int i = 1; i < 18; i++)
            {
                l_sSQL += " , (SELECT name FROM allalor_order_category_d WHERE order_cate = md.order_cate AND seq = " + (i) + " ) AS t" + l_lNum;
                l_lNum += 10;
            }

            l_sSQL += " FROM( ";

            // Middle level: regroups the inner rows by group, name, norm and code, and adds up
            // their qty and sum_price.
            l_sSQL += " SELECT t.midx, t.pname, t.pcode , t.norm AS pnorm, t.pgroup, t.color_name ,sum(t.qty) as qty , t.price , t.style_no , sum(t.sum_price) as sum_price , t.order_cate ";
            l_sSQL += " FROM( ";
            // Inner level: uses the English goods name when it is not empty, otherwise the order
            // line's own name. sum_price is qty * price per line.
            l_sSQL += " SELECT a.midx, CASE p.goods_eng WHEN '' THEN a.pname ELSE p.goods_eng END pname, p.goods_color as color_name, p.norm, sum(a.qty) as qty , a.pcode , a.price , sum(a.qty*a.price) as sum_price ";
            l_sSQL += " , case when a.style_no = '' then '' ELSE a.style_no END AS style_no ";
            l_sSQL += " , mc.name_eng as pgroup , oc.order_cate ";
            l_sSQL += " FROM buy_ord_d AS a ";
            l_sSQL += " INNER JOIN product_m p ON a.pcode = p.code ";
            l_sSQL += " INNER JOIN product_category oc ON p.prod_cate_code = oc.code ";
            l_sSQL += " INNER JOIN allalor_order_category_m mc ON oc.order_cate = mc.order_cate ";
            // Limits every level to the lines of the single order in m_iMidx, whose value is
            // written straight into the SQL text.
            l_sSQL += " WHERE a.midx = " + m_iMidx + " ";
            l_sSQL += " GROUP BY goods_eng, pnorm , pcode, price";
            l_sSQL += " ) AS t ";
            l_sSQL += " GROUP BY t.pgroup, t.pname, t.norm, t.pcode ";
            l_sSQL += " ORDER BY t.pname, t.norm DESC ";
            l_sSQL += " ) AS d ";
            l_sSQL += " INNER join buy_ord_m AS s ON d.midx = s.midx ";
            // Multiplies each product row by the size rows of its category. The CASE sums above
            // and the outer GROUP BY fold them back together.
            l_sSQL += " INNER JOIN allalor_order_category_d AS md  on d.order_cate = md.order_cate ";
            l_sSQL += " INNER JOIN employees e1 ON s.data_updater = e1.code ";
            l_sSQL += " INNER JOIN employees e2 ON s.data_creator = e2.code ";
            l_sSQL += " INNER JOIN employees e3 ON s.charge_code = e3.code ";
            l_sSQL += " INNER JOIN constrt g ON s.gcode = g.code ";
            l_sSQL += " INNER JOIN customers c ON s.ccode = c.code ";
            l_sSQL += " INNER JOIN offices o ON s.ocode = o.code ";
            l_sSQL += " INNER JOIN employees e ON c.charge_code = e.code ";

            // Groups only by product name. Lines that share a name become one row, and their size
            // sums add up.
            l_sSQL += " GROUP BY d.pname ";

            // GetFirstNRows always returns exactly five rows here, padding with blank rows when
            // fewer survive.
            m_dtTable_qty = GetFirstNRows(GVar.Db.GetDataTable(l_sSQL, true, false), 5);
            if (m_dtTable_qty == null) return false;
            if (m_dtTable_qty.Rows.Count == 0) return false;

            return true;
        }

        /// <summary>
        /// Removes all-zero rows from sourceTable in place, orders what is left by pgroup, and
        /// returns a new table of exactly rowCount rows. Any rows beyond rowCount are cut; when
        /// there are fewer, blank rows are added. sourceTable also gains a "sort" column, and the
        /// returned tables copy its schema.
        /// </summary>
        private DataTable GetFirstNRows(DataTable sourceTable, int rowCount)
        {
            for (int n = 0; n < sourceTable.Rows.Count; n++)
            {
                double qty = 0;
                // When column 0 (free) is empty, as for a null value, the row is kept without
                // being checked.
                if (sourceTable.Rows[n][0].ToString() != "")
                {
                    // Indexes 0 to 17 are free and d100 to d260. This depends on those 18 columns
                    // coming first in SetDataTable's SELECT, so reordering that SELECT changes
                    // what is summed here.
                    for (int i = 0; i < 18; i++)
                    {
                        qty += double.Parse(sourceTable.Rows[n][i].ToString());
                    }
                    if (qty == 0)
                    {
                        // RemoveAt shifts the later rows up by one. n-- makes the next pass look
                        // at the row that moved into slot n, so no row is skipped.
                        sourceTable.Rows.RemoveAt(n);
                        n--;
                    }
                }
            }
            // Starts null in every row. Only rows whose pgroup matches the list below get an
            // index.
            sourceTable.Columns.Add("sort", typeof(int));
            string[] sort = {
                    "Apparel/Uniform",
                    "ACC",
                    "Belt",
                    "Protectors",
                    "GYM item",
                    "",
                };
            // A row's sort key is the position of its pgroup in this list. "Apparel/Uniform" rows
            // come first, rows with an empty group follow the listed groups, rows with any other
            // group come last, and OrderBy keeps the query order within one group.
            for (int i = 0; i < sort.Length; i++)
            {

                for (int j = 0; j < sourceTable.Rows.Count; j++)
                {
                    if (sourceTable.Rows[j]["pgroup"].ToString() == sort[i])
                        sourceTable.Rows[j]["sort"] = i;
                }
            }
            // Rows with no match keep a null sort value, and ?? turns it into 6, the list length,
            // which places them last.
            var sortedRows = sourceTable.AsEnumerable()
            .OrderBy(row => row.Field<int?>("sort") ?? sort.Length);
            // Clone copies the columns, including "sort", but no rows. targetTable receives the
            // rows in sorted order.
            var targetTable = sourceTable.Clone();

            foreach (var row in sortedRows)
            {
                targetTable.ImportRow(row);
            }

            var resultTable = sourceTable.Clone();

            // sourceTable and targetTable have the same number of rows, so this takes at most
            // rowCount rows in sorted order.
            for (int i = 0; i < rowCount && i < sourceTable.Rows.Count; i++)
            {
                resultTable.ImportRow(targetTable.Rows[i]);

            }
            // Pads up to rowCount. With 3 surviving rows, rows 3 and 4 are added blank except for
            // price 0, which SetSummary can parse. Their empty quantity cells are skipped there.
            if (resultTable.Rows.Count < rowCount)
            {
                for (int i = resultTable.Rows.Count; i < rowCount; i++)
                {
                    resultTable.Rows.Add(resultTable.NewRow());
                    resultTable.Rows[i]["price"] = 0;
                }
            }
                return resultTable;
        }

        /// <summary>
        /// Rewrites the size cells of every row in dt, in place, with the size array chosen by the
        /// row's pgroup. It records each pgroup in a new m_d_pgroup array in row order and returns
        /// the same table. This replaces what SetNorm stored in m_d_pgroup.
        /// </summary>
        public DataTable SetNorm_2(DataTable dt)
        {
            m_d_pgroup = new string[dt.Rows.Count];
            int i = 0;

            foreach (DataRow dataRow in dt.Rows)
            {
                switch (dataRow["pgroup"].ToString())
                {
                    // These labels are the same literals that SetNorm's CASE produces for its
                    // group column.
                    case "어패럴/도복":
                        SetSize_2(dataRow, Apparel);
                        break;
                    case "ACC":
                        SetSize_2(dataRow, ACC);
                        break;
                    case "벨트":
                        SetSize_2(dataRow, Belt);
                        break;
                    case "보호대":
                        SetSize_2(dataRow, Protector);
                        break;
                    case "수련용품":
                        SetSize_2(dataRow, Martial);
                        break;
                    // Any label not listed, including SetNorm's ELSE label, uses the Martial array
                    // as well.
                    default:
                        SetSize_2(dataRow, Martial);
                        break;
                }
                m_d_pgroup[i] = dataRow["pgroup"].ToString();
                i++;
            }


            return dt;
        }


        /// <summary>
        /// Copies size[0] into free and size[1] to size[17] into d100 to d260, overwriting the
        /// row's quantities. The array needs at least 18 entries, or an index exception is thrown.
        /// Returns the same row.
        /// </summary>
        public DataRow SetSize_2(DataRow dataRow, string[] size)
        {
            dataRow["free"] = size[0];
            dataRow["d100"] = size[1];
            dataRow["d110"] = size[2];
            dataRow["d120"] = size[3];
            dataRow["d130"] = size[4];
            dataRow["d140"] = size[5];
            dataRow["d150"] = size[6];
            dataRow["d160"] = size[7];
            dataRow["d170"] = size[8];
            dataRow["d180"] = size[9];
            dataRow["d190"] = size[10];
            dataRow["d200"] = size[11];
            dataRow["d210"] = size[12];
            dataRow["d220"] = size[13];
            dataRow["d230"] = size[14];
            dataRow["d240"] = size[15];
            dataRow["d250"] = size[16];
            dataRow["d260"] = size[17];

            return dataRow;
        }

        /// <summary>
        /// Counts the detail lines of the order for each product name and price, ordered by count
        /// descending. d_size gets the largest count and d_itmes the number of name/price groups.
        /// Returns false when the query gives nothing.
        /// </summary>
        private bool GetSize()
        {
            string l_sSQL = string.Empty;

            l_sSQL = " SELECT * FROM ";
            l_sSQL += " (SELECT a.pnorm, a.pname, a.price, COUNT(pname)AS size FROM buy_ord_d AS a  WHERE a.midx = " + m_iMidx;
            l_sSQL += " GROUP BY pname ,price)AS t order by size desc ";
            m_sizeTable = GVar.Db.GetDataTable(l_sSQL, true, false);

            if (m_sizeTable == null) return false;
            if (m_sizeTable.Rows.Count == 0) return false;
            if (m_sizeTable.Rows[0][0].ToString() == null) return false;

            // For example, name A at one price on 3 lines and name B on 1 line give rows A (3) and
            // B (1). Then d_size = 3 and d_itmes = 2.
            d_size = int.Parse(m_sizeTable.Rows[0]["size"].ToString());
            d_itmes = m_sizeTable.Rows.Count;
            return true;
        }

        /// <summary>
        /// Reads one group label and name for each product name and first category name of the
        /// order, ordered by norm descending. It stores them in the parallel arrays m_d_pgroup and
        /// m_d_pname, where index i of each refers to the same row.
        /// </summary>
        private void SetNorm()
        {
            string l_sSQL = string.Empty;

            l_sSQL = " SELECT a.pnorm, a.pname ";

            // The CASE takes the first branch that matches. The first branch leaves out some
            // parent codes, which the following branches then assign to their own labels. Anything
            // unmatched gets the ELSE label.
            l_sSQL += " , CASE WHEN((pc.cate1_name = '[1]Apparel' AND pc.parent_code != 215 AND pc.parent_code != 207 AND pc.parent_code != 200 AND pc.parent_code != 205)||( pc.parent_code = 134)) THEN '어패럴/도복' ";
            l_sSQL += " WHEN pc.parent_code = 133 OR pc.parent_code = 207 THEN 'ACC' ";
            l_sSQL += " WHEN pc.parent_code = 135 OR pc.parent_code = 215 THEN '벨트' ";
            l_sSQL += " WHEN pc.parent_code = 136 OR pc.parent_code = 200 THEN '보호대' ";
            l_sSQL += " WHEN pc.parent_code = 127 OR pc.parent_code = 137 THEN '수련용품' ";
            l_sSQL += " ELSE '기타' ";
            l_sSQL += " END AS 'group' ";

            l_sSQL += " FROM buy_ord_d AS a ";
            l_sSQL += " INNER JOIN product_m p ON a.pcode = p.code ";
            l_sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code ";
            l_sSQL += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code ";
            l_sSQL += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code ";
            l_sSQL += " WHERE a.midx = " + m_iMidx;
            l_sSQL += " group by a.pname, pc.cate1_name ";
            l_sSQL += " order by a.pnorm desc ";

            DataTable temp = GVar.Db.GetDataTable(l_sSQL, true, false);

            // Both arrays are reallocated to the row count, so any earlier contents are dropped.
            m_d_pgroup = new string[temp.Rows.Count];
            m_d_pname = new string[temp.Rows.Count];
            for (int i = 0; i < temp.Rows.Count; i++)
            {
                m_d_pgroup[i] = temp.Rows[i]["group"].ToString();
                m_d_pname[i] = temp.Rows[i]["pname"].ToString();
            }
        }

        /// <summary>
        /// For every row of m_dtTable_qty, adds the free and d100 to d260 cells into dSum, and sets
        /// supamt = dSum * price. The same cells are added into the per-column fields
        /// m_d_free_Total to m_d_260_Total. The first five rows' sums also go into m_d1 to m_d5.
        /// </summary>
        private void SetSummary()
        {

            double d_left = 0;
            double d_100 = 0;
            double d_110 = 0;
            double d_120 = 0;
            double d_130 = 0;
            double d_140 = 0;
            double d_150 = 0;
            double d_160 = 0;
            double d_170 = 0;
            double d_180 = 0;
            double d_190 = 0;
            double d_200 = 0;
            double d_210 = 0;
            double d_220 = 0;
            double d_230 = 0;
            double d_240 = 0;
            double d_250 = 0;
            double d_260 = 0;
            double d_sumcnt = 0;
            double d_supamt = 0;
            // The per-column totals use += and are not reset in this method. Calling it twice
            // without resetting them elsewhere doubles them, while dSum and supamt are simply
            // rewritten.
            for (int i = 0; i < m_dtTable_qty.Rows.Count; i++)
            {
                d_sumcnt = 0;
                d_supamt = 0;

                // Empty cells, such as those of padding rows, are skipped. Only filled cells are
                // parsed, so a non-numeric value would throw.
                if (m_dtTable_qty.Rows[i]["free"].ToString() != "")
                {
                    d_left = double.Parse(m_dtTable_qty.Rows[i]["free"].ToString());
                    m_d_free_Total += d_left;
                    d_sumcnt += d_left;
                }
                if (m_dtTable_qty.Rows[i]["d100"].ToString() != "")
                {
                    d_100 = double.Parse(m_dtTable_qty.Rows[i]["d100"].ToString());
                    m_d_100_Total += d_100;
                    d_sumcnt += d_100;
                }
                if (m_dtTable_qty.Rows[i]["d110"].ToString() != "")
                {
                    d_110 = double.Parse(m_dtTable_qty.Rows[i]["d110"].ToString());
                    m_d_110_Total += d_110;
                    d_sumcnt += d_110;
                }
                if (m_dtTable_qty.Rows[i]["d120"].ToString() != "")
                {
                    d_120 = double.Parse(m_dtTable_qty.Rows[i]["d120"].ToString());
                    m_d_120_Total += d_120;
                    d_sumcnt += d_120;
                }
                if (m_dtTable_qty.Rows[i]["d130"].ToString() != "")
                {
                    d_130 = double.Parse(m_dtTable_qty.Rows[i]["d130"].ToString());
                    m_d_130_Total += d_130;
                    d_sumcnt += d_130;
                }
                if (m_dtTable_qty.Rows[i]["d140"].ToString() != "")
                {
                    d_140 = double.Parse(m_dtTable_qty.Rows[i]["d140"].ToString());
                    m_d_140_Total += d_140;
                    d_sumcnt += d_140;
                }
                if (m_dtTable_qty.Rows[i]["d150"].ToString() != "")
                {
                    d_150 = double.Parse(m_dtTable_qty.Rows[i]["d150"].ToString());
                    m_d_150_Total += d_150;
                    d_sumcnt += d_150;
                }
                if (m_dtTable_qty.Rows[i]["d160"].ToString() != "")
                {
                    d_160 = double.Parse(m_dtTable_qty.Rows[i]["d160"].ToString());
                    m_d_160_Total += d_160;
                    d_sumcnt += d_160;
                }
                if (m_dtTable_qty.Rows[i]["d170"].ToString() != "")
                {
                    d_170 = double.Parse(m_dtTable_qty.Rows[i]["d170"].ToString());
                    m_d_170_Total += d_170;
                    d_sumcnt += d_170;
                }
                if (m_dtTable_qty.Rows[i]["d180"].ToString() != "")
                {
                    d_180 = double.Parse(m_dtTable_qty.Rows[i]["d180"].ToString());
                    m_d_180_Total += d_180;
                    d_sumcnt += d_180;
                }
                if (m_dtTable_qty.Rows[i]["d190"].ToString() != "")
                {
                    d_190 = double.Parse(m_dtTable_qty.Rows[i]["d190"].ToString());
                    m_d_190_Total += d_190;
                    d_sumcnt += d_190;
                }
                if (m_dtTable_qty.Rows[i]["d200"].ToString() != "")
                {
                    d_200 = double.Parse(m_dtTable_qty.Rows[i]["d200"].ToString());
                    m_d_200_Total += d_200;
                    d_sumcnt += d_200;
                }
                if (m_dtTable_qty.Rows[i]["d210"].ToString() != "")
                {
                    d_210 = double.Parse(m_dtTable_qty.Rows[i]["d210"].ToString());
                    m_d_210_Total += d_210;
                    d_sumcnt += d_210;
                }
                if (m_dtTable_qty.Rows[i]["d220"].ToString() != "")
                {
                    d_220 = double.Parse(m_dtTable_qty.Rows[i]["d220"].ToString());
                    m_d_220_Total += d_220;
                    d_sumcnt += d_220;
                }
                if (m_dtTable_qty.Rows[i]["d230"].ToString() != "")
                {
                    d_230 = double.Parse(m_dtTable_qty.Rows[i]["d230"].ToString());
                    m_d_230_Total += d_230;
                    d_sumcnt += d_230;
                }
                if (m_dtTable_qty.Rows[i]["d240"].ToString() != "")
                {
                    d_240 = double.Parse(m_dtTable_qty.Rows[i]["d240"].ToString());
                    m_d_240_Total += d_240;
                    d_sumcnt += d_240;
                }
                if (m_dtTable_qty.Rows[i]["d250"].ToString() != "")
                {
                    d_250 = double.Parse(m_dtTable_qty.Rows[i]["d250"].ToString());
                    m_d_250_Total += d_250;
                    d_sumcnt += d_250;
                }
                if (m_dtTable_qty.Rows[i]["d260"].ToString() != "")
                {
                    d_260 = double.Parse(m_dtTable_qty.Rows[i]["d260"].ToString());
                    m_d_260_Total += d_260;
                    d_sumcnt += d_260;
                }

                // Example: free 2, d100 3 and price 1500 give dSum 5 and supamt 7500. A padding
                // row gets 0 and 0 * 0 = 0.
                m_dtTable_qty.Rows[i]["dSum"] = d_sumcnt;
                // price is parsed without an empty check, so each row needs a price. GetFirstNRows
                // gives padding rows 0.
                d_supamt = d_sumcnt * double.Parse(m_dtTable_qty.Rows[i]["price"].ToString());
                m_dtTable_qty.Rows[i]["supamt"] = d_supamt;

                // GetFirstNRows keeps five rows, which matches the five row fields here. Any
                // further row would only change the column totals.
                switch (i)
                {
                    case 0:
                        m_d1_Qty_Sum = d_sumcnt;
                        m_d1Sup_Amt_Sum = d_supamt;
                        break;
                    case 1:
                        m_d2_Qty_Sum = d_sumcnt;
                        m_d2Sup_Amt_Sum = d_supamt;
                        break;
                    case 2:
                        m_d3_Qty_Sum = d_sumcnt;
                        m_d3Sup_Amt_Sum = d_supamt;
                        break;
                    case 3:
                        m_d4_Qty_Sum = d_sumcnt;
                        m_d4Sup_Amt_Sum = d_supamt;
                        break;

                    case 4:
                        m_d5_Qty_Sum = d_sumcnt;
                        m_d5Sup_Amt_Sum = d_supamt;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the Text of every detail cell, row total and grand total cell to an empty string.
        /// Data bindings that SetDetail added are left as they are.
        /// </summary>
        private void ClearData()
        {
            d_style_no.Text = "";;
            d_pname.Text = "";
            d_color.Text = "";
            d_pgroup.Text = "";

            d_free.Text = "";
            d_100.Text = "";
            d_110.Text = "";
            d_120.Text = "";
            d_130.Text = "";
            d_140.Text = "";
            d_150.Text = "";
            d_160.Text = "";
            d_170.Text = "";
            d_180.Text = "";
            d_190.Text = "";
            d_200.Text = "";
            d_210.Text = "";
            d_220.Text = "";
            d_230.Text = "";
            d_240.Text = "";
            d_250.Text = "";
            d_260.Text = "";

            d_sum_qty.Text = "";
            d_buyprice.Text = "";
            d_sup_amt.Text = "";

            d_free_total.Text = "";
            d_100_total.Text = "";
            d_110_total.Text = "";
            d_120_total.Text = "";
            d_130_total.Text = "";
            d_140_total.Text = "";
            d_150_total.Text = "";
            d_160_total.Text = "";
            d_170_total.Text = "";
            d_180_total.Text = "";
            d_190_total.Text = "";
            d_200_total.Text = "";
            d_210_total.Text = "";
            d_220_total.Text = "";
            d_230_total.Text = "";
            d_240_total.Text = "";
            d_250_total.Text = "";
            d_260_total.Text = "";

            d_qty_total.Text = "";
            d_sup_amt_total.Text = "";
            d_vat_total.Text = "";
            d_price_total.Text = "";
        }

        /// <summary>
        /// Fills the header cells from row 0 of m_dtTable_qty. Long text gets a smaller font, and
        /// text past a set length is cut off. If every order row was filtered out, row 0 is a
        /// padding row and the header fields come out empty.
        /// </summary>
        private void SetPageHeader()
        {
            DataRow l_drData = m_dtTable_qty.Rows[0];

            // Example: a 60-character alias is longer than 30, so it gets 6 pt, and longer than
            // 45, so only its first 45 characters are shown.
            if (l_drData["comp_alias"].ToString().Length > 30)
            {
                d_cname.Font = new Font("맑은 고딕", 6);
            }
            else
            {
                d_cname.Font = new Font("맑은 고딕", 7);
            }



            if (l_drData["comp_alias"].ToString().Length > 45)
            {
                d_cname.Text = l_drData["comp_alias"].ToString().Substring(0, 45);
            }
            else
            {
                d_cname.Text = l_drData["comp_alias"].ToString();
            }

            

            d_charge.Text = l_drData["ename"].ToString();


            // The address works the same way with its own limits: 5 pt above 40 characters, and
            // cut to 55.
            if (l_drData["addr_m"].ToString().Length > 40)
            {
                d_address.Font = new Font("맑은 고딕", 5);
            }
            else
            {
                d_address.Font = new Font("맑은 고딕", 6);
            }

            if (l_drData["addr_m"].ToString().Length > 55)
            {
                d_address.Text = l_drData["addr_m"].ToString().Substring(0, 55);
            }
            else
            {
                d_address.Text = l_drData["addr_m"].ToString();
            }
            
            d_hpno.Text = l_drData["hpno"].ToString();
            d_telno.Text = l_drData["telno"].ToString();
            d_email.Text = l_drData["email"].ToString();

            // The values get a ": " prefix, so they follow a label that sits in a separate cell.
            rh_invoiceno_moto.Text = ": " + l_drData["invoiceno_moto"].ToString();

            // The empty check keeps Convert.ToDateTime from being given a blank cell. Without a
            // date, the cell keeps its earlier text.
            if (l_drData["orddate"].ToString() != "")
            {
                rh_Orddate.Text = ": " + Convert.ToDateTime(l_drData["orddate"].ToString()).ToString("yyyy-MM-dd");
            }
            if (l_drData["deliverydate"].ToString() != "")
            {
                rh_Deliverydate.Text = ": " + Convert.ToDateTime(l_drData["deliverydate"].ToString()).ToString("yyyy-MM-dd");
            }

            // Only the separator is written. o_comp_name from the query is not used here.
            rh_O_comp_name.Text = ":";
            // Reads remarks from the s.* master columns. The query also returns the same value as
            // b_remarks.
            rh_Memo.Text = l_drData["remarks"].ToString();

            // This block and the four after it apply one rule: 6 pt above 250 characters,
            // otherwise 7 pt, and the text is cut to its first 350 characters.
            if (l_drData["packaging_allalor"].ToString().Length > 250)
            {
                rh_packaging_allalor.Font = new Font("맑은 고딕", 6);
            }
            else
            {
                rh_packaging_allalor.Font = new Font("맑은 고딕", 7);
            }
            if(l_drData["packaging_allalor"].ToString().Length > 350)
            {
                rh_packaging_allalor.Text = l_drData["packaging_allalor"].ToString().Substring(0, 350);
            }
            else
            {
                rh_packaging_allalor.Text = l_drData["packaging_allalor"].ToString();
            }


            if (l_drData["period_allalor"].ToString().Length > 250)
            {
                rh_period_allalor.Font = new Font("맑은 고딕", 6);
            }
            else
            {
                rh_period_allalor.Font = new Font("맑은 고딕", 7);
            }
            if (l_drData["period_allalor"].ToString().Length > 350)
            {
                rh_period_allalor.Text = l_drData["period_allalor"].ToString().Substring(0, 350);
            }
            else
            {
                rh_period_allalor.Text = l_drData["period_allalor"].ToString();
            }


            if (l_drData["volume_allalor"].ToString().Length > 250)
            {
                rh_volume_allalor.Font = new Font("맑은 고딕", 6);
            }
            else
            {
                rh_volume_allalor.Font = new Font("맑은 고딕", 7);
            }
            if (l_drData["volume_allalor"].ToString().Length > 350)
            {
                rh_volume_allalor.Text = l_drData["volume_allalor"].ToString().Substring(0, 350);
            }
            else
            {
                rh_volume_allalor.Text = l_drData["volume_allalor"].ToString();
            }


            if (l_drData["quality_allalor"].ToString().Length > 250)
            {
                rh_quality_allalor.Font = new Font("맑은 고딕", 6);
            }
            else
            {
                rh_quality_allalor.Font = new Font("맑은 고딕", 7);
            }
            if (l_drData["quality_allalor"].ToString().Length > 350)
            {
                rh_quality_allalor.Text = l_drData["quality_allalor"].ToString().Substring(0, 350);
            }
            else
            {
                rh_quality_allalor.Text = l_drData["quality_allalor"].ToString();
            }



            if (l_drData["faulty_allalor"].ToString().Length > 250)
            {
                rh_faulty_allalor.Font = new Font("맑은 고딕", 6);
            }
            else
            {
                rh_faulty_allalor.Font = new Font("맑은 고딕", 7);
            }
            if (l_drData["faulty_allalor"].ToString().Length > 350)
            {
                rh_faulty_allalor.Text = l_drData["faulty_allalor"].ToString().Substring(0, 350);
            }
            else
            {
                rh_faulty_allalor.Text = l_drData["faulty_allalor"].ToString();
            }

        }

        /// <summary>
        /// Calls SetSize, makes m_dtTable_qty the report's DataSource, and binds each detail cell
        /// to its column. Each call adds new bindings, so this is meant to run once per report
        /// instance, after SetDataTable.
        /// </summary>
        private void SetDetail()
        {
            SetSize();

            // 세부
            DataSource = m_dtTable_qty;

            // Style and name cells share mergepoint1 as their Tag. The color cell uses
            // mergepoint2, so its key also changes when only the color differs.
            d_style_no.DataBindings.Add("Tag", DataSource, "mergepoint1");
            d_pname.DataBindings.Add("Tag", DataSource, "mergepoint1");
            d_color.DataBindings.Add("Tag", DataSource, "mergepoint2");


            d_style_no.DataBindings.Add("Text", DataSource, "style_no");
            d_pname.DataBindings.Add("Text", DataSource, "pname");
            d_color.DataBindings.Add("Text", DataSource, "color_name");
            d_pgroup.DataBindings.Add("Text", DataSource, "pgroup");
            // The "#,###.####" pattern prints thousands separators and up to four decimals.
            // Because every digit is "#", a value of 0 prints as an empty string, so zero
            // quantities appear blank.
            d_free.DataBindings.Add("Text", DataSource, "free", "{0:#,###.####}");
            d_100.DataBindings.Add("Text", DataSource, "d100", "{0:#,###.####}");
            d_110.DataBindings.Add("Text", DataSource, "d110", "{0:#,###.####}");
            d_120.DataBindings.Add("Text", DataSource, "d120", "{0:#,###.####}");
            d_130.DataBindings.Add("Text", DataSource, "d130", "{0:#,###.####}");
            d_140.DataBindings.Add("Text", DataSource, "d140", "{0:#,###.####}");
            d_150.DataBindings.Add("Text", DataSource, "d150", "{0:#,###.####}");
            d_160.DataBindings.Add("Text", DataSource, "d160", "{0:#,###.####}");
            d_170.DataBindings.Add("Text", DataSource, "d170", "{0:#,###.####}");
            d_180.DataBindings.Add("Text", DataSource, "d180", "{0:#,###.####}");
            d_190.DataBindings.Add("Text", DataSource, "d190", "{0:#,###.####}");
            d_200.DataBindings.Add("Text", DataSource, "d200", "{0:#,###.####}");
            d_210.DataBindings.Add("Text", DataSource, "d210", "{0:#,###.####}");
            d_220.DataBindings.Add("Text", DataSource, "d220", "{0:#,###.####}");
            d_230.DataBindings.Add("Text", DataSource, "d230", "{0:#,###.####}");
            d_240.DataBindings.Add("Text", DataSource, "d240", "{0:#,###.####}");
            d_250.DataBindings.Add("Text", DataSource, "d250", "{0:#,###.####}");
            d_260.DataBindings.Add("Text", DataSource, "d260", "{0:#,###.####}");
            // dSum and supamt are the values SetSummary wrote, so SetSummary has to run before the
            // report renders, or they still show the query's 0, which prints as blank.
            d_sum_qty.DataBindings.Add("Text", DataSource, "dSum", "{0:#,###.####}");
            // These two patterns add a trailing space to the formatted text: inside the braces for
            // price, and after them for supamt.
            d_buyprice.DataBindings.Add("Text", DataSource, "price", "{0:#,###.#### }");
            d_sup_amt.DataBindings.Add("Text", DataSource, "supamt", "{0:#,###.#### } ");
        }
    }
}
