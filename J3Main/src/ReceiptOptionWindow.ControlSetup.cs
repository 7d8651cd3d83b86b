/*
 * Fills the receipt-option window's combo boxes and sets which option controls are shown or
 * enabled. The choices come from the UI language, the ConfigDB addon flags and the rows of
 * m_dtReceiptType. Saved values (PrintPapaerType, EmailPapaerType, font sizes, printer, office,
 * bank accounts) are then selected by key. Most layout branches test the integer form code in
 * cmbForm.SelectedValue, so that combo is filled and given a selection before anything reads it.
 * The rest mirrors each checkbox's current IsChecked value into the enabled or visible state of
 * its dependent controls, and writes one value back to m_cfgForm.
 */
namespace J3Main
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using DevExpress.Xpf.Printing;
    using DevExpress.XtraReports.UI;
    using J3Main.DbObject;
    using J3Main.Modules;
    using MjLib;

    /// <summary>
    /// ReceiptOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiptOptionWindow : Window
    {
        /// <summary>
        /// Runs in one pass. Later steps read state that earlier steps set: the form code in
        /// cmbForm.SelectedValue, the IsEnabled of dpLastReceivable, and the values assigned from
        /// properties just before they are tested. Reordering steps can therefore change which
        /// branch runs.
        /// </summary>
        private void InitControls()
        {
            // Each Key is a form code, the same number stored in PrintPapaerType and compared
            // throughout this method. Each Value is the label shown in the combo.
            List<KeyValuePair<int, string>> list = new();
            

            #region 전표종류 Combo 설정
            // The Korean UI gets the full catalogue of forms. Any other language gets only the
            // invoice form, code 16.
            if (Properties.Settings.Default.Language == "ko-KR")
            {
                // Items are added in display order, not key order (12 and 13 follow 1, and 15
                // follows 3). A form's position in the combo therefore says nothing about its
                // code.
                list.Add(new KeyValuePair<int, string>(0, "『A4 반장 일반』양식지"));
                list.Add(new KeyValuePair<int, string>(1, "『A4 반장 일반』백지(양식인쇄)"));
                list.Add(new KeyValuePair<int, string>(12, "『A4 반장 7라인 일반』양식지"));
                list.Add(new KeyValuePair<int, string>(13, "『A4 반장 7라인 일반』백지(양식인쇄)"));
                list.Add(new KeyValuePair<int, string>(2, "『A4 반장 비고』양식지"));
                list.Add(new KeyValuePair<int, string>(3, "『A4 반장 비고』백지(양식인쇄)"));
                list.Add(new KeyValuePair<int, string>(15, "『A4 반장 합계』백지(양식인쇄)"));
                
                list.Add(new KeyValuePair<int, string>(4, "『A4 전체 42라인 일반』양식지"));
                list.Add(new KeyValuePair<int, string>(5, "『A4 전체 42라인 일반』백지(양식인쇄)"));
                list.Add(new KeyValuePair<int, string>(6, "『A4 전체 21라인 일반』양식지"));
                list.Add(new KeyValuePair<int, string>(7, "『A4 전체 21라인 일반』백지(양식인쇄)"));
                
                list.Add(new KeyValuePair<int, string>(8, "『영수증 프린터(8cm 롤지)』A형"));
                list.Add(new KeyValuePair<int, string>(9, "『영수증 프린터(8cm 롤지)』B형 - 약식"));

                // Addon-gated forms appear only while their flag is on. If the saved form code
                // belongs to a form that was not added, the fallback after the binding picks the
                // first item instead.
                if (GVar.ConfigDB.AddonSoltelio)
                    list.Add(new KeyValuePair<int, string>(10, "가온수산 거래명세표"));

                list.Add(new KeyValuePair<int, string>(11, "『A4 반장 축산물 이력제』백지(양식인쇄)"));
                list.Add(new KeyValuePair<int, string>(18, "『A4 반장 7라인 축산물 이력제』백지(양식인쇄)"));
                if (GVar.ConfigDB.AddonToolSmart)
                    list.Add(new KeyValuePair<int, string>(14, "『 연속용지(DOT) 10라인 』"));
             
                // SetReceiptTypeTable fills m_dtReceiptType, and each row becomes a user-defined
                // form keyed nidx + 1000. For example, a row with nidx 5 and name X becomes key
                // 1005 with the label 『X』. A non-negative nidx keeps these keys apart from the
                // built-in codes 0–23.
                SetReceiptTypeTable();
                // A null table or a table with no rows adds no custom forms.
                if (m_dtReceiptType != null && m_dtReceiptType.Rows.Count > 0)
                {
                    foreach (DataRow row in m_dtReceiptType.Rows)
                    {
                        list.Add(new KeyValuePair<int, string>(GMod.ConvertToInt(row["nidx"]) + 1000, string.Format("『{0}』", row["name"].ToString())));
                    }
                }
                // Code 19 is added after the custom rows, so it is listed below them.
                list.Add(new KeyValuePair<int, string>(19, "『A4 견적서』백지(양식인쇄-견적서 설정 적용)"));


                if (GVar.ConfigDB.AddonDaltelioYn)
                {
                    list.Add(new KeyValuePair<int, string>(20, "『A4 반장 한별상회』양식지"));
                    list.Add(new KeyValuePair<int, string>(21, "『A4 반장 한별상회』백지(양식인쇄)"));
                }

                // Form 22 is offered only when the connected database user name equals one of
                // three fixed values.
                if (GVar.Db.DbUser == "sample_user1" || GVar.Db.DbUser == "sample_user2" || GVar.Db.DbUser == "sample_user3")
                {
                    list.Add(new KeyValuePair<int, string>(22, "『다온아트』계약서"));
                }

                if (GVar.ConfigDB.AddonIxradex)
                {
                    list.Add(new KeyValuePair<int, string>(23, "『소담식품전용』거래명세서"));
                }
            }
            else
            {
                // Outside Korean, the list holds this single entry, so any fallback lands on code
                // 16.
                list.Add(new KeyValuePair<int, string>(16, "『 INVOICE 』"));
            }            
               

            // Binding to the pair's Value and Key properties makes SelectedValue the integer form
            // code, which is what the (int) casts below read.
            cmbForm.DisplayMemberPath = "Value";
            cmbForm.SelectedValuePath = "Key";
            cmbForm.ItemsSource = list;
            // The saved code is matched by key. If no item has that key, SelectedValue stays null.
            cmbForm.SelectedValue = PrintPapaerType;

            // Falls back to the first item: code 0 in Korean, 16 otherwise. After this,
            // SelectedValue holds an int key from the list, which the later casts depend on.
            if (cmbForm.SelectedValue == null)
                cmbForm.SelectedIndex = 0;
            #endregion

            #region [메일-전표종류 Combo 설정
            // The e-mail form list is separate from the print list and is matched against
            // EmailPapaerType. It offers mainly the blank-paper variants.
            List<KeyValuePair<int, string>> list_cmbForm = new();
            if (Properties.Settings.Default.Language == "ko-KR")
            {
                list_cmbForm.Add(new KeyValuePair<int, string>(1, "『A4 반장 일반』백지"));
                list_cmbForm.Add(new KeyValuePair<int, string>(13, "『A4 반장 7라인 일반』백지"));
                list_cmbForm.Add(new KeyValuePair<int, string>(3, "『A4 반장 비고』백지"));
                list_cmbForm.Add(new KeyValuePair<int, string>(15, "『A4 반장 합계』백지"));
                list_cmbForm.Add(new KeyValuePair<int, string>(5, "『A4 전체 42라인 일반』백지"));
                list_cmbForm.Add(new KeyValuePair<int, string>(7, "『A4 전체 21라인 일반』백지"));
                // Here the two livestock-traceability forms (11 and 18) need AddonChukSan. The
                // print list above adds them without that check.
                if (GVar.ConfigDB.AddonChukSan)
                {
                    list_cmbForm.Add(new KeyValuePair<int, string>(11, "『A4 반장 축산물 이력제』백지(양식인쇄)"));
                    list_cmbForm.Add(new KeyValuePair<int, string>(18, "『A4 반장 7라인 축산물 이력제』백지(양식인쇄)"));
                }

                // The receipt-type table is refreshed again and uses the same nidx + 1000 keys, so
                // a custom form has the same code in both lists.
                SetReceiptTypeTable();
                if (m_dtReceiptType != null && m_dtReceiptType.Rows.Count > 0)
                {
                    foreach (DataRow row in m_dtReceiptType.Rows)
                    {
                        list_cmbForm.Add(new KeyValuePair<int, string>(GMod.ConvertToInt(row["nidx"]) + 1000, string.Format("『{0}』", row["name"].ToString())));
                    }
                }

                if (GVar.ConfigDB.AddonDaltelioYn)
                {
                    list_cmbForm.Add(new KeyValuePair<int, string>(20, "『A4 반장 한별상회』양식지"));
                    list_cmbForm.Add(new KeyValuePair<int, string>(21, "『A4 반장 한별상회』백지(양식인쇄)"));
                }
            }
            else
            {
                list_cmbForm.Add(new KeyValuePair<int, string>(16, "『 INVOICE 』"));
            }


            cmbForm_email.DisplayMemberPath = "Value";
            cmbForm_email.SelectedValuePath = "Key";
            cmbForm_email.ItemsSource = list_cmbForm;
            // The saved e-mail form is matched by key, the same way as the print form.
            cmbForm_email.SelectedValue = EmailPapaerType;
            // With no match, the default is code 5 (A4 full-page 42-line blank) in Korean, or 16
            // otherwise.
            if (cmbForm_email.SelectedValue == null)
            {
                if (Properties.Settings.Default.Language == "ko-KR")
                    cmbForm_email.SelectedValue = 5;
                else
                    cmbForm_email.SelectedValue = 16;
            }

            //영수증프린터이면 출력방해요소 없애준다.
            if ((int)(cmbForm.SelectedValue) == 8 || (int)(cmbForm.SelectedValue) == 9)
            {
                cmbProjectNamePoint.Visibility = Visibility.Collapsed;
                chkProjectNameView.Content = Properties.Resources.Str06910;
            }
            #endregion

            #region A4출력용 화면(A4 반장)
            // Half-page A4 codes are 0, 1, 2, 3, 12, 13 and 15. They show the A4 panel, the
            // watermark target, the per-party norm, memo and charge options, and the second
            // customer-abbreviation option.
            if ((int)(cmbForm.SelectedValue) == 0 || (int)(cmbForm.SelectedValue) == 1 ||
                (int)(cmbForm.SelectedValue) == 2 || (int)(cmbForm.SelectedValue) == 3 ||
                (int)(cmbForm.SelectedValue) == 12 || (int)(cmbForm.SelectedValue) == 13 ||
                (int)(cmbForm.SelectedValue) == 15)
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
                // Hidden keeps the control's layout space while Collapsed releases it, so
                // switching between the two changes how the surrounding layout shifts.
                chkPrintAllCharge.Visibility = Visibility.Hidden;
                chkPrintToCharge.Visibility = Visibility.Visible;
                lblPrintToCharge.Visibility = Visibility.Visible;
                chkPrintFromNorm.Visibility = Visibility.Visible;
                lblPrintFromNorm.Visibility = Visibility.Visible;
                chkPrintToNorm.Visibility = Visibility.Visible;
                lblPrintToNorm.Visibility = Visibility.Visible;
                chkPrintPoint.Visibility = Visibility.Hidden;
                lblPrintPoint.Visibility = Visibility.Hidden;
                chkPrintReceiveBigoPoint.Visibility = Visibility.Hidden;
                chkProjectNameView.Content = Properties.Resources.Str06911;
                cmbProjectNamePoint.Visibility = Visibility.Visible;
                // For half-page forms the first abbreviation option is prefixed as the supplier
                // copy, and the second option is shown.
                chkCustomerAbbreviation1.Content = "[공급자용] " + Properties.Resources.Str10050;
                chkCustomerAbbreviation2.Visibility = Visibility.Visible;
            }
            else if ((int)(cmbForm.SelectedValue) == 4 || (int)(cmbForm.SelectedValue) == 5 ||
                    (int)(cmbForm.SelectedValue) == 6 || (int)(cmbForm.SelectedValue) == 7)
            {
                pnlA4print.Visibility = Visibility.Hidden;
                lblpnlA4print.Visibility = Visibility.Hidden;
                cmbWatermarkTarget.Visibility = Visibility.Collapsed;
                chkPrintFromNorm.Visibility = Visibility.Hidden;
                lblPrintFromNorm.Visibility = Visibility.Hidden;
                chkPrintToNorm.Visibility = Visibility.Hidden;
                lblPrintToNorm.Visibility = Visibility.Hidden;
                chkPrintCustMemo.Visibility = Visibility.Hidden;
                lblPrintCustMemo.Visibility = Visibility.Hidden;
                chkPrintCustMemoTo.Visibility = Visibility.Hidden;
                lblPrintCustMemoTo.Visibility = Visibility.Hidden;
                chkPrintFromCharge.Visibility = Visibility.Hidden;
                chkPrintAllCharge.Visibility = Visibility.Visible;
                chkPrintToCharge.Visibility = Visibility.Hidden;
                lblPrintToCharge.Visibility = Visibility.Hidden;
                chkPrintFromNorm.Visibility = Visibility.Hidden;
                lblPrintFromNorm.Visibility = Visibility.Hidden;
                chkPrintToNorm.Visibility = Visibility.Hidden;
                lblPrintToNorm.Visibility = Visibility.Hidden;
                chkPrintPoint.Visibility = Visibility.Visible;
                lblPrintPoint.Visibility = Visibility.Visible;
                chkPrintReceiveBigoPoint.Visibility = Visibility.Visible;
                // A single abbreviation option is used here, so the label has no supplier-copy
                // prefix and the second option is collapsed.
                chkCustomerAbbreviation1.Content = Properties.Resources.Str10050;
                chkCustomerAbbreviation2.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Every other code (receipt, custom, invoice and others) only adjusts the
                // abbreviation options. All other controls keep whatever visibility they already
                // had.
                chkCustomerAbbreviation1.Content = "[공급자용] " + Properties.Resources.Str10050;
                chkCustomerAbbreviation2.Visibility = Visibility.Visible;
            }

            // The point option is shown for receipt form A (code 8) as well, in addition to the
            // full-page forms.
            if ((int)(cmbForm.SelectedValue) == 8)
            {
                chkPrintPoint.Visibility = Visibility.Visible;
                lblPrintPoint.Visibility = Visibility.Visible;
            }

            //전표구분 INVOICE인 경우 (A4반장,영수증처럼 양식지 선택이 아님)
            IsChangeTitleFormType();
            #endregion

           //연속용지(DOT) 10라인 - DOT타입에서만 2줄 단위인 것 같아 사용안내 메시지 출력
            if ((int)(cmbForm.SelectedValue) == 14)
            {
                chkTwoLn.Visibility = Visibility.Collapsed;
                lblTwoLn.Visibility = Visibility.Visible;
                chkQtyUint.Visibility = Visibility.Visible;
                lblQtyUint.Visibility = Visibility.Visible;
            }
            else
            {
                // For every other form the quantity-unit option is collapsed.
                chkQtyUint.Visibility = Visibility.Collapsed;
                lblQtyUint.Visibility = Visibility.Collapsed;
            }

            //전용 거래명세표 양식
            if (GVar.ConfigDB.AddonSoltelio && (int)(cmbForm.SelectedValue) == 10)
            {
                chkUseNotice.Content = Properties.Resources.Str06912;
                btnNotice.Content = Properties.Resources.Str00126;
            }
            else
            {
                chkUseNotice.Content = Properties.Resources.Str06913;
                btnNotice.Content = Properties.Resources.Str01987;
            }

            // The remarks (비고) layout is used for codes 2 and 3 and for every custom form above
            // 1000. For example, code 1005 passes the > 1000 test, so it shows the VAT-remarks
            // panel, collapses the remark combos and sets IsBigoYN to true.
            if ((int)(cmbForm.SelectedValue) == 2 || (int)(cmbForm.SelectedValue) == 3 || (int)(cmbForm.SelectedValue) > 1000)
            {
                dpPrintVatRemarks.Visibility = Visibility.Visible;
                cmbiSaleRemarks.Visibility = Visibility.Collapsed;
                cmbiProdRemarks.Visibility = Visibility.Collapsed;
                cmbiLoadLocation.Visibility = Visibility.Collapsed;
                IsBigoYN = true;
            }
            else
            {
                // All other forms hide the VAT-remarks panel, show the sale, product and
                // load-location remark combos, and clear IsBigoYN.
                dpPrintVatRemarks.Visibility = Visibility.Collapsed;
                cmbiSaleRemarks.Visibility = Visibility.Visible;
                cmbiProdRemarks.Visibility = Visibility.Visible;
                cmbiLoadLocation.Visibility = Visibility.Visible;
                IsBigoYN = false;
            }

            // With AddonDaltelioYn on, codes 20 and 21 also get the VAT-remarks panel and
            // IsBigoYN. The else branch above has already collapsed their remark combos.
            if (GVar.ConfigDB.AddonDaltelioYn)
            {
                if ((int)(cmbForm.SelectedValue) == 20 || (int)(cmbForm.SelectedValue) == 21)
                {
                    dpPrintVatRemarks.Visibility = Visibility.Visible;
                    IsBigoYN = true;
                }
            }

            // The slip remark option and the unit option are shown only for the receipt-printer
            // forms 8 and 9.
            if ((int)(cmbForm.SelectedValue) == 8 || (int)(cmbForm.SelectedValue) == 9)
            {
                chkSlipBigo.Visibility = Visibility.Visible;
                lblSlipBigo.Visibility = Visibility.Visible;

                //적요 거래처 비고 영수증에서만 나오도록
                chkPrintUnit_Recipt.Visibility = Visibility.Visible;
                lblPrintUnit_Recipt.Visibility = Visibility.Visible;
            }
            else
            {
                chkSlipBigo.Visibility = Visibility.Collapsed;
                lblSlipBigo.Visibility = Visibility.Collapsed;
                //적요 거래처 비고 영수증에서만 나오도록
                chkPrintUnit_Recipt.Visibility = Visibility.Collapsed;
                lblPrintUnit_Recipt.Visibility = Visibility.Collapsed;
            }

            // Project options are shown only with AddonProjectManage. Otherwise they are Hidden
            // rather than Collapsed, so their layout space is kept.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                chkProjectNameView.Visibility = Visibility.Visible;
                lblProjectInfoView.Visibility = Visibility.Visible;
                chkProjectMail.Visibility = Visibility.Visible;
                lblProjectMail.Visibility = Visibility.Visible;
                chkProjectInfoView.Visibility = Visibility.Visible;
                lblProjectInfoView.Visibility = Visibility.Visible;
                dpProjectNameView.Visibility = Visibility.Visible;
                chkProjectAddrView.Visibility = Visibility.Visible;
            }
            else
            {
                chkProjectNameView.Visibility = Visibility.Hidden;
                lblProjectInfoView.Visibility = Visibility.Hidden;
                chkProjectMail.Visibility = Visibility.Hidden;
                lblProjectMail.Visibility = Visibility.Hidden;
                chkProjectInfoView.Visibility = Visibility.Hidden;
                lblProjectInfoView.Visibility = Visibility.Hidden;
                dpProjectNameView.Visibility = Visibility.Hidden;
                lblProjectNameView.Visibility = Visibility.Hidden;
                chkProjectAddrView.Visibility = Visibility.Hidden; 
            }

            // The notice panel and its label appear only with AddonSoltelio.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                dpPeplefishNotice.Visibility = Visibility.Visible;
                lblPepleFishNotice.Visibility = Visibility.Visible;
            }
            else
            {
                dpPeplefishNotice.Visibility = Visibility.Collapsed;
                lblPepleFishNotice.Visibility = Visibility.Collapsed;
            }
            // The norm-to-code option, its label and its button appear only with AddonRenlevik.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                chkNormToRcpersalarycode.Visibility = Visibility.Visible;
                lblNormToRcpersalarycode.Visibility = Visibility.Visible;
                btnNormToRcpersalarycode.Visibility = Visibility.Visible;
            }
            else
            {
                chkNormToRcpersalarycode.Visibility = Visibility.Collapsed;
                lblNormToRcpersalarycode.Visibility = Visibility.Collapsed;
                btnNormToRcpersalarycode.Visibility = Visibility.Collapsed;
            }


            // Seal-kind keys are the strings "0" and "1". The SealKind value assigned later must
            // be one of those strings to select an item.
            List<KeyValuePair<string, string>> list3 = new();
            list3.Add(new KeyValuePair<string, string>("0", Properties.Resources.Str06256));
            list3.Add(new KeyValuePair<string, string>("1", Properties.Resources.Str06921));
            cmbSealKind.DisplayMemberPath = "Value";
            cmbSealKind.SelectedValuePath = "Key";
            cmbSealKind.ItemsSource = list3;

            // Product-name font keys are doubles, and 12.3 is displayed as "12". A saved size of
            // 12.3 therefore selects "12", while 12.0 matches no item.
            List<KeyValuePair<double, string>> list4 = new();
            list4.Add(new KeyValuePair<double, string>(9.0, "9"));
            list4.Add(new KeyValuePair<double, string>(10.0, "10"));
            list4.Add(new KeyValuePair<double, string>(11.0, "11"));
            list4.Add(new KeyValuePair<double, string>(12.3, "12"));
            list4.Add(new KeyValuePair<double, string>(13.0, "13"));
            list4.Add(new KeyValuePair<double, string>(14.0, "14"));
            list4.Add(new KeyValuePair<double, string>(15.0, "15"));
            list4.Add(new KeyValuePair<double, string>(16.0, "16"));
            list4.Add(new KeyValuePair<double, string>(17.0, "17"));
            cmbProdNameFont.DisplayMemberPath = "Value";
            cmbProdNameFont.SelectedValuePath = "Key";
            cmbProdNameFont.ItemsSource = list4;

            // Price and amount font sizes are integers from 9 to 17.
            List<KeyValuePair<int, string>> list5 = new();
            list5.Add(new KeyValuePair<int, string>(9, "9"));
            list5.Add(new KeyValuePair<int, string>(10, "10"));
            list5.Add(new KeyValuePair<int, string>(11, "11"));
            list5.Add(new KeyValuePair<int, string>(12, "12"));
            list5.Add(new KeyValuePair<int, string>(13, "13"));
            list5.Add(new KeyValuePair<int, string>(14, "14"));
            list5.Add(new KeyValuePair<int, string>(15, "15"));
            list5.Add(new KeyValuePair<int, string>(16, "16"));
            list5.Add(new KeyValuePair<int, string>(17, "17"));
            cmbPriceAmtFont.DisplayMemberPath = "Value";
            cmbPriceAmtFont.SelectedValuePath = "Key";
            cmbPriceAmtFont.ItemsSource = list5;

            // Bottom-area font sizes are integers from 11 to 16.
            List<KeyValuePair<int, string>> list6 = new();
            list6.Add(new KeyValuePair<int, string>(11, "11"));
            list6.Add(new KeyValuePair<int, string>(12, "12"));
            list6.Add(new KeyValuePair<int, string>(13, "13"));
            list6.Add(new KeyValuePair<int, string>(14, "14"));
            list6.Add(new KeyValuePair<int, string>(15, "15"));
            list6.Add(new KeyValuePair<int, string>(16, "16"));
            cmbBottomFont.DisplayMemberPath = "Value";
            cmbBottomFont.SelectedValuePath = "Key";
            cmbBottomFont.ItemsSource = list6;

            // The seal kind can be chosen only while seal printing is checked.
            if (chkPrintSeal.IsChecked == true)
            {
                cmbSealKind.IsEnabled = true;
            }
            else
            {
                cmbSealKind.IsEnabled = false;
            }

            // Loads the seal image, then shows the saved seal size and selects the saved seal
            // kind.
            LoadSealImg();
            txtSealSize.Text = SealSize.ToString();
            cmbSealKind.SelectedValue = SealKind;
            // Lists every printer installed on this machine, using the names reported by
            // System.Drawing.Printing.
            foreach (string installedPrinter in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                cmbPrinter.Items.Add(installedPrinter);
            }

            string text = string.Empty;
            // The default queue name is looked up only when GMod.DrivePrintYn() is true. If there
            // is no default queue, the ?. and ?? operators leave the text empty.
            if (GMod.DrivePrintYn())
            {
                text = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // An empty saved PrinterName means the default print queue is selected; otherwise the
            // saved name is selected.
            if (PrinterName == "")
                cmbPrinter.SelectedItem = text;
            else
                cmbPrinter.SelectedItem = PrinterName;

            // In bowl mode the box-quantity checkbox gets a different caption.
            if (GVar.IsBowlUse)
                chkBoxQtyView.Content = Properties.Resources.Str06922;

            // The zero-quantity options follow the box-quantity check. The bowl option is added
            // only when both bowl and box modes are on, and nothing is changed when box mode is
            // off.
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

            txtPrintSheetCount.Text = PrintSheetCount.ToString();

            // With the notice off, the button is disabled and the config key for asking at print
            // time is also written as "false".
            if (chkUseNotice.IsChecked == true)
            {
                btnNotice.IsEnabled = true;
            }
            else
            {
                btnNotice.IsEnabled = false;
                m_cfgForm.SetValue("알림판_출력시묻기", "false");
            }

            // The account picker is usable only while bank-account printing is checked.
            if (chkBankbook.IsChecked == true)
            {
                cmbBankbook2.IsEnabled = true;
            }
            else
            {
                cmbBankbook2.IsEnabled = false;
            }

            //여러은행계좌 콤보리스트
            FillComboBoxUtil.Fill(cmbBankbook2, BankbookTable.GetFillComboBoxData_Detail(false), Modules.FillComboBoxUtil.TopItemType.NONE);
            // Saved accounts are restored only when bank printing is checked, the filled combo has
            // selected items, and MultiBankBook is not empty. Otherwise the selection is cleared.
            if (chkBankbook.IsChecked == true && cmbBankbook2.SelectedItems.Count > 0 && MultiBankBook.Equals(string.Empty) == false) //계좌 선택
            {
                DataTable dt = GetBankListDt();
                if (dt.Rows.Count > 0)
                {
                    // MultiBankBook is a comma-separated list of account nidx values, and empty
                    // entries are kept. For example, "3,7" gives ["3","7"].
                    string[] BankMultiSplit = MultiBankBook.Split(new string[] { "," }, StringSplitOptions.None);
                    // Clone copies only the schema of dt, so dt2 starts empty with the same
                    // columns.
                    DataTable dt2 = dt.Clone();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        for (int n = 0; n < BankMultiSplit.Length; n++)
                        {
                            // Matching compares the text form of nidx. For example, with rows 1,
                            // 3, 5 and the saved value "3,7", only row 3 is copied, and a repeated
                            // token such as "3,3" copies it twice.
                            if (dt.Rows[i]["nidx"].ToString() == BankMultiSplit[n].ToString())
                            {
                                dt2.Rows.Add(dt.Rows[i]["nidx"].ToString(), BankMultiSplit[n].ToString());
                            }
                        }
                    }

                    // The matched ids are read back as int from the clone's nidx column. Assigning
                    // that list to EditValue selects those accounts in the multi-select combo.
                    List<int> nidxs = dt2.AsEnumerable().Select(r => r.Field<int>("nidx")).ToList();
                    cmbBankbook2.EditValue = nidxs;
                }
            }
            else
            {
                cmbBankbook2.SelectedIndex = -1;
            }

            // The CMS-link addon shows the customer bank-type combo, restores CustBankType as an
            // index, and enables the combo only while customer bank printing is checked.
            if (GVar.ConfigDB.AddonCMSLink)
            {
                cmbCustBankType.Visibility = Visibility.Visible;

                cmbCustBankType.SelectedIndex = CustBankType;
                if (chkCustBankBook.IsChecked == true)
                {
                    cmbCustBankType.IsEnabled = true;
                }
                else
                {
                    cmbCustBankType.IsEnabled = false;
                }
            }
            else
            {
                // Without the addon the type combo and the priority label are collapsed, the
                // checkbox is relabelled, and the index is reset to 0.
                cmbCustBankType.Visibility = Visibility.Collapsed;
                lblPriorityPrint.Visibility = Visibility.Collapsed;
                chkCustBankBook.Content = Properties.Resources.Str06923;
                cmbCustBankType.SelectedIndex = 0;
            }

            txtUnit.Text = Unit;
            chkCurrency_Unit.IsChecked = UnitCust;
            // Unit entry is the inverse of the per-customer currency unit: when UnitCust is
            // checked, SetUnitControlEnabled receives false.
            SetUnitControlEnabled(!(chkCurrency_Unit.IsChecked == true));
            txtReceiptTitle.Text = ReceiptTypeTitle;
            txtPeplefishNotice.Text = IxtatixNotice;

            // Deal number and free issue date depend on printing the issue date.
            if (chkPrintIssueDate.IsChecked == true)
            {
                chkPrintDealNum.IsEnabled = true;
                chkFreeIssueDate.IsEnabled = true;
            }
            else
            {
                chkPrintDealNum.IsEnabled = false;
                chkFreeIssueDate.IsEnabled = false;
            }

            // The date picker is usable only while a free issue date is chosen.
            if (chkFreeIssueDate.IsChecked == true)
            {
                dtpFreeIssueDate.IsEnabled = true;
            }
            else
            {
                dtpFreeIssueDate.IsEnabled = false;
            }

            // An empty FreeIssueDate shows today. Any other value goes through DateTime.Parse,
            // which uses the current culture and throws FormatException on text it cannot read.
            if (FreeIssueDate == "")
                dtpFreeIssueDate.DateTime = DateTime.Today;
            else
                dtpFreeIssueDate.DateTime = DateTime.Parse(FreeIssueDate);

            // The second argument passed to OfficesTable.GetFillComboBoxData is 1 with
            // AddonOfficesDirector and 0 without it.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), Modules.FillComboBoxUtil.TopItemType.NONE);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), Modules.FillComboBoxUtil.TopItemType.NONE);

            // The saved office is selected by value, falling back to the first entry when nothing
            // matches.
            cmbOffice.SelectedValue = Office;
            if (cmbOffice.SelectedValue == null)
                cmbOffice.SelectedIndex = 0;

            // Using the login office locks the combo. There is no else branch, so otherwise its
            // enabled state is left as it was.
            if (chkLoginOffice.IsChecked == true)
            {
                cmbOffice.IsEnabled = false;
            }

            // Each phone-number combo is usable only while its matching checkbox is checked.
            if (chkPrintFromTel.IsChecked == true)
            {
                cmbPrintFromTel.IsEnabled = true;
            }
            else
            {
                cmbPrintFromTel.IsEnabled = false;
            }

            if (chkPrintToTel.IsChecked == true)
            {
                cmbPrintToTel.IsEnabled = true;
            }
            else
            {
                cmbPrintToTel.IsEnabled = false;
            }

            // The project-name position can be chosen only while project-name printing is checked.
            if (chkProjectNameView.IsChecked == true)
            {
                cmbProjectNamePoint.IsEnabled = true;
            }
            else
            {
                cmbProjectNamePoint.IsEnabled = false;
            }

            // Project info takes the customer-side slot: it disables the customer phone, the
            // supplier-side charge and the customer memo, and enables the project address.
            // Unchecking it reverses all of this.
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

            // One charge combo serves both sides, so it is enabled when either the supplier-side
            // or the customer-side charge is checked.
            if (chkPrintFromCharge.IsChecked == true || chkPrintToCharge.IsChecked == true)
            {
                cmbPrintCharge.IsEnabled = true;
            }
            else
            {
                cmbPrintCharge.IsEnabled = false;
            }

            // The barcode type can be chosen only while barcode printing is checked.
            if (chkPrintBarcode.IsChecked == true)
            {
                cmbPrintBarcodeType.IsEnabled = true;
            }
            else
            {
                cmbPrintBarcodeType.IsEnabled = false;
            }


            // Enum.ToObject turns the int form code into cmbFormType even when the code has no
            // named member, such as a custom 1005. SetViewComboBoxItem receives the listed form
            // types, the target combo and that current form.
            List<cmbFormType> cmbFormTypes = new();
            cmbFormTypes.AddRange(new List<cmbFormType> { cmbFormType.A421, cmbFormType.A421_LINE, cmbFormType.A4HALF_7, cmbFormType.A4HALF_LINE_7, cmbFormType.CHUKSAN_LINE_7 });
            SetViewComboBoxItem(cmbFormTypes, cmbBacodeLabel, (cmbFormType)Enum.ToObject(typeof(cmbFormType), cmbForm.SelectedValue));

            // The customer memo and customer remarks combos share one form-type list.
            List<cmbFormType> cmbFormTypesParts = new();
            cmbFormTypesParts.AddRange(new List<cmbFormType> { cmbFormType.A421, cmbFormType.A421_LINE, cmbFormType.A442, cmbFormType.A442_LINE});
            SetViewComboBoxItem(cmbFormTypesParts, cmbSlipCustMemo, (cmbFormType)Enum.ToObject(typeof(cmbFormType), cmbForm.SelectedValue));
            SetViewComboBoxItem(cmbFormTypesParts, cmbSlipCustBigo, (cmbFormType)Enum.ToObject(typeof(cmbFormType), cmbForm.SelectedValue));

            // The barcode-number combo is shown only for barcode types 0 and 4.
            if(PrintBarcodeType == 0 || PrintBarcodeType == 4)
                cmbPrintBarcodeNo.Visibility = Visibility.Visible;
            else
                cmbPrintBarcodeNo.Visibility = Visibility.Collapsed;

            // The norm length can be edited only while product/norm splitting is checked.
            if (chkProdSplitNorm.IsChecked == true)
            {
                txtNormLen.IsEnabled = true;
            }
            else
            {
                txtNormLen.IsEnabled = false;
            }

            txtNormLen.Text = Convert.ToString(NormLen);

            cmbProdNameFont.SelectedValue = ProdNameFontSize;
            // If the saved product font size matches no key, the selection falls back to 12.3,
            // which is shown as "12".
            if (cmbProdNameFont.SelectedIndex < 0) cmbProdNameFont.SelectedValue = 12.3;   //기본값 : 12.3

            // These two combos have no fallback, so a saved size outside their lists leaves them
            // with no selection.
            cmbPriceAmtFont.SelectedValue = PriceAmtFontSize;
            cmbBottomFont.SelectedValue = BottomFontSize;

            txtNormLen2.Text = Convert.ToString(NormLen2);

            if (chkProdSplitNorm.IsChecked == true)
            {
                txtNormLen.IsEnabled = true;
            }
            else
            {
                txtNormLen.IsEnabled = false;
            }

            // The return-product option is shown only when same-norm printing is checked. There is
            // no else branch, so otherwise it keeps its current visibility.
            if (chkPrintSameNorm.IsChecked == true)
            {
                chkPrintReturnProduct.Visibility = Visibility.Visible;
            }

            //금액 출력
            if (chkPrintAmount.IsChecked == true)
            {
                chkShowZeroAmount.IsEnabled = true;
                chkAmountAddVat.IsEnabled = true;
                chkPriceAddVat.IsEnabled = true;
            }
            else
            {
                chkShowZeroAmount.IsEnabled = false;
                chkAmountAddVat.IsEnabled = false;
                chkPriceAddVat.IsEnabled = false;
            }

            // The remarks type and previous sale price combos depend on VAT printing.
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

            // The checkbox is loaded from IsPrintVatRemarks before it is read, so the remarks-type
            // combo follows the saved value.
            chkPrintVatRemarks.IsChecked = IsPrintVatRemarks;
            if (chkPrintVatRemarks.IsChecked == true)
            {
                cmbPrintRemarksType1.IsEnabled = true;
            }
            else
            {
                cmbPrintRemarksType1.IsEnabled = false;
            }

            // The colour picker and every received-payment sub-option depend on printing received
            // amounts.
            if (chkPrintReceive.IsChecked == true)
            {
                pceColor.IsEnabled = true;
                chkReceiveDC.IsEnabled = true;
                chkPrintReceiveBigoPoint.IsEnabled = true;
                chkPrintReceiveDealDate.IsEnabled = true;
                chkReceiveDealType.IsEnabled = true;
            }
            else
            {
                pceColor.IsEnabled = false;
                chkReceiveDC.IsEnabled = false;
                chkPrintReceiveBigoPoint.IsEnabled = false;
                chkPrintReceiveDealDate.IsEnabled = false;
                chkReceiveDealType.IsEnabled = false;
            }

            // A non-empty value is parsed as Int32, which throws on non-numeric text.
            // BitConverter.GetBytes returns bytes in machine order, lowest byte first on
            // little-endian hardware. There, "255" gives [255,0,0,0], which becomes A=255, R=0,
            // G=0, B=0, that is, opaque black.
            if (PrintReceiveColor.Equals(string.Empty) == false)
            {
                byte[] colorBytes = BitConverter.GetBytes(Convert.ToInt32(PrintReceiveColor));
                Color receiveColor = new();
                receiveColor.A = colorBytes[0];
                receiveColor.R = colorBytes[1];
                receiveColor.G = colorBytes[2];
                receiveColor.B = colorBytes[3];
                pceColor.Color = receiveColor;
            }
            else
            {
                // An empty saved colour means black.
                pceColor.Color = Colors.Black;
            }

            // Box-quantity display is offered only in box mode. Otherwise it is Hidden, keeping
            // its layout space.
            if (GVar.IsBoxUse)
            {
                chkBoxQtyView.Visibility = Visibility.Visible;
                lblBoxQtyView.Visibility = Visibility.Visible;
            }
            else
            {
                chkBoxQtyView.Visibility = Visibility.Hidden;
                lblBoxQtyView.Visibility = Visibility.Hidden;
            }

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

            // The previous-sale-price combo is shown only for remarks type 4.
            if (PrintVatRemarksType == 4)
            {
                cmbPrevSalePrice.Visibility = Visibility.Visible;
            }
            else
            {
                cmbPrevSalePrice.Visibility = Visibility.Collapsed;
            }

            // All-deal-date printing can be changed only when IsPrintDealdate is true.
            chkAllPntDealdate.IsEnabled = IsPrintDealdate;

            //합계 출력
            if (chkPrintTotalAmount.IsChecked == true)
            {
                cmbPrintTotalAmountType.IsEnabled = true;
                chkPrintSupplyPriceVat.IsEnabled = true;
                chkPrintReceivable.IsEnabled = true;
                chkReCal.IsEnabled = true;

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
                cmbPrintTotalAmountType.IsEnabled = false;
                chkPrintSupplyPriceVat.IsEnabled = false;
                chkPrintReceivable.IsEnabled = false;
                dpLastReceivable.IsEnabled = false;
                chkAutoCostOffset.IsEnabled = false;
                chkReceivableContainReceive.IsEnabled = false;
                chkReCal.IsEnabled = false;
                chkPrintBeforeReceivable.IsEnabled = false;
                chkPrintBeforeReceivable.IsEnabled = false;
            }

            //전미수금 출력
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

            //전미수금 종류
            if (dpLastReceivable.IsEnabled)
            {
                if (chkShowLastReceivable.IsChecked == true)
                {
                    cmbLastReceivableType.IsEnabled = true;
                }
                else
                {
                    cmbLastReceivableType.IsEnabled = false;
                }
            }

            // The checkbox is loaded from IsAutoCostOffset before it is read, so the offset-type
            // combo follows the saved value.
            chkAutoCostOffset.IsChecked = IsAutoCostOffset;

            if (chkAutoCostOffset.IsChecked == true)
            {
                cmbAutoCostOffsetType.IsEnabled = true;
            }
            else
            {
                cmbAutoCostOffsetType.IsEnabled = false;
            }

            // The lock flag is read from m_cfgForm with "False" as the default, and bool.Parse
            // throws on any other text. When locked, it disables the four tab groups and the
            // check-all and clear-all buttons.
            chkSetLock.IsChecked = bool.Parse(m_cfgForm.GetValue("명세표설정잠금", false.ToString()));
            if (chkSetLock.IsChecked == true)
            {
                tab1_g1.IsEnabled = false;
                tab2_g1.IsEnabled = false;
                tab3_g1.IsEnabled = false;
                tab4_g1.IsEnabled = false;
                btnPriceClearAll.IsEnabled = false;
                btnPriceCheckAll.IsEnabled = false;
            }

            //배송전표 출력
                cmbSlipBigo.IsEnabled = chkPrintSlipBigo.IsChecked == true;

            //합계금액 개별합산
            if (chkSumAmt.IsChecked == true)
            {
                chkSumAmtEach.Visibility = Visibility.Visible;
            }

            //0원 거래출력
            if (chkPrintZeroAmount.IsChecked == true)
            {
                chkShowZeroAmount.IsEnabled = true;
            }
            else
            {
                chkShowZeroAmount.IsEnabled = false;
            }

            // The checkbox is loaded from IsPrintCustCode2 before it is read, and both code combos
            // follow it.
            chkPrintCustCode2.IsChecked = IsPrintCustCode2;
            if (chkPrintCustCode2.IsChecked == true)
            {
                cmbPrintCustCode12.IsEnabled = true;
                cmbPrintCustCode2Supplier.IsEnabled = true;
            }
            else
            {
                cmbPrintCustCode12.IsEnabled = false;
                cmbPrintCustCode2Supplier.IsEnabled = false;
            }

            // The received-deal-type option and its label are shown only when m_bComHidden is
            // false.
            if (!m_bComHidden)
            {
                lblReceiveDealType.Visibility = Visibility.Visible;
                chkReceiveDealType.Visibility = Visibility.Visible;
            }
            else
            {
                lblReceiveDealType.Visibility = Visibility.Collapsed;
                chkReceiveDealType.Visibility = Visibility.Collapsed;
            }

            // The zero-sum option for quantity totals is shown only while quantity sums are
            // printed.
            if (chkPrintQntSum.IsChecked == true)
            {
                chkQntSumZeroView.Visibility = Visibility.Visible;
            }
            else
            {
                chkQntSumZeroView.Visibility = Visibility.Collapsed;
            }

            // The return colour type and the slip remark font combos are each enabled only while
            // their own checkbox is checked.
            cmbReturnColorType.IsEnabled = chkReturnColor.IsChecked == true;
            if (chkSlipBigoFont.IsChecked == true)
            { cmbSlipBigoFont.IsEnabled = true; }
                else
            { cmbSlipBigoFont.IsEnabled = false; }
        }
    }
}
