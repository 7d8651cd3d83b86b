/*
 * Event handlers for the receipt option window that keep dependent controls consistent with the
 * options the user picks. Checkbox handlers enable or show the controls tied to them, and
 * selection handlers react only to changes the user makes, not to the first value a combo
 * receives. Form choices share one key scheme: keys above 1000 stand for custom forms, key =
 * receipt_custom.nidx + 1000. SetViewComboBoxItem, setVisibilityComboBoxItem and SetPrintTelLoc
 * look up a custom form's r_type and decide which items or phone-position combos apply to it.
 * btnFormOption_Click rebuilds those custom keys in cmbForm after the form-option dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    ///     ReceiptOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiptOptionWindow : Window
    {
        private void cmbSealKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with nothing removed is the first value the combo gets, such as during
            // loading, so it is skipped and the stored setting is not rewritten.
            if (e.RemovedItems.Count == 0) return;
            // The setting is written first and then read back, so SealKind always matches
            // m_cfgForm. int.Parse throws if the stored value is not an integer.
            m_cfgForm.SetValue("도장종류", cmbSealKind.SelectedValue.ToString());
            SealKind = int.Parse(m_cfgForm.GetValue("도장종류", "0"));

            // Seal kind "0" disables the seal button; any other value enables it.
            if (cmbSealKind.SelectedValue.ToString().Equals("0"))
                btnSeal.IsEnabled = false;
            else
                btnSeal.IsEnabled = true;

            // Runs after SealKind is updated, so the image loaded is the one for the new kind.
            LoadSealImg();
        }

        private void chkProjectInfoView_Click(object sender, RoutedEventArgs e)
        {
            // A Click raised by WPF always carries its RoutedEvent. A RoutedEventArgs built in
            // code without one makes the handler return, and the same guard appears in the other
            // Click handlers here.
            if (e.RoutedEvent == null) return;

            // Showing project info disables the phone, charge and customer-memo options and
            // enables project address instead. Unchecking reverses all five controls.
            if (chkProjectInfoView.IsChecked == true)
            {
                chkPrintToTel.IsEnabled = false;
                cmbPrintToTel.IsEnabled = false;
                chkPrintFromCharge.IsEnabled = false;
                chkPrintCustMemo.IsEnabled = false;
                chkProjectAddrView.IsEnabled = true;
            }
            else
            {
                chkPrintToTel.IsEnabled = true;
                cmbPrintToTel.IsEnabled = true;
                chkPrintFromCharge.IsEnabled = true;
                chkPrintCustMemo.IsEnabled = true;
                chkProjectAddrView.IsEnabled = false;
            }
        }

        private void btnOutPutSetUp_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            // The dialog gets m_cfgForm, so it works on the same settings object as this window.
            var wnd = new ReceiptOutTypeWindow(m_cfgForm);
            wnd.Owner = Owner;
            if (wnd.ShowDialog() == true)
            {
                // The print type is read back from application settings after the dialog is
                // confirmed. Type 0 disables printer selection and any other type enables it. A
                // cancelled dialog leaves the combo unchanged.
                if (Settings.Default.Receipt_PrintType == 0)
                    cmbPrinter.IsEnabled = false;
                else
                    cmbPrinter.IsEnabled = true;
            }
        }

        private void chkProjectNameView_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            if (chkProjectNameView.IsChecked == true)
                cmbProjectNamePoint.IsEnabled = true;
            else
                cmbProjectNamePoint.IsEnabled = false;
        }

        private void cmbProdNameFont_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // A product-name font value of 12 shows a resource message; other sizes show nothing.
            if (GMod.ConvertToInt(cmbProdNameFont.SelectedValue) == 12)
                MessageBox.Show(Properties.Resources.Str06924);
        }

        private void chkCustBankBook_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            if (chkCustBankBook.IsChecked == true)
                cmbCustBankType.IsEnabled = true;
            else
                cmbCustBankType.IsEnabled = false;
        }

        private void cmbPriceAmtFont_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        private void cmbPrintRemarksType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Only remarks type index 4 shows the previous-sale-price combo; every other index
            // collapses it.
            if (cmbPrintRemarksType.SelectedIndex == 4)
                cmbPrevSalePrice.Visibility = Visibility.Visible;
            else
                cmbPrevSalePrice.Visibility = Visibility.Collapsed;
        }

        private void cmbPrintRemarksType1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        private void cmbBottomFont_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        private void txtPrintSheetCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box is allowed so the user can clear it and type again.
            if (txtPrintSheetCount.Text.ToString().Equals(string.Empty)) return;

            // Any value ConvertToInt gives as zero or less is replaced with "1" (for example "0"
            // or "-3"). Setting Text raises this handler again, which then sees 1 and stops.
            if (GMod.ConvertToInt(txtPrintSheetCount.Text) <= 0) txtPrintSheetCount.Text = "1";
        }

        private void chkShowLastReceivable_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            if (chkShowLastReceivable.IsChecked == true)
                cmbLastReceivableType.IsEnabled = true;
            else
                cmbLastReceivableType.IsEnabled = false;
        }

        private void btnFormOption_Click(object sender, RoutedEventArgs e)
        {
            // The dialog may add, rename or remove custom forms, so the form list is rebuilt after
            // it closes.
            var wnd = new ReceiptFormOptionWindow(null);
            wnd.Owner = Owner;
            wnd.ShowDialog();

            // Reloads m_dtReceiptType from its source before the combo items are rebuilt.
            SetReceiptTypeTable();
            if (m_dtReceiptType != null)
            {
                var arrComboItem = new List<KeyValuePair<int, string>>();
                // The combo's ItemsSource is taken as the live list, so changes to arrComboItem
                // change the combo's items directly.
                arrComboItem = (List<KeyValuePair<int, string>>) cmbForm.ItemsSource;
                // Old custom entries (keys above 1000) are removed before re-adding, so a form is
                // never listed twice and deleted forms disappear. Built-in keys stay.
                arrComboItem.RemoveAll(x => x.Key > 1000);
                // Each custom form gets key nidx + 1000 and its name in 『』 brackets, e.g. nidx 7
                // named "A" becomes (1007, 『A』).
                foreach (DataRow currentRow in m_dtReceiptType.Rows)
                    arrComboItem.Add(new KeyValuePair<int, string>(
                        GMod.ConvertToInt(currentRow["nidx"]) + 1000
                        , string.Format("『{0}』", currentRow["name"])));

                // A plain List raises no change notifications, so the combo must be refreshed to
                // show the new items.
                cmbForm.Items.Refresh();
            }

            // Runs only when a custom form is still selected and its nidx (key - 1000) still
            // exists in the reloaded table.
            if (cmbForm.SelectedValue is int && (int) cmbForm.SelectedValue > 1000
                && m_dtReceiptType.Select("nidx = '" + ((int) cmbForm.SelectedValue - 1000) + "'").Length > 0)
            {
                // An r_type that is a multiple of 100 (e.g. 0 or 200) shows the separate from/to
                // charge checkboxes and hides the all-charge one. Any other r_type (e.g. 201) does
                // the reverse.
                if (GMod.ConvertToInt(m_dtReceiptType.Select("nidx = '" + ((int) cmbForm.SelectedValue - 1000)
                                                             + "'")[0]["r_type"]) % 100 == 0)
                {
                    chkPrintFromCharge.Visibility = Visibility.Visible;
                    chkPrintAllCharge.Visibility = Visibility.Hidden;
                    chkPrintToCharge.Visibility = Visibility.Visible;
                    lblPrintToCharge.Visibility = Visibility.Visible;
                }
                else
                {
                    chkPrintFromCharge.Visibility = Visibility.Hidden;
                    chkPrintAllCharge.Visibility = Visibility.Visible;
                    chkPrintToCharge.Visibility = Visibility.Hidden;
                    lblPrintToCharge.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// The lock disables the four tab groups and both bulk price buttons together. Unlocking
        /// re-enables all six.
        /// </summary>
        private void chkSetLock_Click(object sender, RoutedEventArgs e)
        {
            if (chkSetLock.IsChecked == true)
            {
                tab1_g1.IsEnabled = false;
                tab2_g1.IsEnabled = false;
                tab3_g1.IsEnabled = false;
                tab4_g1.IsEnabled = false;
                btnPriceClearAll.IsEnabled = false;
                btnPriceCheckAll.IsEnabled = false;
            }
            else
            {
                tab1_g1.IsEnabled = true;
                tab2_g1.IsEnabled = true;
                tab3_g1.IsEnabled = true;
                tab4_g1.IsEnabled = true;
                btnPriceClearAll.IsEnabled = true;
                btnPriceCheckAll.IsEnabled = true;
            }
        }

        private void visibleSetOfOfflineMode()
        {
            // Only the email button is hidden for offline mode.
            btnSendEmail.Visibility = Visibility.Collapsed;
        }

        private void chkBoxQtyView_Click(object sender, RoutedEventArgs e)
        {
            // Nothing changes unless box quantities are in use. The bowl zero checkbox is toggled
            // only when bowls are in use too.
            if (!GVar.IsBowlUse && GVar.IsBoxUse)
            {
                if (chkBoxQtyView.IsChecked == true)
                {
                    chkBoxZeroView.Visibility = Visibility.Visible;
                    chkPceZeroView.Visibility = Visibility.Visible;
                }
                else
                {
                    chkBoxZeroView.Visibility = Visibility.Collapsed;
                    chkPceZeroView.Visibility = Visibility.Collapsed;
                }
            }
            else if (GVar.IsBowlUse && GVar.IsBoxUse)
            {
                if (chkBoxQtyView.IsChecked == true)
                {
                    chkBoxZeroView.Visibility = Visibility.Visible;
                    chkBowlZeroView.Visibility = Visibility.Visible;
                    chkPceZeroView.Visibility = Visibility.Visible;
                }
                else
                {
                    chkBoxZeroView.Visibility = Visibility.Collapsed;
                    chkBowlZeroView.Visibility = Visibility.Collapsed;
                    chkPceZeroView.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void btnPrintReceiveToday_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            // Tells the user that this option lists all deposits by deal date, whether or not they
            // are linked to a deal number.
            MsgBox.ShowInformation("해당기능은 거래번호 연결여부와 상관없이\n\n거래일자 기준 입금건 모두를 표시하는 기능입니다.\n\n사용상 주의하시길 바랍니다.");
        }

        private void chkPrintDealdate_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            // chkAllPntDealdate is usable only while chkPrintDealdate is checked.
            chkAllPntDealdate.IsEnabled = (chkPrintDealdate.IsChecked == true);
        }

        private void cmbFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This handler uses IsLoaded rather than RemovedItems to ignore selections made before
            // the combo is loaded.
            if (!((ComboBox) sender).IsLoaded) return;
            // Reads the size from the selected ComboBoxItem's Content text. A size of 12 shows the
            // same resource message as the product-name font.
            if (
                GMod.ConvertToInt(((ComboBoxItem) ((ComboBox) sender).SelectedItem).Content
                                             .ToString()) == 12)
                MessageBox.Show(Properties.Resources.Str06924);
        }

        private void chkProjectAddrView_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
        }

        private void chkPrintSlipBigo_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
            // The slip remark combo is enabled only while its checkbox is checked.
            cmbSlipBigo.IsEnabled = (chkPrintSlipBigo.IsChecked == true);
        }

        /// <summary>
        /// The form a custom form (receipt_custom.r_type) is, in the per-form rules below; the values are not in
        /// the sources, so the members are numbered in the order the rules name them.
        /// </summary>
        private enum ReceiptFormType { 거래명세서, 약식출고증, 바코드라벨, 출고증, 납품의뢰서 }

        /// <summary>
        /// Shows or hides one item of an options combo for a form type and keeps the combo's
        /// selection valid. A built-in type (1000 or less) hides the item unless it is in
        /// arrFormType. A custom type starts visible, and then its receipt_custom r_type decides
        /// the final state.
        /// </summary>
        private void SetViewComboBoxItem(List<cmbFormType> arrFormType, ComboBoxItem _item, cmbFormType _iTypeValue)
        {
            DataTable dtTmp = null;
            int iTypeValue = -1;
            // The parent combo's index is saved first, because changing item visibility can
            // disturb the selection.
            var iSelectIndex = ((ComboBox) ItemsControl.ItemsControlFromItemContainer(_item)).SelectedIndex;

            _item.Visibility = (arrFormType.Contains(_iTypeValue) == false && (int) _iTypeValue <= 1000)
                                   ? Visibility.Collapsed
                                   : Visibility.Visible;

            // Only custom keys are looked up, e.g. key 1012 queries nidx 12. For built-in keys
            // dtTmp stays null, iTypeValue stays -1, and the switch changes nothing.
            if ((int) _iTypeValue > 1000)
                dtTmp = GVar.Db.GetDataTable("SELECT r_type, nidx FROM receipt_custom WHERE nidx = "
                                             + ((int) _iTypeValue - 1000), true, false);
            // Rows[0] assumes the custom form still exists. An empty result throws here.
            if (dtTmp != null) iTypeValue = int.Parse(dtTmp.Rows[0]["r_type"].ToString());
            // r_type is compared with the ReceiptFormType members in declaration order (0 to 4).
            // Statement forms hide the item and simplified slips show it. Barcode labels hide only
            // cmbBacodeLabel, and shipping slips hide the memo and remark items when the memo item
            // is the one being handled.
            switch (iTypeValue)
            {
                case (int) ReceiptFormType.거래명세서:
                    _item.Visibility = Visibility.Collapsed;
                    break;
                case (int) ReceiptFormType.약식출고증:
                    _item.Visibility = Visibility.Visible;
                    break;
                case (int) ReceiptFormType.바코드라벨:
                    if (_item == cmbBacodeLabel)
                        cmbBacodeLabel.Visibility = Visibility.Collapsed;
                    break;
                case (int) ReceiptFormType.출고증:
                    if (_item == cmbSlipCustMemo)
                    {
                        cmbSlipCustMemo.Visibility = Visibility.Collapsed;
                        cmbSlipCustBigo.Visibility = Visibility.Collapsed;
                    }
                    break;
                default:
                    break;
            }

            // A visible item gets the saved index back. A hidden item that was the selected one
            // moves the selection to index 0, so a collapsed item is never left selected.
            // Otherwise the saved index is restored.
            if (_item.Visibility == Visibility.Visible)
                ((ComboBox) ItemsControl.ItemsControlFromItemContainer(_item)).SelectedIndex = iSelectIndex;
            else if (_item.Visibility == Visibility.Collapsed)
                if (ItemsControl.ItemsControlFromItemContainer(_item) is ComboBox &&
                    _item == (((ComboBox) ItemsControl.ItemsControlFromItemContainer(_item)).Items
                                                                                            .GetItemAt(iSelectIndex)))
                    ((ComboBox) ItemsControl.ItemsControlFromItemContainer(_item)).SelectedIndex = 0;
                else
                    ((ComboBox) ItemsControl.ItemsControlFromItemContainer(_item)).SelectedIndex = iSelectIndex;
        }


        /// <summary>
        /// Same rules and steps as SetViewComboBoxItem, line for line, so any change to the
        /// form-type rules must be made in both methods.
        /// </summary>
        private void setVisibilityComboBoxItem(List<cmbFormType> arrFormType, ComboBoxItem _item, cmbFormType _iTypeValue)
        {
            DataTable dtTmp = null;
            int iTypeValue = -1;
            var iSelectIndex = ((ComboBox) ItemsControl.ItemsControlFromItemContainer(_item)).SelectedIndex;

            _item.Visibility = (arrFormType.Contains(_iTypeValue) == false && (int) _iTypeValue <= 1000)
                                   ? Visibility.Collapsed
                                   : Visibility.Visible;

            // Custom keys map to receipt_custom.nidx = key - 1000. Built-in keys leave iTypeValue
            // at -1, which the switch ignores.
            if ((int) _iTypeValue > 1000)
                dtTmp = GVar.Db.GetDataTable("SELECT r_type, nidx FROM receipt_custom WHERE nidx = "
                                             + ((int) _iTypeValue - 1000), true, false);
            if (dtTmp != null) iTypeValue = int.Parse(dtTmp.Rows[0]["r_type"].ToString());
            switch (iTypeValue)
            {
                case (int) ReceiptFormType.거래명세서:
                    _item.Visibility = Visibility.Collapsed;
                    break;
                case (int) ReceiptFormType.약식출고증:
                    _item.Visibility = Visibility.Visible;
                    break;
                case (int) ReceiptFormType.바코드라벨:
                    if (_item == cmbBacodeLabel)
                        cmbBacodeLabel.Visibility = Visibility.Collapsed;
                    break;
                case (int) ReceiptFormType.출고증:
                    if (_item == cmbSlipCustMemo)
                    {
                        cmbSlipCustMemo.Visibility = Visibility.Collapsed;
                        cmbSlipCustBigo.Visibility = Visibility.Collapsed;
                    }
                    break;
                default:
                    break;
            }

            // Restores the selection as in SetViewComboBoxItem, moving to index 0 only when the
            // hidden item was selected.
            if (_item.Visibility == Visibility.Visible)
                ((ComboBox) ItemsControl.ItemsControlFromItemContainer(_item)).SelectedIndex = iSelectIndex;
            else if (_item.Visibility == Visibility.Collapsed)
                if (ItemsControl.ItemsControlFromItemContainer(_item) is ComboBox &&
                    _item == (((ComboBox) ItemsControl.ItemsControlFromItemContainer(_item)).Items
                                                                                            .GetItemAt(iSelectIndex)))
                    ((ComboBox) ItemsControl.ItemsControlFromItemContainer(_item)).SelectedIndex = 0;
                else
                    ((ComboBox) ItemsControl.ItemsControlFromItemContainer(_item)).SelectedIndex = iSelectIndex;
        }

        private void btnPriceRef_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help address in Internet Explorer by executable name.
            Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        /// <summary>
        /// Builds the bank book list for the logged-in user's office, leaving out hidden books.
        /// Each row's name is the bank alias, book name and account number joined by spaces, e.g.
        /// "Alias Main 123-45". Rows are ordered by nidx.
        /// </summary>
        private DataTable GetBankListDt()
        {
            string sSql = string.Empty;
            sSql = sSql + " SELECT nidx, CONCAT(b.bankalias, ' ', a.name, ' ', a.acntnumber) AS name ";
            sSql = sSql + " FROM bankbook AS a ";
            sSql = sSql + " INNER JOIN bank AS b ON a.bankcode = b.code ";
            sSql = sSql + " WHERE a.ocode =" + GVar.LoginUser.OfficeCode;
            sSql = sSql + " AND a.hidden = 0 ";
            sSql = sSql + " ORDER BY nidx ";

            return GVar.Db.GetDataTable(sSql, true, false);
        }

        private void btnBankbook_Click(object sender, RoutedEventArgs e)
        {
            // The address is started through the shell, so the system's default handler for it
            // opens it.
            Process.Start(m_helpBankAddr);
        }

        private void chkAutoCostOffset_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            // The cost-offset type combo is enabled only while automatic cost offset is checked.
            if (chkAutoCostOffset.IsChecked == true)
                cmbAutoCostOffsetType.IsEnabled = true;
            else
                cmbAutoCostOffsetType.IsEnabled = false;
        }

        private void cmbCompSnFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!((ComboBox) sender).IsLoaded) return;
            // Reads the font size from the item's Content text. A size of 12 shows the same
            // resource message as the other font combos.
            if (
                GMod.ConvertToInt(((ComboBoxItem) ((ComboBox) sender).SelectedItem).Content
                                             .ToString()) == 12)
                MessageBox.Show(Properties.Resources.Str06924);
        }

        private void chkPrintSameNorm_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            // The return-product option appears only while same-norm printing is checked.
            if (chkPrintSameNorm.IsChecked == true)
                chkPrintReturnProduct.Visibility = Visibility.Visible;
            else
                chkPrintReturnProduct.Visibility = Visibility.Collapsed;
        }

        private void chkSumAmt_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            // The per-item sum option appears only while sum amount is checked.
            if (chkSumAmt.IsChecked == true)
                chkSumAmtEach.Visibility = Visibility.Visible;
            else
                chkSumAmtEach.Visibility = Visibility.Collapsed;
        }

        private void cmbPrintBarcodeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // The barcode number combo appears only for barcode types at index 0 or 4.
            if (cmbPrintBarcodeType.SelectedIndex == 0 || cmbPrintBarcodeType.SelectedIndex == 4)
                cmbPrintBarcodeNo.Visibility = Visibility.Visible;
            else
                cmbPrintBarcodeNo.Visibility = Visibility.Collapsed;
        }

        private void cmbPrintToTelLoc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Keeps the two phone-position combos consistent. Setting the other combo raises its
            // own handler, e.g. choosing To index 2 sets From to 3, and From's handler then
            // unchecks the supplier phone and disables its combos. To 0 with From at 1 or 2 sets
            // From to 0, and From's handler then leaves To alone.
            switch (cmbPrintToTelLoc.SelectedIndex)
            {
                case 0:
                    if (cmbPrintFromTelLoc.SelectedIndex == 1 || cmbPrintFromTelLoc.SelectedIndex == 2)
                        cmbPrintFromTelLoc.SelectedIndex = 0;
                    break;
                case 1:
                    if (cmbPrintFromTelLoc.SelectedIndex == 0 || cmbPrintFromTelLoc.SelectedIndex == 2)
                        cmbPrintFromTelLoc.SelectedIndex = 1;
                    break;
                case 2:
                    cmbPrintFromTelLoc.SelectedIndex = 3;
                    break;
                case 3:
                    // Index 3 turns off the recipient phone option altogether and disables both of
                    // its combos.
                    chkPrintToTel.IsChecked = false;
                    cmbPrintToTel.IsEnabled = false;
                    cmbPrintToTelLoc.IsEnabled = false;
                    break;
            }
        }

        private void cmbPrintFromTelLoc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Mirror of cmbPrintToTelLoc_SelectionChanged. Each adjustment here raises that
            // handler, which only changes this combo back in the index 2 case.
            switch (cmbPrintFromTelLoc.SelectedIndex)
            {
                case 0:
                    if (cmbPrintToTelLoc.SelectedIndex == 1 || cmbPrintToTelLoc.SelectedIndex == 2)
                        cmbPrintToTelLoc.SelectedIndex = 0;
                    break;
                case 1:
                    if (cmbPrintToTelLoc.SelectedIndex == 0 || cmbPrintToTelLoc.SelectedIndex == 2)
                        cmbPrintToTelLoc.SelectedIndex = 1;
                    break;
                case 2:
                    cmbPrintToTelLoc.SelectedIndex = 3;
                    break;
                case 3:
                    // Index 3 turns off the supplier phone option and disables both of its combos.
                    chkPrintFromTel.IsChecked = false;
                    cmbPrintFromTel.IsEnabled = false;
                    cmbPrintFromTelLoc.IsEnabled = false;
                    break;
            }
        }

        private void cmbForm_email_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            try
            {
                // Reads the key of the first newly selected form and applies the phone-position
                // rules for it.
                if ((e.AddedItems as object[])?.Length > 0)
                {
                    var SelectValue = ((KeyValuePair<int, string>) e.AddedItems[0]).Key;
                    SetPrintTelLoc(SelectValue, sender);
                }
            }
            catch (Exception)
            {
            }
        }

        private void btnPrintTelHelp_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
            // Explains the phone print-position settings and that they apply only to A4 half-page
            // forms.
            MsgBox.ShowInformation("[공급자 연락처], [공급받는자 연락처] 인쇄 시 \r\n출력 위치를 설정합니다. \r\n\r\n※ 해당 기능은 A4 반장 양식에서만 적용됩니다.");
        }

        /// <summary>
        /// The phone position combos are usable only for the built-in A4 half-page forms (the statement
        /// forms, as the help text says), or for custom forms whose r_type is statement, shipping slip or
        /// delivery request. Each combo is enabled only when its phone checkbox is also checked. All other
        /// forms disable both.
        /// </summary>
        private void SetPrintTelLoc(int _iTypeKey, object sender)
        {
            // A combo with no selected item leaves the position combos unchanged.
            if (((MjComboBox) sender).SelectedItem == null) return;

            // The built-in check uses the sender's selected key directly; _iTypeKey is only used
            // for the custom lookup below.
            if (HalfPageFormTypes.Contains((cmbFormType) ((KeyValuePair<int, string>) ((MjComboBox) sender).SelectedItem).Key))
            {
                if (chkPrintFromTel.IsChecked == true)
                    cmbPrintFromTelLoc.IsEnabled = true;
                else
                    cmbPrintFromTelLoc.IsEnabled = false;

                if (chkPrintToTel.IsChecked == true)
                    cmbPrintToTelLoc.IsEnabled = true;
                else
                    cmbPrintToTelLoc.IsEnabled = false;
            }
            else if (_iTypeKey > 1000)
            {
                // ExecuteScalar returns the first column of the first row, here r_type. For
                // example, key 1005 reads the r_type of nidx 5.
                var iComp = GMod.ConvertToInt(GVar.Db.ExecuteScalar(
                    "SELECT r_type, nidx FROM receipt_custom WHERE nidx = " + (_iTypeKey - 1000), false));
                switch (iComp)
                {
                    // Members in declaration order, so r_type 0, 3 and 4 allow positions and any
                    // other value disables both combos.
                    case (int) ReceiptFormType.거래명세서:
                    case (int) ReceiptFormType.출고증:
                    case (int) ReceiptFormType.납품의뢰서:
                        if (chkPrintFromTel.IsChecked == true)
                            cmbPrintFromTelLoc.IsEnabled = true;
                        else
                            cmbPrintFromTelLoc.IsEnabled = false;

                        if (chkPrintToTel.IsChecked == true)
                            cmbPrintToTelLoc.IsEnabled = true;
                        else
                            cmbPrintToTelLoc.IsEnabled = false;
                        break;
                    default:
                        cmbPrintFromTelLoc.IsEnabled = false;
                        cmbPrintToTelLoc.IsEnabled = false;
                        break;
                }
            }
            else
            {
                cmbPrintFromTelLoc.IsEnabled = false;
                cmbPrintToTelLoc.IsEnabled = false;
            }
        }

        private void chkPrintZeroAmount_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;

            // The show-zero-amount option is usable only while print-zero-amount is checked.
            if (chkPrintZeroAmount.IsChecked == true)
                chkShowZeroAmount.IsEnabled = true;
            else
                chkShowZeroAmount.IsEnabled = false;
        }

        private void chkDayoftheweek_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#18632");
        }

        private void btnContinuePrintHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("연속인쇄 설정 시 거래처(거래번호별) 인쇄매수만큼 연속으로 출력되는 기능입니다.\r\n(A4양식에서만 적용)\r\n\r\n해당 설정 체크 시 인쇄미리보기할 경우 첫페이지만 조회됩니다.");
        }

        private void chkPrintQntSum_Click(object sender, RoutedEventArgs e)
        {
            // This handler has no RoutedEvent guard, so it also acts when called from code. The
            // zero-view option for quantity sums appears only while quantity sums are printed.
            if (chkPrintQntSum.IsChecked == true)
                chkQntSumZeroView.Visibility = Visibility.Visible;
            else
                chkQntSumZeroView.Visibility = Visibility.Collapsed;
        }

        private void chkAutoFontSize_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#20465");
        }

        private void chkTaxProductMark_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#20721");
        }

        private void chkReturnColor_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null) return;
            // The return-color type combo is enabled only while return coloring is checked.
            cmbReturnColorType.IsEnabled = (chkReturnColor.IsChecked == true);
        }
    }
}
