/*
 * Collects one quantity from the user and exposes it in Change_Qty for the caller, which should
 * read it only after ShowDialog returns true. Save, by button or F2, asks for confirmation,
 * validates the text through SaveQty, and only on success sets DialogResult, which closes the
 * window; on failure focus returns to the input box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using System.Printing;
using J3Main.BaseClasses;
using NAudio;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Editors;


namespace J3Main
{
    public partial class BarCodeQtyAllChangeWindow : Window
    {
        #region private variables

        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;

        /// <summary>
        /// Stays 0 unless SaveQty succeeds; for example, the input 25 sets it to 25.
        /// </summary>
        public int Change_Qty = 0;

        private int m_iType = 0;
        
        const int MAX_QTY = 999;

        #endregion

        #region constructors
        public BarCodeQtyAllChangeWindow(IConfigManager _cfgForm, int _iType = 0)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            m_iType = _iType;

            // Type 1 only changes the title and instruction text; validation and the 999 limit are
            // the same for every type.
            if(m_iType == 1)
            {
                this.Title = "출력수량변경";
                lab_title1.Content = "선택한 자료의 출력수량을 일괄적으로 변경됩니다.\n인쇄할 출력수량을 입력하세요.";
            }


        }

        #endregion

        #region event handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load routine returns false, the window closes before the input is
            // focused, so no quantity is ever set.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            txtQty.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts on plain F2 only, so Ctrl+F2 or Shift+F2 passes through, and marking it handled
            // keeps the key from reaching the focused text box.
            if(e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("매수를 모두 변경하시겠습니까?", this.Title, MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;

            if (SaveQty() == false)
            {
                txtQty.Focus();
                return;
            }

            this.DialogResult = true;
        }

        private bool SaveQty()
        {
            // Parsed as double first so the 999 limit is checked before the integer parse, which
            // refuses a fraction or a value past int range.
            double dQty;
            // Text that is not a number fails with no message shown; the caller just puts focus
            // back on the box.
            if (!double.TryParse(txtQty.Text, out dQty))
                return false;

            if (dQty > MAX_QTY)
            {
                MessageBox.Show("인쇄매수 최대 값은 "+ MAX_QTY + "까지입니다.");
                return false;
            }

            // A value like 12.5 passes the limit check but is rejected here.
            int iQty;
            if (!int.TryParse(txtQty.Text, out iQty))
                return false;

            Change_Qty = iQty;
            
            return true;
        }


        #endregion

    }
}
