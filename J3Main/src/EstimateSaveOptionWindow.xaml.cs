/*
 * Lets the user view and change the options that govern estimate entry and estimate printing,
 * keeping every choice in the per-form configuration store. The constructor wires the radio groups
 * and keeps the sample print data. On load, InitControls sets up the preview grid and combo box
 * items, then LoadSettings reads each stored value into its control and leaves the loaded value in
 * the control's Tag as a baseline. IsChanged compares controls against those baselines or the
 * store, which drives both the save button and the unsaved-changes prompt on close. SaveSettings
 * and SavePrintSettings write everything back, and the click handlers keep dependent controls
 * enabled, disabled or hidden to match their parent options.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;

namespace J3Main
{
    public partial class EstimateSaveOptionWindow : System.Windows.Window
    {
        #region member variables
        /// <summary>
        /// Wraps the form configuration and does the control-to-key load and save work for check
        /// boxes, combo boxes, radio groups and text boxes.
        /// </summary>
        OptionWindowHelper m_helper;
        /// <summary>
        /// Form-level configuration store. It is passed on to the margin, custom-form,
        /// default-remarks and cursor-option child windows, so they share one store.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Per-user grid configuration, looked up by this window's type name and applied to the
        /// preview grid's style in LoadSettings.
        /// </summary>
        IConfigManager m_cfgGrid;
        DataTable m_dtTableTabStop;

        /// <summary>
        /// Date-format radio buttons. The checked button's Tag is the value that is stored and
        /// compared, and the default when nothing is stored is "yyyy-MM-dd".
        /// </summary>
        System.Windows.Controls.RadioButton[] m_DateRadioArr;
        /// <summary>
        /// Title radio buttons. RadioTitle_Click switches on these Tags to enable or disable the
        /// custom title text box.
        /// </summary>
        System.Windows.Controls.RadioButton[] m_TitleRadioArr;
        /// <summary>
        /// Six VAT-mode radio buttons. Their position in the array matches the numbered
        /// radioVatType controls that LoadSettings and radioVat_Click test.
        /// </summary>
        System.Windows.Controls.RadioButton[] m_VatRadioArr;

        /// <summary>
        /// Sample estimate rows. Only the first row is shown in the preview grid, and the full
        /// table is handed on to the custom-form window.
        /// </summary>
        DataTable m_PrintSample;
        /// <summary>
        /// Top and left print margins held in memory. They are read from the store on load,
        /// replaced only by the margin window, and written back only on save.
        /// </summary>
        float fMarginY;
        float fMarginX;
        #endregion member variables

        #region constructor
        /// <summary>
        /// Both arguments are kept for later use. Nothing is read from the store here, because
        /// loading waits until Window_Loaded, after the XAML controls exist.
        /// </summary>
        public EstimateSaveOptionWindow(IConfigManager _cfgForm, DataTable _PrintSample)
        {
            // Must run first, because every control referenced below is created here.
            InitializeComponent();
            this.m_helper = new OptionWindowHelper(_cfgForm);

            this.m_cfgForm = _cfgForm;
            this.m_cfgGrid = GMod.GetUserGridConfig(this.GetType().Name);

            // Array order is what the radio helpers walk when finding the checked button and when
            // selecting one by stored value.
            this.m_DateRadioArr = new System.Windows.Controls.RadioButton[] { radioDate1, radioDate2, radioDate3, radioDate4 };
            this.m_TitleRadioArr = new System.Windows.Controls.RadioButton[] { radioTitle1, radioTitle2 };
            this.m_VatRadioArr = new System.Windows.Controls.RadioButton[] { radioVatType1, radioVatType2, radioVatType3, radioVatType4, radioVatType5, radioVatType6 };
            this.m_PrintSample = _PrintSample;
            // Adds a resource text in parentheses to whatever title the XAML set.
            Title += "(" + Properties.Resources.Str12002 + ")";
        }
        #endregion constructor

        #region event Handler - Window...
        /// <summary>
        /// Runs the shared load routine, reveals controls that apply only to certain add-ons or
        /// database users, fits the window to small screens, and then fills and loads every
        /// control.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step refuses the window, it closes at once and none of the
            // settings are loaded.
            if (GMod.WindowLoadedCommon(this, this.m_cfgForm) == false)
            {
                this.Close();
                return;
            }
            // The dedicated-form check box is visible only when that add-on is enabled. Its load,
            // compare and save steps are guarded by the same flag.
            if(GVar.ConfigDB.AddonBritetiaCST)
            {
                chkBritetiaReportYn.Visibility = Visibility.Visible;
            }
            // The chkHas option is shown only for two specific database user names. The same name
            // test guards its load, compare and save.
            if (GVar.Db.DbUser.Equals("cust_user1") || GVar.Db.DbUser.Equals("cust_user2"))
            {
                chkHas.Visibility = Visibility.Visible;
            }
            // Project options are shown or collapsed explicitly in both branches, so the result
            // does not depend on the XAML default.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                chkProjectAddrView.Visibility = Visibility.Visible;
                chkProjectInfoView.Visibility = Visibility.Visible;
            }
            else
            {
                chkProjectAddrView.Visibility = Visibility.Collapsed;
                chkProjectInfoView.Visibility = Visibility.Collapsed;
            }
            // The auto-remarks option is made visible only for two other database user names. Its
            // load and save are not guarded by this test.
            if(GVar.Db.DbUser.Equals("cust_user3")|| GVar.Db.DbUser.Equals("cust_user4"))
            {
                chkAutoRemarks.Visibility = Visibility.Visible;
            }

            // Starts from the primary screen height and then switches to the screen that holds
            // this window, so on multi-monitor setups the window's own monitor decides.
            int maxy = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            // WPF에서 화면 해상도 구하기
            var helper = new System.Windows.Interop.WindowInteropHelper(this);
            var screen = System.Windows.Forms.Screen.FromHandle(helper.Handle);

            if (screen != null)
            {
                maxy = screen.Bounds.Height;
            }

            // On short screens the main scroll viewer is capped at 90% of the screen height. For
            // example, a 768-pixel screen gives 768 * 0.9 = 691.2. Taller screens keep the XAML
            // height.
            if (maxy <= 768)
            {
                svMain.Height = maxy * 0.9;
            }

            // Runs after the screen sizing so the grid and combo boxes are filled against the
            // final layout.
            this.InitControls();
        }
        /// <summary>
        /// Closing without a successful save asks before unsaved changes are dropped. Whether or
        /// not a prompt appears, the common close routine always runs, and the grid layout is
        /// saved.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // btnSave_Click sets DialogResult to true before the window closes, so a completed
            // save skips this prompt.
            if (this.DialogResult != true)
            {
                // IsChanged reads every baseline Tag, so this prompt depends on LoadSettings
                // having run during load.
                if (IsChanged())
                {
                    // Answering No cancels the close and skips the common closing work, so the
                    // window stays open with its edits.
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            GMod.WindowClosingCommon(this, this.m_cfgForm);
            // When the grid has initialised its own layout, that layout is saved and the numbered
            // column-width keys are deleted. This matches SavePrintSettings, so stored widths do
            // not compete with the saved layout.
            if (dataGrid_print.m_bGridInited == true)
            {
                dataGrid_print.MjSaveLayout();

                for (int nIdx = 0; nIdx < dataGrid_print.Columns.Count; nIdx++)
                {
                    this.m_cfgForm.DeleteKey("견적서_칼럼길이" + (nIdx + 1).ToString());
                }
            }
        }
        /// <summary>
        /// F2 with no modifier acts as the save button, and the key is marked handled so nothing
        /// else reacts to it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
                return;
            }
        }
        #endregion event Handler - Window...

        #region event Handler - Button...
        /// <summary>
        /// Saving is refused with a notice when nothing differs from the loaded values. After a
        /// successful save, a short message appears for 1000 ms and setting DialogResult closes the
        /// window.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (IsChanged() == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }
            // SaveSettings returns false only when IsValid fails, and then the window stays open.
            if (SaveSettings() == false)
                return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            // Setting DialogResult on a modal window closes it, and Window_Closing then sees true
            // and skips the prompt.
            this.DialogResult = true;
        }
        #endregion event Handler - Button...

        #region private methods
        /// <summary>
        /// Prepares the preview grid and static combo box items, then loads the stored settings,
        /// then shows the sample row and sets control states that depend on the loaded values. It
        /// always returns true.
        /// </summary>
        private bool InitControls()
        {
            // Numeric columns of the preview grid use the configured decimal places: quantity,
            // price, and the three amount columns.
            dataGrid_print.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true);
            dataGrid_print.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true);
            dataGrid_print.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            dataGrid_print.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            dataGrid_print.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true);

            #region Bind 데이터
            // Each list is a key/value pair. Key is the stored value (SelectedValuePath) and Value
            // is the displayed text (DisplayMemberPath).
            List<KeyValuePair<string, string>> list;

            #region 도장 종류
            // Seal kind: key "0" is the office seal and key "1" is the seal set in the estimate
            // options. The default loaded later is "0".
            list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("0", "사업장 도장"));
            list.Add(new KeyValuePair<string, string>("1", "견적서 옵션 도장"));
            this.cmbSealKind.DisplayMemberPath = "Value";
            this.cmbSealKind.SelectedValuePath = "Key";
            this.cmbSealKind.ItemsSource = list; 
            #endregion

            #region 인쇄 옵션
            list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("0", "바코드"));
            list.Add(new KeyValuePair<string, string>("1", "메이커"));
            this.cmbPrintBarcodeType.DisplayMemberPath = "Value";
            this.cmbPrintBarcodeType.SelectedValuePath = "Key";
            this.cmbPrintBarcodeType.ItemsSource = list;
            #endregion

            #region 상호
            // Company-name choices use integer keys 0 and 1. They are loaded and saved by index,
            // not by value.
            var list2 = new List<KeyValuePair<int, string>>();
            list2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00288));
            list2.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00288 + " + " + Properties.Resources.Str00077));

            this.cmbCompName.ItemsSource = list2;
            #endregion

            #region 견번
            // Estimate number kind: keys "0" and "1", with the displayed text taken from
            // resources.
            list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("0", Properties.Resources.Str11056));
            list.Add(new KeyValuePair<string, string>("1", Properties.Resources.Str02009));
            this.cmbCustno.DisplayMemberPath = "Value";
            this.cmbCustno.SelectedValuePath = "Key";
            this.cmbCustno.ItemsSource = list;
            #endregion
            #endregion

            #region 특별단가
            // The special-price panel is only ever made visible here. If the option is off, its
            // XAML visibility stands.
            if (GVar.ConfigDB.OptUseSpecialPrice)
                splSpecialPrice.Visibility = Visibility.Visible;
            #endregion

            // Must come after the ItemsSource assignments above, because the load helpers select
            // items by stored value or index, and an empty list would leave nothing selected.
            LoadSettings();

            #region 사용자 Grid 관련 설정
            // Only the first sample row is imported into a table that has the sample's schema
            // (Clone copies columns, not rows). The loop runs once, so the preview always shows a
            // single row. An empty sample leaves the grid without a source.
            if (m_PrintSample.Rows.Count > 0)
            {
                DataTable temp = new DataTable();
                temp = m_PrintSample.Clone();

                for (int nRowCount = 0; nRowCount < 1; nRowCount++)
                {
                    temp.ImportRow(m_PrintSample.Rows[nRowCount]);
                }
                dataGrid_print.ItemsSource = temp;
            }
            // The margin button is shown only when neither the dedicated-form option nor the
            // chkHas form option is stored as true. Either option being true hides it.
            if (!Convert.ToBoolean(m_cfgForm.GetValue("견적서인쇄_전용양식사용", false.ToString())))
            {
                if (Convert.ToBoolean(m_cfgForm.GetValue("belsanix_견적서", false.ToString())))
                {
                    this.btnSetMargin.Visibility = Visibility.Collapsed;
                }
                else
                    this.btnSetMargin.Visibility = Visibility.Visible;
            }
            else
                this.btnSetMargin.Visibility = Visibility.Collapsed;
            
            // Showing zero amounts only matters when zero-amount lines are printed, so that box
            // follows the print box. chkPrintZeroAmount_Click keeps the two in step afterwards.
            if(chkPrintZeroAmount.IsChecked==true)
            {
                this.chkShowZeroAmount.IsEnabled = true;
            }
            else
                this.chkShowZeroAmount.IsEnabled = false;

            #endregion
            return true;
        }
        /// <summary>
        /// Reads each stored option into its control, using the defaults given here when a key is
        /// missing. It fills the combo boxes whose items depend on configuration, then sets enable
        /// and visibility rules that depend on the loaded values. The baselines left in control
        /// Tags here are what IsChanged compares against.
        /// </summary>
        private void LoadSettings()
        {
            #region '거래처/전표입력옵션 
            this.m_helper.LoadSettingCheckBox(chkViewStock, "기본창고_재고보기", false);
            this.m_helper.LoadSettingComboBoxIndex(cmbStoreHouseType, "재고보기_창고구분", "0");
            this.m_helper.LoadSettingCheckBox(chkCustClear, "거래처변경시_새전표", false);
            this.m_helper.LoadSettingCheckBox(chkNotUsedExportSale, "매출넘김_사용안함", false);
            this.m_helper.LoadSettingCheckBox(chkViewProfitOpt, "이익률계산_단가기준", false);
            this.m_helper.LoadSettingCheckBox(chkSpecialPrice, "견적서복사_특별단가저장안함", false);
            this.m_helper.LoadSettingCheckBox(chkLockTotal, "견적서_합계입력잠금", true);
            this.m_helper.LoadSettingCheckBox(chkExcludRemarks, "견적서_매출넘김비고제외", false);
            this.m_helper.LoadSettingCheckBox(chkAutoRemarks, "견적서_비고자동입력", false);
            #endregion

            #region 도장파일 
            // The seal path is kept in the button Tag in the same form it is saved. It stays empty
            // when no seal has been chosen.
            btnSeal.Tag = m_cfgForm.GetValue("견적서인쇄_도장파일경로", string.Empty);
            this.m_helper.LoadSettingCheckBox(chkSeal, "견적서인쇄_도장인쇄", false);
            this.m_helper.LoadSettingComboBox(cmbSealKind, "견적서인쇄_도장종류", "0");
            
            // The seal-kind combo box is usable only while seal printing is on.
            // chkSeal_SelectionChanged applies the same rule later.
            if (chkSeal.IsChecked == true)
            {
                cmbSealKind.IsEnabled = true;
            }
            else
                cmbSealKind.IsEnabled = false;

            // Seal size is plain text with a default of "1.8". Changes are detected through the
            // text box's IsModified flag, not by comparing values.
            txtSealSize.Text = m_cfgForm.GetValue("견적서인쇄_도장사이즈", "1.8");
            // Loads the seal preview from the stored path. If the file is gone, this only warns
            // when seal printing is on.
            Image_Fresh(imgSeal, m_cfgForm.GetValue("견적서인쇄_도장파일경로", string.Empty));
            #endregion

            #region 옵션정보
            this.m_helper.LoadSettingRadioButton(m_DateRadioArr, "견적서인쇄_일자설정", "yyyy-MM-dd");
            this.m_helper.LoadSettingRadioButton(m_TitleRadioArr, "견적서인쇄_제목설정", "견적서");
            this.m_helper.LoadSettingRadioButton(m_VatRadioArr, "견적서인쇄_부가세설정", "부가세포함");

            // VAT modes 1, 2, 5 and 6 show separate supply amount, VAT and total columns. Mode 3
            // shows a single amount column without VAT. Mode 4 leaves the columns as they are.
            if (radioVatType1.IsChecked == true || radioVatType2.IsChecked == true || radioVatType5.IsChecked == true || radioVatType6.IsChecked == true)
            {
                dataGrid_print.Columns["sup_amt"].Header = "공급가액";
                dataGrid_print.Columns["vat"].Visible = true;
                dataGrid_print.Columns["tot_amt"].Visible = true;
            }
            else if (radioVatType3.IsChecked == true)
            {
                dataGrid_print.Columns["sup_amt"].Header = "금액";
                dataGrid_print.Columns["vat"].Visible = false;
            }
            // Applies the header and visibility changes to the preview grid right away.
            dataGrid_print.UpdateLayout();
            dataGrid_print.RefreshData();

            // The built-in title needs no free text, so the text box starts disabled.
            // RadioTitle_Click enables it when the custom radio is chosen.
            if (m_cfgForm.GetValue("견적서인쇄_제목설정", "견적서") == "견적서")
            {
                txtTitle.IsEnabled = false;
            }
            txtTitle.Text = m_cfgForm.GetValue("견적서인쇄_제목텍스트", string.Empty);
            txtEstimateMungu.Text = m_cfgForm.GetValue("견적서인쇄_견적문구", "아래와 같이 견적합니다.");
            #endregion

            #region 사업장/인쇄설정
            // When the login office is used, the office combo box is disabled. Its stored
            // selection is still loaded and saved.
            this.m_helper.LoadSettingCheckBox(chkIsUserOffice, "견적서인쇄_로그인사업장", true);
            int nOfficeCode = int.Parse(m_cfgForm.GetValue("견적서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString()));
            // The office list is fetched with a different second argument depending on whether the
            // multi-office add-on is on. The stored office code defaults to the login user's
            // office.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE);
            }
            this.m_helper.LoadSettingComboBox(cmbOffice, "견적서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString());
            if (chkIsUserOffice.IsChecked == true)
            {
                cmbOffice.IsEnabled = false;
            }

            this.m_helper.LoadSettingCheckBox(chkPrintEstiNum, "견적서인쇄_견적번호인쇄", true);
            this.m_helper.LoadSettingCheckBox(chkPrintComplias, "견적서인쇄_견적약칭인쇄", true);
            this.m_helper.LoadSettingCheckBox(chkPrintNorm, "견적서인쇄_규격인쇄", true);
            this.m_helper.LoadSettingCheckBox(chkPrintBarcode, "견적서인쇄_바코드인쇄", true);
            this.m_helper.LoadSettingComboBox(cmbPrintBarcodeType, "견적서인쇄_바코드인쇄Type", "0");
            this.m_helper.LoadSettingCheckBox(chkPrintProvider, "견적서인쇄_공급자정보인쇄", true);
            this.m_helper.LoadSettingCheckBox(chkPrintTotal, "견적서인쇄_합계인쇄", true);
            this.m_helper.LoadSettingCheckBox(chkDelPrintTotal, "견적서인쇄_합계금액인쇄제외", false);
            this.m_helper.LoadSettingCheckBox(chkPrintCustNameBold, "견적서인쇄_거래처명굵게", false);
            this.m_helper.LoadSettingCheckBox(chkPrintDeliveryDate, "견적서인쇄_납품예정일인쇄", true);
            this.m_helper.LoadSettingCheckBox(chkConvertBox, "견적서인쇄_수량을박스낱개로", false);
            // The box/piece display mode can only be chosen while quantity conversion is on.
            if (chkConvertBox.IsChecked == true)
            {
                this.cmbConvertBox.IsEnabled = true;
            }
            else
                this.cmbConvertBox.IsEnabled = false;

            // The two display modes are 0 and 1 in both branches. Only the labels change, adding a
            // bowl unit when bowls are in use, so stored values mean the same thing either way.
            var list = new List<KeyValuePair<int, string>>();
            if (GVar.IsBowlUse == true)
            {
                list.Add(new KeyValuePair<int, string>(0, "박스/볼/낱개"));
                list.Add(new KeyValuePair<int, string>(1, "박스/볼/낱개(총수량)"));
            }
            else
            {
                list.Add(new KeyValuePair<int, string>(0, "박스/낱개"));
                list.Add(new KeyValuePair<int, string>(1, "박스/낱개(총수량)"));
            }
            this.cmbConvertBox.ItemsSource = list;
            this.m_helper.LoadSettingComboBox(cmbConvertBox, "견적서인쇄_수량표시type", "0");

            int myFontSize = int.Parse(m_cfgForm.GetValue("견적서인쇄_폰트크기", "8"));
            // Offers font sizes 5 through 12: nIdx runs 0 to 7 and each value is nIdx + 5. The
            // default is 8.
            var list3 = new List<KeyValuePair<int, int>>();
            for (int nIdx = 0; nIdx < 8; nIdx++)
            {
                list3.Add(new KeyValuePair<int, int>(nIdx + 5, nIdx + 5));
            }
            this.cmbFontSize.ItemsSource = list3;
            this.m_helper.LoadSettingComboBox(cmbFontSize, "견적서인쇄_폰트크기", "8");

            int myProdLine = int.Parse(m_cfgForm.GetValue("견적서인쇄_상품라인수", "20"));
            // Offers 10 through 20 product lines per page: nIdx runs 0 to 10 inclusive and each
            // value is nIdx + 10. The default is 20.
            var list4 = new List<KeyValuePair<int, int>>();
            for (int nIdx = 0; nIdx <= 10; nIdx++)
            {
                list4.Add(new KeyValuePair<int, int>(nIdx + 10, nIdx + 10));
            }
            this.cmbProdLine.ItemsSource = list4;
            this.m_helper.LoadSettingComboBox(cmbProdLine, "견적서인쇄_상품라인수", "20");

            // Grid style has to be applied before the widths below, so the stored widths win over
            // the style.
            dataGrid_print.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            // Column widths come from keys numbered from 1, so column 0 uses the key ending in 1,
            // with a default width of 100. IsChanged compares these same keys to ActualWidth.
            for (int nIdx = 0; nIdx < dataGrid_print.Columns.Count; nIdx++)
            {
                dataGrid_print.Columns[nIdx].Width = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이" + (nIdx + 1).ToString(), "100"));
            }

            this.m_helper.LoadSettingCheckBox(chkPageSumInfoView, "견적서인쇄_페이지마다합계인쇄", false);

            #region 계좌번호
            this.m_helper.LoadSettingCheckBox(chkBankbook, "견적서인쇄_계좌번호인쇄", false);
            string strBankbook = m_cfgForm.GetValue("견적서인쇄_계좌번호", string.Empty);

            // The account combo box is usable only while account printing is on, and
            // chkBankbook_Click keeps it that way.
            if (chkBankbook.IsChecked == true)
            {
                cmbBankbook.IsEnabled = true;
            }
            else
                cmbBankbook.IsEnabled = false;

            FillComboBoxUtil.Fill(this.cmbBankbook, BankbookTable.GetFillComboBoxData_Detail(false), FillComboBoxUtil.TopItemType.NONE);
            // The stored account is selected only when account printing is on, the list is not
            // empty and an account was stored. The Tag keeps the stored value as the baseline.
            if (chkBankbook.IsChecked == true && cmbBankbook.Items.Count > 0 && strBankbook.Equals(string.Empty) == false)
            {
                cmbBankbook.SelectedValue = strBankbook;
                cmbBankbook.Tag = strBankbook;
            }
            else
            {
                // Otherwise nothing is selected and the Tag becomes -1. IsChanged then skips its
                // account check while SelectedValue stays null.
                cmbBankbook.SelectedIndex = -1;
                if (cmbBankbook.SelectedValue == null)
                {
                    cmbBankbook.Tag = -1;
                }
                else
                    cmbBankbook.Tag = cmbBankbook.SelectedValue;
            }
            #endregion
            this.m_helper.LoadSettingCheckBox(chkPrintfbEmployee, "견적서인쇄_담당자인쇄", false);
            this.m_helper.LoadSettingCheckBox(chkPrintFixedLine, "견적서인쇄_라인수고정", false);
            this.m_helper.LoadSettingComboBoxIndex(cmbCompName, "견적서_인쇄상호명", "0");
            // Without the project add-on, the company-name option is hidden and its current index
            // is written straight to the store during load. SavePrintSettings saves it only when
            // the add-on is on.
            if(!GVar.ConfigDB.AddonProjectManage)
            {
                this.dpCompName.Visibility = Visibility.Collapsed;
                this.m_helper.SaveSettingComboBox(this.cmbCompName, "견적서_인쇄상호명");
            }
            // When this option is checked, the page-total, fixed-line and product-line options are
            // shown. When it is unchecked, the last-page-total option is shown instead.
            // chkNewType_Click applies the same split.
            this.m_helper.LoadSettingCheckBox(chkNewType, "견적서인쇄_구양식사용", false);
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                // Loaded only with the add-on flag on. SetBritetiaReprotStatus then enables or
                // disables the main option groups to match the loaded value.
                this.m_helper.LoadSettingCheckBox(this.chkBritetiaReportYn, "견적서인쇄_전용양식사용", false);
                SetBritetiaReprotStatus();
            }
            if (GVar.Db.DbUser.Equals("cust_user1") || GVar.Db.DbUser.Equals("cust_user2"))
            {
                // Loaded only for the two database users. UpdateHasReportState then disables the
                // controls that form does not use.
                this.m_helper.LoadSettingCheckBox(this.chkHas, "belsanix_견적서", false);
                UpdateHasReportState();
            }
            // float.Parse of the stored text, with "0" when the key is missing. IsChanged parses
            // the same keys again for comparison.
            fMarginY = float.Parse(m_cfgForm.GetValue("견적서인쇄_위쪽여백", "0"));
            fMarginX = float.Parse(m_cfgForm.GetValue("견적서인쇄_왼쪽여백", "0"));

            this.m_helper.LoadSettingCheckBox(chkLastPageReportFooter, "견적서인쇄_마지막장총합계", false);
            if (chkNewType.IsChecked == false)
            {
                this.chkPageSumInfoView.IsEnabled = false;
                this.chkPrintFixedLine.IsEnabled = false;
                this.cmbProdLine.IsEnabled = false;

                this.chkPageSumInfoView.Visibility = Visibility.Hidden;
                this.chkPrintFixedLine.Visibility = Visibility.Hidden;
                this.cmbProdLine.Visibility = Visibility.Hidden;

                this.chkLastPageReportFooter.IsEnabled = true;
                this.chkLastPageReportFooter.Visibility = Visibility.Visible;
                this.chkLongRemarkAutoHeight.Visibility = Visibility.Collapsed;
            }
            else
            {
                chkPageSumInfoView.IsEnabled = true;
                this.chkPrintFixedLine.IsEnabled = true;
                this.cmbProdLine.IsEnabled = true;

                this.chkPageSumInfoView.Visibility = Visibility.Visible;
                this.chkPrintFixedLine.Visibility = Visibility.Visible;
                this.cmbProdLine.Visibility = Visibility.Visible;

                this.chkLastPageReportFooter.IsEnabled = false;
                this.chkLastPageReportFooter.Visibility = Visibility.Hidden;
                this.chkLongRemarkAutoHeight.Visibility = Visibility.Visible;
            }

            m_helper.LoadSettingCheckBox(chkFindKeepCust, "견적서검색거래처유지", false);

            this.m_helper.LoadSettingComboBox(cmbCustno, "견적서인쇄_번호종류", "0");
            m_helper.LoadSettingCheckBox(chkUseBlank, "견적서인쇄_이하여백생략", false);
            m_helper.LoadSettingCheckBox(chkProjectInfoView, "견적서인쇄_프로젝트정보인쇄", false);
            m_helper.LoadSettingCheckBox(chkProjectAddrView, "견적서인쇄_프로젝트주소인쇄", false);

            // Project info can only be printed along with the staff member. Unchecking staff
            // printing clears and disables both project options, and project address needs project
            // info. The click handlers below keep the same chain.
            if (chkPrintfbEmployee.IsChecked == true)
            {
                chkProjectInfoView.IsEnabled = true;
            }
            else
            {
                chkProjectInfoView.IsEnabled = false;
                chkProjectInfoView.IsChecked = false;
                chkProjectAddrView.IsEnabled = false;
                chkProjectAddrView.IsChecked = false;
            }
            if (chkProjectInfoView.IsChecked == true)
            {
                chkProjectAddrView.IsEnabled = true;
            }
            else
            {
                chkProjectAddrView.IsEnabled = false;
            }

            // A custom form replaces the grid layout, so the grid and the spec and barcode options
            // are locked and only the custom-form button is active.
            m_helper.LoadSettingCheckBox(chkCustom, "견적서인쇄_커스텀양식사용", false);
            if (chkCustom.IsChecked == true)
            {
                this.btnCustom.IsEnabled = true;
                this.dataGrid_print.IsEnabled = false;
                this.chkPrintNorm.IsEnabled = false;
                this.chkPrintBarcode.IsEnabled = false;
                this.cmbPrintBarcodeType.IsEnabled = false;
            }
            else
            {
                this.btnCustom.IsEnabled = false;
                this.dataGrid_print.IsEnabled = true;
                this.chkPrintNorm.IsEnabled = true;
                this.chkPrintBarcode.IsEnabled = true;
                this.cmbPrintBarcodeType.IsEnabled = true;
            }
            this.m_helper.LoadSettingCheckBox(chkPrintZeroAmount, "견적서인쇄_금액0인쇄", true);
            this.m_helper.LoadSettingCheckBox(chkShowZeroAmount, "견적서인쇄_금액0표시", true);
            this.m_helper.LoadSettingCheckBox(chkPrintZeroQty, "견적서인쇄_수량0발행제한", false);
            this.m_helper.LoadSettingCheckBox(chkPrintRemarks, "견적서인쇄_견적비고인쇄", true);
            this.m_helper.LoadSettingCheckBox(chkLongRemarkAutoHeight, "견적서인쇄_비고길면_비고높이_자동", false);

            this.m_helper.LoadSettingCheckBox(chkPrintPriceAmount, "견적서인쇄_단가/금액인쇄", true);
            this.m_helper.LoadSettingCheckBox(chkUseWatermark, "견적서인쇄_워터마크인쇄", false);

            #endregion
        }
        /// <summary>
        /// Returns true at the first control that differs from its baseline, so the order of checks
        /// does not change the result. Check boxes and most combo boxes compare with their Tag, and
        /// the radio groups, seal path, column widths and margins compare with the stored values.
        /// Text boxes rely on IsModified.
        /// </summary>
        private bool IsChanged()
        {
            #region '거래처/전표입력옵션 
            // Each (bool)Tag cast needs a bool baseline in the Tag. A check box whose Tag was
            // never set would fail this cast.
            if ((bool)this.chkViewStock.Tag != chkViewStock.IsChecked)
            {
                return true;
            }
            // The storehouse type is loaded and saved by index, so the baseline is an int index
            // and not a value.
            if ((int)this.cmbStoreHouseType.Tag != this.cmbStoreHouseType.SelectedIndex)
            {
                return true;
            }
            if ((bool)this.chkCustClear.Tag != chkCustClear.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkNotUsedExportSale.Tag != chkNotUsedExportSale.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkViewProfitOpt.Tag != chkViewProfitOpt.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkSpecialPrice.Tag != chkSpecialPrice.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkLockTotal.Tag != chkLockTotal.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkExcludRemarks.Tag != chkExcludRemarks.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkAutoRemarks.Tag != chkAutoRemarks.IsChecked)
            {
                return true;
            }
            #endregion

            #region 도장파일
            if ((bool)chkSeal.Tag != chkSeal.IsChecked)
            {
                return true;
            }
            // The stored seal path is compared with the button Tag, which btnSeal_Click replaces
            // with the chosen image source or with an empty string after a delete.
            if (m_cfgForm.GetValue("견적서인쇄_도장파일경로", string.Empty).ToString() != btnSeal.Tag.ToString())
            {
                return true;
            }
            if (txtSealSize.IsModified == true)
            {
                return true;
            }
            // Combo boxes loaded by value compare Tag and SelectedValue as strings, so a "0"
            // baseline matches a selected key "0".
            if (cmbSealKind.Tag.ToString() != cmbSealKind.SelectedValue.ToString())
            {
                return true;
            }
            #endregion

            #region 옵션정보
            // A radio group compares the stored value with the Tag of its checked button, and a
            // missing key counts as the same default that LoadSettings uses.
            if (m_cfgForm.GetValue("견적서인쇄_일자설정", "yyyy-MM-dd") != ControlsUtil.GetCheckedRadioButtonTag(this.m_DateRadioArr))
            {
                return true;
            }
            if (m_cfgForm.GetValue("견적서인쇄_제목설정", "견적서") != ControlsUtil.GetCheckedRadioButtonTag(this.m_TitleRadioArr))
            {
                return true;
            }
            if (m_cfgForm.GetValue("견적서인쇄_부가세설정", "부가세포함") != ControlsUtil.GetCheckedRadioButtonTag(this.m_VatRadioArr))
            {
                return true;
            }
            if (txtTitle.IsModified == true)
            {
                return true;
            }
            #endregion

            #region 사업장/인쇄설정
            if ((bool)this.chkIsUserOffice.Tag != chkIsUserOffice.IsChecked)
            {
                return true;
            }
            if (cmbOffice.Tag.ToString() != cmbOffice.SelectedValue.ToString())
            {
                return true;
            }
            if ((bool)this.chkPrintEstiNum.Tag != chkPrintEstiNum.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintComplias.Tag != chkPrintComplias.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintNorm.Tag != chkPrintNorm.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintBarcode.Tag != chkPrintBarcode.IsChecked)
            {
                return true;
            }
            // GMod.ConvertToInt turns the barcode-type Tag into an int for comparison with the
            // selected index.
            if (GMod.ConvertToInt(this.cmbPrintBarcodeType.Tag) != this.cmbPrintBarcodeType.SelectedIndex)
            {
                return true;
            }
            if ((bool)this.chkPrintProvider.Tag != chkPrintProvider.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintTotal.Tag != chkPrintTotal.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkDelPrintTotal.Tag != chkDelPrintTotal.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintCustNameBold.Tag != chkPrintCustNameBold.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintDeliveryDate.Tag != chkPrintDeliveryDate.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkConvertBox.Tag != chkConvertBox.IsChecked)
            {
                return true;
            }
            if (this.cmbConvertBox.Tag.ToString() != cmbConvertBox.SelectedValue.ToString())
            {
                return true;
            }
            if (cmbFontSize.Tag.ToString() != cmbFontSize.SelectedValue.ToString())
            {
                return true;
            }
            // Stored widths are compared as text with ActualWidth.ToString(). A stored "100"
            // matches an actual width of 100, but a width of 100.5 gives "100.5" and counts as a
            // change.
            for (int nIdx = 0; nIdx < dataGrid_print.Columns.Count; nIdx++)
            {
                if (m_cfgForm.GetValue("견적서_칼럼길이" + (nIdx + 1).ToString(), "100") != dataGrid_print.Columns[nIdx].ActualWidth.ToString())
                {
                    return true;
                }
            }

            if (txtEstimateMungu.IsModified == true)
            {
                return true;
            }
            if ((bool)this.chkPageSumInfoView.Tag != chkPageSumInfoView.IsChecked)
            {
                return true;
            }
            #region 계좌번호
            if ((bool)this.chkBankbook.Tag != chkBankbook.IsChecked)
            {
                return true;
            }
            // The account check applies only when something is selected. When nothing is selected
            // the null SelectedValue skips it, even if the Tag holds a stored value.
            if (cmbBankbook.SelectedValue != null && cmbBankbook.Tag.ToString() != cmbBankbook.SelectedValue.ToString())
            {
                return true;
            }
            #endregion
            if (cmbProdLine.Tag.ToString() != cmbProdLine.SelectedValue.ToString())
            {
                return true;
            }
            if ((bool)this.chkPrintfbEmployee.Tag != chkPrintfbEmployee.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrintFixedLine.Tag != chkPrintFixedLine.IsChecked)
            {
                return true;
            }

            // The company-name baseline is compared with the selected index as a string, because
            // this option is loaded and saved by index.
            if (cmbCompName.Tag.ToString() != cmbCompName.SelectedIndex.ToString())
            {
                return true;
            }
            if ((bool)this.chkFindKeepCust.Tag != chkFindKeepCust.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkNewType.Tag != chkNewType.IsChecked)
            {
                return true;
            }
            if (cmbCustno.Tag.ToString() != cmbCustno.SelectedValue.ToString())
            {
                return true;
            }
            if ((bool)this.chkUseBlank.Tag != chkUseBlank.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkProjectInfoView.Tag != chkProjectInfoView.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkProjectAddrView.Tag != chkProjectAddrView.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkCustom.Tag != chkCustom.IsChecked)
            {
                return true;
            }
            // Margins are compared with freshly parsed stored values, so a value accepted from the
            // margin window counts as a change until it is saved.
            if (fMarginY != float.Parse(m_cfgForm.GetValue("견적서인쇄_위쪽여백", "0")))
            {
                return true;
            }
            if (fMarginX != float.Parse(m_cfgForm.GetValue("견적서인쇄_왼쪽여백", "0")))
            {
                return true;
            }
            if ((bool)chkPrintZeroAmount.Tag != (bool)chkPrintZeroAmount.IsChecked)
            {
                return true;
            }
            if ((bool)chkShowZeroAmount.Tag != (bool)chkShowZeroAmount.IsChecked)
            {
                return true;
            }
            if ((bool)chkPrintZeroQty.Tag != (bool)chkPrintZeroQty.IsChecked)
            {
                return true;
            }
            if ((bool)chkPrintRemarks.Tag != (bool)chkPrintRemarks.IsChecked)
            {
                return true;
            }
            if((bool)chkLastPageReportFooter.Tag != (bool)chkLastPageReportFooter.IsChecked)
            {
                return true;
            }
            if ((bool)chkLongRemarkAutoHeight.Tag != (bool)chkLongRemarkAutoHeight.IsChecked)
            {
                return true;
            }

            if ((bool)chkPrintPriceAmount.Tag != (bool)chkPrintPriceAmount.IsChecked)
            {
                return true;
            }
            if((bool)chkUseWatermark.Tag != (bool)chkUseWatermark.IsChecked)
            {
                return true;
            }
            // The add-on and user-name guards match the guards around loading these options, so a
            // Tag is only read when LoadSettings has set it.
            if (GVar.ConfigDB.AddonBritetiaCST && (bool)this.chkBritetiaReportYn.Tag != chkBritetiaReportYn.IsChecked)
            {
                return true;
            }
            if ((GVar.Db.DbUser.Equals("cust_user1") || GVar.Db.DbUser.Equals("cust_user2")) && (bool)this.chkHas.Tag != chkHas.IsChecked)
            {
                return true;
            }
            #endregion

            return false;
        }
        /// <summary>
        /// The validation hook accepts every state, so SaveSettings never stops here.
        /// </summary>
        private bool IsValid()
        {
            return true;
        }
        /// <summary>
        /// Saves the entry options here and leaves the print options to SavePrintSettings. Its
        /// return value decides whether btnSave_Click closes the window.
        /// </summary>
        private bool SaveSettings()
        {
            if (IsValid() == false)
                return false;

            #region 거래처/전표입력 옵션
            this.m_helper.SaveSettingCheckBox(chkViewStock, "기본창고_재고보기");
            this.m_helper.SaveSettingComboBoxIndex(cmbStoreHouseType, "재고보기_창고구분");
            this.m_helper.SaveSettingCheckBox(chkCustClear, "거래처변경시_새전표");
            this.m_helper.SaveSettingCheckBox(chkNotUsedExportSale, "매출넘김_사용안함");
            // The profit-rate option is written only when it actually changed, and then a resource
            // message is shown. Unchanged, it is not rewritten.
            if ((bool)chkViewProfitOpt.Tag != (bool)chkViewProfitOpt.IsChecked)
            {
                this.m_helper.SaveSettingCheckBox(chkViewProfitOpt, "이익률계산_단가기준");
                System.Windows.MessageBox.Show(Properties.Resources.Str09212, Properties.Resources.Str02256);
            }
            this.m_helper.SaveSettingCheckBox(chkFindKeepCust, "견적서검색거래처유지");
            this.m_helper.SaveSettingCheckBox(chkSpecialPrice, "견적서복사_특별단가저장안함");
            this.m_helper.SaveSettingCheckBox(chkLockTotal, "견적서_합계입력잠금");
            m_helper.SaveSettingCheckBox(chkPrintZeroAmount, "견적서인쇄_금액0인쇄");
            m_helper.SaveSettingCheckBox(chkShowZeroAmount, "견적서인쇄_금액0표시");
            m_helper.SaveSettingCheckBox(chkPrintZeroQty, "견적서인쇄_수량0발행제한");
            m_helper.SaveSettingCheckBox(chkPrintRemarks, "견적서인쇄_견적비고인쇄");
            this.m_helper.SaveSettingCheckBox(chkExcludRemarks, "견적서_매출넘김비고제외");
            this.m_helper.SaveSettingCheckBox(chkAutoRemarks, "견적서_비고자동입력");
            #endregion

            #region 인쇄
            // The result of SavePrintSettings is not checked. It always returns true.
            SavePrintSettings();
            #endregion
            return true;
        }
        /// <summary>
        /// Writes the seal, office, layout, radio, text, column-width, account, form-type and
        /// margin options to the form store. It always returns true.
        /// </summary>
        private bool SavePrintSettings()
        {
            #region 도장파일
            this.m_helper.SaveSettingCheckBox(chkSeal, "견적서인쇄_도장인쇄");
            // The seal path is the button Tag: the image source URI string, or empty after a
            // delete.
            m_cfgForm.SetValue("견적서인쇄_도장파일경로", Convert.ToString(btnSeal.Tag));
            // The seal kind is saved by selected value ("0" or "1"), matching how LoadSettings
            // selects it.
            this.m_helper.SaveSettingComboBox(cmbSealKind, "견적서인쇄_도장종류");
            m_cfgForm.SetValue("견적서인쇄_도장사이즈", txtSealSize.Text.ToString());
            #endregion

            #region 사업장/인쇄설정
            this.m_helper.SaveSettingCheckBox(chkIsUserOffice, "견적서인쇄_로그인사업장");
            this.m_helper.SaveSettingComboBox(cmbOffice, "견적서인쇄_사업장설정");
            this.m_helper.SaveSettingComboBox(cmbFontSize, "견적서인쇄_폰트크기");
            this.m_helper.SaveSettingCheckBox(chkPrintEstiNum, "견적서인쇄_견적번호인쇄");
            this.m_helper.SaveSettingCheckBox(chkPrintComplias, "견적서인쇄_견적약칭인쇄");
            this.m_helper.SaveSettingCheckBox(chkPrintNorm, "견적서인쇄_규격인쇄");
            this.m_helper.SaveSettingCheckBox(chkPrintBarcode, "견적서인쇄_바코드인쇄");
            this.m_helper.SaveSettingComboBox(cmbPrintBarcodeType, "견적서인쇄_바코드인쇄Type");
            this.m_helper.SaveSettingCheckBox(chkPrintProvider, "견적서인쇄_공급자정보인쇄");
            this.m_helper.SaveSettingCheckBox(chkPrintTotal, "견적서인쇄_합계인쇄");
            this.m_helper.SaveSettingCheckBox(chkDelPrintTotal, "견적서인쇄_합계금액인쇄제외");
            this.m_helper.SaveSettingCheckBox(chkPrintCustNameBold, "견적서인쇄_거래처명굵게");
            this.m_helper.SaveSettingCheckBox(chkPrintDeliveryDate, "견적서인쇄_납품예정일인쇄");
            this.m_helper.SaveSettingCheckBox(chkConvertBox, "견적서인쇄_수량을박스낱개로");
            this.m_helper.SaveSettingComboBox(cmbConvertBox, "견적서인쇄_수량표시type");

            this.m_helper.SaveSettingRadioButton(m_DateRadioArr, "견적서인쇄_일자설정");
            this.m_helper.SaveSettingRadioButton(m_TitleRadioArr, "견적서인쇄_제목설정");
            this.m_helper.SaveSettingRadioButton(m_VatRadioArr, "견적서인쇄_부가세설정");
            this.m_helper.SaveSettingTextBox(txtTitle, "견적서인쇄_제목텍스트");
            this.m_helper.SaveSettingTextBox(txtEstimateMungu, "견적서인쇄_견적문구");
            this.m_helper.SaveSettingComboBox(cmbProdLine, "견적서인쇄_상품라인수");
            // The grid saves its own layout first. The branch below then decides whether the
            // numbered width keys are kept alongside it.
            dataGrid_print.MjSaveLayout();
            // When the grid has no initialised layout, each column's ActualWidth is stored under
            // its numbered key, and widths of 5 or less become 0. For example, 3.2 is stored as
            // "0" and 120 as "120". Otherwise the keys are deleted so the saved layout is used.
            if (dataGrid_print.m_bGridInited == false)
            {
                for (int nIdx = 0; nIdx < dataGrid_print.Columns.Count; nIdx++)
                {
                    double dWidth = dataGrid_print.Columns[nIdx].ActualWidth;
                    if (dWidth <= 5)
                        dWidth = 0;

                    m_cfgForm.SetValue("견적서_칼럼길이" + (nIdx + 1).ToString(), dWidth.ToString());
                }
            }
            else
            {
                for (int nIdx = 0; nIdx < dataGrid_print.Columns.Count; nIdx++)
                {
                    m_cfgForm.DeleteKey("견적서_칼럼길이" + (nIdx + 1).ToString());
                }
            }

            this.m_helper.SaveSettingCheckBox(chkPageSumInfoView, "견적서인쇄_페이지마다합계인쇄");

            #region 계좌번호
            this.m_helper.SaveSettingCheckBox(chkBankbook, "견적서인쇄_계좌번호인쇄");
            // The selected account is stored only when printing is on and an item is selected. In
            // every other case an empty string is stored, so a later load selects nothing.
            if (this.chkBankbook.IsChecked == true && cmbBankbook.Items.Count > 0 && cmbBankbook.SelectedIndex != -1)
            {
                m_cfgForm.SetValue("견적서인쇄_계좌번호", this.cmbBankbook.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("견적서인쇄_계좌번호", string.Empty);
            }
            #endregion
            this.m_helper.SaveSettingCheckBox(chkPrintfbEmployee, "견적서인쇄_담당자인쇄");
            this.m_helper.SaveSettingCheckBox(chkPrintFixedLine, "견적서인쇄_라인수고정");
            // Saved by index and only with the project add-on on. Without it, LoadSettings has
            // already written the index.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                this.m_helper.SaveSettingComboBoxIndex(this.cmbCompName, "견적서_인쇄상호명");
            }
            this.m_helper.SaveSettingCheckBox(chkNewType, "견적서인쇄_구양식사용");
            this.m_helper.SaveSettingComboBox(cmbCustno, "견적서인쇄_번호종류");
            this.m_helper.SaveSettingCheckBox(chkUseBlank, "견적서인쇄_이하여백생략");
            this.m_helper.SaveSettingCheckBox(chkProjectInfoView, "견적서인쇄_프로젝트정보인쇄");
            this.m_helper.SaveSettingCheckBox(chkProjectAddrView, "견적서인쇄_프로젝트주소인쇄");
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                this.m_helper.SaveSettingCheckBox(this.chkBritetiaReportYn, "견적서인쇄_전용양식사용");
            }
            if(GVar.Db.DbUser.Equals("cust_user1") || GVar.Db.DbUser.Equals("cust_user2"))
            {
                this.m_helper.SaveSettingCheckBox(chkHas, "belsanix_견적서");
            }
            this.m_helper.SaveSettingCheckBox(chkCustom, "견적서인쇄_커스텀양식사용");
            // Margins are written from the in-memory fields, which only the margin window changes.
            m_cfgForm.SetValue("견적서인쇄_위쪽여백", fMarginY.ToString());
            m_cfgForm.SetValue("견적서인쇄_왼쪽여백", fMarginX.ToString());
            m_helper.SaveSettingCheckBox(chkLastPageReportFooter, "견적서인쇄_마지막장총합계");
            m_helper.SaveSettingCheckBox(chkLongRemarkAutoHeight, "견적서인쇄_비고길면_비고높이_자동");

            m_helper.SaveSettingCheckBox(chkPrintPriceAmount, "견적서인쇄_단가/금액인쇄");
            m_helper.SaveSettingCheckBox(chkUseWatermark, "견적서인쇄_워터마크인쇄");
            #endregion

            return true;
        }
        #endregion

        #region 도장
        /// <summary>
        /// Opens the seal pop-up with argument 3. If it is cancelled, nothing changes. A delete
        /// clears the preview and sets the path Tag to empty. Otherwise a file is picked, and the
        /// Tag takes the image source string, which is still the previous source if the file dialog
        /// was cancelled.
        /// </summary>
        private void btnSeal_Click(object sender, RoutedEventArgs e)
        {
            SealSavePopUpWindow tmp = new SealSavePopUpWindow(3);
            tmp.Owner = this;
            tmp.ShowDialog();
            if (tmp.DialogResult == false)
            {
                return;
            }
            if(tmp.m_DelYn == true)
            {
                // The preview is cleared through the shared BlobToImage helper with null, and then
                // Source is also set to null so that the stored path below comes out empty.
                TableBase.BlobToImage(null, imgSeal);
                imgSeal.Source = null;
                btnSeal.Tag = string.Empty;
                return;
            }
            Image_Serch(imgSeal);
            // The saved path is the image's URI text, which is why Image_Fresh removes the scheme
            // prefix before checking the file.
            btnSeal.Tag = Image_Save_Check(imgSeal);

        }
        /// <summary>
        /// Opens the current seal image in the system's default handler for its URI. It does
        /// nothing when no image is loaded.
        /// </summary>
        private void btnSeal_View_Click(object sender, RoutedEventArgs e)
        {
            if (imgSeal.Source == null)
                return;
            Image_expand(imgSeal.Source.ToString());
        }
        /// <summary>
        /// Lets the user pick an image and show it in the given Image control. Files over the size
        /// limit are rejected with a message. The default limit is 1024 * 16 = 16384 bytes.
        /// </summary>
        private void Image_Serch(Image _img,long _defaultFileMaxSize=1024L*16)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            #region 이미지 선택 경로
            dlg.FileName = "Images"; // Default file name
            dlg.DefaultExt = ".gif"; // Default file extension
            dlg.Filter = "Pictures (*.jpg;*.gif;*.png;*.bmp)|*.jpg;*.gif;*png;*bmp"; // Filter files by extension 
            #endregion

            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            // Process open file dialog box results 
            if (result == true)
            {
                #region 이미지 가져오기
                string sFileName = dlg.FileName;

                /*이미지 용량 측정키*/
                long defaultFileMaxSize = _defaultFileMaxSize;
                string sMsg;
                // ReadFileAllBytes returns null and fills sMsg when the file can't be read or is
                // over the limit. The message is shown and the current image is kept.
                if (FileDir.ReadFileAllBytes(sFileName, out sMsg, defaultFileMaxSize) == null)
                {
                    MessageBox.Show(sMsg);
                    return;
                }

                // The bitmap is loaded from the file URI and frozen, which makes it read-only and
                // usable across threads.
                BitmapImage target = new BitmapImage();
                target.BeginInit();
                target.UriSource = new Uri(sFileName);
                target.EndInit();
                target.Freeze();

                _img.Source = target;
                #endregion                
            }

        }
        /// <summary>
        /// Passes the path string to Process.Start, so the shell opens it with whatever handles
        /// that path or URI.
        /// </summary>
        private void Image_expand(string _path)
        {
            System.Diagnostics.Process.Start(@""+_path);
        }
        private string Image_Save_Check(Image _img)
        {
            string sResult = ((_img.Source == null) ? string.Empty : _img.Source.ToString());
            return sResult;
        }
        /// <summary>
        /// Shows the image at a stored URI path in the given control. An empty path does nothing.
        /// </summary>
        private void Image_Fresh(Image _img, string _path)
        {
            if (_path == string.Empty) return;
            if (File.Exists(_path.Substring(8)) == false)
            {
                // A missing file only produces a warning when seal printing is on. Either way the
                // image is left empty and the stored path stays as it was.
                if (chkSeal.IsChecked == true)
                {
                    MessageBox.Show(Properties.Resources.Str04727 + " " + _path.Substring(8) + "\n\n" + Properties.Resources.Str06655, Properties.Resources.Str06654);
                }
                return;
            }

            // Any load failure goes to the shared exception handler instead of stopping the window
            // from loading.
            try
            {
                BitmapImage tmp = new BitmapImage(new Uri(_path));
                _img.Source = tmp;
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
            }
        }

        #endregion
         
        #region 일자/제목/부가세
        /// <summary>
        /// Enables free title text only for the "사용자_정의" radio Tag and disables it for the built-in
        /// "견적서" Tag. Other Tags leave it as it is.
        /// </summary>
        private void RadioTitle_Click(object sender, RoutedEventArgs e)
        {
            switch ((string)((RadioButton)sender).Tag)
            {
                case "견적서":
                    {
                        txtTitle.IsEnabled = false;
                    }
                    break;
                case "사용자_정의":
                    {
                        txtTitle.IsEnabled = true;
                    }
                    break;
            }
        }
        #endregion

        #region 사업장/인쇄설정
        /// <summary>
        /// Using the login office makes the office combo box read-only. Unchecking gives the choice
        /// back.
        /// </summary>
        private void chkIsUserOffice_Click(object sender, RoutedEventArgs e)
        {
            if (chkIsUserOffice.IsChecked == true) { cmbOffice.IsEnabled = false; }
            else { cmbOffice.IsEnabled = true; }
        }
        #endregion

        #region 인쇄설정 
        private void cmbFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.RemovedItems.Count > 0)
            {

            }
        }
        private void cmbProdLine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {

            }
        }
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {

            }
        }

        private void cmbSealKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {

            }
        }
        /// <summary>
        /// Wired to the seal check box. The seal-kind choice is usable only while seal printing is
        /// on.
        /// </summary>
        private void chkSeal_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (chkSeal.IsChecked == true)
            {
                cmbSealKind.IsEnabled = true;
            }
            else
                cmbSealKind.IsEnabled = false;
        }
        /// <summary>
        /// Applies the same VAT column rules as LoadSettings and also moves the remarks column, to
        /// visible position 8 when VAT and total are shown or 6 when VAT is hidden. Mode 4 changes
        /// nothing.
        /// </summary>
        private void radioVat_Click(object sender, RoutedEventArgs e)
        {
            if (radioVatType1.IsChecked == true || radioVatType2.IsChecked == true || radioVatType5.IsChecked == true || radioVatType6.IsChecked == true)
            {
                dataGrid_print.Columns["sup_amt"].Header = "공급가액";
                dataGrid_print.Columns["vat"].Visible = true;
                dataGrid_print.Columns["tot_amt"].Visible = true;
                dataGrid_print.Columns["remarks"].VisibleIndex = 8;
            }
            else if (radioVatType3.IsChecked == true)
            {
                dataGrid_print.Columns["sup_amt"].Header = "금액";
                dataGrid_print.Columns["vat"].Visible = false;
                dataGrid_print.Columns["remarks"].VisibleIndex = 6;
            }
        }
        /// <summary>
        /// Returns when the event args carry no routed event. Otherwise it enables the display-mode
        /// combo box only while quantity conversion is on.
        /// </summary>
        private void chkConvertBox_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
            if (chkConvertBox.IsChecked == true)
            {
                this.cmbConvertBox.IsEnabled = true;
            }
            else
                this.cmbConvertBox.IsEnabled = false;

        }
        /// <summary>
        /// Enables the account choice only while account printing is on. The stored account is
        /// decided at save time.
        /// </summary>
        private void chkBankbook_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
            if (chkBankbook.IsChecked == true)
            {
                cmbBankbook.IsEnabled = true;
            }
            else
                cmbBankbook.IsEnabled = false;
        }
        /// <summary>
        /// Shows and enables the page-total, fixed-line and product-line options plus long-remark
        /// auto height when checked. When unchecked, it shows the last-page total instead. It
        /// matches the branch at the end of LoadSettings.
        /// </summary>
        private void chkNewType_Click(object sender, RoutedEventArgs e)
        {
            if (chkNewType.IsChecked == false)
            {
                this.chkPageSumInfoView.IsEnabled = false;
                this.chkPrintFixedLine.IsEnabled = false;
                this.cmbProdLine.IsEnabled = false;

                this.chkPageSumInfoView.Visibility = Visibility.Hidden;
                this.chkPrintFixedLine.Visibility = Visibility.Hidden;
                this.cmbProdLine.Visibility = Visibility.Hidden;

                this.chkLastPageReportFooter.IsEnabled = true;
                this.chkLastPageReportFooter.Visibility = Visibility.Visible;

                this.chkLongRemarkAutoHeight.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.chkPageSumInfoView.IsEnabled = true;
                this.chkPrintFixedLine.IsEnabled = true;
                this.cmbProdLine.IsEnabled = true;

                this.chkPageSumInfoView.Visibility = Visibility.Visible;
                this.chkPrintFixedLine.Visibility = Visibility.Visible;
                this.cmbProdLine.Visibility = Visibility.Visible;

                this.chkLastPageReportFooter.IsEnabled = false;
                this.chkLastPageReportFooter.Visibility = Visibility.Hidden;

                this.chkLongRemarkAutoHeight.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Only shows an informational message about this form option. No setting changes.
        /// </summary>
        private void btnNewType_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("각 장에 사업장,합계 인쇄 설정과 라인높이 설정을 변경하려면 구양식을 사용해주세요.", Properties.Resources.Str01055);
        }

        /// <summary>
        /// Warns that most standard settings are not used once the dedicated form is turned on,
        /// then applies the matching enable state.
        /// </summary>
        private void chkBritetiaReportYn_Click(object sender, RoutedEventArgs e)
        {
            if (this.chkBritetiaReportYn.IsChecked==true)
            {
                MsgBox.ShowInformation("전용양식 사용시 기본견적서 설정 중 대부분 사용되지 않습니다.", Properties.Resources.Str01055);
            }
            SetBritetiaReprotStatus();
        }

        /// <summary>
        /// Toggles the six option groups and the preview grid together. They are enabled when the
        /// dedicated form is off and disabled when it is on. Values are left untouched and still
        /// saved.
        /// </summary>
        private void SetBritetiaReprotStatus()
        {
            if (this.chkBritetiaReportYn.IsChecked == false)
            {
                this.grb_0.IsEnabled = true;    //도장
                this.grb_1.IsEnabled = true;    //일자설정
                this.grb_2.IsEnabled = true;    //제목설정
                this.grb_3.IsEnabled = true;    //사업장설정
                this.grb_4.IsEnabled = true;    //부가세설정
                this.grb_5.IsEnabled = true;    //인쇄설정
                this.dataGrid_print.IsEnabled = true;
            }
            else
            {
                this.grb_0.IsEnabled = false;    //도장
                this.grb_1.IsEnabled = false;    //일자설정
                this.grb_2.IsEnabled = false;    //제목설정
                this.grb_3.IsEnabled = false;    //사업장설정
                this.grb_4.IsEnabled = false;    //부가세설정
                this.grb_5.IsEnabled = false;    //인쇄설정
                this.dataGrid_print.IsEnabled = false;
            }
        }

        /// <summary>
        /// Applies the chkHas form's enable rules after each click.
        /// </summary>
        private void chkHas_Click(object sender, RoutedEventArgs e)
        {
            UpdateHasReportState();
        }

        /// <summary>
        /// When chkHas is checked, it disables the groups and individual print options that this
        /// form does not use. The title and print-setting groups (grb_2, grb_5) are not touched.
        /// Unchecking enables the same list again, without looking at other options that may also
        /// have disabled some of them.
        /// </summary>
        private void UpdateHasReportState()
        {
            if (this.chkHas.IsChecked == true)
            {
                #region 전용 양식
                this.grb_0.IsEnabled = false;    //도장
                this.grb_1.IsEnabled = false;    //일자설정
                this.grb_3.IsEnabled = false;    //사업장설정
                this.grb_4.IsEnabled = false;    //부가세설정
                this.chkPrintEstiNum.IsEnabled = false;
                this.chkPrintNorm.IsEnabled = false;
                this.chkPrintBarcode.IsEnabled = false;
                this.cmbPrintBarcodeType.IsEnabled = false;
                this.chkPrintProvider.IsEnabled = false;
                this.chkPrintTotal.IsEnabled = false;
                this.chkPrintDeliveryDate.IsEnabled = false;
                this.chkConvertBox.IsEnabled = false;
                this.cmbConvertBox.IsEnabled = false;
                this.cmbFontSize.IsEnabled = false;
                this.txtEstimateMungu.IsEnabled = false;
                this.chkPrintComplias.IsEnabled = false;
                this.chkPrintCustNameBold.IsEnabled = false;
                this.chkPrintfbEmployee.IsEnabled = false;
                this.cmbCompName.IsEnabled = false;
                this.cmbCustno.IsEnabled = false;
                this.chkUseBlank.IsEnabled = false;
                this.chkDelPrintTotal.IsEnabled = false;
                this.chkPageSumInfoView.IsEnabled = false;
                this.chkPrintFixedLine.IsEnabled = false;
                this.cmbProdLine.IsEnabled = false;
                this.dataGrid_print.IsEnabled = false;
                this.chkLastPageReportFooter.IsEnabled = false;
                this.chkLongRemarkAutoHeight.IsEnabled = false;
                #endregion
            }
            else
            {
                this.grb_0.IsEnabled = true;    //도장
                this.grb_1.IsEnabled = true;    //일자설정
                this.grb_3.IsEnabled = true;    //사업장설정
                this.grb_4.IsEnabled = true;    //부가세설정
                this.chkPrintEstiNum.IsEnabled = true;
                this.chkPrintNorm.IsEnabled = true;
                this.chkPrintBarcode.IsEnabled = true;
                this.cmbPrintBarcodeType.IsEnabled = true;
                this.chkPrintProvider.IsEnabled = true;
                this.chkPrintTotal.IsEnabled = true;
                this.chkPrintDeliveryDate.IsEnabled = true;
                this.chkConvertBox.IsEnabled = true;
                this.cmbConvertBox.IsEnabled = true;
                this.cmbFontSize.IsEnabled = true;
                this.txtEstimateMungu.IsEnabled = true;
                this.chkPrintComplias.IsEnabled = true;
                this.chkPrintCustNameBold.IsEnabled = true;
                this.chkPrintfbEmployee.IsEnabled = true;
                this.cmbCompName.IsEnabled = true;
                this.cmbCustno.IsEnabled = true;
                this.chkUseBlank.IsEnabled = true;
                this.chkDelPrintTotal.IsEnabled = true;
                this.chkPageSumInfoView.IsEnabled = true;
                this.chkPrintFixedLine.IsEnabled = true;
                this.cmbProdLine.IsEnabled = true;
                this.dataGrid_print.IsEnabled = true;
                this.chkLastPageReportFooter.IsEnabled = true;
                this.chkLongRemarkAutoHeight.IsEnabled = true;
            }
        }

        /// <summary>
        /// Switching to the custom form locks the grid and the spec, barcode and price/amount
        /// options and enables the custom-form button. Unchecking reverses this.
        /// </summary>
        private void chkCustom_Click(object sender, RoutedEventArgs e)
        {
            if (chkCustom.IsChecked == true)
            {
                this.btnCustom.IsEnabled = true;
                this.dataGrid_print.IsEnabled = false;
                this.chkPrintNorm.IsEnabled = false;
                this.chkPrintBarcode.IsEnabled = false;
                this.cmbPrintBarcodeType.IsEnabled = false;
                this.chkPrintPriceAmount.IsEnabled = false;
            }
            else
            {
                this.btnCustom.IsEnabled = false;
                this.dataGrid_print.IsEnabled = true;
                this.chkPrintNorm.IsEnabled = true;
                this.chkPrintBarcode.IsEnabled = true;
                this.cmbPrintBarcodeType.IsEnabled = true;
                this.chkPrintPriceAmount.IsEnabled = true;
            }
        }
        /// <summary>
        /// Opens the custom-form editor, which shares the form store and the full sample table. Its
        /// dialog result is not used here.
        /// </summary>
        private void btnCustom_Click(object sender, RoutedEventArgs e)
        {
            EstimateCustomWindow tmp = new EstimateCustomWindow(m_cfgForm, m_PrintSample);
            tmp.Owner = this.Owner;
            if (tmp.ShowDialog() == true)
            {

            }
        }

        /// <summary>
        /// Turning project info on makes the address option available. Turning it off clears and
        /// disables the address option and disables the project-info box itself.
        /// </summary>
        private void chkProjectInfoView_Click(object sender, RoutedEventArgs e)
        {
            if (chkProjectInfoView.IsChecked == true)
            {
                chkProjectAddrView.IsEnabled = true;
            }
            else
            {
                chkProjectAddrView.IsEnabled = false;
                chkProjectAddrView.IsChecked = false;
                chkProjectInfoView.IsEnabled = false;
                chkProjectInfoView.IsChecked = false;
            }
        }

        /// <summary>
        /// Project options depend on staff printing. Unchecking it clears and disables both project
        /// boxes, and checking it re-enables only project info.
        /// </summary>
        private void chkPrintfbEmployee_Click(object sender, RoutedEventArgs e)
        {
            if (chkPrintfbEmployee.IsChecked == true)
            {
                chkProjectInfoView.IsEnabled = true;
            }
            else
            {
                chkProjectInfoView.IsEnabled = false;
                chkProjectInfoView.IsChecked = false;
                chkProjectAddrView.IsEnabled = false;
                chkProjectAddrView.IsChecked = false;
            }
        }
        #endregion
        /// <summary>
        /// Opens the margin editor with the current in-memory margins. An accepted result replaces
        /// the fields, which are stored only when the options are saved.
        /// </summary>
        private void btnSetMargin_Click(object sender, RoutedEventArgs e)
        {
            EstimateSetMarginWindow window = new EstimateSetMarginWindow(m_cfgForm, fMarginY, fMarginX);
            window.Owner = this.Owner;
            if(window.ShowDialog()==true)
            {
                fMarginY = window.MarginY;
                fMarginX = window.MarginX;
            }
        }

        /// <summary>
        /// Opens the default-remarks editor, which works on the shared form store. Like the
        /// cursor-option buttons below, it returns when the event args carry no routed event.
        /// </summary>
        private void btnDefaultRemarks_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
            EstimateDefaultRemarksWindow window = new EstimateDefaultRemarksWindow(this.m_cfgForm);
            window.Owner = this.Owner;
            if(window.ShowDialog()==true)
            {

            }
        }

        private void btnTopCursorSetting_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
            EstimateTopCursorOptionWindow window = new EstimateTopCursorOptionWindow(this.m_cfgForm);
            window.Owner = this.Owner;
            if(window.ShowDialog() == true)
            {
            }
        }

        private void btnLowerCursorSetting_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
            EstimateLowerCursorOptionWindow window = new EstimateLowerCursorOptionWindow(this.m_cfgForm);
            window.Owner = this.Owner;
            if(window.ShowDialog() == true)
            {
            }
        }

        #region 도움말
        /// <summary>
        /// Opens the online help page for the price recalculation option in the default browser.
        /// The other help buttons do the same, each for its own topic.
        /// </summary>
        private void btnHelpMakePriceReCalc_Click(object sender, RoutedEventArgs e)
        {
            //견적,매출장 가져오기시 재계산 기능 도움말
            System.Diagnostics.Process.Start(@"http://help.example/manage/guide_view.php?code=87");
        }

        private void btnHelpCustClear_Click(object sender, RoutedEventArgs e)
        {
            //거래처변경시 새 전표로
            System.Diagnostics.Process.Start(@"http://help.example/manage/guide_view.php?code=88");
        }

        private void btnHelpFindKeepCust_Click(object sender, RoutedEventArgs e)
        {
            //견적서 검색시 거래처 유지
            System.Diagnostics.Process.Start(@"http://help.example/manage/guide_view.php?code=89");
        }

        private void btnHelpNotUsedExportSale_Click(object sender, RoutedEventArgs e)
        {
            //매출넘김 사용안함
            System.Diagnostics.Process.Start(@"http://help.example/manage/guide_view.php?code=90");
        }

        private void btnHelpViewProfitOpt_Click(object sender, RoutedEventArgs e)
        {
            //이익률금액 단가기준으로 계산
            System.Diagnostics.Process.Start(@"http://help.example/manage/guide_view.php?code=91");
        }

        private void btnHelpSpecialPrice_Click(object sender, RoutedEventArgs e)
        {
            //견적서 복사시 특별단가 저장 안함
            System.Diagnostics.Process.Start(@"http://help.example/manage/guide_view.php?code=92");
        }

        private void btnHelpDefaultRemarks_Click(object sender, RoutedEventArgs e)
        {
            //기본 비고 등록
            System.Diagnostics.Process.Start(@"http://help.example/manage/guide_view.php?code=93");
        }
        #endregion
        /// <summary>
        /// Keeps "show zero amounts" enabled only while zero-amount lines are printed, the same
        /// rule InitControls applies after loading.
        /// </summary>
        private void chkPrintZeroAmount_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
            if(chkPrintZeroAmount.IsChecked==true)
            {
                this.chkShowZeroAmount.IsEnabled = true;
            }    
            else
                this.chkShowZeroAmount.IsEnabled =false;
        }
        /// <summary>
        /// Checking "show zero amounts" shows a resource notice. Unchecking shows nothing.
        /// </summary>
        private void chkShowZeroAmount_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
            if (chkShowZeroAmount.IsChecked == true)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06918);
            }
        }

        /// <summary>
        /// The watermark help is a resource message box and not a web page.
        /// </summary>
        private void btnHelpWatermark_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str14291);
        }
    }
}
