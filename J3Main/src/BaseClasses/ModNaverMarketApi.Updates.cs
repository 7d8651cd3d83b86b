/*
 * Changes product stock and order states on the commerce API, sending every request through a
 * relay script at MJ_URL that gets the real endpoint and the access token as query parameters. The
 * two product-update methods first fetch the product's current JSON through
 * NaverProdOneSearch_Det. They then edit it as plain text: cut the detail content, turn an
 * out-of-stock status into sale, overwrite one stockQuantity and strip some fields, and send it
 * back with PUT. Order confirmation and dispatch post small hand-built JSON bodies, then judge
 * success from the failure list inside the reply's data object. When its OAuth flag is set, each
 * call first runs RequestOAuth, and all of them read the token from NaverMarketOauthInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;

using MjLib;
using MjLib.DB;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DevExpress.Xpf.Grid;
using System.Data;

namespace J3Main.BaseClasses
{
  //  23.09.11 부탁사항) 추가
  public partial class ModNaverMarketApi
  {
    /// <summary>
    /// Holds an access token with its lifetime in expires_in, its type, the client id and secret,
    /// and an absolute expiry time.
    /// </summary>
    public class NaverMarketInfo
    {
      public string access_token { get; set; }

      public int expires_in { get; set; }

      public string token_type { get; set; }

      public string client_id { get; set; }

      public string client_secret { get; set; }

      public DateTime expires_at { get; set; }
    }

    /// <summary>
    /// Shape of the data object in confirm and dispatch replies; callers treat a missing or empty
    /// failProductOrderInfos list as success.
    /// </summary>
    public class OrderReturnItem
    {
      [JsonProperty("successProductOrderInfos")]
      public List<successProductOrderInfos> successProductOrderInfos { get; set; }

      [JsonProperty("failProductOrderInfos")]
      public List<failProductOrderInfos> failProductOrderInfos { get; set; }
    }

    public class successProductOrderInfos
    {
      [JsonProperty("productOrderId")]
      public string productOrderId { get; set; }

      [JsonProperty("isReceiverAddressChanged")]
      public bool isReceiverAddressChanged { get; set; }
    }

    /// <summary>
    /// One rejected product order, with the API's error code and message text.
    /// </summary>
    public class failProductOrderInfos
    {
      [JsonProperty("productOrderId")]
      public string productOrderId { get; set; }

      [JsonProperty("code")]
      public string code { get; set; }

      [JsonProperty("message")]
      public string message { get; set; }
    }

    /// <summary>
    /// Relay base URL; each request appends "PutNaver-api.php?url=" plus the target endpoint, then
    /// "&amp;openapikey=" plus the current token.
    /// </summary>
    private static string MJ_URL = "https://image2.velmetor.example/image/OpenMarket/Naver/";

    /// <summary>
    /// Lazy defers building the single ModNaverMarketApi until Value is first read.
    /// </summary>
    private static readonly Lazy<ModNaverMarketApi> instance = new Lazy<ModNaverMarketApi>(() => new ModNaverMarketApi());

    #region 상품 수량 변경
    /// <summary>
    /// Sets the stock of one product or one option and returns the parsed reply. It returns null on
    /// OAuth failure, an empty code, an unmatched option id, an empty reply or any exception.
    /// _iProdType 1 targets a channel product; any other value targets an origin product.
    /// </summary>
    public JObject NaverProductUpdate(Database _db, string _sPCode, int _iProdType, DataRow _dataRow, double _dQnt, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1)
    {
      try
      {
        if (_bOauthYn)
        {
          //  API KEY 설정.
          if (!RequestOAuth(_db, _iSiteKey, false))
          {
            return null;
          }
        }

        string _url = string.Empty;
        if (_iProdType == 1) _url = "https://api.commerce.naver.com/external/v2/products/channel-products/";
        else _url = "https://api.commerce.naver.com/external/v2/products/origin-products/";
        // The empty-code check comes before any text editing or network call.
        if (string.IsNullOrEmpty(_sPCode)) return null;
        
        _url += _sPCode; // productNo


        string sUrl;
        sUrl = MJ_URL + string.Format("PutNaver-api.php?url={0}", _url);
        sUrl += string.Format("&openapikey={0}", NaverMarketOauthInfo.access_token);

        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(sUrl);
        webRequest.Method = "PUT";

        // 주문건 상세정보 api조회에 row값 넣어셔 바로 JSON만들기        
        string sJData;
        // Current product JSON as text; every edit below depends on its exact compact layout and
        // key order.
        sJData = NaverProdOneSearch_Det(_db, _sPCode, _iProdType, _bMsgYn, _bOauthYn );

        string _option = string.Empty;

        // The next step keeps text up to one character before detailContent, which drops its
        // opening quote, and resumes at the quoted images key. For example,
        // {"a":1,"detailContent":"..","images":[..]} becomes {"a":1,"images":[..]}.
        int _idx_1, _idx_2;

        // "detailContent" 부터 "images" 이전까지 제외.
        sJData = sJData.Substring(0, sJData.IndexOf("detailContent")-1) + sJData.Substring(sJData.IndexOf(@"""images"""));

        // Only the exact compact form is replaced, so a stock update on an out-of-stock product
        // also puts it back on sale.
        sJData = sJData.Replace(@"""statusType"":""OUTOFSTOCK""", @"""statusType"":""SALE""");

        // Negative quantities are clamped to zero before being written.
        if (_dQnt < 0f) _dQnt = 0f;

        //  640-1          개별상품(단일/옵션상품) - 수량 부분(------"stockQuantity":---)
        if (string.IsNullOrEmpty(_dataRow["om_opcode"].ToString()))
        {
          // An empty om_opcode means there is no option mapping, so the first stockQuantity in the
          // text is the one replaced.
          if (sJData.Contains(@"""stockQuantity"""))
          {
            // _idx_2 is the distance to the next comma. For quantity 3, "stockQuantity":7,"x"
            // becomes "stockQuantity":3,"x".
            _idx_1 = sJData.IndexOf(@"""stockQuantity""");
            _idx_2 = sJData.Substring(_idx_1).IndexOf(",");
            _option = @"""stockQuantity"":" + _dQnt.ToString();
            sJData = sJData.Substring(0, _idx_1) + _option + sJData.Substring(_idx_1 + _idx_2);
          }
        }
        else
        {
          // For an option, the code finds "id": followed by the opcode, then takes the first
          // stockQuantity after that id as the option's own value.
          string _sId = @"""id"":" + _dataRow["om_opcode"].ToString();
          if (sJData.Contains(_sId))
          {
            _idx_1 = sJData.IndexOf(_sId) + sJData.Substring(sJData.IndexOf(_sId)).IndexOf(@"""stockQuantity""");
            _idx_2 = sJData.Substring(_idx_1).IndexOf(",");
            _option = @"""stockQuantity"":" + _dQnt.ToString();
            sJData = sJData.Substring(0, _idx_1) + _option + sJData.Substring(_idx_1 + _idx_2);
          }
          else
          {
            // Returns null without sending anything when the mapped option id is not in the
            // product JSON.
            return null;
          }
        }

        // The cut runs from productSize's leading comma to the first "}}," after it, and resumes
        // one character in. For example, ,"productSize":{"w":1}},"n" leaves },"n", so the nested
        // object goes and the enclosing brace stays.
        _idx_1 = sJData.IndexOf(@",""productSize""");
        if (_idx_1 >= 0)
        {
          // 640-5           productSize - 불필요 부분 삭제
          _idx_2 = sJData.Substring(_idx_1).IndexOf("}},");
          sJData = sJData.Substring(0, _idx_1) + sJData.Substring(_idx_1 + _idx_2 + 1);
        }

        // 640-6           customerBenefit - 불필요 부분 삭제
        _idx_1 = sJData.IndexOf(@",""customerBenefit"":{}");
        // Only an empty customerBenefit object written exactly this way is removed, together with
        // its leading comma.
        if (_idx_1 >= 0) sJData = sJData.Remove(_idx_1, @",""customerBenefit"":{}".Length);

        // 640-7           certificationTargetExcludeContent - 불필요 부분 삭제
        _idx_1 = sJData.IndexOf(@",""certificationTargetExcludeContent"":{}");
        if (_idx_1 >= 0) sJData = sJData.Remove(_idx_1, @",""certificationTargetExcludeContent"":{}".Length);

        byte[] _byteData;
        // The edited text is sent as UTF-8 bytes in the PUT body.
        _byteData = Encoding.UTF8.GetBytes(sJData);

        using (Stream stream = webRequest.GetRequestStream())
        {
          stream.Write(_byteData, 0, _byteData.Length);   //// Request에 데이터를 쓴다.
        }

        string _sResult;
        _sResult = string.Empty;

        using (HttpWebResponse webResponse = ((HttpWebResponse)(webRequest.GetResponse())))
        {
          using (StreamReader reader = new System.IO.StreamReader(webResponse.GetResponseStream()))
          {
            // GetResponse throws WebException for error statuses, and the outer catch turns that
            // into null. Other non-OK statuses leave the result empty.
            if (webResponse.StatusCode == HttpStatusCode.OK)
            {
              _sResult = reader.ReadToEnd();
            }

            if (_sResult.Equals(string.Empty)) return null;

            return JObject.Parse(_sResult);
          }
        }
      }
      catch (Exception err)
      {
        // The message box appears only when _bMsgYn is set; either way the caller gets only null.
        if (_bMsgYn) MessageBox.Show(err.Message);
        return null;
      }
    }
    #endregion
    // 23.09.11 부탁사항) 수정
    #region 발주 확인 처리
    public bool NaverOrderStatusUpdate(Database _db, string _sProductId, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1)
    {
      // Returns true only for an OK reply whose data object lists no failed product orders.
      // _sProductId is inserted into the array verbatim, so the caller must pass already formatted
      // ids; "1","2" becomes two ids.
      bool _bRtn = false;
      try
      {
        if (_bOauthYn)
        {
          //  API KEY 설정.
          if (!RequestOAuth(_db, _iSiteKey, false))
          {
            return _bRtn;
          }
        }

        string url = @"https://api.commerce.naver.com/external/v1/pay-order/seller/product-orders/confirm";
        string sJData = @"{" + @" 
 ""productOrderIds"": [" + _sProductId + @" ]
}";

        // Same relay script as the PUT calls; the HTTP method here is POST.
        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(MJ_URL + string.Format("PutNaver-api.php?url={0}", url) + string.Format("&openapikey={0}", NaverMarketOauthInfo.access_token));
        webRequest.Method = "POST";

        byte[] byteData = Encoding.UTF8.GetBytes(sJData);
        using (Stream stream = webRequest.GetRequestStream())
        {
          stream.Write(byteData, 0, byteData.Length);   //// Request에 데이터를 쓴다.
        }
        
        using (HttpWebResponse webResponse = ((HttpWebResponse)(webRequest.GetResponse())))
        {
          using (StreamReader reader = new System.IO.StreamReader(webResponse.GetResponseStream()))
          {
            if (webResponse.StatusCode == HttpStatusCode.OK)
            {
              string _sResultData = reader.ReadToEnd();

              JObject _job = JObject.Parse(_sResultData);
              // The success and failure lists sit under the reply's data key, not at its top
              // level.
              OrderReturnItem _returnItem = JsonConvert.DeserializeObject<OrderReturnItem>(_job["data"].ToString());

              // One failed id makes the whole call false, even when other ids succeeded.
              _bRtn = _returnItem?.failProductOrderInfos == null || _returnItem.failProductOrderInfos.Count == 0;
            }
          }
        }
      }
      catch(WebException err)
      {
        // Only WebException is caught here. A parse error or a reply without data propagates to
        // the caller.
        if (_bMsgYn) MessageBox.Show(err.Message);
        _bRtn = false;
      }   

      return _bRtn;
    }
    #endregion

    #region 발송 연동 처리
    /// <summary>
    /// Registers shipment of one product order and returns the first failure message through
    /// sErrMsg. All values, including the dispatch date string, are copied into the body as given.
    /// </summary>
    public bool NaverOrderDispatchUpdate(Database _db, string _sProductId, string _sDeliveryMethod, string _sDeliveryCode, string _sInvoice, string _sDeliveryDate, out string sErrMsg, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1)
    {
      bool _bRtn = false;
      sErrMsg = string.Empty;

      try
      {
        if (_bOauthYn)
        {
          //  API KEY 설정.
          if (!RequestOAuth(_db, _iSiteKey, false))
          {
            return _bRtn;
          }
        }

        string url = @"https://api.commerce.naver.com/external/v1/pay-order/seller/product-orders/dispatch";
        string sJData;
        sJData = 
@"{ 
 ""dispatchProductOrders"" : [{ 
  ""productOrderId"": """ + _sProductId + @""", 
  ""deliveryMethod"": """ + _sDeliveryMethod + @""", 
  ""deliveryCompanyCode"": """ + _sDeliveryCode + @""", 
  ""trackingNumber"": """ + _sInvoice + @""",
  ""dispatchDate"": """ + _sDeliveryDate + @"""
 }]
}";

        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(MJ_URL + string.Format("PutNaver-api.php?url={0}", url) + string.Format("&openapikey={0}", NaverMarketOauthInfo.access_token));
        webRequest.Method = "POST";

        byte[] byteData = Encoding.UTF8.GetBytes(sJData);
        using (Stream stream = webRequest.GetRequestStream())
        {
          stream.Write(byteData, 0, byteData.Length);   //// Request에 데이터를 쓴다.
        }

        using (HttpWebResponse webResponse = ((HttpWebResponse)(webRequest.GetResponse())))
        {
          using (StreamReader reader = new System.IO.StreamReader(webResponse.GetResponseStream()))
          {
            if (webResponse.StatusCode == HttpStatusCode.OK)
            {

              string sResultData = reader.ReadToEnd();
              JObject _job = JObject.Parse(sResultData);

              OrderReturnItem _returnItem = JsonConvert.DeserializeObject<OrderReturnItem>(_job["data"].ToString());
              // Only the first failure's message is reported, even if several are returned.
              if (_returnItem.failProductOrderInfos != null && _returnItem.failProductOrderInfos.Count() > 0)
              {
                  //1047	
                  //송장번호 인터페이스 오류입니다.
                  //원인 송장번호에 사용할 수 없는 값 포함
                  
                  //1054	
                  //사용할 수 없는 택배사 코드입니다.
                  //원인 배송방법(DELIVERY)에 해당하는 택배사 코드 미존재

                  sErrMsg = _returnItem.failProductOrderInfos[0].message;
                  _bRtn = false;
              }
              else
              {
                // True only when the reply is OK and its data object lists no failures.
                _bRtn = true;
              }
            }
          }
        }
      }
      catch (WebException err)
      {
        if (_bMsgYn) MessageBox.Show(err.Message);
        _bRtn = false;
        // Network or HTTP errors also surface through sErrMsg, so callers can show them without
        // _bMsgYn.
        sErrMsg = err.Message;
      }

      return _bRtn;
    }
    #endregion

    #region 상품 수정
    /// <summary>
    /// True when GetRowCount finds at least one om_sitekey row matching omcode = 1.
    /// </summary>
    public bool CheckApiYn(Database _db)
    {
      if (_db.GetRowCount("om_sitekey", "omcode = 1") > 0)
      {
        return true;
      }
      else
      {
        return false;
      }
    }
    /// <summary>
    /// Edits the product JSON exactly as NaverProductUpdate does. Unlike it, this method reports
    /// problems through _ErrMsg and retries the PUT on throttling or an empty OK reply.
    /// </summary>
    public JObject NaverProductUpdate_torrovik(Database _db, string _sPCode, int _iProdType, DataRow _dataRow, double _dQnt, out string _ErrMsg, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1)
    {
      _ErrMsg = string.Empty;
      try
      {
        if (_bOauthYn)
        {
          //  API KEY 설정.
          if (!RequestOAuth(_db, _iSiteKey, false))
          {
            return null;
          }
        }

        string _url = string.Empty;

        if (_iProdType == 1) 
        {
          _url = "https://api.commerce.naver.com/external/v2/products/channel-products/";
        }
        else
        {
          _url = "https://api.commerce.naver.com/external/v2/products/origin-products/";
        }

        if (string.IsNullOrEmpty(_sPCode))
        {
          return null;
        }

        _url += _sPCode; // productNo

        string sUrl;               

        sUrl = MJ_URL + $"PutNaver-api.php?url={_url}";
        sUrl += $"&openapikey={NaverMarketOauthInfo.access_token}";

        string sJData;

        sJData = NaverProdOneSearch_Det(_db, _sPCode, _iProdType, _bMsgYn, _bOauthYn);

        string _option = string.Empty;

        int _idx_1, _idx_2;

        // "detailContent" 부터 "images" 이전까지 제외.
        sJData = sJData.Substring(0, sJData.IndexOf("detailContent")-1) + sJData.Substring(sJData.IndexOf(@"""images"""));

        sJData = sJData.Replace(@"""statusType"":""OUTOFSTOCK""", @"""statusType"":""SALE""");

        if (_dQnt < 0f) _dQnt = 0f;

        if (string.IsNullOrEmpty(_dataRow["om_opcode"].ToString()))
        {
          if (sJData.Contains(@"""stockQuantity"""))
          {
            _idx_1 = sJData.IndexOf(@"""stockQuantity""");
            _idx_2 = sJData.Substring(_idx_1).IndexOf(",");
            _option = @"""stockQuantity"":" + _dQnt.ToString();
            sJData = sJData.Substring(0, _idx_1) + _option + sJData.Substring(_idx_1 + _idx_2);
          }
        }
        else
        {
          string _sId = @"""id"":" + _dataRow["om_opcode"].ToString();
          if (sJData.Contains(_sId))
          {
            _idx_1 = sJData.IndexOf(_sId) + sJData.Substring(sJData.IndexOf(_sId)).IndexOf(@"""stockQuantity""");
            _idx_2 = sJData.Substring(_idx_1).IndexOf(",");
            _option = @"""stockQuantity"":" + _dQnt.ToString();
            sJData = sJData.Substring(0, _idx_1) + _option + sJData.Substring(_idx_1 + _idx_2);

          }
          else
          {
            // Unlike NaverProductUpdate, an unmatched option id leaves a message for the caller
            // before returning null.
            _ErrMsg = "매핑정보가 일치하지 않습니다.";
            return null;
          }
        }

        _idx_1 = sJData.IndexOf(@",""productSize""");
        if (_idx_1 >= 0)
        {
          // 640-5           productSize - 불필요 부분 삭제
          _idx_2 = sJData.Substring(_idx_1).IndexOf("}},");
          sJData = sJData.Substring(0, _idx_1) + sJData.Substring(_idx_1 + _idx_2 + 1);
        }

        // 640-6           customerBenefit - 불필요 부분 삭제
        _idx_1 = sJData.IndexOf(@",""customerBenefit"":{}");
        if (_idx_1 >= 0) sJData = sJData.Remove(_idx_1, @",""customerBenefit"":{}".Length);

        // 640-7           certificationTargetExcludeContent - 불필요 부분 삭제
        _idx_1 = sJData.IndexOf(@",""certificationTargetExcludeContent"":{}");
        if (_idx_1 >= 0) sJData = sJData.Remove(_idx_1, @",""certificationTargetExcludeContent"":{}".Length);

        // There are at most five attempts: an empty OK reply waits one second and a 429 waits two.
        // Four 429s followed by a success wait eight seconds and return the reply.
        int attempt = 0;
        int maxRetries = 5;
        while (attempt < maxRetries)
        {
          try
          {
            // A new request is built on every attempt because an HttpWebRequest cannot be sent
            // again after it has produced a response.
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(sUrl);
            webRequest.Method = "PUT";

            byte[] byteData = Encoding.UTF8.GetBytes(sJData);
            using (Stream stream = webRequest.GetRequestStream())
            {
              stream.Write(byteData, 0, byteData.Length);
            }

            string sResult = string.Empty;
            using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
            {
              using (StreamReader reader = new StreamReader(webResponse.GetResponseStream()))
              {
                if (webResponse.StatusCode == HttpStatusCode.OK)
                {
                  sResult = reader.ReadToEnd();
                }

                if (!string.IsNullOrEmpty(sResult))
                {
                  JObject _jOjb = JObject.Parse(sResult);
                  // A reply body whose code is BAD_REQUEST is treated as a failure even with an OK
                  // status. Its timestamp and code are removed, and the remaining fields go into
                  // _ErrMsg as compact JSON.
                  if (_jOjb.Value<string>("code") == "BAD_REQUEST")
                  {
                    _jOjb.Remove("timestamp");
                    _jOjb.Remove("code");
                    _jOjb.ToString(Newtonsoft.Json.Formatting.None).Replace("\"", "");
                    _ErrMsg = _jOjb.ToString(Newtonsoft.Json.Formatting.None);
                    return null;
                  }
                  return JObject.Parse(sResult);
                }
                else if (webResponse.StatusCode == HttpStatusCode.OK)
                {
                  Thread.Sleep(1000);
                  attempt++;
                  continue;
                }
                else
                {
                  // A non-OK response with no body returns null at once, with no retry and no
                  // message.
                  return null;
                }
              }
            }
          }
          catch (WebException ex)
          {
            var response = ex.Response as HttpWebResponse;
            if (response != null && response.StatusCode == (HttpStatusCode)429) // 429 Too Many Requests 처리
            {
              Thread.Sleep(2000); // 2초 대기 후 재시도
              attempt++;
              continue;
            }
            else
            {
              // Any WebException other than 429 goes to the outer catch, which copies its message
              // into _ErrMsg and returns null.
              throw;
            }
          }
        }
        // Reached only after every attempt is used up; _ErrMsg stays empty in this case.
        return null;
      }
      catch (Exception err)
      {
        if (_bMsgYn) MessageBox.Show(err.Message);
        _ErrMsg = err.Message;
        return null;
      }
    }

    #endregion
  }
}
