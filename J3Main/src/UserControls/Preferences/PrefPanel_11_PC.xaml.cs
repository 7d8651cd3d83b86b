/*
 * Six check boxes are tied to six keys of the PC config file by position: m_checks[i] goes with
 * m_keys[i] in IsChanged, Save and LoadSettings. IsChanged stops at the first box the helper
 * reports as changed. Save and Load pass no explicit stored values, leaving those to
 * PrefPanelHelper.
 */
using System.Windows.Controls;
using J3Main.BaseClasses;
using MjLib;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// 환경설정 - 전표 (PC): the slip keys of this PC's config, each "True"/"False" as the slip screens read them.
    /// </summary>
    public partial class PrefPanel_11_PC : UserControl, IPreferences
    {
        private readonly IConfigManager m_configFile;
        private readonly CheckBox[] m_checks;
        /// <summary>
        /// The order must match m_checks built in the constructor, and both arrays must have the
        /// same length; a new key needs its box at the same index.
        /// </summary>
        private readonly string[] m_keys = { "기본수량0", "기본수량0_수정", "매출시첫거래상품알림", "기본매출가0특별단가생략", "입금모달리스", "입출금전표일자" };

        public PrefPanel_11_PC(IConfigManager _configFile)
        {
            InitializeComponent();
            m_configFile = _configFile;
            // Built after InitializeComponent, which creates the named boxes, so the array holds
            // the real controls.
            m_checks = new[] { chkQtyDefaultZero, chkQtyZeroOnEdit, chkFirstSaleAlert, chkNoSpecialPriceAtZero, chkRecvPayModeless, chkRecvPaySlipDate };
        }

        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            foreach (CheckBox chk in m_checks)
                if (PrefPanelHelper.IsChanged(chk))
                    return true;
            return false;
        }

        public void Save()
        {
            for (int i = 0; i < m_checks.Length; i++)
                PrefPanelHelper.SaveCheckBox(m_checks[i], m_configFile, m_keys[i]);
        }

        public void LoadSettings()
        {
            // 모두 기본값 "False"
            for (int i = 0; i < m_checks.Length; i++)
                PrefPanelHelper.LoadCheckBox(m_checks[i], m_configFile, m_keys[i], false);
        }
    }
}
