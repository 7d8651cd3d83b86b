/*
 * Edits two default shipping charges held in the shared configuration store. Loading reads both
 * values into text boxes, falling back to the same default text, and remembers them. Closing
 * compares the boxes with those remembered values and asks before discarding changes, unless the
 * window is closing after a successful save. Saving, by button or F2, writes both values only when
 * neither box is empty.
 */
using System;
using System.Data;
using System.Windows;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class OrderInvoiceOutputOptionWindow : Window
    {
        #region [Properties]

        IConfigManager m_cfgForm = null;
        OptionWindowHelper m_helper = null;
        /// <summary>
        /// Holds the text as read on load; IsChanged compares the boxes against these two fields.
        /// </summary>
        public string m_OrigValue1 = "";
        public string m_OrigValue2 = "";
        public BizMode m_BizMode;

        #endregion

        #region [생성자]

        public OrderInvoiceOutputOptionWindow(IConfigManager cfgForm)
        {
            InitializeComponent();
            m_cfgForm = cfgForm;
            m_helper = new OptionWindowHelper(cfgForm);
            if (m_BizMode == BizMode.BUY)
                Title = "발주(매입발주) 조회 설정";
            else
                Title = "수주(매출주문) 조회 설정";
        }

        #endregion

        #region [컨트롤 이벤트]

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSettings();
        }

        private void LoadSettings()
        {
            m_OrigValue1 = GVar.ConfigDB.GetValue("기본배송비(미정)", "2,650");
            m_OrigValue2 = GVar.ConfigDB.GetValue("기본배송비(선불)", "2,650");

            txtShippingPrice1.Text = m_OrigValue1;
            txtShippingPrice2.Text = m_OrigValue2;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // After a successful save DialogResult is true, so the prompt is skipped; answering No
            // cancels the close and also skips the common closing step.
            if (this.DialogResult != true && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private bool IsChanged()
        {
            //비교값이 다르면 true
            if (!m_OrigValue1.Equals(txtShippingPrice1.Text.ToString())) return true;
            // Both comparisons are exact string equality, so editing "1,000" to "1000" reports a
            // change even though the amount is the same.
            if (!m_OrigValue2.Equals(txtShippingPrice2.Text.ToString())) return true;
            
            return false;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #endregion

        #region [버튼 클릭 이벤트]

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string sValue1 = "";
            string sValue2 = "";
            sValue1 = txtShippingPrice1.Text.ToString();
            sValue2 = txtShippingPrice2.Text.ToString();
            // Values are stored as typed, with no numeric check; an empty box in either field
            // blocks both writes.
            if (!string.IsNullOrEmpty(sValue1) && !string.IsNullOrEmpty(sValue2))
            {
                GVar.ConfigDB.SetValue("기본배송비(미정)", sValue1);
                GVar.ConfigDB.SetValue("기본배송비(선불)", sValue2);

                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

                // Setting DialogResult closes the modal window and starts Window_Closing, which
                // then skips the unsaved-changes prompt.
                this.DialogResult = true;
            }
            else
            {
                MsgBox.ShowError("배송비 기본값이 비어있습니다.");
            }
        }
        #endregion

    }
}
