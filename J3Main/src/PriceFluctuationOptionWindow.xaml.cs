/*
 * Settings dialog for the price-fluctuation panel, storing which history grids and display options
 * it shows. The constructor picks a title from the caller's config ID and the buy/sale mode. On
 * load it adjusts controls for add-ons and user rights, then copies stored values into them
 * through the helper or the form config. IsChanged compares each control with the value it was
 * loaded with, and that comparison drives both the save guard and the unsaved-changes prompt on
 * close. Saving writes the values back under the same keys, including the buy-mode suffix.
 */
#region using

using System;
using System.Windows;
using System.Windows.Controls;

using MjLib;
using MjWpfControls;
using J3Main.Properties;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjWpfForms;

#endregion

namespace J3Main {
    /// <summary>
    /// 단가변동표설정창 OptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PriceFluctuationOptionWindow : Window
    {
        #region Fields

        /// <summary>
        /// Wraps the same config manager as m_cfgForm and does most checkbox and combo-box loading
        /// and saving, so both must point to the one store.
        /// </summary>
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;
        /// <summary>
        /// The BUY default is always replaced in the constructor; the mode chooses key suffixes,
        /// labels and whether the web-link grid exists.
        /// </summary>
        private BizMode m_bizMode = BizMode.BUY;

        string m_helpAddr = "http://guide.example/manage/guide_view.php?code=66";
        #endregion

        #region Constructors

        /// <summary>
        /// The title depends on which screen opened the window, found by substring match on the
        /// config ID, with "SaleSaveUC" tested first. An unknown BizMode for the sale or order
        /// screens shows a message and returns early, leaving the default title, but the window is
        /// still built. IDs matching none of the four patterns also keep the default title.
        /// </summary>
        public PriceFluctuationOptionWindow(IConfigManager _cfgForm, BizMode _bizMode) {
            this.InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            m_bizMode = _bizMode;

            string strCfgID = m_cfgForm.GetID();

            if (strCfgID.Contains("SaleSaveUC")) {
                switch (m_bizMode)
                {
                    case BizMode.BUY:
                        this.Title = Properties.Resources.Str00930 + Properties.Resources.Str05732; //매입 
                        break;
                    case BizMode.SALE:
                        this.Title = Properties.Resources.Str00930 + Properties.Resources.Str05739; //판매 
                        break;
                    default:
                        MessageBox.Show(Properties.Resources.Str04250);//수불타입이 매입이 아니고 판매가 아닙니다(OptionWindow 창에서...) 
                        return;
                }
            } else if (strCfgID.Contains("EstimateSaveUC")) {
                this.Title = Properties.Resources.Str00930 + "(견적서)"; 
            } else if (strCfgID.Contains("SaleOrderSaveUC")) {
                switch (m_bizMode)
                {
                    case BizMode.BUY:
                        this.Title = Properties.Resources.Str00930 + "(발주)";//구매 
                        break;
                    case BizMode.SALE:
                        this.Title = Properties.Resources.Str00930 + "(수주)"; //판매 
                        break;
                    default:
                        MessageBox.Show(Properties.Resources.Str04250); //수불타입이 매입이 아니고 판매가 아닙니다(OptionWindow 창에서...) 
                        return;
                }
            } else if (strCfgID.Contains("ProductManageUC")) {
                this.Title = Properties.Resources.Str00930 + "(상품관리)";
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// If the shared load routine fails, the window closes before InitControls runs, so
        /// controls are never filled from the settings.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            
            this.InitControls();
        }

        /// <summary>
        /// The prompt is skipped when DialogResult is true, which btnSave_Click sets just before
        /// closing after a successful save. Answering No cancels the close and also skips the
        /// shared closing routine.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (this.DialogResult != true
                && IsChanged()
                && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No) {
                e.Cancel = true;
                return;
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// Using the preview event catches F2 before the focused child control sees it. Marking it
        /// handled keeps the key from going on to other handlers, and modified F2 combinations are
        /// ignored.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) { //F2Key                
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Grids 1 and 4 count only while visible, since InitControls hides them for price-limited
        /// users. Grids 6 to 9 count only under the same add-on and mode conditions that make them
        /// visible in LoadSettings. For example, with grids 1, 2, 3 and 5 checked the count is 4
        /// and the save is refused, while three grids pass this check. The count check runs before
        /// the change check, so an unchanged state with too many grids still shows the limit
        /// message.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e) {
            int activatedGridCnt = 0;
            if (chkGrid1.IsChecked == true && chkGrid1.Visibility == Visibility.Visible)
                activatedGridCnt++;
            if (chkGrid2.IsChecked == true)
                activatedGridCnt++;
            if (chkGrid3.IsChecked == true)
                activatedGridCnt++;
            if (chkGrid4.IsChecked == true && chkGrid4.Visibility == Visibility.Visible)
                activatedGridCnt++;
            if (chkGrid5.IsChecked == true)
                activatedGridCnt++;

            if (GVar.ConfigDB.AddonMarsaYn) {
                if (chkGrid6.IsChecked == true)
                    activatedGridCnt++;
            }

            if (GVar.ConfigDB.AddonJejoPro) {
                if (chkGrid7.IsChecked == true)
                    activatedGridCnt++;
            }

            if (GVar.ConfigDB.AddonChltmdans) {
                if (chkGrid8.IsChecked == true)
                    activatedGridCnt++;
            }

            if (GVar.ConfigDB.AddonWeblink && m_bizMode == BizMode.SALE) {
                if (chkGrid9.IsChecked == true)
                {
                    activatedGridCnt++;
                }
            }

            if (activatedGridCnt >= 4) {
                MsgBox.ShowInformation(this, Properties.Resources.Str06643, GMod.GetApplicationProductName());//이력상세정보조회가 너무 많으면 프로그램 로딩시간이 지연됩니다.\n\n2개 이내의 이력만 선택하여 보길 권장합니다.\n 환경설정 - 단가변동창설정 메뉴에서 2개 이내의 상세이력만 선택해 주십시오.
                return;
            } else if (IsChanged() == false) {
                MsgBox.ShowInformation(this, Properties.Resources.Str00813, GMod.GetApplicationProductName());//변경사항이 없습니다                
                return;
            }

            /** 저장 */
            if (SaveSettings() == false)
                return;
            // DialogResult is set before Close so the Closing handler does not prompt about
            // unsaved changes.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false);
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// control 초기 설정
        /// </summary>
        /// <returns></returns>
        private bool InitControls() {
            //옵션 세트상품 판매이력 포함 
            if (GVar.ConfigDB.AddonProductSet) {
                this.dpIncludeSetProdSaleHistory.Visibility = Visibility.Visible;
            }
            // The same controls serve both modes, and only their captions switch between the buy
            // and sale resource strings.
            chkGrid2.Content = (m_bizMode == BizMode.BUY) ? Properties.Resources.Str13034 /*최근구매이력*/ : Properties.Resources.Str00940;/*최근판매이력*/
            chkPnameRef.Content = (m_bizMode == BizMode.BUY) ? Properties.Resources.Str14187 /*구매이력 상품명 조회*/ : Properties.Resources.Str00945;/*판매이력 상품명 조회*/
            col_sname2.Header = (m_bizMode == BizMode.BUY) ? Properties.Resources.Str00939 /*최근구매이력*/ : Properties.Resources.Str00942;/*최근판매이력*/

            // Hides grids 1 and 4 and shrinks their columns and margins to zero width, so the
            // remaining grids take the space.
            if (GVar.ConfigDB.AddonSionsa8904 && GVar.LoginUser.IsPriceInfoLimit) {
                chkGrid1.Visibility = Visibility.Collapsed;
                dataGrid1.Visibility = Visibility.Collapsed;
                grid_col_1.Width = new GridLength(0);
                grid_col_1_margin.Width = new GridLength(0);

                chkGrid4.Visibility = Visibility.Collapsed;
                dataGrid4.Visibility = Visibility.Collapsed;
                grid_col_4.Width = new GridLength(0);
                grid_col_4_margin.Width = new GridLength(0);
            }

            LoadSettings();

            return true;
        }

        /// <summary>
        /// In BUY mode every per-mode key gets a suffix. SALE and any other mode share the
        /// unsuffixed keys, so buy and sale settings are kept apart.
        /// </summary>
        private void LoadSettings() {
            string postfix = string.Empty;
            if (m_bizMode == BizMode.BUY) postfix = "_매입";

            //최근판매이력, 최근판매이력
            m_helper.LoadSettingCheckBox(chkGrid1, "그리드_최근매입이력" + postfix, true);
            m_helper.LoadSettingCheckBox(chkGrid2, "그리드_최근판매이력" + postfix, true);
            m_helper.LoadSettingCheckBox(chkGrid3, "그리드_거래처판매이력" + postfix, true);

            //거래처 판매이력, 판매이력표시 방법
            if (GVar.LoginUser.IsOfficeAdmin || GVar.LoginUser.IsAdmin) {
                // Only office admins and admins can read this setting; bool.Parse throws unless
                // the stored text is "True" or "False", ignoring case.
                chkAllOffice.IsChecked = bool.Parse(m_cfgForm.GetValue("단가변동표_전체거래처보기" + postfix, false.ToString()));
            } else {
                // Non-admins get a disabled, unchecked box, so the Tag is false and IsChanged sees
                // no change. SaveSettings still writes False for them.
                chkAllOffice.IsEnabled = false;
                chkAllOffice.IsChecked = false;
            }
            // IsChanged casts this Tag to bool, so it must hold the loaded value before any change
            // check or close.
            chkAllOffice.Tag = chkAllOffice.IsChecked;

            chkPnameRef.IsChecked = bool.Parse(m_cfgForm.GetValue("단가변동표_판매이력상품명조회" + postfix, false.ToString()));
            chkPnameRef.Tag = chkPnameRef.IsChecked;

            //[옵션]입력창 상품 더블클릭시 화면이동
            m_helper.LoadSettingCheckBox(chkGrid4, "그리드_다중단가" + postfix, false);
            m_helper.LoadSettingCheckBox(chkDoubleClick, "더블클릭_화면이동" + postfix, false);

            //창고별 재고
            m_helper.LoadSettingCheckBox(chkGrid5, "그리드_창고별재고" + postfix, false);

            //동일내거래 정렬순서
            m_helper.LoadSettingComboBoxIndex(cmbinnertradesort, "동일내거래정렬순서" + postfix, "0", null);

            //최대최소단가
            if (GVar.ConfigDB.AddonMarsaYn) {
                // When the add-on is enabled, the column gets a star width and a 10-unit margin so
                // grid 6 has room. The same pattern repeats for grids 7 and 8, while grid 9 uses
                // 0.6* and no margin.
                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                this.cdf_M1.Width = (GridLength)gridLengthConverter.ConvertFromString("0.4*");
                this.cdf_M2.Width = (GridLength)gridLengthConverter.ConvertFromString("10");
                this.chkGrid6.Visibility = Visibility.Visible;
                this.dataGrid6.Visibility = Visibility.Visible;
                m_helper.LoadSettingCheckBox(chkGrid6, "그리드_단가[최대/최소]" + postfix, false);
            }

            //단가변동표_변동시점만보기
            m_helper.LoadSettingCheckBox(chkOnlyCngView, "단가변동표_변동시점만보기" + postfix, false);

            //단가정보하단탭감추기
            m_helper.LoadSettingCheckBox(chkSetHiddenUnderInfo, "단가정보하단탭감추기" + postfix, false);

            if (GVar.ConfigDB.AddonJejoPro) {
                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                this.cdf_make1.Width = (GridLength)gridLengthConverter.ConvertFromString("0.4*");
                this.cdf_make2.Width = (GridLength)gridLengthConverter.ConvertFromString("10");
                this.chkGrid7.Visibility = Visibility.Visible;
                this.dataGrid7.Visibility = Visibility.Visible;
                m_helper.LoadSettingCheckBox(chkGrid7, "그리드_최근생산이력" + postfix, false);
            }

            if (GVar.ConfigDB.AddonChltmdans) {
                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                this.cdf_req1.Width = (GridLength)gridLengthConverter.ConvertFromString("0.4*");
                this.cdf_req2.Width = (GridLength)gridLengthConverter.ConvertFromString("10");
                this.chkGrid8.Visibility = Visibility.Visible;
                this.dataGrid8.Visibility = Visibility.Visible;
                m_helper.LoadSettingCheckBox(chkGrid8, "그리드_출고요청이력" + postfix, false);
            }

            // The web-link grid exists only in SALE mode, so in BUY mode it is never shown,
            // counted, compared or saved.
            if (GVar.ConfigDB.AddonWeblink && m_bizMode == BizMode.SALE) {
                GridLengthConverter gridLengthConverter = new GridLengthConverter();
                this.cdf_weblink1.Width = (GridLength)gridLengthConverter.ConvertFromString("0.6*");
                this.cdf_weblink2.Width = (GridLength)gridLengthConverter.ConvertFromString("0");
                this.chkGrid9.Visibility = Visibility.Visible;
                this.dataGrid9.Visibility = Visibility.Visible;
                m_helper.LoadSettingCheckBox(chkGrid9, "그리드_소분류판매이력" + postfix, false);
            }

            // 단가변동창_각화면별로설정 2018.02.08
            if (bool.Parse(GVar.ConfigDB.GetValue("단가변동창_설정각화면별저장", "False"))) {
                this.chkSaveByForm.IsChecked = true;
            } else {
                this.chkSaveByForm.IsChecked = false;
            }
            this.chkSaveByForm.Tag = chkSaveByForm.IsChecked;

            //세트상품 판매이력 포함 2018.08.01 
            if (GVar.ConfigDB.AddonProductSet) {
                // This key has no mode suffix, so both modes share one value for the set-product
                // option.
                this.m_helper.LoadSettingCheckBox(chkIncludeSetProdSaleHistory, "단가변동_세트상품_판매이력_포함", false);
            }
        }

        /// <summary>
        /// Returns true at the first control whose current value differs from the value in its Tag.
        /// The add-on and mode conditions match those in LoadSettings and SaveSettings, so hidden
        /// grids are never compared. Every Tag read here must already be set: checkboxes are cast
        /// to bool and the combo box to int.
        /// </summary>
        private bool IsChanged() {
            if ((bool)chkGrid1.Tag != chkGrid1.IsChecked)
                return true;
            if ((bool)chkGrid2.Tag != chkGrid2.IsChecked)
                return true;
            if ((bool)chkGrid3.Tag != chkGrid3.IsChecked)
                return true;
            if ((bool)chkAllOffice.Tag != chkAllOffice.IsChecked)
                return true;
            if ((bool)chkPnameRef.Tag != chkPnameRef.IsChecked)
                return true;
            if ((bool)chkGrid4.Tag != chkGrid4.IsChecked)
                return true;
            if ((bool)chkDoubleClick.Tag != chkDoubleClick.IsChecked)
                return true;
            if ((bool)chkGrid5.Tag != chkGrid5.IsChecked)
                return true;

            // The combo box is compared by selected index, not by text.
            if ((int)cmbinnertradesort.Tag != cmbinnertradesort.SelectedIndex)
                return true;

            if (GVar.ConfigDB.AddonMarsaYn) {
                if ((bool)chkGrid6.Tag != chkGrid6.IsChecked)
                    return true;
            }

            if ((bool)chkOnlyCngView.Tag != chkOnlyCngView.IsChecked)
                return true;
            if ((bool)chkSetHiddenUnderInfo.Tag != chkSetHiddenUnderInfo.IsChecked)
                return true;

            if (GVar.ConfigDB.AddonJejoPro) {
                if ((bool)chkGrid7.Tag != chkGrid7.IsChecked)
                    return true;
            }

            if (GVar.ConfigDB.AddonChltmdans) {
                if ((bool)chkGrid8.Tag != chkGrid8.IsChecked)
                    return true;
            }

            if (GVar.ConfigDB.AddonWeblink && m_bizMode == BizMode.SALE) {
                if ((bool)chkGrid9.Tag != chkGrid9.IsChecked)
                {
                    return true;
                }
            }

            if ((bool)chkSaveByForm.Tag != chkSaveByForm.IsChecked)
                return true;

            //세트상품 판매이력 포함 2018.08.01 
            if (GVar.ConfigDB.AddonProductSet) {
                if ((bool)this.chkIncludeSetProdSaleHistory.Tag != chkIncludeSetProdSaleHistory.IsChecked)
                    return true;
            }
            
            return false;
        }

        private bool IsValid() {
            return true;
        }

        /// <summary>
        /// Keys must match LoadSettings exactly, including the suffix, or a saved value will not be
        /// found on the next load. Each save runs only under the same add-on and mode conditions as
        /// the matching load.
        /// </summary>
        private bool SaveSettings() {
            if (IsValid() == false)
                return false;

            string postfix = string.Empty;
            if (m_bizMode == BizMode.BUY) postfix = "_매입";

            //최근판매이력, 최근판매이력
            m_helper.SaveSettingCheckBox(chkGrid1, "그리드_최근매입이력" + postfix);
            m_helper.SaveSettingCheckBox(chkGrid2, "그리드_최근판매이력" + postfix);
            m_helper.SaveSettingCheckBox(chkGrid3, "그리드_거래처판매이력" + postfix);

            //거래처 판매이력, 판매이력표시 방법
            m_cfgForm.SetValue("단가변동표_전체거래처보기" + postfix, chkAllOffice.IsChecked.ToString());
            m_cfgForm.SetValue("단가변동표_판매이력상품명조회" + postfix, chkPnameRef.IsChecked.ToString());

            //[옵션]입력창 상품 더블클릭시 화면이동
            m_helper.SaveSettingCheckBox(chkGrid4, "그리드_다중단가" + postfix);
            m_helper.SaveSettingCheckBox(chkDoubleClick, "더블클릭_화면이동" + postfix);

            //창고별 재고
            m_helper.SaveSettingCheckBox(chkGrid5, "그리드_창고별재고" + postfix);

            //동일내거래 정렬순서
            m_helper.SaveSettingComboBoxIndex(cmbinnertradesort, "동일내거래정렬순서" + postfix);

            //최대최소단가
            if (GVar.ConfigDB.AddonMarsaYn) {
                m_helper.SaveSettingCheckBox(chkGrid6, "그리드_단가[최대/최소]" + postfix);
            }

            //단가변동표_변동시점만보기
            m_helper.SaveSettingCheckBox(chkOnlyCngView, "단가변동표_변동시점만보기" + postfix);

            //단가정보하단탭감추기
            m_helper.SaveSettingCheckBox(chkSetHiddenUnderInfo, "단가정보하단탭감추기" + postfix);

            if (GVar.ConfigDB.AddonJejoPro) {
                m_helper.SaveSettingCheckBox(chkGrid7, "그리드_최근생산이력" + postfix);
            }

            if (GVar.ConfigDB.AddonChltmdans) {
                m_helper.SaveSettingCheckBox(chkGrid8, "그리드_출고요청이력" + postfix);
            }

            if (GVar.ConfigDB.AddonWeblink && m_bizMode == BizMode.SALE) {
                m_helper.SaveSettingCheckBox(chkGrid9, "그리드_소분류판매이력" + postfix);
            }

            // Written to the global ConfigDB, not the form config, matching where LoadSettings
            // reads it.
            GVar.ConfigDB.SetValue("단가변동창_설정각화면별저장", chkSaveByForm.IsChecked.ToString());


            if (GVar.ConfigDB.AddonProductSet) {
                // 세트상품 판매히스토리 포함 2018.08.01
                m_helper.SaveSettingCheckBox(chkIncludeSetProdSaleHistory, "단가변동_세트상품_판매이력_포함");
            }


            // Tags are not updated after saving. That is harmless here because the window closes
            // right after a successful save.
            return true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
        }


        #endregion

        private void btnPnameRef_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help page stored in m_helpAddr by starting IEXPLORE.EXE with that address
            // as the argument.
            System.Diagnostics.Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        private void chkSaveByForm_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
            // Passes the control and a fixed identifier string to GMod.MsgDevelopmentNumber
            // whenever the mouse moves over the checkbox.
            GMod.MsgDevelopmentNumber(sender, "#18543");
        }

        private void chkIncludeSetProdSaleHistory_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {
            GMod.MsgDevelopmentNumber(sender, "#20524");
        }

        private void btnIncludeSetprodSaleHistoryHelp_Click(object sender, RoutedEventArgs e) {
            // Shows a fixed resource message explaining the set-product history option.
            MsgBox.ShowInformation(Properties.Resources.Str14141);
        }
    }
}
