/*
 * Reloads the shipping box rows of one sale on the invoice output screen, and keeps the screen's
 * settings and invoice checks alongside. RefreshSheetRow builds one MySQL query that joins each
 * box of the sale to its customer, its product summary and its packing box type. It also works out
 * the recipient's name, phones and address from either the box or the customer's shipping entries.
 * It then calls AddPrintDateTimeCol_Temp to attach print times from cj_invoice, and passes each
 * row with m_dtTable to GVar.Db.DataRowOverwrite. The two SelectionChanged handlers store the
 * user's choice in form settings, and the storehouse handler then re-runs the query through
 * btnQuery. GetKdexpInvoiceCheckTable reads back which of a given set of boxes already hold an
 * invoice number.
 */
using DevExpress.Xpf.Printing;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Data;
using J3Main.BaseClasses;
using J3Main.Modules;
using System.IO.Ports;
using System.Drawing.Printing;
using System.Data.OleDb;
using OpenNETCF.Desktop.Communication;
using System.Net.NetworkInformation;
using System.Windows.Resources;

namespace J3Main
{
    /// <summary>
    /// ZALLETRASaleInvoiceOutPutManageUC.xaml에 대한 상호 작용 논리
    /// 송장 출력(화면)
    /// </summary>
    public partial class ZalletraSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        /// <summary>
        /// Takes a sale key as text and can produce several rows, one for each box of that sale in
        /// zalletra_box_space_sale_m that has at least one detail line.
        /// </summary>
        void RefreshSheetRow(string _midx_sale)
        {
            string sql = string.Empty;
            DataTable dtTable = null;
            int midxSale;
            // Only a value that parses as an int reaches the query text. For example "123" goes
            // on, while "" or "12a" return at once with nothing queried or changed.
            if (!int.TryParse(_midx_sale, out midxSale)) { return; }
            #region [ 쿼리 ]
            sql = "SELECT";
            sql += " a.midx, a.midx_sale,";
            // dealdate comes back as text in year-month-day form, not as a date value.
            sql += " DATE_FORMAT(a.dealdate, '%Y-%m-%d') AS dealdate,";
            sql += " cust.comp_name, ";
            sql += " cust.comp_alias, ";
            sql += " a.remarks AS master_remarks,";
            sql += " a.dealnum,";
            // dealnum_view puts the customer name in brackets after the deal number, so 1001 and
            // name X give "1001 [X]". A NULL part makes the whole value NULL through CONCAT.
            sql += " CONCAT(a.dealnum, ' [', cust.comp_name, ']') AS dealnum_view,";
            sql += " a.ccode,";
            sql += " cust.code2 AS ccode2,";
            sql += " cust.code1 AS ccode1,";
            // qtycheck is a constant 0 column carried on every row.
            sql += " a.invoiceno_det_moto, 0 qtycheck,";
            sql += " a.invoiceno_frt_dv_cd, a.invoiceno_box_type_cd,";
            sql += " cust.deliverysaleyn,";
            // A box ship_base_type of -1 defers to the customer's own setting, and any other value
            // overrides it. This same expression is repeated inline in every CASE below, so a
            // change to it must be made in all copies.
            sql += " CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END AS ship_base_type_real,";
            sql += " a.invoiceprinter, a.shipprinter, a.invoiceprinter_date, a.shipprinter_date, a.Invoice_cancel_date";
            // 출력받는 분 정보
            sql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            // Recipient fields are settled in three cases. With no invoice number yet and
            // deliverysaleyn = 1, a box whose consignee_name is blank after removing spaces takes
            // the customer's entry picked by the effective ship base type; otherwise the box keeps
            // its own value. With no invoice number and deliverysaleyn not 1, the customer's entry
            // is used. Once an invoice number is set, the box's stored value is used.
            sql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            // An effective type of 0 picks the customer's main fields, and 1 to 5 pick ship_*_1 to
            // ship_*_5. Any other value matches no WHEN, so the column comes back NULL.
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.comp_name";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_name_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_name_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_name_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_name_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_name_5";
            sql += " END ELSE a.consignee_name END"; // 비우기
            sql += " ELSE";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.comp_name";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_name_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_name_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_name_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_name_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_name_5";
            sql += " END END "; // 기본값
            sql += " ELSE";
            // A NULL invoiceno_det_moto fails the = '' test too, so it also lands here and takes
            // the box's stored value.
            sql += " a.consignee_name";
            sql += " END AS consignee_name";

            // 출력받는 분 전화번호
            sql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            // Only consignee_name decides between box and customer values, here and in every block
            // below. A box with a blank name but its own phone number still gets the customer's
            // number.
            sql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.telno";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_telno_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_telno_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_telno_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_telno_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_telno_5";
            sql += " END ELSE a.consignee_telno END"; // 비우기
            sql += " ELSE";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.telno";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_telno_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_telno_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_telno_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_telno_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_telno_5";
            sql += " END END"; // 기본값
            sql += " ELSE";
            sql += " a.consignee_telno";
            sql += " END AS consignee_telno";

            // 출력받는 분 핸드폰번호
            sql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            sql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.hpno";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_hpno_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_hpno_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_hpno_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_hpno_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_hpno_5";
            sql += " END ELSE a.consignee_hpno END"; // 비우기
            sql += " ELSE";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.hpno";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_hpno_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_hpno_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_hpno_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_hpno_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_hpno_5";
            sql += " END END"; // 기본값
            sql += " ELSE";
            sql += " a.consignee_hpno";
            sql += " END AS consignee_hpno";
            // 출력받는 분 주소
            sql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            sql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            // In MySQL, CONCAT yields NULL if any part is NULL, so a missing zipcode or address
            // part empties the whole combined address. The parts are also returned one by one in
            // the blocks below.
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN CONCAT(cust.zipcode, ' ', cust.addr_m, ' ', cust.addr_d)";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN CONCAT(cust.ship_zipcode_1, ' ', cust.ship_addr_m_1, ' ', cust.ship_addr_d_1)";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN CONCAT(cust.ship_zipcode_2, ' ', cust.ship_addr_m_2, ' ', cust.ship_addr_d_2)";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN CONCAT(cust.ship_zipcode_3, ' ', cust.ship_addr_m_3, ' ', cust.ship_addr_d_3)";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN CONCAT(cust.ship_zipcode_4, ' ', cust.ship_addr_m_4, ' ', cust.ship_addr_d_4)";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN CONCAT(cust.ship_zipcode_5, ' ', cust.ship_addr_m_5, ' ', cust.ship_addr_d_5)";
            sql += " END ELSE CONCAT(a.consignee_zipcode, ' ', a.consignee_addr_m, ' ', a.consignee_addr_d) END"; // 비우기
            sql += " ELSE";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN CONCAT(cust.zipcode, ' ', cust.addr_m, ' ', cust.addr_d)";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN CONCAT(cust.ship_zipcode_1, ' ', cust.ship_addr_m_1, ' ', cust.ship_addr_d_1)";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN CONCAT(cust.ship_zipcode_2, ' ', cust.ship_addr_m_2, ' ', cust.ship_addr_d_2)";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN CONCAT(cust.ship_zipcode_3, ' ', cust.ship_addr_m_3, ' ', cust.ship_addr_d_3)";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN CONCAT(cust.ship_zipcode_4, ' ', cust.ship_addr_m_4, ' ', cust.ship_addr_d_4)";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN CONCAT(cust.ship_zipcode_5, ' ', cust.ship_addr_m_5, ' ', cust.ship_addr_d_5)";
            sql += " END END"; // 기본값
            sql += " ELSE";
            sql += " CONCAT(a.consignee_zipcode, ' ', a.consignee_addr_m, ' ', a.consignee_addr_d)";
            sql += " END AS consignee_address";
            // 출력받는 분 우편번호
            sql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            sql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.zipcode";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_zipcode_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_zipcode_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_zipcode_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_zipcode_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_zipcode_5";
            sql += " END ELSE a.consignee_zipcode END"; // 비우기
            sql += " ELSE";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.zipcode";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_zipcode_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_zipcode_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_zipcode_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_zipcode_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_zipcode_5";
            sql += " END END"; // 기본값
            sql += " ELSE";
            sql += " a.consignee_zipcode";
            sql += " END AS consignee_zipcode";

            // 출력받는 분 주소(대분류)
            sql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            sql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.addr_m";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_addr_m_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_addr_m_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_addr_m_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_addr_m_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_addr_m_5";
            sql += " END ELSE a.consignee_addr_m END"; // 비우기
            sql += " ELSE";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.addr_m";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_addr_m_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_addr_m_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_addr_m_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_addr_m_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_addr_m_5";
            sql += " END END"; //기본값
            sql += " ELSE";
            sql += " a.consignee_addr_m";
            sql += " END AS consignee_addr_m";

            // 출력받는 분 주소(소+지번분류)
            sql += " , CASE WHEN a.invoiceno_det_moto = '' THEN";
            sql += " CASE WHEN cust.deliverysaleyn = 1 THEN";
            sql += " CASE WHEN REPLACE(a.consignee_name, ' ', '') = '' THEN";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.addr_d";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_addr_d_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_addr_d_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_addr_d_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_addr_d_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_addr_d_5";
            sql += " END ELSE a.consignee_addr_d END"; // 비우기
            sql += " ELSE";
            sql += " CASE WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 0 THEN cust.addr_d";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 1 THEN cust.ship_addr_d_1";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 2 THEN cust.ship_addr_d_2";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 3 THEN cust.ship_addr_d_3";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 4 THEN cust.ship_addr_d_4";
            sql += " WHEN CASE WHEN a.ship_base_type = -1 THEN cust.ship_base_type ELSE a.ship_base_type END = 5 THEN cust.ship_addr_d_5";
            sql += " END END"; // 기본값
            sql += " ELSE";
            sql += " a.consignee_addr_d";
            sql += " END AS consignee_addr_d";

            sql += " , b.pname, a.sum_weight";
            sql += " , b.pname_invoice";
            // A box whose pakingbox_code has no entry in zalletra_pakingboxlist gets base_weight
            // 0, so sum_weight_box equals sum_weight. Otherwise, sum_weight 4.5 with base_weight
            // 0.5 gives 5.0.
            sql += " , IFNULL(d.base_weight, 0) AS base_weight, a.sum_weight + IFNULL(d.base_weight, 0) AS sum_weight_box";
            // shipcharge adds the three charges, so 3000 + 500 + 0 gives 3500. The three parts are
            // also returned on their own on the next line.
            sql += " , a.sum_volume, a.deli_price + a.add_price + a.island_price AS shipcharge, a.deli_type";
            // box_name falls back to a fixed label when the box type is not found. qty is the
            // box's total quantity from subquery c.
            sql += " , IFNULL(d.box_name, '경동택배') AS box_name, c.qty, a.transport_msg";
            sql += " , a.deli_price, a.add_price, a.island_price";
            sql += " , a.visit_take";
            // visit_take is the column when AddonZalletra563Yn is set, and NULL when it is off.
            sql += " , case ifnull(a.visit_take, '') when 0 then '택배' when 1 then '방문' when 2 then '직배송' when 3 then '퀵' when 4 then '배달' ELSE '' end as visit_take_name ";
            sql += " FROM";
            sql += " (";
            // Subquery a holds one row for each box of the chosen sale, with the sale header
            // fields placed next to the box fields.
            sql += " SELECT";
            sql += " m.dealdate, h.midx, h.midx_sale, m.remarks, m.dealnum, m.ccode, m.ocode,";
            sql += " h.sum_weight, h.sum_volume, h.deli_price, h.add_price, h.island_price, h.deli_type,";
            sql += " h.pakingbox_code, h.consignee_name, h.consignee_zipcode, h.consignee_addr_m,";
            sql += " h.consignee_addr_d, h.consignee_telno, h.consignee_hpno, h.transport_msg,";
            sql += " h.invoiceno_det_moto, h.invoiceno_frt_dv_cd, h.invoiceno_box_type_cd, h.ship_base_type,";
            sql += " h.invoiceprinter, h.shipprinter, h.invoiceprinter_date, h.shipprinter_date,";
            sql += " h.Invoice_cancel_date, h.inspection_type";
            
            // The outer select reads this column, so it is NULL when the option is off.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                sql += ", h.visit_take";
            }
            else
            {
                sql += ", NULL AS visit_take";
            }
            
            sql += " FROM sale_m AS m";
            sql += " INNER JOIN customers AS c ON m.ccode = c.code";
            sql += " INNER JOIN zalletra_box_space_sale_m AS h ON m.midx = h.midx_sale";
            sql += " WHERE ";
            // The same office and sale filters are repeated in subqueries b and c. All three must
            // match, since the inner joins keep only boxes found in every one of them.
            sql += " m.ocode = " + GVar.LoginUser.OfficeCode; // 매장에 대한 특수처리(별도)
            sql += " AND m.midx  = " + midxSale;
            sql += " ) AS a";
            sql += " INNER JOIN";
            sql += " (SELECT";
            sql += " a.midx, a.midx_sale,";
            // Inner rows are grouped by product name, so two product codes with the same name
            // merge into one entry. For example, name A with quantities 2 and 1 and name B with 3
            // give the entries A(3) and B(3), joined by ", ".
            sql += " GROUP_CONCAT(CONCAT(a.pname, '(', a.total_qty, ')') SEPARATOR ', ') AS pname,"; // 제품명 누적
            // When a box holds more than one distinct product, pname_invoice shows only the first
            // name by sort order plus a count. The count is SUM(total_qty). For example, A(3) and
            // B(3) give "A 외 6건".
            sql += " CASE WHEN COUNT(DISTINCT a.pname) > 1 THEN CONCAT(MIN(a.pname), ' 외 ', SUM(a.total_qty), '건') ELSE";
            sql += " GROUP_CONCAT(CONCAT(a.pname, '(', a.total_qty, ')') SEPARATOR ', ') END AS pname_invoice";
            sql += " FROM(";
            sql += " SELECT";
            // total_qty sums qty over all detail lines of the box that carry that product name.
            sql += " b.midx, a.midx_sale, p.name AS pname, SUM(b.qty) AS total_qty";
            sql += " FROM";
            sql += " (SELECT h.midx, h.midx_sale";
            sql += " FROM sale_m AS m";
            sql += " INNER JOIN customers AS c ON m.ccode = c.code";
            sql += " INNER JOIN zalletra_box_space_sale_m AS h ON m.midx = h.midx_sale";
            sql += " WHERE ";
            sql += " m.ocode = " + GVar.LoginUser.OfficeCode; // 매장에 대한 특수처리(별도)
            sql += " AND m.midx  = " + midxSale;
            sql += " GROUP BY h.midx, h.midx_sale";
            sql += " ) AS a";
            sql += " INNER JOIN zalletra_box_space_sale_d AS b ON a.midx = b.midx";
            sql += " INNER JOIN product_m AS p ON b.pcode = p.code";
            sql += " GROUP BY b.midx, a.midx_sale, p.name";
            sql += " ) AS a";
            // These are inner joins, so a box with no detail rows (zalletra_box_space_sale_d) is
            // dropped from the result entirely.
            sql += " GROUP BY a.midx, a.midx_sale) AS b ON a.midx = b.midx";
            sql += " INNER JOIN";
            // Subquery c sums qty over every detail line of a box whatever the product. It gives
            // the same total as adding the total_qty values of b for that box.
            sql += " (SELECT b.midx, SUM(b.qty) AS qty";
            sql += " FROM";
            sql += " (SELECT h.midx";
            sql += " FROM sale_m AS m";
            sql += " INNER JOIN customers AS c ON m.ccode = c.code";
            sql += " INNER JOIN zalletra_box_space_sale_m AS h ON m.midx = h.midx_sale";
            sql += " WHERE ";
            sql += " m.ocode = " + GVar.LoginUser.OfficeCode; // 매장에 대한 특수처리(별도)
            sql += " AND m.midx  = " + midxSale;
            sql += " GROUP BY h.midx, h.midx_sale";
            sql += " ) AS a";
            sql += " INNER JOIN zalletra_box_space_sale_d AS b ON a.midx = b.midx";
            sql += " GROUP BY b.midx) AS c ON a.midx = c.midx";
            sql += " INNER JOIN";
            // cust is the customer joined again at the outer level. It supplies the main and
            // shipping entries used by the recipient CASE expressions.
            sql += " customers AS cust ON a.ccode = cust.code";
            // The LEFT JOIN keeps boxes with no matching packing box type. Their d columns are
            // NULL, and the IFNULL defaults above then apply.
            sql += " LEFT JOIN zalletra_pakingboxlist AS d ON a.pakingbox_code = d.code";
            #endregion
            try
            {
                // Any exception from the query ends the method quietly and leaves the screen's
                // rows as they were.
                dtTable = GVar.Db.GetDataTable(sql);
            }
            catch (Exception)
            {
                return;
            }

            // A null table is handled like a failed query.
            if (dtTable == null) { return; }
            // 기본배송정보key 임시추가(비우는 필드 처리조건 미비)
            dtTable.Columns.Add(new DataColumn("ship_base_type", typeof(int)));
            foreach (DataRow dr in dtTable.Rows)
            {
                // Copies the type worked out in SQL, so a box with -1 whose customer has 2 gets 2
                // in ship_base_type, not -1.
                dr["ship_base_type"] = dr["ship_base_type_real"];
            }
            // With no rows there is nothing to merge, and the columns added above only touch this
            // local table.
            if (dtTable.Rows.Count == 0) { return; }
            // Runs before the merge so each row already has print_datetime when it is passed on.
            AddPrintDateTimeCol_Temp(dtTable);
            foreach (DataRow dr in dtTable.Rows)
            {
                // Each fetched row is handed, together with the screen's table m_dtTable, to
                // GVar.Db.DataRowOverwrite.
                GVar.Db.DataRowOverwrite(dr, m_dtTable);
            }
        }

        /// <summary>
        /// Adds a print_datetime column to the given table. It fills the column from cj_invoice for
        /// rows whose invoiceno_det_moto matches an invc_no there, and rows with an empty number or
        /// no match keep DBNull.
        /// </summary>
        private void AddPrintDateTimeCol_Temp(DataTable _dtTable)
        {
            string queryStr = string.Empty;
            string inWhereCluaseQueryStr = string.Empty;
            DataColumn printDatetimeCol = new DataColumn("print_datetime", typeof(DateTime));
            _dtTable.Columns.Add(printDatetimeCol);

            // Grouping by invoice number collapses duplicates, so each number appears once in the
            // IN list even when several boxes share it.
            foreach (var it in _dtTable.AsEnumerable().GroupBy(row => row.Field<string>("invoiceno_det_moto")))
            {
                if (it.Key.ToString() != "")
                {
                    // Builds a quoted, comma-separated list with single quotes doubled. Keys A1
                    // and B'2 give 'A1', 'B''2'.
                    if (inWhereCluaseQueryStr == "")
                        inWhereCluaseQueryStr = "'" + it.Key.ToString().Replace("'", "''") + "'";
                    else
                        inWhereCluaseQueryStr = inWhereCluaseQueryStr + ", '" + it.Key.ToString().Replace("'", "''") + "'";
                }
            }

            // When every row has an empty invoice number the list stays empty and no query runs,
            // since IN () is not valid SQL.
            if (inWhereCluaseQueryStr != "")
            {
                DataTable dt = null;

                queryStr = "SELECT a.invc_no, a.print_datetime FROM cj_invoice AS a";
                queryStr += " WHERE";
                queryStr += " a.invc_no IN (" + inWhereCluaseQueryStr + ")";

                dt = GVar.Db.GetDataTable(queryStr);
                // On a null or empty result the method returns before AcceptChanges, and
                // print_datetime stays empty on every row.
                if (dt == null) { return; }
                if (dt.Rows.Count == 0) { return; }

                foreach (DataRow row in dt.Rows)
                {
                    // DataTable.Select reads a filter expression, so quotes in the invoice number
                    // are doubled here as well.
                    DataRow[] dataRows = _dtTable.Select(" invoiceno_det_moto = '" + row["invc_no"].ToString().Replace("'", "''") + "'");
                    if (dataRows.Length == 0) { continue; }
                    for (int i = 0; i < dataRows.Length; i++)
                    {
                        // If cj_invoice holds several rows with the same invc_no, the row read
                        // last overwrites the earlier values.
                        dataRows[i]["print_datetime"] = row["print_datetime"];
                    }
                }
                // AcceptChanges marks every row Unchanged. Both the values set here and the
                // ship_base_type copies made before this call then stop counting as pending edits.
                _dtTable.AcceptChanges();
            }
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reacts only to a real change. When nothing was deselected, as on the first
            // selection, the handler returns.
            if (e.RemovedItems.Count == 0) { return; }

            if (cmbStoreHouses.SelectedValue != null)
            {
                // Stores the chosen storehouse under a form setting key so the choice is
                // remembered.
                m_cfgForm.SetValue("배송박스별송장출력_창고", cmbStoreHouses.SelectedValue.ToString());
            }
            else
            {
                // With no selection, the stored value is written back unchanged, or "-1" if
                // nothing was stored yet.
                m_cfgForm.SetValue("배송박스별송장출력_창고", m_cfgForm.GetValue("배송박스별송장출력_창고", "-1"));
            }

            // Clicks the query button in code so the list reloads for the new storehouse.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbOrderByLoadPlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection and an empty list. Unlike the storehouse handler, it saves
            // the index without reloading.
            if (e.RemovedItems.Count == 0 || cmbOrderByLoadPlace.Items.Count == 0) { return; }

            m_helper.SaveSettingComboBoxIndex(cmbOrderByLoadPlace, "송장인쇄_적재위치정렬_Position");
        }

        private DataTable GetKdexpInvoiceCheckTable(DataTable _dtTable)
        {
            // Returns midx and invoiceno_det_moto for the given boxes whose invoice number is not
            // empty. A null or empty input gives null and runs no query.
            if (_dtTable == null || _dtTable.Rows.Count == 0) return null;

            // Every row must hold a midx value. The keys are joined with commas, so 10, 11 and 12
            // give IN (10,11,12).
            int[] midxArray = _dtTable.AsEnumerable().Select(r => r.Field<int>("midx")).ToArray();

            string query = "SELECT h.midx, h.invoiceno_det_moto";
            query += " FROM zalletra_box_space_sale_m h";
            // Boxes with a NULL invoice number also fail the <> '' test and are left out, so the
            // result lists only boxes with a set number.
            query += " WHERE h.midx IN (" + string.Join(",", midxArray) + ") AND h.invoiceno_det_moto <> ''";
            return GVar.Db.GetDataTable(query);
        }
    }
}
