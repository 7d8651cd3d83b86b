/*
 * Applies a bundle (묶음) discount to the open sale's detail table when a product is scanned. It
 * finds every bundle master that includes the product and is active on the trade date. It then
 * gathers the detail rows of those bundles' products that are not yet bundled and, once their
 * quantity reaches the bundle size, rewrites them. Rows are copied or split so the bundle's units
 * carry the "B" flag; a priced bundle gets a zero-quantity discount line, and a bundle with no
 * price turns surplus units into zero-priced gift rows (slip_type 21). Each change is written to
 * sale_d through InsertDetail, UpdateDetail or direct SQL only when MasterIndex is not -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

namespace J3Main
{
    /// <summary>
    /// PosWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosWindow : Window
    {
        #region =============================== 묶음할인 ( New )
        /// <summary>
        /// Works on m_dtTableDet in place and returns nothing. The first result row supplies the
        /// bundle size, price, master id and name for every decision below, even when the query
        /// returns lines from more than one master.
        /// </summary>
        void BundleDisCount_New(int pcode)
        {
            string strSql = "";

            // The subquery picks the master ids (midx) that contain pcode, and the outer join
            // returns every product line of those masters, so there is one row per bundled
            // product, not only the scanned one. total is the bundle size, paid plus free
            // quantity: qty 2 and discount_qty 1 give total 3.
            strSql = "SELECT bm.midx AS midx, bm.qty AS qty, bm.discount_qty AS discount_qty, bm.price AS price, bd1.pcode, bm.name AS name, (bm.qty + bm.discount_qty) AS total ";
            strSql += ", bm.price";
            strSql += " FROM ((bundle_discount_d AS bd1 ";
            strSql += " INNER JOIN (";
            strSql += " SELECT bd.midx FROM bundle_discount_d AS bd ";
            strSql += " WHERE ";
            strSql += string.Format("bd.pcode = {0} ", pcode);
            strSql += ") AS bd2 ON bd1.midx = bd2.midx) ";
            strSql += "INNER JOIN bundle_discount_m AS bm ON bd1.midx = bm.midx) ";
            strSql += "where ";
            // Both bounds use the same trade date, so only masters whose start and end dates
            // enclose that day (inclusive) come back.
            strSql += string.Format("bm.start_date <= '{0}' AND bm.end_date >= '{1}'", dtpTradeDate.DateTime.ToString("yyyy-MM-dd"), dtpTradeDate.DateTime.ToString("yyyy-MM-dd"));


            // A null table or no rows means the product is in no active bundle, and the sale is
            // left unchanged.
            DataTable dataTable = GVar.Db.GetDataTable(strSql, true, false);
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                // Builds a DataTable.Select expression such as "(pcode = 101 or pcode = 102) and
                // bundle = ''". The bundle = '' term skips detail lines already marked "B", so
                // units used by an earlier bundle are not counted again.
                string strFilter = "";

                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    if (!string.IsNullOrEmpty(strFilter))
                    {
                        strFilter += " or ";
                    }
                    else
                    {
                        strFilter = "(";
                    }

                    strFilter += string.Format("pcode = {0}", dataTable.Rows[i]["pcode"]);
                }
                strFilter += ") and bundle = ''";

                // Select returns a snapshot, so rows added to m_dtTableDet inside the loop below
                // are not revisited by it.
                List<DataRow> filteredRows = m_dtTableDet.Select(strFilter).ToList();

                // 묶음 수량
                int nbundQty = Convert.ToInt32(dataTable.Rows[0]["total"].ToString());

                double GetQtySum = double.Parse(dataTable.Rows[0]["qty"].ToString());
                double GetFQtySum = double.Parse(dataTable.Rows[0]["discount_qty"].ToString());

                // listQty is the sale's total quantity across all eligible products. Nothing
                // changes until it reaches the bundle size: 2 units against a bundle of 3 leave
                // the sale as it is.
                double listQty = 0;


                for (int i = 0; i < filteredRows.Count; i++)
                {
                    listQty += double.Parse(filteredRows[i]["qty"].ToString());
                }

                if (listQty >= nbundQty)
                {
                    double bPrice = Convert.ToDouble(dataTable.Rows[0]["price"].ToString().ToString());
                    // nSeqTot counts units assigned to the bundle so far, sumDetail holds their
                    // regular amount, and bundleSeq holds the seq values of the member rows.
                    // bundleSeq is later written into each member's bundle_seq as a
                    // comma-separated list.
                    double nSeqTot = 0;

                    double sumDetail = 0;

                    List<string> bundleSeq = new List<string>();

                    for (int i = 0; i < filteredRows.Count; i++)
                    {
                        double qty = double.Parse(filteredRows[i]["qty"].ToString());
                        // jPrice uses the price converted to an int, while the split branches
                        // below parse the price as a double.
                        double jPrice = Convert.ToInt32(filteredRows[i]["price"]) * qty;

                        // This row would push the bundle past its size, and Over is the surplus.
                        // Example: bundle size 3, 2 units already counted and a row of 4 give Over
                        // 3, so 1 unit completes the bundle and 3 are left over.
                        if (nSeqTot + qty > nbundQty)
                        {
                            double Over = nSeqTot + qty - nbundQty;

                            // Priced bundle: the row is split into a bundled part and a remainder
                            // with a discount line between them, and the original row is removed.
                            if (bPrice > 0.0)
                            {
                                #region New DataRow
                                DataRow newRow = m_dtTableDet.NewRow();
                                newRow.ItemArray = filteredRows[i].ItemArray.Clone() as object[];
                                // The new seq is the last table row's seq plus one, which relies
                                // on rows being appended in increasing seq order.
                                newRow["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                newRow["qty"] = qty - Over;
                                newRow["price"] = filteredRows[i]["price"];
                                newRow["tot_amt"] = ((qty - Over) * double.Parse(filteredRows[i]["price"].ToString()));
                                newRow["bigo"] = "묶음할인 적용";
                                newRow["bundle"] = "B";
                                newRow["bundle_midx"] = dataTable.Rows[0]["midx"];
                                newRow["bundle_total"] = nbundQty;

                                // CustChangePrice runs before the row is added and inserted, so
                                // both the table and sale_d get whatever price it sets.
                                CustChangePrice(newRow);
                                m_dtTableDet.Rows.Add(newRow);
                                if (MasterIndex != -1)
                                    InsertDetail(newRow);
                                #endregion

                                #region New DataRow1
                                sumDetail += (qty - Over) * double.Parse(filteredRows[i]["price"].ToString());

                                bundleSeq.Add(newRow["seq"].ToString());
                                
                                // Discount line with pcode 1 and quantity 0, whose dc is the
                                // regular amount minus the bundle price and whose tot_amt is the
                                // negative of that. Example: members worth 6000 against a bundle
                                // price of 5000 give dc 1000 and tot_amt -1000.
                                DataRow newRow1 = m_dtTableDet.NewRow();
                                newRow1.ItemArray = filteredRows[i].ItemArray.Clone() as object[];
                                newRow1["pcode"] = 1;
                                newRow1["qty"] = 0;
                                newRow1["seq"] = GMod.ConvertToInt(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                newRow1["midx"] = filteredRows[i]["midx"];
                                newRow1["pname"] = string.Format("묶음할인[{0}]", dataTable.Rows[0]["name"]);
                                newRow1["tot_amt"] = (sumDetail - bPrice) * -1;
                                newRow1["sup_amt"] = 0;
                                newRow1["vat"] = 0;
                                newRow1["price"] = 0;
                                newRow1["slip_type"] = filteredRows[i]["slip_type"];
                                newRow1["pcode1"] = "000000";
                                newRow1["pce_bcode1"] = "";
                                newRow1["bigo"] = "";
                                newRow1["dc"] = sumDetail - bPrice;
                                newRow1["bundle_seq"] = string.Join(", ", bundleSeq.ToArray()); ;

                                m_dtTableDet.Rows.Add(newRow1);
                                if (MasterIndex != -1)
                                    InsertDetail(newRow1);
                                #endregion

                                #region New DataRow2
                                // qty - (qty - Over) reduces to Over, so in the example above this
                                // row holds the 3 surplus units at the original price. Its bundle
                                // field is still empty, copied from the unbundled original, so a
                                // later call can bundle it.
                                DataRow newRow2 = m_dtTableDet.NewRow();
                                newRow2.ItemArray = filteredRows[i].ItemArray.Clone() as object[];
                                newRow2["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                newRow2["qty"] = qty - (qty - Over);
                                newRow2["tot_amt"] = ((qty - (qty - Over)) * double.Parse(newRow2["price"].ToString()));

                                m_dtTableDet.Rows.Add(newRow2);

                                CustChangePrice(newRow2);

                                if (MasterIndex != -1)
                                    InsertDetail(newRow2);
                                #endregion

                                #region Delete DataRow
                                // The original is deleted from sale_d by its old seq and then
                                // dropped from the table, because its units now live in the two
                                // split rows.
                                if (MasterIndex != -1)
                                {
                                    string strSql1 = "";
                                    strSql1 = string.Format("DELETE FROM sale_d WHERE midx = {0} AND seq = {1}", MasterIndex, filteredRows[i]["seq"].ToString());
                                    GVar.Db.ExecuteNonQuery(strSql1);
                                }

                                m_dtTableDet.Rows.Remove(filteredRows[i]);


                                // Rewrites bundle_seq on every member row so each one lists all
                                // members. A seq with no matching row is skipped.
                                for (int j = 0; j < bundleSeq.Count; j++)
                                {
                                    int bundleseq = GMod.ConvertToInt(bundleSeq[j]);
                                    List<DataRow> findRows = m_dtTableDet.Select(string.Format("seq = {0}", bundleseq)).ToList();

                                    if (findRows.Count != 0)
                                    {
                                        findRows[0]["bundle_seq"] = string.Join(", ", bundleSeq.ToArray());
                                    }
                                }
                                bundleSeq.Clear();
                                    #endregion

                                    // Ends the loop, so this path completes at most one bundle per
                                    // call.
                                    break;
                            }
                            else
                            {
                                // Gift bundle with a price of 0 or less. nbundQty - (nbundQty -
                                // Over) reduces to Over, so the original row's qty becomes the
                                // surplus count (3 in the example above), and the row is marked as
                                // bundled.
                                filteredRows[i]["qty"] = nbundQty - (nbundQty - Over);
                                filteredRows[i]["bigo"] = "묶음할인 적용";
                                filteredRows[i]["bundle"] = "B";
                                filteredRows[i]["bundle_midx"] = dataTable.Rows[0]["midx"];
                                filteredRows[i]["bundle_total"] = nbundQty;


                                CustChangePrice(filteredRows[i]);

                                bundleSeq.Add(filteredRows[i]["seq"].ToString());


                                #region New DataRow
                                // Gift row: a copy with quantity Over, slip_type 21, remark "POS
                                // 증정" and every amount set to zero.
                                DataRow newRow = m_dtTableDet.NewRow();
                                newRow.ItemArray = filteredRows[i].ItemArray.Clone() as object[];
                                newRow["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                newRow["qty"] = Over;
                                newRow["slip_type"] = 21;
                                newRow["bigo"] = "POS 증정";
                                newRow["price"] = 0;
                                newRow["sup_amt"] = 0;
                                newRow["vat"] = 0;
                                newRow["dc"] = 0;
                                newRow["tot_amt"] = 0;

                                m_dtTableDet.Rows.Add(newRow);
                                if (MasterIndex != -1)
                                    InsertDetail(newRow);
                                #endregion

                                #region New DataRow
                                // Another copy, also of quantity Over at the original price, with
                                // its bundle fields cleared so it can join a later bundle.
                                DataRow newRow2 = m_dtTableDet.NewRow();
                                newRow2.ItemArray = filteredRows[i].ItemArray.Clone() as object[];
                                newRow2["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                newRow2["qty"] = qty - (qty - Over);
                                newRow2["tot_amt"] = ((qty - (qty - Over)) * double.Parse(newRow2["price"].ToString()));
                                newRow2["bigo"] = "";
                                newRow2["bundle"] = "";
                                newRow2["bundle_midx"] = "";
                                newRow2["bundle_total"] = "";

                                m_dtTableDet.Rows.Add(newRow2);

                                CustChangePrice(newRow2);

                                if (MasterIndex != -1)
                                    InsertDetail(newRow2);
                                #endregion

                                // The original row was changed in place rather than replaced, so
                                // it is updated in sale_d instead of deleted.
                                if (MasterIndex != -1)
                                    UpdateDetail(filteredRows[i], "");

                                for (int j = 0; j < bundleSeq.Count; j++)
                                {
                                    int bundleseq = GMod.ConvertToInt(bundleSeq[j]);
                                    List<DataRow> findRows = m_dtTableDet.Select(string.Format("seq = {0}", bundleseq)).ToList();

                                    if (findRows.Count != 0)
                                    {
                                        findRows[0]["bundle_seq"] = string.Join(", ", bundleSeq.ToArray());
                                    }
                                }

                                bundleSeq.Clear();

                                break;
                            }
                        }

                        // This row fills the bundle exactly: 2 units counted plus a row of 1 for a
                        // bundle of 3.
                        if (nSeqTot + qty == nbundQty)
                        {
                            nSeqTot += qty;
                            sumDetail += jPrice;

                            #region New DataRow
                            // A flagged copy of the row is appended and becomes a bundle member.
                            // In the priced case below, the original is then removed.
                            DataRow newRow = m_dtTableDet.NewRow();
                            newRow.ItemArray = filteredRows[i].ItemArray.Clone() as object[];
                            newRow["seq"] = Convert.ToInt32(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                            newRow["bigo"] = "묶음할인 적용";
                            newRow["bundle"] = "B";
                            newRow["bundle_midx"] = dataTable.Rows[0]["midx"];
                            newRow["bundle_total"] = nbundQty;

                            m_dtTableDet.Rows.Add(newRow);
                            bundleSeq.Add(newRow["seq"].ToString());
                            if (MasterIndex != -1)
                                InsertDetail(newRow);
                            #endregion

                            // Priced bundle: adds a discount line computed as in the overflow
                            // branch, links the members, drops the original row from the table and
                            // stops.
                            if (bPrice != 0)
                            {
                                DataRow newRow1 = m_dtTableDet.NewRow();
                                newRow1.ItemArray = newRow.ItemArray.Clone() as object[];
                                newRow1["pcode"] = 1;
                                newRow1["qty"] = 0;
                                newRow1["seq"] = GMod.ConvertToInt(m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1]["seq"]) + 1;
                                newRow1["midx"] = filteredRows[i]["midx"];
                                newRow1["pname"] = string.Format("묶음할인[{0}]", dataTable.Rows[0]["name"]);
                                newRow1["tot_amt"] = (sumDetail - bPrice) * -1;
                                newRow1["price"] = 0;
                                newRow1["slip_type"] = filteredRows[i]["slip_type"];
                                newRow1["pcode1"] = "000000";
                                newRow1["pce_bcode1"] = "";
                                newRow1["bigo"] = "";
                                newRow1["dc"] = sumDetail - bPrice;
                                newRow1["bundle_seq"] = string.Join(", ", bundleSeq.ToArray());

                                m_dtTableDet.Rows.Add(newRow1);
                                if (MasterIndex != -1)
                                    InsertDetail(newRow1);

                                for (int j = 0; j < bundleSeq.Count; j++)
                                {
                                    int bundleseq = GMod.ConvertToInt(bundleSeq[j]);
                                    List<DataRow> findRows = m_dtTableDet.Select(string.Format("seq = {0}", bundleseq)).ToList();

                                    if (findRows.Count != 0)
                                    {
                                        findRows[0]["bundle_seq"] = string.Join(", ", bundleSeq.ToArray());
                                    }
                                }

                                bundleSeq.Clear();
                                m_dtTableDet.Rows.Remove(filteredRows[i]);

                                break;
                            }
                            else
                            {
                                // Zero-price bundle where this one row is the whole bundle: nover
                                // is 0, so the original's qty becomes 0 and a zero-quantity gift
                                // copy is appended.
                                if (qty == nbundQty)
                                {
                                    double nover = nbundQty - qty;
                                    filteredRows[i]["qty"] = nbundQty - (nbundQty - nover);

                                    #region New DataRow
                                    DataRow newRow2 = m_dtTableDet.NewRow();
                                    newRow2.ItemArray = filteredRows[i].ItemArray.Clone() as object[];
                                    newRow2["qty"] = nover;
                                    newRow2["slip_type"] = 21;
                                    newRow2["bigo"] = "POS 증정";
                                    newRow2["price"] = 0;
                                    newRow2["sup_amt"] = 0;
                                    newRow2["vat"] = 0;
                                    newRow2["dc"] = 0;
                                    newRow2["tot_amt"] = 0;
                                    m_dtTableDet.Rows.Add(newRow2);



                                    if (MasterIndex != -1)
                                        InsertDetail(newRow2);
                                    #endregion
                                }
                                else
                                {
                                    // Otherwise the completing row itself becomes the gift, with
                                    // type 21 and all amounts zero, and sale_d is updated to match
                                    // by midx and seq.
                                    filteredRows[i]["slip_type"] = 21;
                                    filteredRows[i]["bigo"] = "POS 증정";
                                    filteredRows[i]["price"] = 0;
                                    filteredRows[i]["sup_amt"] = 0;
                                    filteredRows[i]["vat"] = 0;
                                    filteredRows[i]["dc"] = 0;
                                    filteredRows[i]["tot_amt"] = 0;

                                    if (MasterIndex != -1)
                                    {
                                        strSql = "";
                                        strSql = string.Format("UPDATE sale_d AS s SET s.price = 0, s.sup_amt = 0, s.vat = 0, s.dc = 0, s.tot_amt = 0, s.slip_type = {0}, s.remarks = '{1}' WHERE s.midx = {2} AND s.seq = {3}",
                                          filteredRows[i]["slip_type"].ToString(), filteredRows[i]["bigo"].ToString(), filteredRows[i]["midx"].ToString(), filteredRows[i]["seq"]);
                                        GVar.Db.ExecuteNonQuery(strSql);
                                    }
                                }
                            }

                            // This zero-price path does not break, so the loop moves to the next
                            // eligible row with nSeqTot already at the bundle size. Any further
                            // row therefore enters the overflow branch with Over equal to its full
                            // quantity.
                            for (int j = 0; j < bundleSeq.Count; j++)
                            {
                                int bundleseq = GMod.ConvertToInt(bundleSeq[j]);
                                List<DataRow> findRows = m_dtTableDet.Select(string.Format("seq = {0}", bundleseq)).ToList();

                                if (findRows.Count != 0)
                                {
                                    findRows[0]["bundle_seq"] = string.Join(", ", bundleSeq.ToArray());
                                }
                            }
                            bundleSeq.Clear();
                        }
                        else
                        {
                            // The row fits inside the bundle, so its units and regular amount are
                            // added and it is flagged in place as a member. This branch makes no
                            // database call.
                            nSeqTot += qty;
                            sumDetail += jPrice;

                            filteredRows[i]["bigo"] = "묶음할인 적용";
                            filteredRows[i]["bundle"] = "B";
                            filteredRows[i]["bundle_midx"] = dataTable.Rows[0]["midx"];
                            filteredRows[i]["bundle_total"] = nbundQty;
                            
                            bundleSeq.Add(filteredRows[i]["seq"].ToString());
                        }
                    }

                    // Called once after the loop, so every row change from every branch is already
                    // in the table.
                    AddSumGridSale();
                }
            }
        }
        #endregion
    }
}
