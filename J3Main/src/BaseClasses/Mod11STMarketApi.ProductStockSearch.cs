/*
 * Builds an XML product-search request and looks up stock for one product code through the market
 * API, returning the result as a DataTable. OneProdSearchStock_11st can authenticate first, then
 * fetches XML with Get11STOrdReturnXml and parses it with OneProdSearchStock_Passing_11st. It
 * copies the parsed rows into a copy of an empty template table, so every outcome has the same
 * columns.
 */
using System;
using System.Windows;
using System.Xml;

using System.Data;
using MjLib.DB;

using System.Windows.Controls.Primitives;

using System.Security.Cryptography.X509Certificates;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace J3Main.BaseClasses
{
    public partial class Mod11STMarketApi
    {
        /// <summary>
        /// iProdType 1 puts _sPCode in prdNo and 2 puts it in prdNm; any other value leaves both
        /// empty. Example: (2, "shoe", "-1", 0, …) gives prdNm "shoe", with empty selStatCd,
        /// schDateType, schBgnDt and schEndDt.
        /// </summary>
        private string MultiProdViewXml(
            int iProdType, string _sPCode, string _sStatus, int _iDateType, string _sStartDate, string _sEndDate, int _iSize
            )
        {
            XmlDocument doc = new XmlDocument();

            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", "yes"));
            XmlElement root = doc.CreateElement("SearchProduct");
            doc.AppendChild(root);

            string sPrdNo = string.Empty;
            string sPrdNm = string.Empty;
            string sStatCd = _sStatus.ToString();
            string sDateType = _iDateType.ToString();
            string sStartDate = _sStartDate;
            string sEndDate = _sEndDate;

            if (iProdType == 1)
            {
                sPrdNo = _sPCode;
            }
            else if (iProdType == 2)
            {
                sPrdNm = _sPCode;
            }

            // A status of "-1" means no status filter, so its element stays empty.
            if (_sStatus == "-1")
            {
                sStatCd = string.Empty;
            }

            // Date type 0 blanks the type and both dates together, so no date range is sent.
            if (_iDateType == 0)
            {
                sDateType = string.Empty;
                sStartDate = string.Empty;
                sEndDate = string.Empty;
            }

            // Every element is appended even when empty, so each call produces the same document
            // shape; category1-4, selMthdCd, start and end are always empty.
            root.AppendChild(doc.CreateElement("category1"));
            root.AppendChild(doc.CreateElement("category2"));
            root.AppendChild(doc.CreateElement("category3"));
            root.AppendChild(doc.CreateElement("category4"));
            root.AppendChild(doc.CreateElement("prdNo")).InnerText = sPrdNo;
            root.AppendChild(doc.CreateElement("prdNm")).InnerText = sPrdNm;
            root.AppendChild(doc.CreateElement("selStatCd")).InnerText = sStatCd;
            root.AppendChild(doc.CreateElement("selMthdCd"));
            root.AppendChild(doc.CreateElement("schDateType")).InnerText = sDateType;
            root.AppendChild(doc.CreateElement("schBgnDt")).InnerText = sStartDate;
            root.AppendChild(doc.CreateElement("schEndDt")).InnerText = sEndDate;
            root.AppendChild(doc.CreateElement("limit")).InnerText = _iSize.ToString();
            root.AppendChild(doc.CreateElement("start"));
            root.AppendChild(doc.CreateElement("end"));

            return doc.OuterXml;
        }

        public DataTable OneProdSearchStock_11st(MjLib.DB.Database _db,
             string _sPCode, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1)
        {
            DataTable tblZero = null;
            DataTable tblResult = null;

            string sUrlXml = String.Empty;

            try
            {
                // OAuth11stInfo runs only when _bOauthYn is true; a failed login returns null
                // rather than a table.
                if (_bOauthYn && !OAuth11stInfo(_db, _iSiteKey))
                {
                    return null;
                }

                sUrlXml = "";
                // An empty string from this call takes the else branch below.
                sUrlXml = Get11STOrdReturnXml(11, Market11stOauthInfo.api_key, _sPCode);

                if (sUrlXml != "")
                {
                    // Copy gives this call its own table with the template's columns.
                    tblZero = this.MarketProdSearchOneStockEmptyTable_11st().Copy();
                    tblResult = null;

                    this.OneProdSearchStock_Passing_11st(sUrlXml, out tblResult);

                    // If parsing yields null, the table is returned with columns but no rows.
                    if (tblResult != null)
                    {
                        if (tblResult.Rows.Count > 0)
                        {
                            foreach (DataRow row in tblResult.Rows)
                            {
                                tblZero.ImportRow(row);
                            }
                        }
                        else
                        {
                            // A product with no parsed rows still appears as one row that holds
                            // only its code.
                            DataRow row = tblZero.NewRow();
                            row["o_pcode"] = _sPCode;
                            tblZero.Rows.Add(row);
                        }
                    }
                }
                else
                {
                    tblZero = this.MarketProdSearchOneStockEmptyTable_11st().Copy();
                    DataRow row1 = tblZero.NewRow();
                    row1["o_pcode"] = _sPCode;
                    tblZero.Rows.Add(row1);
                }
            }
            catch (Exception ex)
            {
                // With _bMsgYn false, the exception is swallowed and tblZero is returned as it
                // stands, which may be null or partly filled.
                if (_bMsgYn == true)
                {
                    MessageBox.Show(ex.Message);
                    return null;
                }
            }

            return tblZero;
        }
    }
}
