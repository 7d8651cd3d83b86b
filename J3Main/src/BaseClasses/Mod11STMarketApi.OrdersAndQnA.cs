/*
 * Wraps 11st marketplace API calls for orders, product lookups, shipping updates and product Q&A,
 * and fills fixed-schema DataTables from the XML replies. Each call goes through
 * Get11STOrdReturnXml with a numeric request code and a slash-joined parameter path; the reply is
 * loaded as XML, converted to JSON with Newtonsoft, and checked for a result code before rows are
 * read. Order and Q&A replies share one generic mapper, Passing_11st, which copies same-named
 * values into the empty tables defined here, and order lines are then folded into one row per
 * order. Methods taking _bOauthYn call OAuth11stInfo first, which must succeed before
 * Market11stOauthInfo.api_key is used. Product mapping rows in om_prod_sync are read and rewritten
 * with SQL strings built through SqlNumber and SqlText.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Xml;
using System.Net.Http;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using System.Text.RegularExpressions;

namespace J3Main.BaseClasses
{
    public partial class Mod11STMarketApi
    {
        /// <summary>
        /// //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// 주 문 조 회 ///입 금 대 기///////////////////////////////배 송 중////////////////////////
        /// //////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////                
        /// </summary>
        /// <param name="_sKey"></param>
        /// <param name="_sOrdNo"></param>
        /// <returns></returns>
        public DataTable SearchOrder_Detail(string _sKey, string _sOrdNo)
        {
            // Looks up one order by its number with request code 7 and returns one row per order,
            // or null when the reply is empty, reports an error code, or anything throws.
            try
            {
                DataTable dtReturn = null;

                string sResult = string.Empty;
                string sParam = string.Empty;

                sParam = _sOrdNo;
                // The order number is passed on its own as the whole parameter path.
                sResult = Get11STOrdReturnXml(7, _sKey, sParam);
                // An empty reply skips parsing and falls through to return null; a null reply is
                // not equal to "" and goes on to LoadXml, which throws into the catch.
                if (sResult != "")
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(sResult);
                    string xmlDocJson = JsonConvert.SerializeXmlNode(xmlDoc);
                    JObject joData = JObject.Parse(xmlDocJson); //주문
                    // A missing result_code counts as success, so only an explicit non-"0" code
                    // shows the server's result_text and stops; if the ns2:orders element is
                    // absent, this indexing throws and the catch returns null.
                    if (joData["ns2:orders"]["ns2:result_code"] != null && joData["ns2:orders"]["ns2:result_code"].ToString() != "0")
                    {
                        MessageBox.Show(joData["ns2:orders"]["ns2:result_text"].ToString(), "확인");
                        return dtReturn;
                    }
                    else
                    {
                        JToken[] arrJOrder = joData["ns2:orders"].ToArray();

                        // The raw XML, not the parsed JObject, is handed on, so the reply is
                        // parsed a second time inside the order mappers; false keeps those mappers
                        // from showing their own message box.
                        dtReturn = TotalOrderSearch_Passing_11st(sResult, false);
                    }
                }
                return dtReturn;
            }
            catch
            {
                // Every exception, including XML and JSON parse errors, ends here silently with
                // null, so a caller cannot tell a failed call from an order the server rejected.
                return null;
            }
        }

        #region 맞춤코드(자사상품코드)
        //팩키지 매칭
        DataTable MarketProdSearchEmptyTable_11st()
        {
            // Column names must match the reply's element names exactly, because rows are filled
            // by name; the double and int columns expect numeric text.
            DataTable dtTemp = new DataTable
            {
                Columns =
                {
                    new DataColumn("cuponcheck", typeof(string)),    //쿠폰체크
					new DataColumn("dispCtgrNo", typeof(string)),    //전시카테고리번호 
					new DataColumn("exchDlvCst", typeof(string)),   //교완배송비
					new DataColumn("prdNm", typeof(string)),    //상품명
					new DataColumn("prdNo", typeof(string)),    //상품번호
					new DataColumn("proxyYn", typeof(string)),    //판매자 몰 사용여부
					new DataColumn("rtngdDlvCst", typeof(double)),    //반품배송비
					new DataColumn("selPrc", typeof(double)),   //판매가격
					new DataColumn("selStatCd", typeof(int)),   //판매상태코드
					new DataColumn("selStatNm", typeof(string)),    //판매상태명(typeof(int))
					new DataColumn("sellerPrdCd", typeof(string)),    //판매자상품코드
                    //신세계사이트매핑에 필요한값
					new DataColumn("prdWght", typeof(double)),    //상품무게,(획득할 정보)
					new DataColumn("gblDlvYn", typeof(string)),    //해외배송여부,(획득할 정보)
					new DataColumn("gblHsCode", typeof(string)),    //해외Hs코드(획득할 정보)
					new DataColumn("aplBgnDy", typeof(string)),    //적용시작일(획득할 정보)
					new DataColumn("aplEndDy", typeof(string)),    //적용종료일(획득할 정보)
					new DataColumn("stdPrdYn", typeof(string)),    //표준상품번호등록여부(획득할 정보)
                    new DataColumn("ProductTag", typeof(string)),    //상품 Tag
                    new DataColumn("tagName", typeof(string))    //상품 Tag
                }
            };

            return dtTemp;
        }

        //단일상품조회
        public DataTable MarketProdSearchOneEmptyTable_11st()
        {
            // Schema for a single product lookup; every column is a string, so values are stored
            // as they arrive with no numeric conversion. OneProdSearch_11st copies this table and
            // imports rows into it by column name.
            DataTable dtTemp = new DataTable
            {
                Columns =
                {
                    new DataColumn("asDetail", typeof(string)),    //as안내
					new DataColumn("bndlDlvCnYn", typeof(string)),    //묶음배송 가능여부
					new DataColumn("cuponcheck", typeof(string)),    //쿠폰체크
					new DataColumn("dispCtgrNo", typeof(string)),    //전시카테고리번호 
					new DataColumn("dispCtgrStatCd", typeof(string)),    //전시카테고리상태코드
					new DataColumn("exchDlvCst", typeof(string)),   //교완배송비
					new DataColumn("htmlDetail", typeof(string)),    //상품상세설명
					new DataColumn("message", typeof(string)),    //추가상품구성
					new DataColumn("optionAllAddPrc", typeof(string)),    //추가상품 총금액
					new DataColumn("optionAllQty", typeof(string)),    //추가상품 총수량
					new DataColumn("outsideYnIn", typeof(string)),    //도서산간 배송 비용(planguide)
					new DataColumn("outsideYnOut", typeof(string)),    //도서산간 배송 비용(planguide040)
					new DataColumn("o_pname", typeof(string)),    //노마진상품명
					new DataColumn("o_pcode", typeof(string)),    //노마진상품코드
					new DataColumn("proxyYn", typeof(string)),    //판매자 몰 사용여부
					new DataColumn("rtngdDlvCst", typeof(string)),    //반품배송비
					new DataColumn("selPrc", typeof(string)),   //판매가격
					new DataColumn("dscAmtPercnt", typeof(string)),    //할인가격
					new DataColumn("cupnDscMthdCd", typeof(string)),    //할인구분(체크)
					new DataColumn("selStatCd", typeof(string)),   //판매상태코드
					new DataColumn("selStatNm", typeof(string)),    //판매상태명(typeof(int))
					new DataColumn("sellerItemEventYn", typeof(string)),    //타사이트 할인여부
					new DataColumn("sellerPrdCd", typeof(string)),    //판매자상품코드
					new DataColumn("dlvClf", typeof(string)),    //배송

					//신세계사이트매핑에 필요한값
					new DataColumn("abrdCnDlvCst", typeof(string)),    //해외배송배송비,(획득할 정보)
					new DataColumn("abrdInCd", typeof(string)),    //해외배송입항코드옵션값,(획득할 정보)
					new DataColumn("prdWght", typeof(string)),    //상품무게,(획득할 정보)
					new DataColumn("gftPackTypCd", typeof(string)),    //선물포장유형코드,(획득할 정보)
					new DataColumn("gblDlvYn", typeof(string)),    //해외배송여부,(획득할 정보)
					new DataColumn("ntNo", typeof(string)),    //원산지코드,(획득할 정보)
					new DataColumn("gblHsCode", typeof(string)),    //해외Hs코드(획득할 정보)
					new DataColumn("aplBgnDy", typeof(string)),    //적용시작일(획득할 정보)
					new DataColumn("aplEndDy", typeof(string)),    //적용종료일(획득할 정보)
					new DataColumn("shopNo", typeof(string)),    //점포번호(획득할 정보)
					new DataColumn("ntShortNm", typeof(string)),    //원산지단축명(획득할 정보)
					new DataColumn("preSelPrc", typeof(string)),    //원판매가(획득할 정보)
					new DataColumn("hopeShpPntRt", typeof(string)),    //희망배송지정(획득할 정보)
					new DataColumn("hopeShpPnt", typeof(string)),    //희망적립금(획득할 정보)
					new DataColumn("hopeShpWyCd", typeof(string)),    //희망배송지정 방법(획득할 정보)

					new DataColumn("stdPrdYn", typeof(string)),    //표준상품번호등록여부(획득할 정보)

					new DataColumn("cupnUseLmtDyYn", typeof(string)),    //쿠폰기한설정여부
					new DataColumn("cupnIssEndDy", typeof(string)),    //쿠폰사용종료일
                    new DataColumn("ProductTag", typeof(string)),    //상품 Tag
                    new DataColumn("tagName", typeof(string))    //상품 Tag
                }
            };

            return dtTemp;
        }

        //단일상품(세트상품)
        public DataTable MarketProdSearchOneStockEmptyTable_11st()
        {
            // Stock-level schema for one product: one row per stock or option entry, with
            // quantities and weight held as double.
            DataTable dtTemp = new DataTable
            {
                Columns =
                {
                    new DataColumn("o_price", typeof(double)),    //판매가
					new DataColumn("o_opname", typeof(string)),   //노마진 상품명
					new DataColumn("mixOptNm", typeof(string)),   //옵션명
					new DataColumn("o_opcode", typeof(string)),   //옵션코드(11번가 셀러옵션코드)
					new DataColumn("o_pcode", typeof(string)),   //노마진상품코드 
					new DataColumn("prdStckNo", typeof(string)),   //상품재고번호
					new DataColumn("o_prdStckStatCd", typeof(string)),   //상품재고 상태코드
					new DataColumn("selQty", typeof(double)),    //현재고수량
					new DataColumn("o_stockQuantity", typeof(double)),    //선리드시간 재고수량
					new DataColumn("optWght", typeof(double)),    //재고별무게
					new DataColumn("sellerStockCd", typeof(string)),    //노마진판매자재고코드
					new DataColumn("o_pname", typeof(string)),    //노마진옵션명
					new DataColumn("sellerPrdCd", typeof(string))    //판매자 상품코드
				}
            };

            return dtTemp;
        }
        #endregion 맞춤코드(자사상품코드)

        #region 맞춤코드(자사주문코드)
        public static DataTable MarketOrderSearchDtlEmptyTable_11st()
        {
            // Schema for order lines, one row per product line. Passing_11st converts numeric
            // reply values into the typed columns, and an empty element becomes 0. The columns
            // from sale_midx onward keep local sales and order keys next to the marketplace
            // fields.
            DataTable dtTemp = new DataTable
            {
                Columns =
                {
                    new DataColumn("addPrdNo", typeof(double)),    //추가상품번호
					new DataColumn("addPrdYn", typeof(string)),   //추가구매상품여부
					new DataColumn("bndlDlvSeq", typeof(string)),   //묶음배송번호
					new DataColumn("bndlDlvYN", typeof(string)),   //묶음배송대상여부
					new DataColumn("dlvCst", typeof(double)),   //배송비
					new DataColumn("dlvCstType", typeof(string)),   //배송비결제방식코드
					new DataColumn("dlvNo", typeof(string)),   //배송번호
					new DataColumn("memID", typeof(string)),   //회원ID
					new DataColumn("memNo", typeof(string)),   //회원번호
					new DataColumn("ordAmt", typeof(double)),   //결제금액
					new DataColumn("ordBaseAddr", typeof(string)),   //주문자주소
					new DataColumn("ordDlvReqCont", typeof(string)),   //배송 메시지
					new DataColumn("ordDt", typeof(string)),    //주문일시
					new DataColumn("ordDtlsAddr", typeof(string)),   //주문자상세주소
					new DataColumn("ordMailNo", typeof(string)),   //주문자우편번호
					new DataColumn("ordNm", typeof(string)),   //주문자명
					new DataColumn("ordNo", typeof(string)),   //주문번호
					new DataColumn("ordOptWonStl", typeof(double)),   //정산기준금액
					new DataColumn("ordPayAmt", typeof(double)),   //결제확정금액
					new DataColumn("ordPrdSeq", typeof(string)),   //주문순서
					new DataColumn("ordPrdStat", typeof(string)),   //주문진행상태
					new DataColumn("ordPrtblTel", typeof(string)),   //주문자핸드폰번호
					new DataColumn("ordQty", typeof(int)),   //수량
					new DataColumn("ordTlphnNo", typeof(string)),   //주문자집전화번호
					new DataColumn("prdNm", typeof(string)),   //상품명
					new DataColumn("prdNo", typeof(double)),   //상품번호
					new DataColumn("prdStckNo", typeof(double)),   //상품재고번호
					new DataColumn("rcvrBaseAddr", typeof(string)),   //수령자 주소
					new DataColumn("rcvrDtlsAddr", typeof(string)),   //수령자 상세주소
					new DataColumn("rcvrMailNo", typeof(string)),   //수령자 우편번호
					new DataColumn("rcvrMailNoSeq", typeof(string)),   //수령자 우편번호 일련번호
					new DataColumn("rcvrNm", typeof(string)),   //수령자 성명
					new DataColumn("rcvrPrtblNo", typeof(string)),   //수령자 핸드폰번호
					new DataColumn("rcvrTlphn", typeof(string)),   //수령자 집 전화번호
					new DataColumn("selPrc", typeof(double)),   //판매단가
					new DataColumn("sellerDscPrc", typeof(double)),   //최대판매자상품할인금액
					new DataColumn("sellerPrdCd", typeof(string)),   //판매자 상품코드
					new DataColumn("slctPrdOptNm", typeof(string)),   //선택옵션상품옵션정보
					new DataColumn("tmallDscPrc", typeof(int)),   //최대11번가가부담하는상품할인금액
					new DataColumn("DscPrc", typeof(int)),   //할인 금액
					new DataColumn("lstTmallDscPrc", typeof(double)),   //최종11번가가부담하는상품할인금액
					new DataColumn("lstSellerDscPrc", typeof(double)),   //최종판매자상품할인금액
					new DataColumn("bmDlvCst", typeof(int)),   //도서산간추가배송비
					new DataColumn("bmDlvCstType", typeof(string)),   //도서산간추가배송비결제방식코드
					new DataColumn("dlvEtprsCd", typeof(string)),   //배송업체코드
					new DataColumn("dlvMthdCd", typeof(string)),   //배송방법코드
					new DataColumn("freeGiftNo", typeof(int)),   //사은품번호
					new DataColumn("freeGiftQty", typeof(int)),   //사은품수량
					new DataColumn("gblDlvYn", typeof(string)),   //해외배송여부
					new DataColumn("invcNo", typeof(string)),   //송장번호
					new DataColumn("lstDlvCst", typeof(int)),   //최종합성배송비
					new DataColumn("ordStlEndDt", typeof(string)),   //정산완료일시
					new DataColumn("plcodrCnfDt", typeof(string)),   //후불결제 승인일시
					new DataColumn("sndEndDt", typeof(string)),   //발송완료일시
					new DataColumn("typeAdd", typeof(string)),   //주문자 인터넷주소
					new DataColumn("typeBilNo", typeof(string)),   //전자세금계산서 승인번호
					new DataColumn("sendGiftYn",typeof(string)),   //사은품증정여부
                    new DataColumn("ordNoKey", typeof(string)),    //11번가의 주문번호+주문순서 통합키
                    new DataColumn("dlvEndDt", typeof(string)),   //배송완료일시
                    new DataColumn("pocnfrmDt", typeof(string)),   //후불결제 확인일시
                    new DataColumn("cnTrtEndDt", typeof(string)),    //송금표 추가(취소완료일)
                    new DataColumn("sale_midx", typeof(string)),   //매출키
					new DataColumn("sale_seq", typeof(string)),   //매출 SEQ
					new DataColumn("ord_midx", typeof(string)),   //주문키
					new DataColumn("ord_seq", typeof(string)),   //주문 SEQ
					new DataColumn("sale_trans", typeof(string)),   //매출 전송처리
					new DataColumn("order_trans", typeof(string)),   //주문 전송처리   
					new DataColumn("detail_pcode", typeof(string)),   //상품코드
					new DataColumn("detail_pname", typeof(string)),   //상품이름
					new DataColumn("detail_pnorm", typeof(string)),   //상품규격
					new DataColumn("detail_tax_type", typeof(int)),   //상품정보
					new DataColumn("packqty", typeof(int)),   //상품정보
					new DataColumn("bowlpackqty", typeof(int))   //상품정보

				}
            };

            return dtTemp;
        }

        public static DataTable MarketOrderSearchMainEmptyTable_11st()
        {
            // Schema for whole orders: it matches the line schema except that ordSumAmt,
            // ordSumPayAmt and ordQtySum replace the per-line amount and quantity and ordPrdSeq
            // and slctPrdOptNm are dropped. TotalOrderSearch_Passing_11st fills the three sum
            // columns itself because the line table has no columns by those names.
            DataTable dtTemp = new DataTable
            {
                Columns =
                {
                    new DataColumn("addPrdNo", typeof(double)),    //추가상품번호
					new DataColumn("addPrdYn", typeof(string)),   //추가구매상품여부					
					new DataColumn("bndlDlvSeq", typeof(string)),   //묶음배송번호
					new DataColumn("bndlDlvYN", typeof(string)),   //묶음배송대상여부
					new DataColumn("dlvCst", typeof(double)),   //배송비
					new DataColumn("dlvCstType", typeof(string)),   //배송비결제방식코드
					new DataColumn("dlvNo", typeof(string)),   //배송번호
					new DataColumn("memID", typeof(string)),   //회원ID
					new DataColumn("memNo", typeof(string)),   //회원번호
					new DataColumn("ordSumAmt", typeof(double)),   //결제금액
					new DataColumn("ordBaseAddr", typeof(string)),   //주문자주소
					new DataColumn("ordDlvReqCont", typeof(string)),   //배송 메시지
					new DataColumn("ordDt", typeof(string)),    //주문일시
					new DataColumn("ordDtlsAddr", typeof(string)),   //주문자상세주소
					new DataColumn("ordMailNo", typeof(string)),   //주문자우편번호
					new DataColumn("ordNm", typeof(string)),   //주문자명
					new DataColumn("ordNo", typeof(string)),   //주문번호
					new DataColumn("ordOptWonStl", typeof(double)),   //정산기준금액
					new DataColumn("ordSumPayAmt", typeof(double)),   //결제확정금액
					new DataColumn("ordPrdStat", typeof(string)),   //주문진행상태
					new DataColumn("ordPrtblTel", typeof(string)),   //주문자핸드폰번호
					new DataColumn("ordTlphnNo", typeof(string)),   //주문자집전화번호
					new DataColumn("prdNm", typeof(string)),   //상품명
					new DataColumn("prdNo", typeof(double)),   //상품번호
					new DataColumn("ordQtySum", typeof(double)),   //수량합계
					new DataColumn("rcvrBaseAddr", typeof(string)),   //수령자 주소
					new DataColumn("rcvrDtlsAddr", typeof(string)),   //수령자 상세주소
					new DataColumn("rcvrMailNo", typeof(string)),   //수령자 우편번호
					new DataColumn("rcvrMailNoSeq", typeof(string)),   //수령자 우편번호 일련번호
					new DataColumn("rcvrNm", typeof(string)),   //수령자 성명
					new DataColumn("rcvrPrtblNo", typeof(string)),   //수령자 핸드폰번호
					new DataColumn("rcvrTlphn", typeof(string)),   //수령자 집 전화번호
					new DataColumn("selPrc", typeof(double)),   //판매단가
					new DataColumn("sellerDscPrc", typeof(double)),   //최대판매자상품할인금액
					new DataColumn("sellerPrdCd", typeof(string)),   //판매자 상품코드
					new DataColumn("tmallDscPrc", typeof(int)),   //최대11번가가부담하는상품할인금액
					new DataColumn("lstTmallDscPrc", typeof(double)),   //최종11번가가부담하는상품할인금액
					new DataColumn("lstSellerDscPrc", typeof(double)),   //최종판매자상품할인금액
					new DataColumn("DscPrc", typeof(int)),   //할인 금액
					new DataColumn("bmDlvCst", typeof(int)),   //도서산간추가배송비
					new DataColumn("bmDlvCstType", typeof(string)),   //도서산간추가배송비결제방식코드
					new DataColumn("dlvEtprsCd", typeof(string)),   //배송업체코드
					new DataColumn("dlvMthdCd", typeof(string)),   //배송방법코드
					new DataColumn("freeGiftNo", typeof(int)),   //사은품번호
					new DataColumn("freeGiftQty", typeof(int)),   //사은품수량
					new DataColumn("gblDlvYn", typeof(string)),   //해외배송여부
					new DataColumn("invcNo", typeof(string)),   //송장번호
					new DataColumn("lstDlvCst", typeof(int)),   //최종합성배송비
					new DataColumn("ordStlEndDt", typeof(string)),   //정산완료일시
					new DataColumn("plcodrCnfDt", typeof(string)),   //후불결제 승인일시
					new DataColumn("sndEndDt", typeof(string)),   //발송완료일시
					new DataColumn("typeAdd", typeof(string)),   //주문자 인터넷주소
					new DataColumn("typeBilNo", typeof(string)),   //전자세금계산서 승인번호
					new DataColumn("sendGiftYn",typeof(string)),   //사은품증정여부
                    new DataColumn("ordNoKey", typeof(string)),    //11번가의 주문번호+주문순서 통합키
                    new DataColumn("dlvEndDt", typeof(string)),   //배송완료일시
                    new DataColumn("pocnfrmDt", typeof(string)),   //후불결제 확인일시
                    new DataColumn("cnTrtEndDt", typeof(string)),    //송금표 추가(취소완료일)
                    new DataColumn("sale_midx", typeof(string)),   //매출키
					new DataColumn("sale_seq", typeof(string)),   //매출 SEQ
					new DataColumn("ord_midx", typeof(string)),   //주문키
					new DataColumn("ord_seq", typeof(string)),   //주문 SEQ
					new DataColumn("sale_trans", typeof(string)),   //매출 전송처리
					new DataColumn("order_trans", typeof(string)),   //주문 전송처리   
					new DataColumn("detail_pcode", typeof(string)),   //상품코드
					new DataColumn("detail_pname", typeof(string)),   //상품이름
					new DataColumn("detail_pnorm", typeof(string)),   //상품규격
					new DataColumn("detail_tax_type", typeof(int)),   //상품정보
					new DataColumn("packqty", typeof(int)),   //상품정보
					new DataColumn("bowlpackqty", typeof(int))   //상품정보
				}
            };

            return dtTemp;
        }

        #endregion 맞춤코드(자사주문코드)

        //////////////////////////////////////////////////////////////////////////////////////////////////////
        //문의
        //////////////////////////////////////////////////////////////////////////////////////////////////////
        #region 문의
        public static DataTable MarketQnAEmptyTable_11st()
        {
            // Q&A schema: answer fields first, then the question's own fields. All columns are
            // strings, so the mapper stores each value as text and never converts it.
            DataTable dtTemp = new DataTable
            {
                Columns =
                {
                    //문의 응답
                    new DataColumn("answerCont", typeof(string)),    //응답내용
					new DataColumn("answerDt", typeof(string)),    //응답일시
					new DataColumn("answerYn", typeof(string)),    //응답여부(YN)
                    //문의 디테일 
					new DataColumn("brdInfoClfNo", typeof(string)),    //게시물분류번호
					new DataColumn("brdInfoCont", typeof(string)),    //게시물내용
					new DataColumn("brdInfoNo", typeof(string)),    //게시물번호
					new DataColumn("brdInfoSbjct", typeof(string)),    //게시물제목
                    new DataColumn("buyYn", typeof(string)),    //구매여부(YN)
					new DataColumn("createDt", typeof(string)),    //등록일시(geralDt 겸용)
                    new DataColumn("dispYn", typeof(string)),    //비밀문의(YN)
					new DataColumn("memID", typeof(string)),    //회원ID
					new DataColumn("memNM", typeof(string)),    //회원명
					new DataColumn("prdNm", typeof(string)),    //상품명
					new DataColumn("qnaDtlsCd", typeof(string)),    //상품문의유형코드
					new DataColumn("qnaDtlsCdNm", typeof(string)),    //상품문의유형명
                    new DataColumn("ordNoDe", typeof(string)),    //주문번호상세
                    new DataColumn("ordStlEndDt", typeof(string)),   //정산완료일시
				}
            };

            return dtTemp;
        }
        #endregion 문의

        #region 응답 정리 (주문, 문의)
        /// <summary>
        /// 주문 목록 응답: 주문번호마다 한 줄 (MarketOrderSearchMainEmptyTable_11st). 같은 주문의 상품줄은 결제금액(ordSumAmt),
        /// 결제확정금액(ordSumPayAmt), 수량(ordQtySum)을 더하고, 나머지 값은 첫 줄을 따른다.
        /// </summary>
        private static DataTable TotalOrderSearch_Passing_11st(string _sXml, bool _bMsgYn)
        {
            // A null here means the XML could not be read or a value failed to convert; it is
            // passed straight up so the caller sees the same failure.
            DataTable dtLines = OrderDetailSearch_Passing_11st(_sXml, _bMsgYn);
            if (dtLines == null)
                return null;

            // A new table is built on every call, so the grouped rows are never added to the line
            // table that produced them.
            DataTable dtOrders = MarketOrderSearchMainEmptyTable_11st();
            // Lines are grouped by order number, and GroupBy keeps the order in which each number
            // first appears. With lines for 100, 200, 100 the result holds order 100 then 200, and
            // order 100 has two lines.
            foreach (var order in dtLines.AsEnumerable().GroupBy(r => r["ordNo"].ToString()))
            {
                DataRow dr = dtOrders.NewRow();
                DataRow first = order.First();
                // Only columns present in both schemas are copied from the group's first line, so
                // per-line values such as the product name or option reflect that first line
                // alone.
                foreach (DataColumn col in dtOrders.Columns)
                    if (dtLines.Columns.Contains(col.ColumnName))
                        dr[col] = first[col.ColumnName];
                // A DBNull amount counts as 0. Two lines of order 100 with ordAmt 5000 and 3000
                // give ordSumAmt 8000; the cast works because the line column was created as
                // double.
                dr["ordSumAmt"] = order.Sum(r => r["ordAmt"] == DBNull.Value ? 0 : (double)r["ordAmt"]);
                dr["ordSumPayAmt"] = order.Sum(r => r["ordPayAmt"] == DBNull.Value ? 0 : (double)r["ordPayAmt"]);
                // Quantities are summed as int, matching the int ordQty column: lines with 1 and 2
                // give ordQtySum 3, stored into the double column.
                dr["ordQtySum"] = order.Sum(r => r["ordQty"] == DBNull.Value ? 0 : (int)r["ordQty"]);
                // This replaces the key copied from the first line (order number plus sequence)
                // with the bare order number, so in this table ordNoKey is unique per row.
                dr["ordNoKey"] = order.Key;
                dtOrders.Rows.Add(dr);
            }
            return dtOrders;
        }

        /// <summary>
        /// 주문 상품줄 응답: 상품줄마다 한 줄 (MarketOrderSearchDtlEmptyTable_11st), ordNoKey = 주문번호 + 주문순서.
        /// </summary>
        private static DataTable OrderDetailSearch_Passing_11st(string _sXml, bool _bMsgYn)
        {
            // Order items sit under the root ns2:orders as repeated ns2:order elements; each
            // becomes one line row.
            DataTable dt = Passing_11st(MarketOrderSearchDtlEmptyTable_11st(), _sXml, "ns2:orders", "ns2:order", _bMsgYn);
            // The key joins the two values with no separator: order "123" with sequence "1" gives
            // "1231".
            if (dt != null)
                foreach (DataRow dr in dt.Rows)
                    dr["ordNoKey"] = dr["ordNo"].ToString() + dr["ordPrdSeq"].ToString();
            return dt;
        }

        /// <summary>
        /// 상품문의 응답: 문의마다 한 줄 (MarketQnAEmptyTable_11st).
        /// </summary>
        private static DataTable ProductQnA_Passing_11st(string _sXml)
        {
            // Q&A items sit under the root ns2:productQnas as ns2:productQna elements; errors are
            // never shown from here, because false is passed.
            return Passing_11st(MarketQnAEmptyTable_11st(), _sXml, "ns2:productQnas", "ns2:productQna", false);
        }

        /// <summary>
        /// 응답 XML의 _sRoot/_sItem 항목마다 _dtTable에 한 줄: 열과 같은 이름의 값을 옮긴다 (숫자 열의 빈 값은 0).
        /// 읽지 못하면 null (_bMsgYn이면 알림).
        /// </summary>
        private static DataTable Passing_11st(DataTable _dtTable, string _sXml, string _sRoot, string _sItem, bool _bMsgYn)
        {
            // Fills and returns the table it was given, so callers must pass a fresh table from
            // one of the schema methods.
            try
            {
                XmlDocument xd = new XmlDocument();
                xd.LoadXml(_sXml);
                // SerializeXmlNode names properties after elements with their prefixes, which is
                // why roots are looked up as "ns2:..." strings; a missing root yields null through
                // ?. instead of throwing.
                JToken items = JObject.Parse(JsonConvert.SerializeXmlNode(xd))[_sRoot]?[_sItem];
                // When the reply has no items, the empty table is returned, not null, so "no rows"
                // and "read failure" stay distinct.
                if (items == null)
                    return _dtTable;

                // The JSON conversion turns one child element into an object and repeated children
                // into an array, so a single item is wrapped in an array to iterate the same way.
                foreach (JToken jt in (items is JArray ? items.Children().ToArray() : new[] { items }))
                {
                    DataRow dr = _dtTable.NewRow();
                    foreach (DataColumn col in _dtTable.Columns)
                    {
                        // Elements with no matching column are ignored, and columns with no
                        // matching element stay DBNull.
                        JToken value = jt[col.ColumnName];
                        // Nested elements come through as objects or arrays and cannot fit a flat
                        // column, so they are left unset.
                        if (value == null || value.Type == JTokenType.Object || value.Type == JTokenType.Array)
                            continue;
                        // An empty element converts to a null JSON value whose text is "", which
                        // gives "" in string columns and 0 in numeric ones.
                        string sValue = value.ToString();
                        // Numeric text is parsed as an invariant-culture double and then converted
                        // to the column type: "1500" into an int column gives 1500, and "12.7"
                        // into an int column rounds to 13. Text that is not a number throws, and
                        // the whole table is lost through the catch.
                        if (col.DataType == typeof(string))
                            dr[col] = sValue;
                        else
                            dr[col] = Convert.ChangeType(sValue == string.Empty ? 0 : double.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture), col.DataType);
                    }
                    _dtTable.Rows.Add(dr);
                }
                return _dtTable;
            }
            catch (Exception ex)
            {
                // On failure the partly filled table is dropped and null returned; the message box
                // appears only when the caller asked for it.
                if (_bMsgYn)
                    MessageBox.Show(ex.Message, "확인");
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Returns the trimmed value only when it is a plain optionally negative decimal number: "
        /// 123 " gives "123", "-4.5" passes, "12a" gives "NULL". The result is inserted into SQL
        /// unquoted, and in SQL a comparison with NULL matches no rows.
        /// </summary>
        static string SqlNumber(string _sValue)
        {
            if (_sValue != null && Regex.IsMatch(_sValue.Trim(), @"^-?\d+(\.\d+)?$")) return _sValue.Trim();
            return "NULL";
        }

        /// <summary>
        /// Escapes text for a single-quoted SQL literal by doubling backslashes and single quotes,
        /// so O'Neil becomes O''Neil; null becomes an empty string.
        /// </summary>
        static string SqlText(string _sValue)
        {
            if (_sValue == null) return string.Empty;
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 판매자 상품코드로 상품매칭 여부 
        /// </summary>
        /// <param name="_sPCode"></param>
        /// <param name="sMappYn"></param>
        /// <param name="_iOmCode"></param>
        /// <returns></returns>
        public bool GetProdMappingYn(string _sPCode, int _iProdType, out string sMappYn, int _iOmCode = -1, string _sOptionPcode = "")
        {
            // Reports whether a seller product code is mapped: false with "미매핑" when the mapping
            // or stock lookup finds nothing, otherwise true with a status text.
            string sQry = string.Empty;
            string sResult = string.Empty;

            sQry = "SELECT * ";
            sQry = sQry + " FROM om_prod_sync ";
            // The site key defaults to -1 when not given, and the product and option codes pass
            // through SqlNumber, so a non-numeric code matches nothing.
            sQry = sQry + " WHERE om_key = " + _iOmCode.ToString();
            sQry = sQry + " AND om_pcode = " + SqlNumber(_sPCode);
            if (!string.IsNullOrEmpty(_sOptionPcode))
            {
                sQry = sQry + " AND om_opcode = " + SqlNumber(_sOptionPcode);
            }
            // The option code condition is added only when one is given, so without it every
            // option row of the product counts.
            DataTable dtMap = GVar.Db.GetDataTable(sQry, true);
            if (dtMap == null || dtMap.Rows.Count == 0)
            {
                sMappYn = "미매핑";
                return false;
            }

            // Stock rows come from the marketplace lookup for the same code; a null or empty
            // result also counts as unmapped even when local mapping rows exist.
            DataTable dtStock = OneProdSearchStock_11st(GVar.Db, _sPCode, false, true, _iOmCode);
            if (dtStock == null || dtStock.Rows.Count == 0)
            {
                sMappYn = "미매핑";
                return false;
            }

            // With one stock row any existing mapping counts as complete; otherwise the text
            // compares mapped rows with stock rows, such as 2 mapping rows and 3 stock rows giving
            // "2 / 3".
            if (dtStock.Rows.Count == 1) sMappYn = "매핑완료";
            else sMappYn = dtMap.Rows.Count.ToString() + " / " + dtStock.Rows.Count.ToString();
            return true;
        }

        /// <summary>
        /// 상품정보조회_11번가
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sPCode"></param>
        /// <param name="_bMsgYn"></param>
        /// <returns></returns>
        public DataTable OneProdSearch_11st(Database _db, string _sPCode, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1)
        {

            // Fetches one product with request code 10. It returns null when authentication fails
            // and an empty table when the reply is empty.
            DataTable dtReturn = null;
            DataTable dtTemp = null;
            string sResult = string.Empty;

            try
            {
                // Authentication is optional, but the call below always reads
                // Market11stOauthInfo.api_key, so without it the key set by an earlier call is
                // used.
                if (_bOauthYn)
                {
                    if (!OAuth11stInfo(_db, _iSiteKey))
                    {
                        return dtReturn;
                    }
                }
                sResult = Get11STOrdReturnXml(10, Market11stOauthInfo.api_key, _sPCode);
                if (!string.IsNullOrEmpty(sResult))
                {
                    // A copy of the single-product schema receives the rows, so the parsed table
                    // is never handed out directly.
                    dtReturn = MarketProdSearchOneEmptyTable_11st().Copy();
                    // The parser reports through its out table; ImportRow then copies each row's
                    // values into the copy by column name.
                    OneProdSearch_Passing_11st(sResult, _sPCode, out dtTemp);

                    if (dtTemp != null && dtTemp.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtTemp.Rows)
                        {
                            dtReturn.ImportRow(dr);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Without _bMsgYn the exception is swallowed and whatever is in dtReturn at that
                // point is returned: null, an empty table, or rows imported before the failure.
                if(_bMsgYn)
                {
                    MessageBox.Show(e.Message);
                    return null;
                }
            }

            return dtReturn;
        }

        /// <summary>
        /// ProdSycn_old
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sPCode"></param>
        /// <param name="_bMsgYn"></param>
        /// <returns></returns>
        public bool ProdSycn_Det_11st(Database _db, DataRow _dtRow, int _SiteKeyCode, string _sPcode, int _iProdType
            , out string _sMsg, bool _bOtpionYn = false, bool _bMsgYn = true, bool _bAuto = true)
        {
            // Replaces one row in om_prod_sync that links a local product code to a marketplace
            // product, or to a product option when _bOtpionYn is set. It returns false only when
            // an exception escapes.
            _sMsg = string.Empty;

            try
            {
                string sQry = string.Empty;
                // The stored autoyn flag is 0 for an automatic match and 1 for a manual one.
                int iAuto = 0;
                if (_bAuto) iAuto = 0;
                else iAuto = 1;

                // The option branch keys the row on site, marketplace product and option code, and
                // stores the option code and name as well.
                if (_bOtpionYn)
                {
                    // The lookup runs on the shared GVar.Db connection, while the delete and
                    // insert go through the _db passed in.
                    sQry = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and om_pcode = {1} and om_opcode = {2} ", _SiteKeyCode, SqlNumber(_dtRow["m_pcode"].ToString()), SqlNumber(_dtRow["m_opcode"].ToString()));
                    DataTable dtProdSync = GVar.Db.GetDataTable(sQry, true);
                    // An existing row is deleted first, so running this again for the same key
                    // leaves a single fresh row instead of a duplicate.
                    if (dtProdSync != null && dtProdSync.Rows.Count > 0)
                    {
                        _db.ExecuteNonQuery(string.Format(" DELETE FROM om_prod_sync WHERE om_key = {0} and om_pcode = {1} and om_opcode = {2} ", _SiteKeyCode, SqlNumber(_dtRow["m_pcode"].ToString()), SqlNumber(_dtRow["m_opcode"].ToString())));
                    }
                    // Here the marketplace codes are written as quoted text through SqlText, while
                    // the local product code goes through SqlNumber and becomes NULL if it is not
                    // numeric.
                    sQry = "INSERT INTO `om_prod_sync` (`om_key`, `pcode`, `om_pcode`, `om_opcode`, `om_pname`, `om_opname`, `autoyn`,`data_created`, `data_creator`, `data_updater`) VALUES (";
                    sQry += string.Format("{0}, {1}, '{2}', '{3}', '{4}', '{5}', {6}, now(), {7}, {8})", _SiteKeyCode, SqlNumber(_sPcode), SqlText(_dtRow["m_pcode"].ToString()), SqlText(_dtRow["m_opcode"].ToString()), SqlText(_dtRow["om_pname"].ToString()), SqlText(_dtRow["om_opname"].ToString()), iAuto, GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);

                    // The insert runs through the silent executor, and the method still returns
                    // true afterwards.
                    _db.ExecuteNonQuerySilent(sQry);
                }
                else
                {
                    // The non-option branch looks the row up by site, local product code and
                    // marketplace product code.
                    sQry = string.Format(" SELECT * FROM om_prod_sync WHERE om_key = {0} and pcode = {1} and om_pcode = {2} ", _SiteKeyCode, SqlNumber(_sPcode), SqlNumber(_dtRow["m_pcode"].ToString()));
                    DataTable dtProdSync = GVar.Db.GetDataTable(sQry, true);
                    if (dtProdSync != null && dtProdSync.Rows.Count > 0)
                    {
                        _db.ExecuteNonQuery(string.Format(" DELETE FROM om_prod_sync WHERE om_key = {0} and om_pcode = {1} and om_opcode = {2} ", _SiteKeyCode, SqlNumber(_dtRow["m_pcode"].ToString()), SqlNumber(_dtRow["m_opcode"].ToString())));
                    }
                    // This insert has no om_opcode or om_opname columns; the marketplace product
                    // code comes from the row's om_pcode field and is written unquoted.
                    sQry = "INSERT INTO `om_prod_sync` (`om_key`, `pcode`, `om_pcode`, `om_pname`, `autoyn`,`data_created`, `data_creator`, `data_updater`) VALUES (";
                    sQry += string.Format("{0}, {1}, {2}, '{3}', {4}, now(), {5}, {6})", _SiteKeyCode, SqlNumber(_sPcode), SqlNumber(_dtRow["om_pcode"].ToString()), SqlText(_dtRow["om_pname"].ToString()), iAuto, GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);

                    _db.ExecuteNonQuerySilent(sQry);
                }
				
            }

            catch
            {
                // Any failure in lookup, delete or insert ends here as false with _sMsg still
                // empty, so the caller gets no reason.
                return false;
            }
            return true;
        }

        /// <summary>
        ///  발주확인/발주미확인(neworder_approve)
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sOrdNo"></param>
        /// <param name="_sOrdSeq"></param>
        /// <param name="_sAddPrdYn"></param>
        /// <param name="_sAddPrdNo"></param>
        /// <param name="_sDlvNo"></param>
        /// <param name="_bMsgYn"></param>
        /// <returns></returns>
        public bool OrderStatusUpdate_11st(Database _db, string _sOrdNo, string _sOrdSeq, string _sAddPrdYn, string _sAddPrdNo
                                            , string _sDlvNo, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1)
        {
            // Sends the order confirmation request, code 12, for one order line.
            bool bReturn = false;
            string sResult = string.Empty;
            string sParam = string.Empty;
            try
            {
                // If authentication fails, this returns false before any request is made.
                if (_bOauthYn)
                {
                    if (!OAuth11stInfo(_db, _iSiteKey))
                    {
                        return bReturn;
                    }
                }
                // The five values form a slash-separated path in a fixed order: order number,
                // sequence, add-on flag, add-on product number, delivery number. An empty value
                // leaves an empty segment between slashes.
                sParam = _sOrdNo + "/" + _sOrdSeq + "/" + _sAddPrdYn + "/" + _sAddPrdNo + "/" + _sDlvNo;
                sResult = Get11STOrdReturnXml(12, Market11stOauthInfo.api_key, sParam);
                if (sResult != "")
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(sResult);
                    string xmlDocJson = JsonConvert.SerializeXmlNode(xmlDoc);
                    JObject joData = JObject.Parse(xmlDocJson); //주문
                    if (joData["ResultOrder"]["result_code"] == null || joData["ResultOrder"]["result_code"].ToString() == "0")
                    {
                        if(_bMsgYn)
                            MessageBox.Show(joData["ResultOrder"]["result_text"].ToString(), "확인");
                        bReturn = false;
                    }
                    else
                    {
                        bReturn = true;
                    }
                }
            }
            catch (WebException e)
            {
                // Only WebException is caught here; XML or JSON errors and missing elements
                // propagate to the caller.
                if(_bMsgYn)
                {
                    MessageBox.Show(e.Message);
                }
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// 발송처리(010)
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sSendDt"></param>
        /// <param name="_sDlvMthdCd"></param>
        /// <param name="_sDlvEtprsCd"></param>
        /// <param name="_sInvcNo"></param>
        /// <param name="_sDlvNo"></param>
        /// <param name="_bMsgYn"></param>
        /// <returns></returns>
        public bool DeliveryUpdate_11st(Database _db, string _sSendDt, string _sDlvMthdCd, string _sDlvEtprsCd
                                    , string _sInvcNo, string _sDlvNo, out string sErrMsg, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1)
        {
            // Registers shipment for one delivery with request code 13 and returns true only on
            // result code "0". On failure, sErrMsg carries the server's text or the raw reply.
            bool bReturn = false;
            string sResult = string.Empty;
            string sParam = string.Empty;
            sErrMsg = string.Empty;
            try
            {
                if (_bOauthYn)
                {
                    if (!OAuth11stInfo(_db, _iSiteKey))
                    {
                        return bReturn;
                    }
                }
                // The path order is send date, delivery method code, carrier code, invoice number,
                // delivery number; swapping values sends them in the wrong slots.
                sParam = _sSendDt + "/" + _sDlvMthdCd + "/" + _sDlvEtprsCd + "/" + _sInvcNo + "/" + _sDlvNo;
                sResult = Get11STOrdReturnXml(13, Market11stOauthInfo.api_key, sParam);
                // IsValidXml guards LoadXml, so a plain-text or empty reply goes to the else
                // branch and does not throw.
                if(!string.IsNullOrEmpty(sResult) && IsValidXml(sResult))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(sResult);
                    string xmlDocJson = JsonConvert.SerializeXmlNode(xmlDoc);
                    JObject joData = JObject.Parse(xmlDocJson); //주문
                    // A missing result_code is treated as a failure here.
                    if (joData["ResultOrder"]["result_code"] == null || joData["ResultOrder"]["result_code"].ToString() != "0")
                    {
                        sErrMsg = joData["ResultOrder"]["result_text"].ToString();
                        bReturn = false;
                    }
                    else
                    {
                        bReturn = true;
                    }
                }
                else
                {
                    // When the reply is not XML, its raw text becomes the error message, so
                    // sErrMsg may be empty if the reply was empty.
                    sErrMsg = sResult;
                    bReturn = false;
                }
            }
            catch (WebException e)
            {
                // Network errors set sErrMsg in every case; the message box is shown only when
                // requested, and other exception types reach the caller.
                if(_bMsgYn)
                {
                    MessageBox.Show(e.Message);
                }

                sErrMsg = e.Message;
                bReturn = false;
            }
            return bReturn;
        }


        ///////////////////////////////////////////////////////////////////////
        /// 프로덕트 Q & A  Start
        ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 상품 Q&A 조회
        /// </summary>
        /// <param name="_sKey"></param>
        /// <param name="_sStartDate"></param>
        /// <param name="_sEndDate"></param>
        /// <param name="_sAnswerStatus"></param>
        /// <returns></returns>
        public static DataTable ProductQnASelect_11st(string _sKey, string _sStartDate, string _sEndDate, string _sAnswerStatus)
        {
            // Lists product Q&A between two dates for one answer status with request code 14,
            // returning one row per question, or null on any error.
            try
            {
                DataTable dtReturn = null;

                string sResult = string.Empty;
                string sParam = string.Empty;

                // The parameter path is start date, end date, answer status; these are passed
                // through unchanged, so the caller must use the format the API expects.
                sParam = _sStartDate + "/" + _sEndDate + "/" + _sAnswerStatus;
                // The key is passed in directly instead of read from the stored OAuth info, so
                // this static method works without a prior authentication call.
                sResult = Get11STOrdReturnXml(14, _sKey, sParam);
                if (sResult != "")
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(sResult);
                    string xmlDocJson = JsonConvert.SerializeXmlNode(xmlDoc);
                    JObject joData = JObject.Parse(xmlDocJson); //주문
                    
                    // For this reply the error text is read from ns2:result_message; a missing
                    // result_code counts as success, as in the order lookup.
                    if (joData["ns2:productQnas"]["ns2:result_code"] != null && joData["ns2:productQnas"]["ns2:result_code"].ToString() != "0")
                    {
                        MessageBox.Show(joData["ns2:productQnas"]["ns2:result_message"].ToString(), "확인");
                        return dtReturn;
                    }

                    // The reply is parsed a second time by the generic mapper, which returns an
                    // empty table when no ns2:productQna items are present.
                    dtReturn = ProductQnA_Passing_11st(sResult);
                }
                return dtReturn;
            }
            catch
            {
                // Every failure, including a missing ns2:productQnas root, returns null without a
                // message.
                return null;
            }
        }
        

        /// <summary>
        /// 상품Q&A 답변등록/수정
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sBrdInfoNo"></param>
        /// <param name="_sPrdNo"></param>
        /// <param name="_sAnswerCont"></param>
        /// <param name="_bMsgYn"></param>
        /// <returns></returns>
        public bool ProductQnAUpdate_11st(Database _db, string _sBrdInfoNo, string _sPrdNo, string _sAnswerCont, bool _bMsgYn = false, bool _bOauthYn = false, int _iSiteKey = -1)
        {
            // Posts an answer to one Q&A post and returns true only when ClientMessage.resultCode
            // is "200".
            bool bReturn = false;
            string sResult = string.Empty;
            JObject joData = new JObject();
            string sParam;
            
            try
            {
                // When OAuth is requested and fails, this returns false before the answer is sent.
                if (_bOauthYn)
                {
                    if (!OAuth11stInfo(_db, _iSiteKey))
                    {
                        return bReturn;
                    }
                }
                // The path is post number then product number, as the API path segments expect.
                sParam = _sBrdInfoNo + "/" + _sPrdNo; //게시물번호 + 상품번호
                // The call goes through Put11stQnAUpdate rather than Get11STOrdReturnXml, because
                // this update is a PUT carrying an XML body.
                sResult = Put11stQnAUpdate(Market11stOauthInfo.api_key, sParam, _sAnswerCont);
                if (sResult != "")
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(sResult);
                    string xmlDocJson = JsonConvert.SerializeXmlNode(xmlDoc);
                    joData = JObject.Parse(xmlDocJson); //파싱데이터
                    // A failed update always shows the server message, whether or not _bMsgYn is
                    // set.
                    if (joData["ClientMessage"]["resultCode"] == null || joData["ClientMessage"]["resultCode"].ToString() != "200")
                    {
                        MessageBox.Show(joData["ClientMessage"]["message"].ToString(), "확인");
                        bReturn = false;
                    }
                    else
                    {
                        bReturn = true;
                    }
                }
            }

            catch (WebException e)
            {
                // Only network errors are caught; a parse error or a missing ClientMessage element
                // propagates.
                if(_bMsgYn) MessageBox.Show(e.Message);
                bReturn = false;
            }

            return bReturn;
        }

        public string Put11stQnAUpdate(string _sKey, string _sParam, string _sAnswer)
        {
            // Sends the answer through a relay script rather than calling the marketplace
            // directly: the relay receives the target URL, the API key and the XML body as form
            // fields. Any exception gives null.
            try
            {
                string sUrl = string.Empty;

                //11번가 상품Q&A 답변등록/수정
                sUrl = "http://api.11st.co.kr/rest/prodqnaservices/prodqnaanswer/";
                // The parameter path is appended directly after the fixed base, so it must not
                // start with a slash.
                sUrl += _sParam;

                // The relay address is MJ_URL plus a fixed script name.
                string siteMJUrl = MJ_URL + "Put11st-api.php";
                // The form body starts with "&", so the first field also carries a leading
                // separator.
                string postData = string.Format("&url={0}&openapikey={1}", sUrl, _sKey);

                // The answer text is inserted into the XML body and form data as is, with no
                // escaping or encoding.
                postData += "&param=<ProductQna><answerCont>" + _sAnswer + "</answerCont></ProductQna>";
                string modAddr = string.Empty;

                // The UTF-8 and EUC-KR encodings are passed to the shared post helper; modAddr is
                // always empty here.
                return NetUtil.GetWebPostResult(siteMJUrl, postData, Encoding.UTF8, Encoding.GetEncoding("euc-kr"), false, modAddr);

            }
            catch (Exception)
            {
                // Any failure here returns null, which the caller compares with "", so a null
                // still goes on to XML parsing.
                return null;
            }
        }

        /// <summary>
        /// 사이트키 조회 test용 function
        /// </summary>
        /// <param name="_sKeyCode"></param>
        /// <returns></returns>
        public DataRow Set11stKeyTable(string _sKeyCode)
        {
            // Reads one row of API keys and token data from om_sitekey for a numeric site code.
            DataTable dt = null;
            string sQry = string.Empty;

            sQry = "SELECT a.code, a.key1, a.key2, a.accesstoken, a.expires_at FROM om_sitekey AS a";
            sQry += " WHERE";
            // A code that is not numeric becomes "= NULL", which matches no row, so the method
            // returns null.
            sQry += " a.code = " + SqlNumber(_sKeyCode);
            dt = GVar.Db.GetDataTable(sQry, true);
            // A missing row and a failed query both give null.
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }

            // Only the first row is returned if the code matches more than one.
            return dt.Rows[0];
        }
    }
}
