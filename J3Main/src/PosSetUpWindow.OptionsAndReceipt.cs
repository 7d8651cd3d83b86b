/*
 * Copies the POS setup window's option and receipt-printer controls into three stores, and loads
 * the receipt part back into the controls. The stores are m_cfgForm, GVar.ConfigDB and the
 * application's Settings.Default. SetMain and SetReceipt write checkbox states as the strings
 * "True" or "False", combo boxes as an index or selected value, and radio groups as codes "0", "1"
 * or "2". LoadReceipt reads the receipt keys back with fixed defaults for absent keys. SetMain
 * assigns Settings.Default properties without calling Save. In this file, Save runs only inside
 * SetReceipt, so those assignments reach disk when SetReceipt saves.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using System;
using System.Security.Cryptography;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using MjWpfForms;

namespace J3Main
{
	/// <summary>
	///     PosSetUpWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PosSetUpWindow
	{
		#region Public 프로그램 설정, 환경설정, 포스설정

		/// <summary>
		/// Writes every general POS option from the controls. The (bool) casts require each cast
		/// checkbox to hold true or false, because a null IsChecked cannot be unboxed.
		/// IsChecked.ToString() stores "True" or "False", and an empty string when IsChecked is
		/// null.
		/// </summary>
		private void SetMain()
		{
			// 퀵 고객 설정
			m_cfgForm.SetValue("POS_CCODE_" + GVar.LoginUser.OfficeCode, fbCustomer.Code);
			// The quick-customer code is stored in both m_cfgForm and ConfigDB under a key that
			// includes the login office code. For example, office "01" gives the key
			// "POS_CCODE_01", so each office keeps its own customer.
			GVar.ConfigDB.SetValue("POS_CCODE_" + GVar.LoginUser.OfficeCode, fbCustomer.Code);
			// These two flags and several others below go only to ConfigDB, not m_cfgForm.
			GVar.ConfigDB.SetValue("POS_CCODE_SET", chkLocalSet.IsChecked.ToString());
			GVar.ConfigDB.SetValue("POS_CCODE_NO_PT", chkPointYn.IsChecked.ToString());
			// Settings.Default holds this and the other per-machine flags in memory until Save is
			// called.
			J3Main.Properties.Settings.Default.POS_OpenCD = (bool) ChkOpenCD.IsChecked;

			m_cfgForm.SetValue("POS_삭제시묻지않기", chkNoQMsg.IsChecked.ToString());
			m_cfgForm.SetValue("POS_신규등록시묻지않기", chkNewSaleNoQust.IsChecked.ToString());
			m_cfgForm.SetValue("POS_재고보기", ChkViewStock.IsChecked.ToString());
			m_cfgForm.SetValue("POS_합계보기", ChkTotalView.IsChecked.ToString());
			m_cfgForm.SetValue("POS_카드결제로그남김", chkCRCardLodWrite.IsChecked.ToString());
			m_cfgForm.SetValue("POS_할인금액계산", chkAutoDC.IsChecked.ToString());
			m_cfgForm.SetValue("POS_미수금숨김", chkViewReceive.IsChecked.ToString());
			m_cfgForm.SetValue("POS_동일상품한건처리", chkSumQnt.IsChecked.ToString());
			J3Main.Properties.Settings.Default.POS_PosDisplay = (bool) ChkPosDisplay.IsChecked;
			J3Main.Properties.Settings.Default.POS_PosDisplay_Misu = (bool)ChkPosDisplay_Misu.IsChecked;
			m_cfgForm.SetValue("POS_고객표시화면포인트표시", ChkPosDisplay_Point.IsChecked.ToString());
			m_cfgForm.SetValue("POS_고객표시화면광고숨김", ChkPosDisplay_HideAD.IsChecked.ToString());
			m_cfgForm.SetValue("POS_고객변경시단가재계산", chkChangeCustomer.IsChecked.ToString());
			m_cfgForm.SetValue("POS_고객변경시경고메시지생략", chkEditCustMsg.IsChecked.ToString());
			m_cfgForm.SetValue("POS_입금액미수금포함", chkAddOutstanding.IsChecked.ToString());
			GVar.ConfigDB.SetValue("POS_할인기능숨김", chkDCview.IsChecked.ToString());
			m_cfgForm.SetValue("POS_고객유지", chkNewSaleBefore.IsChecked.ToString());
			m_cfgForm.SetValue("POS_바로저장사용", chkSaleDirectSave.IsChecked.ToString());
			m_cfgForm.SetValue("POS_특별단가저장묻지않기", chkSpecialPrice.IsChecked.ToString());
			m_cfgForm.SetValue("POS_세액재계산", chkVatTypeUse.IsChecked.ToString());
			m_cfgForm.SetValue("POS_종료시묻지않기", chkNoMsg.IsChecked.ToString());
			GVar.ConfigDB.SetValue("POS_SAVE_TAX", chkSaveTax.IsChecked.ToString());
			m_cfgForm.SetValue("POS_단가변경시할인계산안함", chkNoDc.IsChecked.ToString());
			m_cfgForm.SetValue("POS_시재확인시모든현금내역", chkSumTotalCash.IsChecked.ToString());
			m_cfgForm.SetValue("POS_현금통장결제시받은금액자동입력", chkDefaultInputAutoPrice.IsChecked.ToString());

            // The close action is stored as "0", "1" or "2" by the first checked radio button. If
            // none of the three is checked, the key is not written and the previous value stays.
            if ((bool)rdoClose1.IsChecked)
            {
                m_cfgForm.SetValue("POS_종료시처리", "0");
            }
            else if ((bool)rdoClose2.IsChecked)
            {
                m_cfgForm.SetValue("POS_종료시처리", "1");
            }
            else if ((bool)rdoClose3.IsChecked)
            {
                m_cfgForm.SetValue("POS_종료시처리", "2");
            }

            // Any state other than radiotaxType1 being checked, including null, stores "1".
            if ((bool)radiotaxType1.IsChecked)
            {
                m_cfgForm.SetValue("pos_misu_taxtype", "0");
            }
            else
            {
                m_cfgForm.SetValue("pos_misu_taxtype", "1");
            }

            J3Main.Properties.Settings.Default.POS_WindowFix = (bool) chkWindowFix.IsChecked;
			m_cfgForm.SetValue("POS_거스름돈메시지표시", chkChangeMes.IsChecked.ToString());
			m_cfgForm.SetValue("POS_거래번호순번사용", chkPosSeqYn.IsChecked.ToString());
			// Combo boxes store SelectedIndex as text, so "-1" is saved when nothing is selected.
			// The same holds for cmbIME and cmbProdSchLen.
			m_cfgForm.SetValue("POS_할인기준", cmbDCFieldView.SelectedIndex.ToString());
			m_cfgForm.SetValue("POS_외상처리시영수증출력안함", chkNotPrintRainCheck.IsChecked.ToString());
			m_cfgForm.SetValue("POS_결제시수량0개체크", chkCheckQntZero.IsChecked.ToString());
			m_cfgForm.SetValue("POS_다른pos보류건조회", chkSearchMyHoldData.IsChecked.ToString());
			m_cfgForm.SetValue("POS_미수금0원일때입금처리", chkMisuZeroReceive.IsChecked.ToString());
			m_cfgForm.SetValue("POS_상품검색란기본값설정", cmbIME.SelectedIndex.ToString());
			m_cfgForm.SetValue("로그인한 담당자를 주 담당자로 변경", chkChangeCharge.IsChecked.ToString());
			m_cfgForm.SetValue("POS_수량변경수량추가", chkAddQty.IsChecked.ToString());
			m_cfgForm.SetValue("POS_상품검색자릿수설정", cmbProdSchLen.SelectedIndex.ToString());
			m_cfgForm.SetValue("POS_받을금액에서사용포인트차감", chkAmountPoint.IsChecked.ToString());
			m_cfgForm.SetValue("POS_포스창비활성화상품표기", chkSearchPos.IsChecked.ToString());
			J3Main.Properties.Settings.Default.POS_UserLogo = (bool) chkPosLogoYn.IsChecked;
			m_cfgForm.SetValue("POS_상품검색후입력칸포커스", chkFocusInput.IsChecked.ToString());
			m_cfgForm.SetValue("POS_직전영수증선택발행", chkBeforeReceiptType.IsChecked.ToString());
			m_cfgForm.SetValue("POS_입금연결전표거래처수정가능", chkChangeCustNewSale.IsChecked.ToString());
			m_cfgForm.SetValue("POS_세트명으로기입", chkProdSetType.IsChecked.ToString());
			m_cfgForm.SetValue("POS_카드결제_영수증명세서보기", chkShowRcptBtn.IsChecked.ToString());
			m_cfgForm.SetValue("POS_임의상품_단가_재계산_제외", chkArbitraryProdReCalNot.IsChecked.ToString());

			// Written only when the office-customer-balance add-on is on. Otherwise the stored
			// value is left untouched.
			if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
			{
				m_cfgForm.SetValue("POS_사업장별_거래처_잔액_보기", chkOfficeCustomerBalanceShow.IsChecked.ToString());
			}
			GVar.ConfigDB.SetValue("POS_PC설정_제외한_설정_잠금", chk_lock_NotPCSetting.IsChecked.ToString());
			m_cfgForm.SetValue("POS_첫커서_거래처_이동", chkFirstCursorCustomer.IsChecked.ToString());

			// The passport-reader port is saved only when the tax-refund add-on is enabled. It
			// stores the combo's Text, not an index.
			if (GVar.ConfigDB.AddonTaxRefund)
			{
				m_cfgForm.SetValue("POS_여권리더기포트", cmbPort_PassPort.Text);
			}
			
			m_cfgForm.SetValue("POS_계산보류건거래처비교", chkSaleHoldCcode.IsChecked.ToString());
			m_cfgForm.SetValue("POS_더베스트페이_간편계산_외부스캐너사용", chkBestPaySimplePayScanner.IsChecked.ToString());

			// 더베스트 현금IC
			m_cfgForm.SetValue("POS_더베스트페이_현금IC사용", chkBestPay_Use_Money_IC.IsChecked.ToString());
			m_cfgForm.SetValue("POS_더베스트페이_현금IC사용_Type", cmbMoney_IC_Type.SelectedIndex.ToString());

			// 카드결제 승인방식 설정
			m_cfgForm.SetValue("POS_카드결제_승인방식_기본값_사용여부", chkDefaultCardApprovalType.IsChecked.ToString());
			// SelectedValue.ToString() needs an item to be selected in this combo and in
			// cmbTaxType below.
			m_cfgForm.SetValue("POS_카드결제_승인방식_기본값", cmbDefaultCardApprovalType.SelectedValue.ToString());

			m_cfgForm.SetValue("POS_임의상품_과세구분_기본값", cmbTaxType.SelectedValue.ToString());
		}

		/// <summary>
		/// Writes printer type, ports, baud rates, margins and receipt options, then saves
		/// Settings.Default at the end.
		/// </summary>
		private void SetReceipt()
		{
			// Print type is "0" or "1". If neither radio is checked, the earlier setting is kept.
			if ((bool) rdoPrintType1.IsChecked)
			{
				J3Main.Properties.Settings.Default.POS_PrintType = "0";
			}
			else if ((bool) rdoPrintType2.IsChecked)
			{
				J3Main.Properties.Settings.Default.POS_PrintType = "1";
			}
            
			// With multi-port enabled and the add-on present, ports and rates are handled by
			// savePortAndRate. Otherwise only the single receipt port and rate are taken from the
			// combos.
			if (J3Main.Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
			{
				savePortAndRate();
			}
			else
			{
				J3Main.Properties.Settings.Default.POS_ReceiptPort = cmbPort_R.Text.ToString();
				J3Main.Properties.Settings.Default.POS_ReceiptRate = cmbRate_R.Text.ToString();
			}
		

            // The box port and rate are stored whatever branch ran above.
            J3Main.Properties.Settings.Default.POS_BoxPort = cmbPort_M.Text.ToString();
			J3Main.Properties.Settings.Default.POS_BoxRate = cmbRate_M.Text.ToString();
            // The receipt printer name is saved only when one is selected. Settings are also saved
            // here, before the remaining values, and again at the end.
            if (cmbPrint_Setting.SelectedItem != null)
            {
                J3Main.Properties.Settings.Default.Printer_PosReceipt = cmbPrint_Setting.SelectedItem.ToString();
                J3Main.Properties.Settings.Default.Save();
            }
			J3Main.Properties.Settings.Default.POS_UpMargin = txtUpMargin.Text.ToString();
			J3Main.Properties.Settings.Default.POS_LeftMargin = txtLeftMargin.Text.ToString();

			// 영수증 양식
			m_cfgForm.SetValue("POS_영수증양식", cmbReceiptType.SelectedValue.ToString());

			// 영수증 상단제목
			m_cfgForm.SetValue("POS_영수증제목", txtPosBillTitle.Text.ToString());

			// Receipt counts are stored as typed text with no numeric check here. LoadReceipt
			// shows them back unchanged.
			m_cfgForm.SetValue("POS_영수증매수_고객용", txtCardNum1.Text.ToString());
			m_cfgForm.SetValue("POS_영수증매수_가맹점용", txtCardNum2.Text.ToString());
			m_cfgForm.SetValue("POS_영수증매수_카드사용", txtCardNum3.Text.ToString());
			m_cfgForm.SetValue("POS_간이영수증매수", txtCardSimpleNum.Text.ToString());
			m_cfgForm.SetValue("POS_현금영수증매수", txtCashNum.Text.ToString());
			m_cfgForm.SetValue("POS_카드영수증구분", chkCardBillType.IsChecked.ToString());
			m_cfgForm.SetValue("POS_영수증재발행1장출력", chkRePrint.IsChecked.ToString());
			m_cfgForm.SetValue("POS_영수증부가세정보", chkPrnVat.IsChecked.ToString());
			m_cfgForm.SetValue("POS_영수증포인트정보", chkPointListPrint.IsChecked.ToString());
			m_cfgForm.SetValue("POS_할인표시", chkPrintDc.IsChecked.ToString());
			m_cfgForm.SetValue("POS_2줄인쇄", chk2Line.IsChecked.ToString());
			m_cfgForm.SetValue("POS_2줄인쇄_상품명", chk2Line_OnlyPname.IsChecked.ToString());
			m_cfgForm.SetValue("POS_하단여백", txtBottomHeight.Text.ToString());
			m_cfgForm.SetValue("POS_반품영수증출력여부", chkReturnReceipt.IsChecked.ToString());
			m_cfgForm.SetValue("POS_인쇄매수매번묻기", chkReceiptNumAskYn.IsChecked.ToString());
			m_cfgForm.SetValue("POS_거래순번인쇄", chkPrintOrderNumber.IsChecked.ToString());
			m_cfgForm.SetValue("POS_거래명세표발행", chkReceipt.IsChecked.ToString());
			m_cfgForm.SetValue("POS_카드영수증출력여부", chkCheckPrintCard.IsChecked.ToString());
			m_cfgForm.SetValue("POS_영수증_할인금액제외", chkPrintNotIncludeDisCount.IsChecked.ToString());
			m_cfgForm.SetValue("POS_거래처메모활성화_자동", chkAutoCustMemo.IsChecked.ToString());
			m_cfgForm.SetValue("POS_KSNET_카카오페이사용", chkKaKao.IsChecked.ToString());
			// The parse round-trips SelectedIndex, so POS_Line holds the index, or -1 when nothing
			// is selected. LoadReceipt assigns it back to SelectedIndex.
			J3Main.Properties.Settings.Default.POS_Line = int.Parse(cmbPrintLine.SelectedIndex.ToString());
			
			J3Main.Properties.Settings.Default.Save();
		}

		/// <summary>
		/// Fills the receipt controls from Settings.Default and m_cfgForm. It mirrors the keys
		/// SetReceipt writes, using defaults when a key is absent.
		/// </summary>
		private void LoadReceipt()
		{
			var determinePrintType = J3Main.Properties.Settings.Default.POS_PrintType;
			// A stored value other than "0" or "1" leaves both radios as they are before
			// SetPrintType runs.
			if (determinePrintType == "0") { rdoPrintType1.IsChecked = true; }
			else if (determinePrintType == "1") { rdoPrintType2.IsChecked = true; }

			SetPrintType();

			cmbPort_R.Text = J3Main.Properties.Settings.Default.POS_ReceiptPort;
			cmbRate_R.Text = J3Main.Properties.Settings.Default.POS_ReceiptRate;
			cmbPort_M.Text = J3Main.Properties.Settings.Default.POS_BoxPort;
			cmbRate_M.Text = J3Main.Properties.Settings.Default.POS_BoxRate;

			// If the stored form value matches no item, SelectedValue stays null. The key is then
			// reset to "1" and selected again. If "1" is also not an item, the combo remains
			// empty.
			cmbReceiptType.SelectedValue = m_cfgForm.GetValue("POS_영수증양식", "1");

			if (cmbReceiptType.SelectedValue == null)
			{
				m_cfgForm.SetValue("POS_영수증양식", "1");
				cmbReceiptType.SelectedValue = m_cfgForm.GetValue("POS_영수증양식", "1");
			}

			txtUpMargin.Text = J3Main.Properties.Settings.Default.POS_UpMargin;
			txtLeftMargin.Text = J3Main.Properties.Settings.Default.POS_LeftMargin;
			txtPosBillTitle.Text = m_cfgForm.GetValue("POS_영수증제목", "");
			// Defaults when absent are 1 customer copy, 1 merchant copy, 0 card-company copies, 1
			// simple receipt and 2 cash receipts.
			txtCardNum1.Text = m_cfgForm.GetValue("POS_영수증매수_고객용", "1");
			txtCardNum2.Text = m_cfgForm.GetValue("POS_영수증매수_가맹점용", "1");
			txtCardNum3.Text = m_cfgForm.GetValue("POS_영수증매수_카드사용", "0");
			txtCardSimpleNum.Text = m_cfgForm.GetValue("POS_간이영수증매수", "1");
			txtCashNum.Text = m_cfgForm.GetValue("POS_현금영수증매수", "2");

			// From here through 2-line printing, any stored value other than "False" checks the
			// box. For example, the empty string saved for a null IsChecked loads as checked.
			if (m_cfgForm.GetValue("POS_카드영수증구분", false.ToString()) == false.ToString())
			{
				chkCardBillType.IsChecked = false;
			}
			else
			{
				chkCardBillType.IsChecked = true;
			}

			if (m_cfgForm.GetValue("POS_영수증재발행1장출력", false.ToString()) == false.ToString())
			{
				chkRePrint.IsChecked = false;
			}
			else
			{
				chkRePrint.IsChecked = true;
			}

			if (m_cfgForm.GetValue("POS_영수증부가세정보", false.ToString()) == false.ToString())
			{
				chkPrnVat.IsChecked = false;
			}
			else
			{
				chkPrnVat.IsChecked = true;
			}

			if (m_cfgForm.GetValue("POS_영수증포인트정보", false.ToString()) == false.ToString())
			{
				chkPointListPrint.IsChecked = false;
			}
			else
			{
				chkPointListPrint.IsChecked = true;
			}

			if (m_cfgForm.GetValue("POS_할인표시", false.ToString()) == false.ToString())
			{
				chkPrintDc.IsChecked = false;
			}
			else
			{
				chkPrintDc.IsChecked = true;
			}

			if (m_cfgForm.GetValue("POS_2줄인쇄", false.ToString()) == false.ToString())
			{
				chk2Line.IsChecked = false;
			}
			else
			{
				chk2Line.IsChecked = true;
			}

			// 2줄 인쇄시에 상품명만 표시 POS_2줄인쇄_상품명
			if (chk2Line.IsChecked == true)
			{
				// The product-name-only option is read only when 2-line printing is on. Otherwise
				// the box is disabled and cleared. It is never re-enabled in this method.
				if (m_cfgForm.GetValue("POS_2줄인쇄_상품명", false.ToString()) == false.ToString())
				{
					chk2Line_OnlyPname.IsChecked = false;
				}
				else
				{
					chk2Line_OnlyPname.IsChecked = true;
				}
			}
			else
			{
				chk2Line_OnlyPname.IsEnabled = false;
				chk2Line_OnlyPname.IsChecked = false;
			}

			// The default is "True", so a missing key loads this box as checked.
			if (m_cfgForm.GetValue("POS_영수증_할인금액제외", true.ToString()).Equals(true.ToString()) == true)
			{
				chkPrintNotIncludeDisCount.IsChecked = true;
			}
			else
			{
				chkPrintNotIncludeDisCount.IsChecked = false;
			}

			txtBottomHeight.Text = m_cfgForm.GetValue("POS_하단여백", "0");

			// This also defaults to checked when the key is absent.
			if (m_cfgForm.GetValue("POS_반품영수증출력여부", true.ToString()) == true.ToString())
			{
				chkReturnReceipt.IsChecked = true;
			}
			else
			{
				chkReturnReceipt.IsChecked = false;
			}

			// From here on, only the exact string "True" checks the box. The default "False" and
			// any other value, including an empty string, leave it unchecked.
			if (m_cfgForm.GetValue("POS_카드영수증출력여부", false.ToString()) == true.ToString())
			{
				chkCheckPrintCard.IsChecked = true;
			}
			else
			{
				chkCheckPrintCard.IsChecked = false;
			}

			if (m_cfgForm.GetValue("POS_인쇄매수매번묻기", false.ToString()) == true.ToString())
			{
				chkReceiptNumAskYn.IsChecked = true;
			}
			else
			{
				chkReceiptNumAskYn.IsChecked = false;
			}

			if (m_cfgForm.GetValue("POS_거래순번인쇄", false.ToString()) == true.ToString())
			{
				chkPrintOrderNumber.IsChecked = true;
			}
			else
			{
				chkPrintOrderNumber.IsChecked = false;
			}

			if (m_cfgForm.GetValue("POS_거래명세표발행", false.ToString()) == true.ToString())
			{
				chkReceipt.IsChecked = true;
			}
			else
			{
				chkReceipt.IsChecked = false;
			}

			if (m_cfgForm.GetValue("POS_거래처메모활성화_자동", false.ToString()) == true.ToString())
			{
				chkAutoCustMemo.IsChecked = true;
			}
			else
			{
				chkAutoCustMemo.IsChecked = false;
			}

			if (m_cfgForm.GetValue("POS_KSNET_카카오페이사용", false.ToString()) == true.ToString())
			{
				chkKaKao.IsChecked = true;
			}
			else
			{
				chkKaKao.IsChecked = false;
			}

			// For any database user other than the two listed, KakaoPay is forced off and hidden.
			// The false value is written back to m_cfgForm on every load, overwriting what
			// SetReceipt stored.
			if (!GVar.Db.DbUser.Equals("sampleuser1") && !GVar.Db.DbUser.Equals("sampleuser2"))
			{
				chkKaKao.IsChecked = false;
				chkKaKao.Visibility = Visibility.Collapsed;
				m_cfgForm.SetValue("POS_KSNET_카카오페이사용", chkKaKao.IsChecked.ToString());
			}

			// Multi-port controls and the second and third receipt ports are handled only with
			// this add-on. Without it they keep whatever state the window gave them.
			if (GVar.ConfigDB.AddonZalletra563Yn)
			{
				// The multi-port panel takes the window's own Visibility value instead of a fixed
				// one.
				dck_OpenMultiPort.Visibility = this.Visibility;
                // 멀티포트 설정 여부 확인
				chkOpenMultiPort.IsChecked = (J3Main.Properties.Settings.Default.POS_OpenMultiPort);
				// 멀티포트 사용 포트 2~3번째 항목 가져오기
				if (chkOpenMultiPort.IsChecked == true)
				{
					dck_P2Type_3.Visibility = Visibility.Visible;
					dck_P2Type_4.Visibility  = Visibility.Visible;
					dck_P2Type_5.Visibility = Visibility.Visible;
					dck_P2Type_6.Visibility = Visibility.Visible;

					// The test-print dock spans 4 grid rows when the extra port rows are shown,
					// and 2 when they are collapsed.
					Grid.SetRowSpan(dckTestPrint, 4);
				}
				else
				{
					dck_P2Type_3.Visibility = Visibility.Collapsed;
					dck_P2Type_4.Visibility = Visibility.Collapsed;
					dck_P2Type_5.Visibility = Visibility.Collapsed;
					dck_P2Type_6.Visibility = Visibility.Collapsed;

					Grid.SetRowSpan(dckTestPrint, 2);
				}

                cmbPort_R2.Text = J3Main.Properties.Settings.Default.POS_ReceiptPort2;
                cmbPort_R3.Text = J3Main.Properties.Settings.Default.POS_ReceiptPort3;
                cmbRate_R2.Text = J3Main.Properties.Settings.Default.POS_ReceiptRate2;
				cmbRate_R3.Text = J3Main.Properties.Settings.Default.POS_ReceiptRate3;
            }

			// POS_Line is the combo index that SetReceipt stored.
			cmbPrintLine.SelectedIndex = J3Main.Properties.Settings.Default.POS_Line;
        }
		#endregion
	}
}
