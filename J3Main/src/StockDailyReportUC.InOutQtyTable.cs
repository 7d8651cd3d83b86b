/*
 * Runs one query that totals the stock received and issued over the selected dates per product,
 * storehouse and office, plus the box, bowl and piece counts where source rows carry them. Each
 * movement source is a UNION ALL branch that emits the same column list, with zeros in the columns
 * it does not feed. The outer query sums these per key and rounds the totals. Set products are
 * left out of the direct branches and counted through their component rows, and some production
 * branches are added only under certain configuration flags. Filters come from the form controls,
 * the caller's sWHERE and an optional join text, sAddTable.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Data;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using System.Windows.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics.Eventing.Reader;
using Environment = System.Environment;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class StockDailyReportUC : MdiChildCommon
    {
        /// <summary>
        /// The returned table has one row per pcode, scode and ocode, plus rcode and rccode under
        /// WMS. Its columns are in_box, in_bowl, in_piece, in_qty, out_box, out_bowl, out_piece and
        /// out_qty. sWHERE is appended only in branches whose grouping it completes, because " ,
        /// ocode" is added right after it. sAddTable is a String.Format template whose {0} becomes
        /// the storehouse column of each branch. When it is non-empty, it must join a table aliased
        /// pd that has an ocode column.
        /// </summary>
        private DataTable GetInOutQtySQL_Datatable(string sWHERE, string sAddTable)
        {
            string sSQL = String.Empty;

            // The shared field is cleared at the start of every call. The table built here is
            // returned rather than stored in this field.
            GetInOutQtySQL_Dt = null;

            #region 세부 항목 보기 쿼리 생성

            // The FROM lists are built as nested, parenthesised joins. Every join after the
            // innermost group closes with its own ")", so one "(" is prepended per such join.
            // sAddTable contributes one per occurrence of the text JOIN, counted
            // case-insensitively, and each of its joins must end with ")". The category join and
            // the office-director join add one each. Example: sAddTable with one JOIN, a category
            // selected with no product text, and the director flag on give "(((".
            int iJoinCnt = Regex.Matches(sAddTable, "JOIN", RegexOptions.IgnoreCase).Count;
            string sJoinS = new string('(', iJoinCnt);
            if (fbProduct.Text == String.Empty && cmbProductCategory.SelectedIndex > 0)
                sJoinS += "(";
            if (GVar.ConfigDB.AddonOfficesDirector) sJoinS += "(";

            // Backslashes are doubled first and then single quotes are doubled, so the name can
            // sit inside a quoted LIKE pattern. For example, O'Ne\il becomes O''Ne\\il. A null
            // text becomes an empty string rather than throwing.
            string sProductName = (fbProduct.Text ?? String.Empty).Replace("\\", "\\\\").Replace("'", "''");

            // Each summed column is rounded to six decimal places. For example, fractional piece
            // sums that add up to 0.30000000000000004 come out as 0.3. The rack codes are cast to
            // CHAR, so they come back as text.
            sSQL += " SELECT b.pcode, b.scode";
            sSQL += " , b.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", CAST(b.rcode AS CHAR) AS rcode";
                sSQL += ", CAST(b.rccode AS CHAR) AS rccode";
            }
            sSQL += ", ROUND(SUM(b.in_box), 6) AS in_box, ROUND(SUM(b.in_bowl), 6) AS in_bowl, ROUND(SUM(b.in_piece), 6) AS in_piece, ROUND(SUM(b.in_qty), 6) AS in_qty, ROUND(SUM(b.out_box), 6) AS out_box, ROUND(SUM(b.out_bowl), 6) AS out_bowl, ROUND(SUM(b.out_piece), 6) AS out_piece, ROUND(SUM(b.out_qty), 6) AS out_qty FROM ( ";

            // Purchase lines feed the incoming box, bowl, piece and total columns from the line's
            // own counts, and all outgoing columns are 0.0. The condition p.set_yn = 0 keeps set
            // products out, because their components are counted in the next branch.
            sSQL += " SELECT s.pcode, s.scode";
            sSQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", s.rcode";
                sSQL += ", s.rccode";
            }
            // sJoinS is placed before the innermost group. The group's own two joins, buy_d and
            // product_m, close the two parentheses opened here.
            sSQL += ", SUM(s.box_qty) AS in_box, SUM(s.bowl_qty) AS in_bowl, SUM(s.pce_qty) AS in_piece, SUM(s.qty) AS in_qty, 0.0 AS out_box, 0.0 AS out_bowl, 0.0 AS out_piece, 0.0 AS out_qty FROM " + sJoinS + "((buy_m AS m ";
            sSQL += " INNER JOIN buy_d AS s ON (m.midx = s.midx)) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            // With the director add-on, only documents of offices listed as sub_ocode under the
            // logged-in user's office are kept. The trailing ")" matches one of the parentheses
            // counted into sJoinS.
            if (GVar.ConfigDB.AddonOfficesDirector)
                    sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            // The template is formatted with this branch's storehouse column name. Other branches
            // pass scode_i or scode_o, so the same template adapts to each source table.
            sSQL += string.Format(sAddTable, "scode");
            // The yyyy-MM-dd specifier takes effect only if Text1 and Text2 are date values.
            // Strings are inserted unchanged, and both ends are inclusive.
            sSQL += String.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);


            // When sAddTable is present, it is also tied to the document's office (m.ocode =
            // pd.ocode), but only when an office filter is set. With no office code, the pd join
            // is not restricted by office. ResultMutiCode supplies its own operator, as with the
            // product filter below.
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSQL += string.Format(" AND m.ocode = {0}", fbOffices.Code);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND m.ocode = pd.ocode");
                }
                else
                {
                    sSQL += string.Format(" AND m.ocode {0}", fbOffices.ResultMutiCode);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND m.ocode = pd.ocode");
                }
            }
            // sWHERE must end in a GROUP BY list, because " , m.ocode" is appended directly after
            // it to add the office to the grouping. Without that list the text would not parse,
            // and without ocode the select column m.ocode would not be grouped.
            sSQL += sWHERE;
            sSQL += " , m.ocode";
            sSQL += " UNION ALL";

            // Set purchases are broken into components. buy_d_set rows match the purchase line on
            // midx and seq, and ds.pcode is the component. Only in_qty is filled, so components
            // add nothing to the box, bowl and piece totals.
            sSQL += " SELECT ds.pcode, s.scode";
            sSQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", s.rcode";
                sSQL += ", s.rccode";
            }

            //매입
            sSQL += ", 0.0 AS in_box, 0.0 AS in_bowl, 0.0 AS in_piece, SUM(ds.qty) AS in_qty, 0.0 AS out_box, 0.0 AS out_bowl, 0.0 AS out_piece, 0.0 AS out_qty ";
            // Four parentheses open for the four joins closed inside this group: buy_d, buy_d_set,
            // product_m and customers.
            sSQL += " FROM " + sJoinS + "((((buy_m AS m";
            sSQL += " INNER JOIN buy_d AS s on (m.midx = s.midx))";
            sSQL += " INNER JOIN buy_d_set as ds on (s.midx = ds.midx AND s.seq = ds.seq))";
            sSQL += " INNER JOIN product_m as p on (ds.pcode = p.code))";
            // Because this is an inner join, purchases whose ccode has no row in customers are
            // dropped from this branch.
            sSQL += " INNER JOIN customers as c on (m.ccode = c.code))";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
                sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";

            sSQL += string.Format(sAddTable, "scode");
            sSQL += String.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSQL += string.Format(" AND m.ocode = {0}", fbOffices.Code);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND m.ocode = pd.ocode");
                }
                else
                {
                    sSQL += string.Format(" AND m.ocode {0}", fbOffices.ResultMutiCode);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND m.ocode = pd.ocode");
                }
            }

            // This branch does not use sWHERE, so it repeats the storehouse and rack filters
            // itself. The helper receives false as an extra argument here, unlike the one-argument
            // call in the companion SQL builder.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
                {
                    sSQL += " AND s.scode " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);
                }
            }
            else
            {
                if (cmbStoreHouses.SelectedIndex > 0)
                    sSQL += " AND s.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }

            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0)
                    sSQL += " AND s.rcode = " + cmbRack.SelectedValue.ToString();
                if (cmbRackCase.SelectedIndex > 0)
                    sSQL += " AND s.rccode = " + cmbRackCase.SelectedValue.ToString();
            }
            
            // A multi-product selection wins and supplies its own operator. Otherwise a positive
            // product code matches the component exactly. Otherwise a name text keeps components
            // whose code is a child_pcode in product_set with a matching name, so the name test
            // applies to the component, not to the set.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    sSQL += " AND ds.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                {
                    sSQL += " AND ds.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductName;
                    sSQL += "%')";
                }
            }
            else
            {
                sSQL += string.Format(" AND ds.pcode  {0}", fbProduct.ResultMutiCode);
            }

            if (cmbMaker.Text != String.Empty && cmbMaker.SelectedIndex > 0)
                sSQL += " AND p.maker_code = " + cmbMaker.SelectedValue;

            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                    sSQL += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
            }


            // The grouping is by the component code, so several sets that share a component merge
            // into one row per storehouse and office.
            sSQL += " GROUP BY ds.pcode, s.scode ";
            sSQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", s.rcode ";
                sSQL += ", s.rccode ";
            }
            sSQL += " UNION ALL";
            // Transfers in credit the destination side: scode_i and ocode_i are renamed to scode
            // and ocode, and qty_box, qty_bowl and qty_ea feed the incoming box, bowl and piece
            // columns.
            sSQL += " SELECT s.pcode, s.scode_i AS scode";
            sSQL += " , s.ocode_i AS ocode ";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", s.rcode_i AS rcode";
                sSQL += ", s.rccode_i AS rccode";
            }
            sSQL += ", SUM(s.qty_box) AS in_box, SUM(s.qty_bowl) AS in_bowl, SUM(s.qty_ea) AS in_piece, SUM(s.qty) AS in_qty, 0.0 AS out_box, 0.0 AS out_bowl, 0.0 AS out_piece, 0.0 AS out_qty FROM " + sJoinS + "(stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
                sSQL += " INNER JOIN office_x_office as ox ON (s.ocode_i = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            sSQL += string.Format(sAddTable, "scode_i");
            sSQL += String.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSQL += string.Format(" AND s.ocode_i = {0}", fbOffices.Code);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND s.ocode_i = pd.ocode");
                }
                else
                {
                    sSQL += string.Format(" AND s.ocode_i {0}", fbOffices.ResultMutiCode);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND s.ocode_i = pd.ocode");
                }
            }

            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
                {
                    sSQL += " AND s.scode_i " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);
                }
            }
            else
            {
                if (cmbStoreHouses.SelectedIndex > 0)
                    sSQL += " AND s.scode_i = " + cmbStoreHouses.SelectedValue.ToString();
            }
            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0)
                    sSQL += " AND s.rcode_i = " + cmbRack.SelectedValue.ToString();
                if (cmbRackCase.SelectedIndex > 0)
                    sSQL += " AND s.rccode_i = " + cmbRackCase.SelectedValue.ToString();
            }

            // Stock-managed products are required only when no product code is given and
            // chkViewNoPD is off. A chosen product code shows that product even if it is not
            // stock-managed.
            if (fbProduct.Code == string.Empty && !chkViewNoPD)
            {
                sSQL += " AND p.stock_mng_yn = true";
            }
            // The colour is packed the same way as in the companion builder. On a little-endian
            // machine A is the lowest byte, and a colour whose four channels are all 0 adds no
            // filter.
            if (BitConverter.ToInt32(new byte[] { this.pceColer_code.Color.A, this.pceColer_code.Color.R, this.pceColer_code.Color.G, this.pceColer_code.Color.B }, 0) != 0)
            {
                sSQL += " AND p.color_code = " + BitConverter.ToInt32(new byte[] { this.pceColer_code.Color.A, this.pceColer_code.Color.R, this.pceColer_code.Color.G, this.pceColer_code.Color.B }, 0).ToString();
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    sSQL += " AND s.pcode = " + fbProduct.Code;
                else
                {
                    if (fbProduct.Text != string.Empty)
                        sSQL += " AND p.name LIKE '%" + sProductName + "%'";
                    // The category filter is added only in the case where the pc join was added
                    // above. The two conditions must stay identical, or the alias pc will be
                    // missing.
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                        sSQL += " AND pc.code2 LIKE '%" + cmbProductCategory.SelectedValue + "%'";
                }
            }
            else
            {
                sSQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
            }

            if (cmbMaker.Text != String.Empty && cmbMaker.SelectedIndex > 0)
                sSQL += " AND p.maker_code = " + cmbMaker.SelectedValue;

            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                    sSQL += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
            }

            sSQL += " GROUP BY s.pcode, s.scode_i ";
            sSQL += " , s.ocode_i";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", s.rcode_i";
                sSQL += ", s.rccode_i";
            }


            sSQL += " UNION ALL";
            sSQL += " SELECT s.pcode, s.scode";
            sSQL += " , s.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", s.rcode";
                sSQL += ", s.rccode";
            }

            // Only positive adjustments (qty > 0) count as incoming here, and only the total
            // column is filled. The negative ones are handled further down.
            sSQL += ", 0.0 AS in_box, 0.0 AS in_bowl, 0.0 AS in_piece, SUM(s.qty) AS in_qty, 0.0 AS out_box, 0.0 AS out_bowl, 0.0 AS out_piece, 0.0 AS out_qty FROM " + sJoinS + "(stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
                sSQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";

            sSQL += string.Format(sAddTable, "scode");
            sSQL += String.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            sSQL += " AND s.qty > 0 ";
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSQL += string.Format(" AND s.ocode = {0}", fbOffices.Code);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND s.ocode = pd.ocode");
                }
                else
                {
                    sSQL += string.Format(" AND s.ocode {0}", fbOffices.ResultMutiCode);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND s.ocode = pd.ocode");
                }
            }

            sSQL += sWHERE;
            sSQL += " , s.ocode";

            // Production rows enter only with one of these two add-ons. The make branches list
            // their columns in the same order as the rest, pcode, scode, ocode, racks and then the
            // eight quantities, but they spell them out by hand, so any column change must be made
            // here too.
            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                sSQL += " UNION ALL";
                sSQL += " SELECT";
                sSQL += " s.pcode, s.scode, ";
                sSQL += " s.ocode, ";

                if (GVar.ConfigDB.AddonWms)
                {
                    sSQL += "s.rcode, ";
                    sSQL += "s.rccode, ";
                }
                sSQL += " 0.0 AS in_box, 0.0 AS in_bowl, 0.0 AS in_piece, SUM(s.qty) AS in_qty,"; 
                sSQL += " 0.0 AS out_box, 0.0 AS out_bowl, 0.0 AS out_piece, 0.0 AS out_qty"; 
                // In this mode, makelist_d lines are counted as incoming stock. In the other mode,
                // the makelist_m header product is counted as incoming. The outgoing side below
                // mirrors this.
                sSQL += " FROM " + sJoinS + "((makelist_m AS m"; 
                sSQL += " INNER JOIN makelist_d AS s on (m.midx = s.midx))"; 
                sSQL += " INNER JOIN product_m AS p on (s.pcode = p.code))";
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sSQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";

                sSQL += string.Format(sAddTable, "scode");
                sSQL += String.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                // Only documents of this mode are kept. The other mode is picked up by the next
                // branch, so each document feeds exactly one incoming branch.
                sSQL += " AND m.makemode = " + (int)BomMode.YEO;
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        sSQL += " AND s.pcode = " + fbProduct.Code;
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sSQL += " AND s.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductName;
                            sSQL += "%')";
                        }
                        if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            sSQL += " AND pc.code2 LIKE '%" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
                else
                {
                    sSQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                }

                if (cmbMaker.Text != String.Empty && cmbMaker.SelectedIndex > 0)
                    sSQL += " AND p.maker_code = " + cmbMaker.SelectedValue;
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                        sSQL += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
                }
                sSQL += " GROUP BY s.pcode, s.scode ";
                sSQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    sSQL += ", s.rcode ";
                    sSQL += ", s.rccode ";
                }

                sSQL += " UNION ALL";//만들기입력(제조계획)
                sSQL += " SELECT";
                sSQL += " s.pcode, s.scode, ";
                sSQL += " s.ocode,";
                if (GVar.ConfigDB.AddonWms)
                {
                    sSQL += " s.rcode, ";
                    sSQL += " s.rccode, ";
                }

                // The header's good output is counted, so defective units are subtracted. For
                // example, qty 100 with badqty 4 adds 96 to in_qty.
                sSQL += " 0.0 AS in_box, 0.0 AS in_bowl, 0.0 AS in_piece, SUM(s.qty - s.badqty) AS in_qty,"; 
                sSQL += " 0.0 AS out_box, 0.0 AS out_bowl, 0.0 AS out_piece, 0.0 AS out_qty"; 
                sSQL += " FROM " + sJoinS + "(makelist_m AS s";
                sSQL += " INNER JOIN product_m AS p on (s.pcode = p.code))";
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

                if (GVar.ConfigDB.AddonOfficesDirector)
                    sSQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";

                sSQL += string.Format(sAddTable, "scode");
                sSQL += String.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                sSQL += " AND s.makemode = " + (int)BomMode.JEONG;
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        sSQL += " AND s.pcode = " + fbProduct.Code;
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sSQL += " AND s.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductName;
                            sSQL += "%')";
                        }
                        if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            sSQL += " AND pc.code2 LIKE '%" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
                else
                {
                    sSQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                }

                if (cmbMaker.Text != String.Empty && cmbMaker.SelectedIndex > 0)
                    sSQL += " AND p.maker_code = " + cmbMaker.SelectedValue;
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                        sSQL += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
                }
                sSQL += " GROUP BY s.pcode, s.scode ";
                sSQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    sSQL += ", s.rcode ";
                    sSQL += ", s.rccode ";
                }
            }

            // Sales feed the outgoing box, bowl, piece and total columns from the sale line, and
            // in_qty is 0. set_yn = 0 keeps set products out, because their components come
            // through sale_d_set further down.
            sSQL += " UNION ALL";//매출
            sSQL += " SELECT s.pcode, s.scode";
            sSQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", s.rcode";
                sSQL += ", s.rccode";
            }
            sSQL += ", 0.0 AS in_box, 0.0 AS in_bowl, 0.0 AS in_piece, 0 AS in_qty, SUM(s.box_qty) AS out_box, SUM(s.bowl_qty) AS out_bowl, SUM(s.pce_qty) AS out_piece, SUM(s.qty) AS out_qty FROM " + sJoinS + "((sale_m AS m ";
            sSQL += " INNER JOIN sale_d AS s ON (m.midx = s.midx)) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
                sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            sSQL += string.Format(sAddTable, "scode");
            sSQL += String.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSQL += string.Format(" AND m.ocode = {0}", fbOffices.Code);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND m.ocode = pd.ocode");
                }
                else
                {
                    sSQL += string.Format(" AND m.ocode {0}", fbOffices.ResultMutiCode);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND m.ocode = pd.ocode");
                }
            }
            sSQL += " AND s.slip_type <> " + (int)comSaleClass.Acc; //계정별매출은 재고 통계에서 제외
            sSQL += sWHERE;
            sSQL += " , m.ocode";

            // 출고이동
            sSQL += " UNION ALL";
            // Transfers out debit the source side: scode_o, ocode_o and the _o rack columns are
            // renamed so the union lines up with the incoming branches.
            sSQL += " SELECT s.pcode, s.scode_o AS scode";
            sSQL += " , s.ocode_o AS ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", s.rcode_o AS rcode";
                sSQL += ", s.rccode_o AS rccode";
            }
            sSQL += ", 0.0 AS in_box, 0.0 AS in_bowl, 0.0 AS in_piece, 0 AS in_qty, SUM(s.qty_box) AS out_box, SUM(s.qty_bowl) AS out_bowl, SUM(s.qty_ea) AS out_piece, SUM(s.qty) AS out_qty FROM " + sJoinS + "(stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
                sSQL += " INNER JOIN office_x_office as ox ON (s.ocode_o = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";

            sSQL += string.Format(sAddTable, "scode_o");
            sSQL += String.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSQL += string.Format(" AND s.ocode_o = {0}", fbOffices.Code);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND s.ocode_o = pd.ocode");
                }
                else
                {
                    sSQL += string.Format(" AND s.ocode_o {0}", fbOffices.ResultMutiCode);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND s.ocode_o = pd.ocode");
                }
            }

            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
                {
                    sSQL += " AND s.scode_o " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);
                }
            }
            else
            {
                if (cmbStoreHouses.SelectedIndex > 0)
                    sSQL += " AND s.scode_o = " + cmbStoreHouses.SelectedValue.ToString();
            }

            if (GVar.ConfigDB.AddonWms)
            {
                if (cmbRack.SelectedIndex > 0)
                    sSQL += " AND s.rcode_o = " + cmbRack.SelectedValue.ToString();
                if (cmbRackCase.SelectedIndex > 0)
                    sSQL += " AND s.rccode_o = " + cmbRackCase.SelectedValue.ToString();
            }
            

            if (fbProduct.Code == string.Empty && !chkViewNoPD)
            {
                sSQL += " AND p.stock_mng_yn = true";
            }
            if (BitConverter.ToInt32(new byte[] { this.pceColer_code.Color.A, this.pceColer_code.Color.R, this.pceColer_code.Color.G, this.pceColer_code.Color.B }, 0) != 0)
            {
                sSQL += " AND p.color_code = " + BitConverter.ToInt32(new byte[] { this.pceColer_code.Color.A, this.pceColer_code.Color.R, this.pceColer_code.Color.G, this.pceColer_code.Color.B }, 0).ToString();
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    sSQL += " AND s.pcode = " + fbProduct.Code;
                else
                {
                    if (fbProduct.Text != string.Empty)
                        sSQL += " AND p.name LIKE '%" + sProductName + "%'";
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                        sSQL += " AND pc.code2 LIKE '%" + cmbProductCategory.SelectedValue + "%'";
                }
            }
            else
            {
                sSQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
            }

            if (cmbMaker.Text != String.Empty && cmbMaker.SelectedIndex > 0)
                sSQL += " AND p.maker_code = " + cmbMaker.SelectedValue;

            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                    sSQL += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
            }

            sSQL += " GROUP BY s.pcode, s.scode_o ";
            sSQL += " , s.ocode_o";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", s.rcode_o ";
                sSQL += ", s.rccode_o ";
            }
            sSQL += " UNION ALL"; //재고조정
            sSQL += " SELECT s.pcode, s.scode";
            sSQL += " , s.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", s.rcode";
                sSQL += ", s.rccode";
            }
            // Negative adjustments are flipped to positive outgoing totals. For example, -3 and -2
            // sum to -5, and multiplying by -1 reports 5 in out_qty. The box, bowl and piece
            // columns stay 0.0.
            sSQL += " , 0.0 AS in_box, 0.0 AS in_bowl, 0.0 AS in_piece, 0.0 AS in_qty, 0.0 AS out_box, 0.0 AS out_bowl, 0.0 AS out_piece, SUM(s.qty)*-1 AS out_qty FROM " + sJoinS + "(stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
                sSQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";

            sSQL += string.Format(sAddTable, "scode");
            sSQL += String.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            sSQL += " AND s.qty < 0 ";
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSQL += string.Format(" AND s.ocode = {0}", fbOffices.Code);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND s.ocode = pd.ocode");
                }
                else
                {
                    sSQL += string.Format(" AND s.ocode {0}", fbOffices.ResultMutiCode);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND s.ocode = pd.ocode");
                }
            }
            sSQL += sWHERE;
            sSQL += " , s.ocode";

            // Set sales are broken into components through sale_d_set, matched to the sale line on
            // midx and seq. The storehouse, office and racks come from the sale line d and the
            // head m, and the component quantity fills out_qty.
            sSQL += " UNION ALL";
            sSQL += " SELECT t.pcode, d.scode AS scode";
            sSQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += " , d.rcode AS rcode";
                sSQL += " , d.rccode AS rccode";
            }
            sSQL += ", 0.0 AS in_box, 0.0 AS in_bowl, 0.0 AS in_piece, 0 AS in_qty, 0.0 AS out_box, 0.0 AS out_bowl, 0.0 AS out_piece, SUM(t.qty) AS out_qty ";
            sSQL += " FROM " + sJoinS + "(((sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON (m.midx = d.midx))";
            sSQL += " INNER JOIN sale_d_set AS t ON ( d.midx = t.midx AND d.seq = t.seq))";
            sSQL += " INNER JOIN product_m AS p ON ( t.pcode = p.code)) ";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
                sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";

            // The template is written against alias s, but this branch's sale line is aliased d.
            // Every s.scode is therefore rewritten to d.scode after formatting.
            sSQL += string.Format(sAddTable, "scode").Replace("s.scode", "d.scode");
            sSQL += String.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    sSQL += string.Format(" AND m.ocode = {0}", fbOffices.Code);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND m.ocode = pd.ocode");
                }
                else
                {
                    sSQL += string.Format(" AND m.ocode {0}", fbOffices.ResultMutiCode);
                    if (!String.IsNullOrEmpty(sAddTable))
                        sSQL += string.Format(" AND m.ocode = pd.ocode");
                }
            }

            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
                {
                    sSQL += " AND d.scode " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);
                }
            }
            else
            {
                if (cmbStoreHouses.SelectedIndex > 0)
                    sSQL += " AND d.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }

            if (GVar.ConfigDB.AddonWms)
            { 
                if (cmbRack.SelectedIndex > 0)
                    sSQL += " AND d.rcode = " + cmbRack.SelectedValue.ToString();
                if (cmbRackCase.SelectedIndex > 0)
                    sSQL += " AND d.rccode = " + cmbRackCase.SelectedValue.ToString();
            }
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    sSQL += " AND t.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                {
                    // The IN subquery is left open so that the stock-managed and colour tests can
                    // be applied to the component, pm, inside it. It is closed by the single ")"
                    // appended afterwards. In this branch those two tests apply only when a name
                    // text is given.
                    sSQL += " AND t.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductName;
                    sSQL += "%'";
                    if (fbProduct.Code == string.Empty && !chkViewNoPD)
                    {
                        sSQL += " AND pm.stock_mng_yn = true";
                    }
                    if (BitConverter.ToInt32(new byte[] { this.pceColer_code.Color.A, this.pceColer_code.Color.R, this.pceColer_code.Color.G, this.pceColer_code.Color.B }, 0) != 0)
                    {
                        sSQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[] { this.pceColer_code.Color.A, this.pceColer_code.Color.R, this.pceColer_code.Color.G, this.pceColer_code.Color.B }, 0).ToString();
                    }
                    sSQL += ")";
                }
            }
            else
            {
                sSQL += string.Format(" AND t.pcode  {0}", fbProduct.ResultMutiCode);
            }

            if (cmbMaker.Text != String.Empty && cmbMaker.SelectedIndex > 0)
                sSQL += " AND p.maker_code = " + cmbMaker.SelectedValue;
            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                    sSQL += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
            }
            sSQL += " AND d.slip_type <> " + (int)comSaleClass.Acc; //계정별매출은 재고 통계에서 제외
            sSQL += " GROUP BY t.pcode, d.scode ";
            sSQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", d.rcode ";
                sSQL += ", d.rccode ";
            }

            // This branch reads sale_ord_m with makeord_belnenor_w and counts the quantity as
            // outgoing. It is built without the sJoinS prefix, so its optional category and
            // director joins carry no closing parenthesis.
            if (GVar.ConfigDB.AddonBelnenor)
            {
                sSQL += " UNION ALL";
                sSQL += " SELECT";
                sSQL += " s.pcode, s.scode, ";
                sSQL += "  s.ocode, ";

                if (GVar.ConfigDB.AddonWms)
                {
                    // Under WMS the rack columns are emitted as literal 0, because these rows
                    // carry no rack. This keeps the union's column count and order intact.
                    sSQL += " 0 AS rcode,";
                    sSQL += " 0 AS rccode,";
                }
                sSQL += " 0.0 AS in_box, 0.0 AS in_bowl, 0.0 AS in_piece, 0 AS in_qty,";
                sSQL += " 0.0 AS out_box, 0.0 AS out_bowl, 0.0 AS out_piece, SUM(s.qty) AS out_qty"; 
                sSQL += " FROM ((sale_ord_m AS m";
                sSQL += " INNER JOIN makeord_belnenor_w AS s on (m.midx = s.midx))";
                sSQL += " INNER JOIN product_m AS p on (s.pcode = p.code))";
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sSQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                sSQL += string.Format(sAddTable, "scode");
                sSQL += String.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        sSQL += " AND s.pcode = " + fbProduct.Code;
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sSQL += " AND s.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductName;
                            sSQL += "%')";
                        }
                        if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            sSQL += " AND pc.code2 LIKE '%" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
                else
                {
                    sSQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                }

                if (cmbMaker.Text != String.Empty && cmbMaker.SelectedIndex > 0)
                    sSQL += " AND p.maker_code = " + cmbMaker.SelectedValue;
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                        sSQL += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
                }
                sSQL += " GROUP BY s.pcode, s.scode ";
                sSQL += " , s.ocode";
            }

            // This mirrors the incoming make branches. In the mode whose detail lines came in, the
            // header product now goes out at good output (qty - badqty). In the mode whose header
            // came in, the detail lines go out.
            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                sSQL += " UNION ALL";//만들기입력(실제생산)
                sSQL += " SELECT";
                sSQL += " s.pcode, s.scode,";
                sSQL += " s.ocode,";

                if (GVar.ConfigDB.AddonWms)
                {
                    sSQL += " s.rcode,";
                    sSQL += " s.rccode,";
                }
                sSQL += " 0.0 AS in_box, 0.0 AS in_bowl, 0.0 AS in_piece, 0 AS in_qty,";
                // As on the incoming side, defective units are excluded. A header with qty 50 and
                // badqty 5 adds 45 to out_qty.
                sSQL += " 0.0 AS out_box, 0.0 AS out_bowl, 0.0 AS out_piece, SUM(s.qty - s.badqty) AS out_qty"; 
                sSQL += " FROM " + sJoinS + "(makelist_m AS s";
                sSQL += " INNER JOIN product_m AS p on (s.pcode = p.code))";
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sSQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";

                sSQL += string.Format(sAddTable, "scode");
                sSQL += String.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                sSQL += " AND s.makemode = " + (int)BomMode.YEO;
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        sSQL += " AND s.pcode = " + fbProduct.Code;
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sSQL += " AND s.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductName;
                            sSQL += "%')";
                        }
                        if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            sSQL += " AND pc.code2 LIKE '%" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
                else
                {
                    sSQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                }

                if (cmbMaker.Text != String.Empty && cmbMaker.SelectedIndex > 0)
                    sSQL += " AND p.maker_code = " + cmbMaker.SelectedValue;
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                        sSQL += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
                }
                sSQL += " GROUP BY s.pcode, s.scode ";
                sSQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    sSQL += ", s.rcode ";
                    sSQL += ", s.rccode ";
                }

                sSQL += " UNION ALL";//만들기출고(제지출고)
                sSQL += " SELECT";
                sSQL += " s.pcode, s.scode, ";
                sSQL += "  s.ocode, ";

                if (GVar.ConfigDB.AddonWms)
                {
                    sSQL += " s.rcode,";
                    sSQL += " s.rccode,";
                }

                sSQL += " 0.0 AS in_box, 0.0 AS in_bowl, 0.0 AS in_piece, 0 AS in_qty,";
                sSQL += " 0.0 AS out_box, 0.0 AS out_bowl, 0.0 AS out_piece, SUM(s.qty) AS out_qty";
                // The detail lines of this mode's documents are issued at their full qty, with no
                // defect deduction.
                sSQL += " FROM " + sJoinS + "((makelist_m AS m";
                sSQL += " INNER JOIN makelist_d AS s on (m.midx = s.midx))";
                sSQL += " INNER JOIN product_m AS p on (s.pcode = p.code))";
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    sSQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";

                sSQL += string.Format(sAddTable, "scode");
                sSQL += String.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                sSQL += " AND m.makemode = " + (int)BomMode.JEONG;
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        sSQL += " AND s.pcode = " + fbProduct.Code;
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            sSQL += " AND s.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductName;
                            sSQL += "%')";
                        }
                        if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            sSQL += " AND pc.code2 LIKE '%" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
                else
                {
                    sSQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                }

                if (cmbMaker.Text != String.Empty && cmbMaker.SelectedIndex > 0)
                    sSQL += " AND p.maker_code = " + cmbMaker.SelectedValue;
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                        sSQL += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
                }
                sSQL += " GROUP BY s.pcode, s.scode ";
                sSQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    sSQL += ", s.rcode ";
                    sSQL += ", s.rccode ";
                }
            }

            // Rows from every branch are summed per product, storehouse and office, plus racks
            // under WMS. For example, purchases 10, set-component purchases 2 and sales 4 at one
            // key give in_qty 12 and out_qty 4. The box, bowl and piece columns hold only what the
            // branches that fill them contributed.
            sSQL += " ) As b GROUP BY b.pcode, b.scode ";
            sSQL += " , b.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSQL += ", b.rcode ";
                sSQL += ", b.rccode ";
            }

            #endregion

            // The query runs once and its table is handed back to the caller, with one row per key
            // combination that had any movement in range.
            return GVar.Db.GetDataTable(sSQL, true, false);
        }
    }
}
