using System;
using System.Collections.Generic;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Security.Cryptography;
using System.ComponentModel;
using MjLib.DB;
using MjLib;
using Microsoft.Win32;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Charts;
using MjWpfForms;
using System.Reflection.Emit;
using System.Windows.Media.Animation;
using MjWpfControls;
using J3Main.Properties;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using System.Collections.Generic;



/**
  Symbol Dictionary
 
  m_...               member variable
  p_...               value parameter
  pr_...              referenace parameter (default)
  pa_... 		      parameter addess (&...)
  c_...     	      Constant
  t_ or ...T   	      Class
  st_... or ... St    struct
  arr_...             array
  ... xaml            xaml name
 
  ...Led              Led Control
  ...Btn              Button Control
  ...RTxt, ...Rt      RichEditText Control
  ...Mo               MaskedEditor Control
  ...Txt, ...Ed       EditText Control
  ...Ckb              CheckBox Control
  ...Rb               RadionButton Control
  ...Cb               ComboBox Control
  ...Bar              ProgressBar Control
  ...Tb               Track Bar Control
  ...Tt               ToolTip Control
  ...Tip              TooTip Control
  ...Sb               ScrolL Control
  ...Tm               Time Control
  ...Tx               Text Box
  ...pa               PageControl
  ...sp               splitter
  ...dlg              Dialog
 
  ...N                Integer, Numerical
  ...Yn, ...B         Boolean (Bool)
  ...By               Byte
  ...Ch,              Char
  ...M,               float
  ...Frm              Form
 */

/**
    LIST TABLE
 
    Lupt0020W : 상품 > 바코드수량조정 > 바코드발행 > 영수증라벨 설정
 **/

namespace J3Main
{
    /// <summary>
    /// ReceiptLabelOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiptLabelOptionWindow
    {
        private OptionWindowHelper m_helper;

        private IConfigManager m_cfgForm;

        /// <summary>
        /// 생성자
        /// </summary>
        public ReceiptLabelOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        #region * 이벤트 메소드(Window_Loaded, Window_Closing, btnSave_Click)

        /// <summary>
        /// Window.Loaded 이벤트
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step refuses the window, it closes before the settings are
            // loaded.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }

        /// <summary>
        /// Window.Closing 이벤트
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 버튼을 클릭해서 닫는게 아니면...
            if (DialogResult != true && IsChanged())        // 아무 버튼도 누르지 않고 창을 닫는 경우
            {
                var result = MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE);

                if (result == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && Keyboard.Modifiers == ModifierKeys.None)
            {
                //Uiki0004: F2기능키 버튼을 CLICK 함.
                ControlsUtil.PerformClick(btnSave);

                e.Handled = true;
            }
        }
        
        /// <summary>
        /// [저장] 버튼 클릭 이벤트
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A save with nothing changed shows a notice and keeps the window open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);          // 변경된 내용이 없습니다
                return;
            }

            if (!SaveSettings()) 
            {
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);
            DialogResult = true;
        }
        #endregion

        /// <summary>
        /// 컨트럴들 초기화
        /// </summary>
        private bool InitControls()
        {
            // 설정값에 따라 선택된 항목 설정

            LoadSettings();

            return true;
        }

        /// <summary>
        /// Both items carry the key 0, so only position tells them apart. The saved setting is the
        /// list index (0 or 1), not the key, so reordering the list changes the meaning of stored
        /// values.
        /// </summary>
        private void LoadSettings()
        {
            List<KeyValuePair<int, string>> Item = new List<KeyValuePair<int, string>>();

            Item.Add(new KeyValuePair<int, string>(0, "80*100(상품명2줄)"));
            Item.Add(new KeyValuePair<int, string>(0, "80*110(상품명3줄)"));
            this.cmbLabelType.ItemsSource = Item;

            // Items must be assigned before the saved index is applied, or there is nothing to
            // select. The default is "0", the first format.
            m_helper.LoadSettingComboBoxIndex(cmbLabelType, "라벨인쇄양식", "0");
        }

        /// <summary>
        /// 설정이 변경되었는지 확인
        /// </summary>
        private bool IsChanged()
        {
            // Tag holds the index loaded from settings. The cast assumes the load stored an int
            // there.
            if ((int)cmbLabelType.Tag != cmbLabelType.SelectedIndex)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 입력값 확인
        /// </summary>
        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            if (!IsValid())
            {
                return false;
            }

            m_helper.SaveSettingComboBoxIndex(cmbLabelType, "라벨인쇄양식");

            return true;
        }
    }
}
