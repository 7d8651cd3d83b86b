/*
 * Presents the customer ledger's view and print options as a modal dialog. Window_Loaded pulls
 * each option from the config manager into its control and mirrors the checkbox states into the
 * isChecked array. btnSave_Click writes them back under the same keys and then closes with
 * DialogResult true. Checkbox clicks update isChecked, mark the dialog modified and usually clear
 * the caller's grid so it has to be queried again, while the two combo boxes store their index the
 * moment it changes. The caller reads results through GetCheckValue, GetPrintTitle,
 * GetBankBookType and GetBankBookText, and account or phone text is looked up in the customers,
 * bankbook, bank and offices tables.
 */
namespace J3Main
{
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    
    using DevExpress.Xpf.Grid;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using J3Main.Properties;
    using J3Main.Modules;
    using J3Main.BaseClasses;


    /// <summary>
    /// CustomerLedgerOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CustomerLedgerOptionWindow : Window
    {
        /// <summary>
        /// Option flags handed to the caller by GetCheckValue, indexed by checkbox number minus
        /// one: chk1 is slot 0, chk11 is slot 10 and chk24 is slot 23. chkBalanceView and
        /// chkDailySumPnameType are stored in slots 21 and 22 on load only.
        /// </summary>
        bool[] isChecked = new bool[26];
        MjLib.IConfigManager m_cfgForm;
        MjWpfControls.MjDataGrid m_Grid;
        /// <summary>
        /// Set only by CheckBox_Click and cleared by btnSave_Click; Window_Closing uses it to
        /// decide whether to ask before discarding changes.
        /// </summary>
        private bool isModified = false;
        BizMode m_BizMode;
        /// <summary>
        /// Customer code used by CustBank and GetCustCMSCode; the constructor's default of 0 makes
        /// both return an empty string without querying.
        /// </summary>
        int m_CCode;
        /// <summary>
        /// Wraps the same config manager as m_cfgForm, so helper loads and saves and the direct
        /// GetValue and SetValue calls all read and write one store.
        /// </summary>
        OptionWindowHelper m_helper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="grid">그리드 컨트롤</param>
        /// <param name="cfgForm">Config파일 관리자</param>
        public CustomerLedgerOptionWindow(MjWpfControls.MjDataGrid grid, MjLib.IConfigManager cfgForm, BizMode _bizMode, int _CCode = 0)
        {
            InitializeComponent();

            this.m_Grid = grid;
            this.m_cfgForm = cfgForm;
            this.m_BizMode = _bizMode;
            m_CCode = _CCode;

            // Appends a resource string in parentheses to the title defined in XAML.
            this.Title = this.Title + "(" + J3Main.Properties.Resources.Str12002 + ")";

            m_helper = new OptionWindowHelper(m_cfgForm);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each option is read twice under one key: bool.Parse fills the isChecked slot the
            // caller sees, and the helper sets the checkbox. bool.Parse accepts only "True" or
            // "False" in any letter case, so any other stored text throws here.
            isChecked[0] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_일계생략", "False"));
            m_helper.LoadSettingCheckBox(this.chk1, "매입_매출처원장_일계생략");
            
            isChecked[1] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_월계생략", "False"));
            m_helper.LoadSettingCheckBox(this.chk2, "매입_매출처원장_월계생략");
            
            isChecked[2] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_업체계생략", "False"));
            m_helper.LoadSettingCheckBox(this.chk3, "매입_매출처원장_업체계생략");

            // isChecked[3] is read from config, and chk4 is loaded here and saved in btnSave_Click.
            isChecked[3] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_할인금액을입금액에포함", "False"));
            m_helper.LoadSettingCheckBox(this.chk4, "매입_매출처원장_할인금액을입금액에포함");

            isChecked[4] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_건별잔액숨김", "False"));
            m_helper.LoadSettingCheckBox(this.chk5, "매입_매출처원장_건별잔액숨김");

            isChecked[5] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_거래번호별조회", "False"));
            m_helper.LoadSettingCheckBox(this.chk6, "매입_매출처원장_거래번호별조회");

            isChecked[6] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_일별빈줄삽입", "False"));
            m_helper.LoadSettingCheckBox(this.chk7, "매입_매출처원장_일별빈줄삽입");

            isChecked[7] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_거래처별빈줄삽입", "False"));
            m_helper.LoadSettingCheckBox(this.chk8, "매입_매출처원장_거래처별빈줄삽입");

            isChecked[9] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_메일전송시비고숨김", "False"));
            m_helper.LoadSettingCheckBox(this.chk10, "매입_매출처원장_메일전송시비고숨김");

            isChecked[10] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_무거래업체숨김", "False"));
            m_helper.LoadSettingCheckBox(this.chk11, "매입_매출처원장_무거래업체숨김");

            isChecked[11] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_숨김업체포함", "False"));
            m_helper.LoadSettingCheckBox(this.chk12, "매입_매출처원장_숨김업체포함");

            isChecked[12] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_명세표발행분조회", "False"));
            m_helper.LoadSettingCheckBox(this.chk13, "매입_매출처원장_명세표발행분조회");

            isChecked[13] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_계산서발행분조회", "False"));
            m_helper.LoadSettingCheckBox(this.chk14, "매입_매출처원장_계산서발행분조회");

            isChecked[14] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_인쇄시거래처명포함", "False"));
            m_helper.LoadSettingCheckBox(this.chk15, "매입_매출처원장_인쇄시거래처명포함");

            isChecked[15] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_거래처약칭표시", "False"));
            m_helper.LoadSettingCheckBox(this.chk16, "매입_매출처원장_거래처약칭표시");

            isChecked[16] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_총합계생략", "False"));
            m_helper.LoadSettingCheckBox(this.chk17, "매입_매출처원장_총합계생략");

            isChecked[17] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_흑백인쇄", "False"));
            m_helper.LoadSettingCheckBox(this.chk18, "매입_매출처원장_흑백인쇄");

            isChecked[18] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_조회시마지막줄이동", "False"));
            m_helper.LoadSettingCheckBox(this.chk19, "매입_매출처원장_조회시마지막줄이동");

            // The older combined key serves as the fallback for the three separate tax-type total
            // keys. If the combined key holds "True" and the tax-exempt key is absent,
            // isChecked[23] becomes true, and the same parsed value is passed to the helper for
            // chk24.
            var sTempValue = m_cfgForm.GetValue("매입_매출처원장_면세과세합계생략", "False");
            isChecked[23] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_면세합계생략", sTempValue));
            m_helper.LoadSettingCheckBox(this.chk24, "매입_매출처원장_면세합계생략", bool.Parse(sTempValue));

            isChecked[24] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_과세합계생략", sTempValue));
            m_helper.LoadSettingCheckBox(this.chk25, "매입_매출처원장_과세합계생략", bool.Parse(sTempValue));

            isChecked[25] = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_영세합계생략", sTempValue));
            m_helper.LoadSettingCheckBox(this.chk26, "매입_매출처원장_영세합계생략", bool.Parse(sTempValue));

            // These three keys use a different prefix from the rest, and btnSave_Click writes them
            // under the same prefixes.
            isChecked[20] = bool.Parse(m_cfgForm.GetValue("매입_매출원장_입금액_붉은색", "False"));
            m_helper.LoadSettingCheckBox(this.chk21, "매입_매출원장_입금액_붉은색");

            isChecked[21] = bool.Parse(m_cfgForm.GetValue("매입_매출원장_잔액있는경우나타남", "False"));
            m_helper.LoadSettingCheckBox(this.chkBalanceView, "매입_매출원장_잔액있는경우나타남");

            isChecked[22] = bool.Parse(m_cfgForm.GetValue("매입_매출원장_일집계상품명등록일시표기", "False"));
            m_helper.LoadSettingCheckBox(this.chkDailySumPnameType, "매입_매출원장_일집계상품명등록일시표기");

            // An empty string is the default, so a missing key leaves the print title blank.
            this.txtPrintTitle.Text = m_cfgForm.GetValue("매입_매출처원장_인쇄제목", ""); //빈공백으로 초기화!
            m_helper.LoadSettingCheckBox(this.chkNotPrintTel, "매입_매출처원장_연락처인쇄안함");
            m_helper.LoadSettingCheckBox(this.chkNotPrintOffice, "매입_매출처원장_사업장인쇄안함"); //사업장인쇄안함
            m_helper.LoadSettingCheckBox(this.chkEmailNewReportYn, "매입_매출처원장_이메일신양식");
            // Unlike most boxes, this one passes true as the helper's third argument.
            m_helper.LoadSettingCheckBox(this.chkIncludeZero, "매입_매출처원장_잔액0포함", true);

            //기본적으로 매출처 원장에서는 명세표 발행분조회가 무의미, 단 매출처 원장(매입화면에서 사용)일 경우를 제외하고 무의미
            //이유는 매입/매출 모두 소량으로 하루에 몇건 볼 경우도 있기때문에 나름의 의미를 가질수도 있음.
            if (m_BizMode == BizMode.BUY)
            { this.chk13.IsEnabled = false; }

            // The CMS item is appended after the combo's existing items and before the saved index
            // is applied, so a stored index that points at it can be selected.
            if (GVar.ConfigDB.AddonCMSLink)
            {
                this.cmbBankType.Items.Add("CMS코드");
            }

            //입금기본계좌를 거래처가 가지고있는 계좌로 변경가능 옵션 적용
            m_helper.LoadSettingComboBoxIndex(this.cmbBankType, "매입_매출처원장_계좌선택", "0");
            // The directly typed account is restored whatever type is selected; it is only shown
            // when index 0 is chosen.
            this.txtBankBook_direct.Text = m_cfgForm.GetValue("매입_매출처원장_계좌번호", "");

            // Index 0 shows the editable account box. Index 1 fills the read-only box from the
            // customer's own account via CustBank. Any other index fills it from the customer's
            // CMS account. The same branching runs again in cmbBankType_SelectionChanged.
            if (this.cmbBankType.SelectedIndex == 0)
            {
                this.txtBankBook_direct.Visibility = Visibility.Visible;
                this.txtBankBook.Visibility = Visibility.Collapsed;
            }
            else if (this.cmbBankType.SelectedIndex == 1)
            {
                this.txtBankBook.Text = CustBank();  // 거래처입금계좌
                this.txtBankBook_direct.Visibility = Visibility.Collapsed;
                this.txtBankBook.Visibility = Visibility.Visible;
            }
            else
            {
                this.txtBankBook.Text = GetCustCMSCode();  // 거래처입금계좌_CMS
                this.txtBankBook_direct.Visibility = Visibility.Collapsed;
                this.txtBankBook.Visibility = Visibility.Visible;
            }

            m_helper.LoadSettingComboBoxIndex(this.cmbTelType, "매입_매출처원장_전화번호선택", "0");
            this.txtTelNo_direct.Text = m_cfgForm.GetValue("매입_매출처원장_전화번호", "");

            // Index 0 shows the typed number; any other index shows the login office's phone
            // number looked up by GetOfficeTelNum.
            if (this.cmbTelType.SelectedIndex == 0)
            {
                this.txtTelNo_direct.Visibility = Visibility.Visible;
                this.txtTelNo_Office.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.txtTelNo_Office.Text = GetOfficeTelNum();
                this.txtTelNo_direct.Visibility = Visibility.Collapsed;
                this.txtTelNo_Office.Visibility = Visibility.Visible;
            }
            
            //매입_매출처원장
            m_helper.LoadSettingCheckBox(this.chkShareView, "chkShareView");

            m_helper.LoadSettingCheckBox(this.chkExcludeRecvZero, "매입_매출처원장_입금액0제외");

            m_helper.LoadSettingCheckBox(this.chkExReceiveInfo, "매입_매출처원장_결제정보명칭생략");

            m_helper.LoadSettingCheckBox(this.chkExPrintRecvInfo, "매입_매출처원장_인쇄시결제정보제외");

            m_helper.LoadSettingCheckBox(this.chkOrderBy2, "매입_매출처원장_2차정렬조건추가");

            // Slot 10 holds the chk11 setting, so the balance-only option is shown only while that
            // option is on, matching the chk11 branch in CheckBox_Click.
            if (isChecked[10])
            {
                chkBalanceView.Visibility = Visibility.Visible;
            }
            else
            {
                chkBalanceView.Visibility = Visibility.Collapsed;
            }

            chkDailySumPnameType.Visibility = Visibility.Visible;

            m_helper.LoadSettingCheckBox(this.chkPriceShowAvg, "매입_매출처원장_단가평균표시");

            m_helper.LoadSettingCheckBox(this.chkPrintDepositInfoLineBreak, "매입_매출처원장_인쇄시_입금정보_줄바꿈");
            
            if (m_BizMode == BizMode.BUY)
            {
                // In purchase mode the label text is built from a resource string with one
                // resource substring replaced by another.
                this.chkPrintDepositInfoLineBreak.Content = J3Main.Properties.Resources.Str14074.Replace(J3Main.Properties.Resources.Str00803, J3Main.Properties.Resources.Str00804);
            }

            m_helper.LoadSettingCheckBox(this.chkReturn, "매입_매출처원장_전표구분별정렬");

            m_helper.LoadSettingCheckBox(this.chkManualView, "매입_매출처원장_수동조회");

            m_helper.LoadSettingCheckBox(this.chkPrintByCust, "매입_매출처원장_거래처별인쇄");

            m_helper.LoadSettingCheckBox(this.chkCustToTitle, "매입_매출처원장_메일제목거래처");

            // Passes false as the third argument explicitly; the key has no purchase/sale prefix.
            m_helper.LoadSettingCheckBox(this.chkTotalBalanceView, "매출처원장_총합계이월잔액생략", false);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A save sets DialogResult to true before the window closes, so the unsaved-changes
            // prompt appears only when the dialog is dismissed some other way after a checkbox
            // click. Answering No cancels the close.
            if (this.DialogResult != true)
            {
                if (isModified)
                {
                    if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName()) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Keys match the ones read in Window_Loaded. The isChecked array is not touched here,
            // because CheckBox_Click has already kept it current.
            m_helper.SaveSettingCheckBox(this.chk1, "매입_매출처원장_일계생략");
            m_helper.SaveSettingCheckBox(this.chk2, "매입_매출처원장_월계생략");
            m_helper.SaveSettingCheckBox(this.chk3, "매입_매출처원장_업체계생략");
            m_helper.SaveSettingCheckBox(this.chk4, "매입_매출처원장_할인금액을입금액에포함");
            m_helper.SaveSettingCheckBox(this.chk5, "매입_매출처원장_건별잔액숨김");
            m_helper.SaveSettingCheckBox(this.chk6, "매입_매출처원장_거래번호별조회");
            m_helper.SaveSettingCheckBox(this.chk7, "매입_매출처원장_일별빈줄삽입");
            m_helper.SaveSettingCheckBox(this.chk8, "매입_매출처원장_거래처별빈줄삽입");
            m_helper.SaveSettingCheckBox(this.chk10, "매입_매출처원장_메일전송시비고숨김");
            m_helper.SaveSettingCheckBox(this.chk11, "매입_매출처원장_무거래업체숨김");
            m_helper.SaveSettingCheckBox(this.chk12, "매입_매출처원장_숨김업체포함");
            m_helper.SaveSettingCheckBox(this.chk13, "매입_매출처원장_명세표발행분조회");
            m_helper.SaveSettingCheckBox(this.chk14, "매입_매출처원장_계산서발행분조회");
            m_helper.SaveSettingCheckBox(this.chk15, "매입_매출처원장_인쇄시거래처명포함");
            // The title and the two typed values are saved whatever the combo selections are; the
            // combo indices themselves were already stored by their SelectionChanged handlers.
            m_cfgForm.SetValue("매입_매출처원장_인쇄제목", this.txtPrintTitle.Text);
            m_cfgForm.SetValue("매입_매출처원장_계좌번호", this.txtBankBook_direct.Text);
            m_cfgForm.SetValue("매입_매출처원장_전화번호", this.txtTelNo_direct.Text);

            // The phone number to print is saved under its own key as whichever number is
            // currently shown: the typed one for index 0, otherwise the office number.
            if (this.cmbTelType.SelectedIndex == 0)
            {
                m_cfgForm.SetValue("매입_매출처원장_인쇄전화번호", this.txtTelNo_direct.Text);
            }
            else
            {
                m_cfgForm.SetValue("매입_매출처원장_인쇄전화번호", this.txtTelNo_Office.Text);
            }

            m_helper.SaveSettingCheckBox(this.chk16, "매입_매출처원장_거래처약칭표시");
            m_helper.SaveSettingCheckBox(this.chkNotPrintTel, "매입_매출처원장_연락처인쇄안함");
            m_helper.SaveSettingCheckBox(this.chkNotPrintOffice, "매입_매출처원장_사업장인쇄안함");
            m_helper.SaveSettingCheckBox(this.chkEmailNewReportYn, "매입_매출처원장_이메일신양식");
            m_helper.SaveSettingCheckBox(this.chkIncludeZero, "매입_매출처원장_잔액0포함");

            // 매입_매출처원장
            m_helper.SaveSettingCheckBox(this.chkShareView, "chkShareView");
            m_helper.SaveSettingCheckBox(this.chk17, "매입_매출처원장_총합계생략");

            m_helper.SaveSettingCheckBox(this.chk18, "매입_매출처원장_흑백인쇄");

            m_helper.SaveSettingCheckBox(this.chk19, "매입_매출처원장_조회시마지막줄이동");

            m_helper.SaveSettingCheckBox(this.chk24, "매입_매출처원장_면세합계생략");
            m_helper.SaveSettingCheckBox(this.chk25, "매입_매출처원장_과세합계생략");
            m_helper.SaveSettingCheckBox(this.chk26, "매입_매출처원장_영세합계생략");

            m_helper.SaveSettingCheckBox(this.chk21, "매입_매출원장_입금액_붉은색");
            m_helper.SaveSettingCheckBox(this.chkBalanceView, "매입_매출원장_잔액있는경우나타남");

            m_helper.SaveSettingCheckBox(this.chkExcludeRecvZero, "매입_매출처원장_입금액0제외");
            m_helper.SaveSettingCheckBox(this.chkExReceiveInfo, "매입_매출처원장_결제정보명칭생략");
            m_helper.SaveSettingCheckBox(this.chkExPrintRecvInfo, "매입_매출처원장_인쇄시결제정보제외");
            m_helper.SaveSettingCheckBox(this.chkOrderBy2, "매입_매출처원장_2차정렬조건추가");

            m_helper.SaveSettingCheckBox(this.chkDailySumPnameType, "매입_매출원장_일집계상품명등록일시표기");

            m_helper.SaveSettingCheckBox(chkPriceShowAvg, "매입_매출처원장_단가평균표시");

            m_helper.SaveSettingCheckBox(this.chkPrintDepositInfoLineBreak, "매입_매출처원장_인쇄시_입금정보_줄바꿈");

            m_helper.SaveSettingCheckBox(this.chkReturn, "매입_매출처원장_전표구분별정렬");

            m_helper.SaveSettingCheckBox(this.chkManualView, "매입_매출처원장_수동조회");
            m_helper.SaveSettingCheckBox(this.chkPrintByCust, "매입_매출처원장_거래처별인쇄");
            m_helper.SaveSettingCheckBox(this.chkCustToTitle, "매입_매출처원장_메일제목거래처");

            m_helper.SaveSettingCheckBox(this.chkTotalBalanceView, "매출처원장_총합계이월잔액생략");

            // Cleared before DialogResult is set, because setting DialogResult on a dialog closes
            // it and runs Window_Closing.
            isModified = false;
            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            this.DialogResult = true;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Takes the digits after the "chk" prefix as the checkbox number. For example, "chk11"
            // yields 11 - 1 = 10, the slot Window_Loaded filled for that box.
            int idx = Convert.ToInt32(((CheckBox)sender).Name.Substring(3)) - 1;

            this.isChecked[idx] = (bool)((CheckBox)sender).IsChecked;
            isModified = true;

            //메일 - 외 명칭 생략이랑 상품명 - 외 간단히 체크박스랑.. m_Grid 새로 할 필요 없이.. 미리 데이터가 있는지 체크해서 보이게..  해야하기때문에.
            if (((CheckBox)sender).Name != "chk15" && ((CheckBox)sender).Name != "chk16")
            {
                // Clearing the grid's source forces the caller to query again with the new option;
                // chk15 and chk16 are exempt, as the comment above explains.
                this.m_Grid.ItemsSource = null;
            }

            //거래번호별조회 - 외상전표번호 안보이게 또는 보이게..
            if (((CheckBox)sender).Name == "chk6")
            {
                if (chk6.IsChecked == true)
                {
                    // The column is shown only when the stored aggregation setting is 0; int.Parse
                    // throws if that setting is not numeric. Unchecking always hides it.
                    if (int.Parse(m_cfgForm.GetValue("매출처원장_집계구분", "0")) == 0)
                    {
                        m_Grid.SetColumnHidden("dealdate_recv", false);
                    }
                }
                else
                {
                    m_Grid.SetColumnHidden("dealdate_recv", true);
                }
            }
            if (((CheckBox)sender).Name == "chk11")
            {
                if (chk11.IsChecked == true)
                {
                    chkBalanceView.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hiding the balance-only box also unchecks it, so the option saved later is
                    // off while its parent option is off.
                    chkBalanceView.Visibility = Visibility.Collapsed;
                    chkBalanceView.IsChecked = false;
                }
            }            
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Previewing the key lets F2 save even while a child control has focus. Marking the
            // event handled stops the key from reaching that control, and F2 with any modifier is
            // ignored.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        #region - 출력/인쇄 옵션 -
        public bool[] GetCheckValue()
        {
            // Returns the array itself, so the caller sees later changes made by this window.
            return isChecked;
        }

        public string GetPrintTitle()
        {
            return this.txtPrintTitle.Text;
        }

        /// <summary>
        /// 출력선택별 계좌번호 종류 : 본사 = "0" || 거래처 = "1"
        /// </summary>
        public int GetBankBookType()
        {
            // Returns the raw selected index, which is -1 when nothing is selected.
            return this.cmbBankType.SelectedIndex;
        }

        /// <summary>
        /// 직접 입력한 계좌번호를 리턴
        /// </summary>
        public string GetBankBookText()
        {
            return this.txtBankBook_direct.Text;
        }
        #endregion

        public void SetCheckShowOnlyTaxNo(bool _ischecked)
        {
            // Writes the key that chk14 uses directly to config; neither chk14 nor isChecked[13]
            // is updated.
            m_cfgForm.SetValue("매입_매출처원장_계산서발행분조회", _ischecked.ToString());            
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // The cleared title is stored only when Save is pressed.
            this.txtPrintTitle.Text = string.Empty;
        }

        /// <summary>
        /// 거래처에 등록된 입금계좌 가져오기
        /// </summary>
        /// <returns></returns>
        private string CustBank()
        {
            string sql = string.Empty;
            string bankBook = string.Empty;

            // The column used to find the customer's account depends on purchase or sale mode. The
            // LEFT JOIN keeps the customer row even when no account matches, in which case the
            // name is '' and the number is null.
            if (this.m_CCode != 0)
            {
                string bankbook_code = string.Empty;
                if (this.m_BizMode == BizMode.BUY)
                {
                    bankbook_code = "bankbook_code_buy";
                }
                else
                {
                    bankbook_code = "bankbook_code_sale";
                }

                DataRow drs = null;
                
                sql = " SELECT IFNULL(b.name, '') AS bankbook_name, b.acntnumber";
                sql += " FROM customers AS a";
                sql += " LEFT JOIN bankbook b ON (b.nidx = a." + bankbook_code + ")";
                sql += " WHERE a.code = " + m_CCode;
                drs = GVar.Db.GetDataRow(sql);
                
                if (drs != null)
                {
                    // A null column converts to "" through ToString, so a customer with no account
                    // yields an empty result. A bank name with account number produces the name, a
                    // space, then the number.
                    if (drs["bankbook_name"].ToString() != "" || drs["acntnumber"].ToString() != "")
                    { bankBook = drs["bankbook_name"].ToString() + " " + drs["acntnumber"].ToString(); }
                }
            }

            return bankBook;
        }

        private string GetCustCMSCode()
        {
            string sql = string.Empty;
            DataRow drs = null;
            string cms_code = string.Empty;

            // The INNER JOIN drops the customer row when its CMS bank code matches no bank, so drs
            // stays null and the result is empty.
            if (this.m_CCode != 0)
            {
                sql = "";
                sql = "SELECT a.cms_bankcode, a.cms_acntnumber, a.cms_accountholder, b.bankalias";
                sql += " FROM customers AS a";
                sql += " INNER JOIN bank AS b ON (a.cms_bankcode = b.code)";
                sql += " WHERE a.code = " + m_CCode;
                drs = GVar.Db.GetDataRow(sql);
            }

            if (drs != null)
            {
                // The bank alias is added only when a CMS account number is present, giving "alias
                // number".
                if (drs["cms_acntnumber"].ToString() != "")
                {
                    cms_code = drs["bankalias"].ToString() + " " + drs["cms_acntnumber"].ToString();
                }
            }

            return cms_code;
        }

        private string GetOfficeTelNum()
        {
            string sql = string.Empty;
            string sTelNo = string.Empty;

            // Looks up the first phone column of the office the logged-in user belongs to.
            sql = "SELECT telno1 FROM offices WHERE code = " + GVar.LoginUser.OfficeCode.ToString();
            sTelNo = GVar.Db.ExecuteScalar(sql);

            return sTelNo;
        }

        private void cmbBankType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed item is the first selection from an empty state. It is
            // skipped because Window_Loaded already handles that case, so no database lookup or
            // config write runs then.
            if (e.RemovedItems.Count == 0) return;

            if (this.cmbBankType.SelectedIndex == 0)
            {
                this.txtBankBook_direct.Visibility = Visibility.Visible;
                this.txtBankBook.Visibility = Visibility.Collapsed;
            }
            else if (this.cmbBankType.SelectedIndex == 1)
            {
                this.txtBankBook.Text = CustBank();  // 거래처입금계좌
                this.txtBankBook_direct.Visibility = Visibility.Collapsed;
                this.txtBankBook.Visibility = Visibility.Visible;
            }
            else
            {
                this.txtBankBook.Text = GetCustCMSCode();  // 거래처입금계좌_CMS
                this.txtBankBook_direct.Visibility = Visibility.Collapsed;
                this.txtBankBook.Visibility = Visibility.Visible;
            }

            //계좌번호
            m_cfgForm.SetValue("매입_매출처원장_계좌선택", this.cmbBankType.SelectedIndex.ToString());
        }

        private void cmbTelType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard and immediate save as cmbBankType_SelectionChanged.
            if (e.RemovedItems.Count == 0) return;

            if (this.cmbTelType.SelectedIndex == 0)
            {
                this.txtTelNo_direct.Visibility = Visibility.Visible;
                this.txtTelNo_Office.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.txtTelNo_Office.Text = GetOfficeTelNum();
                this.txtTelNo_direct.Visibility = Visibility.Collapsed;
                this.txtTelNo_Office.Visibility = Visibility.Visible;
            }

            m_cfgForm.SetValue("매입_매출처원장_전화번호선택", this.cmbTelType.SelectedIndex.ToString());
        }

        private void chkPriceShowAvg_Click(object sender, RoutedEventArgs e)
        {
            // Clears the grid so the next query shows prices with the changed setting.
            m_Grid.ItemsSource = null;
        }

        private void bntManualView_Click(object sender, RoutedEventArgs e)
        {
            // Shows a fixed informational message about the manual-query option, with a resource
            // string as its caption.
            MsgBox.ShowInformation("검색조건의 거래처 선택시 자동으로 조회되지 않고 \r\n조회버튼을 눌러야 조회될 수 있는 기능입니다.", J3Main.Properties.Resources.Str01055);
        }
        private void chkManualView_MouseMove(object sender, MouseEventArgs e)
        {
            // Passes the box and a fixed tag to GMod.MsgDevelopmentNumber on every mouse move over
            // the box; the two handlers below do the same for their own boxes.
            GMod.MsgDevelopmentNumber(sender, "#21815");
        }
        private void chkPrintByCust_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#22692");
        }

        private void chkCustToTitle_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#23413");
        }
    }
}
