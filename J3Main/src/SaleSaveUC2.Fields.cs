using ICSharpCode.SharpZipLib.Zip;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using NAudio.Wave;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

namespace J3Main
{
    /// <summary>
    /// SaleSaveUC2.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 

    [DesignTimeVisible(false)]
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        private const string GRID1_GRIDSPLITTER_VERSION = "1";
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private readonly string PAY_TABLE_NAME;

        /// <summary>
        /// This is an int rather than a bool, so it can hold more than two stages of refresh timing
        /// for the entry grid.
        /// </summary>
        public int NeedRefreshState { get; set; } //입력그리드에 대한 리프레쉬 시점을 조율하기위한 State 값
        public bool IsSelectedOcodeToMstOcodeChanged { get; set; } //전표 출고처코드와 마스터정보 출고처 코드가 변경되었는가?

        private J3Main.DbObject.SaleMstTable m_dbMst;
        private J3Main.DbObject.SaleDetTable m_dbDet;
        DataTable m_dtTableMst = null;
        DataTable m_dtTableDet = null;
        DataTable m_dtTableSum = null;
        DataRow m_dtRowCust = null;
        public int m_iOcode
        {
            get;
            set;
        }
        DataTable m_prodFindedTable = null;
        DataTable m_serialFindedTable = null;
        DataTable m_dtTableRenlevikCustomer = null;
        DataTable m_dtTableRenlevikProduct = null;
        DataTable m_dtCategory = null;

        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        private BizMode m_bizMode;

        private string m_ConfigKey1;
        /// <summary>
        /// When refreshing the product detail area finds no basket info was entered, the refresh
        /// returns early instead of continuing.
        /// </summary>
        private bool m_isRefreshEmptyChecker = false; // 품목 상세 등록란 리프레쉬시 입력한 바구니 정보가 없다고 판단되는 경우, 리턴
        private int m_InsertedSeq1 = 0;
        private int m_InsertedSeq2 = 0;
        private DevExpress.Xpf.Grid.GridColumn[] m_qtyColumns;
        private string[] m_gridTabStops;

        private bool m_isReadOnlyAuth = false;

        /// <summary>
        /// Only four values are defined. -1 and 0 are both ship-from kinds, one for a customer and
        /// one for a warehouse, while 1 and 2 select the sales and purchase sides. Any code that
        /// branches on this field needs to handle the negative value as well.
        /// </summary>
        private int m_fbboxType; // -1(출고처-거래처), 0(출고처-창고), 1(매출처), 2(매입처)

        #region [Vars] - 거래처 별도 장부 생성 시, UI 영향성 차단을 위한 특수변수 
        /// <summary>
        /// These fields keep the customer, group, slip index and dates from the last totals query.
        /// When a separate ledger is generated for a customer, they let the visible totals stay
        /// tied to the slip that was on screen.
        /// </summary>
        private int m_oldSumCCode;
        private int m_oldSumGCode;
        private int m_oldSumMidx;
        private DateTime m_oldSumDate;
        DateTime m_oldSumMonth;
        int m_oldSumYear;
        private Dictionary<string, object> m_args;
        private bool m_bFirstGridFocus;
        private bool m_bMoveLastRow;
        private bool m_isFirstQuery;

        // 마감버튼 동작
        private bool m_bForceCellValueChanged; // 입력생성,행삭제,재고창띄우기,분할 등 결과적으로 셀의 데이터가 변경된경우(그리드 내의 값 변경 체크) => 마감버튼 누를수있게함
        #endregion

        #region variables
        /// <summary>
        /// 직전의 전표 날짜
        /// </summary>
        DateTime m_sPrevDate;

        /// <summary>
        /// 마스터에서 마지막으로 Refresh(조회)한 거래 구분자.
        /// </summary>
        int m_iLastRefreshMidx;

        /// <summary>
        /// 직매입/직품 여부
        /// </summary>
        bool m_bCostSelfYn;
        #endregion

        #region m_iReturnMidx
        private int m_iReturnMidx;
        private int m_iReturnSeq;
        #endregion

        #region m_cur_bal
        private double m_cur_bal;
        #endregion

        #region 사업장 구분자

        private int m_iDivision;

        #endregion

        private bool bNewSpecialPriceYN; // 중도매인 특수 거래가 상세설정 요청으로 인한 신규열 생성

        #region 요청사항으로 인한 DockPanel 등장	2017-01-19

        PriceFluctuation ucPriceFluctuation = null;
        ReturnSlip ucReturnSlip = null;
        AnimalTraceInfo ucAnimalTraceInfo = null;
        RenlevikListInfo ucRenlevikListInfo = null;
        CallaVel.SaleCustomerInfoPanel ucSaleCustomerInfoPanel = null;
        SerialInfo ucSerialInfo = null;

        #endregion
        #region Params
        /// <summary>
        /// 파라미터 변수
        /// </summary>
        private Params m_initParm = null;
        #endregion

        #region Variable - 품목검색 후 포커스를 위한 변수
        private int m_iFocusProd; // 품목코드(포커스)
        private string m_sProdUuid; // 품목 uuid (포커스)
        private bool m_bTabCheck; // 탭키 이벤트
        #endregion

        #region Variable - 시리얼 구성 후 마감 못하도록 하기.
        /// <summary>
        /// 
        /// [변수 초기화 필수]
        /// 
        /// PreviewGotKeyboardFocus 전에 CurrentItemChanged 에서 true 여부를 판단해
        /// 그리드 포커스 이동시 초기화 하기 위함. 
        /// </summary>
        private bool m_isChangeSerial;
        #endregion

        #region variables for Grid Tab

        DevExpress.Xpf.Grid.GridColumn[] m_AddonColumns;

        #endregion

        /// <summary>
        /// A date-picker popup can be followed at once by a second phone-number popup from txtHpNo.
        /// Setting this flag lets the second popup be held back until the first one is done.
        /// </summary>
        private bool m_bPhoneNumberAlertPending = false; // 데이트픽커 이벤트(기준일 팝업) 후 txtHpNo 이벤트(전화번호 팝업)가 추가로 발생하는 문제를 해결하기 위해
        /// <summary>
        /// This flag is set while shipping info is copied in, between the master query and the
        /// extra ShippingInfo lookup. During that window, the checkbox change handler ignores the
        /// CheckedChanged events raised by the copy.
        /// </summary>
        private bool m_bCopyingShippingInfo = false; // 일괄배송정보 확인 및 사용 여부가 IsChecked_changed(TextChanged 생각시 불필요)가 DB마스터 조회 시점과 ShippingInfo 추가 조회 사이에 일어나 반응하지 않도록 방지

        private bool mIsNotUpdateSerial = false;
        private bool mIsEnterSerialButton = false;
        /// <summary>
        /// Tells apart the two ways a new row is added during serial entry. One is Enter pressed in
        /// the quantity box and the other is Enter handled in PreviewKeyDown. Each path has to add
        /// the row exactly once.
        /// </summary>
        private bool mIsUpdateQty = false; //시리얼 입력 중 새 행을 추가하는 것이 qtybox에서 Enter인지 PreviewKeyDown Enter인지 구분하기 위함.
        /// <summary>
        /// Enter from the registration window is handled through PreviewKeyDown. While this flag is
        /// true, the selected grid row must not change.
        /// </summary>
        private bool mIsNewSerial = false;		// 신규 시리얼 플래그(등록창에서 엔터키를 Previewkeydown에서 넣기에 Proces->PreviewKeyDown 실행하는데, true이면 그리드 선택행을 변경시키지 않음.)
        public int sel_pcode;
        public DataRow sel_dataRow;

        /// <summary>
        /// Records whether the passed parameter came from an Enter key press. When it is false, the
        /// parameter is not forwarded.
        /// </summary>
        private bool mIsEnter = false; // 넘어온 파라미터에 대한 유형이 엔터인지 아닌지 판단. False 라면 넘기지 않음		2018-09-19

        bool m_DoNewSlipNo = false;

        /// <summary>
        /// 현재 판매내역/미납리스트 옵셔널에 표시되는 합계를 단순 납품 거래에서만 사용하는 변수
        /// </summary>
        private bool m_bSaleIntactlySucc = false;

        #region 축산물 이력번호 임시컬럼
        DataTable m_dtTableAnimalTrace;
        DataTable m_dtTable_Err;
        #endregion

        #region PropertyMaster

        private BizMode _ucBizMode;

        #endregion

        #region 품목검색창 추가여부
        private bool m_bIsCheckMultiSelectProduct = false;
        #endregion

        #region 축산물 이력번호 추가여부

        private bool m_bShowEditorNo = false;
        private bool m_bExpOutOpening = false;
        #endregion

        #region 유통기간 잘못기입 확인을 위해 추가
        string[] m_ExprationGridNoCheck;
        #endregion

        #region	로트코드 잘못기입 확인을 위해 추가
        string[] m_LotCodeGridNoCheck;
        #endregion

        #region 특정 유통 모드 여부
        private bool m_bAldarixYn = false;
        private bool m_bLorroza2020 = false;
        #endregion

        #region 특정 유통 모드의 마스터
        public J3Main.BaseClasses.ModRenlevik m_modmdeq = null;
        #endregion

        #region 축산물 신규고시 적용여부
        private bool m_bNongga2020 = false;
        #endregion

        #region DetailSalePoperty - DetailSaleUC2 상속을 위한 property


        #region Variables - not Defined
        private bool IsMdiActiveYn = false;
        #endregion

        private bool bAllalor2023 = false;// 2023 부분무게 신고제 입고전표 적용여부

        /// <summary>
        /// 로트조건 오입력 확인을 위해 추가
        /// </summary>
        string[] m_LotGridNoCheck;
        /// <summary>
        /// 빠른 상품 페이지 적용여부
        /// </summary>
        private bool m_bQuickProdYn;
        #endregion

        private SearchLineFindWindow _SearchLineFindWindow;

        /// <summary>
        /// 상품 유니크여부		2019-04-01
        /// </summary>
        private bool m_bUniqueYn;

        #region 상품창고대분류 설정값
        private J3Main.DbObject.OfficeXProductXStorehouse m_dbProdXStore;
        #endregion

        #region 거래처 잠금 현황	2019-08-21
        private string m_LockUuid;

        CustomerLockTable m_dbLock = null;
        private bool m_bOptLock; // 상호명 수정이력에 대한 거래처 잠금 있는지 여부
        #endregion

        #region  ----    컬럼의 우클릭 이벤트
        /// <summary>
        /// 컬럼의 우클릭 이벤트를 주기 위한 플래그
        /// </summary>
        private bool m_bIsRihtClick = false;
        #endregion

        #region 출고처코드 별 출고지 목록
        DataTable m_dtCustomerLoadPlace = null;
        #endregion

        #region 창고별 출고지 적용 여부
        /// <summary>
        /// 창고별 출고지 적용 여부
        /// </summary>
        bool m_bUseStoreHousePlace = false;
        #endregion

        #region 단위 사용 리스트
        J3Main.DbObject.OfficeXProductFeeTable m_dbFee = null;
        #endregion

        #region 재고 리스트 파일 미리 불러오기

        #region Variables_Product
        /// <summary>
        /// 검색된 품목 리스트에 대한 변수 - 상품번호/상품명 검색
        /// </summary>
        private DataTable m_prodFindedReturnTable = null;
        #endregion

        #endregion

        #region [외부연계 메뉴 변수]

        private System.Windows.Controls.MenuItem m_LinkWinMenu;

        #endregion

        /// <summary>
        /// Opens the screen on an initialization set that was already built. m_initParm is assigned
        /// after the chained constructor has run, so nothing in the base constructor can read it.
        /// </summary>
        public SaleSaveUC2(BizMode _bizMode, Params _pa) : this(_bizMode)
        {
            m_initParm = _pa;
        }

        /// <summary>
        /// Opens the screen on one slip. Only MasterIdx is set on a fresh Params, so every other
        /// parameter keeps its default value.
        /// </summary>
        public SaleSaveUC2(BizMode _bizMode, int _masterIndex) : this(_bizMode)
        {
            m_initParm = new Params();
            m_initParm.MasterIdx = _masterIndex;
        }

        /// <summary>
        /// Opens a slip and also names a detail line to make active. _activeDetailSeq is stored as
        /// ActiveDetailSeq next to MasterIdx and is not checked here against the lines that slip
        /// holds.
        /// </summary>
        public SaleSaveUC2(BizMode _bizMode, int _masterIndex, int _activeDetailSeq) : this(_bizMode)
        {
            m_initParm = new Params();
            m_initParm.MasterIdx = _masterIndex;
            m_initParm.ActiveDetailSeq = _activeDetailSeq;
        }
    }
}
