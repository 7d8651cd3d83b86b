/*
 * Shows a print options dialog that loads three stored settings into controls through
 * OptionWindowHelper, tracks whether they were edited, and saves them back on the save button or
 * F2. For one database user the per-customer choice is a three-item combo instead of a checkbox,
 * stored under the same key, so loading, change detection and saving each branch on
 * GVar.Db.DbUser. Enabling is chained: the per-customer choice enables the print-all combo, and
 * its second item enables the orientation combo. Closing without a true DialogResult asks before
 * discarding edits.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

using MjWpfForms;
using MjLib;

using J3Main.Modules;

namespace J3Main {
	public partial class ProductReleasePrintOptionWindow : System.Windows.Window {
		private OptionWindowHelper m_helper = null;
		private IConfigManager m_cfgForm = null;


		/// <summary>
		/// The title gets a resource string appended in parentheses after InitializeComponent has
		/// set the XAML title.
		/// </summary>
		public ProductReleasePrintOptionWindow(IConfigManager _cfgForm) {
			InitializeComponent();

			m_helper = new OptionWindowHelper( _cfgForm );
			m_cfgForm = _cfgForm;
			
			this.Title = this.Title + "(" + Properties.Resources.Str12002 + ")";

		}


		/// <summary>
		/// If the common load check fails, the window closes before any control is filled or any
		/// setting is read.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e) {
			if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
				this.Close();
				return;
			}
			InitControls();
		}


		/// <summary>
		/// A save sets DialogResult to true, so the prompt is skipped. Answering No cancels the
		/// close and also skips the common closing step.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			if (this.DialogResult != true) {
				if (IsChanged()) {
					if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No) {
						e.Cancel = true;
						return;
					}
				}
			}

			GMod.WindowClosingCommon(this, m_cfgForm);
		}


		/// <summary>
		/// F2 with no modifier keys runs the same path as clicking save. Handled stops the key from
		/// reaching other controls.
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
				btnSave.PerformClick();
				e.Handled = true;
			}
		}


		/// <summary>
		/// With no edits, an information message is shown and the dialog stays open. A failed save
		/// also keeps it open. On success a one-second floating message is shown on the owner, and
		/// setting DialogResult closes the window.
		/// </summary>
		private void btnSave_Click(object sender, RoutedEventArgs e) {
			if (!IsChanged()) { MsgBox.ShowInformation(Properties.Resources.Str00813, ""); return; }
			if (!SaveSettings()) { return; }

			FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
			this.DialogResult = true;
		}



		/// <summary>
		/// Items must be added before LoadSettings, because a stored key can only be selected once
		/// its item exists. Always returns true.
		/// </summary>
		private bool InitControls() {
			//거래처별 인쇄
			cmbPrintAll.Items.Add(new KeyValuePair<string, string>("0", "개별인쇄"));
            cmbPrintAll.Items.Add(new KeyValuePair<string, string>("1", "일괄인쇄"));

            // For this user the checkbox is hidden and the group panel holding the three-item
            // combo is shown.
            if (GVar.Db.DbUser == "dalbenia")
            {
                chkProductReleaseCustomers.Visibility = Visibility.Collapsed;
                dpPrintGroup.Visibility = Visibility.Visible;

                cmbProductReleaseCustomers.Items.Add(new KeyValuePair<string, string>("0", "기본 인쇄"));
                cmbProductReleaseCustomers.Items.Add(new KeyValuePair<string, string>("1", "거래처별 인쇄"));
                cmbProductReleaseCustomers.Items.Add(new KeyValuePair<string, string>("2", "상품그룹1별 인쇄"));
            }

            cmbIsLandscape.Items.Add(new KeyValuePair<string, string>("0", "가로인쇄"));
            cmbIsLandscape.Items.Add(new KeyValuePair<string, string>("1", "세로인쇄"));

            LoadSettings();
			return true;
		}


		//옵션설정값 불러오기
		private void LoadSettings() {
            //일괄인쇄 적용여부
            m_helper.LoadSettingComboBox(cmbPrintAll, "상품출고리스트_거래처별인쇄_개별일괄구분", "0");

            if (GVar.Db.DbUser == "dalbenia")
            {
                // The stored value may be a checkbox value or a combo key. For example, "True"
                // maps to 1, "2" maps to 2, and an unknown value stays 0. When nothing is stored,
                // the default "True" selects index 1.
                int prodRelCustPrint = 0;
                switch (m_cfgForm.GetValue("chkProductReleaseCustomers", "True").ToString().ToUpper()) {
                    case "FALSE":
                    case "0":
                        prodRelCustPrint = 0;
                        break;
                    case "TRUE":
                    case "1":
                        prodRelCustPrint = 1;
                        break;
                    case "2":
                        prodRelCustPrint = 2;
                        break;
                    default:
                        break;
                }

                cmbProductReleaseCustomers.SelectedIndex = prodRelCustPrint;
                // Tag keeps the loaded key as a string so that IsChanged can compare it with
                // SelectedValue.
                cmbProductReleaseCustomers.Tag = prodRelCustPrint.ToString();

                // Enabling uses the indexes just loaded. Print-all was loaded above, so its index
                // is already current here.
                cmbPrintAll.IsEnabled = cmbProductReleaseCustomers.SelectedIndex > 0 ? true : false;
                cmbIsLandscape.IsEnabled = cmbPrintAll.SelectedIndex == 1 ? true : false;

                //인쇄방향
                m_helper.LoadSettingComboBox(cmbIsLandscape, "상품출고리스트_거래처별인쇄_일괄인쇄_인쇄방향", "0");
            }
            else
            {
                m_helper.LoadSettingCheckBox(chkProductReleaseCustomers, "chkProductReleaseCustomers", false);

                cmbPrintAll.IsEnabled = chkProductReleaseCustomers.IsChecked == true ? true : false;
                cmbIsLandscape.IsEnabled = cmbPrintAll.SelectedIndex == 1 ? true : false;

                //인쇄방향
                m_helper.LoadSettingComboBox(cmbIsLandscape, "상품출고리스트_거래처별인쇄_일괄인쇄_인쇄방향", "0");
            }
		}


		//설정 저장여부
		private bool IsChanged() {
            if (GVar.Db.DbUser == "dalbenia")
            {
                // Under the "dalbenia" branch, change is judged by comparing the Tag set at load
                // with the selected key. Tag holds "0", "1" or "2", which match the combo keys.
                if (cmbProductReleaseCustomers.Tag.ToString() != cmbProductReleaseCustomers.SelectedValue.ToString())
                {
                    return true;
                }
            }
            else
            {
                //거래처별인쇄
                if ((bool)chkProductReleaseCustomers.Tag != chkProductReleaseCustomers.IsChecked) { return true; }
            }
			
			//일괄인쇄 적용여부
			if (cmbPrintAll.Tag.ToString() != cmbPrintAll.SelectedValue.ToString()) { return true; }

            //인쇄방향
            if (cmbIsLandscape.Tag.ToString() != cmbIsLandscape.SelectedValue.ToString()) { return true; }

            return false;
        }

        //입력 유효성 검사
        private bool IsValid() {
			// Always true, so SaveSettings never stops at validation.
			return true;
		}

		//설정저장
		private bool SaveSettings() {
			if (!IsValid()) { return false; }

            //거래처별인쇄
            if (GVar.Db.DbUser == "dalbenia")
            {
                // The combo's key "0", "1" or "2" is written under the same key the checkbox uses,
                // which is why LoadSettings accepts both forms.
                m_helper.SaveSettingComboBox(cmbProductReleaseCustomers, "chkProductReleaseCustomers");
            }
            else
            {
                m_helper.SaveSettingCheckBox(chkProductReleaseCustomers, "chkProductReleaseCustomers");
            }

            //일괄인쇄 적용여부
            m_helper.SaveSettingComboBox(cmbPrintAll, "상품출고리스트_거래처별인쇄_개별일괄구분");

            //인쇄방향
            m_helper.SaveSettingComboBox(cmbIsLandscape, "상품출고리스트_거래처별인쇄_일괄인쇄_인쇄방향");

            return true;
		}

        /// <summary>
        /// Only print-all is re-enabled here. Orientation keeps its state until print-all's
        /// selection changes.
        /// </summary>
        private void chkProductReleaseCustomers_Click(object sender, RoutedEventArgs e)
        {
            cmbPrintAll.IsEnabled = chkProductReleaseCustomers.IsChecked == true ? true : false;
        }

        private void cmbProductReleaseCustomers_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The group combo is only shown for "dalbenia", so other users ignore it.
            if (GVar.Db.DbUser != "dalbenia") { return; }

            cmbPrintAll.IsEnabled = cmbProductReleaseCustomers.SelectedIndex > 0 ? true : false;
        }

        private void cmbPrintAll_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Index 1 is the second item, key "1". Any other index disables orientation.
            cmbIsLandscape.IsEnabled = cmbPrintAll.SelectedIndex == 1 ? true : false;
        }

        /// <summary>
        /// Each mouse move passes the sender and a fixed code to GMod.MsgDevelopmentNumber.
        /// </summary>
        private void cmbIsLandscape_MouseMove(object sender, MouseEventArgs e)
        {
            //상품출고리스트 거래처벌 일괄인쇄 가로출력
            GMod.MsgDevelopmentNumber(sender, "#21472");
        }
    }
}
