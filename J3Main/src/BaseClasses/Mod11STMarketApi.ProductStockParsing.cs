/*
 * Turns a one-product stock lookup response from XML into a DataTable with one row per stock
 * entry. The XML is converted to JSON with Newtonsoft so elements can be indexed by their prefixed
 * names, such as "ns2:ProductStocks". Product-level fields are copied onto every row, while price,
 * quantities, status and option names come from each stock entry. A response without stock entries
 * yields an empty table, and one that carries "ns2:orders" instead shows its result text in a
 * message box.
 */
using System;
using System.Data;
using System.Xml;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main.BaseClasses
{
    public partial class Mod11STMarketApi
    {
        #region 전체 상품
        /// <summary>
        /// The input is loaded with LoadXml, so it must be well-formed XML. Any exception is
        /// swallowed, leaving _dtTable null if the failure comes before the copy and holding the
        /// rows added so far if it comes after.
        /// </summary>
        private void OneProdSearchStock_Passing_11st(string _sJson, out DataTable _dtTable) 
        {
            _dtTable = null;
            try
            {
                // Copy gives this call its own table with the template's columns, so the rows
                // added below go into the copy.
                _dtTable = MarketProdSearchOneStockEmptyTable_11st().Copy();

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(_sJson);

                // SerializeXmlNode keeps namespace prefixes in the property names, which is why
                // every key below starts with "ns2:".
                JObject data = JObject.Parse(JsonConvert.SerializeXmlNode(doc));

                // The || short-circuits, so the inner lookup is never made on a null ProductStocks
                // value.
                if (data["ns2:ProductStocks"] == null || data["ns2:ProductStocks"]["ns2:ProductStock"] == null)
                {
                    if (data["ns2:orders"] != null)
                    {
                        MessageBox.Show(data["ns2:orders"]["ns2:result_text"].ToString(), "확인");
                    }
                    return;
                }

                // During the XML-to-JSON conversion, a single ProductStock element becomes an
                // object and repeated elements become an array. Deserialising again lets the
                // branch below tell these two shapes apart.
                dynamic prodInfo = JsonConvert.DeserializeObject(data["ns2:ProductStocks"]["ns2:ProductStock"].ToString());

                if (prodInfo != null)
                {
                    // For a single entry (an object), this dynamic Count lookup yields null and
                    // one row is built. An array reports its length and takes the loop.
                    if (prodInfo.Count == null)
                    {
                        DataRow _dr = _dtTable.NewRow();

                        // Product number, name and seller code sit on ProductStocks itself, not on
                        // the stock entry.
                        _dr["o_pcode"] = data["ns2:ProductStocks"]["ns2:prdNo"].ToString();
                        _dr["o_pname"] = data["ns2:ProductStocks"]["ns2:prdNm"].ToString();
                        _dr["sellerPrdCd"] = data["ns2:ProductStocks"]["ns2:sellerPrdCd"].ToString();

                        if (prodInfo["addPrc"] != null)
                        {
                            // An empty value becomes 0, and numeric text is converted, so "1500"
                            // gives 1500.
                            _dr["o_price"] = string.IsNullOrEmpty((string)prodInfo["addPrc"]) ? 0 : (double)prodInfo["addPrc"];
                        }

                        if (prodInfo["mixDtlOptNm"] != null)
                        {
                            // This branch joins name and detail as written, without splitting
                            // comma lists, and sets no o_opcode.
                            _dr["o_opname"] = ((string)prodInfo["mixOptNm"]) + ": " + ((string)prodInfo["mixDtlOptNm"]);
                        }

                        if (prodInfo["prdStckNo"] != null)
                        {
                            _dr["prdStckNo"] = (string)prodInfo["prdStckNo"];
                        }

                        if (prodInfo["prdStckStatCd"] != null)
                        {
                            _dr["o_prdStckStatCd"] = (string)prodInfo["prdStckStatCd"];
                        }

                        if (prodInfo["selQty"] != null)
                        {
                            _dr["selQty"] = string.IsNullOrEmpty((string)prodInfo["selQty"]) ? 0 : (double)prodInfo["selQty"];
                        }

                        if (prodInfo["stckQty"] != null)
                        {
                            _dr["o_stockQuantity"] = string.IsNullOrEmpty((string)prodInfo["stckQty"]) ? 0 : (double)prodInfo["stckQty"];
                        }

                        _dtTable.Rows.Add(_dr);
                    }
                    else
                    {
                        // Each array element becomes its own row that repeats the product-level
                        // fields.
                        for (int i = 0; i < prodInfo.Count; i++)
                        {
                            DataRow _dr = _dtTable.NewRow();

                            _dr["o_pcode"] = data["ns2:ProductStocks"]["ns2:prdNo"].ToString();
                            _dr["o_pname"] = data["ns2:ProductStocks"]["ns2:prdNm"].ToString();
                            _dr["sellerPrdCd"] = data["ns2:ProductStocks"]["ns2:sellerPrdCd"].ToString();

                            if (prodInfo[i]["addPrc"] != null)
                            {
                                _dr["o_price"] = string.IsNullOrEmpty((string)prodInfo[i]["addPrc"]) ? 0 : (double)prodInfo[i]["addPrc"];
                            }

                            if (prodInfo[i]["prdStckNo"] != null)
                            {
                                _dr["prdStckNo"] = (string)prodInfo[i]["prdStckNo"];
                            }

                            // The stock number also fills o_opcode, so it serves as the option
                            // code.
                            if (prodInfo[i]["prdStckNo"] != null)
                            {
                                _dr["o_opcode"] = (string)prodInfo[i]["prdStckNo"];
                            }

                            if (prodInfo[i]["prdStckStatCd"] != null)
                            {
                                _dr["o_prdStckStatCd"] = (string)prodInfo[i]["prdStckStatCd"];
                            }

                            if (prodInfo[i]["selQty"] != null)
                            {
                                _dr["selQty"] = string.IsNullOrEmpty((string)prodInfo[i]["selQty"]) ? 0 : (double)prodInfo[i]["selQty"];
                            }

                            if (prodInfo[i]["stckQty"] != null)
                            {
                                _dr["o_stockQuantity"] = string.IsNullOrEmpty((string)prodInfo[i]["stckQty"]) ? 0 : (double)prodInfo[i]["stckQty"];
                            }

                            if (prodInfo[i]["mixDtlOptNm"] != null)
                            {
                                // A comma means combined options. Names and details are split at
                                // the commas and paired by position, so "Color,Size" with "Red,L"
                                // gives "Color: Red / Size: L". If there are fewer detail parts
                                // than name parts, the index goes out of range, and the catch ends
                                // parsing with the earlier rows kept.
                                if (((string)prodInfo[i]["mixOptNm"]).IndexOf(',') > -1)
                                {
                                    string[] arrOpName = ((string)prodInfo[i]["mixOptNm"]).Split(',');
                                    string[] arrOpDetail = ((string)prodInfo[i]["mixDtlOptNm"]).Split(',');

                                    string _sOpDetail = string.Empty;
                                    for (int k = 0; k < arrOpName.Length; k++)
                                    {
                                        // The separator goes only between pairs, never before the
                                        // first one.
                                        if (!string.IsNullOrEmpty(_sOpDetail))
                                        {
                                            _sOpDetail += " / ";
                                        }
                                        _sOpDetail += arrOpName[k].ToString() + ": " + arrOpDetail[k].ToString();
                                    }
                                    _dr["o_opname"] = _sOpDetail;
                                }
                                else
                                {
                                    _dr["o_opname"] = ((string)prodInfo[i]["mixOptNm"]) + ": " + ((string)prodInfo[i]["mixDtlOptNm"]);
                                }
                            }

                            _dtTable.Rows.Add(_dr);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }
        #endregion
    }
}
