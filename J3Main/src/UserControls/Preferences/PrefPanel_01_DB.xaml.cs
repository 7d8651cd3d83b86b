/*
 * Binds one check box to KEY_64BIT_POS in the company Options object passed to the constructor.
 * LoadSettings shows the stored value with "1" and "0" as the two states, defaulting to unchecked.
 * IsChanged defers to PrefPanelHelper, and Save writes the box back through it.
 */
using System.Windows.Controls;
using J3Main.BaseClasses;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// 환경설정 - 시작/종료 (DB): the 64-bit sync POS ("64비트대응POS사용", 1/0), applied to the loaded options
    /// when stored.
    /// </summary>
    public partial class PrefPanel_01_DB : UserControl, IPreferences
    {
        private const string KEY_64BIT_POS = "64비트대응POS사용";

        private readonly Options m_configDB;

        public PrefPanel_01_DB(Options _configDB)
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
            return PrefPanelHelper.IsChanged(chk64BitSyncPos);
        }

        public void Save()
        {
            // Only when SaveCheckBox returns true is the flag also copied to Opt64BitSyncPosUseYn
            // on the same loaded Options object.
            if (PrefPanelHelper.SaveCheckBox(chk64BitSyncPos, m_configDB, KEY_64BIT_POS, "1", "0"))
                m_configDB.Opt64BitSyncPosUseYn = chk64BitSyncPos.IsChecked == true;
        }

        public void LoadSettings()
        {
            PrefPanelHelper.LoadCheckBox(chk64BitSyncPos, m_configDB, KEY_64BIT_POS, false, "1", "0");
        }
    }
}
