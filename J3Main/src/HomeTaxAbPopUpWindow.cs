/*
 * A modal dialog that shows a debit (left) and credit (right) account code pair with their names,
 * lets the user change them, and returns the chosen codes through read-only properties. The
 * constructor stores the starting codes and loads a per-window user config. The Loaded handler
 * looks up each account's name and fills the two pickers. OK checks that both codes are filled,
 * copies them back and sets DialogResult to true. If the dialog closes any other way, the
 * properties keep the codes passed to the constructor and a warning is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// home_tax_ab_popup_window.xaml의 상호 작용 논리
    /// </summary>
    public partial class HomeTaxAbPopUpWindow : System.Windows.Window
    {
        #region 지역변수
        /// <summary>
        /// Config loaded under this window's type name; the same object is handed to the common
        /// load and closing routines.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        #endregion

        string m_sAcntCode_Left;
        string m_sAcntCode_Right;
        /// <summary>
        /// Holds the picker's code only after OK succeeds; otherwise it is the constructor
        /// argument, which may be null.
        /// </summary>
        public string Result_AcntCode_Left {
            get { return m_sAcntCode_Left; }
        }
        public string Result_AcntCode_Right {
            get { return m_sAcntCode_Right; }
        }

        #region public HomeTaxAbPopUpWindow(string sAcntCode_Left, string sAcntCode_Right)
        public HomeTaxAbPopUpWindow(string sAcntCode_Left, string sAcntCode_Right)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            m_sAcntCode_Left = sAcntCode_Left;
            m_sAcntCode_Right = sAcntCode_Right;
        }
        #endregion
        #region private void Window_Loaded(object sender, RoutedEventArgs e)
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step fails, the window closes before any database lookup runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            string sLeftAcntName = string.Empty;
            string sRightAcntName = string.Empty;

            //계정조회
            sLeftAcntName = GVar.Db.ExecuteScalar("SELECT a.name FROM accounts AS a WHERE a.code = '" + (m_sAcntCode_Left ?? "").Replace("'", "''") + "'", false);
            // A null code becomes an empty string, and single quotes are doubled so the code stays
            // inside the SQL string literal.
            sRightAcntName = GVar.Db.ExecuteScalar("SELECT a.name FROM accounts AS a WHERE a.code = '" + (m_sAcntCode_Right ?? "").Replace("'", "''") + "'", false);
            fbLeftAcntCode.SetTextCode(m_sAcntCode_Left, sLeftAcntName);
            fbRightAcntCode.SetTextCode(m_sAcntCode_Right, sRightAcntName);
        }
        #endregion

        #region 이벤트
        #region private void Window_ContentRendered(object sender, EventArgs e)
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            fbLeftAcntCode.Focus();
        }
        #endregion
        #region private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys takes the same path as clicking OK; marking it handled
            // stops the key from going further.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnOk);
                e.Handled = true;
            }
        }
        #endregion
        #region private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            // Any close that did not pass OK's checks leaves DialogResult not true, so the user is
            // warned.
            if (DialogResult != true)
            {
                MessageBox.Show("취소시 기본 차/대변 계정으로 회계전표가 생성됩니다.", "확인");
            }
        }
        #endregion

        /// <summary>
        /// 확인버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        #region private void btnOk_Click(object sender, RoutedEventArgs e)
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The debit code is checked before the credit code, and focus moves to the first empty
            // picker.
            if (fbLeftAcntCode.Code.ToString() == "")
            {
                MessageBox.Show("차변계정을 선택하여 주십시오.", "확인");
                fbLeftAcntCode.Focus();
                return;
            }
            if (fbRightAcntCode.Code.ToString() == "")
            {
                MessageBox.Show("대변계정을 선택하여 주십시오.", "확인");
                fbRightAcntCode.Focus();
                return;
            }

            m_sAcntCode_Left = fbLeftAcntCode.Code.ToString();
            m_sAcntCode_Right = fbRightAcntCode.Code.ToString();

            DialogResult = true;
            Close();
        }
        #endregion
        #endregion
    }
}
