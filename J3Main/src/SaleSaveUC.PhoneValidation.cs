/*
 * Validates telephone-number cells in the sales grid while they are edited. A value must contain
 * only digits, hyphens, spaces and parentheses, and its digits must match one of the accepted
 * number patterns. A failing value marks the cell invalid and queues a single message box,
 * followed by a deferred refocus of the editor; a shared pending flag keeps repeated validation
 * from stacking alerts. A passing value is rewritten in the active editor with
 * DataVerify.FormatTelNumb when the formatted text differs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using MjLib;
using MjWpfControls;
using ComboBoxEdit = DevExpress.Xpf.Editors.ComboBoxEdit;
using DevExpress.Xpf.Docking;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using System.Net.Http;
using OpenNETCF.Desktop.Communication;
using System.IO.Ports;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json;

namespace J3Main
{
    public partial class SaleSaveUC : MdiChildCommon
    {
        private void GridColumn_telno_Validate(object sender, GridCellValidationEventArgs e)
        {
            string sValue = e.Value == null ? string.Empty : e.Value.ToString();

            // Blank input is accepted as valid, so the field may be left empty.
            if (string.IsNullOrWhiteSpace(sValue))
                return;

            bool bHasInvalidChar = sValue.Any(c =>
                !char.IsDigit(c) &&
                c != '-' &&
                c != ' ' &&
                c != '(' &&
                c != ')');

            // Punctuation is stripped before matching, so "02-1234-5678" becomes "0212345678",
            // which matches 02 followed by eight digits.
            string sDigits = new string(sValue.Where(char.IsDigit).ToArray());
            bool bPhoneFormat = System.Text.RegularExpressions.Regex.IsMatch(
                sDigits,
                @"^(010\d{8}|01[16789]\d{7,8}|02\d{7,8}|0[3-6]\d\d{7,8}|070\d{8}|080\d{7,8}|050\d{7,9}|1[568]\d{6})$");

            if (bHasInvalidChar || !bPhoneFormat)
            {
                e.IsValid = false;
                e.ErrorContent =
                    "전화번호 형식이 올바르지 않습니다.\n번호를 확인한 후 다시 입력해 주세요.\n\n휴대전화: 010-1234-5678\n일반전화: 02-1234-5678 / 031-123-4567";

                // The flag stays set until the refocus callback finishes, so validation that fires
                // again while the modal box is open adds no second alert.
                if (!m_bPhoneNumberAlertPending)
                {
                    m_bPhoneNumberAlertPending = true;
                    // Captured so the deferred refocus acts only if the user is still on the same
                    // column.
                    string invalidFieldName = e.Column.FieldName;

                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            System.Windows.MessageBox.Show(
                                "전화번호 형식이 올바르지 않습니다.\n번호를 확인한 후 다시 입력해 주세요.\n\n휴대전화: 010-1234-5678\n일반전화: 02-1234-5678 / 031-123-4567",
                                "전화번호 입력 오류",
                                MessageBoxButton.OK,
                                MessageBoxImage.Exclamation);
                        }
                        finally
                        {
                            // Queued from the finally block so the refocus and the flag reset
                            // still run if showing the box throws.
                            this.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                try
                                {
                                    if (dataGrid1.CurrentColumn != null && dataGrid1.CurrentColumn.FieldName == invalidFieldName)
                                    {
                                        TextEditBase editor = dataGrid1.View.ActiveEditor as TextEditBase;
                                        if (editor != null)
                                        {
                                            editor.Focus();
                                            editor.SelectAll();
                                        }
                                    }
                                }
                                finally
                                {
                                    // Cleared in finally so a failure while focusing cannot block
                                    // later alerts.
                                    m_bPhoneNumberAlertPending = false;
                                }
                            }), System.Windows.Threading.DispatcherPriority.Background);
                        }
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
                return;
            }

            string formatted = "";
            formatted = DataVerify.FormatTelNumb(sValue);
            // The editor is written only when formatting changed the text, so unchanged values are
            // not reassigned.
            if (formatted != sValue && dataGrid1.View.ActiveEditor != null)
                dataGrid1.View.ActiveEditor.EditValue = formatted;
        }
    }
}
