/*
 * Fills the payment row for credit sales, keeps the cash payment boxes (total, received, discount,
 * change, approval) consistent, and runs the plain-receipt and cash-receipt buttons. Both buttons
 * first call IsValid_Main_Cash, which fills and checks row 0 of m_dtTable. They then may run a tax
 * refund step and, for a cash receipt, a VAN approval, and call PayCash before post-processing and
 * printing. TextCal is the shared recalculation that the text-changed handlers trigger; the
 * m_bCalc flag keeps its own writes from starting it again. TextCal ends by recalculating tax,
 * points and the suggested bill amounts from MakeMoneyBtn.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows.Media.Animation;
using MjLib;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// 현금결제창
    /// </summary>
    public partial class PosCashPayWindow : Window
    {
        /// <summary>
        /// Copies row 0 of m_dtTableSale into row 0 of m_dtTable for a credit deal. dTOTAL is built
        /// as dAMOUNT + dDC + dUSEPOINT, and the starting values here are all zero, so dAMOUNT = 0
        /// - 0 - 0 = 0 and dTOTAL = 0. Both tables must hold at least one row, or Rows[0] throws.
        /// Always returns true.
        /// </summary>
        private bool AssignData_Credit()
        {
            double dAMOUNT = 0;
            double dDC = 0;
            double dCHANGEMONEY = 0;
            double dTOTAL = 0;
            double dSAVEPOINT;
            double dUSEPOINT;

            dSAVEPOINT = 0;
            dUSEPOINT = 0;
            dDC = 0;

            dAMOUNT = 0 - dDC - dUSEPOINT;
            dTOTAL = dAMOUNT + dDC + dUSEPOINT;

            DataRow drSale = this.m_dtTableSale.Rows[0];
            DataRow dr = this.m_dtTable.Rows[0];

            TableBase.ChangedAssign(dr, "ccode", drSale["ccode"]);
            // The customer's receivable becomes their stored cur_recvbl minus this deal's total,
            // read from the customers table by Get_cur and stored as text.
            TableBase.ChangedAssign(dr, "cur_recvbl", Get_cur(drSale["ccode"].ToString(), dTOTAL));
            // The office code comes from the logged-in user unless the AddonUniqueSilver option is
            // on; in that case the window's own m_iOcode is used.
            if (!GVar.ConfigDB.AddonUniqueSilver)
            {
                TableBase.ChangedAssign(dr, "ocode", GVar.LoginUser.OfficeCode);
            }
            else
            {
                TableBase.ChangedAssign(dr, "ocode", this.m_iOcode);
            }

            // For the two database users named here, the deal is dated with today's local date as
            // yyyy-MM-dd instead of the sale's own deal date.
            if (GVar.Db.DbUser.Equals("storedb01") || GVar.Db.DbUser.Equals("storedb02"))
            {
                string sToday = DateTime.Now.ToString("yyyy-MM-dd");
                TableBase.ChangedAssign(dr, "dealdate", sToday);
            }
            else
            {
                TableBase.ChangedAssign(dr, "dealdate", drSale["dealdate"]);
            }

            TableBase.ChangedAssign(dr, "gcode", 0);
            TableBase.ChangedAssign(dr, "dealtype", "0");
            TableBase.ChangedAssign(dr, "amount", dAMOUNT);
            TableBase.ChangedAssign(dr, "dc", dDC);
            TableBase.ChangedAssign(dr, "savepoint", dSAVEPOINT);
            TableBase.ChangedAssign(dr, "usepoint", dUSEPOINT);
            // changemoney and vat are parsed straight from the text boxes, so Double.Parse throws
            // if either box is empty or not numeric at this point.
            TableBase.ChangedAssign(dr, "changemoney", Double.Parse(this.txtChange.Text));
            TableBase.ChangedAssign(dr, "total", dTOTAL);
            TableBase.ChangedAssign(dr, "charge_code", 0);
            TableBase.ChangedAssign(dr, "vat", Double.Parse(this.txtCashTax.Text));
            TableBase.ChangedAssign(dr, "allot", "00");

            // A zero total leaves remarks empty; any other total marks the row with the
            // credit-processing text 외상처리.
            if (dTOTAL == 0)
            {
                TableBase.ChangedAssign(dr, "remarks", "");
            }
            else
            {
                TableBase.ChangedAssign(dr, "remarks", "외상처리");
            }

            // The link to the sale master index midx is written only when m_bMisuSave is false.
            if (!this.m_bMisuSave)
            {
                TableBase.ChangedAssign(dr, "dealidx", drSale["midx"]);
            }

            TableBase.ChangedAssign(dr, "input_type", DataInputPath.POS);

            return true;
        }

        /// <summary>
        /// Runs three checks in order and returns false at the first failure. The sale's deal date
        /// must be after the last closing date. A loaded customer must pass the credit limit check.
        /// Row 0 must pass the database object's ADDNEW validation. Example for the limit check:
        /// cur_baln 100000 and receipt_amount 30000 give dTemp 70000, which is passed along with
        /// 30000.
        /// </summary>
        private bool IsValid_Credit()
        {

            DataRow drSale = this.m_dtTableSale.Rows[0];

            // Compare returning 0 or less means a deal dated exactly on the closing date is
            // rejected as well as earlier ones.
            if (DateTime.Compare(DateTime.Parse(drSale["dealdate"].ToString()), GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show("마감된 월이기 때문에 전표를 변경, 등록 및 삭제할 수 없습니다.\r\n" + "처리를 위해선 [마감해제]를 해야 합니다.", GMod.GetApplicationProductName());
                return false;
            }

            if (this.m_dtRowCust != null)
            {
                double dTemp;
                double dNewTemp;

                dTemp = GMod.ConvertToDouble(this.m_dtRowCust["cur_baln"]);
                dNewTemp = GMod.ConvertToDouble(drSale["receipt_amount"]);
                dTemp -= dNewTemp;

                // No message is shown here when the limit check fails; validation simply stops.
                if (CustomersTable.IsOverCreditLimit(this.m_dtRowCust, dTemp, dNewTemp))
                {
                    return false;
                }
            }

            if (!this.m_dbObject.IsValidInput(SaveMode.ADDNEW, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);

                // Maps the failing field name back to a control in this window and focuses it, but
                // only when such a control exists and can take focus.
                Control ctl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctl != null && ctl.Focusable)
                    ctl.Focus();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up active receive rows (cancel_flag 0) with a zero total that point at
        /// ResultMasterIdx, and deletes only the first one through DeleteRow_Biz in sale mode. A
        /// null or empty result deletes nothing.
        /// </summary>
        private void DeleteCredit()
        {
            string sSQL = string.Empty;
            string nidx = string.Empty;
            DataTable dtTable = null;

            sSQL = "select nidx from receive ";
            sSQL += " where ";
            sSQL += " dealidx = " + this.ResultMasterIdx.ToString();
            sSQL += " and cancel_flag = 0 ";
            sSQL += " and total = 0 ";

            dtTable = GVar.Db.GetDataTable(sSQL, true);

            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    nidx = dtTable.Rows[0]["nidx"].ToString();
                    this.m_dbObject.DeleteRow_Biz(nidx, false, BizMode.SALE, true);
                }
            }
        }

        /// <summary>
        /// Only an accepted setup dialog matters. In card mode with the addon on, the receipt-view
        /// setting is re-read (default true) to show or collapse btnRcpt1.
        /// </summary>
        private void btnSetUp_Click(object sender, RoutedEventArgs e)
        {
            PosSetUpWindow setupDlg = new PosSetUpWindow() { Owner = this };
            if (setupDlg.ShowDialog() == true)
            {
                if (this.m_CashPayType == CashPayType.CARD)
                {
                    if (GVar.ConfigDB.AddonZalletra563Yn)
                    {
                        IConfigManager cfg = GMod.GetUserConfig("PosSetUpWindow", 1);
                        bool bReceipt = Boolean.Parse(cfg.GetValue("POS_카드결제_영수증명세서보기", true.ToString()));
                        this.btnRcpt1.Visibility = bReceipt ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }
        }

        private void btnNotice_Click(object sender, RoutedEventArgs e)
        {
            // The selected receipt type's value must parse as an integer; it becomes the id the
            // memo window opens with.
            new PosReceiptMemoWindow(Int32.Parse(this.cmbReceiptType.SelectedValue.ToString())) { Owner = this.Owner }.ShowDialog();
        }

        private void cmbReceiptType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that replaced no previous item is skipped, so the notice state is only
            // reset when one type is switched for another.
            if (e.RemovedItems.Count == 0)
                return;

            this.SetNoticeState();
        }

        /// <summary>
        /// Does nothing until m_bPassSetting is true. Receipt type 0 disables the notice button,
        /// shows chkCardNoRecipt and restores its saved checked state; a saved false leaves the
        /// current check untouched. Any other type hides the checkbox and enables the notice button
        /// only when that type has a notice entry.
        /// </summary>
        private void SetNoticeState()
        {
            if (!this.m_bPassSetting) return;

            string sSQL = string.Empty;
            int iNidx = Int32.Parse(this.cmbReceiptType.SelectedValue.ToString());
            if (iNidx == 0)
            {
                this.btnNotice.IsEnabled = false;
                this.chkCardNoRecipt.Visibility = Visibility.Visible;

                if (m_cfgForm.GetValue(this.chkCardNoRecipt.Name, false.ToString()) == true.ToString())
                {
                    this.chkCardNoRecipt.IsChecked = true;
                }
            }
            else
            {
                this.chkCardNoRecipt.Visibility = Visibility.Collapsed;
                sSQL = "";
                sSQL = " select count(*) as cnt from receipt_d";
                sSQL += " where ";
                sSQL = sSQL + " nidx = " + iNidx.ToString();
                sSQL += " and rcode = 31"; //입력안내문

                // Exactly one matching receipt_d row enables the button; zero or several matches
                // leave it disabled.
                if (Int32.Parse(GVar.Db.ExecuteScalar(sSQL).ToString()) == 1)
                {
                    this.btnNotice.IsEnabled = true;
                    return;
                }
                this.btnNotice.IsEnabled = false;
            }
        }

        /// <summary>
        /// Puts the excess of txtAmount over txtTot into the discount box, never below zero. For
        /// example, amount 10500 and total 10000 give DC 500, while amount 9000 gives DC 0. It then
        /// recalculates unless a recalculation is already running.
        /// </summary>
        private void btnDC_Click(object sender, RoutedEventArgs e)
        {
            double dDif = 0;
            dDif = Double.Parse(this.txtAmount.Text) - Double.Parse(this.txtTot.Text);

            if (dDif >= 0)
            {
                this.txtDc.Text = string.Format(m_decimal, dDif);
            }
            else
            {
                this.txtDc.Text = string.Format(m_decimal, 0);
            }

            if (this.m_bCalc == false) TextCal(true);
        }

        private void txtTot_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The handler can fire while the window is still being built; it stops until every
            // named amount box exists.
            if (!TextIsValid()) return;

            //입력충전금이 받을 충전금 0원 인경우 함께 셋팅해준다(승인금부터)
            if (!this.m_isEditChangeMoney && !string.IsNullOrEmpty(this.txtCashReceipt.Text) && Convert.ToDouble(this.txtCashReceipt.Text) == 0)
            {
                this.txtApprove.Text = this.txtCashReceipt.Text;
                return;
            }

            // bTotChangeYn tells TextCal the total changed, which lets it clear the discount when
            // change is due or apply the automatic discount rule.
            if (this.m_bCalc == false) TextCal(true, true);
        }

        private void txtDc_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!TextIsValid()) return;

            //입력충전금이 DC 받을 충전금 0원 인경우는 프로세처리 X
            if (!string.IsNullOrEmpty(this.txtCashReceipt.Text) && Convert.ToDouble(this.txtCashReceipt.Text) == 0) return;

            if (this.m_bCalc == false) TextCal(true);
        }


        /// <summary>
        /// Each box is parsed only if it holds at least one digit after removing non-digits;
        /// otherwise its value stays 0. m_bCalc is set for the whole numeric phase so handlers
        /// fired by its own writes do not re-enter. It is cleared before the tax, point and
        /// bill-suggestion steps run.
        /// </summary>
        private void TextCal(bool bDC, bool bTotChangeYn = false, bool bPointChange = false)
        {
            this.m_bCalc = true;
            double dTot = 0;
            double dPay = 0;
            double dDC = 0;
            double dApp = 0;
            double dMod = 0;

            //사은품차감
            double dGiftCertPrc = 0;
            double dCardApproveTotal = 0;

            if (Regex.Replace(this.txtTot.Text, @"\D", "") != "")       //매출금
            {
                dTot = double.Parse(this.txtTot.Text.ToString());
            }
            if (Regex.Replace(this.txtCashReceipt.Text, @"\D", "") != "")    //충전금
            {
                dPay = double.Parse(this.txtCashReceipt.Text.ToString());
            }
            if (Regex.Replace(this.txtDc.Text, @"\D", "") != "")       //D/C
            {
                dDC = double.Parse(this.txtDc.Text.ToString());
            }
            if (Regex.Replace(this.txtCashUsepoint.Text, @"\D", "") != "")
            {
                dGiftCertPrc = double.Parse(this.txtCashUsepoint.Text.ToString());
            }
            if (Regex.Replace(this.txtAmount.Text, @"\D", "") != "")
            {
                dCardApproveTotal = double.Parse(this.txtAmount.Text.ToString());
            }


            // Keeps the received amount within bounds. Total 10000 with received 12000 is cut to
            // 10000. Total 10000, received 5000 and card amount 8000 set received to 8000. A card
            // amount of 12000 with total 10000 sets received to 10000. A total of 0 leaves an
            // overpayment as it is.
            if (dPay > dTot)
            {
                if (dTot != 0)
                {
                    // The handler is detached around each write so setting the received text does
                    // not fire txtCashReceipt_TextChanged; it is reattached right after.
                    this.txtCashReceipt.TextChanged -= new TextChangedEventHandler(this.txtCashReceipt_TextChanged);
                    this.txtCashReceipt.Text = string.Format("{0:#,##0}", dTot);
                    this.txtCashReceipt.TextChanged += new TextChangedEventHandler(this.txtCashReceipt_TextChanged);
                }
            }
            else if (dTot > dPay && dTot >= dCardApproveTotal && dPay != dCardApproveTotal)
            {
                this.txtCashReceipt.TextChanged -= new TextChangedEventHandler(this.txtCashReceipt_TextChanged);
                this.txtCashReceipt.Text = string.Format("{0:#,##0}", dCardApproveTotal);
                this.txtCashReceipt.TextChanged += new TextChangedEventHandler(this.txtCashReceipt_TextChanged);
            }
            else if (dTot > dPay && dTot < dCardApproveTotal && dPay != dCardApproveTotal)
            {
                this.txtCashReceipt.TextChanged -= new TextChangedEventHandler(this.txtCashReceipt_TextChanged);
                this.txtCashReceipt.Text = string.Format("{0:#,##0}", dTot);
                this.txtCashReceipt.TextChanged += new TextChangedEventHandler(this.txtCashReceipt_TextChanged);
            }

            //Refresh Value
            if (Regex.Replace(this.txtTot.Text, @"\D", "") != "")       //매출금
            {
                dTot = double.Parse(this.txtTot.Text.ToString());
            }
            if (Regex.Replace(this.txtCashReceipt.Text, @"\D", "") != "")    //충전금
            {
                dPay = double.Parse(this.txtCashReceipt.Text.ToString());
            }
            if (Regex.Replace(this.txtDc.Text, @"\D", "") != "")       //D/C
            {
                dDC = double.Parse(this.txtDc.Text.ToString());
            }
            if (Regex.Replace(this.txtCashUsepoint.Text, @"\D", "") != "")
            {
                dGiftCertPrc = double.Parse(this.txtCashUsepoint.Text.ToString());
            }

            // Both branches give dMod = card amount − (total + discount + gift deduction). A
            // positive dMod is surplus that can become discount; a negative one is change owed.
            if (bDC)
            {
                dMod = dCardApproveTotal - (dTot + dDC + dGiftCertPrc);
            }
            else
            {
                dMod = dCardApproveTotal - (dTot + dDC + dGiftCertPrc);
            }

            if (!this.m_isEditChangeMoney)
            {
                this.txtTot.Text = string.Format(m_decimal, dTot);
            }


            // An exact match clears the discount unless this call came from a discount edit, and
            // no change is owed.
            if (dMod == 0)  //DC
            {
                if (!bDC) dDC = 0;
                dApp = 0;
            }
            else if (dMod < 0)  //잔돈
            {
                if (bTotChangeYn) dDC = 0;
                // Example: card amount 10000 and total 11000 give dMod −1000, so change is 1000.
                dApp = Math.Abs(dMod);
            }
            else if (dMod > 0)  //DC
            {
                // A surplus becomes the discount when the call is not a discount edit. On a total
                // change with m_bAutoDc, the gap is used as discount only if the total is at least
                // 90% of the card amount. For example, total 9000 with card amount 10000 gives
                // ratio 0.9 and discount 1000. A zero total forces the discount to 0.
                if (!bDC)
                {
                    dDC = dMod;
                }
                else if (bTotChangeYn && m_bAutoDc)
                {
                    if (dTot / dCardApproveTotal >= 0.9)
                        dDC = dCardApproveTotal - dTot;
                    if (dTot == 0)
                        dDC = 0;
                }
                dApp = 0;
            }

            //DC 텍스트에 금액 출력
            this.txtDc.Text = string.Format(m_decimal, dDC);

            // Normally change is shown and approval is total minus change, for example 11000 −
            // 1000 = 10000. While change money is being edited, the typed change is kept and
            // received becomes total minus change, for example 10000 − 2000 = 8000.
            if (!this.m_isEditChangeMoney)
            {
                //잔돈에 금액 출력
                this.txtChange.Text = string.Format(m_decimal, dApp);

                //승인금에 금액 출력
                dMod = dTot - dApp;
                this.txtApprove.Text = string.Format("{0:#,##0}", dMod);
            }
            else
            {
                dApp = 0;
                if (!string.IsNullOrEmpty(this.txtChange.Text))
                    dApp = Double.Parse(this.txtChange.Text);

                this.txtCashReceipt.TextChanged -= new TextChangedEventHandler(this.txtCashReceipt_TextChanged);
                this.txtCashReceipt.Text = string.Format("{0:#,##0}", dTot - dApp);
                this.txtCashReceipt.TextChanged += new TextChangedEventHandler(this.txtCashReceipt_TextChanged);
            }

            this.m_bCalc = false;

            // Tax is recalculated with or without VAT depending on m_bTaxYn, then points, then the
            // bill suggestions that read txtApprove.
            if (this.m_bTaxYn) CalTax(true);
            else CalNoTax(true);

            SetSavePoint(true, bPointChange);

            MakeMoneyBtn();
        }

        /// <summary>
        /// True only when all eleven amount boxes named here have been created.
        /// </summary>
        private bool TextIsValid()
        {
            if (this.txtTot == null || this.txtCashReceipt == null || this.txtDc == null || this.txtChange == null || this.txtApprove == null || this.txtCardReceipt == null || this.txtCashSavepoint == null || this.txtCashUsepoint == null || this.txtCardSavepoint == null || this.txtCardUsepoint == null || this.txtCardApprove == null) return false;
            else return true;
        }

        /// <summary>
        /// Suggests up to four larger round amounts a customer might hand over for the approval
        /// amount and shows them in labMon0 to labMon3. The labels are cleared first, and a zero or
        /// negative amount leaves them empty. Example for 12300: it is padded to 012300 and yields
        /// 100,000, 50,000, 20,000 and 15,000. The scan ends once four are found.
        /// </summary>
        private void MakeMoneyBtn()
        {
            string[] arrMon = new string[4];
            string sMon;
            string sFirstMon;
            string sRestMon;
            string sMonAll;
            string sFormat = "";

            this.labMon0.Content = "";
            this.labMon1.Content = "";
            this.labMon2.Content = "";
            this.labMon3.Content = "";

            double dTot = Double.Parse(this.txtApprove.Text);
            if (dTot <= 0) return;

            int i, j;
            int iMod, iCheck;
            iMod = 0; iCheck = 0;
            // The digit count sets the zero-padding width. Fewer than 5 digits pad to 5, exactly 5
            // pad to 6, and longer amounts get one extra place only when the leading digit is 9.
            // This leaves a leading slot for rounding up.
            iMod = dTot.ToString().Length;
            if (iMod < 5)
            {
                iMod = 5;
                for (i = 0; i < iMod; i++)
                {
                    sFormat += "0";
                }
            }
            else if (iMod == 5)
            {
                iCheck = Int32.Parse(dTot.ToString().Substring(0, 1));
                iMod++;
                for (i = 0; i < iMod; i++)
                {
                    sFormat += "0";
                }
            }
            else
            {
                iCheck = Int32.Parse(dTot.ToString().Substring(0, 1));
                if (iCheck == 9)
                {
                    iMod++;
                }

                for (i = 0; i < iMod; i++)
                {
                    sFormat += "0";
                }
            }

            // An all-zero custom format prints the amount as a zero-padded integer, for example
            // 12300 with 000000 becomes 012300.
            sMonAll = String.Format("{0:" + @sFormat + "}", dTot);

            j = 0;

            // Scans left to right, splitting the string into the digits before, the current digit
            // and the rest. A 9 produces nothing at its own place. Other digits add candidates
            // that raise the digit by one and zero the rest. When four or fewer digits follow,
            // they also add candidates that place a 5 there and zero the rest.
            for (i = 0; i < sMonAll.Length; i++)
            {
                if (j >= 4) break;
                sFirstMon = sMonAll.Substring(0, i);
                sMon = sMonAll.Substring(i, 1);
                sRestMon = sMonAll.Substring(i + 1, sMonAll.Length - (i + 1));

                if (sMon != "9")
                {
                    if (sRestMon.Length > 4)
                    {
                        // With more than four digits following, only the raise-by-one candidate is
                        // added. For 0 or 4 it is added only when the rest is not all zeros.
                        if (Double.Parse(sMon) <= 4)
                        {
                            if (sMon != "4" && Double.Parse(sMon) != 0)
                            {
                                arrMon[j] = sFirstMon + (Double.Parse(sMon) + 1).ToString() + "".PadRight(sRestMon.Length, '0');
                                j++;
                                if (j >= 4) break;
                            }
                            else
                            {
                                if (Double.Parse(sRestMon) != 0)
                                {
                                    arrMon[j] = sFirstMon + (Double.Parse(sMon) + 1).ToString() + "".PadRight(sRestMon.Length, '0');
                                    j++;
                                    if (j >= 4) break;
                                }
                            }
                        }
                    }
                    else if (sRestMon.Length == 4)
                    {
                        if (Double.Parse(sMon) <= 4)
                        {
                            arrMon[j] = sFirstMon + "5" + "".PadRight(sRestMon.Length, '0');
                            j++;
                            if (j >= 4) break;

                            if (sMon != "4" && Double.Parse(sRestMon) != 0)
                            {
                                arrMon[j] = sFirstMon + (Double.Parse(sMon) + 1).ToString() + "".PadRight(sRestMon.Length, '0');
                                j++;
                                if (j >= 4) break;
                            }
                        }
                        else
                        {
                            if (Double.Parse(sRestMon) != 0)
                            {
                                arrMon[j] = sFirstMon + (Double.Parse(sMon) + 1).ToString() + "".PadRight(sRestMon.Length, '0');
                                j++;
                                if (j >= 4) break;
                            }
                        }
                    }
                    else if (sRestMon.Length < 4)
                    {
                        if (Double.Parse(sMon) <= 4)
                        {
                            // The 5-candidate is skipped when the leading digit was 9 and the
                            // padded width is 7 or more.
                            if (iCheck != 9 || iMod < 7)
                            {
                                arrMon[j] = sFirstMon + "5" + "".PadRight(sRestMon.Length, '0');
                                j++;
                                if (j >= 4) break;
                            }

                            if (sMon != "4" && GMod.ConvertToDouble(sRestMon) != 0)
                            {
                                arrMon[j] = sFirstMon + (Double.Parse(sMon) + 1).ToString() + "".PadRight(sRestMon.Length, '0');
                                j++;
                                if (j >= 4) break;
                            }
                        }
                        else
                        {
                            if (sRestMon != "" && Double.Parse(sRestMon) != 0)
                            {
                                arrMon[j] = sFirstMon + (Double.Parse(sMon) + 1).ToString() + "".PadRight(sRestMon.Length, '0');
                                j++;
                                if (j >= 4) break;
                            }
                        }
                    }
                }

                // Once every remaining digit is zero, nothing further can be rounded, so the scan
                // stops.
                if (sRestMon != "" && Double.Parse(sRestMon) == 0) break;
            }

            for (i = 0; i < 4; i++)
            {
                // Unfilled slots stay null and are skipped, so fewer than four labels may show a
                // value.
                if (arrMon[i] != "" && arrMon[i] != null)
                {
                    if (i == 0) this.labMon0.Content = String.Format("{0:##,##0}", Double.Parse(arrMon[i]));
                    else if (i == 1) this.labMon1.Content = String.Format("{0:##,##0}", Double.Parse(arrMon[i]));
                    else if (i == 2) this.labMon2.Content = String.Format("{0:##,##0}", Double.Parse(arrMon[i]));
                    else if (i == 3) this.labMon3.Content = String.Format("{0:##,##0}", Double.Parse(arrMon[i]));
                }
            }
        }

        /// <summary>
        /// Reads the customer by code, which must parse as an integer, and returns the stored
        /// cur_recvbl minus the given total as text. It returns "0" when no customer row is found.
        /// </summary>
        private string Get_cur(string _ccode, double _dTotal)
        {
            string sSQL;
            double dAmount = 0;

            sSQL = " SELECT cur_arrear, cur_recvbl FROM customers ";
            sSQL = sSQL + " WHERE code = " + Int32.Parse(_ccode).ToString();

            DataTable dt = GVar.Db.GetDataTable(sSQL, true);

            if (dt.Rows.Count > 0)
            {
                dAmount = Double.Parse(dt.Rows[0]["cur_recvbl"].ToString()) - _dTotal;
            }

            return dAmount.ToString();
        }

        /// <summary>
        /// Pays in cash without a cash receipt. It validates and fills the row, then starts
        /// monitoring when the setting (default "1") is on. The monitoring key is the customer code
        /// when m_bMisuSave is set and the master index otherwise. After the optional tax refund it
        /// calls PayCash, and only on success does post-processing and printing with receipt type
        /// 0.
        /// </summary>
        private void btnRcpt0_Click(object sender, RoutedEventArgs e)
        {
            if (!IsValid_Main_Cash()) return;

            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                if (m_bMisuSave)
                    ModPosProc.Proc_Init(this.m_iCcode);
                else
                    ModPosProc.Proc_Init(ResultMasterIdx);
            }

            m_bTaxRefundResult = true;
            m_bTaxTRS = false;

            // The refund step needs the addon, POS_Van setting 3, a non-complex payment, a total
            // of at least 15000 and m_bUseTRS. A positive refund price sends mode 1 directly;
            // otherwise the user is asked, and mode 0 is sent only on confirmation. A failed send
            // returns before anything is paid.
            if (GVar.ConfigDB.AddonTaxRefund && (J3Main.Properties.Settings.Default.POS_Van == 3) && !m_bComPlex)
            {
                m_taxRefund_Code = -1;
                if (double.Parse(m_dtTable.Rows[0]["total"].ToString()) >= 15000)
                {
                    if (m_bUseTRS)
                    {
                        m_isTaxRefund = true;

                        if (double.Parse(this.m_sTaxRefundPrice) > 0)
                        {
                            m_bTaxRefundResult = SendTaxRefund_KICC(1);
                            m_bTaxTRS = true;
                        }
                        else
                        {
                            J3Main.ZALRORIA.TaxRefund.TaxRefundYnDialog dialog = new J3Main.ZALRORIA.TaxRefund.TaxRefundYnDialog();
                            m_bTaxTRS = dialog.ShowDialog();
                            if (m_bTaxTRS == true)
                            {
                                m_bTaxRefundResult = SendTaxRefund_KICC(0);
                            }
                        }
                        if (m_bTaxRefundResult == false) return;
                    }
                }
            }

            if (PayCash(true))
            {
                // Setting DialogResult closes the modal window, but the rest of this handler still
                // runs.
                this.DialogResult = true;
                PosAfter_Mutil();

                ShowFloatMsg();

                // The transaction statement is issued only when that POS setting is on and
                // m_bMisuSave is false.
                if (Boolean.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_거래명세표발행", false.ToString())) && !m_bMisuSave)
                {
                    this.Receipt();
                    this.ReceiptPublish();
                }

                PrintRcpt(0);
            }
        }

        /// <summary>
        /// Issues a cash receipt. A negative received amount is refused. The row is then filled and
        /// validated, approval type and monitoring are set, and the optional tax refund runs. VAN
        /// approval must succeed before the row gets its memo and approval number and is paid.
        /// </summary>
        private void btnApprove_Cash_Click(object sender, RoutedEventArgs e)
        {
            int iApprovalType = 0;

            if (!IsValid_Main_Cash()) return;

            if (this.txtCashReceipt.Text != string.Empty && this.txtCashReceipt.Value < 0)
            {
                MjLib.MsgBox.ShowInformation("마이너스건은 [현금영수증] 처리를 할 수 없습니다.", "");
                txtCardReceipt.Focus();
                return;
            }

            if (GVar.Auth.PosLimitCashrcpt)
            {
                // With the PosLimitCashrcpt restriction, a deal date earlier than the server time
                // blocks issuance; the row value must be a DateTime for this cast.
                if ((DateTime)m_dtTable.Rows[0]["dealdate"] < GMod.GetSeverTime())
                {
                    MjLib.MsgBox.ShowInformation("과거일자 전표의 현금영수증 발행권한이 없습니다.\n\n프로그램 관리자에게 사용권한에 대해 문의바랍니다.", "권한 제한");
                    txtCardReceipt.Focus();
                    return;
                }
            }

            // The approval type is 1, 2 or 3 from the checked radio button, or 0 when none is
            // checked.
            if (this.rdoBranch1.IsChecked == true)
            {
                iApprovalType = 1;
            }
            else if (this.rdoBranch2.IsChecked == true)
            {
                iApprovalType = 2;
            }
            else if (this.rdoBranch3.IsChecked == true)
            {
                iApprovalType = 3;
            }

            this.m_dtTable.Rows[0]["approvaltype"] = iApprovalType;
            // AcceptChanges moves these edits into the row's original values, so they no longer
            // appear as pending changes.
            this.m_dtTable.Rows[0].AcceptChanges();

            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                if (m_bMisuSave)
                    ModPosProc.Proc_Init(this.m_iCcode);
                else
                    ModPosProc.Proc_Init(ResultMasterIdx);
            }

            m_bTaxRefundResult = true;
            m_bTaxTRS = false;

            if (GVar.ConfigDB.AddonTaxRefund && (J3Main.Properties.Settings.Default.POS_Van == 3) && !m_bComPlex)
            {
                m_taxRefund_Code = -1;
                if (double.Parse(m_dtTable.Rows[0]["total"].ToString()) >= 15000)
                {
                    if (m_bUseTRS)
                    {
                        m_isTaxRefund = true;

                        if (double.Parse(this.m_sTaxRefundPrice) > 0)
                        {
                            m_bTaxRefundResult = SendTaxRefund_KICC(1);
                            m_bTaxTRS = true;
                        }
                        else
                        {
                            J3Main.ZALRORIA.TaxRefund.TaxRefundYnDialog dialog = new J3Main.ZALRORIA.TaxRefund.TaxRefundYnDialog();
                            m_bTaxTRS = dialog.ShowDialog();
                            if (m_bTaxTRS == true)
                            {
                                m_bTaxRefundResult = SendTaxRefund_KICC(0);
                            }
                        }
                        if (m_bTaxRefundResult == false) return;
                    }
                }
            }

            // If VAN approval fails, monitoring is ended, and a refund already sent (code not −1)
            // is cancelled, before returning without payment.
            if (!VanCommunication(CashPayType.CASH, PosVanCommonWindow.VanRequestType.CASH_APP))
            {
                if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                {
                    ModPosProc.Proc_End();
                }
                if (GVar.ConfigDB.AddonTaxRefund && (J3Main.Properties.Settings.Default.POS_Van == 3) && !m_bComPlex && m_taxRefund_Code != -1)
                {
                    SendTaxRefund_KICC_Cancel(m_taxRefund_Code);
                }
                return;
            }

            // The memo text follows the same radio choice. remarks takes the approval number
            // agreeno from ModVan.m_dbRowVanOut.
            if (this.rdoBranch1.IsChecked == true)
            {
                this.m_dtTable.Rows[0]["submemo"] = "소득공제";
            }
            else if (this.rdoBranch2.IsChecked == true)
            {
                this.m_dtTable.Rows[0]["submemo"] = "지출증빙";
            }
            else if (this.rdoBranch3.IsChecked == true)
            {
                this.m_dtTable.Rows[0]["submemo"] = "자진발급";
            }

            this.m_dtTable.Rows[0]["remarks"] = ModVan.m_dbRowVanOut["agreeno"];
            this.m_dtTable.Rows[0].AcceptChanges();

            if (PayCash(true))
            {
                this.DialogResult = true;
                PosAfter_Mutil();

                // Complex payments skip the rest. Otherwise a tax invoice is saved automatically
                // when m_bMisuSave is false, POS_SAVE_TAX is true and OptEtaxOnlyYn is off. Then
                // the message is shown and receipt type 2 is printed.
                if (!m_bComPlex)
                {
                    // 세금계산서 자동발행 처리
                    if (this.m_bMisuSave == false)
                    {
                        if (GVar.ConfigDB.GetValue("POS_SAVE_TAX", false.ToString()) == true.ToString() && GVar.ConfigDB.OptEtaxOnlyYn == false)
                        {
                            new SaleTaxTable(GVar.Db).PosSaveTax(GVar.Db, this.ResultMasterIdx);
                        }
                    }

                    ShowFloatMsg();                    
                    PrintRcpt(2);
                }
            }
        }

        /// <summary>
        /// Moves focus to btnCash first so any text box being edited loses focus before its value
        /// is read. Then it fills the cash row and validates it, stopping at the first failure.
        /// </summary>
        private bool IsValid_Main_Cash()
        {
            if (!this.btnCash.IsFocused) this.btnCash.Focus();

            if (!AssignData_Cash()) return false;

            if (!IsValid_Cash()) return false;

            return true;
        }
    }
}
