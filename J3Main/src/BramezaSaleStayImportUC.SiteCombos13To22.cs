/*
 * Attaches a ComboBoxTag to each field-mapping combo box whose name ends in 13 through 22. Each
 * tag pairs the caption of the matching label with a fixed key string such as "mk_pname". Each
 * InitComboBox_N method touches only the controls with suffix N and returns a bool. On any
 * exception it shows the message and returns false. InitComboBox_13 alone also reads
 * cmbCompare.SelectedIndex, which decides the product-name caption, the weight of the
 * receiver-phone label and whether dpCustomer is visible. It therefore reflects the selection at
 * the moment it is called and must be called again to follow a later change.
 */
using System;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Editors;
using System.Windows.Forms;
using DevExpress.Xpf.Bars;

namespace J3Main
{
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {

        /// <summary>
        /// Builds the ten tags for suffix 13. The tag for cmbMk_pname_13 and the related layout
        /// depend on cmbCompare, while the other nine tags take whatever caption their label
        /// already holds.
        /// </summary>
        private bool InitComboBox_13()
        {
            // If any label's Content is null, ToString throws and the catch reports it and returns
            // false. Tags assigned before the failing line stay in place, and the ones after it
            // keep whatever Tag they had before the call.
            try
            {
                // Only index 19 takes the else branch. Every other value goes through this first
                // branch, including one where nothing is selected.
                if (cmbCompare.SelectedIndex != 19)
                {
                    // The caption is written before the next line reads it back, so the tag
                    // carries the new caption. Reversing the two lines would tag the combo with
                    // the caption left over from the previous call or the initial layout.
                    lblMk_pname_13.Content = "주문선택사항";
                    cmbMk_pname_13.Tag = new ComboBoxTag(lblMk_pname_13.Content.ToString(), "mk_pname");
                    // The receiver telephone label is bold for every index except 19. It is set
                    // back to normal in the other branch, so switching back and forth does not
                    // leave a stale weight.
                    lblMk_receivtelno_13.FontWeight = FontWeights.Bold;

                    // Within this branch only index 0 shows dpCustomer. For example, index 3
                    // reaches here and collapses it.
                    if (cmbCompare.SelectedIndex == 0)
                        dpCustomer.Visibility = Visibility.Visible;
                    else
                        dpCustomer.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // The label is updated here as well as in the tag. Later lines and any other
                    // code reading lblMk_pname_13 then see the same caption the tag holds.
                    lblMk_pname_13.Content = "옵션";
                    // Here the caption is passed as a literal rather than read from the label. It
                    // is the same text assigned on the line above, so the result matches what
                    // reading lblMk_pname_13.Content would give.
                    cmbMk_pname_13.Tag = new ComboBoxTag("옵션", "mk_pname");
                    lblMk_receivtelno_13.FontWeight = FontWeights.Normal;
                    // dpCustomer is collapsed for index 19 no matter what it was before, so the
                    // customer selector is hidden in both branches except for index 0.
                    dpCustomer.Visibility = Visibility.Collapsed;
                }

                // The remaining tags are built after the branch and do not depend on cmbCompare.
                // Their captions are whatever these labels contain; this method never changes
                // them.
                cmbMk_qnt_13.Tag = new ComboBoxTag(lblMk_qnt_13.Content.ToString(), "mk_qnt");
                cmbMk_receivname_13.Tag = new ComboBoxTag(lblMk_receivname_13.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_13.Tag = new ComboBoxTag(lblMk_receivtelno_13.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_13.Tag = new ComboBoxTag(lblMk_receivhpno_13.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_13.Tag = new ComboBoxTag(lblMk_delzip_13.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_13.Tag = new ComboBoxTag(lblMk_deladdr_13.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_13.Tag = new ComboBoxTag(lblMk_delmsg_13.Content.ToString(), "mk_delmsg");
                cmbMk_siteordno_13.Tag = new ComboBoxTag(lblMk_siteordno_13.Content.ToString(), "mk_siteordno");
                cmbMk_buyname_13.Tag = new ComboBoxTag(lblMk_buyname_13.Content.ToString(), "mk_buyname");
            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            // True is reached only when every assignment above ran without an exception.
            return true;
        }

        /// <summary>
        /// Assigns eleven tags for suffix 14 with no dependence on any other control's state. A
        /// missing or renamed label or combo would surface at run time as a caught exception, not
        /// as a silent skip.
        /// </summary>
        private bool InitComboBox_14()
        {
            // As with the other methods, a failure part-way leaves the earlier tags of this suffix
            // assigned and the later ones unchanged.
            try
            {

                cmbMk_siteordno_14.Tag = new ComboBoxTag(lblMk_siteordno_14.Content.ToString(), "mk_siteordno");
                cmbMk_sitepcode_14.Tag = new ComboBoxTag(lblMk_sitepcode_14.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_14.Tag = new ComboBoxTag(lblMk_pname_14.Content.ToString(), "mk_pname");
                cmbMk_qnt_14.Tag = new ComboBoxTag(lblMk_qnt_14.Content.ToString(), "mk_qnt");
                cmbMk_buyname_14.Tag = new ComboBoxTag(lblMk_buyname_14.Content.ToString(), "mk_buyname");
                cmbMk_buyhpno_14.Tag = new ComboBoxTag(lblMk_buyhpno_14.Content.ToString(), "mk_buyhpno");
                cmbMk_receivname_14.Tag = new ComboBoxTag(lblMk_receivname_14.Content.ToString(), "mk_receivname");
                cmbMk_receivhpno_14.Tag = new ComboBoxTag(lblMk_receivhpno_14.Content.ToString(), "mk_receivhpno");
                cmbMk_deladdr_14.Tag = new ComboBoxTag(lblMk_deladdr_14.Content.ToString(), "mk_deladdr");
                cmbMk_delzip_14.Tag = new ComboBoxTag(lblMk_delzip_14.Content.ToString(), "mk_delzip");
                cmbMk_delmsg_14.Tag = new ComboBoxTag(lblMk_delmsg_14.Content.ToString(), "mk_delmsg");
            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            return true;
        }

        private bool InitComboBox_15()
        {
            try
            {
                // Suffix 15 carries the largest set in this part, nineteen tags. It is the only
                // one apart from suffix 18 that maps the three time keys mk_coltime, mk_ordtime
                // and mk_paytime.
                cmbMk_coltime_15.Tag = new ComboBoxTag(lblMk_coltime_15.Content.ToString(), "mk_coltime");
                cmbMk_ordtime_15.Tag = new ComboBoxTag(lblMk_ordtime_15.Content.ToString(), "mk_ordtime");
                cmbMk_paytime_15.Tag = new ComboBoxTag(lblMk_paytime_15.Content.ToString(), "mk_paytime");
                cmbMk_siteordno_15.Tag = new ComboBoxTag(lblMk_siteordno_15.Content.ToString(), "mk_siteordno");
                cmbMk_sitepcode_15.Tag = new ComboBoxTag(lblMk_sitepcode_15.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_15.Tag = new ComboBoxTag(lblMk_pname_15.Content.ToString(), "mk_pname");
                cmbMk_opname_15.Tag = new ComboBoxTag(lblMk_opname_15.Content.ToString(), "mk_opname");
                cmbMk_qnt_15.Tag = new ComboBoxTag(lblMk_qnt_15.Content.ToString(), "mk_qnt");
                cmbMk_delprice_15.Tag = new ComboBoxTag(lblMk_delprice_15.Content.ToString(), "mk_delprice");
                cmbMk_buyname_15.Tag = new ComboBoxTag(lblMk_buyname_15.Content.ToString(), "mk_buyname");
                // The buyer telephone combo is keyed "mk_telno", not a name built from its control
                // name. Anything that looks tags up by key has to use that exact string.
                cmbMk_buytelno_15.Tag = new ComboBoxTag(lblMk_buytelno_15.Content.ToString(), "mk_telno");
                cmbMk_buyhpno_15.Tag = new ComboBoxTag(lblMk_buyhpno_15.Content.ToString(), "mk_buyhpno");
                cmbMk_receivname_15.Tag = new ComboBoxTag(lblMk_receivname_15.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_15.Tag = new ComboBoxTag(lblMk_receivtelno_15.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_15.Tag = new ComboBoxTag(lblMk_receivhpno_15.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_15.Tag = new ComboBoxTag(lblMk_delzip_15.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_15.Tag = new ComboBoxTag(lblMk_deladdr_15.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_15.Tag = new ComboBoxTag(lblMk_delmsg_15.Content.ToString(), "mk_delmsg");
                // mk_delname also appears for suffixes 18 through 22, so the same key is shared by
                // combos on several suffixes. The key alone does not tell which suffix a tag came
                // from; the owning combo does.
                cmbMk_delname_15.Tag = new ComboBoxTag(lblMk_delname_15.Content.ToString(), "mk_delname");
            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            return true;
        }

        /// <summary>
        /// Assigns sixteen tags for suffix 16. The set is close to suffix 15 but without the order
        /// and payment time keys, and in a different order, which matters only for which tags are
        /// already set when an exception stops the method.
        /// </summary>
        private bool InitComboBox_16()
        {
            try
            {
                cmbMk_siteordno_16.Tag = new ComboBoxTag(lblMk_siteordno_16.Content.ToString(), "mk_siteordno");
                cmbMk_delprice_16.Tag = new ComboBoxTag(lblMk_delprice_16.Content.ToString(), "mk_delprice");
                cmbMk_buyname_16.Tag = new ComboBoxTag(lblMk_buyname_16.Content.ToString(), "mk_buyname");
                // As for suffix 15, the buyer telephone combo here uses the key "mk_telno".
                cmbMk_buytelno_16.Tag = new ComboBoxTag(lblMk_buytelno_16.Content.ToString(), "mk_telno");
                cmbMk_buyhpno_16.Tag = new ComboBoxTag(lblMk_buyhpno_16.Content.ToString(), "mk_buyhpno");
                cmbMk_receivname_16.Tag = new ComboBoxTag(lblMk_receivname_16.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_16.Tag = new ComboBoxTag(lblMk_receivtelno_16.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_16.Tag = new ComboBoxTag(lblMk_receivhpno_16.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_16.Tag = new ComboBoxTag(lblMk_delzip_16.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_16.Tag = new ComboBoxTag(lblMk_deladdr_16.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_16.Tag = new ComboBoxTag(lblMk_delmsg_16.Content.ToString(), "mk_delmsg");
                cmbMk_sitepcode_16.Tag = new ComboBoxTag(lblMk_sitepcode_16.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_16.Tag = new ComboBoxTag(lblMk_pname_16.Content.ToString(), "mk_pname");
                cmbMk_opname_16.Tag = new ComboBoxTag(lblMk_opname_16.Content.ToString(), "mk_opname");
                cmbMk_qnt_16.Tag = new ComboBoxTag(lblMk_qnt_16.Content.ToString(), "mk_qnt");
                cmbMk_coltime_16.Tag = new ComboBoxTag(lblMk_coltime_16.Content.ToString(), "mk_coltime");
            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            return true;
        }

        /// <summary>
        /// Assigns twelve tags for suffix 17. It is one of the two suffixes, with 18, that map
        /// mk_price, and it has no option-name or time keys.
        /// </summary>
        private bool InitComboBox_17()
        {
            try
            {
                cmbMk_siteordno_17.Tag = new ComboBoxTag(lblMk_siteordno_17.Content.ToString(), "mk_siteordno");
                cmbMk_buyname_17.Tag = new ComboBoxTag(lblMk_buyname_17.Content.ToString(), "mk_buyname");
                cmbMk_buyhpno_17.Tag = new ComboBoxTag(lblMk_buyhpno_17.Content.ToString(), "mk_buyhpno");
                cmbMk_pname_17.Tag = new ComboBoxTag(lblMk_pname_17.Content.ToString(), "mk_pname");
                cmbMk_sitepcode_17.Tag = new ComboBoxTag(lblMk_sitepcode_17.Content.ToString(), "mk_sitepcode");
                cmbMk_qnt_17.Tag = new ComboBoxTag(lblMk_qnt_17.Content.ToString(), "mk_qnt");
                cmbMk_price_17.Tag = new ComboBoxTag(lblMk_price_17.Content.ToString(), "mk_price");

                cmbMk_receivname_17.Tag = new ComboBoxTag(lblMk_receivname_17.Content.ToString(), "mk_receivname");
                cmbMk_receivhpno_17.Tag = new ComboBoxTag(lblMk_receivhpno_17.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_17.Tag = new ComboBoxTag(lblMk_delzip_17.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_17.Tag = new ComboBoxTag(lblMk_deladdr_17.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_17.Tag = new ComboBoxTag(lblMk_delmsg_17.Content.ToString(), "mk_delmsg");
            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            return true;
        }

        /// <summary>
        /// Assigns seventeen tags for suffix 18, which combines the option name, price, delivery
        /// name and all three time keys.
        /// </summary>
        private bool InitComboBox_18()
        {
            try
            {
                cmbMk_siteordno_18.Tag = new ComboBoxTag(lblMk_siteordno_18.Content.ToString(), "mk_siteordno");
                cmbMk_buyname_18.Tag = new ComboBoxTag(lblMk_buyname_18.Content.ToString(), "mk_buyname");
                cmbMk_buyhpno_18.Tag = new ComboBoxTag(lblMk_buyhpno_18.Content.ToString(), "mk_buyhpno");
                cmbMk_sitepcode_18.Tag = new ComboBoxTag(lblMk_sitepcode_18.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_18.Tag = new ComboBoxTag(lblMk_pname_18.Content.ToString(), "mk_pname");
                cmbMk_opname_18.Tag = new ComboBoxTag(lblMk_opname_18.Content.ToString(), "mk_opname");
                cmbMk_qnt_18.Tag = new ComboBoxTag(lblMk_qnt_18.Content.ToString(), "mk_qnt");
                cmbMk_price_18.Tag = new ComboBoxTag(lblMk_price_18.Content.ToString(), "mk_price");
                cmbMk_receivname_18.Tag = new ComboBoxTag(lblMk_receivname_18.Content.ToString(), "mk_receivname");
                cmbMk_receivhpno_18.Tag = new ComboBoxTag(lblMk_receivhpno_18.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_18.Tag = new ComboBoxTag(lblMk_delzip_18.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_18.Tag = new ComboBoxTag(lblMk_deladdr_18.Content.ToString(), "mk_deladdr");
                cmbMk_delname_18.Tag = new ComboBoxTag(lblMk_delname_18.Content.ToString(), "mk_delname");
                cmbMk_delmsg_18.Tag = new ComboBoxTag(lblMk_delmsg_18.Content.ToString(), "mk_delmsg");
                cmbMk_ordtime_18.Tag = new ComboBoxTag(lblMk_ordtime_18.Content.ToString(), "mk_ordtime");
                cmbMk_paytime_18.Tag = new ComboBoxTag(lblMk_paytime_18.Content.ToString(), "mk_paytime");
                cmbMk_coltime_18.Tag = new ComboBoxTag(lblMk_coltime_18.Content.ToString(), "mk_coltime");
            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            return true;
        }

        /// <summary>
        /// Assigns twelve tags for suffix 19. Here the amount key is mk_total rather than mk_price,
        /// and there is no buyer name or buyer phone combo.
        /// </summary>
        private bool InitComboBox_19()
        {
            try
            {
                cmbMk_siteordno_19.Tag = new ComboBoxTag(lblMk_siteordno_19.Content.ToString(), "mk_siteordno");
                cmbMk_receivname_19.Tag = new ComboBoxTag(lblMk_receivname_19.Content.ToString(), "mk_receivname");
                cmbMk_sitepcode_19.Tag = new ComboBoxTag(lblMk_sitepcode_19.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_19.Tag = new ComboBoxTag(lblMk_pname_19.Content.ToString(), "mk_pname");
                cmbMk_qnt_19.Tag = new ComboBoxTag(lblMk_qnt_19.Content.ToString(), "mk_qnt");
                // mk_total is shared only with suffix 22 among the methods shown here.
                cmbMk_total_19.Tag = new ComboBoxTag(lblMk_total_19.Content.ToString(), "mk_total");
                cmbMk_delzip_19.Tag = new ComboBoxTag(lblMk_delzip_19.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_19.Tag = new ComboBoxTag(lblMk_deladdr_19.Content.ToString(), "mk_deladdr");
                cmbMk_receivtelno_19.Tag = new ComboBoxTag(lblMk_receivtelno_19.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_19.Tag = new ComboBoxTag(lblMk_receivhpno_19.Content.ToString(), "mk_receivhpno");
                cmbMk_delname_19.Tag = new ComboBoxTag(lblMk_delname_19.Content.ToString(), "mk_delname");
                cmbMk_delmsg_19.Tag = new ComboBoxTag(lblMk_delmsg_19.Content.ToString(), "mk_delmsg");
            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            return true;
        }

        /// <summary>
        /// Assigns ten tags for suffix 20 and is the first method shown here that maps mk_invoice.
        /// It has no order-number key.
        /// </summary>
        private bool InitComboBox_20()
        {
            try
            {
                // InitComboBox_21 assigns the same ten keys in the same order on its own _21
                // controls. A key added or removed here would need the matching change there for
                // the two to stay aligned.
                cmbMk_pname_20.Tag = new ComboBoxTag(lblMk_pname_20.Content.ToString(), "mk_pname");
                cmbMk_qnt_20.Tag = new ComboBoxTag(lblMk_qnt_20.Content.ToString(), "mk_qnt");
                cmbMk_receivname_20.Tag = new ComboBoxTag(lblMk_receivname_20.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_20.Tag = new ComboBoxTag(lblMk_receivtelno_20.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_20.Tag = new ComboBoxTag(lblMk_receivhpno_20.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_20.Tag = new ComboBoxTag(lblMk_delzip_20.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_20.Tag = new ComboBoxTag(lblMk_deladdr_20.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_20.Tag = new ComboBoxTag(lblMk_delmsg_20.Content.ToString(), "mk_delmsg");
                cmbMk_delname_20.Tag = new ComboBoxTag(lblMk_delname_20.Content.ToString(), "mk_delname");
                // mk_invoice is the last assignment, so if any earlier line throws, the invoice
                // combo is the one left without a new tag.
                cmbMk_invoice_20.Tag = new ComboBoxTag(lblMk_invoice_20.Content.ToString(), "mk_invoice");

            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            return true;
        }

        /// <summary>
        /// Assigns ten tags for suffix 21, mirroring suffix 20 key for key. The captions can still
        /// differ because each tag reads its own _21 label.
        /// </summary>
        private bool InitComboBox_21()
        {
            try
            {
                cmbMk_pname_21.Tag = new ComboBoxTag(lblMk_pname_21.Content.ToString(), "mk_pname");
                cmbMk_qnt_21.Tag = new ComboBoxTag(lblMk_qnt_21.Content.ToString(), "mk_qnt");
                cmbMk_receivname_21.Tag = new ComboBoxTag(lblMk_receivname_21.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_21.Tag = new ComboBoxTag(lblMk_receivtelno_21.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_21.Tag = new ComboBoxTag(lblMk_receivhpno_21.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_21.Tag = new ComboBoxTag(lblMk_delzip_21.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_21.Tag = new ComboBoxTag(lblMk_deladdr_21.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_21.Tag = new ComboBoxTag(lblMk_delmsg_21.Content.ToString(), "mk_delmsg");
                cmbMk_delname_21.Tag = new ComboBoxTag(lblMk_delname_21.Content.ToString(), "mk_delname");
                cmbMk_invoice_21.Tag = new ComboBoxTag(lblMk_invoice_21.Content.ToString(), "mk_invoice");

            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            return true;
        }

        /// <summary>
        /// Assigns seventeen tags for suffix 22, covering buyer, receiver, delivery, total and
        /// invoice keys.
        /// </summary>
        private bool InitComboBox_22()
        {
            try
            {
                cmbMk_paytime_22.Tag = new ComboBoxTag(lblMk_paytime_22.Content.ToString(), "mk_paytime");
                // Suffix 22 maps "mk_ordno" where the other suffixes here use "mk_siteordno", so
                // code reading tags by key sees a different key for this suffix.
                cmbMk_ordno_22.Tag = new ComboBoxTag(lblMk_ordno_22.Content.ToString(), "mk_ordno");
                cmbMk_buyname_22.Tag = new ComboBoxTag(lblMk_buyname_22.Content.ToString(), "mk_buyname");
                cmbMk_buyhpno_22.Tag = new ComboBoxTag(lblMk_buyhpno_22.Content.ToString(), "mk_buyhpno");
                cmbMk_sitepcode_22.Tag = new ComboBoxTag(lblMk_sitepcode_22.Content.ToString(), "mk_sitepcode");
                cmbMk_pname_22.Tag = new ComboBoxTag(lblMk_pname_22.Content.ToString(), "mk_pname");
                cmbMk_qnt_22.Tag = new ComboBoxTag(lblMk_qnt_22.Content.ToString(), "mk_qnt");
                cmbMk_total_22.Tag = new ComboBoxTag(lblMk_total_22.Content.ToString(), "mk_total");
                // mk_buyid is mapped only for suffix 22 in this part.
                cmbMk_buyid_22.Tag = new ComboBoxTag(lblMk_buyid_22.Content.ToString(), "mk_buyid");
                cmbMk_receivname_22.Tag = new ComboBoxTag(lblMk_receivname_22.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno_22.Tag = new ComboBoxTag(lblMk_receivtelno_22.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno_22.Tag = new ComboBoxTag(lblMk_receivhpno_22.Content.ToString(), "mk_receivhpno");
                cmbMk_delzip_22.Tag = new ComboBoxTag(lblMk_delzip_22.Content.ToString(), "mk_delzip");
                cmbMk_deladdr_22.Tag = new ComboBoxTag(lblMk_deladdr_22.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg_22.Tag = new ComboBoxTag(lblMk_delmsg_22.Content.ToString(), "mk_delmsg");
                cmbMk_delname_22.Tag = new ComboBoxTag(lblMk_delname_22.Content.ToString(), "mk_delname");
                cmbMk_invoice_22.Tag = new ComboBoxTag(lblMk_invoice_22.Content.ToString(), "mk_invoice");

            }
            catch (Exception ex) { MsgBox.ShowInformation(ex.Message); return false; }

            // Reaching this line means all seventeen tags for suffix 22 were assigned; any failure
            // has already returned false from the catch above.
            return true;
        }
    }
}
