/*
 * Builds the query for receipts that have no tax invoice yet, and wires the filter and option
 * controls of the receive-tax screen to that query. Nearly every control handler saves its choice
 * through m_cfgForm and then raises btnQuery's Click, so the query is rebuilt from the current
 * control values each time. GetSqlSelect_Detail_New reads m_key_code. When it is -1, the screen
 * filters are applied; otherwise only that one receipt is selected, and the key is reset so the
 * next run goes back to filter mode. SetResult is the outside entry point that seeds this key.
 * Set_Form switches the layout between the rdoRePrn_Take and rdoRePrn_Stand modes, and
 * SetStartSerial fills the serial, book and issue boxes from m_dbObject.
 */
using MjLib;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MjWpfForms;
using System.Data;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjWpfControls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using J3Main.Modules;
using System.Collections.Generic;
using MjLib.DB;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics.CodeAnalysis;
using DevExpress.XtraGrid;
using DevExpress.XtraReports.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO.Compression;
using ZXing;

namespace J3Main
{
    public partial class ReceiveTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Wraps any value as a quoted SQL literal, doubling backslashes and single quotes. For
        /// example, O'Ne\x becomes 'O''Ne\\x'. A null value goes through Convert.ToString as an
        /// empty string and yields ''.
        /// </summary>
        private static string ToSqlText(object value)
        {
            return "'" + Convert.ToString(value).Replace("\\", "\\\\").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Returns one row per receipt, shaped as a single invoice line: qty is 1, price, sup_amt
        /// and tot_amt all equal amount, and vat is 0. The *_back columns hold copies of the same
        /// amounts. Calling it also changes state: it consumes m_key_code, or clears
        /// m_ReceiveUpdateNo, as shown at the end.
        /// </summary>
        string GetSqlSelect_Detail_New()
        {

            string sql = string.Empty;
            string remarks = string.Empty;
            // The setting key joins the login office code with a "_1" suffix. An empty setting
            // leaves remarks empty, so no prefix is added.
            remarks = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", string.Empty);
            if (remarks != "")
            {
                remarks = "계좌번호 : " + remarks;
            }

            sql = string.Empty;
            // The outer select numbers each row of the inner result with the session variable
            // @RNUM and exposes it as mkey.
            sql = " select @RNUM:=@RNUM + 1 as mkey, a.*, CONCAT('[',a.code1,']',' ',a.comp_name) AS comp_name_real from ( ";// [거래처코드] 거래처명 가 보이도록
            sql += " select ";
            sql += "     a.ocode,  ";
            sql += "     a.ccode as code,  ";
            sql += "     c.code1,  ";
            // The label CASE has no IFNULL, so a NULL vattype falls to the ELSE label. The
            // tax_name CASE below treats NULL as 0.
            sql += "     CASE c.vattype WHEN 0 THEN '안함' WHEN 1 THEN '포함' WHEN 2 THEN '별도' ELSE '영세' END AS vattype,  ";
            sql += "     c.comp_sn, ";
            sql += "     c.comp_name,  ";
            // tax_yn folds vattype 1 and 2 into 1 and maps 3 to 2. Any other value, including 0 or
            // NULL, passes through unchanged.
            sql += "     CASE c.vattype WHEN 1 THEN 1 WHEN 2 THEN 1 WHEN 3 THEN 2 ELSE c.vattype END AS tax_yn,   ";
            sql += "     CASE IFNULL(c.vattype,0) WHEN 0 THEN '면세' WHEN 1 THEN '과세' WHEN 2 THEN '과세' ELSE '영세' END AS tax_name, ";
            sql += "     DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate,   ";
            sql += "     CONCAT(c.comp_name,'(입금분)') AS pname, ";
            sql += "     '' as pnorm,  ";
            sql += "     '' as unit,  ";
            sql += "     1 as qty,  ";
            sql += "     a.amount as price,  ";
            sql += "     a.amount as sup_amt,  ";
            sql += "     0 as vat,  ";
            sql += "     a.amount as tot_amt,  ";
            sql += "     a.nidx, ";
            sql += "     a.amount AS sup_amt_back, ";
            sql += "     0 AS vat_back, ";
            sql += "     a.amount AS tot_amt_back, ";
            sql += "    '' as gcode, '' as const_name, ";
            // A remarks text is emitted only when m_bBigoBankbookYn is set and the account setting
            // is not empty. It is escaped the same way ToSqlText escapes values.
            if (m_bBigoBankbookYn)
            {
                if (remarks == "")
                {
                    sql += " '' as remarks,";
                }
                else
                {
                    sql += " '" + remarks.Replace("\\", "\\\\").Replace("'", "''") + "' as remarks,";
                }
            }
            else
            {
                sql += " '' as remarks,";
            }

            sql += "    '' as remarks_det ";
            sql += " , c.ceo_name, c.email";
            // In MySQL, CONCAT gives NULL if any part is NULL, so addr is NULL when zipcode,
            // addr_m or addr_d is missing. The parts are joined with no separator.
            sql += " , CONCAT(c.zipcode, c.addr_m, c.addr_d) as addr, c.biz_status, c.biz_item";
            sql += " , c.taxptype ";
            // Values without a WHEN, such as 4, give a NULL taxptypenm. Taxptype 4 is filtered out
            // in both branches below.
            sql += " , CASE c.taxptype WHEN 0 THEN '미지정' WHEN 1 THEN '종이발행' WHEN 2 THEN '이메일발행' WHEN 3 THEN '국세청전송' WHEN 5 THEN '역발행' END AS taxptypenm";
            sql += " , c.comp_alias ";

            sql += " FROM receive AS a ";
            sql += " INNER JOIN customers AS c ON a.ccode = c.code ";

            // These base conditions apply in both filter mode and single-receipt mode.
            sql += " WHERE  ";
            sql += " a.taxno IS NULL  ";
            sql += " AND a.ret_pair_nidx = 0 ";
            sql += " AND a.dealtype <> 1 ";
            sql += " AND a.approvaltype IN (0, 4) ";


            // m_sWhere is appended as raw text after the base conditions. It must therefore be
            // empty or begin with a connector such as AND.
            sql += m_sWhere;
            // Filter mode: every remaining condition comes from the screen controls and the user's
            // permissions.
            if (m_key_code == -1)
            {
                // With no office selected, receipts from all offices are included.
                if (cmbOffice.SelectedValue != null)
                {
                    sql += string.Format(" AND a.ocode = {0}", ToSqlText(cmbOffice.SelectedValue));
                }
                // BETWEEN is inclusive on both ends, and the bounds come straight from the date
                // picker's text values.
                sql += string.Format(" and a.dealdate between {0} and {1}", ToSqlText(dtpDate.Text1), ToSqlText(dtpDate.Text2));

                // Index 0 filters on charge_code and index 1 on charge_code2. Any other index, or
                // an empty or null employee code, adds no employee filter.
                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" &&
                        fbEmployees.Code != null)
                    {
                        sql += string.Format(" and c.charge_code = {0}", ToSqlText(fbEmployees.Code));
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" &&
                        fbEmployees.Code != null)
                    {
                        sql += string.Format(" and c.charge_code2 = {0}", ToSqlText(fbEmployees.Code));

                    }
                }
                // This permission filter can add a second charge_code condition next to the one
                // above. Both must hold, so picking a different employee then returns no rows.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    if (!GVar.Auth.IsEnabledTotalCustomerYn)
                    {
                        // The user code is inserted without quoting, unlike the values that go
                        // through ToSqlText.
                        sql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS",
                    AuthorityType.VIEW_OR_USE, false, true))
                    {
                        sql += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }

                if (fbCustomers.Code != "" &&
                  fbCustomers.Code != null)
                {
                    sql += string.Format(" and c.code = {0}", ToSqlText(fbCustomers.Code));
                }


                // Index -1 (nothing selected) and index 0 (the first item) both mean no filter.
                // Any other index filters on SelectedValue. The three group combos and the
                // taxptype combo follow the same rule.
                switch (cmbGroup1.SelectedIndex)
                {
                    case -1:
                    case 0: break;
                    default:
                        sql += string.Format(" AND c.cust_cate_code = {0}", ToSqlText(cmbGroup1.SelectedValue));
                        break;
                }

                switch (cmbGroup2.SelectedIndex)
                {
                    case -1:
                    case 0: break;
                    default:
                        sql += string.Format(" AND c.cust_cate2_code = {0}", ToSqlText(cmbGroup2.SelectedValue));
                        break;
                }

                switch (cmbGroup3.SelectedIndex)
                {
                    case -1:
                    case 0: break;
                    default:
                        sql += string.Format(" AND c.cust_cate3_code = {0}", ToSqlText(cmbGroup3.SelectedValue));
                        break;
                }
                switch (cmbTaxptype_Stand.SelectedIndex)
                {
                    case -1:
                    case 0: break;
                    default:
                        sql += string.Format(" AND c.taxptype = {0}", ToSqlText(cmbTaxptype_Stand.SelectedValue));
                        break;
                }
                // Taxptype 4 is excluded in filter mode and again in single-receipt mode.
                sql += " AND c.taxptype <> 4";

                // rdoVat_Total adds no condition. string.Format with an empty argument array
                // returns the text unchanged.
                if (rdoVat_Tax.IsChecked == true)
                {
                    sql += string.Format(" and c.vattype in (1,2)", new object[0]);
                }
                if (rdoVat_Free.IsChecked == true)
                {
                    sql += string.Format(" and c.vattype = 0", new object[0]);
                }
                if (rdoVat_Zero.IsChecked == true)
                {
                    sql += string.Format(" and c.vattype = 3", new object[0]);
                }
            }
            else
            {
                // Single-receipt mode ignores all screen filters. Only the base conditions and
                // m_sWhere still apply.
                sql += string.Format(" AND a.nidx = {0}", m_key_code);
                sql += " AND c.taxptype <> 4";
            }
            // The cross-joined derived table resets @RNUM to 0 within the same statement, so mkey
            // starts at 1 on every run.
            sql += " ) as a, (select @RNUM:=0) as b";
            // The receipt key works once: after a keyed query it returns to -1. A filter-mode
            // query clears m_ReceiveUpdateNo instead, so a value set by SetResult survives only
            // the keyed run.
            if (m_key_code != -1)
            {
                m_key_code = -1;
            }
            else
            {
                m_ReceiveUpdateNo = -1;
            }
            return sql;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {

        }


        private void RefreshSheetRow(string _nidx, SaveMode _savemode)
        {

        }

        /// <summary>
        /// The search box goes through the same Click path as the query button.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }


        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When nothing was deselected, as when the first item is set during loading, the
            // handler returns without querying. Only real changes re-query.
            if (e.RemovedItems.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }




        private void cmbOfficeCategory_SelectionChanged(object sender,
                                                        SelectionChangedEventArgs e)
        {
            // Uses the same guard as above, so only a genuine change re-queries.
            if (e.RemovedItems.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }



        /// <summary>
        /// Negative handles, which the DevExpress grid uses for group rows, return null. The cast
        /// assumes the grid is bound to a DataView, and the key column comes from
        /// m_dbObject.KeyField.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
                return null;

            return ((DataRowView)dataGrid1.GetRow(_rowHandle)).Row[m_dbObject.KeyField].ToString();
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Re-queries after every lookup, whether or not it succeeded.
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbGroup1_SelectionChanged(object sender,
                                                SelectionChangedEventArgs e)
        {
            // Also skips the event while the combo has no items. A null selection writes back the
            // stored value (default "-1"), so the saved choice stays the same.
            if (e.RemovedItems.Count == 0 || cmbGroup1.Items.Count == 0)
                return;

            if (cmbGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup1", cmbGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbGroup1", m_cfgForm.GetValue("cmbGroup1", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbGroup2_SelectionChanged(object sender,
                                                SelectionChangedEventArgs e)
        {
            // Same rule as cmbGroup1: real changes only, and a null selection keeps the stored
            // value.
            if (e.RemovedItems.Count == 0 || cmbGroup2.Items.Count == 0)
                return;

            if (cmbGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup2", cmbGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbGroup2", m_cfgForm.GetValue("cmbGroup2", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbGroup3_SelectionChanged(object sender,
                                                SelectionChangedEventArgs e)
        {
            // Same rule as cmbGroup1 for the third group.
            if (e.RemovedItems.Count == 0 || cmbGroup3.Items.Count == 0)
                return;

            if (cmbGroup3.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup3", cmbGroup3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbGroup3", m_cfgForm.GetValue("cmbGroup3", "-1"));
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbTaxptype_Stand_SelectionChanged(object sender,
                                               SelectionChangedEventArgs e)
        {
            // Saves the index, not the value. Set_Form restores the index from the same key when
            // stand mode is shown.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("계산서형태_대기", cmbTaxptype_Stand.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbTaxptype_Take_SelectionChanged(object sender,
                                               SelectionChangedEventArgs e)
        {
            // Saves the index under the take-mode key. Set_Form reads it back, falling back to 0
            // if it does not parse.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("계산서형태_내역", cmbTaxptype_Take.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbOffice_SelectionChanged(object sender,
                                                SelectionChangedEventArgs e)
        {
            // Set_Form clears m_ChangeOcodeSearchYn while it sets the office itself, so this
            // handler does nothing during that change.
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0)
                return;
            if (m_ChangeOcodeSearchYn)
            {
                // When the office really changes, the customer finder is pointed at the new office
                // in SALE mode. The chosen customer is cleared so one from the old office is not
                // kept. int.Parse throws if the selected value is not numeric.
                if (m_parm_cust.Ocode != int.Parse(cmbOffice.SelectedValue.ToString()))
                {
                    m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                    m_parm_cust.BizMode = BizMode.SALE;
                    fbCustomers.Parms = m_parm_cust;
                    fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
                }
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the index. The query is re-run only when the employee code is not the empty
            // string, because this index only decides which column that code filters.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("CmbUserType", CmbUserType.SelectedIndex.ToString());

            if (fbEmployees.Code != string.Empty)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }

        }

        private void cmb0Skip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only saved; changing this combo does not re-query.
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("cmb0Skip", cmb0Skip.SelectedIndex.ToString());
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void chkAutoSn_Click(object sender, RoutedEventArgs e)
        {
            // Saved as "True" or "False". The three number boxes can be edited only when auto
            // numbering is off. When it is on, they show "0"; when it is off, they are recomputed
            // from the database.
            m_cfgForm.SetValue("chkAutoSn", chkAutoSn.IsChecked.ToString());
            txtTaxSn.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();
            txtBookNo.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();
            txtIsueNo.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();

            if (chkAutoSn.IsChecked == true)
            {
                txtTaxSn.Text = "0";
                txtBookNo.Text = "0";
                txtIsueNo.Text = "0";
            }
            else
            {
                SetStartSerial();
            }
        }
        /// <summary>
        /// Builds a where clause for the selected office, or the login office when none is
        /// selected. It adds the end date's year as a LIKE prefix on writedate, then asks
        /// m_dbObject for the serial and for the book and issue numbers within that scope.
        /// </summary>
        private void SetStartSerial()
        {
            string strTemp;

            if (cmbOffice.SelectedValue == null)
            {
                strTemp = " ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                strTemp = " ocode = " + ToSqlText(cmbOffice.SelectedValue);
            }

            strTemp += " and writedate like '" + dtpDate.SelectedDate2.Year.ToString() + "%'";
            //거래처 기준에서 사업장 기준으로 수정 합니다.
            txtTaxSn.Text = m_dbObject.GetNextCode(strTemp, "taxsn", 6).ToString();
            String strBooNo = m_dbObject.GetMaxCode(strTemp, "bookno1", 3).ToString();

            // If the max book number parses to 0, the book starts at "001".
            if (int.Parse(strBooNo) == 0)
            {
                txtBookNo.Text = "001";
            }
            else
            {
                txtBookNo.Text = strBooNo;
            }
            // The issue number is looked up within the current book only.
            strTemp += " and bookno1 = " + int.Parse(txtBookNo.Text).ToString();
            strBooNo = m_dbObject.GetNextCode(strTemp, "bookno2", 3).ToString();
            // A result longer than three digits starts a new book. For example, book "004" with
            // result "1000" becomes book "005" with issue "001".
            if (strBooNo.Length > 3)
            {
                txtBookNo.Text = (int.Parse(txtBookNo.Text) + 1).ToString().PadLeft(3, '0');
                strBooNo = "001";
            }

            txtIsueNo.Text = strBooNo;
        }

        /// <summary>
        /// Sets m_key_code so the next query returns only receipt iMidx. If bPrnResult is false,
        /// bPanelYn decides whether the stand-mode print flow runs now or only m_bSetResultFirstYn
        /// is set. If bPrnResult is true, the order is fixed: switch to take mode, lay out, query,
        /// select all rows, then print. Selecting before the query would miss the new rows.
        /// </summary>
        public void SetResult(int iReceiveNO = -1, int iMidx = -1, bool bPrnResult = false, string sCcode = "", string sCompName = "", bool bPanelYn = false)
        {
            m_key_code = iMidx;
            m_ReceiveNO = iReceiveNO;
            m_ReceiveUpdateNo = m_ReceiveNO;

            // The customer finder is preset only when a customer code is given.
            if (sCcode != "")
            {
                fbCustomers.SetTextCode(sCcode, sCompName);
            }

            if (bPrnResult == false)
            {
                if (bPanelYn == true)
                {
                    SetResultNoFirst();
                }
                else
                {
                    m_bSetResultFirstYn = true;
                }
            }
            else
            {
                rdoRePrn_Take.IsChecked = true;
                m_cfgForm.SetValue("rdoRePrn_Stand", "False");
                m_cfgForm.SetValue("rdoRePrn_Take", "True");
                Set_Form();
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                dataGrid1.BeginSelection();
                dataGrid1.SelectAll();
                dataGrid1.EndSelection();
                btnPrint.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                this.Focus();
            }
        }

        /// <summary>
        /// Runs the stand-mode flow: layout, serial numbers, query, then select all rows in both
        /// grids. Printing happens only when m_dtTable_Select exists and dataGrid1_Select has at
        /// least one selected row.
        /// </summary>
        private void SetResultNoFirst()
        {
            rdoRePrn_Stand.IsChecked = true;
            m_cfgForm.SetValue("rdoRePrn_Stand", "True");
            m_cfgForm.SetValue("rdoRePrn_Take", "False");
            Set_Form();

            if (chkAutoSn.IsChecked == true)
            {
                txtTaxSn.Text = "0";
                txtBookNo.Text = "0";
                txtIsueNo.Text = "0";
            }
            else
            {
                SetStartSerial();
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            dataGrid1.BeginSelection();
            dataGrid1.SelectAll();
            dataGrid1.EndSelection();

            dataGrid1_Select.BeginSelection();
            dataGrid1_Select.SelectAll();
            dataGrid1_Select.EndSelection();
            if (m_dtTable_Select == null)
                return;

            if (dataGrid1_Select.SelectedItems.Count == 0)
                return;

            btnPrint.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            this.Focus();
        }

        private void rdoRePrn_Take_Click(object sender, RoutedEventArgs e)
        {
            // The two mode keys are always written as a complementary pair, so the config holds
            // one "True" and one "False". The form is then laid out again and re-queried.
            m_cfgForm.SetValue("rdoRePrn_Take", rdoRePrn_Take.IsChecked.ToString());

            if (rdoRePrn_Take.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoRePrn_Stand", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoRePrn_Stand", "True");
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void rdoRePrn_Stand_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors rdoRePrn_Take_Click for stand mode.
            m_cfgForm.SetValue("rdoRePrn_Stand", rdoRePrn_Stand.IsChecked.ToString());

            if (rdoRePrn_Stand.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoRePrn_Take", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoRePrn_Take", "True");
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        /// <summary>
        /// Applies the layout for whichever mode radio is checked; if neither is checked, nothing
        /// changes. Take mode shows the top grid row, uses the BUY background, and disables the
        /// print-type radios and number boxes. It enables delete and the office combo, and restores
        /// the take combo from config. Stand mode shows the bottom row, uses SALE, and locks the
        /// office to the login office.
        /// </summary>
        private void Set_Form()
        {
            Int32 iTmp = 0;
            System.Windows.GridLengthConverter gridLengthConverter = new System.Windows.GridLengthConverter();
            if (rdoRePrn_Take.IsChecked == true)
            {
                rdf_1.Height = (GridLength)gridLengthConverter.ConvertFromString("1*");
                rdf_2.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                rdoVat_Total.Foreground = rdoRePrn_Take.Foreground;
                rdoVat_Tax.Foreground = rdoRePrn_Take.Foreground;
                rdoVat_Free.Foreground = rdoRePrn_Take.Foreground;
                rdoVat_Zero.Foreground = rdoRePrn_Take.Foreground;
                rdoPrnType_Sum.Foreground = rdoRePrn_Take.Foreground;
                rdoPrnType_Detail.Foreground = rdoRePrn_Take.Foreground;
                rdoPrnType_Product.Foreground = rdoRePrn_Take.Foreground;
                rdoPrnType_Dealnum.Foreground = rdoRePrn_Take.Foreground;
                cmbPublishType.IsEnabled = true;
                cmb0Skip.IsEnabled = false;
                rdoPrnType_Sum.IsEnabled = false;
                rdoPrnType_Detail.IsEnabled = false;
                rdoPrnType_Product.IsEnabled = false;
                rdoPrnType_Dealnum.IsEnabled = false;
                chkAutoSn.Visibility = Visibility.Collapsed;
                txtTaxSn.IsEnabled = false;
                txtBookNo.IsEnabled = false;
                txtIsueNo.IsEnabled = false;
                btnDel.IsEnabled = true;
                cmbOffice.IsEnabled = true;
                dck_Taxptype_Take.Visibility = Visibility.Visible;
                dck_Taxptype_Stand.Visibility = Visibility.Collapsed;
                iTmp = 0;
                if (int.TryParse(m_cfgForm.GetValue("계산서형태_내역", "0"), out iTmp) == false)
                {
                    iTmp = 0;
                }
                cmbTaxptype_Take.SelectedIndex = iTmp;

                // bool.Parse throws on any stored text other than "True" or "False". This branch
                // only ever checks the box and never unchecks it.
                if (bool.Parse(m_cfgForm.GetValue("입금세금계산서_조회시소계숨김", "False")))
                {
                    chkHideGroup.IsChecked = true;
                }
                chkHideGroup.Visibility = System.Windows.Visibility.Visible;
            }
            if (rdoRePrn_Stand.IsChecked == true)
            {
                // Turns off the office-change handler while the office is set here, so that change
                // neither re-queries nor resets the finder twice.
                m_ChangeOcodeSearchYn = false;
                cmbOffice.SelectedValue = GVar.LoginUser.OfficeCode;
                m_ChangeOcodeSearchYn = true;

                // The stored text comes from bool.ToString, so any value other than "False" counts
                // as auto numbering on.
                if (m_cfgForm.GetValue("chkAutoSn", false.ToString()) == false.ToString())
                {
                    chkAutoSn.IsChecked = false;

                    SetStartSerial();
                }
                else
                {
                    chkAutoSn.IsChecked = true;
                }

                txtTaxSn.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();
                txtBookNo.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();
                txtIsueNo.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();

                rdf_1.Height = (GridLength)gridLengthConverter.ConvertFromString("0");
                rdf_2.Height = (GridLength)gridLengthConverter.ConvertFromString("1*");
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                rdoVat_Total.Foreground = rdoRePrn_Stand.Foreground;
                rdoVat_Tax.Foreground = rdoRePrn_Stand.Foreground;
                rdoVat_Free.Foreground = rdoRePrn_Stand.Foreground;
                rdoVat_Zero.Foreground = rdoRePrn_Stand.Foreground;
                rdoPrnType_Sum.Foreground = rdoRePrn_Stand.Foreground;
                rdoPrnType_Detail.Foreground = rdoRePrn_Stand.Foreground;
                rdoPrnType_Product.Foreground = rdoRePrn_Stand.Foreground;
                rdoPrnType_Dealnum.Foreground = rdoRePrn_Stand.Foreground;
                cmbPublishType.IsEnabled = false;
                cmb0Skip.IsEnabled = true;
                rdoPrnType_Sum.IsEnabled = true;
                rdoPrnType_Detail.IsEnabled = true;
                rdoPrnType_Product.IsEnabled = true;
                rdoPrnType_Dealnum.IsEnabled = true;
                chkAutoSn.Visibility = Visibility.Visible;
                txtTaxSn.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();
                txtBookNo.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();
                txtIsueNo.IsEnabled = !chkAutoSn.IsChecked.GetValueOrDefault();
                btnDel.IsEnabled = false;
                cmbOffice.IsEnabled = false;
                // Expects the login office to be among cmbOffice's items; otherwise SelectedValue
                // is null and ToString throws. The finder is reset only if its office differs.
                if (m_parm_cust.Ocode != int.Parse(cmbOffice.SelectedValue.ToString()))
                {
                    m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                    m_parm_cust.BizMode = BizMode.SALE;
                    fbCustomers.Parms = m_parm_cust;
                    fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
                }
                dck_Taxptype_Take.Visibility = Visibility.Collapsed;
                dck_Taxptype_Stand.Visibility = Visibility.Visible;

                iTmp = 0;
                if (int.TryParse(m_cfgForm.GetValue("계산서형태_대기", "0"), out iTmp) == false)
                {
                    iTmp = 0;
                }

                cmbTaxptype_Stand.SelectedIndex = iTmp;
                chkHideGroup.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        private void rdoVat_Total_Click(object sender, RoutedEventArgs e)
        {
            // Only the clicked radio's key is written; the other VAT radios keep their stored
            // values. The query then re-runs with the new VAT filter.
            m_cfgForm.SetValue("rdoVat_Total", rdoVat_Total.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        private void rdoVat_Tax_Click(object sender, RoutedEventArgs e)
        {
            // Saves this radio's state and re-queries; the query then keeps vattype 1 and 2.
            m_cfgForm.SetValue("rdoVat_Tax", rdoVat_Tax.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        private void rdoVat_Free_Click(object sender, RoutedEventArgs e)
        {
            // Saves this radio's state and re-queries; the query then keeps vattype 0.
            m_cfgForm.SetValue("rdoVat_Free", rdoVat_Free.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
        private void rdoVat_Zero_Click(object sender, RoutedEventArgs e)
        {
            // Saves this radio's state and re-queries; the query then keeps vattype 3.
            m_cfgForm.SetValue("rdoVat_Zero", rdoVat_Zero.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void rdoPrnType_Sum_Click(object sender, RoutedEventArgs e)
        {
            // Each print-type radio saves only its own checked state and then re-queries. These
            // radios are enabled only in stand mode.
            m_cfgForm.SetValue("rdoPrnType_Sum", rdoPrnType_Sum.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void rdoPrnType_Detail_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as rdoPrnType_Sum_Click for the detail option.
            m_cfgForm.SetValue("rdoPrnType_Detail", rdoPrnType_Detail.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void rdoPrnType_Product_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as rdoPrnType_Sum_Click for the product option.
            m_cfgForm.SetValue("rdoPrnType_Product", rdoPrnType_Product.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void rdoPrnType_Dealnum_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as rdoPrnType_Sum_Click for the deal-number option.
            m_cfgForm.SetValue("rdoPrnType_Dealnum", rdoPrnType_Dealnum.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }
    }
}
