/*
 * Handles the option controls of the receipt/payment entry window, several of the bill-note and
 * card steps of slip deletion, and printing. The checkbox handlers store their state in m_cfgForm
 * and toggle tab stops. DeleteRow deletes the slip loaded in row 0 of m_dtTable, and
 * DeleteSlipFromOcr deletes a slip found by its number. Both check edit authority, the closing
 * date and, in SALE mode, the taxno flag, then call DataDeleteTotal, which returns the total to
 * the customer's balance, deletes the row and reverses points. Only after that succeeds are linked
 * card log rows unlinked. btnPrint_Click fills print data from the office row and the entered
 * amount, split by the chosen tax kind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    public partial class RecvPaySaveWindow : Window
    {
        private void chkRemarksSkip_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a bool?, so the stored value is "True", "False", or an empty string
            // when the box is indeterminate.
            m_cfgForm.SetValue("chkRemarksSkip", chkRemarksSkip.IsChecked.ToString());

            // When the box is checked, the remarks box is left out of Tab navigation so that data
            // entry passes over it.
            if (chkRemarksSkip.IsChecked == true)
                txtRemarks.IsTabStop = false;
            else
                txtRemarks.IsTabStop = true;
        }

        private void chkUsersTypeSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkUsersTypeSkip", chkUsersTypeSkip.IsChecked.ToString());

            // The tab stop of the combo is set through ControlsUtil.SetTabStop with
            // KeyboardNavigationMode.Once, not by setting IsTabStop on the combo directly.
            if (chkUsersTypeSkip.IsChecked == true)
                ControlsUtil.SetTabStop(cmbUsersType, false, KeyboardNavigationMode.Once);
            else
                ControlsUtil.SetTabStop(cmbUsersType, true, KeyboardNavigationMode.Once);
        }

        private void chkNoneSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkNoneSkip", chkNoneSkip.IsChecked.ToString());

            // The deal number and sale number boxes are always skipped or restored together.
            if (chkNoneSkip.IsChecked == true)
            {
                txtDealNum.IsTabStop = false;
                txtSaleNum.IsTabStop = false;
            }
            else
            {
                txtDealNum.IsTabStop = true;
                txtSaleNum.IsTabStop = true;
            }
        }

        private void chkOffsetSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkOffsetSkip", chkOffsetSkip.IsChecked.ToString());

            // The offset button and its text box share one skip option, so both change together.
            if (chkOffsetSkip.IsChecked == true)
            {
                btnOffset.IsTabStop = false;
                txtOffset.IsTabStop = false;
            }
            else
            {
                btnOffset.IsTabStop = true;
                txtOffset.IsTabStop = true;
            }
        }

        private void chkEmployeesSkip_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkEmployeesSkip", chkEmployeesSkip.IsChecked.ToString());

            // Same pattern for the employee picker: checked means it takes no Tab focus.
            if (chkEmployeesSkip.IsChecked == true)
                fbEmployees.IsTabStop = false;
            else
                fbEmployees.IsTabStop = true;
        }

        private void btnViewLedger_Click(object sender, RoutedEventArgs e)
        {
            // Flips m_bViewLedgerYn and swaps the arrow icon to match. This handler does not save
            // the state to m_cfgForm.
            if (!m_bViewLedgerYn)
            {
                imgLedger.Source = new BitmapImage(new Uri("/Images/화살표_좌_32.png", UriKind.Relative));
                m_bViewLedgerYn = true;
            }
            else
            {
                imgLedger.Source = new BitmapImage(new Uri("/Images/화살표_우_32.png", UriKind.Relative));
                m_bViewLedgerYn = false;
            }
        }

        private void chkKeepDate_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkKeepDate", chkKeepDate.IsChecked.ToString());

            // Writes straight into row 0 of m_dtTable, so that row must exist. Checking the box
            // copies the picker's current date into the row, and unchecking it resets the row to
            // today.
            if (chkKeepDate.IsChecked == true)
                m_dtTable.Rows[0]["dealdate"] = dtpDealdate.DateTime;
            else
                m_dtTable.Rows[0]["dealdate"] = DateTime.Today;
        }

        private void cmbStartLocation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the combo had no previous selection, so nothing is
            // saved; only a change from an earlier selection is written back.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("시작위치", cmbStartLocation.SelectedIndex.ToString());
        }

        private void chkIncludeSale_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkIncludeSale", chkIncludeSale.IsChecked.ToString());

            // Balances are fetched again only when a customer is chosen. The fetch uses the
            // include-sale option just saved, and DispPresent gets the current total parsed from
            // txtTotal.
            if (fbCustomers.Code.ToString() != "")
            {
                GetRecvPayPrice(fbCustomers.Code);
                DispPresent(GMod.ConvertToDouble(txtTotal.Text));
            }
        }

        private void btnCate_Click(object sender, RoutedEventArgs e)
        {
            // Shows a fixed help text and has no other effect.
            MsgBox.ShowInformation("매입/매출전표가 연결되어 있는 경우\n * [전미수자동입금등록]와 [매출 연동건 포함] 체크 시 입금액에 전미수가 입력됩니다.\n\n매입/매출전표가 연결되어있지 않는 경우\n * [전미수자동입금등록] 체크 시 입금액에 전미수가 입력됩니다.", "");
        }

        /// <summary>
        /// Returns 0 for a null or empty code, for a code that parses to 0, or when no customer row
        /// matches. Otherwise it returns that customer's ocode parsed as an int.
        /// </summary>
        private int GetCustomerOcode(string _ccode)
        {
            if (string.IsNullOrEmpty(_ccode))
                return 0;

            int iCcode = int.Parse(_ccode);
            if (iCcode == 0)
                return 0;

            int iOcode = 0;
            string sQuery = string.Format("SELECT ocode FROM customers WHERE code = {0}", iCcode);

            DataRow dr = GVar.Db.GetDataRow(sQuery);
            if (dr != null)
                iOcode = int.Parse(dr["ocode"].ToString());

            return iOcode;
        }

        public bool DeleteReceiveFromOcr(string receiveNidx)
        {
            // Allows only SALE mode. Any other mode shows a message and returns false without
            // touching the database.
            if (m_BizMode != BizMode.SALE)
            {
                MessageBox.Show("입금전표만 삭제할 수 있습니다.", Properties.Resources.Str01055);
                return false;
            }

            return DeleteSlipFromOcr(receiveNidx);
        }

        public bool DeleteSlipFromOcr(string slipNidx)
        {
            // For modes other than SALE and BUY it returns false without showing a message.
            if (m_BizMode != BizMode.SALE && m_BizMode != BizMode.BUY)
                return false;

            // The mode decides the slip label and the table: SALE reads receive and BUY reads
            // payment.
            string sSlipName = m_BizMode == BizMode.SALE ? "입금전표" : "출금전표";
            string sTableName = m_BizMode == BizMode.SALE ? "receive" : "payment";
            int iNidx;

            // Rejects text that is not a number and any number of zero or less. For example, "0"
            // or "12a" shows the message and returns false.
            if (!int.TryParse(slipNidx, out iNidx) || iNidx <= 0)
            {
                MessageBox.Show("삭제할 " + sSlipName + " 번호를 확인할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.EDIT, false, true, true))
                return false;

            // IFNULL gives every field a default so the GMod conversions below always get a value.
            // ocode defaults to -1, the same value DataDeleteTotal takes as its default. Only
            // receive has taxno, so payment selects an empty string in its place.
            string sQuery = "SELECT";
            sQuery += " nidx";
            sQuery += " , IFNULL(ccode, 0) AS ccode";
            sQuery += " , IFNULL(total, 0) AS total";
            sQuery += " , IFNULL(dealtype, 0) AS dealtype";
            sQuery += " , IFNULL(billnote_code, '') AS billnote_code";
            sQuery += " , IFNULL(savepoint, 0) AS savepoint";
            sQuery += " , IFNULL(usepoint, 0) AS usepoint";
            sQuery += " , IFNULL(b_logcode, 0) AS b_logcode";
            sQuery += " , IFNULL(ocode, -1) AS ocode";
            sQuery += " , dealdate";
            sQuery += m_BizMode == BizMode.SALE ? " , IFNULL(taxno, '') AS taxno" : " , '' AS taxno";
            sQuery += " FROM " + sTableName;
            sQuery += " WHERE nidx = " + iNidx.ToString();

            DataRow dr = GVar.Db.GetDataRow(sQuery);
            // If no row has this number, the slip counts as already gone and the method reports
            // success.
            if (dr == null)
                return true;

            // Compare returns 0 or less when dealdate is on or before the last closing date, so a
            // slip dated on the closing day itself is also refused.
            if (DateTime.Compare(Convert.ToDateTime(dr["dealdate"]), GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str06160, GVar.ConfigDB.LastClosingDate), Properties.Resources.Str01055);
                return false;
            }

            // A SALE slip whose taxno is "1" cannot be deleted here.
            if (m_BizMode == BizMode.SALE && dr["taxno"].ToString() == "1")
            {
                MessageBox.Show(Properties.Resources.Str06161 + "\n\n" + Properties.Resources.Str06155 + "\n\n" + Properties.Resources.Str06159, Properties.Resources.Str01055);
                return false;
            }

            string sTitle = m_BizMode == BizMode.SALE ? Properties.Resources.Str06158 : Properties.Resources.Str06154;
            // Answering No cancels the delete before any data changes.
            if (MsgBox.ShowYesNo("연결된 " + sSlipName + "를 삭제하시겠습니까?", sTitle, false) == MessageBoxResult.No)
                return false;

            int iCcode = GMod.ConvertToInt(dr["ccode"]);
            double dTotal = GMod.ConvertToDouble(dr["total"]);
            int iDealType = GMod.ConvertToInt(dr["dealtype"]);
            string sBillNote = dr["billnote_code"].ToString();
            double dSavePoint = GMod.ConvertToDouble(dr["savepoint"]);
            double dUsePoint = GMod.ConvertToDouble(dr["usepoint"]);
            int iLogCode = GMod.ConvertToInt(dr["b_logcode"]);
            int iOcode = GMod.ConvertToInt(dr["ocode"]);

            // Passes the values read above. If DataDeleteTotal fails, a failure message is shown
            // and the card logs are not unlinked.
            if (!DataDeleteTotal(iNidx.ToString(), iCcode, dTotal, iDealType, sBillNote, dSavePoint, dUsePoint, iLogCode, iOcode))
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, Owner, false, 1000);
                return false;
            }

            // Card links are cleared only after the slip delete succeeds. BUY slips clear
            // card_buy_log rows with linktype 0. SALE slips clear card_sale_log and card_log rows
            // with linktype 1. The results of these updates are not checked.
            if (m_BizMode == BizMode.BUY && GVar.ConfigDB.AddonCardBuyReport)
            {
                string sUpdate = "UPDATE card_buy_log SET linkcode = 0, linktype = NULL WHERE linkcode = " + iNidx.ToString() + " AND linktype = 0";
                GVar.Db.ExecuteScalar(sUpdate, false);
            }

            if (m_BizMode == BizMode.SALE && GVar.ConfigDB.AddonCardSaleReport)
            {
                string sUpdate = "UPDATE card_sale_log SET linkcode = 0, linktype = NULL WHERE linkcode = " + iNidx.ToString() + " AND linktype = 1";
                GVar.Db.ExecuteScalar(sUpdate, false);
                sUpdate = "UPDATE card_log SET linkcode = 0, linktype = NULL WHERE linkcode = " + iNidx.ToString() + " AND linktype = 1";
                GVar.Db.ExecuteScalar(sUpdate, false);
            }

            return true;
        }

        /// <summary>
        /// Deletes the slip loaded in row 0 of m_dtTable. It runs the same checks as
        /// DeleteSlipFromOcr but asks for no confirmation.
        /// </summary>
        private void DeleteRow()
        {
            bool bResult;
            // Stays "-1" unless the office balance addon is on. In that case the row's ocode is
            // used instead.
            string sOcode = "-1";

            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.EDIT, false, true, true))
                return;

            DataRow dr = m_dtTable.Rows[0];

            // The date check parses the row's dealdate through its string form.
            if (DateTime.Compare(DateTime.Parse(dr["dealdate"].ToString()), GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str06160, GVar.ConfigDB.LastClosingDate), Properties.Resources.Str01055);
                return;
            }

            if (m_BizMode == BizMode.SALE && dr["taxno"].ToString() == "1")
            {
                MessageBox.Show(Properties.Resources.Str06161 + "\n\n" + Properties.Resources.Str06155 + "\n\n" + Properties.Resources.Str06159, Properties.Resources.Str01055);
                return;
            }

            string sNidx = dr["nidx"].ToString();
            string sCcode = dr["ccode"].ToString();
            string sTotal = dr["total"].ToString();
            // dealtype and billnote_code are read from the Original version, so edits made in the
            // form but not yet saved do not change which bill note handling runs. This needs the
            // row to hold original values; an Added row has none.
            string sDealType = dr["dealtype", DataRowVersion.Original].ToString();
            string sBillNote = dr["billnote_code", DataRowVersion.Original].ToString();
            string sSavePoint = dr["savepoint"].ToString();
            string sUsePoint = dr["usepoint"].ToString();
            string sLogCode = dr["b_logcode"].ToString();

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                sOcode = dr["ocode"].ToString();

            // The values read as strings are parsed back to numbers here.
            bResult = DataDeleteTotal(sNidx, int.Parse(sCcode), double.Parse(sTotal), int.Parse(sDealType), sBillNote, double.Parse(sSavePoint), double.Parse(sUsePoint), int.Parse(sLogCode), int.Parse(sOcode));

            if (!bResult)
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false, 1000);
                return;
            }

            // Same unlinking as in DeleteSlipFromOcr, again only after a successful delete.
            if (GVar.ConfigDB.AddonCardBuyReport && m_BizMode == BizMode.BUY)
            {
                string sQuery = "UPDATE card_buy_log SET linkcode = 0, linktype = NULL WHERE linkcode = " + sNidx + " AND linktype = 0";
                GVar.Db.ExecuteScalar(sQuery, false);
            }

            if (GVar.ConfigDB.AddonCardSaleReport && m_BizMode == BizMode.SALE)
            {
                string sQuery = "UPDATE card_sale_log SET linkcode = 0, linktype = NULL WHERE linkcode = " + sNidx + " AND linktype = 1";
                GVar.Db.ExecuteScalar(sQuery, false);
                sQuery = "UPDATE card_log SET linkcode = 0, linktype = NULL WHERE linkcode = " + sNidx + " AND linktype = 1";
                GVar.Db.ExecuteScalar(sQuery, false);
            }
        }

        /// <summary>
        /// Reverses a slip in a fixed order: bill note check, delete log, customer balance, office
        /// balance, row delete, bill note removal, then points. A false return stops the remaining
        /// steps. The log, balance, row delete and point steps each run only when the earlier ones
        /// succeeded.
        /// </summary>
        private bool DataDeleteTotal(string _nidx, int _ccode, double _total, int _idealtype, string _sbillnote, double _dsavepoint, double _dusepoint, int _b_logcode = 0, int _ocode = -1)
        {
            double dPoint;
            int iBillNoteCode = 0;
            bool bBillNoteFlag = false;

            // 어음 거래
            if (_idealtype == 3 && !RecvPayTable.Before_BillNote_Update(m_BizMode, _sbillnote, _nidx, out iBillNoteCode, out bBillNoteFlag))
                return false;

            // The delete log is skipped when m_bDealTypeChangeYn is set.
            if (!m_bDealTypeChangeYn)
                m_dbObject.WriteLog(null, m_BizMode, 2, int.Parse(_nidx), 0, DataInputPath.BASIC);

            if (!Before_Customers_Update(_ccode, _total))
                return false;

            // The column follows the mode: BUY adds the total back to "arrear" and SALE adds it to
            // "recvbl".
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                if (m_BizMode == BizMode.BUY)
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, _ocode, "arrear", _total);
                else if (m_BizMode == BizMode.SALE)
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, _ocode, "recvbl", _total);
            }

            if (!m_dbObject.DeleteRow_Biz(_nidx, false, m_BizMode, true, _b_logcode, false))
                return false;

            // The bill note is removed only after the row delete succeeds, and only when
            // Before_BillNote_Update returned a positive code.
            if (_idealtype == 3 && iBillNoteCode > 0)
                RecvPayTable.DelBillNote(_sbillnote, iBillNoteCode, bBillNoteFlag);

            // Points are reversed as used minus saved. For example, a slip that saved 100 and used
            // 30 passes -70, and a difference of zero skips both point updates.
            dPoint = _dusepoint - _dsavepoint;

            if (dPoint != 0d && !Before_Customers_CurnPoint(_ccode, dPoint))
                return false;

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && dPoint != 0d)
                OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, _ccode, _ocode, "pt", dPoint);

            return true;
        }

        /// <summary>
        /// Adds the slip total back to the customer's balance: cur_arrear in BUY mode, cur_recvbl
        /// in SALE mode. For example, a total of 50000 on a cur_recvbl of 20000 leaves 70000.
        /// data_updated is assigned to itself, so its value is kept as it was.
        /// </summary>
        private bool Before_Customers_Update(int _ccode, double _total)
        {
            string sQuery = string.Empty;

            if (m_BizMode == BizMode.BUY)
                sQuery = "UPDATE customers SET  cur_arrear = cur_arrear + " + _total.ToString() + ", data_updated = data_updated where code = " + _ccode.ToString();
            else if (m_BizMode == BizMode.SALE)
                sQuery = "UPDATE customers SET  cur_recvbl = cur_recvbl + " + _total.ToString() + ", data_updated = data_updated where code = " + _ccode.ToString();

            // No affected row, for example an unknown customer code, returns false. In other modes
            // no query is built and the method returns true.
            if (sQuery != string.Empty && GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Fills the card picker for new slips of deal type 1. It acts only when the login user's
        /// office has exactly one card with hidden = 0.
        /// </summary>
        private void AutoCardcode()
        {
            string sQuery;
            DataTable dtTable;

            // 카드 거래만
            if (int.Parse(cmbDealType.SelectedValue.ToString()) != 1)
                return;

            if (m_saveMode != SaveMode.ADDNEW)
                return;

            sQuery = "SELECT COUNT(*) AS cnt FROM credit_card WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sQuery += " AND hidden = 0";

            // The count query comes first. The follow-up query checks again for exactly one row
            // before it sets the picker, so no card is chosen if the count changes in between.
            if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sQuery, false).ToString()) == 1)
            {
                sQuery = "SELECT nidx, name FROM credit_card WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString();
                sQuery += " AND hidden = 0";

                dtTable = GVar.Db.GetDataTable(sQuery, true, false);
                if (dtTable != null && dtTable.Rows.Count == 1)
                    fbCRCard.SetTextCode(dtTable.Rows[0]["nidx"].ToString(), dtTable.Rows[0]["name"].ToString());
            }
        }

        /// <summary>
        /// Does nothing unless the deal type combo is bound to a DataView. Otherwise it adds a
        /// code/name row to that view's table and sorts the table's DefaultView by code ascending.
        /// </summary>
        private void AddItemToComboBox(string _code, string _value)
        {
            DataView dvView = cmbDealType.ItemsSource as DataView;
            if (dvView == null)
                return;

            DataTable dtTable = dvView.Table;
            DataRow dr = dtTable.NewRow();
            dr["code"] = _code;
            dr["name"] = _value;
            dtTable.Rows.Add(dr);
            dtTable.DefaultView.Sort = "code ASC";
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            RecvPayPintOptionDialog dlgOption = new RecvPayPintOptionDialog(m_BizMode);
            dlgOption.Owner = Owner;

            // Cancelling the option dialog ends printing before any query runs.
            if (dlgOption.ShowDialog() != true)
                return;

            string sQuery = "SELECT *";
            sQuery += " FROM offices AS o";
            // The sender details come from the office with code m_iOcode.
            sQuery += string.Format(" WHERE o.code = {0}", m_iOcode);

            DataRow drOffice = GVar.Db.GetDataRow(sQuery);
            Dictionary<string, string> dicOptions = dlgOption.GetOptions();

            PrintPreviewWindow previewWindow = new PrintPreviewWindow(true);
            previewWindow.Owner = Owner;
            previewWindow.m_bPrintBack = true;

            RecvPayPrintData printData = new RecvPayPrintData();
            printData.ToCompName = fbCustomers.Text;
            printData.FromCompName = drOffice["comp_name"].ToString();
            printData.FromCompSN = drOffice["comp_sn"].ToString();
            printData.FromCeoName = drOffice["ceo_name"].ToString();
            printData.FromCompAddress = string.Format("{0} {1}", drOffice["addr_m"], drOffice["addr_d"]);
            printData.FromBizStatus = drOffice["biz_status"].ToString();
            printData.FromBizItem = drOffice["biz_item"].ToString();
            printData.DealDate = dtpDealdate.DateTime;
            printData.Detail = txtRemarks.Text;

            double dInput = GMod.ConvertToDouble(txtAmount.Text);
            // The tax kind is read from the dialog's options. Kinds 0 and 1 treat the entered
            // amount as the price of a quantity of 1. Kind 2 treats the amount as a total that
            // already includes VAT.
            int iTaxKind = GMod.ConvertToInt(dicOptions["세액종류"]);
            double dPrice = 0d;
            double dAmt = 0d;
            double dSupply = 0d;
            double dVat = 0d;
            double dTotal = 0d;

            switch (iTaxKind)
            {
                case 0:     // 면세
                    FnPrice.GetPriceVatTotalByAmount(dInput, dInput, 0d, 1d, 0d, 0d, TaxType.FREE_TAX, TaxCalculateType.NO_TAX, out dPrice, out dAmt, out dVat, out dTotal);
                    break;
                case 1:     // 부가세 별도
                    FnPrice.GetPriceVatTotalByAmount(dInput, dInput, 0d, 1d, 0d, 0d, TaxType.NORMAL_TAX, TaxCalculateType.ADD_TAX, out dPrice, out dAmt, out dVat, out dTotal);
                    break;
                case 2:     // 부가세 포함
                    FnPrice.GetPriceAmtVatByTotal(dInput, 1d, TaxType.NORMAL_TAX, TaxCalculateType.INCLUDE, out dPrice, out dSupply, out dVat);
                    // For kind 2, supply is backed out of the total. The printed price is the
                    // supply, and the total is rebuilt as supply plus VAT. Any other tax kind
                    // leaves price, VAT and total at 0.
                    dPrice = dSupply;
                    dTotal = dSupply + dVat;
                    break;
            }

            printData.Amount = dPrice;
            printData.Vat = dVat;
            printData.TotalAmount = dTotal;

            // The print output is built into the preview window first, and the window is then
            // shown modally.
            RecvPayPrint recvPayPrint = new RecvPayPrint();
            recvPayPrint.Print(previewWindow, printData, dicOptions);
            previewWindow.ShowDialog();
        }
    }
}
