/*
 * Keeps four check boxes with "1" and "0" as stored values, all unchecked by default. Three are
 * stored in the Options object given to the constructor, and one in GVar.ConfigPC. IsChanged is
 * true if any box differs. Save passes all four to SaveCheckBox and leaves any skipping to the
 * helper.
 */
using System.Windows.Controls;
using J3Main.BaseClasses;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// 환경설정 - 기능제한: "기능제한_간편로그인", "기능제한_특별단가지정", "기능제한_거래중지" in the company options (1/0)
    /// and "기능제한_세금계산서테스트서버사용" in this PC's config (1/0), where its readers look for it.
    /// </summary>
    public partial class PrefPanel_13_DB : UserControl, IPreferences
    {
        private const string KEY_LOGIN_FREE = "기능제한_간편로그인";
        private const string KEY_SPECIAL_PRICE = "기능제한_특별단가지정";
        private const string KEY_TRADE_STOP = "기능제한_거래중지";
        private const string KEY_ETAX_TEST = "기능제한_세금계산서테스트서버사용";

        private readonly Options m_configDB;

        public PrefPanel_13_DB(Options _configDB)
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
            return PrefPanelHelper.IsChanged(chkLoginFree) || PrefPanelHelper.IsChanged(chkSpecialPriceAdminOnly)
                || PrefPanelHelper.IsChanged(chkAllowTStop) || PrefPanelHelper.IsChanged(chkETaxTestServer);
        }

        public void Save()
        {
            PrefPanelHelper.SaveCheckBox(chkLoginFree, m_configDB, KEY_LOGIN_FREE, "1", "0");
            PrefPanelHelper.SaveCheckBox(chkSpecialPriceAdminOnly, m_configDB, KEY_SPECIAL_PRICE, "1", "0");
            // Only the trade-stop key is mirrored into memory. OptAllowTStop is updated only when
            // SaveCheckBox returns true.
            if (PrefPanelHelper.SaveCheckBox(chkAllowTStop, m_configDB, KEY_TRADE_STOP, "1", "0"))
                m_configDB.OptAllowTStop = chkAllowTStop.IsChecked == true;
            // This one is written to GVar.ConfigPC instead of m_configDB, so it is set per PC.
            // LoadSettings reads it from the same place.
            PrefPanelHelper.SaveCheckBox(chkETaxTestServer, GVar.ConfigPC, KEY_ETAX_TEST, "1", "0");
        }

        public void LoadSettings()
        {
            PrefPanelHelper.LoadCheckBox(chkLoginFree, m_configDB, KEY_LOGIN_FREE, false, "1", "0");
            PrefPanelHelper.LoadCheckBox(chkSpecialPriceAdminOnly, m_configDB, KEY_SPECIAL_PRICE, false, "1", "0");
            PrefPanelHelper.LoadCheckBox(chkAllowTStop, m_configDB, KEY_TRADE_STOP, false, "1", "0");
            PrefPanelHelper.LoadCheckBox(chkETaxTestServer, GVar.ConfigPC, KEY_ETAX_TEST, false, "1", "0");
        }
    }
}
