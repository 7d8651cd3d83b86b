/*
 * Holds the instance state of the order registration screen. It covers the names of five tables,
 * typed table wrappers for order master, detail, sub-detail, customer lock and sale request data,
 * loaded DataTables and current rows, and configuration managers for the form and grids. It also
 * holds mode, refresh and closed-data flags and a region of print settings. It imports the
 * spooler's SetDefaultPrinter function, and a convenience constructor forwards the business mode
 * to a four-argument constructor with -1, 0 and 0. Apart from initializers, no code here reads or
 * writes the fields; they are shared by the class's methods.
 */
using DevExpress.Utils;
using FluentFTP;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Net.Http;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace J3Main
{
    /// <summary>
    /// 주문서등록 화면
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        /// <summary>
        /// The five table names are readonly, so they can be assigned only here or in a constructor
        /// and then stay fixed for the life of the control.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private readonly string SUB_TABLE_NAME;
        private readonly string DELIV_TABLE_NAME;
        private readonly string DET_SALE_TABLE_NAME;

        /// <summary>
        /// The getter is public and the setter private, so outside code can read the current master
        /// index but only this class can change it.
        /// </summary>
        public int MasterIndex { get; private set; }

        /// <summary>
        /// These typed table wrappers for master and detail data sit beside the plain DataTable
        /// fields below, which hold the loaded rows.
        /// </summary>
        private J3Main.DbObject.SaleOrderMstTable m_dbMst;
        private J3Main.DbObject.SaleOrderDetTable m_dbDet;

        /// <summary>
        /// The master and detail tables start as null, so any method reaching them before a load
        /// has to allow for that.
        /// </summary>
        private DataTable m_dtTableMst = null;
        private DataTable m_dtTableDet = null;
        private DataTable m_dtTableRaw;           // 물건 받을 테이블.
        private DataTable m_dtTable_Err;          // 에러 체크 테이블.
        private DataRow m_dtRowMst;
        private DataRow m_dtRowCust;
        private DataTable m_prodFindedTable;




        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private IConfigManager m_cfgGridMail;

        private BizMode m_bizMode;
        private bool m_isNewMaster = false;
        private bool m_isRefreshMaster;
        private bool m_isRefreshEmptyChecker;
        private bool m_isClosedData;

        private string[] m_gridTabStops;

        private bool m_isReadOnlyAuth = false;
        private System.Windows.Controls.RadioButton[] m_rdoOrdStates;

        private PriceFluctuation ucPriceFluctuation;
        private CallaVel.SaleCustomerInfoPanel ucSaleCustomerInfoPanel;

        private DataTable m_dtTable_BomAutoOrder;
        private string m_LockUuid = string.Empty;
        /// <summary>
        /// Customer locking state is kept in three fields: a UUID string, the lock table wrapper
        /// and an option flag that starts false.
        /// </summary>
        private J3Main.DbObject.CustomerLockTable m_dbLock;
        private bool m_bOptLock = false;

        private J3Main.DbObject.SaleOrderSubDetTable m_dbSubDet;

        private bool m_bForceCellValueChanged = false;

        private bool m_bAllalorOptionYn = false;

        private Dictionary<string, object> m_args = null;

        /// <summary>
        /// This double counter starts at 0 and is declared next to m_MoveTable.
        /// </summary>
        double m_dMoveTotalCnt = 0;
        DataTable m_MoveTable;

        /// <summary>
        /// This is a P/Invoke into the Windows spooler's SetDefaultPrinter, which sets the current
        /// user's default printer to the given name and returns false when the call fails. Because
        /// it is public and static, it can be called without an instance.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Winspool.drv", EntryPoint = "SetDefaultPrinter")]
        public static extern bool SetDefaultPrinter(string name);

        private MjWpfForms.WaitDialog m_Wait = null;
        private DataRow m_dtRowOffice;

        /// <summary>
        /// m_iFocusProd and m_iLoadPlaceScode are the only integer fields given an explicit start
        /// value, -1, instead of the default 0.
        /// </summary>
        private int m_iFocusProd = -1;
        private string m_sAddrD = "";
        private string m_sCust_Code2 = "";
        private string m_sCust_Remarks = "";
        private string m_sProdUuid = "";
        private bool m_bTabCheck = false;
        private bool mIsUpdateQty;
        private bool mIsNewSerial;
        private bool m_isChangeSerial; // 제품을 바꾼 경우 바로 잡기 위한 용도.
        private bool mIsNotUpdateSerial;
        private bool isDlivDate;
        private J3Main.OptionWindowHelper m_helper;

        // 출고형태 확인..
        private bool m_IsPrintComplias;

        #region PrintVariable
        /// <summary>
        /// The print settings in this region mix bools for on/off choices, numbers for kinds, sizes
        /// and widths, and strings for paths, titles, formats and names.
        /// </summary>
        private bool m_isPrintSeal;
        private string m_PrintSealPath;
        private string m_PrintDateFormat;
        private string m_PrintTitle;
        private string m_PrintOfficeName;
        private string m_PrintOfficeCode;
        private bool m_isPrintEstiNum;
        private bool m_isPrintNorm;
        private string m_PrintName;
        private bool m_isPrintCode;
        private int m_iPrintCodeKind; 
        private bool m_isPrintProvider;
        private bool m_isPrintTotal;
        private bool m_isPrintDeliverydate;
        private bool m_isPrintConvertBox;
        private int m_PrintConvertBox;
        private int m_PrintFontSize;
        private bool m_isPrintVat;
        private int m_isPrintSetVat;
        private bool m_isPrintConsignee;
        private bool m_isPrintPriceAmt;
        private bool m_isPrintRefer;
        private string m_PrintRefer;
        private int m_PrintSealKInd;
        private double m_PrintSealSize;
        private bool m_isPrintRemarks;
        private string m_PrintRemarksType;
        private string m_sPrintMungu;
        private bool m_isPrintfbEmployee;

        private double m_DataGridPrintWith;
        #endregion  //PrintVariable영역

        private int m_iAllalorType;
        private int m_iCustType;
        private int m_iPurchasetype;
        private string m_sCheckAuthName;            //권한체크
        private int m_iBelnenorType;
        private int m_isAllalorPrintType;

        private bool m_bQuickProdYn;
        private bool m_isAllalorQnaYn;
        private bool m_bMoveLastRow = false;
        private bool m_bFirstGridFocus=false;
        private int m_iCombobigotype;
        private int m_iDelstatustype;
        private bool m_bIsProfitRateUseBuyPrice;    // 마진율 계산 시 실매입가 사용
        private bool m_bIsReportHeader;
        /// <summary>
        /// These five members and the two telephone strings below are public fields rather than
        /// properties, so any code holding the control can read or overwrite them directly.
        /// </summary>
        public long m_nCurPoint;
        public bool m_bFixedPoint;
        public string m_sExprieDate;
        public string m_sPtUserID;
        public string m_sPtUserName;

        public string m_bBizMoashotFromTel;
        public string m_bBizMoashotToTel;
        private int m_iLoadPlaceScode = -1;
        private DataTable m_dtCustomerLoadPlace;
        private J3Main.DbObject.SaleRequestTable m_dbSaleReq;
        private bool m_bTalderio815Yn = false;
        private bool m_bUseStoreHousePlace;


        #region [생성자]

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_bizMode"></param>
        /// 
        public SaleOrderSaveUC(BizMode _bizMode) : this(_bizMode, -1 , 0 , 0)
        {
        }
        #endregion

        /// <summary>
        /// 그리드 스플리터 버전
        /// </summary>
        private const string GRID1_GRIDSPLITTER_VERSION = "1";
    }
}
