/*
 * Shows one of the mapping panels according to the index selected in cmbCompare, collapsing all
 * the others. It also adjusts the shared lblMk_pname_13 and lblMk_receivtelno_13 fields and the
 * customer panel for that choice. Finally it clears s_SiteNm.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        #region Initialize

        /// <summary>
        /// Turns the cmbCompare index into a panel index. Several indices share one panel: 1 and 11
        /// share panel 0, 7 and 8 share panel 6, and 0, 16 and 19 share panel 13.
        /// </summary>
        private void SetView()
        {
            int visibleView;
            switch (cmbCompare.SelectedIndex)
            {
                case 1:
                case 11:
                    visibleView = 0;
                    break;
                case 2:
                    visibleView = 1;
                    break;
                case 3:
                    visibleView = 2;
                    break;
                case 4:
                    visibleView = 3;
                    break;
                case 5:
                    visibleView = 4;
                    break;
                case 6:
                    visibleView = 5;
                    break;
                case 7:
                case 8:
                    visibleView = 6;
                    break;
                case 9:
                    visibleView = 7;
                    break;
                case 10:
                    visibleView = 8;
                    break;
                case 12:
                    visibleView = 9;
                    break;
                case 13:
                    visibleView = 10;
                    break;
                case 14:
                    visibleView = 11;
                    break;
                case 15:
                    visibleView = 12;
                    break;
                case 0:
                case 16:
                case 19:
                    visibleView = 13;
                    break;
                case 17:
                    visibleView = 14;
                    break;
                case 18:
                    visibleView = 15;
                    break;
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                    // Indices 20 to 29 map to panels 16 to 25 by subtracting 4. For example, index
                    // 23 gives 19, which shows sView_19.
                    visibleView = cmbCompare.SelectedIndex - 4;
                    break;
                default:
                    // Any other index, including -1 when nothing is selected, gets -1.
                    visibleView = -1;
                    break;
            }

            // When the index is -1, the current panel visibility is left unchanged.
            if (visibleView >= 0)
            {
                // The array is indexed directly by visibleView, so its order must match the panel
                // numbers. Its 26 entries cover the highest index, 25.
                UIElement[] views =
                {
                    sView_0, sView_1, sView_2, sView_3, sView_4, sView_5, sView_6,
                    sView_7, sView_8, sView_9, sView_10, sView_11, sView_12, sView_13,
                    sView_14, sView_15, sView_16, sView_17, sView_18, sView_19, sView_20,
                    sView_21, sView_22, sView_23, sView_24, sView_25
                };
                for (int i = 0; i < views.Length; i++)
                    views[i].Visibility = i == visibleView ? Visibility.Visible : Visibility.Collapsed;
            }

            // Index 19 shares panel 13 with indices 0 and 16 but gets different label text and a
            // normal-weight phone label.
            if (cmbCompare.SelectedIndex != 19)
            {
                lblMk_pname_13.Content = "주문선택사항";
                // The tag is built from the label text just set, so the tag and the label stay
                // identical.
                cmbMk_pname_13.Tag = new ComboBoxTag(lblMk_pname_13.Content.ToString(), "mk_pname");

                lblMk_receivtelno_13.FontWeight = FontWeights.Bold;
                // The customer panel is shown only for index 0.
                if (cmbCompare.SelectedIndex == 0)
                    dpCustomer.Visibility = Visibility.Visible;
                else
                    dpCustomer.Visibility = Visibility.Collapsed;
            }
            else
            {
                lblMk_pname_13.Content = "옵션";
                cmbMk_pname_13.Tag = new ComboBoxTag("옵션", "mk_pname");

                lblMk_receivtelno_13.FontWeight = FontWeights.Normal;
                dpCustomer.Visibility = Visibility.Collapsed;
            }

            // s_SiteNm is reset on every view change, whichever branch ran.
            s_SiteNm = string.Empty;
        }
        #endregion
    }
}
