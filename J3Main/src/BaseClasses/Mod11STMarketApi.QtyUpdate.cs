/*
 * Pushes a new stock quantity for one internal product to the 11st market through a relay
 * endpoint, but only after a configuration switch allows it. UpdateProdQty reads the product's
 * market mappings from om_prod_sync and looks up each mapped market product's stock rows with
 * OneProdSearchStock_11st. It picks the one row whose o_opcode matches the mapping's option code
 * and passes that row's o_pcode, prdStckNo and optWght to Put11stProdQtyUpdate. That method posts
 * the target URL, the API key and an XML stock body as form fields to an endpoint under MJ_URL and
 * returns the reply text. UpdateProdQty then parses that text for a result code.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 11번가 마켓 API
    /// </summary>
    public partial class Mod11STMarketApi
    {
        #region 상품수량변경
        /// <summary>
        /// Returns true without any call when the sync switch is off. It returns false when there
        /// is no mapping, when no mapped row yields exactly one stock row, or when the reply is not
        /// a success. _bMsgYn decides whether message boxes appear.
        /// </summary>
        public bool UpdateProdQty(Database _db, int _OmKey, string _sPcode, double _dQnt, bool _bMsgYn = false)
        {
            CallaVel.DbObject.Options configDb = GVar.ConfigDB;
            var sConfig_value = "11번가상품재고연동";
            // The setting defaults to "True" when absent, so only a stored "False" (the
            // bool.ToString text) turns the sync off, and that case counts as success.
            var sValue = configDb.GetValue(sConfig_value, true.ToString());
            if (sValue == false.ToString()) { return true; }

            var sSQL = string.Empty;
            var dt = new DataTable();
            var sOmPcode = string.Empty;
            var bRet = false;

            bool bResult = true;

            sSQL = "SELECT a.om_key, a.pcode, a.om_pcode, a.om_opcode, a.om_pname, a.om_opname FROM om_prod_sync AS a";
            sSQL += " WHERE";
            sSQL += " a.om_key = " + _OmKey.ToString();
            // Single quotes in the product code are doubled so the code stays inside its SQL
            // string literal; a null code becomes an empty one.
            sSQL += " AND a.pcode = '" + (_sPcode ?? string.Empty).Replace("'", "''") + "'";
            // Newest mappings come first, so the most recent mapping is tried first.
            sSQL += " ORDER BY a.data_created DESC";

            dt = _db.GetDataTable(sSQL, true, false);

            // A null table and an empty table are handled alike: without a mapping there is
            // nothing to update.
            if (dt == null)
            {
                if (_bMsgYn)
                    MessageBox.Show("해당상품으로 매핑된 정보가 없기때문에\n\n상품정보를 수정 할 수 없습니다.", "확인");

                return false;
            }

            if (dt.Rows.Count == 0)
            {
                if (_bMsgYn)
                    MessageBox.Show("해당상품으로 매핑된 정보가 없기때문에\n\n상품정보를 수정 할 수 없습니다.", "확인");

                return false;
            }

            for (var nRow = 0; nRow < dt.Rows.Count; nRow++)
            {
                DataRow dr = dt.Rows[nRow];

                sOmPcode = string.Empty;

                DataTable dtItem = null;
                // The returned stock rows must carry o_opcode, o_pcode, prdStckNo and optWght
                // columns, because the steps below read them.
                dtItem = OneProdSearchStock_11st(_db, dr["om_pcode"].ToString(), false, true, _OmKey);

                if (dtItem == null)
                    continue;
                if (dtItem.Rows.Count == 0)
                    continue;

                // Chagedr starts as a detached empty row of the same shape and is replaced by the
                // matched row; when no single match is found, the loop moves on before the row is
                // used.
                DataRow Chagedr = dtItem.Clone().NewRow();

                if (dr["om_pcode"].ToString() != "")
                {
                    string pcodeList = string.Empty;
                    if (dr["om_opcode"].ToString() != "")
                        pcodeList = " o_opcode = '" + dr["om_opcode"].ToString() + "'";

                    // With no option code the filter text is empty and Select returns every row,
                    // so an option-less mapping matches only when the market product has exactly
                    // one stock row. With an option code, two matching rows count as no match.
                    DataRow[] drSel = dtItem.Select(pcodeList);
                    if (drSel.Length == 1)
                    {
                        sOmPcode = drSel[0]["o_pcode"].ToString();
                        Chagedr = drSel[0];
                    }
                    if (sOmPcode == "")
                        continue;
                }
                else
                    continue;

                // 재고 업데이트
                try
                {
                    // The quantity is sent as the double's ToString text; for example, 15 is sent
                    // as "15".
                    var sValueReturn = Put11stProdQtyUpdate(Market11stOauthInfo.api_key, Chagedr["o_pcode"].ToString(), Chagedr["prdStckNo"].ToString(), _dQnt.ToString(), Chagedr["optWght"].ToString());

                    // An empty reply skips parsing and leaves bRet as it was, which is false on
                    // the first pass.
                    if (sValueReturn != "")
                    {
                        XmlDocument xml = new XmlDocument();
                        xml.LoadXml(sValueReturn);
                        // The XML reply is turned into JSON so its root element ClientMessage and
                        // its resultCode child can be read as nested properties; resultCode "200"
                        // is the only success.
                        JObject jObject = JObject.Parse(JsonConvert.SerializeXmlNode(xml));

                        if (jObject["ClientMessage"]["resultCode"] != null && jObject["ClientMessage"]["resultCode"].ToString() == "200")
                        {
                            if (_bMsgYn == true)
                                MessageBox.Show("재고변경에 성공하였습니다.", Properties.Resources.Str01055);

                            bRet = true;
                        }
                        else
                        {
                            bRet = false;
                        }
                    }

                    bResult = bRet;
                }
                catch (Exception ex)
                {
                    if (_bMsgYn == true)
                        MessageBox.Show(ex.Message, Properties.Resources.Str01055);

                    // Any exception from the call or from reading the reply ends in false, with
                    // its message shown only when asked.
                    bResult = false;
                }

                return bResult;
            }

            return bRet;

        }

        /// <summary>
        /// 판매수량 변경 (11번가)
        /// </summary>
        public string Put11stProdQtyUpdate(string _sKey, string _prdNo, string _prdStckNo, string _stckQty, string _optWght)
        {
            try
            {
                string api_url = string.Empty;
                // The stock number is appended to the path, so each stock item has its own target
                // address.
                api_url = @"http://api.11st.co.kr/rest/prodservices/stockqty/";
                api_url += _prdStckNo;

                string sSendParam;

                // The request goes to the relay script under MJ_URL, not to the market host; the
                // market URL and key travel along as form fields.
                string sURL = MJ_URL + "Put11st-api.php";

                sSendParam = string.Format("&url={0}&openapikey={1}", api_url, _sKey);
                // The four values are placed into the ProductStock element as plain text, exactly
                // as the caller passed them.
                sSendParam += @"&param=<ProductStock><prdNo>" + _prdNo + "</prdNo><prdStckNo>" + _prdStckNo + "</prdStckNo><stckQty>" + _stckQty + "</stckQty><optWght>" + _optWght + "</optWght></ProductStock>";
                return NetUtil.GetWebPostResult(sURL, sSendParam, Encoding.UTF8, Encoding.UTF8, false, "");

            }
            catch (Exception)
            {
                // Any exception while building or posting the request yields null instead of being
                // thrown.
                return null;
            }
        }
        #endregion

        /// <summary>
        /// XML 문서입니까?
        /// </summary>
        /// <param name="xmlString"></param>
        /// <returns></returns>
        private bool IsValidXml(string xmlString)
        {
            // Only an XmlException counts as "not XML"; any other exception from LoadXml
            // propagates to the caller.
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(xmlString);
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>
        /// 마켓 api key
        /// </summary>
        public class Market11stInfo
        {
            /// <summary>
            /// The value here is sent as the openapikey form field.
            /// </summary>
            public string api_key { get; set; }
        }

        /// <summary>
        /// Base address of the relay; Put11stProdQtyUpdate appends the script name to it.
        /// </summary>
        private static string MJ_URL = "http://image2.files.example/image/OpenMarket/11st/";

        private static readonly Lazy<Mod11STMarketApi> instance =
            new Lazy<Mod11STMarketApi>(() => new Mod11STMarketApi());
    }
}
