/*
 * Supports syncing a sales channel with the local database. It builds empty DataTable schemas for
 * order details and code lookups, reads the stored partner and API keys, turns channel code values
 * into Korean labels, and rewrites the local mapping tables godo5_prod and godo5_delivery from API
 * search results. Every database call goes through the shared GVar.Db, and the current
 * GVar.LoginUser code stamps the rows that are created or updated. SQL is built by string
 * concatenation. Text values pass through EscapeSqlText and numeric values through SqlNumber,
 * while key and pcode arguments are appended as given. ProdSyncCheckYn runs in three steps: it
 * cleans up existing mappings, calls the product searches, then inserts or updates a single
 * matching row.
 */
namespace J3Main.BaseClasses
{
    using System;
    using System.Data;
    using System.Data.Odbc;
    using System.Globalization;
    using System.IO;
    using System.Windows;
    using MjLib;
    using MjLib.DB;
    using J3Main.Properties;
    using MjWpfForms;

    public static partial class ModGodo5
    {
        /// <summary>
        /// 주문상세조회-빈테이블
        /// </summary>
        public static DataTable GetGodo5OrderDetailSerchEmptyTable()
        {
            // Each row of this schema carries order-level fields, then detail_-prefixed fields for
            // one ordered item, then gift, invoice and packing fields, so order header values
            // repeat on every item row of the same order. Amounts and counts are typed double and
            // the packing counts int. A value assigned to these columns must therefore convert to
            // that type, or the DataRow setter throws.
            DataTable table11 = new DataTable();
            table11.Columns.Add(new DataColumn("orderNo", typeof(string)));                                //주문번호
            table11.Columns.Add(new DataColumn("mallSno", typeof(string)));                                 //상점번호
            table11.Columns.Add(new DataColumn("memNo", typeof(string)));                                  //아이디
            table11.Columns.Add(new DataColumn("apiOrderGoodsNo", typeof(string)));                         //PG 주문상품 번호(에스크로주문인 경우 입력, B001~)
            table11.Columns.Add(new DataColumn("orderStatus", typeof(string)));                             //결제상태코드
            table11.Columns.Add(new DataColumn("orderStatusNm", typeof(string)));                           //결제상태명
            table11.Columns.Add(new DataColumn("orderIp", typeof(string)));                                 //주문자ip주소
            table11.Columns.Add(new DataColumn("orderChannelFl", typeof(string)));                         //주문채널
            table11.Columns.Add(new DataColumn("orderChannelFlNm", typeof(string)));                       //주문채널명
            table11.Columns.Add(new DataColumn("orderTypeFl", typeof(string)));                             //주문 초기 유입 채널 타입(pc, mobile, write)
            table11.Columns.Add(new DataColumn("orderTypeFlNm", typeof(string)));                           //주문 초기 유입 채널 타입명
            table11.Columns.Add(new DataColumn("orderEmail", typeof(string)));                              //주문 이메일
            table11.Columns.Add(new DataColumn("orderGoodsNm", typeof(string)));                            //주문상품명(전채주문상품, 개별주문상품명 폼과 동일 '상품명 외 x개' 형태로 출력됨 '상품명 외 1건' 이런식으로 출력)
            table11.Columns.Add(new DataColumn("orderGoodsCnt", typeof(double)));                           //주문상품건수
            table11.Columns.Add(new DataColumn("settlePrice", typeof(double)));                             //총주문상품금액(상품별 할인, 옵션가격, 텍스트옵션 금액 포함)
            table11.Columns.Add(new DataColumn("taxSupplyPrice", typeof(double)));                          //과세상품 금액
            table11.Columns.Add(new DataColumn("taxVatPrice", typeof(double)));                             //과세상품 부가세
            table11.Columns.Add(new DataColumn("taxFreePrice", typeof(double)));                            //비과세상품 금액
            table11.Columns.Add(new DataColumn("realTaxSupplyPrice", typeof(double)));                      //실결제 과세금액(과세금액계 - 주문서쿠폰할인)
            table11.Columns.Add(new DataColumn("realTaxVatPrice", typeof(double)));                         //실결제 과세부가세(과세금액계 - 주문서쿠폰할인)
            table11.Columns.Add(new DataColumn("realTaxFreePrice", typeof(double)));                        //실결제 비과세 금액
            table11.Columns.Add(new DataColumn("useMileage", typeof(double)));                              //총 사용 마일리지(주문서마일리지 + 배송비마일리지 + 주문서전체에 대한 쿠폰사용쿠폰)
            table11.Columns.Add(new DataColumn("useDeposit", typeof(double)));                              //총 사용 예치금(주문서예치금(사용한합  - 취소한합))
            table11.Columns.Add(new DataColumn("totalGoodsPrice", typeof(double)));                         //총 상품금액(상품별 할인, 옵션가격, 텍스트옵션 금액 포함)
            table11.Columns.Add(new DataColumn("totalDeliveryCharge", typeof(double)));                     // 총 배송금액 = 총 배송비 - 총 배송할인(추가배송비 포함한 금액)
            table11.Columns.Add(new DataColumn("totalGoodsDcPrice", typeof(double)));                       // 총 상품 할인금액 = 상품 중복할인을 포함한 모든 상품에 할인된 금액의 총합
            table11.Columns.Add(new DataColumn("totalMemberDcPrice", typeof(double)));                      // 총 기본 할인(회원) 금액 = 상품 중복할인을 포함한 회원할인의 총합
            table11.Columns.Add(new DataColumn("totalMemberOverlapDcPrice", typeof(double)));               // 총 추가 할인(회원) 금액 = 상품 중복할인을 포함한 회원할인의 총합
            table11.Columns.Add(new DataColumn("totalCouponGoodsDcPrice", typeof(double)));                 // 총 상품 쿠폰 할인금액 = 쿠폰으로 인하여 할인된 상품 합(상품별 쿠폰할인가격 * 수량)
            table11.Columns.Add(new DataColumn("totalCouponOrderDcPrice", typeof(double)));                 // 총 주문서 쿠폰 할인금액 = 주문 건에 쿠폰으로 인하여 할인된 금액
            table11.Columns.Add(new DataColumn("totalCouponDeliveryDcPrice", typeof(double)));              // 총 배송비 쿠폰 할인금액 = 쿠폰으로 인하여 할인된 배송비
            table11.Columns.Add(new DataColumn("totalMileage", typeof(double)));                            // 총 적립한 마일리지 = 상품, 구매금액, 쿠폰 적립 마일리지 합
            table11.Columns.Add(new DataColumn("totalGoodsMileage", typeof(double)));                       // 총 상품 적립 마일리지 = 상품 구매금액에 대해 적립된 마일리지
            table11.Columns.Add(new DataColumn("totalMemberMileage", typeof(double)));                      // 총 추가(회원) 적립 마일리지 = 회원 추가 적립 마일리지
            table11.Columns.Add(new DataColumn("totalCouponGoodsMileage", typeof(double)));                 // 총 상품 쿠폰 적립 마일리지 = 쿠폰으로 인해 상품에 적립되어진 마일리지
            table11.Columns.Add(new DataColumn("totalCouponOrderMileage", typeof(double)));                 // 총 주문서 쿠폰 적립 마일리지 = 쿠폰으로 인해 주문서에 적립되어진 마일리지
            table11.Columns.Add(new DataColumn("totalEnuriDcPrice", typeof(double)));                       // 에누리
            table11.Columns.Add(new DataColumn("firstSaleFl", typeof(string)));                             // 신규구매(처음 주문)
            table11.Columns.Add(new DataColumn("settleKind", typeof(string)));                              // 결재수단(PG 및 각 간편결재) 코드
            table11.Columns.Add(new DataColumn("settleKindNm", typeof(string)));                            // 결재수단(PG 및 각 간편결재) 명
            table11.Columns.Add(new DataColumn("bankName", typeof(string)));                                // 은행명
            table11.Columns.Add(new DataColumn("accountNumber", typeof(string)));                           // 계좌번호
            table11.Columns.Add(new DataColumn("depositor", typeof(string)));                               // 입금자
            table11.Columns.Add(new DataColumn("multiShippingFl", typeof(string)));                         // 복수 배송지 사용 여부 ( y, n)
            table11.Columns.Add(new DataColumn("paymentDt", typeof(string)));                               // 결재일자
            table11.Columns.Add(new DataColumn("cancelDt", typeof(string)));                                // 주문취소, 반품의 처리일자
            table11.Columns.Add(new DataColumn("invoiceDt", typeof(string)));                               // 택배 송장번호 등록 일자
            table11.Columns.Add(new DataColumn("deliveryDt", typeof(string)));                              // 배송 중 날짜 (교환: 재배송중)
            table11.Columns.Add(new DataColumn("deliveryCompleteDt", typeof(string)));                      // 배송완료 날짜
            table11.Columns.Add(new DataColumn("finishDt", typeof(string)));                                // 거래완료날짜
            table11.Columns.Add(new DataColumn("memId", typeof(string)));                                   // 회원 아이디
            table11.Columns.Add(new DataColumn("orderName", typeof(string)));                               // 주문자명
            table11.Columns.Add(new DataColumn("orderInfoEmail", typeof(string)));                          // 주문자 이메일
            table11.Columns.Add(new DataColumn("orderPhone", typeof(string)));                              // 주문자 일반전화
            table11.Columns.Add(new DataColumn("orderCellPhone", typeof(string)));                          // 주문자 휴대전화
            table11.Columns.Add(new DataColumn("orderZipcode", typeof(string)));                            // (구)주문자 우편번호
            table11.Columns.Add(new DataColumn("orderZonecode", typeof(string)));                           // (신)주문자 우편번호
            table11.Columns.Add(new DataColumn("orderAddress", typeof(string)));                            // 주문자 주소
            table11.Columns.Add(new DataColumn("orderAddressSub", typeof(string)));                         // 주문자 나머지주소
            table11.Columns.Add(new DataColumn("receiverName", typeof(string)));                            // 받는분 이름
            table11.Columns.Add(new DataColumn("receiverPhone", typeof(string)));                           // 받는분 일반전화
            table11.Columns.Add(new DataColumn("receiverCellPhone", typeof(string)));                       // 받는분 휴대전화
            table11.Columns.Add(new DataColumn("receiverZipcode", typeof(string)));                         // (구)받는분 우편번호
            table11.Columns.Add(new DataColumn("receiverZonecode", typeof(string)));                        // (신)받는분 우편번호
            table11.Columns.Add(new DataColumn("receiverAddress", typeof(string)));                         // 받는분 주소
            table11.Columns.Add(new DataColumn("receiverAddressSub", typeof(string)));                      // 받는분 나머지주소
            table11.Columns.Add(new DataColumn("orderMemo", typeof(string)));                               // 배송 메모
            table11.Columns.Add(new DataColumn("deliveryFixFl", typeof(string)));                           // 기본배송정책
            table11.Columns.Add(new DataColumn("deliveryCollectFl", typeof(string)));                       // 배송비 결제수단 Enum: ['pre='선결제'/'later'=>'착불']
            table11.Columns.Add(new DataColumn("deliveryCharge", typeof(double)));                          // 기본배송비
            table11.Columns.Add(new DataColumn("deliveryPolicyCharge", typeof(double)));                    // 무료배송비 조건 금액 (무료배송 금액)
            table11.Columns.Add(new DataColumn("deliveryAreaCharge", typeof(double)));                      // 지역별 추가배송비
            // detail_sno is kept as string even though it is a number, so it can be matched as
            // text against the per-item identifiers.
            table11.Columns.Add(new DataColumn("detail_sno", typeof(string)));                              // 주문상품 번호(상품별 쿠폰/마일리지 할인 등, 취소, 환불, 상태변경 시 이 번호로 상태 적용)
            table11.Columns.Add(new DataColumn("detail_type", typeof(string)));                             // 주문상품 타입(goods:일반주문상품,add_goods:추가상품)
            table11.Columns.Add(new DataColumn("detail_orderStatus", typeof(string)));                      // 주문상품상태(결제시도,결제완료,상품준비중,구매발주,상품입고,상품출고,배송중,배송완료,환불접수,환불보류,환불회수완료,환불완료,반품접수,반송중,반품보류,반품회수완료,자동취소,품절취소,관리자취소,고객취소요청,무통장입금(가상계좌)미입금,취소,고객결제중단,결제실패,입금대기,추가입금대기,추가결제완료,추가배송중,추가배송완료,교환접수,반송중,재배송중,교환보류,교환추가완료,교환완료,지연환불처리중,지연환불처리완료,구매확정,외상결제)
            table11.Columns.Add(new DataColumn("detail_orderStatusCode", typeof(string)));                  // 주문상품상태코드(p1,d1,g1
            table11.Columns.Add(new DataColumn("detail_invoiceCompanySno", typeof(string)));                // 택배사 고유번호
            table11.Columns.Add(new DataColumn("detail_invoiceCompany", typeof(string)));                   // 운송장 번호 택배사명
            table11.Columns.Add(new DataColumn("detail_invoiceNo", typeof(string)));                        // 운송장번호
            table11.Columns.Add(new DataColumn("detail_goodsNo", typeof(string)));                          // 상품번호(PriKey)
            table11.Columns.Add(new DataColumn("detail_goodsCd", typeof(string)));                          // 자체상품코드
            table11.Columns.Add(new DataColumn("detail_optionSno", typeof(string)));                        // 상품옵션고유번호
            table11.Columns.Add(new DataColumn("detail_goodsNm", typeof(string)));                          // 상품명
            table11.Columns.Add(new DataColumn("detail_optionNm", typeof(string)));                         // 상품옵션명
            // detail_goodsCnt is the quantity that the optional detail_goodsCnt_edit column added
            // below sits beside.
            table11.Columns.Add(new DataColumn("detail_goodsCnt", typeof(double)));                         // 상품수량
            table11.Columns.Add(new DataColumn("detail_goodsPrice", typeof(double)));                       // 상품판매금액
            table11.Columns.Add(new DataColumn("detail_optionPrice", typeof(double)));                      // 추가옵션들 가격 합(상품 수량 제외 단가금액)
            table11.Columns.Add(new DataColumn("detail_optionTextPrice", typeof(double)));                  // 추가문구들 가격 합(상품 상수량 제외 단가금액)
            table11.Columns.Add(new DataColumn("detail_goodsDcPrice", typeof(double)));                     // 상품 할인 총 합(상품 자체만의 할인)
            table11.Columns.Add(new DataColumn("detail_memberDcPrice", typeof(double)));                    // 회원등급 할인 총 합(회원등급 할인)
            table11.Columns.Add(new DataColumn("detail_memberOverlapDcPrice", typeof(double)));             // 회원등급 추가 할인 총 합(회원기본할인 후 추가 할인)
            table11.Columns.Add(new DataColumn("detail_couponGoodsDcPrice", typeof(double)));               // 쿠폰 상품 할인 총 합(개별 상품에 적용된 쿠폰의 할인합)
            table11.Columns.Add(new DataColumn("detail_goodsMileage", typeof(double)));                     // 상품 구매 시 적립 마일리지 총 합(마일리지 기본 정책 + 상품 개별 정책)
            table11.Columns.Add(new DataColumn("detail_memberMileage", typeof(double)));                    // 회원 추가 적립 총 합(상품 구매 시)
            table11.Columns.Add(new DataColumn("detail_couponGoodsMileage", typeof(double)));               // 쿠폰상품 추가 적립 총 합(개별 상품에 적용된 쿠폰에 의한 적립금합)
            table11.Columns.Add(new DataColumn("detail_enuri", typeof(double)));                            // 에누리 합
            table11.Columns.Add(new DataColumn("detail_cancelDt", typeof(string)));                         // 취소일
            table11.Columns.Add(new DataColumn("detail_paymentDt", typeof(string)));                        // 결제시동 
            table11.Columns.Add(new DataColumn("detail_invoiceDt", typeof(string)));                        // 송장등록 
            table11.Columns.Add(new DataColumn("detail_deliveryDt", typeof(string)));                       // 배송시작(배송중)
            table11.Columns.Add(new DataColumn("detail_deliveryCompleteDt", typeof(string)));               // 배송완료
            table11.Columns.Add(new DataColumn("detail_finishDt", typeof(string)));                         // 거래완료
            table11.Columns.Add(new DataColumn("detail_pcode", typeof(string)));                            // 제품번호(goods_no || '^|^' || sno)
            table11.Columns.Add(new DataColumn("detail_pname", typeof(string)));                            // 제품명
            table11.Columns.Add(new DataColumn("detail_pnorm", typeof(string)));                            // 규격
            // detail_tax_type is the only int-typed detail column, so it must be filled with a
            // whole number rather than text.
            table11.Columns.Add(new DataColumn("detail_tax_type", typeof(int)));                            // 세금형태 1공급가 2부가세 3면세           
            table11.Columns.Add(new DataColumn("presentTitle", typeof(string)));                            // 사은품 지급 내역
            table11.Columns.Add(new DataColumn("giftNo", typeof(string)));                                  // 사은품 일련번호
            table11.Columns.Add(new DataColumn("giftCd", typeof(string)));                                  // 사은품 코드
            table11.Columns.Add(new DataColumn("giftNm", typeof(string)));                                  // 사은품 명
            table11.Columns.Add(new DataColumn("giftCnt", typeof(double)));                                 // 수량
            table11.Columns.Add(new DataColumn("invoicenum", typeof(string)));                              // 운송장번호                        
            // packqty and bowlpackqty are int, so a fractional value assigned here fails
            // conversion instead of being rounded.
            table11.Columns.Add(new DataColumn("packqty", typeof(int)));                              // 포장수
            table11.Columns.Add(new DataColumn("bowlpackqty", typeof(int)));                              // 국물포장수
            table11.Columns.Add(new DataColumn("detail_divisionUseMileage", typeof(double)));               // 개별상품적용 총 사용 마일리지
            table11.Columns.Add(new DataColumn("detail_divisionGoodsDeliveryUseDeposit", typeof(double)));  // 개별 상품에 부과된 배송비를 결제하기 위해 사용된 예치금의 합(품목별 배송비 결제에 사용된 예치금의 합)
            table11.Columns.Add(new DataColumn("detail_divisionGoodsDeliveryUseMileage", typeof(double)));  // 개별 상품에 부과된 배송비를 결제하기 위해 사용된 마일리지의 합(품목별 배송비 결제에 사용된 마일리지의 합)
            table11.Columns.Add(new DataColumn("detail_divisionCouponOrderDcPrice", typeof(double)));       // 개별 상품에 적용된 주문쿠폰 할인의 합 (상품 수량에 의한 주문쿠폰 상품 할인금액의 합)
            table11.Columns.Add(new DataColumn("detail_divisionUseDeposit", typeof(double)));               // 개별 상품 적용 총 사용 예치금
            table11.Columns.Add(new DataColumn("detail_divisionCouponOrderMileage", typeof(double)));       // 개별 상품에 적용된 주문쿠폰에 의한 적립예정마일리지 합 (상품 수량에 의한 주문쿠폰 상품 마일리지합)            

            // The extra column exists only when the database user equals one of three fixed names.
            // For any other user the column is absent, and reading row["detail_goodsCnt_edit"]
            // throws ArgumentException, so code that touches it must check Columns.Contains first.
            if (GVar.Db.DbUser == "gain" || GVar.Db.DbUser == "gain5" || GVar.Db.DbUser == "cqfood1981")
            {
                table11.Columns.Add(new DataColumn("detail_goodsCnt_edit", typeof(double)));
            }
            // A fresh table is returned on every call, so callers can fill and modify it without
            // affecting each other.
            return table11;
        }

        /// <summary>
        /// 코드조회-빈테이블
        /// </summary>
        /// <returns></returns>
        public static DataTable GetGodo5CodeEmptyTable()
        {
            // Both columns are string and named code and codename; SyncDelivery reads exactly
            // these two names from the code search result.
            return new DataTable
            {
                Columns = { new DataColumn("code", typeof(string)), new DataColumn("codename", typeof(string)) }
            };
        }

        /// <summary>
        /// 로컬 XML파일 삭제
        /// </summary>
        private static void DelLocalXml(string _sFullName)
        {
            // File.Exists returns false for a null or empty path, so those inputs do nothing. Any
            // exception from the delete, such as a locked file or missing permission, is
            // swallowed, so callers cannot tell whether the file is gone.
            try
            {
                if (File.Exists(_sFullName)) new FileInfo(_sFullName).Delete();
            }
            catch { }
        }

        /// <summary>
        /// 고도몰5Key 기초정보 확인
        /// </summary>
        /// <returns></returns>
        public static bool CheckApiYn()
        {
            // GetRowCount is asked for the row count of godo5_key; any positive count means at
            // least one key record is registered and yields true, and zero yields false.
            if (GVar.Db.GetRowCount("godo5_key", "") > 0) return true;
            else return false;
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSqlText(string _sValue)
        {
            // null becomes an empty string, so a missing value is written as an empty quoted
            // literal '' rather than breaking the statement.
            if (_sValue == null) return string.Empty;
            // Backslashes are doubled for servers that treat a backslash as an escape inside
            // string literals, and single quotes are doubled per standard SQL. For example,
            // O'Neil\A becomes O''Neil\\A.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// SQL 숫자 값 변환
        /// </summary>
        private static string SqlNumber(object _oValue)
        {
            // Converting through invariant culture keeps the decimal point a dot whatever the PC's
            // regional settings, so the value never gains a comma separator inside the SQL text.
            string sValue = Convert.ToString(_oValue, CultureInfo.InvariantCulture);
            // Parsing with NumberStyles.Float accepts a sign, a decimal point and an exponent, and
            // re-formatting as decimal drops the exponent form. For example, a double 1.5E3
            // becomes "1500" and 12500.0 becomes "12500". A DBNull or null value converts to an
            // empty string, and decimal.Parse throws FormatException on it. That exception reaches
            // the caller's catch; optionPrice is tested for empty before this call for that
            // reason.
            return decimal.Parse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 고도몰5 상품 제휴코드수집
        /// </summary>
        public static bool ProdSyncCheckYn(string _sGodoKey, string _sPartner_key, string _sApi_key, string _sPcode, string _sPcode2, string _sGodoCode)
        {
            try
            {
                // bReturn is never changed after this point, so the method returns true whenever
                // no exception occurs. bReturn2 decides whether the row lookup below also matches
                // the option code.
                bool bReturn = true;
                bool bReturn2 = true;
                string sSql = string.Empty;

                DataTable table = null;
                DataTable table2 = null;
                #region 쿼리 중복상품 가려내기

                // This query finds g5_pmcode/g5_pdcode pairs that occur more than once under this
                // key and pcode, meaning the same channel product and option was mapped several
                // times.
                sSql = "SELECT a.g5_pmcode, a.g5_pdcode FROM";
                sSql += " (";
                sSql += " SELECT a.g5_pmcode, a.g5_pdcode";
                sSql += " FROM godo5_prod AS a";
                sSql += " WHERE";
                sSql += " a.g5_kcode = " + _sGodoKey;
                sSql += " AND a.pcode = " + _sPcode;
                sSql += " ) AS a";
                sSql += " GROUP BY a.g5_pmcode, a.g5_pdcode";
                sSql += " HAVING COUNT(*) > 1";

                table = GVar.Db.GetDataTable(sSql);
                if (table.Rows.Count > 0)
                {
                    // Each duplicated pair is deleted under the key without a pcode condition.
                    // Every copy is removed, not just the extras, including copies mapped to other
                    // pcodes.
                    foreach (DataRow row in table.Rows)
                    {
                        sSql = "DELETE FROM godo5_prod WHERE g5_kcode = " + _sGodoKey;
                        sSql += " AND g5_pmcode = '" + EscapeSqlText(row["g5_pmcode"].ToString()) + "'";
                        sSql += " AND g5_pdcode = '" + EscapeSqlText(row["g5_pdcode"].ToString()) + "'";
                        GVar.Db.ExecuteNonQuerySilent(sSql);
                    }
                }
                table = null;

                // After deduplication, every mapping of this pcode with autoyn = 0 is removed.
                // Rows with any other autoyn value survive, and the update branch below can find
                // them again.
                sSql = "DELETE FROM godo5_prod WHERE g5_kcode = " + _sGodoKey + "  AND pcode = " + _sPcode;
                sSql += " AND autoyn = 0";
                GVar.Db.ExecuteNonQuerySilent(sSql);

                #endregion

                // An empty channel code ends the method after the cleanup and returns true, which
                // leaves the pcode with no autoyn = 0 mapping. A null code is not equal to "" and
                // continues to the search.
                if (_sGodoCode == "") return bReturn;

                #region 상품리스트조회

                // The search result can be null; the code after this handles a null table, so a
                // failed search does not stop the add-product merge.
                table = GodoProdSearch(_sPartner_key, _sApi_key, "", "", _sGodoCode);

                #endregion

                #region 다중상품 리스트업

                table2 = GodoAddProdSearch(_sPartner_key, _sApi_key, _sGodoCode);
                // Rows from the add-product search are appended to the main result so both kinds
                // of product are matched by the same filter below.
                if (table2 != null && table2.Rows.Count > 0)
                {
                    // When the main search returned nothing, a copy of the empty product schema
                    // gives the add-product rows a table with the same column names to land in.
                    if (table == null) table = GetGodo5ProdSerchEmptyTable().Copy();

                    for (int i = 0; i < table2.Rows.Count; i++)
                    {
                        DataRow dr2 = table2.Rows[i];
                        // Values are copied by column name, so the add-product result and the
                        // product schema must both have every column listed here, or the indexer
                        // throws and the method returns false.
                        DataRow newRow = table.NewRow();
                        newRow["goodsNo"] = dr2["goodsNo"];
                        newRow["goodsNm"] = dr2["goodsNm"];
                        newRow["goodsNmMain"] = dr2["goodsNmMain"];
                        newRow["goodsCd"] = dr2["goodsCd"];
                        newRow["taxFreeFl"] = dr2["taxFreeFl"];
                        newRow["totalStock"] = dr2["totalStock"];
                        newRow["goodsPrice"] = dr2["goodsPrice"];
                        newRow["fixedPrice"] = dr2["fixedPrice"];
                        newRow["costPrice"] = dr2["costPrice"];
                        newRow["optionFl"] = dr2["optionFl"];
                        newRow["sno"] = dr2["sno"];
                        newRow["optionValue1"] = dr2["optionValue1"];
                        newRow["optionValue2"] = dr2["optionValue2"];
                        newRow["optionValue3"] = dr2["optionValue3"];
                        newRow["optionValue4"] = dr2["optionValue4"];
                        newRow["optionValue5"] = dr2["optionValue5"];
                        newRow["optionCode"] = dr2["optionCode"];
                        newRow["optionPrice"] = dr2["optionPrice"];
                        newRow["stockCnt"] = dr2["stockCnt"];
                        table.Rows.Add(newRow);
                    }
                }
                #endregion

                #region 옵션상품수 세기

                // With no rows at all, nothing is inserted or updated and the method still returns
                // true.
                if (table != null)
                {
                    // A single row whose optionFl is not "y" is treated as a product without
                    // options. With two or more rows, bReturn2 stays true and the option code
                    // takes part in the match.
                    if (table.Rows.Count == 1)
                    {
                        if (table.Rows[0]["optionFl"].ToString() == "y") bReturn2 = true;
                        else bReturn2 = false;
                    }

                    if (table.Rows.Count > 0) 
                    {
                        string sFilter = string.Empty;

                        sFilter = string.Empty;
                        // Single quotes are doubled because the filter is a DataTable expression,
                        // in which a quote inside a string literal is written twice. A null
                        // channel code is treated as empty.
                        sFilter = "goodsCd = '" + (_sGodoCode ?? "").Replace("'", "''") + "'";
                        // For products with options, the caller's second code is compared with the
                        // row's optionCode.
                        if (bReturn2) sFilter += " AND optionCode = '" + (_sPcode2 ?? "").Replace("'", "''") + "'";
                        else
                        {
                            sFilter += " AND optionCode is null ";
                            sFilter += " or optionCode = '' ";
                        }

                        // Select evaluates the expression over the merged table and returns the
                        // matching rows in an array.
                        DataRow[] rows = table.Select(sFilter);
                        // Only exactly one match is written. Zero or several matches leave the
                        // pcode without an autoyn = 0 mapping, yet the method still returns true.
                        if (rows.Length == 1)
                        {
                            #region SQL입력실행
                            // The count checks whether a surviving mapping for the same key,
                            // pcode, channel product and option row already exists. The autoyn = 0
                            // rows were deleted above, so any row found here carries another
                            // autoyn value.
                            sSql = "SELECT COUNT(*) AS cnt FROM godo5_prod AS a";
                            sSql += " WHERE";
                            sSql += " a.g5_kcode = " + _sGodoKey;
                            sSql += " AND a.pcode = " + _sPcode;
                            sSql += " AND a.g5_pmcode = '" + EscapeSqlText(rows[0]["goodsNo"]?.ToString()) + "'";
                            sSql += " AND a.g5_pdcode = '" + EscapeSqlText(rows[0]["sno"]?.ToString()) + "'";

                            // ExecuteScalar's result is parsed as an int, and a non-numeric result
                            // throws into the outer catch. A count of exactly 1 reuses the row.
                            // Any other count, including 0, falls through to an insert.
                            if (int.Parse(GVar.Db.ExecuteScalar(sSql)) == 1)
                            {
                                // The existing row is switched to autoyn = 0 and stamped with the
                                // current user, so no second mapping row is added.
                                sSql = "UPDATE godo5_prod AS a SET";
                                sSql += " a.autoyn = 0";
                                sSql += " , a.data_updater = " + GVar.LoginUser.UserCode.ToString();
                                sSql += " WHERE";
                                sSql += " a.g5_kcode = " + _sGodoKey;
                                sSql += " AND a.pcode = " + _sPcode;
                                sSql += " AND a.g5_pmcode = '" + EscapeSqlText(rows[0]["goodsNo"]?.ToString()) + "'";
                                sSql += " AND a.g5_pdcode = '" + EscapeSqlText(rows[0]["sno"]?.ToString()) + "'";
                                GVar.Db.ExecuteNonQuerySilent(sSql);
                            }
                            else
                            {
                                // autoyn is not in the column list, so a new row receives the
                                // table's default for it. g5_opname takes only the first option
                                // value, and g5_tax_yn takes the raw taxFreeFl flag.
                                sSql = string.Format("INSERT INTO {0} (" + "g5_kcode, pcode, g5_pmcode, g5_pdcode, g5_pname, g5_opname, g5_goodsPrice," + "g5_fixedPrice, g5_costPrice, g5_optionPrice, g5_tax_yn, data_created, data_creator, data_updater) VALUES (", "godo5_prod");
                                sSql += " " + _sGodoKey;
                                sSql += ", " + _sPcode;
                                sSql += ", '" + EscapeSqlText(rows[0]["goodsNo"]?.ToString()) + "'";
                                sSql += ", '" + EscapeSqlText(rows[0]["sno"]?.ToString()) + "'";
                                sSql += ", '" + EscapeSqlText(rows[0]["goodsNm"]?.ToString()) + "'";
                                sSql += ", '" + EscapeSqlText(rows[0]["optionValue1"]?.ToString()) + "'";
                                sSql += ", " + SqlNumber(rows[0]["goodsPrice"]);
                                sSql += ", " + SqlNumber(rows[0]["fixedPrice"]);
                                sSql += ", " + SqlNumber(rows[0]["costPrice"]);
                                // An empty optionPrice is written as 0 because SqlNumber would
                                // throw on an empty value.
                                if (rows[0]["optionPrice"].ToString() == "")
                                    sSql += ", 0";
                                else
                                    sSql += ", " + SqlNumber(rows[0]["optionPrice"]);
                                sSql += ", '" + EscapeSqlText(rows[0]["taxFreeFl"]?.ToString()) + "'";
                                // The creation time comes from the database server's NOW(), not
                                // the client clock. The current user code fills both creator and
                                // updater.
                                sSql += ", NOW()";
                                sSql += ", " + GVar.LoginUser.UserCode.ToString();
                                sSql += ", " + GVar.LoginUser.UserCode.ToString();
                                sSql += " )";

                                GVar.Db.ExecuteNonQuerySilent(sSql);
                            }
                            #endregion

                        }
                    }
                }
                #endregion

                // Statements already executed are not rolled back when a later step throws. In
                // that case the catch returns false, while earlier deletes remain in effect.
                return bReturn;
            }
            catch { return false; }
        }

        /// <summary>
        /// 판매채널 상품주문상태 조회(단일값 코드 -> 한글)
        /// </summary>
        public static string GetProdCodeName(string _sKeyName, string _sKeyCode)
        {
            // An unknown key name, or a code not listed under its key, yields an empty string.
            string sRet = string.Empty;

            // Two patterns are used. For binary flags such as goodsDisplayFl, any code other than
            // the yes-value falls to the opposite label; for example, goodsDisplayFl with "x"
            // gives 노출안함. For multi-valued keys such as applyFl, an unlisted code leaves the
            // result empty.
            switch (_sKeyName)
            {
                case "searchDateType":
                    // searchDateType returns 수정일 for every code except regDt, including an empty
                    // or null code.
                    if (_sKeyCode == "regDt") sRet = "등록일";
                    else sRet = "수정일"; break;
                case "goodsNmFl":
                    if (_sKeyCode == "d") sRet = "기본상품명";
                    else sRet = "확장상품명"; break;
                case "goodsDisplayFl":
                    if (_sKeyCode == "y") sRet = "노출함";
                    else sRet = "노출안함"; break;
                case "goodsDisplayMobileFl":
                    if (_sKeyCode == "y") sRet = "노출함";
                    else sRet = "노출안함"; break;
                case "goodsSellFl":
                    if (_sKeyCode == "y") sRet = "판매함";
                    else sRet = "판매안함"; break;
                case "goodsSellMobileFl":
                    if (_sKeyCode == "y") sRet = "판매함";
                    else sRet = "판매안함"; break;
                case "applyFl":
                    if (_sKeyCode == "a") sRet = "승인요청";
                    else if (_sKeyCode == "y") sRet = "승인완료";
                    else if (_sKeyCode == "n") sRet = "승인거부"; break;
                case "goodsState":
                    if (_sKeyCode == "n") sRet = "새상품";
                    else if (_sKeyCode == "u") sRet = "중고상품";
                    else if (_sKeyCode == "r") sRet = "반품/재고상품"; break;
                case "goodsPermission":
                    if (_sKeyCode == "all") sRet = "전체(회원+비회원)";
                    else if (_sKeyCode == "member") sRet = "회원전용(비회원제외)";
                    else if (_sKeyCode == "group") sRet = "특정회원등급"; break;
                case "onlyAdultFl":
                    if (_sKeyCode == "y") sRet = "사용함";
                    else if (_sKeyCode == "n") sRet = "사용안함"; break;
                case "taxFreeFl":
                    if (_sKeyCode == "t") sRet = "과세";
                    else if (_sKeyCode == "f") sRet = "면세"; break;
                case "stockFl":
                    if (_sKeyCode == "n") sRet = "무한정판매";
                    else if (_sKeyCode == "y") sRet = "재고량에 따름"; break;
                case "soldOutFl":
                    if (_sKeyCode == "n") sRet = "정상";
                    else if (_sKeyCode == "y") sRet = "품절(수동)"; break;
                case "restockFl":
                    if (_sKeyCode == "y") sRet = "사용함";
                    else if (_sKeyCode == "n") sRet = "사용안함"; break;
                case "optionViewFl":
                    if (_sKeyCode == "y") sRet = "노출함";
                    else if (_sKeyCode == "n") sRet = "노출안함"; break;
                // cateDisplayFl and cateDisplayMobileFl share one branch through the stacked case
                // labels.
                case "cateDisplayFl":
                case "cateDisplayMobileFl":
                    if (_sKeyCode == "y") sRet = "노출함";
                    else if (_sKeyCode == "n") sRet = "노출안함"; break;
                case "optionSellFl":
                    if (_sKeyCode == "y") sRet = "판매함";
                    else if (_sKeyCode == "n") sRet = "판매안함"; break;
                // The order status codes form a letter-plus-digit scheme. b2 and e2 both give 반송중,
                // so the label alone cannot tell a return in transit from an exchange in transit.
                case "orderStatus":
                    if (_sKeyCode == "b1") sRet = "반품접수";
                    else if (_sKeyCode == "b2") sRet = "반송중";
                    else if (_sKeyCode == "b3") sRet = "반품보류";
                    else if (_sKeyCode == "b4") sRet = "반품회수완료";
                    else if (_sKeyCode == "c1") sRet = "자동취소";
                    else if (_sKeyCode == "c2") sRet = "품절취소";
                    else if (_sKeyCode == "c3") sRet = "관리자취소";
                    else if (_sKeyCode == "c4") sRet = "고객취소요청";
                    else if (_sKeyCode == "d1") sRet = "배송중";
                    else if (_sKeyCode == "d2") sRet = "배송완료";
                    else if (_sKeyCode == "e1") sRet = "교환접수";
                    else if (_sKeyCode == "e2") sRet = "반송중";
                    else if (_sKeyCode == "e3") sRet = "재배송중";
                    else if (_sKeyCode == "e4") sRet = "교환보류";
                    else if (_sKeyCode == "e5") sRet = "교환완료";
                    else if (_sKeyCode == "f1") sRet = "결제시도";
                    else if (_sKeyCode == "f2") sRet = "고객결제중단";
                    else if (_sKeyCode == "f3") sRet = "결제실패";
                    else if (_sKeyCode == "g1") sRet = "상품준비중";
                    else if (_sKeyCode == "g2") sRet = "구매발주";
                    else if (_sKeyCode == "g3") sRet = "상품입고";
                    else if (_sKeyCode == "g4") sRet = "상품출고";
                    else if (_sKeyCode == "o1") sRet = "입금대기";
                    else if (_sKeyCode == "p1") sRet = "결제완료";
                    else if (_sKeyCode == "r1") sRet = "환불접수";
                    else if (_sKeyCode == "r2") sRet = "환불보류";
                    else if (_sKeyCode == "r3") sRet = "환불완료";
                    else if (_sKeyCode == "s1") sRet = "구매확정";
                    else if (_sKeyCode == "z1") sRet = "추가입금대기";
                    else if (_sKeyCode == "z2") sRet = "추가결제완료";
                    else if (_sKeyCode == "z3") sRet = "추가배송중";
                    else if (_sKeyCode == "z4") sRet = "추가배송완료";
                    else if (_sKeyCode == "z5") sRet = "교환추가완료";
                    else if (_sKeyCode == "p2") sRet = "외상결제";
                    // The break is on its own line because the else-if chain above spans many
                    // lines; it ends the orderStatus case whether or not a code matched.
                    break;
                // orderChannelFl, orderTypeFl, deliveryFixFl and deliveryCollectFl are order-level
                // fields matching the columns of the order detail schema.
                case "orderChannelFl":
                    if (_sKeyCode == "naverpay") sRet = "네이버페이";
                    else if (_sKeyCode == "payco") sRet = "페이코";
                    else if (_sKeyCode == "shop") sRet = "쇼핑몰"; break;
                case "orderTypeFl":
                    if (_sKeyCode == "mobile") sRet = "모바일";
                    else if (_sKeyCode == "pc") sRet = "PC";
                    else if (_sKeyCode == "write") sRet = "수기"; break;
                case "deliveryFixFl":
                    if (_sKeyCode == "fixed") sRet = "고정";
                    else if (_sKeyCode == "free") sRet = "무료";
                    else if (_sKeyCode == "price") sRet = "가격별";
                    else if (_sKeyCode == "weight") sRet = "무게별";
                    else if (_sKeyCode == "count") sRet = "수량별"; break;
                // deliveryCollectFl gives 선불 for pre and 착불 for later; any other code gives an
                // empty string.
                case "deliveryCollectFl":
                    if (_sKeyCode == "pre") sRet = "선불";
                    else if (_sKeyCode == "later") sRet = "착불"; break;
            }


            return sRet;
        }

        /// <summary>
        /// 판매채널 coreKey값 가져오기
        /// </summary>
        public static void SetApiCodeSetting(string sGodo5_Key,
                                            out string _sPartner_key, out string _sApi_key)
        {
            string sSql = string.Empty;
            DataTable table = null;

            // Both out parameters are set to empty first so they are always assigned, whichever
            // return path runs. Callers can therefore test for an empty string instead of catching
            // an exception.
            _sPartner_key = string.Empty;
            _sApi_key = string.Empty;

            sSql = "SELECT a.partner_key, a.api_key FROM godo5_key AS a";
            sSql += " WHERE";
            // The key is appended without quotes, so it must be a numeric code.
            sSql += " a.code = " + sGodo5_Key;

            table = GVar.Db.GetDataTable(sSql);
            // A null table or zero rows leave both keys empty. When several rows match, only the
            // first is used.
            if (table == null) return;
            if (table.Rows.Count == 0) return;

            _sPartner_key = table.Rows[0]["partner_key"].ToString();
            _sApi_key = table.Rows[0]["api_key"].ToString();
        }

        /// <summary>
        /// Picks one raw option string and renders it as "name[value]" from its first two
        /// comma-separated parts.
        /// </summary>
        private static string ReturnOptionNm(string _sOption1, string _sOption2)
        {
            string sRet = string.Empty;
            string[] arr = null;
            int nCnt = 0;

            try
            {
                // nCnt is 0, which selects option1, whenever option1 is non-empty, whatever
                // option2 holds. It becomes 1, which selects option2, only when option1 is empty
                // and option2 is not. When both are empty it stays 0, and the check below returns
                // "".
                if (_sOption1 != string.Empty && _sOption2 != string.Empty) nCnt = 0;
                else if (_sOption1 != string.Empty && _sOption2 == string.Empty) nCnt = 0;
                else if (_sOption1 == string.Empty && _sOption2 != string.Empty) nCnt = 1;

                if (nCnt == 0)
                {
                    if (_sOption1 == string.Empty) return "";
                    // Square brackets and double quotes are stripped so a JSON-like array turns
                    // into a plain comma list.
                    _sOption1 = _sOption1.Replace("[", "").Replace("]", "").Replace("\"", "");
                    arr = _sOption1.Substring(0).Split(',');
                }
                else
                {
                    if (_sOption2 == string.Empty) return "";
                    _sOption2 = _sOption2.Replace("[", "").Replace("]", "").Replace("\"", "");
                    arr = _sOption2.Substring(0).Split(',');
                }

                // At least four parts are required. For example, ["Color","Red","0","10"] becomes
                // Color,Red,0,10, which gives "Color[Red]". Three or fewer parts return an empty
                // string.
                if (arr.Length > 3)
                    sRet = arr[0].ToString() + "[" + arr[1].ToString() + "]";

                else return sRet;
            }
            catch { return sRet; }

            return sRet;
        }

        /// <summary>
        /// 판매채널 택배사 동기화
        /// </summary>
        public static void SyncDelivery(string _sGodo5_Key, string _sPartner_key,
            string _sApi_key)
        {
            string sSql = string.Empty;
            DataTable table = null;

            #region 판매채널 택배사조회
            // The code search for deliveryCompany is expected to return a table shaped like the
            // code schema above, with code and codename columns.
            table = GodoCodeSearch(_sPartner_key, _sApi_key, "deliveryCompany");
            #endregion

            #region master테이블업데이트
            // A null or empty result skips the rewrite entirely, so a failed or empty fetch keeps
            // the existing courier rows rather than wiping them.
            if (table != null)
            {
                if (table.Rows.Count > 0)
                {
                    // All courier rows for this key are deleted before reinserting, so the table
                    // ends up mirroring the channel's current list, including removing couriers
                    // the channel no longer returns.
                    sSql = "DELETE FROM godo5_delivery WHERE g5_kcode = " + _sGodo5_Key;
                    GVar.Db.ExecuteNonQuerySilent(sSql);

                    ProgressDialog pd = new ProgressDialog();
                    // The dialog is owned by the main window, and its maximum is the row count, so
                    // it reaches full after exactly one Increase per inserted row.
                    pd.Show(Application.Current.MainWindow, "택배사 갱신중..", double.Parse(table.Rows.Count.ToString()));
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        sSql = "INSERT INTO `godo5_delivery` (`g5_kcode`, `code`, `name`, `remarks`) VALUES (";
                        // code and codename are escaped before being quoted. The remarks column
                        // always gets the same fixed label, which marks these rows as coming from
                        // this sync.
                        sSql += string.Format("{0}, '{1}', '{2}', '{3}')", _sGodo5_Key, EscapeSqlText(table.Rows[i]["code"].ToString()), EscapeSqlText(table.Rows[i]["codename"].ToString()), "고도몰5택배사");
                        GVar.Db.ExecuteNonQuerySilent(sSql);
                        pd.Increase();
                    }
                    // Closing happens only after the loop finishes; an exception from an insert
                    // leaves the loop before this line.
                    pd.Close();
                }
            }
            #endregion
        }

        /// <summary>
        /// 고도몰5 XML파일 FTP전송
        /// </summary>
        private static bool XmlUpload(string _sName, string _sFullName)
        {
            try
            {
                // A failed FTP connection check returns false without showing a message. m_UtilFtp
                // and m_sFtpPath are shared static state of ModGodo5, set up outside this method.
                if (!isFtpConnection()) return false;

                // Upload is attempted only when the local file exists. A missing file skips the
                // upload and still returns true, so true means "no failed upload", not "file
                // sent".
                if (File.Exists(_sFullName) == true && !m_UtilFtp.Upload(m_sFtpPath, _sFullName, "", true))
                {
                    // A failed upload shows a retry message titled with the Str01055 resource
                    // string and returns false.
                    MessageBox.Show("고도몰5 XML전송이 실패하였습니다.\n잠시후 다시 시도하여 주십시오.", Resources.Str01055);
                    return false;
                }
                else
                    return true;
            }
            catch
            {
                // Any exception during the check or the upload is reported with the same retry
                // message as a failed upload and also returns false.
                MessageBox.Show("고도몰5 XML전송이 실패하였습니다.\n잠시후 다시 시도하여 주십시오.", Resources.Str01055);
                return false;
            }
        }

    }
}
