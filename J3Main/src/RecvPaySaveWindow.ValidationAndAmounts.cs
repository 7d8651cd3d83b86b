/*
 * Runs the checks, database writes and follow-up updates for one receipt or payment entry held in
 * row 0 of m_dtTable, and refreshes the form when the customer, deal type or amount changes.
 * IsValid checks the entry in a fixed order, and the first failure shows a message, moves focus
 * and stops. DbInsert or DbUpdate then writes the row, with DbInsert copying the new nidx into
 * Nidx. Save_After reads that row and Nidx to adjust customer balances, points, bill notes and
 * card receipts. Choosing a customer runs CustomersAfterSucc, which loads the balance, suggested
 * amount, bank details, points and project filter into shared fields such as m_parm_bill and
 * m_parm_Project.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;

namespace J3Main
{
    public partial class RecvPaySaveWindow : Window
    {
        #region Save

        /// <summary>
        /// Applies the side effects of a save that depend on the stored row: moves balance, points
        /// and the bill note when an edit changed the customer, updates the bill note otherwise,
        /// and rewrites the card receipt for sales paid by card. Failed steps only show a message
        /// and do not stop the steps after them.
        /// </summary>
        void Save_After()
        {
            string sSql = string.Empty;
            // Deal type codes match the deal type combo: 0 cash, 1 credit card, 2 bankbook, 3 bill
            // note. int.Parse throws if the stored value is not numeric.
            int iDealType = int.Parse(m_dtTable.Rows[0]["dealtype"].ToString());
            int iCcode = int.Parse(m_dtTable.Rows[0]["ccode"].ToString());
            // Single quotes are doubled so the code can be placed inside the quoted SQL literals
            // built below.
            string billnote_code = m_dtTable.Rows[0]["billnote_code"].ToString().Replace("'", "''");

            // 05. 거래처의 판학잔액을 갱신한다.
            if(m_saveMode == SaveMode.EDIT && m_ccode !=  fbCustomers.Code)
            {
                // 수정일 때 거래처가 바뀌었으면 원래 잔액에 저장되지 않은 금액의 합계를 더한다.
                if(m_Total != 0)
                {
                    // This runs only for an edit whose customer was changed and whose m_Total is
                    // nonzero. A false result shows a message but does not skip the office balance
                    // update that follows.
                    if(!(Before_Customers_Update()))   
                    {
                        MessageBox.Show(Properties.Resources.Str06184);
                    }
                    // When office balances are tracked, m_Total is applied to the previous
                    // customer (m_ccode) in office m_iOcode. Purchases use the "arrear" column and
                    // sales use "recvbl". Any other mode leaves the office balance unchanged.
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        switch (m_BizMode)
                        {
                            case BizMode.BUY:
                                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, GMod.ConvertToInt(m_ccode), m_iOcode, "arrear", m_Total);
                                break;
                            case BizMode.SALE:
                                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, GMod.ConvertToInt(m_ccode), m_iOcode, "recvbl", m_Total);
                                break;
                            default:
                                break;
                        }
                    }
                }   
                // 원 거래처의 포인트 뺀다.
                if(m_fOldPoint != 0)
                {
                    // The previous customer's points are adjusted by m_fOldPoint. They are also
                    // applied to the office "pt" column when office balances are tracked.
                    if(!(Before_Customers_Update_Point()))   
                    {
                        MessageBox.Show(Properties.Resources.Str06185);
                    }
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, GMod.ConvertToInt(m_ccode), m_iOcode, "pt", m_fOldPoint);
                    }
                }
                // 어음의 Ccode를 변경해준다
                if(iDealType == 3)
                {
                    // For a bill note deal, the note is moved to the newly chosen customer. An
                    // update that affects no row shows an error, and the save continues.
                    sSql = string.Empty;
                    sSql = " update billnote set ";
                    sSql = sSql + " ccode = " + int.Parse(fbCustomers.Code).ToString();
                    sSql = sSql + " where ";
                    sSql = sSql + " code = '" + billnote_code + "'";
                    if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                    {
                        MessageBox.Show(Properties.Resources.Str06183, Properties.Resources.Str01055);
                    }
                }
            }
            else // 수정이 아닌 새로따는 경우 바로 입력
            {
                // This branch handles new entries and also edits that kept the same customer.
                if (iDealType == 3)
                {
                    // On the sales side, only the note's deal date is set, from the deal date
                    // picker.
                    if (m_BizMode == BizMode.SALE)
                    {
                        sSql = string.Empty;
                        sSql = " update billnote set ";
                        sSql = sSql + " dealdate = '" + dtpDealdate.DateTime.ToString("yyyy-MM-dd") + "'";
                        sSql = sSql + " where ";
                        sSql = sSql + " code = '" + billnote_code + "'";
                        if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                        {
                            MessageBox.Show(Properties.Resources.Str06183, Properties.Resources.Str01055);
                        }
                    }
                    else
                    {
                        // On the purchase side, billpart decides how much is written. Rows[0]
                        // assumes the note code exists in billnote.
                        sSql = string.Empty;
                        sSql = " select billpart from billnote ";
                        sSql = sSql + " where ";
                        sSql = sSql + " code = '" + billnote_code + "'";
                        // When billpart is 0, the note gets status 2 and an out date. Any other
                        // billpart also records the customer name as outbigo and txtTotal as
                        // outamount.
                        if(int.Parse(GVar.Db.GetDataTable(sSql).Rows[0]["billpart"].ToString()) == 0)
                        {
                            sSql = string.Empty;
                            sSql = " update billnote set ";
                            sSql = sSql + "  billstat = 2";
                            sSql = sSql + " , outdate = '" + dtpDealdate.DateTime.ToString("yyyy-MM-dd") + "'";
                            sSql = sSql + " where ";
                            sSql = sSql + " code = '" + billnote_code + "'";

                        }
                        else
                        {
                            sSql = string.Empty;
                            sSql = " update billnote set ";
                            sSql = sSql + "  billstat = 2";
                            // A null customer text becomes an empty string, and quotes are doubled
                            // before the text goes into the literal.
                            sSql = sSql + " ,outbigo = '" + (fbCustomers.Text ?? "").Replace("'", "''") + "'";
                            sSql = sSql + " , outdate = '" + dtpDealdate.DateTime.ToString("yyyy-MM-dd") + "'";
                            sSql = sSql + " , outamount = " + GMod.ConvertToDouble(txtTotal.Text).ToString();
                            sSql = sSql + " where ";
                            sSql = sSql + " code = '" + billnote_code + "'";
                        }
                        // The query is run here, once, whichever of the two UPDATE forms was built
                        // above.
                        if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                        {
                            MessageBox.Show(Properties.Resources.Str06183, Properties.Resources.Str01055);
                        }

                    }

                }
            }
            // For sales paid by credit card only, the card receipt is rebuilt. A new entry adds
            // one receipt. An edit first removes the receipt built from m_fOldAmount and m_fOldFee
            // and then adds the current one. Nidx must already hold the row index, so a new entry
            // relies on DbInsert having run. double.Parse throws if the amount or fee text is not
            // a plain number.
            if (m_BizMode == BizMode.SALE)

            {
                RecvPayTable table = new RecvPayTable(GVar.Db);

                //New or Delete & New
                if (iDealType == 1)
                {
                    if (m_saveMode == SaveMode.ADDNEW)
                    {
                        table.AutoCRCardRecvAddNew(int.Parse(Nidx), dtpPaydate.DateTime, double.Parse(txtAmount.Text), double.Parse(txtChargeCard.Text), fbCRCard.Code, fbCRCard.Text);
                    }
                    else if (m_saveMode == SaveMode.EDIT)
                    {
                        table.AutoCRCardRecvDel(int.Parse(Nidx), m_fOldAmount, m_fOldFee);
                        table.AutoCRCardRecvAddNew(int.Parse(Nidx), dtpPaydate.DateTime, double.Parse(txtAmount.Text), double.Parse(txtChargeCard.Text), fbCRCard.Code, fbCRCard.Text);
                    }
                }
            }
            //05. 새로운 사용처금액 저장
            m_dbObject.SetAccount(GVar.Db, m_dtTable, m_BizMode, m_saveMode, -1, m_bDealTypeChangeYn);//m_iDetailIndex  불필요한 파라메터 기본으로

            // 06. 작성자 combobox 목록을 refresh
            FillComboBoxUtil.Fill(cmbUsersType, RecvPayTable.GetFillComboBoxDataUsersType(m_BizMode), FillComboBoxUtil.TopItemType.NONE);
        }

        #endregion

        #region IsValid

        /// <summary>
        /// Returns true only when every check below passes, in this order: object-level input
        /// rules, the closing date, the change-day rule, future and past date prompts, the
        /// project-customer link, a zero amount prompt, the required finder for the deal type, and
        /// a manually typed slip number.
        /// </summary>
        private bool IsValid()
        {
            string sMsg = string.Empty;
            Control lastInvalidCtrl;

            // The data object checks row 0 first. When it reports a field, the matching control is
            // looked up by field name and focused if it can take focus.
            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                lastInvalidCtrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (lastInvalidCtrl != null && lastInvalidCtrl.Focusable) GMod.RenderedFocus(this, lastInvalidCtrl);

                return false;
            }

            // Both the originally loaded deal date and the new one must fall after
            // LastClosingDate. Compare returning 0 counts as closed, so an entry dated on the
            // closing day itself is rejected.
            if (DateTime.Compare(m_dOldDealdate, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                sMsg = string.Format(Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate);
                MessageBox.Show(sMsg, Properties.Resources.Str01055);
                GMod.RenderedFocus(this, dtpDealdate);
                return false;
            }
            if (DateTime.Compare(dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                sMsg = string.Format(Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate);
                MessageBox.Show(sMsg, Properties.Resources.Str01055);
                GMod.RenderedFocus(this, dtpDealdate);
                return false;
            }
            // The message depends on save mode and business mode. For any other save mode, sMsg
            // stays empty but the save is still refused.
            if (!(CheckChangeDayYn()))
            {
                switch (m_saveMode)
                {
                    case SaveMode.ADDNEW:
                        if (m_BizMode == BizMode.SALE)
                        {
                            sMsg = Properties.Resources.Str05032;
                        }
                        else
                        {
                            sMsg = Properties.Resources.Str05053;
                        }
                        break;
                    case SaveMode.EDIT:
                        if (m_BizMode == BizMode.SALE)
                        {
                            sMsg = Properties.Resources.Str06196;
                        }
                        else
                        {
                            sMsg = Properties.Resources.Str06190;
                        }

                        break;
                }

                MessageBox.Show(sMsg, Properties.Resources.Str05033);
                return false;
            }

            //흰미래일 진행여부
            if (dtpDealdate.DateTime > DateTime.Today && !m_bNotPopupOnFuture)
            {
                // A deal date later than today needs a Yes answer unless m_bNotPopupOnFuture is
                // set. Any other answer refocuses the date picker and stops the save.
                if (MessageBox.Show(Properties.Resources.Str06186, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    GMod.RenderedFocus(this, dtpDealdate);
                    return false;
                }
            }

            //흰당일이 아닌 날짜에 진행 여부
            if (dtpDealdate.DateTime < DateTime.Today && m_bShowPopupOnPast)
            {
                // Past dates are confirmed only when m_bShowPopupOnPast is set.
                if (MessageBox.Show(Properties.Resources.Str14046, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    GMod.RenderedFocus(this, dtpDealdate);
                    return false;
                }
            }

            //04. 프로젝트가 있다면 해당 거래처의 프로젝트인지 확인
            if (m_bProjectUseYn && fbCustomers.Code.ToString() != "" && fbProject.Code.ToString() != "0" && fbProject.Code.ToString() != "")
            {
                // The check runs only when projects are in use, a customer is chosen, and the
                // project code is neither empty nor "0". It counts the customer_x_constrt links
                // between that customer and project. The scalar comes back as a string, so zero
                // links compares equal to "0".
                sMsg = string.Empty;
                sMsg = "select count(*) AS cnt from constrt as a inner join customer_x_constrt as b on a.code = b.gcode ";
                sMsg = sMsg + " where ";
                sMsg = sMsg + " b.ccode = " + int.Parse(fbCustomers.Code).ToString();
                sMsg = sMsg + " and b.gcode = " + int.Parse(fbProject.Code).ToString();

                if (GVar.Db.ExecuteScalar(sMsg) == "0")
                {
                    MessageBox.Show(Properties.Resources.Str06187, Properties.Resources.Str01055);
                    GMod.RenderedFocus(this, fbProject);
                    return false;
                }
            }

            //.금액 및 적유금액이 들어가 있는지 확인
            if (txtAmount.Value == 0 && txtDc.Value == 0)
            {
                //기배 / 수출 : “입력된 금액이 없습니다.입출금 처리를 하지 않으실 경우라면 취소를 눌러주시고 입력된 금액을 확인해주십시오.”
		        //기매 / 매입	“입력된 금액이 없습니다.입/출금 처리를 하지 않으실 경우라면 취소를 눌러주시고 입력된 금액을 확인해주십시오.”
                sMsg = Properties.Resources.Str06189;

                // A zero amount together with a zero discount is allowed only if the user answers
                // Yes. The prompt text differs between sales and purchases.
                if (m_BizMode == BizMode.SALE)
                {
                    sMsg = Properties.Resources.Str06188;
                }
                else
                {
                    sMsg = Properties.Resources.Str06191;
                }
                if (MessageBox.Show(sMsg, Properties.Resources.Str04808, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    GMod.RenderedFocus(this, txtAmount);
                    return false;
                }

            }

            //07. 거래구분별 유효성 확인 chkContSave
            switch ((int.Parse(cmbDealType.SelectedValue.ToString())))
            {
                // Each non-cash deal type needs its matching finder filled. Cash (0) and any other
                // value pass without a check.
                case 1:// 신용카드
                    if (fbCRCard.Code == "")
                    {
                        //“신용카드를 선택해 주십시오.”
                        MessageBox.Show(Properties.Resources.Str06195, Properties.Resources.Str04808);
                        GMod.RenderedFocus(this, fbCRCard);
                        return false;
                    }
                    break;

                case 2:// 통장
                    if (fbBankbook.Code == "")
                    {
                        //“통장을 선택해 주십시오.”
                        MessageBox.Show(Properties.Resources.Str06192, Properties.Resources.Str04808);
                        GMod.RenderedFocus(this, fbBankbook);
                        return false;
                    }
                    break;

                case 3:// 어음
                    if (fbBNote.Code == "")
                    {
                        //“어음을 선택해 주십시오.”
                        MessageBox.Show(Properties.Resources.Str06194, Properties.Resources.Str04808);
                        GMod.RenderedFocus(this, fbBNote);
                        return false;
                    }
                    break;
            }

            //07. 전표번호를 수동으로 입력했다면, 공급처가 있는지 확인
            if (m_BizMode == BizMode.SALE)
            {
                // The slip number is checked only when it is filled in and either the number or
                // the customer differs from what was loaded. It must match a sale_m row with the
                // same midx and customer. int.Parse throws on a non-numeric slip number or
                // customer code.
                if (txtSaleNum.Text != "" &&
                    (m_sOldDealNo != txtSaleNum.Text || m_ccode != fbCustomers.Code))
                {
                    sMsg = string.Empty;
                    sMsg = " select * from sale_m ";
                    sMsg = sMsg + " where midx = " + int.Parse(txtSaleNum.Text).ToString();
                    sMsg = sMsg + " and ccode = " + int.Parse(fbCustomers.Code).ToString();
                    if (GVar.Db.GetDataTable(sMsg).Rows.Count == 0)
                    {
                        MessageBox.Show(Properties.Resources.Str06217 + "\n\n" + Properties.Resources.Str06215 + "\n\n" + Properties.Resources.Str06214, Properties.Resources.Str06193);
                        GMod.RenderedFocus(this, txtSaleNum);
                        return false;
                    }
                }
            }
            else
            {
                // On the purchase side, the same rule is checked against buy_m.
                if (txtSaleNum.Text != "")
                {
                    if (m_sOldDealNo != txtSaleNum.Text || m_ccode != fbCustomers.Code)
                    {
                        sMsg = string.Empty;
                        sMsg = sMsg + " select * from buy_m ";
                        sMsg = sMsg + " where midx = " + int.Parse(txtSaleNum.Text).ToString();
                        sMsg = sMsg + " and ccode = " + int.Parse(fbCustomers.Code).ToString();
                        if (GVar.Db.GetDataTable(sMsg).Rows.Count == 0)
                        {
                            MessageBox.Show(Properties.Resources.Str06218 + "\n\n" + Properties.Resources.Str06219 + "\n\n" + Properties.Resources.Str06216, Properties.Resources.Str06193);
                            GMod.RenderedFocus(this, txtSaleNum);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        #endregion

        #region DbInsert, DbUpdate

        /// <summary>
        /// Stamps the logged-in user as both creator and updater before inserting. Only a
        /// successful insert copies the new nidx back into Nidx. On failure Nidx keeps its previous
        /// value.
        /// </summary>
        private bool DbInsert()
        {
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (!(m_dbObject.InsertRow_Biz(m_dtTable.Rows[0], true, m_BizMode)))
            {
                return false;
            }

            Nidx = m_dtTable.Rows[0]["nidx"].ToString();

            return true;
        }

        /// <summary>
        /// Only the updater fields are stamped, so the creator recorded at insert time is kept.
        /// </summary>
        private bool DbUpdate()
        {
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (!(m_dbObject.UpdateRow_Biz(m_dtTable.Rows[0], true, m_BizMode)))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Form event

        /// <summary>
        /// The checkbox state is saved as the text of a nullable bool: "True", "False", or an empty
        /// string when it has no value.
        /// </summary>
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }

        private void chkKeepData_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkKeepData", chkKeepData.IsChecked.ToString());
        }

        /// <summary>
        /// SetSavePoint runs before Display_Setting, so it sees the newly selected deal type before
        /// the group boxes and payment type are switched.
        /// </summary>
        private void cmbDealType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetSavePoint();
            Display_Setting();
        }

        /// <summary>
        /// Shows only the group box that belongs to the selected deal type and sets m_PaymentType
        /// to match. Card and bankbook also fill a default through AutoCardcode or AutoBankcode.
        /// The bill note finder is enabled only when a customer is chosen.
        /// </summary>
        void Display_Setting()
        {
            switch (int.Parse(cmbDealType.SelectedValue.ToString()))
            {
                case 0:
                    m_PaymentType = PaymentType.CASH;
                    grbCRCard.Visibility = Visibility.Collapsed;
                    grbBankbook.Visibility = Visibility.Collapsed;
                    grbBNote.Visibility = Visibility.Collapsed;
                    break;

                case 1:
                    m_PaymentType = PaymentType.CREDIT_CARD;
                    grbCRCard.Visibility = Visibility.Visible;
                    grbBankbook.Visibility = Visibility.Collapsed;
                    grbBNote.Visibility = Visibility.Collapsed;
                    AutoCardcode();
                    break;

                case 2:
                    m_PaymentType = PaymentType.BANK_BOOK;
                    grbCRCard.Visibility = Visibility.Collapsed;
                    grbBankbook.Visibility = Visibility.Visible;
                    grbBNote.Visibility = Visibility.Collapsed;
                    AutoBankcode();
                    break;

                case 3:
                    m_PaymentType = PaymentType.BILL_NOTE;
                    grbCRCard.Visibility = Visibility.Collapsed;
                    grbBankbook.Visibility = Visibility.Collapsed;
                    grbBNote.Visibility = Visibility.Visible;
                    if (fbCustomers.Code.ToString() != "")
                    {
                        fbBNote.IsEnabled = true;
                    }
                    else
                    {
                        fbBNote.IsEnabled = false;
                    }
                    break;

                default:
                    m_PaymentType = PaymentType.OTHER;
                    grbCRCard.Visibility = Visibility.Collapsed;
                    grbBankbook.Visibility = Visibility.Collapsed;
                    grbBNote.Visibility = Visibility.Collapsed;
                    break;
            }

            // The header and colour are reset on every call, so a warning set for an earlier
            // selection does not stay after the deal type changes.
            grbBNote.Header = Properties.Resources.Str03191;
            grbBNote.Foreground = Brushes.Black;

            // With AddonMarsaYn on, bill note selected and m_bNoPromissoryYn set, the bill note
            // finder is disabled even when a customer is chosen, and the header turns red with a
            // notice.
            if (GVar.ConfigDB.AddonMarsaYn && int.Parse(cmbDealType.SelectedValue.ToString()) == 3 && m_bNoPromissoryYn)
            {
                fbBNote.IsEnabled = false;
                grbBNote.Header = Properties.Resources.Str03191 + " [타사업장 어음 입/출금은 불가합니다.]";
                grbBNote.Foreground = Brushes.Red;
            }
        }

        /// <summary>
        /// A failed customer search clears all customer-dependent state, so nothing from the
        /// previous customer is left on the form.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                CustomersAfterSucc();
                return;
            }

            // When points are in use, a point index of 0 leaves no point type set.
            if (m_bPointUseYn) { m_iPointIndex = 0; }
            btnOffset.IsEnabled = false;
            txtOffset.Text = "";
            txtBefore.Text = "0";
            txtPresent.Text = "0";
            fbEmployees.SetTextCode("", "");
            labCustCeoName.Content = "";

            // The project finder is limited to customer code 0 and cleared, so no project from the
            // previous customer stays selected.
            if (m_bProjectUseYn)
            {
                m_parm_Project.CCode = 0;
                fbProject.Parms = m_parm_Project;
                fbProject.ClearTextAndCode();
            }

            // The bill note search loses its customer filter, and the finder is disabled until a
            // customer is found again.
            m_parm_bill.M_Ccode = 0;
            m_parm_bill.M_Ccode_name = "";
            fbBNote.IsEnabled = false;
        }

        /// <summary>
        /// 거래처를 검색했을때
        /// </summary>
        void CustomersAfterSucc()
        {
            // Order matters in this method. When m_bUniqueYn is set, the office code is read
            // first. GetRecvPayPrice then fills the balance and amount fields before DispTotal
            // totals them. Save-point and bank defaults are set last.
            if (m_bUniqueYn)
            {
                m_iOcode = GetCustomerOcode(fbCustomers.Code);
            }
            //01.거래처의 각종 정보 gets  여기서 수금예정금액도 파악한다 (잔고 정보도 여기서 설정해 줌)
            GetRecvPayPrice(fbCustomers.Code);
            DispTotal();

            // The bill note finder is limited to the found customer. int.Parse throws if the code
            // is not numeric.
            m_parm_bill.M_Ccode = int.Parse(fbCustomers.Code);
            m_parm_bill.M_Ccode_name = fbCustomers.Text;
            fbBNote.IsEnabled = true;

            if (m_bPointUseYn) { SetPointIndex(); }

            // The project finder is limited to the customer's projects, and any previous choice is
            // cleared.
            if (m_bProjectUseYn)
            {
                m_parm_Project.CCode = int.Parse(fbCustomers.Code);
                fbProject.Parms = m_parm_Project;
                fbProject.ClearTextAndCode();
            }

            SetSavePoint();

            SetBaseBankCode();
        }

        /// <summary>
        /// Fills the bankbook finder from the customer's default account: the sale column in sales
        /// mode and the buy column otherwise. It does nothing when no customer is chosen, the
        /// stored code is empty, or the account is hidden or not found exactly once.
        /// </summary>
        void SetBaseBankCode()
        {
            string sSql = string.Empty;
            string strCode;
            DataTable dt = null;

            if (fbCustomers.Code != "")
            {
                sSql = "";
                sSql = "SELECT";
                sSql = sSql + " ifnull(a.bankbook_code_sale,'') as bankbook_code_sale";
                sSql = sSql + " ,ifnull(a.bankbook_code_buy,'') as bankbook_code_buy";
                sSql = sSql + " FROM customers AS a";
                sSql = sSql + " WHERE code = " + int.Parse(fbCustomers.Code).ToString();
                dt = GVar.Db.GetDataTable(sSql);

                if (dt == null) { return; }

                if (dt.Rows.Count > 0)
                {
                    if (m_BizMode == BizMode.SALE)
                    {
                        strCode = dt.Rows[0]["bankbook_code_sale"].ToString();
                    }
                    else
                    {
                        strCode = dt.Rows[0]["bankbook_code_buy"].ToString();
                    }

                    if (strCode == "") { return; }

                    dt = null;
                    // strCode is placed in the query without quotes, as a numeric nidx value.
                    sSql = "SELECT nidx, name FROM bankbook WHERE nidx = " + strCode;
                    sSql = sSql + " AND hidden = 0";
                    dt = GVar.Db.GetDataTable(sSql);
                    if (dt != null && dt.Rows.Count == 1)
                    {
                        fbBankbook.SetTextCode(dt.Rows[0]["nidx"].ToString(), dt.Rows[0]["name"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// The save point box is editable only when the customer's point type is 1. Any other type,
        /// or points not being in use, disables it.
        /// </summary>
        void SetPointIndex()
        {
            if (m_bPointUseYn)
            {
                m_iPointIndex = PointEditTable.GetPointType(GVar.Db, int.Parse(fbCustomers.Code.ToString()));
                if (m_iPointIndex == 1)
                {
                    txtSavepoint.IsEnabled = true;
                }
                else
                {
                    txtSavepoint.IsEnabled = false;
                }
            }
            else
            {
                m_iPointIndex = 0;
                txtSavepoint.IsEnabled = false;
            }
        }
 
        // 거래처 정보에서 기본 설정했던 거래처 별 입출금 계정 불러오기
        void GetRecvPayPrice(string _code)
        {
            // An empty code becomes "-1" so that int.Parse below succeeds. Unless a customer has
            // code -1, no row comes back, and the balance and CEO label are cleared.
            bool       bFirstFill      = (_code == "");
            if (bFirstFill) { _code = "-1"; }

            string     sSql            = "";
            string     sCustBankInfo   = string.Empty; // 신계좌번호사항
            double     fBaln           = 0;            // 예정금액
            
            DataTable  dtRead;
            
            // The OCR receive amount is used only for new entries. A parseable amount already in
            // txtAmount takes precedence after commas are removed, so "1,500" becomes 1500.
            bool       bRead           = IsOcrReceiveRegister && m_saveMode == SaveMode.ADDNEW;
            double     fReceiveAmount  = OcrReceiveAmount;
            double dmOcrReceiveAmount;
            if (bRead
                && txtAmount != null
                && !string.IsNullOrEmpty(txtAmount.Text)
                && double.TryParse(txtAmount.Text.Replace(",", ""), out dmOcrReceiveAmount))
            {
                fReceiveAmount = dmOcrReceiveAmount;
            }

           
            // One query returns the balance fields, business type, responsible employee, CEO name,
            // bank details and default deal type. The left join on bank keeps customers that have
            // no bank code, which then get an empty bankname.
            sSql = "SELECT a.cur_arrear, a.cur_recvbl, a.biztype, a.remarks, a.memo";
            sSql += " , a.charge_code, e1.name as charge_name, a.ceo_name";
            sSql += " , IFNULL(b.name,'') AS bankname";
            sSql += " , a.cust_bankbook, a.cust_accountholder";
            sSql += " , a.dealtype ";
            sSql += " FROM";
            sSql += " (customers as a";
            // The left join on employees keeps customers whose charge code has no employee.
            // Such a customer gets an empty charge name.
            sSql += " LEFT JOIN employees e1 ON a.charge_code = e1.code)";
            sSql += " LEFT JOIN bank AS b ON a.cust_bankcode = b.code";
            sSql += " WHERE a.code = " + int.Parse(_code).ToString();
            dtRead = GVar.Db.GetDataTable(sSql);
           
            if (dtRead.Rows.Count > 0)
            {
                var recvRow = dtRead.Rows[0];
                // 대표자
                if(recvRow["ceo_name"].ToString() != "")
                {
                    labCustCeoName.Content = Properties.Resources.Str00324 + " " + recvRow["ceo_name"].ToString();
                }
                else
                {
                    labCustCeoName.Content = "";
                }
                    
                // 상계처리버튼 사용여부 : 사업자분류가 매출처/매입처가 동시에 가능한 거래처만 활성화
                if(recvRow["biztype"].ToString() == "2")
                {
                    btnOffset.IsEnabled = true;
                }
                else
                {
                    btnOffset.IsEnabled = false;
                }

                // 프로그램에 가계좌 등록은 따로없으며 따라서 거래처에 있는 기본정보를 그냥 가계좌에 넣어주자
                if (recvRow["bankname"].ToString() != "")
                {
                    sCustBankInfo = recvRow["bankname"].ToString();
                }
                if (sCustBankInfo == "")
                {
                    if (recvRow["cust_bankbook"].ToString() != "")
                    {
                        sCustBankInfo = recvRow["cust_bankbook"].ToString();
                    }
                }
                else if (recvRow["cust_bankbook"].ToString() != "")
                {
                    sCustBankInfo = sCustBankInfo + " " + recvRow["cust_bankbook"].ToString();
                }
                if (sCustBankInfo == "")
                {
                    if(recvRow["cust_accountholder"].ToString() != "")
                    {
                        sCustBankInfo = recvRow["cust_accountholder"].ToString();
                    }
                }
                else if(recvRow["cust_accountholder"].ToString() != "")
                {
                    sCustBankInfo = sCustBankInfo + " " + recvRow["cust_accountholder"].ToString();
                }
                txtOffset.Text = sCustBankInfo;

                // 담당자
                if (fbEmployees.Code == "")
                {
                    fbEmployees.SetTextCode(recvRow["charge_code"].ToString(), recvRow["charge_name"].ToString());
                }
                
                double.Parse(recvRow["cur_arrear"].ToString());
                double.Parse(recvRow["cur_recvbl"].ToString());

                // 잔고
                if(chkBaseDay.IsChecked == true)
                {
                    if (m_saveMode == SaveMode.EDIT)
                    {
                        fBaln = CustomersTable.GetCurnBalance(GVar.Db, int.Parse(_code), m_BizMode, dtpDealdate.DateTime, false, 0, false, Nidx);
                    }
                    else
                    {
                        fBaln = CustomersTable.GetCurnBalance(GVar.Db, int.Parse(_code), m_BizMode, dtpDealdate.DateTime, false, 0, false, "-1");
                    }
                }
                else
                {
                    fBaln = CustomersTable.GetCurnBalance(int.Parse(_code), m_BizMode);
                }

                //거래구분
                if (m_saveMode == SaveMode.ADDNEW && GMod.ConvertToInt(recvRow["dealtype"]) > 0)
                {
                    if (m_cfgForm.GetValue("chkDealTypeFix", false.ToString())==false.ToString())
                    {
                        if (CodeDciotionaryTable.GetNameOrCode(GVar.Db, 6, recvRow["dealtype"].ToString()) == "")
                        {
                            cmbDealType.SelectedValue = m_cfgForm.GetValue("cmbDealType", "0");
                        }
                        else
                        {
                            cmbDealType.SelectedValue = (GMod.ConvertToInt(recvRow["dealtype"]) - 1);
                        }
                        // The selection handler is queued on the dispatcher, so it runs after this
                        // method finishes rather than in the middle of filling the fields.
                        this.Dispatcher.BeginInvoke(new Action(() => { cmbDealType_SelectionChanged(cmbDealType, null); }));
                    }
                }
            }
            else
            {
                fBaln = 0;
                labCustCeoName.Content = "";
            }

            switch(m_saveMode)
            {
                // For a new entry, the previous balance is shown. With no master slip
                // (m_iMasterIndex -1), the amount is that balance when chkPrevBaln is checked, and
                // 0 otherwise.
                case SaveMode.ADDNEW:
                    txtBefore.Text = fBaln.ToString();
        
                    if (m_iMasterIndex == -1)
                    {
                        if (chkPrevBaln.IsChecked == true)
                        {
                            txtAmount.Text = txtBefore.Text;
                        }
                        else
                        {
                            txtAmount.Text = "0";
                        }
                    }
                    else
                    {
                        // With a master slip, the balance is used only when both boxes are
                        // checked. Otherwise the deal price is used, less the sum of the complex
                        // table's total column. For example, a price of 10000 with totals 3000 and
                        // 2000 gives 5000.
                        if (chkPrevBaln.IsChecked == true && chkIncludeSale.IsChecked == true)
                        {
                            txtAmount.Text = txtBefore.Text;
                        }
                        else
                        {
                            if (m_dtTable_Complex == null)
                            {
                                txtAmount.Text = txtDealPrice.Text;
                            }
                            else
                            {
                                txtAmount.Text = (Convert.ToDouble(txtDealPrice.Text) - Convert.ToDouble(m_dtTable_Complex.Compute("SUM(total)", ""))).ToString();
                            }
                        }
                    }
                    break;

                case SaveMode.EDIT:
                    // When the customer changed during an edit, the displayed total is reset to 0
                    // before the previous balance is computed.
                    if (fbCustomers.Code != m_ccode)
                    {
                        txtTotal.Text = "0"; //거래처가 바뀌었다면 기존에 입력했었던 총거래금액은 0으로 표시
                        if (chkBaseDay.IsChecked == true)
                        {
                            txtBefore.Text = fBaln.ToString();
                        }
                        else
                        {
                            txtBefore.Text = (fBaln + Double.Parse(txtTotal.Text.ToString())).ToString();
                        }
                    }
                    else
                    {
                        if (chkBaseDay.IsChecked == true)
                        {
                            txtBefore.Text = fBaln.ToString();
                        }
                        else
                        {
                            // With the same customer and no base day, the entry's original total
                            // is added back. For example, a balance of 7000 and an m_Total of 3000
                            // show 10000.
                            txtBefore.Text = (fBaln + m_Total).ToString();         //처음 입력 금액을 기준으로 거래잔고 표시
                        }
                    }
                    // m_NoSetDealPriceYn skips the deal price copy once and is cleared, so the
                    // next call copies the price again.
                    if (m_iMasterIndex != -1)
                    {
                        if (m_NoSetDealPriceYn)
                        {
                            m_NoSetDealPriceYn = false;
                        }
                        else
                        {
                            txtAmount.Text = txtDealPrice.Text;        //처음 입력 금액을 기준으로 거래잔고 표시
                        }
                    }
                    break;
            }

            // The OCR amount overrides any amount set above and is also written to the row's
            // amount column when that column exists.
            if (bRead)
            {
                txtAmount.Text = fReceiveAmount.ToString();
                
                if (m_dtTable != null && m_dtTable.Rows.Count > 0 && m_dtTable.Columns.Contains("amount"))
                {
                    m_dtTable.Rows[0]["amount"] = fReceiveAmount;
                }
            }
        }

        /// <summary>
        /// Each amount edit updates the save point and the totals, and keeps the bill note search
        /// amount in step as text.
        /// </summary>
        private void txtAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetSavePoint();
            DispTotal_Sub();
            m_parm_bill.M_Amount = txtAmount.Value.ToString();
        }
        #endregion
    }
}
