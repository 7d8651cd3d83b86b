/*
 * Shows stock-related preferences as check boxes and writes edited ones back through the shared
 * Options object. LoadSettings fills the boxes from Options and stores the loaded states of the
 * two stock-alert boxes in their Tag properties. IsChanged and Save compare the boxes with those
 * Tags and with the Options properties, so LoadSettings must run before either of them. Save
 * writes each changed setting with SetValue and updates the matching Options property only when
 * that call returns true.
 */
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using MjLib;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_05_DB : UserControl, IPreferences
    {
        /// <summary>
        /// Options instance supplied by the caller; every setting this panel reads or writes goes
        /// through it.
        /// </summary>
        Options m_configDB;

        public PrefPanel_05_DB(Options _configDB)
        {
            InitializeComponent();
            m_configDB = _configDB;
        }

        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            // The two alert boxes are compared with the Tag snapshots taken in LoadSettings, not
            // with the combined OptStockAlert number.
            if ((bool)chkStockAlert1.Tag != chkStockAlert1.IsChecked || (bool)chkStockAlert2.Tag != chkStockAlert2.IsChecked)
                return true;

            if (chkStockShare.IsChecked != m_configDB.OptUseStockShare)
                return true;

            if (chkStockCurrentOutDontMove.IsChecked != m_configDB.OptStockCurrentOutDontMove)
                return true;

            return false;
        }

        public void Save()
        {
            if ((bool)chkStockAlert1.Tag != chkStockAlert1.IsChecked || (bool)chkStockAlert2.Tag != chkStockAlert2.IsChecked)
            {
                // Encodes the boxes as bits: the first box adds 1 and the second adds 2. Both
                // checked gives 3 and only the second gives 2, matching the cases LoadSettings
                // decodes.
                int nValue = 0;
                if (chkStockAlert1.IsChecked.Value)
                    nValue += 1;
                if (chkStockAlert2.IsChecked.Value)
                    nValue += 2;
                if (m_configDB.SetValue("적정재고부족알림", nValue.ToString()))
                    m_configDB.OptStockAlert = nValue;
            }

            if (chkStockShare.IsChecked != m_configDB.OptUseStockShare)
            {
                // If SetValue returns false, OptUseStockShare keeps its old value, so IsChanged
                // goes on reporting this box as changed.
                if (m_configDB.SetValue("사업장재고공유", chkStockShare.IsChecked == true ? "1" : "0"))
                    m_configDB.OptUseStockShare = chkStockShare.IsChecked.Value;
            }

            if (chkStockCurrentOutDontMove.IsChecked != m_configDB.OptStockCurrentOutDontMove)
            {
                if (m_configDB.SetValue("재고이동시재고없는경우이동불가", chkStockCurrentOutDontMove.IsChecked == true ? "1" : "0"))
                    m_configDB.OptStockCurrentOutDontMove = chkStockCurrentOutDontMove.IsChecked.Value;
            }

        }

        public void LoadSettings()
        {
            // A value outside 0 to 3 matches no case and leaves both alert boxes as they were.
            switch (m_configDB.OptStockAlert)
            {
                case 0: // 없음
                    {
                        chkStockAlert1.IsChecked = false;
                        chkStockAlert2.IsChecked = false;
                        break;
                    }
                case 1: // 품목
                    {
                        chkStockAlert1.IsChecked = true;
                        chkStockAlert2.IsChecked = false;
                        break;
                    }
                case 2: // 창고
                    {
                        chkStockAlert1.IsChecked = false;
                        chkStockAlert2.IsChecked = true;
                        break;
                    }
                case 3: // 품목/창고
                    {
                        chkStockAlert1.IsChecked = true;
                        chkStockAlert2.IsChecked = true;
                        break;
                    }
            }

            // Snapshot the loaded states so that IsChanged and Save can detect an edit to either
            // alert box.
            chkStockAlert1.Tag = chkStockAlert1.IsChecked;
            chkStockAlert2.Tag = chkStockAlert2.IsChecked;

            PrefPanelHelper.DisplayDefaultIndicator(chkStockAlert1, true);
            PrefPanelHelper.DisplayDefaultIndicator(chkStockAlert2, true);

            chkStockShare.IsChecked = m_configDB.OptUseStockShare;
            PrefPanelHelper.DisplayDefaultIndicator(chkStockShare, false);

            chkStockCurrentOutDontMove.IsChecked = m_configDB.OptStockCurrentOutDontMove;
            PrefPanelHelper.DisplayDefaultIndicator(chkStockCurrentOutDontMove, false);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str07026, "");
        }

        private void btnHelp2_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str14113, "");
        }
    }
}
