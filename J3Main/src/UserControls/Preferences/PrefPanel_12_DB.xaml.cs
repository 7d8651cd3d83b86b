/*
 * Loads, compares and saves database options in a preferences panel: two box-related checkboxes
 * and up to nine barcode-type slots. LoadSettings fills the controls from m_configDB and
 * GVar.ConfigDB and stores each checkbox's loaded value in its Tag. IsChanged compares against
 * that Tag, and Save writes the controls back. Slots 7 to 9 and the extra combo item are used only
 * when GVar.IsBowlUse is set. The selection handler renumbers every slot label by type.
 */
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// Interaction logic for PrefPanel_12_DB.xaml
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_12_DB : UserControl, IPreferences
    {
        /// <summary>
        /// Options object supplied by the caller; the two checkboxes are read from and written
        /// through it, while barcode types go through GVar.ConfigDB instead.
        /// </summary>
        private Options m_configDB;

        public PrefPanel_12_DB(Options _configDB)
        {
            InitializeComponent();
            m_configDB = _configDB;
        }

        #region IPreferences Members

        /// <summary>
        /// Always reports valid; no control on this panel is checked.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            // Tag holds the value set in LoadSettings, so LoadSettings must run first or the cast
            // from a null Tag fails. Barcode combos are not compared, so only checkbox edits count
            // as changes.
            if ((bool)chkBoxInput.Tag != chkBoxInput.IsChecked)
                return true;

            if ((bool)chkNewBoxCalc.Tag != chkNewBoxCalc.IsChecked)
                return true;

            return false;
        }

        public void Save()
        {
            // The cached flag on m_configDB is updated only when SetValue reports success, keeping
            // it in step with what was stored; checked is stored as "1", unchecked as "0".
            if (m_configDB.SetValue("박스직접입력", chkBoxInput.IsChecked.Value ? "1" : "0"))
                m_configDB.OptBoxInput = chkBoxInput.IsChecked.Value;
            if (m_configDB.SetValue("신박스관리기준계산", chkNewBoxCalc.IsChecked.Value ? "1" : "0"))
                m_configDB.OptNewBoxCalc = chkNewBoxCalc.IsChecked.Value;

            // Each slot stores its combo's selected index as text, e.g. index 1 becomes "1";
            // LoadSettings reads it back under the same keys.
            GVar.ConfigDB.SetValue("바코드1타입", cmbbcodetype1.SelectedIndex.ToString());
            GVar.ConfigDB.SetValue("바코드2타입", cmbbcodetype2.SelectedIndex.ToString());
            GVar.ConfigDB.SetValue("바코드3타입", cmbbcodetype3.SelectedIndex.ToString());
            GVar.ConfigDB.SetValue("바코드4타입", cmbbcodetype4.SelectedIndex.ToString());
            GVar.ConfigDB.SetValue("바코드5타입", cmbbcodetype5.SelectedIndex.ToString());
            GVar.ConfigDB.SetValue("바코드6타입", cmbbcodetype6.SelectedIndex.ToString());

            // Slots 7 to 9 are shown only in bowl mode, so otherwise their stored values are left
            // untouched.
            if (GVar.IsBowlUse)
            {
                GVar.ConfigDB.SetValue("바코드7타입", cmbbcodetype7.SelectedIndex.ToString());
                GVar.ConfigDB.SetValue("바코드8타입", cmbbcodetype8.SelectedIndex.ToString());
                GVar.ConfigDB.SetValue("바코드9타입", cmbbcodetype9.SelectedIndex.ToString());
            }

        }

        public void LoadSettings()
        {
            // Only the barcode panel is hidden from non-admins; the checkboxes stay available.
            if (!GVar.LoginUser.IsAdmin)
                pnlBcode.Visibility = Visibility.Collapsed;

            if (GVar.IsBowlUse)
            {
                // The extra item is appended before any SelectedIndex below is set, so a stored
                // index pointing at it can be selected.
                cmbbcodetype1.Items.Add("볼바코드");
                cmbbcodetype2.Items.Add("볼바코드");
                cmbbcodetype3.Items.Add("볼바코드");
                cmbbcodetype4.Items.Add("볼바코드");
                cmbbcodetype5.Items.Add("볼바코드");
                cmbbcodetype6.Items.Add("볼바코드");
                cmbbcodetype7.Items.Add("볼바코드");
                cmbbcodetype8.Items.Add("볼바코드");
                cmbbcodetype9.Items.Add("볼바코드");

                // Bowl slots default to index 2 when no value is stored.
                cmbbcodetype7.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드7타입", "2"));
                cmbbcodetype8.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드8타입", "2"));
                cmbbcodetype9.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드9타입", "2"));
            }
            else
            {
                dplBowl1.Visibility = Visibility.Collapsed;
                dplBowl2.Visibility = Visibility.Collapsed;
                dplBowl3.Visibility = Visibility.Collapsed;
            }

            chkBoxInput.IsChecked = m_configDB.OptBoxInput;
            chkBoxInput.Tag = chkBoxInput.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkBoxInput, false);

            // This changes visibility only; the checkbox is still loaded here and saved by Save
            // when hidden.
            chkNewBoxCalc.Visibility = GVar.ConfigDB.AddonBoxManage2 ? Visibility.Visible : Visibility.Collapsed;

            chkNewBoxCalc.IsChecked = m_configDB.OptNewBoxCalc;
            chkNewBoxCalc.Tag = chkNewBoxCalc.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkNewBoxCalc, false);

            // Defaults: slots 1 to 3 take index 0, and slots 4 to 6 take index 1.
            cmbbcodetype1.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드1타입", "0"));
            cmbbcodetype2.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드2타입", "0"));
            cmbbcodetype3.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드3타입", "0"));
            cmbbcodetype4.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드4타입", "1"));
            cmbbcodetype5.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드5타입", "1"));
            cmbbcodetype6.SelectedIndex = GMod.ConvertToInt(GVar.ConfigDB.GetValue("바코드6타입", "1"));
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Relabels every slot, not just the sender, numbering each type in slot order with its own
        /// counter. Example: selections 0,0,1,1,0,1 give "낱개바코드1", "낱개바코드2", "박스바코드1", "박스바코드2",
        /// "낱개바코드3", "박스바코드3". A slot with no selection (-1) keeps its old label.
        /// </summary>
        private void cmbbcodetype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GVar.IsBowlUse)
            {
                MjWpfControls.MjComboBox[] cmBcodeTypes = { cmbbcodetype1, cmbbcodetype2, cmbbcodetype3, cmbbcodetype4, cmbbcodetype5, cmbbcodetype6, cmbbcodetype7, cmbbcodetype8, cmbbcodetype9 };
                Label[] lbBcodeNames = { lbbcodename1, lbbcodename2, lbbcodename3, lbbcodename4, lbbcodename5, lbbcodename6, lbbcodename7, lbbcodename8, lbbcodename9 };

                int nBcodeCntNo = 1; // 낱개바코드
                int nBoxBcodeCntNo = 1; // 박스바코드
                int nBowlBcodeCntNo = 1; // 볼바코드

                for (int i = 0; i < 9; i++)
                {
                    if (cmBcodeTypes[i].SelectedIndex == 0)
                    {
                        lbBcodeNames[i].Content = "낱개바코드" + nBcodeCntNo;
                        ++nBcodeCntNo;
                    }

                    if (cmBcodeTypes[i].SelectedIndex == 1)
                    {
                        lbBcodeNames[i].Content = "박스바코드" + nBoxBcodeCntNo;
                        ++nBoxBcodeCntNo;
                    }
                    if (cmBcodeTypes[i].SelectedIndex == 2)
                    {
                        lbBcodeNames[i].Content = "볼바코드" + nBowlBcodeCntNo;
                        ++nBowlBcodeCntNo;
                    }
                }
            }
            else
            {
                // Without bowl mode only the first six slots are visible, so only they are
                // numbered, and index 2 is not handled.
                MjWpfControls.MjComboBox[] cmBcodeTypes = { cmbbcodetype1, cmbbcodetype2, cmbbcodetype3, cmbbcodetype4, cmbbcodetype5, cmbbcodetype6 };
                Label[] lbBcodeNames = { lbbcodename1, lbbcodename2, lbbcodename3, lbbcodename4, lbbcodename5, lbbcodename6 };

                int nBcodeCntNo = 1; // 낱개바코드
                int nBoxBcodeCntNo = 1; // 박스바코드

                for (int i = 0; i < 6; i++)
                {
                    if (cmBcodeTypes[i].SelectedIndex == 0)
                    {
                        lbBcodeNames[i].Content = "낱개바코드" + nBcodeCntNo;
                        ++nBcodeCntNo;
                    }

                    if (cmBcodeTypes[i].SelectedIndex == 1)
                    {
                        lbBcodeNames[i].Content = "박스바코드" + nBoxBcodeCntNo;
                        ++nBoxBcodeCntNo;
                    }
                }
            }
        }

        #endregion
    }
}
