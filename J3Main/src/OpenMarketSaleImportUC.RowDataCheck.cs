/*
 * Turns a chosen range of imported grid rows into slip master and detail rows for the current buy
 * or sale mode. For each row it resolves the customer, the charge employee and every product
 * listed in the bracketed code2 cell. When a customer or employee is missing it opens a save
 * window, and when a product is missing it asks the user and then registers the product. Detail
 * rows are created with m_dbMst.GetNewRow on m_dtTableDet and tagged with the master index that
 * NewMaster leaves in nMidx. The fields m_dtRowCust and m_dtRowDet are overwritten for each row.
 * LoadMaster and LoadDetail must succeed first, and the first row that fails ends the run with
 * false.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace J3Main
{
    /// <summary>
    /// OpenMarketSaleImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OpenMarketSaleImportUC : MdiChildCommon, IComponentConnector
    {
        /// <summary>
        /// Returns true only when every row from m_fromIndex to m_toIndex has gone through without
        /// an early exit. Each failure closes the progress dialog, and most failures write a log
        /// line first. Customers, employees and products registered before a failure stay in the
        /// database, because this method never removes them.
        /// </summary>
        private bool IsValidDataType()
        {
            bool valid = true;

            // Both loads must succeed before any grid row is read. If either fails, the method
            // returns before the progress dialog is created, so there is no dialog to close.
            if (!LoadMaster())
                return false;

            if (!LoadDetail())
                return false;

            // The progress maximum is taken from m_toIndex. Increase is called once at the top of
            // each grid row, before any of that row's checks run.
            double progressMax = Double.Parse(m_toIndex.ToString());
            ProgressDialog dlgProgress = new ProgressDialog();
            string strOutboundPrice = string.Empty;
            // The mode only chooses the resource string that starts the progress caption. BUY uses
            // one string and every other mode uses the other.
            if (m_bizMode == BizMode.BUY)
                strOutboundPrice = Properties.Resources.Str01035;
            else
                strOutboundPrice = Properties.Resources.Str01036;

            dlgProgress.Show(Owner, strOutboundPrice + Properties.Resources.Str04407, progressMax);

            // m_fromIndex and m_toIndex are one-based and inclusive, while grid rows are
            // zero-based. For example, 3 to 5 visits i = 2, 3, 4, and each log line prints i + 1,
            // so the user sees row numbers 3, 4 and 5.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                dlgProgress.Increase();
                // These locals are declared inside the loop, so every grid row starts fresh. A
                // value of -1 in nCcode, nPcode, nScode or the charge codes means not found yet.
                // Quantities, prices and amounts start at 0.
                string strDealdate = string.Empty;
                int nCcode = -1;
                string strCname = string.Empty;
                int nMidx = 0;
                int nSeq = 0;
                int nPcode = -1;
                string strPname = string.Empty;
                string strPnorm = string.Empty;
                string strCode2 = string.Empty;
                List<string[]> codeAndQuantities = new List<string[]>();
                double totalBuyprice = 0;
                string strBarcode = string.Empty;

                double dblQty = 0;
                double dblmultiqty = 0;
                double totalAmt = 0;
                double buyPrice = 0;
                double salePrice = 0;
                int intPackQty = 0;
                int intBowlPackQty = 0;
                string strRemarks = string.Empty;
                int nSpecialPriceYn = 0;
                int nGcode = 0;
                int nScode = -1;
                int nFindChargeCode = -1;
                int nChargeCode = -1;

                // The deal date cell is parsed with DateTime.Parse and stored as yyyy-MM-dd. A
                // cell that cannot be parsed throws instead of logging. The same string is parsed
                // again later for the discount lookup.
                strDealdate = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDealdate.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                nCcode = -1;
                // 거래처 지정 check 여부(default = false)
                if (chkShowCName.IsChecked == false)
                {
                    // With the customer column turned off, every row uses the customer picked in
                    // fbCustomer. Its Code must parse as an int, and its Text becomes the name
                    // offered if a save window is needed.
                    nCcode = int.Parse(fbCustomer.Code);
                    strCname = fbCustomer.Text;
                }
                else
                {
                    // 거래처명
                    string cname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbCcode.SelectedIndex]).ToString();
                    strCname = cname;
                    // Only visible customers are matched, and only those whose biztype is the
                    // current mode or BOTH. The office clause below also admits customers of other
                    // offices when custshare is true.
                    string filter = "hidden = 0 ";
                    filter += " AND ( biztype = " + ((int)m_bizMode).ToString() + " OR biztype = " + ((int)BizMode.BOTH).ToString() + ") ";
                    // 자기사업장 코드 + 본사사업장(0) 
                    filter += " AND ( ocode = " + GVar.LoginUser.OfficeCode.ToString() + " OR custshare = true ) ";

                    // The type selector decides which customer column the cell is matched against:
                    // 0 is the name, 1 is the alias, 2 is code1, and anything else is code2.
                    // The text is escaped with AddSlashes so it works inside the SQL literal. When
                    // several customers match, the highest code wins.
                    if (cmbCustType.SelectedIndex == 0)
                    {
                        filter = filter + " AND comp_name ='" + GVar.Db.AddSlashes(cname) + "'";
                        var customerCode = GVar.Db.GetMaxData("customers", "code", filter);
                        // An empty result leaves nCcode at -1, and the row then falls into the
                        // customer save window below.
                        if (customerCode != "")
                            nCcode = int.Parse(customerCode);
                    }
                    else if (cmbCustType.SelectedIndex == 1)
                    {
                        filter = filter + " AND comp_alias ='" + GVar.Db.AddSlashes(cname) + "'";
                        var customerCode = GVar.Db.GetMaxData("customers", "code", filter);
                        if (customerCode != "")
                            nCcode = int.Parse(customerCode);
                    }
                    else if (cmbCustType.SelectedIndex == 2)
                    {
                        filter = filter + " AND code1 ='" + GVar.Db.AddSlashes(cname) + "'";
                        var customerCode = GVar.Db.GetMaxData("customers", "code", filter);
                        if (customerCode != "")
                            nCcode = int.Parse(customerCode);
                    }
                    else
                    {
                        filter = filter + " AND code2 ='" + GVar.Db.AddSlashes(cname) + "'";
                        var customerCode = GVar.Db.GetMaxData("customers", "code", filter);
                        if (customerCode != "")
                            nCcode = int.Parse(customerCode);
                    }
                }

                // 거래처 없을 시 등록 유도
                if (nCcode == -1)
                {
                    // The save window opens in add mode, prefilled with the current mode and with
                    // the name from the cell, or with fbCustomer's text. Only a confirmed dialog
                    // that returns a non-empty code lets the row continue. Otherwise the row
                    // number is logged and the whole run stops.
                    CustomersSaveWindow saveWindow = new CustomersSaveWindow(SaveMode.ADDNEW, false)
                    {
                        Owner = Owner,
                        BizType = m_bizMode,
                        comp_name = strCname
                    };

                    if (saveWindow.ShowDialog() == true && saveWindow.Code != "")
                    {
                        nCcode = int.Parse(saveWindow.Code);
                    }
                    else
                    {
                        AddLog((i + 1).ToString() + Properties.Resources.Str04625);
                        dlgProgress.Close();
                        return false;
                    }
                }

                // 수취인 정보
                string consignee_name = string.Empty;
                string consignee_addr_m = string.Empty;
                string consignee_addr_d = string.Empty;
                string consignee_hpno = string.Empty;

                // Consignee values are read only when this add-on flag is set or for one specific
                // database user. A combo at index 0 means no column is mapped, and the value stays
                // empty.
                if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser == "devuser01")
                {
                    if (cmb_consignee_name.SelectedIndex != 0)
                        consignee_name = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_name.SelectedIndex]).ToString();
                    else
                        consignee_name = string.Empty;

                    if (cmb_consignee_addr_m.SelectedIndex != 0)
                        consignee_addr_m = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_m.SelectedIndex]).ToString();
                    else
                        consignee_addr_m = string.Empty;

                    if (cmb_consignee_addr_d.SelectedIndex != 0)
                        consignee_addr_d += dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_d.SelectedIndex]).ToString();
                    else
                        consignee_addr_d = string.Empty;

                    if (cmb_consignee_hpno.SelectedIndex != 0)
                        consignee_hpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_hpno.SelectedIndex]).ToString();
                    else
                        consignee_hpno = string.Empty;
                }

                // NewMaster gets the customer, the date and both address parts, with nMidx and
                // nSeq passed by ref. The values it leaves there become tempmidx for every detail
                // line of this row and the starting seq that each line takes in turn.
                NewMaster(nCcode, strDealdate, consignee_addr_m, consignee_addr_d, ref nMidx, ref nSeq);

                StringBuilder customerSql = new StringBuilder();
                customerSql.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, limit_amt_off_yn");

                // The price list number, discount rate and balance are aliased to price_no, dcrate
                // and cur_baln, so later code reads the same names in both modes. Buy reads the
                // buy columns and cur_arrear; sale reads the sale columns and cur_recvbl.
                if (m_bizMode == BizMode.BUY)
                    customerSql.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln");
                else
                    customerSql.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");

                customerSql.Append(", e1.name AS charge_name");

                // The deposit column is added only when this add-on flag is on. Nothing else in
                // this method reads it.
                if (GVar.ConfigDB.AddonHanForYu)
                {
                    customerSql.Append(", c.han_deposit_amt");
                }

                customerSql.Append(" from customers AS c");
                // The left join keeps a customer whose charge code has no matching employee.
                customerSql.Append(" left join employees AS e1 on c.charge_code = e1.code");
                // The customer code is an int resolved above, so it is formatted straight into the
                // WHERE clause.
                customerSql.AppendFormat(" where c.code = {0}", nCcode);

                string strQuery = customerSql.ToString();
                DataTable dtCustomers = GVar.Db.GetDataTable(strQuery, true, false);

                // A null table ends the run without a log line. This is unlike the lookup failures
                // above, which log the row number.
                if (dtCustomers == null)
                {
                    dlgProgress.Close();
                    return false;
                }

                // The first returned row is kept in m_dtRowCust for the credit check further down.
                // dblDc, the customer's discount rate, is later passed to GetAllDiscount. vattype
                // becomes the tax calculation type of every line in this row.
                m_dtRowCust = dtCustomers.Rows[0];
                int nPriceNo = (int)m_dtRowCust["price_no"];
                int nVatType = Convert.ToInt32(m_dtRowCust["vattype"]);
                double dblDc = double.Parse(m_dtRowCust["dcrate"].ToString());


                // 담당자 지정 check 여부(default = false)
                // 담당자 지정 체크 없을 때
                if (chkShowSaleChargeField.IsChecked == false)
                {
                    // With the charge column turned off, the customer's own charge_code becomes
                    // the charge for every line of the row. GMod.ConvertToInt converts its text.
                    nChargeCode = GMod.ConvertToInt(m_dtRowCust["charge_code"].ToString());
                }
                else
                {
                    // The employee is searched among visible employees of the login office, by
                    // code when the store type index is 0 and by name when it is 1. Any other
                    // index leaves nFindChargeCode at -1, which opens the save window. When
                    // several employees match, GetMaxData picks the highest code.
                    string chargeCellText = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSale_Charge_name.SelectedIndex]).ToString();
                    string filter = "hidden = 0 AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    if (cmbSaleChargeStoreType.SelectedIndex == 0)
                    {
                        filter = filter + " AND code ='" + GVar.Db.AddSlashes(chargeCellText) + "'";
                        string employeeCode = GVar.Db.GetMaxData("employees", "code", filter);
                        if (employeeCode != "")
                            nFindChargeCode = int.Parse(employeeCode);
                    }
                    else if (cmbSaleChargeStoreType.SelectedIndex == 1)
                    {
                        filter = filter + " AND name ='" + GVar.Db.AddSlashes(chargeCellText) + "'";
                        string employeeCode = GVar.Db.GetMaxData("employees", "code", filter);
                        if (employeeCode != "")
                            nFindChargeCode = int.Parse(employeeCode);
                    }

                    if (nFindChargeCode == -1)
                    {
                        // The save window is prefilled with the cell text as the user code or the
                        // user name, following the store type, and with the login office.
                        // Cancelling, or getting an empty code back, logs the row and stops the
                        // run.
                        EmployeesSaveWindow saveWindow = new EmployeesSaveWindow(SaveMode.ADDNEW, false)
                        {
                            Owner = Owner
                        };
                        if (cmbSaleChargeStoreType.SelectedIndex == 0)
                        {
                            saveWindow.UserCode = chargeCellText;
                        }
                        else if (cmbSaleChargeStoreType.SelectedIndex == 1)
                        {
                            saveWindow.UserName = chargeCellText;
                        }
                        saveWindow.UserOffice = GVar.LoginUser.OfficeCode;
                        if (saveWindow.ShowDialog() == true && saveWindow.Code != "")
                        {
                            nChargeCode = int.Parse(saveWindow.Code);
                        }
                        else
                        {
                            AddLog((i + 1).ToString() + Properties.Resources.Str04625);
                            dlgProgress.Close();
                            return false;
                        }
                    }
                    else
                    {
                        nChargeCode = nFindChargeCode;
                    }
                }

                // 제품 바코드
                if (strBarcode.Length > 20)
                {
                    AddLog((i + 1).ToString() + Properties.Resources.Str04602);
                    dlgProgress.Close();
                    return false;
                }

                // 제품명 100글자 초과시 저장되지 않도록
                if (cmbPname.SelectedIndex > 0)
                {
                    strPname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPname.SelectedIndex]).ToString();

                    if (strPname.Length >= 100)
                    {
                        AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str00086, 100, strPname.Length));
                        dlgProgress.Close();
                        return false;
                    }
                }

                // 제품규격
                if (cmbPnorm.SelectedIndex > 0)
                {
                    strPnorm = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPnorm.SelectedIndex]).ToString();
                }

                // 제품 코드2
                string code1 = string.Empty;
                // code1 starts empty for each grid row. Once a product is registered, it keeps
                // that product's code1 for any later registration in the same row.
                if (cmbCode2.SelectedIndex > 0)
                {
                    // Without a mapped code2 column, codeAndQuantities stays empty, so the product
                    // loop below builds no lines at all for this row. With a column mapped,
                    // unmatched brackets log a fixed message and stop the run.
                    strCode2 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbCode2.SelectedIndex]).ToString();

                    // 행별로 '[ ]'가 존재하지 않거나 매칭되지 않는 경우 엑셀 로드 불가
                    if (!HasMatchingBrackets(strCode2))
                    {
                        AddLog((i + 1).ToString() + "행: 관리코드의 대괄호 쌍이 제대로 매칭되지 않았습니다. 확인해주시기 바랍니다.");
                        dlgProgress.Close();
                        return false;
                    }

                    // 행별 qty 정보가 포함된 strCode2 파싱
                    codeAndQuantities = ExtractCodesAndQuantities(strCode2);

                    // strCode2 속 제품들의 합산 원가 계산
                    totalBuyprice = CalculateTotalBuyprice(codeAndQuantities);
                }

                // 묶음 코드 파싱
                foreach (var csv_row in codeAndQuantities)
                {
                    // strCode2 is overwritten with each entry's code, so registrations and later
                    // code2 lookups use the single code, not the whole bracketed cell.
                    strCode2 = csv_row[0];  // 제품관리코드
                    // An entry whose code is "-1" is treated as a missing product. The run stops
                    // with a log line.
                    if (strCode2 == "-1")
                    {
                        AddLog((i + 1).ToString() + "상품이 없습니다.");
                        dlgProgress.Close();
                        return false;
                    }

                    double product_Qty = Convert.ToDouble(csv_row[1]);   // 제품수량

                    // 제품코드, 제품명 받아오기
                    if (!string.IsNullOrEmpty(strCode2) && strCode2.Length > 0)
                    {
                        // Code and name are both looked up by code2, with single quotes doubled
                        // for the SQL literal. If strCode2 is empty, the lookup is skipped and
                        // nPcode keeps its earlier value, which is -1 for the first entry. The
                        // next block treats a code of 0 as no product.
                        nPcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code2 = '" + strCode2.Replace("'", "''") + "'"));
                        strPname = GVar.Db.GetMaxData("product_m", "name", "code2 = '" + strCode2.Replace("'", "''") + "'").ToString();    
                    }

                    // 제품이 없으면 
                    if (nPcode == 0)
                    {
                        if (cmbPname.SelectedIndex == 0)
                        {
                            AddLog((i + 1).ToString() + Properties.Resources.Str09163);
                            dlgProgress.Close();
                            return false;
                        }

                        strPname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPname.SelectedIndex]).ToString();
                        if (cmbPnorm.SelectedIndex > 0)
                        {
                            strPnorm = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPnorm.SelectedIndex]).ToString();
                        }

                        if (strPname == "")
                        {
                            AddLog((i + 1).ToString() + Properties.Resources.Str09164);
                            dlgProgress.Close();
                            return false;
                        }

                        // 제품명 100글자 초과시 저장되지 않도록
                        if (strPname.Length >= 100)
                        {
                            AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str00086, 100, strPname.Length));
                            dlgProgress.Close();
                            return false;
                        }

                        if (strPnorm == "")
                        {
                            strPnorm = GVar.Db.GetMaxData("product_m", "norm", "code2 = '" + strCode2.Replace("'", "''") + "'").ToString();
                        }
                        else if (strPnorm.Length >= 100)
                        {
                            AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str03674, 100, strPnorm.Length));
                            dlgProgress.Close();
                            return false;
                        }

                        AddLog((i + 1).ToString() + Properties.Resources.Str04607 + strBarcode);
                        dlgProgress.Close();
                    }

                    bool newOne = false;
                    // The product was not found by its code2, either because the lookup gave 0 or
                    // because the code stayed -1. With product matching on, the user chooses:
                    // Cancel stops the whole import, No skips this product (nothing is registered
                    // and no line is built), and Yes registers it as a new product below.
                    if ((nPcode == 0 && chkMatchProduct.IsChecked == true) || (nPcode == -1 && chkMatchProduct.IsChecked == true))
                    {
                        string message = Properties.Resources.Str01259;
                        string log = string.Format(
                            "[{0}] {1}\n\n[{2}]\n{3}\n{4}\n{5}",
                            strPname, Properties.Resources.Str10059, Properties.Resources.Str02256,
                            Properties.Resources.Str10062, Properties.Resources.Str10063, Properties.Resources.Str10064);

                        var answer = MsgBox.ShowYesNoCancel(log, message);
                        if (answer == System.Windows.MessageBoxResult.Cancel)
                        {
                            AddLog((i + 1).ToString() + Properties.Resources.Str04743 + strPname);
                            dlgProgress.Close();
                            return false;
                        }
                        if (answer == System.Windows.MessageBoxResult.No)
                        {
                            newOne = true;
                        }
                    }

                    // A product with any product_set rows where it is the parent counts as a set
                    // product. The set checks below all key off setRowCount being greater than 0.
                    int setRowCount = GVar.Db.GetRowCount("product_set", string.Format("parent_pcode = {0}", nPcode));
                    strQuery = string.Empty;

                    // 매입에서는 세트 제품 불가
                    if (setRowCount > 0 && m_bizMode == BizMode.BUY)
                    {
                        AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03669));
                        dlgProgress.Close();
                        return false;
                    }

                    // A sale of a set product under ProductSetType 0 uses a query that returns one
                    // row per child in product_set, including child_qty, so each child becomes its
                    // own slip line. Any other case returns rows for the product itself. Both
                    // queries inner join product_d for the login office, so a product without a
                    // product_d row for that office returns nothing.
                    if (setRowCount > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                    {
                        strQuery += "select a.code1, a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode, a.remarks, a.hidden, ps.child_qty, a.bowlpackqty from ";
                        strQuery += "product_m AS a ";
                        strQuery += "inner join product_d AS b on ( a.code = b.pcode  ";
                        strQuery = strQuery + " and b.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " ) ";
                        strQuery += "INNER JOIN product_set AS ps ON (a.code = ps.child_pcode) ";
                        strQuery += string.Format(" WHERE ps.parent_pcode = {0}", nPcode);
                    }
                    else
                    {
                        strQuery += "select a.code1, a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode, a.remarks, a.hidden, a.bowlpackqty ";

                        // The expiration and lot columns are selected only when their add-ons are
                        // on. The expiration block near the end reads expriation_yn,
                        // expriation_type and expriation_day from these rows only in buy mode. The
                        // set query, which does not select them, only runs in sale mode.
                        if (GVar.ConfigDB.AddonExpriation)
                        {
                            strQuery += ", a.expriation_yn, a.expriation_type, a.expriation_day ";
                        }
                        if (GVar.ConfigDB.AddonLotManage)
                        {
                            strQuery += " , a.mj_lot_yn";
                        }

                        strQuery += " from product_m AS a ";
                        strQuery += "inner join product_d AS b on ( a.code = b.pcode  ";
                        strQuery = strQuery + " and b.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " ) ";
                        strQuery += string.Format(" WHERE a.{0} = {1}", "code", nPcode);
                    }

                    // When the code is 0 or -1 and a name or norm is known, the query is narrowed
                    // further by both name and norm, each quoted through GMod.CnvSQLData.
                    if (nPcode == 0 || nPcode == -1)
                    {
                        if (strPname != "" || strPnorm != "")
                        {
                            strQuery += string.Format(" AND a.{0} = '{1}' AND a.{2} = '{3}'", "name", GMod.CnvSQLData(strPname, false), "norm", GMod.CnvSQLData(strPnorm, false));
                        }
                    }
                    // nVatYn defaults to 1 (taxed). On the registration paths the tax cell
                    // overwrites it, and on the found path the product's tax_yn does. It is
                    // finally cast to the line's TaxType.
                    int nVatYn = 1;
                    string strUnit = string.Empty;


                    // 제품 단위
                    if (cmbUnit.SelectedIndex > 0)
                    {
                        // An unmapped unit column leaves strUnit empty. The unit is only written
                        // to products registered from this row.
                        strUnit = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbUnit.SelectedIndex]).ToString();
                    }


                    // 제품 소분류
                    int nprod_cate2_code = 0;
                    string strprod_cate2_name = string.Empty;

                    DataTable dtCode = GVar.Db.GetDataTable(strQuery, true, false);
                    // No product row was found and the user did not choose to skip it, so a
                    // product is registered here and the slip line is built directly from the new
                    // data row. When dtCode does have rows, lines are built in the loop below
                    // instead.
                    if (dtCode.Rows.Count == 0 && !(newOne))
                    {
                        if (strprod_cate2_name != "")
                        {
                            strQuery = string.Format("SELECT code FROM product_category WHERE lv = 2 AND name = '{0}'", strprod_cate2_name);
                            nprod_cate2_code = (GMod.ConvertToInt(GVar.Db.ExecuteScalar(strQuery, false)));
                        }
                        // ConvertToInt of the scalar yields the category code, and 0 is treated as
                        // no match. The fallback takes the smallest code among level-2 product
                        // categories.
                        if (nprod_cate2_code == 0)
                        {
                            strQuery = "SELECT MIN(code)  FROM product_category WHERE lv = 2 ";
                            nprod_cate2_code = (GMod.ConvertToInt(GVar.Db.ExecuteScalar(strQuery, false)));
                        }

                        int nTaxYn = 1;
                        // A mapped tax cell must be empty, "0" or "1". An empty cell keeps 1;
                        // anything else logs the row and stops the run. nVatYn follows the cell,
                        // so the slip line is taxed the same way as the product being registered.
                        if (cmbVat.SelectedIndex > 0)
                        {
                            string checkBuytax = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbVat.SelectedIndex]).ToString();

                            // 과세/면세 코드에서 벗어날 경우 오류
                            if (checkBuytax != "")
                            {
                                if (checkBuytax == "0" || checkBuytax == "1")
                                {
                                    nTaxYn = GMod.ConvertToInt(checkBuytax);
                                    nVatYn = nTaxYn;
                                }
                                else
                                {
                                    AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03960, Properties.Resources.Str00113));
                                    dlgProgress.Close();
                                    return false;
                                }
                            }
                        }

                        // On this path, remarks over 100 characters stop the run. The loop's
                        // registration branch reads remarks without this length check.
                        if (cmbRemarks.SelectedIndex > 0)
                        {
                            strRemarks = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbRemarks.SelectedIndex]).ToString();
                            if (strRemarks.Length > 100)
                            {
                                AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str00126, 100, strRemarks.Length));
                                dlgProgress.Close();
                                return false;
                            }
                        }

                        // An empty table is loaded with the key "-1" and GetNewRow supplies the
                        // row filled below. code1 becomes empty when nPcode is -1 and nPcode
                        // otherwise, which is 0 on this path. A code1 already set earlier in this
                        // grid row overrides it. Empty or "0" then gets a fresh value from
                        // GetNewCode, so a first unknown entry with nPcode 0 ends up with a
                        // generated code.
                        ProductTable cltProductM = new ProductTable(GVar.Db);

                        cltProductM.LoadDataTable(out DataTable dtData, "-1");
                        cltProductM.GetNewRow(dtData);
                        dtData.Rows[0]["code2"] = strCode2;

                        // 신규제품옵션 
                        if (nPcode == -1)
                            dtData.Rows[0]["code1"] = string.Empty;
                        else
                            dtData.Rows[0]["code1"] = nPcode;

                        if (code1 != "")
                            dtData.Rows[0]["code1"] = code1;

                        if (dtData.Rows[0]["code1"].ToString().Equals(string.Empty) || dtData.Rows[0]["code1"].ToString().Equals("0"))
                        {
                            dtData.Rows[0]["code1"] = cltProductM.GetNewCode();
                        }

                        // From here code1 and the row's code1 column hold the same value, so both
                        // branches of the lookup below search for the same code1.
                        if (code1.Equals(string.Empty))
                        {
                            code1 = dtData.Rows[0]["code1"].ToString();
                        }

                        dtData.Rows[0]["pce_bcode1"] = strBarcode;
                        dtData.Rows[0]["name"] = strPname;
                        dtData.Rows[0]["norm"] = strPnorm;
                        dtData.Rows[0]["unit"] = strUnit;
                        dtData.Rows[0]["prod_cate_code"] = nprod_cate2_code;
                        dtData.Rows[0]["tax_yn"] = nTaxYn;
                        // Every product registered here has stock management on and the same fixed
                        // sale and buy account codes.
                        dtData.Rows[0]["stock_mng_yn"] = true;
                        dtData.Rows[0]["remarks"] = strRemarks;
                        dtData.Rows[0]["acnt_code_sale"] = "40100";
                        dtData.Rows[0]["acnt_code_buy"] = "14600";

                        // A failed insert closes the dialog and stops the run without a log line.
                        if (!cltProductM.InsertRow(dtData.Rows[0], true))
                        {
                            dlgProgress.Close();
                            return false;
                        }

                        // 신규제품옵션
                        if (nPcode == -1)
                            nPcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + dtData.Rows[0]["code1"].ToString() + "'"));
                        else
                            nPcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + code1 + "'"));

                        // The log line records the new internal code, name and norm, so the user
                        // can see which products this import created.
                        AddLog((i + 1).ToString() + Properties.Resources.Str04609 + nPcode.ToString() + " " + strPname + " " + strPnorm);

                        // 보관처
                        if (chkShowSName.IsChecked == false)
                        {
                            // With the storehouse column turned off, the combo's selected
                            // storehouse applies to every line.
                            nScode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());
                        }
                        else
                        {
                            // Storehouses are matched only if they are linked to the login office
                            // through office_x_storehouse. Store type 0 matches by name. Any other
                            // type needs the cell to parse as an int, and otherwise nScode stays
                            // -1.
                            var sname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbScode.SelectedIndex]).ToString();

                            // DB에 보관처명으로 확인되는지 / 보관처코드로 확인되는지
                            string column = string.Empty;

                            strQuery = "SELECT s.code FROM storehouses AS s INNER JOIN office_x_storehouse AS x ON x.scode = s.code WHERE ";

                            // 보관처명
                            if (cmbStoreType.SelectedIndex == 0)
                            {
                                column = "name";
                                strQuery += column + " = '" + GVar.Db.AddSlashes(sname) + "' AND x.ocode = " + GVar.LoginUser.OfficeCode.ToString();

                                string tempScode = GVar.Db.ExecuteScalar(strQuery);
                                if (tempScode != "")
                                    nScode = GMod.ConvertToInt(tempScode);
                            }
                            // 보관처코드
                            else
                            {
                                column = "code";

                                int parsedCode = -1;
                                if (int.TryParse(sname, out parsedCode))
                                {
                                    strQuery += column + " = " + sname + " AND x.ocode = " + GVar.LoginUser.OfficeCode.ToString();

                                    string tempScode = GVar.Db.ExecuteScalar(strQuery);
                                    if (tempScode != "")
                                        nScode = GMod.ConvertToInt(tempScode);
                                }
                            }
                        }

                        // A storehouse code of -1 or 0 means none was found. The row is logged and
                        // the run stops.
                        if (nScode == -1 || nScode == 0)
                        {
                            AddLog((i + 1).ToString() + Properties.Resources.Str04730);
                            dlgProgress.Close();
                            return false;
                        }

                        // dblmultiqty is the grid quantity times the entry quantity. An unmapped
                        // or empty quantity cell keeps the previous value, which is 0 for the
                        // first entry of a row.
                        if (cmbQty.SelectedIndex > 0)
                        {
                            var qtyCell = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]).ToString();
                            if (qtyCell != "")
                            {
                                dblmultiqty = GMod.ConvertToDouble(qtyCell)*product_Qty;
                            }
                        }

                        // 제품세트구성의 경우
                        if (setRowCount > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                        {
                            dblmultiqty = dblmultiqty * dblQty;
                        }

                        double dblBoxQty = 0;
                        double dblBowlQty = 0;
                        double dblPceQty = 0;
                        double amtSupply = 0;
                        double amtVat = 0;
                        double price = 0;
                        double dcAmt = 0;
                        double boxprice = 0;
                        string pricetype = string.Empty;

                        // 매출단가
                        if (cmbSalePrice.SelectedIndex > 0)
                        {
                            // 세트품목이 아니라면 
                            if (!(setRowCount > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE))
                            {
                                salePrice = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSalePrice.SelectedIndex]).ToString());

                                if (codeAndQuantities.Count > 1)
                                {
                                    salePrice = Math.Round(Convert.ToDouble(csv_row[2]) / totalBuyprice * salePrice);
                                }
                            
                                // 제품수량에 따른 제품단가 계산
                                salePrice = Math.Round(salePrice / dblmultiqty);

                                // double.Equals treats NaN as equal to NaN, so a 0/0 division
                                // becomes a unit price of 0. That happens when both the price
                                // share and the quantity are 0.
                                if (salePrice.Equals(double.NaN))
                                {
                                    salePrice = 0;
                                }
                            }
                        }

                        // 제품 정보 최신화
                        UpdateProduct(dtData.Rows[0], nPcode, i, salePrice);
                        pricetype = ProductTable.inputPriceType((int)ProductTable.PriceType.Manual, "엑셀", 0, BizMode.BOTH);

                        // 단가조건
                        // [박스단가]가 선택되었고 매출단가가 없으면 0으로 저장 / 매출단가가 있으면 매출단가 가져오기
                        if (GVar.ConfigDB.AddonBoxPrice == true)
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

                        // [박스단가]가 선택된 경우에는 엑셀에서 박스단가 값(price) 가져오기
                        if (GVar.ConfigDB.AddonBoxPrice == true && cmbBox_price.SelectedIndex > 0)
                        {
                            // A positive box price becomes a unit price when both the pack
                            // quantity and the total quantity are positive. For example, 12000 /
                            // 24 = 500, rounded to OptPriceDecNum with midpoints away from zero.
                            // Otherwise the box price itself is used. On this path intPackQty
                            // stays 0 unless a found product earlier in the row set it.
                            boxprice = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBox_price.SelectedIndex]).ToString());
                            // 다른 단가 조건값과 동일하게 저장되도록 (150 -> 1.5)
                            if (boxprice > 0)
                            {
                                if (intPackQty > 0 && dblmultiqty > 0)
                                {
                                    price = Math.Round(boxprice / intPackQty, GVar.ConfigDB.OptPriceDecNum, System.MidpointRounding.AwayFromZero);
                                }
                                else
                                    price = boxprice;
                            }

                        }

                        // Unchecked, the total quantity and pack sizes go to CalculateQtyToBox,
                        // which fills box, piece and, when bowls are in use, bowl counts. Checked,
                        // those counts are read from their cells, and CalculateBoxToQty rebuilds
                        // the total into dblmultiqty. On this path the count cells are read
                        // without checking their combos.
                        if (chkBoxOrQty.IsChecked == false)
                        {
                            if (GVar.IsBowlUse)
                            {
                                GMod.CalculateQtyToBox(dblmultiqty, intPackQty, intBowlPackQty, out dblBoxQty, out dblBowlQty, out dblPceQty);
                            }
                            else
                            {
                                GMod.CalculateQtyToBox(dblmultiqty, intPackQty, out dblBoxQty, out dblPceQty);
                            }
                        }
                        else
                        {
                            dblBoxQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBoxQty.SelectedIndex]));
                            dblPceQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPceQty.SelectedIndex]));

                            if (GVar.IsBowlUse)
                            {
                                dblBowlQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBowlQty.SelectedIndex]));
                                GMod.CalculateBoxToQty(intPackQty, intBowlPackQty, dblBoxQty, dblBowlQty, dblPceQty, out dblmultiqty);
                            }
                            else
                            {
                                GMod.CalculateBoxToQty(intPackQty, dblBoxQty, dblPceQty, out dblmultiqty);
                            }
                        }

                        // isSpecialPrice comes from FnPrice's LastPriceKind, which is not set
                        // within this method. It is only passed on to GetAllDiscount.
                        bool isSpecialPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
                        // nVatYn is cast through sbyte to TaxType. The customer's vattype, read
                        // earlier, becomes the TaxCalculateType.
                        TaxType typeTax = (TaxType)(sbyte)nVatYn;
                        TaxCalculateType typeTaxCalc = (TaxCalculateType)nVatType;

                        // 여기서 DC 적용 전 기본 세금계산
                        FnPrice.GetAmtVatTot(Math.Round(dblmultiqty * price, GVar.ConfigDB.OptAmtDecNum, System.MidpointRounding.AwayFromZero), typeTax, typeTaxCalc, out amtSupply, out amtVat, out totalAmt, 0, m_bizMode);

                        // Dc 적용
                        if (cmbDC.SelectedIndex > 0 && chkApplyDC.IsChecked == true)
                        {
                            dcAmt = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDC.SelectedIndex]).ToString());
                            FnPrice.GetAmtVatTot(Math.Round(dblmultiqty * price, GVar.ConfigDB.OptAmtDecNum, System.MidpointRounding.AwayFromZero), typeTax, typeTaxCalc, out amtSupply, out amtVat, out totalAmt, dcAmt, m_bizMode);

                            pricetype = ProductTable.inputPriceType((int)ProductTable.PriceType.Discount, "", 0, BizMode.BOTH);
                        }
                        else
                        {
                            double priceOrDiscount = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, DateTime.Parse(strDealdate), nCcode, nPcode, dblDc, dblmultiqty, price, isSpecialPrice, totalAmt, out bool isApplyDirectPrice, false);

                            if (isApplyDirectPrice)
                            {
                                price = priceOrDiscount;
                                FnPrice.GetAmtVatTot(Math.Round(dblmultiqty * price, GVar.ConfigDB.OptAmtDecNum, System.MidpointRounding.AwayFromZero), typeTax, typeTaxCalc, out amtSupply, out amtVat, out totalAmt, 0, m_bizMode);
                            }
                            else
                            {
                                dcAmt = priceOrDiscount;
                                totalAmt = totalAmt - dcAmt;
                            }
                        }

                        // 합의단가
                        if (cmbSpecialprice.SelectedIndex > 1)
                        {
                            string strSpecial = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSpecialprice.SelectedIndex]).ToString();
                            if (strSpecial != string.Empty)
                            {
                                nSpecialPriceYn = int.Parse(strSpecial);
                            }
                            else
                            {
                                AddLog((i + 1).ToString() + Properties.Resources.Str04731);
                                dlgProgress.Close();
                                return false;
                            }
                        }

                        // The line stores the current nSeq and then increments it. With a starting
                        // value of 1, the first line gets 1 and the next line gets 2.
                        m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);
                        m_dtRowDet["tempmidx"] = nMidx;
                        m_dtRowDet["pname"] = strPname;
                        m_dtRowDet["pnorm"] = strPnorm;
                        m_dtRowDet["scode"] = nScode;
                        m_dtRowDet["seq"] = nSeq++;
                        m_dtRowDet["pcode"] = nPcode;
                        // When the customer's calculation type is zero tax and the line is
                        // normally taxed, the line is stored as ZERO_TAX. Every other combination
                        // keeps typeTax.
                        if (typeTaxCalc == TaxCalculateType.ZERO_TAX && typeTax == TaxType.NORMAL_TAX)
                        {
                            m_dtRowDet["tax_type"] = TaxType.ZERO_TAX;
                        }
                        else
                        {
                            m_dtRowDet["tax_type"] = typeTax;
                        }
                        m_dtRowDet["box_qty"] = dblBoxQty;
                        m_dtRowDet["bowl_qty"] = dblBowlQty;
                        m_dtRowDet["pce_qty"] = dblPceQty;
                        m_dtRowDet["qty"] = dblmultiqty;
                        m_dtRowDet["price"] = price;
                        m_dtRowDet["sup_amt"] = amtSupply;
                        m_dtRowDet["vat"] = amtVat;
                        m_dtRowDet["dc"] = dcAmt;
                        m_dtRowDet["tot_amt"] = totalAmt;
                        m_dtRowDet["special_price_yn"] = nSpecialPriceYn;
                        m_dtRowDet["remarks"] = strRemarks;
                        m_dtRowDet["gcode"] = nGcode;
                        m_dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
                        m_dtRowDet["data_updater"] = GVar.LoginUser.UserCode;
                        m_dtRowDet["charge_code"] = nChargeCode;

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            m_dtRowDet["box_price"] = boxprice;
                        }

                        m_dtRowDet["pricetype"] = pricetype;

                        // A mapped remarks column overwrites the line's remarks with this row's
                        // cell text, even though strRemarks was already set above.
                        if (cmbRemarks.SelectedIndex > 0)
                        {
                            strRemarks = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbRemarks.SelectedIndex]).ToString();
                            m_dtRowDet["remarks"] = strRemarks;
                        }

                        // On this path, delivery fields are length-checked before any are copied.
                        // The limits are 70 for the name, 7 for the zip code, 150 for the main
                        // address, 100 for the detail address, 20 for each phone number, 100 for
                        // the transport message, and 50 for the tracking and order numbers.
                        if (GVar.ConfigDB.AddonSaleDelivery)
                        {
                            // 배송 정보 길이 확인
                            string checkName = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_name.SelectedIndex]).ToString();
                            if (checkName.Length > 70)
                            {
                                AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str00520, 70, checkName.Length));
                                dlgProgress.Close();
                                return false;
                            }
                            string checkZipcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_zipcode.SelectedIndex]).ToString();
                            if (checkZipcode.Length > 7)
                            {
                                AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str02083, 7, checkZipcode.Length));
                                dlgProgress.Close();
                                return false;
                            }
                            string checkAddrM = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_m.SelectedIndex]).ToString();
                            if (checkAddrM.Length > 150)
                            {
                                AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str03689, 150, checkAddrM.Length));
                                dlgProgress.Close();
                                return false;
                            }
                            string checkAddrD = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_addr_d.SelectedIndex]).ToString();
                            if (checkAddrD.Length > 100)
                            {
                                AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str03691, 100, checkAddrD.Length));
                                dlgProgress.Close();
                                return false;
                            }
                            string checkTelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_telno.SelectedIndex]).ToString();
                            if (checkTelno.Length > 20)
                            {
                                AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str02294, 20, checkTelno.Length));
                                dlgProgress.Close();
                                return false;
                            }
                            string checkHpno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_consignee_hpno.SelectedIndex]).ToString();
                            if (checkHpno.Length > 20)
                            {
                                AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str02299, 20, checkHpno.Length));
                                dlgProgress.Close();
                                return false;
                            }
                            string checkTransportMsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_transport_msg.SelectedIndex]).ToString();
                            if (checkTransportMsg.Length > 100)
                            {
                                AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str00522, 100, checkTransportMsg.Length));
                                dlgProgress.Close();
                                return false;
                            }
                            string checkTrackingNumber = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_tracking_number.SelectedIndex]).ToString();
                            if (checkTrackingNumber.Length > 50)
                            {
                                AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str00519, 50, checkTrackingNumber.Length));
                                dlgProgress.Close();
                                return false;
                            }
                            string checkOrderno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_orderno.SelectedIndex]).ToString();
                            if (checkOrderno.Length > 50)
                            {
                                AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03963, Properties.Resources.Str00486, 50, checkOrderno.Length));
                                dlgProgress.Close();
                                return false;
                            }

                            // Delivery fields are copied only when their combo is above index 0,
                            // so an unmapped field is left as GetNewRow made it.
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
                            if (cmb_orderno.SelectedIndex > 0)
                            {
                                m_dtRowDet["orderno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_orderno.SelectedIndex]).ToString();
                            }
                        }

                        // 입력방식
                        m_dtRowDet["input_type"] = DataInputPath.EXCEL;
                    }

                    // Each dtCode row becomes one slip line, and a set sale yields one line per
                    // child. A null row or an nPcode of 0 takes the registration branch instead of
                    // reading product data.
                    foreach (DataRow dtRowCode in dtCode.Rows)
                    {
                        DataRow dtRow;
                        if (dtRowCode != null && nPcode != 0)
                        {
                            // 숨김 제품
                            if (GMod.ConvertToInt(dtRowCode["hidden"].ToString()) == 1)
                            {
                                AddLog(ImportErrorType.HIDDEN, i, null);
                                dlgProgress.Close();
                                return false;
                            }

                            // 여신 한도 확인
                            double checkQty = 0;
                            double checkAmt = 0;
                            if (cmbQty.SelectedIndex > 0)
                            {
                                string qtyText = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]).ToString();
                                if (qtyText != "")
                                {
                                    checkQty = GMod.ConvertToDouble(qtyText) * product_Qty;
                                }
                            }

                            if (checkQty == 0)
                                checkAmt = double.Parse(dtRowCode["saleprice"].ToString());
                            else
                                checkAmt = double.Parse(dtRowCode["saleprice"].ToString()) * checkQty;

                            // Only sale mode checks the credit limit, against the balance read
                            // from the customer row. Going over the limit closes the dialog and
                            // stops the run without a log line here.
                            if (m_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(m_dtRowCust, (double)m_dtRowCust["cur_baln"], checkAmt, false))
                            {
                                dlgProgress.Close();
                                return false;
                            }

                            // A set child replaces the code, name and norm with its own, and
                            // child_qty goes into dblQty, which multiplies the quantity later.
                            // nPcode now refers to the child for the rest of this iteration.
                            if (setRowCount > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                            {
                                nPcode = (int)dtRowCode["pcode"];
                                strPname = dtRowCode["name"].ToString();
                                dblQty = (double)dtRowCode["child_qty"];
                                strPnorm = dtRowCode["norm"].ToString();
                            }
                            else if (strPname == string.Empty)
                            {
                                strPname = GVar.Db.ExecuteScalar(" SELECT name  FROM product_m WHERE code = " + nPcode.ToString(), false);
                            }

                            // A norm that is still missing is read from product_m by code. The
                            // name was handled the same way just above for non-set lines.
                            if (strPnorm == string.Empty)
                            {
                                strPnorm = GVar.Db.ExecuteScalar(" SELECT norm  FROM product_m WHERE code = " + nPcode.ToString(), false);
                            }

                            // Pack sizes and stored prices come from the found row. buyPrice
                            // becomes the buy-mode price, and salePrice is used unless a sale
                            // price column replaces it below.
                            intPackQty = int.Parse(dtRowCode["packqty"].ToString());
                            intBowlPackQty = int.Parse(dtRowCode["bowlpackqty"].ToString());
                            buyPrice = double.Parse(dtRowCode["buyprice"].ToString());
                            salePrice = double.Parse(dtRowCode["saleprice"].ToString());
                            double basePrice = double.Parse(dtRowCode["baseprice"].ToString());
                            nVatYn = int.Parse(dtRowCode["tax_yn"].ToString());
                            // dtRow is the row later handed to UpdateProduct: the query row here,
                            // or the newly inserted product row in the branch below.
                            dtRow = dtRowCode;
                        }
                        else
                        {
                            // This branch registers a product the same way as the path above,
                            // except that remarks are not length-checked. The line is then built
                            // by the shared code after this if/else.
                            if (strprod_cate2_name != "")
                            {
                                strQuery = string.Format("SELECT code FROM product_category WHERE lv = 2 AND name = '{0}'", strprod_cate2_name);
                                nprod_cate2_code = (GMod.ConvertToInt(GVar.Db.ExecuteScalar(strQuery, false)));
                            }
                            if (nprod_cate2_code == 0)
                            {
                                strQuery = "SELECT MIN(code)  FROM product_category WHERE lv = 2 ";
                                nprod_cate2_code = (GMod.ConvertToInt(GVar.Db.ExecuteScalar(strQuery, false)));
                            }

                            int nTaxYn = 1;
                            if (cmbVat.SelectedIndex > 0)
                            {
                                string checkBuytax = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbVat.SelectedIndex]).ToString();

                                // 과세/면세 코드에서 벗어날 경우 오류
                                if (checkBuytax != "")
                                {
                                    if (checkBuytax == "0" || checkBuytax == "1")
                                    {
                                        nTaxYn = GMod.ConvertToInt(checkBuytax);
                                        nVatYn = nTaxYn;
                                    }
                                    else
                                    {
                                        AddLog((i + 1).ToString() + string.Format(Properties.Resources.Str03960, Properties.Resources.Str00113));
                                        dlgProgress.Close();
                                        return false;
                                    }
                                }
                            }

                            if (cmbRemarks.SelectedIndex > 0)
                            {
                                strRemarks = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbRemarks.SelectedIndex]).ToString();
                            }

                            ProductTable cltProductM = new ProductTable(GVar.Db);

                            cltProductM.LoadDataTable(out DataTable dtData, "-1");
                            cltProductM.GetNewRow(dtData);
                            dtData.Rows[0]["code2"] = strCode2;

                            // 신규제품옵션 
                            if (nPcode == -1)
                                dtData.Rows[0]["code1"] = string.Empty;
                            else
                                dtData.Rows[0]["code1"] = nPcode;

                            if (code1 != "")
                                dtData.Rows[0]["code1"] = code1;

                            if (dtData.Rows[0]["code1"].ToString().Equals(string.Empty) || dtData.Rows[0]["code1"].ToString().Equals("0"))
                            {
                                dtData.Rows[0]["code1"] = cltProductM.GetNewCode();
                            }

                            if (code1.Equals(string.Empty))
                            {
                                code1 = dtData.Rows[0]["code1"].ToString();
                            }

                            dtData.Rows[0]["pce_bcode1"] = strBarcode;
                            dtData.Rows[0]["name"] = strPname;
                            dtData.Rows[0]["norm"] = strPnorm;
                            dtData.Rows[0]["unit"] = strUnit;
                            dtData.Rows[0]["prod_cate_code"] = nprod_cate2_code;
                            dtData.Rows[0]["tax_yn"] = nTaxYn;
                            dtData.Rows[0]["stock_mng_yn"] = true;
                            dtData.Rows[0]["remarks"] = strRemarks;
                            dtData.Rows[0]["acnt_code_sale"] = "40100";
                            dtData.Rows[0]["acnt_code_buy"] = "14600";

                            if (!cltProductM.InsertRow(dtData.Rows[0], true))
                            {
                                dlgProgress.Close();
                                return false;
                            }

                            // 신규제품옵션
                            if (nPcode == -1)
                                nPcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + dtData.Rows[0]["code1"].ToString() + "'"));
                            else
                                nPcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + code1 + "'"));

                            dtRow = dtData.Rows[0];
                            AddLog((i + 1).ToString() + Properties.Resources.Str04609 + nPcode.ToString() + " " + strPname + " " + strPnorm);
                        }

                        // 보관처
                        if (chkShowSName.IsChecked == false)
                        {
                            nScode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());
                        }
                        else
                        {
                            var sname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbScode.SelectedIndex]).ToString();

                            // DB에 보관처명으로 확인되는지 / 보관처코드로 확인되는지
                            string column = string.Empty;

                            strQuery = "SELECT s.code FROM storehouses AS s INNER JOIN office_x_storehouse AS x ON x.scode = s.code WHERE ";

                            // 보관처명
                            if (cmbStoreType.SelectedIndex == 0)
                            {
                                column = "name";
                                strQuery += column + " = '" + GVar.Db.AddSlashes(sname) + "' AND x.ocode = " + GVar.LoginUser.OfficeCode.ToString();

                                string tempScode = GVar.Db.ExecuteScalar(strQuery);
                                if (tempScode != "")
                                    nScode = GMod.ConvertToInt(tempScode);
                            }
                            // 보관처코드
                            else
                            {
                                column = "code";

                                int parsedCode = -1;
                                if (int.TryParse(sname, out parsedCode))
                                {
                                    strQuery += column + " = " + sname + " AND x.ocode = " + GVar.LoginUser.OfficeCode.ToString();

                                    string tempScode = GVar.Db.ExecuteScalar(strQuery);
                                    if (tempScode != "")
                                        nScode = GMod.ConvertToInt(tempScode);
                                }
                            }
                        }

                        if (nScode == -1 || nScode == 0)
                        {
                            AddLog((i + 1).ToString() + Properties.Resources.Str04730);
                            dlgProgress.Close();
                            return false;
                        }

                        double dblBoxQty = 0;
                        double dblBowlQty = 0;
                        double dblPceQty = 0;

                        if (cmbQty.SelectedIndex > 0)
                        {
                            var qtyCell = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]).ToString();
                            if (qtyCell != "")
                            {
                                dblmultiqty = GMod.ConvertToDouble(qtyCell)*product_Qty;
                            }
                        }

                        // Unlike the registration path, a count combo at index 0 leaves that count
                        // at 0 before CalculateBoxToQty rebuilds the total.
                        if (chkBoxOrQty.IsChecked == false)
                        {
                            if (GVar.IsBowlUse)
                            {
                                GMod.CalculateQtyToBox(dblmultiqty, intPackQty, intBowlPackQty, out dblBoxQty, out dblBowlQty, out dblPceQty);
                            }
                            else
                            {
                                GMod.CalculateQtyToBox(dblmultiqty, intPackQty, out dblBoxQty, out dblPceQty);
                            }
                        }
                        else
                        {
                            if (cmbBoxQty.SelectedIndex != 0)
                            {
                                dblBoxQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBoxQty.SelectedIndex]));
                            }
                            if (cmbPceQty.SelectedIndex != 0)
                            {
                                dblPceQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPceQty.SelectedIndex]));
                            }

                            // 예외 계산 (예) 박스에 본품 10 + 낱개 5 와 같이 예외적으로 구성된 제품매핑계산)
                            if (GVar.IsBowlUse)
                            {
                                if (cmbBowlQty.SelectedIndex != 0)
                                {
                                    dblBowlQty = Convert.ToInt32(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBowlQty.SelectedIndex]));
                                }
                                GMod.CalculateBoxToQty(intPackQty, intBowlPackQty, dblBoxQty, dblBowlQty, dblPceQty, out dblmultiqty);
                            }
                            else
                            {
                                GMod.CalculateBoxToQty(intPackQty, dblBoxQty, dblPceQty, out dblmultiqty);
                            }
                        }

                        // 제품세트구성의 경우
                        if (setRowCount > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                        {
                            dblmultiqty = dblmultiqty * dblQty;
                        }

                        double amtSupply = 0;
                        double amtVat = 0;
                        double price = 0;
                        double dcAmt = 0;
                        double boxprice = 0;
                        string pricetype = string.Empty;

                        // 매출단가
                        if (cmbSalePrice.SelectedIndex > 0)
                        {
                            // 세트품목이 아니라면 
                            if (!(setRowCount > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE))
                            {
                                // The same proportional split and division by quantity as on the
                                // registration path, so several entries share the row's sale price
                                // by their [2] values.
                                salePrice = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSalePrice.SelectedIndex]).ToString());

                                if (codeAndQuantities.Count > 1)
                                {
                                    salePrice = Math.Round(Convert.ToDouble(csv_row[2]) / totalBuyprice * salePrice);
                                }

                                // 제품수량에 따른 제품단가 계산
                                salePrice = Math.Round(salePrice / dblmultiqty);

                                if (salePrice.Equals(double.NaN))
                                {
                                    salePrice = 0;
                                }
                            }
                        }

                        // 제품 정보 최신화
                        UpdateProduct(dtRow, nPcode, i, salePrice);
                        pricetype = ProductTable.inputPriceType((int)ProductTable.PriceType.Manual, "엑셀", 0, BizMode.BOTH);

                        // 단가조건
                        // [박스단가]가 선택되었고 매출단가가 없으면 0으로 저장 / 매출단가가 있으면 매출단가 가져오기
                        if (GVar.ConfigDB.AddonBoxPrice == true)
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

                        // [박스단가]가 선택된 경우에는 엑셀에서 박스단가 값(price) 가져오기
                        if (GVar.ConfigDB.AddonBoxPrice == true && cmbBox_price.SelectedIndex > 0)
                        {
                            boxprice = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBox_price.SelectedIndex]).ToString());
                            // 다른 단가 조건값과 동일하게 저장되도록 (150 -> 1.5)
                            if (boxprice > 0)
                            {
                                if (intPackQty > 0 && dblmultiqty > 0)
                                {
                                    // Here the box price is first rounded to four decimals, and
                                    // the base amount below is computed from that. Afterwards the
                                    // price is rounded again to OptPriceDecNum, so the stored
                                    // price follows the configured decimals.
                                    price = Math.Round(boxprice / intPackQty, 4, System.MidpointRounding.AwayFromZero);
                                }
                                else
                                    price = boxprice;
                            }
                        }

                        bool isSpecialPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
                        TaxType typeTax = (TaxType)(sbyte)nVatYn;
                        TaxCalculateType typeTaxCalc = (TaxCalculateType)nVatType;

                        // 여기서 DC 적용 전 기본 세금계산
                        FnPrice.GetAmtVatTot(Math.Round(dblmultiqty * price, GVar.ConfigDB.OptAmtDecNum, System.MidpointRounding.AwayFromZero), typeTax, typeTaxCalc, out amtSupply, out amtVat, out totalAmt, 0, m_bizMode);

                        if (GVar.ConfigDB.AddonBoxPrice && cmbBox_price.SelectedIndex > 0 && boxprice > 0 && intPackQty > 0)
                        {
                            price = Math.Round(boxprice / intPackQty, GVar.ConfigDB.OptPriceDecNum, System.MidpointRounding.AwayFromZero);
                        }

                        // Dc 적용
                        if (cmbDC.SelectedIndex > 0 && chkApplyDC.IsChecked == true)
                        {
                            dcAmt = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDC.SelectedIndex]).ToString());
                            FnPrice.GetAmtVatTot(Math.Round(dblmultiqty * price, GVar.ConfigDB.OptAmtDecNum, System.MidpointRounding.AwayFromZero), typeTax, typeTaxCalc, out amtSupply, out amtVat, out totalAmt, dcAmt, m_bizMode);
                        }
                        else
                        {
                            double priceOrDiscount = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, DateTime.Parse(strDealdate), nCcode, nPcode, dblDc, dblmultiqty, price, isSpecialPrice, totalAmt, out bool isApplyDirectPrice, false);

                            if (isApplyDirectPrice)
                            {
                                price = priceOrDiscount;
                                FnPrice.GetAmtVatTot(Math.Round(dblmultiqty * price, GVar.ConfigDB.OptAmtDecNum, System.MidpointRounding.AwayFromZero), typeTax, typeTaxCalc, out amtSupply, out amtVat, out totalAmt, 0, m_bizMode);
                                pricetype = ProductTable.inputPriceType((int)ProductTable.PriceType.Discount, "", 0, BizMode.BOTH);
                            }
                            else
                            {
                                dcAmt = priceOrDiscount;
                                totalAmt = totalAmt - dcAmt;
                            }
                        }

                        // 합의단가
                        if (cmbSpecialprice.SelectedIndex > 1)
                        {
                            string strSpecial = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSpecialprice.SelectedIndex]).ToString();
                            if (strSpecial != string.Empty)
                            {
                                nSpecialPriceYn = int.Parse(strSpecial);
                            }
                            else
                            {
                                AddLog((i + 1).ToString() + Properties.Resources.Str04731);
                                dlgProgress.Close();
                                return false;
                            }
                        }

                        // The detail fields are filled exactly as on the registration path,
                        // including the post-increment of nSeq and the zero-tax override.
                        m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);
                        m_dtRowDet["tempmidx"] = nMidx;
                        m_dtRowDet["pname"] = strPname;
                        m_dtRowDet["pnorm"] = strPnorm;
                        m_dtRowDet["scode"] = nScode;
                        m_dtRowDet["seq"] = nSeq++;
                        m_dtRowDet["pcode"] = nPcode;
                        if (typeTaxCalc == TaxCalculateType.ZERO_TAX && typeTax == TaxType.NORMAL_TAX)
                        {
                            m_dtRowDet["tax_type"] = TaxType.ZERO_TAX;
                        }
                        else
                        {
                            m_dtRowDet["tax_type"] = typeTax;
                        }
                        m_dtRowDet["box_qty"] = dblBoxQty;
                        m_dtRowDet["bowl_qty"] = dblBowlQty;
                        m_dtRowDet["pce_qty"] = dblPceQty;
                        m_dtRowDet["qty"] = dblmultiqty;
                        m_dtRowDet["price"] = price;
                        m_dtRowDet["sup_amt"] = amtSupply;
                        m_dtRowDet["vat"] = amtVat;
                        m_dtRowDet["dc"] = dcAmt;
                        m_dtRowDet["tot_amt"] = totalAmt;
                        m_dtRowDet["special_price_yn"] = nSpecialPriceYn;
                        m_dtRowDet["remarks"] = strRemarks;
                        m_dtRowDet["gcode"] = nGcode;
                        m_dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
                        m_dtRowDet["data_updater"] = GVar.LoginUser.UserCode;
                        m_dtRowDet["charge_code"] = nChargeCode;

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            m_dtRowDet["box_price"] = boxprice;
                        }

                        m_dtRowDet["pricetype"] = pricetype;

                        // On the found-product branch strRemarks may still be empty, so a mapped
                        // remarks column puts this row's cell text on the line.
                        if (cmbRemarks.SelectedIndex > 0)
                        {
                            strRemarks = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbRemarks.SelectedIndex]).ToString();
                            m_dtRowDet["remarks"] = strRemarks;
                        }

                        // This path copies delivery fields without the length checks applied on
                        // the registration path.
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
                            if (cmb_orderno.SelectedIndex > 0)
                            {
                                m_dtRowDet["orderno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_orderno.SelectedIndex]).ToString();
                            }
                        }

                        // 유통기한
                        if (GVar.ConfigDB.AddonExpriation && cmb_expriation_date.SelectedIndex > 0)
                        {
                            // 매입은 제품의 유통기한 설정에 따라 날짜 셋팅
                            if (m_bizMode == BizMode.BUY)
                            {
                                DateTime expdate = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_expriation_date.SelectedIndex]).ToString());

                                if (GMod.ConvertToInt(dtRowCode["expriation_yn"]) == 1 && GMod.ConvertToInt(dtRowCode["expriation_type"]) == 1)
                                {
                                    expdate = expdate.AddDays(GMod.ConvertToDouble(dtRowCode["expriation_day"]));
                                }
                                m_dtRowDet["expriation_date"] = expdate.ToString("yyyy-MM-dd");
                            }
                            else if (m_bizMode == BizMode.SALE)
                            {
                                // 매출은 excel값 저장 후 -> 매출확정에서 제품 정보에 따른 기간 적용 여부에 따라 값 결정
                                m_dtRowDet["expriation_excel"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_expriation_date.SelectedIndex]).ToString();
                            }
                        }

                        // LOT관리 (검색필터에서만 확인 가능)
                        if (GVar.ConfigDB.AddonLotManage && cmb_lot_code.SelectedIndex > 0)
                        {
                            // The lot code is copied as text when the lot add-on is on and a
                            // column is mapped. No check against product_m's lot flag is made
                            // here.
                            m_dtRowDet["lot_code"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb_lot_code.SelectedIndex]).ToString();
                        }

                        // 매출원가
                        if (m_bizMode == BizMode.SALE)
                        {
                            // Sale lines get cost_self from SaleDetTable.selectBuyprice for the
                            // line's product and the login office. Buy lines leave it unset.
                            SaleDetTable cltSaleDetTable = new SaleDetTable(GVar.Db, BizMode.SALE);
                            m_dtRowDet["cost_self"] = cltSaleDetTable.selectBuyprice(Convert.ToInt32(nPcode), GVar.LoginUser.OfficeCode);
                        }

                        // 입력방식
                        m_dtRowDet["input_type"] = DataInputPath.EXCEL;
                    }
                }
            }

            // Reached only when every row in the range has passed. The dialog is closed here,
            // because each early return closes it itself.
            dlgProgress.Close();
            // valid is never changed, so reaching this point means every row passed.
            return valid;
        }
    }
}
