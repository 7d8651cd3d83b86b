using System;
using System.Collections.Generic;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Data;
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
using DevExpress.XtraScheduler;
using J3Main.DbObject;
using System.ComponentModel.Design.Serialization;
using System.Collections.Generic;



/**
  Symbol Dictionary
 
  m_...               member variable
  p_...               value parameter
  pr_...              referenace parameter(default)
  pa_... 		      parameter addess(&..)
  c_...     	      Constant
  t_...   	          type structure
  arr_...             array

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
  ...Sb               Scroll Control
  ...Tm               Time Control
  ...Tx               Text Box
  ...pa               PageControl
  ...sp               splitter
  ...dlg              Dialog
 
  ...N                Integer, Numerical
  ...Yn, ...B         Boolean(Bool)
  ...By               Byte
  ...Ch,              Char
  ...S                String
  ...St               Struct
  ...M,               Money(Currency), Float
  ...Frm              Form
 */

namespace J3Main
{
    /// <summary>
    /// ProductWasteOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ProductWasteOptionWindow
    {
        private IConfigManager m_cfgForm;
        private OptionWindowHelper m_helper;
        /// <summary>
        /// Set once on load when manual cost changes are disallowed. It is never reset while the
        /// window is open.
        /// </summary>
        private bool IsCostHidden = false;

        /// <summary>
        /// 생성자
        /// </summary>
        public ProductWasteOptionWindow(IConfigManager cfgForm)
        {
            InitializeComponent();
            m_cfgForm = cfgForm;
            m_helper = new OptionWindowHelper(cfgForm);
            this.Title += "(" + Properties.Resources.Str12002 + ")";
        }

        #region * 이벤트 메소드

        /// <summary>
        /// Window.Loaded 이벤트
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSettings();
        }

        /// <summary>
        /// Window.Closing 이벤트
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 버튼을 클릭해서 닫는게 아니면...
            if (DialogResult != true && IsChanged())       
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

        /// <summary>
        /// [저장] 버튼 클릭 이벤트
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A save with nothing changed is refused. The window then stays open with DialogResult
            // unset.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);      // 변경된 내용이 없습니다.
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

        #region * 구현 메소드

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

            m_helper.SaveSettingComboBoxIndex(cmbCostAmt, "원가금액조회기준");

            return true;
        }

        /// <summary>
        /// 설정 정보를 DB에서 가져옴.
        /// </summary>
        private void LoadSettings()
        {

            //수동원가수정에서 수동원가변경을 허용하지 않을시에는 원가금액조회기준은 무조건 ‘관리원가’로 고정되며, 다른 항목을 선택할 수 없게함.
            m_helper.LoadSettingComboBoxIndex(cmbCostAmt, "원가금액조회기준", "0");
            // The key is read with GVar.IsDefaultCostSelfValue as the fallback, and the value is
            // parsed with Convert.ToBoolean. A stored value that is not a boolean string throws
            // here.
            if (!Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()))) 
            {
                this.IsCostHidden = true;
            }
            // Index 1 is the second item declared in the XAML. Changing the item order changes
            // which option gets hidden.
            ComboBoxItem cmbItem = cmbCostAmt.Items[1] as ComboBoxItem;

            if (this.IsCostHidden == true)
            {
                cmbItem.Visibility = Visibility.Collapsed;
                if (cmbCostAmt.SelectedIndex == 1)
                {
                    // Forcing index 0 makes the selection differ from the loaded Tag, so IsChanged
                    // reports a change and closing prompts until this is saved.
                    cmbCostAmt.SelectedIndex = 0; // ‘관리원가’로 고정
                }
            }
            else
            {
                cmbItem.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 설정이 변경되었는지 확인
        /// </summary>
        private bool IsChanged()
        {
            
            // Tag holds the index loaded from settings, and the cast assumes the load stored an
            // int there. A changed selection compares 1 with 0, for example.
            if ((int)cmbCostAmt.Tag != cmbCostAmt.SelectedIndex)
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// PreviewKeyDown 이벤트
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && Keyboard.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
    }
}
