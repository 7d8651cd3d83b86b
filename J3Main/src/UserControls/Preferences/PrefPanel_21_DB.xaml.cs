/*
 * Shows four checkboxes for options kept in the shared database options object, loading each one
 * from it and writing each one back through it. LoadSettings copies every option into its checkbox
 * and keeps that value in the checkbox Tag as a baseline. IsChanged compares each checkbox with
 * its Tag, and Save stores all four as "1" or "0". LoadSettings must run before IsChanged, because
 * an unset Tag cannot be cast to bool.
 */
using MjLib;
using System.Windows;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// PrefPanel_21_DB.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_21_DB : System.Windows.Controls.UserControl, J3Main.BaseClasses.IPreferences
    {
        /// <summary>
        /// Options object supplied by the caller; its Opt properties are read in LoadSettings and
        /// written in Save.
        /// </summary>
        CallaVel.DbObject.Options m_configDB;

        public PrefPanel_21_DB(CallaVel.DbObject.Options _configDB)
        {
            InitializeComponent();

            m_configDB = _configDB;
        }

        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Returns true at the first checkbox whose state differs from its Tag baseline, so a box
        /// toggled back to its loaded value counts as unchanged.
        /// </summary>
        public bool IsChanged()
        {
            if ((bool)this.chkUdiStockYn.Tag != this.chkUdiStockYn.IsChecked)
            {
                return true;
            }

            if ((bool)this.chkUdiEasy.Tag != this.chkUdiEasy.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkUdiNoStock.Tag != this.chkUdiNoStock.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkUdiCopy.Tag != this.chkUdiCopy.IsChecked)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes all four values whether or not they changed, for example "1" for a checked box.
        /// An Opt property is updated only when SetValue returns true, so a failed write leaves
        /// that in-memory option at its old value.
        /// </summary>
        public void Save()
        {
            // 상품정보설정
            if (m_configDB.SetValue("UDI재고부족알림", (this.chkUdiStockYn.IsChecked.Value ? "1" : "0")))
            {
                m_configDB.OptUdiStockAlert = this.chkUdiStockYn.IsChecked.Value;
            }
            if (m_configDB.SetValue("UDI간편처리", (this.chkUdiEasy.IsChecked.Value ? "1" : "0")))
            {
                m_configDB.OptUdiEasy = this.chkUdiEasy.IsChecked.Value;
            }
            if (m_configDB.SetValue("UDI재고관리안함", (this.chkUdiNoStock.IsChecked.Value ? "1" : "0")))
            {
                m_configDB.OptUdiNoStock = this.chkUdiNoStock.IsChecked.Value;
            }
            if (m_configDB.SetValue("UDI전표복사", (this.chkUdiCopy.IsChecked.Value ? "1" : "0")))
            {
                m_configDB.OptUdiCopy = this.chkUdiCopy.IsChecked.Value;
            }
        }

        public void LoadSettings()
        {
            this.chkUdiStockYn.IsChecked = m_configDB.OptUdiStockAlert;
            // The Tag keeps the loaded value as the baseline that IsChanged compares against.
            this.chkUdiStockYn.Tag = this.chkUdiStockYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkUdiStockYn, false);

            this.chkUdiEasy.IsChecked = m_configDB.OptUdiEasy;
            this.chkUdiEasy.Tag = this.chkUdiEasy.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkUdiEasy, false);

            this.chkUdiNoStock.IsChecked = m_configDB.OptUdiNoStock;
            this.chkUdiNoStock.Tag = this.chkUdiNoStock.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkUdiNoStock, false);

            this.chkUdiCopy.IsChecked = m_configDB.OptUdiCopy;
            this.chkUdiCopy.Tag = this.chkUdiCopy.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkUdiCopy, false);
        }

        /// <summary>
        /// Shows a fixed explanation of the option in a message box.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("UDI가 매칭된 상품을 매출전표에서 등록하면 UDI재고를 선입선출방식으로 자동등록하는 설정입니다. 꼭 필요한 기능인지 확인후 체크하세요.");
        }
    }
}
