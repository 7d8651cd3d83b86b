/*
 * Connects order data to a parcel courier's web API and prints the resulting waybill labels. Two
 * API generations sit side by side: the older methods (GetBaseUrl, GetJsonCom, GetJsonCom_GET)
 * send the key in an API-Key header and wrap bookings in an Items array, while the _Base methods
 * send API_KEY inside the JSON body and turn every reply into a JArray. The static m_sBranch
 * fields are shared state: a branch lookup fills them, and Kdexp_DeliveryTrans_Zalletra_Total and
 * TransRegBook_Base copy them into rows, so without an earlier successful lookup those rows get
 * empty or null branch values. The methods chain as: GetKdexpDeliveryKeySetting reads the office
 * key, Kdexp_DeliveryTrans_Zalletra_Total builds rows in the GetKdexpDeliveryEmptyTable layout, a
 * booking call writes the invoice number and branch data back into each row, and KdexpInvoicePrint
 * renders the labels.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Media;
using ZXing;

namespace J3Main.BaseClasses
{
    public static class ModKdexpDelivery
    {
        public static string m_s1DayToken;
        /// <summary>
        /// Sending branch code. SetBranchCode and SetBranchCode_Base both clear it before their
        /// lookup and set it only on success. Kdexp_DeliveryTrans_Zalletra_Total copies it into
        /// SendBranch, and TransRegBook_Base copies it into br_str_code.
        /// </summary>
        public static string m_sBranchCode;
        /// <summary>
        /// Branch name, zip, address and phone are set only by SetBranchCode_Base after a CODE 200
        /// reply. TransRegBook_Base copies the name and phone into every booked row, so those rows
        /// carry whatever the most recent lookup left here.
        /// </summary>
        public static string m_sBranchName;
        public static string m_sBranchZip;
        public static string m_sBranchAddress;
        public static string m_sBranchTel;
        /// <summary>
        /// Looks up the sending branch for a key through the older GET endpoint (type 0). It
        /// returns true at the first Items element that has a BranchCode. A null reply, a missing
        /// Items array or no element with BranchCode all return false, with m_sBranchCode left
        /// empty. Transport errors are not reported here, because GetJsonCom_GET shows them in a
        /// message box itself.
        /// </summary>
        public static bool SetBranchCode(string _sKdexpKey)
        {
            bool bReturn = false;

            // Cleared first, so a failed lookup leaves an empty code rather than the previous one.
            m_sBranchCode = string.Empty;

            //url을 가지고 Request하여 Response로 값을 받자.
            var response = new JObject();

            // GetJsonCom_GET returns null on any exception and on an empty body, so the null check
            // below covers both.
            response = GetJsonCom_GET(GetBaseUrl(0), _sKdexpKey);

            //JSON을 객체로 돌려준다
            Newtonsoft.Json.Linq.JObject jResult = response;

            if (jResult == null) { return bReturn; }
            if (jResult["Items"] == null) { return bReturn; }

            // Only the first element with a BranchCode counts. The break skips any later elements,
            // even ones with a different code.
            foreach (var item in jResult["Items"].ToArray())
            {
                if (item["BranchCode"] != null)
                {
                    m_sBranchCode = item["BranchCode"].ToString();
                    bReturn = true;
                    break;
                }
            }

            return bReturn;
        }
        /// <summary>
        /// Books one shipment through the older API (GetBaseUrl(1)) from a row in the
        /// GetKdexpDeliveryEmptyTable layout. On success it writes the reservation number, date,
        /// both branches' data, fees, docks and terminals back into the same row. It returns true
        /// when any returned item has Result True and ResultCode 200. Otherwise _sErrMsg holds the
        /// server's ResultMessage or the transport error from GetJsonCom. Only the HTTP call is
        /// inside a try/catch, so bad numeric text in the row throws out of this method.
        /// </summary>
        public static bool TransRegBook(string _sKdexpKey, DataRow _nRow, out string _sErrMsg)
        {
            int iCnt = 0;
            bool bReturn = false;
            _sErrMsg = string.Empty;

            //url을 가지고 Request하여 Response로 값을 받자.
            var jResult = new JObject();
            //URL 호출
            JObject json = new JObject();
            // The request body is {"Items": [booking]}, an array with exactly one booking object.
            JArray jsonArray = new JArray();
            JObject booking = new JObject();

            // RecvBranch and CompanyIndex are sent as explicit JSON null values rather than being
            // left out of the object.
            booking.Add("SendBranch", _nRow["SendBranch"].ToString());
            booking.Add("RecvBranch", null);
            booking.Add("SEND_ZIPCODE", _nRow["SEND_ZIPCODE"].ToString());
            booking.Add("SEND_ADDR1", _nRow["SEND_ADDR1"].ToString());
            booking.Add("SEND_ADDR2", _nRow["SEND_ADDR2"].ToString());
            booking.Add("RECV_ZIPCODE", _nRow["RECV_ZIPCODE"].ToString());
            booking.Add("RECV_ADDR1", _nRow["RECV_ADDR1"].ToString());
            booking.Add("RECV_ADDR2", _nRow["RECV_ADDR2"].ToString());

            booking.Add("CompanyIndex", null);
            booking.Add("DeliveryPayType", _nRow["DeliveryPayType"].ToString());
            // int.Parse needs whole-number text. A double column holding 4000 prints as "4000" and
            // parses. A value of 4000.5, or a DBNull that prints as an empty string, throws
            // FormatException.
            booking.Add("PD_DELI_PAY", int.Parse(_nRow["PD_DELI_PAY"].ToString()));
            booking.Add("PD_INSURANCE_PAY", int.Parse(_nRow["PD_INSURANCE_PAY"].ToString()));
            booking.Add("PD_SPECIAL_PAY", int.Parse(_nRow["PD_SPECIAL_PAY"].ToString()));

            booking.Add("PD_NM", _nRow["PD_NM"].ToString());
            booking.Add("PD_PACK", _nRow["PD_PACK"].ToString());
            // PD_CNT is a double column in the row layout. A value of 1 prints as "1", so
            // int.Parse accepts it, and the same count also drives the price loop below.
            iCnt = int.Parse(_nRow["PD_CNT"].ToString());
            booking.Add("PD_CNT", iCnt);

            JArray prices = new JArray();
            // PD_PRICE repeats the same per-row price once per piece: PD_CNT 3 with prod_price 12
            // gives [12, 12, 12]. The unboxing cast needs prod_price to hold an int, which the
            // int-typed prod_price column provides, and it fails on DBNull.
            for (int i = 0; i < iCnt; i++)
            {
                prices.Add((int)_nRow["prod_price"]);
            }
            booking.Add("PD_PRICE", prices);

            booking.Add("PD_WEIGHT", null);
            booking.Add("PD_VOLUME", null);
            JArray memos = new JArray();
            // PD_MEMO is always sent as a one-element array, even when the memo text is empty.
            memos.Add(_nRow["PD_MEMO"].ToString());
            booking.Add("PD_MEMO", memos);

            booking.Add("SEND_NM", _nRow["SEND_NM"].ToString());
            booking.Add("SEND_TEL1", _nRow["SEND_TEL1"].ToString());
            booking.Add("SEND_TEL2", _nRow["SEND_TEL2"].ToString());

            booking.Add("RECV_NM", _nRow["RECV_NM"].ToString());
            booking.Add("RECV_TEL1", _nRow["RECV_TEL1"].ToString());
            booking.Add("RECV_TEL2", _nRow["RECV_TEL2"].ToString());
            // CustomerIndexKey carries the order's midx, as set by
            // Kdexp_DeliveryTrans_Zalletra_Total.
            booking.Add("CustomerIndexKey", _nRow["CustomerIndexKey"].ToString());
            jsonArray.Add(booking);

            json.Add("Items", jsonArray);
            // A null result means either an exception, with its message already in _sErrMsg, or an
            // empty body, with _sErrMsg still empty.
            jResult = GetJsonCom(GetBaseUrl(1), json, _sKdexpKey, out _sErrMsg);
            if (jResult == null) { return bReturn; }
            if (jResult["Items"] == null) { return bReturn; }

            // Every returned item is examined. With several items, the last failing one decides
            // _sErrMsg, while bReturn stays true once any item has succeeded.
            foreach (var item in jResult["Items"].ToArray())
            {
                if (item["Result"] != null)
                {
                    // JToken.ToString renders a JSON boolean true as "True", so this test matches
                    // both a boolean and the literal string.
                    if (item["Result"].ToString() == "True")
                    {
                        // ResultCode is read without a null test, so a reply whose Result is True
                        // must also carry ResultCode. The code 200 may come as a number or as a
                        // string, since both print as "200".
                        if (item["ResultCode"].ToString() == "200")
                        {
                            bReturn = true;
                            // The reply values are copied as text. pd_dosun_pay and pd_bohum_pay
                            // are double columns, so DataRow converts the text when it is
                            // assigned, and non-numeric text throws at that point.
                            _nRow["INVC_NO"] = item["ReservationNumber"].ToString();
                            _nRow["takeDt"] = item["ReservationDate"].ToString();
                            _nRow["br_str_code"] = item["BR_STR_CODE"].ToString();
                            _nRow["br_str_nm"] = item["BR_STR_NM"].ToString();
                            _nRow["br_str_tel"] = item["BR_STR_TEL"].ToString();
                            _nRow["br_end_code"] = item["BR_END_CODE"].ToString();
                            _nRow["br_end_nm"] = item["BR_END_NM"].ToString();
                            _nRow["br_end_tel"] = item["BR_END_TEL"].ToString();
                            _nRow["pd_dosun_pay"] = item["PD_DOSUN_PAY"].ToString();
                            _nRow["pd_bohum_pay"] = item["PD_BOHUM_PAY"].ToString();
                            _nRow["pd_dock1"] = item["PD_DOCK1"].ToString();
                            _nRow["pd_dock2"] = item["PD_DOCK2"].ToString();
                            _nRow["pd_terminal1"] = item["PD_TERMINAL1"].ToString();
                            _nRow["pd_terminal2"] = item["PD_TERMINAL2"].ToString();
                            _nRow["pd_temp"] = item["PD_TEMP"].ToString();
                        }
                        else
                        {
                            if (item["ResultMessage"] != null)
                            {
                                _sErrMsg = item["ResultMessage"].ToString();
                            }
                        }
                    }
                    else
                    {
                        if (item["ResultMessage"] != null)
                        {
                            _sErrMsg = item["ResultMessage"].ToString();
                        }
                    }
                }
            }

            return bReturn;
        }
        /// <summary>
        /// Cancels a reservation through the older API (GetBaseUrl(2)) by posting its number. The
        /// result handling mirrors TransRegBook: true needs Result True with ResultCode 200, and a
        /// failure leaves the server's ResultMessage or the transport error in _sErrMsg.
        /// </summary>
        public static bool TransRegBook_Cancel(string _sKdexpKey, string _sInvoiceno, out string _sErrMsg)
        {
            bool bReturn = false;

            //url을 가지고 Request하여 Response로 값을 받자.
            var jResult = new JObject();
            var json = new JObject();
            _sErrMsg = string.Empty;

            //URL 호출
            var jsonArray = new JArray();

            // Only one reservation number is sent per call, even though the field is an array.
            jsonArray.Add(_sInvoiceno);

            json.Add("ReservationNumbers", jsonArray);
            // The key travels in the API-Key header that GetJsonCom adds, not in the body.
            jResult = GetJsonCom(GetBaseUrl(2), json, _sKdexpKey, out _sErrMsg);

            if (jResult == null) { return bReturn; }
            if (jResult["Items"] == null) { return bReturn; }

            foreach (var item in jResult["Items"].ToArray())
            {
                if (item["Result"] != null)
                {
                    if (item["Result"].ToString() == "True")
                    {
                        if (item["ResultCode"].ToString() == "200")
                        {
                            bReturn = true;
                        }
                        else
                        {
                            if (item["ResultMessage"] != null)
                            {
                                _sErrMsg = item["ResultMessage"].ToString();
                            }
                        }
                    }
                    else
                    {
                        if (item["ResultMessage"] != null)
                        {
                            _sErrMsg = item["ResultMessage"].ToString();
                        }
                    }
                }
            }

            return bReturn;
        }

        //----------------------------------- 신 경동택배 연동 -----------------------------------
        public static bool SetBranchCode_Base(string _sKdexpKey)
        {
            // Looks up the sending branch through the newer API (GetBaseUrl_Base(0)), sending the
            // key as API_KEY in a POST body. If the first reply element has CODE "200", it fills
            // all five m_sBranch fields and returns true; any other outcome leaves them empty and
            // returns false. sErrMsg receives transport errors but is not passed on, so callers
            // only ever see false.
            bool bReturn = false;
            string sErrMsg = string.Empty;

            // All five fields are cleared up front. After a failed lookup, TransRegBook_Base
            // therefore stamps empty values onto new rows instead of a previous branch.
            m_sBranchCode = string.Empty;
            m_sBranchName = string.Empty;
            m_sBranchZip = string.Empty;
            m_sBranchAddress = string.Empty;
            m_sBranchTel = string.Empty;

            //배열과 객체값 선언
            var jBaseArray = new JArray();

            // Type 0 selects the send-branch endpoint. Which host variant is used depends on the
            // server setting read inside GetBaseUrl_Base.
            string strUrl = GetBaseUrl_Base(0);

            //POST로 보낼 데이터값 생성
            var jPostParam = new JObject();

            // The key goes only in the body. GetJsonCom_Base receives _sKdexpKey too, but puts no
            // header on the request.
            jPostParam.Add("API_KEY", _sKdexpKey);

            //POST방식으로 데이터 전달
            jBaseArray = GetJsonCom_Base(strUrl, jPostParam, _sKdexpKey, "POST", out sErrMsg);

            //결과값이 없는 경우
            if (jBaseArray == null) { return bReturn; }

            //배열의 Count가 0인 경우(데이터값이 없으면)
            if (jBaseArray.Count == 0) { return bReturn; };

            //배열에 있는 객체를 형변환하여 옮김
            JObject jPostResult = (JObject)jBaseArray[0];

            //객체값이 null 인경우
            if (jPostResult == null) { return bReturn; }

            //객체값이 null이 아닌 경우
            if (jPostResult["CODE"] != null)
            {
                //객체값이 null이 아니고 String으로 변환했을 때 성공을 한 경우
                if (jPostResult["CODE"].ToString() == "200")
                {
                    // Only the first array element is inspected. GetJsonCom_Base wraps a
                    // single-object reply into a one-element array, so both reply shapes arrive
                    // here the same way.
                    bReturn = true;

                    //해당 값을 전역변수에 할당함
                    m_sBranchCode = jPostResult["BR_CODE"].ToString();
                    // A 200 reply must carry BR_NM, BR_ZIP, BR_ADDR and BR_TEL as well as BR_CODE.
                    // A missing key throws from ToString, leaving the fields filled only up to
                    // that point.
                    m_sBranchName = jPostResult["BR_NM"].ToString();
                    m_sBranchZip = jPostResult["BR_ZIP"].ToString();
                    m_sBranchAddress = jPostResult["BR_ADDR"].ToString();
                    m_sBranchTel = jPostResult["BR_TEL"].ToString();
                }
                else
                {
                    //객체값이 null이 아니고 String으로 변환했을 때 실패한 경우
                    bReturn = false;
                }
            }
            else
            {
                //객체값이 null인 경우
                bReturn = false;
            }

            return bReturn;
        }
        /// <summary>
        /// Books one shipment through the newer API (GetBaseUrl_Base(1)) using one flat JSON
        /// object. On CODE 200 it sets INVC_NO from PD_BARCODE, takeDt to the local time, the start
        /// branch from the static fields, and the destination, fee, dock, terminal and temp values
        /// from the reply. It returns true only for CODE 200 in the first reply element. Any other
        /// numeric CODE is turned into text by GetResultMessage, and a CODE that int.Parse cannot
        /// read throws. Prices go out as a pipe-joined string, and br_end_code is not filled.
        /// </summary>
        public static bool TransRegBook_Base(string _sKdexpKey, DataRow _nRow, out string _sErrMsg)
        {
            int iCnt = 0;
            string sPrice = string.Empty; //2025-06-17 운임 노출방식 변경으로 인한 운임文字열
            bool bReturn = false;
            _sErrMsg = string.Empty;

            //배열과 객체값 선언
            var jBaseArray = new JArray();

            //POST로 보낼 데이터값 생성
            var jPostParam = new JObject();

            jPostParam.Add("API_KEY", _sKdexpKey);
            // COM_NM and BR_END_NM are sent empty. The text for result code 2 says that with no
            // destination branch name, the server looks the branch up from its delivery area.
            jPostParam.Add("COM_NM", string.Empty);
            jPostParam.Add("BR_END_NM", string.Empty);
            jPostParam.Add("SEND_NM", _nRow["SEND_NM"].ToString());
            jPostParam.Add("SEND_TEL1", _nRow["SEND_TEL1"].ToString());
            jPostParam.Add("SEND_TEL2", _nRow["SEND_TEL2"].ToString());
            jPostParam.Add("SEND_ZIPCODE", _nRow["SEND_ZIPCODE"].ToString());
            jPostParam.Add("SEND_ADDR1", _nRow["SEND_ADDR1"].ToString());
            jPostParam.Add("SEND_ADDR2", _nRow["SEND_ADDR2"].ToString());

            jPostParam.Add("RECV_NM", _nRow["RECV_NM"].ToString());
            jPostParam.Add("RECV_TEL1", _nRow["RECV_TEL1"].ToString());
            jPostParam.Add("RECV_TEL2", _nRow["RECV_TEL2"].ToString());
            jPostParam.Add("RECV_ZIPCODE", _nRow["RECV_ZIPCODE"].ToString());
            jPostParam.Add("RECV_ADDR1", _nRow["RECV_ADDR1"].ToString());
            jPostParam.Add("RECV_ADDR2", _nRow["RECV_ADDR2"].ToString());

            jPostParam.Add("PD_NM", _nRow["PD_NM"].ToString());
            jPostParam.Add("PD_PACK", _nRow["PD_PACK"].ToString());
            // These int.Parse calls throw unless the row holds whole-number text. The rounded
            // values from Kdexp_DeliveryTrans_Zalletra_Total meet this, with 4000.0 printing as
            // "4000".
            jPostParam.Add("PD_DELI_PAY", int.Parse(_nRow["PD_DELI_PAY"].ToString()));
            jPostParam.Add("PD_INSURANCE_PAY", int.Parse(_nRow["PD_INSURANCE_PAY"].ToString()));
            jPostParam.Add("PD_SPECIAL_PAY", int.Parse(_nRow["PD_SPECIAL_PAY"].ToString()));
            // The row's DeliveryPayType is sent as PD_DELI_GUBUN.
            // Kdexp_DeliveryTrans_Zalletra_Total sets it to 현택 or 착택, and the text for result code
            // 4 lists 현택, 착택, 현불 and 착불 as the accepted values.
            jPostParam.Add("PD_DELI_GUBUN", _nRow["DeliveryPayType"].ToString());
            iCnt = int.Parse(_nRow["PD_CNT"].ToString());
            jPostParam.Add("PD_CNT", iCnt);

            // Repeats the same price once per piece, separated by '|': PD_CNT 3 with prod_price 12
            // gives "12|12|12". PD_CNT 0 leaves an empty string.
            for (int i = 0; i < iCnt; i++)
            {
                if (i == 0) { sPrice = _nRow["prod_price"].ToString(); } else { sPrice = sPrice + "|" + _nRow["prod_price"].ToString(); }
            }
            jPostParam.Add("PD_PRICE", sPrice);

            // Weight and volume are sent as JSON null rather than omitted. The memo is sent as
            // plain text here, not as an array as in TransRegBook.
            jPostParam.Add("PD_WEIGHT", null);
            jPostParam.Add("PD_VOLUME", null);
            jPostParam.Add("PD_MEMO", _nRow["PD_MEMO"].ToString());

            //POST방식으로 데이터 전달
            jBaseArray = GetJsonCom_Base(GetBaseUrl_Base(1), jPostParam, _sKdexpKey, "POST", out _sErrMsg);

            //결과값이 없는 경우
            if (jBaseArray == null) { return bReturn; }

            //배열의 Count가 0인 경우(데이터값이 없으면)
            if (jBaseArray.Count == 0) { return bReturn; };

            //배열에 있는 객체를 형변환하여 옮김
            JObject jPostResult = (JObject)jBaseArray[0];

            //객체값이 null 인경우
            if (jPostResult == null) { return bReturn; }

            //객체값이 null이 아닌 경우
            if (jPostResult["CODE"] != null)
            {
                //객체값이 null이 아니고 String으로 변환했을 때 성공을 한 경우
                if (jPostResult["CODE"].ToString() == "200")
                {
                    // On CODE 200 the reply must carry every key read below. A missing key throws
                    // NullReferenceException after bReturn and the earlier columns have already
                    // been set.
                    bReturn = true;
                    // PD_BARCODE becomes the row's invoice number. TransRegBook_Base_Cancel and
                    // TransRegBook_Base_State expect this value back, and the label printer
                    // appends ".1" to it for the barcode.
                    _nRow["INVC_NO"] = jPostResult["PD_BARCODE"].ToString();
                    // takeDt is the local clock, in the same pattern that PrintKdexpInvoice parses
                    // back with ParseExact. Changing one side means changing the other.
                    _nRow["takeDt"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // The start-branch columns come from the static fields, so they hold real
                    // values only if SetBranchCode_Base succeeded earlier.
                    _nRow["br_str_code"] = m_sBranchCode;
                    _nRow["br_str_nm"] = m_sBranchName;
                    _nRow["br_str_tel"] = m_sBranchTel;
                    _nRow["br_end_nm"] = jPostResult["BR_END_NM"].ToString();
                    _nRow["br_end_tel"] = jPostResult["BR_END_TEL"].ToString();
                    _nRow["pd_bohum_pay"] = jPostResult["PD_BOHUM_PAY"].ToString();
                    _nRow["pd_dosun_pay"] = jPostResult["PD_DOSUN_PAY"].ToString();
                    _nRow["pd_dock1"] = jPostResult["PD_DOCK1"].ToString();
                    _nRow["pd_dock2"] = jPostResult["PD_DOCK2"].ToString();
                    _nRow["pd_temp"] = jPostResult["PD_TEMP"].ToString();
                    _nRow["pd_terminal1"] = jPostResult["PD_TERMINAL1"].ToString();
                    _nRow["pd_terminal2"] = jPostResult["PD_TERMINAL2"].ToString();


                }
                else
                {
                    //객체값이 null이 아니고 String으로 변환했을 때 실패한 경우
                    _sErrMsg = GetResultMessage(int.Parse(jPostResult["CODE"].ToString()));
                }
            }
            else
            {
                //객체값이 null인 경우
                _sErrMsg = "알수없는 오류가 발생하였습니다.";
            }

            return bReturn;
        }

        /// <summary>
        /// Turns a numeric CODE from the newer booking endpoint into a Korean description. Codes
        /// not listed, including negative ones, give the generic unknown-code text.
        /// </summary>
        private static string GetResultMessage(int _iCode)
        {
            string strMsg = string.Empty;

            // Codes 0 to 30 cover the request format, per-field validation and server-side steps
            // such as waybill, route and dock assignment. Codes 900 to 907 cover unknown branch
            // names, invalid API keys, account names, self-issued waybill numbers, Sunday and
            // operating-hour limits. 200 maps to success, although TransRegBook_Base only calls
            // this method for other codes.
            switch (_iCode)
            {
                case 0:
                    strMsg = "Request 데이터가 형식이 맞지 않는 경우";
                    break;
                case 1:
                    strMsg = "DB에 접속할 수 없는 경우";
                    break;
                case 2:
                    strMsg = "Request에 도착 영업소명이 없는 경우 당사의 배달구역에서의 도착영업소 정보를 찾을 수 없는 경우";
                    break;
                case 3:
                    strMsg = "Request에 도착 영업소명(BR_END_NM)이 당사의 영업소명과 일치하지 않는 경우";
                    break;
                case 4:
                    strMsg = "Request에 운임 PD_DELI_GUBUN의 값이 현택 / 착택 / 현불 / 착불 이 아닌 경우";
                    break;
                case 5:
                    strMsg = "Request에 보내는분 성함(SEND_NM)이 null 이거나 허용하는 데이터 크기를 넘어서는 경우";
                    break;
                case 6:
                    strMsg = "Request에 보내는분 전화번호(SEND_TEL1)가 null 이거나 잘못된 형식";
                    break;
                case 7:
                    strMsg = "Request에 보내는분 기타 전화번호(SEND_TEL2)가 잘못된 형식";
                    break;
                case 8:
                    strMsg = "택배인 경우 Request에 보내는분 우편번호(SEND_ZIPCODE)가 null 이거나 형식에 맞지 않는 경우";
                    break;
                case 9:
                    strMsg = "택배인 경우 Request에 보내는분 주소(SEND_ADDR1)가 null 이거나 허용하는 데이터 크기를 넘어서는 경우";
                    break;
                case 10:
                    strMsg = "택배인 경우 Request에 보내는분 상세주소(SEND_ADDR2)가 허용하는 데이터 크기를 넘어서는 경우";
                    break;
                case 11:
                    strMsg = "Request에 받는분 성함(RECV_NM)이 null 이거나 허용하는 데이터 크기를 넘어서는 경우";
                    break;
                case 12:
                    strMsg = "Request에 받는분 전화번호(RECV_TEL1)가 null 이거나 잘못된 형식";
                    break;
                case 13:
                    strMsg = "Request에 받는분 기타 전화번호(RECV_TEL2)가 잘못된 형식";
                    break;
                case 14:
                    strMsg = "택배인 경우 Request에 받는분 우편번호(RECV_ZIPCODE)가 null 이거나 형식에 맞지 않는 경우";
                    break;
                case 15:
                    strMsg = "택배인 경우 Request에 받는분 주소(RECV_ADDR1)가 null 이거나 허용하는 데이터 크기를 넘어서는 경우";
                    break;
                case 16:
                    strMsg = "택배인 경우 Request에 받는분 상세주소(RECV_ADDR2가 허용하는 데이터 크기를 넘어서는 경우";
                    break;
                case 17:
                    strMsg = "Request에 품목명(PD_NM)이 null 이거나 허용하는 데이터 크기를 넘어서는 경우";
                    break;
                case 18:
                    strMsg = "Request에 포장상태(PD_PACK)가 null 이거나 허용하는 데이터 크기를 넘어서는 경우";
                    break;
                case 19:
                    strMsg = "Request에 운임(PD_DELI_PAY)이 당사의 최저운임 방침보다 작은 경우";
                    break;
                case 20:
                    strMsg = "Request에 수량(PD_CNT)이 1개 미만이거나 100개를 초과하는 경우";
                    break;
                case 21:
                    strMsg = "Request에 개별단가(PD_INDIV_PRICE)가 수량과 맞지 않거나 형식에 맞지 않는 경우";
                    break;
                case 22:
                    strMsg = "Request에 부피(PD_INDIV_VOLUME)가 수량과 맞지 않거나 형식에 맞지 않는 경우";
                    break;
                case 23:
                    strMsg = "Request에 무게(PD_INDIV_WEIGHT)가 수량과 맞지 않거나 형식에 맞지 않는 경우";
                    break;
                case 24:
                    strMsg = "Request에 메모(PD_MEMO)가 허용하는 데이터 크기를 넘어서는 경우";
                    break;
                case 25:
                    strMsg = "수탁번호 생성에 실패";
                    break;
                case 26:
                    strMsg = "해당 지역을 배달구역에서 찾지 못 하였거나 올바른 우편번호가 아닌 경우";
                    break;
                case 27:
                    strMsg = "노선 할당 실패";
                    break;
                case 28:
                    strMsg = "도크 할당 실패";
                    break;
                case 29:
                    strMsg = "배차 정보 읽기 실패";
                    break;
                case 30:
                    strMsg = "발송 정보 입력에 실패";
                    break;
                case 200:
                    strMsg = "성공";
                    break;
                case 900:
                    strMsg = "화물인 경우 찾을 수 없는 영업소명인 경우";
                    break;
                case 901:
                    strMsg = "API KEY가 비어있거나 인증되지 않은 키";
                    break;
                case 902:
                    strMsg = "유효하지 않은 거래처명";
                    break;
                case 903:
                    strMsg = "운송장번호를 자체 생성하여 사용하시는 경우에 생성 규칙에 맞지 않는 경우";
                    break;
                case 904:
                    strMsg = "운송장번호를 자체 생성하여 사용하시는 경우에 사용된 운송장 번호";
                    break;
                case 905:
                    strMsg = "정의되지 않은 예외";
                    break;
                case 906:
                    strMsg = "일요일에는 전산실에서 허용한 ID외에는 발송 자료 저장이 불가";
                    break;
                case 907:
                    strMsg = "경동 프로그램 운영 시간 외에 발송을 한 경우";
                    break;
                default:
                    strMsg = "알 수 없는 에러 코드";
                    break;
            }

            return strMsg;
        }
        /// <summary>
        /// Deletes a booking through the newer API (GetBaseUrl_Base(2)), using the HTTP DELETE verb
        /// with a JSON body of API_KEY and the barcode number. It returns true only when the first
        /// reply element has CODE 200. Any other CODE is translated by GetResultMessage_Cancel, and
        /// a reply without CODE gets the generic unknown-error text. A CODE that is not an integer
        /// throws from int.Parse.
        /// </summary>
        public static bool TransRegBook_Base_Cancel(string _sKdexpKey, string _sInvoiceno, out string _sErrMsg)
        {
            bool bReturn = false;
            _sErrMsg = string.Empty;

            //배열과 객체값 선언
            var jBaseArray = new JArray();

            //POST로 보낼 데이터값 생성
            var jPostParam = new JObject();

            jPostParam.Add("API_KEY", _sKdexpKey);
            // PD_BARCODE must be the value TransRegBook_Base stored in INVC_NO, which came from
            // the server's own PD_BARCODE.
            jPostParam.Add("PD_BARCODE", _sInvoiceno);

            //DELETE방식으로 데이터 전달
            jBaseArray = GetJsonCom_Base(GetBaseUrl_Base(2), jPostParam, _sKdexpKey, "DELETE", out _sErrMsg);

            //결과값이 없는 경우
            if (jBaseArray == null) { return bReturn; }

            //배열의 Count가 0인 경우(데이터값이 없으면)
            if (jBaseArray.Count == 0) { return bReturn; };

            //배열에 있는 객체를 형변환하여 옮김
            JObject jPostResult = (JObject)jBaseArray[0];

            //객체값이 null이 아닌 경우
            if (jPostResult["CODE"] != null)
            {
                //객체값이 null이 아닌 경우
                if (jPostResult["CODE"] != null)
                {
                    //객체값이 null이 아니고 String으로 변환했을 때 성공을 한 경우
                    if (jPostResult["CODE"].ToString() == "200")
                    {
                        bReturn = true;
                    }
                    else
                    {
                        //객체값이 null이 아니고 String으로 변환했을 때 실패한 경우
                        _sErrMsg = GetResultMessage_Cancel(int.Parse(jPostResult["CODE"].ToString()));
                    }
                }
            }
            else
            {
                //객체값이 null인 경우
                _sErrMsg = "알수없는 오류가 발생하였습니다.";
            }

            return bReturn;
        }
        /// <summary>
        /// Maps delete-endpoint codes to Korean text: 0 request format, 1 database connection, 2
        /// processing error, 3 key authentication, 4 no row to delete, 5 freight cancellation
        /// failure, 907 outside operating hours. Any other code gives the unknown-code text.
        /// TransRegBook_Base_State also uses this map.
        /// </summary>
        private static string GetResultMessage_Cancel(int _iCode)
        {
            string strMsg = string.Empty;

            switch (_iCode)
            {
                case 0:
                    strMsg = "DeleteRequest 데이터가 형식이 맞지 않는 경우";
                    break;
                case 1:
                    strMsg = "DB에 접속할 수 없는 경우";
                    break;
                case 2:
                    strMsg = "작업중 오류";
                    break;
                case 3:
                    strMsg = "API KEY 인증 실패";
                    break;
                case 4:
                    strMsg = "삭제할 행이 없는 경우";
                    break;
                case 5:
                    strMsg = "적재운임 취소에 실패 ";
                    break;
                case 200:
                    strMsg = "성공";
                    break;
                case 907:
                    strMsg = "경동 프로그램 운영 시간 외에 삭제를 한 경우";
                    break;
                default:
                    strMsg = "알 수 없는 에러 코드";
                    break;
            }

            return strMsg;
        }
        /// <summary>
        /// Queries the send-result endpoint (GetBaseUrl_Base(3)) for one barcode, sent in an Items
        /// array together with API_KEY. Only the first reply element's CODE is checked: 200 returns
        /// true, and anything else is translated with GetResultMessage_Cancel. No other reply data
        /// is copied out, so the caller learns only success or failure and the message.
        /// </summary>
        public static bool TransRegBook_Base_State(string _sKdexpKey, string _sInvoiceno, out string _sErrMsg)
        {
            bool bReturn = false;
            _sErrMsg = string.Empty;

            //배열과 객체값 선언
            var jBaseArray = new JArray();

            // new JArray(_sInvoiceno) builds a one-element array holding the invoice string.
            var jPostParam = new JObject
            {
                { "API_KEY", _sKdexpKey },
                { "Items", new JArray(_sInvoiceno) }
            };

            //POST방식으로 데이터 전달
            jBaseArray = GetJsonCom_Base(GetBaseUrl_Base(3), jPostParam, _sKdexpKey, "POST", out _sErrMsg);

            //결과값이 없는 경우
            if (jBaseArray == null) { return bReturn; }

            //배열의 Count가 0인 경우(데이터값이 없으면)
            if (jBaseArray.Count == 0) { return bReturn; };

            //배열에 있는 객체를 형변환하여 옮김
            JObject jPostResult = (JObject)jBaseArray[0];

            //객체값이 null이 아닌 경우
            if (jPostResult["CODE"] != null)
            {
                //객체값이 null이 아닌 경우
                if (jPostResult["CODE"] != null)
                {
                    //객체값이 null이 아니고 String으로 변환했을 때 성공을 한 경우
                    if (jPostResult["CODE"].ToString() == "200")
                    {
                        bReturn = true;
                    }
                    else
                    {
                        //객체값이 null이 아니고 String으로 변환했을 때 실패한 경우
                        _sErrMsg = GetResultMessage_Cancel(int.Parse(jPostResult["CODE"].ToString()));
                    }
                }
            }
            else
            {
                //객체값이 null인 경우
                _sErrMsg = "알수없는 오류가 발생하였습니다.";
            }

            return bReturn;
        }


        //URL을 받는 경우 1:배차예약, 2:배차예약취소
        private static string GetBaseUrl(int isType)
        {
            // Picks the older API's endpoint: 0 branch lookup, 1 insert booking, 2 delete booking.
            // Any other type returns an empty string, which makes WebRequest.Create throw inside
            // GetJsonCom, so the call returns null with the exception text.
            string strReturn = string.Empty;

            // isMode is true when the configured server value equals "0". Each case chooses its
            // URL by this flag.
            bool isMode = (GVar.ConfigDB.GetValue("경동택배연동서버", "0") == "0") ? true : false;

            switch (isType)
            {
                case 0:
                    //요청URL 
                    if (isMode)
                    {
                        strReturn = "https://kdapi.kditlab.com:54444/Information/GetKeyToBranchInformation";
                    }
                    else
                    {
                        strReturn = "https://kdapi.kditlab.com:54444/Information/GetKeyToBranchInformation";
                    }
                    break;
                case 1:
                    //요청URL 
                    if (isMode)
                    {
                        strReturn = "https://kdapi.kditlab.com:54444/Reservation/InsertDelivery";
                    }
                    else
                    {
                        strReturn = "https://kdapi.kditlab.com:54444/Reservation/InsertDelivery";
                    }
                    break;
                case 2:
                    //요청URL 
                    if (isMode)
                    {
                        strReturn = "https://kdapi.kditlab.com:54444/Reservation/Delete";
                    }
                    else
                    {
                        strReturn = "https://kdapi.kditlab.com:54444/Reservation/Delete";
                    }
                    break;
                default:
                    break;
            }



            return strReturn;
        }
        /// <summary>
        /// Posts a JObject to the older API with the key in an API-Key header, and parses the reply
        /// as a single JSON object. Any exception sets _sErrMsg and returns null. This includes the
        /// WebException that HttpWebRequest raises for 4xx and 5xx statuses, and the parse error
        /// for a body that is not an object. An empty body also returns null, but with no message.
        /// </summary>
        private static JObject GetJsonCom(string _sBaseUrl, JObject _jPostParam, string _sKdexpKey, out string _sErrMsg)
        {
            _sErrMsg = string.Empty;

            try
            {
                // ServicePointManager.SecurityProtocol is process-wide, so this assignment also
                // applies to every later ServicePointManager-based request in the application.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
                var request = (HttpWebRequest)WebRequest.Create(_sBaseUrl);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Accept = "application/json";
                // The key goes in an API-Key header, which is how this older API receives it.
                request.Headers.Add("API-Key", _sKdexpKey);

                // StreamWriter.Write(object) writes the JObject's ToString() text, which is
                // indented JSON. Close flushes that text and must come before GetResponse sends
                // the request.
                StreamWriter strmWriter = new StreamWriter(request.GetRequestStream());
                strmWriter.Write(_jPostParam);
                strmWriter.Close();

                string strResult = string.Empty;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (var stream = new StreamReader(response.GetResponseStream()))
                    {
                        // A 2xx status other than 200 leaves strResult empty, so the method
                        // returns null for it.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            strResult = stream.ReadToEnd();
                        }

                        if (strResult.Equals(string.Empty))
                        {
                            return null;
                        }
                        else
                        {
                            return JObject.Parse(strResult);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _sErrMsg = e.Message;
            }
            return null;
        }

        /// <summary>
        /// Works like GetJsonCom but uses GET with no body. Errors are shown to the user in a
        /// MessageBox titled with a resource string instead of being returned, and the method then
        /// returns null.
        /// </summary>
        private static JObject GetJsonCom_GET(string _sBaseUrl, string _sKdexpKey)
        {
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
                var request = (HttpWebRequest)WebRequest.Create(_sBaseUrl);
                request.Method = "GET";
                request.ContentType = "application/json";
                request.Accept = "application/json";
                request.Headers.Add("API-Key", _sKdexpKey);

                string strResult = string.Empty;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (var stream = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            strResult = stream.ReadToEnd();
                        }

                        if (strResult.Equals(string.Empty))
                        {
                            return null;
                        }
                        else
                        {
                            return JObject.Parse(strResult);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The MessageBox blocks until the user dismisses it, so a failing lookup shows a
                // dialog before SetBranchCode returns false.
                MessageBox.Show(e.Message, Properties.Resources.Str01055);
            }
            return null;
        }
        //----------------------------------- 신 경동택배 연동 -----------------------------------

        //URL을 받는 경우 0:발송영업소, 1:발송, 2:발송삭제, 3:발송결과
        private static string GetBaseUrl_Base(int isType)
        {
            // Endpoint selector for the newer API, numbered as in the comment above. When the
            // setting equals "0", each endpoint's variant with an explicit port is used; otherwise
            // the default HTTPS port. An unknown type gives an empty string, which
            // WebRequest.Create rejects, so GetJsonCom_Base returns null with the exception
            // message.
            string strReturn = string.Empty;
            bool isMode = (GVar.ConfigDB.GetValue("경동택배연동서버", "0") == "0") ? true : false;

            switch (isType)
            {
                case 0:
                    //요청URL 
                    if (isMode)
                    {
                        strReturn = "https://kdapi.kditlab.com:444/v1/getSendBranch";
                    }
                    else
                    {
                        strReturn = "https://kdapi.kditlab.com/v1/getSendBranch";
                    }
                    break;
                case 1:
                    //요청URL 
                    if (isMode)
                    {
                        strReturn = "https://kdapi.kditlab.com:444/v1/Send";
                    }
                    else
                    {
                        strReturn = "https://kdapi.kditlab.com/v1/Send";
                    }
                    break;
                case 2:
                    //요청URL 
                    if (isMode)
                    {
                        strReturn = "https://kdapi.kditlab.com:444/v1/Delete";
                    }
                    else
                    {
                        strReturn = "https://kdapi.kditlab.com/v1/Delete";
                    }
                    break;
                case 3:
                    //요청URL 
                    if (isMode)
                    {
                        strReturn = "https://kdapi.kditlab.com:444/v1/SendResult";
                    }
                    else
                    {
                        strReturn = "https://kdapi.kditlab.com/v1/SendResult";
                    }
                    break;
                default:
                    break;
            }



            return strReturn;
        }
        /// <summary>
        /// Sends a JSON body with the given HTTP verb (POST or DELETE here) and returns the reply
        /// as a JArray or null. A body whose trimmed text starts with '[' is parsed as an array.
        /// Any other body must be a single object, which is wrapped in a one-element array so
        /// callers can always read element 0. Exceptions, including HttpWebRequest's WebException
        /// for error statuses and JSON parse failures, set _sErrMsg and return null.
        /// </summary>
        private static JArray GetJsonCom_Base(string _sBaseUrl, JObject _jPostParam, string _sKdexpKey, string _sMethod, out string _sErrMsg)
        {
            _sErrMsg = string.Empty;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
                var request = (HttpWebRequest)WebRequest.Create(_sBaseUrl);
                // DELETE with a body is sent the same way as POST; only the verb differs.
                request.Method = _sMethod;
                // The body is encoded explicitly as UTF-8, and ContentLength is set from the byte
                // count, not the character count: a 3-character Hangul string is 9 bytes.
                request.ContentType = "application/json; charset=utf-8";
                request.Accept = "application/json";

                // 데이터를 바이트코드로 만듬
                var bodyJson = _jPostParam.ToString();
                var bodySend = Encoding.UTF8.GetBytes(bodyJson);
                request.ContentLength = bodySend.Length;

                // 요청 스트림에 데이터를 씁니다.
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bodySend, 0, bodySend.Length);
                }

                string strResult = string.Empty;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (var stream = new StreamReader(response.GetResponseStream()))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            strResult = stream.ReadToEnd();
                        }

                        // An empty body, or a 2xx status other than 200, returns null without
                        // setting _sErrMsg. Callers then fail with their default or empty message.
                        if (strResult.Equals(string.Empty))
                        {
                            return null;
                        }
                        else
                        {
                            JArray JsonReturn;
                            // Trim ignores leading whitespace, so a body such as "  [ ... ]" is
                            // still read as an array.
                            if (strResult.Trim().StartsWith("["))
                            {
                                JsonReturn = JArray.Parse(strResult);
                            }
                            else
                            {
                                var jObj = JObject.Parse(strResult);
                                JsonReturn = new JArray { jObj };
                            }
                            return JsonReturn;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _sErrMsg = e.Message;
            }
            return null;
        }

        /// <summary>
        /// Loads the logged-in office's key row (ocode, custkey). A null query result returns false
        /// at once, with no message whatever _bMsgYn says. When no row exists, or the first row's
        /// custkey is empty, the result depends on _bMsgYn: with it set, a message box explains the
        /// problem and false is returned. With it unset the method returns true, so callers must
        /// check that the table still has rows.
        /// </summary>
        public static bool GetKdexpDeliveryKeySetting(out DataTable _dtTable, bool _bMsgYn = false)
        {
            int iErrType = 0;
            bool bOut = false;

            _dtTable = null;
            string strQuery = string.Empty;

            //경동택배 연동정보 가져오기
            strQuery = "SELECT";
            strQuery += " a.ocode, a.custkey";
            strQuery += " FROM kdexp_invoice_key AS a";
            // The inner join keeps only key rows whose office code also exists in offices.
            strQuery += " INNER JOIN offices AS b ON a.ocode = b.code";
            strQuery += " WHERE";
            // The office code is appended as raw text, so it is compared as a numeric literal.
            strQuery += " a.ocode = " + GVar.LoginUser.OfficeCode;

            _dtTable = GVar.Db.GetDataTable(strQuery, true, false);

            if (_dtTable == null)
            {
                iErrType = 0;
                bOut = true;
                return false;
            }

            if (_dtTable.Rows.Count > 0)
            {
                // Only the first row's key is checked, and ToString turns a DBNull key into an
                // empty string, so a NULL custkey counts as empty.
                if (_dtTable.Rows[0]["custkey"].ToString() == "")
                {
                    iErrType = 1;
                    bOut = true;
                    // Clear removes the rows but keeps the columns, so a caller passing _bMsgYn
                    // false receives true together with an empty table.
                    _dtTable.Clear();
                }
            }
            else
            {
                iErrType = 0;
                bOut = true;
            }

            //메시지 출력 (주문조회 및 수정에서 이용)
            if (_bMsgYn && bOut)
            {
                // Error type 0 means no key row for this office, and 1 means the key is blank.
                switch (iErrType)
                {
                    case 0:
                        MessageBox.Show("로그인한 사업장으로 경동택배 연동정보가\n등록되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        break;
                    case 1:
                        MessageBox.Show("로그인한 사업장의 경동택배 연동정보 중\n[경동택배고객KEY]가 공백입니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        break;
                }

                return false;
            }

            return true;
        }
        /// <summary>
        /// Turns order rows into booking rows in two passes. The first pass copies each _MainTable
        /// row that has no invoice number and whose midx is not in _dtCheckTable into a working
        /// clone, with goodscnt fixed at 1. The second pass turns each working row into a
        /// GetKdexpDeliveryEmptyTable row: the sender comes from _dtOrderTable's first row, the
        /// receiver from the order, the branch from m_sBranchCode and the key from _dtKdexpKeyRow.
        /// It returns false with _outTable null when nothing qualifies, and otherwise true with a
        /// copy of the built table.
        /// </summary>
        public static bool Kdexp_DeliveryTrans_Zalletra_Total(DataTable _MainTable, DataTable _dtOrderTable, DataRow _dtKdexpKeyRow, out DataTable _outTable, bool _bSaleYn = false, DataTable _dtCheckTable = null)
        {
            int i = 0;

            DataTable dtTable;
            DataTable dtOut;

            double dTotalPrice = 0;
            // Fee amounts are divided by 1 + dVat, that is 1.1, and rounded before they go into
            // the booking row.
            double dVat = 0.1;
            _outTable = null;

            // Clone copies only the schema. Adding goodscnt and detail_sno_temp requires that
            // _MainTable has no columns by those names yet, because Columns.Add throws on a
            // duplicate.
            dtTable = _MainTable.Clone();
            dtTable.Columns.Add(new DataColumn("detail_sno_temp", typeof(string)));
            dtTable.Columns.Add(new DataColumn("goodscnt", typeof(int)));

            //송장번호가 없는 자료만 대상으로 자료를 가공한다.
            for (i = 0; i < _MainTable.Rows.Count; i++)
            {
                // Only rows whose invoiceno_det_moto is empty or DBNull reach the working table.
                if (_MainTable.Rows[i]["invoiceno_det_moto"].ToString() == "")
                {
                    //예외 체크를 위한 DataTable등록
                    //_dtCheckTable == null || _dtCheckTable.Select(String.Format("midx = {0}", _MainTable.Rows[i]["mIdx"])).Length == 0 입력되지 않는경우
                    //_dtCheckTable != null && _dtCheckTable.Select(String.Format("midx = {0}", _MainTable.Rows[i]["mIdx"])).Length == 1 입력이 되어있는 경우
                    if (_dtCheckTable == null || _dtCheckTable.Select(String.Format("midx = {0}", _MainTable.Rows[i]["midx"])).Length == 0)
                    {
                        DataRow DtNRow = dtTable.NewRow();
                        DtNRow["midx"] = _MainTable.Rows[i]["midx"];
                        DtNRow["pname"] = _MainTable.Rows[i]["pname"];
                        DtNRow["pname_invoice"] = _MainTable.Rows[i]["pname_invoice"];
                        DtNRow["goodscnt"] = 1;
                        DtNRow["invoiceno_det_moto"] = _MainTable.Rows[i]["invoiceno_det_moto"];
                        // shipcharge is deli_price plus add_price, for example 3000 + 500 = 3500.
                        // Both must be numeric text, because double.Parse throws on an empty
                        // string or a DBNull.
                        DtNRow["shipcharge"] = double.Parse(_MainTable.Rows[i]["deli_price"].ToString()) + double.Parse(_MainTable.Rows[i]["add_price"].ToString());
                        DtNRow["deli_price"] = _MainTable.Rows[i]["deli_price"];
                        DtNRow["add_price"] = _MainTable.Rows[i]["add_price"];
                        DtNRow["island_price"] = _MainTable.Rows[i]["island_price"];
                        DtNRow["consignee_name"] = _MainTable.Rows[i]["consignee_name"];
                        DtNRow["consignee_zipcode"] = _MainTable.Rows[i]["consignee_zipcode"];
                        DtNRow["consignee_addr_m"] = _MainTable.Rows[i]["consignee_addr_m"];
                        DtNRow["consignee_addr_d"] = _MainTable.Rows[i]["consignee_addr_d"];
                        DtNRow["consignee_telno"] = _MainTable.Rows[i]["consignee_telno"];
                        DtNRow["consignee_hpno"] = _MainTable.Rows[i]["consignee_hpno"];
                        DtNRow["transport_msg"] = _MainTable.Rows[i]["transport_msg"];
                        //판매입력은 로컬 운임 처리 방식을 따로 적용하고 있음
                        if (!_bSaleYn)
                        {
                            // When _bSaleYn is false the freight term is copied; when it is true,
                            // ship_base_type is copied instead, so _MainTable must then contain
                            // that column.
                            DtNRow["freight_term"] = _MainTable.Rows[i]["freight_term"];
                        }
                        DtNRow["invoiceno_frt_dv_cd"] = _MainTable.Rows[i]["invoiceno_frt_dv_cd"];
                        DtNRow["invoiceno_box_type_cd"] = _MainTable.Rows[i]["invoiceno_box_type_cd"];

                        //판매입력 그리드 출력방식
                        if (_bSaleYn)
                        {
                            DtNRow["ship_base_type"] = _MainTable.Rows[i]["ship_base_type"];
                        }

                        dtTable.Rows.Add(DtNRow);
                    }
                }
            }

            //대상 자료가 없을 경우 취소
            if (dtTable == null) { return false; }
            // With nothing to book, the method returns false and _outTable stays null.
            if (dtTable.Rows.Count == 0) { return false; }

            //연동 대상 자료 생성
            dtOut = GetKdexpDeliveryEmptyTable().Copy();

            // The working rows are converted in order, so the output keeps _MainTable's order
            // minus the skipped rows.
            for (i = 0; i < dtTable.Rows.Count; i++)
            {
                DataRow nRow = dtTable.Rows[i];
                DataRow outRow = dtOut.NewRow();
                outRow["orderNo"] = nRow["midx"].ToString();
                outRow["SendBranch"] = m_sBranchCode;
                // The key row's custkey goes into CUST_KEY. The booking methods shown take their
                // key as a separate parameter instead.
                outRow["CUST_KEY"] = _dtKdexpKeyRow["custkey"].ToString();
                outRow["CompanyIndex"] = DBNull.Value;

                // Any code other than "1" and "2", including 3, 4 and an empty value, also falls
                // back to 현택.
                if (nRow["invoiceno_frt_dv_cd"].ToString() == "1")
                {  //운임구분(1:선불[현불],2:후불[착불],3:신용[현택],4:최초구비(착택)) 
                    outRow["DeliveryPayType"] = "현택";
                }
                else if (nRow["invoiceno_frt_dv_cd"].ToString() == "2")
                {
                    outRow["DeliveryPayType"] = "착택";
                }
                else
                {
                    outRow["DeliveryPayType"] = "현택";
                }

                dTotalPrice = GMod.ConvertToDouble(nRow["deli_price"].ToString());
                // Math.Round uses banker's rounding by default, so an exact .5 goes to the even
                // integer. For example, a deli_price of 3300 divided by 1.1 rounds to 3000.
                outRow["PD_DELI_PAY"] = Math.Round(dTotalPrice / (1 + dVat));

                dTotalPrice = GMod.ConvertToDouble(nRow["island_price"].ToString());
                // island_price is divided the same way into PD_ISLAND_PAY, a column that neither
                // TransRegBook nor TransRegBook_Base sends.
                outRow["PD_ISLAND_PAY"] = Math.Round(dTotalPrice / (1 + dVat));

                // Every row gets an insurance pay of 100 and a special pay of 0, regardless of the
                // order.
                outRow["PD_INSURANCE_PAY"] = 100;
                outRow["PD_SPECIAL_PAY"] = 0;

                // When pname is empty the generic name 상품 is used. Otherwise PD_NM takes
                // pname_invoice, which may itself be empty.
                if (nRow["pname"].ToString() == "")
                {
                    outRow["PD_NM"] = "상품";
                }
                else
                {
                    outRow["PD_NM"] = nRow["pname_invoice"].ToString();
                }

                outRow["PD_PACK"] = "박스";
                // goodscnt is always 1 here, so each booking is one piece and the booking methods
                // repeat the price once.
                outRow["PD_CNT"] = nRow["goodscnt"];
                outRow["PD_PRICE"] = DBNull.Value;
                outRow["PD_WEIGHT"] = DBNull.Value;
                outRow["PD_VOLUME"] = DBNull.Value;
                outRow["PD_MEMO"] = nRow["transport_msg"].ToString();
                // All sender fields come from _dtOrderTable's first row, so it must contain at
                // least one row, and every booking in the batch shares that sender.
                outRow["SEND_NM"] = _dtOrderTable.Rows[0]["comp_name"].ToString();

                // SEND_TEL1 prefers telno1 and falls back to hpno. SEND_TEL2 prefers hpno and,
                // when that is empty, copies SEND_TEL1. With telno1 empty and hpno filled, both
                // fields carry hpno.
                if (_dtOrderTable.Rows[0]["telno1"].ToString() != "")
                {
                    outRow["SEND_TEL1"] = _dtOrderTable.Rows[0]["telno1"].ToString();
                }
                else
                {
                    outRow["SEND_TEL1"] = _dtOrderTable.Rows[0]["hpno"].ToString();
                }

                if (_dtOrderTable.Rows[0]["hpno"].ToString() != "")
                {
                    outRow["SEND_TEL2"] = _dtOrderTable.Rows[0]["hpno"].ToString();
                }

                // A cell that was never set holds DBNull, whose ToString is empty, and this test
                // relies on that.
                if (outRow["SEND_TEL2"].ToString() == "")
                {
                    outRow["SEND_TEL2"] = outRow["SEND_TEL1"];
                }

                outRow["SEND_ZIPCODE"] = _dtOrderTable.Rows[0]["zipcode"].ToString();
                outRow["SEND_ADDR1"] = _dtOrderTable.Rows[0]["addr_m"].ToString();
                outRow["SEND_ADDR2"] = _dtOrderTable.Rows[0]["addr_d"].ToString();
                outRow["RECV_NM"] = nRow["consignee_name"].ToString();

                // Receiver phones come only from consignee_hpno. When it is empty, both RECV_TEL
                // columns stay DBNull, because the fallback below copies a DBNull.
                if (nRow["consignee_hpno"].ToString() != "")
                {
                    outRow["RECV_TEL1"] = nRow["consignee_hpno"].ToString();
                    outRow["RECV_TEL2"] = nRow["consignee_hpno"].ToString();
                }

                if (outRow["RECV_TEL2"].ToString() == "")
                {
                    outRow["RECV_TEL2"] = outRow["RECV_TEL1"];
                }

                outRow["RECV_ZIPCODE"] = nRow["consignee_zipcode"].ToString();
                outRow["RECV_ADDR1"] = nRow["consignee_addr_m"].ToString();
                outRow["RECV_ADDR2"] = nRow["consignee_addr_d"].ToString();
                // midx serves as both orderNo and CustomerIndexKey. INVC_NO copies the still-empty
                // invoice number, and the booking call later overwrites it.
                outRow["CustomerIndexKey"] = nRow["midx"].ToString();
                outRow["RecvBranch"] = DBNull.Value;
                outRow["state"] = 0;
                outRow["INVC_NO"] = nRow["invoiceno_det_moto"].ToString();

                //판매입력 그리드 출력방식
                if (_bSaleYn)
                {
                    outRow["ship_base_type"] = nRow["ship_base_type"];
                }

                // Runs one database query per row. int.Parse requires midx to be integer text.
                outRow["prod_price"] = GetProdEachPrice(int.Parse(nRow["midx"].ToString()));
                dtOut.Rows.Add(outRow);
            }
            // The copy has its own rows, so later changes to _outTable do not touch dtOut.
            _outTable = dtOut.Copy();
            return true;
        }
        /// <summary>
        /// Sums price times quantity over the sale lines linked to the box entry with the given
        /// midx, then scales the total down: 125000 becomes 12 after dividing by 10000 and
        /// flooring. It returns 0 for a null table, for no rows, and for a sum that int.Parse
        /// cannot read, such as the empty text of a SQL NULL when nothing matches, or decimal text.
        /// </summary>
        private static int GetProdEachPrice(int _iMidx)
        {
            int iPrice = 0;
            string strQuery = string.Empty;
            DataTable getTab;

            // The subquery takes the box's sale references and quantities; joining on midx_sale
            // and seq_sale picks the matching sale_d line and its price.
            strQuery = "SELECT SUM(a.price * b.qty) AS price FROM sale_d AS a";
            strQuery += " INNER JOIN";
            strQuery += " (";
            strQuery += " SELECT a.midx_sale, a.seq_sale, a.qty";
            strQuery += " FROM zalletra_box_space_sale_d AS a";
            strQuery += " WHERE";
            strQuery += " a.midx = " + _iMidx;
            strQuery += " ) AS b ON a.midx = b.midx_sale AND a.seq = b.seq_sale";

            getTab = GVar.Db.GetDataTable(strQuery, true, true);
            if (getTab == null)
            {
                return iPrice;
            }
            if (getTab.Rows.Count > 0)
            {
                try
                {
                    iPrice = int.Parse(getTab.Rows[0]["price"].ToString());
                    // Floor truncates, so 19999 yields 1 and anything below 10000 yields 0.
                    iPrice = (int)Math.Floor((double.Parse(iPrice.ToString()) / 10000));
                }
                catch
                {
                    iPrice = 0;
                }
            }
            return iPrice;
        }
        /// <summary>
        /// Builds a new empty table with the column layout that Kdexp_DeliveryTrans_Zalletra_Total
        /// fills and the booking methods read and write back. Column types matter here. The fee,
        /// count, weight and volume columns are double and prod_price is int, so text assigned to
        /// them is converted by DataRow and must be numeric. TransRegBook's (int) cast on
        /// prod_price depends on that int type. Each call returns a separate instance.
        /// </summary>
        public static DataTable GetKdexpDeliveryEmptyTable()
        {
            return new DataTable
            {
                Columns =
            {
                //1. 기본 정보
                new DataColumn("orderNo", typeof(string)),
                new DataColumn("detail_sno", typeof(string)),

                //2. 네트워크/키
                new DataColumn("SendBranch", typeof(string)),
                new DataColumn("CUST_KEY", typeof(string)),
                new DataColumn("CompanyIndex", typeof(string)),

                //3. 운송/운임
                new DataColumn("DeliveryPayType", typeof(string)),
                new DataColumn("PD_DELI_PAY", typeof(double)),
                new DataColumn("PD_INSURANCE_PAY", typeof(double)),
                new DataColumn("PD_SPECIAL_PAY", typeof(double)),
                new DataColumn("PD_ISLAND_PAY", typeof(double)),

                //4. 상품 상세
                new DataColumn("PD_NM", typeof(string)),
                new DataColumn("PD_PACK", typeof(string)),
                new DataColumn("PD_CNT", typeof(double)),
                new DataColumn("PD_PRICE", typeof(string)),
                new DataColumn("PD_WEIGHT", typeof(double)),
                new DataColumn("PD_VOLUME", typeof(double)),
                new DataColumn("PD_MEMO", typeof(string)),

                //5. 발송인
                new DataColumn("SEND_NM", typeof(string)),
                new DataColumn("SEND_TEL1", typeof(string)),
                new DataColumn("SEND_TEL2", typeof(string)),

                //6. 수령인
                new DataColumn("RECV_NM", typeof(string)),
                new DataColumn("RECV_TEL1", typeof(string)),
                new DataColumn("RECV_TEL2", typeof(string)),

                //7. 기타 및 지점
                new DataColumn("CustomerIndexKey", typeof(string)),
                new DataColumn("RecvBranch", typeof(string)),
                new DataColumn("SEND_ZIPCODE", typeof(string)),
                new DataColumn("SEND_ADDR1", typeof(string)),
                new DataColumn("SEND_ADDR2", typeof(string)),
                new DataColumn("RECV_ZIPCODE", typeof(string)),
                new DataColumn("RECV_ADDR1", typeof(string)),
                new DataColumn("RECV_ADDR2", typeof(string)),
                new DataColumn("detail_sno_temp", typeof(string)),

                //8. 반환 결과 (API Response)
                new DataColumn("INVC_NO", typeof(string)),
                new DataColumn("takeDt", typeof(string)),
                new DataColumn("br_str_code", typeof(string)),
                new DataColumn("br_str_nm", typeof(string)),
                new DataColumn("br_str_tel", typeof(string)),
                new DataColumn("br_end_code", typeof(string)),
                new DataColumn("br_end_nm", typeof(string)),
                new DataColumn("br_end_tel", typeof(string)),
                new DataColumn("pd_dosun_pay", typeof(double)),
                new DataColumn("pd_bohum_pay", typeof(double)),
                new DataColumn("pd_dock1", typeof(string)),
                new DataColumn("pd_dock2", typeof(string)),
                new DataColumn("pd_terminal1", typeof(string)),
                new DataColumn("pd_terminal2", typeof(string)),
                new DataColumn("pd_temp", typeof(string)),

                //9. 로컬 관리용
                new DataColumn("state", typeof(int)),
                new DataColumn("ship_base_type", typeof(int)),
                new DataColumn("s_type", typeof(string)),
                new DataColumn("prod_price", typeof(int)),
                new DataColumn("outdelitotalpay", typeof(string)),
                new DataColumn("departbranch", typeof(string))
            }
            };
        }

        /// <summary>
        /// Lays out one preview page per parcel. The page count is the sum of c_count over
        /// _dtTable, and each row produces c_count consecutive pages through PrintKdexpInvoice: the
        /// first is the waybill label and the rest are product lists. Rows with c_count 1 and 3
        /// give 4 pages, index 0 for the first row and 1 to 3 for the second. m_PageCount is set
        /// before InitializeDocument is called.
        /// </summary>
        public static void KdexpInvoicePrint(PrintPreviewWindow _wnd, DataTable _dtTable, DataTable _dtProdTable)
        {
            string strNewDualPath;

            // The BarcodeImages folder sits under the application base directory.
            // DirectoryInfo.Create does nothing when the folder already exists, and any failure is
            // only written to the console, so printing continues.
            strNewDualPath = System.AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";

            //create directory if it is not exists
            try
            {
                DirectoryInfo dir = new DirectoryInfo(strNewDualPath);
                dir.Create();
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            int iTotalPage = 0;
            // Compute returns DBNull when the table has no rows, and its empty text makes
            // int.Parse throw. c_count must also hold whole numbers for the sum to parse as an
            // int.
            iTotalPage = int.Parse(_dtTable.Compute("SUM(c_count)", "").ToString());

            _wnd.m_PageCount = iTotalPage;
            _wnd.InitializeDocument();

            int iDocCountIndex = 0;
            int i;
            int j = 0;
            double dCnt = 0;

            for (i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dr = _dtTable.Rows[i];

                // c_count decides how many pages this row gets; the inner loop runs while j is
                // below it.
                dCnt = double.Parse(dr["c_count"].ToString());

                for (j = 0; j < dCnt; j++)
                {
                    // Each page starts with a cleared canvas, then selects its index, draws its
                    // content and calls DrawPage, in that order.
                    _wnd.pageCanvas.Children.Clear();
                    _wnd.Document.CurrentPageIndex = iDocCountIndex;
                    // The discard assignment runs the CurrentPage getter after CurrentPageIndex
                    // changes, and throws the value away.
                    _ = _wnd.Document.CurrentPage;
                    // j + 1 is the 1-based page number within this row; only page 1 draws the
                    // label.
                    PrintKdexpInvoice(_wnd, dr, _dtProdTable, j + 1, dCnt);
                    _wnd.DrawPage();

                    //페이지 증가
                    iDocCountIndex++;
                }
            }
        }

        /// <summary>
        /// Draws one page for a parcel. When _iCnt is 1 it draws the full label and returns. The
        /// label has the sender block on the left; destination, receiver, remarks and dock text on
        /// the right; a QR code; two copies of the barcode image; and terminal marker rectangles
        /// chosen by GetDock_Type. Any other _iCnt draws a product-list page: a heading, the
        /// barcode, and one 5-unit line per _dtProdTable row matching this invoice. Positions are
        /// offsets from the configured margins, and many widths grow by marginPoint.
        /// </summary>
        private static void PrintKdexpInvoice(PrintPreviewWindow _wnd, DataRow _nRow, DataTable _dtProdTable, int _iCnt, double _dTotalCnt)
        {
            //운송장번호 바코드, 문자열 출력
            string strWrk = string.Empty;
            string strPrWrk = string.Empty;

            //작업용 변수 - 기본
            string strInvNoBarcode = string.Empty;
            DataTable dtInvNoTable = null;

            //바코드, QR코드 이미지와 함께 출력할 문자열
            string strBarcodeText = string.Empty;
            string strQrText = string.Empty;

            //도크 구분
            int iDockType = 0;

            //바코드 이미지를 받을 변수
            DevExpress.XtraReports.UI.XtraReport xRpt = null;

            //행간 폰트 Family 선언
            string sFontFamily = "HY견고딕";
            Color setFColor = Colors.Black;

            //시작 지점
            double dLeftP = 0;
            double dUp = 0;

            //양식별 여백
            double marginPoint = 0;
            // A PrintControl setting of 96 adds 7, and 100 adds 4, to most widths and right-column
            // positions. Any other value adds nothing.
            if (Properties.Settings.Default.PrintControl == 96)
            {
                marginPoint = 7;
            }
            else if (Properties.Settings.Default.PrintControl == 100)
            {
                marginPoint = 4;
            }

            //폰트 설정
            sFontFamily = "HY견고딕";

            //증가 출력용 변수
            dLeftP += GMod.ConvertToDouble(Properties.Settings.Default.Printer_Kdexp_LeftMargin);
            dUp += GMod.ConvertToDouble(Properties.Settings.Default.Printer_Kdexp_UpMargin);

            DevExpress.XtraPrinting.ImageExportOptions ieo = new DevExpress.XtraPrinting.ImageExportOptions();
            ieo.Format = System.Drawing.Imaging.ImageFormat.Png;
            // Barcode reports are exported as PNG at a resolution of 300 before being placed as
            // bitmaps.
            ieo.Resolution = 300;

            //운송장번호 바코드
            strInvNoBarcode = _nRow["invc_no"].ToString() + ".1";

            // Single quotes are doubled so the text can sit inside a SQL string literal. The
            // one-row query on dual gives the barcode report a table with num, name_1 and
            // pce_bcode_1 columns.
            string strSqlInvNo = strInvNoBarcode.Replace("'", "''");
            dtInvNoTable = GVar.Db.GetDataTable($"SELECT 1 as num, '{strSqlInvNo}' as name_1, '{strSqlInvNo}' as pce_bcode_1 FROM dual", true, false);

            // The label is drawn only on a row's first page. The QR bitmap created in this branch
            // exists only for that page.
            if (_iCnt == 1)
            {
                BarcodeWriter barcodeWriter = new BarcodeWriter
                {
                    Format = BarcodeFormat.QR_CODE,
                    Options = new ZXing.QrCode.QrCodeEncodingOptions
                    {
                        Width = 300,
                        Height = 300,
                        Margin = 0,
                        ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H
                    }
                };
                // The QR code encodes the same text as the barcode, including the ".1" suffix.
                System.Drawing.Bitmap qrCodeBitmap = barcodeWriter.Write(strInvNoBarcode);

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 3, width: 78 + marginPoint, height: 4, text: "발송영업소", foreColor: setFColor, fontSize: 10, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));

                // ParseExact requires takeDt in exactly the pattern TransRegBook_Base stores; any
                // other text throws FormatException.
                DateTime dateTime = DateTime.ParseExact(_nRow["takeDt"].ToString(), "yyyy-MM-dd HH:mm:ss", null);
                // The time is followed by the charge in thousands: shipcharge 2500 plus
                // pd_island_pay 500 gives 3000, which is appended as ".3.00)" to close the
                // parenthesis opened before the time.
                string strDate = dateTime.ToString("yyyy.MM.dd (HH.mm");

                //도선료를 포함하는 요금 표시
                double doMergePrice = 0;
                doMergePrice = double.Parse(_nRow["shipcharge"].ToString()) + double.Parse(_nRow["pd_island_pay"].ToString());

                strDate += "." + FormatCurrency(doMergePrice) + ")";

                _wnd.Document.AddBorder(_wnd.Border
                   (left: dLeftP + 3, up: dUp + 7, width: 78 + marginPoint, height: 5, text: strDate, foreColor: setFColor, fontSize: 16, textAlignment: System.Windows.TextAlignment.Left,
                            bold: true, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                        ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 12, width: 78 + marginPoint, height: 5, text: _nRow["br_str_nm"].ToString(), foreColor: setFColor, fontSize: 16, textAlignment: System.Windows.TextAlignment.Left,
                             bold: true, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 17, width: 78 + marginPoint, height: 4, text: _nRow["br_str_tel"].ToString(), foreColor: setFColor, fontSize: 15, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));
                // Names go through MaskString, which keeps only the first and last characters.
                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 21, width: 78 + marginPoint, height: 5, text: MaskString(_nRow["sndCustNm"].ToString()), foreColor: setFColor, fontSize: 16, textAlignment: System.Windows.TextAlignment.Left,
                            bold: true, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                        ));

                // 송화주 전화번호
                strWrk = "";
                // Landline and mobile numbers are each masked and wrapped in parentheses. When
                // both exist they are joined by three spaces; when neither exists the line is
                // printed empty.
                if (_nRow["sndTelNo"].ToString() != "") { strWrk = "(" + MaskPhoneNumber(_nRow["sndTelNo"].ToString()) + ")"; }
                if (_nRow["sndHandNo"].ToString() != "")
                {
                    if (strWrk == "") { strWrk = "(" + MaskPhoneNumber(_nRow["sndHandNo"].ToString()) + ")"; }
                    else { strWrk = strWrk + "   (" + MaskPhoneNumber(_nRow["sndHandNo"].ToString()) + ")"; }
                }

                _wnd.Document.AddBorder(_wnd.Border
                  (left: dLeftP + 3, up: dUp + 26, width: 78 + marginPoint, height: 4, text: strWrk, foreColor: setFColor, fontSize: 15, textAlignment: System.Windows.TextAlignment.Left,
                           bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                       ));

                // 송화주 주소
                strWrk = "";
                // The zip code in parentheses comes before the first address line. The second
                // address line prints below, unmasked.
                strWrk = "(" + _nRow["sndZipCd"].ToString() + ")" + _nRow["sndCustAddr1"].ToString();

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 30, width: 78 + marginPoint, height: 4, text: strWrk, foreColor: setFColor, fontSize: 10, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));

                strWrk = "";
                strWrk = _nRow["sndCustAddr2"].ToString();

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 34, width: 78 + marginPoint, height: 4, text: strWrk, foreColor: setFColor, fontSize: 10, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));


                strWrk = string.Empty;
                // The S/N line shows the plain invoice number, without the ".1" suffix used for
                // the barcode.
                strWrk = "S/N " + _nRow["invc_no"].ToString();

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 38, width: 78 + marginPoint, height: 5, text: strWrk, foreColor: setFColor, fontSize: 16, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));

                // Boxes 0.3 units high with left and right borders act as thin horizontal rules.
                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 44, width: 78 + marginPoint, height: 0.3, text: "", foreColor: setFColor, fontSize: 14, textAlignment: System.Windows.TextAlignment.Left,
                            bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily, borderLeft: true, borderRight: true
                        ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 45, width: 78 + marginPoint, height: 5, text: _nRow["goodsNm"].ToString(), foreColor: setFColor, fontSize: 16, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));

                strWrk = string.Empty;

                string strCount = string.Empty;
                // This branch runs only when _iCnt is 1, so the count text is always 총 1 개 1 - 1.
                strCount = "총 " + _iCnt.ToString() + " 개 " + _iCnt.ToString() + " - " + _iCnt.ToString();

                strWrk = "(" + _nRow["freightcode"].ToString() + ") " + strCount + " / 박스";

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 50, width: 78 + marginPoint, height: 5, text: strWrk, foreColor: setFColor, fontSize: 16, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 58, width: 78 + marginPoint, height: 0.3, text: "", foreColor: setFColor, fontSize: 14, textAlignment: System.Windows.TextAlignment.Left,
                            bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily, borderLeft: true, borderRight: true
                        ));

                // The first dock value is printed in 30-point text in a tall box on the left, and
                // pd_dock2 gets the matching box on the right.
                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 3, up: dUp + 55, width: 2 + 76 + marginPoint, height: 18, text: _nRow["pd_dock1"].ToString(), foreColor: setFColor, fontSize: 30, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily, padLeft: 1, padRight: 2
                        ));


                xRpt = null;
                // The barcode report is rebuilt from dtInvNoTable and exported into a memory
                // stream, which is read back as a Bitmap.
                xRpt = new BaseClasses.Report.BarCodePrint_Receipt(dtInvNoTable, 5);

                // 운송장번호 바코드 출력
                using (var ms = new System.IO.MemoryStream())
                {
                    xRpt.ExportToImage(ms, ieo);
                    System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(ms);

                    // One bitmap is placed twice, a wider copy on the left and a narrower one on
                    // the right. Their caption text is empty because strBarcodeText is never
                    // assigned.
                    _wnd.Document.AddBorder(_wnd.Border
                        (dLeftP + 10, dUp + 77, 65 + marginPoint, 10, strBarcodeText, setFColor, 25, System.Windows.TextAlignment.Center,
                             false, true, false, true, true, sFontFamily, System.Windows.VerticalAlignment.Top, 0, 1, "0", false, false, false, false, bmp
                        ));

                    _wnd.Document.AddBorder(_wnd.Border
                        (dLeftP + 110 + marginPoint, dUp + 77, 50 + marginPoint, 10, strBarcodeText, setFColor, 20, System.Windows.TextAlignment.Center,
                             false, true, false, true, true, sFontFamily, System.Windows.VerticalAlignment.Top, 0, 0, "0", false, false, false, false, bmp
                        ));
                }



                // The readable barcode text, including the ".1" suffix, sits under the left
                // barcode.
                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 10, up: dUp + 87, width: 65 + marginPoint, height: 5, text: strInvNoBarcode, foreColor: setFColor, fontSize: 14, textAlignment: System.Windows.TextAlignment.Center,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));



                // 도착영업소
                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 3, width: 60 + marginPoint, height: 4, text: "도착영업소", foreColor: setFColor, fontSize: 10, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 7, width: 60 + marginPoint, height: 5, text: _nRow["br_end_nm"].ToString(), foreColor: setFColor, fontSize: 20, textAlignment: System.Windows.TextAlignment.Left,
                         bold: true, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                     ));

                // pd_temp is printed large in the top-right area, to the left of the QR code box.
                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 135 + marginPoint, up: dUp + 3, width: 25 + marginPoint, height: 12, text: _nRow["pd_temp"].ToString(), foreColor: setFColor, fontSize: 25, textAlignment: System.Windows.TextAlignment.Left,
                             bold: true, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));

                // The QR box uses the positional Border overload with the QR bitmap as its image
                // argument.
                _wnd.Document.AddBorder(_wnd.Border
                    (dLeftP + 149 + marginPoint, dUp + 13, 12 + marginPoint, 12, strQrText, setFColor, 20, System.Windows.TextAlignment.Center,
                             false, true, false, true, true, sFontFamily, System.Windows.VerticalAlignment.Top, 0, 0, "0", false, false, false, false, qrCodeBitmap
                        ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 12, width: 75 + marginPoint, height: 4, text: _nRow["br_end_tel"].ToString(), foreColor: setFColor, fontSize: 15, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));


                // 받는분 정보
                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 16, width: 75 + marginPoint, height: 4, text: "받는고객명", foreColor: setFColor, fontSize: 10, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                        ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 20, width: 58 + marginPoint, height: 5, text: MaskString(_nRow["rcvCustNm"].ToString()), foreColor: setFColor, fontSize: 16, textAlignment: System.Windows.TextAlignment.Left,
                            bold: true, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                        ));

                strWrk = "";
                // The receiver's phones are masked and joined the same way as the sender's.
                if (_nRow["rcvTelNo"].ToString() != "") { strWrk = "(" + MaskPhoneNumber(_nRow["rcvTelNo"].ToString()) + ")"; }
                if (_nRow["rcvHandNo"].ToString() != "")
                {
                    if (strWrk == "") { strWrk = "(" + MaskPhoneNumber(_nRow["rcvHandNo"].ToString()) + ")"; }
                    else { strWrk = strWrk + "   (" + MaskPhoneNumber(_nRow["rcvHandNo"].ToString()) + ")"; }
                }

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 25, width: 75 + marginPoint, height: 4, text: strWrk, foreColor: setFColor, fontSize: 15, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                         ));

                // 받는분 주소
                strWrk = "";
                strPrWrk = "";
                strWrk = "(" + _nRow["rcvZipCd"].ToString() + ")" + _nRow["rcvCustAddr1"].ToString();
                strPrWrk = _nRow["rcvCustAddr2"].ToString();

                // The receiver address lines use wider 115-unit boxes at 18 points, set through
                // the positional Border overload.
                _wnd.Document.AddBorder(_wnd.Border
                    (dLeftP + 85 + marginPoint, dUp + 29, 115 + marginPoint, 8, strWrk, setFColor, 18, System.Windows.TextAlignment.Left,
                             true, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0.7, 1.2, "0", false, false, false, true, null
                        ));

                _wnd.Document.AddBorder(_wnd.Border
                    (dLeftP + 85 + marginPoint, dUp + 37, 115 + marginPoint, 8, strPrWrk, setFColor, 18, System.Windows.TextAlignment.Left,
                             true, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0.7, 1.2, "0", false, false, false, true, null
                        ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 48, width: 78 + marginPoint, height: 0.3, text: "", foreColor: setFColor, fontSize: 14, textAlignment: System.Windows.TextAlignment.Left,
                            bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily, borderLeft: true, borderRight: true
                        ));

                // 비고
                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 49, width: 78 + marginPoint, height: 8, text: _nRow["remarks"].ToString(), foreColor: setFColor, fontSize: 12, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: true, borderVisible: true, fontFamily: sFontFamily
                        ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 58, width: 78 + marginPoint, height: 0.3, text: "", foreColor: setFColor, fontSize: 14, textAlignment: System.Windows.TextAlignment.Left,
                            bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily, borderLeft: true, borderRight: true
                        ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 55, width: 78 + marginPoint, height: 18, text: _nRow["pd_dock2"].ToString(), foreColor: setFColor, fontSize: 30, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily, padLeft: 1, padRight: 2
                        ));

                // 고객센터 안내
                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 77, width: 27 + marginPoint, height: 4, text: "고객센터:1899-5368", foreColor: setFColor, fontSize: 9, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: true, borderVisible: true, fontFamily: sFontFamily
                        ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85 + marginPoint, up: dUp + 81, width: 27 + marginPoint, height: 4, text: "https://kdexp.com/", foreColor: setFColor, fontSize: 9, textAlignment: System.Windows.TextAlignment.Left,
                             bold: false, isImage: false, fill: false, wrap: true, borderVisible: true, fontFamily: sFontFamily
                        ));

                // 도크 구분 표시
                iDockType = GetDock_Type(_nRow["pd_terminal1"].ToString());

                // Terminal markers are rectangles in a column at x 170, each type with its own
                // vertical pattern. Type 1 spans 18–90; type 2 spans 5.5–15.5 and 30.5–90; type 4
                // spans 5.5–40.5 and 55–90; type 7 is a single block from 5.5 to 78. Type 0, from
                // an empty or unmatched terminal name, draws nothing.
                switch (iDockType)
                {
                    case 1:
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 18, 11.5 + marginPoint, 72, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 2:
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 5.5, 11.5 + marginPoint, 10, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 30.5, 11.5 + marginPoint, 59.5, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 3:
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 5.5, 11.5 + marginPoint, 22.5, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 43, 11.5 + marginPoint, 47, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 4:
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 5.5, 11.5 + marginPoint, 35, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 55, 11.5 + marginPoint, 35, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 5:
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 5.5, 11.5 + marginPoint, 47.5, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 68, 11.5 + marginPoint, 22, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 6:
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 5.5, 11.5 + marginPoint, 59.5, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 80, 11.5 + marginPoint, 10, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 7:
                        _wnd.Document.AddBorder(_wnd.Border
                            (dLeftP + 170 + marginPoint, dUp + 5.5, 11.5 + marginPoint, 72.5, "", setFColor, 10, System.Windows.TextAlignment.Left,
                                 false, false, false, false, true, sFontFamily, System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    default:
                        break;
                }

                // Returning here keeps label pages free of the product list drawn below.
                return;
            }

            //상품내역 출력 (두번째 장부터)
            _wnd.Document.AddBorder(_wnd.Border
           (left: dLeftP + 10, up: dUp + 7, width: 65 + marginPoint, height: 10, text: "※ 상 품 내 역 ※ ", foreColor: setFColor, fontSize: 20, textAlignment: System.Windows.TextAlignment.Center,
                   bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
               ));

            xRpt = null;
            xRpt = new BaseClasses.Report.BarCodePrint_Receipt(dtInvNoTable, 5);

            double dLine = 0;
            System.Data.DataRow[] prodRows = null;

            using (var ms = new System.IO.MemoryStream())
            {
                xRpt.ExportToImage(ms, ieo);
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(ms);

                // On product pages the barcode sits at the right, with its readable text below it.
                _wnd.Document.AddBorder(_wnd.Border
                    (dLeftP + 85, dUp + 7, 65 + marginPoint, 10, strBarcodeText, setFColor, 25, System.Windows.TextAlignment.Center,
                         false, true, false, true, true, sFontFamily, System.Windows.VerticalAlignment.Top, 0, 1, "0", false, false, false, false, bmp
                    ));

                _wnd.Document.AddBorder(_wnd.Border
                    (left: dLeftP + 85, up: dUp + 17, width: 65 + marginPoint, height: 5, text: strInvNoBarcode, foreColor: setFColor, fontSize: 14, textAlignment: System.Windows.TextAlignment.Center,
                         bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                    ));

                // dLine is dUp + 17 here and becomes dUp + 22 after the step below, which is where
                // the first product line is drawn.
                dLine = dUp + 17;
            }

            dLine += 5;

            // Products are matched on the plain invoice number, without the barcode suffix.
            // _dtProdTable must have an invoiceno_det_moto column for Select.
            strWrk = "invoiceno_det_moto= '" + _nRow["invc_no"].ToString() + "'";

            prodRows = _dtProdTable.Select(strWrk);


            if (prodRows.Length != 0)
            {
                // Each product takes one 5-unit line, so three products land at dUp + 22, dUp + 27
                // and dUp + 32.
                for (int iIndex = 0; iIndex < prodRows.Length; iIndex++)
                {
                    // The addon setting chooses loadplace instead of pcode2 for the bracketed
                    // prefix. The rest of the line is the name, the spec in parentheses, and the
                    // quantity followed by 개.
                    if (GVar.ConfigDB.AddonZalletra563Yn)
                    {
                        _wnd.Document.AddBorder(_wnd.Border
                            (left: dLeftP + 3, up: dLine, width: 170 + marginPoint, height: 5, text: "[" + prodRows[iIndex]["loadplace"].ToString() + "]" + prodRows[iIndex]["pname"].ToString() + " (" + prodRows[iIndex]["pnorm"].ToString() + ") : " + prodRows[iIndex]["qty"].ToString() + "개", foreColor: setFColor, fontSize: 16, textAlignment: System.Windows.TextAlignment.Left,
                                bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                           ));
                    }
                    else
                    {
                        _wnd.Document.AddBorder(_wnd.Border
                            (left: dLeftP + 3, up: dLine, width: 170 + marginPoint, height: 5, text: "[" + prodRows[iIndex]["pcode2"].ToString() + "]" + prodRows[iIndex]["pname"].ToString() + " (" + prodRows[iIndex]["pnorm"].ToString() + ") : " + prodRows[iIndex]["qty"].ToString() + "개", foreColor: setFColor, fontSize: 16, textAlignment: System.Windows.TextAlignment.Left,
                                bold: false, isImage: false, fill: false, wrap: false, borderVisible: true, fontFamily: sFontFamily
                           ));
                    }

                    dLine += 5;
                }
            }
        }
        /// <summary>
        /// The output uses the current culture's decimal separator; 3000 gives "3.00".
        /// </summary>
        private static string FormatCurrency(double amountInWon)
        {
            // 원 단위를 천원 단위로 변환 후 소수점 둘째 자리까지 표시 (예: 5640 -> 5.64)
            return (amountInWon / 1000).ToString("F2");
        }
        /// <summary>
        /// Maps a terminal name to a marker type from 1 to 7 by testing substrings in a fixed
        /// order, so the first listed name found anywhere in the text wins. Empty or unmatched text
        /// gives 0, and PrintKdexpInvoice draws no marker for it.
        /// </summary>
        private static int GetDock_Type(string _sDockName)
        {
            int iReturn = 0;

            if (_sDockName == "") { return 0; }

            if (_sDockName.Contains("고촌"))
            {
                iReturn = 1;
            }
            else if (_sDockName.Contains("군포"))
            {
                iReturn = 2;
            }
            else if (_sDockName.Contains("화성"))
            {
                iReturn = 3;
            }
            else if (_sDockName.Contains("칠곡"))
            {
                iReturn = 4;
            }
            else if (_sDockName.Contains("양산"))
            {
                iReturn = 5;
            }
            else if (_sDockName.Contains("장성"))
            {
                iReturn = 6;
            }
            else if (_sDockName.Contains("인천"))
            {
                iReturn = 7;
            }
            return iReturn;

        }
        /// <summary>
        /// Keeps the first and last characters and replaces the middle with stars: a 5-character
        /// name becomes its first character, three stars and its last character. Two characters
        /// keep the first and star the second, one character becomes a single star, and null or
        /// empty input is returned unchanged.
        /// </summary>
        private static string MaskString(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            if (input.Length <= 2)
            {
                if (input.Length == 1)
                    return "*";

                return input[0] + "*";
            }

            string first = input[0].ToString();
            string last = input[input.Length - 1].ToString();
            string masked = new string('*', input.Length - 2);

            return first + masked + last;
        }
        /// <summary>
        /// Replaces everything after the second hyphen with stars: 11-22-3333 becomes 11-22-****.
        /// Input with fewer than two hyphens, or whose second hyphen is the last character, is
        /// returned unchanged, and so are null and empty values. With no hyphen at all, the first
        /// IndexOf returns -1, the second search starts at 0 and also finds none.
        /// </summary>
        private static string MaskPhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber))
                return phoneNumber;

            // 두 번째 '-' 위치 찾기
            int secondDash = phoneNumber.IndexOf('-', phoneNumber.IndexOf('-') + 1);

            // 두 번째 '-'가 없으면 마스킹 없이 반환
            if (secondDash == -1 || secondDash == phoneNumber.Length - 1)
                return phoneNumber;

            string prefix = phoneNumber.Substring(0, secondDash + 1);
            // One star per remaining character, so the masked length always equals the input
            // length.
            string masked = new string('*', phoneNumber.Length - secondDash - 1);

            return prefix + masked;
        }
    }
}
