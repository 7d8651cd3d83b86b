/*
 * Shows a settings dialog for slip entry in buy or sale mode. The dialog loads each option from
 * the config manager into a control and saves them back when F2 or the save button is used. At
 * load, each control's Tag is expected to hold the value it had, and IsChanged compares Tag with
 * the current value; a text box's Tag is set here directly. The order of calls is fixed: the
 * constructor adapts the controls to the mode, Window_Loaded builds the grid and loads values, the
 * click handlers keep dependent controls in step, and Window_Closing asks before unsaved changes
 * are lost.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
	public partial class SaleSaveOptionWindow2 : Window
	{
		/// <summary>
		/// Shared load/save helper built on the same config manager as m_cfgForm, so both read and
		/// write one store.
		/// </summary>
		private OptionWindowHelper m_helper;

		private IConfigManager m_cfgForm;

		/// <summary>
		/// Fixed at construction; decides which mode-specific options are shown, loaded, compared
		/// and saved.
		/// </summary>
		private BizMode m_bizMode;

		/// <summary>
		/// Holds the grid's tab-stop settings. InitControls creates it before loading, and
		/// IsChanged reads its first row, so it needs at least one row by the time the user can
		/// close or save.
		/// </summary>
		private DataTable m_dtTableTabStop;

		/// <summary>
		/// Extra grid column names set from outside; InitControls only recognises "buyprice" and
		/// "cost_self" in it.
		/// </summary>
		private string[] addCursorMoveSettingColumn;

		public SaleSaveOptionWindow2(IConfigManager _cfgForm, BizMode _bizMode)
		{
			this.InitializeComponent();
			this.m_helper = new OptionWindowHelper(_cfgForm);
			this.m_cfgForm = _cfgForm;
			this.m_bizMode = _bizMode;
			// BUY hides the sale-only options and sets its own title. SALE hides only the buy-side
			// price option and keeps the title from the markup. Any other mode shows a message,
			// but the window still opens.
			switch (this.m_bizMode)
			{
			case BizMode.BUY:
				base.Title = Properties.Resources.Str06786;
				this.chkShowProfit.Visibility = Visibility.Collapsed;
				this.chkAutoBuyPrice.Visibility = Visibility.Collapsed;
				// chkAutoSalePrice stays visible in buy mode, but it can be changed only with edit
				// rights on ProductManageUC; without them it is shown disabled.
				if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT, false, true, false))
				{
					this.chkAutoSalePrice.Visibility = Visibility.Visible;
					this.chkAutoSalePrice.IsEnabled = false;
				}
				else
				{
					this.chkAutoSalePrice.Visibility = Visibility.Visible;
					this.chkAutoSalePrice.IsEnabled = true;
				}
				this.chkAutoPublish.Visibility = Visibility.Collapsed;
				this.btnAutoPublish.Visibility = Visibility.Collapsed;
				this.chkCloseOpenedWin.Visibility = Visibility.Collapsed;
				this.chkKeepMidx.Visibility = Visibility.Collapsed;
				this.spPercentType.Visibility = Visibility.Collapsed;
				this.chkKeepSlipValue.Visibility = Visibility.Collapsed;
				break;
			case BizMode.SALE:
				this.chkAutoSalePrice.Visibility = Visibility.Collapsed;
				break;
			default:
				MessageBox.Show(Properties.Resources.Str04250);
				break;
			}
            // The suffix is added in every mode, so in SALE it is appended to the title from the
            // markup.
            base.Title = base.Title + "(" + Properties.Resources.Str12002 + ")";
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the common load step fails, the window closes before any control is filled, so
			// InitControls and LoadSettings never run.
			if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
			{
				base.Close();
			}
			else
			{
				this.InitControls();
				// Visible is shown either by the add-on flag or for one specific database user
				// name; Hidden keeps the checkbox's layout space.
				if (GVar.ConfigDB.AddonLebj6307 || GVar.Db.DbUser == "demo_user01")
				{
					this.chkRefreshLedge.Visibility = Visibility.Visible;
				}
				else
				{
					this.chkRefreshLedge.Visibility = Visibility.Hidden;
				}
				// Only makes the checkbox visible; its value is loaded and saved whether or not it
				// is shown.
				if (GVar.ConfigDB.AddonJugaram2014)
				{
					this.chkAccoutDayNotify.Visibility = Visibility.Visible;
				}
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bool? dialogResult = base.DialogResult;
			bool flag = true;
			// True only when DialogResult is exactly true, which is what btnSave_Click sets after
			// a good save; on any other close with changes, answering No cancels the close.
			if (!(dialogResult.GetValueOrDefault() == flag & dialogResult.HasValue) && this.IsChanged() && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No)
			{
				e.Cancel = true;
			}
			else
			{
				// Runs only when the close goes ahead, so a cancelled close skips the common
				// closing step.
				GMod.WindowClosingCommon(this, this.m_cfgForm);
			}
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Plain F2 runs the same path as clicking Save; with Ctrl, Shift or Alt held it does
			// nothing.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(this.btnSave);
				e.Handled = true;
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// Nothing is written when nothing changed; the window stays open with an information
			// message.
			if (!this.IsChanged())
			{
				MsgBox.ShowInformation(Properties.Resources.Str00813, "");
			}
			else if (this.SaveSettings())
			{
				FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, base.Owner, false, 1000);
				// Setting DialogResult closes the dialog, and Window_Closing then skips the
				// unsaved-changes prompt because it is true.
				base.DialogResult = true;
			}
		}

		private bool InitControls()
		{
			// Grid columns follow the add-on flags; box_qty and pce_qty share the same box flag.
			this.dataGrid1.SetColumnHidden("const_name", !GVar.ConfigDB.AddonProjectManage);
			this.dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
			this.dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
			this.dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);
			this.dataGrid1.SetColumnHidden("percentprice", this.m_bizMode == BizMode.BUY);
			if (!GVar.ConfigDB.AddonBoxPrice)
			{
				this.dataGrid1.SetColumnHidden("box_price", true);
			}
			this.m_dtTableTabStop = new DataTable();
			// The tab-stop table must exist here because LoadSettings loads into it and IsChanged
			// reads it.
			this.m_helper.InitColumnTabStop(this.dataGrid1, this.m_dtTableTabStop);
			if (GVar.ConfigDB.AddonExpriation)
			{
				this.col_expriation_date_sale.Visible = true;
			}
			if (GVar.ConfigDB.AddonLotManage)
			{
				this.col_lot_code_sale.Visible = true;
			}
            if (GVar.ConfigDB.AddonSoltelio)
            {
                gpcargoinvoice.Visibility = Visibility.Visible;
            }
            else
            {
                gpcargoinvoice.Visibility = Visibility.Hidden;
            }
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				this.chkSpecialUpdate.Visibility = Visibility.Visible;
				this.chkInvnPeference.Visibility = Visibility.Visible;
			}

			// Stays null unless SetAddCursorMoveSettingColumn was called before the window loaded;
			// any other names in the array are ignored.
			if (this.addCursorMoveSettingColumn != null)
			{
				if (this.addCursorMoveSettingColumn.Contains("buyprice"))
				{
					this.col_buyprice.Visible = true;
				}
				if (this.addCursorMoveSettingColumn.Contains("cost_self"))
				{
					this.col_cost_self.Visible = true;
				}
			}
			// Must come after the column setup and before the lines below, because those read
			// values that are only known once loading is done.
			this.LoadSettings();
			// chkFirstIntenal is shown only while chkSkipPrnOpt is on; chkSkipPrnOpt_Click keeps
			// the same rule afterwards.
			if (this.chkSkipPrnOpt.IsChecked == true)
			{
				this.chkFirstIntenal.Visibility = Visibility.Visible;
			}
			else
			{
				this.chkFirstIntenal.Visibility = Visibility.Hidden;
			}
			if (this.cmbDivision.SelectedIndex == 0)
			{
				this.lblDivision.Visibility = Visibility.Hidden;
			}
			else
			{
				this.lblDivision.Visibility = Visibility.Visible;
			}
			// chkAutoPublish and chkRefreshAll each disable the other while checked. If both were
			// stored as checked, both start disabled, and neither can be unchecked here.
			if (this.chkAutoPublish.IsChecked == true)
			{
				this.chkRefreshAll.IsEnabled = false;
			}
			else
			{
				this.chkRefreshAll.IsEnabled = true;
			}
			if (this.chkRefreshAll.IsChecked == true)
			{
				this.chkAutoPublish.IsEnabled = false;
			}
			else
			{
				this.chkAutoPublish.IsEnabled = true;
			}
			// Shown only when the set-product add-on is on and the mode is SALE; otherwise it is
			// collapsed.
			this.spSetQtyShow.Visibility = (GVar.ConfigDB.AddonProductSet && this.m_bizMode == BizMode.SALE) ? Visibility.Visible : Visibility.Collapsed;
			return true;
		}

		private void LoadSettings()
		{
			this.m_helper.LoadSettingCheckBox(this.chkTabStop_VatType, "TabStop_세액구분", false);
			// Default tab stops are the pname, qty and price columns, separated by semicolons.
			this.m_helper.LoadSettingColumnTabStop(this.dataGrid1, this.m_dtTableTabStop, "MainGrid_TabStop2", "pname;qty;price", null);
			this.m_helper.LoadSettingCheckBox(this.chkShowStock, "재고표시", true);
			this.m_helper.LoadSettingCheckBox(this.chkKeepCust, "새전표거래처유지2", true);
			this.m_helper.LoadSettingCheckBox(this.chkCloseOpenedWin, "새창열때이전창닫기", false);
			this.m_helper.LoadSettingCheckBox(this.chkShowProfit, "전표이익률표시", false);
			this.m_helper.LoadSettingCheckBox(this.chkPNameAlert, "상품중복알림", false);
			this.m_helper.LoadSettingCheckBox(this.chkSkipPrnOpt, "명세표인쇄옵션생략", false);
			this.m_helper.LoadSettingCheckBox(this.chkEditNoMsg, "전표수정묻지않기", false);
			this.m_helper.LoadSettingCheckBox(this.chkFindKeepCust, "전표검색거래처유지", false);
			this.m_helper.LoadSettingCheckBox(this.chkMultiSelFocus, "다중등록후새줄포커스", false);
			this.m_helper.LoadSettingCheckBox(this.chkLockTotal, "합계입력잠금", false);
			this.m_helper.LoadSettingCheckBox(this.chkTodayMsg, "오늘자료등록확인", false);
			this.m_helper.LoadSettingComboBoxIndex(this.cmbStoreHouseDefault, "창고기본값", "0");
			// Only the option that belongs to the current mode is loaded. IsChanged compares it
			// under the same mode test, so an unloaded control's Tag is never cast.
			if (this.m_bizMode == BizMode.SALE)
			{
				this.m_helper.LoadSettingCheckBox(this.chkAutoBuyPrice, "매입가바로적용", false);
			}
			else if (this.m_bizMode == BizMode.BUY)
			{
				// Without edit rights the box is forced off and not loaded from config. In that
				// case IsChanged skips it, but SaveSettings still writes its unchecked state.
				if (!GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT, false, true, false))
				{
					this.chkAutoSalePrice.IsChecked = false;
				}
				else
				{
					this.m_helper.LoadSettingCheckBox(this.chkAutoSalePrice, "매출가바로적용", false);
				}
			}
			this.m_helper.LoadSettingCheckBox(this.chkAutoToday, "전표오늘일자자동입력", false);
			if (GVar.ConfigDB.AddonSoltelio)
			{
				// The long default note is used when nothing is stored yet. Tag is set from Text
				// so that IsChanged can compare against it.
				this.txtcargoinvoicebigo.Text = this.m_cfgForm.GetValue("화물송장비고", "상기 물품은 발주와 동시에 상.하차 등 운송과 관련된 모든 사항을 운송업체가 책임지고 처리한다.");
				this.txtcargoinvoicebigo.Tag = this.txtcargoinvoicebigo.Text;
			}
			this.m_helper.LoadSettingCheckBox(this.chkReceiptKeep, "명세서발행창유지", true);
			this.m_helper.LoadSettingCheckBox(this.chkCharge1, "실적담당에처리자입력", false);
			this.m_helper.LoadSettingCheckBox(this.chkSkipAllCustSum, "전체거래처집계생략", true);
			this.m_helper.LoadSettingCheckBox(this.chkAutoPublish, "입금등록시내부발행", false);
			this.m_helper.LoadSettingCheckBox(this.chkKeepFindWin, "검색창유지", false);
			this.m_helper.LoadSettingCheckBox(this.chkKeepMidx, "명세서발행후전표번호유지", false);
			this.m_helper.LoadSettingCheckBox(this.chkProfitPrice, "이익률단가기준", false);
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				this.m_helper.LoadSettingCheckBox(this.chkSpecialUpdate, "수정특수기능사용", false);
				this.m_helper.LoadSettingCheckBox(this.chkInvnPeference, "마이너스재고특수기능", false);
			}
			this.m_helper.LoadSettingCheckBox(this.chkPercentType, "%단가입력_체크", false);
			this.m_helper.LoadSettingComboBoxIndex(this.cmbPercentType, "%단가입력_콤보", "0");
			// The combo is usable only while its checkbox is on; chkPercentType_Click keeps this
			// in step.
			this.cmbPercentType.IsEnabled = this.chkPercentType.IsChecked.Value;
			this.m_helper.LoadSettingCheckBox(this.chkAutoCustMemo, "거래처메모창자동열기", false);
			this.m_helper.LoadSettingCheckBox(this.chkFocusCustMemo, "거래처메모창커서위치이동", true);
			this.m_helper.LoadSettingComboBoxIndex(this.cmbLastDealNumber, "마지막줄전표번호구하기", "0");
			this.m_helper.LoadSettingCheckBox(this.chkLockSupAmtVat, "부가세_공급가액잠금", false);
			// A stored value of "TRUE" (in any case, such as "True") makes "1" the fallback index
			// passed to the helper; any other value makes it "0". Saving writes the index back
			// under the same key.
			if (this.m_cfgForm.GetValue("전표일자별표기", "0").ToString().ToUpper() == "TRUE")
			{
				this.m_helper.LoadSettingComboBoxIndex(this.cmbDivision, "전표일자별표기", "1");
			}
			else
			{
				this.m_helper.LoadSettingComboBoxIndex(this.cmbDivision, "전표일자별표기", "0");
			}
			this.m_helper.LoadSettingCheckBox(this.chkLastReceiptDate, "마지막행(빈칸) 선택 시 마지막 거래일자로 명세서 발행", false);
			this.m_helper.LoadSettingCheckBox(this.chkCurBal, "현상계잔액보기", false);
			this.m_helper.LoadSettingCheckBox(this.chkTodayMonthMsg, "이번달자료등록확인", false);
			this.m_helper.LoadSettingCheckBox(this.chkKeepSlipValue, "전표등록시구분값유지", true);
			this.m_helper.LoadSettingCheckBox(this.chkCategotyVisible, "전표분류명표기", false);
			this.m_helper.LoadSettingCheckBox(this.chkFirstIntenal, "내부발행후선처리", true);
			this.m_helper.LoadSettingCheckBox(this.chkTaxCreateDate, "세금계산서작성일자조회", false);
			this.m_helper.LoadSettingCheckBox(this.chkCustUptEach, "거래처변경시개별전표선택", false);
			this.m_helper.LoadSettingCheckBox(this.chkUnRegProdName, "미등록상품명검색시입력상품명유지", false);

			this.m_helper.LoadSettingCheckBox(this.chkRefreshAll, "새전표새로고침", false);
			this.m_helper.LoadSettingCheckBox(this.chkRefreshLedge, "거래처검색시매출원장연동", false);
			this.m_helper.LoadSettingCheckBox(this.chkAccoutDayNotify, "전월미수금미결제알림처리", false);
			this.m_helper.LoadSettingCheckBox(this.chkCurBoxQty, "집계총수량내품재계산", false);
			// When this config option is on, the warehouse combo is still loaded and saved but
			// cannot be changed.
			if (GVar.ConfigDB.OptSetProdScode)
			{
				this.cmbStoreHouseDefault.IsEnabled = false;
			}
			else
			{
				this.cmbStoreHouseDefault.IsEnabled = true;
			}
			this.m_helper.LoadSettingCheckBox(this.chkSelectTotalHide, "하단집계숨김", false);
			this.m_helper.LoadSettingCheckBox(this.chkSetQtyShow, "세트상품가용재고표시", false);
		}

		private bool IsChanged()
		{
			// Checks run in the same order as loading and stop at the first difference. The order
			// changes only how many checks run, not the result.
			if ((bool)this.chkTabStop_VatType.Tag != this.chkTabStop_VatType.IsChecked)
			{
				return true;
			}
			// Any edit to the tab-stop table shows up as Modified on its first row.
			if (this.m_dtTableTabStop.Rows[0].RowState == DataRowState.Modified)
			{
				return true;
			}
			if ((bool)this.chkShowStock.Tag != this.chkShowStock.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkKeepCust.Tag != this.chkKeepCust.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkCloseOpenedWin.Tag != this.chkCloseOpenedWin.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkShowProfit.Tag != this.chkShowProfit.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkPNameAlert.Tag != this.chkPNameAlert.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkSkipPrnOpt.Tag != this.chkSkipPrnOpt.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkEditNoMsg.Tag != this.chkEditNoMsg.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkFindKeepCust.Tag != this.chkFindKeepCust.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkMultiSelFocus.Tag != this.chkMultiSelFocus.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkLockTotal.Tag != this.chkLockTotal.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkTodayMsg.Tag != this.chkTodayMsg.IsChecked)
			{
				return true;
			}
			if ((int)this.cmbStoreHouseDefault.Tag != this.cmbStoreHouseDefault.SelectedIndex)
			{
				return true;
			}
			if (this.m_bizMode == BizMode.SALE && (bool)this.chkAutoBuyPrice.Tag != this.chkAutoBuyPrice.IsChecked)
			{
				return true;
			}
			// Guarded by both mode and edit rights, so a box forced off without rights never
			// counts as a change.
			if ((this.m_bizMode == BizMode.BUY && GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT, false, true, false)) && (bool)this.chkAutoSalePrice.Tag != this.chkAutoSalePrice.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkAutoToday.Tag != this.chkAutoToday.IsChecked)
			{
				return true;
			}
			// The note is compared as text against the Tag set when it was loaded or last saved.
			if (GVar.ConfigDB.AddonSoltelio && this.txtcargoinvoicebigo.Tag.ToString() != this.txtcargoinvoicebigo.Text)
			{
				return true;
			}
			if ((bool)this.chkReceiptKeep.Tag != this.chkReceiptKeep.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkCharge1.Tag != this.chkCharge1.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkSkipAllCustSum.Tag != this.chkSkipAllCustSum.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkAutoPublish.Tag != this.chkAutoPublish.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkKeepFindWin.Tag != this.chkKeepFindWin.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkKeepMidx.Tag != this.chkKeepMidx.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkProfitPrice.Tag != this.chkProfitPrice.IsChecked)
			{
				return true;
			}
			// This pair is compared only under the same add-on flag used to load and save it.
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				if ((bool)this.chkSpecialUpdate.Tag != this.chkSpecialUpdate.IsChecked)
				{
					return true;
				}
				if ((bool)this.chkInvnPeference.Tag != this.chkInvnPeference.IsChecked)
				{
					return true;
				}
			}
			if ((bool)this.chkPercentType.Tag != this.chkPercentType.IsChecked)
			{
				return true;
			}
			// Combos store their loaded SelectedIndex as an int Tag; for example, a loaded index 2
			// changed to 0 counts as a change.
			if ((int)this.cmbPercentType.Tag != this.cmbPercentType.SelectedIndex)
			{
				return true;
			}
			if ((bool)this.chkAutoCustMemo.Tag != this.chkAutoCustMemo.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkFocusCustMemo.Tag != this.chkFocusCustMemo.IsChecked)
			{
				return true;
			}
			if ((int)this.cmbLastDealNumber.Tag != this.cmbLastDealNumber.SelectedIndex)
			{
				return true;
			}
			if ((bool)this.chkLockSupAmtVat.Tag != this.chkLockSupAmtVat.IsChecked)
			{
				return true;
			}
			if ((int)this.cmbDivision.Tag != this.cmbDivision.SelectedIndex)
			{
				return true;
			}
			if ((bool)this.chkLastReceiptDate.Tag != this.chkLastReceiptDate.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkCurBal.Tag != this.chkCurBal.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkTodayMonthMsg.Tag != this.chkTodayMonthMsg.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkKeepSlipValue.Tag != this.chkKeepSlipValue.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkCategotyVisible.Tag != this.chkCategotyVisible.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkFirstIntenal.Tag != this.chkFirstIntenal.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkTaxCreateDate.Tag != this.chkTaxCreateDate.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkCustUptEach.Tag != this.chkCustUptEach.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkUnRegProdName.Tag != this.chkUnRegProdName.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkRefreshAll.Tag != this.chkRefreshAll.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkRefreshLedge.Tag != this.chkRefreshLedge.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkAccoutDayNotify.Tag != this.chkAccoutDayNotify.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkCurBoxQty.Tag != this.chkCurBoxQty.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkSelectTotalHide.Tag != this.chkSelectTotalHide.IsChecked)
			{
				return true;
			}
			if ((bool)this.chkSetQtyShow.Tag != this.chkSetQtyShow.IsChecked)
			{
				return true;
			}
			return false;
		}

		private bool IsValid()
		{	
			// Always true, so SaveSettings continues straight to writing.
			bool result;
			result = true;
			return result;
		}

		/// <summary>
		/// Write order has no effect on the result. Each key is written on its own, and the Soltelio
		/// note and the Brameza pair only when their add-ons are on.
		/// </summary>
		private bool SaveSettings()
		{
			// If validation fails, nothing is written and btnSave_Click leaves the dialog open.
			if (!this.IsValid())
			{
				return false;
			}
			this.m_helper.SaveSettingCheckBox(this.chkTabStop_VatType, "TabStop_세액구분", null);
			this.m_helper.SaveSettingColumnTabStop(this.m_dtTableTabStop, "MainGrid_TabStop2", null);
			this.m_helper.SaveSettingCheckBox(this.chkShowStock, "재고표시", null);
			this.m_helper.SaveSettingCheckBox(this.chkKeepCust, "새전표거래처유지2", null);
			this.m_helper.SaveSettingCheckBox(this.chkCloseOpenedWin, "새창열때이전창닫기", null);
			this.m_helper.SaveSettingCheckBox(this.chkShowProfit, "전표이익률표시", null);
			this.m_helper.SaveSettingCheckBox(this.chkPNameAlert, "상품중복알림", null);
			this.m_helper.SaveSettingCheckBox(this.chkSkipPrnOpt, "명세표인쇄옵션생략", null);
			this.m_helper.SaveSettingCheckBox(this.chkEditNoMsg, "전표수정묻지않기", null);
			this.m_helper.SaveSettingCheckBox(this.chkFindKeepCust, "전표검색거래처유지", null);
			this.m_helper.SaveSettingCheckBox(this.chkMultiSelFocus, "다중등록후새줄포커스", null);
			this.m_helper.SaveSettingCheckBox(this.chkLockTotal, "합계입력잠금", null);
			this.m_helper.SaveSettingCheckBox(this.chkTodayMsg, "오늘자료등록확인", null);
			this.m_helper.SaveSettingComboBoxIndex(this.cmbStoreHouseDefault, "창고기본값", null);
			if (this.m_bizMode == BizMode.SALE)
			{
				this.m_helper.SaveSettingCheckBox(this.chkAutoBuyPrice, "매입가바로적용", null);
			}
			else if (this.m_bizMode == BizMode.BUY)
			{
				// In buy mode this runs even without edit rights, and then writes the forced-off
				// state.
				this.m_helper.SaveSettingCheckBox(this.chkAutoSalePrice, "매출가바로적용", null);
			}
			this.m_helper.SaveSettingCheckBox(this.chkAutoToday, "전표오늘일자자동입력", null);
			if (GVar.ConfigDB.AddonSoltelio)
			{
				// Written directly through the config manager, not the helper, so Tag is set by
				// hand to make this text the new baseline.
				this.m_cfgForm.SetValue("화물송장비고", this.txtcargoinvoicebigo.Text);
				this.txtcargoinvoicebigo.Tag = this.txtcargoinvoicebigo.Text;
			}
			this.m_helper.SaveSettingCheckBox(this.chkReceiptKeep, "명세서발행창유지", null);
			this.m_helper.SaveSettingCheckBox(this.chkCharge1, "실적담당에처리자입력", null);
			this.m_helper.SaveSettingCheckBox(this.chkSkipAllCustSum, "전체거래처집계생략", null);
			this.m_helper.SaveSettingCheckBox(this.chkAutoPublish, "입금등록시내부발행", null);
			this.m_helper.SaveSettingCheckBox(this.chkKeepFindWin, "검색창유지", null);
			this.m_helper.SaveSettingCheckBox(this.chkKeepMidx, "명세서발행후전표번호유지", null);
			this.m_helper.SaveSettingCheckBox(this.chkProfitPrice, "이익률단가기준", null);
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				this.m_helper.SaveSettingCheckBox(this.chkSpecialUpdate, "수정특수기능사용", null);
				this.m_helper.SaveSettingCheckBox(this.chkInvnPeference, "마이너스재고특수기능", null);
			}
			// Writes the combo before its checkbox, the reverse of the load order.
			this.m_helper.SaveSettingComboBoxIndex(this.cmbPercentType, "%단가입력_콤보", null);
			this.m_helper.SaveSettingCheckBox(this.chkPercentType, "%단가입력_체크", null);
			this.m_helper.SaveSettingCheckBox(this.chkAutoCustMemo, "거래처메모창자동열기", null);
			this.m_helper.SaveSettingCheckBox(this.chkFocusCustMemo, "거래처메모창커서위치이동", null);
			this.m_helper.SaveSettingComboBoxIndex(this.cmbLastDealNumber, "마지막줄전표번호구하기", null);
			this.m_helper.SaveSettingCheckBox(this.chkLockSupAmtVat, "부가세_공급가액잠금", null);
			this.m_helper.SaveSettingComboBoxIndex(this.cmbDivision, "전표일자별표기", null);
			this.m_helper.SaveSettingCheckBox(this.chkLastReceiptDate, "마지막행(빈칸) 선택 시 마지막 거래일자로 명세서 발행", null);
			this.m_helper.SaveSettingCheckBox(this.chkCurBal, "현상계잔액보기", null);
			this.m_helper.SaveSettingCheckBox(this.chkTodayMonthMsg, "이번달자료등록확인", null);
			this.m_helper.SaveSettingCheckBox(this.chkKeepSlipValue, "전표등록시구분값유지", null);
			this.m_helper.SaveSettingCheckBox(this.chkCategotyVisible, "전표분류명표기", null);
			this.m_helper.SaveSettingCheckBox(this.chkFirstIntenal, "내부발행후선처리", null);
			this.m_helper.SaveSettingCheckBox(this.chkTaxCreateDate, "세금계산서작성일자조회", null);
			this.m_helper.SaveSettingCheckBox(this.chkCustUptEach, "거래처변경시개별전표선택", null);
			this.m_helper.SaveSettingCheckBox(this.chkUnRegProdName, "미등록상품명검색시입력상품명유지", null);
			this.m_helper.SaveSettingCheckBox(this.chkRefreshAll, "새전표새로고침", null);
			this.m_helper.SaveSettingCheckBox(this.chkRefreshLedge, "거래처검색시매출원장연동", null);
			this.m_helper.SaveSettingCheckBox(this.chkAccoutDayNotify, "전월미수금미결제알림처리", null);
			this.m_helper.SaveSettingCheckBox(this.chkCurBoxQty, "집계총수량내품재계산", null);
			this.m_helper.SaveSettingCheckBox(this.chkSelectTotalHide, "하단집계숨김", null);
			this.m_helper.SaveSettingCheckBox(this.chkSetQtyShow, "세트상품가용재고표시", null);

			// Always true once IsValid passes; a failure inside the helper is not reported here.
			return true;
		}

		private void btnAutoPublish_Click(object sender, RoutedEventArgs e)
		{
			// Does nothing when the event args carry no routed event, for example on a call from
			// code with empty args.
			if (e.RoutedEvent == null)
			{
				return;
			}
			MsgBox.ShowInformation(Properties.Resources.Str12011, "");
		}

		private void chkPercentType_Click(object sender, RoutedEventArgs e)
		{
			if (e.RoutedEvent == null)
			{
				return;
			}
			// Keeps the combo's enabled state tied to the checkbox, the same rule LoadSettings
			// applies.
			this.cmbPercentType.IsEnabled = this.chkPercentType.IsChecked.Value;
		}

		private void chkSkipPrnOpt_Click(object sender, RoutedEventArgs e)
		{
			if (e.RoutedEvent == null)
			{
				return;
			}
			// Same visibility rule as in InitControls, applied again on every click.
			if (this.chkSkipPrnOpt.IsChecked == true)
			{
				this.chkFirstIntenal.Visibility = Visibility.Visible;
				return;
			}
			this.chkFirstIntenal.Visibility = Visibility.Hidden;
		}

		private void chkCustUptEach_MouseMove(object sender, MouseEventArgs e)
		{
			// Runs on every mouse move over the checkbox and passes the sender and a fixed
			// reference string to the common module.
			GMod.MsgDevelopmentNumber(sender, "#18489");
		}

		private void btnCustUptEach_Click(object sender, RoutedEventArgs e)
		{
			// Opens a fixed help address with the system's default handler for it.
			Process.Start("http://guide.example/manage/guide_view.php?code=78");
		}

		private void cmbDivision_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Ignored when nothing was selected before, as on the first selection during load;
			// InitControls sets the label for the loaded index itself.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
			// The label is hidden only for index 0 and shown for any other index.
			if (this.cmbDivision.SelectedIndex == 0)
			{
				this.lblDivision.Visibility = Visibility.Hidden;
			}
			else
			{
				this.lblDivision.Visibility = Visibility.Visible;
			}
		}

		private void btnRealBalnToDateInfo_Click(object sender, RoutedEventArgs e)
		{
			if (e.RoutedEvent == null)
			{
				return;
			}
			MsgBox.ShowInformation(Properties.Resources.Str14022, "");
		}

		private void chkUnRegProdName_MouseMove(object sender, MouseEventArgs e)
		{
			GMod.MsgDevelopmentNumber(sender, "#19275");
		}

		private void btnUnRegProdName_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Must be called before the window's Loaded event, because InitControls reads the array
		/// only once, during load.
		/// </summary>
		public void SetAddCursorMoveSettingColumn(string[] _addCursorMoveSettingColumn)
		{
			this.addCursorMoveSettingColumn = _addCursorMoveSettingColumn;
		}

		private void chkRefreshAll_Click(object sender, RoutedEventArgs e)
		{
			if (e.RoutedEvent == null)
			{
				return;
			}
			// One half of the mutual exclusion with chkAutoPublish set up in InitControls;
			// unchecking enables the other box again.
			if (this.chkRefreshAll.IsChecked == true)
			{
				this.chkAutoPublish.IsEnabled = false;
				return;
			}
			this.chkAutoPublish.IsEnabled = true;
		}

		private void chkAutoPublish_Click(object sender, RoutedEventArgs e)
		{
			if (e.RoutedEvent == null)
			{
				return;
			}
			// The other half: while auto publish is on, chkRefreshAll cannot be changed.
			if (this.chkAutoPublish.IsChecked == true)
			{
				this.chkRefreshAll.IsEnabled = false;
				return;
			}
			this.chkRefreshAll.IsEnabled = true;
		}

		private void chkRefreshLedge_MouseMove(object sender, MouseEventArgs e)
		{
			GMod.MsgDevelopmentNumber(sender, "#22053");
		}

		private void chkCurBoxQty_MouseMove(object sender, MouseEventArgs e)
		{
			GMod.MsgDevelopmentNumber(sender, "#22284");
		}

		private void btnSetQtyShowHelp_Click(object sender, RoutedEventArgs e)
		{
			// Shows a fixed information message with no guard on the routed event, unlike the
			// other help buttons.
			MsgBox.ShowInformation(Properties.Resources.Str14282, "");
		}
	}
}
