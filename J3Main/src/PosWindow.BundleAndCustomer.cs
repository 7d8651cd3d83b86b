using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using J3Main.DbObject;
using MjLib.DB;
using J3Main.Modules;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;

namespace J3Main
{
    public partial class PosWindow
    {
        /// <summary>
        /// Applies a quantity bundle promotion to the unbundled detail rows whose products share an
        /// active bundle with pcode. Member rows are set to zero amount, tagged with bundle "B",
        /// the promotion midx and its total, and moved to the end of m_dtTableDet. Each time the
        /// running quantity reaches the bundle total, a separate row carrying the promotion price
        /// is appended. When MasterIndex is not -1 the sale already exists in sale_d, so each
        /// in-memory change is also written there.
        /// </summary>
        private void BundleDisCount(int pcode)
        {
            string strSQL = "";
            // The inner select finds every bundle master that lists pcode, and the outer join
            // returns every product line of those masters. A bundle of products A and B therefore
            // yields a row for A and a row for B even when only A was scanned. The total column is
            // qty plus discount_qty, for example 2 plus 1 gives 3.
            strSQL = "SELECT bm.midx AS midx, bm.qty AS qty, bm.discount_qty AS discount_qty, bm.price AS price, bd1.pcode, bm.name AS name, (bm.qty + bm.discount_qty) AS total ";
            strSQL += ", bm.price";
            strSQL += " FROM ((bundle_discount_d AS bd1 ";
            strSQL += " INNER JOIN (";
            strSQL += " SELECT bd.midx FROM bundle_discount_d AS bd ";
            strSQL += " WHERE ";
            strSQL += string.Format("bd.pcode = {0} ", pcode);
            strSQL += ") AS bd2 ON bd1.midx = bd2.midx) ";
            strSQL += "INNER JOIN bundle_discount_m AS bm ON bd1.midx = bm.midx) ";
            strSQL += "where ";
            // Only bundles whose date range contains the trade date chosen on screen are returned.
            // Both bounds are inclusive and are compared as yyyy-MM-dd text.
            strSQL += string.Format("bm.start_date <= '{0}' AND bm.end_date >= '{1}'", dtpTradeDate.DateTime.ToString("yyyy-MM-dd"), dtpTradeDate.DateTime.ToString("yyyy-MM-dd"));

            DataTable promotionRows = GVar.Db.GetDataTable(strSQL, true, false);
            // With no active bundle for this product, the sale is left untouched.
            if (promotionRows is null)
            {
                return;
            }
            if(promotionRows.Rows.Count <= 0)
            {
                return;
            }

            {
                string strFilter = "";
                // Builds a DataTable.Select filter such as "(pcode = 10 or pcode = 11) and bundle
                // = ''". The bundle = '' test excludes rows already placed in a bundle, which
                // carry "B".
                for (int i = 0; i < promotionRows.Rows.Count; i++)
                {
                    if (strFilter != "")
                    {
                        strFilter += " or ";
                    }
                    else
                    {
                        strFilter = "(";
                    }
                    strFilter += string.Format("pcode = {0}", promotionRows.Rows[i]["pcode"]);
                }

                strFilter += ") and bundle = ''";

                // eligibleRows keeps the order of m_dtTableDet, and that order decides which rows
                // fill the bundle first.
                var eligibleRows = m_dtTableDet.Select(strFilter).ToList();

                if(eligibleRows is null)
                {
                    return;
                }

                // The threshold, price, name and midx come from the first promotion row only. When
                // several promotions match, the values of the other rows are not used here.
                int iTotal = Convert.ToInt32(promotionRows.Rows[0]["total"].ToString());
                double dQty = double.Parse(promotionRows.Rows[0]["qty"].ToString());
                double dDiscount_qty = double.Parse(promotionRows.Rows[0]["discount_qty"].ToString());

                double dSumQty = 0;
                for (int i = 0; i < eligibleRows.Count; i++)
                {
                    dSumQty += double.Parse(eligibleRows[i]["qty"].ToString());
                }

                // If the combined unbundled quantity cannot fill even one bundle, nothing changes.
                // For example, a total of 3 with row quantities 1 and 1 sums to 2 and returns
                // here.
                if(dSumQty < iTotal)
                {
                    return;
                }

                double dSum = 0;
                
                // Collects the seq values of the member rows of the bundle being built. When the
                // bundle closes, the list is joined into the bundle_seq column of every member and
                // of the price row, then cleared for the next bundle.
                var bundle_seq = new List<string>();

                // Becomes true once a price row has been appended. From then on every remaining
                // eligible row takes the first branch: it is only moved, never bundled.
                bool isadd = false;

                for (int i = 0; i < eligibleRows.Count; i++)
                {
                    double _qty = double.Parse(eligibleRows[i]["qty"].ToString());

                    // Once a bundle has closed, the row is moved to the end of the table under a
                    // new seq. In sale_d its old seq is deleted and the row is stored again
                    // through InsertDetail.
                    if (isadd == true)
                    {
                        string _seq = eligibleRows[i]["seq"].ToString();
                        DataRow newDataRow = m_dtTableDet.NewRow();
                        newDataRow.ItemArray = eligibleRows[i].ItemArray.Clone() as object[];
                        // The new seq is the seq of the physically last row plus one; for example,
                        // rows ending at seq 5 give 6. This relies on the last row holding the
                        // highest seq.
                        newDataRow["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                        // Removing the row and adding the copy places rows in member-then-price
                        // order at the bottom of the table.
                        m_dtTableDet.Rows.Remove(eligibleRows[i]);
                        m_dtTableDet.Rows.Add(newDataRow);

                        if (MasterIndex != -1)
                        {
                            string delSQL = "";
                            delSQL = string.Format("DELETE FROM sale_d WHERE midx = {0} AND seq = {1}", MasterIndex, _seq);
                            GVar.Db.ExecuteNonQuery(delSQL);
                        }
                        InsertDetail(newDataRow);

                        bundle_seq.Add(newDataRow["seq"].ToString());
                    }
                    else
                    {
                        dSum += _qty;

                        // The bundle is not complete yet. For example, with a total of 3 and a
                        // running sum of 2, the whole row joins the bundle at zero amount.
                        if (dSum < iTotal)
                        {
                            eligibleRows[i]["tot_amt"] =0;
                            eligibleRows[i]["bigo"] = "묶음할인 적용";
                            eligibleRows[i]["bundle"] = "B";
                            eligibleRows[i]["bundle_midx"] = promotionRows.Rows[0]["midx"];
                            eligibleRows[i]["bundle_total"] = iTotal;

                            // The zero amount is written to the stored line before its seq
                            // changes, because the UPDATE finds the line by its current seq.
                            if (MasterIndex != -1)
                            {
                                string strSQLS = "";
                                strSQLS = string.Format("UPDATE sale_d AS s SET s.tot_amt = 0 WHERE s.midx = {0} AND s.seq = {1}", MasterIndex, eligibleRows[i]["seq"].ToString());
                                GVar.Db.ExecuteNonQuery(strSQLS);
                            }
                            string _seq = eligibleRows[i]["seq"].ToString();

                            DataRow newDataRow = m_dtTableDet.NewRow();
                            newDataRow.ItemArray = eligibleRows[i].ItemArray.Clone() as object[];
                            newDataRow["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                            m_dtTableDet.Rows.Remove(eligibleRows[i]);
                            m_dtTableDet.Rows.Add(newDataRow);

                            if (MasterIndex != -1)
                            {
                                string _updatesql = "";
                                // Renumbers the stored line to the moved row's new seq, so that
                                // later updates by seq reach it.
                                _updatesql = string.Format("UPDATE sale_d AS s SET s.seq = {0} WHERE s.midx = {1} AND s.seq = {2}", newDataRow["seq"].ToString(), MasterIndex, _seq);
                                GVar.Db.ExecuteNonQuery(_updatesql);
                            }
                            bundle_seq.Add(newDataRow["seq"].ToString());
                        }
                        else if (dSum == iTotal)
                        {
                            eligibleRows[i]["tot_amt"] = 0;
                            eligibleRows[i]["bigo"] = "묶음할인 적용";
                            eligibleRows[i]["bundle"] = "B";
                            eligibleRows[i]["bundle_midx"] = promotionRows.Rows[0]["midx"];
                            eligibleRows[i]["bundle_total"] = iTotal;

                            if (MasterIndex != -1)
                            {
                                string strSQLS = "";
                                strSQLS = string.Format("UPDATE sale_d AS s SET s.tot_amt = 0 WHERE s.midx = {0} AND s.seq = {1}", MasterIndex, eligibleRows[i]["seq"].ToString());
                                GVar.Db.ExecuteNonQuery(strSQLS);
                            }

                            string _seq = eligibleRows[i]["seq"].ToString();

                            DataRow newDataRow = m_dtTableDet.NewRow();
                            newDataRow.ItemArray = eligibleRows[i].ItemArray.Clone() as object[];
                            newDataRow["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                            m_dtTableDet.Rows.Remove(eligibleRows[i]);
                            m_dtTableDet.Rows.Add(newDataRow);

                            if (MasterIndex != -1)
                            {
                                string _updatesql = "";
                                _updatesql = string.Format("UPDATE sale_d AS s SET s.seq = {0} WHERE s.midx = {1} AND s.seq = {2}", newDataRow["seq"].ToString(), MasterIndex, _seq);
                                GVar.Db.ExecuteNonQuery(_updatesql);
                            }

                            bundle_seq.Add(newDataRow["seq"].ToString());
                            // The price row is copied from the last member, so it inherits midx,
                            // slip_type and the bundle tags. It then gets quantity 1, fixed codes
                            // and the promotion price as both price and tot_amt, so the whole
                            // bundle charge sits on this one row.
                            DataRow bundlePriceRow = m_dtTableDet.NewRow();
                            bundlePriceRow.ItemArray = newDataRow.ItemArray.Clone() as object[];
                            bundlePriceRow["pcode"] = "1";
                            bundlePriceRow["qty"] = 1;
                            // This seq is taken after the moved member was added, so it is one
                            // above that member; for example, a member moved to 7 gives a price
                            // row at 8.
                            bundlePriceRow["seq"] = GMod.ConvertToInt(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                            bundlePriceRow["midx"] = newDataRow["midx"];
                            bundlePriceRow["pname"] = string.Format("묶음할인[{0}]", promotionRows.Rows[0]["name"]);
                            bundlePriceRow["tot_amt"] = promotionRows.Rows[0]["price"];
                            bundlePriceRow["price"] = promotionRows.Rows[0]["price"];
                            bundlePriceRow["slip_type"] = newDataRow["slip_type"];
                            bundlePriceRow["pcode1"] = "000000";
                            bundlePriceRow["pce_bcode1"] = "";
                            bundlePriceRow["bigo"] = "";
                            bundlePriceRow["bundle_seq"] = string.Join(", ", bundle_seq.ToArray());
                            m_dtTableDet.Rows.Add(bundlePriceRow);
                            isadd = true;

                            if (MasterIndex != -1)
                            {
                                InsertDetail(bundlePriceRow);
                            }

                            // Every member row receives the same comma-separated list as the price
                            // row. For example, members moved to 6 and 7 all store "6, 7". The
                            // price row's own seq is not in the list, so this loop touches only
                            // the members.
                            for(int iBundle = 0; iBundle < bundle_seq.Count; iBundle++)
                            {
                                int i_iBundle_Seq = GMod.ConvertToInt(bundle_seq[iBundle]);

                                var bundleRow = m_dtTableDet.Select(string.Format("seq = {0}", i_iBundle_Seq)).ToList();
                                if (bundleRow.Count == 0)
                                {
                                    continue;
                                }

                                bundleRow[0]["bundle_seq"] = string.Join(", ", bundle_seq.ToArray());
                            }
                            bundle_seq.Clear();
                        }
                        else
                        {
                            // This row overshoots the bundle. dTemp is the quantity gathered
                            // before it, so iTotal minus dTemp units of this row complete the
                            // bundle, and the remainder is handled by the following passes.
                            if (dSum > iTotal)
                            {
                                double dTemp = dSum - _qty;
                                // Worked example with a total of 3: an earlier row of 2 gives
                                // dTemp 2, and this row of 4 gives dSum 6. The first pass splits
                                // off 1 unit into a new bundled row, leaves 3 on the original and
                                // sets dSum to 3. The second pass takes the dSum == iTotal branch,
                                // bundles the remaining 3 whole and drops dSum to 0, which ends
                                // the loop.
                                while (dSum >= iTotal)
                                {
                                    if (dTemp != 0)
                                    {
                                        // There are earlier partial members: a new bundled row
                                        // takes only the quantity needed to complete the bundle.
                                        DataRow newDataRow = m_dtTableDet.NewRow();
                                        newDataRow.ItemArray = eligibleRows[i].ItemArray.Clone() as object[];
                                        newDataRow["qty"] = iTotal - dTemp;
                                        newDataRow["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                        newDataRow["tot_amt"] = 0;
                                        newDataRow["bigo"] = "묶음할인 적용";
                                        newDataRow["bundle"] = "B";
                                        newDataRow["bundle_midx"] = promotionRows.Rows[0]["midx"];
                                        newDataRow["bundle_total"] = iTotal;
                                        bundle_seq.Add(newDataRow["seq"].ToString());
                                        m_dtTableDet.Rows.Add(newDataRow);

                                        if (MasterIndex != -1)
                                        {
                                            InsertDetail(newDataRow);
                                        }

                                        // The original row keeps the leftover quantity and is
                                        // passed to UpdateNewDetail. Its tot_amt as it stands
                                        // afterwards is written to sale_d.
                                        eligibleRows[i]["qty"] = _qty - (iTotal - dTemp);
                                        UpdateNewDetail(eligibleRows[i], false);

                                        if (MasterIndex != -1)
                                        {
                                            string strSQLS = "";
                                            strSQLS = string.Format("UPDATE sale_d AS s SET s.tot_amt = {0} WHERE s.midx = {1} AND s.seq = {2}", eligibleRows[i]["tot_amt"], MasterIndex, eligibleRows[i]["seq"].ToString());
                                            GVar.Db.ExecuteNonQuery(strSQLS);
                                        }

                                        // dSum now counts only the leftover on the original row,
                                        // which starts the next bundle. dTemp is zeroed because no
                                        // earlier members remain.
                                        dSum = _qty - (iTotal - dTemp);
                                        dTemp = 0;

                                        DataRow bundlePriceRow = m_dtTableDet.NewRow();
                                        bundlePriceRow.ItemArray = newDataRow.ItemArray.Clone() as object[];
                                        bundlePriceRow["pcode"] = "1";
                                        bundlePriceRow["qty"] = 1;
                                        bundlePriceRow["seq"] = GMod.ConvertToInt(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                        bundlePriceRow["midx"] = eligibleRows[i]["midx"];
                                        bundlePriceRow["pname"] = string.Format("묶음할인[{0}]", promotionRows.Rows[0]["name"]);
                                        bundlePriceRow["tot_amt"] = promotionRows.Rows[0]["price"];
                                        bundlePriceRow["price"] = promotionRows.Rows[0]["price"];
                                        bundlePriceRow["slip_type"] = eligibleRows[i]["slip_type"];
                                        bundlePriceRow["pcode1"] = "000000";
                                        bundlePriceRow["pce_bcode1"] = "";
                                        bundlePriceRow["bigo"] = "";
                                        bundlePriceRow["bundle_seq"] = string.Join(", ", bundle_seq.ToArray());
                                        m_dtTableDet.Rows.Add(bundlePriceRow);
                                        isadd = true;

                                        if (MasterIndex != -1)
                                        {
                                            InsertDetail(bundlePriceRow);
                                        }

                                        for (int iBundle = 0; iBundle < bundle_seq.Count; iBundle++)
                                        {
                                            int i_iBundle_Seq = GMod.ConvertToInt(bundle_seq[iBundle]);

                                            var bundleRow = m_dtTableDet.Select(string.Format("seq = {0}", i_iBundle_Seq)).ToList();
                                            if (bundleRow.Count == 0)
                                            {
                                                continue;
                                            }

                                            bundleRow[0]["bundle_seq"] = string.Join(", ", bundle_seq.ToArray());
                                        }
                                        bundle_seq.Clear();
                                    }
                                    else if(dSum > iTotal)
                                    {
                                        // There are no earlier members and the row alone exceeds
                                        // the total, so a piece of exactly iTotal units is split
                                        // off. For example, a quantity of 7 with a total of 3
                                        // gives a bundled row of 3 and leaves 4 on the original.
                                        DataRow newDataRow = m_dtTableDet.NewRow();
                                        newDataRow.ItemArray = eligibleRows[i].ItemArray.Clone() as object[];
                                        newDataRow["qty"] = iTotal - dTemp;
                                        newDataRow["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                        newDataRow["tot_amt"] = 0;
                                        newDataRow["bigo"] = "묶음할인 적용";
                                        newDataRow["bundle"] = "B";
                                        newDataRow["bundle_midx"] = promotionRows.Rows[0]["midx"];
                                        newDataRow["bundle_total"] = iTotal;
                                        bundle_seq.Add(newDataRow["seq"].ToString());
                                        m_dtTableDet.Rows.Add(newDataRow);
                                        isadd = true;

                                        if (MasterIndex != -1)
                                        {
                                            InsertDetail(newDataRow);
                                        }

                                        eligibleRows[i]["qty"] = _qty - (iTotal - dTemp);
                                        UpdateNewDetail(eligibleRows[i], false);

                                        dSum = _qty - (iTotal - dTemp);
                                        dTemp = 0;

                                        DataRow bundlePriceRow = m_dtTableDet.NewRow();
                                        bundlePriceRow.ItemArray = newDataRow.ItemArray.Clone() as object[];
                                        bundlePriceRow["pcode"] = "1";
                                        bundlePriceRow["qty"] = 1;
                                        bundlePriceRow["seq"] = GMod.ConvertToInt(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                        bundlePriceRow["midx"] = eligibleRows[i]["midx"];
                                        bundlePriceRow["pname"] = string.Format("묶음할인[{0}]", promotionRows.Rows[0]["name"]);
                                        bundlePriceRow["tot_amt"] = promotionRows.Rows[0]["price"];
                                        bundlePriceRow["price"] = promotionRows.Rows[0]["price"];
                                        bundlePriceRow["slip_type"] = eligibleRows[i]["slip_type"];
                                        bundlePriceRow["pcode1"] = "000000";
                                        bundlePriceRow["pce_bcode1"] = "";
                                        bundlePriceRow["bigo"] = "";
                                        bundlePriceRow["bundle_seq"] = string.Join(", ", bundle_seq.ToArray());
                                        m_dtTableDet.Rows.Add(bundlePriceRow);
                                        isadd = true;

                                        if (MasterIndex != -1)
                                        {
                                            InsertDetail(bundlePriceRow);
                                        }

                                        for (int iBundle = 0; iBundle < bundle_seq.Count; iBundle++)
                                        {
                                            int i_iBundle_Seq = GMod.ConvertToInt(bundle_seq[iBundle]);

                                            var bundleRow = m_dtTableDet.Select(string.Format("seq = {0}", i_iBundle_Seq)).ToList();
                                            if (bundleRow.Count == 0)
                                            {
                                                continue;
                                            }

                                            bundleRow[0]["bundle_seq"] = string.Join(", ", bundle_seq.ToArray());
                                        }

                                       // The leftover original is then moved to the end, after the
                                       // new price row, with the same delete and re-insert as the
                                       // first branch. Its seq is added to bundle_seq and then
                                       // cleared, so it belongs to no bundle.
                                       string _seq = eligibleRows[i]["seq"].ToString();

                                        DataRow movedRow = m_dtTableDet.NewRow();
                                        movedRow.ItemArray = eligibleRows[i].ItemArray.Clone() as object[];
                                        movedRow["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                        m_dtTableDet.Rows.Remove(eligibleRows[i]);
                                        m_dtTableDet.Rows.Add(movedRow);

                                        if (MasterIndex != -1)
                                        {
                                            string delSQL = "";
                                            delSQL = string.Format("DELETE FROM sale_d WHERE midx = {0} AND seq = {1}", MasterIndex, _seq);
                                            GVar.Db.ExecuteNonQuery(delSQL);
                                        }
                                        InsertDetail(movedRow);

                                        bundle_seq.Add(movedRow["seq"].ToString());
                                        bundle_seq.Clear();
                                    }
                                    else if (dSum == iTotal)
                                    {
                                        // The row, or its leftover, exactly fills a bundle. It is
                                        // bundled whole, a price row follows, and dSum drops by
                                        // iTotal, for example from 3 to 0, which ends the loop.
                                        eligibleRows[i]["tot_amt"] = 0;
                                        eligibleRows[i]["bigo"] = "묶음할인 적용";
                                        eligibleRows[i]["bundle"] = "B";
                                        eligibleRows[i]["bundle_midx"] = promotionRows.Rows[0]["midx"];
                                        eligibleRows[i]["bundle_total"] = iTotal;

                                        string _seq = eligibleRows[i]["seq"].ToString();

                                        DataRow newDataRow = m_dtTableDet.NewRow();
                                        newDataRow.ItemArray = eligibleRows[i].ItemArray.Clone() as object[];
                                        newDataRow["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                        m_dtTableDet.Rows.Remove(eligibleRows[i]);
                                        m_dtTableDet.Rows.Add(newDataRow);

                                        if (MasterIndex != -1)
                                        {
                                            string _updatesql = "";
                                            _updatesql = string.Format("UPDATE sale_d AS s SET s.seq = {0} WHERE s.midx = {1} AND s.seq = {2}", newDataRow["seq"].ToString(), MasterIndex, _seq);
                                            GVar.Db.ExecuteNonQuery(_updatesql);
                                        }

                                        bundle_seq.Add(newDataRow["seq"].ToString());
                                        DataRow bundlePriceRow = m_dtTableDet.NewRow();
                                        bundlePriceRow.ItemArray = newDataRow.ItemArray.Clone() as object[];
                                        bundlePriceRow["pcode"] = "1";
                                        bundlePriceRow["qty"] = 1;
                                        bundlePriceRow["seq"] = GMod.ConvertToInt(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                        bundlePriceRow["midx"] = newDataRow["midx"];
                                        bundlePriceRow["pname"] = string.Format("묶음할인[{0}]", promotionRows.Rows[0]["name"]);
                                        bundlePriceRow["tot_amt"] = promotionRows.Rows[0]["price"];
                                        bundlePriceRow["price"] = promotionRows.Rows[0]["price"];
                                        bundlePriceRow["slip_type"] = newDataRow["slip_type"];
                                        bundlePriceRow["pcode1"] = "000000";
                                        bundlePriceRow["pce_bcode1"] = "";
                                        bundlePriceRow["bigo"] = "";
                                        bundlePriceRow["bundle_seq"] = string.Join(", ", bundle_seq.ToArray());

                                        // Subtracting the total here is what stops the while loop
                                        // once the bundle is closed.
                                        dSum -= iTotal;

                                        m_dtTableDet.Rows.Add(bundlePriceRow);
                                        isadd = true;

                                        if (MasterIndex != -1)
                                        {
                                            InsertDetail(bundlePriceRow);
                                        }

                                        for (int iBundle = 0; iBundle < bundle_seq.Count; iBundle++)
                                        {
                                            int i_iBundle_Seq = GMod.ConvertToInt(bundle_seq[iBundle]);

                                            var bundleRow = m_dtTableDet.Select(string.Format("seq = {0}", i_iBundle_Seq)).ToList();
                                            if (bundleRow.Count == 0)
                                            {
                                                continue;
                                            }

                                            bundleRow[0]["bundle_seq"] = string.Join(", ", bundle_seq.ToArray());
                                        }
                                        bundle_seq.Clear();
                                    }
                                }
                            }
                        }
                    }
                }
                // Called once, after all row moves, splits and inserts are done.
                AddSumGridSale();
            }
        }

        /// <summary>
        /// Works out the stock level that would remain after selling _addQty of one product option
        /// in storehouse _scode. For stock-managed products, it passes that level and the query row
        /// to StockCurrentTable.StockAlert on the window's thread.
        /// </summary>
        private void StockAlert(int _pcode, int _ocode, int _scode, double _addQty)
        {
            double cur_qty;

            string name = string.Empty;
            // The sign is flipped so that a sold quantity lowers stock. For example, a stored qty
            // of 10 with _addQty 3 gives a cur_qty of 7.
            _addQty = _addQty * -1;

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT s.qty");
            sb.Append(", m.name, m.stock_mng_yn, m.code1, m.code2");
            sb.Append(", pl.min_optimum_qty, pl.max_optimum_qty");
            sb.Append(" FROM product_m AS m");
            sb.Append(" INNER JOIN product_d AS d ON m.code = d.pcode");
            // The LEFT JOINs keep the product row even when the storehouse has no stock or
            // load-place record. In that case qty reads as DBNull and counts as 0 below.
            sb.AppendFormat(" LEFT JOIN stock_current AS s ON (d.pcode = s.pcode AND d.ocode = s.ocode AND s.scode = {0})", _scode);
            sb.AppendFormat(" LEFT JOIN product_loadplace AS pl ON (d.pcode = pl.pcode AND d.ocode = pl.ocode AND pl.scode = {0})", _scode);
            sb.AppendFormat(" WHERE m.code = {0}", _pcode);
            sb.AppendFormat(" AND d.ocode = {0}", _ocode);

            DataTable tbl = GVar.Db.GetDataTable(sb.ToString(), true, false);

            // Rows[0] is read before any count check, so the query must return a row for this
            // product and option.
            DataRow row = tbl.Rows[0];

            name = row["name"].ToString();
            string code1 = row["code1"].ToString();
            string code2 = row["code2"].ToString();

            // The direct cast needs stock_mng_yn to come back as a boolean value, not DBNull.
            bool stockMngYn = (bool)row["stock_mng_yn"];

            if (tbl.Rows.Count > 0)
            {
                cur_qty = (tbl.Rows[0]["qty"] == DBNull.Value ? 0 : (double)tbl.Rows[0]["qty"]) + _addQty;
            }
            else
            {
                cur_qty = _addQty;
            }
            if (stockMngYn)
            {
                // Dispatcher.Invoke runs the call synchronously on the window's dispatcher, so the
                // caller waits until StockAlert returns. The table with the min and max optimum
                // columns is passed along with the computed level.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    StockCurrentTable.StockAlert(GVar.Db, tbl, _scode, cur_qty, -1, -1);
                }));
            }
        }

        /// <summary>
        /// Builds a detail row for the current master with quantity 1 and the next seq. It uses the
        /// login user as charge code, creator and updater, and takes the storehouse, plus the rack
        /// when the WMS addon is on, from the screen selection.
        /// </summary>
        private DataRow AddNewRow()
        {
            DataRow newDataRow = m_dbDet.GetNewRow(m_dtTableDet);

            newDataRow["midx"] = MasterIndex;
            // Sorting by seq descending makes findRow[0] the highest seq; for example, 1, 2 and 5
            // give 6. The table needs at least one row and m_dtRowCust must be set, or an
            // exception is thrown here.
            DataRow[] findRow = m_dtTableDet.Select("", "seq desc");
            newDataRow["qty"] = 1;
            newDataRow["seq"] = (int)findRow[0]["seq"] + 1;
            newDataRow["charge_code"] = GVar.LoginUser.UserCode;
            newDataRow["charge_name"] = m_dtRowCust["charge_name"];
            newDataRow["input_type"] = DataInputPath.POS;
            newDataRow["data_creator"] = GVar.LoginUser.UserCode;
            newDataRow["data_updater"] = GVar.LoginUser.UserCode;
            newDataRow["scode"] = cmbStoreHouses.SelectedValue;

            if (GVar.ConfigDB.AddonWms == true)
            {
                newDataRow["rcode"] = cmbRack.SelectedValue;
            }

            return newDataRow;
        }

        /// <summary>
        /// Reloads the customer's master data, balance and points into m_dtRowCust and the screen
        /// fields. Clearing comes first, so an invalid code or an empty lookup leaves m_dtRowCust
        /// null and the balance fields at 0.
        /// </summary>
        private void RefreshCustomerInfo(int _customerCode)
        {
            ClearCustomerInfo();

            if (_customerCode <= 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt");
            sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
            sb.Append(", e1.name AS charge_name, c.cur_pt");
            sb.Append(", c.buy_price_no");
            sb.Append(", c.comp_name"); //마트이름
            // han_deposit_amt is selected only when this addon is on, so code reading that column
            // must check the same flag.
            if (GVar.ConfigDB.AddonHanForYu)
            {
                sb.Append(", c.han_deposit_amt");
            }

            sb.Append(" from customers as c");
            // Because of the inner join, a customer whose charge_code matches no employee returns
            // no row and stays cleared.
            sb.Append(" inner join employees as e1 on c.charge_code = e1.code");
            sb.AppendFormat(" where c.code = {0}", _customerCode);
            string query = sb.ToString();


            DataTable dt = GVar.Db.GetDataTable(query, true, false);

            if(dt is null || dt.Rows.Count == 0)
            {
                return;
            }

            m_dtRowCust = dt.Rows[0];
            
            // The stored vattype number is used directly as the combo index, so it must match the
            // order of the combo's items.
            cmbVattype.SelectedIndex = Convert.ToInt32(m_dtRowCust["vattype"]);
            double lastValue = 0;
            // With office balance management on and enabled for this window, the balance is
            // limited to the login office. Otherwise -1 is passed as the office code.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && m_bIsOfficeCustomerBalanceShow == true)
            {
                lastValue = RepairListTable.LastValue(_customerCode, BizMode.SALE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                lastValue = RepairListTable.LastValue(_customerCode, BizMode.SALE, -1);
            }
            // The format groups thousands and keeps up to five decimals; for example, 1234567.5
            // shows as "1,234,567.5" and 0 as "0". Each value goes to both a text box and a
            // password box.
            txtBalance.Text = string.Format("{0:#,##0.#####}", lastValue);
            txtBalanceBack.Password = string.Format("{0:#,##0.#####}", lastValue);
            txtBalnLast.Text = string.Format("{0:#,##0.#####}", lastValue);
            txtBalnLastBack.Password = string.Format("{0:#,##0.#####}", lastValue);



            // Points come from the office balance table for this customer and login office. When
            // that table has no row for them, the cur_pt column from customers is shown instead.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && m_bIsOfficeCustomerBalanceShow == true)
            {
                string officeCurPointSQL = "SELECT *";
                officeCurPointSQL += " FROM office_x_customer_current_balance";
                officeCurPointSQL += string.Format(" WHERE ccode = {0} AND ocode = {1}", _customerCode, GVar.LoginUser.OfficeCode);

                DataRow officeCurPoint = GVar.Db.GetDataRow(officeCurPointSQL);

                if (officeCurPoint != null)
                {
                    txtPoint.Text = string.Format("{0:#,##0.#####}", officeCurPoint["cur_pt"]);
                    txtPointBack.Password = string.Format("{0:#,##0.#####}", officeCurPoint["cur_pt"]);
                }
                else
                {
                    txtPoint.Text = string.Format("{0:#,##0.#####}", m_dtRowCust["cur_pt"]);
                    txtPointBack.Password = string.Format("{0:#,##0.#####}", m_dtRowCust["cur_pt"]);
                }
            }
            else
            {
                //포인트
                txtPoint.Text = string.Format("{0:#,##0.#####}", m_dtRowCust["cur_pt"]);
                txtPointBack.Password = string.Format("{0:#,##0.#####}", m_dtRowCust["cur_pt"]);
            }

            // With point use on, the customer's point type is loaded and PosViewSync is called
            // with 7 and "0". Otherwise the point index falls back to 0.
            if (m_bPointUseYn == true)
            {
                m_iPointIndex = PointEditTable.GetPointType(GVar.Db, int.Parse(m_dtRowCust["code"].ToString()));
                PosViewSync(7, "0");
            }
            else
            {
                m_iPointIndex = 0;
            }

            // m_iOcode is updated only when this addon is on; otherwise it keeps its earlier
            // value.
            if (GVar.ConfigDB.AddonUniqueSilver)
            {
                m_iOcode = CustomersTable.GetOcode(GVar.Db, int.Parse(m_dtRowCust["code"].ToString()));
            }
        }

        /// <summary>
        /// Resets the customer state: no customer row, no VAT selection and zero balances. Every
        /// element of m_total is set to 0 while the array itself is kept.
        /// </summary>
        private void ClearCustomerInfo()
        {
            m_dtRowCust = null;
            cmbVattype.SelectedIndex = -1;
            txtBalance.Text = "0";
            txtBalanceBack.Password = "0";
            txtBalnLast.Text = "0";
            txtBalnLastBack.Password = "0";
            Array.Clear(m_total, 0, m_total.Length);
        }

        /// <summary>
        /// Starts a new sale; a customer must be chosen first, or a message is shown and focus
        /// returns to the customer finder.
        /// </summary>
        private void btnNewSale_Click(object sender, RoutedEventArgs e)
        {
            if (fbCustomer.Code == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str06939, Properties.Resources.Str01055);
                fbCustomer.Focus();
                return;
            }

            // Only an unsaved sale (MasterIndex -1) that has detail rows can prompt. The setting
            // is stored as bool text, "False" by default, so the question is asked unless it reads
            // "True"; in that case NewSale runs without saving.
            if (MasterIndex == -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
            {
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_신규등록시묻지않기", false.ToString()) == false.ToString())
                {
                    // No keeps the current sale on screen. Yes saves it through SaleDataSave
                    // before the screen is reset.
                    if (MsgBox.ShowYesNo(this, Properties.Resources.Str06940, Properties.Resources.Str04968) == MessageBoxResult.No)
                    {
                        return;
                    }
                    else
                    {
                        SaleDataSave();
                    }
                }
                
            }
            
            NewSale();

            // The setting decides whether the cursor starts on the customer finder or on the item
            // input.
            if (m_bIsFirstCursorCustomer == true)
            {
                fbCustomer.Focus();
            }
            else
            {
                txtInput.Focus();
            }

            // With the PosNewSaleLimit permission, both new-sale buttons are disabled after a new
            // sale starts; this method does not enable them again.
            if (GVar.Auth.PosNewSaleLimit)
            {
                btnNewSale.IsEnabled = false;
                btnNewSale_BestPay.IsEnabled = false;
            }
        }

        /// <summary>
        /// Clears the screen and creates and reloads a master with NewMaster(0) and RefreshMaster.
        /// When RefreshMaster returns false, the totals below are not reset and CalTotalMisu is not
        /// run.
        /// </summary>
        private void NewSale()
        {
            ClearScreen();

            NewMaster(0);
            if (!RefreshMaster(false))
            {
                return;
            }
            txtReturnTotal.Text = string.Format("{0:#,##0.#####}", 0);
            txtPayment.Text = string.Format("{0:#,##0.#####}", 0);

            txtTotDc.Text = string.Format("{0:#,##0.#####}", 0);
            txtTotAmt.Text = string.Format("{0:#,##0.#####}", 0);
            txtTotQty.Text = string.Format("{0:#,##0.#####}", 0);
            txtTot.Text = string.Format("{0:#,##0.#####}", 0);


            // The tax refund switch is reset only when the addon is on and POS_Van equals 3. The
            // reset sets the background to a light grey, the label to black, the state to off and
            // the amount to 0.
            if (GVar.ConfigDB.AddonTaxRefund == true)
            {
                if (Properties.Settings.Default.POS_Van == 3)
                {
                    btnPay_TaxRefund_Switch.Background = new SolidColorBrush(Color.FromArgb(255, 233, 234, 236));
                    lbTaxRefund.Foreground = Brushes.Black;
                    m_bIsTaxRefundState = false;
                    txtTaxRefund.Text = "0";
                }
            }

            // Runs last, after every total on screen has been zeroed.
            CalTotalMisu();
        }

        /// <summary>
        /// Handles the end of a customer search; a failed search changes nothing.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (succ == false)
            {
                return;
            }
            CustChange();
            txtInput.Focus();

            // The customer memo opens automatically when this setting's text is "True".
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_거래처메모활성화_자동", false.ToString()) == true.ToString())
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnMemo);
            }

            // With project management on, the project finder is limited to the selected customer's
            // code.
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt();
            }
        }
    }
}
