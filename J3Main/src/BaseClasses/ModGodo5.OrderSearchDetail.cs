/*
 * Sends an order search to the mall API through GetGodo5MallXml, loads the XML file whose path
 * that call returns, and flattens it into a DataTable with one row per ordered item. The query
 * string carries the key pair plus either just an order number or the full set of date, status,
 * channel and keyword filters. Each order_data element is walked twice: first for its
 * orderGoodsData items, then for its addGoodsData items. Every row repeats the order-level fields,
 * the first orderInfoData, one chosen orderDeliveryData and the first giftData, then adds the
 * item's own detail_ columns. When GVar.ConfigDB.AddonAllalor is on, items and delivery entries
 * are filtered by scmNo according to the partner key, and both local XML paths are deleted before
 * the table or null is returned.
 */
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Xml;
using MjLib;

namespace J3Main.BaseClasses
{
    public static partial class ModGodo5
    {
        /// <summary>
        /// Returns a table of order-item rows, or null in several cases: the call yields no file
        /// path, the file does not exist, the response code is not "000", the response holds no
        /// order_data, or any exception is thrown. _sDateType picks the query shape: empty sends
        /// only the order number, anything else sends every filter argument. _bMsgYn only decides
        /// whether the server's msg text is shown in a message box for a non-success code; it never
        /// changes the return value.
        /// </summary>
        public static DataTable GodoOrderSearchDetail(string _sPartner_key, string _sApi_key, string _sOrderNo = "", string _sDateType = "", string _sStartDate = "", string _sEndDate = "", string _sOrderStatus = "", string _sOrderChannel = "", string _sSearchType = "", string _sSearchKeyword = "", bool _bMsgYn = false)
        {
            // The whole body sits in one try whose catch swallows every exception and returns
            // null. A caller therefore sees a thrown exception exactly like the other null
            // outcomes and cannot tell them apart from the return value alone.
            try
            {
                // Stays null until a success response with at least one order_data element is
                // seen. Every early exit, and every branch that never reaches the table-building
                // code, returns this null.
                DataTable resultTb = null;
                // The file name is the timestamp plus a fixed suffix; xmlFile below joins it to
                // the folder to form the full path.
                string _sXmlfileName = string.Empty; // 로컬 저장 파일명
                string xmlFile = string.Empty; // 로컬 전체 저장 파일명
                // guarl receives the return value of GetGodo5MallXml. The rest of the method
                // treats it as a local file path: it is tested against the empty string, checked
                // with File.Exists, loaded into an XmlDocument and finally passed to DelLocalXml.
                string guarl = string.Empty; // 코드 통신 
                // gspara holds the query string sent with the call. It is built in one of two
                // shapes depending on _sDateType.
                string gspara = string.Empty; // 코드 통신
                
                // Runs before any path under m_XmlFilePath is composed, so the folder exists by
                // the time files in it are referenced or deleted.
                FileDir.CreateDirectoryIfNotExist(m_XmlFilePath);

                // The name carries the current local time down to the second. Two calls within the
                // same second therefore produce the same name.
                _sXmlfileName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_OrderSearch.xml";
                // The full path is m_XmlFilePath, a literal backslash and the name. This path is
                // the one handed to DelLocalXml on both the early-exit path and the normal exit.
                xmlFile = m_XmlFilePath + @"\" + _sXmlfileName;

                // An empty date type selects the short query. Example: partner key P, API key K
                // and order number 123 give "partner_key=P&key=K&orderNo=123". In this shape the
                // start and end dates, status, channel, search type and keyword arguments are
                // ignored even if the caller filled them.
                if (_sDateType == "")
                {
                    gspara = String.Format("partner_key={0}&key={1}&orderNo={2}", _sPartner_key, _sApi_key, _sOrderNo);
                }
                else
                {
                    // Full query: placeholders 0 to 9 map to partner key, API key, date type,
                    // start date, end date, order number, status, channel, search type and
                    // keyword, in that order. Empty optional arguments still appear as empty
                    // parameters; for example, "&orderStatus=&orderChannel=" appears when neither
                    // was given. Values are inserted as passed, so they must already be in the
                    // form the API expects.
                    gspara = String.Format("partner_key={0}&key={1}&dateType={2}&startDate={3}&endDate={4}&orderNo={5}&orderStatus={6}&orderChannel={7}&searchType={8}&searchKeyword={9}", _sPartner_key, _sApi_key, _sDateType, _sStartDate, _sEndDate, _sOrderNo, _sOrderStatus, _sOrderChannel, _sSearchType, _sSearchKeyword);
                }

                // The request goes through GetGodo5MallXml with the literal 1 and the query
                // string. Its result is used only as a file path below; an empty string means
                // there is nothing to read.
                guarl = GetGodo5MallXml(1, gspara);

                // An empty result means there is no file to parse. The timestamped path is deleted
                // and null is returned at once, so the later DelLocalXml(guarl) is never reached
                // on this branch.
                if (guarl == "")
                {
                    DelLocalXml(xmlFile);
                    return resultTb;
                }

                // A non-empty path that does not exist on disk skips all parsing. resultTb stays
                // null, execution falls through to the two deletes, and the method returns null.
                if (File.Exists(guarl))
                {
                    XmlDocument xDoc = new XmlDocument();
                    // Loads the whole response file into memory. Malformed XML throws here and
                    // ends in the catch, which returns null.
                    xDoc.Load(guarl);
                    // The first element named code anywhere in the document decides success. Only
                    // the exact text "000" counts as success; any other code goes to the message
                    // branch further down and yields null.
                    if (xDoc.GetElementsByTagName("code")[0].InnerText.ToString() == "000")
                    {
                        // A success response with no order_data elements leaves resultTb null.
                        // Callers therefore get the same null as for a failure rather than an
                        // empty table.
                        if (xDoc.GetElementsByTagName("order_data").Count > 0)
                        {
                            // Rows are added to a Copy of the table returned by
                            // GetGodo5OrderDetailSerchEmptyTable, so the returned table itself
                            // gets no rows from this method. Every column name written below must
                            // exist in that schema. An unknown name throws, and the catch turns
                            // the whole result into null.
                            resultTb = GetGodo5OrderDetailSerchEmptyTable().Copy();

                            // GetElementsByTagName searches all descendants of the document, so
                            // every order_data element in the response is visited regardless of
                            // where it is nested. Each one is treated as an order whose item lists
                            // are expanded into rows.
                            foreach (XmlElement goodsLists in xDoc.GetElementsByTagName("order_data"))
                            {
                                // Regular items come first: each orderGoodsData under the order
                                // becomes a row tagged 일반상품. The addGoodsData pass below then does
                                // the same for additional items. An order with two regular items
                                // and one additional item yields three rows, with the regular ones
                                // first.
                                if (goodsLists.GetElementsByTagName("orderGoodsData").Count > 0)
                                {
                                    // goodsLists.GetElementsByTagName also matches nested
                                    // descendants. orderGoodsData elements anywhere under this
                                    // order are therefore included, not only direct children.
                                    foreach (XmlElement goodsInfo in goodsLists.GetElementsByTagName("orderGoodsData"))
                                    {
                                        // The item filter applies only when the add-on flag is on
                                        // and the item carries an scmNo child. Items without scmNo
                                        // are always kept, and so are all items under any partner
                                        // key other than the two compared below.
                                        if(GVar.ConfigDB.AddonAllalor == true && goodsInfo["scmNo"] != null)
                                        {
                                            // With the first partner key compared, only items
                                            // whose scmNo text is exactly "2" survive; with the
                                            // second, only "1". Example: flag on, first key, items
                                            // with scmNo 1, 2 and 2 give two rows. continue skips
                                            // the item before any row is created, so no partial
                                            // row is ever added.
                                            if (_sPartner_key == "YOUR_PARTNER_KEY_A")
                                            {
                                                if (goodsInfo["scmNo"].InnerText.ToString() != "2")
                                                {
                                                    continue;
                                                }
                                            }
                                            else if (_sPartner_key == "YOUR_PARTNER_KEY_B")
                                            {
                                                if (goodsInfo["scmNo"].InnerText.ToString() != "1")
                                                {
                                                    continue;
                                                }
                                            }
                                        }

                                        // A fresh row built from the result table's schema. It is
                                        // filled from three levels: order fields from goodsLists,
                                        // item fields from goodsInfo, and the sub-lists under the
                                        // order. It joins the table only at Rows.Add at the end of
                                        // this iteration.
                                        DataRow drRow = resultTb.NewRow();

                                        // Every order-level field is copied only when its element
                                        // exists. The XmlElement indexer returns the first child
                                        // with that name, or null when there is none. An absent
                                        // element leaves the column at the table's default, and
                                        // every row from the same order receives the same order
                                        // values.
                                        if (goodsLists["orderNo"] != null) { drRow["orderNo"] = goodsLists["orderNo"].InnerText.ToString(); } // 주문번호
                                        if (goodsLists["mallSno"] != null) { drRow["mallSno"] = goodsLists["mallSno"].InnerText.ToString(); } // 몰SNO
                                        if (goodsLists["memNo"] != null) { drRow["memNo"] = goodsLists["memNo"].InnerText.ToString(); } // 몰회원SNO
                                        if (goodsLists["apiOrderGoodsNo"] != null) { drRow["apiOrderGoodsNo"] = goodsLists["apiOrderGoodsNo"].InnerText.ToString(); } // API계열 주문 상품 번호
                                        if (goodsLists["orderStatus"] != null) { drRow["orderStatus"] = goodsLists["orderStatus"].InnerText.ToString(); } // 주문상태
                                        // Code columns come in pairs. The raw code is stored as
                                        // is, and GetProdCodeName turns the same code into display
                                        // text for the Nm column, using the element name as the
                                        // lookup group. orderChannelFl and orderTypeFl below
                                        // follow the same pairing.
                                        if (goodsLists["orderStatus"] != null) { drRow["orderStatusNm"] = GetProdCodeName("orderStatus", goodsLists["orderStatus"].InnerText.ToString()); } // 주문상태명
                                        if (goodsLists["orderIp"] != null) { drRow["orderIp"] = goodsLists["orderIp"].InnerText.ToString(); } // 주문IP
                                        if (goodsLists["orderChannelFl"] != null) { drRow["orderChannelFl"] = goodsLists["orderChannelFl"].InnerText.ToString(); } // 주문채널
                                        if (goodsLists["orderChannelFl"] != null) { drRow["orderChannelFlNm"] = GetProdCodeName("orderChannelFl", goodsLists["orderChannelFl"].InnerText.ToString()); }// 주문채널명
                                        if (goodsLists["orderTypeFl"] != null) { drRow["orderTypeFl"] = goodsLists["orderTypeFl"].InnerText.ToString(); } // 주문타입
                                        if (goodsLists["orderTypeFl"] != null) { drRow["orderTypeFlNm"] = GetProdCodeName("orderTypeFl", goodsLists["orderTypeFl"].InnerText.ToString()); }// 주문타입명
                                        if (goodsLists["orderEmail"] != null) { drRow["orderEmail"] = goodsLists["orderEmail"].InnerText.ToString(); } // 이메일
                                        if (goodsLists["orderGoodsNm"] != null) { drRow["orderGoodsNm"] = goodsLists["orderGoodsNm"].InnerText.ToString(); } // 주문상품명
                                        // Counts and amounts go through GMod.ConvertToDouble
                                        // before storage, while identifiers, flags and dates stay
                                        // as text. Everything from orderGoodsCnt down to
                                        // totalEnuriDcPrice is stored in numeric form.
                                        if (goodsLists["orderGoodsCnt"] != null) { drRow["orderGoodsCnt"] = GMod.ConvertToDouble(goodsLists["orderGoodsCnt"].InnerText.ToString()); } // 주문개수
                                        if (goodsLists["settlePrice"] != null) { drRow["settlePrice"] = GMod.ConvertToDouble(goodsLists["settlePrice"].InnerText.ToString()); } // 결제금액
                                        if (goodsLists["taxSupplyPrice"] != null) { drRow["taxSupplyPrice"] = GMod.ConvertToDouble(goodsLists["taxSupplyPrice"].InnerText.ToString()); } // 과세공급액
                                        if (goodsLists["taxVatPrice"] != null) { drRow["taxVatPrice"] = GMod.ConvertToDouble(goodsLists["taxVatPrice"].InnerText.ToString()); } //부가세
                                        if (goodsLists["taxFreePrice"] != null) { drRow["taxFreePrice"] = GMod.ConvertToDouble(goodsLists["taxFreePrice"].InnerText.ToString()); } //면세공급액
                                        if (goodsLists["realTaxSupplyPrice"] != null) { drRow["realTaxSupplyPrice"] = GMod.ConvertToDouble(goodsLists["realTaxSupplyPrice"].InnerText.ToString()); } //실과세 금액
                                        if (goodsLists["realTaxVatPrice"] != null) { drRow["realTaxVatPrice"] = GMod.ConvertToDouble(goodsLists["realTaxVatPrice"].InnerText.ToString()); } //실부가세금액
                                        if (goodsLists["realTaxFreePrice"] != null) { drRow["realTaxFreePrice"] = GMod.ConvertToDouble(goodsLists["realTaxFreePrice"].InnerText.ToString()); }// 실면세금액
                                        if (goodsLists["useMileage"] != null) { drRow["useMileage"] = GMod.ConvertToDouble(goodsLists["useMileage"].InnerText.ToString()); } // 사용한 마일리지
                                        if (goodsLists["useDeposit"] != null) { drRow["useDeposit"] = GMod.ConvertToDouble(goodsLists["useDeposit"].InnerText.ToString()); } // 사용한 예치금
                                        if (goodsLists["totalGoodsPrice"] != null) { drRow["totalGoodsPrice"] = GMod.ConvertToDouble(goodsLists["totalGoodsPrice"].InnerText.ToString()); } // 총 상품 금액
                                        if (goodsLists["totalDeliveryCharge"] != null) { drRow["totalDeliveryCharge"] = GMod.ConvertToDouble(goodsLists["totalDeliveryCharge"].InnerText.ToString()); } // 총 배송 금
                                        if (goodsLists["totalGoodsDcPrice"] != null) { drRow["totalGoodsDcPrice"] = GMod.ConvertToDouble(goodsLists["totalGoodsDcPrice"].InnerText.ToString()); } // 상품 할인금액
                                        if (goodsLists["totalMemberDcPrice"] != null) { drRow["totalMemberDcPrice"] = GMod.ConvertToDouble(goodsLists["totalMemberDcPrice"].InnerText.ToString()); } // 회원할인 금액
                                        if (goodsLists["totalMemberOverlapDcPrice"] != null) { drRow["totalMemberOverlapDcPrice"] = GMod.ConvertToDouble(goodsLists["totalMemberOverlapDcPrice"].InnerText.ToString()); } // 회원중복할인 금액
                                        if (goodsLists["totalCouponGoodsDcPrice"] != null) { drRow["totalCouponGoodsDcPrice"] = GMod.ConvertToDouble(goodsLists["totalCouponGoodsDcPrice"].InnerText.ToString()); } // 쿠폰상품할인금액
                                        if (goodsLists["totalCouponOrderDcPrice"] != null) { drRow["totalCouponOrderDcPrice"] = GMod.ConvertToDouble(goodsLists["totalCouponOrderDcPrice"].InnerText.ToString()); } // 쿠폰주문할인금액
                                        if (goodsLists["totalCouponDeliveryDcPrice"] != null) { drRow["totalCouponDeliveryDcPrice"] = GMod.ConvertToDouble(goodsLists["totalCouponDeliveryDcPrice"].InnerText.ToString()); } // 쿠폰배송할인금액
                                        if (goodsLists["totalMileage"] != null) { drRow["totalMileage"] = GMod.ConvertToDouble(goodsLists["totalMileage"].InnerText.ToString()); } // 총 마일리지
                                        if (goodsLists["totalGoodsMileage"] != null) { drRow["totalGoodsMileage"] = GMod.ConvertToDouble(goodsLists["totalGoodsMileage"].InnerText.ToString()); } // 총 상품 적립금액
                                        if (goodsLists["totalMemberMileage"] != null) { drRow["totalMemberMileage"] = GMod.ConvertToDouble(goodsLists["totalMemberMileage"].InnerText.ToString()); } // 회원할인 적립금액
                                        if (goodsLists["totalCouponGoodsMileage"] != null) { drRow["totalCouponGoodsMileage"] = GMod.ConvertToDouble(goodsLists["totalCouponGoodsMileage"].InnerText.ToString()); } // 쿠폰 상품 적립금액
                                        if (goodsLists["totalCouponOrderMileage"] != null) { drRow["totalCouponOrderMileage"] = GMod.ConvertToDouble(goodsLists["totalCouponOrderMileage"].InnerText.ToString()); } // 쿠폰 주문 적립금액
                                        if (goodsLists["totalEnuriDcPrice"] != null) { drRow["totalEnuriDcPrice"] = GMod.ConvertToDouble(goodsLists["totalEnuriDcPrice"].InnerText.ToString()); } // 에누리 할인금액
                                        // From firstSaleFl through paymentDt the values are stored
                                        // as received text. This includes the bank, account and
                                        // depositor details that accompany transfer payments.
                                        if (goodsLists["firstSaleFl"] != null) { drRow["firstSaleFl"] = goodsLists["firstSaleFl"].InnerText.ToString(); } // 첫구매자
                                        if (goodsLists["settleKind"] != null) { drRow["settleKind"] = goodsLists["settleKind"].InnerText.ToString(); } // 결제수단
                                        if (goodsLists["settleKindNm"] != null) { drRow["settleKindNm"] = goodsLists["settleKindNm"].InnerText.ToString(); } // 결제명
                                        if (goodsLists["bankName"] != null) { drRow["bankName"] = goodsLists["bankName"].InnerText.ToString(); } // 송금은행명
                                        if (goodsLists["accountNumber"] != null) { drRow["accountNumber"] = goodsLists["accountNumber"].InnerText.ToString(); } // 계좌번호
                                        if (goodsLists["depositor"] != null) { drRow["depositor"] = goodsLists["depositor"].InnerText.ToString(); } // 입금자
                                        if (goodsLists["multiShippingFl"] != null) { drRow["multiShippingFl"] = goodsLists["multiShippingFl"].InnerText.ToString(); } // 복수배송지 여부
                                        if (goodsLists["paymentDt"] != null) { drRow["paymentDt"] = goodsLists["paymentDt"].InnerText.ToString(); } // 입금일
                                        // These five dates are read from the item, not the order,
                                        // even though they fill the unprefixed columns. The same
                                        // item values are written again to the detail_ date
                                        // columns further down, so both column sets hold the
                                        // item's own dates.
                                        if (goodsInfo["cancelDt"] != null) { drRow["cancelDt"] = goodsInfo["cancelDt"].InnerText.ToString(); } // 취소/반품/환불 일자
                                        if (goodsInfo["invoiceDt"] != null) { drRow["invoiceDt"] = goodsInfo["invoiceDt"].InnerText.ToString(); } // 상품 송장번호 등록일자
                                        if (goodsInfo["deliveryDt"] != null) { drRow["deliveryDt"] = goodsInfo["deliveryDt"].InnerText.ToString(); } // 배송중 처리일자
                                        if (goodsInfo["deliveryCompleteDt"] != null) { drRow["deliveryCompleteDt"] = goodsInfo["deliveryCompleteDt"].InnerText.ToString(); } // 배송완료 처리일자
                                        if (goodsInfo["finishDt"] != null) { drRow["finishDt"] = goodsInfo["finishDt"].InnerText.ToString(); } // 구매 확정 처리일자
                                        // memId is read at order level, like the other unprefixed
                                        // identifiers, so all rows of one order share it.
                                        if (goodsLists["memId"] != null) { drRow["memId"] = goodsLists["memId"].InnerText.ToString(); } // 주문자 아이디

                                        // Orderer and receiver details come from orderInfoData.
                                        // The loop ends with break, so only the first
                                        // orderInfoData under the order is used, even when the
                                        // order has several.
                                        if (goodsLists.GetElementsByTagName("orderInfoData").Count > 0)
                                        {
                                            foreach (XmlElement orderInfoList in goodsLists.GetElementsByTagName("orderInfoData"))
                                            {
                                                // The orderEmail inside orderInfoData fills
                                                // orderInfoEmail, separate from the order-level
                                                // orderEmail column filled earlier. Both values are
                                                // kept side by side.
                                                if (orderInfoList["orderName"] != null) { drRow["orderName"] = orderInfoList["orderName"].InnerText.ToString(); }  // 주문자명
                                                if (orderInfoList["orderEmail"] != null) { drRow["orderInfoEmail"] = orderInfoList["orderEmail"].InnerText.ToString(); }  // 주문자 이메일
                                                if (orderInfoList["orderPhone"] != null) { drRow["orderPhone"] = orderInfoList["orderPhone"].InnerText.ToString(); }  // 주문자 전화번호
                                                if (orderInfoList["orderCellPhone"] != null) { drRow["orderCellPhone"] = orderInfoList["orderCellPhone"].InnerText.ToString(); }  // 주문자 핸드폰
                                                if (orderInfoList["orderZipcode"] != null) { drRow["orderZipcode"] = orderInfoList["orderZipcode"].InnerText.ToString(); }  // 주문자 우편번호(구)
                                                if (orderInfoList["orderZonecode"] != null) { drRow["orderZonecode"] = orderInfoList["orderZonecode"].InnerText.ToString(); }  // 주문자 우편번호(신)
                                                if (orderInfoList["orderAddress"] != null) { drRow["orderAddress"] = orderInfoList["orderAddress"].InnerText.ToString(); }  // 주문자 주요주소
                                                if (orderInfoList["orderAddressSub"] != null) { drRow["orderAddressSub"] = orderInfoList["orderAddressSub"].InnerText.ToString(); }  // 주문자 상세주소
                                                if (orderInfoList["receiverName"] != null) { drRow["receiverName"] = orderInfoList["receiverName"].InnerText.ToString(); }  // 수취인명
                                                if (orderInfoList["receiverPhone"] != null) { drRow["receiverPhone"] = orderInfoList["receiverPhone"].InnerText.ToString(); }  // 수취인전화번호
                                                if (orderInfoList["receiverCellPhone"] != null) { drRow["receiverCellPhone"] = orderInfoList["receiverCellPhone"].InnerText.ToString(); }  // 수취인핸드폰
                                                if (orderInfoList["receiverZipcode"] != null) { drRow["receiverZipcode"] = orderInfoList["receiverZipcode"].InnerText.ToString(); }  // 수취인 우편번호(구)
                                                if (orderInfoList["receiverZonecode"] != null) { drRow["receiverZonecode"] = orderInfoList["receiverZonecode"].InnerText.ToString(); }  // 수취인 우편번호(신)
                                                if (orderInfoList["receiverAddress"] != null) { drRow["receiverAddress"] = orderInfoList["receiverAddress"].InnerText.ToString(); }  // 수취인 주요주소
                                                

                                                // With the add-on flag on, a foreign receiver gets
                                                // state, city and country appended to the detail
                                                // address. With the flag off, the detail address is
                                                // copied exactly as received.
                                                if (GVar.ConfigDB.AddonAllalor == true)
                                                {
                                                    if (orderInfoList["receiverAddressSub"] != null) { drRow["receiverAddressSub"] = orderInfoList["receiverAddressSub"].InnerText.ToString(); } // 수취인 상세주소

                                                    // 국내 주소가 아닌 경우 country, state, city가 들어옴
                                                    if(orderInfoList["receiverCountry"] != null && orderInfoList["receiverCountry"].InnerText.ToString() != "Korea (South)")
                                                    {
                                                        // This block runs only when receiverCountry exists
                                                        // and is not exactly "Korea (South)". An empty or
                                                        // missing state or city is skipped, but the country
                                                        // is always appended. Example: detail "Apt 5", state
                                                        // "CA", empty city, country "United States" gives
                                                        // "Apt 5, CA, United States".
                                                        if (orderInfoList["receiverState"] != null && orderInfoList["receiverState"].InnerText.ToString() != "") // 수취인 주/도
                                                            drRow["receiverAddressSub"] = drRow["receiverAddressSub"].ToString() + ", " + orderInfoList["receiverState"].InnerText.ToString();

                                                        if (orderInfoList["receiverCity"] != null && orderInfoList["receiverCity"].InnerText.ToString() != "") // 수취인 도시
                                                            drRow["receiverAddressSub"] = drRow["receiverAddressSub"].ToString() + ", " + orderInfoList["receiverCity"].InnerText.ToString();

                                                        // Each step reads the column back with ToString and
                                                        // appends to it, so the order state, city, country
                                                        // is fixed by the order of these statements. Running
                                                        // the block twice on one row would append the parts
                                                        // twice; that cannot happen, because the loop breaks
                                                        // after one orderInfoData.
                                                        drRow["receiverAddressSub"] = drRow["receiverAddressSub"].ToString() + ", " + orderInfoList["receiverCountry"].InnerText.ToString(); // 수취인 국가
                                                    }
                                                }
                                                else
                                                {
                                                    // With the flag off, the detail address is copied
                                                    // without any country handling, even for foreign
                                                    // receivers.
                                                    if (orderInfoList["receiverAddressSub"] != null) { drRow["receiverAddressSub"] = orderInfoList["receiverAddressSub"].InnerText.ToString(); } // 수취인 상세주소
                                                }

                                                // orderMemo is copied last. The break that follows
                                                // makes this first orderInfoData the only source of
                                                // orderer and receiver data.
                                                if (orderInfoList["orderMemo"] != null) { drRow["orderMemo"] = orderInfoList["orderMemo"].InnerText.ToString(); } // 주문 시 남긴 메세지
                                                break;
                                            }
                                        }

                                        // Delivery charges come from one orderDeliveryData entry
                                        // per row. Which entry is used depends on the add-on flag
                                        // and the partner key, and the loop stops at the first
                                        // accepted entry.
                                        if (goodsLists.GetElementsByTagName("orderDeliveryData").Count > 0)
                                        {
                                            foreach (XmlElement orderInfoList in goodsLists.GetElementsByTagName("orderDeliveryData"))
                                            {
                                                // With the flag on, an entry without scmNo is passed
                                                // over without break, so the search moves on to the
                                                // next entry. If no entry qualifies, the delivery
                                                // columns keep their defaults.
                                                if (GVar.ConfigDB.AddonAllalor == true)
                                                {
                                                    if (orderInfoList["scmNo"] != null)
                                                    {
                                                        // First partner key: the first entry with scmNo "2"
                                                        // is taken, matching the item filter above. A row's
                                                        // delivery charge therefore belongs to the same
                                                        // scmNo as the items that survive the filter.
                                                        if (_sPartner_key == "YOUR_PARTNER_KEY_A")
                                                        {
                                                            if (orderInfoList["scmNo"].InnerText.ToString() != "2")
                                                            {
                                                                continue;
                                                            }

                                                            // deliveryFixFl and deliveryCollectFl store only the
                                                            // name from GetProdCodeName, not the raw code,
                                                            // unlike the paired order-level code columns. The
                                                            // three charges are stored as numbers.
                                                            if (orderInfoList["deliveryFixFl"] != null) { drRow["deliveryFixFl"] = GetProdCodeName("deliveryFixFl", orderInfoList["deliveryFixFl"].InnerText.ToString()); } // 배송비조건명
                                                            if (orderInfoList["deliveryCollectFl"] != null) { drRow["deliveryCollectFl"] = GetProdCodeName("deliveryCollectFl", orderInfoList["deliveryCollectFl"].InnerText.ToString()); } // 배송비결제수단명
                                                            if (orderInfoList["deliveryCharge"] != null) { drRow["deliveryCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryCharge"].InnerText.ToString()); } // 배송비
                                                            if (orderInfoList["deliveryPolicyCharge"] != null) { drRow["deliveryPolicyCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryPolicyCharge"].InnerText.ToString()); } // 기본 배송비
                                                            if (orderInfoList["deliveryAreaCharge"] != null) { drRow["deliveryAreaCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryAreaCharge"].InnerText.ToString()); } // 지역별 배송비
                                                            // break right after the match, so a later entry with
                                                            // the same scmNo is ignored.
                                                            break;
                                                        }
                                                        else if (_sPartner_key == "YOUR_PARTNER_KEY_B")
                                                        {
                                                            // Second partner key: the first entry whose scmNo is
                                                            // "1" supplies the delivery columns, mirroring the
                                                            // item filter for this key.
                                                            if (orderInfoList["scmNo"].InnerText.ToString() != "1")
                                                            {
                                                                continue;
                                                            }

                                                            if (orderInfoList["deliveryFixFl"] != null) { drRow["deliveryFixFl"] = GetProdCodeName("deliveryFixFl", orderInfoList["deliveryFixFl"].InnerText.ToString()); } // 배송비조건명
                                                            if (orderInfoList["deliveryCollectFl"] != null) { drRow["deliveryCollectFl"] = GetProdCodeName("deliveryCollectFl", orderInfoList["deliveryCollectFl"].InnerText.ToString()); } // 배송비결제수단명
                                                            if (orderInfoList["deliveryCharge"] != null) { drRow["deliveryCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryCharge"].InnerText.ToString()); } // 배송비
                                                            if (orderInfoList["deliveryPolicyCharge"] != null) { drRow["deliveryPolicyCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryPolicyCharge"].InnerText.ToString()); } // 기본 배송비
                                                            if (orderInfoList["deliveryAreaCharge"] != null) { drRow["deliveryAreaCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryAreaCharge"].InnerText.ToString()); } // 지역별 배송비
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // Under any other partner key no entry is accepted
                                                            // while the flag is on, so the delivery columns stay
                                                            // at their defaults for every row, while the item
                                                            // filter kept all items.
                                                            continue;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Flag off: the very first orderDeliveryData is used
                                                    // whatever its scmNo, and the break right after
                                                    // stops the search.
                                                    if (orderInfoList["deliveryFixFl"] != null) { drRow["deliveryFixFl"] = GetProdCodeName("deliveryFixFl", orderInfoList["deliveryFixFl"].InnerText.ToString()); } // 배송비조건명
                                                    if (orderInfoList["deliveryCollectFl"] != null) { drRow["deliveryCollectFl"] = GetProdCodeName("deliveryCollectFl", orderInfoList["deliveryCollectFl"].InnerText.ToString()); } // 배송비결제수단명
                                                    if (orderInfoList["deliveryCharge"] != null) { drRow["deliveryCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryCharge"].InnerText.ToString()); } // 배송비
                                                    if (orderInfoList["deliveryPolicyCharge"] != null) { drRow["deliveryPolicyCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryPolicyCharge"].InnerText.ToString()); } // 기본 배송비
                                                    if (orderInfoList["deliveryAreaCharge"] != null) { drRow["deliveryAreaCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryAreaCharge"].InnerText.ToString()); } // 지역별 배송비
                                                    break;
                                                }
                                            }
                                        }

                                        // Only the first giftData is copied, because of the break
                                        // at the end. An order with several gifts shows that first
                                        // gift on every one of its rows.
                                        if (goodsLists.GetElementsByTagName("giftData").Count > 0)
                                        {
                                            foreach (XmlElement giftList in goodsLists.GetElementsByTagName("giftData"))
                                            {
                                                if (giftList["presentTitle"] != null) { drRow["presentTitle"] = giftList["presentTitle"].InnerText.ToString(); }// 사은품타이틀
                                                if (giftList["giftNo"] != null) { drRow["giftNo"] = giftList["giftNo"].InnerText.ToString(); }// 주문사은품 일련번호/
                                                if (giftList["giftCd"] != null) { drRow["giftCd"] = giftList["giftCd"].InnerText.ToString(); }// 사은품코드/
                                                if (giftList["giftNm"] != null) { drRow["giftNm"] = giftList["giftNm"].InnerText.ToString(); }// 사은품명/
                                                // giftCnt is the only gift field stored as a number;
                                                // the title, number, code and name stay as text.
                                                if (giftList["giftCnt"] != null) { drRow["giftCnt"] = GMod.ConvertToDouble(giftList["giftCnt"].InnerText.ToString()); }// 사은품수량
                                                break;
                                            }
                                        }

                                        // Marks the row as a regular item; the addGoodsData pass
                                        // writes 추가상품 into the same column. detail_sno holds the
                                        // item's sno, so the pair of type and sno identifies the
                                        // item.
                                        drRow["detail_type"] = "일반상품"; // 일반상품 or 추가상품
                                        if (goodsInfo["sno"] != null) { drRow["detail_sno"] = goodsInfo["sno"].InnerText.ToString(); } // 일반 or 추가의 고유id
                                        // Item-level status is stored twice: the display name in
                                        // detail_orderStatus and the raw code in
                                        // detail_orderStatusCode. It comes from the item and can
                                        // differ from the order-level orderStatus stored earlier.
                                        if (goodsInfo["orderStatus"] != null) { drRow["detail_orderStatus"] = GetProdCodeName("orderStatus", goodsInfo["orderStatus"].InnerText.ToString()); } // 주문상태
                                        if (goodsInfo["orderStatus"] != null) { drRow["detail_orderStatusCode"] = goodsInfo["orderStatus"].InnerText.ToString(); } // 주문상태 코드
                                        if (goodsInfo["invoiceCompanySno"] != null) { drRow["detail_invoiceCompanySno"] = goodsInfo["invoiceCompanySno"].InnerText.ToString(); } // 택배사sno
                                        if (goodsInfo["invoiceCompany"] != null) { drRow["detail_invoiceCompany"] = goodsInfo["invoiceCompany"].InnerText.ToString(); } // 택배사
                                        if (goodsInfo["invoiceNo"] != null) { drRow["detail_invoiceNo"] = goodsInfo["invoiceNo"].InnerText.ToString(); } // 송장번호
                                        // For regular items, the product number comes from
                                        // goodsNo. The additional-item pass reads addGoodsNo into
                                        // the same detail_goodsNo column.
                                        if (goodsInfo["goodsNo"] != null) { drRow["detail_goodsNo"] = goodsInfo["goodsNo"].InnerText.ToString(); } // 상품번호
                                        if (goodsInfo["goodsCd"] != null) { drRow["detail_goodsCd"] = goodsInfo["goodsCd"].InnerText.ToString(); } // 상품코드
                                        // Option sno rules: if optionInfo is present but empty,
                                        // the column is cleared; otherwise optionSno is copied
                                        // when present. If optionInfo is absent altogether, the
                                        // column is left untouched here.
                                        if (goodsInfo["optionInfo"] != null)
                                        {
                                            if (goodsInfo["optionInfo"].InnerText.ToString() == "") { drRow["detail_optionSno"] = string.Empty; } // 옵션 sno
                                            else if (goodsInfo["optionSno"] != null) { drRow["detail_optionSno"] = goodsInfo["optionSno"].InnerText.ToString(); } // 옵션 sno
                                        }

                                        // A stored "0" is also cleared. Examples: optionInfo empty
                                        // gives ""; optionInfo set with optionSno "15" gives "15";
                                        // optionInfo set with optionSno "0" gives "". The check
                                        // runs after the branch above, so it also sees whatever
                                        // value the column already held.
                                        if (drRow["detail_optionSno"].ToString() == "0") { drRow["detail_optionSno"] = string.Empty; }
                                        if (goodsInfo["goodsNm"] != null) { drRow["detail_goodsNm"] = goodsInfo["goodsNm"].InnerText.ToString(); } // 상품명
                                        // The option display name comes from ReturnOptionNm, which
                                        // is given the texts of optionInfo and optionTextInfo. The
                                        // call is made only when optionInfo exists.
                                        if (goodsInfo["optionInfo"] != null) { drRow["detail_optionNm"] = ReturnOptionNm(goodsInfo["optionInfo"].InnerText.ToString(), goodsInfo["optionTextInfo"].InnerText.ToString()); } // 옵션명
                                        // The ordered quantity always goes to detail_goodsCnt as a
                                        // number. detail_goodsCnt_edit is seeded with the same
                                        // value only when GVar.Db.DbUser is one of the three
                                        // listed names; for every other user it stays at the table
                                        // default.
                                        if (goodsInfo["goodsCnt"] != null)
                                        {
                                            drRow["detail_goodsCnt"] = GMod.ConvertToDouble(goodsInfo["goodsCnt"].InnerText.ToString()); // 주문 수량
                                            if (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_a5" || GVar.Db.DbUser == "customer_b")
                                            {
                                                drRow["detail_goodsCnt_edit"] = GMod.ConvertToDouble(goodsInfo["goodsCnt"].InnerText.ToString());
                                            }
                                        }

                                        // Item prices, discounts, mileage and enuri are converted
                                        // to numbers, like the order-level totals.
                                        if (goodsInfo["goodsPrice"] != null) { drRow["detail_goodsPrice"] = GMod.ConvertToDouble(goodsInfo["goodsPrice"].InnerText.ToString()); } // 상품가
                                        if (goodsInfo["optionPrice"] != null) { drRow["detail_optionPrice"] = GMod.ConvertToDouble(goodsInfo["optionPrice"].InnerText.ToString()); } // 옵션가
                                        if (goodsInfo["optionTextPrice"] != null) { drRow["detail_optionTextPrice"] = GMod.ConvertToDouble(goodsInfo["optionTextPrice"].InnerText.ToString()); } // 텍스트옵션가
                                        if (goodsInfo["goodsDcPrice"] != null) { drRow["detail_goodsDcPrice"] = GMod.ConvertToDouble(goodsInfo["goodsDcPrice"].InnerText.ToString()); } // 상품 할인금액
                                        if (goodsInfo["memberDcPrice"] != null) { drRow["detail_memberDcPrice"] = GMod.ConvertToDouble(goodsInfo["memberDcPrice"].InnerText.ToString()); } // 회원할인 금액
                                        if (goodsInfo["memberOverlapDcPrice"] != null) { drRow["detail_memberOverlapDcPrice"] = GMod.ConvertToDouble(goodsInfo["memberOverlapDcPrice"].InnerText.ToString()); } // 회원중복할인 금액
                                        if (goodsInfo["couponGoodsDcPrice"] != null) { drRow["detail_couponGoodsDcPrice"] = GMod.ConvertToDouble(goodsInfo["couponGoodsDcPrice"].InnerText.ToString()); } // 쿠폰상품할인금액
                                        if (goodsInfo["goodsMileage"] != null) { drRow["detail_goodsMileage"] = GMod.ConvertToDouble(goodsInfo["goodsMileage"].InnerText.ToString()); } // 상품할인 적립금액
                                        if (goodsInfo["memberMileage"] != null) { drRow["detail_memberMileage"] = GMod.ConvertToDouble(goodsInfo["memberMileage"].InnerText.ToString()); } // 회원할인 적립금액
                                        if (goodsInfo["couponGoodsMileage"] != null) { drRow["detail_couponGoodsMileage"] = GMod.ConvertToDouble(goodsInfo["couponGoodsMileage"].InnerText.ToString()); } // 쿠폰상품할인 적립금액
                                        if (goodsInfo["enuri"] != null) { drRow["detail_enuri"] = GMod.ConvertToDouble(goodsInfo["enuri"].InnerText.ToString()); } // 에누리금액
                                        // The item's dates are stored as text in the detail_
                                        // columns, duplicating the unprefixed date columns written
                                        // from the same elements above.
                                        if (goodsInfo["paymentDt"] != null) { drRow["detail_paymentDt"] = goodsInfo["paymentDt"].InnerText.ToString(); } // 입금일
                                        if (goodsInfo["cancelDt"] != null) { drRow["detail_cancelDt"] = goodsInfo["cancelDt"].InnerText.ToString(); } // 취소/반품/환불 일자
                                        if (goodsInfo["invoiceDt"] != null) { drRow["detail_invoiceDt"] = goodsInfo["invoiceDt"].InnerText.ToString(); } // 상품 송장번호 등록일자
                                        if (goodsInfo["deliveryDt"] != null) { drRow["detail_deliveryDt"] = goodsInfo["deliveryDt"].InnerText.ToString(); } // 배송중 처리일자
                                        if (goodsInfo["deliveryCompleteDt"] != null) { drRow["detail_deliveryCompleteDt"] = goodsInfo["deliveryCompleteDt"].InnerText.ToString(); } // 배송완료 처리일자
                                        if (goodsInfo["finishDt"] != null) { drRow["detail_finishDt"] = goodsInfo["finishDt"].InnerText.ToString(); } // 구매 확정 처리일자
                                        // The division fields are stored as raw text rather than
                                        // converted with GMod.ConvertToDouble. Their columns
                                        // receive the string exactly as sent.
                                        if (goodsInfo["divisionUseMileage"] != null) { drRow["detail_divisionUseMileage"] = goodsInfo["divisionUseMileage"].InnerText.ToString(); } // 과세  상품에 안분 사용 마일리지
                                        if (goodsInfo["divisionGoodsDeliveryUseDeposit"] != null) { drRow["detail_divisionGoodsDeliveryUseDeposit"] = goodsInfo["divisionGoodsDeliveryUseDeposit"].InnerText.ToString(); } // 과세  상품, 배송비에 안분된 예치금 합
                                        if (goodsInfo["divisionGoodsDeliveryUseMileage"] != null) { drRow["detail_divisionGoodsDeliveryUseMileage"] = goodsInfo["divisionGoodsDeliveryUseMileage"].InnerText.ToString(); } // 과세  상품, 배송비에 안분된 마일리지 합
                                        if (goodsInfo["divisionCouponOrderDcPrice"] != null) { drRow["detail_divisionCouponOrderDcPrice"] = goodsInfo["divisionCouponOrderDcPrice"].InnerText.ToString(); } // 과세  상품에 안분된 쿠폰 주문할인
                                        if (goodsInfo["divisionUseDeposit"] != null) { drRow["detail_divisionUseDeposit"] = goodsInfo["divisionUseDeposit"].InnerText.ToString(); } // 과세  상품에 안분된 사용한 예치금
                                        if (goodsInfo["divisionCouponOrderMileage"] != null) { drRow["detail_divisionCouponOrderMileage"] = goodsInfo["divisionCouponOrderMileage"].InnerText.ToString(); } // 과세  상품에 안분된 쿠폰 할인금액

                                        // Every row gets the same fixed values here: empty remark
                                        // columns, tax type 0, invoice count "1" and zero for both
                                        // quantities. Nothing in the XML is read for these
                                        // columns.
                                        drRow["detail_pcode"] = string.Empty; // 비고1 (패키지 고유번호) 혹은 비용 코드 T 'bl_fee_code
                                        drRow["detail_pname"] = string.Empty; // 비고2 (패키지 그룹명) 혹은 비용 명 T 'bl_fee_name
                                        drRow["detail_pnorm"] = string.Empty; // 비고3 (패키지 그룹명) 혹은 항공사 T 'bl_fee_cost_comp
                                        drRow["detail_tax_type"] = 0; // 과세여부 0/1 (0 : 과세건, 1 : 면세건)
                                        drRow["invoicenum"] = "1"; // 운송장번호 부여건수
                                        drRow["packqty"] = 0; // 수량
                                        drRow["bowlpackqty"] = 0; // 그릇 수량

                                        // The row joins the table only here, after all sections
                                        // are filled. A continue earlier in this iteration means
                                        // no row at all for that item.
                                        resultTb.Rows.Add(drRow);
                                    }
                                }

                                // Second pass over the same order, for addGoodsData items. They
                                // are handled like regular items, with two differences:
                                // detail_type becomes 추가상품 and detail_goodsNo comes from
                                // addGoodsNo. Order, receiver, delivery and gift data are attached
                                // the same way.
                                if (goodsLists.GetElementsByTagName("addGoodsData").Count > 0)
                                {
                                    foreach (XmlElement goodsInfo in goodsLists.GetElementsByTagName("addGoodsData"))
                                    {
                                        // The same scmNo filter as for regular items is applied to
                                        // each additional item: with the flag on, the first key
                                        // keeps scmNo "2" and the second keeps "1".
                                        if (GVar.ConfigDB.AddonAllalor == true && goodsInfo["scmNo"] != null)
                                        {
                                            if (_sPartner_key == "YOUR_PARTNER_KEY_A")
                                            {
                                                if (goodsInfo["scmNo"].InnerText.ToString() != "2")
                                                {
                                                    continue;
                                                }
                                            }
                                            else if (_sPartner_key == "YOUR_PARTNER_KEY_B")
                                            {
                                                if (goodsInfo["scmNo"].InnerText.ToString() != "1")
                                                {
                                                    continue;
                                                }
                                            }
                                        }

                                        // A new row for the additional item. The order fields are
                                        // repeated from the same goodsLists, so an order with both
                                        // kinds of items carries its totals on every row; summing
                                        // those columns across rows counts them once per item.
                                        DataRow drRow = resultTb.NewRow();

                                        if (goodsLists["orderNo"] != null) { drRow["orderNo"] = goodsLists["orderNo"].InnerText.ToString(); } // 주문번호
                                        if (goodsLists["mallSno"] != null) { drRow["mallSno"] = goodsLists["mallSno"].InnerText.ToString(); } // 몰SNO
                                        if (goodsLists["memNo"] != null) { drRow["memNo"] = goodsLists["memNo"].InnerText.ToString(); } // 몰회원SNO
                                        if (goodsLists["apiOrderGoodsNo"] != null) { drRow["apiOrderGoodsNo"] = goodsLists["apiOrderGoodsNo"].InnerText.ToString(); } // API계열 주문 상품 번호
                                        if (goodsLists["orderStatus"] != null) { drRow["orderStatus"] = goodsLists["orderStatus"].InnerText.ToString(); } // 주문상태
                                        if (goodsLists["orderStatus"] != null) { drRow["orderStatusNm"] = GetProdCodeName("orderStatus", goodsLists["orderStatus"].InnerText.ToString()); } // 주문상태명
                                        if (goodsLists["orderIp"] != null) { drRow["orderIp"] = goodsLists["orderIp"].InnerText.ToString(); } // 주문IP
                                        if (goodsLists["orderChannelFl"] != null) { drRow["orderChannelFl"] = goodsLists["orderChannelFl"].InnerText.ToString(); } // 주문채널
                                        if (goodsLists["orderChannelFl"] != null) { drRow["orderChannelFlNm"] = GetProdCodeName("orderChannelFl", goodsLists["orderChannelFl"].InnerText.ToString()); }// 주문채널명
                                        if (goodsLists["orderTypeFl"] != null) { drRow["orderTypeFl"] = goodsLists["orderTypeFl"].InnerText.ToString(); } // 주문타입
                                        if (goodsLists["orderTypeFl"] != null) { drRow["orderTypeFlNm"] = GetProdCodeName("orderTypeFl", goodsLists["orderTypeFl"].InnerText.ToString()); }// 주문타입명
                                        if (goodsLists["orderEmail"] != null) { drRow["orderEmail"] = goodsLists["orderEmail"].InnerText.ToString(); } // 이메일
                                        if (goodsLists["orderGoodsNm"] != null) { drRow["orderGoodsNm"] = goodsLists["orderGoodsNm"].InnerText.ToString(); } // 주문상품명
                                        if (goodsLists["orderGoodsCnt"] != null) { drRow["orderGoodsCnt"] = GMod.ConvertToDouble(goodsLists["orderGoodsCnt"].InnerText.ToString()); } // 주문개수
                                        if (goodsLists["settlePrice"] != null) { drRow["settlePrice"] = GMod.ConvertToDouble(goodsLists["settlePrice"].InnerText.ToString()); } // 결제금액
                                        if (goodsLists["taxSupplyPrice"] != null) { drRow["taxSupplyPrice"] = GMod.ConvertToDouble(goodsLists["taxSupplyPrice"].InnerText.ToString()); } // 과세공급액
                                        if (goodsLists["taxVatPrice"] != null) { drRow["taxVatPrice"] = GMod.ConvertToDouble(goodsLists["taxVatPrice"].InnerText.ToString()); } //부가세
                                        if (goodsLists["taxFreePrice"] != null) { drRow["taxFreePrice"] = GMod.ConvertToDouble(goodsLists["taxFreePrice"].InnerText.ToString()); } //면세공급액
                                        if (goodsLists["realTaxSupplyPrice"] != null) { drRow["realTaxSupplyPrice"] = GMod.ConvertToDouble(goodsLists["realTaxSupplyPrice"].InnerText.ToString()); } //실과세 금액
                                        if (goodsLists["realTaxVatPrice"] != null) { drRow["realTaxVatPrice"] = GMod.ConvertToDouble(goodsLists["realTaxVatPrice"].InnerText.ToString()); } //실부가세금액
                                        if (goodsLists["realTaxFreePrice"] != null) { drRow["realTaxFreePrice"] = GMod.ConvertToDouble(goodsLists["realTaxFreePrice"].InnerText.ToString()); }// 실면세금액
                                        if (goodsLists["useMileage"] != null) { drRow["useMileage"] = GMod.ConvertToDouble(goodsLists["useMileage"].InnerText.ToString()); } // 사용한 마일리지
                                        if (goodsLists["useDeposit"] != null) { drRow["useDeposit"] = GMod.ConvertToDouble(goodsLists["useDeposit"].InnerText.ToString()); } // 사용한 예치금
                                        if (goodsLists["totalGoodsPrice"] != null) { drRow["totalGoodsPrice"] = GMod.ConvertToDouble(goodsLists["totalGoodsPrice"].InnerText.ToString()); } // 총 상품 금액
                                        if (goodsLists["totalDeliveryCharge"] != null) { drRow["totalDeliveryCharge"] = GMod.ConvertToDouble(goodsLists["totalDeliveryCharge"].InnerText.ToString()); } // 총 배송 금
                                        if (goodsLists["totalGoodsDcPrice"] != null) { drRow["totalGoodsDcPrice"] = GMod.ConvertToDouble(goodsLists["totalGoodsDcPrice"].InnerText.ToString()); } // 상품 할인금액
                                        if (goodsLists["totalMemberDcPrice"] != null) { drRow["totalMemberDcPrice"] = GMod.ConvertToDouble(goodsLists["totalMemberDcPrice"].InnerText.ToString()); } // 회원할인 금액
                                        if (goodsLists["totalMemberOverlapDcPrice"] != null) { drRow["totalMemberOverlapDcPrice"] = GMod.ConvertToDouble(goodsLists["totalMemberOverlapDcPrice"].InnerText.ToString()); } // 회원중복할인 금액
                                        if (goodsLists["totalCouponGoodsDcPrice"] != null) { drRow["totalCouponGoodsDcPrice"] = GMod.ConvertToDouble(goodsLists["totalCouponGoodsDcPrice"].InnerText.ToString()); } // 쿠폰상품할인금액
                                        if (goodsLists["totalCouponOrderDcPrice"] != null) { drRow["totalCouponOrderDcPrice"] = GMod.ConvertToDouble(goodsLists["totalCouponOrderDcPrice"].InnerText.ToString()); } // 쿠폰주문할인금액
                                        if (goodsLists["totalCouponDeliveryDcPrice"] != null) { drRow["totalCouponDeliveryDcPrice"] = GMod.ConvertToDouble(goodsLists["totalCouponDeliveryDcPrice"].InnerText.ToString()); } // 쿠폰배송할인금액
                                        if (goodsLists["totalMileage"] != null) { drRow["totalMileage"] = GMod.ConvertToDouble(goodsLists["totalMileage"].InnerText.ToString()); } // 총 마일리지
                                        if (goodsLists["totalGoodsMileage"] != null) { drRow["totalGoodsMileage"] = GMod.ConvertToDouble(goodsLists["totalGoodsMileage"].InnerText.ToString()); } // 총 상품 적립금액
                                        if (goodsLists["totalMemberMileage"] != null) { drRow["totalMemberMileage"] = GMod.ConvertToDouble(goodsLists["totalMemberMileage"].InnerText.ToString()); } // 회원할인 적립금액
                                        if (goodsLists["totalCouponGoodsMileage"] != null) { drRow["totalCouponGoodsMileage"] = GMod.ConvertToDouble(goodsLists["totalCouponGoodsMileage"].InnerText.ToString()); } // 쿠폰 상품 적립금액
                                        if (goodsLists["totalCouponOrderMileage"] != null) { drRow["totalCouponOrderMileage"] = GMod.ConvertToDouble(goodsLists["totalCouponOrderMileage"].InnerText.ToString()); } // 쿠폰 주문 적립금액
                                        if (goodsLists["totalEnuriDcPrice"] != null) { drRow["totalEnuriDcPrice"] = GMod.ConvertToDouble(goodsLists["totalEnuriDcPrice"].InnerText.ToString()); } // 에누리 할인금액
                                        if (goodsLists["firstSaleFl"] != null) { drRow["firstSaleFl"] = goodsLists["firstSaleFl"].InnerText.ToString(); } // 첫구매자
                                        if (goodsLists["settleKind"] != null) { drRow["settleKind"] = goodsLists["settleKind"].InnerText.ToString(); } // 결제수단
                                        if (goodsLists["settleKindNm"] != null) { drRow["settleKindNm"] = goodsLists["settleKindNm"].InnerText.ToString(); } // 결제명
                                        if (goodsLists["bankName"] != null) { drRow["bankName"] = goodsLists["bankName"].InnerText.ToString(); } // 송금은행명
                                        if (goodsLists["accountNumber"] != null) { drRow["accountNumber"] = goodsLists["accountNumber"].InnerText.ToString(); } // 계좌번호
                                        if (goodsLists["depositor"] != null) { drRow["depositor"] = goodsLists["depositor"].InnerText.ToString(); } // 입금자
                                        if (goodsLists["multiShippingFl"] != null) { drRow["multiShippingFl"] = goodsLists["multiShippingFl"].InnerText.ToString(); } // 복수배송지 여부
                                        if (goodsLists["paymentDt"] != null) { drRow["paymentDt"] = goodsLists["paymentDt"].InnerText.ToString(); } // 입금일
                                        // As in the regular pass, these dates come from the
                                        // additional item and fill the unprefixed date columns.
                                        if (goodsInfo["cancelDt"] != null) { drRow["cancelDt"] = goodsInfo["cancelDt"].InnerText.ToString(); } // 취소/반품/환불 일자
                                        if (goodsInfo["invoiceDt"] != null) { drRow["invoiceDt"] = goodsInfo["invoiceDt"].InnerText.ToString(); } // 상품 송장번호 등록일자
                                        if (goodsInfo["deliveryDt"] != null) { drRow["deliveryDt"] = goodsInfo["deliveryDt"].InnerText.ToString(); } // 배송중 처리일자
                                        if (goodsInfo["deliveryCompleteDt"] != null) { drRow["deliveryCompleteDt"] = goodsInfo["deliveryCompleteDt"].InnerText.ToString(); } // 배송완료 처리일자
                                        if (goodsInfo["finishDt"] != null) { drRow["finishDt"] = goodsInfo["finishDt"].InnerText.ToString(); } // 구매 확정 처리일자
                                        if (goodsLists["memId"] != null) { drRow["memId"] = goodsLists["memId"].InnerText.ToString(); } // 주문자 아이디

                                        // The same first-only orderInfoData copy as in the
                                        // regular-item pass, so both kinds of rows for one order
                                        // show identical orderer and receiver data.
                                        if (goodsLists.GetElementsByTagName("orderInfoData").Count > 0)
                                        {
                                            foreach (XmlElement orderInfoList in goodsLists.GetElementsByTagName("orderInfoData"))
                                            {
                                                if (orderInfoList["orderName"] != null) { drRow["orderName"] = orderInfoList["orderName"].InnerText.ToString(); }  // 주문자명
                                                if (orderInfoList["orderEmail"] != null) { drRow["orderInfoEmail"] = orderInfoList["orderEmail"].InnerText.ToString(); }  // 주문자 이메일
                                                if (orderInfoList["orderPhone"] != null) { drRow["orderPhone"] = orderInfoList["orderPhone"].InnerText.ToString(); }  // 주문자 전화번호
                                                if (orderInfoList["orderCellPhone"] != null) { drRow["orderCellPhone"] = orderInfoList["orderCellPhone"].InnerText.ToString(); }  // 주문자 핸드폰
                                                if (orderInfoList["orderZipcode"] != null) { drRow["orderZipcode"] = orderInfoList["orderZipcode"].InnerText.ToString(); }  // 주문자 우편번호(구)
                                                if (orderInfoList["orderZonecode"] != null) { drRow["orderZonecode"] = orderInfoList["orderZonecode"].InnerText.ToString(); }  // 주문자 우편번호(신)
                                                if (orderInfoList["orderAddress"] != null) { drRow["orderAddress"] = orderInfoList["orderAddress"].InnerText.ToString(); }  // 주문자 주요주소
                                                if (orderInfoList["orderAddressSub"] != null) { drRow["orderAddressSub"] = orderInfoList["orderAddressSub"].InnerText.ToString(); }  // 주문자 상세주소
                                                if (orderInfoList["receiverName"] != null) { drRow["receiverName"] = orderInfoList["receiverName"].InnerText.ToString(); }  // 수취인명
                                                if (orderInfoList["receiverPhone"] != null) { drRow["receiverPhone"] = orderInfoList["receiverPhone"].InnerText.ToString(); }  // 수취인전화번호
                                                if (orderInfoList["receiverCellPhone"] != null) { drRow["receiverCellPhone"] = orderInfoList["receiverCellPhone"].InnerText.ToString(); }  // 수취인핸드폰
                                                if (orderInfoList["receiverZipcode"] != null) { drRow["receiverZipcode"] = orderInfoList["receiverZipcode"].InnerText.ToString(); }  // 수취인 우편번호(구)
                                                if (orderInfoList["receiverZonecode"] != null) { drRow["receiverZonecode"] = orderInfoList["receiverZonecode"].InnerText.ToString(); }  // 수취인 우편번호(신)
                                                if (orderInfoList["receiverAddress"] != null) { drRow["receiverAddress"] = orderInfoList["receiverAddress"].InnerText.ToString(); }  // 수취인 주요주소

                                                // The same foreign-address suffix rule: with the
                                                // flag on, state, city and country are appended
                                                // unless the country is "Korea (South)".
                                                if (GVar.ConfigDB.AddonAllalor == true)
                                                {
                                                    if (orderInfoList["receiverAddressSub"] != null) { drRow["receiverAddressSub"] = orderInfoList["receiverAddressSub"].InnerText.ToString(); } // 수취인 상세주소
                                                    // 국내 주소가 아닌 경우 country, state, city가 들어옴
                                                    if (orderInfoList["receiverCountry"] != null && orderInfoList["receiverCountry"].InnerText.ToString() != "Korea (South)")
                                                    {
                                                        // Example as above: detail "Unit 2", empty state,
                                                        // city "Lyon", country "France" gives "Unit 2, Lyon,
                                                        // France".
                                                        if (orderInfoList["receiverState"] != null && orderInfoList["receiverState"].InnerText.ToString() != "") // 수취인 주/도
                                                            drRow["receiverAddressSub"] = drRow["receiverAddressSub"].ToString() + ", " + orderInfoList["receiverState"].InnerText.ToString();

                                                        if (orderInfoList["receiverCity"] != null && orderInfoList["receiverCity"].InnerText.ToString() != "") // 수취인 도시
                                                            drRow["receiverAddressSub"] = drRow["receiverAddressSub"].ToString() + ", " + orderInfoList["receiverCity"].InnerText.ToString();

                                                        drRow["receiverAddressSub"] = drRow["receiverAddressSub"].ToString() + ", " + orderInfoList["receiverCountry"].InnerText.ToString(); // 수취인 국가
                                                    }
                                                }
                                                else
                                                {
                                                    if (orderInfoList["receiverAddressSub"] != null) { drRow["receiverAddressSub"] = orderInfoList["receiverAddressSub"].InnerText.ToString(); } // 수취인 상세주소
                                                }
                                                if (orderInfoList["orderMemo"] != null) { drRow["orderMemo"] = orderInfoList["orderMemo"].InnerText.ToString(); } // 주문 시 남긴 메세지
                                                break;
                                            }
                                        }

                                        // The delivery entry is chosen by the same rules as for
                                        // regular items, so with the flag on an additional item's
                                        // row gets the charges of the entry whose scmNo matches
                                        // its partner key.
                                        if (goodsLists.GetElementsByTagName("orderDeliveryData").Count > 0)
                                        {
                                            foreach (XmlElement orderInfoList in goodsLists.GetElementsByTagName("orderDeliveryData"))
                                            {
                                                if (GVar.ConfigDB.AddonAllalor == true)
                                                {
                                                    if (orderInfoList["scmNo"] != null)
                                                    {
                                                        if (_sPartner_key == "YOUR_PARTNER_KEY_A")
                                                        {
                                                            if (orderInfoList["scmNo"].InnerText.ToString() != "2")
                                                            {
                                                                continue;
                                                            }

                                                            if (orderInfoList["deliveryFixFl"] != null) { drRow["deliveryFixFl"] = GetProdCodeName("deliveryFixFl", orderInfoList["deliveryFixFl"].InnerText.ToString()); } // 배송비조건명
                                                            if (orderInfoList["deliveryCollectFl"] != null) { drRow["deliveryCollectFl"] = GetProdCodeName("deliveryCollectFl", orderInfoList["deliveryCollectFl"].InnerText.ToString()); } // 배송비결제수단명
                                                            if (orderInfoList["deliveryCharge"] != null) { drRow["deliveryCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryCharge"].InnerText.ToString()); } // 배송비
                                                            if (orderInfoList["deliveryPolicyCharge"] != null) { drRow["deliveryPolicyCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryPolicyCharge"].InnerText.ToString()); } // 기본 배송비
                                                            if (orderInfoList["deliveryAreaCharge"] != null) { drRow["deliveryAreaCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryAreaCharge"].InnerText.ToString()); } // 지역별 배송비
                                                            break;
                                                        }
                                                        else if (_sPartner_key == "YOUR_PARTNER_KEY_B")
                                                        {
                                                            if (orderInfoList["scmNo"].InnerText.ToString() != "1")
                                                            {
                                                                continue;
                                                            }

                                                            if (orderInfoList["deliveryFixFl"] != null) { drRow["deliveryFixFl"] = GetProdCodeName("deliveryFixFl", orderInfoList["deliveryFixFl"].InnerText.ToString()); } // 배송비조건명
                                                            if (orderInfoList["deliveryCollectFl"] != null) { drRow["deliveryCollectFl"] = GetProdCodeName("deliveryCollectFl", orderInfoList["deliveryCollectFl"].InnerText.ToString()); } // 배송비결제수단명
                                                            if (orderInfoList["deliveryCharge"] != null) { drRow["deliveryCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryCharge"].InnerText.ToString()); } // 배송비
                                                            if (orderInfoList["deliveryPolicyCharge"] != null) { drRow["deliveryPolicyCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryPolicyCharge"].InnerText.ToString()); } // 기본 배송비
                                                            if (orderInfoList["deliveryAreaCharge"] != null) { drRow["deliveryAreaCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryAreaCharge"].InnerText.ToString()); } // 지역별 배송비
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // Here too, an unlisted partner key with the flag on
                                                            // leaves every delivery column at its default.
                                                            continue;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (orderInfoList["deliveryFixFl"] != null) { drRow["deliveryFixFl"] = GetProdCodeName("deliveryFixFl", orderInfoList["deliveryFixFl"].InnerText.ToString()); } // 배송비조건명
                                                    if (orderInfoList["deliveryCollectFl"] != null) { drRow["deliveryCollectFl"] = GetProdCodeName("deliveryCollectFl", orderInfoList["deliveryCollectFl"].InnerText.ToString()); } // 배송비결제수단명
                                                    if (orderInfoList["deliveryCharge"] != null) { drRow["deliveryCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryCharge"].InnerText.ToString()); } // 배송비
                                                    if (orderInfoList["deliveryPolicyCharge"] != null) { drRow["deliveryPolicyCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryPolicyCharge"].InnerText.ToString()); } // 기본 배송비
                                                    if (orderInfoList["deliveryAreaCharge"] != null) { drRow["deliveryAreaCharge"] = GMod.ConvertToDouble(orderInfoList["deliveryAreaCharge"].InnerText.ToString()); } // 지역별 배송비
                                                    break;
                                                }
                                            }
                                        }

                                        // Only the first giftData is copied, the same as for
                                        // regular items.
                                        if (goodsLists.GetElementsByTagName("giftData").Count > 0)
                                        {
                                            foreach (XmlElement giftList in goodsLists.GetElementsByTagName("giftData"))
                                            {
                                                if (giftList["presentTitle"] != null) { drRow["presentTitle"] = giftList["presentTitle"].InnerText.ToString(); }// 사은품타이틀
                                                if (giftList["giftNo"] != null) { drRow["giftNo"] = giftList["giftNo"].InnerText.ToString(); }// 주문사은품 일련번호/
                                                if (giftList["giftCd"] != null) { drRow["giftCd"] = giftList["giftCd"].InnerText.ToString(); }// 사은품코드/
                                                if (giftList["giftNm"] != null) { drRow["giftNm"] = giftList["giftNm"].InnerText.ToString(); }// 사은품명/
                                                if (giftList["giftCnt"] != null) { drRow["giftCnt"] = GMod.ConvertToDouble(giftList["giftCnt"].InnerText.ToString()); }// 사은품수량
                                                break;
                                            }
                                        }

                                        // Tag for additional items; callers tell them apart from
                                        // regular rows through this column.
                                        drRow["detail_type"] = "추가상품"; // 일반상품 or 추가상품
                                        if (goodsInfo["sno"] != null) { drRow["detail_sno"] = goodsInfo["sno"].InnerText.ToString(); } // 일반 or 추가의 고유id
                                        if (goodsInfo["orderStatus"] != null) { drRow["detail_orderStatus"] = GetProdCodeName("orderStatus", goodsInfo["orderStatus"].InnerText.ToString()); } // 주문상태
                                        if (goodsInfo["orderStatus"] != null) { drRow["detail_orderStatusCode"] = goodsInfo["orderStatus"].InnerText.ToString(); } // 주문상태 코드
                                        if (goodsInfo["invoiceCompanySno"] != null) { drRow["detail_invoiceCompanySno"] = goodsInfo["invoiceCompanySno"].InnerText.ToString(); } // 택배사sno
                                        if (goodsInfo["invoiceCompany"] != null) { drRow["detail_invoiceCompany"] = goodsInfo["invoiceCompany"].InnerText.ToString(); } // 택배사
                                        if (goodsInfo["invoiceNo"] != null) { drRow["detail_invoiceNo"] = goodsInfo["invoiceNo"].InnerText.ToString(); } // 송장번호
                                        // addGoodsNo fills detail_goodsNo, the column that regular
                                        // items fill from goodsNo, so detail_type is needed to
                                        // read the number correctly.
                                        if (goodsInfo["addGoodsNo"] != null) { drRow["detail_goodsNo"] = goodsInfo["addGoodsNo"].InnerText.ToString(); } // 상품번호
                                        if (goodsInfo["goodsCd"] != null) { drRow["detail_goodsCd"] = goodsInfo["goodsCd"].InnerText.ToString(); } // 상품코드
                                        if (goodsInfo["optionInfo"] != null)
                                        {
                                            if (goodsInfo["optionInfo"].InnerText.ToString() == "") { drRow["detail_optionSno"] = string.Empty; } // 옵션 sno
                                            else if (goodsInfo["optionSno"] != null) { drRow["detail_optionSno"] = goodsInfo["optionSno"].InnerText.ToString(); } // 옵션 sno
                                        }

                                        // The same "0" clearing for the option sno as for regular
                                        // items.
                                        if (drRow["detail_optionSno"].ToString() == "0") { drRow["detail_optionSno"] = string.Empty; }
                                        if (goodsInfo["goodsNm"] != null) { drRow["detail_goodsNm"] = goodsInfo["goodsNm"].InnerText.ToString(); } // 추가상품명
                                        if (goodsInfo["optionInfo"] != null) { drRow["detail_optionNm"] = ReturnOptionNm(goodsInfo["optionInfo"].InnerText.ToString(), goodsInfo["optionTextInfo"].InnerText.ToString()); } // 옵션명
                                        if (goodsInfo["goodsCnt"] != null)
                                        {
                                            drRow["detail_goodsCnt"] = GMod.ConvertToDouble(goodsInfo["goodsCnt"].InnerText.ToString()); // 주문 수량
                                            // The same three database users get
                                            // detail_goodsCnt_edit seeded for additional items.
                                            if (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_a5" || GVar.Db.DbUser == "customer_b")
                                            {
                                                drRow["detail_goodsCnt_edit"] = GMod.ConvertToDouble(goodsInfo["goodsCnt"].InnerText.ToString());
                                            }
                                        }

                                        if (goodsInfo["goodsPrice"] != null) { drRow["detail_goodsPrice"] = GMod.ConvertToDouble(goodsInfo["goodsPrice"].InnerText.ToString()); } // 상품가
                                        if (goodsInfo["optionPrice"] != null) { drRow["detail_optionPrice"] = GMod.ConvertToDouble(goodsInfo["optionPrice"].InnerText.ToString()); } // 옵션가
                                        if (goodsInfo["optionTextPrice"] != null) { drRow["detail_optionTextPrice"] = GMod.ConvertToDouble(goodsInfo["optionTextPrice"].InnerText.ToString()); } // 텍스트옵션가
                                        if (goodsInfo["goodsDcPrice"] != null) { drRow["detail_goodsDcPrice"] = GMod.ConvertToDouble(goodsInfo["goodsDcPrice"].InnerText.ToString()); } // 상품 할인금액
                                        if (goodsInfo["memberDcPrice"] != null) { drRow["detail_memberDcPrice"] = GMod.ConvertToDouble(goodsInfo["memberDcPrice"].InnerText.ToString()); } // 회원할인 금액
                                        if (goodsInfo["memberOverlapDcPrice"] != null) { drRow["detail_memberOverlapDcPrice"] = GMod.ConvertToDouble(goodsInfo["memberOverlapDcPrice"].InnerText.ToString()); } // 회원중복할인 금액
                                        if (goodsInfo["couponGoodsDcPrice"] != null) { drRow["detail_couponGoodsDcPrice"] = GMod.ConvertToDouble(goodsInfo["couponGoodsDcPrice"].InnerText.ToString()); } // 쿠폰상품할인금액
                                        if (goodsInfo["goodsMileage"] != null) { drRow["detail_goodsMileage"] = GMod.ConvertToDouble(goodsInfo["goodsMileage"].InnerText.ToString()); } // 상품할인 적립금액
                                        if (goodsInfo["memberMileage"] != null) { drRow["detail_memberMileage"] = GMod.ConvertToDouble(goodsInfo["memberMileage"].InnerText.ToString()); } // 회원할인 적립금액
                                        if (goodsInfo["couponGoodsMileage"] != null) { drRow["detail_couponGoodsMileage"] = GMod.ConvertToDouble(goodsInfo["couponGoodsMileage"].InnerText.ToString()); } // 쿠폰상품할인 적립금액
                                        if (goodsInfo["enuri"] != null) { drRow["detail_enuri"] = GMod.ConvertToDouble(goodsInfo["enuri"].InnerText.ToString()); } // 에누리금액
                                        if (goodsInfo["paymentDt"] != null) { drRow["detail_paymentDt"] = goodsInfo["paymentDt"].InnerText.ToString(); } // 입금일
                                        if (goodsInfo["cancelDt"] != null) { drRow["detail_cancelDt"] = goodsInfo["cancelDt"].InnerText.ToString(); } // 취소/반품/환불 일자
                                        if (goodsInfo["invoiceDt"] != null) { drRow["detail_invoiceDt"] = goodsInfo["invoiceDt"].InnerText.ToString(); } // 상품 송장번호 등록일자
                                        if (goodsInfo["deliveryDt"] != null) { drRow["detail_deliveryDt"] = goodsInfo["deliveryDt"].InnerText.ToString(); } // 배송중 처리일자
                                        if (goodsInfo["deliveryCompleteDt"] != null) { drRow["detail_deliveryCompleteDt"] = goodsInfo["deliveryCompleteDt"].InnerText.ToString(); } // 배송완료 처리일자
                                        if (goodsInfo["finishDt"] != null) { drRow["detail_finishDt"] = goodsInfo["finishDt"].InnerText.ToString(); } // 구매 확정 처리일자
                                        // The division fields are stored as raw text here as well.
                                        if (goodsInfo["divisionUseMileage"] != null) { drRow["detail_divisionUseMileage"] = goodsInfo["divisionUseMileage"].InnerText.ToString(); } // 과세  상품에 안분 사용 마일리지
                                        if (goodsInfo["divisionGoodsDeliveryUseDeposit"] != null) { drRow["detail_divisionGoodsDeliveryUseDeposit"] = goodsInfo["divisionGoodsDeliveryUseDeposit"].InnerText.ToString(); } // 과세  상품, 배송비에 안분된 예치금 합
                                        if (goodsInfo["divisionGoodsDeliveryUseMileage"] != null) { drRow["detail_divisionGoodsDeliveryUseMileage"] = goodsInfo["divisionGoodsDeliveryUseMileage"].InnerText.ToString(); } // 과세  상품, 배송비에 안분된 마일리지 합
                                        if (goodsInfo["divisionCouponOrderDcPrice"] != null) { drRow["detail_divisionCouponOrderDcPrice"] = goodsInfo["divisionCouponOrderDcPrice"].InnerText.ToString(); } // 과세  상품에 안분된 쿠폰 주문할인
                                        if (goodsInfo["divisionUseDeposit"] != null) { drRow["detail_divisionUseDeposit"] = goodsInfo["divisionUseDeposit"].InnerText.ToString(); } // 과세  상품에 안분된 사용한 예치금
                                        if (goodsInfo["divisionCouponOrderMileage"] != null) { drRow["detail_divisionCouponOrderMileage"] = goodsInfo["divisionCouponOrderMileage"].InnerText.ToString(); } // 과세  상품에 안분된 쿠폰 할인금액

                                        // The same fixed per-row values as for regular items.
                                        drRow["detail_pcode"] = string.Empty; // 비고1 (패키지 고유번호) 혹은 비용 코드 T 'bl_fee_code
                                        drRow["detail_pname"] = string.Empty; // 비고2 (패키지 그룹명) 혹은 비용 명 T 'bl_fee_name
                                        drRow["detail_pnorm"] = string.Empty; // 비고3 (패키지 그룹명) 혹은 항공사 T 'bl_fee_cost_comp
                                        drRow["detail_tax_type"] = 0; // 과세여부 0/1 (0 : 과세건, 1 : 면세건)
                                        drRow["invoicenum"] = "1"; // 운송장번호 부여건수
                                        drRow["packqty"] = 0; // 수량
                                        drRow["bowlpackqty"] = 0; // 그릇 수량

                                        // The additional-item row is added only after all of its
                                        // fields are filled.
                                        resultTb.Rows.Add(drRow);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-"000" code shows the text of the first msg element only when
                        // _bMsgYn is true, with the caption taken from
                        // Properties.Resources.Str01055.
                        if (_bMsgYn == true) { MessageBox.Show(xDoc.GetElementsByTagName("msg")[0].InnerText.ToString(), Properties.Resources.Str01055); }

                        // The result is null on failure whether or not the message was shown.
                        resultTb = null;
                    }
                }

                // Both the timestamped path and the response path are passed to DelLocalXml on
                // every branch that reaches here. This includes a missing file and a non-success
                // code. The table is already built in memory, so the files are not read again.
                DelLocalXml(xmlFile);
                DelLocalXml(guarl);

                // Returns the filled table, or null from any of the branches that left it unset.
                return resultTb;
            }
            catch { return null; }
        }
    }
}
