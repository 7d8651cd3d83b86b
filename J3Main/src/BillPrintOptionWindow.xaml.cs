/*
 * Shows and stores the bill print settings. On load, each option is read from the caller's config
 * object into the controls; Save writes them back and sets DialogResult; closing stores the grid
 * column widths and the account text. The config object is the one passed in, so every SetValue
 * here changes the caller's settings, some of them before Save or even without it. A seal image is
 * picked through a popup and a file dialog, and its URI string rides in btnSeal.Tag until Save
 * stores it as the seal path.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MjLib;
using MjWpfControls;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// BillPrintOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BillPrintOptionWindow : Window
    {
        #region <생성자, 소멸자> ...
        /// <summary>
        /// The caller's config object. It is read in InitControls, written by Save, by the radio
        /// buttons and on closing, and it also backs m_help.
        /// </summary>
        IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout config looked up by this window's type name and handed to
        /// dataGrid1.SetMjStyle.
        /// </summary>
        IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Load/Save helper bound to m_cfgForm. It is created after InitializeComponent, and it
        /// must exist before Window_Loaded calls InitControls.
        /// </summary>
        OptionWindowHelper m_help = null;

        /// <summary>
        /// Width per grid column, where entry i comes from the key numbered i + 1. With 14 entries,
        /// the loop in InitControls needs the grid to have no more than 14 columns.
        /// </summary>
        double[] columnWidth = new double[14];

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_parentCfgForm">설정파일 객체</param>
        public BillPrintOptionWindow(IConfigManager _parentCfgForm)
        {
            InitializeComponent();
            m_cfgForm = _parentCfgForm;
            // The key is the runtime class name, so each window type gets its own grid layout
            // settings.
            m_cfgGrid = GMod.GetUserGridConfig(this.GetType().Name);

            //-------------------------------

            this.Title += "(" + J3Main.Properties.Resources.Str12002 + ")";

            //-------------------------------

            m_help = new OptionWindowHelper(m_cfgForm);
        }
        #endregion

        #region <표준화면제어: Window._Loaded, ContentRendered, Closing, Prev..., PreviewMouseWheel, KeyUp, Key>  ...
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step or InitControls fails, the window closes before it is shown.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { this.Close(); return; }
            if (!InitControls()) { this.Close(); return; }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The shared closing step runs first, then the grid layout and the account text are
            // stored. The account text is written even when the window is closed without Save.
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            m_cfgForm.SetValue("청구서_계좌번호텍스트", txtAccount.Text);

            // 칼럼 넓이 저장
            if (dataGrid1.m_bGridInited == false)
            {
                // Widths are stored under keys numbered by column position plus one, e.g. column
                // index 0 goes to key 1.
                for (int i = 0; i < dataGrid1.Columns.Count; i++)
                {
                    // For this member id, keys 10 and 11 are filled by column name rather than by
                    // position. InitControls moves those two columns with VisibleIndex, so their
                    // position no longer matches their key.
                    if (GVar.ConfigDB.GetValue("mjmemberid", "").ToString() == "demo_member01")
                    {
                        switch (i + 1)
                        {
                            case 10:
                                // Key 10 holds the receive column width. On the next load
                                // InitControls reads it into columnWidth[10], not [9].
                                m_cfgForm.SetValue("청구서_칼럼길이10", dataGrid1.Columns["receive"].ActualWidth.ToString());
                                break;
                            case 11:
                                // Key 11 holds the tot_amt column width, which InitControls reads
                                // into columnWidth[9] for this member id.
                                m_cfgForm.SetValue("청구서_칼럼길이11", dataGrid1.Columns["tot_amt"].ActualWidth.ToString());
                                break;
                            default:
                                m_cfgForm.SetValue("청구서_칼럼길이" + (i + 1).ToString(), dataGrid1.Columns[i].ActualWidth.ToString());
                                break;
                        }
                    }
                    else
                    { // 기존 기능
                        m_cfgForm.SetValue("청구서_칼럼길이" + (i + 1).ToString(), dataGrid1.Columns[i].ActualWidth.ToString());
                    }
                }
            }
            else
            {
                // 이전정보가 없으면 기본값을 청구서_칼럼길이
                m_cfgForm.SetValue("청구서_칼럼길이1", "75");
                // These values match the GetValue fallbacks in InitControls, so the next load gets
                // the same widths either way.
                m_cfgForm.SetValue("청구서_칼럼길이2", "170");
                m_cfgForm.SetValue("청구서_칼럼길이3", "100");
                m_cfgForm.SetValue("청구서_칼럼길이4", "55");
                m_cfgForm.SetValue("청구서_칼럼길이5", "55");
                m_cfgForm.SetValue("청구서_칼럼길이6", "55");
                m_cfgForm.SetValue("청구서_칼럼길이7", "70");
                m_cfgForm.SetValue("청구서_칼럼길이8", "80");
                m_cfgForm.SetValue("청구서_칼럼길이9", "70");
                // Both branches store the same values, 67 under key 11 and 80 under key 10; only
                // the order of the writes differs.
                if (GVar.ConfigDB.GetValue("mjmemberid", "").ToString() == "demo_member01")
                {
                    m_cfgForm.SetValue("청구서_칼럼길이11", "67");
                    m_cfgForm.SetValue("청구서_칼럼길이10", "80");
                }
                else
                {
                    m_cfgForm.SetValue("청구서_칼럼길이10", "80");
                    m_cfgForm.SetValue("청구서_칼럼길이11", "67");
                }
                m_cfgForm.SetValue("청구서_칼럼길이12", "67");
                m_cfgForm.SetValue("청구서_칼럼길이13", "101");
                m_cfgForm.SetValue("청구서_칼럼길이14", "220");
            }
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown runs before the focused control sees the key, so Escape and F2 work
            // from any field. Setting Handled stops the key from going further.
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape acts only with no modifier held, so combinations such as Shift+Escape
                    // pass through.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // F2 goes through the Save button's click, so it takes the same path as a
                        // mouse click, including DialogResult.
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
            }
        }


        #endregion

        #region <이벤트함수 모음>...

        #region << btnClose_Click >>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region << 계좌번호 활성 비활성 RadioButton_Click >>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        //_____________________________________________________________________
        {
            // The radio button's Tag must hold an integer string. Anything else makes int.Parse
            // throw.
            int index = int.Parse(((RadioButton)sender).Tag.ToString());
            // The choice is written to config at once, not on Save, so it persists even if the
            // dialog is cancelled.
            m_cfgForm.SetValue("청구서_계좌번호입력구분", index.ToString());

            switch (index)
            {
                case 0:
                    // Tag 0 enables the account text and moves focus to it. Tag 1 disables it, and
                    // the text itself is kept.
                    if (!txtAccount.IsEnabled)
                    {
                        txtAccount.IsEnabled = true;
                    }
                    txtAccount.Focus();
                    break;

                case 1:
                    txtAccount.IsEnabled = false;
                    break;
            }
        }
        #endregion
        #endregion

        #region <내부함수: InitControls ..>

        #region << InitControls >>
        private bool InitControls()
        //______________________________
        {
            // 폰트줄 간격
            txtRowHeight.Text = m_cfgForm.GetValue("청구서_디테일줄높이", "32");

            // 상호명 폰트크기
            txtFontSize.Text = m_cfgForm.GetValue("청구서_상호명폰트크기", "10");

            // 내용 폰트크기'청구서_내용폰트크기
            List<KeyValuePair<int, int>> kv_FontSize = new List<KeyValuePair<int, int>>();
            // Body font sizes offered run from 8 to 12 (i + 8 for i = 0..4), with the same number
            // as key and value.
            for (int i = 0; i < 5; i++)
            {
                kv_FontSize.Add(new KeyValuePair<int, int>(i + 8, i + 8));
            }
            cmbFontSize.ItemsSource = kv_FontSize;
            m_help.LoadSettingComboBox(cmbFontSize, "청구서_내용폰트크기", "10");


            // 계좌번호 폰트크기
            string str_BankbookFontSize = m_cfgForm.GetValue("청구서_계좌폰트크기", "").Trim();
            // When no account font size is stored, it takes the body font size and writes it back,
            // so later loads find a stored value.
            if (string.IsNullOrWhiteSpace(str_BankbookFontSize))
            {
                str_BankbookFontSize = m_cfgForm.GetValue("청구서_내용폰트크기", "10").Trim();
                m_cfgForm.SetValue("청구서_계좌폰트크기", str_BankbookFontSize);
            }

            List<KeyValuePair<int, int>> kv_FontSize_2 = new List<KeyValuePair<int, int>>();
            // Account font sizes run from 8 to 15, eight entries, wider than the body font list.
            for (int i = 0; i < 8; i++)
            {
                kv_FontSize_2.Add(new KeyValuePair<int, int>(i + 8, i + 8));
            }
            cmbBankbookFontSize.ItemsSource = kv_FontSize_2;
            m_help.LoadSettingComboBox(cmbBankbookFontSize, "청구서_계좌폰트크기", str_BankbookFontSize);


            // The grid style has to be applied before the Columns collection is indexed below.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // 그리드 칼럼 인덱스와 넓이 설정
            columnWidth[0] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이1", "75")); // 0
            columnWidth[1] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이2", "170"));// 1
            columnWidth[2] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이3", "100"));// 2
            columnWidth[3] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이4", "55"));// 3
            columnWidth[4] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이5", "55"));// 4
            columnWidth[5] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이6", "55"));// 5
            columnWidth[6] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이7", "70"));// 6
            columnWidth[7] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이8", "80"));// 7
            columnWidth[8] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이9", "70"));// 8
            // For this member id the tot_amt header changes and the receive and tot_amt columns
            // swap places. The stored keys 10 and 11 are read crosswise to match what
            // Window_Closing writes, e.g. by default index 9 = key 10 (80) and index 10 = key 11
            // (67); here index 9 = key 11 (67) and index 10 = key 10 (80).
            if (GVar.ConfigDB.GetValue("mjmemberid", "").ToString() == "demo_member01")
            { // 합계금액 문구 추가로 인하여 합계, 입금액 폭 변경
                dataGrid1.Columns["tot_amt"].Header = "합계금액";
                dataGrid1.Columns["receive"].VisibleIndex = 9;
                dataGrid1.Columns["tot_amt"].VisibleIndex = 10;
                columnWidth[9] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이11", "67"));// 9
                columnWidth[10] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이10", "80"));// 10
            }
            else
            {
                columnWidth[9] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이10", "80"));// 9
                columnWidth[10] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이11", "67"));// 10
            }
            columnWidth[11] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이12", "67"));// 11
            columnWidth[12] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이13", "101"));// 12
            columnWidth[13] = double.Parse(m_cfgForm.GetValue("청구서_칼럼길이14", "220"));// 13

            // double.Parse throws on a stored width that is not a number, and that exception
            // leaves InitControls.
            for (int i = 0; i < dataGrid1.Columns.Count; i++)
            {
                dataGrid1.Columns[i].Width = columnWidth[i];
            }

            // 청구서 출력시 집계구분
            m_help.LoadSettingComboBoxIndex(cmbPrintSumType, "청구서_출력시집계구분", "0");
            //-----------------------------------------
            string dealPrint = "0";

            // One-time migration: the first time through, the default for the issue-basis combo
            // comes from the older boolean setting ("1" when it is True). The flag is then set so
            // later loads use only the stored combo value.
            if (!bool.Parse(m_cfgForm.GetValue("청구서_거래명세표_발행_기준_초기화", "False")))
            {
                if (bool.Parse(m_cfgForm.GetValue("청구서_명세표발행분만", "False")))
                {
                    dealPrint = "1";
                }
                m_cfgForm.SetValue("청구서_거래명세표_발행_기준_초기화", "True");
            }
            // dealPrint only serves as the fallback, so an already stored basis value takes
            // precedence.
            m_help.LoadSettingComboBoxIndex(cmbDealPrintType, "청구서_거래명세표_발행_기준", dealPrint);
            m_help.LoadSettingCheckBox(chkLandscape, "청구서_가로인쇄", false);

            // 계좌번호 입력 텍스트
            if (int.Parse(m_cfgForm.GetValue("청구서_계좌번호입력구분", "0")) == 0)
            {
                radioBtn1.IsChecked = true;
            }
            else
            {
                radioBtn2.IsChecked = true;
                txtAccount.IsEnabled = false;
            }

            txtAccount.Text = m_cfgForm.GetValue("청구서_계좌번호텍스트", "xx은행 000-00-000000 홍길동 송금 부탁드립니다.");

            // 상호명 정보 콤보리스트 셋팅
            List<KeyValuePair<int, string>> lst = new List<KeyValuePair<int, string>>();
            lst.Add(new KeyValuePair<int, string>(0, "상호명"));
            lst.Add(new KeyValuePair<int, string>(1, "프로젝트명"));
            lst.Add(new KeyValuePair<int, string>(2, "상호명+프로젝트명"));
            // Key 0, 1 or 2 is the index that LoadSettingComboBoxIndex and
            // SaveSettingComboBoxIndex store.
            cmbCompName.ItemsSource = lst;

            m_help.LoadSettingComboBoxIndex(cmbCompName, "청구서_인쇄상호명", "0");
            // Without the project add-on the selector is hidden and the current selection is
            // written back at once. btnSave_Click saves the index only when the add-on is on.
            if (GVar.ConfigDB.AddonProjectManage == false)
            {
                dpCompName.Visibility = System.Windows.Visibility.Collapsed;
                m_help.SaveSettingComboBox(cmbCompName, "청구서_인쇄상호명");
            }

            m_help.LoadSettingCheckBox(chkNotPreBal, "청구서_합계금액전미수미포함", false);
            m_help.LoadSettingCheckBox(chkPageInfo, "청구서_페이지수표시", false);
            m_help.LoadSettingCheckBox(chkPrintDateView, "청구서_발행일자표시", false);
            m_help.LoadSettingCheckBox(chkReceiveBigo, "청구서_입금비고출력", false);
            m_help.LoadSettingCheckBox(chkMemo, "청구서_메모출력", false);
            m_help.LoadSettingCheckBox(chkCompPrint, "청구서_하단공급자출력", false);
            m_help.LoadSettingCheckBox(chkCeoPrint, "청구서_대표자명인쇄", false);//대표자명 출력
            txtMemo.Text = m_cfgForm.GetValue("청구서_메모", "");

            // 도장 이미지 셋팅
            List<KeyValuePair<string, string>> lstImg = new List<KeyValuePair<string, string>>();
            lstImg.Add(new KeyValuePair<string, string>("0", "사업장 도장"));
            lstImg.Add(new KeyValuePair<string, string>("1", "견적서 옵션 도장"));
            cmbSealKind.DisplayMemberPath = "Value";
            cmbSealKind.SelectedValuePath = "Key";
            // DisplayMemberPath and SelectedValuePath are set before ItemsSource, so the list
            // binds with the Value text shown and the Key string as the value.
            cmbSealKind.ItemsSource = lstImg;

            // The stored seal path is the image Source's URI string, set by Image_Save_Check. Save
            // writes back whatever the Tag holds.
            btnSeal.Tag = m_cfgForm.GetValue("청구서_도장파일경로", string.Empty);
            // chkSeal has to be loaded before Image_Fresh, because Image_Fresh warns about a
            // missing seal file only when seal printing is on.
            m_help.LoadSettingCheckBox(chkSeal, "청구서_도장인쇄", false);
            txtSealSize.Text = m_cfgForm.GetValue("청구서_도장사이즈", "1.8");
            Image_Fresh(imgSeal, m_cfgForm.GetValue("청구서_도장파일경로", string.Empty));
            m_help.LoadSettingComboBoxIndex(cmbSealKind, "청구서_도장종류", "0");

            // The seal kind combo is usable only while seal printing is checked.
            // chkSeal_SelectionChanged keeps this in step afterwards.
            if (chkSeal.IsChecked == true)
            {
                cmbSealKind.IsEnabled = true;
            }
            else
            {
                cmbSealKind.IsEnabled = false;
            }

            m_help.LoadSettingCheckBox(chkPrintComp_alias, "청구서_약칭으로인쇄", false);

            m_help.LoadSettingCheckBox(chkDeposit, "청구서_입금내역출력", true);

            // The box/piece option is shown only when boxes are in use, but its checked state is
            // loaded either way.
            if (GVar.IsBoxUse)
            {
                chkQtyBox.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                chkQtyBox.Visibility = System.Windows.Visibility.Collapsed;
            }
            m_help.LoadSettingCheckBox(chkQtyBox, "청구서_박스/낱개표시", false); // 박스 표기  

            m_help.LoadSettingCheckBox(chkGroupReturn, "청구서_집계반품따로표기", false); // 반품 집계 따로 표기

            m_help.LoadSettingComboBoxIndex(cmbDealDateType, "청구서_인쇄_일자_날짜형식", "0"); // 인쇄 일자 날짜형식

            // Title mode "0" selects the first title radio button; any other stored text selects
            // the second.
            if (m_cfgForm.GetValue("청구서_제목_설정", "0") == "0")
                rbTitle1.IsChecked = true;
            else
                rbTitle2.IsChecked = true;
            txtTitle.Text = m_cfgForm.GetValue("청구서_제목", "");

            m_help.LoadSettingCheckBox(chkPrintPassReceiveTotamt, "청구서_입금액_0원_출력제외", false); // chkPrintPassReceiveTotamt

            // Each step above either finishes or throws, so this method never returns false
            // itself.
            return true;
        }
        #endregion

        #region << cmbFontSize_SelectionChanged >>
        private void cmbFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion

        #region << btnSave_Click >>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Font size and row height text is stored as typed, with no number check here.
            m_cfgForm.SetValue("청구서_상호명폰트크기", txtFontSize.Text.ToString());//상호명 폰트크기저장
            m_help.SaveSettingComboBox(cmbFontSize, "청구서_내용폰트크기");//내용 폰트크기저장
            m_help.SaveSettingComboBox(cmbBankbookFontSize, "청구서_계좌폰트크기");

            m_cfgForm.SetValue("청구서_디테일줄높이", txtRowHeight.Text.ToString());
            m_help.SaveSettingCheckBox(chkLandscape, "청구서_가로인쇄");

            // The company name index is saved only with the project add-on. Without it,
            // InitControls already wrote the value back on load.
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                m_help.SaveSettingComboBoxIndex(cmbCompName, "청구서_인쇄상호명");
            }
            m_help.SaveSettingCheckBox(chkNotPreBal, "청구서_합계금액전미수미포함");
            m_help.SaveSettingCheckBox(chkPageInfo, "청구서_페이지수표시");
            m_cfgForm.SetValue("청구서_발행일자표시", chkPrintDateView.IsChecked.ToString());// 발행일자 출력기능
            m_help.SaveSettingCheckBox(chkPrintDateView, "청구서_발행일자표시");
            m_help.SaveSettingCheckBox(chkReceiveBigo, "청구서_입금비고출력");//11451
            m_help.SaveSettingCheckBox(chkMemo, "청구서_메모출력");
            m_help.SaveSettingCheckBox(chkCompPrint, "청구서_하단공급자출력");//11372
            m_help.SaveSettingCheckBox(chkCeoPrint, "청구서_대표자명인쇄");
            m_cfgForm.SetValue("청구서_메모", txtMemo.Text.ToString());
            m_help.SaveSettingCheckBox(chkSeal, "청구서_도장인쇄");

            // 도장 이미지 저장
            m_cfgForm.SetValue("청구서_도장파일경로", Convert.ToString(btnSeal.Tag));

            m_help.SaveSettingComboBoxIndex(cmbSealKind, "청구서_도장종류");
            m_cfgForm.SetValue("청구서_도장사이즈", txtSealSize.Text.ToString());
            m_help.SaveSettingCheckBox(chkPrintComp_alias, "청구서_약칭으로인쇄");
            m_help.SaveSettingCheckBox(chkDeposit, "청구서_입금내역출력");
            m_help.SaveSettingComboBoxIndex(cmbPrintSumType, "청구서_출력시집계구분");
            m_help.SaveSettingCheckBox(chkQtyBox, "청구서_박스/낱개표시");
            m_help.SaveSettingComboBoxIndex(cmbDealPrintType, "청구서_거래명세표_발행_기준");

            m_help.SaveSettingCheckBox(chkGroupReturn, "청구서_집계반품따로표기");
            m_help.SaveSettingComboBoxIndex(cmbDealDateType, "청구서_인쇄_일자_날짜형식");

            // 청구서 제목 기능 : 20240108
            if (rbTitle1.IsChecked == true)
                m_cfgForm.SetValue("청구서_제목_설정", "0");
            else
                m_cfgForm.SetValue("청구서_제목_설정", "1");
            m_cfgForm.SetValue("청구서_제목", txtTitle.Text);

            m_help.SaveSettingCheckBox(chkPrintPassReceiveTotamt, "청구서_입금액_0원_출력제외");

            // Setting DialogResult on a window shown as a dialog closes it, so Window_Closing runs
            // next and stores the column widths and account text.
            this.DialogResult = true;
        }
        #endregion

        #region << btnSeal_Click >>
        /// <summary>
        /// 도장 등록 및 삭제
        /// </summary>
        private void btnSeal_Click(object sender, RoutedEventArgs e)
        //_________________________________
        {
            // The popup either deletes the seal, picks a new one, or is cancelled, which leaves
            // everything unchanged.
            SealSavePopUpWindow wndSealSave = new SealSavePopUpWindow(5);

            wndSealSave.Owner = this;
            wndSealSave.ShowDialog();

            if (wndSealSave.DialogResult == false) return;

            if (wndSealSave.m_DelYn)
            {
                // A delete clears the stored blob, the preview and the Tag. The saved config path
                // changes only on the next Save, which stores the Tag.
                J3Main.DbObject.TableBase.BlobToImage(null, imgSeal);
                imgSeal.Source = null;
                btnSeal.Tag = string.Empty;
                return;
            }

            // A new image is picked only after the popup confirms. If the file dialog is
            // cancelled, the previous image and its Source stay in place.
            Image_Serch(imgSeal);

            // The Tag takes the preview's URI string, or empty when there is no image. The config
            // value changes only on Save.
            btnSeal.Tag = Image_Save_Check(imgSeal);
        }

        // 이미지 검색
        private void Image_Serch(Image _img)
        //_________________________________
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();

            openFileDialog.FileName = "Images";
            openFileDialog.DefaultExt = ".gif";
            openFileDialog.Filter = "Pictures (*.jpg;*.gif;*.png;*.bmp)|*.jpg;*.gif;*png;*bmp";

            // Only a true result counts; false or null means the user cancelled, and nothing
            // changes.
            Nullable<bool> result = openFileDialog.ShowDialog();

            if (result == true)
            {
                string path = openFileDialog.FileName;
                string font_imgpath;

                // The file must be 16 KB or less (1024 * 16 = 16384 bytes). On a null result the
                // out string is shown as the message and the preview is left alone.
                long maxSize = 1024 * 16;
                byte[] logoimgByte = FileDir.ReadFileAllBytes(path, out font_imgpath, maxSize);
                if (logoimgByte == null)
                {
                    MessageBox.Show(font_imgpath);
                    return;
                }

                // The image is loaded from the file path as a URI, so Source.ToString() later
                // returns that URI string for the Tag.
                BitmapImage imgsrc = new System.Windows.Media.Imaging.BitmapImage();

                imgsrc.BeginInit();
                imgsrc.UriSource = new Uri(path);
                imgsrc.EndInit();

                // Freezing makes the bitmap read-only and lets it be shared across threads.
                imgsrc.Freeze();

                _img.Source = imgsrc as ImageSource;

            }
        }

        // 이미지 화면 경로명 세팅
        private string Image_Save_Check(System.Windows.Controls.Image _img)
        //_________________________________
        {
            if (_img.Source == null)
            {
                return string.Empty;
            }
            else
            {
                // For a BitmapImage loaded from a URI, this gives the URI string, which is what
                // gets stored as the seal path.
                return _img.Source.ToString();
            }
        }

        /// <summary>
        /// 이미지 갱신
        ///  -File.Exists: MSDN참조(파일확인), String.substring: 문자열자르기
        /// </summary>
        /// <param name="_img"></param>
        /// <param name="_path"></param>
        private void Image_Fresh(Image _img, string _path)
        //_________________________________
        {
            // An empty path means no seal is stored, so the preview stays blank.
            if (_path == string.Empty) { return; }
            //원본파일이 존재하지 않으면 도장인쇄 사용시 안내 후 종료
            if (!System.IO.File.Exists(_path.Substring(8)))
            {
                if (chkSeal.IsChecked == true)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str04727 + " " + _path.Substring(8) + "\n\n" + J3Main.Properties.Resources.Str06655, J3Main.Properties.Resources.Str06654);
                }
                return;
            }

            try
            {
                // Building the bitmap may still fail, e.g. for an unreadable image. The exception
                // goes to the shared handler instead of breaking the load.
                BitmapImage imgsrc = new BitmapImage(new Uri(_path));
                _img.Source = imgsrc as ImageSource;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
        }
        #endregion

        #region << chkSeal_SelectionChanged >>
        private void chkSeal_SelectionChanged(object sender, RoutedEventArgs e)
        { 
            // 도장인쇄
            if (chkSeal.IsChecked == true)
            {
                // Keeps the seal kind combo enabled exactly while seal printing is checked,
                // matching the state InitControls sets on load.
                cmbSealKind.IsEnabled = true;
            }
            else
            {
                cmbSealKind.IsEnabled = false;
            }
        }
        #endregion

        #region << cmbSealKind_SelectionChanged >>
        private void cmbSealKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion

        #region << btnSeal_View_Click >>
        /// <summary>
        /// 이미지 확대
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSeal_View_Click(object sender, RoutedEventArgs e)
        //_________________________________________________________________
        {
            // Nothing to open when no seal is shown.
            if (imgSeal.Source == null) { return; }
            Image_expand(imgSeal.Source.ToString());
        }

        /// <summary>
        /// 사진 확인 방법
        /// </summary>
        private void Image_expand(string _path)
        //_________________________________________________________________
        {
            // Passes the image's URI string to the shell, which opens it with the system's default
            // handler for that file type.
            System.Diagnostics.Process.Start(@"" + _path);
        }
        #endregion << btnSeal_View_Click >>

        #region << chkQtyBox_MouseMove >>
        private void chkQtyBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Passes the hovered control and a fixed number string to the shared GMod routine on
            // each mouse move.
            GMod.MsgDevelopmentNumber(sender, "#18676");
        }
        #endregion

        #region << chkGroupReturn_MouseMove >>
        private void chkGroupReturn_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#18747");
        }
        #endregion

        /// <summary>
        /// 청구서 제목 라디오 버튼 설명 보여주기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbTitle_MouseMove(object sender, MouseEventArgs e)
        {
            // Used as the mouse-move handler for the title radio buttons, with a fixed number
            // string.
            GMod.MsgDevelopmentNumber(sender, "#20643");
        }
        #endregion
    }
}
