/*
 * Keeps two combo indexes in the company Options as text. LoadSettings reads each key and uses 0
 * when the value is missing, unparsable or outside the combo's items. It shows that index and
 * remembers it in Tag. Changed compares the current index with Tag, so IsChanged and Save react
 * only to edits made after loading, and Save writes only the combos that changed.
 */
using System.Windows.Controls;
using J3Main.BaseClasses;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// 환경설정 - 행사단가 (DB): rounding of percentage event prices ("행사단가원단위처리" = the combo index,
    /// "행사단가원단위자리수" = the unit index), as EventPriceManageUC and HanEventDcManageUC read them.
    /// </summary>
    public partial class PrefPanel_16_DB : UserControl, IPreferences
    {
        private const string KEY_CIPHER = "행사단가원단위처리";
        private const string KEY_LOCATION = "행사단가원단위자리수";

        private readonly Options m_configDB;

        public PrefPanel_16_DB(Options _configDB)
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
            return Changed(cmbZeroCipher) || Changed(cmbZeroCipherLocation);
        }

        public void Save()
        {
            if (Changed(cmbZeroCipher))
                m_configDB.SetValue(KEY_CIPHER, cmbZeroCipher.SelectedIndex.ToString());
            if (Changed(cmbZeroCipherLocation))
                m_configDB.SetValue(KEY_LOCATION, cmbZeroCipherLocation.SelectedIndex.ToString());
        }

        public void LoadSettings()
        {
            Load(cmbZeroCipher, KEY_CIPHER);
            Load(cmbZeroCipherLocation, KEY_LOCATION);
        }

        private void Load(ComboBox _cmb, string _key)
        {
            int value;
            // With three items, a stored "5" or "-1" shows index 0, while "2" shows index 2.
            if (!int.TryParse(m_configDB.GetValue(_key, "0"), out value) || value < 0 || value >= _cmb.Items.Count)
                value = 0;
            _cmb.SelectedIndex = value;
            _cmb.Tag = value;
            PrefPanelHelper.DisplayDefaultIndicator(_cmb, 0);
        }

        private static bool Changed(ComboBox _cmb)
        {
            // Before LoadSettings runs, Tag holds no int, so the combo never counts as changed.
            return _cmb.Tag is int && (int)_cmb.Tag != _cmb.SelectedIndex;
        }
    }
}
