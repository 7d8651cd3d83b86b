/*
 * Edits the settings for general barcode label printing: the printer, a preset or custom label
 * sheet, margins, font size and up to eight extra-output choices. On load it fills the combo
 * boxes, then restores saved values from GVar.ConfigPC and the printer from application settings.
 * Restoring a selection fires the SelectionChanged handlers, which fill the label-size boxes and
 * enable or disable note boxes. The note boxes work as four pairs whose choices exclude one
 * another, tracked only through their IsEnabled state. Saving writes each value back under the
 * same keys and sets DialogResult.
 */
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// BarCodeGeneralPrintSetupWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BarCodeGeneralPrintSetupWindow : Window
    {
        /// <summary>
        /// Per-window user configuration loaded under this class's type name and passed to
        /// GMod.WindowLoadedCommon.
        /// </summary>
        IConfigManager m_cfgForm = null;
        /// <summary>
        /// User configuration loaded under the BarCodePrintManageUC name.
        /// </summary>
        IConfigManager m_cfgForm_uc = null;
        /// <summary>
        /// While true, cmbNotesSelectionChanged returns at once, so the SelectionChanged events
        /// raised when InitCmbNotes assigns ItemsSource and SelectedIndex change no IsEnabled
        /// state. Window_Loaded sets it before InitCmbNotes, and InitCmbNotes clears it at its end.
        /// </summary>
        bool m_FristNotesSetting = false;

        public BarCodeGeneralPrintSetupWindow()
        {
            InitializeComponent();

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgForm_uc = GMod.GetUserConfig("BarCodePrintManageUC", 1);

            Title = Title + "(" + Properties.Resources.Str12002 + ")";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load routine reports failure, the window closes before any control
            // is filled.
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                Close();
                return;
            }

            // Must be set before InitCmbNotes so that building the note boxes does not run the
            // enable rules.
            m_FristNotesSetting = true;

            this.InitSpread();

            string sInfo = string.Empty;
            sInfo = Properties.Resources.Str10002 + "\n"
                  + Properties.Resources.Str05072 + "\n";
            lblInfo.Content = sInfo;

            this.InitCmbNotes();

            // The paper list must be filled before its SelectedIndex is restored below. That
            // selection runs cmbPagerList_SelectionChanged, which fills the six label-size boxes
            // from a preset or, for index 4, from the saved custom values.
            this.InitCmbPaperList();
            this.InitCmbPrinter();

            // The stored index must parse as an integer, or int.Parse throws; with no stored value
            // the entry at index 1 is chosen.
            cmbPagerList.SelectedIndex = int.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_Custom용지", "1"));

            // Reads back the text of IsChecked that btnSave stores, parsed with bool.Parse.
            chkNormSkip.IsChecked = bool.Parse(GVar.ConfigPC.GetValue("일반바코드프린터_규격인쇄안함", "False"));

            txtTopMargin.Text = GVar.ConfigPC.GetValue("일반바코드프린터_Custom_여백위", "0");
            txtLeftMargin.Text = GVar.ConfigPC.GetValue("일반바코드프린터_Custom_여백좌", "0");

            // Holds the eight note keys joined by ';', in the format btnSave writes.
            string sNote = GVar.ConfigPC.GetValue("일반바코드프린터_기타출력", "");
            cmbFontSize.Text = GVar.ConfigPC.GetValue("일반바코드프린터_폰트크기", "8");

            // This restore runs after m_FristNotesSetting was cleared, so each assignment goes
            // through cmbNotesSelectionChanged and disables the boxes that the restored choices
            // exclude. The string needs at least eight segments. For example, "2;0;0;0;0;0;0;0"
            // puts key 2 in box 1 and disables boxes 5 to 8.
            if (sNote != "")
            {
                string[] sNoteList = sNote.Split(';');
                cmbNote1.SelectedValue = ParseNoteKey(sNoteList[0]);
                cmbNote2.SelectedValue = ParseNoteKey(sNoteList[1]);
                cmbNote3.SelectedValue = ParseNoteKey(sNoteList[2]);
                cmbNote4.SelectedValue = ParseNoteKey(sNoteList[3]);
                cmbNote5.SelectedValue = ParseNoteKey(sNoteList[4]);
                cmbNote6.SelectedValue = ParseNoteKey(sNoteList[5]);
                cmbNote7.SelectedValue = ParseNoteKey(sNoteList[6]);
                cmbNote8.SelectedValue = ParseNoteKey(sNoteList[7]);
            }
        }

        // An empty or unreadable segment maps to key 0, the empty entry.
        private static int ParseNoteKey(string sKey)
        {
            int iKey;
            return int.TryParse(sKey, out iKey) ? iKey : 0;
        }

        private void InitCmbPrinter()
        {
            string sDefP = string.Empty;

            // Each installed printer name is added as a plain string, so the selection below is
            // matched by name.
            foreach (string sPrinter in PrinterSettings.InstalledPrinters)
            {
                cmbPrinter.Items.Add(sPrinter);
            }

            // The system default queue name is looked up only when GMod.DrivePrintYn() returns
            // true; otherwise sDefP stays empty.
            if (GMod.DrivePrintYn())
            {
                // A null DefaultPrintQueue also leaves sDefP empty.
                sDefP = new LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // A printer saved by btnSave takes precedence; the default queue name is tried only
            // when none is saved.
            if (J3Main.Properties.Settings.Default.Printer_Barcode == "")
            {
                cmbPrinter.SelectedItem = sDefP;
            }
            else
            {
                cmbPrinter.SelectedItem = J3Main.Properties.Settings.Default.Printer_Barcode;
            }
        }

        private void InitCmbNotes()
        {
            // One list instance serves as the ItemsSource of all eight note boxes. Key 0 is the
            // empty entry, which cmbNotesSelectionChanged treats as nothing chosen through
            // SelectedIndex 0.
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            list.Add(new KeyValuePair<int, string>(0, ""));
            list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00086));
            list.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00082));
            list.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str00442));
            list.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str00083));

            // Key 5 is offered only to certain database users, with an exact match for the first
            // name and a substring match for the rest. Without it, key 6 sits at index 5, so keys
            // and indices agree only up to 4. Saving and restoring therefore go through
            // SelectedValue rather than SelectedIndex.
            if (GVar.Db.DbUser.Equals("shopuser01") || GVar.Db.DbUser.Contains("shopuser02")
                || GVar.Db.DbUser.Contains("shopuser03") || GVar.Db.DbUser.Contains("shopuser04")
                || GVar.Db.DbUser.Contains("shopuser05"))
            {
                list.Add(new KeyValuePair<int, string>(5, Properties.Resources.Str00081));
            }

            list.Add(new KeyValuePair<int, string>(6, Properties.Resources.Str00094));
            
            cmbNote1.ItemsSource = list;
            cmbNote2.ItemsSource = list;
            cmbNote3.ItemsSource = list;
            cmbNote4.ItemsSource = list;
            cmbNote5.ItemsSource = list;
            cmbNote6.ItemsSource = list;
            cmbNote7.ItemsSource = list;
            cmbNote8.ItemsSource = list;

            cmbNote1.SelectedIndex = 0;
            cmbNote2.SelectedIndex = 0;
            cmbNote3.SelectedIndex = 0;
            cmbNote4.SelectedIndex = 0;
            cmbNote5.SelectedIndex = 0;
            cmbNote6.SelectedIndex = 0;
            cmbNote7.SelectedIndex = 0;
            cmbNote8.SelectedIndex = 0;

            // Clearing the flag here lets later selection changes, including the restore in
            // Window_Loaded, drive the enable rules.
            m_FristNotesSetting = false;
        }

        private void InitCmbPaperList()
        {
            // Entries 0 to 3 are fixed sheets whose sizes are hard-coded in
            // cmbPagerList_SelectionChanged. Entry 4, the user-defined sheet, is listed only for
            // certain database users.
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05080));
            list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05081));
            list.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str13035));
            list.Add(new KeyValuePair<int, string>(3, "레이테크(Latech) LPT-3065 (5 * 13) 65칸"));
            if (GVar.Db.DbUser == "shopuser06" || GVar.Db.DbUser == "shopuser07" || GVar.Db.DbUser == "shopuser08" || GVar.Db.DbUser == "shopuser09" ||
                GVar.Db.DbUser == "shopuser10" || GVar.Db.DbUser == "shopuser11" || GVar.Db.DbUser == "shopuser12")
                list.Add(new KeyValuePair<int, string>(4, "사용자설정"));

            cmbPagerList.ItemsSource = list;
        }

        private void InitSpread()
        {
            
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Hands the window and the PC configuration to the shared closing routine.
            GMod.WindowClosingCommon(this, GVar.ConfigPC);
        }

        #region [Event 함수 - 창 닫기 버튼, 환경설정 저장 버튼]
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string sNote = string.Empty;

            // The printer goes to application settings, which Settings.Default.Save persists
            // below; every other value goes to GVar.ConfigPC. No selection is saved as an empty
            // string, which InitCmbPrinter treats as using the default printer.
            J3Main.Properties.Settings.Default.Printer_Barcode = cmbPrinter.SelectedItem?.ToString() ?? "";
            GVar.ConfigPC.SetValue("일반바코드프린터_규격인쇄안함", chkNormSkip.IsChecked.ToString());
            GVar.ConfigPC.SetValue("일반바코드프린터_Custom용지", cmbPagerList.SelectedIndex.ToString());

            // Custom dimensions are stored only for the user-defined sheet. For presets the boxes
            // hold hard-coded values that are not saved, so earlier custom values are kept.
            if (cmbPagerList.SelectedIndex == 4)
            {
                GVar.ConfigPC.SetValue("일반바코드프린터_Custom_폭", txtLabelW.Text);
                GVar.ConfigPC.SetValue("일반바코드프린터_Custom_길이", txtLabelH.Text);
                GVar.ConfigPC.SetValue("일반바코드프린터_Custom_가로간격", txtLabelWSpacing.Text);
                GVar.ConfigPC.SetValue("일반바코드프린터_Custom_세로간격", txtLabelHSpacing.Text);
                GVar.ConfigPC.SetValue("일반바코드프린터_Custom_단수", txtLabelDansu.Text);
                GVar.ConfigPC.SetValue("일반바코드프린터_Custom_칸수", txtLabelNum.Text);
            }

            // Margins are saved for every sheet, matching Window_Loaded, which reads them
            // regardless of the sheet.
            GVar.ConfigPC.SetValue("일반바코드프린터_Custom_여백위", txtTopMargin.Text);
            GVar.ConfigPC.SetValue("일반바코드프린터_Custom_여백좌", txtLeftMargin.Text);

            // A box with no selection is saved as key 0, the empty entry, so every segment stays
            // a number.
            sNote = (cmbNote1.SelectedValue ?? 0).ToString() + ';' + (cmbNote2.SelectedValue ?? 0).ToString() + ';' + (cmbNote3.SelectedValue ?? 0).ToString() + ';' + (cmbNote4.SelectedValue ?? 0).ToString() + ';' +
                    (cmbNote5.SelectedValue ?? 0).ToString() + ';' + (cmbNote6.SelectedValue ?? 0).ToString() + ';' + (cmbNote7.SelectedValue ?? 0).ToString() + ';' + (cmbNote8.SelectedValue ?? 0).ToString();

            GVar.ConfigPC.SetValue("일반바코드프린터_기타출력", sNote);
            // SelectionBoxItem is the item the box currently shows; Window_Loaded restores this
            // text through cmbFontSize.Text.
            GVar.ConfigPC.SetValue("일반바코드프린터_폰트크기", cmbFontSize.SelectionBoxItem.ToString());

            J3Main.Properties.Settings.Default.Save();


            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller; closing then raises Window_Closing.
            DialogResult = true;
        }
        #endregion
        private void cmbNumber_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            string sValue = string.Empty;
        }

        #region [라벨지 목록]
        /// <summary>
        /// Fills the six label-size boxes for the chosen sheet. Indices 0 to 3 load fixed values
        /// and lock the boxes. Index 4 unlocks them and loads the last saved custom values, each
        /// defaulting to "0". Any other index, such as -1 for no selection, leaves the boxes
        /// unchanged.
        /// </summary>
        private void cmbPagerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cmbPagerList.SelectedIndex)
            {
                case 0:
                    txtLabelW.IsEnabled = false; txtLabelH.IsEnabled = false; txtLabelDansu.IsEnabled = false; txtLabelNum.IsEnabled = false;
                    txtLabelWSpacing.IsEnabled = false; txtLabelHSpacing.IsEnabled = false;

                    txtLabelW.Text = "40"; txtLabelH.Text = "23";
                    txtLabelDansu.Text = "4"; txtLabelNum.Text = "40";
                    txtLabelWSpacing.Text = "10"; txtLabelHSpacing.Text = "4.6";
                    break;
                case 1:
                    txtLabelW.IsEnabled = false; txtLabelH.IsEnabled = false; txtLabelDansu.IsEnabled = false; txtLabelNum.IsEnabled = false;
                    txtLabelWSpacing.IsEnabled = false; txtLabelHSpacing.IsEnabled = false;

                    txtLabelW.Text = "35"; txtLabelH.Text = "16";
                    txtLabelDansu.Text = "5"; txtLabelNum.Text = "70";
                    txtLabelWSpacing.Text = "5.5"; txtLabelHSpacing.Text = "3.1";
                    break;
                case 2:
                    txtLabelW.IsEnabled = false; txtLabelH.IsEnabled = false; txtLabelDansu.IsEnabled = false; txtLabelNum.IsEnabled = false;
                    txtLabelWSpacing.IsEnabled = false; txtLabelHSpacing.IsEnabled = false;

                    txtLabelW.Text = "40"; txtLabelH.Text = "22";
                    txtLabelDansu.Text = "4"; txtLabelNum.Text = "40";
                    txtLabelWSpacing.Text = "10"; txtLabelHSpacing.Text = "2";
                    break;
                case 3:
                    txtLabelW.IsEnabled = false; txtLabelH.IsEnabled = false; txtLabelDansu.IsEnabled = false; txtLabelNum.IsEnabled = false;
                    txtLabelWSpacing.IsEnabled = false; txtLabelHSpacing.IsEnabled = false;

                    txtLabelW.Text = "35"; txtLabelH.Text = "16";
                    txtLabelDansu.Text = "5"; txtLabelNum.Text = "65";
                    txtLabelWSpacing.Text = "5.5"; txtLabelHSpacing.Text = "5.1";
                    break;
                case 4:
                    // Only the user-defined sheet lets the six size boxes be edited.
                    txtLabelW.IsEnabled = true; txtLabelH.IsEnabled = true; txtLabelDansu.IsEnabled = true; txtLabelNum.IsEnabled = true;
                    txtLabelWSpacing.IsEnabled = true; txtLabelHSpacing.IsEnabled = true;

                    txtLabelW.Text = GVar.ConfigPC.GetValue("일반바코드프린터_Custom_폭", "0"); txtLabelH.Text = GVar.ConfigPC.GetValue("일반바코드프린터_Custom_길이", "0");
                    txtLabelDansu.Text = GVar.ConfigPC.GetValue("일반바코드프린터_Custom_단수", "0"); txtLabelNum.Text = GVar.ConfigPC.GetValue("일반바코드프린터_Custom_칸수", "0");
                    txtLabelWSpacing.Text = GVar.ConfigPC.GetValue("일반바코드프린터_Custom_가로간격", "0");
                    txtLabelHSpacing.Text = GVar.ConfigPC.GetValue("일반바코드프린터_Custom_세로간격", "0");

                    break;
            }

        }
        #endregion

        #region [기타출력 목록]
        /// <summary>
        /// Each of the eight handlers only passes its box and its 1-based position to
        /// cmbNotesSelectionChanged.
        /// </summary>
        private void cmbNote1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cmbNotesSelectionChanged(cmbNote1, 1);
        }

        private void cmbNote2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cmbNotesSelectionChanged(cmbNote2, 2);
        }

        private void cmbNote3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cmbNotesSelectionChanged(cmbNote3, 3);
        }

        private void cmbNote4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cmbNotesSelectionChanged(cmbNote4, 4);
        }

        private void cmbNote5_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cmbNotesSelectionChanged(cmbNote5, 5);
        }

        private void cmbNote6_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cmbNotesSelectionChanged(cmbNote6, 6);
        }

        private void cmbNote7_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cmbNotesSelectionChanged(cmbNote7, 7);
        }

        private void cmbNote8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cmbNotesSelectionChanged(cmbNote8, 8);
        }

        /// <summary>
        /// Keeps the note boxes in four pairs: 1-2, 3-4, 5-6 and 7-8. Pair 1-2 excludes pairs 5-6
        /// and 7-8, and pair 3-4 excludes pair 7-8. A non-empty choice disables the pairs its own
        /// pair excludes. Choosing the empty entry re-enables them only when the partner box is
        /// also empty, and then only the pairs that no other filled pair still excludes.
        /// </summary>
        private void cmbNotesSelectionChanged(MjComboBox _cmb, int _index)
        {
            if (m_FristNotesSetting) return;

            int iOther = 0;

            if (_cmb.SelectedIndex == 0)
            {
                // Odd positions pair with the next box and even ones with the previous, so 3 pairs
                // with 4 and 6 with 5.
                if (_index % 2 == 0)
                {
                    iOther = _index - 1;
                }
                else
                {
                    iOther = _index + 1;
                }

                // If the partner still holds a choice, the pair stays active and nothing is
                // re-enabled.
                switch (iOther)
                {
                    case 1: if (cmbNote1.SelectedIndex != 0) return; break;
                    case 2: if (cmbNote2.SelectedIndex != 0) return; break;
                    case 3: if (cmbNote3.SelectedIndex != 0) return; break;
                    case 4: if (cmbNote4.SelectedIndex != 0) return; break;
                    case 5: if (cmbNote5.SelectedIndex != 0) return; break;
                    case 6: if (cmbNote6.SelectedIndex != 0) return; break;
                    case 7: if (cmbNote7.SelectedIndex != 0) return; break;
                    case 8: if (cmbNote8.SelectedIndex != 0) return; break;
                }

                switch (_index)
                {
                    case 1:
                    case 2:
                        cmbNote5.IsEnabled = true;
                        cmbNote6.IsEnabled = true;
                        // For example, clearing box 1 while boxes 2, 3 and 4 are empty enables
                        // boxes 5 to 8. If box 3 still holds a choice, boxes 7 and 8 stay disabled
                        // because pair 3-4 excludes them.
                        if (cmbNote3.SelectedIndex == 0 && cmbNote4.SelectedIndex == 0)
                        {
                            cmbNote7.IsEnabled = true;
                            cmbNote8.IsEnabled = true;
                        }
                        break;
                    case 3:
                    case 4:
                        if (cmbNote1.SelectedIndex == 0 && cmbNote2.SelectedIndex == 0)
                        {
                            cmbNote7.IsEnabled = true;
                            cmbNote8.IsEnabled = true;
                        }
                        break;
                    case 5:
                    case 6:
                        if (cmbNote7.SelectedIndex == 0 && cmbNote8.SelectedIndex == 0)
                        {
                            cmbNote1.IsEnabled = true;
                            cmbNote2.IsEnabled = true;
                        }
                        break;
                    case 7:
                    case 8:
                        // Pair 3-4 is excluded only by pair 7-8, so clearing that pair re-enables
                        // it unconditionally.
                        cmbNote3.IsEnabled = true;
                        cmbNote4.IsEnabled = true;
                        if (cmbNote5.SelectedIndex == 0 && cmbNote6.SelectedIndex == 0)
                        {
                            cmbNote1.IsEnabled = true;
                            cmbNote2.IsEnabled = true;
                        }
                        break;
                }
            }
            else
            {
                // Disabling keeps any selection already made in an excluded box; it only stops
                // further edits there.
                switch (_index)
                {
                    case 1:
                    case 2:
                        cmbNote5.IsEnabled = false;
                        cmbNote6.IsEnabled = false;
                        cmbNote7.IsEnabled = false;
                        cmbNote8.IsEnabled = false;
                        break;
                    case 3:
                    case 4:
                        cmbNote7.IsEnabled = false;
                        cmbNote8.IsEnabled = false;
                        break;
                    case 5:
                    case 6:
                        cmbNote1.IsEnabled = false;
                        cmbNote2.IsEnabled = false;
                        break;
                    case 7:
                    case 8:
                        cmbNote1.IsEnabled = false;
                        cmbNote2.IsEnabled = false;
                        cmbNote3.IsEnabled = false;
                        cmbNote4.IsEnabled = false;
                        break;
                }
            }
        }
        #endregion
    }
}
