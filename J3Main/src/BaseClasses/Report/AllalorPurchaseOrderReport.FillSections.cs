/*
 * Fills the purchase-order report from DataTables, mostly m_dtTable_qty, and from SQL queries over
 * buy_ord_d for the order number in m_iMidx. GetSize and SetNorm read that order's lines into
 * fields. GetFirstNRows drops zero-quantity rows, orders the rest by product group and pads the
 * result to a fixed row count, and SetNorm_2 writes a group's size labels into each row.
 * SetSummary computes row sums and adds per-size totals into fields that SetPageFooter later
 * prints, so SetSummary has to run before SetPageFooter. SetPageHeader reads only row 0, and
 * SetDetail binds the detail labels to the table.
 */
#pragma warning disable 1591

namespace J3Main.BaseClasses.Report
{
    using DevExpress.XtraReports.UI;
    using System;
    using System.Data;
    using System.Drawing;
    using System.Linq;

    public partial class AllalorPurchaseOrderReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Returns a new table of exactly rowCount rows: the source rows that have quantity, in
        /// group order, either cut to rowCount or padded with blank rows. The caller's table is
        /// changed too, because rows are removed from it and a sort column is added to it.
        /// </summary>
        private DataTable GetFirstNRows(DataTable sourceTable, int rowCount)
        {
            for (int i = 0; i < sourceTable.Rows.Count; i++)
            {
                double rowQty = 0.0;
                // A row whose first column is empty is never summed, so it always survives this
                // filter.
                if (sourceTable.Rows[i][0].ToString() != "")
                {
                    // Adds up the first 0x12 (18) columns by position. Every one of them must hold
                    // text that double.Parse accepts, or a FormatException stops the whole method.
                    for (int j = 0; j < 0x12; j++)
                    {
                        rowQty += double.Parse(sourceTable.Rows[i][j].ToString());
                    }
                    if (rowQty == 0.0)
                    {
                        // After RemoveAt the next row moves down into index i, so i is stepped
                        // back to check that row instead of skipping it.
                        sourceTable.Rows.RemoveAt(i);
                        i--;
                    }
                }
            }
            // Adding the column throws if the table already has one named sort, so the same table
            // can't be passed through this method twice.
            sourceTable.Columns.Add("sort", typeof(int));
            // The position in this list is the print order of the group, so 어패럴/도복 gets 0 and the
            // empty group gets 5. A row whose pgroup matches none of these keeps DBNull in sort,
            // and is ordered after all of them below.
            string[] groupOrder = new string[] { "어패럴/도복", "ACC", "벨트", "보호대", "수련용품", "" };
            for (int k = 0; k < groupOrder.Length; k++)
            {
                for (int m = 0; m < sourceTable.Rows.Count; m++)
                {
                    if (sourceTable.Rows[m]["pgroup"].ToString() == groupOrder[k])
                    {
                        sourceTable.Rows[m]["sort"] = k;
                    }
                }
            }
            // LINQ orderby is stable, so rows in the same group keep their order from the source
            // table.
            var source = from row in sourceTable.AsEnumerable()
                         orderby row.Field<int?>("sort") ?? groupOrder.Length
                         select row;
            // Clone copies only the schema, including the new sort column, so ImportRow can copy
            // the sorted rows with all their values.
            DataTable sortedTable = sourceTable.Clone();
            foreach (DataRow sortedRow in source)
            {
                sortedTable.ImportRow(sortedRow);
            }
            DataTable resultTable = sourceTable.Clone();
            // Both bounds are needed: rowCount caps the output, and the source count stops the
            // loop at the last real row. sortedTable has the same row count as sourceTable. For
            // example, with 3 rows and rowCount 10 the loop copies 3 rows.
            for (int i = 0; (i < rowCount) && (i < sourceTable.Rows.Count); i++)
            {
                resultTable.ImportRow(sortedTable.Rows[i]);
            }
            // Pads the result with empty rows up to rowCount, so 3 real rows and rowCount 10 give
            // 7 padding rows. A rowCount of 0 or less yields an empty table.
            if (resultTable.Rows.Count < rowCount)
            {
                for (int n = resultTable.Rows.Count; n < rowCount; n++)
                {
                    resultTable.Rows.Add(resultTable.NewRow());
                    // Padding rows are blank except for price 0, so code that parses price, such
                    // as the supply-amount step in SetSummary, finds a number there.
                    resultTable.Rows[n]["price"] = 0;
                }
            }
            return resultTable;
        }

        /// <summary>
        /// Writes into each row the size-label set of its pgroup, using SetSize_2, and rebuilds
        /// m_d_pgroup as a copy of the pgroup values in row order. The same table is returned after
        /// it has been changed in place.
        /// </summary>
        public DataTable SetNorm_2(DataTable dt)
        {
            this.m_d_pgroup = new string[dt.Rows.Count];
            int index = 0;
            foreach (DataRow row in dt.Rows)
            {
                switch (row["pgroup"].ToString())
                {
                    case "어패럴/도복":
                        this.SetSize_2(row, this.Apparel);
                        break;

                    case "ACC":
                        this.SetSize_2(row, this.ACC);
                        break;

                    case "벨트":
                        this.SetSize_2(row, this.Belt);
                        break;

                    case "보호대":
                        this.SetSize_2(row, this.Protector);
                        break;

                    // 수련용품, the empty group and any other value all get the Martial labels.
                    default:
                        this.SetSize_2(row, this.Martial);
                        break;
                }
                // m_d_pgroup is re-created at the table's length, so whatever SetNorm stored there
                // earlier is replaced.
                this.m_d_pgroup[index] = row["pgroup"].ToString();
                index++;
            }
            return dt;
        }

        /// <summary>
        /// Copies the array into the 18 size columns by position: free gets element 0, d100 to d250
        /// get 1 to 16, and d260 gets 0x11 (17). An array with fewer than 18 elements throws
        /// IndexOutOfRangeException partway through, leaving the earlier columns already written.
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
            dataRow["d250"] = size[0x10];
            dataRow["d260"] = size[0x11];
            return dataRow;
        }

        /// <summary>
        /// Counts the order's lines per pname and price pair, largest count first. d_size gets the
        /// top count and d_itmes the number of pairs. For example, counts of 4, 2 and 1 give d_size
        /// 4 and d_itmes 3. It returns false and leaves both fields as they were when the query
        /// gives no table or no rows.
        /// </summary>
        private bool GetSize()
        {
            string sql = string.Empty;
            sql = " SELECT * FROM ";
            // m_iMidx is joined straight into the SQL text, so the query only ever covers the
            // lines of that one order.
            sql = sql + " (SELECT a.pnorm, a.pname, a.price, COUNT(pname)AS size FROM buy_ord_d AS a  WHERE a.midx = " + this.m_iMidx.ToString();
            sql = sql + " GROUP BY pname ,price)AS t order by size desc ";
            this.m_sizeTable = GVar.Db.GetDataTable(sql, true, false);
            if (this.m_sizeTable == null)
            {
                return false;
            }
            if (this.m_sizeTable.Rows.Count == 0)
            {
                return false;
            }
            if (this.m_sizeTable.Rows[0][0].ToString() == null)
            {
                return false;
            }
            // The size column comes from COUNT, so it always holds a whole number that int.Parse
            // accepts.
            this.d_size = int.Parse(this.m_sizeTable.Rows[0]["size"].ToString());
            this.d_itmes = this.m_sizeTable.Rows.Count;
            return true;
        }

        /// <summary>
        /// Loads, for each product name on the order, the group label that the SQL CASE gives its
        /// category. The labels go into m_d_pgroup and the names into m_d_pname at the same index,
        /// in the query's pnorm-descending order.
        /// </summary>
        private void SetNorm()
        {
            string sql = string.Empty;
            sql = " SELECT a.pnorm, a.pname ";
            // The WHEN branches are tried in order. An Apparel category with parent_code 207 skips
            // the first branch and becomes ACC, one with 205 matches no branch and becomes 기타, and
            // parent_code 134 is 어패럴/도복 whatever its category. Because the joins are inner joins,
            // a product with no matching row in any of the four category tables is left out.
            sql = (((sql + " , CASE WHEN((pc.cate1_name = '[1]Apparel' AND pc.parent_code != 215 AND pc.parent_code != 207 AND pc.parent_code != 200 AND pc.parent_code != 205)||( pc.parent_code = 134)) THEN '어패럴/도복' WHEN pc.parent_code = 133 OR pc.parent_code = 207 THEN 'ACC' WHEN pc.parent_code = 135 OR pc.parent_code = 215 THEN '벨트' WHEN pc.parent_code = 136 OR pc.parent_code = 200 THEN '보호대' WHEN pc.parent_code = 127 OR pc.parent_code = 137 THEN '수련용품' ELSE '기타' END AS 'group' " + " FROM buy_ord_d AS a " + " INNER JOIN product_m p ON a.pcode = p.code " + " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code " + " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code " + " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code ")) + " WHERE a.midx = " + this.m_iMidx.ToString()) + " group by a.pname, pc.cate1_name " + " order by a.pnorm desc ";
            DataTable groupTable = GVar.Db.GetDataTable(sql, true, false);
            // Both arrays are sized from the same result, so index i in m_d_pgroup and in
            // m_d_pname always refers to the same query row.
            this.m_d_pgroup = new string[groupTable.Rows.Count];
            this.m_d_pname = new string[groupTable.Rows.Count];
            for (int i = 0; i < groupTable.Rows.Count; i++)
            {
                this.m_d_pgroup[i] = groupTable.Rows[i]["group"].ToString();
                this.m_d_pname[i] = groupTable.Rows[i]["pname"].ToString();
            }
        }

        /// <summary>
        /// For each row of m_dtTable_qty it adds up the 18 size quantities, writes the row total to
        /// dSum and the total times price to supamt, and adds each quantity to its per-size field.
        /// Those fields are only ever added to here, so they must start at zero for one run to give
        /// correct page-footer totals.
        /// </summary>
        private void SetSummary()
        {
            double freeQty = 0.0;
            double qty100 = 0.0;
            double qty110 = 0.0;
            double qty120 = 0.0;
            double qty130 = 0.0;
            double qty140 = 0.0;
            double qty150 = 0.0;
            double qty160 = 0.0;
            double qty170 = 0.0;
            double qty180 = 0.0;
            double qty190 = 0.0;
            double qty200 = 0.0;
            double qty210 = 0.0;
            double qty220 = 0.0;
            double qty230 = 0.0;
            double qty240 = 0.0;
            double qty250 = 0.0;
            double qty260 = 0.0;
            double rowQty = 0.0;
            double rowSupAmt = 0.0;
            for (int i = 0; i < this.m_dtTable_qty.Rows.Count; i++)
            {
                rowQty = 0.0;
                rowSupAmt = 0.0;
                // Empty size cells are skipped, so they count as 0 without a parse. Non-empty text
                // must be numeric or double.Parse throws.
                if (this.m_dtTable_qty.Rows[i]["free"].ToString() != "")
                {
                    freeQty = double.Parse(this.m_dtTable_qty.Rows[i]["free"].ToString());
                    // The running per-size total is kept in a field, where SetPageFooter reads it
                    // after the loop.
                    this.m_d_free_Total += freeQty;
                    rowQty += freeQty;
                }
                if (this.m_dtTable_qty.Rows[i]["d100"].ToString() != "")
                {
                    qty100 = double.Parse(this.m_dtTable_qty.Rows[i]["d100"].ToString());
                    this.m_d_100_Total += qty100;
                    rowQty += qty100;
                }
                if (this.m_dtTable_qty.Rows[i]["d110"].ToString() != "")
                {
                    qty110 = double.Parse(this.m_dtTable_qty.Rows[i]["d110"].ToString());
                    this.m_d_110_Total += qty110;
                    rowQty += qty110;
                }
                if (this.m_dtTable_qty.Rows[i]["d120"].ToString() != "")
                {
                    qty120 = double.Parse(this.m_dtTable_qty.Rows[i]["d120"].ToString());
                    this.m_d_120_Total += qty120;
                    rowQty += qty120;
                }
                if (this.m_dtTable_qty.Rows[i]["d130"].ToString() != "")
                {
                    qty130 = double.Parse(this.m_dtTable_qty.Rows[i]["d130"].ToString());
                    this.m_d_130_Total += qty130;
                    rowQty += qty130;
                }
                if (this.m_dtTable_qty.Rows[i]["d140"].ToString() != "")
                {
                    qty140 = double.Parse(this.m_dtTable_qty.Rows[i]["d140"].ToString());
                    this.m_d_140_Total += qty140;
                    rowQty += qty140;
                }
                if (this.m_dtTable_qty.Rows[i]["d150"].ToString() != "")
                {
                    qty150 = double.Parse(this.m_dtTable_qty.Rows[i]["d150"].ToString());
                    this.m_d_150_Total += qty150;
                    rowQty += qty150;
                }
                if (this.m_dtTable_qty.Rows[i]["d160"].ToString() != "")
                {
                    qty160 = double.Parse(this.m_dtTable_qty.Rows[i]["d160"].ToString());
                    this.m_d_160_Total += qty160;
                    rowQty += qty160;
                }
                if (this.m_dtTable_qty.Rows[i]["d170"].ToString() != "")
                {
                    qty170 = double.Parse(this.m_dtTable_qty.Rows[i]["d170"].ToString());
                    this.m_d_170_Total += qty170;
                    rowQty += qty170;
                }
                if (this.m_dtTable_qty.Rows[i]["d180"].ToString() != "")
                {
                    qty180 = double.Parse(this.m_dtTable_qty.Rows[i]["d180"].ToString());
                    this.m_d_180_Total += qty180;
                    rowQty += qty180;
                }
                if (this.m_dtTable_qty.Rows[i]["d190"].ToString() != "")
                {
                    qty190 = double.Parse(this.m_dtTable_qty.Rows[i]["d190"].ToString());
                    this.m_d_190_Total += qty190;
                    rowQty += qty190;
                }
                if (this.m_dtTable_qty.Rows[i]["d200"].ToString() != "")
                {
                    qty200 = double.Parse(this.m_dtTable_qty.Rows[i]["d200"].ToString());
                    this.m_d_200_Total += qty200;
                    rowQty += qty200;
                }
                if (this.m_dtTable_qty.Rows[i]["d210"].ToString() != "")
                {
                    qty210 = double.Parse(this.m_dtTable_qty.Rows[i]["d210"].ToString());
                    this.m_d_210_Total += qty210;
                    rowQty += qty210;
                }
                if (this.m_dtTable_qty.Rows[i]["d220"].ToString() != "")
                {
                    qty220 = double.Parse(this.m_dtTable_qty.Rows[i]["d220"].ToString());
                    this.m_d_220_Total += qty220;
                    rowQty += qty220;
                }
                if (this.m_dtTable_qty.Rows[i]["d230"].ToString() != "")
                {
                    qty230 = double.Parse(this.m_dtTable_qty.Rows[i]["d230"].ToString());
                    this.m_d_230_Total += qty230;
                    rowQty += qty230;
                }
                if (this.m_dtTable_qty.Rows[i]["d240"].ToString() != "")
                {
                    qty240 = double.Parse(this.m_dtTable_qty.Rows[i]["d240"].ToString());
                    this.m_d_240_Total += qty240;
                    rowQty += qty240;
                }
                if (this.m_dtTable_qty.Rows[i]["d250"].ToString() != "")
                {
                    qty250 = double.Parse(this.m_dtTable_qty.Rows[i]["d250"].ToString());
                    this.m_d_250_Total += qty250;
                    rowQty += qty250;
                }
                if (this.m_dtTable_qty.Rows[i]["d260"].ToString() != "")
                {
                    qty260 = double.Parse(this.m_dtTable_qty.Rows[i]["d260"].ToString());
                    this.m_d_260_Total += qty260;
                    rowQty += qty260;
                }
                // For example, free 2, d100 3 and all other sizes empty give dSum 5. At price 1000
                // that row's supamt is 5000.
                this.m_dtTable_qty.Rows[i]["dSum"] = rowQty;
                // Price is parsed without the empty check the size cells get, so every row needs a
                // numeric price.
                rowSupAmt = rowQty * double.Parse(this.m_dtTable_qty.Rows[i]["price"].ToString());
                this.m_dtTable_qty.Rows[i]["supamt"] = rowSupAmt;
                // Only rows 0 to 4 are stored in the m_dN sum fields. The footer's quantity and
                // amount totals are built from these five fields, while the per-size totals
                // include every row.
                switch (i)
                {
                    case 0:
                        this.m_d1_Qty_Sum = rowQty;
                        this.m_d1Sup_Amt_Sum = rowSupAmt;
                        break;

                    case 1:
                        this.m_d2_Qty_Sum = rowQty;
                        this.m_d2Sup_Amt_Sum = rowSupAmt;
                        break;

                    case 2:
                        this.m_d3_Qty_Sum = rowQty;
                        this.m_d3Sup_Amt_Sum = rowSupAmt;
                        break;

                    case 3:
                        this.m_d4_Qty_Sum = rowQty;
                        this.m_d4Sup_Amt_Sum = rowSupAmt;
                        break;

                    case 4:
                        this.m_d5_Qty_Sum = rowQty;
                        this.m_d5Sup_Amt_Sum = rowSupAmt;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets every detail and footer label to an empty string. It does not reset the total
        /// fields that SetSummary adds into.
        /// </summary>
        private void ClearData()
        {
            this.d_style_no.Text = "";
            this.d_pname.Text = "";
            this.d_color.Text = "";
            this.d_pgroup.Text = "";
            this.d_free.Text = "";
            this.d_100.Text = "";
            this.d_110.Text = "";
            this.d_120.Text = "";
            this.d_130.Text = "";
            this.d_140.Text = "";
            this.d_150.Text = "";
            this.d_160.Text = "";
            this.d_170.Text = "";
            this.d_180.Text = "";
            this.d_190.Text = "";
            this.d_200.Text = "";
            this.d_210.Text = "";
            this.d_220.Text = "";
            this.d_230.Text = "";
            this.d_240.Text = "";
            this.d_250.Text = "";
            this.d_260.Text = "";
            this.d_sum_qty.Text = "";
            this.d_buyprice.Text = "";
            this.d_sup_amt.Text = "";
            this.d_free_total.Text = "";
            this.d_100_total.Text = "";
            this.d_110_total.Text = "";
            this.d_120_total.Text = "";
            this.d_130_total.Text = "";
            this.d_140_total.Text = "";
            this.d_150_total.Text = "";
            this.d_160_total.Text = "";
            this.d_170_total.Text = "";
            this.d_180_total.Text = "";
            this.d_190_total.Text = "";
            this.d_200_total.Text = "";
            this.d_210_total.Text = "";
            this.d_220_total.Text = "";
            this.d_230_total.Text = "";
            this.d_240_total.Text = "";
            this.d_250_total.Text = "";
            this.d_260_total.Text = "";
            this.d_qty_total.Text = "";
            this.d_sup_amt_total.Text = "";
            this.d_vat_total.Text = "";
            this.d_price_total.Text = "";
        }

        /// <summary>
        /// Fills the header labels from the first row of m_dtTable_qty, so that table needs at
        /// least one row or the index throws. Long text is shown in a smaller font, and text over a
        /// set length is cut short.
        /// </summary>
        private void SetPageHeader()
        {
            DataRow row = this.m_dtTable_qty.Rows[0];
            // Text longer than 30 characters drops to 6pt, and text longer than 0x2d (45)
            // characters is also cut to 45. So a 40-character name is printed whole in 6pt.
            if (row["comp_alias"].ToString().Length > 30)
            {
                this.d_cname.Font = new Font("맑은 고딕", 6f);
            }
            else
            {
                this.d_cname.Font = new Font("맑은 고딕", 7f);
            }
            if (row["comp_alias"].ToString().Length > 0x2d)
            {
                this.d_cname.Text = row["comp_alias"].ToString().Substring(0, 0x2d);
            }
            else
            {
                this.d_cname.Text = row["comp_alias"].ToString();
            }
            this.d_charge.Text = row["ename"].ToString();
            // The address uses its own limits: over 40 characters gives 5pt, and over 0x37 (55)
            // characters the text is cut to 55.
            if (row["addr_m"].ToString().Length > 40)
            {
                this.d_address.Font = new Font("맑은 고딕", 5f);
            }
            else
            {
                this.d_address.Font = new Font("맑은 고딕", 6f);
            }
            if (row["addr_m"].ToString().Length > 0x37)
            {
                this.d_address.Text = row["addr_m"].ToString().Substring(0, 0x37);
            }
            else
            {
                this.d_address.Text = row["addr_m"].ToString();
            }
            this.d_hpno.Text = row["hpno"].ToString();
            this.d_telno.Text = row["telno"].ToString();
            this.d_email.Text = row["email"].ToString();
            this.rh_invoiceno_moto.Text = ": " + row["invoiceno_moto"].ToString();
            // An empty date leaves the label text unchanged. A non-empty value is parsed with
            // Convert.ToDateTime under the current culture and printed as yyyy-MM-dd, so text that
            // isn't a date throws.
            if (row["orddate"].ToString() != "")
            {
                this.rh_Orddate.Text = ": " + Convert.ToDateTime(row["orddate"].ToString()).ToString("yyyy-MM-dd");
            }
            if (row["deliverydate"].ToString() != "")
            {
                this.rh_Deliverydate.Text = ": " + Convert.ToDateTime(row["deliverydate"].ToString()).ToString("yyyy-MM-dd");
            }
            this.rh_O_comp_name.Text = ": " + row["o_comp_name"].ToString();
            this.rh_Memo.Text = row["remarks"].ToString();
            // Each of the five long-text fields uses the same two steps: over 250 characters gives
            // 6pt, and over 350 characters the text is cut to its first 350.
            if (row["packaging_allalor"].ToString().Length > 250)
            {
                this.rh_packaging_allalor.Font = new Font("맑은 고딕", 6f);
            }
            else
            {
                this.rh_packaging_allalor.Font = new Font("맑은 고딕", 7f);
            }
            if (row["packaging_allalor"].ToString().Length > 350)
            {
                this.rh_packaging_allalor.Text = row["packaging_allalor"].ToString().Substring(0, 350);
            }
            else
            {
                this.rh_packaging_allalor.Text = row["packaging_allalor"].ToString();
            }
            if (row["period_allalor"].ToString().Length > 250)
            {
                this.rh_period_allalor.Font = new Font("맑은 고딕", 6f);
            }
            else
            {
                this.rh_period_allalor.Font = new Font("맑은 고딕", 7f);
            }
            if (row["period_allalor"].ToString().Length > 350)
            {
                this.rh_period_allalor.Text = row["period_allalor"].ToString().Substring(0, 350);
            }
            else
            {
                this.rh_period_allalor.Text = row["period_allalor"].ToString();
            }
            if (row["volume_allalor"].ToString().Length > 250)
            {
                this.rh_volume_allalor.Font = new Font("맑은 고딕", 6f);
            }
            else
            {
                this.rh_volume_allalor.Font = new Font("맑은 고딕", 7f);
            }
            if (row["volume_allalor"].ToString().Length > 350)
            {
                this.rh_volume_allalor.Text = row["volume_allalor"].ToString().Substring(0, 350);
            }
            else
            {
                this.rh_volume_allalor.Text = row["volume_allalor"].ToString();
            }
            if (row["quality_allalor"].ToString().Length > 250)
            {
                this.rh_quality_allalor.Font = new Font("맑은 고딕", 6f);
            }
            else
            {
                this.rh_quality_allalor.Font = new Font("맑은 고딕", 7f);
            }
            if (row["quality_allalor"].ToString().Length > 350)
            {
                this.rh_quality_allalor.Text = row["quality_allalor"].ToString().Substring(0, 350);
            }
            else
            {
                this.rh_quality_allalor.Text = row["quality_allalor"].ToString();
            }
            if (row["faulty_allalor"].ToString().Length > 250)
            {
                this.rh_faulty_allalor.Font = new Font("맑은 고딕", 6f);
            }
            else
            {
                this.rh_faulty_allalor.Font = new Font("맑은 고딕", 7f);
            }
            if (row["faulty_allalor"].ToString().Length > 350)
            {
                this.rh_faulty_allalor.Text = row["faulty_allalor"].ToString().Substring(0, 350);
            }
            else
            {
                this.rh_faulty_allalor.Text = row["faulty_allalor"].ToString();
            }
        }

        /// <summary>
        /// Calls SetSize, makes m_dtTable_qty the report's data source and binds each detail label
        /// to a column, so the detail band prints one line per table row.
        /// </summary>
        private void SetDetail()
        {
            this.SetSize();
            base.DataSource = this.m_dtTable_qty;
            // The mergepoint1 and mergepoint2 values are bound to Tag, not Text, so they are not
            // printed in these labels.
            this.d_style_no.DataBindings.Add("Tag", base.DataSource, "mergepoint1");
            this.d_pname.DataBindings.Add("Tag", base.DataSource, "mergepoint1");
            this.d_color.DataBindings.Add("Tag", base.DataSource, "mergepoint2");
            this.d_style_no.DataBindings.Add("Text", base.DataSource, "style_no");
            this.d_pname.DataBindings.Add("Text", base.DataSource, "pname");
            this.d_color.DataBindings.Add("Text", base.DataSource, "color_name");
            this.d_pgroup.DataBindings.Add("Text", base.DataSource, "pgroup");
            // The custom format "#,###.####" has no 0 placeholder, so a zero quantity prints as an
            // empty string and 1234.5 prints as 1,234.5.
            this.d_free.DataBindings.Add("Text", base.DataSource, "free", "{0:#,###.####}");
            this.d_100.DataBindings.Add("Text", base.DataSource, "d100", "{0:#,###.####}");
            this.d_110.DataBindings.Add("Text", base.DataSource, "d110", "{0:#,###.####}");
            this.d_120.DataBindings.Add("Text", base.DataSource, "d120", "{0:#,###.####}");
            this.d_130.DataBindings.Add("Text", base.DataSource, "d130", "{0:#,###.####}");
            this.d_140.DataBindings.Add("Text", base.DataSource, "d140", "{0:#,###.####}");
            this.d_150.DataBindings.Add("Text", base.DataSource, "d150", "{0:#,###.####}");
            this.d_160.DataBindings.Add("Text", base.DataSource, "d160", "{0:#,###.####}");
            this.d_170.DataBindings.Add("Text", base.DataSource, "d170", "{0:#,###.####}");
            this.d_180.DataBindings.Add("Text", base.DataSource, "d180", "{0:#,###.####}");
            this.d_190.DataBindings.Add("Text", base.DataSource, "d190", "{0:#,###.####}");
            this.d_200.DataBindings.Add("Text", base.DataSource, "d200", "{0:#,###.####}");
            this.d_210.DataBindings.Add("Text", base.DataSource, "d210", "{0:#,###.####}");
            this.d_220.DataBindings.Add("Text", base.DataSource, "d220", "{0:#,###.####}");
            this.d_230.DataBindings.Add("Text", base.DataSource, "d230", "{0:#,###.####}");
            this.d_240.DataBindings.Add("Text", base.DataSource, "d240", "{0:#,###.####}");
            this.d_250.DataBindings.Add("Text", base.DataSource, "d250", "{0:#,###.####}");
            this.d_260.DataBindings.Add("Text", base.DataSource, "d260", "{0:#,###.####}");
            this.d_sum_qty.DataBindings.Add("Text", base.DataSource, "dSum", "{0:#,###.####}");
            this.d_buyprice.DataBindings.Add("Text", base.DataSource, "price", "{0:#,###.#### }");
            this.d_sup_amt.DataBindings.Add("Text", base.DataSource, "supamt", "{0:#,###.#### } ");
        }

        /// <summary>
        /// Prints the totals from the fields SetSummary filled in. It uses "#,##0.####", so a zero
        /// total shows as 0, unlike the blank zeros in the detail band.
        /// </summary>
        private void SetPageFooter()
        {
            this.d_free_total.Text = string.Format("{0:#,##0.####}", this.m_d_free_Total);
            this.d_100_total.Text = string.Format("{0:#,##0.####}", this.m_d_100_Total);
            this.d_110_total.Text = string.Format("{0:#,##0.####}", this.m_d_110_Total);
            this.d_120_total.Text = string.Format("{0:#,##0.####}", this.m_d_120_Total);
            this.d_130_total.Text = string.Format("{0:#,##0.####}", this.m_d_130_Total);
            this.d_140_total.Text = string.Format("{0:#,##0.####}", this.m_d_140_Total);
            this.d_150_total.Text = string.Format("{0:#,##0.####}", this.m_d_150_Total);
            this.d_160_total.Text = string.Format("{0:#,##0.####}", this.m_d_160_Total);
            this.d_170_total.Text = string.Format("{0:#,##0.####}", this.m_d_170_Total);
            this.d_180_total.Text = string.Format("{0:#,##0.####}", this.m_d_180_Total);
            this.d_190_total.Text = string.Format("{0:#,##0.####}", this.m_d_190_Total);
            this.d_200_total.Text = string.Format("{0:#,##0.####}", this.m_d_200_Total);
            this.d_210_total.Text = string.Format("{0:#,##0.####}", this.m_d_210_Total);
            this.d_220_total.Text = string.Format("{0:#,##0.####}", this.m_d_220_Total);
            this.d_230_total.Text = string.Format("{0:#,##0.####}", this.m_d_230_Total);
            this.d_240_total.Text = string.Format("{0:#,##0.####}", this.m_d_240_Total);
            this.d_250_total.Text = string.Format("{0:#,##0.####}", this.m_d_250_Total);
            this.d_260_total.Text = string.Format("{0:#,##0.####}", this.m_d_260_Total);
            // Adds only the five stored row sums, which is why the grand quantity covers at most
            // the first five rows.
            this.d_qty_total.Text = string.Format("{0:#,##0.####}", (((this.m_d1_Qty_Sum + this.m_d2_Qty_Sum) + this.m_d3_Qty_Sum) + this.m_d4_Qty_Sum) + this.m_d5_Qty_Sum);
            this.d_sup_amt_total.Text = string.Format("{0:#,##0.#### } ", (((this.m_d1Sup_Amt_Sum + this.m_d2Sup_Amt_Sum) + this.m_d3Sup_Amt_Sum) + this.m_d4Sup_Amt_Sum) + this.m_d5Sup_Amt_Sum);
            // VAT is read back from the formatted supply-total text. double.Parse's default style
            // accepts the group separators and the trailing space, under the same current culture
            // that did the formatting. For example, supply 12,345.6 gives VAT 1,234.56.
            this.d_vat_total.Text = string.Format("{0:#,##0.#### } ", double.Parse(this.d_sup_amt_total.Text) * 0.1);
            // Only the grand total is rounded, and Math.Round's default rounds a midpoint to the
            // nearest even number. Continuing the example, 12,345.6 plus 1,234.56 is 13,580.16,
            // which prints as 13,580.
            this.d_price_total.Text = string.Format("{0:#,##0.#### } ", Math.Round(double.Parse(this.d_sup_amt_total.Text) + double.Parse(this.d_vat_total.Text)));
        }
    }
}
