using System;
using System.Data;
using System.Linq;
using MjLib;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System.Windows;
using System.Windows.Controls;
using J3Main.Properties;
using System.Linq.Expressions;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MjWpfForms;
using System.Windows.Resources;
using MjLib.DB;
using System.Net.Http.Headers;
using DevExpress.Xpf.Printing;

namespace J3Main.BaseClasses
{
    public partial class ModNaverMarketApi
    {
        /// <summary>
        /// 네이버 마켓 상품조회후 상품의 재고를변경한다.
        /// </summary>
        /// <param name="_OmKey">거래처키</param>
        /// <param name="_sPcode">원재고로 업데이트를 원하는 상품코드</param>
        /// <param name="_dQnt">상품의 수량</param>
        /// <returns>bool</returns>
        public bool NaverProdUpdate(MjLib.DB.Database _db, int _OmKey, string _sPcode, Double _dQnt, bool _bMsgYn = false)
        {
            // The sync switch is stored as text and compared with false.ToString(). A missing key
            // defaults to "True", so sync stays on. When sync is off the method returns true, and
            // callers read "nothing to push" as success.
            if(GVar.ConfigDB.GetValue("스마트스토어상품재고연동", true.ToString()) == false.ToString())
            {
                return true;
            }
            
            string sSql;
            string sOmPcode;
            bool bRes;

            System.Data.DataTable dt;
            System.Data.DataTable dtProdOne;
            System.Data.DataRow Dwst;
            
            Newtonsoft.Json.Linq.JObject jObject = null;
                    
            bool bReturn = true;

            bRes = false;

            // Gets every marketplace mapping (product and option code) for this account and local
            // product code. A single local product can map to several store products or options,
            // and each row is handled in the loop below.
            sSql = "SELECT a.om_key, a.pcode, a.om_pcode, a.om_opcode, a.om_pname, a.om_opname FROM om_prod_sync AS a";

            sSql += " WHERE";

            sSql += " a.om_key = " + _OmKey.ToString();
            // The product code is quoted through EscapeSqlLiteral so that a quote or backslash in
            // it can't end the literal early. The account key is an int, so it needs no quoting.
            sSql += " AND a.pcode = '" + EscapeSqlLiteral(_sPcode) + "'";

            // The newest mappings are processed first. bRes is overwritten on each update attempt,
            // so the result reflects the oldest mapping that reached the update call.
            sSql += " ORDER BY a.data_created DESC";

            dt = _db.GetDataTable(sSql, true, false);

            // A null table and an empty table get the same message and the same false result.
            // Either way there is no mapping to push stock to.
            if(dt == null)
            {
                if(_bMsgYn == true)
                {
                    MessageBox.Show("해당상품으로 매핑된 정보가 없기때문에\n\n상품정보를 수정 할 수 없습니다.", "확인");
                }
                return false;
            }

            if (dt.Rows.Count == 0)
            {
                if (_bMsgYn == true)
                {
                    MessageBox.Show("해당상품으로 매핑된 정보가 없기때문에\n\n상품정보를 수정 할 수 없습니다.", "확인");
                }
                return false;
            }

            // Each mapping row is handled on its own. A row whose store product can't be found, or
            // whose option doesn't resolve to exactly one row, is skipped without changing bRes.
            for(int i = 0; i < dt.Rows.Count; i++)
            {
                Dwst = dt.Rows[i];

                // Cleared for every row so a code found for an earlier mapping can't trigger an
                // update for this one.
                sOmPcode = string.Empty;

                dtProdOne = null;

                // Fetches the current marketplace state of the mapped store product. The loop
                // later reads its o_opcode and o_pcode columns by name, so those names must stay
                // as they are.
                dtProdOne = this.NaverProdOneSearch(_db, Dwst["om_pcode"].ToString(), 1, _bMsgYn, true, _OmKey);
            
                if(dtProdOne != null)
                {
                    if (dtProdOne.Rows.Count > 0)
                    {
                        System.Data.DataRow dtRow;
                        
                        // A blank row with the fetched table's schema, used as a placeholder until
                        // a matching option row is found.
                        dtRow = dtProdOne.Clone().NewRow();

                        if (Dwst["om_pcode"].ToString() != "")
                        {
                            sSql = string.Empty;

                            // With no option code, the filter stays empty, and DataTable.Select
                            // with an empty filter returns every row.
                            if (Dwst["om_opcode"].ToString() != "")
                            {
                                sSql = " o_opcode = '" + Dwst["om_opcode"].ToString() + "'";
                            }

                            // When there is no option code, the check below passes only if the
                            // product has exactly one row. A product with several option rows and
                            // no mapped option is skipped.
                            System.Data.DataRow[] dRows = dtProdOne.Select(sSql);

                            // Exactly one match is required. Zero or several matching rows leave
                            // sOmPcode empty, so nothing is sent for this mapping.
                            if (dRows.Count() == 1)
                            {
                                sOmPcode = dRows[0]["o_pcode"].ToString();
                                dtRow = dRows[0];
                            }
                        }

                        // The update is sent only when a single store row was resolved above.
                        if (sOmPcode != "")
                        {
                            try
                            {
                                // The quantity goes to the product named in the mapping row. The
                                // whole mapping row is passed so the call can see its option code.
                                jObject = NaverProductUpdate(_db, Dwst["om_pcode"].ToString(), 1, Dwst, _dQnt, _bMsgYn, true, _OmKey);

                                // A null reply counts as failure for this mapping. The loop still
                                // goes on to the next row.
                                if (jObject == null)
                                {
                                    bRes = false;
                                }
                                else
                                {
                                    // Success is judged only by a non-empty originProductNo in the
                                    // reply. If the key is missing, GetValue gives null and
                                    // ToString throws, which lands in the catch below and returns
                                    // false.
                                    if (string.IsNullOrEmpty(jObject.GetValue("originProductNo").ToString()) == false)
                                    {
                                        // The success message shows only in interactive mode.
                                        // Batch callers rely on the return value alone.
                                        if (_bMsgYn != false)
                                        {
                                            MessageBox.Show("재고변경에 성공하였습니다.", Properties.Resources.Str01055);
                                        }

                                        bRes = true;
                                    }
                                    else
                                    {
                                        bRes = false;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception stops the whole loop at once. Mappings not yet
                                // processed get no update, and the method returns false whatever
                                // earlier rows achieved.
                                if(_bMsgYn == true)
                                {
                                    MessageBox.Show(ex.Message, Properties.Resources.Str01055);
                                }
                                bReturn = false;
                                return bReturn;
                            }

                            
                        }
                    }
                }
            }

            // If every row was skipped, this is still the initial false.
            return bRes;
        }

        /// <summary>
        /// SQL 문자열 리터럴에 넣을 값을 이스케이프한다.
        /// </summary>
        /// <param name="_sValue"></param>
        /// <returns></returns>
        private static string EscapeSqlLiteral(string _sValue)
        {
            // Doubles backslashes and then single quotes so the value can sit inside a '...' SQL
            // literal. For example, a'b\c becomes a''b\\c. Null is treated as an empty string, so
            // the literal is always well formed.
            return (_sValue ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }
               

        /// <summary>
        /// 변경주문 네이버마켓 주문 검색 빈 테이블
        /// </summary>
        /// <returns></returns>
        private DataTable NaverMarketOrderSearchDetEmptyTable()
        {
            // The empty schema for one changed-order line. Prefixes group the source objects: c_
            // cancel, d_ delivery, e_ exchange, o_ order, p_ product order, p_s_ shipping origin,
            // p_t_ recipient, p_h_ hope-delivery, r_ return. Any code that fills rows must use
            // exactly these names. Columns declared without a type are string, so amounts and
            // flags stay typed only where typeof is given.
            DataTable dt = new DataTable()
            {
                Columns =
                {
                    new DataColumn("lastChangedType"),//	string	주문 처리 내역 상태	◆ claimStatus 목록 참조
                    new DataColumn("c_cancelApprovalDate"),//	string	주문취소 승인 일시	
                    new DataColumn("c_cancelCompletedDate"),//	string	주문취소 완료 일시	
                    new DataColumn("c_cancelDetailedReason"),//	string	주문취소 상세사유	
                    new DataColumn("c_cancelReason"),//	string	주문취소 사유	

                    new DataColumn("c_claimRequestDate"),//	string	주문취소 요청 일시	
                    new DataColumn("c_claimStatus"),//	string	주문취소 상태	

                    new DataColumn("c_refundExpectedDate"),//	string	주문취소 환불 예정 일자	
                    new DataColumn("c_refundStandbyReason"),//	string	주문취소 환불 보류 사유	
                    new DataColumn("c_refundStandbyStatus"),//	string	주문취소 환불 보류 상태	◆ claimStandbyStatus 목록 참조

                    new DataColumn("c_requestChannel"),//	string	클레임 요청 경로	◆ requestChannel 목록 참조

                    new DataColumn("d_deliveredDate"),//	string	배송 완료 일시	
                    new DataColumn("d_deliveryCompany"),//	string	배송 방법(구매자 직접배송 등)	◆ deliveryCompany 목록 참조
                    new DataColumn("d_deliveryMethod"),//	string	배송 방법	◆ deliveryCompany 목록 참조
                    new DataColumn("d_deliveryStatus"),//	string	배송 상태	◆ deliveryStatus 목록 참조
                    new DataColumn("d_isWrongTrackingNumber", typeof(bool)),//	bool	송장번호 오류 여부	
                    new DataColumn("d_pickupDate"),//	string	수취 확인 일시	
                    new DataColumn("d_sendDate"),//	string	발송 일시	
                    new DataColumn("d_trackingNumber"),//	string	송장번호	
                    new DataColumn("d_wrongTrackingNumberRegisteredDate"),//	string	잘못된 송장번호 등록 일시	
                    new DataColumn("d_wrongTrackingNumberType"),//	string	잘못된 송장번호 유형	◆ wrongTrackingNumberType 목록 참조

                    new DataColumn("e_claimDeliveryFeeDemandAmount", typeof(double)),//	number	반품 배송비	
                    new DataColumn("e_claimDeliveryFeePayMeans"),//	string	반품배송비 결제 수단	◆ claimDeliveryFeePayMeans 목록 참조
                    new DataColumn("e_claimDeliveryFeePayMethod"),//	string	반품배송비 결제 방법	◆ claimDeliveryFeePayMethod 목록 참조
                    new DataColumn("e_claimRequestDate"),//	string	반품요청일	
                    new DataColumn("e_claimStatus"),//	string	반품 상태	
                    new DataColumn("e_col_addressType"),//	string	반품 수거지	
                    new DataColumn("e_col_baseAddress"),//	string	반품 수거지 기본주소	
                    new DataColumn("e_col_city"),//	string	반품 수거지 동이름	
                    new DataColumn("e_col_country"),//	string	반품 수거지 국가	
                    new DataColumn("e_col_detailedAddress"),//	string	반품 수거지 상세주소	
                    new DataColumn("e_col_name"),//	string	반품 수거지 이름	
                    new DataColumn("e_col_state"),//	string	반품 수거지 시도	
                    new DataColumn("e_col_tel1"),//	string	반품 수거지 전화번호1	
                    new DataColumn("e_col_tel2"),//	string	반품 수거지 전화번호2	
                    new DataColumn("e_col_zipCode"),//	string	반품 수거지 우편번호	

                    new DataColumn("e_col_isRoadNameAddress", typeof(bool)),//	bool	반품 수거지 도로명 주소 여부	

                    new DataColumn("e_collectCompletedDate"),//	string	회수 완료 일시	
                    new DataColumn("e_collectDeliveryCompany"),//	string	수거 택배사	◆ deliveryCompany 목록 참조
                    new DataColumn("e_collectDeliveryMethod"),//	string	반품 수거 방법	◆ deliveryCompany 목록 참조
                    new DataColumn("e_collectStatus"),//	string	수거 상태	
                    new DataColumn("e_collectTrackingNumber"),//	string	수거 송장 번호	
                    new DataColumn("e_etcFeeDemandAmount", typeof(double)),//	number	기타 비용	
                    new DataColumn("e_etcFeePayMeans"),//	string	기타 비용 결제 수단	◆ etcFeePayMeans 목록 참조
                    new DataColumn("e_etcFeePayMethod"),//	string	기타 비용 결제 방법	◆ etcFeePayMethod 목록 참조
                    new DataColumn("e_exchangeDetailedReason"),//	string	교환 사유 상세	
                    new DataColumn("e_exchangeReason"),//	string	교환 사유	
                    new DataColumn("e_holdbackDetailedReason"),//	string	클레임 보류 사유 상세	
                    new DataColumn("e_holdbackReason"),//	string	클레임 보류 사유	
                    new DataColumn("e_holdbackStatus"),//	string	클레임 보류 상태	◆ holdbackStatus 목록 참조

                    new DataColumn("e_reDeliveryMethod"),//	string	재배송 방법	◆ deliveryCompany 목록 참조
                    new DataColumn("e_reDeliveryStatus"),//	string	재배송 처리 상태	◆ reDeliveryStatus 목록 참조
                    new DataColumn("e_reDeliveryCompany"),//	string	재배송 택배사	◆ deliveryCompany 목록 참조
                    new DataColumn("e_reDeliveryTrackingNumber"),//	string	재배송 송장 번호	
                    new DataColumn("e_requestChannel"),//	string	클레임 요청 경로	◆ requestChannel 목록 참조
                    new DataColumn("e_return_addressType"),//	string	보내는사람(회수지) 주소 유형	◆ addressType 목록 참조
                    new DataColumn("e_return_baseAddress"),//	string	보내는사람(회수지) 주소	
                    new DataColumn("e_return_city"),//	string	보내는사람(회수지) 동이름	
                    new DataColumn("e_return_country"),//	string	보내는사람(회수지) 국가	
                    new DataColumn("e_return_detailedAddress"),//	string	보내는사람(회수지) 상세주소	
                    new DataColumn("e_return_name"),//	string	보내는사람(회수지) 이름	
                    new DataColumn("e_return_state"),//	string	보내는사람(회수지) 시도	
                    new DataColumn("e_return_tel1"),//	string	보내는사람(회수지) 전화번호1	
                    new DataColumn("e_return_tel2"),//	string	보내는사람(회수지) 전화번호2	
                    new DataColumn("e_return_zipCode"),//	string	보내는사람(회수지) 우편번호	

                    new DataColumn("e_return_isRoadNameAddress", typeof(bool)),//	bool	보내는사람(회수지) 도로명 주소 여부	

                         
                    new DataColumn("e_holdbackConfigDate"),//	string	클레임 보류 설정 일시	
                    new DataColumn("e_holdbackConfigurer"),//	string	클레임 보류 설정자 ID	
                    new DataColumn("e_holdbackReleaseDate"),//	string	클레임 보류 해제 일시	
                    new DataColumn("e_holdbackReleaser"),//	string	클레임 보류 해제자 ID	
                    new DataColumn("e_claimDeliveryFeeProductOrderIds"),//	string	클레임 배송비 묶음 상품주문 번호	
                    new DataColumn("e_reDeliveryOperationDate"),//	string	재배송 등록 일시	

                    new DataColumn("e_claimDeliveryFeeDiscountAmount", typeof(double)),//	number	클레임 배송비 할인 금액	
                    new DataColumn("e_remoteAreaCostChargeAmount", typeof(double)),//	number	클레임 배송비 도서산간 추가 금액	
                    new DataColumn("o_chargeAmountPaymentAmount", typeof(double)),//	number	충전 금액 결제 금액	

                    new DataColumn("o_checkoutAccumulationPaymentAmount", typeof(double)),//	number	체크아웃 적립 결제금액	
                    new DataColumn("o_generalPaymentAmount", typeof(double)),//	number	일반 결제금액	
                    new DataColumn("o_naverMileagePaymentAmount", typeof(double)),//	number	마일리지 결제금액	
                    new DataColumn("o_orderDate"),//	string	주문일시	
                    new DataColumn("o_orderDiscountAmount", typeof(double)),//	number	주문할인금액	
                    new DataColumn("o_orderId"),//	string	주문 번호	
                    new DataColumn("o_ordererId"),//	string	주문자 ID	
                    new DataColumn("o_ordererName"),//	string	주문자 이름	
                    new DataColumn("o_ordererTel"),//	string	주문자 연락처1	

                    new DataColumn("o_paymentDate"),//	string	결제일시	
                    new DataColumn("o_paymentDueDate"),//	string	결제 기한 만료 일시	
                    new DataColumn("o_paymentMeans"),//	string	결제수단	

                    new DataColumn("o_isDeliveryMemoParticularInput"),//	bool	특이 배송요청사항 입력여부	◆ true 또는 false

                    new DataColumn("o_payLocationType"),//	string	결제위치	◆ PC 또는 MOBILE
                    new DataColumn("o_ordererNo"),//	string	주문자 번호	
                    new DataColumn("o_payLaterPaymentAmount", typeof(double)),//	number	나중결제 결제금액	
                    //--o    
                    new DataColumn("p_claimStatus"),//	string	상품 클레임 상태	
                    new DataColumn("p_claimType"),//	string	클레임 종류	◆ ECheckoutClaimTypeCode 목록 참조
                    new DataColumn("p_decisionDate"),//	string	구매확정일	
                    new DataColumn("p_delayedDispatchDetailedReason"),//	string	발송지연 사유 상세	
                    new DataColumn("p_delayedDispatchReason"),//	string	발송지연 사유	
                    new DataColumn("p_deliveryDiscountAmount", typeof(double)),//	number	배송비 할인액	
                    new DataColumn("p_deliveryFeeAmount", typeof(double)),//	number	배송비합계	◆ 상품 별로 적용된 배송비 금액

                    new DataColumn("p_deliveryPolicyType"),//	string	배송 정책	◆ deliveryPolicyType 목록 참조
                    new DataColumn("p_expectedDeliveryMethod"),//	string	기대배송방법	◆ expectedDeliveryMethod 목록 참조
                    new DataColumn("p_freeGift"),//	string	사은품	
                    new DataColumn("p_mallId"),//	string	판매자 채널 아이디	

                    new DataColumn("p_optionCode"),//	string	옵션코드	
                    new DataColumn("p_optionPrice", typeof(double)),//	number	옵션 가격(1개)	
                    new DataColumn("p_packageNumber"),//	string	합포장 ID	

                    new DataColumn("p_placeOrderDate"),//	string	개별 주문일	
                    new DataColumn("p_placeOrderStatus"),//	string	개별 주문 상태	

                    new DataColumn("p_productClass"),//	string	상품 유형	◆ productClass 목록 참조
                    new DataColumn("p_productDiscountAmount", typeof(double)),//	number	상품별 할인액	
                    new DataColumn("p_productId"),//	string	상품 번호	
                    new DataColumn("p_productName"),//	string	상품명	
                    new DataColumn("p_productOption"),//	string	선택된 옵션	
                    new DataColumn("p_productOrderId"),//	string	상품주문 번호	
                    new DataColumn("p_productOrderStatus"),//	string	개별 상품 주문 상세 상태	◆ productOrderStatus 목록 참조

                    new DataColumn("p_quantity", typeof(double)),//	number	주문수량	◆ productOrderStatus의 변경에 따라, 주문 수량보다 이하로 변경될 수 있음
                    new DataColumn("p_sectionDeliveryFee", typeof(double)),//	number	구간배송비	
                    new DataColumn("p_sellerProductCode"),//	string	판매자 상품코드	
                    new DataColumn("p_originalProductId"),//	string	원상품 번호	
                    new DataColumn("p_merchantChannelId"),//	string	원상품의 판매자 아이디	

                    new DataColumn("p_s_addressType"),//	string	판매자 출고지 주소 유형	◆ addressType 목록 참조
                    new DataColumn("p_s_baseAddress"),//	string	판매자 출고지 기본주소	
                    new DataColumn("p_s_city"),//	string	판매자 출고지 동이름	
                    new DataColumn("p_s_country"),//	string	판매자 출고지 국가	
                    new DataColumn("p_s_detailedAddress"),//	string	판매자 출고지 상세주소	
                    new DataColumn("p_s_name"),//	string	판매자 출고지 이름	
                    new DataColumn("p_s_state"),//	string	판매자출고지 시도	
                    new DataColumn("p_s_tel1"),//	string	판매자출고지 전화번호1	
                    new DataColumn("p_s_tel2"),//	string	판매자출고지 전화번호2	
                    new DataColumn("p_s_zipCode"),//	string	판매자출고지 우편번호	
                    new DataColumn("p_s_isRoadNameAddress", typeof(bool)),//	boolean	판매자출고지 도로명 주소 여부	
                    new DataColumn("p_s_pickupLocationType"),//	string	픽업 장소 유형	◆ CUSTOMER_HOUSE, STORE 또는 OTHER)
                    new DataColumn("p_s_pickupLocationContent"),//	string	픽업 장소 내용 (artificial에서 호출 시 고객 집 주소)	
                    new DataColumn("p_s_entryMethod"),//	string	출입 방법	
                    new DataColumn("p_s_entryMethodContent"),//	string	출입 방법 내용	

                    new DataColumn("p_shippingDueDate"),//	string	발송 기한	
                    new DataColumn("p_shippingFeeType"),//	string	배송비 유형	◆ shippingFeeType 목록 참조
                    new DataColumn("p_shippingMemo"),//	string	배송 메시지	

                    new DataColumn("p_t_addressType"),//	string	수취인 배송지 주소 유형	◆ addressType 목록 참조
                    new DataColumn("p_t_baseAddress"),//	string	수취인 배송지 기본주소	
                    new DataColumn("p_t_city"),//	string	수취인 배송지 동이름	
                    new DataColumn("p_t_country"),//	string	수취인 배송지 국가	
                    new DataColumn("p_t_detailedAddress"),//	string	수취인 배송지 상세주소	
                    new DataColumn("p_t_name"),//	string	수취인 배송지 이름	
                    new DataColumn("p_t_state"),//	string	수취인 배송지 시도	
                    new DataColumn("p_t_tel1"),//	string	수취인 배송지 전화번호1	
                    new DataColumn("p_t_tel2"),//	string	수취인 배송지 전화번호2	
                    new DataColumn("p_t_zipCode"),//	string	수취인 배송지 우편번호	
                    new DataColumn("p_t_isRoadNameAddress", typeof(bool)),//	bool	수취인 배송지 도로명 주소 여부	

                    new DataColumn("p_totalPaymentAmount", typeof(double)),//	number	총 상품별 결제17금액(옵션 포함)	
                    new DataColumn("p_totalProductAmount", typeof(double)),//	number	상품별 총 금액(옵션 포함)	
                    new DataColumn("p_unitPrice", typeof(double)),//	number	상품별 단위 금액(상품 가격,개당)	

                    new DataColumn("p_sellerBurdenDiscountAmount", typeof(double)),//	number	판매자 부담 할인액	
                    new DataColumn("p_commissionRatingType"),//	string	수수료과금구분	
                    new DataColumn("p_commissionPrePayStatus"),//	string	수수료선결제여부	
                    new DataColumn("p_paymentCommission", typeof(double)),//	number	매출연동 수수료(상품 구매 건의 결제수수료)	
                    new DataColumn("p_saleCommission", typeof(double)),//	number	매출연동 수수료(상품 구매 건의 판매수수료)	

                    new DataColumn("p_expectedSettlementAmount", typeof(double)),//	number	1차 정산 예정금액	
                    new DataColumn("p_inflowPath"),//	string	유입경로	
                    new DataColumn("p_itemNo"),//	string	판매자 관리 코드1	
                    new DataColumn("p_optionManageCode"),//	string	옵션 관리코드	
                    new DataColumn("p_sellerCustomCode1"),//	string	판매자 관리 코드1	
                    new DataColumn("p_sellerCustomCode2"),//	string	판매자 관리 코드2	

                    new DataColumn("p_claimId"),//	string	클레임 아이디	
                    new DataColumn("p_channelCommission", typeof(double)),//	number	채널 수수료	
                    new DataColumn("p_individualCustomUniqueCode"),//	string	개인통관고유부호	
                    new DataColumn("p_productImediateDiscountAmount", typeof(double)),//	number	상품 즉시할인 금액	
                    new DataColumn("p_productProductDiscountAmount", typeof(double)),//	number	상품 상품할인 금액	
                    new DataColumn("p_productMultiplePurchaseDiscountAmount", typeof(double)),//	number	상품 복수구매할인 금액	
                    new DataColumn("p_sellerBurdenImediateDiscountAmount", typeof(double)),//	number	판매자 부담 즉시할인 금액	
                    new DataColumn("p_sellerBurdenProductDiscountAmount", typeof(double)),//	number	판매자 부담 상품할인 금액	
                    new DataColumn("p_sellerBurdenMultiplePurchaseDiscountAmount", typeof(double)),//	number	판매자 부담 복수구매할인 금액	
                    new DataColumn("p_knowledgeShoppingSellingInterlockCommission", typeof(double)),//	number	지식쇼핑 연동 수수료	
                    new DataColumn("p_giftReceivingStatus"),//	string	선물수락상태	
                    new DataColumn("p_sellerBurdenStoreDiscountAmount", typeof(double)),//	number	판매자 부담 스토어할인 금액	
                    new DataColumn("p_sellerBurdenMultiplePurchaseDiscountType"),
                    //--t
                    new DataColumn("p_logisticsCompanyId"),//	string	판매자 출고지 물류사 코드	
                    new DataColumn("p_logisticsCenterId"),//	string	판매자 출고지 물류센터 ID	

                    new DataColumn("p_h_region"),//	string	지역 구간	CLOSE_REGION (근거리), DISTANT_REGION (원거리), FERRY_REGION(도선) or AIRPLANE_REGION(항공)
                    new DataColumn("p_h_additionalFee", typeof(double)),//	number	추가 배송비	
                    new DataColumn("p_h_hopeDeliveryYmd"),//	string	희망 배송일	
                    new DataColumn("p_h_hopeDeliveryHm"),//	string	희망 배송시간 	
                    new DataColumn("p_h_changeReason"),//	string	변경사유	
                    new DataColumn("p_h_changer"),//	string	변경자	
                    //--h
                    new DataColumn("p_arrivalGuaranteeDate"),//	string	도착보장일	
                    new DataColumn("p_deliveryAttributeType"),//	string	배송속성 유형	◆ https://shopping-phinf.pstatic.net/dbfiles/MEMBER_FILE_8454644/AttributeCode.txt

                    //r
                    new DataColumn("r_claimDeliveryFeeDemandAmount", typeof(double)),//	number	반품 배송비	
                    new DataColumn("r_claimDeliveryFeePayMeans"),//	string	반품배송비 결제 수단	◆ claimDeliveryFeePayMeans 목록 참조
                    new DataColumn("r_claimDeliveryFeePayMethod"),//	string	반품배송비 결제 방법	◆ claimDeliveryFeePayMethod 목록 참조
                    new DataColumn("r_claimRequestDate"),//	string	반품요청일	
                    new DataColumn("r_claimStatus"),//	string	반품 상태	
                    new DataColumn("r_c_addressType"),//	string	반품 수거지	
                    new DataColumn("r_c_baseAddress"),//	string	반품 수거지 기본주소	
                    new DataColumn("r_c_city"),//	string	반품 수거지 동이름	
                    new DataColumn("r_c_country"),//	string	반품 수거지 국가	
                    new DataColumn("r_c_detailedAddress"),//	string	반품 수거지 상세주소	
                    new DataColumn("r_c_name"),//	string	반품 수거지 이름	
                    new DataColumn("r_c_state"),//	string	반품 수거지 시도	
                    new DataColumn("r_c_tel1"),//	string	반품 수거지 전화번호1	
                    new DataColumn("r_c_tel2"),//	string	반품 수거지 전화번호2	
                    new DataColumn("r_c_zipCode"),//	string	반품 수거지 우편번호	
                    new DataColumn("r_c_isRoadNameAddress", typeof(bool)),//	bool	반품 수거지 도로명 주소 여부	
                    new DataColumn("r_collectCompletedDate"),//	string	회수 완료 일시	
                    new DataColumn("r_collectDeliveryCompany"),//	string	수거 택배사	◆ deliveryCompany 목록 참조
                    new DataColumn("r_collectDeliveryMethod"),//	string	반품 수거 방법	◆ deliveryCompany 목록 참조
                    new DataColumn("r_collectStatus"),//	string	수거 상태	
                    new DataColumn("r_collectTrackingNumber"),//	string	수거 송장 번호	
                    new DataColumn("r_etcFeeDemandAmount", typeof(double)),//	number	기타 비용	
                    new DataColumn("r_etcFeePayMeans"),//	string	기타 비용 결제 수단	◆ etcFeePayMeans 목록 참조
                    new DataColumn("r_etcFeePayMethod"),//	string	기타 비용 결제 방법	◆ etcFeePayMethod 목록 참조
                    new DataColumn("r_holdbackDetailedReason"),//	string	클레임 보류 사유 상세	
                    new DataColumn("r_holdbackReason"),//	string	클레임 보류 사유	
                    new DataColumn("r_holdbackStatus"),//	string	클레임 보류 상태	◆ holdbackStatus 목록 참조
                    new DataColumn("r_refundExpectedDate"),//	string	클레임 환불 예정 일시	
                    new DataColumn("r_refundStandbyReason"),//	string	클레임 환불 보류 사유	
                    new DataColumn("r_refundStandbyStatus"),//	string	클레임 환불 보류 상태	◆ claimStandbyStatus 목록 참조
                    new DataColumn("r_requestChannel"),//	string	클레임 요청 경로	◆ requestChannel 목록 참조
                    new DataColumn("r_returnDetailedReason"),//	string	반품 사유 상세	
                    new DataColumn("r_returnReason"),//	string	반품 사유	
                    new DataColumn("r_r_addressType"),//	string	보내는사람(회수지) 주소 유형	◆ addressType 목록 참조
                    new DataColumn("r_r_baseAddress"),//	string	보내는사람(회수지) 주소	
                    new DataColumn("r_r_city"),//	string	보내는사람(회수지) 동이름	
                    new DataColumn("r_r_country"),//	string	보내는사람(회수지) 국가	
                    new DataColumn("r_r_detailedAddress"),//	string	보내는사람(회수지) 상세주소	
                    new DataColumn("r_r_name"),//	string	보내는사람(회수지) 이름	
                    new DataColumn("r_r_state"),//	string	보내는사람(회수지) 시도	
                    new DataColumn("r_r_tel1"),//	string	보내는사람(회수지) 전화번호1	
                    new DataColumn("r_r_tel2"),//	string	보내는사람(회수지) 전화번호2	
                    new DataColumn("r_r_zipCode"),//	string	보내는사람(회수지) 우편번호	
                    new DataColumn("r_r_isRoadNameAddress", typeof(bool)),//	bool	보내는사람(회수지) 도로명 주소 여부	
                    new DataColumn("r_returnCompletedDate"),//	string	반품 완료 일시	
                    new DataColumn("r_holdbackConfigDate"),//	string	클레임 보류 설정 일시	
                    new DataColumn("r_holdbackConfigurer"),//	string	클레임 보류 설정자 ID	
                    new DataColumn("r_holdbackReleaseDate"),//	string	클레임 보류 해제 일시	
                    new DataColumn("r_holdbackReleaser"),//	string	클레임 보류 해제자 ID	
                    new DataColumn("r_claimDeliveryFeeProductOrderIds"),//	string	클레임 배송비 묶음 상품주문 번호	
                    new DataColumn("r_claimDeliveryFeeDiscountAmount", typeof(double)),//	number	클레임 배송비 할인 금액	
                    new DataColumn("r_remoteAreaCostChargeAmount", typeof(double)),//	number	클레임 배송비 도서산간 추가 금액	
                    //Columns for data mapping
                    new DataColumn("sale_midx"),
                    new DataColumn("sale_seq"),
                    new DataColumn("ord_midx"),
                    new DataColumn("ord_seq"),
                    new DataColumn("sale_trans"),
                    new DataColumn("order_trans"),
                    new DataColumn("detail_pcode"),
                    new DataColumn("detail_pname"),
                    new DataColumn("detail_pnorm"),
                    new DataColumn("detail_tax_type", typeof(int)),
                    new DataColumn("packqty", typeof(int)),
                    new DataColumn("bowlpackqty", typeof(int))
                }
            };
            // A new, empty table is returned on every call, so callers can fill it freely without
            // affecting one another.
            return dt;
        }

        /// <summary>
        /// 스마트스토어 API 상품 Q&A 검색 HEADER 빈 테이블
        /// </summary>
        /// <returns></returns>
        private DataTable NaverMarketProductInquirySearchEmptyTable()
        {
            // The header schema for product Q&A search results. createDate is typed DateTime, so
            // rows must get parsed dates, not raw text. productId and questionId are stored as
            // double so that large numeric IDs fit.
            DataTable dt = new DataTable()
            {
                Columns =
                {
                    new DataColumn("createDate", typeof(DateTime)),//	1970-01-01T00:00:00.000+0000	상품 문의 등록 날짜	
                    new DataColumn("question", typeof(string)),//		상품 Q&A 질문	
                    new DataColumn("answer"),//		상품 Q&A 답변	

                    new DataColumn("answered", typeof(bool)),//	false	상품 Q&A 답변 완료 여부	

                    new DataColumn("productId", typeof(double)),//	5281144758	상품 Q&A 답변 상품ID	
                    new DataColumn("productName"),//		상품 Q&A 답변 상품명	

                    new DataColumn("maskedWriterId"),//		상품 Q&A 작성자 ID	

                    new DataColumn("questionId", typeof(double)),//	11564467	상품 Q&A 문의 게시글 ID	
                }
            };
            return dt;
        }

        /// <summary>
        /// 스마트스토어 API 고객 1:1 문의 검색 HEADER 빈 테이블
        /// </summary>
        /// <returns></returns>
        private DataTable NaverMarketCustomerInquirySearchEmptyTable()
        {
            // The schema for 1:1 customer inquiries. The order-related columns are filled only for
            // ORDER-category inquiries and productNo only for PROMOTION ones, so other rows leave
            // them empty. The two DateTime columns need parsed values.
            DataTable dt = new DataTable()
            {
                Columns =
                {
                    new DataColumn("inquiryNo", typeof(double)),//	고객 문의 번호
                    new DataColumn("category"),//	고객 문의 카테고리
                    new DataColumn("title"),//	고객 문의 제목
                    new DataColumn("inquiryContent"),//	고객 문의 내용
                    new DataColumn("inquiryRegistrationDateTime", typeof(DateTime)),//	고객 문의센터를 통한 문의 등록 일시
					
		            new DataColumn("answerContentId"),//	고객 문의 답변 ID
		            new DataColumn("answerContent"),//	고객 문의 답변 내용
                    new DataColumn("answerTemplateNo"),//	고객 문의 답변 템플릿 번호
                    new DataColumn("answerRegistrationDateTime", typeof(DateTime)),//	고객 문의 답변 등록 일시
					
                    new DataColumn("answered", typeof(bool)),//	고객 문의 답변 완료 여부

                    new DataColumn("orderId"),//	고객 문의 카테고리가 ORDER 일 경우 조회되는 필드	
                    new DataColumn("productNo"),//	고객 문의 카테고리가 PROMOTION 일 경우 조회되는 필드	
                    new DataColumn("productOrderIdList"),//	고객 문의 카테고리가 ORDER 일 경우 조회되는 필드	
                    new DataColumn("productName"),//	고객 문의 카테고리가 ORDER 일 경우 조회되는 필드	
                    new DataColumn("productOrderOption"),//	고객 문의 카테고리가 ORDER 일 경우 조회되는 필드	

                    new DataColumn("customerId"),//	고객 ID
                    new DataColumn("customerName"),//	고객 이름
                }
            };
            return dt;
        }

        /// <summary>
        /// 스마트스토어 API 채널 상품 원상품조회(단건) 테이블 조회
        /// </summary>
        /// <returns></returns>
        public DataTable NaverMarketProdSearchOneEmptyTable()
        {
            // The flattened schema for a single-product lookup. Product-level fields have no
            // prefix, while o_ holds option rows, a_ add-on products, s_ smart-store channel data
            // and w_ window channel data. The option columns o_opcode and o_pcode are the ones the
            // stock update filters and reads.
            DataTable dt = new DataTable()
            {
                Columns =
                {
                    new DataColumn("o_pcode", typeof(double)),//	8078318207	원상품 번호	
                    new DataColumn("statusType"),//		상품상태 타입	
                    new DataColumn("saleType"),//		판매방식 타입	
                    new DataColumn("leafCategoryId"),//	50000167	카테고리 ID	
                    new DataColumn("o_pname"),//		상품명	
                    new DataColumn("detailContent"),//		상품상세정보	
                    new DataColumn("i_url"),//		대표이미지 URL	
                    new DataColumn("a_url"),//		추가이미지 URL 리스트	
                    new DataColumn("saleStartDate"),//		판매자 재량 판매기간 시작일	
                    new DataColumn("saleEndDate"),//		판매자 재량 판매기간 종료일	
                    new DataColumn("salePrice", typeof(double)),//	12000	판매가격	
                    new DataColumn("stockQuantity", typeof(int)),//	100	옵션 등록 시 재고수량은 옵션 재고수량의 합과 일치	
                    new DataColumn("deliveryType"),//		배송 유형	
                    new DataColumn("deliveryAttributeType"),//		배송 속성 타입	
                    new DataColumn("deliveryCompany"),//		택배사 코드	
                    new DataColumn("deliveryBundleGroupUsable", typeof(bool)),//	TRUE	묶음배송 여부	
                    new DataColumn("deliveryBundleGroupId", typeof(double)),//	123	묶음배송 그룹 번호	
                    new DataColumn("quickServiceAreas", typeof(System.Array)),//		
                    new DataColumn("visitAddressId", typeof(double)),//	123	방문 수령지 (주소록 ID)	
                    new DataColumn("deliveryFeeType"),//		배송비 유형	
                    new DataColumn("baseFee", typeof(int)),//	0	기본 배송비 금액	
                    new DataColumn("freeConditionalAmount", typeof(int)),//	20000	조건부 무료 상품의 배송비 조건	
                    new DataColumn("repeatQuantity", typeof(int)),//	1	반복 수량	
                    new DataColumn("secondBaseQuantity", typeof(int)),//	1	2구간 기준 수량	
                    new DataColumn("secondExtraFee", typeof(int)),//	2500	2구간 추가 배송비	
                    new DataColumn("thirdBaseQuantity", typeof(int)),//	2	3구간 기준 수량	
                    new DataColumn("thirdExtraFee", typeof(int)),//	3500	3구간 추가 배송비	
                    new DataColumn("deliveryFeePayType"),//		배송비 결제 방식	
                    new DataColumn("deliveryAreaType"),//		지역별 차등 배송비 유형	
                    new DataColumn("area2extraFee", typeof(int)),//	2000	2구간(도서산간) 배송비	
                    new DataColumn("area3extraFee", typeof(int)),//	5000	3구간(제주) 배송비	
                    new DataColumn("differentialFeeByArea"),//	2500*3* ^5000	지역별 차등 배송비 상세 정보	
                    new DataColumn("returnDeliveryCompanyPriorityType"),//		반품 택배사 우선순위 타입	
                    new DataColumn("returnDeliveryFee", typeof(int)),//	2000	반품배송비	
                    new DataColumn("exchangeDeliveryFee", typeof(int)),//	2500	교환배송비	
                    new DataColumn("shippingAddressId", typeof(double)),//	2000000	출고지 (주소록 ID)	
                    new DataColumn("returnAddressId", typeof(double)),//	4000000	반품/교환지 (주소록 ID)	
                    new DataColumn("freeReturnInsuranceYn", typeof(bool)),//	TRUE	무료반품 보험가입 신청 여부	
                    new DataColumn("installationFee", typeof(bool)),//	TRUE	설치비 유무	
                    new DataColumn("expectedDeliveryPeriodType"),//		배송기간 타입	
                    new DataColumn("expectedDeliveryPeriodDirectInput", typeof(int)),//	5	배송기간 직접입력	
                    new DataColumn("todayStockQuantity", typeof(int)),//	5	오늘출발상품 재고수량	
                    new DataColumn("customProductAfterOrderYn", typeof(bool)),//	TRUE	주문 제작 상품 사용 여부	
                    new DataColumn("hopeDeliveryGroupId", typeof(double)),//	123	희망일 배송 그룹 ID	
                    new DataColumn("logisticsCompanyId"),//	CJGLS	물류사 코드	
                    new DataColumn("modelId", typeof(double)),//	3193	모델 ID	
                    new DataColumn("manufacturerName"),//		제조사	
                    new DataColumn("brandName"),//		브랜드	
                    new DataColumn("modelName"),//		모델명	
                    new DataColumn("afterServiceTelephoneNumber"),//		AS 전화번호	
                    new DataColumn("afterServiceGuideContent"),//		AS 안내 내용	
                    new DataColumn("minPurchaseQuantity", typeof(int)),//	1	최소 구매 수량	
                    new DataColumn("maxPurchaseQuantityPerId", typeof(int)),//	10	1인당 구매 가능 수량	
                    new DataColumn("maxPurchaseQuantityPerOrder", typeof(int)),//	5	1회 구매 시 구매 가능 수량	
                    new DataColumn("originAreaCode"),//	0200037	원산지 코드	
                    new DataColumn("importer"),//		수입사	
                    new DataColumn("content"),//		원산지 직접 입력	
                    new DataColumn("plural", typeof(bool)),//	TRUE	복수원산지 여부	
                    new DataColumn("sellerManagementCode"),//		판매자 상품 관리코드	
                    new DataColumn("sellerBarcode"),//	12345	판매자 바코드	
                    new DataColumn("sellerCustomCode1"),//		판매자 코드1	
                    new DataColumn("sellerCustomCode2"),//		판매자 코드2	
                                                    //--o
                    new DataColumn("o_opcode", typeof(double)),//		옵션 번호	
                    new DataColumn("o_opcode_display"),//		옵션 번호 표시	
                    new DataColumn("o_opname"),//		옵션명	
                    new DataColumn("o_optionGroupName1"),//	두께	옵션그룹명	
                    new DataColumn("o_optionGroupName2"),//		SELECT_INPUT, COMBINATION_SELECT_INPUT, COMBINATION_SELECT_INPUT	
                    new DataColumn("o_optionGroupName3"),//		
                    new DataColumn("o_optionGroupName4"),//		
                    new DataColumn("o_optionName1"),//	cm	옵션값	
                    new DataColumn("o_optionName2"),//		
                    new DataColumn("o_optionName3"),//		
                    new DataColumn("o_optionName4"),//		
                    new DataColumn("o_stockQuantity", typeof(int)),//	340	설정 재고수량	
                    new DataColumn("o_price", typeof(int)),//	340	옵션 가격	
                    new DataColumn("o_sellerManagerCode"),//	340	판매자 관리코드	
                    new DataColumn("o_usable", typeof(bool)),//	TRUE	해당 옵션 사용 여부	
                    new DataColumn("sortType"),//		옵션 그룹 유형	

                    //--a
                    new DataColumn("a_id", typeof(double)),//	4353663414	추가상품 식별번호	
                    new DataColumn("a_groupName"),//	0123	추가상품 그룹명	
                    new DataColumn("a_name"),//		추가상품 명	
                    new DataColumn("a_price", typeof(int)),//	123456	추가상품 가격	
                    new DataColumn("a_stockQuantity", typeof(int)),//	1000	추가상품 재고수량	
                    new DataColumn("a_sellerManagerCode"),//	sellerManageCode	추가 상품 판매자 관리코드	
                    new DataColumn("a_usable", typeof(bool)),//	TRUE	해당 추가상품 사용여부(true/false)	

                    new DataColumn("purchaseReviewExposure", typeof(bool)),//	TRUE	상품리뷰 노출 여부	
                    new DataColumn("reviewUnExposeReason"),//		상품리뷰 노출 제한사유	
                    new DataColumn("publishDay"),//		출간일 (yyyymmdd)	

                    //!!!!추가
                    new DataColumn("publisher_code"),//	1141110500	출판사 분류코드	
                    new DataColumn("publisher_text"),//		출판사명	
                    new DataColumn("authors_code"),//	1141110500	작가 분류코드	
                    new DataColumn("authors_text"),//		작가명	
                    new DataColumn("certificationInfoId", typeof(int)),//	1	KC인증정보 분류코드	
                    new DataColumn("minorPurchasable", typeof(bool)),//	TRUE	미성년자 구매 여부	
                    new DataColumn("publicInformationContents"),//		공개형 청약철회 안내문구	판매자가 직접 축소 데이터에 입력을 정의한 텍스트
                    new DataColumn("contactInformationContents"),//		의뢰인형 청약철회 안내문구(상품 페이지의 구매자 연락처)	판매자가 직접 축소 데이터에 입력을 정의한 텍스트
                    new DataColumn("usePlaceType"),//		이용/체험시작일 형태	ALL_DATE(상시 사용 가능), START_DATE_ONLY(시작일만 명시), DATE_PERIOD(시작일~종료일만 명시)
                    new DataColumn("usePlaceContents"),//	이용/체험 시작일을 명시할 경우 해당 문구가 상품 상세에 노출됩니다.	내용
                    new DataColumn("attributeValueSeq", typeof(int)),//	0	컬러 속성형 상품 고유의 분류코드	

                    new DataColumn("sellerTags_code", typeof(int)),//	0	셀러 태그 코드	
                    new DataColumn("sellerTags_text", typeof(int)),//		셀러 태그 명	

                    //--s
                    new DataColumn("s_channelProductName"),//		채널상품명	
                    new DataColumn("s_bbsSeq", typeof(double)),//	123	게시판ID	
                    new DataColumn("s_storeKeepExclusiveProduct", typeof(bool)),//	TRUE	스토어찜 상품여부	
                    new DataColumn("s_naverShoppingRegistration", typeof(bool)),//	TRUE	네이버 쇼핑 등록여부	
                    new DataColumn("s_channelProductDisplayStatusType"),//		채널 전시상태 타입	
                                                                        //--w
                    new DataColumn("w_channelProductName"),//		채널 상품명	
                    new DataColumn("w_bbsSeq", typeof(double)),//	178916262	게시판ID	
                    new DataColumn("w_storeKeepExclusiveProduct", typeof(bool)),//	TRUE	스토어찜 상품여부	
                    new DataColumn("w_naverShoppingRegistration", typeof(bool)),//	TRUE	네이버 쇼핑 등록여부	
                    new DataColumn("w_channelNo", typeof(double)),//	100233	채널 번호	
                    new DataColumn("w_best", typeof(bool)),//	TRUE	해당 상품 베스트 여부	
                    new DataColumn("w_channelProductDisplayStatusType"),//		채널 전시상태 타입	

                }
            };
            // A new, empty table is returned on every call, so callers can fill it freely without
            // affecting one another.
            return dt;
        }
        
        /// <summary>
        /// 변경주문 네이버마켓 주문 갯수 가져오기 부분 UriQuery 생성을 위한 함수
        /// </summary>
        /// <param name="_sSdate"></param>
        /// <param name="_sEdate"></param>
        private void GetUriStartAndEndDataTiem(string _sSdate, string _sEdate, out string _sUriSdate, out string _sUriEdate)
        {
            // Both outputs start empty. They stay empty if the query returns null or no rows, so
            // callers must be ready for an empty date in the URI.
            _sUriSdate = ""; _sUriEdate = "";
            string strToday = string.Empty;
            DataTable dt = null;

            //--쿼리 생성 --//
            strToday = "SELECT";
            // The database reformats the dates as month-name text. For example, 2024-01-05
            // 13:04:09 becomes "Jan 05 2024 13:04:09". The inputs are escaped because they are
            // placed inside quoted literals.
            strToday += " DATE_FORMAT('" + EscapeSqlLiteral(_sSdate) + "', '%b %d %Y %H:%i:%s') AS sdate,";
            strToday += " DATE_FORMAT('" + EscapeSqlLiteral(_sEdate) + "', '%b %d %Y %H:%i:%s') AS edate";
            dt = GVar.Db.GetDataTable(strToday, true, false);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // The values are URL-encoded for use in a query string. Spaces become "+" and
                    // colons become "%3a", so "Jan 05 2024 13:04:09" turns into
                    // "Jan+05+2024+13%3a04%3a09".
                    _sUriSdate = System.Web.HttpUtility.UrlEncode(dt.Rows[0]["sdate"].ToString());
                    _sUriEdate = System.Web.HttpUtility.UrlEncode(dt.Rows[0]["edate"].ToString());
                }
            }
        }

        /// <summary>
        /// 에러메시지 출력시 사용(widget별 다른 타입 사용)
        /// </summary>
        /// <returns></returns>
        public DataTable GetErrEmptyTable()
        {
            // A two-column table, midx and msg, used to collect error messages for display. Both
            // columns are untyped, so they hold strings.
            DataTable dt = new DataTable()
            {
                Columns =
                {
                    new DataColumn("midx"),
                    new DataColumn("msg")
                }
            };
            return dt;
        }

        
    }
}
