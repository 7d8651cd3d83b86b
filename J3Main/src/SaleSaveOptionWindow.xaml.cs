/*
 * Shows and edits the options of the sale or purchase slip screen, chosen by the BizMode given to
 * the constructor, and stores them through an IConfigManager via an OptionWindowHelper. The
 * constructor hides the controls that do not apply to the mode. On load, InitControls sets up the
 * grid columns, then LoadSettings reads each stored value into its control. IsChanged compares
 * each control with the value recorded at load time, and both closing and saving depend on that
 * check. SaveSettings writes the values back under the same keys that LoadSettings reads, and a
 * successful save sets DialogResult to true.
 */
#pragma warning disable 1591

namespace J3Main
{
	using DevExpress.Xpf.Grid;
	using System;
	using System.Data;
	using System.Diagnostics;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using J3Main.BaseClasses;
	using J3Main.DbObject;
	using J3Main.Modules;
	using J3Main.Properties;
	using MjLib;
	using MjWpfForms;

	/// <summary>
	/// SaleSaveOptionWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleSaveOptionWindow : Window {
		/// <summary>
		/// Wraps the config manager and does the per-control load and save work; the keys passed to
		/// it must match between LoadSettings and SaveSettings, or a saved value would never be
		/// read back.
		/// </summary>
		OptionWindowHelper m_helper;
		IConfigManager m_cfgForm;
		BizMode m_bizMode;
		/// <summary>
		/// Created in InitControls; LoadSettings fills it from the grid's tab-stop setting, and
		/// IsChanged treats a Modified state on its first row as a change.
		/// </summary>
		DataTable m_dtTableTabStop; // TabStop에 관련된 설정 정보를 가진 테이블
		/// <summary>
		/// Column names that may reveal extra grid columns; it has to be set through
		/// SetAddCursorMoveSettingColumn before the window loads, because only InitControls reads
		/// it.
		/// </summary>
		string[] addCursorMoveSettingColumn = null;

		public SaleSaveOptionWindow(IConfigManager _cfgForm, BizMode _bizMode)
		{
			InitializeComponent();

			m_helper = new OptionWindowHelper(_cfgForm);
			m_cfgForm = _cfgForm;
			m_bizMode = _bizMode;

			// In BUY mode the profit, auto-buy-price, auto-publish, percent-price and
			// keep-slip-value controls are hidden. In SALE mode only the auto-sale-price box is
			// hidden. Any other mode shows a message, but the window is still built with every
			// control visible.
			switch (m_bizMode)
			{
				case BizMode.BUY: // 매입전표
					this.Title = Properties.Resources.Str06786;

					chkShowProfit.Visibility = Visibility.Hidden;
					chkAutoBuyPrice.Visibility = Visibility.Hidden;
					// If the user lacks edit rights on "ProductManageUC", the auto-sale-price box
					// stays visible but is locked and unchecked. IsChanged then skips this box in
					// BUY mode.
					if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT, false, true, true) )
					{
						this.chkAutoSalePrice.Visibility = Visibility.Visible;
						this.chkAutoSalePrice.IsEnabled = false;
						this.chkAutoSalePrice.IsChecked = false;

					}

					chkAutoPublish.Visibility = Visibility.Hidden;
					btnAutoPublish.Visibility = Visibility.Hidden;
					spPercentType.Visibility = Visibility.Hidden;

					chkKeepSlipValue.Visibility = Visibility.Hidden;
					break;
				case BizMode.SALE: // 매출전표
					chkAutoSalePrice.Visibility = Visibility.Hidden;

					break;
				default:
					MessageBox.Show(Properties.Resources.Str04250);
					break;
			}
			// Runs for every mode, so in SALE mode the suffix is added to the title the XAML set,
			// and in BUY mode to the resource title set above.
			this.Title += "(" + Properties.Resources.Str12002 + ")";
		}
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// When the common load check fails, the window closes before InitControls runs, so no
			// setting is read.
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				Close();
				return;
			}

			InitControls();
			// The ledger-refresh option is shown only under this add-on flag or for this one
			// database user. LoadSettings and SaveSettings still read and write its key while it
			// is collapsed.
			if (GVar.ConfigDB.AddonLebj6307 || GVar.Db.DbUser == "demo_user")
			{
				this.chkRefreshLedge.Visibility = Visibility.Visible;
			}
			else
			{
				this.chkRefreshLedge.Visibility = Visibility.Collapsed;
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The prompt is skipped after a successful save, because btnSave_Click sets
			// DialogResult to true before the window closes. Answering No cancels the close and
			// also skips the common closing step.
			if (DialogResult != true && IsChanged())
			{
				if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
				{
					e.Cancel = true;
					return;
				}
			}

			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Plain F2 with no modifiers runs the Save button's click, so the keyboard path goes
			// through the same change check and save as the button.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(btnSave);
				e.Handled = true;
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// If the user checks a box and unchecks it again, its value matches the stored
			// baseline again, so this shows the no-change message and nothing is saved.
			if (!IsChanged())
			{
				MsgBox.ShowInformation(Properties.Resources.Str00813);

				return;
			}
			if (!SaveSettings())
			{
				return;
			}
			// Setting DialogResult closes the dialog and lets Window_Closing pass without the
			// unsaved-changes prompt.
			FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
			DialogResult = true;
		}

		/// <summary>
		/// Control들을 초기화 한다.
		/// </summary>
		/// <returns>성공 여부</returns>
		bool InitControls()
		{
			// 프로젝트관리 AddOn
			if (!GVar.ConfigDB.AddonProjectManage || m_bizMode == BizMode.BUY)
			{
				// The project tab-stop box appears only when the project add-on is on and the mode
				// is not BUY.
				chkTabStop_Project.Visibility = Visibility.Collapsed;
			}

			// The project column follows the opposite mode rule: it is visible only when the
			// add-on is on and the mode is BUY. The percentprice column is hidden in BUY mode.
			dataGrid1.SetColumnHidden("const_name", !GVar.ConfigDB.AddonProjectManage || m_bizMode == BizMode.SALE);
			dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
			dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
			dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
			dataGrid1.SetColumnHidden("percentprice", m_bizMode == BizMode.BUY);

			if (!GVar.ConfigDB.AddonBoxPrice)
			{
				dataGrid1.SetColumnHidden("box_price", true);
			}

			if (!GVar.ConfigDB.AddonWeblink)
			{
				dataGrid1.SetColumnHidden("fish_qty", true);
				dataGrid1.SetColumnHidden("inspection_qty", true);
				dataGrid1.SetColumnHidden("inspection_price", true);
			}

			// The table must be created and tied to the grid's columns before LoadSettings, which
			// fills it, and before IsChanged, which reads its first row.
			m_dtTableTabStop = new DataTable();
			m_helper.InitColumnTabStop(dataGrid1, m_dtTableTabStop);

			if (GVar.ConfigDB.AddonExpriation) { this.col_expriation_date_sale.Visible = true; }
			if (GVar.ConfigDB.AddonLotManage) { this.col_lot_code_sale.Visible = true; }

			if (GVar.ConfigDB.AddonSoltelio)
			{
				this.gpcargoinvoice.Visibility = Visibility.Visible;
			}
			else
			{
				this.gpcargoinvoice.Visibility = Visibility.Collapsed;
			}
			if (GVar.ConfigDB.AddonMarsaYn) 
			{ 
				this.chkSpecialUpdate.Visibility = Visibility.Visible;
				this.chkInvnPeference.Visibility = Visibility.Visible;
			} //마이너스재고특수기능사용 , 수정특수기능사용

			// Reveals the buyprice and cost_self columns only when the caller passed those names;
			// other names in the array are ignored.
			if (addCursorMoveSettingColumn != null)
			{
				if (addCursorMoveSettingColumn.Contains("buyprice"))
				{
					col_buyprice.Visible = true;
				}
				if (addCursorMoveSettingColumn.Contains("cost_self"))
				{
					col_cost_self.Visible = true;
				}
			}

			// Runs after every column has been shown or hidden, so the loaded tab-stop setting
			// applies to the final column set.
			LoadSettings();

			// Checked after LoadSettings so the dependent option's visibility matches the stored
			// value; chkSkipPrnOpt_Click keeps it in step afterwards.
			if (chkSkipPrnOpt.IsChecked == true)
			{
				chkFirstIntenal.Visibility = Visibility.Visible;
			}
			else
			{
				chkFirstIntenal.Visibility = Visibility.Collapsed;
			}

			// The set-product stock option appears only when the product-set add-on is on and the
			// mode is SALE.
			spSetQtyShow.Visibility = GVar.ConfigDB.AddonProductSet && this.m_bizMode == BizMode.SALE ? Visibility.Visible : Visibility.Collapsed;

			return true;
		}

		/// <summary>
		/// 현재 설정값을 Window에 반영한다.
		/// </summary>
		void LoadSettings()
		{
			// Each call reads the key from the config, falling back to the given default, such as
			// false for these tab-stop boxes. The value loaded here becomes the baseline that
			// IsChanged compares against.
			m_helper.LoadSettingCheckBox(chkTabStop_Dealdate, "TabStop_거래일자", false);
			m_helper.LoadSettingCheckBox(chkTabStop_Bigo, "TabStop_전표비고", false);
			m_helper.LoadSettingCheckBox(chkTabStop_VatType, "TabStop_세액구분", false);
			m_helper.LoadSettingCheckBox(chkTabStop_Project, "TabStop_프로젝트", false);
			// The last argument is the default list of tab-stop columns, separated by semicolons,
			// used when nothing is stored.
			m_helper.LoadSettingColumnTabStop(dataGrid1, m_dtTableTabStop, "MainGrid_TabStop", "pname;qty;price");

			m_helper.LoadSettingCheckBox(chkShowStock, "재고표시", true);
			m_helper.LoadSettingCheckBox(chkKeepCust, "새전표거래처유지", false);
			m_helper.LoadSettingCheckBox(chkKeepDealDate, "새전표거래일자유지", false);
			m_helper.LoadSettingCheckBox(chkShowProfit, "전표이익률표시", false);
			m_helper.LoadSettingCheckBox(chkPNameAlert, "상품중복알림", false);
			m_helper.LoadSettingCheckBox(chkSkipPrnOpt, "명세표인쇄옵션생략", false);
			m_helper.LoadSettingCheckBox(chkEditNoMsg, "전표수정묻지않기", false);
			m_helper.LoadSettingCheckBox(chkFindKeepCust, "전표검색거래처유지", false);
			m_helper.LoadSettingCheckBox(chkMultiSelFocus, "다중등록후새줄포커스", false);
			m_helper.LoadSettingCheckBox(chkHideSum, "집계숨김", false);
			m_helper.LoadSettingCheckBox(chkLockTotal, "합계입력잠금", false);
			m_helper.LoadSettingCheckBox(chkTodayMsg, "오늘자료등록확인", false);
			m_helper.LoadSettingComboBoxIndex(cmbStoreHouseDefault, "창고기본값", "0");

			// Only the price option for the current mode is loaded. The same mode check repeats in
			// IsChanged and SaveSettings, so the hidden option's stored value is never touched.
			if (m_bizMode == BizMode.SALE)
			{
				m_helper.LoadSettingCheckBox(chkAutoBuyPrice, "매입가바로적용", false);
			}
			else if (m_bizMode == BizMode.BUY)
			{
				m_helper.LoadSettingCheckBox(chkAutoSalePrice, "매출가바로적용", false);
			}

			if (GVar.ConfigDB.AddonSoltelio)
			{
				// The text box keeps its loaded text in Tag, and IsChanged compares against that;
				// the long literal is used when no value is stored.
				this.txtcargoinvoicebigo.Text = this.m_cfgForm.GetValue("화물송장비고", "상기 물품은 발주와 동시에 상.하차 등 운송과 관련된 모든 사항을 운송업체가 책임지고 처리한다.");
				this.txtcargoinvoicebigo.Tag = this.txtcargoinvoicebigo.Text;
			}

			// 편의기능 설정
			m_helper.LoadSettingCheckBox(chkReceiptKeep, "명세서발행창유지", true);
			m_helper.LoadSettingCheckBox(chkAutoPublish, "입금등록시내부발행", false);
			m_helper.LoadSettingCheckBox(chkKeepFindWin, "검색창유지", false);
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				m_helper.LoadSettingCheckBox(chkSpecialUpdate, "수정특수기능사용", false);
				m_helper.LoadSettingCheckBox(chkInvnPeference, "마이너스재고특수기능", false);
			}

			m_helper.LoadSettingCheckBox(chkPercentType, "%단가입력_체크", false);
			m_helper.LoadSettingComboBoxIndex(cmbPercentType, "%단가입력_콤보", "0");
			// The combo box is usable only while its check box is checked; chkPercentType_Click
			// keeps this true after each click.
			cmbPercentType.IsEnabled = chkPercentType.IsChecked.Value;

			m_helper.LoadSettingCheckBox(chkAutoCustMemo, "거래처메모창자동열기", false);
			m_helper.LoadSettingCheckBox(chkFocusCustMemo, "거래처메모창커서위치이동", true);
			m_helper.LoadSettingCheckBox(chkLockSupAmtVat, "부가세_공급가액잠금", false);
			m_helper.LoadSettingCheckBox(chkCurBal, "현상계잔액보기", false);
			m_helper.LoadSettingCheckBox(chkTodayMonthMsg, "이번달자료등록확인", false);
			m_helper.LoadSettingCheckBox(chkKeepSlipValue, "전표등록시구분값유지", true);
			m_helper.LoadSettingCheckBox(chkCategotyVisible, "전표분류명표기", false);
			m_helper.LoadSettingCheckBox(chkFirstIntenal, "내부발행후선처리", true);

			m_helper.LoadSettingCheckBox(chkTaxCreateDate, "세금계산서작성일자조회", false);

			m_helper.LoadSettingCheckBox(chkCustUptEach, "거래처변경시개별전표선택", false);
			m_helper.LoadSettingCheckBox(chkRefreshLedge, "거래처검색시매출원장연동", false);


			// When this config option is on, the default warehouse cannot be changed here, but its
			// stored index is still loaded and saved.
			if (GVar.ConfigDB.OptSetProdScode)
			{
				cmbStoreHouseDefault.IsEnabled = false;
			}
			else
			{
				cmbStoreHouseDefault.IsEnabled = true;
			}
			
			m_helper.LoadSettingCheckBox(chkSelectTotalHide, "하단집계숨김", false);

			m_helper.LoadSettingCheckBox(chkSetQtyShow, "세트상품가용재고표시", false);
			
		}

		/// <summary>
		/// 설정값이 UI에서 변경되었는지 본다.
		/// </summary>
		/// <returns>설정값 변경 여부</returns>
		bool IsChanged()
		{
			// TAB을 누른후 Focus되는 Column
			if ((bool)chkTabStop_Dealdate.Tag != chkTabStop_Dealdate.IsChecked) { return true; }
			if ((bool)chkTabStop_Bigo.Tag != chkTabStop_Bigo.IsChecked) { return true; }
			if ((bool)chkTabStop_VatType.Tag != chkTabStop_VatType.IsChecked) { return true; }
			if ((bool)chkTabStop_Project.Tag != chkTabStop_Project.IsChecked) { return true; }
			if (m_dtTableTabStop.Rows[0].RowState == DataRowState.Modified) { return true; }

			if ((bool)chkShowStock.Tag != chkShowStock.IsChecked) { return true; }
			if ((bool)chkKeepCust.Tag != chkKeepCust.IsChecked) { return true; }
			if ((bool)chkKeepDealDate.Tag != chkKeepDealDate.IsChecked) { return true; }
			if ((bool)chkShowProfit.Tag != chkShowProfit.IsChecked) { return true; }
			if ((bool)chkPNameAlert.Tag != chkPNameAlert.IsChecked) { return true; }
			if ((bool)chkSkipPrnOpt.Tag != chkSkipPrnOpt.IsChecked) { return true; }
			if ((bool)chkEditNoMsg.Tag != chkEditNoMsg.IsChecked) { return true; }
			if ((bool)chkFindKeepCust.Tag != chkFindKeepCust.IsChecked) { return true; }
			if ((bool)chkMultiSelFocus.Tag != chkMultiSelFocus.IsChecked) { return true; }
			if ((bool)chkHideSum.Tag != chkHideSum.IsChecked) { return true; }
			if ((bool)chkLockTotal.Tag != chkLockTotal.IsChecked) { return true; }
			if ((bool)chkTodayMsg.Tag != chkTodayMsg.IsChecked) { return true; }

			// Combo boxes are compared by selected index against the int held in Tag, not by their
			// text.
			if ((int)cmbStoreHouseDefault.Tag != cmbStoreHouseDefault.SelectedIndex) { return true; }

			if (m_bizMode == BizMode.SALE)
			{
				if ((bool)chkAutoBuyPrice.Tag != chkAutoBuyPrice.IsChecked) { return true; }
			}
			else if (m_bizMode == BizMode.BUY)
			{
				// In BUY mode the auto-sale-price box counts only for users with product edit
				// rights, matching the lock applied in the constructor.
				if (GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT, false, true, false))
				{
					if ((bool)chkAutoSalePrice.Tag != chkAutoSalePrice.IsChecked) { return true; }
				}
			}
			// The text box is compared only when this add-on is on, because only then does
			// LoadSettings give its Tag a value.
			if (GVar.ConfigDB.AddonSoltelio)
			{
				if (txtcargoinvoicebigo.Tag.ToString() != txtcargoinvoicebigo.Text) { return true; }
			}
			if ((bool)chkReceiptKeep.Tag != chkReceiptKeep.IsChecked) { return true; }
			if ((bool)chkAutoPublish.Tag != chkAutoPublish.IsChecked) { return true; }
			if ((bool)chkKeepFindWin.Tag != chkKeepFindWin.IsChecked) { return true; }

			// These two boxes take part only with the AddonMarsaYn flag, the same condition under
			// which they are shown, loaded and saved.
			if(GVar.ConfigDB.AddonMarsaYn)
			{
				if ((bool)chkSpecialUpdate.Tag != chkSpecialUpdate.IsChecked) { return true; }
				if ((bool)chkInvnPeference.Tag != chkInvnPeference.IsChecked) { return true; }
			}

			if ((bool)chkPercentType.Tag != chkPercentType.IsChecked) { return true; }
			if ((int)cmbPercentType.Tag != cmbPercentType.SelectedIndex) { return true; }

			if ((bool)chkAutoCustMemo.Tag != chkAutoCustMemo.IsChecked) { return true; }
			if ((bool)chkFocusCustMemo.Tag != chkFocusCustMemo.IsChecked) { return true; }

			if ((bool)chkLockSupAmtVat.Tag != chkLockSupAmtVat.IsChecked) { return true; }
			if ((bool)chkCurBal.Tag != chkCurBal.IsChecked) { return true; }
			if ((bool)chkTodayMonthMsg.Tag != chkTodayMonthMsg.IsChecked) { return true; }

			if ((bool)chkKeepSlipValue.Tag != chkKeepSlipValue.IsChecked) { return true; }
			if ((bool)chkCategotyVisible.Tag != chkCategotyVisible.IsChecked) { return true; }
			if ((bool)chkFirstIntenal.Tag != chkFirstIntenal.IsChecked) { return true; }

			if ((bool)chkTaxCreateDate.Tag != chkTaxCreateDate.IsChecked) { return true; }

			if ((bool)chkCustUptEach.Tag != chkCustUptEach.IsChecked) { return true; }//거래처 변경시 개별전표 선택
			if ((bool)chkRefreshLedge.Tag != chkRefreshLedge.IsChecked) { return true; }
			if ((bool)chkSelectTotalHide.Tag != chkSelectTotalHide.IsChecked) { return true; }
			if ((bool)chkSetQtyShow.Tag != chkSetQtyShow.IsChecked) { return true; }
			return false;
		}
		
		/// <summary>
		/// 현재 설정값이 유효한지 체크한다
		/// </summary>
		/// <returns>유효성 여부</returns>
		bool IsValid()
		{
			return true;
		}

		/// <summary>
		/// 설정값을 DB에 저장한다.<para/>
		/// 실패시 메시지를 자동으로 보여준다.
		/// </summary>
		/// <returns>성공 여부</returns>
		bool SaveSettings()
		{
			// IsValid always returns true, so the save always continues to write all the keys.
			if (!IsValid()) { return false; }

			// The keys and conditions here mirror LoadSettings one for one, so that each saved
			// value is read back on the next load.
			m_helper.SaveSettingCheckBox(chkTabStop_Dealdate, "TabStop_거래일자");
			m_helper.SaveSettingCheckBox(chkTabStop_Bigo, "TabStop_전표비고");
			m_helper.SaveSettingCheckBox(chkTabStop_VatType, "TabStop_세액구분");
			m_helper.SaveSettingCheckBox(chkTabStop_Project, "TabStop_프로젝트");
			m_helper.SaveSettingColumnTabStop(m_dtTableTabStop, "MainGrid_TabStop");

			m_helper.SaveSettingCheckBox(chkShowStock, "재고표시");
			m_helper.SaveSettingCheckBox(chkKeepCust, "새전표거래처유지");
			m_helper.SaveSettingCheckBox(chkKeepDealDate, "새전표거래일자유지");
			m_helper.SaveSettingCheckBox(chkShowProfit, "전표이익률표시");
			m_helper.SaveSettingCheckBox(chkPNameAlert, "상품중복알림");
			m_helper.SaveSettingCheckBox(chkSkipPrnOpt, "명세표인쇄옵션생략");
			m_helper.SaveSettingCheckBox(chkEditNoMsg, "전표수정묻지않기");
			m_helper.SaveSettingCheckBox(chkFindKeepCust, "전표검색거래처유지");
			m_helper.SaveSettingCheckBox(chkMultiSelFocus, "다중등록후새줄포커스");
			m_helper.SaveSettingCheckBox(chkHideSum, "집계숨김");
			m_helper.SaveSettingCheckBox(chkLockTotal, "합계입력잠금");
			m_helper.SaveSettingCheckBox(chkTodayMsg, "오늘자료등록확인");

			m_helper.SaveSettingComboBoxIndex(cmbStoreHouseDefault, "창고기본값");

			if (m_bizMode == BizMode.SALE)
			{
				m_helper.SaveSettingCheckBox(chkAutoBuyPrice, "매입가바로적용");
			}
			else if (m_bizMode == BizMode.BUY)
			{
				m_helper.SaveSettingCheckBox(chkAutoSalePrice, "매출가바로적용");
			}
			// After the text is saved it also becomes the new baseline, so a later IsChanged finds
			// no difference for it.
			if (GVar.ConfigDB.AddonSoltelio)
			{
				this.m_cfgForm.SetValue("화물송장비고", this.txtcargoinvoicebigo.Text);
				this.txtcargoinvoicebigo.Tag = this.txtcargoinvoicebigo.Text;
			}
			m_helper.SaveSettingCheckBox(chkReceiptKeep, "명세서발행창유지");
			m_helper.SaveSettingCheckBox(chkAutoPublish, "입금등록시내부발행");
			m_helper.SaveSettingCheckBox(chkKeepFindWin, "검색창유지");

			if (GVar.ConfigDB.AddonMarsaYn)
			{
				m_helper.SaveSettingCheckBox(chkSpecialUpdate, "수정특수기능사용");
				m_helper.SaveSettingCheckBox(chkInvnPeference, "마이너스재고특수기능");
			}

			// Both percent-price values are saved whether or not the combo box is enabled, so its
			// index persists while the check box is off.
			m_helper.SaveSettingComboBoxIndex(cmbPercentType, "%단가입력_콤보");
			m_helper.SaveSettingCheckBox(chkPercentType, "%단가입력_체크");

			m_helper.SaveSettingCheckBox(chkAutoCustMemo, "거래처메모창자동열기");
			m_helper.SaveSettingCheckBox(chkFocusCustMemo, "거래처메모창커서위치이동");
			m_helper.SaveSettingCheckBox(chkLockSupAmtVat, "부가세_공급가액잠금");
			m_helper.SaveSettingCheckBox(chkCurBal, "현상계잔액보기");
			m_helper.SaveSettingCheckBox(chkTodayMonthMsg, "이번달자료등록확인");
			m_helper.SaveSettingCheckBox(chkKeepSlipValue, "전표등록시구분값유지");
			m_helper.SaveSettingCheckBox(chkCategotyVisible, "전표분류명표기");
			m_helper.SaveSettingCheckBox(chkFirstIntenal, "내부발행후선처리");

			m_helper.SaveSettingCheckBox(chkTaxCreateDate, "세금계산서작성일자조회");
			m_helper.SaveSettingCheckBox(chkCustUptEach, "거래처변경시개별전표선택");
			m_helper.SaveSettingCheckBox(chkRefreshLedge, "거래처검색시매출원장연동");
			m_helper.SaveSettingCheckBox(chkSelectTotalHide, "하단집계숨김");
			m_helper.SaveSettingCheckBox(chkSetQtyShow, "세트상품가용재고표시");
			return true;
		}

		private void btnAutoPublish_Click(object sender, RoutedEventArgs e)
		{
			MsgBox.ShowInformation(Properties.Resources.Str12011);
		}

		private void chkPercentType_Click(object sender, RoutedEventArgs e)
		{
			// Keeps the combo box's enabled state in step with the check box each time the user
			// clicks it, as LoadSettings does on load.
			cmbPercentType.IsEnabled = chkPercentType.IsChecked.Value;
		}

		private void chkSkipPrnOpt_Click(object sender, RoutedEventArgs e)
		{
			// Shows the dependent option only while the print-option skip box is checked, the same
			// rule InitControls applies after loading.
			if (chkSkipPrnOpt.IsChecked == true)
			{
				chkFirstIntenal.Visibility = Visibility.Visible;
			}
			else
			{
				chkFirstIntenal.Visibility = Visibility.Collapsed;
			}
		}

		private void chkCustUptEach_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// Passes this fixed tag string and the hovered control to the shared helper whenever
			// the mouse moves over the box.
			GMod.MsgDevelopmentNumber(sender, "#18489");
		}

		private void btnCustUptEach_Click(object sender, RoutedEventArgs e)
		{
			// Opens a fixed guide page through the system shell, so the default handler for the
			// address decides how it opens.
			Process.Start("http://guide.example/manage/guide_view.php?code=78");
		}

		public void SetAddCursorMoveSettingColumn(string[] _addCursorMoveSettingColumn)
		{
			// Only stores the array; it takes effect only if called before Window_Loaded runs
			// InitControls.
			addCursorMoveSettingColumn = _addCursorMoveSettingColumn;
		}

		private void chkRefreshLedge_MouseMove(object sender, MouseEventArgs e)
		{
			// Same hover helper as for the customer-update box, with its own fixed tag string.
			GMod.MsgDevelopmentNumber(sender, "#22053");

		}

		private void btnSetQtyShowHelp_Click(object sender, RoutedEventArgs e)
		{
			// Only shows a fixed help message and changes no setting.
			MsgBox.ShowInformation(Properties.Resources.Str14282);
		}
	}
}

#pragma warning restore 1591
