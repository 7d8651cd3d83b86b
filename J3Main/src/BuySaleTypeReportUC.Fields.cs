/*
 * Holds the state of a partial WPF control derived from MdiChildCommon: a DataTable, two config
 * managers, find-window parameter objects, table names and boolean flags. The parameterless
 * constructor does nothing but run InitializeComponent, which builds the XAML-defined layout.
 */
using System.Data;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.UserControls;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main {
    /// <summary>
    /// Interaction logic for BuySaleTypeReportUC.xaml
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon {
        DataTable m_dtTable;

        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;

        /// <summary>
        /// Both table names start as empty strings rather than null, so string operations on them
        /// are safe before they are assigned.
        /// </summary>
        private string             m_TableName_M = "";
        private string             m_TableName_D = "";
        /// <summary>
        /// Set by the constructor that takes the mode.
        /// </summary>
        private BizMode            m_bizMode;

        ProjectFindWindow.Params   m_parm_project;
        CustomersFindWindow.Params m_parm_cust;
        EmployeesFindWindow.Params m_parm_emp;

        private string m_ocode;

        bool m_bRefresh = false;

        bool m_bCustHidden = false;


        private bool m_bViewMe               = false;
        private bool m_bViewAdmin            = false;
        private bool m_bShareView            = false;
        private bool m_bSubTotalExportToXlsx = false;

        private bool m_isAddrView;

        private bool m_bSpecialUpdate      = false;
        private bool m_bcmbReturnRefresh   = false;
        private bool m_bcmbSlipTypeRefresh = false;

        bool m_bTalderio815Yn = false;
        bool m_bAllalor_2022 = false;
        bool m_isLoadCombo = false;
        /// <summary>
        /// Declared without an initializer, so it stays null until it is assigned.
        /// </summary>
        GridSummaryItem gsCompanyTotalCnt;
        private string m_scode = "";

        /// <summary>
        /// Every member defaults to an empty string, including the two counts, which are kept as
        /// text rather than numbers.
        /// </summary>
        public class CHECKINFO {
            public string CheckYn    = "";
            public string CheckDate  = "";
            public string CheckTime  = "";
            public string ProductCnt = "";
            public string RackCnt    = "";
        }





        /// <summary>
        /// This constructor leaves m_bizMode at its enum default, the zero value.
        /// </summary>
        public BuySaleTypeReportUC() {
            InitializeComponent();
        }
    }
}
