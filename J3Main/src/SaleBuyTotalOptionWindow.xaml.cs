/*
 * Options dialog that chooses whether the upper-right and lower-right grids are included in
 * printing and in Excel export. On load, four bool settings are read from the form config into
 * check boxes, with True as the default. On save, they are written back under the same keys. Any
 * check box click marks the dialog as modified, so closing without saving asks for confirmation
 * first.
 */
using System;
using System.Windows;

namespace J3Main
{
    /// <summary>
    /// SaleBuyTotalOptionWindow.xaml에 대한 상호작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SaleBuyTotalOptionWindow : Window
    {
        #region 변수 선언

        // 프린트 그리드
        public MjWpfControls.MjDataGrid printGrid;

        /// <summary>
        /// Form config supplied by the caller; LoadSetting and btnSave_Click must use the same four
        /// key strings.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        public MjLib.IConfigManager m_cfgGrid;

        /// <summary>
        /// Set by any check box click, even one that is later toggled back, and read only by
        /// Window_Closing.
        /// </summary>
        bool isModified = false;

        #endregion

        #region 생성자

        public SaleBuyTotalOptionWindow(MjLib.IConfigManager cfgForm, MjLib.IConfigManager cfgGrid)
        {
            this.InitializeComponent();

            m_cfgForm = cfgForm;
            m_cfgGrid = cfgGrid;
        }

        #endregion

        #region Window_Loaded(object sender, RoutedEventArgs e)

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // Each check box's XAML text is used as a format string, with {0} for the grid
            // position and {1} for the action. This runs before LoadSetting.
            chkPrintGrid2.Content = String.Format(chkPrintGrid2.Content.ToString(), "우상단", "인쇄");
            chkPrintGrid3.Content = String.Format(chkPrintGrid3.Content.ToString(), "우하단", "인쇄");
            chkExcelGrid2.Content = String.Format(chkExcelGrid2.Content.ToString(), "우상단", "엑셀변환");
            chkExcelGrid3.Content = String.Format(chkExcelGrid3.Content.ToString(), "우하단", "엑셀변환");

            LoadSetting();
		}
		#endregion

		#region Window_Closing(object sender, CancelEventArgs e)
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{

			// DialogResult is true only after saving, so only unsaved clicks trigger the prompt;
			// answering No cancels the close.
			if (this.DialogResult != true && this.isModified)
			{
				if (MjLib.MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName()) == MessageBoxResult.No)
				{
					e.Cancel = true;
					return;
				}
			}
		}
		#endregion
		#region Window_PreviewKeyDown(object sender, KeyEventArgs e) : 단축키 설정

		private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.F2:
                    #region F2 : 저장
                    // F2 saves only when pressed without modifiers.
                    if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.None) break;

                    Modules.ControlsUtil.PerformClick(this.btnSave);
                    e.Handled = true;

                    #endregion
                    break;
            }
        }

        #endregion

        #region btnClose_Click(object sender, RoutedEventArgs e) : 닫기 버튼

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region btnSave_Click(object sender, RoutedEventArgs e) : 저장 버튼


        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Each value is stored as "True" or "False" so that bool.Parse in LoadSetting can read
            // it back.
            m_cfgForm.SetValue("통합보고서_그리드2_엑셀", this.chkExcelGrid2.IsChecked.ToString());
            m_cfgForm.SetValue("통합보고서_그리드3_엑셀", this.chkExcelGrid3.IsChecked.ToString());
            m_cfgForm.SetValue("통합보고서_그리드2_인쇄", this.chkPrintGrid2.IsChecked.ToString());
            m_cfgForm.SetValue("통합보고서_그리드3_인쇄", this.chkPrintGrid3.IsChecked.ToString());

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // Setting DialogResult closes a dialog opened with ShowDialog, and because it is true,
            // Window_Closing skips the unsaved-changes prompt.
            this.DialogResult = true;
        }

        #endregion

        #region 체크박스 클릭시 수정사항있음으로 체크

        private void chkPrintGrid2_Click(object sender, RoutedEventArgs e)
        {
            isModified = true;
        }

        private void chkPrintGrid3_Click(object sender, RoutedEventArgs e)
        {
            isModified = true;
        }

        private void chkExcelGrid2_Click(object sender, RoutedEventArgs e)
        {
            isModified = true;
        }

        private void chkExcelGrid3_Click(object sender, RoutedEventArgs e)
        {
            isModified = true;
        }

        #endregion


        #region LoadSetting : 엑셀 및 인쇄 저장 여부 로드
        public void LoadSetting()
        {

            // A missing key falls back to "True", so each box starts checked; bool.Parse throws if
            // a stored value is not a bool string.
            chkExcelGrid2.IsChecked = bool.Parse(m_cfgForm.GetValue("통합보고서_그리드2_엑셀", "True"));
            chkExcelGrid3.IsChecked = bool.Parse(m_cfgForm.GetValue("통합보고서_그리드3_엑셀", "True"));
            chkPrintGrid2.IsChecked = bool.Parse(m_cfgForm.GetValue("통합보고서_그리드2_인쇄", "True"));
            chkPrintGrid3.IsChecked = bool.Parse(m_cfgForm.GetValue("통합보고서_그리드3_인쇄", "True"));
        }
        #endregion

    }
}
