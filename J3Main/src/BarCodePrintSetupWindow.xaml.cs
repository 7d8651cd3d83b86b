/*
 * Edits label layout and printer-link settings for barcode label printers, and prints a sample
 * label from the values on screen. Window_Loaded reads the printer kind from a shared store, fixes
 * it for the window's life, and fills every control from unsuffixed per-computer config keys.
 * Switching cmbNumber saves the outgoing preset under its own suffix (tracked in m_iPreNumber) and
 * then loads the incoming one. btnSave_Click writes the working set and copies it into the
 * selected preset. The test-print path builds printer command text for printer kind 1 or 2 and
 * writes it as EUC-KR bytes to a serial port.
 */
using System;
using System.Windows;
using System.IO.Ports;
using MjLib;

namespace J3Main
{
    public partial class BarCodePrintSetupWindow : Window
    {
        /// <summary>
        /// Form-level config store for this window; used for window placement and the "단위" option
        /// that decides whether the sample price gets a currency sign.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Config store shared with the barcode print manage screen; only the printer kind
        /// ("프린터종류") is read from it here.
        /// </summary>
        MjLib.IConfigManager m_cfgForm_uc;
        /// <summary>
        /// Printer kind read at load and fixed for the life of the window; it picks the command
        /// language, barcode type list, font combos and baud-rate rules.
        /// </summary>
        int Print_type;                                                            // 0: 행숑, 1: 파로파스, 2: 라벨로사        
        /// <summary>
        /// Index of the preset shown before the current selection change, so the outgoing preset
        /// can be saved under its own suffix.
        /// </summary>
        int m_iPreNumber;
        /// <summary>
        /// When true, the print-date row is shown, loaded, saved and printed; when false, those
        /// keys are never written.
        /// </summary>
        bool m_Zalletra563Yn;
        #region New/Load/Close
        /// <summary>
        /// Settings window for label layout and printer link, holding one working set plus six
        /// numbered presets per computer.
        /// </summary>
        public BarCodePrintSetupWindow()
        {
            // Every named control used below is created here, so no code in this class may touch a
            // control before this call returns.
            InitializeComponent();
            // The config key is the runtime type name, so renaming the class orphans saved window
            // settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // Unlike m_cfgForm, this store is opened by a fixed name rather than by this window's
            // type name, so it stays the same store even if this class is renamed.
            m_cfgForm_uc = GMod.GetUserConfig("BarCodePrintManageUC");

            //라벨설정
            this.Title = this.Title + "(" + Properties.Resources.Str12002 + ")";
        }

        /// <summary>
        /// Loading runs in a fixed order: the common check, the feature flags and row visibility,
        /// the printer kind and its combos, the preset number, then every field from the unsuffixed
        /// working keys. Per-field size lists are filled before their Text is assigned from config,
        /// and the custom field captions are applied last. Every later handler relies on Print_type
        /// and m_Zalletra563Yn being set here.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window closes itself at once if the common load check fails, before any control
            // is filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { this.Close(); return; }

            //add-on 프로그램
            if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser == "customer_c_db")
            {
                // The flag turns on when the database config option is set, or when the database
                // user is exactly one fixed name. That same name also contains one of the
                // substrings tested in the customizing check below, so such a user gets the
                // print-date row and the Code1 row.
                m_Zalletra563Yn = true;
            }
            else
            {
                // The flag is assigned in both branches on every load, so its value depends only
                // on the current config and user and not on any earlier state.
                m_Zalletra563Yn = false;
            }

            // The print-date rows are only made visible here; no code in this class hides them
            // again during the window's life.
            if (m_Zalletra563Yn)
            {
                // Each numbered dcp_PrintDate panel holds one part of the print-date row, and all
                // six are switched together, so the row never appears half-shown.
                dcp_PrintDate0.Visibility = Visibility.Visible;
                dcp_PrintDate1.Visibility = Visibility.Visible;
                dcp_PrintDate2.Visibility = Visibility.Visible;
                dcp_PrintDate3.Visibility = Visibility.Visible;
                dcp_PrintDate4.Visibility = Visibility.Visible;
                dcp_PrintDate5.Visibility = Visibility.Visible;
            }

            //커스터마이징
            if (GVar.Db.DbUser.Equals("customer_a") || GVar.Db.DbUser.Contains("customer_b") || GVar.Db.DbUser.Contains("customer_c") || GVar.Db.DbUser.Contains("customer_d") || GVar.Db.DbUser.Contains("customer_e"))
            {
                // The Code1 rows are only shown for the customized users, but chkCode1 and its
                // coordinates are still loaded, saved and printed for every user, whether the row
                // is visible or not.
                dcp_Code1_0.Visibility = Visibility.Visible;
                dcp_Code1_1.Visibility = Visibility.Visible;
                dcp_Code1_2.Visibility = Visibility.Visible;
                dcp_Code1_3.Visibility = Visibility.Visible;
                dcp_Code1_4.Visibility = Visibility.Visible;
                dcp_Code1_5.Visibility = Visibility.Visible;
            }

            //라벨 로드
            InitSpread();
            // int.Parse throws on a stored value that is not a number; there is no fallback beyond
            // the "0" default for a missing key.
            Print_type = int.Parse(m_cfgForm_uc.GetValue("프린터종류", "0"));        // 0: 행숑, 1: 파로파스, 2: 라벨로사
            // Must run before cmbBarType.Text is set below, because it clears and refills the list
            // for the current printer kind.
            Bacode_type_setting();

            // Kind 1 uses its own command set and barcode names, and it is the only kind whose
            // baud rate the user can edit. This branch also runs before the preset number is set,
            // so the barcode type it shows comes from the unsuffixed key.
            if (Print_type == 1)                                                    // 파로파스
            {
                // The first-page-blank option is hidden for this kind because Print_TTP_Serial
                // never reads chkFirstPagePass, although its value is still loaded and saved.
                chkFirstPagePass.Visibility = Visibility.Collapsed;
                cmbRate.IsEnabled = true;
                // Baud rate is editable only for this printer kind; the others pin or disable it.
                cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate;

                // The barcode type key carries the printer kind as suffix, because each kind uses
                // its own type names ("128" here, "Code128" elsewhere).
                cmbBarType.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드종류" + Print_type.ToString(), "128");
                // The font info window describes the TX400 font set, so its button is shown only
                // for kind 2, which uses those fonts.
                btnFontInfo.Visibility = Visibility.Collapsed;
                //커스터마이징
                if (GVar.Db.DbUser.Equals("customer_a") || GVar.Db.DbUser.Contains("customer_b") || GVar.Db.DbUser.Contains("customer_c") || GVar.Db.DbUser.Contains("customer_d") || GVar.Db.DbUser.Contains("customer_e"))
                {
                    // For customized users on kind 1, the Code1 row uses the plain font combo.
                    // That is the combo Print_TTP_Serial reads when it resolves the Code1 font.
                    cmbCode1FontName.Visibility = Visibility.Visible;
                    cmbCode1FontNameTX400.Visibility = Visibility.Collapsed;
                }
            }
            else if (Print_type == 2)                                                // 라벨로사
            {
                // This printer kind accepts bar widths up to 6; the others keep only the XAML
                // items 1 and 2.
                cmbBarCodeW.Items.Add("3");
                cmbBarCodeW.Items.Add("4");
                cmbBarCodeW.Items.Add("5");
                cmbBarCodeW.Items.Add("6");

                // For kind 2, the checked box makes Print_SLP_Serial feed one blank label with
                // "P1,1" before the sample.
                chkFirstPagePass.Visibility = Visibility.Visible;
                // The combo is disabled so the user cannot pick a different rate for this kind.
                // The 115200 shown is only for display, because the kind-2 print path sets that
                // rate itself.
                cmbRate.IsEnabled = false;
                // Fixed rate for this kind; Print_SLP_Serial also hard-codes 115200 and ignores
                // the combo.
                cmbRate.Text = "115200";

                // The "Code128" default matches an entry in the kind-2 list, and Print_SLP_Serial
                // maps that entry to the type code "1".
                cmbBarType.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드종류" + Print_type.ToString(), "Code128");

                // This kind uses the letter font set, so every field swaps its font combo for the
                // TX400 one.
                cmbFontName.Visibility = Visibility.Collapsed;
                cmbFontNameTX400.Visibility = Visibility.Visible;
                cmbCodeFontName.Visibility = Visibility.Collapsed;
                cmbCodeFontNameTX400.Visibility = Visibility.Visible;
                cmbNameFontName.Visibility = Visibility.Collapsed;
                cmbNameFontNameTX400.Visibility = Visibility.Visible;
                cmbNormFontName.Visibility = Visibility.Collapsed;
                cmbNormFontNameTX400.Visibility = Visibility.Visible;
                cmbPriceFontName.Visibility = Visibility.Collapsed;
                cmbPriceFontNameTX400.Visibility = Visibility.Visible;
                cmbMakerFontName.Visibility = Visibility.Collapsed;
                cmbMakerFontNameTX400.Visibility = Visibility.Visible;
                cmbCode1FontName.Visibility = Visibility.Collapsed;
                cmbCode1FontNameTX400.Visibility = Visibility.Visible;
                // The print-date font combo is swapped only when the print-date row is shown. When
                // the row is hidden, the plain combo stays visible but inside a hidden row.
                if (m_Zalletra563Yn)
                {
                    cmbPrintDateFontName.Visibility = Visibility.Collapsed;
                    cmbPrintDateFontNameTX400.Visibility = Visibility.Visible;
                }

                //커스터마이징
                if (GVar.Db.DbUser.Equals("customer_a") || GVar.Db.DbUser.Contains("customer_b") || GVar.Db.DbUser.Contains("customer_c") || GVar.Db.DbUser.Contains("customer_d") || GVar.Db.DbUser.Contains("customer_e"))
                {
                    cmbCode1FontName.Visibility = Visibility.Collapsed;
                    cmbCode1FontNameTX400.Visibility = Visibility.Visible;
                }

                // Only kind 2 shows the font info button, which opens TX400FontInfoWindow through
                // btnFontInfo_Click.
                btnFontInfo.Visibility = Visibility.Visible;
            }
            else                                                                    // 행숑
            {
                // This branch covers kind 0 and any other stored number, such as 3. For these
                // kinds btnTestPrint_Click prints nothing and only shows a message.
                chkFirstPagePass.Visibility = Visibility.Visible;
                // The rate combo is locked here, but it still shows the stored working rate, and
                // that text is saved back on Save and into each preset.
                cmbRate.IsEnabled = false;
                cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate;

                // Kinds other than 1 store their type under their own suffix with the default
                // "Code128", which exists in the list Bacode_type_setting builds for them.
                cmbBarType.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드종류" + Print_type.ToString(), "Code128");
                btnFontInfo.Visibility = Visibility.Collapsed;
            }

            // The port comes from the unsuffixed app setting. Each preset's own port is loaded
            // only when the user switches presets.
            cmbPort.Text = J3Main.Properties.Settings.Default.Barcode_BoxPort;
            // Setting Text can fire cmbNumber_SelectionChanged, but that handler returns when no
            // item was removed, so no preset is saved during load.
            cmbNumber.Text = GVar.ConfigPC.GetValue("바코드인쇄_설정번호", Properties.Resources.Str01582);

            // Recorded after the preset number is set so the first real switch saves to the right
            // slot.
            m_iPreNumber = cmbNumber.SelectedIndex;


            // Only the exact string "False" counts as unchecked; any other stored text, empty
            // included, checks the box.
            if (GVar.ConfigPC.GetValue("바코드인쇄_첫장공란", "False") == "False")
                chkFirstPagePass.IsChecked = false;
            else
                chkFirstPagePass.IsChecked = true;

            // Width, length and gap are in mm. IsValid and both print routines parse them as
            // numbers, and the print routines convert them at 8 dots per mm, so the 40 mm default
            // becomes 320 dots.
            txtLabelW.Text = GVar.ConfigPC.GetValue("바코드인쇄_라벨폭", "40");
            // The label length also sets the two-up offset at print time: with the 22 mm default,
            // the second copy moves down by 11 mm.
            txtLabelH.Text = GVar.ConfigPC.GetValue("바코드인쇄_라벨길이", "22");
            // With the 3 mm default, the gap passes IsValid's 0 to 25.4 mm range. Kind 2 sends it
            // as 24 dots when no black line is set.
            txtHt2.Text = GVar.ConfigPC.GetValue("바코드인쇄_라벨간격", "3");

            // When checked, both print routines run their label loop twice and place the second
            // copy half a label lower.
            if (GVar.ConfigPC.GetValue("바코드인쇄_상하2부", "False") == "False")
                chk2Pair.IsChecked = false;
            else
                chk2Pair.IsChecked = true;

            // Black-line height and offset default to 0. A height of 0 makes both print routines
            // use the gap setting instead.
            txtBlackH.Text = GVar.ConfigPC.GetValue("바코드인쇄_블랙라인높이", "0");
            txtBlackB.Text = GVar.ConfigPC.GetValue("바코드인쇄_블랙라인여백", "0");
            // Column count 1 and column width 0 make Print_SLP_Serial print one column. The width
            // is read only when the count is above 1.
            txtSingular.Text = GVar.ConfigPC.GetValue("바코드인쇄_다단설정", "1");
            txtSingularWidth.Text = GVar.ConfigPC.GetValue("바코드인쇄_한단폭", "0");

            // Each field below follows the same pattern: a print flag compared with "False", then
            // X and Y in mm that default to 1 and 10 (8 and 80 dots).
            if (GVar.ConfigPC.GetValue("바코드인쇄_관리코드인쇄여부", "False") == "False")
                chkCode.IsChecked = false;
            else
                chkCode.IsChecked = true;

            // Management-code position in mm. The kind-1 sample prints it at (X×8, Y×8) dots, so
            // the defaults give TEXT 8,80.
            txtCodeX.Text = GVar.ConfigPC.GetValue("바코드인쇄_관리코드X좌표", "1");
            txtCodeY.Text = GVar.ConfigPC.GetValue("바코드인쇄_관리코드Y좌표", "10");

            // The product-name flag decides whether the sample shows the Str00086 resource text on
            // the label.
            if (GVar.ConfigPC.GetValue("바코드인쇄_상품명인쇄여부", "False") == "False")
                chkName.IsChecked = false;
            else
                chkName.IsChecked = true;

            // Name coordinates share the 1 mm and 10 mm defaults, so newly enabled fields overlap
            // until the user moves them.
            txtNameX.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품명X좌표", "1");
            txtNameY.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품명Y좌표", "10");

            // The spec flag controls the Str00083 sample line in both print routines.
            if (GVar.ConfigPC.GetValue("바코드인쇄_규격인쇄여부", "False") == "False")
                chkNorm.IsChecked = false;
            else
                chkNorm.IsChecked = true;

            txtNormX.Text = GVar.ConfigPC.GetValue("바코드인쇄_규격X좌표", "1");
            txtNormY.Text = GVar.ConfigPC.GetValue("바코드인쇄_규격Y좌표", "10");

            // The price flag controls the sample price, which is formatted from "1004" with
            // thousands grouping at print time.
            if (GVar.ConfigPC.GetValue("바코드인쇄_단가인쇄여부", "False") == "False")
                chkPrice.IsChecked = false;
            else
                chkPrice.IsChecked = true;

            txtPriceX.Text = GVar.ConfigPC.GetValue("바코드인쇄_단가X좌표", "1");
            txtPriceY.Text = GVar.ConfigPC.GetValue("바코드인쇄_단가Y좌표", "10");

            // Print-date flag and coordinates are read only when the row is shown, so hidden rows
            // keep whatever the XAML gives those controls.
            if (m_Zalletra563Yn)
            {
                if (GVar.ConfigPC.GetValue("바코드인쇄_출력일자인쇄여부", "False") == "False")
                    chkPrintDate.IsChecked = false;
                else
                    chkPrintDate.IsChecked = true;

                txtPrintDateX.Text = GVar.ConfigPC.GetValue("바코드인쇄_출력일자X좌표", "1");
                txtPrintDateY.Text = GVar.ConfigPC.GetValue("바코드인쇄_출력일자Y좌표", "10");
            }

            // The maker flag and position are loaded for every user and every printer kind.
            if (GVar.ConfigPC.GetValue("바코드인쇄_메이커인쇄여부", "False") == "False")
                chkMaker.IsChecked = false;
            else
                chkMaker.IsChecked = true;

            txtMakerX.Text = GVar.ConfigPC.GetValue("바코드인쇄_메이커X좌표", "1");
            txtMakerY.Text = GVar.ConfigPC.GetValue("바코드인쇄_메이커Y좌표", "10");

            // The Code1 flag is loaded even when its row is hidden for non-customized users, so a
            // stored True still prints the field.
            if (GVar.ConfigPC.GetValue("바코드인쇄_상품코드인쇄여부", "False") == "False")
                chkCode1.IsChecked = false;
            else
                chkCode1.IsChecked = true;

            txtCode1X.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품코드X좌표", "1");
            txtCode1Y.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품코드Y좌표", "10");

            // Load-place flag and coordinates, printed with the Str00551 sample text.
            if (GVar.ConfigPC.GetValue("바코드인쇄_적재위치인쇄여부", "False") == "False")
                chkLoadplace.IsChecked = false;
            else
                chkLoadplace.IsChecked = true;

            txtLoadplaceX.Text = GVar.ConfigPC.GetValue("바코드인쇄_적재위치X좌표", "1");
            txtLoadplaceY.Text = GVar.ConfigPC.GetValue("바코드인쇄_적재위치Y좌표", "10");

            //상품추가항목
            chkUserDefine1.IsChecked = Boolean.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1인쇄여부", "False"));
            // The flag just above uses Boolean.Parse, which accepts only "True" or "False"
            // (ignoring case and surrounding spaces) and throws on any other text. That differs
            // from the "False" string test used for the older flags.
            txtUserDefine1X.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1X좌표", "1");
            txtUserDefine1Y.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1Y좌표", "10");

            // Same Boolean.Parse rule as the first custom field, so a stored empty string here
            // throws during load.
            chkUserDefine2.IsChecked = Boolean.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2인쇄여부", "False"));
            txtUserDefine2X.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2X좌표", "1");
            txtUserDefine2Y.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2Y좌표", "10");

            //단위
            chkUnit.IsChecked = Boolean.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단위인쇄여부", "False"));
            // The unit position is shown and saved from these boxes. The kind-1 sample reads the
            // saved keys instead, so edits take effect there only after Save.
            txtUnitX.Text = GVar.ConfigPC.GetValue("바코드인쇄_단위X좌표", "1");
            txtUnitY.Text = GVar.ConfigPC.GetValue("바코드인쇄_단위Y좌표", "10");

            // Barcode position in mm, with a Y default of 15, lower than the text fields' 10, so
            // the default barcode sits below them.
            txtBarCodeX.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드X좌표", "1");
            txtBarCodeY.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드Y좌표", "15");
            // Bar height is in mm. Both print routines multiply it by 8, so the 6 mm default is
            // sent as 48 dots.
            txtBarCodeH.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드바높이", "6");

            // Widths above 2 are kept only for the printer kind that offers 3 to 6; for the others
            // a larger stored width is cut back to 2.
            if (Print_type == 2)
                cmbBarCodeW.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드바넓이", "2");
            else
            {
                // For example, a stored width "4" on kind 0 shows "2", and the next Save writes
                // "2" back, replacing the 4.
                if (GMod.ConvertToInt(GVar.ConfigPC.GetValue("바코드인쇄_바코드바넓이", "2")) > 2)
                    cmbBarCodeW.Text = "2";
                else
                    cmbBarCodeW.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드바넓이", "2");
            }

            // Human-readable flag, sent as 1 or 0 in the kind-1 BARCODE line and the kind-2 B1
            // line.
            if (GVar.ConfigPC.GetValue("바코드인쇄_숫자표시여부", "False") == "False")
                chkHumanRead.IsChecked = false;
            else
                chkHumanRead.IsChecked = true;

            // The resource string Str01596 is the first item of every per-field size combo and
            // acts as "use the base value" at print time.
            cmbCodeFontSize_w.Items.Add(Properties.Resources.Str01596);
            cmbCodeFontSize_h.Items.Add(Properties.Resources.Str01596);
            cmbNameFontSize_w.Items.Add(Properties.Resources.Str01596);
            cmbNameFontSize_h.Items.Add(Properties.Resources.Str01596);
            cmbNormFontSize_w.Items.Add(Properties.Resources.Str01596);
            cmbNormFontSize_h.Items.Add(Properties.Resources.Str01596);
            cmbPriceFontSize_w.Items.Add(Properties.Resources.Str01596);
            cmbPriceFontSize_h.Items.Add(Properties.Resources.Str01596);
            cmbPrintDateFontSize_w.Items.Add(Properties.Resources.Str01596);
            cmbPrintDateFontSize_h.Items.Add(Properties.Resources.Str01596);
            cmbMakerFontSize_w.Items.Add(Properties.Resources.Str01596);
            cmbMakerFontSize_h.Items.Add(Properties.Resources.Str01596);
            cmbCode1FontSize_w.Items.Add(Properties.Resources.Str01596);
            cmbCode1FontSize_h.Items.Add(Properties.Resources.Str01596);
            cmbLoadplaceFontSize_w.Items.Add(Properties.Resources.Str01596);
            cmbLoadplaceFontSize_h.Items.Add(Properties.Resources.Str01596);
            //상품추가항목
            cmbUserDefine1FontSize_w.Items.Add(Properties.Resources.Str01596);
            cmbUserDefine1FontSize_h.Items.Add(Properties.Resources.Str01596);
            cmbUserDefine2FontSize_w.Items.Add(Properties.Resources.Str01596);
            cmbUserDefine2FontSize_h.Items.Add(Properties.Resources.Str01596);
            //단위
            cmbUnitFontSize_w.Items.Add(Properties.Resources.Str01596);
            cmbUnitFontSize_h.Items.Add(Properties.Resources.Str01596);

            // Sizes 1 to 8 are added after the Str01596 item; the print-date combos get them only
            // when that row is shown.
            for (int i = 1; i <= 8; i++)
            {
                // Integers are added as items, and combo Text later matches them through their
                // string form, such as "3".
                cmbCodeFontSize_w.Items.Add(i);
                cmbCodeFontSize_h.Items.Add(i);
                cmbNameFontSize_w.Items.Add(i);
                cmbNameFontSize_h.Items.Add(i);
                cmbNormFontSize_w.Items.Add(i);
                cmbNormFontSize_h.Items.Add(i);
                cmbPriceFontSize_w.Items.Add(i);
                cmbPriceFontSize_h.Items.Add(i);
                // When the print-date row is hidden, its size combos hold only the Str01596 item,
                // so the print routines resolve them to the base size.
                if (m_Zalletra563Yn)
                {
                    cmbPrintDateFontSize_w.Items.Add(i);
                    cmbPrintDateFontSize_h.Items.Add(i);
                }
                cmbMakerFontSize_w.Items.Add(i);
                cmbMakerFontSize_h.Items.Add(i);
                cmbCode1FontSize_w.Items.Add(i);
                cmbCode1FontSize_h.Items.Add(i);
                cmbLoadplaceFontSize_w.Items.Add(i);
                cmbLoadplaceFontSize_h.Items.Add(i);
                //상품추가항목
                cmbUserDefine1FontSize_w.Items.Add(i);
                cmbUserDefine1FontSize_h.Items.Add(i);
                cmbUserDefine2FontSize_w.Items.Add(i);
                cmbUserDefine2FontSize_h.Items.Add(i);
                //단위
                cmbUnitFontSize_w.Items.Add(i);
                cmbUnitFontSize_h.Items.Add(i);
            }

            // The base font for the kind-1 command set defaults to "K". Both print routines use it
            // wherever a field's font is left at Str01596.
            cmbFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정", "K");
            // The kind-2 base font is stored under its own key with the default "b", so changing
            // the printer kind keeps both base fonts.
            cmbFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_TX400", "b");
            // One-time move of a single stored font size into separate width and height keys; the
            // old key is deleted so this runs once.
            if (GVar.ConfigPC.GetValue("바코드인쇄_폰트크기", "1") != "1")
            {
                string value = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기", "1");
                cmbFontSize_w.Text = value;
                cmbFontSize_h.Text = value;
                GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w", value);
                GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h", value);
                GVar.ConfigPC.DeleteKey("바코드인쇄_폰트크기");
            }
            else
            {
                // Once the old key is gone (or equals "1"), width and height are read from their
                // own keys, each defaulting to "1".
                cmbFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w", "1");
                cmbFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h", "1");
            }
            // Per-field fonts default to Str01596, which the print routines replace with the base
            // font. For example, an unchanged code font prints in "K" on kind 1.
            cmbCodeFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE2", Properties.Resources.Str01596);
            cmbNameFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNAME", Properties.Resources.Str01596);
            cmbNormFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNORM", Properties.Resources.Str01596);
            cmbPriceFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRICE", Properties.Resources.Str01596);
            // TX400 per-field fonts are kept next to the plain ones, so each field carries a font
            // for both command sets at once.
            cmbCodeFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE2_TX400", Properties.Resources.Str01596);
            cmbNameFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNAME_TX400", Properties.Resources.Str01596);
            cmbNormFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNORM_TX400", Properties.Resources.Str01596);
            cmbPriceFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRICE_TX400", Properties.Resources.Str01596);
            // Per-field width multipliers. A value left at Str01596 becomes the base cmbFontSize_w
            // value at print time.
            cmbCodeFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_CODE2", Properties.Resources.Str01596);
            cmbNameFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PNAME", Properties.Resources.Str01596);
            cmbNormFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PNORM", Properties.Resources.Str01596);
            cmbPriceFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PRICE", Properties.Resources.Str01596);
            // Height multipliers follow the same fallback, but through cmbFontSize_h, so width and
            // height can fall back to different base values.
            cmbCodeFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_CODE2", Properties.Resources.Str01596);
            cmbNameFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PNAME", Properties.Resources.Str01596);
            cmbNormFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PNORM", Properties.Resources.Str01596);
            cmbPriceFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PRICE", Properties.Resources.Str01596);
            // Print-date font keys are loaded here whether or not the row is shown, unlike the
            // print-date flag and coordinates.
            cmbPrintDateFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRINTDATE", Properties.Resources.Str01596);
            cmbPrintDateFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRINTDATE_TX400", Properties.Resources.Str01596);
            cmbPrintDateFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PRINTDATE", Properties.Resources.Str01596);
            cmbPrintDateFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PRINTDATE", Properties.Resources.Str01596);
            cmbMakerFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_MAKER", Properties.Resources.Str01596);
            cmbMakerFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_MAKER_TX400", Properties.Resources.Str01596);
            cmbMakerFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_MAKER", Properties.Resources.Str01596);
            cmbMakerFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_MAKER", Properties.Resources.Str01596);
            // Code1 fonts and sizes feed the "상품코드" variables in the kind-2 path and preCode1 in
            // the kind-1 path.
            cmbCode1FontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE1", Properties.Resources.Str01596);
            cmbCode1FontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE1_TX400", Properties.Resources.Str01596);
            cmbCode1FontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_CODE1", Properties.Resources.Str01596);
            cmbCode1FontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_CODE1", Properties.Resources.Str01596);
            // Load-place fonts follow the same Str01596 fallback as the other fields.
            cmbLoadplaceFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_LOADPLACE", Properties.Resources.Str01596);
            cmbLoadplaceFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_LOADPLACE_TX400", Properties.Resources.Str01596);
            cmbLoadplaceFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_LOADPLACE", Properties.Resources.Str01596);
            cmbLoadplaceFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_LOADPLACE", Properties.Resources.Str01596);
            //상품추가항목 1,2
            cmbUserDefine1FontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목1", Properties.Resources.Str01596);
            // The custom-field fonts are keyed by the Korean field name plus a number, matching
            // the keys Save and Save_Number write.
            cmbUserDefine1FontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목1_TX400", Properties.Resources.Str01596);
            cmbUserDefine1FontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_상품추가항목1", Properties.Resources.Str01596);
            cmbUserDefine1FontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_상품추가항목1", Properties.Resources.Str01596);
            cmbUserDefine2FontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목2", Properties.Resources.Str01596);
            cmbUserDefine2FontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목2_TX400", Properties.Resources.Str01596);
            cmbUserDefine2FontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_상품추가항목2", Properties.Resources.Str01596);
            cmbUserDefine2FontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_상품추가항목2", Properties.Resources.Str01596);
            //단위
            cmbUnitFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_단위", Properties.Resources.Str01596);
            // Unit font settings are shown and saved from these combos, while both print routines
            // read the saved unit keys instead of these combos.
            cmbUnitFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_단위_TX400", Properties.Resources.Str01596);
            cmbUnitFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_단위", Properties.Resources.Str01596);
            cmbUnitFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_단위", Properties.Resources.Str01596);
            //////////////////////////////////////////////////////////////////////////////////////////

            cmbDensity.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트농도", "20");

            // Reverse printing becomes DIRECTION 0 or 1 on kind 1 and SOT or SOB on kind 2.
            if (GVar.ConfigPC.GetValue("바코드인쇄_역방향인쇄여부", "False") == "False")
                chkReversePrn.IsChecked = false;
            else
                chkReversePrn.IsChecked = true;

            //상품추가항목 명칭
            string targetName;
            // Custom field names come from the shared database config, not the per-computer
            // config, so every computer shows the same labels.
            targetName = GVar.ConfigDB.GetValue("상품추가항목명칭_1", "");

            // The checkbox caption also serves as the sample text printed for this field, so a
            // custom name such as one set in the database config appears on the test label.
            if (!string.IsNullOrEmpty(targetName))
                chkUserDefine1.Content = targetName;

            // The second custom field's caption is read the same way and left as the XAML text
            // when the stored name is empty.
            targetName = GVar.ConfigDB.GetValue("상품추가항목명칭_2", "");

            if (!string.IsNullOrEmpty(targetName))
                chkUserDefine2.Content = targetName;
        }
        /// <summary>
        /// Empty hook kept in the load sequence.
        /// </summary>
        private void InitSpread()
        {

        }
        /// <summary>
        /// Common closing work runs with the per-computer config, not m_cfgForm used at load.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, GVar.ConfigPC);
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region Logic
        /// <summary>
        /// Writes the working set under unsuffixed keys, then copies the same values into the
        /// selected preset slot.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written when validation fails, so a bad gap or black-line value leaves
            // all stored settings unchanged.
            if (!IsValid())
                return;
            // These are app settings, not config keys. They persist only when Settings.Save runs,
            // which happens inside Save_Number and again just below it.
            J3Main.Properties.Settings.Default.Barcode_BoxPort = cmbPort.Text.ToString();
            J3Main.Properties.Settings.Default.Barcode_BoxRate = cmbRate.Text.ToString();
            // The preset is stored as the combo's text, not its index, and Window_Loaded restores
            // it by assigning that text back to cmbNumber.Text.
            GVar.ConfigPC.SetValue("바코드인쇄_설정번호", cmbNumber.Text.ToString());
            // IsChecked is a bool?, so ToString writes "True" or "False" for a two-state box,
            // which is the form the load tests and Boolean.Parse expect.
            GVar.ConfigPC.SetValue("바코드인쇄_첫장공란", chkFirstPagePass.IsChecked.ToString());
            // Text boxes are stored exactly as typed. Only the gap and black-line values go
            // through IsValid; the others are parsed later, during a test print.
            GVar.ConfigPC.SetValue("바코드인쇄_라벨폭", txtLabelW.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_라벨길이", txtLabelH.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_라벨간격", txtHt2.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상하2부", chk2Pair.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_블랙라인높이", txtBlackH.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_블랙라인여백", txtBlackB.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_다단설정", txtSingular.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_한단폭", txtSingularWidth.Text.ToString());
            // The flags and coordinates below mirror the order used in Window_Loaded, so each key
            // read at load has a matching write here.
            GVar.ConfigPC.SetValue("바코드인쇄_관리코드인쇄여부", chkCode.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_관리코드X좌표", txtCodeX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_관리코드Y좌표", txtCodeY.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품명인쇄여부", chkName.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품명X좌표", txtNameX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품명Y좌표", txtNameY.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_규격인쇄여부", chkNorm.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_규격X좌표", txtNormX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_규격Y좌표", txtNormY.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_단가인쇄여부", chkPrice.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_단가X좌표", txtPriceX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_단가Y좌표", txtPriceY.Text.ToString());
            // Print-date keys are skipped when the row is hidden, so earlier stored values stay.
            if (m_Zalletra563Yn)
            {
                GVar.ConfigPC.SetValue("바코드인쇄_출력일자인쇄여부", chkPrintDate.IsChecked.ToString());
                GVar.ConfigPC.SetValue("바코드인쇄_출력일자X좌표", txtPrintDateX.Text.ToString());
                GVar.ConfigPC.SetValue("바코드인쇄_출력일자Y좌표", txtPrintDateY.Text.ToString());
            }
            // The maker, Code1 and load-place keys are written regardless of which rows are
            // visible.
            GVar.ConfigPC.SetValue("바코드인쇄_메이커인쇄여부", chkMaker.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_메이커X좌표", txtMakerX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_메이커Y좌표", txtMakerY.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품코드인쇄여부", chkCode1.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품코드X좌표", txtCode1X.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품코드Y좌표", txtCode1Y.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_적재위치인쇄여부", chkLoadplace.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_적재위치X좌표", txtLoadplaceX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_적재위치Y좌표", txtLoadplaceY.Text.ToString());
            // The custom-field flags are written as "True" or "False", which Boolean.Parse at load
            // accepts.
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목1인쇄여부", chkUserDefine1.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목1X좌표", txtUserDefine1X.Text);
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목1Y좌표", txtUserDefine1Y.Text);
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목2인쇄여부", chkUserDefine2.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목2X좌표", txtUserDefine2X.Text);
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목2Y좌표", txtUserDefine2Y.Text);
            GVar.ConfigPC.SetValue("바코드인쇄_단위인쇄여부", chkUnit.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_단위X좌표", txtUnitX.Text);
            GVar.ConfigPC.SetValue("바코드인쇄_단위Y좌표", txtUnitY.Text);
            // Barcode position and height are stored in mm as text. The print routines convert
            // them at 8 dots per mm.
            GVar.ConfigPC.SetValue("바코드인쇄_바코드X좌표", txtBarCodeX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_바코드Y좌표", txtBarCodeY.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_바코드바높이", txtBarCodeH.Text.ToString());
            // The width saved is whatever the combo shows, so a width cut back to 2 at load
            // replaces a larger stored value here.
            GVar.ConfigPC.SetValue("바코드인쇄_바코드바넓이", cmbBarCodeW.Text.ToString());
            // Barcode type is stored per printer kind, so switching kinds keeps each kind's own
            // choice.
            GVar.ConfigPC.SetValue("바코드인쇄_바코드종류" + Print_type.ToString(), cmbBarType.Text.ToString());
            // The human-readable flag is written unsuffixed here and again with a suffix by
            // Save_Number.
            GVar.ConfigPC.SetValue("바코드인쇄_숫자표시여부", chkHumanRead.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정", cmbFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트농도", cmbDensity.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정", cmbFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_TX400", cmbFontNameTX400.Text.ToString());
            // The split size keys written here are the ones Window_Loaded reads once the old
            // single size key has been moved.
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w", cmbFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h", cmbFontSize_h.Text.ToString());
            // Per-field font keys may hold the Str01596 text, which marks "use the base font"
            // rather than a real font name.
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_CODE2", cmbCodeFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PNAME", cmbNameFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PNORM", cmbNormFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PRICE", cmbPriceFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_CODE2_TX400", cmbCodeFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PNAME_TX400", cmbNameFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PNORM_TX400", cmbNormFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PRICE_TX400", cmbPriceFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_CODE2", cmbCodeFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_PNAME", cmbNameFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_PNORM", cmbNormFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_PRICE", cmbPriceFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_CODE2", cmbCodeFontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_PNAME", cmbNameFontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_PNORM", cmbNormFontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_PRICE", cmbPriceFontSize_h.Text.ToString());
            // Print-date font keys are written whether or not the row is shown, unlike its flag
            // and coordinates.
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PRINTDATE", cmbPrintDateFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PRINTDATE_TX400", cmbPrintDateFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_PRINTDATE", cmbPrintDateFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_PRINTDATE", cmbPrintDateFontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_MAKER", cmbMakerFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_MAKER_TX400", cmbMakerFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_MAKER", cmbMakerFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_MAKER", cmbMakerFontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_CODE1", cmbCode1FontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_CODE1_TX400", cmbCode1FontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_CODE1", cmbCode1FontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_CODE1", cmbCode1FontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_LOADPLACE", cmbLoadplaceFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_LOADPLACE_TX400", cmbLoadplaceFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_LOADPLACE", cmbLoadplaceFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_LOADPLACE", cmbLoadplaceFontSize_h.Text.ToString());
            //상품추가항목 1, 2
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_상품추가항목1", cmbUserDefine1FontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_상품추가항목1_TX400", cmbUserDefine1FontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_상품추가항목1", cmbUserDefine1FontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_상품추가항목1", cmbUserDefine1FontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_상품추가항목2", cmbUserDefine2FontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_상품추가항목2_TX400", cmbUserDefine2FontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_상품추가항목2", cmbUserDefine2FontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_상품추가항목2", cmbUserDefine2FontSize_h.Text.ToString());
            //단위
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_단위", cmbUnitFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_단위_TX400", cmbUnitFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_단위", cmbUnitFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_단위", cmbUnitFontSize_h.Text.ToString());

            // Reverse flag last, then Save_Number copies every value above into the selected
            // preset slot.
            GVar.ConfigPC.SetValue("바코드인쇄_역방향인쇄여부", chkReversePrn.IsChecked.ToString());
            // Also calls Settings.Save, so the Save on the next line runs a second time.
            Save_Number();
            J3Main.Properties.Settings.Default.Save();
            // Setting DialogResult closes a window shown with ShowDialog.
            this.DialogResult = true;
        }
        /// <summary>
        /// Checks gap and black-line values in mm; zero skips each check and means unused.
        /// </summary>
        private bool IsValid()
        {
            // double.Parse throws on empty or non-numeric text; the check assumes the numeric box
            // always holds a number.
            if (double.Parse(txtHt2.Text) != 0.0)
            {
                // Gap allowed range: 0 to 25.4 mm.
                if (double.Parse(txtHt2.Text) < 0 || double.Parse(txtHt2.Text) > 25.4)
                {
                    // Only the first failing check reports. The message joins two resource strings
                    // with a blank line, focus moves to the bad box, and Save stops.
                    MessageBox.Show(Properties.Resources.Str05059 + "\n\n" + Properties.Resources.Str05060, Properties.Resources.Str01055); txtHt2.Focus();
                    return false;
                }
            }
            // For example, 2 mm fails as too low, 3 mm passes, and 0 skips the check.
            if (double.Parse(txtBlackH.Text) != 0.0)
            {
                // A non-zero black line must be 2.54 to 25.4 mm high.
                if (double.Parse(txtBlackH.Text) < 2.54 || double.Parse(txtBlackH.Text) > 25.4)
                {
                    MessageBox.Show(Properties.Resources.Str05058 + "\n\n" + Properties.Resources.Str05061, Properties.Resources.Str01055); txtBlackH.Focus();
                    return false;
                }
            }
            // Because the upper limit is the label length box, that box must also parse. With
            // length 22, an offset of 25 fails and 20 passes.
            if (double.Parse(txtBlackB.Text) != 0.0)
            {
                // Black-line offset cannot exceed the label length, e.g. 22 mm with the defaults.
                if (double.Parse(txtBlackB.Text) < 0 || double.Parse(txtBlackB.Text) > double.Parse(txtLabelH.Text))
                {
                    // The offset message uses its own two resource strings and moves focus to the
                    // offset box.
                    MessageBox.Show(Properties.Resources.Str05056 + "\n\n" + Properties.Resources.Str05057, Properties.Resources.Str01055); txtBlackB.Focus();
                    return false;
                }
            }
            // Reached only when every non-zero value is inside its range. A value of 0 counts as
            // unused and always passes.
            return true;
        }

        /// <summary>
        /// Saves the current screen values into one preset. Default -1 means the selected index;
        /// any other value names the slot, e.g. 2 gives key suffix "_2".
        /// </summary>
        private void Save_Number(int _iSaveNum = -1)
        {
            // This first value is overwritten in both branches. If nothing is selected,
            // SelectedIndex is -1 and the default call writes "_-1" keys.
            string SaveNumber = cmbNumber.SelectedIndex.ToString();
            int iNowNumber = 0;
            // -1 is the sentinel for "current selection". cmbNumber_SelectionChanged passes
            // m_iPreNumber instead, because by then the selection already points at the new
            // preset.
            if (_iSaveNum == -1)
            {
                SaveNumber = "_" + SaveNumber;
                iNowNumber = cmbNumber.SelectedIndex;
            }
            else
            {
                // The explicit number is used exactly as given, so Save_Number(0) writes "_0" keys
                // even while another preset is selected.
                SaveNumber = "_" + _iSaveNum.ToString();
                iNowNumber = _iSaveNum;
            }

            // Port and rate live in app settings with one pair per slot 0 to 5; any other index
            // writes no port or rate but still writes the config keys.
            if (iNowNumber == 0)
            {
                J3Main.Properties.Settings.Default.Barcode_BoxPort0 = cmbPort.Text.ToString();
                J3Main.Properties.Settings.Default.Barcode_BoxRate0 = cmbRate.Text.ToString();
            }
            else if (iNowNumber == 1)
            {
                J3Main.Properties.Settings.Default.Barcode_BoxPort1 = cmbPort.Text.ToString();
                J3Main.Properties.Settings.Default.Barcode_BoxRate1 = cmbRate.Text.ToString();
            }
            else if (iNowNumber == 2)
            {
                J3Main.Properties.Settings.Default.Barcode_BoxPort2 = cmbPort.Text.ToString();
                J3Main.Properties.Settings.Default.Barcode_BoxRate2 = cmbRate.Text.ToString();
            }
            else if (iNowNumber == 3)
            {
                J3Main.Properties.Settings.Default.Barcode_BoxPort3 = cmbPort.Text.ToString();
                J3Main.Properties.Settings.Default.Barcode_BoxRate3 = cmbRate.Text.ToString();
            }
            else if (iNowNumber == 4)
            {
                J3Main.Properties.Settings.Default.Barcode_BoxPort4 = cmbPort.Text.ToString();
                J3Main.Properties.Settings.Default.Barcode_BoxRate4 = cmbRate.Text.ToString();
            }
            else if (iNowNumber == 5)
            {
                J3Main.Properties.Settings.Default.Barcode_BoxPort5 = cmbPort.Text.ToString();
                J3Main.Properties.Settings.Default.Barcode_BoxRate5 = cmbRate.Text.ToString();
            }


            // Each key is the base name plus the suffix, for example "바코드인쇄_라벨폭_2" for label width
            // in preset 2.
            GVar.ConfigPC.SetValue("바코드인쇄_첫장공란" + SaveNumber, chkFirstPagePass.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_라벨폭" + SaveNumber, txtLabelW.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_라벨길이" + SaveNumber, txtLabelH.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_라벨간격" + SaveNumber, txtHt2.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상하2부" + SaveNumber, chk2Pair.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_블랙라인높이" + SaveNumber, txtBlackH.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_블랙라인여백" + SaveNumber, txtBlackB.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_다단설정" + SaveNumber, txtSingular.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_한단폭" + SaveNumber, txtSingularWidth.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_관리코드인쇄여부" + SaveNumber, chkCode.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_관리코드X좌표" + SaveNumber, txtCodeX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_관리코드Y좌표" + SaveNumber, txtCodeY.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품명인쇄여부" + SaveNumber, chkName.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품명X좌표" + SaveNumber, txtNameX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품명Y좌표" + SaveNumber, txtNameY.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_규격인쇄여부" + SaveNumber, chkNorm.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_규격X좌표" + SaveNumber, txtNormX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_규격Y좌표" + SaveNumber, txtNormY.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_단가인쇄여부" + SaveNumber, chkPrice.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_단가X좌표" + SaveNumber, txtPriceX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_단가Y좌표" + SaveNumber, txtPriceY.Text.ToString());
            // Print-date keys are copied into a preset only when the row is shown, so hidden
            // users' presets never gain them.
            if (m_Zalletra563Yn)
            {
                GVar.ConfigPC.SetValue("바코드인쇄_출력일자인쇄여부" + SaveNumber, chkPrintDate.IsChecked.ToString());
                GVar.ConfigPC.SetValue("바코드인쇄_출력일자X좌표" + SaveNumber, txtPrintDateX.Text.ToString());
                GVar.ConfigPC.SetValue("바코드인쇄_출력일자Y좌표" + SaveNumber, txtPrintDateY.Text.ToString());
            }
            // The remaining flags and coordinates use the same base names as btnSave_Click, each
            // with the slot suffix added.
            GVar.ConfigPC.SetValue("바코드인쇄_메이커인쇄여부" + SaveNumber, chkMaker.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_메이커X좌표" + SaveNumber, txtMakerX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_메이커Y좌표" + SaveNumber, txtMakerY.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품코드인쇄여부" + SaveNumber, chkCode1.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품코드X좌표" + SaveNumber, txtCode1X.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품코드Y좌표" + SaveNumber, txtCode1Y.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_적재위치인쇄여부" + SaveNumber, chkLoadplace.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_적재위치X좌표" + SaveNumber, txtLoadplaceX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_적재위치Y좌표" + SaveNumber, txtLoadplaceY.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목1인쇄여부" + SaveNumber, chkUserDefine1.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목1X좌표" + SaveNumber, txtUserDefine1X.Text);
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목1Y좌표" + SaveNumber, txtUserDefine1Y.Text);
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목2인쇄여부" + SaveNumber, chkUserDefine2.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목2X좌표" + SaveNumber, txtUserDefine2X.Text);
            GVar.ConfigPC.SetValue("바코드인쇄_상품추가항목2Y좌표" + SaveNumber, txtUserDefine2Y.Text);
            GVar.ConfigPC.SetValue("바코드인쇄_단위인쇄여부" + SaveNumber, chkUnit.IsChecked.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_단위X좌표" + SaveNumber, txtUnitX.Text);
            GVar.ConfigPC.SetValue("바코드인쇄_단위Y좌표" + SaveNumber, txtUnitY.Text);
            GVar.ConfigPC.SetValue("바코드인쇄_바코드X좌표" + SaveNumber, txtBarCodeX.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_바코드Y좌표" + SaveNumber, txtBarCodeY.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_바코드바높이" + SaveNumber, txtBarCodeH.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_바코드바넓이" + SaveNumber, cmbBarCodeW.Text.ToString());
            // The type key puts printer kind before the slot, e.g. kind 1 slot 3 gives
            // "바코드인쇄_바코드종류1_3".
            GVar.ConfigPC.SetValue("바코드인쇄_바코드종류" + Print_type.ToString() + SaveNumber, cmbBarType.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_숫자표시여부" + SaveNumber, chkHumanRead.IsChecked.ToString());
            // The base font, density and TX400 base font follow, so each preset can carry
            // different fonts for both command sets.
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정" + SaveNumber, cmbFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트농도" + SaveNumber, cmbDensity.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정" + SaveNumber, cmbFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_TX400" + SaveNumber, cmbFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w" + SaveNumber, cmbFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h" + SaveNumber, cmbFontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_CODE2" + SaveNumber, cmbCodeFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PNAME" + SaveNumber, cmbNameFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PNORM" + SaveNumber, cmbNormFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PRICE" + SaveNumber, cmbPriceFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_CODE2_TX400" + SaveNumber, cmbCodeFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PNAME_TX400" + SaveNumber, cmbNameFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PNORM_TX400" + SaveNumber, cmbNormFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PRICE_TX400" + SaveNumber, cmbPriceFontNameTX400.Text.ToString());
            // Per-field size keys keep Str01596 text when the field follows the base size.
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_CODE2" + SaveNumber, cmbCodeFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_PNAME" + SaveNumber, cmbNameFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_PNORM" + SaveNumber, cmbNormFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_PRICE" + SaveNumber, cmbPriceFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_CODE2" + SaveNumber, cmbCodeFontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_PNAME" + SaveNumber, cmbNameFontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_PNORM" + SaveNumber, cmbNormFontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_PRICE" + SaveNumber, cmbPriceFontSize_h.Text.ToString());
            // Print-date font keys are copied unconditionally, matching btnSave_Click.
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PRINTDATE" + SaveNumber, cmbPrintDateFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_PRINTDATE_TX400" + SaveNumber, cmbPrintDateFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_PRINTDATE" + SaveNumber, cmbPrintDateFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_PRINTDATE" + SaveNumber, cmbPrintDateFontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_MAKER" + SaveNumber, cmbMakerFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_MAKER_TX400" + SaveNumber, cmbMakerFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_MAKER" + SaveNumber, cmbMakerFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_MAKER" + SaveNumber, cmbMakerFontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_CODE1" + SaveNumber, cmbCode1FontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_CODE1_TX400" + SaveNumber, cmbCode1FontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_CODE1" + SaveNumber, cmbCode1FontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_CODE1" + SaveNumber, cmbCode1FontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_LOADPLACE" + SaveNumber, cmbLoadplaceFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_LOADPLACE_TX400" + SaveNumber, cmbLoadplaceFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_LOADPLACE" + SaveNumber, cmbLoadplaceFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_LOADPLACE" + SaveNumber, cmbLoadplaceFontSize_h.Text.ToString());

            //상품추가항목 1,2,
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_상품추가항목1" + SaveNumber, cmbUserDefine1FontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_상품추가항목1_TX400" + SaveNumber, cmbUserDefine1FontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_상품추가항목1" + SaveNumber, cmbUserDefine1FontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_상품추가항목1" + SaveNumber, cmbUserDefine1FontSize_h.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_상품추가항목2" + SaveNumber, cmbUserDefine2FontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_상품추가항목2_TX400" + SaveNumber, cmbUserDefine2FontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_상품추가항목2" + SaveNumber, cmbUserDefine2FontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_상품추가항목2" + SaveNumber, cmbUserDefine2FontSize_h.Text.ToString());
            //단위
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_단위" + SaveNumber, cmbUnitFontName.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트설정_단위_TX400" + SaveNumber, cmbUnitFontNameTX400.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w_단위" + SaveNumber, cmbUnitFontSize_w.Text.ToString());
            GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h_단위" + SaveNumber, cmbUnitFontSize_h.Text.ToString());

            // The reverse flag is the last key. Settings.Save below then persists the per-slot
            // port and rate set at the top.
            GVar.ConfigPC.SetValue("바코드인쇄_역방향인쇄여부" + SaveNumber, chkReversePrn.IsChecked.ToString());
            J3Main.Properties.Settings.Default.Save();
        }

        //설정번호 변경시
        private void cmbNumber_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the first selection made during load, when nothing was removed, so no preset
            // is overwritten.
            if (e.RemovedItems.Count == 0) { return; }
            // On a validation failure the combo still shows the new number but the old values stay
            // on screen and m_iPreNumber is unchanged.
            if (!IsValid())
                return;

            //이전 설정번호 저장
            Save_Number(m_iPreNumber);

            // Suffix of the newly chosen preset, e.g. index 4 gives "_4".
            string SaveNumber = cmbNumber.SelectedIndex.ToString();
            // The incoming preset is read with the same suffix form Save_Number writes, so "_4"
            // reads what Save_Number(4) stored.
            SaveNumber = "_" + SaveNumber;

            // An index outside 0 to 5 leaves the port box as it was, because only six slot
            // settings exist.
            if (cmbNumber.SelectedIndex == 0)
            {
                cmbPort.Text = J3Main.Properties.Settings.Default.Barcode_BoxPort0;
            }
            else if (cmbNumber.SelectedIndex == 1)
            {
                cmbPort.Text = J3Main.Properties.Settings.Default.Barcode_BoxPort1;
            }
            else if (cmbNumber.SelectedIndex == 2)
            {
                cmbPort.Text = J3Main.Properties.Settings.Default.Barcode_BoxPort2;
            }
            else if (cmbNumber.SelectedIndex == 3)
            {
                cmbPort.Text = J3Main.Properties.Settings.Default.Barcode_BoxPort3;
            }
            else if (cmbNumber.SelectedIndex == 4)
            {
                cmbPort.Text = J3Main.Properties.Settings.Default.Barcode_BoxPort4;
            }
            else if (cmbNumber.SelectedIndex == 5)
            {
                cmbPort.Text = J3Main.Properties.Settings.Default.Barcode_BoxPort5;
            }

            // Every read below uses the same defaults as Window_Loaded. For example, a never-saved
            // slot shows width 40, length 22 and gap 3.
            if (GVar.ConfigPC.GetValue("바코드인쇄_첫장공란" + SaveNumber, "False") == "False")
                chkFirstPagePass.IsChecked = false;
            else
                chkFirstPagePass.IsChecked = true;

            // A preset switch writes only suffixed keys and slot port and rate. The unsuffixed
            // working keys and the stored preset number change only when Save is clicked.
            txtLabelW.Text = GVar.ConfigPC.GetValue("바코드인쇄_라벨폭" + SaveNumber, "40");
            txtLabelH.Text = GVar.ConfigPC.GetValue("바코드인쇄_라벨길이" + SaveNumber, "22");
            txtHt2.Text = GVar.ConfigPC.GetValue("바코드인쇄_라벨간격" + SaveNumber, "3");

            if (GVar.ConfigPC.GetValue("바코드인쇄_상하2부" + SaveNumber, "False") == "False")
                chk2Pair.IsChecked = false;
            else
                chk2Pair.IsChecked = true;

            // Black-line values for the slot default to 0, which turns the black line off in both
            // print routines.
            txtBlackH.Text = GVar.ConfigPC.GetValue("바코드인쇄_블랙라인높이" + SaveNumber, "0");
            txtBlackB.Text = GVar.ConfigPC.GetValue("바코드인쇄_블랙라인여백" + SaveNumber, "0");
            txtSingular.Text = GVar.ConfigPC.GetValue("바코드인쇄_다단설정" + SaveNumber, "1");
            txtSingularWidth.Text = GVar.ConfigPC.GetValue("바코드인쇄_한단폭" + SaveNumber, "0");

            if (GVar.ConfigPC.GetValue("바코드인쇄_관리코드인쇄여부" + SaveNumber, "False") == "False")
                chkCode.IsChecked = false;
            else
                chkCode.IsChecked = true;

            // Coordinates load the same way as at startup, defaulting to 1 mm and 10 mm for a slot
            // that never saved them.
            txtCodeX.Text = GVar.ConfigPC.GetValue("바코드인쇄_관리코드X좌표" + SaveNumber, "1");
            txtCodeY.Text = GVar.ConfigPC.GetValue("바코드인쇄_관리코드Y좌표" + SaveNumber, "10");

            if (GVar.ConfigPC.GetValue("바코드인쇄_상품명인쇄여부" + SaveNumber, "False") == "False")
                chkName.IsChecked = false;
            else
                chkName.IsChecked = true;

            txtNameX.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품명X좌표" + SaveNumber, "1");
            txtNameY.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품명Y좌표" + SaveNumber, "10");

            if (GVar.ConfigPC.GetValue("바코드인쇄_규격인쇄여부" + SaveNumber, "False") == "False")
                chkNorm.IsChecked = false;
            else
                chkNorm.IsChecked = true;

            txtNormX.Text = GVar.ConfigPC.GetValue("바코드인쇄_규격X좌표" + SaveNumber, "1");
            txtNormY.Text = GVar.ConfigPC.GetValue("바코드인쇄_규격Y좌표" + SaveNumber, "10");

            if (GVar.ConfigPC.GetValue("바코드인쇄_단가인쇄여부" + SaveNumber, "False") == "False")
                chkPrice.IsChecked = false;
            else
                chkPrice.IsChecked = true;

            txtPriceX.Text = GVar.ConfigPC.GetValue("바코드인쇄_단가X좌표" + SaveNumber, "1");
            txtPriceY.Text = GVar.ConfigPC.GetValue("바코드인쇄_단가Y좌표" + SaveNumber, "10");

            // Print-date values are loaded only when the row is shown, matching Save_Number, which
            // writes them only in that case.
            if (m_Zalletra563Yn)
            {
                if (GVar.ConfigPC.GetValue("바코드인쇄_출력일자인쇄여부" + SaveNumber, "False") == "False")
                    chkPrintDate.IsChecked = false;
                else
                    chkPrintDate.IsChecked = true;

                txtPrintDateX.Text = GVar.ConfigPC.GetValue("바코드인쇄_출력일자X좌표" + SaveNumber, "1");
                txtPrintDateY.Text = GVar.ConfigPC.GetValue("바코드인쇄_출력일자Y좌표" + SaveNumber, "10");
            }

            if (GVar.ConfigPC.GetValue("바코드인쇄_메이커인쇄여부" + SaveNumber, "False") == "False")
                chkMaker.IsChecked = false;
            else
                chkMaker.IsChecked = true;

            txtMakerX.Text = GVar.ConfigPC.GetValue("바코드인쇄_메이커X좌표" + SaveNumber, "1");
            txtMakerY.Text = GVar.ConfigPC.GetValue("바코드인쇄_메이커Y좌표" + SaveNumber, "10");

            if (GVar.ConfigPC.GetValue("바코드인쇄_상품코드인쇄여부" + SaveNumber, "False") == "False")
                chkCode1.IsChecked = false;
            else
                chkCode1.IsChecked = true;

            txtCode1X.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품코드X좌표" + SaveNumber, "1");
            txtCode1Y.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품코드Y좌표" + SaveNumber, "10");

            if (GVar.ConfigPC.GetValue("바코드인쇄_적재위치인쇄여부" + SaveNumber, "False") == "False")
                chkLoadplace.IsChecked = false;
            else
                chkLoadplace.IsChecked = true;

            txtLoadplaceX.Text = GVar.ConfigPC.GetValue("바코드인쇄_적재위치X좌표" + SaveNumber, "1");
            txtLoadplaceY.Text = GVar.ConfigPC.GetValue("바코드인쇄_적재위치Y좌표" + SaveNumber, "10");

            //상품추가항목
            chkUserDefine1.IsChecked = Boolean.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1인쇄여부" + SaveNumber, "False"));
            // The custom-field flags above use Boolean.Parse on the suffixed keys, so a slot
            // holding any text other than true or false throws here.
            txtUserDefine1X.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1X좌표" + SaveNumber, "1");
            txtUserDefine1Y.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목1Y좌표" + SaveNumber, "10");

            chkUserDefine2.IsChecked = Boolean.Parse(GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2인쇄여부" + SaveNumber, "False"));
            txtUserDefine2X.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2X좌표" + SaveNumber, "1");
            txtUserDefine2Y.Text = GVar.ConfigPC.GetValue("바코드인쇄_상품추가항목2Y좌표" + SaveNumber, "10");

            //단위
            chkUnit.IsChecked = Boolean.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단위인쇄여부" + SaveNumber, "False"));
            txtUnitX.Text = GVar.ConfigPC.GetValue("바코드인쇄_단위X좌표" + SaveNumber, "1");
            txtUnitY.Text = GVar.ConfigPC.GetValue("바코드인쇄_단위Y좌표" + SaveNumber, "10");

            // Barcode position and height for the slot, with the same 1, 15 and 6 mm defaults as
            // at load.
            txtBarCodeX.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드X좌표" + SaveNumber, "1");
            txtBarCodeY.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드Y좌표" + SaveNumber, "15");
            txtBarCodeH.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드바높이" + SaveNumber, "6");

            // Same width rule as at load: only kind 2 keeps widths 3 to 6, and other kinds show 2
            // for any larger stored width.
            if (Print_type == 2)
                cmbBarCodeW.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드바넓이" + SaveNumber, "2");
            else
            {
                if (GMod.ConvertToInt(GVar.ConfigPC.GetValue("바코드인쇄_바코드바넓이" + SaveNumber, "2")) > 2)
                    cmbBarCodeW.Text = "2";
                else
                    cmbBarCodeW.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드바넓이" + SaveNumber, "2");
            }

            // The rate is reloaded per preset only for the kinds whose rate is not fixed; kind 2
            // always shows 115200.
            if (Print_type == 1)
            {
                // For kind 1, each slot's rate is restored along with its port, so presets can
                // target printers running at different speeds.
                if (cmbNumber.SelectedIndex == 0)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate0;
                }
                else if (cmbNumber.SelectedIndex == 1)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate1;
                }
                else if (cmbNumber.SelectedIndex == 2)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate2;
                }
                else if (cmbNumber.SelectedIndex == 3)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate3;
                }
                else if (cmbNumber.SelectedIndex == 4)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate4;
                }
                else if (cmbNumber.SelectedIndex == 5)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate5;
                }

                // The kind-1 type key for the slot defaults to "128", the first name in the kind-1
                // list.
                cmbBarType.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드종류" + Print_type.ToString() + SaveNumber, "128");
            }
            else if (Print_type == 2)
            {
                // Kind 2 reads no slot rate, and the combo is reset to the fixed value.
                cmbRate.Text = "115200";
                cmbBarType.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드종류" + Print_type.ToString() + SaveNumber, "Code128");
            }
            else
            {
                // For kind 0 and other kinds, the slot rate is shown in the disabled combo and
                // saved back with the next preset write.
                if (cmbNumber.SelectedIndex == 0)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate0;
                }
                else if (cmbNumber.SelectedIndex == 1)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate1;
                }
                else if (cmbNumber.SelectedIndex == 2)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate2;
                }
                else if (cmbNumber.SelectedIndex == 3)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate3;
                }
                else if (cmbNumber.SelectedIndex == 4)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate4;
                }
                else if (cmbNumber.SelectedIndex == 5)
                {
                    cmbRate.Text = J3Main.Properties.Settings.Default.Barcode_BoxRate5;
                }

                // The non-kind-1 type default "Code128" matches the list built for those kinds.
                cmbBarType.Text = GVar.ConfigPC.GetValue("바코드인쇄_바코드종류" + Print_type.ToString() + SaveNumber, "Code128");
            }


            // The human-readable flag for the slot follows the same "False" string rule.
            if (GVar.ConfigPC.GetValue("바코드인쇄_숫자표시여부" + SaveNumber, "False") == "False")
                chkHumanRead.IsChecked = false;
            else
                chkHumanRead.IsChecked = true;

            cmbFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정" + SaveNumber, "K");
            cmbDensity.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트농도" + SaveNumber, "20");
            cmbFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정" + SaveNumber, "K");
            // The TX400 base font for the slot defaults to "b", the same as at load.
            cmbFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_TX400" + SaveNumber, "b");
            // Same move of the old single font size key as at load, but for the preset-suffixed
            // key.
            if (GVar.ConfigPC.GetValue("바코드인쇄_폰트크기" + SaveNumber, "1") != "1")
            {
                string value = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기" + SaveNumber, "1");
                cmbFontSize_w.Text = value;
                cmbFontSize_h.Text = value;
                GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_w" + SaveNumber, value);
                GVar.ConfigPC.SetValue("바코드인쇄_폰트크기_h" + SaveNumber, value);
                GVar.ConfigPC.DeleteKey("바코드인쇄_폰트크기" + SaveNumber);
            }
            else
            {
                // The split size keys are read only after any old single key has been moved, so
                // the slot shows sizes in the new form.
                cmbFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w" + SaveNumber, "1");
                cmbFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h" + SaveNumber, "1");
            }            
            // Per-field fonts for the slot follow, each defaulting to Str01596 so an empty slot
            // follows the base font.
            cmbCodeFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE2" + SaveNumber, Properties.Resources.Str01596);
            cmbNameFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNAME" + SaveNumber, Properties.Resources.Str01596);
            cmbNormFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNORM" + SaveNumber, Properties.Resources.Str01596);
            cmbPriceFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRICE" + SaveNumber, Properties.Resources.Str01596);
            cmbCodeFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE2_TX400" + SaveNumber, Properties.Resources.Str01596);
            cmbNameFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNAME_TX400" + SaveNumber, Properties.Resources.Str01596);
            cmbNormFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PNORM_TX400" + SaveNumber, Properties.Resources.Str01596);
            cmbPriceFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRICE_TX400" + SaveNumber, Properties.Resources.Str01596);
            cmbCodeFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_CODE2" + SaveNumber, Properties.Resources.Str01596);
            cmbNameFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PNAME" + SaveNumber, Properties.Resources.Str01596);
            cmbNormFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PNORM" + SaveNumber, Properties.Resources.Str01596);
            cmbPriceFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PRICE" + SaveNumber, Properties.Resources.Str01596);
            cmbCodeFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_CODE2" + SaveNumber, Properties.Resources.Str01596);
            cmbNameFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PNAME" + SaveNumber, Properties.Resources.Str01596);
            cmbNormFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PNORM" + SaveNumber, Properties.Resources.Str01596);
            cmbPriceFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PRICE" + SaveNumber, Properties.Resources.Str01596);
            // Print-date fonts load for every slot regardless of the row flag, matching
            // Save_Number.
            cmbPrintDateFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRINTDATE" + SaveNumber, Properties.Resources.Str01596);
            cmbPrintDateFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_PRINTDATE_TX400" + SaveNumber, Properties.Resources.Str01596);
            cmbPrintDateFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_PRINTDATE" + SaveNumber, Properties.Resources.Str01596);
            cmbPrintDateFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_PRINTDATE" + SaveNumber, Properties.Resources.Str01596);
            cmbMakerFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_MAKER" + SaveNumber, Properties.Resources.Str01596);
            cmbMakerFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_MAKER_TX400" + SaveNumber, Properties.Resources.Str01596);
            cmbMakerFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_MAKER" + SaveNumber, Properties.Resources.Str01596);
            cmbMakerFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_MAKER" + SaveNumber, Properties.Resources.Str01596);
            cmbCode1FontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE1" + SaveNumber, Properties.Resources.Str01596);
            cmbCode1FontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_CODE1_TX400" + SaveNumber, Properties.Resources.Str01596);
            cmbCode1FontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_CODE1" + SaveNumber, Properties.Resources.Str01596);
            cmbCode1FontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_CODE1" + SaveNumber, Properties.Resources.Str01596);
            cmbLoadplaceFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_LOADPLACE" + SaveNumber, Properties.Resources.Str01596);
            cmbLoadplaceFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_LOADPLACE_TX400" + SaveNumber, Properties.Resources.Str01596);
            cmbLoadplaceFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_LOADPLACE" + SaveNumber, Properties.Resources.Str01596);
            cmbLoadplaceFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_LOADPLACE" + SaveNumber, Properties.Resources.Str01596);
            //상품추가항목
            cmbUserDefine1FontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목1" + SaveNumber, Properties.Resources.Str01596);
            cmbUserDefine1FontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목1_TX400" + SaveNumber, Properties.Resources.Str01596);
            cmbUserDefine1FontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_상품추가항목1" + SaveNumber, Properties.Resources.Str01596);
            cmbUserDefine1FontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_상품추가항목1" + SaveNumber, Properties.Resources.Str01596);
            cmbUserDefine2FontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목2" + SaveNumber, Properties.Resources.Str01596);
            cmbUserDefine2FontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_상품추가항목2_TX400" + SaveNumber, Properties.Resources.Str01596);
            cmbUserDefine2FontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_상품추가항목2" + SaveNumber, Properties.Resources.Str01596);
            cmbUserDefine2FontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_상품추가항목2" + SaveNumber, Properties.Resources.Str01596);
            //단위
            cmbUnitFontName.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_단위" + SaveNumber, Properties.Resources.Str01596);
            cmbUnitFontNameTX400.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_단위_TX400" + SaveNumber, Properties.Resources.Str01596);
            cmbUnitFontSize_w.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_단위" + SaveNumber, Properties.Resources.Str01596);
            cmbUnitFontSize_h.Text = GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_단위" + SaveNumber, Properties.Resources.Str01596);

            if (GVar.ConfigPC.GetValue("바코드인쇄_역방향인쇄여부" + SaveNumber, "False") == "False")
                chkReversePrn.IsChecked = false;
            else
                chkReversePrn.IsChecked = true;

            // Updated only after the new preset is fully loaded, so the next switch saves to the
            // slot now shown.
            m_iPreNumber = cmbNumber.SelectedIndex;
            // Persists the app settings, including the outgoing slot's port and rate written by
            // Save_Number above.
            J3Main.Properties.Settings.Default.Save();
        }

        private void btnBlack_Click(object sender, RoutedEventArgs e)
        {
            // The message text comes from resource Str05069, with the application product name as
            // the caption.
            MsgBox.ShowInformation(Properties.Resources.Str05069, GMod.GetApplicationProductName());
        }
        #region 바코드 종류 표시 세팅
        /// <summary>
        /// Fills the barcode type list for the current printer kind; the names must match what each
        /// print routine sends or maps.
        /// </summary>
        private void Bacode_type_setting()
        {
            // The list is cleared first so a second call does not add duplicate names.
            cmbBarType.Items.Clear();

            // Kind-1 names are sent to the printer as written, inside double quotes in the BARCODE
            // command, so their spelling must match what that printer accepts.
            if (Print_type == 1)
            {
                cmbBarType.Items.Add("128");
                cmbBarType.Items.Add("128M");
                cmbBarType.Items.Add("25");
                cmbBarType.Items.Add("25C");
                cmbBarType.Items.Add("39");
                cmbBarType.Items.Add("39C");
                cmbBarType.Items.Add("93");
                cmbBarType.Items.Add("EAN13");
                cmbBarType.Items.Add("EAN13+2");
                cmbBarType.Items.Add("EAN13+5");
                cmbBarType.Items.Add("EAN8");
                cmbBarType.Items.Add("EAN8+2");
                cmbBarType.Items.Add("EAN8+5");
                cmbBarType.Items.Add("CODA");
                cmbBarType.Items.Add("POST");
                cmbBarType.Items.Add("UPCA");
                cmbBarType.Items.Add("UPCA+2");
                cmbBarType.Items.Add("UPCA+5");
                cmbBarType.Items.Add("UPCE");
                cmbBarType.Items.Add("UPCE+2");
                cmbBarType.Items.Add("UPCE+5");
            }
            else if (Print_type == 2)
            {
                // Kind-2 names are display names only. Print_SLP_Serial turns each into a digit
                // code before sending.
                cmbBarType.Items.Add("Code39");
                cmbBarType.Items.Add("Code128");
                cmbBarType.Items.Add("l2of5");
                cmbBarType.Items.Add("Codabar");
                cmbBarType.Items.Add("Code93");
                cmbBarType.Items.Add("UPC-A");
                cmbBarType.Items.Add("UPC-E");
                cmbBarType.Items.Add("EAN13");
                cmbBarType.Items.Add("EAN8");
                cmbBarType.Items.Add("EAN128");
                cmbBarType.Items.Add("UCC");
            }
            else
            {

                // Kinds other than 1 and 2 get the same names as kind 2, so their stored "Code128"
                // default matches an entry.
                cmbBarType.Items.Add("Code39");
                cmbBarType.Items.Add("Code128");
                cmbBarType.Items.Add("l2of5");
                cmbBarType.Items.Add("Codabar");
                cmbBarType.Items.Add("Code93");
                cmbBarType.Items.Add("UPC-A");
                cmbBarType.Items.Add("UPC-E");
                cmbBarType.Items.Add("EAN13");
                cmbBarType.Items.Add("EAN8");
                cmbBarType.Items.Add("EAN128");
                cmbBarType.Items.Add("UCC");
            }
        }
        #endregion
        #region 테스트
        /// <summary>
        /// Only kinds 1 and 2 print a sample; kinds 0 and 3 show a message.
        /// </summary>
        private void btnTestPrint_Click(object sender, RoutedEventArgs e)
        {
            // The switch has no default case, so any kind above 3 does nothing when the button is
            // clicked.
            switch (Print_type)
            {
                case 0: //행숑
                    // Kind 0 has no sample path; the Str05063 message is shown instead.
                    MessageBox.Show(Properties.Resources.Str05063);
                    break;
                case 1: //파로파스

                    // Kind 1 goes through Print_TTP, which picks the parallel or serial path from
                    // the port text.
                    Print_TTP();
                    break;
                case 2: //라벨로사 
                    // Kind 2 goes through Print_SLP, which decides by the saved port key instead
                    // of the combo.
                    Print_SLP();
                    break;
                case 3: //CITIZEN                    
                    MessageBox.Show(Properties.Resources.Str05063);
                    break;
            }
        }

        /// <summary>
        /// The "LPT1" text picks the parallel path; every other port name is opened as serial.
        /// </summary>
        private void Print_TTP()
        {
            // The comparison is exact and case-sensitive, so "lpt1" is opened as a serial port
            // name.
            if (cmbPort.Text == "LPT1")
            {
                // The parallel path only shows the Str05064 message.
                Print_TTP_Parallel();
            }
            else
            {
                Print_TTP_Serial();
            }
        }

        /// <summary>
        /// Builds a sample label in the kind-1 command set from the unsaved screen values and
        /// writes it to the serial port.
        /// </summary>
        private void Print_TTP_Serial()
        {
            // A new port object is made for each test print, so no port stays open between clicks.
            System.IO.Ports.SerialPort SP = new System.IO.Ports.SerialPort();            

            // The port name is taken from the combo exactly as shown, saved or not.
            SP.PortName = cmbPort.Text;
            // Int32.Parse throws on a non-numeric rate before the port is opened.
            SP.BaudRate = Int32.Parse(cmbRate.Text);

            try
            {
                // Open errors are caught and shown with their message, and the method returns
                // before any command is built or sent.
                SP.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "SerialPort Open Error!");
                return;
            }

            string buffer;
            byte[] b = null;           
            // A double quote character, used to wrap font names, barcode type and text in kind-1
            // commands.
            string enc = "\"";
            string preFontName; string preFontSize_w; string preFontSize_h;
            string preCodeFontName; string preNameFontName; string preNormFontName; string prePriceFontName;
            string preCodeFontSize_w; string preNameFontSize_w; string preNormFontSize_w; string prePriceFontSize_w;
            string preCodeFontSize_h; string preNameFontSize_h; string preNormFontSize_h; string prePriceFontSize_h;
            string prePrintDateFontName; string prePrintDateFontSize_w; string prePrintDateFontSize_h;
            string preMakerFontName; string preMakerFontSize_w; string preMakerFontSize_h;
            string preCode1FontName; string preCode1FontSize_w; string preCode1FontSize_h;
            string preLoadplaceFontName; string preLoadplaceFontSize_w; string preLoadplaceFontSize_h;
            string preUserDefine1FontName, preUserDefine1FontSize_w, preUserDefine1FontSize_h;
            string preUserDefine2FontName, preUserDefine2FontSize_w, preUserDefine2FontSize_h;
            string preUnitFontName, preUnitFontSize_w, preUnitFontSize_h;
            double p_sizex; int p_sizey;
            double fLabelW, fLabelH;
            double fBackH, fBackB;
            double fHt2;
            string sDensity;
            string sDirection;
            int BarCodePrn2Pair;
            // Converts mm to printer dots at 8 dots per mm; e.g. X 1 mm gives 8, Y 10 mm gives 80.
            p_sizex = 8;

            // Copy count for the final PRINT line, fixed at 1.
            p_sizey = 1;

            // Width and length are parsed with double.Parse, which throws on empty text after the
            // port has already been opened.
            fLabelW = double.Parse(txtLabelW.Text);
            fLabelH = double.Parse(txtLabelH.Text);

            fBackH = double.Parse(txtBlackH.Text);
            fBackB = double.Parse(txtBlackB.Text);

            fHt2 = double.Parse(txtHt2.Text);

            // The density text is sent exactly as shown in the combo, with no range check.
            sDensity = cmbDensity.Text;

            if (chkReversePrn.IsChecked == false)
                sDirection = "0";
            else
                sDirection = "1";

            // Base font and sizes come from the plain combos, the kind-1 set, not the TX400 ones.
            preFontName = cmbFontName.Text;
            preFontSize_w = cmbFontSize_w.Text;
            preFontSize_h = cmbFontSize_h.Text;

            // A field left at the Str01596 item uses the base font; the same rule applies to each
            // size below.
            preCodeFontName = cmbCodeFontName.Text.Equals(Properties.Resources.Str01596) ? preFontName : cmbCodeFontName.Text;
            preNameFontName = cmbNameFontName.Text.Equals(Properties.Resources.Str01596) ? preFontName : cmbNameFontName.Text;
            preNormFontName = cmbNormFontName.Text.Equals(Properties.Resources.Str01596) ? preFontName : cmbNormFontName.Text;
            prePriceFontName = cmbPriceFontName.Text.Equals(Properties.Resources.Str01596) ? preFontName : cmbPriceFontName.Text;

            // Width multipliers fall back to the base width. For example, a name size left at
            // Str01596 with base width 2 prints at 2.
            preCodeFontSize_w = cmbCodeFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbCodeFontSize_w.Text;
            preNameFontSize_w = cmbNameFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbNameFontSize_w.Text;
            preNormFontSize_w = cmbNormFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbNormFontSize_w.Text;
            prePriceFontSize_w = cmbPriceFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbPriceFontSize_w.Text;

            // Height multipliers fall back to the base height separately from width.
            preCodeFontSize_h = cmbCodeFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbCodeFontSize_h.Text;
            preNameFontSize_h = cmbNameFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbNameFontSize_h.Text;
            preNormFontSize_h = cmbNormFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbNormFontSize_h.Text;
            prePriceFontSize_h = cmbPriceFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbPriceFontSize_h.Text;

            // Print-date fonts are resolved even when the row is hidden, but they are used only if
            // the row is shown and checked.
            prePrintDateFontName = cmbPrintDateFontName.Text.Equals(Properties.Resources.Str01596) ? preFontName : cmbPrintDateFontName.Text;
            prePrintDateFontSize_w = cmbPrintDateFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbPrintDateFontSize_w.Text;
            prePrintDateFontSize_h = cmbPrintDateFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbPrintDateFontSize_h.Text;

            preMakerFontName = cmbMakerFontName.Text.Equals(Properties.Resources.Str01596) ? preFontName : cmbMakerFontName.Text;
            preMakerFontSize_w = cmbMakerFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbMakerFontSize_w.Text;
            preMakerFontSize_h = cmbMakerFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbMakerFontSize_h.Text;

            preCode1FontName = cmbCode1FontName.Text.Equals(Properties.Resources.Str01596) ? preFontName : cmbCode1FontName.Text;
            preCode1FontSize_w = cmbCode1FontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbCode1FontSize_w.Text;
            preCode1FontSize_h = cmbCode1FontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbCode1FontSize_h.Text;

            preLoadplaceFontName = cmbLoadplaceFontName.Text.Equals(Properties.Resources.Str01596) ? preFontName : cmbLoadplaceFontName.Text;
            preLoadplaceFontSize_w = cmbLoadplaceFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbLoadplaceFontSize_w.Text;
            preLoadplaceFontSize_h = cmbLoadplaceFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbLoadplaceFontSize_h.Text;

            preUserDefine1FontName = cmbUserDefine1FontName.Text.Equals(Properties.Resources.Str01596) ? preFontName : cmbUserDefine1FontName.Text;
            preUserDefine1FontSize_w = cmbUserDefine1FontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbUserDefine1FontSize_w.Text;
            preUserDefine1FontSize_h = cmbUserDefine1FontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbUserDefine1FontSize_h.Text;

            preUserDefine2FontName = cmbUserDefine2FontName.Text.Equals(Properties.Resources.Str01596) ? preFontName : cmbUserDefine2FontName.Text;
            preUserDefine2FontSize_w = cmbUserDefine2FontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbUserDefine2FontSize_w.Text;
            preUserDefine2FontSize_h = cmbUserDefine2FontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbUserDefine2FontSize_h.Text;

            // The unit font is read from saved config, not the screen, so unsaved unit font edits
            // do not reach the sample.
            preUnitFontName = J3Main.GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_단위", Properties.Resources.Str01596);
            preUnitFontSize_w = J3Main.GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_단위", Properties.Resources.Str01596);
            preUnitFontSize_h = J3Main.GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_단위", Properties.Resources.Str01596);
            // The saved unit settings take the same Str01596 fallback as the screen values, so a
            // never-saved unit font prints in the base font.
            preUnitFontName = preUnitFontName.Equals(Properties.Resources.Str01596) ? preFontName : preUnitFontName;
            preUnitFontSize_w = preUnitFontSize_w.Equals(Properties.Resources.Str01596) ? preFontSize_w : preUnitFontSize_w;
            preUnitFontSize_h = preUnitFontSize_h.Equals(Properties.Resources.Str01596) ? preFontSize_h : preUnitFontSize_h;

            // 0 or 1, used as the inclusive upper bound of the label loop, so checked gives two
            // passes.
            if (chk2Pair.IsChecked == false) { BarCodePrn2Pair = 0; } else { BarCodePrn2Pair = 1; }

            #region 라벨 설정값 지정
            buffer = string.Empty;
            // Label size is sent in mm, unlike field positions, which are sent in dots.
            buffer = "SIZE " + fLabelW.ToString() + " mm," + fLabelH.ToString() + " mm\r\n";
            // The gap is sent in mm with a second value fixed at 0 mm. For example, the 3 mm
            // default gives "GAP 3  mm, 0 mm".
            buffer = buffer + "GAP " + fHt2.ToString() + "  mm, 0 mm\r\n";
            // BLINE is sent only when a black-line height is set; otherwise only the GAP line sets
            // label spacing.
            if (fBackH > 0)
            {
                // Both black-line values are in mm. For example, height 3 and offset 0 give "BLINE
                // 3 mm, 0 mm".
                buffer = buffer + "BLINE " + fBackH.ToString() + " mm, " + fBackB.ToString() + " mm\r\n";
            }
            buffer = buffer + "DENSITY " + sDensity + " \r\n";
            // Speed, reference origin, cutter and peel settings are fixed values here; none of
            // them comes from the screen.
            buffer = buffer + "SPEED 2.0 \r\n";
            buffer = buffer + "DIRECTION " + sDirection + "\r\n";
            buffer = buffer + "REFERENCE 0, 0 \r\n";
            buffer = buffer + "SET CUTTER OFF \r\n";
            buffer = buffer + "SET PEEL OFF \r\n";
            buffer = buffer + "HOME\r\n";

            // Code page 51949 is EUC-KR, so Korean sample text reaches the printer in that
            // encoding.
            b = System.Text.Encoding.GetEncoding(51949).GetBytes(buffer);
            // The setup block is written before the label body, as a separate write on the same
            // open port.
            SP.Write(b, 0, b.Length);
            #endregion

            #region 테스트인쇄

            // Both margins stay 0 but are kept in every position formula, so X is (value + 0) × 8
            // dots.
            double j_margin = 0;
            double k_margin = 0;
            double barX, barY, nameX, nameY, normX, normY, priceX, priceY;
            double 출력일자X, 출력일자Y, makerX, makerY, code1X, code1Y, loadplaceX, loadplaceY;
            double userDefine1X, userDefine1Y, userDefine2X, userDefine2Y, unitX, unitY, barcodeX, barcodeY;
            string barType, barCodeW, barCodeH, barHumanRead;
            double barH;

            // Every position is parsed with double.Parse, including the print-date boxes when that
            // row is hidden, so those boxes must still hold a number.
            barX = double.Parse(txtCodeX.Text);
            barY = double.Parse(txtCodeY.Text);
            nameX = double.Parse(txtNameX.Text);
            nameY = double.Parse(txtNameY.Text);
            normX = double.Parse(txtNormX.Text);
            normY = double.Parse(txtNormY.Text);
            priceX = double.Parse(txtPriceX.Text);
            priceY = double.Parse(txtPriceY.Text);
            출력일자X = double.Parse(txtPrintDateX.Text);
            출력일자Y = double.Parse(txtPrintDateY.Text);
            makerX = double.Parse(txtMakerX.Text);
            makerY = double.Parse(txtMakerY.Text);
            code1X = double.Parse(txtCode1X.Text);
            code1Y = double.Parse(txtCode1Y.Text);
            loadplaceX = double.Parse(txtLoadplaceX.Text);
            loadplaceY = double.Parse(txtLoadplaceY.Text);
            // The custom-field positions go through GMod.ConvertToDouble instead of double.Parse,
            // unlike the fields above.
            userDefine1X = GMod.ConvertToDouble(txtUserDefine1X.Text);
            userDefine1Y = GMod.ConvertToDouble(txtUserDefine1Y.Text);
            userDefine2X = GMod.ConvertToDouble(txtUserDefine2X.Text);
            userDefine2Y = GMod.ConvertToDouble(txtUserDefine2Y.Text);
            // Unit position comes from saved config, not the text boxes.
            unitX = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단위X좌표", "1"));
            unitY = double.Parse(GVar.ConfigPC.GetValue("바코드인쇄_단위Y좌표", "10"));
            barcodeX = double.Parse(txtBarCodeX.Text);
            barcodeY = double.Parse(txtBarCodeY.Text);
            // The kind-1 barcode name is sent as listed, for example "128", with no mapping.
            barType = cmbBarType.Text;
            barCodeW = cmbBarCodeW.Text;
            // The bar width is sent for both narrow and wide element width.
            barCodeH = cmbBarCodeW.Text;
            // The height is in mm and is multiplied by 8 in the BARCODE line, so 6 becomes 48
            // dots.
            barH = double.Parse(txtBarCodeH.Text);

            if (chkHumanRead.IsChecked == false) { barHumanRead = "0"; } else { barHumanRead = "1"; }

            // Sample texts come from resources, so the test label shows fixed example values, not
            // real product data.
            string SampleManageCode = Properties.Resources.Str00085;
            // The sale code is the barcode content, passed through counter @1 below.
            string SampleSaleCode = "000001";
            string SamplePName = Properties.Resources.Str00086;
            string SampleNorm = Properties.Resources.Str00083;
            string SamplePrice = "1004";
            // Today's date in yyyy-MM-dd form after a Korean label, used only when the print-date
            // row is shown.
            string strPrintDateMsg = "포장일자:" + DateTime.Today.ToString("yyyy-MM-dd");
            string SampleMaker = Properties.Resources.Str00094;
            string SampleCode1 = Properties.Resources.Str00081;
            string SampleLoadplace = Properties.Resources.Str00551;
            //상품추가항목
            string userDefine1 = chkUserDefine1.Content.ToString();
            string userDefine2 = chkUserDefine2.Content.ToString();

            // The unit sample is the unit checkbox caption.
            string unit = chkUnit.Content.ToString();
            //단위 (개) 에 대한 값 설정.
            if (m_cfgForm.GetValue("단위", "False").ToString() == "True")
            {
                if (SamplePrice != string.Empty)
                {
                    // Format "#,###" groups thousands, e.g. 1004 gives "1,004", with "￦" added
                    // when the unit option is on.
                    SamplePrice = "￦" + string.Format("{0:#,###}", double.Parse(SamplePrice));
                }
            }
            else
            {
                if (SamplePrice != string.Empty)
                {
                    // Without the unit option, "1004" becomes "1,004" with no currency sign.
                    SamplePrice = string.Format("{0:#,###}", double.Parse(SamplePrice));
                }
            }

            buffer = string.Empty;
            // The label body starts with CLS, then the counter setup, then one block of field
            // lines per pass of the loop.
            buffer = buffer + "CLS \r\n";
            // The sample code is put in counter @1 and the BARCODE line prints "@1" instead of a
            // literal.
            buffer = buffer + "SET COUNTER @1 1\r\n";
            // The counter is assigned the quoted sample code, so @1 expands to "000001" when the
            // barcode is drawn.
            buffer = buffer + "@1=" + enc + SampleSaleCode + enc + "\r\n";

            // Runs once, or twice when the two-up option is on; the second copy moves down by half
            // the label length.
            for (int j = 0; j <= BarCodePrn2Pair; j++)
            {
                // Offset in mm, rounded; e.g. label 22 mm and j = 1 gives 11 mm, or 88 dots.
                double k = System.Math.Round(j * (fLabelH / 2));

                // Each TEXT line holds X and Y in dots, the quoted font, rotation 0, width and
                // height multipliers, and quoted text. With X 1 and Y 10, pass 0 gives 8,80, and
                // pass 1 with a 22 mm label gives 8,168.
                if (chkCode.IsChecked == true)
                {
                    buffer = buffer + "TEXT " + ((barX + j_margin) * p_sizex).ToString();
                    buffer = buffer + "," + ((barY + k + k_margin) * p_sizex).ToString();
                    buffer = buffer + "," + enc + preCodeFontName + enc;                 // 폰트명
                    buffer = buffer + " ," + "0,"                                       // 회전각도
                    + preCodeFontSize_w + "," + preCodeFontSize_h;                      // 가로,세로 배율
                    buffer = buffer + "," + enc + SampleManageCode + enc + "\r\n";
                }
                // The name line uses the same layout with its own resolved font and sizes.
                if (chkName.IsChecked == true)
                {
                    buffer = buffer + "TEXT " + ((nameX + j_margin) * p_sizex).ToString();
                    buffer = buffer + "," + ((nameY + k + k_margin) * p_sizex).ToString();
                    buffer = buffer + "," + enc + preNameFontName + enc;
                    buffer = buffer + " ,0,"
                    + preNameFontSize_w + "," + preNameFontSize_h;
                    buffer = buffer + "," + enc + SamplePName + enc + "\r\n";
                }
                if (chkNorm.IsChecked == true)
                {
                    buffer = buffer + "TEXT " + ((normX + j_margin) * p_sizex).ToString();
                    buffer = buffer + "," + ((normY + k + k_margin) * p_sizex).ToString();
                    buffer = buffer + "," + enc + preNormFontName + enc;
                    buffer = buffer + " ,0,"
                    + preNormFontSize_w + "," + preNormFontSize_h;
                    buffer = buffer + "," + enc + SampleNorm + enc + "\r\n";
                }
                // The price text is the formatted sample, for example "1,004" or "￦1,004",
                // depending on the unit option.
                if (chkPrice.IsChecked == true)
                {
                    buffer = buffer + "TEXT " + ((priceX + j_margin) * p_sizex).ToString();
                    buffer = buffer + "," + ((priceY + k + k_margin) * p_sizex).ToString();
                    buffer = buffer + "," + enc + prePriceFontName + enc;
                    buffer = buffer + " ,0,"
                    + prePriceFontSize_w + "," + prePriceFontSize_h;
                    buffer = buffer + "," + enc + SamplePrice + enc + "\r\n";
                }
                // The print date is drawn only when the row is shown and also checked.
                if (m_Zalletra563Yn)
                {
                    if (chkPrintDate.IsChecked == true)
                    {
                        buffer = buffer + "TEXT " + ((출력일자X + j_margin) * p_sizex).ToString();
                        buffer = buffer + "," + ((출력일자Y + k + k_margin) * p_sizex).ToString();
                        buffer = buffer + "," + enc + prePrintDateFontName + enc;
                        buffer = buffer + " ,0," + prePrintDateFontSize_w + "," + prePrintDateFontSize_h;
                        buffer = buffer + "," + enc + strPrintDateMsg + enc + "\r\n";
                    }
                }
                if (chkMaker.IsChecked == true)
                {
                    buffer = buffer + "TEXT " + ((makerX + j_margin) * p_sizex).ToString();
                    buffer = buffer + "," + ((makerY + k + k_margin) * p_sizex).ToString();
                    buffer = buffer + "," + enc + preMakerFontName + enc;
                    buffer = buffer + " ,0," + preMakerFontSize_w + "," + preMakerFontSize_h;
                    buffer = buffer + "," + enc + SampleMaker + enc + "\r\n";
                }
                //상품코드
                if (chkCode1.IsChecked == true)
                {
                    buffer = buffer + "TEXT " + ((code1X + j_margin) * p_sizex).ToString();
                    buffer = buffer + "," + ((code1Y + k + k_margin) * p_sizex).ToString();
                    buffer = buffer + "," + enc + preCode1FontName + enc;
                    buffer = buffer + " ,0," + preCode1FontSize_w + "," + preCode1FontSize_h;
                    buffer = buffer + "," + enc + SampleCode1 + enc + "\r\n";
                }
                //적재위치
                if (chkLoadplace.IsChecked == true)
                {
                    buffer = buffer + "TEXT " + ((loadplaceX + j_margin) * p_sizex).ToString();
                    buffer = buffer + "," + ((loadplaceY + k + k_margin) * p_sizex).ToString();
                    buffer = buffer + "," + enc + preLoadplaceFontName + enc;
                    buffer = buffer + " ,0," + preLoadplaceFontSize_w + "," + preLoadplaceFontSize_h;
                    buffer = buffer + "," + enc + SampleLoadplace + enc + "\r\n";
                }
                //상품추가항목 1
                if (chkUserDefine1.IsChecked == true)
                {
                    buffer = buffer + "TEXT " + ((userDefine1X + j_margin) * p_sizex).ToString();
                    buffer = buffer + "," + ((userDefine1Y + k + k_margin) * p_sizex).ToString();
                    buffer = buffer + "," + enc + preUserDefine1FontName + enc;
                    buffer = buffer + " ,0," + preUserDefine1FontSize_w + "," + preUserDefine1FontSize_h;
                    buffer = buffer + "," + enc + userDefine1 + enc + "\r\n";
                }

                //상품추가항목 2
                if (chkUserDefine2.IsChecked == true)
                {
                    buffer = buffer + "TEXT " + ((userDefine2X + j_margin) * p_sizex).ToString();
                    buffer = buffer + "," + ((userDefine2Y + k + k_margin) * p_sizex).ToString();
                    buffer = buffer + "," + enc + preUserDefine2FontName + enc;
                    buffer = buffer + " ,0," + preUserDefine2FontSize_w + "," + preUserDefine2FontSize_h;
                    buffer = buffer + "," + enc + userDefine2 + enc + "\r\n";
                }

                //단위 
                if (chkUnit.IsChecked == true)
                {
                    // The unit line uses the saved unit position and fonts, not the text boxes.
                    buffer = buffer + "TEXT " + ((unitX + j_margin) * p_sizex).ToString();
                    buffer = buffer + "," + ((unitY + k + k_margin) * p_sizex).ToString();
                    buffer = buffer + "," + enc + preUnitFontName + enc;
                    buffer = buffer + " ,0," + preUnitFontSize_w + "," + preUnitFontSize_h;
                    buffer = buffer + "," + enc + unit + enc + "\r\n";
                }

                //바코드
                buffer = buffer + "BARCODE " + ((barcodeX + j_margin) * p_sizex).ToString();
                buffer = buffer + "," + ((barcodeY + k + k_margin) * p_sizex).ToString();
                buffer = buffer + "," + enc + barType + enc;
                buffer = buffer + "," + (barH * p_sizex).ToString() + "," + barHumanRead + ",0";
                buffer = buffer + "," + barCodeW + "," + barCodeH + ",@1\r\n";

            }
            // p_sizey is always 1, so one copy is printed.
            buffer = buffer + "PRINT 1, " + p_sizey.ToString() + "\r\n";

            // The whole body, including both passes when two-up is on, goes out in one write.
            b = System.Text.Encoding.GetEncoding(51949).GetBytes(buffer);
            SP.Write(b, 0, b.Length);
            // On a write exception the port is not closed here.
            SP.Close();

            #endregion
        }

        /// <summary>
        /// The parallel choice reads the saved port key, not the port combo used by the kind-1
        /// path.
        /// </summary>
        private void Print_SLP()
        {
            // A missing key counts as "COM1", so the serial path runs unless "LPT1" was saved
            // under that key.
            if (GVar.ConfigPC.GetValue("바코드인쇄_통신포트", "COM1") == "LPT1")
            {
                Print_SLP_Parallel();
            }
            else
            {
                // The serial path itself opens the port named in the combo, not the saved key.
                Print_SLP_Serial();
            }
        }

        /// <summary>
        /// Builds a sample label in the kind-2 command set; the rate is fixed and the rate combo is
        /// ignored.
        /// </summary>
        private void Print_SLP_Serial()
        {
            // As in the kind-1 path, a new port is opened and closed for each test print.
            System.IO.Ports.SerialPort SP = new System.IO.Ports.SerialPort();

            SP.PortName = cmbPort.Text;
            SP.BaudRate = 115200;

            try
            {
                // On an open error, the message is shown and nothing is sent, including the blank
                // first label.
                SP.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "SerialPort Open Error!");
                return;
            }

            string buffer;
            byte[] b = null;
            string preFontNameTX400; string preFontSize_w; string preFontSize_h;
            string preCodeFontNameTX400; string preNameFontNameTX400; string preNormFontNameTX400; string prePriceFontNameTX400;
            string preCodeFontSize_w; string preNameFontSize_w; string preNormFontSize_w; string prePriceFontSize_w;
            string preCodeFontSize_h; string preNameFontSize_h; string preNormFontSize_h; string prePriceFontSize_h;
            string prePrintDateFontNameTX400; string prePrintDateFontSize_w; string prePrintDateFontSize_h;
            string preMakerFontNameTX400; string preMakerFontSize_w; string preMakerFontSize_h;
            int BarCodePrn;
            string 상품코드FontNameTX400, 상품코드FontSize_w, 상품코드FontSize_h;
            string 적재위치FontNameTX400, 적재위치FontSize_w, 적재위치FontSize_h;
            string 상품추가항목1FontNameTX400, 상품추가항목1FontSize_w, 상품추가항목1FontSize_h;
            string 상품추가항목2FontNameTX400, 상품추가항목2FontSize_w, 상품추가항목2FontSize_h;
            string 단위FontNameTX400, 단위FontSize_w, 단위FontSize_h;
            int p_size = 0;
            double p_sizex = 8;
            double fLabelW, fLabelH;
            double fBackH, fBackB;
            double fHt2;
            string sDensity;
            string sDirection;

            int nSingular;
            int nSingularWidth = 0;

            #region 라벨 값 읽기
            // 8 dots per mm, and one copy per P1 command.
            p_sizex = 8;
            p_size = 1;

            fLabelW = double.Parse(txtLabelW.Text);
            fLabelH = double.Parse(txtLabelH.Text);

            fBackH = double.Parse(txtBlackH.Text);
            fBackB = double.Parse(txtBlackB.Text);

            fHt2 = double.Parse(txtHt2.Text);

            sDensity = cmbDensity.Text;

            // T prints in normal direction, B in reverse.
            if (chkReversePrn.IsChecked == false)
                sDirection = "T"; //정상
            else
                sDirection = "B"; //역방향

            // Base font and sizes for kind 2 come from the TX400 font combo, with the same size
            // combos as kind 1.
            preFontNameTX400 = cmbFontNameTX400.Text;
            preFontSize_w = cmbFontSize_w.Text;
            preFontSize_h = cmbFontSize_h.Text;

            preCodeFontNameTX400 = cmbCodeFontNameTX400.Text.Equals(Properties.Resources.Str01596) ? preFontNameTX400 : cmbCodeFontNameTX400.Text;
            preNameFontNameTX400 = cmbNameFontNameTX400.Text.Equals(Properties.Resources.Str01596) ? preFontNameTX400 : cmbNameFontNameTX400.Text;
            preNormFontNameTX400 = cmbNormFontNameTX400.Text.Equals(Properties.Resources.Str01596) ? preFontNameTX400 : cmbNormFontNameTX400.Text;
            prePriceFontNameTX400 = cmbPriceFontNameTX400.Text.Equals(Properties.Resources.Str01596) ? preFontNameTX400 : cmbPriceFontNameTX400.Text;

            preCodeFontSize_w = cmbCodeFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbCodeFontSize_w.Text;
            preNameFontSize_w = cmbNameFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbNameFontSize_w.Text;
            preNormFontSize_w = cmbNormFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbNormFontSize_w.Text;
            prePriceFontSize_w = cmbPriceFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbPriceFontSize_w.Text;

            preCodeFontSize_h = cmbCodeFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbCodeFontSize_h.Text;
            preNameFontSize_h = cmbNameFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbNameFontSize_h.Text;
            preNormFontSize_h = cmbNormFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbNormFontSize_h.Text;
            prePriceFontSize_h = cmbPriceFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbPriceFontSize_h.Text;

            prePrintDateFontNameTX400 = cmbPrintDateFontNameTX400.Text.Equals(Properties.Resources.Str01596) ? preFontNameTX400 : cmbPrintDateFontNameTX400.Text;
            prePrintDateFontSize_w = cmbPrintDateFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbPrintDateFontSize_w.Text;
            prePrintDateFontSize_h = cmbPrintDateFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbPrintDateFontSize_h.Text;

            preMakerFontNameTX400 = cmbMakerFontNameTX400.Text.Equals(Properties.Resources.Str01596) ? preFontNameTX400 : cmbMakerFontNameTX400.Text;
            preMakerFontSize_w = cmbMakerFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbMakerFontSize_w.Text;
            preMakerFontSize_h = cmbMakerFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbMakerFontSize_h.Text;

            // Code1 resolves through its TX400 combo, which Window_Loaded shows for this kind.
            상품코드FontNameTX400 = cmbCode1FontNameTX400.Text.Equals(Properties.Resources.Str01596) ? preFontNameTX400 : cmbCode1FontNameTX400.Text;
            상품코드FontSize_w = cmbCode1FontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbCode1FontSize_w.Text;
            상품코드FontSize_h = cmbCode1FontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbCode1FontSize_h.Text;
            적재위치FontNameTX400 = cmbLoadplaceFontNameTX400.Text.Equals(Properties.Resources.Str01596) ? preFontNameTX400 : cmbLoadplaceFontNameTX400.Text;
            적재위치FontSize_w = cmbLoadplaceFontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbLoadplaceFontSize_w.Text;
            적재위치FontSize_h = cmbLoadplaceFontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbLoadplaceFontSize_h.Text;

            상품추가항목1FontNameTX400 = cmbUserDefine1FontNameTX400.Text.Equals(Properties.Resources.Str01596) ? preFontNameTX400 : cmbUserDefine1FontNameTX400.Text;
            상품추가항목1FontSize_w = cmbUserDefine1FontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbUserDefine1FontSize_w.Text;
            상품추가항목1FontSize_h = cmbUserDefine1FontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbUserDefine1FontSize_h.Text;
            상품추가항목2FontNameTX400 = cmbUserDefine2FontNameTX400.Text.Equals(Properties.Resources.Str01596) ? preFontNameTX400 : cmbUserDefine2FontNameTX400.Text;
            상품추가항목2FontSize_w = cmbUserDefine2FontSize_w.Text.Equals(Properties.Resources.Str01596) ? preFontSize_w : cmbUserDefine2FontSize_w.Text;
            상품추가항목2FontSize_h = cmbUserDefine2FontSize_h.Text.Equals(Properties.Resources.Str01596) ? preFontSize_h : cmbUserDefine2FontSize_h.Text;

            // As in the kind-1 path, unit font and size come from saved config; the font read is
            // the non-TX400 key.
            단위FontNameTX400 = J3Main.GVar.ConfigPC.GetValue("바코드인쇄_폰트설정_단위", Properties.Resources.Str01596);
            단위FontSize_w = J3Main.GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_w_단위", Properties.Resources.Str01596);
            단위FontSize_h = J3Main.GVar.ConfigPC.GetValue("바코드인쇄_폰트크기_h_단위", Properties.Resources.Str01596);
            단위FontNameTX400 = 단위FontNameTX400.Equals(Properties.Resources.Str01596) ? preFontNameTX400 : 단위FontNameTX400;
            단위FontSize_w = 단위FontSize_w.Equals(Properties.Resources.Str01596) ? preFontSize_w : 단위FontSize_w;
            단위FontSize_h = 단위FontSize_h.Equals(Properties.Resources.Str01596) ? preFontSize_h : 단위FontSize_h;

            // int.Parse throws on a decimal or empty column count or column width.
            nSingular = int.Parse(txtSingular.Text);

            // Column width only matters with more than one column; with one column it stays 0.
            if (nSingular > 1)
                nSingularWidth = int.Parse(txtSingularWidth.Text);

            // 0 or 1 again, the inclusive bound of the outer two-up loop.
            if (chk2Pair.IsChecked == false) { BarCodePrn = 0; } else { BarCodePrn = 1; }
            #endregion

            #region 맨처음 한칸 제외
            // Feeds one blank label before the sample when "첫장 공란" is checked.
            if (chkFirstPagePass.IsChecked == true)
            {
                buffer = string.Empty;
                buffer = "P1,1" + "\r\n";

                // This blank-label command is written before the label setup, so its feed happens
                // under the printer's previous settings.
                b = System.Text.Encoding.GetEncoding(51949).GetBytes(buffer);
                SP.Write(b, 0, b.Length);
            }
            #endregion

            #region 라벨 설정값 지정
            buffer = string.Empty;
            if (fBackH > 0)
            {
                // With a black line, label length, line height and offset are sent in dots; e.g.
                // 22 mm length gives 176.
                buffer = "SL" + (fLabelH * p_sizex).ToString() + "," + (fBackH * p_sizex).ToString() + ",B," + (fBackB * p_sizex).ToString() + "\r\n";
            }
            else
            {
                // Without a black line, length and gap go in dots. For example, 22 mm and 3 mm
                // give "SL176,24".
                buffer = "SL" + (fLabelH * p_sizex).ToString() + "," + (fHt2 * p_sizex).ToString() + "\r\n";
            }
            // The width is in dots, so 40 mm is sent as SW320.
            buffer = buffer + "SW" + (fLabelW * p_sizex).ToString() + "\r\n";
            buffer = buffer + "SD" + sDensity + "\r\n";
            // Direction is T or B from the reverse checkbox.
            buffer = buffer + "SO" + sDirection + "\r\n";

            b = System.Text.Encoding.GetEncoding(51949).GetBytes(buffer);
            SP.Write(b, 0, b.Length);
            #endregion
          
            // Both margins are 0 here too, and each column's X also adds i × column width.
            double k_margin = 0;
            double j_margin = 0;
            double k;
            double barX, barY, nameX, nameY, normX, normY, priceX, priceY;
            double 출력일자X, 출력일자Y, makerX, makerY, barcodeX, barcodeY, code1X, code1Y, loadplaceX, loadplaceY;
            double 상품추가항목1X, 상품추가항목1Y, 상품추가항목2X, 상품추가항목2Y;
            double 단위X, 단위Y;
            string barType, barCodeW, barCodeH, barHumanRead;            
            barX = double.Parse(txtCodeX.Text);
            barY = double.Parse(txtCodeY.Text);
            nameX = double.Parse(txtNameX.Text);
            nameY = double.Parse(txtNameY.Text);
            normX = double.Parse(txtNormX.Text);
            normY = double.Parse(txtNormY.Text);
            priceX = double.Parse(txtPriceX.Text);
            priceY = double.Parse(txtPriceY.Text);
            출력일자X = double.Parse(txtPrintDateX.Text);
            출력일자Y = double.Parse(txtPrintDateY.Text);
            makerX = double.Parse(txtMakerX.Text);
            makerY = double.Parse(txtMakerY.Text);
            barcodeX = double.Parse(txtBarCodeX.Text);
            barcodeY = double.Parse(txtBarCodeY.Text);
            code1X = double.Parse(txtCode1X.Text);
            code1Y = double.Parse(txtCode1Y.Text);
            loadplaceX = double.Parse(txtLoadplaceX.Text);
            loadplaceY = double.Parse(txtLoadplaceY.Text);
            상품추가항목1X = GMod.ConvertToDouble(txtUserDefine1X.Text);
            상품추가항목1Y = GMod.ConvertToDouble(txtUserDefine1Y.Text);
            상품추가항목2X = GMod.ConvertToDouble(txtUserDefine2X.Text);
            상품추가항목2Y = GMod.ConvertToDouble(txtUserDefine2Y.Text);
            // Unlike the kind-1 path, the unit position here comes from the text boxes, while its
            // font still comes from saved config.
            단위X = GMod.ConvertToDouble(txtUnitX.Text);
            단위Y = GMod.ConvertToDouble(txtUnitY.Text);
            barType = cmbBarType.Text;

            // Maps the list name to the numeric type code; EAN128 and UCC share code 9. A name not
            // in the list is sent as typed.
            switch (barType)
            {
                case "Code39":
                    barType = "0";
                    break;
                case "Code128":
                    barType = "1";
                    break;
                case "l2of5":
                    barType = "2";
                    break;
                case "Codabar":
                    barType = "3";
                    break;
                case "Code93":
                    barType = "4";
                    break;
                case "UPC-A":
                    barType = "5";
                    break;
                case "UPC-E":
                    barType = "6";
                    break;
                case "EAN13":
                    barType = "7";
                    break;
                case "EAN8":
                    barType = "8";
                    break;
                case "EAN128":
                    barType = "9";
                    break;
                case "UCC":
                    barType = "9";
                    break;
            }

            // As in kind 1, the one width value is sent twice in the B1 line.
            barCodeW = cmbBarCodeW.Text;
            barCodeH = cmbBarCodeW.Text;
            double barH = double.Parse(txtBarCodeH.Text);

            if (chkHumanRead.IsChecked == false) { barHumanRead = "0"; } else { barHumanRead = "1"; }

            // The sample strings start empty and are then set to the same samples the kind-1 path
            // uses.
            string SampleManageCode = string.Empty;
            string SampleSaleCode = string.Empty;
            string SamplePName = string.Empty;
            string SampleNorm = string.Empty;
            string SamplePrice = string.Empty;
            //출력일자
            string strPrintDateMsg2 = string.Empty;
            string SampleMaker = string.Empty;
            string SampleCode1 = string.Empty;
            string SampleLoadPlace = string.Empty;
            string 상품추가항목1 = string.Empty;
            string 상품추가항목2 = string.Empty;
            string 단위 = string.Empty;
            SampleManageCode = Properties.Resources.Str00085;
            SampleSaleCode = "000001";
            SamplePName = Properties.Resources.Str00086;
            SampleNorm = Properties.Resources.Str00083;
            SamplePrice = "1004";
            //출력일자
            strPrintDateMsg2 = "포장일자:" + DateTime.Today.ToString("yyyy-MM-dd");
            SampleMaker = Properties.Resources.Str00094;
            SampleCode1 = Properties.Resources.Str00081;
            SampleCode1 = Properties.Resources.Str00081;
            SampleLoadPlace = Properties.Resources.Str00551;
            //상품추가항목
            상품추가항목1 = chkUserDefine1.Content.ToString();
            상품추가항목2 = chkUserDefine2.Content.ToString();

            //단위
            단위 = chkUnit.Content.ToString();

            //단위 (개) 에 대한 값 설정.
            if (m_cfgForm.GetValue("단위", "False").ToString() == true.ToString())
            {
                if (SamplePrice != string.Empty)
                {
                    // With the unit option on, the price reads "￦1,004"; without it, "1,004".
                    SamplePrice = "￦" + string.Format("{0:#,###}", double.Parse(SamplePrice));
                }
            }
            else
            {
                if (SamplePrice != string.Empty)
                {
                    SamplePrice = string.Format("{0:#,###}", double.Parse(SamplePrice));
                }
            }            
            buffer = string.Empty;
            // The body buffer is restarted with its opening command, and field lines are appended
            // in the loops below.
            buffer = "CB\r\n";

            // Outer loop is the two-up copy, inner loop the columns; each column shifts right by
            // column index times column width in mm.
            for (int j = 0; j <= BarCodePrn; j++)
            {
                k = System.Math.Round(j * (fLabelH / 2));                
                // Columns run from 0 to nSingular-1. For example, width 30 with X 1 puts column 1
                // at (1 + 30) × 8 = 248 dots.
                for (int i = 0; i < nSingular; i++)
                {
                    if (chkCode.IsChecked == true)
                    {
                        // Each T line holds X and Y in dots, then font, width and height, then the
                        // fixed ",0,0,N,N" fields, and the text in single quotes.
                        buffer = buffer + "T" + ((barX + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                        buffer = buffer + "," + ((barY + k + k_margin) * p_sizex).ToString();
                        buffer = buffer + "," + preCodeFontNameTX400 + "," + preCodeFontSize_w + "," + preCodeFontSize_h;
                        buffer = buffer + ",0,0,N,N";
                        buffer = buffer + ",'" + SampleManageCode + "'\r\n";                        
                    }
                    if (chkName.IsChecked == true)
                    {
                        buffer = buffer + "T" + ((nameX + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                        buffer = buffer + "," + ((nameY + k + k_margin) * p_sizex).ToString();
                        buffer = buffer + "," + preNameFontNameTX400 + "," + preNameFontSize_w + "," + preNameFontSize_h;
                        buffer = buffer + ",0,0,N,N";
                        buffer = buffer + ",'" + SamplePName + "'\r\n";
                    }
                    if (chkNorm.IsChecked == true)
                    {
                        buffer = buffer + "T" + ((normX + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                        buffer = buffer + "," + ((normY + k + k_margin) * p_sizex).ToString();
                        buffer = buffer + "," + preNormFontNameTX400 + "," + preNormFontSize_w + "," + preNormFontSize_h;
                        buffer = buffer + ",0,0,N,N";
                        buffer = buffer + ",'" + SampleNorm + "'\r\n";
                    }
                    if (chkPrice.IsChecked == true)
                    {
                        buffer = buffer + "T" + ((priceX + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                        buffer = buffer + "," + ((priceY + k + k_margin) * p_sizex).ToString();
                        buffer = buffer + "," + prePriceFontNameTX400 + "," + prePriceFontSize_w + "," + prePriceFontSize_h;
                        buffer = buffer + ",0,0,N,N";
                        buffer = buffer + ",'" + SamplePrice + "'\r\n";
                    }
                    // The print-date line is added only when the row is shown and checked, as in
                    // the kind-1 path.
                    if (m_Zalletra563Yn)
                    {
                        if (chkPrintDate.IsChecked == true)
                        {
                            buffer = buffer + "T" + ((출력일자X + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                            buffer = buffer + "," + ((출력일자Y + k + k_margin) * p_sizex).ToString();
                            buffer = buffer + "," + prePrintDateFontNameTX400 + "," + prePrintDateFontSize_w + "," + prePrintDateFontSize_h;
                            buffer = buffer + ",0,0,N,N";
                            buffer = buffer + ",'" + strPrintDateMsg2 + "'\r\n";
                        }
                    }
                    if (chkMaker.IsChecked == true)
                    {
                        buffer = buffer + "T" + ((makerX + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                        buffer = buffer + "," + ((makerY + k + k_margin) * p_sizex).ToString();
                        buffer = buffer + "," + preMakerFontNameTX400 + "," + preMakerFontSize_w + "," + preMakerFontSize_h;
                        buffer = buffer + ",0,0,N,N";
                        buffer = buffer + ",'" + SampleMaker + "'\r\n";
                    }
                    // The barcode is always printed, with no checkbox, using the sale code sample.
                    buffer = buffer + "B1" + ((barcodeX + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                    buffer = buffer + "," + ((barcodeY + k + k_margin) * p_sizex).ToString();
                    buffer = buffer + "," + barType;
                    buffer = buffer + "," + barCodeW + "," + barCodeH;
                    buffer = buffer + "," + (barH * p_sizex).ToString() + ",0";
                    buffer = buffer + "," + barHumanRead + ",0";
                    buffer = buffer + ",'" + SampleSaleCode + "'\r\n";
                                
                    // The Code1 line is drawn after the barcode, so field order in the command
                    // differs from the kind-1 path.
                    if (chkCode1.IsChecked == true)
                    {
                        buffer = buffer + "T" + ((code1X + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                        buffer = buffer + "," + ((code1Y + k + k_margin) * p_sizex).ToString();
                        buffer = buffer + "," + 상품코드FontNameTX400 + "," + 상품코드FontSize_w + "," + 상품코드FontSize_h;
                        buffer = buffer + ",0,0,N,N";
                        buffer = buffer + ",'" + SampleCode1 + "'\r\n";
                    }
                    if (chkLoadplace.IsChecked == true)
                    {
                        buffer = buffer + "T" + ((loadplaceX + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                        buffer = buffer + "," + ((loadplaceY + k + k_margin) * p_sizex).ToString();
                        buffer = buffer + "," + 적재위치FontNameTX400 + "," + 적재위치FontSize_w + "," + 적재위치FontSize_h;
                        buffer = buffer + ",0,0,N,N";
                        buffer = buffer + ",'" + SampleLoadPlace + "'\r\n";
                    }
                    //상품추가항목 1
                    if (chkUserDefine1.IsChecked == true)
                    {
                        buffer = buffer + "T" + ((상품추가항목1X + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                        buffer = buffer + "," + ((상품추가항목1Y + k + k_margin) * p_sizex).ToString();
                        buffer = buffer + "," + 상품추가항목1FontNameTX400 + "," + 상품추가항목1FontSize_w + "," + 상품추가항목1FontSize_h;
                        buffer = buffer + ",0,0,N,N";
                        buffer = buffer + ",'" + 상품추가항목1 + "'\r\n";
                    }
                    //상품추가항목 2
                    if (chkUserDefine2.IsChecked == true)
                    {
                        buffer = buffer + "T" + ((상품추가항목2X + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                        buffer = buffer + "," + ((상품추가항목2Y + k + k_margin) * p_sizex).ToString();
                        buffer = buffer + "," + 상품추가항목2FontNameTX400 + "," + 상품추가항목2FontSize_w + "," + 상품추가항목2FontSize_h;
                        buffer = buffer + ",0,0,N,N";
                        buffer = buffer + ",'" + 상품추가항목2 + "'\r\n";
                    }
                    //단위 
                    if (chkUnit.IsChecked == true)
                    {
                        buffer = buffer + "T" + ((단위X + j_margin + (i * nSingularWidth)) * p_sizex).ToString();
                        buffer = buffer + "," + ((단위Y + k + k_margin) * p_sizex).ToString();
                        buffer = buffer + "," + 단위FontNameTX400  + "," + 단위FontSize_w + "," + 단위FontSize_h;
                        buffer = buffer + ",0,0,N,N";
                        buffer = buffer + ",'" + 단위 + "'\r\n";
                    }

                    // 한장만 출력
                    if (nSingular <= 1 || i == nSingular - 1)
                    {
                        // The buffer is sent only after the last column, for example at i = 2 with
                        // three columns, so one P1 command covers all columns of that pass.
                        buffer = buffer + "'\r\n" + "P1," + p_size.ToString() + "\r\n";
                        b = System.Text.Encoding.GetEncoding(51949).GetBytes(buffer);
                        SP.Write(b, 0, b.Length);
                    }                                     
                }
            }
            // The port is closed after both passes are written.
            SP.Close();
        }

        private void Print_TTP_Parallel()
        {
            // The kind-1 parallel path has no sample output; it shows the Str05064 message.
            MessageBox.Show(Properties.Resources.Str05064);
        }

        private void Print_SLP_Parallel()
        {
            // The kind-2 parallel path shows the same message as the kind-1 one.
            MessageBox.Show(Properties.Resources.Str05064);
        }
        #endregion

        private void btnFontInfo_Click(object sender, RoutedEventArgs e)
        {
            // The font info window is opened only from this button, which is visible only for kind
            // 2.
            TX400FontInfoWindow w = new TX400FontInfoWindow();
            // Owned by this window's owner, not by this window.
            w.Owner = this.Owner;
            // ShowDialog blocks until the info window closes.
            w.ShowDialog();
        }
        #endregion

        private void btnLoadplace_Click(object sender, RoutedEventArgs e)
        {
            // The Str10207 message is shown with the product name as the caption.
            MsgBox.ShowInformation(Properties.Resources.Str10207, GMod.GetApplicationProductName());
        }
    }
}
