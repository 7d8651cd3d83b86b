/*
 * Shows the rows of a DataTable one at a time, each in a check form picked by the row's
 * accept_code, and lets the user step back and forth, save, or close. The table, a position value
 * (m_iPivot) and the current form are shared by all handlers. GetCurrentRow turns the position
 * into a row, and AcceptanceView replaces the panel content with a new form for that row. Before
 * the position moves, each direction checks for unsaved input in its own way, and Save hands the
 * current row's work to whichever form was last built for its code.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using DevExpress.Utils;
using MjLib;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// AcceptanceCheckMainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcceptanceCheckMainWindow : Window
    {
        /// <summary>
        /// Rows to browse, keyed by their "rownumber" column; it must hold at least one row, or the
        /// constructor's Rows[0] throws.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-window user settings, read once in the constructor and handed to the common load and
        /// closing helpers.
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// One field per accept code 1 to 17. AcceptanceView replaces only the field for the shown
        /// row's code, so fields for other codes keep older forms that are no longer on screen.
        /// </summary>
        private AcceptanceCheckNum01 m_ucAcceptanceCheckNum01;
        private AcceptanceCheckNum02 m_ucAcceptanceCheckNum02;
        private AcceptanceCheckNum03 m_ucAcceptanceCheckNum03;
        private AcceptanceCheckNum04 m_ucAcceptanceCheckNum04;
        private AcceptanceCheckNum05 m_ucAcceptanceCheckNum05;
        private AcceptanceCheckNum06 m_ucAcceptanceCheckNum06;
        private AcceptanceCheckNum07 m_ucAcceptanceCheckNum07;
        private AcceptanceCheckNum08 m_ucAcceptanceCheckNum08;
        private AcceptanceCheckNum09 m_ucAcceptanceCheckNum09;
        private AcceptanceCheckNum10 m_ucAcceptanceCheckNum10;
        private AcceptanceCheckNum11 m_ucAcceptanceCheckNum11;
        private AcceptanceCheckNum12 m_ucAcceptanceCheckNum12;
        private AcceptanceCheckNum13 m_ucAcceptanceCheckNum13;
        private AcceptanceCheckNum14 m_ucAcceptanceCheckNum14;
        private AcceptanceCheckNum15 m_ucAcceptanceCheckNum15;
        private AcceptanceCheckNum16 m_ucAcceptanceCheckNum16;
        private AcceptanceCheckNum17 m_ucAcceptanceCheckNum17;

        /// <summary>
        /// Current position, compared with the "rownumber" column values; moved by one per
        /// navigation click.
        /// </summary>
        private int m_iPivot;
        /// <summary>
        /// Upper bound for m_iPivot, taken from the row count, so with 3 rows the right button
        /// stops once m_iPivot reaches 3.
        /// </summary>
        private int m_iMaxPivot;

        public AcceptanceCheckMainWindow(DataTable _dtTable)
        {
            InitializeComponent();
            // Settings are loaded before the table is stored, so Window_Loaded and Window_Closing
            // always have m_cfgForm to work with.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            
            m_dtTable = _dtTable;
            // The start position is the first row's rownumber value; if that row holds 2, the
            // window opens on rownumber 2, not 1.
            m_iPivot = int.Parse(m_dtTable.Rows[0]["rownumber"].ToString());
            m_iMaxPivot = m_dtTable.Rows.Count;
        }

        /// <summary>
        /// Builds the first form only after the window has rendered, so the constructor never
        /// touches pnlCheckDetail.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            AcceptanceView(GetCurrentRow());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step reports false, the window closes itself at once and no
            // form is shown.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Hands the window and its settings back to the shared closing routine.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape with no modifier keys is routed through btnClose, so it follows the same path
            // as a click; Shift+Escape and similar combinations pass through.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose);
                // Marks the key as handled so no other control also acts on this Escape press.
                e.Handled = true;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns the first row whose rownumber equals m_iPivot, or null if none matches; callers
        /// pass the result on without a null check.
        /// </summary>
        private DataRow GetCurrentRow()
        {                                 
            // With m_iPivot = 4 the filter expression becomes "rownumber = 4".
            DataRow[] dr = m_dtTable.Select(string.Format("rownumber = {0}", m_iPivot));
            if (dr.Length > 0)
            {
                return dr[0];
            }
            return null;
        }

        /// <summary>
        /// Sets the title from the row's code, name, spec and lot fields, then shows the form that
        /// matches accept_code. The row must not be null.
        /// </summary>
        private void AcceptanceView(DataRow _nRow)
        {
            lab_title.Content = "["+_nRow["pcode1"].ToString()+"] " + _nRow["pname"].ToString() + "("+ _nRow["pnorm"].ToString() + "), 로트번호 : " + _nRow["lot_num"].ToString();

            // Removes the previous form so only one is in the panel at a time.
            pnlCheckDetail.Children.Clear();

            // accept_code goes through ToString and int.Parse, so a DBNull value (which gives "")
            // or non-numeric text throws FormatException here.
            switch (int.Parse(_nRow["accept_code"].ToString()))
            {
                // Each case builds a new form from the row and keeps it in its field, so later
                // change checks and Save reach the form now on screen.
                case 1:
                {
                    m_ucAcceptanceCheckNum01 = new AcceptanceCheckNum01(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum01);
                }
                    break;
                case 2:
                {
                    m_ucAcceptanceCheckNum02 = new AcceptanceCheckNum02(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum02);
                }
                    break;
                case 3:
                {
                    m_ucAcceptanceCheckNum03 = new AcceptanceCheckNum03(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum03);
                }
                    break;
                case 4:
                {
                    m_ucAcceptanceCheckNum04 = new AcceptanceCheckNum04(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum04);
                }
                    break;
                case 5:
                {
                    m_ucAcceptanceCheckNum05 = new AcceptanceCheckNum05(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum05);
                }
                    break;
                case 6:
                {
                    m_ucAcceptanceCheckNum06 = new AcceptanceCheckNum06(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum06);
                }
                    break;
                case 7:
                {
                    m_ucAcceptanceCheckNum07 = new AcceptanceCheckNum07(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum07);
                }
                    break;
                case 8:
                {
                    m_ucAcceptanceCheckNum08 = new AcceptanceCheckNum08(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum08);
                }
                    break;
                case 9:
                {
                    m_ucAcceptanceCheckNum09 = new AcceptanceCheckNum09(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum09);
                }
                    break;
                case 10:
                {
                    m_ucAcceptanceCheckNum10 = new AcceptanceCheckNum10(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum10);
                }
                    break;
                case 11:
                {
                    m_ucAcceptanceCheckNum11 = new AcceptanceCheckNum11(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum11);
                }
                    break;
                case 12:
                {
                    m_ucAcceptanceCheckNum12 = new AcceptanceCheckNum12(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum12);
                }
                    break;
                case 13:
                {
                    m_ucAcceptanceCheckNum13 = new AcceptanceCheckNum13(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum13);
                }
                    break;
                case 14:
                {
                    m_ucAcceptanceCheckNum14 = new AcceptanceCheckNum14(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum14);
                }
                    break;
                case 15:
                {
                    m_ucAcceptanceCheckNum15 = new AcceptanceCheckNum15(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum15);
                }
                    break;
                case 16:
                {
                    m_ucAcceptanceCheckNum16 = new AcceptanceCheckNum16(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum16);
                }
                    break;
                case 17:
                {
                    m_ucAcceptanceCheckNum17 = new AcceptanceCheckNum17(_nRow);
                    pnlCheckDetail.Children.Add(m_ucAcceptanceCheckNum17);
                }
                    break;
                
                // An unknown code leaves the panel empty and leaves every form field unchanged.
                default:
                    break;
            }
        }
        /// <summary>
        /// Moves back one row after asking about unsaved changes. At position 1 it shows a notice
        /// and stays put.
        /// </summary>
        private void btnMoveLeft_Click(object sender, RoutedEventArgs e)
        {
            if (m_iPivot == 1)
            {
                MessageBox.Show("[처음] 자료입니다.", "확인");
                return;
            }
            else
            {
                // Stays false unless the matching form reports a change, so an unmatched code
                // moves on without asking.
                bool _bisChange = false;

                // The change check below runs on the form now on screen, before the pivot is
                // changed and the previous row's form is built.
                DataRow _nRow = GetCurrentRow();

                // Read as a boxed object, not parsed, so the type test below decides whether any
                // change check runs.
                object _objDTCheck = _nRow["accept_code"];

                // The check runs only when the column holds Int32 values. Any other column type,
                // such as long or string, skips it, and the move proceeds without a prompt.
                if (_objDTCheck is Int32)
                {
                    switch ((Int32)_objDTCheck)
                    {

                        case 1:
                            _bisChange = m_ucAcceptanceCheckNum01.IsChangeData();
                            break;
                        case 2:
                            _bisChange = m_ucAcceptanceCheckNum02.IsChangeData();
                            break;
                        case 3:
                            _bisChange = m_ucAcceptanceCheckNum03.IsChangeData();
                            break;
                        case 4:
                            _bisChange = m_ucAcceptanceCheckNum04.IsChangeData();
                            break;
                        case 5:
                            _bisChange = m_ucAcceptanceCheckNum05.IsChangeData();
                            break;
                        case 6:
                            _bisChange = m_ucAcceptanceCheckNum06.IsChangeData();
                            break;
                        case 7:
                            _bisChange = m_ucAcceptanceCheckNum07.IsChangeData();
                            break;
                        case 8:
                            _bisChange = m_ucAcceptanceCheckNum08.IsChangeData();
                            break;
                        case 9:
                            _bisChange = m_ucAcceptanceCheckNum09.IsChangeData();
                            break;
                        case 10:
                            _bisChange = m_ucAcceptanceCheckNum10.IsChangeData();
                            break;
                        case 11:
                            _bisChange = m_ucAcceptanceCheckNum11.IsChangeData();
                            break;
                        case 12:
                            _bisChange = m_ucAcceptanceCheckNum12.IsChangeData();
                            break;
                        case 13:
                            _bisChange = m_ucAcceptanceCheckNum13.IsChangeData();
                            break;
                        case 14:
                            _bisChange = m_ucAcceptanceCheckNum14.IsChangeData();
                            break;
                        case 15:
                            _bisChange = m_ucAcceptanceCheckNum15.IsChangeData();
                            break;
                        case 16:
                            _bisChange = m_ucAcceptanceCheckNum16.IsChangeData();
                            break;
                        case 17:
                            _bisChange = m_ucAcceptanceCheckNum17.IsChangeData();
                            break;

                        default:
                            break;
                    }
                }

                // A No answer cancels the move, and m_iPivot and the form stay as they are.
                if (_bisChange)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                    {
                        return;
                    }
                }
                // The position is lowered only after the check passes, and the form for the new
                // row is then built.
                m_iPivot -= 1;
                AcceptanceView(GetCurrentRow());
                return;
            }
        }

        /// <summary>
        /// Moves forward one row. Unlike the left button, it decides on unsaved work from the
        /// DataRow itself, not from the form.
        /// </summary>
        private void btnMoveRight_Click(object sender, RoutedEventArgs e)
        {
            // Equality test against the row count: with 5 rows, clicks stop at position 5.
            if (m_iPivot == m_iMaxPivot)
            {
                MessageBox.Show("[마지막] 자료입니다.", "확인");
                return;
            }
            else
            {
                // Asks only when the current row has been modified in the table; an unchanged row
                // moves on at once.
                if (GetCurrentRow().RowState == DataRowState.Modified)
                {
                    // A modified row whose accept_ins_midx converts to a value above 0 moves on
                    // without a prompt; a value of 0 or below leads to the yes/no question.
                    if (GMod.ConvertToInt(GetCurrentRow()["accept_ins_midx"]) <= 0)
                    {
                        if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                    
                }
                // Reached after the checks pass or the user answers Yes; the next row's form
                // replaces the current one.
                m_iPivot += 1;
                AcceptanceView(GetCurrentRow());
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves whatever row the current position points to, through its form.
            Save(GetCurrentRow());
        }

        /// <summary>
        /// Sends SaveData to the form field for the row's accept_code. This relies on
        /// AcceptanceView having built that field for the same row, which happens each time the
        /// position changes.
        /// </summary>
        private void Save(DataRow _nRow)
        {

            // Parsed the same way as in AcceptanceView, so the same accept_code values pick the
            // same form, and an invalid value throws here too.
            switch (int.Parse(_nRow["accept_code"].ToString()))
            {

                case 1:
                    {
                        m_ucAcceptanceCheckNum01.SaveData();
                    }
                    break;
                case 2:
                    {
                        m_ucAcceptanceCheckNum02.SaveData();
                    }
                    break;
                case 3:
                    {
                        m_ucAcceptanceCheckNum03.SaveData();
                    }
                    break;
                case 4:
                    {
                        m_ucAcceptanceCheckNum04.SaveData();
                    }
                    break;
                case 5:
                    {
                        m_ucAcceptanceCheckNum05.SaveData();
                    }
                    break;
                case 6:
                    {
                        m_ucAcceptanceCheckNum06.SaveData();
                    }
                    break;
                case 7:
                    {
                        m_ucAcceptanceCheckNum07.SaveData();
                    }
                    break;
                case 8:
                    {
                        m_ucAcceptanceCheckNum08.SaveData();
                    }
                    break;
                case 9:
                    {
                        m_ucAcceptanceCheckNum09.SaveData();
                    }
                    break;
                case 10:
                    {
                        m_ucAcceptanceCheckNum10.SaveData();
                    }
                    break;
                case 11:
                    {
                        m_ucAcceptanceCheckNum11.SaveData();
                    }
                    break;
                case 12:
                    {
                        m_ucAcceptanceCheckNum12.SaveData();
                    }
                    break;
                case 13:
                    {
                        m_ucAcceptanceCheckNum13.SaveData();
                    }
                    break;
                case 14:
                    {
                        m_ucAcceptanceCheckNum14.SaveData();
                    }
                    break;
                case 15:
                    {
                        m_ucAcceptanceCheckNum15.SaveData();
                    }
                    break;
                case 16:
                    {
                        m_ucAcceptanceCheckNum16.SaveData();
                    }
                    break;
                case 17:
                    {
                        m_ucAcceptanceCheckNum17.SaveData();
                    }
                    break;
                // A code outside 1 to 17 has no form, so nothing is saved.
                default:
                    break;
            }
        }
    }
}
