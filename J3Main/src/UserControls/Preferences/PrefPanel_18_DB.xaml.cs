/*
 * Builds a preferences panel whose groups of settings and key grids are shown or collapsed
 * according to the add-on flags in GVar.ConfigDB, and reports through IsChanged whether any
 * visible control differs from the value stored in its Tag. The constructor stores the options
 * object, publishes itself through the static OptionControl, loads form and grid layout settings,
 * and creates the table objects used by the key grids. Each add-on flag decides which groups are
 * visible and which checks IsChanged runs, so the constructor and IsChanged must stay in step when
 * a group is added or removed. IsValid accepts every state.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;

using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using System.Data.SqlClient;
using System.Data.Common;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_18_DB : UserControl, IPreferences
    {
        /// <summary>
        /// Options object handed in by the caller; the constructor stores it and nothing else in
        /// this class reads it.
        /// </summary>
        private Options m_configDB = null;

        /// <summary>
        /// Refers to the most recently constructed panel, because every constructor call overwrites
        /// it.
        /// </summary>
        public static PrefPanel_18_DB OptionControl;
        private DataTable m_dtTable = null;
        private Godo5KeyTable m_dbObject = null;
        private IConfigManager m_cfgGrid = null;
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Column names for the main key grid, in order; each later tab-stop array lists the
        /// columns of one other grid in the same way.
        /// </summary>
        private string[] m_gridTabStops = { "colName", "col_partner_key", "col_api_key", "col_oname", "col_comp_name", "col_sync_type", "col_code", "col_ocode" };
        private bool m_CustNoFindYn = false;
        private bool m_OfficeNoFindYn = false;

         //cafe24
        private DataTable m_dtTableCafe24 = null;
        /// <summary>
        /// Declared as TableBase and created only when the matching add-on is on, so it stays null
        /// otherwise and any use must check for that.
        /// </summary>
        private TableBase m_dbObjectCafe24 = null;

        //cj
        private string[] m_gridTabStopsCj = { "colName", "col_custid", "col_custname", "col_invoicest", "col_invoiceend", "col_oname", "col_invoice_type", "col_comp_sn", "col_ocode" };
        private DataTable m_dtTableCj = null;
        private CjDeliveryKeyTable m_dbObjectCj = null;

        //kdexp
        private string[] m_gridTabStopsKdexp = { "colName", "col_custkey", "col_oname", "col_ocode" };
        private DataTable m_dtTableKdexp = null;
        private KdexpDeliveryKeyTable m_dbObjectKdexp = null;

        //obrora
        private string[] m_gridTabStopsObrora = { "colName", "col_jobcustcd", "col_api_key", "col_strinvoice", "col_endinvoice", "col_oname", "col_ocode" };
        private DataTable m_dtTableObrora = null;
        private ObroraDeliveryKeyTable m_dbObjectObrora = null;

         //modusign
        private string[] m_gridTabStopsModuSign = { "colName", "col_sign_login_email", "col_sign_api_key", "col_sign_oname", "col_sign_code", "col_ocode" };
        private DataTable m_dtTableModuSign = null;
        /// <summary>
        /// Created in every case, even when its group is collapsed.
        /// </summary>
        private TableBase m_dbObjectModuSign = null;

        //hanjin
        private string[] m_gridTabStopsHanjin = { "colName", "col_hanjin_client_id", "col_hanjin_api_key", "col_hanjin_secret_key", "col_hanjin_contract_no", "col_hanjin_start_no", "col_hanjin_end_no", "col_ocode" };
        private DataTable m_dtTableHanjin = null;
        private HanjinDeliveryKeyTable m_dbObjectHanjin = null;

        /// <summary>
        /// Filled from the shared ModKookminBank.Instance only when the AddonKookminBaroErp flag is
        /// on, and null otherwise.
        /// </summary>
        private ModKookminBank modKookminBank;

        //konkminbank
        private string[] m_gridTabStopsKbBaroErp = { "col_kb_office_key_login_id", "col_kb_office_key_login_pwd" };
        private DataTable m_dtTableKbBaroErp = null;
        private KbBaroErpOfficeKeyTable m_dbObjectKbBaroErp = null;

        // 채팅 계정
        private string[] m_gridTabStopsChatAccount = { "col_chat_platform", "col_chat_channel_name", "col_chat_hook_key", "col_chat_channel_id", "col_chat_access_key", "col_chat_access_secret", "col_chat_jwt_token", "col_chat_channel_secret", "col_chat_idle_min", "col_chat_max_min", "col_ocode" };
        private DataTable m_dtTableChatAccount = null;
        private ChatAccountTable m_dbObjectChatAccount = null;


        /// <summary>
        /// Runs InitializeComponent first, because every later step sets properties on the named
        /// controls it creates.
        /// </summary>
        public PrefPanel_18_DB(Options _configDB)
        {
            InitializeComponent();
            m_configDB = _configDB;

            OptionControl = this;

            m_dbObject = new Godo5KeyTable(GVar.Db);
            // The form settings must be loaded first, because the grid settings are looked up by
            // the form settings' ID on the next line.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            
            // Each add-on group follows the same pattern: Visible when its flag is true, Collapsed
            // otherwise, so a hidden group takes no space in the layout.
            if (GVar.ConfigDB.AddonShopLinker == true)
            {
                grbShopLinker.Visibility = Visibility.Visible;
            }
            else
            {
                grbShopLinker.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonGodo5 == true)
            {
                grbGodo5Main.Visibility = Visibility.Visible;
            }
            else
            {
                grbGodo5Main.Visibility = Visibility.Collapsed;
            }
            if (GVar.ConfigDB.AddonDeliveryilogen == true)
            {
                grbilogenDelivery.Visibility = Visibility.Visible;
            }
            else
            {
                grbilogenDelivery.Visibility = Visibility.Collapsed;
            }

            // This group depends on an office check rather than a configuration flag.
            if (GMod.IsRalnetiaOffice() == true)
            {
                grpAutoPnorm.Visibility = Visibility.Visible;
            }
            else
            {
                grpAutoPnorm.Visibility = Visibility.Collapsed;
            }

            

            //cafe24
            if (GVar.ConfigDB.AddonCafe24 == true)
            {
                // Only the table object for this grid and the one for the chat accounts are
                // created inside their flag checks; the other table objects are created whatever
                // their flags say.
                m_dbObjectCafe24 = new Cafe24KeyTable(GVar.Db);
                grbCafe24Main.Visibility = Visibility.Visible;
            }
            else
            {
                grbCafe24Main.Visibility = Visibility.Collapsed;
            }

            //cj
            m_dbObjectCj = new CjDeliveryKeyTable(GVar.Db);
            if (GVar.ConfigDB.AddonDeliveryCj == true)
            {
                grbCjDelivery.Visibility = Visibility.Visible;
            }
            else
            {
                grbCjDelivery.Visibility = Visibility.Collapsed;
            }
            // Unlike the other groups, these two controls are only made visible here and are never
            // collapsed, so when the flag is off they keep the visibility set in the markup.
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                chkAllalorOrdCopyYn.Visibility = Visibility.Visible;
                btnUpdateManualStart.Visibility = Visibility.Visible;

            }



            //kdexp
            m_dbObjectKdexp = new KdexpDeliveryKeyTable(GVar.Db);
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                grbKdexpDelivery.Visibility = Visibility.Visible;
            }
            else
            {
                grbKdexpDelivery.Visibility = Visibility.Collapsed;
            }

           //obrora
            m_dbObjectObrora = new ObroraDeliveryKeyTable(GVar.Db);
            if (GVar.ConfigDB.AddonDeliveryObrora == true)
            {
                grbObroraDelivery.Visibility = Visibility.Visible;
            }
            else
            {
                grbObroraDelivery.Visibility = Visibility.Collapsed;
            }

            //modusign
            m_dbObjectModuSign = new ModuSignKeyTable(GVar.Db);
            if (GVar.ConfigDB.AddonModuSign == true)
            {
                grbModuSignMain.Visibility = Visibility.Visible;
            }else
            {
                grbModuSignMain.Visibility = Visibility.Collapsed;
            }

            // Besides showing the group, this branch fills the install-path text box from the
            // per-PC settings, falling back to an empty string, and then loads its grid data.
            if(GVar.ConfigDB.AddonKookminBaroErp == true)
            {
                gbKookminBank.Visibility = Visibility.Visible;
                modKookminBank = ModKookminBank.Instance;
                this.txtKbExePath.Text = GVar.ConfigPC.GetValue("국민은행_바로ERP_설치경로", "");
                LoadDataKbBaroErp();
            }


            //hanjin
            m_dbObjectHanjin = new HanjinDeliveryKeyTable(GVar.Db);
            // Created after the block above has already called LoadDataKbBaroErp.
            m_dbObjectKbBaroErp = new KbBaroErpOfficeKeyTable(GVar.Db);
            if (GVar.ConfigDB.AddonDeliveryHanjin == true)
            {
                grbHanjinDelivery.Visibility = Visibility.Visible;
            }
            else
            {
                grbHanjinDelivery.Visibility = Visibility.Collapsed;
            }

            // 채팅창
            if (GVar.ConfigDB.AddonChatAccount == true)
            {
                // Stays null when the chat add-on is off, just like the table object for the grid
                // further up.
                m_dbObjectChatAccount = new ChatAccountTable(GVar.Db);
                grbChatAccountMain.Visibility = Visibility.Visible;
            }else
            {
                grbChatAccountMain.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// No field is checked, so saving is never blocked by this panel.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Returns true at the first difference it finds. Each check compares a control with the
        /// value kept in its Tag, so every Tag read here must be set beforehand; unboxing a null
        /// Tag to bool, or calling ToString on it, throws a NullReferenceException.
        /// </summary>
        public bool IsChanged()
        {
            // IsChecked is a nullable bool, so a check box left in the indeterminate (null) state
            // differs from both true and false and counts as a change.
            if (chkRepairYn.IsChecked != (bool)chkRepairYn.Tag)
                return true;
            if (chkPosSettingScroll.IsChecked != (bool)chkPosSettingScroll.Tag)
                return true;

            // The shop-link fields are compared when any of these three add-ons is on, not only
            // the shop-link one, so they must have a Tag whenever any of the three is licensed. A
            // missing office selection compares as empty text.
            if (GVar.ConfigDB.AddonShopLinker == true || GVar.ConfigDB.AddonGodo5 == true || GVar.ConfigDB.AddonBritetiaCST == true)
            {
                if (txtShopLinkerCode.Tag.ToString() != txtShopLinkerCode.Text.ToString())
                    return true;
                if (txtShopLinkerID.Tag.ToString() != txtShopLinkerID.Text.ToString())
                    return true;
                if (cmbShopLinkerOffice.Tag.ToString() != System.Convert.ToString(cmbShopLinkerOffice.SelectedValue))
                    return true;
                // Combo boxes are compared by index as text. For example, a Tag of "1" matches
                // when the second item is selected, and a box with nothing selected gives "-1".
                if (cmbShopLinkerProdCode.Tag.ToString() != cmbShopLinkerProdCode.SelectedIndex.ToString())
                    return true;
                if (chkShopLinkerSkuYn.IsChecked != (bool)chkShopLinkerSkuYn.Tag)
                    return true;
            }

            if (chkDataRepairOff.IsChecked != (bool)chkDataRepairOff.Tag)
                return true;
            if (chkCostBuyPrice.IsChecked != (bool)chkCostBuyPrice.Tag)
                return true;

            // This block returns nothing; it only saves the grid layout. Layout saves like this
            // sit between the checks, so a save runs only when no earlier check has already
            // returned true.
            if (GVar.ConfigDB.AddonGodo5 == true)
            {
                dataGrid_Godo5.MjSaveLayout();
            }

            if (GVar.ConfigDB.AddonDeliveryilogen == true)
            {
                if (txtilogenDeliveryId.Tag.ToString() != txtilogenDeliveryId.Text.ToString())
                    return true;
                // The password box is read through Password, not Text, so the stored Tag must hold
                // the plain password string for this comparison to match.
                if (txtilogenDeliveryPw.Tag.ToString() != txtilogenDeliveryPw.Password.ToString())
                    return true;
                if (cmbIlogenVia.Tag.ToString() != cmbIlogenVia.SelectedIndex.ToString())
                    return true;
                if (chkNotMaskReceiverName.IsChecked != (bool)chkNotMaskReceiverName.Tag)
                    return true;
                if (chkNotMaskReceiverPhone.IsChecked != (bool)chkNotMaskReceiverPhone.Tag)
                    return true;
                if (chkNotMaskSenderName.IsChecked != (bool)chkNotMaskSenderName.Tag)
                    return true;
                if (chkNotMaskSenderPhone.IsChecked != (bool)chkNotMaskSenderPhone.Tag)
                    return true;
            }

            //cafe24
            if (GVar.ConfigDB.AddonCafe24 == true)
            {
                dataGrid_Cafe24.MjSaveLayout();
            }

            if (chkProdMutilYn.IsChecked != (bool)chkProdMutilYn.Tag)
                return true;
            if (chkPordNewYn.IsChecked != (bool)chkPordNewYn.Tag)
                return true;
            if (chkStockSyncYn.IsChecked != (bool)chkStockSyncYn.Tag)
                return true;

            //cj
            if (GVar.ConfigDB.AddonDeliveryCj == true)
            {
                // The layout is saved before the server combo is checked, so it gets saved even
                // when this check then reports a change.
                dataGrid_CjDelivery.MjSaveLayout();
                if (cmbCjServer.Tag.ToString() != cmbCjServer.SelectedIndex.ToString())
                    return true;
            }

            if (GVar.ConfigDB.AddonAllalor == true)
            {
                if (chkAllalorOrdCopyYn.IsChecked != (bool)chkAllalorOrdCopyYn.Tag)
                    return true;
            }

            if (chkExcelDecNum.IsChecked != (bool)chkExcelDecNum.Tag)
                return true;

            //kdexp
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                // This block checks three combo boxes in a row, each by selected index against its
                // Tag, after saving the grid layout.
                dataGrid_KdexpDelivery.MjSaveLayout();
                if (cmbKdexpServer.Tag.ToString() != cmbKdexpServer.SelectedIndex.ToString())
                    return true;
                if (cmbKdexpVersion.Tag.ToString() != cmbKdexpVersion.SelectedIndex.ToString())
                    return true;
                if (cmbKdexpWH.Tag.ToString() != cmbKdexpWH.SelectedIndex.ToString())
                    return true;
            }

            //obrora
            if (GVar.ConfigDB.AddonDeliveryObrora == true)
            {
                dataGrid_ObroraDelivery.MjSaveLayout();
                if (cmbObroraServer.Tag.ToString() != cmbObroraServer.SelectedIndex.ToString())
                    return true;
            }

            //hanjin
            if (GVar.ConfigDB.AddonDeliveryHanjin == true)
            {
                dataGrid_HanjinDelivery.MjSaveLayout();
                if (cmbHanjinServer.Tag.ToString() != cmbHanjinServer.SelectedIndex.ToString())
                    return true;
            }

            // 채팅창
            if (GVar.ConfigDB.AddonChatAccount == true)
            {
                dataGrid_ChatAccount.MjSaveLayout();
            }

            // Reached only when every check for the enabled add-ons matched its Tag; by this point
            // every grid whose flag is on has also had its layout saved.
            return false;
        }

    }
}
