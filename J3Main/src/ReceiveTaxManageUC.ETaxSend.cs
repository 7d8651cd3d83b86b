/*
 * Prepares and sends electronic tax invoices for the rows selected in this control's grids.
 * ETax_Validate checks the supplier row, an optional registration-status lookup and the dates,
 * then checks each selected customer through ETax_Validate_Cust, which can let the user pick other
 * invoice contacts. GetEtaxSql builds a query that returns one row per detail line, with the
 * master, customer and office columns repeated on each row. GetEtaxTable reshapes such rows into
 * the sending layout, and GetEtaxChangeDisPlayTable and GetEtaxChangeTable produce a typed display
 * copy and a negated change copy. ETax_Send and ETaxChange_Send pass the finished table to
 * ModETax_OpenNet and, on success, update sale_tax_m or call SaveAutoMinusTax. The m_bSelectEtax,
 * m_bSelectEtaxMast and m_bSelectEtaxDet flags and the m_sEtaxMast and m_sEtaxDet arrays are
 * shared state: validation writes them and GetEtaxSql reads them.
 */
using System;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Data;
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.BaseClasses;
using System.Printing;
using System.Media;
using System.Windows.Threading;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;

namespace J3Main
{
    public partial class ReceiveTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Copies each source row into a new table whose schema comes from the display query. Write
        /// and deal dates in yyyyMMdd text become DateTime values, and amount text becomes doubles,
        /// so the result has typed columns.
        /// </summary>
        private System.Data.DataTable GetEtaxChangeDisPlayTable(System.Data.DataTable _mDtTable)
        {
            System.Data.DataTable tmpdt = null;
            string Sql = string.Empty;

            Sql = ModETax_OpenNet.Get_EtaxDisPlaySql();
            tmpdt = GVar.Db.GetDataTable(Sql);

            if (tmpdt != null)
            {
                // The added writedate and dealdate columns hold DateTime values; Add throws if the
                // query result already has columns with these names.
                DataColumn dtwriteColumn = new DataColumn("writedate", typeof(System.DateTime));
                tmpdt.Columns.Add(dtwriteColumn);
                DataColumn dtdealColumn = new DataColumn("dealdate", typeof(System.DateTime));
                tmpdt.Columns.Add(dtdealColumn);
            }
            // The fetched row at index 0 is removed before new rows are appended; the query must
            // return at least one row or RemoveAt throws.
            tmpdt.Rows.RemoveAt(0);

            for (int i = 0; i < _mDtTable.Rows.Count; i++)
            {
                System.Data.DataRow tmpRow = _mDtTable.Rows[i];
                System.Data.DataRow dr0 = tmpdt.NewRow();

                dr0["midx"] = tmpRow["midx"].ToString();
                dr0["pubcode"] = tmpRow["pubcode"].ToString();
                // writedate must be exactly eight digits in year, month, day order or ParseExact
                // throws; InvariantCulture keeps the parse independent of the PC's culture
                // settings.
                dr0["writedate"] = DateTime.ParseExact(tmpRow["writedate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                dr0["tax_type"] = tmpRow["tax_type"].ToString();
                dr0["recved_yn"] = tmpRow["recved_yn"].ToString();
                dr0["remarks_m"] = tmpRow["remarks_m"].ToString();
                // double.Parse uses the current culture and throws on empty or non-numeric text,
                // so every amount column in the source must hold a number.
                dr0["sup_amt_sum"] = double.Parse(tmpRow["sup_amt_sum"].ToString());
                dr0["vat_sum"] = double.Parse(tmpRow["vat_sum"].ToString());
                dr0["apptaxcode"] = tmpRow["apptaxcode"];
                dr0["changereason"] = tmpRow["changereason"].ToString();

                dr0["o_comp_sn"] = tmpRow["o_comp_sn"].ToString();
                dr0["o_sub_comp_sn"] = tmpRow["o_sub_comp_sn"].ToString();
                dr0["o_ceo_name"] = tmpRow["o_ceo_name"].ToString();
                dr0["o_comp_name"] = tmpRow["o_comp_name"].ToString();
                dr0["o_biz_status"] = tmpRow["o_biz_status"].ToString();
                dr0["o_biz_item"] = tmpRow["o_biz_item"].ToString();
                dr0["o_addr"] = tmpRow["o_addr"].ToString();
                dr0["o_tax_charge_name"] = tmpRow["o_tax_charge_name"].ToString();
                dr0["o_tax_charge_hpno"] = tmpRow["o_tax_charge_hpno"].ToString();
                dr0["o_tax_charge_email"] = tmpRow["o_tax_charge_email"].ToString();

                dr0["c_comp_sn"] = tmpRow["c_comp_sn"].ToString();
                // For a single-customer run the sub business number comes from the field s_SubComp
                // instead of the source row, the same choice GetEtaxTable makes.
                if (m_bSingleCust_yn == true)
                {
                    dr0["c_sub_comp"] =  s_SubComp;
                }
                else
                {
                    dr0["c_sub_comp"] = tmpRow["c_sub_comp"].ToString();
                }
                dr0["c_ceo_name"] = tmpRow["c_ceo_name"].ToString();
                dr0["c_comp_name"] = tmpRow["c_comp_name"].ToString();
                dr0["c_biz_status"] = tmpRow["c_biz_status"].ToString();
                dr0["c_biz_item"] = tmpRow["c_biz_item"].ToString();
                dr0["c_addr"] = tmpRow["c_addr"].ToString();
                dr0["c_tax_charge_name"] = tmpRow["c_tax_charge_name"].ToString();
                dr0["c_tax_charge_hpno"] = tmpRow["c_tax_charge_hpno"].ToString();
                dr0["c_tax_charge_email"] = tmpRow["c_tax_charge_email"].ToString();
                dr0["c_tax_charge_name2"] = tmpRow["c_tax_charge_name2"].ToString();
                dr0["c_tax_charge_hpno2"] = tmpRow["c_tax_charge_hpno2"].ToString();
                dr0["c_tax_charge_email2"] = tmpRow["c_tax_charge_email2"].ToString();

                dr0["seq"] = tmpRow["seq"].ToString();
                // An empty dealdate leaves the new column as DBNull instead of reaching
                // ParseExact; writedate has no such guard.
                if (tmpRow["dealdate"].ToString() != "")
                {
                    dr0["dealdate"] = DateTime.ParseExact(tmpRow["dealdate"].ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                }
                dr0["pname"] = tmpRow["pname"].ToString();
                dr0["pnorm"] = tmpRow["pnorm"].ToString();
                dr0["unit"] = tmpRow["unit"].ToString();
                dr0["qty"] = double.Parse(tmpRow["qty"].ToString());
                dr0["price"] = double.Parse(tmpRow["price"].ToString());
                dr0["sup_amt"] = double.Parse(tmpRow["sup_amt"].ToString());
                dr0["vat"] = double.Parse(tmpRow["vat"].ToString());
                dr0["remarks_d"] = tmpRow["remarks_d"].ToString();
                tmpdt.Rows.Add(dr0);
            }
            return tmpdt;
        }

        /// <summary>
        /// Turns the source rows into a change invoice in place. tmpdt refers to the same table as
        /// _mDtTable, so the caller's rows are edited and that same table is returned. It returns
        /// null when a tax type prefix is not recognized.
        /// </summary>
        private System.Data.DataTable GetEtaxChangeTable(System.Data.DataTable _mDtTable)
        {
            System.Data.DataTable tmpdt = null;
            tmpdt = _mDtTable;

            for (int i = 0; i < _mDtTable.Rows.Count; i++)
            {
                System.Data.DataRow tmpRow = _mDtTable.Rows[i];
                System.Data.DataRow prRow = tmpdt.Rows[i];

                // Every row receives the same midx and the same change reason, approval and date,
                // taken from the form fields.
                prRow["midx"] = m_midx_change;
                prRow["changereason"] = m_sTaxCngReason;
                prRow["changebillappv"] = m_sTaxCngAPPV;
                prRow["changebilldate"] = m_sTaxCngDate;

                // m_sOriginTaxtype keeps the first two characters of the row's tax type, and after
                // the loop it holds the last row's value. GetEtaxTable reads it for change reasons
                // 05 and 01. tax_type must be at least four characters long or Substring throws.
                m_sOriginTaxtype = tmpRow["tax_type"].ToString().Substring(0, 2);
                // The first two characters choose the new prefix and the next two are kept, so
                // 0105 becomes 0205 and 0312 becomes 0412; codes already starting with 02 or 04
                // keep their prefix.
                if (tmpRow["tax_type"].ToString().Substring(0, 2) == "01" || tmpRow["tax_type"].ToString().Substring(0, 2) == "02")
                {
                    //과세 전자세금계산서
                    prRow["tax_type"] = "02" + tmpRow["tax_type"].ToString().Substring(2, 2);
                }
                else if (tmpRow["tax_type"].ToString().Substring(0, 2) == "03" || tmpRow["tax_type"].ToString().Substring(0, 2) == "04")
                {
                    //영세 전자세금계산서
                    prRow["tax_type"] = "04" + tmpRow["tax_type"].ToString().Substring(2, 2);
                }
                else
                {
                    // Rows processed before the one with an unknown prefix stay changed, because
                    // every edit goes straight into the caller's table.
                    System.Windows.MessageBox.Show(Properties.Resources.Str06065 + "\n\ntax_type = " + tmpRow["tax_type"].ToString().Substring(0, 2), Properties.Resources.Str01055);
                    return null;
                }

                // Totals and line values are negated and stored back as text, so a supply amount
                // of 15000 becomes -15000 and a quantity of 3 becomes -3; price is negated as
                // well.
                prRow["sup_amt_sum"] = (-1.0 * double.Parse(prRow["sup_amt_sum"].ToString())).ToString();
                prRow["vat_sum"] = (-1.0 * double.Parse(prRow["vat_sum"].ToString())).ToString();

                prRow["qty"] = (-1.0 * double.Parse(prRow["qty"].ToString())).ToString();
                prRow["price"] = (-1.0 * double.Parse(prRow["price"].ToString())).ToString();
                prRow["sup_amt"] = (-1.0 * double.Parse(prRow["sup_amt"].ToString())).ToString();
                prRow["vat"] = (-1.0 * double.Parse(prRow["vat"].ToString())).ToString();
            }
            return tmpdt;
        }

        /// <summary>
        /// Builds the sending table. It makes one output row per source detail row, or at most four
        /// rows when m_bchkEtaxType is set. The first pass copies header values from the matching
        /// source row, and a second pass fills the line values.
        /// </summary>
        private System.Data.DataTable GetEtaxTable(System.Data.DataTable _mDtTable)
        {
            string Sql = string.Empty;
            int Actcnt = 0;
            string l_dealdateERP = string.Empty;
            string l_pnameERP = string.Empty;
            string l_pnormERP = string.Empty;
            string l_unitERP = string.Empty;
            string l_qty = string.Empty;
            string l_price = string.Empty;
            string l_supamt = string.Empty;
            string l_vat = string.Empty;
            string l_remarkd = string.Empty;
            string l_supamtsum = string.Empty;
            string l_vatsum = string.Empty;
            string ctaxsaupno = string.Empty;
            System.Data.DataTable tmpdt = null;

            Sql = ModETax_OpenNet.Get_EtaxSql();

            if (tmpdt != null) tmpdt.Dispose();
            tmpdt = GVar.Db.GetDataTable(Sql);
            // The fetched row at index 0 is removed before new rows are added; the query must
            // return at least one row or RemoveAt throws.
            tmpdt.Rows.RemoveAt(0);
            Actcnt = _mDtTable.Rows.Count;
            // With m_bchkEtaxType set, the output is capped at four rows: six source rows give
            // Actcnt 4, and three give 3.
            if (m_bchkEtaxType == true)
            {
                if (Actcnt < 4)
                {
                    Actcnt = _mDtTable.Rows.Count;
                }
                else
                {
                    Actcnt = 4;
                }
            }

            // Both totals are computed over all source rows before any capping, so every output
            // row carries the full invoice totals even when lines are merged.
            l_supamtsum = _mDtTable.Compute("sum(sup_amt)", "").ToString();
            l_vatsum = _mDtTable.Compute("sum(vat)", "").ToString();

            for (int i = 0; i < Actcnt; i++)
            {
                System.Data.DataRow tmpRow = _mDtTable.Rows[i];
                System.Data.DataRow prRow = tmpdt.NewRow();

                prRow["midx"] = tmpRow["midx"].ToString();
                prRow["pubcode"] = "";
                // writedate text must parse under the current culture; it goes back out as
                // yyyyMMdd text, the reverse of the DateTime form GetEtaxChangeDisPlayTable
                // produces.
                prRow["writedate"] = Convert.ToDateTime(tmpRow["writedate"].ToString()).ToString("yyyyMMdd");
                // For change invoices with reason 05 or 01, the tax type comes from
                // m_sOriginTaxtype, the two-character prefix GetEtaxChangeTable saves, instead of
                // the row's own tax_type. tax_type_real keeps the code that was passed to
                // GetTaxTypeCode.
                if (m_bTaxKindChange == true)
                {
                    if (m_sTaxCngReason == "05" || m_sTaxCngReason == "01")
                    {
                        prRow["tax_type"] = ModETax_OpenNet.GetTaxTypeCode(m_sOriginTaxtype, m_bTaxKindChange);
                        prRow["tax_type_real"] = m_sOriginTaxtype;
                    }
                    else
                    {
                        prRow["tax_type"] = ModETax_OpenNet.GetTaxTypeCode(tmpRow["tax_type"].ToString(), m_bTaxKindChange);
                        prRow["tax_type_real"] = tmpRow["tax_type"].ToString();
                    }
                }
                else
                {
                    prRow["tax_type"] = ModETax_OpenNet.GetTaxTypeCode(tmpRow["tax_type"].ToString(), m_bTaxKindChange);
                    prRow["tax_type_real"] = tmpRow["tax_type"].ToString();
                }

                prRow["recved_yn"] = tmpRow["recved_yn"].ToString();     //영수-01 청구-02
                prRow["remarks_m"] = tmpRow["remarks_m"].ToString();
                prRow["sup_amt_sum"] = l_supamtsum;
                prRow["vat_sum"] = l_vatsum;
                // apptaxcode is midx with a T or F suffix that records whether SMS sending was
                // ticked; for example, midx 123 gives 123T.
                if (m_bchkSMS == true)
                {
                    prRow["apptaxcode"] = tmpRow["midx"].ToString() + "T";
                }
                else
                {
                    prRow["apptaxcode"] = tmpRow["midx"].ToString() + "F";
                }
                prRow["o_comp_sn"] = tmpRow["o_comp_sn"].ToString();            //공급자 사업자번호
                prRow["o_sub_comp_sn"] = tmpRow["o_sub_comp_sn"].ToString();    
                prRow["o_ceo_name"] = tmpRow["o_ceo_name"].ToString();          //대표자성명
                prRow["o_comp_name"] = tmpRow["o_comp_name"].ToString();        //상호명
                prRow["o_biz_status"] = tmpRow["o_biz_status"].ToString();      //업태
                prRow["o_biz_item"] = tmpRow["o_biz_item"].ToString();          //종목
                prRow["o_addr"] = tmpRow["o_addr"].ToString();                  //주소
                prRow["o_tax_charge_name"] = tmpRow["o_tax_charge_name"].ToString();        //담당자성명
                prRow["o_tax_charge_hpno"] = tmpRow["o_tax_charge_hpno"].ToString();        //담당자전화번호
                prRow["o_tax_charge_email"] = tmpRow["o_tax_charge_email"].ToString();      //담당자이메일

                prRow["c_comp_sn"] = tmpRow["c_comp_sn"].ToString();            //공급받는자 사업자번호
                if (m_bSingleCust_yn == true)
                {
                    prRow["c_sub_comp"] = s_SubComp;    //종사업자번호
                }
                else
                {
                    prRow["c_sub_comp"] = tmpRow["c_sub_comp"].ToString();    //종사업자번호
                }
                prRow["c_ceo_name"] = tmpRow["c_ceo_name"].ToString();          //대표자성명
                prRow["c_comp_name"] = tmpRow["c_comp_name"].ToString();        //상호명
                prRow["c_biz_status"] = tmpRow["c_biz_status"].ToString();      //업태
                prRow["c_biz_item"] = tmpRow["c_biz_item"].ToString();          //종목
                prRow["c_addr"] = tmpRow["c_addr"].ToString();                  //주소
                prRow["c_tax_charge_name"] = tmpRow["c_tax_charge_name"].ToString();        //담당자성명
                prRow["c_tax_charge_hpno"] = tmpRow["c_tax_charge_hpno"].ToString();        //담당자전화번호
                prRow["c_tax_charge_email"] = tmpRow["c_tax_charge_email"].ToString();      //담당자이메일
                prRow["c_tax_charge_name2"] = tmpRow["c_tax_charge_name2"].ToString();      //실무자성명
                prRow["c_tax_charge_hpno2"] = tmpRow["c_tax_charge_hpno2"].ToString();      //실무자전화번호
                prRow["c_tax_charge_email2"] = tmpRow["c_tax_charge_email2"].ToString();    //실무자이메일

                // Change fields are filled only for change invoices; otherwise they are set to
                // empty text rather than left as DBNull.
                if (m_bTaxKindChange == true)
                {
                    prRow["changereason"] = m_sTaxCngReason;
                    prRow["changebilldate"] = m_sTaxCngDate;
                    prRow["changebillappv"] = m_sTaxCngAPPV;
                    prRow["remarks_m"] = tmpRow["remarks_m"].ToString();
                }
                else
                {
                    prRow["changereason"] = "";
                    prRow["changebilldate"] = "";
                    prRow["changebillappv"] = "";
                }
                tmpdt.Rows.Add(prRow);
            }
            // Line values go into the rows built above by position, so output row i pairs with
            // source row i, except for the merged fourth row.
            for (int i = 0; i < _mDtTable.Rows.Count; i++)
            {
                System.Data.DataRow tmpRow = _mDtTable.Rows[i];

                if (m_bchkEtaxType == true)
                {
                    // Under the cap, the first three source lines are copied unchanged into output
                    // rows 0 to 2.
                    if (i < 3)
                    {
                        System.Data.DataRow prRow = tmpdt.Rows[i];
                        prRow["seq"] = tmpRow["seq"].ToString();
                        prRow["dealdate"] = Convert.ToDateTime(tmpRow["dealdate"].ToString()).ToString("yyyyMMdd");
                        prRow["pname"] = tmpRow["pname"].ToString();
                        prRow["pnorm"] = tmpRow["pnorm"].ToString();
                        prRow["unit"] = tmpRow["unit"].ToString();
                        prRow["qty"] = tmpRow["qty"].ToString();
                        prRow["price"] = tmpRow["price"].ToString();
                        prRow["sup_amt"] = tmpRow["sup_amt"].ToString();
                        prRow["vat"] = tmpRow["vat"].ToString();
                        prRow["remarks_d"] = tmpRow["remarks_d"].ToString();
                    }
                    else
                    {
                        if (_mDtTable.Rows.Count < 4)
                        {
                            System.Data.DataRow prRow = tmpdt.Rows[i];
                            prRow["seq"] = tmpRow["seq"].ToString();
                            prRow["dealdate"] = Convert.ToDateTime(tmpRow["dealdate"].ToString()).ToString("yyyyMMdd");
                            prRow["pname"] = tmpRow["pname"].ToString();
                            prRow["pnorm"] = tmpRow["pnorm"].ToString();
                            prRow["unit"] = tmpRow["unit"].ToString();
                            prRow["qty"] = tmpRow["qty"].ToString();
                            prRow["price"] = tmpRow["price"].ToString();
                            prRow["sup_amt"] = tmpRow["sup_amt"].ToString();
                            prRow["vat"] = tmpRow["vat"].ToString();
                            prRow["remarks_d"] = tmpRow["remarks_d"].ToString();
                        }
                        else if (i == 3)
                        {
                            l_dealdateERP = Convert.ToDateTime(tmpRow["dealdate"].ToString()).ToString("yyyyMMdd");
                            l_pnameERP = tmpRow["pname"].ToString();
                            l_pnormERP = "";
                            l_unitERP = "";
                            l_qty = tmpRow["qty"].ToString();
                            l_price = "0";
                            l_supamt = tmpRow["sup_amt"].ToString();
                            l_vat = tmpRow["vat"].ToString();
                            l_remarkd = "";
                        }
                        else
                        {
                            l_qty = (double.Parse(l_qty) + double.Parse(tmpRow["qty"].ToString())).ToString();
                            l_supamt = (double.Parse(l_supamt) + double.Parse(tmpRow["sup_amt"].ToString())).ToString();
                            l_vat = (double.Parse(l_vat) + double.Parse(tmpRow["vat"].ToString())).ToString();
                        }

                        if (i == _mDtTable.Rows.Count - 1)
                        {
                            System.Data.DataRow prRow = tmpdt.Rows[3];

                            prRow["seq"] = "4";
                            prRow["dealdate"] = l_dealdateERP;
                            if (_mDtTable.Rows.Count - 4 == 0)
                            {
                                prRow["pname"] = l_pnameERP;
                            }
                            else
                            {
                                prRow["pname"] = string.Format(Properties.Resources.Str05813, l_pnameERP, (_mDtTable.Rows.Count - 4).ToString());
                            }
                            prRow["pnorm"] = l_pnormERP;
                            prRow["unit"] = l_unitERP;
                            prRow["qty"] = l_qty;
                            prRow["price"] = l_price;
                            prRow["sup_amt"] = l_supamt;
                            prRow["vat"] = l_vat;
                            prRow["remarks_d"] = l_remarkd;
                        }
                    }
                }
                else
                {
                    // Without the cap, each source line fills its own output row.
                    System.Data.DataRow prRow = tmpdt.Rows[i];
                    prRow["seq"] = tmpRow["seq"].ToString();
                    prRow["dealdate"] = Convert.ToDateTime(tmpRow["dealdate"].ToString()).ToString("yyyyMMdd");
                    prRow["pname"] = tmpRow["pname"].ToString();
                    prRow["pnorm"] = tmpRow["pnorm"].ToString();
                    prRow["unit"] = tmpRow["unit"].ToString();
                    prRow["qty"] = tmpRow["qty"].ToString();
                    prRow["price"] = tmpRow["price"].ToString();
                    prRow["sup_amt"] = tmpRow["sup_amt"].ToString();
                    prRow["vat"] = tmpRow["vat"].ToString();
                    prRow["remarks_d"] = tmpRow["remarks_d"].ToString();
                }
            }
            return tmpdt;
        }
        #region 전자세금계산서 전송
        /// <summary>
        /// Sends the prepared change table through ModETax_OpenNet with the multi flag off. Only
        /// when that reports success is the same table passed to SaveAutoMinusTax; a failed send
        /// returns false before anything is saved.
        /// </summary>
        private bool ETaxChange_Send(System.Data.DataTable _mDtTable)
        {
            if (ModETax_OpenNet.OPNET_PubLargeEbill_Case(_mDtTable, this.Owner, false) == false)
            {
                return false;
            }

            SaveAutoMinusTax(_mDtTable);
            return true;
        }

        /// <summary>
        /// Sends the table and, on success, writes the result back to sale_tax_m for the first
        /// row's midx in two updates. It returns false when the send or either update fails.
        /// </summary>
        private bool ETax_Send(System.Data.DataTable _mDtTable, bool _bMutilYn = false)
        {
            if (ModETax_OpenNet.OPNET_PubLargeEbill_Case(_mDtTable, this.Owner, _bMutilYn) == false)
            {
                return false;
            }

            string Sql = string.Empty;
            // Only row 0 is used. Its pubcode, sappvno and changereason are read after the send
            // call and stored in etax_srvc_no, etax_appv_no and cng_reason.
            System.Data.DataRow tmpRow = _mDtTable.Rows[0];

            Sql = " update sale_tax_m set ";
            // Text values pass through EscapeSqlLiteral and are wrapped in single quotes before
            // being appended.
            Sql = Sql + " etax_srvc_no = '" + EscapeSqlLiteral(tmpRow["pubcode"]?.ToString()) + "'";
            Sql = Sql + " , etax_appv_no = '" + EscapeSqlLiteral(tmpRow["sappvno"]?.ToString()) + "'";
            Sql = Sql + " , cng_reason = '" + EscapeSqlLiteral(tmpRow["changereason"]?.ToString()) + "'";
            Sql += " where ";
            Sql = Sql + " midx = " + tmpRow["midx"]?.ToString();

            // Only a negative return from ExecuteNonQuery counts as failure; zero is accepted.
            if (GVar.Db.ExecuteNonQuery(Sql) < 0)
            {
                return false;
            }

            // issue_state is set in a separate statement that runs after the first update has
            // already been applied.
            Sql = " update sale_tax_m set ";
            Sql += " issue_state = 2"; //발행성공
            Sql += " where ";
            Sql = Sql + " midx = " + tmpRow["midx"]?.ToString();

            if (GVar.Db.ExecuteNonQuery(Sql) < 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns a select that yields one row per detail line, repeating the master, customer and
        /// office columns on each, under the column names that GetEtaxTable and
        /// GetEtaxChangeDisPlayTable read. Inner joins drop master rows with no matching detail,
        /// customer or office.
        /// </summary>
        private string GetEtaxSql()
        {
            string Sql = string.Empty;

            Sql = " select ";
            Sql += " m.midx, m.writedate, ";
            // LPAD pads tax_type and recved_yn to two characters with zeros, so a stored 1 becomes
            // 01.
            Sql += " LPAD(m.tax_type,2,'0') AS tax_type, ";
            Sql += " LPAD(m.recved_yn,2,'0') as recved_yn, ";
            Sql += " m.remarks as remarks_m, ";

            // Hyphens are stripped from business numbers and phone numbers, but not from sub
            // business numbers or e-mail addresses.
            Sql += " replace(o.comp_sn,'-','') as o_comp_sn, ";    //공급자
            Sql += " o.sub_comp_sn as o_sub_comp_sn, ";    //종사업자
            Sql += " o.ceo_name as o_ceo_name, o.comp_name as o_comp_name, ";
            Sql += " o.biz_status as o_biz_status, o.biz_item as o_biz_item, ";
            Sql += " concat(o.addr_m,' ',o.addr_d) as o_addr, ";
            Sql += " o.tax_charge_name as o_tax_charge_name, ";
            Sql += " replace(o.tax_charge_hpno,'-','') as o_tax_charge_hpno, ";
            Sql += " o.tax_charge_email as o_tax_charge_email, ";
            Sql += " replace(c.comp_sn,'-','') as c_comp_sn, ";    //공급받는자
            Sql += " c.sub_comp_sn as c_sub_comp, ";    //종사업자
            Sql += " c.ceo_name as c_ceo_name, ";
            // When this config value is true, the customer's alias is sent as c_comp_name instead
            // of its name.
            if(GVar.ConfigDB.GetValue("세금계산서인쇄_공급받는자약칭전송", false.ToString(), true) == true.ToString())
            {
                Sql += " c.comp_alias as c_comp_name, ";
            }
            else
            {
                Sql += " c.comp_name as c_comp_name, ";
            }
            Sql += " c.biz_status as c_biz_status, c.biz_item as c_biz_item, ";
            Sql += " concat(c.addr_m,' ',c.addr_d) as c_addr, ";
            // m_bSelectEtax, which ETax_Validate sets true only when one customer is selected,
            // lets contacts picked in EtaxMailSelWindow replace the customer's stored ones. Each
            // picked value is embedded as an escaped literal, so every returned row carries it.
            if (m_bSelectEtax == true)
            {
                if (m_bSelectEtaxMast == true)
                {
                    Sql = Sql + "'" + EscapeSqlLiteral(m_sEtaxMast[0]) + "' as c_tax_charge_name, '" + EscapeSqlLiteral(m_sEtaxMast[1]) + "' as c_tax_charge_hpno, '" + EscapeSqlLiteral(m_sEtaxMast[2]) + "' as c_tax_charge_email, ";
                }
                else
                {
                    Sql += " c.tax_charge_name as c_tax_charge_name, ";
                    Sql += " replace(c.tax_charge_hpno,'-','') as c_tax_charge_hpno, ";
                    Sql += " c.tax_charge_email as c_tax_charge_email, ";
                }
                // Primary and secondary contacts are decided separately, so one can come from the
                // dialog while the other comes from the customer table.
                if (m_bSelectEtaxDet == true)
                {
                    Sql = Sql + "'" + EscapeSqlLiteral(m_sEtaxDet[0]) + "' as c_tax_charge_name2, '" + EscapeSqlLiteral(m_sEtaxDet[1]) + "' as c_tax_charge_hpno2, '" + EscapeSqlLiteral(m_sEtaxDet[2]) + "' as c_tax_charge_email2, ";
                }
                else
                {
                    Sql += " c.tax_charge_name2 as c_tax_charge_name2, ";
                    Sql += " replace(c.tax_charge_hpno2,'-','') as c_tax_charge_hpno2, ";
                    Sql += " c.tax_charge_email2 as c_tax_charge_email2, ";
                }
            }
            else
            {
                Sql += " c.tax_charge_name as c_tax_charge_name, ";
                Sql += " replace(c.tax_charge_hpno,'-','') as c_tax_charge_hpno, ";
                Sql += " c.tax_charge_email as c_tax_charge_email, ";
                Sql += " c.tax_charge_name2 as c_tax_charge_name2, ";
                Sql += " replace(c.tax_charge_hpno2,'-','') as c_tax_charge_hpno2, ";
                Sql += " c.tax_charge_email2 as c_tax_charge_email2, ";
            }

            Sql += " d.seq, d.dealdate, d.pname, d.pnorm, d.unit, d.qty, d.price, d.sup_amt, d.vat, d.remarks as remarks_d ";
            Sql += " from sale_tax_m as m ";
            Sql += " inner join sale_tax_d as d on m.midx = d.midx ";
            Sql += " inner join customers as c on m.ccode = c.code ";
            Sql += " inner join offices as o on m.ocode = o.code ";

            return Sql;
        }
        #endregion
        /// <summary>
        /// Runs the pre-send checks and returns false at the first failure, after showing a
        /// message. Along the way it sets m_PrnCnt, decides m_bSelectEtax, and resets the per-run
        /// prompt flags before checking each customer through ETax_Validate_Cust.
        /// </summary>
        private bool ETax_Validate()
        {
            // Row 0 of m_dtTable_From supplies the supplier business number and e-mail checked
            // below, so the table must hold at least one row.
            System.Data.DataRow dr = m_dtTable_From.Rows[0];
            
            // The first character of m_sPrnno is skipped and the rest is split on commas and
            // de-duplicated, so ,12,15,12 gives m_PrnCnt 2; an empty m_sPrnno makes Substring
            // throw.
            string[] mPrnnoSplit = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();
            m_PrnCnt = mPrnnoSplit.Length;

            if (dr["comp_sn"].ToString() == "")
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06062 + "\n\n" + Properties.Resources.Str06059, Properties.Resources.Str01055);
                return false;
            }
            if (!DataVerify.IsValidSaUpNumb(dr["comp_sn"].ToString(), false))
            {
                System.Windows.MessageBox.Show(string.Format(Properties.Resources.Str06064, dr["comp_sn"].ToString()) + "\n\n" + Properties.Resources.Str06059, Properties.Resources.Str01055);
                return false;
            }

            //사업자 등록상태 조회
            if (GVar.ConfigDB.GetValue("전자세금계산서_폐업자유무확인", false.ToString(), true) == true.ToString())
            {
                string _mRes = "";
                // The status lookup runs only when the config flag is on and the number has at
                // most ten characters once hyphens are removed.
                if (dr["comp_sn"].ToString().Replace("-", "").Length <= 10)
                {
                    // m_bCheckCrnYn is set true before each lookup. It is cleared only when the
                    // user chooses to continue after a response containing 400; any other failure
                    // shows the returned status with the number and stops.
                    GetCrnRequest.m_bCheckCrnYn = true;
                    if (GetCrnRequest.CheckCrnYn_API(dr["comp_sn"].ToString(), out _mRes) == false)
                    {
                        if (_mRes.Contains("400") == true)
                        {
                            if (MessageBox.Show("국세청 서버문제로 폐업유무 확인이 실패하였습니다. 계속 진행하시겠습니까?", "폐업유무 확인 실패", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                            {
                                return false;
                            }
                            GetCrnRequest.m_bCheckCrnYn = false;
                        }
                        else
                        {
                            _mRes = "공급자(" + dr["comp_sn"].ToString() + ") 사업장상태: " + _mRes;
                            System.Windows.MessageBox.Show(_mRes, Properties.Resources.Str01055);
                            return false;
                        }
                    }
                }
            }
            // A supplier without a tax e-mail stops validation. The write and deal dates are
            // rejected only when their flags are on and the date is after today.
            if (dr["tax_charge_email"].ToString() == "")
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06058, Properties.Resources.Str01055);
                return false;
            }
            if (m_bWritedate_yn == true && m_dWritedate > DateTime.Today)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06056 , Properties.Resources.Str01055);
                return false;
            }
            if (m_bDealdate_yn == true && m_dDealdate > DateTime.Today)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06061, Properties.Resources.Str01055);
                return false;
            }

            int l_iCurCcode_before;
            l_iCurCcode_before = -1;

            // When the mail-selection setting is on, the selected rows are scanned for customer
            // codes, stopping once a second code appears. Codes are compared only with the
            // previous row, so 5,5,5 counts one customer while 5,7 stops at two. The grid scanned
            // depends on rdoRePrn_Stand.
            if (bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_메일선택", false.ToString())) == true)
            {
                int l_iCustCnt = 0;
                if (rdoRePrn_Stand.IsChecked == true)
                {
                    foreach (object aRow in dataGrid1_Select.SelectedItems)
                    {
                        int l_iCurCcode = int.Parse(((System.Data.DataRowView)(aRow)).Row["code"].ToString());
                        if (l_iCurCcode != l_iCurCcode_before)
                        {
                            l_iCurCcode_before = l_iCurCcode;

                            l_iCustCnt++;
                            if (l_iCustCnt > 1)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (object aRow in dataGrid1.SelectedItems)
                    {
                        int l_iCurCcode = int.Parse(((System.Data.DataRowView)(aRow)).Row["code"].ToString());
                        if (l_iCurCcode != l_iCurCcode_before)
                        {
                            l_iCurCcode_before = l_iCurCcode;

                            l_iCustCnt++;
                            if (l_iCustCnt > 1)
                            {
                                break;
                            }

                        }
                    }
                }
                // Contact picking is enabled only for exactly one customer.
                if (l_iCustCnt == 1)
                {
                    m_bSelectEtax = true;
                }
                else
                {
                    m_bSelectEtax = false;
                }
                // In both branches, earlier pick flags are cleared before InitEtaxMail runs, so no
                // m_sEtaxMast or m_sEtaxDet values from an earlier call are embedded unless picked
                // again.
                m_bSelectEtaxMast = false;
                m_bSelectEtaxDet = false;
                InitEtaxMail();
            }
            else
            {
                m_bSelectEtax = false;
                m_bSelectEtaxMast = false;
                m_bSelectEtaxDet = false;
                InitEtaxMail();
            }

            // Reset so that the customer loop below does not match against the last code seen in
            // the counting scan.
            l_iCurCcode_before = -1;

            // These flags let each missing-contact prompt in ETax_Validate_Cust appear at most
            // once per validation; a Yes answer clears the flag for the remaining customers.
            m_bSmsQuesion = true;
            m_bNameQuesion = true;
            m_bEmailQuesion = true;
            // ETax_Validate_Cust runs each time the customer code changes between consecutive
            // selected rows, and the first failing customer ends validation.
            if (rdoRePrn_Stand.IsChecked == true)
            {
                foreach (object aRow in dataGrid1_Select.SelectedItems)
                {
                    int l_iCurCcode = int.Parse(((System.Data.DataRowView)(aRow)).Row["code"].ToString());
                    if (l_iCurCcode != l_iCurCcode_before)
                    {
                        if (ETax_Validate_Cust(l_iCurCcode) == false)
                        {
                            return false;
                        }
                        l_iCurCcode_before = l_iCurCcode;
                    }
                }
            }
            else
            {
                foreach (object aRow in dataGrid1.SelectedItems)
                {
                    int l_iCurCcode = int.Parse(((System.Data.DataRowView)(aRow)).Row["code"].ToString());

                    if (l_iCurCcode != l_iCurCcode_before)
                    {
                        if (ETax_Validate_Cust(l_iCurCcode) == false)
                        {
                            return false;
                        }
                        l_iCurCcode_before = l_iCurCcode;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Loads one customer by code into m_dtTable_To and checks its registration number and
        /// contacts. It asks about a missing phone, name or e-mail and, when picking is on, lets
        /// EtaxMailSelWindow override contacts. It returns false for a missing customer, an invalid
        /// number or a No answer.
        /// </summary>
        private bool ETax_Validate_Cust(int _iCurCcode)
        {
            string Sql = string.Empty;
            string comp_name = string.Empty;
            string csaupno = string.Empty;
            string tax_charge_name = string.Empty;
            string tax_charge_hpno = string.Empty;
            string tax_charge_email = string.Empty;
            string tax_charge_name2 = string.Empty;
            string tax_charge_hpno2 = string.Empty;
            string tax_charge_email2 = string.Empty;
            string ceo_name = string.Empty;

            Sql = " select * from customers where ";
            Sql = Sql + " code = " + _iCurCcode.ToString();
            // The previous table is disposed before being replaced, so m_dtTable_To holds the
            // customer checked last.
            if (m_dtTable_To != null) m_dtTable_To.Dispose();
            m_dtTable_To = GVar.Db.GetDataTable(Sql);
            if (m_dtTable_To.Rows.Count > 0)
            {
                DataRow aRow = m_dtTable_To.Rows[0];
                csaupno = aRow["comp_sn"].ToString();
                comp_name = aRow["comp_name"].ToString();
                tax_charge_name = aRow["tax_charge_name"].ToString();
                tax_charge_hpno = aRow["tax_charge_hpno"].ToString();
                tax_charge_email = aRow["tax_charge_email"].ToString();
                tax_charge_name2 = aRow["tax_charge_name2"].ToString();
                tax_charge_hpno2 = aRow["tax_charge_hpno2"].ToString();
                tax_charge_email2 = aRow["tax_charge_email2"].ToString();
                ceo_name = aRow["ceo_name"].ToString();
            }
            else
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06052, Properties.Resources.Str01055);
                return false;
            }
            if (csaupno == "")
            {
                System.Windows.MessageBox.Show(string.Format(Properties.Resources.Str06051, comp_name), Properties.Resources.Str01055);
                return false;
            }
            else
            {
                // Spaces and hyphens are removed before the length test: ten digits are checked as
                // a business number and thirteen as a resident number. Any other length shows a
                // message and fails. The validity checks receive the original text.
                string sCustNumb = csaupno.Trim().Replace("-", "");
                bool _mChk = true;

                switch (sCustNumb.Length)
                {
                    case 10:
                        if (!DataVerify.IsValidSaUpNumb(csaupno))
                        {
                            _mChk = false;
                        }
                        break;
                    case 13:
                        if (!DataVerify.IsValidJuMinNumb(csaupno))
                        {
                            _mChk = false;
                        }
                        break;
                    default:
                        System.Windows.MessageBox.Show(string.Format(Properties.Resources.Str06067, csaupno) + "\n\n" + Properties.Resources.Str02146 + " " + comp_name, Properties.Resources.Str01055);
                        _mChk = false;
                        break;
                }
                if (!_mChk) return false;
            }
            // The SMS prompt appears only when SMS sending is ticked, the customer has no phone
            // and the question has not yet been answered Yes in this run.
            if (m_bchkSMS == true && tax_charge_hpno == "" && m_bSmsQuesion == true)
            {
                MessageBoxResult rt = System.Windows.MessageBox.Show(Properties.Resources.Str06070 + "\n\n" + Properties.Resources.Str02146 + " " + comp_name + "\n\n" + Properties.Resources.Str06071 + "\n\n" + Properties.Resources.Str06072, Properties.Resources.Str06073, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                if(rt == MessageBoxResult.No)
                {
                    return false;
                }
                m_bSmsQuesion = false;
            }

            // With picking on, the dialog is shown for this customer. A confirmed result copies
            // each chosen contact set into the local values checked below and into m_sEtaxMast or
            // m_sEtaxDet for GetEtaxSql. A cancelled dialog clears both pick flags, so the stored
            // contacts are used.
            if (m_bSelectEtax == true)
            {
                EtaxMailSelWindow win = new EtaxMailSelWindow();
                win.Owner = this.Owner;
                win.Code = _iCurCcode.ToString();
                var ShowDialog = win.ShowDialog();
                bool Show = true;
                // ShowDialog returns bool?, so both null and false count as not confirmed.
                if (ShowDialog != null && ShowDialog == Show)
                {
                    if (win.R_bMastYn == true)
                    {
                        tax_charge_name = win.R_tax_charge_name;
                        tax_charge_hpno = win.R_tax_charge_hpno;
                        tax_charge_email = win.R_tax_charge_email;

                        m_sEtaxMast[0] = win.R_tax_charge_name;
                        m_sEtaxMast[1] = win.R_tax_charge_hpno;
                        m_sEtaxMast[2] = win.R_tax_charge_email;
                        m_bSelectEtaxMast = true;

                    }
                    else
                    {
                        m_bSelectEtaxMast = false;
                    }
                    if (win.R_bDetYn == true)
                    {
                        tax_charge_name2 = win.R_tax_charge_name2;
                        tax_charge_hpno2 = win.R_tax_charge_hpno2;
                        tax_charge_email2 = win.R_tax_charge_email2;

                        m_sEtaxDet[0] = win.R_tax_charge_name2;
                        m_sEtaxDet[1] = win.R_tax_charge_hpno2;
                        m_sEtaxDet[2] = win.R_tax_charge_email2;
                        m_bSelectEtaxDet = true;
                    }
                    else
                    {
                        m_bSelectEtaxDet = false;
                    }
                }
                else
                {
                    m_bSelectEtaxMast = false;
                    m_bSelectEtaxDet = false;
                }
            }
            // A missing contact name is passed without asking when m_bchkDamDangConfirmation is
            // set; otherwise the user is asked. The check uses the dialog's pick when one was
            // made.
            if (tax_charge_name == "" && m_bNameQuesion == true)
            {
                if (m_bchkDamDangConfirmation)
                {
                    m_bNameQuesion = false;
                }
                else
                {
                    MessageBoxResult rt = System.Windows.MessageBox.Show(Properties.Resources.Str06074 + "\n\n" + Properties.Resources.Str02146 + " " + comp_name + "\n\n" + Properties.Resources.Str06071 + "\n\n" + Properties.Resources.Str06072 + "\n\n" + Properties.Resources.Str08084, Properties.Resources.Str06076, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                    if (rt == MessageBoxResult.No)
                    {
                        return false;
                    }
                    m_bNameQuesion = false;
                }
            }

            // The missing e-mail prompt works the same way but has no bypass flag.
            if (tax_charge_email == "" && m_bEmailQuesion == true)
            {
                MessageBoxResult rt = System.Windows.MessageBox.Show(Properties.Resources.Str06075 + "\n\n" + Properties.Resources.Str02146 + " " + comp_name + "\n\n" + Properties.Resources.Str06071 + "\n\n" + Properties.Resources.Str06072, Properties.Resources.Str06083, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                if (rt == MessageBoxResult.No)
                {
                    return false;
                }
                m_bEmailQuesion = false;
            }

            return true;
        }
    }
}
