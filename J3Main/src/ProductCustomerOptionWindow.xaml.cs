/*
 * A settings dialog that edits one integer option, the customer column width, stored through the
 * IConfigManager passed to the constructor. Window_Loaded reads the stored value into the spin
 * editor, and btnSave_Click writes it back, in both cases turning negatives into 0. Edits after
 * loading set isModified, and Window_Closing then asks for confirmation unless the dialog is
 * closing through Save. F2 with no modifier keys runs Save.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfForms.ZipCode;
using System;
using System.ComponentModel;
using System.Data;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents.DocumentStructures;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ProductCustomerOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ProductCustomerOptionWindow : Window
    {

        /// <summary>
        /// Key under which the width is read from and written to m_cfgForm as an integer string.
        /// </summary>
        public const String KEY_COMP_COL_WIDTH = "상품/거래처별_거래처컬럼너비";

        #region ==================== 멤버 변수 ====================
        IConfigManager m_cfgForm;

        /// <summary>
        /// Stays true until Window_Loaded has filled the spin editor, so that the initial
        /// assignment does not count as a user edit.
        /// </summary>
        Boolean isLoading = true;
        Boolean isModified = false;

        #endregion

        #region ==================== 생성자 ====================

        /// <summary>
        /// Constructor
        /// </summary>
        public ProductCustomerOptionWindow(IConfigManager cfgForm)
        {
            this.InitializeComponent();

            m_cfgForm = cfgForm;
        }
        #endregion

        #region ==================== 이벤트 ====================

        /// <summary>
        /// 화면 Load 이벤트
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // A missing key falls back to "0"; a stored value of -5 is shown as 0.
            Int32 compColWidth = GMod.ConvertToInt(m_cfgForm.GetValue(KEY_COMP_COL_WIDTH, "0"));
            if (compColWidth < 0) compColWidth = 0;
            this.spnCompColWidth.EditValue = compColWidth;

            // From here on, every change in the spin editor marks the form as modified.
            isLoading = false;
        }

        /// <summary>
        /// 화면 Closing 이벤트
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Save sets DialogResult to true before the window closes, so the prompt is skipped;
            // other closes with unsaved edits ask, and answering No keeps the window open.
            if (this.DialogResult != true)
            {
                if(isModified)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// 닫기 버튼 클릭
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// 저장 버튼 클릭
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            Int32 width = GMod.ConvertToInt(this.spnCompColWidth.EditValue);
            // The same non-negative rule as on load, so the stored value is never negative.
            if (width < 0) width = 0;
            m_cfgForm.SetValue(KEY_COMP_COL_WIDTH, width.ToString());

            isModified = false;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            // Closing happens here, because setting DialogResult on a window opened with
            // ShowDialog closes it.
            this.DialogResult = true;
        }

        /// <summary>
        /// 거래처 컬럼 너비 값 변경 이벤트
        /// </summary>
        private void spnCompColWidth_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (isLoading) return;

            isModified = true;
        }
        /// <summary>
        /// 거래처 컬럼 너비 도움말 클릭 이벤트
        /// </summary>
        private void btnHelpCompColWidth_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(this, Properties.Resources.Str14313, "");
        }

        /// <summary>
        /// 화면 KeyDown 이벤트
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 -> 저장
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // Goes through the Save button so that F2 acts exactly like clicking Save.
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }
        #endregion
    }
}
