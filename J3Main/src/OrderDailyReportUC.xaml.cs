/*
 * Code-behind for an MDI child form that reports orders by day, working in either sale or buy
 * mode. The constructor picks the order tables and the title from the BizMode, then loads the user
 * config stores. It also turns on optional features from database config flags and from the
 * current database user. On load, the form closes itself if InitControls fails. On closing, it
 * closes the find setup window, writes the checkbox selections to the form config and saves the
 * layout of whichever grid is in use.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.ComponentModel;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using MjWpfForms.ZipCode;
using System.Data.SqlClient;


namespace J3Main
{
    /// <summary>
    /// Interaction logic for OrderDailyReportUC.xaml
    /// </summary>
    public partial class OrderDailyReportUC : MdiChildCommon
    {
        #region 初期化 ----------------------------------------------------------
        private DataTable m_dtTable;
        private DataTable m_dtTable_Excel;
        private BizMode m_BizMode;
        private string m_TableName_Sub = string.Empty;

        private string m_TableName_M;
        private string m_TableName_D;

        private string DELIV_TABLE_NAME;
        
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgForm2;
        private IConfigManager m_cfgGrid;
        
        private bool m_bCpDelFirstClick = true;
        private bool m_bCpComboFirstClick = true;

        private string m_sOrderRequest = string.Empty;

        private string sSQL_Excel = string.Empty;
        private string sAllalor_Sql = string.Empty;

        private ProjectFindWindow.Params m_parm;
        private CustomersFindWindow.Params m_CustParams;

        private System.Windows.Controls.CheckBox[] m_chkOutTypes;
        private System.Windows.Controls.CheckBox[] m_chkCpDelStatusTypes;
        
        private System.Windows.Controls.CheckBox[] m_chkCpComboBigoType;

        private DataTable m_prodFindedTable;
        private string m_sStockDaily_From = string.Empty;
        private string m_sStockDaily_To = string.Empty;
        private FindSetupWindow m_FindSetupWindow;

        private bool m_bTalderio815Yn;

        IConfigManager saleOrdForm;

        // Setting for Moto Order
        private bool m_bAllalor_OrderYn = false;

        private bool m_bLastDealdate = false;

        private System.Windows.Controls.CheckBox[] m_chkBomOrder;

        /// <summary>
        /// Set to true in the constructor only when the database user matches one of two fixed user
        /// names.
        /// </summary>
        private bool m_bUseStoreHousePlace = false;

        public OrderDailyReportUC(BizMode _bizmode)
        {
            InitializeComponent();

            m_BizMode = _bizmode;
            this.Name = m_BizMode.ToString();

            // Every mode other than BUY takes the sale tables and the sale title.
            if (m_BizMode != BizMode.BUY)
            {
                m_TableName_M   = "sale_ord_m";
                m_TableName_D   = "sale_ord_d";
                m_TableName_Sub = "sale_ord_sd";
                // DELIV_TABLE_NAME stays null in either mode when the order product delivery
                // add-on is off.
                if (GVar.ConfigDB.AddonOrdProdDelivery)
                {
                    DELIV_TABLE_NAME = "sale_ord_p";
                }

                Title = Properties.Resources.Str05535;
            }
            else
            {
                m_TableName_M   = "buy_ord_m";
                m_TableName_D   = "buy_ord_d";
                m_TableName_Sub = "buy_ord_sd";
                if (GVar.ConfigDB.AddonOrdProdDelivery)
                {
                    DELIV_TABLE_NAME = "buy_ord_p";
                }

                Title = Properties.Resources.Str05534;
            }
            // Keyed by class name plus mode, for example a suffix of "_SALE" or "_BUY", so each
            // mode keeps its own settings.
            m_cfgForm   = GMod.GetUserConfig(this.GetType().Name + "_" + m_BizMode.ToString());
            m_cfgForm2  = GMod.GetUserConfig("SaleOrderSaveUC_" + m_BizMode.ToString());
            // The grid config hangs off the form config's ID, so it follows the same per-mode
            // split.
            m_cfgGrid   = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Created once per form and kept hidden until needed; Closing calls its Close so it
            // does not outlive this form.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            string ordState = "SaleOrderSaveUC_" + m_BizMode.ToString();
            saleOrdForm = GMod.GetUserConfig(ordState);

            // Setting for Moto Order
            if(GVar.ConfigDB.AddonAllalor)
            {
                // In BUY mode this flag makes Closing save dataGrid1_Allalor instead of dataGrid1;
                // in other modes the add-on only shows the return panel.
                if(m_BizMode == BizMode.BUY)
                {
                    m_bAllalor_OrderYn = true;
                }
                else
                {
                    dck_Return_Allalor.Visibility = Visibility.Visible;
                }
            }
            
            if(GVar.Db.DbUser == "demo_user_a" || GVar.Db.DbUser == "demo_user_b")
            {
                m_bUseStoreHousePlace = true;
            }
        }
        #endregion

        private void MdiChildCommon_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // A false result from InitControls closes the form at once.
            if (!InitControls())
            {
                this.Close();
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            this.m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);


            // The states are written only if at least one box is checked, so an all-unchecked
            // selection leaves the previously stored values as they were.
            if (IsExistChecked())
            {
                for (int i = 0; i < m_chkOutTypes.Length; i++)
                {
                    // Keys are numbered by array position, e.g. "chkOutType0". IsChecked is a
                    // nullable bool, so it stores "True", "False", or an empty string when the box
                    // is indeterminate.
                    m_cfgForm.SetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString());
                }
            }

            // BOM checkbox states are saved only in SALE mode for one specific database user, and
            // again only when at least one box is checked.
            if (m_BizMode == BizMode.SALE && GVar.Db.DbUser == "demo_user_c" && IsExistBomChecked())
            {
                for (int i = 0; i < m_chkBomOrder.Length; i++)
                {
                    m_cfgForm.SetValue("chkBomOrder" + i.ToString(), m_chkBomOrder[i].IsChecked.ToString());
                }
            }


            // The Cp delete status and combo note groups are each saved on their own, under the
            // same rule of at least one checked box.
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                if (IsExistCpDelStatusChecked())
                {
                    for (int i = 0; i < m_chkCpDelStatusTypes.Length; i++)
                        m_cfgForm.SetValue("chkCpDelStatus" + i.ToString(), m_chkCpDelStatusTypes[i].IsChecked.ToString());
                }
                if (IsExistCpComboBigoChecked())
                {
                    for (int i = 0; i < m_chkCpComboBigoType.Length; i++)
                        m_cfgForm.SetValue("chkCpComboBigo" + i.ToString(), m_chkCpComboBigoType[i].IsChecked.ToString());
                }
            }
            // Setting for Moto Order
            if (m_bAllalor_OrderYn)
            {
                // Only the grid chosen by m_bAllalor_OrderYn gets its layout saved.
                dataGrid1_Allalor.MjSaveLayout();
            }
            else
            {
                dataGrid1.MjSaveLayout();
            }
        }

        /// <summary>
        /// Counts only boxes whose IsChecked is exactly true; unchecked and indeterminate boxes
        /// count as zero.
        /// </summary>
        private int GetCheckedCount()
        {
            int nCount = 0;
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                {
                    nCount++;
                }
            }
            return nCount;
        }

        /// <summary>
        /// Returns at the first checked box, and returns false for an empty array.
        /// </summary>
        private bool IsExistChecked()
        {
            for (int i = 0; i < m_chkOutTypes.Length; i++)
            {
                if (m_chkOutTypes[i].IsChecked == true)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
