/*
 * Loads the POS setup window's controls from stored settings, and switches the printer-type
 * panels. LoadMain reads three sources: the per-form config m_cfgForm, the shared GVar.ConfigDB,
 * and the application's Settings.Default. Most flags are stored as text and compared against
 * bool.ToString() ("True"/"False"), and several controls are enabled, hidden or filled only for
 * admins or when an addon flag is on. LoadMain also subscribes ChkChangeCustNewSale_Click, so
 * toggling that box afterwards shows an explanatory message. SetPrintType shows the dock panels
 * for one printer type and hides the other's, based on rdoPrintType1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// PosSetUpWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosSetUpWindow : Window
    {
        void LoadMain()
        {
            //메인 사업장
            chkLocalSet.IsChecked = (GVar.ConfigDB.GetValue(DbObject.Configs.POS_CCODE_SET, false.ToString()) == false.ToString()) ? false : true;
            //포인트적립 사용 설정
            chkPointYn.IsChecked = (GVar.ConfigDB.GetValue(DbObject.Configs.POS_CCODE_NO_PT, false.ToString()) == false.ToString()) ? false : true;

            // An empty code means no base customer is set, and the customer picker is left as it
            // is.
            string posBaseCCode = DbObject.CustomersTable.GetPosBaseCCode();
            if (posBaseCCode != "")
            {
                string sBaseCompanyName = string.Empty;
                // The customer-search window's user option picks which column to show, comp_name
                // or comp_alias; bool.Parse throws if that option holds anything but a true/false
                // word.
                if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString())) == true)
                {
                    // int.Parse turns the code into a number before it is joined into the SQL
                    // text, so a non-numeric code throws a FormatException here instead of
                    // reaching the query.
                    sBaseCompanyName = GVar.Db.ExecuteScalar("SELECT comp_name FROM customers WHERE code = " + int.Parse(posBaseCCode), false);
                }
                else
                {
                    sBaseCompanyName = GVar.Db.ExecuteScalar("SELECT comp_alias FROM customers WHERE code = " + int.Parse(posBaseCCode), false);
                }

                // The picker receives both the code and the looked-up name, so it can show the
                // name without searching again.
                fbCustomer.SetTextCode(posBaseCCode, sBaseCompanyName);
            }

            // The cash-drawer flag comes from the local application settings, so it is per
            // machine, not per database.
            if (J3Main.Properties.Settings.Default.POS_OpenCD == false)
            {
                ChkOpenCD.IsChecked = false;
            }
            else
            {
                ChkOpenCD.IsChecked = true;
            }

            // The flags from here down default to "False" and are read from the per-form config,
            // except where GVar.ConfigDB is named.
            chkNoQMsg.IsChecked = (m_cfgForm.GetValue(DbObject.SettingsFormPosConfigs.POS_삭제시묻지않기, false.ToString()) == false.ToString()) ? false : true;
            chkNewSaleNoQust.IsChecked = (m_cfgForm.GetValue(DbObject.SettingsFormPosConfigs.POS_신규등록시묻지않기, false.ToString()) == false.ToString()) ? false : true;
            ChkViewStock.IsChecked = (m_cfgForm.GetValue(DbObject.SettingsFormPosConfigs.POS_재고보기, false.ToString()) == false.ToString()) ? false : true;
            ChkTotalView.IsChecked = (m_cfgForm.GetValue(DbObject.SettingsFormPosConfigs.POS_합계보기, false.ToString()) == false.ToString()) ? false : true;
            chkCRCardLodWrite.IsChecked = (m_cfgForm.GetValue(DbObject.SettingsFormPosConfigs.POS_카드결제로그남김, false.ToString()) == false.ToString()) ? false : true;
            chkAutoDC.IsChecked = (m_cfgForm.GetValue(DbObject.SettingsFormPosConfigs.POS_할인금액계산, false.ToString()) == false.ToString()) ? false : true;
            chkViewReceive.IsChecked = (m_cfgForm.GetValue(DbObject.SettingsFormPosConfigs.POS_미수금숨김, false.ToString()) == false.ToString()) ? false : true;
            chkSumQnt.IsChecked = (m_cfgForm.GetValue("POS_동일상품한건처리", false.ToString()) == false.ToString()) ? false : true;
            chkNoDc.IsChecked = (m_cfgForm.GetValue("POS_단가변경시할인계산안함", false.ToString()) == false.ToString()) ? false : true;
            chkSumTotalCash.IsChecked = (m_cfgForm.GetValue("POS_시재확인시모든현금내역", false.ToString()) == false.ToString()) ? false : true;
            if (J3Main.Properties.Settings.Default.POS_PosDisplay == false)
            {
                ChkPosDisplay.IsChecked = false;
            }
            else
            {
                ChkPosDisplay.IsChecked = true;
            }

            if (J3Main.Properties.Settings.Default.POS_PosDisplay_Misu == false)
            {
                ChkPosDisplay_Misu.IsChecked = false;
            }
            else
            {
                ChkPosDisplay_Misu.IsChecked = true;
            }

            ChkPosDisplay_Point.IsChecked = (m_cfgForm.GetValue(DbObject.SettingsFormPosConfigs.POS_고객표시화면포인트표시, false.ToString()) == false.ToString()) ? false : true;
            ChkPosDisplay_HideAD.IsChecked = (m_cfgForm.GetValue(DbObject.SettingsFormPosConfigs.POS_고객표시화면광고숨김, false.ToString()) == false.ToString()) ? false : true;
            // This flag is inverted: it defaults to "True" and is checked only by the exact text
            // "True", so a missing key checks it and any other text unchecks it.
            chkDefaultInputAutoPrice.IsChecked = (m_cfgForm.GetValue(DbObject.SettingsFormPosConfigs.POS_현금통장결제시받은금액자동입력, true.ToString()) == true.ToString()) ? true : false;
            chkChangeCustomer.IsChecked = (m_cfgForm.GetValue("POS_고객변경시단가재계산", false.ToString()) == false.ToString()) ? false : true;
            chkEditCustMsg.IsChecked = (m_cfgForm.GetValue("POS_고객변경시경고메시지생략", false.ToString()) == false.ToString()) ? false : true;
            chkAddOutstanding.IsChecked = (m_cfgForm.GetValue(DbObject.SettingsFormPosConfigs.POS_입금액미수금포함, false.ToString()) == false.ToString()) ? false : true;
            // The hide-discount flag is read from the shared ConfigDB, unlike its neighbours, so
            // it applies to every POS that uses the database.
            chkDCview.IsChecked = (GVar.ConfigDB.GetValue("POS_할인기능숨김", false.ToString()) == false.ToString()) ? false : true;
            chkNewSaleBefore.IsChecked = (m_cfgForm.GetValue("POS_고객유지", false.ToString()) == false.ToString()) ? false : true;
            chkSaleDirectSave.IsChecked = (m_cfgForm.GetValue("POS_바로저장사용", false.ToString()) == false.ToString()) ? false : true;
            chkSpecialPrice.IsChecked = (m_cfgForm.GetValue("POS_특별단가저장묻지않기", false.ToString()) == false.ToString()) ? false : true;
            chkSaveTax.IsChecked = (GVar.ConfigDB.GetValue(DbObject.Configs.POS_SAVE_TAX, false.ToString()) == false.ToString()) ? false : true;
            chkVatTypeUse.IsChecked = (m_cfgForm.GetValue("POS_세액재계산", false.ToString()) == false.ToString()) ? false : true;
            chkNoMsg.IsChecked = (m_cfgForm.GetValue("POS_종료시묻지않기", false.ToString()) == false.ToString()) ? false : true;

            // Only admins or office admins may edit the three flags kept in the shared ConfigDB;
            // other users see the loaded values but cannot change them.
            if (GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                chkDCview.IsEnabled = true;
                chkSaveTax.IsEnabled = true;
                chkLocalSet.IsEnabled = true;
            }
            else
            {
                chkDCview.IsEnabled = false;
                chkSaveTax.IsEnabled = false;
                chkLocalSet.IsEnabled = false;
            }


            // The close action is stored as "0", "1" or "2" and defaults to "1"; any other value
            // checks none of the three radios here.
            string s = m_cfgForm.GetValue("POS_종료시처리", "1");
            if (s == "0")
            {
                rdoClose1.IsChecked = true;
            }
            else if (s == "1")
            {
                rdoClose2.IsChecked = true;
            }
            else if (s == "2")
            {
                rdoClose3.IsChecked = true;
            }

            // Only "0" selects the first tax-type radio; the default "1" and any other value
            // select the second.
            if (m_cfgForm.GetValue("pos_misu_taxtype", "1").Equals("0"))
            {
                radiotaxType1.IsChecked = true;
            }
            else
            {
                radiotaxType2.IsChecked = true;
            }

            // 일괄DC적용방식 : 품목별, 전체금액
            if (GVar.ConfigDB.GetValue("일괄DC적용방식", "0").ToString() == "0")
            {
                // Mode "0" (the default) shows the discount-field toggle, its button and the
                // discount-basis combo; any other mode hides them but keeps their layout space,
                // because Hidden is used, not Collapsed.
                chkDCFieldview.IsChecked = true;
                btnH_DCFieldView.Visibility = System.Windows.Visibility.Visible;
                cmbDCFieldView.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                chkDCFieldview.IsChecked = false;
                btnH_DCFieldView.Visibility = System.Windows.Visibility.Hidden;
                cmbDCFieldView.Visibility = System.Windows.Visibility.Hidden;
            }

            chkWindowFix.IsChecked = (J3Main.Properties.Settings.Default.POS_WindowFix == false) ? false : true;
            chkChangeMes.IsChecked = (m_cfgForm.GetValue("POS_거스름돈메시지표시", false.ToString()) == false.ToString()) ? false : true;

            chkPosSeqYn.Visibility = System.Windows.Visibility.Visible;
            chkPosSeqYn.IsChecked = (m_cfgForm.GetValue("POS_거래번호순번사용", false.ToString()) == false.ToString()) ? false : true;

            // int.Parse throws if the stored discount basis is not an integer; the default "0"
            // selects the first item.
            cmbDCFieldView.SelectedIndex = int.Parse(m_cfgForm.GetValue("POS_할인기준", "0").ToString());

            // When both the addon tool and the customer-search limit are active, the base-customer
            // picker is locked after it has been filled above.
            if (GVar.ConfigDB.AddonToolSmart && GVar.Auth.CustomerSearchLimit)
            {
                fbCustomer.IsEnabled = false;
            }

            chkNotPrintRainCheck.IsChecked = (m_cfgForm.GetValue("POS_외상처리시영수증출력안함", false.ToString()) == false.ToString()) ? false : true;
            chkCheckQntZero.IsChecked = (m_cfgForm.GetValue("POS_결제시수량0개체크", false.ToString()) == false.ToString()) ? false : true;
            // This default is "True" but the comparison is with "False", so a missing key checks
            // the box and only the exact text "False" unchecks it.
            chkSearchMyHoldData.IsChecked = (m_cfgForm.GetValue("POS_다른pos보류건조회", true.ToString()) == false.ToString()) ? false : true;
            chkMisuZeroReceive.IsChecked = (m_cfgForm.GetValue("POS_미수금0원일때입금처리", false.ToString()) == false.ToString()) ? false : true;
            chkChangeCharge.IsChecked = (m_cfgForm.GetValue("로그인한 담당자를 주 담당자로 변경", false.ToString()) == false.ToString()) ? false : true;
            chkAddQty.IsChecked = (m_cfgForm.GetValue("POS_수량변경수량추가", false.ToString()) == false.ToString()) ? false : true;
            // Both search combos default to index 2; int.Parse throws on non-numeric stored text.
            cmbIME.SelectedIndex = int.Parse(m_cfgForm.GetValue("POS_상품검색란기본값설정", "2"));
            cmbProdSchLen.SelectedIndex = int.Parse(m_cfgForm.GetValue("POS_상품검색자릿수설정", "2"));

            chkAmountPoint.IsChecked = (m_cfgForm.GetValue("POS_받을금액에서사용포인트차감", false.ToString()) == false.ToString()) ? false : true;

            // With the addon off, the whole panel is collapsed and its checkbox is not loaded, so
            // it keeps its XAML state.
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                dpSearchPos.Visibility = System.Windows.Visibility.Visible;
                chkSearchPos.IsChecked = (m_cfgForm.GetValue("POS_포스창비활성화상품표기", false.ToString()) == false.ToString()) ? false : true;
            }
            else
            {
                dpSearchPos.Visibility = System.Windows.Visibility.Collapsed;
            }

            chkPosLogoYn.IsChecked = (J3Main.Properties.Settings.Default.POS_UserLogo == false) ? false : true;
            chkFocusInput.IsChecked = (m_cfgForm.GetValue("POS_상품검색후입력칸포커스", false.ToString()) == false.ToString()) ? false : true;

            chkBeforeReceiptType.IsChecked = (m_cfgForm.GetValue("POS_직전영수증선택발행", false.ToString()) == false.ToString()) ? false : true;

            // Same pattern as above: defaults to checked, and only the exact text "False" unchecks
            // it.
            chkChangeCustNewSale.IsChecked = (m_cfgForm.GetValue("POS_입금연결전표거래처수정가능", true.ToString()) == false.ToString()) ? false : true;
            chkChangeCustNewSale.Content = "입금처리된 전표 거래처 변경시\n새전표로 진행";
            // Each call to LoadMain adds one more subscription to this Click event.
            chkChangeCustNewSale.Click += new RoutedEventHandler(ChkChangeCustNewSale_Click);

            // Defaults to checked; only "False" unchecks.
            chkProdSetType.IsChecked = (m_cfgForm.GetValue("POS_세트명으로기입", true.ToString()) == false.ToString()) ? false : true;
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                // Read only under the same addon flag; otherwise the box keeps its XAML state.
                chkShowRcptBtn.IsChecked = (m_cfgForm.GetValue("POS_카드결제_영수증명세서보기", true.ToString()) == false.ToString()) ? false : true;
            }

            // 임의상품 단가 재계산 제외
            chkArbitraryProdReCalNot.IsChecked = bool.Parse(m_cfgForm.GetValue("POS_임의상품_단가_재계산_제외", false.ToString()));
            // The exclusion is editable only while re-pricing on customer change is checked; a
            // null IsChecked counts as unchecked.
            chkArbitraryProdReCalNot.IsEnabled = chkChangeCustomer.IsChecked ?? false;

            // 사업장별 잔액보기
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true)
            {
                // bool.Parse throws on stored text that is not a true/false word; the key is read
                // only when the office balance addon is on.
                chkOfficeCustomerBalanceShow.IsChecked = bool.Parse(m_cfgForm.GetValue("POS_사업장별_거래처_잔액_보기", false.ToString()));
            }

            //PC설정 제외 설정 잠금, Yn 체크됨 + 관리자권한X시에 유저는 설정창에서 조회 및 저장 불가 + chk_lock_NotPCSetting 사용불가
            chk_lock_NotPCSetting.IsChecked = (GVar.ConfigDB.GetValue("POS_PC설정_제외한_설정_잠금", false.ToString()) == false.ToString()) ? false : true;
            //첫커서 거래처 이동
            chkFirstCursorCustomer.IsChecked = bool.Parse(m_cfgForm.GetValue("POS_첫커서_거래처_이동", false.ToString()));
            //고객이 변경 시 보류건 우선 조회 비교 여부
            chkSaleHoldCcode.IsChecked = bool.Parse(m_cfgForm.GetValue("POS_계산보류건거래처비교", false.ToString()));

            // The lock flag was loaded just above, so the branch below acts on the stored value.
            if (GVar.LoginUser.IsAdminOrOfficeAdmin)
            {
                //PC설정 제외 설정 잠금
                chk_lock_NotPCSetting.IsEnabled = true;
                chk_lock_NotPCSetting.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // For non-admins, the lock checkbox is disabled and collapsed, so they can neither
                // see nor change it; the stored lock state is passed on to UpdateSetting instead.
                chk_lock_NotPCSetting.IsEnabled = false;
                chk_lock_NotPCSetting.Visibility = System.Windows.Visibility.Collapsed;
                //권한체크후 true이면 update가 안되도록 설정합니다. 
                if (chk_lock_NotPCSetting.IsChecked == true)
                {   //상점에서 pc지정용인 경우
                    UpdateSetting(false);
                }
                else
                { //상점에 소유하고있는 pc인 경우
                    UpdateSetting(true);
                }
            }

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                // The passport reader port is loaded only with the tax-refund addon, and defaults
                // to COM1.
                cmbPort_PassPort.Text = m_cfgForm.GetValue("POS_여권리더기포트", "COM1");
            }

            // These BestPay flags use bool.Parse, so stored text other than a true/false word
            // throws.
            chkBestPaySimplePayScanner.IsChecked = bool.Parse(m_cfgForm.GetValue("POS_더베스트페이_간편계산_외부스캐너사용", false.ToString()));
            chkBestPay_Use_Money_IC.IsChecked = bool.Parse(m_cfgForm.GetValue("POS_더베스트페이_현금IC사용", false.ToString()));
            // Convert.ToInt32 throws on non-numeric text; the default "0" selects the first
            // cash-IC type.
            cmbMoney_IC_Type.SelectedIndex = Convert.ToInt32(m_cfgForm.GetValue("POS_더베스트페이_현금IC사용_Type", "0"));
            // The type combo starts enabled only when cash IC is on; a null IsChecked counts as
            // off.
            if (chkBestPay_Use_Money_IC.IsChecked == true)
            {
                cmbMoney_IC_Type.IsEnabled = true;
            }
            else
            {
                cmbMoney_IC_Type.IsEnabled = false;
            }

            // 카드결제 승인방식
            List<KeyValuePair<int, string>> cardApprovalType = new List<KeyValuePair<int, string>>();
            // The integer keys 0 and 1 are the values the stored default approval type is matched
            // against below.
            cardApprovalType.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02667));
            cardApprovalType.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str02668));
            cmbDefaultCardApprovalType.ItemsSource = cardApprovalType;

            // The use-default flag and the default approval type are stored as separate keys.
            chkDefaultCardApprovalType.IsChecked = bool.Parse(m_cfgForm.GetValue("POS_카드결제_승인방식_기본값_사용여부", false.ToString()));
            // The stored value is turned into an int, so a stored "1" selects the entry with key
            // 1.
            cmbDefaultCardApprovalType.SelectedValue = GMod.ConvertToInt(m_cfgForm.GetValue("POS_카드결제_승인방식_기본값", "0"));
            // The arbitrary-product tax type defaults to 1; this combo's items are not filled
            // here.
            cmbTaxType.SelectedValue = GMod.ConvertToInt(m_cfgForm.GetValue("POS_임의상품_과세구분_기본값", "1"));
        }

        /// <summary>
        /// Shows what the new checkbox state means: checked turns a paid slip into a new slip when
        /// its customer changes; unchecked moves the lines to the new customer.
        /// </summary>
        private void ChkChangeCustNewSale_Click(object sender, RoutedEventArgs e)
        {
            if (chkChangeCustNewSale.IsChecked == true)
            {
                MsgBox.ShowInformation("입금처리까지 완료 된 전표의 거래처를 변경 시 새전표로 변환합니다.", "");
            }
            else
            {
                MsgBox.ShowInformation("입금처리까지 완료 된 전표의 거래처를 변경 시 내역이 변경한 거래처로 이동합니다.", "");
            }
        }

        /// <summary>
        /// Shows the panels for one printer type and hides the other's; it reads only
        /// rdoPrintType1, so any other choice takes the else branch.
        /// </summary>
        void SetPrintType()
        {
            if (rdoPrintType1.IsChecked == true)
            {
                dck_P1Type_1.Visibility = System.Windows.Visibility.Hidden;
                dck_P1Type_2.Visibility = System.Windows.Visibility.Hidden;
                dck_P2Type_1.Visibility = System.Windows.Visibility.Visible;
                dck_P2Type_2.Visibility = System.Windows.Visibility.Visible;

                // The four extra type-2 panels appear only when the multi-port setting and the
                // addon flag are both on.
                if (J3Main.Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    dck_P2Type_3.Visibility = System.Windows.Visibility.Visible;
                    dck_P2Type_4.Visibility = System.Windows.Visibility.Visible;
                    dck_P2Type_5.Visibility = System.Windows.Visibility.Visible;
                    dck_P2Type_6.Visibility = System.Windows.Visibility.Visible;

                    // The test-print area spans 4 rows when the extra panels are shown, and 2 rows
                    // otherwise.
                    Grid.SetRowSpan(dckTestPrint, 4);
                }

                // The test button is enabled only in this branch.
                btnTest.IsEnabled = true;
            }
            else
            {
                dck_P1Type_1.Visibility = System.Windows.Visibility.Visible;
                dck_P1Type_2.Visibility = System.Windows.Visibility.Visible;
                dck_P2Type_1.Visibility = System.Windows.Visibility.Hidden;
                dck_P2Type_2.Visibility = System.Windows.Visibility.Hidden;
                // All six type-2 panels are hidden, including the extra ones, so switching back
                // clears them whatever the addon state.
                dck_P2Type_3.Visibility = System.Windows.Visibility.Hidden;
                dck_P2Type_4.Visibility = System.Windows.Visibility.Hidden;
                dck_P2Type_5.Visibility = System.Windows.Visibility.Hidden;
                dck_P2Type_6.Visibility = System.Windows.Visibility.Hidden;
                // The test-print span returns to 2 rows here, undoing the 4 set in the branch
                // above.
                Grid.SetRowSpan(dckTestPrint, 2);

                btnTest.IsEnabled = false;
            }
        }
    }
}
