/*
 * Edits and stores the print options of the daily summary report and rebuilds its carried-forward
 * totals. On load, checkboxes, column widths, font size, margins and the carry-forward date are
 * read back. Four one-row boolean tables are bound to four layout grids so each grid column's
 * print flag can be ticked in place. Save writes these settings back, writing the column flags
 * only when their row was edited, and sets DialogResult. Closing then hands the grids to the
 * caller through the public printGrid fields. The carry-forward button clears daily_prev_sum and
 * refills it per office and option pair from GetCurnBalance and GetPrevMoney.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;
using System.Data;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// DailySumOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class DailySumOptionWindow : Window
    {
        /// <summary>
        /// daily_prev_sum.type, as DailySumReportUC reads it: the balance kinds are the biz mode (0 매입, 1 매출),
        /// the other kinds the biz mode followed by "2" (02 매입, 12 매출), and 4 the cash/bank rows (dealtype 1 출금, 2 입금)
        /// </summary>
        private enum PrevSumType { BS_BUY = 0, BS_SALE = 1, PR_BUY = 2, PR_SALE = 12, PAYOUT = 4 }

        /// <summary>
        /// Form settings store. Every GetValue and SetValue in this window goes through it, and so
        /// do m_helper and the margin dialog. Only the carry-forward date is kept in GVar.ConfigDB
        /// instead.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Passed to SetMjStyle for each of the four grids on load. This window does not read or
        /// write it in any other way.
        /// </summary>
        public IConfigManager m_cfgGrid;

        /// <summary>
        /// These stay null until Window_Closing lets the close go ahead, so a caller should read
        /// them only after the dialog has returned.
        /// </summary>
        public MjWpfControls.MjDataGrid printGrid;
        public MjWpfControls.MjDataGrid printGrid2;
        public MjWpfControls.MjDataGrid printGrid3;
        public MjWpfControls.MjDataGrid printGrid4;


        /// <summary>
        /// Click handlers copy the checkbox states into these flags, but btnSave_Click saves from
        /// the checkboxes themselves through m_helper.
        /// </summary>
        bool isCheckedNotAddTransfer;     //대체자료제외
        bool isCheckedShareView;          //타사업장내역보기
        bool isCheckedBizMode;            //거래처구분적용
        bool isCheckedShareView2;         //공유거래처타사업장내역보기

        /// <summary>
        /// Set by the option click handlers and by a date change, and cleared in btnSave_Click.
        /// Window_Closing asks before closing while it is true and DialogResult is not true.
        /// </summary>
        bool isModified;

        /// <summary>
        /// Purchase grid print flags. LoadSettingColumnTabStop reads them from m_cfgForm with
        /// "True" as the default, and chkPrint_Click updates them for the checkboxes named after
        /// them.
        /// </summary>
        bool ischk1_comp_alias;
        bool ischk2_sumtot;
        bool ischk3_sumdc;
        bool ischk4_cash;
        bool ischk5_bank;
        bool ischk6_credit;
        bool ischk7_bill;
        bool ischk8_totrecv;
        bool ischk9_col_sangge;


        /// <summary>
        /// Sales grid print flags, filled by LoadSettingColumnTabStop2. No click handler in this
        /// window updates them after load.
        /// </summary>
        bool ischk21_comp_alias;
        bool ischk22_sumtot;
        bool ischk23_sumdc;
        bool ischk24_cash;
        bool ischk25_bank;
        bool ischk26_credit;
        bool ischk27_bill;
        bool ischk28_totrecv;
        bool ischk29_col_sangge;

        /// <summary>
        /// Income grid print flags, filled by LoadSettingColumnTabStop3 and not changed afterwards
        /// in this window.
        /// </summary>
        bool ischk31_acntname;
        bool ischk32_accountname;
        bool ischk33_income_cash;
        bool ischk34_income_bank;
        bool ischk35_income_card;
        bool ischk36_income_tot;



        /// <summary>
        /// Outlay grid print flags, filled by LoadSettingColumnTabStop4 and not changed afterwards
        /// in this window.
        /// </summary>
        bool ischk41_acntname;
        bool ischk42_accountname;
        bool ischk43_outlay_cash;
        bool ischk44_outlay_bank;
        bool ischk45_outlay_card;
        bool ischk46_outlay_tot;

        /// <summary>
        /// Mirrors of chkonlysum and chkLandScape kept by chkPrint_Click. The stored values are
        /// written from the checkboxes on save.
        /// </summary>
        bool ischkonlysum;
        bool ischkLandscape;
        /// <summary>
        /// Built in the constructor over m_cfgForm. It loads and saves checkbox and combo box
        /// states under the key given in each call.
        /// </summary>
        private OptionWindowHelper m_helper;


        /// <summary>
        /// One table per grid, in the same order as gridPrint to gridPrint4. IniControls creates
        /// each one with a single row of boolean print flags, and that row's RowState tells the
        /// save methods whether anything was ticked.
        /// </summary>
        DataTable m_dtTableTabStop;
        DataTable m_dtTableTabStop2;
        DataTable m_dtTableTabStop3;
        DataTable m_dtTableTabStop4;

        /// <summary>
        /// Page margins. They are loaded on open with 0 as the default and replaced when the margin
        /// dialog returns OK. They are written on save whether or not the margin checkbox is
        /// ticked.
        /// </summary>
        double dMarginLeft = 0.0d;
        double dMarginRight = 0.0d;
        double dMarginTop = 0.0d;
        double dMarginBottom = 0.0d;

        /// <summary>
        /// Set by chkSumPrev_Click. The saved value comes from the checkbox itself.
        /// </summary>
        bool isCheckedSumPrev;      //이월처리
        /// <summary>
        /// Carry-forward date text read from GVar.ConfigDB on load. It is parsed into dtpDate and
        /// compared with the picked date to detect a change.
        /// </summary>
        string sPrevDate;

        /// <summary>
        /// Both managers are kept for the window's lifetime: cfgForm holds the report settings and
        /// cfgGrid the grid styles. No setting is read until Window_Loaded.
        /// </summary>
        public DailySumOptionWindow(IConfigManager cfgForm, IConfigManager cfgGrid)
        {
            InitializeComponent();

            m_cfgForm = cfgForm;
            m_cfgGrid = cfgGrid;
            // The helper shares m_cfgForm, so its LoadSetting and SaveSetting calls use the same
            // store as the direct GetValue and SetValue calls below.
            m_helper = new OptionWindowHelper(m_cfgForm);

            // The resource text is appended in parentheses to the title set in XAML.
            this.Title += "(" + J3Main.Properties.Resources.Str12002 + ")";
        }

        /// <summary>
        /// Reads the settings into the controls. Each call falls back to the default written in it
        /// when the key is absent. A stored width or margin that double.Parse cannot read throws a
        /// FormatException, and the rest of the load does not run.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The four data-selection options all default to unchecked.
            m_helper.LoadSettingCheckBox(chkNotAddTransfer, "일계표(일반)_대체자료제외", false);
            m_helper.LoadSettingCheckBox(chkShareView, "일계표(일반)_타사업장내역보기", false);
            m_helper.LoadSettingCheckBox(chkShareView2, "일계표(일반)_공유거래처타사업장내역보기", false);
            m_helper.LoadSettingCheckBox(chkBizMode, "일계표(일반)_거래처구분적용", false);

            // Styling runs before the widths are set and before IniControls binds the flag tables
            // to these grids.
            gridPrint.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            gridPrint2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            gridPrint3.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            gridPrint4.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // Example: the third column of gridPrint reads the key 일계표(일반)_칼럼길이3 and gets width
            // 100 when that key is absent.
            for (int idx = 0; idx < gridPrint.Columns.Count; idx++)
            {
                // Widths are stored per grid under the column's 1-based position, so reordering
                // columns in the XAML moves the saved widths onto different fields.
                gridPrint.Columns[idx].Width = double.Parse(m_cfgForm.GetValue("일계표(일반)_칼럼길이" + (idx + 1).ToString(), "100"));
            }

            // Example: the second column of gridPrint2 reads 일계표(일반)_칼럼길이_매출2. The suffix before
            // the number keeps each grid's width keys apart from the purchase grid's.
            for (int idx = 0; idx < gridPrint2.Columns.Count; idx++)
            {
                gridPrint2.Columns[idx].Width = double.Parse(m_cfgForm.GetValue("일계표(일반)_칼럼길이_매출" + (idx + 1).ToString(), "100"));
            }

            // The income grid uses the _수입 suffix, and the loop below uses _지출 for the outlay
            // grid, so no two grids share a width key.
            for (int idx = 0; idx < gridPrint3.Columns.Count; idx++)
            {
                gridPrint3.Columns[idx].Width = double.Parse(m_cfgForm.GetValue("일계표(일반)_칼럼길이_수입" + (idx + 1).ToString(), "100"));
            }

            for (int idx = 0; idx < gridPrint4.Columns.Count; idx++)
            {
                gridPrint4.Columns[idx].Width = double.Parse(m_cfgForm.GetValue("일계표(일반)_칼럼길이_지출" + (idx + 1).ToString(), "100"));
            }

            m_helper.LoadSettingCheckBox(chkonlysum, "일계표(일반)_합계만인쇄", false);
            m_helper.LoadSettingCheckBox(chkLandScape, "일계표(일반)_세로인쇄", false);

            // This is the one checkbox loaded here that defaults to checked.
            m_helper.LoadSettingCheckBox(chkBottomPrint, "일계표_하단인쇄", true);
            m_helper.LoadSettingCheckBox(chkPrintAlias, "일계표_매입/매출처약칭사용", false);

            m_helper.LoadSettingCheckBox(chkDayoftheweek, "일계표_일자요일표기", false);
            // Runs after the column widths are applied. It builds and binds the four flag tables
            // and fills them from the stored print flags.
            IniControls();

            List<KeyValuePair<int, int>> tmp = new List<KeyValuePair<int, int>>();
            // Font sizes 7 to 12, where the key and the shown value are the same.
            for (int i = 0; i < 6; i++)
            {
                tmp.Add(new KeyValuePair<int, int>(i + 7, i + 7));
            }
            // Six entries, 7 through 12. The stored default "9" is one of them.
            cmbFontSize.ItemsSource = tmp;
            m_helper.LoadSettingComboBox(cmbFontSize, "일계표(일반)인쇄_폰트크기", "9");

            // When the stored value is unchecked, the margin button is disabled below, but the
            // stored margins are still loaded so a later Save keeps them.
            m_helper.LoadSettingCheckBox(chkUsePrintPageMarginSetting, "일계표(일반)인쇄설정_마진_사용여부", false);
            dMarginLeft = double.Parse(m_cfgForm.GetValue("일계표(일반)인쇄설정_마진_왼쪽", "0"));
            dMarginRight = double.Parse(m_cfgForm.GetValue("일계표(일반)인쇄설정_마진_오른쪽", "0"));
            dMarginTop = double.Parse(m_cfgForm.GetValue("일계표(일반)인쇄설정_마진_위쪽", "0"));
            dMarginBottom = double.Parse(m_cfgForm.GetValue("일계표(일반)인쇄설정_마진_아래쪽", "0"));
            // The same rule as chkUsePrintPageMarginSetting_Click, applied once for the loaded
            // state.
            btnPrintPageMarginSetting.IsEnabled = (chkUsePrintPageMarginSetting.IsChecked == true);

            //이월처리
            m_helper.LoadSettingCheckBox(chkSumPrev, "일계표_합계자료이월처리", false);

            // The stored date defaults to today and is later read with DateTime.Parse, so it must
            // stay in a format the current culture can parse.
            sPrevDate = GVar.ConfigDB.GetValue("일계표_합계자료이월처리일자", DateTime.Today.ToString());

            // Checked enables the date picker and the carry-forward button. Unchecked leaves both
            // as the XAML sets them, and chkSumPrev_Click later sets both from the checkbox.
            if( chkSumPrev.IsChecked == true)
            {
                dtpDate.IsEnabled = true;
                btnSumPrev.IsEnabled = true;

            }

            // sPrevDate is assigned first, so dtpDate_EditValueChanged has the stored date to
            // compare with if it fires for this assignment.
            dtpDate.DateTime = DateTime.Parse(sPrevDate);

            // The carry-forward controls are shown only to these two database users.
            if (GVar.Db.DbUser == "belvazo" || GVar.Db.DbUser == "renmero")
            {
                dpSumPrev.Visibility = Visibility.Visible;
            }
            else
            {
                dpSumPrev.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The tables must be created and initialized before loading, because the load methods
        /// write into Rows[0].
        /// </summary>
        void IniControls()
        {
            // Fresh tables are made each time. InitColumnTabStop adds columns by name and would
            // throw a DuplicateNameException on a table that already has them.
            m_dtTableTabStop = new DataTable();
            m_dtTableTabStop2 = new DataTable();
            m_dtTableTabStop3 = new DataTable();
            m_dtTableTabStop4 = new DataTable();
            InitColumnTabStop(gridPrint, m_dtTableTabStop);
            InitColumnTabStop(gridPrint2, m_dtTableTabStop2);
            InitColumnTabStop(gridPrint3, m_dtTableTabStop3);
            InitColumnTabStop(gridPrint4, m_dtTableTabStop4);
            // Each load method knows its own grid's field names. A column not named in it keeps
            // the false default.
            LoadSettingColumnTabStop(gridPrint, m_dtTableTabStop);
            LoadSettingColumnTabStop2(gridPrint2, m_dtTableTabStop2);
            LoadSettingColumnTabStop3(gridPrint3, m_dtTableTabStop3);
            LoadSettingColumnTabStop4(gridPrint4, m_dtTableTabStop4);

        }

        /// <summary>
        /// Unsaved changes ask for confirmation unless the dialog ended with a save. The grids are
        /// exposed through the public fields only after closing goes ahead, including when the
        /// dialog is closed without saving.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The question appears only when a change is pending and the close did not come from
            // btnSave_Click, which sets DialogResult to true.
            if (DialogResult != true && isModified)
            {

                // Answering No cancels the close and returns before the grids are assigned. Yes
                // falls through and closes without saving.
                if (MjLib.MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Assigned on every close that goes ahead, saved or not, so the caller receives the
            // grids in their on-screen state.
            printGrid = gridPrint;
            printGrid2 = gridPrint2;
            printGrid3 = gridPrint3;
            printGrid4 = gridPrint4;
        }


        /// <summary>
        /// F2 with no modifier acts as the Save button. Shift+F2 or Ctrl+F2 pass through unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // Runs btnSave_Click, which sets DialogResult, so a modal dialog also closes.
                ControlsUtil.PerformClick(btnSave);
                // Marks the key handled so the focused control does not also receive F2.
                e.Handled = true;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Writes the options back and ends the dialog. Grid layouts and widths are written every
        /// time, while the column flag tables are written only when edited.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingCheckBox(chkNotAddTransfer, "일계표(일반)_대체자료제외");
            m_helper.SaveSettingCheckBox(chkShareView, "일계표(일반)_타사업장내역보기");
            m_helper.SaveSettingCheckBox(chkShareView2, "일계표(일반)_공유거래처타사업장내역보기");
            m_helper.SaveSettingCheckBox(chkBizMode, "일계표(일반)_거래처구분적용");

            // MjSaveLayout stores each grid's layout. This is separate from the per-column width
            // keys written next.
            gridPrint.MjSaveLayout();
            gridPrint2.MjSaveLayout();
            gridPrint3.MjSaveLayout();
            gridPrint4.MjSaveLayout();
            // Example: if the first purchase column is drawn 85 wide, "85" is stored under
            // 일계표(일반)_칼럼길이1, and Window_Loaded reads that back with double.Parse.
            for (int idx = 0; idx < gridPrint.Columns.Count; idx++)
            {
                // ActualWidth is saved as the rendered width, which may differ from the Width set
                // at load.
                m_cfgForm.SetValue("일계표(일반)_칼럼길이" + (idx + 1).ToString(), gridPrint.Columns[idx].ActualWidth.ToString());
            }

            for (int idx = 0; idx < gridPrint2.Columns.Count; idx++)
            {
                m_cfgForm.SetValue("일계표(일반)_칼럼길이_매출" + (idx + 1).ToString(), gridPrint2.Columns[idx].ActualWidth.ToString());
            }

            for (int idx = 0; idx < gridPrint3.Columns.Count; idx++)
            {
                m_cfgForm.SetValue("일계표(일반)_칼럼길이_수입" + (idx + 1).ToString(), gridPrint3.Columns[idx].ActualWidth.ToString());
            }

            for (int idx = 0; idx < gridPrint4.Columns.Count; idx++)
            {
                m_cfgForm.SetValue("일계표(일반)_칼럼길이_지출" + (idx + 1).ToString(), gridPrint4.Columns[idx].ActualWidth.ToString());
            }

            m_helper.SaveSettingCheckBox(chkonlysum, "일계표(일반)_합계만인쇄");
            m_helper.SaveSettingCheckBox(chkLandScape, "일계표(일반)_세로인쇄");
            isModified = false;

            // Each table row is written only when the user ticked or cleared a cell since load or
            // since the last save.
            SaveSettingColumnTabStop(m_dtTableTabStop, "MainGrid_PrintYn");
            SaveSettingColumnTabStop2(m_dtTableTabStop2, "MainGrid_PrintYn2");
            SaveSettingColumnTabStop3(m_dtTableTabStop3, "MainGrid_PrintYn3");
            SaveSettingColumnTabStop4(m_dtTableTabStop4, "MainGrid_PrintYn4");


            // Saved from the combo box's current selection.
            m_helper.SaveSettingComboBox(cmbFontSize, "일계표(일반)인쇄_폰트크기");

            m_helper.SaveSettingCheckBox(chkBottomPrint, "일계표_하단인쇄");

            // 프린트시 마진값 설정 저장
            m_helper.SaveSettingCheckBox(chkUsePrintPageMarginSetting, "일계표(일반)인쇄설정_마진_사용여부");
            // Margins are written in the current culture's number format, and Window_Loaded parses
            // them with the same culture.
            m_cfgForm.SetValue("일계표(일반)인쇄설정_마진_왼쪽", dMarginLeft.ToString());
            m_cfgForm.SetValue("일계표(일반)인쇄설정_마진_오른쪽", dMarginRight.ToString());
            m_cfgForm.SetValue("일계표(일반)인쇄설정_마진_위쪽", dMarginTop.ToString());
            m_cfgForm.SetValue("일계표(일반)인쇄설정_마진_아래쪽", dMarginBottom.ToString());

            m_helper.SaveSettingCheckBox(chkPrintAlias, "일계표_매입/매출처약칭사용");
            m_helper.SaveSettingCheckBox(chkDayoftheweek, "일계표_일자요일표기");

            //이월처리
            m_helper.SaveSettingCheckBox(chkSumPrev, "일계표_합계자료이월처리");
            // This value is compared against "yyyy-MM-dd" in dtpDate_EditValueChanged, so the date
            // is marked modified whenever DateText is written in another format.
            GVar.ConfigDB.SetValue("일계표_합계자료이월처리일자", dtpDate.DateText.ToString());


            // The confirmation is shown over the owner window rather than over this dialog.
            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);

            // Setting DialogResult closes a modal dialog. Window_Closing then sees true, skips the
            // unsaved-changes question and assigns the printGrid fields.
            this.DialogResult = true;
        }

        /// <summary>
        /// Sets the purchase grid's single boolean row from the stored print flags, and each flag
        /// defaults to "True". The DataColumn made in the loop is never added, so the table must
        /// already hold these columns from InitColumnTabStop. AcceptChanges then marks the row
        /// unchanged, so only later user edits cause a save.
        /// </summary>
        public void LoadSettingColumnTabStop(MjWpfControls.MjDataGrid _dataGrid, DataTable _dtTable)
        {
            // The purchase keys carry no suffix. LoadSettingColumnTabStop2 reads separate keys for
            // the same field names. A stored value other than True or False, in any letter case,
            // makes bool.Parse throw.
            ischk1_comp_alias = bool.Parse(m_cfgForm.GetValue("일계표(일반)_매입처인쇄", "True"));
            ischk2_sumtot = bool.Parse(m_cfgForm.GetValue("일계표(일반)_매입금액인쇄", "True"));
            ischk3_sumdc = bool.Parse(m_cfgForm.GetValue("일계표(일반)_D/C금액인쇄", "True"));
            ischk4_cash = bool.Parse(m_cfgForm.GetValue("일계표(일반)_현금지불인쇄", "True"));
            ischk5_bank = bool.Parse(m_cfgForm.GetValue("일계표(일반)_통장지불인쇄", "True"));
            ischk6_credit = bool.Parse(m_cfgForm.GetValue("일계표(일반)_카드지불인쇄", "True"));
            ischk7_bill = bool.Parse(m_cfgForm.GetValue("일계표(일반)_기타지불인쇄", "True"));
            ischk8_totrecv = bool.Parse(m_cfgForm.GetValue("일계표(일반)_지불합계인쇄", "True"));
            ischk9_col_sangge = bool.Parse(m_cfgForm.GetValue("일계표(일반)_상계금액인쇄", "True"));

            // Example: with sumdc stored as "False" and nothing else stored, every listed purchase
            // column is ticked except sumdc, which keeps the false from InitColumnTabStop.
            for (int i = 0; i < _dataGrid.Columns.Count; i++)
            {
                DataColumn dc = new DataColumn(_dataGrid.Columns[i].FieldName, typeof(Boolean));
                dc.DefaultValue = false;

                if (_dataGrid.Columns[i].FieldName == "comp_alias")
                {
                    if (ischk1_comp_alias)
                    {
                        // Indexing by field name works because InitColumnTabStop built this
                        // table's columns from the same grid's field names.
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "sumtot")
                {
                    if (ischk2_sumtot)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "sumdc")
                {
                    if (ischk3_sumdc)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "cash")
                {
                    if (ischk4_cash)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "bank")
                {
                    if (ischk5_bank)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "credit")
                {
                    if (ischk6_credit)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "bill")
                {
                    if (ischk7_bill)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "totrecv")
                {
                    if (ischk8_totrecv)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "sangge")
                {
                    if (ischk9_col_sangge)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }


            }

            _dtTable.Rows[0].AcceptChanges();
        }
        /// <summary>
        /// Same pattern as LoadSettingColumnTabStop, for the sales grid. The nine field names match
        /// the purchase grid, but the flags come from the sales keys, so the two grids keep
        /// separate settings.
        /// </summary>
        public void LoadSettingColumnTabStop2(MjWpfControls.MjDataGrid _dataGrid, DataTable _dtTable)
        {
            ischk21_comp_alias = bool.Parse(m_cfgForm.GetValue("일계표(일반)_매출처인쇄", "True"));
            ischk22_sumtot = bool.Parse(m_cfgForm.GetValue("일계표(일반)_매출금액인쇄", "True"));
            ischk23_sumdc = bool.Parse(m_cfgForm.GetValue("일계표(일반)_D/C금액인쇄_매출", "True"));
            ischk24_cash = bool.Parse(m_cfgForm.GetValue("일계표(일반)_현금수금인쇄", "True"));
            ischk25_bank = bool.Parse(m_cfgForm.GetValue("일계표(일반)_통장수금인쇄", "True"));
            ischk26_credit = bool.Parse(m_cfgForm.GetValue("일계표(일반)_카드수금인쇄", "True"));
            ischk27_bill = bool.Parse(m_cfgForm.GetValue("일계표(일반)_기타수금인쇄", "True"));
            ischk28_totrecv = bool.Parse(m_cfgForm.GetValue("일계표(일반)_수금합계인쇄", "True"));
            ischk29_col_sangge = bool.Parse(m_cfgForm.GetValue("일계표(일반)_상계금액인쇄_매출", "True"));

            // A field name outside the nine listed leaves its cell false.
            for (int i = 0; i < _dataGrid.Columns.Count; i++)
            {
                DataColumn dc = new DataColumn(_dataGrid.Columns[i].FieldName, typeof(Boolean));
                dc.DefaultValue = false;

                if (_dataGrid.Columns[i].FieldName == "comp_alias")
                {
                    if (ischk21_comp_alias)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "sumtot")
                {
                    if (ischk22_sumtot)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "sumdc")
                {
                    if (ischk23_sumdc)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "cash")
                {
                    if (ischk24_cash)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "bank")
                {
                    if (ischk25_bank)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "credit")
                {
                    if (ischk26_credit)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "bill")
                {
                    if (ischk27_bill)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "totrecv")
                {
                    if (ischk28_totrecv)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "sangge")
                {
                    if (ischk29_col_sangge)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }


            }

            _dtTable.Rows[0].AcceptChanges();
        }
        /// <summary>
        /// Loads the income grid's six flags in the same way. acntname and accountname share names
        /// with the outlay grid but read the income keys.
        /// </summary>
        public void LoadSettingColumnTabStop3(MjWpfControls.MjDataGrid _dataGrid, DataTable _dtTable)
        {
            ischk31_acntname = bool.Parse(m_cfgForm.GetValue("일계표(일반)_수입내역인쇄", "True"));
            ischk32_accountname = bool.Parse(m_cfgForm.GetValue("일계표(일반)_계정명인쇄", "True"));
            ischk33_income_cash = bool.Parse(m_cfgForm.GetValue("일계표(일반)_현금수입인쇄", "True"));
            ischk34_income_bank = bool.Parse(m_cfgForm.GetValue("일계표(일반)_통장수입인쇄", "True"));
            ischk35_income_card = bool.Parse(m_cfgForm.GetValue("일계표(일반)_카드수입인쇄", "True"));
            ischk36_income_tot = bool.Parse(m_cfgForm.GetValue("일계표(일반)_수입합계인쇄", "True"));
            // Every flag defaults to "True", so all six income columns are ticked when no settings
            // are stored.
            for (int i = 0; i < _dataGrid.Columns.Count; i++)
            {
                DataColumn dc = new DataColumn(_dataGrid.Columns[i].FieldName, typeof(Boolean));
                dc.DefaultValue = false;

                if (_dataGrid.Columns[i].FieldName == "acntname")
                {
                    if (ischk31_acntname)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "accountname")
                {
                    if (ischk32_accountname)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "income_cash")
                {
                    if (ischk33_income_cash)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "income_bank")
                {
                    if (ischk34_income_bank)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "income_card")
                {
                    if (ischk35_income_card)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "income_tot")
                {
                    if (ischk36_income_tot)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }

            }

            _dtTable.Rows[0].AcceptChanges();
        }
        /// <summary>
        /// Loads the outlay grid's six flags. The accountname key carries the _지출 suffix to stay
        /// apart from the income grid's key.
        /// </summary>
        public void LoadSettingColumnTabStop4(MjWpfControls.MjDataGrid _dataGrid, DataTable _dtTable)
        {

            ischk41_acntname = bool.Parse(m_cfgForm.GetValue("일계표(일반)_지출내역인쇄", "True"));
            ischk42_accountname = bool.Parse(m_cfgForm.GetValue("일계표(일반)_계정명인쇄_지출", "True"));
            ischk43_outlay_cash = bool.Parse(m_cfgForm.GetValue("일계표(일반)_현금지출인쇄", "True"));
            ischk44_outlay_bank = bool.Parse(m_cfgForm.GetValue("일계표(일반)_통장지출인쇄", "True"));
            ischk45_outlay_card = bool.Parse(m_cfgForm.GetValue("일계표(일반)_카드지출인쇄", "True"));
            ischk46_outlay_tot = bool.Parse(m_cfgForm.GetValue("일계표(일반)_지출합계인쇄", "True"));

            // Field names absent from the six checks keep false.
            for (int i = 0; i < _dataGrid.Columns.Count; i++)
            {
                DataColumn dc = new DataColumn(_dataGrid.Columns[i].FieldName, typeof(Boolean));
                dc.DefaultValue = false;

                if (_dataGrid.Columns[i].FieldName == "acntname")
                {
                    if (ischk41_acntname)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "accountname")
                {
                    if (ischk42_accountname)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "outlay_cash")
                {
                    if (ischk43_outlay_cash)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "outlay_bank")
                {
                    if (ischk44_outlay_bank)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "outlay_card")
                {
                    if (ischk45_outlay_card)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
                else if (_dataGrid.Columns[i].FieldName == "outlay_tot")
                {
                    if (ischk46_outlay_tot)
                    {
                        _dtTable.Rows[0][_dataGrid.Columns[i].FieldName] = true;
                    }
                }
            }

            _dtTable.Rows[0].AcceptChanges();
        }
        /// <summary>
        /// Builds a one-row table with one boolean column per grid field, all false, and binds it.
        /// Rows[0] is the only row that the load and save methods read.
        /// </summary>
        private void InitColumnTabStop(MjWpfControls.MjDataGrid _dataGrid, DataTable _dtTable)
        {
            // Example: a grid with 9 columns yields 9 boolean columns and one row of nine false
            // values.
            for (int i = 0; i < _dataGrid.Columns.Count; i++)
            {
                DataColumn dc = new DataColumn(_dataGrid.Columns[i].FieldName, typeof(Boolean));
                dc.DefaultValue = false;
                // A duplicate FieldName within one grid would make Add throw
                // DuplicateNameException.
                _dtTable.Columns.Add(dc);
            }
            // NewRow picks up each column's DefaultValue, so every cell starts false rather than
            // DBNull. The load methods then set the ticked ones to true.
            _dtTable.Rows.Add(_dtTable.NewRow());
            // The grid edits this table directly, so a user tick changes Rows[0] and its RowState.
            _dataGrid.ItemsSource = _dtTable;
            _dataGrid.View.IsColumnMenuEnabled = false;
        }
        /// <summary>
        /// Writes flags only when the user has edited the row. _saveKey is not used, and each
        /// column's storage key is fixed by its field name.
        /// </summary>
        private void SaveSettingColumnTabStop(DataTable _dtTable, string _saveKey)
        {
            // The row is Unchanged after the load's AcceptChanges, so it is Modified only after a
            // user edit. An Unchanged row skips all writes.
            if (_dtTable.Rows[0].RowState == DataRowState.Modified)
            {
                StringBuilder sbQry = new StringBuilder();

                // Values are written with bool.ToString as "True" or "False", which is the text
                // bool.Parse reads back on load. Columns not named below are not stored.
                for (int i = 0; i < _dtTable.Columns.Count; i++)
                {
                    if (_dtTable.Columns[i].ColumnName == "comp_alias")
                    {
                        m_cfgForm.SetValue("일계표(일반)_매입처인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "sumtot")
                    {
                        m_cfgForm.SetValue("일계표(일반)_매입금액인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "sumdc")
                    {
                        m_cfgForm.SetValue("일계표(일반)_D/C금액인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "cash")
                    {
                        m_cfgForm.SetValue("일계표(일반)_현금지불인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "bank")
                    {
                        m_cfgForm.SetValue("일계표(일반)_통장지불인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "credit")
                    {
                        m_cfgForm.SetValue("일계표(일반)_카드지불인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "bill")
                    {
                        m_cfgForm.SetValue("일계표(일반)_기타지불인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "totrecv")
                    {
                        m_cfgForm.SetValue("일계표(일반)_지불합계인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "sangge")
                    {
                        m_cfgForm.SetValue("일계표(일반)_상계금액인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    
                }

                // Resets the row so a second save without new edits writes nothing.
                _dtTable.Rows[0].AcceptChanges();
            }
        }
        /// <summary>
        /// Sales counterpart of SaveSettingColumnTabStop. It writes the sales keys that
        /// LoadSettingColumnTabStop2 reads.
        /// </summary>
        private void SaveSettingColumnTabStop2(DataTable _dtTable, string _saveKey)
        {
            if (_dtTable.Rows[0].RowState == DataRowState.Modified)
            {
                StringBuilder sbQry = new StringBuilder();

                for (int i = 0; i < _dtTable.Columns.Count; i++)
                {
                    if (_dtTable.Columns[i].ColumnName == "comp_alias")
                    {
                        m_cfgForm.SetValue("일계표(일반)_매출처인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "sumtot")
                    {
                        m_cfgForm.SetValue("일계표(일반)_매출금액인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "sumdc")
                    {
                        m_cfgForm.SetValue("일계표(일반)_D/C금액인쇄_매출", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "cash")
                    {
                        m_cfgForm.SetValue("일계표(일반)_현금수금인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "bank")
                    {
                        m_cfgForm.SetValue("일계표(일반)_통장수금인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "credit")
                    {
                        m_cfgForm.SetValue("일계표(일반)_카드수금인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "bill")
                    {
                        m_cfgForm.SetValue("일계표(일반)_기타수금인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "totrecv")
                    {
                        m_cfgForm.SetValue("일계표(일반)_수금합계인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "sangge")
                    {
                        m_cfgForm.SetValue("일계표(일반)_상계금액인쇄_매출", _dtTable.Rows[0][i].ToString());
                    }
                    
                }

                _dtTable.Rows[0].AcceptChanges();
            }
        }
        /// <summary>
        /// Writes the income grid's six flags to the keys LoadSettingColumnTabStop3 reads, only
        /// when the row was edited.
        /// </summary>
        private void SaveSettingColumnTabStop3(DataTable _dtTable, string _saveKey)
        {
            if (_dtTable.Rows[0].RowState == DataRowState.Modified)
            {
                StringBuilder sbQry = new StringBuilder();

                for (int i = 0; i < _dtTable.Columns.Count; i++)
                {
                    if (_dtTable.Columns[i].ColumnName == "acntname")
                    {
                        m_cfgForm.SetValue("일계표(일반)_수입내역인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "accountname")
                    {
                        m_cfgForm.SetValue("일계표(일반)_계정명인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "income_cash")
                    {
                        m_cfgForm.SetValue("일계표(일반)_현금수입인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "income_bank")
                    {
                        m_cfgForm.SetValue("일계표(일반)_통장수입인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "income_card")
                    {
                        m_cfgForm.SetValue("일계표(일반)_카드수입인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "income_tot")
                    {
                        m_cfgForm.SetValue("일계표(일반)_수입합계인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    
                }

                _dtTable.Rows[0].AcceptChanges();
            }
        }
        /// <summary>
        /// Writes the outlay grid's six flags to the keys LoadSettingColumnTabStop4 reads, only
        /// when the row was edited.
        /// </summary>
        private void SaveSettingColumnTabStop4(DataTable _dtTable, string _saveKey)
        {
            if (_dtTable.Rows[0].RowState == DataRowState.Modified)
            {
                StringBuilder sbQry = new StringBuilder();

                for (int i = 0; i < _dtTable.Columns.Count; i++)
                {
                    if (_dtTable.Columns[i].ColumnName == "acntname")
                    {
                        m_cfgForm.SetValue("일계표(일반)_지출내역인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "accountname")
                    {
                        m_cfgForm.SetValue("일계표(일반)_계정명인쇄_지출", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "outlay_cash")
                    {
                        m_cfgForm.SetValue("일계표(일반)_현금지출인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "outlay_bank")
                    {
                        m_cfgForm.SetValue("일계표(일반)_통장지출인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "outlay_card")
                    {
                        m_cfgForm.SetValue("일계표(일반)_카드지출인쇄", _dtTable.Rows[0][i].ToString());
                    }
                    else if (_dtTable.Columns[i].ColumnName == "outlay_tot")
                    {
                        m_cfgForm.SetValue("일계표(일반)_지출합계인쇄", _dtTable.Rows[0][i].ToString());
                    }
                }

                _dtTable.Rows[0].AcceptChanges();
            }
        }

        /// <summary>
        /// Resets all four grids at once, while the per-grid buttons below reset one each. Nothing
        /// is stored until Save, which then writes the reset widths.
        /// </summary>
        private void btnInitColWidth_Click(object sender, RoutedEventArgs e)
        {
            gridPrint.RestoreDefaultLayout();
            gridPrint2.RestoreDefaultLayout();
            gridPrint3.RestoreDefaultLayout();
            gridPrint4.RestoreDefaultLayout();
        }

        /// <summary>
        /// IsChecked.Value assumes a two-state checkbox, because a null state would throw.
        /// </summary>
        private void chkNotAddTransfer_Click(object sender, RoutedEventArgs e)
        {
            isCheckedNotAddTransfer = ((CheckBox)sender).IsChecked.Value;

            isModified = true;
        }

        private void chkShareView_Click(object sender, RoutedEventArgs e)
        {
            isCheckedShareView = ((CheckBox)sender).IsChecked.Value;

            isModified = true;
        }

        /// <summary>
        /// chkShareView keeps its checked state while disabled. Only its IsEnabled changes here.
        /// </summary>
        private void chkShareView2_Click(object sender, RoutedEventArgs e)
        {
            // The shared-customer view turns off the plain other-office view while it is checked.
            chkShareView.IsEnabled = !(chkShareView2.IsChecked == true);
            isCheckedShareView2 = ((CheckBox)sender).IsChecked.Value;

            isModified = true;
        }

        private void chkBizMode_Click(object sender, RoutedEventArgs e)
        {
            isCheckedBizMode = ((CheckBox)sender).IsChecked.Value;

            isModified = true;
        }

        /// <summary>
        /// Only the hidden checkboxes and the two print options go through here. The hidden
        /// checkboxes update flags in memory, but what gets saved comes from the grid tables.
        /// </summary>
        private void chkPrint_Click(object sender, RoutedEventArgs e)
        {
            // The cast assumes the handler is attached only to CheckBox controls.
            CheckBox chkBox = (CheckBox)sender;

            isModified = true;
            string str = chkBox.Name;
            // Dispatches on the XAML control name, so a checkbox renamed in XAML falls to the
            // default case. Every click still marks the dialog modified.
            switch (str)
            {
                case "chk1_comp_alias":
                    ischk1_comp_alias = chkBox.IsChecked.Value;
                    break;
                case "chk2_sumtot":
                    ischk2_sumtot = chkBox.IsChecked.Value;
                    break;
                case "chk3_sumdc":
                    ischk3_sumdc = chkBox.IsChecked.Value;
                    break;
                case "chk4_cash":
                    ischk4_cash = chkBox.IsChecked.Value;
                    break;
                case "chk5_bank":
                    ischk5_bank = chkBox.IsChecked.Value;
                    break;
                case "chk6_credit":
                    ischk6_credit = chkBox.IsChecked.Value;
                    break;
                case "chk7_bill":
                    ischk7_bill = chkBox.IsChecked.Value;
                    break;
                case "chk8_totrecv":
                    ischk8_totrecv = chkBox.IsChecked.Value;
                    break;
                case "chk9_col_sangge":
                    ischk9_col_sangge = chkBox.IsChecked.Value;
                    break;
                case "chkonlysum":
                    ischkonlysum = chkBox.IsChecked.Value;
                    break;
                case "chkLandScape":
                    ischkLandscape = chkBox.IsChecked.Value;
                    break;
                default:
                    break;
            }
        }

        private void cmbFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Shows a fixed information message from resources and changes no setting.
        /// </summary>
        private void btnBizMode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str08354, J3Main.Properties.Resources.Str01055);
        }
        private void btnInitColWidthBuy_Click(object sender, RoutedEventArgs e)
        {
            gridPrint.RestoreDefaultLayout();
        }

        private void btnInitColWidthSale_Click(object sender, RoutedEventArgs e)
        {
            gridPrint2.RestoreDefaultLayout();
        }

        private void btnInitColWidthRecv_Click(object sender, RoutedEventArgs e)
        {
            gridPrint3.RestoreDefaultLayout();
        }

        private void btnInitColWidthPay_Click(object sender, RoutedEventArgs e)
        {
            gridPrint4.RestoreDefaultLayout();
        }

        private void chkBottomPrint_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#19496");
        }

        /// <summary>
        /// The dialog opens with the current margins. Only an OK result copies its four values
        /// back, and they are stored on the next Save.
        /// </summary>
        private void btnPrintPageMarginSetting_Click(object sender, RoutedEventArgs e)
        {
            PrintPageSetupSetMarginsWindow wnd = new PrintPageSetupSetMarginsWindow(m_cfgForm, dMarginLeft, dMarginRight, dMarginTop, dMarginBottom);
            wnd.Owner = this;
            if (wnd.ShowDialog() == true)
            {
                dMarginLeft = wnd.MarginLeft;
                dMarginRight = wnd.MarginRight;
                dMarginTop = wnd.MarginTop;
                dMarginBottom = wnd.MarginBottom;
            }
        }

        /// <summary>
        /// Toggling this option does not mark the dialog modified.
        /// </summary>
        private void chkUsePrintPageMarginSetting_Click(object sender, RoutedEventArgs e)
        {
            btnPrintPageMarginSetting.IsEnabled = (chkUsePrintPageMarginSetting.IsChecked == true);
        }

        private void chkPrintAlias_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#19728");
        }

        private void chkDayoftheweek_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#20888");
        }

        private void btnSumPrev_Click(object sender, RoutedEventArgs e)
        {
            // This confirmation has no owner window. Carry-forward runs right away and does not
            // wait for Save.
            if (MsgBox.ShowYesNo("기존 계산된 합계금액이 있을 경우 삭제 후 재등록합니다.\r\n데이터 양이 많을 경우 시간이 소요될 수 있습니다. \r\n계속 진행하시겠습니까?",
                J3Main.Properties.Resources.Str01055, false) == MessageBoxResult.No)
                return;

            // Runs the delete and rebuild at once with the date currently in dtpDate, even if that
            // date has not been saved.
            CalcSumPrevTot();
        }

        private void btnSumPrevHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("이월처리 시 선택한 날짜까지의 기간의 매입, 매출, 출금, 입금의 합계를 계산합니다.", J3Main.Properties.Resources.Str01055);
        }
        /// <summary>
        /// Enables the date picker and the carry-forward button together, matching the rule
        /// Window_Loaded applies.
        /// </summary>
        private void chkSumPrev_Click(object sender, RoutedEventArgs e)
        {
            isCheckedSumPrev = ((CheckBox)sender).IsChecked.Value;

            dtpDate.IsEnabled = isCheckedSumPrev;
            btnSumPrev.IsEnabled = isCheckedSumPrev;


            isModified = true;
        }

        /// <summary>
        /// The delete runs before the rebuild, so if SetDailyPrevSum throws partway, daily_prev_sum
        /// stays partly filled. The catch shows the error to the user.
        /// </summary>
        private void CalcSumPrevTot()
        {
            try
            {
                string sQry = string.Empty;

                //이월 테이블 기존 데이터 모두 삭제
                GVar.Db.ExecuteNonQuery("DELETE FROM daily_prev_sum");

                //이월처리
                SetDailyPrevSum(GVar.Db, dtpDate.DateTime);
            }
            catch (Exception ex)
            {
                // Only the exception text is shown, and no completion message follows.
                MsgBox.ShowInformation(ex.Message, J3Main.Properties.Resources.Str01055);
            }
        }

        /// <summary>
        /// Returns two sums for one office from the start of the last opening month through _date
        /// inclusive. bsAmt is the detail-line total from the buy or sale tables, and prAmt is the
        /// payment or receipt total. Both stay 0 when no rows match.
        /// </summary>
        public void GetCurnBalance(Database _db, int ocode, BizMode _bizMode, DateTime _date, bool shareOcode, bool shareCust,
                                            out double bsAmt, out double prAmt)
        {
            string sQry, sBeginMonth, sBeginDate;
            string buy_m = "";
            string buy_d = "";
            string payment = "";
            bsAmt = 0;
            prAmt = 0;

            DataRow dr = null;

            // BizMode.BUY reads buy_m, buy_d and payment. Any other mode, BOTH included, reads
            // sale_m, sale_d and receive.
            if (_bizMode.Equals(BizMode.BUY))
            {
                buy_m = "buy_m"; buy_d = "buy_d";
                payment = "payment";
            }
            else
            {
                buy_d = "sale_d"; buy_m = "sale_m";
                payment = "receive";
            }

            // "0000-00" means no opening month was found, so the range starts at the earliest
            // possible date. Otherwise, for example, "2023-04" becomes "2023-04-01".
            sBeginMonth = CallaVel.DbObject.Options.GetLastBeginMonth(_db, _date);
            if (sBeginMonth != "0000-00")
                sBeginDate = sBeginMonth + "-01";
            else
                sBeginDate = "0000-01-01";

            // Sums the detail-line tot_amt of documents, joined to their master by midx and to the
            // customer by ccode. A master or customer without a match is left out by the inner
            // joins.
            sQry = "SELECT sum(b.tot_amt) as total FROM " + buy_m + " AS a INNER JOIN " + buy_d + " AS b ON (a.midx = b.midx)";
            sQry += " INNER JOIN customers AS c ON (a.ccode = c.code )";

            // With the office-director add-on, rows must also belong to a sub-office of ocode in
            // office_x_office. The office side of the join is the document's when shareOcode is
            // false and the customer's when it is true.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                if (!shareOcode)
                    sQry += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + ocode.ToString() + ")";
                else
                    sQry += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + ocode.ToString() + ")";
            }

            // sBeginDate is already a string, so the date format in {0} has no effect and the text
            // is used as it is.
            sQry += string.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sBeginDate, _date.ToString("yyyy-MM-dd"));
            // shareOcode decides whether the office filter is checked on the document's office or
            // the customer's office. shareCust widens it to shared customers. With both off, the
            // filter is on a.ocode.
            if (!shareOcode)
                if (shareCust)
                    sQry += string.Format(" AND (c.ocode = {0} OR c.custshare = TRUE)", ocode);
                else
                    sQry += string.Format(" AND a.ocode = {0}", ocode);
            else
                if (shareCust)
                sQry += string.Format(" AND (c.ocode = {0} OR c.custshare = TRUE)", ocode);
            else
                sQry += string.Format(" AND c.ocode = {0}", ocode);

            // Only customers whose biztype is BOTH or equal to the requested mode are counted.
            sQry = sQry + " AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)_bizMode).ToString() + ")";

            // One aggregate row comes back. Its total is DBNull when nothing matched.
            dr = GVar.Db.GetDataRow(sQry);
            if (dr != null)
            {
                // The DBNull test keeps bsAmt at its starting 0 when no rows matched.
                if (dr["total"] != DBNull.Value)
                    bsAmt = Convert.ToDouble(dr["total"]);
            }

            sQry = "";
            // Second query: payments for BUY, receipts otherwise. It sums a.total under the same
            // joins and filters as the first.
            sQry += "SELECT a.ocode, sum(a.total) as `total`";
            sQry += " FROM " + payment + " AS a INNER JOIN customers AS c ON (a.ccode = c.code) ";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // As in the first query of this method, the join column depends on shareOcode.
                if (!shareOcode)
                    sQry += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " +
                         ocode.ToString() + ")";
                else
                    sQry += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " +
                         ocode.ToString() + ")";
            }
            // The same inclusive range as above, from sBeginDate through _date.
            sQry += string.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sBeginDate, _date.ToString("yyyy-MM-dd"));
            if (!shareOcode)
                if (shareCust)
                    sQry += string.Format(" AND (c.ocode = {0} OR c.custshare = TRUE)", ocode);
                else
                    sQry += string.Format(" AND a.ocode = {0}", ocode);
            else
                if (shareCust)
                sQry += string.Format(" AND (c.ocode = {0} OR c.custshare = TRUE)", ocode);
            else
                sQry += string.Format(" AND c.ocode = {0}", ocode);

            sQry = sQry + " AND (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)_bizMode).ToString() + ")";

            dr = GVar.Db.GetDataRow(sQry);
            if (dr != null)
            {
                // IsNull plays the same role as the DBNull test above.
                if (!dr.IsNull("total"))
                    prAmt = Convert.ToDouble(dr["total"]);
            }
        }

        private void dtpDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // This only marks the dialog modified and never clears the flag. Changing the date
            // back does not undo it.
            if (!dtpDate.DateTime.ToString("yyyy-MM-dd").Equals(sPrevDate))
            {
                isModified = true;
            }
        }

        /// <summary>
        /// Rebuilds the carried-forward totals for every office as of targetDate. Each office gets
        /// four option combinations, and each combination writes eight rows: purchase balance,
        /// purchase payments, sales balance, sales receipts, then the two cash-flow types with and
        /// without transfers. Example: 3 offices give 3 × 4 = 12 progress steps and 96 inserts.
        /// </summary>
        public void SetDailyPrevSum(Database _db, DateTime targetDate)
        {
            // GROUP BY gives each office code once, so no office is processed twice.
            List<int> ocodeList = _db.GetDataTable("SELECT code FROM offices GROUP BY code")
                                            .AsEnumerable().Select(r => r.Field<int>("code")).ToList();

            // Each row is {shareCust, shareOcode}. Column 0 feeds shareCust and column 1 feeds
            // shareOcode, so the order of the pairs here must match the reads below.
            int[,] selectedOption = { { 0, 0 },
                                                { 0, 1 },
                                                { 1, 0 },
                                                {1, 1 }  };

            ProgressDialog dialog = null;
            dialog = new ProgressDialog();
            // The bar's maximum is offices times option pairs, matching one Increase per pass of
            // the inner loop.
            dialog.Show(this, "이월처리 진행중..", ocodeList.Count * selectedOption.GetLength(0));
            // An empty delegate is pushed at Render priority so the progress dialog paints before
            // the blocking loop starts on the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate { }));

            // With no offices the loops are skipped, and the table stays empty after
            // CalcSumPrevTot's delete, though the completion message still appears.
            foreach (int ocode in ocodeList)
            {
                for (int i = 0; i < selectedOption.GetLength(0); i++)
                {
                    // Example: i = 1 reads {0, 1}, giving shareCust false and shareOcode true.
                    bool shareOcode = (selectedOption[i, 1] == 1);
                    bool shareCust = (selectedOption[i, 0] == 1);

                    // 매입: 일반
                    double bsAmt, prAmt;
                    // The balance rows use dealtype 0 and add_transfer false. The PR types keep
                    // buy and sale apart as 2 and 12.
                    GetCurnBalance(_db, ocode, BizMode.BUY, targetDate, shareOcode, shareCust, out bsAmt, out prAmt);
                    InsertPrevSum(_db, targetDate, ocode, (int)PrevSumType.BS_BUY, shareOcode, shareCust, bsAmt, 0, false);
                    InsertPrevSum(_db, targetDate, ocode, (int)PrevSumType.PR_BUY, shareOcode, shareCust, prAmt, 0, false);
                    // 매출: 일반
                    double bsAmt2, prAmt2;
                    GetCurnBalance(_db, ocode, BizMode.SALE, targetDate, shareOcode, shareCust, out bsAmt2, out prAmt2);
                    InsertPrevSum(_db, targetDate, ocode, (int)PrevSumType.BS_SALE, shareOcode, shareCust, bsAmt2, 0, false);
                    InsertPrevSum(_db, targetDate, ocode, (int)PrevSumType.PR_SALE, shareOcode, shareCust, prAmt2, 0, false);

                    //출금
                    double bsOutAmt, prOutAmt;
                    // The true call drops cashbook transfer rows and the false call keeps them.
                    // The customer payment and receipt parts are the same in both.
                    GetPrevMoney(_db, ocode, targetDate, shareOcode, shareCust, true, 0, out bsOutAmt);
                    GetPrevMoney(_db, ocode, targetDate, shareOcode, shareCust, false, 0, out prOutAmt);

                    // The bool after the type code is passed as the add_transfer column, and here
                    // it matches the addTransfer argument given to GetPrevMoney. A true value
                    // means the cashbook part left out transfer rows, because GetPrevMoney adds
                    // "transfer = 0" when its flag is true.
                    InsertPrevSum(_db, targetDate, ocode, (int)PrevSumType.PAYOUT, shareOcode, shareCust, bsOutAmt, 1, true);    //출금- 대체제외
                    InsertPrevSum(_db, targetDate, ocode, (int)PrevSumType.PAYOUT, shareOcode, shareCust, prOutAmt, 1, false);   //출금- 대체포함

                    //입금
                    double bsOutAmt2, prOutAmt2;
                    // Pay type 2 is the one that also adds bankbook opening balances inside
                    // GetPrevMoney.
                    GetPrevMoney(_db, ocode, targetDate, shareOcode, shareCust, true, 2, out bsOutAmt2);
                    GetPrevMoney(_db, ocode, targetDate, shareOcode, shareCust, false, 2, out prOutAmt2);

                    // Receipts side: the same pair as above with pay type 2, stored as dealtype 2
                    // with add_transfer true, then false.
                    InsertPrevSum(_db, targetDate, ocode, (int)PrevSumType.PAYOUT, shareOcode, shareCust, bsOutAmt2, 2, true);    //입금- 대체제외
                    InsertPrevSum(_db, targetDate, ocode, (int)PrevSumType.PAYOUT, shareOcode, shareCust, prOutAmt2, 2, false);   //입금- 대체포함


                    // Steps once per option pair, so each office adds four steps.
                    if (dialog != null)
                        dialog.Increase();
                }

            }

            if (dialog != null)
                dialog.Close();

            // Shown after the progress dialog closes, with an empty caption.
            MsgBox.ShowInformation("이월처리가 완료되었습니다.", "");
        }

        /// <summary>
        /// The insert is keyed by the table's unique key. A repeated key only overwrites tot_amt,
        /// so running it twice for the same date and options does not add duplicate rows.
        /// </summary>
        private void InsertPrevSum(Database _db, DateTime day, int ocode, int type, bool shareOcode, bool shareCust, double amt,
            int dealtype = 0, bool addTransfer = false)
        {
            string sQry = string.Empty;
            // Both share flags go in as 1 or 0.
            int sha_ocode = shareOcode == true ? 1 : 0;
            int sha_cust = shareCust ? 1 : 0;

            // addTransfer is formatted as a bool, so it goes into the SQL as True or False, not 1
            // or 0. The amount uses the current culture's number format.
            sQry = string.Format("INSERT INTO daily_prev_sum (prev_date, ocode, type, dealtype, share_ocode, share_cust, add_transfer, tot_amt) " +
                                        " VALUES ('{0:yyyy-MM-dd}', {1}, {2}, {3}, {4}, {5}, {6}, {7}) ON DUPLICATE KEY UPDATE tot_amt = {7};",
                                        day, ocode, type, dealtype, sha_ocode, sha_cust, addTransfer, amt);

            // Runs on the given _db, with each call as its own statement.
            _db.ExecuteNonQuery(sQry);

        }

        /// <summary>
        /// Sums movement before _date, with _date itself excluded. Payments are negated, receipts
        /// and cashbook income minus outlay are added, and each part is limited to dealtype or
        /// ctype _payType. Every SELECT gives one row, and null sums are skipped when the rows are
        /// added up.
        /// </summary>
        public void GetPrevMoney(Database _db, int ocode, DateTime _date, bool shareOcode, bool shareCust,
            bool addTransfer, int _payType, out double amt)
        {
            // Running total of the non-null sums from every SELECT below.
            double balAmt = 0.0d;

            StringBuilder sbText = new StringBuilder();
            // Worked example: payments 300, receipts 500, cashbook income 200 and outlay 50 give
            // -300 + 500 + 150 = 350, plus bankbook opening balances when _payType is 2.
            sbText.AppendLine("SELECT SUM(a.amount)*-1 ");
            sbText.AppendLine("FROM payment AS a INNER JOIN customers AS c ");
            sbText.AppendLine("ON a.ccode = c.code ");
            if (GVar.ConfigDB.AddonOfficesDirector)
                if (!shareOcode)
                    sbText.AppendFormat(" INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = {0})", ocode);
                else
                    sbText.AppendFormat(" INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = {0})", ocode);

            // Strictly before _date and with no lower bound. GetCurnBalance, by contrast, starts
            // at the opening month and includes _date.
            sbText.AppendFormat(" WHERE a.dealdate < '{0:yyyy-MM-dd}'", _date);

            // An ocode of 0 or less means no office filter at all.
            if (ocode > 0)
            {
                if (!shareOcode)
                    if (shareCust)
                        sbText.AppendFormat(" AND (c.ocode = {0} OR  c.custshare = TRUE)", ocode);
                    else
                        sbText.AppendFormat(" AND a.ocode = {0}", ocode);
                else
                    if (shareCust)
                    sbText.AppendFormat(" AND (c.ocode = {0} OR  c.custshare = TRUE)", ocode);
                else
                    sbText.AppendFormat(" AND c.ocode = {0}", ocode);
            }

            // Rows with a zero amount are left out, and they would not change the sum.
            sbText.AppendLine(" AND a.amount <> 0");

            sbText.AppendLine(" AND a.dealtype = " + _payType);

            // UNION ALL keeps each part's row. A plain UNION would merge two parts whose sums
            // happen to be equal and lose one of them.
            sbText.AppendLine(" UNION ALL ");

            sbText.AppendLine("SELECT SUM(a.amount) ");
            sbText.AppendLine("FROM receive AS a INNER JOIN customers AS c ");
            sbText.AppendLine("ON a.ccode = c.code ");
            if (GVar.ConfigDB.AddonOfficesDirector)
                if (!shareOcode)
                    sbText.AppendFormat(" INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = {0})", ocode);
                else
                    sbText.AppendFormat(" INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = {0})", ocode);

            sbText.AppendFormat(" WHERE a.dealdate < '{0:yyyy-MM-dd}'", _date);

            // The receipt part repeats the payment part's office and sharing filters, so both
            // parts cover the same customers.
            if (ocode > 0)
            {
                if (!shareOcode)
                    if (shareCust)
                        sbText.AppendFormat(" AND (c.ocode = {0} OR  c.custshare = TRUE)", ocode);
                    else
                        sbText.AppendFormat(" AND a.ocode = {0}", ocode);
                else
                    if (shareCust)
                    sbText.AppendFormat(" AND (c.ocode = {0} OR  c.custshare = TRUE)", ocode);
                else
                    sbText.AppendFormat(" AND c.ocode = {0}", ocode);
            }

            sbText.AppendLine(" AND a.amount <> 0");

            sbText.AppendLine(" AND a.dealtype = " + _payType);

            sbText.AppendLine(" UNION ALL ");

            // IFNULL lets a row with only income or only outlay still count its filled side.
            sbText.AppendLine("SELECT SUM(IFNULL(a.income,0)  - IFNULL(a.outlay,0)) ");
            sbText.AppendLine("FROM cashbook as a ");
            // The cashbook part has no customer join, so shareCust has no effect here, and the
            // office join uses a.ocode whatever shareOcode is.
            if (GVar.ConfigDB.AddonOfficesDirector)
                    sbText.AppendFormat(" INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = {0})", ocode);

            sbText.AppendFormat(" WHERE a.sdate < '{0:yyyy-MM-dd}'", _date);
            // The flag name is reversed from what it reads. When addTransfer is true, transfer
            // rows are excluded from the cashbook sum.
            if (addTransfer)
                sbText.AppendLine(" AND a.transfer = 0 ");

            // As in the parts above, an ocode of 0 or less drops the office filter.
            if (ocode > 0)
                sbText.AppendLine(" AND a.ocode = " + ocode);

            // ctype is matched with the same _payType code used for dealtype above.
            sbText.AppendLine(" AND a.ctype = " + _payType);

            // Opening bankbook balances (yyyymm = 0) are added only for pay type 2.
            if (_payType == 2)
            {
                sbText.AppendLine(" UNION ALL ");
                sbText.AppendLine(" SELECT SUM(IFNULL(b.begin_amount,0)) ");
                sbText.AppendLine("FROM bankbook AS a INNER JOIN bankbook_begin AS b ON (a.nidx = b.bankbook_code)");
                // Opening balances have no date filter and no office_x_office join. With ocode 0
                // or less, every bankbook counts.
                if (ocode > 0)
                    sbText.AppendFormat(" WHERE b.yyyymm = 0 AND a.ocode = {0}", ocode);
                else
                    sbText.AppendFormat(" WHERE b.yyyymm = 0");
            }

            DataTable dtTemp = GVar.Db.GetDataTable(sbText.ToString());

            // Each part yields one row, so this loop visits three rows, or four when _payType is
            // 2.
            if (dtTemp.Rows.Count > 0)
            {
                foreach (DataRow rw in dtTemp.Rows)
                {
                    // A SUM over no rows comes back as DBNull, which turns into an empty string,
                    // so it is skipped rather than parsed.
                    if (rw[0].ToString() != "")
                    {
                        // double.Parse reads the number's text form in the current culture.
                        balAmt += double.Parse(rw[0].ToString());
                    }

                }

            }

            if (dtTemp != null)
                dtTemp.Dispose();


            // The out value is set only here, after all parts are added.
            amt = balAmt;
        }
    }

}
