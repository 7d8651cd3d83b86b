#region

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Mvvm;
using DevExpress.Utils;
using J3Main.DbObject;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib;
using Newtonsoft.Json;

#endregion

namespace J3Main
{
    /// <summary>
    ///     RecvPaySaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RecvPaySaveWindow : Window
    {
        public string Nidx { get; set; }
        public bool IsOcrReceiveRegister { private get; set; }
        public int OcrReceiveDealType { private get; set; }
        public double OcrReceiveAmount { private get; set; }
        public string OcrReceiveCardCode { private get; set; }
        public string OcrReceiveCardName { private get; set; }
        public string OcrReceiveRemarks { private get; set; }
        public bool IsShowContinue { private get; set; }
        public SaveWindowDelegate CallerHandler { private get; set; }
        public SaveWindowDelegate DeleteHandler { private get; set; }


        private IConfigManager m_cfgForm;
        /// <summary>
        /// Codes longer than 4 characters are treated as over the limit wherever this constant is
        /// checked.
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;
        private RecvPayTable m_dbObject;
        private DataTable m_dtTable;
        private DataTable m_dtTable_Copy;                   //M160428_02(수금,수불이 한번에 입력될경우 수금의 정보가 조회되지 않는 현상)
        private DataTable m_dtTable_Complex;
        public int m_SaleBuyCode { get; set; } //매입, 매출 코드.......
        private IConfigManager m_cfgGrid;
        private SaveMode m_saveMode = SaveMode.ADDNEW;
        private ProjectFindWindow.Params m_parm_Project;
        private BillnoteFindWindow.Params m_parm_bill = new BillnoteFindWindow.Params("");
        private BizMode m_BizMode;
        private PaymentType m_PaymentType = PaymentType.CASH;
        private string MainTable = string.Empty; 
        private string m_Title_Name = string.Empty;     //부분 환불시 부분 환불의 타이틀 명으로 호출하기 위함.
        private int tempcode = -1;

        /// <summary>
        /// 돈을 받은쪽
        /// </summary>
        private double m_fOldTot;

        private double m_fOldPoint;
        private string m_sOldDealNo;
        private DateTime m_dOldDealdate;
        public int m_ProjectCode { get; set; }   //현장코드
        private string m_ccode;
        private double m_Total;
        private int m_iPointIndex;
        private bool m_bNotPopupOnFuture;
        public bool m_bSaleYn;
        private bool m_bPointUseYn;
        private bool m_bProjectUseYn;
        /// <summary>
        /// 그리드에 마스터로 선택된 행 번호를 기억하고 있다.
        /// </summary>
        private int m_iMasterIndex;

        /// <summary>
        /// 단계적 입력에서 받을금액 수정을 막을 것인지를 판단한다.
        /// </summary>
        private bool m_NoSetDealPriceYn;

        private string m_sComplexNum;

        /// <summary>
        /// 수금 및 결제의 단계적 선택한 값을 default로 하고 있는 값
        /// 이 값이 true일 경우에는 m_dtTable_Complex의 값을 기본값으로 돌리고 나머지 행의 값은 역산한다.
        /// </summary>
        private bool m_bComplexSelectYn;

        /// <summary>
        /// true일 경우 창을 닫을 수 있고 false일 경우에는 창을 강제로 닫을 수 없다.
        /// </summary>
        private bool m_bCloseCompulsoin;

        /// <summary>
        /// 단계적 입력에서 합계가 아닌 금액이 입력된 경우 집계해서 전송하지 못하도록 막는다.
        /// </summary>
        private bool m_bComplexAmountYn;

        /// <summary>
        /// 부가세 구분
        /// </summary>
        private enum ReceiveTaxType
        {
            NONE = 0,
            ISSUED = 1
        }
        private ReceiveTaxType m_ReceiveTaxType;

        /// <summary>
        /// 과거 일자의 데이터가 언제든지 추가 등록될수 있도록 활성화 시킨다.
        /// </summary>
        private bool m_bPastDayInputYn;

        /// <summary>
        /// 당일날짜를 기억하기 위해 사용된다.
        /// </summary>
        private DateTime m_DtToday;

        private bool m_bNoDateEvent;

        /// <summary>
        /// 원장을 볼 수 있는 권한
        /// </summary>
        private bool m_bViewLedgerYn;

        /// <summary>
        /// 단계적 수금 체크시 연속처리인지의 여부
        /// </summary>
        private bool m_bComplexChangeYn;
        public DateTime m_bDealdateParam;

        /// <summary>
        /// 받을금액(자기에게 현금등이 들어오면 값을 가지고 있는다. - 수ccode 돈을 받는 사람)
        /// </summary>
        private double m_fOldAmount;

        private double m_fOldFee;
        private int m_iOcode;           //현재 저장할 지점 코드
        private bool m_bNoPromissoryYn; //약속어음 입력을 차단할 것인가?

        /// <summary>
        /// true일 경우 어음을 저장시에 자동으로 어음도 저장을 시도한다.
        /// </summary>
        private bool m_bNoteAutoSave;

        private bool m_bDealTypeChangeYn;

        /// <summary>
        /// 취소시 메시지 경고 표시를 피할 때 사용됨
        /// </summary>
        private bool m_bNoCancelMsgYn;

        /// <summary>
        /// 과거날짜 입력시에 팝업창을 표시한다.
        /// </summary>
        private bool m_bShowPopupOnPast;
        private IConfigManager m_cfgSetting;
        private BaseClasses.modAmaranth10 m_ModAmaranth10;
        private bool m_bVisit_Take;

        /// <summary>
        /// 고유인지 구분
        /// </summary>
        private bool m_bUniqueYn;

        private double dBfUsePoint;
        private double dBFSavePoint;

        public RecvPaySaveWindow(SaveMode _saveMode, BizMode _bizMode, int _iOcode = -1)
        {
            InitializeComponent();
            // The target office defaults to the logged-in user's office. The _iOcode argument is
            // only honoured when one of the sharing add-ons below is enabled; otherwise it is
            // ignored.
            m_iOcode = GVar.LoginUser.OfficeCode;
            // Reset explicitly so that only the office comparison below can block note entry.
            m_bNoPromissoryYn = false;
            if (GVar.ConfigDB.AddonMarsaYn || GVar.ConfigDB.AddonCustShare) // Ucheck or 업체공유 중 하나라도 있을때
            {
                // 지점 미선택시 : 기본값 로긴사용자,
                // 지점선택시 : 해당지점
                if (_iOcode == -1)
                {
                    m_iOcode = GVar.LoginUser.OfficeCode;
                }
                else
                {
                    m_iOcode = _iOcode;
                }

                // ucheck,업체공유 사용시
                // 약속어음 입력불가처리 : 로그인된 지점코드와  m_iOcode가 다를경우 무조건 입력불가
                if (m_iOcode != GVar.LoginUser.OfficeCode)
                {
                    m_bNoPromissoryYn = true;
                }
            }

            m_BizMode = _bizMode;
            m_saveMode = _saveMode;
            m_PaymentType = PaymentType.CASH;
            // The previous total and point start at zero, so a new entry has nothing to reverse.
            m_fOldTot = 0;
            m_fOldPoint = 0;
            // -1 means no grid row has been chosen as master yet.
            m_iMasterIndex = -1;
            m_NoSetDealPriceYn = false;
            m_sComplexNum = "";
            m_bComplexSelectYn = false;
            m_bCloseCompulsoin = false;
            m_bComplexAmountYn = false;
            m_ReceiveTaxType = ReceiveTaxType.NONE;
            m_bPastDayInputYn = false;
            // Note auto-save starts enabled, so a note is also saved whenever the record is saved
            // unless this is turned off later.
            m_bNoteAutoSave = true;

            //부분 환불시 부분 환불의 타이틀 명으로 호출하기 위함. 
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BUY, true);
                    // The title key uses an underscore ("RecvPayManageUC_BUY"), unlike the
                    // settings key built below ("RecvPayManageUCBUY"), so the two must not be
                    // swapped.
                    m_Title_Name = "RecvPayManageUC_BUY";
                    // Payments go to the "payment" table and receipts to "receive"; every later
                    // read and write follows this choice.
                    MainTable = "payment";
                    labBefore.Content = Properties.Resources.Str08002;
                    labTotal.Content = Properties.Resources.Str08004;
                    labAmount.Content = Properties.Resources.Str08006;
                    labPresent.Content = Properties.Resources.Str08008;
                    grbDeal.Header = Properties.Resources.Str06180;
                    chkBaseDay.Content = Properties.Resources.Str06174;
                    chkPrevBaln.Content = Properties.Resources.Str06178;
                    chkIncludeSale.Content = Properties.Resources.Str09288;
                    labDealdate.Content = Properties.Resources.Str08010;
                    labFindSale.Content = Properties.Resources.Str05034;
                    labDc.Content = Properties.Resources.Str06181;
                    labBankbook.Content = Properties.Resources.Str06175;   //addon에 따라 이름 변경
                    chkKeepDate.Content = Properties.Resources.Str12006;
                    break;

                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.SALE, true);
                    m_Title_Name = "RecvPayManageUC_SALE";
                    MainTable = "receive";
                    labBefore.Content = Properties.Resources.Str00095;
                    labTotal.Content = Properties.Resources.Str03194;
                    labAmount.Content = Properties.Resources.Str00051;
                    labPresent.Content = Properties.Resources.Str03198;
                    grbDeal.Header = Properties.Resources.Str00897;
                    chkBaseDay.Content = Properties.Resources.Str03196;
                    chkPrevBaln.Content = Properties.Resources.Str03197;
                    chkIncludeSale.Content = Properties.Resources.Str09287;
                    labDealdate.Content = Properties.Resources.Str08011;
                    labFindSale.Content = Properties.Resources.Str01514;
                    labDc.Content = Properties.Resources.Str00073;
                    labBankbook.Content = Properties.Resources.Str03192;  //addon에 따라 이름 변경
                    chkKeepDate.Content = Properties.Resources.Str12005;
                    break;
            }

            // The table object is created after the BizMode switch but does not depend on it.
            m_dbObject = new RecvPayTable(GVar.Db);
            // The form config must be loaded first because the grid config is keyed by its ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // 매출매입
            m_cfgSetting = GMod.GetUserConfig("RecvPayManageUC" + m_BizMode.ToString(), 1);

            // These defaults run before any object initializer, so callers that prefill OCR values
            // must set them after construction (e.g. in an initializer), not before.
            Nidx = "-1";
            IsOcrReceiveRegister = false;
            OcrReceiveDealType = -1;
            OcrReceiveAmount = 0;
            OcrReceiveCardCode = string.Empty;
            OcrReceiveCardName = string.Empty;
            OcrReceiveRemarks = string.Empty;


            // 특정 고객 전용 기능
            if (GVar.Db.DbUser == "customer_a1" ||
                GVar.Db.DbUser == "customer_b2")
            {
                m_ModAmaranth10 = BaseClasses.modAmaranth10.Instance;
            }

            // This flag is only ever raised here. Without the add-on it keeps its default of
            // false.
            if (GVar.ConfigDB.AddonUniqueSilver)
            {
                m_bUniqueYn = true;
            }

        }
    }
}
