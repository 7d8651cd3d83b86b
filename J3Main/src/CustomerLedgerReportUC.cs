/*
 * Customer ledger report screen for either purchases or sales, with the mode passed to the
 * constructor choosing which master, detail and payment tables (plus their "_trans" counterparts)
 * and which opening-balance field are used. The constructor also loads per-user form and grid
 * settings and sets the office code. The Loaded handler then runs InitControls, sets up optional
 * check boxes from saved settings, and records the starting column visibility and group-by choice.
 * Closing saves those settings and the grid layout, and PreviewKeyDown maps F5, F7, F8 and Ctrl+F
 * to grid and button actions.
 */
using System.Data;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using J3Main.UserControls;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfControls;
using System.Windows.Input;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Editors;
using DevExpress.XtraReports.UI;
using System.Windows;
using DevExpress.Data;
using MjLib.DB;
using System.Net.Mail;
using MjWpfForms.ZipCode;
using Microsoft.Win32;
using DevExpress.Xpf.Charts;
using System.Runtime.Caching;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Drawing.Design;
using System.IO.Compression;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CustomerLedgerReportUC : MdiChildCommon
    {
        DataTable m_dtTable;
        DataTable m_dtTable2;
        DataTable m_dt_RsSale;
        DataTable m_dt_RsRecv;

        /// <summary>
        /// Counterparts of the four tables above, kept separately for data read from the "_trans"
        /// tables named below.
        /// </summary>
        DataTable m_dtTable_Trans;
        DataTable m_dtTable2_Trans;
        DataTable m_dt_RsSale_Trans;
        DataTable m_dt_RsRecv_Trans;

        string m_TableName_M_Trans;
        string m_TableName_D_Trans;
        string m_TableName2_Trans;

        string m_sBankBookText = string.Empty;
        string m_sPrintTelNum = string.Empty;
        string m_sSelCCode = string.Empty;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        IConfigManager m_cfgGridMail;

        string m_TableName_M;
        string m_TableName_D;
        string m_TableName2;
        string m_sFieldName;
        string m_PrintTitle;

        BizMode m_BizMode;
        bool m_isMessageBoxHidden;
        int m_custCount;
        double[,] m_CustTotalValue;
        /// <summary>
        /// Fifteen running totals; the array is created once with the control.
        /// </summary>
        double[] m_TotalSummaryValue = new double[15];

        bool m_bIncludeZero = true;
        ProjectFindWindow.Params m_parm;
        CustomersFindWindow.Params m_parm_cust;
        bool m_bRefresh;
        WaitDialog m_WaitWin;
        int m_iBankBookType;
        bool m_bNotPrintTel;
        bool m_bTransDataViewYn;
        bool m_bShaerView;
        bool m_bEmailNewReportYn;

        DevExpress.Xpf.Grid.FormatCondition mFormatCond;
        bool[] isChecked = new bool[26];

        bool m_bIsVisibleRemarks;
        bool m_bNotPrintOffice;
        public int m_iOcode;
        int i_pCmbGroupby;

        bool m_bIsEmailExcel;
        /// <summary>
        /// Saved visibility of five grid columns, by slot: 0 packqty, 1 bowlpackqty, 2
        /// tax_type_name, 3 expriation_date, 4 loadplace.
        /// </summary>
        bool[] b_colVisible = new bool[5];
        int[] i_colSeq = new int[5];
        bool m_bIsPriceShowAvg;
        bool m_bIsPrintDepositInfoLineBreak;

        bool m_bTotalBalanceView;

        bool m_bUniqueYn;

        public long m_nCurPoint;
        public bool m_bFixedPoint;
        public string m_sExprieDate;
        public string m_sPtUserID;
        public string m_sPtUserName;
        public string m_bBizMoashotFromTel;
        public string m_bBizMoashotToTel;
        #region [Loaded ~ ]
        /// <summary>
        /// BizMode.BUY selects the buy_m/buy_d/payment tables and begin_arrear, while any other
        /// mode falls to the sale tables and begin_recvbl. _iOcode defaults to -1, meaning "use the
        /// logged-in user's office".
        /// </summary>
        public CustomerLedgerReportUC(BizMode _bizMode, int _iOcode=-1)
        {
            InitializeComponent();
            
            m_BizMode = _bizMode;
            Name = m_BizMode.ToString();

            if (m_BizMode == BizMode.BUY)
            {
                m_TableName_M = "buy_m";
                m_TableName_D = "buy_d";
                m_TableName2 = "payment";
                m_sFieldName = "begin_arrear";

                m_TableName_M_Trans = "buy_m_trans";
                m_TableName_D_Trans = "buy_d_trans";
                m_TableName2_Trans = "payment_trans";

                Title = Properties.Resources.Str04320;
            }
            else
            {
                m_TableName_M = "sale_m";
                m_TableName_D = "sale_d";
                m_TableName2 = "receive";

                m_TableName_M_Trans = "sale_m_trans";
                m_TableName_D_Trans = "sale_d_trans";
                m_TableName2_Trans = "receive_trans";

                m_sFieldName = "begin_recvbl";
                Title = Properties.Resources.Str00009;
            }
            if (GVar.ConfigDB.AddonZalrenex)
            {
                // With this add-on on, the config key gets the mode appended, e.g.
                // "CustomerLedgerReportUC_BUY", so purchase and sales ledgers keep separate
                // settings; otherwise both modes share one key.
                m_cfgForm = GMod.GetUserConfig(GetType().Name + string.Format("_{0}", m_BizMode), 1); //매입 , 매출처원장 별도 관리
            }
            else
            {
                m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            }

            // Both grid configs are keyed from the form config's ID, so they follow the per-mode
            // split above; the mail grid adds a fixed suffix.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_cfgGridMail = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_mail_cust_user_grid");

            m_iOcode = GVar.LoginUser.OfficeCode;
            if (_iOcode != -1)
            {
                m_iOcode = _iOcode;
            }
            m_bRefresh = false;

            // Only ever set to true here; without the add-on it keeps the default false.
            if (GVar.ConfigDB.AddonUniqueSilver)
            {
                m_bUniqueYn = true;
            }

        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If InitControls reports failure, the screen is closed.
            if (!InitControls())
            {
                Close();
            }

            if (GVar.License.bWelrarioAgencyYn)
            {
                // Only the exact stored string "False" leaves the box unchecked, and a missing key
                // defaults to "False"; any other stored value checks it.
                if (m_cfgForm.GetValue("chkTransExcept", "False") == "False")
                    chkTransExcept.IsChecked = false;
                else
                    chkTransExcept.IsChecked = true;

                // When the table is absent, the box is hidden and forced checked, and
                // m_bTransDataViewYn stays false.
                if (GVar.Db.IsExistTable("customer_begin_balance_trans")) // 기초잔액 위탁DB 값을 사용하기 때문에 체크
                {
                    chkTransExcept.Visibility = System.Windows.Visibility.Visible;
                    m_bTransDataViewYn = true;
                }
                else
                {
                    chkTransExcept.Visibility = System.Windows.Visibility.Collapsed;
                    chkTransExcept.IsChecked = true;
                }
            }

            if (GVar.ConfigDB.AddonExpriation)
            {
                chkExpriation_date.Visibility = System.Windows.Visibility.Visible;
                // The default here is "True", so the box starts checked unless "False" was saved.
                if (m_cfgForm.GetValue("매입_매출처원장_소비기한포함", "True") == "False")
                    chkExpriation_date.IsChecked = false;
                else
                    chkExpriation_date.IsChecked = true;
            }

            // Remarks visibility is captured once, after InitControls has set up the grid.
            m_bIsVisibleRemarks = dataGrid1.Columns["remarks"].Visible;

            // Slots are filled only for the group-by index that shows those columns: tax and
            // expiry need index 0; pack, bowl and origin need 0 or 1. Slots not filled keep their
            // earlier value, false on first load.
            if (cmbGroupBy.SelectedIndex == 0) b_colVisible[2] = dataGrid1.Columns["tax_type_name"].Visible; // 세금
            if (cmbGroupBy.SelectedIndex == 0 || cmbGroupBy.SelectedIndex == 1)
            {
                b_colVisible[0] = dataGrid1.Columns["packqty"].Visible; // 장
                b_colVisible[1] = dataGrid1.Columns["bowlpackqty"].Visible; // 볼
                b_colVisible[4] = dataGrid1.Columns["loadplace"].Visible; // 산지
            }
            if (cmbGroupBy.SelectedIndex == 0) b_colVisible[3] = dataGrid1.Columns["expriation_date"].Visible; // 소비기한

            // Keeps the group-by index in effect at load.
            i_pCmbGroupby = cmbGroupBy.SelectedIndex;
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Settings are saved first, then the grid's own layout.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        #endregion
        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.F5:
                    // F5, F7 and F8 act only with no modifier held, triggering query, print and
                    // Excel export in turn.
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        btnQuery.PerformClick();
                    }
                    break;

                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        btnPrint.PerformClick();
                    }
                    break;

                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        btnExcel.PerformClick();
                    }
                    break;
            }
            // The modifier test is exact equality, so Ctrl+F opens the grid search panel but
            // Ctrl+Shift+F does not.
            if (e.Key == Key.F && Keyboard.Modifiers == ModifierKeys.Control)
            {
                new DevExpress.Xpf.Grid.TableViewCommands(dataview).ShowSearchPanel.Execute(null);
            }
        }
    }
}
