/*
 * Binds chkQtyPerPiece to KEY_QTY_PER_PIECE in the PC config file given to the constructor.
 * LoadSettings reads it, IsChanged and Save go through PrefPanelHelper with its default stored
 * values, and IsValid never rejects.
 */
using System.Windows.Controls;
using J3Main.BaseClasses;
using MjLib;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// 환경설정 - 박스 (PC): "기본수량낱개에적용" of this PC's config ("True"/"False", default "True").
    /// </summary>
    public partial class PrefPanel_12_PC : UserControl, IPreferences
    {
        private const string KEY_QTY_PER_PIECE = "기본수량낱개에적용";

        private readonly IConfigManager m_configFile;

        public PrefPanel_12_PC(IConfigManager _configFile)
        {
            InitializeComponent();
            m_configFile = _configFile;
        }

        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            return PrefPanelHelper.IsChanged(chkQtyPerPiece);
        }

        public void Save()
        {
            PrefPanelHelper.SaveCheckBox(chkQtyPerPiece, m_configFile, KEY_QTY_PER_PIECE);
        }

        public void LoadSettings()
        {
            // The default here is true, so a PC without the key shows the box checked.
            PrefPanelHelper.LoadCheckBox(chkQtyPerPiece, m_configFile, KEY_QTY_PER_PIECE, true);
        }
    }
}
