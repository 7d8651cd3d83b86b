/*
 * Identifies this PC to a registration web page shown inside the window. On load, a shared setup
 * routine runs first and can close the window. The code then builds form data from the PC's MAC
 * address, drive serial, name and OS, and posts it through the embedded browser. The same config
 * object is passed to the shared closing routine.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.UserControls;
using Microsoft.Win32;
using System.Data;
using System.Data.Common;
using OpenNETCF.Desktop.Communication;
using DevExpress.XtraPrinting;
using System.Web;

namespace J3Main
{
    public partial class ReceiveTaxManageUC : MdiChildCommon
    {
    }

    public partial class RegistrationWindow : Window
    {
        public int m_iAppid = 0;
        MjLib.IConfigManager m_cfgForm;

        public RegistrationWindow()
        {
            InitializeComponent();
            // The config is keyed by this window's type name, so the load and closing helpers
            // share the same settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_iAppid = 53;            // 프로그램ID 식별코드
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string sPostData = string.Empty;
            string sUrl = string.Empty;
            string sPcSn = string.Empty;

            Title = Title + " [Ver." + GVar.AppVer + "]";
            System.Text.Encoding encoding = System.Text.Encoding.UTF8;

            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            sPcSn = GVar.MyPC.MacAddress + MyPC.GetDriveSerialNumber("");
            // PadLeft(3, '0') turns the app id 53 into "053", and screen width and height are
            // always sent as "0".
            sPostData = String.Format("parm_user_mac={0}&parm_app_code={1}&parm_pc_name={2}&parm_os_type={3}&parm_screen_w={4}&parm_screen_h={5}",
                sPcSn, m_iAppid.ToString().PadLeft(3, '0'), GVar.MyPC.MyComputerName, MyPC.GetOSName(GVar.MyPC.OS), "0", "0");
            sUrl = "http://" + GVar.WEB_WWW_RALNETIA_URL + "/html/ProgramRegist/jasan_rgst.php";

            byte[] postDataBytes = encoding.GetBytes(sPostData);
            // Passing a body with a form-urlencoded header makes Navigate send a POST rather than
            // a GET.
            Web1.Navigate(new Uri(sUrl), string.Empty, postDataBytes, "Content-Type: application/x-www-form-urlencoded");
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
    }
}
