/*
 * Builds traceability reports from a DataRow, posts them as JSON to remote REST endpoints and
 * turns each reply into a success flag plus a message. CallApi sends a pig-carcass record that
 * GetInputData assembles from GetInputPigMstData and GetInputPigItmData, then reads an XML reply.
 * CallApi_c posts a caller-built Root_Chicken to a fixed endpoint and also reads XML.
 * CallApi_Income posts an Income_Cattle object wrapped in a JSON array and reads a JSON array
 * reply. All three catch only WebException, show it in a message box and return false with an
 * empty message; other exceptions reach the caller.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace J3Main
{
    public class AnimalSendApi
    {
        public string INTERFACE_ID { get; set; }
        /// <summary>
        /// Endpoint used only by CallApi; CallApi_c and CallApi_Income have their endpoints fixed
        /// in code.
        /// </summary>
        public string URL { get; set; }
        /// <summary>
        /// userID, apiKey, CallType and procType are copied into the Root that GetInputData builds,
        /// so they must be set before CallApi is called without a list.
        /// </summary>
        public string userID { get; set; }
        public string apiKey { get; set; }
        public string CallType { get; set; }
        public string Method { get; set; }
        public string Head { get; set; }
        public string typeCode { get; set; }
        public string procType { get; set; }
        public string groupCode { get; set; }
        public String preMidx = "-1";

        /// <summary>
        /// Returns true only when the reply's header resultCode is "00"; _checkMsg receives the
        /// last item's checkMsg, or empty when the reply has no item element.
        /// </summary>
        public bool CallApi(DataRow _dr, out string _checkMsg, List<Root> _rootList = null, BizMode _bizMode = BizMode.BUY)
        {
            try
            {
                WebRequest request = WebRequest.Create(URL);
                request.Method = "POST";
                request.ContentType = "application/json";

                // A caller-supplied list is sent as is; only a null list makes the row and
                // _bizMode matter.
                if (_rootList == null)
                    _rootList = GetInputData(_dr, _bizMode);

                Stream newStream = request.GetRequestStream();

                string _task = JsonConvert.SerializeObject(_rootList);

                // Serializing a List gives a JSON array, so dropping the first and last characters
                // removes the brackets. With the single Root from GetInputData, the body becomes
                // that one object, e.g. [{"userId":…}] becomes {"userId":…}.
                _task = _task.Substring(1, (_task.Length - 2));
                byte[] byteArray = Encoding.UTF8.GetBytes(_task);

                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();

                // GetResponse throws WebException on a non-success HTTP status, so such replies
                // end in the catch block rather than here.
                using (StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    var result = sr.ReadToEnd();
                    string _resultCode = string.Empty;
                    string _checkmsg = string.Empty;
                    string _url = string.Empty;

                    XmlDocument resultDoc = new XmlDocument();
                    // A reply that is not well-formed XML throws XmlException, which the catch
                    // block does not handle.
                    resultDoc.LoadXml(result);

                    XmlNodeList headerNodeList = resultDoc.GetElementsByTagName("header");
                    XmlNodeList itemNodeList = resultDoc.GetElementsByTagName("item");

                    // When several header nodes exist, the last one's resultCode wins. A header
                    // without a resultCode child makes the indexer return null and InnerText
                    // throw.
                    foreach (XmlNode headerNode in headerNodeList)
                    {
                        _resultCode = headerNode["resultCode"].InnerText;
                    }

                    // Likewise the last item supplies the message; an item lacking tagValue or
                    // checkMsg throws.
                    foreach (XmlNode itemNode in itemNodeList)
                    {
                        _url = itemNode["tagValue"].InnerText;
                        _checkmsg = itemNode["checkMsg"].InnerText;
                    }

                    _checkMsg = _checkmsg;

                    if (_resultCode != "00")
                    {
                        return false;
                    }

                    return true;
                }
            }
            catch (WebException webEx)
            {
                _checkMsg = string.Empty;
                // Blocks the calling thread until the user closes the box, then reports failure.
                MessageBox.Show(webEx.ToString());
                return false;
            }
        }

        /// <summary>
        /// Succeeds only when the header resultCode is "INFO-0000"; _checkMsg takes the header's
        /// resultMsg, not an item message.
        /// </summary>
        public bool CallApi_c(DataRow _dr, out string _checkMsg, Root_Chicken _rootList = null)
        {
            try
            {
                // Sets the protocol flags process-wide, so every later ServicePointManager-based
                // request in the app is affected too. Values beyond the named members are combined
                // as raw enum bits.
                ServicePointManager.SecurityProtocol =
      SecurityProtocolType.Ssl3
    | SecurityProtocolType.Tls
    | (SecurityProtocolType)(0x300 | 0xc00 | 0x3000);

                WebRequest request = WebRequest.Create(
                    "https://api.mtrace.go.kr/rest/dfts/trace/transParam");

                request.Method = "POST";
                request.ContentType = "application/json";

                // A null payload returns false with an empty message before GetRequestStream, so
                // nothing is sent even though the request object was created.
                if (_rootList == null)
                {
                    _checkMsg = string.Empty;
                    return false;
                }

                // Unlike CallApi, the serialized object is sent whole, with no brackets to strip.
                string _task = JsonConvert.SerializeObject(_rootList);
                Stream newStream = request.GetRequestStream();
                byte[] byteArray = Encoding.UTF8.GetBytes(_task);
                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();

                using (StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    var result = sr.ReadToEnd();
                    string _resultCode = string.Empty;
                    string _checkmsg = string.Empty;

                    XmlDocument resultDoc = new XmlDocument();
                    // The character U+0014 is not allowed in XML 1.0, and LoadXml would reject a
                    // reply containing it, so it is removed first.
                    result = result.Replace("\u0014", "");
                    resultDoc.LoadXml(result);

                    foreach (XmlNode headerNode in resultDoc.GetElementsByTagName("header"))
                    {
                        _resultCode = headerNode["resultCode"].InnerText;
                        _checkmsg = headerNode["resultMsg"].InnerText;
                    }
                    _checkMsg = _checkmsg;

                    if (_resultCode != "INFO-0000")
                    {
                        return false;
                    }

                    return true;
                }
            }
            catch (WebException webEx)
            {
                _checkMsg = string.Empty;
                MessageBox.Show(webEx.ToString());
                return false;
            }
        }

        /// <summary>
        /// Always yields a list with exactly one Root holding one Carcass, and that Carcass holds
        /// exactly one part. outItem stays null and is serialized as null under Json.NET's default
        /// null handling.
        /// </summary>
        private List<Root> GetInputData(DataRow _dr, BizMode _bizMode)
        {
            List<Root> _rootList = new List<Root>();
            Root _root = new Root();
            _root.userId = userID;
            _root.apiKey = apiKey;
            _root.callType = CallType;
            _root.procType = procType;
            _root.inItem = new List<object>();

            // Declared dynamic, so the info and part member accesses below are bound at run time
            // against Carcass.
            dynamic _carcass = null;

            _carcass = new Carcass();

            _carcass.info = new Dictionary<string, string>();
            _carcass.part = new List<PigitemPart>();

            // Fills the dictionary in place; the returned reference is the same object and is
            // ignored here.
            GetInputPigMstData(_carcass.info, _dr, _bizMode);

            var _part = GetInputPigItmData(_dr, _bizMode);

            _carcass.part.Add(_part);

            _root.inItem.Add(_carcass);

            _rootList.Add(_root);

            return _rootList;
        }

        /// <summary>
        /// Adds keys to the caller's dictionary, and Dictionary.Add throws ArgumentException if any
        /// key is already present, so pass a fresh dictionary. A missing column makes the DataRow
        /// indexer throw, and a DBNull value becomes an empty string.
        /// </summary>
        public Dictionary<string, string> GetInputPigMstData(Dictionary<string, string> _info, DataRow _dr, BizMode _bizMode)
        {
            // refNo joins midx and seq with a hyphen, e.g. midx 12 and seq 3 give "12-3".
            _info.Add("refNo", _dr["midx"].ToString() + "-" + _dr["seq"].ToString());
            _info.Add("partType", _dr["part_type"].ToString());
            _info.Add("returnYn", _dr["return_yn"].ToString());
            _info.Add("totWeight", _dr["totweight"].ToString());

            // BUY writes "in"-prefixed keys and also inTypeNm; any other mode writes
            // "out"-prefixed keys and has no type field. Both read the same row columns.
            if (_bizMode == BizMode.BUY)
            {
                // Hyphens are stripped from the date and the business number, e.g. "123-45-67890"
                // becomes "1234567890".
                _info.Add("inYmd", _dr["ymd"].ToString().Replace("-", ""));
                _info.Add("inCorpNo", _dr["corp_no"].ToString().Replace("-", ""));
                _info.Add("inCorpNm", _dr["corp_nm"].ToString());
                _info.Add("inCorpOwnerNm", _dr["corp_owner_nm"].ToString());
                _info.Add("inCorpTel", _dr["corp_tel"].ToString());
                _info.Add("inCorpAddr", _dr["corp_Addr"].ToString());
                _info.Add("inPlaceNm", _dr["place_nm"].ToString());
                _info.Add("inTypeNm", _dr["type_nm"].ToString());
            }
            else
            {
                _info.Add("outYmd", _dr["ymd"].ToString().Replace("-", ""));
                _info.Add("outCorpNo", _dr["corp_no"].ToString().Replace("-", ""));
                _info.Add("outCorpNm", _dr["corp_nm"].ToString());
                _info.Add("outCorpOwnerNm", _dr["corp_owner_nm"].ToString());
                _info.Add("outCorpTel", _dr["corp_tel"].ToString());
                _info.Add("outCorpAddr", _dr["corp_Addr"].ToString());
                _info.Add("outPlaceNm", _dr["place_nm"].ToString());
            }

            return _info;
        }

        /// <summary>
        /// Only one of inWeight and outWeight is filled from the weight column, chosen by _bizMode.
        /// The other stays null and is serialized as null.
        /// </summary>
        public PigitemPart GetInputPigItmData(DataRow _dr, BizMode _bizMode)
        {
            var _itmData = new PigitemPart();

            _itmData.pigLotType = _dr["lot_type"].ToString();
            _itmData.lotNo = _dr["lot_no"].ToString();
            _itmData.pigNo = _dr["animal_no"].ToString();
            _itmData.butCheryNo = _dr["but_chery_no"].ToString();
            _itmData.partCd = _dr["part_cd"].ToString();
            _itmData.partNm = _dr["part_nm"].ToString();
            _itmData.gradeCd = _dr["grade_cd"].ToString();

            if (_bizMode == BizMode.BUY)
            {
                _itmData.inWeight = _dr["weight"].ToString();
            }
            else
            {
                _itmData.outWeight = _dr["weight"].ToString();
            }
            return _itmData;
        }

        /// <summary>
        /// Writes cattle data as a single flat dictionary, unlike the pig path's info-plus-part
        /// structure. The same rule applies: the keys must not already be present.
        /// </summary>
        public Dictionary<string, string> GetInputCowItmData(Dictionary<string, string> _info, DataRow _dr, BizMode _bizMode)
        {
            _info.Add("refNo", _dr["midx"].ToString() + "-" + _dr["seq"].ToString());
            _info.Add("returnYn", _dr["return_yn"].ToString());
            _info.Add("cattleLotType", _dr["lot_type"].ToString());
            _info.Add("cattleNo", _dr["animal_no"].ToString());
            _info.Add("lotNo", _dr["lot_no"].ToString());
            _info.Add("partCd", _dr["part_cd"].ToString());
            _info.Add("partNm", _dr["part_nm"].ToString());

            if (_bizMode == BizMode.BUY)
            {
                _info.Add("inYmd", _dr["ymd"].ToString().Replace("-", ""));
                _info.Add("inWeight", _dr["weight"].ToString());
                _info.Add("inCorpNo", _dr["corp_no"].ToString().Replace("-", ""));
                _info.Add("inCorpNm", _dr["corp_nm"].ToString());
                _info.Add("inCorpAddr", _dr["corp_Addr"].ToString());
                // The place_nm column fills the CorpTp key here, while the pig path stores it
                // under PlaceNm.
                _info.Add("inCorpTp", _dr["place_nm"].ToString());
            }
            else
            {
                _info.Add("outYmd", _dr["ymd"].ToString().Replace("-", ""));
                _info.Add("outWeight", _dr["weight"].ToString());
                _info.Add("outCorpNo", _dr["corp_no"].ToString().Replace("-", ""));
                _info.Add("outCorpNm", _dr["corp_nm"].ToString());
                _info.Add("outCorpAddr", _dr["corp_Addr"].ToString());
                _info.Add("outCorpTp", _dr["place_nm"].ToString());
                // Only the non-BUY branch sends processNo.
                _info.Add("processNo", _dr["process_no"].ToString());
            }
            return _info;
        }
        /// <summary>
        /// Joins 20 row values with "|" in a fixed order that the receiver parses by position. A
        /// value that itself contains "|" shifts every later field, and a missing column throws.
        /// </summary>
        public string GetInputChickenItmData(DataRow _dr, BizMode _bizMode)
        {
            var _info = string.Empty;
            // The hyphen stripping applies only to the business numbers, the date, the phone
            // number and the zip code.
            _info = _dr["animal_office_comp_sn"].ToString().Replace("-", "") + "|" + _dr["animal_auto_no_chicken"].ToString()
                               + "|" + _dr["trade_type"].ToString() + "|" + _dr["type_nm"].ToString() + "|" + _dr["animal_no"].ToString()
                               + "|" + _dr["ymd"].ToString().Replace("-", "") + "|" + _dr["place_nm"].ToString()
                               + "|" + _dr["corp_nm"].ToString() + "|" + _dr["corp_type"].ToString() + "|" + _dr["corp_no"].ToString().Replace("-", "")
                               + "|" + _dr["auth_no"].ToString() + "|" + _dr["corp_owner_nm"].ToString() + "|" + _dr["corp_tel"].ToString().Replace("-", "")
                               + "|" + _dr["zipcode"].ToString().Replace("-", "") + "|" + _dr["corp_Addr"].ToString()
                               + "|" + _dr["addr_d"].ToString() + "|" + _dr["part_cd"].ToString() + "|" + _dr["part_nm"].ToString()
                               + "|" + _dr["weight"].ToString() + "|" + _dr["qty"].ToString();
            return _info;
        }

        /// <summary>
        /// Joins 29 row values with "|" in fixed positional order. Dates, the business number and
        /// phone numbers have their hyphens removed, and other values pass through unchanged.
        /// </summary>
        public string GetInputEggItmData(DataRow _dr, BizMode _bizMode)
        {
            var _info = string.Empty;
            _info = _dr["animal_office_comp_sn"].ToString().Replace("-", "") + "|" + _dr["animal_auto_no_egg"].ToString() + "|" + _dr["animal_farm_id_no_egg"].ToString()
                      + "|" + _dr["dealtype"].ToString() + "|" + _dr["dealdate"].ToString().Replace("-", "") + "|" + _dr["farm_check"].ToString()
                      + "|" + _dr["place_nm"].ToString() + "|" + _dr["comp_sn"].ToString().Replace("-", "") + "|" + _dr["auth_no"].ToString()
                      + "|" + _dr["farm_no"].ToString() + "|" + _dr["comp_name"].ToString() + "|" + _dr["ceo_name"].ToString()
                      + "|" + _dr["hpno"].ToString().Replace("-", "") + "|" + _dr["telno"].ToString().Replace("-", "") + "|" + _dr["addr_m"].ToString()
                      + "|" + _dr["animal_no"].ToString() + "|" + _dr["egg_use"].ToString() + "|" + _dr["spawn_date"].ToString().Replace("-", "")
                      + "|" + _dr["king_egg"].ToString() + "|" + _dr["special_egg"].ToString() + "|" + _dr["big_egg"].ToString()
                      + "|" + _dr["middle_egg"].ToString() + "|" + _dr["small_egg"].ToString() + "|" + _dr["etc"].ToString()
                      + "|" + _dr["grade_cd"].ToString() + "|" + _dr["delivery_yn"].ToString() + "|" + _dr["shelf_life"].ToString().Replace("-", "")
                      + "|" + _dr["del_way"].ToString() + "|" + _dr["del_etc"].ToString();

            return _info;
        }


        /// <summary>
        /// The shared envelope for CallApi. inItem holds objects, so a Carcass serializes under its
        /// own field names.
        /// </summary>
        public class Root
        {
            public string userId;
            public string apiKey;
            public string callType;
            public string procType;
            public List<object> inItem;
            public List<object> outItem;

        }

        public class PigitemPart
        {
            public string pigLotType;
            public string lotNo;
            public string pigNo;
            public string butCheryNo;
            public string partCd;
            public string partNm;
            public string inWeight;
            public string outWeight;
            public string gradeCd;
        }

        /// <summary>
        /// info carries the header fields keyed as in GetInputPigMstData, and part carries the
        /// cut-level records.
        /// </summary>
        public class Carcass
        {
            public Dictionary<string, string> info;
            public List<PigitemPart> part;
        }

        /// <summary>
        /// Serialized whole as the CallApi_c body; item entries carry the pipe-joined strings in
        /// transParam.
        /// </summary>
        public class Root_Chicken
        {
            public string userId;
            public string apiKey;
            public string serviceKey;
            public List<Item_Chicken> item;
        }

        public class Item_Chicken
        {
            /// <summary>
            /// Required.Always makes Json.NET throw JsonSerializationException when TransParam is
            /// null at serialization, so every item needs a value.
            /// </summary>
            [JsonProperty("transParam", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
            public string TransParam { get; set; }
        }

        /// <summary>
        /// The JSON property names match these member names exactly, because no JsonProperty
        /// attributes rename them.
        /// </summary>
        public class Income_Cattle
        {
            public string sysId { get; set; }
            public string bplcManageNo { get; set; }
            public string bclcBizRNo { get; set; }
            public string wrhsdlvrPlaceManageNo { get; set; }
            public string delngDe { get; set; }
            public string delngChitNo { get; set; }
            public string bcncManageNo { get; set; }
            public string delngSe { get; set; }
            public string rtngudSe { get; set; }
            public string sn { get; set; }
            public string distbIdntfcNo { get; set; }
            public string prductSe { get; set; }
            public string regnCode { get; set; }
            public string regnNm { get; set; }
            public string delngBoxQy { get; set; }
            public string delngWt { get; set; }
        }

        /// <summary>
        /// Returns the same fixed values on every call; neither the row nor _bizMode is read.
        /// </summary>
        public Income_Cattle GetInputIncomeCattleItmData(DataRow _dr, BizMode _bizMode)
        {
            return new Income_Cattle()
            {
                sysId = "test2000",
                bplcManageNo = "2115945",
                bclcBizRNo = "1280152588",
                wrhsdlvrPlaceManageNo = "2",
                delngDe = "20190430",
                delngChitNo = "00001",
                bcncManageNo = "6228124970",
                delngSe = "1",
                rtngudSe = "1",
                sn = "1",
                distbIdntfcNo = "802401189807",
                prductSe = "2",
                regnCode = "BF008",
                regnNm = "양지",
                delngBoxQy = "1",
                delngWt = "1.00"
            };
        }
        /// <summary>
        /// Always rebuilds the payload, overwriting any _rootList passed in. It returns true only
        /// when returnCode is "00", and _checkMsg takes returnMsg.
        /// </summary>
        public bool CallApi_Income(DataRow _dr, out string _checkMsg, Income_Cattle _rootList = null, BizMode _bizMode = BizMode.BUY)
        {
            try
            {
                WebRequest request = WebRequest.Create(
                    "https://www.meatwatch.go.kr/apitest/rest/insertSaleDelngDtlsWrsv.do");

                request.Method = "POST";
                request.ContentType = "application/json";
                _rootList = GetInputIncomeCattleItmData(_dr, _bizMode);

                Stream newStream = request.GetRequestStream();

                string _task = JsonConvert.SerializeObject(_rootList);
                // The endpoint receives a one-element JSON array, so the single object is wrapped
                // in brackets by hand.
                _task = "[ " + _task + " ]";
                byte[] byteArray = Encoding.UTF8.GetBytes(_task);

                newStream.Write(byteArray, 0, byteArray.Length);
                newStream.Close();

                using (StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    var result = sr.ReadToEnd();
                    // Strips the reply's outer array brackets so a single object is parsed. A
                    // reply shorter than two characters makes Substring throw, and that exception
                    // is not caught.
                    result = result.Substring(1, result.Length - 2);
                    dynamic results = JsonConvert.DeserializeObject(result);

                    string _resultCode = String.Empty;
                    string _checkmsg = string.Empty;

                    // results is a dynamic JObject, so these lookups give JValue tokens converted
                    // to string at run time. A missing key yields null, which fails the "00"
                    // check.
                    _resultCode = results["returnCode"];
                    _checkmsg = results["returnMsg"];

                    _checkMsg = _checkmsg;

                    if (_resultCode != "00")
                    {
                        return false;

                    }

                    return true;
                }

            }
            catch (WebException webEx)
            {
                _checkMsg = string.Empty;
                MessageBox.Show(webEx.ToString());
                return false;
            }



        }


    }
}
