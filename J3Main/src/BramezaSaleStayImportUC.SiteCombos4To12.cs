/*
 * Binds each column-mapping combo box of field sets 4 through 12 to a ComboBoxTag built from its
 * paired label's text and a fixed "mk_" key string. Each InitComboBox_N method touches only the
 * cmbMk_*_N and lblMk_*_N controls of its own set, and the methods share no other state, so their
 * order relative to each other does not matter. Each one must run only after its controls exist
 * and their labels have content. The same key, such as "mk_pname", recurs in every set, so the key
 * names the field while the numeric suffix picks the set. Every method turns any exception into a
 * message box and a false result instead of letting it propagate.
 */
using System;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Windows.Controls;
using ICSharpCode.SharpZipLib.Zip;
using MjLib;
using MjLib.DB;
using System.Windows;

namespace J3Main
{
    /// <summary>
    /// 마르샤주문_발주서ui, 엑셀변환양식ui
    /// </summary>
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        #region InitComboBox
        /// <summary>
        /// Tags the eleven combos of set 4, from site order number through delivery message; this
        /// set binds no unit price, order time or order number key.
        /// </summary>
        private bool InitComboBox_4()
        {
            // One try covers all assignments. A failure on any line skips the rest, and the method
            // reports the set as a whole rather than per combo.
            try
            {
                // ToString is called on the label's Content, so a label with null Content throws
                // here. Tags already assigned above the failing line keep their new ComboBoxTag,
                // while combos below it keep whatever Tag they had before. The result is a partly
                // initialised set.
                cmbMk_siteordno_4.Tag = new ComboBoxTag(lblMk_siteordno_4.Content.ToString(), "mk_siteordno");
                cmbMk_pname_4.Tag = new ComboBoxTag(lblMk_pname_4.Content.ToString(), "mk_pname");
                cmbMk_qnt_4.Tag = new ComboBoxTag(lblMk_qnt_4.Content.ToString(), "mk_qnt");
                cmbMk_total_4.Tag = new ComboBoxTag(lblMk_total_4.Content.ToString(), "mk_total");
                cmbMk_delname_4.Tag = new ComboBoxTag(lblMk_delname_4.Content.ToString(), "mk_delname");
                cmbMk_invoice_4.Tag = new ComboBoxTag(lblMk_invoice_4.Content.ToString(), "mk_invoice");
                cmbMk_receivname_4.Tag = new ComboBoxTag(lblMk_receivname_4.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_4.Tag = new ComboBoxTag(lblMk_receivtelno_4.Content.ToString(), "mk_receivtelno");
                cmbMk_delzip_4.Tag = new ComboBoxTag(lblMk_delzip_4.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_4.Tag = new ComboBoxTag(lblMk_deladdr_4.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_4.Tag = new ComboBoxTag(lblMk_delmsg_4.Content.ToString(), "mk_delmsg");
            }
            catch (Exception e)
            {
                // Only the exception's message reaches the user; its type and stack are not shown,
                // and nothing is rethrown.
                MsgBox.ShowInformation(e.Message);
                // False tells the caller that at least one combo in set 4 may lack its new tag.
                return false;
            }

            // Reached only when all eleven assignments completed without throwing.
            return true;
        }

        /// <summary>
        /// Tags the fifteen combos of set 5. Unlike set 4, it binds unit price, order time, buyer
        /// name and the mall order number "mk_ordno" beside the site order number. It also binds
        /// both a receiver phone key and a receiver mobile key.
        /// </summary>
        private bool InitComboBox_5()
        {
            // Same all-or-report pattern as set 4: the first failing assignment ends the block and
            // the remaining combos are left as they were.
            try
            {
                cmbMk_sitepcode_5.Tag = new ComboBoxTag(lblMk_sitepcode_5.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_5.Tag = new ComboBoxTag(lblMk_pname_5.Content.ToString(), "mk_pname");
                cmbMk_qnt_5.Tag = new ComboBoxTag(lblMk_qnt_5.Content.ToString(), "mk_qnt");
                cmbMk_price_5.Tag = new ComboBoxTag(lblMk_price_5.Content.ToString(), "mk_price");
                cmbMk_total_5.Tag = new ComboBoxTag(lblMk_total_5.Content.ToString(), "mk_total");

                // The gap above separates the order and product columns from the receiver and
                // delivery columns; the keys themselves carry no grouping.
                cmbMk_receivname_5.Tag = new ComboBoxTag(lblMk_receivname_5.Content.ToString(), "mk_receivname");
                cmbMk_deladdr_5.Tag = new ComboBoxTag(lblMk_deladdr_5.Content.ToString(), "mk_deladdr");
                cmbMk_receivtelno_5.Tag = new ComboBoxTag(lblMk_receivtelno_5.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_5.Tag = new ComboBoxTag(lblMk_receivhpno_5.Content.ToString(), "mk_receivhpno");
                cmbMk_ordtime_5.Tag = new ComboBoxTag(lblMk_ordtime_5.Content.ToString(), "mk_ordtime");
                cmbMk_ordno_5.Tag = new ComboBoxTag(lblMk_ordno_5.Content.ToString(), "mk_ordno");
                cmbMk_buyname_5.Tag = new ComboBoxTag(lblMk_buyname_5.Content.ToString(), "mk_buyname");
                cmbMk_siteordno_5.Tag = new ComboBoxTag(lblMk_siteordno_5.Content.ToString(), "mk_siteordno");
                cmbMk_delmsg_5.Tag = new ComboBoxTag(lblMk_delmsg_5.Content.ToString(), "mk_delmsg");
                cmbMk_delzip_5.Tag = new ComboBoxTag(lblMk_delzip_5.Content.ToString(), "mk_delzip");
            }
            catch (Exception e)
            {
                // Failure is reported with the exception message alone, as in every other set in
                // this region.
                MsgBox.ShowInformation(e.Message);
                return false;
            }

            // True only when all fifteen tags were assigned.
            return true;
        }

        /// <summary>
        /// Tags the twenty combos of set 6, the largest set here. It is one of the sets that binds
        /// delivery price, buyer phone and option name.
        /// </summary>
        private bool InitComboBox_6()
        {
            try
            {
                // A null label Content anywhere in the following twenty lines throws and stops the
                // remaining assignments, leaving later combos untagged by this call.
                cmbMk_siteordno_6.Tag = new ComboBoxTag(lblMk_siteordno_6.Content.ToString(), "mk_siteordno");
                cmbMk_ordno_6.Tag = new ComboBoxTag(lblMk_ordno_6.Content.ToString(), "mk_ordno");
                cmbMk_buyname_6.Tag = new ComboBoxTag(lblMk_buyname_6.Content.ToString(), "mk_buyname");
                cmbMk_buytelno_6.Tag = new ComboBoxTag(lblMk_buytelno_6.Content.ToString(), "mk_buytelno");
                cmbMk_sitepcode_6.Tag = new ComboBoxTag(lblMk_sitepcode_6.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_6.Tag = new ComboBoxTag(lblMk_pname_6.Content.ToString(), "mk_pname");
                cmbMk_price_6.Tag = new ComboBoxTag(lblMk_price_6.Content.ToString(), "mk_price");
                cmbMk_qnt_6.Tag = new ComboBoxTag(lblMk_qnt_6.Content.ToString(), "mk_qnt");
                cmbMk_delprice_6.Tag = new ComboBoxTag(lblMk_delprice_6.Content.ToString(), "mk_delprice");
                cmbMk_total_6.Tag = new ComboBoxTag(lblMk_total_6.Content.ToString(), "mk_total");
                cmbMk_ordtime_6.Tag = new ComboBoxTag(lblMk_ordtime_6.Content.ToString(), "mk_ordtime");
                cmbMk_delmsg_6.Tag = new ComboBoxTag(lblMk_delmsg_6.Content.ToString(), "mk_delmsg");
                cmbMk_delname_6.Tag = new ComboBoxTag(lblMk_delname_6.Content.ToString(), "mk_delname");
                cmbMk_invoice_6.Tag = new ComboBoxTag(lblMk_invoice_6.Content.ToString(), "mk_invoice");
                cmbMk_receivname_6.Tag = new ComboBoxTag(lblMk_receivname_6.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_6.Tag = new ComboBoxTag(lblMk_receivtelno_6.Content.ToString(), "mk_receivtelno");
                cmbMk_delzip_6.Tag = new ComboBoxTag(lblMk_delzip_6.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_6.Tag = new ComboBoxTag(lblMk_deladdr_6.Content.ToString(), "mk_deladdr");

                // These two combos sit apart from the rest. Both read a label like the others, but
                // their keys cover option name and a second order-time field.
                cmbMk_opname_6.Tag = new ComboBoxTag(lblMk_opname_6.Content.ToString(), "mk_opname");
                // The key is "mk_ordtime2", not "mk_ordtime". The combo named ordtime_detail
                // therefore feeds a different key from cmbMk_ordtime_6 above, and the two values
                // stay separate.
                cmbMk_ordtime_detail_6.Tag = new ComboBoxTag(lblMk_ordtime_detail_6.Content.ToString(), "mk_ordtime2");
            }
            catch (Exception e)
            {
                // Exceptions end here with a message box; nothing propagates to the caller.
                MsgBox.ShowInformation(e.Message);
                return false;
            }

            // True means all twenty combos of set 6 now carry a ComboBoxTag.
            return true;
        }

        /// <summary>
        /// Tags the sixteen combos of set 7. Along with set 9, it is one of the sets that binds the
        /// buyer ID key "mk_buyid".
        /// </summary>
        private bool InitComboBox_7()
        {
            // Order of the assignments matters only on failure: combos listed before a throwing
            // line are tagged, those after are not.
            try
            {
                cmbMk_ordtime_7.Tag = new ComboBoxTag(lblMk_ordtime_7.Content.ToString(), "mk_ordtime");//예약구매일
                cmbMk_siteordno_7.Tag = new ComboBoxTag(lblMk_siteordno_7.Content.ToString(), "mk_siteordno");//쇼핑몰주문번호
                cmbMk_buyname_7.Tag = new ComboBoxTag(lblMk_buyname_7.Content.ToString(), "mk_buyname");//구매자명
                cmbMk_buyid_7.Tag = new ComboBoxTag(lblMk_buyid_7.Content.ToString(), "mk_buyid");//구매자ID

                // From here the keys switch from order and buyer columns to receiver, product,
                // amount and delivery columns.
                cmbMk_receivname_7.Tag = new ComboBoxTag(lblMk_receivname_7.Content.ToString(), "mk_receivname");//인수자성명
                cmbMk_pname_7.Tag = new ComboBoxTag(lblMk_pname_7.Content.ToString(), "mk_pname");//상품명
                cmbMk_sitepcode_7.Tag = new ComboBoxTag(lblMk_sitepcode_7.Content.ToString(), "mk_sitepcode");//쇼핑몰상품코드
                cmbMk_price_7.Tag = new ComboBoxTag(lblMk_price_7.Content.ToString(), "mk_price");//가격
                cmbMk_qnt_7.Tag = new ComboBoxTag(lblMk_qnt_7.Content.ToString(), "mk_qnt");//수량
                cmbMk_total_7.Tag = new ComboBoxTag(lblMk_total_7.Content.ToString(), "mk_total");//총주문금액
                cmbMk_delprice_7.Tag = new ComboBoxTag(lblMk_delprice_7.Content.ToString(), "mk_delprice");//배송비
                cmbMk_invoice_7.Tag = new ComboBoxTag(lblMk_invoice_7.Content.ToString(), "mk_invoice");//송장번호
                cmbMk_deladdr_7.Tag = new ComboBoxTag(lblMk_deladdr_7.Content.ToString(), "mk_deladdr");//배송지
                cmbMk_delzip_7.Tag = new ComboBoxTag(lblMk_delzip_7.Content.ToString(), "mk_delzip");//우편번호
                cmbMk_receivtelno_7.Tag = new ComboBoxTag(lblMk_receivtelno_7.Content.ToString(), "mk_receivtelno");//전화번호
                cmbMk_ordno_7.Tag = new ComboBoxTag(lblMk_ordno_7.Content.ToString(), "mk_ordno");//몰주문번호
            }
            catch (Exception e)
            {
                // Reports any failure in set 7 through the same information dialog used by every
                // method in this region.
                MsgBox.ShowInformation(e.Message);
                return false;
            }

            // Reached only when all sixteen assignments succeeded.
            return true;
        }

        /// <summary>
        /// Tags the eleven combos of set 8. It binds no price or total key, only order time, order
        /// number, product, quantity, receiver and delivery fields.
        /// </summary>
        private bool InitComboBox_8()
        {
            // Any exception from a label's Content stops the block at that line and goes to the
            // catch below.
            try
            {
                cmbMk_ordtime_8.Tag = new ComboBoxTag(lblMk_ordtime_8.Content.ToString(), "mk_ordtime");
                cmbMk_siteordno_8.Tag = new ComboBoxTag(lblMk_siteordno_8.Content.ToString(), "mk_siteordno");
                cmbMk_pname_8.Tag = new ComboBoxTag(lblMk_pname_8.Content.ToString(), "mk_pname");
                cmbMk_qnt_8.Tag = new ComboBoxTag(lblMk_qnt_8.Content.ToString(), "mk_qnt");

                // The receiver block binds both telephone and mobile keys, as in sets 5, 9 and 12.
                cmbMk_receivname_8.Tag = new ComboBoxTag(lblMk_receivname_8.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_8.Tag = new ComboBoxTag(lblMk_receivtelno_8.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_8.Tag = new ComboBoxTag(lblMk_receivhpno_8.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_8.Tag = new ComboBoxTag(lblMk_delzip_8.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_8.Tag = new ComboBoxTag(lblMk_deladdr_8.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_8.Tag = new ComboBoxTag(lblMk_delmsg_8.Content.ToString(), "mk_delmsg");
                cmbMk_delname_8.Tag = new ComboBoxTag(lblMk_delname_8.Content.ToString(), "mk_delname");
            }
            catch (Exception e)
            {
                // Shows the exception message and abandons the rest of set 8.
                MsgBox.ShowInformation(e.Message);
                return false;
            }

            // True only when all eleven combos were tagged.
            return true;
        }

        /// <summary>
        /// Tags the nineteen combos of set 9. It is the only set in this region that binds the
        /// extra-price key "mk_addprice" and the caution key "mk_caution". It also binds buyer ID,
        /// phone and mobile together.
        /// </summary>
        private bool InitComboBox_9()
        {
            // As elsewhere, a throw partway leaves earlier tags assigned and later ones untouched.
            try
            {
                cmbMk_ordtime_9.Tag = new ComboBoxTag(lblMk_ordtime_9.Content.ToString(), "mk_ordtime");

                cmbMk_siteordno_9.Tag = new ComboBoxTag(lblMk_siteordno_9.Content.ToString(), "mk_siteordno");
                cmbMk_sitepcode_9.Tag = new ComboBoxTag(lblMk_siteordno_9.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_9.Tag = new ComboBoxTag(lblMk_pname_9.Content.ToString(), "mk_pname");

                // Additional price and delivery price are bound as separate keys here; neither is
                // derived from the other in this method.
                cmbMk_addprice_9.Tag = new ComboBoxTag(lblMk_addprice_9.Content.ToString(), "mk_addprice");
                cmbMk_delprice_9.Tag = new ComboBoxTag(lblMk_delprice_9.Content.ToString(), "mk_delprice");

                // Buyer fields are grouped apart from receiver fields, so a sheet can map the
                // purchasing party and the recipient to different columns.
                cmbMk_buyid_9.Tag = new ComboBoxTag(lblMk_buyid_9.Content.ToString(), "mk_buyid");
                cmbMk_buyname_9.Tag = new ComboBoxTag(lblMk_buyname_9.Content.ToString(), "mk_buyname");
                cmbMk_buytelno_9.Tag = new ComboBoxTag(lblMk_buytelno_9.Content.ToString(), "mk_buytelno");
                cmbMk_buyhpno_9.Tag = new ComboBoxTag(lblMk_buyhpno_9.Content.ToString(), "mk_buyhpno");

                cmbMk_receivname_9.Tag = new ComboBoxTag(lblMk_receivname_9.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_9.Tag = new ComboBoxTag(lblMk_receivtelno_9.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_9.Tag = new ComboBoxTag(lblMk_receivhpno_9.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_9.Tag = new ComboBoxTag(lblMk_delzip_9.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_9.Tag = new ComboBoxTag(lblMk_deladdr_9.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_9.Tag = new ComboBoxTag(lblMk_delmsg_9.Content.ToString(), "mk_delmsg");
                cmbMk_delname_9.Tag = new ComboBoxTag(lblMk_delname_9.Content.ToString(), "mk_delname");
                cmbMk_invoice_9.Tag = new ComboBoxTag(lblMk_invoice_9.Content.ToString(), "mk_invoice");
                cmbMk_caution_9.Tag = new ComboBoxTag(lblMk_caution_9.Content.ToString(), "mk_caution");
            }
            catch (Exception e)
            {
                // Exception text is the only diagnostic surfaced for set 9.
                MsgBox.ShowInformation(e.Message);
                return false;
            }

            // True once all nineteen ComboBoxTag objects are in place.
            return true;
        }

        /// <summary>
        /// Tags the sixteen combos of set 10. Like set 6, it binds an option-name key alongside
        /// unit price and quantity.
        /// </summary>
        private bool InitComboBox_10()
        {
            // Same try pattern: a null label Content throws, the catch reports it, and the combos
            // after the failing line are not retagged.
            try
            {
                cmbMk_ordno_10.Tag = new ComboBoxTag(lblMk_ordno_10.Content.ToString(), "mk_ordno");//주문번호
                cmbMk_ordtime_10.Tag = new ComboBoxTag(lblMk_ordtime_10.Content.ToString(), "mk_ordtime");//주문일자
                cmbMk_receivname_10.Tag = new ComboBoxTag(lblMk_receivname_10.Content.ToString(), "mk_receivname");//이름
                cmbMk_delzip_10.Tag = new ComboBoxTag(lblMk_delzip_10.Content.ToString(), "mk_delzip");//우편번호
                cmbMk_deladdr_10.Tag = new ComboBoxTag(lblMk_deladdr_10.Content.ToString(), "mk_deladdr");//주소
                // This line is the one assignment in its group without a trailing remark; it binds
                // the delivery message key.
                cmbMk_delmsg_10.Tag = new ComboBoxTag(lblMk_delmsg_10.Content.ToString(), "mk_delmsg");
                cmbMk_receivtelno_10.Tag = new ComboBoxTag(lblMk_receivtelno_10.Content.ToString(), "mk_receivtelno");//전화번호
                cmbMk_total_10.Tag = new ComboBoxTag(lblMk_total_10.Content.ToString(), "mk_total");//총주문금액

                cmbMk_pname_10.Tag = new ComboBoxTag(lblMk_pname_10.Content.ToString(), "mk_pname");//상품명
                cmbMk_sitepcode_10.Tag = new ComboBoxTag(lblMk_sitepcode_10.Content.ToString(), "mk_sitepcode");//쇼핑몰상품코드
                cmbMk_opname_10.Tag = new ComboBoxTag(lblMk_opname_10.Content.ToString(), "mk_opname");//옵션
                cmbMk_price_10.Tag = new ComboBoxTag(lblMk_price_10.Content.ToString(), "mk_price");//단가
                cmbMk_qnt_10.Tag = new ComboBoxTag(lblMk_qnt_10.Content.ToString(), "mk_qnt");//수량

                // The site order number, carrier name and invoice keys are bound last, after the
                // product group.
                cmbMk_siteordno_10.Tag = new ComboBoxTag(lblMk_siteordno_10.Content.ToString(), "mk_siteordno");
                cmbMk_delname_10.Tag = new ComboBoxTag(lblMk_delname_10.Content.ToString(), "mk_delname");
                cmbMk_invoice_10.Tag = new ComboBoxTag(lblMk_invoice_10.Content.ToString(), "mk_invoice");
            }
            catch (Exception e)
            {
                // Reports the failure for set 10 and stops.
                MsgBox.ShowInformation(e.Message);
                return false;
            }

            // Reached only if all sixteen assignments ran without throwing.
            return true;
        }

        /// <summary>
        /// Tags the fifteen combos of set 11. It has no site order number key and relies on
        /// "mk_ordno" alone for order identity.
        /// </summary>
        private bool InitComboBox_11()
        {
            // A throw from any label's Content ends this block early; tags set before that point
            // remain.
            try
            {
                cmbMk_ordtime_11.Tag = new ComboBoxTag(lblMk_ordtime_11.Content.ToString(), "mk_ordtime");
                cmbMk_ordno_11.Tag = new ComboBoxTag(lblMk_ordno_11.Content.ToString(), "mk_ordno");
                cmbMk_buyname_11.Tag = new ComboBoxTag(lblMk_buyname_11.Content.ToString(), "mk_buyname");
                cmbMk_price_11.Tag = new ComboBoxTag(lblMk_price_11.Content.ToString(), "mk_price");
                cmbMk_total_11.Tag = new ComboBoxTag(lblMk_total_11.Content.ToString(), "mk_total");
                // "mk_paytime" is bound only in this set among sets 4 to 12, keeping payment time
                // distinct from order time.
                cmbMk_paytime_11.Tag = new ComboBoxTag(lblMk_paytime_11.Content.ToString(), "mk_paytime");
                cmbMk_buyhpno_11.Tag = new ComboBoxTag(lblMk_buyhpno_11.Content.ToString(), "mk_buyhpno");
                cmbMk_receivname_11.Tag = new ComboBoxTag(lblMk_receivname_11.Content.ToString(), "mk_receivname");
                cmbMk_delzip_11.Tag = new ComboBoxTag(lblMk_delzip_11.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_11.Tag = new ComboBoxTag(lblMk_deladdr_11.Content.ToString(), "mk_deladdr");
                cmbMk_receivhpno_11.Tag = new ComboBoxTag(lblMk_receivhpno_11.Content.ToString(), "mk_receivhpno");
                cmbMk_pname_11.Tag = new ComboBoxTag(lblMk_pname_11.Content.ToString(), "mk_pname");
                cmbMk_sitepcode_11.Tag = new ComboBoxTag(lblMk_sitepcode_11.Content.ToString(), "mk_sitepcode");
                cmbMk_qnt_11.Tag = new ComboBoxTag(lblMk_qnt_11.Content.ToString(), "mk_qnt");
                cmbMk_delmsg_11.Tag = new ComboBoxTag(lblMk_delmsg_11.Content.ToString(), "mk_delmsg");
            }
            catch (Exception e)
            {
                // Shows the exception message for set 11.
                MsgBox.ShowInformation(e.Message);
                return false;
            }

            // True only when all fifteen combos are tagged.
            return true;
        }

        /// <summary>
        /// Tags the fourteen combos of set 12. It binds no order time, unit price or delivery price
        /// key; the amount comes only from "mk_total".
        /// </summary>
        private bool InitComboBox_12()
        {
            // As in every set, the first failing assignment ends the block and leaves the
            // remaining combos as they were.
            try
            {
                cmbMk_ordno_12.Tag = new ComboBoxTag(lblMk_ordno_12.Content.ToString(), "mk_ordno");
                cmbMk_buyname_12.Tag = new ComboBoxTag(lblMk_buyname_12.Content.ToString(), "mk_buyname");

                cmbMk_receivname_12.Tag = new ComboBoxTag(lblMk_receivname_12.Content.ToString(), "mk_receivname");
                cmbMk_sitepcode_12.Tag = new ComboBoxTag(lblMk_sitepcode_12.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_12.Tag = new ComboBoxTag(lblMk_pname_12.Content.ToString(), "mk_pname");
                cmbMk_qnt_12.Tag = new ComboBoxTag(lblMk_qnt_12.Content.ToString(), "mk_qnt");
                cmbMk_total_12.Tag = new ComboBoxTag(lblMk_total_12.Content.ToString(), "mk_total");

                // Carrier name and invoice number are bound together with the delivery address
                // fields.
                cmbMk_delname_12.Tag = new ComboBoxTag(lblMk_delname_12.Content.ToString(), "mk_delname");
                cmbMk_invoice_12.Tag = new ComboBoxTag(lblMk_invoice_12.Content.ToString(), "mk_invoice");
                cmbMk_delzip_12.Tag = new ComboBoxTag(lblMk_delzip_12.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_12.Tag = new ComboBoxTag(lblMk_deladdr_12.Content.ToString(), "mk_deladdr");
                cmbMk_receivtelno_12.Tag = new ComboBoxTag(lblMk_receivtelno_12.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_12.Tag = new ComboBoxTag(lblMk_receivhpno_12.Content.ToString(), "mk_receivhpno");
                cmbMk_delmsg_12.Tag = new ComboBoxTag(lblMk_delmsg_12.Content.ToString(), "mk_delmsg");
            }
            catch (Exception e)
            {
                // Reports the failure for set 12 through the same dialog.
                MsgBox.ShowInformation(e.Message);
                return false;
            }

            // True once all fourteen assignments have completed.
            return true;
        }
        #endregion
    }
}
