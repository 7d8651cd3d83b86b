/*
 * Builds one MySQL SELECT for the invoice output grid, runs it, reshapes the resulting DataTable
 * and binds it to dataGrid1 grouped by order number. The statement joins three derived tables: a
 * (one row per zalletra_box_space_sale_m header with its sale_m data), b (product name summaries
 * per header) and c (total box quantity per header), plus customers and the packing box list. Each
 * derived table repeats the same filter block, built from the date picker, customer finder,
 * delivery type, EDI and warehouse combos and the search box. When a single midx is passed, that
 * block is replaced by a midx match. After loading, the result is stored in the shared field
 * m_dtTable; a ship_base_type column is added, print date columns are added, midx becomes the
 * primary key, and the grid is regrouped.
 */
#region using
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfForms;
using MjWpfControls;
using MjLib;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using System.Data.Odbc;
using MessageBox = System.Windows.MessageBox;
#endregion using

namespace J3Main
{
    /// <summary>
    /// ZalletraSaleInvoiceOutPutManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ZalletraSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        /// <summary>
        /// 시트 재조회. 플로우를 여기서 처리함.
        /// </summary>
        /// <param name="_bConfirmYn">일단 정상인거 다 조회하려다 느려서 미확정(주문원장, 단가마스터))만</param>
        private void RefreshSheet(bool isSkipMsgBox = false, bool _bConfirmYn = false, string _sMidx = "")
        {
            // The whole statement is built up in this string by appending fragments, so each
            // fragment starts with a space to keep tokens apart.
            string sSql = string.Empty;
            // Runs before the query is built or executed, so it takes effect even if the query
            // later fails and the method returns early.
            SetConfirmSpread(_bConfirmYn);

            // The outer select list reads from derived table a (header and sale data), b (product
            // text), c (quantity), cust (customer master) and d (packing box).
            sSql = "SELECT";
            sSql += " a.midx, a.midx_sale,";
            sSql += " DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate,";

            // 주문처명
            sSql += " cust.comp_name, ";
            sSql += " cust.comp_alias, ";

            sSql += " a.remarks AS master_remarks,";

            // 주문번호, 주문번호[주문처명]
            sSql += " a.dealnum,";
            // The grid groups on dealnum_view later in this method, so renaming this alias breaks
            // the grouping.
            sSql += " CONCAT(a.dealnum, ' [', cust.comp_name, ']') AS dealnum_view,";

            // 코드, EDI코드, 배송비발생코드1
            sSql += " a.ccode,";
            sSql += " cust.code2 AS ccode2,";
            sSql += " cust.code1 AS ccode1,";

            // EDI여부
            sSql += " a.invoiceno_det_moto, 0 qtycheck,";
            // 수정컬럼
            sSql += " a.invoiceno_frt_dv_cd, a.invoiceno_box_type_cd,";

            // 배송처
            sSql += " cust.deliverysaleyn,";
            // -1 on the header means "use the customer's default". For example, header -1 with
            // customer 2 gives 2, while header 3 gives 3 whatever the customer holds. The same
            // CASE is repeated inside each consignee column below, because a select alias cannot
            // be referenced within the same select list, so all copies must change together.
            sSql += " CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END AS ship_base_type_real,";

            // Printer and print or cancel date columns are passed through unchanged from the
            // header row.
            sSql += " a.invoiceprinter, a.shipprinter, a.invoiceprinter_date, a.shipprinter_date, a.Invoice_cancel_date";

            // 수취인
            sSql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            // If invoiceno_det_moto is non-empty, the header's own consignee_name is used as is.
            // If it is empty and deliverysaleyn is 1, the header name wins unless it is blank
            // after spaces are removed. If it is empty and deliverysaleyn is not 1, the name
            // always comes from the customer by effective ship base type. An effective type
            // outside 0 to 5 yields NULL.
            sSql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sSql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            // Type 0 takes the customer's own comp_name; types 1 to 5 take the matching
            // ship_name_n slot. For example, an effective type of 2 gives cust.ship_name_2.
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.comp_name";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_name_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_name_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_name_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_name_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_name_5";
            sSql += " END ELSE a.consignee_name END";
            sSql += " ELSE";
            // This branch covers deliverysaleyn not equal to 1, and it ignores any consignee_name
            // typed on the header.
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.comp_name";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_name_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_name_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_name_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_name_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_name_5";
            sSql += " END END ";
            sSql += " ELSE";
            // A non-empty invoiceno_det_moto keeps the header's stored recipient untouched.
            sSql += " a.consignee_name";
            sSql += " END AS consignee_name";

            // 수취인 전화번호
            sSql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            // The phone number follows the same three-way rule as the name, but blankness is still
            // tested on consignee_name, not on consignee_telno. So a named header with an empty
            // phone keeps the empty phone.
            sSql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sSql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            // Type 0 falls back to the customer's main telno; types 1 to 5 take ship_telno_n.
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.telno";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_telno_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_telno_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_telno_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_telno_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_telno_5";
            sSql += " END ELSE a.consignee_telno END";
            sSql += " ELSE";
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.telno";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_telno_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_telno_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_telno_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_telno_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_telno_5";
            sSql += " END END";
            sSql += " ELSE";
            sSql += " a.consignee_telno";
            sSql += " END AS consignee_telno";

            // 수취인 휴대폰번호
            sSql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            // Mobile number uses the same decision tree, again keyed on consignee_name being
            // blank, with hpno for type 0 and ship_hpno_n for types 1 to 5.
            sSql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sSql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.hpno";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_hpno_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_hpno_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_hpno_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_hpno_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_hpno_5";
            sSql += " END ELSE a.consignee_hpno END";
            sSql += " ELSE";
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.hpno";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_hpno_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_hpno_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_hpno_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_hpno_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_hpno_5";
            sSql += " END END";
            sSql += " ELSE";
            sSql += " a.consignee_hpno";
            sSql += " END AS consignee_hpno";

            // 수취인 주소
            sSql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            // The full address joins zipcode, main address and detail address with single spaces,
            // for example '12345', 'A-ro 1', '2F' gives '12345 A-ro 1 2F'. MySQL CONCAT returns
            // NULL if any part is NULL.
            sSql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sSql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN CONCAT(cust.zipcode, ' ', cust.addr_m, ' ', cust.addr_d)";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN CONCAT(cust.ship_zipcode_1, ' ', cust.ship_addr_m_1, ' ', cust.ship_addr_d_1)";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN CONCAT(cust.ship_zipcode_2, ' ', cust.ship_addr_m_2, ' ', cust.ship_addr_d_2)";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN CONCAT(cust.ship_zipcode_3, ' ', cust.ship_addr_m_3, ' ', cust.ship_addr_d_3)";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN CONCAT(cust.ship_zipcode_4, ' ', cust.ship_addr_m_4, ' ', cust.ship_addr_d_4)";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN CONCAT(cust.ship_zipcode_5, ' ', cust.ship_addr_m_5, ' ', cust.ship_addr_d_5)";
            // This is the header's own address, chosen when consignee_name is not blank under
            // deliverysaleyn 1.
            sSql += " END ELSE CONCAT(a.consignee_zipcode, ' ', a.consignee_addr_m, ' ', a.consignee_addr_d) END";
            sSql += " ELSE";
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN CONCAT(cust.zipcode, ' ', cust.addr_m, ' ', cust.addr_d)";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN CONCAT(cust.ship_zipcode_1, ' ', cust.ship_addr_m_1, ' ', cust.ship_addr_d_1)";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN CONCAT(cust.ship_zipcode_2, ' ', cust.ship_addr_m_2, ' ', cust.ship_addr_d_2)";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN CONCAT(cust.ship_zipcode_3, ' ', cust.ship_addr_m_3, ' ', cust.ship_addr_d_3)";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN CONCAT(cust.ship_zipcode_4, ' ', cust.ship_addr_m_4, ' ', cust.ship_addr_d_4)";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN CONCAT(cust.ship_zipcode_5, ' ', cust.ship_addr_m_5, ' ', cust.ship_addr_d_5)";
            sSql += " END END";
            sSql += " ELSE";
            sSql += " CONCAT(a.consignee_zipcode, ' ', a.consignee_addr_m, ' ', a.consignee_addr_d)";
            sSql += " END AS consignee_address";

            // 수취인 우편번호
            sSql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            // The zipcode is also returned on its own, chosen by the same rule, so it stays
            // consistent with consignee_address.
            sSql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sSql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.zipcode";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_zipcode_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_zipcode_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_zipcode_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_zipcode_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_zipcode_5";
            sSql += " END ELSE a.consignee_zipcode END";
            sSql += " ELSE";
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.zipcode";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_zipcode_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_zipcode_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_zipcode_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_zipcode_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_zipcode_5";
            sSql += " END END";
            sSql += " ELSE";
            sSql += " a.consignee_zipcode";
            sSql += " END AS consignee_zipcode";

            // The main address part is selected separately by the same rule, matching the middle
            // piece of consignee_address.
            sSql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            sSql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sSql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.addr_m";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_addr_m_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_addr_m_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_addr_m_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_addr_m_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_addr_m_5";
            sSql += " END ELSE a.consignee_addr_m END";
            sSql += " ELSE";
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.addr_m";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_addr_m_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_addr_m_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_addr_m_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_addr_m_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_addr_m_5";
            sSql += " END END";
            sSql += " ELSE";
            sSql += " a.consignee_addr_m";
            sSql += " END AS consignee_addr_m";

            // The detail address part is selected by the same rule, matching the last piece of
            // consignee_address.
            sSql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            sSql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sSql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.addr_d";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_addr_d_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_addr_d_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_addr_d_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_addr_d_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_addr_d_5";
            sSql += " END ELSE a.consignee_addr_d END";
            sSql += " ELSE";
            sSql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.addr_d";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_addr_d_1";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_addr_d_2";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_addr_d_3";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_addr_d_4";
            sSql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_addr_d_5";
            sSql += " END END";
            sSql += " ELSE";
            sSql += " a.consignee_addr_d";
            sSql += " END AS consignee_addr_d";

            // 품목
            sSql += " , b.pname, a.sum_weight";
            // pname_invoice is the shortened product text built in derived table b; pname is the
            // full list.
            sSql += " , b.pname_invoice";
            // d is left-joined, so a header without a matching packing box gets base weight 0. For
            // example, sum_weight 3.5 with box weight 0.5 gives sum_weight_box 4.0.
            sSql += " , IFNULL(d.base_weight, 0) AS base_weight, a.sum_weight + IFNULL(d.base_weight, 0) AS sum_weight_box";
            // shipcharge adds the three price parts, for example 3000 + 500 + 0 = 3500. Under SQL
            // arithmetic, a NULL in any part makes the total NULL.
            sSql += " , a.sum_volume, a.deli_price + a.add_price + a.island_price AS shipcharge, a.deli_type";
            // box_name falls back to a fixed literal when no packing box row matches. qty is the
            // per-header total from derived table c.
            sSql += " , IFNULL(d.box_name, '경동택배') AS box_name, c.qty, a.transport_msg";
            sSql += " , a.deli_price, a.add_price, a.island_price";
            sSql += " , a.visit_take";
            // Maps visit_take codes 0 to 4 to fixed display labels; any other value gives an empty
            // string.
            sSql += " , case ifnull(a.visit_take, '') when 0 then '택배' when 1 then '방문' when 2 then '직배송' when 3 then '퀵' when 4 then '배달' ELSE '' end as visit_take_name ";
            // 방문수령 컬럼 추가
            sSql += " FROM";
            // Derived table a holds one row per box header (zalletra_box_space_sale_m) joined to
            // its sale_m row. It carries every column the outer CASE expressions need.
            sSql += " (";
            sSql += " SELECT";
            sSql += " m.dealdate, h.midx, h.midx_sale, m.remarks, m.dealnum, m.ccode, m.ocode,";
            sSql += " h.sum_weight, h.sum_volume, h.deli_price, h.add_price, h.island_price, h.deli_type,";
            sSql += " h.pakingbox_code, h.consignee_name, h.consignee_zipcode, h.consignee_addr_m,";
            sSql += " h.consignee_addr_d, h.consignee_telno, h.consignee_hpno, h.transport_msg,";
            sSql += " h.invoiceno_det_moto, h.invoiceno_frt_dv_cd, h.invoiceno_box_type_cd, h.ship_base_type,";
            sSql += " h.invoiceprinter, h.shipprinter, h.invoiceprinter_date, h.shipprinter_date,";
            sSql += " h.Invoice_cancel_date, h.inspection_type";

            // visit_take is read from the header only when this add-on flag is on. Otherwise a
            // NULL column with the same name is supplied, so the outer select's a.visit_take still
            // resolves.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                sSql += ", h.visit_take";
            }
            else
            {
                sSql += ", NULL AS visit_take";
            }
            sSql += " FROM sale_m AS m";
            // This inner join drops sale rows whose ccode has no customers row.
            sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            sSql += " INNER JOIN zalletra_box_space_sale_m AS h ON m.midx = h.midx_sale";
            sSql += " WHERE ";
            // The office restriction applies in both modes, including the single-midx reload.
            sSql += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            // An empty _sMidx means a screen search that applies all UI filters; a non-empty one
            // reloads just that sale header.
            if (_sMidx == "")
            {
                sSql += " AND m.dealdate";
                // The date range is inclusive on both ends through BETWEEN, formatted as
                // yyyy-MM-dd.
                sSql += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                // A non-empty multi-code result takes precedence over the single code. It is
                // appended directly after "m.ccode", so it must already be a complete comparison,
                // for example "IN (1,2)" gives "AND m.ccode IN (1,2)".
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        sSql += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSql += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }
                // The combo's SelectedIndex is used directly as the stored deli_type value, so the
                // item order in the combo must match the codes.
                sSql += string.Format(" AND h.deli_type = {0}", cmbDeliveryType.SelectedIndex);

                // For the EDI combo, index 1 keeps headers with an empty invoiceno_det_moto and
                // index 2 keeps non-empty ones. Any other index, such as 0, adds no condition.
                if (cmbEdiType.SelectedIndex == 1)
                {
                    sSql += " AND h.invoiceno_det_moto = ''";
                }
                else if (cmbEdiType.SelectedIndex == 2)
                {
                    sSql += " AND h.invoiceno_det_moto <> ''";
                }

                if (searchManageBox.IsEmpty() == false)
                {
                    // The search box fragment is wrapped in parentheses so that an OR inside it
                    // cannot escape the surrounding AND chain.
                    sSql += " AND (" + searchManageBox.GetSQL() + ")";
                }
            }
            else
            {
                // The single-midx mode skips the date, customer, delivery, EDI and search filters
                // entirely.
                sSql += " AND m.midx  = " + _sMidx;
            }
            sSql += " ) AS a";
            sSql += " INNER JOIN";
            // Derived table b produces, per header, the full product list pname and the shortened
            // pname_invoice.
            sSql += " (SELECT";
            sSql += " a.midx, a.midx_sale,";
            sSql += " GROUP_CONCAT(CONCAT(a.pname, '(', a.total_qty, ')') SEPARATOR ', ') AS pname,";
            // With more than one distinct product, the text becomes the alphabetically smallest
            // name, ' 외 ', the summed quantity and '건'. For example, A(2) and B(3) give pname
            // 'A(2), B(3)' and pname_invoice 'A 외 5건'. With a single product, both columns are
            // equal.
            sSql += " CASE WHEN COUNT(DISTINCT a.pname) > 1 THEN CONCAT(MIN(a.pname), ' 외 ', SUM(a.total_qty), '건') ELSE";
            sSql += " GROUP_CONCAT(CONCAT(a.pname, '(', a.total_qty, ')') SEPARATOR ', ') END AS pname_invoice";
            sSql += " FROM(";
            sSql += " SELECT";
            // Quantities are summed per header and product name, so two box lines of the same
            // product with qty 1 and 2 appear once as (3).
            sSql += " b.midx, a.midx_sale, p.name AS pname, SUM(b.qty) AS total_qty";
            sSql += " FROM";
            // The innermost query finds the qualifying header ids. It joins sale_d, so a header
            // repeats once per sale line, and the GROUP BY below collapses those repeats.
            sSql += " (SELECT h.midx, h.midx_sale";
            sSql += " FROM sale_m AS m";
            sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            sSql += " INNER JOIN zalletra_box_space_sale_m AS h ON m.midx = h.midx_sale";
            sSql += " WHERE ";
            sSql += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            if (_sMidx == "")
            {
                sSql += " AND m.dealdate";
                sSql += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        sSql += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSql += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }
                sSql += string.Format(" AND h.deli_type = {0}", cmbDeliveryType.SelectedIndex);
                if (cmbEdiType.SelectedIndex == 1)
                {
                    sSql += " AND h.invoiceno_det_moto = ''";
                }
                else if (cmbEdiType.SelectedIndex == 2)
                {
                    sSql += " AND h.invoiceno_det_moto <> ''";
                }

                if (searchManageBox.IsEmpty() == false)
                {
                    sSql += " AND (" + searchManageBox.GetSQL() + ")";
                }

                //창고 대표 필터(2020-08-27)
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    // The warehouse filter is applied only in derived tables b and c, not in a.
                    // Because both are inner-joined on midx, headers with no sale line in the
                    // chosen warehouse disappear from the result. Index 0 adds no filter.
                    sSql += " AND d.scode= " + cmbStoreHouses.SelectedValue;
                }
            }
            else
            {
                sSql += " AND m.midx  = " + _sMidx;
            }
            // Collapsing to one row per header here keeps the repeated sale_d lines from
            // multiplying the box quantities summed next.
            sSql += " GROUP BY h.midx, h.midx_sale";
            sSql += " ) AS a";
            // Quantities and products come from the box detail table, not sale_d. Once a header
            // qualifies, all of its box lines count, whatever their warehouse.
            sSql += " INNER JOIN zalletra_box_space_sale_d AS b ON a.midx = b.midx";
            sSql += " INNER JOIN product_m AS p ON b.pcode = p.code";
            sSql += " GROUP BY b.midx, a.midx_sale, p.name";
            sSql += " ) AS a";
            // b is joined on midx only, which yields one product summary row per header.
            sSql += " GROUP BY a.midx, a.midx_sale) AS b ON a.midx = b.midx";
            sSql += " INNER JOIN";
            // Derived table c totals box quantity per header. Its filter block repeats the one in
            // b, and all three filter blocks must be kept identical for the joins to line up.
            sSql += " (SELECT b.midx, SUM(b.qty) AS qty";
            sSql += " FROM";
            sSql += " (SELECT h.midx";
            sSql += " FROM sale_m AS m";
            sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
            sSql += " INNER JOIN zalletra_box_space_sale_m AS h ON m.midx = h.midx_sale";
            sSql += " WHERE ";
            sSql += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            if (_sMidx == "")
            {
                sSql += " AND m.dealdate";
                sSql += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        sSql += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSql += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }
                sSql += string.Format(" AND h.deli_type = {0}", cmbDeliveryType.SelectedIndex);
                if (cmbEdiType.SelectedIndex == 1)
                {
                    sSql += " AND h.invoiceno_det_moto = ''";
                }
                else if (cmbEdiType.SelectedIndex == 2)
                {
                    sSql += " AND h.invoiceno_det_moto <> ''";
                }

                if (searchManageBox.IsEmpty() == false)
                {
                    sSql += " AND (" + searchManageBox.GetSQL() + ")";
                }

                //창고 대표 필터(2020-08-27)
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sSql += " AND d.scode= " + cmbStoreHouses.SelectedValue;
                }
            }
            else
            {
                sSql += " AND m.midx  = " + _sMidx;
            }
            sSql += " GROUP BY h.midx, h.midx_sale";
            sSql += " ) AS a";
            sSql += " INNER JOIN zalletra_box_space_sale_d AS b ON a.midx = b.midx";
            // c is inner-joined, so a header without any box detail rows is dropped from the
            // result.
            sSql += " GROUP BY b.midx) AS c ON a.midx = c.midx";
            sSql += " INNER JOIN";
            // cust supplies the customer name, alias, codes and the default and slot delivery
            // details used by the CASE expressions above.
            sSql += " customers AS cust ON a.ccode = cust.code";
            // This left join keeps headers with no matching packing box, which then get the
            // default box name and zero base weight.
            sSql += " LEFT JOIN zalletra_pakingboxlist AS d ON a.pakingbox_code = d.code";

            try
            {
                // The result replaces the shared m_dtTable, which later steps and the grid binding
                // read.
                m_dtTable = GVar.Db.GetDataTable(sSql, true);
            }
            catch (Exception ex)
            {
                // On failure the handler runs and the method returns before rebinding, so the grid
                // keeps showing its previous data.
                GMod.ExceptionCommon(ex);
                return;
            }
            Cursor = Cursors.Arrow;

            // ship_base_type is added as an int column and filled from the resolved
            // ship_base_type_real. For example, a header with -1 and a customer with 1 gets 1.
            m_dtTable.Columns.Add(new DataColumn("ship_base_type", typeof(int)));
            foreach (DataRow dRow in m_dtTable.Rows)
            {
                dRow["ship_base_type"] = dRow["ship_base_type_real"];
            }
            // AcceptChanges marks the copied values as unchanged, so they do not appear as pending
            // row edits.
            m_dtTable.AcceptChanges();
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                // The wait dialog surrounds only the print date column step and is shown only when
                // rows exist.
                WaitDialog wd = new WaitDialog(Application.Current.MainWindow, "송장출력일자 출력중...");
                AddPrintDateTimeCol();
                wd.Close();
            }

            // midx becomes the primary key, which requires each result row to have a distinct
            // midx. b and c are grouped per midx, so a yields one row per header.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx" });
            dataGrid1.ItemsSource = m_dtTable;
            // Existing grouping is cleared before the grouping column is set again, so repeated
            // refreshes do not stack groupings.
            dataGrid1.ClearGrouping();
            if (m_dtTable.Rows.Count > 0)
            {
                // Rows are grouped under dealnum_view, putting headers of the same order and
                // customer together.
                dataGrid1.Columns["dealnum_view"].GroupIndex = 0;

                // The expand checkbox decides whether the new groups open expanded or collapsed
                // after each refresh.
                if (chkShowExpand.IsChecked == true)
                {
                    dataGrid1.ExpandAllGroups();
                }
                else
                {
                    dataGrid1.CollapseAllGroups();
                }
                // The success message appears only when at least one row was loaded; an empty
                // result shows the zero-rows message instead.
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }
        }
    }
}
