/*
 * Preferences panel that loads online-order settings from a CallaVel.DbObject.Options store into
 * checkboxes, text boxes, radio buttons and combo boxes, lets the user edit them, and writes them
 * back. LoadSettings must run first: it fills each control and copies the loaded value into that
 * control's Tag, and IsChanged compares current values with those Tags, so an unset Tag would fail
 * its cast. Save runs IsValid, then writes each value under its key, storing flags either as
 * "1"/"0" or as "True"/"False" depending on the key. Click and selection handlers show or hide
 * dependent controls. The logo and notice-image buttons upload files and write their keys to
 * GVar.ConfigDB at once, not through Save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Markup;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using Microsoft.Win32;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// PrefPanel_14_DB.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PrefPanel_14_DB : UserControl, IPreferences
    {
        /// <summary>
        /// The option store that every load and save in this panel goes through. It is the one
        /// passed to the constructor, while the add-on flags and the logo and notice keys are read
        /// from GVar.ConfigDB.
        /// </summary>
        private CallaVel.DbObject.Options m_configDB;

        /// <summary>
        /// Keeps the given store and adjusts controls by add-on flags on GVar.ConfigDB. No values
        /// are read here, so LoadSettings must be called before the controls or their Tags hold
        /// anything meaningful.
        /// </summary>
        public PrefPanel_14_DB(CallaVel.DbObject.Options _configDB)
        {
            InitializeComponent();
            m_configDB = _configDB;

            // With the AddonAllalor flag set, only the caption of the out-of-stock checkbox
            // changes; its key and handling stay the same.
            if ( GVar.ConfigDB.AddonAllalor )
            {
                chkStockZeroNotOrd.Content = "가용재고 없을 시 주문불가";
            }
            // The order-time type combo and the category order-time button are shown only under
            // AddonMkseafood. The same flag gates loading, saving and change detection of the
            // type.
            if (GVar.ConfigDB.AddonMkseafood)
            {
                cmbOrderTimeType.Visibility = Visibility.Visible;
                btnCateOrderTime.Visibility = Visibility.Visible;
            }
        }

        #region IPreferences 멤버
        /// <summary>
        /// 환경설정 창에 변경된 사항이 있는지 확인
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // Checks both order-time boxes for an exact "HH:MM" shape and checks that a
            // decimal-places entry is selected. It shows one message and returns false at the
            // first failure. iValue only receives the TryParse results; the numbers are parsed
            // again below with Convert.ToInt32, which cannot throw once TryParse has succeeded on
            // the same text.
            int iValue = 0;

            //====================================================
            // 입력값의 정확성을 여기에 삽입
            //====================================================
            string sMsg = string.Empty;

            // The same format message serves every order-time check, so the user is not told which
            // box or which rule failed.
            sMsg = "주문시간 형식(00:00)을 맞춰주시기 바랍니다.";

            // Length 5 is checked first so that Substring(2, 1) below cannot run past the end.
            // "9:30" has length 4 and is rejected here, while "09:30" goes on.
            if (txtOrderStart.Text.Length != 5 || txtOrderEnd.Text.Length != 5)
            {
                System.Windows.MessageBox.Show(sMsg);
                return false;
            }

            // The separator must sit at index 2, so "09:30" passes and "093:0" fails. This also
            // guarantees that Split(':') yields at least two parts for the indexing below.
            if ((txtOrderStart.Text.Substring(2, 1) != ":") || (txtOrderEnd.Text.Substring(2, 1) != ":"))
            {
                System.Windows.MessageBox.Show(sMsg);
                return false;
            }


            // Both parts of the start time must parse as integers, so "ab:30" is rejected here.
            // int.TryParse accepts a sign, so "-1:30" still passes this step.
            if (!int.TryParse(txtOrderStart.Text.Split(':')[0], out iValue) || !int.TryParse(txtOrderStart.Text.Split(':')[1], out iValue))
            {
                System.Windows.MessageBox.Show(sMsg);
                return false;
            }

            // Same parse check for the end time.
            if (!int.TryParse(txtOrderEnd.Text.Split(':')[0], out iValue) || !int.TryParse(txtOrderEnd.Text.Split(':')[1], out iValue))
            {
                System.Windows.MessageBox.Show(sMsg);
                return false;
            }


            // Range check on the start time: the hour must be 0 to 24 and the minute 0 to 60, both
            // inclusive as the comparisons are written. "-1:30" passed the earlier checks and is
            // stopped here by the < 0 test; "24:00", the default end, passes.
            if ((Convert.ToInt32(txtOrderStart.Text.Split(':')[0]) > 24) ||
                Convert.ToInt32(txtOrderStart.Text.Split(':')[1]) > 60 || Convert.ToInt32(txtOrderStart.Text.Split(':')[0]) < 0 || Convert.ToInt32(txtOrderStart.Text.Split(':')[1]) < 0)
            {
                System.Windows.MessageBox.Show(sMsg);
                return false;
            }

            // Same range rules for the end time. Start is not compared with end, so a start of
            // "18:00" with an end of "09:00" is accepted.
            if ((Convert.ToInt32(txtOrderEnd.Text.Split(':')[0]) > 24) ||
                Convert.ToInt32(txtOrderEnd.Text.Split(':')[1]) > 60 || Convert.ToInt32(txtOrderEnd.Text.Split(':')[0]) < 0 || Convert.ToInt32(txtOrderEnd.Text.Split(':')[1]) < 0)
            {
                System.Windows.MessageBox.Show(sMsg);
                return false;
            }

            // A decimal-places entry must be chosen; index -1 means none, and the message comes
            // from the resource Str06336.
            if (cmbPointQty.SelectedIndex == -1)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str06336);
                return false;
            }



            return true;
        }

        /// <summary>
        /// 입력값을 DB에 저장, 기존값과 변경된 값이 있을경우만 실행
        /// </summary>
        public bool IsChanged()
        {
            // Returns true at the first control whose current value differs from the Tag stored by
            // LoadSettings. Each Tag is unboxed with a cast, so this depends on LoadSettings
            // having set every Tag read here. A setting counts only if it has a check in this
            // list; the storehouse, account, basic-quantity, decimal-places and sort combos have
            // none.
            if ((bool)chkBoxUse.Tag != (bool)chkBoxUse.IsChecked) { return true; }
            if ((bool)chkCurStockView.Tag != (bool)chkCurStockView.IsChecked) { return true; }
            if ((bool)chkBoxPceView.Tag != (bool)chkBoxPceView.IsChecked) { return true; }
            // Text boxes are compared by plain string equality against the loaded text.
            if (!(txtMemo.Text.ToString().Equals(txtMemo.Tag.ToString()))) { return true; }

            if ((bool)chkSalePriceHidden.Tag != (bool)chkSalePriceHidden.IsChecked) { return true; }
            if ((bool)chkStockZeroNotOrd.Tag != (bool)chkStockZeroNotOrd.IsChecked) { return true; }

            // Each radio's Tag holds that radio's state from before LoadSettings applied the
            // stored mode, so these three compare against that earlier state.
            if ((bool)rbtnLimit.Tag != (bool)rbtnLimit.IsChecked) { return true; }
            if ((bool)rbtnAdvance.Tag != (bool)rbtnAdvance.IsChecked) { return true; }
            if ((bool)rbtnPlusAmount.Tag != (bool)rbtnPlusAmount.IsChecked) { return true; }

            if ((bool)chkOrderTime.Tag != (bool)chkOrderTime.IsChecked) { return true; }
            // Order times are compared as text. Only the text typed into the two boxes matters
            // here, not whether the times are valid, which IsValid checks.
            if ((txtOrderStart.Text.ToString().Equals(txtOrderStart.Tag.ToString()) == false)) { return true; }
            if ((txtOrderEnd.Text.ToString().Equals(txtOrderEnd.Tag.ToString()) == false)) { return true; }

            if (GVar.ConfigDB.AddonMkseafood)
            {
                // The order-time type takes part in change detection only when the AddonMkseafood
                // option is on. That matches the only case in which it is loaded and saved.
                if ( (int)cmbOrderTimeType.Tag != cmbOrderTimeType.SelectedIndex) { return true; }
            }

            if (((bool)chkProdFilterByCust.Tag != (bool)chkProdFilterByCust.IsChecked)) { return true; }

            if (((bool)chkProdCategoryFilterByCust.Tag != (bool)chkProdCategoryFilterByCust.IsChecked)) { return true; }

            if (((bool)chkOpenAccount.Tag != (bool)chkOpenAccount.IsChecked)) { return true; }

            if (((bool)chkSpecPriceZero.Tag != (bool)chkSpecPriceZero.IsChecked)) { return true; }
            if (((bool)chkQtyZeroView.Tag != (bool)chkQtyZeroView.IsChecked)) { return true; }
            if (((bool)chkCMSAccountView.Tag != (bool)chkCMSAccountView.IsChecked)) { return true; }

            if (((bool)chkPointQty.Tag != (bool)chkPointQty.IsChecked)) { return true; }
            if (((bool)chkNoUseRemarks.Tag != (bool)chkNoUseRemarks.IsChecked)) { return true; }

            if (((bool)chkEditOrdDate.Tag != (bool)chkEditOrdDate.IsChecked)) { return true; }

            if (((bool)chkNoUseProdRemarks.Tag != (bool)chkNoUseProdRemarks.IsChecked)) { return true; }

            // The delivery-date text has no format check anywhere in this panel; any edit to it
            // counts as a change.
            if (!(txtDeliveryDateEdit.Text.ToString().Equals(txtDeliveryDateEdit.Tag.ToString()))) { return true; }

            if (((bool)chkOtherOfficeView.Tag != (bool)chkOtherOfficeView.IsChecked)) { return true; }
            if (((bool)ChkNoticeImg.Tag != (bool)ChkNoticeImg.IsChecked)) { return true; }

            if (((bool)chkPgUse.Tag != (bool)chkPgUse.IsChecked)) { return true; }
            // The shop ID and key count as changes even while gbNicePay is collapsed.
            if (!(txtNicePayID.Text.ToString().Equals(txtNicePayID.Tag.ToString()))) { return true; }
            if (!txtNicePayKey.Text.ToString().Equals(txtNicePayKey.Tag.ToString())) { return true; }

            if (((bool)chkMakerView.Tag != (bool)chkMakerView.IsChecked)) { return true; }
            if (((bool)chkWightView.Tag != (bool)chkWightView.IsChecked)) { return true; }
            if (((bool)chkLastSaleDateView.Tag != (bool)chkLastSaleDateView.IsChecked)) { return true; }
            // Reached only when every check above matched its Tag.
            return false;
        }

        /// <summary>
        /// 환경설정창이 닫힐때 preferences 폼에서 실행됨
        /// </summary>
        public void Save()
        {
            // On invalid input IsValid has already shown its message, and Save ends with no key
            // written. Save returns void, so the caller is not told that nothing was saved.
            if (!IsValid())
            {
                return;
            }

            //=================================================================
            // 저장
            //=================================================================
            m_configDB.SetValue("ON주문시박스관리", (chkBoxUse.IsChecked.Value == true ? "1" : "0"));
            // Flags under these keys are stored as "1" or "0"; LoadSettings reads the same keys
            // and treats only "1" as on.
            m_configDB.SetValue("ON현재고표시", (chkCurStockView.IsChecked.Value == true ? "1" : "0"));
            m_configDB.SetValue("ON박스/낱개표기", (chkBoxPceView.IsChecked.Value == true ? "1" : "0"));
            // Memo text is saved as typed, with an empty box saving an empty string.
            m_configDB.SetValue("ON메모내용", txtMemo.Text.ToString());
            m_configDB.SetValue("ON매출가숨김", (chkSalePriceHidden.IsChecked.Value == true ? "1" : "0"));
            m_configDB.SetValue("ON품절주문불가", (chkStockZeroNotOrd.IsChecked.Value == true ? "1" : "0"));
            // With nothing selected, the storehouse key gets "-1", the same default LoadSettings
            // uses when the key is missing.
            m_configDB.SetValue("ON지정창고", cmbStoreHouses.SelectedValue == null ? "-1" : cmbStoreHouses.SelectedValue.ToString());

            // The advance-payment mode is stored as "0", "1" or "2" for rbtnLimit, rbtnAdvance and
            // rbtnPlusAmount. If none of the three is checked, the key keeps its previous value.
            if (rbtnLimit.IsChecked == true)
            {
                m_configDB.SetValue("선수금주문방식", "0");
            }
            else if (rbtnAdvance.IsChecked == true)
            {
                m_configDB.SetValue("선수금주문방식", "1");
            }
            else if (rbtnPlusAmount.IsChecked == true)
            {
                m_configDB.SetValue("선수금주문방식", "2");
            }
            // Order-time keys carry the login office code as a suffix, so each office keeps its
            // own setting. The two times are joined with "~", e.g. "09:00~18:00", the form
            // LoadSettings splits apart again.
            m_configDB.SetValue("ON마감시간설정_" + GVar.LoginUser.OfficeCodeStr, (chkOrderTime.IsChecked.Value == true ? "1" : "0"));
            m_configDB.SetValue("ON마감시간_" + GVar.LoginUser.OfficeCodeStr, txtOrderStart.Text.ToString() + "~" + txtOrderEnd.Text.ToString());
            if ( GVar.ConfigDB.AddonMkseafood)
            {
                // The type index is written only under AddonMkseafood; without the flag, a
                // previously stored type is left as it was.
                m_configDB.SetValue("ON마감시간방식_" + GVar.LoginUser.OfficeCodeStr, cmbOrderTimeType.SelectedIndex.ToString());
            }
            // These keys store the nullable bool's ToString, which gives "True" or "False" for a
            // checked or unchecked box. LoadSettings compares them against "True" rather than "1".
            m_configDB.SetValue("ON거래처별지정상품만검색", chkProdFilterByCust.IsChecked.ToString());
            m_configDB.SetValue("ON거래처별지정상품소분류만검색", chkProdCategoryFilterByCust.IsChecked.ToString());
            m_configDB.SetValue("ON계좌번호노출", chkOpenAccount.IsChecked.ToString());

            m_configDB.SetValue("ON특별단가0원사용", chkSpecPriceZero.IsChecked.ToString());
            m_configDB.SetValue("ON기본수량0표기", chkQtyZeroView.IsChecked.ToString());
            m_configDB.SetValue("ONCMS정보표기", chkCMSAccountView.IsChecked.ToString());

            // Account combos store the selected value, or "-1" when nothing is selected, the same
            // default used on load.
            m_configDB.SetValue("ON선택계좌1", cmbAccount1.SelectedValue == null ? "-1" : cmbAccount1.SelectedValue.ToString());
            m_configDB.SetValue("ON선택계좌2", cmbAccount2.SelectedValue == null ? "-1" : cmbAccount2.SelectedValue.ToString());

            m_configDB.SetValue("ON기본수량설정사용여부", chkUseBasicQtyYn.IsChecked.ToString());
            // The basic-quantity index and custom text are written even when chkUseBasicQtyYn is
            // off, so they come back if it is turned on again.
            m_configDB.SetValue("ON기본수량설정값", cmbUseBasicQty.SelectedIndex.ToString());
            m_configDB.SetValue("ON기본수량설정지정값", txtUseBasicQty.Text);

            // The ordering-app decimal places may not exceed the program-wide decimal places held
            // in m_configDB.OptQtyDecNum. When they would, the selection is reset from the
            // stored "수량소수점수" value before being written.
            if (cmbPointQty.SelectedIndex > m_configDB.OptQtyDecNum)
            {
                MsgBox.ShowInformation("온라인수발주의 수량 소수점 자리수는 프로그램 상의 수량 소수점 자리수보다 길게 설정될 수 없습니다.\n프로그램 상의 수량 소수점 자리수로 저장됩니다.");

                // For example, with OptQtyDecNum at 2 and index 3 selected, the index is replaced
                // by the number stored under "수량소수점수" before being written below.
                cmbPointQty.SelectedIndex = Convert.ToInt32(m_configDB.GetValue("수량소수점수", "0"));
            }

            // This write follows the reset above, so the saved index reflects any correction.
            m_configDB.SetValue("ON수량소수점수", cmbPointQty.SelectedIndex.ToString());
            m_configDB.SetValue("ON수량소수점수사용", (chkPointQty.IsChecked.Value == true ? "1" : "0"));

            m_configDB.SetValue("ON주문비고미사용", (chkNoUseRemarks.IsChecked.Value == true ? "1" : "0"));

            m_configDB.SetValue("ON주문일자변경", (chkEditOrdDate.IsChecked.Value == true ? "1" : "0"));

            m_configDB.SetValue("ON상품비고미사용", (chkNoUseProdRemarks.IsChecked.Value == true ? "1" : "0"));

            // The delivery-date text is saved as typed.
            m_configDB.SetValue("ON납품일자변경", txtDeliveryDateEdit.Text.ToString());

            m_configDB.SetValue("ON타사업장내역원장조회", (chkOtherOfficeView.IsChecked.Value == true ? "1" : "0"));

            // The notice-image flag is stored as "True"/"False", unlike the "1"/"0" flags around
            // it.
            m_configDB.SetValue("ON이미지공지사항여부", ChkNoticeImg.IsChecked.ToString());
            // All three sort combos are saved, whichever of dpOrderby and dpOrderby_New is
            // showing.
            m_configDB.SetValue("ON상품정렬", cmbOrderby.SelectedIndex.ToString());
            m_configDB.SetValue("ON상품정렬_NEW", cmbOrderby1.SelectedIndex.ToString());
            m_configDB.SetValue("ON상품정렬순서", cmbOrderby2.SelectedIndex.ToString());

            // The PG flag and the shop ID and key are saved regardless of their visibility. A user
            // who cannot see them writes back the values that were loaded.
            m_configDB.SetValue("ONPG결제사용여부", (chkPgUse.IsChecked.Value == true ? "1" : "0"));
            m_configDB.SetValue("ON나이스페이SHOP_ID", txtNicePayID.Text.ToString());
            m_configDB.SetValue("ON나이스페이SHOP_KEY", txtNicePayKey.Text.ToString());

            m_configDB.SetValue("ON메이커표시", (chkMakerView.IsChecked.Value == true ? "1" : "0"));
            m_configDB.SetValue("ON무게표시", (chkWightView.IsChecked.Value == true ? "1" : "0"));
            m_configDB.SetValue("ON마지막매출일자표시", (chkLastSaleDateView.IsChecked.Value == true ? "1" : "0"));
        }

        public void LoadSettings()
        {
            // Fills each control from m_configDB, where the second GetValue argument is the value
            // used when a key is missing, and records the loaded value in Tag for IsChanged.
            // Visibility of dependent controls is set here from the loaded values, using the same
            // rules the click handlers apply later.
            chkBoxUse.IsChecked = (m_configDB.GetValue("ON주문시박스관리", "0") == "1");
            chkBoxUse.Tag = chkBoxUse.IsChecked;

            PrefPanelHelper.DisplayDefaultIndicator(chkBoxUse, false);

            chkCurStockView.IsChecked = (m_configDB.GetValue("ON현재고표시", "0") == "1");
            chkCurStockView.Tag = chkCurStockView.IsChecked;

            PrefPanelHelper.DisplayDefaultIndicator(chkCurStockView, false);

            // chkBoxPceView is shown only when current stock is shown. It is loaded either way, so
            // its value is kept while it is hidden.
            if (chkCurStockView.IsChecked == true)
            {
                chkBoxPceView.Visibility = Visibility.Visible;
            }
            else
            {
                chkBoxPceView.Visibility = Visibility.Collapsed;
            }

            chkBoxPceView.IsChecked = (m_configDB.GetValue("ON박스/낱개표기", "0") == "1");
            chkBoxPceView.Tag = chkBoxPceView.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkBoxPceView, false);

            // A missing memo key loads as an empty box.
            txtMemo.Text = m_configDB.GetValue("ON메모내용", "");
            txtMemo.Tag = txtMemo.Text;

            chkSalePriceHidden.IsChecked = (m_configDB.GetValue("ON매출가숨김", "0") == "1");
            chkSalePriceHidden.Tag = chkSalePriceHidden.IsChecked;

            PrefPanelHelper.DisplayDefaultIndicator(chkSalePriceHidden, false);

            chkStockZeroNotOrd.IsChecked = (m_configDB.GetValue("ON품절주문불가", "0") == "1");
            chkStockZeroNotOrd.Tag = chkStockZeroNotOrd.IsChecked;

            PrefPanelHelper.DisplayDefaultIndicator(chkStockZeroNotOrd, false);

            //ON창고 초기화 및 선택치 지정
            FillComboBoxUtil.Fill(
              cmbStoreHouses,
              StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, "code"),
              FillComboBoxUtil.TopItemType.ALL,
              GVar.LoginUser.StoreHouseCode);
            // Fill selects the login user's storehouse under an ALL top item for the login office,
            // and this line then replaces that with the stored selection. A missing key selects by
            // "-1", the value Save writes for no selection.
            cmbStoreHouses.SelectedValue = m_configDB.GetValue("ON지정창고", "-1");

            // rbtnPlusAmount is made visible only for two specific database users. For all others
            // it keeps its XAML visibility, though a stored mode "2" still checks it below.
            if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2")
            {
                rbtnPlusAmount.Visibility = Visibility.Visible;
            }

            // These Tags are taken before the stored mode is applied below, so they record the
            // radio states as they were before this call.
            rbtnLimit.Tag = rbtnLimit.IsChecked;
            rbtnAdvance.Tag = rbtnAdvance.IsChecked;
            rbtnPlusAmount.Tag = rbtnPlusAmount.IsChecked;
            //선수금 주문방식
            if (m_configDB.GetValue("선수금주문방식", "0") == "0")
            {
                rbtnLimit.IsChecked = true;
            }

            // Modes 1 and 2 check their own radio and pass rbtnLimit with true to
            // DisplayDefaultIndicator. A stored value other than "0", "1" or "2" checks no radio
            // here.
            if (m_configDB.GetValue("선수금주문방식", "0") == "1")
            {
                rbtnAdvance.IsChecked = true;
                PrefPanelHelper.DisplayDefaultIndicator(rbtnLimit, true);
            }

            if (m_configDB.GetValue("선수금주문방식", "0") == "2")
            {
                rbtnPlusAmount.IsChecked = true;
                PrefPanelHelper.DisplayDefaultIndicator(rbtnLimit, true);
            }


            //주문마감시간
            chkOrderTime.IsChecked = (m_configDB.GetValue("ON마감시간설정_" + GVar.LoginUser.OfficeCodeStr, "0") == "1");
            // The order-time flag is read under the office-suffixed key, so another office's
            // setting never appears here.
            chkOrderTime.Tag = chkOrderTime.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkOrderTime, false);

            // Both boxes split the same stored value, with default "00:00~24:00", taking part 0
            // and part 1. Save always writes this "start~end" form, e.g. "09:00~18:00" loads as
            // "09:00" and "18:00". The stored value must contain "~" for part 1 to exist.
            txtOrderStart.Text = m_configDB.GetValue("ON마감시간_" + GVar.LoginUser.OfficeCodeStr, "00:00~24:00").Split('~')[0];
            txtOrderStart.Tag = txtOrderStart.Text;
            txtOrderEnd.Text = m_configDB.GetValue("ON마감시간_" + GVar.LoginUser.OfficeCodeStr, "00:00~24:00").Split('~')[1];
            txtOrderEnd.Tag = txtOrderEnd.Text;

            if (GVar.ConfigDB.AddonMkseafood)
            {
                // The type index is applied to the time boxes immediately, so type 1 disables them
                // on load as well as when the selection changes later.
                cmbOrderTimeType.SelectedIndex = Convert.ToInt32( m_configDB.GetValue("ON마감시간방식_" + GVar.LoginUser.OfficeCodeStr, "0") );
                cmbOrderTimeType.Tag = cmbOrderTimeType.SelectedIndex;
                ApplyOrderTimeTypeState();
            }

            //발주퀵 상품 관련 지정 상품만 검색
            chkProdFilterByCust.IsChecked = (m_configDB.GetValue("ON거래처별지정상품만검색", "True") == "True");
            // The two customer filters default to "True", so a missing key loads as checked,
            // unlike most flags here that default to off.
            chkProdFilterByCust.Tag = chkProdFilterByCust.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkProdFilterByCust, false);

            //발주퀵 상품 관련 지정 상품분류만 검색
            chkProdCategoryFilterByCust.IsChecked = (m_configDB.GetValue("ON거래처별지정상품소분류만검색", "True") == "True");
            chkProdCategoryFilterByCust.Tag = chkProdCategoryFilterByCust.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkProdCategoryFilterByCust, false);

            //계좌번호 나타내기
            chkOpenAccount.IsChecked = (m_configDB.GetValue("ON계좌번호노출", "False") == "True");
            chkOpenAccount.Tag = chkOpenAccount.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkOpenAccount, false);

            //특별단가수량 0원사용
            chkSpecPriceZero.IsChecked = (m_configDB.GetValue("ON특별단가0원사용", "False") == "True");
            chkSpecPriceZero.Tag = chkSpecPriceZero.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSpecPriceZero, false);

            chkQtyZeroView.IsChecked = (m_configDB.GetValue("ON기본수량0표기", "False") == "True");
            chkQtyZeroView.Tag = chkQtyZeroView.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkQtyZeroView, false);

            //회원가입 무통장계좌별 CMS정보 표시
            chkCMSAccountView.IsChecked = (m_configDB.GetValue("ONCMS정보표기", "False") == "True");
            chkCMSAccountView.Tag = chkCMSAccountView.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkCMSAccountView, false);

            // The CMS checkbox is shown only while account numbers are shown, the same rule
            // chkOpenAccount_Click applies.
            if (chkOpenAccount.IsChecked == true)
            {
                chkCMSAccountView.Visibility = Visibility.Visible;
            }
            else
            {
                chkCMSAccountView.Visibility = Visibility.Collapsed;
            }

            //무통장계좌설정
            FillComboBoxUtil.Fill(cmbAccount1, BankbookTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.UNKNOWN, null);
            FillComboBoxUtil.Fill(cmbAccount2, BankbookTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.UNKNOWN, null);
            // Both combos are filled from the same bankbook list. A missing key selects by "-1",
            // the value Save writes when nothing is chosen.
            cmbAccount1.SelectedValue = m_configDB.GetValue("ON선택계좌1", "-1");
            cmbAccount2.SelectedValue = m_configDB.GetValue("ON선택계좌2", "-1");

            chkUseBasicQtyYn.IsChecked = (m_configDB.GetValue("ON기본수량설정사용여부", "False") == "True");
            // The stored index is converted with Convert.ToInt32. Index 2 is the choice that
            // reveals txtUseBasicQty below.
            cmbUseBasicQty.SelectedIndex = Convert.ToInt32(m_configDB.GetValue("ON기본수량설정값", "0"));
            txtUseBasicQty.Text = m_configDB.GetValue("ON기본수량설정지정값", "");
            txtUseBasicQty.Tag = txtUseBasicQty.Text;

            // The basic-quantity panel is shown only when the feature is on, and within it the
            // custom text only for index 2.
            if (chkUseBasicQtyYn.IsChecked == true)
            {
                spUseBasicQty.Visibility = Visibility.Visible;

                if (cmbUseBasicQty.SelectedIndex == 2)
                {
                    txtUseBasicQty.Visibility = Visibility.Visible;
                }
            }
            else
            {
                spUseBasicQty.Visibility = Visibility.Collapsed;
            }

            // If the combo had no selection before this assignment, cmbPointQty_SelectionChanged
            // sees no removed items and returns without clamping.
            cmbPointQty.SelectedIndex = Convert.ToInt32(m_configDB.GetValue("ON수량소수점수", "0"));
            chkPointQty.IsChecked = (m_configDB.GetValue("ON수량소수점수사용", "0") == "1");
            chkPointQty.Tag = chkPointQty.IsChecked;

            // A non-empty logo key in GVar.ConfigDB means a logo is registered, and the label says
            // so.
            if (!string.IsNullOrEmpty(GVar.ConfigDB.GetValue("발주퀵_로고", "")))
            {
                lblOrderLogo.Content = "로고 사용 중";
            }

            chkNoUseRemarks.IsChecked = (m_configDB.GetValue("ON주문비고미사용", "0") == "1");
            chkNoUseRemarks.Tag = chkNoUseRemarks.IsChecked;

            PrefPanelHelper.DisplayDefaultIndicator(chkNoUseRemarks, false);

            chkEditOrdDate.IsChecked = (m_configDB.GetValue("ON주문일자변경", "0") == "1");
            chkEditOrdDate.Tag = chkEditOrdDate.IsChecked;

            PrefPanelHelper.DisplayDefaultIndicator(chkEditOrdDate, false);

            chkNoUseProdRemarks.IsChecked = (m_configDB.GetValue("ON상품비고미사용", "0") == "1");
            chkNoUseProdRemarks.Tag = chkNoUseProdRemarks.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkNoUseProdRemarks, false);

            //ON 납품일자 변경
            txtDeliveryDateEdit.Text = m_configDB.GetValue("ON납품일자변경", "");
            txtDeliveryDateEdit.Tag = txtDeliveryDateEdit.Text;

            chkOtherOfficeView.IsChecked = (m_configDB.GetValue("ON타사업장내역원장조회", "0") == "1");
            chkOtherOfficeView.Tag = chkOtherOfficeView.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkOtherOfficeView, false);


            // false.ToString() is "False" and true.ToString() is "True", so this matches what Save
            // writes with IsChecked.ToString().
            ChkNoticeImg.IsChecked = (m_configDB.GetValue("ON이미지공지사항여부", false.ToString()) == true.ToString());
            ChkNoticeImg.Tag = ChkNoticeImg.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(ChkNoticeImg, false);

            if (!string.IsNullOrEmpty(GVar.ConfigDB.GetValue("ON이미지공지사항", "")))
            {
                lblNoticeImg.Content = "사용 중";
            }
            // Which sort panel is shown depends on the database user: one user gets dpOrderby, and
            // all others get dpOrderby_New.
            if (GVar.Db.DbUser == "demo_user4")
            {
                dpOrderby.Visibility = Visibility.Visible;
                dpOrderby_New.Visibility = Visibility.Collapsed;
            }
            else
            {
                dpOrderby.Visibility = Visibility.Collapsed;
                dpOrderby_New.Visibility = Visibility.Visible;
            }
            cmbOrderby.SelectedIndex = Convert.ToInt32(m_configDB.GetValue("ON상품정렬", "0"));
            cmbOrderby1.SelectedIndex = Convert.ToInt32(m_configDB.GetValue("ON상품정렬_NEW", "0"));
            cmbOrderby2.SelectedIndex = Convert.ToInt32(m_configDB.GetValue("ON상품정렬순서", "0"));

            // cmbOrderby2 is shown only when cmbOrderby1 is past index 0, the same rule
            // cmbOrderby1_SelectionChanged applies later.
            if (cmbOrderby1.SelectedIndex == 0)
            {
                cmbOrderby2.Visibility = Visibility.Collapsed;
            }
            else
            {
                cmbOrderby2.Visibility = Visibility.Visible;
            }
            chkPgUse.IsChecked = m_configDB.GetValue("ONPG결제사용여부", "0") == "1";
            chkPgUse.Tag = chkPgUse.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkPgUse, false);

            if (chkPgUse.IsChecked == true)
            {
                gbNicePay.Visibility = Visibility.Visible;
            }
            else
            {
                gbNicePay.Visibility = Visibility.Collapsed;
            }

            txtNicePayID.Text = m_configDB.GetValue("ON나이스페이SHOP_ID", "");
            txtNicePayID.Tag = txtNicePayID.Text;

            txtNicePayKey.Text = m_configDB.GetValue("ON나이스페이SHOP_KEY", "");
            txtNicePayKey.Tag = txtNicePayKey.Text;

            // This overrides the PG-based visibility of gbNicePay set just above. For the user ID
            // "admin" in any letter case, the PG checkbox and the group are both shown even with
            // PG off. For any other user, both are collapsed.
            if (GVar.LoginUser.UserID.ToLower() == "admin")
            {
                dcpPgUse.Visibility = Visibility.Visible;
                gbNicePay.Visibility = Visibility.Visible;
            }
            else
            {
                dcpPgUse.Visibility = Visibility.Collapsed;
                gbNicePay.Visibility = Visibility.Collapsed;
            }

            chkMakerView.IsChecked = (m_configDB.GetValue("ON메이커표시", "0") == "1");
            chkMakerView.Tag = chkMakerView.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkMakerView, false);

            chkWightView.IsChecked = (m_configDB.GetValue("ON무게표시", "0") == "1");
            chkWightView.Tag = chkWightView.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkWightView, false);

            chkLastSaleDateView.IsChecked = (m_configDB.GetValue("ON마지막매출일자표시", "0") == "1");
            chkLastSaleDateView.Tag = chkLastSaleDateView.IsChecked;

            PrefPanelHelper.DisplayDefaultIndicator(chkLastSaleDateView, false);

            // btnTemp is revealed for one database user and for any DbUser containing a given
            // text; otherwise it keeps its XAML visibility.
            if ( GVar.Db.DbUser == "demo_user3" || GVar.Db.DbUser.Contains("demo_group"))
            {
                btnTemp.Visibility = Visibility.Visible;
            }
        }
        #endregion


        /// <summary>
        /// Hiding chkBoxPceView does not clear its check, so Save still writes its value.
        /// </summary>
        private void chkCurStockView_Click(object sender, RoutedEventArgs e)
        {
            if (chkCurStockView.IsChecked == true)
            {
                chkBoxPceView.Visibility = Visibility.Visible;
            }
            else
            {
                chkBoxPceView.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hiding the CMS checkbox keeps its value, which Save still writes.
        /// </summary>
        private void chkOpenAccount_Click(object sender, RoutedEventArgs e)
        {
            if (chkOpenAccount.IsChecked == true)
            {
                chkCMSAccountView.Visibility = Visibility.Visible;
            }
            else
            {
                chkCMSAccountView.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Index 2 is the custom-value choice that needs txtUseBasicQty; any other index hides it.
        /// </summary>
        private void cmbUseBasicQty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbUseBasicQty.SelectedIndex == 2)
            {
                txtUseBasicQty.Visibility = Visibility.Visible;
            }
            else
            {
                txtUseBasicQty.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only the panel's visibility changes; the combo and text inside keep their values.
        /// </summary>
        private void chkUseBasicQtyYn_Click(object sender, RoutedEventArgs e)
        {
            if (chkUseBasicQtyYn.IsChecked == true)
            {
                spUseBasicQty.Visibility = Visibility.Visible;
            }
            else
            {
                spUseBasicQty.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Skips a selection made from an empty combo, where RemovedItems is empty. Above the
        /// program-wide OptQtyDecNum, the index is clamped, e.g. 3 with OptQtyDecNum 2 becomes 2.
        /// That assignment raises this handler again, which then passes because 2 is not greater
        /// than 2.
        /// </summary>
        private void cmbPointQty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbPointQty.SelectedIndex > m_configDB.OptQtyDecNum)
            {
                MsgBox.ShowInformation("온라인수발주의 수량 소수점 자리수는 프로그램 상의 수량 소수점 자리수보다 길게 설정될 수 없습니다.");

                cmbPointQty.SelectedIndex = m_configDB.OptQtyDecNum;
            }
        }

        /// <summary>
        /// Shows or hides the four SMS fields together, following chkOrderSMS.
        /// </summary>
        private void chkOrderSMS_Click(object sender, RoutedEventArgs e)
        {
            if (chkOrderSMS.IsChecked == true)
            {
                dcpSMSID.Visibility = Visibility.Visible;
                dcpSMSPwd.Visibility = Visibility.Visible;
                dcpRecvPhone.Visibility = Visibility.Visible;
                dcpSendPhone.Visibility = Visibility.Visible;
            }
            else
            {
                dcpSMSID.Visibility = Visibility.Collapsed;
                dcpSMSPwd.Visibility = Visibility.Collapsed;
                dcpRecvPhone.Visibility = Visibility.Collapsed;
                dcpSendPhone.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// If a logo is already recorded in GVar.ConfigDB, a three-way prompt appears. No deletes
        /// the remote logo and clears the key; Yes deletes, clears and then asks for a new file;
        /// Cancel does nothing. These keys are written when the button is used, not by Save.
        /// </summary>
        private void btnOrderLogoAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(GVar.ConfigDB.GetValue("발주퀵_로고", "")))
            {
                MessageBoxResult dr = MsgBox.ShowYesNoCancel("이미 등록된 로고가 존재합니다.\n\n기존 로고를 삭제하고 새로운 로고를 등록하려면 [예]\n기존 로고를 삭제하기만 원하신다면 [아니오]\n이전으로 돌아가려면 [취소] 를 눌러주시기 바랍니다.", "");

                if (dr == MessageBoxResult.No)
                {
                    ModFtpFile.FileDelete_Logo();

                    GVar.ConfigDB.SetValue("발주퀵_로고", "");
                    lblOrderLogo.Content = "";

                    return;
                }
                else if (dr == MessageBoxResult.Yes)
                {
                    ModFtpFile.FileDelete_Logo();

                    // The key is cleared before the file dialog opens, so cancelling the dialog
                    // here leaves no logo recorded.
                    GVar.ConfigDB.SetValue("발주퀵_로고", "");
                    string strFile = "Pictures (*.jpg;*.gif;*.png;*.bmp)|*.jpg;*.gif;*png;*bmp";

                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.Title = "로고파일 선택(50KB 이하)";
                    dlg.Filter = strFile;

                    if (dlg.ShowDialog() == true)
                    {
                        string imgroot = dlg.FileName;

                        string sErrMsg;

                        // The read limit of 51200 bytes is 50 × 1024, the 50KB shown in the title.
                        // A null result shows the returned error text and ends without uploading.
                        byte[] imgdata = MjLib.FileDir.ReadFileAllBytes(imgroot, out sErrMsg, 51200);
                        string ext = string.Empty;

                        if (imgdata == null)
                        {
                            System.Windows.MessageBox.Show(sErrMsg);
                            return;
                        }

                        // GetExtension returns ".png" for "a.png", and Substring(1) drops the dot
                        // so that "png" is stored under the extension key.
                        ext = System.IO.Path.GetExtension(imgroot).Substring(1);

                        if (imgdata == null)
                        {
                            return;
                        }
                        else
                        {
                            // 로고 파일 업로드
                            UpLoadFile(imgroot);

                            // The recorded logo name is the database user followed by "_logo",
                            // e.g. "shop_logo" for user "shop", and the extension goes under its
                            // own key.
                            GVar.ConfigDB.SetValue("발주퀵_로고", GVar.Db.DbUser + "_logo");
                            GVar.ConfigDB.SetValue("발주퀵_로고_확장자", ext);

                            lblOrderLogo.Content = "로고 사용 중";
                        }
                    }
                }
            }
            else
            {
                //로고 사용 for MVC
                string strFile = "Pictures (*.jpg;*.png;*.bmp)|*.jpg;*png;*bmp";

                // With no logo recorded, the file is chosen without a prompt. This filter lists no
                // gif, unlike the replace path above.
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Title = "로고파일 선택(50KB 이하)";
                dlg.Filter = strFile;

                if (dlg.ShowDialog() == true)
                {
                    string imgroot = dlg.FileName;

                    string sErrMsg;

                    byte[] imgdata = MjLib.FileDir.ReadFileAllBytes(imgroot, out sErrMsg, 51200);

                    string ext = string.Empty;

                    if (imgdata == null)
                    {
                        System.Windows.MessageBox.Show(sErrMsg);
                        return;
                    }

                    ext = System.IO.Path.GetExtension(imgroot).Substring(1);

                    if (imgdata == null)
                    {
                        return;
                    }

                    // 로고 파일 업로드
                    UpLoadFile(imgroot);

                    GVar.ConfigDB.SetValue("발주퀵_로고", GVar.Db.DbUser + "_logo");

                    GVar.ConfigDB.SetValue("발주퀵_로고_확장자", ext);
                    lblOrderLogo.Content = "로고 사용 중";
                }
            }
        }

        /// <summary>
        /// Passes the chosen path to ModFtpFile.Upload_Notice; both the logo button and the
        /// notice-image button upload through this one call.
        /// </summary>
        private void UpLoadFile(string imgroot)
        {
            ModFtpFile.Upload_Notice(imgroot);
        }

        private void chkOtherOfficeView_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Follows the same prompt, delete and upload flow as the logo button, but for the
        /// "ON이미지공지사항" key, with a read limit of 3144000 bytes. Its delete step calls
        /// ModFtpFile.FileDelete_Logo.
        /// </summary>
        private void btnNoticeImg_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(GVar.ConfigDB.GetValue("ON이미지공지사항", "")))
            {
                MessageBoxResult dr = MsgBox.ShowYesNoCancel("이미 등록된 공지사항이 존재합니다.\n\n기존 공지사항을 삭제하고 새로운 공지사항을 등록하려면 [예]\n기존 공지사항을 삭제하기만 원하신다면 [아니오]\n이전으로 돌아가려면 [취소] 를 눌러주시기 바랍니다.", "");

                if (dr == MessageBoxResult.No)
                {
                    ModFtpFile.FileDelete_Logo();

                    GVar.ConfigDB.SetValue("ON이미지공지사항", "");
                    lblNoticeImg.Content = "";

                    return;
                }
                else if (dr == MessageBoxResult.Yes)
                {
                    ModFtpFile.FileDelete_Logo();

                    // As with the logo, the key is cleared before the file dialog, so cancelling
                    // the dialog leaves no notice image recorded.
                    GVar.ConfigDB.SetValue("ON이미지공지사항", "");
                    string strFile = "Pictures (*.jpg;*.gif;*.png;*.bmp)|*.jpg;*.gif;*png;*bmp";

                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.Title = "로고파일 선택(3MB 이하)";
                    dlg.Filter = strFile;

                    if (dlg.ShowDialog() == true)
                    {
                        string imgroot = dlg.FileName;

                        string sErrMsg;

                        byte[] imgdata = MjLib.FileDir.ReadFileAllBytes(imgroot, out sErrMsg, 3144000);
                        string ext = string.Empty;

                        if (imgdata == null)
                        {
                            System.Windows.MessageBox.Show(sErrMsg);
                            return;
                        }

                        ext = System.IO.Path.GetExtension(imgroot).Substring(1);

                        if (imgdata == null)
                        {
                            return;
                        }
                        else
                        {
                            // 공지 이미지 파일 업로드
                            UpLoadFile(imgroot);

                            // The notice key gets the fixed name "notice_img", and no extension
                            // key is written for it.
                            GVar.ConfigDB.SetValue("ON이미지공지사항", "notice_img");

                            lblNoticeImg.Content = "사용 중";
                        }
                    }
                }
            }
            else
            {
                string strFile = "Pictures (*.jpg;*.png;*.bmp)|*.jpg;*png;*bmp";

                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Title = "로고파일 선택(3MB 이하)";
                dlg.Filter = strFile;

                if (dlg.ShowDialog() == true)
                {
                    string imgroot = dlg.FileName;

                    string sErrMsg;

                    // The same read limit as the replace path applies when no notice image is
                    // recorded yet.
                    byte[] imgdata = MjLib.FileDir.ReadFileAllBytes(imgroot, out sErrMsg, 3144000);

                    string ext = string.Empty;

                    if (imgdata == null)
                    {
                        System.Windows.MessageBox.Show(sErrMsg);
                        return;
                    }

                    ext = System.IO.Path.GetExtension(imgroot).Substring(1);

                    if (imgdata == null)
                    {
                        return;
                    }

                    // 공지 이미지 파일 업로드
                    UpLoadFile(imgroot);

                    GVar.ConfigDB.SetValue("ON이미지공지사항", "notice_img");

                    lblNoticeImg.Content = "사용 중";
                }
            }
        }

        private void cmbOrderby_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Skips a selection made from an empty combo. Otherwise, index 0 hides cmbOrderby2 and any
        /// other index shows it.
        /// </summary>
        private void cmbOrderby1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            if (cmbOrderby1.SelectedIndex == 0)
            {
                cmbOrderby2.Visibility = Visibility.Collapsed;
            }
            else
            {
                cmbOrderby2.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Help buttons only show fixed information text and change no setting.
        /// </summary>
        private void btnOrderbyHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("이 설정은 발주퀵에만 적용됩니다.\r\n\r\n상품 정렬 방법을 선택 후 저장하면\r\n발주퀵 사용자가 변경할 수 없게\r\n발주퀵의 정렬기능은 비활성화 됩니다.");
        }

        private void btnPgUseHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("이 설정은 발주앱에서\r\n주문자가 직접 카드 결제를 할 수 있는 기능입니다.\r\n\r\nPG사(나이스정보통신) 가입이 필요한 기능입니다.\r\n\r\n자세한 문의는 고객센터(0000-0000)으로 문의부탁드립니다.");
        }

        /// <summary>
        /// Shows or hides the NicePay group as PG is toggled, after LoadSettings has set it by the
        /// admin rule.
        /// </summary>
        private void chkPgUse_Click(object sender, RoutedEventArgs e)
        {
            if( chkPgUse.IsChecked == true)
            {
                gbNicePay.Visibility = Visibility.Visible;
            }
            else
            {
                gbNicePay.Visibility = Visibility.Collapsed;
            }
        }

        private void btnLastSaleDateViewHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("이 설정은 발주퀵에 적용됩니다.\r\n최근 6개월 이내의 매출 건을 조회합니다.");
        }

        /// <summary>
        /// Opens CallaVel.OrdersNicepayOptionWinodw modally over this panel's window, passing it
        /// the same m_configDB.
        /// </summary>
        private void btnTemp_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new CallaVel.OrdersNicepayOptionWinodw(m_configDB)
            {
                Owner = Window.GetWindow(this)
            };
            dlg.ShowDialog();
        }

        

        /// <summary>
        /// Enables the two order-time boxes unless type index 1 is selected. The null check covers
        /// SelectionChanged firing while InitializeComponent is still creating controls, before
        /// these fields are assigned.
        /// </summary>
        private void ApplyOrderTimeTypeState()
        {
            if (cmbOrderTimeType == null || txtOrderStart == null || txtOrderEnd == null)
            {
                return;
            }
            var isZero = (cmbOrderTimeType.SelectedIndex == 1);

            txtOrderStart.IsEnabled = !isZero;
            txtOrderEnd.IsEnabled = !isZero;
        }

        private void cmbOrderTimeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without the AddonMkseafood option the type combo is collapsed, and its changes are
            // ignored.
            if ( GVar.ConfigDB.AddonMkseafood == false ) { return; }
            // The enabled state is recomputed on every change, so returning to index 0 enables the
            // boxes again.
            ApplyOrderTimeTypeState();
        }

        /// <summary>
        /// Returns at once without AddonMkseafood; otherwise opens ProductCategoryOrderTimeWindow
        /// modally over this panel's window.
        /// </summary>
        private void btnCateOrderTime_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.ConfigDB.AddonMkseafood == false) { return; }

            if ( GVar.ConfigDB.AddonMkseafood)
            {
                var dlg = new ProductCategoryOrderTimeWindow()
                {
                    Owner = Window.GetWindow(this)
                };
                dlg.ShowDialog();
            }
        }
    }
}
