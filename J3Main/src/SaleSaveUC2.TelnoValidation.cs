/*
 * Validates telephone numbers typed into a grid column of the sale entry control. The cell
 * validation handler reduces an entry to its digits and checks them against a set of number
 * patterns. On failure it marks the cell invalid and queues one warning dialog through the
 * dispatcher. A shared flag stops repeated failures from stacking dialogs until the queued work
 * has refocused the editor. Valid entries go through DataVerify.FormatTelNumb and are written back
 * to the editor when the result differs.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using Keyboard = System.Windows.Input.Keyboard;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;
using System.Data;
using MjLib.DB;
using System.Text.RegularExpressions;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;
using FluentFTP;
using System.Net.Sockets;
using DevExpress.Xpf.Docking.Base;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// SaleSaveUC2.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleSaveUC2 : MdiChildCommon
    {
        private void GridColumn_telno_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Null becomes empty, so an empty or whitespace-only cell passes as valid and is left
            // unformatted.
            string value = e.Value == null
                ? string.Empty
                : e.Value.ToString();
            if (string.IsNullOrWhiteSpace(value))
                return;

            // Only digits, hyphen, space and parentheses are allowed; any other character fails
            // the entry even if its digits would match.
            var hasInvalidCharacters = value.Any(c =>
                !char.IsDigit(c) && c != '-' && c != ' ' && c != '(' && c != ')');
            var digitsOnly = new string(value.Where(char.IsDigit).ToArray());
            // The pattern is tested on the digits alone and anchored at both ends. For example,
            // "02-1234-5678" yields "0212345678", which matches 02 followed by eight digits;
            // "1588-1234" yields "15881234", which matches the 1[568] branch with six more digits.
            var isValidKoreanPhone = !hasInvalidCharacters &&
                Regex.IsMatch(digitsOnly, @"^(010\d{8}|01[16789]\d{7,8}|02\d{7,8}|0[3-6]\d\d{7,8}|070\d{8}|080\d{7,8}|050\d{7,9}|1[568]\d{6})$");

            if (!isValidKoreanPhone)
            {
                e.IsValid = false;
                e.ErrorContent =
                    "전화번호 형식이 올바르지 않습니다.\n번호를 확인한 후 다시 입력해 주세요.\n\n휴대전화: 010-1234-5678\n일반전화: 02-1234-5678 / 031-123-4567";

                // Only one dialog can be queued at a time; later failures still mark the cell
                // invalid but show no new dialog.
                if (!m_bPhoneNumberAlertPending)
                {
                    m_bPhoneNumberAlertPending = true;
                    // Captured now so the deferred refocus acts only if the grid is still on the
                    // same column.
                    var invalidFieldName = e.Column.FieldName;

                    // Posting at Background priority lets the grid finish its validation pass
                    // before the modal box is shown.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            MessageBox.Show(
                                "전화번호 형식이 올바르지 않습니다.\n번호를 확인한 후 다시 입력해 주세요.\n\n휴대전화: 010-1234-5678\n일반전화: 02-1234-5678 / 031-123-4567",
                                "전화번호 입력 오류",
                                System.Windows.MessageBoxButton.OK,
                                System.Windows.MessageBoxImage.Warning);
                        }
                        finally
                        {
                            // This second post runs after the dialog closes, so focus and
                            // selection return to the editor once the grid has settled.
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    if (dataGrid1.CurrentColumn != null && dataGrid1.CurrentColumn.FieldName == invalidFieldName &&
                                        dataGrid1.View.ActiveEditor is TextEditBase editor)
                                    {
                                        editor.Focus();
                                        editor.SelectAll();
                                    }
                                }
                                finally
                                {
                                    // Cleared in a finally block, so the flag resets even if
                                    // refocusing throws and later failures can show a dialog
                                    // again.
                                    m_bPhoneNumberAlertPending = false;
                                }
                            }), System.Windows.Threading.DispatcherPriority.Background);
                        }
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }

                return;
            }

            // Reached only for valid input; the result replaces the text only when it differs and
            // an editor is active.
            var formatted = DataVerify.FormatTelNumb(value);
            if (formatted != value && dataGrid1.View.ActiveEditor != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = formatted;
            }
        }
    }
}
