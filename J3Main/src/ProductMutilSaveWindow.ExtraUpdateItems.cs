/*
 * Event handlers for the multi-product save window, plus one configuration table builder. Most
 * checkbox Click handlers pass their own checkbox to SetIsEnabled. A few controls also reach other
 * controls: the min and max order quantity checkboxes are kept checked or unchecked together. The
 * automatic sale and buy options lock the matching price checkbox. The option radio buttons show
 * or hide the representative product picker. The two manage buttons open a modal dialog and reload
 * their combo box when it returns true.
 */
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main {
    /// <summary>
    /// ProductMutilSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductMutilSaveWindow : Window {

        #region 상품 체크박스 CLICK 이벤트

        private void chk_cst_cutting_yn_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_cst_cutting_yn);
        }

        private void chk_cst_oneshot_yn_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_cst_oneshot_yn);
        }

        private void chk_Expriation_yn_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_Expriation_yn);
        }

        private void chk_Expriation_type_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_Expriation_type);
        }

        private void chk_Expriation_day_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_Expriation_day);
        }

        #endregion

        #region 추가 업데이트 항목 설정

        /// <summary>
        /// Builds a two-column "name"/"content" table holding two settings read from GVar.ConfigDB.
        /// The first row uses the default "False" and the second "0" when the key is absent. Any
        /// exception is shown in a message box and null is returned, so callers must check for null
        /// before reading rows.
        /// </summary>
        private DataTable GetConfigValueResult() {
            try {
                DataTable dtConfigs = new DataTable();

                DataColumn dcNum = null;
                dcNum = new DataColumn("name", typeof(string));
                dtConfigs.Columns.Add(dcNum);
                dcNum = new DataColumn("content", typeof(string));
                dtConfigs.Columns.Add(dcNum);

                // The first row's name comes from a localized resource string, while the second
                // uses a literal label.
                dtConfigs.Rows.Add(new object[] { J3Main.Properties.Resources.Str03054, GVar.ConfigDB.GetValue("상품모든사업장적용(다중)", "False") });
                dtConfigs.Rows.Add(new object[] { "단가계산 시 소수점 처리", GVar.ConfigDB.GetValue("단가계산_소수점처리", "0") });
                
                return dtConfigs;
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        #endregion

        #region btnProdType_Click

        private void btnProdType_Click(object sender, RoutedEventArgs e) {
            // ShowDialog returns a nullable bool; only an explicit true reloads the combo box, so
            // closing the dialog any other way leaves it untouched.
            bool? result = new ProductTypeManageWindow() { Owner = this }.ShowDialog();
            if ((result.HasValue == true) && (result == true)) {
                // The current SelectedValue is passed in so the reload can keep the selection the
                // user already had.
                cmbProdType.Fill(ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, cmbProdType.SelectedValue);
            }
        }

        #endregion

        #region chk_ProdType_Click

        private void chk_ProdType_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_ProdType);
        }

        #endregion

        #region chk_Code2_Click

        private void chk_Code2_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_Code2);
        }

        #endregion

        #region chk_BrinelixMiscMast/Det_Click

        private void chk_BrinelixMiscMast_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_BrinelixMiscMast);
        }

        private void chk_BrinelixMiscDet_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_BrinelixMiscDet);
        }

        #endregion

        #region cmbBrinelixMiscMast_SelectionChanged

        private void cmbBrinelixMiscMast_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        }

        #endregion

        #region 수기등록 관련 체크박스 클릭 이벤트

        private void chk_Zalletra_del_type_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_Zalletra_del_type);
        }

        private void chk_Zalletra_prod_volume_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_Zalletra_prod_volume);
        }

        private void chk_Zalletra_freeze_type_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_Zalletra_freeze_type);
        }

        private void chk_Zalletra_freeze_price_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_Zalletra_freeze_price);
        }

        #endregion

        #region 커스텀 체크박스 클릭 이벤트

        private void chk_ShopCheckbox_Click(object sender, RoutedEventArgs e) {
            // Shared handler for several checkboxes, so the sender is used rather than a named
            // field.
            SetIsEnabled(sender as CheckBox);

            // Only the chk_OptYn checkbox also syncs the representative product picker. It is
            // shown when radOptYn2 is checked and collapsed otherwise, matching radOptYn_Checked.
            if ((sender as CheckBox).Name == "chk_OptYn") {
                if (radOptYn2.IsChecked == true)
                    dcp_RepProd.Visibility = Visibility.Visible;
                else
                    dcp_RepProd.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region chk_Name_Click

        private void chk_Name_Click(object sender, RoutedEventArgs e) {
            // Checking the box first asks for confirmation, with No as the default. The warning
            // says a bulk product-name change cannot be undone and also rewrites the name on slips
            // already entered.
            if (chk_Name.IsChecked.Value == true) {
                if (MessageBoxResult.No == MessageBox.Show("※ [상품명] 수정 시 복구할 수 없으며, 기존에 입력한 전표의 상품명도 함께 변경됩니다." + Environment.NewLine +
                                                        "그래도 상품명을 일괄수정 하시겠습니까?", J3Main.Properties.Resources.Str05937, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No)) {
                    // On No, the box is reverted and the method returns before SetIsEnabled, so
                    // the state is left as if the click never happened.
                    chk_Name.IsChecked = false;
                    return;
                }
            }
            SetIsEnabled(chk_Name);
        }

        #endregion

        #region radOptYn_Checked

        private void radOptYn_Checked(object sender, RoutedEventArgs e) {
            // Checked can fire while the window is still being built. The guard skips the update
            // until dcp_RepProd exists and is initialized.
            if (dcp_RepProd != null && dcp_RepProd.IsInitialized) {
                if (radOptYn1.IsChecked == true)
                    dcp_RepProd.Visibility = Visibility.Collapsed;
                else
                    dcp_RepProd.Visibility = Visibility.Visible;
            }
        }


        #endregion

        #region[주문]

        #region Click - 시간체크
        /// <summary>
        /// 주문시간 체크박스
        /// </summary>
        private void chkOrderTime_Click(object sender, RoutedEventArgs e) {
            // Both time boxes are enabled together, without reading the checkbox state.
            this.txtOrderStart.IsEnabled = true;
            this.txtOrderEnd.IsEnabled = true;
        }
        #endregion

        #region Click - 주문제한
        /// <summary>
        /// 주문시간 제한여부
        /// </summary>
        private void chkOrderTimeYn_Click(object sender, RoutedEventArgs e) {
            // Enables both the limit picker and the time picker in one step, again without reading
            // the checkbox state.
            this.dcp_OrderTimeYn.IsEnabled = true;
            this.dpOrderTime.IsEnabled = true;

        }
        #endregion

        #region LostFocus - 시/분
        /// <summary>
        /// 주문시간-시작시간
        /// </summary>
        private void txtOrderStart_LostFocus(object sender, RoutedEventArgs e) {
            // Turns a four-character entry into HH:MM, e.g. "0930" becomes "09:30". Input of any
            // other length, including an already formatted "09:30", is left unchanged, and the
            // characters are not checked to be digits.
            if (this.txtOrderStart.Text.Length == 4) {
                this.txtOrderStart.Text = this.txtOrderStart.Text.Substring(0, 2) + ":" + this.txtOrderStart.Text.Substring(2, 2);
            }
        }

        /// <summary>
        /// 주문시간-종료시간
        /// </summary>
        private void txtOrderEnd_LostFocus(object sender, RoutedEventArgs e) {
            // Same HHMM to HH:MM rule as the start time, e.g. "1800" becomes "18:00".
            if (this.txtOrderEnd.Text.Length == 4) {
                this.txtOrderEnd.Text = this.txtOrderEnd.Text.Substring(0, 2) + ":" + this.txtOrderEnd.Text.Substring(2, 2);
            }
        }
        #endregion

        #endregion

        #region[Lot번호]

        #region Click - chk_LotCode_yn_Click
        /// <summary>
        /// Lot번호 체크박스
        /// </summary>
        private void chk_LotCode_yn_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_LotCode_yn);
        }
        #endregion

        #endregion
        
        #region chk_MarsaProdPart_Click

        private void chk_MarsaProdPart_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_MarsaProdPart);
        }

        #endregion
        
        #region btnMarsaProdPart_Click

        private void btnMarsaProdPart_Click(object sender, RoutedEventArgs e) {
            // Same refresh pattern as btnProdType_Click: the combo box is refilled only after the
            // dialog returns true, keeping the current selection.
            bool? result = new MarsaProdPartManageWindow() { Owner = this }.ShowDialog();
            if ((result.HasValue == true) && (result == true)) {
                cmbMarsaProdPart.Fill(BramezaProdPartMTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, cmbMarsaProdPart.SelectedValue);
            }
        }
        #endregion
        
        #region chk_PJegomax_Click

        private void chk_PJegomax_Click(object sender, RoutedEventArgs e) {
            SetIsEnabled(chk_PJegomax);
        }

        #endregion



        #region 주문최대제한 체크 [ CHK ]

        private void chk_OrderMaxQty_Click(object sender, RoutedEventArgs e) {
            // The min and max limits are always toggled as a pair. This handler copies the max
            // state onto the min box and then updates both through SetIsEnabled.
            chk_OrderMinQty.IsChecked = chk_OrderMaxQty.IsChecked;
            SetIsEnabled(chk_OrderMaxQty);
            SetIsEnabled(chk_OrderMinQty);
        }

        #endregion

        #region 주문최대제한 도움말

        private void btnOrderMaxQty_Click(object sender, RoutedEventArgs e) {
            // Help text: the maximum quantity that can be ordered per product, with decimals not
            // applied when the product has a box inner quantity.
            MsgBox.ShowInformation("상품 별로 주문할 수 있는 최대 수량을 의미합니다.\n박스내품이 있는 경우 소수점은 적용되지 않습니다.", GMod.GetApplicationProductName());
        }

        #endregion

        #region chkSaleAuto_Click

        private void chkSaleAuto_Click(object sender, RoutedEventArgs e) {
            // While automatic sale pricing is checked with the Y option, the sale price checkbox
            // is cleared and locked. In every other case it is enabled again.
            if (chkSaleAuto.IsChecked == true) {
                if (rbSaleAutoY.IsChecked == true) {
                    if (chk_SalePrice.IsChecked == true) {
                        chk_SalePrice.IsChecked = false;
                        // Setting IsChecked in code does not raise Click, so the handler is called
                        // directly to let its dependent state follow. It gets null for both
                        // arguments, so it must not use sender or e.
                        chk_SalePrice_Click(null, null);
                    }
                    chk_SalePrice.IsEnabled = false;
                }
                else {
                    chk_SalePrice.IsEnabled = true;
                }
            }
            else {
                chk_SalePrice.IsEnabled = true;
            }
        }

        #endregion

        #region rbSaleAutoY_Click

        private void rbSaleAutoY_Click(object sender, RoutedEventArgs e) {
            // Clears the sale price checkbox only when it was checked, calling its handler with
            // nulls as chkSaleAuto_Click does.
            if (rbSaleAutoY.IsChecked == true) {
                if (chk_SalePrice.IsChecked == true) {
                    chk_SalePrice.IsChecked = false;
                    chk_SalePrice_Click(null, null);
                }
            }

            // Choosing Y always locks the sale price checkbox, even when it was not checked.
            chk_SalePrice.IsEnabled = false;
        }

        #endregion

        #region rbSaleAutoN_Click

        private void rbSaleAutoN_Click(object sender, RoutedEventArgs e) {
            // Choosing N only re-enables the checkbox; a box cleared earlier stays unchecked.
            chk_SalePrice.IsEnabled = true;
        }

        #endregion

        #region chkBuyAuto_Click

        private void chkBuyAuto_Click(object sender, RoutedEventArgs e) {
            // Mirror of chkSaleAuto_Click for the buy price. With automatic buy pricing checked
            // and Y selected, chk_BuyPrice is cleared and disabled; otherwise it is enabled.
            if (chkBuyAuto.IsChecked == true) {
                if (rbBuyAutoY.IsChecked == true) {
                    if (chk_BuyPrice.IsChecked == true) {
                        chk_BuyPrice.IsChecked = false;
                        // Raises the buy price handler by hand with null arguments, since setting
                        // IsChecked in code does not fire Click.
                        chk_BuyPrice_Click(null, null);
                    }
                    chk_BuyPrice.IsEnabled = false;
                }
                else {
                    chk_BuyPrice.IsEnabled = true;
                }
            }
            else {
                chk_BuyPrice.IsEnabled = true;
            }
        }

        #endregion

        #region rbBuyAutoY_Click

        private void rbBuyAutoY_Click(object sender, RoutedEventArgs e) {
            // Same as rbSaleAutoY_Click for the buy side: clear if checked, then always disable.
            if (rbBuyAutoY.IsChecked == true) {
                if (chk_BuyPrice.IsChecked == true) {
                    chk_BuyPrice.IsChecked = false;
                    chk_BuyPrice_Click(null, null);
                }
            }

            chk_BuyPrice.IsEnabled = false;
        }

        #endregion

        #region rbBuyAutoN_Click

        private void rbBuyAutoN_Click(object sender, RoutedEventArgs e) {
            // Only re-enables the buy price checkbox; its checked state is not restored.
            chk_BuyPrice.IsEnabled = true;
        }

        #endregion

        #region 주문최저제한 도움말

        private void btnOrderMinQty_Click(object sender, RoutedEventArgs e) {
            // Help text: the minimum quantity that can be ordered per product, with the same
            // decimal rule as the maximum.
            MsgBox.ShowInformation("상품 별로 주문할 수 있는 최소 수량을 의미합니다.\n박스내품이 있는 경우 소수점은 적용되지 않습니다.", GMod.GetApplicationProductName());
        }

        #endregion

        #region 주문최저제한 체크 [ CHK ]

        private void chk_OrderMinQty_Click(object sender, RoutedEventArgs e) {
            // Reverse of chk_OrderMaxQty_Click. The min state is copied onto the max box and both
            // are updated, so clicking either box keeps the pair identical.
            chk_OrderMaxQty.IsChecked = chk_OrderMinQty.IsChecked;
            SetIsEnabled(chk_OrderMaxQty);
            SetIsEnabled(chk_OrderMinQty);
        }
        #endregion
    }
}
