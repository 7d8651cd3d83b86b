// DailyWeeklyOptionWindow: 일일/주간 보고(DailyWeeklyReportUC)의 설정을 그 화면의 설정(_cfgForm)에 저장한다 — 화면이
// 읽는 키 그대로: 항목_조회될항목 ("dpItem1;dpItem3;" 처럼 보일 판 3개까지), 판매이익/이익률_숨김, 판매원가계산_기본매입가,
// 일일주간보고_타사업장처리내역포함, 일일주간보고_월간_검색기준 (0 이전 30일, 1 이번 달), 매입/매출현황_집계구분.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.Modules;

namespace J3Main
{
    public partial class DailyWeeklyOptionWindow : Window
    {
        private const int MAX_ITEMS = 3;
        private readonly IConfigManager m_cfgForm;
        private readonly OptionWindowHelper m_helper;
        /// <summary>
        /// Holds the ticked item boxes in the order they were ticked. Its count enforces MAX_ITEMS,
        /// and its order is the order saved to 항목_조회될항목.
        /// </summary>
        private readonly List<CheckBox> m_checkedOrder = new List<CheckBox>();

        public DailyWeeklyOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_cfgForm = _cfgForm;
            m_helper = new OptionWindowHelper(_cfgForm);
        }

        /// <summary>
        /// Builds a new array on every access. Each box's Tag holds the token that is stored in the
        /// setting, such as dpItem3.
        /// </summary>
        private CheckBox[] ItemBoxes { get { return new[] { chkItem1, chkItem2, chkItem3, chkItem4, chkItem5 }; } }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            // Tokens are restored in their stored order, so a saved "dpItem3;dpItem1;" is rebuilt
            // with item3 first. Tokens that match no box Tag are skipped.
            foreach (string item in m_cfgForm.GetValue("항목_조회될항목", "dpItem1;dpItem2;dpItem3;").Split(';'))
            {
                // The Tag is cast to string, so each item box needs a string Tag or a null one.
                CheckBox chk = ItemBoxes.FirstOrDefault(c => (string)c.Tag == item);
                if (chk == null) continue;
                chk.IsChecked = true;
                m_checkedOrder.Add(chk);
            }
            m_helper.LoadSettingCheckBox(chkHideProfit, "판매이익/이익률_숨김");
            m_helper.LoadSettingCheckBox(chkBasePrice, "판매원가계산_기본매입가", true);
            m_helper.LoadSettingCheckBox(chkOtherOffice, "일일주간보고_타사업장처리내역포함");
            m_helper.LoadSettingComboBoxIndex(cmbMonthBase, "일일주간보고_월간_검색기준", "0");
            m_helper.LoadSettingComboBox(cmbSumType, "매입/매출현황_집계구분", "Detail");
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only F2 with no modifier acts as Save, and the key is marked handled so no other
            // control sees it.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void chkItem_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.IsChecked == true)
            {
                // A fourth tick is undone at once, so m_checkedOrder never holds more than
                // MAX_ITEMS boxes. The message text states 3 to match.
                if (m_checkedOrder.Count >= MAX_ITEMS)
                {
                    chk.IsChecked = false;
                    MessageBox.Show("항목은 3개까지 고를 수 있습니다.", Title);
                    return;
                }
                m_checkedOrder.Add(chk);
            }
            else
            {
                // Unticking removes the box wherever it sits, and the boxes left keep their
                // relative order.
                m_checkedOrder.Remove(chk);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With no item ticked, nothing is saved and the window stays open.
            if (m_checkedOrder.Count == 0)
            {
                MessageBox.Show("조회될 항목을 하나 이상 고르세요.", Title);
                return;
            }

            // Writes each Tag followed by ';' in tick order. For example, ticking item3 then item1
            // saves "dpItem3;dpItem1;".
            m_cfgForm.SetValue("항목_조회될항목", string.Concat(m_checkedOrder.Select(c => (string)c.Tag + ";")));
            m_helper.SaveSettingCheckBox(chkHideProfit, "판매이익/이익률_숨김");
            m_helper.SaveSettingCheckBox(chkBasePrice, "판매원가계산_기본매입가");
            m_helper.SaveSettingCheckBox(chkOtherOffice, "일일주간보고_타사업장처리내역포함");
            m_helper.SaveSettingComboBoxIndex(cmbMonthBase, "일일주간보고_월간_검색기준");
            m_helper.SaveSettingComboBox(cmbSumType, "매입/매출현황_집계구분");

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false);
            // Setting DialogResult closes the dialog and returns true to the ShowDialog caller.
            DialogResult = true;
        }
    }
}
