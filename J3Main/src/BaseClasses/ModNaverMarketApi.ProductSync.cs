/*
 * Turns single-product JSON from the market's product API into DataTable rows, and records which
 * local products are linked to market products and options in the om_prod_sync table.
 * NaverOneProdSearch_Passing builds a one-row header table from the JSON.
 * NaverOneProdDetSearch_Passing takes a header table of that kind as its template and expands it
 * into one row per option or supplement product. GetProdMappingYn compares stored om_prod_sync
 * rows with rows fetched through NaverProdOneSearch to produce a mapping label. NaverProdSycn_Det
 * writes or replaces a link once NaverProdOneSearch returns a table, and the last two methods only
 * define column schemas.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using MjLib;
using MjLib.DB;
using Newtonsoft.Json.Linq;
using J3Main.Properties;

namespace J3Main.BaseClasses
{
    public partial class ModNaverMarketApi
    {
        /// <summary>
        /// Fills one row of the table from NaverMarketProdSearchOneEmptyTable using the
        /// originProduct, smartstoreChannelProduct and windowChannelProduct sections of the JSON.
        /// Each field is written only when its JSON path exists, so an absent field keeps the
        /// column's default value.
        /// </summary>
        private void NaverOneProdSearch_Passing(string _sJson, string _sPcode, out DataTable _dtTable)
        {
            // _dtTable stays null only if building the empty table fails. Any later exception
            // leaves the copied table with no rows, because the row is added only at the end.
            _dtTable = null;

            try
            {
                _dtTable = NaverMarketProdSearchOneEmptyTable().Copy();

                JObject jObject = JObject.Parse(_sJson);

                DataRow dataRow = _dtTable.NewRow();

                // o_pcode is set from the caller's code only when originProduct exists. Without
                // that section a row is still added, holding only channel fields or nothing at
                // all.
                if (jObject.SelectToken("originProduct") != null)
                {
                    dataRow["o_pcode"] = _sPcode;

                    JToken[] jTokens = jObject["originProduct"].ToArray();

                    if (jObject.SelectToken("originProduct.statusType") != null)
                        dataRow["statusType"] = (string)jObject.SelectToken("originProduct.statusType");

                    if (jObject.SelectToken("originProduct.saleType") != null)
                        dataRow["saleType"] = (string)jObject.SelectToken("originProduct.saleType");

                    if (jObject.SelectToken("originProduct.leafCategoryId") != null)
                        dataRow["leafCategoryId"] = (string)jObject.SelectToken("originProduct.leafCategoryId");

                    if (jObject.SelectToken("originProduct.name") != null)
                        dataRow["o_pname"] = (string)jObject.SelectToken("originProduct.name");

                    if (jObject.SelectToken("originProduct.detailContent") != null)
                        dataRow["detailContent"] = (string)jObject.SelectToken("originProduct.detailContent");

                    if (jObject.SelectToken("originProduct.images.representativeImage.url") != null)
                        dataRow["i_url"] = (string)jObject.SelectToken("originProduct.images.representativeImage.url");

                    // The int casts on salePrice, stockQuantity and the fee fields throw if the
                    // value is JSON null or cannot be converted to an integer. That ends in the
                    // catch below with no row added.
                    if (jObject.SelectToken("originProduct.salePrice") != null)
                        dataRow["salePrice"] = (int)jObject.SelectToken("originProduct.salePrice");

                    if (jObject.SelectToken("originProduct.stockQuantity") != null)
                        dataRow["stockQuantity"] = (int)jObject.SelectToken("originProduct.stockQuantity");

                    if (jObject.SelectToken("originProduct.deliveryInfo.deliveryType") != null)
                        dataRow["deliveryType"] = (string)jObject.SelectToken("originProduct.deliveryInfo.deliveryType");

                    if (jObject.SelectToken("originProduct.deliveryInfo.deliveryAttributeType") != null)
                        dataRow["deliveryAttributeType"] = (string)jObject.SelectToken("originProduct.deliveryInfo.deliveryAttributeType");

                    if (jObject.SelectToken("originProduct.deliveryInfo.deliveryFee.deliveryFeeType") != null)
                        dataRow["deliveryFeeType"] = (string)jObject.SelectToken("originProduct.deliveryInfo.deliveryFee.deliveryFeeType");

                    if (jObject.SelectToken("originProduct.deliveryInfo.deliveryFee.claimDeliveryInfo.returnDeliveryFee") != null)
                        dataRow["returnDeliveryFee"] = (int)jObject.SelectToken("originProduct.deliveryInfo.deliveryFee.claimDeliveryInfo.returnDeliveryFee");

                    if (jObject.SelectToken("originProduct.deliveryInfo.deliveryFee.claimDeliveryInfo.exchangeDeliveryFee") != null)
                        dataRow["exchangeDeliveryFee"] = (int)jObject.SelectToken("originProduct.deliveryInfo.deliveryFee.claimDeliveryInfo.exchangeDeliveryFee");

                    if (jObject.SelectToken("originProduct.detailAttribute.afterServiceInfo.afterServiceTelephoneNumber") != null)
                        dataRow["afterServiceTelephoneNumber"] = (string)jObject.SelectToken("originProduct.detailAttribute.afterServiceInfo.afterServiceTelephoneNumber");

                    if (jObject.SelectToken("originProduct.detailAttribute.afterServiceInfo.afterServiceGuideContent") != null)
                        dataRow["afterServiceGuideContent"] = (string)jObject.SelectToken("originProduct.detailAttribute.afterServiceInfo.afterServiceGuideContent");

                    if (jObject.SelectToken("originProduct.detailAttribute.originAreaInfo.originAreaCode") != null)
                        dataRow["originAreaCode"] = (string)jObject.SelectToken("originProduct.detailAttribute.originAreaInfo.originAreaCode");

                    if (jObject.SelectToken("originProduct.detailAttribute.minorPurchasable") != null)
                        dataRow["minorPurchasable"] = (bool)jObject.SelectToken("originProduct.detailAttribute.minorPurchasable"); 
                }

                if (jObject.SelectToken("smartstoreChannelProduct") != null)
                {
                    if (jObject.SelectToken("smartstoreChannelProduct.channelProductName") != null)
                        dataRow["s_channelProductName"] = (string)jObject.SelectToken("smartstoreChannelProduct.channelProductName");

                    // Ids are read as double rather than int, so values above int.MaxValue convert
                    // without the OverflowException an int cast would raise.
                    if (jObject.SelectToken("smartstoreChannelProduct.bbsSeq") != null)
                        dataRow["s_bbsSeq"] = (double)(double)jObject.SelectToken("smartstoreChannelProduct.bbsSeq");

                    if (jObject.SelectToken("smartstoreChannelProduct.storeKeepExclusiveProduct") != null)
                        dataRow["s_storeKeepExclusiveProduct"] = (bool)jObject.SelectToken("smartstoreChannelProduct.storeKeepExclusiveProduct");

                    if (jObject.SelectToken("smartstoreChannelProduct.naverShoppingRegistration") != null)
                        dataRow["s_naverShoppingRegistration"] = (bool)jObject.SelectToken("smartstoreChannelProduct.naverShoppingRegistration");

                    if (jObject.SelectToken("smartstoreChannelProduct.channelProductDisplayStatusType") != null)
                        dataRow["s_channelProductDisplayStatusType"] = (string)jObject.SelectToken("smartstoreChannelProduct.channelProductDisplayStatusType");

                }

                if (jObject.SelectToken("windowChannelProduct") != null)
                {
                    if (jObject.SelectToken("windowChannelProduct.channelProductName") != null)
                        dataRow["w_channelProductName"] = (string)jObject.SelectToken("windowChannelProduct.channelProductName");

                    if (jObject.SelectToken("windowChannelProduct.bbsSeq") != null)
                        dataRow["w_bbsSeq"] = (double)(double)jObject.SelectToken("windowChannelProduct.bbsSeq");

                    if (jObject.SelectToken("windowChannelProduct.storeKeepExclusiveProduct") != null)
                        dataRow["w_storeKeepExclusiveProduct"] = (bool)jObject.SelectToken("windowChannelProduct.storeKeepExclusiveProduct");

                    if (jObject.SelectToken("windowChannelProduct.naverShoppingRegistration") != null)
                        dataRow["w_naverShoppingRegistration"] = (bool)jObject.SelectToken("windowChannelProduct.naverShoppingRegistration");

                    if (jObject.SelectToken("windowChannelProduct.channelNo") != null)
                        dataRow["w_channelNo"] = (double)(double)jObject.SelectToken("windowChannelProduct.channelNo");

                    if (jObject.SelectToken("windowChannelProduct.best") != null)
                        dataRow["w_best"] = (bool)jObject.SelectToken("windowChannelProduct.best");

                    if (jObject.SelectToken("windowChannelProduct.channelProductDisplayStatusType") != null)
                        dataRow["w_channelProductDisplayStatusType"] = (string)jObject.SelectToken("windowChannelProduct.channelProductDisplayStatusType");

                }

                // Only this single row is ever added, so a caller can rely on Rows[0] when the
                // method completes normally.
                _dtTable.Rows.Add(dataRow);

            }
            catch (Exception ex)
            {
                // Errors are shown to the user and swallowed. The caller must check _dtTable for
                // null or zero rows rather than expect an exception.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Expands a header table into option rows. It works on a copy, reuses row 0 of that copy
        /// for the first option, and clones _dtMstTable.Rows[0] for every further option or
        /// supplement product. Because each clone comes from the master table, it carries the
        /// original header columns and not values written in earlier iterations. Any option or
        /// supplement branch needs _dtMstTable to hold at least one row.
        /// </summary>
        private void NaverOneProdDetSearch_Passing(string _sJson, DataTable _dtMstTable, out DataTable _dtTable)
        {
            _dtTable = null;

            try
            {
                _dtTable = _dtMstTable.Copy();
                JObject jObject = JObject.Parse(_sJson);
                string sKind = string.Empty;
                string sOptionName = string.Empty;
                string sGroup_Collect = string.Empty;
                bool bYn = false;

                // The four checks run in this fixed order and each non-empty array overwrites
                // sKind, so the last non-empty kind wins. For example, with both optionSimple and
                // optionCombinations filled, sKind ends as optionCombinations and the simple
                // options are ignored.
                if (jObject.SelectToken("originProduct.detailAttribute.optionInfo") != null)
                {
                    if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionSimple") != null)
                    {
                        if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionSimple").ToArray().Length > 0)
                        {
                            bYn = true;
                            sKind = "optionSimple";
                        }
                    }

                    if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCustom") != null)
                    {
                        if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCustom").ToArray().Length > 0)
                        {
                            bYn = true;
                            sKind = "optionCustom";
                        }
                    }

                    if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCombinations") != null)
                    {
                        if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCombinations").ToArray().Length > 0)
                        {
                            bYn = true;
                            sKind = "optionCombinations";
                        }
                    }

                    if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionStandards") != null)
                    {
                        if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionStandards").ToArray().Length > 0)
                        {
                            bYn = true;
                            sKind = "optionStandards";
                        }
                    }

                    // bYn records whether any option array was non-empty. The supplement block
                    // below uses it to decide whether row 0 is a plain product row.
                    if (bYn)
                    {
                        JToken[] jsonToken = jObject.SelectToken("originProduct.detailAttribute.optionInfo." + sKind).ToArray();

                        // For the per-row kinds, iRow indexes both the token and its target row.
                        // For the simple and custom kinds it only detects the last token.
                        int iRow = 0;

                        foreach (JToken jToken in jsonToken)
                        {
                            DataRow dataRow = null;

                            switch (sKind)
                            {
                                // Simple and custom options are flattened into one text on row 0
                                // instead of separate rows. A name gets its groupName prefix only
                                // when the group differs from the previous token's group: (Color,
                                // Red), (Color, Blue), (Size, L) builds "Color: Red, Blue, Size:
                                // L, ".
                                case "optionSimple":
                                case "optionCustom":
                                    dataRow = _dtTable.Rows[0];

                                    if ((jToken.SelectToken("groupName") != null && jToken.SelectToken("name") != null))
                                    {
                                        if (sGroup_Collect != (string)jToken.SelectToken("groupName"))
                                        {
                                            sGroup_Collect = ((string)jToken.SelectToken("groupName"));
                                            sOptionName = sOptionName + sGroup_Collect + ": " + (string)jToken.SelectToken("name") + ", ";
                                        }
                                        else
                                        {
                                            sOptionName = sOptionName + ((string)jToken.SelectToken("name")) + ", ";
                                        }
                                    }

                                    // o_usable is overwritten by every token, so row 0 ends with
                                    // the last token's usable flag.
                                    if (jToken.SelectToken("usable") != null)
                                        dataRow["o_usable"] = (bool)jToken.SelectToken("usable"); 

                                    // On the last token the final comma is removed but the space
                                    // after it stays, so the example above is stored as "Color:
                                    // Red, Blue, Size: L ".
                                    if (iRow == jsonToken.Length - 1)
                                    {
                                        sOptionName = sOptionName.LastIndexOf(',') != -1 ? sOptionName.Remove(sOptionName.LastIndexOf(','), 1) : sOptionName;
                                        dataRow["o_opname"] = sOptionName;
                                    }
                                    break;
                                // Each combination fills row iRow. That row exists because the
                                // import after the switch appends the next row in advance.
                                case "optionCombinations":
                                    dataRow = _dtTable.Rows[iRow];

                                    if (jToken.SelectToken("id") != null)
                                    {
                                        dataRow["o_opcode"] = (double)(double)jToken.SelectToken("id");
                                        dataRow["o_opcode_display"] = (double)(double)jToken.SelectToken("id");
                                    }

                                    // The label joins the shared group names from
                                    // optionCombinationGroupNames with this token's optionName1 to
                                    // optionName4. For example, groups Color and Size with Red and
                                    // L give "Color: Red / Size: L". sOptionName is not cleared
                                    // first, so a token without optionName1 builds on the previous
                                    // token's text.
                                    if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCombinationGroupNames.optionGroupName1") != null && jToken.SelectToken("optionName1") != null)
                                        sOptionName = (string)jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCombinationGroupNames.optionGroupName1") + ": " + (string)jToken.SelectToken("optionName1");

                                    if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCombinationGroupNames.optionGroupName2") != null && jToken.SelectToken("optionName2") != null)
                                        sOptionName = sOptionName + " / " + (string)jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCombinationGroupNames.optionGroupName2") + ": " + (string)jToken.SelectToken("optionName2");

                                    if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCombinationGroupNames.optionGroupName3") != null && jToken.SelectToken("optionName3") != null)
                                        sOptionName = sOptionName + " / " + (string)jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCombinationGroupNames.optionGroupName3") + ": " + (string)jToken.SelectToken("optionName3");

                                    if (jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCombinationGroupNames.optionGroupName4") != null && jToken.SelectToken("optionName4") != null)
                                        sOptionName = sOptionName + " / " + (string)jObject.SelectToken("originProduct.detailAttribute.optionInfo.optionCombinationGroupNames.optionGroupName4") + ": " + (string)jToken.SelectToken("optionName4");

                                    dataRow["o_opname"] = sOptionName;

                                    if (jToken.SelectToken("stockQuantity") != null)
                                        dataRow["o_stockQuantity"] = (int)jToken.SelectToken("stockQuantity");

                                    if (jToken.SelectToken("price") != null)
                                        dataRow["o_price"] = (int)jToken.SelectToken("price");

                                    if (jToken.SelectToken("sellerManagerCode") != null)
                                        dataRow["o_sellerManagerCode"] = (string)jToken.SelectToken("sellerManagerCode");
                                    
                                    // This assumes stockQuantity is present whenever usable is. If
                                    // it is missing, the int cast throws and the method ends in
                                    // the catch with only the rows filled so far.
                                    if(jToken.SelectToken("usable") != null)
                                    {
                                        if((int)jToken.SelectToken("stockQuantity") == 0) //재고가 0일 시 usable 값이 Y이나 품절로 되기에 확실히 하기 위함.
                                        {
                                            dataRow["o_usable"] = false;
                                        }
                                        else
                                            dataRow["o_usable"] = (bool)jToken.SelectToken("usable");
                                    }
                                    break;
                                // Standard options get one row each, like combinations. Here the
                                // label is reset per token and is just optionName1 / optionName2
                                // without group names, and no price is read.
                                case "optionStandards":
                                    dataRow = _dtTable.Rows[iRow];
                                    sOptionName = string.Empty;

                                    if (jToken.SelectToken("id") != null)
                                    {
                                        dataRow["o_opcode"] = (double)(double)jToken.SelectToken("id");
                                        dataRow["o_opcode_display"] = (double)(double)jToken.SelectToken("id");
                                    }

                                    if (jToken.SelectToken("optionName1") != null)
                                        sOptionName = (string)jToken.SelectToken("optionName1");

                                    if (jToken.SelectToken("optionName2") != null)
                                        sOptionName = sOptionName + " / " + (string)jToken.SelectToken("optionName2");

                                    if (jToken.SelectToken("stockQuantity") != null)
                                        dataRow["o_stockQuantity"] = (int)jToken.SelectToken("stockQuantity");

                                    if (jToken.SelectToken("sellerManagerCode") != null)
                                        dataRow["o_sellerManagerCode"] = (string)jToken.SelectToken("sellerManagerCode");

                                    if (jToken.SelectToken("usable") != null)
                                    {
                                        if ((int)jToken.SelectToken("stockQuantity") == 0) //재고가 0일 시 usable 값이 Y이나 품절로 되기에 확실히 하기 위함.
                                        {
                                            dataRow["o_usable"] = false;
                                        }
                                        else
                                            dataRow["o_usable"] = (bool)jToken.SelectToken("usable");
                                    }
                                    break;
                            }
                            // For the per-row kinds, a copy of the master row is appended until
                            // the table holds one row per token. With a one-row master and three
                            // tokens, the count goes 1→2 after token 0 and 2→3 after token 1;
                            // after token 2 it already equals 3, so nothing is added.
                            iRow = iRow + 1;
                            if (sKind != "optionSimple" && sKind != "optionCustom")
                            {
                                if(_dtTable.Rows.Count != jsonToken.Length)
                                    _dtTable.ImportRow(_dtMstTable.Rows[0]);
                            }
                        }
                    }
                }

                // Supplement products are appended after any option rows, each as a fresh copy of
                // the master row.
                if (jObject.SelectToken("originProduct.detailAttribute.supplementProductInfo") != null)
                {
                    JToken[] jsonToken = jObject.SelectToken("originProduct.detailAttribute.supplementProductInfo.supplementProducts").ToArray();

                    // When there are supplements but no options, row 0 stays as the product itself
                    // and is marked with o_opcode -1 and an empty display code. GetProdMappingYn
                    // treats -1 as matching a stored empty om_opcode.
                    if (jsonToken.Length > 0)
                    {
                        if(!bYn)
                        {
                            _dtTable.Rows[0]["o_opcode"] = -1;
                            _dtTable.Rows[0]["o_opcode_display"] = string.Empty;
                        }
                    }

                    foreach (JToken jToken in jsonToken)
                    {
                        // ImportRow copies from _dtMstTable, not from the working table, so the
                        // new row starts from the header values rather than from an option row.
                        _dtTable.ImportRow(_dtMstTable.Rows[0]);
                        DataRow dataRow = _dtTable.Rows[_dtTable.Rows.Count - 1];

                        if (jToken.SelectToken("id") != null)
                        {
                            dataRow["o_opcode"] = (double)(double)jToken.SelectToken("id");
                            dataRow["o_opcode_display"] = (double)(double)jToken.SelectToken("id");
                        }

                        // With groupName Gift and name Bag the label is "Gift: Bag". When either
                        // field is missing, sOptionName keeps the previous supplement's or
                        // option's text.
                        if (jToken.SelectToken("groupName") != null && jToken.SelectToken("name") != null)
                            sOptionName = (string)jToken.SelectToken("groupName") + ": " + (string)jToken.SelectToken("name");

                        dataRow["o_opname"] = sOptionName;

                        if (jToken.SelectToken("stockQuantity") != null)
                            dataRow["o_stockQuantity"] = (int)jToken.SelectToken("stockQuantity");

                        if (jToken.SelectToken("price") != null)
                            dataRow["o_price"] = (int)jToken.SelectToken("price");

                        // The same zero-stock override as in the option branches applies here,
                        // with the same need for stockQuantity to be present.
                        if (jToken.SelectToken("usable") != null)
                        {
                            if ((int)jToken.SelectToken("stockQuantity") == 0) //재고가 0일 시 usable 값이 Y이나 품절로 되기에 확실히 하기 위함.
                            {
                                dataRow["o_usable"] = false;
                            }
                            else
                                dataRow["o_usable"] = (bool)jToken.SelectToken("usable");
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // As in the header parser, failures are shown and swallowed. _dtTable then holds
                // whatever rows were filled before the error, or null if the copy itself failed.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns whether a market product counts as mapped, with a label in sMappYn. The label is
        /// the unmapped text when om_prod_sync has no rows or the product fetch returns nothing,
        /// and the mapping-complete text when the fetch yields exactly one row. Otherwise it is
        /// "matched / total". _iSiteKey defaults to -1, which goes into the query as om_key = -1.
        /// </summary>
        public bool GetProdMappingYn(string _sPCode, int _iProdType, out string sMappYn, int _iSiteKey = -1, string _sOptionPcode = "")
        {
            string sQuery = string.Empty;
            DataTable dt;

            sQuery = "SELECT * ";
            sQuery = sQuery + " FROM om_prod_sync ";
            sQuery += " WHERE om_key = " + _iSiteKey;
            // Text values pass through EscapeSqlValue, while the int site key is concatenated
            // directly.
            sQuery += " AND om_pcode = '" + EscapeSqlValue(_sPCode) + "'";

            // With an option code, the lookup narrows to that one option's stored links. The later
            // comparison still runs over every fetched option row.
            if (!string.IsNullOrEmpty(_sOptionPcode))
            {
                sQuery += " AND om_opcode = '" + EscapeSqlValue(_sOptionPcode) + "'";
            }
            
            dt = GVar.Db.GetDataTable(sQuery, true, false);

            if(dt == null || dt.Rows.Count == 0)
            {
                sMappYn = "미매핑";
                return false;
            }

            // The stored rows only decide whether any link exists; the option rows fetched through
            // NaverProdOneSearch decide the label.
            DataTable dtTable = NaverProdOneSearch(GVar.Db, _sPCode, _iProdType, false, true, _iSiteKey);

            if(dtTable == null || dtTable.Rows.Count == 0)
            {
                sMappYn = "미매핑";
                return false;
            }

            // A single fetched row counts as fully mapped without comparing any option codes.
            if (dtTable.Rows.Count == 1)
            {
                sMappYn = "매핑완료";
                return true;
            }
            else
            {
                int iMappingCount = 0;
                double num1;
                double num2;

                // Counts stored links whose option code appears among the fetched rows. A stored
                // empty om_opcode matches a fetched o_opcode of -1 or null; otherwise both codes
                // are parsed as double, so 101 and 101.0 compare equal. Example: stored "101", ""
                // and "999" against fetched 101, 102 and -1 give 2 matches, reported as "2 / 3".
                foreach (DataRow dataRow1 in dt.Rows)
                {
                    string op_pcode = dataRow1["om_opcode"] == DBNull.Value || dataRow1["om_opcode"] == null ? "" : dataRow1["om_opcode"].ToString();
                    bool op_pcode_b = false;
                    foreach (DataRow dataRow2 in dtTable.Rows)
                    {
                        string op_code = dataRow2["o_opcode"] == DBNull.Value || dataRow2["o_opcode"] == null ? "-1" : dataRow2["o_opcode"].ToString();

                        if (op_pcode == "" && op_code == "-1")
                        {
                            op_pcode_b = true;
                            break;
                        }

                        if (double.TryParse(op_pcode, out num1) && double.TryParse(op_code, out num2) && num1 == num2)
                        {
                            op_pcode_b = true;
                            break;
                        }
                    }
                    if (op_pcode_b)
                    {
                        ++iMappingCount;
                    }
                }

                // The method returns true here even when no link matched; in that case only
                // sMappYn shows the unmapped label.
                if (iMappingCount == 0)
                    sMappYn = "미매핑";
                else
               sMappYn = iMappingCount.ToString() + " / " + dtTable.Rows.Count.ToString();
                return true;
            }
        }
        /// <summary>
        /// Records a link between local product _sPcode and a market product, optionally for one
        /// option, in om_prod_sync, deleting a matching link first. It calls NaverProdOneSearch as
        /// a check and stops with false if that returns null. Any exception also returns false,
        /// with _sMsg left empty.
        /// </summary>
        public bool NaverProdSycn_Det(Database _db, DataRow _dtRow, int _SiteKeyCode, string _sPcode, int _iProdType, out string _sMsg, bool _bOtpionYn = false, bool _bMsgYn = true, bool _bAuto = true)
        {
            _sMsg = string.Empty;

            try
            {
                DataTable dataTable = null;
                string sQuery = string.Empty;
                int iAutoYn = 0;

                // Automatic mode looks the product up by m_pcode and manual mode by
                // originProductNo, so _dtRow must carry the column for the chosen mode.
                if (_bAuto)
                {
                    dataTable = NaverProdOneSearch(_db, _dtRow["m_pcode"].ToString(), _iProdType, false, true, _SiteKeyCode);
                }
                else
                {
                    dataTable = NaverProdOneSearch(_db, _dtRow["originProductNo"].ToString(), _iProdType, false, true, _SiteKeyCode);
                }



                if (dataTable == null)
                {
                    // _bMsgYn chooses between showing a dialog and returning the text in _sMsg.
                    if (_bMsgYn)
                    {
                        MsgBox.ShowExclamation("스마트스토어 서버에서 결과값을 받아오지 못했습니다.\n잠시후 다시 시도하여 주십시오.", Resources.Str01055);
                    }
                    else
                    {
                        _sMsg = "스마트스토어 서버에서 결과값을 받아오지 못했습니다.";
                    }

                    return false;
                }

                // autoyn is stored as 0 for automatic links and 1 for manual ones.
                if (_bAuto)
                {
                    iAutoYn = 0;
                }
                else
                {
                    iAutoYn = 1;
                }

                // Option mode: the delete runs only when a link for this exact om_pcode and
                // om_opcode already exists. It then also removes the product-level link with an
                // empty om_opcode, so the new option link replaces both.
                if (_bOtpionYn)
                {
                    sQuery = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' and om_opcode = '{2}' ", _SiteKeyCode, EscapeSqlValue(_dtRow["m_pcode"].ToString()), EscapeSqlValue(_dtRow["m_opcode"].ToString()));

                    DataTable dt = GVar.Db.GetDataTable(sQuery, true, false);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        _db.ExecuteNonQuery(string.Format(" DELETE FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' and (om_opcode = '{2}' OR om_opcode = '' )", _SiteKeyCode, EscapeSqlValue(_dtRow["m_pcode"].ToString()), EscapeSqlValue(_dtRow["m_opcode"].ToString())));
                    }

                    // data_created comes from the database's now(), and creator and updater are
                    // both the logged-in user's code.
                    sQuery = "INSERT INTO `om_prod_sync` (`om_key`, `pcode`, `om_pcode`, `om_opcode`, `om_pname`, `om_opname`, `autoyn`,`data_created`, `data_creator`, `data_updater`) VALUES (";

                    sQuery = sQuery + string.Format("{0}, '{1}', '{2}', '{3}', '{4}', '{5}', {6}, now(), {7}, {8})", _SiteKeyCode, EscapeSqlValue(_sPcode), EscapeSqlValue(_dtRow["m_pcode"].ToString()), EscapeSqlValue(_dtRow["m_opcode"].ToString()), EscapeSqlValue(_dtRow["o_pname"].ToString()), EscapeSqlValue(_dtRow["o_opname"].ToString()), iAutoYn, GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);

                    _db.ExecuteNonQuerySilent(sQuery);
                }
                else
                {
                    // Product mode: existence is checked by pcode and om_pcode, while the delete
                    // matches om_pcode and the om_opcode taken from _dtRow. The insert leaves out
                    // om_opcode and om_opname.
                    sQuery = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and pcode = '{1}' and om_pcode = '{2}' ", _SiteKeyCode, EscapeSqlValue(_sPcode), EscapeSqlValue(_dtRow["m_pcode"].ToString()));

                    DataTable dt = GVar.Db.GetDataTable(sQuery, true, false);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        _db.ExecuteNonQuery(string.Format(" DELETE FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' and om_opcode = '{2}' ", _SiteKeyCode, EscapeSqlValue(_dtRow["m_pcode"].ToString()), EscapeSqlValue(_dtRow["m_opcode"].ToString())));
                    }

                    sQuery = "INSERT INTO `om_prod_sync` (`om_key`, `pcode`, `om_pcode`, `om_pname`, `autoyn`,`data_created`, `data_creator`, `data_updater`) VALUES (";

                    sQuery = sQuery + string.Format("{0}, '{1}', '{2}', '{3}', {4}, now(), {5}, {6})", _SiteKeyCode, EscapeSqlValue(_sPcode), EscapeSqlValue(_dtRow["m_pcode"].ToString()), EscapeSqlValue(_dtRow["o_pname"].ToString()), iAutoYn, GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);

                    _db.ExecuteNonQuerySilent(sQuery);
                }
            }
            catch
            {
                // Exceptions from the lookup or the queries return false without setting _sMsg or
                // showing a message.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prepares a text value for a single-quoted SQL literal. Null becomes empty, each
        /// backslash is doubled, then each single quote is doubled, so it's\x becomes it''s\\x.
        /// </summary>
        private static string EscapeSqlValue(string _sValue)
        {
            return _sValue == null ? string.Empty : _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Column schema for product list search results. Ids and amounts are double and dates are
        /// DateTime. The paging fields page, size, totalElements, totalPages, first and last sit
        /// beside the product columns in the same row.
        /// </summary>
        private DataTable NaverMarketProdSearchEmptyTable()
        {
            return new DataTable()
            {
                Columns =
                {
                     new DataColumn("originProductNo", typeof(double)),
                     new DataColumn("channelProductNo", typeof(double)),
                     new DataColumn("channelServiceType", typeof(string)),
                     new DataColumn("categoryId", typeof(string)),
                     new DataColumn("o_pname", typeof(string)),
                     new DataColumn("sellerManagementCode", typeof(string)),
                     new DataColumn("statusType", typeof(string)),
                     new DataColumn("channelProductDisplayStatusType", typeof(string)),
                     new DataColumn("salePrice", typeof(double)),
                     new DataColumn("discountedPrice", typeof(double)),
                     new DataColumn("stockQuantity", typeof(double)),
                     new DataColumn("knowledgeShoppingProductRegistration", typeof(bool)),
                     new DataColumn("deliveryAttributeType", typeof(string)),
                     new DataColumn("deliveryCompany", typeof(string)),
                     new DataColumn("deliveryFee", typeof(double)),
                     new DataColumn("returnFee", typeof(double)),
                     new DataColumn("exchangeFee", typeof(double)),
                     new DataColumn("multiPurchaseDiscount", typeof(double)),
                     new DataColumn("multiPurchaseDiscountUnitType", typeof(string)),
                     new DataColumn("sellerPurchasePoint", typeof(double)),
                     new DataColumn("sellerPurchasePointUnitType", typeof(string)),
                     new DataColumn("managerPurchasePoint", typeof(double)),
                     new DataColumn("textReviewPoint", typeof(double)),
                     new DataColumn("photoVideoReviewPoint", typeof(double)),
                     new DataColumn("regularCustomerPoint", typeof(double)),
                     new DataColumn("freeInterest", typeof(double)),
                     new DataColumn("gift", typeof(string)),
                     new DataColumn("saleStartDate", typeof(DateTime)),
                     new DataColumn("saleEndDate", typeof(DateTime)),
                     new DataColumn("regDate", typeof(DateTime)),
                     new DataColumn("modifiedDate", typeof(DateTime)),
                     new DataColumn("page", typeof(int)),
                     new DataColumn("size", typeof(int)),
                     new DataColumn("totalElements", typeof(double)),
                     new DataColumn("totalPages", typeof(int)),
                     new DataColumn("first", typeof(bool)),
                     new DataColumn("last", typeof(bool)),
                }
            };
        }

        /// <summary>
        /// Order search schema of three string columns. Order and product order ids are kept as
        /// strings here, unlike the double product ids above.
        /// </summary>
        private DataTable NaverMarketOrderSearchMainEmptyTable()
        {
            return new DataTable()
            {
                Columns =
                {
                     new DataColumn("orderId", typeof(string)),
                     new DataColumn("productOrderId", typeof(string)),
                     new DataColumn("lastChangedType", typeof(string)),
                }
            };
        }
    }
}
