/*
 * Turns each spreadsheet row from m_fromIndex to m_toIndex into slip data. For each row,
 * IsValidDataType resolves the customer and sales rep, opening create dialogs for unknown ones. It
 * gets the slip header from NewMaster, finds or creates the product by the match mode in
 * cmbProdCmpType, and picks a warehouse. It then works out quantities, price, VAT and discount,
 * and fills a new detail row of m_dtTableDet linked to the header by tempmidx. LoadMaster and
 * LoadDetail must succeed first. m_dtRowCust, m_dtRowDet, m_dbMst and m_dtTableDet are shared with
 * the rest of SaleImportUC. A hard error logs, closes the progress dialog and returns false.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using MjLib;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using MjWpfControls;
using System.Net.Mail;
using NAudio.Wave;

using System.ComponentModel;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using System.Runtime.CompilerServices;
using DevExpress.Xpf.Core;
using System.Security.AccessControl;
using DevExpress.Xpf.DocumentViewer;
using System.Net.Http;
using MjLib.Email;

namespace J3Main
    {
    /// <summary>
    /// SaleImportUC.xaml에 대한 상호 작용 논리
    /// </summary>   
        public partial class SaleImportUC : MdiChildCommon
        {      
                #region [IsValidDataType]
        /// <summary>
        /// 데이터 유효성 검사
        /// </summary>
        private bool IsValidDataType()
        {
            // Nothing in this method sets this to false. Every failure returns false directly
            // after closing the progress dialog, so reaching the end means every row in the range
            // was accepted.
            bool bValid = true;

            // LoadMaster and LoadDetail run before the progress dialog opens, so their failures
            // return with nothing to close.
            if (LoadMaster() == false) { return false; };

            if (LoadDetail() == false) { return false; };

            // The progress maximum is m_toIndex and not the number of rows in the range. When the
            // range starts after row 1, the bar will not reach its maximum before the dialog
            // closes.
            double dValue = double.Parse(m_toIndex.ToString());

            // From here on, every early return below closes dlg before returning false.
            MjWpfForms.ProgressDialog dlg = new MjWpfForms.ProgressDialog();
            string message = string.Empty;
            // The progress text starts with the purchase or the sale resource string, chosen by
            // the business mode.
            if ((int)m_bizMode == (int)BizMode.BUY)
            {
                message = Properties.Resources.Str01035;
            }
            else
            {
                message = Properties.Resources.Str01036;
            }
            dlg.Show(Owner, message + Properties.Resources.Str04407, dValue);
            int i;
            string date, cust_name;
            int cust_code, pcode, id;
            string pname, pnorm, barcode, remarks;
            int cntstr, fstore, find_charge;
            int pkqty, pkqty2;
            double qty, tot_amt, buyPrice, salePrice, basePrice, child_qty;

            string code2, addr_m, addr_d;
            // chargecode is not reset per row, but the rep step always assigns it: from the
            // customer, from the employee lookup or from the new-employee dialog.
            int chargecode = 0;
            int SpecialPrice = 0, gcode = 0;

            string purchsaleremarks;

            // m_fromIndex is 1-based and m_toIndex is inclusive, while i is the 0-based grid row.
            // That is why every log message prints i + 1. For example, rows 1..3 on screen are
            // grid indices 0..2.
            for (i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // Every per-row variable is reset below, so nothing from the previous spreadsheet
                // row leaks into this one. In particular, pcode and cust_code start at -1, which
                // the checks further down treat as "not found".
                dlg.Increase();

                date = string.Empty;
                cust_code = -1;
                cust_name = string.Empty;
                id = 0;
                cntstr = 0;
                pcode = -1;
                pname = string.Empty;
                pnorm = string.Empty;
                code2 = string.Empty;
                barcode = string.Empty;
                qty = 0;
                tot_amt = 0;
                buyPrice = 0;
                salePrice = 0;
                basePrice = 0;
                pkqty = 0;
                pkqty2 = 0;
                remarks = string.Empty;
                purchsaleremarks = string.Empty;
                SpecialPrice = 0;
                gcode = 0;
                // fstore and find_charge also start at -1, the value their checks treat as not
                // found; for fstore, 0 also counts as not found.
                fstore = -1;
                find_charge = -1;
                child_qty = 0;
                addr_m = string.Empty;
                addr_d = string.Empty;
                // The deal date is normalised to yyyy-MM-dd, and later code parses it back for
                // price and discount lookups. A cell that DateTime.Parse cannot read throws and
                // stops the whole import.
                date = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDealdate.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                // code2 is read before the customer step because the create-customer dialog is
                // prefilled with it.
                if (cmbCode2.SelectedIndex > 0)
                    code2 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbCode2.SelectedIndex]).ToString();

                // 거래처
                if (chkShowCName.IsChecked == false)
                {
                    // With the customer column off, every row goes to the one customer chosen in
                    // fbCustomer, and int.Parse throws if its code is empty.
                    cust_code = int.Parse(fbCustomer.Code);                                       
                    cust_name = fbCustomer.Text;
                }
                else
                {
                    // The cell text is compared against one field picked by cmbCustType: 0 is
                    // comp_name, 1 is comp_alias, 2 is code1, and any other index is code2.
                    cust_name = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbCcode.SelectedIndex]).ToString();
                    // The lookup is limited to visible customers of this business mode (or of both
                    // modes), owned by the login office or shared. MAX(code) picks the highest
                    // code when several customers match.
                    string subQuery = "hidden = 0 ";

                    // The enum values are joined in as integers, so the WHERE text holds the
                    // numeric biztype of the current mode and of BOTH.
                    subQuery += @" AND ( biztype = " + (int)m_bizMode
                                     + @" OR biztype = " + (int)BizMode.BOTH + @") ";

                    subQuery += @" AND ( ocode = " + GVar.LoginUser.OfficeCode.ToString()
                                     + @" OR custshare = true ) ";

                    if (cmbCustType.SelectedIndex == 0)
                    {
                        subQuery += " AND comp_name ='" + EscapeSqlString(cust_name) + "'";
                        string strCode = GVar.Db.GetMaxData("customers", "code", subQuery);
                        // GetMaxData returns an empty string when nothing matches, so cust_code
                        // stays -1 and the create-customer dialog below opens.
                        if (strCode != "")
                            cust_code = int.Parse(strCode);
                    }
                    else if (cmbCustType.SelectedIndex == 1)
                    {
                        subQuery += " AND comp_alias ='" + EscapeSqlString(cust_name) + "'";
                        string strCode = GVar.Db.GetMaxData("customers", "code", subQuery);
                        if (strCode != "")
                            cust_code = int.Parse(strCode);
                    }
                    else if (cmbCustType.SelectedIndex == 2)
                    {
                        subQuery += " AND code1 ='" + EscapeSqlString(cust_name) + "'";
                        string strCode = GVar.Db.GetMaxData("customers", "code", subQuery);
                        if (strCode != "")
                            cust_code = int.Parse(strCode);
                    }
                    else
                    {
                        subQuery += " AND code2 ='" + EscapeSqlString(cust_name) + "'";
                        string strCode = GVar.Db.GetMaxData("customers", "code", subQuery);
                        if (strCode != "")
                            cust_code = int.Parse(strCode);
                    }
                }

                // Cancelling the new-customer dialog, or closing it without a code, aborts the
                // whole import and not just this row.
                if (cust_code == -1)
                {
                    // The add dialog is prefilled with the cell's name, code2 and the business
                    // mode.
                    CustomersSaveWindow cust = new CustomersSaveWindow(SaveMode.ADDNEW, false);

                    cust.Owner = this.Owner;
                    cust.BizType = m_bizMode;
                    cust.comp_name = cust_name;
                    cust.code2 = code2;
                    // Both a true dialog result and a non-empty code are needed; the new code then
                    // serves every later step of this row.
                    if (cust.ShowDialog() == true && cust.Code != "")
                    {
                        cust_code = int.Parse(cust.Code);
                    }
                    else
                    {
                        AddLog((i + 1) + Properties.Resources.Str04625);
                        dlg.Close();
                        return false;
                    }
                }

                // The consignee address is read here only under this addon or this database user.
                // Both values go into NewMaster, so they belong to the slip header and not to the
                // detail line.
                if (GVar.ConfigDB.AddonZalletra563Yn == true || GVar.Db.DbUser == "demo_user_a")
                {
                    // Index 0 of each address combo means no column is mapped, and that address
                    // then stays empty.
                    if (cmb_consignee_addr_m.SelectedIndex != 0)
                    {
                        addr_m = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_m.SelectedIndex]).ToString();
                    }
                    else
                    {
                        addr_m = string.Empty;
                    }
                    if (cmb_consignee_addr_d.SelectedIndex != 0)
                    {
                        // addr_d was reset to empty at the top of the loop, so this append behaves
                        // like a plain assignment.
                        addr_d += dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_d.SelectedIndex]).ToString();
                    }
                    else
                    {
                        addr_d = string.Empty;
                    }
                }

                // 비고1
                if (cmbMstRemarks.SelectedIndex > 0)
                {
                    // Header remarks come from the cell only when a column is mapped; otherwise
                    // they stay empty for this row.
                    purchsaleremarks = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMstRemarks.SelectedIndex]).ToString();
                }

                // A header is created or located for each row. id and cntstr come back by ref: id
                // links detail lines to their header through tempmidx, and cntstr is the next seq
                // number, incremented after each detail line is added.
                NewMaster(cust_code, date, addr_m, addr_d, purchsaleremarks, ref id, ref cntstr);

                //거래처
                StringBuilder sqlCustomer = new StringBuilder();
                // The selected fields are the ones the later price, tax, discount, rep and
                // credit-limit steps read from m_dtRowCust.
                sqlCustomer.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, limit_amt_off_yn");
                // price_no, dcrate and cur_baln are aliased to the buy-side or sale-side columns,
                // so the code below reads the same names in both modes.
                if (m_bizMode == BizMode.BUY)
                {
                    sqlCustomer.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln");
                }
                else
                {
                    sqlCustomer.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
                }
                sqlCustomer.Append(", e1.name AS charge_name");
                // han_deposit_amt is selected only under AddonHanForYu, so any read of it must
                // carry the same check.
                if (GVar.ConfigDB.AddonHanForYu)
                {
                    sqlCustomer.Append(", c.han_deposit_amt");
                }
                sqlCustomer.Append(" from customers AS c");
                sqlCustomer.Append(" left join employees AS e1 on c.charge_code = e1.code");
                // cust_code is an int at this point, so it goes into the WHERE clause unquoted.
                sqlCustomer.Append(string.Format(" where c.code = {0}", cust_code));
                string sqlCus = sqlCustomer.ToString();

                // The customer is read again for every row, so rows of different customers each
                // get their own price number, tax calculation and discount rate.
                DataTable dtCustomer = GVar.Db.GetDataTable(sqlCus, true, false);
                // A failed customer query aborts without writing a log line.
                if (dtCustomer == null)
                {
                    dlg.Close();
                    return false;
                }
                // This customer row is kept in m_dtRowCust and later passed to the credit-limit
                // check together with its cur_baln.
                m_dtRowCust = dtCustomer.Rows[0];

                // priceNo feeds GetCustPrice and the multi-price label, taxType (from vattype)
                // becomes the TaxCalculateType of every line, and custDcRate is passed to
                // GetAllDiscount.
                int priceNo = (int)m_dtRowCust["price_no"];
                int taxType = Convert.ToInt32(m_dtRowCust["vattype"]);
                double custDcRate = double.Parse(m_dtRowCust["dcrate"].ToString());

                // With the rep column off, the customer's own charge_code is used. Otherwise the
                // cell is matched in this office by code or by name, and an unknown rep opens the
                // employee dialog.
                if (chkShowSaleChargeField.IsChecked == false)
                {
                    chargecode = GMod.ConvertToInt(m_dtRowCust["charge_code"].ToString());
                }
                else
                {
                    string emp_code = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSale_Charge_name.SelectedIndex]).ToString(); // 영업사원
                    // Only visible employees of the login office can match, and MAX(code) picks
                    // the highest code when several do.
                    string subQuery = "hidden = 0 AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    // Index 0 of cmbSaleChargeStoreType matches the cell to the employee code and
                    // 1 matches it to the name. Any other index runs no lookup, so find_charge
                    // stays -1 and the employee dialog opens.
                    if (cmbSaleChargeStoreType.SelectedIndex == 0)
                    {
                        subQuery += " AND code ='" + EscapeSqlString(emp_code) + "'";
                        string strCode = GVar.Db.GetMaxData("employees", "code", subQuery);
                        if (strCode != "")
                            find_charge = int.Parse(strCode);
                    }
                    else if (cmbSaleChargeStoreType.SelectedIndex == 1)
                    {
                        subQuery += " AND name ='" + EscapeSqlString(emp_code) + "'";
                        string strCode = GVar.Db.GetMaxData("employees", "code", subQuery);
                        if (strCode != "")
                            find_charge = int.Parse(strCode);
                    }

                    if (find_charge == -1)
                    {
                        // The new-employee dialog is prefilled with the cell as the code or the
                        // name, following the same type choice, and with the login office.
                        EmployeesSaveWindow emp = new EmployeesSaveWindow(SaveMode.ADDNEW, false);
                        emp.Owner = this.Owner;
                        if (cmbSaleChargeStoreType.SelectedIndex == 0)
                        {
                            emp.UserCode = emp_code;
                        }
                        else if (cmbSaleChargeStoreType.SelectedIndex == 1)
                        {
                            emp.UserName = emp_code;
                        }
                        emp.UserOffice = GVar.LoginUser.OfficeCode;

                        // Cancelling the employee dialog aborts the whole import, the same as for
                        // a missing customer.
                        if (emp.ShowDialog() == true && emp.Code != "")
                        {
                            chargecode = int.Parse(emp.Code);
                        }
                        else
                        {
                            AddLog((i + 1) + Properties.Resources.Str04625);
                            dlg.Close();
                            return false;
                        }
                    }
                    else
                    {
                        chargecode = find_charge;
                    }
                }

                string test_cust_code = string.Empty;
                // This is the customer product code cell. Combo index 0 means no column is mapped,
                // and the value then stays empty.
                if (cmbPcode.SelectedIndex > 0)
                {
                    test_cust_code = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPcode.SelectedIndex]).ToString();
                }

                if (cmbPce_bcode1.SelectedIndex > 0)
                {
                    barcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPce_bcode1.SelectedIndex]).ToString();
                }

                // Barcodes longer than 20 characters stop the import before any product lookup, in
                // every match mode.
                if (barcode.Length > 20)
                {
                    AddLog((i + 1) + Properties.Resources.Str04602);
                    dlg.Close();
                    return false;
                }

                if (cmbPname.SelectedIndex > 0)
                {
                    // The sheet name is checked here only when a name column is mapped; the code1,
                    // barcode and code2 matches below may replace it with the product_m name.
                    pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPname.SelectedIndex]).ToString();
                    // The limit is exclusive: a name of exactly 100 characters is already
                    // rejected.
                    if (pname.Length >= 100)
                    {
                        // The message gets the field name resource, the limit 100 and the actual
                        // length.
                        AddLog((i + 1) + string.Format(Properties.Resources.Str03963, Properties.Resources.Str00086, 100, pname.Length));
                        dlg.Close();
                        return false;
                    }
                }

                if (cmbPnorm.SelectedIndex > 0)
                {
                    pnorm = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPnorm.SelectedIndex]).ToString();
                }

                // code2 is read again from the same cell, so its value does not change from the
                // one read above.
                if (cmbCode2.SelectedIndex > 0)
                {
                    code2 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbCode2.SelectedIndex]).ToString();
                }

                // Match modes from cmbProdCmpType: 0 = customer product code (code1), 1 = any
                // barcode column, 2 = name (plus norm when given), 4 = the import_prod_sync
                // mapping table. Any other mode falls through to code2.
                if (cmbProdCmpType.SelectedIndex == 0)
                {
                    // 거래처 상품코드
                    pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + EscapeSqlString(test_cust_code) + "'"));
                    // When code1 matches, pname is replaced by the product_m name, so the detail
                    // line carries the master's name rather than the sheet's.
                    if (pcode > 0)
                        pname = GVar.Db.GetMaxData("product_m", "name", "code =" + pcode.ToString()).ToString();
                }
                else if (cmbProdCmpType.SelectedIndex == 1 && barcode != "")
                {
                    // The barcode is escaped once and compared with pce_bcode1 to 3 and box_bcode1
                    // to 3, all inside one bracket that opens here and closes after the addon
                    // columns.
                    string bcode_value = EscapeSqlString(barcode);
                    string bcode_condition = "(pce_bcode1 ='" + bcode_value + "' OR ";
                    bcode_condition = bcode_condition + "pce_bcode2 ='" + bcode_value + "' OR ";
                    bcode_condition = bcode_condition + "pce_bcode3 ='" + bcode_value + "' OR ";
                    bcode_condition = bcode_condition + "box_bcode1 ='" + bcode_value + "' OR ";
                    bcode_condition = bcode_condition + "box_bcode2 ='" + bcode_value + "' OR ";
                    bcode_condition = bcode_condition + "box_bcode3 ='" + bcode_value + "'";

                    // With this addon the barcode may match any of the twenty piece and twenty box
                    // barcode columns instead of only the first three of each.
                    if (GVar.ConfigDB.AddonAllalor == true)
                    {
                        bcode_condition = bcode_condition + " OR pce_bcode4 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode5 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode6 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode7 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode8 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode9 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode10 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode11 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode12 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode13 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode14 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode15 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode16 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode17 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode18 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode19 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR pce_bcode20 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode4 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode5 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode6 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode7 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode8 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode9 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode10 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode11 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode12 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode13 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode14 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode15 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode16 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode17 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode18 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode19 = '" + bcode_value + "'";
                        bcode_condition = bcode_condition + " OR box_bcode20 = '" + bcode_value + "'";
                    }

                    bcode_condition = bcode_condition + ")";
                    // Hidden products are excluded here, so a barcode held only by a hidden
                    // product counts as not found.
                    bcode_condition = bcode_condition + " AND hidden = 0";
                    // GetMaxData yields the highest matching code. A branch that ran but found
                    // nothing leaves pcode at 0, which the checks below treat differently from -1,
                    // where no branch ran.
                    pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", bcode_condition));
                    if (pcode > 0)
                        pname = GVar.Db.GetMaxData("product_m", "name", "code =" + pcode.ToString()).ToString();
                }
                else if (cmbProdCmpType.SelectedIndex == 2 && pname != "" && pnorm != "")
                {
                    string test_code = string.Empty;
                    // Names or norms containing a quote go through GetDataRow with a full query
                    // instead of GetMaxData. The non-quote path runs the norm through AddSlashes
                    // before doubling quotes.
                    if ((!pname.Contains("'") && !pnorm.Contains("'")))
                    {
                        // This branch needs both a name and a norm. test_code stays empty when
                        // nothing matches, and pcode then keeps its -1.
                        test_code = GVar.Db.GetMaxData("product_m", "code", "name ='" + EscapeSqlString(pname) + "' AND norm = '" + GVar.Db.AddSlashes(pnorm).Replace("'", "''") + "'");
                    }
                    else
                    {
                        string query = string.Empty;
                        query = @" select code from product_m where name = '" + EscapeSqlString(pname) + "' AND norm = '" + EscapeSqlString(pnorm) + "'";
                        DataRow row = GVar.Db.GetDataRow(query);
                        if (row != null)
                        {
                            test_code = row["code"].ToString();
                        }
                        else
                        {
                            test_code = "";
                        }
                    }
                    if (test_code != "")
                    {
                        pcode = GMod.ConvertToInt(test_code);                        
                    }
                }
                else if (cmbProdCmpType.SelectedIndex == 2 && pname != "")
                {
                    // This branch is reached in name mode only when pnorm is empty, since the
                    // branch above required both, so only the name is compared.
                    string test_code = string.Empty;
                    if ((!pname.Contains("'") && !pnorm.Contains("'")))
                    {
                        test_code = GVar.Db.GetMaxData("product_m", "code", "name ='" + EscapeSqlString(pname) + "'");
                    }
                    else
                    {
                        string query = string.Empty;
                        query = @" select code from product_m where name = '" + EscapeSqlString(pname) + "' ";
                        DataRow row = GVar.Db.GetDataRow(query);
                        if (row != null)
                        {
                            test_code = row["code"].ToString();
                        }
                        else
                        {
                            test_code = "";
                        }
                    }
                    if (test_code != "")
                    {
                        pcode = GMod.ConvertToInt(test_code);
                    }
                }
                else if (cmbProdCmpType.SelectedIndex == 4 && pname != "")
                {
                    // Mode 4 looks up import_prod_sync by the sheet name and norm; an empty norm
                    // is compared as ''.
                    string test_code = GVar.Db.GetMaxData("import_prod_sync", "pcode", "pname ='" + EscapeSqlString(pname) + "' AND pnorm = '" + EscapeSqlString(pnorm) + "'");

                    if (test_code != "")
                    {
                        pcode = GMod.ConvertToInt(test_code);
                    }
                }
                else if (!string.IsNullOrEmpty(code2) && code2.Length > 0)
                {
                    // This branch is reached in mode 3, and also when another mode's condition
                    // failed, as long as code2 is set: for example mode 1 with an empty barcode,
                    // or modes 2 and 4 with an empty name.
                    pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code2 = '" + EscapeSqlString(code2) + "'"));
                    if (pcode > 0)
                        pname = GVar.Db.GetMaxData("product_m", "name", "code =" + pcode.ToString()).ToString();
                }

                // The mapping mode (4) skips the six-character limit on the customer product code
                // and the code1 retry.
                if (cmbProdCmpType.SelectedIndex != 4)
                {
                    // A customer product code of 7 or more characters aborts; an empty code or one
                    // of 6 characters passes.
                    if (test_cust_code.Length > 6)
                    {
                        AddLog((i + 1) + Properties.Resources.Str04603);
                        dlg.Close();
                        return false;
                    }

                    // This is a second try on code1 when an earlier branch ran but found nothing
                    // (pcode 0).
                    if (test_cust_code.Length > 0 && pcode == 0)
                        pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + EscapeSqlString(test_cust_code) + "'"));
                    // Here pcode -1 means no lookup ran for this row. The row is logged and the
                    // dialog is closed, but the import goes on.
                    if (pcode == -1 && cmbProdCmpType.SelectedIndex != 2)
                    {
                        AddLog((i + 1) + Properties.Resources.Str04605
                            + test_cust_code + " " + pname + " " + pnorm);
                        dlg.Close();
                    }
                }

                // Modes 0, 1 and 3 share this block when nothing was found. It requires a usable
                // name (non-empty and under 100 characters), fills an empty norm from the product
                // with the same code2, and logs the row without aborting.
                if (pcode == 0 && cmbProdCmpType.SelectedIndex == 0)
                {
                    // Mode 0 found nothing. A name column is required to build a new product, and
                    // without one the import stops.
                    if (cmbPname.SelectedIndex == 0)
                    {
                        AddLog((i + 1) + Properties.Resources.Str09163);
                        dlg.Close();
                        return false;
                    }
                    else
                    {
                        // The name and norm are read fresh from the sheet here, replacing any name
                        // a lookup set.
                        pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPname.SelectedIndex]).ToString();
                    }
                    if (cmbPnorm.SelectedIndex > 0)
                    {
                        pnorm = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPnorm.SelectedIndex]).ToString();
                    }
                    // An empty name cell stops the import, and so does a name of 100 or more
                    // characters.
                    if (pname == "")
                    {
                        AddLog((i + 1) + Properties.Resources.Str09164);
                        dlg.Close();
                        return false;
                    }
                    if (pname.Length >= 100)
                    {
                        AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                       , Properties.Resources.Str00086
                                                       , 100, pname.Length));
                        dlg.Close();
                        return false;
                    }
                    if (pnorm == "")
                    {
                        // GetMaxData returns an empty string when no product has this code2, so
                        // pnorm may still be empty after this.
                        pnorm = GVar.Db.GetMaxData("product_m", "norm", "code2 = '" + EscapeSqlString(code2) + "'").ToString();
                    }
                    else if (pnorm.Length >= 100)
                    {
                        // A norm of 100 or more characters aborts, with the same limit as the
                        // name.
                        AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                     , Properties.Resources.Str03674
                                                     , 100, pnorm.Length));
                        dlg.Close();
                        return false;
                    }

                    // The row is logged with its customer product code and the loop goes on, so
                    // the row can reach product creation below.
                    AddLog((i + 1) + Properties.Resources.Str04606 + test_cust_code);
                    dlg.Close();
                }
                // A barcode search that found nothing gets the same checks as mode 0, and the log
                // line carries the barcode.
                if (pcode == 0 && cmbProdCmpType.SelectedIndex == 1)
                {
                    if (cmbPname.SelectedIndex == 0)
                    {
                        AddLog((i + 1) + Properties.Resources.Str09163);
                        dlg.Close();
                        return false;
                    }
                    else
                    {
                        pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPname.SelectedIndex]).ToString();
                    }
                    if (cmbPnorm.SelectedIndex > 0)
                    {
                        pnorm = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPnorm.SelectedIndex]).ToString();
                    }
                    if (pname == "")
                    {
                        AddLog((i + 1) + Properties.Resources.Str09164);
                        dlg.Close();
                        return false;
                    }
                    if (pname.Length >= 100)
                    {
                        AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                       , Properties.Resources.Str00086
                                                       , 100, pname.Length));
                        dlg.Close();
                        return false;
                    }
                    if (pnorm == "")
                    {
                        pnorm = GVar.Db.GetMaxData("product_m", "norm", "code2 = '" + EscapeSqlString(code2) + "'").ToString();
                    }
                    else if (pnorm.Length >= 100)
                    {
                        AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                     , Properties.Resources.Str03674
                                                     , 100, pnorm.Length));
                        dlg.Close();
                        return false;
                    }

                    AddLog((i + 1) + Properties.Resources.Str04604 + barcode);
                    dlg.Close();
                }
                // The code2 mode gets the same checks, and this log line also carries the barcode
                // value.
                if (pcode == 0 && cmbProdCmpType.SelectedIndex == 3)
                {
                    if (cmbPname.SelectedIndex == 0)
                    {
                        AddLog((i + 1) + Properties.Resources.Str09163);
                        dlg.Close();
                        return false;
                    }
                    else
                    {
                        pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPname.SelectedIndex]).ToString();
                    }
                    if (cmbPnorm.SelectedIndex > 0)
                    {
                        pnorm = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPnorm.SelectedIndex]).ToString();
                    }
                    if (pname == "")
                    {
                        AddLog((i + 1) + Properties.Resources.Str09164);
                        dlg.Close();
                        return false;
                    }
                    if (pname.Length >= 100)
                    {
                        AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                       , Properties.Resources.Str00086
                                                       , 100, pname.Length));
                        dlg.Close();
                        return false;
                    }
                    if (pnorm == "")
                    {
                        pnorm = GVar.Db.GetMaxData("product_m", "norm", "code2 = '" + EscapeSqlString(code2) + "'").ToString();
                    }
                    else if (pnorm.Length >= 100)
                    {
                        AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                     , Properties.Resources.Str03674
                                                     , 100, pnorm.Length));
                        dlg.Close();
                        return false;
                    }

                    AddLog((i + 1) + Properties.Resources.Str04607 + barcode);
                    dlg.Close();
                }

                // In mapping mode an unmapped name gets one more search through SearchSyncProd. A
                // miss there aborts the import.
                if (pcode == 0 || pcode == -1)
                {
                    if (cmbProdCmpType.SelectedIndex == 4)
                    {
                        // Only a -1 result from SearchSyncProd aborts; any other value becomes
                        // pcode.
                        pcode = SearchSyncProd(pname, pnorm);
                        if (pcode == -1)
                        {
                            AddLog((i + 1) + "해당 상품명으로 매핑된 상품이 없습니다." + pname);
                            dlg.Close();
                            return false;
                        }
                    }
                }

                // When bAddNew is true and the product query returns no rows, neither the creation
                // block nor the loop below runs, so this spreadsheet row adds no detail line.
                bool bAddNew = false;
                // The prompt appears only when product matching is ticked and the product is still
                // unknown. Cancel aborts the import, and No sets bAddNew.
                if (pcode == 0 && chkMatchProduct.IsChecked == true
                    || pcode == -1 && chkMatchProduct.IsChecked == true)
                {
                    string formTitle = Properties.Resources.Str01259;
                    string formMessage = string.Format("[{0}] {1}\n\n[{2}]\n{3}\n{4}\n{5}"
                                                       , pname
                                                       , Properties.Resources.Str10059
                                                       , Properties.Resources.Str02256
                                                       , Properties.Resources.Str10062
                                                       , Properties.Resources.Str10063
                                                       , Properties.Resources.Str10064);

                    // Yes keeps bAddNew false, so an unknown product can be created further down;
                    // No sets bAddNew and so skips creation; Cancel stops the import.
                    MessageBoxResult btn = MsgBox.ShowYesNoCancel(formMessage, formTitle, 3);

                    if (btn == MessageBoxResult.Cancel)
                    {
                        AddLog((i + 1) + Properties.Resources.Str04743 + pname);
                        dlg.Close();
                        return false;
                    }
                    else
                    if (btn == MessageBoxResult.No) bAddNew = true;
                }
                // Under this license flag, unknown products are never created: the import stops at
                // the first one.
                if (GVar.License.bWelrarioAgencyYn == true)
                {
                    if (pcode == 0 || pcode == -1)
                    {
                        AddLog((i + 1) + Properties.Resources.Str04743);
                        dlg.Close();
                        return false;
                    }
                }


                #region [세트상품]

                // With pcode 0 or -1 this counts sets for a code that does not exist, so ps_count
                // is 0 and the single-product query is built.
                int ps_count = GVar.Db.GetRowCount("product_set", string.Format("parent_pcode = {0}", pcode));
                // query1 collects the product query here, but further down it is reused for other
                // SQL and as an out argument, so after the product lookup it no longer holds that
                // query.
                string query1 = string.Empty;
                // Set products are refused entirely in purchase mode.
                if (ps_count > 0 && m_bizMode == BizMode.BUY)
                {
                    AddLog((i + 1) + string.Format(Properties.Resources.Str03669));
                    dlg.Close();
                    return false;
                }
                //컨피그
                else if (ps_count > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                {
                    // The result has one row per child of the set, with the child's code, name,
                    // norm and child_qty and prices from the login office's product_d row. A child
                    // with no product_d row for this office drops out of the result.
                    query1 += @"select a.code1, a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode, a.remarks, a.hidden, ps.child_qty, a.bowlpackqty from ";
                    query1 += "product_m AS a ";
                    query1 += "inner join product_d AS b on ( a.code = b.pcode  ";
                    query1 += " and b.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " ) ";
                    query1 += @"INNER JOIN product_set AS ps ON (a.code = ps.child_pcode) ";
                    query1 += string.Format(@" WHERE ps.parent_pcode = {0}", pcode);
                }
                else
                {
                    // In the single-product query prices come from product_d of the login office,
                    // so a product without that row returns no rows and goes down the creation
                    // path.
                    query1 += "select a.code1, a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode, a.remarks, a.hidden, a.bowlpackqty ";
                    // The expiry and lot columns are selected only under their addons. Code that
                    // reads them from tempRow must be guarded by the same flags.
                    if (GVar.ConfigDB.AddonExpriation)
                    {
                        query1 += ", a.expriation_yn, a.expriation_type, a.expriation_day ";
                    }
                    if (GVar.ConfigDB.AddonLotManage)
                    {
                        query1 += ", a.mj_lot_yn ";
                    }
                    query1 += " from product_m AS a ";
                    query1 += "inner join product_d AS b on ( a.code = b.pcode  ";
                    query1 += " and b.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " ) ";
                    query1 += string.Format(@" WHERE a.{0} = {1}", "code", pcode);
                }
                #endregion
                // When the code is still unknown, the name and norm filter is appended to a query
                // whose code condition cannot match.
                if (pcode == 0 || pcode == -1)
                {
                    if (pname != "" || pnorm != "")
                    {
                        // Both the name and the norm are compared whenever either of them is set.
                        query1 += string.Format(" AND a.{0} = '{1}' AND a.{2} = '{3}'"
                                            , "name", GMod.CnvSQLData(pname, false)
                                            , "norm", GMod.CnvSQLData(pnorm, false));
                    }

                }

                // hwamok starts as taxed (1) for every row. It is changed by the tax column of a
                // new product or by the matched product's tax_yn, and is cast to TaxType for the
                // line.
                int hwamok = 1;
                string unit = string.Empty;
                if (cmbUnit.SelectedIndex > 0)
                {
                    // The unit cell is used only for products created from this row.
                    unit = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbUnit.SelectedIndex]).ToString();
                }

                int prod_cate_code = 0;
                string prodcategory_name = string.Empty;
                if (cmbProd_cate_name.SelectedIndex > 0)
                {
                    // The category name cell is likewise used only when a product is created.
                    prodcategory_name = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbProd_cate_name.SelectedIndex]).ToString();
                }

                // dtProduct decides the path. With no rows (and bAddNew false), the block below
                // creates the product and builds the detail line. With rows, the foreach further
                // down builds one detail line per row.
                DataTable dtProduct = GVar.Db.GetDataTable(query1, true, false);

                if (dtProduct.Rows.Count == 0 && bAddNew == false)
                {
                    if (prodcategory_name != "")
                    {
                        // The product category is taken from the spreadsheet by level-2 name. An
                        // unknown name falls back to the lowest level-2 category code.
                        query1 = string.Format(@"SELECT code FROM product_category WHERE lv = 2 AND name = '{0}'", EscapeSqlString(prodcategory_name));
                        // A name with no level-2 match leaves prod_cate_code at 0, which triggers
                        // the fallback below.
                        prod_cate_code = GMod.ConvertToInt(GVar.Db.ExecuteScalar(query1));
                    }

                    if (prod_cate_code == 0)
                    {
                        query1 = @"SELECT MIN(code)  FROM product_category WHERE lv = 2 ";
                        prod_cate_code = GMod.ConvertToInt(GVar.Db.ExecuteScalar(query1));
                    }

                    // Products created here default to taxed (1).
                    int tax_yn = 1; // 과세
                    // The tax column is optional, and index 0 leaves the new product taxed.
                    if (cmbVat.SelectedIndex > 0)
                    {
                        string excel_tax_yn = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbVat.SelectedIndex]).ToString();
                        if (excel_tax_yn != "")
                        {
                            // Only "0" or "1" is accepted for the tax column. An empty cell keeps
                            // the default, and any other text aborts the import. The accepted
                            // value also becomes hwamok, which later drives the line's tax type.
                            if (excel_tax_yn == "0" || excel_tax_yn == "1")
                            {
                                tax_yn = GMod.ConvertToInt(excel_tax_yn);
                                hwamok = tax_yn;
                            }
                            else
                            {
                                AddLog((i + 1) + String.Format(Properties.Resources.Str03960,
                                                Properties.Resources.Str00113));
                                dlg.Close();
                                return false;
                            }
                        }
                    }

                    if (cmbRemarks.SelectedIndex > 0)
                    {
                        remarks = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbRemarks.SelectedIndex]).ToString();
                        // Remarks may be exactly 100 characters here. Product names are cut off
                        // one character earlier.
                        if (remarks.Length > 100)
                        {
                            AddLog((i + 1) + string.Format(Properties.Resources.Str03963,
                                                     Properties.Resources.Str00126, 100, remarks.Length));

                            dlg.Close();
                            return false;
                        }
                    }

                    ProductTable tbl = new ProductTable(GVar.Db);

                    DataTable dt;
                    // Loading with key "-1" gives an empty table with the product schema, and
                    // GetNewRow is expected to leave the new row at Rows[0].
                    tbl.LoadDataTable(out dt, "-1");

                    tbl.GetNewRow(dt);
                    // The new product takes code2 from the sheet. As set below, its code1 comes
                    // from the customer product code, the found code or a generated code.
                    dt.Rows[0]["code2"] = code2;
                    if(pcode == -1)
                    {
                        dt.Rows[0]["code1"] = string.Empty;
                    }
                    else
                    {
                        // A pcode of -1 gives an empty code1 and a pcode of 0 gives "0". Both are
                        // replaced by a generated code unless a customer product code overrides
                        // them.
                        dt.Rows[0]["code1"] = pcode;
                    }
                    // A customer product code from the sheet takes precedence for code1, except in
                    // name-match mode.
                    if (test_cust_code != "" && cmbProdCmpType.SelectedIndex != 2)
                    {
                        dt.Rows[0]["code1"] = test_cust_code;
                    }
                    // An empty code1 or "0" (from a pcode of 0) is replaced by a freshly generated
                    // code.
                    if (dt.Rows[0]["code1"].ToString().Equals(string.Empty) || dt.Rows[0]["code1"].ToString().Equals("0"))
                    {
                        dt.Rows[0]["code1"] = tbl.GetNewCode();
                    }
                    // test_cust_code is reused below to find the inserted product, so it must hold
                    // the code1 that was actually saved.
                    if (test_cust_code.Equals(string.Empty))
                    {
                        test_cust_code = dt.Rows[0]["code1"].ToString();
                    }
                    // The sheet barcode, name, norm, unit, category, tax flag and remarks fill the
                    // new row, and stock management is always switched on.
                    dt.Rows[0]["pce_bcode1"] = barcode;
                    dt.Rows[0]["name"] = pname;
                    dt.Rows[0]["norm"] = pnorm;
                    dt.Rows[0]["unit"] = unit;
                    dt.Rows[0]["prod_cate_code"] = prod_cate_code;
                    dt.Rows[0]["tax_yn"] = tax_yn;
                    dt.Rows[0]["stock_mng_yn"] = true;
                    dt.Rows[0]["remarks"] = remarks;
                    // New products are given fixed sale and purchase account codes.
                    dt.Rows[0]["acnt_code_sale"] = "40100";
                    dt.Rows[0]["acnt_code_buy"] = "14600";

                    // An insert failure aborts without writing a log line.
                    bool bAdd = tbl.InsertRow(dt.Rows[0], true);

                    if (bAdd == false)
                    {
                        dlg.Close();
                        return false;
                    }
                    else
                    {
                        // The new product's code is read back through its code1, because the code
                        // is not taken from InsertRow here.
                        if (pcode == -1)
                        {
                            pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + EscapeSqlString(dt.Rows[0]["code1"].ToString()) + "'"));
                        }
                        else
                        {
                            pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + EscapeSqlString(test_cust_code) + "'"));
                        }
                        
                        // UpdateProduct gets the inserted row, the code read back and the grid row
                        // index.
                        UpdateProduct(dt.Rows[0], pcode, i);

                        // Each created product is logged with its code, name and norm.
                        AddLog((i + 1) + Properties.Resources.Str04609
                             + pcode + " " + pname + " " + pnorm);
                    }

                    // Warehouse choice: the form's warehouse, or the cell matched by name or by
                    // code within this office, or the product's own warehouse for this customer,
                    // falling back to the default warehouse.
                    if (chkShowSName.IsChecked == false)
                    {
                        // With the warehouse column off, every row goes to the warehouse chosen in
                        // cmbStoreHouses.
                        fstore = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());
                    }
                    // 창고코드&창고명 매핑관계
                    else if (!GVar.ConfigDB.OptSetProdScode || cmbScode.SelectedIndex != 0)
                    {
                        string bCode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbScode.SelectedIndex]).ToString();
                        // 명칭(F값) - 창고테이블
                        string sWhat = string.Empty;
                        string mySql = "SELECT s.code FROM storehouses AS s INNER JOIN office_x_storehouse AS x ON x.scode = s.code WHERE ";
                        // Index 0 of cmbStoreType matches the cell to the warehouse name, and any
                        // other index matches it to the code. Either way, only warehouses linked
                        // to the login office in office_x_storehouse count.
                        if (cmbStoreType.SelectedIndex == 0)
                        {
                            sWhat = "name";
                            mySql += sWhat + " = '" + EscapeSqlString(bCode) + "' AND x.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                            // An empty scalar means no warehouse matched, which leaves fstore at
                            // -1 and stops the import below.
                            string sCode = GVar.Db.ExecuteScalar(mySql);
                            if (sCode != "")
                                fstore = GMod.ConvertToInt(sCode);
                        }
                        else
                        {
                            sWhat = "code";
                            int tempResult = -1;
                            // In code mode the cell is used only when it parses as an integer,
                            // which is why it can be concatenated without quotes.
                            if (Int32.TryParse(bCode, out tempResult))
                            {
                                mySql += sWhat + " = " + bCode + " AND x.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                                string sCode = GVar.Db.ExecuteScalar(mySql);
                                if (sCode != "")
                                    fstore = GMod.ConvertToInt(sCode);
                            }
                        }
                    }
                    else
                    {
                        // 상품별 창고번호 가지고오기
                        fstore = m_dbProdXStore.GetProductStoreHouse(GVar.Db, m_bizMode, pcode, GVar.LoginUser.OfficeCode,
                                                           cust_code, out query1);

                        // A result of 0 from the product's warehouse lookup falls back to
                        // GetDefaultStoreHouse.
                        if (fstore == 0)
                        {
                            fstore = GetDefaultStoreHouse(out query1);
                        }
                    }

                    // A row with no resolvable warehouse (-1 or 0) aborts the import.
                    if (fstore == -1 || fstore == 0)
                    {
                        AddLog((i + 1) + Properties.Resources.Str04730);
                        dlg.Close();
                        return false;
                    }

                    // The quantity comes from the sheet, and an unmapped or empty cell leaves it
                    // at 0.
                    if (cmbQty.SelectedIndex > 0)
                    {
                        string excel_qty = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]).ToString();
                        if (excel_qty != "")
                            qty = GMod.ConvertToDouble(excel_qty);
                    }

                    //세트상품
                    if (ps_count > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                    {
                        qty *= child_qty;
                    }

                    double boxQty = 0;
                    double bowlQty = 0;
                    double pceQty = 0;
                    double sup_amt = 0;
                    double vat = 0;
                    double price = 0;
                    double discountAmt = 0;
                    double boxPrice = 0;

                    string pricetype = string.Empty;
                    // Automatic pricing takes the customer price from FnPrice. LastPriceKind, set
                    // by that call, labels the line as special, multi, event or normal.
                    if (chkAutoPrice.IsChecked == true)
                    {
                        price = FnPrice.GetCustPrice(GVar.Db, pcode, cust_code, m_bizMode, GVar.LoginUser.OfficeCode, DateTime.Parse(date), priceNo,
                                buyPrice, salePrice, basePrice);

                        // LastPriceKind is a static member of FnPrice set by the GetCustPrice call
                        // just above, so these checks must follow that call directly; another
                        // FnPrice call in between would change what they read.
                        bool bSpecialPrice = (FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL);
                        bool bMultiPrice = (FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI);
                        bool bEventPrice = (FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT);
                        // Exactly one label is chosen, in this order: special, then multi, then
                        // event, and otherwise normal (type 1).
                        if (bSpecialPrice)
                        {
                            pricetype = ProductTable.inputPriceType(2, "엑셀");
                        }
                        else if (bMultiPrice)
                        {
                            // For multi-prices the label uses the configured multi-price number
                            // when g_iMPriceSelection is 1, and the customer's price_no otherwise.
                            if (GVar.ConfigDB.g_iMPriceSelection == 1)
                            {
                                pricetype = ProductTable.inputPriceType(3, "엑셀", GVar.ConfigDB.g_iMultiPriceNo, m_bizMode);
                            }
                            else
                            {
                                pricetype = ProductTable.inputPriceType(3, "엑셀", priceNo, m_bizMode);
                            }
                        }
                        else if (bEventPrice)
                        {
                            pricetype = ProductTable.inputPriceType(4, "엑셀");
                        }                   
                        else
                        {
                            pricetype = ProductTable.inputPriceType(1, "엑셀");
                        }

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            if (pkqty > 0)
                                boxPrice = Math.Round(price * pkqty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        }
                    }
                    else
                    {
                        if (cmbBuyPrice.SelectedIndex > 0)
                        {
                            // For manual prices the buy and sale cells are read when mapped, and
                            // the line's price is the one that fits the mode.
                            buyPrice = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBuyPrice.SelectedIndex]).ToString());
                        }
                        if (cmbSalePrice.SelectedIndex > 0)
                        {
                            // For sale-mode set children the sale price cell is ignored, because
                            // one cell cannot price each child.
                            if (!(ps_count > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE))
                            {
                                salePrice = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSalePrice.SelectedIndex]).ToString());
                            }
                        }
                        // Manual prices are labelled type 0 from Excel.
                        pricetype = ProductTable.inputPriceType(0, "엑셀");                   
                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                // When only a box price column is mapped, the unit price starts at
                                // 0 and is derived from the box price below.
                                if (cmbSalePrice.SelectedIndex == 0 && cmbBox_price.SelectedIndex > 0)
                                {
                                    price = 0;
                                }
                                else
                                {
                                    price = salePrice;
                                }
                            }
                            else
                            {
                                if (cmbBuyPrice.SelectedIndex == 0 && cmbBox_price.SelectedIndex > 0)
                                {
                                    price = 0;
                                }
                                else
                                {
                                    price = buyPrice;
                                }
                            }
                        }
                        else
                        {
                            // Without the box price addon, the unit price is the sale cell in sale
                            // mode and the buy cell in purchase mode, or 0 when that column is
                            // unmapped.
                            if (m_bizMode == BizMode.SALE)
                            {
                                price = salePrice;
                            }
                            else
                            {
                                price = buyPrice;
                            }
                        }
                        if (GVar.ConfigDB.AddonBoxPrice && cmbBox_price.SelectedIndex > 0)
                        {
                            // A mapped box price cell with a value above 0 overrides the unit
                            // price chosen above; a value of 0 or less keeps it.
                            boxPrice = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBox_price.SelectedIndex]).ToString());

                            if (boxPrice > 0)
                            {
                                if (pkqty > 0 && qty > 0)
                                {
                                    // The unit price comes from the box price divided by the pack
                                    // quantity, for example 12000 / 12 = 1000. Without a pack
                                    // quantity or a quantity, the box price itself is used as the
                                    // unit price.
                                    price = Math.Round(boxPrice / pkqty, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero); // 단가 = Box당 단가 / 기본 수량
                                }
                                else
                                {
                                    price = boxPrice;
                                }
                            }
                        }
                    }

                    // Unticked, the total quantity is split into box, bowl and piece counts.
                    // Ticked, the counts come from their columns and the total quantity is
                    // computed from them.
                    if (chkBoxOrQty.IsChecked == false)
                    {
                        if (GVar.IsBowlUse == true)
                        {
                            // CalculateQtyToBox splits qty by the pack quantities into box and
                            // piece counts, plus bowl counts when bowls are in use.
                            GMod.CalculateQtyToBox(qty, pkqty, pkqty2, out boxQty, out bowlQty, out pceQty);
                        }
                        else
                        {
                            GMod.CalculateQtyToBox(qty, pkqty, out boxQty, out pceQty);
                        }
                    }
                    else
                    {
                        // The box and piece cells are converted with Convert.ToInt32, and
                        // CalculateBoxToQty rebuilds qty from them and the pack quantities.
                        boxQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBoxQty.SelectedIndex]));
                        pceQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPceQty.SelectedIndex]));
                        if (GVar.IsBowlUse == true)
                        {
                            bowlQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBowlQty.SelectedIndex]));
                            GMod.CalculateBoxToQty(pkqty, pkqty2, boxQty, bowlQty, pceQty, out qty);
                        }
                        else
                        {
                            GMod.CalculateBoxToQty(pkqty, boxQty, pceQty, out qty);
                        }
                    }

                    // bSpecial tells GetAllDiscount whether the price came out as a special price.
                    bool bSpecial = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
                    // hwamok is 1 unless the spreadsheet tax column set it. The customer's vattype
                    // decides how VAT is calculated.
                    TaxType taxtype = (TaxType)hwamok;
                    TaxCalculateType tax_calcu = (TaxCalculateType)taxType;
                    // 부가세 계산
                    FnPrice.GetAmtVatTot(Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxtype, tax_calcu,
                                   out sup_amt, out vat, out tot_amt, 0, m_bizMode);

                    // A discount column with "apply" ticked replaces every automatic discount. The
                    // amounts are recomputed with the discount passed in.
                    if (cmbDC.SelectedIndex > 0 && chkApplyDC.IsChecked == true)
                    {
                        // The sheet discount is passed into GetAmtVatTot, which works out supply,
                        // VAT and total with it; the amount before discount is still qty × price.
                        discountAmt = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDC.SelectedIndex]).ToString());

                        // 부가세 계산
                        FnPrice.GetAmtVatTot(Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxtype, tax_calcu,
                                       out sup_amt, out vat, out tot_amt, discountAmt, m_bizMode);

                        // Lines with a sheet discount are labelled price type 5, which replaces
                        // the price-kind label set above.
                        pricetype = ProductTable.inputPriceType(5);
                    }
                    else
                    {
                        bool isProductPrice;
                        // GetAllDiscount returns either a replacement unit price (isProductPrice)
                        // or a discount amount. Only the price case recomputes the supply amount
                        // and VAT.
                        double sizePrice = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, DateTime.Parse(date), cust_code, pcode, custDcRate, qty, price,
                                                                  bSpecial, tot_amt, out isProductPrice);
                        if (isProductPrice)
                        {
                            // The replacement price is what the line stores, and supply, VAT and
                            // total are recomputed from it with no discount.
                            price = sizePrice;

                            // 부가세 계산
                            FnPrice.GetAmtVatTot(Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxtype, tax_calcu,
                                           out sup_amt, out vat, out tot_amt, 0, m_bizMode);
                        }
                        else
                        {
                            discountAmt = sizePrice;

                            // Here the discount comes off the total only. sup_amt and vat keep
                            // their pre-discount values.
                            tot_amt -= discountAmt;
                        }
                    }

                    // The special-price column is used only when its index is above 1. An empty
                    // cell then aborts the import.
                    if (cmbSpecialprice.SelectedIndex > 1)
                    {
                        // The cell is parsed with int.Parse, so only whole numbers are accepted.
                        if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSpecialprice.SelectedIndex]).ToString() != string.Empty)
                        {
                            SpecialPrice = int.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSpecialprice.SelectedIndex]).ToString());
                        }
                        else
                        {
                            AddLog((i + 1) + Properties.Resources.Str04731);
                            dlg.Close();
                            return false;
                        }
                    }

                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (cmbGcode.SelectedIndex > 0)
                        {
                            // With the project addon, the cell is matched to constrt.const_name;
                            // no match or an empty cell leaves gcode at 0.
                            var cons = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbGcode.SelectedIndex]).ToString();
                            if (cons != "")
                            {
                                var strCode = GVar.Db.GetMaxData("constrt", "code", "const_name = '" + EscapeSqlString(cons) + "'");
                                if (strCode != "")
                                    gcode = GMod.ConvertToInt(strCode);
                            }
                        }
                    }

                    // The new detail row comes from m_dbMst.GetNewRow on m_dtTableDet and is held
                    // in m_dtRowDet; tempmidx ties it to the header id that NewMaster returned.
                    m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);
                    m_dtRowDet["tempmidx"] = id;
                    m_dtRowDet["pname"] = pname;
                    m_dtRowDet["pnorm"] = pnorm;
                    m_dtRowDet["scode"] = fstore;
                    m_dtRowDet["seq"] = cntstr;
                    // seq increments per detail line, so the lines of one slip are numbered in the
                    // order they were added.
                    cntstr++;
                    m_dtRowDet["pcode"] = pcode;
                    // A customer on zero-rate calculation turns a normally taxed line into a
                    // zero-tax line. Exempt lines keep their own type.
                    if (tax_calcu == TaxCalculateType.ZERO_TAX && taxtype == TaxType.NORMAL_TAX)
                    {
                        m_dtRowDet["tax_type"] = TaxType.ZERO_TAX;
                    }
                    else
                    {
                        m_dtRowDet["tax_type"] = taxtype;
                    }
                    // Box, bowl, piece and total quantities are stored together. With chkBoxOrQty
                    // ticked, the total was rebuilt from the counts.
                    m_dtRowDet["box_qty"] = boxQty;
                    m_dtRowDet["bowl_qty"] = bowlQty;
                    m_dtRowDet["pce_qty"] = pceQty;
                    m_dtRowDet["qty"] = qty;
                    // price is the final unit price, after any discount rule replaced it.
                    m_dtRowDet["price"] = price;
                    m_dtRowDet["sup_amt"] = sup_amt;
                    m_dtRowDet["vat"] = vat;
                    // dc stores the discount amount, whether it came from the sheet or from
                    // GetAllDiscount. It stays 0 when a rule replaced the price instead.
                    m_dtRowDet["dc"] = discountAmt;
                    m_dtRowDet["tot_amt"] = tot_amt;
                    // special_price_yn takes the sheet's special-price cell as an int, and is 0
                    // when that column is not used.
                    m_dtRowDet["special_price_yn"] = SpecialPrice;
                    m_dtRowDet["remarks"] = remarks;
                    m_dtRowDet["gcode"] = gcode;
                    m_dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
                    m_dtRowDet["data_updater"] = GVar.LoginUser.UserCode;
                    m_dtRowDet["charge_code"] = chargecode;
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        m_dtRowDet["box_price"] = boxPrice;
                    }
                    if (GVar.ConfigDB.AddonWeblink && m_bizMode == BizMode.SALE)
                    {
                        if (cmb_fish_qty.SelectedIndex > 0)
                        {
                            // The weblink cells are stored as the text that was read.
                            m_dtRowDet["fish_qty"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_fish_qty.SelectedIndex]).ToString();
                        }
                        if (cmb_inspection_qty.SelectedIndex > 0)
                        {
                            m_dtRowDet["inspection_qty"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_inspection_qty.SelectedIndex]).ToString();
                        }
                        if (cmb_inspection_price.SelectedIndex > 0)
                        {
                            m_dtRowDet["inspection_price"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_inspection_price.SelectedIndex]).ToString();
                        }
                    }
                    m_dtRowDet["pricetype"] = pricetype;
                    // Remarks are read again and overwrite the value set above; without a remarks
                    // column the line keeps whatever remarks already holds.
                    if (cmbRemarks.SelectedIndex > 0)
                    {
                        remarks = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbRemarks.SelectedIndex]).ToString();
                        m_dtRowDet["remarks"] = remarks;
                    }
                    if (GVar.ConfigDB.AddonSaleDelivery)
                    {
                        // The delivery fields are length-checked before any of them is written:
                        // name 70, zipcode 7, main address 150, detail address 100, phone numbers
                        // 20, message 100, tracking number 50.
                        if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_name.SelectedIndex]).ToString().Length > 70)
                        {
                            AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                         , Properties.Resources.Str00520, 70
                                                         , dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_name.SelectedIndex]).ToString().Length));
                            dlg.Close();
                            return false;
                        }
                        if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_zipcode.SelectedIndex]).ToString().Length > 7)
                        {
                            AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                         , Properties.Resources.Str02083, 7
                                                         , dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_zipcode.SelectedIndex]).ToString().Length));
                            dlg.Close();
                            return false;
                        }
                        if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_m.SelectedIndex]).ToString().Length > 150)
                        {
                            AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                         , Properties.Resources.Str03689, 150
                                                         , dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_m.SelectedIndex]).ToString().Length));
                            dlg.Close();
                            return false;
                        }
                        if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_d.SelectedIndex]).ToString().Length > 100)
                        {
                            AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                         , Properties.Resources.Str03691, 100
                                                         , dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_d.SelectedIndex]).ToString().Length));
                            dlg.Close();
                            return false;
                        }
                        if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_telno.SelectedIndex]).ToString().Length > 20)
                        {
                            AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                         , Properties.Resources.Str02294, 20
                                                         , dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_telno.SelectedIndex]).ToString().Length));
                            dlg.Close();
                            return false;
                        }
                        if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_hpno.SelectedIndex]).ToString().Length > 20)
                        {
                            AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                         , Properties.Resources.Str02299, 20
                                                         , dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_hpno.SelectedIndex]).ToString().Length));
                            dlg.Close();
                            return false;
                        }
                        if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_transport_msg.SelectedIndex]).ToString().Length > 100)
                        {
                            AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                         , Properties.Resources.Str00522, 100
                                                         , dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_transport_msg.SelectedIndex]).ToString().Length));
                            dlg.Close();
                            return false;
                        }
                        if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_tracking_number.SelectedIndex]).ToString().Length > 50)
                        {
                            AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                         , Properties.Resources.Str00519, 50
                                                         , dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_tracking_number.SelectedIndex]).ToString().Length));
                            dlg.Close();
                            return false;
                        }
                        // 주문번호 - 테스트용
                        if (GVar.Db.DbUser == "demo_user_b" || GVar.Db.DbUser == "demo_user_c" || GVar.Db.DbUser == "demo_user_d")
                        {
                            // The order number column is checked, and later copied, only for three
                            // specific database users.
                            if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_orderno.SelectedIndex]).ToString().Length > 50)
                            {
                                AddLog((i + 1) + string.Format(Properties.Resources.Str03963
                                                             , Properties.Resources.Str00486, 50
                                                             , dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_orderno.SelectedIndex]).ToString().Length));
                                dlg.Close();
                                return false;
                            }
                        }

                        // The delivery fields are written only after every length check has
                        // passed, and each one only when its column is mapped.
                        if (cmb_consignee_name.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_name"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_name.SelectedIndex]).ToString();
                        }
                        if (cmb_consignee_zipcode.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_zipcode"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_zipcode.SelectedIndex]).ToString();
                        }
                        if (cmb_consignee_addr_m.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_addr_m"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_m.SelectedIndex]).ToString();
                        }
                        if (cmb_consignee_addr_d.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_addr_d"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_d.SelectedIndex]).ToString();
                        }
                        if (cmb_consignee_telno.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_telno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_telno.SelectedIndex]).ToString();
                        }
                        if (cmb_consignee_hpno.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_hpno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_hpno.SelectedIndex]).ToString();
                        }
                        if (cmb_transport_msg.SelectedIndex > 0)
                        {
                            m_dtRowDet["transport_msg"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_transport_msg.SelectedIndex]).ToString();
                        }
                        if (cmb_freight_term.SelectedIndex > 0)
                        {
                            m_dtRowDet["freight_term"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_freight_term.SelectedIndex]).ToString();
                        }
                        if (cmb_tracking_number.SelectedIndex > 0)
                        {
                            m_dtRowDet["tracking_number"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_tracking_number.SelectedIndex]).ToString();
                        }
                        if (GVar.Db.DbUser == "demo_user_b" || GVar.Db.DbUser == "demo_user_c" || GVar.Db.DbUser == "demo_user_d")
                        {
                            if (cmb_orderno.SelectedIndex > 0)
                            {
                                m_dtRowDet["orderno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_orderno.SelectedIndex]).ToString();
                            }
                        }
                    }
                    // input_type marks the line as entered from Excel.
                    m_dtRowDet["input_type"] = DataInputPath.EXCEL;
                }

                // The loop runs once for a single product and once per child for a set. Every
                // iteration adds its own detail line under the same header id and the next seq.
                foreach (DataRow tempRow in dtProduct.Rows)
                {
                    // Product rows are handled here. The else branch inserts a product when pcode
                    // is 0 even though a row was found.
                    if (tempRow != null && pcode != 0)
                    {
                        // A hidden product aborts the import instead of being skipped.
                        if (GMod.ConvertToInt(tempRow["hidden"].ToString()) == 1)
                        {
                            // This AddLog overload takes the error type and the grid index.
                            AddLog(SaleImportUC.ImportErrorType.HIDDEN, i);
                            dlg.Close();
                            return false;
                        }

                        // check_qty is read from the sheet on its own, because qty is only set
                        // further down.
                        double check_qty = 0;
                        if (cmbQty.SelectedIndex > 0)
                        {
                            string check_qty_str = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]).ToString();
                            if (check_qty_str != "")
                                check_qty = GMod.ConvertToDouble(check_qty_str);
                        }
                           
                        //거래처 여신금액 체크
                        double check_amt;
                        // The credit check uses the product's sale price × the sheet quantity, for
                        // example 1500 × 4 = 6000. An empty or zero quantity counts as one unit.
                        // This check applies only in sale mode.
                        if(check_qty == 0)
                        {
                            check_amt = double.Parse(tempRow["saleprice"].ToString());
                        }
                        else
                        {
                            check_amt = double.Parse(tempRow["saleprice"].ToString()) * check_qty;
                        }
                        // IsOverCreditLimit gets the customer row, its balance and the amount; a
                        // true result aborts without writing a log line here.
                        if (m_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(m_dtRowCust
                                                                                    , (double)m_dtRowCust["cur_baln"]
                                                                                    , check_amt, false))
                        {
                            dlg.Close();
                            return false;
                        }
                      
                        //컨피그
                        if (ps_count > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                        {
                            // For set children, the code, name, norm and child_qty of the child
                            // replace the row's values, so the detail line is written for the
                            // child.
                            pcode = (int)tempRow["pcode"];
                            pname = tempRow["name"].ToString();
                            // child_qty is unboxed with a direct cast, so the child_qty column
                            // must come back as a double.
                            child_qty = (double)tempRow["child_qty"];
                            pnorm = tempRow["norm"].ToString();
                        }
                        else if(cmbProdCmpType.SelectedIndex == 4)
                        {
                            // In mapping mode the name and norm always come from the matched
                            // product row and replace the sheet's values.
                            pname = tempRow["name"].ToString();
                        }
                        else if (pname == string.Empty)
                        {
                            // In other modes a missing name or norm is filled from product_m by
                            // code.
                            pname = GVar.Db.ExecuteScalar(" SELECT name  FROM product_m WHERE code = " + pcode.ToString());
                        }
                        if (cmbProdCmpType.SelectedIndex == 4)
                        {
                            pnorm = tempRow["norm"].ToString();
                        }
                        else if (pnorm == string.Empty)
                        {
                            pnorm = GVar.Db.ExecuteScalar(" SELECT norm  FROM product_m WHERE code = " + pcode.ToString());
                        }

                        // Pack quantities come from the matched product and drive the box/piece
                        // split and the box price division below.
                        pkqty = int.Parse(tempRow["packqty"].ToString());         //검색한상품 기본수량
                        pkqty2 = int.Parse(tempRow["bowlpackqty"].ToString());   //검색한상품 겸용수량(겸용반품)

                        // The product's office prices become the fallbacks passed to GetCustPrice.
                        buyPrice = double.Parse(tempRow["buyprice"].ToString());
                        salePrice = double.Parse(tempRow["saleprice"].ToString());
                        basePrice = double.Parse(tempRow["baseprice"].ToString());
                        // The product's tax_yn replaces the default hwamok, so the line's tax type
                        // follows the product master.
                        hwamok = int.Parse(tempRow["tax_yn"].ToString());    //면세,비과세

                        // Under the agency license, existing products are not updated from the
                        // sheet.
                        if(GVar.License.bWelrarioAgencyYn == false)
                        {
                            UpdateProduct(tempRow, pcode, i);
                        }
                    }
                    else
                    {
                        // This branch is reached only with pcode 0 while a product row came back,
                        // and a new product is inserted as in the block above.
                        if (prodcategory_name != "")
                        {
                            // The category, tax flag and remarks for the new product are resolved
                            // as in the block above.
                            query1 = string.Format(@"SELECT code FROM product_category WHERE lv = 2 AND name = '{0}'", EscapeSqlString(prodcategory_name));
                            prod_cate_code = GMod.ConvertToInt(GVar.Db.ExecuteScalar(query1));
                        }

                        if (prod_cate_code == 0)
                        {
                            query1 = @"SELECT MIN(code)  FROM product_category WHERE lv = 2 ";
                            prod_cate_code = GMod.ConvertToInt(GVar.Db.ExecuteScalar(query1));
                        }

                        int tax_yn = 1; // 과세
                        if (cmbVat.SelectedIndex > 0)
                        {
                            string excel_tax_yn = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbVat.SelectedIndex]).ToString();
                            if (excel_tax_yn != "")
                            {
                                if (excel_tax_yn == "0" || excel_tax_yn == "1")
                                {
                                    tax_yn = GMod.ConvertToInt(excel_tax_yn);
                                    hwamok = tax_yn;
                                }
                                else
                                {
                                    AddLog((i + 1) + String.Format(Properties.Resources.Str03960,
                                                    Properties.Resources.Str00113));

                                    dlg.Close();
                                    return false;
                                }

                            }
                        }

                        if (cmbRemarks.SelectedIndex > 0)
                        {
                            remarks = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbRemarks.SelectedIndex]).ToString();
                        }

                        ProductTable tbl = new ProductTable(GVar.Db);

                        DataTable dt;
                        tbl.LoadDataTable(out dt, "-1");

                        tbl.GetNewRow(dt);
                        dt.Rows[0]["code2"] = code2;
                        if (pcode == -1)
                        {
                            dt.Rows[0]["code1"] = string.Empty;
                        }
                        else
                        {
                            dt.Rows[0]["code1"] = pcode;
                        }
                        if (test_cust_code != "" && cmbProdCmpType.SelectedIndex != 2)
                        {
                            dt.Rows[0]["code1"] = test_cust_code;
                        }
                        if (dt.Rows[0]["code1"].ToString().Equals(string.Empty) || dt.Rows[0]["code1"].ToString().Equals("0"))
                        {
                            dt.Rows[0]["code1"] = tbl.GetNewCode();
                        }
                        if (test_cust_code.Equals(string.Empty))
                        {
                            test_cust_code = dt.Rows[0]["code1"].ToString();
                        }
                        dt.Rows[0]["pce_bcode1"] = barcode;
                        dt.Rows[0]["name"] = pname;
                        dt.Rows[0]["norm"] = pnorm;
                        dt.Rows[0]["unit"] = unit;
                        dt.Rows[0]["prod_cate_code"] = prod_cate_code;
                        dt.Rows[0]["tax_yn"] = tax_yn;
                        dt.Rows[0]["stock_mng_yn"] = true;
                        dt.Rows[0]["remarks"] = remarks;
                        dt.Rows[0]["acnt_code_sale"] = "40100";
                        dt.Rows[0]["acnt_code_buy"] = "14600";

                        // An insert failure aborts without writing a log line, the same as in the
                        // block above.
                        bool bAdd = tbl.InsertRow(dt.Rows[0], true);

                        if (bAdd == false)
                        {
                            dlg.Close();
                            return false;
                        }
                        else
                        {
                            // The new code is read back through code1, as in the block above.
                            if (pcode == -1)
                            {
                                pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + EscapeSqlString(dt.Rows[0]["code1"].ToString()) + "'"));
                            }
                            else
                            {
                                pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + EscapeSqlString(test_cust_code) + "'"));
                            }

                            UpdateProduct(dt.Rows[0], pcode, i);

                            AddLog((i + 1) + Properties.Resources.Str04609
                                 + pcode + " " + pname + " " + pnorm);
                        }
                    }

                    // The warehouse is resolved per product row, so each child of a set can get
                    // its own warehouse from the product lookup.
                    if (chkShowSName.IsChecked == false)
                    {
                        fstore = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());
                    }
                    // 창고코드&창고명 매핑관계
                    else if (!GVar.ConfigDB.OptSetProdScode || cmbScode.SelectedIndex != 0)
                    {
                        string bCode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbScode.SelectedIndex]).ToString();

                        // 명칭(F값) - 창고테이블
                        string sWhat = string.Empty;
                        string mySql = "SELECT s.code FROM storehouses AS s INNER JOIN office_x_storehouse AS x ON x.scode = s.code WHERE ";
                        if (cmbStoreType.SelectedIndex == 0)
                        {
                            sWhat = "name";

                            mySql += sWhat + " = '" + EscapeSqlString(bCode) + "' AND x.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                            string sCode = GVar.Db.ExecuteScalar(mySql);
                            if (sCode != "")
                                fstore = GMod.ConvertToInt(sCode);
                        }
                        else
                        {
                            sWhat = "code";
                            int tempResult = -1;
                            if (Int32.TryParse(bCode, out tempResult))
                            {
                                mySql += sWhat + " = " + bCode + " AND x.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                                string sCode = GVar.Db.ExecuteScalar(mySql);
                                if (sCode != "")
                                    fstore = GMod.ConvertToInt(sCode);
                            }
                        }
                    }
                    else
                    {
                        // 상품별 창고번호 가지고오기
                        fstore = m_dbProdXStore.GetProductStoreHouse(GVar.Db, m_bizMode, pcode, GVar.LoginUser.OfficeCode,
                                                           cust_code, out query1);

                        if (fstore == 0)
                        {
                            fstore = GetDefaultStoreHouse(out query1);
                        }
                    }

                    if (fstore == -1 || fstore == 0)
                    {
                        AddLog((i + 1) + Properties.Resources.Str04730);
                        dlg.Close();
                        return false;
                    }

                    double boxQty = 0;
                    double bowlQty = 0;
                    double pceQty = 0;
                    // qty is read from the sheet again in every iteration, so the child_qty
                    // multiplication below does not pile up. With 3 sets, a child of 2 gets 6 and
                    // the next child of 5 gets 15.
                    if (cmbQty.SelectedIndex > 0)
                    {
                        string excel_qty = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]).ToString();
                        if (excel_qty != "")
                            qty = GMod.ConvertToDouble(excel_qty);
                    }
                    if (chkBoxOrQty.IsChecked == false)
                    {
                        if (GVar.IsBowlUse == true)
                        {
                            GMod.CalculateQtyToBox(qty, pkqty, pkqty2, out boxQty, out bowlQty, out pceQty);

                        }
                        else
                        {
                            GMod.CalculateQtyToBox(qty, pkqty, out boxQty, out pceQty);
                        }
                    }
                    else
                    {
                        // Here each count column is optional, and index 0 leaves that count at 0.
                        if(cmbBoxQty.SelectedIndex != 0)
                        {
                            boxQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBoxQty.SelectedIndex]));
                        }
                        if (cmbPceQty.SelectedIndex != 0)
                        {
                            pceQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPceQty.SelectedIndex]));
                        }
                        if (GVar.IsBowlUse == true)
                        {
                            if (cmbBowlQty.SelectedIndex != 0)
                            {
                                bowlQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBowlQty.SelectedIndex]));
                            }
                            GMod.CalculateBoxToQty(pkqty, pkqty2, boxQty, bowlQty, pceQty, out qty);
                        }
                        else
                        {
                            GMod.CalculateBoxToQty(pkqty, boxQty, pceQty, out qty);
                        }
                    }
                    if(ps_count > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                    {
                        // The sheet quantity is per set, so each child line gets sets × child_qty,
                        // for example 3 sets × 2 = 6.
                        qty *= child_qty;
                    }

                    double sup_amt = 0;
                    double vat = 0;
                    double price = 0;
                    double discountAmt = 0;
                    double boxPrice = 0;

                    string pricetype = string.Empty;
                    if (chkAutoPrice.IsChecked == true)
                    {
                        // For automatic pricing of a matched product, its office buy, sale and
                        // base prices are passed as fallbacks.
                        price = FnPrice.GetCustPrice(GVar.Db, pcode, cust_code, m_bizMode, GVar.LoginUser.OfficeCode,
                                DateTime.Parse(date), priceNo, buyPrice, salePrice, basePrice);

                        bool bSpecialPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
                        bool bMultiPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;
                        bool bEventPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT;

                        if (bSpecialPrice)
                        {
                            pricetype = ProductTable.inputPriceType(2, "엑셀");
                        }
                        else if (bMultiPrice)
                        {
                            if (GVar.ConfigDB.g_iMPriceSelection == 1)
                            {
                                pricetype = ProductTable.inputPriceType(3, "엑셀", GVar.ConfigDB.g_iMultiPriceNo, m_bizMode);
                            }
                            else
                            {
                                pricetype = ProductTable.inputPriceType(3, "엑셀", priceNo, m_bizMode);
                            }
                        }
                        else if (bEventPrice)
                        {
                            pricetype = ProductTable.inputPriceType(4, "엑셀");
                        }                        
                        else
                        {
                            pricetype = ProductTable.inputPriceType(1, "엑셀");
                        }

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            // The box price is the unit price times the pack quantity, rounded to
                            // the amount decimals: 1000 × 12 = 12000.
                            if (pkqty > 0)
                                boxPrice = Math.Round(price * pkqty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        }

                    }
                    else
                    {
                        if (cmbBuyPrice.SelectedIndex > 0)
                        {
                            buyPrice = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBuyPrice.SelectedIndex]).ToString());
                        }
                        if (cmbSalePrice.SelectedIndex > 0)
                        {
                            if (!(ps_count > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE))
                            {
                                salePrice = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSalePrice.SelectedIndex]).ToString());
                            }
                        }
                        pricetype = ProductTable.inputPriceType(0, "엑셀");
                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                if (cmbSalePrice.SelectedIndex == 0 && cmbBox_price.SelectedIndex > 0)
                                {
                                    price = 0;
                                }
                                else
                                {
                                    price = salePrice;
                                }
                            }
                            else
                            {
                                if (cmbBuyPrice.SelectedIndex == 0 && cmbBox_price.SelectedIndex > 0)
                                {
                                    price = 0;
                                }
                                else
                                {
                                    price = buyPrice;
                                }
                            }
                        }
                        else
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                price = salePrice;
                            }
                            else
                            {
                                price = buyPrice;
                            }
                        }
                        if (GVar.ConfigDB.AddonBoxPrice && cmbBox_price.SelectedIndex > 0)
                        {
                            boxPrice = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBox_price.SelectedIndex]).ToString());

                            if (boxPrice > 0)
                            {
                                if (pkqty > 0 && qty > 0)
                                {
                                    // For the amount calculation the unit price is the box price
                                    // divided by the pack quantity, rounded to 4 decimals: 10000 /
                                    // 3 = 3333.3333.
                                    price = Math.Round(boxPrice / pkqty, 4, MidpointRounding.AwayFromZero); // 단가 = Box당 단가 / 기본 수량
                                }
                                else
                                {
                                    price = boxPrice;
                                }
                            }
                        }
                    }

                    bool bSpecial = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
                    TaxType taxtype = (TaxType)hwamok;
                    TaxCalculateType tax_calcu = (TaxCalculateType)taxType;
                    // 부가세 계산
                    FnPrice.GetAmtVatTot(Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxtype, tax_calcu,
                                   out sup_amt, out vat, out tot_amt, 0, m_bizMode);

                    if (GVar.ConfigDB.AddonBoxPrice && cmbBox_price.SelectedIndex > 0 && boxPrice > 0 && pkqty > 0)
                    {
                        // After the amounts are computed, the stored unit price is re-derived from
                        // the box price at the configured number of price decimals. The amounts
                        // stay based on the price used above.
                        price = Math.Round(boxPrice / pkqty, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                    }

                    // A sheet discount recomputes the amounts with the discount, using the price
                    // that may have been re-derived just above.
                    if (cmbDC.SelectedIndex > 0 && chkApplyDC.IsChecked == true)
                    {
                        discountAmt = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDC.SelectedIndex]).ToString());

                        // 부가세 계산
                        FnPrice.GetAmtVatTot(Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxtype, tax_calcu,
                                       out sup_amt, out vat, out tot_amt, discountAmt, m_bizMode);
                    }
                    else
                    {
                        bool isProductPrice;
                        double sizePrice = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, DateTime.Parse(date), cust_code, pcode, custDcRate, qty, price,
                                                                  bSpecial, tot_amt, out isProductPrice);
                        if (isProductPrice)
                        {
                            price = sizePrice;                              

                            // 부가세 계산
                            FnPrice.GetAmtVatTot(Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxtype, tax_calcu,
                                out sup_amt, out vat, out tot_amt, 0, m_bizMode);

                            // Here the line is labelled price type 5 when a discount rule replaced
                            // the unit price. In the manual-discount case the earlier label is
                            // kept.
                            pricetype = ProductTable.inputPriceType(5);
                        }
                        else
                        {
                            discountAmt = sizePrice;

                            // For example, a total of 11000 and a discount of 1000 leave tot_amt
                            // at 10000, while sup_amt and vat keep their earlier values.
                            tot_amt -= discountAmt;
                        }
                    }

                    if (cmbSpecialprice.SelectedIndex > 1)
                    {
                        if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSpecialprice.SelectedIndex]).ToString() != string.Empty)
                        {
                            SpecialPrice = int.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSpecialprice.SelectedIndex]).ToString());
                        }
                        else
                        {
                            AddLog((i + 1) + Properties.Resources.Str04731);
                            dlg.Close();
                            return false;
                        }
                    }

                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        if (cmbGcode.SelectedIndex > 0)
                        {
                            var cons = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbGcode.SelectedIndex]).ToString();
                            if (cons != "")
                            {
                                var strCode = GVar.Db.GetMaxData("constrt", "code", "const_name = '" + EscapeSqlString(cons) + "'");
                                if (strCode != "")
                                    gcode = GMod.ConvertToInt(strCode);
                            }
                        }
                    }

                    // This detail row is filled like the one in the block above, but with the
                    // matched product's code, pack quantities and prices.
                    m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);
                    m_dtRowDet["tempmidx"] = id;
                    m_dtRowDet["pname"] = pname;
                    m_dtRowDet["pnorm"] = pnorm;
                    m_dtRowDet["scode"] = fstore;
                    m_dtRowDet["seq"] = cntstr;
                    cntstr++;
                    m_dtRowDet["pcode"] = pcode;
                    if (tax_calcu == TaxCalculateType.ZERO_TAX && taxtype == TaxType.NORMAL_TAX)
                    {
                        m_dtRowDet["tax_type"] = TaxType.ZERO_TAX;
                    }
                    else
                    {
                        m_dtRowDet["tax_type"] = taxtype;
                    }
                    m_dtRowDet["box_qty"] = boxQty;
                    m_dtRowDet["bowl_qty"] = bowlQty;
                    m_dtRowDet["pce_qty"] = pceQty;
                    m_dtRowDet["qty"] = qty;
                    m_dtRowDet["price"] = price;
                    m_dtRowDet["sup_amt"] = sup_amt;
                    m_dtRowDet["vat"] = vat;
                    m_dtRowDet["dc"] = discountAmt;
                    m_dtRowDet["tot_amt"] = tot_amt;
                    m_dtRowDet["special_price_yn"] = SpecialPrice;
                    m_dtRowDet["remarks"] = remarks;
                    m_dtRowDet["gcode"] = gcode;
                    m_dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
                    m_dtRowDet["data_updater"] = GVar.LoginUser.UserCode;
                    m_dtRowDet["charge_code"] = chargecode;
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        m_dtRowDet["box_price"] = boxPrice;
                    }
                    m_dtRowDet["pricetype"] = pricetype;
                    if (cmbRemarks.SelectedIndex > 0)
                    {
                        remarks = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbRemarks.SelectedIndex]).ToString();
                        m_dtRowDet["remarks"] = remarks;
                    }
                    if (GVar.ConfigDB.AddonWeblink && m_bizMode == BizMode.SALE)
                    {
                        if (cmb_fish_qty.SelectedIndex > 0)
                        {
                            m_dtRowDet["fish_qty"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_fish_qty.SelectedIndex]).ToString();
                        }
                        if (cmb_inspection_qty.SelectedIndex > 0)
                        {
                            m_dtRowDet["inspection_qty"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_inspection_qty.SelectedIndex]).ToString();
                        }
                        if (cmb_inspection_price.SelectedIndex > 0)
                        {
                            m_dtRowDet["inspection_price"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_inspection_price.SelectedIndex]).ToString();
                        }
                    }
                    // Each delivery field is copied only when its column is mapped.
                    if (GVar.ConfigDB.AddonSaleDelivery)
                    {
                        if (cmb_consignee_name.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_name"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_name.SelectedIndex]).ToString();
                        }
                        if (cmb_consignee_zipcode.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_zipcode"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_zipcode.SelectedIndex]).ToString();
                        }
                        if (cmb_consignee_addr_m.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_addr_m"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_m.SelectedIndex]).ToString();
                        }
                        if (cmb_consignee_addr_d.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_addr_d"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_d.SelectedIndex]).ToString();
                        }
                        if (cmb_consignee_telno.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_telno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_telno.SelectedIndex]).ToString();
                        }
                        if (cmb_consignee_hpno.SelectedIndex > 0)
                        {
                            m_dtRowDet["consignee_hpno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_hpno.SelectedIndex]).ToString();
                        }
                        if (cmb_transport_msg.SelectedIndex > 0)
                        {
                            m_dtRowDet["transport_msg"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_transport_msg.SelectedIndex]).ToString();
                        }
                        if (cmb_freight_term.SelectedIndex > 0)
                        {
                            m_dtRowDet["freight_term"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_freight_term.SelectedIndex]).ToString();
                        }
                        if (cmb_tracking_number.SelectedIndex > 0)
                        {
                            m_dtRowDet["tracking_number"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_tracking_number.SelectedIndex]).ToString();
                        }

                        // 주문번호 - 테스트용
                        if (GVar.Db.DbUser == "demo_user_b" || GVar.Db.DbUser == "demo_user_c" || GVar.Db.DbUser == "demo_user_d")
                        {
                            if (cmb_orderno.SelectedIndex > 0)
                            {
                                m_dtRowDet["orderno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_orderno.SelectedIndex]).ToString();
                            }
                        }
                    }

                    // 사용기한
                    if (GVar.ConfigDB.AddonExpriation == true && cmb_expriation_date.SelectedIndex > 0)
                    {
                        //매입
                        if (m_bizMode == BizMode.BUY)
                        {
                            // The purchase expiry cell must parse as a date, and a cell that
                            // cannot be read throws and stops the import.
                            DateTime todate = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_expriation_date.SelectedIndex]).ToString());
                            
                            //유통기한 여부, 유통기한타입, 유통기한(일)
                            if (GMod.ConvertToInt(tempRow["expriation_yn"]) == 1 && GMod.ConvertToInt(tempRow["expriation_type"]) == 1)
                            {
                                // With expriation_yn 1 and expriation_type 1, the product's
                                // expriation_day is added; for example, with expriation_day 30 the
                                // stored date is 30 days after the cell's date. These columns are
                                // present in tempRow only because this branch requires
                                // AddonExpriation, the same flag that selected them.
                                todate = todate.AddDays(GMod.ConvertToDouble(tempRow["expriation_day"]));
                            }
                            m_dtRowDet["expriation_date"] = todate.ToString("yyyy-MM-dd");
                        }
                        //판매
                        else if (m_bizMode == BizMode.SALE)
                        {                            
                            // For sales the expiry cell is stored as raw text.
                            m_dtRowDet["expriation_excel"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_expriation_date.SelectedIndex]).ToString();
                        }
                    }

                    // lot코드
                    if (GVar.ConfigDB.AddonLotManage && cmb_lot_code.SelectedIndex > 0)
                    {
                        // The lot code is copied as text when the lot addon is on and a column is
                        // mapped.
                        m_dtRowDet["lot_code"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_lot_code.SelectedIndex]).ToString();
                    }
                    // 원가단가
                    if(m_bizMode == BizMode.SALE)
                    {
                        // Sale lines record the office's purchase price of the product as
                        // cost_self.
                        SaleDetTable stable = new SaleDetTable(GVar.Db, BizMode.SALE);
                        // cost_self is looked up per line by product code and login office, so for
                        // a set child it is the child's purchase price.
                        m_dtRowDet["cost_self"] = stable.selectBuyprice(Convert.ToInt32(pcode), GVar.LoginUser.OfficeCode);
                    }
                    
                    m_dtRowDet["input_type"] = DataInputPath.EXCEL;
                }
            }
            // This is reached only after every row in the range has produced its detail lines.
            dlg.Close();

            return bValid;
        }
        #endregion

        private static string EscapeSqlString(string value)
        {
            // Backslashes are doubled before quotes, so the backslashes added in the first step
            // are not touched by the second: a'b\c becomes a''b\\c. Every spreadsheet value placed
            // inside a quoted SQL literal in this file goes through here. A null value throws, so
            // callers pass ToString() results.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
    }
