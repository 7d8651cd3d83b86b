/*
 * Builds the SELECT column list for the sale invoice output grid and handles the screen's filter
 * and grid events. GetSqlSelect returns only the column list, so the caller must add a FROM that
 * binds the aliases m, d, c, e, p, pd and, with AddonProjectManage on, g. Its columns change with
 * the subrow type argument, the enabled addons, SelectedDeliveryCompany and
 * CanEditInvoiceShipping(), so grid columns must cope with fields that are sometimes absent. On
 * ContentRendered the window checks the business mode and the user's authority before the first
 * RefreshSheet. The filter combos store their choices in m_cfgForm, and the category and
 * storehouse combos also re-run the query by clicking btnQuery.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;

namespace J3Main
{
    public partial class SaleInvoiceOutputManageUC : MdiChildCommon
    {

    
        #region WINDOWS EVENTS

        /// <summary>
        /// Builds the column part of the query by concatenating strings. Aliases m and d come from
        /// the deal master and detail rows, c is the customer and p with pd is the product. When
        /// _iStype is 0, each row gets a fixed subseq of 0 and an add-invoice label. Any other
        /// value reads the real d.subseq instead. The result starts with "SELECT" and has no
        /// trailing comma, so the caller can append " FROM ..." directly.
        /// </summary>
        private string GetSqlSelect(int _iStype = 0)
        {
            string qry = string.Empty;
            qry = "SELECT";
            qry += " DATE_FORMAT(m.dealdate, '%Y-%m-%d') AS dealdate, m.midx, d.seq";
            // Echoes the argument back as a literal column, so every row carries the variant that
            // produced it. For example, GetSqlSelect(1) adds " ,1 AS s_type".
            qry += " ," + _iStype.ToString() + " AS s_type";
            if (_iStype == 0)
            {
                qry += " ," + _iStype.ToString() + " AS subseq";
                qry += " ,'송장추가' AS invoiceno_add";
            }
            else
            {
                // Subrows use their stored sequence. The label becomes, for example, "[2] 송장" for
                // subseq 2, built by CONCAT in SQL.
                qry += " , d.subseq";
                qry += " , CONCAT('[', d.subseq, '] 송장') AS invoiceno_add";
            }
            qry += " , c.comp_name, c.comp_alias,  m.remarks AS master_remarks, m.dealnum, CONCAT(m.dealnum,' [',c.comp_name,']') as dealnum_view ";
            qry += " , e.name AS sale_charge_name, d.pname, d.pnorm, m.ccode";
            qry += " , c.code2 AS ccode2, c.code1 AS ccode1";
            // g.const_name is selected only under this flag. A FROM that never joins g works only
            // while AddonProjectManage is off.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                qry += ", g.const_name";
            }
            qry += " , d.qty, d.box_qty, d.pce_qty, d.bowl_qty";
            qry += " , d.price";
            // box_price is present only with AddonBoxPrice. Code that reads it from the rows must
            // check the same flag.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                qry += ", d.box_price";
            }
            qry += " , d.sup_amt, d.vat, d.dc, d.tot_amt";
            qry += " , d.remarks AS detail_remarks";
            qry += " , pd.loadplace, m.ocode, p.code AS pcode";
            qry += " , p.code1 AS pcode1, p.code2 AS pcode2";
            qry += " , p.pce_bcode1, pd.buyprice AS buy_price";
            qry += " , pd.saleprice AS sale_price, d.data_created, d.data_creator";
            qry += " , d.data_updated, d.data_updater, d.input_type";
            // invoicenum is the string '1' rather than a number, and qtycheck is a constant 0
            // written without AS. Both are placeholders that the grid edits later.
            qry += " , p.unit, '1' AS invoicenum";
            qry += " , d.invoiceno_det_moto, 0 qtycheck";
            // Each courier branch adds its own code columns, and every branch also yields a
            // shipcharge column. The remaining grid code can therefore rely on shipcharge
            // whichever courier is chosen.
            if (SelectedDeliveryCompany == DeliveryCompany.CJ)
            {
                qry += ", d.invoiceno_frt_dv_cd, d.invoiceno_box_type_cd";
                qry += ", d.shipcharge";
            }
            else if (SelectedDeliveryCompany == DeliveryCompany.OBRORA)
            {
                qry += ", d.invoiceno_fareSctCd, d.invoiceno_oxTypCd";
                qry += ", d.shipcharge";
            }
            else if (SelectedDeliveryCompany == DeliveryCompany.HANJIN)
            {
                qry += ", d.invoiceno_payTypCd, d.invoiceno_boxTypCd";
                qry += ", d.shipcharge";
            }
            else
            {
                // The iLogen rule with a derived freight code applies only to the two database
                // user names listed. Every other user, or any other courier, takes the simpler
                // freight_term rule below.
                if (SelectedDeliveryCompany == DeliveryCompany.iLogen
                    && (GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel")))
                {
                    // Picks the freight code in this order: a nonzero stored invoiceno_ilogen_frt
                    // first, then freight_term 1 or 2 as-is, otherwise 3. For example,
                    // invoiceno_ilogen_frt 0 with freight_term 2 gives 2, while freight_term 0
                    // gives 3. The same expression is inserted twice, so both columns agree.
                    string sInvoiceFrtDvCd = "(CASE WHEN d.invoiceno_ilogen_frt <> 0 THEN d.invoiceno_ilogen_frt WHEN d.freight_term = 1 THEN 1 WHEN d.freight_term = 2 THEN 2 ELSE 3 END)";
                    qry += " , " + sInvoiceFrtDvCd + " AS invoiceno_frt_dv_cd";
                    // A nonzero stored shipcharge always wins. Otherwise a freight code of 2 gives
                    // 0, and any other code gives GetIlogenDefaultShipCharge(), formatted into the
                    // SQL as a literal. For example, shipcharge 0 with code 3 yields that default.
                    qry += string.Format(" , CASE WHEN d.shipcharge <> 0 THEN d.shipcharge WHEN {0} = 2 THEN 0 ELSE {1} END AS shipcharge"
                        , sInvoiceFrtDvCd, GetIlogenDefaultShipCharge());
                }
                else
                {
                    // Reads the default fare from database config, falling back to "2650" when the
                    // key is missing. Converting it to int before formatting means only a number,
                    // never raw text, is written into the SQL.
                    int iLogenDefaultShipCharge = GMod.ConvertToInt(GVar.ConfigDB.GetValue("로젠택배_기본운임", "2650"));

                    // freight_term 0 or 1 gets the default fare and 2 gets 0. There is no ELSE, so
                    // any other freight_term value produces NULL for shipcharge.
                    qry += string.Format(" , CASE d.freight_term WHEN 0 THEN {0} WHEN 1 THEN {0} WHEN 2 THEN 0 END AS shipcharge", iLogenDefaultShipCharge);
                }
            }
            qry += " , d.freight_term";
            // ship_base_type -1 on the detail means "use the customer's own setting". So
            // ship_base_type_real falls back to c.ship_base_type; for example, detail -1 with
            // customer 3 gives 3.
            if (CanEditInvoiceShipping()
                || GVar.ConfigDB.AddonZalletra563Yn )
            {
                qry += " , CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END AS ship_base_type_real";
            }
            // The editable-shipping path generates each consignee column in a loop. Every column
            // then follows the same slot and fallback rules, which the hand-written branch below
            // would otherwise repeat line by line.
            if (CanEditInvoiceShipping())
            {
                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    qry += " , d.invoiceprinter, d.shipprinter, d.invoiceprinter_date, d.shipprinter_date, d.Invoice_cancel_date";
                }
                // The two arrays are parallel and must keep the same length and order. Index i
                // pairs a ship_*_N column suffix with the matching customer master column, for
                // example "name" with "comp_name". sConsigneeFields is filled by index, so
                // positions 3, 4 and 5 end up holding the zipcode, addr_m and addr_d expressions.
                string[] sShippingBases = { "name", "telno", "hpno", "zipcode", "addr_m", "addr_d" };
                string[] sCustomerComps = { "comp_name", "telno", "hpno", "zipcode", "addr_m", "addr_d" };
                string[] sConsigneeFields = new string[sShippingBases.Length];
                for (int i = 0; i < sShippingBases.Length; ++i)
                {
                    string sShippingBase = sShippingBases[i];
                    // Maps the detail's ship_base_type to one of the customer's six address slots.
                    // For i = 0 the result is "CASE d.ship_base_type WHEN 0 THEN c.comp_name WHEN
                    // 1 THEN c.ship_name_1 ... WHEN 5 THEN c.ship_name_5 ELSE c.comp_name END".
                    string sShippingField = "CASE d.ship_base_type WHEN 0 THEN c." + sCustomerComps[i];
                    for (int j = 1; j <= 5; ++j)
                    {
                        sShippingField += " WHEN " + j.ToString() + " THEN c.ship_" + sShippingBase + "_" + j.ToString();
                    }
                    sShippingField += " ELSE c." + sCustomerComps[i] + " END";
                    // With AddonZalletra563Yn, the customer fallback also chooses a slot, using
                    // the customer's c.ship_base_type rather than the detail's. Without the addon
                    // it is the plain master column. The CASE opened here is closed with ELSE/END
                    // only inside the matching if below.
                    string sCustomerField = GVar.ConfigDB.AddonZalletra563Yn
                        ? "CASE c.ship_base_type WHEN 0 THEN c." + sCustomerComps[i]
                        : "c." + sCustomerComps[i];
                    if (GVar.ConfigDB.AddonZalletra563Yn)
                    {
                        for (int j = 1; j <= 5; ++j)
                        {
                            sCustomerField += " WHEN " + j.ToString() + " THEN c.ship_" + sShippingBase + "_" + j.ToString();
                        }
                        sCustomerField += " ELSE c." + sCustomerComps[i] + " END";
                    }
                    // Both variants prefer the detail's consignee_* values for customers with
                    // deliverysaleyn = 1. The addon variant also requires a non-empty
                    // consignee_name and otherwise drops back to the customer field. NULL names
                    // count as empty through COALESCE.
                    string sConsigneeField = GVar.ConfigDB.AddonZalletra563Yn
                        ? "CASE WHEN c.deliverysaleyn = 1 AND COALESCE(d.consignee_name, '') <> '' THEN d.consignee_" + sShippingBase
                          + " ELSE " + sCustomerField + " END"
                        : "CASE WHEN c.deliverysaleyn = 1 THEN d.consignee_" + sShippingBase
                          + " ELSE " + sCustomerField + " END";
                    // A detail type of 0 to 5 uses the detail's own consignee_* values whenever
                    // consignee_addr_m is filled, and otherwise the slot column. Types outside
                    // that range, such as -1, take the consignee/customer rule. For example, type
                    // -1 with deliverysaleyn 0 gives the customer field.
                    string sFinalShippingField = "CASE WHEN d.ship_base_type BETWEEN 0 AND 5 THEN CASE WHEN COALESCE(d.consignee_addr_m, '') <> '' THEN d.consignee_" + sShippingBase + " ELSE "
                                                 + sShippingField + " END ELSE " + sConsigneeField + " END";
                    qry += " , " + sFinalShippingField + " AS consignee_" + sShippingBase;
                    // The whole expression is kept, not just its alias, because a SELECT list
                    // cannot refer to an alias defined in the same list. The combined address
                    // below has to repeat the expressions.
                    sConsigneeFields[i] = sFinalShippingField;
                }
                // Joins zipcode, addr_m and addr_d, at indices 3 to 5, with single spaces. In
                // MySQL, CONCAT returns NULL if any of the three parts is NULL.
                qry += " , CONCAT(" + sConsigneeFields[3] + ", ' ', " + sConsigneeFields[4] + ", ' ', " + sConsigneeFields[5] + ") AS consignee_address";
            }
            else if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                // Without editable shipping, the addon gets this written-out form. Here the
                // effective type is recomputed inline each time, as "-1 means the customer's
                // type". Every field below follows the same three-way shape.
                qry += " , d.invoiceprinter";
                qry += " , d.shipprinter";
                qry += " , d.invoiceprinter_date, d.shipprinter_date, d.Invoice_cancel_date";
                // For deliverysaleyn = 1 with a name that is blank after removing spaces, the
                // value comes from the effective-type slot. With a name present it comes from the
                // detail's consignee_name. Other customers always use the slot. An effective type
                // outside 0 to 5 matches no WHEN and gives NULL.
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN";
                qry += "            CASE WHEN REPLACE(d.consignee_name, ' ', '') = '' THEN";
                qry += "                CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.comp_name";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_name_1";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_name_2";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_name_3";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_name_4";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_name_5";
                qry += "                END ELSE d.consignee_name END";
                qry += "      ELSE";
                qry += "            CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.comp_name";
                qry += "                 WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_name_1";
                qry += "                 WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_name_2";
                qry += "                 WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_name_3";
                qry += "                 WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_name_4";
                qry += "                 WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_name_5";
                qry += "            END END AS consignee_name";
                qry += " ,CASE WHEN c.deliverysaleyn = 1 THEN";
                qry += "           CASE WHEN REPLACE(d.consignee_name, ' ', '') = '' THEN"; // 거래처별매출 이면서 수하인명이 빈칸이면 거래처정보
                // Same slot mapping as the name column, but over the telephone number columns.
                qry += "                CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.telno";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_telno_1";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_telno_2";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_telno_3";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_telno_4";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_telno_5";
                qry += "                END ELSE d.consignee_telno END"; // 거래처별매출 이지만 수하인명이 존재하면 수하인정보
                qry += "      ELSE";
                qry += "           CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.telno";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_telno_1";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_telno_2";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_telno_3";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_telno_4";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_telno_5";
                qry += "           END END AS consignee_telno";
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN";
                qry += "            CASE WHEN REPLACE(d.consignee_name, ' ', '') = '' THEN";
                // Same rule applied to the mobile number columns. The blank-name test still looks
                // at consignee_name, not at consignee_hpno.
                qry += "                CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.hpno";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_hpno_1";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_hpno_2";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_hpno_3";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_hpno_4";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_hpno_5";
                qry += "                END ELSE d.consignee_hpno END";
                qry += "      ELSE";
                qry += "           CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.hpno";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_hpno_1";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_hpno_2";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_hpno_3";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_hpno_4";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_hpno_5";
                qry += "           END END AS consignee_hpno";
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN";
                qry += "            CASE WHEN REPLACE(d.consignee_name, ' ', '') = '' THEN";
                // The address columns join each slot's zipcode, main and detail parts with spaces.
                // The separate zipcode, addr_m and addr_d columns that follow repeat the same
                // choice, so the combined and split values always come from the same source.
                qry += "                CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d)";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN CONCAT(c.ship_zipcode_1, ' ', c.ship_addr_m_1, ' ', c.ship_addr_d_1)";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN CONCAT(c.ship_zipcode_2, ' ', c.ship_addr_m_2, ' ', c.ship_addr_d_2)";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN CONCAT(c.ship_zipcode_3, ' ', c.ship_addr_m_3, ' ', c.ship_addr_d_3)";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN CONCAT(c.ship_zipcode_4, ' ', c.ship_addr_m_4, ' ', c.ship_addr_d_4)";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN CONCAT(c.ship_zipcode_5, ' ', c.ship_addr_m_5, ' ', c.ship_addr_d_5)";
                qry += "                END ELSE CONCAT(d.consignee_zipcode, ' ', d.consignee_addr_m, ' ', d.consignee_addr_d) END";
                qry += "      ELSE";
                qry += "           CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d)";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN CONCAT(c.ship_zipcode_1, ' ', c.ship_addr_m_1, ' ', c.ship_addr_d_1)";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN CONCAT(c.ship_zipcode_2, ' ', c.ship_addr_m_2, ' ', c.ship_addr_d_2)";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN CONCAT(c.ship_zipcode_3, ' ', c.ship_addr_m_3, ' ', c.ship_addr_d_3)";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN CONCAT(c.ship_zipcode_4, ' ', c.ship_addr_m_4, ' ', c.ship_addr_d_4)";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN CONCAT(c.ship_zipcode_5, ' ', c.ship_addr_m_5, ' ', c.ship_addr_d_5)";
                qry += "           END END AS consignee_address";
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN";
                qry += "            CASE WHEN REPLACE(d.consignee_name, ' ', '') = '' THEN";
                // Split zipcode column, chosen by the same effective-type and consignee-name rule
                // as consignee_address above.
                qry += "                CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.zipcode";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_zipcode_1";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_zipcode_2";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_zipcode_3";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_zipcode_4";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_zipcode_5";
                qry += "                END ELSE d.consignee_zipcode END";
                qry += "      ELSE";
                qry += "           CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.zipcode";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_zipcode_1";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_zipcode_2";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_zipcode_3";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_zipcode_4";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_zipcode_5";
                qry += "           END END AS consignee_zipcode";
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN";
                qry += "            CASE WHEN REPLACE(d.consignee_name, ' ', '') = '' THEN";
                // Split main address column, kept consistent with the combined address by using
                // the identical case structure.
                qry += "                CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.addr_m";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_addr_m_1";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_addr_m_2";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_addr_m_3";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_addr_m_4";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_addr_m_5";
                qry += "                END ELSE d.consignee_addr_m END";
                qry += "      ELSE";
                qry += "           CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.addr_m";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_addr_m_1";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_addr_m_2";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_addr_m_3";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_addr_m_4";
                qry += "                WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_addr_m_5";
                qry += "           END END AS consignee_addr_m";
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN";
                qry += "            CASE WHEN REPLACE(d.consignee_name, ' ', '') = '' THEN";
                // Split detail address column. This is the last of the seven consignee fields in
                // this branch.
                qry += "                CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.addr_d";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_addr_d_1";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_addr_d_2";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_addr_d_3";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_addr_d_4";
                qry += "                     WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_addr_d_5";
                qry += "                END ELSE d.consignee_addr_d END";
                qry += "      ELSE";
                qry += "            CASE WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 0 THEN c.addr_d";
                qry += "                 WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 1 THEN c.ship_addr_d_1";
                qry += "                 WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 2 THEN c.ship_addr_d_2";
                qry += "                 WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 3 THEN c.ship_addr_d_3";
                qry += "                 WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 4 THEN c.ship_addr_d_4";
                qry += "                 WHEN CASE WHEN d.ship_base_type = -1 THEN c.ship_base_type ELSE d.ship_base_type END = 5 THEN c.ship_addr_d_5";
                qry += "            END END AS consignee_addr_d";
            }
            else
            {
                // The simplest rule, used when neither editable shipping nor the addon applies.
                // Customers with deliverysaleyn = 1 use the detail's consignee values, and all
                // others use the customer master record. Slots and ship_base_type are ignored.
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN d.consignee_name ELSE c.comp_name END AS consignee_name";
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN d.consignee_telno ELSE c.telno END AS consignee_telno";
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN d.consignee_hpno ELSE c.hpno END AS consignee_hpno";
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN CONCAT(d.consignee_zipcode, ' ', d.consignee_addr_m, ' ', d.consignee_addr_d) ELSE CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d) END AS consignee_address";
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN d.consignee_zipcode ELSE c.zipcode END as consignee_zipcode";
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN d.consignee_addr_m ELSE c.addr_m END as consignee_addr_m";
                qry += " , CASE WHEN c.deliverysaleyn = 1 THEN d.consignee_addr_d ELSE c.addr_d END as consignee_addr_d";
            }
            // Appended after every branch, so these two columns are always the last ones in the
            // list.
            qry += " , d.transport_msg, d.tracking_number";
            return qry;
        }

        #endregion WINDOWS EVENTS

        #region USER_FUNCTIONS

        /// <summary>
        /// Switches the grid between confirmed and editable modes. True hides invoicenum, locks
        /// invoiceno_det_moto and copies midx's cell style onto it. False reverses this and copies
        /// invoicenum's style instead. The field names used here must exist as grid columns for the
        /// lookups to find them.
        /// </summary>
        private void SetConfirmSpread(bool _bYn)
        {
            if (_bYn)
            {
                dataGrid1.Columns.GetColumnByFieldName("invoicenum").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").CellStyle = dataGrid1.Columns.GetColumnByFieldName("midx").CellStyle;
                // The theme change gives the grid a visibly different look in each mode: "VS2010"
                // when confirmed and "Default" when editable.
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "VS2010");
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("invoicenum").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").CellStyle = dataGrid1.Columns.GetColumnByFieldName("invoicenum").CellStyle;
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "Default");
            }

        }

        /// <summary>
        /// After a customer lookup with AddonProjectManage on, the project box is cleared. The
        /// chosen customer's code is then passed as its parameter so later project searches are
        /// limited to that customer. This runs whatever the succ value is.
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();
                this.m_parm.CCode = fbCustomersBuy.GetCodeToInt(0);
                fbProject.Parms = this.m_parm;
            }
        }

        #endregion USER_FUNCTIONS



        /// <summary>
        /// Runs its checks before the first RefreshSheet, so no query is issued for a window that
        /// is about to close. Non-sale modes are rejected with a message first, then the authority
        /// check closes the window on failure.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (m_BizMode != BizMode.SALE)
            {
                MessageBox.Show("매출자료만 송장출력기능을 사용 할 수 있습니다.\n\n확인 후 다시 시도하여 주십시오.", "확인");
                Close();
                return;
            }

            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_BizMode.ToString(),
                AuthorityType.VIEW_OR_USE, false, true, true)) { Close(); return; }


            RefreshSheet();
            dtpDate.Focus();
        }

        /// <summary>
        /// An empty RemovedItems means nothing was deselected, as when a value is first assigned.
        /// Skipping that case stops a query from firing on a setup-time selection.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            ControlsUtil.PerformClick(this.btnQuery);
        }

        /// <summary>
        /// Saves the group filter to the form config but does not re-run the query, unlike the
        /// category and storehouse combos. When the selection is null, the stored value is written
        /// back unchanged, with "-1" when none was saved.
        /// </summary>
        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            if (cmbProductGroup1.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("매출송장출력_상품그룹1", this.cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("매출송장출력_상품그룹1", this.m_cfgForm.GetValue("매출송장출력_상품그룹1", "-1"));
            }
        }

        /// <summary>
        /// Same persistence rule as group 1, under its own config key. The query is not re-run here
        /// either.
        /// </summary>
        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }


            if (cmbProductGroup2.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("매출송장출력_상품그룹2", this.cmbProductGroup2.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("매출송장출력_상품그룹2", this.m_cfgForm.GetValue("매출송장출력_상품그룹2", "-1"));
            }
        }

        /// <summary>
        /// Saves the storehouse choice like the group combos, then clicks btnQuery so the grid
        /// reloads with the new filter.
        /// </summary>
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            if (cmbStoreHouses.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("매출송장출력_창고", this.cmbStoreHouses.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("매출송장출력_창고", this.m_cfgForm.GetValue("매출송장출력_창고", "-1"));
            }
            ControlsUtil.PerformClick(this.btnQuery);
        }

        /// <summary>
        /// Opens the category search dialog owned by this window's owner, and acts only when
        /// ShowDialog returns true. Setting SelectedValue may raise the category combo's
        /// SelectionChanged handler.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow f = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            f.Owner = this.Owner;
            bool? r = f.ShowDialog();
            if (r == true)
            {
                cmbProductCategory.SelectedValue = f.Code2_Sub_Result;
                // Clears the grid so rows loaded under the old category are not left on screen.
                dataGrid1.ItemsSource = null;
            }
        }
    }
}
