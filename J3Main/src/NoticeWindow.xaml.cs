/*
 * Shows a notice page for the notice id in m_uid inside a web viewer, with a "skip" checkbox whose
 * state is stored in the per-window user config under a key built from that id. The constructor
 * loads the config, and Window_Loaded builds the key, reads the checkbox, and navigates.
 * Window_Closing writes the checkbox back under the same key, so it depends on Window_Loaded
 * having set sShowState first.
 */
using DevExpress.Xpf.Printing;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// NoticeWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NoticeWindow : Window
    {
        IConfigManager m_cfgForm;
        public string m_uid { get; set; }
        public string force_show { get; set; }
        private readonly string uri = "http://www.vendor.example/html/app/customernotice_cs.php?nuid=";
        string sShowState = "";
        OptionWindowHelper m_helper;

        public NoticeWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_helper = new OptionWindowHelper(m_cfgForm);
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this))
            {
                Close();
                return;
            }
            Title = string.Format("{0} {1}", GMod.GetApplicationProductName(), Title);
            ControlsUtil.CenterWindowOnPrimaryScreen(this);

            // One setting per notice id, so skipping one notice does not hide later ones.
            sShowState = string.Format("SKIP_{0}",m_uid);
            // When forced, the checkbox is only hidden; its stored value is still loaded here and
            // saved again on closing.
            if (force_show.Equals("1"))
            {
                chkSkip.Visibility = System.Windows.Visibility.Hidden;
            }
            m_helper.LoadSettingCheckBox(chkSkip, sShowState, false);
            // The notice id is appended as the query value of the fixed page address.
            WebViewerNotice.Navigate(string.Format("{0}{1}", uri, m_uid));
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            m_helper.SaveSettingCheckBox(chkSkip, sShowState);
            GMod.WindowClosingCommon(this);
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
