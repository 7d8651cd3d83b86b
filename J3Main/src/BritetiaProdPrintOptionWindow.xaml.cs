/*
 * Option dialog for a print job: the user picks an installed printer, top and left margins,
 * per-column tab stops for a grid and one checkbox flag, and the dialog stores them. On load,
 * InitControls builds the tab-stop table, LoadSettings fills the controls and copies each loaded
 * value into that control's Tag, and SetPrint fills the printer list and selects the stored or
 * default printer. IsChanged compares the current values with those Tag snapshots and with the
 * state of the tab-stop table's first row, so both loads must run before any IsChanged call.
 * Saving goes through Settings.Default and the helper, and a close after a successful save writes
 * the printer and margins once more.
 */
using System;
using System.Data;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Printing;
using System.Printing;
using DevExpress.Xpf.Grid;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;
using System.Windows.Input;
using ICSharpCode.SharpZipLib.Zip;
using DevExpress.XtraReports.UI;


namespace J3Main
{
    /// <summary>
    /// 출고프린트옵션
    /// </summary>
    public partial class BritetiaProdPrintOptionWindow : Window
    {
        #region Member_Variable

        /// <summary>
        /// Built from the same config manager as m_cfgForm; loads and saves the tab-stop table and
        /// the checkbox under string keys.
        /// </summary>
        OptionWindowHelper m_helper = null;
        private IConfigManager m_cfgForm = null;       // 윈도우 설정
        /// <summary>
        /// Filled by the helper in InitControls; IsChanged reads Rows[0] without a count check, so
        /// the table must hold at least one row by then.
        /// </summary>
        private DataTable  m_dtTableTabStop = null;    // 컬럼탭/ 출력 여부

        #endregion
        #region Constructors

        /// <summary>
        /// 기본생성자.
        /// </summary>
        /// 
        /// 
        public BritetiaProdPrintOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        #endregion

        #region Control_Event

        /// <summary>
        /// 폼 로드
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼 로드 공통작업 수행
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // 초기화
            InitControls();
        }

        /// <summary>
        /// 폼 닫을때.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // Only a close without a successful save, with pending edits, asks for confirmation,
            // and answering No cancels it; after btnSave sets DialogResult to true the question is
            // skipped.
            if (DialogResult != true && IsChanged() &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
            {
                e.Cancel = true;   // 폼 닫기 취소
                return;
            }

            if (DialogResult == true)
            {
                // Writes the printer and margins again and saves Settings.Default once more; the
                // tab stops and checkbox are not written here.
                Last_Setting();
            }

            GMod.WindowClosingCommon(this, m_cfgForm);

        }

        /// <summary>
        /// 키 값.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier acts like clicking Save; handling the preview event makes it
            // work whichever child has focus, and Handled stops the key going further.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 저장.
        /// </summary> 
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, show a notice and keep the window open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!SaveSettings())
            {
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            // Setting DialogResult closes the modal window; Window_Closing then skips the unsaved
            // prompt and calls Last_Setting.
            this.DialogResult = true;
        }



        #endregion

        #region -Abstract- Init, IsValid, IsChanged, LoadSetting, SaveSettings
        /// <summary>
        /// 화면 컨트롤 초기화.
        /// </summary>
        private bool InitControls()
        {


            //스팟탭
            m_dtTableTabStop = new DataTable();
            // Must run before LoadSettings, which loads the stored tab stops into this same table.
            m_helper.InitColumnTabStop(dataGrid1, m_dtTableTabStop);



            LoadSettings();
            // The printer Tag snapshot is set inside SetPrint, not in LoadSettings.
            SetPrint();

            txtUpMargin.Focus();



            return true;
        }

        #region 설정값 로드
        /// <summary>
        /// 설정값 로드
        /// </summary>
        private void LoadSettings()
        {

            txtUpMargin.Text = Settings.Default.Printer_BritetiaProd_UpMargin;
            // Tag keeps the loaded text as the baseline IsChanged compares against.
            txtUpMargin.Tag = txtUpMargin.Text;

            txtLeftMargin.Text = Settings.Default.Printer_BritetiaProd_LeftMargin;
            txtLeftMargin.Tag = txtLeftMargin.Text;


            // The semicolon-separated list names the grid columns for the tab-stop table; the
            // string key matches the one in SaveSettings, so both must change together.
            m_helper.LoadSettingColumnTabStop(dataGrid1, m_dtTableTabStop, "BritetiaProdPrint_MainGrid_TabStop",
                                "name;norm;Description_name;cst_pack_qty;Material_name;dst_date;cnt");


            // false is the fallback when nothing is stored; IsChanged casts chkMultiSelFocus.Tag
            // to bool, so this call has to leave a bool there.
            m_helper.LoadSettingCheckBox(chkMultiSelFocus, "상품다중등록후새줄포커스", false);
        }
        #endregion

        /// <summary>
        /// 변경사항 체크.
        /// </summary>
        private bool IsChanged()
        {


            if (txtUpMargin.Tag.ToString() != txtUpMargin.Text.ToString())
            {
                return true;
            }

            if (txtLeftMargin.Tag.ToString() != txtLeftMargin.Text.ToString())
            {
                return true;
            }


            // With no printer selected the printer counts as unchanged; the Tag holds the stored
            // name or the default queue name from SetPrint.
            if (cmbPrint_Setting.SelectedItem != null)
            {
                if (cmbPrint_Setting.Tag.ToString() != cmbPrint_Setting.SelectedItem.ToString())
                {
                    return true;
                }
            }

            //탭스탑 변경여부
            if (m_dtTableTabStop.Rows[0].RowState == DataRowState.Modified)
            {
                return true;
            }


            // IsChecked is a bool?, so a null check state differs from either bool Tag and counts
            // as a change.
            if ((bool)chkMultiSelFocus.Tag != chkMultiSelFocus.IsChecked)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 유효성 체크.
        /// </summary>
        private bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// 설정들 파일에 저장.
        /// </summary>
        private bool SaveSettings()
        {
            if (!IsValid()) return false;

            if (cmbPrint_Setting.SelectedItem != null)
            {
                // Only a selected printer overwrites the stored name; with no selection the
                // previous name stays.
                Settings.Default.Printer_BritetiaProd = cmbPrint_Setting.SelectedItem.ToString();
                Settings.Default.Save();
            }


            // Margins are stored as the text typed, with no numeric conversion.
            Settings.Default.Printer_BritetiaProd_UpMargin = txtUpMargin.Text.ToString();
            Settings.Default.Printer_BritetiaProd_LeftMargin = txtLeftMargin.Text.ToString();
            Settings.Default.Save();

            //컬럼 탭스탑값 + 순서
            m_helper.SaveSettingColumnTabStop(m_dtTableTabStop, "BritetiaProdPrint_MainGrid_TabStop");


            // Same key as in LoadSettings.
            m_helper.SaveSettingCheckBox(chkMultiSelFocus, "상품다중등록후새줄포커스");

            return true;
        }

        /// <summary>
        /// Repeats the printer and margin part of SaveSettings; called from Window_Closing only
        /// when DialogResult is true.
        /// </summary>
        private void Last_Setting()
        {
            if (cmbPrint_Setting.SelectedItem != null)
            {
                Settings.Default.Printer_BritetiaProd = cmbPrint_Setting.SelectedItem.ToString();
                Settings.Default.Save();
            }


            Settings.Default.Printer_BritetiaProd_UpMargin = txtUpMargin.Text.ToString();
            Settings.Default.Printer_BritetiaProd_LeftMargin = txtLeftMargin.Text.ToString();
            Settings.Default.Save();
        }


        #region 출력 리스트에 설치되어 있는 프린터 추가
        private void SetPrint()
        {
            string strDefaultPrinter = string.Empty;


            // Adds each printer name known to System.Drawing; SelectedItem below selects only a
            // name equal to one of these strings.
            foreach (String str in PrinterSettings.InstalledPrinters)
            {
                cmbPrint_Setting.Items.Add(str);
            }

            // The default queue is read only when GMod.DrivePrintYn is true; otherwise
            // strDefaultPrinter stays empty.
            if (GMod.DrivePrintYn())
            {
                LocalPrintServer localPrintServer = new LocalPrintServer();
                // A null default queue gives an empty string instead of a null name.
                strDefaultPrinter = localPrintServer.DefaultPrintQueue?.FullName ?? string.Empty;
            }


            // An empty stored name falls back to the default queue; if that name is not among
            // Items nothing is selected, and IsChanged then skips the printer check.
            if (Settings.Default.Printer_BritetiaProd == "")
            {
                cmbPrint_Setting.SelectedItem = strDefaultPrinter;
                cmbPrint_Setting.Tag = strDefaultPrinter;
            }
            else
            {
                cmbPrint_Setting.SelectedItem = Settings.Default.Printer_BritetiaProd;
                cmbPrint_Setting.Tag = Settings.Default.Printer_BritetiaProd;
            }

        }

        #endregion



        #endregion

        private void cmbPrint_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int test = e.RemovedItems.Count;

        }



    }
}
