/*
 * Builds the stock-move list query from the search controls and the configuration addons, loads
 * the result into the shared field m_dtTable, enriches it and binds it to dataGrid1 with one blank
 * entry row at the end. RefreshSheet assembles the SQL by string concatenation, passing free-text
 * values through EscapeSqlLiteral. It then fills the serial, stock-number and UDI summary columns
 * from follow-up data, can insert grouped subtotal rows, and finally calls AddEmptyRow, which
 * rebinds the grid. The product and category event handlers set ItemsSource to null, so the grid
 * stays empty until the next refresh.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjLib;
using J3Main.Properties;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// StockMoveManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class StockMoveManageUC : MdiChildCommon
    {
        #region 2. MyFunction

        /// <summary>
        /// Prepares a value for embedding inside single quotes in the concatenated SQL by doubling
        /// backslashes and single quotes, so "O'Neil" becomes "O''Neil". A null input returns null
        /// through the ?. operator.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// With _nidx left at -1, the WHERE clause is built from the date range and every search
        /// filter. Any other value fetches only the stock_move row with that nidx and ignores all
        /// filters.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false, int _nidx = -1)
        {
            // The grid is unbound and its totals cleared first, so a query failure leaves an empty
            // grid and not stale rows.
            dataGrid1.ItemsSource = null;
            dataGrid1.TotalSummary.Clear();

            // Footer totals are registered only when the storehouse sort is off. With it on,
            // subtotal rows are inserted into the table further down, and the grid gets no footer
            // summaries.
            if (chkScodeSort.IsChecked == false)
            {
                if (GVar.IsBoxUse)
                {
                    dataGrid1.AddTotalSummary("qty_box", GVar.ConfigDB.OptQtyDecNum);
                    dataGrid1.AddTotalSummary("qty_ea", GVar.ConfigDB.OptQtyDecNum);
                }

                if (GVar.IsBowlUse) dataGrid1.AddTotalSummary("qty_bowl", GVar.ConfigDB.OptQtyDecNum);

                dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.AddTotalSummary("stockprice", GVar.ConfigDB.OptPriceDecNum);
                dataGrid1.AddTotalSummary("saleamount", GVar.ConfigDB.OptPriceDecNum);
            }

            Cursor = Cursors.Wait;

            string sQry = string.Empty;
            sQry += "SELECT s.dealdate, s.scode_o, ho.name AS sname_o, s.scode_i, hi.name AS sname_i";
            sQry += ", s.dealnum";
            sQry += ", p.code as pcode, p.code1 as pcode1, p.code2 as pcode2, p.pce_bcode1, p.name AS pname, p.norm, s.nidx, p.code2";
            sQry += ", s.qty_box, s.qty_bowl, s.qty_ea, s.qty, s.price, s.remarks";
            sQry += ", s.ocode_o, s.ocode_i, fo.comp_name AS oname_o, fi.comp_name AS oname_i";
            sQry += ", u.name AS uname, s.data_creator, s.data_updater, d.saleprice";
            sQry += ", p.packqty, p.bowlpackqty";
            // The amounts are computed per row in SQL: qty 3 with price 1000 gives stockprice
            // 3000, and qty 3 with saleprice 1500 gives saleamount 4500.
            sQry += " ,( s.qty * s.price) AS stockprice, (s.qty * d.saleprice) AS saleamount ";
            sQry += " , s.data_updated, s.data_created";
            sQry += ", p.color_code, p.color_name";

            if (GVar.ConfigDB.AddonJejoPro)
            {
                sQry += " , s.movetype";
            }

            if (GVar.ConfigDB.AddonSerialManager)
            {
                // An empty placeholder column, filled per row after the query from serial_m and
                // serial_d.
                sQry += ", '' AS serialno";
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sQry += " , p.cp2201_lot";
            }

            if (GVar.ConfigDB.AddonStockraising)
            {
                // An empty placeholder column, filled per row after the query from stock_raising_m
                // and stock_raising_d.
                sQry += ", '' AS stockno";
            }

            // Loaded rows get is_new 0, and the blank row added by AddEmptyRow gets 1, which tells
            // existing rows apart from the entry row.
            sQry += " , 0 AS is_new";

            if (GVar.ConfigDB.AddonWms)
            {
                sQry += " , s.rcode_o, s.rcode_i, ro.name as rname_o, ri.name as rname_i";
                sQry += " , s.rccode_o, s.rccode_i, rco.name as rcname_o, rci.name as rcname_i";
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // The udi_stock join can return several rows per move, so these aggregates depend
                // on the GROUP BY s.nidx added later under the same flag. udi_count is the highest
                // udi_seq minus one and feeds the "외 N 건" text built after loading.
                sQry += ", MAX(us.udi) AS udi, MAX(smu.udi_seq) - 1 AS udi_count";
            }

            if (GVar.ConfigDB.AddonExpriation)
            {
                sQry += ", p.expriation_yn, p.expriation_type, p.expriation_day";
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                sQry += " , p.mj_lot_yn";
            }

            if (chkJqtyView.IsChecked == true)
            {
                // These columns come from the two stock_current joins added below. Those are INNER
                // JOINs, so with this box checked, moves that have no stock_current row on either
                // side drop out of the result.
                sQry += ", sc1.qty AS jqty_o, sc2.qty AS jqty_i";
            }

            sQry += ", p.remarks as p_remarks";

            sQry += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                sQry += ", s.dcs_lot_no";
                sQry += ", s.ref_makemidx";
            }
            sQry += " FROM stock_move AS s";
            // The product_d join is left open here: one branch below adds an office condition, and
            // both branches must close the parenthesis.
            sQry += " INNER JOIN product_d AS d ON (s.pcode = d.pcode AND s.ocode_o = d.ocode AND d.pcode > 1 ";

            // The office restriction on d applies when the outgoing office combo is enabled with a
            // specific office chosen, or when it is disabled and the form setting is false. The
            // setting's default is false when it is absent.
            if (cmbOffice_out.IsEnabled == true && cmbOffice_out.SelectedIndex > 0
                || cmbOffice_out.IsEnabled == false && !bool.Parse(m_cfgForm.GetValue("재고이동_타사업장내역보기", false.ToString())))
            {
                sQry += " AND d.ocode = " + cmbOffice_out.SelectedValue?.ToString() + " )";
            }
            else { sQry += ")"; }
            
            // All of these are INNER JOINs, so a move whose product, storehouse, office, creator
            // or category row is missing is not listed.
            sQry += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.code > 1)";
            sQry += " INNER JOIN storehouses AS ho ON (s.scode_o = ho.code)";
            sQry += " INNER JOIN storehouses AS hi ON (s.scode_i = hi.code)";
            sQry += " INNER JOIN offices AS fo ON (s.ocode_o = fo.code)";
            sQry += " INNER JOIN offices AS fi ON (s.ocode_i = fi.code)";
            sQry += " INNER JOIN employees AS u ON (u.code = s.data_creator)";
            sQry += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";

            if (chkJqtyView.IsChecked == true)
            {
                sQry += " INNER JOIN stock_current AS sc1 ON (s.ocode_o = sc1.ocode AND s.scode_o = sc1.scode AND s.pcode = sc1.pcode)";
                sQry += " INNER JOIN stock_current AS sc2 ON (s.ocode_i = sc2.ocode AND s.scode_i = sc2.scode AND s.pcode = sc2.pcode)";
            }
            
            if (GVar.ConfigDB.AddonWms)
            {
                // The WMS rack and rack-case joins are also inner, so with the addon on, each move
                // needs valid rack codes on both sides to appear.
                sQry += " INNER JOIN wms_rack AS ro ON (s.rcode_o = ro.code)";
                sQry += " INNER JOIN wms_rack AS ri ON (s.rcode_i = ri.code)";
                sQry += " INNER JOIN wms_rack_case AS rco ON (s.rccode_o = rco.code)";
                sQry += " INNER JOIN wms_rack_case AS rci ON (s.rccode_i = rci.code)";
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // These are LEFT JOINs so that moves without UDI records stay in the list, with a
                // null udi.
                sQry += " LEFT JOIN udi_stock AS us ON (s.nidx = us.link_key_mast)";
                sQry += " LEFT JOIN stock_move_udi AS smu ON (smu.midx = s.nidx AND smu.pcode = s.pcode)";
            }

            if (_nidx != -1)
            {
                // The single-row form skips every filter below, including the date range and the
                // movetype condition.
                sQry += string.Format(" WHERE s.nidx = {0}", _nidx);
            }
            else
            {
                // The date condition is inclusive on both ends and uses the two values of the
                // date-range picker.
                sQry += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

                if (GVar.ConfigDB.AddonJejoPro)
                {
                    sQry += " AND s.movetype = 0";
                }

                // When the outgoing office combo is disabled and the incoming combo is on its
                // first entry, moves are limited to those where the login office is either sender
                // or receiver. Otherwise each combo adds a condition only when an entry past index
                // 0 is chosen.
                if (cmbOffice_out.IsEnabled == false && cmbOffice_in.SelectedIndex == 0)
                {
                    sQry += " AND ( ocode_o = " + GVar.LoginUser.OfficeCode.ToString() + " OR ocode_i = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                }
                else
                {
                    if (cmbOffice_out.SelectedIndex > 0)
                    {
                        sQry += " AND ocode_o = " + cmbOffice_out.SelectedValue?.ToString();
                    }

                    if (cmbOffice_in.SelectedIndex > 0)
                    {
                        sQry += " AND ocode_i = " + cmbOffice_in.SelectedValue?.ToString();
                    }
                }

                if (cmbStoreHouses_out.SelectedIndex > 0)
                {
                    sQry += " AND scode_o = " + cmbStoreHouses_out.SelectedValue?.ToString();
                }

                if (cmbStoreHouses_in.SelectedIndex > 0)
                {
                    sQry += " AND scode_i = " + cmbStoreHouses_in.SelectedValue?.ToString();
                }

                // The product filter takes one of three forms. A multi-code result is used first.
                // Failing that, a single product code is used. Failing that, a name and category
                // match is used.
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    // A non-empty Code goes through int.Parse, so it must be numeric. Code 0 or
                    // below falls through to the name and category filters.
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sQry += " AND s.pcode = " + fbProduct.Code;
                    }
                    else
                    {
                        if (fbProduct.Text != string.Empty)
                        {
                            // No wildcards are added, so this matches the whole name unless the
                            // user types % or _ themselves.
                            sQry += " AND p.name LIKE '" + EscapeSqlLiteral(fbProduct.Text) + "'";
                        }

                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            // Matches categories whose code2 starts with the selected value, so a
                            // parent category also brings in its subcategories.
                            sQry += " AND pc.code2 LIKE '" + EscapeSqlLiteral(cmbProductCategory.SelectedValue?.ToString()) + "%'";
                        }
                    }
                }
                else
                {
                    // ResultMutiCode is appended directly after "s.pcode", so it must already hold
                    // the rest of the predicate.
                    sQry += string.Format(" AND s.pcode {0}", fbProduct.ResultMutiCode);
                }

                if (txtRemarks.Text != string.Empty)
                {
                    // Wrapped in % on both sides, so it matches remarks that contain the text
                    // anywhere.
                    sQry += " AND s.remarks LIKE '%" + EscapeSqlLiteral(txtRemarks.Text) + "%'";
                }
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // Collapses the UDI LEFT JOIN back to one row per move, which the MAX aggregates
                // selected above require.
                sQry += " GROUP BY s.nidx";
            }

            // The product sort takes precedence when both sort boxes are checked. Every ordering
            // ends with s.nidx, which makes the row order stable.
            if (chkPcodeSort.IsChecked == true)
            {
                sQry += " ORDER BY p.code1, s.dealdate, fo.comp_name, ho.name, fi.comp_name, hi.name, s.nidx";
            }
            else if (chkScodeSort.IsChecked == true)
            {
                sQry += " ORDER BY s.ocode_i, s.scode_i, s.dealdate, fo.comp_name, ho.name, fi.comp_name, hi.name, s.nidx";
            }
            else
            {
                sQry += " ORDER BY s.dealdate, fo.comp_name, ho.name, fi.comp_name, hi.name, s.nidx";
            }

            try
            {
                m_dtTable = GVar.Db.GetDataTable(sQry);
            }
            catch (Exception ex)
            {
                // On failure the method exits right after reporting, before any table setup or
                // AddEmptyRow.
                GMod.ExceptionCommon(ex);
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result still continues, so the grid ends up with just the blank entry
                // row.
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
            }

            GVar.Db.CreateTablePrimaryKey(m_dtTable, "nidx");

            // Rows without an nidx, such as the blank entry row and any subtotal rows, need this
            // column to accept DBNull.
            m_dtTable.Columns["nidx"].AllowDBNull = true;
            
            if (GVar.ConfigDB.AddonExpriation)
            {
                // Adds the display column only once, with "..." as its default. The total refresh
                // runs only when there are rows.
                if (m_dtTable.Columns.IndexOf("expriation_date_sale") == -1)
                {
                    DataColumn column = new DataColumn("expriation_date_sale", typeof(string));
                    column.DefaultValue = "...";
                    m_dtTable.Columns.Add(column);
                }

                if (m_dtTable != null && m_dtTable.Rows.Count > 0)
                {
                    RefreshSheetExpMoveTotal();
                }
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                if (m_dtTable.Columns.IndexOf("lot_code_sale") == -1)
                {
                    DataColumn column = new DataColumn("lot_code_sale", typeof(string));
                    column.DefaultValue = "...";
                    m_dtTable.Columns.Add(column);
                }

                if (m_dtTable != null && m_dtTable.Rows.Count > 0)
                {
                    RefreshSheetLotCodeMoveTotal();
                }
            }

            if (GVar.ConfigDB.AddonSerialManager && m_dtTable.Rows.Count > 0)
            {
                // Builds an SQL list from the loaded nidx values. Rows with nidx 5 and 8 give "(5,
                // 8)".
                string nidxs = "(";
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    nidxs += m_dtTable.Rows[i]["nidx"].ToString();
                    if (i < m_dtTable.Rows.Count - 1)
                    {
                        nidxs += ", ";
                    }
                }
                nidxs += ")";

                string sQueryS = "";
                sQueryS = "SELECT s.serialno, s.pcode, sd.slip_seq, sd.slip_midx FROM serial_m AS s";
                sQueryS += " INNER JOIN serial_d AS sd ON s.midx = sd.midx";
                sQueryS += " INNER JOIN stock_move AS sd2 ON sd.slip_midx = sd2.nidx ";
                sQueryS += " WHERE";
                sQueryS += " sd.slip_midx = sd2.nidx AND";
                // The serial lookup is limited to slip types 20 and 6 and to serial_m rows of type
                // 0, and it joins back to stock_move on slip_midx.
                sQueryS += string.Format(" (sd.slip_type = 20 or sd.slip_type = 6)");
                sQueryS += string.Format(" AND sd.slip_midx in {0}", nidxs);
                sQueryS += " AND s.type = 0";
                DataTable dtSerial = GVar.Db.GetDataTable(sQueryS);
                if (dtSerial != null)
                {
                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        List<string> _lstSerial = new List<string>();
                        int _rowNidx = Convert.ToInt32(m_dtTable.Rows[i]["nidx"]);
                        int _seq = 0;
                        int _pcode = Convert.ToInt32(m_dtTable.Rows[i]["pcode"]);
                        // Each grid row is matched on its nidx, slip_seq 0 and its pcode, so
                        // serials stored under another sequence are not shown.
                        List<DataRow> lstRow = dtSerial.Select(string.Format("slip_midx = {0} and slip_seq = {1} and pcode = {2}", _rowNidx, _seq, _pcode)).ToList();
                        if (lstRow.Count > 0)
                        {
                            foreach (DataRow row in lstRow)
                            {
                                // List.Find returns null when no entry matches, so a serial is
                                // added only the first time it appears.
                                if (string.IsNullOrEmpty(_lstSerial.Find(t => t.Equals(row["serialno"]))))
                                {
                                    _lstSerial.Add(row["serialno"].ToString());
                                }
                            }

                            // One serial is shown as it is. Several are summarised by the first
                            // one plus a count, so serials A, B and C become "A 외 2 건".
                            if (_lstSerial.Count == 1)
                            {
                                m_dtTable.Rows[i]["serialno"] = _lstSerial[0];
                            }
                            else if (_lstSerial.Count > 1)
                            {
                                string _serial = "";
                                _serial = string.Format("{0} 외 {1} 건", _lstSerial[0], _lstSerial.Count - 1);
                                m_dtTable.Rows[i]["serialno"] = _serial;
                            }
                        }
                    }
                }
            }

            if (GVar.ConfigDB.AddonStockraising && m_dtTable.Rows.Count > 0)
            {
                string nidxs = "(";
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    nidxs += m_dtTable.Rows[i]["nidx"].ToString();
                    if (i < m_dtTable.Rows.Count - 1)
                    {
                        nidxs += ", ";
                    }
                }
                nidxs += ")";

                string sQueryS = "";
                sQueryS = "SELECT sd.slip_midx, sd.slip_seq, s.pcode, sd.slip_type, s.stockno";
                sQueryS += " FROM stock_raising_m AS s";
                sQueryS += " INNER JOIN stock_raising_d as sd on s.midx = sd.midx";
                sQueryS += " WHERE";
                sQueryS += string.Format(" sd.slip_midx in {0}", nidxs);
                sQueryS += string.Format(" AND sd.slip_type in ({0}, {1})", 6, 20);
                DataTable dtStockRaising = GVar.Db.GetDataTable(sQueryS);
                if (dtStockRaising != null)
                {
                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        List<string> _lstStockNo = new List<string>();
                        int _rowNidx = Convert.ToInt32(m_dtTable.Rows[i]["nidx"]);
                        int _seq = 0;
                        int _pcode = Convert.ToInt32(m_dtTable.Rows[i]["pcode"]);
                        List<DataRow> lstRow = dtStockRaising.Select(string.Format("slip_midx = {0} and slip_seq = {1} and pcode = {2}", _rowNidx, _seq, _pcode)).ToList();
                        if (lstRow.Count > 0)
                        {
                            foreach (DataRow row in lstRow)
                            {
                                // Same matching as the serial lookup, but empty stock numbers are
                                // skipped as well as duplicates.
                                if (string.IsNullOrEmpty(_lstStockNo.Find(t => t.Equals(row["stockno"]))) && !string.IsNullOrEmpty(row["stockno"].ToString()))
                                {
                                    _lstStockNo.Add(row["stockno"].ToString());
                                }
                            }

                            if (_lstStockNo.Count > 1)
                            {
                                // Three stock numbers X, Y and Z are shown as "X 외 2", with no
                                // trailing 건 unlike the serial text.
                                m_dtTable.Rows[i]["stockno"] = string.Format("{0} 외 {1}", _lstStockNo[0], _lstStockNo.Count - 1);
                            }
                            else if (_lstStockNo.Count == 1)
                            {
                                m_dtTable.Rows[i]["stockno"] = _lstStockNo[0];
                            }
                        }
                    }
                    // Resets row states to unchanged after the stock numbers are written into the
                    // rows.
                    m_dtTable.AcceptChanges();
                }
            }


            if (GVar.ConfigDB.AddonRenlevik)
            {
                // Added after loading with no type given, so this column holds strings.
                m_dtTable.Columns.Add("mdeqsuply");

                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    // An empty udi gives an empty cell. A udi_count of "0" shows the udi alone.
                    // Any other count gives, for example, udi "U1" with count 2 → "U1 외 2 건".
                    if (!m_dtTable.Rows[i]["udi"].ToString().Equals(""))
                    {
                        if (m_dtTable.Rows[i]["udi_count"].ToString().Equals("0"))
                        {
                            m_dtTable.Rows[i]["mdeqsuply"] = m_dtTable.Rows[i]["udi"];
                        }
                        else
                        {
                            m_dtTable.Rows[i]["mdeqsuply"] = m_dtTable.Rows[i]["udi"]?.ToString() + " 외 " + m_dtTable.Rows[i]["udi_count"]?.ToString() + " 건";
                        }
                    }
                    else
                    {
                        m_dtTable.Rows[i]["mdeqsuply"] = "";
                    }
                }

                m_dtTable.AcceptChanges();
            }

            string[] arrStrGroup = null;
            string[] arrStrSum = null;

            // In storehouse-sort mode the rows are grouped by date, incoming office and incoming
            // storehouse, and one sum row per group is inserted with the label in sname_o.
            if (chkScodeSort.IsChecked == true)
            {
                arrStrGroup = new string[] { "dealdate", "oname_i", "sname_i" };
                arrStrSum = new string[] { "qty_box", "qty_bowl", "qty_ea", "qty", "price", "stockprice", "saleprice", "saleamount" };

                arrStrSum = arrStrSum.ToList().ToArray();
                
                // The key is dropped before the subtotal rows are inserted, because those rows
                // have no nidx.
                m_dtTable.PrimaryKey = null;

                if (m_dtTable.Rows.Count > 0)
                {
                    dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, arrStrGroup, arrStrSum, Properties.Resources.Str04549, "sname_o");
                }

                // Each row still lacking an nidx gets -1, -2 and so on, which cannot clash with
                // stored positive nidx values, so the key can be rebuilt over the whole table.
                int nMinusIdx = 0;
                foreach (DataRow row in m_dtTable.Rows)
                {
                    if (string.IsNullOrEmpty(row["nidx"].ToString()))
                    {
                        row["nidx"] = --nMinusIdx;
                    }
                }

                if (m_dtTable.Rows.Count > 0)
                {
                    GVar.Db.CreateTablePrimaryKey(m_dtTable, "nidx");
                    m_dtTable.Columns["nidx"].AllowDBNull = true;
                }
            }

            // AddEmptyRow appends the entry row and rebinds dataGrid1, which was left unbound at
            // the start of this method.
            AddEmptyRow();

            // Count - 1 is the row AddEmptyRow just appended. The cursor is moved to its product
            // name column.
            if (m_dtTable.Rows.Count > 1)
            {
                dataGrid1.View.FocusedRowHandle = m_dtTable.Rows.Count - 1;
                dataGrid1.CurrentColumn = dataGrid1.Columns["pname"];
                dataGrid1.View.Focus();


                // A one-shot timer: the first tick stops it, then opens the cell editor 100 ms
                // after the focus change, and only if no editor is already open.
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(100);
                timer.Start();

                timer.Tick += (sender2, args) =>
                {
                    timer.Stop();
                    if (dataview.ActiveEditor == null)
                    {
                        dataview.ShowEditor();
                    }
                };
            }

            Cursor = Cursors.Arrow;
        }
 
        /// <summary>
        /// Appends a blank entry row to m_dtTable, pre-filled from the last real row or from the
        /// login user, then rebinds dataGrid1 inside a data-update bracket. RefreshSheet calls it
        /// after all row processing.
        /// </summary>
        private void AddEmptyRow()
        {
            dataGrid1.BeginDataUpdate();

            if (dataGrid1.ItemsSource != null)
                dataGrid1.ItemsSource = null;

            // The indexing below treats the new row as the last row of m_dtTable, with Count - 2
            // as the row before it.
            DataRow dr = m_dbObject.GetNewRow(m_dtTable);

            if (m_dtTable.Rows.Count > 1)
            {
                // If the row before the new one has sname_o "[소계]", defaults are copied from the
                // detail row before that. For example, with rows D1, D2, "[소계]" and the new row,
                // Count is 4 and D2 at index 1 is used.
                if (m_dtTable.Rows.Count > 2 && m_dtTable.Rows[m_dtTable.Rows.Count - 2]["sname_o"].ToString() == "[소계]")
                {
                    dr["sname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["sname_o"];
                    dr["sname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["sname_i"];
                    dr["scode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["scode_o"];
                    dr["scode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["scode_i"];
                    dr["dealdate"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["dealdate"];
                    dr["oname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["oname_i"];
                    dr["ocode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["ocode_i"];

                    if (GVar.ConfigDB.AddonWms)
                    {
                        dr["rname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rname_o"];
                        dr["rname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rname_i"];
                        dr["rcode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rcode_o"];
                        dr["rcode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rcode_i"];
                        dr["rcname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rcname_o"];
                        dr["rcname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rcname_i"];
                        dr["rccode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rccode_o"];
                        dr["rccode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 3]["rccode_i"];
                    }
                }
                else
                {
                    // Otherwise the new row takes the storehouse, date and incoming office of the
                    // immediately preceding row, plus its racks when WMS is on.
                    dr["sname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["sname_o"];
                    dr["sname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["sname_i"];
                    dr["scode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["scode_o"];
                    dr["scode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["scode_i"];
                    dr["dealdate"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["dealdate"];
                    dr["oname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["oname_i"];
                    dr["ocode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["ocode_i"];

                    if (GVar.ConfigDB.AddonWms)
                    {
                        dr["rname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rname_o"];
                        dr["rname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rname_i"];
                        dr["rcode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rcode_o"];
                        dr["rcode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rcode_i"];
                        dr["rcname_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rcname_o"];
                        dr["rcname_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rcname_i"];
                        dr["rccode_o"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rccode_o"];
                        dr["rccode_i"] = m_dtTable.Rows[m_dtTable.Rows.Count - 2]["rccode_i"];
                    }
                }
            }
            else
            {
                // With no earlier row, the defaults come from the login office and today's date,
                // and the outgoing storehouse is filled only when StockMoveStoreFix is set.
                dr["oname_i"] = GVar.LoginUser.OfficeName;
                dr["ocode_i"] = GVar.LoginUser.OfficeCodeStr;
                dr["dealdate"] = DateTime.Now.ToString("yyyy-MM-dd");

                if (GVar.Auth.StockMoveStoreFix)
                {
                    dr["sname_o"] = GVar.LoginUser.StoreHouseName;
                    dr["scode_o"] = GVar.LoginUser.StoreHouseCode;
                }
            }

            // Whatever the copying above did, the outgoing office, creator and updater are always
            // the login user, and the product and amount fields start empty.
            dr["uname"] = GVar.LoginUser.UserName;
            dr["oname_o"] = GVar.LoginUser.OfficeName;
            dr["ocode_o"] = GVar.LoginUser.OfficeCodeStr;
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;
            dr["pcode"] = DBNull.Value;
            dr["qty"] = DBNull.Value;
            dr["price"] = DBNull.Value;
            dr["saleprice"] = DBNull.Value;
            if (GVar.ConfigDB.AddonJejoPro)
            {
                dr["movetype"] = 0;
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                dr["cp2201_lot"] = DBNull.Value;
            }
            // Marks this as the entry row, unlike loaded rows whose is_new is 0 from the query.
            dr["is_new"] = 1;
            if (GVar.ConfigDB.AddonExpriation)
            {
                // "..." matches the default that RefreshSheet gave these added columns.
                dr["expriation_date_sale"] = "...";
            }
            if (GVar.ConfigDB.AddonLotManage)
            {
                dr["lot_code_sale"] = "...";
            }
            dataGrid1.ItemsSource = m_dtTable;
            // With earlier rows, focus goes to the last existing row. When the table holds only
            // the new row, focus goes to its outgoing storehouse cell.
            if (m_dtTable.Rows.Count > 1)
            {
                dataGrid1.View.FocusedRowHandle = m_dtTable.Rows.Count - 2;
            }
            else
            {
                dataGrid1.View.FocusedRowHandle = m_dtTable.Rows.Count - 1;
                dataGrid1.CurrentColumn = dataGrid1.Columns["sname_o"];
                dataGrid1.View.Focus();
            }

            // Closes the BeginDataUpdate opened at the top, so the grid applies all changes made
            // between the two calls in one update.
            dataGrid1.EndDataUpdate();
        }

        #endregion 2. MyFunction

        #region 3. Event

        /// <summary>
        /// Opens the category picker in search mode. On confirmation it sets the category filter
        /// and unbinds the grid, so no rows show until the next refresh.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow popup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            popup.Owner = this.Owner;

            if (popup.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = popup.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        /// <summary>
        /// Handles Enter only in the listed lookup columns, and mdeqsuply joins them when the UDI
        /// addon is on. e.Handled is never set, so the grid still processes the key.
        /// </summary>
        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            string[] _allowFields = new string[] { "pname", "sname_o", "sname_i", "oname_i", "serialno", "stockno" };
            if (GVar.ConfigDB.AddonRenlevik)
            {
                _allowFields = new string[] { "pname", "sname_o", "sname_i", "oname_i", "serialno", "stockno", "mdeqsuply" };
            }

            if (!_allowFields.Contains(dataGrid1.CurrentColumn.FieldName))
                return;

            string sGridValue = string.Empty;
            string sEditValue = string.Empty;

            if (dataGrid1.GetFocusedValue() != null)
                sGridValue = dataGrid1.GetFocusedValue().ToString();

            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
                sEditValue = dataGrid1.View.ActiveEditor.EditValue.ToString();

            // When both the cell and the open editor are empty, EditValue is set to 1 and then
            // back to empty. It ends empty, but the editor has gone through two value changes.
            if (sGridValue == string.Empty && sEditValue == string.Empty && dataGrid1.View.ActiveEditor != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// A product lookup changes the filter, so the grid is unbound until the next refresh.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            dataGrid1.ItemsSource = null;
        }

        #endregion 3. Event
    }
}
