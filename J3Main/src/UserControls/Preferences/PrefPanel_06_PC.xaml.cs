/*
 * Three preference panels that share one pattern: LoadSettings reads stored values into controls
 * and copies each loaded value into the control's Tag, IsChanged compares current control values
 * against those copies, and Save writes back only the values that differ. The two small panels
 * each handle a single checkbox stored in the IConfigManager under a fixed key. The larger panel
 * mixes application Settings flags with config-file entries, builds up to eight start-screen combo
 * boxes whose choices are stored as one semicolon-joined string, and manages an auto-logout switch
 * and timeout. LoadSettings has to run before IsChanged or Save, because both unbox Tag as bool
 * and a null Tag throws.
 */
namespace J3Main.UserControls.Preferences
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using J3Main.BaseClasses;
    using MjLib;
    using J3Main.Properties;
    using MsgText = J3Main.Properties.Resources;

    /// <summary>
    /// PrefPanel_06_PC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PrefPanel_06_PC : UserControl, IPreferences
    {
        /// <summary>
        /// Config store received from the caller; the only place this panel reads or writes its
        /// value.
        /// </summary>
        private IConfigManager m_configFile;

        public PrefPanel_06_PC(IConfigManager _configFile)
        {
            InitializeComponent();

            m_configFile = _configFile;
        }

        #region IPreferences 멤버

        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            // IsChecked is bool? and Tag holds the boxed value captured at load, so the lifted
            // comparison is true only when the user toggled the box since LoadSettings.
            if ((bool)chkSpDcMsgSkip.Tag != chkSpDcMsgSkip.IsChecked)
                return true;

            return false;
        }

        public void Save()
        {
            // bool.ToString writes "True" or "False", which is exactly the text LoadSettings
            // compares against, so the value round-trips.
            if ((bool)chkSpDcMsgSkip.Tag != chkSpDcMsgSkip.IsChecked)
                m_configFile.SetValue("특별할인MSGSKIP", chkSpDcMsgSkip.IsChecked.ToString());
        }

        public void LoadSettings()
        {
            // The comparison is case-sensitive against "True"; a missing key falls back to "False"
            // and so loads unchecked.
            chkSpDcMsgSkip.IsChecked = (m_configFile.GetValue("특별할인MSGSKIP", "False") == "True");
            // This snapshot is the baseline that IsChanged and Save compare against; without it
            // the unboxing casts there fail.
            chkSpDcMsgSkip.Tag = chkSpDcMsgSkip.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSpDcMsgSkip, false);
        }

        #endregion
    }

    [DesignTimeVisible(false)]
    public partial class PrefPanel_03_PC : UserControl, IPreferences
    {
        private IConfigManager m_configFile;

        public PrefPanel_03_PC(IConfigManager _configFile)
        {
            InitializeComponent();

            m_configFile = _configFile;
        }

        #region IPreferences 멤버

        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            // 특별단가 적용 안내 메시지 skip 
            if ((bool)chkSpPriceMsgSkip.Tag != chkSpPriceMsgSkip.IsChecked)
                return true;

            return false;
        }

        public void Save()
        {
            // 저장
            if ((bool)chkSpPriceMsgSkip.Tag != chkSpPriceMsgSkip.IsChecked)
                m_configFile.SetValue("특별단가MSGSKIP", chkSpPriceMsgSkip.IsChecked.ToString());
        }

        public void LoadSettings()
        {
            // 특별단가(단가등급) 안내 메시지 skip
            chkSpPriceMsgSkip.IsChecked = (m_configFile.GetValue("특별단가MSGSKIP", "False") == "True");
            chkSpPriceMsgSkip.Tag = chkSpPriceMsgSkip.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSpPriceMsgSkip, false);
        }

        #endregion
    }

    [DesignTimeVisible(false)]
    public partial class PrefPanel_01_PC : UserControl, IPreferences
    {
        private IConfigManager m_configFile;
        /// <summary>
        /// Fixed order of the eight start-screen boxes; this order decides both how selections are
        /// joined into the saved string and which box receives each saved entry on load.
        /// </summary>
        private ComboBox[] cmbAppStartWins;

        public PrefPanel_01_PC(IConfigManager _configFile)
        {
            InitializeComponent();

            m_configFile = _configFile;
            cmbAppStartWins = new[] { cmbAppStartWin1, cmbAppStartWin2, cmbAppStartWin3, cmbAppStartWin4,
                                            cmbAppStartWin5, cmbAppStartWin6, cmbAppStartWin7, cmbAppStartWin8 };

            // 매일할일실시간프로그램 MAC정보 확인 링크 ==> 관리자아이디인 경우에만 확인
            if (GVar.LoginUser.IsAdmin == true) 
                txtMacConfirmLink.Visibility = Visibility.Visible;

            // 추가 프로그램 시작 인스턴스 선택 - 개발용 : 중복 실행 병원
            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02" || GVar.Db.DbUser == "dbuser03" 
                || GVar.Db.DbUser == "dbuser04" || GVar.Db.DbUser == "dbuser05" || GVar.Db.DbUser == "dbuser06"
                || GVar.Db.DbUser == "dbuser07")
                chkMultiInstances.Visibility = Visibility.Visible;
            else
                chkMultiInstances.Visibility = Visibility.Hidden;

            // 자동로그아웃
            if (GVar.Db.DbUser == "dbuser08" || GVar.Db.DbUser == "dbuser09" || GVar.Db.DbUser == "dbuser10" 
                || GVar.Db.DbUser == "dbuser11")
                dpLogout.Visibility = Visibility.Visible;
            else
                dpLogout.Visibility = Visibility.Collapsed;
        }

        #region IPreferences 멤버

        /// <summary>
        /// Rejects any menu chosen in more than one start-screen box; index 0 (the "none" entry)
        /// and -1 (no selection) are ignored, so several empty boxes are allowed.
        /// </summary>
        public bool IsValid()
        {
            for (int i = 0; i < cmbAppStartWins.Length; i++)
            {
                if (cmbAppStartWins[i].SelectedIndex > 0)
                {
                    for (int j = i + 1; j < cmbAppStartWins.Length; j++)
                    {
                        // Each box is compared only with later boxes, so the first duplicate pair
                        // found is reported. Example: boxes 2 and 5 both at index 3 shows the
                        // message with box 2's text and returns false.
                        if (cmbAppStartWins[i].SelectedIndex == cmbAppStartWins[j].SelectedIndex)
                        {
                            MsgBox.ShowInformation(string.Format(MsgText.Str06337, cmbAppStartWins[i].Text), ""); // '{0}' 메뉴가 중복 선택되었습니다. 확인바랍니다.
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public bool IsChanged()
        {
            // 길라잡이
            if ((bool)chkAppIntroSkip.Tag != chkAppIntroSkip.IsChecked)
                return true;

            // 로그인 창 entry 자동 입력
            if ((bool)chkAutoLogin1.Tag != chkAutoLogin1.IsChecked)
                return true;

            // 프로그램 시작화면
            if ((bool)chkQuickMenuSkip.Tag != chkQuickMenuSkip.IsChecked)
                return true;

            // 추가 프로그램 시작 인스턴스 선택
            String val1 = GetCmbAppStartWinsValue();
            // The saved string is rebuilt from the boxes and compared with the stored one; the
            // default here must match the one used in Save and LoadSettings or an untouched panel
            // reports a change.
            if (val1 != m_configFile.GetValue("프로그램시작화면", "mnuDailyWeeklyReport"))
                return true;

            // 종료시 확인 창 skip
            if ((bool)chkAppQuitSkip.Tag != chkAppQuitSkip.IsChecked)
                return true;

            // 다중 실행 허용
            if ((bool)chkMultiInstances.Tag != chkMultiInstances.IsChecked)
                return true;

            // 로그인 창 PW entry 자동 입력
            if ((bool)chkAutoLogin2.Tag != chkAutoLogin2.IsChecked)
                return true;

            // 자동 로그아웃 사용 설정
            if ((bool)chkAutoLogout.Tag != chkAutoLogout.IsChecked)
                return true;

            // 자동 로그아웃 설정 시간
            if (!txtLogoutTime.Text.ToString().Equals(txtLogoutTime.Tag.ToString()))
                return true;

            return false;
        }

        public void Save()
        {
            // 길라잡이
            if ((bool)chkAppIntroSkip.Tag != chkAppIntroSkip.IsChecked) Settings.Default.AppIntroSkip = (bool)chkAppIntroSkip.IsChecked;

            // 로그인 창 entry 자동 입력
            if ((bool)chkAutoLogin1.Tag != chkAutoLogin1.IsChecked) Settings.Default.Login1Auto = (bool)chkAutoLogin1.IsChecked;

            // 프로그램 시작화면
            if ((bool)chkQuickMenuSkip.Tag != chkQuickMenuSkip.IsChecked) Settings.Default.QuickMenuSkip = (bool)chkQuickMenuSkip.IsChecked;

            // 추가 프로그램 시작 인스턴스 선택
            String val1 = GetCmbAppStartWinsValue();
            // Written only when the rebuilt string differs from what is stored; an all-empty
            // selection writes an empty string.
            if (val1 != m_configFile.GetValue("프로그램시작화면", "mnuDailyWeeklyReport")) m_configFile.SetValue("프로그램시작화면", val1);

            // 종료시 확인 창 skip
            if ((bool)chkAppQuitSkip.Tag != chkAppQuitSkip.IsChecked) Settings.Default.AppQuitSkip = (bool)chkAppQuitSkip.IsChecked;

            // 다중 실행 허용
            if ((bool)chkMultiInstances.Tag != chkMultiInstances.IsChecked) Settings.Default.IsAllowMultipleInstances = (bool)chkMultiInstances.IsChecked;

            // 로그인 창 PW entry 자동 입력
            if ((bool)chkAutoLogin2.Tag != chkAutoLogin2.IsChecked) Settings.Default.Login2Auto = (bool)chkAutoLogin2.IsChecked;

            // 자동 로그아웃 사용 설정
            if ((bool)chkAutoLogout.Tag != chkAutoLogout.IsChecked)
            {
                m_configFile.SetValue("미사용시자동로그아웃", chkAutoLogout.IsChecked.ToString());

                // 환경설정의 자동 로그아웃 사용/미사용 설정 시 메인창 강제 종료 부울린 변수 true 값 바꾸기
                MainWindow mw = (MainWindow)System.Windows.Application.Current.MainWindow;
                mw.m_isForceExit = true;
            }

            // 자동 로그아웃 설정 시간
            if (chkAutoLogout.IsChecked == true)
            {
                m_configFile.SetValue("미사용시자동로그아웃_시간", txtLogoutTime.Text.ToString());

                // 환경설정의 자동 로그아웃 시간 설정 시 메인창 강제 종료 부울린 변수 true 값 바꾸기
                MainWindow mw = (MainWindow)System.Windows.Application.Current.MainWindow;
                mw.m_isForceExit = true;
            }

            // Persists every Settings.Default property assigned above in one call; config-file
            // values were already passed to SetValue individually.
            Settings.Default.Save();
        }

        public void LoadSettings()
        {
            // 길라잡이
            chkAppIntroSkip.IsChecked = Settings.Default.AppIntroSkip;
            chkAppIntroSkip.Tag = chkAppIntroSkip.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkAppIntroSkip, false);

            // 로그인 창 entry 자동 입력
            chkAutoLogin1.IsChecked = Settings.Default.Login1Auto;
            chkAutoLogin1.Tag = chkAutoLogin1.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkAutoLogin1, false);

            // 프로그램 시작화면
            chkQuickMenuSkip.IsChecked = Settings.Default.QuickMenuSkip;
            chkQuickMenuSkip.Tag = chkQuickMenuSkip.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkQuickMenuSkip, false);

            // 종료시 확인 창 skip
            chkAppQuitSkip.IsChecked = Settings.Default.AppQuitSkip;
            chkAppQuitSkip.Tag = chkAppQuitSkip.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkAppQuitSkip, false);

            // 다중 실행 허용
            chkMultiInstances.IsChecked = Settings.Default.IsAllowMultipleInstances;
            chkMultiInstances.Tag = chkMultiInstances.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkMultiInstances, false);

            // 로그인 창 PW entry 자동 입력
            chkAutoLogin2.IsChecked = Settings.Default.Login2Auto;
            chkAutoLogin2.Tag = chkAutoLogin2.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkAutoLogin2, false);

            // 자동 로그아웃 사용 설정
            chkAutoLogout.IsChecked = (m_configFile.GetValue("미사용시자동로그아웃", "False") == "True");
            chkAutoLogout.Tag = chkAutoLogout.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkAutoLogout, false);

            // 자동 로그아웃 설정 시간
            txtLogoutTime.IsEnabled = (bool)chkAutoLogout.IsChecked;
            txtLogoutTime.Text = m_configFile.GetValue("미사용시자동로그아웃_시간", "10");
            // Baseline for the text comparison in IsChanged.
            txtLogoutTime.Tag = txtLogoutTime.Text;

            // Must run before SelectedValue is assigned below, because it creates the items those
            // values are matched against.
            SetAppStartWin();
            String[] val1 = m_configFile.GetValue("프로그램시작화면", "mnuDailyWeeklyReport").Split(';');
            for (int i = 0; i < cmbAppStartWins.Length; i++)
            {
                // Stops when fewer entries are stored than there are boxes; entries beyond the
                // eighth are ignored. Example: "A;C" fills boxes 1 and 2 and leaves boxes 3 to 8
                // as they are.
                if (val1.Length - 1 < i)
                    break;

                cmbAppStartWins[i].SelectedValue = val1[i];
            }
        }

        /// <summary>
        /// Gives every start-screen box its own freshly built item list; items cannot be shared
        /// because a WPF ComboBoxItem can belong to only one parent.
        /// </summary>
        private void SetAppStartWin()
        {
            // 최초 선택 공백으로 변경
            for (int i = 0; i < cmbAppStartWins.Length; i++)
            {
                List<ComboBoxItem> cbiList = new List<ComboBoxItem>();
                ComboBoxItem cbi01 = new ComboBoxItem();
                cbi01.Tag = "";
                // The "none" entry is always at index 0, which is why the other methods treat
                // SelectedIndex > 0 as a real choice.
                cbi01.Content = MsgText.Str00039; // 없음
                cbiList.Add(cbi01);

                ComboBoxItem cbi02 = new ComboBoxItem();
                cbi02.Tag = "mnuSaleSave";
                cbi02.Content = MsgText.Str03554; // 매출장부
                cbiList.Add(cbi02);

                ComboBoxItem cbi03 = new ComboBoxItem();
                cbi03.Tag = "mnuSaleManage";
                cbi03.Content = MsgText.Str03556; // 매출현황 
                cbiList.Add(cbi03);

                ComboBoxItem cbi04 = new ComboBoxItem();
                cbi04.Tag = "mnuBuySave";
                cbi04.Content = MsgText.Str03537; // 매입장부
                cbiList.Add(cbi04);

                ComboBoxItem cbi05 = new ComboBoxItem();
                cbi05.Tag = "mnuBuyManage";
                cbi05.Content = MsgText.Str03534; // 매입현황
                cbiList.Add(cbi05);

                ComboBoxItem cbi06 = new ComboBoxItem();
                cbi06.Tag = "mnuRecvSave";
                cbi06.Content = MsgText.Str00744; // 수금장부
                cbiList.Add(cbi06);

                ComboBoxItem cbi07 = new ComboBoxItem();
                cbi07.Tag = "mnuPaySave";
                cbi07.Content = MsgText.Str00749; // 지급장부
                cbiList.Add(cbi07);

                // The POS and accounting entries appear only under the matching license, so the
                // index of later entries shifts with the license; stored selections are strings,
                // not indexes, so they still resolve.
                if (GVar.License.IsPosLicensed == true)
                {
                    ComboBoxItem cbi07_01 = new ComboBoxItem();
                    cbi07_01.Tag = "mnuPOSWindow";
                    cbi07_01.Content = "POS";
                    cbiList.Add(cbi07_01);

                    ComboBoxItem cbi07_02 = new ComboBoxItem();
                    cbi07_02.Tag = "mnuPOSReportWindow";
                    cbi07_02.Content = MsgText.Str06350; // POS일계
                    cbiList.Add(cbi07_02);
                }

                ComboBoxItem cbi08 = new ComboBoxItem();
                cbi08.Tag = "mnuDailySumReport";
                cbi08.Content = MsgText.Str00676; //일계표
                cbiList.Add(cbi08);

                ComboBoxItem cbi09 = new ComboBoxItem();
                cbi09.Tag = "mnuDailyWeeklyReport";
                cbi09.Content = MsgText.Str01839; // 주간일계표 
                cbiList.Add(cbi09);

                if (GVar.License.IsAcntLicensed == true)
                {
                    ComboBoxItem cbi10 = new ComboBoxItem();
                    cbi10.Tag = "mnuAcntBookManage";
                    cbi10.Content = MsgText.Str01129; // 회계처리현황
                    cbiList.Add(cbi10);

                    ComboBoxItem cbi11 = new ComboBoxItem();
                    cbi11.Tag = "mnuAcntBookSave";
                    cbi11.Content = MsgText.Str01145; // 회계처리장부
                    cbiList.Add(cbi11);
                }

                ComboBoxItem cbi12 = new ComboBoxItem();
                cbi12.Tag = "mnuSaleOrderSave";
                cbi12.Content = MsgText.Str03574; // 주문장부
                cbiList.Add(cbi12);

                ComboBoxItem cbi13 = new ComboBoxItem();
                cbi13.Tag = "mnuBuyOrderSave";
                cbi13.Content = MsgText.Str03582; // 발주장부
                cbiList.Add(cbi13);

                ComboBoxItem cbi14 = new ComboBoxItem();
                cbi14.Tag = "mnuProdManage";
                cbi14.Content = MsgText.Str03522; // 상품관리
                cbiList.Add(cbi14);

                ComboBoxItem ComboBoxItem15 = new ComboBoxItem();
                ComboBoxItem15.Tag = "mnuSchedules";    // 매일할일예약
                ComboBoxItem15.Content = MsgText.Tol03601; // 할일장부
                cbiList.Add(ComboBoxItem15);

                ComboBoxItem ComboBoxItem16 = new ComboBoxItem();
                ComboBoxItem16.Tag = "mnuSaleTypeReport";    // 매출유형분석
                ComboBoxItem16.Content = MsgText.Str02174; // 매출유형분석
                cbiList.Add(ComboBoxItem16);

                ComboBoxItem ComboBoxItem17 = new ComboBoxItem();
                ComboBoxItem17.Tag = "mnuBuyTypeReport";    // 매입유형분석
                ComboBoxItem17.Content = MsgText.Str03547; // 매입유형분석
                cbiList.Add(ComboBoxItem17);
                
                ComboBoxItem ComboBoxItem18 = new ComboBoxItem();
                ComboBoxItem18.Tag = "mnuReceiptPrint";    // 값표출력
                ComboBoxItem18.Content = MsgText.Str01950; // 값표출력
                cbiList.Add(ComboBoxItem18);

                // Replaces any previous items, so calling LoadSettings again rebuilds the lists
                // and clears earlier selections.
                cmbAppStartWins[i].ItemsSource = cbiList;
            }
        }
        #endregion

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the link's absolute URI in an external process rather than navigating inside
            // the application.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marks the navigation as handled so no further handling runs for this click.
            e.Handled = true;
        }

        /// <summary>
        /// Joins the selected value of every box with a real choice, in array order, with ";"
        /// between them. Example: box 1 and box 3 set, box 2 on "none", gives "A;C", so a gap
        /// disappears and reloading places C in box 2.
        /// </summary>
        private String GetCmbAppStartWinsValue()
        {
            String retVal = string.Empty;
            for (int j = 0; j < cmbAppStartWins.Length; j++)
            {
                if (cmbAppStartWins[j].SelectedIndex > 0)
                {
                    if (retVal != string.Empty) retVal += ";";
                    // Only reached for SelectedIndex > 0, so SelectedValue comes from a real menu
                    // item rather than the "none" entry.
                    retVal += cmbAppStartWins[j].SelectedValue.ToString();
                }
            }
            return retVal;
        }

        private void cmbAppStartWin1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The handler locates the sender in the array, so the same method works for any
            // start-screen box wired to it; a sender not in the array gives -1 and is ignored.
            int index = Array.IndexOf(cmbAppStartWins, sender);
            // The last box has no successor to enable, so it returns early as well.
            if (index < 0 || index >= cmbAppStartWins.Length - 1)
                return;
            if (cmbAppStartWins[index].SelectedIndex > 0)
            {
                // Only ever enables the next box; choosing "none" again does not disable it.
                cmbAppStartWins[index + 1].IsEnabled = true;
            }
        }

        /// <summary>
		/// 자동 로그아웃 사용 설정 체크박스 클릭 시
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkAutoLogout_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // 미사용 시 로그아웃 시간 설정 하기
            txtLogoutTime.IsEnabled = (bool)chkAutoLogout.IsChecked;
        }

        /// <summary>
		/// 자동 로그아웃 사용 설정 체크박스 Mouse Move 시
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkAutoLogout_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Runs on every mouse move over the checkbox, passing the checkbox and a fixed number
            // string to a shared helper.
            GMod.MsgDevelopmentNumber(chkAutoLogout, "#21194");
        }

        /// <summary>
		/// 자동 로그아웃 도움말 버튼 클릭 시
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same range text as the focus check below; the 10 and 60 limits are enforced only in
            // txtLogoutTime_PreviewLostKeyboardFocus.
            MsgBox.ShowInformation("입력 범위는 최소 10분에서 최대 60분까지 설정 가능합니다.", "");
        }

        /// <summary>
		/// 자동 로그아웃 설정 시간 최솟값과 최댓값에서 입력 잘못 했을 때 다시 포커스 걸고 메시지박스 띄움
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtLogoutTime_PreviewLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Bounds are inclusive: 10 and 60 are accepted. Example: 75 shows the message and
            // resets the text to "10".
            if (txtLogoutTime.Value < 10 || txtLogoutTime.Value > 60)
            {
                MsgBox.ShowInformation("입력 범위는 최소 10분에서 최대 60분까지 설정 가능합니다.", "");
                txtLogoutTime.Text = "10";
                txtLogoutTime.Focus();
                txtLogoutTime.SelectAll();
                // Handling the preview event cancels the focus change, so the user stays in the
                // box until a value in range is entered.
                e.Handled = true;
            }
        }
    }
}
