/*
 * Preferences panel for the profit formula and the manual cost-change option. LoadSettings fills
 * the combo box from the cached Options property and the check box from its stored key, keeping
 * the loaded check value in Tag. IsChanged and Save compare against these baselines, so
 * LoadSettings must run first. Save writes only the values that differ, and it shows a notice when
 * the cost option is switched on.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.DbObject;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    [DesignTimeVisible(false)]
    public partial class PrefPanel_04_DB : UserControl, IPreferences
    {
        private Options m_configDB;
        /// <summary>
        /// Help page opened by btnCostSelf_Click.
        /// </summary>
        string m_helpCostSelf = "http://help.example/manage/guide_view.php?code=70";


        public PrefPanel_04_DB(Options _configDB)
        {
            InitializeComponent();

            m_configDB = _configDB;
        }

        public bool IsValid()
        {
            if (cmbProfitFormula.SelectedIndex == -1)
            {
                MessageBox.Show(Properties.Resources.Str06375);
                return false;
            }
            return true;
        }

        public bool IsChanged()
        {
            if (cmbProfitFormula.SelectedIndex != m_configDB.OptProfitFormulaType)
                return true;

            if ((bool)chkCostSelf.Tag != chkCostSelf.IsChecked)
                return true;

            return false;
        }

        public void Save()
        {
            if (cmbProfitFormula.SelectedIndex != m_configDB.OptProfitFormulaType)
            {
                // The cached type is updated only after a successful write.
                if (m_configDB.SetValue("이익률계산방식", cmbProfitFormula.SelectedIndex.ToString()))
                    m_configDB.OptProfitFormulaType = cmbProfitFormula.SelectedIndex;
            }

            if ((bool)chkCostSelf.Tag != chkCostSelf.IsChecked)
            {
                // Stored as "True" or "False". The SetValue result is ignored, and the notice
                // appears whenever the option is turned on.
                m_configDB.SetValue("수동원가변경", chkCostSelf.IsChecked.ToString());

                if (chkCostSelf.IsChecked == true)
                    System.Windows.MessageBox.Show("[" + chkCostSelf.Content?.ToString() + "] 설정 사용 시, \n매출전표 화면을 새로 열어주시기 바랍니다.", "알림");
            }
        }

        public void LoadSettings()
        {
            cmbProfitFormula.SelectedIndex = m_configDB.OptProfitFormulaType;
            PrefPanelHelper.DisplayDefaultIndicator(cmbProfitFormula, 0);

            // When the key is absent, the default comes from GVar.IsDefaultCostSelfValue rather
            // than a constant.
            chkCostSelf.IsChecked = m_configDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()) == "True";
            chkCostSelf.Tag = chkCostSelf.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkCostSelf, false);
        }

        private void btnCostSelf_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(m_helpCostSelf);
        }
    }
}
