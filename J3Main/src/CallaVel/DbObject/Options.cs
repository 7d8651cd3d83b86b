/*
 * Keeps one database's configuration, stored in its options table as name/value string pairs, both
 * in a dictionary cache and in typed public fields. LoadAllOptions must run first. It refills the
 * cache, then converts each entry into ints, bools, strings, a date and the VAT rate, falling back
 * to a default for each key. It also sets add-on flags, either when a stored number matches a
 * fixed code, when the license registration ID or database user is in a listed set, or from a
 * plain true/false option. GetValue reads the cache, or the table directly on request, while
 * SetValue and DeleteKey write to the table and keep the cache in step. The static begin-month
 * helpers depend on the LastBeginMonth value that the load sets, and GetQtyStringFormat builds a
 * display format from OptQtyDecNum.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using CallaVel;
using J3Main;
using MjLib;
using MjLib.DB;

namespace CallaVel.DbObject
{
    /// <summary>
    /// Fields keep their type defaults (0, false, null) until LoadAllOptions runs. A later reload
    /// overwrites a field only when its stored text parses, so a value that fails to parse leaves
    /// the earlier one in place rather than resetting it.
    /// </summary>
    public class Options : IConfigManager
    {
        /// <summary>
        /// Every read and write in this instance goes through this connection; GetID reports its
        /// database name.
        /// </summary>
        private Database m_db;
        /// <summary>
        /// Cache of the options table keyed by optname, with values kept as raw strings.
        /// LoadAllOptions fills it, SetValue adds or replaces entries after a successful write, and
        /// DeleteKey removes them. GetValue without the real-time flag reads only this cache, so
        /// rows changed in the table by other means stay invisible until the next load.
        /// </summary>
        private Dictionary<string, string> m_data;

        #region 옵션 항목들.
        /// <summary>
        /// Payroll settings, loaded from the payroll-prefixed keys. Each int defaults to 0 when its
        /// key is missing, and each bool is true only when the stored number is exactly 1.
        /// </summary>
        public int OptPayDate;
        public int OptPayUnit;
        public bool OptPayChangeGookMinSet;
        public bool Opt4BohumAutoSet;
        public bool OptOtherTaxAutoSet;
        public int OptWorkTime;
        /// <summary>
        /// Decimal places for quantity, price, amount and weight. Weight falls back to 2 and the
        /// others to 0 when the key is missing. OptQtyDecNum also decides how many optional digits
        /// GetQtyStringFormat adds.
        /// </summary>
        public int OptQtyDecNum;
        public int OptPriceDecNum;
        public int OptAmtDecNum;
        public int OptWgtDecNum;
        /// <summary>
        /// OptUseSpecialPrice and OptUseSpecialDc fall back to "1", so they are on when their keys
        /// are missing, unlike most bool options here, which fall back to "0".
        /// </summary>
        public bool OptUseSpecialPrice;
        public int OptSpecialPriceType;
        public bool OptUseSpecialDc;
        public int OptSpecialDcInputType;
        public int OptDcApplyAmtType;        // 전표의 DC계산시 금액필드(0:매출단가, 1:할인단가(매출단가-DC단가), 2:(할인단가+기준가/2)
        public bool OptUseCustDcToPrice;
        public bool OptUseSpPriceAndBatchDC;
        public bool OptUseSpPriceTermMsgDC;
        public int g_iSpPriceTermMsgDC;
        public bool OptUseMultiPriceAndBatchDC;
        /// <summary>
        /// Slip price input mode and its percentage alert. The mode stays an int and the alert is
        /// on only for a stored 1.
        /// </summary>
        public int OptPriceInputType;
        public bool OptPricePercentAlert;
        /// <summary>
        /// User default-warehouse locking, with a separate switch for administrators. Both are read
        /// as 0/1 numbers.
        /// </summary>
        public bool OptFixUserStore;
        public bool OptFixUserStoreAdmin;
        /// <summary>
        /// Low-price alerts for sale, purchase and base price. Each is on only when its key holds
        /// exactly 1.
        /// </summary>
        public bool OptLowPriceAlarm;
        public bool OptLowPriceAlarmBuy;
        public bool OptLowPriceAlarmBase;
        /// <summary>
        /// Per-document switches for base-price changes, with exclusions for estimates and special
        /// prices on the sale and buy sides. Each reads its own key and falls back to off.
        /// </summary>
        public bool OptCngBasicUnit_Buy;
        public bool OptCngBasicUnit_BuyOrd;
        public bool OptCngBasicUnit_Sale;
        public bool OptCngBasicUnit_SaleOrd;
        public bool OptCngBasicUnit_Estimate_Ext;
        public bool OptCngBasicUnit_Special_SaleExt;
        public bool OptCngBasicUnit_Special_BuyExt;
        public bool OptAllowTStop;
        /// <summary>
        /// Multi-price selection window modes for general screens, for POS and for the POS base
        /// customer. They are kept as raw ints and default to 0.
        /// </summary>
        public int g_iMPriceSelection;
        public int g_iMPriceSelectionOnPos;
        public int g_iMPriceSelectionOnPosBaseCust;
        /// <summary>
        /// Barcode auto-generation length falls back to 6 when its key is missing.
        /// </summary>
        public int OptBarcodeAutoLen;
        public int OptTaxRoundType;
        public int OptProfitFormulaType;
        /// <summary>
        /// Stock-shortage alert setting falls back to 3.
        /// </summary>
        public int OptStockAlert;
        public int OptDecStandard;
        public int g_iMultiPriceNo;
        public bool OptLoadplaceByStore;
        /// <summary>
        /// Static, so it is shared by every instance and read by GetLastBeginMonth and
        /// GetLastBeginMonthAtOffice. It holds six digits as "yyyyMM", or the sentinel "000000"
        /// when the key is missing. It is null until LoadAllOptions has run once.
        /// </summary>
        public static string LastBeginMonth;
        /// <summary>
        /// Filled by casting the stored int straight to the enum. A number with no matching named
        /// member still becomes an enum value, because the cast does no range check.
        /// </summary>
        public MultiPriceBaseType BuyMultiPriceBaseType;
        public MultiPriceBaseType SaleMultiPriceBaseType;
        public DateTime LastClosingDate; // 매출/매입 전표 > 거래 중지 여부에서 사용.
        /// <summary>
        /// New-box-management switches, read as 0/1 numbers with off as the fallback.
        /// </summary>
        public bool OptBoxInput;
        public bool OptNewBoxCalc;                          // 신박스관리 기준으로 계산 모드 사용.
        public bool OptLockAmount;                          // 공급가액 입력 잠금.
        /// <summary>
        /// Country code string taken as stored; "KR" when the key is missing.
        /// </summary>
        public string OptCountry;
        /// <summary>
        /// Backing value for OptVatPercent. Only the property setter writes it, so VAT_C and
        /// SUPPLY_C never drift from it.
        /// </summary>
        private double vatPercent;
        public double OptVatPercent
        {
            get { return vatPercent; }
            // Derives both rates on every assignment. For example, 10 gives VAT_C = 0.1 and
            // SUPPLY_C = 1.1, so a supply amount times SUPPLY_C yields the VAT-inclusive total.
            set
            {
                vatPercent = value;
                VAT_C = value / 100f;
                SUPPLY_C = 1 + VAT_C;
            }
        }
        // 1 + 부가세율
        public double SUPPLY_C { get; private set; }

        // 부가세율
        public double VAT_C { get; private set; }
        /// <summary>
        /// Return-warehouse settings. The warehouse code is an int that falls back to 1, and the
        /// other two are 0/1 flags.
        /// </summary>
        public bool OptReturnStoreHouseUse;
        public int OptReturnStoreHouseCode;
        public bool OptUseStockShare;
        public bool OptReturnStoreHouseUseNoMsg;

        /// <summary>
        /// Account codes for credit-card postings, kept as strings taken directly from the cache.
        /// Their fallbacks are "25300" for buy and "12000" for sale.
        /// </summary>
        public string g_sCardAccount_Buy;
        public string g_sCardAccount_Sale;
        /// <summary>
        /// Real-time balance option, which falls back to on ("1") when its key is missing.
        /// </summary>
        public bool OptRealBalanceYn;
        public bool OptLockTaxedSale;                       // 계산서발행완료 수정불가.
        public bool OptRepairCollectYn;                     // 점검복구대상수집여부

        public bool OptPosSettingScroll;                    // 포스설정창스크롤여부
        public bool OptEtaxOnlyYn;                          // 전자발행만가능여부
        public bool OptSaleOfficeBigoYn;                    // 사업장입출고비고남기기
        public bool OptStockCurrentOutDontMove;             // 재고이동시재고없는경우이동불가옵션
        public bool OptSetProdScode;                        // 상품별주창고지정
        /// <summary>
        /// Upper size for mail attachments, falling back to 5 when the key is missing.
        /// </summary>
        public int OptMailCap;                              // 메일전송첨부파일용량(MB)
    public bool OptCustLock_Buy;                     // 전표동시등록차단(매입)
    public bool OptCustLock_BuyOrd;                  // 전표동시등록차단(발주)
    public bool OptCustLock_Sale;                    // 전표동시등록차단(매출)
    public bool OptCustLock_SaleOrd;                 // 전표동시등록차단(수주)
    /// <summary>
    /// Lock duration for concurrent slip registration, falling back to 10 when the key is missing.
    /// </summary>
    public int OptCustLockTime;                      // 전표동시등록차단시간(분)
        public bool Opt64BitSyncPosUseYn;                   // 64비트대응POS사용여부

        /// <summary>
        /// Add-on switches. Most become true only when the stored number equals a fixed code tied
        /// to that add-on. Some are instead decided by the license registration ID or database
        /// user, and the last group by a true/false text value.
        /// </summary>
        public bool AddonProductSet;
        public int ProductSetType;
        /// <summary>
        /// Read only when AddonBoxManage2 and the ball-box flag on GVar.ConfigDB are both set;
        /// otherwise it keeps its previous value.
        /// </summary>
        public int ProductSetType_BoxManage2;
        public bool AddonBoxManage2;
        public bool AddonPointManage;
        public bool AddonProjectManage;
        public bool AddonWMS;
        public bool AddonSaleDelivery;
        public bool AddonCustShare;
        public bool AddonAutoBuyOrder;
        public bool AddonPosCustomerChange;
        public int OptUseSmartPhoneCount;
        public bool OptDemoSmartPhone;
        public bool AddonSoltelio;
        public bool AddonShopManage;                        // 쇼핑몰연동.
        public bool AddonChukSan;                           // 축산물이력제
        public bool AddonCMSLink;                           // CMS연동.
        public bool AddonShopLinker;                        // 오픈마켓Pro
        public bool AddonOpenMarketLite;                    // 오픈마켓Lite
        /// <summary>
        /// Read from its own add-on key. It also gates ProductSetType_BoxManage2 through the copy
        /// on GVar.ConfigDB.
        /// </summary>
        public bool AddonIsProdSetMulti_BoxManage2 = false; // 볼박스관리 여부.
        public int OptDcRateType;
        public bool AddonHomeTax;                           // 국세청홈텍스연동
        public bool AddonOfficesDirector;                  // 총판관리옵션
        /// <summary>
        /// Maximum length for the customer short code, falling back to 20.
        /// </summary>
        public int g_iCCode2MAXLength;                     // 간편코드길이
        public bool AddonWeblink;
        public bool AddonToolSmart;
        public bool AddonJejoPro;                           // 제조
        public bool AddonCID_Centrex;                       // 센트릭스 CID
        public bool AddonShopOrderManageYn;                 // 주문개발
        public bool AddonAllalor;                             // 주문개발
        public bool AddonGodo5;                             // 고도몰5연동, 주문접수/다운로드
        public bool AddonSaleTaxBatchYn;                    // 매출세금계산서일괄발행
        public bool AddonDeliveryilogen;                    // 고도몰5로젠택배 주문접수/다운로드
        public bool AddonSerialManager;                     // 시리얼관리
        public bool AddonStockraising; //축산물이력제2

        public bool AddonLedgerReportMultiEmail;            // 원장다중메일
        public bool AddonSaleOutResult;                     // 출고확정기능
        public bool AddonUserLog;                           // 사용자로그 기록(현황)관리,접속이력

        // 20201225
        public bool AddonAutoCRCardRecv;                    // 신용카드자동정산

        public bool AddonIxradex;                               // 주문개발
        public bool AddonExpirationDate;                     // 유통기간관리
        public bool AddonExpirationDate2;                    // 유통기간관리
        public bool AddonCopyCustomer;                       // 거래처복사
        public bool AddonBundleDisCount;                     // 묶음할인

        public bool AddonCardBuyReport;                      // 카드매입내역조회
        public bool AddonCardSaleReport;                     // 카드입금내역조회
        public bool AddonMelsavia;                            // 주문개발

        public bool AddonElectronSign;                       // PDA-R 전자서명
        public bool AddonBoxPrice;                            // 박스단가

        public bool AddonXoehdYn;                            // 주문개발
        public bool AddonMarsaYn;                            // 주문개발
        public bool AddonCafe24;                             // 카페24주문
        public bool AddonCp2201Yn;                           // 주문개발
        public bool AddonOffline;                            // 오프라인

        public bool AddonOrderCheck;                         // 온라인주문검수
        public bool AddonAssa2020Yn;                         // 주문개발
        public bool AddonWms;                                // WMS 관리옵션

        public bool AddonBritetiaCST;                           // 생산관리(CST)
        public bool AddonAnimalTrace;                        // 축산물이력관리

        public bool AddonDeliveryCj;                         // CJ대한통운택배

        public bool AddonRenlevik;                               // 의료기기공급내역보고

        public bool AddonExpriation;                         // 소비기한관리

        public bool OptSearchSpaceCut;                       // 검색시띄어쓰기로구분

        /// <summary>
        /// These four UDI options are read inside the medical-device add-on block. They are loaded
        /// whenever that add-on's stored value parses as an int, even when the add-on itself ends
        /// up off.
        /// </summary>
        public bool OptUdiStockAlert;                        // UDI재고부족알림
        public bool OptUdiEasy;                              // UDI간편처리
        public bool OptUdiNoStock;                           // UDI재고관리안함
        public bool OptUdiCopy;                              // UDI전표복사

        public bool OptOverCompSn;                           // 해외사업자번호입력여부
        public bool AddonChangeReturnDate;                   // 반품일자변경
        //20220126
        public bool OptAutoCalMoveAvgYN;
        /// <summary>
        /// Kept as the raw stored string. It is not parsed as a date here, and falls back to the
        /// same sentinel text as the closing date.
        /// </summary>
        public string OptAutoCalMoveAvgTime;
        //20230223
        public bool AddonPlayAuto;                           // PlayAuto주문연동
        public bool AddonGarmelin;                            // 주문개발
        public bool AddonOnlineOrderAlert;                   // 온라인주문알림
        //20230407
        public bool AddonZalletra563Yn;                           // 주문개발
        //20230804
        public int OptAmtOneRoundType;                       // 공급가액원단위반올림처리
        public int OptTaxOneRoundType;                       // 부가세원단위반올림처리
        /// <summary>
        /// Fixed VAT category, read as an int with 0 when the key is missing.
        /// </summary>
        public int OptVatTypeFix;                            // 부가세구분고정

        public bool AddonMjOpenMarket;                       // 오픈마켓(경쟁품몰)
        public bool AddonSpecialPriceSetHidden;              // 특별단가고정숨김
        public bool AddonRowMove;                            // 전표행이동

        public bool AddonBelnenor;                               // 주문개발
        public bool AddonDalvazo68;                            // 개발요청
        public bool AddonBrinelix1937Yn;                          // 주문개발
        public bool AddonLebj6307;                           // 주문개발
        public bool AddonRecvExcel;                          // 입금엑셀가져오기
        public bool AddonBJ;                                 // 업체전용
        public bool AddonOrdProdDelivery;                    // 수발주상품별배송관리
        public bool AddonCID_DCS;                            // CID(DCS)
        public bool AddonSaleInvoiceYn;                      // 매출자료송장출력
        public bool AddonOneFood;                            // 주문개발
        public bool AddonDiami;                              // 주문개발
        public bool AddonAskjay;                             // 주문개발
        public bool AddonChltmdans;                          // 주문개발
        public bool AddonNormGroupManage;                    // 규격그룹관리
        public bool AddonPeldeZoOrder;                      // 주문연동
        public bool AddonHanForYu;                           // 외부연동
        public bool AddonOfficeCustomerBalanceManage;         // 사업장별거래처잔액관리
        public bool AddonBeng9292;                            // 주문개발
        public bool AddonJHService;                           // 업체전용
        public bool AddonMesLink;                             // 타사MES연동
        public bool AddonLotManage;                           // 로트넘버관리
        public bool AddonDeliveryObrora;                       // 롯데택배연동
        public bool AddonWoorimart;                           // 주문개발
        public bool AddonStoreGroup;                          // 창고그룹관리
        public bool AddonSionsa8904;                          // 주문개발
        public bool AddonMkseafood;                           // 주문개발
        public bool AddonUniqueSilver;                        // 주문개발
        public bool AddonJugaram2014;                         // 주문개발
        public bool AddonTaxRefund;                           // 면세전자거래기능
        public bool AddonModuSign;                            // 모두싸인전자계약서
        public bool AddonGolf3434;                            // 주문개발
        public bool AddonSollazo;                             // 쇼핑몰연동
        public bool AddonKookminBaroErp;                      // 국민바로ERP연동
        public bool AddonTalderio815;                              // 개발요청
        public bool AddonHj1942;                              // 개발요청
        public bool AddonPpipipe4112;                         // 개발요청
        public bool AddonDeliveryHanjin;                      // 한진택배연동 (2026.03.18 개발요청)
        public bool AddonGoldentr;                            // 주문개발
        public bool AddonSplitReceivePayment;                 // 계좌연동분할입출금관리
        public bool AddonBoxpack01;                           // 주문개발
        public bool AddonOCR;                                 // OCR
        public bool AddonHRPay;                               // HRPay
        public bool AddYummy5987;                             // 주문개발
        public bool AddonBslube;                              // 주문개발
        /// <summary>
        /// Customer office sharing, read as a 0/1 number.
        /// </summary>
        public bool OptCustomerOfficeShare;                   // 거래처사업장공유
        public bool AddonDcApplyAmtType;                      // DC계산방법
        public bool AddonForforeigner;                        // 주문개발
        public bool AddonChatAccount;                         // 톡채널연동
        public bool AddonCustomerProductBigo;                 // 거래처상품별비고
        // 업체전용: 등록값이 소스에 없는 애드온은 옵션(addon_이름)의 true/false로 켠다.
        public bool AddonZalrenex;                            // 업체전용(에라토)
        public bool AddonCyderio;                             // 업체전용
        public bool AddonDaltelioYn;                          // 업체전용(한별상회 양식)
        public bool AddonDravelor;                            // 업체전용
        public bool AddonRenmero;                             // 업체전용
        public bool AddonSellanex;                            // 업체전용
        public bool AddonSysaroPro;                           // 업체전용



        #endregion

        /// <summary>
        /// Only binds the connection and creates an empty cache. Nothing is read until
        /// LoadAllOptions is called.
        /// </summary>
        public Options(Database _db)
        {
            m_db = _db;

            m_data = new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns false when the options query can't run or reading rows throws. In that case the
        /// typed fields keep their previous values. After the cache is filled, the conversions run
        /// outside the try block, so an exception there propagates to the caller instead of
        /// producing false.
        /// </summary>
        public bool LoadAllOptions()
        {
            // Cleared first so that keys deleted from the table since the last load do not linger
            // in the cache.
            m_data.Clear();

            string query = "SELECT optname, optvalue FROM options";

            try
            {
                DbDataReader reader;

                // ExecuteReader reports success through its return value and hands the reader back
                // through the out parameter.
                if (m_db.ExecuteReader(query, out reader) == true)
                {
                    while (reader.Read())
                        m_data.Add(reader[0].ToString(), reader[1].ToString());

                    reader.Dispose();
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Errors are passed to the shared exception handler, and the method reports
                // failure through its return value.
                GMod.ExceptionCommon(ex);
                return false;
            }

            // Scratch value reused by every int conversion below. Each block assigns it through
            // TryParse before reading it.
            int iValue;

            #region Bool 형
            // Common pattern for int options. A missing key yields the fallback string, which then
            // parses. For example, no payroll-date row gives "0", so OptPayDate becomes 0. A
            // stored "x" fails TryParse and leaves the field as it was.
            if (int.TryParse(GetValue("급여관리_급여일자", "0"), out iValue))
                OptPayDate = iValue;

            if (int.TryParse(GetValue("급여관리_급여단위", "0"), out iValue))
                OptPayUnit = iValue;

            if (int.TryParse(GetValue("급여관리_근로시간소수점수", "0"), out iValue))
                OptWorkTime = iValue;

            // Bool options stored as numbers. Only 1 gives true; a stored 2 or 0 gives false, and
            // non-numeric text leaves the field unchanged.
            if (int.TryParse(GetValue("급여관리_급여변경국민연금반영", "0"), out iValue))
                OptPayChangeGookMinSet = (iValue == 1) ? true : false;

            if (int.TryParse(GetValue("급여관리_소득세주민세자동계산", "0"), out iValue))
                OptOtherTaxAutoSet = (iValue == 1) ? true : false;

            if (int.TryParse(GetValue("급여관리_4대보험자동계산", "0"), out iValue))
                Opt4BohumAutoSet = (iValue == 1) ? true : false;

            if (int.TryParse(GetValue("수량소수점수", "0"), out iValue))
                OptQtyDecNum = iValue;

            if (int.TryParse(GetValue("단가소수점수", "0"), out iValue))
                OptPriceDecNum = iValue;

            if (int.TryParse(GetValue("금액소수점수", "0"), out iValue))
                OptAmtDecNum = iValue;

            // Weight falls back to two decimals, whereas the other decimal counts fall back to
            // none.
            if (int.TryParse(GetValue("무게소수점수", "2"), out iValue))
                OptWgtDecNum = iValue;

            // A missing key yields "1" here, so special pricing is on by default.
            if (int.TryParse(GetValue("특별단가사용", "1"), out iValue))
                OptUseSpecialPrice = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("특별단가적용방식", "0"), out iValue))
                OptSpecialPriceType = iValue;

            if (int.TryParse(GetValue("특별DC사용", "1"), out iValue))
                OptUseSpecialDc = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("전표DC입력방식", "0"), out iValue))
                OptSpecialDcInputType = iValue;

            if (int.TryParse(GetValue("DC계산금액필드", "0"), out iValue))
                OptDcApplyAmtType = iValue;

            if (int.TryParse(GetValue("일괄DC적용방식", "0"), out iValue))
                OptUseCustDcToPrice = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("특별단가거래처할인", "0"), out iValue))
                OptUseSpPriceAndBatchDC = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("특별단가적용기간메세지", "0"), out iValue))
                OptUseSpPriceTermMsgDC = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("부가세반올림처리", "0"), out iValue))
                OptTaxRoundType = iValue;

            if (int.TryParse(GetValue("공급가액원단위반올림처리", "0"), out iValue))
                OptAmtOneRoundType = iValue;

            if (int.TryParse(GetValue("부가세원단위반올림처리", "0"), out iValue))
                OptTaxOneRoundType = iValue;

            if (int.TryParse(GetValue("부가세구분고정", "0"), out iValue))
                OptVatTypeFix = iValue;

            if (int.TryParse(GetValue("전표단가입력방식", "0"), out iValue))
                OptPriceInputType = iValue;

            if (int.TryParse(GetValue("전표단가입력방식알림", "0"), out iValue))
                OptPricePercentAlert = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("사용자기본창고고정", "0"), out iValue))
                OptFixUserStore = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("사용자기본창고고정_관리자", "0"), out iValue))
                OptFixUserStoreAdmin = (iValue == 1) ? true : false;

            if (int.TryParse(GetValue("매출가낮을경우알림", "0"), out iValue))
                OptLowPriceAlarm = (iValue == 1) ? true : false;

            if (int.TryParse(GetValue("매입가낮을경우알림", "0"), out iValue))
                OptLowPriceAlarmBuy = (iValue == 1) ? true : false;

            if (int.TryParse(GetValue("기준가낮을경우알림", "0"), out iValue))
                OptLowPriceAlarmBase = (iValue == 1) ? true : false;

            if (int.TryParse(GetValue("기초단가변경Buy", "0"), out iValue))
                OptCngBasicUnit_Buy = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("기초단가변경BuyOrd", "0"), out iValue))
                OptCngBasicUnit_BuyOrd = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("기초단가변경Sale", "0"), out iValue))
                OptCngBasicUnit_Sale = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("기초단가변경SaleOrd", "0"), out iValue))
                OptCngBasicUnit_SaleOrd = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("기초단가변경Estimate제외", "0"), out iValue))
                OptCngBasicUnit_Estimate_Ext = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("기초단가변경특별단가제외Sale", "0"), out iValue))
                OptCngBasicUnit_Special_SaleExt = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("기초단가변경특별단가제외Buy", "0"), out iValue))
                OptCngBasicUnit_Special_BuyExt = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("기능제한_거래중지", "0"), out iValue))
                OptAllowTStop = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("다중단가선택창", "0"), out iValue))
                g_iMPriceSelection = iValue;

            if (int.TryParse(GetValue("다중단가선택창POS", "0"), out iValue))
                g_iMPriceSelectionOnPos = iValue;

            if (int.TryParse(GetValue("다중단가선택창POS기본고객", "0"), out iValue))
                g_iMPriceSelectionOnPosBaseCust = iValue;

            if (int.TryParse(GetValue("바코드자동생성길이", "6"), out iValue))
                OptBarcodeAutoLen = iValue;

            if (int.TryParse(GetValue("이익률계산방식", "0"), out iValue))
                OptProfitFormulaType = iValue;

            if (int.TryParse(GetValue("적정재고부족알림", "3"), out iValue))
                OptStockAlert = iValue;

            // The integer is cast directly to MultiPriceBaseType, without checking that it names a
            // member.
            if (int.TryParse(GetValue("다중단가계산기준Buy", "0"), out iValue))
                BuyMultiPriceBaseType = (MultiPriceBaseType)(iValue);

            if (int.TryParse(GetValue("다중단가계산기준Sale", "0"), out iValue))
                SaleMultiPriceBaseType = (MultiPriceBaseType)iValue;
            #endregion 

            #region string 형
            // Stored as text without validation. GetLastBeginMonth later calls int.Parse and
            // Substring on it, so it must be six digits or the "000000" sentinel.
            LastBeginMonth = GetValue("최종기초년월", "000000");
            #endregion

            #region Date 형
            // TryParse writes straight into the field. If it fails, the out value is
            // DateTime.MinValue, so the field is reset explicitly to the same sentinel date used
            // as the fallback.
            if (DateTime.TryParse(GetValue("최종마감일자", "1900-01-01"), out LastClosingDate) == false)
                LastClosingDate = new DateTime(1900, 1, 1);
            #endregion

            #region 신박스관리 관련
            if (int.TryParse(GetValue("박스직접입력", "0"), out iValue))
                OptBoxInput = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("신박스관리기준계산", "0"), out iValue))
                OptNewBoxCalc = (iValue == 1 ? true : false);
            #endregion

            #region 계정과목 관련
            // Account codes are copied as strings with no parsing, so any stored text is accepted.
            g_sCardAccount_Buy = GetValue("신용카드계정과목(매입)", "25300");
            g_sCardAccount_Sale = GetValue("신용카드계정과목(매출)", "12000");

            // Real-time balance falls back to "1", so it is on when the key is missing.
            if (int.TryParse(GetValue("실시간잔액여부", "1"), out iValue))
                OptRealBalanceYn = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("계산서발행매출잠금", "0"), out iValue))
                OptLockTaxedSale = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("공급가입력잠금", "0"), out iValue))
                OptLockAmount = ((iValue == 1) ? true : false);
            #endregion

            #region 반품창고관련
            if (int.TryParse(GetValue("반품창고자동등록", "0"), out iValue))
                OptReturnStoreHouseUse = ((iValue == 1) ? true : false);

            // Return warehouse code falls back to 1 when the key is missing.
            if (int.TryParse(GetValue("반품창고코드", "1"), out iValue))
                OptReturnStoreHouseCode = iValue;

            if (int.TryParse(GetValue("반품창고자동등록메시지생략", "0"), out iValue))
                OptReturnStoreHouseUseNoMsg = ((iValue == 1) ? true : false);

            if (int.TryParse(GetValue("사업장재고공유", "0"), out iValue))
                OptUseStockShare = (iValue == 1) ? true : false;
            #endregion

            #region 기타
            if (int.TryParse(GetValue("전자발행만가능", "0"), out iValue))
                OptEtaxOnlyYn = (iValue == 1) ? true : false;

            if (int.TryParse(GetValue("사업장입출고비고남기기", "0"), out iValue))
                OptSaleOfficeBigoYn = (iValue == 1) ? true : false;

            // Multi-price customer discount falls back to on.
            if (int.TryParse(GetValue("다중단가거래처할인", "1"), out iValue))
                OptUseMultiPriceAndBatchDC = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("할인원단위기준설정", "0"), out iValue))
                OptDecStandard = iValue;

            if (int.TryParse(GetValue("재고이동시재고없는경우이동불가", "0"), out iValue))
                OptStockCurrentOutDontMove = (iValue == 1 ? true : false);

            bool t_bOptSetProdScode;
            // Unlike most flags here, this one is stored as "True"/"False" text and parsed with
            // bool.TryParse, which ignores case. A stored "1" fails to parse and leaves the field
            // unchanged.
            if (bool.TryParse(GetValue("상품별주창고지정", "False"), out t_bOptSetProdScode))
                OptSetProdScode = t_bOptSetProdScode;

            if (int.TryParse(GetValue("메일전송첨부파일용량(MB)", "5"), out iValue))
                OptMailCap = iValue;

            // Country is copied as stored, and "KR" is used when the key is missing.
            OptCountry = GetValue("국가", "KR");

            // 전표 동시 등록 차단
            if (int.TryParse(GetValue("전표동시등록차단Buy", "0"), out iValue))
                OptCustLock_Buy = (iValue == 1 ? true : false);
            if (int.TryParse(GetValue("전표동시등록차단BuyOrd", "0"), out iValue))
                OptCustLock_BuyOrd = (iValue == 1 ? true : false);
            if (int.TryParse(GetValue("전표동시등록차단Sale", "0"), out iValue))
                OptCustLock_Sale = (iValue == 1 ? true : false);
            if (int.TryParse(GetValue("전표동시등록차단SaleOrd", "0"), out iValue))
                OptCustLock_SaleOrd = (iValue == 1 ? true : false);            

            if (int.TryParse(GetValue("64비트대응POS사용", "0"), out iValue))
                Opt64BitSyncPosUseYn = (iValue == 1) ? true : false;

            // Lock duration falls back to 10 when the key is missing.
            if (int.TryParse(GetValue("전표동시등록차단시간", "10"), out iValue))
                OptCustLockTime = iValue;
            #endregion

            #region double형
            double dOptVatPercent;
            // Assigning through the property recomputes VAT_C and SUPPLY_C. Text that fails to
            // parse falls back to 10, so both rates are always set after a load.
            if (double.TryParse(GetValue("부가세율", "10"), out dOptVatPercent))
                OptVatPercent = dOptVatPercent;
            else
                OptVatPercent = 10;
            #endregion

            #region Addon 관련

            // The repair-collection and POS-scroll options fall back to "1", so both are on when
            // their keys are missing.
            if (int.TryParse(GetValue("점검복구대상수집여부", "1"), out iValue))
                OptRepairCollectYn = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("포스설정창스크롤여부", "1"), out iValue))
                OptPosSettingScroll = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("검색시띄어쓰기로구분", "0"), out iValue))
                OptSearchSpaceCut = (iValue == 1 ? true : false);

            if (int.TryParse(GetValue("해외사업자번호입력여부", "0"), out iValue))
                OptOverCompSn = (iValue == 1 ? true : false);

            // 20220126
            if (int.TryParse(GetValue("자동원가계산_이동평균사용", "1"), out iValue))
                OptAutoCalMoveAvgYN = (iValue == 1 ? true : false);

            // Kept as text, with no date parsing at this point.
            OptAutoCalMoveAvgTime = GetValue("자동원가계산_이동평균체크시간", "1900-01-01");

            // addon - 세트관리
            if (int.TryParse(GetValue("addon_세트관리", "0"), out iValue))
                AddonProductSet = ((iValue == 652852) ? true : false);

            // The && short-circuits, so the set handling type is read only when the set add-on is
            // enabled; otherwise ProductSetType keeps its previous value.
            if (AddonProductSet && int.TryParse(GetValue("세트상품처리방식", "0"), out iValue))
                ProductSetType = iValue;

            // addon - 신박스관리
            if (int.TryParse(GetValue("addon_박스관리2", "0"), out iValue))
                AddonBoxManage2 = ((iValue == 475813) ? true : false);

            // addon - 포인트관리
            if (int.TryParse(GetValue("addon_포인트관리", "0"), out iValue))
                AddonPointManage = ((iValue == 931745) ? true : false);

            // addon - 프로젝트관리
            if (int.TryParse(GetValue("addon_프로젝트관리", "0"), out iValue))
                AddonProjectManage = ((iValue == 518981) ? true : false);

            // addon - 창고관리(WMS)
            if (int.TryParse(GetValue("addon_WMS", "0"), out iValue))
                AddonWMS = ((iValue == 739749) ? true : false);

            // addon - 매출배송
            if (int.TryParse(GetValue("addon_매출배송", "0"), out iValue))
                AddonSaleDelivery = ((iValue == 491753) ? true : false);

            // addon - 거래처통합관리
            if (int.TryParse(GetValue("addon_거래처통합관리", "0"), out iValue))
                AddonCustShare = ((iValue == 330524) ? true : false);

            // 매출POS 거래처 일괄변경 사용여부
            if (int.TryParse(GetValue("addon_POS매출거래처일괄변경", "0"), out iValue))
                AddonPosCustomerChange = ((iValue == 137912) ? true : false);

            // addon - 생산관리(CST)
            if (int.TryParse(GetValue("addon_생산관리(대일CST)", "0"), out iValue))
                AddonBritetiaCST = ((iValue == 200622) ? true : false);

            // addon - 축산물관리
            if (int.TryParse(GetValue("addon_축산물관리", "0"), out iValue))
                AddonAnimalTrace = ((iValue == 200623) ? true : false);

            // addon - 자동발주
            if (int.TryParse(GetValue("addon_자동발주", "0"), out iValue))
                AddonAutoBuyOrder = ((iValue == 814787) ? true : false);

            // 주문개발 사용 여부
            if (int.TryParse(GetValue("addon_피플앤피쉬", "0"), out iValue))
                AddonSoltelio = (iValue == 138396 ? true : false);

            // 웹링크 사용여부.
            if (int.TryParse(GetValue("addon_대성활어", "0"), out iValue))
                AddonWeblink = ((iValue == 138497) ? true : false);

            // 업체전용 기능 사용여부.
            if (int.TryParse(GetValue("addon_툴스마트", "0"), out iValue))
                AddonToolSmart = (iValue == 138598) ? true : false;

            // 사용자 로그 사용여부.
            if (int.TryParse(GetValue("addon_사용자로그기록", "0"), out iValue))
                AddonUserLog = ((iValue == 214778) ? true : false);

            // 신용카드 사용여부.
            if (int.TryParse(GetValue("addon_신용카드자동정산", "0"), out iValue))
                AddonAutoCRCardRecv = ((iValue == 792849) ? true : false);

            // PDA-R 정산 전자서명 사용.
            if (int.TryParse(GetValue("addon_PDA-R 전자서명", "0"), out iValue))
                AddonElectronSign = ((iValue == 231857) ? true : false);

            // 쇼핑몰연동 사용 여부.
            if (int.TryParse(GetValue("addon_쇼핑몰연동", "0"), out iValue))
                AddonShopManage = (iValue == 180514 ? true : false);

            // CMS연동 사용 여부.
            if (int.TryParse(GetValue("addon_CMS연동", "0"), out iValue))
                AddonCMSLink = (iValue == 178896 ? true : false);

            // 오픈마켓pro 사용여부.
            if (int.TryParse(GetValue("addon_오픈마켓Pro", "0"), out iValue))
                AddonShopLinker = (iValue == 181205 ? true : false);

            // 오픈마켓lite 사용여부.
            if (int.TryParse(GetValue("addon_오픈마켓Lite", "0"), out iValue))
                AddonOpenMarketLite = (iValue == 190227 ? true : false);

            // 축산물이력제 사용여부.
            if (int.TryParse(GetValue("addon_축산물이력제", "0"), out iValue))
                AddonChukSan = (iValue == 146684 ? true : false);

            // 간편코드 최대 글자수
            if (int.TryParse(GetValue("거래처관리코드길이", "20"), out iValue))
                g_iCCode2MAXLength = iValue;

            if (int.TryParse(GetValue("퍼센트DC기준금액", "0"), out iValue))
                OptDcRateType = iValue;

            // Must run before the next check, which reads the ball-box flag, although that check
            // reads it through GVar.ConfigDB rather than this instance.
            if (int.TryParse(GetValue("addon_볼박스관리", "0"), out iValue))
                AddonIsProdSetMulti_BoxManage2 = ((iValue == 157535) ? true : false);

            // Requires AddonBoxManage2, set earlier in this method, and the ball-box flag on the
            // global config object before reading the box-management set type.
            if (AddonBoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2 && int.TryParse(GetValue("세트상품처리방식_신박스관리", "0"), out iValue))
                ProductSetType_BoxManage2 = iValue;

            // 국세청 홈텍스 연동 사용여부
            if (int.TryParse(GetValue("addon_국세청홈텍스연동", "0"), out iValue))
                AddonHomeTax = (iValue == 190424 ? true : false);

            // 총판서비스 사용 여부.
            if (int.TryParse(GetValue("addon_총판관리옵션", "0"), out iValue))
                AddonOfficesDirector = (iValue == 190426) ? true : false;

            // JEJO 사용여부
            if (int.TryParse(GetValue("addon_제조관리옵션", "0"), out iValue))
                AddonJejoPro = (iValue == 200611) ? true : false;

            // For demo licenses the manufacturing add-on is switched on whenever it is not already
            // enabled.
            if (GVar.License.IsDemoUser == true)
            {
                if (AddonJejoPro == false)
                {
                    AddonRegisterWindow jejoWin = new AddonRegisterWindow();
                    // The database structure for manufacturing is set up before the option is
                    // stored, so the flag is never recorded as on without its tables.
                    jejoWin.DbUpdate_JejoManage(); // DB 구조 세팅.

                    // Persists the add-on code through the global config object, so later loads
                    // read it as enabled, then sets the field on this instance directly.
                    GVar.ConfigDB.SetValue("addon_제조관리옵션", "200611");
                    AddonJejoPro = true;
                }
            }

            // CID 사용여부
            if (int.TryParse(GetValue("addon_CID(센트릭스)", "0"), out iValue))
                AddonCID_Centrex = (iValue == 300200) ? true : false;

            // 주문개발
            if (GVar.License.RegisterID == "user_a01" || GVar.License.RegisterID == "user_a02")
                AddonShopOrderManageYn = true;
            else
                AddonShopOrderManageYn = false;

            // 주문개발
            if (GVar.License.RegisterID == "maker_test")
            {
                // For this registration ID the three order add-ons are forced on, and their option
                // keys are not read at all.
                AddonAllalor = true;
                AddonIxradex = true;
                AddonMelsavia = true;
            }
            else
            {
                if (int.TryParse(GetValue("addon_무토주문개발", "0"), out iValue))
                    AddonAllalor = ((iValue == 200413) ? true : false);

                // 주문개발
                if (int.TryParse(GetValue("addon_푸드랩주문개발", "0"), out iValue))
                    AddonIxradex = ((iValue == 201527) ? true : false);

                // 주문개발
                if (int.TryParse(GetValue("addon_현동주문개발", "0"), out iValue))
                    AddonMelsavia = ((iValue == 200702) ? true : false);
            }

            // 고도몰5연동, 주문접수/다운로드
            if (int.TryParse(GetValue("addon_고도몰5연동", "0"), out iValue))
                AddonGodo5 = ((iValue == 900429) ? true : false);

            // 매출세금계산서일괄발행 사용여부
            if (int.TryParse(GetValue("addon_매출세금계산서일괄", "0"), out iValue))
                AddonSaleTaxBatchYn = ((iValue == 960707) ? true : false);

            // 고도몰5 로젠택배 택배접수 사용여부
            if (int.TryParse(GetValue("addon_고도몰5로젠택배", "0"), out iValue))
                AddonDeliveryilogen = ((iValue == 270611) ? true : false);

            // 시리얼관리
            if (int.TryParse(GetValue("addon_시리얼관리", "0"), out iValue))
                AddonSerialManager = ((iValue == 200911) ? true : false);

            // 원장관리 dFinder 다중 메일기능
            if (int.TryParse(GetValue("addon_원장다중메일", "0"), out iValue))
                AddonLedgerReportMultiEmail = ((iValue == 210112) ? true : false);

            // 매출전표 출고확정상태 기능
            if (int.TryParse(GetValue("addon_출고확정기능", "0"), out iValue))
                AddonSaleOutResult = ((iValue == 210215) ? true : false);

            // 유통기간 관리
            if (int.TryParse(GetValue("addon_유통기한관리", "0"), out iValue))
                AddonExpirationDate = ((iValue == 210531) ? true : false);

            if (int.TryParse(GetValue("addon_유통기한관리2", "0"), out iValue))
                AddonExpirationDate2 = (iValue == 220512 ? true : false);

            // 묶음할인 사용여부
            if (int.TryParse(GetValue("addon_묶음할인", "0"), out iValue))
                AddonBundleDisCount = ((iValue == 210504) ? true : false);

            // 카드매입내역조회
            if (int.TryParse(GetValue("addon_카드매입내역조회", "0"), out iValue))
                AddonCardBuyReport = ((iValue == 210614) ? true : false);

            // 카드입금내역조회
            if (int.TryParse(GetValue("addon_카드입금내역조회", "0"), out iValue))
                AddonCardSaleReport = ((iValue == 210615) ? true : false);

            // 박스단가
            if (int.TryParse(GetValue("addon_박스단가", "0"), out iValue))
                AddonBoxPrice = (iValue == 210825 ? true : false);

            // 오프라인
            if (int.TryParse(GetValue("addon_오프라인", "0"), out iValue))
                AddonOffline = (iValue == 211105 ? true : false);

            // 축산물이력제2
            if (int.TryParse(GetValue("addon_축산물이력제[개발중]", "0"), out iValue))
                AddonStockraising = ((iValue == 211201) ? true : false);

            // 관리 계정
            if (GVar.License.RegisterID == "maker_admin")
                AddonBoxPrice = true;

            // 주문개발
            if (GVar.License.RegisterID == "user_b01")
                AddonXoehdYn = true;
            else
                AddonXoehdYn = false;

            // 주문개발
            if (GVar.License.RegisterID == "maker_admin")
                AddonMarsaYn = true;
            else if (int.TryParse(GetValue("addon_향천주문개발", "0"), out iValue))
                AddonMarsaYn = ((iValue == 211004) ? true : false);

            // 주문개발
            if (GVar.License.RegisterID == "user_c01" )
                AddonAssa2020Yn = true;
            else
                AddonAssa2020Yn = false;

            // 카페24연동
            if (int.TryParse(GetValue("addon_카페24연동", "0"), out iValue))
                AddonCafe24 = ((iValue == 519021) ? true : false);

            //온라인주문검수
            if (int.TryParse(GetValue("addon_천3S주문검수", "0"), out iValue))
                AddonOrderCheck = (iValue == 785599) ? true : false;

            // 주문개발
            if (GVar.License.RegisterID == "maker_admin")
                AddonCp2201Yn = true;
            else if (int.TryParse(GetValue("addon_지얼주문개발", "0"), out iValue))
                AddonCp2201Yn = ((iValue == 211018) ? true : false);

            // WMS 정식버전 ADD-ON
            if (int.TryParse(GetValue("addon_WMS관리옵션", "0"), out iValue))
                AddonWms = (iValue == 202201) ? true : false;

            // 관리 계정
            if (GVar.License.RegisterID == "maker_admin")
                AddonWms = true;

            // 거래처 복사
            if (int.TryParse(GetValue("addon_거래처복사", "0"), out iValue))
                AddonCopyCustomer = (iValue == 220502) ? true : false;

            // CJ대한통운 택배연동
            if (int.TryParse(GetValue("addon_CJ택배연동", "0"), out iValue))
                AddonDeliveryCj = (iValue == 220525) ? true : false;

            // 의료기기 공급내역 보고
            if (int.TryParse(GetValue("addon_의료기기공급내역보고", "0"), out iValue))
            {
                // The UDI options below are read inside this block, so they load whenever the
                // add-on value parses as an int, including the fallback "0" when the key is
                // missing.
                AddonRenlevik = (iValue == 510475) ? true : false;

                if (int.TryParse(GetValue("UDI재고부족알림", "0"), out iValue))
                    OptUdiStockAlert = (iValue == 1) ? true : false;
                if (int.TryParse(GetValue("UDI간편처리", "0"), out iValue))
                    OptUdiEasy = (iValue == 1) ? true : false;
                if (int.TryParse(GetValue("UDI재고관리안함", "0"), out iValue))
                    OptUdiNoStock = (iValue == 1) ? true : false;
                if (int.TryParse(GetValue("UDI전표복사", "0"), out iValue))
                    OptUdiCopy = (iValue == 1) ? true : false;
            }

            // 소비기한 관리
            if (int.TryParse(GetValue("addon_소비기한관리", "0"), out iValue))
                AddonExpriation = (iValue == 202301) ? true : false;

            // PlayAuto 주문연동
            if (int.TryParse(GetValue("addon_플레이오토연동", "0"), out iValue))
                AddonPlayAuto = (iValue == 230118) ? true : false;

            // 반품일자변경
            if (int.TryParse(GetValue("addon_반품일자변경", "0"), out iValue))
                AddonChangeReturnDate = (iValue == 230119) ? true : false;

            // 주문개발
            if (GVar.License.RegisterID == "maker_admin" || GVar.License.RegisterID == "user_d01" || GVar.License.RegisterID == "user_e01")
                AddonGarmelin = true;
            else
                AddonGarmelin = false;
            
            // 온라인주문알림
            if (int.TryParse(GetValue("addon_온라인주문알림", "0"), out iValue))
                AddonOnlineOrderAlert = (iValue == 230221) ? true : false;

            // 주문개발
            if (GVar.License.RegisterID == "user_f01" || GVar.License.RegisterID == "user_f02" || GVar.License.RegisterID == "user_g01")
                AddonZalletra563Yn = true;
            else
                AddonZalletra563Yn = false;

            // 오픈마켓(경쟁품몰)
            if (int.TryParse(GetValue("addon_천년오픈마켓", "0"), out iValue))
                AddonMjOpenMarket = (iValue == 230410) ? true : false;

            // 오픈마켓(경쟁품몰) 관리 계정 오픈.
            if (GVar.License.RegisterID == "maker_admin")
                AddonMjOpenMarket = true;

            // 특별단가 고정 숨김
            if (int.TryParse(GetValue("addon_특별단가지정", "0"), out iValue))
                AddonSpecialPriceSetHidden = (iValue == 230629) ? true : false;

            // 전표행이동
            if (int.TryParse(GetValue("addon_전표행이동", "0"), out iValue))
                AddonRowMove = (iValue == 230921) ? true : false;

            // 주문개발
            if (int.TryParse(GetValue("addon_우리에스디테크(주문개발)", "0"), out iValue))
                AddonBelnenor = (iValue == 223009) ? true : false;

            // 개발요청
            if (GVar.License.RegisterID == "user_h01" || GVar.License.RegisterID == "user_h02" || GVar.License.RegisterID == "user_d01")
                AddonDalvazo68 = true;
            else
                AddonDalvazo68 = false;

            // 주문개발
            if (GVar.License.RegisterID == "maker_user1" || GVar.License.RegisterID == "user_i01") 
                AddonBrinelix1937Yn = true;
            else
                AddonBrinelix1937Yn = false;

            // 주문개발
            if (int.TryParse(GetValue("addon_비제이무역", "0"), out iValue))
                AddonLebj6307 = (iValue == 240109) ? true : false;

            // 입금엑셀가져오기
            if (int.TryParse(GetValue("addon_입금엑셀가져오기", "0"), out iValue))
                AddonRecvExcel = (iValue == 240110) ? true : false;


            // 수발주상품별배송관리
            if (int.TryParse(GetValue("addon_수발주상품별배송관리", "0"), out iValue))
                AddonOrdProdDelivery = (iValue == 231215) ? true : false;

            // CID(DCS)
            if (int.TryParse(GetValue("addon_CID(DCS)", "0"), out iValue))
                AddonCID_DCS = (iValue == 240105) ? true : false;

            // 업체 전용
            if (GVar.License.RegisterID == "user_j01" || GVar.License.RegisterID == "user_j02" || GVar.License.RegisterID == "user_j03" || GVar.License.RegisterID == "user_j04" || GVar.License.RegisterID == "user_d01")
                AddonBJ = true;
            else
                AddonBJ = false;

            // 매출자료송장출력
            if (int.TryParse(GetValue("addon_매출자료송장출력", "0"), out iValue))
                AddonSaleInvoiceYn = (iValue == 240311) ? true : false;

            // 주문개발
            if (GVar.License.RegisterID == "user_k01" || GVar.License.RegisterID == "user_g05")
                AddonOneFood = true;
            else
                AddonOneFood = false;

            // 적재위치 창고별 표기
            if (int.TryParse(GetValue("적재위치창고별표기", "0"), out iValue))
                OptLoadplaceByStore = (iValue == 1) ? true : false;

            // 주문개발
            if (GVar.License.RegisterID == "user_l01" || GVar.License.RegisterID == "user_g93")
                AddonDiami = true;
            else
                AddonDiami = false;

            // 수동원가변경 사용여부를 기록하는 정보 가져오기.
            if (!m_data.ContainsKey("수동원가변경"))
            {
                // Runs only when no row for the manual cost-change option exists in the cache. It
                // decides the global default from the earliest recorded creation time in
                // db_version_history.
                query = "SELECT MIN(data_created) AS data_created FROM db_version_history";

                // If the query returns no rows, or a null creation time,
                // GVar.IsDefaultCostSelfValue is left untouched.
                DataTable table = m_db.GetDataTable(query, true);
                if (table.Rows.Count > 0)
                {
                    DateTime? createDate = GMod.ConvertToDateTime(table.Rows[0]["data_created"]);
                    if (createDate != null)
                    {
                        // Fixed cutoff. Databases created after it default to self-entered cost
                        // values, and older ones do not.
                        DateTime baseDate = new DateTime(2024, 7, 31);
                        GVar.IsDefaultCostSelfValue = (createDate.Value > baseDate) ? true : false;
                    }
                }
            }
            
            // 주문개발
            if (GVar.License.RegisterID == "user_m01" || GVar.License.RegisterID == "maker_test")
                AddonAskjay = true;
            else
                AddonAskjay = false;

            // 주문개발
            if (GVar.License.RegisterID == "user_n01" || GVar.License.RegisterID == "user_n02")
                AddonChltmdans = true;
            else
                AddonChltmdans = false;

            // 규격그룹 관리
            if (int.TryParse(GetValue("addon_규격그룹관리", "0"), out iValue))
                AddonNormGroupManage = ((iValue == 241225) ? true : false);

            // 주문연동
            if (int.TryParse(GetValue("addon_타이어뱅크연동", "0"), out iValue))
                AddonPeldeZoOrder = ((iValue == 250310) ? true : false);
        
            // 외부연동
            if (int.TryParse(GetValue("addon_에코한마음연동", "0"), out iValue))
                AddonHanForYu = ((iValue == 250120) ? true : false);

            // 타사MES연동
            if (int.TryParse(GetValue("addon_타사MES연동", "0"), out iValue))
                AddonMesLink = ((iValue == 250429) ? true : false);

            // 사업장별거래처잔액관리
            if (int.TryParse(GetValue("addon_사업장별거래처잔액관리", "0"), out iValue))
                AddonOfficeCustomerBalanceManage = ((iValue == 250305) ? true : false);

            // 주문개발
            if (GVar.Db.DbUser.Equals("user_o01") || GVar.Db.DbUser.Equals("user_o02"))
                AddonBeng9292 = true;
            else
                AddonBeng9292 = false;

            // 업체 전용
            if (Convert.ToBoolean(GetValue("제이에이치서비스주식회사", "false")))
                AddonJHService = true;
            else
                AddonJHService = false;

            // 로트번호관리
            if (int.TryParse(GetValue("addon_로트번호관리", "0"), out iValue))
                AddonLotManage = ((iValue == 250510) ? true : false);

            // 롯데택배연동
            if (int.TryParse(GetValue("addon_롯데택배연동", "0"), out iValue))
                AddonDeliveryObrora = ((iValue == 250708) ? true : false);

            // 주문개발
            if (GVar.License.RegisterID == "user_p01")
                AddonWoorimart = true;
            else
                AddonWoorimart = false;

            //창고그룹관리
            if (int.TryParse(GetValue("addon_창고그룹관리", "0"), out iValue))
                AddonStoreGroup = ((iValue == 250731) ? true : false);

            // 주문개발
            if (GVar.License.RegisterID == "user_q01" || GVar.License.RegisterID == "maker_test")
                AddonSionsa8904 = true;
            else
                AddonSionsa8904 = false;

            // 주문개발
            if (GVar.License.RegisterID == "user_r01")
                AddonMkseafood = true;
            else
                AddonMkseafood = false;

            // 주문개발
            if (GVar.Db.DbUser == "user_s01" || GVar.Db.DbUser == "user_s02" || GVar.Db.DbUser == "user_s03")
                AddonUniqueSilver = true;
            else
                AddonUniqueSilver = false;

            // 주문개발
            if (GVar.Db.DbUser == "user_t01" || GVar.Db.DbUser == "maker_test")
                AddonJugaram2014 = true;
            else
                AddonJugaram2014 = false;

            //면세전자거래기능(AddonTaxRefund)
            if (int.TryParse(GetValue("addon_TaxRefund", "0"), out iValue))
                AddonTaxRefund = ((iValue == 250723) ? true : false);

            //모두싸인전자계약서
            if (int.TryParse(GetValue("addon_모두싸인", "0"), out iValue))
                AddonModuSign = ((iValue == 250922) ? true : false);

            // 주문개발
            if (GVar.Db.DbUser == "user_u01")
                AddonGolf3434 = true;
            else
                AddonGolf3434 = false;

            // 쇼핑몰연동
            if (int.TryParse(GetValue("addon_벨벳쇼핑몰연동", "0"), out iValue))
                AddonSollazo = (iValue == 251222) ? true : false;

            //국민바로ERP연동
            if (int.TryParse(GetValue("addon_국민바로erp연동", "0"), out iValue))
            {
                AddonKookminBaroErp = ((iValue == 260727) ? true : false);

                // When enabled, GVar switches its server URL for this add-on as part of the load,
                // so enabling it has a side effect beyond this object.
                if (AddonKookminBaroErp == true)
                    GVar.UpdateServerURL_KookminBaroErp();
            }

            // 개발요청
            if (GVar.Db.DbUser == "user_v01" || GVar.Db.DbUser == "user_v02")
                AddonTalderio815 = true;
            else
                AddonTalderio815 = false;

            // 개발요청
            if (GVar.Db.DbUser == "user_w01" || GVar.Db.DbUser == "user_w02")
                AddonHj1942 = true;
            else
                AddonHj1942 = false;

            // 개발요청(사용자로그 이력)
            if (GVar.Db.DbUser == "user_x01" || GVar.Db.DbUser == "user_x02")
                AddonPpipipe4112 = true;
            else
                AddonPpipipe4112 = false;
            
            //한진택배연동
            if (int.TryParse(GetValue("addon_한진택배연동", "0"), out iValue))
                AddonDeliveryHanjin = ((iValue == 260318) ? true : false);

            // 주문개발
            if (GVar.License.RegisterID == "user_y01")
                AddonGoldentr = true;
            else
                AddonGoldentr = false;

            // 계좌연동분할입출금관리
            if (int.TryParse(GetValue("addon_계좌연동분할입출금관리", "0"), out iValue))
                AddonSplitReceivePayment = ((iValue == 260515) ? true : false);

            // 주문개발
            if (GVar.Db.DbUser == "user_z01" || GVar.Db.DbUser == "maker_test")
                AddonBoxpack01 = true;
            else
                AddonBoxpack01 = false;

            // OCR
            if (int.TryParse(GetValue("addon_OCR", "0"), out iValue))
                AddonOCR = ((iValue == 260706) ? true : false);

            // HRPay
            if (int.TryParse(GetValue("addon_HRPay", "0"), out iValue))
                AddonHRPay = ((iValue == 260708) ? true : false);

            // 주문개발
            if (GVar.Db.DbUser == "user_z02" || GVar.Db.DbUser == "maker_test")
                AddYummy5987 = true;
            else
                AddYummy5987 = false;

            // 주문개발
            if (GVar.Db.DbUser == "user_z03" || GVar.Db.DbUser == "user_z04")
                AddonBslube = true;
            else
                AddonBslube = false;

            // 거래처 사업장 공유
            if (int.TryParse(GetValue("거래처_사업장_공유", "0"), out iValue))
                OptCustomerOfficeShare = ((iValue == 1) ? true : false);

            // DC계산방법
            if (int.TryParse(GetValue("addon_DC계산방법", "0"), out iValue))
                AddonDcApplyAmtType = ((iValue == 582914) ? true : false);

            // 주문개발
            if (GVar.Db.DbUser == "user_z05" || GVar.Db.DbUser == "user_g05")
                AddonForforeigner = true;
            else
                AddonForforeigner = false;

            // 톡채널연동
            if (int.TryParse(GetValue("addon_톡채널연동", "0"), out iValue))
                AddonChatAccount = ((iValue == 261001) ? true : false);

            // 거래처상품별비고
            if (int.TryParse(GetValue("addon_거래처상품별비고", "0"), out iValue))
                AddonCustomerProductBigo = ((iValue == 261106) ? true : false);

            // 업체전용
            AddonZalrenex = Convert.ToBoolean(GetValue("addon_Zalrenex", "false"));
            // These add-ons have no fixed code and use plain true/false text. As above, text that
            // is neither "true" nor "false" throws FormatException out of LoadAllOptions.
            AddonCyderio = Convert.ToBoolean(GetValue("addon_Cyderio", "false"));
            AddonDaltelioYn = Convert.ToBoolean(GetValue("addon_DaltelioYn", "false"));
            AddonDravelor = Convert.ToBoolean(GetValue("addon_Dravelor", "false"));
            AddonRenmero = Convert.ToBoolean(GetValue("addon_Renmero", "false"));
            AddonSellanex = Convert.ToBoolean(GetValue("addon_Sellanex", "false"));
            AddonSysaroPro = Convert.ToBoolean(GetValue("addon_SysaroPro", "false"));

            #endregion

            // Success means the cache loaded and every conversion step completed; individual
            // values that failed to parse are not reported.
            return true;
        }

        /// <summary>
        /// Cached lookup with an empty default. IsLastValueDefault is updated as with the other
        /// overloads.
        /// </summary>
        public string GetValue(string _key)
        {
            return GetValue(_key, string.Empty, false);
        }

        /// <summary>
        /// Cached lookup only. It calls the three-argument form with real-time off.
        /// </summary>
        public string GetValue(string _key, string _defaultValue)
        {
            return GetValue(_key, _defaultValue, false);
        }

        /// <summary>
        /// Reads one option, either from the table when _isRealTime is true or from the cache
        /// otherwise. It also records whether the result counts as the default, for
        /// IsLastValueDefault.
        /// </summary>
        public string GetValue(string _key, string _defaultValue, bool _isRealTime = false)
        {
            // Starts as true, so every early return with _defaultValue is flagged as a default
            // result.
            m_IsLastValueDefault = true;

            if (_isRealTime == true)
            {
                // Real-time reads go to the table through GetMaxData and do not update the cache.
                // The key's single quotes are doubled before being embedded in the condition.
                string t_sValue = m_db.GetMaxData("options", "optvalue", "optname = '" + EscapeQuote(_key) + "'", false);
                // An empty result is treated like a missing row, so the caller receives the
                // default.
                if (t_sValue == string.Empty)
                    return _defaultValue;

                // A stored value equal to the default text is also reported as default. For
                // example, a stored "0" read with default "0" sets the flag true.
                m_IsLastValueDefault = ((t_sValue == _defaultValue) ? true : false);
                return t_sValue;
            }
            else
            {
                string t_sValue;
                // A key missing from the cache returns the default, and the flag stays true.
                if (m_data.TryGetValue(_key, out t_sValue) == false)
                    return _defaultValue;

                m_IsLastValueDefault = ((t_sValue == _defaultValue) ? true : false);
                return t_sValue;
            }            
        }

        /// <summary>
        /// Reflects only the most recent GetValue call on this instance, including the many calls
        /// made inside LoadAllOptions.
        /// </summary>
        private bool m_IsLastValueDefault; //최종으로 확인 한 값이 defaultValue인지 여부를 저장.

        /// <summary>
        /// 최종으로 확인 한 값이 defaultValue인지 여부 확인 메서드.
        /// </summary>
        /// <returns></returns>
        public bool IsLastValueDefault()
        {
            // Must be read right after the GetValue call it refers to, because the next call
            // overwrites it.
            return m_IsLastValueDefault;
        }

        /// <summary>
        /// Writes one option to the table, updating the row if it exists or inserting it otherwise.
        /// The cache changes only after the write affects at least one row, so a failed write
        /// leaves the cache and table consistent.
        /// </summary>
        public bool SetValue(string _key, string _value)
        {
            string sQuery = string.Empty;

            // The existence check runs against the table, not the cache, so rows added by other
            // means are updated rather than inserted again.
            if (m_db.IsExistRow("options", string.Format("optname='{0}'", EscapeQuote(_key))) == true)
            {
                StringBuilder queryAppender = new StringBuilder();

                sQuery += "UPDATE options SET ";

                // UpdateAppendA adds the optvalue assignment to the builder, and the WHERE clause
                // is appended after it with the key's quotes doubled.
                m_db.UpdateAppendA(queryAppender, "optvalue", _value);
                queryAppender.AppendFormat(" WHERE optname = '{0}'", EscapeQuote(_key));

                sQuery += queryAppender.ToString();

                // Zero or fewer affected rows is reported as failure, and the cache is not
                // touched.
                if (m_db.ExecuteNonQuery(sQuery) <= 0)
                    return false;
            }
            else
            {
                StringBuilder queryAppender = new StringBuilder();

                sQuery += "INSERT INTO options (optname, optvalue) VALUES (";

                // Key and value are appended in the column order named in the INSERT text above.
                m_db.InsertAppendA(queryAppender, _key);
                m_db.InsertAppendA(queryAppender, _value);
                queryAppender.Append(")");

                sQuery += queryAppender.ToString();

                if (m_db.ExecuteNonQuery(sQuery) <= 0)
                    return false;
            }

            // Keeps the cache in step, so non-real-time GetValue calls see the new value without a
            // reload.
            if (m_data.ContainsKey(_key) == true)
                m_data[_key] = _value;
            else
                m_data.Add(_key, _value);

            return true;
        }

        /// <summary>
        /// 주어진 _destDate이 존재하는 달보다 작은 월에서, 마지막 달의 "yyyy-MM" 형식 문자열을 반환함.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_destDate"></param>
        /// <returns></returns>
        public static string GetLastBeginMonth(Database _db, DateTime _destDate)
        {
            // Needs LastBeginMonth from a prior LoadAllOptions; while it is still null, the parse
            // or Substring below throws. The "000000" sentinel yields "0000-00". DateTime.MinValue
            // must be tested explicitly, because it formats as "000101", which parses to 101 and
            // would otherwise fall below every real month. A date after the begin month returns
            // that month reformatted, and any other date is looked up in customer_begin_balance.
            if (LastBeginMonth == "000000")
                return "0000-00";
            
            // "yyyyMM"으로 형식 변환.
            int currentDate = int.Parse(_destDate.ToString("yyyyMM"));

            // 날짜 미설정(제거용) or 등록하고자 하는 전표일자가 기초년월 이후인 경우 -> "yyyy-MM"으로 변환 후 반환함.
            if (_destDate == DateTime.MinValue || currentDate > int.Parse(LastBeginMonth))
                return string.Format("{0}-{1}", LastBeginMonth.Substring(0, 4), LastBeginMonth.Substring(4, 2));

            // 주어진 범위(기초년월 이전) 중 마지막 기초잔액 날짜를 가져옴.
            string query = string.Format("SELECT MAX(yyyymm) FROM customer_begin_balance WHERE yyyymm <= {0}", currentDate);

            // Finds the latest begin-balance month at or before the requested month, using the
            // six-digit value as an integer in the query.
            string result = _db.ExecuteScalar(query);
            // An empty or "0" result means no earlier balance exists. Otherwise a dash is inserted
            // after the fourth character, turning "yyyyMM" into "yyyy-MM".
            if (result == string.Empty || result == "0")
                result = "0000-00";
            else
                result = result.Insert(4, "-");

            return result;
        }

        /// <summary>
        /// 스마트폰 POS 관련
        /// </summary>
        public void LoadSmartPhoneOption()
        {
        }

        /// <summary>
        /// Identifies this configuration by the database name of its connection.
        /// </summary>
        public string GetID()
        {
            return m_db.DbName;
        }

        /// <summary>
        /// Removes one option from the cache and then from the table. Errors are passed to the
        /// shared handler and not rethrown.
        /// </summary>
        public void DeleteKey(string _configKey)
        {
            try
            {
                // Keys missing from the cache are skipped, so a row that exists only in the table
                // is not deleted by this method.
                if (m_data.ContainsKey(_configKey) == false)
                    return;

                // The cache entry is removed before the DELETE runs, so it stays removed even if
                // the database call then throws.
                m_data.Remove(_configKey);
                DeleteConfigOneItem(_configKey);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
            }
        }

        private void DeleteConfigOneItem(string _configKey)
        {
            StringBuilder queryStr = new StringBuilder();
            queryStr.Append("DELETE FROM options");
            // Single quotes in the key are doubled before the key is embedded in the WHERE clause.
            queryStr.AppendFormat(" WHERE optname = '{0}'", EscapeQuote(_configKey));

            // The affected-row count is ignored, so deleting a row that is already gone raises no
            // error.
            m_db.ExecuteNonQuery(queryStr.ToString());
        }

        private static string EscapeQuote(string _value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example, a'b becomes a''b. A null input is returned as null.
            return (_value == null) ? null : _value.Replace("'", "''");
        }

        /// <summary>
        /// 주어진 _destDate이 존재하는 달보다 작은 월에서, 마지막 달의 "yyyy-MM" 형식 문자열을 반환함. (사원별)
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_destDate"></param>
        /// <returns></returns>
        public static string GetLastBeginMonthAtOffice(Database _db, DateTime _destDate)
        {
            // Same flow as GetLastBeginMonth, but the lookup goes to
            // office_x_customer_begin_balance. It has the same need for a loaded LastBeginMonth
            // and the same explicit DateTime.MinValue check.
            if (LastBeginMonth == "000000")
                return "0000-00";

            // "yyyyMM"으로 형식 변환.
            int currentDate = int.Parse(_destDate.ToString("yyyyMM"));

            // 날짜 미설정(제거용) or 등록하고자 하는 전표일자가 기초년월 이후인 경우 -> "yyyy-MM"으로 변환 후 반환함.
            if (_destDate == DateTime.MinValue || currentDate > int.Parse(LastBeginMonth))
                return string.Format("{0}-{1}", LastBeginMonth.Substring(0, 4), LastBeginMonth.Substring(4, 2));

            // 주어진 범위(기초년월 이전) 중 마지막 기초잔액 날짜를 가져옴.
            string query = string.Format("SELECT MAX(yyyymm) FROM office_x_customer_begin_balance WHERE yyyymm <= {0}", currentDate);

            // Empty or "0" becomes "0000-00"; any other result gets a dash after the fourth
            // character.
            string result = _db.ExecuteScalar(query);
            if (result == string.Empty || result == "0")
                result = "0000-00";
            else
                result = result.Insert(4, "-");

            return result;
        }

        /// <summary>
        /// Builds a composite format string for quantities from OptQtyDecNum.
        /// </summary>
        public string GetQtyStringFormat()
        {
            string chkQtyDecNum = string.Empty;

            // Zero or a negative count adds no decimal part, so whole numbers print as "#,##0".
            if (OptQtyDecNum > 0)
            {
                chkQtyDecNum += ".";

                // Each '#' is an optional digit. With OptQtyDecNum 2 the format is "{0:#,##0.##}",
                // so 1234.5 prints as "1,234.5" and 3 prints as "3", with no trailing zeros.
                for (int decIdx = 0; decIdx < OptQtyDecNum; decIdx++)
                    chkQtyDecNum += "#";
            }

            // The result is a composite format meant for string.Format, not a bare format
            // specifier for ToString.
            return "{0:#,##0" + chkQtyDecNum + "}";

        }
    }
}
