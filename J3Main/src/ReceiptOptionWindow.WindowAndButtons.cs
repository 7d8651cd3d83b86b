/*
 * Drives the receipt option dialog from load to close and handles its buttons and check boxes. On
 * load it shows or hides option controls by language, equipment flag, publish mode, add-on flags
 * and database user, and then calls InitControls. After the window renders, it closes the window
 * if the user lacks input authority. Each action button stores a Result in m_Result and sets
 * DialogResult to true, which closes a window opened with ShowDialog so the caller can read the
 * chosen action. Changing the form combo recomputes which layout controls are visible and sets
 * IsBigoYN. Closing saves the options only when the window has an owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using FluentFTP;
using J3Main.DbObject;
using J3Main.Modules;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Net.Http;
using System.Net.Http.Headers;
using DevExpress.Xpf.Printing;


namespace J3Main
{
    /// <summary>
    /// ReceiptOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiptOptionWindow : Window
    {
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            #region Common
            // The shared load routine runs first and is given the form configuration; when it
            // reports failure the window closes at once and none of the visibility rules below
            // run.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close(); return;
            }
            #endregion

            // Any UI language other than Korean hides the tab control and the price grid, and adds
            // a 20-unit bottom margin to sp1.
            if (Properties.Settings.Default.Language != "ko-KR")
            {
                myTabCtrl.Visibility = Visibility.Hidden;
                grdPriceSet.Visibility = Visibility.Hidden;
                sp1.Margin = new Thickness(0, 0, 0, 20d);
            }
            
            // In equipment mode the receivable, cost offset, receive, point, color and receive
            // discount options are hidden as label and control pairs.
            if (IsEquipment)
            {
                lblPrintReceivable.Visibility = Visibility.Hidden;
                chkPrintReceivable.Visibility = Visibility.Hidden;
                chkPrintBeforeReceivable.Visibility = Visibility.Hidden;

                lblAutoCostOffset.Visibility = Visibility.Hidden;
                chkAutoCostOffset.Visibility = Visibility.Hidden;

                lblReceivableType.Visibility = Visibility.Hidden;
                dpReceivableType.Visibility = Visibility.Hidden;

                lblShowLastReceivable.Visibility = Visibility.Hidden;
                dpLastReceivable.Visibility = Visibility.Hidden;

                lblReceivableContainReceive.Visibility = Visibility.Hidden;
                chkReceivableContainReceive.Visibility = Visibility.Hidden;
                lblPrintPoint.Visibility = Visibility.Hidden;
                chkPrintPoint.Visibility = Visibility.Hidden;

                lblPrintReceive.Visibility = Visibility.Hidden;
                dpPrintReceive.Visibility = Visibility.Hidden;

                lblColor.Visibility = Visibility.Hidden;
                pceColor.Visibility = Visibility.Hidden;

                lblReceiveDC.Visibility = Visibility.Hidden;
                chkReceiveDC.Visibility = Visibility.Hidden;
            }

            // The publish mode sets the title suffix and which action buttons stay visible. A mode
            // not listed here leaves the title and buttons unchanged.
            switch (m_PublishMode)
            {
                case ReceiptManageUC.Mode.PUBLISH:
                    Title = m_title + Properties.Resources.Str06253;

                    // When the receipt is already published, only cancel remains available. When
                    // it is not, only publish remains available.
                    if (m_IsPublished)
                    {
                        btnPublish.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        btnPublishCancel.Visibility = Visibility.Hidden;
                    }
                    break;
                case ReceiptManageUC.Mode.SEND_EMAIL:
                    Title = m_title + Properties.Resources.Str06905;

                    if (m_IsPublished)
                    {
                        btnPublish.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        btnPublishCancel.Visibility = Visibility.Hidden;
                    }

                    // Email mode keeps the publish buttons but hides print, so the dialog can only
                    // publish, cancel or send.
                    btnPublishPrint.Visibility = Visibility.Hidden;
                    break;
                case ReceiptManageUC.Mode.PRINT_SETTINGS:
                    // Print settings mode hides all four action buttons, so the dialog can then
                    // only be closed. Its options are saved on close through Window_Closing.
                    Title = m_title + Properties.Resources.Str06255 + "(" + Properties.Resources.Str12002 + ")";

                    btnPublishCancel.Visibility = Visibility.Hidden;
                    btnPublishPrint.Visibility = Visibility.Hidden;
                    btnPublish.Visibility = Visibility.Hidden;
                    btnSendEmail.Visibility = Visibility.Hidden;
                    break;
            }

            // Appends a second line, taken from a resource, to the printer label's existing
            // caption.
            cmbPrinter_lb.Content += Environment.NewLine + "(" + Properties.Resources.Str12003 + ")";

            // The next controls are shown only when a configuration add-on flag is on. Otherwise
            // they keep the visibility set in the XAML.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                chkUseNote.Visibility = Visibility.Visible;
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                chkPrintLot.Visibility = Visibility.Visible;
            }

            // This check matches when the database user name contains one of the listed strings.
            // The next check needs the name to equal one of its entries exactly.
            if(GVar.Db.DbUser.Contains("custuser01") || GVar.Db.DbUser.Contains("custuser02") || GVar.Db.DbUser.Contains("custuser03"))
            {
                cmbAutoCostOffsetType.Visibility = Visibility.Visible;
            }

            if (GVar.Db.DbUser == "custuser04" || GVar.Db.DbUser == "custuser05" || GVar.Db.DbUser == "custuser06" || GVar.Db.DbUser == "custuser07" || GVar.Db.DbUser == "custuser08")
            {
                chkContinuePrint.Visibility = Visibility.Visible;
                btnContinuePrintHelp.Visibility = Visibility.Visible;
            }

            // Unlike the add-on checks above, this one sets both states, so the check box is
            // hidden whenever the add-on is off.
            if(GVar.ConfigDB.AddonGarmelin)
            {
                chkCurrentQtyMinus.Visibility = Visibility.Visible;
            }
            else
            {
                chkCurrentQtyMinus.Visibility = Visibility.Hidden;
            }

            // Hidden by default and shown only for the two listed database users.
            chkPriceAddVat.Visibility = Visibility.Hidden;
            if (GVar.Db.DbUser.Equals("custuser09") || GVar.Db.DbUser.Equals("custuser10"))
            {
                chkPriceAddVat.Visibility = Visibility.Visible;
            }

            // InitControls runs only after every visibility rule above has been applied.
            InitControls();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The authority check runs after the content is rendered rather than on load.
            // Stock-move use is checked against the stock move receipt screen's input right, and
            // all other use against the receipt manage screen's input right. Failing either check
            // closes the window.
            if (m_StockMove)
            {
                if (!GVar.Auth.CheckAuth("StockMoveReceiptUC", DbObject.AuthorityType.INPUT)) //출고서 일괄생성(서식설정)권한 체크: 출고서권한과 동일
                { Close(); return; }
            }
            else
            {
                if (!GVar.Auth.CheckAuth("ReceiptManageUC", DbObject.AuthorityType.INPUT)) //인쇄권한 체크
                { Close(); return; }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Options are saved only when the window has an owner. The shared closing routine then
            // runs with the same configuration object either way.
            if (Owner != null)
            { SaveOptions(); }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Each shortcut works only with no modifier key held. With a modifier the handler
            // returns without setting Handled, so the key keeps routing to other handlers.
            switch (e.Key)
            {
                case System.Windows.Input.Key.F4:
                    if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.None) return;

                    // F4 triggers cancel, F7 triggers print and F12 triggers publish, each through
                    // its button so the button's own click handler runs.
                    ControlsUtil.PerformClick(btnPublishCancel);
                    e.Handled = true;
                    break;

                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.None) return;

                    ControlsUtil.PerformClick(btnPublishPrint);
                    e.Handled = true;
                    break;

                case System.Windows.Input.Key.F12:
                    if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.None) return;

                    ControlsUtil.PerformClick(btnPublish);
                    e.Handled = true;
                    break;
            }
        }

        private void btnPublishCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling a publication needs delete authority on the receipt manage screen.
            // Without it the dialog stays open and no result is set.
            if (!GVar.Auth.CheckAuth("ReceiptManageUC", DbObject.AuthorityType.DEL)) //인쇄권한 체크
            { return; }
            
            m_Result = Result.PUBLISH_CANCEL;

            DialogResult = true;
        }

        private void btnPublish_Click(object sender, RoutedEventArgs e)
        {
            m_Result = Result.PUBLISH;

            DialogResult = true;
        }

        private void btnPublishPrint_Click(object sender, RoutedEventArgs e)
        {
            double normLen;
            // A text that does not parse leaves normLenOk false, and the check below treats that
            // as invalid.
            bool normLenOk = double.TryParse(txtNormLen.Text, out normLen);

            // The norm length is validated only when product splitting by norm is checked. It must
            // parse and lie between 2 and 40 inclusive: "1.5" and "abc" are rejected, while "2"
            // and "40" pass.
            if (chkProdSplitNorm.IsChecked == true &&
                (!normLenOk || normLen < 2 || normLen > 40))
            {
                MsgBox.ShowError(Properties.Resources.Str06906);
                return;
            }

            // Printing stops with a message when the shared print check fails, and again when no
            // printer name is entered. In both cases m_Result stays unchanged and the dialog stays
            // open.
            if (!GMod.DrivePrintYn())
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }

            if (cmbPrinter.Text.ToString().Trim() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str06907, Properties.Resources.Str01055);
                return;
            }
            // Only after every check passes is the print result stored and the dialog closed.
            m_Result = Result.PUBLISH_PRINT;

            DialogResult = true;
            // After the dialog result is set, every open PrintPreviewWindow in the application is
            // maximized and given focus.
            foreach (Window item in System.Windows.Application.Current.Windows)  // 미리보기 창 최대화
            {
                if (item.GetType() == typeof(PrintPreviewWindow))
                {
                    ((PrintPreviewWindow)item).WindowState = WindowState.Maximized;
                    ((PrintPreviewWindow)item).Focus();
                }
            }
        }

        private void btnSendEmail_Click(object sender, RoutedEventArgs e)
        {
            m_Result = Result.EMAIL_SEND;

            DialogResult = true;
        }

        private void cmbForm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed item, such as the first selection, is ignored, so none of
            // the layout rules run for it.
            if (e.RemovedItems.Count == 0)
            { return; }
            // A null value resets the combo to its first item so that the int casts below have a
            // value to read.
            if (cmbForm.SelectedValue == null) { cmbForm.SelectedIndex = 0; }
            //거래명세서(비고제공)
            if ((int)cmbForm.SelectedValue == 2 || (int)cmbForm.SelectedValue == 3 || (int)cmbForm.SelectedValue > 1000)
            {
                // Form values 2, 3 and anything above 1000 show the VAT remarks panel, hide three
                // remark-source items and set IsBigoYN. Every other value reverses all of these.
                dpPrintVatRemarks.Visibility = Visibility.Visible;
                cmbiSaleRemarks.Visibility = Visibility.Hidden;
                cmbiProdRemarks.Visibility = Visibility.Hidden;
                cmbiLoadLocation.Visibility = Visibility.Hidden;
                IsBigoYN = true;
            }
            else
            {
                dpPrintVatRemarks.Visibility = Visibility.Hidden;
                cmbiSaleRemarks.Visibility = Visibility.Visible;
                cmbiProdRemarks.Visibility = Visibility.Visible;
                cmbiLoadLocation.Visibility = Visibility.Visible;
                IsBigoYN = false;
            }

            // This add-on rule runs after the general one so that it can turn the remarks panel
            // and IsBigoYN back on for values 20 and 21.
            if (GVar.ConfigDB.AddonDaltelioYn)
            {
                if ((int)cmbForm.SelectedValue == 20 || (int)cmbForm.SelectedValue == 21)
                {
                    dpPrintVatRemarks.Visibility = Visibility.Visible;
                    IsBigoYN = true;
                }
            }
            #region 서식 관련 if문
            // Values 8 and 9 hide the project name position combo and relabel the project name
            // check box. Neither branch of the next chain matches 8 or 9, so the chain's else
            // branch leaves that combo hidden.
            if ((int)cmbForm.SelectedValue == 8 || (int)cmbForm.SelectedValue == 9)
            {
                cmbProjectNamePoint.Visibility = Visibility.Hidden;
                chkProjectNameView.Content = Properties.Resources.Str06910;
            }
            #endregion//서식 관련 if문

            // The listed values (0–3, 12, 13, 15) show the A4 print panel, watermark, norm, memo
            // and from/to charge options, and hide the all-charge and point options.
            if ((int)cmbForm.SelectedValue == 0 || (int)cmbForm.SelectedValue == 1 || (int)cmbForm.SelectedValue == 2 || (int)cmbForm.SelectedValue == 3 || (int)cmbForm.SelectedValue == 12 || (int)cmbForm.SelectedValue == 13 || (int)cmbForm.SelectedValue == 15)
            {
                pnlA4print.Visibility = Visibility.Visible;
                lblpnlA4print.Visibility = Visibility.Visible;
                cmbWatermarkTarget.Visibility = Visibility.Visible;
                chkPrintFromNorm.Visibility = Visibility.Visible;
                lblPrintFromNorm.Visibility = Visibility.Visible;
                chkPrintToNorm.Visibility = Visibility.Visible;
                lblPrintToNorm.Visibility = Visibility.Visible;
                chkPrintCustMemo.Visibility = Visibility.Visible;
                lblPrintCustMemo.Visibility = Visibility.Visible;
                chkPrintCustMemoTo.Visibility = Visibility.Visible;
                lblPrintCustMemoTo.Visibility = Visibility.Visible;
                chkPrintFromCharge.Visibility = Visibility.Visible;
                chkPrintAllCharge.Visibility = Visibility.Collapsed;
                chkPrintToCharge.Visibility = Visibility.Visible;
                lblPrintToCharge.Visibility = Visibility.Visible;

                // The charge combo is enabled only when one of the two charge check boxes that
                // this layout shows is already checked.
                if (chkPrintFromCharge.IsChecked == true || chkPrintToCharge.IsChecked == true)
                {
                    cmbPrintCharge.IsEnabled = true;
                }
                else
                {
                    cmbPrintCharge.IsEnabled = false;
                }

                chkPrintFromNorm.Visibility = Visibility.Visible;
                lblPrintFromNorm.Visibility = Visibility.Visible;
                chkPrintToNorm.Visibility = Visibility.Visible;
                lblPrintToNorm.Visibility = Visibility.Visible;
                chkPrintReceiveBigoPoint.Visibility = Visibility.Collapsed;
                chkPrintPoint.Visibility = Visibility.Collapsed;
                lblPrintPoint.Visibility = Visibility.Collapsed;
                chkProjectNameView.Content = Properties.Resources.Str06911;
                cmbProjectNamePoint.Visibility = Visibility.Visible;
                chkCustomerAbbreviation1.Content = "[공급자용] " + Properties.Resources.Str10050;
                chkCustomerAbbreviation2.Visibility = Visibility.Visible;

            }
            else if ((int)cmbForm.SelectedValue == 4 || (int)cmbForm.SelectedValue == 5 || (int)cmbForm.SelectedValue == 6 || (int)cmbForm.SelectedValue == 7)
            {
                pnlA4print.Visibility = Visibility.Collapsed;
                lblpnlA4print.Visibility = Visibility.Collapsed;
                cmbWatermarkTarget.Visibility = Visibility.Hidden;

                chkPrintFromNorm.Visibility = Visibility.Collapsed;
                lblPrintFromNorm.Visibility = Visibility.Collapsed;
                chkPrintToNorm.Visibility = Visibility.Collapsed;
                lblPrintToNorm.Visibility = Visibility.Collapsed;
                chkPrintCustMemo.Visibility = Visibility.Collapsed;
                lblPrintCustMemo.Visibility = Visibility.Collapsed;
                chkPrintCustMemoTo.Visibility = Visibility.Collapsed;
                lblPrintCustMemoTo.Visibility = Visibility.Collapsed;
                chkPrintFromCharge.Visibility = Visibility.Collapsed;
                chkPrintAllCharge.Visibility = Visibility.Visible;
                chkPrintToCharge.Visibility = Visibility.Collapsed;
                lblPrintToCharge.Visibility = Visibility.Collapsed;
                // Here the charge combo depends only on the all-charge check box, because the
                // from/to pair is collapsed.
                if (chkPrintAllCharge.IsChecked == true)
                {
                    cmbPrintCharge.IsEnabled = true;
                }
                else
                {
                    cmbPrintCharge.IsEnabled = false;
                }
                chkPrintFromNorm.Visibility = Visibility.Collapsed;
                lblPrintFromNorm.Visibility = Visibility.Collapsed;
                chkPrintToNorm.Visibility = Visibility.Collapsed;
                lblPrintToNorm.Visibility = Visibility.Collapsed;
                chkPrintReceiveBigoPoint.Visibility = Visibility.Visible;
                chkPrintPoint.Visibility = Visibility.Visible;
                lblPrintPoint.Visibility = Visibility.Visible;
                chkProjectNameView.Content = Properties.Resources.Str06911;
                cmbProjectNamePoint.Visibility = Visibility.Visible;
                chkCustomerAbbreviation1.Content = Properties.Resources.Str10050;
                chkCustomerAbbreviation2.Visibility = Visibility.Hidden;

            }
            else
            {
                chkPrintFromCharge.Visibility = Visibility.Collapsed;
                chkPrintAllCharge.Visibility = Visibility.Collapsed;
                lblPrintFromCharge.Visibility = Visibility.Collapsed;
                chkPrintToCharge.Visibility = Visibility.Collapsed;
                lblPrintToCharge.Visibility = Visibility.Collapsed;
                cmbPrintCharge.IsEnabled = false;
                chkCustomerAbbreviation1.Content = "[공급자용] " + Properties.Resources.Str10050;
                chkCustomerAbbreviation2.Visibility = Visibility.Visible;
            }

            //contentpresenter.content는 다른 중복되는 이름이 있어서 사용하기 어려움. content 사용바람.
            if ((int)cmbForm.SelectedValue == 8) { chkPrintPoint.Visibility = Visibility.Visible; lblPrintPoint.Visibility = Visibility.Visible; }

            IsChangeTitleFormType(); //형태 변견 타이틀


            // 알림판
            if (GVar.ConfigDB.AddonSoltelio && (int)cmbForm.SelectedValue == 10)
            {
                chkUseNotice.Content = Properties.Resources.Str06912;
                btnNotice.Content = Properties.Resources.Str00126;
            }
            else
            {
                chkUseNotice.Content = Properties.Resources.Str06913;
                btnNotice.Content = Properties.Resources.Str01987;
            }
            // Value 14 hides the two-line check box but keeps its label visible, and shows the
            // quantity unit option. Every other value hides the quantity unit option.
            if ((int)cmbForm.SelectedValue == 14)
            {
                chkTwoLn.Visibility = Visibility.Hidden;
                lblTwoLn.Visibility = Visibility.Visible;
                chkQtyUint.Visibility = Visibility.Visible;
                lblQtyUint.Visibility = Visibility.Visible;
            }
            else
            {
                chkQtyUint.Visibility = Visibility.Hidden;
                lblQtyUint.Visibility = Visibility.Hidden;
            }

            // The rules below read the newly added item, so they are skipped when nothing was
            // added.
            if (e.AddedItems.Count == 0)
            return;

            // The combo items are int/string pairs, and the key is the numeric form type.
            // Enum.ToObject turns that key into a cmbFormType even when no enum member has that
            // value.
            int formType = ((KeyValuePair<int, string>)e.AddedItems[0]).Key;
            // Each list names the form types passed to SetViewComboBoxItem together with the
            // current form type and the target combo. The memo list is used for both the customer
            // memo combo and the customer remarks combo.
            var lstBacodeLabel = new List<cmbFormType>() { cmbFormType.A421, cmbFormType.A421_LINE, cmbFormType.A4HALF_7, cmbFormType.A4HALF_LINE_7, cmbFormType.CHUKSAN_LINE_7 };
            SetViewComboBoxItem(lstBacodeLabel, cmbBacodeLabel, (cmbFormType)Enum.ToObject(typeof(cmbFormType), formType));

            var lstCustMemo = new List<cmbFormType>() { cmbFormType.A421, cmbFormType.A421_LINE, cmbFormType.A442, cmbFormType.A442_LINE };
            SetViewComboBoxItem(lstCustMemo, cmbSlipCustMemo, (cmbFormType)Enum.ToObject(typeof(cmbFormType), formType));
            SetViewComboBoxItem(lstCustMemo, cmbSlipCustBigo, (cmbFormType)Enum.ToObject(typeof(cmbFormType), formType));

            // The slip remarks and unit options are shown only for values 8 and 9.
            if ((int)cmbForm.SelectedValue == 8 || (int)cmbForm.SelectedValue == 9)
            {
                chkSlipBigo.Visibility = Visibility.Visible;
                lblSlipBigo.Visibility = Visibility.Visible;
                chkPrintUnit_Recipt.Visibility = Visibility.Visible;
                lblPrintUnit_Recipt.Visibility = Visibility.Visible;
            }
            else
            {
                chkSlipBigo.Visibility = Visibility.Hidden;
                lblSlipBigo.Visibility = Visibility.Hidden;
                chkPrintUnit_Recipt.Visibility = Visibility.Hidden;
                lblPrintUnit_Recipt.Visibility = Visibility.Hidden;
            }
            
            // Runs last, with the numeric form type and the sender.
            SetPrintTelLoc(formType, sender); //매출서식 상담전화, 전화 지정 출력 위치
        }

        private void btnMargin_Click(object sender, RoutedEventArgs e)
        {
            // Like the other click handlers below, this returns at once when the args carry no
            // routed event, for example args built with the parameterless RoutedEventArgs
            // constructor.
            if (e.RoutedEvent == null)
                return;

            // The margin window takes this window's type name, and its owner is this dialog's
            // owner rather than the dialog itself. A floating message appears only when it returns
            // true.
            var win = new ReceiptMarginWindow(this.GetType().Name)
            {
                Owner = Owner,
            };
            var dlgRes = win.ShowDialog();

            if (dlgRes == true)
            {
                FloatMsg.Show(Properties.Resources.Str06259, this);
            }
        }

        private void btnSeal_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // The seal popup is owned by this dialog. When it closes with a false result, nothing
            // changes.
            SealSavePopUpWindow win = new SealSavePopUpWindow(0);
            win.Owner = this;
            win.ShowDialog();

            if (win.DialogResult == false)
            { return; }

            // Deleting clears the image, the button tag and the stored "도장" value. Otherwise
            // SetSealImg is called.
            if (win.m_DelYn)
            {
                DbObject.TableBase.BlobToImage(null, imgSeal);
                imgSeal.Source = null;
                btnSeal.Tag = string.Empty;
                m_cfgForm.SetValue("도장", string.Empty);
            }
            else { SetSealImg(); }
        }

        private void btnSealView_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            ShowEnlargedSealImg();
        }

        private void btnSampleView_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // Opens the sample page through the shell's default handler for the address.
            Process.Start("http://vendor.example/html/millennium/buypaper.php?category_code=07");
        }

        private void chkUseNotice_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // Unchecking disables the notice button and stores "false" under the ask-on-print
            // notice key. Checking only enables the button and leaves that key unchanged.
            if (chkUseNotice.IsChecked == true)
            {
                btnNotice.IsEnabled = true;
            }
            else
            {
                btnNotice.IsEnabled = false;
                m_cfgForm.SetValue("알림판_출력시묻기", "false");
            }
        }

        private void btnNotice_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // The notice window takes this window's type name, a resource title and false, and is
            // owned by this dialog's owner. A floating message appears only when it returns true.
            var win = new ReceiptNoticeWindow(this.GetType().Name, Properties.Resources.Str06914, false)
            {
                Owner = Owner,
            };
            var dlgRes = win.ShowDialog();

            if (dlgRes == true)
            {
                FloatMsg.Show(Properties.Resources.Str06915, this);
            }
        }

        private void chkBankbook_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // The second bankbook combo is enabled only while the bankbook option is checked.
            if (chkBankbook.IsChecked == true)
            {
                cmbBankbook2.IsEnabled = true;
            }
            else
            {
                cmbBankbook2.IsEnabled = false;
            }
        }

        private void btnUnitWon_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            
            // Each unit button writes a single fullwidth currency character into txtUnit, or
            // clears it. The text box can still be edited by hand afterwards.
            txtUnit.Text = "￦";
        }

        private void btnUnitDollar_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;
            
            txtUnit.Text = "＄";
        }

        private void btnUnitEn_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            txtUnit.Text = "￥";
        }

        private void btnUnitEmpty_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            txtUnit.Text = string.Empty;
        }

        private void chkPrintIssueDate_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // The deal number, free issue date and issue day options depend on the issue date
            // being printed, so they are enabled only while it is checked.
            if (chkPrintIssueDate.IsChecked == true)
            {
                chkPrintDealNum.IsEnabled = true;
                chkFreeIssueDate.IsEnabled = true;
                chkPrintIssueDay.IsEnabled = true;
            }
            else
            {
                chkPrintDealNum.IsEnabled = false;
                chkFreeIssueDate.IsEnabled = false;
                chkPrintIssueDay.IsEnabled = false;
            }

        }

        private void chkFreeIssueDate_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // Unchecking disables the date picker and resets it to today, so a stale custom date
            // is not kept.
            if (chkFreeIssueDate.IsChecked == true)
            {
                dtpFreeIssueDate.IsEnabled = true;
            }
            else
            {
                dtpFreeIssueDate.IsEnabled = false;
                dtpFreeIssueDate.DateTime = DateTime.Today;
            }
        }

        private void chkLoginOffice_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // The relation is inverted: using the login office disables the manual office combo.
            if (chkLoginOffice.IsChecked == true)
            {
                cmbOffice.IsEnabled = false;
            }
            else
            {
                cmbOffice.IsEnabled = true;
            }
        }

        private void chkPrintFromTel_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // Checking the from-telephone option enables its combos. If the to-telephone option is
            // also checked, the from location copies the to location's index, with 3 mapped to 0.
            // For example, to-location 3 gives from-location 0. An index outside 0 to 3 leaves the
            // from location unchanged.
            if (chkPrintFromTel.IsChecked == true)
            {
                cmbPrintFromTel.IsEnabled = true;
                cmbPrintFromTelLoc.IsEnabled = true;
                if (chkPrintToTel.IsChecked == true)
                {
                    switch (cmbPrintToTelLoc.SelectedIndex)
                    {
                        case 0:
                        case 3:
                            cmbPrintFromTelLoc.SelectedIndex = 0;
                            break;
                        case 1:
                            cmbPrintFromTelLoc.SelectedIndex = 1;
                            break;
                        case 2:
                            cmbPrintFromTelLoc.SelectedIndex = 2;
                            break;
                    }
                    return;
                }
            }
            else
            {
                // Unchecking only disables the combos and keeps their selections.
                cmbPrintFromTel.IsEnabled = false;
                cmbPrintFromTelLoc.IsEnabled = false;
            }
        }

        private void chkPrintToTel_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            // Mirrors the from-telephone handler: the to location copies the from location's index
            // when both options are checked, with 3 mapped to 0, and any other index leaves it
            // unchanged.
            if (chkPrintToTel.IsChecked == true)
            {
                cmbPrintToTel.IsEnabled = true;
                cmbPrintToTelLoc.IsEnabled = true;
                if (chkPrintFromTel.IsChecked == true)
                {
                    switch (cmbPrintFromTelLoc.SelectedIndex)
                    {
                        case 0:
                        case 3:
                            cmbPrintToTelLoc.SelectedIndex = 0;
                            break;
                        case 1:
                            cmbPrintToTelLoc.SelectedIndex = 1;
                            break;
                        case 2:
                            cmbPrintToTelLoc.SelectedIndex = 2;
                            break;
                    }
                    return;
                }
            }
            else
            {
                cmbPrintToTel.IsEnabled = false;
                cmbPrintToTelLoc.IsEnabled = false;
            }
        }
    }
}
