using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using DevExpress.Xpf.Grid;
using System.Data;
using System.ComponentModel;
using System.Windows.Threading;
using MjLib.DB;
using DevExpress.Xpf.Core;
using Newtonsoft.Json;
using J3Main.UserControls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;
using System.Media;
using System.Windows.Forms;
using System.Diagnostics.Contracts;
using J3Main.DbObject;
using DevExpress.Xpf.LayoutControl;
using J3Main.BaseClasses;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using MjWpfForms;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Scheduler;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid.TreeList;
using System.Speech.Synthesis;
using System.Windows.Resources;

namespace J3Main
{
    /// <summary>
    /// SaleSaveUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleSaveUC : MdiChildCommon
    {
        #region 전역변수/생성자

        /// <summary>
        /// 판매입력 그리드 스플리터 버젼
        /// </summary>
        private const string GRID1_GRIDSPLITTER_VERSION = "1";

        #region == 읽기전용 상수 ==
        // 판매
        private readonly string MST_TABLE_NAME;                     // 마스터 테이블명
        /// <summary>
        /// These names are readonly, so they can only be assigned in a constructor and stay fixed
        /// for the life of the screen.
        /// </summary>
        private readonly string DET_TABLE_NAME;                     // 디테일 테이블명
        private readonly string PAY_TABLE_NAME;                     // 결제정보 테이블명
        // 주문
        private readonly string ORD_MST_TABLE_NAME;
        private readonly string ORD_DET_TABLE_NAME;
        /// <summary>
        /// The cache keys are readonly as well, so one screen instance always uses the same pair of
        /// keys.
        /// </summary>
        private readonly string m_mstCacheKey;                      // 마스터 캐시키
        private readonly string m_detCacheKey;                      // 디테일 캐시키
        #endregion

        #region == 데이터셋/테이블/로우 ==
        private J3Main.DbObject.SaleMstTable m_dbMst;               // 마스터 DB 오브젝트
        private J3Main.DbObject.SaleDetTable m_dbDet;               // 디테일 DB 오브젝트
        private DataTable m_dtTableMst;                             // 마스터 데이터 테이블
        private DataTable m_dtTableDet;                             // 디테일 데이터 테이블
        private DataRow m_dtRowMst;                                 // 마스터 데이터 로우
        private DataRow m_dtRowCust;                                // 고객정보 데이터로우

        private DataTable m_prodFindedTable;                        // 찾은 상품 데이터 테이블

        private DataTable m_prodFindedReturnTable;                  // 반품창에서 찾은 상품 데이터 테이블

        private DataTable m_serialFindedTable;                      // 찾은 시리얼 데이터테이블
        
        private DataTable m_dtTableRenlevikCustomer;                    // 의료기기 거래처 정보
        private DataTable m_dtTableRenlevikProduct;                     // 의료기기 품목  정보
        private DataTable m_dtCategory;                             // 분류코드 정보
        private DataTable m_dtOrder;                                // 주문내역
        #endregion
        private const int SUM_IDX_RCV = 5;            // 입금액

        private IConfigManager m_cfgForm;                           // 폼 설정파일
        private IConfigManager m_cfgGrid;                           // 그리드 설정파일

        private BizMode m_bizMode;                                  // 판매창 진입시의 Biz 모드를 저장
        private string m_ConfigKey1;                                // 그리드 화면 관련 컨피그 파일 구분 값

        private bool m_isNewMaster;                                 // 마스터 신규모드
        private bool m_isRefreshMaster;                             // 마스터 갱신모드
        private bool m_isRefreshEmptyChecker;                       // 빈 상품 행 검색 재조회시 체크
        private int m_InsertedSeq1;                                 // 상품명셀에 포커스시, 디비에서 가져온 시퀀스 저장 변수
        private int m_InsertedSeq2;                                 // 규격셀에 포커스시, 디비에서 가져온 시퀀스 저장 변수

        private DevExpress.Xpf.Grid.GridColumn[] m_qtyColumns;       // 수량 컬럼 배열

        private bool m_isClosedData;                                // 판매마감여부
        private bool m_isClosedPastDay;                             // 판매 당일, 전날 마감여부
        private bool m_isClosedPastDay_MarsaYn;                     // 판매 당일, 전날 마감여부
        private string[] m_gridTabStops;                            // 그리드 TabStop 설정 칼럼
        private bool m_isReadOnlyAuth;                              // 읽기쓰기제한
        private TaxIssuedType m_taxIssuedType;                      // 간이 세금계산서 발행방법

        private Dictionary<string, object> m_args;                  // 판매화면 오픈시 전달된 데이터조각
        private bool m_bFirstGridFocus;                             // 판매화면 오픈후 최초 포커스
        private bool m_bMoveLastRow;                                // 로드후 마지막 행으로 이동할지 여부
        private int m_firstActiveSeq;                               // 로드후 포커스할 시퀀스 번호

        /// <summary>
        /// When this flag is set, the cell-value-changed handling is meant to run even though no
        /// cell value changed.
        /// </summary>
        private bool m_bForceCellValueChanged;                      // 강제로 CellValueChanged 이벤트 실행

        private bool m_bCostSelfYn;                                 // 자사원가 선택.

        private DataRow m_dtRowOffice;       // 회사정보

        private PriceFluctuation ucPriceFluctuation;                // 가격 변동 내역 UC

        private ReturnSlip ucReturnSlip;

        private RenlevikListInfo ucRenlevikListInfo;                        // 의료기기 UC

        /// <summary>
        /// This module is created with every screen instance and is public, so other code can reach
        /// it without going through this screen.
        /// </summary>
        public BaseClasses.ModRenlevik m_modmdeq = BaseClasses.ModRenlevik.Instance;  // 의료기기 거래명세서 모듈


        private CallaVel.SaleCustomerInfoPanel ucSaleCustomerInfoPanel;      // 거래처정보

        /// <summary>
        /// 메시지 전송 파라메타로 넘어온 선택한 row 가져오기
        /// </summary>
        public DataRow sel_dataRow;

        // 상품 입력 포커스 여부, 현재 포커스 입력칸 보존
        int m_iFocusProd = 0;
        /// <summary>
        /// This starts as an empty string, not null, so comparisons work before any column name has
        /// been saved.
        /// </summary>
        string m_sProdUuid = "";  // 포커스 해제될 때 칼럼네임 보존

        private bool m_bTabCheck = false; //엔터를 탭처럼 쓰기 위한 체크

        #region .Cp1403 상품창고별재고열람
        /// <summary>
        /// 시리얼 변경 여부
        /// </summary>
        private bool m_isChangeSerial = false;

        #region Addon
        private DevExpress.Xpf.Grid.GridColumn[] m_AddonColumns;       // Addon 컬럼 배열


        #endregion

        /// <summary>
        /// 전화번호 알림 메시지를 표출해야하는지 여부
        /// true일 경우 알림 메시지를 표출하고 false로 변경(1회만 표출)
        /// </summary>
        private bool m_bPhoneNumberAlertPending = true;

        /// <summary>
        /// Serial-related flags start as false, so a new screen does not skip serial updates, does
        /// not treat the quantity as changed, and does not fetch a new serial until something sets
        /// these flags.
        /// </summary>
        private bool mIsNotUpdateSerial = false;            // 시리얼 변경 안 함 여부
        private bool mIsUpdateQty = false;                         // 수량 변경 여부

        private bool mIsNewSerial = false;                  // 새 시리얼 가져오기 여부

        private bool mIsEnter = false;                      // ControlDown이 들어간 엔터눌림.

        //전표번호를 새로 생성할것인지 정하는 변수 false=> 하지 않음
        private bool m_DoNewSlipNo = false;

        //규격수정팝업을 열것인지 정하는 변수 true => 팝업을 연다
        private bool m_bShowEditorNo = false;

        //컨피그에 있는 독옵션값을 initialize에서 불러서 판단을 하고 코드가 길어지므로
        //이 함수가 호출될때 한번만 체크해서 이후 참조할수 있도록 한번 변수에 저장하직여 체크하지 않습니다
        private bool m_bExpOutOpening = false;

        // 유통기한 그리드 적용 시 유효성 체크
        private string[] m_ExprationGridNoCheck =
        { 
            "J3Main.UserControls.Cp1103_End",
            "J3Main.Package.Deal.POutCrate.Cp1103_End"
        };

        /// <summary>
        /// 자사LOT 시리얼 그리드 적용 시 유효성 체크
        /// </summary>
        private string[] m_LotCodeGridNoCheck =
        { 
            "J3Main.Package._1_DA.Cp3202_End"
        };

        /// <summary>
        /// 현재 MDI로 화면이 열린 상태인가?
        /// 메모리 성능 향상을 위해 애니메이션 정지, 비활성 타이머 해지 등에 사용됨.
        /// </summary>
        private bool IsMdiActiveYn;
        #endregion

        #region 고객 - 여신

        /// <summary>
        /// These balances are public mutable fields, so code outside this class can overwrite them
        /// with no check.
        /// </summary>
        public double m_balance;
        public double m_cur_bal;
        private bool bAllalor2023 = false;    //2023년 3월 바코드 입력 순서 변경

        #endregion


        /// <summary>
        /// V170 - V177 (N캠 신규공개, 신규단가(단가 분리) 적용 및 적용을 위한 UI, 콜백, 문구 보강)
        /// </summary>
        private bool m_bQuickProdYn = false;
        /// <summary>
        /// Set by SaveSpecialPrice when it has just saved a new special price, and reset to false
        /// before each save (SaleSaveUC.ProductRowChange).
        /// </summary>
        private bool bNewSpecialPriceYN = false;

        #endregion

        #region 라인찾기

        /// <summary>
        /// 라인찾기
        /// </summary>
        private SearchLineFindWindow _SearchLineFindWindow;

        #endregion

        private J3Main.DbObject.OfficeXProductXStorehouse m_dbProdXStore;
        /// <summary>
        /// These entries are full type names compared as strings, so renaming or moving one of the
        /// listed classes stops it from matching.
        /// </summary>
        private string[] m_LotGridNoCheck =
        { 
            "J3Main.Package.Base._1_SA.Cp1102_End",
        };
        private string m_LockUuid;
        private J3Main.DbObject.CustomerLockTable m_dbLock;
        private bool m_bOptLock;
        private DataTable m_dtCustomerLoadPlace;            /* 고객 출하지 목록     */
        private bool m_bUseStoreHousePlace;                 /* 제품 위치헤서드 사용 여부(통관용)   */
        #region == 처리코드별 다운로드 부가세 설정 ==

        /// <summary>
        /// 처리코드별 다운로드 부가세 설정
        /// DB테이블
        /// </summary>
        private J3Main.DbObject.OfficeXProductFeeTable m_dbFee;

        #endregion


        /// <summary>
        /// This menu item starts as null, so any code that uses it must expect it not to have been
        /// created yet.
        /// </summary>
        private System.Windows.Controls.MenuItem m_LinkWinMenu = null;                  // 컨텍스트메뉴화 할 라인연결창

        /// <summary>
        /// The setter is private, so other screens can read which master this screen is on but only
        /// this class can change it.
        /// </summary>
        public int MasterIndex { get; private set; }
        /// <summary>
        /// This property has a public setter and no validation, so any caller can set it to any
        /// value.
        /// </summary>
        public int NeedRefreshState { set; get; }
        /// <summary>
        /// This flag is publicly writable, so other code can raise or clear it at any time.
        /// </summary>
        public bool IsSelectedOcodeToMstOcodeChanged { set; get; }

        #region == 생성자 ==
        /// <summary>
        /// Omitted arguments reach the three-argument constructor as -1, so that constructor gets
        /// -1 for both the master index and the last argument when a caller supplies neither.
        /// </summary>
        public SaleSaveUC(BizMode _bizMode) : this(_bizMode, -1, -1) { }
        /// <summary>
        /// Only the last argument defaults to -1 here; the master index is passed through
        /// unchanged.
        /// </summary>
        public SaleSaveUC(BizMode _bizMode, int _masterIndex) : this(_bizMode, _masterIndex, -1) { }
        #endregion


    }
}
