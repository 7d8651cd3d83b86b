/*
 * Collects the print and transmission settings for electronic tax invoices and reports the action
 * the user picked through M_iResult and DialogResult. The caller sets the public flags (m_bSumYN,
 * m_bSingleCust, isImmdYn, isPublished) before the window loads, because Window_Loaded and
 * InitMember read them. Window_Loaded shows or hides buttons and panels according to the publish
 * mode, then SetPrint, InitMember and LoadRecentBookno fill the controls from three stores: per-PC
 * settings (GVar.ConfigPC), shared database settings (GVar.ConfigDB) and this form's own config
 * (m_cfgForm). Most control handlers write their value back as soon as it changes, and
 * Window_Closing calls Last_Setting to save the rest. Recently used account numbers are kept as
 * numbered per-office keys that InsertRecentBookno and btnDelBankBook_Click shift up and down.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Windows.Input;
using System.Printing;
using System.Windows.Controls;

using System.Diagnostics;
using MjLib;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using MjWpfControls;
using MjWpfForms;

using DevExpress.Xpf.Editors;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Printing;
using System.Data;

using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// 전자세금계산서를 출력할 때 나타나는 창입니다.
    /// 창을 닫은 후에는 M_iResult에 선택한 처리 방식이 들어갑니다.
    /// </summary>
    public partial class SaleTaxPrintWindow : Window
    {
        private SaleTaxTable m_dbObject = null;
        /// <summary>
        /// Per-form settings store from GMod.GetUserConfig, keyed by this window's type name. It
        /// holds the settings-lock flag and the always-use-login-office flag, while most other
        /// options go to GVar.ConfigPC or GVar.ConfigDB.
        /// </summary>
        private IConfigManager m_cfgForm = null;

        /// <summary>
        /// Reset to 0 when the window loads, then set by the action buttons to a
        /// SaleTaxManageUC.PrintingMode value that the caller reads after the dialog closes.
        /// </summary>
        public int M_iResult { get; set; }
        /// <summary>
        /// Decides which action buttons and panels Window_Loaded shows and which function keys in
        /// Window_PreviewKeyDown do anything.
        /// </summary>
        SaleTaxManageUC.PublishMode m_PublishMode;
        /// <summary>
        /// Read only in SEND_EMAIL mode, to pick the panel background, so the caller must set it
        /// before the window loads.
        /// </summary>
        public bool isPublished = false;

        // 외부 사용 함수..
        public string sPname_TaxY = string.Empty;
        /// <summary>
        /// This field and the one above it are copied from txtTaxY/txtTaxN by the ignore and NTS
        /// buttons, but only when the substitute-name setting is on and the box is not empty.
        /// Otherwise they keep their earlier value, which starts as an empty string.
        /// </summary>
        public string sPname_TaxN = string.Empty;

        /// <summary>
        /// Built over m_cfgForm. Most of its save and load calls in this class pass GVar.ConfigPC
        /// or GVar.ConfigDB explicitly as the store to use.
        /// </summary>
        OptionWindowHelper m_help;

        /// <summary>
        /// These three arrays are null until InitMember builds them, and the radio click handlers
        /// pass them to SaveSettingRadioButton. InitMember therefore has to run before any radio
        /// button can be clicked.
        /// </summary>
        private RadioButton[] rDoBillType;
        private RadioButton[] rdoPrnDate;
        private RadioButton[] rdoDealDate;

        /// <summary>
        /// 바로인쇄체크
        /// </summary>
        public bool isImmdYn = false;

        /// <summary>
        /// Set by the caller. When true, the PUBLISH and SETUP modes show the substitute product
        /// names and Last_Setting writes them back to the database config. m_bSingleCust likewise
        /// decides whether the sub-business code controls are enabled and saved.
        /// </summary>
        public bool m_bSumYN = false;
        public bool m_bSingleCust = false;

        /// <summary>
        /// Stores the mode and prepares the config store and helper. None of the controls are
        /// filled here; that waits for Window_Loaded.
        /// </summary>
        public SaleTaxPrintWindow(SaleTaxManageUC.PublishMode _PublishMode)
        {
            InitializeComponent();

            m_PublishMode = _PublishMode;

            m_dbObject = new SaleTaxTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            m_help = new OptionWindowHelper(m_cfgForm);
        }

        #region 윈도우 이벤트
        //윈도우 오픈시
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string _path = string.Empty;

            // Reset so that closing the window without pressing an action button leaves 0 here,
            // not a value from an earlier use.
            M_iResult = 0;

            // If the shared load routine rejects the window, it is closed before any controls are
            // set up.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            #region 공통 설정
            switch (m_PublishMode)
            {
                case SaleTaxManageUC.PublishMode.PUBLISH:       //신규발행
                    Title = Title + "" + Properties.Resources.Str06253;
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
                    // When the option for electronic tax invoices only is on, a new publication
                    // offers neither the no-publish button nor the paper print button.
                    if (GVar.ConfigDB.OptEtaxOnlyYn)
                    {
                        btnIgnorePrint.Visibility = System.Windows.Visibility.Collapsed;
                        btnPaperPrint.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        btnIgnorePrint.Visibility = System.Windows.Visibility.Visible;
                    }

                    btnRecDel.Visibility = System.Windows.Visibility.Collapsed;

                    #region 국세청신고대체상품명

                    // The substitute names are shown only for summed publishing. The usage setting
                    // defaults to "True" when the key is missing, and Convert.ToBoolean throws on
                    // any stored text that is not a boolean.
                    if (m_bSumYN == true)
                    {
                        if (Convert.ToBoolean(GVar.ConfigDB.GetValue("국세청신고될대체상품명사용", "True")))
                        {
                            gbTaxYN.Visibility = System.Windows.Visibility.Visible;
                            txtTaxY.Text = GVar.ConfigDB.GetValue("국세청신고대체상품명(과세)", "");
                            txtTaxN.Text = GVar.ConfigDB.GetValue("국세청신고대체상품명(면세)", "");
                        }
                        else
                        {
                            gbTaxYN.Visibility = System.Windows.Visibility.Collapsed;
                            txtTaxY.Text = "";
                            txtTaxN.Text = "";
                        }
                    }
                    #endregion
                    break;
                // Cancelling offers the DB-delete action and hides the card/cash choice and
                // several panels. dkp_6 and dkp_7 are set to Hidden rather than Collapsed, so they
                // still keep their space in the layout.
                case SaleTaxManageUC.PublishMode.CANCEL:        //발행취소
                    Title = Title + "" + Properties.Resources.Str06254;
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
                    btnIgnorePrint.Visibility = System.Windows.Visibility.Collapsed;
                    btnRecDel.Visibility = System.Windows.Visibility.Visible;

                    chkCard.Visibility = System.Windows.Visibility.Collapsed;
                    chkCash.Visibility = System.Windows.Visibility.Collapsed;
                    dkp_1.Visibility = System.Windows.Visibility.Collapsed;
                    dkp_2.Visibility = System.Windows.Visibility.Collapsed;
                    dkp_4.Visibility = System.Windows.Visibility.Collapsed;                     
                    dkp_5.Visibility = System.Windows.Visibility.Collapsed;
                    dkp_6.Visibility = System.Windows.Visibility.Hidden;
                    dkp_7.Visibility = System.Windows.Visibility.Hidden;
                    break;
                // Setup mode collapses the no-publish, DB-delete, paper, NTS and email buttons, so
                // none of these actions is offered and the window serves as a settings editor.
                case SaleTaxManageUC.PublishMode.SETUP:         //환경설정
                    Title = Title + "" + Properties.Resources.Str06255;
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH);
                    btnIgnorePrint.Visibility = System.Windows.Visibility.Collapsed;
                    btnRecDel.Visibility = System.Windows.Visibility.Collapsed;

                    btnPaperPrint.Visibility = System.Windows.Visibility.Collapsed;
                    btnNtsPrint.Visibility = System.Windows.Visibility.Collapsed;
                    btnEmailPrint.Visibility = System.Windows.Visibility.Collapsed;
                    
                    chkCard.Visibility = System.Windows.Visibility.Collapsed;
                    chkCash.Visibility = System.Windows.Visibility.Collapsed;
                    dkp_1.Visibility = System.Windows.Visibility.Collapsed;
                    dkp_2.Visibility = System.Windows.Visibility.Collapsed;
                    dkp_8.Visibility = System.Windows.Visibility.Collapsed;
                    dkp_9.Visibility = System.Windows.Visibility.Collapsed;
                    dkp_10.Visibility = System.Windows.Visibility.Collapsed;      
                    dkp_4.Visibility = System.Windows.Visibility.Hidden;
                    dkp_5.Visibility = System.Windows.Visibility.Hidden;
                    dkp_6.Visibility = System.Windows.Visibility.Hidden;
                    dkp_7.Visibility = System.Windows.Visibility.Hidden;

                    #region 국세청신고대체상품명

                    if (m_bSumYN == true)
                    {
                        if (Convert.ToBoolean(GVar.ConfigDB.GetValue("국세청신고될대체상품명사용", "True")))
                        {
                            gbTaxYN.Visibility = System.Windows.Visibility.Visible;
                            txtTaxY.Text = GVar.ConfigDB.GetValue("국세청신고대체상품명(과세)", "");
                            txtTaxN.Text = GVar.ConfigDB.GetValue("국세청신고대체상품명(면세)", "");
                        }
                        else
                        {
                            gbTaxYN.Visibility = System.Windows.Visibility.Collapsed;
                            txtTaxY.Text = "";
                            txtTaxN.Text = "";
                        }
                    }
                    #endregion
                    break;

                // Email mode keeps btnEmailPrint visible. The background colour depends on whether
                // the caller marked the invoice as already published.
                case SaleTaxManageUC.PublishMode.SEND_EMAIL:    //이메일 발송 (2016-01-07)
                    Title = Title + "" + Properties.Resources.Str06905;
                    if (isPublished == true)
                        ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
                    else
                        ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);

                    btnIgnorePrint.Visibility = System.Windows.Visibility.Collapsed;
                    btnPaperPrint.Visibility = System.Windows.Visibility.Collapsed;
                    btnNtsPrint.Visibility = System.Windows.Visibility.Collapsed;
                    btnRecDel.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }

            // Added after the mode-specific title, so the title reads as base text, then mode
            // text, then this note in parentheses.
            Title = Title + "(" + Properties.Resources.Str12002 + ")";
            cmbPrinter_lb.Content += "\n(" + Properties.Resources.Str12003 + ")";

            // dkp_11 is shown only when the database user name is one of these three fixed values,
            // and is collapsed for everyone else.
            if (GVar.Db.DbUser == "sample_user_a" || GVar.Db.DbUser == "sample_user_b" || GVar.Db.DbUser == "sample_user_c")
            {

                dkp_11.Visibility = Visibility.Visible;
            }
            else
            {
                dkp_11.Visibility = Visibility.Collapsed;
            }

            // This add-on hides dkp_10 in every mode, after the mode switch has already run.
            if (GVar.ConfigDB.AddonBslube == true)
            {
                dkp_10.Visibility = Visibility.Collapsed;
            }
            #endregion

            #region 공통부분 - 수출용, 면세용, 과세용
            // Order matters: the printer list and the combo item sources must exist before
            // InitMember applies saved selections, and InitMember builds the radio arrays the
            // handlers rely on.
            SetPrint();
            InitMember();
            LoadRecentBookno();

            // Restores the seal picture from the stored URI string. An empty value or a missing
            // file leaves the image empty.
            Image_Fresh(imgSeal, GVar.ConfigPC.GetValue("세금계산서인쇄_도장", ""));
            _path = GVar.ConfigPC.GetValue("세금계산서인쇄_작성일자", "");
            // An empty stored date falls back to today. Any other value is parsed by
            // Convert.ToDateTime, which throws if the text is not a date.
            if (_path == "")
            {
                dtpPrndate.DateTime = System.DateTime.Today;
            }
            else
            {
                dtpPrndate.DateTime = Convert.ToDateTime(_path);
            }

            // The lock flag comes from the form config with a default of "False". bool.Parse
            // accepts only the words True or False, in any letter case.
            chkSetLock.IsChecked = bool.Parse(m_cfgForm.GetValue("세금계산서인쇄_설정잠금", false.ToString()));

            // When locked, the same six groups that chkSetLock_Click disables are disabled here,
            // so the form opens in the locked state.
            if (chkSetLock.IsChecked == true)
            {
                gbPrinter.IsEnabled = false;
                gbPubSetting.IsEnabled = false;
                dpPrnDate.IsEnabled = false;
                gbDealDate.IsEnabled = false;
                gbAccount.IsEnabled = false;
                gbTaxYN.IsEnabled = false;
            }
            #endregion
        }

        //윈도우를 닫기 전에
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Saves the remaining control values before the shared closing routine runs.
            Last_Setting();
            GMod.WindowClosingCommon(this, m_cfgForm);

        }
        #endregion

        #region 단축키
        /// <summary>
        /// Each function key acts only when pressed with no modifier; with a modifier the handler
        /// returns and leaves the key unhandled. F4, F7, F8 and F12 are marked handled even when
        /// the current mode has no matching action, while F5 and F6 do nothing.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;

                    // F4 deletes the DB record only in cancel mode, where btnRecDel is visible.
                    if (m_PublishMode == SaleTaxManageUC.PublishMode.CANCEL)
                        ControlsUtil.PerformClick(btnRecDel);
                    e.Handled = true;
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;

                    // F7 triggers paper printing only in publish or cancel mode.
                    if ((m_PublishMode == SaleTaxManageUC.PublishMode.PUBLISH) || (m_PublishMode == SaleTaxManageUC.PublishMode.CANCEL))
                        ControlsUtil.PerformClick(btnPaperPrint);
                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;

                    // F8 triggers NTS transmission only in publish or cancel mode.
                    if ((m_PublishMode == SaleTaxManageUC.PublishMode.PUBLISH) || (m_PublishMode == SaleTaxManageUC.PublishMode.CANCEL))
                        ControlsUtil.PerformClick(btnNtsPrint);
                    e.Handled = true;
                    break;
                case Key.F12:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;

                    // F12 triggers no-publish only in publish mode, the only mode in which
                    // Window_Loaded can show btnIgnorePrint.
                    if (m_PublishMode == SaleTaxManageUC.PublishMode.PUBLISH)
                        ControlsUtil.PerformClick(btnIgnorePrint);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    break;
                case Key.F6:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    break;
            }

        }
        #endregion

        void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after Window_Loaded has already filled the controls. If the user lacks input
            // authority for SaleTaxManageUC, the window closes, and Window_Closing then saves the
            // settings as usual.
            if (GVar.Auth.CheckAuth("SaleTaxManageUC", AuthorityType.INPUT, false, true, true) == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Saves the values that have no handler saving them on change, such as the font size,
        /// account selection and sub-business code, and repeats several that do. It runs from
        /// Window_Closing on every close, including one without an action button.
        /// </summary>
        private void Last_Setting()
        {
            GVar.ConfigPC.SetValue("세금계산서인쇄_용지선택", cmbPaperStyle.SelectedIndex.ToString());

            if (cmbPrint_Setting.SelectedItem != null)
            {
                // The printer choice is kept in the application's user Settings, not in
                // GVar.ConfigPC, and is saved at once.
                Properties.Settings.Default.Printer_ETax = cmbPrint_Setting.SelectedItem.ToString();
                Properties.Settings.Default.Save();
            }

            // Uses SelectedValue.ToString(), so an office must be selected when the window closes.
            GVar.ConfigPC.SetValue("세금계산서인쇄_사업장설정", cmbOffice.SelectedValue.ToString());

            // cmbFontSize_SelectionChanged stores nothing, so the font size is saved only here.
            GVar.ConfigPC.SetValue("세금계산서인쇄_상품명폰트", cmbFontSize.Text.ToString());
            m_help.SaveSettingComboBoxIndex(cmbSealKind, "세금계산서인쇄_도장종류", GVar.ConfigPC);

            GVar.ConfigPC.SetValue("세금계산서인쇄_한면만인쇄", cmbUpDown.SelectedIndex.ToString());
            GVar.ConfigPC.SetValue("세금계산서인쇄_이메일양식선택", cmbForm_email.SelectedIndex.ToString());

            #region 국세청신고대체상품명

            // The substitute names go to the shared database config, under the same condition that
            // made Window_Loaded show them.
            if ((m_bSumYN == true) && (Convert.ToBoolean(GVar.ConfigDB.GetValue("국세청신고될대체상품명사용", "True"))))
            {
                GVar.ConfigDB.SetValue("국세청신고대체상품명(과세)", this.txtTaxY.Text);
                GVar.ConfigDB.SetValue("국세청신고대체상품명(면세)", this.txtTaxN.Text);
            }

            #endregion

            // 세금계산서회계_세무구분(매출) (2016-06-21)
            GVar.ConfigPC.SetValue("세금계산서회계_세무구분(매출)", this.cmbTaxclassification.SelectedValue.ToString());


            // The sub-business code is kept only when a single customer is selected and the apply
            // flag is on. In this read, a missing flag counts as "True".
            if (m_bSingleCust == true && Convert.ToBoolean(GVar.ConfigPC.GetValue("세금계산서_종사업장적용", "True")) == true)
            {
                GVar.ConfigPC.SetValue("세금계산서_종사업장코드", txtSubSn.Text);
            }
        }

        #region 버튼 - 미발행
        private void btnIgnorePrint_Click(object sender, RoutedEventArgs e)
        {
            // The substitute names are handed to the caller only when the feature is on, and an
            // empty box leaves the earlier value in place.
            if (Convert.ToBoolean(GVar.ConfigDB.GetValue("국세청신고될대체상품명사용", "True")))
            {
                if (txtTaxY.Text != "")
                {
                    sPname_TaxY = txtTaxY.Text;
                }
                if (txtTaxN.Text != "")
                {
                    sPname_TaxN = txtTaxN.Text;
                }
            }


            M_iResult = (int)SaleTaxManageUC.PrintingMode.NONE;
            // Setting DialogResult closes a window opened with ShowDialog, and the caller then
            // reads M_iResult.
            DialogResult = true;
        }
        #endregion

        #region 버튼 - DB삭제
        private void btnRecDel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog with the DB-delete result. The substitute names are not copied for
            // this action.
            M_iResult = (int)SaleTaxManageUC.PrintingMode.DELETE_DB;
            DialogResult = true;
        }
        #endregion

        #region 버튼 - 종이인쇄전용
        private void btnPaperPrint_Click(object sender, RoutedEventArgs e)
        {
            // Paper printing does not copy the substitute names into sPname_TaxY/sPname_TaxN,
            // unlike the no-publish and NTS buttons.
            M_iResult = (int)SaleTaxManageUC.PrintingMode.PAPER_PRINT;
            DialogResult = true;
        }
        #endregion

        #region 버튼 - 전송전용
        private void btnNtsPrint_Click(object sender, RoutedEventArgs e)
        {

            // Same copy rule as btnIgnorePrint_Click: a name is taken only when the feature is on
            // and the box has text.
            if (Convert.ToBoolean(GVar.ConfigDB.GetValue("국세청신고될대체상품명사용", "True")))
            {
                if (txtTaxY.Text != "")
                {
                    sPname_TaxY = txtTaxY.Text;
                }
                if (txtTaxN.Text != "")
                {
                    sPname_TaxN = txtTaxN.Text;
                }
            }

            M_iResult = (int)SaleTaxManageUC.PrintingMode.ONLY_TRANSMIT;
            DialogResult = true;
        }
        #endregion

        #region 버튼 - 이메일 출력 (2016-01-07)
        /// <summary>
        /// 전송 버튼
        /// </summary>
        private void btnEmailPrint_Click(object sender, RoutedEventArgs e)
        {
            // The result is set, but DialogResult is not, so the window stays open after the
            // message.
            M_iResult = (int)SaleTaxManageUC.PrintingMode.EMAIL_TRANSMIT;

            MessageBox.Show("현재 사용할 수 없는 기능입니다.", Properties.Resources.Str01055);
        }
        #endregion

        #region 체크버튼
        private void chkSMS_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkSMS, "세금계산서인쇄_SMS발송", GVar.ConfigPC);
        }

        private void chkSeal_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkSeal, "세금계산서인쇄_도장인쇄여부", GVar.ConfigPC);
            // The seal kind can be chosen only while seal printing is checked, the same rule
            // InitMember applies at load.
            if (chkSeal.IsChecked==true)
            {
                 cmbSealKind.IsEnabled = true;
            }
            else
            {
                cmbSealKind.IsEnabled = false;
            }
        }

        private void chkLoginOCode_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other checkbox handlers, this save passes no store argument. InitMember
            // reads the same key from m_cfgForm.
            m_help.SaveSettingCheckBox(chkLoginOCode, "세금계산서인쇄_항상로그인사업장");
            if(chkLoginOCode.IsChecked==true)
            {
                // Forces the office to the login office and locks the combo. Unchecking only
                // unlocks it and leaves the current selection in place.
                cmbOffice.SelectedValue = GVar.LoginUser.OfficeCode;
                cmbOffice.IsEnabled = false;
            }
            else
            {
                cmbOffice.IsEnabled = true;
            }
        }

        private void chkFreeTaxForm_Click(object sender, RoutedEventArgs e)
        {
            // Writes the key directly and then again through the helper, both to GVar.ConfigPC.
            GVar.ConfigPC.SetValue("세금계산서인쇄_면세양식", chkFreeTaxForm.IsChecked.ToString());
            m_help.SaveSettingCheckBox(chkFreeTaxForm, "세금계산서인쇄_면세양식", GVar.ConfigPC);
        }

        private void chkSkipPreview_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkSkipPreview, "세금계산서인쇄_미리보기생략", GVar.ConfigPC);
        }

        private void chkPrnSerial_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkPrnSerial, "세금계산서인쇄_일련번호인쇄", GVar.ConfigPC);
        }

        private void chkPrnBookNo_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkPrnBookNo, "세금계산서인쇄_책번호인쇄", GVar.ConfigPC);
        }

        private void chkSelMail_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkSelMail, "세금계산서인쇄_메일선택", GVar.ConfigPC);
        }

        private void chkZeroTaxForm_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkZeroTaxForm, "세금계산서인쇄_영세발행", GVar.ConfigPC);
        }

        private void chkCPPrn_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkCPPrn, "세금계산서인쇄_공급자정보인쇄", GVar.ConfigPC);
        }

        private void chkDamDang_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkDamDang, "세금계산서인쇄_담당자인쇄", GVar.ConfigPC);
        }

        private void chkDamDangConfirmation_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkDamDangConfirmation, "세금계산서인쇄_공급받는자확인생략", GVar.ConfigPC);
        }

        private void chk_Phone_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chk_Phone, "세금계산서인쇄_공급자", GVar.ConfigPC);
        }

        private void chkTaxZero_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkTaxZero, "세금계산서인쇄_부가세0표시", GVar.ConfigPC);
        }

        private void chkBottomMagin_Click(object sender, RoutedEventArgs e)
        {

            m_help.SaveSettingCheckBox(chkBottomMagin, "세금계산서인쇄_하단여백보정", GVar.ConfigPC);
        }

        private void chkPrintBigo_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkPrintBigo, "세금계산서인쇄_비고표기", GVar.ConfigPC);

            if (chkPrintBigo.IsChecked == true)
            {
                chkPrintETaxRemarks.IsEnabled = true;
            }
            else
            {
                chkPrintETaxRemarks.IsEnabled = false;
            }
        }

        private void chkDetDateExcept_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkDetDateExcept, "세금계산서인쇄_거래일자표기안함", GVar.ConfigPC);
        }

        private void chkBigoBankbookYn_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkBigoBankbookYn, "세금계산서인쇄_계좌표기", GVar.ConfigPC);
        }

        private void chkUseSaleBigo_Click(object sender, RoutedEventArgs e)
        {
            // In immediate-print mode InitMember forces this box off and disables it. Returning
            // here keeps that forced state from replacing the stored preference.
            if (isImmdYn)
            {
                return;
            }
            m_help.SaveSettingCheckBox(chkUseSaleBigo, "세금계산서인쇄_매출비고표기", GVar.ConfigPC);
        }

        private void chkEtaxType_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkEtaxType, "세금계산서인쇄_외 몇건으로 표기", GVar.ConfigPC);
        }

        private void chkPrnDateCust_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkPrnDateCust, "세금계산서인쇄_작성일자임의지정", GVar.ConfigPC);

            // The manual print date is editable only while custom print date is checked, the same
            // rule InitMember applies at load.
            if (chkPrnDateCust.IsChecked == true)
            {
                dtpPrndate.IsEnabled = true;
            }
            else
            {
                dtpPrndate.IsEnabled = false;
            }
        }

        private void chkDealDateCust_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 콤보 이벤트
        private void cmbPaperStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When nothing was deselected, the change is the first selection being applied while
            // loading. Returning here avoids writing back the value that was just read.
            if (e.RemovedItems.Count == 0)
                return;

            m_help.SaveSettingComboBoxIndex(cmbPaperStyle, "세금계산서인쇄_용지선택", GVar.ConfigPC);
        }

        private void cmbUpDown_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_help.SaveSettingComboBoxIndex(cmbUpDown, "세금계산서인쇄_한면만인쇄", GVar.ConfigPC);
        }

        private void cmbSealKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            m_help.SaveSettingComboBoxIndex(cmbSealKind, "세금계산서인쇄_도장종류", GVar.ConfigPC);
        }

        private void cmbPrint_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            // The printer is saved to application Settings as soon as it changes, and again in
            // Last_Setting.
            if (cmbPrint_Setting.SelectedItem != null)
            {
                Properties.Settings.Default.Printer_ETax = cmbPrint_Setting.SelectedItem.ToString();
                Properties.Settings.Default.Save();
            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // Saves the selected value, not the index, so the office is found again by its code
            // even if the list order changes.
            m_help.SaveSettingComboBox(cmbOffice, "세금계산서인쇄_사업장설정", GVar.ConfigPC);
        }

        private void cmbFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing is saved here; Last_Setting stores the font size text when the window
            // closes.
            if (e.RemovedItems.Count == 0)
                return;
        }

        //-------------------------------------------------------------------------
        // 통장번호
        //-------------------------------------------------------------------------
        private void cmbBBookNo_LostFocus(object sender, RoutedEventArgs e)
        {
            // Whatever is in the editable combo when it loses focus is recorded as the most recent
            // account.
            InsertRecentBookno(cmbBBookNo.Text);
        }

        /// <summary>
        /// Recent accounts are stored under keys ending in _office_1, _office_2, and so on, with
        /// slot 1 the most recent; the first empty slot ends the list. The first loop finds the
        /// slot holding the same value, or stops at the first empty slot. The second loop moves
        /// each entry down one slot until it overwrites that duplicate, meets an empty slot, or
        /// reaches slot 11. The new value then goes into slot 1.
        /// </summary>
        private void InsertRecentBookno(string _sValue)
        {
            // If the value is already the most recent entry, nothing changes.
            if (_sValue == GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", ""))
                return;


            #region ""가 나올 때 까지 순회
            int newPos;

            string curFieldData = string.Empty;
            string lastFieldData = string.Empty;

            int duplicateFieldPos = 0;

            newPos = 0;
            // Example: slots A,B,C and value B. Slot 1 is A, slot 2 matches, so duplicateFieldPos
            // becomes 2. With value D, slot 4 is empty, so the loop stops with duplicateFieldPos
            // still 0.
            do
            {
                newPos++;

                curFieldData = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_" + newPos.ToString(), "");
                if (curFieldData == "")
                    break;
                if (curFieldData == _sValue)
                {
                    duplicateFieldPos = newPos;
                    break;
                }
            }
            while (true);
            #endregion

            #region 이전 최근값을 다른 숫자로 옮김
            newPos = 1;
            lastFieldData = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", "");
            // Example with A,B,C and value B: newPos 2 takes A into slot 2 and the loop stops
            // because newPos equals 2, giving B,A,C after slot 1 is written. With D and no
            // duplicate, A, B and C move to slots 2 to 4 and the empty slot 5 ends the loop. When
            // slot 11 is written the loop stops, so at most 11 slots are filled and the old slot
            // 11 value is dropped.
            do
            {
                newPos++;

                curFieldData = lastFieldData;
                if (curFieldData == "")
                    break;
                lastFieldData = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_" + newPos.ToString(), "");
                GVar.ConfigPC.SetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_" + newPos.ToString(), curFieldData);
            }
            while ((newPos != duplicateFieldPos) && (newPos < 11));
            #endregion

            #region 최근값을 기록
            // Written last, after the shift has freed slot 1.
            GVar.ConfigPC.SetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", _sValue);
            #endregion
        }

        /// <summary>
        /// Rebuilds the account list: first the stored recent accounts from slots 1 to 11, then,
        /// when bank loading is on, the login office's bank accounts not already listed. Because
        /// recent entries come first, item index i matches slot i+1, which btnDelBankBook_Click
        /// relies on.
        /// </summary>
        private void LoadRecentBookno()
        {
            int newPos;
            string curFieldData;
            string strData = string.Empty;
            string dtfilter = string.Empty;

            cmbBBookNo.Items.Clear();
            newPos = 0;
            do
            {
                newPos++;

                curFieldData = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_" + newPos.ToString(), "");
                if (curFieldData == "")
                {
                    break;
                }

                cmbBBookNo.Items.Add(new BankItem() { name = curFieldData, bankbookYn = false });
                // Each entry is quoted for the SQL NOT IN list, doubling backslashes and single
                // quotes. For entries A and B this builds "'A' ,'B' ,".
                dtfilter = dtfilter + "'" + curFieldData.Replace("\\", "\\\\").Replace("'", "''") + "' ,";
            }
            while (newPos < 11);

            // The setting is compared with the exact text "True", so only that form enables bank
            // loading.
            if(GVar.ConfigPC.GetValue("은행계좌번호불러오기", false.ToString())==true.ToString())
            {
                if(dtfilter.Length>0)
                {
                    // Drops the final comma, so "'A' ,'B' ," becomes "'A' ,'B' " before it is
                    // placed inside NOT IN ( ).
                    dtfilter = dtfilter.Substring(0, dtfilter.Length - 1);
                }

                // The display text is bank alias, account name and account number joined by
                // spaces. The same expression is used in the NOT IN filter so that accounts
                // already in the recent list are not added twice.
                strData = " SELECT concat(b.bankalias,' ',a.name, ' ', a.acntnumber) AS name FROM bankbook as a  ";
                strData = strData + " INNER JOIN bank as b on a.bankcode = b.code  ";
                strData = strData + " WHERE a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                // Only accounts of the login office that are not hidden are listed, ordered by
                // nidx.
                strData = strData + " AND a.hidden = 0";
                if(dtfilter.Length>0)
                {
                    strData = strData + " AND concat(b.bankalias,' ',a.name, ' ', a.acntnumber) NOT IN ( " + dtfilter + ")";
                }
                strData = strData + " ORDER BY a.nidx ";

                DataTable dt = GVar.Db.GetDataTable(strData, true, false);

                if(dt!=null&&dt.Rows.Count>0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Rows from the bank table are marked bankbookYn = true, which keeps
                        // btnDelBankBook_Click from removing them.
                        cmbBBookNo.Items.Add(new BankItem() { name = dt.Rows[i]["name"].ToString(), bankbookYn = true });
                    }

                }
            }

            // Selects the first entry, which is the most recent stored account when any exist.
            cmbBBookNo.SelectedIndex = 0;
        }

        private void btnDelBankBook_Click(object sender, RoutedEventArgs e)
        {
            int currentIdx = cmbBBookNo.SelectedIndex;
            if (currentIdx == -1)
                return;

            BankItem bank = cmbBBookNo.Items[currentIdx] as BankItem;

            // Only entries from the recent list can be removed; bank-loaded rows, or an item that
            // is not a BankItem, are refused.
            if(bank==null||bank.bankbookYn)
            {
                MsgBox.ShowInformation("은행계좌정보에서 불러온 계좌는 삭제할 수 없습니다.", Properties.Resources.Str01055);
                return;
            }

            cmbBBookNo.Items.RemoveAt(currentIdx);

            int newPos;
            string lastFieldData;
            // Combo index i is stored in slot i+1. Each later slot is copied one step back, and
            // the last filled slot is deleted. Example: slots A,B,C, deleting B at index 1: slot 2
            // gets C, then slot 4 is empty, so slot 3 is deleted, leaving A,C.
            newPos = currentIdx;
            do
            {
                newPos++;
                lastFieldData = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_" + (newPos + 1).ToString(), "");
                if (lastFieldData == "")
                {
                    GVar.ConfigPC.DeleteKey("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_" + newPos.ToString());
                    break;
                }
                GVar.ConfigPC.SetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_" + newPos.ToString(), lastFieldData);
            }
            while (newPos < 11);

            MessageBox.Show(Properties.Resources.Str06258, Properties.Resources.Str01055);

            // Selection goes back to the first entry after the shift.
            cmbBBookNo.SelectedIndex = 0;


        }
        #endregion

        #region 라디오버튼 이벤트
        private void rdoBillType_Charge_Click(object sender, RoutedEventArgs e)
        {
            // Both bill-type radios save the whole group, so the stored value reflects whichever
            // one is now checked.
            m_help.SaveSettingRadioButton(rDoBillType, "세금계산서인쇄_청구/영수rdo", GVar.ConfigPC);
        }

        private void rdoBillType_Receipt_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingRadioButton(rDoBillType, "세금계산서인쇄_청구/영수rdo", GVar.ConfigPC);
        }

        private void rdoPrnDate_Empty_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingRadioButton(rdoPrnDate, "세금계산서인쇄_작성일자rdo", GVar.ConfigPC);
            // With an empty print date, dkp_6 is disabled; the visible and year-month choices
            // enable it.
            dkp_6.IsEnabled = false;
        }

        private void rdoPrnDate_Visible_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingRadioButton(rdoPrnDate, "세금계산서인쇄_작성일자rdo", GVar.ConfigPC);
            dkp_6.IsEnabled = true;
        }

        private void rdoPrnDate_Ym_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingRadioButton(rdoPrnDate, "세금계산서인쇄_작성일자rdo", GVar.ConfigPC);
            dkp_6.IsEnabled = true;
        }

        private void rdoDealDate_Empty_Click(object sender, RoutedEventArgs e)
        {
            // The deal-date radios save their group the same way, with no other control depending
            // on them.
            m_help.SaveSettingRadioButton(rdoDealDate, "세금계산서인쇄_거래일자rdo", GVar.ConfigPC);
        }

        private void rdoDealDate_Visible_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingRadioButton(rdoDealDate, "세금계산서인쇄_거래일자rdo", GVar.ConfigPC);
        }

        private void rdoDealDate_Ym_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingRadioButton(rdoDealDate, "세금계산서인쇄_거래일자rdo", GVar.ConfigPC);
        }
        #endregion

        #region 도장 이벤트
        private void btnSeal_Click(object sender, RoutedEventArgs e)
        {
            // The popup either asks to delete the seal or to choose a new one. A false
            // DialogResult means it was cancelled and nothing changes.
            SealSavePopUpWindow popup = new SealSavePopUpWindow(1);
            popup.Owner = this;
            popup.ShowDialog();

            if (popup.DialogResult == false)
                return;

            if (popup.m_DelYn == true)
            {
                // On delete, only the shown image and the button Tag are cleared here; the stored
                // seal key is left unchanged in this branch.
                TableBase.BlobToImage(null, imgSeal);
                imgSeal.Source = null;
                btnSeal.Tag = string.Empty;
            }
            else
            {
                Image_Serch(imgSeal);
                // After a new image is picked, the string form of its source is stored, and
                // Image_Fresh later parses it as a Uri.
                GVar.ConfigPC.SetValue("세금계산서인쇄_도장", Image_Save_Check(imgSeal));
            }
        }

        private void btnSeal_View_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no seal is loaded.
            if (imgSeal.Source == null)
                return;

            Image_expand(imgSeal.Source.ToString());
        }

        private void Image_Fresh(Image _img, string _data)
        {
            // An empty stored value means no seal.
            if (_data == (string.Empty))
                return;

            // The stored text must be an absolute URI, otherwise the Uri constructor throws. A
            // file that no longer exists leaves the image unchanged.
            Uri path = new Uri(_data);
            if (System.IO.File.Exists(path.LocalPath.ToString()) == false)
                return;

            BitmapImage image2 = new BitmapImage(path);
            _img.Source = image2;
        }

        private string Image_Save_Check(Image _img)
        {
            // Returns an empty string when no image is shown, otherwise the string form of the
            // image source.
            string _iResult = string.Empty;

            if (_img.Source == null)
                _iResult = string.Empty;
            else
                _iResult = _img.Source.ToString();

            return _iResult;
        }

        private void Image_Serch(Image _img)
        {
            Microsoft.Win32.OpenFileDialog op = new Microsoft.Win32.OpenFileDialog();
            op.FileName = "Images";
            op.DefaultExt = ".jpg";
            op.Filter = "Pictures (*.jpg;*.gif;*.png;*.bmp)|*.jpg;*.gif;*png;*bmp";

            if (op.ShowDialog() == true)
            {
                string tmpFileName = op.FileName;
                string errText;

                // A limit of 16384 bytes is passed to the read. A null result stops the import and
                // shows the error text that the call returned.
                long file_size_limit = 16384L;
                if (MjLib.FileDir.ReadFileAllBytes(tmpFileName, out errText, file_size_limit) == null)
                {
                    MessageBox.Show(errText);
                    return;
                }

                BitmapImage image2 = new BitmapImage();
                // The image is loaded between BeginInit and EndInit and then frozen, making it
                // read-only.
                image2.BeginInit();
                image2.UriSource = new Uri(tmpFileName);
                image2.EndInit();
                image2.Freeze();
                _img.Source = image2;
            }
        }

        private void Image_expand(string _path)
        {
            // Hands the path to the shell, which opens it with the program registered for that
            // file type.
            Process.Start(_path);
        }
        #endregion

        private void chkCard_Click(object sender, RoutedEventArgs e)
        {
            // Card and cash exclude each other, and checking either disables NTS transmission.
            // Unchecking the checked one enables it again; because checking one always clears the
            // other, that leaves neither checked.
            if (chkCard.IsChecked == true)
            {
                chkCash.IsChecked = false;
                btnNtsPrint.IsEnabled = false;
            }
            else
            {
                btnNtsPrint.IsEnabled = true;
            }
        }

        private void chkCash_Click(object sender, RoutedEventArgs e)
        {
            if (chkCash.IsChecked == true)
            {
                chkCard.IsChecked = false;
                btnNtsPrint.IsEnabled = false;
            }
            else
            {
                btnNtsPrint.IsEnabled = true;
            }
        }

        private void btnPaperSample_Click(object sender, RoutedEventArgs e)
        {
            // Opens a fixed web page through the shell's default browser.
            Process.Start(@"http://shop.example/html/millennium/buypaper.php?category_code=07");
        }

        private void btnMargin_Click(object sender, RoutedEventArgs e)
        {
            SaleTaxMarginWindow smw = new SaleTaxMarginWindow("SaleTaxPrintWindow");
            // The margin window is owned by this window's owner, not by this window.
            smw.Owner = this.Owner;
            if (smw.ShowDialog() == true)
            {
                // Top and left margins are stored exactly as typed, only after the margin window
                // closes with true. A cancel saves nothing.
                GVar.ConfigPC.SetValue("세금계산서인쇄_위쪽여백", smw.txtUpMargin.Text);
                GVar.ConfigPC.SetValue("세금계산서인쇄_왼쪽여백", smw.txtLeftMargin.Text);
                FloatMsg.Show(Properties.Resources.Str06259, this, false, 1000);
            }
            else
            {
                return;
            }
        }

        private void dtpPrndate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // A cleared date is not saved. Otherwise the value's string form is stored, and
            // Window_Loaded parses it back with Convert.ToDateTime.
            if (dtpPrndate.EditValue == null)
            {
                return;
            }
            else
            {
                GVar.ConfigPC.SetValue("세금계산서인쇄_작성일자", dtpPrndate.EditValue.ToString());
            }
        }

        private void dtpDealdate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
        }

        private void chkInsMinusSale_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkInsMinusSale, "세금계산서인쇄_기재사항정정매출등록", GVar.ConfigPC);
        }

        private void chkPrintConstrt_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkPrintConstrt, "세금계산서인쇄_프로젝트명출력", GVar.ConfigPC);
        }

        private void chkCheckCrnYn_Click(object sender, RoutedEventArgs e)
        {
            // Stored in the shared database config, so the closed-business check applies to every
            // PC, as the help text in btnCheckCrnYn_Click says.
            m_help.SaveSettingCheckBox(chkCheckCrnYn, "전자세금계산서_폐업자유무확인", GVar.ConfigDB);
        }

        private void btnCheckCrnYn_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("해당기능은 전자세금계산서 발행시\n\n공급자/공급받는자 사업장 상태를\n\n국세청홈텍스에 실시간 체크 후 [폐업사업장]\n\n또는 [잘못된 사업장번호] 인 경우\n\n전자세금계산서 발행을 제외하는 기능입니다.\n\n주민등록번호를 통한 사업장 폐업 확인은 불가합니다.\n\n※ 해당기능은 공통 설정 입니다.", Properties.Resources.Str01055);
        }

        private void btnBigoBankbookYn_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("전표비고출력 설정과 같이 체크 시 적용되고,\n\n환경설정 하단에 입력한 계좌번호를 인쇄합니다.", Properties.Resources.Str01055);
        }

        private void chkPrintETaxRemarks_Click(object sender, RoutedEventArgs e)
        {
            // This option is enabled only while chkPrintBigo is checked, and it is saved on its
            // own key.
            m_help.SaveSettingCheckBox(chkPrintETaxRemarks, "세금계산서인쇄_전자비고표기", GVar.ConfigPC);
        }

        private void chkShowSingleProdInfo_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkShowSingleProdInfo, "집계발행상품한건수량_단가표기", GVar.ConfigPC);
        }

        private void chkZipcode_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkZipcode, "세금계산서_우편번호생략", GVar.ConfigPC);
        }

        //2016-01-08
        private void chkPrintETaxCompAliasYn_Click(object sender, RoutedEventArgs e)
        {
            // Also stored in the shared database config rather than per PC.
            m_help.SaveSettingCheckBox(chkPrintETaxCompAliasYn, "세금계산서인쇄_공급받는자약칭전송", GVar.ConfigDB);
        }

        //이메일 양식 폼
        private void cmbForm_email_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            // Same first-selection guard as the other combos, so loading the saved index does not
            // write it back.
            if (e.RemovedItems.Count == 0)
                return;
            m_help.SaveSettingComboBoxIndex(cmbForm_email, "세금계산서인쇄_이메일양식선택", GVar.ConfigPC);
        }

        // 세무구분 (환경설정)
        private void cmbTaxclassification_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (e.RemovedItems.Count == 0)
                return;

            // Saved by selected value; Last_Setting saves the same key again on close.
            m_help.SaveSettingComboBox(cmbTaxclassification, "세금계산서회계_세무구분(매출)", GVar.ConfigPC);
        }

        // 세무구분 콤보박스필터
        private static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            string addPrjOrder = string.Empty;

                // Rows of code_dictionary in category 30 whose code is 0 or below 20, ordered by
                // code, with code as the value and name as the display text.
                return new J3Main.Modules.FillComboBoxUtil.FillComboBoxData
                {
                    TableName = "code_dictionary",
                    ValueField = "code",
                    DisplayField = "name",
                    SqlWhere = "cate_code = 30 AND (code = 0 OR code < 20)",
                    SqlOrderBy = "code"
                };
        }

        private void btnSetBankbookHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("계좌번호 선택시 로그인된 소속 사업장의 \r\n은행 계좌번호를 불러오는 기능입니다. ", Properties.Resources.Str01055);
        }

        private void chkSetBankbook_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Passes the sender and a fixed tag string to GMod.MsgDevelopmentNumber on every mouse
            // move.
            GMod.MsgDevelopmentNumber(sender, "#21706");
        }

        private void chkSetBankbook_Click(object sender, RoutedEventArgs e)
        {
            // The flag must be saved first, because LoadRecentBookno reads it from GVar.ConfigPC,
            // not from the checkbox. The reload then adds or removes the bank accounts at once.
            m_help.SaveSettingCheckBox(chkSetBankbook, "은행계좌번호불러오기", GVar.ConfigPC);
            LoadRecentBookno();
        }

        private void btnSubSn_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("※ 세금계산서 발행 시 종사업장 코드 적용 안내 \r\n\r\n* 거래처 1건 선택 시 \r\n인쇄 설정에서 '종사업장' 항목 체크 여부에 따라 다르게 반영됩니다.\r\n\r\n- 체크 시 : 환경설정에 등록된 종사업장 번호 적용 \r\n- 체크 해제 시 : 거래처 정보에 등록된 종사업장 번호 적용\r\n\r\n* 여러 거래처 동시 선택 시 \r\n환경설정에 등록된 종사업장 코드는 적용되지 않습니다.", Properties.Resources.Str01055);
        }

        private void chkSubSn_Click(object sender, RoutedEventArgs e)
        {
            m_help.SaveSettingCheckBox(chkSubSn, "세금계산서_종사업장적용", GVar.ConfigPC);

            // The sub-business code can be typed only while the apply box is checked.
            if (chkSubSn.IsChecked == true)
            {
                txtSubSn.IsEnabled = true;
            }
            else
            {
                txtSubSn.IsEnabled = false;
            }
        }

        private void chkSetLock_Click(object sender, RoutedEventArgs e)
        {
            // The lock flag goes to the form config, where Window_Loaded reads it on the next
            // open.
            m_cfgForm.SetValue("세금계산서인쇄_설정잠금", chkSetLock.IsChecked.ToString());

            // Locking disables the same six groups as Window_Loaded, and unlocking enables all six
            // again.
            if (chkSetLock.IsChecked == true)
            {
                gbPrinter.IsEnabled = false;
                gbPubSetting.IsEnabled = false;
                dpPrnDate.IsEnabled = false;
                gbDealDate.IsEnabled = false;
                gbAccount.IsEnabled = false;
                gbTaxYN.IsEnabled = false;
            }
            else
            {
                gbPrinter.IsEnabled = true;
                gbPubSetting.IsEnabled = true;
                dpPrnDate.IsEnabled = true;
                gbDealDate.IsEnabled = true;
                gbAccount.IsEnabled = true;
                gbTaxYN.IsEnabled = true;
            }
        }
        #region private method
        private void InitMember()
        {
            // The combo items must be filled before the saved selections below can be applied by
            // value or index.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbTaxclassification, GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);

            // 도장선택
            List<KeyValuePair<string, string>> comboItems = new List<KeyValuePair<string, string>>();
            // Two seal kinds, keyed "0" and "1". The saved index defaults to "0".
            comboItems.Add(new KeyValuePair<string, string>("0", Properties.Resources.Str06256));
            comboItems.Add(new KeyValuePair<string, string>("1", Properties.Resources.Str06257));
            cmbSealKind.DisplayMemberPath = "Value";
            cmbSealKind.SelectedValuePath = "Key";
            cmbSealKind.ItemsSource = comboItems;

            // 상품폰트
            cmbFontSize.ItemsSource = null;
            List<KeyValuePair<string, string>> comboItems2 = new List<KeyValuePair<string, string>>();


            // Font sizes 7 to 12, with key and display text equal. The saved value defaults to
            // "11".
            comboItems2.Add(new KeyValuePair<string, string>("7", "7"));
            comboItems2.Add(new KeyValuePair<string, string>("8", "8"));
            comboItems2.Add(new KeyValuePair<string, string>("9", "9"));
            comboItems2.Add(new KeyValuePair<string, string>("10", "10"));
            comboItems2.Add(new KeyValuePair<string, string>("11", "11"));
            comboItems2.Add(new KeyValuePair<string, string>("12", "12"));

            cmbFontSize.DisplayMemberPath = "Value";
            cmbFontSize.SelectedValuePath = "Key";
            cmbFontSize.ItemsSource = comboItems2;

            m_help.LoadSettingComboBoxIndex(cmbSealKind, "세금계산서인쇄_도장종류", "0", GVar.ConfigPC);

            // 항상로그인사업장
            if (m_cfgForm.GetValue("세금계산서인쇄_항상로그인사업장", false.ToString()) == false.ToString())
            {
                m_help.LoadSettingComboBox(cmbOffice, "세금계산서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString(), GVar.ConfigPC);
                cmbOffice.IsEnabled = true;
                chkLoginOCode.IsChecked = false;
            }
            else
            {
                cmbOffice.SelectedValue = GVar.LoginUser.OfficeCode;
                cmbOffice.IsEnabled = false;
                chkLoginOCode.IsChecked = true;
            }
            
            // The checkbox is loaded again through the helper after being set directly above, so
            // its final state comes from this call.
            m_help.LoadSettingCheckBox(chkLoginOCode, "세금계산서인쇄_항상로그인사업장");
            m_help.LoadSettingCheckBox(chkSMS, "세금계산서인쇄_SMS발송",false,GVar.ConfigPC);
            
            m_help.LoadSettingCheckBox(chkSeal, "세금계산서인쇄_도장인쇄여부",false, GVar.ConfigPC);
            // Seal kind follows the seal checkbox, as in chkSeal_Click.
            if (chkSeal.IsChecked==true)
            {
                cmbSealKind.IsEnabled = true;
            }
            else
            {
                cmbSealKind.IsEnabled = false;
            }
            m_help.LoadSettingCheckBox(chkSkipPreview, "세금계산서인쇄_미리보기생략",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkPrnSerial, "세금계산서인쇄_일련번호인쇄",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkPrnBookNo, "세금계산서인쇄_책번호인쇄",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkSelMail, "세금계산서인쇄_메일선택",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkZeroTaxForm, "세금계산서인쇄_영세발행",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkCPPrn, "세금계산서인쇄_공급자정보인쇄",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkDamDang, "세금계산서인쇄_담당자인쇄",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkDamDangConfirmation, "세금계산서인쇄_공급받는자확인생략", false, GVar.ConfigPC); 
            m_help.LoadSettingCheckBox(chk_Phone, "세금계산서인쇄_공급자",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkTaxZero, "세금계산서인쇄_부가세0표시",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkBottomMagin, "세금계산서인쇄_하단여백보정",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkPrintBigo, "세금계산서인쇄_비고표기",false, GVar.ConfigPC);
            // The e-remarks option is enabled from the remarks box before its own saved value is
            // loaded.
            if (chkPrintBigo.IsChecked==true)
            {
                chkPrintETaxRemarks.IsEnabled = true;
            }
            else
            {
                chkPrintETaxRemarks.IsEnabled = false;
            }
            m_help.LoadSettingCheckBox(chkPrintETaxRemarks, "세금계산서인쇄_전자비고표기",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkDetDateExcept, "세금계산서인쇄_거래일자표기안함",false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkBigoBankbookYn, "세금계산서인쇄_계좌표기",false, GVar.ConfigPC);

            // Immediate printing forces sale remarks off and disables the box. Its stored value is
            // neither loaded nor, because of the guard in chkUseSaleBigo_Click, overwritten.
            if (isImmdYn)
            {
                chkUseSaleBigo.IsEnabled = false;
                chkUseSaleBigo.IsChecked = false;
            }
            else
            {
                chkUseSaleBigo.IsEnabled = true;
                m_help.LoadSettingCheckBox(chkUseSaleBigo, "세금계산서인쇄_매출비고표기",false, GVar.ConfigPC);
            }
            
            //2016-01-08
            m_help.LoadSettingCheckBox(chkPrintETaxCompAliasYn, "세금계산서인쇄_공급받는자약칭전송", false, GVar.ConfigDB);
            m_help.LoadSettingCheckBox(chkEtaxType, "세금계산서인쇄_외 몇건으로 표기",false, GVar.ConfigPC);

            // Both branches load the checkbox the same way; only the date editor's enabled state
            // differs. It is enabled exactly when the stored flag is "True".
            if (GVar.ConfigPC.GetValue("세금계산서인쇄_작성일자임의지정", false.ToString()) == false.ToString())
            {
                dtpPrndate.IsEnabled = false;
                m_help.LoadSettingCheckBox(chkPrnDateCust, "세금계산서인쇄_작성일자임의지정", false, GVar.ConfigPC);
            }
            else
            {
                dtpPrndate.IsEnabled = true;
                m_help.LoadSettingCheckBox(chkPrnDateCust, "세금계산서인쇄_작성일자임의지정", false, GVar.ConfigPC);
            }
            
            m_help.LoadSettingComboBoxIndex(cmbPaperStyle, "세금계산서인쇄_용지선택", "0", GVar.ConfigPC);
            m_help.LoadSettingComboBox(cmbFontSize, "세금계산서인쇄_상품명폰트", "11", GVar.ConfigPC);

            // Each radio array is built just before its saved selection is loaded, and the click
            // handlers then reuse it.
            rDoBillType = new RadioButton[] { rdoBillType_Charge, rdoBillType_Receipt };
            m_help.LoadSettingRadioButton(rDoBillType, "세금계산서인쇄_청구/영수rdo", "0", GVar.ConfigPC);

            if (rdoPrnDate_Empty.IsChecked == true)
            {
                dkp_6.IsEnabled = false;
            }
            else
            {
                dkp_6.IsEnabled = true;
            }
            rdoPrnDate = new RadioButton[] { rdoPrnDate_Visible, rdoPrnDate_Empty, rdoPrnDate_Ym };
            m_help.LoadSettingRadioButton(rdoPrnDate, "세금계산서인쇄_작성일자rdo", "1", GVar.ConfigPC);

            m_help.LoadSettingCheckBox(chkInsMinusSale, "세금계산서인쇄_기재사항정정매출등록", false, GVar.ConfigPC);

            // The project-name option is shown only with the project add-on, but its checkbox is
            // loaded either way.
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                dkp_PrintConstrt.Visibility = System.Windows.Visibility.Visible;
            }
            m_help.LoadSettingCheckBox(chkPrintConstrt, "세금계산서인쇄_프로젝트명출력", false, GVar.ConfigPC);

            // 세금계산서 발행 (2016-06-21)
            m_help.LoadSettingCheckBox(chkCheckCrnYn, "전자세금계산서_폐업자유무확인", false, GVar.ConfigDB);

            rdoDealDate = new RadioButton[] { rdoDealDate_Visible, rdoDealDate_Empty, rdoDealDate_Ym };
            m_help.LoadSettingRadioButton(rdoDealDate, "세금계산서인쇄_거래일자rdo", "1", GVar.ConfigPC);




            // Appends " :" to the label; if the content is null, the label becomes just " :".
            lbUpDown.Content = lbUpDown.Content?.ToString() + " :";
            m_help.LoadSettingComboBoxIndex(cmbUpDown, "세금계산서인쇄_한면만인쇄", "0", GVar.ConfigPC);

            m_help.LoadSettingCheckBox(chkShowSingleProdInfo, "집계발행상품한건수량_단가표기", false, GVar.ConfigPC);
            m_help.LoadSettingCheckBox(chkZipcode, "세금계산서_우편번호생략", false, GVar.ConfigPC);

            m_help.LoadSettingComboBoxIndex(cmbForm_email, "세금계산서인쇄_이메일양식선택", "0", GVar.ConfigPC);

            // 세무구분 (환경설정)
            m_help.LoadSettingComboBox(cmbTaxclassification, "세금계산서회계_세무구분(매출)", "0", GVar.ConfigPC);

            m_help.LoadSettingCheckBox(chkSetBankbook, "은행계좌번호불러오기", false, GVar.ConfigPC);

            // The sub-business controls are usable only when exactly one customer is selected. In
            // that case the text box then follows the apply checkbox, as in chkSubSn_Click.
            chkSubSn.IsEnabled = m_bSingleCust;
            txtSubSn.IsEnabled = m_bSingleCust;
            m_help.LoadSettingCheckBox(chkSubSn, "세금계산서_종사업장적용", false, GVar.ConfigPC);
            txtSubSn.Text = GVar.ConfigPC.GetValue("세금계산서_종사업장코드", "");

            if (m_bSingleCust == true)
            {
                if (chkSubSn.IsChecked == true)
                {
                    txtSubSn.IsEnabled = true;
                }
                else
                {
                    txtSubSn.IsEnabled = false;
                }
            }
        }

        private void SetPrint()
        {

            string DefaultPrint = string.Empty;

            // 프린터 이름
            foreach (string sPrinters in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                cmbPrint_Setting.Items.Add(sPrinters);
            }

            if (GMod.DrivePrintYn() == true)
            {
                // The default queue name is looked up only when GMod.DrivePrintYn allows it. If
                // there is no default queue, an empty string is used.
                DefaultPrint = new LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // A printer saved in application Settings takes priority; otherwise the default queue
            // name is selected.
            if (J3Main.Properties.Settings.Default.Printer_ETax == "")
            {
                cmbPrint_Setting.SelectedItem = DefaultPrint;
            }
            else
            {
                cmbPrint_Setting.SelectedItem = J3Main.Properties.Settings.Default.Printer_ETax;
            }
        }
        #endregion

        /// <summary>
        /// Item type for the account combo. ToString returns name, so the combo shows and edits the
        /// account text. bankbookYn is true for rows loaded from the bank table, which cannot be
        /// deleted.
        /// </summary>
        public class BankItem
        {
            public string name { get; set; }
            public bool bankbookYn { get; set; }

            public override string ToString()
            {
                return name;
            }
        }
    }


}
