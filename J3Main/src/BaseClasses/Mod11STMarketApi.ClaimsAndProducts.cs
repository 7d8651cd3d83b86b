using System;
using System.Linq;
using System.Net;
using System.Windows;
using MjLib.DB;
using MjWpfControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml;
using System.Data;

using J3Main.Modules;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 11번가 API 관련 함수
    /// </summary>
    public partial class Mod11STMarketApi
    {
        /// <summary>
        /// Looks up one or more completed orders and folds their item lines into one row per order
        /// number, then fills ordState from the claim lookup. Returns null when the call fails, the
        /// server reports an error, or anything throws. An empty response returns null without a
        /// message.
        /// </summary>
        public static DataTable SearchOrder_Complete_Grid(string _sKey, string _sOrdno)
        {
            try
            {     
                DataTable dtReturn           = null;
                string    sJson              = string.Empty;
                string    sOrdNo             = string.Empty;
                string    sOrgOrdNo          = string.Empty;
                string    sOrdPrdSeq         = string.Empty;
                string    sTempOrdPrdStatCd  = string.Empty;
                int       iCnt               = 0;                
                

                sOrdNo = _sOrdno;

                // Type 7 targets the complete order detail service through the relay. An empty
                // string means the request failed and the user has already been told.
                sJson = Get11STOrdReturnXml(7, _sKey, sOrdNo);      //주문 내역 조회(xml형태)
                if (sJson != "")
                {
                    var xd = new XmlDocument();
                    xd.LoadXml(sJson);
                    var  o  = JObject.Parse(JsonConvert.SerializeXmlNode(xd));
                    
                    // Only error responses carry result_code. Its result_text is shown and null is
                    // returned, so callers cannot tell this case from a failed call.
                    if (o["ns2:orders"]["ns2:result_code"] != null)
                    {
                        MessageBox.Show(o["ns2:orders"]["ns2:result_text"].ToString(), "확인");
                        return dtReturn;
                    }


                    var _tk = o["ns2:orders"]["ns2:order"];
                    var _ar = _tk is JObject ? new JToken[] { _tk } : _tk.ToArray<JToken>();
                    if (_ar != null)
                    {
                        // Copy gives each call its own table, so rows never carry over between
                        // searches.
                        dtReturn = Get11StOrderMainEmptyTable().Copy();
                        foreach (var _jt in _ar)
                        {
                            // When an item has no ordNo, sOrdPrdSeq keeps the previous item's
                            // value, so that item is merged into the order before it.
                            if (_jt["ordNo"] != null)
                                sOrdPrdSeq = _jt["ordNo"].ToString();

                            // Grouping only merges consecutive items with the same ordNo. The
                            // response must list an order's lines together, or one order splits
                            // into several rows.
                            if (sOrdPrdSeq != sOrgOrdNo)
                            {
                                iCnt         = 0;
                                // Keeps the first item's name, which later lines of the same order
                                // build on.
                                sTempOrdPrdStatCd = string.Empty;

                                DataRow dr = dtReturn.NewRow();
                                dr["ordNo"] = sOrdPrdSeq;

                                if (_jt["prdNm"] != null)
                                {
                                    sTempOrdPrdStatCd = _jt["prdNm"].ToString();
                                    dr["prdNm"] = sTempOrdPrdStatCd;
                                }


                                if (_jt["ordQty"] != null)
                                    dr["ordQty"] = GMod.ConvertToDouble(_jt["ordQty"].ToString());

                                if (_jt["ordAmt"] != null)
                                    dr["ordAmt"] = GMod.ConvertToDouble(_jt["ordAmt"].ToString());

                                if (_jt["memID"] != null)
                                    dr["memID"] = _jt["memID"].ToString();

                                if (_jt["memNo"] != null)
                                    dr["memNo"] = _jt["memNo"].ToString();

                                if (_jt["ordDt"] != null)
                                    dr["ordDt"] = _jt["ordDt"].ToString();

                                dtReturn.Rows.Add(dr);
                                sOrgOrdNo = sOrdPrdSeq;
                            }
                            else
                            {
                                // Worked example: an order with lines "Shirt" qty 1 amt 1000, then
                                // qty 2 amt 500, then qty 3 amt 700 gives prdNm "Shirt 외2건",
                                // ordQty 6 and ordAmt 2200.
                                iCnt++;
                                dtReturn.Rows[dtReturn.Rows.Count - 1]["prdNm"] = sTempOrdPrdStatCd + " 외" + iCnt.ToString() + "건";

                                // The (double) cast expects the first line of the order to have
                                // set ordQty. If it did not, the cell is DBNull, the cast throws,
                                // and the whole search returns null.
                                if (_jt["ordQty"]  != null)
                                    dtReturn.Rows[dtReturn.Rows.Count - 1]["ordQty"] = (double)dtReturn.Rows[dtReturn.Rows.Count - 1]["ordQty"] + GMod.ConvertToDouble(_jt["ordQty"].ToString());

                                // The same rule applies to ordAmt: the first line of the order
                                // must have set it.
                                if (_jt["ordAmt"] != null)
                                    dtReturn.Rows[dtReturn.Rows.Count - 1]["ordAmt"] = (double)dtReturn.Rows[dtReturn.Rows.Count - 1]["ordAmt"] + GMod.ConvertToDouble(_jt["ordAmt"].ToString());
                            }
                        }
                    }
                }

                // Claim statuses are only looked up when at least one order row exists, which
                // saves a second relay call on an empty result.
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    SetOrdStateUpdate(_sKey, dtReturn);
                }

                return dtReturn;
            }
            catch 
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the full claim order list for a comma-separated list of order numbers. It returns
        /// one row per order line with its claim status name. Any error, including an error
        /// response, gives null with no message.
        /// </summary>
        public static DataTable SearchOrder_Orderlistall(string _sKey, string _sOrdnoS)
        {
            try
            {     
                DataTable dtReturn           = null;
                string    sJson              = string.Empty;
                string    sOrdNo             = string.Empty;


                sOrdNo = _sOrdnoS;
                sJson = Get11STOrdReturnXml(8, _sKey, sOrdNo);      //클레임 주문내역 전체조회 (xml형태)
                if (sJson != "")
                {
                    var xd = new XmlDocument();
                    xd.LoadXml(sJson);
                    var o = JObject.Parse(JsonConvert.SerializeXmlNode(xd));

                    // An error response returns null here, and SetOrdStateUpdate then leaves
                    // ordState empty.
                    if (o["ns2:orders"]["ns2:result_code"] != null)
                    {
                        return null;
                    }


                    var _tk = o["ns2:orders"]["ns2:order"];
                    var _ar = _tk is JObject ? new JToken[] { _tk } : _tk.ToArray<JToken>();
                    if (_ar != null)
                    {
                        dtReturn = Get11StOrderStateEmptyTable().Copy();
                        foreach (var _jt in _ar)
                        { 
                            DataRow dr = dtReturn.NewRow();

                            if (_jt["ordNo"] != null)
                                dr["ordNo"] = _jt["ordNo"].ToString();

                            if (_jt["ordPrdSeq"] != null)
                                dr["ordPrdSeq"] = _jt["ordPrdSeq"].ToString();

                            if (_jt["ordPrdStatNm"] != null)
                                dr["ordPrdStatNm"] = _jt["ordPrdStatNm"].ToString();

                            dtReturn.Rows.Add(dr);

                        }
                    }
                }


                 
                return dtReturn;
            }
            catch 
            {
                return null;
            }
        }


        /// <summary>
        /// 11번가 orderlistall 결과 가져와서 ordstate로 보낸다
        /// </summary>
        /// <param name="_sKey"></param>
        /// <param name="_dtReturn"></param>
        private static void SetOrdStateUpdate(string _sKey, DataTable _dtReturn)
        {            
            DataTable dt = null;
            string sOrdNo  = string.Empty;
            string sResult = string.Empty;
            // Distinct order numbers are joined with commas into a single request. Example: rows
            // for orders A, A, B send "A,B". Empty order numbers are skipped.
            foreach (var item in from row in _dtReturn.AsEnumerable() //AsEnumerable는 System.Data.DataSetExtensions.dll 어셈블리를 레퍼런스로 추가해야하고, using System.Data; using System.Linq;        
                                 group row by row.Field<string>("ordNo") into g
                                 select g)
            {
                if (item.Key.ToString() != "")
                {
                    if (sOrdNo == "")
                        sOrdNo = item.Key.ToString();
                    else
                        sOrdNo = sOrdNo + "," + item.Key.ToString();
                }
            }



            // A null or empty claim result leaves ordState untouched on every row.
            dt = SearchOrder_Orderlistall(_sKey, sOrdNo);
            if (dt == null)
                return;

            if (dt.Rows.Count == 0)
                return;

            foreach (DataRow dr in _dtReturn.Rows)
            {
                sResult = string.Empty;

                // Single quotes are doubled so an order number containing ' does not break the
                // DataTable filter expression.
                DataRow[] rows = dt.Select(" ordNo = '" + dr["ordNo"].ToString().Replace("'", "''") + "'");
                if (rows.Length > 0)
                {
                    for (int i = 0; i < rows.Length; i++)
                    {
                        // Statuses are joined with commas. A status is skipped when its text
                        // already appears anywhere in the joined string. Example: line statuses X,
                        // X, Y give "X,Y".
                        if (sResult == "")
                            sResult = rows[i]["ordPrdStatNm"].ToString();
                        else
                        {
                            if (!sResult.Contains(rows[i]["ordPrdStatNm"].ToString()))
                                sResult = sResult + "," + rows[i]["ordPrdStatNm"].ToString();
                        }
                    }
                    // Orders with no claim rows keep ordState empty.
                    if (sResult != "")
                        dr["ordState"] = sResult;
                }

            }
            // Marks all rows Unchanged so later change tracking on the grid table does not treat
            // these values as user edits.
            _dtReturn.AcceptChanges();
        }


        /// <summary>
        /// 11번가 서비스 시작(GET으로 주문 내역 조회(xml형태)
        /// </summary>
        /// <returns></returns>
        public static string Get11STOrdReturnXml(int isType, string _sKey, string _sParam)
        {
            string sResult = string.Empty;
            string sJsonData = string.Empty;
            // An isType outside 1 to 24 leaves the target address empty. It is still sent to the
            // relay as an empty url.
            switch (isType)
            {
                case  1:
                    //01 발주확인처리 - 미처리/처리중/처리완료 건수 조회(standby)
                    sJsonData = "https://api.11st.co.kr/rest/ordservices/standby/";
                    sJsonData += _sParam;
                    break;

                case 2:
                    //02 발주확인처리 - 미처리/처리중/처리완료 건수 조회(complete)
                    sJsonData = "https://api.11st.co.kr/rest/ordservices/complete/";
                    sJsonData += _sParam;
                    break;

                case 3:
                    //03 발송지연안내 - 미처리/처리중/처리완료 건수 조회(packaging)
                    sJsonData = "https://api.11st.co.kr/rest/ordservices/packaging/";
                    sJsonData += _sParam;
                    break;

                case 4:
                    //04 구매확정 - 미처리/처리중/처리완료 건수 조회(completed)
                    sJsonData = "https://api.11st.co.kr/rest/ordservices/completed/";
                    sJsonData += _sParam;
                    break;

                case 5:
                    //05 구매자불만처리 - 미처리/처리중/처리완료 건수 조회(dlvcompleted)
                    sJsonData = "https://api.11st.co.kr/rest/ordservices/dlvcompleted/";
                    sJsonData += _sParam;
                    break;
                case 6:
                    //06 송장번호 등록 및 발송처리 - 미처리/처리중/처리완료 건수 조회(shipping)
                    sJsonData = "https://api.11st.co.kr/rest/ordservices/shipping/";
                    sJsonData += _sParam;
                    break;
                // Types 2 and 7 build the same address. Callers use 7 for the order detail grid.
                case 7:
                    //18 주문상세내역 조회(complete)
                    sJsonData = "https://api.11st.co.kr/rest/ordservices/complete/";
                    sJsonData += _sParam;
                    break;

                case 8:
                    //클레임 주문내역 전체조회
                    sJsonData = "http://api.11st.co.kr/rest/claimservice/orderlistall/";
                    sJsonData += _sParam;
                    break;
                case 9:
                    //상품코드로 상품조회
                    sJsonData = "http://api.11st.co.kr/rest/prodmarketservice/sellerprodcode/";
                    sJsonData += _sParam;
                    break;
                case 10:
                    //상품코드로 상품조회
                    sJsonData = "http://api.11st.co.kr/rest/prodmarketservice/prodmarket/";
                    sJsonData += _sParam;
                    break;
                case 11:
                    //상품코드로 상품재고 조회
                    sJsonData = "http://api.11st.co.kr/rest/prodmarketservice/prodmarket/stck/";
                    sJsonData += _sParam;
                    break;



                case 12:
                    //재포장발송안내 
                    sJsonData = "https://api.11st.co.kr/rest/ordservices/reqpackaging/";
                    sJsonData += _sParam;
                    break;


                case 13:
                    //배송지변경알림
                    sJsonData = "https://api.11st.co.kr/rest/ordservices/reqdelivery/";
                    sJsonData += _sParam;
                    break;

                case 14:
                    //상품 Q&A 리스트 조회
                    sJsonData = "http://api.11st.co.kr/rest/prodqnaservices/prodqnalist/";
                    sJsonData += _sParam;
                    break;

                case 15:
                    //13 클레임 주문내역 전체조회 - 조회기간 1년으로 무제한 조회
                    sJsonData = "https://api.11st.co.kr/rest/claimservice/orderlistalladdr/";
                    sJsonData += _sParam;
                    break;

                case 16:
                    //클레임: 취소신청 건수, 목록조회
                    sJsonData = "http://api.11st.co.kr/rest/claimservice/cancelorders/";
                    sJsonData += _sParam;
                    break;

                case 17:
                    //클레임: 취소완료 건수, 목록 조회
                    sJsonData = "http://api.11st.co.kr/rest/claimservice/canceledorders/";
                    sJsonData += _sParam;
                    break;

                case 18:
                    //클레임: 판매자 취소철회 건수, 목록조회
                    sJsonData = "http://api.11st.co.kr/rest/claimservice/withdrawcanceledorders/";
                    sJsonData += _sParam;
                    break;
                case 19:
                    //교환신청 건수, 목록 조회
                    sJsonData = "http://api.11st.co.kr/rest/claimservice/exchangeorders/";
                    sJsonData += _sParam;
                    break;
                case 20:
                    //교환완료 건수,목록조회
                    sJsonData = "http://api.11st.co.kr/rest/claimservice/exchangedorders/";
                    sJsonData += _sParam;
                    break;

                case 21:
                    //판매자 교환철회 건수, 목록 조회
                    sJsonData = "http://api.11st.co.kr/rest/claimservice/retractexcorders/";
                    sJsonData += _sParam;
                    break;

                case 22:
                    //반품신청 건수,목록조회
                    sJsonData = "http://api.11st.co.kr/rest/claimservice/returnorders/";
                    sJsonData += _sParam;
                    break;

                case 23:
                    //반품완료 건수,목록 조회
                    sJsonData = "http://api.11st.co.kr/rest/claimservice/returnedorders/";
                    sJsonData += _sParam;
                    break;

                case 24:
                    //판매자 반품철회 건수, 목록 조회
                    sJsonData = "http://api.11st.co.kr/rest/claimservice/retractretorders/";
                    sJsonData += _sParam;
                    break;
            }

            try
            {
                string sAPIKey       = string.Empty;
                // The target address and key are escaped as query values, so characters such as &
                // or / in _sParam stay inside the url parameter.
                string sCompUrl      = MJ_URL + "Get11st-api.php" + string.Format("?url={0}&openapikey={1}", Uri.EscapeDataString(sJsonData ?? string.Empty), Uri.EscapeDataString(_sKey ?? string.Empty)); //호출할 url  

                string sJson = string.Empty;
                var request = (HttpWebRequest)WebRequest.Create(sCompUrl);
                request.Method = "GET";

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                    {
                        // A non-OK status that does not throw leaves sJson empty, so the caller
                        // sees "" just as it would for an error.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {                            
                            sJson = sr.ReadToEnd();
                        }
                    }
                }


                sResult = sJson;
            }
            catch (WebException exc)
            {
                string sMsg = string.Empty;
                string sResultMsg = exc.Message.ToString();

                // The relay's error body is read with the system default encoding, not UTF-8,
                // unlike the success path.
                if (exc.Response != null)
                {
                    using (System.IO.StreamReader streamReader = new System.IO.StreamReader(exc.Response.GetResponseStream(), System.Text.Encoding.Default))
                    {
                        sMsg = streamReader.ReadToEnd();
                    }
                }

                // The error body is parsed as XML with an AuthMessage/resultMessage element. Its
                // text is appended to the exception message before it is shown.
                if (sMsg != "")
                {
                    var xd = new XmlDocument();
                    xd.LoadXml(sMsg);
                    var o = JObject.Parse(JsonConvert.SerializeXmlNode(xd));
                    sResultMsg = sResultMsg + "\n" + o["AuthMessage"]["resultMessage"].ToString(); 
                }
                MessageBox.Show(sResultMsg, "확인");
                // Returns "" after the message box. Every caller treats "" as no data and does not
                // show a second message.
                return "";
            }

            return sResult;
        }



        /// <summary>
        /// 11번가 주문처리 결과 datatable 
        /// </summary>
        /// <returns></returns>
        private static DataTable Get11StOrderMainEmptyTable()
        {
            DataTable dt = new DataTable()
            {
                Columns =
                {
                    new DataColumn("ordNo"       , typeof(String)),
                    new DataColumn("ordState"    , typeof(String)),
                    new DataColumn("prdNm"       , typeof(String)),
                    new DataColumn("ordQty"      , typeof(Double)),
                    new DataColumn("ordAmt"      , typeof(Double)),
                    new DataColumn("memID"       , typeof(String)),
                    new DataColumn("memNo"       , typeof(String)),
                    new DataColumn("ordDt"       , typeof(String)),
                    new DataColumn("sale_midx"   , typeof(String)),
                    new DataColumn("sale_seq"    , typeof(String)),
                    new DataColumn("ord_midx"    , typeof(String)),
                    new DataColumn("ord_seq"     , typeof(String)),
                    new DataColumn("sale_trans"  , typeof(String)),
                    new DataColumn("order_trans" , typeof(String))
                }
            };
            return dt;
        }



        /// <summary>
        /// 11번가 주문처리 결과 datatable 
        /// </summary>
        /// <returns></returns>
        private static DataTable Get11StOrderStateEmptyTable()
        {
            DataTable dt = new DataTable()
            {
                Columns =
                {
                    new DataColumn("ordNo"       , typeof(String)),
                    new DataColumn("ordPrdSeq"   , typeof(String)),
                    new DataColumn("ordPrdStatNm", typeof(String))
                }
            };
            return dt;
        }

        
        /// <summary>
        /// 11번가 상품 통합 검색
        /// </summary>
        /// <returns></returns>
        public DataTable TotalProdSearch_11st(Database _db, int iDateType, string _sStartDate, string _sEndDate, int iProdType, string _sPCode, string _sStatus, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1)
        {
            DataTable dtRowData  = null;
            DataTable dtTable    = null;
            string    sResult    = string.Empty;
            string    sMsg       = string.Empty;
            int       iPageSize  = 500;

            try
            {
                // With _bOauthYn set, a failed OAuth lookup returns null before any request. Cases
                // 2 and 3 read the key from Market11stOauthInfo, so it must already be filled.
                if(_bOauthYn && !OAuth11stInfo(_db, _iSiteKey)) return null;
                
                sResult = "";
                switch (iProdType)
                {
                    case 1:
                        sResult = TotalProdSearch_Det_11st(_db, iDateType, _sStartDate, _sEndDate, iProdType, _sPCode, _sStatus, iPageSize, _bMsgYn);
                        break;
                    case 2:
                        sResult = Get11STOrdReturnXml(10, Market11stOauthInfo.api_key, _sPCode);
                        break;
                    case 3:
                        sResult = Get11STOrdReturnXml(9, Market11stOauthInfo.api_key, _sPCode);
                        break;
                }

                if (sResult != "")
                {                    
                    // The result is imported into a fresh copy so the returned table always has
                    // the full search column set.
                    dtTable    = MarketProdSearchEmptyTable_11st().Copy();                    
                                        

                    dtRowData = null;
                    // The parser may return a partly filled table if a later product fails to
                    // parse. Rows added before the failure are still imported.
                    TotalProdSearch_Passing_11st(sResult, iProdType, out dtRowData);
                    if (dtRowData != null && dtRowData.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtRowData.Rows)
                        {
                            dtTable.ImportRow(row);
                        }
                    }
                    
                }
            }
            catch (Exception ex) 
            {
                // When _bMsgYn is false, exceptions are swallowed and dtTable is returned as it
                // stood: null if it was never created, otherwise partly filled.
                if (_bMsgYn)
                {
                    MessageBox.Show(ex.Message);
                    return null;
                }
            }

            return dtTable;
        }

        /// <summary>
        /// 11번가 product.xml로 조건 검색
        /// </summary>
        /// <param name="iDateType">검색조건</param>
        /// <param name="_sStartDate">검색시작일</param>
        /// <param name="_sEndDate">검색종료일</param>
        /// <param name="iProdType">최초조회/상품코드로조회</param>
        /// <param name="_sPCode">상품조회값</param>
        /// <param name="_sStatus">판매여부</param>
        /// <param name="_iSize">페이지크기</param>
        /// <returns></returns>
        private string TotalProdSearch_Det_11st(Database _db, int iDateType, string _sStartDate, string _sEndDate, int iProdType, string _sPCode, string _sStatus, int _iSize = 50, bool _bMsgYn = false)
        {
            string sResult = "";

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | (SecurityProtocolType)768 | (SecurityProtocolType)3072 | (SecurityProtocolType)12288;  // Tls11 | Tls12 | Tls13

                string sUrl       = "http://api.11st.co.kr/rest/prodmarketservice/prodmarket";                
                string www        = string.Empty;



                string sXml = MultiProdViewXml(iProdType, _sPCode, _sStatus, iDateType, _sStartDate, _sEndDate, _iSize);
                byte[] paramBytes = System.Text.Encoding.UTF8.GetBytes(sXml);
                var    myReq      = (HttpWebRequest)WebRequest.Create(sUrl);

                string sCompanyUrl      = MJ_URL + "Put11st-api.php";
                // The key and target address travel as form values to the relay, and the search
                // XML is appended as the param value.
                string sParam           = string.Format("&url={0}&openapikey={1}", sUrl, Market11stOauthInfo.api_key);
                sParam                 += "&param=" + sXml;
                sResult = NetUtil.GetWebPostResult(sCompanyUrl, sParam, System.Text.Encoding.UTF8, System.Text.Encoding.UTF8, false, "");

                return  sResult;
            }
            catch (Exception ex) 
            {
                if (_bMsgYn)
                {
                    MessageBox.Show(ex.Message);
                    return sResult;
                }
            }

            return sResult;
        }


        /// <summary>
        /// 모두보기 데이타 정리
        /// </summary>
        /// <param name="_sJson"></param>
        /// <param name="_iProdType"></param>
        /// <param name="_dtTable"></param>
        private void TotalProdSearch_Passing_11st(string _sJson, int _iProdType, out DataTable _dtTable)
        {
            _dtTable = null;
            try
            {
                _dtTable = MarketProdSearchEmptyTable_11st().Copy();
                
                var xd = new XmlDocument();
                xd.LoadXml(_sJson);
                var o  = JObject.Parse(JsonConvert.SerializeXmlNode(xd));

                switch (_iProdType)
                {
                    // Case 1 falls through to case 3 because both answer with the same list
                    // layout.
                    case 1:
                        //복수결과 : ns2:products, 단일결과 : Product
                    case 3:
                        #region 복수결과
                        //복수결과 : ns2:products
                        if (o["ns2:products"]["ns2:product"] == null)
                        {
                            MessageBox.Show("검색 결과값이 없습니다.", "확인");
                            return;
                        }

                        var _tk = o["ns2:products"]["ns2:product"];
                        var _ar = _tk is JObject ? new JToken[] { _tk } : _tk.ToArray<JToken>();
                        if (_ar == null) return;

                        foreach (var _jt in _ar)
                        {
                            DataRow dr         = _dtTable.NewRow();

                            if (_jt["cuponcheck"] != null)
                                dr["cuponcheck"] = (string)_jt["cuponcheck"];
                            if (_jt["dispCtgrNo"] != null)
                                dr["dispCtgrNo"] = (string)_jt["dispCtgrNo"];
                            if (_jt["exchDlvCst"] != null)
                                dr["exchDlvCst"] = (string)_jt["exchDlvCst"];
                            if (_jt["prdNm"] != null)
                                dr["prdNm"] = (string)_jt["prdNm"];
                            if (_jt["prdNo"] != null)
                                dr["prdNo"] = (string)_jt["prdNo"];
                            if (_jt["proxyYn"] != null)
                                dr["proxyYn"] = (string)_jt["proxyYn"];
                            // An empty numeric value is stored as 0. A non-numeric value throws
                            // and stops the rest of the parse.
                            if (_jt["rtngdDlvCst"] != null)
                                dr["rtngdDlvCst"] = (string.IsNullOrEmpty((string)_jt["rtngdDlvCst"]) ? 0 : (double)_jt["rtngdDlvCst"]);
                            if (_jt["selPrc"] != null)
                                dr["selPrc"] = (string.IsNullOrEmpty((string)_jt["selPrc"]) ? 0 : (double)_jt["selPrc"]);
                            // selStatCd must be an integer string. Anything else throws and ends
                            // the parse for all remaining products.
                            if (_jt["selStatCd"] != null)
                                dr["selStatCd"] = (int)_jt["selStatCd"];
                            if (_jt["selStatNm"] != null)
                                dr["selStatNm"] = (string)_jt["selStatNm"];
                            if (_jt["sellerPrdCd"] != null)
                                dr["sellerPrdCd"] = (string)_jt["sellerPrdCd"];
                            if (_jt["prdWght"] != null)
                                dr["prdWght"] = (string.IsNullOrEmpty((string)_jt["prdWght"]) ? 0 : (double)_jt["prdWght"]);
                            if (_jt["gblDlvYn"] != null)
                                dr["gblDlvYn"] = (string)_jt["gblDlvYn"];
                            if (_jt["gblHsCode"] != null)
                                dr["gblHsCode"] = (string)_jt["gblHsCode"];
                            // Dates come as yyyyMMdd and are stored as yyyy-MM-dd text. Any other
                            // format throws.
                            if (_jt["aplBgnDy"] != null)
                                dr["aplBgnDy"] = DateTime.ParseExact(_jt["aplBgnDy"].ToString(), "yyyyMMdd", null).ToString("yyyy-MM-dd");
                            if (_jt["aplEndDy"] != null)
                                dr["aplEndDy"] = DateTime.ParseExact(_jt["aplEndDy"].ToString(), "yyyyMMdd", null).ToString("yyyy-MM-dd");
                            if (_jt["stdPrdYn"] != null)
                                dr["stdPrdYn"] = (string)_jt["stdPrdYn"];
                            if (_jt["ProductTag"] != null)
                                dr["ProductTag"] = (string)_jt["ProductTag"];
                            if (_jt["tagName"] != null)
                                dr["tagName"] = (string)_jt["tagName"];

                            _dtTable.Rows.Add(dr);
                        }
                        #endregion
                        break;
                    case 2:
                        #region 단일결과
                        //단일결과 : Product
                        if (o["Product"]["prdNo"] == null)
                        {
                            MessageBox.Show("검색 결과값이 없습니다.", "확인");
                            return;
                        }

                        var _jt1 = o["Product"];
                        if (_jt1 == null) return;

                        DataRow dr1 = _dtTable.NewRow();

                        if (_jt1["cuponcheck"] != null)
                            dr1["cuponcheck"] = (string)_jt1["cuponcheck"];
                        if (_jt1["dispCtgrNo"] != null)
                            dr1["dispCtgrNo"] = (string)_jt1["dispCtgrNo"];
                        if (_jt1["exchDlvCst"] != null)
                            dr1["exchDlvCst"] = (string)_jt1["exchDlvCst"];
                        if (_jt1["prdNm"] != null)
                            dr1["prdNm"] = (string)_jt1["prdNm"];
                        if (_jt1["prdNo"] != null)
                            dr1["prdNo"] = (string)_jt1["prdNo"];
                        if (_jt1["proxyYn"] != null)
                            dr1["proxyYn"] = (string)_jt1["proxyYn"];
                        if (_jt1["rtngdDlvCst"] != null)
                            dr1["rtngdDlvCst"] = (string.IsNullOrEmpty((string)_jt1["rtngdDlvCst"]) ? 0 : (double)_jt1["rtngdDlvCst"]);
                        if (_jt1["selPrc"] != null)
                            dr1["selPrc"] = (string.IsNullOrEmpty((string)_jt1["selPrc"]) ? 0 : (double)_jt1["selPrc"]);
                        if (_jt1["selStatCd"] != null)
                            dr1["selStatCd"] = (int)_jt1["selStatCd"];
                        if (_jt1["selStatNm"] != null)
                            dr1["selStatNm"] = (string)_jt1["selStatNm"];
                        if (_jt1["sellerPrdCd"] != null)
                            dr1["sellerPrdCd"] = (string)_jt1["sellerPrdCd"];
                        if (_jt1["prdWght"] != null)
                            dr1["prdWght"] = (string.IsNullOrEmpty((string)_jt1["prdWght"]) ? 0 : (double)_jt1["prdWght"]);
                        if (_jt1["gblDlvYn"] != null)
                            dr1["gblDlvYn"] = (string)_jt1["gblDlvYn"];
                        if (_jt1["gblHsCode"] != null)
                            dr1["gblHsCode"] = (string)_jt1["gblHsCode"];
                        if (_jt1["aplBgnDy"] != null)
                            dr1["aplBgnDy"] = DateTime.ParseExact(_jt1["aplBgnDy"].ToString(), "yyyyMMdd", null).ToString("yyyy-MM-dd");
                        if (_jt1["aplEndDy"] != null)
                            dr1["aplEndDy"] = DateTime.ParseExact(_jt1["aplEndDy"].ToString(), "yyyyMMdd", null).ToString("yyyy-MM-dd");
                        if (_jt1["stdPrdYn"] != null)
                            dr1["stdPrdYn"] = (string)_jt1["stdPrdYn"];
                        if (_jt1["ProductTag"] != null)
                            dr1["ProductTag"] = (string)_jt1["ProductTag"];
                        if (_jt1["tagName"] != null)
                            dr1["tagName"] = (string)_jt1["tagName"];

                        _dtTable.Rows.Add(dr1);
                        #endregion
                        break;
                }

            }
            catch{ }
        }


        /// <summary>
        /// 1개의 상품 데이타 정리
        /// </summary>
        /// <param name="_sJson"></param>
        /// <param name="_dtTable"></param>
        private void OneProdSearch_Passing_11st(string _sJson, string _sPcode, out DataTable _dtTable)
        {
            _dtTable = null;
            try
            {
                _dtTable = MarketProdSearchOneEmptyTable_11st().Copy();

                var xd = new XmlDocument();
                xd.LoadXml(_sJson);
                var o  = JObject.Parse(JsonConvert.SerializeXmlNode(xd));

                //단일결과 : Product
                if (o["Product"]["prdNo"] == null)
                {
                    // Assumes the no-match response carries a message element. Without it, the
                    // exception is shown by the catch below.
                    MessageBox.Show(o["Product"]["message"].ToString(), "확인");
                    return;
                }

                var _jt1 = o["Product"];
                if (_jt1 == null) return;

                DataRow dr1 = _dtTable.NewRow();

                if (_jt1["cuponcheck"] != null)
                    dr1["cuponcheck"] = (string)_jt1["cuponcheck"];
                if (_jt1["dispCtgrNo"] != null)
                    dr1["dispCtgrNo"] = (string)_jt1["dispCtgrNo"];
                if (_jt1["exchDlvCst"] != null)
                    dr1["exchDlvCst"] = (string)_jt1["exchDlvCst"];
                if (_jt1["prdNm"] != null)
                    dr1["o_pname"] = (string)_jt1["prdNm"];
                if (_jt1["prdNo"] != null)
                    dr1["o_pcode"] = (string)_jt1["prdNo"];
                if (_jt1["proxyYn"] != null)
                    dr1["proxyYn"] = (string)_jt1["proxyYn"];
                if (_jt1["rtngdDlvCst"] != null)
                    dr1["rtngdDlvCst"] = (string.IsNullOrEmpty((string)_jt1["rtngdDlvCst"]) ? 0 : (double)_jt1["rtngdDlvCst"]);
                if (_jt1["selPrc"] != null)
                    dr1["selPrc"] = (string.IsNullOrEmpty((string)_jt1["selPrc"]) ? 0 : (double)_jt1["selPrc"]);
                if (_jt1["selStatCd"] != null)
                    dr1["selStatCd"] = (int)_jt1["selStatCd"];
                if (_jt1["selStatNm"] != null)
                    dr1["selStatNm"] = (string)_jt1["selStatNm"];
                if (_jt1["sellerPrdCd"] != null)
                    dr1["sellerPrdCd"] = (string)_jt1["sellerPrdCd"];
                if (_jt1["prdWght"] != null)
                    dr1["prdWght"] = (string.IsNullOrEmpty((string)_jt1["prdWght"]) ? 0 : (double)_jt1["prdWght"]);
                if (_jt1["gblDlvYn"] != null)
                    dr1["gblDlvYn"] = (string)_jt1["gblDlvYn"];
                if (_jt1["gblHsCode"] != null)
                    dr1["gblHsCode"] = (string)_jt1["gblHsCode"];
                if (_jt1["aplBgnDy"] != null)
                    dr1["aplBgnDy"] = DateTime.ParseExact(_jt1["aplBgnDy"].ToString(), "yyyyMMdd", null).ToString("yyyy-MM-dd");
                if (_jt1["aplEndDy"] != null)
                    dr1["aplEndDy"] = DateTime.ParseExact(_jt1["aplEndDy"].ToString(), "yyyyMMdd", null).ToString("yyyy-MM-dd");
                if (_jt1["stdPrdYn"] != null)
                    dr1["stdPrdYn"] = (string)_jt1["stdPrdYn"];
                if (_jt1["ProductTag"] != null)
                    dr1["ProductTag"] = (string)_jt1["ProductTag"];
                if (_jt1["tagName"] != null)
                    dr1["tagName"] = (string)_jt1["tagName"];

                _dtTable.Rows.Add(dr1);

            }
            catch (Exception ex) 
            { 
                // Unlike the search parser, errors here are always shown to the user. The table
                // keeps no row.
                MessageBox.Show(ex.Message);
            }
        }

    }
}
