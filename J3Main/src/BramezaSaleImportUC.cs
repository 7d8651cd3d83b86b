/*
 * Imports selected rows of an Excel worksheet as sale records once the user maps the sheet's
 * columns to fields. Validation resolves each row's site name to a customer and its option text to
 * a product through mapping tables. When no mapping exists, it asks the user and saves the choice
 * as a new mapping. It then stages master, detail and market rows in memory, linked by a temporary
 * master index and seq. The import inserts each staged master, points its details at the new midx,
 * adds add-on products and logs each midx and seq to a text file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Media;
using System.Net.Mail;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO.Compression;

using MjLib;
using MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;

using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Grid;
using MjWpfForms;

using System.Data.Common;
using System.Windows.Threading;
using DevExpress.Xpf.LayoutControl;

namespace J3Main
{
    /// <summary>
    /// BramezaSaleImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class BramezaSaleImportUC : MdiChildCommon
    {
        /// <summary>
        /// Form settings for this screen, looked up by the runtime type name. They hold the
        /// chkAddProd and chkInvoiceGroup states as "True" or "False" text and are passed to
        /// LoadedCommon, ClosingCommon and the options window.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up by the ID of m_cfgForm, so m_cfgForm must exist first,
        /// as the constructor ensures. InitDataGrid applies them to dataGridExcel.
        /// </summary>
        IConfigManager m_cfgGrid;

        // 마스터 테이블명
        readonly string MST_TABLE_NAME;

        // 디테일 테이블명
        readonly string DET_TABLE_NAME;

        // 오픈마켓 테이블명
        readonly string MK_TABLE_NAME;

        /// <summary>
        /// The sheet data bound to dataGridExcel. LoadExcelSheet sets it to null before loading, so
        /// a failed load never leaves the previous sheet's table here.
        /// </summary>
        DataTable m_dtTable;

        /// <summary>
        /// The customer row of the sheet row most recently resolved during validation. It is
        /// replaced for every row, so after validation it describes the last row's customer, and
        /// InsertMaster reads cur_baln from it.
        /// </summary>
        DataRow   m_dtRowCust;

        /// <summary>
        /// Table helpers created by NewMaster whenever a new master is staged, so the import works
        /// with the instances made for the last new master. NewMaster_Invoice recreates only the
        /// master and detail helpers, and the invoice import never uses m_dbMk.
        /// </summary>
        SaleMstTable m_dbMst;
        SaleDetTable m_dbDet;
        SaleOpenMarketTable m_dbMk;

        /// <summary>
        /// Staging tables for masters, details and market rows. LoadMaster, LoadDetail and LoadMk
        /// fill them with an empty query result that carries the table schema plus helper columns.
        /// Validation then adds rows to them, and the import methods read them back.
        /// </summary>
        DataTable m_dtTableMst;
        DataTable m_dtTableDet;
        DataTable m_dtTableMk;

        /// <summary>
        /// The master row most recently created by NewMaster or NewMaster_Invoice. When an existing
        /// master is reused for a later sheet row, this field still refers to the last new master,
        /// and AcceptChanges is applied to that row.
        /// </summary>
        DataRow m_dtRowMst;
        DataRow m_dtRowDet;
        DataRow m_dtRowMk;

        /// <summary>
        /// Set to SALE in the constructor and never changed in this class, so every BUY branch
        /// below is never taken on this screen.
        /// </summary>
        BizMode m_bizMode;

        /// <summary>
        /// Set to true by IsValidDealDate when a deal date falls on or before the last closing
        /// date. After the constructor, nothing in this class sets it back to false. InsertMaster
        /// refuses to save while it is true.
        /// </summary>
        bool m_isClosedData;
        /// <summary>
        /// Only the constructor assigns this, to false. InsertMaster is the only method that reads
        /// it.
        /// </summary>
        bool m_isReadOnlyAuth;
        /// <summary>
        /// One-based, inclusive row range set by IsValidRange. The confirmation text, both
        /// validation loops and the progress maximum read it, so IsValidRange must run before any
        /// of them in a click.
        /// </summary>
        int m_fromIndex = 0;
        int m_toIndex = 0;

        // help addr
        private string m_helpAddr = "http://help.vendor.example/faq/excel_sales.html";

        /// <summary>
        /// Filled by SaleDataDelete with one entry per well-formed log line. The key is a
        /// readTextClass object, which has no equality override, so every line becomes its own
        /// entry even when two lines repeat the same midx and seq.
        /// </summary>
        private Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();
        /// <summary>
        /// Distinct midx values from the log file read by SaleDataDelete, keyed by their text, so
        /// that each master is staged for deletion once however many of its details are listed.
        /// </summary>
        private Dictionary<string, int> masterKey = new Dictionary<string, int>();
        private int m_nLogFileff = -1;
        /// <summary>
        /// Path of the import log file that AddTextLog appends to. It stays empty until LogFileEdit
        /// builds it from the workbook name. When the path box is empty, it keeps the last name
        /// built.
        /// </summary>
        private string m_sLogFileName = string.Empty;

        /// <summary>
        /// 마스터 인덱스 / 가져온 엑셀 데이터 하나하나의 Row에 해당하는 PK 값
        /// </summary>
        public int MasterIndex { get; private set; }

        /// <summary>
        /// One entry in the on-screen log list. Row and column are kept as text so that
        /// ExcelCellSelection can parse them and focus the grid cell that caused an error. Entries
        /// written by the plain AddLog leave them empty.
        /// </summary>
        private class ListViewLog
        {
            public string logDateTime { get; set; }
            public string logMessage { get; set; }
            public string logExcelRow { get; set; }
            public string logExcelColumn { get; set; }
            public string logHeaderCaption { get; set; }
            public string logComboBoxLabel { get; set; }
            /// <summary>
            /// Builds the text used for copying and saving. A row entry reads like "[time] 5, Qty :
            /// message", and a general entry, whose row is empty, reads "[time] message". Both
            /// AddLog methods set every field to a string rather than null, and the Equals call
            /// relies on that.
            /// </summary>
            public override string ToString()
            {
                string excelData = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + excelData + logMessage;
            }
        }

        /// <summary>
        /// Tag object attached to each field combo box. The label is the caption of the
        /// neighbouring label control. It is used to preselect a sheet column with the same header
        /// and to name the field in error messages. The field holds a column name as text.
        /// </summary>
        private class ComboBoxTag
        {
            /// <summary>
            /// Both values default to empty strings, so a tag built without arguments still has
            /// non-null text.
            /// </summary>
            public ComboBoxTag(string _label = "", string _field = "")
            {
                this.label = _label;
                this.field = _field;
            }
            public string label { get; set; }
            public string field { get; set; }
        }

        /// <summary>
        /// One parsed line of an import log file: midx, seq, a key joined from both as text, and
        /// the logged creation time text.
        /// </summary>
        private class readTextClass
        {
            public int midx;
            public int seq;
            public string key = string.Empty;
            public string logtime = string.Empty;
        }

        /// <summary>
        /// Builds the screen in sale mode. InitializeComponent must run first because the
        /// constructor then touches the named control sp1, and the grid settings must follow the
        /// form settings because they are looked up by its ID.
        /// </summary>
        public BramezaSaleImportUC()
        {
            InitializeComponent();
            m_bizMode = BizMode.SALE;
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            MST_TABLE_NAME = "sale_m";
            DET_TABLE_NAME = "sale_d";
            MK_TABLE_NAME = "sale_mk";
            m_isClosedData = false;
            m_isReadOnlyAuth = false;

            sp1.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Loaded handler. If InitControls fails, the screen closes before the user can act on a
        /// half-prepared form.
        /// </summary>
        private void SaleImport_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Runs after the content is first shown. The view permission check happens here, and a
        /// failed check closes the screen. When InitControls restored a remembered workbook path,
        /// the sheet is then loaded automatically by clicking the refresh button in code.
        /// </summary>
        private void SaleImport_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
            // txtPath is non-empty at this point only when InitControls found the remembered file
            // still on disk.
            if (this.txtPath.Text != "")
            {
                ControlsUtil.PerformClick(this.btnRefresh);
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// F2 opens a workbook and F5 reloads it. Each fires only with no modifier key held, and
        /// marks the key as handled so that child controls such as the grid do not also act on it.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnOpen);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnRefresh);
                        e.Handled = true;
                    }
                    break;
            }

        }

        #region # Event Functions...

        /// <summary>
        /// A refresh follows only when a workbook was picked, so cancelling the dialog keeps the
        /// current sheet and mappings.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            if (OpenFile())
            {
                ControlsUtil.PerformClick(this.btnRefresh);
            }
        }

        /// <summary>
        /// Loads the sheet list and then the selected sheet. A failure at either step calls
        /// ResetControls, which clears the path, the sheet list, the grid and every field mapping.
        /// The wait cursor is restored on every path out.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            if (!InitExcelSheet())
            {
                ResetControls();
                this.Cursor = Cursors.Arrow;
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Starts a browser process with the help address held in m_helpAddr.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        /// <summary>
        /// Runs the import in fixed steps: control checks, a confirmation, row validation (which
        /// also stages every master, detail and market row), naming the log file, then writing the
        /// staged rows. The write path is chosen by chkInvoiceGroup exactly as validation chose it,
        /// so the staged tables have the columns that path reads.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            // 컨트롤 유효성 검사
            if (!IsValidControls())
            {
                this.Cursor = Cursors.Arrow;
                return;
            }

            // The three format values are the first row, the last row and the count. For example,
            // rows 3 to 5 give 3, 5 and 5 - 3 + 1 = 3.
            string confirmMessage = string.Format(Properties.Resources.Str04379, m_fromIndex, m_toIndex, (m_toIndex - m_fromIndex + 1));
            confirmMessage = Properties.Resources.Str04380 + "\n\n" + Properties.Resources.Str04381 + "\n\n" + Properties.Resources.Str04382 + "\n\n" + Properties.Resources.Str04383 + "\n\n" + Properties.Resources.Str04384 + "\n\n" + confirmMessage;
            if (MsgBox.ShowYesNo(confirmMessage) != MessageBoxResult.Yes)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }
            else
            {
                // Logged only after the user answers Yes; a No leaves the log and the database
                // untouched.
                AddLog(Properties.Resources.Str04390);
            }

            // Customer and product mappings picked in the search windows during this step are
            // saved to the database at once, so they remain even if validation later fails on
            // another row.
            if (!IsValidExcelData())
            {
                this.Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04388);
                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }
            else
            {
                AddLog(Properties.Resources.Str04388);
            }

            // AddTextLog appends to the file name built here, so this call must come before either
            // import method.
            LogFileEdit();

            AddLog(Properties.Resources.Str04395);
            // The staged tables were built by the matching validation path, which also depends on
            // this checkbox, so it has to be in the same state as during IsValidExcelData.
            if(chkInvoiceGroup.IsChecked == true)
            {
                if (!DataImport_Invoice())
                {
                    this.Cursor = Cursors.Arrow;

                    AddLog(Properties.Resources.Str04386);
                    MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName());
                }
            }
            else
            {
                if (!DataImport())
                {
                    this.Cursor = Cursors.Arrow;

                    AddLog(Properties.Resources.Str04386);
                    MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName());
                }
            }            

            this.Cursor = Cursors.Arrow;

            AddLog(Properties.Resources.Str04389);
        }
        /// <summary>
        /// Validates and stages the selected rows for invoice grouping. For each row it resolves
        /// dates, market fields, customer, product, storehouse and amounts. It then adds one detail
        /// row and one market row per product under the master for that customer, date and invoice.
        /// The first failure closes the progress dialog and returns false, and rows staged so far
        /// stay in the tables.
        /// </summary>
        private bool IsValidDataType_Invoice()
        {
            bool result = true;

            //마스터 Load
            if (!LoadMaster())
            {
                return false;
            }
            //디테일 Load
            if (!LoadDetail())
            {
                return false;
            }
            //Mk Load
            if (!LoadMk())
            {
                return false;
            }           

            //ProgressDialog
            double maximum = double.Parse(m_toIndex.ToString());
            ProgressDialog wait = new ProgressDialog();
            String sWating = string.Empty;
            if (m_bizMode == BizMode.BUY)
                sWating = Properties.Resources.Str01035;
            else
                sWating = Properties.Resources.Str01036;
            // The waiting text depends on the mode; with m_bizMode fixed to SALE, the sale text is
            // always used.
            wait.Show(Owner, sWating + Properties.Resources.Str04407, maximum);            

            // Row indices here are zero-based grid rows; m_fromIndex and m_toIndex are one-based
            // and inclusive. For example, rows 3 to 5 give i = 2, 3 and 4.
            for (int i = m_fromIndex - 1; i < m_toIndex; ++i)
            {
                wait.Increase();

                // Every field is reset at the start of each row, so a column that is unmapped or
                // empty in this row never inherits the previous row's value.
                string sComm_date = string.Empty;
                string sComm_StartDTime = string.Empty;
                string sComm_Paydate = string.Empty;
                string sComm_ColDate = string.Empty;
                string sMk_site = string.Empty;
                string sMk_pname = string.Empty;
                string sMk_opname = string.Empty;
                string sAddProd = string.Empty;
                double iMk_qnt = 0;
                double iMk_total = 0;
                double iMk_delprice = 0;

                string sMk_buyid = string.Empty, sMk_buyname = string.Empty;
                string sMk_buytelno = string.Empty, sMk_buyhpno = string.Empty;
                string sMk_receivname = string.Empty, sMk_receivtelno = string.Empty;
                string sMk_receivhpno = string.Empty, sMk_deltype = string.Empty;
                string sMk_delzip = string.Empty, sMk_deladdr = string.Empty;
                string sMk_delmsg = string.Empty, sMk_delname = string.Empty;
                string sMk_invoice = string.Empty, sMk_caution = string.Empty;
                string sMk_ordno = string.Empty, sMk_pcode = string.Empty;
                string sMk_sitecode = string.Empty, sMk_siteordno = string.Empty;
                string sMk_sitepcode = string.Empty, sMk_add = string.Empty;
                double iMk_opprice = 0, iMk_addprice = 0, iMk_price = 0, iMk_amount = 0;

                // -1 marks an unresolved customer or product. The lookups below replace it with a
                // code or stop the validation.
                int nCcode = -1;
                int nPcode = -1;

                // In this path sAddProd is never read from the sheet, because SetInvoiceGroup
                // forces the add-on option off whenever invoice grouping is on.
                string sPname = string.Empty;
                string sPnorm = string.Empty;
                string sRemarks = string.Empty;
                int nScode = -1;
                double iPceQty = 0;
                double iQty = 0;

                // Filled by NewMaster_Invoice through ref parameters: the temporary master index
                // for this row and the next seq under it.
                int nMasterIndex = 0, nSeqIndex = 0;
                // gcode is always written as 0 for imported details.
                int nGcode = 0;
                                
                // The deal date was already checked by IsValidDealDate, so Parse does not throw
                // here. It is parsed twice: once for the date-only master key and once for the
                // full timestamp.
                sComm_date = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDealdate.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                var dm = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDealdate.SelectedIndex]).ToString());
                sComm_StartDTime = dm.ToString("yyyy-MM-dd HH:mm:ss");
                // Payment and collection dates are optional. SelectedIndex 0 means the field is
                // unmapped, and the string then stays empty so the market column is left unset.
                // When mapped, IsValidDealDate has already checked that both columns parse.
                if (cmbReceivedate.SelectedIndex > 0)
                {
                    var d = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbReceivedate.SelectedIndex]).ToString());
                    sComm_Paydate = d.ToString("yyyy-MM-dd HH:mm:ss");
                }
                if (cmbMk_coltime.SelectedIndex > 0)
                {
                    var d = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_coltime.SelectedIndex]).ToString());
                    sComm_ColDate = d.ToString("yyyy-MM-dd HH:mm:ss");
                }
                sMk_site = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_site.SelectedIndex]).ToString();
                sMk_pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname.SelectedIndex]).ToString();
                sMk_opname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_opname.SelectedIndex]).ToString();

                // An empty cell leaves the amount at 0. Non-empty text is converted by the
                // ConvertToDouble extension.
                if (cmbQty.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_qnt = v.ConvertToDouble();
                }
                if (cmbTot_amt.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbTot_amt.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_total = v.ConvertToDouble();
                }

                if (cmbMk_opprice.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_opprice.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_opprice = v.ConvertToDouble();
                }
                if (cmbMk_addprice.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_addprice.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_addprice = v.ConvertToDouble();
                }
                if (cmbMk_price.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_price.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_price = v.ConvertToDouble();
                }
                if (cmbMk_amount.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_amount.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_amount = v.ConvertToDouble();
                }

                // Text fields that are unmapped stay as empty strings and are still written to
                // both the market row and the detail row.
                if (cmbMk_buyid.SelectedIndex > 0)
                {
                    sMk_buyid = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyid.SelectedIndex]).ToString();
                }
                if (cmbMk_buyname.SelectedIndex > 0)
                {
                    sMk_buyname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyname.SelectedIndex]).ToString();
                }
                if (cmbMk_buytelno.SelectedIndex > 0)
                {
                    sMk_buytelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buytelno.SelectedIndex]).ToString();
                }
                if (cmbMk_receivname.SelectedIndex > 0)
                {
                    sMk_receivname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname.SelectedIndex]).ToString();
                }
                if (cmbMk_receivtelno.SelectedIndex > 0)
                {
                    sMk_receivtelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivtelno.SelectedIndex]).ToString();
                }
                if (cmbMk_deltype.SelectedIndex > 0)
                {
                    sMk_deltype = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deltype.SelectedIndex]).ToString();
                }
                if (cmbMk_delprice.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delprice.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_delprice = v.ConvertToDouble();
                }
                if (cmbMk_delzip.SelectedIndex > 0)
                {
                    sMk_delzip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip.SelectedIndex]).ToString();
                }
                if (cmbMk_deladdr.SelectedIndex > 0)
                {
                    sMk_deladdr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr.SelectedIndex]).ToString();
                }
                if (cmbMk_delmsg.SelectedIndex > 0)
                {
                    sMk_delmsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg.SelectedIndex]).ToString();
                }
                if (cmbMk_delname.SelectedIndex > 0)
                {
                    sMk_delname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delname.SelectedIndex]).ToString();
                }
                if (cmbMk_invoice.SelectedIndex > 0)
                {
                    sMk_invoice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_invoice.SelectedIndex]).ToString();
                }
                if (cmbMk_caution.SelectedIndex > 0)
                {
                    sMk_caution = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_caution.SelectedIndex]).ToString();
                }
                if (cmbMk_ordno.SelectedIndex > 0)
                {
                    sMk_ordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordno.SelectedIndex]).ToString();
                }
                if (cmbMk_pcode.SelectedIndex > 0)
                {
                    sMk_pcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pcode.SelectedIndex]).ToString();
                }
                if (cmbMk_sitecode.SelectedIndex > 0)
                {
                    sMk_sitecode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitecode.SelectedIndex]).ToString();
                }
                if (cmbMk_siteordno.SelectedIndex > 0)
                {
                    sMk_siteordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno.SelectedIndex]).ToString();
                }
                if (cmbMk_sitepcode.SelectedIndex > 0)
                {
                    sMk_sitepcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitepcode.SelectedIndex]).ToString();
                }
                if (cmbMk_add.SelectedIndex > 0)
                {
                    sMk_add = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_add.SelectedIndex]).ToString();
                }

                // The sales site name is matched exactly against brameza_cust_sync.custname. An
                // empty string or a 0/-1 result falls through to the interactive customer picker.
                string sCustCode = GVar.Db.GetMaxData("brameza_cust_sync", "ccode", "custname ='" + EscapeSqlValue(sMk_site) + "'", false);
                // An empty result means no mapping row matched this site name, so nCcode stays -1
                // and the picker below is shown.
                if(sCustCode != "")
                {
                    nCcode = GMod.ConvertToInt(sCustCode);
                }
                if(nCcode == 0 || nCcode == -1)                    
                {
                    // This opens a modal customer search for every row whose site name is
                    // unmapped. A chosen customer is saved as a new mapping, so later rows with
                    // the same name resolve without prompting.
                    nCcode = SearchSyncCust(sMk_site);
                    if (nCcode == -1)
                    {
                        AddLog((i + 1).ToString() + "해당 판매사이트명으로 매핑된 거래처가 없습니다." + sMk_site);
                        // Every early return closes the progress dialog first, because the dialog
                        // is shown before the loop starts.
                        wait.Close();
                        return false;
                    }
                }

                DataTable dt = null;

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // The mode-specific columns are aliased to price_no, dcrate and cur_baln, so the
                // code below reads the same names in sale and purchase modes.
                sb.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, limit_amt_off_yn");
                if (m_bizMode == BizMode.BUY)
                {
                    sb.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln");
                }
                else
                {
                    sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
                }
                sb.Append(", e1.name AS charge_name");
                sb.Append(", c.ocode");
                sb.Append(" from customers AS c");
                sb.Append(" left join employees AS e1 on c.charge_code = e1.code");
                sb.AppendFormat(" where c.code = {0}", nCcode);

                string sSql = sb.ToString();

                dt = GVar.Db.GetDataTable(sSql);
                // A null table means the query itself failed. An empty result is not caught by
                // this test.
                if (dt == null)
                {
                    wait.Close();
                    return false;
                }

                // Rows[0] assumes the customer exists. An empty table throws here instead of
                // returning false.
                m_dtRowCust = dt.Rows[0];

                // The (int) casts unbox the column value directly, so price_no and ocode must come
                // back as int and not as null, or the cast throws.
                int nPriceNo = (int)m_dtRowCust["price_no"];
                int nVatYn = Convert.ToInt32(m_dtRowCust["vattype"]);
                double iCustDcrate = double.Parse(m_dtRowCust["dcrate"].ToString());

                // ocode selects which product_d price row is joined in the product query below,
                // and it is stored on the new master.
                int ocode = (int)m_dtRowCust["ocode"];

                // Rows are grouped into one master per customer, deal date and invoice number. A
                // matching master already in m_dtTableMst is reused, and seq continues after its
                // existing details.
                NewMaster_Invoice(nCcode, sComm_date, ocode, sMk_invoice, ref nMasterIndex, ref nSeqIndex);

                // The customer's charge_code becomes charge_code on every detail staged for this
                // sheet row.
                int nEmpCode = GMod.ConvertToInt(m_dtRowCust["charge_code"].ToString());

                // Products are matched by the order-option text (mk_opname), not by the product
                // name column. An empty option text goes straight to the interactive product
                // picker.
                if (sMk_opname != "")
                {
                    // When several mappings share the same text, MAX picks the highest product
                    // code. Hidden products are left out, so they are never chosen automatically.
                    sSql = "SELECT MAX(a.pcode) AS pcode FROM brameza_prod_sync AS a";
                    sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
                    sSql += " WHERE";
                    sSql += " a.prodname = '" + EscapeSqlValue(sMk_opname) + "'";
                    sSql += " AND p.hidden = 0";
                    string sPcode = GVar.Db.ExecuteScalar(sSql);
                    if(sPcode != "")
                    {
                        nPcode = GMod.ConvertToInt(sPcode);
                    }                    
                }
                // Both 0 and -1 count as unmapped and lead to the product picker.
                if( nPcode == 0 || nPcode == -1 )
                {
                    nPcode = SearchSyncProd(sMk_opname);
                    if(nPcode == -1)
                    {
                        AddLog((i + 1).ToString() + "해당 상품명으로 매핑된 상품이 없습니다." + sMk_opname);
                        wait.Close();
                        return false;
                    }
                }

                // For a set product under ProductSetType 0 in sale mode, the query returns the
                // set's child items instead of the parent. Each child then becomes its own detail
                // row.
                int nProdSetCnt = GVar.Db.GetRowCount("product_set", string.Format("parent_pcode = {0}", nPcode));
                // The same three-part set test is repeated at every point where set handling
                // differs, so a change to the condition must be made at all of them.
                sSql = string.Empty;
                if (nProdSetCnt > 0 && GVar.ConfigDB.ProductSetType == 0  && m_bizMode == BizMode.SALE)
                {
                    sSql += "select a.code1, a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode, a.remarks, a.hidden, ps.child_qty, a.bowlpackqty from ";
                    sSql += "product_m AS a ";
                    sSql += "inner join product_d AS b on ( a.code = b.pcode  ";
                    sSql += " and b.ocode = " + ocode.ToString() + " ) ";
                    sSql += "INNER JOIN product_set AS ps ON (a.code = ps.child_pcode) ";
                    sSql += String.Format(" WHERE ps.parent_pcode = {0}", nPcode);
                }
                else
                {
                    sSql += "select a.code1, a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode, a.remarks, a.hidden, a.bowlpackqty from  ";
                    sSql += "product_m AS a ";
                    sSql += "inner join product_d AS b on ( a.code = b.pcode  ";
                    sSql += " and b.ocode = " + ocode.ToString() + " ) ";
                    sSql += String.Format(" WHERE a.{0} = {1}", "code", nPcode);
                }

                // The default is replaced from each product row's tax_yn before use.
                int nTaxYn = 1;
                

                // Each returned product row adds one detail row and one sale_mk row. A set with
                // several children therefore produces several details sharing the same sheet row.
                foreach (DataRow row in GVar.Db.GetDataTable(sSql).Rows)
                {
                    if (row != null && nPcode != 0)
                    {
                        // A hidden product stops the validation. The log entry carries only the
                        // row number, because no combo box is passed for this kind.
                        if (row["hidden"].ToString().ConvertToInt() == 1)
                        {
                            AddLog(ImportErrorType.HIDDEN, i);
                            wait.Close();
                            return false;
                        }

                        // The total column is read again here as the order amount passed to the
                        // credit-limit check.
                        double iOrderAmt = 0;

                        if (cmbQty.SelectedIndex > 0)
                        {
                            var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]);
                            var v = tmpObj.ToString();
                            if (v != "")
                                iMk_qnt = v.ConvertToDouble();
                        }

                        if (cmbTot_amt.SelectedIndex > 0)
                        {
                            var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbTot_amt.SelectedIndex]);
                            var v = tmpObj.ToString();
                            if (v != "")
                                iOrderAmt = v.ConvertToDouble();
                        }

                        if (m_bizMode == BizMode.SALE)
                        {
                            // The credit-limit check uses the row's total amount alone against the
                            // stored balance. Earlier rows in this import that are not yet saved
                            // are not added to it.
                            if (CustomersTable.IsOverCreditLimit(m_dtRowCust, (double)m_dtRowCust["cur_baln"], iOrderAmt))
                            {
                                wait.Close();
                                return false;
                            }
                        }

                        if (nProdSetCnt > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                        {
                            //세트상품의 자식상품 첫번째 상품으로 입력
                            nPcode = (int)row["pcode"];
                            sPname = row["name"].ToString();
                            // child_qty is the number of child pieces per parent. It scales the
                            // sheet quantity after the box split, so box_qty and pce_qty reflect
                            // the parent quantity while qty holds the child total.
                            iPceQty = (double)row["child_qty"];
                        }
                        else
                        {
                            sPname = row["name"].ToString();
                        }

                        sPnorm = row["norm"].ToString();
                        // int.Parse throws when packqty or bowlpackqty is null, because DBNull
                        // converts to an empty string.
                        int iPackQty = int.Parse(row["packqty"].ToString());
                        int iBowlPackQty = int.Parse(row["bowlpackqty"].ToString());
                        double iBuyp = double.Parse(row["buyprice"].ToString());
                        double iBasep = double.Parse(row["saleprice"].ToString());
                        double iBaseBasep = double.Parse(row["baseprice"].ToString());
                        nTaxYn = int.Parse(row["tax_yn"].ToString());
                        // The storehouse is read inside the loop but never changes per row. A
                        // missing selection (0 or -1) stops validation at the first product row.
                        nScode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());

                        if (nScode == -1 || nScode == 0)
                        {
                            AddLog((i + 1).ToString() + Properties.Resources.Str04730);
                            wait.Close();
                            return false;
                        }

                        // The sheet quantity is split into box, bowl and piece counts by
                        // GMod.CalculateQtyToBox, using the product's pack sizes.
                        double iBoxQty = 0;
                        double iBowlQty = 0;
                        double iPce = 0;

                        if (cmbQty.SelectedIndex > 0)
                        {
                            var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]);
                            var v = tmpObj.ToString();
                            if (v != "")
                                iQty = v.ConvertToDouble();
                        }

                        // With GVar.IsBowlUse, the overload that also takes the bowl pack size is
                        // used. Otherwise bowl_qty stays 0.
                        if (GVar.IsBowlUse)
                        {
                            GMod.CalculateQtyToBox(iQty, iPackQty, iBowlPackQty, out iBoxQty, out iBowlQty, out iPce);
                        }
                        else
                        {
                            GMod.CalculateQtyToBox(iQty, iPackQty, out iBoxQty, out iPce);
                        }

                        if (nProdSetCnt > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                        {
                            // For example, a sheet quantity of 2 with child_qty 3 stores qty 6,
                            // while the box and piece counts were computed from 2.
                            iQty = iQty * iPceQty;
                        }

                        // tax_yn and the customer's vattype are cast straight to the enums, so
                        // their stored numbers must match the enum values.
                        TaxType taxType = (TaxType)nTaxYn;
                        TaxCalculateType vatType = (TaxCalculateType)nVatYn;

                        // The sheet's total is treated as VAT-inclusive or exclusive according to
                        // the customer's vattype, and unit price, supply amount and VAT are
                        // derived from it. A zero quantity with a nonzero total forces the total
                        // to 0 so nothing is divided by zero.
                        double iCost = iMk_total;

                        double iSalep = 0;
                        double iTax = 0;
                        double iCostVat = 0;
                        double iBoxp = 0;
                        double iDc = 0;

                        if (iCost != 0)
                        {
                            if (iQty != 0)
                            {
                                // From the total and the quantity, this fills the unit price and
                                // two amounts. The second out value is written to sup_amt and the
                                // third to vat below.
                                FnPrice.GetPriceAmtVatByTotal(iCost, iQty, taxType, vatType, out iSalep, out iTax, out iCostVat);

                                if (GVar.ConfigDB.AddonBoxPrice)
                                {
                                    if (iPackQty > 0)
                                    {
                                        // For example, a unit price of 1,250 with packqty 12 gives
                                        // a box price of 15,000, rounded to OptAmtDecNum decimals
                                        // with midpoint away from zero.
                                        iBoxp = Math.Round(iSalep * iPackQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        // With no pack size, the box price equals the unit price.
                                        iBoxp = iSalep;
                                    }
                                }
                            }
                            else
                            {
                                iCost = 0;
                            }
                        }



                        // The detail and sale_mk rows are only staged in memory, keyed by tempmidx
                        // and seq. DataImport_Invoice later writes them under the real midx.
                        m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);

                        m_dtRowDet["tempmidx"] = nMasterIndex;
                        m_dtRowDet["pname"] = sPname;
                        m_dtRowDet["pnorm"] = sPnorm;
                        m_dtRowDet["scode"] = nScode;
                        // seq is copied to the sale_mk row below. DataImport relies on the
                        // matching tempmidx and seq pair to find the sale_mk row for each detail.
                        m_dtRowDet["seq"] = nSeqIndex;                            
                        // seq rises once per staged detail, so the set children of one sheet row
                        // get consecutive numbers under the same master.
                        nSeqIndex++;

                        // For a set in sale mode, this is already the child code taken from the
                        // product row above.
                        m_dtRowDet["pcode"] = nPcode;
                        // A customer who is zero-rated overrides a normally taxed product to
                        // ZERO_TAX. Any other combination keeps the product's tax type.
                        if (vatType == TaxCalculateType.ZERO_TAX && taxType == TaxType.NORMAL_TAX)
                        {
                            m_dtRowDet["tax_type"] = TaxType.ZERO_TAX;
                        }
                        else
                        {
                            m_dtRowDet["tax_type"] = taxType;
                        }
                        // box_qty and pce_qty come from the sheet quantity before set scaling,
                        // while qty holds the scaled total.
                        m_dtRowDet["box_qty"] = iBoxQty;
                        m_dtRowDet["bowl_qty"] = iBowlQty;
                        m_dtRowDet["pce_qty"] = iPce;
                        m_dtRowDet["qty"] = iQty;
                        m_dtRowDet["price"] = iSalep;
                        m_dtRowDet["sup_amt"] = iTax;
                        m_dtRowDet["vat"] = iCostVat;
                        m_dtRowDet["dc"] = iDc;
                        m_dtRowDet["tot_amt"] = iCost;
                        m_dtRowDet["remarks"] = string.Empty;
                        m_dtRowDet["gcode"] = nGcode;
                        m_dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
                        m_dtRowDet["data_updater"] = GVar.LoginUser.UserCode;
                        m_dtRowDet["charge_code"] = nEmpCode;
                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            m_dtRowDet["box_price"] = iBoxp;
                        }

                        //open market sale_mk
                        m_dtRowMk = m_dbMst.GetNewRow(m_dtTableMk);

                        // GetNewRow is called on the master helper even for the market and detail
                        // tables. The later Select calls on these tables find the rows it returns.
                        m_dtRowMk["tempmidx"] = nMasterIndex;
                        m_dtRowMk["seq"] = m_dtRowDet["seq"];
                        m_dtRowMk["mk_site"] = sMk_site;
                        m_dtRowMk["mk_pname"] = sMk_pname;
                        m_dtRowMk["mk_opname"] = sMk_opname;
                        if (chkAddProd.IsChecked == true)
                        {
                            m_dtRowDet["addprod"] = sAddProd;
                        }
                        // Times are stored as the yyyy-MM-dd HH:mm:ss text built at the top of the
                        // loop.
                        m_dtRowMk["mk_ordtime"] = sComm_StartDTime;
                        if (sComm_Paydate != "")
                        {
                            m_dtRowMk["mk_paytime"] = sComm_Paydate;
                        }
                        if (sComm_ColDate != "")
                        {
                            m_dtRowMk["mk_coltime"] = sComm_ColDate;
                        }
                        m_dtRowMk["mk_qnt"] = iMk_qnt;
                        m_dtRowMk["mk_total"] = iMk_total;
                        m_dtRowMk["mk_buyid"] = sMk_buyid;
                        m_dtRowMk["mk_buyname"] = sMk_buyname;
                        m_dtRowMk["mk_buytelno"] = sMk_buytelno;
                        m_dtRowMk["mk_buyhpno"] = sMk_buyhpno;
                        m_dtRowMk["mk_receivname"] = sMk_receivname;
                        m_dtRowMk["mk_receivtelno"] = sMk_receivtelno;
                        m_dtRowMk["mk_receivhpno"] = sMk_receivhpno;
                        m_dtRowMk["mk_deltype"] = sMk_deltype;
                        m_dtRowMk["mk_delprice"] = iMk_delprice;
                        m_dtRowMk["mk_delzip"] = sMk_delzip;
                        m_dtRowMk["mk_deladdr"] = sMk_deladdr;
                        m_dtRowMk["mk_delmsg"] = sMk_delmsg;
                        m_dtRowMk["mk_delname"] = sMk_delname;
                        m_dtRowMk["mk_invoice"] = sMk_invoice;
                        m_dtRowMk["mk_caution"] = sMk_caution;
                        m_dtRowMk["mk_ordno"] = sMk_ordno;
                        m_dtRowMk["mk_pcode"] = sMk_pcode;
                        m_dtRowMk["mk_sitecode"] = sMk_sitecode;
                        m_dtRowMk["mk_siteordno"] = sMk_siteordno;
                        m_dtRowMk["mk_sitepcode"] = sMk_sitepcode;
                        m_dtRowMk["mk_add"] = sMk_add;
                        m_dtRowMk["mk_opprice"] = iMk_opprice;
                        m_dtRowMk["mk_addprice"] = iMk_addprice;
                        m_dtRowMk["mk_price"] = iMk_price;
                        m_dtRowMk["mk_amount"] = iMk_amount;

                        // The detail row carries a copy of the same market fields. The detail
                        // table comes from the sale_d query, so those columns must exist in it, or
                        // the assignment throws.
                        m_dtRowDet["mk_site"] = sMk_site;
                        m_dtRowDet["mk_pname"] = sMk_pname;
                        m_dtRowDet["mk_opname"] = sMk_opname;
                        if (chkAddProd.IsChecked == true)
                        {
                            m_dtRowDet["addprod"] = sAddProd;
                        }
                        m_dtRowDet["mk_ordtime"] = sComm_StartDTime;
                        if (sComm_Paydate != "")
                        {
                            m_dtRowDet["mk_paytime"] = sComm_Paydate;
                        }
                        if (sComm_ColDate != "")
                        {
                            m_dtRowDet["mk_coltime"] = sComm_ColDate;
                        }
                        m_dtRowDet["mk_qnt"] = iMk_qnt;
                        m_dtRowDet["mk_total"] = iMk_total;
                        m_dtRowDet["mk_buyid"] = sMk_buyid;
                        m_dtRowDet["mk_buyname"] = sMk_buyname;
                        m_dtRowDet["mk_buytelno"] = sMk_buytelno;
                        m_dtRowDet["mk_buyhpno"] = sMk_buyhpno;
                        m_dtRowDet["mk_receivname"] = sMk_receivname;
                        m_dtRowDet["mk_receivtelno"] = sMk_receivtelno;
                        m_dtRowDet["mk_receivhpno"] = sMk_receivhpno;
                        m_dtRowDet["mk_deltype"] = sMk_deltype;
                        m_dtRowDet["mk_delprice"] = iMk_delprice;
                        m_dtRowDet["mk_delzip"] = sMk_delzip;
                        m_dtRowDet["mk_deladdr"] = sMk_deladdr;
                        m_dtRowDet["mk_delmsg"] = sMk_delmsg;
                        m_dtRowDet["mk_delname"] = sMk_delname;
                        m_dtRowDet["mk_invoice"] = sMk_invoice;
                        m_dtRowDet["mk_caution"] = sMk_caution;
                        m_dtRowDet["mk_ordno"] = sMk_ordno;
                        m_dtRowDet["mk_pcode"] = sMk_pcode;
                        m_dtRowDet["mk_sitecode"] = sMk_sitecode;
                        m_dtRowDet["mk_siteordno"] = sMk_siteordno;
                        m_dtRowDet["mk_sitepcode"] = sMk_sitepcode;
                        m_dtRowDet["mk_add"] = sMk_add;
                        m_dtRowDet["mk_opprice"] = iMk_opprice;
                        m_dtRowDet["mk_addprice"] = iMk_addprice;
                        m_dtRowDet["mk_price"] = iMk_price;
                        m_dtRowDet["mk_amount"] = iMk_amount;
                        // Only when the add-on option is on does each detail get cost_self from
                        // selectBuyprice, for its product and the customer's ocode. A new helper
                        // is created for each call.
                        if (chkAddProd.IsChecked == true)
                        {
                            SaleDetTable dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);
                            m_dtRowDet["cost_self"] = dbDet.selectBuyprice(nPcode, ocode);
                        }                            

                    }
                    
                }

               
            }

            // Reached only when every row in the range was validated, so the staging tables now
            // hold the full import.
            wait.Close();

            return true;

        }
        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region # Callback Functions...

        /// <summary>
        /// Enter on an empty path opens the file dialog. With a path, MyMoveFocus decides whether
        /// the key moves focus. Any key it does not handle leaves focus on the path box.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnOpen);
            }
            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }
            txtPath.Focus();
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }

        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when InitExcelSheet sets the first sheet programmatically.
            // That skips a second load, since btnRefresh loads the sheet itself right after.
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                return;
            }
            // Runs only for a sheet change made by the user. A failed load resets the screen, as a
            // failed refresh does.
            if (!this.LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// The range boxes can be edited only while the range option is on. IsValidRange ignores
        /// them otherwise.
        /// </summary>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            if (chkRange.IsChecked == true)
            {
                txtFrom.IsEnabled = true;
                txtTo.IsEnabled = true;
            }
            else
            {
                txtFrom.IsEnabled = false;
                txtTo.IsEnabled = false;
            }
        }

        /// <summary>
        /// The toolbar buttons act on every log entry, while the context menu and keyboard
        /// shortcuts act only on the selection.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(true);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(true);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(true);
        }

        /// <summary>
        /// Enter jumps to the cell of the selected entry. Ctrl+A, Ctrl+C and Ctrl+S select, copy
        /// and save, and Delete removes the selected entries after a confirmation.
        /// </summary>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;
                case Key.A:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        listViewLog.SelectAll();
                    }
                    break;
                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        CopyLog(false);
                    }
                    break;
                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        SaveLog(false);
                    }
                    break;
                case Key.Delete:
                    DeleteLog(false);
                    break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is a log entry only when a row was hit. Other
            // clicks give null and do nothing.
            ListViewLog log = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (log != null)
            {
                ExcelCellSelection(log);
            }
        }

        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(false);
        }

        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(false);
        }

        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(false);
        }

        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            listViewLog.SelectAll();
        }
        #endregion


        #region # Private Functions...

        /// <summary>
        /// Prepares the screen: common form setup, both options restored from settings, the grid
        /// style, the combo tags, the storehouse list and the remembered workbook path. Returning
        /// false makes the Loaded handler close the screen.
        /// </summary>
        private bool InitControls()
        {
            if (!this.LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // false.ToString() is "False", so any stored value other than that exact text,
            // including "True", checks the box.
            if (m_cfgForm.GetValue("chkAddProd", false.ToString()) == false.ToString())
            {
                chkAddProd.IsChecked = false;
            }
            else
            {
                chkAddProd.IsChecked = true;
            }
            SetAddProd();

            if (m_cfgForm.GetValue("chkInvoiceGroup", false.ToString()) == false.ToString())
            {
                chkInvoiceGroup.IsChecked = false;
            }
            else
            {
                chkInvoiceGroup.IsChecked = true;
            }
            // Applied after the add-on option, because invoice grouping may clear and disable that
            // option and write the change back to the settings.
            SetInvoiceGroup();

            this.InitDataGrid();
            // The tags must be set before FillComboBoxItems runs, since only combos with a tag
            // receive the sheet's columns.
            this.InitComboBox();

            // Fills the storehouses for the login office with no extra top item. InitExcelSheet
            // refills the list on every refresh.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.NONE);

            // Because m_bizMode is SALE, the sale path setting replaces the purchase one.
            string sPath = Properties.Settings.Default.ImportExcelPath_Buy;
            if (m_bizMode == BizMode.SALE)
                sPath = Properties.Settings.Default.ImportExcelPath_Sale;

            if (System.IO.File.Exists(sPath))
            {
                txtPath.Text = sPath;
            }
            else
            {
                // A remembered file that no longer exists is cleared from the settings, so the
                // next open dialog starts on the desktop.
                if (m_bizMode == BizMode.SALE)
                    Properties.Settings.Default.ImportExcelPath_Sale = string.Empty  ;
                else
                    Properties.Settings.Default.ImportExcelPath_Buy = string.Empty;
                Properties.Settings.Default.Save();
            }

            return true;
        }

        private void InitDataGrid()
        {
            dataGridExcel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// Tags each field combo with its label text and a field name. Sheet headers are compared
        /// with the label text, so changing a label's content changes which column is preselected.
        /// A label with no content throws inside the try, which is reported and returns false.
        /// </summary>
        private bool InitComboBox()
        {
            try
            {
                cmbMk_site.Tag = new ComboBoxTag(lblMk_site.Content.ToString(), "mk_site");
                cmbMk_pname.Tag = new ComboBoxTag(lblMk_pname.Content.ToString(), "mk_pname");
                cmbMk_opname.Tag = new ComboBoxTag(lblMk_opname.Content.ToString(), "mk_opname");
                cmbAddProd.Tag = new ComboBoxTag(lblAddProd.Content.ToString(), "addProd");
                cmbDealdate.Tag = new ComboBoxTag(lblDealdate.Content.ToString(), "dealdate");
                cmbReceivedate.Tag = new ComboBoxTag(lblReceivedate.Content.ToString(), "mk_paytime");
                cmbQty.Tag = new ComboBoxTag(lblQty.Content.ToString(), "qty");
                cmbTot_amt.Tag = new ComboBoxTag(lblTot_amt.Content.ToString(), "tot_amt");
                cmbMk_buyid.Tag = new ComboBoxTag(lblMk_buyid.Content.ToString(), "mk_buyid");
                cmbMk_buytelno.Tag = new ComboBoxTag(lblMk_buytelno.Content.ToString(), "mk_buytelno");
                cmbMk_buyname.Tag = new ComboBoxTag(lblMk_buyname.Content.ToString(), "mk_buyname");
                cmbMk_buyhpno.Tag = new ComboBoxTag(lblMk_buyhpno.Content.ToString(), "mk_buyhpno");
                cmbMk_receivname.Tag = new ComboBoxTag(lblMk_receivname.Content.ToString(), "mk_receivname");
                cmbMk_receivtelno.Tag = new ComboBoxTag(lblMk_receivtelno.Content.ToString(), "mk_receivtelno");
                cmbMk_receivhpno.Tag = new ComboBoxTag(lblMk_receivhpno.Content.ToString(), "mk_receivhpno");
                cmbMk_deltype.Tag = new ComboBoxTag(lblMk_deltype.Content.ToString(), "mk_deltype");
                cmbMk_delname.Tag = new ComboBoxTag(lblMk_delname.Content.ToString(), "mk_delname");
                cmbMk_invoice.Tag = new ComboBoxTag(lblMk_invoice.Content.ToString(), "mk_invoice");
                cmbMk_delprice.Tag = new ComboBoxTag(lblMk_delprice.Content.ToString(), "mk_delprice");
                cmbMk_delzip.Tag = new ComboBoxTag(lblMk_delzip.Content.ToString(), "mk_delzip");
                cmbMk_deladdr.Tag = new ComboBoxTag(lblMk_deladdr.Content.ToString(), "mk_deladdr");
                cmbMk_delmsg.Tag = new ComboBoxTag(lblMk_delmsg.Content.ToString(), "mk_delmsg");
                cmbMk_caution.Tag = new ComboBoxTag(lblMk_caution.Content.ToString(), "mk_caution");
                cmbMk_ordno.Tag = new ComboBoxTag(lblMk_ordno.Content.ToString(), "mk_ordno");
                cmbMk_pcode.Tag = new ComboBoxTag(lblMk_pcode.Content.ToString(), "mk_pcode");
                cmbMk_sitecode.Tag = new ComboBoxTag(lblMk_sitecode.Content.ToString(), "mk_sitecode");
                cmbMk_siteordno.Tag = new ComboBoxTag(lblMk_siteordno.Content.ToString(), "mk_siteordno");
                cmbMk_sitepcode.Tag = new ComboBoxTag(lblMk_sitepcode.Content.ToString(), "mk_sitepcode");
                cmbMk_opprice.Tag = new ComboBoxTag(lblMk_opprice.Content.ToString(), "mk_opprice");
                cmbMk_add.Tag = new ComboBoxTag(lblMk_add.Content.ToString(), "mk_add");
                cmbMk_addprice.Tag = new ComboBoxTag(lblMk_addprice.Content.ToString(), "mk_addprice");
                cmbMk_coltime.Tag = new ComboBoxTag(lblMk_coltime.Content.ToString(), "mk_coltime");
                cmbMk_price.Tag = new ComboBoxTag(lblMk_price.Content.ToString(), "mk_price");
                cmbMk_amount.Tag = new ComboBoxTag(lblMk_amount.Content.ToString(), "mk_amount");
            }
            catch (Exception ex)
            {
                MjLib.MsgBox.ShowInformation(ex.Message, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks for a workbook, starting in the folder of the remembered file, and saves the choice
        /// as the new remembered path. Returns false on cancel or error.
        /// </summary>
        private bool OpenFile()
        {
            string dataPath = string.Empty;
            try
            {
                Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
                if (m_bizMode == BizMode.SALE)
                {
                    dataPath = Properties.Settings.Default.ImportExcelPath_Sale;
                }
                else
                {
                    dataPath = Properties.Settings.Default.ImportExcelPath_Buy;
                }


                // An empty setting starts on the desktop, and an existing file starts in its own
                // folder. A stale path is cleared from the settings, and the dialog keeps its
                // default folder.
                if (dataPath == "")
                    fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                else if (System.IO.File.Exists(dataPath))
                {
                    fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(dataPath);
                }
                else
                {
                    if (m_bizMode == BizMode.SALE)
                    {
                        Properties.Settings.Default.ImportExcelPath_Sale = string.Empty;
                    }
                    else
                    {
                        Properties.Settings.Default.ImportExcelPath_Buy = string.Empty;
                    }
                    Properties.Settings.Default.Save();
                }

                fileDialog.DefaultExt = ".xls";
                fileDialog.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                // ShowDialog returns a nullable bool, and both false and null count as a cancel.
                bool? res = fileDialog.ShowDialog();

                if (res == false || res == null)
                {
                    return false;
                }

                if (!File.Exists(fileDialog.FileName))
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                // Setting the path does not load anything. btnOpen_Click starts the refresh when
                // this method returns true.
                txtPath.Text = fileDialog.FileName;

                if (txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    if (m_bizMode == BizMode.SALE)
                    {
                        Properties.Settings.Default.ImportExcelPath_Sale = txtPath.Text;
                    }
                    else
                    {
                        Properties.Settings.Default.ImportExcelPath_Buy = txtPath.Text;
                    }
                    
                    Properties.Settings.Default.Save();
                }
            }
            catch(Exception ex)
            {
                // Any failure also resets the screen, so a half-set path is not left behind.
                MsgBox.ShowInformation(ex.Message);
                ResetControls();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the screen to its empty state and logs that. Clearing each combo's item list
        /// removes the field mappings.
        /// </summary>
        private void ResetControls()
        {
            txtPath.Text = string.Empty;

            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            foreach (var cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }

            RefreshDataCount();

            this.AddLog(Properties.Resources.Str04387);
        }

        /// <summary>
        /// Opens the workbook and fills the sheet list with every non-empty, non-internal sheet,
        /// then selects the first. Returns false when the path is missing, the schema cannot be
        /// read or opening fails.
        /// </summary>
        private bool InitExcelSheet()
        {
            string sExcelConnectionString;
            OleDbConnection con = null;
            DataTable dt;

            try
            {
                // The same path test as IsValidExcelFile, but the message also shows the path.
                if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + txtPath.Text);
                    return false;
                }

                // GMod builds the OLE DB connection string from the file path.
                sExcelConnectionString = GMod.GetExcelConnectString(txtPath.Text);

                //20.02.03 보관창고콤보 중복 선택으로 인하여 거래처 콤보 새로고침시 재로드 해주도록 추가
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.NONE);

                // The connection must stay open for the schema read and for the per-sheet readers
                // below.
                con = new OleDbConnection(sExcelConnectionString);
                con.Open();

                // The Tables schema has one row per worksheet or named range, with its name in
                // TABLE_NAME.
                dt = con.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (dt == null)
                {
                    con.Close();
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                // Items are key and value pairs, so SelectedValue gives the table name used in
                // queries while the list shows the cleaned name.
                cmbSheet.Items.Clear();
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";
                List<KeyValuePair<string, string>> sheetList = new List<KeyValuePair<string, string>>();
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    // The OLE DB schema returns sheet names ending in '$', and also internal names
                    // such as FilterDatabase and Print_Titles, which are skipped. Sheets with no
                    // rows are left out of the list.
                    string[] arrSheetName = dt.Rows[i]["TABLE_NAME"].ToString().Split('$');
                    if (arrSheetName.Length > 1 && (arrSheetName[1].Contains("FilterDatabase") || arrSheetName[1].Contains("Print_Titles")))
                        continue;
                    if (arrSheetName[0].Contains("DvListSource1") || arrSheetName[0].ToUpper().Contains("FILTERDATABASE") || arrSheetName[0].ToUpper().Contains("PRINT_TITLES"))
                        continue;
                    // A reader is opened only to test HasRows, and it is closed at once so that
                    // the same connection can run the next sheet's command.
                    OleDbDataReader reader = (new System.Data.OleDb.OleDbCommand("SELECT * FROM [" + dt.Rows[i]["TABLE_NAME"].ToString() + "]", con)).ExecuteReader();
                    bool hasRows = reader.HasRows;
                    reader.Close();
                    if (!hasRows)
                        continue;
                    // The key keeps the full table name for the later SELECT, and the shown name
                    // drops quotes. For example, 'Sheet 1$' splits into 'Sheet 1, which is shown
                    // as Sheet 1.
                    cmbSheet.Items.Add(new KeyValuePair<string, string>(dt.Rows[i]["TABLE_NAME"].ToString(), arrSheetName[0].Replace("'", "").Trim()));
                }

                cmbSheet.SelectedIndex = 0;
                

                con.Close();
            }
            catch(System.InvalidOperationException)
            {
                // OleDbConnection.Open throws InvalidOperationException when the provider named in
                // the connection string is not registered. That case goes to
                // GVar.SetUpAccessDataBaseX64, and the refresh reports failure.
                GVar.SetUpAccessDataBaseX64();
                return false;
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            finally
            {
                // The connection is disposed on every way out, including the early returns inside
                // the try.
                if (con != null)
                {
                    con.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Reads every row of the selected sheet into a table, binds it to the grid, updates the
        /// count, refills the field combos and logs the sheet name. Any exception is shown and
        /// returns false.
        /// </summary>
        private bool LoadExcelSheet()
        {
            try
            {
                // Cleared first, so a failed load leaves no table from the previous sheet.
                m_dtTable = null;

                if (!IsValidExcelFile())
                {
                    return false;
                }

                DataTable dt = new DataTable();
                using (OleDbConnection con = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    con.Open();

                    OleDbDataAdapter sda = new OleDbDataAdapter();
                    // The key already holds the sheet's table name with its trailing $, so only
                    // brackets are added around it.
                    OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", con);
                    sda.SelectCommand = cmd;
                    sda.Fill(dt);
                }
                
                m_dtTable = dt.Copy();

                dataGridExcel.ItemsSource = m_dtTable;

                RefreshDataCount();

                // This must come after binding, because the combo items are built from the grid's
                // column captions.
                FillComboBoxItems();

                string sLog = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());

                this.AddLog(sLog);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        private void RefreshDataCount()
        {
            if (dataGridExcel == null)
            {
                return;
            }
            // Shows the grid's visible row count with thousands separators, for example 1234 as
            // 1,234.
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// Gives every tagged field combo the same list of captions and preselects each combo by
        /// its label.
        /// </summary>
        private void FillComboBoxItems()
        {
            List<string> sFieldList = new List<string>();

            sFieldList.Add("*");
            // Index 0 of every field list is "*", meaning not mapped. This is why each
            // SelectedIndex > 0 check means "column chosen", and why grid column i matches list
            // item i from 1 upward.
            for (int i = 1; i < dataGridExcel.Columns.Count; ++i)
            {
                sFieldList.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            // One list instance is shared by all the combos. Only combos with a tag are filled, so
            // other combos in the panel are left alone.
            foreach (var cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                if (cmb.Tag != null)
                {
                    cmb.ItemsSource = sFieldList;
                    SelectComboBoxItem(cmb);
                }
            }
        }

        /// <summary>
        /// Selects the first caption that equals the combo's label exactly, with letter case
        /// counted.
        /// </summary>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null)
            {
                return;
            }

            // A column whose header text equals the field's label is preselected. Otherwise the
            // field falls back to "*".
            for (int i = 0; i < _cmb.Items.Count; ++i)
            {
                if (_cmb.Items[i].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            // With no matching header, "*" is selected, which leaves the field unmapped.
            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds a general log entry with no cell position, then scrolls to the newest entry. Errors
        /// are shown in a message box instead of being thrown.
        /// </summary>
        private void AddLog(string _message)
        {
            try
            {
                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                log.logExcelRow = string.Empty;
                log.logExcelColumn = string.Empty;
                log.logHeaderCaption = string.Empty;
                log.logComboBoxLabel = string.Empty;
                listViewLog.Items.Add(log);

                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Kinds of import error. Each kind picks the message that the typed AddLog writes.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
            CLOSING_DATA,
            HIDDEN
        }

        /// <summary>
        /// Adds an error entry for a grid row. DUPLICATION, DATA, TYPE_CASTING and CLOSING_DATA
        /// read the combo's label for the message, so callers must pass the combo for those kinds.
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null)
        {
            try
            {
                string sMessage = string.Empty;

                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        sMessage = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        sMessage = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.TYPE_CASTING:
                        sMessage = string.Format(Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DB_UPDATE:
                        sMessage = Properties.Resources.Str04427;
                        break;
                    case ImportErrorType.DB_INSERT:
                        sMessage = Properties.Resources.Str04397;
                        break;
                    case ImportErrorType.CLOSING_DATA:
                        sMessage = string.Format(Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.HIDDEN:
                        sMessage = Properties.Resources.Str09002;
                        break;
                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = sMessage;
                // Stored one-based, so grid row index 4 is shown as 5.
                log.logExcelRow = (_rowIndex + 1).ToString();
                // The combo's selected index is also the grid column index, because list item i
                // names grid column i. For example, index 3 stores column 3 and that column's
                // caption.
                log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                log.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
                listViewLog.Items.Add(log);

                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Copies entries to the clipboard as one ToString line each, either all of them or only
        /// the selection. An empty log does nothing.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                StringBuilder sText = new StringBuilder();
                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        sText.AppendLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        sText.AppendLine(item.ToString());
                    }
                }

                Clipboard.SetText(sText.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Saves entries as UTF-8 lines to a file the user picks, either all of them or only the
        /// selection. An empty log or a cancelled dialog does nothing.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dlg.Title = Properties.Resources.Str04402;
                dlg.DefaultExt = ".txt";
                dlg.Filter = "Text (*.txt)|*.txt;";

                bool? result = dlg.ShowDialog();

                if (result == false || result == null)
                {
                    return;
                }

                // The writer appends, so saving twice to the same file keeps both sets of lines.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(dlg.FileName, true, Encoding.UTF8);
                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        sw.WriteLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        sw.WriteLine(item.ToString());
                    }
                }

                sw.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Removes every entry, or only the selected ones, after a Yes to a confirmation whose text
        /// differs between the two cases.
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes)
                {
                    return;
                }

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // 지울 때 마다 Count도 줄어드니까 ToArray로 수량 확정!
                    foreach (var item in listViewLog.SelectedItems.Cast<Object>().ToArray())
                    {
                        listViewLog.Items.Remove(item);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Focuses the grid cell that an error entry points at. General entries have an empty row
        /// and are ignored, and an unreadable column falls back to column 0.
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                int rowIndex;
                // A row text that is not a number leaves the grid as it is.
                if (!int.TryParse(_log.logExcelRow, out rowIndex))
                {
                    return;
                }

                int colIndex;
                if (!int.TryParse(_log.logExcelColumn, out colIndex))
                {
                    colIndex = 0;
                }

                // logExcelRow is one-based (row index + 1), so it is reduced by one before
                // focusing.
                if (rowIndex > dataGridExcel.VisibleRowCount || colIndex > dataGridExcel.Columns.Count)
                {
                    return;
                }

                // For example, row "5" and column "3" focus row handle 4 and grid column 3.
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(rowIndex - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[colIndex];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Checks the file and sheet, then the row range, then the required mappings, and stops at
        /// the first failure. IsValidRange also sets m_fromIndex and m_toIndex, which the later
        /// steps use.
        /// </summary>
        private bool IsValidControls()
        {
            if (!this.IsValidExcelFile())
            {
                return false;
            }

            if (!this.IsValidRange())
            {
                return false;
            }

            if (!this.IsValidCompareComboBox())
            {
                return false;
            }

            return true;
        }

        private bool IsValidExcelFile()
        {
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04392);
                return false;
            }

            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04403);
                return false;
            }

            return true;
        }

        private bool IsValidRange()
        {
            // Without a range, the whole grid is imported as 1 to VisibleRowCount. With a range,
            // both ends must lie in 1 to VisibleRowCount and from must not exceed to.
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                // For example, with 120 visible rows and no range, rows 1 to 120 are imported.
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;

            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04406);
                return false;
            }

            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04409);
                return false;
            }

            if (m_fromIndex > m_toIndex)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04410);
                return false;
            }

            return true;
        }

        private bool IsValidCustomer()
        {
            return true;
        }

        /// <summary>
        /// Requires a mapped column for site name, product name, option text, deal date, quantity
        /// and total. The add-on column is also required when the add-on option is on, and the
        /// invoice column when invoice grouping is on. The first unmapped field shows its message
        /// and returns false; every other field is optional.
        /// </summary>
        private bool IsValidCompareComboBox()
        {
            if (cmbMk_site.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("판매사이트명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }
            if (cmbMk_pname.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }
            if (cmbMk_opname.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("주문선택사항은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }
            if (chkAddProd.IsChecked == true)
            {
                if (cmbAddProd.SelectedIndex == 0)
                {
                    MjLib.MsgBox.ShowInformation("부자재는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                    return false;
                }
            }
            
            if (cmbDealdate.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("매출일자는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbQty.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbTot_amt.SelectedIndex == 0)
            {
                MjLib.MsgBox.ShowInformation("합계금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }
            if (chkInvoiceGroup.IsChecked == true)
            {
                if (cmbMk_invoice.SelectedIndex == 0)
                {
                    MjLib.MsgBox.ShowInformation("송장번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                    return false;
                }
            }

            return true;
        }

        private bool IsValidExcelData()
        {
            // A date failure stops before any staging table is touched, so a bad date never opens
            // the customer or product pickers.
            if (!this.IsValidDealDate())
            {
                return false;
            }
            if (chkInvoiceGroup.IsChecked == true)
            {
                if (!this.IsValidDataType_Invoice())
                {
                    return false;
                }
            }
            else
            {
                if (!this.IsValidDataType())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks every row in the range. The deal date must parse and fall after the last closing
        /// date, and the payment and collection dates must parse when they are mapped. The first
        /// failing cell is logged with its position and ends the check.
        /// </summary>
        private bool IsValidDealDate()
        {
            bool result = true;
            string sMessage = string.Empty;

            for (int i = m_fromIndex - 1; i < m_toIndex; ++i)
            {
                // The deal date combo is required, so its index is never 0 at this point.
                string sDate = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDealdate.SelectedIndex]).ToString();
                DateTime dDate = new DateTime();
                if (!IsDate(sDate, ref dDate))
                {
                    result = false;
                    AddLog(ImportErrorType.DATA, i, cmbDealdate);
                    return result;
                }
                // A deal date on or before the last closing date blocks the whole import and marks
                // the data as closed.
                if (DateTime.Compare(dDate, GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    result = false;
                    m_isClosedData = true;
                    AddLog(ImportErrorType.CLOSING_DATA, i, cmbDealdate);
                    return result;
                }

                if (cmbReceivedate.SelectedIndex > 0)
                {
                    string sDate1 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbReceivedate.SelectedIndex]).ToString();
                    DateTime dDate1 = new DateTime();
                    if (!IsDate(sDate1, ref dDate1))
                    {
                        result = false;
                        AddLog(ImportErrorType.DATA, i, cmbReceivedate);
                        return result;
                    }
                }

                //문의일자가 필수에서 제외됨에 따라
                if (cmbMk_coltime.SelectedIndex > 0)
                {
                    string sDate2 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_coltime.SelectedIndex]).ToString();
                    DateTime dDate2 = new DateTime();
                    if (!IsDate(sDate2, ref dDate2))
                    {
                        result = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_coltime);
                        return result;
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Parses with DateTime.TryParse under the current culture. An empty cell reads as an empty
        /// string and fails. On failure, datevalue is left unchanged.
        /// </summary>
        bool IsDate(object obj, ref DateTime datevalue)
        {
            DateTime dt;
            if (DateTime.TryParse(obj.ToString(), out dt))
            {
                datevalue = dt;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Validates and stages the selected rows without invoice grouping. The steps match
        /// IsValidDataType_Invoice, so a change to one usually belongs in the other as well.
        /// </summary>
        private bool IsValidDataType()
        {
            bool result = true;
            
            //마스터 Load
            if (!LoadMaster())
            {
                return false;
            }
            //디테일 Load
            if (!LoadDetail())
            {
                return false;
            }
            //Mk Load
            if (!LoadMk())
            {
                return false;
            }

            //ProgressDialog
            double maximum = double.Parse(m_toIndex.ToString());
            ProgressDialog wait = new ProgressDialog();
            String sWating = string.Empty;
            if (m_bizMode == BizMode.BUY)
                sWating = Properties.Resources.Str01035;
            else
                sWating = Properties.Resources.Str01036;
            wait.Show(Owner, sWating + Properties.Resources.Str04407, maximum);            

            for (int i = m_fromIndex - 1; i < m_toIndex; ++i)
            {
                wait.Increase();

                String sComm_date = string.Empty;
                String sComm_StartDTime = string.Empty;
                String sComm_Paydate = string.Empty;
                String sComm_ColDate = string.Empty;
                String sMk_site = string.Empty;
                String sMk_pname = string.Empty;
                String sMk_opname = string.Empty;
                String sAddProd = string.Empty;
                double iMk_qnt = 0;
                double iMk_total = 0;
                double iMk_delprice = 0;

                String sMk_buyid = string.Empty, sMk_buyname = string.Empty;
                String sMk_buytelno = string.Empty, sMk_buyhpno = string.Empty;
                String sMk_receivname = string.Empty, sMk_receivtelno = string.Empty;
                String sMk_receivhpno = string.Empty, sMk_deltype = string.Empty;
                String sMk_delzip = string.Empty, sMk_deladdr = string.Empty;
                String sMk_delmsg = string.Empty, sMk_delname = string.Empty;
                String sMk_invoice = string.Empty, sMk_caution = string.Empty;
                String sMk_ordno = string.Empty, sMk_pcode = string.Empty;
                String sMk_sitecode = string.Empty, sMk_siteordno = string.Empty;
                String sMk_sitepcode = string.Empty, sMk_add = string.Empty;
                double iMk_opprice = 0, iMk_addprice = 0, iMk_price = 0, iMk_amount = 0;

                int nCcode = -1;
                int nPcode = -1;

                String sPname = string.Empty;
                String sPnorm = string.Empty;
                String sRemarks = string.Empty;
                int nScode = -1;
                double iPceQty = 0;
                double iQty = 0;
                
                int nMasterIndex = 0, nSeqIndex = 0;
                int nGcode = 0;
                
                // These steps mirror IsValidDataType_Invoice, except that masters are keyed only
                // by customer and deal date, and the add-on product cell is read when that option
                // is on.
                sComm_date             = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDealdate.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                var dm = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDealdate.SelectedIndex]).ToString());
                sComm_StartDTime = dm.ToString("yyyy-MM-dd HH:mm:ss");
                if (cmbReceivedate.SelectedIndex > 0)
                {
                    var d = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbReceivedate.SelectedIndex]).ToString());
                    sComm_Paydate = d.ToString("yyyy-MM-dd HH:mm:ss");
                }
                if (cmbMk_coltime.SelectedIndex > 0)
                {
                    var d = DateTime.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_coltime.SelectedIndex]).ToString());
                    sComm_ColDate = d.ToString("yyyy-MM-dd HH:mm:ss");
                }
                sMk_site               = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_site.SelectedIndex]).ToString();
                sMk_pname              = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pname.SelectedIndex]).ToString();
                sMk_opname             = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_opname.SelectedIndex]).ToString();
                // The add-on column is required while this option is on, so its index is not 0
                // here.
                if(chkAddProd.IsChecked == true)
                {
                    sAddProd = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbAddProd.SelectedIndex]).ToString();
                }
                
                if (cmbQty.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]);
                    var v = tmpObj.ToString(); 
                    if(v!="")
                        iMk_qnt          = v.ConvertToDouble();
                }
                if (cmbTot_amt.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbTot_amt.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_total = v.ConvertToDouble();
                }

                if (cmbMk_opprice.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_opprice.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_opprice = v.ConvertToDouble();
                }
                if (cmbMk_addprice.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_addprice.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_addprice = v.ConvertToDouble();
                }
                if (cmbMk_price.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_price.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_price = v.ConvertToDouble();
                }
                if (cmbMk_amount.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_amount.SelectedIndex]);
                    var v = tmpObj.ToString();
                    if (v != "")
                        iMk_amount = v.ConvertToDouble();
                }

                if (cmbMk_buyid.SelectedIndex > 0)
                {
                    sMk_buyid = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyid.SelectedIndex]).ToString();
                }
                if (cmbMk_buyname.SelectedIndex > 0)
                {
                    sMk_buyname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buyname.SelectedIndex]).ToString();
                }
                if (cmbMk_buytelno.SelectedIndex > 0)
                {
                    sMk_buytelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_buytelno.SelectedIndex]).ToString();
                }
                if (cmbMk_receivname.SelectedIndex > 0)
                {
                    sMk_receivname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivname.SelectedIndex]).ToString();
                }
                if (cmbMk_receivtelno.SelectedIndex > 0)
                {
                    sMk_receivtelno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_receivtelno.SelectedIndex]).ToString();
                }
                if (cmbMk_deltype.SelectedIndex > 0)
                {
                    sMk_deltype = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deltype.SelectedIndex]).ToString();
                }
                if (cmbMk_delprice.SelectedIndex > 0)
                {
                    var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delprice.SelectedIndex]);
                    var v = tmpObj.ToString(); 
                    if(v!="")
                        iMk_delprice          = v.ConvertToDouble();
                }
                if (cmbMk_delzip.SelectedIndex > 0)
                {
                    sMk_delzip = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delzip.SelectedIndex]).ToString();
                }
                if (cmbMk_deladdr.SelectedIndex > 0)
                {
                    sMk_deladdr = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_deladdr.SelectedIndex]).ToString();
                }
                if (cmbMk_delmsg.SelectedIndex > 0)
                {
                    sMk_delmsg = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delmsg.SelectedIndex]).ToString();
                }
                if (cmbMk_delname.SelectedIndex > 0)
                {
                    sMk_delname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_delname.SelectedIndex]).ToString();
                }
                if (cmbMk_invoice.SelectedIndex > 0)
                {
                    sMk_invoice = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_invoice.SelectedIndex]).ToString();
                }
                if (cmbMk_caution.SelectedIndex > 0)
                {
                    sMk_caution = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_caution.SelectedIndex]).ToString();
                }
                if (cmbMk_ordno.SelectedIndex > 0)
                {
                    sMk_ordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_ordno.SelectedIndex]).ToString();
                }
                if (cmbMk_pcode.SelectedIndex > 0)
                {
                    sMk_pcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_pcode.SelectedIndex]).ToString();
                }
                if (cmbMk_sitecode.SelectedIndex > 0)
                {
                    sMk_sitecode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitecode.SelectedIndex]).ToString();
                }
                if (cmbMk_siteordno.SelectedIndex > 0)
                {
                    sMk_siteordno = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno.SelectedIndex]).ToString();
                }
                if (cmbMk_sitepcode.SelectedIndex > 0)
                {
                    sMk_sitepcode = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_sitepcode.SelectedIndex]).ToString();
                }
                if (cmbMk_add.SelectedIndex > 0)
                {
                    sMk_add = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_add.SelectedIndex]).ToString();
                }

                // As in the invoice path, the site name is matched exactly, with quotes and
                // backslashes escaped by EscapeSqlValue.
                string sCustCode = GVar.Db.GetMaxData("brameza_cust_sync", "ccode", "custname ='" + EscapeSqlValue(sMk_site) + "'", false);
                if(sCustCode != "")
                {
                    nCcode = GMod.ConvertToInt(sCustCode);
                }
                if(nCcode == 0 || nCcode == -1)                    
                {
                    nCcode = SearchSyncCust(sMk_site);
                    if (nCcode == -1)
                    {
                        AddLog((i + 1).ToString() + "해당 판매사이트명으로 매핑된 거래처가 없습니다." + sMk_site);
                        wait.Close();
                        return false;
                    }
                }

                DataTable dt = null;
                                
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, limit_amt_off_yn");
                if (m_bizMode == BizMode.BUY)
                {
                    sb.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln");
                }
                else
                {
                    sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
                }
                sb.Append(", e1.name AS charge_name");
                sb.Append(", c.ocode");
                sb.Append(" from customers AS c");
                sb.Append(" left join employees AS e1 on c.charge_code = e1.code");
                sb.AppendFormat(" where c.code = {0}", nCcode);

                string sSql = sb.ToString();
                
                dt = GVar.Db.GetDataTable(sSql);
                if (dt == null)
                {
                    wait.Close();
                    return false;
                }

                m_dtRowCust = dt.Rows[0];

                int nPriceNo = (int)m_dtRowCust["price_no"];
                int nVatYn = Convert.ToInt32(m_dtRowCust["vattype"]);
                double iCustDcrate = double.Parse(m_dtRowCust["dcrate"].ToString());

                int ocode = (int)m_dtRowCust["ocode"];

                // For example, two sheet rows for the same customer on the same day share one
                // master, with seq 1 and 2.
                NewMaster(nCcode, sComm_date, ocode, ref nMasterIndex, ref nSeqIndex);

                int nEmpCode = GMod.ConvertToInt(m_dtRowCust["charge_code"].ToString());

                if (sMk_opname != "")
                {
                    sSql = "SELECT MAX(a.pcode) AS pcode FROM brameza_prod_sync AS a";
                    sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
                    sSql += " WHERE";
                    sSql += " a.prodname = '" + EscapeSqlValue(sMk_opname) + "'";
                    sSql += " AND p.hidden = 0";
                    string sPcode = GVar.Db.ExecuteScalar(sSql);
                    if (sPcode != "")
                    {
                        nPcode = GMod.ConvertToInt(sPcode);
                    }
                }
                if (nPcode == 0 || nPcode == -1)
                {
                    nPcode = SearchSyncProd(sMk_opname);
                    if (nPcode == -1)
                    {
                        AddLog((i + 1).ToString() + "해당 상품명으로 매핑된 상품이 없습니다." + sMk_opname);
                        wait.Close();
                        return false;
                    }
                    
                }

                // nPcode is the resolved parent or single product code at this point. The same set
                // test as in the invoice path follows.
                int nProdSetCnt = GVar.Db.GetRowCount("product_set", string.Format("parent_pcode = {0}", nPcode));
                sSql = string.Empty;
                if (nProdSetCnt > 0 && GVar.ConfigDB.ProductSetType == 0  && m_bizMode == BizMode.SALE)
                {
                    sSql += "select a.code1, a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode, a.remarks, a.hidden, ps.child_qty, a.bowlpackqty from ";
                    sSql += "product_m AS a ";
                    sSql += "inner join product_d AS b on ( a.code = b.pcode  ";
                    sSql += " and b.ocode = " + ocode.ToString() + " ) ";
                    sSql += "INNER JOIN product_set AS ps ON (a.code = ps.child_pcode) ";
                    sSql += String.Format(" WHERE ps.parent_pcode = {0}", nPcode);
                }
                else
                {
                    sSql += "select a.code1, a.name, a.norm, a.packqty, b.buyprice, b.saleprice, b.baseprice, a.tax_yn, b.ocode, b.pcode, a.remarks, a.hidden, a.bowlpackqty from  ";
                    sSql += "product_m AS a ";
                    sSql += "inner join product_d AS b on ( a.code = b.pcode  ";
                    sSql += " and b.ocode = " + ocode.ToString() + " ) ";
                    sSql += String.Format(" WHERE a.{0} = {1}", "code", nPcode);
                }

                int nTaxYn = 1;

                

                foreach (DataRow row in GVar.Db.GetDataTable(sSql).Rows)
                {
                    if (row != null && nPcode != 0)
                    {
                        if (row["hidden"].ToString().ConvertToInt() == 1)
                        {
                            AddLog(ImportErrorType.HIDDEN, i);
                            wait.Close();
                            return false;
                        }

                        double iOrderAmt = 0;

                        if (cmbQty.SelectedIndex > 0)
                        {
                            var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]);
                            var v= tmpObj.ToString();
                            if(v!="")
                                iMk_qnt = v.ConvertToDouble();
                        }

                        if (cmbTot_amt.SelectedIndex > 0)
                        {
                            var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbTot_amt.SelectedIndex]);
                            var v = tmpObj.ToString();
                            if (v != "")
                                iOrderAmt = v.ConvertToDouble();
                        }

                        if (m_bizMode == BizMode.SALE)
                        {
                            if (CustomersTable.IsOverCreditLimit(m_dtRowCust, (double)m_dtRowCust["cur_baln"], iOrderAmt))
                            {
                                wait.Close();
                                return false;
                            }
                        }

                        if (nProdSetCnt > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                        {
                            //세트상품의 자식상품 첫번째 상품으로 입력
                            nPcode = (int)row["pcode"];
                            sPname = row["name"].ToString();
                            iPceQty = (double)row["child_qty"];
                        }
                        else
                        {
                            sPname = row["name"].ToString();
                        }

                        sPnorm = row["norm"].ToString();
                        int iPackQty = int.Parse(row["packqty"].ToString());
                        int iBowlPackQty = int.Parse(row["bowlpackqty"].ToString());
                        double iBuyp = double.Parse(row["buyprice"].ToString());
                        double iBasep = double.Parse(row["saleprice"].ToString());
                        double iBaseBasep = double.Parse(row["baseprice"].ToString());
                        nTaxYn = int.Parse(row["tax_yn"].ToString());
                        nScode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());

                        if (nScode == -1 || nScode == 0)
                        {
                            AddLog((i + 1).ToString() + Properties.Resources.Str04730);
                            wait.Close();
                            return false;
                        }

                        double iBoxQty = 0;
                        double iBowlQty = 0;
                        double iPce = 0;
                                                
                        if (cmbQty.SelectedIndex > 0)
                        {
                            var tmpObj = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbQty.SelectedIndex]);
                            var v = tmpObj.ToString();
                            if (v != "")
                                iQty = v.ConvertToDouble();
                        }

                        if (GVar.IsBowlUse)
                        {
                            GMod.CalculateQtyToBox(iQty, iPackQty, iBowlPackQty, out iBoxQty, out iBowlQty, out iPce);
                        }
                        else
                        {
                            GMod.CalculateQtyToBox(iQty, iPackQty, out iBoxQty, out iPce);
                        }

                        // The same set scaling as in the invoice path: the box split used the
                        // sheet quantity, and qty holds the child total.
                        if (nProdSetCnt > 0 && GVar.ConfigDB.ProductSetType == 0 && m_bizMode == BizMode.SALE)
                        {
                            iQty = iQty * iPceQty;
                        }

                        TaxType taxType = (TaxType)nTaxYn;
                        TaxCalculateType vatType = (TaxCalculateType)nVatYn;

                        double iCost = iMk_total;

                        double iSalep = 0;
                        double iTax = 0;
                        double iCostVat = 0;
                        double iBoxp = 0;
                        double iDc = 0;

                        if( iCost != 0)
                        {
                            if(iQty != 0)
                            {
                                FnPrice.GetPriceAmtVatByTotal(iCost, iQty, taxType, vatType, out iSalep, out iTax, out iCostVat);

                                if (GVar.ConfigDB.AddonBoxPrice)
                                {
                                    if (iPackQty > 0)
                                    {
                                        iBoxp = Math.Round(iSalep * iPackQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                                    }
                                    else
                                    {
                                        iBoxp = iSalep;
                                    }
                                }
                            }
                            else
                            {
                                iCost = 0;
                            }                            
                        }



                        m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);

                        m_dtRowDet["tempmidx"] = nMasterIndex;
                        m_dtRowDet["pname"] = sPname;
                        m_dtRowDet["pnorm"] = sPnorm;
                        m_dtRowDet["scode"] = nScode;
                        m_dtRowDet["seq"] = nSeqIndex;                            
                        nSeqIndex++;

                        m_dtRowDet["pcode"] = nPcode;
                        if (vatType == TaxCalculateType.ZERO_TAX && taxType == TaxType.NORMAL_TAX)
                        {
                            m_dtRowDet["tax_type"] = TaxType.ZERO_TAX;
                        }
                        else
                        {
                            m_dtRowDet["tax_type"] = taxType;
                        }
                        m_dtRowDet["box_qty"] = iBoxQty;
                        m_dtRowDet["bowl_qty"] = iBowlQty;
                        m_dtRowDet["pce_qty"] = iPce;
                        m_dtRowDet["qty"] = iQty;
                        m_dtRowDet["price"] = iSalep;
                        m_dtRowDet["sup_amt"] = iTax;
                        m_dtRowDet["vat"] = iCostVat;
                        m_dtRowDet["dc"] = iDc;
                        m_dtRowDet["tot_amt"] = iCost;
                        m_dtRowDet["remarks"] = string.Empty;
                        m_dtRowDet["gcode"] = nGcode;
                        m_dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
                        m_dtRowDet["data_updater"] = GVar.LoginUser.UserCode;
                        m_dtRowDet["charge_code"] = nEmpCode;
                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            m_dtRowDet["box_price"] = iBoxp;
                        }

                        //open market sale_mk
                        m_dtRowMk = m_dbMst.GetNewRow(m_dtTableMk);

                        m_dtRowMk["tempmidx"] = nMasterIndex;
                        m_dtRowMk["seq"] = m_dtRowDet["seq"];
                        m_dtRowMk["mk_site"] = sMk_site;
                        m_dtRowMk["mk_pname"] = sMk_pname;
                        m_dtRowMk["mk_opname"] = sMk_opname;
                        if (chkAddProd.IsChecked == true)
                        {
                            m_dtRowDet["addprod"] = sAddProd;
                        }                        
                        m_dtRowMk["mk_ordtime"] = sComm_StartDTime;
                        if (sComm_Paydate != "")
                        {
                            m_dtRowMk["mk_paytime"] = sComm_Paydate;
                        }
                        if (sComm_ColDate != "")
                        {
                            m_dtRowMk["mk_coltime"] = sComm_ColDate;
                        }
                        m_dtRowMk["mk_qnt"] = iMk_qnt;
                        m_dtRowMk["mk_total"] = iMk_total;
                        m_dtRowMk["mk_buyid"] = sMk_buyid;
                        m_dtRowMk["mk_buyname"] = sMk_buyname;
                        m_dtRowMk["mk_buytelno"] = sMk_buytelno;
                        m_dtRowMk["mk_buyhpno"] = sMk_buyhpno;
                        m_dtRowMk["mk_receivname"] = sMk_receivname;
                        m_dtRowMk["mk_receivtelno"] = sMk_receivtelno;
                        m_dtRowMk["mk_receivhpno"] = sMk_receivhpno;
                        m_dtRowMk["mk_deltype"] = sMk_deltype;
                        m_dtRowMk["mk_delprice"] = iMk_delprice;
                        m_dtRowMk["mk_delzip"] = sMk_delzip;
                        m_dtRowMk["mk_deladdr"] = sMk_deladdr;
                        m_dtRowMk["mk_delmsg"] = sMk_delmsg;
                        m_dtRowMk["mk_delname"] = sMk_delname;
                        m_dtRowMk["mk_invoice"] = sMk_invoice;
                        m_dtRowMk["mk_caution"] = sMk_caution;
                        m_dtRowMk["mk_ordno"] = sMk_ordno;
                        m_dtRowMk["mk_pcode"] = sMk_pcode;
                        m_dtRowMk["mk_sitecode"] = sMk_sitecode;
                        m_dtRowMk["mk_siteordno"] = sMk_siteordno;
                        m_dtRowMk["mk_sitepcode"] = sMk_sitepcode;
                        m_dtRowMk["mk_add"] = sMk_add;
                        m_dtRowMk["mk_opprice"] = iMk_opprice;
                        m_dtRowMk["mk_addprice"] = iMk_addprice;
                        m_dtRowMk["mk_price"] = iMk_price;
                        m_dtRowMk["mk_amount"] = iMk_amount;
                        if (chkAddProd.IsChecked == true)
                        {
                            // cost_self is taken from the purchase price for the product and
                            // office. For set children, nPcode has already become the child code.
                            SaleDetTable dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);
                            m_dtRowDet["cost_self"] = dbDet.selectBuyprice(nPcode, ocode);
                        }                            

                    }
                    
                }

               
            }

            wait.Close();

            return true;
        }

        /// <summary>
        /// Resets the master staging table to an empty result of the master query.
        /// </summary>
        private bool LoadMaster()
        {
            // MasterIndex 0 means the query matches no existing master. It loads only an empty
            // table carrying the sale_m schema plus the extra tempmidx and mk_invoice columns used
            // for in-memory grouping.
            MasterIndex = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("select s.*");
            // The employee joins supply the creator and updater name columns that NewMaster fills.
            // tempmidx 0 gives the table a numeric column for grouping.
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name, 0 AS tempmidx");

            // The empty mk_invoice column exists only in invoice mode, which is why
            // NewMaster_Invoice must run only after LoadMaster was called with the option on.
            if(chkInvoiceGroup.IsChecked == true)
            {
                sb.Append(", '' AS mk_invoice");
            }

            sb.AppendFormat(" from {0} AS s", MST_TABLE_NAME);
            sb.Append(" inner join employees AS e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees AS e2 on s.data_creator=e2.code");
            sb.AppendFormat(" where s.midx={0}", MasterIndex);

            string sSql = sb.ToString();
            // The previous table is disposed, so a new attempt starts with no staged masters.
            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }
            m_dtTableMst = GVar.Db.GetDataTable(sSql);

            return true;
        }

        /// <summary>
        /// Finds the staged master for a customer and deal date, or creates one. It returns that
        /// master's temporary index and the seq for the next detail.
        /// </summary>
        private void NewMaster(int _ccode, string _dealdate, int _ocode, ref int masterIndex, ref int seq)
        {
            // tempmidx numbering starts at 1 for each load, because LoadMaster, LoadDetail and
            // LoadMk reset MasterIndex to 0.
            if (MasterIndex <= 0)
            {
                MasterIndex = 1;
            }
            // The date-only deal date string is compared as text, so both sides must use the
            // yyyy-MM-dd form produced by the caller.
            DataRow[] rows = m_dtTableMst.Select(" ccode = " + _ccode.ToString() + " AND dealdate = '" + _dealdate + "'");
            if (rows.Length == 0)
            {
                // Fresh helpers are made for each new master, and the import uses whichever were
                // made last.
                m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
                m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);
                m_dbMk = new SaleOpenMarketTable(GVar.Db, m_bizMode);

                m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);

                m_dtRowMst["dealdate"] = _dealdate;
                m_dtRowMst["ocode"] = _ocode;
                // Marks the record as coming from this Excel import.
                m_dtRowMst["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
                m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
                m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
                m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;
                // A customer code of 0 or less leaves ccode unset on the master.
                if (_ccode > 0)
                {
                    m_dtRowMst["ccode"] = _ccode;
                }
                m_dtRowMst["tempmidx"] = MasterIndex;

                // For example, the first new master gets 1, and MasterIndex moves to 2 for the
                // next one.
                masterIndex = MasterIndex;
                MasterIndex++;
                seq = 1;
            }
            else
            {
                // If no detail was staged under the reused master, seq keeps the value the caller
                // passed in, which is 0.
                masterIndex = GMod.ConvertToInt(rows[0]["tempmidx"].ToString());

                DataRow[] rows2 = m_dtTableDet.Select(" tempmidx = " + masterIndex.ToString());

                // When an existing master is reused, seq continues after the details already
                // staged under it. For example, 2 staged details make the next seq 3.
                if (rows2.Length != 0)
                {
                    seq = (rows2.Length) + 1;
                }
            }

            // AcceptChanges marks the new master row as unchanged. DataImport then inserts rows
            // explicitly by iterating the table rather than through a DataAdapter update.
            m_dtRowMst.AcceptChanges();
        }

        /// <summary>
        /// Same as NewMaster, but a master is also keyed by invoice number, so one customer's rows
        /// on one day split into one master per invoice.
        /// </summary>
        private void NewMaster_Invoice(int _ccode, string _dealdate, int _ocode, string _sMk_invoice, ref int masterIndex, ref int seq)
        {
            if (MasterIndex <= 0)
            {
                MasterIndex = 1;
            }
            // The invoice number is quoted with doubled single quotes because DataTable.Select
            // uses its own expression syntax. A null invoice is treated as empty.
            DataRow[] rows = m_dtTableMst.Select(" ccode = " + _ccode.ToString() + " AND dealdate = '" + _dealdate + "'" + " AND mk_invoice = '" + (_sMk_invoice ?? string.Empty).Replace("'", "''") + "'");
            if (rows.Length == 0)
            {
                // The market helper is not recreated here, and the invoice import never uses it.
                m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
                m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);

                m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);

                m_dtRowMst["dealdate"] = _dealdate;
                m_dtRowMst["ocode"] = _ocode;
                m_dtRowMst["input_type"] = DataInputPath.BRAMEZA_EXCEL;
                m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
                m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
                m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
                m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;
                if (_ccode > 0)
                {
                    m_dtRowMst["ccode"] = _ccode;
                }
                m_dtRowMst["tempmidx"] = MasterIndex;
                // Stored so that later rows with the same invoice find this master.
                m_dtRowMst["mk_invoice"] = _sMk_invoice;

                masterIndex = MasterIndex;
                MasterIndex++;
                seq = 1;
            }
            else
            {
                masterIndex = GMod.ConvertToInt(rows[0]["tempmidx"].ToString());

                DataRow[] rows2 = m_dtTableDet.Select(" tempmidx = " + masterIndex.ToString());

                if (rows2.Length != 0)
                {
                    seq = (rows2.Length) + 1;
                }
            }

            m_dtRowMst.AcceptChanges();
        }

        /// <summary>
        /// Resets the detail staging table to an empty result of the detail query, plus placeholder
        /// columns used during staging and import.
        /// </summary>
        private bool LoadDetail()
        {
            MasterIndex = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("select s.*, 0 AS special_price_yn, 0 AS tempmidx, '' as addprod");
            if (chkInvoiceGroup.IsChecked == true)
            {
                // addprod_group and addprod_qty carry the add-on product code and quantity that
                // DataImport_Invoice places on the rows it passes to InsertAddProd_Invoice.
                sb.Append(", '' AS addprod_group, 0 AS addprod_qty");
            }
            sb.AppendFormat(" from {0} AS s", DET_TABLE_NAME);
            sb.AppendFormat(" where s.midx={0}", MasterIndex);
            string sSql = sb.ToString();
            if (m_dtTableDet != null)
            {
                m_dtTableDet = null;
            }
            m_dtTableDet = GVar.Db.GetDataTable(sSql);
            return true;
        }

        /// <summary>
        /// Resets the market staging table in the same way. Its tempmidx and seq columns let each
        /// market row be matched to its detail.
        /// </summary>
        private bool LoadMk()
        {
            MasterIndex = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("select mk.*, 0 AS tempmidx, 0 AS seq ");
            sb.AppendFormat(" from {0} AS mk", MK_TABLE_NAME);
            sb.AppendFormat(" where mk.midx={0}", MasterIndex);
            string sSql = sb.ToString();
            if (m_dtTableMk != null)
            {
                m_dtTableMk = null;
            }
            m_dtTableMk = GVar.Db.GetDataTable(sSql);
            return true;
        }

        /// <summary>
        /// Writes the staged rows. For each master it validates and inserts the master and takes
        /// its new midx. It then handles each detail in turn: validation, insert, its market row,
        /// an optional special price and a log line. Add-on products follow each master's details.
        /// The first failure closes the progress dialog and returns false.
        /// </summary>
        private bool DataImport()
        {
            int nCount = 0;

            //ProgressDialog
            double maximum = double.Parse(m_dtTableDet.Rows.Count.ToString());
            ProgressDialog wait = new ProgressDialog();
            String sWating = string.Empty;
            if (m_bizMode == BizMode.BUY)
                sWating = Properties.Resources.Str01035;
            else
                sWating = Properties.Resources.Str01036;
            wait.Show(Owner, sWating + Properties.Resources.Str04414, maximum);

            int nTempMidx = 0;

            if (m_dtTableMst.Rows.Count > 0)
            {
                // Masters are written in staging order, which is the order they were first met in
                // the sheet.
                foreach (DataRow row in m_dtTableMst.Rows)
                {
                    nTempMidx = GMod.ConvertToInt(row["tempmidx"].ToString());

                    if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, row))
                    {
                        if (m_dbMst.LastInvalidErrMessage != string.Empty)
                        {
                            System.Windows.MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                        }
                        wait.Close();
                        return false;
                    }

                    if (!m_dbMst.InsertRow(row, true))
                    {
                        wait.Close();
                        return false;
                    }

                    // midx is assigned by InsertRow. Details found by tempmidx are then re-pointed
                    // to this real key before they are inserted.
                    MasterIndex = (int)row["midx"];

                    DataRow[] rows = m_dtTableDet.Select(" tempmidx = " + nTempMidx.ToString());
                    foreach (DataRow row2 in rows)
                    {
                        wait.Increase();

                        if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, row2))
                        {
                            if (m_dbDet.LastInvalidErrMessage != string.Empty)
                            {
                                System.Windows.MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                            }
                            wait.Close();
                            return false;
                        }

                        // Set after validation, replacing the temporary grouping with the real
                        // master key.
                        row2["midx"] = MasterIndex;
                        

                        if (m_dbDet.InsertRow(row2, row, true, false))//disableMstInsert을 false 처리해 master에 영향을 줌, true는 영향없음
                        {
                            //Sales_mk Insert시 midx 업데이트
                            DataRow[] rowMk;
                            // The detail's tempmidx and seq pair identifies its sale_mk row.
                            // Rows[0] assumes exactly one was staged for it.
                            rowMk = m_dtTableMk.Select(" tempmidx = " + nTempMidx.ToString() + " AND seq = " + int.Parse(row2["seq"].ToString()));
                            rowMk[0]["midx"] = row2["midx"];
                            rowMk[0]["seq"] = row2["seq"];
                            if(m_dbMk.InsertRow(rowMk[0], row, true, false) == true)
                            {
                                if (m_dbMk.IsValidInput(SaveMode.ADDNEW, rowMk[0]) == false)
                                {
                                    if (m_dbMk.LastInvalidErrMessage != string.Empty)
                                    {
                                        System.Windows.MessageBox.Show(m_dbMk.LastInvalidErrMessage);
                                    }
                                    else
                                    {
                                        System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                                    }
                                    wait.Close();
                                    return false;
                                }
                            }

                            //가격을 특별단가로 저장
                            if(GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin")
                            {
                                if (GVar.ConfigDB.OptUseSpecialPrice && int.Parse(row2["special_price_yn"].ToString()) == 1)
                                {
                                    // With AddonMarsaYn on, a price of 0 is not saved as a special
                                    // price.
                                    if (GVar.ConfigDB.AddonMarsaYn)
                                    {
                                        if (double.Parse(row2["price"].ToString()) != 0)
                                        {//마스는 단가가 0원인건 들어옴
                                            SpecialpriceTable.SaveSpecialPrice(GVar.Db, double.Parse(row2["price"].ToString()), int.Parse(row2["pcode"].ToString()), int.Parse(row["ccode"].ToString()), m_bizMode);
                                        }
                                    }
                                    else
                                    {
                                        SpecialpriceTable.SaveSpecialPrice(GVar.Db, double.Parse(row2["price"].ToString()), int.Parse(row2["pcode"].ToString()), int.Parse(row["ccode"].ToString()), m_bizMode);
                                    }

                                }
                            }
                        }
                        else
                        {
                            wait.Close();
                            return false;
                        }

                        // The midx and seq logged here are the ones the insert used.
                        int iMidx = MasterIndex;
                        // Each line written to the import log holds midx, seq and the creation
                        // time. SaleDataDelete reads these fields back to remove the same entries.
                        AddTextLog(iMidx.ToString(), row2["seq"].ToString(), row2["data_created"].ToString());

                        ++nCount;
                    }
                    // Details with an add-on name are first copied into a clone of the table,
                    // because InsertAddProd overwrites fields of the row it receives and the
                    // staged rows must stay as they are.
                    if (chkAddProd.IsChecked == true)
                    {
                        DataTable tempDT = null;

                        tempDT = m_dtTableDet.Clone();

                        foreach (DataRow row3 in rows)
                        {
                            if (row3["addprod"].ToString() != "")
                            {
                                DataRow newRow3 = tempDT.NewRow();
                                newRow3.ItemArray = row3.ItemArray;
                                tempDT.Rows.Add(newRow3);
                            }
                        }
                        if (tempDT != null && tempDT.Rows.Count > 0)
                        {
                            foreach (DataRow row5 in tempDT.Rows)
                            {
                                // The master's real index and its row are passed, so each add-on
                                // is inserted under the same master.
                                InsertAddProd(MasterIndex, row5["addprod"].ToString(), row, row5);
                            }
                        }
                    }
                }
            }


            wait.Close();
            // The count is of details written, not of masters or add-on rows.
            AddLog(nCount.ToString() + Properties.Resources.Str04422);
            return true;
        }

        /// <summary>
        /// Writes the staged rows for invoice grouping. Masters and details are written as in
        /// DataImport, but no market rows are inserted. After each master's details, its add-on
        /// products are found from a product set that contains all of them.
        /// </summary>
        private bool DataImport_Invoice()
        {
            int nCount = 0;
            int nRowCount = 0;

            string sSql = string.Empty;
            string sAddProdSql = string.Empty;
            string sAddProdStr = string.Empty;
            string sInPcodeStr = string.Empty;
            System.Data.DataTable addProdGroupTable = null;

            //ProgressDialog
            double maximum = double.Parse(m_dtTableDet.Rows.Count.ToString());
            ProgressDialog wait = new ProgressDialog();
            String sWating = string.Empty;
            if (m_bizMode == BizMode.BUY)
                sWating = Properties.Resources.Str01035;
            else
                sWating = Properties.Resources.Str01036;
            wait.Show(Owner, sWating + Properties.Resources.Str04414, maximum);

            int nTempMidx = 0;

            if (m_dtTableMst.Rows.Count > 0)
            {
                foreach (DataRow row in m_dtTableMst.Rows)
                {
                    nTempMidx = GMod.ConvertToInt(row["tempmidx"].ToString());

                    if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, row))
                    {
                        if (m_dbMst.LastInvalidErrMessage != string.Empty)
                        {
                            System.Windows.MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                        }
                        wait.Close();
                        return false;
                    }

                    if (!m_dbMst.InsertRow(row, true))
                    {
                        wait.Close();
                        return false;
                    }

                    MasterIndex = (int)row["midx"];

                    DataRow[] rows = m_dtTableDet.Select(" tempmidx = " + nTempMidx.ToString());
                    // The detail count feeds the HAVING test in the set query below.
                    nRowCount = rows.Length;
                    foreach (DataRow row2 in rows)
                    {
                        wait.Increase();

                        if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, row2))
                        {
                            if (m_dbDet.LastInvalidErrMessage != string.Empty)
                            {
                                System.Windows.MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                            }
                            wait.Close();
                            return false;
                        }

                        row2["midx"] = MasterIndex;
                       

                        if (m_dbDet.InsertRow(row2, row, true, false))
                        {
                            //가격을 특별단가로 저장
                            if(GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin")
                            {
                                if (GVar.ConfigDB.OptUseSpecialPrice && int.Parse(row2["special_price_yn"].ToString()) == 1)
                                {
                                    if (GVar.ConfigDB.AddonMarsaYn)
                                    {
                                        if (double.Parse(row2["price"].ToString()) != 0)
                                        {//마스는 단가가 0원인건 들어옴
                                            SpecialpriceTable.SaveSpecialPrice(GVar.Db, double.Parse(row2["price"].ToString()), int.Parse(row2["pcode"].ToString()), int.Parse(row["ccode"].ToString()), m_bizMode);
                                        }
                                    }
                                    else
                                    {
                                        SpecialpriceTable.SaveSpecialPrice(GVar.Db, double.Parse(row2["price"].ToString()), int.Parse(row2["pcode"].ToString()), int.Parse(row["ccode"].ToString()), m_bizMode);
                                    }

                                }
                            }
                        }
                        else
                        {
                            wait.Close();
                            return false;
                        }

                        int iMidx = MasterIndex;
                        AddTextLog(iMidx.ToString(), row2["seq"].ToString(), row2["data_created"].ToString());

                        ++nCount;
                    }
                    // Finds a parent set whose children include every imported product of this
                    // invoice. The HAVING COUNT(*) equal to the row count enforces that all of
                    // them match. Parents with extra children outside category 7 are excluded, and
                    // the rest of that parent's children become the add-on products.
                    if (nRowCount > 0)
                    {
                        addProdGroupTable = null;

                        sSql = string.Empty;

                        sAddProdStr = string.Empty;
                        sAddProdSql = string.Empty;

                        sInPcodeStr = string.Empty;

                        // For example, details with codes 101 and 102 give two parent queries
                        // joined by UNION ALL and the list 101,102. A parent appears once per
                        // child query it matches, so a parent containing both appears twice, equal
                        // to the count of 2.
                        foreach (DataRow row3 in rows)
                        {
                            if(sAddProdSql == "")
                            {
                                sAddProdSql = " SELECT a.parent_pcode FROM product_set AS a";
                                sAddProdSql += " WHERE";
                                sAddProdSql += " a.child_pcode =" + row3["pcode"].ToString();
                                sAddProdSql += " GROUP BY a.parent_pcode";
                            }
                            else
                            {
                                sAddProdSql += " UNION ALL";
                                sAddProdSql += " SELECT a.parent_pcode FROM product_set AS a";
                                sAddProdSql += " WHERE";
                                sAddProdSql += " a.child_pcode =" + row3["pcode"].ToString();
                                sAddProdSql += " GROUP BY a.parent_pcode";
                            }

                            // The comma list is used in the NOT IN tests, so the invoice's own
                            // products are never added again as add-ons.
                            if(sInPcodeStr == "")
                            {
                                sInPcodeStr = row3["pcode"].ToString();                                
                            }
                            else
                            {
                                sInPcodeStr = sInPcodeStr + "," + row3["pcode"].ToString();
                            }
                        }
                        sSql = "SELECT a.parent_pcode FROM product_set AS a";
                        sSql += " INNER JOIN";
                        sSql += " (SELECT a.parent_pcode FROM";
                        sSql += " (";
                        sSql += sAddProdSql;
                        sSql += " ) AS a";
                        sSql += " GROUP BY a.parent_pcode";
                        sSql += " HAVING COUNT(*) = " + nRowCount.ToString();
                        sSql += " ) AS b ON a.parent_pcode = b.parent_pcode";
                        sSql += " INNER JOIN product_m AS p ON a.child_pcode = p.code";
                        sSql += " WHERE";
                        sSql += " a.child_pcode NOT IN (" + sInPcodeStr + ")";
                        sSql += " AND a.parent_pcode NOT IN";
                        sSql += " (SELECT a.parent_pcode FROM product_set AS a";
                        sSql += " INNER JOIN";
                        sSql += " (SELECT a.parent_pcode FROM";
                        sSql += " (";
                        sSql += sAddProdSql;
                        sSql += " ) AS a";
                        sSql += " GROUP BY a.parent_pcode";
                        sSql += " HAVING COUNT(*) = " + nRowCount.ToString();
                        sSql += " ) AS b ON a.parent_pcode = b.parent_pcode";
                        // For example, parent P with children 101, 102 and a category 7 child
                        // qualifies. A parent that also has child 103 in another category is
                        // excluded.
                        sSql += " INNER JOIN product_m AS p ON a.child_pcode = p.code AND p.prod_cate_code2 <> 7";
                        sSql += " WHERE";
                        sSql += " a.child_pcode NOT IN (" + sInPcodeStr + ")";
                        sSql += " GROUP BY a.parent_pcode)";
                        sSql += " GROUP BY a.parent_pcode";
                        addProdGroupTable = GVar.Db.GetDataTable(sSql, true, false);
                        if (addProdGroupTable != null && addProdGroupTable.Rows.Count > 0)
                        {
                            // When several parents qualify, the first row returned is used. The
                            // query has no ORDER BY, so which parent that is is not fixed by the
                            // query.
                            sAddProdStr = addProdGroupTable.Rows[0]["parent_pcode"].ToString();
                        }
                        // When no set matches, the user is asked to create one from the invoice's
                        // product codes. Cancelling the dialog leaves the invoice without add-on
                        // products.
                        if(sAddProdStr == "")
                        {
                            // The set window is opened to add a new set seeded with the invoice's
                            // product codes. Its returned code becomes the parent.
                            ProductSetSaveWindow productSetWin = new ProductSetSaveWindow(SaveMode.ADDNEW, 1, sInPcodeStr);
                            productSetWin.Owner = Owner;
                            productSetWin.IsShowContinue = false;

                            bool? dialogResult = productSetWin.ShowDialog();
                            if (dialogResult.HasValue)
                            {
                                if (dialogResult == true)
                                {
                                    // The returned code is placed straight into the text of the
                                    // next query.
                                    sAddProdStr = productSetWin.sRetrunCode;
                                }
                            }
                        }
                        if(sAddProdStr != "")
                        {
                            addProdGroupTable = null;

                            // Only children in category 7 are taken as add-on products, ordered by
                            // code.
                            sSql = "SELECT p.code, a.child_qty FROM product_set AS a";
                            sSql += " INNER JOIN product_m AS p ON a.child_pcode = p.code AND p.prod_cate_code2 = 7";
                            sSql += " WHERE";
                            sSql += " a.parent_pcode = " + sAddProdStr;
                            sSql += " ORDER BY p.code";
                            addProdGroupTable = GVar.Db.GetDataTable(sSql, true, false);
                            if (addProdGroupTable != null && addProdGroupTable.Rows.Count > 0)
                            {
                                DataTable tempDT = null;

                                // The clone gives each add-on its own row, so the staged details
                                // are not changed.
                                tempDT = m_dtTableDet.Clone();

                                foreach (DataRow row4 in addProdGroupTable.Rows)
                                {
                                    DataRow newRow3 = tempDT.NewRow();
                                    // Add-on detail rows are copied from the invoice's first
                                    // detail row, so they inherit its market fields and midx. Only
                                    // the product code and quantity come from the set.
                                    newRow3.ItemArray = rows[0].ItemArray;
                                    // The child's product code and child_qty are carried as text
                                    // and parsed by InsertAddProd_Invoice.
                                    newRow3["addprod_group"] = row4["code"].ToString();
                                    newRow3["addprod_qty"] = row4["child_qty"].ToString();
                                    tempDT.Rows.Add(newRow3);
                                }
                                if (tempDT != null && tempDT.Rows.Count > 0)
                                {
                                    foreach (DataRow row5 in tempDT.Rows)
                                    {
                                        InsertAddProd_Invoice(MasterIndex, row, row5);
                                    }
                                }
                            }
                        }
                        
                    }
                }
            }


            wait.Close();
            // The count is of imported details only; add-on rows are not counted.
            AddLog(nCount.ToString() + Properties.Resources.Str04422);
            return true;
        }

        /// <summary>
        /// Saves m_dtRowMst after the permission, closing, credit and input checks, then sets the
        /// new midx on the first staged detail.
        /// </summary>
        private bool InsertMaster()
        {
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);  // 해당 거래처에 대한 저장 권한이 없습니다.
                return false;
            }

            //유효성 체크
            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            // An amount of 0 checks the stored balance against the limit by itself.
            if (m_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(m_dtRowCust, (double)m_dtRowCust["cur_baln"], 0))
            {
                return false;
            }

            
            if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            if (!m_dbMst.InsertRow(m_dtRowMst, true))
            {
                return false;
            }
            
            // InsertRow fills midx on the row, and the value is read back here.
            MasterIndex = (int)m_dtRowMst["midx"];

            // Only the first staged detail row receives the new midx.
            m_dtTableDet.Rows[0]["midx"] = MasterIndex;

            return true;
        }
        #endregion

        /// <summary>
        /// Opens the import cancel window for the current mode as a modal dialog.
        /// </summary>
        private void btnImpCancle_Click(object sender, RoutedEventArgs e)
        {
            SaleImportCancelWindow win = new SaleImportCancelWindow(m_bizMode, true);
            win.Owner = Window.GetWindow(this);
            win.ShowDialog();            
        }

        /// <summary>
        /// Builds the log file name for this import and creates the log folder when it is missing.
        /// </summary>
        private void LogFileEdit()
        {
            string sXmlFileName = string.Empty;
            string sDir = string.Empty;

            if (m_nLogFileff == -1)
            {
                // The folder sits under the process's current directory, which can differ from the
                // program's own folder.
                sDir = Directory.GetCurrentDirectory() + "\\DBS\\오픈마켓엑셀가져오기_로그";

                if (!Directory.Exists(sDir))
                {
                    Directory.CreateDirectory(sDir);
                }

                if (txtPath.Text.Length > 0)
                {
                    // The log file name has the form <bizMode>_<yyMMdd_HHmmss>_<sheet file name
                    // without extension>.log, written under DBS\오픈마켓엑셀가져오기_로그 in the current
                    // directory.
                    sXmlFileName = txtPath.Text.Substring(txtPath.Text.LastIndexOf("\\") + 1, txtPath.Text.Length - txtPath.Text.LastIndexOf("\\") - 1);
                    // For example, a workbook named orders.xlsx gives the name part orders.
                    sXmlFileName = sXmlFileName.Substring(0, sXmlFileName.LastIndexOf("."));

                    // m_nLogFileff is never changed from -1 in this class, so a new log name is
                    // created for every import.
                    m_sLogFileName = sDir + "\\" + ((int)m_bizMode).ToString() + "_" + DateTime.Now.ToString("yyMMdd_HHmmss_") + sXmlFileName + ".log";
                }
            }

        }

        /// <summary>
        /// Appends one line per imported detail. For example, midx 57 and seq 2 give a line
        /// starting "57;2;". data_created is read after the insert, so it holds whatever the insert
        /// or the row defaults put there.
        /// </summary>
        private void AddTextLog(string midx, string seq, string data_created)
        {
            // data_created must parse as a date. It is stored to the minute as yyMMddHHmm.
            System.IO.File.AppendAllText(m_sLogFileName, midx + ";" + seq + ";" + DateTime.Parse(data_created).ToString("yyMMddHHmm") + Environment.NewLine);
        }

        /// <summary>
        /// Removes the details listed in an import log file the user picks. Each line's midx and
        /// seq are checked against sale_d, and then the user confirms. Each listed detail is then
        /// checked and deleted master by master, and DeleteEmptyMaster is called for every master
        /// processed.
        /// </summary>
        private void SaleDataDelete()
        {
            string sFilePath = string.Empty;

            try
            {
                Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
                
                fileDialog.DefaultExt = ".log";
                fileDialog.Filter = "LOG file|*.log;*.log";

                bool? res = fileDialog.ShowDialog();

                if (res == false || res == null)
                {
                    return;
                }

                if (!File.Exists(fileDialog.FileName))
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return;
                }

                sFilePath = fileDialog.FileName;

            }
            catch
            {
            }

            string[] lines = System.IO.File.ReadAllLines(sFilePath);

            Int32 nMidx = -1;
            Int32 nSeq = -1;
            string sDataCreated = string.Empty;
            // The collections are cleared, so entries from an earlier file are not processed
            // again.
            dic.Clear();
            masterKey.Clear();

            if (lines.Length > 0)
            {
                ProgressDialog wait = new ProgressDialog();
                String sWating = string.Empty;
                if (m_bizMode == BizMode.BUY)
                    sWating = Properties.Resources.Str01035;
                else
                    sWating = Properties.Resources.Str01036;

                foreach (string line in lines)
                {
                    // A line such as "57;2;..." splits into midx, seq and the logged time.
                    string[] lineField = line.Split(';');

                    // A line with fewer than three fields shows a message and is skipped, and the
                    // remaining lines are still read.
                    if (lineField.Length > 2)
                    {
                        nMidx = Int32.Parse(lineField[0].ToString());
                        nSeq = Int32.Parse(lineField[1].ToString());
                        sDataCreated = lineField[2].ToString();
                        readTextClass data = new readTextClass();
                        data.midx = nMidx;
                        data.seq = nSeq;
                        // The key joins midx and seq as text. Distinct pairs can still produce the
                        // same key, for example (1, 23) and (12, 3), but entries are stored by
                        // object, so Add does not reject them.
                        data.key = nMidx.ToString() + nSeq.ToString();
                        data.logtime = sDataCreated;
                        dic.Add(data, data.key);

                        //midx로 delete_at 넣을 자료 만들어둠(키값으로 중복 리스트 방지)
                        if(!masterKey.ContainsKey(nMidx.ToString()))
                        {
                            masterKey.Add(nMidx.ToString(), nMidx);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str04616);
                    }
                }

                //1. Midx /Seq  체크
                string sJoin = "";
                sJoin += " SELECT * FROM " + DET_TABLE_NAME + " WHERE";
                string sWheres = "";

                // The staging tables are loaded here only for their schemas and are then cleared.
                if (dic.Count > 0)
                {
                    LoadMaster();
                    LoadDetail();
                    LoadMk();

                    m_dtTableMst.Clear();
                    m_dtTableDet.Clear();

                    //키값으로 중복 리스트 방지
                    foreach(var m in masterKey)
                    {
                        // One master row is staged per distinct midx. Only midx is set, because
                        // the deletion uses it alone.
                        m_dbMst = new SaleMstTable(GVar.Db, m_bizMode);
                        m_dbDet = new SaleDetTable(GVar.Db, m_bizMode);

                        m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);
                        m_dtRowMst["midx"] = m.Value;

                        m_dtRowMst.AcceptChanges();
                    }

                    // Each pair is checked with its own query before any row is deleted.
                    foreach (var v in dic)
                    {
                        sWheres = " midx = " + v.Key.midx.ToString() + " AND seq = " + v.Key.seq.ToString();
                        // Deletion stops before any row is removed if any logged midx and seq pair
                        // no longer exists in sale_d.
                        if (!(GVar.Db.GetDataTable(sJoin + sWheres).Rows.Count > 0))
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str04617);
                            return;
                        }
                        // Each logged pair becomes a detail row holding only midx and seq.
                        m_dtRowDet = m_dbMst.GetNewRow(m_dtTableDet);
                        m_dtRowDet["midx"] = v.Key.midx;
                        m_dtRowDet["seq"] = v.Key.seq;

                    }
                    //2.메시지 창으로 확인 후 예 -> 삭제
                    if (m_dtTableMst.Rows.Count > 0)
                    {
                        if (MsgBox.ShowYesNo(Properties.Resources.Str04405) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                        // The progress maximum is the number of masters.
                        wait.Show(Owner, sWating + Properties.Resources.Str04610, m_dtTableMst.Rows.Count);

                        // Details are deleted master by master. Each must pass IsValidDelete
                        // first, and the first refusal or failed delete stops the rest.
                        foreach (DataRow row in m_dtTableMst.Rows)
                        {
                            //DB Delete 처리
                            int nmidx = int.Parse(row["midx"].ToString());
                            if (m_dtTableDet.Rows.Count > 0)
                            {
                                DataRow[] rows = m_dtTableDet.Select(" midx =" + nmidx.ToString());
                                if(rows.Length > 0)
                                {
                                    foreach (DataRow row2 in rows)
                                    {
                                        wait.Increase();

                                        if (!m_dbDet.IsValidDelete(nmidx.ToString(), row2["seq"].ToString()))
                                        {
                                            wait.Close();
                                            return;
                                        }

                                        if (!m_dbDet.DeleteRow(nmidx.ToString(), row2["seq"].ToString(), true))
                                        {
                                            wait.Close();
                                            return;
                                        }

                                    }
                                    //DELETE 체크 후 빈 MASTER 삭제
                                    m_dbMst.DeleteEmptyMaster(nmidx);
                                }

                            }
                        }
                    }

                    wait.Close();

                    // The reported count is of masters, not of deleted details.
                    int datacount = m_dtTableMst.Rows.Count;

                    MjLib.MsgBox.ShowInformation(datacount.ToString() + Properties.Resources.Str04732, GMod.GetApplicationProductName());
                }
            }
        }

        /// <summary>
        /// Opens the options window with this screen's settings, as a modal dialog.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            BramezaSaleImportPSOptionWindow win = new BramezaSaleImportPSOptionWindow(m_cfgForm, false, false);

            win.Owner = this.Owner;

            win.ShowDialog();
        }

        /// <summary>
        /// Asks the user to pick a product for an unmapped option text and saves the choice as a
        /// mapping. Returns -1 when nothing is picked.
        /// </summary>
        private Int32 SearchSyncProd(string _sMk_pname)
        {
            Int32 nPcode = -1;
            DataRow nDataRow = null;

            // The text is shown first, so the user knows which sheet value the pick will map.
            MjLib.MsgBox.ShowInformation("매핑할 상품명:" + _sMk_pname);

            // The PC setting chooses the short search window. bool.Parse accepts only True or
            // False text, ignoring case, and throws on anything else.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params cparams = new ProductFindWindow.Params("");
                cparams.IsAllowMultiSelect = false;
                cparams.IsAllowProdAddNew = false;
                cparams.MarsaProdTitle = "매핑할 상품명:" + _sMk_pname;
                cparams.Ocode = GVar.LoginUser.OfficeCode;
                nDataRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), cparams, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params cparams = new ProductInformalFindWindow.Params("");
                cparams.IsAllowMultiSelect = false;
                cparams.IsAllowProdAddNew = false;
                cparams.BramezaProdTitle = "매핑할 상품명:" + _sMk_pname;
                cparams.Ocode = GVar.LoginUser.OfficeCode;
                nDataRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), cparams, Window.GetWindow(this));
            }


            // A null row means nothing was picked, which leaves -1.
            if (nDataRow != null)
            {
                nPcode = int.Parse(nDataRow["code"].ToString());
            }

            if (nPcode != -1)
            {
                InsertImProdMapping(nPcode, _sMk_pname);
            }

            return nPcode;
        }

        /// <summary>
        /// Saves a mapping from option text to product, so later rows and imports resolve it
        /// without asking.
        /// </summary>
        private void InsertImProdMapping(int _iPcode, string _sMk_pname)
        {
            string strQuery = string.Empty;

            strQuery = "INSERT INTO `brameza_prod_sync` (`pcode`, `prodname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            // now() is left for the database to evaluate, and the text is escaped with
            // EscapeSqlValue.
            strQuery += string.Format("{0}, '{1}', {2}, '{3}', '{4}')", _iPcode, EscapeSqlValue(_sMk_pname), "now()", GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
            
            GVar.Db.ExecuteNonQuerySilent(strQuery);
        }

        /// <summary>
        /// Asks the user to pick a customer for an unmapped site name and saves the choice as a
        /// mapping. Returns -1 when nothing is picked.
        /// </summary>
        private Int32 SearchSyncCust(string _sMk_site)
        {
            Int32 nCcode = -1;
            System.Data.DataRow nDataRow = null;

            MjLib.MsgBox.ShowInformation("매핑할 판매사이트 :" + _sMk_site);

            CustomersFindWindow.Params cparams = new CustomersFindWindow.Params("");
            cparams.IsAllowMultiSelect = false;
            cparams.IsAllowAddNew = false;
            cparams.Ocode = GVar.LoginUser.OfficeCode;
            // The search runs in the current mode for the login office and does not allow adding a
            // customer.
            cparams.BizMode = m_bizMode;
            nDataRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), cparams, Window.GetWindow(this));

            if (nDataRow != null)
            {
                nCcode = int.Parse(nDataRow["code"].ToString());
            }

            if (nCcode != -1)
            {
                InsertImCustMapping(nCcode, _sMk_site);           
            }

            return nCcode;
        }

        /// <summary>
        /// Saves a mapping from site name to customer code, so later rows and imports resolve it
        /// without asking.
        /// </summary>
        private void InsertImCustMapping(int _iCcode, string _sMk_site)
        {
            string strQuery = string.Empty;

            strQuery = "INSERT INTO `brameza_cust_sync` (`ccode`, `custname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            strQuery += string.Format("{0}, '{1}', {2}, '{3}', '{4}')", _iCcode, EscapeSqlValue(_sMk_site), "now()", GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
            
            GVar.Db.ExecuteNonQuerySilent(strQuery);
        }

        /// <summary>
        /// Backslashes are doubled before quotes are doubled, so that a backslash in the data is
        /// not read as escaping the quote that follows it.
        /// </summary>
        private static string EscapeSqlValue(string _value)
        {
            if (_value == null)
            {
                return string.Empty;
            }
            // For example, a\'b becomes a\\''b, and null becomes an empty string.
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Stores the new state as "True" or "False" text, which InitControls compares on the next
        /// load.
        /// </summary>
        private void chkAddProd_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkAddProd", chkAddProd.IsChecked.ToString());

            SetAddProd();
        }


        /// <summary>
        /// Shows the add-on column field only while the option is on.
        /// </summary>
        private void SetAddProd()
        {
            if (chkAddProd.IsChecked == true)
            {
                pnlAddProd.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                pnlAddProd.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Works like the add-on option: stores the state, then applies it.
        /// </summary>
        private void chkInvoiceGroup_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkInvoiceGroup", chkInvoiceGroup.IsChecked.ToString());

            SetInvoiceGroup();
        }


        private void SetInvoiceGroup()
        {
            // Invoice grouping turns off and disables the add-on product and range options. This
            // makes an invoice-grouped import always cover every row.
            if (chkInvoiceGroup.IsChecked == true)
            {
                chkAddProd.IsChecked = false;
                chkAddProd.IsEnabled = false;
                m_cfgForm.SetValue("chkAddProd", chkAddProd.IsChecked.ToString());
                chkRange.IsChecked = false;
                chkRange.IsEnabled = false;
                lblMk_invoice.FontWeight = FontWeights.Bold;

                SetAddProd();
            }
            else
            {
                chkAddProd.IsEnabled = true;
                chkRange.IsEnabled = true;
                lblMk_invoice.FontWeight = FontWeights.Normal;
            }
        }

        /// <summary>
        /// Adds add-on products for one imported detail. The add-on name is resolved through the
        /// product mapping table to a set. Each qualifying child is priced for the customer on the
        /// deal date and inserted under the master passed in. Nothing happens when the name has no
        /// mapping.
        /// </summary>
        private void InsertAddProd(int _iMidx, string _sAddProd, DataRow _nMstRow, DataRow _nDetRow)
        {
            #region # private Parameters...
            string sSql = string.Empty;
            string sInPcodeStr = string.Empty;
            double iOrderQty = 0;
            double iQty = 0;
            double iBoxp = 0;
            double iPrice = 0;
            double iCost = 0;
            double iDc = 0;
            double iTax = 0;
            double iSupAmt = 0;
            double iBoxQty = 0;
            double iPce = 0;
            double iUnitPrice = 0;
            int nPackqty = 0;
            int nBowlPackqty = 0;
            double iBowlQty = 0;
            DataTable dt = null;
            DataTable dt3 = null;

            #endregion

            // Each add-on product is added at quantity 1 per child of the set matched by name.
            // Only children in product category 212 are used.
            iOrderQty = 1;
            //상품코드가 따로 없기때문에 상품명으로 판단된 코드



            sSql = "SELECT MAX(a.pcode) AS pcode FROM brameza_prod_sync AS a";
            sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += " WHERE";
            sSql += " a.prodname = '" + EscapeSqlValue(_sAddProd) + "'";
            sSql += " AND p.hidden = 0";
            // An empty result means the add-on name has no non-hidden mapping, and no add-on is
            // inserted.
            sInPcodeStr = GVar.Db.ExecuteScalar(sSql);

            if (sInPcodeStr != "")
            {
                #region # Query..
                // The customer row supplies vattype, ocode and the sale price list number used for
                // pricing.
                sSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no FROM customers AS a";
                sSql += " WHERE ";
                sSql += " a.code = " + _nMstRow["ccode"].ToString();
                dt3 = GVar.Db.GetDataTable(sSql);
                sSql = "SELECT";
                sSql += " p.name AS pname, p.norm AS pnorm, d.pcode, d.buyprice, d.saleprice, d.baseprice, a.child_qty, p.tax_yn, p.packqty, p.bowlpackqty";
                sSql += " FROM product_set AS a";
                sSql += " INNER JOIN product_m AS p ON a.child_pcode = p.code";
                sSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + _nMstRow["ocode"].ToString();
                sSql += " WHERE";
                sSql += " a.parent_pcode = " + sInPcodeStr;
                sSql += " AND p.prod_cate_code IN (212)";

                dt = GVar.Db.GetDataTable(sSql, true, true);
                #endregion
                if (dt == null)
                {
                    return;
                }

                if (dt.Rows.Count > 0)
                {

                    #region # Foreach..
                    // Rows[0] assumes the customer still exists.
                    TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(dt3.Rows[0]["vattype"]);
                    foreach (DataRow row in dt.Rows)
                    {
                        iPrice = 0;
                        iCost = 0;
                        iDc = 0;
                        iTax = 0;
                        iSupAmt = 0;
                        iBoxQty = 0;
                        iBowlQty = 0;
                        iPce = 0;
                        iUnitPrice = 0;
                        nPackqty = 0;
                        nBowlPackqty = 0;
                        iQty = iOrderQty;

                        // The first three prices from GetAllPrices are passed to GetCustPrice as
                        // its base prices.
                        double[] prices = ProductTable.GetAllPrices(GVar.Db, int.Parse(row["pcode"].ToString()), int.Parse(dt3.Rows[0]["ocode"].ToString()));
                        
                        // The customer price depends on the product, customer, office, deal date
                        // and price list number.
                        iPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(row["pcode"].ToString()), int.Parse(dt3.Rows[0]["code"].ToString()), BizMode.SALE, int.Parse(dt3.Rows[0]["ocode"].ToString()), (DateTime)_nMstRow["dealdate"], (int)dt3.Rows[0]["price_no"], prices[0], prices[1], prices[2], false, false, false);
                        iDc = 0;
                        // For example, quantity 1 at 3,000 with no discount gives 3,000.
                        iCost = (iQty * iPrice) - iDc;

                        TaxType taxType = (TaxType)Convert.ToSByte(row["tax_yn"]);   
                        FnPrice.GetPriceAmtVatByTotal(iCost, iQty, taxType, vatType, out iUnitPrice, out iSupAmt, out iTax);

                        nPackqty = int.Parse(row["packqty"].ToString());
                        nBowlPackqty = int.Parse(row["bowlpackqty"].ToString());                        

                        if (GVar.IsBowlUse)
                        {
                            GMod.CalculateQtyToBox(iQty, nPackqty, nBowlPackqty, out iBoxQty, out iBowlQty, out iPce);
                        }
                        else
                        {
                            GMod.CalculateQtyToBox(iQty, nPackqty, out iBoxQty, out iPce);
                        }

                        // The same detail row object is reused for each add-on. seq 0 is passed to
                        // InsertRow, which is expected to assign the next sequence number.
                        _nDetRow["seq"] = 0;
                        _nDetRow["pcode"] = row["pcode"];
                        _nDetRow["pname"] = row["pname"];
                        _nDetRow["pnorm"] = row["pnorm"];
                        _nDetRow["box_qty"] = iBoxQty;
                        _nDetRow["bowl_qty"] = iBowlQty;
                        _nDetRow["pce_qty"] = iPce;
                        _nDetRow["qty"] = iQty;
                        _nDetRow["price"] = iPrice;
                        _nDetRow["sup_amt"] = iSupAmt;
                        _nDetRow["vat"] = iTax;
                        _nDetRow["dc"] = iDc;
                        _nDetRow["tot_amt"] = iCost;
                        _nDetRow["tax_type"] = row["tax_yn"];

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            if (nPackqty > 0)
                            {
                                iBoxp = Math.Round(iPrice * nPackqty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                iBoxp = iPrice;
                            }
                            _nDetRow["box_price"] = iBoxp;
                        }

                        _nDetRow["cost_self"] = m_dbDet.selectBuyprice(int.Parse(row["pcode"].ToString()), int.Parse(_nMstRow["ocode"].ToString()));

                        // AcceptChanges comes before InsertRow, as with staged masters. The same
                        // row object is then overwritten for the next child.
                        _nDetRow.AcceptChanges();
                        m_dbDet.InsertRow(_nDetRow, _nMstRow, true, false);
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Adds one add-on product to an invoice master. Its product code and quantity were placed
        /// on the row by DataImport_Invoice. The product is priced for the customer on the deal
        /// date and inserted under the master passed in.
        /// </summary>
        private void InsertAddProd_Invoice(int _iMidx, DataRow _nMstRow, DataRow _nDetRow)
        {
            #region # private Parameters...
            string sSql = string.Empty;
            double iOrderQty = 0;
            double iQty = 0;
            double iBoxp = 0;
            double iPrice = 0;
            double iCost = 0;
            double iDc = 0;
            double iTax = 0;
            double iSupAmt = 0;
            double iBoxQty = 0;
            double iPce = 0;
            double iUnitPrice = 0;
            int nPackqty = 0;
            int nBowlPackqty = 0;
            double iBowlQty = 0;
            DataTable dt = null;
            DataTable dt3 = null;

            #endregion

            // The add-on quantity comes from the set's child_qty, copied onto the row in
            // DataImport_Invoice.
            iOrderQty = double.Parse(_nDetRow["addprod_qty"].ToString());

            sSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no FROM customers AS a";
            sSql += " WHERE ";
            sSql += " a.code = " + _nMstRow["ccode"].ToString();
            dt3 = GVar.Db.GetDataTable(sSql);

            sSql = "SELECT";
            sSql += " p.name AS pname, p.norm AS pnorm, d.pcode, d.buyprice, d.saleprice, d.baseprice, p.tax_yn, p.packqty, p.bowlpackqty";
            sSql += " FROM product_m AS p";
            sSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + _nMstRow["ocode"].ToString();
            sSql += " WHERE";
            sSql += " p.code = " + _nDetRow["addprod_group"].ToString();

            // An unknown code, or no product_d row for the office, gives no rows, and nothing is
            // inserted.
            dt = GVar.Db.GetDataTable(sSql, true, true);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count > 0)
            {

                #region # Foreach..
                TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(dt3.Rows[0]["vattype"]);
                foreach (DataRow row in dt.Rows)
                {
                    iPrice = 0;
                    iCost = 0;
                    iDc = 0;
                    iTax = 0;
                    iSupAmt = 0;
                    iBoxQty = 0;
                    iBowlQty = 0;
                    iPce = 0;
                    iUnitPrice = 0;
                    nPackqty = 0;
                    nBowlPackqty = 0;
                    iQty = iOrderQty;

                    double[] prices = ProductTable.GetAllPrices(GVar.Db, int.Parse(row["pcode"].ToString()), int.Parse(dt3.Rows[0]["ocode"].ToString()));

                    iPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(row["pcode"].ToString()), int.Parse(dt3.Rows[0]["code"].ToString()), BizMode.SALE, int.Parse(dt3.Rows[0]["ocode"].ToString()), (DateTime)_nMstRow["dealdate"], (int)dt3.Rows[0]["price_no"], prices[0], prices[1], prices[2], false, false, false);
                    iDc = 0;
                    // For example, child_qty 2 at 1,500 gives 3,000.
                    iCost = (iQty * iPrice) - iDc;

                    TaxType taxType = (TaxType)Convert.ToSByte(row["tax_yn"]);
                    FnPrice.GetPriceAmtVatByTotal(iCost, iQty, taxType, vatType, out iUnitPrice, out iSupAmt, out iTax);

                    nPackqty = int.Parse(row["packqty"].ToString());
                    nBowlPackqty = int.Parse(row["bowlpackqty"].ToString());

                    if (GVar.IsBowlUse)
                    {
                        GMod.CalculateQtyToBox(iQty, nPackqty, nBowlPackqty, out iBoxQty, out iBowlQty, out iPce);
                    }
                    else
                    {
                        GMod.CalculateQtyToBox(iQty, nPackqty, out iBoxQty, out iPce);
                    }

                    // As in InsertAddProd, seq 0 is set before the insert for every add-on.
                    _nDetRow["seq"] = 0;
                    _nDetRow["pcode"] = row["pcode"];
                    _nDetRow["pname"] = row["pname"];
                    _nDetRow["pnorm"] = row["pnorm"];
                    _nDetRow["box_qty"] = iBoxQty;
                    _nDetRow["bowl_qty"] = iBowlQty;
                    _nDetRow["pce_qty"] = iPce;
                    _nDetRow["qty"] = iQty;
                    _nDetRow["price"] = iPrice;
                    _nDetRow["sup_amt"] = iSupAmt;
                    _nDetRow["vat"] = iTax;
                    _nDetRow["dc"] = iDc;
                    _nDetRow["tot_amt"] = iCost;
                    _nDetRow["tax_type"] = row["tax_yn"];

                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        if (nPackqty > 0)
                        {
                            iBoxp = Math.Round(iPrice * nPackqty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            iBoxp = iPrice;
                        }
                        _nDetRow["box_price"] = iBoxp;
                    }

                    _nDetRow["cost_self"] = m_dbDet.selectBuyprice(int.Parse(row["pcode"].ToString()), int.Parse(_nMstRow["ocode"].ToString()));

                    _nDetRow.AcceptChanges();
                    m_dbDet.InsertRow(_nDetRow, _nMstRow, true, false);
                }
                #endregion
            }
        }

    } // <=== End of Class !


}
