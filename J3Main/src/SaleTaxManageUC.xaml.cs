/*
 * Fields and the constructor of an MDI child control that keeps the state for managing sale tax
 * records. The fields hold that state: the selected key and sale numbers, several DataTables for
 * the main, selected, print and from/to views, print and layout options, tax-type change details,
 * and e-tax and mail flags. The constructor loads a display option from the shared configuration
 * database and builds the controls. It then creates the sale tax database object and loads the
 * per-user form and grid settings. Finally it sets up the e-tax mail state and creates optional
 * helpers that depend on the database user and the addon configuration.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;
using System.Data;
using Newtonsoft.Json;
using System.Windows.Threading;
using J3Main.BaseClasses;
using NAudio.Wave;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using FluentFTP;
using System.Windows.Interop;
using System.Runtime.CompilerServices;
using System.Net.Http.Headers;
using System.Speech.Synthesis;
using OpenNETCF.Desktop.Communication;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using System.Web;
using System.Drawing.Printing;
using DevExpress.Xpf.Editors;
using System.Runtime.Caching;
using ICSharpCode.SharpZipLib.Zip;
using Encoding = System.Text.Encoding;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// The constructor sets this and the two sale numbers below to -1, before
        /// InitializeComponent runs.
        /// </summary>
        int m_key_code;
        int m_SaleMastNO;
        int m_SaleMastUpdateNo;
        string m_uuid = string.Empty;
        J3Main.DbObject.SaleTaxTable m_dbObject;

        DataTable m_dtTable;
        DataTable m_dtTable_Select;
        DataTable m_dtTable_Select_Back;
        DataTable m_dtTable_Print;
        DataTable m_dtTable_From;
        DataTable m_dtTable_To;

        string m_sSel_Stand = string.Empty;
        string m_sSel_Take = string.Empty;

        string m_sPname_TaxY = string.Empty;
        string m_sPname_TaxN = string.Empty;

        string m_Title_Name = string.Empty;

        /// <summary>
        /// Both arrays have a fixed length of three.
        /// </summary>
        string[] m_sEtaxMast = new string[3];
        string[] m_sEtaxDet = new string[3];
        string m_sPaDate = string.Empty;
        string m_ePaDate = string.Empty;

        string m_sKey_Mutil = string.Empty;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        IConfigManager m_cfgGridMail;

        int m_vattype;
        int m_vattype_before;

        string m_sPrnno;
        string m_sPrnno_Succ;
        bool m_bPrnSum;

        int m_iCard_yn;
        int m_iRecveid_yn;
        bool m_bWritedate_yn;
        DateTime m_dWritedate;
        bool m_bDealdate_yn;
        DateTime m_dDealdate;

        bool m_bchkSMS;
        bool m_bchkSeal;
        int m_iSealKInd;
        bool m_bchkFreeTaxForm;
        bool m_bchkSkipPreview;
        bool m_bchkPrnSerial;
        bool m_bchkPrnBookNo;

        bool m_bchkZeroTaxForm;

        bool m_bchkCPPrn;

        bool m_bchkDamDang;

        bool m_bchkDamDangConfirmation;

        bool m_bchk_Phone;
        
        bool m_bchkTaxZero;
        bool m_bchkPrintBigo;
        bool m_bchkUseSaleBigo;
        bool m_bchkEtaxType;

        int m_iPaperStyle;
        int m_iPaperStyle_Email;
        double m_dFontSize;
        double m_dUpMargin;
        double m_dLeftMargin;

        int m_iPrintDateType;
        int m_iDealDateType;
        bool m_bDetDateExcept;
        bool m_bBigoBankbookYn;
        string m_sBankAccount;
        int m_iUpDown;
        int t_iUpDown;

        bool m_bTaxKindChange = false;
        string m_sTaxCngReason;
        string m_sTaxCngAPPV;
        string m_sTaxCngDate;
        string m_sOriginTaxtype;

        string m_midx_change;

        string m_sTaxSn;
        string m_sBookNo;
        string m_sIsueNo;

        string m_sOcode_Hide;
        string m_sCcode_Hide;

        bool m_bchkPrintETaxRemarks;

        bool m_ShowSingleProdInfo;
        int m_iTaxclassification;

        bool m_HiddenZipCode;

        bool b_BottomMjView = false;

        int m_PrnCnt = 0;

        bool m_bETaxLogin;
        CustomersFindWindow.Params m_parm_cust;
        modAmaranth10 m_ModAmaranth10 = null;
        bool m_bProjectUseYn = false;
        bool m_bProjectView = false;
        string m_sOcode = "";
        bool m_ChangeOcodeSearchYn = true;
        string m_sWhere = "";
        string m_sLeftJoin = "";
        bool m_bSelectEtax = false;
        bool m_bSelectEtaxMast = false;
        bool m_bSelectEtaxDet = false;
        bool m_bSmsQuesion = false;
        bool m_bNameQuesion = false;
        bool m_bEmailQuesion = false;
        bool m_bSelectSumViewYn = true;
        bool m_bSetResultFirstYn = false;
        /// <summary>
        /// Stays null until an array of email print tables is assigned.
        /// </summary>
        DataTable[] m_dtTable_Print_email = null;
        int m_iKey_Cnt = 0;
        bool m_MutilUseYn = false;
        DataTable m_dtTable_Select_Mutil;
        bool isImmdYn;
        bool m_Ismail = false;

        string m_sLeftJoin_cash = "";
        string m_sWhere_cash = "";
        J3Main.DbObject.SaleMstTable m_saleMstDbObject = null;
        /// <summary>
        /// Null unless assigned; code that adds to it must create it first.
        /// </summary>
        ConcurrentBag<int> m_MidxBag = null;

        string sIssueTime;

        int iLogWritten = 0;
        /// <summary>
        /// A constant key string.
        /// </summary>
        private const string ISSUE_TARGET_KEYS = "issue_target_keys";
        private string s_SubComp = string.Empty;
        private bool m_bSingleCust_yn = false;

        public SaleTaxManageUC()
        {
            // bool.Parse accepts only "True" or "False", ignoring case, so any other stored value
            // throws a FormatException here. When the key is missing, the "False" default leaves
            // b_BottomMjView false.
            b_BottomMjView = bool.Parse(GVar.ConfigDB.GetValue("엠제이광고표시안함", "False"));
            m_key_code = -1;
            m_SaleMastNO = -1;
            m_SaleMastUpdateNo = -1;

            InitializeComponent();
            // The database object is created after InitializeComponent and reuses the shared
            // GVar.Db connection.
            m_dbObject = new J3Main.DbObject.SaleTaxTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Both grid configurations depend on the form configuration's ID, so m_cfgForm must be
            // loaded first. The mail grid appends a fixed suffix to that ID, which keeps its
            // settings apart from the main grid's.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_cfgGridMail = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_mail_cust_user_grid");
            // These assignments repeat the values given in the field declarations, so the flags
            // start in a known state.
            m_bProjectUseYn = false;
            m_bProjectView = false;
            m_ChangeOcodeSearchYn = true;
            m_sOcode = "";
            m_sWhere = "";
            m_sLeftJoin = "";
            m_bSelectEtax = false;
            m_bSelectEtaxMast = false;
            m_bSelectEtaxDet = false;
            m_sLeftJoin_cash = "";
            m_sWhere_cash = "";
            m_bSelectSumViewYn = true;
            m_bSetResultFirstYn = false;
            // Customer search parameters start with an empty string argument.
            m_parm_cust = new CustomersFindWindow.Params("");
            // Runs after the configuration objects and flags above are set.
            InitEtaxMail();

            // Only these two database users get the modAmaranth10 singleton. For all other users
            // m_ModAmaranth10 stays null, so any use of it needs a null check.
            if ((GVar.Db.DbUser == "custdb0001") || (GVar.Db.DbUser == "custdb0002"))
            {
                m_ModAmaranth10 = modAmaranth10.Instance;
            }

            // m_saleMstDbObject is created in SALE mode only when the Melsavia addon is enabled.
            // Otherwise it keeps its null initial value.
            if (GVar.ConfigDB.AddonMelsavia)
            {
                m_saleMstDbObject = new J3Main.DbObject.SaleMstTable(GVar.Db, BizMode.SALE);
            }
        }
    }
}
