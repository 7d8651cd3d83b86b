/*
 * Shows and edits production-entry options: whether manufacturing cost is recalculated, plus two
 * check-box options. The recalculation choice and the first check box are stored in the database
 * config, and the second check box in the per-PC config. On load, LoadSettings fills the controls
 * and records each loaded value in the control's Tag. IsChanged compares the current values with
 * those Tags, and both the save button and the closing prompt use it. A successful save writes all
 * three values back and sets DialogResult to true, which also lets the window close without the
 * unsaved-changes prompt.
 */
namespace J3Main
{
    using DevExpress.Xpf.Printing;
    using J3Main.BaseClasses;
    using J3Main.Modules;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;

    /// <summary>
    /// MakeSlipOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakeSlipOptionWindow : Window
    {
        /// <summary>
        /// Helper
        /// </summary>
        private OptionWindowHelper m_helper;

        /// <summary>
        /// 폼 설정
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// 생성자
        /// </summary>
        public MakeSlipOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            // The helper is built from the same form config and handles loading and saving of the
            // check boxes.
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;

            // Set after InitializeComponent, so it overrides any width given in the XAML.
            this.Width = 550;
        }

        #region 이벤트 핸들러 (윈도우 관련)

        #region Window_Loaded

        /// <summary>
        /// 윈도우 로드 시 이벤트 처리
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load step reports failure, the window closes before any control is
            // filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitControls();
        }

        #endregion

        #region Window_Closing

        /// <summary>
        /// 윈도우 닫기 이벤트 처리
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt appears only when the window was not closed by a successful save and
            // something differs from the loaded values.
            if (this.DialogResult != true && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) ==
                    System.Windows.MessageBoxResult.No)
                {
                    // Cancelling keeps the window open, and the return skips the common closing
                    // step, so that step runs only on a close that actually proceeds.
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        #endregion

        #region Window_PreviewKeyDown

        /// <summary>
        /// 윈도우 키 눌림 이벤트 처리
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

            // Only a plain F2 triggers save; F2 with Shift, Ctrl or Alt passes through.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)  //저장
            {
                // Going through the button's click keeps the same checks and messages as a mouse
                // click.
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true; //추가 처리를 요구하지 않음.
            }
        }

        #endregion

        #endregion

        #region 버튼 클릭 이벤트 핸들러

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, the user gets an information message, nothing is written and
            // the window stays open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813, "");
                return;
            }

            // A failed save leaves the window open and shows no success message.
            if (!SaveSettings())
                return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, showTime: 1000);
            // Setting DialogResult closes the dialog, and because it is true, Window_Closing skips
            // the unsaved-changes prompt.
            this.DialogResult = true;
        }

        #endregion        

        #region 초기화

        /// <summary>
        /// 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            LoadSettings();

            return true;
        }

        /// <summary>
        /// 설정 읽기 - 초기화
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void LoadSettings()
        {
            //제조원가 재계산여부
            List<KeyValuePair<int, string>> cmbItems = new List<KeyValuePair<int, string>>();
            // The keys 0 and 1 equal the item positions, so SelectedIndex doubles as the stored
            // value.
            cmbItems.Add(new KeyValuePair<int, string>(0, "제조원가 재계산"));
            cmbItems.Add(new KeyValuePair<int, string>(1, "제조원가 재계산안함"));
            this.cmbMakePriceReCalc.ItemsSource = cmbItems;

            // A stored or missing value of 0 (the default is "0") selects recalculation, and any
            // other integer selects index 1; for example, a stored "2" gives index 1, and saving
            // then writes "1".
            if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("제조원가재계산여부", "0", true).ToString()) == 0)
            {
                this.cmbMakePriceReCalc.SelectedIndex = 0;
                // The Tag keeps the index as loaded so that IsChanged can detect edits.
                cmbMakePriceReCalc.Tag = 0;
            }
            else
            {
                this.cmbMakePriceReCalc.SelectedIndex = 1;
                cmbMakePriceReCalc.Tag = 1;
            }

            this.m_helper.LoadSettingCheckBox(this.chkAutoSubMake, "생산등록_하위부품자동등록", false);
            // Unlike the first check box, this one is read from the per-PC config.
            this.m_helper.LoadSettingCheckBox(this.chkUseBomStoreHouse, "생산등록_BOM내역창고로출고처리", false, GVar.ConfigPC);

        }
        #endregion

        #region 변경 여부, 유효성 검사

        /// <summary>
        /// 변경 여부
        /// </summary>
        private bool IsChanged()
        {
            // Tag is cast to int, so it must already have been set by LoadSettings.
            if ((int)cmbMakePriceReCalc.Tag != (int)cmbMakePriceReCalc.SelectedIndex)
            {
                return true;
            }

            // The check boxes are compared against their Tag, which must hold a bool here; an
            // IsChecked of null always counts as changed.
            if ((bool)chkAutoSubMake.Tag != chkAutoSubMake.IsChecked)
                return true;

            if ((bool)chkUseBomStoreHouse.Tag != chkUseBomStoreHouse.IsChecked)
                return true;

            return false;
        }

        /// <summary>
        /// 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {


            // There are currently no checks, so every input passes.
            return true;
        }

        #endregion

        #region 저장

        /// <summary>
        /// 저장
        /// </summary>
        /// <returns></returns>
        private bool SaveSettings()
        {
            if (!IsValid())
                return false;

            // The index is written as text, "0" or "1", which is the form the read in LoadSettings
            // expects.
            GVar.ConfigDB.SetValue("제조원가재계산여부", this.cmbMakePriceReCalc.SelectedIndex.ToString());
            m_helper.SaveSettingCheckBox(chkAutoSubMake, "생산등록_하위부품자동등록");
            // Written to the per-PC config, the same place it was loaded from.
            m_helper.SaveSettingCheckBox(chkUseBomStoreHouse, "생산등록_BOM내역창고로출고처리", GVar.ConfigPC);

            return true;
        }
        #endregion

        private void btnMakePriceReCalc_Click(object sender, RoutedEventArgs e)
        {
            // Opens a help page by passing a web address to the system's default handler.
            System.Diagnostics.Process.Start("http://guide.example/manage/guide_view.php?code=75");
        }

    }
}
