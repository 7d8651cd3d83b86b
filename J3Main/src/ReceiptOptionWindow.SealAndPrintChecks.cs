/*
 * Shows, replaces and removes the seal image on a receipt options window, and keeps that window's
 * print options consistent by enabling or disabling dependent controls when a checkbox or text box
 * changes. The seal comes from one of two places, chosen by SealKind: a per-user value (Seal,
 * saved under the config key "도장") or an office value (OfficeSeal, backed by the offices table).
 * imgSeal.Source is the shared state. LoadSealImg fills it from a file path, SetSealImg replaces
 * it from a file dialog and saves its string form, and btnSealDel_Click clears both the stored
 * value and the image. The event handlers change only enabled and checked states, plus messages
 * and text fixes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using Microsoft.Win32;
using DevExpress.XtraReports.UI;

namespace J3Main
{
    /// <summary>
    /// ReceiptOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiptOptionWindow : Window
    {
        #region 도장 파일 Upload

        /// <summary>
        /// Turns the stored seal reference into a path and shows it in imgSeal. For the per-user
        /// kind, the first eight characters of Seal are dropped. A Seal of exactly eight characters
        /// gives an empty name, so the image is cleared.
        /// </summary>
        private void LoadSealImg()
        {
            string l_sFileName = String.Empty;

            if (this.SealKind == 1)
            {
                // The empty test comes before the null test, but a null Seal is still safe because
                // `&&` stops at `Seal != null` before Length is read.
                if (Seal != String.Empty && Seal != null && Seal.Length > 7)
                    l_sFileName = Seal.Substring(8);
            }
            else
            {
                if (OfficeSeal != String.Empty && OfficeSeal != null)
                    l_sFileName = OfficeSeal.ToString();
            }

            // The Seal length test applies only to the per-user kind, and it is reached only once
            // a file name has been found.
            if (l_sFileName == String.Empty || l_sFileName == null || (this.SealKind == 1 && Seal.Length <= 7))
            {
                // Clearing here means a stale image from an earlier load never stays on screen
                // when there is no reference.
                imgSeal.Source = null;
                return;
            }

            // A missing file returns without touching imgSeal. The user is warned only when the
            // seal is set to print.
            if (!File.Exists(l_sFileName))
            {
                if (chkPrintSeal.IsChecked == true)
                {
                    // 디스크에서 도장 이미지를 찾을 수 없습니다
                    System.Windows.MessageBox.Show(Properties.Resources.Str04727 + " " + l_sFileName.Substring(8) + "\n\n" +
                        // 인쇄를 진행할 경우 도장이 출력되지 않을 수 있습니다
                        Properties.Resources.Str06655, Properties.Resources.Str06654);
                }
                return;
            }

            // Any failure while building the bitmap is passed to GMod.ExceptionCommon instead of
            // escaping the caller.
            try
            {
                var l_bmp = new BitmapImage(new Uri(l_sFileName));
                imgSeal.Source = l_bmp;
            }
            catch (Exception ex) { GMod.ExceptionCommon(ex, true, ""); }
        }

        /// <summary>
        /// Lets the user pick an image file and shows it. Afterwards it always writes the current
        /// image's string form to the per-user config, even when the dialog is cancelled, so a
        /// cancel re-saves whatever imgSeal already shows.
        /// </summary>
        private void SetSealImg()
        {
            OpenFileDialog l_dlg = new OpenFileDialog();
            l_dlg.FileName = "Images";
            l_dlg.DefaultExt = ".gif";
            l_dlg.Filter = "Pictures (*.jpg;*.gif;*.png;*.bmp)|*.jpg;*.gif;*png;*bmp";

            if (l_dlg.ShowDialog() == true)
            {
                string l_sFileName = l_dlg.FileName;
                string l_sErrMsg;
                // Passes 16 * 1024 = 16384 as the third argument. A null result counts as a
                // failure and the returned error text is shown, so the image is not replaced, and
                // the early return also skips the config write below.
                if (FileDir.ReadFileAllBytes(l_sFileName, out l_sErrMsg, (16 * 1024)) == null)
                {
                    System.Windows.MessageBox.Show(l_sErrMsg);
                    return;
                }
                BitmapImage l_bmp = new BitmapImage();
                // The URI must be set between BeginInit and EndInit for the bitmap to load from
                // the chosen file.
                l_bmp.BeginInit();
                l_bmp.UriSource = new Uri(l_sFileName);
                l_bmp.EndInit();
                // Freezing makes the bitmap read-only in WPF, so it can no longer be changed after
                // it is assigned.
                l_bmp.Freeze();
                imgSeal.Source = l_bmp;
            }
            m_cfgForm.SetValue("도장", GetSealImgUri());
        }

        /// <summary>
        /// Returns an empty string when there is no image. Otherwise it returns the source's
        /// ToString form, which is the value stored under "도장" and later trimmed by LoadSealImg.
        /// </summary>
        private string GetSealImgUri()
        {
            if (imgSeal.Source == null) return String.Empty;
            return imgSeal.Source.ToString();
        }

        /// <summary>
        /// Hands the image's string form to Process.Start, so the system opens it with whatever
        /// program is associated with it. Nothing happens when no image is loaded.
        /// </summary>
        private void ShowEnlargedSealImg()
        {
            if (imgSeal.Source == null) return;
            System.Diagnostics.Process.Start("" + imgSeal.Source.ToString());
        }

        /// <summary>
        /// After a yes/no confirmation, clears the seal for the current kind. The per-user kind
        /// empties the config entry and Seal. The office kind nulls the image columns of one
        /// offices row and empties OfficeSeal.
        /// </summary>
        private void btnSealDel_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo(Properties.Resources.Str04129, Properties.Resources.Str04128) == MessageBoxResult.No) return;

            if (SealKind == 1)
            {
                m_cfgForm.SetValue("도장", String.Empty);
                Seal = String.Empty;
            }
            else
            {
                // Picks the office code. A logged-in office normally uses the login user's office
                // code, and otherwise Office is used. With AddonMarsaYn set, a logged-in office
                // uses m_iOcode instead. Example: IsLoginOffice true and AddonMarsaYn true gives
                // m_iOcode.
                int l_icode = 0;
                if (IsLoginOffice)
                {
                    l_icode = GVar.LoginUser.OfficeCode;
                }
                else
                {
                    l_icode = Office;
                }
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (IsLoginOffice)
                    {
                        l_icode = m_iOcode;
                    }
                    else
                    {
                        l_icode = Office;
                    }
                }

                // The code is an int placed straight into the SQL text, so the WHERE clause always
                // holds a plain number.
                GVar.Db.ExecuteNonQuery(String.Format("UPDATE offices SET seal_img1 = null, seal_img1_type = '' WHERE code = {0}",l_icode));

                OfficeSeal = String.Empty;
            }

            // Runs for both kinds, passing a null blob to TableBase.BlobToImage for imgSeal.
            TableBase.BlobToImage(null, imgSeal);
        }
        #endregion
        #region Event

        #region 영수증 옵션이 변경된 경우.
        private void btnPrintDeal_Click(object sender, RoutedEventArgs e)
        {
            // A RoutedEventArgs built with its default constructor has a null RoutedEvent, so a
            // handler called directly that way returns at once. Every handler below uses the same
            // guard.
            if (e.RoutedEvent == null)
                return;
            MsgBox.ShowInformation(Properties.Resources.Str06916);
        }

        /// <summary>
        /// The barcode type combo can be used only while barcode printing is checked.
        /// </summary>
        private void chkPrintBarcode_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            if (chkPrintBarcode.IsChecked == true)
            {
                cmbPrintBarcodeType.IsEnabled = true;
            }
            else
            {
                cmbPrintBarcodeType.IsEnabled = false;
            }
        }

        private void chkPrintCustCode2_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            // 거래처코드2의 출력 여부 
            if (chkPrintCustCode2.IsChecked == true)
            {
                // Both code 2 combos follow the one checkbox together.
                cmbPrintCustCode12.IsEnabled = true;
                cmbPrintCustCode2Supplier.IsEnabled = true;
            }
            else
            {
                cmbPrintCustCode12.IsEnabled = false;
                cmbPrintCustCode2Supplier.IsEnabled = false;
            }
        }

        private void chkProdSplitNorm_Click(object sender, RoutedEventArgs e)
        {
            // 상품명 세로단위 출력
            if (e.RoutedEvent == null)
                return;
            // The length box is editable only while split printing is checked.
            if (chkProdSplitNorm.IsChecked == true)
            {
                txtNormLen.IsEnabled = true;
            }
            else
            {
                txtNormLen.IsEnabled = false;
            }
        }

        /// <summary>
        /// Fills an empty box with "20", then accepts any number from 2 to 40, decimals included.
        /// For example, "1.5" and "abc" fail, while "40" and "2.5" pass.
        /// </summary>
        private void txtNormLen_LostFocus(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            if (txtNormLen.Text.Length == 0 || txtNormLen.Text.Equals(String.Empty))
            {
                txtNormLen.Text = "20";
            }
            double l_dNormLen;
            if (!double.TryParse(txtNormLen.Text, out l_dNormLen) || l_dNormLen < 2 || l_dNormLen > 40)
            {
                // 설정가능 용지폭은 2~40(mm) 사이\n\n다시입력바랍니다.
                MsgBox.ShowError(Properties.Resources.Str06906);
                // On failure the box is cleared and refocused. If focus leaves again while it is
                // still empty, the next run fills in "20".
                txtNormLen.Text = string.Empty;
                txtNormLen.Focus();
            }
        }

        private void txtNormLen2_LostFocus(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            // An empty box falls back to 0. Only whole numbers from 0 to 99 pass, and a decimal
            // such as 1.5 is rejected with the range message.
            if (txtNormLen2.Text.Length == 0 || txtNormLen2.Text.Equals(String.Empty))
            {
                txtNormLen2.Text = "0";
            }
            int l_iNormLen2;
            if (!int.TryParse(txtNormLen2.Text, out l_iNormLen2) || l_iNormLen2 < 0 || l_iNormLen2 > 99)
            {
                // 설정가능 금액간 간격은 0~99(mm) 사이\n\n다시입력바랍니다.
                MsgBox.ShowError(Properties.Resources.Str06917);
                // As with txtNormLen, the cleared box becomes "0" the next time it loses focus
                // while still empty.
                txtNormLen2.Text = string.Empty;
                txtNormLen2.Focus();
            }
        }

        private void chkPrintAmount_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // Showing zero amounts and adding VAT both depend on amount printing being checked.
            if (chkPrintAmount.IsChecked == true)
            {
                chkShowZeroAmount.IsEnabled = true;
                chkAmountAddVat.IsEnabled = true;
            }
            else
            {
                chkShowZeroAmount.IsEnabled = false;
                chkAmountAddVat.IsEnabled = false;
            }
        }

        private void chkShowZeroAmount_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // The notice appears only when the option is turned on. Turning it off shows nothing.
            if (chkShowZeroAmount.IsChecked == true)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06918 +
                    Properties.Resources.Str06919 +
                    Properties.Resources.Str06920);
            }
        }

        private void chkPrintVat_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            // The remarks type and previous sale price combos follow VAT printing.
            if (chkPrintVat.IsChecked == true)
            {
                cmbPrintRemarksType.IsEnabled = true;
                cmbPrevSalePrice.IsEnabled = true;
            }
            else
            {
                cmbPrintRemarksType.IsEnabled = false;
                cmbPrevSalePrice.IsEnabled = false;
            }
        }

        private void chkPrintVatRemarks_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            if (chkPrintVatRemarks.IsChecked == true)
            {
                cmbPrintRemarksType1.IsEnabled = true;
            }
            else
            {
                cmbPrintRemarksType1.IsEnabled = false;
            }
        }

        /// <summary>
        /// Besides its own dependents, this also sets chkReceiveDC from chkPrintReceivable's state,
        /// not from chkPrintReceive.
        /// </summary>
        private void chkPrintReceive_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            if (chkPrintReceive.IsChecked == true)
            {
                pceColor.IsEnabled = true;
                chkPrintReceiveBigoPoint.IsEnabled = true;
            }
            else
            {
                pceColor.IsEnabled = false;
                chkPrintReceiveBigoPoint.IsEnabled = false;
            }

            if (chkPrintReceivable.IsChecked == true)
            {
                chkReceiveDC.IsEnabled = true;
            }
            else
            {
                chkReceiveDC.IsEnabled = false;
            }
        }

        private void chkPrintTotalAmount_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            if (chkPrintTotalAmount.IsChecked == true)
            {
                cmbPrintTotalAmountType.IsEnabled = true;
                chkPrintSupplyPriceVat.IsEnabled = true;
                chkPrintReceivable.IsEnabled = true;
                chkReCal.IsEnabled = true;

                // The nested receivable controls need both boxes checked. When total printing is
                // on, they follow chkPrintReceivable, in the same way chkPrintReceivable_Click
                // sets them.
                if (chkPrintReceivable.IsChecked == true)
                {
                    dpLastReceivable.IsEnabled = true;
                    chkAutoCostOffset.IsEnabled = true;
                    chkReceivableContainReceive.IsEnabled = true;
                    chkPrintBeforeReceivable.IsEnabled = true;
                }
                else
                {
                    dpLastReceivable.IsEnabled = false;
                    chkAutoCostOffset.IsEnabled = false;
                    chkReceivableContainReceive.IsEnabled = false;
                    chkPrintBeforeReceivable.IsEnabled = false;
                }
            }
            else
            {
                // Turning totals off disables every dependent control, including the nested
                // receivable ones, whatever chkPrintReceivable shows.
                cmbPrintTotalAmountType.IsEnabled = false;
                chkPrintSupplyPriceVat.IsEnabled = false;
                chkPrintReceivable.IsEnabled = false;
                dpLastReceivable.IsEnabled = false;
                chkAutoCostOffset.IsEnabled = false;
                chkReceivableContainReceive.IsEnabled = false;
                chkReCal.IsEnabled = false;
                chkPrintBeforeReceivable.IsEnabled = false;
            }
        }

        private void chkPrintReceivable_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            // Keeps the same four controls in step as the nested block in
            // chkPrintTotalAmount_Click. A change to one list should be made in both.
            if (chkPrintReceivable.IsChecked == true)
            {
                dpLastReceivable.IsEnabled = true;
                chkAutoCostOffset.IsEnabled = true;
                chkReceivableContainReceive.IsEnabled = true;
                chkPrintBeforeReceivable.IsEnabled = true;
            }
            else
            {
                dpLastReceivable.IsEnabled = false;
                chkAutoCostOffset.IsEnabled = false;
                chkReceivableContainReceive.IsEnabled = false;
                chkPrintBeforeReceivable.IsEnabled = false;
            }
        }
        #endregion

        #region 인쇄 탭 : 일괄 해제, 일괄 선택 버튼.
        /// <summary>
        /// 일괄해제 버튼 클릭.
        /// </summary>
        private void btnPriceClearAll_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            // Moves to tab 2 unless tab 2 or 3 is already shown, so the changed boxes are in view.
            if (myTabCtrl.SelectedIndex != 2 &&
                myTabCtrl.SelectedIndex != 3)
                myTabCtrl.SelectedIndex = 2;

            // Setting IsChecked in code does not raise Click, so the enable handlers above do not
            // run. Each dependent control's IsEnabled is therefore set by hand below.
            chkPrintPrice.IsChecked = false;
            chkPrintAmount.IsChecked = false;
            chkPrintReceivable.IsChecked = false;
            chkPrintVat.IsChecked = false;
            chkPrintTotalAmount.IsChecked = false;
            chkPrintSupplyPriceVat.IsChecked = false;
            // The dependents are only disabled, and their own checked states are left as they
            // were.
            chkShowZeroAmount.IsEnabled = false;
            chkAmountAddVat.IsEnabled = false;
            pceColor.IsEnabled = false;
            chkReceiveDC.IsEnabled = false;
            cmbPrintTotalAmountType.IsEnabled = false;
            chkPrintSupplyPriceVat.IsEnabled = false;
            chkPrintReceivable.IsEnabled = false;
            chkReCal.IsEnabled = false;
            dpLastReceivable.IsEnabled = false;
            chkAutoCostOffset.IsEnabled = false;
            chkReceivableContainReceive.IsEnabled = false;
            chkPrintBeforeReceivable.IsEnabled = false;
        }

        private void btnPriceCheckAll_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            if (myTabCtrl.SelectedIndex != 2 &&
                myTabCtrl.SelectedIndex != 3)
                myTabCtrl.SelectedIndex = 2;

            // Mirrors the clear-all list. Again, the Click handlers do not run, so dependents are
            // enabled here directly.
            chkPrintPrice.IsChecked = true;
            chkPrintAmount.IsChecked = true;
            chkPrintReceivable.IsChecked = true;
            chkPrintVat.IsChecked = true;
            chkPrintTotalAmount.IsChecked = true;
            chkPrintSupplyPriceVat.IsChecked = true;
            chkShowZeroAmount.IsEnabled = true;
            chkAmountAddVat.IsEnabled = true;
            pceColor.IsEnabled = true;
            chkReceiveDC.IsEnabled = true;
            cmbPrintTotalAmountType.IsEnabled = true;
            chkPrintSupplyPriceVat.IsEnabled = true;
            chkPrintReceivable.IsEnabled = true;
            chkReCal.IsEnabled = true;

            // chkPrintReceivable was set to true just above, so the four nested controls end up
            // enabled.
            if (chkPrintReceivable.IsChecked == true)
            {
                dpLastReceivable.IsEnabled = true;
                chkAutoCostOffset.IsEnabled = true;
                chkReceivableContainReceive.IsEnabled = true;
                chkPrintBeforeReceivable.IsEnabled = true;
            }
            else
            {
                dpLastReceivable.IsEnabled = false;
                chkAutoCostOffset.IsEnabled = false;
                chkReceivableContainReceive.IsEnabled = false;
                chkPrintBeforeReceivable.IsEnabled = false;
            }
        }
        #endregion

        private void chkPrintCharge_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // The charge combo is usable while either the from or the to charge box is checked.
            if (chkPrintFromCharge.IsChecked == true || chkPrintToCharge.IsChecked == true)
            {
                cmbPrintCharge.IsEnabled = true;
            }
            else
            {
                cmbPrintCharge.IsEnabled = false;
            }
        }

        private void chkPrintAllCharge_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // This handler sets the same combo from a different checkbox, so whichever charge
            // handler runs last decides whether it is enabled.
            if (chkPrintAllCharge.IsChecked == true)
            {
                cmbPrintCharge.IsEnabled = true;
            }
            else
            {
                cmbPrintCharge.IsEnabled = false;
            }
        }

        #endregion
    }
}
