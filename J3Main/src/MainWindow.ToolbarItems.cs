/*
 * Supplies the main window's toolbar with button captions and decides which toolbar buttons get
 * hidden. The caption lookup turns a menu key into display text through one large string switch
 * over generated resource properties. A second switch then replaces or adds a few sale-order
 * captions when the AddonBelnenor setting in GVar.ConfigDB is on. The visibility pass walks the
 * items of mainToolBar and collapses each Button that fails the GVar.Auth check for its Tag or
 * whose Name is absent from the caller's list. Both methods read shared global state through GVar,
 * so their results follow whatever that state holds at call time.
 */
namespace J3Main
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Media3D;
	using J3Main.DbObject;

	/// <summary>
	/// MainWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Maps a toolbar menu key to its button caption, mostly from localized resources. Keys
		/// with no case return an empty string, and so does "mnuSaleOrderSave" when the
		/// AddonBelnenor add-on is off. Callers get an empty string, never null, for an unknown
		/// key, so the key must be added here to get a caption.
		/// </summary>
		private string GetTolBarItemName(string _sItem)
		{
			// Starting from string.Empty is what makes unmatched keys come back empty. That
			// includes a null _sItem, because a C# string switch sends null to no case and there
			// is no default branch here.
			string sRtn = string.Empty;

			// C# matches string cases by exact, case-sensitive comparison, so a key must be
			// spelled exactly as the caller passes it. Each case reads one generated resource
			// property, so the text shown follows whatever culture that resource class resolves
			// to. A misspelled property name fails at compile time, but a misspelled key string
			// only yields an empty caption at run time.
			switch (_sItem)
			{
				/************************************ 장부 ***************************************/
				#region
				case "mnuOfficeManage":
					sRtn = J3Main.Properties.Resources.Tol00309;	// 매장 정보 등록/수정
					break;
				case "mnuEmployeeManage":
					sRtn = J3Main.Properties.Resources.Tol00777;	// 직원정보등록/수정
					break;
				case "mnuStoreHouseManage":
					sRtn = J3Main.Properties.Resources.Tol03325;	// 창고 등록/수정
					break;
				case "mnuCustomerManage":
					sRtn = J3Main.Properties.Resources.Tol03523;	// 거래처 등록/수정
					break;
				case "mnuCustomerManage2":
					sRtn = J3Main.Properties.Resources.Tol01491;	// 고객 등록/수정
					break;
				case "mnuProdManage":
					// This key reads a Str-prefixed resource while its neighbours read
					// Tol-prefixed ones. The switch treats both families the same, since each
					// property is just a string.
					sRtn = J3Main.Properties.Resources.Str02991;	// 상품 등록/수정
					break;
				case "mnuAuthoritySetManage":
					sRtn = J3Main.Properties.Resources.Tol03521;	// 직원 권한설정
					break;
				case "mnuOfficeXProdct":
					sRtn = J3Main.Properties.Resources.Tol01915;	// 상품별 판매단가 등록/수정
					break;
				case "mnuOfficeXProdctCategory":
					sRtn = J3Main.Properties.Resources.Tol01909;	// 분류별 판매단가 등록/수정
					break;
				case "mnuCustomerXProdct":
					sRtn = J3Main.Properties.Resources.Tol01805;	// 상품별 매입단가 등록/수정
					break;
				case "mnuCustomerXProdctCategory":
					sRtn = J3Main.Properties.Resources.Tol01809;	// 분류별 매입단가 등록/수정
					break;
				case "mnuStockBeginManage":
					sRtn = J3Main.Properties.Resources.Tol01300;	// 장기재고 등록/수정
					break;
				case "mnuMultiPriceManage":
					sRtn = J3Main.Properties.Resources.Tol01869;	// 다중가격 등록/수정
					break;
				case "mnuEventPriceManage":
					sRtn = J3Main.Properties.Resources.Tol02587;	// 이벤트가격 등록/수정
					break;
				case "mnuSpecialpriceBuyingManage":
					sRtn = J3Main.Properties.Resources.Tol03524;	// 매입특수단가
					break;
				case "mnuSpecialpriceSellingManage":
					sRtn = J3Main.Properties.Resources.Tol03525;	// 매출특수단가
					break;
				case "mnuSpecialpriceProductBuyingManage":
					sRtn = J3Main.Properties.Resources.Tol03532;	// 매입특수단가(상품)
					break;
				case "mnuSpecialpriceProductSellingManage":
					sRtn = J3Main.Properties.Resources.Tol03530;	// 매출특수단가(상품)
					break;
				case "mnuProductCategoryDcManage":
					sRtn = J3Main.Properties.Resources.Tol01933;	// 판매분류 등록/수정
					break;
				case "mnuSpecialDcBuyingManage":
					sRtn = J3Main.Properties.Resources.Tol03529;	// 매입특수DC등록(분류)
					break;
				case "mnuSpecialDcSellingManage":
					sRtn = J3Main.Properties.Resources.Tol03527;	// 매출특수DC등록(분류)
					break;
				case "mnuSpecialDcProductBuyingManage":
					sRtn = J3Main.Properties.Resources.Tol03531;	// 매입특수DC(상품)
					break;
				case "mnuSpecialDcProductSellingManage":
					sRtn = J3Main.Properties.Resources.Tol03539;	// 매출특수DC(상품)
					break;
				case "mnuCustPriceCondition":
					sRtn = J3Main.Properties.Resources.Tol02514;	// 매출특수단가 적용조건
					break;
				case "mnuBankbookManage":
					sRtn = J3Main.Properties.Resources.Tol02350;	// 예산서/통장 관리
					break;
				case "mnuCreditCardManage":
					sRtn = J3Main.Properties.Resources.Tol02495;	// 예산서/신용카드 관리
					break;
				case "mnuBillnoteManage":
					sRtn = J3Main.Properties.Resources.Tol02409;	// 예산서/어음 관리
					break;
				case "mnuProjectManage":
					sRtn = J3Main.Properties.Resources.Tol02339;	// 과제 등록/수정 기존이름 (프로젝트관리)
					break;
				case "mnuBarCodePrintManage":
					sRtn = J3Main.Properties.Resources.Tol00225;	// 바코드 출력관리
					break;
				case "mnuPdaDataSendReceive":
					sRtn = J3Main.Properties.Resources.Tol03541;	// PDA 자료송수신관리
					break;
				case "mnuSecurityManage":
					sRtn = J3Main.Properties.Resources.Tol01012;	// 보안관리
					break;
				case "mnuOptions":
					sRtn = J3Main.Properties.Resources.Tol00340;	// 환경설정
					break;
				case "mnuLoginPasswdChangeWindow":
					sRtn = J3Main.Properties.Resources.Tol00809;	// 비밀번호 변경
					break;
				case "mnuLoginOtherID":
					sRtn = J3Main.Properties.Resources.Tol00234;	// 이외 ID사용
					break;
				#endregion
				/************************************ 매입 ***************************************/
				#region
				case "mnuBuyManage":
					// Many buy cases mirror sale cases further down by meaning, such as tax
					// filing, ledgers and analysis graphs. Each side has its own key and its own
					// resource property, so changing a buy caption never alters its sale
					// counterpart, even where the trailing notes give the same text (Tol06598 here
					// against Tol06608 for the sale period report).
					sRtn = J3Main.Properties.Resources.Tol03534;	// 매입/반품
					break;
				case "mnuBuySave":
					sRtn = J3Main.Properties.Resources.Tol03537;	// 빠른 매입전표 등록
					break;
				case "mnuBuyChangePriceWindow":
					sRtn = J3Main.Properties.Resources.Tol03533;	// 단가일괄변경
					break;
				case "mnuPaySave":
					sRtn = J3Main.Properties.Resources.Tol03535;	// 빠른 지불전표 등록
					break;
				case "mnuBuyImport":
					sRtn = J3Main.Properties.Resources.Tol03536;	// 간편 매입전표 등록
					break;
				case "mnuBuyTaxManage":
					sRtn = J3Main.Properties.Resources.Tol02446;	// 과세표준등록/수금관리
					break;
				case "mnuBuyImmdTaxManage":
					sRtn = J3Main.Properties.Resources.Tol03538;	// 즉시신고
					break;
				case "mnuBuyTaxReport":
					sRtn = J3Main.Properties.Resources.Tol03542;	// 매입부가세신고
					break;
				case "mnuTaxReportTotal_Buy":
					sRtn = J3Main.Properties.Resources.Tol06598;	// 기간별 신고현황
					break;
				case "mnuBuyTypeReport":
					sRtn = J3Main.Properties.Resources.Tol03547;	// 매입매출보고서
					break;
				case "mnuBuyCustomerLedgerReport":
					sRtn = J3Main.Properties.Resources.Tol03546;	// 거래처원장
					break;
				case "mnuBuyCustomerBalanceReport":
					sRtn = J3Main.Properties.Resources.Tol03548;	// 거래처별잔액내역서
					break;
				case "mnuBuyCustomerLedgerInformality":
					sRtn = J3Main.Properties.Resources.Tol03544;	// 거래처원장(비매출)
					break;
				case "mnuBuyAnalysisGraph":
					sRtn = J3Main.Properties.Resources.Tol03545;	// 매입분석그래프
					break;
				case "mnuMonthTermBuyReport":
					sRtn = J3Main.Properties.Resources.Tol03552;	// 월별기간별매입현황
					break;
				case "mnuBuyProductSetReport":
					sRtn = J3Main.Properties.Resources.Tol03550;	// 세트상품매입명세서
					break;
				case "mnuPayReport":
					sRtn = J3Main.Properties.Resources.Tol03549;	// 지불보고서
					break;
				case "mnuBuyBillnoteReport":
					sRtn = J3Main.Properties.Resources.Tol03553;	// 매입어음보고서
					break;
				#endregion
				/************************************ 매출 ***************************************/
				#region
				case "mnuBankbookTransferSaveUC":
					// These bank transfer keys sit under the sale banner. The banners and regions
					// only group the code for reading, because every case belongs to the one
					// switch and matching ignores where a case sits.
					sRtn = J3Main.Properties.Resources.Tol01536;	// 입금
					break;
				case "mnuBankbookTransferAdminSaveUC":
					sRtn = J3Main.Properties.Resources.Tol01510;	// 출금
					break;
				case "mnuEstimateSave":
					sRtn = J3Main.Properties.Resources.Tol00252;	// 견적서
					break;
				case "mnuSaleManage":
					sRtn = J3Main.Properties.Resources.Tol03556;	// 판매/반품
					break;
				case "mnuSaleSave":
					sRtn = J3Main.Properties.Resources.Tol03554;	// 빠른 매출전표 등록
					break;
				case "mnuSaleChangePriceWindow":
					sRtn = J3Main.Properties.Resources.Tol00371;	// 단가일괄변경
					break;
				case "mnuProductWasteManageUC":
					sRtn = J3Main.Properties.Resources.Tol01934;	// 로스
					break;
				case "mnuRecvSave":
					sRtn = J3Main.Properties.Resources.Tol03555;	// 빠른 입금전표 등록
					break;
				case "mnuRecvPaySlipManage":
					sRtn = J3Main.Properties.Resources.Tol03201;	// 수금/지불 등록
					break;
				case "mnuSaleImport":
					sRtn = J3Main.Properties.Resources.Tol03558;	// 간편 매출전표 등록
					break;
				case "mnuASListSave":
					sRtn = J3Main.Properties.Resources.Tol01464;	// A/S등록
					break;
				case "mnuReceiptPrint":
					sRtn = J3Main.Properties.Resources.Tol01950;	// 영수증출력
					break;
				case "mnuBillPrint":
					sRtn = J3Main.Properties.Resources.Tol03559;	// 거래명세서 출력관리
					break;
				case "mnuSaleTaxManage":
					sRtn = J3Main.Properties.Resources.Tol03236;	// 매출부가세등록
					break;
				case "mnuReceiveTaxManage":
					sRtn = J3Main.Properties.Resources.Tol03121;	// 수금부가세등록
					break;
				case "mnuSaleImmdTaxManage":
					sRtn = J3Main.Properties.Resources.Tol03561;	// 즉시신고
					break;
				case "mnuSaleTaxReport":
					sRtn = J3Main.Properties.Resources.Tol03562;	// 매출부가세신고
					break;
				case "mnuTaxReportTotal_Sale":
					sRtn = J3Main.Properties.Resources.Tol06608;	// 기간별 신고현황
					break;
				case "mnuETaxV3Manage":
					sRtn = J3Main.Properties.Resources.Tol03560;	// 전자세금계산서관리
					break;
				case "mnuPOSReportWindow":
					sRtn = J3Main.Properties.Resources.Tol03563;	// POS매출보고서
					break;
				case "mnuPOSCustomerChangeUC":
					sRtn = J3Main.Properties.Resources.Tol00889;	// 고객관리
					break;
				case "mnuSaleTypeReport":
					sRtn = J3Main.Properties.Resources.Tol02174;	// 매입매출보고서
					break;
				case "mnuSaleCustomerLedgerReport":
					sRtn = J3Main.Properties.Resources.Tol03565;	// 거래처원장
					break;
				case "mnuSaleCustomerBalanceReport":
					sRtn = J3Main.Properties.Resources.Tol02190;	// 거래처별잔액내역서
					break;
				case "mnuSaleCustomerLedgerInformality":
					sRtn = J3Main.Properties.Resources.Tol03566;	// 거래처원장(비매출)
					break;
				case "mnuSaleAnalysisGraph":
					sRtn = J3Main.Properties.Resources.Tol03567;	// 매출분석그래프
					break;
				case "mnuMonthTermSaleReport":
					sRtn = J3Main.Properties.Resources.Tol02250;	// 월별기간별매출현황
					break;
				case "mnuProductReleaseReport":
					sRtn = J3Main.Properties.Resources.Tol02304;	// 상품출고현황
					break;
				case "mnuProductCustomerReport":
					sRtn = J3Main.Properties.Resources.Tol02319;	// 거래처별매출현황
					break;
				case "mnuNonDealCustomerReport":
					sRtn = J3Main.Properties.Resources.Tol02264;	// 미거래거래처현황
					break;
				case "mnuNonDealProductReport":
					sRtn = J3Main.Properties.Resources.Tol02255;	// 미출고상품현황
					break;
				case "mnuSaleProductSetReport":
					sRtn = J3Main.Properties.Resources.Tol02320;	// 세트상품매출명세서
					break;
				case "mnuPointReport":
					sRtn = J3Main.Properties.Resources.Tol03568;	// 포인트사용현황
					break;
				case "mnuRecvReport":
					sRtn = J3Main.Properties.Resources.Tol03571;	// 수금보고서
					break;
				case "mnuSaleBillnoteReport":
					sRtn = J3Main.Properties.Resources.Tol03569;	// 매출어음보고서
					break;
				case "mnuDailySumReport":
					sRtn = J3Main.Properties.Resources.Tol00676;	// 매출일계표
					break;
				case "mnuDailyWeeklyReport":
					sRtn = J3Main.Properties.Resources.Tol01839;	// 주판매현황표
					break;
				case "mnuFundAccountsReport":
					sRtn = J3Main.Properties.Resources.Tol00794;	// 일지계표
					break;
				case "mnuCashTellerReport":
					sRtn = J3Main.Properties.Resources.Tol03576;	// 금전출납부
					break;
				case "mnuBankStatementReport":
					sRtn = J3Main.Properties.Resources.Tol03575;	// 통장내역서
					break;
				case "mnuBuySaleCombineReport":
					sRtn = J3Main.Properties.Resources.Tol02136;	// 매입처별매출처현황
					break;
				case "mnuProfitReport":
					sRtn = J3Main.Properties.Resources.Tol03120;	// 이익조사
					break;
				case "mnuCustLastPriceReport":
					sRtn = J3Main.Properties.Resources.Tol01621;	// 거래처별최종단가/이익현황
					break;
				/************************************ 수주 ***************************************/
				case "mnuSaleOrderSave":
					// With the AddonBelnenor add-on on, this case leaves the caption empty on
					// purpose, because the add-on switch after the main switch sets the caption
					// for this key instead. Removing the guard would only have the value
					// overwritten later, but keeping it makes the two switches agree on who owns
					// this key.
					if (!GVar.ConfigDB.AddonBelnenor)
					{
						// Trace: with the add-on off, "mnuSaleOrderSave" gets Tol03574 here and
						// the add-on switch below is skipped. With it on, sRtn stays empty here
						// and then becomes "수주 등록\n[일반]" in the add-on switch.
						sRtn = J3Main.Properties.Resources.Tol03574; // 수주 등록
					}
					break;
				case "mnuSaleOrderImport":
					sRtn = J3Main.Properties.Resources.Tol03581;	// 간편수주 등록
					break;
				case "mnuSaleOrderDaily":
					sRtn = J3Main.Properties.Resources.Tol03579;	// 수주일보
					break;
				case "mnuSaleOrderProduct":
					sRtn = J3Main.Properties.Resources.Tol03578;	// 수주상품
					break;
				case "mnuBuyOrderSave":
					sRtn = J3Main.Properties.Resources.Tol03582;	// 발주 등록
					break;
				case "mnuBuyOrderImport":
					sRtn = J3Main.Properties.Resources.Tol03577;	// 간편발주 등록
					break;
				case "mnuBuyOrderDaily":
					sRtn = J3Main.Properties.Resources.Tol03583;	// 발주일보
					break;
				case "mnuBuyOrderProduct":
					sRtn = J3Main.Properties.Resources.Tol03587;	// 발주상품
					break;
				case "mnuOrderBalance":
					sRtn = J3Main.Properties.Resources.Tol03584;	// 수불관리
					break;
				case "mnuSaleOrderRemaining":
					sRtn = J3Main.Properties.Resources.Tol02340;	// 수주진행현황
					break;
				case "mnuBuyOrderLIstReportUC":
					sRtn = J3Main.Properties.Resources.Tol03585;	// 발주잔량
					break;
				case "mnuSaleOrderLIstReportUC":
					sRtn = J3Main.Properties.Resources.Tol03586;	// 수주잔량
					break;
				case "mnuOrderBuyReportUC":
					sRtn = J3Main.Properties.Resources.Tol02287;	// 거래처수주현황
					break;
				case "mnuOrderNoticeManageUC":
					sRtn = J3Main.Properties.Resources.Tol01922;	// 공지사항
					break;
				case "mnuBuySaleOrderTypeReportUC_BUY":
					// These _BUY and _SALE keys carry the same trailing notes as the two LIst
					// report keys above but read different properties (Tol03592, Tol03590). The
					// four captions are therefore independent of each other.
					sRtn = J3Main.Properties.Resources.Tol03592;	// 발주잔량
					break;
				case "mnuBuySaleOrderTypeReportUC_SALE":
					sRtn = J3Main.Properties.Resources.Tol03590;	// 수주잔량
					break;
				#endregion
				/************************************ 재고 ***************************************/
				#region
				case "mnuStockMove":
					sRtn = J3Main.Properties.Resources.Tol03588;	// 재고이동(출고)
					break;
				case "mnuStockMovePlan":
					sRtn = J3Main.Properties.Resources.Tol03591;	// 재고이동(입고)
					break;
				case "mnuStockMoveImport":
					sRtn = J3Main.Properties.Resources.Tol01067;	// 재고이동 불러오기
					break;
				case "mnuStockMoveReceipt":
					sRtn = J3Main.Properties.Resources.Tol03594;	// 재고이동(입고등록)
					break;
				case "mnuStockCheck":
					sRtn = J3Main.Properties.Resources.Tol03593;	// 재고실사
					break;
				case "mnuStockCheckImport":
					sRtn = J3Main.Properties.Resources.Tol09003;	// 재고실사 불러오기
					break;
				case "mnuStockDaily":
					sRtn = J3Main.Properties.Resources.Tol01425;	// 재고일보
					break;
				case "mnuStockFinal":
					sRtn = J3Main.Properties.Resources.Tol01385;	// 재고현황표
					break;
				case "mnuStockToday":
					sRtn = J3Main.Properties.Resources.Tol01451;	// 재고회전률
					break;
				case "mnuProductIO":
					sRtn = J3Main.Properties.Resources.Tol01303;	// 상품수불현황
					break;
				case "mnuStockSafe":
					sRtn = J3Main.Properties.Resources.Tol03595;	// 적정재고보고서
					break;
				#endregion
				/********************************** 회계관리 *************************************/
				#region
				case "mnuAcntManage":
					sRtn = J3Main.Properties.Resources.Tol03598;	// 회계관리
					break;
				case "mnuAcntYearlyBs":
					sRtn = J3Main.Properties.Resources.Tol01190;	// 연간재무상태표
					break;
				case "mnuAcntYearlyIs":
					sRtn = J3Main.Properties.Resources.Tol01219;	// 연간손익계산서
					break;
				case "mnuAcntYearlyCust":
					sRtn = J3Main.Properties.Resources.Tol03596;	// 년간거래처별잔액
					break;
				case "mnuAcntBoltup":
					sRtn = J3Main.Properties.Resources.Tol01108;	// 대체전표
					break;
				case "mnuAcntBookManage":
					sRtn = J3Main.Properties.Resources.Tol01129;	// 장부관리
					break;
				case "mnuAcntBookSave":
					sRtn = J3Main.Properties.Resources.Tol01145;	// 장부입력
					break;
				case "mnuAcntBookImport":
					sRtn = J3Main.Properties.Resources.Tol00682;	// 간편장부입력
					break;
				case "mnuAcntDailyBalanceSheet":
					sRtn = J3Main.Properties.Resources.Tol01161;	// 일계표
					break;
				case "mnuAcntMonthlyBalanceSheet":
					sRtn = J3Main.Properties.Resources.Tol01162;	// 월계표
					break;
				case "mnuAcntAccountLedger":
					sRtn = J3Main.Properties.Resources.Tol01094;	// 계정별원장
					break;
				case "mnuAcntCustomerLedger":
					sRtn = J3Main.Properties.Resources.Tol01152;	// 거래처원장
					break;
				case "mnuAcntGeneralLedger":
					sRtn = J3Main.Properties.Resources.Tol01176;	// 총계정원장
					break;
				case "mnuAcntCashTeller":
					// mnuAcntCashTeller and the sale-section mnuCashTellerReport share a trailing
					// note but read Tol01151 and Tol03576, so editing one leaves the other
					// unchanged.
					sRtn = J3Main.Properties.Resources.Tol01151;	// 금전출납부
					break;
				case "mnuAcntTotalTrialBalance":
					sRtn = J3Main.Properties.Resources.Tol01182;	// 합계잔액시산표
					break;
				case "mnuAcntBalanceSheet":
					sRtn = J3Main.Properties.Resources.Tol01101;	// 재무상태표
					break;
				case "mnuAcntIncomeStatement":
					sRtn = J3Main.Properties.Resources.Tol01184;	// 손익계산서
					break;
				case "mnuBankAccountLink":
					sRtn = J3Main.Properties.Resources.Tol01477;	// 은행계좌-전표연결
					break;
				case "mnuCashBookSave":
					sRtn = J3Main.Properties.Resources.Tol01277;	// 금전출납전표 등록
					break;
				#endregion
				/********************************** 기타 *************************************/
				#region
				case "mnuSendMessage":
					sRtn = J3Main.Properties.Resources.Tol00045;	// 메시지 보내기
					break;
				case "mnuSchedules":
					sRtn = J3Main.Properties.Resources.Tol03601;	// 일정 표시
					break;
				case "mnuDataRepair":
					sRtn = J3Main.Properties.Resources.Tol01327;	// 각장부 수치오류 점검
					break;
				case "mnuClosingBooks":
					sRtn = J3Main.Properties.Resources.Tol00186;	// 장부 마감 확인
					break;
				case "mnuDataBoltUp":
					sRtn = J3Main.Properties.Resources.Tol03602;	// 전자자료 자동생성
					break;
				case "mnuProfitCalc":
					sRtn = J3Main.Properties.Resources.Tol03106;	// 추정마감버튼
					break;
				case "mnuDataClear":
					sRtn = J3Main.Properties.Resources.Tol01283;	// 자료삭제
					break;
				case "mnuDataClearPart":
					sRtn = J3Main.Properties.Resources.Tol03603;	// 일부자료삭제[전문가용]
					break;
				case "mnuEditedLog":
					sRtn = J3Main.Properties.Resources.Tol00750;	// 수정삭제로그이력조회
					break;
				case "mnuDataBackUp":
					sRtn = J3Main.Properties.Resources.Tol03604;	// 전자자료 수시백업
					break;
				case "mnuDataRestore":
					sRtn = J3Main.Properties.Resources.Tol03613;	// 백업데이터 복원
					break;
				case "mnuOffLine":
					sRtn = J3Main.Properties.Resources.Tol03616;	// 오프라인
					break;
				case "mnuOffLineStart":
					sRtn = J3Main.Properties.Resources.Tol03612;	// 오프라인 시작
					break;
				case "mnuNewVerUpdate":
					sRtn = J3Main.Properties.Resources.Tol03614;	// 전체설치파일 받기
					break;
				case "mnuRequest":
					sRtn = J3Main.Properties.Resources.Tol03611;	// 원격지원요청
					break;
				case "mnuUseAfter":
					sRtn = J3Main.Properties.Resources.Tol03615;	// 사용후기작성
					break;
				case "mnuHomepage":
					sRtn = J3Main.Properties.Resources.Tol03617;	// 홈페이지
					break;
				case "mnuAsFileUpload":
					sRtn = J3Main.Properties.Resources.Tol03619;	// 오류파일전송
					break;
				case "mnuWelrarioNoticeBoardManage":
					sRtn = J3Main.Properties.Resources.Tol03279;   // 소상공인 지원사업
					break;
				case "mnuShopMallManageUC":
					sRtn = J3Main.Properties.Resources.Tol01803;	// 쇼핑몰주문
					break;
				case "mnuOpenMarketLiteManage":
					sRtn = J3Main.Properties.Resources.Tol03649;	// 오픈마켓 주문수집
					break;
				case "mnuSLinkerProdcutManage":
					sRtn = J3Main.Properties.Resources.Tol02991;	// 셀러연동[상품]
					break;
				case "mnuSLinkerOrderManage":
					sRtn = J3Main.Properties.Resources.Tol03274;	// 셀러연동[주문]
					break;
				case "mnuRegRoot":
					sRtn = J3Main.Properties.Resources.Tol03208;	// 지점/사업자관리
					break;
				case "mnuRegBaseWindow":
					sRtn = J3Main.Properties.Resources.Tol03618;	// 신규 등록
					break;
				case "mnuRegNetWorkWindow":
					sRtn = J3Main.Properties.Resources.Tol03624;	// 지점 등록/수정
					break;
				case "mnuRegNetWorkManageWindow":
					sRtn = J3Main.Properties.Resources.Tol03623;	// 지점별 매출확인
					break;
				case "mnuRegPdaWindow":
					sRtn = J3Main.Properties.Resources.Tol03621;	// 모바일PDA 등록/수정
					break;
				case "mnuRegPosWindow":
					sRtn = J3Main.Properties.Resources.Tol03625;	// POS사용자 등록/수정
					break;
				case "mnuRegAcntWindow":
					sRtn = J3Main.Properties.Resources.Tol03622;	// 영수증출력 POS 연계
					break;
				#endregion
				/********************************** 동영상 *************************************/
				case "mnuVideoLecture":
					sRtn = J3Main.Properties.Resources.Str09333; // 동영상 강의실
					break;

				/********************************** 가격리포트 *************************************/
				case "mnuSpecialPriceReportBuyingManage":
					sRtn = J3Main.Properties.Resources.Tol14001; // 매입특수가격리포트
					break;
				case "mnuSpecialPriceReportSellingManage":
					sRtn = J3Main.Properties.Resources.Tol14002; // 매출특수가격리포트
					break;

				/********************************** DC 업데이트 *************************************/
				case "mnuChangeCateDCWindow":
					sRtn = J3Main.Properties.Resources.Tol14003; // DC 업데이트
					break;

				/********************************** DC 리포트 *************************************/
				case "mnuSpecialDcReportBuyingManage":
					sRtn = J3Main.Properties.Resources.Tol14004; // 매입특수DC리포트
					break;
				case "mnuSpecialDcReportSellingManage":
					sRtn = J3Main.Properties.Resources.Tol14005; // 매출특수DC리포트
					break;

				/********************************** 수금/지급 간편연동 *************************************/
				case "mnuRecvPayImport2":
					// "mnuRecvPayImport2" and "mnuRecvPayImport" are separate exact keys, not a
					// prefix match. Each needs its own case and gets its own resource property.
					sRtn = J3Main.Properties.Resources.Tol14006; // 수금간편연동-ALPHA
					break;
				case "mnuRecvPayImport":
					sRtn = J3Main.Properties.Resources.Tol14007; // 수금간편연동
					break;

				/********************************** 신용카드 리포트 *************************************/
				case "mnuPOSMoneyReportUC": // 신용카드내역
					sRtn = J3Main.Properties.Resources.Tol14008;
					break;

				/********************************** 생산 *************************************/
				case "mnuJeongBomListManage": // 정BoM
					sRtn = J3Main.Properties.Resources.Tol14009;
					break;
				case "mnuYeoBomListManage": // 여BoM
					sRtn = J3Main.Properties.Resources.Tol14010;
					break;
				case "mnuMakeLineInfoManage": // 생산라인
					sRtn = J3Main.Properties.Resources.Tol14011;
					break;
				case "mnuMakeProdDispense": // BoM불출
					sRtn = J3Main.Properties.Resources.Tol14012;
					break;
				case "mnuMakeSlipManage_NORMAL": // 생산전표
					sRtn = J3Main.Properties.Resources.Tol14013;
					break;
				case "mnuMakeYeoSlipManage_NORMAL": // 여전표
					sRtn = J3Main.Properties.Resources.Tol14014;
					break;

				/********************************** 정산리포트 *************************************/
				case "mnuCardBuyReportLink":
					// This case and mnuCardSaleReportLink below sit under identical banners but
					// read different properties, Tol14015 and Tol14016.
					sRtn = J3Main.Properties.Resources.Tol14015;
					break;

				/********************************** 정산리포트 *************************************/
				case "mnuCardSaleReportLink":
					sRtn = J3Main.Properties.Resources.Tol14016;
					break;

				/********************************** 위클리보드 *************************************/
				case "mnuWeeklyPlanUC":
					sRtn = J3Main.Properties.Resources.Tol14017;
					break;

				/********************************** 창고별안전재고 *************************************/
				case "mnuOfficeXStorehouseXProduct":
					sRtn = J3Main.Properties.Resources.Tol14018;
					break;

				/********************************** 기초상품 *************************************/
				case "mnuJhProductImportQuirkUC":
					// Unlike the resource-backed cases, this caption and the next one are fixed
					// Korean literals, so they read the same whatever resource culture is active.
					// The \n inside each splits the text into two lines.
					sRtn = "기초상품\n업로드[JH전용]";
					break;

				/********************************** 장부수량 *************************************/
				case "mnuJhProductQtyQuirkUC":
					sRtn = "장부수량\n업로드[JH전용]";
					break;
			}

			// This switch runs only after the main one has finished and overwrites sRtn for its
			// three keys alone. Every other caption stays as the main switch set it. Its _Door and
			// _Frame keys have no case in the main switch, so with the add-on off they return an
			// empty string. With the add-on on, for example, "mnuSaleOrderSave_Frame" yields "수주
			// 등록\n[문틀]".
			if (GVar.ConfigDB.AddonBelnenor)
			{
				switch (_sItem)
				{
					case "mnuSaleOrderSave":
						// Each add-on caption is a fixed literal: a name line, then a bracketed
						// variant on the line after the \n.
						sRtn = "수주 등록\n[일반]";
						break;
					case "mnuSaleOrderSave_Door":
						sRtn = "수주 등록\n[문짝]";
						break;
					case "mnuSaleOrderSave_Frame":
						sRtn = "수주 등록\n[문틀]";
						break;
				}
			}

			// The value returned is never null. An empty result means the key has no caption under
			// the current add-on setting.
			return sRtn;
		}

		/// <summary>
		/// Hides toolbar buttons the user may not use or that the caller did not list. It only ever
		/// sets Visibility to Collapsed and never back to Visible. A listed button therefore shows
		/// only if it was visible before the call, and a button hidden by one call stays hidden
		/// through later calls with a longer list. An empty array collapses every Button.
		/// </summary>
		private void ShowToolbarButton(string[] _showItemList)
		{
			// Each non-Button item yields null from the as cast below and is skipped. Separators
			// or other controls in mainToolBar keep their visibility.
			foreach (var item in this.mainToolBar.Items)
			{
				Button btn = item as Button;

				if (btn != null)
				{
					// The && chain short-circuits: CheckAuth runs only for buttons with a non-null
					// Tag, whose text is the authority key. IsAdmin is read only when CheckAuth
					// returns false. An admin skips this branch even when the check fails, but
					// still falls through to the list test, so the list can hide an admin's
					// buttons. A button with no Tag is never hidden for authority reasons, only by
					// the list.
					if (btn.Tag != null && !GVar.Auth.CheckAuth(btn.Tag.ToString(), AuthorityType.VIEW_OR_USE, false, true, false) && !GVar.Auth.IsAdmin)
					{
						// Collapsed, unlike Hidden, also frees the button's space, so the
						// remaining buttons close up in the toolbar layout.
						btn.Visibility = Visibility.Collapsed;
					}
					else if (!_showItemList.Contains(btn.Name.ToString()))
					{
						// Name is compared to the list by default string equality, so spelling and
						// letter case must match exactly. A null _showItemList makes Linq's
						// Contains throw ArgumentNullException, but only once some button reaches
						// this branch.
						btn.Visibility = Visibility.Collapsed;
					}
				}
			}
		}
	}
}
