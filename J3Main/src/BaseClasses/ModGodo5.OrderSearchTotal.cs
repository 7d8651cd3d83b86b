/*
 * Fetches orders from the Godo mall API and flattens them into a DataTable. A query string of
 * partner key, API key and optional filters goes to GetGodo5MallXml, which returns the path of a
 * saved XML response or an empty string. The method loads that file and checks the result code.
 * Each order_data element becomes one row in a copy of the table from
 * GetGodo5OrderMainSerchEmptyTable. Only the first nested orderInfoData and orderGoodsData element
 * feeds each row. Null is returned when no path comes back, the file is missing, the code is not
 * "000", no order_data exists, or an exception occurs.
 */
using MjLib;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Xml;

namespace J3Main.BaseClasses
{
    public static partial class ModGodo5
    {
        /// <summary>
        /// 매출 : 주문내역을 조회하고 결과를 리턴한다.
        /// </summary>
        public static DataTable GodoOrderSearchTotal(string _sPartner_key, string _sApi_key, string _sDateType = "", string _sStartDate = "", string _sEndDate = "", string _sOrderNo = "", string _sOrderStatus = "", string _sOrderChannel = "", string _sSearchType = "", string _sSearchKeyword = "", bool _bMsgYn = false)
        {
            // Any exception in the body is caught and turned into a null return. That includes a
            // response with no code element: the list indexer then yields null and the dereference
            // below throws.
            try
            {
                // Stays null on every path except a "000" response that holds at least one
                // order_data element, so callers get null both for errors and for an empty result.
                DataTable oRtnTbl = null;
                string sFolder = string.Empty;
                string sXmlPath = string.Empty;
                string sXmlPaht = string.Empty;
                string sPostData = string.Empty;
                string sPostString = string.Empty;

                // The folder must exist before a file path is built under it.
                FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // The name carries the current time to the second, in yyyyMMdd_HHmmss form plus a
                // fixed suffix, so two calls within the same second build the same name.
                sFolder = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_OrderSearch.xml";
                sXmlPaht = m_XmlFilePath + "\\" + sFolder;

                // Values are joined in as given. With every optional filter left at its empty
                // default, each key still appears with nothing after it, so the string ends in
                // "&searchKeyword=".
                sPostString =
                    "partner_key=" + _sPartner_key
                  + "&key=" + _sApi_key
                  + "&dateType=" + _sDateType
                  + "&startDate=" + _sStartDate
                  + "&endDate=" + _sEndDate
                  + "&orderNo=" + _sOrderNo
                  + "&orderStatus=" + _sOrderStatus
                  + "&orderChannel=" + _sOrderChannel
                  + "&searchType=" + _sSearchType
                  + "&searchKeyword=" + _sSearchKeyword
                  ;

                // The returned string is the local path of the XML answer; an empty string means
                // nothing was read.
                sXmlPath = GetGodo5MallXml(1, sPostString);

                // Nothing to parse: the timestamp path is removed and the still-null table is
                // returned.
                if (sXmlPath == "")
                {
                    DelLocalXml(sXmlPaht);
                    return oRtnTbl; //읽어온 XML파일 없으면 
                }

                // A non-empty path whose file does not exist skips parsing but still reaches the
                // cleanup below, so the result is null.
                if (File.Exists(sXmlPath))
                {
                    XmlDocument oXml = new XmlDocument();
                    oXml.Load(sXmlPath); //returned xml

                    // Only the exact text "000" counts as success; any other code takes the else
                    // branch, which can show the response's msg text.
                    if (oXml.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                    {
                        //결과 가져오기
                        if (oXml.GetElementsByTagName("order_data").Count > 0)
                        {
                            //데이터 테이블
                            oRtnTbl = GetGodo5OrderMainSerchEmptyTable().Copy();


                            // GetElementsByTagName on the document matches order_data at any
                            // depth, in document order, and each match yields exactly one row.
                            foreach (XmlElement oXmlElement in oXml.GetElementsByTagName("order_data"))
                            {
                                // NewRow only gives a row with the table's schema; it joins the
                                // table at Rows.Add further down, after every column has been
                                // filled.
                                DataRow oRow = oRtnTbl.NewRow();

                                // Each column is copied only when the child element exists. A
                                // missing child leaves the column at whatever default the empty
                                // table defines, so rows can differ in which fields are filled.
                                if (oXmlElement["orderNo"] != null) { oRow["orderNo"] = oXmlElement["orderNo"].InnerText.ToString(); }                                                                //  주문번호	
                                if (oXmlElement["mallSno"] != null) { oRow["mallSno"] = oXmlElement["mallSno"].InnerText.ToString(); }                                                //  쇼핑몰 코드
                                if (oXmlElement["memNo"] != null) { oRow["memNo"] = oXmlElement["memNo"].InnerText.ToString(); }                                                                //  회원번호	
                                if (oXmlElement["apiOrderGoodsNo"] != null) { oRow["apiOrderGoodsNo"] = oXmlElement["apiOrderGoodsNo"].InnerText.ToString(); }                                  //  API 연동 주문번호
                                if (oXmlElement["orderStatus"] != null) { oRow["orderStatus"] = oXmlElement["orderStatus"].InnerText.ToString(); }                                              //  주문상태
                                // Coded fields fill two columns: the raw code, and a display name
                                // that GetProdCodeName looks up using the field name as the
                                // category.
                                if (oXmlElement["orderStatus"] != null) { oRow["orderStatusNm"] = GetProdCodeName("orderStatus", oXmlElement["orderStatus"].InnerText.ToString()); }

                                if (oXmlElement["orderIp"] != null) { oRow["orderIp"] = oXmlElement["orderIp"].InnerText.ToString(); }                                                          //  주문시 IP주소
                                // Same pattern as orderStatus: the raw channel code plus a name
                                // found under the "orderChannelFl" category.
                                if (oXmlElement["orderChannelFl"] != null) { oRow["orderChannelFl"] = oXmlElement["orderChannelFl"].InnerText.ToString(); }                                      //  주문채널
                                if (oXmlElement["orderChannelFl"] != null) { oRow["orderChannelFlNm"] = GetProdCodeName("orderChannelFl", oXmlElement["orderChannelFl"].InnerText.ToString()); }

                                if (oXmlElement["orderTypeFl"] != null) { oRow["orderTypeFl"] = oXmlElement["orderTypeFl"].InnerText.ToString(); }                                                        //  주문 유형
                                if (oXmlElement["orderTypeFl"] != null) { oRow["orderTypeFlNm"] = GetProdCodeName("orderTypeFl", oXmlElement["orderTypeFl"].InnerText.ToString()); }

                                if (oXmlElement["orderEmail"] != null) { oRow["orderEmail"] = oXmlElement["orderEmail"].InnerText.ToString(); }                                                  //  주문자 이메일	
                                if (oXmlElement["orderGoodsNm"] != null) { oRow["orderGoodsNm"] = oXmlElement["orderGoodsNm"].InnerText.ToString(); }                                              //  주문상품명 콤마	
                                // Count and money columns pass through GMod.ConvertToDouble, so
                                // they are stored as numbers rather than as the XML text.
                                if (oXmlElement["orderGoodsCnt"] != null) { oRow["orderGoodsCnt"] = GMod.ConvertToDouble(oXmlElement["orderGoodsCnt"].InnerText.ToString()); }                    //  주문 상품갯수 합	
                                if (oXmlElement["settlePrice"] != null) { oRow["settlePrice"] = GMod.ConvertToDouble(oXmlElement["settlePrice"].InnerText.ToString()); }                          //  총 결제 금액
                                if (oXmlElement["taxSupplyPrice"] != null) { oRow["taxSupplyPrice"] = GMod.ConvertToDouble(oXmlElement["taxSupplyPrice"].InnerText.ToString()); }                   //  총 결제 과세금액	
                                if (oXmlElement["taxVatPrice"] != null) { oRow["taxVatPrice"] = GMod.ConvertToDouble(oXmlElement["taxVatPrice"].InnerText.ToString()); }                         //  총 결제 과세금액 부가세
                                if (oXmlElement["taxFreePrice"] != null) { oRow["taxFreePrice"] = GMod.ConvertToDouble(oXmlElement["taxFreePrice"].InnerText.ToString()); }                       //  총 결제 면세금액
                                if (oXmlElement["realTaxSupplyPrice"] != null) { oRow["realTaxSupplyPrice"] = GMod.ConvertToDouble(oXmlElement["realTaxSupplyPrice"].InnerText.ToString()); }       //  정산해야 할 과세금액	
                                if (oXmlElement["realTaxVatPrice"] != null) { oRow["realTaxVatPrice"] = GMod.ConvertToDouble(oXmlElement["realTaxVatPrice"].InnerText.ToString()); }               //  정산해야 할 과세금액 부가세
                                if (oXmlElement["realTaxFreePrice"] != null) { oRow["realTaxFreePrice"] = GMod.ConvertToDouble(oXmlElement["realTaxFreePrice"].InnerText.ToString()); }           //  정산해야 할 면세금액 
                                if (oXmlElement["useMileage"] != null) { oRow["useMileage"] = GMod.ConvertToDouble(oXmlElement["useMileage"].InnerText.ToString()); }                        //  사용한 마일리지
                                if (oXmlElement["useDeposit"] != null) { oRow["useDeposit"] = GMod.ConvertToDouble(oXmlElement["useDeposit"].InnerText.ToString()); }                         //  사용한 예치금
                                if (oXmlElement["totalGoodsPrice"] != null) { oRow["totalGoodsPrice"] = GMod.ConvertToDouble(oXmlElement["totalGoodsPrice"].InnerText.ToString()); }                     //  총 상품 판매금액
                                if (oXmlElement["totalDeliveryCharge"] != null) { oRow["totalDeliveryCharge"] = GMod.ConvertToDouble(oXmlElement["totalDeliveryCharge"].InnerText.ToString()); }           //  총 배송비
                                if (oXmlElement["totalGoodsDcPrice"] != null) { oRow["totalGoodsDcPrice"] = GMod.ConvertToDouble(oXmlElement["totalGoodsDcPrice"].InnerText.ToString()); }              //  총 상품 할인금액
                                if (oXmlElement["totalMemberDcPrice"] != null) { oRow["totalMemberDcPrice"] = GMod.ConvertToDouble(oXmlElement["totalMemberDcPrice"].InnerText.ToString()); }          //  총 회원 상품할인 금액
                                if (oXmlElement["totalMemberOverlapDcPrice"] != null) { oRow["totalMemberOverlapDcPrice"] = GMod.ConvertToDouble(oXmlElement["totalMemberOverlapDcPrice"].InnerText.ToString()); } //  총 회원 상품중복할인 금액
                                if (oXmlElement["totalCouponGoodsDcPrice"] != null) { oRow["totalCouponGoodsDcPrice"] = GMod.ConvertToDouble(oXmlElement["totalCouponGoodsDcPrice"].InnerText.ToString()); } //  총 쿠폰 상품할인 금액
                                if (oXmlElement["totalCouponOrderDcPrice"] != null) { oRow["totalCouponOrderDcPrice"] = GMod.ConvertToDouble(oXmlElement["totalCouponOrderDcPrice"].InnerText.ToString()); }    //  총 쿠폰 주문할인 금액
                                if (oXmlElement["totalCouponDeliveryDcPrice"] != null) { oRow["totalCouponDeliveryDcPrice"] = GMod.ConvertToDouble(oXmlElement["totalCouponDeliveryDcPrice"].InnerText.ToString()); } //  총 쿠폰 배송비할인 금액
                                if (oXmlElement["totalMileage"] != null) { oRow["totalMileage"] = GMod.ConvertToDouble(oXmlElement["totalMileage"].InnerText.ToString()); }                            //  총 적립 예정 마일리지 금액
                                if (oXmlElement["totalGoodsMileage"] != null) { oRow["totalGoodsMileage"] = GMod.ConvertToDouble(oXmlElement["totalGoodsMileage"].InnerText.ToString()); }             //  총 상품구매금액 적립 마일리지 금액
                                if (oXmlElement["totalMemberMileage"] != null) { oRow["totalMemberMileage"] = GMod.ConvertToDouble(oXmlElement["totalMemberMileage"].InnerText.ToString()); }          //  총 회원추가 적립 마일리지 금액
                                if (oXmlElement["totalCouponGoodsMileage"] != null) { oRow["totalCouponGoodsMileage"] = GMod.ConvertToDouble(oXmlElement["totalCouponGoodsMileage"].InnerText.ToString()); } //  총 쿠폰상품 적립 마일리지 금액
                                if (oXmlElement["totalCouponOrderMileage"] != null) { oRow["totalCouponOrderMileage"] = GMod.ConvertToDouble(oXmlElement["totalCouponOrderMileage"].InnerText.ToString()); }    //  총 쿠폰주문 적립 마일리지 금액
                                if (oXmlElement["totalEnuriDcPrice"] != null) { oRow["totalEnuriDcPrice"] = GMod.ConvertToDouble(oXmlElement["totalEnuriDcPrice"].InnerText.ToString()); }            //  총 에누리 할인금액
                                if (oXmlElement["firstSaleFl"] != null) { oRow["firstSaleFl"] = oXmlElement["firstSaleFl"].InnerText.ToString(); }                                              //  첫 결제 시도여부
                                if (oXmlElement["settleKind"] != null) { oRow["settleKind"] = oXmlElement["settleKind"].InnerText.ToString(); }                                                //  결제수단      
                                // Unlike the other Nm columns, this name is taken directly from
                                // the XML and not looked up through GetProdCodeName.
                                if (oXmlElement["settleKindNm"] != null) { oRow["settleKindNm"] = oXmlElement["settleKindNm"].InnerText.ToString(); }                                           //  결제완료 수단, 신용카드 , 가상계좌 0원결제
                                if (oXmlElement["bankName"] != null) { oRow["bankName"] = oXmlElement["bankName"].InnerText.ToString(); }                                                      //  주문 은행코드
                                if (oXmlElement["accountNumber"] != null) { oRow["accountNumber"] = oXmlElement["accountNumber"].InnerText.ToString(); }                                        //  주문 계좌번호		
                                if (oXmlElement["depositor"] != null) { oRow["depositor"] = oXmlElement["depositor"].InnerText.ToString(); }                                                   //  주문 계좌 입금자
                                if (oXmlElement["multiShippingFl"] != null) { oRow["multiShippingFl"] = oXmlElement["multiShippingFl"].InnerText.ToString(); }                                  //  배송지 여러군데 여부
                                if (oXmlElement["paymentDt"] != null) { oRow["paymentDt"] = oXmlElement["paymentDt"].InnerText.ToString(); }                                                   //  결제일
                                if (oXmlElement["memId"] != null) { oRow["memId"] = oXmlElement["memId"].InnerText.ToString(); }                                                                //  회원아이디

                                // GetElementsByTagName on an element searches all its descendants,
                                // not only direct children, so the first orderInfoData found in
                                // document order is used.
                                if (oXmlElement.GetElementsByTagName("orderInfoData").Count > 0)
                                {
                                    foreach (XmlElement oInInfoName in oXmlElement.GetElementsByTagName("orderInfoData"))
                                    {
                                        if (oInInfoName["orderName"] != null) { oRow["orderName"] = oInInfoName["orderName"].InnerText.ToString(); }                                            //  주문자명	
                                        // The orderEmail inside orderInfoData goes to a separate
                                        // orderInfoEmail column, leaving the top-level orderEmail
                                        // set earlier unchanged.
                                        if (oInInfoName["orderEmail"] != null) { oRow["orderInfoEmail"] = oInInfoName["orderEmail"].InnerText.ToString(); }                                     //  주문자 이메일	
                                        if (oInInfoName["orderPhone"] != null) { oRow["orderPhone"] = oInInfoName["orderPhone"].InnerText.ToString(); }                                        //  주문자 일반전화 번호	
                                        if (oInInfoName["orderCellPhone"] != null) { oRow["orderCellPhone"] = oInInfoName["orderCellPhone"].InnerText.ToString(); }                           //  주문자 휴대폰 번호	
                                        if (oInInfoName["receiverName"] != null) { oRow["receiverName"] = oInInfoName["receiverName"].InnerText.ToString(); }                                  //  수령자명	
                                        if (oInInfoName["receiverPhone"] != null) { oRow["receiverPhone"] = oInInfoName["receiverPhone"].InnerText.ToString(); }                              //  수령자 일반전화 번호	
                                        if (oInInfoName["receiverCellPhone"] != null) { oRow["receiverCellPhone"] = oInInfoName["receiverCellPhone"].InnerText.ToString(); }                 //  수령자 휴대폰 번호	
                                        if (oInInfoName["orderMemo"] != null) { oRow["orderMemo"] = oInInfoName["orderMemo"].InnerText.ToString(); }                                        //  주문 메모		

                                        break; //주문자 정보는 1개만 값이 있다, 나머지 부분은 쓸일이 없다, 반복문을 빠져 나간다
                                    }
                                }

                                // Goods dates come from the first orderGoodsData element only. For
                                // an order with several goods lines, the cancel, invoice, delivery
                                // and finish dates of the later lines never reach the row.
                                if (oXmlElement.GetElementsByTagName("orderGoodsData").Count > 0)
                                {
                                    foreach (XmlElement oInInfoName in oXmlElement.GetElementsByTagName("orderGoodsData"))
                                    {
                                        if (oInInfoName["cancelDt"] != null) { oRow["cancelDt"] = oInInfoName["cancelDt"].InnerText.ToString(); }                               //  취소일	
                                        if (oInInfoName["invoiceDt"] != null) { oRow["invoiceDt"] = oInInfoName["invoiceDt"].InnerText.ToString(); }                               //  송장입력일	
                                        if (oInInfoName["deliveryDt"] != null) { oRow["deliveryDt"] = oInInfoName["deliveryDt"].InnerText.ToString(); }                            //  배송일
                                        if (oInInfoName["deliveryCompleteDt"] != null) { oRow["deliveryCompleteDt"] = oInInfoName["deliveryCompleteDt"].InnerText.ToString(); }     //  배송완료일
                                        if (oInInfoName["finishDt"] != null) { oRow["finishDt"] = oInInfoName["finishDt"].InnerText.ToString(); }                                  //  구매완료일  

                                        break; //첫 번째 상품 정보만 사용한다, 반복문을 빠져 나간다
                                    }
                                }

                                // The response does not supply these bookkeeping columns, so each
                                // row starts with them blank.
                                oRow["sale_midx"] = "";                             //매출번호
                                oRow["sale_seq"] = "";                              //(매출번호가 같은 경우)차수
                                oRow["ord_midx"] = "";                              //주문번호
                                oRow["ord_seq"] = "";                               //(주문번호가 같은 경우)차수

                                // Every fetched row starts marked as unprocessed for both sale and
                                // order handling.
                                oRow["sale_trans"] = "미처리";                      //매출 처리상태
                                oRow["order_trans"] = "미처리";                     //주문 처리상태

                                // Set before the addon block so both columns hold "" when the
                                // addon is off, the field is absent, or the JSON cannot be read.
                                oRow["addfield1"] = "";
                                oRow["addfield2"] = "";

                                // Add fields are parsed only when the Allalor addon is enabled in
                                // the config. Otherwise they stay "".
                                if (GVar.ConfigDB.AddonAllalor == true)
                                {
                                    // The addField text is parsed as JSON and the entries keyed
                                    // "1" and "2" are read; sPostData is reused here only as a
                                    // scratch string.
                                    if (oXmlElement["addField"] != null)
                                    {
                                        sPostData = oXmlElement["addField"].InnerText.ToString();

                                        // Empty, "[]" and "null" payloads are skipped before
                                        // parsing, since none of them can hold the keyed entries
                                        // read below.
                                        if (sPostData != "" && sPostData != @"[]" && sPostData != "null")
                                        {
                                            // A parse or lookup failure is swallowed here so that
                                            // one bad addField does not lose the whole order row.
                                            // For example, a JSON array other than "[]" makes
                                            // JObject.Parse throw, and both add fields stay "".
                                            try
                                            {
                                                JObject oJsonData = JObject.Parse(sPostData);

                                                if (oJsonData != null && oJsonData.Count > 0)
                                                {
                                                    // Key "1" feeds addfield1 and key "2" feeds
                                                    // addfield2. For example,
                                                    // {"1":{"data":"A"},"2":{"data":"B"}} gives
                                                    // addfield1 = "A" and addfield2 = "B".
                                                    if (oJsonData.SelectToken("1") != null)
                                                    {
                                                        // If key "1" exists but has no data member, the
                                                        // inner lookup returns null and ToString throws. The
                                                        // inner catch then leaves addfield1 as "" and skips
                                                        // the key "2" check.
                                                        oRow["addfield1"] = oJsonData.SelectToken("1").SelectToken("data").ToString();

                                                        // A second key is only looked for when the object
                                                        // has more than one property; with only "1" present,
                                                        // addfield2 stays "".
                                                        if (oJsonData.Count > 1 && oJsonData.SelectToken("2") != null)
                                                        {
                                                            oRow["addfield2"] = oJsonData.SelectToken("2").SelectToken("data").ToString();
                                                        }
                                                    }
                                                    else if (oJsonData.SelectToken("2") != null)
                                                    {
                                                        // Handles objects that carry key "2" without key
                                                        // "1", e.g. {"2":{"data":"B"}} gives addfield1 = ""
                                                        // and addfield2 = "B".
                                                        oRow["addfield2"] = oJsonData.SelectToken("2").SelectToken("data").ToString();
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }


                                // Filled after the addon block, so it is copied whether or not the
                                // addon is enabled.
                                if (oXmlElement["memGroupNm"] != null) { oRow["memGroupNm"] = oXmlElement["memGroupNm"].InnerText.ToString(); }

                                // The row joins the table only here, after all sections have
                                // written to it.
                                oRtnTbl.Rows.Add(oRow);
                            }//oXml.GetElementsByTagName("order_data")
                        }//if (oXml.GetElementsByTagName("order_data").Count > 0)
                    }
                    else
                    {
                        // The server message is shown only when the caller asked for messages;
                        // otherwise the failure is silent apart from the null return.
                        if (_bMsgYn)
                        {
                            // The text comes from the response's first msg element, and the
                            // caption comes from the Str01055 resource string.
                            MessageBox.Show(oXml.GetElementsByTagName("msg")[0].InnerText.ToString(), J3Main.Properties.Resources.Str01055);
                        }

                        // Explicitly null so a non-success code never returns a partially built
                        // table.
                        oRtnTbl = null;
                    }
                }//if (File.Exists(sXmlPath))

                // Both the timestamp path and the returned path are removed after parsing, whether
                // the code was "000" or not.
                DelLocalXml(sXmlPaht);
                DelLocalXml(sXmlPath);

                return oRtnTbl;
            }
            catch (Exception)
            {
                // Every exception maps to null, the same value used for an empty or rejected
                // result, so callers cannot tell an error from having no orders.
                return null;
            }
        }

    }
}
