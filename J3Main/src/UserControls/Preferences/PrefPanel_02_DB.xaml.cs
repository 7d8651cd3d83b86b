using System.Windows.Controls;
using J3Main.BaseClasses;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// 환경설정 - 소수점 (DB): decimal places of quantities, prices, amounts and weights. Each is stored as the
    /// number of places under the key Options reads and is applied to the loaded options when stored.
    /// </summary>
    public partial class PrefPanel_02_DB : UserControl, IPreferences
    {
        /// <summary>Places offered: 0 to MAX_PLACES.</summary>
        private const int MAX_PLACES = 5;

        private readonly Options m_configDB;

        public PrefPanel_02_DB(Options _configDB)
        {
            InitializeComponent();
            m_configDB = _configDB;

            foreach (ComboBox cmb in new[] { cmbQtyDecNum, cmbPriceDecNum, cmbAmtDecNum, cmbWgtDecNum })
                for (int i = 0; i <= MAX_PLACES; i++)
                    cmb.Items.Add(i.ToString());
        }

        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            return Changed(cmbQtyDecNum) || Changed(cmbPriceDecNum) || Changed(cmbAmtDecNum) || Changed(cmbWgtDecNum);
        }

        public void Save()
        {
            if (Changed(cmbQtyDecNum) && m_configDB.SetValue("수량소수점수", cmbQtyDecNum.SelectedIndex.ToString()))
                m_configDB.OptQtyDecNum = cmbQtyDecNum.SelectedIndex;
            if (Changed(cmbPriceDecNum) && m_configDB.SetValue("단가소수점수", cmbPriceDecNum.SelectedIndex.ToString()))
                m_configDB.OptPriceDecNum = cmbPriceDecNum.SelectedIndex;
            if (Changed(cmbAmtDecNum) && m_configDB.SetValue("금액소수점수", cmbAmtDecNum.SelectedIndex.ToString()))
                m_configDB.OptAmtDecNum = cmbAmtDecNum.SelectedIndex;
            if (Changed(cmbWgtDecNum) && m_configDB.SetValue("무게소수점수", cmbWgtDecNum.SelectedIndex.ToString()))
                m_configDB.OptWgtDecNum = cmbWgtDecNum.SelectedIndex;
        }

        public void LoadSettings()
        {
            Load(cmbQtyDecNum, m_configDB.OptQtyDecNum, 0);
            Load(cmbPriceDecNum, m_configDB.OptPriceDecNum, 0);
            Load(cmbAmtDecNum, m_configDB.OptAmtDecNum, 0);
            Load(cmbWgtDecNum, m_configDB.OptWgtDecNum, 2);
        }

        /// <summary>Shows the stored places (the loaded value kept in Tag) and marks a non-default value.</summary>
        private static void Load(ComboBox _cmb, int _places, int _default)
        {
            _cmb.SelectedIndex = (_places >= 0 && _places <= MAX_PLACES) ? _places : _default;
            _cmb.Tag = _cmb.SelectedIndex;
            PrefPanelHelper.DisplayDefaultIndicator(_cmb, _default);
        }

        private static bool Changed(ComboBox _cmb)
        {
            return _cmb.Tag is int && (int)_cmb.Tag != _cmb.SelectedIndex;
        }
    }
}
