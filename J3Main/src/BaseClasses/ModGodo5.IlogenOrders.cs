/*
 * Turns order data into rows of one fixed delivery table: sender, masked and unmasked receiver
 * data, a three-digit freight code, area flags from an address lookup, a price and a freight
 * label. ilogen_DeliveryTrans_Ord_Total works on a caller-supplied table of detail rows and emits
 * one row per run of consecutive rows, while ilogen_DeliveryTrans_Ord queries three tables for one
 * order key and emits a single row. Both start from a copy of the schema made by
 * GetGodo5ilogenDeliveryEmptyTable and read branch and sales data once. Both share the same
 * freight mapping, area-flag handling and label building. GVar.ConfigDB.AddonGodo5 and
 * AddonSaleInvoiceYn decide which optional columns exist, so the schema and every writer must test
 * the same flags.
 */
using System;
using System.Linq;
using System.Windows;
using System.Data;
using System.Windows.Controls;
using MjLib;
using Newtonsoft.Json;
using System.Linq.Expressions;

namespace J3Main.BaseClasses
{
    public static partial class ModGodo5
    {
        /// <summary>
        /// Works in two passes. The first folds consecutive _MainTable rows into dtDellTable, one
        /// row per group, keeping a joined key list and a line count. The second maps each group
        /// onto the output schema. Sender fields come from row 0 of _dtOrderTable, so that table
        /// needs at least one row. _bSaleYn switches key tokens to "seq:subseq" when
        /// AddonSaleInvoiceYn is on, and it copies s_type and subseq, which _MainTable must then
        /// contain. Returns false with _outTable null when no group is formed.
        /// </summary>
        public static bool ilogen_DeliveryTrans_Ord_Total(DataTable _MainTable, DataTable _dtOrderTable, out DataTable _outTable, bool _bSaleYn = false)
        {
            // The "Old" variables hold the previous row's values; comparing against them is how a
            // group boundary is detected.
            string sOldMidx = string.Empty;
            string sMidx = string.Empty;
            string sOldInvoicenum = string.Empty;
            string sInvoicenum = string.Empty;
            string sOldOinvoicenum = string.Empty;
            string sOinvoicenum = string.Empty;
            // sDetailSno is the key list of the group that is still open, pname is its first
            // product name, and iGoodscnt counts the lines after the first. All three are written
            // into the group's row only when the group is closed.
            string sDetailSno = string.Empty;
            string pname = string.Empty;
            int iGoodscnt = 0;
            int i = 0;
            string sRePname = string.Empty;

            // Setting this first means every false return leaves the out parameter null.
            _outTable = null;
            DataTable dtDellTable = new DataTable();
            // Clone copies the columns but no rows. The two extra columns receive each group's
            // joined key list and its line count when the group is flushed.
            dtDellTable = _MainTable.Clone();
            dtDellTable.Columns.Add(new DataColumn("detail_sno_temp", typeof(string)));
            dtDellTable.Columns.Add(new DataColumn("goodscnt", typeof(int)));

            for (i = 0; i < _MainTable.Rows.Count; i++)
            {
                DataRow ro = _MainTable.Rows[i];
                sMidx = ro["midx"].ToString();
                sOinvoicenum = ro["invoiceno_det_moto"].ToString(); //원송장에 대해서만 체크처리 한다.
                // Only adjacent rows are compared, so rows of one order that are not consecutive
                // form separate groups; the caller's row order decides the grouping. On the first
                // row both "Old" values are empty, so a group opens unless midx and
                // invoiceno_det_moto are also empty.
                if (sMidx != sOldMidx || sOldOinvoicenum != sOinvoicenum)
                {
                    // Clearing sOldInvoicenum makes the test below true for any non-empty
                    // invoicenum. A boundary row with an empty invoicenum adds no group row.
                    sOldInvoicenum = string.Empty;
                    sInvoicenum = ro["invoicenum"].ToString();
                    if (sInvoicenum != sOldInvoicenum)
                    {
                        // Closes the previous group. The last row in dtDellTable is that group's
                        // own row, because group rows are appended in order and nothing else is
                        // added in between.
                        if (sDetailSno != "")
                        {
                            dtDellTable.Rows[dtDellTable.Rows.Count - 1]["detail_sno_temp"] = sDetailSno;
                            sDetailSno = string.Empty;
                            if (iGoodscnt > 0)
                            {
                                // Example: lines "Apple", then two more rows under the same
                                // invoice, give iGoodscnt 2. The row then gets pname "Apple 외 2건"
                                // and goodscnt 3.
                                pname = pname + " 외 " + iGoodscnt.ToString() + "건";
                            }
                            dtDellTable.Rows[dtDellTable.Rows.Count - 1]["pname"] = pname;
                            dtDellTable.Rows[dtDellTable.Rows.Count - 1]["goodscnt"] = (iGoodscnt + 1);
                            pname = string.Empty;
                            iGoodscnt = 0;
                        }
                        DataRow cloneRow = dtDellTable.NewRow();
                        // dtDellTable has godo5_key_c only if _MainTable has it, so under
                        // AddonGodo5 outside sale mode the source must carry that column.
                        if (GVar.ConfigDB.AddonGodo5 && !_bSaleYn)
                        {
                            cloneRow["godo5_key_c"] = ro["godo5_key_c"];
                        }
                        cloneRow["midx"] = ro["midx"];
                        cloneRow["seq"] = ro["seq"];
                        cloneRow["pname"] = ro["pname"];
                        cloneRow["invoiceno_det_moto"] = ro["invoiceno_det_moto"];
                        cloneRow["invoicenum"] = ro["invoicenum"];
                        cloneRow["shipcharge"] = ro["shipcharge"];
                        cloneRow["consignee_name"] = ro["consignee_name"];
                        cloneRow["consignee_zipcode"] = ro["consignee_zipcode"];
                        cloneRow["consignee_addr_m"] = ro["consignee_addr_m"];
                        cloneRow["consignee_addr_d"] = ro["consignee_addr_d"];
                        cloneRow["consignee_telno"] = ro["consignee_telno"];
                        cloneRow["consignee_hpno"] = ro["consignee_hpno"];
                        cloneRow["transport_msg"] = ro["transport_msg"];
                        cloneRow["freight_term"] = ro["freight_term"];

                        // Only for these two database users in sale mode, and only when the source
                        // has the column. The second pass reads the code back under the same test.
                        if ((GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel")) & _bSaleYn && _MainTable.Columns.Contains("invoiceno_frt_dv_cd"))
                        {
                            cloneRow["invoiceno_frt_dv_cd"] = ro["invoiceno_frt_dv_cd"];
                        }

                        // Starts a fresh key list with one token: "seq:subseq" when sale invoices
                        // are enabled and _bSaleYn is set, otherwise "seq". It assigns rather than
                        // appends because the flush above has just emptied the list.
                        if (GVar.ConfigDB.AddonSaleInvoiceYn)
                        {
                            if (_bSaleYn)
                            {
                                sDetailSno = ro["seq"].ToString() + ":" + ro["subseq"].ToString();
                            }
                            else
                            {
                                sDetailSno = ro["seq"].ToString();
                            }
                        }
                        else
                        {
                            sDetailSno = ro["seq"].ToString();
                        }


                        // The first row's name is the group's base name; later rows only raise
                        // iGoodscnt.
                        pname = ro["pname"].ToString();
                        if (_bSaleYn)
                        {
                            cloneRow["s_type"] = ro["s_type"].ToString();
                            cloneRow["subseq"] = ro["subseq"];
                        }
                        dtDellTable.Rows.Add(cloneRow);
                        // Later rows with this invoicenum and the same midx and moto now append to
                        // this group instead of opening a new one.
                        sOldInvoicenum = sInvoicenum;
                    }
                    // Both values are updated even when no row was added, so the next row of the
                    // same order goes to the else branch.
                    sOldMidx = sMidx;
                    sOldOinvoicenum = sOinvoicenum;
                }
                else
                {
                    // Same order and same original invoice: a changed invoicenum opens a new group
                    // inside that order, while an unchanged one appends to the open group.
                    sInvoicenum = ro["invoicenum"].ToString();
                    if (sInvoicenum != sOldInvoicenum)
                    {
                        if (sDetailSno != "")
                        {
                            dtDellTable.Rows[dtDellTable.Rows.Count - 1]["detail_sno_temp"] = sDetailSno;
                            sDetailSno = string.Empty;
                            if (iGoodscnt > 0)
                            {
                                pname = pname + " 외 " + iGoodscnt.ToString() + "건";
                            }
                            dtDellTable.Rows[dtDellTable.Rows.Count - 1]["pname"] = pname;
                            dtDellTable.Rows[dtDellTable.Rows.Count - 1]["goodscnt"] = (iGoodscnt + 1);
                            pname = string.Empty;
                            iGoodscnt = 0;
                        }

                        DataRow cloneRow = dtDellTable.NewRow();
                        if (GVar.ConfigDB.AddonGodo5 && !_bSaleYn)
                        {
                            cloneRow["godo5_key_c"] = ro["godo5_key_c"];
                        }
                        cloneRow["midx"] = ro["midx"];
                        cloneRow["seq"] = ro["seq"];
                        cloneRow["pname"] = ro["pname"];
                        cloneRow["invoiceno_det_moto"] = ro["invoiceno_det_moto"];
                        cloneRow["invoicenum"] = ro["invoicenum"];
                        cloneRow["shipcharge"] = ro["shipcharge"];
                        cloneRow["consignee_name"] = ro["consignee_name"];
                        cloneRow["consignee_zipcode"] = ro["consignee_zipcode"];
                        cloneRow["consignee_addr_m"] = ro["consignee_addr_m"];
                        cloneRow["consignee_addr_d"] = ro["consignee_addr_d"];
                        cloneRow["consignee_telno"] = ro["consignee_telno"];
                        cloneRow["consignee_hpno"] = ro["consignee_hpno"];
                        cloneRow["transport_msg"] = ro["transport_msg"];
                        cloneRow["freight_term"] = ro["freight_term"];

                        if ((GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel")) & _bSaleYn && _MainTable.Columns.Contains("invoiceno_frt_dv_cd"))
                        {
                            cloneRow["invoiceno_frt_dv_cd"] = ro["invoiceno_frt_dv_cd"];
                        }

                        if (_bSaleYn)
                        {
                            cloneRow["s_type"] = ro["s_type"].ToString();
                            cloneRow["subseq"] = ro["subseq"];
                        }

                        // After the flush above sDetailSno is empty, so this starts the new
                        // group's list with a single token, in the same format as the first
                        // branch.
                        if (GVar.ConfigDB.AddonSaleInvoiceYn)
                        {
                            if (_bSaleYn)
                            {
                                if (sDetailSno == "")
                                {
                                    sDetailSno = ro["seq"].ToString() + ":" + ro["subseq"].ToString();
                                }
                                else
                                {
                                    sDetailSno = sDetailSno + ";" + ro["seq"].ToString() + ":" + ro["subseq"].ToString();
                                }
                            }
                            else
                            {
                                if (sDetailSno == "")
                                {
                                    sDetailSno = ro["seq"].ToString();
                                }
                                else
                                {
                                    sDetailSno = sDetailSno + ";" + ro["seq"].ToString();
                                }
                            }
                        }
                        else
                        {
                            if (sDetailSno == "")
                            {
                                sDetailSno = ro["seq"].ToString();
                            }
                            else
                            {
                                sDetailSno = sDetailSno + ";" + ro["seq"].ToString();
                            }
                        }
                        // Normally pname was emptied by the flush, so the new group takes this
                        // row's name and iGoodscnt stays 0.
                        if (pname == "")
                        {
                            pname = ro["pname"].ToString();
                        }
                        else
                        {
                            iGoodscnt = iGoodscnt + 1;
                        }
                        dtDellTable.Rows.Add(cloneRow);
                        sOldInvoicenum = sInvoicenum;
                    }
                    else
                    {
                        // Same invoice: appends this row's token with ";", for example "1;2;3", or
                        // "1:1;2:1" in sale mode.
                        if (GVar.ConfigDB.AddonSaleInvoiceYn)
                        {
                            if (_bSaleYn)
                            {
                                if (sDetailSno == "")
                                {
                                    sDetailSno = ro["seq"].ToString() + ":" + ro["subseq"].ToString();
                                }
                                else
                                {
                                    sDetailSno = sDetailSno + ";" + ro["seq"].ToString() + ":" + ro["subseq"].ToString();
                                }
                            }
                            else
                            {
                                if (sDetailSno == "")
                                {
                                    sDetailSno = ro["seq"].ToString();
                                }
                                else
                                {
                                    sDetailSno = sDetailSno + ";" + ro["seq"].ToString();
                                }
                            }
                        }
                        else
                        {
                            if (sDetailSno == "")
                            {
                                sDetailSno = ro["seq"].ToString();
                            }
                            else
                            {
                                sDetailSno = sDetailSno + ";" + ro["seq"].ToString();
                            }
                        }
                        // Keeps the first non-empty name and counts each further row, which gives
                        // the "외 N건" suffix when the group closes.
                        if (pname == "")
                        {
                            pname = ro["pname"].ToString();
                        }
                        else
                        {
                            iGoodscnt = iGoodscnt + 1;
                        }
                    }
                }
            }

            if (dtDellTable == null)
            {
                return false;
            }
            // No group was formed, for example from an empty _MainTable, so the method returns
            // false and _outTable stays null.
            if (dtDellTable.Rows.Count == 0)
            {
                return false;
            }
            // The loop closes a group only when the next one starts, so the last group is flushed
            // here the same way.
            if (sDetailSno != "")
            {
                dtDellTable.Rows[dtDellTable.Rows.Count - 1]["detail_sno_temp"] = sDetailSno;
                sDetailSno = string.Empty;
                if (iGoodscnt > 0)
                {
                    pname = pname + " 외 " + iGoodscnt.ToString() + "건";
                }
                dtDellTable.Rows[dtDellTable.Rows.Count - 1]["pname"] = pname;
                dtDellTable.Rows[dtDellTable.Rows.Count - 1]["goodscnt"] = (iGoodscnt + 1);
                pname = string.Empty;
                iGoodscnt = 0;
            }

            // Copy gives this method its own empty table with the config-dependent column set.
            DataTable dtReturn = GetGodo5ilogenDeliveryEmptyTable().Copy();
            DataTable dtBaseAddInfo;
            string sBranCd = string.Empty;
            string sBranNm = string.Empty;
            string sSaleCd = string.Empty;
            string sSaleNm = string.Empty;
            // Fetched once and only row 0 is used, so every output row gets the same branch and
            // sales values. A null or empty result leaves all four blank.
            ModIlogen.W_CSharp_NTx_Get_FixCustSales(out dtBaseAddInfo);
            if (dtBaseAddInfo == null)
            {
                sBranCd = "";
                sBranNm = "";
                sSaleCd = "";
                sSaleNm = "";
            }
            else if (dtBaseAddInfo.Rows.Count > 0)
            {
                sBranCd = dtBaseAddInfo.Rows[0]["BRAN_CD"].ToString();
                sBranNm = dtBaseAddInfo.Rows[0]["BRAN_NM"].ToString();
                sSaleCd = dtBaseAddInfo.Rows[0]["SALES_CD"].ToString();
                sSaleNm = dtBaseAddInfo.Rows[0]["SALES_NM"].ToString();
            }
            else
            {
                sBranCd = "";
                sBranNm = "";
                sSaleCd = "";
                sSaleNm = "";
            }

            // Second pass: one output row per grouped row, in group order.
            for (i = 0; i < dtDellTable.Rows.Count; i++)
            {
                DataTable dtGetEleven = null;
                DataRow ro = dtDellTable.Rows[i];

                DataRow nRow = dtReturn.NewRow();
                nRow["orderNo"] = ro["midx"].ToString();//주문번호. 대표주문번호로 주문 조회/수정시 Key
                // detail_sno gets only the seq of the group's first row; the full joined list goes
                // to detail_sno_temp further down.
                nRow["detail_sno"] = ro["seq"].ToString();
                nRow["userID"] = string.Empty;
                nRow["passWord"] = string.Empty;
                nRow["printYn"] = "Y";
                nRow["invoice"] = ro["invoiceno_det_moto"].ToString();
                nRow["fixCustCd"] = string.Empty;
                // Every group gets the sender from row 0 of _dtOrderTable. Zip codes are written
                // only when non-empty, so an empty zip leaves the column null instead of "".
                nRow["sndCustNm"] = _dtOrderTable.Rows[0]["comp_name"].ToString(); //송하인
                nRow["sndTelNo"] = _dtOrderTable.Rows[0]["telno1"].ToString();
                nRow["sndHandNo"] = _dtOrderTable.Rows[0]["hpno"].ToString();
                if (_dtOrderTable.Rows[0]["zipcode"].ToString() != "")
                {
                    nRow["sndZipCd"] = _dtOrderTable.Rows[0]["zipcode"].ToString();
                }
                nRow["sndZipSeq"] = string.Empty;
                nRow["sndCustAddr1"] = _dtOrderTable.Rows[0]["addr_m"].ToString();
                nRow["sndCustAddr2"] = _dtOrderTable.Rows[0]["addr_d"].ToString();
                // IlogenAsterisk is called with mode 1 for the name and mode 2 for the phone
                // numbers. The unmasked values are kept in the *_Real columns.
                nRow["rcvCustNm"] = IlogenAsterisk(1, ro["consignee_name"].ToString()); //수하인
                nRow["rcvTelNo"] = IlogenAsterisk(2, ro["consignee_telno"].ToString());
                nRow["rcvHandNo"] = IlogenAsterisk(2, ro["consignee_hpno"].ToString());
                nRow["rcvCustNm_Real"] = ro["consignee_name"].ToString(); //수하인
                nRow["rcvTelNo_Real"] = ro["consignee_telno"].ToString();
                nRow["rcvHandNo_Real"] = ro["consignee_hpno"].ToString();
                if (ro["consignee_zipcode"].ToString() != "")
                {
                    nRow["rcvZipCd"] = ro["consignee_zipcode"].ToString();
                }
                nRow["rcvZipSeq"] = string.Empty;
                nRow["rcvCustAddr1"] = ro["consignee_addr_m"].ToString();
                nRow["rcvCustAddr2"] = ro["consignee_addr_d"].ToString();
                
                // freight_term is the starting value; for the two database users in sale mode it
                // can be replaced below.
                string sFreightType = ro["freight_term"].ToString();
              
                // Division code "1" stays "1", "2" stays "2", and "3" becomes "0". Any other code
                // keeps the row's freight_term.
                if ((GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel")) & _bSaleYn && ro.Table.Columns.Contains("invoiceno_frt_dv_cd"))
                {
                    switch (ro["invoiceno_frt_dv_cd"].ToString())
                    {
                        case ("1"):
                            sFreightType = "1";
                            break;
                        case ("2"):
                            sFreightType = "2";
                            break;
                        case ("3"):
                            sFreightType = "0";
                            break;
                        default:
                            break;

                    }

                }

                // Maps "0" to "030", "1" to "010" and "2" to "020". Any other value leaves
                // freightType unset; its ToString() is then "", so no freight label is chosen
                // below.
                if (sFreightType == "0")
                {
                    nRow["freightType"] = "030";
                }
                else if (sFreightType == "1")
                {
                    nRow["freightType"] = "010";
                }
                else if (sFreightType == "2")
                {
                    nRow["freightType"] = "020";
                }
                // qty is "1" per group whatever the number of lines merged into it.
                nRow["qty"] = "1";

                // ConvertToDouble's result is stored as text, because priceAmt is a string column.
                // The double shipcharge column is filled only for the two database users in sale
                // mode.
                nRow["priceAmt"] = GMod.ConvertToDouble(ro["shipcharge"].ToString());
                if ((GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel")) & _bSaleYn)
                {
                    nRow["shipcharge"] = GMod.ConvertToDouble(ro["shipcharge"].ToString());
                }

                string sFullAddr = string.Empty;

                sFullAddr = string.Empty;
                sFullAddr = ro["consignee_addr_m"].ToString();
                // The detail address is added to the lookup text only with AddonAllalor. Otherwise
                // only the main address decides the area flags.
                if (GVar.ConfigDB.AddonAllalor && ro["consignee_addr_d"].ToString() != "")
                {
                    sFullAddr += " " + ro["consignee_addr_d"].ToString();
                }

                // Only row 0 of the lookup result is used, and its columns A1 to A7 drive the
                // flags below.
                dtGetEleven = IlogenRcvDivcd(sFullAddr);

                // sFullAddr is reused from here on to build the freight label text, no longer the
                // address.
                sFullAddr = string.Empty;
                if (nRow["freightType"].ToString() == "010")
                {
                    sFullAddr = "선불";
                }
                else if (nRow["freightType"].ToString() == "020")
                {
                    sFullAddr = "착불";
                }
                else if (nRow["freightType"].ToString() == "030")
                {
                    sFullAddr = "신용";
                }

                if (dtGetEleven != null)
                {
                    if (dtGetEleven.Rows.Count > 0)
                    {
                        // The seven flags are copied as-is, and A1 is also used as the receiving
                        // branch code.
                        nRow["a1"] = dtGetEleven.Rows[0]["A1"].ToString();
                        nRow["a2"] = dtGetEleven.Rows[0]["A2"].ToString();
                        nRow["a3"] = dtGetEleven.Rows[0]["A3"].ToString();
                        nRow["a4"] = dtGetEleven.Rows[0]["A4"].ToString();
                        nRow["a5"] = dtGetEleven.Rows[0]["A5"].ToString();
                        nRow["a6"] = dtGetEleven.Rows[0]["A6"].ToString();
                        nRow["a7"] = dtGetEleven.Rows[0]["A7"].ToString();
                        nRow["rcvBranCd"] = dtGetEleven.Rows[0]["A1"].ToString();
                        // When A5 is "Y", airAmtType copies the freight code and the label gets a
                        // prefix, so "선불" becomes "제주선불".
                        if (dtGetEleven.Rows[0]["A5"].ToString() == "Y")//제주지역여부
                        {
                            nRow["airAmtType"] = nRow["freightType"];
                            sFullAddr = "제주" + sFullAddr;
                        }
                        // shipAmtYn is set to "010" for every freight code except "020". Prefixes
                        // stack: A5 and A6 set with "010" gives "(해운지역)제주선불".
                        if (dtGetEleven.Rows[0]["A6"].ToString() == "Y" || dtGetEleven.Rows[0]["A7"].ToString() == "Y")//해운지역 || 도서산간여부
                        {
                            if (nRow["freightType"].ToString() != "020")
                            {
                                nRow["shipAmtYn"] = "010";
                            }
                            if (dtGetEleven.Rows[0]["A6"].ToString() == "Y" && dtGetEleven.Rows[0]["A7"].ToString() == "Y")
                            {
                                sFullAddr = "(산간/해운)" + sFullAddr;
                            }
                            else if (dtGetEleven.Rows[0]["A6"].ToString() == "Y")
                            {
                                sFullAddr = "(해운지역)" + sFullAddr;
                            }
                            else if (dtGetEleven.Rows[0]["A7"].ToString() == "Y")
                            {
                                sFullAddr = "(산간지역)" + sFullAddr;
                            }
                        }
                        // Example: shipcharge 3000 with freightType "020" and A7 "Y" gives
                        // priceAmt 3500. double.Parse reads back the text stored above.
                        if (nRow["freightType"].ToString() == "020")
                        {
                            if (dtGetEleven.Rows[0]["A7"].ToString() == "Y")//산간지역일때는 500원이 추가된다.
                            {
                                nRow["priceAmt"] = double.Parse(nRow["priceAmt"].ToString()) + 500;
                            }
                        }
                        nRow["extraAmt"] = "0";
                    }
                    else
                    {
                        // With an empty lookup result, the area fields are blanked and a1 to a7
                        // stay unset.
                        nRow["rcvBranCd"] = "";
                        nRow["extraAmt"] = "0";
                        nRow["airAmtType"] = "";
                        nRow["shipAmtYn"] = "";
                    }
                }
                else
                {
                    // A null lookup result gets the same blanks as an empty one.
                    nRow["rcvBranCd"] = "";
                    nRow["extraAmt"] = "0";
                    nRow["airAmtType"] = "";
                    nRow["shipAmtYn"] = "";
                }
                
                // The label is joined with a space to IlogenGetFreigth's text for the final price.
                // An unset freightType gives a label that starts with the area prefixes or the
                // space.
                sFullAddr = sFullAddr + " " + IlogenGetFreigth(nRow["priceAmt"].ToString());
                nRow["freightcode"] = sFullAddr;
                nRow["goodsNm"] = ro["pname"].ToString();
                // Grouped rows always carry goodsAmt 0; only the single-order builder sums line
                // amounts.
                nRow["goodsAmt"] = 0;
                // The pickup date is today's local date, formatted as yyyy-MM-dd.
                nRow["takeDt"] = DateTime.Now.ToString("yyyy-MM-dd");
                nRow["remarks"] = ro["transport_msg"].ToString();
                // fixTakeNo repeats the order key that is already in orderNo.
                nRow["fixTakeNo"] = ro["midx"].ToString();
                nRow["detail_sno_temp"] = ro["detail_sno_temp"];
                nRow["useyn"] = 1;
                // The output always says "1"; the merged line count stays only in dtDellTable's
                // goodscnt and in the "외 N건" name.
                nRow["goodscnt"] = "1";
                // One lookup call per group, keyed on the receiver's main address.
                nRow["salesnm"] = ModIlogen.W_PHP_NTx_DlvSalesNm_Get_Select(nRow["rcvCustAddr1"].ToString());
                nRow["bran_cd"] = sBranCd;
                nRow["bran_nm"] = sBranNm;
                nRow["sales_cd"] = sSaleCd;
                nRow["sales_nm"] = sSaleNm;

                // Guarded by the same flag that adds godo5_key_c to the schema; without AddonGodo5
                // the column does not exist and writing it would throw.
                if (GVar.ConfigDB.AddonGodo5 && !_bSaleYn)
                {
                    nRow["godo5_key_c"] = ro["godo5_key_c"];
                }

                // s_type exists in the schema only under AddonSaleInvoiceYn, hence both tests.
                if (GVar.ConfigDB.AddonSaleInvoiceYn)
                {
                    if (_bSaleYn)
                    {
                        nRow["s_type"] = ro["s_type"].ToString();
                    }
                }

                dtReturn.Rows.Add(nRow);
            }

            // Hands back a copy, so the caller's table is independent of dtReturn.
            _outTable = dtReturn.Copy();

            return true;
        }


        /// <summary>
        /// Builds a single output row for the order with key _iKey from three queries: the order
        /// header for the receiver, offices for the sender, and the order lines for name and
        /// amount. Any empty or null result, or a non-numeric ocode, returns false with a message
        /// in _sErrMsg and leaves _outTable null. On success _outTable holds one row.
        /// </summary>
        public static bool ilogen_DeliveryTrans_Ord(int _iKey, out DataTable _outTable, out string _sErrMsg)
        {
            _outTable = null;
            _sErrMsg = string.Empty;
            string query = string.Empty;
            string sPName = string.Empty;
            string sFullAddr = string.Empty;
            double dSumAmt = 0;
            int iCnt = 0;

            DataTable dtMain = null;
            DataTable dtOffice = null;
            DataTable dtGod = null;

            query = string.Empty;
            query = "SELECT";
            query += " a.ocode, a.ccode,";
            query += " a.consignee_name, a.consignee_zipcode, a.consignee_addr_m,";
            query += " a.consignee_addr_d, a.consignee_telno, a.consignee_hpno, a.transport_msg, a.freight_term";
            query += " FROM sale_ord_m AS a";
            query += " WHERE";
            query += " a.midx = " + _iKey.ToString();
            dtMain = GVar.Db.GetDataTable(query, true, false);
            if (dtMain == null)
            {
                _sErrMsg = "해당 주문자료의 수하인정보를 가져오지 못하였습니다.\n" +
                    "확인 후 다시 시도하여 주십시오.";
                return false;
            }
            if (dtMain.Rows.Count == 0)
            {
                _sErrMsg = "해당 주문자료의 수하인정보를 가져오지 못하였습니다.\n" +
                    "확인 후 다시 시도하여 주십시오.";
                return false;
            }

            long lOcode;
            // ocode must parse as a long. Otherwise the method stops before querying offices and
            // reports the sender error.
            if (!long.TryParse(dtMain.Rows[0]["ocode"].ToString(), out lOcode))
            {
                _sErrMsg = "해당 주문자료의 송하인정보를 가져오지 못하였습니다.\n" +
                    "확인 후 다시 시도하여 주십시오.";
                return false;
            }

            query = string.Empty;
            query = "SELECT a.comp_name, a.zipcode, a.addr_m, a.addr_d, a.telno1, a.telno2, a.hpno";
            query += " FROM offices AS a";
            query += " WHERE";
            // The sender row is the offices entry whose code equals the order's ocode; only row 0
            // is used.
            query += " a.code = " + lOcode.ToString();
            dtOffice = GVar.Db.GetDataTable(query, true, false);
            if (dtOffice == null)
            {
                _sErrMsg = "해당 주문자료의 송하인정보를 가져오지 못하였습니다.\n" +
                       "확인 후 다시 시도하여 주십시오.";
                return false;
            }
            if (dtOffice.Rows.Count == 0)
            {
                _sErrMsg = "해당 주문자료의 송하인정보를 가져오지 못하였습니다.\n" +
                    "확인 후 다시 시도하여 주십시오.";
                return false;
            }

            query = string.Empty;
            query = "SELECT";
            query += " a.pname, a.tot_amt, a.qty, a.tot_amt";
            query += " FROM sale_ord_d AS a";
            query += " WHERE";
            query += " a.midx = " + _iKey.ToString();
            // Ordering by seq makes the first non-empty line name the one with the lowest seq.
            query += " ORDER BY a.seq";
            dtGod = GVar.Db.GetDataTable(query, true, false);
            if (dtGod == null)
            {
                _sErrMsg = "해당 주문자료의 상품정보를 가져오지 못하였습니다.\n" +
                    "확인 후 다시 시도하여 주십시오.";
                return false;
            }
            if (dtGod.Rows.Count == 0)
            {
                _sErrMsg = "해당 주문자료의 상품정보를 가져오지 못하였습니다.\n" +
                       "확인 후 다시 시도하여 주십시오.";
                return false;
            }

            // iCnt counts every line, including lines with an empty name, and drives the "외 N건"
            // suffix.
            iCnt = dtGod.Rows.Count;


            // Each tot_amt must parse as a number, because double.Parse throws on empty or null
            // text instead of returning false.
            for (int i = 0; i < dtGod.Rows.Count; i++)
            {
                if (sPName == "")
                {
                    sPName = dtGod.Rows[i]["pname"].ToString();
                }
                dSumAmt = dSumAmt + double.Parse(dtGod.Rows[i]["tot_amt"].ToString());
            }

            string sBranCd = string.Empty;
            string sBranNm = string.Empty;
            string sSaleCd = string.Empty;
            string sSaleNm = string.Empty;
            DataTable dtBaseAddInfo;
            ModIlogen.W_CSharp_NTx_Get_FixCustSales(out dtBaseAddInfo);
            if (dtBaseAddInfo == null)
            {
                sBranCd = "";
                sBranNm = "";
                sSaleCd = "";
                sSaleNm = "";
            }
            else if (dtBaseAddInfo.Rows.Count > 0)
            {
                sBranCd = dtBaseAddInfo.Rows[0]["BRAN_CD"].ToString();
                sBranNm = dtBaseAddInfo.Rows[0]["BRAN_NM"].ToString();
                sSaleCd = dtBaseAddInfo.Rows[0]["SALES_CD"].ToString();
                sSaleNm = dtBaseAddInfo.Rows[0]["SALES_NM"].ToString();
            }
            else
            {
                sBranCd = "";
                sBranNm = "";
                sSaleCd = "";
                sSaleNm = "";
            }

            // Example: three lines named "Apple", "Pear" and "Plum" give "Apple 외 2건".
            if (iCnt > 1)
            {
                sPName = sPName + " 외 " + (iCnt - 1).ToString() + "건";
            }

            DataTable dtReturn = GetGodo5ilogenDeliveryEmptyTable().Copy();
            DataTable dtGetEleven;
            // This row sets no orderNo, detail_sno, fixTakeNo, detail_sno_temp, godo5_key_c or
            // s_type, and its invoice is empty.
            DataRow nRow = dtReturn.NewRow();
            nRow["printYn"] = "Y";
            nRow["invoice"] = string.Empty;
            nRow["fixCustCd"] = string.Empty;
            nRow["sndCustNm"] = dtOffice.Rows[0]["comp_name"].ToString(); //송하인
            nRow["sndTelNo"] = dtOffice.Rows[0]["telno1"].ToString();
            nRow["sndHandNo"] = dtOffice.Rows[0]["hpno"].ToString();
            if (dtOffice.Rows[0]["zipcode"].ToString() != "")
            {
                nRow["sndZipCd"] = dtOffice.Rows[0]["zipcode"].ToString();
            }
            nRow["sndZipSeq"] = string.Empty;
            nRow["sndCustAddr1"] = dtOffice.Rows[0]["addr_m"].ToString();
            nRow["sndCustAddr2"] = dtOffice.Rows[0]["addr_d"].ToString();
            nRow["rcvCustNm"] = IlogenAsterisk(1, dtMain.Rows[0]["consignee_name"].ToString()); //수하인
            nRow["rcvTelNo"] = IlogenAsterisk(2, dtMain.Rows[0]["consignee_telno"].ToString());
            nRow["rcvHandNo"] = IlogenAsterisk(2, dtMain.Rows[0]["consignee_hpno"].ToString());
            nRow["rcvCustNm_Real"] = dtMain.Rows[0]["consignee_name"].ToString(); //수하인
            nRow["rcvTelNo_Real"] = dtMain.Rows[0]["consignee_telno"].ToString();
            nRow["rcvHandNo_Real"] = dtMain.Rows[0]["consignee_hpno"].ToString();
            if (dtMain.Rows[0]["consignee_zipcode"].ToString() != "")
            {
                nRow["rcvZipCd"] = dtMain.Rows[0]["consignee_zipcode"].ToString();
            }
            nRow["rcvZipSeq"] = string.Empty;
            nRow["rcvCustAddr1"] = dtMain.Rows[0]["consignee_addr_m"].ToString();
            nRow["rcvCustAddr2"] = dtMain.Rows[0]["consignee_addr_d"].ToString();
            // Same mapping as the grouped builder: "0" to "030", "1" to "010", "2" to "020"; other
            // values leave freightType unset.
            if (dtMain.Rows[0]["freight_term"].ToString() == "0")
            {
                nRow["freightType"] = "030";
            }
            else if (dtMain.Rows[0]["freight_term"].ToString() == "1")
            {
                nRow["freightType"] = "010";
            }
            else if (dtMain.Rows[0]["freight_term"].ToString() == "2")
            {
                nRow["freightType"] = "020";
            }
            nRow["qty"] = "1";
            // The price starts at a fixed "2500", not at a stored charge. With "020" and A7 "Y" it
            // becomes 3000, stored as "3000".
            nRow["priceAmt"] = "2500";

            sFullAddr = string.Empty;
            sFullAddr = dtMain.Rows[0]["consignee_addr_m"].ToString();
            if (GVar.ConfigDB.AddonAllalor && dtMain.Rows[0]["consignee_addr_d"].ToString() != "")
            {
                sFullAddr += " " + dtMain.Rows[0]["consignee_addr_d"].ToString();
            }

            // The lookup, the label building and the flag handling below mirror the grouped
            // builder step for step.
            dtGetEleven = IlogenRcvDivcd(sFullAddr);
            sFullAddr = string.Empty;
            if (nRow["freightType"].ToString() == "010")
            {
                sFullAddr = "선불";
            }
            else if (nRow["freightType"].ToString() == "020")
            {
                sFullAddr = "착불";
            }
            else if (nRow["freightType"].ToString() == "030")
            {
                sFullAddr = "신용";
            }
            if (dtGetEleven != null)
            {
                if (dtGetEleven.Rows.Count > 0)
                {
                    nRow["a1"] = dtGetEleven.Rows[0]["A1"].ToString();
                    nRow["a2"] = dtGetEleven.Rows[0]["A2"].ToString();
                    nRow["a3"] = dtGetEleven.Rows[0]["A3"].ToString();
                    nRow["a4"] = dtGetEleven.Rows[0]["A4"].ToString();
                    nRow["a5"] = dtGetEleven.Rows[0]["A5"].ToString();
                    nRow["a6"] = dtGetEleven.Rows[0]["A6"].ToString();
                    nRow["a7"] = dtGetEleven.Rows[0]["A7"].ToString();
                    nRow["rcvBranCd"] = dtGetEleven.Rows[0]["A1"].ToString();
                    if (dtGetEleven.Rows[0]["A5"].ToString() == "Y")
                    {
                        nRow["airAmtType"] = nRow["freightType"];
                        sFullAddr = "제주" + sFullAddr;
                    }
                    if (dtGetEleven.Rows[0]["A6"].ToString() == "Y" || dtGetEleven.Rows[0]["A7"].ToString() == "Y")
                    {
                        if (nRow["freightType"].ToString() != "020")
                        {
                            nRow["shipAmtYn"] = "010";
                        }
                        if (dtGetEleven.Rows[0]["A6"].ToString() == "Y" && dtGetEleven.Rows[0]["A7"].ToString() == "Y")
                        {
                            sFullAddr = "(산간/해운)" + sFullAddr;
                        }
                        else if (dtGetEleven.Rows[0]["A6"].ToString() == "Y")
                        {
                            sFullAddr = "(해운지역)" + sFullAddr;
                        }
                        else if (dtGetEleven.Rows[0]["A7"].ToString() == "Y")
                        {
                            sFullAddr = "(산간지역)" + sFullAddr;
                        }
                    }
                    if (nRow["freightType"].ToString() == "020")
                    {
                        if (dtGetEleven.Rows[0]["A7"].ToString() == "Y")
                        {
                            nRow["priceAmt"] = double.Parse(nRow["priceAmt"].ToString()) + 500; //산간지역일때는 500원이 추가된다.
                        }
                    }
                    nRow["extraAmt"] = "0";
                }
                else
                {
                    nRow["rcvBranCd"] = "";
                    nRow["extraAmt"] = "0";
                    nRow["airAmtType"] = "";
                    nRow["shipAmtYn"] = "";
                }
            }
            else
            {
                nRow["rcvBranCd"] = "";
                nRow["extraAmt"] = "0";
                nRow["airAmtType"] = "";
                nRow["shipAmtYn"] = "";
            }

            sFullAddr = sFullAddr + " " + IlogenGetFreigth(nRow["priceAmt"].ToString());
            nRow["freightcode"] = sFullAddr;
            nRow["goodsNm"] = sPName;
            // goodsAmt is the sum of all line tot_amt values as text; 12000 and 3500 give "15500".
            nRow["goodsAmt"] = dSumAmt.ToString();
            nRow["takeDt"] = DateTime.Now.ToString("yyyy-MM-dd");
            nRow["remarks"] = dtMain.Rows[0]["transport_msg"].ToString();
            nRow["useyn"] = 1;
            nRow["goodscnt"] = "1";
            // The sales name is looked up from the receiver's main address, as in the grouped
            // builder.
            nRow["salesnm"] = ModIlogen.W_PHP_NTx_DlvSalesNm_Get_Select(nRow["rcvCustAddr1"].ToString());
            nRow["bran_cd"] = sBranCd;
            nRow["bran_nm"] = sBranNm;
            nRow["sales_cd"] = sSaleCd;
            nRow["sales_nm"] = sSaleNm;
            dtReturn.Rows.Add(nRow);
            _outTable = dtReturn.Copy();
            return true;
        }

        /// <summary>
        /// Defines the output columns shared by both builders. Most are strings; useyn and takesn
        /// are int and shipcharge is double, and neither builder here writes takesn. Writing a
        /// column that is not added throws ArgumentException, so any writer of the optional columns
        /// must test the same flags.
        /// </summary>
        public static DataTable GetGodo5ilogenDeliveryEmptyTable()
        {
            DataTable dtReturn = new DataTable();
            dtReturn.Columns.Add(new DataColumn("orderNo", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("detail_sno", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("userID", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("passWord", typeof(string)));

            dtReturn.Columns.Add(new DataColumn("printYn", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("invoice", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("fixCustCd", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("sndCustNm", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("sndTelNo", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("sndHandNo", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("sndZipCd", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("sndZipSeq", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("sndCustAddr1", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("sndCustAddr2", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("rcvCustNm", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("rcvTelNo", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("rcvHandNo", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("rcvZipCd", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("rcvZipSeq", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("rcvCustAddr1", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("rcvCustAddr2", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("freightType", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("qty", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("rcvBranCd", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("goodsNm", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("priceAmt", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("extraAmt", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("goodsAmt", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("airAmtType", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("shipAmtYn", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("takeDt", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("remarks", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("fixTakeNo", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("detail_sno_temp", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("a1", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("a2", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("a3", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("a4", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("a5", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("a6", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("a7", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("freightcode", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("useyn", typeof(int)));
            dtReturn.Columns.Add(new DataColumn("rcvCustNm_Real", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("rcvTelNo_Real", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("rcvHandNo_Real", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("goodscnt", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("shipcharge", typeof(double)));
            dtReturn.Columns.Add(new DataColumn("takesn", typeof(int)));
            dtReturn.Columns.Add(new DataColumn("salesnm", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("bran_cd", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("bran_nm", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("sales_cd", typeof(string)));
            dtReturn.Columns.Add(new DataColumn("sales_nm", typeof(string)));
            
            // godo5_key_c is added only while AddonGodo5 is on, which matches the guarded writes
            // in ilogen_DeliveryTrans_Ord_Total.
            if (GVar.ConfigDB.AddonGodo5)
            {
                dtReturn.Columns.Add(new DataColumn("godo5_key_c", typeof(string)));
            }

            // s_type is added only while AddonSaleInvoiceYn is on; the grouped builder also
            // requires sale mode before it writes this column.
            if (GVar.ConfigDB.AddonSaleInvoiceYn)
            {
                dtReturn.Columns.Add(new DataColumn("s_type", typeof(string)));
            }

            return dtReturn;

        }
    }
}
